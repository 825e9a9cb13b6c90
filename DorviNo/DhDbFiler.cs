using System;
using System.IO;
using System.Text;

namespace DorviNo {

/// <summary>
/// Verzameling van file I/O zaken.
/// </summary>
public static class DhDbFiler
{
	/// <summary>
	/// Tbv compacte codering van waarde in 1e byte bij 7-bits-codering: .
	/// Deze bit geeft aan of code een verwijzing is naar een andere plek in de file (met copy-codes)
	/// </summary>
	private const byte LEADING_ZERO_7_BITS_CODE = 0x80;

	/// <summary>
	/// Ge-en; om te testen op overflow van het 16-bits resultaat bij 7-bits-codering.
	/// </summary>
	private const ulong USHORT_OVERFLOW_MASK_7_BITS_CODE = ~((ulong)0x01ff);

	/// <summary>
	/// Ge-en; om te testen op overflow van het 32-bits resultaat bij 7-bits-codering.
	/// </summary>
	private const ulong UINT_OVERFLOW_MASK_7_BITS_CODE = ~((ulong)0x01ffffff);

	/// <summary>
	/// Ge-en; om te testen op overflow van het 64-bits resultaat bij 7-bits-codering.
	/// </summary>
	private const ulong ULONG_OVERFLOW_MASK_7_BITS_CODE = ~((ulong)0x01ffffffffffffff);

	/// <summary>
	/// Tbv 7-bits-codering ushort: hier begint combi-shiften van de 7-bits codes bij 0.
	/// </summary>
	private const int USHORT_SHIFTER_7_BITS_CODE = 14;

	/// <summary>
	/// Tbv 7-bits-codering uint: hier begint combi-shiften van de 7-bits codes bij 0.
	/// </summary>
	private const int UINT_SHIFTER_7_BITS_CODE = 28;

	/// <summary>
	/// Tbv 7-bits-codering ulong: hier begint combi-shiften van de 7-bits codes bij 0.
	/// </summary>
	private const int ULONG_SHIFTER_7_BITS_CODE = 63;

	/// <summary>
	/// Markeercode in byte om aantal ushort te coderen in binaire file.
	/// </summary>
	private const byte MARK_FOR_USHORT = 0xfe;

	/// <summary>
	/// Markeercode in byte om aantal uint te coderen in binaire file.
	/// </summary>
	private const byte MARK_FOR_UINT = 0xff;

	/// <summary>
	/// Minimale aantal bij gebruik van aantal-codering in binaire file.
	/// </summary>
	private const byte MARK_MINIMUM_IN_AANTAL = 0xfe;

	/// <summary>
	/// Markeercode in byte om aantal bytes te coderen vooraf aan de bytes in binaire file.
	/// </summary>
	private const byte MARK_FOR_BYTE = 0xfd;

	/// <summary>
	/// Markeercode in byte om aantal bytes mbt null te coderen vooraf aan de bytes in binaire file.
	/// </summary>
	private const byte MARK_FOR_NULL = 0xfc;

	/// <summary>
	/// Markeercode in byte om aantal bytes mbt copy te coderen vooraf aan de bytes in binaire file.
	/// </summary>
	private const byte MARK_FOR_COPY = 0xfb;

	/// <summary>
	/// Minimale aantal bij gebruik van aantal-codering in binaire file.
	/// </summary>
	private const byte MARK_MINIMUM_IN_ARRAY = 0xfb;

	/// <summary>
	/// Markeer dat contextwaarde null is.
	/// </summary>
	private const byte MARK_NULL = 0x11;

	/// <summary>
	/// Markeer dat contextwaarde empty is.
	/// </summary>
	private const byte MARK_EMPTY = 0x12;

	/// <summary>
	/// Markeer dat contextwaarde een kopie is van default.
	/// </summary>
	private const byte MARK_COPY = 0x13;

	/// <summary>
	/// Markeer dat contextwaarde gewoon een waarde is.
	/// </summary>
	private const byte MARK_VALUE = 0x14;

	/// <summary>
	/// Lengte van empty string in reverse file.
	/// </summary>
	private const byte EMPTY_STRING = (byte)0;

	/// <summary>
	/// Gooit oude files weg.
	/// </summary>
	/// <param name="DirPad">Absolute pad.</param>
	/// <param name="FilePattern">Filepattern.</param>
	/// <param name="MaxLeeftijd">Maximale leeftijd.</param>
	public static void GooiOudeFilesWeg(string DirPad, string FilePattern, TimeSpan MaxLeeftijd)
	{
		try {
			DateTime Grenstijd = DateTime.Now - MaxLeeftijd;	// Oudste toegelaten tijd van file
			DirectoryInfo CurDirInfo		= new DirectoryInfo(DirPad);
			foreach (FileInfo CurFile in CurDirInfo.GetFiles(FilePattern)) {
				try {
					// Refresh rereads the timestamp so that it is not a stale value cached by
					// GetFiles.
					CurFile.Refresh();		// CurFile.LastWriteTime is anders cached en dan ook niet up-to-date bij FilePattern met *
					if (CurFile.LastWriteTime <= Grenstijd) {
						DhDbLog.LogTrace("COMFIL_GIOLFLWG_DELFIL",DhDbLogSeverity.TestScherm,"Zal file weggooien: ["+CurFile.FullName+"]");
						CurFile.Delete();
					}
				} catch (Exception exc) {
					// One failing file aborts the whole run, and the outer catch then wraps the
					// exception again.
					throw new DhDbException("COMFIL_GIOLFLWG_NODELFIL",DhDbLogSeverity.Error,"Kan oude file niet weggooien: ["+CurFile.FullName+"]",exc);
				}
			}
		} catch (Exception outerExc) {
			throw new DhDbException("COMFIL_GIOLFLWG_NODELFILS",DhDbLogSeverity.Error,"Kan niet (alle) oude files weggooien: ["+DirPad+"]["+FilePattern+"]",outerExc);
		}
	}

	/// <summary>
	/// Geeft true als het pad een UNC-pad is.
	/// </summary>
	/// <param name="CompleetPad">Het pad.</param>
	/// <returns>Als het een geldig pad is: true als het een UNC-pad is, anders false, bv C:\...\... en D:\...\...</returns>
	public static bool IsUncPad(string CompleetPad)
	{
		Uri UNCUri = null;
		// A path that is not a valid absolute URI returns false here instead of throwing.
		if (!Uri.TryCreate(CompleetPad,UriKind.Absolute,out UNCUri)) {
			// geen UNC, als het al ongeldig is die niet
			return false;
		}
		return UNCUri.IsUnc;
	}

	/// <summary>
	/// Geeft true als het pad een netwerkpad is.
	/// </summary>
	/// <param name="CompleetPad">Het pad.</param>
	/// <returns>true als het pad een netwerkpad is, anders false.</returns>
	public static bool IsNetwerkPad(string CompleetPad)
	{	// aan de hand van het DriveInfo-object en de eigenschap DriveType
	
		// UNC paths count as network paths without a drive lookup, because DriveInfo needs a drive
		// root.
		if (IsUncPad(CompleetPad)) {
			return true;
		}

		try {
			DriveInfo oDriveInfo = new DriveInfo(Path.GetPathRoot(CompleetPad));
			return (oDriveInfo.DriveType == DriveType.Network);
		} catch (Exception Exc) {
			throw new DhDbException("COMFIL_ISNTWKPD_CALL",DhDbLogSeverity.Error,"Kan drive-type niet bepalen: ["+CompleetPad+"]",Exc);
		}
	}

	/// <summary>
	/// Bepaalt het complete normale pad plus filenaam en geeft deze terug in kleine letters.
	/// Deze string-waarde can worden gebruikt om vergelijkingen uit te voeren.
	/// Foutief aangeboden paden worden e.e.a. zal gecorrigeerd worden.
	/// Ook pad met wilds erin zijn toegestaan
	/// </summary>
	/// <param name="RauwPad">Beschikbaar pad.</param>
	/// <returns>Genormaliseerd pad.</returns>
	public static string NormaliseerPad(string RauwPad)
	{
		// Trailing separators are trimmed and the path is lowercased with the invariant culture,
		// so paths that differ only in those compare equal. Note that a root such as "C:\" becomes
		// "c:".
		return GetFullPath(RauwPad).TrimEnd(Path.DirectorySeparatorChar,Path.AltDirectorySeparatorChar).ToLowerInvariant();
	}

	/// <summary>
	/// Bepaalt het complete normale pad plus filenaam.
	/// Foutief aangeboden paden worden e.e.a. zal gecorrigeerd worden.
	/// Misluken heeft Exception tot gevolg.
	/// </summary>
	/// <param name="RauwPad">Beschikbaar pad.</param>
	/// <returns>Volledig pad.</returns>
	public static string GetFullPath(string RauwPad)
	{
		string ThePad;
		try {
			ThePad = Path.GetFullPath(RauwPad);
		} catch (Exception exc) {
			throw new DhDbException("COMFIL_GTFLPT_CALL",DhDbLogSeverity.Error,"Kan pad niet verwerken tot volledig-pad: ["+RauwPad+"]",exc);
		}
		if (string.IsNullOrEmpty(ThePad)) {
			throw new DhDbException("COMFIL_GTFLPT_NORES",DhDbLogSeverity.Warning,"Volledig-pad bij ["+RauwPad+"] is leeg");
		}
		return ThePad;
	}

	/// <summary>
	/// Creeert een nieuwe directory (indien nog niet aanwezig)
	/// Misluken gooit excepton.
	/// </summary>
	/// <param name="Pad">Pad naar nieuwe directory.</param>
	/// <param name="Silent">true als geen bevestigend warning uitgeschreven dient te worden.</param>
	public static void MaakZonodigDir(string Pad, bool Silent)
	{
		if (DirBestaat(Pad)) {
			if (!Silent) {
				DhDbLog.LogTrace("COMFIL_MKDIR_XST",DhDbLogSeverity.Debug2,"Directory bestaat al: "+Pad);
			}
			return;
		}
		if (!Silent) {
			DhDbLog.LogTrace("COMFIL_MKDIR_NXST",DhDbLogSeverity.Debug2,"Directory bestaat nog niet: "+Pad);
		}
		try {
			DirectoryInfo Dirinfo = new DirectoryInfo(Pad);
			Dirinfo.Create();
		} catch (Exception exc) {
			throw new DhDbException("COMFIL_MKDIR_CRE",DhDbLogSeverity.Error,"Kan directory niet creeren: "+Pad,exc);
		}
		// Existence is checked again after Create, so a create that returned without error but
		// left no directory is still reported.
		if (DirBestaat(Pad)) {
			if (!Silent) {
				DhDbLog.LogTrace("COMFIL_MKDIR_CREAT",DhDbLogSeverity.Debug2,"Directory is gecreeerd: "+Pad);
			}
		} else {
			throw new DhDbException("COMFIL_MKDIR_NCRE",DhDbLogSeverity.Error,"Nieuwe directory is niet gecreeerd: "+Pad);
		}
	}

	/// <summary>
	/// Creeert een nieuwe directory (indien nog niet aanwezig)
	/// Misluken gooit excepton.
	/// </summary>
	/// <param name="Pad">Pad naar nieuwe directory.</param>
	public static void MaakZonodigDir(string Pad)
	{
		MaakZonodigDir(Pad,false);
	}

	/// <summary>
	/// Controleert op directory.
	/// </summary>
	/// <param name="Pad">Te controleren pad.</param>
	/// <returns>true als pad directory is, false als niet.</returns>
	public static bool DirBestaat(string Pad)
	{
		bool Retval = false;
		try {
			DirectoryInfo Dirinfo = new DirectoryInfo(Pad);
			Retval = Dirinfo.Exists;
		} catch (Exception exc) {
			throw new DhDbException("COMFIL_DIREXI_EXI",DhDbLogSeverity.Error,"Kan niet bepalen of directory bestaat: "+Pad,exc);
		}
		return Retval;
	}

	/// <summary>
	/// Controleert op bestaan van file.
	/// </summary>
	/// <param name="Pad">Te controleren pad.</param>
	/// <returns>true als pad file is, false als niet.</returns>
	public static bool FileBestaat(string Pad)
	{
		bool Retval = false;
		try {
			FileInfo Fileinfo = new FileInfo(Pad);
			Fileinfo.Refresh();			// anders wordt bestaan direct na creatie niet gezien
			Retval = Fileinfo.Exists;
		} catch (Exception exc) {
			throw new DhDbException("COMFIL_FILEXI_EXI",DhDbLogSeverity.Error,"Kan niet bepalen of file bestaat: "+Pad,exc);
		}
		return Retval;
	}

	/// <summary>
	/// Creeert pad door samenvoeging van twee paden.
	/// </summary>
	/// <param name="Pad1">Basispad.</param>
	/// <param name="Pad2">Volgende subpad.</param>
	/// <returns>Nieuw pad.</returns>
	public static string PathCombine(string Pad1, string Pad2)
	{
		if(Pad1 == null) {
            Pad1 = string.Empty;
        }
        if(Pad2 == null) {
            Pad2 = string.Empty;
        }

		try {
			return Path.Combine(Pad1, Pad2);
		} catch(Exception exc) {
			throw new DhDbException("COMFIL_PATHCMB_FAAL",DhDbLogSeverity.Error,"Kan geen filepad combineren uit ["+Pad1+"] en ["+Pad2+"]",exc);
		}
	}
	
	/// <summary>
	/// Levert de file-extensie van een pad met of zonder directory.
	/// </summary>
	/// <param name="Pad">Te controleren pad.</param>
	/// <param name="ToLower">True = extensie in kleine letters terug.</param>
	/// <returns>Bij fouten: null, bij geen extensie: string.Empty.</returns>
	public static string PathGetExtension(string Pad, bool ToLower)
	{	// Let op dat deze GEEN extensie bepaalt als pad "...\extensie\file" is
		string ThePad = null;
		try {
			ThePad = Path.GetExtension(Pad);
		} catch {
			ThePad = null;
		}
		// The non-short-circuit & still works here, because both sides are plain bools.
		if (ThePad != null & ToLower) {
			ThePad = ThePad.ToLower();
		}
		return ThePad;
	}

	/// <summary>
	/// Bepaalt de grootte van een file.
	/// </summary>
	/// <param name="Pad">Te bepalen file.</param>
	/// <returns>-1: file niet gevonden, anders de grootte in bytes.</returns>
	public static long GetFileSize(string Pad)
	{	// Geeft -1 als file niet bestaat (probleem: .exe file opgestart via IPS werdf null teruggegeven!)
		long Retval = -1;
		try {
			FileInfo Fileinfo = new FileInfo(Pad);
			Fileinfo.Refresh();			// anders gedrag van Length NIET gedefinieerd
			Retval = Fileinfo.Length;
		} catch (Exception exc) {
			// The exception object is only constructed, not thrown; failure shows up through the
			// return value -1.
			new DhDbException("COMFIL_FLSIZ_FLSIZ",DhDbLogSeverity.Error,"Kan filesize niet opvragen: "+Pad,exc);
			Retval = -1;
		}
		return Retval;
	}

	/// <summary>
	/// Verwijdert file.
	/// </summary>
	/// <param name="Pad">Te verwijderen file.</param>
	/// <param name="Silent">Silent = false = wel ontbreekt-warning en verwijderd-warning, Silent = true = niets van dat soort.</param>
	/// <param name="Context">Naam van context in console of logfile wordt vooraan elke regel geplaatst t.b.v. duidelijkheid, string.Empty als niet gewenst.</param>
	/// <param name="DelFileCheckStreng">true = stricte eis aan na delFile-controle, false = mildere eis: zie onderstaande globals die gebruikt worden t.b.v. DEL_FILE_CHECK.</param>
	/// <param name="DelFileCheckTag">Naam suffix van DelFileCheck_ in parmconf.txt (e.g. DelFileCheck_Generiek); String.Empty of null betekend param wordt niet gezocht in parmconf.txt</param>
	/// <exception cref="DhException">Machteloos om file te wissen.</exception>
	public static void DeleteFile(string Pad, bool Silent, string Context, bool DelFileCheckStreng, string DelFileCheckTag)
	{
		// Normaal gebruik: wb in testdriver of dhdbbehandelaar bij aansluitende UnLock

		string ThePrefix;
		if (string.IsNullOrEmpty(Context)) {
			ThePrefix = String.Empty;
		} else {
			ThePrefix = Context + ": ";	// om duidelijk te maken wie wat aan het doen is bij uit te schrijven log
		}

		bool FileIsAanwezig;

		FileIsAanwezig = DhDbFiler.FileBestaat(Pad);

		if (!FileIsAanwezig) {
			if (!Silent) {
				DhDbLog.LogTrace("COMFIL_DELFL_NOFL",DhDbLogSeverity.Debug2,ThePrefix+"Te deleten file bestaat al niet: ["+Pad+"]");
			}
			return;
		}

		try {
			File.Delete(Pad);
		} catch (Exception exc) {
			throw new DhDbException("COMFIL_DELFL_EXCP",DhDbLogSeverity.Error,ThePrefix+"Deleten file faalt: ["+Pad+"]",exc);
		}

		FileIsAanwezig = DhDbFiler.FileBestaat(Pad);
		// A delete call can return while the file still shows as present. This path polls again,
		// using the parameters from the config tag when present and the global strict or mild
		// settings otherwise.
		if (FileIsAanwezig) {	// 1e check
			DhDbLog.LogError("COMFIL_DELFL_NODEL1",DhDbLogSeverity.Error,ThePrefix+"File bestaat nog steeds na deleten: ["+Pad+"]");
			int NChecks;	// aantal tests of file inderdaad weg is
			int SlaapTijd;	// tijd (msec) tussen twee tests van file
			bool MaakExcep;	// true = excep bij mislukking, false = excep uitstellen

			int[] delFileParms = null;
			// The tag is prefixed to form the config key, so callers pass only the suffix.
			// Example: "Generiek" becomes "DelFileCheck_Generiek". The row must have exactly 3
			// values: retries, sleep in ms, and a 0/1 exception flag.
			if (DelFileCheckTag != null && DelFileCheckTag != string.Empty) {
				DelFileCheckTag = "DelFileCheck_"+DelFileCheckTag;
				delFileParms = DhDbGlobals.GetConfigParameterIntRow(DelFileCheckTag,false,false,3,3);
			}
			if (delFileParms == null) {
				MaakExcep = DelFileCheckStreng;
				if (MaakExcep) {
					NChecks = DelFileCheckStrengNRetry;		// aantal checks op file
					SlaapTijd = DelFileCheckStrengSlaapTijd;	// tijd tussen checks
				} else {
					NChecks = DelFileCheckMildNRetry;		// aantal checks op file
					SlaapTijd = DelFileCheckMildSlaapTijd;	// tijd tussen checks
				}
			} else {
				for (int i = 0; i < delFileParms.Length; i++) {
					if (delFileParms[i] < 0) {
						throw new DhDbException("COMFIL_DELFL_NEG",DhDbLogSeverity.Fatal,"Param "+DelFileCheckTag+" in configfile heeft negatieve waarde op plek "+((int)(i+1)).ToString());
					}
					if (i == 2 && delFileParms[i] > 1) {
						throw new DhDbException("COMFIL_DELFL_NONBOOL",DhDbLogSeverity.Fatal,"Param "+DelFileCheckTag+" in configfile heeft waarde groter dan 1 op plek "+((int)(i+1)).ToString());
					}
				}
				NChecks = delFileParms[0];
				SlaapTijd = delFileParms[1];
				MaakExcep = delFileParms[2] != 0 ? true : false;
			}

			int i1;
			// The loop stops early as soon as the file is gone. i1 then holds the number of
			// re-checks actually done, and it is used in the messages below.
			for (i1 = 0; i1 < NChecks && FileIsAanwezig; i1++) {
				System.Threading.Thread.Sleep(SlaapTijd);
				FileIsAanwezig = DhDbFiler.FileBestaat(Pad);
			}
			// 2e check
			if (FileIsAanwezig) {	// ook na gewacht
				// The exception needs both the strict/mild choice and the matching global flag to
				// be true. A MaakExcep of 1 from config still depends on
				// DelFileCheckStrengMaakExcep.
				if ((MaakExcep && DelFileCheckStrengMaakExcep) || (!MaakExcep && DelFileCheckMildMaakExcep)) {
					if (i1 == 0) {
						throw new DhDbException("COMFIL_DELFL_NODEL2",DhDbLogSeverity.Error,ThePrefix+"File bestaat nog steeds na deleten: ["+Pad+"]");
					} else {
						throw new DhDbException("COMFIL_DELFL_NODELRETRY1",DhDbLogSeverity.Error,ThePrefix+"File bestaat nog steeds na deleten na "+i1.ToString()+" hercontroles met tussentijd="+SlaapTijd.ToString()+" ms: ["+Pad+"]");
					}
				} else {
					// With NChecks 0 and no exception, nothing further is logged beyond the first
					// error, and the method returns normally.
					if (NChecks != 0) {
						DhDbLog.LogError("COMFIL_DELFL_NODELRETRY2",DhDbLogSeverity.Error,ThePrefix+"File bestaat nog steeds na deleten na "+i1.ToString()+" hercontroles met tussentijd="+SlaapTijd.ToString()+" ms: ["+Pad+"]");
						return;	// klaar
					}
				}
			} else {
				DhDbLog.LogTrace("COMFIL_DELFL_DELRETRY",DhDbLogSeverity.TestScherm,ThePrefix+"File gedelete na "+i1.ToString()+" hercontroles met tussentijd="+SlaapTijd.ToString()+" ms: ["+Pad+"]");
				return;	// gelukt
			}
		} else {
			if (!Silent) {
				DhDbLog.LogTrace("COMFIL_DELFL_DELFL",DhDbLogSeverity.Debug2,ThePrefix+"File gedelete: ["+Pad+"]");
			}
		}
	}

	/// <summary>
	/// Verwijdert file.
	/// </summary>
	/// <param name="Pad">Te verwijderen file.</param>
	/// <param name="Context">Naam van context in console of logfile wordt vooraan elke regel geplaatst t.b.v. duidelijkheid, string.Empty als niet gewenst.</param>
	/// <param name="DelFileCheckTag">Naam suffix van DelFileCheck_ in parmconf.txt (e.g. DelFileCheck_Generiek); String.Empty of null betekend param wordt niet gezocht in parmconf.txt.</param>
	/// <exception cref="DhException">Machteloos om file te wissen.</exception>
	public static void DeleteFile(string Pad, string Context, string DelFileCheckTag)
	{	// Normaal gebruik: i/h parser, IPS-renaming, loggen en DU-requests
		// The Context is passed on, but DelFileCheckTag is always replaced by null, so the global
		// strict settings are used.
		DeleteFile(Pad,false,Context,true,null);
	}

	/// <summary>
	/// Verwijdert file, tbv testdriver.
	/// </summary>
	/// <param name="Pad">Te verwijderen file.</param>
	/// <param name="Context">Naam van context in console of logfile wordt vooraan elke regel geplaatst t.b.v. duidelijkheid, string.Empty als niet gewenst.</param>
	/// <exception cref="DhException">Machteloos om file te wissen.</exception>
	public static void DeleteFileTbvTestDriver(string Pad, string Context)
	{	// Normaal gebruik: wb in testdriver
		DeleteFile(Pad,false,Context,true,null);
	}

	/// <summary>
	/// Verplaatst file (vanaf nu onder andere bestandsnaam).
	/// Misluken gooit excepton.
	/// </summary>
	/// <param name="SrcPad">Source pad en filename.</param>
	/// <param name="DstPad">Destination pad en filename.</param>
	/// <param name="Context">Naam van context.</param>
	public static void MoveFile(string SrcPad, string DstPad, string Context)
	{
		MoveFile(SrcPad, DstPad, false, Context);
	}

	/// <summary>
	/// Verplaatst file (vanaf nu onder andere bestandsnaam).
	/// Misluken gooit excepton.
	/// </summary>
	/// <param name="SrcPad">Source pad en filename.</param>
	/// <param name="DstPad">Destination pad en filename.</param>
	/// <param name="Silent">Silent = false = wel log vh hernoemen, Silent = true = geen log vh hernoemen.</param>
	/// <param name="Context">Naam van context.</param>
	public static void MoveFile(string SrcPad, string DstPad, bool Silent, string Context)
	{
		string ThePrefix;
		if (string.IsNullOrEmpty(Context)) {
			ThePrefix = String.Empty;
		} else {
			ThePrefix = Context + ": ";	// om duidelijk te maken wie wat aan het doen is bij uit te schrijven log
		}

		// Precondities
		if (!FileBestaat(SrcPad)) {
			throw new DhDbException("COMFIL_MOVFL_NOSRC",DhDbLogSeverity.Exception,ThePrefix+"Sourcefile voor filemove ontbreekt: "+SrcPad+"->"+DstPad);
		}
		// The move refuses to overwrite, so the destination must not exist.
		if (FileBestaat(DstPad)) {
			throw new DhDbException("COMFIL_MOVFL_DST",DhDbLogSeverity.Exception,ThePrefix+"Targetfile voor filemove bestaat al: "+SrcPad+"->"+DstPad);
		}

		// Actie
		try {
			if (!Silent) {
				DhDbLog.LogTrace("COMFIL_MOVFL_MOVTRC",DhDbLogSeverity.Information,ThePrefix+"File hernoemd: "+SrcPad+"-->"+DstPad);
			}
			File.Move(SrcPad,DstPad);
		} catch (Exception exc) {
			throw new DhDbException("COMFIL_MOVFL_MOVFL",DhDbLogSeverity.Error,ThePrefix+"Filemove faalt: "+SrcPad+"->"+DstPad,exc);
		}

		// Postcondities
		if (!FileBestaat(DstPad)) {
			throw new DhDbException("COMFIL_MOVFL_NODST",DhDbLogSeverity.Error,ThePrefix+"Filemove faalde, targetfile niet aanwezig: "+SrcPad+"->"+DstPad);
		}
		// A source that still exists after the move is treated as a failure too, which catches a
		// move that left both files in place.
		if (FileBestaat(SrcPad)) {
			throw new DhDbException("COMFIL_MOVFL_SRC",DhDbLogSeverity.Error,ThePrefix+"Filemove faalde, sourcefile is nog aanwezig: "+SrcPad+"->"+DstPad);
		}
	}

	/// <summary>
	/// Kopieert file (ongeacht toegevoegde filename).
	/// Misluken gooit excepton.
	/// </summary>
	/// <param name="SrcPad">Source pad en filename.</param>
	/// <param name="DstPad">Destination pad en filename.</param>
	/// <param name="MetDir">true = maak doeldirectory zonodig eerst aan.</param>
	/// <param name="Overwrite">Overschrijf doelfile.</param>
	/// <param name="Silent">Silent = false = wel log vh kopieren, Silent = true = geen log vh kopieren.</param>
	/// <param name="Context">Naam van context.</param>
	public static void CopyFile(string SrcPad, string DstPad, bool MetDir, bool Overwrite, bool Silent, string Context)
	{
		string ThePrefix;
		if (string.IsNullOrEmpty(Context)) {
			ThePrefix = String.Empty;
		} else {
			ThePrefix = Context + ": ";	// om duidelijk te maken wie wat aan het doen is bij uit te schrijven log
		}

		if (MetDir) {
			string NieuweDirpad;
			try {
				NieuweDirpad = Path.GetDirectoryName(DstPad);
			} catch (Exception exc) {
				throw new DhDbException("COMFIL_COPFL_DSTDIR",DhDbLogSeverity.Exception,ThePrefix+"Kan directory van destinationfile bij filecopy niet bepalen: "+SrcPad+"->"+DstPad,exc);
			}
			MaakZonodigDir(NieuweDirpad,Silent);
		}

		// Precondities
		if (!FileBestaat(SrcPad)) {
			throw new DhDbException("COMFIL_COPFL_NOSRC",DhDbLogSeverity.Exception,ThePrefix+"Sourcefile voor filecopy ontbreekt: "+SrcPad+"->"+DstPad);
		}
		if (FileBestaat(DstPad)) {
			if (Overwrite) {
				// The existing destination is deleted before the copy, because File.Copy is called
				// without an overwrite flag and would fail on an existing file. The last argument
				// is used as a config tag suffix.
				DhDbFiler.DeleteFile(DstPad,Silent,Context,true,"COMFIL_COPFL_OVRWRFL");	// true (for now)
			} else {
				throw new DhDbException("COMFIL_COPFL_DST",DhDbLogSeverity.Exception,ThePrefix+"Targetfile voor filecopy bestaat al: "+SrcPad+"->"+DstPad);
			}
		}

		// Actie
		try {
			File.Copy(SrcPad,DstPad);
		} catch (Exception exc) {
			throw new DhDbException("COMFIL_COPFL_COPFL",DhDbLogSeverity.Error,ThePrefix+"Filecopy faalt: "+SrcPad+"->"+DstPad,exc);
		}

		// Postcondities
		if (!FileBestaat(DstPad)) {
			throw new DhDbException("COMFIL_COPFL_NODST",DhDbLogSeverity.Error,ThePrefix+"Filecopy faalde, targetfile niet aanwezig: "+SrcPad+"->"+DstPad);
		}
		// The copy must leave the source in place, and its absence afterwards counts as a failure.
		if (!FileBestaat(SrcPad)) {
			throw new DhDbException("COMFIL_COPFL_SRC",DhDbLogSeverity.Error,ThePrefix+"Filecopy faalde, sourcefile is niet meer aanwezig: "+SrcPad+"->"+DstPad);
		}

		// Uiteindelijk stukje log vh resultaat
		if (!Silent) {
			DhDbLog.LogTrace("COMFIL_COPFL_COPTRC",DhDbLogSeverity.Information,ThePrefix+"File gekopieerd: "+SrcPad+"-->"+DstPad);
		}
	}

	/// <summary>
	/// Kopieert file (ongeacht toegevoegde filename).
	/// Misluken gooit excepton.
	/// </summary>
	/// <param name="SrcPad">Source pad en filename.</param>
	/// <param name="DstPad">Destination pad en filename.</param>
	/// <param name="Context">Naam van context.</param>
	public static void CopyFile(string SrcPad, string DstPad, string Context)
	{
		CopyFile(SrcPad, DstPad, false, false, false, Context);
	}

	/// <summary>
	/// Bepaalt laatste schrijftijd van file .
	/// </summary>
	/// <param name="Pad">De te bepalen file.</param>
	/// <param name="Timestamp">Gevonden datum-tijd of DateTime.MinValue als file niet gevonden.</param>
	/// <returns>True = alles succesvol en Timestamp geeft correct resultaat.</returns>
	public static bool GetFileTimestamp(string Pad, out DateTime Timestamp)
	{
		bool RetVal = true;
		try {
			FileInfo Fileinfo = new FileInfo(Pad);
			Fileinfo.Refresh();			// LastWriteTime is anders cached en dan ook niet up-to-date
			if (!Fileinfo.Exists) {
				Timestamp = DateTime.MinValue;
				return false;
			}
			Timestamp = Fileinfo.LastWriteTime;
		} catch (Exception exc) {
			// The exception is only constructed, not thrown; the return value false signals the
			// failure.
			new DhDbException("COMFIL_GFTIM_EXCP",DhDbLogSeverity.Error,"Bepalen timestamp van file faalt: "+Pad,exc);
			Timestamp = DateTime.MinValue;
			RetVal = false;
		}
		return RetVal;
	}

	/// <summary>
	/// Geeft string met timestamp van gegeven file.
	/// </summary>
	/// <param name="Pad">De te bepalen file.</param>
	/// <returns>"?" als file niet gevonden, anders tijd als string.</returns>
	public static string GetFileTimestamp(string Pad)
	{
		string RetVal;
		DateTime Timestamp;
		if (GetFileTimestamp(Pad,out Timestamp)) {
			RetVal = Timestamp.ToString("G");
		} else {
			RetVal = "?";
		}
		return RetVal;
	}

	/// <summary>
	/// Zet laatste schrijftijd van file naar huidige tijd.
	/// </summary>
	/// <param name="Pad">De betreffende file.</param>
	/// <returns>True = gelukt.</returns>
	public static bool FileTouch(string Pad)
	{
		bool RetVal = true;
		DateTime NieuweTimestamp = DateTime.Now;
		try {
			FileInfo Fileinfo = new FileInfo(Pad);
			Fileinfo.Refresh();
			Fileinfo.LastWriteTime = NieuweTimestamp;
		} catch (Exception exc) {
			new DhDbException("COMFIL_FTOC_EXCP",DhDbLogSeverity.Error,"Zetten timestamp van file faalt: "+Pad,exc);
			RetVal = false;
		}
		return RetVal;
	}

	/// <summary>
	/// Schrijft memorystream naar filestream en sluit deze af.
	/// Memorystream wordt indien gewenst ook afgesloten.
	/// </summary>
	/// <param name="MemStream">Te kopieren memory-stream.</param>
	/// <param name="OutfilePad">Te schrijven file.</param>
	/// <param name="Silent">Wel warnings.</param>
	/// <param name="Context">String met context van calling location.</param>
	/// <param name="CloseMemoryStream">true = MemoryStream ook afsluiten.</param>
	public static void SchrijfMemoryStreamNaarFile(MemoryStream MemStream, string OutfilePad, bool Silent, string Context, bool CloseMemoryStream)
	{	// Normaal gebruik: toevoegen reflectie in DatabaseFileWriter.
		// The existing file is removed first because FileMode.CreateNew below throws when the file
		// exists.
		DeleteFile(OutfilePad, Silent, Context, true, "COMFIL_SMMSTRNFL_OLDFIL");		// delete indien al bestaande
		FileStream TargetFileStream = new FileStream(OutfilePad,FileMode.CreateNew,System.IO.FileAccess.Write);

		// The position is reset because CopyTo copies only from the current position onward.
		MemStream.Position = 0;
		MemStream.CopyTo(TargetFileStream);			// direct naar TargetStream stoppen

		TargetFileStream.Close();
		if (CloseMemoryStream) {
			MemStream.Close();
		}
	}

	/// <summary>
	/// Leest file sequentieel en scant deze daarbij.
	/// Geeft checksum terug indien gewenst.
	/// </summary>
	/// <param name="FilePad">File-pad te parsen.</param>
	/// <param name="FileLengte">Bekende filelengte indien gevraagd QFLENG_LEN anders -1.</param>
	/// <param name="AantBufferBlokken">Aantal 4k-buffers (0=default).</param>
	/// <param name="AantLogRegels">Aantal te schrijven regels progress in log (0= geen).</param>
	/// <param name="BerekenChecksum">True = berekent checksum op ivm its verbose gezet wordt
	/// niet op regel Checksum_ uitgeschreven in log als Verbose = false.</param>
	/// <param name="Verbose">Schrijf info in log, overschreven door BerekenChecksum=true.</param>
	public static void ParseFile(string FilePad, long FileLengte, ushort AantBufferBlokken, int AantLogRegels, bool BerekenChecksum, bool Verbose)
	{	// Normaal gebruik: BOG-check

		int Buffsize;
		if (AantBufferBlokken <= 0) {
			Buffsize = 16; // 16 blokken van 4k
		} else {
			Buffsize = AantBufferBlokken;
		}
		Buffsize *= 4096;
		int RderLen;		// heb je dat hieronder weer bepaald
		string SChecksum = null;	// string tbv 4 hex-bytes of null als BerekenChecksum = false
		bool DoLog = (AantLogRegels > 0);	// progress in log
		if (BerekenChecksum) {
			Verbose = true;		// checksum + filetotal in Log
		}

		if (FileLengte < 0) {
			FileLengte = DhDbFiler.GetFileSize(FilePad);
		}
		if (FileLengte == 0) {
			return;				// niets te doen voor file van lengte 0
		}
		// When GetFileSize reports failure with -1, the full buffer is used and progress logging
		// is turned off, because the expected length is unknown.
		if (FileLengte < 0) {
			RderLen = Buffsize;
			DoLog = false;
		} else {
			// The buffer is one byte larger than the file when the file is small, so the first
			// Read returns fewer bytes than asked for and the loop ends without a second read.
			// Example: a 100-byte file uses a 101-byte buffer.
			RderLen = (int) Math.Min((long)Buffsize,FileLengte+1);	// Min is +1 om direct EOF te weten zonder extra READ (schiet op bij kleine files)
		}

		FileStream TheFileStream = null;
		long InputLength = -1;
		if (Verbose) {
			DhDbLog.LogTrace("COMFIL_PRSFL_START",DhDbLogSeverity.TestScherm,"Start parsing file ["+FilePad+"]");
		}
		DateTime BeginTijd = DateTime.Now;
		try {
			int NRead;
			byte[] TheBuffer = new byte[RderLen];
			byte[] ChecksumArray = null;		// prevent "might not have been initialized" compiler-warning
			if (BerekenChecksum) {
				ChecksumArray = new byte[4];
			}
			TheFileStream = new FileStream(FilePad,FileMode.Open,FileAccess.Read,FileShare.ReadWrite,RderLen,FileOptions.RandomAccess);
			InputLength = TheFileStream.Length;
			if (DoLog) {
				int AantalEchtLogRegels = 0;
				long CurTotalLength = 0;
				// Expected reads is ceil(length / buffer), and the number of reads per progress
				// line is ceil(that / log lines), clamped to the range 1000 to 50000. Example: 10
				// MB with a 64K buffer gives 160 reads; with 10 lines that gives 16, which is
				// raised to 1000.
				long ExpectedTotalLen = DhDbTools.LongDelingPosCeiling(DhDbTools.LongDelingPosCeiling(InputLength,RderLen),AantLogRegels);
				if (ExpectedTotalLen < 1000) {
					ExpectedTotalLen = 1000;
				} else if (ExpectedTotalLen > 50000) {
					ExpectedTotalLen = 50000;
				}
				long PrcBasis = ExpectedTotalLen;
				TimeSpan ExpTime1 = new TimeSpan(0,2,0);					// 2 minuten;
				AldeRenTijdStatistiek TijdStat1 = new AldeRenTijdStatistiek("Parsen File",ExpTime1,AantLogRegels+2,null,1000000, "/Mb", "byte");
				TijdStat1.Add(null,0);
				do {
					NRead = TheFileStream.Read(TheBuffer,0,RderLen);
					if (BerekenChecksum) {
						for (int i = 0; i < NRead; i++) {
							// The checksum is a 4-byte XOR over byte positions modulo 4, taken
							// from the absolute file offset. This keeps the result independent of
							// the buffer size.
							int Index = (int)((CurTotalLength+i) & 0x03);
							ChecksumArray[Index] ^= TheBuffer[i];	// X-OR
						}
					}
					CurTotalLength += NRead;
					AantalEchtLogRegels++;
					if (AantalEchtLogRegels == PrcBasis) {
						TijdStat1.Add(null,CurTotalLength);	// blijft vanaf nu in log
						PrcBasis += ExpectedTotalLen;
					}
				} while (NRead == RderLen);
				TijdStat1.Add(null,CurTotalLength);		// percentage = 100%
				TijdStat1.Close();
			} else if (BerekenChecksum) {
				long CurTotalLength = 0;
				do {
					NRead = TheFileStream.Read(TheBuffer,0,RderLen);
					for (int i = 0; i < NRead; i++) {
						int Index = (int)((CurTotalLength+i) & 0x03);
						ChecksumArray[Index] ^= TheBuffer[i];	// X-OR
					}
					CurTotalLength += NRead;
				} while (NRead == RderLen);
			} else {
				do {
					NRead = TheFileStream.Read(TheBuffer,0,RderLen);
				} while (NRead == RderLen);
			}
			// If the loop stopped on a short read before EOF, the position differs from the length
			// and this is reported as a parse error.
			if (InputLength != TheFileStream.Position) {		// dit moet dus een parsefout zijn want dan is er iets niet ingelezen, niet aanwezig
				throw new DhDbException("COMFIL_PRSFL_PRSLEN",DhDbLogSeverity.Exception,"Lengtefout bij parsen file: L1="+InputLength.ToString()+",L2="+TheFileStream.Position.ToString()+",file=["+FilePad+"]");
			}
			if (BerekenChecksum) {
				uint ChkValue = 0;
				for (int i = 0; i < 4; i++) {
					// Byte 0 of the array becomes the most significant byte of the printed
					// 8-hex-digit value.
					ChkValue = (ChkValue << 8) | ChecksumArray[i];
				}
				SChecksum = ChkValue.ToString("X8");
			} else {
				SChecksum = "quatano";
			}
		} catch(Exception exc) {
			throw new DhDbException("COMFIL_PRSFL_PRSERR",DhDbLogSeverity.Exception,"Parsen file faalt: ["+FilePad+"]",exc);
		} finally {	// bij return en exceptions: sluiten en opruimen
			if (TheFileStream != null) {
				TheFileStream.Close();
				TheFileStream.Dispose();
			}
		}
		if (Verbose) {
			TimeSpan Tijdsduur = DateTime.Now-BeginTijd;
			double Tijd = Tijdsduur.TotalMilliseconds;
			int TTijd = (int)Tijd;
			string SpeedMSEC;
			if (TTijd == 0) {
				SpeedMSEC = "turbo";
			} else {
				// This is bytes per millisecond. Durations under 1 ms print "turbo" instead, to
				// avoid dividing by zero.
				ulong Speed = (ulong)(InputLength / Tijd);
				SpeedMSEC = Speed.ToString("n0");
			}
			DhDbLog.LogTrace("COMFIL_PRSFL_END",DhDbLogSeverity.TestScherm,"Klaar parsing file, len="+InputLength.ToString()+", t="+TTijd.ToString()+", speed(#byte/msec)="+SpeedMSEC+", #4k-buffbloks="+Buffsize/4096+", checksum="+SChecksum);
		}
	} // ParseFile

	/// <summary>
	/// Geeft aantal parse-buffer blokken terug voor drive in file-pad.
	/// </summary>
	/// <param name="Pad">Te lezen file-pad.</param>
	/// <returns>Aantal 4k-blokken of 0 als de globale var niet gezet is..</returns>
	public static ushort GetParseBufferSize(string Pad)
	{
		if (DhDbGlobals.PREPARSE_BUFFERSIZE_ROW == null) {
			return 0;
		}
		if (Pad == null) {
			throw new DhDbException("COMFIL_GPRSBFSZ_PADNULL",DhDbLogSeverity.Warning,"Pad is null");
		}
		if (Pad.Length < 2) {
			throw new DhDbException("COMFIL_GPRSBFSZ_PADKORT",DhDbLogSeverity.Warning,"Pad is te kort: ["+Pad+"]");
		}
		// Only drive-letter paths are accepted, so UNC paths throw here. The letter indexes the
		// row as A or a = 0 up to Z or z = 25, so the row must hold 26 entries.
		if (Pad[1] != Path.VolumeSeparatorChar) {
			throw new DhDbException("COMFIL_GPRSBFSZ_PADVOLSEP",DhDbLogSeverity.Warning,"Pad begint niet met driveletter en separator: ["+Pad+"]");
		}
		int DriveIndex;
		char DriveLetter = Pad[0];
		if (DriveLetter >= 'a' && DriveLetter <= 'z') {
			DriveIndex = DriveLetter - 'a'; // 'a' = 0, 'b' = 1 etc
		} else if (DriveLetter >= 'A' && DriveLetter <= 'Z') {
			DriveIndex = DriveLetter - 'A'; // 'A' = 0, 'B' = 1 etc
		} else {
			throw new DhDbException("COMFIL_GPRSBFSZ_DRVLTTR",DhDbLogSeverity.Warning,"Invalid driveletter in pad ["+Pad+"]");
		}
		return DhDbGlobals.PREPARSE_BUFFERSIZE_ROW[DriveIndex];
	}

	/// <summary>
	/// Leest Guid flat uit binaire file.
	/// </summary>
	/// <param name="BinR">Binary file reader.</param>
	/// <returns>Gelezen Guid.</returns>
	public static Guid BinFileReadGuidFlat(BinaryReader BinR)
	{
		// Reads exactly 16 bytes. If the stream ends early, fewer bytes come back and the Guid
		// constructor throws.
		byte[] Buffer = BinR.ReadBytes(16);
		return new Guid(Buffer);
	}

	/// <summary>
	/// Schrijft Guid flat naar binaire file.
	/// </summary>
	/// <param name="BinW">Binary file writer.</param>
	/// <param name="GuidVal">De weg te schrijven waarde.</param>
	public static void BinFileWriteGuidFlat(BinaryWriter BinW, Guid GuidVal)
	{
		byte[] GuidByteArray = GuidVal.ToByteArray();
		BinW.Write(GuidByteArray);
	}

	/// <summary>
	/// Leest Guid marked uit binaire file.
	/// Bij MARK_COPY blijft de huidige waarde behouden.
	/// </summary>
	/// <param name="BinR">Binary file reader.</param>
	/// <param name="GuidVal">Te wijzigen waarde, leesfout = DhDbLog.Assert.</param>
	public static void BinFileReadGuidMarked(BinaryReader BinR, ref Guid GuidVal)
	{
		byte Mark = BinR.ReadByte();
		if (Mark == MARK_EMPTY) {
			GuidVal = Guid.Empty;
			return;
		}
		if (Mark == MARK_VALUE) {
			byte[] Buffer = BinR.ReadBytes(16);
			GuidVal = new Guid(Buffer);
			return;
		}
		// MARK_COPY keeps the ref value, which acts as the default.
		if (Mark == MARK_COPY) {
			return;
		}
		DhDbLog.LogAssert(false,"COMFIL_BFRGMV_EXCP");
	}

	/// <summary>
	/// Leest Guid marked uit binaire file.
	/// </summary>
	/// <param name="BinR">Binary file reader.</param>
	/// <returns>Leesresultaat.</returns>
	public static Guid BinFileReadGuidMarked(BinaryReader BinR)
	{
		Guid RetVal;
		byte Mark = BinR.ReadByte();
		// This overload treats MARK_COPY as invalid and asserts, because there is no default to
		// copy.
		if (Mark == MARK_EMPTY) {
			RetVal = Guid.Empty;
		} else if (Mark == MARK_VALUE) {
			byte[] Buffer = BinR.ReadBytes(16);
			RetVal = new Guid(Buffer);
		} else {
			RetVal = Guid.Empty;
			DhDbLog.LogAssert(false,"COMFIL_BFRGMG_EXCP");
		}
		return RetVal;
	}

	/// <summary>
	/// Schrijft Guid marked naar binaire file met default = Guid.Empty.
	/// Default kan als volgt worden gecodeerd:
	/// 1. NULL = GuidVal = Guid.Empty
	/// 2. Het defaultbase nummer is default en wordt aangegeven met 1 byte met code MARK_COPY.
	/// 3. Alle gevallen anders: de waarde wordt opgenomen.
	/// </summary>
	/// <param name="BinW">Binary file writer.</param>
	/// <param name="GuidVal">De weg te schrijven waarde.</param>
	/// <param name="DefaultVal">De waarde als standaard wordt verwacht, deze kan geschreven worden als MARK_COPY.</param>
	public static void BinFileWriteGuidMarked(BinaryWriter BinW, Guid GuidVal, Guid DefaultVal)
	{
		// The Empty check comes first, so a default of Guid.Empty is written as MARK_EMPTY and
		// never as MARK_COPY.
		if (GuidVal == Guid.Empty) {
			BinW.Write(MARK_EMPTY);
			return;
		}
		if (GuidVal == DefaultVal) {
			BinW.Write(MARK_COPY);
			return;
		}
		BinW.Write(MARK_VALUE);
		byte[] GuidByteArray = GuidVal.ToByteArray();
		BinW.Write(GuidByteArray);
	}

	/// <summary>
	/// Schrijft Guid marked naar binaire file, default = Empty en niet herkenen als default voor ander bestand.
	/// Default kan als volgt worden gecodeerd:
	/// 1. NULL = GuidVal = Guid.Empty.
	/// 2. De waarde wordt opgenomen ook in het default-geval.
	/// </summary>
	/// <param name="BinW">Binary file writer.</param>
	/// <param name="GuidVal">De weg te schrijven waarde.</param>
	public static void BinFileWriteGuidMarked(BinaryWriter BinW, Guid GuidVal)
	{
		if (GuidVal == Guid.Empty) {
			BinW.Write(MARK_EMPTY);
			return;
		}
		BinW.Write(MARK_VALUE);
		byte[] GuidByteArray = GuidVal.ToByteArray();
		BinW.Write(GuidByteArray);
	}

	/// <summary>
	/// Leest string uit formaat dat het default in de file is en NULL/strint.Empty wordt voorafgegaan.
	/// Deze methode wordt gebruikt voor compatibiliteit met oude code.
	/// </summary>
	/// <param name="BinR">Binary file reader.</param>
	/// <param name="StrVal">Uit te lezen waarde bij normaal geval.</param>
	private static void BinFileReadStringPostMarked(BinaryReader BinR, ref string StrVal)
	{
		string ThisVal = BinR.ReadString();
		// The post-marked format writes a normal string and uses a zero-length string as an
		// escape. A marker byte then follows it to tell null, empty or copy apart. Real empty
		// strings are never written without that marker.
		if (ThisVal.Length == EMPTY_STRING) {
			Byte Code = BinR.ReadByte();
			switch (Code) {
				case MARK_COPY:
					return;			// orginele waarde houden
				case MARK_NULL:
					StrVal = null;
					return;
				case MARK_EMPTY:
					StrVal = string.Empty;
					return;
				default:
					DhDbLog.LogAssert(false,"COMFIL_BFRSPOMV_EXCP");
					return;
			}
		}
		StrVal = ThisVal;
	}

	/// <summary>
	/// Leest string uit formaat dat het default in de file is en NULL/strint.Empty wordt voorafgegaan.
	/// Deze methode wordt gebruikt voor compatibiliteit met oude code.
	/// </summary>
	/// <param name="BinR">Binary file reader.</param>
	/// <returns>Uitgelezen waarde.</returns>
	private static string BinFileReadStringPostMarked(BinaryReader BinR)
	{
		string RetVal = BinR.ReadString();
		if (RetVal.Length == EMPTY_STRING) {
			byte Code = BinR.ReadByte();
			// This overload keeps no previous value, so MARK_COPY lands in the assert branch and
			// the empty string read before it is returned.
			switch (Code) {
				case MARK_EMPTY:
					break;
				case MARK_NULL:
					RetVal = null;
					break;
				default:
					DhDbLog.LogAssert(false,"COMFIL_BFRSPOMS_EXCP");
					break;
			}
		}
		return RetVal;
	}

	/// <summary>
	/// Schrijft string uit formaat dat het default in de file is en NULL/strint.Empty wordt voorafgegaan.
	/// </summary>
	/// <param name="BinW">Binary file writer.</param>
	/// <param name="StrVal">Weg te schrijven waarde.</param>
	/// <param name="DefaultVal">De waarde als standaard wordt verwacht .</param>
	private static void BinFileWriteStringPostMarked(BinaryWriter BinW, string StrVal, string DefaultVal)
	{
		if (StrVal == null) {
			BinW.Write(EMPTY_STRING);
			BinW.Write(MARK_NULL);
			return;
		}
		if (StrVal.Length == EMPTY_STRING) {
			BinW.Write(EMPTY_STRING);
			BinW.Write(MARK_EMPTY);
			return;
		}
		// With no default given, the copy mark is never written, so every non-empty value is
		// stored in full.
		if (DefaultVal == null) {
			BinW.Write(StrVal);
			return;
		}
		// The null and empty checks come first, so a default of "" or null can never cause
		// MARK_COPY to be written for those values.
		if (StrVal == DefaultVal) {
			BinW.Write(EMPTY_STRING);
			BinW.Write(MARK_COPY);
			return;
		}
		BinW.Write(StrVal);
	}

	/// <summary>
	/// Leest oorspronkelijk string uit formaat dat arbigtrair een marker heeft en daarna de waarde als deze niet null/empty is.
	/// </summary>
	/// <param name="BinR">Binary file reader.</param>
	private static string BinFileReadStringPreMarked(BinaryReader BinR)
	{
		string StrVal;
		byte Mark = BinR.ReadByte();
		// This overload has no previous value, so MARK_COPY is treated as an invalid mark and
		// yields null.
		switch (Mark) {
			case MARK_NULL:
				StrVal = null;
				break;
			case MARK_EMPTY:
				StrVal = string.Empty;
				break;
			case MARK_VALUE:
				StrVal = BinR.ReadString();
				break;
			default:
				StrVal = null;
				DhDbLog.LogAssert(false,"COMFIL_BFRSPRMS_EXCP");
				break;
		}
		return StrVal;
	}

	/// <summary>
	/// Leest string uit formaat dat het default in de file is en NULL/empty wordt voorafgegaan.
	/// Deze methode wordt gebruikt voor compatibiliteit met oude code.
	/// </summary>
	/// <param name="BinR">Binary file reader.</param>
	/// <param name="StrVal">Uit te lezen waarde bij normaal geval.</param>
	private static void BinFileReadStringPreMarked(BinaryReader BinR, ref string StrVal)
	{
		byte Mark = BinR.ReadByte();
		switch (Mark) {
			case MARK_NULL:
				StrVal = null;
				break;
			case MARK_EMPTY:
				StrVal = string.Empty;
				break;
			case MARK_VALUE:
				StrVal = BinR.ReadString();
				break;
			// MARK_COPY leaves StrVal unchanged; the ref value passed in is the default.
			case MARK_COPY:
				break;			// orginele waarde houden
			default:
				DhDbLog.LogAssert(false,"COMFIL_BFRSPRMV_EXCP");
				break;
		}
	}

	/// <summary>
	/// Schrijft string naar file na voorafgegaan codes.
	/// </summary>
	/// <param name="BinW">Binary file writer.</param>
	/// <param name="StrVal">Weg te schrijven waarde.</param>
	/// <param name="DefaultVal">De waarde als standaard wordt verwacht.</param>
	private static void BinFileWriteStringPreMarked(BinaryWriter BinW, string StrVal, string DefaultVal)
	{
		if (StrVal == null) {
			BinW.Write(MARK_NULL);
			return;
		}
		if (StrVal.Length == EMPTY_STRING) {
			BinW.Write(MARK_EMPTY);
			return;
		}
		if (DefaultVal == null) {
			BinW.Write(MARK_VALUE);
			BinW.Write(StrVal);
			return;
		}
		if (StrVal == DefaultVal) {
			BinW.Write(MARK_COPY);
			return;
		}
		BinW.Write(MARK_VALUE);
		BinW.Write(StrVal);
	}

	/// <summary>
	/// Leest string uit formaat dat het default in de file is en " " of "" wordt voorafgegaan.
	/// Om mbt verschillende talen.
	/// </summary>
	/// <param name="BinR">Binary file reader.</param>
	/// <param name="StrVal">Uit te lezen waarde bij normaal geval..</param>
	/// <param name="PreMarked">Precode gebruikt ipv Postcode.</param>
	public static void BinFileReadStringMarked(BinaryReader BinR, ref string StrVal, bool PreMarked)
	{
		if (PreMarked) {
			BinFileReadStringPreMarked(BinR,ref StrVal);
		} else {
			BinFileReadStringPostMarked(BinR,ref StrVal);
		}
	}

	/// <summary>
	/// Leest string uit formaat dat het default in de file is en NULL/empty wordt voorafgegaan.
	/// Om mbt verschillende talen.
	/// </summary>
	/// <param name="BinR">Binary file reader.</param>
	/// <param name="PreMarked">Precode gebruikt ipv Postcode.</param>
	public static string BinFileReadStringMarked(BinaryReader BinR, bool PreMarked)
	{
		string RetVal;
		if (PreMarked) {
			RetVal = BinFileReadStringPreMarked(BinR);
		} else {
			RetVal = BinFileReadStringPostMarked(BinR);
		}
		return RetVal;
	}

	/// <summary>
	/// Schrijft string naar binaire file als normale waarde en codeert null en empty apart
	/// </summary>
	/// <param name="BinW">Binary file writer.</param>
	/// <param name="StrVal">Te coderen waarde.</param>
	/// <param name="PreMarked">Precode gebruikt ipv Postcode.</param>
	public static void BinFileWriteStringMarked(BinaryWriter BinW, string StrVal, bool PreMarked)
	{
		BinFileWriteStringMarked(BinW,StrVal,null,PreMarked);
	}

	/// <summary>
	/// Schrijft string naar file na voorafgegaan codes (NULL, Empty, Default, Waarde)
	/// Default kan als volgt worden gecodeerd:
	/// 1. NULL = StrVal = null
	/// 2. De standaardwaarde in imp/gen/rev-file voorgekomen is en aangegeven met 1 byte met code MARK_COPY (Ontwikkeling).
	/// 3. Alle gevallen anders: de waarde wordt opgenomen.
	/// </summary>
	/// <param name="BinW">Binary file writer.</param>
	/// <param name="StrVal">Weg te schrijven waarde.</param>
	/// <param name="DefaultVal">De waarde als standaard wordt verwacht, deze kan geschreven worden als MARK_COPY</param>
	/// <param name="PreMarked">Precode gebruikt ipv Postcode.</param>
	public static void BinFileWriteStringMarked(BinaryWriter BinW, string StrVal, string DefaultVal, bool PreMarked)
	{
		if (PreMarked) {
			BinFileWriteStringPreMarked(BinW,StrVal,DefaultVal);
		} else {
			BinFileWriteStringPostMarked(BinW,StrVal,DefaultVal);
		}
	}

	/// <summary>
	/// Leest waarde uit aantal-code.
	/// Dit wordt tbv het coderen van aantal vh aantallen items in RefRows.
	/// </summary>
	/// <param name="BinR">Binary file reader.</param>
	public static uint BinFileReadAantal(BinaryReader BinR)
	{
		uint AantVal = BinR.ReadByte();
		// Any first byte of 254 or above is a marker. Anything other than the ushort marker is
		// read as the uint marker, so the writer must never emit other values there.
		if (AantVal >= MARK_MINIMUM_IN_AANTAL) {
			if (AantVal == MARK_FOR_USHORT) {
				AantVal = BinR.ReadUInt16();
			} else {				// MARK_FOR_UINT
				AantVal = BinR.ReadUInt32();
			}
		}
		return AantVal;
	}

	/// <summary>
	/// Schrijft waarde als aantal-code naar binaire file.
	/// Dit wordt tbv het coderen van aantal vh aantallen items in RefRows.
	/// </summary>
	/// <param name="BinW">Binary file writer.</param>
	/// <param name="Aant">Weg te schrijven waarde.</param>
	public static void BinFileWriteAantal(BinaryWriter BinW, uint Aant)
	{
		byte TmpCode;
		// Counts 0 to 253 fit in one byte. The values 254 and 255 are reserved as markers for a
		// following ushort or uint.
		if (Aant < MARK_MINIMUM_IN_AANTAL) {
			TmpCode = (byte) Aant;
			BinW.Write(TmpCode);
		} else if (Aant > UInt16.MaxValue) {
			BinW.Write(MARK_FOR_UINT);
			BinW.Write(Aant);
		} else {
			BinW.Write(MARK_FOR_USHORT);
			UInt16 Aant16 = (UInt16) Aant;
			BinW.Write(Aant16);
		}
	}

	/// <summary>
	/// Schrijft waarde naar file met 7-bits-codering met verplicht leading-zero-mechanisme.
	/// 1e bit = 1 --> bytes volgen, =0 --> stop met coderen.
	/// Hier wordt de default-waarde gecodeerd als enkele byte als Waarde = DefaultWaarde.
	/// </summary>
	/// <param name="BinW">Binary file writer.</param>
	/// <param name="Waarde">De weg te schrijven waarde.</param>
	/// <param name="DefaultWaarde">Alleen default of cachingscode schrijven als waarde = defaultwaarde.</param>
	public static void BinFileWrite7BitsCodeUshortMarked(BinaryWriter BinW, ushort Waarde, ushort DefaultWaarde)
	{
		BinFileWrite7BitsCodeGeneriek(BinW, Waarde, USHORT_SHIFTER_7_BITS_CODE, true, DefaultWaarde);
	}

	/// <summary>
	/// Schrijft waarde naar file met 7-bits-codering met verplicht leading-zero-mechanisme.
	/// 1e bit = 1 --> bytes volgen, =0 --> stop met coderen.
	/// Hier wordt de default-waarde gecodeerd als enkele byte als Waarde = DefaultWaarde.
	/// </summary>
	/// <param name="BinW">Binary file writer.</param>
	/// <param name="Waarde">De weg te schrijven waarde.</param>
	/// <param name="DefaultWaarde">Alleen default of cachingscode schrijven als waarde = defaultwaarde.</param>
	public static void BinFileWrite7BitsCodeUintMarked(BinaryWriter BinW, uint Waarde, uint DefaultWaarde)
	{
		BinFileWrite7BitsCodeGeneriek(BinW, Waarde, UINT_SHIFTER_7_BITS_CODE, true, DefaultWaarde);
	}

	/// <summary>
	/// Schrijft waarde naar file met 7-bits-codering met verplicht leading-zero-mechanisme.
	/// 1e bit = 1 --> bytes volgen, =0 --> stop met coderen.
	/// Hier wordt de default-waarde gecodeerd als enkele byte als Waarde = DefaultWaarde.
	/// </summary>
	/// <param name="BinW">Binary file writer.</param>
	/// <param name="Waarde">De weg te schrijven waarde.</param>
	/// <param name="DefaultWaarde">Alleen default of cachingscode schrijven als waarde = defaultwaarde.</param>
	public static void BinFileWrite7BitsCodeUlongMarked(BinaryWriter BinW, ulong Waarde, ulong DefaultWaarde)
	{
		BinFileWrite7BitsCodeGeneriek(BinW, Waarde, ULONG_SHIFTER_7_BITS_CODE, true, DefaultWaarde);
	}

	/// <summary>
	/// Schrijft waarde naar file met 7-bits-codering met verplicht leading-zero-mechanisme.
	/// 1e bit = 1 --> bytes volgen, =0 --> stop met coderen.
	/// Hier wordt de waarde opgenomen, maat 0 is op deze plek 0.
	/// </summary>
	/// <param name="BinW">Binary file writer.</param>
	/// <param name="Waarde">De weg te schrijven waarde.</param>
	public static void BinFileWrite7BitsCodeUshort(BinaryWriter BinW, ushort Waarde)
	{
		BinFileWrite7BitsCodeGeneriek(BinW, Waarde, USHORT_SHIFTER_7_BITS_CODE, false, 0);
	}

	/// <summary>
	/// Schrijft waarde naar file met 7-bits-codering met verplicht leading-zero-mechanisme.
	/// 1e bit = 1 --> bytes volgen, =0 --> stop met coderen.
	/// Hier wordt de waarde opgenomen, maat 0 is op deze plek 0.
	/// </summary>
	/// <param name="BinW">Binary file writer.</param>
	/// <param name="Waarde">De weg te schrijven waarde.</param>
	public static void BinFileWrite7BitsCodeUint(BinaryWriter BinW, uint Waarde)
	{
		BinFileWrite7BitsCodeGeneriek(BinW, Waarde, UINT_SHIFTER_7_BITS_CODE, false, 0);
	}

	/// <summary>
	/// Schrijft waarde naar file met 7-bits-codering met verplicht leading-zero-mechanisme.
	/// 1e bit = 1 --> bytes volgen, =0 --> stop met coderen.
	/// Hier wordt de waarde opgenomen, maat 0 is op deze plek 0.
	/// </summary>
	/// <param name="BinW">Binary file writer.</param>
	/// <param name="Waarde">De weg te schrijven waarde.</param>
	public static void BinFileWrite7BitsCodeUlong(BinaryWriter BinW, ulong Waarde)
	{
		BinFileWrite7BitsCodeGeneriek(BinW, Waarde, ULONG_SHIFTER_7_BITS_CODE, false, 0);
	}

	/// <summary>
	/// Schrijft digit tbv 7-bits codering, generiek formaat met verplicht leading-zero-mechanisme.
	/// 1e bit = 1 --> bytes volgen, =0 --> stop met coderen.
	/// </summary>
	/// <param name="BinW">Binary file writer.</param>
	/// <param name="Waarde">De weg te schrijven waarde.</param>
	/// <param name="Shifter">Bit-schuifcorrectievariabele.</param>
	/// <param name="MarkeerAlsOngewijzigd">Wel of niet als ongewijzigd ook wegschrijven.</param>
	/// <param name="DefaultWaarde">Alleen default of cachingscode schrijven als waarde = defaultwaarde.</param>
	private static void BinFileWrite7BitsCodeGeneriek(BinaryWriter BinW, ulong Waarde, int Shifter, bool MarkeerAlsOngewijzigd, ulong DefaultWaarde)
	{	// Hier wordt de default-waarde gecodeerd als enkele byte als Waarde = DefaultWaarde
		// In the marked variants a lone 0x80 byte means "unchanged". A plain encoding never starts
		// with 0x80, because leading zero groups are skipped, so the reader can tell the two
		// apart.
		if (MarkeerAlsOngewijzigd && Waarde == DefaultWaarde) {
			BinW.Write(LEADING_ZERO_7_BITS_CODE);		// KLAAR
			return;
		}

		// Zero is written as a single 0x00 byte because the loop below skips every zero group and
		// would otherwise write nothing.
		if (Waarde == 0) {
			BinW.Write((byte)0);
			return;
		}
		bool FirstNonZero = false;			// Leading-zero-mechanisme
		// The loop walks from the highest 7-bit group down to bit 0. Shifter must be a multiple of
		// 7 for the last group to end at Shifter 0: ushort starts at 14 (3 groups), uint at 28 (5
		// groups), and ulong at 63 (10 groups).
		for (; Shifter >= 0; Shifter -= 7) {
			byte Code = (byte)((Waarde >> Shifter) & 0x7F);
			// Zero groups before the first non-zero group are skipped, and zero groups after it
			// are still written so that positions stay intact. Example: 300 as ushort gives groups
			// 0, 2, 44, so the bytes are 0x82 0x2C.
			if (Code != 0 || FirstNonZero) {
				if (Shifter != 0) {
					// Only the last byte, at Shifter 0, leaves the high bit clear, and the reader
					// stops on that byte.
					Code |= 0x80;	// vervolg-marker (niet bij laatste byte, Shifter == 0)
				}
				BinW.Write(Code);
				FirstNonZero = true;
			}
		}
	}

	/// <summary>
	/// Leest 7-bits-codering ushort met generiek formaat met verplicht leading-zero-mechanisme.
	/// 1e bit = 1 --> bytes volgen, =0 --> stop met coderen.
	/// Als de overflow maskers 0 resulteren is alles in orde.
	/// </summary>
	/// <param name="BinR">Binary file reader.</param>
	/// <param name="Waarde">De uit te lezen waarde.</param>
	public static void BinFileRead7BitsCodeUshortMarked(BinaryReader BinR, ref ushort Waarde)
	{
		bool Ongewijzigd;
		ulong TotaalVal;
		TotaalVal = BinFileRead7BitsCodeGeneriek(BinR,USHORT_OVERFLOW_MASK_7_BITS_CODE,true,out Ongewijzigd);
		if (!Ongewijzigd) {
			Waarde = (ushort)TotaalVal;
		}
	}

	/// <summary>
	/// Leest 7-bits-codering uint met generiek formaat met verplicht leading-zero-mechanisme.
	/// 1e bit = 1 --> bytes volgen, =0 --> stop met coderen.
	/// Als de overflow maskers 0 resulteren is alles in orde.
	/// </summary>
	/// <param name="BinR">Binary file reader.</param>
	/// <param name="Waarde">De uit te lezen waarde.</param>
	public static void BinFileRead7BitsCodeUintMarked(BinaryReader BinR, ref uint Waarde)
	{
		bool Ongewijzigd;
		ulong TotaalVal;
		TotaalVal = BinFileRead7BitsCodeGeneriek(BinR,UINT_OVERFLOW_MASK_7_BITS_CODE,true,out Ongewijzigd);
		if (!Ongewijzigd) {
			Waarde = (uint)TotaalVal;
		}
	}

	/// <summary>
	/// Leest 7-bits-codering long met generiek formaat met verplicht leading-zero-mechanisme.
	/// 1e bit = 1 --> bytes volgen, =0 --> stop met coderen.
	/// Als de overflow maskers 0 resulteren is alles in orde.
	/// </summary>
	/// <param name="BinR">Binary file reader.</param>
	/// <param name="Waarde">De uit te lezen waarde.</param>
	public static void BinFileRead7BitsCodeUlongMarked(BinaryReader BinR, ref ulong Waarde)
	{
		bool Ongewijzigd;
		ulong TotaalVal;
		TotaalVal = BinFileRead7BitsCodeGeneriek(BinR,ULONG_OVERFLOW_MASK_7_BITS_CODE,true,out Ongewijzigd);
		if (!Ongewijzigd) {
			Waarde = TotaalVal;
		}
	}

	/// <summary>
	/// Leest 7-bits-codering int met generiek formaat met verplicht leading-zero-mechanisme.
	/// 1e bit = 1 --> bytes volgen, =0 --> stop met coderen.
	/// Als de overflow maskers 0 resulteren is alles in orde.
	/// </summary>
	/// <param name="BinR">Binary file reader.</param>
	public static ushort BinFileRead7BitsCodeUshort(BinaryReader BinR)
	{
		bool Ongewijzigd;
		return (ushort)BinFileRead7BitsCodeGeneriek(BinR, USHORT_OVERFLOW_MASK_7_BITS_CODE, false, out Ongewijzigd);
	}

	/// <summary>
	/// Leest 7-bits-codering int met generiek formaat met verplicht leading-zero-mechanisme.
	/// 1e bit = 1 --> bytes volgen, =0 --> stop met coderen.
	/// Als de overflow maskers 0 resulteren is alles in orde.
	/// </summary>
	/// <param name="BinR">Binary file reader.</param>
	public static uint BinFileRead7BitsCodeUint(BinaryReader BinR)
	{
		bool Ongewijzigd;
		return (uint)BinFileRead7BitsCodeGeneriek(BinR, UINT_OVERFLOW_MASK_7_BITS_CODE, false, out Ongewijzigd);
	}

	/// <summary>
	/// Leest 7-bits-codering ulong met generiek formaat met verplicht leading-zero-mechanisme.
	/// 1e bit = 1 --> bytes volgen, =0 --> stop met coderen.
	/// Als de overflow maskers 0 resulteren is alles in orde.
	/// </summary>
	/// <param name="BinR">Binary file reader.</param>
	public static ulong BinFileRead7BitsCodeUlong(BinaryReader BinR)
	{
		bool Ongewijzigd;
		return BinFileRead7BitsCodeGeneriek(BinR, ULONG_OVERFLOW_MASK_7_BITS_CODE, false, out Ongewijzigd);
	}

	/// <summary>
	/// Leest digit uit 7-bits codering, generiek formaat met verplicht leading-zero-mechanisme.
	/// 1e bit = 1 --> bytes volgen, =0 --> stop met coderen.
	/// </summary>
	/// <param name="BinR">Binary file reader.</param>
	/// <param name="OverflowMask">Te controleren upper-correctie van waarde.</param>
	/// <param name="OngewijzigdMag">Wel of niet als ongewijzigd toegestaan.</param>
	/// <param name="Ongewijzigd">true = ongewijzigd.</param>
	private static ulong BinFileRead7BitsCodeGeneriek(BinaryReader BinR, ulong OverflowMask, bool OngewijzigdMag, out bool Ongewijzigd)
	{
		Ongewijzigd = false;
		bool ExecuteOverflowCheck = true;		// controle op leading zero bij 1e byte
		ulong TotaalVal = 0;		// wordt na overflow-mask-comparison dan ushort/uint/ulong

		while (true) {
			byte Byte = BinR.ReadByte();
			// A clear high bit marks the last byte; its 7 bits are ORed in without a further
			// shift, so the last group lands in the low 7 bits. Example: bytes 0x81 0x00 give (1
			// << 7) | 0 = 128.
			if ((Byte & LEADING_ZERO_7_BITS_CODE) == 0) {	// =0 --> laatste byte
				TotaalVal |= Byte;
				break;
			}
			
			Byte &= 0x7F;				// 0111 1111
			// Only the first byte is checked. A first continuation byte with zero payload (0x80)
			// is the "unchanged" mark when allowed, and a leading-zero error otherwise.
			if (ExecuteOverflowCheck) {
				if (Byte == 0) {
					// On "unchanged" the reader stops after this one byte and returns 0; the
					// Marked callers then keep the caller's current value.
					if (OngewijzigdMag) {
						Ongewijzigd = true;
						break;
					}
					DhDbLog.LogAssert(false,"COMFIL_BFR7BCG_LEADZERO");
				}
				ExecuteOverflowCheck = false;
			}
			TotaalVal |= Byte;
			// The mask is checked before the shift, so the bits that the shift would push past the
			// target width must still be zero. Only an assert is raised on overflow; reading goes
			// on.
			DhDbLog.LogAssert((TotaalVal & OverflowMask) == 0,"COMFIL_BFR7BCG_OFLOWWRD");	// else overflow
			// The shift comes after the OR, which makes room for the next group; the last byte is
			// ORed in without a shift at the top of the loop.
			TotaalVal <<= 7;
		}
		return TotaalVal;
	}

	/// <summary>
	/// Leest codes om bytearray-datavelden uit binaire database-file te lezen, meldt asserts bij fouten.
	/// </summary>
	/// <param name="BinR">Binary file reader.</param>
	/// <param name="ByteArray">Uit te lezen waarde.</param>
	public static void BinFileReadByteArray(BinaryReader BinR, ref byte[] ByteArray)
	{
		byte Code = BinR.ReadByte();
		// Codes 251 to 255 are markers; 0 is empty and 1 to 250 is a literal length. MARK_FOR_COPY
		// leaves ByteArray untouched, so the caller's current value acts as the default.
		if (Code >= MARK_MINIMUM_IN_ARRAY) {	// 251 - 255
			switch (Code) {
				case MARK_FOR_COPY:
					break;	// gebruik default
				case MARK_FOR_UINT:
					int BufSize = (int)BinR.ReadUInt32();
					ByteArray = BinR.ReadBytes(BufSize);
					break;
				case MARK_FOR_USHORT:
					int BufSiz = BinR.ReadUInt16();
					ByteArray = BinR.ReadBytes(BufSiz);
					break;
				case MARK_FOR_BYTE:
					int BufSi = BinR.ReadByte();
					ByteArray = BinR.ReadBytes(BufSi);
					break;
				case MARK_FOR_NULL:
					ByteArray = null;
					break;
				default:
					DhDbLog.LogAssert(false,"COMFIL_BFRBTARR1_EXCP");
					break;
			}
		} else if (Code == 0) {
			ByteArray = new byte[0]; // empty byte-array
		} else {
			int AantBytes = Code;				// dus 1-250 bytes lezen
			ByteArray = BinR.ReadBytes(AantBytes);
		}
	}

	/// <summary>
	/// Leest codes om bytearray-datavelden uit binaire database-file te lezen, meldt asserts bij fouten.
	/// </summary>
	/// <param name="BinR">Binary file reader.</param>
	/// <returns>Leesresultaat.</returns>
	public static byte[] BinFileReadByteArray(BinaryReader BinR)
	{
		byte[] RetVal;
		byte Code = BinR.ReadByte();
		// This overload has no previous value to keep, so MARK_FOR_COPY ends up in the assert
		// branch and yields null.
		if (Code >= MARK_MINIMUM_IN_ARRAY) {	// 251 - 255
			switch (Code) {
				case MARK_FOR_UINT:
					int BufSize = (int)BinR.ReadUInt32();
					RetVal = BinR.ReadBytes(BufSize);
					break;
				case MARK_FOR_USHORT:
					int BufSiz = BinR.ReadUInt16();
					RetVal = BinR.ReadBytes(BufSiz);
					break;
				case MARK_FOR_BYTE:
					int BufSi = BinR.ReadByte();
					RetVal = BinR.ReadBytes(BufSi);
					break;
				case MARK_FOR_NULL:
					RetVal = null;
					break;
				default:
					DhDbLog.LogAssert(false,"COMFIL_BFRBTARR2_EXCP");
					RetVal = null;
					break;
			}
		} else if (Code == 0) { // Array is leeg
			RetVal = new byte[0];
		} else {
			int AantBytes = Code;				// dus 1-250 bytes lezen
			RetVal = BinR.ReadBytes(AantBytes);
		}
		return RetVal;
	}

	/// <summary>
	/// Schrijft byte-array naar file met codering t.b.v. record-lengte-bepaling en nulls en defaults.
	/// </summary>
	/// <param name="BinW">Binary file writer.</param>
	/// <param name="ByteArray">Weg te schrijven waarde.</param>
	/// <param name="DefaultByteArray">Alleen default of cachingscode schrijven als waarde = defaultwaarde.</param>
	public static void BinFileWriteByteArray(BinaryWriter BinW, byte[] ByteArray, byte[] DefaultByteArray)
	{
		if (ByteArray == null) {
			BinW.Write(MARK_FOR_NULL);
			return;
		}
		if (ByteArray.Length == 0) {
			BinW.Write((byte)0);
			return;
		}
		// The default comparison runs after the null and empty checks, so null and empty arrays
		// are always written as their own codes, even when the default is equal.
		if (DhDbTools.ByteArrayCompare(ByteArray,DefaultByteArray)) {
			BinW.Write(MARK_FOR_COPY);
			return;
		}
		BinFileWriteByteArraySub(BinW, ByteArray);
	}

	/// <summary>
	/// Schrijft byte-array naar file met codering t.b.v. record-lengte-bepaling en nulls en defaults.
	/// </summary>
	/// <param name="BinW">Binary file writer.</param>
	/// <param name="ByteArray">Weg te schrijven waarde.</param>
	public static void BinFileWriteByteArray(BinaryWriter BinW, byte[] ByteArray)
	{
		if (ByteArray == null) {
			BinW.Write(MARK_FOR_NULL);
			return;
		}
		if (ByteArray.Length == 0) {
			BinW.Write((byte)0);
			return;
		}
		BinFileWriteByteArraySub(BinW, ByteArray);
	}

	/// <summary>
	/// Schrijft bytearray naar file met te schrijven aantal geldige bytes naar binary file.
	/// </summary>
	/// <param name="BinW">Binary file writer.</param>
	/// <param name="ByteArray">Te schrijven byte-array.</param>
	private static void BinFileWriteByteArraySub(BinaryWriter BinW, byte[] ByteArray)
	{
		int BufLen = ByteArray.Length;
		// Lengths 1 to 250 go directly into the code byte. Codes 251 to 255 are markers, so
		// lengths 251 to 255 need MARK_FOR_BYTE plus a length byte. Zero length is handled by the
		// callers with a lone 0x00.
		if (BufLen < MARK_MINIMUM_IN_ARRAY) {
			byte TmpCode = (byte)BufLen;
			BinW.Write(TmpCode);
		} else if (BufLen <= 255) {
			BinW.Write(MARK_FOR_BYTE);
			byte TmpCode = (byte)BufLen;
			BinW.Write(TmpCode);
		} else if (BufLen <= 65535) {
			BinW.Write(MARK_FOR_USHORT);
			ushort TmpCode = (ushort)BufLen;
			BinW.Write(TmpCode);
		} else {
			BinW.Write(MARK_FOR_UINT);
			BinW.Write((uint)BufLen);
		}
		BinW.Write(ByteArray);
	}

	/// <summary>
	/// Bepaalt encoding (Default = ANSI) van file op basis van BOM (Byte-Order-Marking).
	/// </summary>
	/// <param name="SrcFile">Te beproeven file.</param>
	/// <returns>Encoding.</returns>
	public static System.Text.Encoding GetFileEncoding(string SrcFile)
	{
		return BepaalEncodingUitBom(Lees1eBytesVanFile(SrcFile, 4));
	}

	/// <summary>
	/// Leest gevraagd aantal bytes aan het begin van de file.
	/// Hiermee kan BOM (Byte Order Mark) bepaald worden.
	/// </summary>
	/// <param name="Pad">Te openen file.</param>
	/// <param name="AantBytes">Aantal te lezen bytes.</param>
	/// <returns>Buffer met de gelezen bytes.</returns>
	private static byte[] Lees1eBytesVanFile(string Pad, int AantBytes)
	{
		byte[] Buffer = new byte[AantBytes];
		FileStream OpenStream = null;
		try {
			// Fewer than AantBytes may be read from a short file. Unread positions stay 0, so a
			// file of fewer than 3 bytes is never seen as having a UTF-8 BOM.
			OpenStream = new FileStream(Pad,FileMode.Open,FileAccess.Read,FileShare.ReadWrite);
			OpenStream.Read(Buffer,0,AantBytes);
		} catch (Exception exc) {
			throw new DhDbException("COMFIL_LS1EBTSVFL_OPNFL",DhDbLogSeverity.Exception,"Kan file niet openen voor lezen 1e bytes: ["+Pad+"]",exc);
		} finally {
			if (OpenStream != null) {
				OpenStream.Close();
			}
		}
		return Buffer;
	}

	/// <summary>
	/// Bepaalt encoding (Default = ??) van file op basis van de BOM t.b.v. ANSI-CSV en Excel.
	/// Omgekeerde volgorde van van het bepalen vd BOM via https://en.wikipedia.org/wiki/Byte_order_mark
	/// </summary>
	/// <param name="BomBuffer">Te gebruiken Buffer met MINIMAAL 4 bytes, hier met meer bytes heen.</param>
	/// <returns>Bij null: fout, anders encoding</returns>
	private static System.Text.Encoding BepaalEncodingUitBom(byte[] BomBuffer)
	{	
		System.Text.Encoding Encoding;
		// The UTF-32 BE pattern 00 00 FE FF is checked after FE FF, but its first byte 00 cannot
		// match FE, so the order does not matter. Anything without a BOM falls back to the ANSI
		// code page.
		if (BomBuffer[0] == 0xEF && BomBuffer[1] == 0xBB && BomBuffer[2] == 0xBF) {
			Encoding = System.Text.Encoding.UTF8;
		} else if (BomBuffer[0] == 0xFE && BomBuffer[1] == 0xFF) {
			Encoding = System.Text.Encoding.BigEndianUnicode;
		} else if (BomBuffer[0] == 0xFF && BomBuffer[1] == 0xFE) {
			Encoding = (BomBuffer[2] == 0x00 && BomBuffer[3] == 0x00) ? System.Text.Encoding.UTF32 : System.Text.Encoding.Unicode;
		} else if (BomBuffer[0] == 0x00 && BomBuffer[1] == 0x00 && BomBuffer[2] == 0xFE && BomBuffer[3] == 0xFF) {
			Encoding = new System.Text.UTF32Encoding(true, true);
		} else if (BomBuffer[0] == 0x2B && BomBuffer[1] == 0x2F && BomBuffer[2] == 0x76) {
			Encoding = System.Text.Encoding.UTF7;    
		} else {
			Encoding = System.Text.Encoding.Default; // ANSI
		}
		return Encoding;
	}

	/// <summary>
	/// Controleert of de meegegeven file in utf-8 is opgeslagen aan de hand van de 3 BOM-bytes.
	/// </summary>
	/// <param name="Pad">De te testen file.</param>
	public static void CheckFileHeeftUtf8Bom(string Pad)
	{
		const int AANTBOMBT = 4;
		byte[] BomBuffer = Lees1eBytesVanFile(Pad,AANTBOMBT);
		bool HeeftUtf8BOM = ((BomBuffer[0] == 0xef) && (BomBuffer[1] == 0xbb) && (BomBuffer[2] == 0xbf));
		if (!HeeftUtf8BOM) {
			System.Text.Encoding EncodingOebee = BepaalEncodingUitBom(BomBuffer);	// dit gaat tot 4 bytes maximaal (tot en met UTF32)
			throw new DhDbException("COMFIL_CHFLHUTF8B_NOTUTF8",DhDbLogSeverity.Exception,string.Format("File is niet UTF8: CodePage={0},Encoding=[{1}],Pad=[{2}]"
				,EncodingOebee.CodePage,EncodingOebee,Pad));
		}
	}

	/// <summary>
	/// Dumpt file of gedeelte file in log.
	/// </summary>
	/// <param name="Pad">De te dumpen file.</param>
	/// <param name="Start">Startpositie, ==0: het gehele file, <0: vanaf achteren meetellen, >0: vanaf absolute plek, >=FileLen: einde file.</param>
	/// <param name="Lengte">Te dumpen lengte 0: alles, <0: correctie vanaf Start en naar achteren toe, >0: op geabsoluteerde plek.</param>
	/// <param name="StartLinks">true = dump begint netjes bij via Start (en Lengte) aangegeven plaats.</param>
	public static void DumpBinFile(string Pad, long Start, long Lengte, bool StartLinks)
	{	// De gevraagde lengte wordt gekapt bij te groot worden tov de file

		const int BYTES_ALS_BEWIJS = 16;
		DhDbLog.LogTrace("COMFIL_DMPBINFL_START",DhDbLogSeverity.TestScherm,$"Dump file [{Pad}] vanaf {Start:N0} (x{Start:X}) voor {Lengte} (x{Lengte:X}) bytes");

		Stream TheStream = null;
		BinaryReader TheBinFile = null;
		try {
			TheStream = new FileStream(Pad,FileMode.Open,FileAccess.Read,FileShare.Read,1024,FileOptions.SequentialScan);
			TheBinFile = new BinaryReader(TheStream,Encoding.Default);
			long FileEindePos = TheStream.Length;

			long DumpEerstePos;
			long DumpLaatstePos;
			if (FileEindePos == 0) {
				DhDbLog.LogTrace("COMFIL_DMPBINFL_LEEG",DhDbLogSeverity.TestScherm,$"File is leeg");
				return;
			} else if (Lengte == 0) {
				Start = 0;
				Lengte = FileEindePos;
				DumpEerstePos = 0;
				DumpLaatstePos = FileEindePos - 1;
			} else {
				// Outside the whole-file case, a negative or too large Start is moved to the last
				// byte. A negative Lengte then counts back from Start. Example: Start -1 and
				// Lengte -16 dump the last 16 bytes.
				if (Start < 0 || Start >= FileEindePos) {
					Start = FileEindePos - 1;
				}
				if (Lengte < 0) {
					DumpEerstePos = Start + Lengte + 1;
					DumpLaatstePos = Start;
				} else {
					DumpEerstePos = Start;
					DumpLaatstePos = Start + Lengte - 1;
				}
				if (DumpEerstePos < 0) {
					DumpEerstePos = 0;
				}
				if (DumpLaatstePos >= FileEindePos) {
					DumpLaatstePos = FileEindePos - 1;
				}
				if (DumpLaatstePos-DumpEerstePos+1 <= 0) {
					DhDbLog.LogTrace("COMFIL_DMPBINFL_NOBYTES",DhDbLogSeverity.TestScherm,$"Lengte van dump is 0 bytes");
					return;
				}
			}
			// Dumps are capped at 16384 bytes, which is 1024 lines of 16.
			if (DumpLaatstePos-DumpEerstePos+1 > 16384) {
				DhDbLog.LogTrace("COMFIL_DMPBINFL_BIGLEN",DhDbLogSeverity.TestScherm,$"Lengte van dump is te groot: {DumpLaatstePos-DumpEerstePos+1} bytes");
				return;
			}

			long FilePos;
			long AantRegels;
			if (StartLinks) {
				FilePos = DumpEerstePos;
				AantRegels = ((DumpLaatstePos - DumpEerstePos) / BYTES_ALS_BEWIJS) + 1;
			} else {
				// Without StartLinks the lines are aligned to multiples of 16. Bytes outside the
				// range are shown as blanks. Example: range 20 to 40 starts at 16 and covers 2
				// lines, 16 to 47.
				FilePos = (DumpEerstePos / BYTES_ALS_BEWIJS) * BYTES_ALS_BEWIJS;
				AantRegels = (((((DumpLaatstePos / BYTES_ALS_BEWIJS) + 1) * BYTES_ALS_BEWIJS) - 1 - FilePos) + 1) / BYTES_ALS_BEWIJS;
			}
			if (FilePos > 0) {
				TheStream.Position = FilePos;
			}

			long RegelStartPos = FilePos;
			byte[] UTF8Buffer = new byte[4];
			byte Utf8NBytes = 1;		// aantal te verwachten bytes van verzameling code-bytes die 1 UTF-character dient te vormen
			byte Utf8BufferLen = 0;		// voorlopig aantal bytes in UTF-karakter
			for (long i = 0; i < AantRegels; i++) {
				string BinBytesStr = null;			// af te drukken bytes in hex
				string BinBytesCharStr = null;		// af te drukken kar (0-127)
				string BinBytesUImpStr = null;		// af te drukken UTF-8 interpretatie
				byte[] RegelRawBytes = TheBinFile.ReadBytes(BYTES_ALS_BEWIJS);
				for (int PosInRegel = 0; PosInRegel < BYTES_ALS_BEWIJS; PosInRegel++) {
					// Bytes outside the range break any open UTF-8 sequence, and the buffered
					// bytes are shown as 'X'.
					if (RegelStartPos+PosInRegel < DumpEerstePos || RegelStartPos+PosInRegel > DumpLaatstePos || PosInRegel >= RegelRawBytes.Length) {
						BinBytesStr		+= "   ";
						BinBytesCharStr	+= "-";
						if (Utf8BufferLen != 0) {
							BinBytesUImpStr	+= "".PadRight(Utf8BufferLen,'X');
							Utf8NBytes = 1;
							Utf8BufferLen = 0;
						}
						BinBytesUImpStr	+= "-";
					} else {
						byte CurByte = RegelRawBytes[PosInRegel];
						BinBytesStr += $"{CurByte:X2} ";
						BinBytesCharStr	+= $"{ByteNaarChar(CurByte)}";
						BinBytesUImpStr	+= AddByteToUtf8(CurByte,UTF8Buffer,ref Utf8NBytes,ref Utf8BufferLen);	
					}
				}
				DhDbLog.LogTrace("COMFIL_DMPBINFL_BYTES",DhDbLogSeverity.TestScherm,$"{RegelStartPos:X4}|{BinBytesStr}[{BinBytesCharStr}][{BinBytesUImpStr}]");
				RegelStartPos += BYTES_ALS_BEWIJS;
			}

		} catch (Exception exc) {
			throw new DhDbException("COMFIL_DMPBINFL_EXCEP",DhDbLogSeverity.Error,"Binair lezen van file faalt: "+Pad,exc);
		} finally {
			if (TheBinFile != null) {
				TheBinFile.Close();
			}
			if (TheStream != null) {
				TheStream.Close();
			}
		}
	}

	/// <summary>
	/// Plaatst byte bij buffer en controleert of de volledige buffer valide Utf-8 kar opleverd.
	/// </summary>
	/// <param name="CurByte">Huidige Byte te controleren op UTF-8.</param>
	/// <param name="Utf8Buffer">Te onderzoeken Utf-8 karakter, aangevuld met CurByte als dit valide code is.</param>
	/// <param name="Utf8NBytes">Te verwachten aantal bytes voor complete UTF-8 femarkering.</param>
	/// <param name="Utf8BufferLen">Stand van invulling buffer.</param>
	/// <returns>null als nog niet compleet, anders niet-lege string met UTF-8 representatie of vervangtekens.</returns>
	private static string AddByteToUtf8(byte CurByte, byte[] Utf8Buffer, ref byte Utf8NBytes, ref byte Utf8BufferLen)
	{
		string Retval;

		if (Utf8NBytes == 1) {	// geen lopende reeks
			if (IsUtf8StartByte(CurByte)) {
				StartUtf8Reeks(CurByte,Utf8Buffer,ref Utf8NBytes,ref Utf8BufferLen);
				Retval = null;
			} else {
				char c = ByteNaarChar(CurByte);
				Retval = c.ToString();
			}
			return Retval;
		} else if ((CurByte & 0b_1100_0000) == 0b_1000_0000) {	// vervolgbyte van lopende reeks
			Utf8Buffer[Utf8BufferLen++] = CurByte;
			if (Utf8BufferLen == Utf8NBytes) {
				try {
					Retval = Encoding.UTF8.GetString(Utf8Buffer,0,Utf8BufferLen);
				} catch {
					Retval = $"".PadRight(Utf8BufferLen,'Y');
				}
				Utf8NBytes = 1;
				Utf8BufferLen = 0;
			} else {	// normaal geval
				Retval = null;
			}
		} else {
			// A lone lead byte followed by a non-continuation byte is printed as its plain
			// character; longer broken runs are printed as 'X' per byte.
			if (Utf8BufferLen == 1) {
				char c = ByteNaarChar(Utf8Buffer[0]);
				Retval = c.ToString();
			} else { // foutje, nog even doorgaan en gelijk gaan starten
				Retval = $"".PadRight(Utf8BufferLen,'X');
			}
			Utf8NBytes = 1;
			Utf8BufferLen = 0;
			if (IsUtf8StartByte(CurByte)) {
				StartUtf8Reeks(CurByte,Utf8Buffer,ref Utf8NBytes,ref Utf8BufferLen);
			} else {
				char c = ByteNaarChar(CurByte);
				Retval += c.ToString();
			}
		}
		return Retval;
	}


	/// <summary>
	/// Start een Utf8-reeks: bepaalt aantal te verwachten bytes en plaatst startbyte in buffer.
	/// </summary>
	/// <param name="CurByte">Startbyte van Utf8.</param>
	/// <param name="Utf8Buffer">Buffer voor de Utf8-reeks.</param>
	/// <param name="Utf8NBytes">Te verwachten aantal bytes.</param>
	/// <param name="Utf8BufferLen">Stand van invulling buffer.</param>
	private static void StartUtf8Reeks(byte CurByte, byte[] Utf8Buffer, ref byte Utf8NBytes, ref byte Utf8BufferLen)
	{
		if ((CurByte & 0b_1110_0000) == 0b_1100_0000) {// 2-byte character (110x xxxx) (101xxxxxx), range: U+0080-U+07FF
			Utf8NBytes = 2;
		} else if ((CurByte & 0b_1111_0000) == 0b_1110_0000) { // 3-byte character, range: U+0800-U+FFFF
			Utf8NBytes = 3;
		} else if ((CurByte & 0b_1111_1000) == 0b_1111_0000) { // 4-byte character, range: U+10000-U+10FFFF
			// Four-byte leads expect only 3 bytes, so the sequence is closed early and decoded
			// from 3 bytes. Encoding.UTF8 then yields a replacement character rather than
			// throwing.
			Utf8NBytes = 3;	// tbv file dump is nodig
		} else {
			DhDbLog.LogAssert(false,"COMFIL_STUTF8RKS_LEADBITS");
		}
		Utf8Buffer[0] = CurByte;
		Utf8BufferLen = 1;
	}

	/// <summary>
	/// Controleert of de byte als start van een Utf8 fungeert.
	/// </summary>
	/// <param name="CurByte">Te controleren byte-waarde.</param>
	/// <returns>true als het een valide startbyte is.</returns>
	private static bool IsUtf8StartByte(byte CurByte)
	{
		// Bytes 0xF8 to 0xFF are excluded, so only lead bytes of 2 to 4 byte sequences qualify.
		// Note that 0xC0 and 0xC1 are still accepted.
		return ((CurByte & 0b_1100_0000) == 0b_1100_0000) && !((CurByte & 0b_1111_1000) == 0b_1111_1000);
	}

	/// <summary>
	/// Converteert byte naar afdrukbaar karakter; niet-afdrukbare waarden worden '.'.
	/// </summary>
	/// <param name="CurByte">Dump-byte.</param>
	/// <returns>Afdrukbaar karakter.</returns>
	private static char ByteNaarChar(byte CurByte)
	{
		char RetVal;
		byte Char = (byte)(CurByte & 0x7f);
		if (Char >= 0x20 && Char <= 0x7E) {
			// The test uses the low 7 bits but prints the original byte. A byte like 0xC1
			// therefore prints as the char U+00C1, not '.'.
			RetVal = (char)CurByte;
		} else {
			RetVal = '.';
		}
		return RetVal;
	}

	/// <summary>
	/// Laat overeenkomst-locatie zien tussen twee binary files.
	/// </summary>
	/// <param name="Pad1">Eerste file pad.</param>
	/// <param name="Pad2">Tweede file pad.</param>
	/// <param name="Start1">Startpositie bij eerste file.</param>
	/// <param name="Start2">Startpositie bij tweede file.</param>
	/// <param name="MaxLengte">Maximale te vergelijken lengte, 0: tot einde van de kortste file.</param>
	/// <param name="BlokDelta">-1: alle verschillen in 1 foutblok, 0: geen rapportage, >0: maximale afstand tussen verschillen binnen 1 foutblok.</param>
	/// <returns>Relatieve locatie van 1e verschil, anders -1 (gelijke lengte), -2 (file1 korter) of -3 (file2 korter).</returns>
	public static long CompareBinFiles(string Pad1, string Pad2, long Start1, long Start2, long MaxLengte, long BlokDelta)
	{
		DhDbLog.LogAssert((Start1 >= 0),"COMFIL_CMPBINFL_STRT1");
		DhDbLog.LogAssert((Start2 >= 0),"COMFIL_CMPBINFL_STRT2");
		DhDbLog.LogAssert((MaxLengte >= 0),"COMFIL_CMPBINFL_MAXLEN");
		DhDbLog.LogAssert((BlokDelta >= -1),"COMFIL_CMPBINFL_BLOKDLT");

		if (BlokDelta == -1) {
			// The value -1 becomes an unlimited gap, so all differences fall into one block; 0
			// disables reporting and stops at the first difference.
			BlokDelta = long.MaxValue;			// alle verschillen in 1 foutblok tellen
		}
		bool RapportB = (BlokDelta > 0);	// bij 0: stoppen bij 1e verschil

		int FoutBlockNr = -1;		// Nummer huidig foutblok
		int AantFout = -1;			// Aantal fouten in huidig foutblok

		long BlokBeginLoc = -1;		// 1e verschil in huidig foutblok
		long BlokEindeLoc = -1;		// laatste verschil in huidig foutblok
		long BlokMaxD = -1;			// grootste afstand tussen verschillen in huidig foutblok
		long EindeVorigBlok = -1;	// laatste verschil in vorig foutblok

		long CurTotalAantFout = 0;	// Totaal #fouten
		long CurTotalAantOk = 0;	// Totale lengte gelijke stukken
		long CurTotalAantNok = 0;	// Totale lengte foutblokken
		long MaxNokLengte = -1;
		long CurTotalMaxD = -1;

		int MinAantFout = int.MaxValue;	// Min #fouten per foutblok
		int MaxAantFout = -1;			// Max #fouten per foutblok

		bool Verschillen = false;
		bool MogenLezen = true;
		long RetValGewoon;				// als er geen verschillen zijn gevonden: code voor lengteverhouding
		long CurPos = 0;				// relatieve positie vanaf de startpunten
		long RetValFoutLoc = -4;		// als er wel verschillen zijn gevonden

		if (MaxLengte == 0) {
			MaxLengte = long.MaxValue;
		}

		Stream BinFile1Stream = null;
		BinaryReader BinFile1 = null;
		Stream BinFile2Stream = null;
		BinaryReader BinFile2 = null;
		try {
			BinFile1Stream = new FileStream(Pad1,FileMode.Open,FileAccess.Read,FileShare.Read,4096,FileOptions.SequentialScan);
			BinFile1 = new BinaryReader(BinFile1Stream,Encoding.Default);
			BinFile2Stream = new FileStream(Pad2,FileMode.Open,FileAccess.Read,FileShare.Read,4096,FileOptions.SequentialScan);
			BinFile2 = new BinaryReader(BinFile2Stream,Encoding.Default);

			long FileLen1 = BinFile1Stream.Length;
			long FileLen2 = BinFile2Stream.Length;

			if (Start1 >= FileLen1) {
				throw new DhDbException("COMFIL_CMPBINFL_LEN1",DhDbLogSeverity.Error,"Startpunt file ("+Start1.ToString()+") voorbij EOF voor comparen: "+Pad1);
			}
			if (Start2 >= FileLen2) {
				throw new DhDbException("COMFIL_CMPBINFL_LEN2",DhDbLogSeverity.Error,"Startpunt file ("+Start2.ToString()+") voorbij EOF voor comparen: "+Pad2);
			}

			long TeLezenLen1 = Math.Min(FileLen1-Start1,MaxLengte);	// ook minder als file (op Start1) korter is
			long TeLezenLen2 = Math.Min(FileLen2-Start2,MaxLengte);
			// The length code is fixed before comparing, and it is returned only when no byte
			// differs within the shared length.
			if (TeLezenLen1 == TeLezenLen2) {
				RetValGewoon = -1;
			} else if (TeLezenLen1 < TeLezenLen2) {
				RetValGewoon = -2;
			} else {
				RetValGewoon = -3;
			}

			long MaxRedLength = Math.Min(TeLezenLen1,TeLezenLen2);
			DhDbLog.LogAssert((MaxRedLength > 0),"COMFIL_CMPBINFL_FLCMPLEN");	// Filelengte-check

			if (Start1 > 0) {
				BinFile1Stream.Position = Start1;
			}
			if (Start2 > 0) {
				BinFile2Stream.Position = Start2;
			}

			long AantEchtDoen = MaxRedLength;	// nog te lezen
			int BufLen;		// aantal te lezen
			while (MogenLezen && (AantEchtDoen > 0)) {
				BufLen = (int)Math.Min(AantEchtDoen,4096);
				byte[] CurBuffer1 = BinFile1.ReadBytes(BufLen);	// BufLen bytes gelezen
				byte[] CurBuffer2 = BinFile2.ReadBytes(BufLen);
				DhDbLog.LogAssert((CurBuffer1.Length == BufLen),"COMFIL_CMPBINFL_ARRSIZ1");
				DhDbLog.LogAssert((CurBuffer2.Length == BufLen),"COMFIL_CMPBINFL_ARRSIZ2");
				for (int PosInRegel = 0; PosInRegel < BufLen; PosInRegel++) {
					if (CurBuffer1[PosInRegel] != CurBuffer2[PosInRegel]) {
						if (!Verschillen) {			// 1e keer verschil ivt binaire files
							Verschillen = true;
							RetValFoutLoc = CurPos;
						}
						if (RapportB) {
							if (FoutBlockNr == -1) {	// 1e verschil
								FoutBlockNr = 0;
								AantFout = 1;
								BlokBeginLoc = CurPos;
								BlokEindeLoc = CurPos;
								BlokMaxD = 0;
							} else {
								long CurD = CurPos - BlokEindeLoc;	// afstand tot vorig verschil
								if (CurD <= BlokDelta) {		// hoort nog bij huidig foutblok
									BlokEindeLoc = CurPos;
									AantFout++;
									if (BlokMaxD < CurD) {
										BlokMaxD = CurD;
									}
								} else {
									// The number of equal bytes before a block is counted from the
									// end of the previous block; the start value -1 makes the
									// first block count from offset 0.
									long AantOkErin = BlokBeginLoc - EindeVorigBlok - 1;	// gelijk stuk voor het foutblok
									long AantNokErin = BlokEindeLoc - BlokBeginLoc + 1;		// +1 want abs-file-posities
									DhDbLog.LogTrace("COMFIL_CMPBINFL_RAPBLOK1",DhDbLogSeverity.TestScherm,"File foutblok "+FoutBlockNr.ToString()+": #fout="+AantFout.ToString()+", RangeRel "+BlokBeginLoc.ToString()+"-"+BlokEindeLoc.ToString()+"(LOk="+AantOkErin.ToString()+",LNok="+AantNokErin.ToString()+"), RangeAbs1 "+(BlokBeginLoc+Start1).ToString()+"-"+(BlokEindeLoc+Start1).ToString()+", RangeAbs2 "+(BlokBeginLoc+Start2).ToString()+"-"+(BlokEindeLoc+Start2).ToString()+", maxD="+BlokMaxD.ToString());
									if (AantNokErin > MaxNokLengte) {
										MaxNokLengte = AantNokErin;
									}
									if (AantFout > MaxAantFout) {
										MaxAantFout = AantFout;
									}
									if (AantFout < MinAantFout) {
										MinAantFout = AantFout;
									}
									if (BlokMaxD > CurTotalMaxD) {
										CurTotalMaxD = BlokMaxD;
									}
									CurTotalAantFout += AantFout;	// Cumulatief
									CurTotalAantOk += AantOkErin;
									CurTotalAantNok += AantNokErin;
									FoutBlockNr++;
									EindeVorigBlok = BlokEindeLoc;
									AantFout = 1;
									BlokBeginLoc = CurPos;
									BlokEindeLoc = CurPos;
									BlokMaxD = 0;
								}
							}
						} else {
							MogenLezen = false;
							break;
						}
					}
					CurPos++;
				}
				AantEchtDoen -= BufLen;
				DhDbLog.LogAssert((AantEchtDoen >= 0),"COMFIL_CMPBINFL_RESTLEN");
			}
			if (RapportB) {
				DhDbLog.LogAssert((CurPos == MaxRedLength),"COMFIL_CMPBINFL_TOTLEN");
				// AantFout is still -1 when reporting found no difference, so this branch runs
				// only after at least one block.
				if (AantFout > 0) {
					long AantOkErin = BlokBeginLoc - EindeVorigBlok - 1;			// gelijk stuk voor het laatste foutblok
					long AantNokErin = BlokEindeLoc - BlokBeginLoc + 1;			// laatste foutblok
					long AantOkErinRest = CurPos - BlokEindeLoc - 1;			// gelijk stuk na het laatste foutblok
					DhDbLog.LogTrace("COMFIL_CMPBINFL_RAPBLOK2",DhDbLogSeverity.TestScherm,"File foutblok "+FoutBlockNr.ToString()+": #fout="+AantFout.ToString()+", RangeRel "+BlokBeginLoc.ToString()+"-"+BlokEindeLoc.ToString()+"(LOk="+AantOkErin.ToString()+",LNok="+AantNokErin.ToString()+",LOk="+AantOkErinRest.ToString()+"), RangeAbs1 "+(BlokBeginLoc+Start1).ToString()+"-"+(BlokEindeLoc+Start1).ToString()+", RangeAbs2 "+(BlokBeginLoc+Start2).ToString()+"-"+(BlokEindeLoc+Start2).ToString()+", maxD="+BlokMaxD.ToString());
					if (AantNokErin > MaxNokLengte) {
						MaxNokLengte = AantNokErin;
					}
					if (AantFout > MaxAantFout) {
						MaxAantFout = AantFout;
					}
					if (AantFout < MinAantFout) {
						MinAantFout = AantFout;
					}
					if (BlokMaxD > CurTotalMaxD) {
						CurTotalMaxD = BlokMaxD;
					}
					CurTotalAantFout += AantFout;
					CurTotalAantOk += (AantOkErin + AantOkErinRest);
					CurTotalAantNok += AantNokErin;
					DhDbLog.LogTrace("COMFIL_CMPBINFL_RAPTOT1",DhDbLogSeverity.TestScherm,"Totaal #fout="+CurTotalAantFout.ToString()+", #blok="+(FoutBlockNr+1).ToString()+", BlokD="+BlokDelta.ToString()+", LOkTot="+CurTotalAantOk.ToString()+", LNokTot="+CurTotalAantNok.ToString()+", L="+MaxRedLength.ToString()+", LNokMax="+MaxNokLengte.ToString()+", MaxD="+CurTotalMaxD.ToString()+", #FoutMin="+MinAantFout.ToString()+", #FoutMax="+MaxAantFout.ToString());
					// Equal plus unequal lengths over all blocks must add up to the compared
					// length; this checks the block bookkeeping.
					DhDbLog.LogAssert((CurTotalAantOk+CurTotalAantNok == MaxRedLength),"COMFIL_CMPBINFL_TLENOKNOK");
				} else {
					DhDbLog.LogTrace("COMFIL_CMPBINFL_RAPTOT2",DhDbLogSeverity.TestScherm,"Geen foutblokken in file gevonden");
				}
			}
		} catch (Exception exc) {
			throw new DhDbException("COMFIL_CMPBINFL_EXCEP",DhDbLogSeverity.Fatal,"Comparen binaire files faalt: "+Pad1+"|"+Pad2,exc);
		} finally {	// bij return en exceptions: sluiten en opruimen
			if (BinFile1 != null) {
				BinFile1.Close();
			}
			if (BinFile1Stream != null) {
				BinFile1Stream.Close();
			}
			if (BinFile2 != null) {
				BinFile2.Close();
			}
			if (BinFile2Stream != null) {
				BinFile2Stream.Close();
			}
		}
		if (Verschillen) {
			return RetValFoutLoc;
		}
		return RetValGewoon;
	}

	/// <summary>
	/// Comparen binaire file met vaste byte-waarde deel van file vanaf start tot maxlengte-bytes.
	/// </summary>
	/// <param name="Pad">Source pad en filename.</param>
	/// <param name="Start">Startlocatie in file, 0 of 1e positie.</param>
	/// <param name="MaxLengte">Maximale lengte te vergelijken, 0 = tot EOF.</param>
	/// <param name="VasteByteWaarde">Aan te houden waarde default 0x00.</param>
	/// <returns>-1 = alle bytes gelijk, anders byte-offset 1e verschilpositie.</returns>
	public static long CompareBinFileDeelMetVasteByteWaarde(string Pad, long Start, long MaxLengte, byte VasteByteWaarde)
	{
		DhDbLog.LogAssert((Start >= 0),"COMFIL_CBFDMVBW_STRT");
		DhDbLog.LogAssert((MaxLengte >= 0),"COMFIL_CBFDMVBW_MAXLEN");

		bool VerschillendeWaardeAangetroffen = false;
		bool MogenLezen = true;
		long CurTotalAantOk = 0;														// OK-plaats nog erin
		long FoutLocatie = -4;

		if (MaxLengte == 0) {
			MaxLengte = long.MaxValue;
		}

		// file open etc
		Stream BinFileStream = null;
		BinaryReader BinFile = null;
		try {
			// FileShare.None, unlike the two-file compare, makes opening fail while another handle
			// has the file open.
			BinFileStream = new FileStream(Pad,FileMode.Open,FileAccess.Read,FileShare.None,4096,FileOptions.SequentialScan);
			BinFile = new BinaryReader(BinFileStream,Encoding.Default);

			long FileLen = BinFileStream.Length;

			if (Start >= FileLen) {
				throw new DhDbException("COMFIL_CBFDMVBW_LEN",DhDbLogSeverity.Error,"Startpunt file ("+Start.ToString()+") voorbij EOF voor comparen: "+Pad);
			}

			long TeLezenLen = Math.Min(FileLen - Start,MaxLengte);						// ook als file (op Start1) korter is
			DhDbLog.LogAssert((TeLezenLen > 0),"COMFIL_CBFDMVBW_FLCMPLEN");				// Filelengte-check

			if (Start > 0) {
				BinFileStream.Position = Start;
			}

			long AantEchtDoen = TeLezenLen;												// nog te lezen
			while (MogenLezen && (AantEchtDoen > 0)) {
				int BufLen = (int)Math.Min(AantEchtDoen,4096);							// aantal te lezen
				byte[] CurBuffer = BinFile.ReadBytes(BufLen);
				DhDbLog.LogAssert((CurBuffer.Length == BufLen),"COMFIL_CBFDMVBW_ARRSIZ");
				for (int PosInRegel = 0; PosInRegel < BufLen; PosInRegel++) {
					if (CurBuffer[PosInRegel] != VasteByteWaarde) {
						if (!VerschillendeWaardeAangetroffen) {							// 1e keer verschil binaire files
							VerschillendeWaardeAangetroffen = true;
							// The returned offset is relative to Start, not an absolute file
							// position.
							FoutLocatie = CurTotalAantOk;
						}
						MogenLezen = false;
						break;
					}
					CurTotalAantOk++;
				}
				AantEchtDoen -= BufLen;
				DhDbLog.LogAssert((AantEchtDoen >= 0),"COMFIL_CBFDMVBW_RESTLEN");
			}
		} catch (Exception exc) {
			throw new DhDbException("COMFIL_CBFDMVBW_EXCEP",DhDbLogSeverity.Fatal,"Comparen binaire file met vaste bytewaarde faalt: "+Pad,exc);
		} finally {																		// bij return en exceptions: sluiten en opruimen
			if (BinFile != null) {
				BinFile.Close();
			}
			if (BinFileStream != null) {
				BinFileStream.Close();
			}
		}
		if (VerschillendeWaardeAangetroffen) {
			return FoutLocatie;
		}
		return -1;
	}

	#region SupportDirPad
	// Pad naar support-directory, default onder %LOCALAPPDATA%
	/// <summary> Basis pad voor support-directories (naar bv Conf en Logs).</summary>
  	private static string mSupportDirPad = null;
	public static string SupportDirPad {
		get { return mSupportDirPad; }
		set {
			// Check
			if (string.IsNullOrEmpty(value)) {
				throw new LorsaLin.DhException("SupportDirPad mag niet leeg of null zijn,COMFIL_SUPDIRG_NOVALU");
			}
			// The path can be set only once, and only before GeefSupportDirPad fills in the
			// default; after that any set throws.
			if (mSupportDirPad != null) {
				throw new LorsaLin.DhException("Mag SupportDirPad niet wijzigen: van ["+mSupportDirPad+"] naar ["+value+"],COMFIL_SUPDIRG_NOWYZ");
			}
			bool DirIsGevonden;
			try {
				DirectoryInfo Dirinfo = new DirectoryInfo(value);
				DirIsGevonden = Dirinfo.Exists;
			} catch (Exception Exc) {
				throw new LorsaLin.DhException("Kan niet bepalen of SupportDirPad bestaat: ["+value+"],COMFIL_SUPDIRG_EXI"
				                              ,Exc);
			}
			if (!DirIsGevonden) {
				throw new LorsaLin.DhException("SupportDirPad bestaat niet: ["+value+"],COMFIL_SUPDIRG_NOTEXI");
			}
			// Set
			mSupportDirPad = value;
		}
	}

	/// <summary>
	/// Bepaalt dir-pad naar Support-directories
	/// </summary>
	/// <returns>Pad naar support-directory.</returns>
	private static string GeefSupportDirPad()
	{   
		//  mSupportDirPad member set?
		if (mSupportDirPad == null) {
			//  Haal huidige app-data pad op
			string BasisDir = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
			if (string.IsNullOrEmpty(BasisDir)) {
				throw new LorsaLin.DhException("Kan geen basisdirectory bepalen,COMFIL_GSUPDIR_NOBASDIR");
			}
			// Check huidige pad
			bool DirIsGevonden;
			try {
				DirectoryInfo Dirinfo = new DirectoryInfo(BasisDir);
				DirIsGevonden = Dirinfo.Exists;
			} catch (Exception Exc) {
				throw new LorsaLin.DhException("Kan niet bepalen of basisdirectory bestaat: ["+BasisDir+"],COMFIL_GSUPDIR_EXI"
				                              ,Exc);
			}
			if (!DirIsGevonden) {
				throw new LorsaLin.DhException("Basisdirectory bestaat niet: ["+BasisDir+"],COMFIL_GSUPDIR_NOTEXI");
			}
			// The support path is filled in lazily on first use and then fixed. The combined path
			// ends in a separator.
			mSupportDirPad = DhDbFiler.PathCombine(BasisDir, @"Voorbeeld Software\Database\");
		}
		return mSupportDirPad;
	}
	#endregion SupportDirPad

	/// <summary> Naam Configuratie-file. </summary>
	private static string ConfiguratieFileNaam = "Config.txt";

	/// <summary>
	/// Voor tbv servers: geeft de locatie van onze logfile terug.
	/// </summary>
	public static string GeefLogDirPad()
	{
		return DhDbFiler.PathCombine(GeefSupportDirPad(), @"Logs\");
	}

	/// <summary>
	/// Geeft configuratiedirectory terug.
	/// </summary>
	public static string GeefConfiguratieDirPad()
	{
		return DhDbFiler.PathCombine(GeefSupportDirPad(), @"Conf\");
	}

	/// <summary>
	/// Geeft configuratiefile terug.
	/// </summary>
	public static string GeefConfiguratieFilePad()
	{
		return DhDbFiler.PathCombine(GeefConfiguratieDirPad(), ConfiguratieFileNaam);
	}

	/// <summary> 
	/// Geeft pad naar tijdelijk work-directory voor Database, default: TEMP/BeltedorDhDbTemp 
	/// </summary>
	/// <param name="Tag">Naam van gebruiker van de directory, tbv foutmelding.</param>
	/// <returns>Pad naar tijdelijke directory.</returns>
	private static string mBeltedorTempDirPad = null;
	public static string GeefTijdelijkBeltedorDirPad(string Tag)
	{
		if (mBeltedorTempDirPad == null) {
			string TempBasisDir = System.IO.Path.GetTempPath();
			if (!DhDbFiler.DirBestaat(TempBasisDir)) {
				throw new DhDbException("COMFIL_GFTMPDRPD_NTEXIST",DhDbLogSeverity.Warning,"Tijdelijke directory voor "+Tag+" bestaat niet: ["+TempBasisDir+"]");
			}
			string HwpTempDir = System.IO.Path.Combine(TempBasisDir, "BeltedorDhDbTemp");
			// The temp directory is created silently and its path cached, so later calls skip the
			// check even if the directory is removed in the meantime.
			DhDbFiler.MaakZonodigDir(HwpTempDir, true);
			mBeltedorTempDirPad =  HwpTempDir;
		}
		return mBeltedorTempDirPad;
	}

	/// <summary> Opgegeven filename voor configuratiebestand instellen (default Config.txt) tbv programmacode die dit wenst. </summary>
	public static void SetConfFilename(string filename)
	{
		// This takes effect only for later calls to GeefConfiguratieFilePad; it is not checked for
		// null or empty.
		ConfiguratieFileNaam = filename;
	}

	/// <summary>
	/// Schrijf enige tekst naar textfile:
	/// Append is afhankelijk van gekozen modus, e.g. DVD-CH-buffering of netwerkgebruik.
	/// </summary>
	/// <param name="Regel">Te schrijven regel tekst.</param>
	/// <param name="TotFilePad">De file.</param>
	/// <param name="Append">true = toevoegen aan bestaande file, false = cre.</param>
	public static void WriteLineNaarTextFile(string Regel, string TotFilePad, bool Append)
	{
		WriteLineNaarTextFile(Regel, TotFilePad, Append, true);
	}

	/// <summary>
	/// Schrijf enige tekst naar textfile:
	/// Append is afhankelijk van gekozen modus, e.g. DVD-CH-buffering of netwerkgebruik.
	/// </summary>
	/// <param name="Regel">Te schrijven regel tekst.</param>
	/// <param name="TotFilePad">De file.</param>
	/// <param name="Append">true = toevoegen aan bestaande file, false = cre.</param>
	/// <param name="MetLineTerminator">WriteLine of Write.</param>
	public static void WriteLineNaarTextFile(string Regel, string TotFilePad, bool Append, bool MetLineTerminator)
	{
		StreamWriter TheStreamRdr = null;
		try {
			TheStreamRdr = new StreamWriter(TotFilePad,Append,Encoding.Default);
			if (MetLineTerminator) {
				TheStreamRdr.WriteLine(Regel);
			} else {
				TheStreamRdr.Write(Regel);
			}
		} catch (Exception exc) {
			throw new DhDbException("COMFIL_WRTLTXFL_EXCEP",DhDbLogSeverity.Fatal,"Schrijven naar ["+TotFilePad+"] faalt: ["+Regel+"]",exc);
		} finally {
			if (TheStreamRdr != null) {
				TheStreamRdr.Close();
			}
		}
	}

	#region Getters voor globals in DeleteFile
	/// <summary>
	/// Read parms from parmconf.txt
	/// </summary>
	internal static void ZetDelFileCheckVariabelen()
	{
		int[] delFileParms = DhDbGlobals.GetConfigParameterIntRow("DelFileCheck_Generiek",false,false,6,6);
		// When the row is missing, the field defaults remain: no retries, with the exception only
		// in strict mode.
		if (delFileParms != null) {
			for (int i = 0; i < delFileParms.Length; i++) {
				// Not allowed to have negative values
				if (delFileParms[i] < 0) {
					throw new DhDbException("COMFIL_ZDLFLCHVR_NEG",DhDbLogSeverity.Fatal,"Param DelFileCheck_Generiek in configfile heeft negatieve waarde op plek "+((int)(i+1)).ToString());
				}
				// Not allowed to have higher then 1 IF booleans
				if (i == 2 || i == 5) {
					if (delFileParms[i] > 1) {
						throw new DhDbException("COMFIL_ZDLFLCHVR_NONBOOL",DhDbLogSeverity.Fatal,"Param DelFileCheck_Generiek in configfile heeft waarde groter dan 1 op plek "+((int)(i+1)).ToString());
					}
				}
			}
			DelFileCheckStrengNRetry = delFileParms[0];
			DelFileCheckStrengSlaapTijd = delFileParms[1];
			DelFileCheckStrengMaakExcep = delFileParms[2] != 0 ? true : false;
			DelFileCheckMildNRetry = delFileParms[3];
			DelFileCheckMildSlaapTijd = delFileParms[4];
			DelFileCheckMildMaakExcep = delFileParms[5] != 0 ? true : false;
		}
	}

	/// <summary> Aantal pogingen om Streng gedrag te bepalen mbt nog-bestaan file na deleten. </summary>
	private static int DelFileCheckStrengNRetry = 0;
	/// <summary> Sleeptijd (msec) tussen pogingen om streng gedrag te bepalen mbt nog-bestaan file na deleten. </summary>
	private static int DelFileCheckStrengSlaapTijd = 0;
	/// <summary> true = gooi exception als streng gedrag te bepalen mbt nog-bestaan file na deleten. </summary>
	private static bool DelFileCheckStrengMaakExcep = true;
	/// <summary> Aantal pogingen om Mild gedrag te bepalen mbt nog-bestaan file na deleten. </summary>
	private static int DelFileCheckMildNRetry = 0;
	/// <summary> Sleeptijd (msec) tussen pogingen om mild gedrag te bepalen mbt nog-bestaan file na deleten. </summary>
	private static int DelFileCheckMildSlaapTijd = 0;
	/// <summary> true = gooi exception als mild gedrag te bepalen mbt nog-bestaan file na deleten. </summary>
	private static bool DelFileCheckMildMaakExcep = false;
	#endregion Getters voor globals in DeleteFile
}

} // namespace DorviNo
