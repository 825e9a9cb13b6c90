/*
 * Solves one cluster of graph nodes inside one graph instance. It tries value combinations by
 * backtracking, scores each complete combination and writes the best one back into the instance's
 * ElementStatusRow. EvalueerCluster builds a per-node working row indexed by IndexInCluster,
 * holding old, requested, default and frozen values, and decides whether the cluster can be
 * skipped. It then runs EvalueerClusterSub, once with requested values frozen and again without
 * freezing if that finds nothing, and passes the result to RealiseerClusterUitkomst. During the
 * search the recursion writes candidate values straight into the shared status row, and
 * VerwerkClusterOplossing scores each full assignment into the shared
 * WcGrClusterOplossingScoreWerkData. The topological-sort helpers chain elements from leaf side to
 * root side and number them, giving each cluster one number per node.
 */
namespace ElriTra
{
    using System;
    using sWcGrGraphMogelijkeWaarden = System.UInt32;

    /// <summary>
    /// WcGrGraph: constructie en evaluatie van WoonConnectGraph op basis van Instantie-Node-Expressie-Applicatie.
    /// </summary>
    public partial class WcGrGraph
    {
        /// <summary>
        /// EvalueerCluster.
        /// </summary>
        private WcGrGraphInstantie.sWcGrNodeInClusterStatus[] EvalueerCluster(WcGrGraphCluster Cluster, WcGrGraphInstantie GraphInstantie, WcGrSessie Sessie, eWcGrPropagatieModus PropagatieModus,
                                                                                WcGrGraphNode PivotNode, bool LogEvalInfo, WcGrPropageerDownToestandsInfo PropageerDownToestandsInfo, ref bool ClusterIsGeevalueerdInMinstens1GraphInstantie, out bool IsGewijzigdVoorKinderen)
        {
            // Built lazily, only when a trace or exception needs the cluster id, so the id string
            // is formatted at most once per call.
            string ClusterIdStrCache = null;
            WcGrGraphInstantie.sWcGrNodeInClusterStatus[] NodeInClusterStatusRow;
            
            // Status entry of the cluster element itself; its markings decide below whether this
            // call can return early.
            sWcGrGraphInstantieElementStatus ClusterInstantieNodeStatus = GraphInstantie.ElementStatusRow[Cluster.GraphElementId];
            
            bool IsWensWaardeEvaluatie = ((PropagatieModus & eWcGrPropagatieModus.WensWaarde) != 0);            
            // A changed parent only matters in WensWaarde mode; in the other modes this flag stays
            // false and the cluster is always solved.
            bool ErIsWijzigingVanOuderNode = IsWensWaardeEvaluatie && ClusterInstantieNodeStatus.HeeftMarkering(sWcGrGraphInstantieElementStatus.eWcGrElementStatusMark.OuderIsGewijzigd);
            
            // WaardeInvalid on the cluster means an earlier evaluation found no solution; in
            // ZetWaarde or Uitsluiting mode that state is asserted against.
            bool ErIsGeenOplossingGevonden = ClusterInstantieNodeStatus.HeeftMarkering(sWcGrGraphInstantieElementStatus.eWcGrElementStatusMark.WaardeInvalid);
            if (ErIsGeenOplossingGevonden && (PropagatieModus & (eWcGrPropagatieModus.ZetWaarde | eWcGrPropagatieModus.Uitsluiting)) != 0)
            {
                DorviNo.DhDbLog.LogAssert(false, "WG_GR_G_EVALCLUS_PRPMDCZOPL");
            }

            // True in WensWaarde mode when no parent changed: the cluster then only needs solving
            // if a requested value differs from the current value and is still allowed.
            bool HoeftWensWaardeEvaluatieNietNodigTeZijn = IsWensWaardeEvaluatie && !ErIsWijzigingVanOuderNode;

            // With unchanged parents and no earlier solution, solving again cannot help, so the
            // call returns null with no change reported to children.
            if (HoeftWensWaardeEvaluatieNietNodigTeZijn)
            {
                if (ErIsGeenOplossingGevonden)
                {
                    if (ClusterIdStrCache == null)
                    {
                        ClusterIdStrCache = Cluster.GeefClusterIdStr(3, false, Sessie, GraphInstantie);
                    }

                    DorviNo.DhDbLog.LogTrace("WG_GR_G_EVALCLUS_CLSEPRTNOPL", DorviNo.DhDbLogSeverity.Debug, Sessie.ApplicatieSessieIdStr + GraphInstantie.Id.ToString(),
                        "WensWaarde-Evalueer Cluster " + ClusterIdStrCache + " niet want had geen oplossing, en ouders zijn ongewijzigd");

                    IsGewijzigdVoorKinderen = false;

                    return null;
                }                    
            }

            // Cluster-level marking saying at least one node in the cluster carries a requested
            // value; only checked in WensWaarde mode.
            bool ErIsWensWaardeAanwezigVoorMinstens1Node = IsWensWaardeEvaluatie && ClusterInstantieNodeStatus.HeeftMarkering(sWcGrGraphInstantieElementStatus.eWcGrElementStatusMark.WensWaardeAanwezig);

            if (IsWensWaardeEvaluatie)
            {                
                // In WensWaarde mode a cluster is expected to arrive here only because a parent
                // changed or a requested value is present.
                DorviNo.DhDbLog.LogAssert(ErIsWijzigingVanOuderNode || ErIsWensWaardeAanwezigVoorMinstens1Node, "WG_GR_G_EVALCLUS_NOMARKS");                
            }

            // Fresh working row for this call, one entry per cluster node and addressed by
            // IndexInCluster; MogelijkeWaardenVanAlleOplossingen starts empty here and is OR-ed by
            // every solution found.
            NodeInClusterStatusRow = new WcGrGraphInstantie.sWcGrNodeInClusterStatus[Cluster.BevatNodes.Length];

            // Typologie of this graph instance, looked up by instance id; it selects the default
            // choice of each KeuzeNode.
            byte Typologie = Sessie.SessieSet.WijkInfo.GraphInstantieDefinities[GraphInstantie.Id].Typologie;

            // AantalWensWaardesAanwezig counts frozen requested values, WWNode holds the frozen
            // node only while that count is exactly one, and IsWwNu records that some requested
            // value differs from the current value and fits.
            int AantalWensWaardesAanwezig = 0;            
            WcGrGraphNode WWNode = null;      
            bool IsWwNu = false;

            foreach (WcGrGraphNode ClusterNode in Cluster.BevatNodes)
            {                
                DorviNo.DhDbLog.LogAssert(!(ClusterNode.ApplicNode is WcGrSetNode), "WG_GR_G_EVALCLUS_CLSSETNOD");

                sWcGrGraphInstantieElementStatus ClusterNodeStatus = GraphInstantie.ElementStatusRow[ClusterNode.GraphElementId];
                // The row entry is copied into a local, filled in, and stored back at the end of
                // the loop.
                WcGrGraphInstantie.sWcGrNodeInClusterStatus NodeInClusterStatus = NodeInClusterStatusRow[ClusterNode.IndexInCluster];

                // Snapshot of the current value before the search overwrites it; scoring and the
                // no-solution fallback compare against it.
                NodeInClusterStatus.OudeWaarde = ClusterNodeStatus.GetWaarde(ClusterNode.GraphNodeExtensie);
                // 255 is the "no value" marker that the backtracking compares against WAARDE_ONBEPAALD.
                // Only nodes given a requested value below get a real frozen value.
                NodeInClusterStatus.FrozenWaarde = 255;
                // Full status snapshot from before the search, later used to restore possible
                // values, to build log text and to record changes and undo data.
                NodeInClusterStatus.OudeGraphInstantieNodeStatus = ClusterNodeStatus;

                iWcGrApplicatieNode ClusterNodeAppNode = ClusterNode.ApplicNode;

                if (ErIsWensWaardeAanwezigVoorMinstens1Node && ClusterNodeStatus.HeeftMarkering(sWcGrGraphInstantieElementStatus.eWcGrElementStatusMark.WensWaardeAanwezig) )
                {
                    byte WensWaarde = ClusterNodeStatus.GetWensWaarde(ClusterNode.GraphNodeExtensie);                    
                    // The requested value must be one of the node's total possible values, e.g.
                    // WensWaarde 2 needs bit 0b100 set in MogelijkeWaardenTotaal.
                    DorviNo.DhDbLog.LogAssert(((1u << WensWaarde) & ClusterNode.MogelijkeWaardenTotaal) != 0, "WG_GR_G_EVALCLUS_WWDODOPT");
                    NodeInClusterStatus.WensWaarde = WensWaarde;

                    // Requested values are only frozen on the partial path where parents are
                    // unchanged; when a parent changed they only count in the score.
                    if (HoeftWensWaardeEvaluatieNietNodigTeZijn)
                    {
                        bool WWstilzetten = true;

                        // A requested value equal to the current value is still frozen but does
                        // not by itself trigger a new search; only a differing value that is
                        // allowed sets IsWwNu.
                        if (NodeInClusterStatus.OudeWaarde != WensWaarde)
                        {
                            if (IsWaardeToegestaanInClusterNode(ClusterNode, WensWaarde, GraphInstantie))
                            {
                                IsWwNu = true;
                            }                            
                            else
                            {
                                // A differing requested value that the node's current possible
                                // values exclude is not frozen and is only logged.
                                WWstilzetten = false;
                                if (ClusterIdStrCache == null)
                                {
                                    ClusterIdStrCache = Cluster.GeefClusterIdStr(3, false, Sessie, GraphInstantie);                                    
                                }

                                string NodeIdStr = ClusterNode.GeefNodeIdStr(true, false);
                                DorviNo.DhDbLog.LogTrace("WG_GR_G_EVALCLUS_NEGEERWWRD", DorviNo.DhDbLogSeverity.Debug, Sessie.ApplicatieSessieIdStr + GraphInstantie.Id.ToString(), 
                                    "Evaluatie van Cluster " + ClusterIdStrCache + ": negeer WensWaarde " + WensWaarde.ToString() + " van Node " + NodeIdStr + ", want past niet");
                            }                            
                        }

                        if (WWstilzetten)
                        {
                            NodeInClusterStatus.FrozenWaarde = WensWaarde;

                            // Trace: the first frozen node sets WWNode to A with the count
                            // becoming 1; a second frozen node B clears WWNode with the count
                            // becoming 2; so WWNode is non-null exactly when one value is frozen.
                            if (AantalWensWaardesAanwezig == 0)
                            {
                                WWNode = ClusterNode;
                            }
                            else
                            {
                                WWNode = null;
                            }

                            AantalWensWaardesAanwezig++;
                        }
                    }
                }
                else
                {
                    // Nodes without a requested value get WAARDE_ONBEPAALD, so
                    // VerwerkClusterOplossing adds no requested-value penalty for them.
                    NodeInClusterStatus.WensWaarde = sWcGrGraphInstantieElementStatus.WAARDE_ONBEPAALD;
                }

                if (ClusterNodeAppNode is WcGrKeuzeNode)
                {
                    WcGrKeuzeNode KeuzeNode = (WcGrKeuzeNode)ClusterNodeAppNode;
                    byte DefaultWaarde;

                    // Any exception from GeefDefaultKeuze is rethrown as a severe DhDbException
                    // carrying the node id and Typologie, which ends this cluster evaluation.
                    try
                    {
                        DefaultWaarde = KeuzeNode.GeefDefaultKeuze(Typologie);                       
                    }
                    catch (Exception e)
                    {
                        throw new DorviNo.DhDbException("WG_GR_G_EVALCLUS_KNGDEFKZ", DorviNo.DhDbLogSeverity.Severe, ApplicatieGraphIdStr, 
                            "KeuzeNode " + ClusterNode.GeefNodeIdStr() + " crasht in call naar GeefDefaultKeuze, Typologie=" + Typologie.ToString(), e);
                    }

                    // A real default must be non-zero and below AantalKeuzes; WAARDE_ONBEPAALD
                    // means the node has no default and scoring ignores defaults for it.
                    if (DefaultWaarde != sWcGrGraphInstantieElementStatus.WAARDE_ONBEPAALD)
                    {
                        DorviNo.DhDbLog.LogAssert(DefaultWaarde != 0, "WG_GR_G_EVALCLUS_OPTNOTTGST");
                        DorviNo.DhDbLog.LogAssert(DefaultWaarde < KeuzeNode.AantalKeuzes, "WG_GR_G_EVALCLUS_DFKEUZBIG");
                    }
                        
                    NodeInClusterStatus.DefaultWaarde = DefaultWaarde;
                }
                else
                {
                    DorviNo.DhDbLog.LogAssert(false, "WG_GR_G_EVALCLUS_APLNODTP");
                }
                                
                // Writes the filled local copy back into the row.
                NodeInClusterStatusRow[ClusterNode.IndexInCluster] = NodeInClusterStatus;
            }

            bool FrozenNodesActief = false;

            // On the partial path the search runs with frozen nodes only when some requested value
            // is new and fits; otherwise nothing can change and the call returns null.
            if (HoeftWensWaardeEvaluatieNietNodigTeZijn && ErIsWensWaardeAanwezigVoorMinstens1Node)
            {               
                if (IsWwNu)
                {
                    FrozenNodesActief = true;
                }
                else 
                {
                    if (ClusterIdStrCache == null)
                    {
                        ClusterIdStrCache = Cluster.GeefClusterIdStr(3, false, Sessie, GraphInstantie);        
                    }

                    // Distinguishes no usable requested value left from all usable requested
                    // values already being the current values.
                    if (AantalWensWaardesAanwezig == 0)
                    {
                        DorviNo.DhDbLog.LogTrace("WG_GR_G_EVALCLUS_NOEVLNOWWRD", DorviNo.DhDbLogSeverity.Debug, Sessie.ApplicatieSessieIdStr + GraphInstantie.Id.ToString(),
                            "Geen evaluatie van Cluster " + ClusterIdStrCache + " want geen te gebruiken WensWaardes over, en ouders zijn ongewijzigd");
                    } 
                    else
                    {
                        DorviNo.DhDbLog.LogTrace("WG_GR_G_EVALCLUS_NOEVLWWOK", DorviNo.DhDbLogSeverity.Debug, Sessie.ApplicatieSessieIdStr + GraphInstantie.Id.ToString(),
                            "Geen evaluatie van Cluster " + ClusterIdStrCache + " want te gebruiken WensWaardes zijn al OK, en ouders zijn ongewijzigd");
                    }
                                               
                    IsGewijzigdVoorKinderen = false;
                    return null;
                }
            }

            // One score accumulator for this call; the fallback full search reuses it, at a point
            // where it still holds zero solutions from the first run.
            WcGrClusterOplossingScoreWerkData ClusterOplossingScoreWerkData = new WcGrClusterOplossingScoreWerkData();
            
            EvalueerClusterSub(Cluster, FrozenNodesActief, NodeInClusterStatusRow, GraphInstantie, Sessie, ClusterOplossingScoreWerkData, LogEvalInfo);
            
            bool ErIsOplossingGevonden = (ClusterOplossingScoreWerkData.AantalOplossingen != 0);

            // Set whenever a search actually ran, even if it found no solution.
            ClusterIsGeevalueerdInMinstens1GraphInstantie = true;
            bool BehoudOudeMogelijkeWaarden = false;

            if (ErIsOplossingGevonden)
            {
                // With frozen nodes only one value of each frozen node was explored, so the union
                // of solution values would be too narrow; the old possible values are kept
                // instead.
                BehoudOudeMogelijkeWaarden = FrozenNodesActief;
            }
            else
            {               
                if (ClusterIdStrCache == null)
                {
                    ClusterIdStrCache = Cluster.GeefClusterIdStr(3, false, Sessie, GraphInstantie);
                }

                if (FrozenNodesActief)
                {
                    DorviNo.DhDbLog.LogTrace("WG_GR_G_EVALCLUS_NOOPLOSP", DorviNo.DhDbLogSeverity.Debug, Sessie.ApplicatieSessieIdStr + GraphInstantie.Id.ToString(), 
                        "Geen oplossing gevonden bij WensWaarde-partieel-evalueren 1e ronde Cluster " + ClusterIdStrCache);

                    bool HerEvalueer = true;

                    // With exactly one frozen value, that node must be the one whose new value
                    // passed IsWaardeToegestaanInClusterNode, so a failed search is treated as
                    // fatal and thrown with that node and value.
                    if (AantalWensWaardesAanwezig == 1)
                    {                        
                        byte WensWaarde = NodeInClusterStatusRow[WWNode.IndexInCluster].FrozenWaarde;
                        string NodeIdStr = WWNode.GeefNodeIdStr(true, false, Sessie, GraphInstantie);

                        throw new DorviNo.DhDbException("WG_GR_G_EVALCLUS_NOOPLOSP1WW", DorviNo.DhDbLogSeverity.Severe, Sessie.ApplicatieSessieIdStr + GraphInstantie.Id.ToString(),
                            "Oplossing zou moeten bestaan bij WensWaarde-partieel-evalueren Cluster " + ClusterIdStrCache + " voor WensWaardeNode " + NodeIdStr + 
                            " met WensWaarde=" + WensWaarde.ToString(), null);
                    }
                    else if (HerEvalueer) 
                    {
                        // With several frozen values their combination may be impossible, so the
                        // cluster is searched again with no node frozen.
                        EvalueerClusterSub(Cluster, false, NodeInClusterStatusRow, GraphInstantie, Sessie, ClusterOplossingScoreWerkData, LogEvalInfo);

                        ErIsOplossingGevonden = (ClusterOplossingScoreWerkData.AantalOplossingen != 0);

                        if (!ErIsOplossingGevonden)
                        {                            
                            DorviNo.DhDbLog.LogError("WG_GR_G_EVALCLUS_NOOPLOSGH", DorviNo.DhDbLogSeverity.Severe, Sessie.ApplicatieSessieIdStr + GraphInstantie.Id.ToString(),
                                "Geen oplossing gevonden bij geheel herevalueren Cluster " + ClusterIdStrCache);

                            DorviNo.DhDbLog.LogAssert(false, "WG_GR_G_EVALCLUS_MUSTOPLOS");
                        }
                    }
                }
                else 
                {
                    // A full search without frozen nodes found nothing; this is logged and the
                    // outcome is still realised through the no-solution fallback.
                    DorviNo.DhDbLog.LogError("WG_GR_G_EVALCLUS_NOOPLOSG", DorviNo.DhDbLogSeverity.Severe, Sessie.ApplicatieSessieIdStr + GraphInstantie.Id.ToString(), 
                        "Geen oplossing gevonden bij geheel evalueren Cluster " + ClusterIdStrCache);
                }
            }

            // Runs on every path that searched, with or without a solution; it writes the final
            // node values and reports whether any exit node changed.
            IsGewijzigdVoorKinderen = RealiseerClusterUitkomst(Cluster, ErIsOplossingGevonden, BehoudOudeMogelijkeWaarden, NodeInClusterStatusRow, GraphInstantie, Sessie, PropagatieModus, PivotNode, LogEvalInfo, PropageerDownToestandsInfo);            
            return NodeInClusterStatusRow;
        }

        /// <summary>
        /// EvalueerCluster Sub
        /// </summary>
        private void EvalueerClusterSub(WcGrGraphCluster Cluster, bool FrozenNodesActief, WcGrGraphInstantie.sWcGrNodeInClusterStatus[] NodeInClusterStatusRow, WcGrGraphInstantie GraphInstantie,
                                                WcGrSessie Sessie, WcGrClusterOplossingScoreWerkData ClusterOplossingScoreWerkData, bool LogEvalInfo)
        {
            // Counts EvalueerNode calls made during the search for the statistics trace; the
            // recursion starts at the first cluster node.
            int AantalNodeEvals = 0;
            EvalueerClusterBacktrack(Cluster, 0, NodeInClusterStatusRow, Sessie, GraphInstantie, FrozenNodesActief, LogEvalInfo, ClusterOplossingScoreWerkData, ref AantalNodeEvals);

            string StatsBestescoreStr = null;
            // BesteScore is only meaningful once at least one solution was recorded.
            if (ClusterOplossingScoreWerkData.AantalOplossingen != 0)
            {
                StatsBestescoreStr = ",BesteScore=" + ClusterOplossingScoreWerkData.BesteScore.MaakString();
            }

            DorviNo.DhDbLog.LogTrace("WG_GR_G_EVALCLUSS_STATS", DorviNo.DhDbLogSeverity.Debug, Sessie.ApplicatieSessieIdStr + GraphInstantie.Id.ToString(),
                "Evalueer Cluster " + Cluster.GeefClusterIdStr(3, false, Sessie, GraphInstantie) + ", FrozenNodesActief=" + DorviNo.DhDbTools.Bool2String(FrozenNodesActief) +
                ", #NodeEval=" + AantalNodeEvals.ToString() + ",#Oplossing=" + ClusterOplossingScoreWerkData.AantalOplossingen.ToString() + StatsBestescoreStr);            
        }

        /// <summary>
        /// RealiseerClusterUitkomst.
        /// </summary>
        private static bool RealiseerClusterUitkomst(WcGrGraphCluster Cluster, bool ErIsOplossingGevonden, bool BehoudOudeMogelijkeWaarden, WcGrGraphInstantie.sWcGrNodeInClusterStatus[] NodeInClusterStatusRow, 
                                                            WcGrGraphInstantie GraphInstantie, WcGrSessie Sessie, eWcGrPropagatieModus PropagatieModus,
                                                            WcGrGraphNode PivotNode, bool LogEvalInfo, WcGrPropageerDownToestandsInfo PropageerDownToestandsInfo)
        {
            bool IsGewijzigd;

            // With a changed-state list present, every node's new status is compared with its
            // pre-search snapshot and recorded.
            bool PropageerDownZettenVanToestanden = (PropageerDownToestandsInfo != null && PropageerDownToestandsInfo.GewijzigdeToestandSessieList != null);
            // With undo info present, pre-change states of the cluster and its nodes are saved so
            // the propagation can be undone.
            bool PropageerDownMaakOngedaanZonodig = (PropageerDownToestandsInfo != null && PropageerDownToestandsInfo.MaakOngedaanInfo != null);

            IsGewijzigd = false;

            string EvalueerUitkomstOudeWaardeStr = null;
            string EvalueerUitkomstNieuweWaardeStr = null;

            sWcGrGraphInstantieElementStatus ClusterElementStatus;

            // The cluster status is read before its WaardeInvalid marking changes, so it holds the
            // pre-change state for undo; otherwise the empty value is never used.
            if (PropageerDownMaakOngedaanZonodig)
            {
                ClusterElementStatus = GraphInstantie.ElementStatusRow[Cluster.GraphElementId];
            }
            else
            {
                ClusterElementStatus = new sWcGrGraphInstantieElementStatus();
            }

            bool OudeElementPropagatieStatus;

            // Clears or sets WaardeInvalid on the cluster's entry in the row itself; the returned
            // flag decides whether the cluster's undo info is saved.
            if (ErIsOplossingGevonden)
            {
                OudeElementPropagatieStatus = GraphInstantie.ElementStatusRow[Cluster.GraphElementId].OnMarkeerAlsNodig(sWcGrGraphInstantieElementStatus.eWcGrElementStatusMark.WaardeInvalid);
            }
            else
            {
                OudeElementPropagatieStatus = GraphInstantie.ElementStatusRow[Cluster.GraphElementId].MarkeerAlsNodig(sWcGrGraphInstantieElementStatus.eWcGrElementStatusMark.WaardeInvalid);
            }

            if (PropageerDownMaakOngedaanZonodig && OudeElementPropagatieStatus)
            {
                BewaarMaakOngedaanInfo(ref ClusterElementStatus, Cluster.GraphElementId, GraphInstantie.Id, PropageerDownToestandsInfo);
            }

            foreach (WcGrGraphNode ClusterNode in Cluster.BevatNodes)
            {                
                WcGrGraphInstantie.sWcGrNodeInClusterStatus NodeInClusterStatus = NodeInClusterStatusRow[ClusterNode.IndexInCluster];
                
                byte OudeWaarde = NodeInClusterStatus.OudeWaarde;
                // Local copy of the node's status; it is written back to the row after the branch
                // below.
                sWcGrGraphInstantieElementStatus ClusterNodeElementStatus = GraphInstantie.ElementStatusRow[ClusterNode.GraphElementId];
                byte NieuweWaarde;
                                
                if (ErIsOplossingGevonden)
                {                    
                    // With a solution the node's entire status is replaced by the copy taken when
                    // the best solution was found, since the row still holds the last tried
                    // assignment.
                    ClusterNodeElementStatus = NodeInClusterStatus.StatusVanBesteOplossing;
                    ClusterNodeElementStatus.OnMarkeer(sWcGrGraphInstantieElementStatus.eWcGrElementStatusMark.WaardeInvalid);
                    ClusterNodeElementStatus.NextGraphInstantieIndex = cPropNextIndex_NietInWerk;
                    
                    sWcGrGraphMogelijkeWaarden ClusterNodeMogelijkeWaarden;

                    // Possible values come either from the pre-search snapshot or from the union
                    // of values seen across all solutions.
                    if (BehoudOudeMogelijkeWaarden)
                    {
                        sWcGrGraphInstantieElementStatus NodeStatusBijClusterEvalStart = NodeInClusterStatus.OudeGraphInstantieNodeStatus;
                        ClusterNodeMogelijkeWaarden = NodeStatusBijClusterEvalStart.GetMogelijkeWaarden(ClusterNode.GraphNodeExtensie);
                    }
                    else
                    {
                        ClusterNodeMogelijkeWaarden = NodeInClusterStatus.MogelijkeWaardenVanAlleOplossingen;
                    }

                    ClusterNodeElementStatus.ZetMogelijkeWaarden(ClusterNodeMogelijkeWaarden, ClusterNode.GraphNodeExtensie);                    
                    NieuweWaarde = ClusterNodeElementStatus.GetWaarde(ClusterNode.GraphNodeExtensie);
                }
                else
                {
                    // Without a solution the node keeps the row status from the last tried
                    // assignment, is marked invalid, and gets a fallback value: old value, then
                    // default (each only when its flag is on), then the lowest allowed bit.
                    ClusterNodeElementStatus.Markeer(sWcGrGraphInstantieElementStatus.eWcGrElementStatusMark.WaardeInvalid);                    
                    NieuweWaarde = 0;

                    iWcGrApplicatieNode ClusterNodeAppNode = ClusterNode.ApplicNode;
                    if (ClusterNodeAppNode is WcGrKeuzeNode)
                    {
                        WcGrKeuzeNode ClusterKeuzeNode = (WcGrKeuzeNode)ClusterNodeAppNode;

                        // The fallback is checked against the node's total possible values, not
                        // its current possible values in this instance.
                        sWcGrGraphMogelijkeWaarden NuMogelijkeWaarden = ClusterNode.MogelijkeWaardenTotaal;
                        bool ZoekMogelijkeWaardes = true;

                        if (OVERWEEG_OUDE_NODEWAARDE_BIJ_CLUSTER_ZONDER_OPLOSSING)
                        {
                            // The old value is reused only if it is set, below AantalKeuzes and
                            // allowed by the total mask.
                            if (OudeWaarde != sWcGrGraphInstantieElementStatus.WAARDE_ONBEPAALD && OudeWaarde < ClusterKeuzeNode.AantalKeuzes &&
                                    ((1u << OudeWaarde) & NuMogelijkeWaarden) != 0)
                            {
                                NieuweWaarde = OudeWaarde;            
                                ZoekMogelijkeWaardes = false;
                            }
                        }

                        if (ZoekMogelijkeWaardes && OVERWEEG_DEFAULT_NODEWAARDE_BIJ_CLUSTER_ZONDER_OPLOSSING)
                        {
                            byte DefaultWaarde = NodeInClusterStatus.DefaultWaarde;

                            if (DefaultWaarde != sWcGrGraphInstantieElementStatus.WAARDE_ONBEPAALD && ((1u << DefaultWaarde) & NuMogelijkeWaarden) != 0)
                            {
                                NieuweWaarde = DefaultWaarde;            
                                ZoekMogelijkeWaardes = false;
                            }
                        }

                        if (ZoekMogelijkeWaardes)
                        {                          
                            // The lowest-bit loop relies on at least one set bit; e.g. mask
                            // 0b10100 shifts twice and gives NieuweWaarde 2.
                            DorviNo.DhDbLog.LogAssert(NuMogelijkeWaarden != 0, "WG_GR_G_RLCLSUTK_MWTOT0");
                            // Neem het begin van de bitstring als nieuwe waarde                            
                            uint NuMogelijkeWaardenN = NuMogelijkeWaarden;
                            NieuweWaarde = 0;
                            while ((NuMogelijkeWaardenN & 1) == 0)
                            {
                                NuMogelijkeWaardenN >>= 1;
                                NieuweWaarde++;
                            }
                        }                        

                        ClusterNodeElementStatus.ZetWaarde(NieuweWaarde, ClusterNode.GraphNodeExtensie);

                        // Possible values are narrowed to the chosen value alone, e.g. value 2
                        // gives 0b100.
                        uint NieuweWaardeN = 1u << NieuweWaarde;
                        ClusterNodeElementStatus.ZetMogelijkeWaarden(NieuweWaardeN, ClusterNode.GraphNodeExtensie);
                    }
                    else
                    { 
                        DorviNo.DhDbLog.LogAssert(false, "WG_GR_G_RLCLSUTK_APLNODTP");
                        NieuweWaarde = 0;
                    }
                }

                // Needed because all changes above were made on a local copy.
                GraphInstantie.ElementStatusRow[ClusterNode.GraphElementId] = ClusterNodeElementStatus;
                
                if (LogEvalInfo)
                {
                    bool PivotNodeBepaalt = (PropagatieModus == eWcGrPropagatieModus.Uitsluiting && ClusterNode == PivotNode);
                    EvalueerUitkomstOudeWaardeStr = NodeInClusterStatus.OudeGraphInstantieNodeStatus.MaakString(ClusterNode, GraphInstantie, Sessie, PivotNodeBepaalt);
                    EvalueerUitkomstNieuweWaardeStr = ClusterNodeElementStatus.MaakString(ClusterNode, GraphInstantie, Sessie);
                }

                // Only changes on exit nodes count as changes for children; the row entry is
                // flagged directly in the array.
                if (OudeWaarde != NieuweWaarde && ClusterNode.HeeftMarkering(WcGrGraphElement.eWcGrElementMark.ClusterExitNode))
                {
                    IsGewijzigd = true;
                    NodeInClusterStatusRow[ClusterNode.IndexInCluster].ExitNodeIsGewijzigd = true;
                }
                
                // Both helpers get the pre-search snapshot to compare against the status just
                // written.
                if (PropageerDownZettenVanToestanden)
                {
                    BewaarGewijzigdeToestandZonodig(ClusterNode, GraphInstantie, Sessie, ref NodeInClusterStatus.OudeGraphInstantieNodeStatus, PropageerDownToestandsInfo, false);
                }

                if (PropageerDownMaakOngedaanZonodig)
                {
                    BewaarMaakOngedaanInfoZonodig(ClusterNode, GraphInstantie, ref NodeInClusterStatus.OudeGraphInstantieNodeStatus, PropageerDownToestandsInfo, false);
                }
            }

            if (LogEvalInfo)
            {                
                string ClusterInfo = Cluster.GeefClusterIdStr(3, false, Sessie, GraphInstantie);
                DorviNo.DhDbLog.LogTrace("WG_GR_G_RLCLSUTK_CLSUTKM", DorviNo.DhDbLogSeverity.Detail, Sessie.ApplicatieSessieIdStr + GraphInstantie.Id.ToString(),
                    "Cluster-evaluatie uitkomst " + ClusterInfo + ": " + EvalueerUitkomstOudeWaardeStr + " => " + EvalueerUitkomstNieuweWaardeStr);
            }

            return IsGewijzigd;
        }

        /// <summary>
        /// EvalueerClusterBacktrack.
        /// </summary>
        private void EvalueerClusterBacktrack(WcGrGraphCluster Cluster, int NodeIndexInCluster, WcGrGraphInstantie.sWcGrNodeInClusterStatus[] NodeInClusterStatusRow, WcGrSessie Sessie,
                                                WcGrGraphInstantie GraphInstantie, bool FrozenNodesActief, bool LogEvalInfo, WcGrClusterOplossingScoreWerkData ClusterOplossingScoreWerkData, ref int AantalNodeEvals)
        {
            // Every cluster node has a value at this depth, so the current assignment is a
            // complete solution to score.
            if (NodeIndexInCluster == Cluster.BevatNodes.Length)
            {            
                VerwerkClusterOplossing(Cluster, NodeInClusterStatusRow, GraphInstantie, Sessie, ClusterOplossingScoreWerkData, LogEvalInfo);
                return;
            }

            WcGrGraphNode Node = Cluster.BevatNodes[NodeIndexInCluster];                    

            bool HoeftNietMetVastgezetteWaardeEvalueren = true;
            
            // A frozen node tries only its frozen value; a node whose entry holds no frozen value
            // falls through to the normal enumeration below.
            if (FrozenNodesActief)
            {                
                byte FrozenWaarde = NodeInClusterStatusRow[NodeIndexInCluster].FrozenWaarde;

                if (FrozenWaarde != sWcGrGraphInstantieElementStatus.WAARDE_ONBEPAALD)
                {
                    HoeftNietMetVastgezetteWaardeEvalueren = false;

                    bool WaardeToegestaan = true;
                
                    // Non-loop nodes are evaluated first, so their possible values reflect the
                    // values already placed on earlier cluster nodes; the frozen value must be
                    // among them or the branch ends.
                    if (!Node.HeeftMarkering(WcGrGraphElement.eWcGrElementMark.LusKind))
                    {
                        EvalueerNode(Node, GraphInstantie, Sessie, eWcGrPropagatieModus.Klassiek, false, LogEvalInfo);                        
                        AantalNodeEvals++;

                        WaardeToegestaan = IsWaardeToegestaanInClusterNode(Node, FrozenWaarde, GraphInstantie);
                    }
                    
                    if (WaardeToegestaan)
                    {
                        EvalueerClusterBacktrackSub(Cluster, Node, NodeIndexInCluster, FrozenWaarde, FrozenNodesActief, NodeInClusterStatusRow, LogEvalInfo, Sessie, GraphInstantie, ClusterOplossingScoreWerkData, ref AantalNodeEvals);
                    }
                }                
            }

            if (HoeftNietMetVastgezetteWaardeEvalueren)
            {                
                // Loop-child nodes are not evaluated here; every value in MogelijkeWaardenTotaal
                // below AantalKeuzes is tried, and their fit is checked when a BepalendeLusOuder
                // node later re-evaluates them.
                if (Node.HeeftMarkering(WcGrGraphElement.eWcGrElementMark.LusKind))
                {                   
                    iWcGrApplicatieNode NodeAppNode = Node.ApplicNode;
                        
                    byte AantalKeuzes;
                    sWcGrGraphMogelijkeWaarden MijnMogelijkeWaarden;
                
                    if (NodeAppNode is WcGrKeuzeNode)
                    {
                        AantalKeuzes = ((WcGrKeuzeNode)NodeAppNode).AantalKeuzes;

                        // Walks a single-bit mask over the choices, e.g. AantalKeuzes 3 and total
                        // mask 0b101 try values 0 and 2.
                        MijnMogelijkeWaarden = 1;
                        for(byte Waarde = 0; Waarde < AantalKeuzes; Waarde++)
                        {
                            if ((MijnMogelijkeWaarden & Node.MogelijkeWaardenTotaal) != 0)
                            {
                                EvalueerClusterBacktrackSub(Cluster, Node, NodeIndexInCluster, Waarde, FrozenNodesActief, NodeInClusterStatusRow, LogEvalInfo, Sessie, GraphInstantie, ClusterOplossingScoreWerkData, ref AantalNodeEvals);
                            }

                            MijnMogelijkeWaarden <<= 1;
                        }
                    }
                    else
                    {
                        DorviNo.DhDbLog.LogAssert(false, "WG_GR_G_EVALCLUSBT_APLNODTP2");
                        AantalKeuzes = 0;
                    }
                }
                else
                {                    
                    // The node is evaluated with earlier cluster nodes already set, then each
                    // currently possible value is tried in rising order; an empty mask ends this
                    // branch.
                    EvalueerNode(Node, GraphInstantie, Sessie, eWcGrPropagatieModus.Klassiek, false, LogEvalInfo);
                    AantalNodeEvals++;
                                                
                    sWcGrGraphMogelijkeWaarden MijnMogelijkeWaarden = GraphInstantie.ElementStatusRow[Node.GraphElementId].GetMogelijkeWaarden(Node.GraphNodeExtensie);
                
                    if (MijnMogelijkeWaarden != 0)
                    {                    
                        iWcGrApplicatieNode NodeAppNode = Node.ApplicNode;

                        if (NodeAppNode is WcGrKeuzeNode)
                        {
                            WcGrKeuzeNode NodeKeuzeNode = (WcGrKeuzeNode)NodeAppNode;
                            // Shifts a copy of the mask right per value, e.g. 0b110 tries values 1
                            // and 2.
                            sWcGrGraphMogelijkeWaarden MijnMogelijkeWaardenN = MijnMogelijkeWaarden;
                            for(byte Waarde = 0; Waarde < NodeKeuzeNode.AantalKeuzes; Waarde++)
                            {
                                if ((MijnMogelijkeWaardenN & 1) != 0)
                                {
                                    EvalueerClusterBacktrackSub(Cluster, Node, NodeIndexInCluster, Waarde, FrozenNodesActief, NodeInClusterStatusRow, LogEvalInfo, Sessie, GraphInstantie, ClusterOplossingScoreWerkData, ref AantalNodeEvals);
                                }

                                MijnMogelijkeWaardenN >>= 1;
                            }
                        }
                        else
                        {
                            DorviNo.DhDbLog.LogAssert(false, "WG_GR_G_EVALCLUSBT_APLNODTP3");
                        }                    
                    }
                }
            }
        }

        /// <summary>
        /// IsWaardeToegestaanInClusterNode.
        /// </summary>
        private static bool IsWaardeToegestaanInClusterNode(WcGrGraphNode Node, byte KandidaatWaarde, WcGrGraphInstantie GraphInstantie)
        {
            bool IsToegestaan;
            
            // Checks the node's current possible values in this instance, as left by its latest
            // evaluation, not its total possible values.
            sWcGrGraphMogelijkeWaarden MijnMogelijkeWaarden = GraphInstantie.ElementStatusRow[Node.GraphElementId].GetMogelijkeWaarden(Node.GraphNodeExtensie);
                        
            if (Node.ApplicNode is WcGrKeuzeNode)
            {
                // Candidate value as a single bit, e.g. 3 gives 0b1000.
                sWcGrGraphMogelijkeWaarden KandidaatWaardeN = 1u << KandidaatWaarde;
                IsToegestaan = ((MijnMogelijkeWaarden & KandidaatWaardeN) != 0);           
            }
            else
            {
                DorviNo.DhDbLog.LogAssert(false, "WG_GR_G_IWRDTICLN_APLNODTP");
                IsToegestaan = false;
            }

            return IsToegestaan;
        }

        /// <summary>
        /// EvalueerClusterBacktrackSub.
        /// </summary>
        private void EvalueerClusterBacktrackSub(WcGrGraphCluster Cluster, WcGrGraphNode Node, int NodeIndexInCluster, byte Waarde, bool FrozenNodesActief, WcGrGraphInstantie.sWcGrNodeInClusterStatus[] NodeInClusterStatusRow,
                                    bool LogEvalInfo, WcGrSessie Sessie, WcGrGraphInstantie GraphInstantie, WcGrClusterOplossingScoreWerkData ClusterOplossingScoreWerkData, ref int AantalNodeEvals)
        {
            // Writes the candidate straight into the shared row; it is not restored on return, as
            // the next candidate or a later branch overwrites it.
            GraphInstantie.ElementStatusRow[Node.GraphElementId].ZetWaarde(Waarde, Node.GraphNodeExtensie);

            // Speciale condities         
            bool LusConditieIsVoldaan = true;

            // A determining loop parent must keep each of its loop children valid: each child's
            // already chosen value must stay possible after the child is re-evaluated with the
            // parent's new value.
            if (Node.HeeftMarkering(WcGrGraphElement.eWcGrElementMark.BepalendeLusOuder))
            {
                // Circular queue walk: starts after the head and stops on returning to the head.
                for (DorviNo.DhDbQueueElement KindEdgeQE = Node.QOmvatKindEdges.Next; KindEdgeQE != KindEdgeQE.QHead; KindEdgeQE = KindEdgeQE.Next)
                {                    
                    WcGrGraphEdge OmvatKindEdge = (WcGrGraphEdge)KindEdgeQE.Data;

                    // Only C-type child edges marked BepalendeLus take part in the check.
                    if (OmvatKindEdge.EdgeType == WcGrGraphEdge.eWcGrEdgeType.C && OmvatKindEdge.HeeftMarkering(WcGrGraphEdge.eWcGrEdgeMark.BepalendeLus))
                    {
                        // The child node is the data of the head of the edge's QHoortBijKindNode
                        // queue.
                        WcGrGraphNode LusKindNode = (WcGrGraphNode)OmvatKindEdge.QHoortBijKindNode.QHead.Data;

                        byte KindWaarde = GraphInstantie.ElementStatusRow[LusKindNode.GraphElementId].GetWaarde(LusKindNode.GraphNodeExtensie);
                        // The loop child must already have a value, so it comes earlier in cluster
                        // order than this parent.
                        DorviNo.DhDbLog.LogAssert(KindWaarde != sWcGrGraphInstantieElementStatus.WAARDE_ONBEPAALD, "WG_GR_G_EVALCLUSBTS_LKWRDONBEP");

                        EvalueerNode(LusKindNode, GraphInstantie, Sessie, eWcGrPropagatieModus.Klassiek, false, LogEvalInfo);                        
                        AantalNodeEvals++;

                        sWcGrGraphMogelijkeWaarden KindMogelijkeWaarden = GraphInstantie.ElementStatusRow[LusKindNode.GraphElementId].GetMogelijkeWaarden(LusKindNode.GraphNodeExtensie);
                        bool MijnWaardeNietToegestaan;
                        if (LusKindNode.ApplicNode is WcGrKeuzeNode)
                        {
                            sWcGrGraphMogelijkeWaarden KindWaardeN = 1u << KindWaarde;
                            MijnWaardeNietToegestaan = ((KindMogelijkeWaarden & KindWaardeN) == 0);
                        }
                        else
                        {                            
                            DorviNo.DhDbLog.LogAssert(false, "WG_GR_G_EVALCLUSBTS_KAPLNODTP");
                            MijnWaardeNietToegestaan = true;
                        }

                        // Puts back the child's chosen value, because the evaluation above may
                        // have changed it.
                        GraphInstantie.ElementStatusRow[LusKindNode.GraphElementId].ZetWaarde(KindWaarde, LusKindNode.GraphNodeExtensie);

                        // The first child whose value no longer fits prunes this branch; remaining
                        // children are not checked.
                        if (MijnWaardeNietToegestaan)
                        {
                            LusConditieIsVoldaan = false;
                            break;
                        }
                    }
                }
            }

            if (LusConditieIsVoldaan)
            {
                EvalueerClusterBacktrack(Cluster, NodeIndexInCluster + 1, NodeInClusterStatusRow, Sessie, GraphInstantie, FrozenNodesActief, LogEvalInfo, ClusterOplossingScoreWerkData, ref AantalNodeEvals);
            }                    
        }

        /// <summary>
        /// MaakTopologicalSort
        /// </summary>
        private static void MaakTopologicalSort(WcGrGraphElement Element, ref WcGrGraphElement RootSideVanTopSort)
        {
            // TopSortNr 0 marks an element not yet placed; each element is placed once.
            DorviNo.DhDbLog.LogAssert(Element.TopSortNr == 0, "WG_GR_G_MKTOPSRT_HASTSNR");

            // Depth-first: all unplaced children are placed before the element, so the chain runs
            // from leaves towards roots.
            for (DorviNo.DhDbQueueElement QE = Element.QOmvatKindEdges.Next; QE != QE.QHead; QE = QE.Next)
            {
                WcGrGraphEdge Edge = (WcGrGraphEdge)QE.Data;
                WcGrGraphElement EdgeKindElement = Edge.GeefKindElementMacro();

                if (EdgeKindElement.TopSortNr == 0)
                {
                    MaakTopologicalSort(EdgeKindElement, ref RootSideVanTopSort);
                }
            }

            // RootSideVanTopSort must already point to an element, since the append dereferences
            // it.
            VoegElementToeAanTopologicalSort(Element, ref RootSideVanTopSort);            
        }

        /// <summary>
        /// VoegElementToeAanTopologicalSort.
        /// </summary>
        private static void VoegElementToeAanTopologicalSort(WcGrGraphElement Element, ref WcGrGraphElement RootSideVanTopSort)
        {
            // Appends at the root end: the old end links forward to the element, the element links
            // back to it, and the element becomes the new end.
            RootSideVanTopSort.TopSort2Root = Element;
            Element.TopSort2Leaf = RootSideVanTopSort;
            RootSideVanTopSort = Element;
            ZetTopSortNr(Element);            
        }

        /// <summary>
        /// ZetTopSortNr.
        /// </summary>
        private static void ZetTopSortNr(WcGrGraphElement Element)
        {
            // Numbering follows the leaf-side neighbour, so it must run after the element is
            // linked.
            Element.TopSortNr = BepaalVolgendTopSortNr(Element.TopSort2Leaf);
        }
        
        /// <summary>
        /// BepaalVolgendTopSortNr.
        /// </summary>
        private static int BepaalVolgendTopSortNr(WcGrGraphElement LeafSideElement)
        {
            int VolgendTopSortNr;

            // A cluster occupies one number per node, e.g. a cluster numbered 10 with 3 nodes
            // gives 13, while a plain element numbered 10 gives 11.
            if (LeafSideElement is WcGrGraphCluster)
            {
                WcGrGraphCluster LeafSideCluster = (WcGrGraphCluster)LeafSideElement;
                VolgendTopSortNr = LeafSideCluster.TopSortNr + LeafSideCluster.BevatNodes.Length;
            }
            else
            {
                VolgendTopSortNr = LeafSideElement.TopSortNr + 1;
            }

            return VolgendTopSortNr;
        }

        /// <summary>
        /// ControleerTopSortNr
        /// </summary>
        private static void ControleerTopSortNr(WcGrGraphElement Element, bool ErIsNodeVerwijderd)
        {
            int BerekendVolgendeTopSortNr = BepaalVolgendTopSortNr(Element.TopSort2Leaf);
            // One node fewer leaves a gap of one, e.g. a leaf-side cluster numbered 10 that now
            // holds 2 nodes gives 12, plus 1 gives 13.
            if (ErIsNodeVerwijderd)
            {
                BerekendVolgendeTopSortNr++;
            }

            DorviNo.DhDbLog.LogAssert(BerekendVolgendeTopSortNr == Element.TopSortNr, "WG_GR_G_CNTRLTSNR_TPSRTNR");
        }        
                
        /// <summary>
        /// VerwerkClusterOplossing.
        /// </summary>
        private void VerwerkClusterOplossing(WcGrGraphCluster Cluster, WcGrGraphInstantie.sWcGrNodeInClusterStatus[] NodeInClusterStatusRow, WcGrGraphInstantie GraphInstantie, WcGrSessie Sessie, 
                                                WcGrClusterOplossingScoreWerkData ClusterOplossingScoreWerkData, bool LogEvalInfo)        
        {
            // Every complete assignment reaching here counts as a solution, whatever its score.
            ClusterOplossingScoreWerkData.AantalOplossingen++;

            WcGrClusterOplossingScore CurrentScore = ClusterOplossingScoreWerkData.CurrentScore;

            string CurrentOplossingStr = null;
            
            foreach(WcGrGraphNode ClusterNode in Cluster.BevatNodes)
            {
                WcGrKeuzeNode ClusterKeuzeNode = ClusterNode.ApplicNode as WcGrKeuzeNode;
                // Scoring needs AantalKeuzes, so every cluster node is asserted to be a KeuzeNode.
                DorviNo.DhDbLog.LogAssert(ClusterKeuzeNode != null, "WG_GR_G_VRWCLSOPL_NODETP");
                                
                byte Waarde = GraphInstantie.ElementStatusRow[ClusterNode.GraphElementId].GetWaarde(ClusterNode.GraphNodeExtensie);

                if (LogEvalInfo)
                {
                    CurrentOplossingStr = CurrentOplossingStr + Waarde.ToString() + "|";
                }

                // A requested value that is missed costs a point, counted apart for exit nodes and
                // other nodes.
                byte WensWaarde = NodeInClusterStatusRow[ClusterNode.IndexInCluster].WensWaarde;

                if (WensWaarde != sWcGrGraphInstantieElementStatus.WAARDE_ONBEPAALD)
                {
                    if (Waarde != WensWaarde)
                    {
                        if (ClusterNode.HeeftMarkering(WcGrGraphElement.eWcGrElementMark.ClusterExitNode))
                        {
                            CurrentScore.ScoreWensWaardeMisluktVoorClusterExitNode++;
                        }
                        else
                        {
                            CurrentScore.ScoreWensWaardeMisluktVoorNonClusterExitNode++;
                        }
                    }
                }

                byte OudeWaarde = NodeInClusterStatusRow[ClusterNode.IndexInCluster].OudeWaarde;
                byte DefaultWaarde = NodeInClusterStatusRow[ClusterNode.IndexInCluster].DefaultWaarde;
                bool ErIsDefaultWaarde = (DefaultWaarde != sWcGrGraphInstantieElementStatus.WAARDE_ONBEPAALD);

                // With a valid old value, only a change is penalised: an exit-node change, leaving
                // an included value for an excluded one, and leaving the default, which costs 3
                // points.
                if (OudeWaarde != sWcGrGraphInstantieElementStatus.WAARDE_ONBEPAALD && OudeWaarde < ClusterKeuzeNode.AantalKeuzes)
                {
                    if (Waarde != OudeWaarde)
                    {
                        if (ClusterNode.HeeftMarkering(WcGrGraphElement.eWcGrElementMark.ClusterExitNode))
                        {
                            CurrentScore.ScoreClusterExitNodeGewijzigd++;
                        }

                        if (!Sessie.SessieSet.WaardeIsIngesloten(Waarde, ClusterNode.GraphElementId, GraphInstantie.Id) && Sessie.SessieSet.WaardeIsIngesloten(OudeWaarde, ClusterNode.GraphElementId, GraphInstantie.Id))
                        {
                            CurrentScore.ScoreUitgesloten++;
                        }

                        // e.g. old 1 = default 1 and new 2 adds 3; old 0, default 1 and new 2 adds
                        // 1; old 0, default 1 and new 1 adds nothing.
                        if (ErIsDefaultWaarde)
                        {
                            if (OudeWaarde == DefaultWaarde)
                            {
                                CurrentScore.ScoreNonDefault += 3;
                            }
                            else if (Waarde != DefaultWaarde)
                            {                                       
                                CurrentScore.ScoreNonDefault++;
                            }
                        }
                    }
                }
                else
                {
                    if (!Sessie.SessieSet.WaardeIsIngesloten(Waarde, ClusterNode.GraphElementId, GraphInstantie.Id))
                    {
                        CurrentScore.ScoreUitgesloten++;
                    }

                    if (ErIsDefaultWaarde)
                    {
                        if (Waarde != DefaultWaarde)
                        {
                            CurrentScore.ScoreNonDefault++;
                        }
                    }
                }

                sWcGrGraphMogelijkeWaarden WaardeN = 1u << Waarde;
                // Collects every value this node takes in any solution; RealiseerClusterUitkomst
                // may use the union as the node's new possible values.
                NodeInClusterStatusRow[ClusterNode.IndexInCluster].MogelijkeWaardenVanAlleOplossingen |= WaardeN;
            }

            if (LogEvalInfo)
            {
                CurrentOplossingStr = CurrentOplossingStr + "]=>" + CurrentScore.MaakString();
            }

            // Lower scores are better, and ties do not replace the best, so among equal scores the
            // first solution in search order wins.
            bool CurrentOplossingIsBeter = CurrentScore.CompareTo(ClusterOplossingScoreWerkData.BesteScore) < 0;

            if (CurrentOplossingIsBeter)
            {
                if (LogEvalInfo) { CurrentOplossingStr = CurrentOplossingStr + " IsBeste"; }
                
                //=>Sla nodig gewijzigde variabelen op indien dit resultaat beter is
                foreach (WcGrGraphNode ClusterNode in Cluster.BevatNodes)
                {
                    // Copies each node's full status at this moment, because the row is
                    // overwritten by later branches of the search.
                    NodeInClusterStatusRow[ClusterNode.IndexInCluster].StatusVanBesteOplossing = GraphInstantie.ElementStatusRow[ClusterNode.GraphElementId];
                }                
            }

            ClusterOplossingScoreWerkData.SluitCurrentScore(CurrentOplossingIsBeter);
            
            if (LogEvalInfo)
            {                
                string ClusterInfo = Cluster.GeefClusterIdStr(Sessie, GraphInstantie);
                DorviNo.DhDbLog.LogTrace("WG_GR_G_VRWCLSOPL_OPLOS", DorviNo.DhDbLogSeverity.Detail, Sessie.ApplicatieSessieIdStr + GraphInstantie.Id.ToString(),
                    "Cluster-oplossing " + ClusterOplossingScoreWerkData.AantalOplossingen.ToString() + " gevonden: " + ClusterInfo + "[|" + CurrentOplossingStr);
            }
        }
    }
}
