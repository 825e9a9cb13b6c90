/*
 * Each record links an OnderEbo and a BovenEbo through two owner references and holds a set of OR
 * records. SetOwnerRef and GetOwnerRef pick the reference by interface number 601 or 602.
 * MaakZoekDump writes tab-separated rows: one RELATIE row, an optional edge row, then one OR row
 * per set entry. The column order of these rows must match the headers from MaakZoekDumpKopRegels.
 * Hot flags decide whether a row also goes to a hot writer. The two static comparers order records
 * by the upper element then the lower one, or the other way round.
 */
using DorviNo;
using static DorviNo.DhDbRelaties;
using System;
using System.Collections.Generic;
using System.IO;

namespace DhDbData.MemoryDb
{
    internal class AldeRenZkFiatRec : iDhDbR1N1Member
    {
        /// <summary>
        /// Entries may be null. A null entry counts as non-mandatory in GeefOpbouwVerplichtChar and
        /// is dumped as a "VirtueleOrVanAbstract" row.
        /// </summary>
        internal sDhDbR1NElementSet<AldeRenOpbouwRelatieRec> OrSet;
        /// <summary>
        /// Filled through SetOwnerRef with IF_FIAT_ONDEREBO_IFNR. Its Owner is cast to DhDbZkEboRec
        /// and used without a null check in the dump and compare code.
        /// </summary>
        internal sDhDbR1N1OwnerRef OwnerOnderEbo;
        /// <summary>
        /// Filled through SetOwnerRef with IF_FIAT_BOVENEBO_IFNR. Its Owner may be null: the dump,
        /// the hot/cold string and the compare code each handle that case.
        /// </summary>
        internal sDhDbR1N1OwnerRef OwnerBovenEbo;

        private const int INTERFACE_NR_OFFSET = 600;

        internal const int IF_FIAT_ONDEREBO_IFNR = 601;
        internal const int IF_FIAT_BOVENEBO_IFNR = 602;

        internal AldeRenZkFiatRec()
        {
        }

        /// <summary>
        /// Any number other than 601 or 602 logs an assert and leaves both references unchanged.
        /// </summary>
        public void SetOwnerRef(int InterfaceNr, sDhDbR1N1OwnerRef OwnerRef)
        {
            if (InterfaceNr == IF_FIAT_ONDEREBO_IFNR)
            {
                OwnerOnderEbo = OwnerRef;
            }
            else if (InterfaceNr == IF_FIAT_BOVENEBO_IFNR)
            {
                OwnerBovenEbo = OwnerRef;
            }
            else
            {
                DhDbLog.LogAssert(false, "ZKENCLFIAT_STOWNRRF_IFNR");
            }
        }

        /// <summary>
        /// An unknown number logs an assert and still returns OwnerBovenEbo, so the caller gets a
        /// value instead of an exception.
        /// </summary>
        public sDhDbR1N1OwnerRef GetOwnerRef(int InterfaceNr)
        {
            if (InterfaceNr == IF_FIAT_ONDEREBO_IFNR)
            {
                return OwnerOnderEbo;
            }
            if (InterfaceNr == IF_FIAT_BOVENEBO_IFNR)
            {
                return (OwnerBovenEbo);
            }
            DhDbLog.LogAssert(false, "ZKENCLFIAT_GTOWNRRF_IFNR");
            return OwnerBovenEbo;
        }

        /// <summary>
        /// Scans the whole set, raising one flag for mandatory entries and one for the rest, where
        /// bit 0 of OirVlaggen marks mandatory. All mandatory gives '+', none gives '-', a mix
        /// gives '~'. For example, flags 1 and 0 plus one null entry give '~'. An empty set raises
        /// neither flag, logs an assert and returns '#'.
        /// </summary>
        internal char GeefOpbouwVerplichtChar()
        {
            bool ErIsTenminsteEenVerplichtOr = false;
            bool ErIsTenminsteEenNietVerplichtOr = false;
            char OpbouwVerplichtChar;

            for (int i = 0; i < OrSet.Count; i++)
            {
                AldeRenOpbouwRelatieRec Or = OrSet.ElementRow[i];
                if (Or == null)
                {
                    ErIsTenminsteEenNietVerplichtOr = true;
                }
                else
                {
                    // The first entry of the queue is taken as the item relation. Its Data must be
                    // a DhDbOpbouwItemRelatieRec, or the cast throws.
                    DhDbOpbouwItemRelatieRec Oir = (DhDbOpbouwItemRelatieRec)Or.QHoortBijOpbouwItemRelatie.QHead.Data;
                    if ((Oir.OirVlaggen & 1) != 0)
                    {
                        ErIsTenminsteEenVerplichtOr = true;
                    }
                    else
                    {
                        ErIsTenminsteEenNietVerplichtOr = true;
                    }
                }
            }
            if (ErIsTenminsteEenVerplichtOr)
            {
                if (ErIsTenminsteEenNietVerplichtOr)
                {
                    OpbouwVerplichtChar = '~';
                }
                else
                {
                    OpbouwVerplichtChar = '+';
                }
            }
            else
            {
                if (ErIsTenminsteEenNietVerplichtOr)
                {
                    OpbouwVerplichtChar = '-';
                }
                else
                {
                    DhDbLog.LogAssert(false, "ZKENCLFIAT_GFOPBVC_VPLNVPL");
                    OpbouwVerplichtChar = '#';
                }
            }
            return OpbouwVerplichtChar;
        }

        /// <summary>
        /// With VoorDumpFile the method writes two headers to the relations writer, one for RELATIE
        /// rows and one for OR rows. Otherwise it writes one edge-file header to the edge writer.
        /// Each header names the columns that MaakZoekDump later fills in the same order.
        /// </summary>
        internal static void MaakZoekDumpKopRegels(DhDbMemDbpZoekSessie.DhDbZoekDumpStreamWriters ZoekDumpStreamWriters, bool VoorDumpFile)
        {
            string s;

            if (VoorDumpFile)
            {
                s = "SectieNr" +
                    "\t" + "RelatieVolgNr" +
                    "\t" + "OrInRelatieNr=0" +
                    "\t" + "RegelTag=RELATIE" +

                    "\t" + "B-EboVolgNr" +
                    "\t" + "B-BOT" +
                    "\t" + "B-BoVolgNr" +
                    "\t" + "B-BoId" +
                    "\t" + "B-EboInBoNr" +

                    "\t" + "O-EboVolgNr" +
                    "\t" + "O-BOT" +
                    "\t" + "O-BoVolgNr" +
                    "\t" + "O-BoId" +
                    "\t" + "O-EboInBoNr" +
                    "\t" + "HotCold";

                // Passes true where MaakZoekDump passes the row's hot flag, along with the hot
                // writer, so the header is handled like a hot row.
                ZoekDumpStreamWriters.Writeline(s, ZoekDumpStreamWriters.SwRelaties, /*FlushDezeSw=*/true, ZoekDumpStreamWriters.SwHotRelaties);

                s = "SectieNr" +
                    "\t" + "RelatieVolgNr" +
                    "\t" + "OrInRelatieNr" +
                    "\t" + "RegelTag=OR" +

                    "\t" + "Default" +
                    "\t" + "Verplicht" +
                    "\t" + "ItemKlasse" +
                    "\t" + "ItemId" +
                    "\t" + "ItemNaam" +

                    "\t" + "BovenAoKlasse" +
                    "\t" + "BovenAoPop" +
                    "\t" + "BovenAoId" +
                    "\t" + "BovenAoNaam" +

                    "\t" + "KfboBot" +
                    "\t" + "KfboId" +
                    "\t" + "KfboNaam" +

                    "\t" + "FboBot" +
                    "\t" + "FboId" +
                    "\t" + "FboNaam";

                ZoekDumpStreamWriters.Writeline(s, ZoekDumpStreamWriters.SwRelaties, /*FlushDezeSw=*/true, ZoekDumpStreamWriters.SwHotRelaties);
            }
            else
            {
                s = "Source" +
                    "\t" + "Target" +
                    "\t" + "Type" +
                    "\t" + "Id" +
                    "\t" + "Label" +
                    "\t" + "Weight";
                ZoekDumpStreamWriters.Writeline(s, ZoekDumpStreamWriters.SwTakken, /*FlushDezeSw=*/true, ZoekDumpStreamWriters.SwHotTakken);
            }
        }

        /// <summary>
        /// RelatieInfoBijEbo sends rows to the Ebo writers instead of the relation writers and
        /// turns off the edge row. With ToonVolgNummers, elements are numbered through the two
        /// dictionaries, whose indexer throws KeyNotFoundException for a missing Id. Without it, an
        /// element shows as BoId.EboNr.
        /// </summary>
        internal void MaakZoekDump(int FiatVolgNr, bool RelatieInfoBijEbo, Dictionary<Guid, int> EboNrHash, Dictionary<Guid, int> BoNrHash,
            bool ErZijnHotEbos, DhDbMemDbpZoekSessie.DhDbZoekDumpStreamWriters ZoekDumpStreamWriters)
        {
            string s;
            bool ToonVolgNummers = DhDbZoekApi.iDhDbZoekDeelOpdracht.ToonVolgNummersInZoekDump;
            bool MaakOokKnoopEnTakFilesVoorGeformatteerdeTekstOutput = (!RelatieInfoBijEbo &&
                DhDbZoekApi.iDhDbZoekDeelOpdracht.MaakOokKnoopEnTakFilesBijZoekDump);
            StreamWriter swRel, swHotRel;

            if (RelatieInfoBijEbo)
            {
                swRel = ZoekDumpStreamWriters.SwEbos;
                swHotRel = ZoekDumpStreamWriters.SwHotEbos;
            }
            else
            {
                swRel = ZoekDumpStreamWriters.SwRelaties;
                swHotRel = ZoekDumpStreamWriters.SwHotRelaties;
            }

            DhDbZkEboRec OnderEbo = (DhDbZkEboRec)OwnerOnderEbo.Owner;
            bool ErIsOndereboHot = ErZijnHotEbos && OnderEbo.IsHot;
            string OndereboNrStr;
            if (ToonVolgNummers)
            {
                OndereboNrStr = (EboNrHash[OnderEbo.Id]).ToString();
            }
            else
            {
                // For example, BoRec.Id 42 and EboNr 3 give "42.3".
                OndereboNrStr = OnderEbo.ZkBoRec.BoRec.Id.ToString() + "." + OnderEbo.EboNr.ToString();
            }

            int EboNr = -1;
            string BoverEboNrHotColdAndBoalleenEboRefStr;
            string BoverEboKlasseStr;
            bool isBoverEboHot;
            // The upper element may be missing. The link then takes hotness from ErZijnHotEbos
            // alone, the edge source becomes 0 and the five upper columns are filled with "0" and
            // "quatano".
            DhDbZkEboRec BovenEbo = (DhDbZkEboRec)OwnerBovenEbo.Owner;
            if (BovenEbo == null)
            {
                isBoverEboHot = ErZijnHotEbos;
                EboNr = 0;
                BoverEboKlasseStr = "quatano";
                BoverEboNrHotColdAndBoalleenEboRefStr = "0" + "\t" + "quatano" + "\t" + "quatano" + "\t" + "quatano" + "\t" + "quatano" + "\t";
            }
            else
            {
                isBoverEboHot = ErZijnHotEbos && BovenEbo.IsHot;
                BoverEboKlasseStr = BovenEbo.ZkBoRec.KlasseEnum.ToString();

                string BoverEboNrStr;
                // Stays null when sequence numbers are off. Concatenating null adds nothing, so
                // that column is empty.
                string BoverEboBoNrStr = null;
                if (ToonVolgNummers)
                {
                    EboNr = EboNrHash[BovenEbo.Id];
                    BoverEboNrStr = EboNr.ToString();
                    BoverEboBoNrStr = BoNrHash[BovenEbo.ZkBoRec.BoRec.Id].ToString();
                }
                else
                {
                    BoverEboNrStr = BovenEbo.ZkBoRec.BoRec.Id.ToString() + "." + BovenEbo.EboNr.ToString();
                }

                // Five values, each followed by a tab, so the lower element's number can be
                // appended directly after this string.
                BoverEboNrHotColdAndBoalleenEboRefStr = BoverEboNrStr + "\t" + BoverEboKlasseStr +
                    "\t" + BoverEboBoNrStr + "\t" + BovenEbo.ZkBoRec.BoRec.Id.ToString() + "\t" + BovenEbo.EboNr.ToString() + "\t";
            }

            // Requires both ends to be hot. Only the edge row uses this strict test.
            bool ErIsHotRelatie = isBoverEboHot && ErIsOndereboHot;
            bool ErIsEenHotRelatie;
            if (BovenEbo == null)
            {
                // With no upper element, isBoverEboHot equals ErZijnHotEbos, so this gives the
                // same value as ErIsHotRelatie.
                ErIsEenHotRelatie = ErIsOndereboHot;
            }
            else
            {
                // Widens the test for RELATIE and OR rows. For example, a hot upper end and a
                // non-hot lower end count as hot when ToonBijHotrelatiesOokHot2NietHot is set.
                ErIsEenHotRelatie = ErIsHotRelatie ||
                    (isBoverEboHot && DhDbZoekApi.iDhDbZoekDeelOpdracht.ToonBijHotrelatiesOokHot2NietHot) ||
                    (ErIsOndereboHot && DhDbZoekApi.iDhDbZoekDeelOpdracht.ToonBijHotrelatiesOokNietHot2Hot);
            }

            // Stays null without sequence numbers, which leaves the record-number column and the
            // edge Id empty.
            string FiatVolgNrStr = null;
            if (ToonVolgNummers)
            {
                FiatVolgNrStr = FiatVolgNr.ToString();
            }

            string OndereboKlasseStr = OnderEbo.ZkBoRec.KlasseEnum.ToString();
            // Uses this record's string, which combines the upper and lower hot/cold codes. When
            // there are no hot elements it returns null and the column stays empty.
            string OndereboHotColdFromRelationString = GeefHotColdString(ErZijnHotEbos);
            string OndereboBoNrStr = null;
            if (ToonVolgNummers)
            {
                OndereboBoNrStr = BoNrHash[OnderEbo.ZkBoRec.BoRec.Id].ToString();
            }

            s = "3" + "\t"; // SectieNr (als eerste kolom i.v.m.sorteren)
            // The RELATIE row is numbered 0, whereas OR rows use numbers from 1 for the same
            // record.
            s +=
                FiatVolgNrStr +
                "\t" + "0" +
                "\t" + "RELATIE" +
                "\t" + BoverEboNrHotColdAndBoalleenEboRefStr +
                OndereboNrStr +
                "\t" + OndereboKlasseStr +
                "\t" + OndereboBoNrStr +
                "\t" + OnderEbo.ZkBoRec.BoRec.Id.ToString() +
                "\t" + OnderEbo.EboNr.ToString() +
                "\t" + OndereboHotColdFromRelationString;
            ZoekDumpStreamWriters.Writeline(s, swRel, ErIsEenHotRelatie, swHotRel);

            if (MaakOokKnoopEnTakFilesVoorGeformatteerdeTekstOutput)
            {
                char OpbouwVerplichtChar = GeefOpbouwVerplichtChar();

                // For example, record number 7 with only mandatory entries gives the label
                // "FIAT-7+". An empty set adds '#'.
                s = "FIAT-" + FiatVolgNrStr + OpbouwVerplichtChar;

                string TakWeightStr;
                string TakTypeStr;
                // Ends of the same class give a directed edge of weight 2, different classes an
                // undirected edge of weight 1. With no upper element the class is "quatano", so such
                // an edge is always undirected.
                if (BoverEboKlasseStr == OndereboKlasseStr)
                {
                    TakWeightStr = "2";
                    TakTypeStr = "Directed";
                }
                else
                {
                    TakWeightStr = "1";
                    TakTypeStr = "Undirected";
                }
                // The source is EboNr: the upper element's sequence number, 0 when there is no
                // upper element, and -1 when there is one but sequence numbers are off. The target
                // is the lower element's number string.
                s = (EboNr.ToString() + "\t" + OndereboNrStr +
                    "\t" + TakTypeStr + "\t" + FiatVolgNrStr +
                    "\t" + s +
                    "\t" + TakWeightStr);
                ZoekDumpStreamWriters.Writeline(s, ZoekDumpStreamWriters.SwTakken, ErIsHotRelatie, ZoekDumpStreamWriters.SwHotTakken);
            }

            for (int i = 0; i < OrSet.Count; i++)
            {
                // OR rows are numbered from 1, matching OrInRelatieNr in the header.
                int OrNr = i + 1;
                AldeRenOpbouwRelatieRec Or = OrSet.ElementRow[i];

                s = "3" + "\t" + FiatVolgNrStr + "\t" + OrNr.ToString() + "\t" + "OR" + "\t";
                if (Or == null)
                {
                    // A null entry writes only the four leading columns and skips all item data.
                    s = s + "VirtueleOrVanAbstract";
                    ZoekDumpStreamWriters.Writeline(s, swRel, ErIsEenHotRelatie, swHotRel);
                    continue;
                }

                char DefaultChar = Or.IsDefault ? 'J' : 'N';

                DhDbOpbouwItemRelatieRec Oir = (DhDbOpbouwItemRelatieRec)Or.QHoortBijOpbouwItemRelatie.QHead.Data;
                // Uses the same bit 0 test as GeefOpbouwVerplichtChar.
                char VerplichtChar = (Oir.OirVlaggen & 1) != 0 ? 'J' : 'N';

                DhDbItemRec OrItem = (DhDbItemRec)Oir.QHoortBijItem.QHead.Data;
                DhDbKlasseRec OrItemKlasse = OrItem.HoortBijKlasse;

                string OrItemNaamStr = null;
                if (OrItem.Naam != null)
                {
                    OrItemNaamStr = "[" + OrItem.Naam + "]";
                }

                DhDbAlgObjectRec OrBovenAoRec = (DhDbAlgObjectRec)Oir.QHoortBijBovenObject.QHead.Data;
                DhDbKlasseRec OrBovenAoKlasse = OrBovenAoRec.GeefKlasseRec();

                string OrBovenAoNaamStr = null;
                if (OrBovenAoRec.Naam != null)
                {
                    OrBovenAoNaamStr = "[" + OrBovenAoRec.Naam + "]";
                }

                DhDbAlgObjectRec OrOnderBouwAoRec = (DhDbAlgObjectRec)Or.QHoortBijOnderBouwobject.QHead.Data;
                string FboKlasseNaamStr, KfboKlasseNaamStr;

                DhDbAlgObjectRec Kfbo = null;
                DhDbAlgObjectRec Fbo = null;

                // A KnijpFilterBouwobject fills the Kfbo columns, and the object behind it fills
                // the Fbo columns only if it is a FilterBouwobject. A plain FilterBouwobject fills
                // only the Fbo columns. Any other type leaves both groups empty.
                if (OrOnderBouwAoRec.AlgObjectType == DhDbAlgObjectType.KnijpFilterBouwobject)
                {
                    Kfbo = OrOnderBouwAoRec;
                    DhDbAlgObjectRec Fbo0 = (DhDbAlgObjectRec)Kfbo.QHoortBijKnijpObject.QHead.Data;
                    if (Fbo0.AlgObjectType == DhDbAlgObjectType.FilterBouwobject)
                    {
                        Fbo = Fbo0;
                    }
                }
                else if (OrOnderBouwAoRec.AlgObjectType == DhDbAlgObjectType.FilterBouwobject)
                {
                    Fbo = OrOnderBouwAoRec;
                }

                if (Kfbo != null)
                {
                    DhDbKlasseRec KfboKlasse = Kfbo.GeefKlasseRec();

                    string KfboNaamStr = null;
                    if (Kfbo.Naam != null)
                    {
                        KfboNaamStr = "[" + Kfbo.Naam + "]";
                    }

                    KfboKlasseNaamStr = KfboKlasse.KlasseBasisRec.KlasseEnum.ToString() +
                        "\t" + Kfbo.Id.ToString() + "\t" + KfboNaamStr;
                }
                else
                {
                    // Two tabs form three empty fields, keeping the Kfbo columns aligned with the
                    // header.
                    KfboKlasseNaamStr = "\t" + "\t";
                }

                if (Fbo != null)
                {
                    DhDbKlasseRec FboKlasse = Fbo.GeefKlasseRec();

                    string FboNaamStr = null;
                    if (Fbo.Naam != null)
                    {
                        FboNaamStr = "[" + Fbo.Naam + "]";
                    }

                    FboKlasseNaamStr = FboKlasse.KlasseBasisRec.KlasseEnum.ToString() +
                        "\t" + Fbo.Id.ToString() + "\t" + FboNaamStr;
                }
                else
                {
                    FboKlasseNaamStr = "\t" + "\t";
                }

                // The column order follows the OR header in MaakZoekDumpKopRegels: Default,
                // Verplicht, then item, BovenAo, Kfbo and Fbo groups.
                s +=
                    DefaultChar + "\t" + VerplichtChar +
                    "\t" + OrItemKlasse.KlasseBasisRec.KlasseEnum.ToString() + "\t" + OrItem.Id.ToString() + "\t" + OrItemNaamStr +

                    "\t" + OrBovenAoKlasse.KlasseBasisRec.KlasseEnum.ToString() + "\t" + OrBovenAoRec.Populariteit.ToString() +
                    "\t" + OrBovenAoRec.Id.ToString() + "\t" + OrBovenAoNaamStr +

                    "\t" + KfboKlasseNaamStr +

                    "\t" + FboKlasseNaamStr;

                ZoekDumpStreamWriters.Writeline(s, swRel, ErIsEenHotRelatie, swHotRel);
            }
        }

        /// <summary>
        /// Orders first by upper element, using the variant that accepts null owners. Only on a tie
        /// does it compare lower elements, which are passed to the variant without null handling.
        /// </summary>
        internal static int CompareFiatsOpBovenEboEnOnderEbo(AldeRenZkFiatRec Fiat1, AldeRenZkFiatRec Fiat2)
        {
            DhDbZkEboRec Ebo1a = (DhDbZkEboRec)Fiat1.OwnerBovenEbo.Owner;
            DhDbZkEboRec Ebo2a = (DhDbZkEboRec)Fiat2.OwnerBovenEbo.Owner;

            int CompareResult = DhDbZkEboRec.CompareEbosOpBotEnBoIdEnEboNrInclNulls(Ebo1a, Ebo2a);
            if (CompareResult == 0)
            {
                DhDbZkEboRec Ebo1b = (DhDbZkEboRec)Fiat1.OwnerOnderEbo.Owner;
                DhDbZkEboRec Ebo2b = (DhDbZkEboRec)Fiat2.OwnerOnderEbo.Owner;
                CompareResult = DhDbZkEboRec.CompareEbosOpBotEnBoIdEnEboNr(Ebo1b, Ebo2b);
            }
            return CompareResult;
        }

        /// <summary>
        /// Mirror of the previous comparer: lower elements decide first, and the null-tolerant
        /// comparison is used only for the upper elements.
        /// </summary>
        internal static int CompareFiatsOpOnderEboEnBovenEbo(AldeRenZkFiatRec Fiat1, AldeRenZkFiatRec Fiat2)
        {
            {
                DhDbZkEboRec Ebo1 = (DhDbZkEboRec)Fiat1.OwnerOnderEbo.Owner;
                DhDbZkEboRec Ebo2 = (DhDbZkEboRec)Fiat2.OwnerOnderEbo.Owner;

                int CompareResult = DhDbZkEboRec.CompareEbosOpBotEnBoIdEnEboNr(Ebo1, Ebo2);
                if (CompareResult != 0)
                {
                    return CompareResult;
                }
            }

            {
                DhDbZkEboRec Ebo1 = (DhDbZkEboRec)Fiat1.OwnerBovenEbo.Owner;
                DhDbZkEboRec Ebo2 = (DhDbZkEboRec)Fiat2.OwnerBovenEbo.Owner;

                int CompareResult = DhDbZkEboRec.CompareEbosOpBotEnBoIdEnEboNrInclNulls(Ebo1, Ebo2);
                return CompareResult;
            }
        }

        /// <summary>
        /// Returns null when ErZijnHotEbos is false. Otherwise it returns the upper element's code,
        /// or "X" if that element is missing, followed by the lower element's code.
        /// </summary>
        internal string GeefHotColdString(bool ErZijnHotEbos)
        {
            string HotColdString = null;
            if (ErZijnHotEbos)
            {
                DhDbZkEboRec BovenEbo = (DhDbZkEboRec)OwnerBovenEbo.Owner;
                if (BovenEbo == null)
                {
                    HotColdString = "X";
                }
                else
                {
                    HotColdString = BovenEbo.GeefHotColdString(ErZijnHotEbos);
                }
                DhDbZkEboRec OnderEbo = (DhDbZkEboRec)OwnerOnderEbo.Owner;
                HotColdString += OnderEbo.GeefHotColdString(ErZijnHotEbos);
            }
            return HotColdString;
        }
    }
}
