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

        private static bool SetForegroundWindow(IntPtr hWnd) => WindowEnumerator.SetForegroundWindow(hWnd);

        // user32 is er alleen onder Windows; elders heeft het Revit venster geen focus te krijgen
        private static IntPtr SetFocus(IntPtr hWnd) => WindowEnumerator.OpWindows ? NativeSetFocus(hWnd) : IntPtr.Zero;

        [DllImport("user32.dll", EntryPoint = "SetFocus")]
        private static extern IntPtr NativeSetFocus(IntPtr hWnd);
    }

    /// <summary> Het hoofdvenster van Revit (het proces waarin de add-in draait) naar voren halen. </summary>
    public static class WindowEnumerator
    {
        public static IntPtr LookupRevitHandle() => System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle;

        internal static bool OpWindows => Environment.OSVersion.Platform == PlatformID.Win32NT;

        public static bool SetForegroundWindow(IntPtr hWnd) => OpWindows && NativeSetForegroundWindow(hWnd);

        [DllImport("user32.dll", EntryPoint = "SetForegroundWindow")]
        private static extern bool NativeSetForegroundWindow(IntPtr hWnd);
    }
}
