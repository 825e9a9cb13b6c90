// Stand-in for AmberCore.IsdCodecAPI (codec registry and the codec convert processor), and for
// AmberCore.LidarAccessAPI.Merge, .LidarGridGenerator and .Reprojection. Codec plug-in assemblies are not
// loaded: the convert processor handles the codec formats "las" and "xyz" with the stand-in's own readers.
// Coordinate systems: EPSG codes 4000-4999 count as geographic, all others as projected in metres; no
// coordinate transformation is done, so reprojection is only possible to the file's own EPSG code.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using AmberCore.Igmap.Common;
using AmberCore.IsdCodecAPI.Common;
using AmberCore.LidarAccessAPI.Core;
using AmberCore.LidarAccessAPI.ImportExport;

namespace AmberCore.IsdCodecAPI.Common
{
    public class CodecException : BaseException
    {
        public CodecException(string message) : base(message) { }
    }

    public class ImportParameters
    {
        public int EPSGCode { get; set; }
        public bool BuildPyramid { get; set; }
        public bool IndexingByZ { get; set; }
        public bool IndexingByClassification { get; set; }
        public bool IndexingByIntensity { get; set; }
    }

    public class ExportParameters
    {
        public int EPSGCode { get; set; }
    }
}

namespace AmberCore.IsdCodecAPI.Core
{
    public enum DataType { eVector, eRaster }

    public class CodecInfo
    {
        public CodecInfo(string name, string formatType, string assemblyPath, DataType dataType, bool importable, bool exportable)
        {
            Name = name; FormatType = formatType; AssemblyPath = assemblyPath; DataType = dataType; Importable = importable; Exportable = exportable;
        }
        public string Name { get; }
        public string FormatType { get; }
        public string AssemblyPath { get; }
        public DataType DataType { get; }
        public bool Importable { get; }
        public bool Exportable { get; }
    }

    public class CodecInfoCollection : Collection<CodecInfo> { }

    /// <summary>Reads &lt;codecs&gt;&lt;codec name ext assembly type="vector|raster" import export/&gt;&lt;/codecs&gt;.</summary>
    public class CodecManager
    {
        readonly string m_file;
        public CodecManager(string fileName) { m_file = fileName; }

        public CodecInfoCollection GetAllCodecsInfo()
        {
            var all = new CodecInfoCollection();
            foreach (XElement c in XDocument.Load(m_file).Root.Elements("codec"))
                all.Add(new CodecInfo((string)c.Attribute("name"), (string)c.Attribute("ext"), (string)c.Attribute("assembly"),
                    (string)c.Attribute("type") == "raster" ? DataType.eRaster : DataType.eVector, (bool?)c.Attribute("import") ?? false, (bool?)c.Attribute("export") ?? false));
            return all;
        }
    }

    public class ConvertProcessor : IProcess
    {
        CodecInfo m_codec;
        IProcess m_current;
        bool m_stop;

        public double ProcessProgress { get { return m_current?.ProcessProgress ?? 0.0; } }

        public void TerminateProcess()
        {
            m_stop = true;
            m_current?.TerminateProcess();
        }

        public void Init(CodecInfo codec) { m_codec = codec; }

        string Format { get { return (m_codec?.FormatType ?? "").TrimStart('.', '*').ToLowerInvariant(); } }

        public void ImportData(string srcFile, string dstFile, ImportParameters p)
        {
            if (p.EPSGCode > ushort.MaxValue || p.EPSGCode < -1)
                throw new CodecException("Convert EPSG code to IGMAP projection error");
            BaseImport imp = Format == "las" ? new ImportLAS() : Format == "xyz" ? new ImportASCII { PosRed = -1, PosGreen = -1, PosBlue = -1 } : (BaseImport)null;
            if (imp == null)
                throw new CodecException("No codec engine for format " + Format);
            m_current = imp;
            imp.m_stop = m_stop;
            imp.Convert(srcFile, dstFile, p.EPSGCode);
            if (p.BuildPyramid)
                new AmberCore.LidarAccessAPI.PyramidBuilder.PyramidBuilder().BuildPyramid(dstFile);
        }

        public void ExportData(string srcFile, string dstFile, ExportParameters p)
        {
            BaseExport exp = Format == "las" ? new ExportLAS() : Format == "xyz" ? new ExportASCII(ExportASCIITypeRecord.EXP_ASCII_xyz) : (BaseExport)null;
            if (exp == null)
                throw new CodecException("No codec engine for format " + Format);
            m_current = exp;
            exp.m_stop = m_stop;
            if (!exp.ConvertFile(srcFile, dstFile))
                throw new CodecException("Cannot export " + srcFile);
        }
    }
}

namespace AmberCore.LidarAccessAPI.Merge
{
    public enum OverlapMode { emomAverage }

    public class MergeParameters
    {
        public CoorSys CoorSys { get; set; }
        public Projection Projection { get; set; }
    }

    public class VectorMergeParameters : MergeParameters { }

    public class RasterMergeParameters : MergeParameters
    {
        public double CellSize { get; set; }
        public OverlapMode OverlapMode { get; set; }
    }

    public abstract class Merger : IProcess
    {
        internal abstract LidarLayer NewLayer();
        public double ProcessProgress { get; protected set; }
        public void TerminateProcess() { }

        static int Code(CoorSys cs, Projection prj) { return prj?.IgmapCode ?? cs?.IgmapCode ?? 0; }

        /// <summary>True when every source opens as the merger's layer type in the parameters' coordinate system.</summary>
        public bool CheckMergeFiles(List<string> srcs, MergeParameters p)
        {
            foreach (string s in srcs)
            {
                LidarLayer l = NewLayer();
                if (!l.Open(s))
                    return false;
                bool same = Code(l.CoorSys, l.Projection) == Code(p.CoorSys, p.Projection);
                l.Close();
                if (!same)
                    return false;
            }
            return srcs.Count > 0;
        }

        public bool CheckFreeDiskSpace(List<string> srcs, string dst, MergeParameters p, ref ulong diskSpace)
        {
            diskSpace = (ulong)srcs.Sum(s => new FileInfo(s).Length);
            return IsdFile.EnoughSpace(dst, diskSpace);
        }
    }

    public class VectorMerger : Merger
    {
        internal override LidarLayer NewLayer() { return new VectorLayer(); }
    }

    public class RasterMerger : Merger
    {
        internal override LidarLayer NewLayer() { return new RasterLayer(); }
    }
}

namespace AmberCore.LidarAccessAPI.LidarGridGenerator
{
    public class GenerateParameters
    {
        public CoorSys CoorSys { get; set; }
        public Projection Projection { get; set; }
        public double CellSize { get; set; }
    }

    public class LidarGridGenerator
    {
        public bool CheckSourceFiles(List<string> srcs, GenerateParameters gp)
        {
            return srcs.Count > 0 && srcs.All(s => new VectorLayer().Open(s));
        }

        /// <summary>The default cell holds about one point: the square root of the extent's area per point.</summary>
        public GenerateParameters GetDefaultParameters(List<string> srcs, CoorSys cs, Projection prj)
        {
            double area = 0, count = 0;
            foreach (string s in srcs)
            {
                var l = new VectorLayer();
                l.Open(s);
                area += (l.Extent.right - l.Extent.left) * (l.Extent.top - l.Extent.bottom);
                count += l.CountObjects;
            }
            return new GenerateParameters { CoorSys = cs, Projection = prj, CellSize = count > 0 ? Math.Sqrt(area / count) : 0 };
        }
    }
}

namespace AmberCore.LidarAccessAPI.Reprojection
{
    /// <summary>The stand-in's Igmap codes are the EPSG codes themselves.</summary>
    public class EPSGPrjConvertor
    {
        public bool UseGeoCoorSys { get; set; }
        public ushort IGMAPCode { get; set; }
        public ushort EPSGCode { get; set; }
        public CoorSys MCoorSys { get; private set; }
        public Projection MProjection { get; private set; }

        internal static bool Geographic(int code) { return code >= 4000 && code < 5000; }

        public bool ConvertFromIGMAP()
        {
            if (IGMAPCode == 0 || UseGeoCoorSys != Geographic(IGMAPCode))
                return false;
            EPSGCode = IGMAPCode;
            return true;
        }

        public bool ConvertToIGMAP()
        {
            MCoorSys = null;
            MProjection = null;
            if (EPSGCode == 0)
                return false;
            if (Geographic(EPSGCode))
                MCoorSys = new CoorSys(EPSGCode);
            else
                MProjection = new Projection(EPSGCode, 1.0);
            return true;
        }
    }

    public class Reprojector : IProcess
    {
        public double ProcessProgress { get; private set; }
        public void TerminateProcess() { }

        public bool CanReproject(string srcFile, ushort epsgCode)
        {
            try { return IsdFile.Read(srcFile).Epsg == epsgCode; }
            catch (BaseException) { return false; }
        }

        public bool CheckFreeDiskSpace(string srcFile, string dstFile, ushort epsgCode, ref ulong space)
        {
            space = (ulong)new FileInfo(srcFile).Length;
            return IsdFile.EnoughSpace(dstFile, space);
        }

        public bool Reproject(string srcFile, string dstFile, ushort epsgCode)
        {
            if (!CanReproject(srcFile, epsgCode))
                return false;
            IsdFile.Read(srcFile).Write(dstFile);
            ProcessProgress = 100.0;
            return true;
        }
    }
}
