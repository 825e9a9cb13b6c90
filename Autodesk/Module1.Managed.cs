using System;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using AmberCore.Igmap.Common;
using AmberCore.Igmap.Core.SdeBridge;
using AmberCore.LidarAccessAPI.Core;
using AmberCore.LidarAccessAPI.LidarGridGenerator;

/// <summary>
/// The Module1 members that the decompiled point-cloud module calls but leaves out.
/// </summary>
internal partial class Module1
{
	/// <summary>
	/// The engine's exceptions carry no code of their own, so they all report PCE_Error_Unknown.
	/// </summary>
	internal static PCE_Error GetErrCode(BaseException ex)
	{
		return PCE_Error.PCE_Error_Unknown;
	}

	internal static unsafe Guid ToGuid(_GUID guid)
	{
		return *(Guid*)&guid;
	}

	/// <summary>
	/// The folder of the roaming application data, ending in a separator (CODEC_Collection appends codecs.xml).
	/// </summary>
	internal static string GetAppDataPath()
	{
		return Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + Path.DirectorySeparatorChar;
	}

	/// <summary>
	/// True for a text file whose lines all hold at least six numbers: x, y, z and the colour columns 3, 4 and 5.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool isValidAsciiFile(char* fileName)
	{
		try
		{
			string[] lines = File.ReadAllLines(new string(fileName)).Where(l => l.Trim().Length > 0).ToArray();
			return lines.Length > 0 && lines.All(l =>
			{
				string[] cols = l.Split(new[] { ' ', '\t', ',', ';' }, StringSplitOptions.RemoveEmptyEntries);
				return cols.Length >= 6 && cols.All(c => double.TryParse(c, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out _));
			});
		}
		catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException)
		{
			return false;
		}
	}

	/// <summary>
	/// Checks the LAS header: signature LASF, version 1, a header of at least 227 bytes, point data after the
	/// header and all point records inside the file.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool isValidLasFile(char* fileName)
	{
		try
		{
			using (BinaryReader r = new BinaryReader(File.OpenRead(new string(fileName))))
			{
				long length = r.BaseStream.Length;
				if (length < 227 || Encoding.ASCII.GetString(r.ReadBytes(4)) != "LASF")
					return false;
				r.BaseStream.Position = 24;
				byte major = r.ReadByte();
				r.BaseStream.Position = 94;
				ushort headerSize = r.ReadUInt16();
				uint dataOffset = r.ReadUInt32();
				r.ReadUInt32();
				r.ReadByte();
				ushort recordLength = r.ReadUInt16();
				uint count = r.ReadUInt32();
				return major == 1 && headerSize >= 227 && dataOffset >= headerSize && recordLength > 0 && dataOffset + (long)count * recordLength <= length;
			}
		}
		catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException)
		{
			return false;
		}
	}

	/// <summary>
	/// GridCreationParams is opaque in this source (PtrsToUnmanaged.cs) and only the native grid creator reads
	/// it, so nothing can be written into it here.
	/// </summary>
	internal static unsafe void copyParams(GridCreationParams* p, GenerateParameters gp)
	{
	}

	/// <summary>
	/// The points go into the host's native buffer through its native interface, which this source does not
	/// hold; without it no point can be handed over, which is reported as PCE_Error_Unknown.
	/// </summary>
	internal static unsafe PCE_Error processReadingPoints(System.Collections.Generic.IEnumerable<PointLAS> source, IPointCloudDataBuffer* buffer, [MarshalAs(UnmanagedType.U1)] bool capRead, IPointCloudFilter* pCustomFilter)
	{
		return PCE_Error.PCE_Error_Unknown;
	}

	/// <summary>
	/// Appends value to a native vector, growing its storage (allocated with AllocHGlobal) by doubling.
	/// </summary>
	internal static unsafe void PushBack<T>(ref T* first, ref T* last, ref T* end, T value) where T : unmanaged
	{
		if (last == end)
		{
			long count = last - first;
			long capacity = Math.Max(4, 2 * count);
			T* p = (T*)Marshal.AllocHGlobal((IntPtr)(capacity * sizeof(T))).ToPointer();
			for (long i = 0; i < count; i++)
				p[i] = first[i];
			if (first != null)
				Marshal.FreeHGlobal((IntPtr)first);
			first = p;
			last = p + count;
			end = p + capacity;
		}
		*last++ = value;
	}

	/// <summary>
	/// Writes the extent corners (x, y, z), the point and level counts, and per level its point count and
	/// cell size; the two vectors are skipped when null.
	/// </summary>
	[return: MarshalAs(UnmanagedType.U1)]
	internal static unsafe bool getExtent(LidarLayer layer, double* minPt, double* maxPt, ulong* pointCount, uint* levelCount, std.ak* pointCounts, std.al* cellSizes)
	{
		try
		{
			Box3DNet ext = layer.Extent;
			minPt[0] = ext.left;
			minPt[1] = ext.bottom;
			minPt[2] = ext.zMin;
			maxPt[0] = ext.right;
			maxPt[1] = ext.top;
			maxPt[2] = ext.zMax;
			*pointCount = layer.CountObjects;
			*levelCount = layer.CountJagges;
			for (uint i = 0; i < layer.CountJagges; i++)
			{
				if (pointCounts != null)
					PushBack(ref pointCounts->_Myfirst, ref pointCounts->_Mylast, ref pointCounts->_Myend, layer.GetCountObjectsOnJagge(i));
				if (cellSizes != null)
					PushBack(ref cellSizes->_Myfirst, ref cellSizes->_Mylast, ref cellSizes->_Myend, layer.GetCellSizeOnJagge(i));
			}
			return true;
		}
		catch (BaseException ex)
		{
			_ = ex.Message;
			return false;
		}
	}

	/// <summary>
	/// Copies the ISD file; layers cached on the destination are closed first and reopened after.
	/// The host's progress report is not called.
	/// </summary>
	internal static unsafe PCE_Error CopyISDFile(string srcName, string dstName, IProgressReport* pProgress)
	{
		System.Collections.Generic.List<uint> handles = LidarLayerCache.Close(dstName);
		try
		{
			File.Copy(srcName, dstName, true);
			return PCE_Error.PCE_Error_NONE;
		}
		catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException)
		{
			return PCE_Error.PCE_Error_File;
		}
		finally
		{
			LidarLayerCache.Open(dstName, handles);
		}
	}

	/// <summary>
	/// Closes the layers cached on the file, then deletes it.
	/// </summary>
	internal static PCE_Error DeleteISDFile(string srcName, long pProgress)
	{
		LidarLayerCache.Close(srcName);
		try
		{
			if (!File.Exists(srcName))
				return PCE_Error.PCE_Error_File;
			File.Delete(srcName);
			return PCE_Error.PCE_Error_NONE;
		}
		catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
		{
			return PCE_Error.PCE_Error_File;
		}
	}

	internal static unsafe void* AllocateMemory(ulong size)
	{
		return Marshal.AllocHGlobal((IntPtr)(long)size).ToPointer();
	}

	internal static unsafe void FreeMemory(void* p)
	{
		Marshal.FreeHGlobal((IntPtr)p);
	}

	/// <summary>
	/// A new selection definition has no kind (0) and the full class and intensity ranges.
	/// </summary>
	internal static unsafe PointCloudSelectionDef* ConstructSelectionDef(PointCloudSelectionDef* p)
	{
		*p = new PointCloudSelectionDef { MaxClass = byte.MaxValue, MaxIntensity = float.MaxValue };
		return p;
	}

	internal static unsafe PointCloudSelectionDef* ConstructSelectionDef(PointCloudSelectionDef* p, PointCloudSelectionDef* src)
	{
		*p = *src;
		return p;
	}

	/// <summary>
	/// The definition holds no other memory, so there is nothing to release before FreeMemory.
	/// </summary>
	internal static unsafe void DestructSelectionDef(PointCloudSelectionDef* p)
	{
	}

	/// <summary>
	/// Makes the definition a classification selection (kind 8) from minC to maxC.
	/// </summary>
	internal static unsafe void SetClassRange(PointCloudSelectionDef* p, byte minC, byte maxC)
	{
		p->Type = 8;
		p->MinClass = minC;
		p->MaxClass = maxC;
	}

	/// <summary>
	/// Makes the definition an intensity selection (kind 7) from minI to maxI.
	/// </summary>
	internal static unsafe void SetIntensityRange(PointCloudSelectionDef* p, float minI, float maxI)
	{
		p->Type = 7;
		p->MinIntensity = minI;
		p->MaxIntensity = maxI;
	}

	internal static unsafe int GetSelectionType(PointCloudSelectionDef* p)
	{
		return p->Type;
	}
}
