using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using Autodesk.Revit.DB;
using DhGeometrie;

namespace RevitDBBImport
{
    public partial class DhBerichtOnderschepper
    {
        // de namen van de lagen van een spouwmuur (in kleine letters, zoals de materiaalnamen vergeleken worden)
        public const string def_buitenblad = "buitenblad";
        public const string def_luchtspouw = "luchtspouw";
        public const string def_isolatie = "isolatie";
        public const string def_binnenblad = "binnenblad";

        /// <summary> Gezet wanneer na de afhandeling van een bericht met het centrale model gesynchroniseerd moet worden. </summary>
        private bool DoSyncCentralModel;

        private Dictionary<KeyValuePair<DhGeElement, DhGeSchaalSet>, DhGePolygonen> m_EigenPolygonenPerSchaalSet;

        /// <summary> Het balktype van de balkenlaag die getekend wordt. </summary>
        private FamilySymbol drawBeam;

        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern IntPtr SetFocus(IntPtr hWnd);
    }

    /// <summary> Het hoofdvenster van Revit (het proces waarin de add-in draait) naar voren halen. </summary>
    public static class WindowEnumerator
    {
        public static IntPtr LookupRevitHandle() => System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;

        [DllImport("user32.dll")]
        public static extern bool SetForegroundWindow(IntPtr hWnd);
    }
}
