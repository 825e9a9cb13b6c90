/*
 * Reads product profiles and document lists from a Jet (.mdb) database and links them to building
 * objects in the in-memory database partition. First it groups six named special items by
 * building-object class. Then, for each building object that has a value in its zoeksnoekID
 * property, it reads that object's profile and document rows, writes a local HTML profile page,
 * checks and copies document files between two directory trees, and checks that the object and its
 * deel-objects carry the special items. Finally it builds XML property values from the collected
 * file references. The public entry takes the shared data-manager lock before running the internal
 * routine. One DbCommand and one array of six reference lists are shared by the helpers and
 * refilled for every object, and the statistics gathered along the way are logged at the end.
 */
using System;
using System.IO;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.OleDb;
using DorviNo;
using DhDbData.Kluis2;
using DhDbData.MemoryDb;






namespace DhDbData
{
    /// <summary>
    /// Klasse voor het importeren van data uit verschillende tabellen
    /// 
    /// 
    /// </summary>
    public static class DhDbZoeksnoekImport
    {
        #region publieke functies
        /// <summary>
        /// Importeert data specifiek voor zoeksnoek uit tabellen.
        /// </summary>
        /// <param name="ZPid">DatabasePartitie-ID.</param>
        static public void ImporteerDataUitZoekSnoekTabellen(Guid ZPid)
        {
            // The whole import, including the slow database reads and file copies, runs under the
            // shared data-manager lock, so other code locking the same object waits until it
            // finishes.
            lock (DhDbDataManager.LOCK_OBJECT)
            {
                // Controleren of alle initialisaties gedaan zijn.
                DhDbDataManager.CheckInitialisatieIsGedaan();

                // The internal routine runs only after the initialisation check, so it can rely on
                // the partition set and memory managers being set up.
                ImporteerDataUitZoekSnoekTabellenIntern(ZPid);
            }
        }
        #endregion


        #region private functies
        /// <summary>
        /// static void ImporteerDataUitZoekSnoekTabellenIntern.
        /// Importeert data specifiek voor zoeksnoek uit tabellen.
        /// </summary>
        static private void ImporteerDataUitZoekSnoekTabellenIntern(Guid ZPid)
        {
            // Checked first, before any path, file or database connection is touched.
            DhDbLog.LogAssert(ZOEKSNOEK_IMPORT_TOEGESTAAN, "ZOSNIMP_IDUZST_NOTALLOWD");

            // Label repeated in the start, end and failure trace messages.
            string FunctieOM = "[zoeksnoek import]";
            DhDbLog.LogTrace("ZOSNIMP_IDUZST_START", DhDbLogSeverity.Trace, "Start functie " + FunctieOM);

            // Every warning-level finding below increments this counter instead of throwing. A
            // non-zero total only produces a single failure log entry at the end; the run itself
            // is not aborted.
            int AantError = 0;


            #region til omgeving en DB initialiseren voor leidende DBP

            // All item, class, object and property lookups below go through this partition's
            // memory manager.
            DhDbMemDbpManager MemDbpManager = DhDbDBPartitieSet.GeefDatabasePartitie(ZPid, true).MemDbpManager;

            // Afbreken bij ZOEKmodus.
            if (MemDbpManager.ZOEKMODUS)
            {
                // Thrown before any file or connection is opened, so nothing needs cleaning up on
                // this path.
                throw new DhDbException("ZOSNIMP_IDUZST_MEMDBZKMOD", DhDbLogSeverity.Error, "Actie mag niet als MemoryDatabase-zoekmodus actief is voor de HDH-DB", null);
            }

            // Root of the web copy of the document tree; each document lives at Dir1\Dir2\Bestand
            // below it.
            string RootNetZSDirPad = @"\\fileserver.example\Webzolder\Zoeksnoek\Data";
            // Root of the local tree, under which the relative text and document directories are
            // combined.
            string RootNetHdhDirPad = @"N:\HDH\Data-goed\De-enige-echte";
            string RelTekstenDirPad = @"Data\Teksten";
            // Used only to test whether a profile page with the same name already exists there;
            // pages are written to the log-directory mirror instead.
            string NetTekstenDirPad = DhDbFiler.PathCombine(RootNetHdhDirPad, RelTekstenDirPad); // Lokaal doen.
            string RelZoeksnoekDataDirPad = @"Data\Zoeksnoek";
            // Local counterpart of the web document root, compared file by file with the web copy.
            string NetZoeksnoekDataDirPad = DhDbFiler.PathCombine(RootNetHdhDirPad, RelZoeksnoekDataDirPad); // Lokaal doen.
            // The source .mdb is expected in the log directory and its existence is asserted
            // before the connection is opened.
            string NetZoeksnoekMdbFilePad  = DhDbFiler.PathCombine(DhDbFiler.GeefLogDirPad(), "Zoeksnoek.mdb");
            // Output directory for generated profile pages: the log directory plus
            // zoeksnoekfiles\htmlfiles\, extended with Data\Teksten so it mirrors the relative
            // path stored in references.
            string NetZoeksnoekHtmlFilesDirPad = DhDbFiler.PathCombine(DhDbFiler.GeefLogDirPad(), @"zoeksnoekfiles\htmlfiles\"); // Lokaal doen.
            NetZoeksnoekHtmlFilesDirPad        = DhDbFiler.PathCombine(NetZoeksnoekHtmlFilesDirPad, RelTekstenDirPad);
            // Target tree for document files copied from the web location, mirroring
            // Data\Zoeksnoek below zoeksnoekfiles\docfiles\ in the log directory.
            string NetZoeksnoekBijDocfilesDirPad = DhDbFiler.PathCombine(DhDbFiler.GeefLogDirPad(), @"zoeksnoekfiles\docfiles\"); // Lokaal doen.
            NetZoeksnoekBijDocfilesDirPad        = DhDbFiler.PathCombine(NetZoeksnoekBijDocfilesDirPad, RelZoeksnoekDataDirPad);
            // Tab-separated link log with one row per processed building object.
            string NetZoeksnoekKoppelingLogPad = DhDbFiler.PathCombine(DhDbFiler.GeefLogDirPad(), @"zoeksnoekfiles\DigihuisZoeksnoekKoppeling.txt");

            // Controleren of benodigde file bestaat.
            DhDbLog.LogAssert(DhDbFiler.FileBestaat(NetZoeksnoekMdbFilePad), "ZOSNIMP_IDUZST_NOZSDBFIL");

            // Metadata aanmaken.
            // Begin materiaal voor koppel-logfile.
            StreamWriter Sw = null;
            // The page directory is only created when page generation is on; the page writer
            // checks the same switch.
            if (GENEREER_ZOEKSNOEK_HTML_FILES_LOCAAL) // Is alleen van belang voor dit soort web-materiaal.
            {
                DhDbFiler.MaakZonodigDir(NetZoeksnoekHtmlFilesDirPad);
            }
            // When this switch is off, Sw stays null and the link-log writes and the final Close
            // are skipped.
            if (MAAK_KOPPEL_LOGFILE)
            {
                DhDbFiler.MaakZonodigDir(Path.GetDirectoryName(NetZoeksnoekKoppelingLogPad));
                // Overwrites any earlier log (append is false) and writes in the system default
                // code page.
                Sw = new StreamWriter(NetZoeksnoekKoppelingLogPad, false, Encoding.Default);
                // Header columns match the four values written for each building object in the
                // main loop.
                Sw.WriteLine("DigihuisID" + "\t" + "ZoeksnoekID" + "\t" + "ProfielGevonden" + "\t" + "DocsGevonden");
            }
            // Einde materiaal voor koppel-logfile.

            // Zoeksnoek-connectie maken.
            string ProviderIdStr = "System.Data.OleDb";
            // The builder produces the Jet connection string for the .mdb path, so the path needs
            // no manual quoting.
            OleDbConnectionStringBuilder ConnStrBuilder = new OleDbConnectionStringBuilder();
            ConnStrBuilder.Provider = "Microsoft.Jet.OLEDB.4.0";
            ConnStrBuilder.DataSource = NetZoeksnoekMdbFilePad;
            string ConnStr = ConnStrBuilder.ConnectionString;

            // Resolves the provider by its invariant name; the System.Data.OleDb factory must be
            // registered for this call to succeed.
            DbProviderFactory Factory = DbProviderFactories.GetFactory(ProviderIdStr);
            DbConnection DbConn = Factory.CreateConnection();
            DbConn.ConnectionString = ConnStr;
            // The connection stays open for the whole main loop and is closed after it.
            DbConn.Open();
            // This single command is reused by both read helpers, which replace its text and
            // parameters on every call; each helper closes its reader before returning so the
            // command is free for the next call.
            DbCommand Command = Factory.CreateCommand();
            Command.Connection = DbConn;
            DhDbLog.LogTrace("ZOSNIMP_IDUZST_OPENDB", DhDbLogSeverity.Trace, "Zoeksnoek-database geopend: " + NetZoeksnoekMdbFilePad);
            #endregion

            // Hashtable met ItemNaam en daarvan bijbehorende 0-based volgnummer.
            Hashtable ItemIndexHash = new Hashtable(6);
            // Slot numbers 0 to 5 index both the per-BOT item arrays and the FileReferenties
            // buffers. For example, a document mapped to "rapporten" lands in slot 4.
            ItemIndexHash.Add("zoeksnoekID", (int)0);
            ItemIndexHash.Add("principetekening", (int)1);
            ItemIndexHash.Add("bestektekst algemeen", (int)2);
            ItemIndexHash.Add("afbeeldingen product", (int)3);
            ItemIndexHash.Add("rapporten", (int)4);
            ItemIndexHash.Add("product omschrijving", (int)5);
            // Slot 0 is the zoeksnoekID item itself; slot 5 receives the generated profile page
            // reference.
            int ZoeksnoekIdItemIndex = (int)ItemIndexHash["zoeksnoekID"];
            int ProductOmschrItemIndex = (int)ItemIndexHash["product omschrijving"];

            // Hashtable waarbij Guid van BOT als key en 
            // waarbij de value een array van DhDbItemRec is in vaste volgorde conform 
            // de bovenstaande Itemnamen
            Hashtable BotNaarItemRecsHash = new Hashtable();

            // Maps a document type description from the database to a special item name. "SKIP"
            // marks types that are counted but get no file reference; an unknown type gives null,
            // which the document loop asserts against.
            Hashtable SoortNaarItemnaamHash = new Hashtable(7);
            // Convertie van soort (waarbij value Itemnaam or "SKIP").
            SoortNaarItemnaamHash.Add("Aansluitdetail", "principetekening");
            SoortNaarItemnaamHash.Add("Bestek", "bestektekst algemeen");
            SoortNaarItemnaamHash.Add("Cad", "SKIP");
            SoortNaarItemnaamHash.Add("Foto", "afbeeldingen product");
            SoortNaarItemnaamHash.Add("Rapport", "rapporten");
            SoortNaarItemnaamHash.Add("Logo", "SKIP");
            SoortNaarItemnaamHash.Add("vml", "SKIP");

            // Buffer-arrays voor lijst nieuwe file-referenties.
            List<DhDbFileReferentie>[] FileReferenties = new List<DhDbFileReferentie>[6];
            // One reference list per slot, created once and cleared for each building object, so
            // they are only valid for the object currently being processed.
            for (int I = 0; I < FileReferenties.Length; I++)
            {
                FileReferenties[I] = new List<DhDbFileReferentie>();
            }

            // Allerlei statistieken.
            int AantDosMetWaarde = 0;
            // These counters only feed the statistics trace lines at the end and do not change the
            // flow.
            int AantBosMetWaarde = 0;
            int AantBosMetZsProfiel = 0;
            int AantBosMetZsDocs = 0;
            int AantZsDocsBijBos = 0;
            int AantDosZonderWaarde = 0;
            int AantBosZonderWaarde = 0;
            int AantBosMetPrfMetDoc = 0;
            int AantBosMetPrfZndDoc = 0;
            int AantBosZndPrfMetDoc = 0;
            int AantBosZndPrfZndDoc = 0;
            int AantBosMetAlleSpecItems = 0;
            int AantBosMetGeenSpecItems = 0;
            int AantBosMetDeelSpecItems = 0;
            int AantDosMetAlleSpecItems = 0;
            int AantDosMetGeenSpecItems = 0;
            int AantDosMetDeelSpecItems = 0;
            int AantDocFilesGevonden = 0;
            int AantDocFilesNietGevonden = 0;
            int AantDocFilesSkipped = 0;
            int AantEigsGemaakt = 0;
            int AantFileRefsGemaakt = 0;


            #region Aanmaken afmeld-verzameling
            // Speciale items van BOT's verzamelen.

            DhDbItemTypeRec AfmeldVerzameling = MemDbpManager.ItemSet.ItemTypeSet.Verzameling[1];
            // Queues are circular with a sentinel head: the walk starts at the head's Next and
            // stops when it comes back to QHead, so an empty queue runs the loop body zero times.
            DhDbQueueItem CntrQItem = AfmeldVerzameling.QOmvatItems.Next;
            while (CntrQItem != CntrQItem.QHead)
            {
                DhDbItemRec ItemRec = (DhDbItemRec)CntrQItem.Data;
                // Only items whose name exactly matches one of the six keys are collected; the
                // Hashtable keys compare case-sensitively, so "Rapporten" would not match.
                if (ItemIndexHash.ContainsKey(ItemRec.Naam))
                {
                    // Speciaal Zoeksnoek-item.
                    int ItemIxx = (int)ItemIndexHash[ItemRec.Naam];
                    // Each special item must belong to a deel-object class that is neither Kenmerk
                    // nor GroepsKenmerk, and that class must hang under a Bouwobject class;
                    // grouping is by that building-object class.
                    DhDbKlasseRec DotKlasseRec = ItemRec.HoortBijKlasse;
                    DhDbLog.LogAssert(DotKlasseRec.KlasseBasisRec.KlasseType == DhDbKlasseType.Deelobject, "ZOSNIMP_IDUZST_NOTDOT");
                    DhDbLog.LogAssert(DotKlasseRec.KlasseBasisRec.DeelobjectType != DhDbDeelobjectType.Kenmerk, "ZOSNIMP_IDUZST_KNMRDOT");
                    DhDbLog.LogAssert(DotKlasseRec.KlasseBasisRec.DeelobjectType != DhDbDeelobjectType.GroepsKenmerk, "ZOSNIMP_IDUZST_GKNMRDOT");
                    DhDbKlasseRec BotKlasseRec = DotKlasseRec.BouwobjectKlasse;
                    DhDbLog.LogAssert(BotKlasseRec.KlasseBasisRec.KlasseType == DhDbKlasseType.Bouwobject, "ZOSNIMP_IDUZST_NOTBOT");
                    DhDbLog.QTrace("BOT=" + BotKlasseRec.KlasseBasisRec.NaamAfkorting + " DOT=" + DotKlasseRec.KlasseBasisRec.NaamAfkorting + " ITEM=[" + ItemRec.Naam + "]");

                    if (BotNaarItemRecsHash.ContainsKey(BotKlasseRec.KlasseBasisRec.Id))
                    {
                        DhDbItemRec[] BotItemRecs = (DhDbItemRec[])BotNaarItemRecsHash[BotKlasseRec.KlasseBasisRec.Id];
                        // The first item found for a slot wins. A second item with the same name
                        // under the same BOT is reported, counted as an error and ignored.
                        if (BotItemRecs[ItemIxx] == null)
                        {
                            BotItemRecs[ItemIxx] = ItemRec;
                        }
                        else
                        {
                            // Speciale BOT heeft meerdere gelijknamige speciale items.
                            DhDbLog.LogError("ZOSNIMP_IDUZST_ITEMDUP", DhDbLogSeverity.Warning, "BOT " + BotKlasseRec.KlasseBasisRec.NaamAfkorting + " heeft meerdere items [" + ItemRec.Naam + "]");
                            AantError++;
                        }
                    }
                    else
                    {
                        // New array with six slots, all null except the one just filled.
                        DhDbItemRec[] BotItemRecs = new DhDbItemRec[ItemIndexHash.Count];
                        BotItemRecs[ItemIxx] = ItemRec;
                        BotNaarItemRecsHash.Add(BotKlasseRec.KlasseBasisRec.Id, BotItemRecs);
                    }
                }
                CntrQItem = CntrQItem.Next;
            }
            #endregion


            #region Bepalen dat alle BOT's 6 items hebben
            // Check dat alle BOT's uit de hash 6 items hebben.
            foreach (DictionaryEntry Dit in BotNaarItemRecsHash)
            {
                // Second pass over the grouped BOTs: it only reports missing slots and removes
                // nothing, so a BOT lacking, say, "rapporten" is still processed later with slot 4
                // null.
                Guid BotId = (Guid)Dit.Key;
                DhDbKlasseRec BotKlasseRec = MemDbpManager.KlasseSet.GeefKlasseRec(BotId);
                DhDbLog.LogTrace("ZOSNIMP_IDUZST_BOTACT", DhDbLogSeverity.Trace, "BOT " + BotKlasseRec.KlasseBasisRec.NaamAfkorting + " heeft speciale items");

                DhDbItemRec[] BotItemRecs = (DhDbItemRec[])Dit.Value;
                foreach (DictionaryEntry Dit2 in ItemIndexHash)
                {
                    string ItemNaam2 = (string)Dit2.Key;
                    int ItemIxx2 = (int)Dit2.Value;
                    if (BotItemRecs[ItemIxx2] == null)
                    {
                        DhDbLog.LogError("ZOSNIMP_IDUZST_BOTNOITM", DhDbLogSeverity.Warning, "BOT " + BotKlasseRec.KlasseBasisRec.NaamAfkorting + " heeft niet speciaal item " + ItemNaam2);
                        AantError++;
                    }
                }
            }
            #endregion

            // Vervolgens Main-loopen van BO in systeem.
            foreach (DictionaryEntry Dit in BotNaarItemRecsHash)
            {
                Guid BotId = (Guid)Dit.Key;
                DhDbKlasseRec BotKlasseRec = MemDbpManager.KlasseSet.GeefKlasseRec(BotId);
                DhDbLog.QTrace("nalopen BOT=" + BotKlasseRec.KlasseBasisRec.NaamAfkorting);
                DhDbItemRec[] BotItemRecs = (DhDbItemRec[])Dit.Value;
                // A BOT without a zoeksnoekID item was already reported above and is skipped
                // entirely here.
                DhDbItemRec ZoeksnoekIdItemRec = BotItemRecs[ZoeksnoekIdItemIndex];
                if (ZoeksnoekIdItemRec == null) { continue; }
                DhDbItemRec ProductOmschrItemRec = BotItemRecs[ProductOmschrItemIndex];
                // Walks every property of the zoeksnoekID item. Each property belongs to one
                // general object, taken from the head of its QHoortBijAlgObject queue.
                DhDbQueueItem EigQItem = ZoeksnoekIdItemRec.QOmvatObjecten.Next;
                while (EigQItem != EigQItem.QHead)
                {
                    DhDbEigenschapRec EigRec = (DhDbEigenschapRec)EigQItem.Data;
                    DhDbAlgObjectRec AoRec = (DhDbAlgObjectRec)EigRec.QHoortBijAlgObject.QHead.Data;
                    string AoStr = AoRec.MaakAlgObjStr();
                    // Deel-objects must have an empty zoeksnoekID, building objects must have a
                    // value, item-container deel-objects are ignored, and any other object type
                    // fails an assert.
                    if (AoRec.AlgObjectType == DhDbAlgObjectType.Deelobject)
                    {
                        // Alle DO's moeten geen waarde hebben.
                        if (EigRec.Waarde != null)
                        {
                            // A deel-object with a value is only counted and reported; it is not
                            // imported.
                            AantDosMetWaarde++;
                            DhDbLog.LogError("ZOSNIMP_IDUZST_DOMTWRD", DhDbLogSeverity.Warning, "DO met waarde in EIG zoeksnoekID: " + AoStr);
                            AantError++;
                        }
                        else
                        {
                            AantDosZonderWaarde++;
                        }
                    }
                    else if (AoRec.AlgObjectType == DhDbAlgObjectType.Bouwobject)
                    {
                        if (EigRec.Waarde != null)
                        {
                            // Main path: a building object with a zoeksnoekID value. The value is
                            // the product id used in both database reads.
                            AantBosMetWaarde++;
                            // Gewone controle op BO met waarde in eigenschap zoeksnoekID.

                            #region init
                            // Buffers legen.
                            for (int I = 0; I < FileReferenties.Length; I++)
                            {
                                // The buffers are shared across building objects, so they must be
                                // emptied here; otherwise references from the previous object
                                // would be written into this object's properties.
                                FileReferenties[I].Clear();
                            }

                            string ZoekSnoekIdStr = EigRec.Waarde;
                            // The page name is the object's GUID in lower case plus ".html", which
                            // keeps it unique within the shared relative text directory.
                            string TargetHtmlProfielFilenameStr = AoRec.Id.ToString().ToLower() + ".html"; // bestandsnaam moet met relatief dirpad samen wel een unieke Url opleveren.
                            // The same file name is combined three ways: the local text tree,
                            // which is checked for an existing file; the log-directory mirror,
                            // where the page is written; and the relative path, which is stored in
                            // the reference.
                            string NetTargetHtmlProfielPadStr = DhDbFiler.PathCombine(NetTekstenDirPad, TargetHtmlProfielFilenameStr);
                            string LocTargetHtmlProfielPadStr = DhDbFiler.PathCombine(NetZoeksnoekHtmlFilesDirPad, TargetHtmlProfielFilenameStr);
                            string RelTargetHtmlProfielPadStr = DhDbFiler.PathCombine(RelTekstenDirPad, TargetHtmlProfielFilenameStr);

                            // An existing page is only reported as an error; processing continues
                            // and the mirror copy is still written.
                            if (DhDbFiler.FileBestaat(NetTargetHtmlProfielPadStr))
                            {
                                DhDbLog.LogError("ZOSNIMP_IDUZST_FILXST", DhDbLogSeverity.Warning, "BO: " + ZoekSnoekIdStr + AoStr + " file bestaat al: " + TargetHtmlProfielFilenameStr);
                                AantError++;
                            }
                            #endregion


                            // Zoeksnoek-profiel opzoeken.
                            DhDbZoeksnoekProfieldata ZoeksnoekProfieldata;
                            // Both reads reuse the shared command one after the other; each
                            // returns false with a null out value when no rows match.
                            bool ZSProfielGevonden = LeesZoeksnoekProfiel(ZoekSnoekIdStr, Command, out ZoeksnoekProfieldata);

                            // Zoeksnoek-doc-records opzoeken
                            List<DhDbZoeksnoekDocumentData> ZoeksnoekDocumentdataLijst;
                            bool ZSDocsGevonden = LeesZoeksnoekDocumenten(ZoekSnoekIdStr, Command, out ZoeksnoekDocumentdataLijst);

                            // Koppel-info loggen voor DigihuisKoppeling-Excel-bestand.
                            if (MAAK_KOPPEL_LOGFILE)
                            {
                                // One row per building object: object GUID, product id, and
                                // whether a profile and documents were found.
                                string LogRegel = AoRec.Id.ToString() + "\t" + ZoekSnoekIdStr + "\t" + ZSProfielGevonden.ToString() + "\t" + ZSDocsGevonden.ToString();
                                Sw.WriteLine(LogRegel);
                            }


                            #region Bepalen en verwerken afwijkingen.

                            // Four outcomes. With a profile, a page is written and referenced
                            // whether or not documents exist; missing documents are only logged at
                            // Info and are not counted as errors. Without a profile, both cases
                            // count as errors and no page is made.
                            if (ZSProfielGevonden)
                            {
                                AantBosMetZsProfiel++;

                                if (ZSDocsGevonden)
                                {
                                    AantBosMetPrfMetDoc++;
                                }
                                else
                                {
                                    AantBosMetPrfZndDoc++;
                                    DhDbLog.LogWarning("ZOSNIMP_IDUZST_BOMPRFZDOC", DhDbLogSeverity.Info, "BO met ZS-profiel en zonder ZS-docs: " + ZoekSnoekIdStr + AoStr);
                                }
                                // Written to the local mirror path. The reference below stores
                                // only the relative path, with an empty description, in the
                                // "product omschrijving" slot.
                                MaakHtmlProfielFile(LocTargetHtmlProfielPadStr, ZoeksnoekProfieldata);
                                DhDbFileReferentie FileReferentie;
                                FileReferentie = new DhDbFileReferentie();
                                FileReferentie.Bestand = RelTargetHtmlProfielPadStr;
                                FileReferentie.Omschrijving = string.Empty;
                                FileReferenties[ProductOmschrItemIndex].Add(FileReferentie);
                            }
                            else
                            {
                                if (ZSDocsGevonden)
                                {
                                    AantBosZndPrfMetDoc++;
                                    DhDbLog.LogError("ZOSNIMP_IDUZST_BOZPRFMDOC", DhDbLogSeverity.Warning, "BO zonder ZS-profiel en met ZS-docs: " + ZoekSnoekIdStr + AoStr);
                                    AantError++;
                                }
                                else
                                {
                                    AantBosZndPrfZndDoc++;
                                    DhDbLog.LogError("ZOSNIMP_IDUZST_BOZPRFZDOC", DhDbLogSeverity.Warning, "BO zonder ZS-profiel en zonder ZS-docs: " + ZoekSnoekIdStr + AoStr);
                                    AantError++;
                                }
                            }


                            // Documents are processed even when no profile was found, so their
                            // references can still become properties.
                            if (ZSDocsGevonden)
                            {
                                AantBosMetZsDocs++;
                                // Counts every document row, including those of skipped types.
                                AantZsDocsBijBos += ZoeksnoekDocumentdataLijst.Count;
                                for (int J = 0; J < ZoeksnoekDocumentdataLijst.Count; J++)
                                {
                                    DhDbZoeksnoekDocumentData DocData = ZoeksnoekDocumentdataLijst[J];

                                    // Convertie van soortnaam en itemnaam.
                                    string ItemNaam = (string)SoortNaarItemnaamHash[DocData.Soort];
                                    DhDbLog.LogAssert(ItemNaam != null, "ZOSNIMP_IDUZST_ONBEKSOORT");

                                    // Skipped types get no reference and no file check.
                                    if (ItemNaam == "SKIP")
                                    {
                                        AantDocFilesSkipped++;
                                    }
                                    else
                                    {
                                        // The three paths share the Dir1\Dir2\Bestand tail, below
                                        // the web root, the local data tree and the relative data
                                        // directory. For example Dir1 "A", Dir2 "B" and Bestand
                                        // "c.pdf" give the relative reference
                                        // "Data\Zoeksnoek\A\B\c.pdf".
                                        int ItemIndex = (int)ItemIndexHash[ItemNaam];
                                        // File op webzolde en op lokale dev-omgeving.
                                        string ZSWebDocDir = DhDbFiler.PathCombine(RootNetZSDirPad, DocData.Dir1);
                                        ZSWebDocDir = DhDbFiler.PathCombine(ZSWebDocDir, DocData.Dir2);
                                        ZSWebDocDir = DhDbFiler.PathCombine(ZSWebDocDir, DocData.Bestand);
                                        string ZSDevDocDir = DhDbFiler.PathCombine(NetZoeksnoekDataDirPad, DocData.Dir1);
                                        ZSDevDocDir = DhDbFiler.PathCombine(ZSDevDocDir, DocData.Dir2);
                                        ZSDevDocDir = DhDbFiler.PathCombine(ZSDevDocDir, DocData.Bestand);
                                        string RelDocDir = DhDbFiler.PathCombine(RelZoeksnoekDataDirPad, DocData.Dir1);
                                        RelDocDir = DhDbFiler.PathCombine(RelDocDir, DocData.Dir2);
                                        RelDocDir = DhDbFiler.PathCombine(RelDocDir, DocData.Bestand);
                                        DhDbFileReferentie FileReferentie;
                                        FileReferentie = new DhDbFileReferentie();
                                        FileReferentie.Bestand = RelDocDir;
                                        FileReferentie.Omschrijving = DocData.Omschrijving;
                                        // The reference is added before the existence check, so a
                                        // document whose file is missing in both places still ends
                                        // up in the property value.
                                        FileReferenties[ItemIndex].Add(FileReferentie);

                                        bool DevFileBestaat = DhDbFiler.FileBestaat(ZSDevDocDir);
                                        bool WebFileBestaat = DhDbFiler.FileBestaat(ZSWebDocDir);

                                        // Both flags are already computed, so the
                                        // non-short-circuit | only combines them: found when at
                                        // least one copy exists.
                                        if (DevFileBestaat | WebFileBestaat)
                                        {
                                            AantDocFilesGevonden++;

                                            // Only the local copy exists: logged at Info, nothing
                                            // is copied.
                                            if (!WebFileBestaat)
                                            {
                                                DhDbLog.LogWarning("ZOSNIMP_IDUZST_NOZSDOCFLWEZO", DhDbLogSeverity.Info, "Zoeksnoek-docfile alleen gevonden bij ontwikkelaars: " + ZoekSnoekIdStr + AoStr + " " + RelDocDir);
                                            }
                                            else if (!DevFileBestaat)
                                            {
                                                // Only the web copy exists: logged at Info and, if
                                                // enabled, copied into the docfiles tree under the
                                                // log directory.
                                                DhDbLog.LogWarning("ZOSNIMP_IDUZST_NOZSDOCFLECHT", DhDbLogSeverity.Info, "Zoeksnoek-docfile alleen gevonden op webzolder: " + ZoekSnoekIdStr + AoStr + " " + RelDocDir);
                                                #region Copy-missende-zoeksnoek-files-lokaal
                                                // Aanmaken Zoeksnoek-file op Dev-omgeving.
                                                if (COPIEER_MISSENDE_ZOEKSNOEK_FILES_LOKAAL)
                                                {
                                                    string LocDocDir = DocData.Dir1;
                                                    LocDocDir = DhDbFiler.PathCombine(LocDocDir, DocData.Dir2);
                                                    LocDocDir = DhDbFiler.PathCombine(LocDocDir, DocData.Bestand);
                                                    LocDocDir = DhDbFiler.PathCombine(NetZoeksnoekBijDocfilesDirPad, LocDocDir);
                                                    DhDbFiler.CopyFile(ZSWebDocDir, LocDocDir, true, true, true, "ZoekSnoek file");
                                                }
                                                #endregion
                                            }
                                            else
                                            {
                                                // Kijk of ZoekSnoek webfile jonger of ouder dan lokaal Hdh-file.
                                                // if [webfile jonger] overschrjijf lokaal file.
                                                // else [webfile ouder] ga verder.
                                                DateTime DevFileTsec;
                                                // Both files exist here, so both timestamp reads are
                                                // asserted to succeed before they are compared.
                                                bool DevRetOk = DhDbFiler.GetFileTimestamp(ZSDevDocDir, out DevFileTsec);
                                                DateTime WebFileTsec;
                                                bool WebRetOk = DhDbFiler.GetFileTimestamp(ZSWebDocDir, out WebFileTsec);
                                                DhDbLog.LogAssert(DevRetOk, "ZOSNIMP_IDUZST_TSECHT");
                                                DhDbLog.LogAssert(WebRetOk, "ZOSNIMP_IDUZST_TSWEZO");

                                                // Equal timestamps need no action. A newer local
                                                // file is only logged; an older local file is logged
                                                // and, if enabled, the web copy is copied into the
                                                // docfiles tree.
                                                if (DevFileTsec != WebFileTsec)
                                                {
                                                    if (DevFileTsec > WebFileTsec)
                                                    {
                                                        DhDbLog.LogWarning("ZOSNIMP_IDUZST_TEJONG", DhDbLogSeverity.Info, "Zoeksnoek-docfile jonger dan op webzolder: " + ZoekSnoekIdStr + AoStr + " " + RelDocDir);
                                                    }
                                                    else
                                                    {
                                                        DhDbLog.LogWarning("ZOSNIMP_IDUZST_TEOUD", DhDbLogSeverity.Info, "Zoeksnoek-docfile ouder dan op webzolder: " + ZoekSnoekIdStr + AoStr + " " + RelDocDir);

                                                        #region Overschrijf-te-oude-zoeksnoek-files-lokaal
                                                        // Overschrijven ZoekSnoek-file op Dev-omgeving.
                                                        if (OVERSCHRIJF_TE_OUDE_ZOEKSNOEK_FILES_LOCAAL)
                                                        {
                                                            string DevDocDir = DocData.Dir1;
                                                            DevDocDir = DhDbFiler.PathCombine(DevDocDir, DocData.Dir2);
                                                            DevDocDir = DhDbFiler.PathCombine(DevDocDir, DocData.Bestand);
                                                            DevDocDir = DhDbFiler.PathCombine(NetZoeksnoekBijDocfilesDirPad, DevDocDir);
                                                            DhDbFiler.CopyFile(ZSWebDocDir, DevDocDir, true, true, true, "ZoekSnoek file");
                                                        }
                                                        #endregion
                                                    }
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // Neither copy exists: counted as not found and as an
                                            // error, while the reference added above remains.
                                            AantDocFilesNietGevonden++;
                                            DhDbLog.LogError("ZOSNIMP_IDUZST_NOZSDOCFL", DhDbLogSeverity.Warning, "Zoeksnoek-docfile niet gevonden: " + ZoekSnoekIdStr + AoStr + " " + RelDocDir);
                                            AantError++;
                                        }
                                    }
                                }
                                // Einde loop op actuele DocLijst
                            }

                            // Kijken of de BO en zijn DO's de speciale items kennen.
                            int IN1CntrHasItems = 0;
                            // IN1CntrHasItems counts special items the building object carries
                            // directly, each of which is an error. IN1CntrDeltaItems counts
                            // special items for which at least one of its deel-objects carries the
                            // property.
                            int IN1CntrDeltaItems = 0;
                            for(int I=0; I < BotItemRecs.Length; I++)
                            {
                                // Skips the zoeksnoekID slot and slots left empty for this BOT, so
                                // at most five items are checked.
                                if (I != ZoeksnoekIdItemIndex && BotItemRecs[I] != null)
                                {
                                    DhDbItemRec ItemRec = BotItemRecs[I];
                                    // Property lookup by object id and item id; a null result
                                    // means the object has no such property.
                                    DhDbEigenschapKeyRec EigKeyRec = new DhDbEigenschapKeyRec(AoRec.Id, ItemRec.Id);
                                    DhDbEigenschapRec FEigRec;
                                    MemDbpManager.EigenschapSet.DHash.TryGetValue(EigKeyRec, out FEigRec);
                                    if (FEigRec != null)
                                    {
                                        IN1CntrHasItems++;
                                        bool FEigRecHeeftWaarde = FEigRec.Waarde != null;
                                        DhDbLog.LogError("ZOSNIMP_IDUZST_EIGINBO", DhDbLogSeverity.Warning, "BO " + ZoekSnoekIdStr + AoStr + " heeft zelf eigenschap [" + ItemRec.Naam + "] HeeftWaarde=" + FEigRecHeeftWaarde.ToString());
                                        AantError++;
                                    }

                                    // Retrieve DOT waarop DOIR wijst.
                                    DhDbKlasseRec DotKlasseRec = ItemRec.HoortBijKlasse;
                                    // The deel-object class's position number selects which
                                    // deel-object item relation of this building object holds its
                                    // deel-objects; the relation must exist.
                                    byte DotInBotVolgNr = DotKlasseRec.KlasseBasisRec.DotInBotItemIdVolgNr;
                                    DhDbDeelobjectItemRelatieRec DoirRec = AoRec.DeelobjectItemRelatieRow[(int)DotInBotVolgNr];
                                    DhDbLog.LogAssert(DoirRec != null, "ZOSNIMP_IDUZST_NODOIR");

                                    // Loopen door DOIR.
                                    // Alle DO's nakijken op eigenschap van ItemRec.
                                    int IN2CntrHasItems = 0;
                                    DhDbAlgObjectRec DoRec = null;
                                    // The relation must have at least one member; every member
                                    // deel-object is then checked for the property.
                                    DhDbLog.LogAssert(DoirRec.QDeelobjectRelatieMemberSet.Count != 0, "ZOSNIMP_IDUZST_NODOR");
                                    for(int J=0; J < DoirRec.QDeelobjectRelatieMemberSet.Count; J++)
                                    {
                                        DoRec = (DhDbAlgObjectRec)((DhDbDeelobjectRelatieRec)DoirRec.QDeelobjectRelatieMemberSet.MemberRow[J]).QHoortBijDeelobject.QHead.Data;
                                        DhDbEigenschapKeyRec DoEigKeyRec = new DhDbEigenschapKeyRec(DoRec.Id, ItemRec.Id);
                                        DhDbEigenschapRec DoEigRec;
                                        MemDbpManager.EigenschapSet.DHash.TryGetValue(DoEigKeyRec, out DoEigRec);
                                        // A deel-object lacking the property is an error. One that
                                        // has it counts toward the item even when it also carries
                                        // a value, which is reported separately as an error.
                                        if (DoEigRec == null)
                                        {
                                            string DoAoStrMetType = DoRec.MaakAlgObjStrMetType();
                                            DhDbLog.LogError("ZOSNIMP_IDUZST_DONOTEIG", DhDbLogSeverity.Warning, "BO " + ZoekSnoekIdStr + AoStr + ": DO " + DoAoStrMetType + " heeft niet eigenschap [" + ItemRec.Naam + "]");
                                            AantError++;
                                        }
                                        else
                                        {
                                            IN2CntrHasItems++;
                                            if (DoEigRec.Waarde != null)
                                            {
                                                string DoAoStrMetType = DoRec.MaakAlgObjStrMetType();
                                                DhDbLog.LogError("ZOSNIMP_IDUZST_DOEIGWRD", DhDbLogSeverity.Warning, "BO " + ZoekSnoekIdStr + AoStr + ": DO " + DoAoStrMetType + " heeft eigenschap [" + ItemRec.Naam + "] met waarde");
                                                AantError++;
                                            }
                                        }
                                    }
                                    // The item counts as present in the deel-objects if any single
                                    // member has the property; otherwise one error is reported for
                                    // the whole deel-object class.
                                    if (IN2CntrHasItems > 0)
                                    {
                                        IN1CntrDeltaItems++;
                                    }
                                    else
                                    {
                                        DhDbLog.LogError("ZOSNIMP_IDUZST_NOTEIG", DhDbLogSeverity.Warning, "BO " + ZoekSnoekIdStr + AoStr + " heeft voor DOT " + DotKlasseRec.KlasseBasisRec.KlasseEnum.ToString() + "] geen DOs met eigenschap [" + ItemRec.Naam + "]");
                                        AantError++;
                                    }
                                }
                            }
                            // Classification against the five non-ID slots: 0 gives "none", 5
                            // gives "all", anything else "partial". For example, properties for 2
                            // of 5 items give partial. A BOT with an empty slot can never reach
                            // "all".
                            if (IN1CntrHasItems == 0) { AantBosMetGeenSpecItems++; }
                            else if (IN1CntrHasItems == BotItemRecs.Length - 1) { AantBosMetAlleSpecItems++; }
                            else { AantBosMetDeelSpecItems++; }

                            if (IN1CntrDeltaItems == 0) { AantDosMetGeenSpecItems++; }
                            else if (IN1CntrDeltaItems == BotItemRecs.Length - 1) { AantDosMetAlleSpecItems++; }
                            else { AantDosMetDeelSpecItems++; }


                            // Called for every building object with a value, whatever the outcome
                            // above; the counters come back by ref and the buffers hold only this
                            // object's references.
                            MaakZoeksnoekEigenschappenAan(AoRec, AoStr, ZoekSnoekIdStr, BotItemRecs, FileReferenties, ZPid, ref AantEigsGemaakt, ref AantFileRefsGemaakt, ref AantError);
                            #endregion
                        }
                        else
                        {
                            // A building object without a zoeksnoekID value is reported and gets
                            // no import.
                            AantBosZonderWaarde++;
                            DhDbLog.LogError("ZOSNIMP_IDUZST_BOZNWRD", DhDbLogSeverity.Warning, "BO zonder waarde in EIG zoeksnoekID: " + AoStr);
                            AantError++;
                        }
                    }
                    else if (AoRec.AlgObjectType == DhDbAlgObjectType.ItemContainerDeelobject)
                    {
                        // DO's niet nodig; komen wel voor.
                    }
                    else
                    {
                        DhDbLog.LogAssert(false, "ZOSNIMP_IDUZST_AOTP");
                    }
                    // Advances through the circular property queue until it returns to the
                    // sentinel head.
                    EigQItem = EigQItem.Next;
                }
            }

            // Cleanup after the main loop: command, connection and, if it was opened, the link-log
            // writer.
            Command.Dispose();
            DbConn.Close(); DbConn = null;
            if (Sw != null)
            {
                Sw.Close();
            }

            // Six trace lines summarise the counters gathered above.
            DhDbLog.LogTrace("ZOSNIMP_IDUZST_STAT1", DhDbLogSeverity.Trace, "Statistiek: Met waarde: #DO=" + AantDosMetWaarde.ToString() + " #BO=" + AantBosMetWaarde.ToString() +
                                                                                                       " #BoMetZsProfiel=" + AantBosMetZsProfiel.ToString() + " #BoMetZsDocs=" + AantBosMetZsDocs.ToString() + " #ZsDocsBijBos=" + AantZsDocsBijBos.ToString() +
                                                                                                       " Zonder waarde: #DO=" + AantDosZonderWaarde.ToString() + " #BO=" + AantBosZonderWaarde.ToString());
            DhDbLog.LogTrace("ZOSNIMP_IDUZST_STAT2", DhDbLogSeverity.Trace, "Statistiek: #BoMetPrfMetDoc=" + AantBosMetPrfMetDoc.ToString() + " #BoMetPrfZndDoc=" + AantBosMetPrfZndDoc.ToString() +
                                                                                                       " #BoZndPrfMetDoc=" + AantBosZndPrfMetDoc.ToString() + " #BoZndPrfZndDoc=" + AantBosZndPrfZndDoc.ToString());
            DhDbLog.LogTrace("ZOSNIMP_IDUZST_STAT3", DhDbLogSeverity.Trace, "Statistiek: #BoMetAlleSpecItemsInBo=" + AantBosMetAlleSpecItems.ToString() + " #BoMetGeenSpecItemsInBo=" + AantBosMetGeenSpecItems.ToString() +
                                                                                                       " #BoMetDeelSpecItemsInBo=" + AantBosMetDeelSpecItems.ToString());
            DhDbLog.LogTrace("ZOSNIMP_IDUZST_STAT4", DhDbLogSeverity.Trace, "Statistiek: #BoMetAlleSpecItemsInDo=" + AantDosMetAlleSpecItems.ToString() + " #BoMetGeenSpecItemsInDo=" + AantDosMetGeenSpecItems.ToString() +
                                                                                                       " #BoMetDeelSpecItemsInDo=" + AantDosMetDeelSpecItems.ToString());
            DhDbLog.LogTrace("ZOSNIMP_IDUZST_STAT5", DhDbLogSeverity.Trace, "Statistiek: #DocFilesGevonden=" + AantDocFilesGevonden.ToString() + " #DocFilesNietGevonden=" + AantDocFilesNietGevonden.ToString() + " #DocFilesSkipped=" + AantDocFilesSkipped.ToString());
            DhDbLog.LogTrace("ZOSNIMP_IDUZST_STAT6", DhDbLogSeverity.Trace, "Statistiek: #EigsGemaakt=" + AantEigsGemaakt.ToString() + " #FileRefsGemaakt=" + AantFileRefsGemaakt.ToString());
            // Errors only produce this log entry; the method still returns normally.
            if (AantError > 0)
            {
                DhDbLog.LogError("ZOSNIMP_IDUZST_FAAL", DhDbLogSeverity.Warning, "Functie faalt: " + FunctieOM + ",#fouten=" + AantError.ToString());
            }
            DhDbLog.LogTrace("ZOSNIMP_IDUZST_FINISH", DhDbLogSeverity.Trace, "Einde functie " + FunctieOM);
        }

        /// <summary>
        /// Waarde true betekent dat import vanuit zoeksnoek toegestaan is.
        /// </summary>
        private static readonly bool ZOEKSNOEK_IMPORT_TOEGESTAAN                     = false;

        /// <summary>
        /// Waarde true betekent dat ZS-HTML-files aangemaakt moeten worden in lokale directory ivm verwijzen/lezen.
        /// </summary>
        private static readonly bool GENEREER_ZOEKSNOEK_HTML_FILES_LOCAAL           = true;
        /// <summary>
        /// Waarde true betekent dat ZK-Docfiles die wel op webzolder, maar niet lokaal staan worden gekopieerd naar lokale netwerkschijf.
        /// </summary>
        private static readonly bool COPIEER_MISSENDE_ZOEKSNOEK_FILES_LOKAAL        = true;
        /// <summary>
        /// Waarde true betekent dat ZK-Docfiles op webzolder die jonger zijn dan de lokale file worden gekopieerd naar lokale netwerkschijf.
        /// </summary>
        private static readonly bool OVERSCHRIJF_TE_OUDE_ZOEKSNOEK_FILES_LOCAAL     = true;
        /// <summary>
        /// Waarde true betekent dat ZK-eigenschappen ook fysiek aangemaakt en opgeslagen moeten worden.
        /// </summary>
        private static readonly bool VOEG_ZOEKSNOEK_FILE_EIGS_TOE                   = false;
        /// <summary>
        /// Waarde true betekent dat per import/itemizatie een koppel-logfile moet worden aangemaakt.
        /// </summary>
        private static readonly bool MAAK_KOPPEL_LOGFILE                            = true;
        #endregion

        /// <summary>
        /// Two text columns from tab_Product; the page writer prefers ProfielWeb and falls back to
        /// Profiel.
        /// </summary>
        private class DhDbZoeksnoekProfieldata
        {
            internal string Profiel;
            internal string ProfielWeb;
        }
        /// <summary>
        /// One document row. Soort holds the document type description, used for the item mapping,
        /// and Omschrijving holds the document code, which becomes the reference description.
        /// </summary>
        private class DhDbZoeksnoekDocumentData
        {
            internal string Dir1;
            internal string Dir2;
            internal string Bestand;
            internal string Soort;
            internal string Omschrijving;
        }
        /// <summary>
        /// Relative path and description of one file, written as the BestandsNaam and Omschrijving
        /// attributes of a document element in the property XML.
        /// </summary>
        private class DhDbFileReferentie
        {
            internal string Bestand;
            internal string Omschrijving;
        }




        /// <summary>
        /// static void MaakZoeksnoekEigenschappenAan
        /// </summary>
        /// <param name="AoRec">DhDbAlgObjectRec.</param>
        /// <param name="AoStr">String.</param>
        /// <param name="ZoekSnoekId">String.</param>
        /// <param name="SpecItemRecs">DhDbItemRec.</param>
        /// <param name="FileReferenties">List[DhDbFileReferentie].</param>
        /// <param name="ZPid">Guid, DP-Id.</param>
        /// <param name="AantEigsGemaakt">Int.</param>
        /// <param name="AantFileRefsGemaakt">Int.</param>
        /// <param name="AantError">Int.</param>
        static private void MaakZoeksnoekEigenschappenAan(DhDbAlgObjectRec AoRec, string AoStr, string ZoekSnoekId, DhDbItemRec[] SpecItemRecs,
                                                          List<DhDbFileReferentie>[] FileReferenties, Guid ZPid,
                                                          ref int AantEigsGemaakt, ref int AantFileRefsGemaakt, ref int AantError)
        {
            // Slots match the FileReferenties buffers one to one.
            for (int Ixx = 0; Ixx < SpecItemRecs.Length; Ixx++)
            {
                List<DhDbFileReferentie> FileReferentieLijst = FileReferenties[Ixx];
                // Requires both collected references and an item for the slot. Slot 0 never
                // receives references, so it never produces a property.
                if (FileReferentieLijst.Count != 0 && SpecItemRecs[Ixx] != null)
                {
                    // Counted whenever a value is built, even when the switch below keeps it from
                    // being stored.
                    AantEigsGemaakt++;
                    AantFileRefsGemaakt += FileReferentieLijst.Count;
                    DhDbItemRec ItemRec = SpecItemRecs[Ixx];
                    // The item's container property supplies the classifications and flags copied
                    // into the new property and must be present.
                    DhDbEigenschapRec DefEigRec = ItemRec.ItemContainerEigenschap;
                    DhDbLog.LogAssert(DefEigRec != null, "ZOSNIMP_MKZSEIGA_NOICEIG");

                    // Three GUIDs per property. The list gets one, and the external-reference and
                    // base-object GUIDs are shared by every element in this list.
                    Guid DhBasisObjectenLijstGuid = Guid.NewGuid();
                    Guid DhExterneReferentieGuid = Guid.NewGuid();
                    Guid DhBasisObjectGuid = Guid.NewGuid();

                    // Aanmaken XML-tekst.
                    // Opbouw XML:
                    //      DhItemEigenschap
                    //          DhExterneReferentieLijst
                    //              DhBasisObjectenLijst
                    //                  ArrayElementen
                    //                      DhExterneReferentie
                    //                          DhBasisDocumentReferentie
                    //                              Document
                    //                                  DhBasisDocument
                    //                                      DhBasisObject
                    string Waarde = ("<DhObject.DhItemEigenschap Versie=\"2\">" +
                                        "<Waarde>" +
                                            "<DhObject.DhExterneReferentieLijst Versie=\"1\">" +
                                                "<DhBasis.DhBasisObjectenLijst Versie=\"1\">" +
                                                    "<DhBasis.DhBasisObject Versie=\"1\" Guid=\"@@@01\" />" +
                                                "<ArrayElementen>").Replace("@@@01", DhBasisObjectenLijstGuid.ToString());
                    // One DhExterneReferentie element per file reference, in the order the
                    // references were collected.
                    for (int J = 0; J < FileReferentieLijst.Count; J++)
                    {
                        // Template placeholders are filled by string replacement: @@@02 and @@@05
                        // with the shared GUIDs, @@@03 with the relative path and @@@04 with the
                        // description.
                        string Tekst = ("<DhObject.DhExterneReferentie Versie=\"3\">" +
                                            "<DhDocument.DhBasisDocumentReferentie Versie=\"3\">" +
                                                "<DhBasis.DhBasisObject Versie=\"1\" Guid=\"@@@02\" />" +
                                                "<Document>" +
                                                    "<DhDocument.DhBasisDocument Versie=\"5\" BestandsNaam=\"@@@03\" Omschrijving=\"@@@04\" Opmerkingen=\"\">" +
                                                        "<DhBasis.DhBasisObject Versie=\"1\" Guid=\"@@@05\" />" +
                                                    "</DhDocument.DhBasisDocument>" +
                                                "</Document>" +
                                            "</DhDocument.DhBasisDocumentReferentie>" +
                                        "</DhObject.DhExterneReferentie>").Replace("@@@02", DhExterneReferentieGuid.ToString());
                        Tekst = Tekst.Replace("@@@05", DhBasisObjectGuid.ToString());
                        Tekst = Tekst.Replace("@@@03", FileReferentieLijst[J].Bestand);
                        Tekst = Tekst.Replace("@@@04", FileReferentieLijst[J].Omschrijving);
                        Waarde += Tekst;
                    }
                    // Closes the elements opened before the loop, so the value is a complete
                    // DhItemEigenschap document even with a single reference.
                    Waarde += "</ArrayElementen>" +
                                "</DhBasis.DhBasisObjectenLijst>" +
                            "</DhObject.DhExterneReferentieLijst>" +
                        "</Waarde>" +
                    "</DhObject.DhItemEigenschap>";


                    // The property is created for the building object and the slot's item, with a
                    // fixed display text and the XML built above as its value.
                    DhDbEigenschap NewEig = new DhDbEigenschap(AoRec.Id, ItemRec.Id, "<speciale viewer nodig>",
                                                               DefEigRec.Classificaties, DefEigRec.EigVlaggen,
                                                               null, null, Waarde, null);

                    // Zoeksnoek-eigenschappen alleen toevoegen als dat ingesteld is.
                    if (VOEG_ZOEKSNOEK_FILE_EIGS_TOE)
                    {
                        // Stored in the partition only when this switch is set; otherwise the
                        // built property is discarded.
                        DhDbEigenschap.VoegToe(NewEig, ZPid, 0);
                    }
                }
            }
        }

        /// <summary>
        /// private static void MaakHtmlProfielFile
        /// -----------------------------------
        /// Schrijft het Zoeksnoek-profiel naar een html-file.
        /// </summary>
        /// <param name="TargetHtmlProfielPadStr">Pad file.</param>
        /// <param name="ZoeksnoekProfieldata">Zoeksnoek-Profiel.</param>
        private static void MaakHtmlProfielFile(string TargetHtmlProfielPadStr, DhDbZoeksnoekProfieldata ZoeksnoekProfieldata)
        {
            // When page generation is off, nothing is written, although the caller has already
            // added a reference to the page.
            if (GENEREER_ZOEKSNOEK_HTML_FILES_LOCAAL)
            {
                // Html-file aanmaken.
                StreamWriter Sw = new StreamWriter(TargetHtmlProfielPadStr, false, Encoding.Default);

                String Profiel;
                // ProfielWeb is written as-is. Otherwise each CRLF in Profiel gets a <br /> in
                // front of it, so "a\r\nb" becomes "a<br />\r\nb".
                if (ZoeksnoekProfieldata.ProfielWeb != null)
                {
                    Profiel = ZoeksnoekProfieldata.ProfielWeb;
                }
                else
                {
                    Profiel = ZoeksnoekProfieldata.Profiel.Replace("\r\n", "<br />\r\n");
                }

                // Minimal HTML 4.01 wrapper; style.css is resolved relative to the page's own
                // directory.
                Sw.WriteLine(@"<!DOCTYPE HTML PUBLIC ""-//W3C//DTD HTML 4.01 Transitional//EN"">
<html>
<head>
  <link rel=""stylesheet"" href=""style.css"" type=""text/css"">
</head>
<body>");
                Sw.WriteLine(Profiel);

                Sw.WriteLine(@"</body>
</html>");
                // Closing the writer flushes and releases the file before the next object may
                // write another page.
                Sw.Close();
            }
        }

        /// <summary>
        /// LeesZoeksnoekProfiel.
        /// </summary>
        /// <param name="ProductId">String.</param>
        /// <param name="Command">DbCommand.</param>
        /// <param name="ZoeksnoekProfieldata">Zoeksnoek-profiel.</param>
        /// <returns>Bool.</returns>
        private static bool LeesZoeksnoekProfiel(string ProductId, DbCommand Command, out DhDbZoeksnoekProfieldata ZoeksnoekProfieldata)
        {
            bool Ok;
            // Matches the id both as given and zero-padded to eight characters, so "1234" also
            // finds "00001234"; an id of eight or more characters stays unchanged.
            string ProductId2 = ProductId.PadLeft(8, '0');
            // OleDb binds the ? placeholders by position, so the two parameters must be added in
            // this order.
            Command.CommandText = "SELECT Profiel, ProfielWeb FROM tab_Product WHERE DatabaseId = ? OR DatabaseId = ?;";
            Command.Parameters.Clear();
            VoegParameterToe(Command, ProductId);
            VoegParameterToe(Command, ProductId2);
            DbDataReader Dr = Command.ExecuteReader();
            object[] FieldArr = null;
            // Only the first row is used. Its values are copied into a two-element array, and a
            // field count other than two throws.
            if (Dr.Read())
            {
                FieldArr = new object[2];
                int FieldCount = Dr.GetValues(FieldArr);
                if (FieldCount != 2)
                {
                    int RangeFout = FieldCount - 2;
                    throw new DhDbException("ZOSNIMP_LSZSPRF_NVELD", DhDbLogSeverity.Critical, "DB datareader: NVeld fout: afwijking=" + RangeFout.ToString(), null);
                }
                ZoeksnoekProfieldata = new DhDbZoeksnoekProfieldata();
                ZoeksnoekProfieldata.Profiel = DhDbDataManager.GeefStringVeldWaarde(FieldArr[0], true);
                ZoeksnoekProfieldata.ProfielWeb = DhDbDataManager.GeefStringVeldWaarde(FieldArr[1], true);
                Ok = true;

                // A second matching row, for example when both id forms exist, fails an assert
                // after the first row has been taken.
                if (Dr.Read()) // Geval moet eruit gefilterd worden met SELECT-filter.
                {
                    DhDbLog.LogAssert(false, "ZOSNIMP_LSZSPRF_MULTREC");
                }
            }
            else
            {
                // With no matching row, the out value is null and false is returned; the caller
                // uses the data only when true is returned.
                Ok = false;
                ZoeksnoekProfieldata = null;
            }
            // The reader must be closed before the shared command runs its next query.
            Dr.Close();
            Dr.Dispose();
            return Ok;
        }

        /// <summary>
		/// LeesZoeksnoekDocumenten.
		/// </summary>
	    /// <param name="ProductId">String.</param>
	    /// <param name="Command">DbCommand.</param>
	    /// <param name="ZoeksnoekDocumentdataLijst">List[DhDbZoeksnoekDocumentData].</param>
        /// <returns>Bool.</returns>
        private static bool LeesZoeksnoekDocumenten(string ProductId, DbCommand Command, out List<DhDbZoeksnoekDocumentData> ZoeksnoekDocumentdataLijst)
        {
            // The list stays null and the result false until a first row arrives, so an empty
            // result gives false with a null list.
            bool Ok = false;
            ZoeksnoekDocumentdataLijst = null;
            string ProductId2 = ProductId.PadLeft(8, '0');
            // Joins each document with its company directory (Dir1), its own directory (Dir2),
            // file name, type description and code, for products matching either id form.
            Command.CommandText = "select BED.directory, DOC.directory, doc.bestand, DOCSRT.omschrijving, DOC.code from tab_bedrijf AS BED, tab_ProductDocument AS PRODOC, tab_Document AS DOC, tab_documentsoort AS DOCSRT where DOC.databaseid = PRODOC.document and DOC.bedrijf = BED.databaseid and DOC.soort = DOCSRT.databaseid and (PRODOC.product = ? or PRODOC.product = ?);";
            Command.Parameters.Clear();
            VoegParameterToe(Command, ProductId);
            VoegParameterToe(Command, ProductId2);
            DbDataReader Dr = Command.ExecuteReader();
            object[] FieldArr = null;
            while (Dr.Read())
            {
                FieldArr = new object[5];
                int FieldCount = Dr.GetValues(FieldArr);
                if (FieldCount != 5)
                {
                    int RangeFout = FieldCount - 5;
                    throw new DhDbException("ZOSNIMP_LSZSDOC_NVELD", DhDbLogSeverity.Critical, "DB datareader: NVeld fout: afwijking=" + RangeFout.ToString(), null);
                }

                // The list is created lazily on the first row, which also sets the return value to
                // true.
                if (Ok == false)
                {
                    ZoeksnoekDocumentdataLijst = new List<DhDbZoeksnoekDocumentData>();
                    Ok = true;
                }
                DhDbZoeksnoekDocumentData DocData = new DhDbZoeksnoekDocumentData();
                DocData.Dir1 = DhDbDataManager.GeefStringVeldWaarde(FieldArr[0], true);
                DocData.Dir2 = DhDbDataManager.GeefStringVeldWaarde(FieldArr[1], true);
                DocData.Bestand = DhDbDataManager.GeefStringVeldWaarde(FieldArr[2], true);
                DocData.Soort = DhDbDataManager.GeefStringVeldWaarde(FieldArr[3], true);
                DocData.Omschrijving = DhDbDataManager.GeefStringVeldWaarde(FieldArr[4], true);
                ZoeksnoekDocumentdataLijst.Add(DocData);
            }
            Dr.Close();
            Dr.Dispose();
            return Ok;
        }

        /// <summary>
        /// Voegt een positionele parameter met de gegeven waarde toe aan het command.
        /// </summary>
        /// <param name="Command">DbCommand.</param>
        /// <param name="Waarde">String.</param>
        private static void VoegParameterToe(DbCommand Command, string Waarde)
        {
            // The parameter gets no name because the query uses positional placeholders; the order
            // of the calls decides which placeholder it fills.
            DbParameter Parameter = Command.CreateParameter();
            Parameter.Value = Waarde;
            Command.Parameters.Add(Parameter);
        }
    }
}
