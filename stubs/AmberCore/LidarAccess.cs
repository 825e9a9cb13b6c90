// Stand-in for AmberCore.LidarAccessAPI.Core and .PyramidBuilder: point-cloud layers, point selections,
// tagged point sets and pyramid building. Layers are read from the stand-in's own plain ISD text file
// (see IsdFile); raster layers and real spatial indexes are not part of the stand-in.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using AmberCore.Igmap.Common;
using AmberCore.Igmap.Core.SdeBridge;
using AmberCore.LidarAccessAPI.Reprojection;

namespace AmberCore.LidarAccessAPI.Core
{
    public class PointLAS
    {
        public enum Attribute { emlaElevation, emlaIntensity, emlaClassification }

        public double X, Y, Z;
        public float Intensity;
        public byte Classification;

        public double Get(Attribute a)
        {
            return a == Attribute.emlaElevation ? Z : a == Attribute.emlaIntensity ? Intensity : Classification;
        }
    }

    /// <summary>
    /// The stand-in's ISD file: a line "ISD V|R epsg levels", then one line "x y z intensity class" per point.
    /// </summary>
    internal sealed class IsdFile
    {
        public LayerType Type = LayerType.emltVectorLayer;
        public ushort Epsg;
        public uint Levels = 1;
        public List<PointLAS> Points = new List<PointLAS>();

        public static IsdFile Read(string path)
        {
            string[] lines;
            try { lines = File.ReadAllLines(path); }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException || e is ArgumentException)
            { throw new BaseException("Cannot read point-cloud file " + path + ": " + e.Message); }
            string[] head = lines.Length > 0 ? lines[0].Split(' ') : new string[0];
            if (head.Length != 4 || head[0] != "ISD" || (head[1] != "V" && head[1] != "R"))
                throw new BaseException("Not an ISD point-cloud file: " + path);
            var f = new IsdFile { Type = head[1] == "V" ? LayerType.emltVectorLayer : LayerType.emltRasterLayer, Epsg = ushort.Parse(head[2]), Levels = uint.Parse(head[3]) };
            foreach (string line in lines.Skip(1).Where(l => l.Trim().Length > 0))
            {
                double[] v = line.Split(' ').Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                f.Points.Add(new PointLAS { X = v[0], Y = v[1], Z = v[2], Intensity = (float)v[3], Classification = (byte)v[4] });
            }
            return f;
        }

        public void Write(string path)
        {
            using (var w = new StreamWriter(path))
            {
                w.WriteLine("ISD " + (Type == LayerType.emltVectorLayer ? "V" : "R") + " " + Epsg + " " + Levels);
                foreach (PointLAS p in Points)
                    w.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0:R} {1:R} {2:R} {3:R} {4}", p.X, p.Y, p.Z, p.Intensity, p.Classification));
            }
        }

        internal static bool EnoughSpace(string path, ulong space)
        {
            return (ulong)new DriveInfo(Path.GetPathRoot(Path.GetFullPath(path))).AvailableFreeSpace >= space;
        }
    }

    public abstract class LidarLayer
    {
        internal IsdFile m_data;

        protected LidarLayer(LayerType type) { Type = type; }

        public LayerType Type { get; }
        public string FileName { get; private set; }

        public static LayerType GetLayerType(string fileName)
        {
            return IsdFile.Read(fileName).Type;
        }

        /// <summary>False when the file is missing, unreadable or of the other layer type.</summary>
        public bool Open(string fileName)
        {
            try
            {
                IsdFile f = IsdFile.Read(fileName);
                if (f.Type != Type)
                    return false;
                m_data = f;
                FileName = fileName;
                return true;
            }
            catch (BaseException)
            {
                return false;
            }
        }

        public void Close() { m_data = null; }

        internal IsdFile Data
        {
            get { return m_data ?? throw new BaseException("The layer is not open."); }
        }

        public ulong CountObjects { get { return (ulong)Data.Points.Count; } }
        public uint CountJagges { get { return Data.Levels; } }
        public bool IsPyramidValid { get { return Data.Levels > 1; } }
        public CoorSys CoorSys { get { return Convert().MCoorSys; } }
        public Projection Projection { get { return Convert().MProjection; } }

        EPSGPrjConvertor Convert()
        {
            var c = new EPSGPrjConvertor { EPSGCode = Data.Epsg };
            c.ConvertToIGMAP();
            return c;
        }

        /// <summary>Level n holds every 2^n-th point.</summary>
        public ulong GetCountObjectsOnJagge(uint jagge)
        {
            return jagge < Data.Levels ? (ulong)((Data.Points.Count + (1 << (int)jagge) - 1) >> (int)jagge) : 0;
        }

        /// <summary>The side of a square that holds one point of the level: the root of area per point.</summary>
        public double GetCellSizeOnJagge(uint jagge)
        {
            ulong n = GetCountObjectsOnJagge(jagge);
            Box3DNet e = Extent;
            return n == 0 ? 0 : Math.Sqrt((e.right - e.left) * (e.top - e.bottom) / n);
        }

        public Box3DNet Extent
        {
            get
            {
                List<PointLAS> p = Data.Points;
                if (p.Count == 0)
                    return new Box3DNet();
                return new Box3DNet { left = p.Min(q => q.X), bottom = p.Min(q => q.Y), right = p.Max(q => q.X), top = p.Max(q => q.Y), zMin = p.Min(q => q.Z), zMax = p.Max(q => q.Z) };
            }
        }
    }

    public class RasterLayer : LidarLayer
    {
        public RasterLayer() : base(LayerType.emltRasterLayer) { }
    }

    public class VectorLayer : LidarLayer
    {
        readonly List<Guid> m_ids = new List<Guid>();
        readonly Dictionary<Guid, KeyValuePair<string, HashSet<int>>> m_sets = new Dictionary<Guid, KeyValuePair<string, HashSet<int>>>();

        public VectorLayer() : base(LayerType.emltVectorLayer) { }

        internal bool InSet(Guid id, int index)
        {
            return m_sets.TryGetValue(id, out var s) && s.Value.Contains(index);
        }

        IEnumerable<int> Select(SelectionParameters sel)
        {
            for (int i = 0; i < Data.Points.Count; i++)
            {
                bool tagged = m_sets.Values.Any(s => s.Value.Contains(i));
                if (sel.Masking == SystemNet.MaskingType.INSIDE && !tagged || sel.Masking == SystemNet.MaskingType.OUTSIDE && tagged)
                    continue;
                if (sel.Selects(this, Data.Points[i], i))
                    yield return i;
            }
        }

        public Guid TagObjects(SelectionParameters sel, string description)
        {
            Guid id = Guid.NewGuid();
            m_sets[id] = new KeyValuePair<string, HashSet<int>>(description, new HashSet<int>(Select(sel)));
            m_ids.Add(id);
            return id;
        }

        public bool AppendTagObjects(Guid id, SelectionParameters sel)
        {
            if (!m_sets.TryGetValue(id, out var s))
                return false;
            s.Value.UnionWith(Select(sel).ToList());
            return true;
        }

        public bool ExistTaggedObjects() { return m_sets.Values.Any(s => s.Value.Count > 0); }
        public bool ExistTaggedObjects(Guid id) { return m_sets.TryGetValue(id, out var s) && s.Value.Count > 0; }
        public List<Guid> GetAllTaggedObjectsIDList() { return m_ids; }
        public string GetTaggedObjectsDescription(Guid id) { return m_sets.TryGetValue(id, out var s) ? s.Key : null; }

        public void ResetTaggedObjects()
        {
            m_sets.Clear();
            m_ids.Clear();
        }

        public void ResetTaggedObjects(Guid id)
        {
            m_sets.Remove(id);
            m_ids.Remove(id);
        }

        /// <summary>Level 0 gives every point, level n every 2^n-th point.</summary>
        public IEnumerable<PointLAS> GetObjects(SelectionParameters sel, uint level)
        {
            if (level >= Data.Levels)
                throw new BaseException("Pyramid level " + level + " does not exist.");
            return Select(sel).Where(i => i % (1 << (int)level) == 0).Select(i => Data.Points[i]).ToList();
        }

        public bool MakeNewFile(SelectionParameters sel, string fileName)
        {
            new IsdFile { Epsg = Data.Epsg, Points = Select(sel).Select(i => Data.Points[i]).ToList() }.Write(fileName);
            return true;
        }
    }

    public abstract class SelectionParameters
    {
        public SystemNet.MaskingType Masking { get; set; }
        internal abstract bool Selects(VectorLayer layer, PointLAS p, int index);
    }

    public class BoxXYZSelection : SelectionParameters
    {
        readonly double l, b, r, t, z0, z1;
        public BoxXYZSelection(double left, double bottom, double right, double top, double zMin, double zMax)
        {
            l = left; b = bottom; r = right; t = top; z0 = zMin; z1 = zMax;
        }
        internal override bool Selects(VectorLayer layer, PointLAS p, int index)
        {
            return p.X >= l && p.X <= r && p.Y >= b && p.Y <= t && p.Z >= z0 && p.Z <= z1;
        }
    }

    /// <summary>Planes a, b, c, d in groups of four; a point is inside when a*x + b*y + c*z + d >= 0 for each.</summary>
    public class FrustumSelection : SelectionParameters
    {
        readonly double[] m_planes;
        public FrustumSelection(params double[] planes) { m_planes = planes; }
        internal override bool Selects(VectorLayer layer, PointLAS p, int index)
        {
            for (int i = 0; i + 3 < m_planes.Length; i += 4)
                if (m_planes[i] * p.X + m_planes[i + 1] * p.Y + m_planes[i + 2] * p.Z + m_planes[i + 3] < 0)
                    return false;
            return true;
        }
    }

    public class AttributeRangeSelection : SelectionParameters
    {
        readonly PointLAS.Attribute m_attr;
        readonly double m_min, m_max;
        public AttributeRangeSelection(PointLAS.Attribute attribute, double min, double max)
        {
            m_attr = attribute; m_min = min; m_max = max;
        }
        internal override bool Selects(VectorLayer layer, PointLAS p, int index)
        {
            double v = p.Get(m_attr);
            return v >= m_min && v <= m_max;
        }
    }

    public abstract class TaggedSetsSelection : SelectionParameters
    {
        readonly Guid m_a, m_b;
        protected TaggedSetsSelection(Guid a, Guid b) { m_a = a; m_b = b; }
        protected abstract bool Combine(bool inA, bool inB);
        internal override bool Selects(VectorLayer layer, PointLAS p, int index)
        {
            return Combine(layer.InSet(m_a, index), layer.InSet(m_b, index));
        }
    }

    public class UnionTaggedSetsSelection : TaggedSetsSelection
    {
        public UnionTaggedSetsSelection(Guid a, Guid b) : base(a, b) { }
        protected override bool Combine(bool inA, bool inB) { return inA || inB; }
    }

    public class IntersectionTaggedSetsSelection : TaggedSetsSelection
    {
        public IntersectionTaggedSetsSelection(Guid a, Guid b) : base(a, b) { }
        protected override bool Combine(bool inA, bool inB) { return inA && inB; }
    }

    public class SymmetricDifferenceTaggedSetsSelection : TaggedSetsSelection
    {
        public SymmetricDifferenceTaggedSetsSelection(Guid a, Guid b) : base(a, b) { }
        protected override bool Combine(bool inA, bool inB) { return inA != inB; }
    }
}

namespace AmberCore.LidarAccessAPI.PyramidBuilder
{
    using AmberCore.LidarAccessAPI.Core;

    public class PyramidBuilder
    {
        public bool CheckFreeDiskSpace(string fileName, ref ulong space)
        {
            space = (ulong)new FileInfo(fileName).Length;
            return IsdFile.EnoughSpace(fileName, space);
        }

        /// <summary>Adds levels until the top level holds 200 points or fewer; at least 2 levels.</summary>
        public bool BuildPyramid(string fileName)
        {
            IsdFile f = IsdFile.Read(fileName);
            uint levels = 2;
            while (f.Points.Count >> (int)(levels - 1) > 200)
                levels++;
            f.Levels = levels;
            f.Write(fileName);
            return true;
        }
    }
}
