/*
 * Checks and bookkeeping for a CCA database and its files, plus the numbering rules of a cad code
 * specification. The static helpers send SQL through a shared DbCommand whose CommandText each
 * step overwrites. They count live and ended records in archief, mark live ones with a '@' end
 * time and validate consistency. They also record start and end of an action in archiveeractie.
 * File helpers build, parse and choose CCA file names of the form stem(version)postfix plus
 * extension. CadCodeSpecificatie numbers code words in mixed radix, one alphabet per character
 * position, and groups words into clusters.
 */
using DorviNo;
using System;
using System.Collections;
using System.Data.Common;
using System.IO;

namespace DhDbData.HealthChecks
{
    internal partial class DhDbCadCode
    {
        #region Cad Code Archief (CCA) aid.

        /// <summary>
        /// Doubles every single quote so the value can sit inside a quoted SQL literal, e.g. a'b
        /// becomes a''b; null stays null, and string concatenation then adds nothing.
        /// </summary>
        private static string SqlTekst(string Waarde)
        {
            return Waarde == null ? null : Waarde.Replace("'", "''");
        }

        /// <summary>
        /// Counts live records (tijdeind null) and ended ones (tijdeind set), then logs both
        /// counts. An expected count below zero skips its check. For example, SollAantActief -1
        /// with SollAantDood 5 only throws if the ended count differs from 5. The out values are
        /// set before any throw.
        /// </summary>
        private static void TelEnEvtControleerAantalCcaRecs(string OldOrNew,
            int SollAantActief, int SollAantDood,
            out int CurAantActief, out int CurAantDood,
            DhDbDatabaser CcaDb, DbCommand Command)
        {
            string partSelect = "select count(*) from archief where tijdeind is ";

            Command.CommandText = partSelect + "null;";
            CurAantActief = CcaDb.QueryLeesScalarInt(Command);

            Command.CommandText = partSelect + "not null;";
            CurAantDood = CcaDb.QueryLeesScalarInt(Command);

            DhDbLog.LogTrace("CADCODE_EEECACCAR_STAT", DhDbLogSeverity.Emphasis,
                OldOrNew + " CCA inhoud #Actief = " + CurAantActief.ToString() +
                " #Dood = " + CurAantDood.ToString());

            if (SollAantActief >= 0 && CurAantActief != SollAantActief)
            {
                throw new DhDbException("CADCODE_EEECACCAR_NACTIEF", DhDbLogSeverity.PrioMinor,
                "CCA inhoud #Actief=" + CurAantActief.ToString() + " ipv " +
                SollAantActief.ToString(), null);
            }
            if (SollAantDood >= 0 && CurAantDood != SollAantDood)
            {
                throw new DhDbException("CADCODE_EEECACCAR_NDOOD", DhDbLogSeverity.PrioMinor,
                "CCA inhoud #Dood=" + CurAantDood.ToString() + " ipv " +
                SollAantDood.ToString(), null);
            }
        }

        /// <summary>
        /// Gives every live record the marker '@' as end time. The row count reported by the update
        /// must equal AantRecActiefPre, so records that came or went since that count was taken
        /// abort the run. Marked records make CheckCcaValide throw until their tijdeind gets
        /// another value.
        /// </summary>
        private static void MarkeerCcaActievenAlsEindtijdOnzeker(DhDbDatabaser CcaDb, DbCommand Command,
            int AantRecActiefPre)
        {
            string cmd = "update archief set tijdeind='@' where tijdeind is NULL;";

            Command.CommandText = cmd;
            int erAantRecActief = CcaDb.QueryNietLees(Command);

            if (erAantRecActief != AantRecActiefPre)
            {
                throw new DhDbException("CADCODE_MCCAAETO_NACTIEF", DhDbLogSeverity.PrioMinor,
                    "CCA bij markeren #actief=" + erAantRecActief.ToString() + " ipv " +
                    AantRecActiefPre.ToString(), null);
            }
        }

        /// <summary>
        /// Runs up to three checks, each aborting with an exception: unfinished archive actions
        /// (only when TestStatusIsKlaar), records still holding the '@' marker, and records whose
        /// dotgroep differs from that of their dot.
        /// </summary>
        private static void CheckCcaValide(
            bool TestStatusIsKlaar,
            DhDbDatabaser CcaDb, DbCommand Command)
        {
            if (TestStatusIsKlaar)
            {
                string cmdAantNietKlaar = "select count(*) from archiveeractie where klaar=False;";
                Command.CommandText = cmdAantNietKlaar;
                int aantNietKlaar = CcaDb.QueryLeesScalarInt(Command);

                if (aantNietKlaar != 0)
                {
                    string txt = "Er zijn ooit CCA-update-acties niet goed beeindigd: " +
                        aantNietKlaar.ToString();
                    // When this constant is true, unfinished actions are only logged and the other
                    // checks still run; otherwise the first failure stops everything.
                    if (CHECKCCAVALIDE_GA_DOOR_ALS_STATUS_IS_KLAAR_CHECK_FAALT)
                    {
                        DhDbLog.LogError("CADCODE_CHCCAVAL_NNBUAGO1",
                            DhDbLogSeverity.PrioIncident, txt);
                        DhDbLog.LogTrace("CADCODE_CHCCAVAL_NNBUAGO2", DhDbLogSeverity.Emphasis,
                            "We gaan toch door");
                    }
                    else
                    {
                        throw new DhDbException("CADCODE_CHCCAVAL_NNBUA",
                            DhDbLogSeverity.PrioIncident, txt, null);
                    }
                }
            }

            string cmdAantMoetZetten = "select count(*) from archief where tijdeind='@';";
            Command.CommandText = cmdAantMoetZetten;
            int aantMoetZetten = CcaDb.QueryLeesScalarInt(Command);
            if (aantMoetZetten != 0)
            {
                throw new DhDbException("CADCODE_CHCCAVAL_NRMOZET",
                    DhDbLogSeverity.PrioIncident,
                    "Er zijn CCA-records met onzekere eindtijd:" + aantMoetZetten.ToString(), null);
            }

            // Joins each archief record to the dot row with the same dot and counts those whose
            // dotgroep disagrees; records without a matching dot row are not counted.
            string cmdAantRecMetIncGroep =
                "select count(*) from archief,dot where " +
                "dot.dot = archief.dot and " +
                "dot.dotgroep <>archief.dotgroep;";
            Command.CommandText = cmdAantRecMetIncGroep;
            int aantRecMetIncGroep = CcaDb.QueryLeesScalarInt(Command);
            if (aantRecMetIncGroep != 0)
            {
                throw new DhDbException("CADCODE_CHCCAVAL_NRMDGINC",
                    DhDbLogSeverity.PrioIncident,
                    "Er zijn CCA-records met inconsistente dotgroep-relaties:" +
                    aantRecMetIncGroep.ToString(), null);
            }
        }

        /// <summary>
        /// Deze zet een <code>CcaUpdateActie</code> op status "start".
        /// </summary>
        private static void StartCcaArchiveerActie(string UpdateTijdStr, DhDbDatabaser CcaDb, DbCommand Command)
        {
            // The tijd string is the key that UpdateCcaArchiveerActie uses to find this row, so
            // both calls need the same UpdateTijdStr. The row starts with klaar False, which makes
            // the status check in CheckCcaValide fail until the action is set to "klaar".
            string cmd = "insert into archiveeractie (tijd,klaar,status) " +
                "values('" + SqlTekst(UpdateTijdStr) + "',False,'start');";
            Command.CommandText = cmd;
            CcaDb.QueryNietLees(Command, false, 1, "CADCODE_STCCAARA_NREC",
                "CCA voegtoe ArchiveerActie: start");
            DhDbLog.LogTrace("CADCODE_STCCAARA_MARKST", DhDbLogSeverity.Emphasis,
                "CCA naar status start");
        }

        private static void UpdateCcaArchiveerActie(string UpdateTijdStr,
            string Status,
            DhDbDatabaser CcaDb, DbCommand Command)
        {
            DhDbLog.LogAssert(!String.IsNullOrEmpty(Status), "CADCODE_UPCCAARA_NOSTAT");
            // Only the exact status "klaar" sets klaar True and clears status to NULL; any other
            // status keeps klaar False and stores the status text. bool.ToString yields True or
            // False, matching the literals the other statements use.
            bool bKlaar = (Status == "klaar");
            string NewStatus;
            if (bKlaar)
            {
                NewStatus = "NULL";
            }
            else
            {
                NewStatus = "'" + SqlTekst(Status) + "'";
            }
            // For example, Status "klaar" with time t gives: update archiveeractie set
            // klaar=True,status=NULL where tijd='t';
            string cmd = "update archiveeractie set " +
                "klaar=" + bKlaar.ToString() + ",status=" + NewStatus + " " +
                "where tijd='" + SqlTekst(UpdateTijdStr) + "';";
            Command.CommandText = cmd;
            CcaDb.QueryNietLees(Command, false, 1, "CADCODE_UPCCAARA_NREC",
                "CCA update ArchiveerActie: " + Status);
            DhDbLog.LogTrace("CADCODE_UPCCAARA_MARK", DhDbLogSeverity.Emphasis,
                "CCA naar status " + Status);
        }
        #endregion

        /// <summary>
        /// Builds all or part of a CCA name. With both parts it gives stem(Versie)Postfix plus the
        /// extension, e.g. Versie 12 and Postfix a give stem(12)a plus extension. With only Deel1
        /// it gives the stem, and with only Deel2 it gives (12)a. With neither it asserts and
        /// returns null.
        /// </summary>
        private static string CadCodeArchiefNaam(string Versie, string Postfix, bool Deel1, bool Deel2)
        {
            string CcaNaam = null;

            if (Deel1 && Deel2)
            {
                CcaNaam = CCA_NAAM_STAM + @"(" + Versie + @")" + Postfix + DATABASE_NAAM_EXTENSIE_CCA;
            }
            else if (Deel1)
            {
                CcaNaam = CCA_NAAM_STAM;
            }
            else if (Deel2)
            {
                CcaNaam = @"(" + Versie + @")" + Postfix;
            }
            else
                DhDbLog.LogAssert(false, "CADCODE_CCANAAM_NODEEL");
            return CcaNaam;
        }

        internal static void CadCodeCheckCcaBestaat(string FilePad, string Versie, string Postfix)
        {
            // Only the full name counts, so a file with the same version but a different postfix
            // does not satisfy this check.
            string FileNaam = CadCodeArchiefNaam(Versie, Postfix, true, true);
            string FilePath = DhDbFiler.PathCombine(FilePad, FileNaam);

            if (!DhDbFiler.FileBestaat(FilePath))
            {
                throw new DhDbException("CADCODE_CCCHCCAB_NOTBEST", DhDbLogSeverity.PrioIncident,
                    "CCA bestaat niet: [" + FilePath + "]", null);
            }
        }

        private static string GeefGrondstoffenDbDirPad(DhDbKluisDatabase db)
        {
            return DhDbData.Opdrachten.DhDbOpdrachtHealthCheck.GeefHulpDbDirPad(db, "Grondstof-DB");
        }

        private static void CadCodeArchiefVerwijderen(string FilePad, string Versie, string Postfix)
        {
            string FileNaam = CadCodeArchiefNaam(Versie, Postfix, true, true);
            // Removes the file with exactly this version and postfix; other CCA files in the
            // directory are left alone.
            DhDbFiler.DeleteFile(DhDbFiler.PathCombine(FilePad, FileNaam),
                "Overtollige CCA", "CADCODE_CCAVERW_OVRTCCA");
        }

        private static void CadCodeBepaalVersieEnPostfixBijCcaFilenaam(string Filenaam,
            out string Versie, out string Postfix)
        {
            // A valid name splits into exactly four pieces: stem, version, postfix (may be empty)
            // and extension without its dot. S(12).e gives S, 12, empty and e. If the stem or
            // extension itself holds a bracket or dot, the count differs and the name is rejected.
            string[] Stukken = Filenaam.Split(new[] { '(', ')', '.' });
            if (Stukken.Length != 4)
                throw new DhDbException("CADCODE_CCBVPBCCA_NSTUK", DhDbLogSeverity.PrioIncident,
                    "Fout CCA-naamformat, te complex: " + Filenaam,
                    null);

            if (Stukken[0] != CCA_NAAM_STAM)
                throw new DhDbException("CADCODE_CCBVPBCCA_STUK0", DhDbLogSeverity.PrioIncident,
                    "Fout CCA-naamformat, begindeel fout: " + Filenaam,
                    null);
            // The piece lost its dot in the split, so the dot is put back before comparing with
            // the extension constant.
            if ("." + Stukken[3] != DATABASE_NAAM_EXTENSIE_CCA)
                throw new DhDbException("CADCODE_CCBVPBCCA_STUK3", DhDbLogSeverity.PrioIncident,
                    "Fout CCA-naamformat, extensie fout: " + Filenaam,
                    null);

            Versie = Stukken[1];
            Postfix = Stukken[2];

            if (Versie == String.Empty)
                throw new DhDbException("CADCODE_CCBVPBCCA_NOVERS", DhDbLogSeverity.PrioIncident,
                    "Fout CCA-naamformat, geen versie: " + Filenaam,
                    null);

            // Rebuilding the name catches separators in the wrong order. S)12(a.e also splits into
            // four pieces, but rebuilds as S(12)a.e and is rejected.
            if (Stukken[0] + "(" + Versie + ")" + Postfix + "." + Stukken[3] != Filenaam)
                throw new DhDbException("CADCODE_CCBVPBCCA_SEPS", DhDbLogSeverity.PrioIncident,
                    "Fout CCA-naamformat, separators fout: " + Filenaam,
                    null);
        }

        /// <summary>
        /// Picks the CCA with the highest version strictly below HogereVersie, or the highest of
        /// all when HogereVersie is null. If several files share that version, the one with an
        /// empty postfix wins and BestePostfix is empty. With S(5) and S(5)a present, S(5) is
        /// chosen; with only S(5)a and S(5)b, the call throws as ambiguous.
        /// </summary>
        internal static void CadCodeArchiefBepaalVersieEnPostfixBijDir(string Filedir, string HogereVersie,
            out string BesteVersie, out string BestePostfix)
        {
            DirectoryInfo Dir = new DirectoryInfo(Filedir);

            // The pattern can match names the parser rejects, and parsing any such file throws,
            // which aborts the whole search.
            FileInfo[] Files = Dir.GetFiles(CCA_NAAM_STAM +
                @"(*)" + @"*" +
                DATABASE_NAAM_EXTENSIE_CCA);

            BesteVersie = "\0"; // minder dan alles
            BestePostfix = String.Empty;
            int BestInd = -1;
            bool bZPGVonden = false;
            int AantMetDezelfdeVersie = 0;

            for (int i = 0; i < Files.Length; i++)
            {
                String Versie;
                String Postfix;
                CadCodeBepaalVersieEnPostfixBijCcaFilenaam(Files[i].Name, out Versie, out Postfix);

                // Versions compare as text, not as numbers, so 10 ranks below 9 because its first
                // character 1 sorts before 9.
                int erRes = Versie.CompareTo(BesteVersie);
                if (erRes > 0) // gevonden betere match op versienaam
                {
                    bool bNeemMee = false;
                    if (HogereVersie == null)
                    {
                        // Geen grens gesteld ivb met hoogste versie, neem alles mee
                        bNeemMee = true;
                    }
                    else
                    {
                        // The bound is exclusive: a version equal to HogereVersie is skipped just
                        // like a higher one.
                        if (Versie.CompareTo(HogereVersie) < 0)
                        {
                            // Versie is beneden hoogste versie, dat mag
                            bNeemMee = true;
                        }
                    }
                    if (bNeemMee)
                    {
                        // Ofwel alle versies zijn ok, ofwel versie binnen bereik
                        BesteVersie = Versie;
                        BestePostfix = Postfix;
                        BestInd = i;
                        AantMetDezelfdeVersie = 1;
                        bZPGVonden = (Postfix == String.Empty);
                    }
                }
                else if (erRes == 0) // zelfde versienaam
                {
                    // A second file with the current best version resets the postfix to empty. The
                    // only result that can survive several same-version files is the one whose
                    // postfix is empty, and BestInd is moved to that file.
                    BestePostfix = String.Empty;
                    AantMetDezelfdeVersie++;
                    if (Postfix == String.Empty)
                    {
                        BestInd = i;
                        DhDbLog.LogAssert(!bZPGVonden, "CADCODE_CCABVPBD_FZPG");
                        bZPGVonden = true;
                    }
                }
            }
            // BestInd stays negative when the directory has no matching file or every version is
            // at or above HogereVersie.
            if (BestInd < 0 || AantMetDezelfdeVersie == 0)
            {
                throw new DhDbException("CADCODE_CCABVPBD_NOFILE", DhDbLogSeverity.PrioMain,
                    "Geen passende CCA gevonden in [" + Filedir + "]", null);
            }

            // Several files with the best version are accepted only if one of them has an empty
            // postfix.
            if (AantMetDezelfdeVersie > 1)
            {
                if (!bZPGVonden)
                {
                    throw new DhDbException("CADCODE_CCABVPBD_AMBIGU", DhDbLogSeverity.PrioMain,
                        "Ambigue CCAs gevonden in [" + Filedir + "]", null);
                }
            }

            // Success
            DhDbLog.LogTrace("CADCODE_CCABVPBD_FOUND",
                DhDbLogSeverity.ProcessTrace,
                "CCA gevonden: [" + Files[BestInd].Name + "]");
        }

        #region Deel 2.

        /// <summary>
        /// In MerkModus the answer is always true. Otherwise it walks the circular queue of
        /// deelobject relations from the item after the head until it returns to the head. It
        /// returns true at the first relation whose owning item relation belongs to an object of
        /// type Bouwobject, and false for a null or empty queue.
        /// </summary>
        private bool IsDoInEenBogebruikt(MemoryDb.DhDbAlgObjectRec DoRec, bool MerkModus)
        {
            bool o;
            if (MerkModus)
            {
                o = true;
            }
            else if (DoRec.QOmvatDeelobjectRelaties == null)
            {
                o = false;
            }
            else
            {
                o = false;
                for (MemoryDb.DhDbQueueItem item = DoRec.QOmvatDeelobjectRelaties.Next;
                    !ReferenceEquals(item, item.QHead); item = item.Next)
                {
                    MemoryDb.DhDbDeelobjectRelatieRec dtdRec = (MemoryDb.DhDbDeelobjectRelatieRec)item.Data;
                    MemoryDb.DhDbDeelobjectItemRelatieRec dtRec = (MemoryDb.DhDbDeelobjectItemRelatieRec)
                        (dtdRec.QDeelobjectItemRelatieOwnerRef.Owner);
                    // The cast chain assumes each queue item holds a DhDbDeelobjectRelatieRec
                    // owned by a DhDbDeelobjectItemRelatieRec; any other data makes the cast
                    // throw.
                    if (dtRec.HoortBijBouwobject.AlgObjectType == DhDbAlgObjectType.Bouwobject)
                    {
                        o = true; break;
                    }
                }
            }
            return o;
        }

        /// <summary>
        /// Pairs an index with a count so a list can be ordered by count while keeping the original
        /// position.
        /// </summary>
        private class IndexEnAant
        {
            internal int Index;
            internal int Aantal;

            internal IndexEnAant(int Index, int Aantal)
            {
                this.Index = Index;
                this.Aantal = Aantal;
            }

            /// <summary>
            /// Has the shape of a Comparison delegate and orders by Aantal ascending; Index plays
            /// no part, so equal counts keep whatever order the sort gives them.
            /// </summary>
            internal static int CompareOpAantal(IndexEnAant Ding1, IndexEnAant Ding2)
            {
                return Ding1.Aantal.CompareTo(Ding2.Aantal);
            }
        }

        private partial class CadCodeSpecificatie
        {
            /// <summary>
            /// The escape prefix and its length must agree, because stripping cuts exactly this
            /// many characters. The question mark occurs in neither static alphabet.
            /// </summary>
            private const string CADCODE_ESCAPE_STR = "?";
            private const int CADCODE_ESCAPE_STR_LENGTE = 1;
            internal const char HASH_TAG_EXTENSIE_KENMERK = 'K';
            internal const char HASH_TAG_EXTENSIE_NONKENMERK = 'X';

            #region Spec-bouw en -uitleesroutines

            /// <summary>
            /// AlfabetRow holds one alphabet per character position, so a full word has
            /// AlfabetRow.Length characters. The last alphabet's length is the number of words in
            /// one cluster.
            /// </summary>
            internal DhDbKlasseEnum[] DotRow;
            internal DhDbKlasseEnum[] KenmerkDotRow;
            internal CadCodeAlfabet[] AlfabetRow;
            internal int ReferentieSpecIndex = -1;

            /// <summary>
            /// Marks as occupied every in-range word of each cluster found by ClusterAdmin. Each
            /// search starts one past the previous hit, and the loop ends when the search returns a
            /// negative number. MaakBezet returning true counts toward NWasAlBezet; false counts
            /// toward NExtraBezet.
            /// </summary>
            internal void MaakWoordenBezetUitClusters(out int NExtraBezet, out int NWasAlBezet)
            {
                NExtraBezet = 0;
                NWasAlBezet = 0;

                // Starting one below the minimum makes the first search begin exactly at
                // ClusterRangeMin.
                int Cluster = this.ClusterRangeMin - 1;
                while (true)
                {
                    Cluster = this.ClusterAdmin.ZoekVolgendeVrijeOfBezettePlek(
                        Cluster + 1, false, true, false);

                    if (Cluster < 0)
                    {
                        break;
                    }

                    int WordMin, WordMax;
                    this.ClusterNr2WordNrs(Cluster, out WordMin, out WordMax);

                    for (int WordNr = WordMin; WordNr <= WordMax; WordNr++)
                    {
                        if (this.MaakBezet(WordNr, false, true, true))
                        {
                            NWasAlBezet++;
                        }
                        else
                        {
                            NExtraBezet++;
                        }
                    }
                }
            }

            internal int AantRandvoorwaardenErrors = -1; // indien > 0 niet te gebruiken verder
            internal bool MerkBijDoMoetEenduidigZijn = true;
            internal Hashtable MerkBijDos;
            internal bool MerkModus;
            internal bool MerkIsAbstract;

            #endregion

            #region Beheer emuleren

            internal bool NegeerCadCodesBuitenRange;
            internal bool ToetsCadCodesBuitenRangeHeeftMerk;

            internal bool BeschouwKorteCadCodesAlsBuitenRange;
            internal bool BeschouwLangeCadCodesAlsBuitenRange;

            #endregion Emulatie

            #region Tags

            internal string CadCodeExtensie;

            internal string Tag;
            /// <summary>
            /// Tbv informatieve loggings
            /// </summary>
            internal string DotGroepTag;
            // X of K
            internal char HashTagExtensie;

            internal CadCodeSpecificatie BuurSpec;

            #endregion

            #region Meervoudig gebruik Cad codes

            /// <summary>
            /// Inclusive bounds; -1 is the initial value, and the size helpers below compute max
            /// minus min plus one.
            /// </summary>
            internal int WoordRangeMin = -1;
            internal int WoordRangeMax = -1;
            internal int ClusterRangeMin = -1;
            internal int ClusterRangeMax = -1;

            internal static readonly CadCodeAlfabet KortAlfabet;
            internal static readonly CadCodeAlfabet LangAlfabet;

            internal int AantError; // Indien > 0 not to be used verder
            internal int AantAoZonderEigTotaalGeautomatiseerdAanTeVullen;
            internal int AantAoZonderEigTotaalHandmatigAanTeVullen;

            /// <summary>
            /// Builds the two shared alphabets once: LangAlfabet from 10 digits, 26 capitals and 24
            /// word characters (60 in all), and KortAlfabet from the capitals and word characters
            /// only (50). The asserts guard those lengths when a row is edited.
            /// </summary>
            static CadCodeSpecificatie()
            {
                string RijCijfer = "0123456789";
                string RijHoofdletter = "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
                string RijWoordTeken = "!\"$%&'()+#-./:;<=>@{|}~_";

                DhDbLog.LogAssert(RijCijfer.Length == 10, "CADCDCCSP_SCTR_CYFALFLEN");
                DhDbLog.LogAssert(RijHoofdletter.Length == 26, "CADCDCCSP_SCTR_LETALFLEN");
                DhDbLog.LogAssert(RijWoordTeken.Length == 24, "CADCDCCSP_SCTR_EXTALFLEN");

                string TelKortAlfabet = RijCijfer +
                    RijHoofdletter +
                    RijWoordTeken;
                string LetKortAlfabet = RijHoofdletter +
                    RijWoordTeken;

                LangAlfabet = new CadCodeAlfabet(TelKortAlfabet);
                KortAlfabet = new CadCodeAlfabet(LetKortAlfabet);
            }

            internal bool GeautomatiseerdTeVullen = true;
            internal int VulEnRapporteerFase = 2;
            internal bool TotaalUniek = true;

            internal bool MagAlleenInKenmerkVullen;
            internal bool AlsReceptDanLegeOfTeLangeCadCode;

            internal bool SpecIsbevroren; // Als true geen wijzigingen meer toegestaan

            internal bool SpecialCadCodesToegestaan = true;
            internal bool MasterOfDotGroep = true;

            internal bool RapporteerOntbrekendeCadCodes = true;

            internal string[] NietUitTeDelenCodes;
            internal bool VulEigsAan;
            internal bool RapporteerAanvullingen;
            internal bool RapporteerOntbrekendeEigs;

            #endregion

            #region ClusterBeheer

            /// <summary>
            /// The width of a cluster is the length of the last alphabet. With width 10, cluster 3
            /// covers words 30 to 39; with WoordRangeMin 35 the result is clipped to 35 to 39. The
            /// final assert requires at least one word to remain after clipping.
            /// </summary>
            internal void ClusterNr2WordNrs(int ClusterNr, out int LoWordNr, out int HiWordNr)
            {
                DhDbLog.LogAssert(ClusterNr >= this.ClusterRangeMin, "CADCDCCSP_CN2WN_CLORANG");
                DhDbLog.LogAssert(ClusterNr <= this.ClusterRangeMax, "CADCDCCSP_CN2WN_CHIRANG");

                // Het hele cluster, maar dan niet uit de range

                long ClusterBreedte = this.AlfabetRow[this.AlfabetRow.Length - 1].Lengte;

                LoWordNr = (int)(ClusterNr * ClusterBreedte);
                HiWordNr = (int)(LoWordNr + ClusterBreedte - 1);

                DhDbLog.LogAssert(LoWordNr <= this.WoordRangeMax, "CADCDCCSP_CN2WN_WLORANG");
                DhDbLog.LogAssert(HiWordNr >= this.WoordRangeMin, "CADCDCCSP_CN2WN_WHIRANG");

                if (LoWordNr < this.WoordRangeMin)
                {
                    LoWordNr = this.WoordRangeMin;
                }

                if (HiWordNr > this.WoordRangeMax)
                {
                    HiWordNr = this.WoordRangeMax;
                }

                DhDbLog.LogAssert(HiWordNr - LoWordNr + 1 > 0, "CADCDCCSP_CN2WN_NWORD");
            }

            internal CadCodeSpecificatie()
            {
            }

            /// <summary>
            /// A cluster counts as free only if ClusterAdmin does not hold it and WoordenAdmin
            /// holds none of its in-range words.
            /// </summary>
            internal bool ClusterIsGeheelVrij(int ClusterNr)
            {
                DhDbLog.LogAssert(ClusterNr >= this.ClusterRangeMin, "CADCDCCSP_CLGVRY_NRMIN");
                DhDbLog.LogAssert(ClusterNr <= this.ClusterRangeMax, "CADCDCCSP_CLGVRY_NRMAX");

                if (this.ClusterAdmin.IsBezet(ClusterNr))
                {
                    return false;
                }

                int WordMin, WordMax;
                this.ClusterNr2WordNrs(ClusterNr, out WordMin, out WordMax);

                for (int WordNr = WordMin; WordNr <= WordMax; WordNr++)
                {
                    if (this.WoordenAdmin.IsBezet(WordNr))
                    {
                        return false;
                    }
                }

                return true;
            }

            /// <summary>
            /// Inverse of ClusterNr2WordNrs: with last alphabet length 10, word 37 lies in cluster
            /// 3.
            /// </summary>
            internal int WordNr2ClusterNr(int WordNr)
            {
                DhDbLog.LogAssert(WordNr >= this.WoordRangeMin, "CADCDCCSP_WNR2CNR_WNRMIN");
                DhDbLog.LogAssert(WordNr <= this.WoordRangeMax, "CADCDCCSP_WNR2CNR_WNRMAX");

                CadCodeAlfabet LuyRow = this.AlfabetRow[this.AlfabetRow.Length - 1];

                return (int)(WordNr / LuyRow.Lengte);
            }

            internal int GeefAantalWoorden()
            {
                return this.WoordRangeMax - this.WoordRangeMin + 1;
            }

            internal int GeefAantalClusters()
            {
                return this.ClusterRangeMax - this.ClusterRangeMin + 1;
            }

            /// <summary>
            /// The number of words is the product of all alphabet lengths; the number of clusters
            /// is the product of all but the last. Lengths 50, 60 and 60 give 3000 clusters and
            /// 180000 words. The row must hold at least two alphabets.
            /// </summary>
            private void BerekenAantalWoordenEnClusters(out int AantalWoorden, out int AantalClusters)
            {
                DhDbLog.LogAssert(this.AlfabetRow != null, "CADCDCCSP_BRAANTWC_ALFNULL");
                DhDbLog.LogAssert(this.AlfabetRow.Length >= 2, "CADCDCCSP_BRAANTWC_ALFLEN");

                AantalClusters = -1;
                long AantalWzr = 1;
                for (int i = 0; i < this.AlfabetRow.Length; i++)
                {
                    CadCodeAlfabet lao = this.AlfabetRow[i];
                    AantalWzr *= lao.Lengte;
                    if (i == this.AlfabetRow.Length - 2)
                    {
                        AantalClusters = (int)AantalWzr;
                    }
                }
                AantalWoorden = (int)AantalWzr;
            }

            /// <summary>
            /// Decodes a word number in mixed radix from the last position to the first, after any
            /// permutation swap. With alphabet lengths 5 and 10, number 23 gives index 3 in the
            /// last alphabet, leaves 2, and gives index 2 in the first. The final assert requires
            /// the number to be used up exactly.
            /// </summary>
            internal string Nr2Word(int Nr)
            {
                DhDbLog.LogAssert(Nr >= this.WoordRangeMin, "CADCDCCSP_NR2WRD_WNRMIN");
                DhDbLog.LogAssert(Nr <= this.WoordRangeMax, "CADCDCCSP_NR2WRD_WNRMAX");

                if (this.PermuterenActief)
                {
                    object y = PermutatieHash[Nr];
                    if (y != null)
                    {
                        Nr = (int)y;
                    }
                }

                string Word = String.Empty;
                for (int i = this.AlfabetRow.Length - 1; i >= 0; i--)
                {
                    CadCodeAlfabet Letter = this.AlfabetRow[i];
                    int LetterNr = Nr % Letter.Lengte;

                    Word = Letter.Nr2Char(LetterNr).ToString() + Word;

                    Nr = Nr / Letter.Lengte;
                }
                DhDbLog.LogAssert(Nr == 0, "CADCDCCSP_NR2WRD_NRBIG");

                return Word;
            }

            /// <summary>
            /// Decodes only the first AlfabetRow.Length - 1 positions, with no permutation lookup.
            /// With lengths 5 and 10, cluster 2 becomes the single character at index 2 of the
            /// first alphabet.
            /// </summary>
            internal string Nr2Cluster(int Nr) // geen lege strings
            {
                DhDbLog.LogAssert(Nr >= this.WoordRangeMin, "CADCDCCSP_NR2CLS_WNRMIN");
                DhDbLog.LogAssert(Nr <= this.WoordRangeMax, "CADCDCCSP_NR2CLS_WNRMAX");

                string Cluster = String.Empty;
                for (int i = this.AlfabetRow.Length - 2; i >= 0; i--)
                {
                    CadCodeAlfabet Letter = this.AlfabetRow[i];
                    int LetterNr = (int)(Nr % Letter.Lengte);

                    Cluster = Letter.Nr2Char(LetterNr).ToString() + Cluster;

                    Nr = Nr / Letter.Lengte;
                }
                DhDbLog.LogAssert(Nr == 0, "CADCDCCSP_NR2CLS_NRBIG");

                return Cluster;
            }

            #endregion

            /// <summary>
            /// Occupancy records for word numbers and cluster numbers; the cluster and word helpers
            /// read and fill both.
            /// </summary>
            internal CadCodeWoordenAdministratie WoordenAdmin;
            internal CadCodeWoordenAdministratie ClusterAdmin;

            /// <summary>
            /// Geef nummer bij woord (geen escape-handling)
            /// </summary>
            /// <param name="Word">Woord</param>
            /// <returns>Nummer</returns>
            internal int Word2Nr(string Word)
            {
                // Encodes in mixed radix, the inverse of Nr2Word: with lengths 5 and 10, indexes 2
                // and 3 give 2*10+3 = 23. It returns -1 for null, wrong length, a character
                // missing from its position's alphabet, or a result outside the word range. The
                // range is checked after the permutation swap.
                if (Word == null || Word.Length != this.AlfabetRow.Length)
                {
                    return -1;
                }

                int Nr = 0;
                char[] Chars = Word.ToCharArray();

                for (int i = 0; i < this.AlfabetRow.Length; i++)
                {
                    CadCodeAlfabet Alfabet = this.AlfabetRow[i];

                    char Ch = Chars[i];

                    int Cpos = Alfabet.Char2Nr(Ch);

                    if (Cpos < 0)
                    {
                        // Wrong letter
                        return -1;
                    }

                    Nr = (int)(Nr * Alfabet.Lengte + Cpos);
                }

                // The permutation table stores each pair in both directions, so the same lookup
                // maps a word to its slot and a slot back to its word.
                if (this.PermuterenActief)
                {
                    object y = PermutatieHash[Nr];
                    if (y != null)
                    {
                        Nr = (int)y;
                    }
                }

                if (Nr < this.WoordRangeMin)
                {
                    return -1;
                }

                if (Nr > this.WoordRangeMax)
                {
                    return -1;
                }

                return Nr;
            }

            /// <summary>
            /// Is escapesymbool in Word aanwezig
            /// </summary>
            internal static bool WordHeeftEscape(string Word)
            {
                if (String.IsNullOrEmpty(Word))
                {
                    return false;
                }

                return Word.StartsWith(CADCODE_ESCAPE_STR);
            }

            /// <summary>
            /// Verwijder mogelijke escape uit escaped woord
            /// </summary>
            internal static string StripEscapeVanWoord(string Word)
            {
                if (String.IsNullOrEmpty(Word))
                {
                    return Word;
                }
                string Out;
                if (Word.StartsWith(CADCODE_ESCAPE_STR))
                {
                    Out = Word.Substring(CADCODE_ESCAPE_STR_LENGTE);
                }
                else
                {
                    Out = Word;
                }
                return Out;
            }

            /// <summary>
            /// Zorg voor escaped woord (nog) zonder controle waar dit voor nodig is
            /// </summary>
            internal static string MaakEscapedWoord(string Word)
            {
                // Adds the prefix even when one is already present, while StripEscapeVanWoord
                // removes only one, so escaping twice then stripping once leaves one escape.
                return CADCODE_ESCAPE_STR + Word;
            }

            #region Permutatieafdekking
            private bool PermuterenActief;

            private int PermutatiePointer;
            private Hashtable PermutatieHash;

            /// <summary>
            /// Renumbers the occupied words onto 0 to N-1, with N the occupied count. It visits
            /// them in the order the search returns them and pairs the i-th with i through swap
            /// entries in PermutatieHash. It then switches permutation on, so Word2Nr and Nr2Word
            /// translate through the table, and empties WoordenAdmin.
            /// </summary>
            internal void ActiveerPermutatieEnClearWoordenAdmin()
            {
                DhDbLog.LogAssert(false, "CADCDCCSP_APECWA_ACTPERM");

                DhDbLog.LogAssert(!PermuterenActief, "CADCDCCSP_APECWA_PERMACT");

                int NWoor = this.WoordenAdmin.AantalMogelijkeWoorden;

                this.PermutatiePointer = 0;
                this.PermutatieHash = new Hashtable();

                int VanCadCode = 0;

                int NBezetCadCode = this.WoordenAdmin.AantalBezetteWoorden;

                int MinPostNr = -1;
                int MaxPostNr = -1;

                int NAuto = 0;

                for (int i = 0; i < NBezetCadCode; i++)
                {
                    int PostNr =
                        this.WoordenAdmin.ZoekVolgendeVrijeOfBezettePlek(VanCadCode, false, true, true);

                    DhDbLog.LogAssert(PostNr >= 0, "CADCDCCSP_APECWA_WORDNRERR");

                    if (MinPostNr == -1)
                    {
                        MinPostNr = PostNr;
                    }
                    MaxPostNr = PostNr;

                    if (PostNr < NBezetCadCode)
                    {
                        NAuto++;
                    }

                    // Trace with occupied words 1 and 3. First, 1 pairs with slot 0. Next, slot 1
                    // already has partner 0, so key 1 is dropped and 3 is paired with 0 instead.
                    // The result is 0 and 3 swapped, with 1 mapping to itself.
                    object x = PermutatieHash[this.PermutatiePointer];

                    if (x != null)
                    {
                        // Deze bestaat al, dit moet de originele bestemming zijn
                        int x2 = (int)x;
                        PermutatieHash.Remove(this.PermutatiePointer);
                        PermutatieHash.Add(PostNr, x2);
                        PermutatieHash[x2] = PostNr;
                        this.PermutatiePointer++;
                    }
                    else if (PostNr == this.PermutatiePointer)
                    {
                        this.PermutatiePointer++;
                    }
                    else
                    {
                        PermutatieHash.Add(PostNr, this.PermutatiePointer);
                        PermutatieHash.Add(this.PermutatiePointer, PostNr);
                        this.PermutatiePointer++;
                    }

                    VanCadCode = PostNr + 1;
                }

                DhDbLog.LogTrace("CADCDCCSP_APECWA_PRMSTAT", DhDbLogSeverity.Emphasis,
                    "Permutatie: Min=" + MinPostNr.ToString() + " Max=" + MaxPostNr.ToString() +
                    " #=" + NBezetCadCode.ToString() + " #AutoPerm=" + NAuto.ToString() +
                    " #AlterPerm=" + (PermutatieHash.Count / 2).ToString());

                DhDbLog.LogAssert(this.PermutatiePointer == NBezetCadCode, "CADCDCCSP_APECWA_NBEZET");
                // A word already below N, counted in NAuto, ends up mapping to itself and adds no
                // entries; every other word adds a two-way pair. In the trace, 2 entries + 2*1 =
                // 2*2.
                DhDbLog.LogAssert(PermutatieHash.Count + 2 * NAuto == 2 * NBezetCadCode, "CADCDCCSP_APECWA_NHASH");

                this.PermuterenActief = true;

                // clear spec
                this.WoordenAdmin.Clear();
            }

            #endregion Permutatieafdekking

            /// <summary>
            /// Picks KenmerkDotRow with extension K or DotRow with X, then builds a tag such as [C1
            /// A|B] for stem C, extension 1 and dots A and B. DotGroepTag takes the first dot only
            /// when it is still null.
            /// </summary>
            internal void MaakTags(String CadCodeNaamStam)
            {
                DhDbKlasseEnum[] DotKolom;
                if (this.MagAlleenInKenmerkVullen)
                {
                    DotKolom = this.KenmerkDotRow;
                    HashTagExtensie = HASH_TAG_EXTENSIE_KENMERK;
                }
                else
                {
                    DotKolom = this.DotRow;
                    HashTagExtensie = HASH_TAG_EXTENSIE_NONKENMERK;
                }
                Tag = "[" + CadCodeNaamStam + CadCodeExtensie + " " + DotKolom[0].ToString();
                for (int i = 1; i < this.DotRow.Length; i++)
                {
                    Tag += "|" + DotKolom[i].ToString();
                }
                Tag += "]";

                if (DotGroepTag == null)
                {
                    DotGroepTag = DotKolom[0].ToString();
                }
            }

            /// <summary>
            /// Resets error counters and both occupancy records; the permutation table and its
            /// switch are left as they are.
            /// </summary>
            internal void Clear()
            {
                this.AantError = 0;
                this.AantAoZonderEigTotaalHandmatigAanTeVullen = 0;
                this.AantAoZonderEigTotaalGeautomatiseerdAanTeVullen = 0;
                this.WoordenAdmin.Clear();
                this.ClusterAdmin.Clear();
            }

            /// <summary>
            /// Sorts a code into outcomes. An empty or unusable code leaves every output at its
            /// default. A code longer than a word, made only of LangAlfabet characters, becomes
            /// TeLang, or BuitenRange when the flag is set. A full-length word gives a word number
            /// and its cluster. A code one character short gives only a cluster number. Unlike
            /// Word2Nr, no permutation is applied here.
            /// </summary>
            internal void Word2Nrs(string Word, out int WoordNr, out int ClusterNr,
                out bool HeeftEscape, out bool TeLang, out bool BuitenRange)
            {
                WoordNr = -1;
                ClusterNr = -1;
                HeeftEscape = false;
                TeLang = false;
                BuitenRange = false;

                if (String.IsNullOrEmpty(Word))
                {
                    return;
                }

                // The escape is noted and stripped first, so all length and alphabet checks run on
                // the code without it.
                if (Word.StartsWith(CADCODE_ESCAPE_STR))
                {
                    HeeftEscape = true;
                    Word = Word.Substring(CADCODE_ESCAPE_STR_LENGTE);
                }

                if (Word.Length > this.AlfabetRow.Length)
                {
                    // Mag alleen als alle letters in LangAlfabet
                    CadCodeAlfabet LangAl = CadCodeSpecificatie.LangAlfabet;
                    char[] Chars = Word.ToCharArray();
                    foreach (char Ch in Chars)
                    {
                        int Cpos = LangAl.Char2Nr(Ch);
                        if (Cpos < 0)
                        {
                            return;
                        }
                    }
                    if (this.BeschouwLangeCadCodesAlsBuitenRange)
                    {
                        BuitenRange = true;
                    }
                    else
                    {
                        TeLang = true;
                    }
                    return;
                }

                // Codes more than one character short of a full word are neither a word nor a
                // cluster and return with all outputs unset.
                if (Word.Length < this.AlfabetRow.Length - 1)
                {
                    return;
                }

                char[] WordChars = Word.ToCharArray();
                // With this flag, any one-short code made of LangAlfabet characters is reported as
                // out of range, without reading it as a cluster.
                if (this.BeschouwKorteCadCodesAlsBuitenRange && Word.Length == this.AlfabetRow.Length - 1)
                {
                    // Kort
                    CadCodeAlfabet LangAl = CadCodeSpecificatie.LangAlfabet;
                    for (int i = 0; i < WordChars.Length; i++)
                    {
                        char Ch = WordChars[i];
                        int Cpos = LangAl.Char2Nr(Ch);
                        if (Cpos < 0)
                        {
                            return;
                        }
                    }
                    BuitenRange = true;
                    return;
                }

                int WordNr = 0;
                int WordClusterNr = -1;

                for (int i = 0; i < WordChars.Length; i++)
                {
                    CadCodeAlfabet Alfabet = this.AlfabetRow[i];
                    char Ch = WordChars[i];
                    int Cpos = Alfabet.Char2Nr(Ch);
                    if (Cpos < 0)
                    {
                        return;
                    }
                    // Before the last position is added, the running value equals the cluster
                    // number; for a full word this equals WordNr divided by the last alphabet's
                    // length.
                    WordClusterNr = WordNr;
                    WordNr = (int)(WordNr * Alfabet.Lengte + Cpos);
                }

                // A full-length word checks the word range; a one-short code is itself a cluster
                // number and checks the cluster range. With lengths 5 and 10, indexes 2 and 3 give
                // word 23 in cluster 2, and index 2 alone gives cluster 2.
                if (Word.Length == this.AlfabetRow.Length)
                {
                    if (WordNr < this.WoordRangeMin || WordNr > this.WoordRangeMax)
                    {
                        BuitenRange = true;
                        return;
                    }

                    DhDbLog.LogAssert(WordClusterNr >= this.ClusterRangeMin, "CADCDCCSP_W2NRS_LORANG");
                    DhDbLog.LogAssert(WordClusterNr <= this.ClusterRangeMax, "CADCDCCSP_W2NRS_HIRANG");

                    WoordNr = WordNr;
                    ClusterNr = WordClusterNr;
                    return;
                }
                else
                {
                    // kort woord
                    if (WordNr < this.ClusterRangeMin || WordNr > this.ClusterRangeMax)
                    {
                        BuitenRange = true;
                        return;
                    }

                    ClusterNr = WordNr;
                    return;
                }
            }

            internal void ZetWoordenEnClusterAdmin()
            {
                ZetWoordenEnClusterAdmin(-1, -1);
            }
        }
        #endregion
    }
}
