/*
 * Holds the search state for one EBO of a BO: its ZK-BO record, its EBO number, two R1N1 member
 * sets of fiat records leading to the EBOs above (BovenFiatSet) and below (OnderFiatSet), a 16-bit
 * Mark of flag bits, and the shortest distances up and down to a BRON. The member sets are set and
 * read through the iDhDbR1N1Owner methods with interface numbers 501 and 502. Recursive walks over
 * these sets spread hot marks and compute nesting levels among EBOs of the same BOT. The dump
 * methods turn each EBO, its deelobjects and its neighbours into tab-separated lines, reading
 * lookup tables that the caller must already have filled for every EBO that can appear as a
 * neighbour.
 */
using DorviNo;
using static DorviNo.AldeRenDubbelLinkedList;
using static DorviNo.DhDbRelaties;
using System;
using System.Collections.Generic;

namespace DhDbData.MemoryDb
{
    /// <summary>
    /// Record met informatie over een EBO van het bestaansobject in het zoekkanddiatenoverzicht.
    /// </summary>
    class DhDbZkEboRec : AldeRenElementRec, iDhDbR1N1Owner
    {
        /// <summary>
        /// Field separator for every dump line built below. C# concatenates a null string operand
        /// as empty, so a null field still keeps its column and the column count stays fixed.
        /// </summary>
        private const char TAB = '\t';
        /// <summary>
        /// Joins the BO id and the EBO number in the dump key when sequence numbers are switched
        /// off, giving for example "&lt;bo-guid&gt;.3" for EboNr 3.
        /// </summary>
        internal const char SEP_BOID_EBONR = '.';
        
        internal const byte AFSTAND_MAX = 10;  // Afstanden> 10 worden gelijk 10 gemaakt.
        /// <summary>
        /// 255 is the largest byte value, so an undefined distance never wins the minimum in
        /// GeefResultaatAfstandTotBron against a defined one.
        /// </summary>
        internal const byte AFSTAND_UNDEFINED = 255;
        /// <summary>
        /// Sentinel added to the neighbour list for a BovenFiat that has no owning EBO.
        /// MaakEboRelatiePrintSting prints it as BRON instead of unpacking it.
        /// </summary>
        private const UInt64 BRON_BIJ_OPBOUWZOEKEN = 0;

        /// <summary>
        /// A new Guid is made in the constructor, and that Guid is the key into EboNrHash and
        /// EboNestingHash.
        /// </summary>
        internal Guid Id;  // Het EBO id
        /// <summary>
        /// Its KlasseEnum is this EBO's BOT, and its BoRec supplies the BO id, name, popularity and
        /// deelobjects used in the dump.
        /// </summary>
        internal DhDbZkBoRec ZkBoRec;  // Het bijbehorende ZK-BO.
        /// <summary>
        /// Together with the BOT and the BO id, this number orders EBOs in
        /// CompareEbosOpBotEnBoIdEnEboNr and selects the deelobjects through GeefEboBijEboNr.
        /// </summary>
        internal UInt16 EboNr;  // Het EBO item volgnummer.
        /// <summary>
        /// Every MemberRow entry is cast to AldeRenZkFiatRec, and the owner of its OwnerOnderEbo is
        /// the EBO one step down, or null.
        /// </summary>
        internal sDhDbR1N1MemberSet OnderFiatSet;  // De element-vorigfiat set hoort bij Dit ebo.
        /// <summary>
        /// Every MemberRow entry is cast to AldeRenZkFiatRec, and the owner of its OwnerBovenEbo is
        /// the EBO one step up. A null owner is dumped as BRON.
        /// </summary>
        internal sDhDbR1N1MemberSet BovenFiatSet;  // De logische fiat set hoort bij Dit Ebo.
        /// <summary>
        /// Changed through Markeer and OnMarkeer, also by the recursive walks. IsHot and
        /// GeefHotColdType read only the two top bits.
        /// </summary>
        internal UInt16 Mark;  // Bit waarden  zie M_xxx
        internal sDhDbItemRecMetAantal[] VerplichteOpbouwItemAdmin;
        internal byte AfstandDown = AFSTAND_UNDEFINED; // Minimale afstand to BRON via OnderFiat-sets, AFSTAND_UNDEFINED indien nog niet bepaald.
        internal byte AfstandUp = AFSTAND_UNDEFINED; // Minimale afstand to BRON via BovenFiat-sets, AFSTAND_UNDEFINED indien nog niet bepaald.

        /// <summary>
        /// Element uit verzameling resultaat gesorteerd oplopend op BO populariteit, EBO volgnummer van het bestaansobject..
        /// </summary>
        internal static AldeRenManagerRec ZkEboKandidaatListREUSE = new AldeRenManagerRec(true);

        /// <summary>
        /// Elementen uit verzameling de totale set van EBOS beneden een EBO, geordend op BO populariteit, EBO volgnummer van het bestaansobject..
        /// </summary>
        internal static AldeRenManagerRec ZkEboFamilieDownListREUSE = new AldeRenManagerRec(true);

        /// <summary>
        /// Elementen uit verzameling van EBOS die de actieve passieve bron-EBOS bevat.
        /// </summary>
        internal static AldeRenManagerRec ZkEboPassieveBronListREUSE = new AldeRenManagerRec(false);

        /// <summary>
        /// EBO bij een verplichte relatie waarvan de oprelatie van de EBO onbekend is; het hoort bij het
        /// dummy-BO van het opbouw-zoeken (DhDbZkBoRec.OpbouwZoekenDummyZkBoRec).
        /// </summary>
        internal static DhDbZkEboRec OpbouwZoekenDummyZkEboRec = new DhDbZkEboRec(DhDbZkBoRec.OpbouwZoekenDummyZkBoRec, 0);

        /// <summary>
        /// Each record gets a new Guid, so two records for the same BO and EboNr still have
        /// different Ids. The distances start at AFSTAND_UNDEFINED through the field initialisers,
        /// and Mark starts at 0.
        /// </summary>
        internal DhDbZkEboRec(DhDbZkBoRec ZkBoRec, UInt16 EboNr)
        {
            this.ZkBoRec = ZkBoRec;
            this.EboNr = EboNr;
            Id = Guid.NewGuid();
        }


        /// <summary>
        /// Sets the given bits with OR and leaves all others alone. For example, Mark 0x0002 after
        /// Markeer(0x0001) becomes 0x0003, and calling it again changes nothing.
        /// </summary>
        internal void Markeer(UInt16 Mark)
        {
            this.Mark |= Mark;
        }

        /// <summary>
        /// Clears exactly the bits in Mask. For example, Mark 0x0003 after OnMarkeer(0x0001)
        /// becomes 0x0002. The cast is needed because ~ on a UInt16 yields an int.
        /// </summary>
        internal void OnMarkeer(UInt16 Mask)
        {
            this.Mark &= (UInt16)~Mask;
        }

        /// <summary>
        /// The two interface numbers below lie one and two above this offset. They tell the R1N1
        /// owner methods which of the two member sets is meant.
        /// </summary>
        private const int INTERFACE_NR_OFFSET = 500;
        internal const int IF_EBO_ONDERFIAT_IFNR = 501;
        internal const int IF_EBO_BOVENFIAT_IFNR = 502;
        #region iDhDbR1N1Owner Interface


        /// <summary>
        /// Stores the handed-over set under the interface number. Any number other than 501 or 502
        /// only fails the assert and leaves both sets unchanged.
        /// </summary>
        public void SetMemberSet(int InterfaceNr, sDhDbR1N1MemberSet MemberSet)
        {
            if (InterfaceNr == IF_EBO_ONDERFIAT_IFNR)
            {
                this.OnderFiatSet = MemberSet;
                return;
            }

            if (InterfaceNr == IF_EBO_BOVENFIAT_IFNR)
            {
                this.BovenFiatSet = MemberSet;
                return;
            }

            DhDbLog.LogAssert(false, "ZKENCLZER_STMMBRST_IFNR");
        }

        /// <summary>
        /// Both sets share one ResizeInfo from DhDbMemDbpGlobals. It is assigned before the checks,
        /// so the out parameter is set on every path, including the assert path.
        /// </summary>
        public sDhDbR1N1MemberSet GetMemberSet(int InterfaceNr,
                                               out DhDbRResizeInfo ResizeInfo)
        {
            ResizeInfo = DhDbMemDbpGlobals.ZkEboZkFiatMemberSetResizeInfo;

            if (InterfaceNr == IF_EBO_ONDERFIAT_IFNR)
            {
                return this.OnderFiatSet;
            }

            if (InterfaceNr == IF_EBO_BOVENFIAT_IFNR)
            {
                return this.BovenFiatSet;
            }

            // For an unknown interface number the assert fires and OnderFiatSet is returned, so
            // the caller still gets a set.
            DhDbLog.LogAssert(false, "ZKENCLZER_GTMMBRST_IFNR");
            return this.OnderFiatSet;
        }
        #endregion

        /// <summary>
        /// Geeft de kleinste van de afstanden tot de bron via OnderFiats en BovenFiats.
        /// </summary>
        internal byte GeefResultaatAfstandTotBron()
        {
            byte Afstand;
            // On a tie AfstandDown is taken. For example, AfstandDown 3 with AfstandUp 255 gives
            // 3, and both still at 255 gives 255, meaning neither distance has been determined
            // yet.
            if (this.AfstandDown <= this.AfstandUp)
            {
                Afstand = this.AfstandDown;
            }
            else
            {
                Afstand = this.AfstandUp;
            }
            return Afstand;
        }

        /// <summary>
        /// BO is BRON.
        /// </summary>
        internal const UInt16 M_IS_BRON = 0x0001;

        /// <summary>
        /// Het BO is een actief object langs OnderFiats, aangegeven in zoekopdracht voor de bron-Bo. 
        /// </summary>
        internal const UInt16 M_DOWN_ACTIEF = 0x0002;

        /// <summary>
        /// Het BO is actief langs OnderFiats of is BRON. 
        /// </summary>
        internal const UInt16 M_DOWN_ACTIEF_OR_IS_BRON = M_DOWN_ACTIEF | M_IS_BRON;

        /// <summary>
        /// Het EBO is een actief object langs BovenFiats, aangegeven in zoekopdracht voor de bron-Bo. 
        /// </summary>
        internal const UInt16 M_UP_ACTIEF = 0x0004;

        /// <summary>
        /// Het BO is actief langs OnderFiats of BovenFiats, of is BRON. 
        /// </summary>
        internal const UInt16 M_DOWN_OR_UP_ACTIEF_OR_IS_BRON = M_UP_ACTIEF | M_IS_BRON | M_DOWN_ACTIEF;
        
        /// <summary>
        /// BO is BRON of is OER-BRON.
        /// </summary>
        internal const UInt16 M_IS_BRON_OR_IS_OERBRON = M_IS_BRON | M_IS_OERBRON;

        /// <summary>
        /// Het EBO is een oerbron voor dit object.
        /// </summary>
        internal const UInt16 M_IS_OERBRON = 0x0008;

        /// <summary>
        /// De basis voor het het opbouwzoeken, de EBO voor de verplichte relatie.
        /// </summary>
        internal const UInt16 M_BASIS_EBO_VAN_OPBOUWZOEKEN = 0x0010;

        /// <summary>
        /// De basis voor het het opbouwzoeken, de EBO voor de verplichte relatie of is een oer-bron.
        /// </summary>
        internal const UInt16 M_BASIS_EBO_VAN_OPBOUWZOEKEN_OR_IS_OERBRON = M_BASIS_EBO_VAN_OPBOUWZOEKEN | M_IS_OERBRON;

        /// <summary>
        /// Het EBO is van een fabrikant.
        /// </summary>
        internal const UInt16 M_IS_VAN_FABRIKANT = 0x0020;

        /// <summary>
        /// Tijdelijk: Het Ebo hoort bij de BovenEbo.
        /// </summary>
        internal const UInt16 M_HOORT_BIJ_BOVENEBO = 0x0040;

        /// <summary>
        /// Tijdelijk: Het Ebo hoort bij de OnderEbo.
        /// </summary>
        internal const UInt16 M_HOORT_BIJ_ONDEREBO = 0x0080;

        /// <summary>
        /// Het Ebo zit in het deelresultaat.
        /// </summary>
        internal const UInt16 M_IN_DEELRESULTAATSET = 0x0100;

        /// <summary>
        /// Markering voor testdoeleinden.
        /// </summary>
        internal const UInt16 M_TEST = 0x0200;

        /// <summary>
        /// EBO als BovenEbo bij een deleted PROD-BO ie na het opbouwzoeken is verdwenen uit de DB.
        /// </summary>
        internal const UInt16 M_BOVENBUUR_VAN_DELETED_PROD_EBO = 0x0400;

        /// <summary>
        /// EBO als OnderEbo bij een deleted PROD-BO ie na het opbouwzoeken is verdwenen uit de DB.
        /// </summary>
        internal const UInt16 M_ONDERBUUR_VAN_DELETED_PROD_EBO = 0x0800;

        /// <summary>
        /// EBO als buur van een deleted BED-EBO ie na het opbouwzoeken is verdwenen uit de DB.
        /// </summary>
        internal const UInt16 M_BUUR_VAN_DELETED_BED_EBO = 0x1000;

        /// <summary>
        /// EBO of BO in de database, ie te deleten na het opbouwzoeken.
        /// </summary>
        internal const UInt16 M_TE_DELETEN = 0x2000;

        /// <summary>
        /// EBO of BO in de database, ie te deleten na het opbouwzoeken, of is BRON.
        /// </summary>
        internal const UInt16 M_TE_DELETEN_OR_IS_BRON = M_TE_DELETEN | M_IS_BRON;

        /// <summary>
        /// Markering voor uitzoeken versterkende cirkels in combi met M_ZOEKDUMP_HOT_DOWN.
        /// </summary>
        internal const UInt16 M_ZOEKDUMP_HOT_UP = 0x4000;

        /// <summary>
        /// Markering voor uitzoeken versterkende cirkels in combi met M_ZOEKDUMP_HOT_UP.
        /// </summary>
        internal const UInt16 M_ZOEKDUMP_HOT_DOWN = 0x8000;

        /// <summary>
        /// Masker voor Zoekdump-hotcold doeleinden.
        /// </summary>
        internal const UInt16 M_ZOEKDUMP_HOT_MASK = M_ZOEKDUMP_HOT_UP | M_ZOEKDUMP_HOT_DOWN;

        /// <summary>
        /// Masker voor deleted buur EBOsmarkeringen.
        /// </summary>
        internal const UInt16 M_DELETED_BUUR = M_BUUR_VAN_DELETED_BED_EBO | M_BOVENBUUR_VAN_DELETED_PROD_EBO | M_ONDERBUUR_VAN_DELETED_PROD_EBO;

        /// <summary>
        /// Maakt koptregels voor het zoekdumpbestand.
        /// </summary>
        internal static void MaakZoekDumpKopRegels(DhDbMemDbpZoekSessie.DhDbZoekDumpStreamWriters ZoekDumpStreamWriters,
                                                   Boolean BegonnenMetOpbouwZoeken)
        {
            // Writes the headers for the EBO lines, the DO lines and the knopen file. The EBO
            // header has the same 23 columns, in the same order, as the EBO line that MaakZoekDump
            // writes. Every header passes true as the hot flag, whereas data lines pass the EBO's
            // own hot state.
            string Regel = "SectieNr\tEboVolgNr\tDoInEboNr=0\tRegelTag=EBO\tBot\tEboId\tBoVolgNr\tBoId\tEboNrInBo\tAfstUp\tAfstDn\t#BovenEbo\t#OnderEbo\tOerbron\tBron\tDownActief\tUpActief\tHotCold\tNestingNivo\tFabrikantInfo\tBoPop\tBoAoType\tBoNaam";
            ZoekDumpStreamWriters.Writeline(Regel, ZoekDumpStreamWriters.SwEbos, true, ZoekDumpStreamWriters.SwHotEbos);

            Regel = "SectieNr\tEboVolgNr\tDoInEboNr\tRegelTag=DO\tDot\tDoId\tDoPop\tDoNaam";
            ZoekDumpStreamWriters.Writeline(Regel, ZoekDumpStreamWriters.SwEbos, true, ZoekDumpStreamWriters.SwHotEbos);

            Regel = "Id\tLabel\tBot\tBotEnType\tNestingNivo\tInfo";
            ZoekDumpStreamWriters.Writeline(Regel, ZoekDumpStreamWriters.SwKnopen, true, ZoekDumpStreamWriters.SwHotKnopen);

            // The extra knoop with id 0 stands for the build-search source.
            // MaakZoekDumpVoorOpbouwZoekenBron writes its pseudo EBO with the same number 0.
            if (BegonnenMetOpbouwZoeken)
            {
                Regel = "0\tOPBOUW-BRON\tquatano\tOPBOUW-BRON\tx\tOPBOUW-BRON";  
                ZoekDumpStreamWriters.Writeline(Regel, ZoekDumpStreamWriters.SwKnopen, true, ZoekDumpStreamWriters.SwHotKnopen);
            }
        }

        /// <summary>
        /// Maakt zoekresultaat dump bij ZkEboRec. BoDoRecRowREUSE ~ ZkBoRecRowREUSE inhoudt het deelobject rijtje van Bo.
        /// </summary>
        internal void MaakZoekDump(Int32 ZkEboVolgNr,
                                   DhDbAlgObjectRec[] EboDoRecRowREUSE,
                                   Dictionary<Guid, Int32> EboNrHash,
                                   Dictionary<Guid, Int32> BoNrHash,
                                   DhDbKlasseEnum[] BotVanEboNr,
                                   String[] AfstandVanEboNr,
                                   String[] NestingVanEboNr,
                                   eDhDbHotColdType[] HotColdTypeVanEboNr,
                                   List<UInt64> BuurEboNrListREUSE,
                                   Dictionary<Guid, DhDbEboNestingInfo> EboNestingHash,
                                   String ProdBotSetBijBedEboExtensieStr,
                                   Boolean ErZijnHotEbos,
                                   DhDbMemDbpZoekSessie.DhDbZoekDumpStreamWriters ZoekDumpStreamWriters)
        {
            // Each flag bit of Mark becomes a J or N column in the EBO line.
            Char IndicatorBron = (this.Mark & M_IS_BRON) == 0 ? 'N' : 'J';
            Char IndicatorOerbron = (this.Mark & M_IS_OERBRON) == 0 ? 'N' : 'J';
            Char IndicatorActiefDown = (this.Mark & M_DOWN_ACTIEF) == 0 ? 'N' : 'J';
            Char IndicatorActiefUp = (this.Mark & M_UP_ACTIEF) == 0 ? 'N' : 'J';
            // An EBO only counts as hot while hot EBOs exist at all. This value is the hot flag
            // that every Writeline call below receives for this EBO and its DO and relation lines.
            Boolean ThisEboIsHot = ErZijnHotEbos && this.IsHot;
            Int32 BoVolgNr = -1;
            // Without sequence numbers BoVolgNr stays -1, so the BO-number column is empty while
            // the takken label below shows -1. With sequence numbers, BoNrHash must hold this BO's
            // id, or the lookup throws KeyNotFoundException.
            if (DhDbZoekApi.iDhDbZoekDeelOpdracht.ToonVolgNummersInZoekDump)
            {
                BoVolgNr = BoNrHash[this.ZkBoRec.BoRec.Id];
            }
            // Called before the loops below, which read EboDoRecRowREUSE at indices 0 up to
            // DeelobjectItemRelatieRow.Length - 1. The array must therefore be at least that long.
            this.ZkBoRec.BoRec.GeefEboBijEboNr(this.EboNr, EboDoRecRowREUSE);
            String ProductBotSetBijEben;
            // A BEDELING EBO must be a DhDbZkBedEboRec, or the cast throws. Its column lists the
            // connected product BOTs followed by the caller's extension string. Any other BOT
            // shows the M_IS_VAN_FABRIKANT bit as J or N.
            if (this.ZkBoRec.KlasseEnum == DhDbKlasseEnum.BEDELING)
            {
                ProductBotSetBijEben = ((DhDbZkBedEboRec)this).VerbondenProductBots.NaarString() + ProdBotSetBijBedEboExtensieStr;
            }
            else
            {
                ProductBotSetBijEben = (this.Mark & M_IS_VAN_FABRIKANT) == 0 ? "N" : "J"; 
            }
            String BoAoTypeStr = this.ZkBoRec.BoRec.MaakAlgObjTypeStr();
            String BoNaamStr = null;
            // Names are wrapped in brackets. A null name leaves the last column empty.
            if (this.ZkBoRec.BoRec.Naam != null)
            {
                BoNaamStr = "[" + this.ZkBoRec.BoRec.Naam + "]";
            }

            String EboIdStr = null;
            if (DhDbZoekApi.iDhDbZoekDeelOpdracht.ToonEboIdsInZoekDump)
            {
                EboIdStr = this.Id.ToString();
            }

            // The EBO key is either the caller's sequence number or the BO id and EboNr joined by
            // SEP_BOID_EBONR. The same key starts the EBO, knoop, takken and DO lines, so those
            // lines can be joined on it.
            String EboNrStr;
            if (DhDbZoekApi.iDhDbZoekDeelOpdracht.ToonVolgNummersInZoekDump)
            {
                EboNrStr = ZkEboVolgNr.ToString();
            }
            else
            {
                EboNrStr = this.ZkBoRec.BoRec.Id.ToString() + SEP_BOID_EBONR + this.EboNr.ToString();
            }

            String BoVolgNrStr = null;
            if (BoVolgNr >= 0)
            {
                BoVolgNrStr = BoVolgNr.ToString();
            }

            String HotColdStr = GeefHotColdString(ErZijnHotEbos);

            String NestingStr;
            // Only TYPEN EBOs get a nesting level, and then EboNestingHash must hold this EBO's
            // Id. Every other case, and a missing hash, writes x.
            if (this.ZkBoRec.KlasseEnum == DhDbKlasseEnum.TYPEN && EboNestingHash != null)
            {
                NestingStr = EboNestingHash[this.Id].GeefResultNivoStr();
            }
            else
            {
                NestingStr = "x";
            }

            // The field order matches the EBO header from MaakZoekDumpKopRegels. Null strings,
            // such as EboIdStr with ids switched off, become empty columns.
            String Regel = "2" + TAB + EboNrStr + TAB + "0" + TAB + "EBO" + TAB + this.ZkBoRec.KlasseEnum.ToString() + TAB + EboIdStr + TAB + BoVolgNrStr + TAB + this.ZkBoRec.BoRec.Id.ToString() + TAB + this.EboNr.ToString() + TAB + this.AfstandUp.ToString() + TAB + this.AfstandDown.ToString() + TAB + this.BovenFiatSet.Count.ToString() + TAB + this.OnderFiatSet.Count.ToString() + TAB + IndicatorOerbron + TAB + IndicatorBron + TAB + IndicatorActiefDown + TAB + IndicatorActiefUp + TAB + HotColdStr + TAB + NestingStr + TAB + ProductBotSetBijEben + TAB + this.ZkBoRec.BoRec.Populariteit.ToString() + TAB + BoAoTypeStr + TAB + BoNaamStr;
            ZoekDumpStreamWriters.Writeline(Regel, ZoekDumpStreamWriters.SwEbos, ThisEboIsHot, ZoekDumpStreamWriters.SwHotEbos);

            // Knopen lines, and takken lines further down, are only written when their writer
            // exists.
            if (ZoekDumpStreamWriters.SwKnopen != null)
            {
                // Write node with label, used in GraphVizXL.
                String NodeLabel = this.ZkBoRec.KlasseEnum.ToString() + "-" + BoAoTypeStr + "{" + this.ZkBoRec.BoRec.Id.ToString() + "}" + this.EboNr.ToString();
                // Collects bracketed deelobject names, skipping null, empty and single-space
                // names. For example, names A, an empty name and B add "[A][B]" to the label.
                String DeelobjectItemNamenStr = null;
                for (Int32 i = 0; i < this.ZkBoRec.BoRec.DeelobjectItemRelatieRow.Length; i++)
                {
                    String DoItemNaamStr = EboDoRecRowREUSE[i].Naam;
                    if (DoItemNaamStr != null && DoItemNaamStr != String.Empty && DoItemNaamStr != " ")
                    {
                        DeelobjectItemNamenStr = DeelobjectItemNamenStr + "[" + DoItemNaamStr + "]";
                    }
                }
                NodeLabel = NodeLabel + DeelobjectItemNamenStr;

                // For example, key 12 of BOT TYPEN gives "EBO-12-TYPEN", followed by the nesting
                // string when the EBO has one.
                String KnoopId = "EBO-" + EboNrStr + "-" + this.ZkBoRec.KlasseEnum.ToString();
                if (NestingStr != "x")
                {
                    KnoopId += NestingStr;
                }

                String KnoopType = this.ZkBoRec.KlasseEnum.ToString() + "-EBO";

                // Six columns in the order of the knopen header: the key as Id, the knoop id as
                // Label, the BOT, the BOT-EBO type, the nesting level and the node label.
                Regel = EboNrStr + TAB + KnoopId + TAB + this.ZkBoRec.KlasseEnum.ToString() + TAB + KnoopType + TAB + NestingStr + TAB + NodeLabel;
                ZoekDumpStreamWriters.Writeline(Regel, ZoekDumpStreamWriters.SwKnopen, ThisEboIsHot, ZoekDumpStreamWriters.SwHotKnopen);
            }

            if (ZoekDumpStreamWriters.SwTakken != null)
            {
                // Each EBO gets one undirected edge from its BO label to its own label. The edge
                // and circle labels are the same text, and the last field is a fixed 3.
                String BoLabel = BoAoTypeStr + "-" + BoVolgNr.ToString();
                String EboLabel = this.ZkBoRec.KlasseEnum.ToString() + "-" + BoLabel + "-EBO-" + EboNrStr;
                String EboCirkelLabel = EboLabel;
                Regel = BoLabel + TAB + EboNrStr + TAB + "Undirected" + TAB + EboLabel + TAB + EboCirkelLabel + TAB + "3";
                ZoekDumpStreamWriters.Writeline(Regel, ZoekDumpStreamWriters.SwTakken, ThisEboIsHot, ZoekDumpStreamWriters.SwHotTakken);
            }

            // One DO line per deelobject, numbered from 1 in the third column, while the EBO line
            // itself carries 0 there.
            for (Int32 i = 0; i < this.ZkBoRec.BoRec.DeelobjectItemRelatieRow.Length; i++)
            {
                var DoInEboNr = i + 1;
                DhDbAlgObjectRec DoRec = EboDoRecRowREUSE[i];
                DhDbKlasseRec DoKlasseRec = DoRec.GeefKlasseRec();
                String DoNaamStr = null;
                if (DoRec.Naam != null)
                {
                    DoNaamStr = "[" + DoRec.Naam + "]";
                }
                // The eight columns of the DO header: section, EBO key, DO index, tag, the DO's
                // own BOT, its id, its popularity and its bracketed name.
                Regel = "2" + TAB + EboNrStr + TAB + DoInEboNr.ToString() + TAB + "DO" + TAB + DoKlasseRec.KlasseBasisRec.KlasseEnum.ToString() + TAB + DoRec.Id.ToString() + TAB + DoRec.Populariteit.ToString() + TAB + DoNaamStr;
                ZoekDumpStreamWriters.Writeline(Regel, ZoekDumpStreamWriters.SwEbos, ThisEboIsHot, ZoekDumpStreamWriters.SwHotEbos);
            }

            // With hot EBOs, tags 10 and 20 list only hot neighbours, and tags 11 and 21 list only
            // the others. Without hot EBOs, 10 and 20 list all neighbours, and 11 and 21 are not
            // written.
            if (DhDbZoekApi.iDhDbZoekDeelOpdracht.ToonRelatiesBijEbosKort)
            {
                this.PrintUpRelatiesBijEbosKort(EboNrStr, "2", "10", ErZijnHotEbos, ThisEboIsHot, true, EboNrHash, BotVanEboNr, AfstandVanEboNr, NestingVanEboNr, HotColdTypeVanEboNr, BuurEboNrListREUSE, ZoekDumpStreamWriters);
                if (ErZijnHotEbos)
                {
                    this.PrintUpRelatiesBijEbosKort(EboNrStr, "2", "11", ErZijnHotEbos, ThisEboIsHot, false, EboNrHash, BotVanEboNr, AfstandVanEboNr, NestingVanEboNr, HotColdTypeVanEboNr, BuurEboNrListREUSE, ZoekDumpStreamWriters);
                }
                this.PrintDownRelatiesBijEbosKort(EboNrStr, "2", "20", ErZijnHotEbos, ThisEboIsHot, true, EboNrHash, BotVanEboNr, AfstandVanEboNr, NestingVanEboNr, HotColdTypeVanEboNr, BuurEboNrListREUSE, ZoekDumpStreamWriters);
                if (ErZijnHotEbos)
                {
                    this.PrintDownRelatiesBijEbosKort(EboNrStr, "2", "21", ErZijnHotEbos, ThisEboIsHot, false, EboNrHash, BotVanEboNr, AfstandVanEboNr, NestingVanEboNr, HotColdTypeVanEboNr, BuurEboNrListREUSE, ZoekDumpStreamWriters);
                }
            }

            // The long form lets each fiat dump itself. BovenFiats are numbered from 100000 and
            // OnderFiats from 200000.
            if (DhDbZoekApi.iDhDbZoekDeelOpdracht.ToonRelatiesBijEbosLang)
            {
                for (Int32 i = 0; i < this.BovenFiatSet.Count; i++)
                {
                    ((AldeRenZkFiatRec)BovenFiatSet.MemberRow[i]).MaakZoekDump(100000 + i,
                                                                          true,
                                                                          EboNrHash,
                                                                          BoNrHash, 
                                                                          ErZijnHotEbos,
                                                                          ZoekDumpStreamWriters);
                }

                for (Int32 i = 0; i < this.OnderFiatSet.Count; i++)
                {
                    ((AldeRenZkFiatRec)OnderFiatSet.MemberRow[i]).MaakZoekDump(200000 + i,
                                                                          true,
                                                                          EboNrHash,
                                                                          BoNrHash,
                                                                          ErZijnHotEbos,
                                                                          ZoekDumpStreamWriters);
                }
            }
        }

        /// <summary>
        /// Maakt zoekresultaat dump bij ZkEboRec voor de bronEBO’s bij het opbouwzoeken. BoDoRecRowREUSE is niet gebruikt omdat later opgeboende EBOS via EBONrHash pas beschikbaar komt. 
        /// </summary>
        internal static void MaakZoekDumpVoorOpbouwZoekenBron(List<AldeRenZkFiatRec> FiatOnderOpbouwZoekenBronList,
                                                              Dictionary<Guid, Int32> EboNrHash,
                                                              Dictionary<Guid, Int32> BoNrHash,
                                                              DhDbKlasseEnum[] BotVanEboNr,
                                                              String[] AfstandVanEboNr,
                                                              String[] NestingVanEboNr,
                                                              eDhDbHotColdType[] HotColdTypeVanEboNr,
                                                              List<UInt64> BuurEboNrListREUSE,
                                                              Dictionary<Guid, DhDbEboNestingInfo> EboNestingHash,
                                                              Boolean ErZijnHotEbos,
                                                              DhDbMemDbpZoekSessie.DhDbZoekDumpStreamWriters ZoekDumpStreamWriters)
        {
            // Writes one pseudo EBO with key 0 for the build-search source. It is always BRON, has
            // no BovenFiats, counts every fiat in the list as an OnderFiat, and is hot whenever
            // any hot EBO exists.
            Char IndicatorBron = 'J';
            String IndicatorOerbron = null;
            String IndicatorActiefDown = null;
            String IndicatorActiefUp = null;
            Boolean ThisEboIsHot = ErZijnHotEbos;
            String EboNrStr = "0";
            String HotColdStr = null;
            if (ErZijnHotEbos)
            {
                HotColdStr = eDhDbHotColdType.H.ToString();
            }
            String BotStr = null;
            String EboIdStr = null;
            String BoVolgNrStr = null;
            String BoIdStr = null;
            String EboVolgNrStr = null;
            String AfstandUpStr = null;
            String AfstandDownStr = null;
            String BoovenfiatsStr = "0";
            // For example, three fiats in the list give 3 in the OnderFiat-count column.
            Int32 AntalEbos = FiatOnderOpbouwZoekenBronList.Count;
            String OnderFiatsStr = AntalEbos.ToString();
            String NestingStr = null;
            String ProductBotSetBijEben = null;
            String BoPopStr = null;
            String BoAoTypeStr = null;

            // Fields that have no meaning for the pseudo EBO stay null and appear as empty
            // columns.
            String Regel = "2" + TAB + EboNrStr + TAB + "0" + TAB + "OPBOUW-BRON" + TAB + BotStr + TAB + EboIdStr + TAB + BoVolgNrStr + TAB + BoIdStr + TAB + EboVolgNrStr + TAB + AfstandUpStr + TAB + AfstandDownStr + TAB + BoovenfiatsStr + TAB + OnderFiatsStr + TAB + IndicatorBron + TAB + IndicatorOerbron + TAB + IndicatorActiefDown + TAB + IndicatorActiefUp + TAB + HotColdStr + TAB + NestingStr + TAB + ProductBotSetBijEben + TAB + BoPopStr + TAB + BoAoTypeStr;
            ZoekDumpStreamWriters.Writeline(Regel, ZoekDumpStreamWriters.SwEbos, ThisEboIsHot, ZoekDumpStreamWriters.SwHotEbos);

            // Only downward relations exist for this source. They use the same tags 20 and 21 as
            // an ordinary EBO.
            if (DhDbZoekApi.iDhDbZoekDeelOpdracht.ToonRelatiesBijEbosKort)
            {
                PrintDownRelatiesBijOpbouwZoekenBronKort(FiatOnderOpbouwZoekenBronList, EboNrStr, "2", "20", ErZijnHotEbos, ThisEboIsHot, true, EboNrHash, BotVanEboNr, AfstandVanEboNr, NestingVanEboNr, HotColdTypeVanEboNr, BuurEboNrListREUSE, ZoekDumpStreamWriters);
                if (ErZijnHotEbos)
                {
                    PrintDownRelatiesBijOpbouwZoekenBronKort(FiatOnderOpbouwZoekenBronList, EboNrStr, "2", "21", ErZijnHotEbos, ThisEboIsHot, false, EboNrHash, BotVanEboNr, AfstandVanEboNr, NestingVanEboNr, HotColdTypeVanEboNr, BuurEboNrListREUSE, ZoekDumpStreamWriters);
                }
            }

            if (DhDbZoekApi.iDhDbZoekDeelOpdracht.ToonRelatiesBijEbosLang)
            {
                for (Int32 i = 0; i < FiatOnderOpbouwZoekenBronList.Count; i++)
                {
                    FiatOnderOpbouwZoekenBronList[i].MaakZoekDump(200000 + i,
                                                                  true,
                                                                  EboNrHash,
                                                                  BoNrHash,
                                                                  ErZijnHotEbos,
                                                                  ZoekDumpStreamWriters);
                }
            }
        }

        /// <summary>
        /// Rebuilds the shared neighbour list from BovenFiatSet and writes one BovenEbos line.
        /// Nothing is written when the hot filter leaves no neighbour.
        /// </summary>
        private void PrintUpRelatiesBijEbosKort(String ZkEboVolgNrStr,
                                                String ZoekDumpSectie,
                                                String RegelTag, 
                                                Boolean ErZijnHotEbos,
                                                Boolean EboIsHot,
                                                Boolean DoeHotBuurEbos,
                                                Dictionary<Guid, Int32> EboNrHash,
                                                DhDbKlasseEnum[] BotVanEboNr,
                                                String[] AfstandVanEboNr,
                                                String[] NestingVanEboNr,
                                                eDhDbHotColdType[] HotColdTypeVanEboNr,
                                                List<UInt64> BuurEboNrListREUSE,
                                                DhDbMemDbpZoekSessie.DhDbZoekDumpStreamWriters ZoekDumpStreamWriters)
        {
            // The list is reused across calls and sorted in place by the print helper, so it must
            // be cleared before each fill.
            BuurEboNrListREUSE.Clear();
            for (Int32 SecNr = 0; SecNr < this.BovenFiatSet.Count; SecNr++)
            {
                VerwerkUpRelatieBijEbosKort((AldeRenZkFiatRec)this.BovenFiatSet.MemberRow[SecNr], 
                                            BuurEboNrListREUSE, 
                                            ErZijnHotEbos,
                                            DoeHotBuurEbos,
                                            EboNrHash);
            }
            if (BuurEboNrListREUSE.Count > 0)
            {
                String EboRelatiePrintStr = MaakEboRelatiePrintSting(BotVanEboNr,
                                                                     AfstandVanEboNr,
                                                                     NestingVanEboNr,
                                                                     HotColdTypeVanEboNr,
                                                                     BuurEboNrListREUSE,
                                                                     ErZijnHotEbos);

                String Regel = ZoekDumpSectie + TAB + ZkEboVolgNrStr + TAB + RegelTag + TAB + "BovenEbos" + TAB + EboRelatiePrintStr;
                ZoekDumpStreamWriters.Writeline(Regel, ZoekDumpStreamWriters.SwEbos, EboIsHot, ZoekDumpStreamWriters.SwHotEbos);
            }
        }

        /// <summary>
        /// Adds one packed entry per fiat: the upper EBO's dump number from EboNrHash combined with
        /// the fiat's verplicht char. With hot EBOs, a neighbour is kept only when its IsHot equals
        /// DoeHotBuurEbos.
        /// </summary>
        private static void VerwerkUpRelatieBijEbosKort(AldeRenZkFiatRec ZkFiatRec, 
                                                        List<UInt64> BuurEboNrListREUSE, 
                                                        Boolean ErZijnHotEbos,
                                                        Boolean DoeHotBuurEbos,
                                                        Dictionary<Guid, Int32> EboNrHash)
        {
            // A fiat without an upper EBO owner adds the BRON sentinel instead of a packed number.
            DhDbZkEboRec OpEboManager = (DhDbZkEboRec)ZkFiatRec.OwnerBovenEbo.Owner;
            if (OpEboManager != null)
            {
                Boolean VerwerkHotCold;
                if (ErZijnHotEbos)
                {
                    VerwerkHotCold = OpEboManager.IsHot == DoeHotBuurEbos;
                }
                else
                {
                    VerwerkHotCold = true;
                }
                if (VerwerkHotCold)
                {
                    // EboNrHash must contain the neighbour's Id, or this throws
                    // KeyNotFoundException.
                    Int32 OpEboNr = EboNrHash[OpEboManager.Id];
                    Char OpRelatieVerplichtChar = ZkFiatRec.GeefOpbouwVerplichtChar();
                    UInt64 EboNrEnOpbouwVerplichtChar = DhDbTools.IntEnInt2Ulong(OpEboNr, OpRelatieVerplichtChar);

                    BuurEboNrListREUSE.Add(EboNrEnOpbouwVerplichtChar);
                }
            }
            else
            {
                // With hot EBOs, the BRON entry is added only in the pass with DoeHotBuurEbos
                // true, so it appears under tag 10 and not under 11.
                Boolean VerwerkHotCold;
                if (ErZijnHotEbos)
                {
                    VerwerkHotCold = DoeHotBuurEbos;
                }
                else
                {
                    VerwerkHotCold = true;
                }
                if (VerwerkHotCold)
                {
                    BuurEboNrListREUSE.Add(BRON_BIJ_OPBOUWZOEKEN);
                }
            }
        }
        
        /// <summary>
        /// The same as the upward version, but over OnderFiatSet and written with the OnderEbos
        /// tag.
        /// </summary>
        private void PrintDownRelatiesBijEbosKort(String ZkEboVolgNrStr,
                                                  String ZoekDumpSectie,
                                                  String RegelTag,
                                                  Boolean ErZijnHotEbos,
                                                  Boolean EboIsHot,
                                                  Boolean DoeHotBuurEbos,
                                                  Dictionary<Guid, Int32> EboNrHash,
                                                  DhDbKlasseEnum[] BotVanEboNr,
                                                  String[] AfstandVanEboNr,
                                                  String[] NestingVanEboNr,
                                                  eDhDbHotColdType[] HotColdTypeVanEboNr,
                                                  List<UInt64> BuurEboNrListREUSE,
                                                  DhDbMemDbpZoekSessie.DhDbZoekDumpStreamWriters ZoekDumpStreamWriters)
        {
            BuurEboNrListREUSE.Clear();
            for (Int32 SecNr = 0; SecNr < this.OnderFiatSet.Count; SecNr++)
            {
                VerwerkDownRelatieBijEbosKort((AldeRenZkFiatRec)this.OnderFiatSet.MemberRow[SecNr],
                                              BuurEboNrListREUSE,
                                              ErZijnHotEbos,
                                              DoeHotBuurEbos,
                                              EboNrHash);
            }

            if (BuurEboNrListREUSE.Count > 0)
            {
                String EboRelatiePrintStr = MaakEboRelatiePrintSting(BotVanEboNr,
                                                                     AfstandVanEboNr,
                                                                     NestingVanEboNr,
                                                                     HotColdTypeVanEboNr,
                                                                     BuurEboNrListREUSE,
                                                                     ErZijnHotEbos);

                String Regel = ZoekDumpSectie + TAB + ZkEboVolgNrStr + TAB + RegelTag + TAB + "OnderEbos" + TAB + EboRelatiePrintStr;
                ZoekDumpStreamWriters.Writeline(Regel, ZoekDumpStreamWriters.SwEbos, EboIsHot, ZoekDumpStreamWriters.SwHotEbos);
            }
        }

        /// <summary>
        /// Applies the downward filter to the build-search source's fiat list instead of an
        /// OnderFiatSet, clearing the shared list first in the same way.
        /// </summary>
        private static void PrintDownRelatiesBijOpbouwZoekenBronKort(List<AldeRenZkFiatRec> FiatOnderOpbouwZoekenBronList,
                                                                     String ZkEboVolgNrStr,  
                                                                     String ZoekDumpSectie,
                                                                     String RegelTag,
                                                                     Boolean ErZijnHotEbos,
                                                                     Boolean EboIsHot,
                                                                     Boolean DoeHotBuurEbos,
                                                                     Dictionary<Guid, Int32> EboNrHash,
                                                                     DhDbKlasseEnum[] BotVanEboNr,
                                                                     String[] AfstandVanEboNr,
                                                                     String[] NestingVanEboNr,
                                                                     eDhDbHotColdType[] HotColdTypeVanEboNr,
                                                                     List<UInt64> BuurEboNrListREUSE,
                                                                     DhDbMemDbpZoekSessie.DhDbZoekDumpStreamWriters ZoekDumpStreamWriters)
        {
            BuurEboNrListREUSE.Clear();
            for (Int32 SecNr = 0; SecNr < FiatOnderOpbouwZoekenBronList.Count; SecNr++)
            {
                VerwerkDownRelatieBijEbosKort(FiatOnderOpbouwZoekenBronList[SecNr],
                                              BuurEboNrListREUSE,
                                              ErZijnHotEbos,
                                              DoeHotBuurEbos,
                                              EboNrHash);
            }

            if (BuurEboNrListREUSE.Count > 0)
            {
                String EboRelatiePrintStr = MaakEboRelatiePrintSting(BotVanEboNr,
                                                                     AfstandVanEboNr,
                                                                     NestingVanEboNr,
                                                                     HotColdTypeVanEboNr,
                                                                     BuurEboNrListREUSE,
                                                                     ErZijnHotEbos);

                String Regel = ZoekDumpSectie + TAB + ZkEboVolgNrStr + TAB + RegelTag + TAB + "OnderEbos" + TAB + EboRelatiePrintStr;
                ZoekDumpStreamWriters.Writeline(Regel, ZoekDumpStreamWriters.SwEbos, EboIsHot, ZoekDumpStreamWriters.SwHotEbos);
            }
        }

        /// <summary>
        /// Unlike the upward version, a fiat without an OnderEbo owner adds nothing, so no BRON
        /// entry appears among the lower neighbours.
        /// </summary>
        private static void VerwerkDownRelatieBijEbosKort(AldeRenZkFiatRec ZkFiatRec,
                                                          List<UInt64> BuurEboNrListREUSE,
                                                          Boolean ErZijnHotEbos,
                                                          Boolean DoeHotBuurEbos,
                                                          Dictionary<Guid, Int32> EboNrHash)
        {
            DhDbZkEboRec OnderEboManager = (DhDbZkEboRec)ZkFiatRec.OwnerOnderEbo.Owner;
            if (OnderEboManager != null)
            {
                Boolean VerwerkHotCold;
                if (ErZijnHotEbos)
                {
                    VerwerkHotCold = OnderEboManager.IsHot == DoeHotBuurEbos;
                }
                else
                {
                    VerwerkHotCold = true;
                }
                if (VerwerkHotCold)
                {
                    Int32 OnderEboNr = EboNrHash[OnderEboManager.Id];
                    Char OnderRelatieVerplichtChar = ZkFiatRec.GeefOpbouwVerplichtChar();
                    UInt64 EboNrEnOpbouwVerplichtChar = DhDbTools.IntEnInt2Ulong(OnderEboNr, OnderRelatieVerplichtChar);

                    BuurEboNrListREUSE.Add(EboNrEnOpbouwVerplichtChar);
                }
            }
        }

        /// <summary>
        /// Orders by BOT enum value, then BO Guid, then EboNr. EboNr is a UInt16, so its
        /// subtraction in int cannot overflow; for example, 3 - 5 gives -2.
        /// </summary>
        internal static Int32 CompareEbosOpBotEnBoIdEnEboNr(DhDbZkEboRec Ebo1, 
                                                            DhDbZkEboRec Ebo2)
        {
            Int32 CompareResult = (Int32)Ebo1.ZkBoRec.KlasseEnum - (Int32)Ebo2.ZkBoRec.KlasseEnum;
            if (CompareResult == 0)
            {
                CompareResult = Ebo1.ZkBoRec.BoRec.Id.CompareTo(Ebo2.ZkBoRec.BoRec.Id);
            }
            if (CompareResult == 0 )
            {
                CompareResult = Ebo1.EboNr - Ebo2.EboNr;
            }
            return CompareResult;
        }

        /// <summary>
        /// A wrapper that accepts nulls. A null sorts before any EBO, two nulls compare equal, and
        /// two EBOs use the full comparison.
        /// </summary>
        internal static Int32 CompareEbosOpBotEnBoIdEnEboNrInclNulls(DhDbZkEboRec Ebo1,
                                                                     DhDbZkEboRec Ebo2)
        {
            Int32 CompareResult;
            if (Ebo1 == null)
            {
                if (Ebo2 == null)
                {
                    CompareResult = 0;
                }
                else
                {
                    CompareResult = -1;
                }
            }
            else if(Ebo2 == null)
            {
                CompareResult = 1;
            }
            else
            {
                CompareResult = CompareEbosOpBotEnBoIdEnEboNr(Ebo1, Ebo2);
            }
            return CompareResult;
        }
        
        /// <summary>
        /// Builds "#count:" followed by the neighbours in sorted packed order. It writes a "BOT:"
        /// prefix whenever the BOT changes and a comma between entries.
        /// </summary>
        private static String MaakEboRelatiePrintSting(DhDbKlasseEnum[] BotVanEboNr,
                                                       String[] AfstandVanEboNr,
                                                       String[] NestingVanEboNr,
                                                       eDhDbHotColdType[] HotColdTypeVanEboNr,
                                                       List<UInt64> BuurEboNrListREUSE,
                                                       Boolean ErZijnHotEbos)
        {
            
            String EboRelatiePrintStr = "#" + BuurEboNrListREUSE.Count.ToString() + ":";
            // Sorting in place makes the output independent of fiat order. Because 0 is the
            // smallest UInt64, a BRON sentinel always comes first.
            BuurEboNrListREUSE.Sort();
            // LastBot starts at the enum's zero value. Each BOT change writes "BOT:", preceded by
            // a comma except for the first entry.
            DhDbKlasseEnum LastBot = (DhDbKlasseEnum)0;
            for (Int32 i = 0; i < BuurEboNrListREUSE.Count; i++)
            {
                UInt64 BuurEboNr = BuurEboNrListREUSE[i];
                if (BuurEboNr == BRON_BIJ_OPBOUWZOEKEN)
                {
                    EboRelatiePrintStr += "BRON";
                }
                else
                {
                    Int32 BuurEboVolgNr;
                    Int32 OpbouwverplichtInt;
                    // Unpacks the dump number, which indexes all per-EBO arrays, and the verplicht
                    // char that was packed with it.
                    DhDbTools.Ulong2IntEnInt(BuurEboNr, out BuurEboVolgNr, out OpbouwverplichtInt);
                    Char OpbouwverplichtChar = (Char)OpbouwverplichtInt;

                    // Example: neighbours 5 and 7 of a non-zero BOT A and 9 of BOT B, with
                    // distance strings 2, 3 and 1, char v and no hot or nesting strings, give
                    // "#3:A:52v,73v,B:91v".
                    DhDbKlasseEnum ThisBot = BotVanEboNr[BuurEboVolgNr];
                    if (ThisBot == LastBot)
                    {
                        EboRelatiePrintStr += ",";
                    }
                    else
                    {
                        if ( i > 0)
                        {
                            EboRelatiePrintStr += ",";
                        }
                        EboRelatiePrintStr += ThisBot.ToString() + ":";
                        LastBot = ThisBot;
                    }
                    // The hot part stays empty without hot EBOs, and the nesting part stays empty
                    // when no nesting array is passed.
                    String HotColdStr = null;
                    if (ErZijnHotEbos)
                    {
                        HotColdStr = HotColdTypeVanEboNr[BuurEboVolgNr].ToString();
                    }
                    String NestingStr = null; 
                    if (NestingVanEboNr != null)
                    {
                        NestingStr = NestingVanEboNr[BuurEboVolgNr];
                    }
                    EboRelatiePrintStr += BuurEboVolgNr.ToString() + HotColdStr + AfstandVanEboNr[BuurEboVolgNr] + NestingStr + OpbouwverplichtChar.ToString();
                }
            }

            return EboRelatiePrintStr;
        }

        /// <summary>
        /// Bepaal nestingVoorkomens BO in BOT  met fiat-recursie.
        /// </summary>
        internal void BepaalNestingInBotStapDown(SByte DownNivo,
                                                 ref SByte MaxNivoDown,
                                                 Dictionary<Guid, DhDbEboNestingInfo> EboNestingHash)
        {
            // A recursive depth-first walk down OnderFiats among EBOs of this BOT. It stores in
            // EboNestingHash the deepest level at which each EBO is reached and raises MaxNivoDown
            // to the largest. EboNestingHash must hold every EBO the walk meets.
            DhDbEboNestingInfo ThisEboNestingInfo = EboNestingHash[this.Id];
            // Bit 4 of the nesting info marks EBOs on the current path. Meeting such an EBO again
            // means a cycle among same-BOT EBOs, and the walk ends with a DhDbException naming the
            // EBO and its BO.
            if ((ThisEboNestingInfo.Mark & 4) != 0)
            {
                String AlgObjStr = this.ZkBoRec.BoRec.MaakAlgObjStrMetType();
                throw new DhDbException("ZKENCLZER_BNIBSDN_CIRKLPAD",
                                        DhDbLogSeverity.ERROR,
                                        "Cirkel in nestingpad bij EBO " +
                                        this.EboNr.ToString() +
                                        " in BO " +
                                        AlgObjStr,
                                        null);
            }

            // An EBO is only processed again when reached at a deeper level than before, which
            // bounds the work. Example: chain A, B, C entered at A with level 1 gives B level 2, C
            // level 3 and MaxNivoDown 3, if their stored levels were lower.
            if (ThisEboNestingInfo.DownNivo < DownNivo)
            {
                ThisEboNestingInfo.DownNivo = DownNivo;
                if (DownNivo > MaxNivoDown)
                {
                    MaxNivoDown = DownNivo;
                }

                // When bit 2 is set, the level is stored but not passed further down.
                if ((ThisEboNestingInfo.Mark & 2) == 0)
                {
                    DhDbKlasseEnum HuidigeBot = this.ZkBoRec.KlasseEnum;
                    // The path bit is set before visiting the children and cleared after them, so
                    // an EBO reached again along another branch is not taken for a cycle.
                    ThisEboNestingInfo.Markeer(4);
                    for (Int32 i = 0; i < this.OnderFiatSet.Count; i++)
                    {
                        DhDbZkEboRec OverBuur = (DhDbZkEboRec)((AldeRenZkFiatRec)this.OnderFiatSet.MemberRow[i]).OwnerOnderEbo.Owner;
                        // Neighbours of another BOT, and fiats without an owner, end the nesting
                        // path.
                        if (OverBuur != null && OverBuur.ZkBoRec.KlasseEnum == HuidigeBot)
                        {
                            OverBuur.BepaalNestingInBotStapDown((SByte)(DownNivo+1), 
                                                                ref MaxNivoDown,
                                                                EboNestingHash);
                        }
                    }
                    ThisEboNestingInfo.OnMarkeer(4);
                }
            }
        }

        /// <summary>
        /// Bepaal nestingVoorkomens BO in BOT met fiat-recursie.
        /// </summary>
        internal void BepaalNestingInBotStapUp(SByte UpNivo,
                                               ref SByte MaxNivoUp,
                                               Dictionary<Guid, DhDbEboNestingInfo> EboNestingHash)
        {
            // The mirror of the downward walk, over BovenFiats with UpNivo. It uses bit 1 where
            // the downward walk uses bit 2, and the same bit 4 as path marker.
            DhDbEboNestingInfo ThisEboNestingInfo = EboNestingHash[this.Id];

            if ((ThisEboNestingInfo.Mark & 4) != 0)
            {
                String AlgObjStr = this.ZkBoRec.BoRec.MaakAlgObjStrMetType();
                throw new DhDbException("ZKENCLZER_BNIBSUP_CIRKLPAD",
                                        DhDbLogSeverity.ERROR,
                                        "Cirkel in nestingpad bij EBO " +
                                        this.EboNr.ToString() +
                                        " in BO " +
                                        AlgObjStr,
                                        null);
            }

            // As downward, only a deeper level stores a new value and continues. For example, a
            // stored UpNivo of 2 reached again at 2 stops here.
            if (ThisEboNestingInfo.UpNivo < UpNivo)
            {
                ThisEboNestingInfo.UpNivo = UpNivo;
                if (UpNivo > MaxNivoUp)
                {
                    MaxNivoUp = UpNivo;
                }
                if ((ThisEboNestingInfo.Mark & 1) == 0)
                {
                    DhDbKlasseEnum HuidigeBot = this.ZkBoRec.KlasseEnum;
                    ThisEboNestingInfo.Markeer(4);
                    for (Int32 i = 0; i < this.BovenFiatSet.Count; i++)
                    {
                        DhDbZkEboRec OverBuur = (DhDbZkEboRec)((AldeRenZkFiatRec)this.BovenFiatSet.MemberRow[i]).OwnerBovenEbo.Owner;
                        if (OverBuur != null && OverBuur.ZkBoRec.KlasseEnum == HuidigeBot)
                        {
                            OverBuur.BepaalNestingInBotStapUp((SByte)(UpNivo + 1), 
                                                              ref MaxNivoUp,
                                                              EboNestingHash);
                        }
                    }
                    ThisEboNestingInfo.OnMarkeer(4);
                }
            }
        }

        internal void MaakVerplichteOpbouwItemStatistiek(List<DhDbItemRec> ItemListREUSE)
        {
            // For every OnderFiat and every element of its OrSet, follows the queue head to the
            // opbouw item relation. Only relations with bit 1 of OirVlaggen set count towards
            // their item.
            for (Int32 OnderFiatLus = 0; OnderFiatLus < this.OnderFiatSet.Count; OnderFiatLus++)
            {
                AldeRenZkFiatRec ZkFiatRec = (AldeRenZkFiatRec)this.OnderFiatSet.MemberRow[OnderFiatLus];
                for (Int32 Loper = 0; Loper < ZkFiatRec.OrSet.Count; Loper++)
                {
                    DhDbOpbouwItemRelatieRec OrRec = (DhDbOpbouwItemRelatieRec)ZkFiatRec.OrSet.ElementRow[Loper].QHoortBijOpbouwItemRelatie.QHead.Data;
                    if ((OrRec.OirVlaggen & 1) != 0)
                    {
                        DhDbItemRec ItemRec = (DhDbItemRec)OrRec.QHoortBijItem.QHead.Data;
                        // An item joins ItemListREUSE only while its Mark is still 0.
                        // MarkeerAlsGetalIncrement is then called on the item for every counted
                        // relation.
                        if ( ItemRec.Mark == 0)
                        {
                            ItemListREUSE.Add(ItemRec);
                        }
                        ItemRec.MarkeerAlsGetalIncrement();
                    }
                }
            }
        }

        /// <summary>
        /// Maakt logging voor een deleted EBO.
        /// </summary>
        internal Boolean MaakLoggingVoorDeletedEbo(ref Int32 EboTellerVoorLoggenDeletedEbos)
        {
            // The counter is incremented before logging, so the first deleted EBO is logged as
            // number 1.
            EboTellerVoorLoggenDeletedEbos++;
            DhDbAlgObjectRec BoRec = this.ZkBoRec.BoRec;
            String Info = BoRec.GeefEboStringBijEboNr(this.EboNr);
            DhDbLog.LogTrace("ZKENCLZER_MLVDEBO_KILLEBO", 
                             DhDbLogSeverity.SQL_EXEC, 
                             "Kill EBO " + EboTellerVoorLoggenDeletedEbos.ToString() + ": BO={" + BoRec.Id.ToString() + "}pop=" + BoRec.Populariteit.ToString() + " EBO=" + this.EboNr.ToString() + Info);
            // Returns false once the counter reaches the session limit, which tells the caller to
            // stop. With a limit of 5, the fifth call still logs but returns false.
            return EboTellerVoorLoggenDeletedEbos < DhDbMemDbpZoekSessie.AANTAL_TE_LOGGEN_DELETED_EBOS_BIJ_ZOEKEN;
        }

        /// <summary>
        /// Markeert vanuit de hot EBOs richting bron.
        /// </summary>
        internal void MarkeerVanuitHotEbosUp(UInt16 Markering)
        {
            // A depth-first walk over BovenFiats that sets Markering. Because the bit is tested on
            // entry and set before recursing, each EBO is visited at most once per bit and cycles
            // end. Fiats without an upper owner are skipped.
            if ((this.Mark & Markering) == 0)
            {
                this.Markeer(Markering);
                for (Int32 Teller = 0; Teller < this.BovenFiatSet.Count; Teller++)
                {
                    DhDbZkEboRec BovenEbo = (DhDbZkEboRec)((AldeRenZkFiatRec)this.BovenFiatSet.MemberRow[Teller]).OwnerBovenEbo.Owner;
                    if (BovenEbo != null)
                    {
                        BovenEbo.MarkeerVanuitHotEbosUp(Markering);
                    }
                }
            }
        }

        /// <summary>
        /// Markeert vanuit de hot EBOs langs de OnderFiats.
        /// </summary>
        internal void MarkeerVanuitHotEbosDown(UInt16 Markering)
        {
            // The same walk along OnderFiats. Setting the bit before the recursion is what stops a
            // cycle from looping back into this EBO.
            if ((this.Mark & Markering) == 0)
            {
                this.Markeer(Markering);
                for (Int32 Teller = 0; Teller < this.OnderFiatSet.Count; Teller++)
                {
                    DhDbZkEboRec OnderEbo = (DhDbZkEboRec)((AldeRenZkFiatRec)this.OnderFiatSet.MemberRow[Teller]).OwnerOnderEbo.Owner;
                    // As in the other walks, a fiat without an OnderEbo owner is skipped.
                    if (OnderEbo != null)
                    {
                        OnderEbo.MarkeerVanuitHotEbosDown(Markering);
                    }
                }
            }
        }
        
        /// <summary>
        /// Omschrijft de HotCold toestand, returnt null indien geen hot col.
        /// </summary>
        internal String GeefHotColdString(Boolean ErZijnHotEbos)
        {
            // Returns null without hot EBOs, so the dump column stays empty. Otherwise it returns
            // the letter from GeefHotColdType.
            String HotColdStr = null;
            if (ErZijnHotEbos)
            {
                HotColdStr = this.GeefHotColdType(ErZijnHotEbos).ToString();
            }
            return HotColdStr;
        }

        /// <summary>
        /// Omschrijft de HotCold toestand.
        /// </summary>
        internal eDhDbHotColdType GeefHotColdType(Boolean ErZijnHotEbos)
        {
            eDhDbHotColdType HotColdType;
            if (ErZijnHotEbos)
            {
                // Only the two hot bits matter: both set gives H, only up gives U, only down gives
                // D, and none gives C. These four cases cover every value the mask can yield.
                switch (this.Mark & M_ZOEKDUMP_HOT_MASK)
                {
                    case (DhDbZkEboRec.M_ZOEKDUMP_HOT_DOWN | DhDbZkEboRec.M_ZOEKDUMP_HOT_UP):
                        HotColdType = eDhDbHotColdType.H;
                        break;
                    case (DhDbZkEboRec.M_ZOEKDUMP_HOT_UP):
                        HotColdType = eDhDbHotColdType.U;
                        break;
                    case (DhDbZkEboRec.M_ZOEKDUMP_HOT_DOWN):
                        HotColdType = eDhDbHotColdType.D;
                        break;
                    case (0):
                        HotColdType = eDhDbHotColdType.C;
                        break;
                    default:
                        DhDbLog.LogAssert(false, "ZKENCLZER_GFHTCLDS_MASK");
                        HotColdType = eDhDbHotColdType.Quatano;
                        break;
                }
            }
            else
            {
                // Without hot EBOs the type is always Quatano, whatever the mark bits say.
                HotColdType = eDhDbHotColdType.Quatano;
            }
            return HotColdType;
        }

        /// <summary>
        /// Bepaal of een EBO een HotEBO is.
        /// </summary>
        internal Boolean IsHot
        {
            get
            { 
                // Hot means both hot bits are set. A single bit gives U or D in GeefHotColdType
                // but does not count as hot.
                return (this.Mark & DhDbZkEboRec.M_ZOEKDUMP_HOT_MASK) == M_ZOEKDUMP_HOT_MASK;
            }
        }

        /// <summary>
        /// Hot Cold typeringen
        /// </summary>
        internal enum eDhDbHotColdType : byte {Quatano,H,C,U,D}
    }
}
