/*
 * Wraps LiDAR import, export, merge, reprojection, tagging and file-handle operations in static
 * methods that take raw char pointers and return PCE_Error codes or U1-marshalled booleans.
 * Long-running jobs follow a two-step pattern. A Prepare or merge method builds the worker, checks
 * the source and free disk space, and registers it in ProcessList under a name, usually the
 * destination or ISD path. A later call such as Export or Reproject looks it up by that same name
 * and runs it, and ProcessProgress, ProcessCancel and ProcessRemove reach registered jobs by name.
 * Open files are addressed by uint handles resolved through LidarLayerCache, and caught
 * BaseExceptions are turned into PCE_Error values by GetErrCode.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using AmberCore.Igmap.Common;
using AmberCore.Igmap.Core.SdeBridge;
using AmberCore.IsdCodecAPI.Common;
using AmberCore.IsdCodecAPI.Core;
using AmberCore.LidarAccessAPI.Core;
using AmberCore.LidarAccessAPI.ImportExport;
using AmberCore.LidarAccessAPI.LidarGridGenerator;
using AmberCore.LidarAccessAPI.Merge;
using AmberCore.LidarAccessAPI.Reprojection;

internal partial class Module1
{
	/// <summary>
	/// Unmanaged, PreserveSig entry point with no managed body; PrepareGridParameters passes its
	/// result straight to FromEpsgCode.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern ushort GetGridEpsgCode(GridCreationParams* p0);

	/// <summary>
	/// Unmanaged entry point; GetTempISDFileName builds a managed string from the returned pointer
	/// and falls back to the system temp file when that string is empty or names no existing
	/// directory.
	/// </summary>
	[MethodImpl(MethodImplOptions.Unmanaged | MethodImplOptions.PreserveSig)]
	internal unsafe static extern char* GetTempDirectoryNative();

	/// <summary>
	/// Maps an IGMAP coordinate description to an EPSG code, returning 0 when both inputs are null
	/// or conversion fails. A non-null projection takes precedence: cs is then ignored and the
	/// converter is told not to use the geographic system.
	/// </summary>
	internal unsafe static ushort ToEpsgCode(CoorSys cs, Projection prj)
	{
		if (cs == null && prj == null)
		{
			return 0;
		}
		EPSGPrjConvertor ePSGPrjConvertor = new EPSGPrjConvertor();
		if (prj != null)
		{
			ePSGPrjConvertor.UseGeoCoorSys = false;
			ePSGPrjConvertor.IGMAPCode = (ushort)prj.IgmapCode;
		}
		else
		{
			ePSGPrjConvertor.UseGeoCoorSys = true;
			ePSGPrjConvertor.IGMAPCode = (ushort)cs.IgmapCode;
		}
		if (ePSGPrjConvertor.ConvertFromIGMAP())
		{
			return ePSGPrjConvertor.EPSGCode;
		}
		return 0;
	}

	/// <summary>
	/// Inverse of ToEpsgCode: on success both refs receive the converter's coordinate system and
	/// projection; on failure both are set to null, so callers cannot rely on the values they
	/// passed in.
	/// </summary>
	internal unsafe static void FromEpsgCode(ushort code, ref CoorSys cs, ref Projection prj)
	{
		EPSGPrjConvertor ePSGPrjConvertor = new EPSGPrjConvertor();
		ePSGPrjConvertor.EPSGCode = code;
		if (ePSGPrjConvertor.ConvertToIGMAP())
		{
			cs = ePSGPrjConvertor.MCoorSys;
			prj = ePSGPrjConvertor.MProjection;
		}
		else
		{
			cs = null;
			prj = null;
		}
	}

	internal static BaseImport CreateImporter(string srcFile)
	{
		BaseImport result = null;
		// The importer is chosen from the last five characters of the lower-cased path, so the
		// path must be at least five characters long or Substring throws. For example "scan.LAS"
		// yields "n.las", which contains ".las". Checks run in order, the first match wins, and an
		// unknown extension returns null.
		string text = srcFile.Substring(srcFile.Length - 5).ToLower();
		if (text.Contains(".las"))
		{
			result = new ImportLAS();
		}
		else if (text.Contains(".xyz"))
		{
			// Colour column positions start at -1; PrepareImportFile assigns 3, 4 and 5 when
			// isValidAsciiFile accepts the source.
			ImportASCII obj = new ImportASCII
			{
				PosBlue = -1,
				PosGreen = -1,
				PosRed = -1
			};
			result = obj;
		}
		else if (text.Contains(".tif"))
		{
			result = new ImportTIFF();
		}
		else if (text.Contains(".dem"))
		{
			result = new ImportUSGS();
		}
		else if (text.Contains(".asc"))
		{
			result = new ImportESRI();
		}
		else if (text.Contains(".flt"))
		{
			// .flt shares the ESRI importer with .asc.
			result = new ImportESRI();
		}
		else if (text.Contains(".ddf"))
		{
			result = new ImportSDTS();
		}
		return result;
	}

	/// <summary>
	/// Builds and validates an importer for srcfile and registers it in ProcessList under the
	/// isdfile name. Each stage must succeed before the next runs: an importer exists, the file is
	/// convertible, the disk space check passes with a non-zero size, and LAS sources pass
	/// isValidLasFile. Any failure returns PCE_Error_File unless the LAS check or a caught
	/// BaseException set a more specific code.
	/// </summary>
	internal unsafe static PCE_Error PrepareImportFile(char* srcfile, char* isdfile)
	{
		bool flag = false;
		PCE_Error result = PCE_Error.PCE_Error_File;
		try
		{
			ulong num = 0uL;
			string bldgProcessName = new string(isdfile);
			string text = new string(srcfile);
			BaseImport baseImport = CreateImporter(text);
			flag = baseImport != null;
			if (flag)
			{
				if (isValidAsciiFile(srcfile) && baseImport is ImportASCII importASCII)
				{
					importASCII.PosRed = 3;
					importASCII.PosGreen = 4;
					importASCII.PosBlue = 5;
				}
				flag = baseImport.CanConvertFile(text);
				if (flag)
				{
					flag = baseImport.CheckFreeDiskSpace(text, bldgProcessName, ref num);
					if (flag)
					{
						// A required size of zero counts as failure even when the space check
						// itself returned true.
						flag = num > 0;
						if (flag)
						{
							if (baseImport is ImportLAS && !isValidLasFile(srcfile))
							{
								result = PCE_Error.PCE_Error_Invalid_LAS_File;
								flag = false;
							}
							else
							{
								flag = ProcessList.Add(bldgProcessName, baseImport);
							}
						}
					}
				}
			}
		}
		catch (BaseException ex)
		{
			// The message is discarded; only the code derived from the exception is returned.
			_ = ex.Message;
			flag = false;
			result = GetErrCode(ex);
		}
		return flag ? PCE_Error.PCE_Error_NONE : result;
	}

	/// <summary>
	/// Reports progress of the job registered under processName. An unknown name yields 50.0 and a
	/// caught BaseException yields 0.0.
	/// </summary>
	internal unsafe static double ProcessProgress(char* processName)
	{
		double result = 50.0;
		try
		{
			IProcess iProcess = ProcessList.Find(new string(processName));
			if (iProcess != null)
			{
				result = iProcess.ProcessProgress;
			}
		}
		catch (BaseException ex)
		{
			_ = ex.Message;
			result = 0.0;
		}
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ProcessRemove(char* processName)
	{
		ProcessList.Remove(new string(processName));
		return true;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool ProcessCancel(char* processName)
	{
		bool result = false;
		try
		{
			// Remove hands back the registered job, which is then terminated; a null result,
			// meaning no job under that name, skips termination.
			IProcess iProcess = ProcessList.Remove(new string(processName));
			iProcess?.TerminateProcess();
		}
		catch (BaseException ex)
		{
			_ = ex.Message;
			result = true;
		}
		return result;
	}

	/// <summary>
	/// Vector exporters exist only for .las and .xyz destinations, matched by the same
	/// last-five-characters rule as CreateImporter; any other extension returns null.
	/// </summary>
	internal static BaseExport CreateVectorExporter(string dstFile)
	{
		BaseExport result = null;
		string text = dstFile.Substring(dstFile.Length - 5).ToLower();
		if (text.Contains(".las"))
		{
			result = new ExportLAS();
		}
		else if (text.Contains(".xyz"))
		{
			result = new ExportASCII(ExportASCIITypeRecord.EXP_ASCII_xyz);
		}
		return result;
	}

	/// <summary>
	/// Raster exporters cover .tif, written as continuous elevation, and .asc; other extensions
	/// return null.
	/// </summary>
	internal static BaseExport CreateRasterExporter(string dstFile)
	{
		BaseExport result = null;
		string text = dstFile.Substring(dstFile.Length - 5).ToLower();
		if (text.Contains(".tif"))
		{
			result = new ExportTIFF
			{
				OutputAttributeType = AttributeType.emeElevationContinous
			};
		}
		else if (text.Contains(".asc"))
		{
			result = new ExportESRIAsc();
		}
		return result;
	}

	/// <summary>
	/// Export counterpart of PrepareImportFile. The exporter family comes from the source layer
	/// type, the concrete exporter from the destination extension, and the job is registered under
	/// the destination path for Export to find.
	/// </summary>
	internal unsafe static PCE_Error PrepareExportFile(char* srcfile, char* dstfile)
	{
		bool flag = false;
		PCE_Error result = PCE_Error.PCE_Error_File;
		try
		{
			ulong num = 0uL;
			string dstFile = new string(dstfile);
			string text = new string(srcfile);
			// A source that is not a vector layer always gets a raster exporter, so a raster
			// destination extension is then required.
			BaseExport baseExport = isVectorFile(text) ? CreateVectorExporter(dstFile) : CreateRasterExporter(dstFile);
			flag = baseExport != null;
			if (flag)
			{
				flag = baseExport.CanConvertFile(text);
				if (flag)
				{
					flag = baseExport.CheckFreeDiskSpace(text, dstFile, ref num);
					if (flag)
					{
						flag = ProcessList.Add(dstFile, baseExport);
					}
				}
			}
		}
		catch (BaseException ex)
		{
			_ = ex.Message;
			flag = false;
			result = GetErrCode(ex);
		}
		return flag ? PCE_Error.PCE_Error_NONE : result;
	}

	/// <summary>
	/// Runs the exporter that PrepareExportFile registered under dstfile; without that earlier call
	/// Find returns null and PCE_Error_File is returned. The inner finally drops the registration
	/// after a synchronous run whether or not conversion succeeded, while an async call leaves it
	/// registered so progress, cancel and remove can still reach it.
	/// </summary>
	internal unsafe static PCE_Error Export(char* srcfile, char* dstfile, [MarshalAs(UnmanagedType.U1)] bool async)
	{
		bool flag = false;
		PCE_Error result = PCE_Error.PCE_Error_File;
		try
		{
			ulong num = 0uL;
			string text = new string(dstfile);
			string srcFile = new string(srcfile);
			BaseExport obj = ProcessList.Find(text) as BaseExport;
			flag = obj != null;
			try
			{
				if (flag)
				{
					flag = obj.ConvertFile(srcFile, text);
				}
			}
			finally
			{
				if (!async)
				{
					ProcessList.Remove(text);
				}
			}
		}
		catch (BaseException ex)
		{
			_ = ex.Message;
			flag = false;
			result = GetErrCode(ex);
		}
		return flag ? PCE_Error.PCE_Error_NONE : result;
	}

	/// <summary>
	/// Opens the layer only long enough to copy its coordinate system and projection into fresh
	/// merge parameters, then closes it.
	/// </summary>
	internal static MergeParameters ReadVectorMergeParameters(string src)
	{
		VectorLayer vectorLayer = new VectorLayer();
		vectorLayer.Open(src);
		VectorMergeParameters obj = new VectorMergeParameters
		{
			CoorSys = vectorLayer.CoorSys,
			Projection = vectorLayer.Projection
		};
		vectorLayer.Close();
		return obj;
	}

	/// <summary>
	/// Raster parameters also take the cell size reported for level 1 and average overlapping
	/// cells.
	/// </summary>
	internal static MergeParameters ReadRasterMergeParameters(string src)
	{
		RasterLayer rasterLayer = new RasterLayer();
		rasterLayer.Open(src);
		RasterMergeParameters rasterMergeParameters = new RasterMergeParameters
		{
			CoorSys = rasterLayer.CoorSys,
			Projection = rasterLayer.Projection,
			CellSize = rasterLayer.GetCellSizeOnJagge(1u),
			OverlapMode = OverlapMode.emomAverage
		};
		rasterLayer.Close();
		return rasterMergeParameters;
	}

	/// <summary>
	/// Merge parameters come from the first source only, so srcs must hold at least one path or
	/// indexing throws. The merger checks the sources against those parameters and the disk space,
	/// then is registered under dst for a later run by name.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool vectorMergeMgd(List<string> srcs, string dst)
	{
		ulong diskSpace = 0uL;
		MergeParameters mergeParameters = ReadVectorMergeParameters(srcs[0]);
		VectorMerger vectorMerger = new VectorMerger();
		bool flag = vectorMerger.CheckMergeFiles(srcs, mergeParameters);
		if (flag)
		{
			flag = vectorMerger.CheckFreeDiskSpace(srcs, dst, mergeParameters, ref diskSpace);
			if (flag)
			{
				flag = ProcessList.Add(dst, vectorMerger);
			}
		}
		return flag;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool rasterMergeMgd(List<string> srcs, string dst)
	{
		ulong diskSpace = 0uL;
		// Same sequence as vectorMergeMgd, using raster parameters read from srcs[0].
		MergeParameters mergeParameters = ReadRasterMergeParameters(srcs[0]);
		RasterMerger rasterMerger = new RasterMerger();
		bool flag = rasterMerger.CheckMergeFiles(srcs, mergeParameters);
		if (flag)
		{
			flag = rasterMerger.CheckFreeDiskSpace(srcs, dst, mergeParameters, ref diskSpace);
			if (flag)
			{
				flag = ProcessList.Add(dst, rasterMerger);
			}
		}
		return flag;
	}

	/// <summary>
	/// Returns false when gg is null. Otherwise the EPSG code from p becomes cs and prj, which are
	/// set on gp for the source check. On success gp is replaced wholesale by the generator's
	/// defaults for those sources and that system, and copyParams writes the same defaults back
	/// into p, so earlier gp values do not survive.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool PrepareGridParameters(ref GenerateParameters gp, ref LidarGridGenerator gg, List<string> srcs, GridCreationParams* p)
	{
		CoorSys cs = null;
		Projection prj = null;
		bool flag = gg != null;
		if (flag)
		{
			FromEpsgCode(GetGridEpsgCode(p), ref cs, ref prj);
			gp.CoorSys = cs;
			gp.Projection = prj;
			flag = gg.CheckSourceFiles(srcs, gp);
			if (flag)
			{
				GenerateParameters defaultParameters = gg.GetDefaultParameters(srcs, cs, prj);
				gp = defaultParameters;
				copyParams(p, defaultParameters);
			}
		}
		return flag;
	}

	/// <summary>
	/// The caller's masking type applies only when the layer has tagged objects; otherwise the
	/// selection keeps its own masking. Points are then streamed through processReadingPoints into
	/// the native buffer.
	/// </summary>
	internal unsafe static PCE_Error readPointsToBuffer(VectorLayer vl, FrustumSelection ext, IPointCloudDataBuffer* buffer, uint prmdLevel, SystemNet.MaskingType mt, [MarshalAs(UnmanagedType.U1)] bool capRead, IPointCloudFilter* pCustomFilter)
	{
		PCE_Error result = PCE_Error.PCE_Error_File;
		try
		{
			if (vl.ExistTaggedObjects())
			{
				ext.Masking = mt;
			}
			var sourceEnumerator = vl.GetObjects(ext, prmdLevel);
			result = processReadingPoints(sourceEnumerator, buffer, capRead, pCustomFilter);
		}
		catch (BaseException ex)
		{
			_ = ex.Message;
			result = GetErrCode(ex);
		}
		return result;
	}

	internal unsafe static PCE_Error readPointsToBuffer(VectorLayer vl, Box3DNet ext, IPointCloudDataBuffer* buffer, uint prmdLevel, SystemNet.MaskingType mt, [MarshalAs(UnmanagedType.U1)] bool capRead, IPointCloudFilter* pCustomFilter)
	{
		PCE_Error result = PCE_Error.PCE_Error_File;
		try
		{
			bool flag = vl.ExistTaggedObjects();
			// Converts the box to a selection with arguments ordered left, bottom, right, top,
			// zMin, zMax.
			BoxXYZSelection ext2 = new BoxXYZSelection(ext.left, ext.bottom, ext.right, ext.top, ext.zMin, ext.zMax);
			if (flag)
			{
				ext2.Masking = mt;
			}
			var sourceEnumerator = vl.GetObjects(ext2, prmdLevel);
			result = processReadingPoints(sourceEnumerator, buffer, capRead, pCustomFilter);
		}
		catch (BaseException ex)
		{
			_ = ex.Message;
			result = GetErrCode(ex);
		}
		return result;
	}

	/// <summary>
	/// Returns the id of the first tag whose description equals desc by ordinal comparison, or
	/// Guid.Empty when none matches. The id list is copied before the loop.
	/// </summary>
	internal static Guid FindTaggedObjectIdByDescription(VectorLayer vl, string desc)
	{
		List<Guid> list = new List<Guid>(vl.GetAllTaggedObjectsIDList());
		foreach (Guid current in list)
		{
			if (desc == vl.GetTaggedObjectsDescription(current))
			{
				return current;
			}
		}
		return Guid.Empty;
	}

	/// <summary>
	/// A tag whose description matches desc is reused by appending the new selection to it;
	/// otherwise a new tag is created. Either way the tag is then checked for content, and an empty
	/// tag yields PCE_Error_EmptyFilte. For example, tagging classes 2 to 2 under the same
	/// description twice extends one tag instead of creating a second.
	/// </summary>
	internal unsafe static PCE_Error TagObjects(VectorLayer vl, SelectionParameters sel, char* desc)
	{
		PCE_Error result = PCE_Error.PCE_Error_NONE;
		Guid guid = Guid.Empty;
		string desc2 = new string(desc);
		Guid guid2 = FindTaggedObjectIdByDescription(vl, desc2);
		guid = guid2;
		if (guid2 == Guid.Empty)
		{
			guid = vl.TagObjects(sel, desc2);
		}
		else if (!vl.AppendTagObjects(guid2, sel))
		{
			return PCE_Error.PCE_Error_File;
		}
		if (!vl.ExistTaggedObjects(guid))
		{
			return PCE_Error.PCE_Error_EmptyFilte;
		}
		return result;
	}

	/// <summary>
	/// Tags points whose classification lies between min and max. A handle that does not resolve to
	/// a VectorLayer returns PCE_Error_NONE without tagging, as in the other tag methods below.
	/// </summary>
	internal unsafe static PCE_Error tagClass(uint fileHandle, byte min, byte max, char* desc)
	{
		PCE_Error result = PCE_Error.PCE_Error_NONE;
		if (LidarLayerCache.Find(fileHandle) is VectorLayer vl)
		{
			try
			{
				AttributeRangeSelection sel = new AttributeRangeSelection(PointLAS.Attribute.emlaClassification, min, max);
				return TagObjects(vl, sel, desc);
			}
			catch (BaseException ex)
			{
				_ = ex.Message;
				result = GetErrCode(ex);
				return result;
			}
		}
		return result;
	}

	internal unsafe static PCE_Error tagElevation(uint fileHandle, double* min, double* max, char* desc)
	{
		PCE_Error result = PCE_Error.PCE_Error_NONE;
		if (LidarLayerCache.Find(fileHandle) is VectorLayer vl)
		{
			try
			{
				// Both pointers are dereferenced here, so they must point to valid doubles.
				AttributeRangeSelection sel = new AttributeRangeSelection(PointLAS.Attribute.emlaElevation, *min, *max);
				return TagObjects(vl, sel, desc);
			}
			catch (BaseException ex)
			{
				_ = ex.Message;
				result = GetErrCode(ex);
				return result;
			}
		}
		return result;
	}

	internal unsafe static PCE_Error tagIntensity(uint fileHandle, float min, float max, char* desc)
	{
		PCE_Error result = PCE_Error.PCE_Error_NONE;
		if (LidarLayerCache.Find(fileHandle) is VectorLayer vl)
		{
			try
			{
				AttributeRangeSelection sel = new AttributeRangeSelection(PointLAS.Attribute.emlaIntensity, min, max);
				return TagObjects(vl, sel, desc);
			}
			catch (BaseException ex)
			{
				_ = ex.Message;
				result = GetErrCode(ex);
				return result;
			}
		}
		return result;
	}

	/// <summary>
	/// Builds a tag from the union of two existing tags given as native GUIDs, converted with
	/// ToGuid, and stores it under desc through TagObjects.
	/// </summary>
	internal unsafe static PCE_Error tagUnion(uint fileHandle, _GUID* lhs, _GUID* rhs, char* desc)
	{
		PCE_Error result = PCE_Error.PCE_Error_NONE;
		if (LidarLayerCache.Find(fileHandle) is VectorLayer vl)
		{
			try
			{
				Guid guid = ToGuid(*lhs);
				Guid guid2 = ToGuid(*rhs);
				UnionTaggedSetsSelection sel = new UnionTaggedSetsSelection(guid, guid2);
				return TagObjects(vl, sel, desc);
			}
			catch (BaseException ex)
			{
				_ = ex.Message;
				result = GetErrCode(ex);
				return result;
			}
		}
		return result;
	}

	/// <summary>
	/// Same as tagUnion, but keeps only points present in both tags.
	/// </summary>
	internal unsafe static PCE_Error tagIntersection(uint fileHandle, _GUID* lhs, _GUID* rhs, char* desc)
	{
		PCE_Error result = PCE_Error.PCE_Error_NONE;
		if (LidarLayerCache.Find(fileHandle) is VectorLayer vl)
		{
			try
			{
				Guid guid = ToGuid(*lhs);
				Guid guid2 = ToGuid(*rhs);
				IntersectionTaggedSetsSelection sel = new IntersectionTaggedSetsSelection(guid, guid2);
				return TagObjects(vl, sel, desc);
			}
			catch (BaseException ex)
			{
				_ = ex.Message;
				result = GetErrCode(ex);
				return result;
			}
		}
		return result;
	}

	/// <summary>
	/// Same as tagUnion, but keeps points present in exactly one of the two tags.
	/// </summary>
	internal unsafe static PCE_Error tagSymmetricDiff(uint fileHandle, _GUID* lhs, _GUID* rhs, char* desc)
	{
		PCE_Error result = PCE_Error.PCE_Error_NONE;
		if (LidarLayerCache.Find(fileHandle) is VectorLayer vl)
		{
			try
			{
				Guid guid = ToGuid(*lhs);
				Guid guid2 = ToGuid(*rhs);
				SymmetricDifferenceTaggedSetsSelection sel = new SymmetricDifferenceTaggedSetsSelection(guid, guid2);
				return TagObjects(vl, sel, desc);
			}
			catch (BaseException ex)
			{
				_ = ex.Message;
				result = GetErrCode(ex);
				return result;
			}
		}
		return result;
	}

	/// <summary>
	/// Clears every tag on the layer; unknown handles return PCE_Error_NONE.
	/// </summary>
	internal static PCE_Error removeTags(uint fileHandle)
	{
		PCE_Error result = PCE_Error.PCE_Error_NONE;
		if (LidarLayerCache.Find(fileHandle) is VectorLayer vectorLayer)
		{
			try
			{
				vectorLayer.ResetTaggedObjects();
				return result;
			}
			catch (BaseException ex)
			{
				_ = ex.Message;
				result = GetErrCode(ex);
				return result;
			}
		}
		return result;
	}

	internal unsafe static PCE_Error removeTags(uint fileHandle, char* desc)
	{
		PCE_Error result = PCE_Error.PCE_Error_NONE;
		string desc2 = new string(desc);
		if (LidarLayerCache.Find(fileHandle) is VectorLayer vl)
		{
			try
			{
				// When no tag has this description, Guid.Empty is passed on to ResetTaggedObjects.
				Guid guid = FindTaggedObjectIdByDescription(vl, desc2);
				vl.ResetTaggedObjects(guid);
				return result;
			}
			catch (BaseException ex)
			{
				_ = ex.Message;
				result = GetErrCode(ex);
				return result;
			}
		}
		return result;
	}

	/// <summary>
	/// Writes a new file from the whole extent of an open vector layer, with masking chosen from
	/// tt: inside, outside, or none for any other value. A handle that is not a vector layer
	/// returns PCE_Error_File.
	/// </summary>
	internal unsafe static PCE_Error saveAs(uint fileHandle, char* dstFile, IPointCloudDataFile.selType tt)
	{
		bool flag = false;
		PCE_Error result = PCE_Error.PCE_Error_File;
		try
		{
			if (LidarLayerCache.Find(fileHandle) is VectorLayer vectorLayer)
			{
				string newISDXrefFilename = new string(dstFile);
				Box3DNet extent = vectorLayer.Extent;
				BoxXYZSelection boxXYZSelection = new BoxXYZSelection(extent.left, extent.bottom, extent.right, extent.top, extent.zMin, extent.zMax);
				switch (tt)
				{
				case IPointCloudDataFile.selType.emsInside:
					boxXYZSelection.Masking = SystemNet.MaskingType.INSIDE;
					break;
				case IPointCloudDataFile.selType.emsOutside:
					boxXYZSelection.Masking = SystemNet.MaskingType.OUTSIDE;
					break;
				default:
					boxXYZSelection.Masking = SystemNet.MaskingType.NONE;
					break;
				}
				flag = vectorLayer.MakeNewFile(boxXYZSelection, newISDXrefFilename);
			}
		}
		catch (BaseException ex)
		{
			_ = ex.Message;
			flag = false;
			result = GetErrCode(ex);
		}
		return flag ? PCE_Error.PCE_Error_NONE : result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool isVectorFile(string isdFile)
	{
		// Reads the layer type from the file path itself, without going through the handle cache.
		return LayerType.emltVectorLayer == LidarLayer.GetLayerType(isdFile);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal static bool isVectorFile(uint fileHandle)
	{
		// Unknown handles and cache entries that are not a LidarLayer report false.
		if (LidarLayerCache.Find(fileHandle) is LidarLayer lidarLayer)
		{
			return LayerType.emltVectorLayer == lidarLayer.Type;
		}
		return false;
	}

	internal static void CloseISDFile(uint fileHandle)
	{
		LidarLayerCache.Close(fileHandle);
	}

	/// <summary>
	/// The returned handle is what every handle-based method here resolves through LidarLayerCache.
	/// </summary>
	internal unsafe static uint OpenISDFile(char* fname)
	{
		return LidarLayerCache.Open(new string(fname));
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool getExtent(uint fHandle, double* minPt, double* maxPt, ulong* pointCount, uint* levelCount, std.ak* pointCounts, std.al* cellSizes)
	{
		// Unknown handles return false without writing to any output pointer.
		if (LidarLayerCache.Find(fHandle) is LidarLayer lidarLayer)
		{
			return getExtent(lidarLayer, minPt, maxPt, pointCount, levelCount, pointCounts, cellSizes);
		}
		return false;
	}

	/// <summary>
	/// Returns 0 for an unknown handle or a coordinate system with no EPSG match.
	/// </summary>
	internal static ushort getEPSGCode(uint fHandle)
	{
		ushort result = 0;
		if (LidarLayerCache.Find(fHandle) is LidarLayer lidarLayer)
		{
			result = ToEpsgCode(lidarLayer.CoorSys, lidarLayer.Projection);
		}
		return result;
	}

	/// <summary>
	/// Returns 0.0 when the handle is unknown or the layer has no projection; otherwise the
	/// projection's Unit value.
	/// </summary>
	internal static double getCSUnitInMeters(uint fHandle)
	{
		double result = 0.0;
		if (LidarLayerCache.Find(fHandle) is LidarLayer lidarLayer && lidarLayer.Projection != null)
		{
			result = lidarLayer.Projection.Unit;
		}
		return result;
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool GetCodecInfo([MarshalAs(UnmanagedType.U1)] bool import, [MarshalAs(UnmanagedType.U1)] bool vector, std.aa* codecs)
	{
		return CODEC_Collection.GetCodecInfo(import, vector, codecs);
	}

	[return: MarshalAs(UnmanagedType.U1)]
	internal unsafe static bool AddCodecInfo(char* name, char* assemblyPath, char* ext, [MarshalAs(UnmanagedType.U1)] bool vecImport, [MarshalAs(UnmanagedType.U1)] bool vecExport, [MarshalAs(UnmanagedType.U1)] bool rasImport, [MarshalAs(UnmanagedType.U1)] bool rasExport)
	{
		return CODEC_Collection.AddCodecInfo(name, assemblyPath, ext, vecImport, vecExport, rasImport, rasExport);
	}

	/// <summary>
	/// Imports through a registered codec found by direction, kind, name and extension. Pyramid
	/// building follows bBldPrmd, and indexing by Z, classification and intensity is always
	/// switched on. With async the processor is registered under dstfile before ImportData runs;
	/// otherwise it runs without registration.
	/// </summary>
	internal unsafe static PCE_Error CODECImport(char* srcfile, char* dstfile, [MarshalAs(UnmanagedType.U1)] bool vector, char* name, char* ext, [MarshalAs(UnmanagedType.U1)] bool async, uint epsg, [MarshalAs(UnmanagedType.U1)] bool bBldPrmd)
	{
		bool flag = false;
		PCE_Error result = PCE_Error.PCE_Error_File;
		try
		{
			string srcFile = new string(srcfile);
			string dstFile = new string(dstfile);
			ConvertProcessor convertProcessor = new ConvertProcessor();
			ImportParameters importParameters = new ImportParameters();
			CodecInfo codecInfo = CODEC_Collection.FindCodec(import: true, vector, name, ext);
			flag = ((convertProcessor != null && importParameters != null && codecInfo != null) ? true : false);
			if (flag)
			{
				importParameters.EPSGCode = (int)epsg;
				importParameters.BuildPyramid = bBldPrmd;
				importParameters.IndexingByZ = true;
				importParameters.IndexingByClassification = true;
				importParameters.IndexingByIntensity = true;
				convertProcessor.Init(codecInfo);
				if (async)
				{
					flag = ProcessList.Add(dstFile, convertProcessor);
				}
				if (flag)
				{
					convertProcessor.ImportData(srcFile, dstFile, importParameters);
				}
			}
		}
		catch (CodecException ex)
		{
			// Only a CodecException whose message equals this text exactly maps to
			// PCE_Error_Unknown; any other keeps PCE_Error_File.
			result = ((!(ex.Message == "Convert EPSG code to IGMAP projection error")) ? result : PCE_Error.PCE_Error_Unknown);
			flag = false;
		}
		catch (BaseException ex2)
		{
			_ = ex2.Message;
			flag = false;
			result = GetErrCode(ex2);
		}
		return flag ? PCE_Error.PCE_Error_NONE : result;
	}

	/// <summary>
	/// Export counterpart of CODECImport; here a CodecException always leaves the result at
	/// PCE_Error_File.
	/// </summary>
	internal unsafe static PCE_Error CODECExport(char* srcfile, char* dstfile, [MarshalAs(UnmanagedType.U1)] bool vector, char* name, char* ext, [MarshalAs(UnmanagedType.U1)] bool async)
	{
		bool flag = false;
		PCE_Error result = PCE_Error.PCE_Error_File;
		try
		{
			string srcFile = new string(srcfile);
			string text = new string(dstfile);
			ConvertProcessor convertProcessor = new ConvertProcessor();
			ExportParameters exportParameters = new ExportParameters();
			CodecInfo codecInfo = CODEC_Collection.FindCodec(import: false, vector, name, ext);
			flag = ((convertProcessor != null && exportParameters != null && codecInfo != null) ? true : false);
			if (flag)
			{
				exportParameters.EPSGCode = -1;
				convertProcessor.Init(codecInfo);
				if (async)
				{
					flag = ProcessList.Add(text, convertProcessor);
				}
				if (flag)
				{
					convertProcessor.ExportData(srcFile, text, exportParameters);
				}
			}
		}
		catch (CodecException ex)
		{
			_ = ex.Message;
			flag = false;
		}
		catch (BaseException ex2)
		{
			_ = ex2.Message;
			flag = false;
			result = GetErrCode(ex2);
		}
		return flag ? PCE_Error.PCE_Error_NONE : result;
	}

	internal unsafe static PCE_Error GetLASEPSGCode(char* lasfile, ushort* code)
	{
		PCE_Error result = PCE_Error.PCE_Error_File;
		CoorSys cs = null;
		Projection prj = null;
		try
		{
			// *code is written only when ImportLAS reads a projection, and may still be 0 with
			// PCE_Error_NONE when no EPSG match exists.
			if (ImportLAS.GetDataProjection(new string(lasfile), ref cs, ref prj))
			{
				*code = ToEpsgCode(cs, prj);
				result = PCE_Error.PCE_Error_NONE;
			}
		}
		catch (BaseException ex)
		{
			_ = ex.Message;
			result = GetErrCode(ex);
		}
		return result;
	}

	internal unsafe static PCE_Error CopyISDFile(char* srcName, char* dstName, IProgressReport* pProgress)
	{
		string bldgProcessName = new string(srcName);
		string obj = new string(dstName);
		return CopyISDFile(bldgProcessName, obj, pProgress);
	}

	internal unsafe static PCE_Error DeleteISDFile(char* srcName)
	{
		return DeleteISDFile(new string(srcName), 0L);
	}

	/// <summary>
	/// Builds a unique .isd path in the native temp directory: a trailing backslash is added if
	/// missing, then GUID names in "N" format are drawn until one names no existing file. If the
	/// directory string is empty or missing, Path.GetTempFileName creates an empty temp file and
	/// ".isd" is appended to its name, so the returned path differs from the file created.
	/// </summary>
	internal unsafe static string GetTempISDFileName()
	{
		string text = new string(GetTempDirectoryNative());
		if (text.Length > 0 && Directory.Exists(text))
		{
			if (!text.EndsWith("\\"))
			{
				text += "\\";
			}
			string text2;
			do
			{
				text2 = text + Guid.NewGuid().ToString("N");
				text2 += ".isd";
			}
			while (File.Exists(text2));
			return text2;
		}
		return Path.GetTempFileName() + ".isd";
	}

	/// <summary>
	/// Checks that srcfile can be reprojected to epsgCode and that disk space suffices, then
	/// registers the reprojector under dstfile for Reproject to find.
	/// </summary>
	internal unsafe static PCE_Error PrepareReprojectFile(char* srcfile, char* dstfile, ushort epsgCode)
	{
		bool flag = false;
		PCE_Error result = PCE_Error.PCE_Error_File;
		try
		{
			ulong num = 0uL;
			string text = new string(srcfile);
			string bldgProcessName = new string(dstfile);
			Reprojector reprojector = new Reprojector();
			flag = reprojector.CanReproject(text, epsgCode);
			if (flag)
			{
				flag = reprojector.CheckFreeDiskSpace(text, bldgProcessName, epsgCode, ref num);
				if (flag)
				{
					flag = ProcessList.Add(bldgProcessName, reprojector);
				}
			}
		}
		catch (BaseException ex)
		{
			_ = ex.Message;
			flag = false;
			result = GetErrCode(ex);
		}
		return flag ? PCE_Error.PCE_Error_NONE : result;
	}

	/// <summary>
	/// Runs the reprojector registered by PrepareReprojectFile under dstfile; as in Export, a
	/// synchronous call drops the registration in finally even when reprojection fails.
	/// </summary>
	internal unsafe static PCE_Error Reproject(char* srcfile, char* dstfile, ushort epsgCode, [MarshalAs(UnmanagedType.U1)] bool async)
	{
		bool flag = false;
		PCE_Error result = PCE_Error.PCE_Error_File;
		try
		{
			string line = new string(srcfile);
			string text = new string(dstfile);
			Reprojector obj = ProcessList.Find(text) as Reprojector;
			flag = obj != null;
			try
			{
				if (flag)
				{
					flag = obj.Reproject(line, text, epsgCode);
				}
			}
			finally
			{
				if (!async)
				{
					ProcessList.Remove(text);
				}
			}
		}
		catch (BaseException ex)
		{
			_ = ex.Message;
			flag = false;
			result = GetErrCode(ex);
		}
		return flag ? PCE_Error.PCE_Error_NONE : result;
	}
}
