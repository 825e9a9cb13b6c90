/*
 * Checks that every color referenced by color-typed item properties in the warehouse database
 * exists in a separate color database, and reports colors in that color database that nothing
 * references. LeesKleurenHashIn runs first: it loads the color database into a dictionary keyed by
 * color Guid, temporarily pointing DhKleurenManager's NivoType.Buro folder at the helper directory
 * and restoring the previous folder afterwards. CheckOpOngebruikteKleuren then walks every item of
 * the DhKleur value type and each of its properties. For each Guid found in the value, default
 * value, forfaitaire value and range lists, it either increments the matching entry's usage
 * counter or counts an error. Entries still at zero afterwards are logged as orphan colors, and
 * summary statistics are traced; all errors accumulate in the caller's AantError.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DorviNo;
using ValleZa;
using DhDbData.MemoryDb;
using DhDbData.Opdrachten;
using LorsaLin;
using TorleVel;
using System.Drawing;

namespace DhDbData.HealthChecks
{
    internal class DhDbChOngebruikteKleuren
    {
        /// <summary>
        /// Back-reference to the running health check, used only to reach MemDbpManager and its
        /// item sets.
        /// </summary>
        internal DhDbOpdrachtHealthCheck HC;

        internal DhDbChOngebruikteKleuren(DhDbOpdrachtHealthCheck HC) {
             this.HC = HC; 
        }

        /// <summary>
        /// AantError is incremented once per unreadable color record during loading and once per
        /// reference to a Guid that is absent from the color database. The color database is always
        /// loaded first, so its load errors count even when the early return below is taken.
        /// </summary>
        internal void CheckOpOngebruikteKleuren(string HcNaam, ref int AantError, ref string ExtraLogInfo, DhDbKluisDatabase DB)
        {
            // DB is hier de magazijndatabase

            int AantKleurEigenschap = 0;
            int AantKleurEigFwDefaultwaarde = 0;
            int AantKleurEigFwForfaitairewaarde = 0;

            // Both arrays are indexed by (int)k for k from DhAbsoluut through DhCourant, so each
            // of those categories must cast to a value from 0 to 3.
            int AantBereikKAT = 4;
            int[] AantBereiken = new int[AantBereikKAT];
            int[] AantKleurNamenInBereiken = new int[AantBereikKAT];
            // Largest number of color values found in any single category range, summed over all
            // list rules of that range.
            int TmpMaxKleurBereik = 0;

            // Hier de gegevensstructuren verzamelen met name de ID's van de kleuren die in de kleuren-DB zitten.
            Dictionary<Guid, DhDbKleurInfo> KleurenDict = LeesKleurenHashIn(DB, ref AantError);

            // In de boom van Item-eigenschappen zoeken naar eigenschappen met waarden die kleur-Guids bevatten,
            // zowel op eigenschapsniveau (waarde, defaultwaarde, forfaitairewaarde) als in de regels van kleur-bereiken
            DhDbItemWaardeTypeRec ItemKleurType = HC.MemDbpManager.ItemSet.ItemWaardeTypeSet.Verzameling[(int)eItemWaardeType.DhKleur];
            
            // With no color items the method returns here, so the orphan-color warnings and the
            // statistics below are not produced in that case.
            if (DhDbQueueItem.IsQHeadNullOfLeeg(ItemKleurType.QOmvatItems))
            {
                DhDbLog.LogTrace("CHONGBKLR_CHONGBKLR_NOITEMS", DhDbLogSeverity.Trace, "Er zijn geen kleur-eigenschap/eis-items, test is klaar");
                return;   // leeg dus gedaan
            }

            // The queues are circular with a head node: iteration starts at the head's Next and
            // stops when it reaches the head again.
            for (DhDbQueueItem qItem = ItemKleurType.QOmvatItems.Next; qItem != qItem.QHead; qItem = qItem.Next)
            {
                DhDbItemRec Item = (DhDbItemRec)qItem.Data;
                DhDbLog.LogAssert(Item.QOmvatObjecten != null, "CHONGBKLR_CHONGBKLR_NOEIGS");    // zonder eigenschap bestaat Item niet

                // Built once per item and appended to every property name, so each error message
                // identifies both the owning object and the item.
                string ItemStrVanBuiten = Item.MaakItemStr();

                for (DhDbQueueItem qEigschp = Item.QOmvatObjecten.Next; qEigschp != qEigschp.QHead; qEigschp = qEigschp.Next)
                {
                    DhDbEigenschapRec Eigschp = (DhDbEigenschapRec)qEigschp.Data;

                    // The prefix comes from the general object at the head of the property's
                    // QHoortBijAlgObject queue.
                    string EigenschapNaamVanBuiten = ((DhDbAlgObjectRec)Eigschp.QHoortBijAlgObject.QHead.Data).MaakAlgObjStrMetType() + ItemStrVanBuiten;

                    // Stap A: kijk naar eigenschapwaarden
                    if (Eigschp.Waarde != null)
                    {
                        // Counted before the lookup, so references to missing colors are included
                        // in the statistic.
                        AantKleurEigenschap++;
                        Guid GuidUitWaarde;
                        // If parsing fails, GuidUitWaarde is Guid.Empty. That Guid is never a
                        // dictionary key because LeesKleurenHashIn rejects it, so if execution
                        // continues past the assert, the value is reported as a missing color.
                        DhDbLog.LogAssert(Guid.TryParse(Eigschp.Waarde, out GuidUitWaarde), "CHONGBKLR_CHONGBKLR_NOTGUID1");
                        DhDbKleurInfo DhKlrInfo;
                        // Each reference adds one, so a color used by three properties ends with
                        // AantalKeerGebruikt = 3.
                        if (KleurenDict.TryGetValue(GuidUitWaarde, out DhKlrInfo))  // is ie gevonden
                            DhKlrInfo.AantalKeerGebruikt++;
                        else
                        {
                            DhDbLog.LogError("CHONGBKLR_CHONGBKLR_WRDERR", DhDbLogSeverity.Error, "Eigenschap " + EigenschapNaamVanBuiten
                                                                                                  + ": Kleur in waarde bestaat niet: {" + GuidUitWaarde.ToString() + "}");
                            AantError++;
                        }
                    }

                    // Stap B: kijk naar eigenschap-defaultwaarden
                    string DefaultWaardeUitFlxdta = Eigschp.GeefDefaultWaardeInFlexdata(Item.WaardeType);
                    // A null result means the property has no default value for this item's value
                    // type.
                    if (DefaultWaardeUitFlxdta != null)
                    {
                        AantKleurEigFwDefaultwaarde++;
                        Guid GuidUitDefaultWaarde;
                        DhDbLog.LogAssert(Guid.TryParse(DefaultWaardeUitFlxdta, out GuidUitDefaultWaarde), "CHONGBKLR_CHONGBKLR_NOTGUID2");
                        DhDbKleurInfo DhKlrInfo;
                        if (KleurenDict.TryGetValue(GuidUitDefaultWaarde, out DhKlrInfo))  // is ie gevonden
                            DhKlrInfo.AantalKeerGebruikt++;
                        else
                        {
                            DhDbLog.LogError("CHONGBKLR_CHONGBKLR_DEFERR", DhDbLogSeverity.Error, "Eigenschap " + EigenschapNaamVanBuiten
                                                                                                  + ": Kleur in defaultwaarde bestaat niet: {" + GuidUitDefaultWaarde.ToString() + "}");
                            AantError++;
                        }
                    }


                    // Stap C: kijk naar eigenschap-forfaitairewaarden

                    string ForfaitaireWaardeUitFlxdta = Eigschp.GeefForfaitaireWaardeInFlexdata(Item.WaardeType);
                    // The same lookup as steps A and B, applied to the forfaitaire value stored in
                    // the flex data.
                    if (ForfaitaireWaardeUitFlxdta != null)
                    {
                        AantKleurEigFwForfaitairewaarde++;
                        Guid GuidUitFw;
                        DhDbLog.LogAssert(Guid.TryParse(ForfaitaireWaardeUitFlxdta, out GuidUitFw), "CHONGBKLR_CHONGBKLR_NOTGUID3");
                        DhDbKleurInfo DhKlrInfo;
                        if (KleurenDict.TryGetValue(GuidUitFw, out DhKlrInfo))  // is ie gevonden
                            DhKlrInfo.AantalKeerGebruikt++;
                        else
                        {
                            DhDbLog.LogError("CHONGBKLR_CHONGBKLR_FORERR", DhDbLogSeverity.Error, "Eigenschap " + EigenschapNaamVanBuiten
                                                                                                  + ": Kleur in forfaitairwaarde bestaat niet: {" + GuidUitFw.ToString() + "}");
                            AantError++;
                        }
                    }


                    // Stap D: kijk naar eigenschap-waardebereik, als Itemtype = Kleur dan bevat het kleur-guids.

                    DhDbBereik Brk = Eigschp.GeefBereik(true);
                    if (Brk != null)
                    {
                        // The range must already be valid here, because its category ranges are
                        // read without further checks.
                        DhDbLog.LogAssert(Brk.IsValide, "CHONGBKLR_CHONGBKLR_BERINVLD");

                        // Visits every range category in enum order; a category the range does not
                        // define yields null and is skipped.
                        for (eBereikKategorie k = eBereikKategorie.DhAbsoluut; k <= eBereikKategorie.DhCourant; k++)
                        {
                            // The category letter is used only in the error message and the
                            // statistics trace.
                            char kChr = DhDbBereik.GeefKatBereikLetter(k, true);
                            DhBereik KatBerd = Brk.GeefKatBereik(k);
                            if (KatBerd != null)
                            {
                                // Counts ranges per category that exist, even if they contain no
                                // list values.
                                AantBereiken[(int)k]++;
                                int AantKlrInBerd = 0;
                                for (int m = 0; m < KatBerd.Count; m++)
                                {
                                    DhBereikRegel BerdRgl = KatBerd[m];
                                    // Only list rules can hold color references. Interval rules
                                    // and unknown rule types throw and abort the whole check
                                    // instead of being counted as errors.
                                    if (BerdRgl is DhBereikLijst)
                                    {
                                        ArrayList KlrVaLst = ((DhBereikLijst)BerdRgl).Waarden;
                                        for (int n = 0; n < KlrVaLst.Count; n++)
                                        {
                                            AantKleurNamenInBereiken[(int)k]++;
                                            AantKlrInBerd++;
                                            // The raw list entry is wrapped together with its rule
                                            // index m. Its Minimum must be a DhKleurverwijzing,
                                            // whose ID is the color Guid.
                                            DhDbBereikItem KlrVa = new DhDbBereikItem(KlrVaLst[n], m);
                                            DhKleurverwijzing klrVrw = KlrVa.Minimum as DhKleurverwijzing;
                                            DhDbLog.LogAssert(klrVrw != null, "CHONGBKLR_CHONGBKLR_BERKNOKLR");

                                            Guid GuidUitKlrVa = klrVrw.ID;
                                            DhDbKleurInfo DhKlrInfo;
                                            if (KleurenDict.TryGetValue(GuidUitKlrVa, out DhKlrInfo))  // is ie gevonden
                                                DhKlrInfo.AantalKeerGebruikt++;
                                            else
                                            {
                                                string RegelNrAanduiding;
                                                // The rule number is shown only when the range has
                                                // several rules. For example, rule index 1 and list
                                                // index 2 give "(regel=2,plek=3)", while a
                                                // single-rule range gives "(plek=3)".
                                                if (KatBerd.Count == 1)
                                                    RegelNrAanduiding = string.Empty;
                                                else
                                                    RegelNrAanduiding = "regel=" + (m + 1) + ",";

                                                DhDbLog.LogError("CHONGBKLR_CHONGBKLR_BERERR", DhDbLogSeverity.Error, "Eigenschap " + EigenschapNaamVanBuiten
                                                                                                                      + ": Kleur in " + kChr + "-bereik bestaat niet: {" + GuidUitKlrVa.ToString() + "} ("
                                                                                                                      + RegelNrAanduiding + "plek=" + (n + 1) + ")");
                                                AantError++;
                                            }
                                        }
                                    }
                                    else
                                    {
                                        if (BerdRgl is DhBereikInterval)
                                            throw new DhDbException("CHONGBKLR_CHONGBKLR_BRGLINTVTP", DhDbLogSeverity.Error, "Bereikregel is van interval-type", null);
                                        else
                                            throw new DhDbException("CHONGBKLR_CHONGBKLR_BREGELTP", DhDbLogSeverity.Error, "Bereikregel is van onbekend type", null);
                                    }

                                } // bereikregels
                                // Compared per category range, so a property with 5 colors in one
                                // category and 3 in another contributes 5 to the maximum.
                                if (AantKlrInBerd > TmpMaxKleurBereik)
                                    TmpMaxKleurBereik = AantKlrInBerd;
                            }
                        } // MIN-ROOD-MAX loop
                    }
                } // eigenschappen
            } // items

            // Tel de kleuren in de DB die niet terug zijn gevonden
            
            int AantWeesKleuren = 0;
            // A color that no value, default, forfaitaire value or range referenced still has its
            // counter at 0 from construction.
            foreach (KeyValuePair<Guid, DhDbKleurInfo> kvp in KleurenDict)
                if (kvp.Value.AantalKeerGebruikt == 0)
                {
                    DhDbLog.LogWarning("CHONGBKLR_CHONGBKLR_WEESKLR", DhDbLogSeverity.Warning, string.Format("Kleur {0}[{1}] in kleuren-DB wordt niet gebuikt in magazijn-DB",
                                                                                                            kvp.Value.KleurNaamEnGamma, kvp.Key));
                    AantWeesKleuren++;
                }

            // Statistieken loggen
            DhDbLog.LogTrace("CHONGBKLR_CHONGBKLR_EIGWSTTS", DhDbLogSeverity.Trace, "#kleur-eigenschapwaarden=" + AantKleurEigenschap);
            DhDbLog.LogTrace("CHONGBKLR_CHONGBKLR_DEFWSTTS", DhDbLogSeverity.Trace, "#kleur-defaultwaarden=" + AantKleurEigFwDefaultwaarde);
            DhDbLog.LogTrace("CHONGBKLR_CHONGBKLR_FORWSTTS", DhDbLogSeverity.Trace, "#kleur-forfaitairewaarden=" + AantKleurEigFwForfaitairewaarde);
            // Emits one trace per category, giving the number of ranges and their total count of
            // color values.
            for (eBereikKategorie k = eBereikKategorie.DhAbsoluut; k <= eBereikKategorie.DhCourant; k++)
            {
                char kChr = DhDbBereik.GeefKatBereikLetter(k, true);
                DhDbLog.LogTrace("CHONGBKLR_CHONGBKLR_BERWSTTS", DhDbLogSeverity.Trace, "Er zijn " + AantBereiken[(int)k] + " " + kChr + "-bereiken met in totaal "
                                                                                        + AantKleurNamenInBereiken[(int)k] + " kleurwaarden");
            }
            DhDbLog.LogTrace("CHONGBKLR_CHONGBKLR_BERMXSTTS", DhDbLogSeverity.Trace, "max aant kleur in bereik=" + TmpMaxKleurBereik);
            DhDbLog.LogTrace("CHONGBKLR_CHONGBKLR_NWEESKLR", DhDbLogSeverity.Trace, "aant weeskleuren in kleurenDB=" + AantWeesKleuren);
         }

        /// <summary>
        /// One entry per color read from the color database. AantalKeerGebruikt starts at 0 and is
        /// raised by each reference found in the warehouse database.
        /// </summary>
        private class DhDbKleurInfo
        {
            internal string KleurNaamEnGamma;
            internal Color  RGBA;
            internal int    AantalKeerGebruikt;

            internal DhDbKleurInfo (string KleurNaamEnGamma, Color RGBA)
            {
                this.KleurNaamEnGamma = KleurNaamEnGamma;
                this.RGBA = RGBA;
            }

        } // class DhDbKleurInfo

        /// <summary>
        /// Resolves the "Kleuren-DB" helper directory for the given database through the health
        /// check's shared helper.
        /// </summary>
        static private string GeefKleurenDbDirPad(DhDbKluisDatabase db)
        {
            return DhDbOpdrachtHealthCheck.GeefHulpDbDirPad(db, "Kleuren-DB");
        }

        /// <summary>
        /// Throws with Abort severity when the file DhKleuren.sdf is absent from the color database
        /// directory.
        /// </summary>
        static private void CheckKleurenDbBestaat(DhDbKluisDatabase db)
        {
            string KDbDirPad = GeefKleurenDbDirPad(db);

            string bstndPad = DhDbFiler.PathCombine(KDbDirPad, "DhKleuren.sdf");       // filenaam bekend van DhKleuren

            if (!DhDbFiler.FileBestaat(bstndPad))
                throw new DhDbException("CHONGBKLR_CHKLRDBB_NOTBEST", DhDbLogSeverity.Abort, "Kleuren-DB bestaat niet: [" + bstndPad + "]", null);
        }


        /// <summary>
        /// Builds the Guid-to-info dictionary. Bad records are logged and counted in AantError
        /// rather than thrown, but any exception inside the try block is rethrown as an Abort
        /// DhDbException.
        /// </summary>
        static private Dictionary<Guid, DhDbKleurInfo> LeesKleurenHashIn(DhDbKluisDatabase DB, ref int AantError)
        {
            DhDbLog.LogTrace("CHONGBKLR_LSKLRDBX_STRT", DhDbLogSeverity.Trace, "Start inlezen KleurenDb");

            var KleurenDict = new Dictionary<Guid, DhDbKleurInfo>();

            // Kept so the closing trace reports only the errors added by this load, not the
            // caller's earlier ones.
            int AantErrorAtStart = AantError;

            string KDbDirPad = GeefKleurenDbDirPad(DB);
            // Saved before switching so that the finally block can restore the manager's previous
            // folder whatever happens.
            string KleurenManagerCurrentFolder = null;
            try
            {

                KleurenManagerCurrentFolder = DhKleurenManager.GetDatabaseFolder(DhConfiguratie.NivoType.Buro);

                try
                {
                    DhKleurenManager.SetDatabaseFolder(DhConfiguratie.NivoType.Buro, KDbDirPad);
                }
                catch (Exception Exc1)
                {
                    // This Fatal exception is caught by the outer catch and rethrown again as the
                    // Abort exception, with this one as its inner exception.
                    throw new DhDbException("CHONGBKLR_LSKLRDBX_KLRSDBFLDR", DhDbLogSeverity.Fatal, "Zetten DB-folder van KleurenManager faalt, pad=[" + KDbDirPad + "]", Exc1);
                }

                // The list returned for NivoType.Buro after the folder switch is the only source
                // for the dictionary.
                List<DhKleurverwijzing> KlrLst = DhKleurenManager.Find(DhConfiguratie.NivoType.Buro, string.Empty, string.Empty, string.Empty);
                DhDbLog.LogAssert(KlrLst != null, "CHONGBKLR_LSKLRDBX_NOKLRLST");

                for (int i = 0; i < KlrLst.Count; i++)
                {
                    bool IsGdGelezen = true;
                    Color KlrKlrRGBA = Color.Black;
                    // These defaults remain in the entry when the record has no Kleur or no RGBA
                    // value.
                    string KlrKlrNaamGamma = "[][]";
                    Guid KlrId = Guid.Empty;

                    DhKleurverwijzing KlrVrwz = KlrLst[i];
                    // A null entry cannot supply an ID, so it is skipped entirely and not added.
                    if (KlrVrwz == null)
                    {
                        AantError++;
                        IsGdGelezen = false;
                        DhDbLog.LogError("CHONGBKLR_LSKLRDBX_VERWNULL", DhDbLogSeverity.Fatal, "Kleuren-info bevat null-ref op plek " + i);
                    }

                    if (IsGdGelezen)
                    {
                        KlrId = KlrVrwz.ID;
                        // A missing Kleur counts as an error, but the record is still added under
                        // its ID with name "[][]" and black.
                        if (KlrVrwz.Kleur == null)
                        {
                            AantError++;
                            DhDbLog.LogError("CHONGBKLR_LSKLRDBX_NOKLR", DhDbLogSeverity.Fatal, "Kleurrecord " + KlrId + " heeft geen kleur op plek " + i);
                        }
                        else
                        {
                            // Combines name and gamma; for example, Naam "A" and Gamma "B" give
                            // "[A][B]".
                            KlrKlrNaamGamma = "[" + KlrVrwz.Kleur.Naam + "][" + KlrVrwz.Kleur.Gamma + "]";
                            if (KlrVrwz.Kleur.RGBA.HasValue)
                                KlrKlrRGBA = KlrVrwz.Kleur.RGBA.Value;
                            else
                            {
                                // A missing RGBA value counts as an error, but the record is still
                                // added, with black.
                                AantError++;
                                DhDbLog.LogError("CHONGBKLR_LSKLRDBX_NOKLRVAL", DhDbLogSeverity.Fatal, "Kleurrecord " + KlrKlrNaamGamma + " heeft kleur zonder waarde op plek " + i);

                            }
                        }

                        // Guid.Empty is rejected, so no lookup of Guid.Empty, including one from a
                        // failed parse, ever finds a color.
                        if (KlrId == Guid.Empty)
                        {
                            AantError++;
                            IsGdGelezen = false;
                            DhDbLog.LogError("CHONGBKLR_LSKLRDBX_IDNUL", DhDbLogSeverity.Error, "Kleurrecord " + KlrKlrNaamGamma + " met ID=Guid.Empty op plek " + i);
                        }
                    }

                    // On a duplicate ID the first record is kept, and each later one is rejected
                    // and counted as an error.
                    if (IsGdGelezen && KleurenDict.ContainsKey(KlrId))  // double check
                    {
                        AantError++;
                        IsGdGelezen = false;
                        DhDbLog.LogError("CHONGBKLR_LSKLRDBX_KLRDUBL", DhDbLogSeverity.Error, "Kleurrecord " + KlrKlrNaamGamma + " ID=" + KlrId + " komt met die ID meermaals voor");
                    }

                    if (IsGdGelezen)
                    {
                        DhDbKleurInfo kInfo = new DhDbKleurInfo(KlrKlrNaamGamma, KlrKlrRGBA);
                        KleurenDict.Add(KlrId, kInfo);
                    }

                }

            }
            catch (Exception Exc)
            {
                // Wraps every failure from the try block, including the Fatal folder error, in an
                // Abort exception.
                throw new DhDbException("CHONGBKLR_LSKLRDBX_KLRDBFAAL", DhDbLogSeverity.Abort, "Inlezen KleurenDB-xml faalt", Exc);
            }
            finally
            {
                // Runs on success and on failure, so the manager is left pointing at the folder it
                // had before the call.
                DhKleurenManager.SetDatabaseFolder(DhConfiguratie.NivoType.Buro, KleurenManagerCurrentFolder);    // terug naar oude directorypad
            }

            // For example, with AantError going from 2 to 5 during the load, the trace shows
            // #fout=3.
            DhDbLog.LogTrace("CHONGBKLR_LSKLRDBX_EIND", DhDbLogSeverity.Trace, "Einde inlezen KleurenDb-xml, #rec=" + KleurenDict.Count + " #fout=" + (AantError - AantErrorAtStart));
            return KleurenDict;
        }
    }
}
