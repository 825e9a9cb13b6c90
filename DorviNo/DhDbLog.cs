/*
 * Writes the program's log lines as semicolon-separated text to a dated file in a log directory.
 * It can divert output to a tab-separated file, keep recent trace records in a ring buffer that is
 * replayed when an error or dump is requested, time code sections, and append rows to shared bulk
 * and timer files. Call InitLogFile or SetLogFileDir first: it creates the directory, opens the
 * file through OpenLogFilePermanent and OpenLogFilePermanentSub, and removes old files. Every
 * Log*, QTrace and LogException call builds a DhDbLogMeldingData and passes it to BasisLogMessage.
 * That method numbers, buffers and filters the record, then hands it to BasisLogMessageSub, which
 * writes it. Shared static state is guarded by LOCK_OBJECT, and each thread's identity string is
 * kept in ThreadStatic fields.
 */
using System;
using System.Text;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using System.Threading;

using LorsaLin;

namespace DorviNo
{
  /// <summary>
  /// Static class <c>DhDbLog</c> ondersteunt de logging van DH_ApplicatieFW
  /// </summary>
  public static class DhDbLog
  {
    #region VOORDAT DOEN EN LOGGING IS GEOPEND BIJ OPSTARTEN

    /// <summary>
    /// Returns the calling thread's tag, or its encoded thread id; null on a thread that has not
    /// logged or set a tag yet.
    /// </summary>
    [Obsolete("Deze functie is obsolete")]
    public static string GeefSessieTag()
    {
      return(ThreadTagOfIdStr);
    }

    /// <summary>
    /// Obsolete
    /// </summary>
    [Obsolete("Gebruik functie met extra parameter ApplicatieTypeTag")]
    public static void InitLogFile()
    {
      // The placeholder tag still goes through the empty check, so the file stem becomes LOG_XXX.
      const string GEEN_APPLICATIETYPETAG = "XXX";
      InitLogFile(GEEN_APPLICATIETYPETAG);
    }

    /// <summary>
    /// Deze functie opent de permanente logfile van DH_ApplicatieFW
    /// </summary>
    /// <param name="ApplicatieTypeTag">Applicatie-type-tag, wordt toegevoegd aan de file-naam</param>
    public static void InitLogFile(string ApplicatieTypeTag)
    {
      // A second call is only traced and keeps the current file; to move or rename the log, call
      // SetLogFileDir directly.
      if (mLogFileOpen)
      {
        DhDbLog.LogTrace("COMLOG_INITLOGFL_ALOPEN", DhDbLogSeverity.Trace01, "InitLogFile aangeroepen met tag [" + ApplicatieTypeTag + "], maar logfile is al actief");
        return;
      }
      // This check runs after the already-open test, so an empty tag passed while a file is open
      // is traced, not rejected.
      if (String.IsNullOrEmpty(ApplicatieTypeTag))
      {
        throw new DhException("InitLogFile: lege of null ApplicatieTypeTag meegegeven, COMLOG_INITLOGFL_APLTAGLEG");
      }
      // The stem is LOG plus "_" plus the tag, so tag ABC gives stem LOG_ABC. Old-file cleanup
      // gets only the bare stem LOG, so it counts files for every tag in that directory.
      SetLogFileDir(DhDbFiler.GeefLogDirPad(), "LOG", "_" + ApplicatieTypeTag);
    }

    /// <summary>
    /// Deze methode opent/re-opent de logfile op een andere plek
    /// </summary>
    /// <param name="Pad">Pad van de logfile</param>
    /// <param name="FileStam">Filestam van de logfile</param>
    /// <param name="FileTag">Filetag van de logfile</param>
    public static void SetLogFileDir(string Pad, string FileStam, string FileTag)
    {
      // The thread's id string is built outside the lock because the fields involved are
      // ThreadStatic. ThreadLoggingResult remembers that this thread was new, so it can be traced
      // once the file is usable.
      bool ThreadLoggingResult = false;
      if (ThreadTagOfIdStr == null)
      {
        if (ThreadIdStr == null)
        {
          ThreadLoggingResult = DhDbGlobals.ThreadLoggingResult;
          BepaalThreadIdStr();
        }
        ThreadTagOfIdStr = ThreadIdStr;
      }

      lock (LOCK_OBJECT)
      {
        // The stored stem name is FileStam plus FileTag; a change in either, or in the directory,
        // forces a reopen.
        string LogFileStamNaam = FileStam + FileTag;
        if (String.IsNullOrEmpty(Pad))
        {
          Pad = ".";
        }

        if (mLogFileOpen)
        {
          // When the directory and stem match the open file, nothing is reopened and the call only
          // does the optional thread trace below.
          if (mLogFilePad != Pad || mLogFileStamNaam != LogFileStamNaam)
          {
            // logging afsluiten
            DhDbLog.LogTrace("COMLOG_SETLOG_CLO", DhDbLogSeverity.Trace01, "logging gestopt, ga verder op: stam=[" + LogFileStamNaam + "], pad=[" + Pad + "]");
            mLogFileOpen = false;
            // The writer is closed before its underlying stream, and both fields are nulled so no
            // later write reaches the old file.
            if (PuntkommaGescheidenLogSW != null)
            {
              PuntkommaGescheidenLogSW.Close();
              PuntkommaGescheidenLogSW = null;
            }
            if (PuntkommaGescheidenLogFS != null)
            {
              PuntkommaGescheidenLogFS.Close();
              PuntkommaGescheidenLogFS = null;
            }
          }
        }
        if (!mLogFileOpen)
        {
          mLogFilePad = Pad;
          mLogFileStamNaam = LogFileStamNaam;
          // The flag is set before the file exists. Each failure path below resets it to false, so
          // a later call can try again.
          mLogFileOpen = true;

          // Both names stay INVALID until OpenLogFilePermanent stores the real values at its end.
          mLogFileNaam = INVALID_STR;
          mLogFilePadRetryCompleet = INVALID_STR;

          // eventueel directory aanmaken
          try
          {
            DhDbFiler.MaakZonodigDir(Pad, true);
          }
          catch (Exception exc)
          {
            mLogFileOpen = false;
            throw new DhException("Kan directory voor logfile niet aanmaken: " + Pad + ",COMLOG_SETLOG_NMKDIR", exc);
          }

          // logfile openen met timestamp
          try
          {
            // false is passed as MagAlLoggen, which reaches every DhDbException.ThrowException
            // call made while opening. An exception from opening clears the open flag and is
            // rethrown unchanged.
            OpenLogFilePermanent(false);
          }
          catch
          {
            mLogFileOpen = false;
            throw;
          }

          // oude logfiles weggooien
          int AantWeg;
          string WegFaalStr;
          // Cleanup runs after the new file is opened, so the new file is among the ones counted.
          // Its results are held in AantWeg and WegFaalStr and logged only after the opening line.
          GooiOudeLogfilesWeg(Pad, FileStam, out AantWeg, out WegFaalStr);

          // het eerste bericht naar de logfile
          LogLegeRegel();
          string VersieExtraStr = "2024-03-20 07-11";
          // An empty extra text is shown as [*]; otherwise it is wrapped in square brackets.
          if (String.IsNullOrEmpty(VersieExtraStr))
          {
            VersieExtraStr = "[*]";
          }
          else
          {
            VersieExtraStr = "[" + VersieExtraStr + "]";
          }
          // The opening line records whether a message callback was already installed before the
          // file opened.
          string CallbackStr = DhDbTools.Bool2String(mLogMeldingCallback != null);
          DhDbLog.LogTrace("COMLOG_SETLOG_OPEN", DhDbLogSeverity.Trace01
            , "logging (her)opend: " + mLogFileNaam + " Versie(hdh/sw/db/bf)=2024.2.0.2" + VersieExtraStr + "/06.60.224/05.00.0/00.13 callback=" + CallbackStr);
          // A failed deletion is reported as an error only now, because the log had to be open
          // before it could be written.
          if (WegFaalStr != null)
          {
            DhDbLog.LogError("COMLOG_SETLOG_NDELFAAL", DhDbLogSeverity.Error_OperSys, "Oude logfiles verwijderen faalt: " + WegFaalStr);
          }
          if (AantWeg > 0)
          {
            DhDbLog.LogTrace("COMLOG_SETLOG_NDELFLS", DhDbLogSeverity.Trace01, "Oude logfiles verwijderd: #" + AantWeg.ToString());
          }
        }
        // This is true only when this call had to build the thread's id string and DhDbGlobals
        // asked for thread logging.
        if (ThreadLoggingResult)
        {
          DhDbLog.LogTrace("COMLOG_SETLOG_ZETTHIDSTR", DhDbLogSeverity.Trace01, "Thread(TagOf)IdStr=[" + ThreadIdStr + "] voor verse thread, id=" + ThreadId.ToString());
        }
      }
    }

    /// <summary>
    /// Interne property
    /// </summary>
    internal static bool LogFileIsOpen
    {
      // Reads the volatile open flag without taking the lock.
      get { return (DhDbLog.mLogFileOpen); }
    }

    // interne functie
    private static void GooiOudeLogfilesWeg(
      string Pad,
      string FileStam,
      out int AantWeg,
      out string WegFaalStr)
    {
      // Deletes whole days of the oldest log files, but only while at least
      // LOGFILEBEWAARAANTALFILES (50) files and LOGFILEBEWAARAANTALDAGEN (15) distinct days
      // remain. Nothing is deleted when 50 or fewer files match.
      AantWeg = 0;
      WegFaalStr = null;
      int AantFaal = 0;

      // With FileStam LOG the pattern is *_LOG*.txt, which matches file names such as
      // 4c05_4ik_LOG_ABC.txt and their _retry.txt companions.
      string FindStr = "*_" + FileStam + "*.txt";
      DirectoryInfo Di = new DirectoryInfo(Pad);
      FileInfo[] Files = Di.GetFiles(FindStr);
      int AantFiles = Files.Length;
      if (AantFiles <= LOGFILEBEWAARAANTALFILES)
      {
        return;
      }

      // FileDagenFout keeps each file's age in days. The dictionary counts how many files share
      // each age.
      int[] FileDagenFout = new int[AantFiles];
      Dictionary<int, int> ScherpeDagenBewaarDict = new Dictionary<int, int>(32);
      int MaxScherpeDagenFout = -1;
      for (int i = 0; i < AantFiles; i++)
      {
        FileInfo Fi = Files[i];
        // Refresh rereads the timestamps, so the age is not taken from data cached when the
        // directory was listed.
        Fi.Refresh();
        // Only the date part is kept, so every file written on the same calendar day falls in the
        // same age bucket.
        DateTime FileDatumMetAchterstand = Fi.LastWriteTime.Date;
        // Ages are measured from START_DATUM, the day the class was initialised, not from the
        // current day. A file written after midnight therefore gets a negative age, which is
        // clamped to 0.
        TimeSpan DeltaDatum = START_DATUM - FileDatumMetAchterstand;
        int AantScherpeDagenFout = DeltaDatum.Days;
        // het kan niet!
        if(AantScherpeDagenFout < 0)
        {
          AantScherpeDagenFout = 0;
        }
        FileDagenFout[i] = AantScherpeDagenFout;
        if (AantScherpeDagenFout > MaxScherpeDagenFout)
        {
          MaxScherpeDagenFout = AantScherpeDagenFout;
        }
        int AantFilesMetDezeAchterstand;
        if (ScherpeDagenBewaarDict.TryGetValue(AantScherpeDagenFout, out AantFilesMetDezeAchterstand))
        {
          ScherpeDagenBewaarDict[AantScherpeDagenFout] = AantFilesMetDezeAchterstand + 1;
        }
        else
        {
          ScherpeDagenBewaarDict.Add(AantScherpeDagenFout, 1);
        }
      }

      int AantDagenMetFilesMetMaxScherpeDagenFout = ScherpeDagenBewaarDict.Count;
      // With 15 or fewer distinct days there is nothing to trim.
      if (AantDagenMetFilesMetMaxScherpeDagenFout <= LOGFILEBEWAARAANTALDAGEN)
      {
        return;
      }
      int AantFilesMetMaxScherpeDagenFout = ScherpeDagenBewaarDict[MaxScherpeDagenFout];
      // If removing even the oldest day would leave fewer than 50 files, stop here.
      if ((AantFiles - AantFilesMetMaxScherpeDagenFout) < LOGFILEBEWAARAANTALFILES)
      {
        return;
      }

      int[] DagenVanFilesMetScherpeDagenFout = new int[AantDagenMetFilesMetMaxScherpeDagenFout];
      int[] AantFilesMetDezeScherpeDagenFout = new int[AantDagenMetFilesMetMaxScherpeDagenFout];
      // Keys and values are copied in the dictionary's own enumeration order, so each count stays
      // paired with its age. The keyed Array.Sort then orders ages ascending and carries the
      // counts along.
      ScherpeDagenBewaarDict.Keys.CopyTo(DagenVanFilesMetScherpeDagenFout, 0);
      ScherpeDagenBewaarDict.Values.CopyTo(AantFilesMetDezeScherpeDagenFout, 0);
      Array.Sort(DagenVanFilesMetScherpeDagenFout, AantFilesMetDezeScherpeDagenFout);

      // start bij de oudste dag en schuif de grens op zolang er genoeg dagen en files overblijven
      int AantDagen = DagenVanFilesMetScherpeDagenFout.Length - 1;
      // int.MaxValue means no day has been chosen for deletion yet; otherwise FileGrens is the
      // youngest age to delete.
      int FileGrens = int.MaxValue;
      int AantFilesMetRelevanteDagenFout = Files.Length;
      int AantFilesGeldig = AantDagenMetFilesMetMaxScherpeDagenFout;
      // Example: 70 files over ages 0..19 days, 3 files per day for ages 0..9 and 4 per day for
      // ages 10..19. The loop drops ages 19, 18, 17, 16 and 15, leaving 50 files over 15 days. It
      // then stops because 15 - 1 < 15, so FileGrens is 15 and 20 files are deleted.
      while (true)
      {
        if(
             // minimaal het bewaar-aantal dagen overhouden
             (AantFilesGeldig - 1 < LOGFILEBEWAARAANTALDAGEN)
             // minimaal het bewaar-aantal logfiles overhouden
             || ((AantFilesMetRelevanteDagenFout - AantFilesMetDezeScherpeDagenFout[AantDagen]) < LOGFILEBEWAARAANTALFILES)
           )
        {
          break;
        }
        FileGrens = DagenVanFilesMetScherpeDagenFout[AantDagen];
        AantFilesMetRelevanteDagenFout -= AantFilesMetDezeScherpeDagenFout[AantDagen];
        AantFilesGeldig--;
        AantDagen--;
      }
      if (FileGrens == int.MaxValue)
      {
        return;
      }

      // Every file at least FileGrens days old is deleted. A file that cannot be deleted is
      // counted, and only the first error message is kept.
      for(int i = 0; i < FileDagenFout.Length; i++)
      {
        if (FileDagenFout[i] >= FileGrens)
        {
          FileInfo Fi = Files[i];
          try
          {
            Fi.Delete();
            AantWeg++;
          }
          catch (Exception exc)
          {
            if (AantFaal == 0)
            {
              WegFaalStr = " [" + exc.Message + "]";
            }
            AantFaal++;
          }
        }
      }
      if (AantFaal != 0)
      {
        // Three failures with first message M give "#3 [M]".
        WegFaalStr = "#" + AantFaal.ToString() + WegFaalStr;
      }
    }

    /// <summary>
    /// Builds the file name from the current time. Day mode uses only a date tag. Prive mode adds
    /// time characters, then further characters, the process id and finally a random part, until
    /// CreateNew finds a name that does not exist yet. MagAlLoggen is passed down to the error
    /// handling of every open attempt.
    /// </summary>
    private static void OpenLogFilePermanent(bool MagAlLoggen)
    {
      DhDbLog.eLogFileModus LogFileModus = DhDbGlobals.LOGFILE_MODUS;
      DateTime MinnutenDezePermanenteLogfile = DateTime.Now;
      // Date tag: last digit of the year, month as one character, day as two digits; month 12
      // gives 'c' and day 5 gives "05".
      int Stap1 = MinnutenDezePermanenteLogfile.Year % 10;
      // maand 1 t/m 12 geeft teken '1' t/m 'c'
      char Stap2 = "0123456789abcdefghijklmnopqrstuvwxyz"[MinnutenDezePermanenteLogfile.Month];
      int Stap3 = MinnutenDezePermanenteLogfile.Day;
      string FileTag = Stap1.ToString() + Stap2.ToString() + Stap3.ToString("D2");

      // Prive mode: each name must be new, so a collision with an existing file leads to a longer
      // name instead of an error.
      if (LogFileModus == eLogFileModus.Prive)
      {
        // uur 10 t/m 23 geeft index 0 t/m 13, uur 0 t/m 9 geeft index 26 t/m 35
        int Stap4 = MinnutenDezePermanenteLogfile.Hour;
        // Hour 14 gives index 4, character '4'; hour 3 gives index 29, character 't'. The hour is
        // one character either way.
        int Stap4Idx;
        if (Stap4 < 10)
        {
          Stap4Idx = (Stap4 + 26);
        }
        else
        {
          Stap4Idx = Stap4 - 10;
        }
        char Stap4Char = "0123456789abcdefghijklmnopqrstuvwxyz"[(Stap4Idx)];
        // 60 minuten, dus Stap5 gaat van 0 tot 29
        int MinutenTimesTwee = MinnutenDezePermanenteLogfile.Minute;
        // Minute 37 gives 18, character 'i'.
        int Stap5 = MinutenTimesTwee / 2;
        char Stap5Char = "0123456789abcdefghijklmnopqrstuvwxyz"[Stap5];
        // The third character combines the odd half of the minute with the second in 4-second
        // steps: minute 37 and second 22 give 15 + 5 = 20, character 'k'. The tag so far is
        // "_4ik".
        int Stap6Half = MinnutenDezePermanenteLogfile.Second;
        // Stap7 gaat van 0 tot 29
        int Stap7 = ((MinutenTimesTwee % 2) * 15) + (Stap6Half / 4);
        char Stap7Char = "0123456789abcdefghijklmnopqrstuvwxyz"[Stap7];

        FileTag = FileTag + "_" + Stap4Char.ToString() + Stap5Char.ToString() + Stap7Char.ToString();
        // true means the file was created. false means the name already exists, or the open failed
        // in another way, and one more character is added.
        bool ThreeDigitLogfile = OpenLogFilePermanentSub(
          VolledigLogFilePad(FileTag, MagAlLoggen, false), LogFileModus, true, MagAlLoggen);

        int MilliSecs = 0;
        if (!ThreeDigitLogfile)
        {
          // tweede karakter van Stap7
          MilliSecs = MinnutenDezePermanenteLogfile.Millisecond;
          // The second extra character splits the 4-second step further: second 22 and millisecond
          // 700 give 2*8 + 5 = 21, character 'l'.
          int Stap7Tweede = ((Stap6Half % 4) * 8) + (MilliSecs / 125);
          char Stap7TweedeChar = "0123456789abcdefghijklmnopqrstuvwxyz"[Stap7Tweede];
          FileTag = FileTag + Stap7TweedeChar;
          ThreeDigitLogfile = OpenLogFilePermanentSub(
            VolledigLogFilePad(FileTag, MagAlLoggen, false), LogFileModus, true, MagAlLoggen);
        }

        // nogmaals een karakter
        if (!ThreeDigitLogfile)
        {
          // The third extra character uses the leftover milliseconds in 5 ms steps: 700 % 125 = 75
          // gives 15, character 'f'.
          int Stap7Derde = (MilliSecs % 125) / 5;
          char Stap7DerdeChar = "0123456789abcdefghijklmnopqrstuvwxyz"[Stap7Derde];
          FileTag = FileTag + Stap7DerdeChar;
          ThreeDigitLogfile = OpenLogFilePermanentSub(
            VolledigLogFilePad(FileTag, MagAlLoggen, false), LogFileModus, true, MagAlLoggen);
        }

        // Extra: process-id toevoegen
        if (!ThreeDigitLogfile)
        {
          // The process id is shifted right by 2 and written in base 36, least significant digit
          // first. The two low bits become one of ")]}" when they are not zero. Process id 1234
          // gives 308, so the tag part is "_k8", and 1234 & 3 = 2 adds ']', giving "_k8]".
          uint Grondtal = (uint)("0123456789abcdefghijklmnopqrstuvwxyz".Length);
          FileTag = FileTag + "_";
          int IntThreadId = System.Diagnostics.Process.GetCurrentProcess().Id;
          uint IntDivMod4 = (uint)(IntThreadId & 0x0003);
          uint UIntDiv = (uint)IntThreadId >> 2;
          do
          {
            int Rest = (int)(UIntDiv % Grondtal);
            FileTag = FileTag + "0123456789abcdefghijklmnopqrstuvwxyz"[Rest];
            UIntDiv = UIntDiv / Grondtal;
          }
          while (UIntDiv != 0);
          if (IntDivMod4 != 0)
          {
            FileTag = FileTag + ")]}"[(int)(IntDivMod4-1)];
          }
          ThreeDigitLogfile = OpenLogFilePermanentSub(
            VolledigLogFilePad(FileTag, MagAlLoggen, false), LogFileModus, true, MagAlLoggen);
        }
        // Extra: willekeurige toevoeging
        if (!ThreeDigitLogfile)
        {
          // The last attempt appends a random value below 36*36*36 in base 36, least significant
          // digit first. It passes false for OpenFileStreamMagFalen, so a failure here throws.
          Random r = new Random();
          int Grondtal = "0123456789abcdefghijklmnopqrstuvwxyz".Length;
          int MaxRandom = Grondtal * Grondtal * Grondtal;
          int IntVariatie = r.Next(MaxRandom);
          FileTag = FileTag + "_";
          do
          {
            int Rest = IntVariatie % Grondtal;
            FileTag = FileTag + "0123456789abcdefghijklmnopqrstuvwxyz"[Rest];
            IntVariatie = IntVariatie / Grondtal;
          }
          while (IntVariatie != 0);
          ThreeDigitLogfile = OpenLogFilePermanentSub(
            VolledigLogFilePad(FileTag, MagAlLoggen, false), LogFileModus, false, MagAlLoggen);
        }
      }
      else
      {
        // The other modes use only the date tag. If the open fails, X is appended once and the
        // second attempt throws on failure.
        if (!OpenLogFilePermanentSub(
             VolledigLogFilePad(FileTag, MagAlLoggen, false), LogFileModus, true, MagAlLoggen))
        {
          FileTag = FileTag + "X";
          OpenLogFilePermanentSub(
             VolledigLogFilePad(FileTag, MagAlLoggen, false), LogFileModus, false, MagAlLoggen);
        }
      }
      // The names are stored only after a successful open. The retry path has the same stem with
      // the _retry.txt extension.
      mLogFileNaam = VolledigeLogFileNaam(FileTag, false);
      mLogFilePadRetryCompleet = VolledigLogFilePad(FileTag, MagAlLoggen, true);
    }

    /// <summary>
    /// Opens the permanent file at the given path and stores the stream and writer in the shared
    /// fields. It returns false only for a failed FileStream open when OpenFileStreamMagFalen is
    /// true; every other failure goes through DhDbException.ThrowException.
    /// </summary>
    private static bool OpenLogFilePermanentSub(
      string LogFilePadCompleet,
      DhDbLog.eLogFileModus LogFileModus,
      bool OpenFileStreamMagFalen,
      bool MagAlLoggen)
    {
      // open logfile open the way we want it
      FileMode LogMode;
      FileShare LogShare;
      switch (LogFileModus)
      {
        // CreateNew fails when the name already exists, which drives the name lengthening in
        // OpenLogFilePermanent. Create truncates an existing file, and both Append modes add to
        // it.
        case eLogFileModus.Prive:
          LogMode = FileMode.CreateNew;
          LogShare = FileShare.Read;
          break;
        case eLogFileModus.Overschrijf:
          LogMode = FileMode.Create;
          LogShare = FileShare.Read;
          break;
        case eLogFileModus.VoegToe:
          LogMode = FileMode.Append;
          LogShare = FileShare.Read;
          break;
        // MultiSchrijf shares the file for writing, so other processes can append to the same log
        // at the same time.
        case eLogFileModus.MultiSchrijf:
          LogMode = FileMode.Append;
          LogShare = FileShare.ReadWrite;
          break;
        default:
          DhDbException.ThrowException(MagAlLoggen, "COMLOG_OPNLOGPRMS_LOGFILMOD", DhDbLogSeverity.Error_ProgFout, "Error: LogFileModus onbekend: " + (byte)LogFileModus);
          // These values give the locals a value on the path where ThrowException returns.
          LogMode = FileMode.OpenOrCreate;
          LogShare = FileShare.None;
          break;
      }

      try
      {
        PuntkommaGescheidenLogFS = new FileStream(
          LogFilePadCompleet,
          LogMode,
          FileAccess.Write,
          LogShare);
      }
      catch (Exception Exc)
      {
        // Both shared fields are cleared, so a failed attempt leaves no stream or writer behind
        // for the next name.
        PuntkommaGescheidenLogSW = null;
        if (PuntkommaGescheidenLogFS != null)
        {
          try
          {
            PuntkommaGescheidenLogFS.Close();
          }
          catch
          { }
          PuntkommaGescheidenLogFS = null;
        }
        // The caller will try another name, so the failure is not reported.
        if (OpenFileStreamMagFalen)
        {
          return (false);
        }
        DhDbException.ThrowException(MagAlLoggen, "COMLOG_OPNLOGPRMS_FSOPENERR1", DhDbLogSeverity.Error_FileFout, "Error: Kan FileStream voor logfile niet openen: mod=" + LogFileModus.ToString() + " [" + LogFilePadCompleet + "]", Exc);
      }

      if (PuntkommaGescheidenLogFS == null)
      {
        DhDbException.ThrowException(MagAlLoggen, "COMLOG_OPNLOGPRMS_FSOPENERR2", DhDbLogSeverity.Error_FileFout, "Error: FileStream voor logfile onbruikbaar: mod=" + LogFileModus.ToString() + " [" + LogFilePadCompleet + "]");
      }

      try
      {
        // The permanent log is written as UTF-8 (LOGFILE_ENCODING).
        PuntkommaGescheidenLogSW = new StreamWriter(PuntkommaGescheidenLogFS, LOGFILE_ENCODING);
      }
      catch (Exception Exc)
      {
        if (PuntkommaGescheidenLogSW != null)
        {
          try
          {
            PuntkommaGescheidenLogSW.Close();
          }
          catch
          { }
          PuntkommaGescheidenLogSW = null;
        }
        if (PuntkommaGescheidenLogFS != null)
        {
          try
          {
            PuntkommaGescheidenLogFS.Close();
          }
          catch
          { }
          PuntkommaGescheidenLogFS = null;
        }
        DhDbException.ThrowException(MagAlLoggen, "COMLOG_OPNLOGPRMS_SWOPENERR1", DhDbLogSeverity.Error_FileFout, "Error: Kan StreamWriter voor logfile niet openen: mod=" + LogFileModus.ToString() + " [" + LogFilePadCompleet + "]", Exc);
      }

      if (PuntkommaGescheidenLogSW == null)
      {
        DhDbException.ThrowException(MagAlLoggen, "COMLOG_OPNLOGPRMS_SWOPENERR2", DhDbLogSeverity.Error_FileFout, "Error: StreamWriter voor logfile onbruikbaar: mod=" + LogFileModus.ToString() + " [" + LogFilePadCompleet + "]");
      }
      return (true);
    }

    #endregion VOORDAT DOEN EN LOGGING IS GEOPEND BIJ OPSTARTEN

    #region HET ECHTE WERK: LOGGING NAAR FILE, DB en TABEL met PARAMETERS

    /// <summary>
    /// Interne method
    /// </summary>
    public static void LogError(string Tag, DhDbLogSeverity Severity, string Msg)
    {
      // Error records are written right away whatever the trace level, because only kind T is
      // filtered. In buffering mode they are also stored in the ring buffer.
      BasisLogMessage(
        new DhDbLogMeldingData(DhDbLogKind.E, DateTime.Now, Tag, DhDbLogTagPostFix.Geen, Severity, null, Msg)
        , DhDbLogBufferAfhandeling.Bufferen);
    }

    /// <summary>
    /// Interne method
    /// </summary>
    public static void LogError(string Tag, DhDbLogSeverity Severity, string Context, string Msg)
    {
      BasisLogMessage(
        new DhDbLogMeldingData(DhDbLogKind.E, DateTime.Now, Tag, DhDbLogTagPostFix.Geen, Severity, Context, Msg)
        , DhDbLogBufferAfhandeling.Bufferen);
    }

    /// <summary>
    /// Interne method
    /// </summary>
    public static void LogWarning(string Tag, DhDbLogSeverity Severity, string Msg)
    {
      // Warnings behave like errors: they are written whatever the trace level and passed to the
      // message callback when one is set.
      BasisLogMessage(
        new DhDbLogMeldingData(DhDbLogKind.W, DateTime.Now, Tag, DhDbLogTagPostFix.Geen, Severity, null, Msg)
        , DhDbLogBufferAfhandeling.Bufferen);
    }

    /// <summary>
    /// Interne method
    /// </summary>
    public static void LogWarning(string Tag, DhDbLogSeverity Severity, string Context, string Msg)
    {
      BasisLogMessage(
        new DhDbLogMeldingData(DhDbLogKind.W, DateTime.Now, Tag, DhDbLogTagPostFix.Geen, Severity, Context, Msg)
        , DhDbLogBufferAfhandeling.Bufferen);
    }

    /// <summary>
    /// Interne method
    /// </summary>
    public static void LogTrace(string Tag, DhDbLogSeverity TraceLevel, string Msg, int TimerId)
    {
      const string CONTEXT_NUL = null;
      // The typed null constant selects the six-argument overload with no context.
      LogTrace(Tag, TraceLevel, CONTEXT_NUL, Msg, TimerId, null);
    }

    /// <summary>
    /// Interne method
    /// </summary>
    public static void LogTrace(string Tag, DhDbLogSeverity TraceLevel, string Context, string Msg, int TimerId)
    {
      LogTrace(Tag, TraceLevel, Context, Msg, TimerId, null);
    }

    /// <summary>
    /// Interne method
    /// </summary>
    public static void LogTrace(string Tag, DhDbLogSeverity TraceLevel, string Msg, int TimerId, string TimerStr)
    {
      LogTrace(Tag, TraceLevel, null, Msg, TimerId, TimerStr);
    }

    /// <summary>
    /// Interne method
    /// </summary>
    public static void LogTrace(string Tag, DhDbLogSeverity TraceLevel, string Context, string Msg, int TimerId, string TimerStr)
    {
      // TimerId > 0 logs Msg and stores the start time under that id. TimerId < 0 logs Msg, then
      // reports the time since the start of id -TimerId. TimerId 0 logs Msg and appends TimerStr
      // to LOGtimers.txt.
      lock (LOCK_OBJECT)
      {
        if (TimerId > 0)
        {
          // normale Tracing, maar ook een timer starten
          DhDbLog.BasisLogMessage(
            new DhDbLogMeldingData(DhDbLogKind.T, DateTime.Now, Tag, DhDbLogTagPostFix.Geen, TraceLevel, Context, Msg)
            , DhDbLogBufferAfhandeling.Bufferen);
          DateTime TimerStart = DateTime.Now;
          // Starting an id again overwrites its earlier start. Entries are never removed, so a
          // repeated stop with the same id measures from that same start.
          TimerHash[TimerId] = TimerStart;
        }
        else if (TimerId < 0)
        {
          // kijken hoe lang de timer heeft gelopen
          DateTime TimerEind = DateTime.Now;

          DhDbLogMeldingData LocalDbLogMeldingData = new DhDbLogMeldingData(DhDbLogKind.T, DateTime.Now, Tag, DhDbLogTagPostFix.Geen, TraceLevel, Context, Msg);
          DhDbLog.BasisLogMessage(LocalDbLogMeldingData, DhDbLogBufferAfhandeling.Bufferen);

          // A stop passes the negated id: TimerId -7 looks up the start stored by TimerId 7.
          int TimerIdPos = -TimerId;
          int TimeSpanMiliSecs;

          if (TimerHash.Contains(TimerIdPos))
          {
            DateTime TimerStart = (DateTime)(TimerHash[TimerIdPos]);
            // Example: start at 10.000 s and stop at 10.250 s gives 250; the cast truncates any
            // fraction of a millisecond. An id that was never started reports -1.
            TimeSpanMiliSecs = (int)((TimerEind - TimerStart).TotalMilliseconds);
          }
          else
          {
            TimeSpanMiliSecs = -1;
          }

          if (TIMERS_NAAR_GEWONE_LOGFILE)
          {
            string TimerStrMetEindeSpatie;
            if (String.IsNullOrEmpty(TimerStr))
            {
              TimerStrMetEindeSpatie = "";
            }
            else
            {
              TimerStrMetEindeSpatie = TimerStr + " ";
            }
            // With TimerStr X and id 7 this gives "DELTATIJD X 7: 250 ms".
            string TimerMsg = "DELTATIJD " + TimerStrMetEindeSpatie + TimerIdPos.ToString() + ": " + TimeSpanMiliSecs.ToString() + " ms";
            // The copy keeps tag, time, thread string and context. Its severity is set to Trace01,
            // so the timing line passes the trace filter at any allowed trace level.
            DhDbLogMeldingData TimerMeldingData = LocalDbLogMeldingData.ShallowCopy();
            TimerMeldingData.LogMessage = TimerMsg;
            TimerMeldingData.LogSeverity = DhDbLogSeverity.Trace01;
            DhDbLog.BasisLogMessage(TimerMeldingData, DhDbLogBufferAfhandeling.Bufferen);
          }

          if (TIMERS_NAAR_SPECIALE_LOGFILE)
          {
            // When no DELTATIJD record was logged, the line number is advanced here so the timer
            // row still uses one number.
            if (!TIMERS_NAAR_GEWONE_LOGFILE)
            {
              mRegelNummer++;
            }
            // The date uses the current culture's short pattern. LogTimeString adds the day-count
            // prefix once the start day has passed.
            string TimerStartDatumStr = TimerEind.ToString("d");
            string TimerStartTijdStr = LogTimeString(TimerEind);
            string TimerMsg = TimerStartDatumStr
              + "\t" + TimerStartTijdStr + "\t" + Tag + "\t" + TimerStr
              + "\t" + TimerIdPos.ToString() + "\t" + TimeSpanMiliSecs.ToString();
            // BasisLogMsgToFile opens LOGtimers.txt, appends the line with Encoding.Default and
            // closes it on each call. The row is tab-separated: date, time, tag, TimerStr, id,
            // milliseconds.
            string TimerFileNaam = Path.Combine(mLogFilePad, "LOGtimers.txt");
            DhDbLog.BasisLogMsgToFile(TimerMsg, TimerFileNaam, false);
          }
        }
        else
        {
          // normale Tracing en de TimerStr in de speciale file
          DhDbLog.BasisLogMessage(
            new DhDbLogMeldingData(DhDbLogKind.T, DateTime.Now, Tag, DhDbLogTagPostFix.Geen, TraceLevel, Context, Msg)
            , DhDbLogBufferAfhandeling.Bufferen);
          string TimerFileNaam = Path.Combine(mLogFilePad, "LOGtimers.txt");
          // A null TimerStr still appends a line, which is then empty.
          DhDbLog.BasisLogMsgToFile(TimerStr, TimerFileNaam, false);
        }
      }
    }

    /// <summary>
    /// Interne method
    /// </summary>
    public static void LogTrace(string Tag, DhDbLogSeverity TraceLevel, string Msg)
    {
      // Plain trace: written only when the record's level is at or below the current trace level,
      // unless a flushing mode is active.
      BasisLogMessage(
        new DhDbLogMeldingData(DhDbLogKind.T, DateTime.Now, Tag, DhDbLogTagPostFix.Geen, TraceLevel, null, Msg)
        , DhDbLogBufferAfhandeling.Bufferen);
    }

    /// <summary>
    /// Interne method
    /// </summary>
    public static void LogTrace(string Tag, DhDbLogSeverity TraceLevel, string Context, string Msg)
    {
      BasisLogMessage(
        new DhDbLogMeldingData(DhDbLogKind.T, DateTime.Now, Tag, DhDbLogTagPostFix.Geen, TraceLevel, Context, Msg)
        , DhDbLogBufferAfhandeling.Bufferen);
    }

    /// <summary>
    /// Interne method
    /// </summary>
    public static void QTrace(string Msg)
    {
      // QTrace always uses tag QTRACER and the lowest trace level, Trace01.
      BasisLogMessage(
        new DhDbLogMeldingData(DhDbLogKind.T, DateTime.Now, "QTRACER", DhDbLogTagPostFix.Geen, DhDbLogSeverity.Trace01, null, Msg)
        , DhDbLogBufferAfhandeling.Bufferen);
    }

    /// <summary>
    /// Interne method
    /// </summary>
    public static void QTrace(string Msg, int TimerId)
    {
      const string NUL_CONTEXT_STR = null;
      LogTrace("QTRACER", DhDbLogSeverity.Trace01, NUL_CONTEXT_STR, Msg, TimerId, null);
    }

    /// <summary>
    /// Interne method
    /// </summary>
    public static void QTrace(string Msg, int TimerId, string TimerStr)
    {
      const string NUL_CONTEXT_STR = null;
      LogTrace("QTRACER", DhDbLogSeverity.Trace01, NUL_CONTEXT_STR, Msg, TimerId, TimerStr);
    }

    /// <summary>
    /// Interne method
    /// </summary>
    public static void LogAssert(bool Conditie, string Tag)
    {
      if (!Conditie)
      {
        // A failed assertion is not logged here; it only throws a DhDbException with severity
        // Assert.
        throw new DhDbException(Tag, DhDbLogSeverity.Assert, "ASSERTIE FAALT !!!");
      }
    }

    /// <summary>
    /// Interne method
    /// </summary>
    public static int LogCheckConditie(bool Conditie, string Tag)
    {
      // Returns 0 when the condition holds. Otherwise it logs an error with an empty message under
      // Tag and returns 1.
      if (Conditie)
      {
        return (0);
      }
      LogError(Tag, DhDbLogSeverity.Error_LogCheckConditie, string.Empty);
      return (1);
    }

    /// <summary>
    /// Interne method
    /// </summary>
    public static int LogAdres(int X)
    {
      // Logs X in hexadecimal and returns it unchanged, so the call can wrap an expression; 255 is
      // logged as X=FF.
      DhDbLog.QTrace(">>>>>>>>>>> X=" + X.ToString("X"));
      return (X);
    }

    /// <summary>
    /// Interne method
    /// </summary>
    public static void LogException(Exception Exc, DhDbException VervolgExc)
    {
      // Logs one main record for the exception, then one record per stack-trace line and for
      // Source, TargetSite and each Data entry. The main record is logged with Flush, so in
      // buffering mode the ring buffer is replayed with it.
      lock (LOCK_OBJECT)
      {
        DhDbLogMeldingData LogMeldingData;

        DhDbException LogExc = Exc as DhDbException;
        // Null exception: a generic error record with tag NOTAG and message NOMESSAGE; nothing
        // else follows.
        if (Exc == null)
        {
          LogMeldingData = new DhDbLogMeldingData(LogSeverityToLogKind(DhDbLogSeverity.Error_Algemeen), DateTime.Now, "NOTAG", DhDbLogTagPostFix.Geen, DhDbLogSeverity.Error_Algemeen, null, "NOMESSAGE");
        }
        else if (Exc is DhDbException)
        {
          LogExc = Exc as DhDbException;
          // A DhDbException brings its own tag, time, severity and context. A follow-up exception
          // marks it as a repeat with postfix "-".
          LogMeldingData = new DhDbLogMeldingData(LogSeverityToLogKind(
            LogExc.LogSeverity)
            , LogExc.Timestamp
            , LogExc.Tag
            , DhDbLogTagPostFix.Geen
            , LogExc.LogSeverity
            , LogExc.Context
            , LogExc.Message);
          if (VervolgExc != null)
          {
            LogMeldingData.LogTagPostFixEnum = DhDbLogTagPostFix.Herhaal;
          }
        }
        else if (VervolgExc != null)
        {
          string ExcInfo = " (" + Exc.GetType().FullName + ")";
          // A foreign exception with a follow-up takes the follow-up's tag, time and severity,
          // gets kind S and postfix ">", and has its type name appended.
          LogMeldingData = new DhDbLogMeldingData(DhDbLogKind.S, VervolgExc.Timestamp, VervolgExc.Tag, DhDbLogTagPostFix.Vervolg, VervolgExc.LogSeverity, VervolgExc.Context, Exc.Message + ExcInfo);
        }
        else
        {
          string ExcInfo = " (" + Exc.GetType().FullName + ")";
          LogMeldingData = new DhDbLogMeldingData(DhDbLogKind.S, DateTime.Now, "NOTAG", DhDbLogTagPostFix.Geen, DhDbLogSeverity.Error_Algemeen, null, Exc.Message + ExcInfo);
        }

        // While tab-separated logging is active, the record goes once to the tab file without
        // buffering. All logging is then forced to the default file and SwitchLog(null) closes the
        // tab file. Nothing in this class clears the force flag again.
        if (DhDbLog.LogNaarTabGescheidenFile)
        {
          BasisLogMessage(LogMeldingData, DhDbLogBufferAfhandeling.NietBufferen);
          DhDbLog.LogNaarPuntkommaGescheidenFile = true;
          DhDbLog.AlleLoggingNaarDefaultFileForceren = true;
          SwitchLog(null, false);
        }
        BasisLogMessage(LogMeldingData, DhDbLogBufferAfhandeling.Flush);
        if (Exc == null)
        {
          return;
        }
        if (Exc.StackTrace != null)
        {
          // Lines are split on '\n', and Trim removes the trailing '\r' and the indentation.
          string[] StackItems = Exc.StackTrace.Split(new char[] { '\n' });
          for (int i = 0; i < StackItems.Length; i++)
          {
            DhDbLogMeldingData FormattedLogMeldingData = LogMeldingData.ShallowCopy();
            FormattedLogMeldingData.LogMessage = StackItems[i].Trim();
            // Adding 3 (Stacktrace minus Geen) turns each postfix into its stack-trace variant:
            // Geen gives Stacktrace "+", Herhaal gives HerhaalEnStacktrace "-+", Vervolg gives
            // VervolgEnStacktrace ">+".
            FormattedLogMeldingData.LogTagPostFixEnum += LogTagPostFixIncrementVoorStacktrace;
            BasisLogMessage(FormattedLogMeldingData, DhDbLogBufferAfhandeling.Bufferen);
          }
        }
        if (Exc.Source != null)
        {
          DhDbLogMeldingData FormattedLogMeldingData = LogMeldingData.ShallowCopy();
          FormattedLogMeldingData.LogMessage = "SRC=" + Exc.Source;
          BasisLogMessage(FormattedLogMeldingData, DhDbLogBufferAfhandeling.Bufferen);
        }
        if (Exc.TargetSite != null)
        {
          DhDbLogMeldingData FormattedLogMeldingData = LogMeldingData.ShallowCopy();
          FormattedLogMeldingData.LogMessage = "TGS=" + Exc.TargetSite.ToString();
          BasisLogMessage(FormattedLogMeldingData, DhDbLogBufferAfhandeling.Bufferen);
        }
        if (Exc.Data != null)
        {
          foreach (DictionaryEntry MapEntry in Exc.Data)
          {
            DhDbLogMeldingData FormattedLogMeldingData = LogMeldingData.ShallowCopy();
            FormattedLogMeldingData.LogMessage = "DAT=" + MapEntry.Key.ToString() + "|" + MapEntry.Value.ToString();
            BasisLogMessage(FormattedLogMeldingData, DhDbLogBufferAfhandeling.Bufferen);
          }
        }
      }
    }

    /// <summary>
    /// Interne method
    /// </summary>
    public static void DumpLogBuffer(string Tag)
    {
      lock (LOCK_OBJECT)
      {
        // de melding
        string StringFragmentZinsdeel;
        // Outside buffering mode there is nothing to dump, and the message says why, using the
        // current mode.
        if (LogModus == DhDbLogModus.Bufferend)
        {
          StringFragmentZinsdeel = null;
        }
        else
        {
          StringFragmentZinsdeel = "is niet mogelijk want ";
        }
        DhDbLogMeldingData LogMeldingData = new DhDbLogMeldingData(DhDbLogKind.T, DateTime.Now, "COMLOG_DMPLOGBUF_MSG", DhDbLogTagPostFix.Geen, DhDbLogSeverity.Trace01, null, "Opdracht voor dumpen logbuffer: [" + Tag + "], " + StringFragmentZinsdeel + "huidige LogModus=" + LogModus.ToString());

        // The tab-file handover happens here only in buffering mode, unlike LogException, which
        // always does it.
        if (DhDbLog.LogNaarTabGescheidenFile && (LogModus == DhDbLog.DhDbLogModus.Bufferend))
        {
          BasisLogMessage(LogMeldingData, DhDbLogBufferAfhandeling.NietBufferen);
          DhDbLog.LogNaarPuntkommaGescheidenFile = true;
          DhDbLog.AlleLoggingNaarDefaultFileForceren = true;
          SwitchLog(null, false);
        }
        // Flush replays and clears the ring buffer when in buffering mode, then starts the
        // temporary unfiltered period.
        BasisLogMessage(LogMeldingData, DhDbLogBufferAfhandeling.Flush);
      }
    }

    /// <summary>
    /// Interne method
    /// </summary>
    public static void WisLogBuffer(bool Silent)
    {
      lock (LOCK_OBJECT)
      {
        // Only buffering mode has a buffer; in other modes the call does nothing.
        if (LogModus == DhDbLogModus.Bufferend)
        {
          LogAssert(LogBuffer != null, "COMLOG_WSLGBUF_LGBUFNL1");

          int AantPopped;
          // An empty slot at the write position means the buffer has not wrapped, so it holds
          // LogBufferNextPtr records; a filled slot means all slots are in use. For example, size
          // 1000 with pointer 250 and slot 250 empty gives 250, while pointer 10 with slot 10
          // filled gives 1000.
          if (LogBuffer[LogBufferNextPtr] == null)
          {
            if (LogBufferNextPtr == 0)
            {
              AantPopped = 0;
            }
            else
            {
              AantPopped = (int)LogBufferNextPtr;
            }
          }
          else
          {
            AantPopped = LogBuffer.Length;
          }

          // Silent is used by the flush in BasisLogMessage, which has already written the records
          // it clears here.
          if (!Silent)
          {
            DhDbLog.LogTrace("COMLOG_WSLGBUF_LGBUFCLR", DhDbLogSeverity.Trace01, "LogBuffer gewist, " + AantPopped.ToString() + " meldingen verloren");
          }
          if (AantPopped != 0)
          {
            Array.Clear(LogBuffer, 0, AantPopped);
            LogBufferNextPtr = 0;
          }
        }
      }
    }

    /// <summary>
    /// Callback voor gelogde waarschuwingen, fouten, asserties en exceptions
    /// </summary>
    public static DhDbLogMeldingCallback LogMeldingCallback
    {
      // Write-only. The callback receives only records of kind W, E, A or S that pass filtering;
      // trace records and buffer banners never reach it.
      set
      {
        lock (LOCK_OBJECT)
        {
          // The change is traced only while a file is open, for example "null naar not-null" when
          // the first callback is installed.
          if (mLogFileOpen)
          {
            string LogMeldingenCallbackPasNog = null;
            string LogMeldingenCallbackZetAl = null;
            if (mLogMeldingCallback != null)
            {
              LogMeldingenCallbackPasNog = "not-";
            }
            if (value != null)
            {
              LogMeldingenCallbackZetAl = "not-";
            }
            DhDbLog.LogTrace("COMLOG_LMCLLBCK_ZET", DhDbLogSeverity.Trace01, "Zet LogMelding-Callback: " + LogMeldingenCallbackPasNog + "null naar " + LogMeldingenCallbackZetAl + "null");
          }
          mLogMeldingCallback = value;
        }
      }
    }

    /// <summary>
    /// Interne method
    /// </summary>
    public static string ThreadTag
    {
      get { return (mThreadTag); }
      set
      {
        // The tag is per thread and the setter takes no lock. Traces are written only when a file
        // is open and DhDbGlobals asks for thread logging.
        bool ThreadLoggingResult = (mLogFileOpen ? DhDbGlobals.ThreadLoggingResult : false);
        if (ThreadIdStr == null)
        {
          // A thread that has not logged yet first gets its encoded id string. An empty value then
          // leaves the id string as the thread's log name, while a non-empty value replaces it.
          BepaalThreadIdStr();
          if (String.IsNullOrEmpty(value))
          {
            mThreadTag = null;
            ThreadTagOfIdStr = ThreadIdStr;
            if (ThreadLoggingResult)
            {
              DhDbLog.LogTrace("COMLOG_THREADTAG_VERSWISLG", DhDbLogSeverity.Trace01, "Wis lege ThreadTag, ThreadIdStr=[" + ThreadIdStr + "] voor verse thread, id=" + ThreadId.ToString() + ",in log=[" + ThreadTagOfIdStr + "]");
            }
          }
          else
          {
            mThreadTag = value;
            ThreadTagOfIdStr = mThreadTag;
            if (ThreadLoggingResult)
            {
              DhDbLog.LogTrace("COMLOG_THREADTAG_VERSZETLG", DhDbLogSeverity.Trace01, "Zet lege ThreadTag=[" + mThreadTag + "], ThreadIdStr=[" + ThreadIdStr + "] voor verse thread, id=" + ThreadId.ToString() + ",in log=[" + ThreadTagOfIdStr + "]");
            }
          }
        }
        else
        {
          string LogBesteMsg = null;
          // Known thread. The five cases: no tag to no tag, no tag to a tag, a tag cleared, the
          // same tag again, a tag changed. In cases 2 and 5 the trace is written before the
          // assignment, so it still carries the old name.
          if (mThreadTag == null)
          {
            if (String.IsNullOrEmpty(value))
            {
              // case 1, wissen onnodig
              if (ThreadLoggingResult)
              {
                DhDbLog.LogTrace("COMLOG_THREADTAG_BKNDWISLG", DhDbLogSeverity.Trace01, "Wis lege ThreadTag, ThreadIdStr=[" + ThreadIdStr + "] voor bekende thread, id=" + ThreadId.ToString() + ",in log=[" + ThreadTagOfIdStr + "]");
              }
            }
            else
            {
              // case 2, wijzigen
              if (ThreadLoggingResult)
              {
                LogBesteMsg = "Zet lege ThreadTag=[" + value + "], ThreadIdStr=[" + ThreadIdStr + "] voor bekende thread, id=" + ThreadId.ToString() + "in log=[" + value + "]";
                DhDbLog.LogTrace("COMLOG_THREADTAG_BKNDZETLG", DhDbLogSeverity.Trace01, LogBesteMsg);
              }
              ThreadTagOfIdStr = mThreadTag = value;
            }
          }
          else if (String.IsNullOrEmpty(value))
          {
            // case 3, wissen nodig
            if (ThreadLoggingResult)
            {
              LogBesteMsg = "Wis actieve ThreadTag [" + mThreadTag + "], ThreadIdStr=[" + ThreadIdStr + "] voor bekende thread, id=" + ThreadId.ToString() + ",in log=[" + ThreadIdStr + "]";
              DhDbLog.LogTrace("COMLOG_THREADTAG_BKNDWISACT", DhDbLogSeverity.Trace01, LogBesteMsg);
            }
            mThreadTag = null;
            ThreadTagOfIdStr = ThreadIdStr;
          }
          else if (value == mThreadTag)
          {
            // case 4, ongewijzigd
            if (ThreadLoggingResult)
            {
              DhDbLog.LogTrace("COMLOG_THREADTAG_BKNDZETSAME", DhDbLogSeverity.Trace01, "Zet ThreadTag ongewijzigd [" + mThreadTag + "], ThreadIdStr=[" + ThreadIdStr + "] voor bekende thread, id=" + ThreadId.ToString() + ",in log=[" + ThreadTagOfIdStr + "]");
            }
          }
          else
          {
            // case 5, wijzigen
            if (ThreadLoggingResult)
            {
              LogBesteMsg = "Zet actieve ThreadTag [" + mThreadTag + "]=>[" + value + "], ThreadIdStr=[" + ThreadIdStr + "] voor bekende thread, id=" + ThreadId.ToString() + ",in log=[" + value + "]";
              DhDbLog.LogTrace("COMLOG_THREADTAG_BKNDZETDIFF", DhDbLogSeverity.Trace01, LogBesteMsg);
            }
            ThreadTagOfIdStr = mThreadTag = value;
          }

          // Cases 2, 3 and 5 log the same text again after the change, so this copy carries the
          // thread's new log name.
          if (ThreadLoggingResult && (LogBesteMsg != null))
          {
            DhDbLog.LogTrace("COMLOG_THREADTAG_HERHAAL", DhDbLogSeverity.Trace01, LogBesteMsg);
          }
        }
      }
    }

    /// <summary>
    /// Interne method
    /// </summary>
    public static DhDbLogSeverity CurTraceLevel
    {
      get { return (mCurTraceLevel); }
      set
      {
        // Setting a level changes the log mode. TraceMax writes everything without a buffer. A
        // lower level starts buffering, or only filtering when the buffer size is 0.
        lock (LOCK_OBJECT)
        {
          DhDbLogSeverity OudeTraceLevel = value;
          if ((byte)OudeTraceLevel + 1 == 21)
          {
            value = DhDbLogSeverity.TraceMax;
          }
          if (mCurTraceLevel != value)
          {
            // The lock is on by default (mTraceLevelLocked starts true), so TraceLevelLock must be
            // cleared before any change takes effect. A refused change leaves mTraceLevelIsGezet
            // unchanged.
            if (mTraceLevelLocked)
            {
              DhDbLog.LogTrace("COMLOG_TRALEV_LOCK", DhDbLogSeverity.Trace01, "Tracelevel is gelocked, niet gewijzigd van " + mCurTraceLevel.ToString() + " naar " + value.ToString());
              return;
            }

            // bounds checking
            if (value >= DhDbLogSeverity.Trace01 && value <= DhDbLogSeverity.TraceMax)
            {
              string LogBesteMsg = "Tracelevel gewijzigd van " + mCurTraceLevel.ToString() + " naar " + value.ToString();
              mCurTraceLevel = value;
              mTraceLevelIsGezet = true;

              if (value == DhDbLogSeverity.TraceMax)
              {
                // NAAR MAX, NOOIT BUFFEREN, ALTIJD ALLES LOGGEN
                DhDbLog.LogTrace("COMLOG_TRALEV_OK1", DhDbLogSeverity.Trace01, LogBesteMsg + ", print alle logging");
                // Dropping the buffer here discards records not yet dumped.
                LogModus = DhDbLogModus.FlushendContinu;
                LogBuffer = null;
                LogBufferNextPtr = 0;
              }
              else
              {
                // A buffer is allocated only when coming from continuous mode. From buffering or
                // filtered mode the level changes but the mode stays as it is.
                if (LogModus == DhDbLogModus.FlushendContinu)
                {
                  DhDbLog.LogAssert(DhDbLog.LogBuffer == null, "COMLOG_TRALEV_LGBUFNUL");

                  if (mLogBufferSize == 0)
                  {
                    DhDbLog.LogTrace("COMLOG_TRALEV_OK2", DhDbLogSeverity.Trace01, LogBesteMsg + ", geen buffering van logging");
                    LogModus = DhDbLogModus.Gefilterd;
                  }
                  else
                  {
                    DhDbLog.LogTrace("COMLOG_TRALEV_OK3", DhDbLogSeverity.Trace01, LogBesteMsg + ", met buffering van logging");
                    LogModus = DhDbLogModus.Bufferend;
                    LogBuffer = new DhDbLogMeldingData[(int)mLogBufferSize];
                    LogBufferNextPtr = 0;
                  }
                }
                else
                {
                  DhDbLog.LogTrace("COMLOG_TRALEV_OK3", DhDbLogSeverity.Trace01, LogBesteMsg + ", LogModus ongewijzigd");
                }
              }
            }
            else
            {
              throw new DhDbException("COMLOG_TRALEV_NOK", DhDbLogSeverity.Error_ProgFout, "Onbekend tracelevel aangevraagd: " + value.ToString());
            }
          }
          // Setting the current value again still marks the level as set.
          mTraceLevelIsGezet = true;
        }
      }
    }

    internal static bool TraceLevelIsGezet
    {
      get { return (mTraceLevelIsGezet); }
    }

    /// <summary>
    /// Interne method
    /// </summary>
    public static UInt32 LogBufferSize
    {
      get { return (mLogBufferSize); }
      // The size can change only in continuous mode, when no buffer exists. The new size is used
      // when CurTraceLevel next leaves TraceMax, and a size of 0 selects filtered mode without a
      // buffer.
      set
      {
        lock (LOCK_OBJECT)
        {
          if (mLogBufferSize != value)
          {
            if (LogModus != DhDbLogModus.FlushendContinu)
            {
              DhDbLog.LogTrace("COMLOG_LBUFSIZ_MODUS", DhDbLogSeverity.Trace01, "Tracelevel is niet max, LogBufferSize niet gewijzigd van " + mLogBufferSize.ToString() + " naar " + value.ToString());
              return;
            }
            DhDbLog.LogTrace("COMLOG_LBUFSIZ_MODUS", DhDbLogSeverity.Trace01, "LogBufferSize gewijzigd van " + mLogBufferSize.ToString() + " naar " + value.ToString());
            mLogBufferSize = value;
          }
        }
      }
    }

    /// <summary>
    /// Locking blocks every later CurTraceLevel change until the lock is cleared; each change of
    /// the lock is traced.
    /// </summary>
    internal static bool TraceLevelLock
    {
      get { return (mTraceLevelLocked); }
      set
      {
        lock (LOCK_OBJECT)
        {
          DhDbLog.LogTrace("COMLOG_TRALEVLCK_LOCK", DhDbLogSeverity.Trace01, "TraceLevelLock gewijzigd van " + mTraceLevelLocked.ToString() + " naar " + value.ToString());
          mTraceLevelLocked = value;
        }
      }
    }
    #endregion HET ECHTE WERK: LOGGING NAAR FILE, DB en TABEL met PARAMETERS

    #region BULKFILE LOGGING
    /// <summary>
    /// Interne method
    /// </summary>
    public static void LogBulkFileTiming(
      LogBulkFileTimingActie Actie,
      string ActieParameters,
      DateTime StartTijd,
      TimeSpan DeltaTijd,
      string FilePad,
      string ExtraPad = null,
      Int64 OrgFileSize = -1)
    {
      Int64 OrgFileSizeSub;
      // A negative size means unknown, and the file's size is read from disk.
      if (OrgFileSize >= 0)
      {
        OrgFileSizeSub = OrgFileSize;
      }
      else
      {
        OrgFileSizeSub = DhDbFiler.GetFileSize(FilePad);
      }

      string DriveLetter;
      // The location code is the first character of FilePad, plus the first character of ExtraPad
      // when given: "C:\a" with "D:\b" gives "CD".
      if (String.IsNullOrEmpty(ExtraPad))
      {
        DriveLetter = FilePad[0].ToString();
      }
      else
      {
        DriveLetter = FilePad[0].ToString() + ExtraPad[0];
      }
      DhDbLog.LogBulkFileTiming(Actie, ActieParameters, StartTijd, DeltaTijd, DriveLetter, OrgFileSizeSub);
    }

    /// <summary>
    /// Interne method
    /// </summary>
    public static void LogBulkFileTiming(
      LogBulkFileTimingActie Actie,
      string ActieParameters,
      DateTime StartTijd,
      TimeSpan DeltaTijd,
      string DriveLetter,
      Int64 Size)
    {
      Int64 VanafSize;
      // Each action has its own minimum size in DhDbGlobals; smaller operations are not recorded.
      switch (Actie)
      {
        case LogBulkFileTimingActie.LeesSsceDatabaseIn:
        case LogBulkFileTimingActie.PreParseSsceDatabase:
        case LogBulkFileTimingActie.CopyNetwerkSsceDatabaseNaarLokaal:
        case LogBulkFileTimingActie.CompactSsceDatabase:
        case LogBulkFileTimingActie.MaakSsceDatabase:
        case LogBulkFileTimingActie.MaakDbPartitieDump:
          VanafSize = DhDbGlobals.LOG_BULK_FILE_TIMING_SIZE_SSCE_DB;
          break;
        case LogBulkFileTimingActie.LeesCBinFileIn:
        case LogBulkFileTimingActie.UpdateCBinfile:
        case LogBulkFileTimingActie.MaakCBinFile:
        case LogBulkFileTimingActie.MaakDBinFile:
          VanafSize = DhDbGlobals.LOG_BULK_FILE_TIMING_SIZE_C_BINFILE;
          break;
        case LogBulkFileTimingActie.OpenStorageFile:
          VanafSize = DhDbGlobals.LOG_BULK_FILE_TIMING_SIZE_STORAGE_FILE;
          break;
        default:
          DhDbLog.LogAssert(false, "COMLOG_LGBLKFLTIM_ACTIEX");
          VanafSize = 0;
          break;
      }

      // VanafSize is in MB
      VanafSize *= 1000000;
      if (Size < VanafSize)
      {
        return;
      }

      int Jaar = StartTijd.Year;
      string LogFileTitel = Jaar.ToString() + "_BULKFILELOG";
      // The duration is stored in tenths of a second, rounded: 12,345 ms gives 123 and 12,360 ms
      // gives 124.
      int DeltaMsecs = (int)((DeltaTijd.TotalMilliseconds / 100) + 0.5);
      Int64 SizeInMb = 1000000;
      SizeInMb = DhDbTools.LongDelingPosRound(Size, SizeInMb);
      // A tab-separated row goes to <year>_BULKFILELOG.txt in the log directory, tried 4 times
      // with 100 ms pauses. The retry file is allowed, and failure is logged, not thrown. The n0
      // format adds the culture's thousands separators.
      DhDbLog.SchrijfRegelNaarLockedFile(
        "" + ((int)Actie).ToString()
        + "\t" + ActieParameters
        + "\t" + StartTijd.Month.ToString()
        + "\t" + StartTijd.Day.ToString()
        + "\t" + StartTijd.Hour.ToString()
        + "\t" + StartTijd.Minute.ToString()
        + "\t" + DeltaMsecs.ToString("n0")
        + "\t" + DriveLetter
        + "\t" + SizeInMb.ToString("n0")
        , null
        , LogFileTitel
        , 4
        , DELAYMSEC_BIJ_BULKFILE_LOGGING_SINGLEWRITER
        , true
        , false);
    }

    /// <summary>
    /// Schrijft een regel naar een file die door meerdere processen gedeeld kan worden
    /// </summary>
    public static void SchrijfRegelNaarLockedFile(
      string Message,
      string Dirpad,
      string FileNaam,
      int MaxTry,
      int SlaapTijd,
      bool UseRetryFile,
      bool ExceptionBijFalen)
    {
      // Appends one line to a file that several processes may use. The file is opened with
      // FileShare.Read, so only one writer holds it at a time and others retry until MaxTry is
      // reached.
      lock (LOCK_OBJECT)
      {
        if (Dirpad == null)
        {
          // A null directory means the current log directory.
          Dirpad = mLogFilePad;
        }
        string FilePadZonderExtensie = DhDbFiler.PathCombine(Dirpad, FileNaam);
        FileStream LocalFileStream = MaakSingleWriterFileStream(FilePadZonderExtensie + LOGFILE_EXTENSIE, MaxTry, SlaapTijd, UseRetryFile);
        // If the main file stays locked, the same name with _retry.txt is tried, this time without
        // another fallback.
        if ((LocalFileStream == null) && UseRetryFile)
        {
          LocalFileStream = MaakSingleWriterFileStream(FilePadZonderExtensie + LOGFILERETRYEXTENSIE, MaxTry, SlaapTijd, false);
        }

        if (LocalFileStream == null)
        {
          string FoutMsg = "Kan message [" + Message + "] niet schrijven, openen file faalt: [" + FilePadZonderExtensie + "]";
          if (ExceptionBijFalen)
          {
            throw new DhDbException("COMLOG_SRNLCKFIL_FILOPN1", DhDbLogSeverity.Error_FileFout, FoutMsg);
          }
          DhDbLog.LogError("COMLOG_SRNLCKFIL_FILOPN2", DhDbLogSeverity.Error_FileFout, FoutMsg);
          return;
        }

        StreamWriter LocalSW = null;
        try
        {
          // The line is written with Encoding.Default, not the UTF-8 of the permanent log.
          LocalSW = new StreamWriter(LocalFileStream, Encoding.Default);
          LocalSW.WriteLine(Message);
        }
        catch (Exception Exc)
        {
          string FoutMsg = "Kan message [" + Message + "] niet schrijven naar file [" + FilePadZonderExtensie + "]";
          DhDbException SchrijfExc = new DhDbException("COMLOG_SRNLCKFIL_FILWRI1", DhDbLogSeverity.Error_FileFout, FoutMsg, Exc);
          // A write error is thrown only when ExceptionBijFalen is true; otherwise it is dropped.
          // The finally block still closes the file.
          if (ExceptionBijFalen)
          {
            throw SchrijfExc;
          }
        }
        finally
        {
          if (LocalSW != null)
          {
            LocalSW.Close();
          }
          LocalFileStream.Close();
        }
      }
    }
    #endregion BULKFILE LOGGING

    #region LOGGINGREGELS: FILE, DB, TABEL

    /// <summary>
    /// Encodes ManagedThreadId in a mixed base, least significant digit first. The first character
    /// uses only the first 87 of the 90 characters, so '+', '-' and '=' never start the string.
    /// Later characters use all 90.
    /// </summary>
    private static void BepaalThreadIdStr()
    {
      const string THREADID_TEKENS = "0123456789ABCDEFGHIJKLMNOPQRSTUVWXYZabcdefghijklmnopqrstuvwxyz()<>[]{}!#$%&*,./:?@\\^_|~+-=";
      uint Grondtal = (uint)THREADID_TEKENS.Length;
      // het eerste teken gebruikt de laatste 3 tekens niet
      uint HuidigGrondtal = Grondtal - 3;
      // Example: id 100 gives 100 % 87 = 13, character 'D', and a remainder of 1, character '1',
      // so the result is "D1"; id 5 gives "5".
      ThreadId = Thread.CurrentThread.ManagedThreadId;
      uint Rest = (uint)ThreadId;
      string LocalIdStr = null;
      do
      {
        int TekenIdx = (int)(Rest % HuidigGrondtal);
        LocalIdStr = LocalIdStr + THREADID_TEKENS[TekenIdx];
        Rest = Rest / HuidigGrondtal;
        HuidigGrondtal = Grondtal;
      }
      while (Rest != 0);
      ThreadIdStr = LocalIdStr;
    }

    /// <summary>
    /// Writes one record to the chosen outputs. The semicolon line goes to the permanent file, the
    /// callback is invoked when asked, and the tab-separated line goes to the tab file unless
    /// output is forced to the default file.
    /// </summary>
    private static void BasisLogMessageSub(DhDbLogMeldingData LogMeldingData, bool GebruikLogMeldingenCallback)
    {
      // Forcing to the default file happens for all records, or, while
      // ProblemenLoggingTijdelijkNaarDefaultFileForceren is set, for every kind except T and W.
      bool NaarDefaultFileForceren = AlleLoggingNaarDefaultFileForceren
        || (ProblemenLoggingTijdelijkNaarDefaultFileForceren
            && (LogMeldingData.LogKind != DhDbLogKind.T)
            && (LogMeldingData.LogKind != DhDbLogKind.W));
      bool NaarPuntkommaFile = LogNaarPuntkommaGescheidenFile || NaarDefaultFileForceren;

      if (NaarPuntkommaFile || GebruikLogMeldingenCallback)
      {
        string TagPostFixStr = LogMeldingData.LogTagPostFixEnum2String();
        if (NaarPuntkommaFile)
        {
          // The formatted time is cached, so records sharing one DateTime value format it only
          // once.
          if (LogMeldingData.LogTimeDT != CurLogTimeDT)
          {
            CurLogTimeDT = LogMeldingData.LogTimeDT;
            CurLogTimeStr = LogTimeString(CurLogTimeDT);
          }
          string RegelNummerStr = null;
          if (NORMALE_LOGFILE_MET_REGELNUMMER)
          {
            RegelNummerStr = LogMeldingData.RegelNummer.ToString() + ";";
          }
          // Line layout: kind;thread;[line nr;]time;tag+postfix;SEV_severity;context;message, for
          // example "T;D1;10:15:02.123;TAG-;SEV_Trace01;;text" on the start day.
          BasisLogMsgToDatedFile(
            LogMeldingData.LogKind.ToString()
            + ";" + LogMeldingData.LogThreadTagOfIdStr
            + ";" + RegelNummerStr + CurLogTimeStr
            + ";" + LogMeldingData.LogTag + TagPostFixStr
            + ";SEV_" + LogMeldingData.LogSeverity.ToString()
            + ";" + LogMeldingData.Context
            + ";" + LogMeldingData.LogMessage);
        }
        if (GebruikLogMeldingenCallback)
        {
          DhDbLogMeldingInfo LogMeldingInfo = new DhDbLogMeldingInfo(
            LogMeldingData.LogKind,
            LogMeldingData.LogThreadTagOfIdStr,
            LogMeldingData.RegelNummer,
            CurLogTimeDT,
            LogMeldingData.LogTag,
            TagPostFixStr,
            LogMeldingData.LogSeverity,
            LogMeldingData.Context,
            LogMeldingData.LogMessage);
          // The callback runs inside LOCK_OBJECT, on the logging thread.
          mLogMeldingCallback(LogMeldingInfo);
        }
      }

      if (LogNaarTabGescheidenFile && !NaarDefaultFileForceren)
      {
        if (LogNaarTabGescheidenFileIsExcelFile)
        {
          string ExcelTitel = TabGescheidenLogFileTitle;
          try
          {
            ProblemenLoggingTijdelijkNaarDefaultFileForceren = true;
            if (TABGESCHEIDEN_LOGFILE_MET_TIMESTAMP)
            {
              if (LogMeldingData.LogTimeDT != CurLogTimeDT)
              {
                CurLogTimeDT = LogMeldingData.LogTimeDT;
                CurLogTimeStr = LogTimeString(CurLogTimeDT);
              }
            }
            ProblemenLoggingTijdelijkNaarDefaultFileForceren = false;
          }
          catch (Exception Exc)
          {
            LogNaarPuntkommaGescheidenFile = true;
            LogNaarTabGescheidenFile = false;
            throw new DhDbException("COMLOG_BSLGMSGS_LOGERR", DhDbLogSeverity.Error_Algemeen, "Kan niet loggen naar Excel-LogFile: " + ExcelTitel + " Message: " + LogMeldingData.LogTag + " " + LogMeldingData.Context + " " + LogMeldingData.LogMessage, Exc);
          }
          LogExcelFileRegelNr++;
          return;
        }

        string TijdStr;
        if (TABGESCHEIDEN_LOGFILE_MET_TIMESTAMP)
        {
          if (LogMeldingData.LogTimeDT != CurLogTimeDT)
          {
            CurLogTimeDT = LogMeldingData.LogTimeDT;
            CurLogTimeStr = LogTimeString(CurLogTimeDT);
          }
          TijdStr = CurLogTimeStr + "\t";
        }
        else
        {
          TijdStr = null;
        }
        string ThreadStr;
        if (TABGESCHEIDEN_LOGFILE_MET_THREADSTR)
        {
          ThreadStr = LogMeldingData.LogThreadTagOfIdStr + "\t";
        }
        else
        {
          ThreadStr = null;
        }
        string SeverityStr;
        if (TABGESCHEIDEN_LOGFILE_MET_LOGSEVERITY)
        {
          SeverityStr = "SEV_" + LogMeldingData.LogSeverity.ToString() + "\t";
        }
        else
        {
          SeverityStr = null;
        }
        string RegelNummerStr;
        if (TABGESCHEIDEN_LOGFILE_MET_REGELNUMMER)
        {
          RegelNummerStr = LogMeldingData.RegelNummer.ToString() + "\t";
        }
        else
        {
          RegelNummerStr = null;
        }
        // With the default flags (line number only) a tab line reads kind, line number,
        // tag+postfix, context and then a space before the message, all separated by tabs.
        BasisLogMsgToTabGescheidenLogFile(
          LogMeldingData.LogKind.ToString()
          + "\t" + ThreadStr + RegelNummerStr + TijdStr
          + LogMeldingData.LogTag + LogMeldingData.LogTagPostFixEnum2String()
          + "\t" + SeverityStr + LogMeldingData.Context
          + "\t " + LogMeldingData.LogMessage);
      }
    }

    /// <summary>
    /// Central entry for every record. It numbers the record and stores it in the ring buffer when
    /// buffering. It writes the record when the mode or level allows, and then handles a Flush
    /// request or the countdown of the temporary unfiltered period.
    /// </summary>
    private static void BasisLogMessage(DhDbLogMeldingData LogMeldingData, DhDbLogBufferAfhandeling LogBufferAfhandeling)
    {
      bool ThreadLoggingResult = false;
      if (ThreadTagOfIdStr == null)
      {
        if (ThreadIdStr == null)
        {
          ThreadLoggingResult = DhDbGlobals.ThreadLoggingResult;
          BepaalThreadIdStr();
        }
        ThreadTagOfIdStr = ThreadIdStr;
        // The record was built before the thread had an id string, so its captured thread string
        // is filled in here.
        LogMeldingData.LogThreadTagOfIdStr = ThreadTagOfIdStr;
      }

      lock (LOCK_OBJECT)
      {
        if (ThreadLoggingResult)
        {
          DhDbLog.LogTrace("COMLOG_BLOGMSG_ZETTHIDSTR", DhDbLogSeverity.Trace01, "Thread(TagOf)IdStr=[" + ThreadIdStr + "] voor verse thread, id=" + ThreadId.ToString());
        }

        // Line numbers start at 0: the counter starts at -1 and is advanced under the lock for
        // each record and banner.
        mRegelNummer++;
        LogMeldingData.RegelNummer = mRegelNummer;

        // eventueel in de ringbuffer zetten
        bool BufferWasLeeg = false;
        bool IsGebufferd = false;
        if (LogModus == DhDbLogModus.Bufferend)
        {
          // BufferWasLeeg is true only when nothing has ever been stored since the last clear.
          BufferWasLeeg = (LogBufferNextPtr == 0) && (LogBuffer[0] == null);
          IsGebufferd = (LogBufferAfhandeling != DhDbLogBufferAfhandeling.NietBufferen);
          if (IsGebufferd)
          {
            LogBuffer[LogBufferNextPtr] = LogMeldingData;
            LogBufferNextPtr++;
            // The pointer wraps to 0 at mLogBufferSize, so once full each new record overwrites
            // the oldest.
            if (LogBufferNextPtr == mLogBufferSize)
            {
              LogBufferNextPtr = 0;
            }
          }
        }

        // direct loggen?
        bool IsGelogd = (LogModus == DhDbLogModus.FlushendContinu)
          || (LogModus == DhDbLogModus.FlushendTijdelijk)
          || (LogMeldingData.LogKind != DhDbLogKind.T)
          || (LogMeldingData.LogSeverity <= mCurTraceLevel);
        if (IsGelogd)
        {
          bool GebruikLogMeldingenCallback = false;
          if (mLogMeldingCallback != null)
          {
            DhDbLogKind LogKind = LogMeldingData.LogKind;
            if ((LogKind == DhDbLogKind.W) || (LogKind == DhDbLogKind.E) || (LogKind == DhDbLogKind.A) || (LogKind == DhDbLogKind.S))
            {
              GebruikLogMeldingenCallback = true;
            }
          }
          BasisLogMessageSub(LogMeldingData, GebruikLogMeldingenCallback);
        }

        if (LogModus == DhDbLogModus.Bufferend)
        {
          if (LogBufferAfhandeling == DhDbLogBufferAfhandeling.Flush)
          {
            // The buffer is replayed when it held records, or when the triggering record was
            // buffered but not written. If it already held records, the triggering record is
            // replayed with them even when it was written just above.
            if (!BufferWasLeeg || (!IsGelogd && IsGebufferd))
            {
              string ScheidingsStr = String.Empty.PadRight(100, '=');
              DhDbLogMeldingData StartMeldingData = new DhDbLogMeldingData(DhDbLogKind.B, DateTime.Now, "COMLOG_BLOGMSG_FLSHSTRT", DhDbLogTagPostFix.Geen, DhDbLogSeverity.Trace01, null, "Start flush van LogBuffer " + ScheidingsStr);
              mRegelNummer++;
              StartMeldingData.RegelNummer = mRegelNummer;
              BasisLogMessageSub(StartMeldingData, false);

              if (LogBuffer == null)
              {
                DhDbException.ThrowException(false, "COMLOG_BLOGMSG_FLSHBFNLL", DhDbLogSeverity.Error_ProgFout, "LogBuffer is null");
              }

              // Buffered records are older than the last formatted time, so the day-counter state
              // is reset. LogTimeString then recomputes the day prefix for the replayed times.
              DagGrens = EERSTE_DAG_GRENS;
              DagTellerStr = null;

              // eerst het oudste deel van de ringbuffer
              if (LogBuffer[LogBufferNextPtr] != null)
              {
                for (int i = (int)LogBufferNextPtr; i < mLogBufferSize; i++)
                {
                  BasisLogMessageSub(LogBuffer[i], false);
                }
              }
              for (int i = 0; i < LogBufferNextPtr; i++)
              {
                BasisLogMessageSub(LogBuffer[i], false);
              }
              WisLogBuffer(true);

              DhDbLogMeldingData EindMeldingData = new DhDbLogMeldingData(DhDbLogKind.B, DateTime.Now, "COMLOG_BLOGMSG_FLSHEIND", DhDbLogTagPostFix.Geen, DhDbLogSeverity.Trace01, null, "Einde flush van LogBuffer, tijdelijk alle logging printen " + ScheidingsStr);
              mRegelNummer++;
              EindMeldingData.RegelNummer = mRegelNummer;
              BasisLogMessageSub(EindMeldingData, false);
            }
            else
            {
              DhDbLogMeldingData LeegMeldingData = new DhDbLogMeldingData(DhDbLogKind.B, DateTime.Now, "COMLOG_BLOGMSG_EMPFLSH", DhDbLogTagPostFix.Geen, DhDbLogSeverity.Trace01, null, "LogBuffer was leeg, tijdelijk alle logging printen");
              mRegelNummer++;
              LeegMeldingData.RegelNummer = mRegelNummer;
              BasisLogMessageSub(LeegMeldingData, false);
              // The buffer was empty and the triggering record was just written, so its buffered
              // copy in slot 0 is removed to keep it from being replayed later.
              if (IsGebufferd)
              {
                LogBuffer[0] = null;
                LogBufferNextPtr = 0;
              }
            }
            // After a flush, everything is written unfiltered for at least 100 more records and 2
            // minutes before buffering resumes.
            LogModus = DhDbLogModus.FlushendTijdelijk;
            FlushendTijdelijkMeldingenCountdown = FlushendTijdelijkMeldingenCountdownGroot;
            FlushendTijdelijkEindTijd = DateTime.Now + FlushendTijdelijkTijdsduurGroot;
          }
        }
        else if (LogModus == DhDbLogModus.FlushendTijdelijk)
        {
          // Another Flush during the unfiltered period only restarts it from this record's time;
          // no banner is written.
          if (LogBufferAfhandeling == DhDbLogBufferAfhandeling.Flush)
          {
            FlushendTijdelijkMeldingenCountdown = FlushendTijdelijkMeldingenCountdownGroot;
            FlushendTijdelijkEindTijd = LogMeldingData.LogTimeDT + FlushendTijdelijkTijdsduurGroot;
            return;
          }

          FlushendTijdelijkMeldingenCountdown--;
          if (FlushendTijdelijkMeldingenCountdown <= 0)
          {
            // When the count runs out but the time window is still open, the count restarts at 10
            // and the time is checked again. For example, with a flush at time T, buffering
            // resumes with the first record after T + 2 min.
            if (LogMeldingData.LogTimeDT > FlushendTijdelijkEindTijd)
            {
              DhDbLogMeldingData TerugMeldingData = new DhDbLogMeldingData(DhDbLogKind.B, DateTime.Now, "COMLOG_BLOGMSG_FLSHTEIND", DhDbLogTagPostFix.Geen, DhDbLogSeverity.Trace01, null, "Einde tijdelijk alle logging printen, nu weer logging bufferen");
              mRegelNummer++;
              TerugMeldingData.RegelNummer = mRegelNummer;
              BasisLogMessageSub(TerugMeldingData, false);
              // The buffer was cleared at the flush and records are not buffered in this mode, so
              // resetting the pointer is enough.
              LogBufferNextPtr = 0;
              LogModus = DhDbLogModus.Bufferend;
            }
            else
            {
              FlushendTijdelijkMeldingenCountdown = FlushendTijdelijkMeldingenCountdownMicro;
            }
          }

          // VerlengFlushen keeps the period open for at least 20 more records and 1 minute from
          // this record's time, and never shortens it.
          if ((LogModus == DhDbLogModus.FlushendTijdelijk) && (LogBufferAfhandeling == DhDbLogBufferAfhandeling.VerlengFlushen))
          {
            if (FlushendTijdelijkMeldingenCountdownKlein > FlushendTijdelijkMeldingenCountdown)
            {
              FlushendTijdelijkMeldingenCountdown = FlushendTijdelijkMeldingenCountdownKlein;
            }
            DateTime NieuweEindTijd = LogMeldingData.LogTimeDT + FlushendTijdelijkTijdsduurKlein;
            if (NieuweEindTijd > FlushendTijdelijkEindTijd)
            {
              FlushendTijdelijkEindTijd = NieuweEindTijd;
            }
          }
        }
      }
    }

    private static string GeefDateEnTimeString()
    {
      DateTime Nu = DateTime.Now;
      // Format yyyyMMdd-HH:mm:ss.fff, used in the tab-switch traces and RETRYLOG lines.
      return (Nu.Year.ToString("D4") + Nu.Month.ToString("D2") + Nu.Day.ToString("D2") + "-" + Nu.ToString(TIMESTRING_FORMAT));
    }

    private static string VolledigLogFilePad(string Prefix, bool MagAlLoggen, bool VoorRetry)
    {
      string LogFileNaam = VolledigeLogFileNaam(Prefix, VoorRetry);
      string LogFilePad = null;
      try
      {
        // Path.Combine rejects invalid path characters; that error is routed through
        // ThrowException with the given MagAlLoggen.
        LogFilePad = Path.Combine(mLogFilePad, LogFileNaam);
      }
      catch (Exception Exc)
      {
        DhDbException.ThrowException(MagAlLoggen, "COMLOG_VLOGFLPD_LOGPAD", DhDbLogSeverity.Error_FileFout, "Error: kan pad logfile niet bepalen [" + mLogFilePad + "][" + LogFileNaam + "]", Exc);
      }
      return (LogFilePad);
    }

    private static string VolledigeLogFileNaam(string Prefix, bool VoorRetry)
    {
      string Extensie;
      if (VoorRetry)
      {
        Extensie = LOGFILERETRYEXTENSIE;
      }
      else
      {
        Extensie = LOGFILE_EXTENSIE;
      }
      // Prefix "4c05_4ik" with stem LOG_ABC gives 4c05_4ik_LOG_ABC.txt, or
      // 4c05_4ik_LOG_ABC_retry.txt for the retry file.
      return (Prefix + "_" + mLogFileStamNaam + Extensie);
    }

    /// <summary>
    /// Writes to the permanent file. If that fails, the line and the full chain of exception
    /// messages are appended to the retry file, which is opened and closed per line. An error on
    /// the retry file propagates.
    /// </summary>
    private static void BasisLogMsgToDatedFile(string Msg)
    {
      if (!mLogFileOpen)
      {
        throw new DhException("Error: Er is geen logfile geopend,COMLOG_BLMTDF_NOLOGFL,msg=[" + Msg + "]");
      }
      try
      {
        BasisLogMsgToFile(Msg, null, true);
      }
      catch (Exception Exc)
      {
        // naar de retry-logfile
        string ExcMsg = Exc.Message;
        for (Exception InnerExc = Exc.InnerException; InnerExc != null; InnerExc = InnerExc.InnerException)
        {
          ExcMsg = ExcMsg + "][" + InnerExc.Message;
        }
        BasisLogMsgToFile(Msg + "[" + ExcMsg + "]", mLogFilePadRetryCompleet, true);
        // The first switch to the retry file is also noted in RETRYLOG.txt under a random number
        // that identifies this process's lines.
        if (!RetryLoggingIsGeactiveerd)
        {
          RetryLoggingIsGeactiveerd = true;
          RetryLogRandomNummer = new Random().Next(1000000);
          LogRegelNaarRetryLog("Retry-Logging is geactiveerd");
        }
      }
    }

    /// <summary>
    /// Flusht de logfile
    /// </summary>
    public static void FlushLogFile()
    {
      lock (LOCK_OBJECT)
      {
        if (PuntkommaGescheidenLogSW != null)
        {
          PuntkommaGescheidenLogSW.Flush();
        }
      }
    }

    /// <summary>
    /// With a path, the file is opened for append, written and closed on each call; otherwise the
    /// shared permanent writer is used and flushed after every line. Any failure is rethrown as a
    /// DhException with COMLOG_BLMSTF_LOGERR and the original as inner exception.
    /// </summary>
    private static void BasisLogMsgToFile(string Msg, string PadNaam, bool BredeCharSet)
    {
      StreamWriter LocalSW = null;
      bool EigenFile = (PadNaam != null);
      try
      {
        if (EigenFile)
        {
          // BredeCharSet selects UTF-8; otherwise Encoding.Default is used, as for LOGtimers.txt.
          Encoding Codering = BredeCharSet ? LOGFILE_ENCODING : Encoding.Default;
          LocalSW = new StreamWriter(PadNaam, true, Codering);
        }
        else
        {
          LocalSW = PuntkommaGescheidenLogSW;
        }

        if (LocalSW != null)
        {
          LocalSW.WriteLine(Msg);
          if (!EigenFile && NORMALE_LOGFILE_TELKENS_FLUSHEN)
          {
            LocalSW.Flush();
          }
        }
        else
        {
          throw new DhException("Error: Writer naar logfile onbruikbaar: [" + PadNaam + "], Message: [" + Msg + "],COMLOG_BLMSTF_WRITER");
        }
      }
      catch (Exception Exc)
      {
        throw new DhException("Error: Logfile onbruikbaar: [" + PadNaam + "], Message: [" + Msg + "],COMLOG_BLMSTF_LOGERR", Exc);
      }
      finally
      {
        if (EigenFile && (LocalSW != null))
        {
          LocalSW.Close();
        }
      }
    }

    private static void LogLegeRegel()
    {
      // The blank line uses up a line number even when it goes to no file.
      mRegelNummer++;
      if (LogNaarPuntkommaGescheidenFile)
      {
        BasisLogMsgToDatedFile(String.Empty);
      }
      if (LogNaarTabGescheidenFile)
      {
        if (LogNaarTabGescheidenFileIsExcelFile)
        {
          LogExcelFileRegelNr++;
          return;
        }
        BasisLogMsgToTabGescheidenLogFile(String.Empty);
      }
    }

    internal static string LogTimeString(DateTime DatTim)
    {
      // Times on the start day get no prefix. Once a time passes DagGrens, the whole number of
      // days since START_DATUM becomes the prefix, and the boundary moves to the end of that day:
      // a time at 08:00:01.5 two days after start gives "2-08:00:01.500".
      if (DatTim > DagGrens)
      {
        int AantDagen = (DatTim - START_DATUM).Days;
        DagTellerStr = AantDagen.ToString() + DAG_TELLER_STRING_SCHEIDER;
        DagGrens = START_DATUM + new TimeSpan(AantDagen + 1, 0, 0, 0);
      }
      return (DagTellerStr + DatTim.ToString(TIMESTRING_FORMAT));
    }

    private static DhDbLogKind LogSeverityToLogKind(DhDbLogSeverity Sev)
    {
      DhDbLogKind LogKind;
      // Warning severities map to W, error severities to E, Assert to A, and the Trace01..TraceMax
      // range to T; any other value gives Onbepaald.
      switch (Sev)
      {
        case DhDbLogSeverity.Warning_Algemeen:
        case DhDbLogSeverity.Warning_DbLockFile:
        case DhDbLogSeverity.Warning_Query:
        case DhDbLogSeverity.Warning_ZoekFout:
          LogKind = DhDbLogKind.W;
          break;
        case DhDbLogSeverity.Error_Algemeen:
        case DhDbLogSeverity.Error_ProgFout:
        case DhDbLogSeverity.Error_OperSys:
        case DhDbLogSeverity.Error_FileFout:
        case DhDbLogSeverity.Error_Uitsluit:
        case DhDbLogSeverity.Error_DbMeta:
        case DhDbLogSeverity.Error_DbCons:
        case DhDbLogSeverity.Error_Query:
        case DhDbLogSeverity.Error_LogCheckConditie:
          LogKind = DhDbLogKind.E;
          break;
        case DhDbLogSeverity.Assert:
          LogKind = DhDbLogKind.A;
          break;
        default:
          if (Sev >= DhDbLogSeverity.Trace01 && Sev <= DhDbLogSeverity.TraceMax)
          {
            LogKind = DhDbLogKind.T;
          }
          else
          {
            LogKind = DhDbLogKind.Onbepaald;
          }
          break;
      }
      return (LogKind);
    }

    #endregion LOGGINGREGELS: FILE, DB, TABEL

    #region TABGESCHEIDEN LOGGING

    /// <summary>
    /// Schakelt de logging om naar een tab-gescheiden logfile met de gegeven tag, of terug naar normaal bij null
    /// </summary>
    public static void SwitchLog(string LogTag, bool OverwriteLogfile)
    {
      // Switches output between the permanent file and a tab-separated file named by LogTag; null
      // or empty switches back. Requires an open permanent log.
      lock (LOCK_OBJECT)
      {
        if (!mLogFileOpen)
        {
          throw new DhException("Error: Er is geen logfile geopend,COMLOG_SWILOG_NOLOGFL");
        }
        if (LogTag == String.Empty)
        {
          LogTag = null;
        }
        // Switching to the same tag again only warns; switching to normal while already normal
        // does nothing.
        if (LogTag == TabGescheidenLogFileTitle)
        {
          if (LogTag != null)
          {
            DhDbLog.LogWarning("COMLOG_SWILOG_SAMETAG", DhDbLogSeverity.Warning_Algemeen, "Switch logfile naar zelfde logtag: [" + LogTag + "]");
          }
          return;
        }

        // huidige tab-gescheiden logging afsluiten
        if (LogNaarTabGescheidenFile)
        {
          LogAssert(!String.IsNullOrEmpty(TabGescheidenLogFileTitle), "COMLOG_SWILOG_NOTITEL");
          // Semicolon logging is turned on while the tab file is still active, so this switch
          // trace appears in both files.
          LogNaarPuntkommaGescheidenFile = true;
          DhDbLog.LogTrace("COMLOG_SWILOG_NAARPUKO", DhDbLogSeverity.Trace01, "Switch logging van [" + TabGescheidenLogFileTitle + "] naar normaal,tracelevel=" + TraceLevel2Int().ToString() + ",thread=" + ThreadTagOfIdStr + ",tijd=" + GeefDateEnTimeString());
          LogNaarTabGescheidenFile = false;
          if (LogNaarTabGescheidenFileIsExcelFile)
          {
            CloseExcelLogFile(true);
          }
          else
          {
            CloseTabGescheidenLogFile(true);
          }
          TabGescheidenLogFileTitle = null;
        }

        // nieuwe tab-gescheiden logging openen
        if (LogTag != null)
        {
          if (DhDbGlobals.TABGESCHEIDEN_LOGFILE_TOEGESTAAN)
          {
            // The Excel flag is set to false here, so this path always opens the plain tab file.
            LogNaarTabGescheidenFileIsExcelFile = false;
            TabGescheidenLogfileTekensFlushen = DhDbGlobals.TABGESCHEIDEN_LOGFILE_TELKENS_FLUSHEN;
            if (LogNaarTabGescheidenFileIsExcelFile)
            {
              OpenExcelLogFile(LogTag, OverwriteLogfile);
            }
            else
            {
              OpenTabGescheidenLogFile(LogTag, OverwriteLogfile);
            }
            // Title and flag are set before the trace and semicolon logging is turned off only
            // after it, so the switch message lands in both files.
            TabGescheidenLogFileTitle = LogTag;
            LogNaarTabGescheidenFile = true;
            DhDbLog.LogTrace("COMLOG_SWILOG_NAARTAB", DhDbLogSeverity.Trace01, "Switch logging van normaal naar [" + LogTag + "],tracelevel=" + TraceLevel2Int().ToString() + ",thread=" + ThreadTagOfIdStr + ",tijd=" + GeefDateEnTimeString());
            LogNaarPuntkommaGescheidenFile = false;
            return;
          }
          // When tab files are not allowed, logging stays on the permanent file and only a warning
          // is written.
          DhDbLog.LogWarning("COMLOG_SWILOG_XNAARTAB", DhDbLogSeverity.Warning_Algemeen, "Switch logging van normaal naar [" + LogTag + "] is niet toegestaan");
        }
      }
    }

    private static void OpenTabGescheidenLogFile(string LogTag, bool OverwriteLogfile)
    {
      // Tag X gives LOG_X.xls in the log directory; it holds tab-separated text written with
      // Encoding.Default.
      string FileNaam = TabGescheidenLogFilePrefix + LogTag + TabGescheidenLogFileExtension;
      string FilePad = DhDbFiler.PathCombine(mLogFilePad, FileNaam);
      FileMode LogMode;
      if (OverwriteLogfile)
      {
        LogMode = FileMode.Create;
      }
      else
      {
        LogMode = FileMode.Append;
      }

      try
      {
        TabGescheidenLogFS = new FileStream(FilePad, LogMode, FileAccess.Write, FileShare.Read);
      }
      catch (Exception Exc)
      {
        // A partly opened file is closed before the error is thrown, so no stream is left in the
        // fields.
        CloseTabGescheidenLogFile(false);
        throw new DhDbException("COMLOG_OTABLOGF_FSOPEN", DhDbLogSeverity.Error_FileFout, "Kan logging filestream niet openen: " + FilePad, Exc);
      }

      try
      {
        TabGescheidenLogSW = new StreamWriter(TabGescheidenLogFS, Encoding.Default);
        // The opening blank line is flushed at once, which confirms the file can be written.
        TabGescheidenLogSW.WriteLine(String.Empty);
        TabGescheidenLogSW.Flush();
      }
      catch (Exception Exc)
      {
        CloseTabGescheidenLogFile(false);
        throw new DhDbException("COMLOG_OTABLOGF_SWOPEN", DhDbLogSeverity.Error_FileFout, "Kan logging streamwriter niet openen: " + FilePad, Exc);
      }
    }

    private static void OpenExcelLogFile(string LogTag, bool OverwriteLogfile)
    {
      string FileNaam = TabGescheidenLogFilePrefixExcel + LogTag + TabGescheidenLogFileExtension;
      string FilePad = DhDbFiler.PathCombine(mLogFilePad, FileNaam);
      if (OverwriteLogfile)
      {
        DhDbFiler.DeleteFile(FilePad, "Oude Excel logfile", "COMLOG_OPNXLLF_OLDXLLGF");
      }
      // Excel row numbering restarts at 1 for each opened file.
      LogExcelFileRegelNr = 1;
      try
      {
        ProblemenLoggingTijdelijkNaarDefaultFileForceren = true;
        ProblemenLoggingTijdelijkNaarDefaultFileForceren = false;
      }
      catch (Exception Exc)
      {
        CloseExcelLogFile(false);
        throw new DhDbException("COMLOG_OPNXLLF_NOPEN", DhDbLogSeverity.Error_Algemeen, "Kan Excel logging niet openen: " + LogTag, Exc);
      }
    }

    private static void CloseTabGescheidenLogFile(bool Flush)
    {
      // Flush and each close run in their own try, so one failure does not stop the others. Errors
      // are not propagated and both fields end up null.
      if (TabGescheidenLogSW != null)
      {
        if (Flush)
        {
          try
          {
            TabGescheidenLogSW.Flush();
          }
          catch (Exception Exc)
          {
            new DhDbException("COMLOG_CTABLOGF_FLUSH", DhDbLogSeverity.Error_OperSys, "Kan logging niet flushen", Exc);
          }
        }
        try
        {
          TabGescheidenLogSW.Close();
        }
        catch (Exception Exc)
        {
          new DhDbException("COMLOG_CTABLOGF_CLOSW", DhDbLogSeverity.Error_OperSys, "Kan logging streamwriter niet closen", Exc);
        }
        TabGescheidenLogSW = null;
      }
      if (TabGescheidenLogFS != null)
      {
        try
        {
          TabGescheidenLogFS.Close();
        }
        catch (Exception Exc)
        {
          new DhDbException("COMLOG_CTABLOGF_CLOFS", DhDbLogSeverity.Error_OperSys, "Kan logging filestream niet closen", Exc);
        }
        TabGescheidenLogFS = null;
      }
    }

    private static void CloseExcelLogFile(bool NetjesAfsluiten)
    {
      string ExcelFileNaam = TabGescheidenLogFilePrefixExcel + TabGescheidenLogFileTitle + TabGescheidenLogFileExtension;
      // Each step runs in its own try, so a failing step does not stop the next one; errors are
      // not propagated.
      if (NetjesAfsluiten)
      {
        try
        {
          ProblemenLoggingTijdelijkNaarDefaultFileForceren = true;
          ProblemenLoggingTijdelijkNaarDefaultFileForceren = false;
        }
        catch (Exception Exc)
        {
          new DhDbException("COMLOG_CLSXLLF_OPMKAANP", DhDbLogSeverity.Error_Algemeen, "Kan Excel logging kolombreedtes niet aanpassen: " + ExcelFileNaam, Exc);
        }
        try
        {
          ProblemenLoggingTijdelijkNaarDefaultFileForceren = true;
          DhDbFiler.PathCombine(mLogFilePad, ExcelFileNaam);
          ProblemenLoggingTijdelijkNaarDefaultFileForceren = false;
        }
        catch (Exception Exc)
        {
          new DhDbException("COMLOG_CLSXLLF_OPSLAAN", DhDbLogSeverity.Error_Algemeen, "Kan Excel logging niet opslaan: " + ExcelFileNaam, Exc);
        }
      }
      try
      {
        ProblemenLoggingTijdelijkNaarDefaultFileForceren = true;
        ProblemenLoggingTijdelijkNaarDefaultFileForceren = false;
      }
      catch (Exception Exc)
      {
        new DhDbException("COMLOG_CLSXLLF_SLUIT", DhDbLogSeverity.Error_Algemeen, "Kan Excel logging niet sluiten: " + ExcelFileNaam, Exc);
      }
    }

    private static void BasisLogMsgToTabGescheidenLogFile(string Msg)
    {
      // Requires an open permanent log and an active plain tab file.
      if (!mLogFileOpen)
      {
        throw new DhException("Error: Er is geen logfile geopend,COMLOG_BLMTTGLF_NOLOGFL,msg=[" + Msg + "]");
      }
      LogAssert(LogNaarTabGescheidenFile, "COMLOG_BLMTTGLF_LGTBGFL");
      LogAssert(!LogNaarTabGescheidenFileIsExcelFile, "COMLOG_BLMTTGLF_LGTBGFLXF");
      if (TabGescheidenLogSW == null)
      {
        // On a missing writer or a failed write, output returns to the permanent file before
        // throwing, so later records are still written somewhere.
        LogNaarPuntkommaGescheidenFile = true;
        LogNaarTabGescheidenFile = false;
        throw new DhDbException("COMLOG_BLMTTGLF_SWRITER", DhDbLogSeverity.Error_Algemeen, "TabLogWriter kapot: " + TabGescheidenLogFileTitle + " Message: " + Msg);
      }
      try
      {
        TabGescheidenLogSW.WriteLine(Msg);
        if (TabGescheidenLogfileTekensFlushen)
        {
          TabGescheidenLogSW.Flush();
        }
      }
      catch (Exception Exc)
      {
        LogNaarPuntkommaGescheidenFile = true;
        LogNaarTabGescheidenFile = false;
        throw new DhDbException("COMLOG_BLMTTGLF_LOGERR", DhDbLogSeverity.Error_Algemeen, "Kan niet loggen naar TabLogFile: " + TabGescheidenLogFileTitle + " Message: " + Msg, Exc);
      }
    }

    private static int TraceLevel2Int()
    {
      // Trace01 gives 1, the next level 2, and so on.
      return ((byte)mCurTraceLevel - (byte)DhDbLogSeverity.Trace01 + 1);
    }

    #endregion TABGESCHEIDEN LOGGING

    #region INTERNAL SPECIALS

    /// <summary>
    /// Tries to open Pad for append up to MaxTry times, at least once, sleeping SlaapTijd ms
    /// between tries. It returns null on failure; with MaxTry 4 and 100 ms, that takes up to 300 ms
    /// of sleep. Retries that end in success are traced, and a final failure is logged as a warning
    /// or an error.
    /// </summary>
    private static FileStream MaakSingleWriterFileStream(string Pad, int MaxTry, int SlaapTijd, bool ErIsRetryFile)
    {
      FileStream LocalFileStream = null;
      bool OpenSucces = false;
      int LocalTry = 0;
      Exception LaatsteException = null;
      while (true)
      {
        // aantal keer proberen te openen
        LocalTry++;

        try
        {
          // FileShare.Read lets others read, but a second writer gets a sharing error and retries.
          LocalFileStream = new FileStream(Pad, FileMode.Append, FileAccess.Write, FileShare.Read);
          OpenSucces = true;
        }
        catch (Exception Exc)
        {
          LaatsteException = Exc;
        }

        // exit condition
        if ((OpenSucces) || (LocalTry >= MaxTry))
        {
          break;
        }

        // anders even slapen
        Thread.Sleep(SlaapTijd);
      }

      if (LaatsteException != null)
      {
        if (OpenSucces)
        {
          DhDbLog.LogTrace("COMLOG_MSWRFILSTR_RETRIES", DhDbLogSeverity.Trace01, "Openen file geslaagd in " + LocalTry.ToString() + " keer: [" + LaatsteException.Message + "][" + Pad + "]");
        }
        else
        {
          string LaatsteExceptionMsg = "Openen file gefaald in " + LocalTry.ToString() + " keer: [" + LaatsteException.Message + "][" + Pad + "]";
          // A warning is used when a retry file will be tried next, an error when this was the
          // last option.
          if (ErIsRetryFile)
          {
            DhDbLog.LogWarning("COMLOG_MSWRFILSTR_OPNFAAL1", DhDbLogSeverity.Warning_Algemeen, LaatsteExceptionMsg + ", ik ga naar retryfile");
          }
          else
          {
            DhDbLog.LogError("COMLOG_MSWRFILSTR_OPNFAAL2", DhDbLogSeverity.Trace01, LaatsteExceptionMsg);
          }
        }
      }
      if (OpenSucces)
      {
        return (LocalFileStream);
      }
      return (null);
    }

    /// <summary>
    /// Appends one line to RETRYLOG.txt in the log directory. The file is shared for writing, so
    /// several processes can add to it. Any failure is ignored, so callers, including the
    /// finalizer, never get an exception from here.
    /// </summary>
    internal static void LogRegelNaarRetryLog(string Regel)
    {
      FileStream RetryFileStream = null;
      StreamWriter LocalSW = null;
      try
      {
        string DateTimeStr = GeefDateEnTimeString();
        RetryFileStream = new FileStream(Path.Combine(mLogFilePad, "RETRYLOG.txt"), FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
        LocalSW = new StreamWriter(RetryFileStream, Encoding.Default);
        // Line format: apl=<random number>,thrd=[thread name],tim=<date-time>,msg=[text].
        LocalSW.WriteLine("apl=" + RetryLogRandomNummer.ToString() + ",thrd=[" + ThreadTagOfIdStr + "],tim=" + DateTimeStr + ",msg=[" + Regel + "]");
      }
      catch
      {
        // DELIBERATE SWALLOW
      }
      finally
      {
        if (LocalSW != null)
        {
          try
          {
            LocalSW.Close();
          }
          catch
          { }
          LocalSW = null;
        }
        if (RetryFileStream != null)
        {
          try
          {
            RetryFileStream.Close();
          }
          catch
          { }
          RetryFileStream = null;
        }
      }
    }
    #endregion INTERNAL SPECIALS

    #region SUPPORT METHODS: VARIABELE NAMEN EN DWARSDOORSNIJDENDE METHODS

    /// <summary>
    /// The main log uses .txt; the retry file is the same name ending in _retry.txt instead.
    /// </summary>
    private const string LOGFILE_EXTENSIE = ".txt";
    private const string LOGFILERETRYEXTENSIE = "_retry.txt";
    /// <summary>
    /// Cleanup keeps at least 15 distinct days and at least 50 files; see GooiOudeLogfilesWeg.
    /// </summary>
    private const int LOGFILEBEWAARAANTALDAGEN = 15;
    private const int LOGFILEBEWAARAANTALFILES = 50;
    private const DhDbLogSeverity TRACELEVEL_BIJ_STARTEN = DhDbLogSeverity.TraceMax;
    /// <summary>
    /// The colons and the dot are escaped, so they stay literal whatever the culture's time
    /// separator is.
    /// </summary>
    private const string TIMESTRING_FORMAT = "HH\\:mm\\:ss\\.fff";
    private const char DAG_TELLER_STRING_SCHEIDER = '-';
    private const int DELAYMSEC_BIJ_BULKFILE_LOGGING_SINGLEWRITER = 100;

    /// <summary>
    /// Bufferend keeps traces in the ring buffer and writes only those within the level.
    /// FlushendContinu writes everything. FlushendTijdelijk writes everything for a limited period
    /// after a flush. Gefilterd filters by level without a buffer.
    /// </summary>
    private enum DhDbLogModus { Bufferend, FlushendContinu, FlushendTijdelijk, Gefilterd };
    /// <summary>
    /// Logging starts by writing everything, until CurTraceLevel is set below TraceMax.
    /// </summary>
    private static DhDbLogModus LogModus = DhDbLogModus.FlushendContinu;

    // voor bufferen
    private static volatile UInt32 mLogBufferSize = 1000;
    /// <summary>
    /// The buffer exists only in buffering mode; LogBufferNextPtr is the next slot to write.
    /// </summary>
    private static DhDbLogMeldingData[] LogBuffer = null;
    private static uint LogBufferNextPtr = 0;

    // voor het tijdelijk flushen van de LogBuffer
    private static Int32 FlushendTijdelijkMeldingenCountdown = -1;
    /// <summary>
    /// A flush opens the unfiltered period for 100 records and 2 minutes. An extension guarantees
    /// 20 records and 1 minute, and the count of 10 sets how often the time is checked again.
    /// </summary>
    private const int FlushendTijdelijkMeldingenCountdownGroot = 100;
    private const int FlushendTijdelijkMeldingenCountdownKlein = 20;
    private const int FlushendTijdelijkMeldingenCountdownMicro = 10;
    private static DateTime FlushendTijdelijkEindTijd;
    private static readonly TimeSpan FlushendTijdelijkTijdsduurGroot = new TimeSpan(0, 2, 0);
    private static readonly TimeSpan FlushendTijdelijkTijdsduurKlein = new TimeSpan(0, 1, 0);

    // voor de tijdstempel in de logregels
    private static DateTime CurLogTimeDT = DateTime.MinValue;
    /// <summary>
    /// CurLogTimeStr caches the formatted CurLogTimeDT.
    /// </summary>
    private static string CurLogTimeStr = null;
    /// <summary>
    /// Initialised once per process. File ages in cleanup and the day prefix in log times are
    /// counted from this day.
    /// </summary>
    private static readonly DateTime START_DATUM = DateTime.Today;
    private static readonly DateTime EERSTE_DAG_GRENS = START_DATUM + new TimeSpan(1, 0, 0, 0);
    private static DateTime DagGrens = EERSTE_DAG_GRENS;
    private static string DagTellerStr = null;

    // log mode
    private static volatile bool mLogFileOpen = false;
    /// <summary>
    /// These hold INVALID until SetLogFileDir opens a file.
    /// </summary>
    private static string mLogFilePad = "INVALID";
    private static string mLogFileStamNaam = "INVALID";
    private static string mLogFileNaam = "INVALID";
    private static string mLogFilePadRetryCompleet = "INVALID";

    // tracelevel
    private static volatile DhDbLogSeverity mCurTraceLevel = TRACELEVEL_BIJ_STARTEN;
    /// <summary>
    /// The level starts locked at TraceMax; it changes only after TraceLevelLock is cleared.
    /// </summary>
    private static volatile bool mTraceLevelIsGezet = false;
    private static volatile bool mTraceLevelLocked = true;

    /// <summary>
    /// Starts at -1, so the first numbered line is 0.
    /// </summary>
    private static int mRegelNummer = -1;

    /// <summary>
    /// UTF-8 is used for the permanent and retry logs; the tab, timer and shared bulk files use
    /// Encoding.Default.
    /// </summary>
    private static readonly Encoding LOGFILE_ENCODING = Encoding.UTF8;
    private static bool LogNaarPuntkommaGescheidenFile = true;
    private static bool LogNaarTabGescheidenFile = false;
    private static bool LogNaarTabGescheidenFileIsExcelFile = false;
    private static bool TabGescheidenLogfileTekensFlushen = false;
    private static int LogExcelFileRegelNr = -1;

    // soms moet de logging toch even naar de gewone File
    private static bool ProblemenLoggingTijdelijkNaarDefaultFileForceren = false;
    private static bool AlleLoggingNaarDefaultFileForceren = false;

    // special log variables
    private static string TabGescheidenLogFileTitle = null;
    private static StreamWriter TabGescheidenLogSW = null;
    private static FileStream TabGescheidenLogFS = null;
    private static readonly bool TABGESCHEIDEN_LOGFILE_MET_THREADSTR = false;
    private static readonly bool TABGESCHEIDEN_LOGFILE_MET_TIMESTAMP = false;
    private static readonly bool TABGESCHEIDEN_LOGFILE_MET_LOGSEVERITY = false;
    private static readonly bool TABGESCHEIDEN_LOGFILE_MET_REGELNUMMER = true;

    // starttijden van de timers
    private static Hashtable TimerHash = new Hashtable();
    // in de "gewone" logging
    private static readonly bool TIMERS_NAAR_GEWONE_LOGFILE = true;
    // in een aparte file
    private static readonly bool TIMERS_NAAR_SPECIALE_LOGFILE = true;

    // Gewoon logging
    private static readonly bool NORMALE_LOGFILE_TELKENS_FLUSHEN = true;
    /// <summary>
    /// Each line of the permanent file is flushed at once, and without a line number; the tab file
    /// does carry line numbers.
    /// </summary>
    private static readonly bool NORMALE_LOGFILE_MET_REGELNUMMER = false;

    // streamwriters, etc
    private static StreamWriter PuntkommaGescheidenLogSW = null;
    /// <summary>
    /// The open permanent log: the writer wraps this stream, and both are replaced together on
    /// reopen.
    /// </summary>
    private static FileStream PuntkommaGescheidenLogFS = null;

    // retry logging
    internal static volatile bool RetryLoggingIsGeactiveerd = false;
    /// <summary>
    /// Random number written with each RETRYLOG line; set on first activation of retry logging.
    /// </summary>
    private static volatile int RetryLogRandomNummer = -1;

    /// <summary>
    /// Guards all shared state; methods that log while holding it rely on the lock being reentrant.
    /// </summary>
    private static readonly object LOCK_OBJECT = new object();

    internal const string GEEN_CONTEXT = null;
    private const string INVALID_STR = "INVALID";

    private const string TabGescheidenLogFileExtension = ".xls";
    private const string TabGescheidenLogFilePrefix = "LOG_";
    private const string TabGescheidenLogFilePrefixExcel = "LOGX_";

    /// <summary>
    /// Stacktrace minus Geen is 3, the step from each postfix to its stack-trace variant.
    /// </summary>
    private const byte LogTagPostFixIncrementVoorStacktrace = ((byte)(DhDbLogTagPostFix.Stacktrace) - (byte)(DhDbLogTagPostFix.Geen));

    // per thread bijgehouden
    [ThreadStatic]
    private static string mThreadTag;
    /// <summary>
    /// ThreadStatic fields are not initialised per thread, so every thread starts with null strings
    /// and a thread id of 0 until BepaalThreadIdStr runs.
    /// </summary>
    [ThreadStatic]
    private static string ThreadIdStr;
    [ThreadStatic]
    private static int ThreadId;
    // ThreadTagOfIdStr is mThreadTag indien gezet, anders ThreadIdStr
    [ThreadStatic]
    private static string ThreadTagOfIdStr;

    #endregion SUPPORT METHODS: VARIABELE NAMEN EN DWARSDOORSNIJDENDE METHODS

    #region FINALISATIE

    /// <summary>
    /// The instance lives in a static field, so its finalizer runs only when the runtime finalizes
    /// the class's statics.
    /// </summary>
    private static readonly DhDbClassMetDestructor ClassMetDestructor = new DhDbClassMetDestructor();

    private sealed class DhDbClassMetDestructor
    {
      ~DhDbClassMetDestructor()
      {
        // Only when retry logging was switched on is a closing line written to RETRYLOG.txt. An id
        // string built here gets a "~" prefix.
        if (DhDbLog.RetryLoggingIsGeactiveerd)
        {
          // bepaal de threadTag
          if (ThreadTagOfIdStr == null)
          {
            if (ThreadIdStr == null)
            {
              BepaalThreadIdStr();
              ThreadIdStr = "~" + ThreadIdStr;
            }
            ThreadTagOfIdStr = ThreadIdStr;
          }

          DhDbLog.LogRegelNaarRetryLog("DhDbLog wordt gefinaliseerd/gedeconstrueerd");
        }
      }
      public DhDbClassMetDestructor() { }
    }

    #endregion FINALISATIE

    #region HANDIGE BUNDELINGEN MET VOORDEFINITIES

    /// <summary>
    /// One log record as it passes through the buffer and the writers; a flush replays these same
    /// objects.
    /// </summary>
    private class DhDbLogMeldingData
    {
      internal DhDbLog.DhDbLogKind LogKind;
      internal DateTime LogTimeDT;
      internal string LogTag;
      internal DhDbLog.DhDbLogTagPostFix LogTagPostFixEnum;
      internal DhDbLogSeverity LogSeverity;
      internal string Context;
      internal string LogMessage;
      internal string LogThreadTagOfIdStr;
      /// <summary>
      /// Stays -1 until BasisLogMessage gives the record its number.
      /// </summary>
      internal int RegelNummer = -1;

      internal DhDbLogMeldingData(DhDbLog.DhDbLogKind LogKind, DateTime LogTimeDT, string LogTag, DhDbLog.DhDbLogTagPostFix LogTagPostFixEnum, DhDbLogSeverity LogSeverity, string Context, string LogMessage)
      {
        this.LogKind = LogKind;
        this.LogTimeDT = LogTimeDT;
        this.LogTag = LogTag;
        this.LogTagPostFixEnum = LogTagPostFixEnum;
        this.LogSeverity = LogSeverity;
        this.Context = Context;
        this.LogMessage = LogMessage;
        // Captures the creating thread's name. BasisLogMessage fills it in when the thread had
        // none yet.
        LogThreadTagOfIdStr = ThreadTagOfIdStr;
      }

      internal DhDbLogMeldingData ShallowCopy()
      {
        // MemberwiseClone copies every field, so derived records (timer lines, stack-trace lines)
        // keep the original's time, tag, thread and number unless changed.
        return ((DhDbLogMeldingData)this.MemberwiseClone());
      }

      internal string LogTagPostFixEnum2String()
      {
        // Postfix marks: "-" repeat, ">" follow-up exception, "+" extra exception detail, and
        // their combinations.
        switch (LogTagPostFixEnum)
        {
          case DhDbLog.DhDbLogTagPostFix.Geen:
            return String.Empty;
          case DhDbLog.DhDbLogTagPostFix.Herhaal:
            return "-";
          case DhDbLog.DhDbLogTagPostFix.Vervolg:
            return ">";
          case DhDbLog.DhDbLogTagPostFix.Stacktrace:
            return "+";
          case DhDbLog.DhDbLogTagPostFix.HerhaalEnStacktrace:
            return "-+";
          case DhDbLog.DhDbLogTagPostFix.VervolgEnStacktrace:
            return ">+";
          default:
            DhDbLog.LogAssert(false, "COMLOGLMD_TPFE2S_DFLT");
            return String.Empty;
        }
      }
    }

    /// <summary>
    /// Callback voor gelogde meldingen
    /// </summary>
    public delegate void DhDbLogMeldingCallback(DhDbLogMeldingInfo LogMeldingInfo);
    /// <summary>
    /// Set through the LogMeldingCallback property and read without a copy in BasisLogMessageSub,
    /// under LOCK_OBJECT.
    /// </summary>
    private static DhDbLogMeldingCallback mLogMeldingCallback = null;

    /// <summary>
    /// Soort logmelding
    /// </summary>
    public enum DhDbLogKind : byte
    {
      Onbepaald = 0,
      W = 1,
      E = 2,
      T = 3,
      A = 4,
      /// <summary>
      /// S marks exceptions that are not a DhDbException; B marks the buffer flush banners.
      /// </summary>
      S = 5,
      B = 6
    }

    /// <summary>
    /// Gegevens van een logmelding zoals doorgegeven aan de callback
    /// </summary>
    public class DhDbLogMeldingInfo
    {
      public DhDbLogKind LogKind;
      public string ThreadStr;
      /// <summary>
      /// RegelNummer is the record's sequence number, even when the permanent file is written
      /// without line numbers.
      /// </summary>
      public int RegelNummer;
      public DateTime LogDateTime;
      public string LogTag;
      public string LogTagPostFix;
      public DhDbLogSeverity LogSeverity;
      public string Context;
      public string LogMessage;

      internal DhDbLogMeldingInfo(DhDbLogKind LogKind, string ThreadStr, int RegelNummer, DateTime LogDateTime, string LogTag, string LogTagPostFix, DhDbLogSeverity LogSeverity, string Context, string LogMessage)
      {
        this.LogKind = LogKind;
        this.ThreadStr = ThreadStr;
        this.RegelNummer = RegelNummer;
        this.LogDateTime = LogDateTime;
        this.LogTag = LogTag;
        this.LogTagPostFix = LogTagPostFix;
        this.LogSeverity = LogSeverity;
        this.Context = Context;
        this.LogMessage = LogMessage;
      }
    }

    /// <summary>
    /// Tells BasisLogMessage whether to skip the ring buffer, store normally, extend the unfiltered
    /// period, or replay the buffer.
    /// </summary>
    private enum DhDbLogBufferAfhandeling : byte
    {
      NietBufferen,
      Bufferen,
      VerlengFlushen,
      Flush
    };
    private enum DhDbLogTagPostFix : byte
    {
      Geen,
      Herhaal,
      Vervolg,
      Stacktrace,
      HerhaalEnStacktrace,
      VervolgEnStacktrace
    };

    /// <summary>
    /// Acties waarvan de duur in de bulkfile-log komt
    /// </summary>
    public enum LogBulkFileTimingActie
    {
      /// <summary>
      /// The numeric value is written as the first column of each bulk-file row.
      /// </summary>
      LeesCBinFileIn = 0,
      OpenStorageFile = 1,
      UpdateCBinfile = 2,
      LeesSsceDatabaseIn = 3,
      PreParseSsceDatabase = 4,
      CopyNetwerkSsceDatabaseNaarLokaal = 5,
      CompactSsceDatabase = 6,
      MaakCBinFile = 7,
      MaakDBinFile = 8,
      MaakSsceDatabase = 9,
      MaakDbPartitieDump = 10
    }

    /// <summary>
    /// Manier waarop de logfile geopend wordt
    /// </summary>
    public enum eLogFileModus : byte
    {
      /// <summary>
      /// Prive creates a new uniquely named file, Overschrijf truncates, VoegToe appends,
      /// MultiSchrijf appends while other writers share the file.
      /// </summary>
      Prive = 0,
      Overschrijf = 1,
      VoegToe = 2,
      MultiSchrijf = 3
    }

    #endregion HANDIGE BUNDELINGEN MET VOORDEFINITIES
  }
}
