/*
 * Propagates value changes downward through a graph that is evaluated separately for each graph
 * instance of a session. The entry points pick start elements, using a node's cluster when it has
 * one, and push instance ids onto per-element work lists held by the session.
 * PropageerDown2dOverDeelGraphs then walks each queued subgraph in TopSort2Leaf order, evaluating
 * every queued (element, instance) pair and queueing children whose input changed, sometimes in
 * neighbouring instances. Each work list is an intrusive chain: the session holds the head
 * instance id per element, and each instance's element status holds the next id. Alles mode skips
 * the lists and evaluates every element in topological order, and ZoekNazaat is a separate marking
 * search over descendants.
 */
using System;
using System.Collections.Generic;
using DorviNo;


namespace ElriTra
{
    public partial class WcGrGraph
    {
        //---------------C-o-n-s-t-a-n-t-e-n--------------
        #region Constanten

        private const int cPropNextIndex_NietInWerk = 65534;
        /// <summary>
        /// Head value in Sessie.GraphInstantieWerkLijsten for an element with no queued instances.
        /// Pushing copies the head into the new entry's next index, so this value also ends every
        /// chain.
        /// </summary>
        private const int cPropInstantieId_WerkLijstLeeg = 65535;
        /// <summary>
        /// Value the neighbour coupling table gives when an instance has no neighbour for a
        /// relation; such neighbours are skipped.
        /// </summary>
        private const int cPropBuurInstantieId_Onbepaald = 65535;
        /// <summary>
        /// Written into Sessie.DeelGraphWorkListIndexRow once a subgraph has been processed, to
        /// mark it as no longer in the subgraph work list.
        /// </summary>
        private const int cPropDeelGraphId_NietInWerkLijst = 0;

        #endregion Constanten
        //----E-i-n-d-e--C-o-n-s-t-a-n-t-e-n-----------




        //---------------Z-o-e-k-e-n--------------

		#region Zoeken

        private static bool ZoekNazaat(
            WcGrGraphElement Element
            , int GrensTopSortNr
            , List<WcGrGraphElement> BetrokkenElementen
            )
		{
            // Depth-first search over child edges that only follows children whose TopSortNr is at
            // or above GrensTopSortNr. Each visited element ends up marked InLaagSet when some
            // followed child is or becomes InLaagSet, and InHoogSet otherwise, so the marks also
            // serve as a visited set and no element is expanded twice. A true result can only
            // start from a child that already carries InLaagSet, because an element with no
            // qualifying children is marked InHoogSet. The asserts require an unmarked element
            // inside the bound.
            DhDbLog.LogAssert((Element.HeeftMarkering(WcGrGraphElement.eWcGrElementMark.InLaagSet | WcGrGraphElement.eWcGrElementMark.InHoogSet) == false), "WG_GR_G_ZOEKNAZT_HASMARK");
            DhDbLog.LogAssert((Element.TopSortNr >= GrensTopSortNr), "WG_GR_G_ZOEKNAZT_TPSRTNR");

            // Becomes true when at least one qualifying child leads to an InLaagSet element.
            bool anyToegevoegdElement = false;

            // QOmvatKindEdges is a circular queue with a sentinel head: iteration starts after the
            // head and stops when it gets back to it, so an empty queue runs zero times.
            for (var kindEdgesPtr = Element.QOmvatKindEdges.Next; (kindEdgesPtr != kindEdgesPtr.QHead); kindEdgesPtr = kindEdgesPtr.Next)
            {
                WcGrGraphEdge omvatEdge = (WcGrGraphEdge)kindEdgesPtr.Data;
                WcGrGraphElement kindElement = omvatEdge.GeefKindElementMacro();

                // Children below the bound are neither visited nor counted.
                if (kindElement.TopSortNr >= GrensTopSortNr)
                {
                    // A child that is already marked answers from its mark without recursing, and
                    // an unmarked child is searched recursively. Because |= is used rather than
                    // ||, every child is examined even after a hit, so all qualifying descendants
                    // get marked and collected.
                    anyToegevoegdElement |=
                        (kindElement.HeeftMarkering(WcGrGraphElement.eWcGrElementMark.InLaagSet | WcGrGraphElement.eWcGrElementMark.InHoogSet)) ?
                        kindElement.HeeftMarkering(WcGrGraphElement.eWcGrElementMark.InLaagSet) :
                        WcGrGraph.ZoekNazaat(kindElement, GrensTopSortNr, BetrokkenElementen);
                }
            }
            // An element is added only after the recursive calls for its children have returned,
            // so descendants found in this search come before it in BetrokkenElementen.
            if (anyToegevoegdElement == true)
            {
                BetrokkenElementen.Add(Element);
                Element.Markeer(WcGrGraphElement.eWcGrElementMark.InLaagSet);
            }
            else
            {
                // InHoogSet records that no InLaagSet element is reachable, so later visits from
                // other parents return false at once.
                Element.Markeer(WcGrGraphElement.eWcGrElementMark.InHoogSet);
            }
            return (anyToegevoegdElement);
        }


		#endregion Zoeken
        //----E-i-n-d-e--Z-o-e-k-e-n-----------






        //---------------P-r-o-p-a-g-e-r-e-n-------

        #region Propageren

        private void PropageerDown2d(List<WcGrGraphElement> ElementList, List<int> GraphInstantieIdList, List<byte> WensWaardeList
            , WcGrSessie Sessie, eWcGrPropagatieModus PropagatieModus, WcGrPropageerDownToestandsInfo PropageerDownToestandsInfo, bool LogEvalInfo
            )
        {
            // Chooses how the start input is queued from the exact flag combination. Any other
            // combination hits the assertion and propagates nothing.
            switch (PropagatieModus)
            {
                // Alles ignores ElementList and WensWaardeList and re-evaluates every element in
                // topological order.
                case eWcGrPropagatieModus.Alles:
                    {
                        PropageerDown2dAlles(Sessie, GraphInstantieIdList, LogEvalInfo);
                        break;
                    }
                // These modes queue each start element through PropageerDown2dZetInputKlaar, which
                // also handles the single wish value of ZetWaarde mode.
                case eWcGrPropagatieModus.Klassiek:
                case eWcGrPropagatieModus.Uitsluiting:
                case (eWcGrPropagatieModus.Klassiek | eWcGrPropagatieModus.Scatter):
                case (eWcGrPropagatieModus.ZetWaarde | eWcGrPropagatieModus.WensWaarde):
                case (eWcGrPropagatieModus.ZetWaarde | eWcGrPropagatieModus.WensWaarde | eWcGrPropagatieModus.Forceer):
                    {
                        PropageerDown2dZetInputKlaar(ElementList, GraphInstantieIdList, WensWaardeList
                            , Sessie, PropagatieModus, PropageerDownToestandsInfo, LogEvalInfo
                            );
                        break;
                    }
                // The wish-value scatter mode pairs each element with its own instance id and wish
                // value by list index.
                case (eWcGrPropagatieModus.Klassiek | eWcGrPropagatieModus.Scatter | eWcGrPropagatieModus.WensWaarde):
                    {
                        PropageerDown2dZetWensWaardeInputKlaar(ElementList, GraphInstantieIdList, WensWaardeList
                            , Sessie, PropageerDownToestandsInfo, LogEvalInfo
                            );
                        break;
                    }
                default:
                    {
                        DhDbLog.LogAssert(false, "WG_GR_G_PRPD2D_PROPMOD");
                        break;
                    }
            }
            return;
        }


 
        /// <summary>
        /// Links the start elements into the session work lists and then runs the subgraph
        /// propagation. A node inside a cluster is queued as its cluster, because EvalueerElement
        /// only accepts clustered nodes through their cluster. When the Scatter bit is set, entry i
        /// is queued only for instance GraphInstantieIdList[i], so that list must be non-null and
        /// parallel to ElementList. Otherwise an element is queued for all instances (null list) or
        /// for each listed instance, but only when nothing is queued for it yet.
        /// </summary>
        private void PropageerDown2dZetInputKlaar(List<WcGrGraphElement> ElementList, List<int> GraphInstantieIdList, List<byte> WensWaardeList
            , WcGrSessie Sessie, eWcGrPropagatieModus PropagatieModus, WcGrPropageerDownToestandsInfo PropageerDownToestandsInfo, bool LogEvalInfo
            )
        {
            bool GebruikWensWaarde = false;
            byte WensWaarde = 255;
            // Forceer comes from the Scatter bit of the mode.
            bool Forceer = (PropagatieModus & eWcGrPropagatieModus.Scatter) != 0;
            // Only the base mode bits are kept, so for example ZetWaarde|WensWaarde tests as
            // ZetWaarde below.
            eWcGrPropagatieModus Modus = (
                PropagatieModus
                & (eWcGrPropagatieModus.Klassiek | eWcGrPropagatieModus.ZetWaarde | eWcGrPropagatieModus.Uitsluiting | eWcGrPropagatieModus.Alles)
                );

            // A pivot node is only recorded when exactly one element is given; with several
            // elements PivotNode stays null.
            bool nElemLijst1 = (ElementList.Count == 1);
            WcGrGraphNode PivotNode = null;

            // ZetWaarde sets one node to one wish value, so it needs exactly one element, which
            // must be a node, and exactly one value.
            if (Modus == eWcGrPropagatieModus.ZetWaarde)
            {
                GebruikWensWaarde = true;
                DhDbLog.LogAssert(nElemLijst1, "WG_GR_G_PRPD2DZIK_NELMZTWRD");
                DhDbLog.LogAssert(WensWaardeList.Count == 1, "WG_GR_G_PRPD2DZIK_NWWZTWRD");
                DhDbLog.LogAssert((ElementList[0] is WcGrGraphNode), "WG_GR_G_PRPD2DZIK_ELMTPZTWRD");
                WensWaarde = WensWaardeList[0];
            }
            else if (Modus == eWcGrPropagatieModus.Uitsluiting)
            {
                // Uitsluiting also takes a single node, but no wish values.
                DhDbLog.LogAssert(nElemLijst1, "WG_GR_G_PRPD2DZIK_NELMUTS");
                DhDbLog.LogAssert((WensWaardeList == null), "WG_GR_G_PRPD2DZIK_NWWUTS");
                DhDbLog.LogAssert((ElementList[0] is WcGrGraphNode), "WG_GR_G_PRPD2DZIK_ELMTPUTS");
            }

            for (int i = 0; i < ElementList.Count; i++)
            {
                WcGrGraphElement drElement = ElementList[i];
                WcGrGraphNode drNode = null;
                int drNodeId = -1;
                bool drIsNodeInCluster = false;

                // For a node, its own id is kept for the wish-value bookkeeping, while drElement
                // and drElementId switch to its cluster when it has one.
                if (drElement is WcGrGraphNode)
                {
                    drNode = (WcGrGraphNode)drElement;
                    drNodeId = drNode.GraphElementId;
                    if (nElemLijst1)
                    {
                        PivotNode = drNode;
                    }
                    WcGrGraphCluster drCluster = drNode.ZitInCluster;
                    drIsNodeInCluster = (drCluster != null);
                    if (drIsNodeInCluster)
                    {
                        drElement = drCluster;
                    }
                }
                else
                {
                    // A start element that is not a node must be a cluster.
                    DhDbLog.LogAssert((drElement is WcGrGraphCluster), "WG_GR_G_PRPD2DZIK_ELMTPSNT");
                } 
                int drElementId = drElement.GraphElementId;
                
                // A forced entry is pushed for its paired instance even when other instances of
                // the element are already queued. The NietInWerk test only stops the same instance
                // from being linked twice.
                if (Forceer)
                {
                    int DrGraphInstantieId = GraphInstantieIdList[i];
                    WcGrGraphInstantie DrGraphInstantie = Sessie.GraphInstanties[DrGraphInstantieId];
                    if (DrGraphInstantie.ElementStatusRow[drElementId].NextGraphInstantieIndex == cPropNextIndex_NietInWerk)
                    {
                        DrGraphInstantie.ElementStatusRow[drElementId].NextGraphInstantieIndex = Sessie.GraphInstantieWerkLijsten[drElementId];
                        Sessie.GraphInstantieWerkLijsten[drElementId] = DrGraphInstantie.Id;
                        // Adds one queued entry to the count of this element's subgraph.
                        Sessie.VoegToeAanDeelGraphWorkList(drElement, 1);
                    }
                }
                else if (Sessie.GraphInstantieWerkLijsten[drElementId] == cPropInstantieId_WerkLijstLeeg) // dit element wordt nog niet gepropageerd
                {
                    // A null id list means every instance of the session. An element that already
                    // has queued instances skips this branch, so it gets no wish value here
                    // either.
                    if (GraphInstantieIdList == null)
                    {
                        foreach (WcGrGraphInstantie DrGraphInstantie in Sessie.GraphInstanties)
                        {
                            ZetElementInstantieKlaarVoorPropageren(drNode, drNodeId, drElementId, drIsNodeInCluster,
                                GebruikWensWaarde, WensWaarde, Sessie, DrGraphInstantie
                                );
                        }
                        // Adds one entry per instance just linked.
                        Sessie.VoegToeAanDeelGraphWorkList(drElement, (ushort)Sessie.GraphInstanties.Length);
                    }
                    else
                    {
                        foreach (int DrGraphInstantieId in GraphInstantieIdList)
                        {
                            WcGrGraphInstantie DrGraphInstantie = Sessie.GraphInstanties[DrGraphInstantieId];
                            // A listed instance must not already be linked for this element; a
                            // duplicate id in the list would trip this.
                            DhDbLog.LogAssert(DrGraphInstantie.ElementStatusRow[drElementId].NextGraphInstantieIndex == cPropNextIndex_NietInWerk, "WG_GR_G_PRPD2DZIK_GINSTDBBL");
                            ZetElementInstantieKlaarVoorPropageren(drNode, drNodeId, drElementId, drIsNodeInCluster,
                                GebruikWensWaarde, WensWaarde, Sessie, DrGraphInstantie
                                );
                        }
                        Sessie.VoegToeAanDeelGraphWorkList(drElement, (ushort)(GraphInstantieIdList.Count));
                    }
                }
            }

            PropageerDown2dOverDeelGraphs(Sessie, PropagatieModus, PivotNode, PropageerDownToestandsInfo, LogEvalInfo);
            return;
        }



        /// <summary>
        /// Pushes the instance onto the front of the element's work list: its next index takes the
        /// old head, and the head becomes its id. For an empty list the next index receives 65535,
        /// which ends the chain. It does not check whether the instance is already linked, and it
        /// leaves the subgraph count to the caller. With a wish value, the node's status gets the
        /// WensWaardeAanwezig mark and the value, and when the node sits in a cluster the cluster's
        /// status (BronElementId) is marked as well.
        /// </summary>
        private static void ZetElementInstantieKlaarVoorPropageren(WcGrGraphNode BronNode, int BronNodeId, int BronElementId, bool BronNodeIsClusterNode,
            bool GebruikWensWaarde, byte WensWaarde, 
            WcGrSessie Sessie, WcGrGraphInstantie GraphInstantie
            )
        {
            GraphInstantie.ElementStatusRow[BronElementId].NextGraphInstantieIndex = Sessie.GraphInstantieWerkLijsten[BronElementId];
            Sessie.GraphInstantieWerkLijsten[BronElementId] = GraphInstantie.Id;
            // BronNode is only used inside this branch, so it may be null when no wish value is
            // used, for example with a cluster start element.
            if (GebruikWensWaarde) // zet wens waarde.
            {
                GraphInstantie.ElementStatusRow[BronNodeId].Markeer(sWcGrGraphInstantieElementStatus.eWcGrElementStatusMark.WensWaardeAanwezig);
                if (BronNodeIsClusterNode)
                {
                    GraphInstantie.ElementStatusRow[BronElementId].Markeer(sWcGrGraphInstantieElementStatus.eWcGrElementStatusMark.WensWaardeAanwezig);
                }
                GraphInstantie.ElementStatusRow[BronNodeId].ZetWensWaarde(WensWaarde, BronNode.GraphNodeExtensie);
            }
            return;
        }



        /// <summary>
        /// Queues one (node, instance, wish value) triple per index i, reading
        /// GraphInstantieIdList[i] and WensWaardeList[i], so both lists must be parallel to
        /// ElementList. Each node gets its wish value in its own instance, and the work-list entry
        /// goes on the node or on its cluster. Several nodes of one cluster in the same instance
        /// share one queued cluster entry, which is why the not-yet-queued check is only asserted
        /// for nodes outside a cluster.
        /// </summary>
        private void PropageerDown2dZetWensWaardeInputKlaar(List<WcGrGraphElement> ElementList, List<int> GraphInstantieIdList, List<byte> WensWaardeList
            , WcGrSessie Sessie, WcGrPropageerDownToestandsInfo PropageerDownToestandsInfo, bool LogEvalInfo
            )
        {
            Boolean nElemLijst1 = (ElementList.Count == 1);
            WcGrGraphNode PivotNode = null;

            for (int i = 0; i < ElementList.Count; i++)
            {
                WcGrGraphElement drElement = ElementList[i];
                DhDbLog.LogAssert((drElement is WcGrGraphNode), "WG_GR_G_PRPD2DZWWIK_NOTNOD");
                WcGrGraphNode drNode = (WcGrGraphNode)drElement;
                int drNodeId = drNode.GraphElementId;
                if (nElemLijst1)
                {
                    PivotNode = drNode;
                }

                bool drHeeftCluster = (drNode.ZitInCluster != null);
                int drElementId;
                if (drHeeftCluster)
                {
                    drElement = drNode.ZitInCluster;
                    drElementId = drElement.GraphElementId;
                }
                else
                {
                    drElementId = drNodeId;
                }

                int DrGraphInstantieId = GraphInstantieIdList[i];
                WcGrGraphInstantie DrGraphInstantie = Sessie.GraphInstanties[DrGraphInstantieId];
                // The same node must not receive two wish values in one instance.
                DhDbLog.LogAssert(DrGraphInstantie.ElementStatusRow[drNodeId].HeeftMarkering(sWcGrGraphInstantieElementStatus.eWcGrElementStatusMark.WensWaardeAanwezig) == false, "WG_GR_G_PRPD2DZWWIK_DUBBEL1");
                // True when the node, or its cluster, is not yet linked for this instance.
                bool toonInWerkLijst = (DrGraphInstantie.ElementStatusRow[drElementId].NextGraphInstantieIndex == cPropNextIndex_NietInWerk);
                if (drHeeftCluster == false)
                { DhDbLog.LogAssert(toonInWerkLijst, "WG_GR_G_PRPD2DZWWIK_DUBBEL2"); }
                DrGraphInstantie.ElementStatusRow[drNodeId].Markeer(sWcGrGraphInstantieElementStatus.eWcGrElementStatusMark.WensWaardeAanwezig);
                byte WensWaarde = WensWaardeList[i];
                DrGraphInstantie.ElementStatusRow[drNodeId].ZetWensWaarde(WensWaarde, drNode.GraphNodeExtensie);                       
                if (toonInWerkLijst)
                {
                    DrGraphInstantie.ElementStatusRow[drElementId].NextGraphInstantieIndex = Sessie.GraphInstantieWerkLijsten[drElementId];
                    Sessie.GraphInstantieWerkLijsten[drElementId] = DrGraphInstantie.Id;
                    // Only a newly linked entry adds to the subgraph count, so a shared cluster
                    // entry is counted once.
                    Sessie.VoegToeAanDeelGraphWorkList(drElement, 1);
                    if (drHeeftCluster)
                    {
                        // The cluster's wish mark is only set here, when the cluster is first
                        // queued for this instance.
                        DrGraphInstantie.ElementStatusRow[drElementId].Markeer(sWcGrGraphInstantieElementStatus.eWcGrElementStatusMark.WensWaardeAanwezig);
                    }
                }                
            }
            // Propagates in the same combined mode that selected this method.
            PropageerDown2dOverDeelGraphs(Sessie, eWcGrPropagatieModus.Klassiek | eWcGrPropagatieModus.Scatter | eWcGrPropagatieModus.WensWaarde,
                PivotNode, PropageerDownToestandsInfo, LogEvalInfo
                );
            return;
        }
        

        /// <summary>
        /// Evaluates every element strictly between SuperRoot and SuperLeaf in TopSort2Leaf order,
        /// for every instance or only the listed ones. It uses no work lists, pivot node or change
        /// recording. The change flag from EvalueerElement is discarded because every element is
        /// evaluated anyway.
        /// </summary>
        private void PropageerDown2dAlles(WcGrSessie Sessie, List<int> GraphInstantieIdList, bool LogEvalInfo)
        {
            bool IsGewijzigdVoorKinderen;
            // Starts true and is passed by reference, so any update made during one evaluation
            // carries over to all later elements and instances in this walk.
            bool EvalAlleTycs = true;
            
            for (WcGrGraphElement Element = SuperRoot.TopSort2Leaf; (Element != SuperLeaf); Element = Element.TopSort2Leaf)
            {
                if (GraphInstantieIdList == null)
                {
                    foreach (WcGrGraphInstantie GraphInstantie in Sessie.GraphInstanties)
                    {
                        EvalueerElement(
                            Element, Sessie, GraphInstantie, null, null, eWcGrPropagatieModus.Alles,
                            LogEvalInfo, ref EvalAlleTycs,
                            out IsGewijzigdVoorKinderen
                            );
                    }
                }
                else
                {
                    foreach (int GraphInstantieId in GraphInstantieIdList)
                    {
                        WcGrGraphInstantie GraphInstantie = Sessie.GraphInstanties[GraphInstantieId];
                        EvalueerElement(
                            Element, Sessie, GraphInstantie, null, null, eWcGrPropagatieModus.Alles,
                            LogEvalInfo, ref EvalAlleTycs,
                            out IsGewijzigdVoorKinderen
                            );
                    }
                }
            }
            return;
        }


        /// <summary>
        /// Processes one subgraph. Starting at StartElement it steps along TopSort2Leaf, and for
        /// each element with a non-empty work list it evaluates the element once per queued
        /// instance and queues affected children. AantalElementenNogTeVerwerken counts queued
        /// (element, instance) entries: it drops by one per evaluation, rises by one per newly
        /// queued child entry, and the walk stops at zero. Example: start with 2; the first
        /// evaluation queues 3 children (4 left), and the second queues none (3 left). Queued
        /// children must lie further along TopSort2Leaf, because the walk never goes back.
        /// </summary>
        private void PropageerDown2dVoorDeelGraph(WcGrSessie Sessie, WcGrGraphElement StartElement, WcGrGraphNode PivotNode, WcGrPropageerDownToestandsInfo PropageerDownToestandsInfo
            , eWcGrPropagatieModus PropagatieModus, bool LogEvalInfo, int AantalElementenNogTeVerwerken
            )
        {

            bool IsGewijzigdInKeten = false;
            // Only the wish-value scatter mode sets this flag. It also makes queued children get
            // the OuderIsGewijzigd mark.
            bool EvalAlleTycs = (PropagatieModus == (eWcGrPropagatieModus.Klassiek | eWcGrPropagatieModus.Scatter | eWcGrPropagatieModus.WensWaarde));
            int eModus = (int)(PropagatieModus & (eWcGrPropagatieModus.Klassiek | eWcGrPropagatieModus.ZetWaarde | eWcGrPropagatieModus.Uitsluiting | eWcGrPropagatieModus.Alles));
            // ZetWaarde and Uitsluiting only apply to the first element processed; see the mode
            // reset after the instance loop.
            bool MarkeerWens_VoorLos = (eModus == (int)eWcGrPropagatieModus.ZetWaarde);
            bool MarkeerWens_VoorMaar1 = (eModus == (int)eWcGrPropagatieModus.Uitsluiting);
            bool MarkeerWens = (MarkeerWens_VoorLos | MarkeerWens_VoorMaar1);

            WcGrGraphElement Element = StartElement;
            do
            {
                // Head instance id of this element's work list, or 65535 when nothing is queued
                // for it.
                int GraphInstantieId = Sessie.GraphInstantieWerkLijsten[Element.GraphElementId];
                if (GraphInstantieId != cPropInstantieId_WerkLijstLeeg)
                {
                    bool IsClusterNode = (Element is WcGrGraphCluster);
                    // The head is cleared up front, and the chain is then followed only through
                    // the instances' next indexes. Each is reset to NietInWerk as it is passed, so
                    // afterwards the element reads as not queued in any instance.
                    Sessie.GraphInstantieWerkLijsten[Element.GraphElementId] = cPropInstantieId_WerkLijstLeeg;
                    // Shared by reference across this element's evaluations in all its queued
                    // instances, and reset for each new element. EvalueerElement passes it on only
                    // for clusters.
                    bool ElementIsGeevalueerdInEerderGraphInstantie = false;

                    // Start evalueer loop om dezelfde werkelementen in iedere instantie te verwerken
                    do
                    {
                        WcGrGraphInstantie Instantie = Sessie.GraphInstanties[GraphInstantieId];
                        bool IsGewijzigdVoorKinderen = false;


                        WcGrGraphInstantie.sWcGrNodeInClusterStatus[] Rapport = null;
                        byte VerwerkInstantieWaarde;
                        WcGrGraphNode VerwerkNode;
                        // For a node the value is read before evaluation, so it is the old value
                        // later compared with the new one. A cluster has no single value and uses
                        // 255, meaning none.
                        if (Element is WcGrGraphNode)
                        {
                            VerwerkNode = (WcGrGraphNode)Element;
                            VerwerkInstantieWaarde = Instantie.ElementStatusRow[Element.GraphElementId].GetWaarde(VerwerkNode.GraphNodeExtensie);
                        }
                        else
                        {
                            VerwerkNode = null;
                            VerwerkInstantieWaarde = 255;
                        }


                        Rapport = EvalueerElement(
                            Element, Sessie, Instantie, PivotNode, PropageerDownToestandsInfo, PropagatieModus,
                            LogEvalInfo, ref ElementIsGeevalueerdInEerderGraphInstantie,
                            out IsGewijzigdVoorKinderen
                            );


                        // verwerk wensWaarde flags
                        if (EvalAlleTycs | MarkeerWens_VoorLos)
                        {
                            // The wish mark is read before OnMarkeer is applied to it and to
                            // OuderIsGewijzigd. Only when the mark was set is the stored wish
                            // value wiped, either on the node itself or on each cluster node that
                            // still carries the mark.
                            bool isMarkeerd = Instantie.ElementStatusRow[Element.GraphElementId].HeeftMarkering(sWcGrGraphInstantieElementStatus.eWcGrElementStatusMark.WensWaardeAanwezig);
                            Instantie.ElementStatusRow[Element.GraphElementId].OnMarkeer(sWcGrGraphInstantieElementStatus.eWcGrElementStatusMark.WensWaardeAanwezig | sWcGrGraphInstantieElementStatus.eWcGrElementStatusMark.OuderIsGewijzigd);
                            if (isMarkeerd)
                            {
                                if (Element is WcGrGraphNode)
                                {
                                    Instantie.ElementStatusRow[Element.GraphElementId].WisWensWaarde(VerwerkNode.GraphNodeExtensie);
                                }
                                else if (Element is WcGrGraphCluster)
                                {
                                        foreach (WcGrGraphNode drNode in ((WcGrGraphCluster)Element).BevatNodes)
                                        {
                                            if (Instantie.ElementStatusRow[drNode.GraphElementId].HeeftMarkering(sWcGrGraphInstantieElementStatus.eWcGrElementStatusMark.WensWaardeAanwezig))
                                            {
                                                Instantie.ElementStatusRow[drNode.GraphElementId].OnMarkeer(sWcGrGraphInstantieElementStatus.eWcGrElementStatusMark.WensWaardeAanwezig);
                                                Instantie.ElementStatusRow[drNode.GraphElementId].WisWensWaarde(drNode.GraphNodeExtensie);
                                            }
                                        }
                                }
                                else { DhDbLog.LogAssert(false, "WG_GR_G_PRPD2DVDG_ELMNDOFCLS"); }
                            }
                        }




                        //--Verwerk Voorman Instantie-en-Kind keuze info----
                        AantalElementenNogTeVerwerken--;
                        // One queued entry is done. Children are only considered for a non-leaf
                        // element whose evaluation reported a change that matters to children, or
                        // when IsGewijzigdInKeten is set, which treats every child as changed.
                        if (((Element.IsLeaf == false) && (IsGewijzigdVoorKinderen || IsGewijzigdInKeten)))
                        {
                            // 255 means no value. The new value of the source node is read lazily,
                            // at most once per source node, and only when some child has input
                            // groups.
                            byte VoormanInstantieWaarde = 255;
                            bool VoormanWaardeIsBepaald = false;
                            for (DhDbQueueElement omvatKindEdgesPtr = Element.QOmvatKindEdges.Next; (omvatKindEdgesPtr != omvatKindEdgesPtr.QHead); omvatKindEdgesPtr = omvatKindEdgesPtr.Next)
                            {
                                WcGrGraphEdge OmvatEdge = (WcGrGraphEdge)omvatKindEdgesPtr.Data;
                                // Starting offset passed to ZijnGroepenVan2KeuzesGelijk; it is
                                // advanced once per set neighbour bit below.
                                byte VoormanWaardeInByte0 = OmvatEdge.GroepInfoOffset;

                                //-Kind-is-gewijzigd?
                                bool KindIsGewijzigd, KindHeeftInputGroepen;
                                WcGrGraphNode KindNode = null;
                                if (IsGewijzigdInKeten)
                                {
                                    KindIsGewijzigd = true;
                                    KindHeeftInputGroepen = false; // hier niet gebruikt.
                                }
                                else
                                {
                                    // For a cluster the edge leaves from one of its exit nodes.
                                    // The cluster report gives, per exit node, whether it changed
                                    // and its old value, and VerwerkNode and
                                    // VerwerkInstantieWaarde switch to that node. The cached new
                                    // value is dropped because it may belong to another exit node.
                                    if (IsClusterNode)
                                    {
                                        DhDbLog.LogAssert((Rapport != null), "WG_GR_G_PRPD2DVDG_EVALELMRES");
                                        VerwerkNode = (WcGrGraphNode)OmvatEdge.QHoortBijOuderNode.QHead.Data;
                                        KindIsGewijzigd = Rapport[VerwerkNode.IndexInCluster].ExitNodeIsGewijzigd;
                                        if (KindIsGewijzigd == true)
                                        {
                                            VerwerkInstantieWaarde = Rapport[VerwerkNode.IndexInCluster].OudeWaarde;
                                            VoormanWaardeIsBepaald = false;
                                        }
                                    }
                                    else
                                    {
                                        KindIsGewijzigd = true; // hier is IsGewijzigdInKeten == false
                                    }
                                    if (KindIsGewijzigd)
                                    {
                                        // A child can only be skipped when there is an old value
                                        // (not 255) and the child node has input group info;
                                        // otherwise it is always queued.
                                        KindHeeftInputGroepen = (VerwerkInstantieWaarde != 255);
                                        if (KindHeeftInputGroepen)
                                        {
                                            KindNode = (WcGrGraphNode)OmvatEdge.QHoortBijKindNode.QHead.Data;
                                            KindHeeftInputGroepen = (KindNode.InputGroepenInfo != null);
                                        }
                                    }
                                    else
                                    {
                                        KindHeeftInputGroepen = false;
                                    }
                                }


                                if (KindIsGewijzigd)
                                {
                                    if (KindHeeftInputGroepen)
                                    {
                                        if (VoormanWaardeIsBepaald == false)
                                        {
                                            // New value of the source node after evaluation,
                                            // paired with the old value in VerwerkInstantieWaarde.
                                            VoormanInstantieWaarde = Instantie.ElementStatusRow[VerwerkNode.GraphElementId].GetWaarde(VerwerkNode.GraphNodeExtensie);
                                            VoormanWaardeIsBepaald = true;
                                        }                                        
                                    }


                                    // Each set bit of BuurManFlags names a neighbour relation,
                                    // with Eigen at bit 0. The asserts require at least one bit
                                    // and no bits outside BUURMANFLAGS_MASKER.
                                    int bmFlags = (byte)OmvatEdge.BuurManFlags;
                                    DorviNo.DhDbLog.LogAssert(
                                        0 != bmFlags
                                        , "WG_GR_G_PRPD2DVDG_NOBURMAN" // heeft geen enkele bit gezet
                                        );
                                    DorviNo.DhDbLog.LogAssert(
                                        (bmFlags & (byte)WcGrBuurRelatie.BUURMANFLAGS_MASKER) == bmFlags
                                        , "WG_GR_G_PRPD2DVDG_XTRABITS" // heeft teveel bits gezet
                                        );
                                    if (bmFlags == 1) // alleen zelf
                                    {
                                        // The child is queued in this same instance unless
                                        // ZijnGroepenVan2KeuzesGelijk reports the old and new
                                        // values equal for it. Example: with old value 3 and new
                                        // value 5 reported equal at this offset, the child is not
                                        // queued.
                                        if ((KindHeeftInputGroepen == false) || (KindNode.ZijnGroepenVan2KeuzesGelijk(VerwerkInstantieWaarde, VoormanInstantieWaarde, VoormanWaardeInByte0) == false))
                                        {
                                            PropageerDown2dZetKindKlaar(OmvatEdge.GeefKindElementMacro(), 
                                                Instantie, Sessie, EvalAlleTycs, ref AantalElementenNogTeVerwerken
                                                );
                                        }
                                    }
                                    else // meerdere buurmannen, een bit per buurman
                                    {
                                        // The child macro element is looked up once, on the first
                                        // neighbour that needs it.
                                        WcGrGraphElement OmVatEdgeKindMacroNodeOfCluster = null;

                                        // Walks the bits from low to high, with BuurMan tracking
                                        // the relation of the current bit. It ends once no set
                                        // bits remain, so positions above the highest set bit are
                                        // never visited.
                                        for (WcGrBuurRelatie.eWcGrBuurMan BuurMan = WcGrBuurRelatie.eWcGrBuurMan.Eigen; ; BuurMan = (WcGrBuurRelatie.eWcGrBuurMan)((byte)(BuurMan + 1)))
                                        {
                                            if ((bmFlags & 1) != 0) // buurman is opgegeven
                                            {
                                                // The neighbour instance is found through the
                                                // reverse relation, using the session set's coupling
                                                // table for that relation and this instance's id.
                                                WcGrBuurRelatie.eWcGrBuurMan GespBuurman = WcGrBuurRelatie.GeefAndersomBuurman(BuurMan);
                                                ushort buurInstantieId = Sessie.SessieSet.WijkInfo.BuurKoppelingen[(byte)GespBuurman][Instantie.Id];

                                                if (buurInstantieId != cPropBuurInstantieId_Onbepaald)
                                                {
                                                    // Same group test as for the own instance, but with
                                                    // the offset of this bit.
                                                    if ((KindHeeftInputGroepen == false) || (KindNode.ZijnGroepenVan2KeuzesGelijk(VerwerkInstantieWaarde, VoormanInstantieWaarde, VoormanWaardeInByte0) == false))
                                                    {
                                                        WcGrGraphInstantie buurInstantie = Sessie.GraphInstanties[buurInstantieId];
                                                        if (OmVatEdgeKindMacroNodeOfCluster == null)
                                                        { OmVatEdgeKindMacroNodeOfCluster = OmvatEdge.GeefKindElementMacro(); }
                                                        PropageerDown2dZetKindKlaar(OmVatEdgeKindMacroNodeOfCluster, 
                                                            buurInstantie, Sessie, EvalAlleTycs, ref AantalElementenNogTeVerwerken
                                                            );
                                                    }
                                                }
                                                // Advanced for every set bit, even when the
                                                // neighbour is undefined, so each bit keeps its own
                                                // offset. Example: flags 0b101 with offset o use o
                                                // for Eigen and o+1 for the relation of bit 2.
                                                VoormanWaardeInByte0++;
                                            }
                                            bmFlags >>= 1; // verschuif bitmask om volgende BuurManFlag te testen
                                            if (bmFlags == 0)
                                            { break; }
                                        }
                                    }
                                }
                            }
                        }

                        // Maak log-rij sessie-graaf-node-verwerk-tyc.
                        if (LogEvalInfo == true)
                        {
                            // Records the element, whether it changed for its children, and the
                            // pending count after this entry.
                            DhDbLog.LogTrace("WG_GR_G_PRPD2DVDG_VERWERK", DhDbLogSeverity.Informational, Sessie.ApplicatieSessieIdStr + Instantie.Id, "PropDN2d-DG: Element=" + Element.GeefElementIdStr(Sessie, Instantie) + ", WijzigVrKnd=" + IsGewijzigdVoorKinderen + ", #TeVerwerk=" + AantalElementenNogTeVerwerken);
                        }


                        // ga verder met een volgende Instantie op dit Element ....
                        GraphInstantieId = Instantie.ElementStatusRow[Element.GraphElementId].NextGraphInstantieIndex;
                        // The next id is read before the index is reset to NietInWerk; reversing
                        // these two steps would lose the rest of the chain. After the reset, this
                        // instance can be queued for the element again.
                        Instantie.ElementStatusRow[Element.GraphElementId].NextGraphInstantieIndex = cPropNextIndex_NietInWerk;
                    } while (GraphInstantieId != cPropInstantieId_WerkLijstLeeg);
                    


                    // After the first element that had queued work, ZetWaarde and Uitsluiting fall
                    // back to Klassiek for the rest of the walk. MarkeerWens_VoorLos keeps its
                    // value, so wish marks are still cleared afterwards.
                    if (MarkeerWens)
                    {
                        PropagatieModus = eWcGrPropagatieModus.Klassiek;
                        MarkeerWens = false;
                    }
                }

                // The walk also passes elements with nothing queued; the counter, not the element
                // order, ends it.
                Element = Element.TopSort2Leaf;

            } while (AantalElementenNogTeVerwerken != 0);
            return;
        }


        /// <summary>
        /// Queues a child element for one instance unless that instance is already linked. The
        /// pending count only rises for a new entry, so several changed parents or neighbours queue
        /// the child just once. When requested, the OuderIsGewijzigd mark is set whether or not a
        /// new entry was made.
        /// </summary>
        private static void PropageerDown2dZetKindKlaar(WcGrGraphElement KindElement,
            WcGrGraphInstantie KindGraphInstantie, WcGrSessie Sessie, 
            bool MarkeerKinderenAlsOuderIsGewijzigd, ref int AantalElementenNogTeVerwerken
            )
        {
            int KindElementId = KindElement.GraphElementId;
            if (KindGraphInstantie.ElementStatusRow[KindElementId].NextGraphInstantieIndex == cPropNextIndex_NietInWerk)
            {
                KindGraphInstantie.ElementStatusRow[KindElementId].NextGraphInstantieIndex = Sessie.GraphInstantieWerkLijsten[KindElementId];
                Sessie.GraphInstantieWerkLijsten[KindElementId] = KindGraphInstantie.Id;
                AantalElementenNogTeVerwerken = AantalElementenNogTeVerwerken + 1;
            }
            if (MarkeerKinderenAlsOuderIsGewijzigd)
            {
                KindGraphInstantie.ElementStatusRow[KindElementId].Markeer(sWcGrGraphInstantieElementStatus.eWcGrElementStatusMark.OuderIsGewijzigd);
            }
            return;
        }

        /// <summary>
        /// Runs each subgraph in the session's subgraph work list, starting from the element whose
        /// id is stored in ElmIdMetMaxTopSortNr (looked up by id in the graph's ElementList) with
        /// its initial entry count. It then resets that subgraph's index slot and entry, and
        /// finally empties the list so the next propagation starts clean.
        /// </summary>
        private void PropageerDown2dOverDeelGraphs(
            WcGrSessie Sessie,
            eWcGrPropagatieModus PropagatieModus,
            WcGrGraphNode PivotNode,
            WcGrPropageerDownToestandsInfo PropageerDownToestandsInfo,
            bool LogEvalInfo
            )
        {
            for (int i = 0; i < Sessie.AantalDeelGraphsInWorkList; i++)
            {
                WcGrSessie.sWcGrDeelGraphPropagatieData DeelGraphPropagatieData = Sessie.DeelGraphWorkList[i];
                WcGrGraphElement Element = ElementList[(int)DeelGraphPropagatieData.ElmIdMetMaxTopSortNr];
                PropageerDown2dVoorDeelGraph(
                    Sessie, Element, PivotNode, PropageerDownToestandsInfo,
                    PropagatieModus, LogEvalInfo, DeelGraphPropagatieData.AantalElementenInitieelTeVerwerken
                    );
                Sessie.DeelGraphWorkListIndexRow[DeelGraphPropagatieData.DeelGraphId] = cPropDeelGraphId_NietInWerkLijst;
                Sessie.DeelGraphWorkList[i].ZetNeutraal();
            }
            Sessie.AantalDeelGraphsInWorkList = 0;
        }

        /// <summary>
        /// Full re-evaluation for every active session, without recording changed states.
        /// </summary>
        internal void PropageerDownAlles(
            WcGrSessie Sessie
            )
        {
            PropageerDown(
                null, null, // ElementList, GraafInstantieIdList
                null, // WensWaardeList
                Sessie, eWcGrPropagatieModus.Alles, null // Sessie, PropagatieModus, PropageerDownToestandsInfo
                );
        }



        #endregion Propageren
        //----E-i-n-d-e--P-r-o-p-a-g-e-r-e-n-------




        //---------------P-r-o-p-a-g-e-r-a-l-w-i-j-------
        #region PropageerAlWijz


        private void PropageerDownVanuitNode(
            WcGrGraphNode Node,
            out List<WcGrSessie.WcGrSessieToestand> GewijzigdeToestandSessieList
    )
        {
            // Classic propagation from one node over all active sessions and all their instances.
            // The changed session states come back through the out parameter.
            List<WcGrGraphElement> ElementList = new List<WcGrGraphElement>(1);
            ElementList.Add(Node);

            PropageerDownVanuitElementen(
                ElementList, null, // ElementList, GraafInstantieIdList
                null, // Sessie
                eWcGrPropagatieModus.Klassiek, null, // PropagatieModus, GraafInstantieMapGewijzigdeToestand
                out GewijzigdeToestandSessieList
            );
            return;
        }



        private void PropageerDownVanuitNodes(
            List<WcGrGraphNode> NodeList,
            out List<WcGrSessie.WcGrSessieToestand> GewijzigdeToestandSessieList
            )
        {
            // Same for several nodes; each node becomes a start element in a single pass.
            List<WcGrGraphElement> ElementList = new List<WcGrGraphElement>(NodeList.Count);
            ElementList.AddRange(NodeList);

            PropageerDownVanuitElementen(
                ElementList, null, // ElementList, GraafInstantieIdList
                null, // Sessie
                eWcGrPropagatieModus.Klassiek, null, // PropagatieModus, GraafInstantieMapGewijzigdeToestand
                out GewijzigdeToestandSessieList
                );
            return;
        }


        /// <summary>
        /// Prepares change recording. The list is created only when some session will actually be
        /// propagated: any active session when Sessie is null, or the given session when it is
        /// active. Otherwise the list stays null and PropageerDown records nothing. With Sessie
        /// null the instance map must be null; PropageerDown allocates it.
        /// </summary>
        internal void PropageerDownVanuitElementen(
            List<WcGrGraphElement> ElementList, List<int> GraphInstantieIdList, 
            WcGrSessie Sessie, eWcGrPropagatieModus PropagatieModus, ushort[] GraphInstantieMapGewijzigdeToestand,
            out List<WcGrSessie.WcGrSessieToestand> GewijzigdeToestandSessieList
            )
        {

            GewijzigdeToestandSessieList = null;
            if (((Sessie == null) && (AantalActieveSessies != 0)) || ((Sessie != null) && (Sessie.IsActief)))
            {
                GewijzigdeToestandSessieList = new List<WcGrSessie.WcGrSessieToestand>();
            }

            WcGrPropageerDownToestandsInfo PropageerDownToestandsInfo = new WcGrPropageerDownToestandsInfo(
                GewijzigdeToestandSessieList, null, GraphInstantieMapGewijzigdeToestand, null
                );
            PropageerDown(ElementList, GraphInstantieIdList, null, Sessie, PropagatieModus, PropageerDownToestandsInfo);
            return;
        }


        /// <summary>
        /// Runs PropageerDown2d for the given session, or for each active session of each session
        /// set when Sessie is null. When changes are recorded, a fresh empty change entry is added
        /// for each session before it propagates.
        /// </summary>
        private void PropageerDown(List<WcGrGraphElement> ElementList, List<int> GraphInstantieIdList, List<byte> WensWaardeList,
            WcGrSessie Sessie, eWcGrPropagatieModus PropagatieModus, WcGrPropageerDownToestandsInfo PropageerDownToestandsInfo
            )
        {
            bool LogEvalInfo = LoggenEvalInfoIsActief;

            bool dGewijzigdeToestandInfo = ((PropageerDownToestandsInfo != null) && (PropageerDownToestandsInfo.GewijzigdeToestandSessieList != null));
            if (Sessie == null)
            {
                if (AantalActieveSessies != 0)
                {
                    if (dGewijzigdeToestandInfo)
                    {
                        DhDbLog.LogAssert((PropageerDownToestandsInfo.GraphInstantieMapGewijzigdeToestand == null), "WG_GR_G_PROPDN_GIMAPNLL");
                        // One map serves all sessions, so it is sized for the largest instance
                        // count among sets with active sessions. For example, sets with 4 and 9
                        // instances give 9 slots.
                        int maxAantInstantiesInWijk = -1;
                        foreach (WcGrSessieSet sessieSet in SessieSetList)
                        {
                            if (sessieSet.AantalActieveSessies != 0)
                            {
                                maxAantInstantiesInWijk = Math.Max(sessieSet.WijkInfo.AantalInstantiesInWijk, maxAantInstantiesInWijk);
                            }
                        }
                        // The computed map size must be positive.
                        DhDbLog.LogAssert((maxAantInstantiesInWijk > 0), "WG_GR_G_PROPDN_GIMAPSIZ");
                        PropageerDownToestandsInfo.GraphInstantieMapGewijzigdeToestand = new ushort[maxAantInstantiesInWijk];
                    }
                    foreach (WcGrSessieSet sessieSet in SessieSetList)
                    {
                        if (sessieSet.AantalActieveSessies != 0)
                        {
                            foreach (WcGrSessie sess in sessieSet.SessieList)
                            {
                                if (sess.IsActief)
                                {
                                    if (dGewijzigdeToestandInfo)
                                    {
                                        PropageerDownToestandsInfo.VoegToeLegeSessieGewijzigdeToestand(sess);
                                    }
                                    PropageerDown2d(ElementList, GraphInstantieIdList, WensWaardeList,
                                        sess, PropagatieModus, PropageerDownToestandsInfo, LogEvalInfo
                                        );
                                    if (dGewijzigdeToestandInfo)
                                    {
                                        // Clears the slots used by this session's set before the
                                        // next session uses the map.
                                        Array.Clear(PropageerDownToestandsInfo.GraphInstantieMapGewijzigdeToestand, 0, sess.SessieSet.WijkInfo.AantalInstantiesInWijk);
                                    }
                                }
                            }
                        }
                    }
                }
            }
            else
            {
                DhDbLog.LogAssert(Sessie.IsActief, "WG_GR_G_PROPDN_SESNTACT");
                if (dGewijzigdeToestandInfo)
                {
                    // A map provided by the caller is reused; otherwise one slot is allocated per
                    // instance of the session's set.
                    if (PropageerDownToestandsInfo.GraphInstantieMapGewijzigdeToestand == null)
                    {
                        PropageerDownToestandsInfo.GraphInstantieMapGewijzigdeToestand = new ushort[Sessie.SessieSet.WijkInfo.AantalInstantiesInWijk];
                    }
                    PropageerDownToestandsInfo.VoegToeLegeSessieGewijzigdeToestand(Sessie);
                }
                PropageerDown2d(ElementList, GraphInstantieIdList, WensWaardeList,
                    Sessie, PropagatieModus, PropageerDownToestandsInfo, LogEvalInfo
                    );
            }
            return;
        }



        #endregion PropageerAlWijz
        //----E-i-n-d-e--P-r-o-p-a-g-e-r-e-n--A-l--W-i-j-z-----


        //---------------O-v-e-r-i-g-u-i-t-v-o-e-r-------
        #region OverUitvoeren
       

        private WcGrGraphInstantie.sWcGrNodeInClusterStatus[] EvalueerElement(
            WcGrGraphElement Element,
            WcGrSessie Sessie, WcGrGraphInstantie GraphInstantie,  WcGrGraphNode PivotNode, 
            WcGrPropageerDownToestandsInfo PropageerDownToestandsInfo, eWcGrPropagatieModus PropagatieModus, bool LogEvalInfo,
            ref bool ClusterIsGeevalueerdInMinstens1GraphInstantie,
            out bool IsGewijzigdVoorKinderen
            )
        {
            // Evaluates one element in one instance and reports whether its children may need
            // re-evaluation. A plain node is evaluated directly, and its status from before
            // evaluation goes to the change and undo recorders. A cluster returns a per-node
            // report used for the exit-node change checks. Any other element is not evaluated, and
            // only SuperRoot counts as changed, so its children get queued.
            WcGrGraphInstantie.sWcGrNodeInClusterStatus[] Rapport = null;
            if (Element is WcGrGraphNode)
            {
                WcGrGraphNode Node = (WcGrGraphNode)Element;
                // Nodes inside a cluster must be reached through their cluster, never directly.
                DhDbLog.LogAssert(Node.ZitInCluster == null, "WG_GR_G_EVALELEM_CLUSNOD");

                bool GewijzigdeToestandInfo = ((PropageerDownToestandsInfo != null) && (PropageerDownToestandsInfo.GewijzigdeToestandSessieList != null));
                bool VoorMakenOngedaan = ((PropageerDownToestandsInfo != null) && (PropageerDownToestandsInfo.MaakOngedaanInfo != null));
                // True in ZetWaarde and Uitsluiting modes; passed to both recorders.
                bool IsNodeVoorNaam = ((PropagatieModus & (eWcGrPropagatieModus.ZetWaarde | eWcGrPropagatieModus.Uitsluiting)) != 0);

                // Status taken before EvaluerNode runs and passed by reference to the recorders
                // below.
                sWcGrGraphInstantieElementStatus tyk = GraphInstantie.ElementStatusRow[Node.GraphElementId];
                IsGewijzigdVoorKinderen = EvalueerNode(Node, GraphInstantie, Sessie, PropagatieModus, true, LogEvalInfo);
                if (GewijzigdeToestandInfo)
                {
                    BewaarGewijzigdeToestandZonodig(Node, GraphInstantie, Sessie, ref tyk, PropageerDownToestandsInfo, IsNodeVoorNaam);
                }
                if (VoorMakenOngedaan)
                {
                    BewaarMaakOngedaanInfoZonodig(Node, GraphInstantie, ref tyk, PropageerDownToestandsInfo, IsNodeVoorNaam);
                }
            }
            else if (Element is WcGrGraphCluster)
            {
                WcGrGraphCluster Cluster = (WcGrGraphCluster)Element;
                Rapport = EvalueerCluster(Cluster, GraphInstantie, Sessie, PropagatieModus, PivotNode, LogEvalInfo, PropageerDownToestandsInfo, 
                    ref ClusterIsGeevalueerdInMinstens1GraphInstantie, out IsGewijzigdVoorKinderen
                    );
            }
            else
            {
                IsGewijzigdVoorKinderen = (Element == SuperRoot);
            }
            return (Rapport);
        }




        #endregion OverUitvoeren
        //----E-i-n-d-e--O-v-e-r-i-g--U-i-t-v-o-e-r---






    }


}
