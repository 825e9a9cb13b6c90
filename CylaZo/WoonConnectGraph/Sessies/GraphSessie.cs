/*
 * Wraps a traversal-engine session so callers can set and read per-instance values in terms of
 * building parts, materials, options and site references rather than graph node ids. Parts map to
 * node ids through the shared id map, and site references are matched by name. A session is either
 * live, built fresh from a set or cloned from another session, or compact, holding only a snapshot
 * from GeefCompacteSessie. Compact sessions reject writes and activation and answer reads from the
 * snapshot. Making an instance read-only after activation caches every node state for it; reads
 * then use that cache, and writes to that instance are skipped.
 */
using System;
using System.Collections.Generic;
using NLog;
using System.Linq;
using CylaZo.BlokDefinitie;
using CylaZo.WoonConnectGraph.Helpers;
using ElriTra;

namespace CylaZo.WoonConnectGraph.Sessies
{
    /// <summary>
    /// Sessie op een WijkProject
    /// </summary>
    /// <remarks>
    /// Realiseert een interface naar traversal systeem
    /// - Kent een set van nodes, waarvan de waarde staat voor de keuze aan elementen in bloktype set
    /// - Kent een set van instanties voor deze nodes
    /// - Kent een set van node waarden in die instanties
    /// Sessie wordt bijgehouden door een sessie ID
    /// </remarks>
    public class GraphSessie
    {
        /// <summary>
        /// Shared map from application ids to node entries; lookups here turn parts into graph node
        /// ids.
        /// </summary>
        private Dictionary<int, ApplicatieNodesListElement> mApplicatieNodeIds;
        /// <summary>
        /// The undefined node value, the same 255 that ToestantIsValid and GeefLegeNodeToestand
        /// treat as unset.
        /// </summary>
        private const byte WaardeOnbepaald = 255;
        /// <summary>
        /// Per instance id, a frozen copy of each node state keyed by graph node id; having a key
        /// here is what makes the instance read-only.
        /// </summary>
        private Dictionary<int, Dictionary<int, WcGrSessie.sWcGrInstantieNodeToestand>> mReadOnlyNodes = new Dictionary<int, Dictionary<int, WcGrSessie.sWcGrInstantieNodeToestand>>();
        public int SessieId { get; private set; }
        public WcGrSessie WcGrSessie { get; private set; }
        public GraphSessieSet GraphSessieSet { get; private set; }
        /// <summary>
        /// Non-null only on sessions made by GeefCompacteSessie, and used throughout as the mark of
        /// a compact session.
        /// </summary>
        public WcGrSessie.WcGrSessieToestandCompact CompacteSessieToestand { get; private set; }
        public bool Geactiveerd { get; private set; } = false;

        #region Logging

        private Logger m_Logger = LogManager.GetCurrentClassLogger();

        #endregion

        /// <summary>
        /// Leaves WcGrSessie and GraphSessieSet unset; used on its own only for compact sessions.
        /// </summary>
        private GraphSessie(int id, Dictionary<int, ApplicatieNodesListElement> applicatieNodeIds)
        {
            this.SessieId = id;
            this.mApplicatieNodeIds = applicatieNodeIds;
        }

        public GraphSessie(int id, GraphSessieSet sessieSet, Dictionary<int, ApplicatieNodesListElement> applicatieNodeIds)
            : this(id, applicatieNodeIds)
        {
            this.GraphSessieSet = sessieSet;

            try
            {
                // The engine session is created within the set's engine session set and named
                // after the session id.
                WcGrSessie = new WcGrSessie(this.SessieId, "WcGrSessie " + this.SessieId, sessieSet.WcGrSessieSet);
            }
            catch (System.Exception e)
            {
                LogGraphExceptionInSessie(e, "new WcGrSessie");
                throw;
            }
        }

        public GraphSessie(int id, GraphSessie bronSessie, Dictionary<int, ApplicatieNodesListElement> applicatieNodeIds)
            : this(id, applicatieNodeIds)
        {
            this.GraphSessieSet = bronSessie.GraphSessieSet;

            try
            {
                // The clone gets the new id and a name that carries both ids; for example, id 7
                // cloned from session 3 gives "WcGrSessieKloon 7(3)".
                WcGrSessie = bronSessie.WcGrSessie.KloonSessie(id, "WcGrSessieKloon " + id + "(" + bronSessie.SessieId + ")");
            }
            catch (System.Exception e)
            {
                LogGraphExceptionInSessie(e, "new WcGrSessie Kloon");
                throw;
            }
        }

        public GraphSessie GeefCompacteSessie(int id, Dictionary<int, ApplicatieNodesListElement> applicatieNodeIds)
        {
            // The new session has no engine session of its own and starts with no read-only
            // instances, since mReadOnlyNodes is not copied.
            return new GraphSessie(id, applicatieNodeIds) { CompacteSessieToestand = WcGrSessie.GeefToestandSessieCompact() };
        }

        public bool Undo()
        {
            bool geupdate;
            // Returns whether the engine reported that the undo changed anything.
            WcGrSessie.Undo(out geupdate);
            return geupdate;
        }

        public bool IsReadOnly(int graphInstantieId)
        {
            return mReadOnlyNodes.ContainsKey(graphInstantieId);
        }

        /// <summary>
        /// Returns the state after toggling. Before activation SetReadOnly does nothing, so the
        /// result stays false.
        /// </summary>
        public bool FlipReadOnly(int graphInstantieId)
        {
            if (!IsReadOnly(graphInstantieId))
            {
                SetReadOnly(graphInstantieId);
            }
            else
            {
                SetReadOnlyOff(graphInstantieId);
            }

            return IsReadOnly(graphInstantieId);
        }

        public void SetReadOnly(int graphInstantieId)
        {
            // An instance that is already read-only keeps its existing cache. Before Activeer
            // nothing is cached, so the instance stays writable.
            if (!IsReadOnly(graphInstantieId))
            {
                if (Geactiveerd)
                {
                    CacheToestandNodes(graphInstantieId);
                }
            }
        }

        public void SetReadOnlyOff(int graphInstantieId)
        {
            if (IsReadOnly(graphInstantieId))
            {
                ResetCacheToestandNodes(graphInstantieId);
            }
        }

        /// <summary>
        /// A part counts as switched off when it or any ancestor has Uitgeschakeld set.
        /// </summary>
        private bool IsUitgeschakeld(Gebouwbrok gebouwbrok)
        {
            return gebouwbrok.Uitgeschakeld || ((gebouwbrok.Parent != null) && IsUitgeschakeld(gebouwbrok.Parent));
        }

        /// <summary>
        /// Checks run in order: a compact session throws, a switched-off part is skipped without
        /// notice, and only then is the read-only check made and the part id turned into a graph
        /// node id.
        /// </summary>
        public void ZetWaarde(Gebouwbrok gebouwbrok, byte byteWaarde, int graphInstantieId, bool Forceer = false)
        {
            if (CompacteSessieToestand != null)
            {
                throw new ApplicationException("ZetWaarde op compacte sessie");
            }

            // Aanname is dat als een (sub-)gebouwelement wordt uitgeschakeld, ook alle onderliggende worden uitgeschakeld en dat dat ook in het graph zo afgehandeld wordt
            // Dus is het niet nodig om ook hier onderliggende te weigeren indien een bovenliggende is uitgeschakeld
            // maar in de UI wordt daar dan (tot nu toe) geen rekening mee gehouden
            if (IsUitgeschakeld(gebouwbrok))
            {
                return;
            }

            // Read-only instances are skipped here even when Forceer is set.
            if (!IsReadOnly(graphInstantieId))
            {
                try
                {
                    var graphNodeId = gebouwbrok.Id.ToGraphNodeId(mApplicatieNodeIds);
                    WcGrSessie.ZetWaarde(graphInstantieId, graphNodeId, byteWaarde, Forceer);
                }
                catch (Exception e)
                {
                    LogGraphExceptionInSessie(e, "WcGrSessie.ZetWaarde|gebouwbrokNaam=" + gebouwbrok.Naam + "|graphInstantieId=" + graphInstantieId);
                    throw;
                }
            }
        }

        public void ZetWaarde(Materiaalbrok materiaalbrok, Materiaal materiaal, int graphInstantieId, bool metForceer = false)
        {
            if (CompacteSessieToestand != null)
            {
                throw new ApplicationException("ZetWaarde op compacte sessie");
            }

            // A material not in this brok is ignored. Otherwise its byte value goes to the
            // Gebouwbrok overload, which also applies the switched-off check.
            if ((!IsReadOnly(graphInstantieId)) &&
                 (materiaalbrok.BevatMateriaal(materiaal)))
            {
                var byteWaarde = materiaalbrok.GeefByteWaardeVanMateriaalInMateriaalbrok(materiaal);

                // wordt gerouteerd naar de zetwaarde van gebouwbrok
                this.ZetWaarde(materiaalbrok, byteWaarde, graphInstantieId, metForceer);
            }
        }

        public void ZetWaarde(Gebouwdeel gebouwdeel, GebouwdeelOptie optie, int graphInstantieId, bool metForceer = false)
        {
            if (CompacteSessieToestand != null)
            {
                throw new ApplicationException("ZetWaarde op compacte sessie");
            }

            // A null option, or one not found in gebouwdeel.Opties by ==, is ignored.
            if ((!IsReadOnly(graphInstantieId)) &&
                 (optie != null) &&
                 (gebouwdeel.Opties.FirstOrDefault(o => o == optie) != null))
            {
                var byteWaarde = gebouwdeel.GeefByteWaardeVanOptieInGebouwdeel(optie);

                // wordt gerouteerd naar de zetwaarde van gebouwbrok
                this.ZetWaarde(gebouwdeel, byteWaarde, graphInstantieId, metForceer);
            }
        }

        public void ZetWaarde(SiteReferentie siteReferentie, string keuze, int graphInstantieId, bool Forceer = false)
        {
            if (CompacteSessieToestand != null)
            {
                throw new ApplicationException("ZetWaarde op compacte sessie");
            }

            if (!IsReadOnly(graphInstantieId))
            {
                int applicatieNodeId;
                // The first site-reference entry with the same name is used; with no match the
                // call does nothing. The byte value comes from the stored reference, not from the
                // argument.
                var applicatieInfo =
                    mApplicatieNodeIds.FirstOrDefault(
                        e => e.Value.IsSiteReferentie && e.Value.SiteReferentie.Naam == siteReferentie.Naam);
                if (applicatieInfo.Value != null)
                {
                    applicatieNodeId = applicatieInfo.Value.GraphNodeId;

                    var byteWaarde = applicatieInfo.Value.SiteReferentie.GeefByteWaardeVanKeuzeInSitereferentie(keuze);

                    try
                    {
                        WcGrSessie.ZetWaarde(graphInstantieId, applicatieNodeId, byteWaarde, Forceer);
                    }
                    catch (Exception e)
                    {
                        LogGraphExceptionInSessie(e, "WcGrSessie.ZetWaarde siteref|SiteReferentie=" + siteReferentie.Naam + "|keuze=" + keuze + "|graphInstantieId=" + graphInstantieId);
                        throw;
                    }
                }
            }
        }

        public void Activeer()
        {
            if (CompacteSessieToestand != null)
            {
                throw new ApplicationException("Activeer op compacte sessie");
            }

            // Geactiveerd is set before the engine call, so if Activeer throws, the flag stays
            // true and a later call does not retry.
            if (!Geactiveerd)
            {
                Geactiveerd = true;

                try
                {
                    WcGrSessie.Activeer();
                }
                catch (Exception e)
                {
                    LogGraphExceptionInSessie(e, "WcGrSessie.Activeer");
                    throw;
                }
            }
        }

        public void Close()
        {
            try
            {
                // Compact sessions have no engine session, so only live ones are closed.
                if (CompacteSessieToestand == null)
                {
                    WcGrSessie.Close();
                }
            }
            catch (Exception e)
            {
                LogGraphExceptionInSessie(e, "WcGrSessie.Close");
                throw;
            }
        }

        public string GeefWaarde(SiteReferentie siteReferentie, int graphInstantieId)
        {
            string waarde = null;

            var toestantNode = GeefToestandNode(siteReferentie, graphInstantieId);
            var byteWaarde = (byte)toestantNode.Waarde;
            // Node values 1 to 254 map to choice index value minus one; for example, 3 gives index
            // 2. A value of 0 or 255, or the invalid flag, gives null.
            if (ToestantIsValid(toestantNode))
            {
                var index = byteWaarde - 1;
                waarde = siteReferentie.GeefsiteReferentieWaardeObvKeuzeIndexInSiteReferentie(index);
            }

            return waarde;
        }

        public GebouwdeelOptie GeefWaarde(Gebouwdeel gebouwdeel, int graphInstantieId)
        {
            GebouwdeelOptie waarde = null;

            var toestantNode = GeefToestandNode(gebouwdeel, graphInstantieId);
            var byteWaarde = (byte)toestantNode.Waarde;
            // Same mapping as for site references: value 1 is the first option.
            if (ToestantIsValid(toestantNode))
            {
                var index = byteWaarde - 1;
                waarde = gebouwdeel.GeefOptieObvIndexInGebouwdeel(index);
            }

            return waarde;
        }

        /// <summary>
        /// Geeft materiaal met index byteWaarde-1, zodat u het zich blijft afvragen...
        /// </summary>
        /// <param name="materiaalbrok"></param>
        /// <param name="graphInstantieId"></param>
        /// <returns></returns>
        public Materiaal GeefWaarde(Materiaalbrok materiaalbrok, int graphInstantieId)
        {
            Materiaal waarde = null;

            var toestantNode = GeefToestandNode(materiaalbrok, graphInstantieId);
            var byteWaarde = (byte)toestantNode.Waarde;
            // Same mapping: value 1 is the first material, and no valid value gives null.
            if (ToestantIsValid(toestantNode))
            {
                var index = byteWaarde - 1;
                waarde = materiaalbrok.GeefMateriaalObvIndexInMateriaalbrok(index);
            }

            return waarde;
        }

        public bool IsWaardeValid(Gebouwbrok gebouwbrok, int graphInstantieId)
        {
            var toestantNode = GeefToestandNode(gebouwbrok, graphInstantieId);
            return ToestantIsValid(toestantNode);
        }

        /// <summary>
        /// Both 0 and 255 count as no value, on top of the engine's invalid flag.
        /// </summary>
        private bool ToestantIsValid(WcGrSessie.sWcGrInstantieNodeToestand toestantNode)
        {
            var byteWaarde = (byte)toestantNode.Waarde;

            return !toestantNode.WaardeInvalid &&
                    (byteWaarde > 0) && (byteWaarde < 255);      // NIEUWEBEREKENINGWOONKEG ongedefinieerde waarde is nu 255
        }

        public bool IsToegestaan(Gebouwdeel gebouwdeel, GebouwdeelOptie optie, int graphInstantieId)
        {
            // An option is allowed only if every ancestor is allowed, the option is switched on,
            // and its bit is set in MogelijkeWaarden; for example, an option bit of 4 against
            // possible values 6 passes.
            if ((gebouwdeel.Parent != null) &&
                 (!IsToegestaan(gebouwdeel.Parent, graphInstantieId)))
            {
                return false;
            }

            if (optie.Uitgeschakeld)
            {
                return false;
            }

            var toestantNode = GeefToestandNode(gebouwdeel, graphInstantieId);
            var mask = gebouwdeel.Opties.GeefOptiebit(optie);

            return (toestantNode.MogelijkeWaarden & mask) > 0;
        }

        public bool IsToegestaan(Materiaalbrok materiaalbrok, MateriaalbrokOptie optie, int graphInstantieId)
        {
            // Works like the Gebouwdeel overload but does not check whether the option is switched
            // off.
            if ((materiaalbrok.Parent != null) &&
                 (!IsToegestaan(materiaalbrok.Parent, graphInstantieId)))
            {
                return false;
            }

            var toestantNode = GeefToestandNode(materiaalbrok, graphInstantieId);
            var mask = materiaalbrok.Opties.GeefOptiebit(optie);

            return (toestantNode.MogelijkeWaarden & mask) > 0;
        }

        internal bool IsToegestaan(Gebouwbrok gebouwbrok, int graphInstantieId)
        {
            // Walks up to the root first, so any forbidden ancestor forbids the part.
            if ((gebouwbrok?.Parent != null) &&
                 (!IsToegestaan(gebouwbrok.Parent, graphInstantieId)))
            {
                return false;
            }

            if (gebouwbrok.Uitgeschakeld)
            {
                return false;
            }

            // Unknown parts get the empty state, whose MogelijkeWaarden is 1, so they are never
            // allowed.
            var toestantNode = GeefToestandNode(gebouwbrok, graphInstantieId);

            // Toegestaan als 2e bit is geset (enum waarde 1 is ongedefinieerd)
            return (toestantNode.MogelijkeWaarden > 1);
        }

        private WcGrSessie.sWcGrInstantieNodeToestand GeefToestandNode(Gebouwbrok gebouwbrok, int graphInstantieId)
        {
            WcGrSessie.sWcGrInstantieNodeToestand toestantNode;
            // Parts missing from the map use node id -1, which yields the empty state instead of
            // asking the engine.
            if (mApplicatieNodeIds.ContainsKey(gebouwbrok.Id))
            {
                var graphNodeId = gebouwbrok.Id.ToGraphNodeId(mApplicatieNodeIds);
                toestantNode = GeefToestandNode(graphNodeId, graphInstantieId);
            }
            else
            {
                toestantNode = GeefToestandNode(-1, graphInstantieId);
            }

            return toestantNode;
        }

        private WcGrSessie.sWcGrInstantieNodeToestand GeefToestandNode(SiteReferentie siteReferentie, int graphInstantieId)
        {
            WcGrSessie.sWcGrInstantieNodeToestand toestantNode;

            var applicatieInfo =
                mApplicatieNodeIds.FirstOrDefault(
                    e => e.Value.IsSiteReferentie && e.Value.SiteReferentie.Naam == siteReferentie.Naam);
            if (applicatieInfo.Value != null)
            {
                var graphNodeId = applicatieInfo.Value.GraphNodeId;
                toestantNode = GeefToestandNode(graphNodeId, graphInstantieId);
            }
            else
            {
                toestantNode = GeefToestandNode(-1, graphInstantieId);
            }

            return toestantNode;
        }

        /// <summary>
        /// Reads come from the read-only cache unless forceer is set, then from the compact
        /// snapshot, then from the live engine. Any failure is logged with the read-only flag and
        /// rethrown.
        /// </summary>
        private WcGrSessie.sWcGrInstantieNodeToestand GeefToestandNode(int graphNodeId, int graphInstantieId, bool forceer = false)
        {
            WcGrSessie.sWcGrInstantieNodeToestand toestantNode;
            if (graphNodeId >= 0)
            {
                try
                {
                    if ((!forceer) && (IsReadOnly(graphInstantieId)))
                    {
                        // A node absent from the cache throws KeyNotFoundException here.
                        toestantNode = mReadOnlyNodes[graphInstantieId][graphNodeId];
                    }
                    else if (CompacteSessieToestand != null)
                    {
                        var toestantsNodeCompact = CompacteSessieToestand.GeefInstantieNodeToestand(graphInstantieId, graphNodeId);
                        // The snapshot carries no application node id, so it is set to -1.
                        toestantNode.ApplicatieNodeId = -1;
                        toestantNode.Waarde = toestantsNodeCompact.Waarde;
                        toestantNode.MogelijkeWaarden = toestantsNodeCompact.MogelijkeWaarden;
                        toestantNode.WaardeInvalid = (toestantsNodeCompact.InstantieNodeToestandModus == WcGrSessie.eWcGrInstantieNodeToestandModus.WaardeInvalid);

                        // A snapshot position marked as no node throws, which is logged and
                        // rethrown below.
                        if (toestantsNodeCompact.InstantieNodeToestandModus == WcGrSessie.eWcGrInstantieNodeToestandModus.IsGeenNode)
                        {
                            throw new ApplicationException("Ongeldige node opgevraagd");
                        }
                    }
                    else
                    {
                        toestantNode = WcGrSessie.GeefToestandNode(graphInstantieId, graphNodeId);
                    }
                }
                catch (Exception e)
                {
                    LogGraphExceptionInSessie(e, "WcGrSessie.GeefToestandNode|graphInstantieId=" + graphInstantieId + "|readonly=" + IsReadOnly(graphInstantieId));
                    throw;
                }
            }
            else
            {
                toestantNode = GeefLegeNodeToestand();
            }

            return toestantNode;
        }

        /// <summary>
        /// Manipuleer alle opgegeven wensWaarden
        /// </summary>
        /// <remarks>
        /// Deze worden gedacht als BI's instanties vermelden
        /// Items met een instantie die read-only is worden uit de lijst verwijderd
        /// </remarks>
        /// <param name="wensWaarden"></param>
        public void ZetWensWaarden(List<WcGrSessie.sWcGrWensWaardeSpec> wensWaarden)
        {
            // Niets aan de hand?
            if (!wensWaarden.Any())
            {
                return;
            }

            // Als instantie read-only is, uit de lijst verwijderen
            for (var i = wensWaarden.Count - 1; i >= 0; i--)
            {
                // Read-only entries are removed from the caller's list itself, walking backwards
                // so RemoveAt does not shift entries not yet checked.
                if (IsReadOnly(wensWaarden[i].GraphInstantieId))
                {
                    wensWaarden.RemoveAt(i);
                }
            }

            // Niets aan de hand?
            if (!wensWaarden.Any())
            {
                // The engine is called only if something remains after filtering.
                return;
            }

            // Resulterende lijst behandelen...
            try
            {
                // The filtered list goes to the engine in one call; errors are logged and
                // rethrown.
                WcGrSessie.VerwerkWensWaardes(wensWaarden);
            }
            catch (Exception e)
            {
                LogGraphExceptionInSessie(e, "WcGrSessie.VerwerkWensWaardes");
                throw;
            }
        }

        /// <summary>
        /// MogelijkeWaarden 1 makes IsToegestaan false, and Waarde 255 together with WaardeInvalid
        /// makes ToestantIsValid false.
        /// </summary>
        private WcGrSessie.sWcGrInstantieNodeToestand GeefLegeNodeToestand()
        {
            return new WcGrSessie.sWcGrInstantieNodeToestand
            {
                ApplicatieNodeId = -1,
                MogelijkeWaarden = 1,
                Waarde = (byte)255,              // NIEUWEBEREKENINGWOONKEG ongedefinieerde waarde is nu 255
                WaardeInvalid = true
            };
        }

        private void CacheToestandNodes(int graphInstantieId)
        {
            var nodeReadOnlys = new Dictionary<int, WcGrSessie.sWcGrInstantieNodeToestand>();
            // The instance is registered before filling, so IsReadOnly is already true. The reads
            // below pass forceer to reach the live state instead of this half-built cache.
            mReadOnlyNodes.Add(graphInstantieId, nodeReadOnlys);

            foreach (var info in mApplicatieNodeIds.Values)
            {
                // Every mapped node is cached, building parts and site references alike; two
                // entries with the same graph node id would make Add throw.
                nodeReadOnlys.Add(info.GraphNodeId, GeefToestandNode(info.GraphNodeId, graphInstantieId, true));
            }
        }

        private void ResetCacheToestandNodes(int graphInstantieId)
        {
            // Dropping the cache is all it takes to make the instance writable again.
            mReadOnlyNodes.Remove(graphInstantieId);
        }

        private void LogGraphExceptionInSessie(Exception e, string location)
        {
            // Adds the session id and activation state to the logged location.
            e.LogGraphException(m_Logger, location + "|SessieId=" + this.SessieId + "|Geactiveerd=" + this.Geactiveerd);
        }
    }
}
