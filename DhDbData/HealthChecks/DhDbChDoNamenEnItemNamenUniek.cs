/*
 * Checks name and synonym uniqueness for Items of type Eigenschap or Eis and for deelobjects (DOs)
 * in the in-memory database, logging each finding and counting errors through the ref AantError.
 * CheckDeelobjectNamenEnItemNamenZijnUniek first walks every Item to validate its name and
 * semicolon-separated synonyms, filling hashtables keyed by stripped lowercase tags and by
 * BOT-plus-tag. It then checks that Items sharing a name across BOTs have identical sorted synonym
 * sets. Round 1 calls VerwerkDosInDotInRonde1 for the GroepsKenmerk DOTs of every BOT and then for
 * the other DOTs, validating DOs, comparing them with the Item tables and recording DO tags per
 * BOT and DOT. Round 2 reads those tables to report collisions within one BOT and across BOTs, so
 * the Item pass must come before round 1 and round 1 before round 2; warnings never raise the
 * count.
 */
using DorviNo;
using DhDbData.MemoryDb;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace DhDbData.HealthChecks
{
    /// <summary>
    /// Holds the health-check command given at construction and reads the item set, class types and
    /// object types through its MemDbpManager; the only field is HC, and every table the check
    /// fills is local to CheckDeelobjectNamenEnItemNamenZijnUniek.
    /// </summary>
    class DhDbChDoNamenEnItemNamenUniek
    {
        /// <summary>
        /// Separator between the BOT enum name and a stripped tag in every composite key, and
        /// between synonyms in the per-Item synonym string built at the end of the Item pass.
        /// </summary>
        private const string BAR = "|";
        private const char BARCHAR = '|';
        /// <summary>
        /// Compared with the name after stripping and lowercasing, so "Instantie_Naam" and
        /// "instantie_ naam" both match it, while "instantienaam" does not.
        /// </summary>
        private const string VERBODEN_ITEM_NAAM = "instantie_naam";


        #region Class constructors en destructor

        //=============================================================================
        internal DhDbChDoNamenEnItemNamenUniek(Opdrachten.DhDbOpdrachtHealthCheck HC)
        //=============================================================================
        {
            // Stored for the check method, which reaches all its data through HC.MemDbpManager.
            this.HC = HC;
        }

        #endregion Class constructors en destructor

        #region Methoden publiek

        //=======================================================================
        internal void CheckDeelobjectNamenEnItemNamenZijnUniek(string HcNaam, ref
                                             int AantError, ref string ExtraLogInfo, DhDbKluisDatabase DB)
        //=======================================================================
        {
            // Het maximum aantal DOT's binnen een BOT mag 16 niet overstijgen, aangezien de implementatie
            //   van DhDbDotSetIn1Bot uitgaat van een maximum van 16
            DhDbLog.LogAssert(DhDbKlasseSet.MaxAantDotsInBots <= DhDbDotSetIn1Bot.MAX_AANT_DOT_IN_BOT, "CDOITNMUN_CHDINAMU_NDOTOFL");

            // Looked up once and passed to both rounds; GeefKlasseEnAoTypeRec takes it to reach,
            // per DOT, the queue of objects of this type.
            DhDbAlgObjectTypeRec DosAlgObjectTypeRec = HC.MemDbpManager.AlgObjectTypeSet.Verzameling[(int)DhDbAlgObjectType.Deelobject];

            // Voor het onderzoeken van naam-botsingen tussen Items binnen dezelfde bouwobjectklasse gebruiken we Hashtable-objecten,
            //   waarvan de sleutels bestaan uit de (gestripte) naam of het synoniem van een Item, eventueel voorafgegaan door de naam
            //   van de bouwobjectklasse waaronder het Item is ingedeeld.
            Hashtable DoNaamNaarDoHash = new Hashtable();
            // Tags from synonyms of HoofdGroep DOs, mapped to the first DO that carried them;
            // filled in round 1 and used there for name-versus-synonym and synonym-versus-synonym
            // warnings.
            Hashtable DoSynoNaarDoHash = new Hashtable();
            // Keys "BOT|tag" from names of DOs in GroepsKenmerk DOTs, mapped to the first such DO
            // in that BOT; a second one with the same key is an error.
            Hashtable BotEnDoNaamNaarDoHash = new Hashtable();
            // Same key form for accepted synonyms of DOs in GroepsKenmerk DOTs; a hit only gives a
            // warning, and the first DO with the synonym keeps the entry.
            Hashtable BotEnDoSynoNaarDoHash = new Hashtable();
            // Keys "BOT|tag" from Item names, mapped to the first Item with that name in the BOT;
            // filled only in the Item pass, and the set comparison reads it to find one Item per
            // BOT for a name.
            Hashtable BotEnItemNaamNaarItemHash = new Hashtable();
            // Keys "BOT|tag" from accepted Item synonyms, mapped to the first Item that had the
            // synonym in that BOT.
            Hashtable BotEnItemNaamNaarItemHash2 = new Hashtable();
            // Counts are summed over all BOTs; round 1 reads this table to find DOs whose name or
            // synonym equals any Item name or synonym.
            Hashtable ItemNaamSynoNaarAantHash = new Hashtable();
            // Per stripped Item name, the set of BOTs holding an Item with that name; it drives
            // the set comparison loop and the BOT list in DO-versus-Item messages.
            Hashtable ItemNaamNaarBotsHash = new Hashtable();
            // Per stripped Item synonym, the set of BOTs where it occurs; used only for the BOT
            // list in DO-versus-Item messages.
            Hashtable ItemSynoNaarBotsHash = new Hashtable();
            // Keys "BOT|tag" from names of HoofdGroep and NevenGroep DOs, mapped to a
            // DhDbDotSetIn1Bot marking every DOT of that BOT in which the name occurs; round 2
            // lists these DOTs.
            Hashtable BotEnDoNaamNaarDotSet = new Hashtable();
            // Same as BotEnDoNaamNaarDotSet, but filled from accepted DO synonyms.
            Hashtable BotEnDoSynoNaarDotSet = new Hashtable();
            // Per stripped NevenGroep DO name, the BOTs holding such a DO; round 2 compares
            // HoofdGroep DO names and synonyms against it.
            Hashtable DoNaamNaarBotsHash = new Hashtable();
            // Item Id to the bar-joined sorted synonym string built at the end of each Item's
            // pass, read back by the set comparison.
            Hashtable ItemIdNaarSynoHash = new Hashtable();
            // Also handed to both DO rounds as a scratch table and cleared before each use, so its
            // contents only count while one Item or DO is processed.
            Hashtable SynoniemenHash = new Hashtable();     // Sleutels zijn soft-chars-gestripte Synoniemen van de huidige Item

            // Reused for every Item and cleared at the start of each pass, like SynoniemenHash.
            List<string> LijstBinnenBotItemSynoniemen = new List<string>(16);

            // The enumeration order of the dictionary decides which Item counts as first for a
            // name or synonym, and so which Item a later one is reported against.
            foreach(KeyValuePair<Guid, DhDbItemRec> kvp in HC.MemDbpManager.ItemSet.DHash)
            {
                DhDbItemRec ItemRec = kvp.Value;

                // Only Eigenschap and Eis Items take part; every other Item type is skipped and
                // gets no entry in any table, including ItemIdNaarSynoHash.
                if (ItemRec.ItemType != DhDbItemType.Eigenschap &&
                    ItemRec.ItemType != DhDbItemType.Eis)
                    continue;

                LijstBinnenBotItemSynoniemen.Clear();
                SynoniemenHash.Clear();

                // Built once per Item and reused in every message about it.
                string ItemStr = ItemRec.MaakItemStr(true, false);

                string ItemNaam = ItemRec.Naam;
                // Example: "Max-Hoogte" becomes "maxhoogte", the tag used in every name lookup
                // below.
                string StrippedItemNaam = StripSoftCharsEnMaakEvtLowercase(ItemNaam, true);

                DhDbKlasseRec KlasseRec = ItemRec.HoortBijKlasse;
                DhDbLog.LogAssert(KlasseRec != null, "CDOITNMUN_CHDINAMU_ITMNOKLAS");

                // Items of a deelobject class are counted under their BOT, so uniqueness is
                // enforced per BOT and not per DOT.
                if (KlasseRec.KlasseBasisRec.KlasseType == DhDbKlasseType.Deelobject)
                    KlasseRec = KlasseRec.BouwobjectKlasse;

                // After the step above KlasseRec must be a BOT, because its enum name is the
                // prefix of every Item key.
                DhDbLog.LogAssert(KlasseRec.KlasseBasisRec.KlasseType == DhDbKlasseType.Bouwobject, "CDOITNMUN_CHDINAMU_NOTBOT");

                // Key format is "Klasse|strippedname", for example an Item "Max Hoogte" in BOT X
                // gives "X|maxhoogte".
                string KlasseNaamEnStrippedItemNaam = KlasseRec.KlasseBasisRec.KlasseEnum.ToString() + BAR + StrippedItemNaam;

                // Verwerk Item-naam

                bool ContVerwerking = true;

                // Controleer Item-naam
                if (ItemNaam.Length == 0)
                {
                    // An empty name is an error by itself and skips the stripped test below, so it
                    // is not reported twice.
                    DhDbLog.LogError("CDOITNMUN_CHDINAMU_ITNAMMPT", DhDbLogSeverity.Fout,
                                            "Item " + ItemStr + " heeft een lege string als naam");
                    AantError++;
                    // An empty or soft-chars-only name skips all uniqueness bookkeeping, so such
                    // an Item never appears in the name tables and never reaches the set
                    // comparison below.
                    ContVerwerking = false;
                }
                // Example: the name "- -" is not empty but strips to an empty tag, so it is
                // reported here.
                if (ContVerwerking && StrippedItemNaam.Length == 0)
                {
                    DhDbLog.LogError("CDOITNMUN_CHDINAMU_ITNAMSCH", DhDbLogSeverity.Fout,
                                          "Item " + ItemStr + " heeft naam [" + ItemNaam + "] dat uitsluitend soft-characters bevat");
                    AantError++;
                    ContVerwerking = false;
                }
                if (ContVerwerking)
                {
                    // Trim works on the raw name; " Hoogte" has length 7 against 6 after trimming
                    // and is reported, but processing goes on because the stripped tag "hoogte" is
                    // still usable.
                    string TrimmedStr = ItemNaam.Trim();
                    if (ItemNaam.Length != TrimmedStr.Length)
                    {
                        DhDbLog.LogError("CDOITNMUN_CHDINAMU_ITNAMSPC", DhDbLogSeverity.Fout,
                                          "Item " + ItemStr + " heeft in naam [" + ItemNaam + "] leading en/of trailing whitespace");
                        AantError++;
                    }

                    // The stripped, lowercased tag is compared, so differences in case, hyphens,
                    // spaces or tabs do not avoid this error.
                    if (StrippedItemNaam == VERBODEN_ITEM_NAAM)
                    {
                        DhDbLog.LogError("CDOITNMUN_CHDINAMU_ITNAMVRBD", DhDbLogSeverity.Fout,
                                                      "Item " + ItemStr + " heeft verboden naam [" + VERBODEN_ITEM_NAAM + "]");
                        AantError++;
                    }
                }
                if (ContVerwerking)
                {
                    // A tag seen before may already be counted as a name, a synonym or both, so
                    // the stored counts are unpacked instead of starting from one.
                    if (ItemNaamSynoNaarAantHash.ContainsKey(StrippedItemNaam))
                    {
                        // Per stripped tag, the number of Items using it as a name and as a
                        // synonym are packed into one ulong; the two counts are always unpacked,
                        // changed and repacked together.
                        ulong Packed = (ulong)ItemNaamSynoNaarAantHash[StrippedItemNaam];
                        int Aant_Naam, Aant_Syn;
                        DhDbTools.Ulong2IntEnInt(Packed, out Aant_Naam, out Aant_Syn);

                        // A count of zero names means the tag so far came only from synonyms, so
                        // no name BOT set exists yet and Add cannot hit a duplicate key.
                        if (Aant_Naam == 0)
                        {
                            DhDbZoekApi.sDhDbBotVerzameling Bots = new DhDbZoekApi.sDhDbBotVerzameling();
                            Bots.SetBot(KlasseRec.KlasseBasisRec.KlasseEnum);
                            ItemNaamNaarBotsHash.Add(StrippedItemNaam, Bots);
                        }
                        else
                        {
                            DhDbZoekApi.sDhDbBotVerzameling Bots = (DhDbZoekApi.sDhDbBotVerzameling)ItemNaamNaarBotsHash[StrippedItemNaam];
                            Bots.SetBot(KlasseRec.KlasseBasisRec.KlasseEnum);
                            // sDhDbBotVerzameling is written back after SetBot because, if it is a
                            // value type, the change would otherwise be made only to the local
                            // copy.
                            ItemNaamNaarBotsHash[StrippedItemNaam] = Bots;
                        }
                        // Example: a tag used so far as synonym by two Items and now as name by
                        // this one goes from 0 names and 2 synonyms to 1 name and 2 synonyms.
                        Aant_Naam++;
                        Packed = DhDbTools.IntEnInt2Ulong(Aant_Naam, Aant_Syn);
                        ItemNaamSynoNaarAantHash[StrippedItemNaam] = Packed;
                    }
                    else
                    {
                        // First use of the tag at all: counts start at one name and no synonyms,
                        // and a new BOT set holds only this Item's BOT.
                        int Aant_Naam = 1, Aant_Syn = 0;
                        ulong Packed = DhDbTools.IntEnInt2Ulong(Aant_Naam, Aant_Syn);
                        ItemNaamSynoNaarAantHash[StrippedItemNaam] = Packed;
                        DhDbZoekApi.sDhDbBotVerzameling Bots = new DhDbZoekApi.sDhDbBotVerzameling();
                        Bots.SetBot(KlasseRec.KlasseBasisRec.KlasseEnum);
                        ItemNaamNaarBotsHash.Add(StrippedItemNaam, Bots);
                    }

                    // The key is prefixed with the BOT enum, so Items with the same name in
                    // different BOTs do not collide here; only the first Item with a name is kept,
                    // and later ones are reported against it.
                    DhDbItemRec OudItemRec = (DhDbItemRec)BotEnItemNaamNaarItemHash[KlasseNaamEnStrippedItemNaam];
                    // Hashtable returns null for a missing key, so null means no earlier Item in
                    // this BOT had this name.
                    if (OudItemRec != null)
                    {
                        string OudItemStr = OudItemRec.MaakItemStr(true, false);
                        DhDbLog.LogError("CDOITNMUN_CHDINAMU_BTSITNANAM", DhDbLogSeverity.Fout,
                                                        "Item " + ItemStr + " botst in naam met Item " + OudItemStr + " in naam");
                        AantError++;
                    }
                    else
                    {
                        BotEnItemNaamNaarItemHash.Add(KlasseNaamEnStrippedItemNaam, ItemRec);
                    }

                    // This table holds only Item synonyms and is filled in the synonym loop below,
                    // so an Item name is compared only with synonyms of Items processed earlier.
                    OudItemRec = (DhDbItemRec)BotEnItemNaamNaarItemHash2[KlasseNaamEnStrippedItemNaam];
                    // Only a warning, so AantError is not raised.
                    if (OudItemRec != null)
                    {
                        string OudItemStr = OudItemRec.MaakItemStr(true, false);
                        DhDbLog.LogWarning("CDOITNMUN_CHDINAMU_BTSITNASY", DhDbLogSeverity.Waarschuwing,
                                                        "Item " + ItemStr + " botst in naam met Item " + OudItemStr + " in synoniem");
                    }
                }

                // Verwerk Synoniemen
                if (ItemRec.Synoniemen != null)
                {
                    // Split keeps empty parts, so "a;;b" or a trailing ";" produces an empty
                    // synonym that is reported as an error.
                    string[] SynoTags = ItemRec.Synoniemen.Split(';');
                    // Each part is validated on its own; a failure skips only that part, not the
                    // other synonyms of the Item.
                    foreach (string SynoTag in SynoTags)
                    {
                        // The stripped and BOT-prefixed forms are built before validation, also
                        // for parts that end up rejected.
                        string StrippedSynoTag = StripSoftCharsEnMaakEvtLowercase(SynoTag, true);
                        string KlasseNaamEnStrippedSynoTag = KlasseRec.KlasseBasisRec.KlasseEnum.ToString() + BAR + StrippedSynoTag;

                        ContVerwerking = true;

                        // Controleer dat synoniemen niet leeg zijn
                        if (SynoTag.Length == 0)
                        {
                            DhDbLog.LogError("CDOITNMUN_CHDINAMU_ITSYNMPT", DhDbLogSeverity.Fout,
                                                    "Item " + ItemStr + " heeft een lege string als synoniem");
                            AantError++;
                            ContVerwerking = false;
                        }
                        // Example: a part "-" is not empty but strips to an empty tag and is
                        // reported here.
                        if (ContVerwerking && StrippedSynoTag.Length == 0)
                        {
                            DhDbLog.LogError("CDOITNMUN_CHDINAMU_ITSYNSCH", DhDbLogSeverity.Fout,
                                                  "Item " + ItemStr + " heeft synoniem [" + SynoTag + "] dat uitsluitend soft-characters bevat");
                            AantError++;
                            ContVerwerking = false;
                        }
                        if (ContVerwerking)
                        {
                            // Example: "a;b " yields the part "b ", which is reported here but
                            // still accepted as the tag "b".
                            string TrimmedStr = SynoTag.Trim();
                            if (SynoTag.Length != TrimmedStr.Length)
                            {
                                DhDbLog.LogError("CDOITNMUN_CHDINAMU_ITSYNSPC", DhDbLogSeverity.Fout,
                                                  "Item " + ItemStr + " heeft in synoniem [" + SynoTag + "] leading en/of trailing whitespace");
                                AantError++;
                            }

                            // A synonym equal to the name after stripping is rejected and kept out
                            // of the tables, so it cannot be counted as a collision with the Item
                            // itself.
                            if (StrippedSynoTag == StrippedItemNaam)
                            {
                                DhDbLog.LogError("CDOITNMUN_CHDINAMU_ITSYNAAM", DhDbLogSeverity.Fout,
                                                          "Item " + ItemStr + " heeft synoniem gelijkwaardig met zijn naam");
                                AantError++;
                                ContVerwerking = false;
                            }

                            // Controleer dat synoniemen niet dubbel voorkomen bij 1 Items
                            if (SynoniemenHash.ContainsKey(StrippedSynoTag))
                            {
                                DhDbLog.LogError("CDOITNMUN_CHDINAMU_ITSYDUB", DhDbLogSeverity.Fout,
                                                                "Item " + ItemStr + " heeft meermaals synoniem [" + StrippedSynoTag + "]");
                                AantError++;
                                ContVerwerking = false;
                            }
                        }
                        if (ContVerwerking)
                        {
                            // Only accepted synonyms enter SynoniemenHash and the sorted list, so
                            // duplicates and rejected ones do not affect the synonym set
                            // comparison.
                            SynoniemenHash.Add(StrippedSynoTag, null);
                            LijstBinnenBotItemSynoniemen.Add(StrippedSynoTag);
                            // Synonym counts are global over BOTs, like name counts, and the
                            // synonym BOT set is created or extended in the same way.
                            if (ItemNaamSynoNaarAantHash.ContainsKey(StrippedSynoTag))
                            {
                                ulong Packed = (ulong)ItemNaamSynoNaarAantHash[StrippedSynoTag];
                                int Aant_Naam, Aant_Syn;
                                DhDbTools.Ulong2IntEnInt(Packed, out Aant_Naam, out Aant_Syn);

                                // Same rule for synonyms: no synonym BOT set exists until the
                                // first Item synonym with this tag.
                                if (Aant_Syn == 0)
                                {
                                    DhDbZoekApi.sDhDbBotVerzameling Bots = new DhDbZoekApi.sDhDbBotVerzameling();
                                    Bots.SetBot(KlasseRec.KlasseBasisRec.KlasseEnum);
                                    ItemSynoNaarBotsHash.Add(StrippedSynoTag, Bots);
                                }
                                else
                                {
                                    DhDbZoekApi.sDhDbBotVerzameling Bots = (DhDbZoekApi.sDhDbBotVerzameling)ItemSynoNaarBotsHash[StrippedSynoTag];
                                    Bots.SetBot(KlasseRec.KlasseBasisRec.KlasseEnum);
                                    ItemSynoNaarBotsHash[StrippedSynoTag] = Bots;
                                }
                                Aant_Syn++;
                                Packed = DhDbTools.IntEnInt2Ulong(Aant_Naam, Aant_Syn);
                                ItemNaamSynoNaarAantHash[StrippedSynoTag] = Packed;
                            }
                            else
                            {
                                // First use of this tag anywhere: zero names and one synonym.
                                int Aant_Naam = 0, Aant_Syn = 1;
                                ulong Packed = DhDbTools.IntEnInt2Ulong(Aant_Naam, Aant_Syn);
                                ItemNaamSynoNaarAantHash[StrippedSynoTag] = Packed;
                                DhDbZoekApi.sDhDbBotVerzameling Bots = new DhDbZoekApi.sDhDbBotVerzameling();
                                Bots.SetBot(KlasseRec.KlasseBasisRec.KlasseEnum);
                                ItemSynoNaarBotsHash.Add(StrippedSynoTag, Bots);
                            }

                            // Compares this synonym with names of earlier Items in the same BOT; a
                            // name of an Item processed later is compared with this synonym
                            // through BotEnItemNaamNaarItemHash2, so each pair is seen once in
                            // either order.
                            DhDbItemRec OudItemRec = (DhDbItemRec)BotEnItemNaamNaarItemHash[KlasseNaamEnStrippedSynoTag];
                            if (OudItemRec != null)
                            {
                                string OudItemStr = OudItemRec.MaakItemStr(true, false);
                                DhDbLog.LogWarning("CDOITNMUN_CHDINAMU_BTSITSYNAM", DhDbLogSeverity.Waarschuwing,
                                                                "Item " + ItemStr + " botst in synoniem met Item " + OudItemStr + " in naam");
                            }

                            // Synonym against synonym in the same BOT gives a warning, and only
                            // the first Item keeps the key.
                            OudItemRec = (DhDbItemRec)BotEnItemNaamNaarItemHash2[KlasseNaamEnStrippedSynoTag];
                            if (OudItemRec != null)
                            {
                                string OudItemStr = OudItemRec.MaakItemStr(true, false);
                                DhDbLog.LogWarning("CDOITNMUN_CHDINAMU_BTSITSYSY", DhDbLogSeverity.Waarschuwing,
                                                                "Item " + ItemStr + " botst in synoniem [" + StrippedSynoTag + "] met Item " + OudItemStr + " in synoniem");
                            }
                            else
                            {
                                BotEnItemNaamNaarItemHash2.Add(KlasseNaamEnStrippedSynoTag, ItemRec);
                            }

                        }
                    }
                }

                // Behoud voor controle op onderlinge vergelijkbaarheid synoniemen-lists van Items met dezelfde naam

                string Text = BAR;
                if (LijstBinnenBotItemSynoniemen.Count > 1)
                    // Sorteer de synoniemen, in geval er meer dan 1 synoniem is, opdat in een vergelijking
                    //   de volgorde niet meer uitmaakt
                    LijstBinnenBotItemSynoniemen.Sort();
                for (int i=0; i<LijstBinnenBotItemSynoniemen.Count; i++)
                {
                    Text += LijstBinnenBotItemSynoniemen[i] + BAR;
                }

                // Every Eigenschap or Eis gets an entry, also when its name was rejected, so the
                // lookup below always finds one for Items that are in the name tables.
                ItemIdNaarSynoHash[ItemRec.Id] = Text;
            }

            // Controleer of gelijknamige Items in verschillende BOTten alleen voorkomen met gelijke synoniemensets

            List<DhDbItemRec> ItemRecs = new List<DhDbItemRec>(20);
            List<string> ItemSyns = new List<string>(20);
            // Each distinct stripped Item name registered in the Item pass is visited once.
            foreach (DictionaryEntry DE1 in ItemNaamNaarBotsHash)
            {
                string SearchNaam = (string)DE1.Key;
                // Starting at -1 makes the first string found become the reference, since every
                // synonym string is at least one character long.
                int BestMaxLengte = -1;
                int BestMaxIndex = -1;
                DhDbZoekApi.sDhDbBotVerzameling Bots = (DhDbZoekApi.sDhDbBotVerzameling)DE1.Value;
                // Walks the BOT enum range from Enwrd to Ventltn; BOTs outside that range are
                // never compared here.
                for (DhDbKlasseEnum KlasEnWaarde = DhDbKlasseEnum.Enwrd; KlasEnWaarde <= DhDbKlasseEnum.Ventltn; KlasEnWaarde++)
                {
                    if (Bots.GetBot(KlasEnWaarde))
                    {
                        string KlasseNaamEnStrippedItemNaam = KlasEnWaarde.ToString() + BAR + SearchNaam;
                        // Gets the first Item with this name in this BOT; further Items with the
                        // name in that BOT were already reported as collisions and take no part in
                        // the comparison.
                        DhDbItemRec Itemrec = (DhDbItemRec)BotEnItemNaamNaarItemHash[KlasseNaamEnStrippedItemNaam];
                        DhDbLog.LogAssert(Itemrec != null, "CDOITNMUN_CHDINAMU_ITMNTFND");
                        string Text = (string)ItemIdNaarSynoHash[Itemrec.Id];
                        DhDbLog.LogAssert(Text != null, "CDOITNMUN_CHDINAMU_SSSNTFND");
                        // The Item with the longest synonym string is taken as reference; ties
                        // keep the first BOT in enum order. All other Items with this name must
                        // match it exactly.
                        if (Text.Length > BestMaxLengte)
                        {
                            BestMaxLengte = Text.Length;
                            BestMaxIndex = ItemRecs.Count;
                        }

                        ItemRecs.Add(Itemrec);
                        ItemSyns.Add(Text);
                    }
                }

                // A name used in only one BOT has nothing to compare against.
                if (ItemRecs.Count > 1)
                {
                    // BestMaxIndex is valid here because at least two entries were added, and the
                    // first of them always set it.
                    DhDbItemRec HoogsteItemRec = ItemRecs[BestMaxIndex];
                    string HoogsteSyno = ItemSyns[BestMaxIndex];
                    string HoogsteItemStr = HoogsteItemRec.MaakItemStr(true, false);
                    for (int i = 0; i < ItemRecs.Count; i++)
                    {
                        if (i == BestMaxIndex)
                            continue;

                        // Plain string equality on the sorted forms: reference "|a|b|" against
                        // "|a|" is an error, while "|b|a|" cannot occur because both strings were
                        // sorted.
                        if (ItemSyns[i] != HoogsteSyno)
                        {
                            AantError++;
                            string ItemStr = ItemRecs[i].MaakItemStr(true, false);
                            DhDbLog.LogError("CDOITNMUN_CHDINAMU_SYSETNQ", DhDbLogSeverity.Fout,
                                                                    "Synoniemen-sets van gelijknamige Items zijn ongelijk: " + HoogsteItemStr + " versus " + ItemStr);
                        }
                    }
                }

                // The lists are reused for every name, so they must be emptied before the next
                // one.
                ItemRecs.Clear();
                ItemSyns.Clear();
            }

            // Ronde 1: Controleer de Do's van alle DOT's op naam-uniciteit, behoud alle Do-namen en Do-synoniemen,
            //   en behoud ook alle Do-namen en synoniemen per BOT in de daartoe te gebruiken hashes

            DhDbData.MemoryDb.DhDbKlasseTypeRec BotKlasseTypeRec;
            // Walking the BOT class type first puts every DO of the GroepsKenmerk DOTs into the
            // tables before any other DOT is processed.
            BotKlasseTypeRec = HC.MemDbpManager.KlasseTypeSet.Verzameling[(int)DhDbKlasseType.Bouwobject];

            // Klassen-type Bouwobject: verwerk per BOT zijn GroepsKenmerk-DOT
            for (int i=0; i< BotKlasseTypeRec.RelatieKlasseType2KlasseRec.Length; i++)
            {
                // A BOT without a GroepsKenmerk DOT is skipped.
                DhDbData.MemoryDb.DhDbKlasseRec GroepsKenmerkDotRec = BotKlasseTypeRec.RelatieKlasseType2KlasseRec[i].GroepsKenmerkDot;
                if (GroepsKenmerkDotRec != null)
                    VerwerkDosInDotInRonde1(GroepsKenmerkDotRec, true, DosAlgObjectTypeRec, ref AantError,
                                                DoNaamNaarDoHash, DoSynoNaarDoHash,
                                                BotEnDoNaamNaarDoHash, BotEnDoSynoNaarDoHash,
                                                ItemNaamSynoNaarAantHash, ItemNaamNaarBotsHash, ItemSynoNaarBotsHash,
                                                BotEnDoNaamNaarDotSet, BotEnDoSynoNaarDotSet, DoNaamNaarBotsHash, SynoniemenHash);
            }

            DhDbData.MemoryDb.DhDbKlasseTypeRec DotKlasseTypeRec;
            DotKlasseTypeRec = HC.MemDbpManager.KlasseTypeSet.Verzameling[(int)DhDbKlasseType.Deelobject];

            // Klassen-type Deelobject: de overige DOT's (zonder GDot's), deze
            //   aanbieden na de GDot's
            for (int i=0; i<DotKlasseTypeRec.RelatieKlasseType2KlasseRec.Length; i++)
            {
                DhDbData.MemoryDb.DhDbKlasseRec DotRec = DotKlasseTypeRec.RelatieKlasseType2KlasseRec[i];
                // GroepsKenmerk DOTs were already handled through their BOT above, so they are
                // skipped here to keep their DOs from being processed twice.
                if (DotRec.KlasseBasisRec.DeelobjectType == DhDbDeelobjectType.GroepsKenmerkDot)
                    continue;

                // DotIsGDot is false here, so duplicate HoofdGroep names and collisions with
                // earlier HoofdGroep synonyms are reported.
                VerwerkDosInDotInRonde1(DotRec, false, DosAlgObjectTypeRec, ref AantError,
                                            DoNaamNaarDoHash, DoSynoNaarDoHash,
                                            BotEnDoNaamNaarDoHash, BotEnDoSynoNaarDoHash,
                                            ItemNaamSynoNaarAantHash, ItemNaamNaarBotsHash, ItemSynoNaarBotsHash,
                                            BotEnDoNaamNaarDotSet, BotEnDoSynoNaarDotSet, DoNaamNaarBotsHash, SynoniemenHash);
            }

            // Ronde 2: Controleer per HoofdGroep- of NevenGroep-DO op botsingen met DO's in andere DOT's
            //   binnen dezelfde BOT en met NevenGroep-DO's in andere BOT's
            for (int i=0; i<DotKlasseTypeRec.RelatieKlasseType2KlasseRec.Length; i++)
            {
                // Round 2 covers every DOT, GroepsKenmerk ones included, and only reads tables
                // that round 1 has completed.
                DhDbData.MemoryDb.DhDbKlasseRec DotRec = DotKlasseTypeRec.RelatieKlasseType2KlasseRec[i];
                DhDbKlasseEnAoTypeRec KlasseEnAoTypeRec = DotRec.GeefKlasseEnAoTypeRec(DosAlgObjectTypeRec);
                if (KlasseEnAoTypeRec.QOmvatAlgObjecten != null)
                {
                    DhDbKlasseRec BouwObjectKlasseRec = DotRec.BouwobjectKlasse;
                    // Walks the circular queue from the item after QOmvatAlgObjecten and stops on
                    // reaching the item that is its own QHead; an empty queue gives no passes.
                    for (DhDbQueueItem AlgObject_QIt = KlasseEnAoTypeRec.QOmvatAlgObjecten.Next; AlgObject_QIt != AlgObject_QIt.QHead; AlgObject_QIt = AlgObject_QIt.Next)
                    {
                        DhDbAlgObjectRec DOObj = (DhDbAlgObjectRec)AlgObject_QIt.Data;

                        string DoStr = DOObj.MaakAlgObjStr(true, true, true);

                        string DoNaam = DOObj.Naam;
                        // Lowercasing inside the strip call gives the same tag round 1 builds in
                        // two steps, so the table lookups below match.
                        string LoweredStrippedDoTag = StripSoftCharsEnMaakEvtLowercase(DoNaam, true);

                        DhDbDoGroep DoGrp = BepaalDoGroep(DOObj, DotRec);

                        bool ContVerwerking = true;

                        // Overig and NaamIsSpatieOfLeegGroep DOs are not checked in round 2.
                        if (DoGrp == DhDbDoGroep.HoofdGroep || DoGrp == DhDbDoGroep.NevenGroep)
                        {
                            // An empty stripped name skips only the name checks; the synonyms of
                            // this DO are still checked.
                            if (LoweredStrippedDoTag.Length == 0)
                                ContVerwerking = false;

                            // Rebuilds the accepted synonym set with the same rules as round 1,
                            // but without logging, since round 1 has already reported the faults.
                            SynoniemenHash.Clear();

                            if (DOObj.Synoniemen != null)
                            {
                                string[] SynoTags = DOObj.Synoniemen.Split(';');
                                foreach (string SynoTag in SynoTags)
                                {
                                    bool ContVerwerkingSyno = true;
                                    string StrippedSynoTag = StripSoftCharsEnMaakEvtLowercase(SynoTag, true);

                                    if (SynoTag.Length == 0)
                                        ContVerwerkingSyno = false;
                                    if (ContVerwerkingSyno && StrippedSynoTag.Length == 0)
                                        ContVerwerkingSyno = false;
                                    if (ContVerwerkingSyno)
                                    {
                                        // Mirrors round 1: a synonym equal to the name is dropped
                                        // unless it is exactly the stripped name and not the raw
                                        // name.
                                        if (StrippedSynoTag == LoweredStrippedDoTag)
                                        {
                                            if (SynoTag != StripSoftCharsEnMaakEvtLowercase(DoNaam, false))
                                                ContVerwerkingSyno = false;
                                            if (SynoTag == DoNaam)
                                                ContVerwerkingSyno = false;
                                        }

                                        if (SynoniemenHash.ContainsKey(StrippedSynoTag))
                                            ContVerwerkingSyno = false;
                                    }
                                    if (ContVerwerkingSyno)
                                    {
                                        SynoniemenHash.Add(StrippedSynoTag, null);
                                    }
                                }
                            }

                            if (ContVerwerking)
                            {
                                if (DoGrp == DhDbDoGroep.NevenGroep)
                                {
                                    // The result is used without a null check, although
                                    // GeefDotSetUitDotSetHashAdhvDoTag can return null; round 1
                                    // always registers the name of a NevenGroep DO that has a
                                    // non-empty stripped name, so the entry exists here.
                                    string DotsStr = GeefDotSetUitDotSetHashAdhvDoTag(BouwObjectKlasseRec, LoweredStrippedDoTag, BotEnDoNaamNaarDotSet).MaakDotsString(BouwObjectKlasseRec, DotRec.KlasseBasisRec.KlasseEnum);
                                    // A null result means the name occurs in no other DOT of this
                                    // BOT once the DO's own DOT is left out.
                                    if (DotsStr != null)
                                    {
                                        DhDbLog.LogError("CDOITNMUN_CHDINAMU_BTSAONANA2", DhDbLogSeverity.Fout,
                                                                        "NevenGroep-DO " + DoStr + " botst in naam met DO's in DOT's: " + DotsStr + " in naam");
                                        AantError++;
                                    }

                                    // The synonym table holds this tag only when some DO in this
                                    // BOT has it as a synonym, so the result is tested for null.
                                    DhDbDotSetIn1Bot DotSet = GeefDotSetUitDotSetHashAdhvDoTag(BouwObjectKlasseRec, LoweredStrippedDoTag, BotEnDoSynoNaarDotSet);
                                    if (DotSet != null)
                                    {
                                        DotsStr = DotSet.MaakDotsString(BouwObjectKlasseRec, DotRec.KlasseBasisRec.KlasseEnum);
                                        if (DotsStr != null)
                                        {
                                            DhDbLog.LogWarning("CDOITNMUN_CHDINAMU_BTSAONASY2", DhDbLogSeverity.Waarschuwing,
                                                                            "NevenGroep-DO " + DoStr + " botst in naam met DO's in DOT's: " + DotsStr + " in synoniem");
                                        }
                                    }
                                }

                                if (DoGrp == DhDbDoGroep.HoofdGroep && DoNaamNaarBotsHash.ContainsKey(LoweredStrippedDoTag))
                                {
                                    DhDbZoekApi.sDhDbBotVerzameling Bots = (DhDbZoekApi.sDhDbBotVerzameling)DoNaamNaarBotsHash[LoweredStrippedDoTag];
                                    // Clears the DO's own BOT in the looked-up set; any BOT left
                                    // is a different BOT with a NevenGroep DO of that name.
                                    Bots.UnsetBot(BouwObjectKlasseRec.KlasseBasisRec.KlasseEnum);
                                    if (!Bots.IsLeeg())
                                    {
                                        string BotsStr = Bots.NaarString();
                                        DhDbLog.LogWarning("CDOITNMUN_CHDINAMU_BTSAONANA3", DhDbLogSeverity.Waarschuwing,
                                                                        "HoofdGroep-DO " + DoStr + " botst in naam met nevengroep-DO's in BOT's: " + BotsStr + " in naam");
                                    }
                                }
                            }

                            // The synonym checks also run when the name checks above were skipped.
                            if (SynoniemenHash.Count != 0)
                            {
                                foreach (DictionaryEntry DE2 in SynoniemenHash)
                                {
                                    string StrippedSynoTag = (string)DE2.Key;

                                    if (DoGrp == DhDbDoGroep.NevenGroep)
                                    {
                                        // Checks a NevenGroep synonym against DO names in other
                                        // DOTs of the same BOT; these findings are warnings only.
                                        DhDbDotSetIn1Bot DotSet = GeefDotSetUitDotSetHashAdhvDoTag(BouwObjectKlasseRec, StrippedSynoTag, BotEnDoNaamNaarDotSet);
                                        if (DotSet != null)
                                        {
                                            string DotsStr = DotSet.MaakDotsString(BouwObjectKlasseRec, DotRec.KlasseBasisRec.KlasseEnum);
                                            if (DotsStr != null)
                                            {
                                                DhDbLog.LogWarning("CDOITNMUN_CHDINAMU_BTSAOSYNA2", DhDbLogSeverity.Waarschuwing,
                                                                                "NevenGroep-DO " + DoStr + " botst in synoniem [" + StrippedSynoTag + "] met DO's in DOT's: " + DotsStr + " in naam");
                                            }
                                        }

                                        // Same lookup against DO synonyms in other DOTs of the
                                        // same BOT, again leaving out the DO's own DOT.
                                        DhDbDotSetIn1Bot SynoDotSet = GeefDotSetUitDotSetHashAdhvDoTag(BouwObjectKlasseRec, StrippedSynoTag, BotEnDoSynoNaarDotSet);
                                        if (SynoDotSet != null)
                                        {
                                            string SynoDotsStr = SynoDotSet.MaakDotsString(BouwObjectKlasseRec, DotRec.KlasseBasisRec.KlasseEnum);
                                            if (SynoDotsStr != null)
                                            {
                                                DhDbLog.LogWarning("CDOITNMUN_CHDINAMU_BTSAOSYSY2", DhDbLogSeverity.Waarschuwing,
                                                                                "NevenGroep-DO " + DoStr + " botst in synoniem [" + StrippedSynoTag + "] met DO's in DOT's: " + SynoDotsStr + " in synoniem");
                                            }
                                        }
                                    }

                                    if (DoGrp == DhDbDoGroep.HoofdGroep && DoNaamNaarBotsHash.ContainsKey(StrippedSynoTag))
                                    {
                                        // Same as for the name: the own BOT is cleared first so
                                        // only other BOTs are reported.
                                        DhDbZoekApi.sDhDbBotVerzameling Bots = (DhDbZoekApi.sDhDbBotVerzameling)DoNaamNaarBotsHash[StrippedSynoTag];
                                        Bots.UnsetBot(BouwObjectKlasseRec.KlasseBasisRec.KlasseEnum);
                                        if (!Bots.IsLeeg())
                                        {
                                            string BotsStr = Bots.NaarString();
                                            DhDbLog.LogWarning("CDOITNMUN_CHDINAMU_BTSAOSYNA3", DhDbLogSeverity.Waarschuwing,
                                                                            "HoofdGroep-DO " + DoStr + " botst in synoniem [" + StrippedSynoTag + "] met nevengroep-DO's in BOT's: " + BotsStr + " in naam");
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }   //  CheckDeelobjectNamenEnItemNamenZijnUniek()




        #endregion Methoden voor publiek gebruik

        #region Methoden voor intern gebruik


        //===========================================================
        private void VerwerkDosInDotInRonde1(DhDbKlasseRec DotRec,
                                                   bool DotIsGDot,
                                                   DhDbAlgObjectTypeRec DoAoTypeRec,
                                                   ref int AantError,
                                                   Hashtable DoNaamNaarDoHash, Hashtable DoSynoNaarDoHash,
                                                   Hashtable BotEnDoNaamNaarDoHash, Hashtable BotEnDoSynoNaarDoHash,
                                                   Hashtable ItemNaamSynoNaarAantHash, Hashtable ItemNaamNaarBotsHash, Hashtable ItemSynoNaarBotsHash,
                                                   Hashtable BotEnDoNaamNaarDotSet, Hashtable BotEnDoSynoNaarDotSet,
                                                   Hashtable DoNaamNaarBotsHash,
                                                   Hashtable SynoniemenHash)
        //===========================================================
        {
            // Validates each DO of DotRec, logs its faults, and records its name and accepted
            // synonyms in the tables passed by the caller; DotIsGDot switches HoofdGroep name
            // checks from global uniqueness to uniqueness per BOT. SynoniemenHash is the caller's
            // scratch table and is cleared for every DO.
            DhDbKlasseEnAoTypeRec KlasseEnAoTypeRec = DotRec.GeefKlasseEnAoTypeRec(DoAoTypeRec);
            // A DOT without a DO queue has nothing to check.
            if (KlasseEnAoTypeRec.QOmvatAlgObjecten != null)
            {
                DhDbKlasseRec BouwObjectKlasseRec = DotRec.BouwobjectKlasse;
                // Same circular queue walk as in round 2: it starts after QOmvatAlgObjecten and
                // ends at the item that is its own QHead.
                for (DhDbQueueItem AlgObject_QIt = KlasseEnAoTypeRec.QOmvatAlgObjecten.Next; AlgObject_QIt != AlgObject_QIt.QHead; AlgObject_QIt = AlgObject_QIt.Next)
                {
                    DhDbAlgObjectRec DOObj = (DhDbAlgObjectRec)AlgObject_QIt.Data;

                    string DoStr = DOObj.MaakAlgObjStr(true, true, true);

                    string DoNaam = DOObj.Naam;
                    // Strips without lowercasing first, so StrippedDoNaam keeps its case for the
                    // exact-match test on the synonym further down.
                    string StrippedDoNaam = StripSoftCharsEnMaakEvtLowercase(DoNaam, false);
                    string LoweredStrippedDoTag = StrippedDoNaam.ToLower();
                    // The key carries the BOT of the DOT, so uniqueness within GroepsKenmerk DOTs
                    // is checked per BOT.
                    string KlasseNaamEnStrippedDoTag = BouwObjectKlasseRec.KlasseBasisRec.KlasseEnum.ToString() + BAR + LoweredStrippedDoTag;

                    DhDbDoGroep DoGrp = BepaalDoGroep(DOObj, DotRec);

                    bool ContVerwerking = true;

                    SynoniemenHash.Clear();

                    // A DO named empty or a single space is only checked for having no synonyms;
                    // it gets no name or synonym bookkeeping.
                    if (DoGrp == DhDbDoGroep.NaamIsSpatieOfLeegGroep)
                    {
                        ContVerwerking = false;

                        // An empty synonym string counts as none; any other value is an error,
                        // even one made only of separators.
                        if (DOObj.Synoniemen != null && DOObj.Synoniemen.Length != 0)
                        {
                            DhDbLog.LogError("CDOITNMUN_VWDOIDOTR_DOSPCSYN", DhDbLogSeverity.Fout,
                                                "DO " + DoStr + " met speciale naam [" + DoNaam + "] heeft synoniemen: [" + DOObj.Synoniemen + "]");
                            AantError++;
                        }
                    }
                    else
                    {
                        // Controleer Do-naam
                        if (LoweredStrippedDoTag.Length == 0)
                        {
                            DhDbLog.LogError("CDOITNMUN_VWDOIDOTR_DONAMSCH", DhDbLogSeverity.Fout,
                                                  "DO " + DoStr + " heeft naam [" + DoNaam + "] die uitsluitend soft-characters bevat");
                            AantError++;
                            ContVerwerking = false;
                        }
                        if (ContVerwerking)
                        {
                            // The name is still registered after this error, because the stripped
                            // tag is not affected by surrounding spaces or tabs.
                            string TrimmedStr = DoNaam.Trim();
                            if (DoNaam.Length != TrimmedStr.Length)
                            {
                                DhDbLog.LogError("CDOITNMUN_VWDOIDOTR_DONAMSPC", DhDbLogSeverity.Fout,
                                                  "DO " + DoStr + " heeft in naam [" + DoNaam + "] leading en/of trailing whitespace");
                                AantError++;
                            }
                        }

                        if (DOObj.Synoniemen != null)
                        {
                            // Empty parts from ";;" or a trailing ";" are kept by Split and
                            // reported as empty synonyms below.
                            string[] SynoTags = DOObj.Synoniemen.Split(new char[] { ';' });
                            foreach (string SynoTag in SynoTags)
                            {
                                bool ContVerwerkingSyno = true;
                                string StrippedSynoTag = StripSoftCharsEnMaakEvtLowercase(SynoTag, true);

                                // Controleer dat synoniemen niet leeg zijn
                                if (SynoTag.Length == 0)
                                {
                                    DhDbLog.LogError("CDOITNMUN_VWDOIDOTR_DOSYNMPT", DhDbLogSeverity.Fout,
                                                            "DO " + DoStr + " heeft een lege string als synoniem");
                                    AantError++;
                                    ContVerwerkingSyno = false;
                                }
                                if (ContVerwerkingSyno && StrippedSynoTag.Length == 0)
                                {
                                    DhDbLog.LogError("CDOITNMUN_VWDOIDOTR_DOSYNSCH", DhDbLogSeverity.Fout,
                                                          "DO " + DoStr + " heeft synoniem [" + SynoTag + "] dat uitsluitend soft-characters bevat");
                                    AantError++;
                                    ContVerwerkingSyno = false;
                                }
                                if (ContVerwerkingSyno)
                                {
                                    string TrimmedStr = SynoTag.Trim();
                                    if (SynoTag.Length != TrimmedStr.Length)
                                    {
                                        DhDbLog.LogError("CDOITNMUN_VWDOIDOTR_DOSYNSPC", DhDbLogSeverity.Fout,
                                                          "DO " + DoStr + " heeft in synoniem [" + SynoTag + "] leading en/of trailing whitespace");
                                        AantError++;
                                    }

                                    // A synonym equal to the name after stripping and lowercasing
                                    // is accepted only when it equals the stripped name exactly in
                                    // case and also differs from the raw name. Example: name "Wand
                                    // Kast" with synonym "WandKast" is kept; "wandkast" or "Wand
                                    // Kast" is rejected.
                                    if (StrippedSynoTag == LoweredStrippedDoTag)
                                    {
                                        if (SynoTag != StrippedDoNaam)
                                        {
                                            DhDbLog.LogError("CDOITNMUN_VWDOIDOTR_AOSYNAAM1", DhDbLogSeverity.Fout,
                                                                       "DO " + DoStr + " heeft synoniem gelijkwaardig met zijn naam");
                                            AantError++;
                                            ContVerwerkingSyno = false;
                                        }
                                        if (SynoTag == DoNaam)
                                        {
                                            DhDbLog.LogError("CDOITNMUN_VWDOIDOTR_AOSYNAAM2", DhDbLogSeverity.Fout,
                                                                       "DO " + DoStr + " heeft synoniem gelijk aan zijn naam");
                                            AantError++;
                                            ContVerwerkingSyno = false;
                                        }
                                    }

                                    // Controleer dat synoniemen niet dubbel voorkomen bij 1 DO

                                    if (SynoniemenHash.ContainsKey(StrippedSynoTag))
                                    {
                                        DhDbLog.LogError("CDOITNMUN_VWDOIDOTR_AOSYDUB", DhDbLogSeverity.Fout,
                                                                        "DO " + DoStr + " heeft meermaals synoniem [" + StrippedSynoTag + "]");
                                        AantError++;
                                        ContVerwerkingSyno = false;
                                    }
                                }
                                if (ContVerwerkingSyno)
                                {
                                    SynoniemenHash.Add(StrippedSynoTag, null);
                                }
                            }
                        }
                    }

                    // Overig DOs go through the same validation above but are never registered, so
                    // no other DO or Item check sees them.
                    if (DoGrp == DhDbDoGroep.HoofdGroep || DoGrp == DhDbDoGroep.NevenGroep)
                    {
                        if (ContVerwerking)
                        {
                            // Behoud de naam per BOT en DOT

                            VerwerkDoTagInDotSetHash(BouwObjectKlasseRec, DotRec, LoweredStrippedDoTag, BotEnDoNaamNaarDotSet);

                            if (DoGrp == DhDbDoGroep.HoofdGroep)
                            {
                                // Only the first HoofdGroep DO with a name keeps the entry, over
                                // all BOTs; GroepsKenmerk DOTs run first, so a later DO in another
                                // DOT is reported against them.
                                DhDbAlgObjectRec OudObject = (DhDbAlgObjectRec)DoNaamNaarDoHash[LoweredStrippedDoTag];   // Tot welk oud object behoort deze DO
                                if (OudObject != null)
                                {
                                    // Dubbele HoofdGroep-DO-namen zijn alleen een fout buiten GDot's
                                    if (!DotIsGDot)
                                    {
                                        string OudStr = OudObject.MaakAlgObjStr(true, true, true);
                                        DhDbLog.LogError("CDOITNMUN_VWDOIDOTR_BTSAONANA1", DhDbLogSeverity.Fout,
                                                                        "HoofdGroep-DO " + DoStr + " botst in naam met HoofdGroep-DO " + OudStr + " in naam");
                                        AantError++;
                                    }
                                }
                                else
                                {
                                    DoNaamNaarDoHash.Add(LoweredStrippedDoTag, DOObj);
                                }
                            }

                            // Name against earlier HoofdGroep synonyms, checked only outside
                            // GroepsKenmerk DOTs and logged as a warning.
                            if (DoGrp == DhDbDoGroep.HoofdGroep && !DotIsGDot)
                            {
                                DhDbAlgObjectRec OudObject = (DhDbAlgObjectRec)DoSynoNaarDoHash[LoweredStrippedDoTag]; // Tot welk oud object behoort deze DO
                                if (OudObject != null)
                                {
                                    string OudStr = OudObject.MaakAlgObjStr(true, true, true);
                                    DhDbLog.LogWarning("CDOITNMUN_VWDOIDOTR_BTSAONASY1", DhDbLogSeverity.Waarschuwing,
                                                                    "HoofdGroep-DO " + DoStr + " botst in naam met HoofdGroep-DO " + OudStr + " in synoniem");
                                }
                            }

                            if (DotIsGDot)
                            {
                                // Within GroepsKenmerk DOTs a name must be unique per BOT; the
                                // first DO with the key keeps it.
                                DhDbAlgObjectRec OudObject = (DhDbAlgObjectRec)BotEnDoNaamNaarDoHash[KlasseNaamEnStrippedDoTag]; // Tot welk oud object behoort deze DO
                                if (OudObject != null)
                                {
                                    string OudStr = OudObject.MaakAlgObjStr(true, true, true);
                                    DhDbLog.LogError("CDOITNMUN_VWDOIDOTR_BTSGDONANAM", DhDbLogSeverity.Fout,
                                                                    "GroepsKenmerk-DO " + DoStr + " botst in naam met GroepsKenmerk-DO in zelfde BOT " + OudStr + " in naam");
                                    AantError++;
                                }
                                else
                                {
                                    BotEnDoNaamNaarDoHash.Add(KlasseNaamEnStrippedDoTag, DOObj);
                                }
                            }

                            if (DotIsGDot)
                            {
                                // Name against earlier GroepsKenmerk synonyms in the same BOT, as
                                // a warning; this table is filled in the synonym loop below.
                                DhDbAlgObjectRec OudObject = (DhDbAlgObjectRec)BotEnDoSynoNaarDoHash[KlasseNaamEnStrippedDoTag]; // Tot welk oud object behoort deze DO
                                if (OudObject != null)
                                {
                                    string OudStr = OudObject.MaakAlgObjStr(true, true, true);
                                    DhDbLog.LogWarning("CDOITNMUN_VWDOIDOTR_BTSGDONASY", DhDbLogSeverity.Waarschuwing,
                                                                    "GroepsKenmerk-DO " + DoStr + " botst in naam met GroepsKenmerk-DO in zelfde BOT " + OudStr + " in synoniem");
                                }
                            }

                            // Any DO name that equals an Item name or synonym counts as an error,
                            // in any BOT, since the Item counts do not depend on the BOT.
                            if (ItemNaamSynoNaarAantHash.ContainsKey(LoweredStrippedDoTag))
                            {
                                ulong Packed = (ulong)ItemNaamSynoNaarAantHash[LoweredStrippedDoTag];
                                int Aant_Naam, Aant_Syn;
                                DhDbTools.Ulong2IntEnInt(Packed, out Aant_Naam, out Aant_Syn);

                                string ItemNaamLocaties = null;
                                string ItemSynoLocaties = null;
                                // Each BOT table has an entry only when its count is above zero,
                                // so a list is built only then; a part left null adds nothing when
                                // concatenated.
                                if (Aant_Naam != 0)
                                {
                                    DhDbZoekApi.sDhDbBotVerzameling Bots = (DhDbZoekApi.sDhDbBotVerzameling)ItemNaamNaarBotsHash[LoweredStrippedDoTag];
                                    ItemNaamLocaties = " (in " + Bots.NaarString() + ")";
                                }
                                if (Aant_Syn != 0)
                                {
                                    DhDbZoekApi.sDhDbBotVerzameling Bots = (DhDbZoekApi.sDhDbBotVerzameling)ItemSynoNaarBotsHash[LoweredStrippedDoTag];
                                    ItemSynoLocaties = " (in " + Bots.NaarString() + ")";
                                }

                                // Example text: "HoofdGroep-DO X botst in naam met 2 Items (in
                                // ...) in naam en met 0 Items in synoniem".
                                DhDbLog.LogError("CDOITNMUN_VWDOIDOTR_BTSAOITNAM", DhDbLogSeverity.Fout, DoGrp.ToString() + "-DO " + DoStr + " botst in naam met " + Aant_Naam.ToString() + " Items" + ItemNaamLocaties + " in naam en met " + Aant_Syn.ToString() + " Items" + ItemSynoLocaties + " in synoniem");
                                AantError++;
                            }

                            if (DoGrp == DhDbDoGroep.NevenGroep)
                            {
                                // Houd bij in welke BOT's NevenGroep-DO's een bepaalde strippedDoTag naam bezitten
                                if (DoNaamNaarBotsHash.ContainsKey(LoweredStrippedDoTag))
                                {
                                    DhDbZoekApi.sDhDbBotVerzameling Bots = (DhDbZoekApi.sDhDbBotVerzameling)DoNaamNaarBotsHash[LoweredStrippedDoTag];
                                    Bots.SetBot(BouwObjectKlasseRec.KlasseBasisRec.KlasseEnum);
                                    // Written back after SetBot, as with the Item BOT sets.
                                    DoNaamNaarBotsHash[LoweredStrippedDoTag] = Bots;
                                }
                                else
                                {
                                    DhDbZoekApi.sDhDbBotVerzameling Bots = new DhDbZoekApi.sDhDbBotVerzameling();
                                    Bots.SetBot(BouwObjectKlasseRec.KlasseBasisRec.KlasseEnum);
                                    DoNaamNaarBotsHash.Add(LoweredStrippedDoTag, Bots);
                                }
                            }
                        }

                        // Synonyms are registered in the DOT sets even when the DO name was
                        // rejected, so round 2 can still see them.
                        if (SynoniemenHash.Count != 0)
                        {
                            foreach (DictionaryEntry DE in SynoniemenHash)
                            {
                                string StrippedSynoTag = (string)DE.Key;
                                // Same "BOT|tag" form as for names, used by the GroepsKenmerk
                                // checks below.
                                string KlasseNaamEnSynoTag = BouwObjectKlasseRec.KlasseBasisRec.KlasseEnum.ToString() + BAR + StrippedSynoTag;

                                VerwerkDoTagInDotSetHash(BouwObjectKlasseRec, DotRec, StrippedSynoTag, BotEnDoSynoNaarDotSet);

                                if (DoGrp == DhDbDoGroep.HoofdGroep && !DotIsGDot)
                                {
                                    DhDbAlgObjectRec OudObject = (DhDbAlgObjectRec)DoNaamNaarDoHash[StrippedSynoTag]; // Tot welk oud object behoort deze DO
                                    // Skips the DO itself, which is possible in a GDot when its
                                    // own name was stored earlier.
                                    if (OudObject != null && OudObject != DOObj)
                                    {
                                        string OudStr = OudObject.MaakAlgObjStr(true, true, true);
                                        DhDbLog.LogWarning("CDOITNMUN_VWDOIDOTR_BTSAOSYNA1", DhDbLogSeverity.Waarschuwing,
                                                                            "HoofdGroep-DO " + DoStr + " botst in synoniem [" + StrippedSynoTag + "] met HoofdGroep-DO " + OudStr + " in naam");
                                    }
                                }

                                // Synonyms of HoofdGroep DOs in GroepsKenmerk DOTs are stored too,
                                // but repeats are reported only outside those DOTs.
                                if (DoGrp == DhDbDoGroep.HoofdGroep)
                                {
                                    DhDbAlgObjectRec OudObject = (DhDbAlgObjectRec)DoSynoNaarDoHash[StrippedSynoTag]; // Tot welk oud object behoort deze DO
                                    if (OudObject != null)
                                    {
                                        if (!DotIsGDot)
                                        {
                                            string OudStr = OudObject.MaakAlgObjStr(true, true, true);
                                            DhDbLog.LogWarning("CDOITNMUN_VWDOIDOTR_BTSAOSYSY1", DhDbLogSeverity.Waarschuwing,
                                                                            "HoofdGroep-DO " + DoStr + " botst in synoniem [" + StrippedSynoTag + "] met HoofdGroep-DO " + OudStr + " in synoniem");
                                        }
                                    }
                                    else
                                    {
                                        DoSynoNaarDoHash.Add(StrippedSynoTag, DOObj);
                                    }
                                }

                                // A synonym matching a GroepsKenmerk name in the same BOT gives
                                // only a warning, unlike a name-against-name match.
                                if (DotIsGDot)
                                {
                                    DhDbAlgObjectRec OudObject = (DhDbAlgObjectRec)BotEnDoNaamNaarDoHash[KlasseNaamEnSynoTag]; // Tot welk oud object behoort deze DO
                                    if (OudObject != null)
                                    {
                                        string OudStr = OudObject.MaakAlgObjStr(true, true, true);
                                        DhDbLog.LogWarning("CDOITNMUN_VWDOIDOTR_BTSGDOSYNAM", DhDbLogSeverity.Waarschuwing,
                                                                        "GroepsKenmerk-DO " + DoStr + " botst in synoniem [" + StrippedSynoTag + "] met GroepsKenmerk-DO in zelfde BOT " + OudStr + " in naam");
                                    }
                                }

                                if (DotIsGDot)
                                {
                                    DhDbAlgObjectRec OudObject = (DhDbAlgObjectRec)BotEnDoSynoNaarDoHash[KlasseNaamEnSynoTag]; // Tot welk oud object behoort deze DO
                                    if (OudObject != null)
                                    {
                                        string OudStr = OudObject.MaakAlgObjStr(true, true, true);
                                        DhDbLog.LogWarning("CDOITNMUN_VWDOIDOTR_BTSGDOSYSY", DhDbLogSeverity.Waarschuwing,
                                                                        "GroepsKenmerk-DO " + DoStr + " botst in synoniem [" + StrippedSynoTag + "] met GroepsKenmerk-DO in zelfde BOT " + OudStr + " in synoniem");
                                    }
                                    else
                                    {
                                        BotEnDoSynoNaarDoHash.Add(KlasseNaamEnSynoTag, DOObj);
                                    }
                                }

                                // Any DO synonym equal to an Item name or synonym counts as an
                                // error, in any BOT, just as for the DO name above.
                                if (ItemNaamSynoNaarAantHash.ContainsKey(StrippedSynoTag))
                                {
                                    ulong Packed = (ulong)ItemNaamSynoNaarAantHash[StrippedSynoTag];
                                    int Aant_Naam, Aant_Syn;
                                    DhDbTools.Ulong2IntEnInt(Packed, out Aant_Naam, out Aant_Syn);

                                    string ItemNaamLocaties = null;
                                    string ItemSynoLocaties = null;
                                    if (Aant_Naam != 0)
                                    {
                                        DhDbZoekApi.sDhDbBotVerzameling Bots = (DhDbZoekApi.sDhDbBotVerzameling)ItemNaamNaarBotsHash[StrippedSynoTag];
                                        ItemNaamLocaties = " (in " + Bots.NaarString() + ")";
                                    }
                                    if (Aant_Syn != 0)
                                    {
                                        DhDbZoekApi.sDhDbBotVerzameling Bots = (DhDbZoekApi.sDhDbBotVerzameling)ItemSynoNaarBotsHash[StrippedSynoTag];
                                        ItemSynoLocaties = " (in " + Bots.NaarString() + ")";
                                    }

                                    DhDbLog.LogError("CDOITNMUN_VWDOIDOTR_BTSAOITSY", DhDbLogSeverity.Fout, DoGrp.ToString() + "-DO " + DoStr + " botst in synoniem [" + StrippedSynoTag + "] met " + Aant_Naam.ToString() + " Items" + ItemNaamLocaties + " in naam en met " + Aant_Syn.ToString() + " Items" + ItemSynoLocaties + " in synoniem");
                                    AantError++;
                                }
                            }
                        }
                    }
                }
            }
        }   // VerwerkDosInDotInRonde1()

        //============================================================
        private DhDbDoGroep BepaalDoGroep(DhDbAlgObjectRec DoRec, DhDbKlasseRec DotRec)
        //============================================================
        {
            // Checks the raw name, so names made of several spaces are not in this group and fail
            // later as soft-chars-only.
            if (DoRec.Naam.Length == 0 || DoRec.Naam == " ")
            {
                return DhDbDoGroep.NaamIsSpatieOfLeegGroep;
            }

            // The tests run in order, so an empty or " " name wins over any Populariteit, and a
            // value up to 97 gives HoofdGroep in every kind of DOT.
            if (DoRec.Populariteit <= 97)
                return DhDbDoGroep.HoofdGroep;

            // Example: Populariteit 98 in an ordinary DOT gives NevenGroep, while 98 in a
            // GroepsKenmerk or Specifiekkenmerk DOT, or any value above 98, gives Overig.
            if (DotRec.KlasseBasisRec.DeelobjectType != DhDbDeelobjectType.GroepsKenmerkDot &&
                 DotRec.KlasseBasisRec.DeelobjectType != DhDbDeelobjectType.Specifiekkenmerk)
            {
                if (DoRec.Populariteit == 98)
                    return DhDbDoGroep.NevenGroep;
            }

            return DhDbDoGroep.Overig;
        }

        //=====================================================================0
        private void VerwerkDoTagInDotSetHash(DhDbKlasseRec BotRec, DhDbKlasseRec DotRec, string StrippedDoTag, Hashtable DotSetHash)
        //=====================================================================0
        {
            // Same "BOT|tag" key that GeefDotSetUitDotSetHashAdhvDoTag builds, so round 2 finds
            // the sets created here.
            string KlasseNaamEnStrippedDoTag = BotRec.KlasseBasisRec.KlasseEnum.ToString() + BAR + StrippedDoTag;
            DhDbDotSetIn1Bot DotSet = (DhDbDotSetIn1Bot)DotSetHash[KlasseNaamEnStrippedDoTag];
            if (DotSet == null)
            {
                // The set is created on first use of a key; since DhDbDotSetIn1Bot is a class,
                // SetDot on the instance changes the stored entry with no write-back.
                DotSet = new DhDbDotSetIn1Bot();
                DotSetHash.Add(KlasseNaamEnStrippedDoTag, DotSet);
            }
            DotSet.SetDot(DotRec.KlasseBasisRec.KlasseEnum);
        }

        //=====================================================================0
        private DhDbDotSetIn1Bot GeefDotSetUitDotSetHashAdhvDoTag(DhDbKlasseRec BotRec, string StrippedDoTag, Hashtable DotSetHash)
        //=====================================================================0
        {
            // Returns null when no DO in that BOT registered the tag in this table.
            string KlasseNaamEnStrippedDoTag = BotRec.KlasseBasisRec.KlasseEnum.ToString() + BAR + StrippedDoTag;
            DhDbDotSetIn1Bot DotSet = (DhDbDotSetIn1Bot)DotSetHash[KlasseNaamEnStrippedDoTag];
            return DotSet;
        }

        //=========================================================================================
        private string StripSoftCharsEnMaakEvtLowercase(string NaamOfSyno, bool MaakLowercase)
        //=========================================================================================
        {
            // Removes hyphens, spaces and tabs; underscores and other characters stay. Example:
            // "Max-Hoogte" followed by a tab and "X" becomes "MaxHoogteX", or "maxhoogtex" when
            // lowercasing.
            string StrippedTag = Regex.Replace(NaamOfSyno, @"([- \t])", String.Empty);

            if (MaakLowercase)
                StrippedTag = StrippedTag.ToLower();

            return StrippedTag;
        }


        #endregion Methoden voor intern gebruik

        #region Public class-data members (niet zijnde Properties)

        // Huidige bekende HealthCheck-opdracht
        internal Opdrachten.DhDbOpdrachtHealthCheck HC;

        #endregion Public class-data members (niet zijnde Properties)

        #region Interne klassen

        //========================================================
        private class DhDbDotSetIn1Bot
        //========================================================
        {
            /// <summary>
            /// One bit per DOT within one BOT, so a ushort caps a BOT at 16 DOTs; this is why the
            /// entry check asserts MaxAantDotsInBots against MAX_AANT_DOT_IN_BOT.
            /// </summary>
            private ushort Mark;
            internal DhDbDotSetIn1Bot() { }

            internal const int MAX_AANT_DOT_IN_BOT = 16;

            //===================================================================
            internal void SetDot(DhDbKlasseEnum DotKlasEnum)
            //===================================================================
            {
                // The bit index is the DOT's DotInBotItemIdVolgNr. Example: index 3 gives mask 8,
                // so Mark 0b0001 becomes 0b1001.
                byte Shft = DhDbKlasseSet.VerzamelingBasis[(int)DotKlasEnum].DotInBotItemIdVolgNr;
                // A shift of 16 or more would fall outside the ushort and be lost by the cast, so
                // DotInBotItemIdVolgNr must stay below 16.
                int SetM = 1 << Shft;
                Mark |= (ushort)SetM;
            }

            //===================================================================
            internal void UnsetDot(DhDbKlasseEnum DotKlasEnum)
            //===================================================================
            {
                byte Shft = DhDbKlasseSet.VerzamelingBasis[(int)DotKlasEnum].DotInBotItemIdVolgNr;
                int SetM = 1 << Shft;
                // Example: index 3 gives ~8, whose low 16 bits are 0xFFF7, so only bit 3 is
                // cleared.
                SetM = ~SetM;
                Mark &= (ushort)SetM;
            }

            //===================================================================
            internal bool GetEnUnsetDot(DhDbKlasseEnum DotKlasEnum)
            //===================================================================
            {
                // Tests and clears in one step; MaakDotsString uses the result to know whether the
                // bit must be set back.
                byte Shft = DhDbKlasseSet.VerzamelingBasis[(int)DotKlasEnum].DotInBotItemIdVolgNr;
                int SetM = 1 << Shft;
                bool Resultaat = ((SetM & Mark) != 0);
                if (Resultaat)
                {
                    SetM = ~SetM;
                    Mark &= (ushort)SetM;
                }
                return Resultaat;
            }

            //===================================================================
            internal bool GetDot(DhDbKlasseEnum DotKlasEnum)
            //===================================================================
            {
                byte Shft = DhDbKlasseSet.VerzamelingBasis[(int)DotKlasEnum].DotInBotItemIdVolgNr;
                // Reads the bit without changing Mark.
                bool Resultaat = (((1 << Shft) & Mark) != 0);

                return Resultaat;
            }

            //============================================//
            internal string MaakDotsString(DhDbKlasseRec BotRec,
                                                            DhDbKlasseEnum ExclusiefDot)
                                                               //============================================//
            {
                // The DOT being checked is taken out of the set before listing, so a DO never
                // reports a collision with its own DOT; OngBt means nothing is excluded.
                bool Exclusief = false;
                if (ExclusiefDot != DhDbKlasseEnum.OngBt)
                    Exclusief = GetEnUnsetDot(ExclusiefDot);

                string Text = BAR;
                // Works on a copy so the shifting below leaves Mark untouched.
                ushort Marki = Mark;

                if (Marki != 0)
                {
                    // Bit i of Mark stands for OmvatDeelobjectKlassen[i] of this BOT, which
                    // assumes DotInBotItemIdVolgNr equals that index. Example: Mark 0b101 lists
                    // entries 0 and 2.
                    for (int i=0; i<BotRec.OmvatDeelobjectKlassen.Length; i++)
                    {
                        if ((Marki & 1) != 0)
                        {
                            DhDbKlasseRec KlasseRec = BotRec.OmvatDeelobjectKlassen[i];
                            Text += KlasseRec.KlasseBasisRec.KlasseEnum.ToString() + BAR;
                        }
                        Marki >>= 1;
                        // Stops as soon as no higher bits remain, so a set with only low bits does
                        // not walk the whole DOT list.
                        if (Marki == 0)
                            break;
                    }
                }

                // Restores the excluded DOT's bit that GetEnUnsetDot cleared above, so building
                // the string leaves the set unchanged for later lookups.
                if (Exclusief)
                    SetDot(ExclusiefDot);

                // A result of just the leading bar means no other DOT holds the tag; callers test
                // for null, not for an empty list.
                if (Text.Length == 1)
                    Text = null;

                return Text;
            }
        }


        //========================================================
        private enum DhDbDoGroep
        //========================================================
        {
            /// <summary>
            /// Groups that BepaalDoGroep returns; DoGrp.ToString() appears in DO-versus-Item log
            /// messages, so the member names are part of the log text.
            /// </summary>
            Onbepaald,
            HoofdGroep,
            NevenGroep,
            NaamIsSpatieOfLeegGroep,
            Overig
        }

        #endregion Interne klassen
    }
}
