/*
 * Declares P/Invoke entry points into AlfaParamUI.arx by bare file name, so the normal Windows DLL
 * search decides which copy loads. The class is internal and holds only extern static methods that
 * each forward straight to one native export.
 */
using System.Runtime.InteropServices;

namespace DhAlfaGeometrie
{
    /// <summary>
    /// Verzameling dynamische calls naar de alfaparamui.arx file
    /// </summary>
    internal class DhAlfaParamAPIDynamic
    {
        /// <summary>
        /// Declarations without CharSet or CallingConvention take the DllImport defaults, ANSI
        /// strings and the platform calling convention, unlike the two Unicode Cdecl entries here.
        /// </summary>
        [DllImport("AlfaParamUI.arx", EntryPoint = "GeefBoundingBox")]
        public static extern AcDbExtents GeefBoundingBox(string blocknaam);

        /// <summary>
        /// Binds to the native export dhGeAlfaBoundingBox2; both points go by reference so the
        /// library can write the corners back into the caller's structs.
        /// </summary>
        [DllImport("AlfaParamUI.arx", EntryPoint = "dhGeAlfaBoundingBox2")]
        public static extern int dhGeAlfaBoundingBox2(string blocknaam, ref AcGePoint3d p1, ref AcGePoint3d p2);

        [DllImport("AlfaParamUI.arx", EntryPoint = "DraaitAlfaParamUI")]
        public static extern bool DraaitAlfaParamUI();

        [DllImport("AlfaParamUI.arx", EntryPoint = "dhGeAlfaStelSamen")]
        public static extern int dhGeAlfaStelSamen(string tgtBlock, string srcBlock, ref AcGeMatrix3d mat);

        [DllImport("AlfaParamUI.arx", EntryPoint = "dhGeAlfaParametriseer", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int dhGeAlfaParametriseer(string paramLine, string valueLine);

        /// <summary>
        /// The buffer goes as a raw byte array for the library to fill, and the int result is read
        /// as the number of bytes to decode.
        /// </summary>
        [DllImport("AlfaParamUI.arx", EntryPoint = "dhGeAlfaGeefAnoniniemParamBlock")]
        public static extern int dhGeAlfaGeefAnoniniemParamBlock([MarshalAs(UnmanagedType.LPArray)] byte[] lpBuffer);

        [DllImport("AlfaParamUI.arx", EntryPoint = "dhGeAlfaGeefPadNaarTekening", CharSet = CharSet.Unicode, CallingConvention = CallingConvention.Cdecl)]
        public static extern int dhGeAlfaGeefPadNaarTekening(string bestandNaam, [MarshalAs(UnmanagedType.LPArray)] byte[] lpBuffer);

        [DllImport("AlfaParamUI.arx", EntryPoint = "dhGeAlfaWrite")]        public static extern int dhGeAlfaWrite(string bestandNaam);

        [DllImport("AlfaParamUI.arx", EntryPoint = "dhGeAlfaRead")]
        public static extern int dhGeAlfaRead(string bestandNaam);

        [DllImport("AlfaParamUI.arx", EntryPoint = "dhGeAlfaCopy")]
        public static extern int dhGeAlfaCopy(string bronNaam, string doelNaam);

        [DllImport("AlfaParamUI.arx", EntryPoint = "dhGeAlfaHernoem")]
        public static extern int dhGeAlfaHernoem(string oudenNaam, string nieuweNaam, ref AcGeMatrix3d mat);
    }

}
