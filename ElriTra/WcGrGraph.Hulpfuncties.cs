using System;
using System.Collections.Generic;
using DorviNo;

namespace ElriTra
{
    /// <summary>
    /// Dit is de class die de WoonConnect-gerelateerde graph houdt.
    /// </summary>
    public partial class WcGrGraph
    {
        //================================================================================================================
        //
        // DEELGRAPH-BEREKENING
        //
        //================================================================================================================
        //
        /// <summary>
        /// (Recursieve) subroutine om alle elementen te bepalen die in hetzelfde deelgraph als Elm voorkomen.
        /// Het deelgraph is daarbij opgegeven in Elm.DeelGraph. Na de routine bevat Hash alle elementen die via kind- en
        /// ouder-edges bereikbaar zijn en tot hetzelfde deelgraph behoren. De recursie stopt als Hash het element al bevat.
        /// </summary>
        //
        private static void MaakDeelGraphInHashSet(WcGrGraphElement Elm, HashSet<WcGrGraphElement> Hash)
        {
            // Voeg het element toe aan de Hashtabel.
            DhDbLog.LogAssert(Hash.Add(Elm), "WG_GR_G_MKDGIHS_ADDERR");

            // Roep deze routine indien nodig; recursief voor alle kinderen van het element.
            for (DhDbQueueElement qn = Elm.QOmvatKindEdges.Next; qn != qn.QHead; qn = qn.Next)
            {
                WcGrGraphElement kindElement = ((WcGrGraphEdge)qn.Data).GeefKindElementMacro();
                // Sentinel nodes are skipped, as are elements in another subgraph. Without the
                // Contains check, cycles through both parent and child edges would recurse
                // forever. The same check makes the Add assertion fail only on a double visit.
                if (!(kindElement is WcGrGraphSentinelNode) && !Hash.Contains(kindElement) && (kindElement.DeelGraph == Elm.DeelGraph))
                {
                    MaakDeelGraphInHashSet(kindElement, Hash);
                }
            }

            // Idem voor alle ouders van het element.
            for (DhDbQueueElement qn = Elm.QOmvatOuderEdges.Next; qn != qn.QHead; qn = qn.Next)
            {
                WcGrGraphElement ouderElement = ((WcGrGraphEdge)qn.Data).GeefOuderElementMacro();
                if (!(ouderElement is WcGrGraphSentinelNode) && !Hash.Contains(ouderElement) && (ouderElement.DeelGraph == Elm.DeelGraph))
                {
                    MaakDeelGraphInHashSet(ouderElement, Hash);
                }
            }
        }

        //================================================================================================================
        //
        // LEZEN & CONTROLEREN GRAPH
        //
        //================================================================================================================
        //
        /// <summary>
        /// Controleert een gelezen ApplicatieNode uit de applicatie.
        /// </summary>
        /// 
        /// <param name="AplNode">
        /// Gelezen ApplicatieNode-element.
        /// </param>
        //
        private void CheckApplicatieNode(iWcGrApplicatieNode AplNode)
        {
            if (AplNode is WcGrKeuzeNode)
            {
                CheckKeuzeNode((WcGrKeuzeNode)AplNode);
            }
            else if (AplNode is WcGrSetNode)
            {
                CheckSetNode((WcGrSetNode)AplNode);
            }
            else DhDbLog.LogAssert(false, "WG_GR_G_CHKAPLNOD_APLNODTP");
        }

        /// <summary>
        /// Deelroutine van CheckApplicatieNode in geval van een KeuzeNode.
        /// </summary>
        /// 
        /// <param name="KeuzeNode">
        /// Gelezen KeuzeNode-element.
        /// </param>
        //
        private void CheckKeuzeNode(WcGrKeuzeNode KeuzeNode)
        {
            if (KeuzeNode.AantalKeuzes < 2)
            {
                throw new DhDbException("WG_GR_G_CHKKZNOD_NKEUZSML", DhDbLogSeverity.Fatal, ApplicatieGraphIdStr,
                    "KeuzeNode [" + KeuzeNode.ApplicatieNodeTag + "|" + KeuzeNode.ApplicatieNodeId.ToString() + "] heeft te weinig keuzes: "
                        + KeuzeNode.AantalKeuzes.ToString() + ", min="
                        + ((byte)2).ToString());
            }
            if (KeuzeNode.AantalKeuzes > WcGrGraphNodeExtensie.GraphNodeExtensie_KN.MaxAantalKeuzes)
            {
                throw new DhDbException("WG_GR_G_CHKKZNOD_NKEUZBIG", DhDbLogSeverity.Fatal, ApplicatieGraphIdStr,
                    "KeuzeNode [" + KeuzeNode.ApplicatieNodeTag + "|" + KeuzeNode.ApplicatieNodeId.ToString() + "] heeft te veel keuzes: "
                        + KeuzeNode.AantalKeuzes.ToString() + ", max="
                        + WcGrGraphNodeExtensie.GraphNodeExtensie_KN.MaxAantalKeuzes.ToString());
            }
            // With N choices the mask has the lowest N bits set. For example, 3 choices give
            // (1<<3)-1 = 7, binary 111. Because N is at least 2 and at most the maximum, the shift
            // stays in range.
            uint shiftedUint = ((uint)1 << KeuzeNode.AantalKeuzes) - 1;
            DhDbLog.LogAssert(KeuzeNode.AlleMogelijkeKeuzes == shiftedUint, "WG_GR_G_CHKKZNOD_ALMGLKZ");
        }

        /// <summary>
        /// Deelroutine van CheckApplicatieNode in geval van een SetNode.
        /// </summary>
        /// 
        /// <param name="SetNode">
        /// Gelezen SetNode-element.
        /// </param>
        //
        private void CheckSetNode(WcGrSetNode SetNode)
        {
            if (SetNode.AantalSets < 2)
            {
                throw new DhDbException("WG_GR_G_CHKSTNOD_NSETSML", DhDbLogSeverity.Fatal, ApplicatieGraphIdStr,
                    "SetNode [" + SetNode.ApplicatieNodeTag + "|" + SetNode.ApplicatieNodeId.ToString() + "] heeft te weinig sets: "
                        + SetNode.AantalSets.ToString() + ", min=" + ((byte)2).ToString());
            }

            byte maxSetAantal = WcGrGraphNodeExtensie.GraphNodeExtensie_SN.MogelijkeWaardenAantalBits;
            if (SetNode.AantalSets > maxSetAantal)
            {
                throw new DhDbException("WG_GR_G_CHKSTNOD_NSETBIG", DhDbLogSeverity.Fatal, ApplicatieGraphIdStr,
                    "SetNode [" + SetNode.ApplicatieNodeTag + "|" + SetNode.ApplicatieNodeId.ToString() + "] heeft te veel sets: "
                        + SetNode.AantalSets.ToString() + ", max=" + maxSetAantal.ToString());
            }
            // This is the same lowest-N-bits mask as for choice nodes. For example, 4 sets give
            // 15, binary 1111.
            uint shiftedUint = ((uint)1 << SetNode.AantalSets) - 1;
            DhDbLog.LogAssert(SetNode.AlleMogelijkeSets == shiftedUint, "WG_GR_G_CHKSTNOD_ALMGLST");

            DhDbLog.LogAssert(SetNode.AantalKeuzes >= 2, "WG_GR_G_CHKSTNOD_NKEUZSML");
            DhDbLog.LogAssert(SetNode.AantalKeuzes <= WcGrGraphNodeExtensie.GraphNodeExtensie_SN.MaxAantalKeuzes, "WG_GR_G_CHKSTNOD_NKEUZBIG");
        }

        /// <summary>
        /// Controleert alle van het opgegeven topologische element uitgaande TopSort2Root-chains op de topologicalsortnr-regeling.
        /// </summary>
        /// 
        /// <param Name="Element">
        /// Het element waarvan uitgaande alle TopSort2Root-chains worden bekeken of de topologicalsortnr-regeling klopt
        /// </param>
        /// 
        /// <param Name="AantError">
        /// Referentie naar het aantal errors.
        /// </param>
        //
        private static void CheckTopSortNr(WcGrGraphElement Element, ref int AantError)
        {
            // Any failure during the check counts as one error. The check therefore keeps going
            // over the remaining elements instead of stopping.
            try
            {
                ControleerTopSortNr(Element, false);
            }
            catch
            {
                AantError = AantError + 1;
            }
        }

        private static void TurfIncrement(int[] TurfLijst, int TurfIndex)
        {
            // An index past the end is counted in the last slot, which acts as an overflow bucket
            // for all larger values.
            if (TurfIndex >= TurfLijst.Length)
            {
                TurfLijst[TurfLijst.Length - 1]++;
            }
            else
            {
                TurfLijst[TurfIndex]++;
            }
        }

        private static string TurfToString(int[] TurfLijst, string[] NaamLijst, string RestNaam, bool MetLegePlekken)
        {
            return TurfToStringSub(TurfLijst, -1, NaamLijst, RestNaam, MetLegePlekken);
        }

        private static string TurfToString(int[] TurfLijst, int TagOffset, string RestNaam, bool MetLegePlekken)
        {
            return TurfToStringSub(TurfLijst, TagOffset, null, RestNaam, MetLegePlekken);
        }

        private static string TurfToStringSub(int[] TurfLijst, int TagOffset, string[] NaamLijst, string RestNaam, bool MetLegePlekken)
        {
            bool restNaamIsGevuld = !string.IsNullOrEmpty(RestNaam);
            string strOut = "|";
            for (int i = 0; i < TurfLijst.Length; i++)
            {
                int aantal = TurfLijst[i];
                if (aantal > 0 | MetLegePlekken)
                {
                    string tagStr;
                    if (NaamLijst == null)
                    {
                        // Without a name list, the last slot gets RestNaam as its label, because
                        // it holds the overflow. Other slots are labelled with their index plus
                        // TagOffset.
                        if (restNaamIsGevuld && (i == (TurfLijst.Length - 1)))
                        {
                            tagStr = RestNaam;
                        }
                        else
                        {
                            tagStr = (i + TagOffset).ToString();
                        }
                    }
                    else
                    {
                        if (i >= NaamLijst.Length)
                        {
                            tagStr = RestNaam;
                        }
                        else
                        {
                            tagStr = NaamLijst[i];
                        }
                    }
                    strOut = strOut + tagStr + "=#" + aantal.ToString() + "|";
                }
            }
            // If no slot was written, the result is "leeg" instead of a lone "|".
            if (strOut.Length == 1) strOut = "leeg";
            return strOut;
        }

        private static string AantallenPerGrootteNaarString(SortedList<int, int> Grootte2Aantal)
        {
            string strOut = "|";
            foreach (KeyValuePair<int, int> kvp in Grootte2Aantal)
            {
                strOut = strOut + kvp.Key.ToString() + "=#" + kvp.Value.ToString() + "|";
            }
            return strOut;
        }

        private static void TurfAantallenPerGrootte(SortedList<int, int> Grootte2Aantal, int Aantal)
        {
            if (Grootte2Aantal.ContainsKey(Aantal))
            {
                Grootte2Aantal[Aantal]++;
            }
            else
            {
                Grootte2Aantal.Add(Aantal, 1);
            }
        }

        /// <summary>
        /// Verplaats het te bewegen element op haar nieuwe plek zonder hernummering e.d. Het element komt onder het target element te hangen.
        /// </summary>
        /// 
        /// <param name="TeVerplaatsenElement">
        /// Het te verplaatsen element.
        /// </param>
        /// 
        /// <param name="TargetElement">
        /// Waaronder het te verplaatsen element komt te hangen.
        /// </param>
        //
        private static void VerplaatsElementRichtingLeafInTopSort(WcGrGraphElement TeVerplaatsenElement,
            WcGrGraphElement TargetElement)
        {
            WcGrGraphElement oudeRoot = TeVerplaatsenElement.TopSort2Root;
            WcGrGraphElement nieuweLeaf = TargetElement.TopSort2Leaf;
            // This is the number gap between the moved element and its old root-side neighbour.
            // The elements from TargetElement up to the moved element shift up by exactly this
            // gap, so the numbers stay strictly ordered. For example, numbers 10 (old root) and 7
            // (moved) give a shift of 3 for each element in between.
            int updateAantal = oudeRoot.TopSortNr - TeVerplaatsenElement.TopSortNr;

            // The moved element takes over TargetElement's number before the shift. The loop then
            // raises TargetElement and every element up to, but not including, the moved element.
            TeVerplaatsenElement.TopSortNr = TargetElement.TopSortNr;
            for (WcGrGraphElement upd = TargetElement; upd != TeVerplaatsenElement; upd = upd.TopSort2Root)
            {
                upd.TopSortNr += updateAantal;
            }

            // Pas nieuwe koppeltjes aan: herknopen.
            TeVerplaatsenElement.TopSort2Root.TopSort2Leaf = TeVerplaatsenElement.TopSort2Leaf;
            TeVerplaatsenElement.TopSort2Leaf.TopSort2Root = TeVerplaatsenElement.TopSort2Root;

            // The old chain is checked once the element has been cut out, and before it is
            // inserted at its new place.
            ControleerTopSortNr(oudeRoot, false);

            TeVerplaatsenElement.TopSort2Root = TargetElement;
            TeVerplaatsenElement.TopSort2Leaf = nieuweLeaf;

            TargetElement.TopSort2Leaf = TeVerplaatsenElement;
            nieuweLeaf.TopSort2Root = TeVerplaatsenElement;

            ControleerTopSortNr(TargetElement, false);
            ControleerTopSortNr(TeVerplaatsenElement, false);
        }

        /// <summary>
        /// Verplaats het te bewegen element op haar nieuwe plek zonder hernummering e.d. Het element komt boven het target element te hangen.
        /// </summary>
        /// 
        /// <param name="TeVerplaatsenElement">
        /// Het te verplaatsen element.
        /// </param>
        /// 
        /// <param name="TargetElement">
        /// Waarboven het te verplaatsen element komt te hangen.
        /// </param>
        //
        private static void VerplaatsElementRichtingRootInTopSort(WcGrGraphElement TeVerplaatsenElement,
            WcGrGraphElement TargetElement)
        {
            WcGrGraphElement nieuweRoot = TargetElement.TopSort2Root;
            WcGrGraphElement oudeLeaf = TeVerplaatsenElement.TopSort2Leaf;
            // This is the gap to the root-side neighbour. Every element from TargetElement down to
            // the moved element shifts down by this amount, and the moved element lands exactly
            // this gap below nieweRoot.
            int updateAantal = TeVerplaatsenElement.TopSort2Root.TopSortNr - TeVerplaatsenElement.TopSortNr;

            TeVerplaatsenElement.TopSortNr = nieuweRoot.TopSortNr - updateAantal;
            for (WcGrGraphElement upd = TargetElement; upd != TeVerplaatsenElement; upd = upd.TopSort2Leaf)
            {
                upd.TopSortNr -= updateAantal;
            }

            TeVerplaatsenElement.TopSort2Root.TopSort2Leaf = TeVerplaatsenElement.TopSort2Leaf;
            TeVerplaatsenElement.TopSort2Leaf.TopSort2Root = TeVerplaatsenElement.TopSort2Root;

            // The old chain is checked from the element that now sits directly root-side of the
            // old leaf neighbour, that is, across the gap just closed.
            ControleerTopSortNr(oudeLeaf.TopSort2Root, false);

            TeVerplaatsenElement.TopSort2Root = nieuweRoot;
            TeVerplaatsenElement.TopSort2Leaf = TargetElement;

            nieuweRoot.TopSort2Leaf = TeVerplaatsenElement;
            TargetElement.TopSort2Root = TeVerplaatsenElement;

            ControleerTopSortNr(nieuweRoot, false);
            ControleerTopSortNr(TeVerplaatsenElement, false);
        }

        /// <summary>
        /// Verplaats cluster in TopSort chained-list.
        /// </summary>
        /// 
        /// <param name="OuderElement">
        /// Het in TopSort bovenste element van het cluster dat bewogen gaat worden.
        /// </param>
        /// 
        /// <param name="KindElement">
        /// Het in TopSort onderste element van het cluster dat bewogen gaat worden.
        /// </param>
        /// 
        /// <param name="NewCluster">
        /// Niet-null: dit clusterelement wordt na de verplaatste elementen toegevoegd.
        /// Null: er wordt geen cluster toegevoegd.
        /// </param>
        //
        private static void HersorteerMiddenstukVanTopologicalSortEnOnmarkeer(WcGrGraphElement OuderElement,
            WcGrGraphElement KindElement, WcGrGraphCluster NewCluster)
        {
            bool IsCluster = (NewCluster != null);

            WcGrGraphElement prevKindTop2Root = KindElement.TopSort2Root;
            WcGrGraphElement prevOuderTop2Leaf = OuderElement.TopSort2Leaf;

            WcGrGraphElement clearLeaf = prevOuderTop2Leaf;
            bool errorGeconstateerd = false;

            // The chain segment between KindElement and OuderElement is cut free at both ends. The
            // null links mark the cut points, and KindElement and OuderElement are then linked
            // directly to each other.
            prevKindTop2Root.TopSort2Leaf = null; prevOuderTop2Leaf.TopSort2Root = null; KindElement.TopSort2Root = OuderElement; OuderElement.TopSort2Leaf = KindElement;

            WcGrGraphElement runElement = OuderElement;
            WcGrGraphElement huidigElement;
            do
            {
                huidigElement = runElement;
                runElement = huidigElement.TopSort2Root;
                // Elements in the high set are re-entered, in order, leaf-side of clearLeaf.
                // Elements only in the low set are taken out completely when a cluster is built,
                // because the new cluster replaces them.
                if (huidigElement.OnmarkeerAlsNodig(WcGrGraphElement.eWcGrElementMark.InHoogSet))
                {
                    huidigElement.TopSort2Root.TopSort2Leaf = huidigElement.TopSort2Leaf;
                    huidigElement.TopSort2Leaf.TopSort2Root = huidigElement.TopSort2Root;
                    VoegElementToeAanTopologicalSort(huidigElement, ref clearLeaf);
                }
                else if (IsCluster && huidigElement.OnmarkeerAlsNodig(WcGrGraphElement.eWcGrElementMark.InLaagSet))
                {
                    huidigElement.TopSort2Root.TopSort2Leaf = huidigElement.TopSort2Leaf;
                    huidigElement.TopSort2Leaf.TopSort2Root = huidigElement.TopSort2Root;

                    huidigElement.TopSortNr = 0;
                    huidigElement.TopSort2Root = null;
                    huidigElement.TopSort2Leaf = null;
                }
                else
                {
                    // Afhaken
                    huidigElement.TopSortNr = 0;
                    errorGeconstateerd = true;
                }
            } while (huidigElement != KindElement);

            if (IsCluster) 
            {
                // The new cluster is added last, so it comes root-side of all the re-entered
                // high-set elements.
                VoegElementToeAanTopologicalSort(NewCluster, ref clearLeaf);
            }
            
            // On an error, the elements that were not yet placed are hooked back between the
            // rebuilt part and the old root side. ZetTopSortNr then renumbers every element up to
            // prevKindTop2Root.
            if (errorGeconstateerd)
            {
                runElement.TopSort2Leaf.TopSort2Root = prevKindTop2Root;
                prevKindTop2Root.TopSort2Leaf = runElement.TopSort2Leaf;

                runElement.TopSort2Leaf = clearLeaf;
                clearLeaf.TopSort2Root = runElement;

                for (WcGrGraphElement cleanUpEl = runElement; cleanUpEl != prevKindTop2Root; cleanUpEl = cleanUpEl.TopSort2Root)
                {
                    ZetTopSortNr(cleanUpEl);
                }
            }
            else
            {
                // Reguliere gang
                prevKindTop2Root.TopSort2Leaf = clearLeaf;
                clearLeaf.TopSort2Root = prevKindTop2Root;
            }

            ControleerTopSortNr(prevKindTop2Root, false);
        }

        /// <summary>
        /// Maakt voor het opgegeven cluster opnieuw het deel van de topologicalsort aan dat de nodes van het cluster bevat.
        /// Het cluster zelf wordt uit de topologicalsort gehaald; de nodes worden op zijn plek tussen de oude buren ingevoegd.
        /// </summary>
        /// 
        /// <param Name="Cluster">
        /// Het cluster dat verwijderd gaat worden uit de graph.
        /// </param>
        /// 
        /// <param Name="NodesInCluster">
        /// De nodes die in het cluster hingen.
        /// </param>
        /// 
        /// <param name="MaakFakeTopSort">
        /// True: de elementen worden zonder sortering achter elkaar toegevoegd; False: er wordt een topologicalsort gemaakt.
        /// </param>
        /// 
        /// <param name="ErIsNodeVerwijderd">
        /// Wordt doorgegeven aan de controle van de topologicalsort.
        /// </param>
        //
        private static void MaakDeelTopologicalSortVoorExCluster(WcGrGraphCluster Cluster, List<WcGrGraphNode> NodesInCluster,
            bool MaakFakeTopSort, bool ErIsNodeVerwijderd)
        {
            WcGrGraphElement oudeTop2Leaf = Cluster.TopSort2Leaf;
            WcGrGraphElement oudeTop2Root = Cluster.TopSort2Root;

            Cluster.TopSort2Root = null;
            Cluster.TopSort2Leaf = null;
            oudeTop2Root.TopSort2Leaf = null;
            oudeTop2Leaf.TopSort2Root = null;

            WcGrGraphElement prevLeaf = oudeTop2Leaf;

            // Only nodes that are not yet in the order (TopSortNr 0) are added. Elements that were
            // already placed, possibly through an earlier node of the same list, are not added a
            // second time.
            foreach (WcGrGraphNode Nd in NodesInCluster)
            {
                WcGrGraphCluster cluster;
                WcGrGraphElement topSortElement;
                Nd.GeefClusterEnElement(out cluster, out topSortElement);

                if (topSortElement.TopSortNr == 0)
                {
                    if (MaakFakeTopSort)
                    {
                        VoegElementToeAanTopologicalSort(topSortElement, ref prevLeaf);
                    }
                    else
                    {
                        MaakTopologicalSort(topSortElement, ref prevLeaf);
                    }
                }
            }

            // Knoop het nieuwe deel weer aan de oude root-kant vast.
            oudeTop2Root.TopSort2Leaf = prevLeaf;
            prevLeaf.TopSort2Root = oudeTop2Root;

            ControleerTopSortNr(oudeTop2Root, ErIsNodeVerwijderd);
        }

        /// <summary>
        /// Maakt en registreert een nieuwe node aan, behorende bij de opgegeven gegevens. Deze node wordt toegevoegd aan
        /// de lijst met alle elementen, zij wordt ook aan het node-aantal opgeteld.
        /// </summary>
        /// 
        /// <param name="ApplicNode">
        /// De node, gedefinieerd in de applicatiegegevens.
        /// </param>
        /// 
        /// <returns>
        /// Referentie naar het gemaakte, nog niet geïntegreerde node-element.
        /// </returns>
        //
        private WcGrGraphNode MaakNieuweNode(iWcGrApplicatieNode ApplicNode)
        {
            // The element takes the next free id, which is also its index in ElementList.
            int elementId = BepaalVolgendElementId(-1);

            WcGrGraphNode toetsNode = new WcGrGraphNode(elementId, ApplicNode);
            ElementList[elementId] = toetsNode;
            AantNodes++;
            return toetsNode;
        }

        /// <summary>
        /// Zoekt op basis van een GraphNodeId (GraphElementId) de bijbehorende node, met controle.
        /// </summary>
        /// 
        /// <returns>
        /// Referentie naar het gevonden WcGrGraphNode-element.
        /// </returns>
        //
        internal WcGrGraphNode GetNodeBijGraphNodeId(int GraphNodeId)
        {
            DhDbLog.LogAssert(GraphNodeId >= 0, "WG_GR_G_GNODBGID_NOGRID1");
            // The index must lie within ElementList. The slot must hold a node, not an empty slot
            // or a cluster.
            DhDbLog.LogAssert(GraphNodeId < ElementList.Count, "WG_GR_G_GNODBGID_NOGRID2");

            WcGrGraphElement gegNodeElement = ElementList[GraphNodeId];
            DhDbLog.LogAssert(gegNodeElement != null, "WG_GR_G_GNODBGID_NONOD");
            DhDbLog.LogAssert(gegNodeElement is WcGrGraphNode, "WG_GR_G_GNODBGID_NOTNOD");

            return (WcGrGraphNode)gegNodeElement;
        }

        /// <summary>
        /// Zoekt op basis van een GraphEdgeId de bijbehorende edge, met controle.
        /// </summary>
        /// 
        /// <returns>
        /// Referentie naar het gevonden WcGrGraphEdge-element.
        /// </returns>
        //
        private WcGrGraphEdge GetEdgeBijGraphEdgeId(int GraphEdgeId)
        {
            DhDbLog.LogAssert(GraphEdgeId >= 0, "WG_GR_G_GEDGBGID_NOGRID1");
            DhDbLog.LogAssert(GraphEdgeId < EdgeList.Count, "WG_GR_G_GEDGBGID_NOGRID2");

            WcGrGraphEdge gegEdge = EdgeList[GraphEdgeId];
            DhDbLog.LogAssert(gegEdge != null, "WG_GR_G_GEDGBGID_NOEDG");
            // Sentinel edges exist in EdgeList but cannot be looked up by id here.
            DhDbLog.LogAssert(WcGrGraphEdge.sWcGrEdgeTypeSet.EdgeTypeNietSentinel.BevatEdgeType(gegEdge.EdgeType), "WG_GR_G_GEDGBGID_SENTEDG");

            return gegEdge;
        }

        /// <summary>
        /// Zoek bij opgegeven node-id's de bijbehorende nodes, met controle.
        /// </summary>
        /// 
        /// <param name="OuderGraphNodeId">
        /// Graph-Node-Id van de ouder.
        /// </param>
        /// 
        /// <param name="KindGraphNodeId">
        /// Graph-Node-Id van de kind.
        /// </param>
        /// 
        /// <param name="OuderNode">
        /// Node bij OuderGraphNodeId.
        /// </param>
        /// 
        /// <param name="KindNode">
        /// Node bij KindGraphNodeId.
        /// </param>
        //
        private void BepaalNodesVoorEdge(int OuderGraphNodeId, int KindGraphNodeId, out WcGrGraphNode OuderNode, out WcGrGraphNode KindNode)
        {
            // An edge from a node to itself is not allowed.
            DhDbLog.LogAssert(OuderGraphNodeId != KindGraphNodeId, "WG_GR_G_BNODVEDG_SAMENOD");

            OuderNode = GetNodeBijGraphNodeId(OuderGraphNodeId);
            KindNode = GetNodeBijGraphNodeId(KindGraphNodeId);
        }

        /// <summary>
        /// Controleert of er voldoende ruimte is in de geheugenblokken waarin het aantal elementen per sessie wordt bewaard.
        /// Indien er onvoldoende blokken beschikbaar zijn wordt extra ruimte aangemaakt.
        /// </summary>
        //
        private void ReserveerEvtElementPlekkenInSessieSetsEnSessies()
        {
            int totaalAantElementen = ElementList.Count;

            if (SessieSetList.Count == 0)
            {
                // Before any session set exists, only the capacity is raised, with some growth
                // room added. There is nothing to enlarge yet.
                RuimteVoorElementenInInstanties = (totaalAantElementen + GraphSettings.GROEIRUIMTE_ELEMENTEN_IN_INSTANTIE);
            }
            else if (totaalAantElementen > RuimteVoorElementenInInstanties)
            {
                // Space is enlarged only when the element count goes beyond the current capacity.
                // The growth room then keeps the next few additions from each forcing a new
                // reservation.
                RuimteVoorElementenInInstanties = (totaalAantElementen + GraphSettings.GROEIRUIMTE_ELEMENTEN_IN_INSTANTIE);
                ReserveerElementPlekkenInSessieSetsEnSessies(RuimteVoorElementenInInstanties);
            }
        }

        /// <summary>
        /// Controleert of er voldoende ruimte is in de geheugenblokken waarin het aantal deelgraphs per sessie wordt bewaard.
        /// Indien er onvoldoende blokken beschikbaar zijn wordt extra ruimte aangemaakt.
        /// </summary>
        private void ReserveerEvtDeelGraphPlekkenInSessies()
        {
            int aantDeelgraphs = DeelGraphList.Count;

            // This works like the element reservation above: with no sessions, only the capacity
            // is raised.
            if (AantalSessies == 0)
            {
                RuimteVoorDeelGraphsInSessies = (aantDeelgraphs + GraphSettings.GROEIRUIMTE_DEELGRAPHS_IN_SESSIE);
            }
            else if (aantDeelgraphs > RuimteVoorDeelGraphsInSessies)
            {
                RuimteVoorDeelGraphsInSessies = (aantDeelgraphs + GraphSettings.GROEIRUIMTE_DEELGRAPHS_IN_SESSIE);
                ReserveerSessieDeelGraphPlekken(RuimteVoorDeelGraphsInSessies);
            }
        }

        /// <summary>
        /// Controleert het aantal en het type edges van een element in de ouder- of in de kind-richting.
        /// </summary>
        /// 
        /// <param name="Element">
        /// Element van de sessiegraph (node of cluster).
        /// </param>
        /// 
        /// <param name="IsOuder">
        /// True: ouderkant, False: kindkant.
        /// </param>
        /// 
        /// <param name="EdgeTypeSet">
        /// Toegestane edgetypen.
        /// </param>
        /// 
        /// <param name="MinAantal">
        /// Minimum aantal edges.
        /// </param>
        /// 
        /// <param name="MaxAantal">
        /// Maximum aantal edges, indien < 0 dan geldt dit niet.
        /// </param>
        /// 
        /// <param name="nError">
        /// Referentie naar aantal protocol-nota's met fouten.
        /// </param>
        //
        private void CheckEdgeTypenEnAantal(WcGrGraphElement Element, bool IsOuder, WcGrGraphEdge.sWcGrEdgeTypeSet EdgeTypeSet,
            int MinAantal, int MaxAantal, ref int nError)
        {
            int aant = 0;
            string sourceStr;
            DhDbQueueElement qel;

            if (IsOuder)
            {
                qel = Element.QOmvatOuderEdges.Next;
                sourceStr = "Ouder";
            }
            else
            {
                qel = Element.QOmvatKindEdges.Next;
                sourceStr = "Kind";
            }
            for (; qel != qel.QHead; qel = qel.Next)
            {
                WcGrGraphEdge toetsEdge = (WcGrGraphEdge)qel.Data;
                aant++;

                if (!EdgeTypeSet.BevatEdgeType(toetsEdge.EdgeType))
                {
                    DhDbLog.LogError("WG_GR_G_CHEDTPEN_EDGETYP", DhDbLogSeverity.Stop, ApplicatieGraphIdStr,
                        "Element " + Element.GeefElementIdStr() + " heeft " + sourceStr + "Edge van type " + toetsEdge.EdgeType.ToString()
                        + ": " + toetsEdge.GeefEdgeIdStr(true));

                    nError = nError + 1;
                }
            }

            if (aant < MinAantal)
            {
                DhDbLog.LogError("WG_GR_G_CHEDTPEN_MINAANT", DhDbLogSeverity.Stop, ApplicatieGraphIdStr,
                    "Element " + Element.GeefElementIdStr() + " heeft #" + aant.ToString() + " " + sourceStr + "Edges ipv minimaal #" + MinAantal.ToString());

                nError = nError + 1;
            }

            // A negative maximum means there is no upper bound.
            if (MaxAantal >= 0)
            {
                if (aant > MaxAantal)
                {
                    DhDbLog.LogError("WG_GR_G_CHEDTPEN_MAXAANT", DhDbLogSeverity.Stop, ApplicatieGraphIdStr,
                        "Element " + Element.GeefElementIdStr() + " heeft #" + aant.ToString() + " " + sourceStr + "Edges ipv maximaal #" + MaxAantal.ToString());

                    nError = nError + 1;
                }
            }
        }

        //================================================================================================================
        //
        // MAKEN VAN EEN CLUSTER
        //
        //================================================================================================================
        //
        /// <summary>
        /// Maakt een omvattend cluster bij de opgegeven WcGrGraphElementen via de opgegeven elementen.
        /// </summary>
        /// 
        /// <param name="BovenElement">
        /// Bovenste element van het omvattende cluster.
        /// </param>
        /// 
        /// <param name="OnderElement">
        /// Onderste element van het omvattende cluster.
        /// </param>
        /// 
        /// <param name="BetrokkenElementen">
        /// Alle elementen die betrokken zijn in het omvattende cluster.
        /// </param>
        /// 
        /// <returns>
        /// Referentie naar het nieuwe cluster-element.
        /// </returns>
        //
        private WcGrGraphCluster MaakOmvattendClusterAan(WcGrGraphElement BovenElement, WcGrGraphElement OnderElement,
            List<WcGrGraphElement> BetrokkenElementen)
        {
            List<WcGrGraphEdge> clusterEdges;
            // De nodes van dit hele cluster.
            List<WcGrGraphNode> nodesInCluster = new List<WcGrGraphNode>(3 * BetrokkenElementen.Count);

            int gecheckteElError = -1;
            int gecheckteClError = -1;
            bool eerste;

            // Because eerste starts as false and is never set to true, the error ids stay -1, and
            // every cluster is lifted with updateFreeLists set to true.
            eerste = false;

            // The elements are walked from last to first. Existing clusters are cooled and lifted,
            // and their nodes join nodesInCluster.
            for (int i = BetrokkenElementen.Count - 1; i >= 0; i--)
            {
                WcGrGraphElement betrElement = BetrokkenElementen[i];
                if (betrElement is WcGrGraphNode)
                {
                    nodesInCluster.Add((WcGrGraphNode)betrElement);
                }
                else
                {
                    WcGrGraphCluster betrCluster = (WcGrGraphCluster)betrElement;

                    bool updateFreeLists;

                    if (eerste)
                    {
                        gecheckteElError = betrCluster.GraphElementId;
                        gecheckteClError = betrCluster.GraphClusterId;
                        updateFreeLists = false;
                        eerste = false;
                    }
                    else
                    {
                        updateFreeLists = true;
                    }

                    ClusterAfkoelen(betrCluster);
                    HefClusterOpEnEvtIsoleerDeDeelGraph(betrCluster, false, updateFreeLists, nodesInCluster, out clusterEdges);
                }
            }

            // A root node or leaf node has exactly one turf edge to a sentinel. That edge is
            // removed first, because the node is about to move inside a cluster.
            if ((BovenElement is WcGrGraphNode) && BovenElement.IsRoot)
            {
                WcGrGraphEdge turfEdge = (WcGrGraphEdge)BovenElement.QOmvatOuderEdges.Next.Data;
                VerwijderEdgeIntern(turfEdge, false, false, false);
                BovenElement.IsRoot = false;
            }

            if ((OnderElement is WcGrGraphNode) && OnderElement.IsLeaf)
            {
                WcGrGraphEdge turfEdge = (WcGrGraphEdge)OnderElement.QOmvatKindEdges.Next.Data;
                VerwijderEdgeIntern(turfEdge, false, false, false);
                OnderElement.IsLeaf = false;
            }

            WcGrGraphCluster nieuwCluster = MaakNieuwClusterAan(nodesInCluster, gecheckteElError, gecheckteClError, false);
            VoegToeClusterInInstanties(nieuwCluster.GraphElementId);

            return nieuwCluster;
        }

        /// <summary>
        /// Bekijkt alle topologisch kleinere nodes van BronNode totdat de DoelNode wordt tegengekomen. Indien de DoelNode
        /// tegen wordt gekomen wordt alle bekeken materiaal opgeslagen.
        /// </summary>
        /// 
        /// <param name="BronElement">
        /// Het beginelement waarmee wordt gestart.
        /// </param>
        /// 
        /// <param name="DoelElement">
        /// Het element dat een laag punt aangeeft in de topologicalsort.
        /// </param>
        /// 
        /// <param name="BetrokkenElementen">
        /// De elementen die in de connectie tussen de BronNode en de DoelNode voorkomen.
        /// </param>
        /// 
        /// <returns>
        /// True indien de DoelNode wordt gevonden.
        /// </returns>
        //
        private static bool BepaalOfDoelNazaatIsVanBron(WcGrGraphElement BronElement, WcGrGraphElement DoelElement,
            out List<WcGrGraphElement> BetrokkenElementen)
        {
            // Het maximale aantal betrokken elementen is het verschil in TopSortNr plus 1.
            int aant = (BronElement.TopSortNr - DoelElement.TopSortNr) + 1;

            BetrokkenElementen = new List<WcGrGraphElement>(aant);

            DoelElement.Markeer(WcGrGraphElement.eWcGrElementMark.InLaagSet);
            BetrokkenElementen.Add(DoelElement);

            bool isGevonden = ZoekNazaat(BronElement, DoelElement.TopSortNr, BetrokkenElementen);
            if (isGevonden)
            {
                DhDbLog.LogAssert(BetrokkenElementen.Count > 1, "WG_GR_G_BPDLNZBR_NBTROKELT1");
                return isGevonden;
            }
            // If nothing was found, only the target element is in the list. Its mark is removed
            // again, so no mark is left behind.
            DhDbLog.LogAssert(BetrokkenElementen.Count == 1, "WG_GR_G_BPDLNZBR_NBTROKELT2");
            BetrokkenElementen = null;
            DoelElement.OnMarkeer(WcGrGraphElement.eWcGrElementMark.InLaagSet);

            return isGevonden;
        }

        private static bool BepaalOfLaagNazaatIsVanHoog_V2(WcGrGraphElement HoogElement, WcGrGraphElement LaagElement,
            out List<WcGrGraphElement> BetrokkenElementen, out int KnipTopSortNummer)
        {
            // Both frontier walks begin one step outside their start element: the high walk from
            // HoogElement's root-side neighbour, the low walk from LaagElement's leaf-side
            // neighbour. Each loop stops when it reaches that neighbour again.
            WcGrGraphElement runHoogTop2Root = HoogElement.TopSort2Root;
            WcGrGraphElement runLaagTop2Leaf = LaagElement.TopSort2Leaf;
            int hoogNr = HoogElement.TopSortNr;
            int laagNr = LaagElement.TopSortNr;
            int aant = (hoogNr - laagNr) + 1;
            BetrokkenElementen = new List<WcGrGraphElement>(aant);

            // Markeer hoogste en laagste element.
            HoogElement.Markeer(WcGrGraphElement.eWcGrElementMark.InHoogSet);
            WcGrGraphElement hoogGeweest = runHoogTop2Root;
            int hoogz = 1;

            LaagElement.Markeer(WcGrGraphElement.eWcGrElementMark.InLaagSet);
            WcGrGraphElement laagGeweest = runLaagTop2Leaf;
            int laagz = 1;

            // Before the loop, one step is taken from each side. This moves both fronts off their
            // start elements, so the counters hoogz and laagz describe the real frontier.
            DoeStapLaagNaarHoger(hoogNr, hoogGeweest.TopSortNr, ref laagGeweest, ref laagz, ref hoogz, BetrokkenElementen);
            DoeStapHoogNaarLager(laagNr, laagGeweest.TopSortNr, ref hoogGeweest, ref laagz, ref hoogz, BetrokkenElementen);

            // The side with fewer open elements takes the next step; on a tie the low side steps.
            // The search ends as soon as either side has no open elements left (count zero).
            do
            {
                if (laagz <= hoogz)
                {
                    DoeStapLaagNaarHoger(hoogNr, hoogGeweest.TopSortNr, ref laagGeweest, ref laagz, ref hoogz, BetrokkenElementen);
                }
                else
                {
                    DoeStapHoogNaarLager(laagNr, laagGeweest.TopSortNr, ref hoogGeweest, ref laagz, ref hoogz, BetrokkenElementen);
                }
            } while (laagz != 0 && hoogz != 0);


            // An element counts as involved only when the InLaagSet and InHoogSet marks meet on
            // it. An empty list therefore means the two searches never met, so LaagElement is not
            // a descendant of HoogElement.
            bool isLaagNazaatVanHoog = BetrokkenElementen.Count != 0;

            // Laatste stappen
            if (isLaagNazaatVanHoog)
            {
                // Markeer nog wat herkomend vanuit beide richtingen 
                WcGrGraphElement runOmlaagGeweest = laagGeweest;
                bool checkerOmlaag = false;
                DhDbQueueElement qe;
                do
                {
                    if (checkerOmlaag)
                    {
                        // Only elements marked solely InLaagSet qualify here. If a parent has both
                        // marks, the element lies between the two levels and also gets InHoogSet.
                        if (runOmlaagGeweest.HeeftMarkeringExact(WcGrGraphElement.eWcGrElementMark.InLaagSet, WcGrGraphElement.eWcGrElementMark.InLaagSet | WcGrGraphElement.eWcGrElementMark.InHoogSet))
                        {
                            for (qe = runOmlaagGeweest.QOmvatOuderEdges.Next; qe != qe.QHead; qe = qe.Next)
                            {
                                if (((WcGrGraphEdge)qe.Data).GeefOuderElementMacro().HeeftMarkeringGeheel(WcGrGraphElement.eWcGrElementMark.InLaagSet | WcGrGraphElement.eWcGrElementMark.InHoogSet))
                                {
                                    // Zit in 2 niveaus, markeer nu beide markeringen correct.
                                    runOmlaagGeweest.Markeer(WcGrGraphElement.eWcGrElementMark.InHoogSet);
                                    BetrokkenElementen.Add(runOmlaagGeweest);
                                    break;
                                }
                            }
                        }
                    }
                    else if (runOmlaagGeweest.HeeftMarkeringGeheel(WcGrGraphElement.eWcGrElementMark.InLaagSet | WcGrGraphElement.eWcGrElementMark.InHoogSet))
                    {
                        checkerOmlaag = true;
                    }
                    runOmlaagGeweest = runOmlaagGeweest.TopSort2Leaf;
                } while (runOmlaagGeweest != runLaagTop2Leaf);

                WcGrGraphElement runOmhoogGeweest = hoogGeweest;
                bool checkerOmhoog = false;
                do
                {
                    if (checkerOmhoog)
                    {
                        // This mirrors the downward pass. An element marked solely InHoogSet gets
                        // InLaagSet when one of its children already has both marks.
                        if (runOmhoogGeweest.HeeftMarkeringExact(WcGrGraphElement.eWcGrElementMark.InHoogSet, WcGrGraphElement.eWcGrElementMark.InLaagSet | WcGrGraphElement.eWcGrElementMark.InHoogSet))
                        {
                            for (qe = runOmhoogGeweest.QOmvatKindEdges.Next; qe != qe.QHead; qe = qe.Next)
                            {
                                if (((WcGrGraphEdge)qe.Data).GeefKindElementMacro().HeeftMarkeringGeheel(WcGrGraphElement.eWcGrElementMark.InLaagSet | WcGrGraphElement.eWcGrElementMark.InHoogSet))
                                {
                                    // Zit in 2 niveaus, markeer nu beide markeringen correct.
                                    runOmhoogGeweest.Markeer(WcGrGraphElement.eWcGrElementMark.InLaagSet);
                                    BetrokkenElementen.Add(runOmhoogGeweest);
                                    break;
                                }
                            }
                        }
                    }
                    else if (runOmhoogGeweest.HeeftMarkeringGeheel(WcGrGraphElement.eWcGrElementMark.InLaagSet | WcGrGraphElement.eWcGrElementMark.InHoogSet))
                    {
                        checkerOmhoog = true;
                    }
                    runOmhoogGeweest = runOmhoogGeweest.TopSort2Root;
                } while (runOmhoogGeweest != runHoogTop2Root);
            } 

            // KnipTopSortNummer is taken from the side whose search ran out. If the low side
            // emptied, the cut lies just leaf-side of the high front; otherwise it lies at the low
            // front.
            if (laagz == 0)
            {
                laagGeweest = hoogGeweest.TopSort2Leaf;
                hoogz = 0;
            }
            else
            {
                hoogGeweest = laagGeweest.TopSort2Root;
                laagz = 0;
            }
            KnipTopSortNummer = laagGeweest.TopSortNr;

            return isLaagNazaatVanHoog;
        }

        /// <summary>
        /// Doet een stap vanaf de lage kant richting de hoge kant van de topologicalsort.
        /// </summary>
        //
        private static void DoeStapLaagNaarHoger(int HoogElementTopSortNr, int CurHoogTopSortNr, ref WcGrGraphElement CurLaag, ref int AantLaag, ref int AantHoog,
            List<WcGrGraphElement> BetrokkenElementen)
        {
            // The low front moves one place toward the root. The high and low counters drop when
            // the element that is passed carries that mark, because it is no longer open on that
            // side.
            CurLaag = CurLaag.TopSort2Root;
            WcGrGraphElement.eWcGrElementMark huidigeMarkering = CurLaag.GeefMarkering(WcGrGraphElement.eWcGrElementMark.InLaagSet | WcGrGraphElement.eWcGrElementMark.InHoogSet);
            bool curIsInHoog = ((huidigeMarkering & WcGrGraphElement.eWcGrElementMark.InHoogSet) != 0);
            bool curIsInLaag = ((huidigeMarkering & WcGrGraphElement.eWcGrElementMark.InLaagSet) != 0);
            if (curIsInHoog)
            {
                AantHoog--;
            }

            if (curIsInLaag)
            {
                AantLaag--;
                bool gevondenInHoog = false;
                for (DhDbQueueElement qe = CurLaag.QOmvatOuderEdges.Next; qe != qe.QHead; qe = qe.Next)
                {
                    WcGrGraphElement newLaag = ((WcGrGraphEdge)qe.Data).GeefOuderElementMacro();
                    // A parent above HoogElement in the order can never lie on a path to
                    // HoogElement, so it is not added to the low set.
                    if (newLaag.TopSortNr > HoogElementTopSortNr)
                    {
                        continue;
                    }

                    WcGrGraphElement.eWcGrElementMark newMarkering = newLaag.GeefMarkering(WcGrGraphElement.eWcGrElementMark.InLaagSet | WcGrGraphElement.eWcGrElementMark.InHoogSet);
                    // A parent already in the low set has been counted, so counting it again would
                    // inflate AantLaag.
                    if ((newMarkering & WcGrGraphElement.eWcGrElementMark.InLaagSet) != 0)
                    {
                        continue;
                    }

                    newLaag.Markeer(WcGrGraphElement.eWcGrElementMark.InLaagSet);
                    // A parent with a number below the current high front is still ahead of the
                    // low front, so it stays open and raises the count. A parent with a higher
                    // number would never be passed by this front.
                    if (newLaag.TopSortNr < CurHoogTopSortNr)
                    {
                        AantLaag++;
                    }

                    // A parent in both sets joins the two searches. It and the current element
                    // therefore belong to the connection between high and low.
                    if ((newMarkering & WcGrGraphElement.eWcGrElementMark.InHoogSet) != 0)
                    {
                        BetrokkenElementen.Add(newLaag);
                        gevondenInHoog = true;
                    }
                }

                // The current element connects to a high-set parent, so it also gets the high
                // mark. This lets the final passes find elements that lie between the two.
                if (gevondenInHoog && !curIsInHoog)
                {
                    CurLaag.Markeer(WcGrGraphElement.eWcGrElementMark.InHoogSet);
                    BetrokkenElementen.Add(CurLaag);
                }
            }
        }
    }
}
