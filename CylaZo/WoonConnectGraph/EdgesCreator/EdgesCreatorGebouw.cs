/*
 * The code builds dependency edges between gebouwbrokken. CreateEdges first collects a QueueInfo
 * for every enabled brok, including those nested in Gebouwmodule instances, and resolves each
 * dependency path to an enabled brok. For each resolved parent found in the node map, it sets the
 * path's target. For Vereist dependencies it also adds an edge from parent to child and registers
 * the parent-child link on both node entries. The edge's neighbour flags come from searching the
 * child's requirement rules for bracketed references that end in the parent's name.
 */
using CylaZo.BlokDefinitie;
using CylaZo.Dependencies;
using CylaZo.WoonConnectGraph.Helpers;
using ElriTra;
using System.Collections.Generic;
using System.Linq;

namespace CylaZo.WoonConnectGraph.EdgesCreator
{
    public class EdgesCreatorGebouw : EdgesCreator
    {
        private Common.Logging.ILog m_Logger = Common.Logging.LogManager.GetLogger<EdgesCreatorGebouw>();

        public EdgesCreatorGebouw(WcGrGraph graph, Dictionary<int, ApplicatieNodesListElement> applicatieNodeIds, Dictionary<int, ApplicatieEdgesListElement> applicatieEdgeIds)
            : base(graph, applicatieNodeIds, applicatieEdgeIds) { }

        public EdgesCreatorGebouw(GraphDeserializerHelper deserializeHelper, Dictionary<int, ApplicatieNodesListElement> applicatieNodeIds, Dictionary<int, ApplicatieEdgesListElement> applicatieEdgeIds)
            : base(deserializeHelper, applicatieNodeIds, applicatieEdgeIds) { }

        public void CreateEdges(IEnumerable<Gebouwbrok> topLevelGebouwbrokken)
        {
            // The queue is filled entirely from the iterator before the loop, and nothing is
            // enqueued during the loop. Each QueueInfo is therefore handled exactly once, in the
            // order GeefQueueInfo yields them.
            var queue = new Queue<QueueInfo>(GeefQueueInfo(new List<string>(), topLevelGebouwbrokken, topLevelGebouwbrokken));
            while (queue.Any())
            {
                var nextInQueue = queue.Dequeue();
                if (nextInQueue.Parents.Any())
                {
                    var parentsInMap = nextInQueue.Parents
                                                  .Where(parent => mApplicatieNodeIds.ContainsKey(parent.Id))
                                                  .ToList();
                    foreach (var parent in parentsInMap)
                    {
                        // The target is set for every parent that is in the map, not only for
                        // Vereist dependencies.
                        parent.Pad.Doel = mApplicatieNodeIds[parent.Id].Gebouwbrok;
                        if (parent.DependencyType == Gebouwbrok.DependencyType.Vereist)
                        {
                            var parentWcGrNode = mApplicatieNodeIds[parent.Id];
                            // This lookup requires the child brok's own Id to be in the node map,
                            // and a missing key throws here.
                            var childWcGrNode = mApplicatieNodeIds[nextInQueue.Gebouwbrok.Id];
                            WcGrBuurRelatie.eWcGrBuurManFlags buurmanFlags = BepaalBuurmanFlags(parentWcGrNode.Gebouwbrok, nextInQueue.Gebouwbrok);
                            int graphParentId = parentWcGrNode.GraphNodeId;
                            int graphChildId = childWcGrNode.GraphNodeId;
                            VoegToeEdge(graphParentId, graphChildId, ApplicatieEdgesListElement.EdgeType.GebouwBrokEdge, buurmanFlags);
                            parentWcGrNode.RegisterChild(childWcGrNode);
                            childWcGrNode.SetAsChild();
                        }
                    }

                    // Parents whose Id has no node in the map are never connected. They are
                    // reported in one error message that uses their ToString text.
                    var parentsNotInMap = nextInQueue.Parents.Except(parentsInMap).ToList();
                    if (parentsNotInMap.Any())
                    {
                        string message = string.Format("WcGraph: CreateEdges(): Parents ({0}) die niet als node in de graaf zit", string.Join(", ", parentsNotInMap));
                        m_Logger.Error(message);
                    }
                }
            }
        }

        /// <summary>
        /// Pairs a gebouwbrok with the parent dependencies that resolved to enabled broks.
        /// </summary>
        class QueueInfo
        {
            public Gebouwbrok Gebouwbrok { get; set; }
            public List<IdDependency> Parents { get; set; }

            public QueueInfo(Gebouwbrok gebouwbrok, List<IdDependency> parents)
            {
                Gebouwbrok = gebouwbrok;
                Parents = parents;
            }

            public override string ToString()
            {
                return Gebouwbrok.Naam + ": " + string.Join(", ", Parents);
            }
        }

        /// <summary>
        /// All broks of the current level are yielded before any nested ones. For example, top
        /// level [A, module M containing B] yields A, M, then B. Disabled broks are skipped, and
        /// dependencies whose path resolves to nothing or to a disabled brok are dropped. ZoekPad
        /// is given both the current level and the top level to search.
        /// </summary>
        private IEnumerable<QueueInfo> GeefQueueInfo(List<string> scope, IEnumerable<Gebouwbrok> huidigeGebouwbrokken, IEnumerable<Gebouwbrok> topLevelGebouwbrokken) {
            foreach (var huidigGebouwbrok in huidigeGebouwbrokken)
            {
                if (IsUitgeschakeld(huidigGebouwbrok))
                {
                    continue;
                }

                var parents = huidigGebouwbrok
                    .Dependencies
                    .Select(dependency => new
                    {
                        dependency = dependency,
                        bijbehorendBrok = DependencyGraphHelper.ZoekPad(dependency.Pad, huidigeGebouwbrokken, topLevelGebouwbrokken, true)
                    })
                    .Where(a => a.bijbehorendBrok != null && !EdgesCreatorGebouw.IsUitgeschakeld(a.bijbehorendBrok))
                    .Select(a => new IdDependency(a.bijbehorendBrok.Id, a.dependency, a.dependency.DependencyType))
                    .ToList();

                yield return new QueueInfo(huidigGebouwbrok, parents);
            }

            foreach(var queueInfo in huidigeGebouwbrokken
                .OfType<Gebouwmodule>()
                .SelectMany(module => GeefQueueInfo(scope.Append(module.Naam).ToList(), module.Gebouwbrokken, topLevelGebouwbrokken)))
            {
                yield return queueInfo;
            }
        }

        /// <summary>
        /// Geeft aan of het gebouwbrok uitgeschakeld is.
        /// </summary>
        /// <param name="gebouwbrok">Het gebouwbrok.</param>
        /// <returns><c>true</c> als het gebouwbrok uitgeschakeld is, <c>false</c> als niet.</returns>
        public static bool IsUitgeschakeld(Gebouwbrok gebouwbrok)
        {
            // A brok counts as disabled when it or any ancestor along the Parent chain is
            // disabled.
            return gebouwbrok.Uitgeschakeld || (gebouwbrok.Parent != null && IsUitgeschakeld(gebouwbrok.Parent));
        }

        /// <summary>
        /// The flags are chosen by the child's runtime type, and any other type leaves them at 0. A
        /// result of 0, whether from an unknown type or from rules that never reference the parent,
        /// is logged as an error.
        /// </summary>
        private WcGrBuurRelatie.eWcGrBuurManFlags BepaalBuurmanFlags(Gebouwbrok parent, Gebouwbrok gebouwbrok)
        {
            WcGrBuurRelatie.eWcGrBuurManFlags buurmanFlags = 0;
            if (gebouwbrok is Gebouwmodule)
            {
                buurmanFlags = BepaalBuurmanFlagsGebouwmodule(parent, gebouwbrok as Gebouwmodule);
            }
            else if (gebouwbrok is Gebouwdeel)
            {
                buurmanFlags = BepaalBuurmanFlagsGebouwdeel(parent, gebouwbrok as Gebouwdeel);
            }
            else if (gebouwbrok is Materiaalbrok)
            {
                buurmanFlags = BepaalBuurmanFlagsMateriaalbrok(parent, gebouwbrok as Materiaalbrok);
            }

            if (buurmanFlags == 0)
            {
                m_Logger.ErrorFormat("BepaalBuurmanFlags: Kan buurman flags voor zoeknaam \"{0}\" niet bepalen", gebouwbrok.Naam);
            }

            return buurmanFlags;
        }

        private WcGrBuurRelatie.eWcGrBuurManFlags BepaalBuurmanFlagsMateriaalbrok(Gebouwbrok parent, Materiaalbrok materiaalbrok)
        {
            WcGrBuurRelatie.eWcGrBuurManFlags buurmanFlags = 0;

            // Vereisten
            buurmanFlags |= BepaalBuurmanFlagsVereistregel(parent.Naam, materiaalbrok.Vereist);
            // The brok's own rule and every option's rule are combined with OR, so a reference in
            // any one of them sets the flag.
            foreach (MateriaalbrokOptie option in materiaalbrok.Opties)
            {
                buurmanFlags |= BepaalBuurmanFlagsVereistregel(parent.Naam, option.Vereist);
            }

            return buurmanFlags;
        }

        private WcGrBuurRelatie.eWcGrBuurManFlags BepaalBuurmanFlagsGebouwdeel(Gebouwbrok parent, Gebouwdeel gebouwdeel)
        {
            WcGrBuurRelatie.eWcGrBuurManFlags buurmanFlags = 0;

            // Vereisten
            buurmanFlags |= BepaalBuurmanFlagsVereistregel(parent.Naam, gebouwdeel.Vereist);
            foreach (GebouwdeelOptie option in gebouwdeel.Opties)
            {
                buurmanFlags |= BepaalBuurmanFlagsVereistregel(parent.Naam, option.Vereist);
            }

            // For a Gebouwdeel, the conditions of every input rule of every post-processing recipe
            // are scanned as well.
            foreach (NabewerkingsRecept recept in gebouwdeel.NabewerkingsRecepten)
            {
                foreach (ReceptInvoerRegel invoerRegel in recept.Invoer.ReceptInvoerRegels)
                {
                    buurmanFlags |= BepaalBuurmanFlagsVereistregel(parent.Naam, invoerRegel.Conditie);
                }
            }

            return buurmanFlags;
        }

        private WcGrBuurRelatie.eWcGrBuurManFlags BepaalBuurmanFlagsGebouwmodule(Gebouwbrok parent, Gebouwmodule gebouwmodule)
        {
            WcGrBuurRelatie.eWcGrBuurManFlags buurmanFlags = 0;

            // Vereisten
            buurmanFlags |= BepaalBuurmanFlagsVereistregel(parent.Naam, gebouwmodule.Vereist);

            return buurmanFlags;
        }

        /// <summary>
        /// Each flag is set independently. For zoekNaam "dak", the rule "[rechterbuur:dak] en
        /// [dak]" gives Rechts | Eigen. An empty or whitespace rule gives 0.
        /// </summary>
        private WcGrBuurRelatie.eWcGrBuurManFlags BepaalBuurmanFlagsVereistregel(string zoekNaam, string vereistRegel)
        {
            WcGrBuurRelatie.eWcGrBuurManFlags flags = 0;

            if (!string.IsNullOrWhiteSpace(vereistRegel))
            {
                if (BevatReferentieInVereistregel("rechterbuur", zoekNaam, vereistRegel))
                {
                    flags |= WcGrBuurRelatie.eWcGrBuurManFlags.Rechts;
                }

                if (BevatReferentieInVereistregel("linkerbuur", zoekNaam, vereistRegel))
                {
                    flags |= WcGrBuurRelatie.eWcGrBuurManFlags.Links;
                }

                if (BevatInVereistregel(zoekNaam, vereistRegel))
                {
                    flags |= WcGrBuurRelatie.eWcGrBuurManFlags.Eigen;
                }
            }

            return flags;
        }

        private bool BevatReferentieInVereistregel(string soortReferentieAsString, string zoekNaam, string vereistRegel)
        {
            // The pattern matches "[", the lowercased type, ":", any characters other than ']',
            // the escaped name and "]". The name must end the bracket content but may have a
            // prefix, so "[linkerbuur:hoofddak]" also matches zoekNaam "dak".
            string referentiePattern = @"\["
                + soortReferentieAsString.ToLowerInvariant()
                + @":([^\]]*)"
                + System.Text.RegularExpressions.Regex.Escape(zoekNaam).ToLowerInvariant()
                + @"\]";
            return _BevatInVereistregel(vereistRegel, referentiePattern);
        }

        private bool BevatInVereistregel(string zoekNaam, string vereistRegel)
        {
            // A ':' is not allowed before the name, so neighbour references such as
            // "[rechterbuur:dak]" do not also count as Eigen.
            string referentiePattern = @"\["
                + @"([^\]:]*)"
                + System.Text.RegularExpressions.Regex.Escape(zoekNaam).ToLowerInvariant()
                + @"\]";
            return _BevatInVereistregel(vereistRegel, referentiePattern);
        }

        private bool _BevatInVereistregel(string vereistRegel, string refPattern)
        {
            bool refGevonden = false;

            if (!string.IsNullOrWhiteSpace(vereistRegel))
            {
                // The rule is lowercased here and the name is lowercased in the pattern, so
                // matching ignores case on both sides.
                refGevonden = System.Text.RegularExpressions.Regex.Matches(vereistRegel.ToLowerInvariant(), refPattern).Count > 0;
            }

            return refGevonden;
        }
    }
}
