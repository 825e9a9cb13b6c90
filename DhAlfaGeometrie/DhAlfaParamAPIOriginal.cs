/*
 * Serves as the signature template that DhAlfaParamAPI.CreateDynamicType reflects over. For each
 * public static method it copies the name, return type, parameter types, parameter attributes and
 * implementation flags into a new P/Invoke method bound to the path set with SetDynamicDllPath.
 * DhAlfaParamAPIInit then fetches each generated method by name to build its delegate. The fixed
 * path, CharSet and CallingConvention in these attributes do not carry over: the generated copies
 * are always Cdecl with Unicode strings.
 */
using System.Runtime.InteropServices;

namespace DhAlfaGeometrie
{
    /// <summary>
    /// Statische verzameling van de calls naar de AlfaParamUI.arx dll
    /// </summary>
    internal class DhAlfaParamAPIOriginal
    {   
        /// <summary>
        /// Each method name must match a delegate field in DhAlfaParamAPI, because the delegates
        /// are found with GetMethod by name. Renaming or removing one makes DhAlfaParamAPIInit fail
        /// while building delegates.
        /// </summary>
        [DllImport("c:\\digihuis\\AlfaParamUI.arx", EntryPoint = "GeefBoundingBox")]
        public static extern AcDbExtents GeefBoundingBox(string blocknaam);

        [DllImport("c:\\digihuis\\AlfaParamUI.arx", EntryPoint = "dhGeAlfaBoundingBox")]
        public static extern int dhGeAlfaBoundingBox(string blocknaam, ref AcGePoint3d p1, ref AcGePoint3d p2);

        [DllImport("c:\\digihuis\\AlfaParamUI.arx", EntryPoint = "dhGeAlfaStelSamen")]
        public static extern int dhGeAlfaStelSamen(string tgtBlock, string srcBlock, ref AcGeMatrix3d mat);

        [DllImport("c:\\digihuis\\AlfaParamUI.arx", EntryPoint = "dhGeAlfaParametriseer", CharSet = CharSet.Unicode, CallingConvention=CallingConvention.Cdecl)]
        public static extern int dhGeAlfaParametriseer(string paramLine, string valueLine);

        [DllImport("c:\\digihuis\\AlfaParamUI.arx", EntryPoint = "dhGeAlfaGeefAnoniniemParamBlock", CharSet = CharSet.Unicode, CallingConvention=CallingConvention.Cdecl)]
        public static extern int dhGeAlfaGeefAnoniniemParamBlock([MarshalAs(UnmanagedType.LPArray)] byte[] lpBuffer);

        [DllImport("c:\\digihuis\\AlfaParamUI.arx", EntryPoint = "DraaitAlfaParamUI")]
        public static extern bool DraaitAlfaParamUI();

        [DllImport("c:\\digihuis\\AlfaParamUI.arx", EntryPoint = "dhGeAlfaGeefPadNaarTekening", CharSet = CharSet.Unicode, CallingConvention=CallingConvention.Cdecl)]
        public static extern int dhGeAlfaGeefPadNaarTekening(string bestandNaam, [MarshalAs(UnmanagedType.LPArray)] byte[] lpBuffer);

        [DllImport("c:\\digihuis\\AlfaParamUI.arx", EntryPoint = "dhGeAlfaWrite")]
        public static extern int dhGeAlfaWrite(string bestandNaam);

        [DllImport("c:\\digihuis\\AlfaParamUI.arx", EntryPoint = "dhGeAlfaRead")]
        public static extern int dhGeAlfaRead(string bestandNaam);

        [DllImport("c:\\digihuis\\AlfaParamUI.arx", EntryPoint = "dhGeAlfaCopy")]
        public static extern int dhGeAlfaCopy(string bronNaam, string doelNaam);

        [DllImport("c:\\digihuis\\AlfaParamUI.arx", EntryPoint = "dhGeAlfaHernoem")]
        public static extern int dhGeAlfaHernoem(string oudenNaam, string nieuweNaam, ref AcGeMatrix3d mat);

    }
}
