/*
 * Reads a key=value configuration file in the constructor and writes each recognised setting
 * straight into static fields of DhDbGlobals and DhDbLog; the instance itself keeps only the file
 * path. The constructor builds a keyword table from the enum names and walks the file line by
 * line. It tracks how deeply block comments are nested and hands each line that has a key to
 * VerwerkItem. VerwerkItem's switch sends the value to small parse helpers for booleans, unsigned
 * ints, strings, drive/buffer pairs, hot-ebo lists and conditional option sets. Each helper
 * reports bad input by throwing DhDbException, so one bad line stops the load. After reading, the
 * constructor may reset the trace level and then marks the configuration active.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace DorviNo
{
  /// <summary>
  /// Settings parsed here are not held on the object. They land in shared static fields, so
  /// creating a second instance re-applies a file over the values already there.
  /// </summary>
  public class AldeRenConfig
  {
    /// <summary>
    /// Level the constructor forces after loading whenever DhDbLog.TraceLevelIsGezet is false and
    /// the current level differs. This happens whether or not the file exists.
    /// </summary>
    const DhDbLogSeverity TRACELEVEL_DEFAULT_NA_CONFIG_FILE = DhDbLogSeverity.Trace01;
    /// <summary>
    /// Separates several parameters inside one value; SplitsWaarde splits on it, and the trace of
    /// each active line shows it as ','.
    /// </summary>
    const char SEPARATOR = ';';

    /// <summary>
    /// Path as given to the constructor. It is assigned before the existence check, so it is set
    /// even when the file is missing.
    /// </summary>
    string mConfigFile = "";

    /// <summary>
    /// A missing file is not an error: it is only traced, and the trace-level default and
    /// ZetConfigIsActief still run. A parse failure throws out of the constructor. Settings from
    /// the lines before the bad one have then already been written to the globals, and the lines
    /// after it are never read.
    /// </summary>
    public AldeRenConfig(string ConfigFile)
    {
      bool FileBestaat;
      mConfigFile = ConfigFile;

      // op config filenaam een check doen
      FileBestaat = DhDbFiler.FileBestaat(ConfigFile);

      if (!FileBestaat)
      {
        // Skips all parsing; SleutelHash and the reader are never created on this path.
        DhDbLog.LogTrace("COMCNF_CTR_NOFIL", DhDbLogSeverity.Trace01, "Er is geen configuratiefile: [" + ConfigFile + "]");
      }
      else
      {
        DhDbLog.LogTrace("COMCNF_CTR_FILXST", DhDbLogSeverity.Trace01, "Configuratiefile gevonden: [" + ConfigFile + "]");

        Hashtable SleutelHash = null;
        StreamReader SR = null;

        try
        {
          int NRegel = 0;
          int NActieveRegel = 0;
          int CommentLevel = 0;
          string Regel;
          int SleutelCheckerPos = -1;

          // The reader is closed in the finally block, including when a line throws part-way
          // through the file.
          SR = new StreamReader(ConfigFile, System.Text.Encoding.Default);

          // The first line is read before the keyword table is built, so an empty file leaves
          // SleutelHash null and the loop body never runs.
          Regel = SR.ReadLine();
          if (Regel != null)
          {
            // Each enum name that does not start with '_' becomes a key mapped to its own value.
            // The three underscore members are left out here and added below under the comment
            // markers instead.
            Array WoordenRow = Enum.GetValues(typeof(SleutelWoordenEnum));
            SleutelHash = new Hashtable(WoordenRow.Length);
            // Starting at 2 keeps the search window wide enough for the two-character comment
            // markers even if every keyword were shorter.
            int MaxSleutelLengte = 2;
            foreach (SleutelWoordenEnum Woord in WoordenRow)
            {
              string WoordStr = Woord.ToString();
              // Substring(0, 1) needs at least one character, which every enum member name has.
              if (WoordStr.Substring(0, 1) != "_")
              {
                SleutelHash.Add(WoordStr, Woord);
                MaxSleutelLengte = Math.Max(MaxSleutelLengte, WoordStr.Length);
              }
            }
            // The window for the '=' runs from index 0 to MaxSleutelLengte, which is just past the
            // longest keyword. A line whose first '=' lies further right, for example a long
            // unknown word before it, counts as having no key.
            SleutelCheckerPos = MaxSleutelLengte + 1;
            SleutelHash.Add("//", SleutelWoordenEnum._commentregel);
            SleutelHash.Add("/*", SleutelWoordenEnum._commentblokstart);
            SleutelHash.Add("*/", SleutelWoordenEnum._commentblokeind);
          }

          while (Regel != null)
          {
            NRegel++;

            // -1 means no key on this line; inside a comment block it stays -1 unless the third
            // character is '='.
            int TokenPosEq = -1;
            if (CommentLevel == 0)
            {
              // Math.Min keeps the IndexOf count within a short line, since a count past the end
              // would throw ArgumentOutOfRangeException.
              int ZoekLength = Math.Min(SleutelCheckerPos, Regel.Length);
              TokenPosEq = Regel.IndexOf('=', 0, ZoekLength);
            }
            else if (Regel.Length > 2 && Regel.ToCharArray(2, 1)[0] == '=')
            {
              TokenPosEq = 2;
            }

            // A position of 0, a line starting with '=', is handled like a line without a key.
            if (TokenPosEq > 0)
            {
              VerwerkItem(Regel, TokenPosEq, SleutelHash, ref NActieveRegel, ref CommentLevel);
            }
            else if (CommentLevel == 0 && Regel.Length != 0)
            {
              // At level 0 only truly empty lines may lack a key. A line of spaces, or text
              // without '=' inside the window, is rejected here; inside a block any such line
              // passes.
              throw new DhDbException("COMCNF_CTR_FORMAT", DhDbLogSeverity.Error, "Configuratiefile regel heeft foute syntax: [" + Regel + "]", null);
            }
            Regel = SR.ReadLine();

          } // while

          // The count covers parameters stored through "param" lines. Going over MAX_PARS only
          // logs a warning, and loading carries on.
          int NPars = DhDbGlobals.GeefAantalConfigParameters();
          DhDbLog.LogTrace("COMCNF_CTR_NLIN", DhDbLogSeverity.Trace03, "Configuratiefile gelezen, #regels=" + NRegel + " #actieveregels=" + NActieveRegel + " #params=" + NPars);
          const int MAX_PARS = 20;
          if (NPars > MAX_PARS)
          {
            DhDbLog.LogWarning("COMCNF_CTR_PARSCAPAC", DhDbLogSeverity.Warning, "Hash-capaciteit voor config-parameters is overschreden");
          }
        }
        catch (Exception Ex)
        {
          // Every failure here is wrapped in a single COMCNF_CTR_EXCEP, including the specific
          // AldeRenExceptions thrown by the parsing. The detailed message is carried only as the
          // inner exception.
          throw new DhDbException("COMCNF_CTR_EXCEP", DhDbLogSeverity.Error, "Fout bij lezen configuratiefile: " + ConfigFile, Ex);
        }
        finally
        {
          // SR is null here only when the StreamReader constructor itself failed.
          if (SR != null)
          {
            SR.Close();
          }
        }
      }

      // When nothing has set the trace level yet, it is brought to the default.
      if (!DhDbLog.TraceLevelIsGezet && DhDbLog.CurTraceLevel != TRACELEVEL_DEFAULT_NA_CONFIG_FILE)
      {
        // If the level is locked, the lock is lifted just around the assignment and then restored,
        // so later code sees the same lock state as before. This includes a lock set by a
        // tracelevellock line.
        bool TracelevelIsLocked = DhDbLog.TraceLevelLock;

        if (TracelevelIsLocked)
        {
          DhDbLog.TraceLevelLock = false;
        }
        DhDbLog.CurTraceLevel = TRACELEVEL_DEFAULT_NA_CONFIG_FILE;
        if (TracelevelIsLocked)
        {
          DhDbLog.TraceLevelLock = true;
        }
      }

      // Runs for both a missing and a loaded file; it is skipped only when the constructor throws.
      DhDbGlobals.ZetConfigIsActief();

      if (FileBestaat)
      {
        // Only called when a file was actually read.
        DhDbFiler.ZetDelFileCheckVariabelen();
      }
    }




    /// <summary>
    /// Handles one line whose key ends at SleutelScheiderPos. The key is lowercased before lookup,
    /// so "TraceLevel=3" matches tracelevel. CommentLevel and NActieveRegel are the constructor's
    /// counters, passed by ref. Inside a block (CommentLevel &gt; 0), unknown and ordinary keys are
    /// skipped silently and only the block markers change the level. At level 0 an unknown key
    /// throws.
    /// </summary>
    void VerwerkItem(string Regel, int SleutelScheiderPos, Hashtable SleutelHash, ref int NActieveRegel, ref int CommentLevel)
    {
      SleutelWoordenEnum WoordType;
      string TokenStr = null;

      string SleutelStr = Regel.Substring(0, SleutelScheiderPos);
      string LowerCaseSleutelStr = SleutelStr.ToLower();
      // Hashtable's indexer returns null for a missing key instead of throwing, which the null
      // test below relies on.
      object WoordTypeObj = SleutelHash[LowerCaseSleutelStr];
      if (WoordTypeObj == null)
      {
        if (CommentLevel == 0)
          throw new DhDbException("COMCNF_VITEM_ONBEK1", DhDbLogSeverity.Error, "Onbekende sleutel in configuratiefile: [" + SleutelStr + "]", null);
        else
          return;
      }

      WoordType = (SleutelWoordenEnum)WoordTypeObj;
      // "//=" lines stop here at any comment level and never reach the switch.
      if (WoordType == SleutelWoordenEnum._commentregel)
      {
        return; // we zijn klaar met deze regel
      }
      else if (WoordType == SleutelWoordenEnum._commentblokstart || WoordType == SleutelWoordenEnum._commentblokeind)
      {
        // dit wordt afgehandeld in onderstaand switch-statement
      }
      else
      {
        // Only lines outside any block count as active and get their value extracted; inside a
        // block ordinary keys return here.
        if (CommentLevel == 0)
        {
          NActieveRegel++;
          // Only the traced copy has ';' replaced; parsing below uses the original line.
          string TraceRegel = Regel.Replace(SEPARATOR, ',');
          DhDbLog.LogTrace("COMCNF_VITEM_ACTREGEL", DhDbLogSeverity.Trace01, "Configuratiefile actieve regel gelezen: [" + TraceRegel + "]");
          // The value is everything after the '=', trimmed, so "tracelevel= 3 " gives "3". It may
          // be empty, and each helper decides whether that is allowed.
          TokenStr = Regel.Substring(SleutelStr.Length + 1);
          TokenStr = TokenStr.Trim();
        }
        else
        {
          return; // we zijn klaar met deze regel
        }
      }

      // Each case writes directly into static fields, so a later line with the same key overwrites
      // an earlier one. Exceptions are dbopenopties, dbpopenopties and the two zoekdumphotebo
      // keys, which append to lists, and the index keys, which only add true entries. The DWING_
      // flags are only ever set to true here; a later line that turns a feature off does not clear
      // them.
      switch (WoordType)
      {
        case SleutelWoordenEnum.tabgescheidenlogfiletoegestaan:
          // Multi-field values are assigned field by field. If the third field fails to parse, the
          // first two globals have already been written.
          string[] ParamRow0 = SplitsWaarde(TokenStr, 3, 3, SleutelStr);
          VerwerkStandaardBoolean(ParamRow0[0], SleutelStr, ref DhDbGlobals.TABGESCHEIDEN_LOGFILE_TOEGESTAAN);
          VerwerkStandaardBoolean(ParamRow0[1], SleutelStr, ref DhDbGlobals.TABGESCHEIDEN_LOGFILE_TOEGESTAAN_VOOR_EXCELFILE);
          VerwerkStandaardBoolean(ParamRow0[2], SleutelStr, ref DhDbGlobals.TABGESCHEIDEN_LOGFILE_TELKENS_FLUSHEN);
          break;

        case SleutelWoordenEnum.timeoutdynamischtracelevel:
          // Parsed as UInt32, so a negative value such as "-1" is rejected.
          DhDbGlobals.TIMEOUT_DYNAMISCH_TRACELEVEL = ParseUint(TokenStr, SleutelStr);
          break;
        case SleutelWoordenEnum.tracelevel:
          // Accepts a 1-based level number and range-checks it before assigning.
          VerwerkTraceLevel(TokenStr);
          break;
        case SleutelWoordenEnum.tracelevellock:
          // Sets the lock immediately. The constructor's end-of-load default still passes through
          // by lifting and restoring this lock.
          DhDbLog.TraceLevelLock = ParseBool(TokenStr, SleutelStr);
          break;
        case SleutelWoordenEnum.logbuffersize:
          DhDbLog.LogBufferSize = ParseUint(TokenStr, SleutelStr);
          break;
        case SleutelWoordenEnum.threadlogging:
          DhDbGlobals.ThreadLoggingVolgensConfig = ParseBool(TokenStr, SleutelStr);
          break;
        case SleutelWoordenEnum.toonitemidinitemstring:
          DhDbGlobals.TOON_ITEM_ID_IN_ITEM_STRING = ParseBool(TokenStr, SleutelStr);
          break;

        case SleutelWoordenEnum.dbopenopties:
          // The numeric argument is passed on unchanged to DhDbGlobals.ParseConfigParameterSet as
          // the option count. Each such line appends one entry to the list.
          LeesConditioneleOptiesEnBewaar(TokenStr, SleutelStr, 0x4, ref DhDbGlobals.DbOpenOptiesLijst);
          break;
        case SleutelWoordenEnum.dbpopenopties:
          // Same layout as dbopenopties, but it goes into a separate list and uses its own option
          // count.
          LeesConditioneleOptiesEnBewaar(TokenStr, SleutelStr, 0x2, ref DhDbGlobals.DbpOpenOptiesLijst);
          break;
        case SleutelWoordenEnum.leesflexdatain:
          string[] ParamRow1 = SplitsWaarde(TokenStr, 2, 2, SleutelStr);
          // Exactly two fields, e.g. "true;false", set the two flex-data flags in that order.
          VerwerkStandaardBoolean(ParamRow1[0], SleutelStr, ref DhDbGlobals.LEES_FLEXDATA_ALGOBJECTEN_IN);
          VerwerkStandaardBoolean(ParamRow1[1], SleutelStr, ref DhDbGlobals.LEES_FLEXDATA_EIGENSCHAPPEN_IN);
          break;

        case SleutelWoordenEnum.preparsesqlservercedbs:
          VerwerkStandaardBoolean(TokenStr, SleutelStr, ref DhDbGlobals.PREPARSE_SQLSERVERCE_DBS);
          break;
        case SleutelWoordenEnum.preparsesqlservercedbsmetchecksum:
          VerwerkStandaardBoolean(TokenStr, SleutelStr, ref DhDbGlobals.PREPARSE_SQLSERVERCE_DBS_MET_CHECKSUM);
          break;
        case SleutelWoordenEnum.verhinderkopierendbnaarlokaal:
          VerwerkStandaardBoolean(TokenStr, SleutelStr, ref DhDbGlobals.VERHINDER_KOPIEREN_DB_NAAR_LOKAAL);
          break;
        case SleutelWoordenEnum.verhindersscempdb:
          VerwerkStandaardBoolean(TokenStr, SleutelStr, ref DhDbGlobals.VERHINDER_SSCE_MPDB);
          break;
        case SleutelWoordenEnum.sqlservercedatabasetest:
          VerwerkStandaardBoolean(TokenStr, SleutelStr, ref DhDbGlobals.TEST_SQLSERVERCE_DB);
          break;
        case SleutelWoordenEnum.sscewerkfilevanreadonlydbintempdir:
          VerwerkStandaardBoolean(TokenStr, SleutelStr, ref DhDbGlobals.SSCE_WERKFILE_VAN_READONLY_DB_IN_TEMPDIR);
          break;

        case SleutelWoordenEnum.memorylogging:
          VerwerkStandaardBoolean(TokenStr, SleutelStr, ref DhDbGlobals.MEMORY_LOGGING);
          break;

        case SleutelWoordenEnum.coulantmodus:
          VerwerkStandaardBoolean(TokenStr, SleutelStr, ref DhDbGlobals.COULANT_MODUS);
          break;
        case SleutelWoordenEnum.coulantmodusinstantiesinlezen:
          VerwerkStandaardBoolean(TokenStr, SleutelStr, ref DhDbGlobals.COULANT_MODUS_INSTANTIES_INLEZEN);
          break;
        case SleutelWoordenEnum.coulantmodusinstantiesmuteren:
          VerwerkStandaardBoolean(TokenStr, SleutelStr, ref DhDbGlobals.COULANT_MODUS_INSTANTIES_MUTEREN);
          break;
        case SleutelWoordenEnum.mutatiereeksgeforceerdopenen:
          VerwerkStandaardBoolean(TokenStr, SleutelStr, ref DhDbGlobals.MUTATIEREEKS_GEFORCEERD_OPENEN);
          break;
        case SleutelWoordenEnum.stopbijfalenhealthcheck:
          VerwerkStandaardBoolean(TokenStr, SleutelStr, ref DhDbGlobals.STOP_BIJ_FALEN_HEALTHCHECK);
          break;
        case SleutelWoordenEnum.versieverschilbijmakenbinairefile:
          // A plain unsigned number; an empty value fails the parse.
          DhDbGlobals.VERSIE_VERSCHIL_BIJ_MAKEN_BINAIRE_FILE = ParseUint(TokenStr, SleutelStr);
          break;
        case SleutelWoordenEnum.databaseversieupdaten:
          VerwerkStandaardBoolean(TokenStr, SleutelStr, ref DhDbGlobals.DATABASE_VERSIE_UPDATEN);
          break;
        case SleutelWoordenEnum.negeerzoekbaarnietoverrulebaar:
          VerwerkStandaardBoolean(TokenStr, SleutelStr, ref DhDbGlobals.NEGEER_ZOEKBAAR_NIET_OVERRULEBAAR);
          break;
        case SleutelWoordenEnum.negeerverplichttonennietoverrulebaar:
          VerwerkStandaardBoolean(TokenStr, SleutelStr, ref DhDbGlobals.NEGEER_VERPLICHT_TONEN_NIET_OVERRULEBAAR);
          break;

        case SleutelWoordenEnum.maakooksqlscriptbijhc:
          // The value is one index into the global bool array. Repeating the key on further lines
          // switches on more indexes.
          VerwerkIndexVoorBoolArray(TokenStr, SleutelStr, DhDbGlobals.MAAK_OOK_SQL_SCRIPT_BIJ_HC);
          break;

        case SleutelWoordenEnum.zoekdumpsettings:
          // Exactly eight fields; a trailing ';' would make nine and is rejected by SplitsWaarde.
          string[] ParamRow2 = SplitsWaarde(TokenStr, 8, 8, SleutelStr);
          VerwerkStandaardBoolean(ParamRow2[0], SleutelStr, ref DhDbGlobals.ZOEKDUMP_TOON_EBO_IDS);
          VerwerkStandaardBoolean(ParamRow2[1], SleutelStr, ref DhDbGlobals.ZOEKDUMP_TOON_VOLGNUMMERS);
          VerwerkStandaardBoolean(ParamRow2[2], SleutelStr, ref DhDbGlobals.ZOEKDUMP_TOON_RELATIES_BIJ_EBOS_KORT);
          VerwerkStandaardBoolean(ParamRow2[3], SleutelStr, ref DhDbGlobals.ZOEKDUMP_TOON_RELATIES_BIJ_EBOS_LANG);
          VerwerkStandaardBoolean(ParamRow2[4], SleutelStr, ref DhDbGlobals.ZOEKDUMP_TOON_GROEPEER_RELATIES_PER_BOVENEBO);
          VerwerkStandaardBoolean(ParamRow2[5], SleutelStr, ref DhDbGlobals.ZOEKDUMP_MET_KNP_EN_TAK_FILES);
          VerwerkStandaardBoolean(ParamRow2[6], SleutelStr, ref DhDbGlobals.ZOEKDUMP_TOON_BIJ_HOTRELATIES_OOK_HOT2NIETHOT);
          VerwerkStandaardBoolean(ParamRow2[7], SleutelStr, ref DhDbGlobals.ZOEKDUMP_TOON_BIJ_HOTRELATIES_OOK_NIETHOT2HOT);

          // Without sequence numbers, the short relation display and the knp/tak files are
          // switched off whatever their own fields said. This works only because the check runs
          // after all eight fields have been assigned.
          if (!DhDbGlobals.ZOEKDUMP_TOON_VOLGNUMMERS)
          {
            DhDbGlobals.ZOEKDUMP_TOON_RELATIES_BIJ_EBOS_KORT = false;
            DhDbGlobals.ZOEKDUMP_MET_KNP_EN_TAK_FILES = false;
          }
          break;

        case SleutelWoordenEnum.zoekdumphotebodown:
        case SleutelWoordenEnum.zoekdumphoteboup:
          // Both keys share one handler and one list; only the Up flag stored on each entry tells
          // them apart.
          bool Up = WoordType == SleutelWoordenEnum.zoekdumphoteboup;
          VerwerkZoekDumpHotEbos(TokenStr, Up, SleutelStr);
          break;

        case SleutelWoordenEnum.maakzoekdumpbijzoekdeelopdrachttype:
          VerwerkIndexVoorBoolArray(TokenStr, SleutelStr, DhDbGlobals.MAAK_ZOEKDUMP_BIJ_ZOEKDEELOPDRACHTTYPE);
          break;
        case SleutelWoordenEnum.aantalteloggendeletedebosbijzoeken:
          DhDbGlobals.AANTAL_TE_LOGGEN_DELETED_EBOS_BIJ_ZOEKEN = ParseUint(TokenStr, SleutelStr);
          break;
        case SleutelWoordenEnum.skiponverplichteopbouwbijvirginuppropagatienaarproduct:
          VerwerkStandaardBoolean(TokenStr, SleutelStr, ref DhDbGlobals.SKIP_ONVERPLICHTE_OPBOUW_BIJ_VIRGIN_UP_PROPAGATIE_NAAR_PRODUCT);
          break;

        case SleutelWoordenEnum.controlesbijzoeken:
          string[] ParamRow3 = SplitsWaarde(TokenStr, 3, 3, SleutelStr);
          VerwerkStandaardBoolean(ParamRow3[0], SleutelStr, ref DhDbGlobals.CONTROLEER_CONSISTENTIE_ZOEKGRAPH_BIJ_ZOEKEN);
          VerwerkStandaardBoolean(ParamRow3[1], SleutelStr, ref DhDbGlobals.CONTROLEER_EN_FIX_MARKS_BIJ_ZOEKEN);
          VerwerkStandaardBoolean(ParamRow3[2], SleutelStr, ref DhDbGlobals.EXCEPTION_BIJ_FALEN_CONTROLE_MARKS_BIJ_ZOEKEN);
          break;

        case SleutelWoordenEnum.alternatiefpadsolsarenmagazijn:
          // Quotes around the path are optional and are stripped. An empty value leaves the
          // previous path in place.
          VerwerkEmbeddedString(TokenStr, SleutelStr, true, false, ref DhDbGlobals.ALTERNATIEF_PAD_SOLSAREN_MAGAZIJN);
          break;
        case SleutelWoordenEnum.alternatiefpadresources:
          VerwerkEmbeddedString(TokenStr, SleutelStr, true, false, ref DhDbGlobals.ALTERNATIEF_PAD_RESOURCES);
          break;

        case SleutelWoordenEnum.preparsebuffersize:
          // Each line replaces the whole drive table, so only the last preparsebuffersize line
          // counts.
          VerwerkPreParseBufferSizes(TokenStr, SleutelStr, out DhDbGlobals.PREPARSE_BUFFERSIZE_ROW);
          break;

        case SleutelWoordenEnum.logbulkfiletimingsizes:
          string[] ParamRow4 = SplitsWaarde(TokenStr, 3, 3, SleutelStr);
          // Three unsigned sizes in the fixed order SSCE database, C binfile, storage file.
          DhDbGlobals.LOG_BULK_FILE_TIMING_SIZE_SSCE_DB = ParseUint(ParamRow4[0], SleutelStr);
          DhDbGlobals.LOG_BULK_FILE_TIMING_SIZE_C_BINFILE = ParseUint(ParamRow4[1], SleutelStr);
          DhDbGlobals.LOG_BULK_FILE_TIMING_SIZE_STORAGE_FILE = ParseUint(ParamRow4[2], SleutelStr);
          break;


        case SleutelWoordenEnum.param:
          string[] ParamRow5 = SplitsWaarde(TokenStr, 2, 2, SleutelStr);
          // Two fields, name and value, are handed to DhDbGlobals.SetConfigParameter; the
          // constructor later counts how many were stored.
          DhDbGlobals.SetConfigParameter(ParamRow5[0], ParamRow5[1]);
          break;

        case SleutelWoordenEnum.maakbinairefile:
          // Five flags with an optional sixth version string. A blank sixth field keeps the
          // previous version value.
          string[] ParamRow6 = SplitsWaarde(TokenStr, 5, 6, SleutelStr);
          VerwerkStandaardBoolean(ParamRow6[0], SleutelStr, ref DhDbGlobals.MAAK_BINAIRE_FILE);
          VerwerkStandaardBoolean(ParamRow6[1], SleutelStr, ref DhDbGlobals.MAAK_BINAIRE_FILE_MET_CHECKING);
          VerwerkStandaardBoolean(ParamRow6[2], SleutelStr, ref DhDbGlobals.MAAK_BINAIRE_FILE_MET_BIN_VERSCHILFILE);
          VerwerkStandaardBoolean(ParamRow6[3], SleutelStr, ref DhDbGlobals.MAAK_BINAIRE_FILE_MET_CCA_UPDATE);
          VerwerkStandaardBoolean(ParamRow6[4], SleutelStr, ref DhDbGlobals.MAAK_BINAIRE_FILE_MET_EXPORT_GRONDSTOF_DB);
          if (ParamRow6.Length == 6)
          {
            VerwerkStandaardString(ParamRow6[5], ref DhDbGlobals.MAAK_BINAIRE_FILE_VERSIE_OUD);
          }

          // Enabling the binary file forces work without search mode, and with checking also
          // forces read-write during HC.
          if (DhDbGlobals.MAAK_BINAIRE_FILE)
          {
            DhDbGlobals.DWING_ZONDER_ZOEKMODUS_AF = true;
            if (DhDbGlobals.MAAK_BINAIRE_FILE_MET_CHECKING)
            {
              DhDbGlobals.DWING_DB_READWRITE_AF_TIJDENS_HC = true;
            }
          }
          break;

        case SleutelWoordenEnum.maakbinaireverschilfile:
          // One flag followed by up to two version strings; "true;a" sets only the first version.
          string[] ParamRow7 = SplitsWaarde(TokenStr, 1, 3, SleutelStr);
          VerwerkStandaardBoolean(ParamRow7[0], SleutelStr, ref DhDbGlobals.MAAK_BINAIRE_VERSCHIL_FILE);
          if (ParamRow7.Length > 1)
          {
            VerwerkStandaardString(ParamRow7[1], ref DhDbGlobals.BINAIRE_VERSCHIL_FILE_VERSIE_1);
            if (ParamRow7.Length == 3)
            {
              VerwerkStandaardString(ParamRow7[2], ref DhDbGlobals.BINAIRE_VERSCHIL_FILE_VERSIE_2);
            }
          }
          if (DhDbGlobals.MAAK_BINAIRE_VERSCHIL_FILE)
          {
            // Forces both the binfile and no-search mode whenever the difference file is
            // requested.
            DhDbGlobals.DWING_BINFILE_AF = true;
            DhDbGlobals.DWING_ZONDER_ZOEKMODUS_AF = true;
          }
          break;

        case SleutelWoordenEnum.maakfysiekedbuitbinfile:
          // Building the physical database from the binfile forces the same two modes as the
          // difference file.
          VerwerkStandaardBoolean(TokenStr, SleutelStr, ref DhDbGlobals.MAAK_FYSIEKE_DB_UIT_BINFILE);
          if (DhDbGlobals.MAAK_FYSIEKE_DB_UIT_BINFILE)
          {
            DhDbGlobals.DWING_BINFILE_AF = true;
            DhDbGlobals.DWING_ZONDER_ZOEKMODUS_AF = true;
          }
          break;
        case SleutelWoordenEnum.compactsqlservercedatabase:
          VerwerkStandaardBoolean(TokenStr, SleutelStr, ref DhDbGlobals.COMPACT_SQL_SERVER_CE_DATABASE);
          // The compact, cold-info update and SQL-script keys each force the physical database
          // when switched on.
          if (DhDbGlobals.COMPACT_SQL_SERVER_CE_DATABASE)
          {
            DhDbGlobals.DWING_FYSIEKE_DB_AF = true;
          }
          break;
        case SleutelWoordenEnum.updatekoudeinfoindb:
          string[] ParamRow8 = SplitsWaarde(TokenStr, 2, 2, SleutelStr);
          VerwerkStandaardBoolean(ParamRow8[0], SleutelStr, ref DhDbGlobals.UPDATE_KOUDE_INFO_IN_DB);
          // The second field is read even when the first is false; only the first decides the
          // forced physical database.
          VerwerkStandaardBoolean(ParamRow8[1], SleutelStr, ref DhDbGlobals.UPDATE_KOUDE_INFO_IN_DB_ALLEEN_WISSEN);
          if (DhDbGlobals.UPDATE_KOUDE_INFO_IN_DB)
          {
            DhDbGlobals.DWING_FYSIEKE_DB_AF = true;
          }
          break;
        case SleutelWoordenEnum.voersqlscriptuit:
          VerwerkStandaardBoolean(TokenStr, SleutelStr, ref DhDbGlobals.VOER_SQL_SCRIPT_UIT);
          if (DhDbGlobals.VOER_SQL_SCRIPT_UIT)
          {
            DhDbGlobals.DWING_FYSIEKE_DB_AF = true;
          }
          break;

        case SleutelWoordenEnum.checkenvulnlsfbinfo:
          // The check/fill/force combination is validated in its own helper, which also sets the
          // forced read-write mode.
          VerwerkCheckEnVulNlsfbInfo(TokenStr, SleutelStr);
          break;
        case SleutelWoordenEnum.checkdeelobjectnamenenitemnamenzijnuniek:
          VerwerkStandaardBoolean(TokenStr, SleutelStr, ref DhDbGlobals.CHECK_DEELOBJECTNAMEN_EN_ITEMNAMEN_ZIJN_UNIEK);
          break;

        case SleutelWoordenEnum.checkmerkenzijnuniekenbekend:
          string[] ParamRow9 = SplitsWaarde(TokenStr, 2, 2, SleutelStr);
          VerwerkStandaardBoolean(ParamRow9[0], SleutelStr, ref DhDbGlobals.CHECK_MERKEN_ZIJN_UNIEK_EN_BEKEND);
          VerwerkStandaardBoolean(ParamRow9[1], SleutelStr, ref DhDbGlobals.CHECK_MERKEN_ZIJN_UNIEK_EN_BEKEND_MET_TONEN_BEDRIJVEN_ZONDER_PRODUCTEN);
          break;

        case SleutelWoordenEnum.checkbouwobjectenzijncompleet:
          VerwerkStandaardBoolean(TokenStr, SleutelStr, ref DhDbGlobals.CHECK_BOUWOBJECTEN_ZIJN_COMPLEET);
          break;
        case SleutelWoordenEnum.checkopteveelkenmerkeigsenopbouwinbos:
          VerwerkStandaardBoolean(TokenStr, SleutelStr, ref DhDbGlobals.CHECK_OP_TEVEEL_KENMERKEIGS_EN_OPBOUW_IN_BOS);
          if (DhDbGlobals.CHECK_OP_TEVEEL_KENMERKEIGS_EN_OPBOUW_IN_BOS)
          {
            DhDbGlobals.DWING_ZONDER_ZOEKMODUS_AF = true;
          }
          break;
        case SleutelWoordenEnum.checkbestandreferenties:
          string[] ParamRow10 = SplitsWaarde(TokenStr, 3, 3, SleutelStr);
          // Only the first of the three flags decides the forced no-search mode; the other two are
          // stored as given.
          VerwerkStandaardBoolean(ParamRow10[0], SleutelStr, ref DhDbGlobals.CHECK_BESTAND_REFERENTIES);
          VerwerkStandaardBoolean(ParamRow10[1], SleutelStr, ref DhDbGlobals.CHECK_BESTAND_REFERENTIES_MET_MAKEN_BAT_FILE);
          VerwerkStandaardBoolean(ParamRow10[2], SleutelStr, ref DhDbGlobals.CHECK_BESTAND_REFERENTIES_MET_KOPIEREN_WEZENFILES);
          if (DhDbGlobals.CHECK_BESTAND_REFERENTIES)
          {
            DhDbGlobals.DWING_ZONDER_ZOEKMODUS_AF = true;
          }
          break;

        case SleutelWoordenEnum.checkopfoutebereiken:
          VerwerkStandaardBoolean(TokenStr, SleutelStr, ref DhDbGlobals.CHECK_FOUTE_BEREIKEN);
          if (DhDbGlobals.CHECK_FOUTE_BEREIKEN)
          {
            DhDbGlobals.DWING_ZONDER_ZOEKMODUS_AF = true;
          }
          break;
        case SleutelWoordenEnum.checklegeeigenschapswaarden:
          VerwerkStandaardBoolean(TokenStr, SleutelStr, ref DhDbGlobals.CHECK_LEGE_EIGENSCHAPSWAARDEN);
          if (DhDbGlobals.CHECK_LEGE_EIGENSCHAPSWAARDEN)
          {
            DhDbGlobals.DWING_ZONDER_ZOEKMODUS_AF = true;
          }
          break;
        case SleutelWoordenEnum.checkongebruiktedeelobjecten:
          string[] ParamRow11 = SplitsWaarde(TokenStr, 3, 3, SleutelStr);
          VerwerkStandaardBoolean(ParamRow11[0], SleutelStr, ref DhDbGlobals.CHECK_ONGEBRUIKTE_DEELOBJECTEN);
          VerwerkStandaardBoolean(ParamRow11[1], SleutelStr, ref DhDbGlobals.CHECK_ONGEBRUIKTE_DEELOBJECTEN_MET_RAPPORTAGE);
          VerwerkStandaardBoolean(ParamRow11[2], SleutelStr, ref DhDbGlobals.CHECK_ONGEBRUIKTE_DEELOBJECTEN_MET_VERWIJDEREN);
          // Read-write is forced only when both the check and its delete field are true; reporting
          // alone does not force it.
          if (DhDbGlobals.CHECK_ONGEBRUIKTE_DEELOBJECTEN && DhDbGlobals.CHECK_ONGEBRUIKTE_DEELOBJECTEN_MET_VERWIJDEREN)
          {
            DhDbGlobals.DWING_DB_READWRITE_AF_TIJDENS_HC = true;
          }
          break;
        case SleutelWoordenEnum.checkongebruikteknijpfilters:
          string[] ParamRow12 = SplitsWaarde(TokenStr, 3, 3, SleutelStr);
          VerwerkStandaardBoolean(ParamRow12[0], SleutelStr, ref DhDbGlobals.CHECK_ONGEBRUIKTE_KNIJPFILTERS);
          VerwerkStandaardBoolean(ParamRow12[1], SleutelStr, ref DhDbGlobals.CHECK_ONGEBRUIKTE_KNIJPFILTERS_MET_RAPPORTAGE);
          VerwerkStandaardBoolean(ParamRow12[2], SleutelStr, ref DhDbGlobals.CHECK_ONGEBRUIKTE_KNIJPFILTERS_MET_VERWIJDEREN);
          if (DhDbGlobals.CHECK_ONGEBRUIKTE_KNIJPFILTERS && DhDbGlobals.CHECK_ONGEBRUIKTE_KNIJPFILTERS_MET_VERWIJDEREN)
          {
            DhDbGlobals.DWING_DB_READWRITE_AF_TIJDENS_HC = true;
          }
          break;
        case SleutelWoordenEnum.checkoverlappendebos:
          VerwerkStandaardBoolean(TokenStr, SleutelStr, ref DhDbGlobals.CHECK_OVERLAPPENDE_BOS);
          break;

        case SleutelWoordenEnum.checkuniekecadcodes:
          // Seven flags with an optional eighth CCA version string, applied only when non-empty.
          string[] ParamRow13 = SplitsWaarde(TokenStr, 7, 8, SleutelStr);
          VerwerkStandaardBoolean(ParamRow13[0], SleutelStr, ref DhDbGlobals.CHECK_UNIEKE_CAD_CODES);
          VerwerkStandaardBoolean(ParamRow13[1], SleutelStr, ref DhDbGlobals.CHECK_UNIEKE_CAD_CODES_MET_RAPPORTAGE);
          VerwerkStandaardBoolean(ParamRow13[2], SleutelStr, ref DhDbGlobals.CHECK_UNIEKE_CAD_CODES_MET_AANVULLEN);
          VerwerkStandaardBoolean(ParamRow13[3], SleutelStr, ref DhDbGlobals.CHECK_UNIEKE_CAD_CODES_MET_WARNINGS);
          VerwerkStandaardBoolean(ParamRow13[4], SleutelStr, ref DhDbGlobals.CHECK_UNIEKE_CAD_CODES_MET_CCA_GEBRUIK_BIJ_ANALYSE);
          VerwerkStandaardBoolean(ParamRow13[5], SleutelStr, ref DhDbGlobals.CHECK_UNIEKE_CAD_CODES_MET_CCA_RAPPORTAGE);
          VerwerkStandaardBoolean(ParamRow13[6], SleutelStr, ref DhDbGlobals.CHECK_UNIEKE_CAD_CODES_MET_CCA_TOON_POTENTIELE_HERBRUIKBAARHEID);
          if (ParamRow13.Length == 8)
          {
            VerwerkStandaardString(ParamRow13[7], ref DhDbGlobals.CHECK_UNIEKE_CAD_CODES_CCA_VERSIE);
          }
          // The check forces no-search mode; filling in codes additionally forces read-write
          // during HC.
          if (DhDbGlobals.CHECK_UNIEKE_CAD_CODES)
          {
            DhDbGlobals.DWING_ZONDER_ZOEKMODUS_AF = true;
            if (DhDbGlobals.CHECK_UNIEKE_CAD_CODES_MET_AANVULLEN)
            {
              DhDbGlobals.DWING_DB_READWRITE_AF_TIJDENS_HC = true;
            }
          }
          break;

        case SleutelWoordenEnum.checkenexportgrondstoffendb:
          VerwerkStandaardBoolean(TokenStr, SleutelStr, ref DhDbGlobals.CHECK_EN_EXPORT_GRONDSTOFFEN_DB);
          if (DhDbGlobals.CHECK_EN_EXPORT_GRONDSTOFFEN_DB)
          {
            DhDbGlobals.DWING_ZONDER_ZOEKMODUS_AF = true;
          }
          break;
        case SleutelWoordenEnum.checkoplegeopbouwitems:
          VerwerkStandaardBoolean(TokenStr, SleutelStr, ref DhDbGlobals.CHECK_OP_LEGE_OPBOUW_ITEMS);
          break;
        case SleutelWoordenEnum.checkfiltersinopbouwmatchenbouwobjecten:
          VerwerkStandaardBoolean(TokenStr, SleutelStr, ref DhDbGlobals.CHECK_FILTERS_IN_OPBOUW_MATCHEN_BOUWOBJECTEN);
          if (DhDbGlobals.CHECK_FILTERS_IN_OPBOUW_MATCHEN_BOUWOBJECTEN)
          {
            DhDbGlobals.DWING_ZONDER_ZOEKMODUS_AF = true;
          }
          break;
        case SleutelWoordenEnum.checklegeleeneigenschappeninkenmerken:
          string[] ParamRow16 = SplitsWaarde(TokenStr, 3, 3, SleutelStr);
          VerwerkStandaardBoolean(ParamRow16[0], SleutelStr, ref DhDbGlobals.CHECK_LEGE_LEENEIGENSCHAPPEN_IN_KENMERKEN);
          VerwerkStandaardBoolean(ParamRow16[1], SleutelStr, ref DhDbGlobals.CHECK_LEGE_LEENEIGENSCHAPPEN_IN_KENMERKEN_MET_RAPPORTAGE);
          VerwerkStandaardBoolean(ParamRow16[2], SleutelStr, ref DhDbGlobals.CHECK_LEGE_LEENEIGENSCHAPPEN_IN_KENMERKEN_MET_VERWIJDEREN);
          if (DhDbGlobals.CHECK_LEGE_LEENEIGENSCHAPPEN_IN_KENMERKEN)
          {
            DhDbGlobals.DWING_ZONDER_ZOEKMODUS_AF = true;
            if (DhDbGlobals.CHECK_LEGE_LEENEIGENSCHAPPEN_IN_KENMERKEN_MET_VERWIJDEREN)
            {
              DhDbGlobals.DWING_DB_READWRITE_AF_TIJDENS_HC = true;
            }
          }
          break;
        case SleutelWoordenEnum.checkopovertolligeopbouwenevteigenschappen:
          string[] ParamRow17 = SplitsWaarde(TokenStr, 2, 2, SleutelStr);
          VerwerkStandaardBoolean(ParamRow17[0], SleutelStr, ref DhDbGlobals.CHECK_OVERTOLLIGE_OPBOUW_EN_EVT_EIGENSCHAPPEN);
          VerwerkStandaardBoolean(ParamRow17[1], SleutelStr, ref DhDbGlobals.CHECK_OVERTOLLIGE_OPBOUW_EN_EVT_EIGENSCHAPPEN_MET_EIGS);
          // No-search mode is forced only when both fields are true.
          if (DhDbGlobals.CHECK_OVERTOLLIGE_OPBOUW_EN_EVT_EIGENSCHAPPEN && DhDbGlobals.CHECK_OVERTOLLIGE_OPBOUW_EN_EVT_EIGENSCHAPPEN_MET_EIGS)
          {
            DhDbGlobals.DWING_ZONDER_ZOEKMODUS_AF = true;
          }
          break;
        case SleutelWoordenEnum.checkbedrijfsvlaggen:
          VerwerkStandaardBoolean(TokenStr, SleutelStr, ref DhDbGlobals.CHECK_BEDRIJFSVLAGGEN);
          break;
        case SleutelWoordenEnum.checkdefinitierefsvanalgobjecten:
          VerwerkStandaardBoolean(TokenStr, SleutelStr, ref DhDbGlobals.CHECK_DEFINITIEREFS_VAN_ALGOBJECTEN);
          break;
        case SleutelWoordenEnum.checkontbrekendespecialeitems:
          VerwerkStandaardBoolean(TokenStr, SleutelStr, ref DhDbGlobals.CHECK_ONTBREKENDE_SPECIALE_ITEMS);
          break;
        case SleutelWoordenEnum.checkeigenschappentovitemcontainer:
          VerwerkStandaardBoolean(TokenStr, SleutelStr, ref DhDbGlobals.CHECK_EIGENSCHAPPEN_TOV_ITEMCONTAINER);
          if (DhDbGlobals.CHECK_EIGENSCHAPPEN_TOV_ITEMCONTAINER)
          {
            DhDbGlobals.DWING_ZONDER_ZOEKMODUS_AF = true;
          }
          break;
        case SleutelWoordenEnum.checkdefaultopbouw:
          VerwerkStandaardBoolean(TokenStr, SleutelStr, ref DhDbGlobals.CHECK_DEFAULT_OPBOUW);
          break;
        case SleutelWoordenEnum.checkenvulaanvolgnummers:
          string[] ParamRow24 = SplitsWaarde(TokenStr, 3, 3, SleutelStr);
          VerwerkStandaardBoolean(ParamRow24[0], SleutelStr, ref DhDbGlobals.CHECK_EN_VUL_AAN_VOLGNUMMERS);
          VerwerkStandaardBoolean(ParamRow24[1], SleutelStr, ref DhDbGlobals.CHECK_EN_VUL_AAN_VOLGNUMMERS_MET_AANVULLEN);
          VerwerkStandaardBoolean(ParamRow24[2], SleutelStr, ref DhDbGlobals.CHECK_EN_VUL_AAN_VOLGNUMMERS_MET_GEEF_ERROR_VOOR_ONTBREKENDE_VOLGNRS);
          break;
        case SleutelWoordenEnum.checkeboconflicteneigenschapwaardenenrecepten:
          VerwerkStandaardBoolean(TokenStr, SleutelStr, ref DhDbGlobals.CHECK_EBO_CONFL_EIGWRD_EN_RECEPT);
          if (DhDbGlobals.CHECK_EBO_CONFL_EIGWRD_EN_RECEPT)
          {
            DhDbGlobals.DWING_ZONDER_ZOEKMODUS_AF = true;
            if (DhDbGlobals.CHECK_EN_VUL_AAN_VOLGNUMMERS_MET_AANVULLEN)
            {
              DhDbGlobals.DWING_DB_READWRITE_AF_TIJDENS_HC = true;
            }
          }
          break;
        case SleutelWoordenEnum.checkopongebruiktekleuren:
          VerwerkStandaardBoolean(TokenStr, SleutelStr, ref DhDbGlobals.CHECK_OP_ONGEBRUIKTE_KLEUREN);
          if (DhDbGlobals.CHECK_OP_ONGEBRUIKTE_KLEUREN)
          {
            DhDbGlobals.DWING_ZONDER_ZOEKMODUS_AF = true;
          }
          break;
        case SleutelWoordenEnum.checkebosinopbouwitemrelatiezijnuniek:
          VerwerkStandaardBoolean(TokenStr, SleutelStr, ref DhDbGlobals.CHECK_EBOS_IN_OPBOUWITEMRELATIE_ZIJN_UNIEK);
          break;
        case SleutelWoordenEnum.checkopsemiweessubobjecten:
          VerwerkStandaardBoolean(TokenStr, SleutelStr, ref DhDbGlobals.CHECK_OP_SEMIWEES_SUBOBJECTEN);
          break;
        case SleutelWoordenEnum.checkopbouwvlagverplichtbijsamenstellen:
          VerwerkStandaardBoolean(TokenStr, SleutelStr, ref DhDbGlobals.CHECK_OPBOUW_VLAG_VERPLICHTBIJSAMENSTELLEN);
          break;
        case SleutelWoordenEnum.checkalgobjectpopulariteitvoordatarelease:
          VerwerkStandaardBoolean(TokenStr, SleutelStr, ref DhDbGlobals.CHECK_ALGOBJECT_POPULARITEIT_VOOR_DATA_RELEASE);
          break;

        case SleutelWoordenEnum.checkcadcodes:
          VerwerkStandaardBoolean(TokenStr, SleutelStr, ref DhDbGlobals.CHECK_CADCODES);
          if (DhDbGlobals.CHECK_CADCODES)
          {
            DhDbGlobals.DWING_ZONDER_ZOEKMODUS_AF = true;
          }
          break;

        case SleutelWoordenEnum.checkarchiefissues:
          VerwerkStandaardBoolean(TokenStr, SleutelStr, ref DhDbGlobals.CHECK_ARCHIEF_ISSUES);
          if (DhDbGlobals.CHECK_ARCHIEF_ISSUES)
          {
            DhDbGlobals.DWING_ZONDER_ZOEKMODUS_AF = true;
          }
          break;

        case SleutelWoordenEnum.checkplusfilters:
          VerwerkStandaardBoolean(TokenStr, SleutelStr, ref DhDbGlobals.CHECK_PLUSFILTERS);
          if (DhDbGlobals.CHECK_PLUSFILTERS)
          {
            DhDbGlobals.DWING_ZONDER_ZOEKMODUS_AF = true;
          }
          break;

        case SleutelWoordenEnum.fixlegezoekbareeigenschappeninbos:
          string[] ParamRow30 = SplitsWaarde(TokenStr, 3, 3, SleutelStr);
          VerwerkStandaardBoolean(ParamRow30[0], SleutelStr, ref DhDbGlobals.FIX_LEGE_ZOEKBARE_EIGENSCHAPPEN_IN_BOS);
          VerwerkStandaardBoolean(ParamRow30[1], SleutelStr, ref DhDbGlobals.FIX_LEGE_ZOEKBARE_EIGENSCHAPPEN_IN_BOS_MET_RAPPORTAGE);
          VerwerkStandaardBoolean(ParamRow30[2], SleutelStr, ref DhDbGlobals.FIX_LEGE_ZOEKBARE_EIGENSCHAPPEN_IN_BOS_MET_FIXEN);
          // Reporting alone forces only no-search mode; the fix field also forces read-write.
          if (DhDbGlobals.FIX_LEGE_ZOEKBARE_EIGENSCHAPPEN_IN_BOS)
          {
            DhDbGlobals.DWING_ZONDER_ZOEKMODUS_AF = true;
            if (DhDbGlobals.FIX_LEGE_ZOEKBARE_EIGENSCHAPPEN_IN_BOS_MET_FIXEN)
            {
              DhDbGlobals.DWING_DB_READWRITE_AF_TIJDENS_HC = true;
            }
          }
          break;

        case SleutelWoordenEnum.fixeigenschappenzoekbaarheid:
          string[] ParamRow31 = SplitsWaarde(TokenStr, 3, 3, SleutelStr);
          VerwerkStandaardBoolean(ParamRow31[0], SleutelStr, ref DhDbGlobals.FIX_EIGENSCHAPPEN_ZOEKBAARHEID);
          VerwerkStandaardBoolean(ParamRow31[1], SleutelStr, ref DhDbGlobals.FIX_EIGENSCHAPPEN_ZOEKBAARHEID_MET_RAPPORTAGE);
          VerwerkStandaardBoolean(ParamRow31[2], SleutelStr, ref DhDbGlobals.FIX_EIGENSCHAPPEN_ZOEKBAARHEID_MET_FIXEN);
          if (DhDbGlobals.FIX_EIGENSCHAPPEN_ZOEKBAARHEID)
          {
            DhDbGlobals.DWING_ZONDER_ZOEKMODUS_AF = true;
            if (DhDbGlobals.FIX_EIGENSCHAPPEN_ZOEKBAARHEID_MET_FIXEN)
            {
              DhDbGlobals.DWING_DB_READWRITE_AF_TIJDENS_HC = true;
            }
          }
          break;

        case SleutelWoordenEnum.rapporteerdeelobjectbomen:
          string[] ParamRow26 = SplitsWaarde(TokenStr, 2, 2, SleutelStr);
          VerwerkStandaardBoolean(ParamRow26[0], SleutelStr, ref DhDbGlobals.RAPPORTEER_DEELOBJECT_BOMEN);
          VerwerkStandaardBoolean(ParamRow26[1], SleutelStr, ref DhDbGlobals.RAPPORTEER_DEELOBJECT_BOMEN_COMPLEET);
          break;
        case SleutelWoordenEnum.rapporteereigenschappenvanbouwobjecten:
          string[] ParamRow27 = SplitsWaarde(TokenStr, 1, 3, SleutelStr);
          // One flag followed by up to two strings, a brand mode and a brand; blank strings keep
          // their earlier values.
          VerwerkStandaardBoolean(ParamRow27[0], SleutelStr, ref DhDbGlobals.RAPPORTEER_EIGS_VAN_BOS);
          if (ParamRow27.Length > 1)
          {
            VerwerkStandaardString(ParamRow27[1], ref DhDbGlobals.RAPPORTEER_EIGS_VAN_BOS_MERKMODUS);
            if (ParamRow27.Length == 3)
            {
              VerwerkStandaardString(ParamRow27[2], ref DhDbGlobals.RAPPORTEER_EIGS_VAN_BOS_MERK);
            }
          }
          if (DhDbGlobals.RAPPORTEER_EIGS_VAN_BOS)
          {
            DhDbGlobals.DWING_ZONDER_ZOEKMODUS_AF = true;
          }
          break;
        case SleutelWoordenEnum.rapporteerontbrekendeabstractebos:
          VerwerkStandaardBoolean(TokenStr, SleutelStr, ref DhDbGlobals.RAPPORTEER_ONTBREKENDE_ABSTRACTE_BOS);
          if (DhDbGlobals.RAPPORTEER_ONTBREKENDE_ABSTRACTE_BOS)
          {
            DhDbGlobals.DWING_ZONDER_ZOEKMODUS_AF = true;
          }
          break;
        case SleutelWoordenEnum.rapporteereigspersoortdo:
          VerwerkStandaardBoolean(TokenStr, SleutelStr, ref DhDbGlobals.RAPPORTEER_EIGS_PER_SOORT_DO);
          if (DhDbGlobals.RAPPORTEER_EIGS_PER_SOORT_DO)
          {
            DhDbGlobals.DWING_ZONDER_ZOEKMODUS_AF = true;
          }
          break;
        case SleutelWoordenEnum.rapporteervullingperbedrijfpersoort:
          VerwerkStandaardBoolean(TokenStr, SleutelStr, ref DhDbGlobals.RAPPORTEER_VULLING_PER_BED_PER_SO);
          if (DhDbGlobals.RAPPORTEER_VULLING_PER_BED_PER_SO)
          {
            DhDbGlobals.DWING_ZONDER_ZOEKMODUS_AF = true;
          }
          break;
        case SleutelWoordenEnum.rapporteeralleebos:
          VerwerkStandaardBoolean(TokenStr, SleutelStr, ref DhDbGlobals.RAPPORTEER_ALLE_EBOS);
          if (DhDbGlobals.RAPPORTEER_ALLE_EBOS)
          {
            DhDbGlobals.DWING_ZONDER_ZOEKMODUS_AF = true;
          }
          break;
        case SleutelWoordenEnum.raporteerfabrikantpresentatiedata:
          VerwerkStandaardBoolean(TokenStr, SleutelStr, ref DhDbGlobals.RAPPORTEER_FABRIKANT_PRESENTATIE_DATA);
          break;


        case SleutelWoordenEnum._commentblokstart:
          CommentLevel++;
          break;

        case SleutelWoordenEnum._commentblokeind:
          // A closing marker at level 0 is ignored instead of driving the level negative.
          if (CommentLevel > 0)
          {
            CommentLevel--;
          }
          break;

        default:
          // Reached for a keyword that is in the table but has no case above, so a new enum member
          // needs a case as well.
          throw new DhDbException("COMCNF_VITEM_ONBEK2", DhDbLogSeverity.Error, "Onbekende sleutel in configuratiefile: [" + SleutelStr + "]", null);
      }
    }


    /// <summary>
    /// Maps the file's 1-based number onto DhDbLogSeverity by adding 15, so "3" gives 18. The sum
    /// is checked against the numeric values of Trace01 and Trace06, and the errors quote the
    /// number as written. CurTraceLevel is assigned directly, without touching TraceLevelLock.
    /// </summary>
    void VerwerkTraceLevel(string TraceLevelStr)
    {
      Int32 TraceLevelInt;
      try
      {
        // Int32.Parse fails on empty, non-numeric or out-of-range text; the cause is kept as the
        // inner exception.
        TraceLevelInt = System.Int32.Parse(TraceLevelStr);
      }
      catch (Exception Ex)
      {
        throw new DhDbException("COMCNF_TRALEV_NOK", DhDbLogSeverity.Error, "Configuratiefile: tracelevel niet toegestaan, moet int zijn: " + TraceLevelStr, Ex);
      }

      // Omzetten interface nummer naar log-nummer
      Int32 TraceLevel = 15 + TraceLevelInt; // 1-6 ==> 16-21

      // minimaal 16, maximaal 21 
      Int32 TraceLevelMin = (int)DhDbLogSeverity.Trace01;
      // Both bounds come from the enum, so the accepted range follows any change to the Trace01 or
      // Trace06 values.
      Int32 TraceLevelMax = (int)DhDbLogSeverity.Trace06;
      if (TraceLevel < TraceLevelMin)
      {
        throw new DhDbException("COMCNF_TRALEV_MIN", DhDbLogSeverity.Error, "Configuratiefile: tracelevel te klein: " + TraceLevelInt, null);
      }
      if (TraceLevel > TraceLevelMax)
      {
        throw new DhDbException("COMCNF_TRALEV_MAX", DhDbLogSeverity.Error, "Configuratiefile: tracelevel te groot: " + TraceLevelInt, null);
      }
      DhDbLog.CurTraceLevel = (DhDbLogSeverity)TraceLevel;
    }


    // IndexNrStr is de waarde van een sleutel, die het indexnr voorstelt in de rij van bools Sleutel
    void VerwerkIndexVoorBoolArray(string IndexNrStr, string Sleutel, bool[] BoolRow)
    {
      // The value is a single number, not split on ';', so one line sets one index. Entries are
      // only ever set to true; a repeated index is harmless and nothing is cleared.
      int IndexNr;
      try
      {
        IndexNr = System.Int32.Parse(IndexNrStr);
      }
      catch (Exception Ex)
      {
        throw new DhDbException("COMCNF_VINTVBLAR_NOTINT", DhDbLogSeverity.Error, "Configuratiefile: indexnr niet toegestaan voor " + Sleutel + ", moet int zijn: " + IndexNrStr, Ex);
      }

      // The index must lie within the array that DhDbGlobals provides, so the size of that
      // array sets the largest index allowed here.
      if (IndexNr < 0)
      {
        throw new DhDbException("COMCNF_VINTVBLAR_MIN", DhDbLogSeverity.Error, "Configuratiefile: indexnr te klein voor " + Sleutel + ": " + IndexNr, null);
      }
      if (IndexNr >= BoolRow.Length)
      {
        throw new DhDbException("COMCNF_VINTVBLAR_MAX", DhDbLogSeverity.Error, "Configuratiefile: indexnr te groot voor " + Sleutel + ": " + IndexNr, null);
      }
      // "2" on an array of length 5 sets element 2. "5" fails the check above, because valid
      // indexes run from 0 to Length-1.
      BoolRow[IndexNr] = true;
    }

    /// <summary>
    /// bool.Parse accepts "true" or "false" in any letter case, with surrounding white space. "1",
    /// "yes" or an empty value throw, and Target is written only after a successful parse.
    /// </summary>
    void VerwerkStandaardBoolean(string Waarde, string Sleutel, ref bool Target)
    {
      bool Result = ParseBool(Waarde, Sleutel);
      Target = Result;
    }


    /// <summary>
    /// A blank field leaves Target as it was, which is how optional string fields keep their
    /// defaults. Waarde must not be null; callers pass fields from SplitsWaarde.
    /// </summary>
    void VerwerkStandaardString(string Waarde, ref string Target)
    {
      string TrimmedWaarde = Waarde.Trim();
      if (!String.IsNullOrEmpty(TrimmedWaarde))
      {
        Target = TrimmedWaarde;
      }
    }

    /// <summary>
    /// Strips one pair of enclosing double quotes when both are present, so "\"C:\\a b\"" becomes
    /// C:\a b. MoetEmbeddedZijn makes the quotes mandatory, and MagLeegZijn allows an empty value,
    /// which then leaves Target unchanged.
    /// </summary>
    void VerwerkEmbeddedString(string Waarde, string Sleutel, bool MagLeegZijn, bool MoetEmbeddedZijn, ref string Target)
    {
      // The assert only logs; the following Trim still needs a non-null Waarde.
      DhDbLog.LogAssert(Waarde != null, "COMCNF_VWEMBSTR_WAARDENULL");
      string TrimmedWaarde = Waarde.Trim();

      if (TrimmedWaarde == String.Empty)
      {
        if (!MagLeegZijn)
        {
          throw new DhDbException("COMCNF_VWEMBSTR_ISLEEG", DhDbLogSeverity.Error, "Configuratiefile: waarde van " + Sleutel + " is leeg ", null);
        }
      }
      else
      {
        int Length = TrimmedWaarde.Length;
        // The Length >= 2 test stops a lone '"' from counting as both opening and closing quote.
        // The value "\"\"" gives an empty string, which is written.
        bool IsEmbedded = Length >= 2 && TrimmedWaarde[0] == '"' && TrimmedWaarde[Length - 1] == '"';
        string Result = TrimmedWaarde;

        if (IsEmbedded)
        {
          Result = TrimmedWaarde.Substring(1, Length - 2);
        }
        else if (MoetEmbeddedZijn)
        {
          throw new DhDbException("COMCNF_VWEMBSTR_NOEMBED", DhDbLogSeverity.Error, "Configuratiefile: waarde van " + Sleutel + " niet toegestaan, moet embedded zijn: [" + Waarde + "]", null);
        }
        Target = Result;
      }
    }




    // ZoekDump-optie "hot" activeren op een of meer Ebo's
    public class AldeRenZoekDumpHotEbo
    {
      /// <summary>
      /// Sentinel meaning every ebo of the given BO. The BoId constructor stores it in place of any
      /// negative number, so no stored per-BO number can collide with it.
      /// </summary>
      const int ALLE_EBOS = int.MinValue;

      /// <summary>
      /// Records which of the two keys produced the entry; EboIsHot does not look at it.
      /// </summary>
      public bool Up;
      public bool MetBoId;
      public Guid BoId;
      public int EboNr;

      /// <summary>
      /// Per-BO form: any negative EboNrInBo, for example "-1" after the dot, selects all ebos of
      /// that BO.
      /// </summary>
      internal AldeRenZoekDumpHotEbo(bool Up, Guid BoId, int EboNrInBo)
      {
        this.Up = Up;
        MetBoId = true;
        this.BoId = BoId;
        if (EboNrInBo < 0)
        {
          EboNr = ALLE_EBOS;
        }
        else
        {
          EboNr = EboNrInBo;
        }
      }
      /// <summary>
      /// Global form: EboNr is compared against the global sequence number, and BoId stays
      /// Guid.Empty.
      /// </summary>
      internal AldeRenZoekDumpHotEbo(bool Up, int EboNr)
      {
        this.Up = Up;
        MetBoId = false;
        BoId = Guid.Empty;
        this.EboNr = EboNr;
      }

      /// <summary>
      /// With a BoId, both the BO and the in-BO number must match, or the entry must hold
      /// ALLE_EBOS. Without one, only EboVolgNr is compared and the other arguments are ignored. An
      /// entry (X, -1) is hot for every ebo of BO X and for none of any other BO.
      /// </summary>
      public bool EboIsHot(Guid BoId, int EboNrInBo, int EboVolgNr)
      {
        bool Result;
        if (MetBoId)
        {
          Result = (EboNr == EboNrInBo || EboNr == ALLE_EBOS) && this.BoId == BoId;
        }
        else
        {
          Result = EboNr == EboVolgNr;
        }
        return Result;
      }
    }

    /// <summary>
    /// Each ';'-separated entry is either a plain number, a global sequence number, or
    /// "guid.number", a number inside that BO; "12;&lt;guid&gt;.3" adds two entries. The list is
    /// created on first use and shared by both keys and every line, so entries accumulate.
    /// </summary>
    void VerwerkZoekDumpHotEbos(string Waarde, bool Up, string Sleutel)
    {
      // An empty value still yields one empty entry, which then fails as a bad EboNr.
      string[] InputRow = SplitsWaarde(Waarde, 1, int.MaxValue, Sleutel);
      if (DhDbGlobals.ZOEKDUMP_HOT_EBO_LIST == null)
      {
        // The extra 10 is only initial capacity; the list grows as later lines add entries.
        DhDbGlobals.ZOEKDUMP_HOT_EBO_LIST = new List<AldeRenZoekDumpHotEbo>(InputRow.Length + 10);
      }
      for (int i = 0; i < InputRow.Length; i++)
      {
        // 1-based position of the entry, used only in error messages.
        int Plek = i + 1;

        string CurWaarde = InputRow[i];

        // The first '.' decides the form; a Guid string contains no dots.
        int PlekVanPunt = CurWaarde.IndexOf('.');
        AldeRenZoekDumpHotEbo NewEbo;
        if (PlekVanPunt < 0)
        {
          NewEbo = ParseGlobaalEboNr(CurWaarde, Waarde, Sleutel, Up, Plek);
        }
        else
        {
          NewEbo = ParseBoIdMetEboNr(CurWaarde, Waarde, Sleutel, Up, PlekVanPunt, Plek);
        }
        DhDbGlobals.ZOEKDUMP_HOT_EBO_LIST.Add(NewEbo);
      }
    }
    /// <summary>
    /// The entry must be a whole int; "1.5" never arrives here because it contains a dot.
    /// </summary>
    static AldeRenZoekDumpHotEbo ParseGlobaalEboNr(string CurWaarde, string Waarde, string Sleutel, bool Up, int Plek)
    {
      int EboNr;
      bool IsParsed = int.TryParse(CurWaarde, out EboNr);
      if (!IsParsed)
      {
        throw new DhDbException("COMCNF_PRSGLBEBONR_EBONR", DhDbLogSeverity.Error, "Configuratiefile: waarde van " + Sleutel + " niet toegestaan, op plek " + Plek + " is EboNr fout: [" + CurWaarde + "] in [" + Waarde + "]", null);
      }
      return new AldeRenZoekDumpHotEbo(Up, EboNr);
    }

    /// <summary>
    /// Splits at the first dot, so in "x.1.2" the text "1.2" fails the int parse. Guid.TryParse
    /// accepts the standard Guid string formats. A negative number after the dot becomes ALLE_EBOS
    /// in the constructor.
    /// </summary>
    static AldeRenZoekDumpHotEbo ParseBoIdMetEboNr(string CurWaarde, string Waarde, string Sleutel, bool Up, int PlekVanPunt, int Plek)
    {
      string BoIdStr = CurWaarde.Substring(0, PlekVanPunt);
      string EboNrStr = CurWaarde.Substring(PlekVanPunt + 1);
      Guid BoId;
      bool IsParsedBoId = Guid.TryParse(BoIdStr, out BoId);
      if (!IsParsedBoId)
      {
        throw new DhDbException("COMCNF_PRSBOIDEBONR_BOID", DhDbLogSeverity.Error, "Configuratiefile: waarde van " + Sleutel + " niet toegestaan, op plek " + Plek + " is BoId fout: [" + BoIdStr + "] in [" + CurWaarde + "] in [" + Waarde + "]", null);
      }
      int EboNr;
      bool IsParsedEbo = int.TryParse(EboNrStr, out EboNr);
      if (!IsParsedEbo)
      {
        throw new DhDbException("COMCNF_PRSBOIDEBONR_EBONRINBO", DhDbLogSeverity.Error, "Configuratiefile: waarde van " + Sleutel + " niet toegestaan, op plek " + Plek + " is EboNr-in-BO fout: [" + EboNrStr + "] in [" + CurWaarde + "] in [" + Waarde + "]", null);
      }
      return new AldeRenZoekDumpHotEbo(Up, BoId, EboNr);
    }

    /// <summary>
    /// Three flags, check;fill;force. Filling without checking is rejected, and force is kept only
    /// when filling. "false;true;x" throws, "true;false;true" stores force false, and
    /// "true;true;true" stores all three and forces read-write during HC.
    /// </summary>
    void VerwerkCheckEnVulNlsfbInfo(string Waarde, string Sleutel)
    {
      string[] InputRow = SplitsWaarde(Waarde, 3, 3, Sleutel);
      bool Check = ParseBool(InputRow[0], Sleutel);
      bool Vul = ParseBool(InputRow[1], Sleutel);
      bool Force = ParseBool(InputRow[2], Sleutel);

      // The non-short-circuit & gives the same result as && for bools; all three fields are
      // already parsed at this point.
      if (!Check & Vul)
      {
        throw new DhDbException("COMCNF_VCHVNLSFB_COMBI", DhDbLogSeverity.Error, "Configuratiefile: waarde van " + Sleutel + " niet toegestaan, combinatie mag niet: [" + Waarde + "]", null);
      }
      if (!Vul)
      {
        Force = false;
      }
      DhDbGlobals.CHECK_NLSFB_INFO = Check;
      DhDbGlobals.VUL_NLSFB_INFO = Vul;
      DhDbGlobals.NLSFB_INFO_FORCEER_NIEUW = Force;
      if (Vul)
      {
        DhDbGlobals.DWING_DB_READWRITE_AF_TIJDENS_HC = true;
      }
    }


    /// <summary>
    /// Pairs of drive letter and buffer size, at most 26 pairs (52 fields). "C;4096;d;512" sets
    /// element 2 to 4096 and element 3 to 512. Every call creates a fresh 26-entry table in which
    /// drives not named stay 0.
    /// </summary>
    void VerwerkPreParseBufferSizes(string Waarde, string Sleutel, out UInt16[] PreParseBufferSizeRow)
    {
      string[] StringRow = SplitsWaarde(Waarde, 2, 52, Sleutel);
      int StringRowLength = StringRow.Length;
      if (StringRowLength % 2 != 0)
      {
        throw new DhDbException("COMCNF_VPPRSBS_NODD", DhDbLogSeverity.Error, "Configuratiefile: waarde van " + Sleutel + " niet toegestaan, moet even aantal parameters zijn: [" + Waarde + "]", null);
      }

      PreParseBufferSizeRow = new UInt16[26];
      // With an even count, stepping by 2 up to Length-1 visits every pair exactly once.
      for (int i = 0; i < StringRowLength - 1; i += 2)
      {
        int DriveNr = ParseDriveLetter(StringRow[i], Sleutel);
        // Zero means not yet given, which is sound because sizes have a minimum of 1. Naming a
        // drive twice, including as "c" and "C", throws.
        if (PreParseBufferSizeRow[DriveNr] != 0)
        {
          throw new DhDbException("COMCNF_VPPRSBS_MULT", DhDbLogSeverity.Error, "Configuratiefile: waarde van " + Sleutel + " niet toegestaan, drive meermaals opgegeven: [" + StringRow[i] + "]", null);
        }
        // The range 1..65535 guarantees the cast to UInt16 loses nothing.
        UInt16 BufferSize = (UInt16)ParseUint(StringRow[i + 1], Sleutel, 1, ushort.MaxValue);
        PreParseBufferSizeRow[DriveNr] = BufferSize;
      }
    }



    /// <summary>
    /// Any parse failure is rethrown as COMCNF_BLPARS_NOK with the key and the offending text.
    /// </summary>
    bool ParseBool(string BoolStr, string Sleutel)
    {
      try
      {
        bool Result = bool.Parse(BoolStr);
        return Result;
      }
      catch (Exception Ex)
      {
        throw new DhDbException("COMCNF_BLPARS_NOK", DhDbLogSeverity.Error, "Configuratiefile: waarde van " + Sleutel + " niet toegestaan, moet bool zijn: [" + BoolStr + "]", Ex);
      }
    }


    /// <summary>
    /// UInt32.Parse allows surrounding white space. "-1" and values above 4294967295 overflow,
    /// "abc" or "" are format errors, and all of them are wrapped with the key name.
    /// </summary>
    UInt32 ParseUint(string UintStr, string Sleutel)
    {
      try
      {
        UInt32 Result = UInt32.Parse(UintStr);
        return Result;
      }
      catch (Exception Ex)
      {
        throw new DhDbException("COMCNF_UIPARS1_PARS", DhDbLogSeverity.Error, "Configuratiefile: waarde van " + Sleutel + " niet toegestaan, moet uint zijn: [" + UintStr + "]", Ex);
      }
    }


    /// <summary>
    /// Range-checked variant, used for buffer sizes. The bounds are checked after the plain parse
    /// so the error codes tell a syntax error from a range error.
    /// </summary>
    UInt32 ParseUint(string UintStr, string Sleutel, UInt32 Min, UInt32 Max)
    {
      UInt32 Result = ParseUint(UintStr, Sleutel);
      if (Result < Min)
      {
        throw new DhDbException("COMCNF_UIPARS2_MIN", DhDbLogSeverity.Error, "Configuratiefile: waarde van " + Sleutel + " niet toegestaan, moet minimaal " + Min + " zijn: [" + UintStr + "]", null);
      }
      if (Result > Max)
      {
        throw new DhDbException("COMCNF_UIPARS2_MAX", DhDbLogSeverity.Error, "Configuratiefile: waarde van " + Sleutel + " niet toegestaan, moet maximaal " + Max + " zijn: [" + UintStr + "]", null);
      }
      return Result;
    }



    /// <summary>
    /// Maps a single ASCII letter to 0..25 regardless of case, so 'c' and 'C' both give 2. An empty
    /// string also fails the length test, and digits or other characters fail the letter test.
    /// </summary>
    int ParseDriveLetter(string DriveLetterStr, string Sleutel)
    {
      if (DriveLetterStr.Length != 1)
      {
        throw new DhDbException("COMCNF_PRSDRLTR_LANG", DhDbLogSeverity.Error, "Configuratiefile: waarde van " + Sleutel + " niet toegestaan, driveletter-aanduiding is te lang: [" + DriveLetterStr + "]", null);
      }
      char DriveLetter = DriveLetterStr[0];
      int DriveLetterId;
      if (DriveLetter >= 'a' && DriveLetter <= 'z')
      {
        DriveLetterId = DriveLetter - 'a';
      }
      else if (DriveLetter >= 'A' && DriveLetter <= 'Z')
      {
        DriveLetterId = DriveLetter - 'A';
      }
      else
      {
        throw new DhDbException("COMCNF_PRSDRLTR_CHAR", DhDbLogSeverity.Error, "Configuratiefile: waarde van " + Sleutel + " niet toegestaan, driveletter-aanduiding is fout char: [" + DriveLetterStr + "]", null);
      }
      return DriveLetterId;
    }



    /// <summary>
    /// String.Split keeps empty entries, so "a;;b" gives three parameters and a trailing ';' adds
    /// an empty one. The count is checked before trimming, so blank entries count, and an empty
    /// Waarde yields one empty entry, which satisfies a minimum of 1.
    /// </summary>
    string[] SplitsWaarde(string Waarde, int MinAantParam, int MaxAantParam, string Sleutel)
    {
      string[] ParamRow = Waarde.Split(SEPARATOR);

      if (ParamRow.Length < MinAantParam || ParamRow.Length > MaxAantParam)
      {
        throw new DhDbException("COMCNF_SPLTVAL_NPAR", DhDbLogSeverity.Error, "Configuratiefile: waarde van " + Sleutel + " niet toegestaan, moet " + MinAantParam + " tot " + MaxAantParam + " parameters zijn: [" + Waarde + "]", null);
      }
      for (int i = 0; i < ParamRow.Length; i++)
      {
        ParamRow[i] = ParamRow[i].Trim();
      }
      return ParamRow;
    }

    /// <summary>
    /// Parses one conditional-options line and appends it. The list is passed by ref so that
    /// creating it on first use reaches the global, and repeated lines accumulate in file order.
    /// </summary>
    void LeesConditioneleOptiesEnBewaar(string Waarde, string Sleutel, int AantOpties, ref List<sAldeRenConditioneleOpties> OptiesLijst)
    {
      sAldeRenConditioneleOpties Opties = LeesConditioneleOpties(Waarde, Sleutel, AantOpties);
      if (OptiesLijst == null)
      {
        OptiesLijst = new List<sAldeRenConditioneleOpties>();
      }
      OptiesLijst.Add(Opties);
    }

    /// <summary>
    /// One parsed dbopenopties or dbpopenopties line: its raw text, its conditions and its option
    /// set.
    /// </summary>
    public struct sAldeRenConditioneleOpties
    {
      /// <summary>
      /// Raw value text as written after the '='.
      /// </summary>
      public string ConfigFileStr;
      /// <summary>
      /// Null when the line had no conditions, only an option set.
      /// </summary>
      public AldeRenConditieData[] ConditieDataRow;
      public byte[] Opties;
    }

    /// <summary>
    /// One condition: three byte indexes for the left operand, its function and the comparison,
    /// plus the right-hand text. RhsOperandObj is not filled in this file.
    /// </summary>
    public class AldeRenConditieData
    {
      public byte LhsOperandIndex;
      public byte LhsOperandFunctieIndex;
      public byte VergelijkOperatorIndex;
      public string RhsOperandStr;
      public object RhsOperandObj;
    }

    /// <summary>
    /// Values come in groups of four (left operand, left function, comparison operator, right-hand
    /// text), followed by one options field. So the count must be 4k+1: 1 gives no conditions, 5
    /// gives one, and 9 gives two with the options at index 8. Counts of 4 or 6 are rejected.
    /// </summary>
    sAldeRenConditioneleOpties LeesConditioneleOpties(string Waarde, string Sleutel, int AantOpties)
    {
      string[] Values = SplitsWaarde(Waarde, 1, Int32.MaxValue, Sleutel);
      int Params = Values.Length;
      int Conditions = Params / 4;
      if (Conditions * 4 + 1 != Params)
      {
        throw new DhDbException("COMCNF_LSCNDOPT_NPAR", DhDbLogSeverity.Error, String.Format("Configuratiefile: waarde van sleutel {0} incorrect, aantal parameters moet viervoud+1 zijn: [{1}], #param={2}", Sleutel, Waarde, Params), null);
      }


      sAldeRenConditioneleOpties Result;
      // All struct fields are assigned before use, as C# requires for a local struct whose fields
      // are read.
      Result.ConfigFileStr = Waarde;
      Result.ConditieDataRow = null;
      if (Conditions > 0)
      {
        Result.ConditieDataRow = new AldeRenConditieData[Conditions];
      }
      // ParseParamAlsByte advances ParamIndex for the first three fields and the right-hand text
      // is advanced by hand. After the loop the index equals Conditions*4, which is the options
      // field.
      int ParamIndex = 0;
      for (int i = 0; i < Conditions; i++)
      {
        AldeRenConditieData CurCondition = new AldeRenConditieData();
        CurCondition.LhsOperandIndex = ParseParamAlsByte(Values[ParamIndex], ref ParamIndex, Sleutel, Waarde);
        CurCondition.LhsOperandFunctieIndex = ParseParamAlsByte(Values[ParamIndex], ref ParamIndex, Sleutel, Waarde);
        CurCondition.VergelijkOperatorIndex = ParseParamAlsByte(Values[ParamIndex], ref ParamIndex, Sleutel, Waarde);
        // The right-hand operand is kept as text without validation.
        CurCondition.RhsOperandStr = Values[ParamIndex];
        ParamIndex++;

        Result.ConditieDataRow[i] = CurCondition;
      }
      string OptieStr = Values[ParamIndex];
      // All spaces, including inner ones, are removed before the text goes to
      // ParseConfigParameterSet.
      OptieStr = OptieStr.Replace(" ", String.Empty);
      Result.Opties = DhDbGlobals.ParseConfigParameterSet(OptieStr, AantOpties, true, Sleutel);
      return Result;
    }

    /// <summary>
    /// Accepts only 0..255, so "256" or "-1" fail. ParamIndex is advanced only on success, so the
    /// error message reports the 0-based position of the failing field.
    /// </summary>
    static byte ParseParamAlsByte(string CurParam, ref int ParamIndex, string Sleutel, string Waarde)
    {
      byte Result;
      bool IsParsed = byte.TryParse(CurParam, out Result);
      if (!IsParsed)
      {
        throw new DhDbException("COMCNF_PRSPARABT_NOTBYT", DhDbLogSeverity.Error, String.Format("Configuratiefile: waarde van sleutel {0} incorrect, parameter {1} [{2}] in: [{3}] kan ik niet parsen als byte", Sleutel, ParamIndex, CurParam, Waarde), null);
      }
      ParamIndex++;
      return Result;
    }


    //---------------------------------------------------------------
    // Configuratie-sleutelwoorden
    //---------------------------------------------------------------
    enum SleutelWoordenEnum
    {
      /// <summary>
      /// Each member name is the keyword exactly as matched: lookup lowercases the key from the
      /// file, so a member containing uppercase letters could never match. Member order plays no
      /// part in the lookup. Adding a member also widens the '=' search window if it is the longest
      /// name.
      /// </summary>
      tabgescheidenlogfiletoegestaan,
      timeoutdynamischtracelevel,
      tracelevel,
      tracelevellock,
      logbuffersize,
      threadlogging,
      toonitemidinitemstring,
      dbopenopties,
      dbpopenopties,
      leesflexdatain,
      preparsesqlservercedbs,
      preparsesqlservercedbsmetchecksum,
      verhinderkopierendbnaarlokaal,
      verhindersscempdb,
      sqlservercedatabasetest,
      sscewerkfilevanreadonlydbintempdir,
      memorylogging,
      coulantmodus,
      coulantmodusinstantiesinlezen,
      coulantmodusinstantiesmuteren,
      mutatiereeksgeforceerdopenen,
      stopbijfalenhealthcheck,
      versieverschilbijmakenbinairefile,
      databaseversieupdaten,
      negeerzoekbaarnietoverrulebaar,
      negeerverplichttonennietoverrulebaar,
      maakooksqlscriptbijhc,
      zoekdumpsettings,
      zoekdumphotebodown,
      zoekdumphoteboup,
      maakzoekdumpbijzoekdeelopdrachttype,
      aantalteloggendeletedebosbijzoeken,

      skiponverplichteopbouwbijvirginuppropagatienaarproduct,
      controlesbijzoeken,
      alternatiefpadsolsarenmagazijn,
      alternatiefpadresources,
      preparsebuffersize,
      logbulkfiletimingsizes,
      param,
      maakbinairefile,
      maakbinaireverschilfile,
      maakfysiekedbuitbinfile,
      compactsqlservercedatabase,
      updatekoudeinfoindb,
      voersqlscriptuit,


      /// <summary>
      /// Keys from here up to the fix group mostly enable checks, and many of them force no-search
      /// or read-write modes when true.
      /// </summary>
      checkenvulnlsfbinfo,
      checkdeelobjectnamenenitemnamenzijnuniek,
      checkmerkenzijnuniekenbekend,
      checkbouwobjectenzijncompleet,
      checkopteveelkenmerkeigsenopbouwinbos,
      checkbestandreferenties,
      checkopfoutebereiken,
      checklegeeigenschapswaarden,
      checkongebruiktedeelobjecten,
      checkongebruikteknijpfilters,
      checkoverlappendebos,
      checkuniekecadcodes,
      checkenexportgrondstoffendb,
      checkoplegeopbouwitems,
      checkfiltersinopbouwmatchenbouwobjecten,
      checklegeleeneigenschappeninkenmerken,
      checkopovertolligeopbouwenevteigenschappen,
      checkbedrijfsvlaggen,
      checkdefinitierefsvanalgobjecten,
      checkontbrekendespecialeitems,
      checkeigenschappentovitemcontainer,
      checkdefaultopbouw,
      checkenvulaanvolgnummers,
      checkeboconflicteneigenschapwaardenenrecepten,
      checkopongebruiktekleuren,
      checkebosinopbouwitemrelatiezijnuniek,
      checkopsemiweessubobjecten,
      checkopbouwvlagverplichtbijsamenstellen,
      checkalgobjectpopulariteitvoordatarelease,
      checkcadcodes,
      checkarchiefissues,
      checkplusfilters,

      fixlegezoekbareeigenschappeninbos,
      fixeigenschappenzoekbaarheid,


      rapporteerdeelobjectbomen,
      rapporteereigenschappenvanbouwobjecten,
      rapporteerontbrekendeabstractebos,
      rapporteereigspersoortdo,
      rapporteervullingperbedrijfpersoort,
      rapporteeralleebos,
      raporteerfabrikantpresentatiedata,

      _commentregel,
      _commentblokstart,
      _commentblokeind
    }
  }
}
