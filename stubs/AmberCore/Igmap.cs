// Stand-in for the AmberCore Igmap libraries (AmberCore.Igmap.Common, AmberCore.Igmap.Core.SdeBridge):
// processes, engine exceptions, coordinate systems and the bridge types that Autodesk calls.
// The stand-in knows no Igmap code tables: its Igmap codes are EPSG codes (see EPSGPrjConvertor).
using System;

namespace AmberCore.Igmap.Common
{
    public interface IProcess
    {
        double ProcessProgress { get; }
        void TerminateProcess();
    }

    public class BaseException : Exception
    {
        public BaseException(string message) : base(message) { }
    }

    public enum LayerType { emltVectorLayer, emltRasterLayer }

    /// <summary>Geographic coordinate system.</summary>
    public class CoorSys
    {
        public CoorSys(int igmapCode) { IgmapCode = igmapCode; }
        public int IgmapCode { get; }
    }

    /// <summary>Projected coordinate system; Unit is metres per coordinate unit.</summary>
    public class Projection
    {
        public Projection(int igmapCode, double unit) { IgmapCode = igmapCode; Unit = unit; }
        public int IgmapCode { get; }
        public double Unit { get; }
    }
}

namespace AmberCore.Igmap.Core.SdeBridge
{
    public struct Box3DNet
    {
        public double left, bottom, right, top, zMin, zMax;
    }

    public static class SystemNet
    {
        /// <summary>INSIDE keeps only tagged points, OUTSIDE only untagged ones, NONE all.</summary>
        public enum MaskingType { NONE, INSIDE, OUTSIDE }
    }
}
