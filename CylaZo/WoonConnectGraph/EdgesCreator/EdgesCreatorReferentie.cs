/*
 * Adds site-reference edges to the graph for each building block whose requirement text names a
 * site reference. CreateEdges walks the given top-level blocks and skips disabled ones. It
 * descends into modules and scans the requirement text of each block and of each of its options.
 * Every "[site:naam]" token found is matched against the known application nodes. When a
 * site-reference node with that name exists, an edge is added from that node to the block's node.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Common.Logging;
using CylaZo.BlokDefinitie;
using ElriTra;
using CylaZo.WoonConnectGraph.Helpers;

namespace CylaZo.WoonConnectGraph.EdgesCreator
{
    /// <summary>
    /// Klasse om edges te construeren tussen blokdefinitie en ApplicatieNodeId's
    /// </summary>
    public class EdgesCreatorReferentie : EdgesCreator
    {
        ILog m_Logger = LogManager.GetLogger<EdgesCreatorReferentie>();


        /// <summary>
        /// Both constructors only pass their arguments to the base class, which decides whether
        /// edges go into a live graph or through the deserializer helper.
        /// </summary>
        public EdgesCreatorReferentie(WcGrGraph graph, Dictionary<int, ApplicatieNodesListElement> applicatieNodeIds,
            Dictionary<int, ApplicatieEdgesListElement> applicatieEdgeIds)
            : base(graph, applicatieNodeIds, applicatieEdgeIds)
        {
        }

        public EdgesCreatorReferentie(GraphDeserializerHelper deserializeHelper, Dictionary<int, ApplicatieNodesListElement> applicatieNodeIds,
            Dictionary<int, ApplicatieEdgesListElement> applicatieEdgeIds)
             : base(deserializeHelper, applicatieNodeIds, applicatieEdgeIds)
            {
        }

        /// <summary>
        /// Entry point for this class; blocks are handled in the order the sequence yields them.
        /// </summary>
        public void CreateEdges(IEnumerable<Gebouwbrok> topLevelGebouwbrokken)
        {
            foreach (var gebouwbrok in topLevelGebouwbrokken)
            {
                VoegReferentieEdgesToe(gebouwbrok);
            }
        }

        /// <summary>
        /// Dispatches on the runtime type of the block; any other block type gets no edges.
        /// </summary>
        private void VoegReferentieEdgesToe(Gebouwbrok gebouwbrok)
        {
            // A disabled block is skipped before the type check, so a disabled module also hides
            // all of its sub-blocks.
            if (EdgesCreatorGebouw.IsUitgeschakeld(gebouwbrok))
            {
                return;
            }

            if (gebouwbrok is CylaZo.BlokDefinitie.Gebouwmodule)
            {
                VoegReferentieEdgesToeVoorGebouwmodule(gebouwbrok as CylaZo.BlokDefinitie.Gebouwmodule);
                // The module's own edges are added before its children are visited, recursively to
                // any depth.
                foreach (var subblok in (gebouwbrok as CylaZo.BlokDefinitie.Gebouwmodule).Gebouwbrokken)
                {
                    VoegReferentieEdgesToe(subblok);
                }
            }
            else if (gebouwbrok is CylaZo.BlokDefinitie.Gebouwdeel)
            {
                VoegReferentieEdgesToeVoorGebouwdeel(gebouwbrok as CylaZo.BlokDefinitie.Gebouwdeel);
            }
            else if (gebouwbrok is CylaZo.BlokDefinitie.Materiaalbrok)
            {
                VoegReferentieEdgesToeVoorMateriaalbrok(gebouwbrok as CylaZo.BlokDefinitie.Materiaalbrok);
            }

        }

        /// <summary>
        /// The block's own requirement text is scanned, and then the text of each option, all under
        /// the block's own id, so several edges to the same site node are possible.
        /// </summary>
        private void VoegReferentieEdgesToeVoorMateriaalbrok(Materiaalbrok materiaalbrok)
        {
            VoegReferentieEdgesToeVoorVereistregel(materiaalbrok.Id, materiaalbrok.Vereist);
            foreach (var opt in materiaalbrok.Opties)
            {
                VoegReferentieEdgesToeVoorVereistregel(materiaalbrok.Id, opt.Vereist);
            }
        }

        private void VoegReferentieEdgesToeVoorGebouwdeel(Gebouwdeel gebouwdeel)
        {
            VoegReferentieEdgesToeVoorVereistregel(gebouwdeel.Id, gebouwdeel.Vereist);
            foreach (var opt in gebouwdeel.Opties)
            {
                VoegReferentieEdgesToeVoorVereistregel(gebouwdeel.Id, opt.Vereist);
            }
        }

        /// <summary>
        /// Modules have no options here, only their own requirement text.
        /// </summary>
        private void VoegReferentieEdgesToeVoorGebouwmodule(Gebouwmodule gebouwmodule)
        {
            VoegReferentieEdgesToeVoorVereistregel(gebouwmodule.Id, gebouwmodule.Vereist);
        }


        private void VoegReferentieEdgesToeVoorVereistregel(int gebouwbrokId, string vereistregel)
        {
            // Only the "site" kind of reference is scanned for.
            VoegReferentieEdgesToeVoorVereistregel(gebouwbrokId, vereistregel, "site");
        }

        private void VoegReferentieEdgesToeVoorVereistregel(int gebouwbrokId, string vereistregel, string soortReferentieAsString)
        {                       
            // The kind is placed in the pattern as-is, so it must not hold regex metacharacters.
            var regex = "\\[" + soortReferentieAsString + ":([^\\]]+)\\]";
            var lengteSoortReferentieString = soortReferentieAsString.Length + 2; //incl de haakjes
            if (!string.IsNullOrWhiteSpace(vereistregel))
            {
                // bestaat uit [site:sitereferentienaam]
                var matches = Regex.Matches(vereistregel.ToLowerInvariant(), regex);
                foreach (Match m in matches)
                {
                    // de referentie naam, bv locatie of etagehoogte
                    int l = m.Value.Length - (lengteSoortReferentieString + 1);
                    // Example: "[site:locatie]" has length 14 and the prefix "[site:" has length
                    // 6, so l = 14 - 7 = 7. Substring(6, 7) then gives "locatie".
                    if (l > 0)
                    {
                        string referentieNaam = m.Value.Substring(lengteSoortReferentieString, l).ToLowerInvariant();
                        ApplicatieNodesListElement siteRefNode = null;
                        // zoek de sitereferentie node met de naam
                        siteRefNode = mApplicatieNodeIds.Values.FirstOrDefault(e => e.IsSiteReferentie && e.SiteReferentie.Naam.ToLowerInvariant() == referentieNaam);

                        // An unknown name adds no edge and logs nothing.
                        if (siteRefNode != null)
                        {
                            // This indexer throws when the block id has no entry in the
                            // application node dictionary.
                            var parentNodeId = mApplicatieNodeIds[gebouwbrokId].GraphNodeId;
                            var childNodeId = siteRefNode.GraphNodeId;                            
                            // The site-reference node is passed as the child and the block as the
                            // parent.
                            VoegToeEdge(childNodeId, parentNodeId, ApplicatieEdgesListElement.EdgeType.SiteRefEdge,                                
                                WcGrBuurRelatie.eWcGrBuurManFlags.Eigen);
                        }
                    }
                }
            }
        }
    }
}
