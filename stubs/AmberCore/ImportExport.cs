// Stand-in for AmberCore.LidarAccessAPI.ImportExport: importers and exporters between outside formats and
// the stand-in's ISD file. LAS (point formats 0-3, EPSG from the GeoKey directory) and ASCII xyz are read and
// written following the public ASPRS LAS layout; raster formats (TIFF, USGS DEM, ESRI grids, SDTS) are refused.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using AmberCore.Igmap.Common;
using AmberCore.LidarAccessAPI.Core;
using AmberCore.LidarAccessAPI.Reprojection;

namespace AmberCore.LidarAccessAPI.ImportExport
{
    public enum ExportASCIITypeRecord { EXP_ASCII_xyz }
    public enum AttributeType { emeElevationContinous }

    public abstract class BaseImport : IProcess
    {
        internal volatile bool m_stop;
        public double ProcessProgress { get; internal set; }
        public void TerminateProcess() { m_stop = true; }

        /// <summary>Reads the points and the EPSG code (0 when the file has none); BaseException when unreadable.</summary>
        internal abstract List<PointLAS> Read(string fileName, out ushort epsg);

        public bool CanConvertFile(string fileName)
        {
            try { Read(fileName, out _); return true; }
            catch (BaseException) { return false; }
        }

        public bool CheckFreeDiskSpace(string srcFile, string dstFile, ref ulong space)
        {
            space = (ulong)new FileInfo(srcFile).Length;
            return IsdFile.EnoughSpace(dstFile, space);
        }

        internal void Convert(string srcFile, string dstFile, int epsgCode)
        {
            var f = new IsdFile { Points = Read(srcFile, out ushort epsg) };
            f.Epsg = epsgCode > 0 ? (ushort)epsgCode : epsg;
            if (m_stop)
                throw new BaseException("The import was terminated.");
            f.Write(dstFile);
            ProcessProgress = 100.0;
        }
    }

    public class ImportLAS : BaseImport
    {
        internal override List<PointLAS> Read(string fileName, out ushort epsg)
        {
            return LasFile.Read(fileName, out epsg, out _);
        }

        /// <summary>False when the LAS file has no GeoKey directory with a coordinate system key.</summary>
        public static bool GetDataProjection(string fileName, ref CoorSys cs, ref Projection prj)
        {
            LasFile.Read(fileName, out ushort epsg, out _);
            var c = new EPSGPrjConvertor { EPSGCode = epsg };
            if (epsg == 0 || !c.ConvertToIGMAP())
                return false;
            cs = c.MCoorSys;
            prj = c.MProjection;
            return true;
        }
    }

    /// <summary>x y z per line (blank, comma or semicolon separated); colour columns are checked when set.</summary>
    public class ImportASCII : BaseImport
    {
        public int PosRed { get; set; }
        public int PosGreen { get; set; }
        public int PosBlue { get; set; }

        internal override List<PointLAS> Read(string fileName, out ushort epsg)
        {
            epsg = 0;
            var points = new List<PointLAS>();
            int need = Math.Max(3, Math.Max(PosRed, Math.Max(PosGreen, PosBlue)) + 1);
            string[] lines;
            try { lines = File.ReadAllLines(fileName); }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException)
            { throw new BaseException(e.Message); }
            foreach (string line in lines.Where(l => l.Trim().Length > 0))
            {
                var v = new List<double>();
                foreach (string s in line.Split(new[] { ' ', '\t', ',', ';' }, StringSplitOptions.RemoveEmptyEntries))
                    v.Add(double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : throw new BaseException("Not a number: " + s));
                if (v.Count < need)
                    throw new BaseException("Too few columns: " + line);
                points.Add(new PointLAS { X = v[0], Y = v[1], Z = v[2] });
            }
            if (points.Count == 0)
                throw new BaseException("No points in " + fileName);
            return points;
        }
    }

    public abstract class RasterImport : BaseImport
    {
        internal override List<PointLAS> Read(string fileName, out ushort epsg)
        {
            throw new BaseException("Raster import is not part of the stand-in.");
        }
    }

    public class ImportTIFF : RasterImport { }
    public class ImportUSGS : RasterImport { }
    public class ImportESRI : RasterImport { }
    public class ImportSDTS : RasterImport { }

    public abstract class BaseExport : IProcess
    {
        internal volatile bool m_stop;
        public double ProcessProgress { get; internal set; }
        public void TerminateProcess() { m_stop = true; }

        internal abstract void Write(IsdFile src, string dstFile);

        public bool CanConvertFile(string srcFile)
        {
            try { return this is RasterExport == (LidarLayer.GetLayerType(srcFile) == LayerType.emltRasterLayer); }
            catch (BaseException) { return false; }
        }

        public bool CheckFreeDiskSpace(string srcFile, string dstFile, ref ulong space)
        {
            space = (ulong)new FileInfo(srcFile).Length;
            return IsdFile.EnoughSpace(dstFile, space);
        }

        public bool ConvertFile(string srcFile, string dstFile)
        {
            if (!CanConvertFile(srcFile))
                return false;
            IsdFile f = IsdFile.Read(srcFile);
            if (m_stop)
                throw new BaseException("The export was terminated.");
            Write(f, dstFile);
            ProcessProgress = 100.0;
            return true;
        }
    }

    public class ExportLAS : BaseExport
    {
        internal override void Write(IsdFile src, string dstFile) { LasFile.Write(dstFile, src); }
    }

    public class ExportASCII : BaseExport
    {
        public ExportASCII(ExportASCIITypeRecord type) { }

        internal override void Write(IsdFile src, string dstFile)
        {
            File.WriteAllLines(dstFile, src.Points.Select(p => string.Format(CultureInfo.InvariantCulture, "{0:R} {1:R} {2:R}", p.X, p.Y, p.Z)));
        }
    }

    public abstract class RasterExport : BaseExport
    {
        internal override void Write(IsdFile src, string dstFile)
        {
            throw new BaseException("Raster export is not part of the stand-in.");
        }
    }

    public class ExportTIFF : RasterExport
    {
        public AttributeType OutputAttributeType { get; set; }
    }

    public class ExportESRIAsc : RasterExport { }

    /// <summary>LAS 1.2 reading and writing after the public ASPRS layout (header 227 bytes, point formats 0-3).</summary>
    internal static class LasFile
    {
        const ushort ProjectedKey = 3072, GeographicKey = 2048, GeoKeyRecord = 34735;

        public static List<PointLAS> Read(string fileName, out ushort epsg, out bool geoKeys)
        {
            epsg = 0;
            geoKeys = false;
            try
            {
                using (var r = new BinaryReader(File.OpenRead(fileName)))
                {
                    if (r.BaseStream.Length < 227 || Encoding.ASCII.GetString(r.ReadBytes(4)) != "LASF")
                        throw new BaseException("Not a LAS file: " + fileName);
                    r.BaseStream.Position = 94;
                    ushort headerSize = r.ReadUInt16();
                    uint dataOffset = r.ReadUInt32(), vlrCount = r.ReadUInt32();
                    byte format = r.ReadByte();
                    ushort recordLength = r.ReadUInt16();
                    uint count = r.ReadUInt32();
                    if (format > 3 || recordLength < 20 || dataOffset + (long)count * recordLength > r.BaseStream.Length)
                        throw new BaseException("Damaged LAS file: " + fileName);
                    r.BaseStream.Position = 131;
                    double[] sc = { r.ReadDouble(), r.ReadDouble(), r.ReadDouble() }, off = { r.ReadDouble(), r.ReadDouble(), r.ReadDouble() };
                    long pos = headerSize;
                    for (uint v = 0; v < vlrCount; v++)
                    {
                        r.BaseStream.Position = pos + 2;
                        string user = Encoding.ASCII.GetString(r.ReadBytes(16)).TrimEnd('\0');
                        ushort record = r.ReadUInt16(), length = r.ReadUInt16();
                        r.BaseStream.Position = pos + 54;
                        if (user == "LASF_Projection" && record == GeoKeyRecord)
                        {
                            geoKeys = true;
                            r.ReadBytes(6);
                            int keys = r.ReadUInt16();
                            for (int k = 0; k < keys; k++)
                            {
                                ushort id = r.ReadUInt16(), location = r.ReadUInt16(), n = r.ReadUInt16(), value = r.ReadUInt16();
                                if ((id == ProjectedKey || id == GeographicKey && epsg == 0) && location == 0)
                                    epsg = value;
                            }
                        }
                        pos += 54 + length;
                    }
                    var points = new List<PointLAS>();
                    for (uint i = 0; i < count; i++)
                    {
                        r.BaseStream.Position = dataOffset + (long)i * recordLength;
                        int x = r.ReadInt32(), y = r.ReadInt32(), z = r.ReadInt32();
                        ushort intensity = r.ReadUInt16();
                        r.ReadByte();
                        points.Add(new PointLAS { X = x * sc[0] + off[0], Y = y * sc[1] + off[1], Z = z * sc[2] + off[2], Intensity = intensity, Classification = r.ReadByte() });
                    }
                    return points;
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException)
            {
                throw new BaseException(e.Message);
            }
        }

        /// <summary>Point format 0, scale 0.001, offset at the minimum; one GeoKey when the EPSG code is set.</summary>
        public static void Write(string fileName, IsdFile src)
        {
            List<PointLAS> p = src.Points;
            double[] min = { p.Min(q => q.X), p.Min(q => q.Y), p.Min(q => q.Z) }, max = { p.Max(q => q.X), p.Max(q => q.Y), p.Max(q => q.Z) };
            bool key = src.Epsg != 0;
            uint vlr = key ? 54u + 16u : 0u;
            using (var w = new BinaryWriter(File.Create(fileName)))
            {
                w.Write(Encoding.ASCII.GetBytes("LASF"));
                w.Write(new byte[20]);
                w.Write((byte)1); w.Write((byte)2);
                w.Write(new byte[68]);
                w.Write((ushort)227); w.Write(227 + vlr); w.Write(key ? 1u : 0u);
                w.Write((byte)0); w.Write((ushort)20); w.Write((uint)p.Count);
                w.Write((uint)p.Count); w.Write(new byte[16]);
                for (int i = 0; i < 3; i++) w.Write(0.001);
                for (int i = 0; i < 3; i++) w.Write(min[i]);
                for (int i = 0; i < 3; i++) { w.Write(max[i]); w.Write(min[i]); }
                if (key)
                {
                    w.Write((ushort)0);
                    w.Write(Encoding.ASCII.GetBytes("LASF_Projection\0"));
                    w.Write(GeoKeyRecord); w.Write((ushort)16);
                    w.Write(new byte[32]);
                    foreach (ushort u in new ushort[] { 1, 1, 0, 1, src.Epsg >= 4000 && src.Epsg < 5000 ? GeographicKey : ProjectedKey, 0, 1, src.Epsg })
                        w.Write(u);
                }
                foreach (PointLAS q in p)
                {
                    w.Write((int)Math.Round((q.X - min[0]) / 0.001)); w.Write((int)Math.Round((q.Y - min[1]) / 0.001)); w.Write((int)Math.Round((q.Z - min[2]) / 0.001));
                    w.Write((ushort)q.Intensity); w.Write((byte)0); w.Write(q.Classification); w.Write(new byte[4]);
                }
            }
        }
    }
}
