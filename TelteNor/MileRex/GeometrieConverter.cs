using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;
using System.IO;

using DorviNo;

using GalvaRel;


namespace MileRex
{

	/// <summary>
	///  Functies voor de conversie van dhg naar dxf.
	/// </summary>
	public static class GeometrieConverter
	{
        /// <summary>
        /// Extension constants; the converter accepts only .dxf and .dwg targets, compared
        /// case-insensitively.
        /// </summary>
        private const string cExtDhg = ".dhg";
        private const string cExtDxf = ".dxf";
        private const string cExtDwg = ".dwg";

        public enum DwgVersie { R17 = 17, R18 = 18, R19 = 19, Default = R19 };
        /// <summary>
        /// Every call into the native library is checked against this value; any other return value
        /// is raised as a failed conversion carrying that exit code.
        /// </summary>
        private const int cOK = 0; // de allererste DLL versie zonder versie id gaf 1 als OK terug, dus die gebruiken we niet meer

		/// <summary>
		/// Bare file name, so the loader resolves it through the search path that Convert sets to
		/// the RealDWG folder just before the call.
		/// </summary>
		private const string cImportDllName = "DwgDhgImport20.dll";
		private const string cImportProcName = @"saveDhgAsAcad_5";
		/// <summary>
		/// Bound implicitly on first call; Convert only calls saveDhgAsAcad_6, so this entry point
		/// is never invoked from the code shown.
		/// </summary>
		[DllImport(cImportDllName, CallingConvention=CallingConvention.StdCall, CharSet=CharSet.Unicode)]
		internal static extern int saveDhgAsAcad_5([MarshalAs(UnmanagedType.LPWStr)] string sourceFile, [MarshalAs(UnmanagedType.LPWStr)] string targetFile, int dwgVersion, int scale, int bVoorAlfa, int bVoor3D, int doAfdekRoutine, int metWipeOuts, int metMaatlijnen, int metTeksten);
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)] private delegate int saveDhgAsAcad_3Delegate([MarshalAs(UnmanagedType.LPWStr)] string sourceFile, [MarshalAs(UnmanagedType.LPWStr)] string targetFile, int dwgVersion, int scale, int bVoorAlfa, int bVoor3D, int doAfdekRoutine);
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)] private delegate int saveDhgAsAcad_5Delegate([MarshalAs(UnmanagedType.LPWStr)] string sourceFile, [MarshalAs(UnmanagedType.LPWStr)] string targetFile, int dwgVersion, int scale, int bVoorAlfa, int bVoor3D, int doAfdekRoutine, int gebruikWipeOuts, int toonMaatlijnen, int toonTeksten);

		/// <summary>
		/// The one entry point Convert uses, on the implicit path; the final int switches true 3D
		/// export on or off.
		/// </summary>
		[DllImport(cImportDllName, CallingConvention=CallingConvention.StdCall, CharSet=CharSet.Unicode)]
		internal static extern int saveDhgAsAcad_6([MarshalAs(UnmanagedType.LPWStr)] string sourceFile, [MarshalAs(UnmanagedType.LPWStr)] string targetFile, int dwgVersion, int scale, int bVoorAlfa, int bVoor3D, int doAfdekRoutine, int metWipeOuts, int metMaatlijnen, int metTeksten, int metEchte3D);
        /// <summary>
        /// Must mirror the saveDhgAsAcad_6 export exactly in order, types and StdCall; a mismatch
        /// corrupts the stack on the explicit-load path.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall, CharSet = CharSet.Unicode)]
        private delegate int saveDhgAsAcad_6Delegate([MarshalAs(UnmanagedType.LPWStr)] string sourceFile, [MarshalAs(UnmanagedType.LPWStr)] string targetFile, int dwgVersion, int scale, int bVoorAlfa, int bVoor3D, int doAfdekRoutine, int gebruikWipeOuts, int toonMaatlijnen, int toonTeksten, int doEchte3D);

		[DllImport("Kernel32.dll", SetLastError=true)]
		internal static extern bool SetDllDirectory(string lpPathName);

		[DllImport("Kernel32.dll", SetLastError=true)]
		internal static extern int GetDllDirectory(int nBufferLength, StringBuilder lpBuffer);

		[DllImport("Kernel32.dll", SetLastError = true)]
		internal static extern IntPtr LoadLibrary(string dllname);

		[DllImport("Kernel32.dll", SetLastError = true)]
		internal static extern bool FreeLibrary(IntPtr hModule);

		[DllImport("Kernel32.dll", SetLastError = true)]
		internal static extern IntPtr GetProcAddress(IntPtr hModule, string procname);

		/// <summary>
		/// Stays null until Initialize succeeds on the folder check; Convert and IsGeinitaliseerd
		/// treat null or empty as not initialised.
		/// </summary>
		private static string mRealDwgLibraryFolder = null;
        /// <summary>
        /// RealDWg mag expliciet worden geladen of impliciet uit de setdll
        /// default = impliciet (oude gedrag)
        /// </summary>
		private static bool mLoadExplicitly = false;
		/// <summary>
		/// Guards SetDllDirectory, which changes the process-wide DLL search path, and the native
		/// conversion itself.
		/// </summary>
		private static readonly object mThreadLocker = new object();

		public static string RealDwgLibraryFolder { get { return mRealDwgLibraryFolder; } }

		/// <summary>
		/// Initialize either explicitly by loading the library or implicitly by expanding the DLL search path.
		/// </summary>
		/// <param name="RealDwgLibraryFolder">De RealDwg-map.</param>
		public static void Initialize(string RealDwgLibraryFolder)
		{
			// Defaults to implicit loading through the DllImport binding.
			Initialize(RealDwgLibraryFolder, false);
		}

		public static void Initialize(string RealDwgLibraryFolder, bool LoadExplicitly)
		{
			DhDbLog.LogTrace("GeometrieConverter", DhDbLogSeverity.Highest, "Initialisatie met " + RealDwgLibraryFolder + ", " + LoadExplicitly.ToString());
			string sPath = RealDwgLibraryFolder;
			if (!Directory.Exists(RealDwgLibraryFolder))
			{
				throw new BELNELORKoppArgumentException(string.Format("RealDwg library folder '{0}' bestaat niet.", sPath));
			}
			// Stored before the DLL check, so a folder without the DLL still throws yet leaves the
			// converter counting as initialised.
			mRealDwgLibraryFolder = sPath;

			// Controleer of de DLL aanwezig is.
			sPath = Path.Combine(sPath, cImportDllName);
			if (!File.Exists(sPath))
			{
				throw new BELNELORKoppArgumentException(string.Format("Import dll '{0}' bestaat niet.", sPath));
			}
			DhDbLog.LogTrace("GeometrieConverter", DhDbLogSeverity.Highest, "Initialisatie met " + RealDwgLibraryFolder + ", " + LoadExplicitly.ToString() + ": Gelukt");
			// Set only after both checks pass; when either throws, the previous loading mode is
			// kept.
			mLoadExplicitly = LoadExplicitly;
		}

		/// <summary> Perform translation to DXF format. </summary>
		/// <param name="DhgBestandsnaam"> Gevraagde DHG bestandsnaam   </param>
		/// <param name="DxfBestandsnaam"> Gevraagde DXF bestandsnaam   </param>
		/// <param name="Versie"> Gevraagde versie                              </param>
		/// <param name="VoorAlfa"> TRUE: bestand is bedoeld om te converteren naar DWG met BricsCAD ter voorbereiding van ALFA   </param>
		/// <param name="Schaal"> Gevraagde schaal. 0=1:1; 1=1:2; 2=1:4; 3=1:10; 4=1:20; 5=1:25; 6=1:50; 7=1:100; 8=1:125; 9=1:200; 10=1:250; 11=1:500; 12=1:1000; 13=1:2500; 14=1:5000 </param>
		/// <param name="Converteer3D"> TRUE: lijnwerk op niet-0 hoogte wordt als 3D polyliin geexporteerd, ipv op hoogte nul </param>
		/// <param name="MetAfdekroutine"> TRUE: Soft-wipeouts worden afgedekt met een tekstlaag om te voorkomen dat AutoCAD gaat rommelen bij alsterisk-tekst </param>
		/// <returns> Bestandsnaam met eventuele aanvulling van extensie </returns>
		public static string ConvertToDxf(string DhgBestandsnaam, string DxfBestandsnaam, DwgVersie Versie, bool VoorAlfa, int Schaal, bool Converteer3D, bool MetAfdekroutine)
		{
			// Appends .dxf only when the name has no extension at all; a name like "plan.dwg" is
			// passed on unchanged and Convert then writes a DWG.
			if (!Path.HasExtension(DxfBestandsnaam) && (!string.Equals(System.IO.Path.GetExtension(DxfBestandsnaam), cExtDxf, System.StringComparison.OrdinalIgnoreCase)))
			{
				DxfBestandsnaam += cExtDxf;
			}

			Convert(DhgBestandsnaam, DxfBestandsnaam, Versie, VoorAlfa, Schaal, Converteer3D, MetAfdekroutine);
			return DxfBestandsnaam;
		}

		/// <summary> Perform translation to DWG format. </summary>
		/// <param name="DhgBestandsnaam"> Gevraagde DHG bestandsnaam   </param>
		/// <param name="DwgBestandsnaam"> Gevraagde DWG bestandsnaam   </param>
		/// <param name="Versie"> Gevraagde versie                              </param>
		/// <param name="VoorAlfa"> TRUE: bestand is bedoeld om te converteren naar DWG met BricsCAD ter voorbereiding van ALFA   </param>
		/// <param name="Schaal"> Gevraagde schaal. 0=1:1; 1=1:2; 2=1:4; 3=1:10; 4=1:20; 5=1:25; 6=1:50; 7=1:100; 8=1:125; 9=1:200; 10=1:250; 11=1:500; 12=1:1000; 13=1:2500; 14=1:5000 </param>
		/// <param name="Converteer3D"> TRUE: lijnwerk op niet-0 hoogte wordt als 3D polyliin geexporteerd, ipv op hoogte nul </param>
		/// <param name="MetAfdekroutine"> TRUE: Soft-wipeouts worden afgedekt met een tekstlaag om te voorkomen dat AutoCAD gaat rommelen bij alsterisk-tekst </param>
		/// <returns> Bestandsnaam met eventuele aanvulling van extensie </returns>
		public static string ConvertToDwg(string DhgBestandsnaam, string DwgBestandsnaam, DwgVersie Versie, bool VoorAlfa, int Schaal, bool Converteer3D, bool MetAfdekroutine, bool metEchte3D)
		{
			// Same rule as in ConvertToDxf: an existing extension, even ".dxf", is never replaced.
			if (!Path.HasExtension(DwgBestandsnaam) && (!string.Equals(System.IO.Path.GetExtension(DwgBestandsnaam), cExtDwg, System.StringComparison.OrdinalIgnoreCase)))
			{
				DwgBestandsnaam += cExtDwg;
			}

			// The DWG route always exports wipeouts and texts and never dimension lines; only
			// metEchte3D is up to the caller.
			Convert(DhgBestandsnaam, DwgBestandsnaam, Versie, VoorAlfa, Schaal, Converteer3D, MetAfdekroutine, true, false, true, metEchte3D);
			return DwgBestandsnaam;
		}

		/// <summary>
		/// Is er geinitaliseerd.
		/// </summary>
		/// <remarks>
		/// Evt. initialisaties worden pas feitelijk gedaan tijdens convert,
		/// m.a.w. dit sluit NIET uit dat het convert-proces om andere redenen
		/// evt. niet zal werken.
		/// </remarks>
		/// <returns></returns>
		public static bool IsGeinitaliseerd()
		{
			// Only checks that a folder was recorded; the library itself is not loaded until
			// Convert runs.
			if (string.IsNullOrEmpty(mRealDwgLibraryFolder))
			{
				return false;
			}
			return true;
		}

		/// <summary>
		/// Perform translation
		/// </summary>
		/// <param name="DhgBestandsnaam">Full DHG file name.</param>
		/// <param name="DoelBestandsnaam">Full DWG or DXF file name. Extension determines target</param>
		/// <param name="Versie">Gevraagde versie</param>
		/// <param name="VoorAlfa">TRUE: bestand is bedoeld om te converteren naar DWG met BricsCAD ter voorbereiding van ALFA</param>
		/// <param name="Schaal">Gevraagde schaal. 0=1:1; 1=1:2; 2=1:4; 3=1:10; 4=1:20; 5=1:25; 6=1:50; 7=1:100; 8=1:125; 9=1:200; 10=1:250; 11=1:500; 12=1:1000; 13=1:2500; 14=1:5000 </param>
		/// <param name="Converteer3D">TRUE: lijnwerk op niet-0 hoogte wordt als 3D polyliin geexporteerd, ipv op hoogte nul</param>
		/// <param name="MetAfdekroutine"> TRUE: Soft-wipeouts worden afgedekt met een tekstlaag om te voorkomen dat AutoCAD gaat rommelen bij alsterisk-tekst </param>
		/// <param name="MetWipeOuts"> TRUE: DHG-wipeouts worden als transparant element geexporteerd </param>
		/// <param name="MetMaatlijnen"> TRUE: DHG-maatlijnen worden als AutoCAD-DIMENSION element geexporteerd </param>
		/// <param name="MetTeksten"> TRUE: DHG-tekstobjecten worden als AutoCAD-TEXT element geexporteerd; False: alles met GEEN UITZONDERINGEN! </param>
		public static void Convert(string DhgBestandsnaam, string DoelBestandsnaam, DwgVersie Versie, bool VoorAlfa, int Schaal, bool Converteer3D, bool MetAfdekroutine, bool MetWipeOuts = true, bool MetMaatlijnen = false, bool MetTeksten = true, bool MetEchte3D = false)
		{
			// Checks run in a fixed order, each throwing an argument exception: initialised,
			// source file present, target folder present, extension allowed, scale index in range.
			if (string.IsNullOrEmpty(mRealDwgLibraryFolder))
			{
				DhDbLog.LogTrace("GeometrieConverter", DhDbLogSeverity.Highest, "FOUT met DWG folder");
				throw new BELNELORKoppInvalidOperationException("Geometrie converter is niet geinitialiseerd.");
			}

			// Controleer bron
			if (!File.Exists(DhgBestandsnaam))
			{
				throw new BELNELORKoppArgumentException(string.Format("Bronbestand '{0}' bestaat niet.", DhgBestandsnaam));
			}

			// Controleer doelmap
			string sPath = Path.GetDirectoryName(DoelBestandsnaam);
			if (!Directory.Exists(sPath))
			{
				throw new BELNELORKoppArgumentException(string.Format("Doelmap '{0}' bestaat niet.", sPath));
			}

			// Evalueer extensie
			string sExtensie = Path.GetExtension(DoelBestandsnaam);
			// The target format follows from this extension only; the native library receives the
			// full target path and no separate format argument.
			if (!sExtensie.Equals(cExtDxf, System.StringComparison.OrdinalIgnoreCase) &&
				!sExtensie.Equals(cExtDwg, System.StringComparison.OrdinalIgnoreCase))
			{
				throw new BELNELORKoppArgumentException(string.Format("Extensie '{0}' is ongeldig.", sExtensie));
			}

			// Evalueer schaal
			if (Schaal < 0 || Schaal >= DhGeometrie.DhGeSchaalSet.MaxAantal)
			{
				throw new BELNELORKoppArgumentException(string.Format("Schaal {0} is ongeldig.", Schaal));
			}

			// The index is mapped to the actual scale value before the call, and the library
			// receives that value, not the index.
			int IntSchaal = System.Convert.ToInt32(DhGeometrie.DhGeSchaalSet.GeefSchaal(Schaal));

			// Maak de DLL niet stuk door gelijktijdige toegang
			lock (mThreadLocker)
			{
				try
				{
					// Zet standaard search path naar RealDwg bibliotheek
					if (!SetDllDirectory(mRealDwgLibraryFolder))
					{
						throw new BELNELORKoppException("Library-directory kon niet ingesteld worden.", new Win32Exception(Marshal.GetLastWin32Error()));
					}

                    // Explicit mode loads the DLL for this conversion only and frees it again
                    // after a successful conversion.
                    if (mLoadExplicitly)
                    {
						// Read DHG file
						IntPtr module = LoadLibrary(cImportDllName);
						if (module == IntPtr.Zero)
						{
	                        throw new BELNELORKoppException("Library kon niet geladen worden.", new Win32Exception(Marshal.GetLastWin32Error()));
						}
						IntPtr proc = GetProcAddress(module, "saveDhgAsAcad_6");
						if (proc == IntPtr.Zero)
						{
	                        throw new BELNELORKoppException("ProcAdress kon niet gevonden worden.", new Win32Exception(Marshal.GetLastWin32Error()));
						}

						saveDhgAsAcad_6Delegate saveFileFunctie = (saveDhgAsAcad_6Delegate) Marshal.GetDelegateForFunctionPointer(proc, typeof(saveDhgAsAcad_6Delegate));
						int n = saveFileFunctie(DhgBestandsnaam, DoelBestandsnaam, (int)Versie, IntSchaal, VoorAlfa ? 1 : 0, Converteer3D ? 1 : 0, MetAfdekroutine ? 1 : 0, 
							MetWipeOuts ? 1 : 0, MetMaatlijnen ? 1 : 0, MetTeksten ? 1 : 0, MetEchte3D ? 1 : 0);
						// On a nonzero code this throws before FreeLibrary, so the module stays
						// loaded after a failed conversion.
						if (n != cOK)
						{
							throw new BELNELORKoppException(string.Format("De conversiefunctie rapporteerde een niet geslaagde uitvoering met exit code {0}.", n.ToString()));
						}
						if (!FreeLibrary(module))
						{
	                        throw new BELNELORKoppException("Library kon niet vrijgegeven worden.", new Win32Exception(Marshal.GetLastWin32Error()));
						}
					}
                    else
                    {
						// Read DHG file in one  impliciete stap
						int n = saveDhgAsAcad_6(DhgBestandsnaam, DoelBestandsnaam, (int)Versie, IntSchaal, VoorAlfa ? 1 : 0, Converteer3D ? 1 : 0, MetAfdekroutine ? 1 : 0, 
							MetWipeOuts ? 1 : 0, MetMaatlijnen ? 1 : 0, MetTeksten ? 1 : 0, MetEchte3D ? 1 : 0);
						if (n != cOK)
						{
							throw new BELNELORKoppException(string.Format("De conversiefunctie rapporteerde een niet geslaagde uitvoering met exit code {0}.", n.ToString()));
						}
                    }

					return;
				}
				catch (Exception ex)
				{
					// Every failure inside the lock, including those raised above, is rewrapped
					// with the target path, and the original is kept as inner exception.
					throw new BELNELORKoppException(string.Format("Geometrie kon niet opgeslagen worden in '{0}.", DoelBestandsnaam), ex);
				}
				finally
				{
					// Zet meteen weer goed
					if (!SetDllDirectory(null))
					{
						throw new BELNELORKoppException("Library-directory kon niet hersteld worden.", new Win32Exception(Marshal.GetLastWin32Error()));
					}
				}
			}
		}
	}
}
