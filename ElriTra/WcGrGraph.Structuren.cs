using System;
using System.Collections.Generic;
using System.Text;
using DorviNo;
using System.IO;

namespace ElriTra
{
    /// <summary>
    /// De data-structuur voor de RalviTia-graaf zoals die gebruikt wordt voor het berekenen van woon-opties.
    /// </summary>
    public partial class WcGrGraph
    {
        #region Hulp-structuren voor de private velden
        /// <summary>
        /// Informatie over een DodeOpties in een Node
        /// </summary>
        public struct sWcGrDodeOptiesInfo
        {
            /// <summary>
            /// Het Id van het Applicatie-node, waar deze mask in gebruikt wordt.
            /// </summary>
            public int ApplicatieNodeId;

            /// <summary>
            /// De masker met daarin alle dode opties voor dit Node-specifieke gebruik.
            /// </summary>
            public uint DodeOptiesMask;

            /// <summary>
            /// Het aantal "1"-bits in DodeOptiesMask, het zgn. opties-aantal.
            /// </summary>
            public byte AantalDodeOpties;

            /// <summary>
            /// De masker met alle levende opties voor dit Node-specifieke gebruik.
            /// </summary>
            public uint LevendeOptiesMask;

            /// <summary>
            /// Het aantal "1"-bits in LevendeOptiesMask, het zgn. opties-aantal.
            /// </summary>
            public byte AantalLevendeOpties;

            internal sWcGrDodeOptiesInfo(int ApplicatieNodeId, uint DodeOptiesMask, uint LevendeOptiesMask)
            {
                this.ApplicatieNodeId = ApplicatieNodeId;
                this.DodeOptiesMask = DodeOptiesMask;
                this.LevendeOptiesMask = LevendeOptiesMask;
                // The counts are derived from the masks here; changing a mask field afterwards
                // does not update its count.
                this.AantalDodeOpties = TelOpties(DodeOptiesMask);
                this.AantalLevendeOpties = TelOpties(LevendeOptiesMask);
            }
        }


        /// <summary>
        /// Informatie over een Edge en wat deze Edge verbindt
        /// </summary>
        public struct sWcGrEdgeInfo
        {
            /// <summary>
            /// Het Applicatie-Id van deze Edge
            /// </summary>
            public int ApplicatieEdgeId;

            /// <summary>
            /// Het Id van het Applicatie-node, waarvan deze Edge diens Ouder-Edge is.
            /// </summary>
            public int OuderApplicatieNodeId;

            /// <summary>
            /// Het Id van het Applicatie-node, waarvan deze Edge diens Kind-Edge is.
            /// </summary>
            public int KindApplicatieNodeId;

            /// <summary>
            /// Het 'feit' van het Edge-object; WcGrBuurRelatie.eWcGrBuurManFlags.Geen als het niet afwijkt van de Edge zelf.
            /// </summary>
            public WcGrBuurRelatie.eWcGrBuurManFlags BuurManFlags;

            internal sWcGrEdgeInfo(WcGrGraphEdge Edge)
            {
                WcGrGraphNode OuderNode = (WcGrGraphNode) Edge.GeefOuderElementMicro();
                WcGrGraphNode KindNode = (WcGrGraphNode) Edge.GeefKindElementMicro();

                this.ApplicatieEdgeId = Edge.ApplicatieEdgeId;
                this.OuderApplicatieNodeId = OuderNode.ApplicNode.ApplicatieNodeId;
                this.KindApplicatieNodeId = KindNode.ApplicNode.ApplicatieNodeId;
                this.BuurManFlags = WcGrBuurRelatie.eWcGrBuurManFlags.Geen;
            }

            internal sWcGrEdgeInfo(WcGrGraphEdge Edge, WcGrBuurRelatie.eWcGrBuurManFlags BetrokkenBuurManFlags)
            {
                WcGrGraphNode OuderNode = (WcGrGraphNode)Edge.GeefOuderElementMicro();
                WcGrGraphNode KindNode = (WcGrGraphNode)Edge.GeefKindElementMicro();

                this.ApplicatieEdgeId = Edge.ApplicatieEdgeId;
                this.OuderApplicatieNodeId = OuderNode.ApplicNode.ApplicatieNodeId;
                this.KindApplicatieNodeId = KindNode.ApplicNode.ApplicatieNodeId;

                // The flags are stored only when they differ from the edge's own flags; equal
                // flags are stored as Geen, so Geen also means "same as the Edge".
                if (BetrokkenBuurManFlags == Edge.BuurManFlags)
                {   /// Gelijk aan de flags van de Edge zelf, dus niets bijzonders te melden
                    this.BuurManFlags = WcGrBuurRelatie.eWcGrBuurManFlags.Geen;
                }
                else
                {
                    this.BuurManFlags = BetrokkenBuurManFlags;
                }
            }
        }
        #endregion

        #region Private structuren
        /// <summary>
        /// Een geboxte unsigned int
        /// </summary>
        private class WcGrBoxedUint
        {
            /// <summary>
            /// Het geboxte getal
            /// </summary>
            internal uint Getal;
        }

        /// <summary>
        /// Een geboxte signed int
        /// </summary>
        private class WcGrBoxedInt
        {
            /// <summary>
            /// Het geboxte getal
            /// </summary>
            internal int Getal;
        }

        /// <summary>
        /// Een geboxte signed int met een startwaarde
        /// </summary>
        private class WcGrInterlockedInt : WcGrBoxedInt
        {
            /// <summary>
            /// The initial value is set only in the constructor; nothing in this class makes later
            /// access atomic.
            /// </summary>
            internal WcGrInterlockedInt(int StartWaarde)
            {
                this.Getal = StartWaarde;
            }
        }

        /// <summary>
        /// Een geboxte signed long
        /// </summary>
        private class WcGrBoxedLong
        {
            /// <summary>
            /// Het geboxte getal
            /// </summary>
            internal long Getal;
        }

        /// <summary>
        /// Een geboxte signed long met een startwaarde
        /// </summary>
        private class WcGrInterlockedLong : WcGrBoxedLong
        {
            internal WcGrInterlockedLong(long StartWaarde)
            {
                this.Getal = StartWaarde;
            }
        }
        #endregion


        #region Klassen t.b.v. interface naar buiten toe
        /// <summary>
        /// Specificatie voor een Node
        /// </summary>
        public class WcGrNodeSpecificatie
        {
            /// <summary>
            /// De Complexe Applicatie Node die dit Node specificeert
            /// </summary>
            public iWcGrApplicatieNode ApplicNode;

            /// <summary>
            /// De waarde van GraphNodeId zolang deze nog niet is ingevuld
            /// </summary>
            public const int GRAPH_NODE_ID_QUATANO = -1;

            /// <summary>
            /// Id van het WcGrGraphNode-object in de graaf
            /// </summary>
            private int mGraphNodeId = -1;

            public WcGrNodeSpecificatie(iWcGrApplicatieNode ApplicNode)
            {
                this.ApplicNode = ApplicNode;
            }

            /// <summary>
            /// Id van het WcGrGraphNode-object in de graaf
            /// </summary>
            public int GraphNodeId
            {
                get { return this.mGraphNodeId; }
                // Stays -1 (GRAPH_NODE_ID_QUATANO) until the graph fills it in; only code in this
                // assembly can set it.
                internal set { mGraphNodeId = value; }
            }
        }


        /// <summary>
        /// Specificatie voor een Edge
        /// </summary>
        public class WcGrEdgeSpecificatie
        {
            /// <summary>
            /// Appicatie-Id van deze specifieke Edge
            /// </summary>
            public int ApplicatieEdgeId;

            /// <summary>
            /// Appicatie-Id van het Ouder-Node (de "Parent") voor deze specifieke Edge
            /// </summary>
            public int OuderApplicatieNodeId;

            /// <summary>
            /// Appicatie-Id van het Kind-Node (de "Child") voor deze specifieke Edge
            /// </summary>
            public int KindApplicatieNodeId;

            /// <summary>
            /// De "feiten" van deze Edge tussen OuderApplicatieNodeId => KindApplicatieNodeId
            /// </summary>
            public WcGrBuurRelatie.eWcGrBuurManFlags BuurManFlags;

            /// <summary>
            /// Id van het WcGrGraphEdge-object in de graaf
            /// </summary>
            private int mGraphEdgeId = -1;

            /// <summary>
            /// Id van het WcGrGraphEdge-object in de graaf
            /// </summary>
            public int GraphEdgeId
            {
                get { return this.mGraphEdgeId; }
                internal set { this.mGraphEdgeId = value; }
            }

            /// <summary>
            /// De waarde van GraphEdgeId zolang deze nog niet is ingevuld
            /// </summary>
            public const int GRAPH_EDGE_ID_QUATANO = -1;

            public WcGrEdgeSpecificatie(int ApplicatieEdgeId, int OuderApplicatieNodeId, int KindApplicatieNodeId, WcGrBuurRelatie.eWcGrBuurManFlags BuurManFlags)
            {
                this.ApplicatieEdgeId = ApplicatieEdgeId;
                this.OuderApplicatieNodeId = OuderApplicatieNodeId;
                this.KindApplicatieNodeId = KindApplicatieNodeId;
                this.BuurManFlags = BuurManFlags;
            }
        }
        #endregion


        #region Overige private methoden
        private void MaakGroepenNummeringDeterministisch(WcGrInputGroepenInfoVoorEval InputGroepenInfo)
        {
            // HernummerDeGroepen must run first, because both HerschikDeGroepen calls rely on the
            // OudGroep2NewGroepRow mapping it fills.
            this.HernummerDeGroepen(InputGroepenInfo);
            // Both rows are reordered with the same mapping, so start indexes and counts stay
            // aligned per group.
            this.HerschikDeGroepen(InputGroepenInfo.GroepStartIndexenRow, InputGroepenInfo.AantalGroepen);
            this.HerschikDeGroepen(InputGroepenInfo.GroepsAantallenRow, InputGroepenInfo.AantalGroepen);
        }

        /// <summary>
        /// Daadwerkelijke hernummering van de groepen van EvalNodeKoud
        /// </summary>
        /// <param name="InputGroepenInfo">De nog te herordenen input uit EvalNodeKoud</param>
        private void HernummerDeGroepen(WcGrInputGroepenInfoVoorEval InputGroepenInfo)
        {
            // Groups with several choices get new numbers 0, 1, ... in the order they are first
            // met; single-choice groups get the numbers after them. E.g. with 5 groups of which 2
            // are single, multi-choice groups get 0..2 and single ones 3..4.
            byte StartGroepIndexEnkeleKeuzeGroepen, NextGroepIndexMultiKeuzeGroep, NextGroepIndexEnkeleKeuzeGroep;

            /// Nog geen enkele groep is ge-mapped
            for (int GroepId = 0; GroepId < InputGroepenInfo.AantalGroepen; GroepId++)
            {
                // 0xFF marks a group as not yet mapped, so at most 255 groups can be told apart
                // from this marker.
                this.OudGroep2NewGroepRow[GroepId] = (byte)0xFF;
            }

            /// Bepaal waar de groepen met precies 1 keuze beginnen
            StartGroepIndexEnkeleKeuzeGroepen = (byte)(InputGroepenInfo.AantalGroepen - InputGroepenInfo.AantalGroepenMet1Keuze);

            /// Diverse begintellingen
            NextGroepIndexMultiKeuzeGroep = 0x00;
            NextGroepIndexEnkeleKeuzeGroep = StartGroepIndexEnkeleKeuzeGroepen;

            /// Ken de nieuwe groepnummers toe in de volgorde van de keuzes
            for (int KeuzeNummer = InputGroepenInfo.SkipOuderKeuze0Correctie; KeuzeNummer < InputGroepenInfo.AantalKeuzes; KeuzeNummer++)
            {
                byte OudeGroupIndex = InputGroepenInfo.GroepPerKeuzeRow[KeuzeNummer];
                byte NieuweGroupIndex = this.OudGroep2NewGroepRow[OudeGroupIndex];

                if (NieuweGroupIndex == 0xFF)
                {
                    /// Niet eerder ge-mapped, voer deze mapping nu door en verhoog het toekenning-nummer
                    if (InputGroepenInfo.GroepsAantallenRow[OudeGroupIndex] == 1)
                    {
                        NieuweGroupIndex = NextGroepIndexEnkeleKeuzeGroep;
                        NextGroepIndexEnkeleKeuzeGroep++;
                    }
                    else
                    {
                        NieuweGroupIndex = NextGroepIndexMultiKeuzeGroep;
                        NextGroepIndexMultiKeuzeGroep++;
                    }
                    this.OudGroep2NewGroepRow[OudeGroupIndex] = NieuweGroupIndex;
                }
                else
                {
                    /// Hergebruik van een groep kan alleen bij een groep met meerdere keuzes
                    DhDbLog.LogAssert(InputGroepenInfo.GroepsAantallenRow[OudeGroupIndex] > 1, "WG_GR_G_HRNRDGRP_REUSEGRP");
                }

                /// Pas de array aan met de *correcte* GroepIndex
                InputGroepenInfo.GroepPerKeuzeRow[KeuzeNummer] = NieuweGroupIndex;
            }

            /// Bij overgeslagen keuze 0 moet die ongemoeid zijn gebleven
            if (InputGroepenInfo.SkipOuderKeuze0Correctie == 1)
            {
                DhDbLog.LogAssert(InputGroepenInfo.GroepPerKeuzeRow[0] == 0xFF, "WG_GR_G_HRNRDGRP_GRPVK0SKIP");
            }

            /// FTT: Check NextGroepIndexMultiKeuzeGroep
            DhDbLog.LogAssert(NextGroepIndexMultiKeuzeGroep == StartGroepIndexEnkeleKeuzeGroepen, "WG_GR_G_HRNRDGRP_NGROEPMLTI");

            /// FTT: Check NextGroepIndexEnkeleKeuzeGroep
            DhDbLog.LogAssert(NextGroepIndexEnkeleKeuzeGroep == InputGroepenInfo.AantalGroepen, "WG_GR_G_HRNRDGRP_NGROEPSNGL");
        }

        /// <summary>
        /// Het herschikken van TeHerschikkenRow zodat deze gelijk lopen met de herordeningsinformatie in OudGroep2NewGroepRow
        /// </summary>
        /// <param name="TeHerschikkenRow">De nog te herordenen input</param>
        /// <param name="AantalGroepen">Lengte van de in/output-array</param>
        private void HerschikDeGroepen(byte[] TeHerschikkenRow, byte AantalGroepen)
        {
            // A copy in HulpRow is needed because moving values in place would overwrite entries
            // not yet moved.
            for (int GeleendGroepId = 0; GeleendGroepId < AantalGroepen; GeleendGroepId++)
            {
                /// Kopieer naar de HulpRow
                this.HulpRow[GeleendGroepId] = TeHerschikkenRow[GeleendGroepId];
                /// En maak de plek leeg
                TeHerschikkenRow[GeleendGroepId] = (byte)0xff;
            }

            for (int GroepIdOud = 0; GroepIdOud < AantalGroepen; GroepIdOud++)
            {
                /// Vertalen oud=>nieuw
                byte GroepIdNieuw = this.OudGroep2NewGroepRow[GroepIdOud];

                // Each new slot may be filled only once; a second hit means the mapping is not
                // one-to-one.
                DhDbLog.LogAssert(TeHerschikkenRow[GroepIdNieuw] == (byte)0xFF, "WG_GR_G_HRSCDGRP_NOTLEEG");

                /// De waarde van de oude plek naar de nieuwe plek verplaatsen
                TeHerschikkenRow[GroepIdNieuw] = this.HulpRow[GroepIdOud];
            }
        }

        /// <summary>
        /// Berekening Dode Opties: de opties van een Node die niet voorkomen in de meegegeven mogelijke waarden.
        /// </summary>
        /// <param name="AplNode">Het Complexe Applicatie Node zelf</param>
        /// <param name="MogelijkeWaardenTotaal">De mogelijke waarden van deze Node</param>
        /// <param name="AantalOpties">Uitvoervariabele: Aantal keuzes resp. sets</param>
        /// <returns>Alle Dode Opties voor deze Complexe Applicatie Node</returns>
        private static uint GeefDodeOpties(iWcGrApplicatieNode AplNode, uint MogelijkeWaardenTotaal, out byte AantalOpties)
        {
            uint DodeOpties;

            // The universal group is passed through with AantalOpties 0 rather than masked.
            if (MogelijkeWaardenTotaal == MOGELIJKE_WAARDEN_GROEP_VAN_1)
            {
                /// Universele groep
                DodeOpties = MOGELIJKE_WAARDEN_GROEP_VAN_1;
                AantalOpties = 0;
            }
            else
            {
                uint Alles;

                if (AplNode is WcGrKeuzeNode)
                {
                    /// Mogelijke Keuzes
                    WcGrKeuzeNode AplKeuzeNode = (WcGrKeuzeNode)AplNode;
                    Alles = AplKeuzeNode.AlleMogelijkeKeuzes;

                    AantalOpties = AplKeuzeNode.AantalKeuzes;
                }
                else if (AplNode is WcGrSetNode)
                {
                    /// Mogelijke Sets
                    WcGrSetNode AplSetNode = (WcGrSetNode)AplNode;
                    Alles = AplSetNode.AlleMogelijkeSets;

                    AantalOpties = AplSetNode.AantalSets;
                }
                else
                {
                    // For an unknown node type the assert fires and the result is 0 with 0
                    // options.
                    DhDbLog.LogAssert(false, "WG_GR_G_GFDODOPTS_APLNODTP");

                    /// 'Compiler Happy'
                    Alles = 0x00;
                    AantalOpties = 0x00;
                }

                // Dead options are the existing options that are not among the possible values,
                // e.g. all 0b1111 and possible 0b0101 give 0b1010.
                DodeOpties = ~MogelijkeWaardenTotaal & Alles;
            }

            return DodeOpties;
        }

        /// <summary>
        /// Geeft een leesbare weergave van een dode/levende-optiesmask: "[U]" voor de universele groep, "[-]" voor een leeg masker, "[1=NT]" voor alleen de eerste levende optie, en anders het masker (binair of hexadecimaal) met het aantal opties.
        /// </summary>
        /// <param name="Opties">Het weer te geven masker</param>
        /// <param name="Levend">Gaat het om levende opties</param>
        /// <param name="BinairFormat">Binaire i.p.v. hexadecimale weergave</param>
        /// <param name="AantalOpties">Het minimaal aantal bits bij binaire weergave</param>
        /// <returns>De string-weergave van het masker</returns>
        private static string GeefOptiesString(uint Opties, bool Levend, bool BinairFormat, byte AantalOpties)
        {
            string Rslt;

            if (Opties == MOGELIJKE_WAARDEN_GROEP_VAN_1)
            {
                Rslt = "[U]";
            }
            else if (Opties == 0)
            {
                Rslt = "[-]";
            }
            else if (Levend && Opties == 1)
            {
                // A live mask holding only bit 0 gets its own short form.
                Rslt = "[1=NT]";
            }
            else
            {
                byte AantalOptiesWerkelijk = TelOpties(Opties);
                string OptiesString;

                if (BinairFormat)
                {
                    // PadLeft pads to at least AantalOpties digits but never cuts; e.g. 5 with 4
                    // options gives "b0101", shown as "[b0101:#2]".
                    OptiesString = "b" + Convert.ToString((long)Opties, 2).PadLeft(AantalOpties, '0');
                }
                else
                {
                    // Hex output has no padding, e.g. 0x1A gives "[1A:#3]".
                    OptiesString = Opties.ToString("X");
                }

                Rslt = "[" + OptiesString + ":#" + AantalOptiesWerkelijk.ToString() + "]";
            }

            return Rslt;
        }

        /// <summary>
        /// Telt het aantal '1'-bits in een opties-masker
        /// </summary>
        /// <param name="Opties">De te tellen mask</param>
        /// <returns>AantalOpties</returns>
        private static byte TelOpties(uint Opties)
        {
            byte AantalOpties = 0;
            uint Resterend = Opties;

            /// Hoogstens 32 keer
            do
            {
                if ((Resterend & 0x01) != 0x00)
                {   /// Gevonden
                    AantalOpties++;
                }

                Resterend >>= 1;
            } while (Resterend != 0);

            return AantalOpties;
        }

        /// <summary>
        /// Zet een lijst van NodeInputWaarde's om in een leesbare string
        /// </summary>
        /// <param name="NodeInputWaardeList">De om te zetten lijst</param>
        /// <returns>De leesbare string</returns>
        private string NodeInputWaardeListNaarString(List<WcGrNodeInputWaarde> NodeInputWaardeList)
        {
            string Rslt;

            if (NodeInputWaardeList == null)
            {
                Rslt = "[null-lijst]";
            }
            else if (NodeInputWaardeList.Count == 0)
            {
                Rslt = "[lege-lijst]";
            }
            else
            {
                // Starts as null and is built by concatenation; since the list is not empty, at
                // least one piece is added.
                Rslt = null;

                foreach (WcGrNodeInputWaarde Niw in NodeInputWaardeList)
                {
                    if (Niw == null)
                    {
                        Rslt += "[NULL]";
                    }
                    else
                    {
                        Rslt += Niw.NaarString();
                    }
                }
            }

            return Rslt;
        }

        /// <summary>
        /// De interne routine voor het wegschrijven van de graaf naar een BIN-file.
        /// </summary>
        /// <param name="BinFileDir">De directory van de BIN-file</param>
        /// <param name="BinFileNaam">De file-naam</param>
        /// <param name="VingerAfdruk">De code van de graaf</param>
        /// <param name="SkipCachingInfo">Schrijf geen caching-informatie van de Nodes weg</param>
        private void MaakBinFileIntern(string BinFileDir, string BinFileNaam, string VingerAfdruk, bool SkipCachingInfo)
        {
            FileStream FileStrm = null;
            BinaryWriter BinW = null;

            try
            {
                DhDbLog.LogTrace("WG_GR_G_MKBINFLI_START", DhDbLogSeverity.Duidelijk, this.ApplicatieGraphIdStr, "Start MaakBinFile: [" + BinFileDir + "][" + BinFileNaam + "], code=[" + VingerAfdruk + "]");

                /// Conditios sine qua non
                DhDbLog.LogAssert(!string.IsNullOrEmpty(VingerAfdruk), "WG_GR_G_MKBINFL_VNGRAFDR");
                // Only a condensed graph with at least one node may be written; the exceptions
                // thrown here are wrapped in the DhDbException below.
                if (!this.IsGecondenseerd)
                {
                    throw new DhDbException("WG_GR_G_MKBINFLI_NTCONDENS", DhDbLogSeverity.Ernstig, this.ApplicatieGraphIdStr, "Mag geen BinFile maken van een nog niet gecondenseeerde Graph", null);
                }
                if (this.AantNodes == 0)
                {
                    throw new DhDbException("WG_GR_G_MKBINFLI_NONODES", DhDbLogSeverity.Ernstig, this.ApplicatieGraphIdStr, "Mag geen BinFile maken van een Graph zonder Nodes", null);
                }

                long AantBytesInFile;
                this.MaakBinFileSub(BinFileDir, BinFileNaam, VingerAfdruk, SkipCachingInfo, out FileStrm, out BinW, out AantBytesInFile);

                DhDbLog.LogTrace("WG_GR_G_MKBINFLI_END", DhDbLogSeverity.Duidelijk, this.ApplicatieGraphIdStr, string.Format("Einde MaakBinFile: len={0:N0}, [{1}][{2}], code=[{3}]", AantBytesInFile, BinFileDir, BinFileNaam, VingerAfdruk));
            }
            catch (Exception Excp)
            {
                throw new DhDbException("WG_GR_G_MKBINFLI_EXCEP", DhDbLogSeverity.Ernstig, this.ApplicatieGraphIdStr, "Functie MaakBinFile faalt: [" + BinFileDir + "][" + BinFileNaam + "], code=[" + VingerAfdruk + "]", Excp);
            }
            finally
            {
                // The writer is closed before the stream; both are out parameters of
                // MaakBinFileSub, so they are closed even if the failure happens after they are
                // created.
                if (BinW != null)
                {
                    BinW.Close();
                }

                if (FileStrm != null)
                {
                    FileStrm.Close();
                }
            }
        }


        private void MaakBinFileSub(string BinFileDir, string BinFileNaam, string VingerAfdruk, bool SkipCachingInfo, out FileStream FileStrm, out BinaryWriter BinW, out long AantBytesInFile)
        {
            /// Eerst de consistentie van de graaf controleren
            this.ControleerConsistentieGraph("Voor maken BinFile", true);

            /// Maak zonodig de dir aan
            DhDbFiler.MaakZonodigDir(BinFileDir);

            /// Maak nu de file zelf
            string FileNaamIncDir = DhDbFiler.PathCombine(BinFileDir, BinFileNaam + ".dat");

            // FileMode.Create overwrites an existing file, and FileShare.None locks it while
            // writing.
            FileStrm = new FileStream(FileNaamIncDir, FileMode.Create, FileAccess.Write, FileShare.None, 8192, FileOptions.SequentialScan);
            BinW = new BinaryWriter(FileStrm, Encoding.UTF8);

            this.BinWrite(BinW, VingerAfdruk, SkipCachingInfo, out AantBytesInFile);
        }

        private void BinWrite(BinaryWriter BinW, string VingerAfdruk, bool SkipCachingInfo, out long AantBytesInFile)
        {
            try
            {
                this.BinWriteMetaInfo(BinW, VingerAfdruk);
                this.BinWriteOverigeDingetjes(BinW);
                this.BinWriteAantallenEnHoogsteIndexen(BinW);

                /// Schrijf eerst de Sentinel-Nodes weg
                this.SuperRoot.BinWrite(BinW);
                this.SuperLeaf.BinWrite(BinW);

                /// Nodes schrijven, mag/moet in stijgende volgorde
                this.BinWriteNodes(BinW, SkipCachingInfo);

                /// Clusters schrijven, mag/moet in stijgende volgorde
                this.BinWriteClusters(BinW);

                /// Edges schrijven, mag/moet in stijgende volgorde
                this.BinWriteEdges(BinW);

                /// DeelGraphs schrijven, mag/moet in stijgende volgorde
                this.BinWriteDeelGraphs(BinW);

                /// Registreer de lengte van de file
                AantBytesInFile = BinW.BaseStream.Position;

                /// Markeer de file als volledig geschreven via de eerste byte
                BinW.BaseStream.Position = 0;
                // The first byte was written as 0 at the start and is set to 1 only after
                // everything else is written, so a file whose first byte is still 0 was not
                // completed. Any exception before this point leaves that marker at 0.
                BinW.Write((byte)1);
            }
            catch (Exception Excp)
            {
                throw new DhDbException("WG_GR_G_BINWRIT_EXCEP", DhDbLogSeverity.Ernstig, this.ApplicatieGraphIdStr, "Schrijven inhoud van BinFile faalt", Excp);
            }
        }

        private void BinWriteMetaInfo(BinaryWriter BinW, string VingerAfdruk)
        {
            // The marker byte must land at offset 0, because BinWrite later rewinds to position 0
            // to set it.
            DhDbLog.LogAssert(BinW.BaseStream.Position == 0, "WG_GR_G_BINWOVRDNG_POSVALID");

            // Placeholder for the completion marker, overwritten with 1 by BinWrite once the whole
            // graph is written; the uint 1 after it is written as a fixed value ahead of the
            // strings.
            BinW.Write((byte)0);
            BinW.Write(1u);

            /// Schrijf zowel de vinger-afdruk als de graaf-code en -tag weg
            WcGrGraphBinFileTools.WriteStringOfNull(VingerAfdruk, BinW);
            WcGrGraphBinFileTools.WriteStringOfNull(this.ApplicatieGraphIdStr, BinW);
            WcGrGraphBinFileTools.WriteStringOfNull(this.ApplicatieGraphTag, BinW);
        }

        private void BinWriteOverigeDingetjes(BinaryWriter BinW)
        {
            BinW.Write(this.MaxTypologie);
            BinW.Write(this.EvalNodeKoudCacheWorstCaseLengte);
        }

        private void BinWriteAantallenEnHoogsteIndexen(BinaryWriter BinW)
        {
            int HoogsteElementIndex = this.GeefHoogsteGebruikteIndex(this.ElementList);
            int HoogsteClusterIndex = this.GeefHoogsteGebruikteIndex(this.ClusterList);
            int HoogsteEdgeIndex = this.GeefHoogsteGebruikteIndex(this.EdgeList);
            int AantalKoppelEdges = this.KoppelEdgeList.Count;
            int HoogsteDeelGraphIndex = this.GeefHoogsteGebruikteIndex(this.DeelGraphList);

            BinW.Write(this.AantNodes);
            BinW.Write(this.AantClusters);
            BinW.Write(this.AantEdges);
            // The counts come before the highest indexes, in this fixed order; the reader must
            // read them in the same order.
            BinW.Write(AantalKoppelEdges);
            BinW.Write(this.AantDeelGraphs);

            BinW.Write(HoogsteElementIndex);
            BinW.Write(HoogsteClusterIndex);
            BinW.Write(HoogsteEdgeIndex);
            BinW.Write(HoogsteDeelGraphIndex);

            DhDbLog.LogTrace("WG_GR_G_BWNEHIIND_STATS", DhDbLogSeverity.Duidelijk, this.ApplicatieGraphIdStr, string.Format("BinWrite: #Node={0}, #Edge={1}(hi={2}), #Cluster={3}(hi={4}), ", this.AantNodes, this.AantEdges, HoogsteEdgeIndex, this.AantClusters, HoogsteClusterIndex) + string.Format("#KoppelEdge={0}, #DeelGraph={1}(hi={2}), hi-Element={3}", AantalKoppelEdges, this.AantDeelGraphs, HoogsteDeelGraphIndex, HoogsteElementIndex));
        }

        private int GeefHoogsteGebruikteIndex<T>(List<T> Lst)
        {
            // Trailing null slots are skipped, so the result is the last non-null index; an empty
            // or all-null list gives -1.
            int InxHi = Lst.Count - 1;

            for (; InxHi >= 0 && Lst[InxHi] == null; InxHi--) { }

            return InxHi;
        }

        private void BinWriteNodes(BinaryWriter BinW, bool SkipCachingInfo)
        {
            for (int Ix = 0; Ix < this.ElementList.Count; Ix++)
            {
                // Elements that are not WcGrGraphNode, such as clusters, are skipped here and
                // written by BinWriteClusters instead.
                WcGrGraphNode Node = this.ElementList[Ix] as WcGrGraphNode;

                if (Node != null)
                {
                    Node.BinWrite(BinW, SkipCachingInfo);
                }
            }
        }

        private void BinWriteClusters(BinaryWriter BinW)
        {
            for (int Ix = 0; Ix < this.ClusterList.Count; Ix++)
            {
                WcGrGraphCluster Cluster = this.ClusterList[Ix];

                if (Cluster != null)
                {
                    Cluster.BinWrite(BinW);
                }
            }
        }

        private void BinWriteEdges(BinaryWriter BinW)
        {
            for (int Ix = 0; Ix < this.EdgeList.Count; Ix++)
            {
                WcGrGraphEdge Edge = this.EdgeList[Ix];

                if (Edge != null)
                {
                    Edge.BinWrite(BinW);
                }
            }
        }

        private void BinWriteDeelGraphs(BinaryWriter BinW)
        {
            for (int Ix = 0; Ix < this.DeelGraphList.Count; Ix++)
            {
                WcGrDeelGraph DeelGraph = this.DeelGraphList[Ix];

                if (DeelGraph != null)
                {
                    DeelGraph.BinWrite(BinW);
                }
            }
        }

        private void VulGraphMetBinFileData(WcGrGraphBinFileGraph BinFileGraph)
        {
            try
            {
                this.ZetMetaInfo(BinFileGraph);
                this.ZetOverigeDingetjes(BinFileGraph);
                this.ZetAantallen(BinFileGraph);
                this.ZetFreeLists(BinFileGraph);
                this.VulEdgeList(BinFileGraph);
                // Must run after VulEdgeList, because koppel edges refer to the Edge objects
                // already in EdgeList by GraphEdgeId instead of creating new ones.
                this.VulKoppelEdgeList(BinFileGraph);
                this.VulElementList(BinFileGraph);
                // The sentinel nodes are looked up by their element id, so ElementList must be
                // filled before this; a wrong id throws out of range or fails the cast, and that
                // is wrapped in the DhDbException below.
                this.SuperRoot = (WcGrGraphSentinelNode)this.ElementList[BinFileGraph.SuperRoot.GraphElementId];
                this.SuperLeaf = (WcGrGraphSentinelNode)this.ElementList[BinFileGraph.SuperLeaf.GraphElementId];
                // Must run after VulElementList, because each cluster is taken from ElementList by
                // its GraphElementId rather than built anew.
                this.VulClusterList(BinFileGraph);
                this.VulDeelGraphList(BinFileGraph);

                /// Check de referenties in de Edges
                this.CheckElementReferentiesInEdges(BinFileGraph);

                /// Eerst de Clusters aanvullen, daarna de overige Elementen
                this.VulClusterListAan(BinFileGraph);
                this.VulElementListAan(BinFileGraph);
            }
            catch (Exception Excp)
            {
                throw new DhDbException("WG_GR_G_VLGRMTBFDTA_EXCEP", DhDbLogSeverity.Ernstig, this.ApplicatieGraphIdStr, "Vullen graph met BinFile-data faalt", Excp);
            }
        }

        private void ZetMetaInfo(WcGrGraphBinFileGraph BinFileGraph)
        {
            this.BinFileVersie = BinFileGraph.BinFileVersie;
            this.BinFileVingerAfdruk = BinFileGraph.BinFileVingerAfdruk;
            this.BinFileApplicatieGraphIdStr = BinFileGraph.BinFileApplicatieGraphIdStr;
            this.BinFileApplicatieGraphTag = BinFileGraph.BinFileApplicatieGraphTag;
        }

        private void ZetOverigeDingetjes(WcGrGraphBinFileGraph BinFileGraph)
        {
            this.MaxTypologie = BinFileGraph.MaxTypologie;
            // MaxTypologie is the highest typology number, so the count is one more, e.g. 3 gives
            // 4; the byte cast wraps 255 to 0.
            this.AantalTypologieen = (byte)(this.MaxTypologie + 1);
            this.EvalNodeKoudCacheWorstCaseLengte = BinFileGraph.EvalNodeKoudCacheWorstCaseLengte;
            // A graph read from a file always counts as condensed, since only condensed graphs are
            // written.
            this.IsGecondenseerd = true;
        }

        private void ZetAantallen(WcGrGraphBinFileGraph BinFileGraph)
        {
            this.AantNodes = BinFileGraph.AantNodes;
            this.AantClusters = BinFileGraph.AantClusters;
            this.AantEdges = BinFileGraph.AantEdges;
            this.AantDeelGraphs = BinFileGraph.AantDeelGraphs;
        }

        private void ZetFreeLists(WcGrGraphBinFileGraph BinFileGraph)
        {
            this.ElementFreeList = BinFileGraph.ElementFreeList;
            this.ClusterFreeList = BinFileGraph.ClusterFreeList;
            this.EdgeFreeList = BinFileGraph.EdgeFreeList;
            this.DeelGraphFreeList = BinFileGraph.DeelGraphFreeList;
        }

        private void VulEdgeList(WcGrGraphBinFileGraph BinFileGraph)
        {
            // The capacity is the highest used index plus 1, e.g. 7 for highest index 6, which is
            // also the length the list gets when EdgeRow holds slots up to that index.
            this.EdgeList = new List<WcGrGraphEdge>(BinFileGraph.HoogsteEdgeIndex + 1);

            // Null slots are kept as null entries, so each edge's list index stays equal to its id
            // in the file.
            for (int EdgeId = 0; EdgeId < BinFileGraph.EdgeRow.Length; EdgeId++)
            {
                WcGrGraphBinFileEdge BinFileEdge = BinFileGraph.EdgeRow[EdgeId];
                WcGrGraphEdge Edge;

                if (BinFileEdge == null)
                {
                    Edge = null;
                }
                else
                {
                    Edge = new WcGrGraphEdge(BinFileEdge);
                }

                this.EdgeList.Add(Edge);
            }
        }

        private void VulKoppelEdgeList(WcGrGraphBinFileGraph BinFileGraph)
        {
            this.KoppelEdgeList = new List<WcGrGraphEdge>(BinFileGraph.AantalKoppelEdges);

            for (int KoppelEdgeIndex = 0; KoppelEdgeIndex < BinFileGraph.KoppelEdgeRow.Length; KoppelEdgeIndex++)
            {
                WcGrGraphBinFileEdge BinFileEdge = BinFileGraph.KoppelEdgeRow[KoppelEdgeIndex];

                DhDbLog.LogAssert(BinFileEdge != null, "WG_GR_G_VLKEDGLST_KEDGNLL");
                // Koppel edges must appear in the file in order of their KoppelEdgeIndex, so that
                // list position and index agree.
                DhDbLog.LogAssert(BinFileEdge.KoppelEdgeIndex == KoppelEdgeIndex, "WG_GR_G_VLKEDGLST_KEDGINDX");

                int GraphEdgeId = BinFileEdge.GraphEdgeId;
                WcGrGraphEdge Edge = this.EdgeList[GraphEdgeId];

                this.KoppelEdgeList.Add(Edge);
            }
        }

        private void VulElementList(WcGrGraphBinFileGraph BinFileGraph)
        {
            this.ElementList = new List<WcGrGraphElement>(BinFileGraph.HoogsteElementIndex + 1);

            // Null slots are kept so that list index equals GraphElementId; an unknown element
            // type asserts and leaves a null slot.
            for (int ElmId = 0; ElmId < BinFileGraph.ElementRow.Length; ElmId++)
            {
                WcGrGraphBinFileElement BinFileElm = BinFileGraph.ElementRow[ElmId];
                WcGrGraphElement Elm;

                if (BinFileElm == null)
                {
                    Elm = null;
                }
                else if (BinFileElm is WcGrGraphBinFileSentinelNode)
                {
                    Elm = new WcGrGraphSentinelNode((WcGrGraphBinFileSentinelNode)BinFileElm, BinFileGraph, this);
                }
                else if (BinFileElm is WcGrGraphBinFileNode)
                {
                    Elm = new WcGrGraphNode((WcGrGraphBinFileNode)BinFileElm, BinFileGraph, this);
                }
                else if (BinFileElm is WcGrGraphBinFileCluster)
                {
                    Elm = new WcGrGraphCluster((WcGrGraphBinFileCluster)BinFileElm, BinFileGraph, this);
                }
                else
                {
                    DhDbLog.LogAssert(false, "WG_GR_G_VLELMLST_ELMTP");
                    Elm = null;
                }

                this.ElementList.Add(Elm);
            }
        }

        private void VulClusterList(WcGrGraphBinFileGraph BinFileGraph)
        {
            this.ClusterList = new List<WcGrGraphCluster>(BinFileGraph.HoogsteClusterIndex + 1);

            for (int ClusId = 0; ClusId < BinFileGraph.ClusterRow.Length; ClusId++)
            {
                WcGrGraphBinFileCluster BinFileCluster = BinFileGraph.ClusterRow[ClusId];
                WcGrGraphCluster Cluster;

                if (BinFileCluster == null)
                {
                    Cluster = null;
                }
                else
                {
                    // The cluster's id must equal its position in ClusterRow.
                    DhDbLog.LogAssert(BinFileCluster.GraphClusterId == ClusId, "WG_GR_G_VLCLSLST_CLSINDX");

                    int ElmId = BinFileCluster.GraphElementId;
                    WcGrGraphElement Elm = this.ElementList[ElmId];

                    DhDbLog.LogAssert(Elm is WcGrGraphCluster, "WG_GR_G_VLCLSLST_CLSNOTCLS");

                    Cluster = (WcGrGraphCluster)Elm;
                }

                this.ClusterList.Add(Cluster);
            }
        }

        private void VulDeelGraphList(WcGrGraphBinFileGraph BinFileGraph)
        {
            this.DeelGraphList = new List<WcGrDeelGraph>(BinFileGraph.HoogsteDeelGraphIndex + 1);

            for (int DgId = 0; DgId < BinFileGraph.DeelGraphRow.Length; DgId++)
            {
                WcGrGraphBinFileDeelGraph BinFileDeelGraph = BinFileGraph.DeelGraphRow[DgId];
                WcGrDeelGraph DeelGraph;

                if (BinFileDeelGraph == null)
                {
                    DeelGraph = null;
                }
                else
                {
                    DeelGraph = new WcGrDeelGraph(BinFileDeelGraph, BinFileGraph, this);
                }

                this.DeelGraphList.Add(DeelGraph);
            }
        }

        private void CheckElementReferentiesInEdges(WcGrGraphBinFileGraph BinFileGraph)
        {
            for (int EdgeId = 0; EdgeId < BinFileGraph.EdgeRow.Length; EdgeId++)
            {
                WcGrGraphBinFileEdge BinFileEdge = BinFileGraph.EdgeRow[EdgeId];

                if (BinFileEdge != null)
                {
                    WcGrGraphEdge Edge = this.EdgeList[EdgeId];

                    // For each reference kind, the -1 "none" in the file must match a null
                    // reference on the rebuilt Edge, in both directions.
                    DhDbLog.LogAssert((BinFileEdge.OuderNodeId == -1) == (Edge.QHoortBijOuderNode == null), "WG_GR_G_CELMRFIEDG_EDGREFODRNOD");
                    DhDbLog.LogAssert((BinFileEdge.KindNodeId == -1) == (Edge.QHoortBijKindNode == null), "WG_GR_G_CELMRFIEDG_EDGREFKNDNOD");
                    DhDbLog.LogAssert((BinFileEdge.OuderClusterId == -1) == (Edge.QHoortBijOuderCluster == null), "WG_GR_G_CELMRFIEDG_EDGREFODRCLS");
                    DhDbLog.LogAssert((BinFileEdge.KindClusterId == -1) == (Edge.QHoortBijKindCluster == null), "WG_GR_G_CELMRFIEDG_EDGREFKNDCLS");
                    DhDbLog.LogAssert((BinFileEdge.ClusterInternId == -1) == (Edge.QHoortBijClusterIntern == null), "WG_GR_G_CELMRFIEDG_EDGREFCLSINT");
                }
            }
        }

        private void VulClusterListAan(WcGrGraphBinFileGraph BinFileGraph)
        {
            /// Vul per Cluster de bevatte Nodes en controleer deze
            for (int ClusId = 0; ClusId < BinFileGraph.ClusterRow.Length; ClusId++)
            {
                WcGrGraphBinFileCluster BinFileCluster = BinFileGraph.ClusterRow[ClusId];

                if (BinFileCluster != null)
                {
                    WcGrGraphCluster Cluster = this.ClusterList[ClusId];

                    this.VulNodesInBijClusterEnCheck(Cluster, BinFileCluster);
                }
            }
        }

        private void VulNodesInBijClusterEnCheck(WcGrGraphCluster Cluster, WcGrGraphBinFileCluster BinFileCluster)
        {
            Cluster.BevatNodes = new WcGrGraphNode[BinFileCluster.BevatNodes.Length];

            for (int Indx = 0; Indx < BinFileCluster.BevatNodes.Length; Indx++)
            {
                int ElmId = BinFileCluster.BevatNodes[Indx];
                WcGrGraphElement Elm = this.ElementList[ElmId];

                DhDbLog.LogAssert(Elm is WcGrGraphNode, "WG_GR_G_VLNDIBCLC_CLSNODREF");

                WcGrGraphNode Node = (WcGrGraphNode)Elm;
                // The position of a node in the file's BevatNodes list must equal its own
                // IndexInCluster, e.g. the node at slot 2 must have IndexInCluster 2.
                DhDbLog.LogAssert(Node.IndexInCluster == Indx, "WG_GR_G_VLNDIBCLC_CLSNODIDX");
                // A node may belong to only one cluster; a second cluster listing the same node
                // trips this assert because ZitInCluster was already set.
                DhDbLog.LogAssert(Node.ZitInCluster == null, "WG_GR_G_VLNDIBCLC_CLSNODTWICE");

                Cluster.BevatNodes[Indx] = Node;
                Node.ZitInCluster = Cluster;
            }
        }

        private void VulElementListAan(WcGrGraphBinFileGraph BinFileGraph)
        {
            /// Vul per Element de DeelGraph- en TopSort-referenties en controleer de Cluster-relatie
            for (int ElmId = 0; ElmId < BinFileGraph.ElementRow.Length; ElmId++)
            {
                WcGrGraphBinFileElement BinFileElm = BinFileGraph.ElementRow[ElmId];

                if (BinFileElm != null)
                {
                    WcGrGraphElement Elm = this.ElementList[ElmId];

                    this.VulDeelGraphReferenties(Elm, BinFileElm);
                    this.VulTopSortReferenties(Elm, BinFileElm, BinFileGraph);
                    CheckRelatieTussenClusterEnNodes(Elm, BinFileElm);
                }
            }
        }

        private void VulDeelGraphReferenties(WcGrGraphElement Elm, WcGrGraphBinFileElement BinFileElm)
        {
            // Only sentinel nodes have no DeelGraph (-1); every other element must refer to an
            // existing DeelGraph.
            if (BinFileElm.DeelGraphId == -1)
            {
                DhDbLog.LogAssert(Elm is WcGrGraphSentinelNode, "WG_GR_G_VLDGREFS_SENTNODG1");
            }
            else
            {
                DhDbLog.LogAssert(!(Elm is WcGrGraphSentinelNode), "WG_GR_G_VLDGREFS_SENTNODG2");

                WcGrDeelGraph DeelGraph = this.DeelGraphList[BinFileElm.DeelGraphId];

                DhDbLog.LogAssert(DeelGraph != null, "WG_GR_G_VLDGREFS_DGNLL");

                Elm.DeelGraph = DeelGraph;
            }
        }

        private void VulTopSortReferenties(WcGrGraphElement Elm, WcGrGraphBinFileElement BinFileElm, WcGrGraphBinFileGraph BinFileGraph)
        {
            int RefId;

            /// TopSort2Leaf
            RefId = BinFileElm.TopSort2LeafElmId;
            if (RefId != -1)
            {
                WcGrGraphElement RefElm = this.ElementList[RefId];

                DhDbLog.LogAssert(RefElm != null, "WG_GR_G_VLTPSRTRF_TS2LNLL");
                // The links must be mutual: if A points to B as TopSort2Leaf, B must point back to
                // A as TopSort2Root.
                DhDbLog.LogAssert(BinFileGraph.ElementRow[RefId].TopSort2RootElmId == Elm.GraphElementId, "WG_GR_G_VLTPSRTRF_TS2LBACK");

                /// Volgorde-check op TopSortNr
                DhDbLog.LogAssert(this.ElementList[RefId].TopSortNr < Elm.TopSortNr, "WG_GR_G_VLTPSRTRF_TS2LTSNR");

                Elm.TopSort2Leaf = RefElm;
            }

            /// TopSort2Root
            RefId = BinFileElm.TopSort2RootElmId;
            if (RefId != -1)
            {
                WcGrGraphElement RefElm = this.ElementList[RefId];

                DhDbLog.LogAssert(RefElm != null, "WG_GR_G_VLTPSRTRF_TS2RNLL");
                DhDbLog.LogAssert(BinFileGraph.ElementRow[RefId].TopSort2LeafElmId == Elm.GraphElementId, "WG_GR_G_VLTPSRTRF_TS2RBACK");

                /// Volgorde-check op TopSortNr
                DhDbLog.LogAssert(this.ElementList[RefId].TopSortNr > Elm.TopSortNr, "WG_GR_G_VLTPSRTRF_TS2RTSNR");

                Elm.TopSort2Root = RefElm;
            }
        }

        private static void CheckRelatieTussenClusterEnNodes(WcGrGraphElement Elm, WcGrGraphBinFileElement BinFileElm)
        {
            /// Alleen voor Nodes
            if (Elm is WcGrGraphNode)
            {
                WcGrGraphNode Node = (WcGrGraphNode)Elm;
                // This cast assumes every WcGrGraphNode element was read from a
                // WcGrGraphBinFileNode.
                WcGrGraphBinFileNode BinFileNode = (WcGrGraphBinFileNode)BinFileElm;

                // A node without a cluster in the file (-1) must still have ZitInCluster null
                // after VulClusterListAan, and a node with a cluster must have it set.
                DhDbLog.LogAssert((BinFileNode.ZitInCluster == -1) == (Node.ZitInCluster == null), "WG_GR_G_CHRLTCEN_NODREFCLS");
            }
        }
        #endregion
    }
}
