/*
 * Builds the candidate options of a branch-and-bound search from the climate systems in a building
 * model, then scores a candidate solution as a total energy figure. InitialiseerKlimaSysteem reads
 * one climate system and appends one option per sub-part (generator, emission, distribution,
 * shower heat recovery, solar boiler, ventilation, open appliance, PV) to the OptieTypes slot that
 * mOptieTypePakket.GeefStartIndex gives for that kind. The static Bepaal* helpers find those
 * sub-parts through model relations and report through a bool whether enough parts were found.
 * BepaalTotaalEnergieGebruik and BepaalEnergiegebruikVentilatie read the same slots, using
 * Oplossing[slot] as the index of the chosen option. The option lists must therefore be filled
 * before a solution is scored.
 */
using LorsaLin;
using DhOplosser;
using Regelgeving.NEN7120;
using System.Collections.Generic;
using Regelgeving.NEN7120Data;
using System;
using DhGebouwModel;
using Regelgeving.NEN1068;
using DhGeometrie;

namespace Regelgeving.EPGOptimalisatie
{
    ///<summary>Branch and bound variant for EPG optimalisatie</summary>
    public partial class SelvaToOptimalisatie : DhBranchBound
    {
        /// <summary>
        /// Voeg de opties van een klimaatsysteem uit het gebouwmodel toe aan de optietypes
        /// </summary>
        /// <param name="GebouwModel"></param>
        /// <param name="KlimaSysteemId"></param>
        /// <param name="InitieleOpties"></param>
        /// <param name="ZetVerplichtingen"></param>
        public void InitialiseerKlimaSysteem(DhGebouwModel.DhGebouwModel GebouwModel, Guid KlimaSysteemId, bool InitieleOpties, bool ZetVerplichtingen)
        {
            // Parallel lists: entry i holds the slot and the position within that slot of the i-th
            // option added by this call. They exist only to link the options afterwards.
            List<int> lOptieTypeIndices = new List<int>();
            List<int> lOptieIndices = new List<int>();

            // The cooling, shower heat recovery, solar boiler, open appliance and PV slots are
            // looked up here. The heating, tap water and ventilation slots are looked up inside
            // their own branches. The same slot number indexes both OptieTypes and a solution.
            int lKoelingOpwekkerIndex = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.KoelingOpwekker);
            int lKoelingAfgifteIndex = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.KoelingAfgifte);
            int lKoelingDistributieIndex = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.KoelingDistributie);
            int lDoucheWarmteTerugwinningIndex = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.DoucheWarmteTerugwinning);
            int lZonneboilerIndex = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.Zonneboiler);
            int lOpenVerbrandingstoestelIndex = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.OpenVerbrandingstoestel);
            int lPVPanelenIndex = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.PVPanelen);

            // These out variables are shared by the heating, cooling and tap water branches. Each
            // BepaalSysteemIds* call reassigns them, so no branch sees values left by an earlier
            // one.
            Guid lOpwekkerId, lOpwekkerOnderdeelId, lDistributieId, lAfgifteId;
            DhBasisGuidLijst lVentilatieOnderdelen;
            Guid lPVTSysteemId, lPVPaneelId, lPVOpslagvatId;

            // A branch runs only when the system is of that kind and its part ids could be
            // resolved. If the ids cannot be resolved, no heating options are added for this
            // system.
            if (RegelgevingDataExtractor.IsVerwarmingssysteem(GebouwModel, KlimaSysteemId) && RegelgevingDataExtractor.BepaalSysteemIdsVerwarming(GebouwModel, KlimaSysteemId, out lOpwekkerId, out lOpwekkerOnderdeelId, out lDistributieId, out lAfgifteId))
            {
                // The option is initialised before the duplicate check. A rejected option is
                // therefore built but never stored.
                DhVerwarmingOpwekkerOptie lVerwarmingOpwekkerOptie = new DhVerwarmingOpwekkerOptie();
                lVerwarmingOpwekkerOptie.Initialiseer(GebouwModel, KlimaSysteemId, lOpwekkerId, lOpwekkerOnderdeelId);
                int lVerwarmingOpwekkerIndex = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.VerwarmingOpwekker);
                // With InitieleOpties set, each slot may hold only one option, the one from the
                // original model, so a second system of the same kind throws. Without it, the
                // option is appended as an extra alternative.
                if (OptieTypes[lVerwarmingOpwekkerIndex].Opties.Count > 0 && InitieleOpties)
                {
                    // Throwing here leaves any options already appended by this call in their
                    // slots, and no links are made for them.
                    throw new DhException("Er zitten meerdere Verwarmingopwekkers in het gebouwmodel voor EPG optimalisatie");
                }
                lOptieTypeIndices.Add(lVerwarmingOpwekkerIndex);
                // The new option's position is the count before the Add. For example, if the slot
                // already held 2 options, this one becomes option 2.
                lOptieIndices.Add(OptieTypes[lVerwarmingOpwekkerIndex].Opties.Count);
                OptieTypes[lVerwarmingOpwekkerIndex].Opties.Add(lVerwarmingOpwekkerOptie);

                // The emission and distribution options take only their own part id. The generator
                // option also receives the climate system id and the generator sub-part id.
                DhVerwarmingAfgifteOptie lVerwarmingAfgifteOptie = new DhVerwarmingAfgifteOptie();
                lVerwarmingAfgifteOptie.Initialiseer(GebouwModel, lAfgifteId);
                int lVerwarmingAfgifteIndex = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.VerwarmingAfgifte);
                if (OptieTypes[lVerwarmingAfgifteIndex].Opties.Count > 0 && InitieleOpties)
                {
                    throw new DhException("Er zitten meerdere Verwarmingafgiftesystemen in het gebouwmodel voor EPG optimalisatie");
                }
                lOptieTypeIndices.Add(lVerwarmingAfgifteIndex);
                lOptieIndices.Add(OptieTypes[lVerwarmingAfgifteIndex].Opties.Count);
                OptieTypes[lVerwarmingAfgifteIndex].Opties.Add(lVerwarmingAfgifteOptie);

                DhVerwarmingDistributieOptie lVerwarmingDistributieOptie = new DhVerwarmingDistributieOptie();
                lVerwarmingDistributieOptie.Initialiseer(GebouwModel, lDistributieId);
                int lVerwarmingDistributieIndex = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.VerwarmingDistributie);
                if (OptieTypes[lVerwarmingDistributieIndex].Opties.Count > 0 && InitieleOpties)
                {
                    throw new DhException("Er zitten meerdere Verwarmingdistributiesystemen in het gebouwmodel voor EPG optimalisatie");
                }
                lOptieTypeIndices.Add(lVerwarmingDistributieIndex);
                lOptieIndices.Add(OptieTypes[lVerwarmingDistributieIndex].Opties.Count);
                OptieTypes[lVerwarmingDistributieIndex].Opties.Add(lVerwarmingDistributieOptie);
            }

            // Cooling follows the same generator, emission and distribution pattern as heating,
            // using the slot numbers fetched at the top.
            if (RegelgevingDataExtractor.IsKoelsysteem(GebouwModel, KlimaSysteemId) && RegelgevingDataExtractor.BepaalSysteemIdsKoeling(GebouwModel, KlimaSysteemId, out lOpwekkerId, out lOpwekkerOnderdeelId, out lDistributieId, out lAfgifteId))
            {
                DhKoelingOpwekkerOptie lKoelingOpwekkerOptie = new DhKoelingOpwekkerOptie();
                lKoelingOpwekkerOptie.Initialiseer(GebouwModel, KlimaSysteemId, lOpwekkerId, lOpwekkerOnderdeelId);
                if (OptieTypes[lKoelingOpwekkerIndex].Opties.Count > 0 && InitieleOpties)
                {
                    throw new DhException("Er zitten meerdere Koelingopwekkers in het gebouwmodel voor EPG optimalisatie");
                }
                lOptieTypeIndices.Add(lKoelingOpwekkerIndex);
                lOptieIndices.Add(OptieTypes[lKoelingOpwekkerIndex].Opties.Count);
                OptieTypes[lKoelingOpwekkerIndex].Opties.Add(lKoelingOpwekkerOptie);

                DhKoelingAfgifteOptie lKoelingAfgifteOptie = new DhKoelingAfgifteOptie();
                lKoelingAfgifteOptie.Initialiseer(GebouwModel, lAfgifteId);
                if (OptieTypes[lKoelingAfgifteIndex].Opties.Count > 0 && InitieleOpties)
                {
                    throw new DhException("Er zitten meerdere Koelingafgiftesystemen in het gebouwmodel voor EPG optimalisatie");
                }
                lOptieTypeIndices.Add(lKoelingAfgifteIndex);
                lOptieIndices.Add(OptieTypes[lKoelingAfgifteIndex].Opties.Count);
                OptieTypes[lKoelingAfgifteIndex].Opties.Add(lKoelingAfgifteOptie);

                DhKoelingDistributieOptie lKoelingDistributieOptie = new DhKoelingDistributieOptie();
                lKoelingDistributieOptie.Initialiseer(GebouwModel, lDistributieId);
                if (OptieTypes[lKoelingDistributieIndex].Opties.Count > 0 && InitieleOpties)
                {
                    throw new DhException("Er zitten meerdere Koelingdistributiesystemen in het gebouwmodel voor EPG optimalisatie");
                }
                lOptieTypeIndices.Add(lKoelingDistributieIndex);
                lOptieIndices.Add(OptieTypes[lKoelingDistributieIndex].Opties.Count);
                OptieTypes[lKoelingDistributieIndex].Opties.Add(lKoelingDistributieOptie);
            }

            // Only a tap water system can also yield shower heat recovery and solar boiler
            // options, because both lookups sit inside this branch.
            if (RegelgevingDataExtractor.IsTapwatersysteem(GebouwModel, KlimaSysteemId) && RegelgevingDataExtractor.BepaalSysteemIdsTapwater(GebouwModel, KlimaSysteemId, out lOpwekkerId, out lOpwekkerOnderdeelId, out lDistributieId, out lAfgifteId))
            {
                DhTapwaterOpwekkerOptie lTapwaterOpwekkerOptie = new DhTapwaterOpwekkerOptie();
                lTapwaterOpwekkerOptie.Initialiseer(GebouwModel, KlimaSysteemId, lOpwekkerId, lOpwekkerOnderdeelId);
                int lTapwaterOpwekkerIndex = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.TapwaterOpwekker);
                if (OptieTypes[lTapwaterOpwekkerIndex].Opties.Count > 0 && InitieleOpties)
                {
                    throw new DhException("Er zitten meerdere tapwateropwekkers in het gebouwmodel voor EPG optimalisatie");
                }
                lOptieTypeIndices.Add(lTapwaterOpwekkerIndex);
                lOptieIndices.Add(OptieTypes[lTapwaterOpwekkerIndex].Opties.Count);
                OptieTypes[lTapwaterOpwekkerIndex].Opties.Add(lTapwaterOpwekkerOptie);

                DhTapwaterAfgifteOptie lTapwaterAfgifteOptie = new DhTapwaterAfgifteOptie();
                lTapwaterAfgifteOptie.Initialiseer(GebouwModel, lAfgifteId);
                int lTapwaterAfgifteIndex = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.TapwaterAfgifte);
                if (OptieTypes[lTapwaterAfgifteIndex].Opties.Count > 0 && InitieleOpties)
                {
                    throw new DhException("Er zitten meerdere tapwaterafgiftesystemen in het gebouwmodel voor EPG optimalisatie");
                }
                lOptieTypeIndices.Add(lTapwaterAfgifteIndex);
                lOptieIndices.Add(OptieTypes[lTapwaterAfgifteIndex].Opties.Count);
                OptieTypes[lTapwaterAfgifteIndex].Opties.Add(lTapwaterAfgifteOptie);

                DhTapwaterDistributieOptie lTapwaterDistributieOptie = new DhTapwaterDistributieOptie();
                lTapwaterDistributieOptie.Initialiseer(GebouwModel, lDistributieId);
                int lTapwaterDistributieIndex = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.TapwaterDistributie);
                if (OptieTypes[lTapwaterDistributieIndex].Opties.Count > 0 && InitieleOpties)
                {
                    throw new DhException("Er zitten meerdere tapwaterdistributiesystemen in het gebouwmodel voor EPG optimalisatie");
                }
                lOptieTypeIndices.Add(lTapwaterDistributieIndex);
                lOptieIndices.Add(OptieTypes[lTapwaterDistributieIndex].Opties.Count);
                OptieTypes[lTapwaterDistributieIndex].Opties.Add(lTapwaterDistributieOptie);

                Guid lDoucheWTWId, lZonneboilerId, lNaverwarmerId, lCollectorId, lCircuitId, lOpslagvatId, lToebehorenId;
                // Optional part: when no shower heat recovery relation or part exists, the method
                // adds nothing and carries on.
                if (BepaalSysteemDoucheWTW(GebouwModel, KlimaSysteemId, out lDoucheWTWId))
                {
                    DhDoucheWarmteTerugwinningOptie lDoucheWarmteTerugwinningOptie = new DhDoucheWarmteTerugwinningOptie();
                    lDoucheWarmteTerugwinningOptie.Initialiseer(GebouwModel, lDoucheWTWId);
                    if (OptieTypes[lDoucheWarmteTerugwinningIndex].Opties.Count > 0 && InitieleOpties)
                    {
                        throw new DhException("Er zitten meerdere Douchewaterwarmteterugwinningsystemen (3x woordwaarde) in het gebouwmodel voor EPG optimalisatie");
                    }
                    lOptieTypeIndices.Add(lDoucheWarmteTerugwinningIndex);
                    lOptieIndices.Add(OptieTypes[lDoucheWarmteTerugwinningIndex].Opties.Count);
                    OptieTypes[lDoucheWarmteTerugwinningIndex].Opties.Add(lDoucheWarmteTerugwinningOptie);
                }

                // For a PVT solar system this can succeed alongside the PV lookup at 210. That
                // lookup also accepts a tap water system whose solar system is PVT, so both a
                // Zonneboiler and a PVPanelen option may be created for one system.
                if (BepaalSysteemIdsZonneEnergie(GebouwModel, KlimaSysteemId, out lZonneboilerId, out lNaverwarmerId, out lCollectorId, out lCircuitId, out lOpslagvatId, out lToebehorenId))
                {
                    DhZonneboilerOptie lZonneboilerOptie = new DhZonneboilerOptie();
                    lZonneboilerOptie.Initialiseer(GebouwModel, KlimaSysteemId, lZonneboilerId, lNaverwarmerId, lCollectorId, lCircuitId, lOpslagvatId, lToebehorenId);
                    if (OptieTypes[lZonneboilerIndex].Opties.Count > 0 && InitieleOpties)
                    {
                        throw new DhException("Er zitten meerdere Zonneboilers in het gebouwmodel voor EPG optimalisatie");
                    }
                    lOptieTypeIndices.Add(lZonneboilerIndex);
                    lOptieIndices.Add(OptieTypes[lZonneboilerIndex].Opties.Count);
                    OptieTypes[lZonneboilerIndex].Opties.Add(lZonneboilerOptie);
                }
            }

            // The ventilation lookup supplies the distribution id and the part list, but only the
            // distribution id is used below.
            if (RegelgevingDataExtractor.IsVentilatiesysteem(GebouwModel, KlimaSysteemId) && RegelgevingDataExtractor.BepaalSysteemIdsVentilatie(GebouwModel, KlimaSysteemId, out lDistributieId, out lVentilatieOnderdelen))
            {
                // The ventilation provision option is keyed on the climate system itself, not on a
                // sub-part. It also takes the mVersie8088 and mBestaandeBouw settings of this
                // optimiser.
                Guid lVentilatieSysteemId = KlimaSysteemId;

                DhVentilatieVoorzieningOptie lVentilatieVoorzieningOptie = new DhVentilatieVoorzieningOptie();
                lVentilatieVoorzieningOptie.Initialiseer(GebouwModel, lVentilatieSysteemId, mVersie8088, mBestaandeBouw);
                int lVentilatieVoorzieningIndex = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.VentilatieVoorziening);
                if (OptieTypes[lVentilatieVoorzieningIndex].Opties.Count > 0 && InitieleOpties)
                {
                    throw new DhException("Er zitten meerdere ventilatiesystemen in het gebouwmodel voor EPG optimalisatie");
                }
                lOptieTypeIndices.Add(lVentilatieVoorzieningIndex);
                lOptieIndices.Add(OptieTypes[lVentilatieVoorzieningIndex].Opties.Count);
                OptieTypes[lVentilatieVoorzieningIndex].Opties.Add(lVentilatieVoorzieningOptie);

                DhVentilatieDistributieOptie lVentilatieDistributieOptie = new DhVentilatieDistributieOptie();
                lVentilatieDistributieOptie.Initialiseer(GebouwModel, lDistributieId);
                int lVentilatieDistributieIndex = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.VentilatieDistributie);
                if (OptieTypes[lVentilatieDistributieIndex].Opties.Count > 0 && InitieleOpties)
                {
                    throw new DhException("Er zitten meerdere ventilatiesystemen in het gebouwmodel voor EPG optimalisatie");
                }
                lOptieTypeIndices.Add(lVentilatieDistributieIndex);
                lOptieIndices.Add(OptieTypes[lVentilatieDistributieIndex].Opties.Count);
                OptieTypes[lVentilatieDistributieIndex].Opties.Add(lVentilatieDistributieOptie);

                // The open combustion appliance option is built from the ventilation system id, so
                // it is added only for ventilation systems.
                DhOpenVerbrandingstoestelOptie lOpenVerbrandingstoestelOptie = new DhOpenVerbrandingstoestelOptie();
                lOpenVerbrandingstoestelOptie.Initialiseer(GebouwModel, lVentilatieSysteemId);
                if (OptieTypes[lOpenVerbrandingstoestelIndex].Opties.Count > 0 && InitieleOpties)
                {
                    throw new DhException("Er zitten meerdere open verbrandingstoestel systemen in het gebouwmodel voor EPG optimalisatie");
                }
                lOptieTypeIndices.Add(lOpenVerbrandingstoestelIndex);
                lOptieIndices.Add(OptieTypes[lOpenVerbrandingstoestelIndex].Opties.Count);
                OptieTypes[lOpenVerbrandingstoestelIndex].Opties.Add(lOpenVerbrandingstoestelOptie);
            }

            // The PV lookup is not nested in any system-kind branch, so it runs for every climate
            // system. It returns false for kinds it does not handle.
            if (BepaalSysteemIdsPVPanelen(GebouwModel, KlimaSysteemId, out lPVTSysteemId, out lPVPaneelId, out lPVOpslagvatId))
            {
                DhPVPanelenOptie lPVPanelenOptie = new DhPVPanelenOptie();
                lPVPanelenOptie.Initialiseer(GebouwModel, KlimaSysteemId, lPVTSysteemId, lPVPaneelId, lPVOpslagvatId);
                if (OptieTypes[lPVPanelenIndex].Opties.Count > 0 && InitieleOpties)
                {
                    throw new DhException("Er zitten meerdere pv systemen in het gebouwmodel voor EPG optimalisatie");
                }
                lOptieTypeIndices.Add(lPVPanelenIndex);
                lOptieIndices.Add(OptieTypes[lPVPanelenIndex].Opties.Count);
                OptieTypes[lPVPanelenIndex].Opties.Add(lPVPanelenOptie);
            }

            // Alle opties van hetzelfde klimaatsysteem aan elkaar verbinden
            if (ZetVerplichtingen && lOptieTypeIndices.Count >= 2)
            {
                // Star-shaped linking: the first option recorded is tied to each later one. For
                // example, a heating system adds 3 entries, which gives calls for (0,1) and (0,2).
                // Fewer than 2 entries means there is nothing to tie together.
                for (int lIndex = 1; lIndex < lOptieTypeIndices.Count; lIndex++)
                {
                    ZetVerplichting(lOptieTypeIndices[0], lOptieIndices[0], lOptieTypeIndices[lIndex], lOptieIndices[lIndex], true);
                }
            }
        }

        /// <summary>
        /// Bepaal de douche WTW van een systeem
        /// </summary>
        /// <param name="GebouwModel"></param>
        /// <param name="SysteemId"></param>
        /// <param name="DWTWId"></param>
        /// <returns></returns>
        public static bool BepaalSysteemDoucheWTW(DhGebouwModel.DhGebouwModel GebouwModel, Guid SysteemId, out Guid DWTWId)
        {
            // The out value is Guid.Empty whenever false is returned.
            DWTWId = Guid.Empty;
            if (RegelgevingDataExtractor.HeeftRelatie(GebouwModel, SysteemId, cRelatieDoucheWTW))
            {
                // Only the first part of the relation is used; any further shower heat recovery
                // parts are ignored.
                DhBasisGuidLijst lOnderdelen = GebouwModel.GeefBouwdeelOnderdelen(SysteemId, cRelatieDoucheWTW);
                if (lOnderdelen.Count > 0)
                {
                    DWTWId = lOnderdelen[0];
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Bepaal de onderdelen van het zonne-energiesysteem van een systeem
        /// </summary>
        public static bool BepaalSysteemIdsZonneEnergie(DhGebouwModel.DhGebouwModel GebouwModel, Guid SysteemId, out Guid ZonneboilerId, out Guid NaverwarmerId, out Guid CollectorId, out Guid CircuitId, out Guid OpslagvatId, out Guid ToebehorenId)
        {
            // All out ids start as Guid.Empty. Parts that are not found keep that value, and the
            // caller passes them on unchanged to DhZonneboilerOptie.Initialiseer.
            ZonneboilerId = Guid.Empty;
            NaverwarmerId = Guid.Empty;
            CollectorId = Guid.Empty;
            CircuitId = Guid.Empty;
            OpslagvatId = Guid.Empty;
            ToebehorenId = Guid.Empty;

            if (RegelgevingDataExtractor.HeeftRelatie(GebouwModel, SysteemId, cRelatieZonneEnergieSysteem))
            {
                // The solar system hangs directly below the climate system, so
                // GeefBouwdeelOnderdelen is used. Its own parts are read below with
                // GeefOnderdeelSubOnderdelen.
                DhBasisGuidLijst lZonneboilers = GebouwModel.GeefBouwdeelOnderdelen(SysteemId, cRelatieZonneEnergieSysteem);
                if (lZonneboilers.Count > 0)
                {
                    ZonneboilerId = lZonneboilers[0];

                    if (RegelgevingDataExtractor.HeeftRelatie(GebouwModel, ZonneboilerId, cRelatieNaverwarmer))
                    {
                        // The after-heater is optional and does not affect the result.
                        DhBasisGuidLijst lNaverwarmers = GebouwModel.GeefOnderdeelSubOnderdelen(ZonneboilerId, cRelatieNaverwarmer);
                        if (lNaverwarmers.Count > 0)
                        {
                            NaverwarmerId = lNaverwarmers[0];
                        }
                    }

                    // Starts empty so the Count check below is safe when neither relation exists.
                    DhBasisGuidLijst lCollectoren = new DhBasisGuidLijst();
                    // A PVT system supplies its collector through the panel relation; any other
                    // solar system uses the collector relation.
                    if (RegelgevingDataExtractor.IsPVTsysteem(GebouwModel, ZonneboilerId))
                    {
                        if (RegelgevingDataExtractor.HeeftRelatie(GebouwModel, ZonneboilerId, cRelatiePaneel))
                        {
                            lCollectoren = GebouwModel.GeefOnderdeelSubOnderdelen(ZonneboilerId, cRelatiePaneel);
                        }
                    }
                    else if (RegelgevingDataExtractor.HeeftRelatie(GebouwModel, ZonneboilerId, cRelatieZonnecollector))
                    {
                        lCollectoren = GebouwModel.GeefOnderdeelSubOnderdelen(ZonneboilerId, cRelatieZonnecollector);
                    }
                    if (lCollectoren.Count > 0)
                    {
                        CollectorId = lCollectoren[0];
                    }

                    // The collector circuit is one of the three required parts checked at 327.
                    if (RegelgevingDataExtractor.HeeftRelatie(GebouwModel, ZonneboilerId, cRelatieCollectorCircuit))
                    {
                        DhBasisGuidLijst lCircuits = GebouwModel.GeefOnderdeelSubOnderdelen(ZonneboilerId, cRelatieCollectorCircuit);
                        if (lCircuits.Count > 0)
                        {
                            CircuitId = lCircuits[0];
                        }
                    }

                    // The storage vessel and accessories are optional here. In the PV lookup, by
                    // contrast, a storage vessel is required for PVT.
                    if (RegelgevingDataExtractor.HeeftRelatie(GebouwModel, ZonneboilerId, cRelatieOpslagvat))
                    {
                        DhBasisGuidLijst lOpslagvaten = GebouwModel.GeefOnderdeelSubOnderdelen(ZonneboilerId, cRelatieOpslagvat);
                        if (lOpslagvaten.Count > 0)
                        {
                            OpslagvatId = lOpslagvaten[0];
                        }
                    }

                    if (RegelgevingDataExtractor.HeeftRelatie(GebouwModel, ZonneboilerId, cRelatieToebehoren))
                    {
                        DhBasisGuidLijst lToebehoren = GebouwModel.GeefOnderdeelSubOnderdelen(ZonneboilerId, cRelatieToebehoren);
                        if (lToebehoren.Count > 0)
                        {
                            ToebehorenId = lToebehoren[0];
                        }
                    }

                    // Success needs the boiler, collector and circuit. For example, a boiler with
                    // a collector but no circuit relation returns false, and no Zonneboiler option
                    // is made.
                    return ZonneboilerId != Guid.Empty && CollectorId != Guid.Empty && CircuitId != Guid.Empty;
                }
            }
            // Reached when the climate system has no solar relation, or when that relation lists
            // no parts.
            return false;
        }

        /// <summary>
        /// Bepaal de onderdelen van een PV- of PVT-systeem
        /// </summary>
        public static bool BepaalSysteemIdsPVPanelen(DhGebouwModel.DhGebouwModel GebouwModel, Guid SysteemId, out Guid PVTSysteemId, out Guid PVPaneelId, out Guid OpslagvatId)
        {
            PVTSysteemId = Guid.Empty;
            PVPaneelId = Guid.Empty;
            OpslagvatId = Guid.Empty;

            bool lGevonden = false;
            DhBasisGuidLijst lPanelen = new DhBasisGuidLijst();
            // System kind is tested through ModelOpbouw here, while the other helpers use
            // RegelgevingDataExtractor.
            ModelOpbouw lModelOpbouw = new ModelOpbouw(GebouwModel);

            // Plain PV system: success needs only a non-empty first panel id. PVTSysteemId and
            // OpslagvatId stay Guid.Empty.
            if (lModelOpbouw.IsPVsysteem(SysteemId))
            {
                lPanelen.AddRange(GebouwModel.GeefBouwdeelOnderdelen(SysteemId, cRelatiePanelen));
                if (lPanelen.Count > 0)
                {
                    PVPaneelId = lPanelen[0];
                    lGevonden = PVPaneelId != Guid.Empty;
                }
            }
            else if (lModelOpbouw.IsTapwatersysteem(SysteemId) && RegelgevingDataExtractor.HeeftRelatie(GebouwModel, SysteemId, cRelatieZonneEnergieSysteem))
            {
                DhBasisGuidLijst lZonneEnergieSystemen = GebouwModel.GeefBouwdeelOnderdelen(SysteemId, cRelatieZonneEnergieSysteem);
                if (lZonneEnergieSystemen.Count > 0 && RegelgevingDataExtractor.IsPVTsysteem(GebouwModel, lZonneEnergieSystemen[0]))
                {
                    PVTSysteemId = lZonneEnergieSystemen[0];

                    // The storage vessel is read from the tap water system itself, not from the
                    // PVT sub-parts as in the solar boiler lookup.
                    if (RegelgevingDataExtractor.HeeftRelatie(GebouwModel, SysteemId, cRelatieOpslagvat))
                    {
                        DhBasisGuidLijst lOpslagvaten = GebouwModel.GeefBouwdeelOnderdelen(SysteemId, cRelatieOpslagvat);
                        if (lOpslagvaten.Count > 0)
                        {
                            OpslagvatId = lOpslagvaten[0];
                        }
                    }

                    if (RegelgevingDataExtractor.HeeftRelatie(GebouwModel, lZonneEnergieSystemen[0], cRelatiePaneel))
                    {
                        DhBasisGuidLijst lPVTPanelen = GebouwModel.GeefOnderdeelSubOnderdelen(lZonneEnergieSystemen[0], cRelatiePaneel);
                        if (lPVTPanelen.Count > 0)
                        {
                            // lPanelen is still empty at this point in this branch, so after the
                            // AddRange its first entry is the first PVT panel.
                            lPanelen.AddRange(lPVTPanelen);
                        }
                    }

                    if (lPanelen.Count > 0)
                    {
                        PVPaneelId = lPanelen[0];
                        // PVT success needs the PVT system, a panel and a storage vessel. A PVT
                        // system without a storage vessel relation returns false, even when it has
                        // panels.
                        lGevonden = PVTSysteemId != Guid.Empty && PVPaneelId != Guid.Empty && OpslagvatId != Guid.Empty;
                    }
                }
            }
            return lGevonden;
        }

        /// <summary>
        /// Geef de energie indicator voor de oplossing
        /// </summary>
        /// <param name="Probleem"></param>
        /// <param name="Oplossing"></param>
        /// <returns></returns>
        private double BepaalTotaalEnergieGebruik(DhBranchBound Probleem, DhBranchBoundOplossing Oplossing)
        {
            // The trace is null and is passed on to every formula and helper call below.
            RegelgevingTrace l_Trace = null;

            // Running sum of electricity-bound EP use. It collects terms from the electricity
            // carrier, from heat-pump carriers that are electricity, and from auxiliary energy.
            // The sum feeds the production split from 557 onwards.
            double l_E_EPus = 0;

            double l_TempEPLThermStandPerMaand = 0;
            double l_TempEPLQohPerMaand = 0;
            double l_W_aux_tot = 0;

            // Two parallel lists: each heat-pump constant entry at 441 appends one value to each.
            // Both lists are handed to BepaalProductieElektriciteit and E_pr_us_el.
            List<double> l_E_PrEPLElekMaand = new List<double>();

            List<double> l_E_PrEPLWarmteMaand = new List<double>();

            // Despite its name, this accumulates the weighted delivered energy of all carriers.
            // Produced electricity is subtracted from it at 575, and it forms the first term of
            // the total.
            double l_E_EPLElekMaand = 0;


            // Every energy use is evaluated once per carrier. Each helper receives the carrier and
            // contributes only its share for that carrier.
            foreach (EnergiedragerEnum l_Energiedrager in Enumeratie.Energiedragers())
            {
                // These arrays are replaced by the out arguments of the call below. The
                // allocations only give them a defined value.
                double[] l_E_l_tapAuxDEMaand = new double[12];
                double[] l_E_HrPrEPLMaand = new double[12];
                double[] l_E_HrPrEPLElkMaand = new double[12];

                double l_E_EPLElekTemp = 0;
                double l_E_EPLElekWP = 0;

                // -1 is a sentinel meaning "no heat-pump carrier". It is tested at 519 to decide
                // whether the heat-pump tap water part is counted.
                EnergiedragerEnum l_EnergiedragerWP = (EnergiedragerEnum)(-1);

                // The return value enters E_EPus at 493. l_E_EPLElekTemp is counted at 523 and 528
                // under the heat-pump carrier, and l_E_EPLElekWP goes to the auxiliary total at
                // 478.
                double l_E_PrEPLElekWPMaand = BepaalEnergiegebruikWarmtapwater(Probleem, Oplossing, l_Energiedrager, out l_E_EPLElekTemp, out l_EnergiedragerWP, out l_E_l_tapAuxDEMaand, out l_E_HrPrEPLMaand, out l_E_HrPrEPLElkMaand, out l_E_EPLElekWP, l_Trace);

                // 1b. Gebruiker benodigde energie t.b.v. verwarming
                double[] l_WatOutMaand = new double[12];
                double[] l_Watout_PrEPLWarmteMaand = new double[12];
                double[] l_E_HrPrEPLMaand_HVAC = new double[12];
                double[] l_E_HrPrEPLElkWPMaand_HVAC = new double[12];

                double l_E_EPLThermMaand_HVAC = 0;
                
                double l_E_EPLthermElekConst = 0, l_E_EPLthermElekTempAfh = 0, l_E_EPLElekWP_HVAC = 0;
                double l_E_PrEPLElekWPMaand_HVAC = 0; 

                EnergiedragerEnum l_EnergiedragerWP_HVAC = (EnergiedragerEnum)(-1);

                // The return value is the heating term at 493. The monthly thermal value and the
                // temperature-dependent electric value are weighted with the heat-pump carrier at
                // 516, and the constant electric part feeds the production lists.
                double l_E_EPLTherm_HVAC = BepaalEnergiegebruikVerwarming(Probleem, Oplossing, l_Energiedrager, out l_E_EPLThermMaand_HVAC, out l_EnergiedragerWP_HVAC, out l_E_EPLElekWP_HVAC, out l_E_EPLthermElekTempAfh, out l_E_EPLthermElekConst, out l_WatOutMaand, out l_Watout_PrEPLWarmteMaand, out l_E_HrPrEPLMaand_HVAC, out l_E_HrPrEPLElkWPMaand_HVAC, out l_E_PrEPLElekWPMaand_HVAC, l_Trace);

                // Each positive constant appends the pair (1, constant). The two lists therefore
                // stay the same length.
                if (l_E_EPLthermElekConst > 0)
                {
                    l_E_PrEPLWarmteMaand.Add(1);
                    l_E_PrEPLElekMaand.Add(l_E_EPLthermElekConst);
                }

                // The heat-pump electricity for heating is passed as the separate electric heating
                // term of E_EPus.
                double l_E_EPLElekWarmte = l_E_EPLElekWP_HVAC;

                // 1c. Koeling
                double[] l_Knm3OutMaand = new double[12];
                double[] l_Knm3Out_PrEPLWarmteCap = new double[12];
                double[] l_Knm3Out_PrEPLWarmteMaand = new double[12];
                
                double l_E_PrEPLCapElekWarmteKoelingMaand = 0;
                double l_E_PrEPLCapElekKoelingMaand = 0;
                bool l_KoelingAanwezig = false;
                int lKoelingStartIndex = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.KoelingOpwekker);
                // An empty cooling slot counts as no cooling present.
                if (Probleem.OptieTypes[lKoelingStartIndex].Opties.Count > 0)
                {
                    // Requires the chosen option in the cooling slot to be a
                    // DhKoelingOpwekkerOptie. The `as` cast gives null for any other type, and
                    // reading IsAanwezig then throws.
                    l_KoelingAanwezig = (Probleem.OptieTypes[lKoelingStartIndex].Opties[Oplossing[lKoelingStartIndex]] as DhKoelingOpwekkerOptie).IsAanwezig;
                }
                double l_E_Koel = 0;
                if (l_KoelingAanwezig)
                {
                    // Real cooling and the summer comfort term are exclusive. At most one of
                    // l_E_Koel and l_E_PrEPLCapElekKoelingMaand is nonzero, and the two are summed
                    // as one cooling term at 493.
                    l_E_Koel = BepaalEnergiegebruikKoeling(Probleem, Oplossing, l_Energiedrager, out l_Knm3OutMaand, out l_Knm3Out_PrEPLWarmteMaand, out l_E_PrEPLCapElekWarmteKoelingMaand, l_Trace);
                }
                else if (l_Energiedrager == EnergiedragerEnum.Elektriciteit)
                {
                    // Zomercomfortverlaging aanpak
                    l_E_PrEPLCapElekKoelingMaand = BepaalEnergiegebruikZomercomfort(Probleem, Oplossing, out l_Knm3Out_PrEPLWarmteCap, l_Trace);
                }

                // 1d. vochtonttrekking
                double l_E_EPKoldat = 0;
                // l_E_EPKoldat from dehumidification is carried into the auxiliary energy at 478.
                double l_E_EPLOntvoch = BepaalEnergiegebruikOntvochtiging(l_Energiedrager, out l_E_EPKoldat, l_Trace);

                double l_Watout_PrEP = 0;
                // Auxiliary energy is summed over all carriers and weighted only once, as
                // electricity, after the loop. The second argument is always 0 here.
                l_W_aux_tot += Regelgeving.NEN7120.Formules.W_aux_tot(l_E_PrEPLElekWPMaand_HVAC, l_Watout_PrEP, l_E_PrEPLCapElekWarmteKoelingMaand, l_E_EPKoldat, l_E_EPLElekWP, l_Trace);

                // 2. ventilatie en verlichting
                double l_E_Vent = 0;
                double l_E_Verl = 0;
                // Ventilation and lighting are counted only on the electricity pass, so each
                // appears once in the total.
                if (l_Energiedrager == Regelgeving.NEN7120Data.EnergiedragerEnum.Elektriciteit)
                {
                    double[] l_E_Verl_mi = new double[12];
                    double[] l_E_Vent_mi = new double[12];
                    
                    l_E_Vent = BepaalEnergiegebruikVentilatie(Probleem, Oplossing, out l_E_Vent_mi, l_Trace);
                    l_E_Verl = BepaalEnergiegebruikVerlichting(Probleem, Oplossing, out l_E_Verl_mi, l_Trace);
                }

                // 3. totaal benodigde energie
                double l_E_P = Formules.E_EPus(l_E_EPLTherm_HVAC, l_E_EPLElekWarmte, l_E_Vent, l_E_Verl, l_E_Koel + l_E_PrEPLCapElekKoelingMaand, l_E_EPLOntvoch, l_E_PrEPLElekWPMaand, 0, l_Trace);

                // Only the electricity carrier's EP use counts towards E_EPus.
                if (l_Energiedrager == Regelgeving.NEN7120Data.EnergiedragerEnum.Elektriciteit)
                {
                    l_E_EPus += l_E_P;
                }

                // 4. energie die eindgebruikers leveren
                double l_E_EPdel = Formules.E_EPdel(l_E_P, l_Trace);

                // The factor for this carrier weights its delivered energy into the running total.
                double l_f_P_del = Tabel5_4.f_P_del(l_Energiedrager);

                l_E_EPLElekMaand += Formules.E_P_del(l_E_EPdel, l_f_P_del, l_Trace);

                // When heating returned a heat-pump carrier, the heat-pump thermal and
                // temperature-dependent electric energy are weighted with that carrier's factor,
                // not the loop carrier's.
                if (l_EnergiedragerWP_HVAC != (EnergiedragerEnum)(-1))
                {
                    if (l_EnergiedragerWP_HVAC == Regelgeving.NEN7120Data.EnergiedragerEnum.Elektriciteit)
                    {
                        l_E_EPus += l_E_EPLThermMaand_HVAC;
                    }

                    double l_f_P_del_HVAC = Tabel5_4.f_P_del(l_EnergiedragerWP_HVAC);

                    l_E_EPLElekMaand += Formules.E_P_del(l_E_EPLThermMaand_HVAC + l_E_EPLthermElekTempAfh, l_f_P_del_HVAC, l_Trace);
                }

                // The heat-pump tap water part follows the same rule. It is added to E_EPus only
                // when the heat pump runs on electricity, and it is always weighted with the
                // heat-pump carrier's factor.
                if (l_EnergiedragerWP != (EnergiedragerEnum)(-1))
                {
                    if (l_EnergiedragerWP == Regelgeving.NEN7120Data.EnergiedragerEnum.Elektriciteit)
                    {
                        l_E_EPus += l_E_EPLElekTemp;
                    }

                    double l_f_P_del_WP = Tabel5_4.f_P_del(l_EnergiedragerWP);

                    l_E_EPLElekMaand += Formules.E_P_del(l_E_EPLElekTemp, l_f_P_del_WP, l_Trace);
                }
            }

            // Hulpenergie elektriciteit
            double l_E_EPLElek = Formules.E_P_del(l_W_aux_tot, Tabel5_4.f_P_del(Regelgeving.NEN7120Data.EnergiedragerEnum.Elektriciteit), l_Trace);
            l_E_EPLElekMaand += l_E_EPLElek;
            l_E_EPus += l_W_aux_tot;

            // Niet EP-gebonden elektriciteit per gebruiksfunctie van de rekenzones
            List<double> l_GebruiksFunctionOppervlakken = new List<double>();
            List<double> l_E_nEPus_el = new List<double>();
            int l_RekenZoneOptieTypeIndex = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.RekenZone);
            foreach (DhRekenZoneVast l_RekenZone in (Probleem.OptieTypes[l_RekenZoneOptieTypeIndex] as DhRekenZoneOptieType).RekenZones)
            {
                for (int lGebruiksFunctieIndex = 0; lGebruiksFunctieIndex < l_RekenZone.GebruiksFuncties.Count; lGebruiksFunctieIndex++)
                {
                    GebruiksfunctieEnum l_Gebruiksfunctie = l_RekenZone.GebruiksFuncties[lGebruiksFunctieIndex];
                    // Ignored usage functions are skipped for both lists together, which keeps
                    // them aligned. For example, a zone with an ignored function and a counted one
                    // of 100 m² adds a single entry (100, value of the counted function).
                    if (!Berekening.TeNegerenGebruiksfuncties().Contains(l_Gebruiksfunctie))
                    {
                        l_GebruiksFunctionOppervlakken.Add(l_RekenZone.GebruiksFunctieOppervlaktes[lGebruiksFunctieIndex]);
                        l_E_nEPus_el.Add(Tabel5_3.e_nEPus_el(l_Gebruiksfunctie));
                    }
                }
            }
            // Runs before E_pr_us_el reads the two production lists at 557.
            BepaalProductieElektriciteit(Probleem, Oplossing, l_E_PrEPLElekMaand, l_E_PrEPLWarmteMaand, l_Trace);

            double l_e_nEPus_el = Formules.E_nEPus_el(l_E_nEPus_el, l_GebruiksFunctionOppervlakken, l_Trace);
            
            double l_E_pr_us_el = Formules.E_pr_us_el(l_E_PrEPLWarmteMaand, l_E_PrEPLElekMaand, l_E_EPus, l_e_nEPus_el, l_Trace);

            double l_E_pr_nEPus_el = 0;
            double l_E_pr_EPus_el = 0;
            // When either the non-EP electricity or the EP electricity use is zero, both shares
            // stay 0. Nothing is then subtracted at 575, and the non-EP production term is 0.
            if (Math.Abs(l_e_nEPus_el) > 0 && Math.Abs(l_E_EPus) > 0)
            {
                l_E_pr_nEPus_el = Formules.E_pr_nEPus_el(l_E_pr_us_el, l_e_nEPus_el, l_E_EPus, l_Trace);
                l_E_pr_EPus_el = Formules.E_pr_EPus_el(l_E_pr_us_el, l_E_EPus, l_e_nEPus_el, l_Trace);
            }

            Formules.E_EPdel_el(l_E_EPus, l_E_pr_EPus_el, l_Trace);

            // Produced electricity is weighted with the electricity production factor for both its
            // EP and its non-EP share.
            double l_f_P_pr_us = Tabel5_4.f_P_pr_us(Regelgeving.NEN7120Data.EnergiedragerEnum.Elektriciteit);

            double l_E_P_pr_nEPus = Formules.E_P_pr_nEPus(l_E_pr_nEPus_el, l_f_P_pr_us, l_Trace);

            double l_E_P_pr_EPus = l_f_P_pr_us * l_E_pr_EPus_el;

            // Produced electricity credited to EP uses lowers the weighted delivered total, which
            // can make it negative.
            l_E_EPLElekMaand -= l_E_P_pr_EPus;

            // The second and third terms are always 0 here. The non-EP production share enters the
            // total as its own argument.
            return Formules.E_P_tot(l_E_EPLElekMaand, l_TempEPLQohPerMaand, l_TempEPLThermStandPerMaand, l_E_P_pr_nEPus, l_Trace);
        }

        /// <summary>
        /// Bepaal het energiegebruik voor de ventilatie
        /// </summary>
        /// <param name="l_Probleem"></param>
        /// <param name="l_Oplossing"></param>
        /// <param name="l_E_V_mi"></param>
        /// <param name="l_Trace"></param>
        /// <returns></returns>
        private double BepaalEnergiegebruikVentilatie(DhBranchBound l_Probleem, DhBranchBoundOplossing l_Oplossing, out double[] l_E_V_mi, RegelgevingTrace l_Trace)
        {
            // Only the last zone's monthly array survives. Each call in the loop below reassigns
            // the out array, replacing this one and the previous zone's.
            l_E_V_mi = new double[12];
            double l_E_Vent = 0;

            // Each option fetched below is the one the solution selects. Oplossing[slot] gives its
            // index within that slot's option list.
            int lRekenZoneOptieTypeIndex = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.RekenZone);
            DhRekenZoneOptieType lRekenZoneOptieType = l_Probleem.OptieTypes[lRekenZoneOptieTypeIndex] as DhRekenZoneOptieType;
            // Requires each slot read here to hold an option at the index the solution names, and
            // of the cast type. Otherwise the list index throws, or the `as` cast yields null.
            DhRekenZoneOptie lRekenZoneOptie = lRekenZoneOptieType.Opties[l_Oplossing[lRekenZoneOptieTypeIndex]] as DhRekenZoneOptie;

            int lVentilatieVoorzieningOptieTypeIndex = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.VentilatieVoorziening);
            DhVentilatieVoorzieningOptie lVentilatieVoorzieningOptie = l_Probleem.OptieTypes[lVentilatieVoorzieningOptieTypeIndex].Opties[l_Oplossing[lVentilatieVoorzieningOptieTypeIndex]] as DhVentilatieVoorzieningOptie;

            int lVentilatieDistributieOptieTypeIndex = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.VentilatieDistributie);
            DhVentilatieDistributieOptie lVentilatieDistributieOptie = l_Probleem.OptieTypes[lVentilatieDistributieOptieTypeIndex].Opties[l_Oplossing[lVentilatieDistributieOptieTypeIndex]] as DhVentilatieDistributieOptie;

            int lGebouwOptieTypeIndex = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.Gebouw);
            DhGebouwOptie lGebouwOptie = l_Probleem.OptieTypes[lGebouwOptieTypeIndex].Opties[l_Oplossing[lGebouwOptieTypeIndex]] as DhGebouwOptie;

            // Heating, open appliance, tap water, shower heat recovery and solar boiler options
            // are fetched too, because the per-zone overload takes all of them.
            int lVerwarmingOpwekkerOptieTypeIndex = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.VerwarmingOpwekker);
            DhVerwarmingOpwekkerOptie lVerwarmingOpwekkerOptie = l_Probleem.OptieTypes[lVerwarmingOpwekkerOptieTypeIndex].Opties[l_Oplossing[lVerwarmingOpwekkerOptieTypeIndex]] as DhVerwarmingOpwekkerOptie;

            int lOpenVerbrandingstoestelOptieTypeIndex = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.OpenVerbrandingstoestel);
            DhOpenVerbrandingstoestelOptie lOpenVerbrandingstoestelOptie = l_Probleem.OptieTypes[lOpenVerbrandingstoestelOptieTypeIndex].Opties[l_Oplossing[lOpenVerbrandingstoestelOptieTypeIndex]] as DhOpenVerbrandingstoestelOptie;
            
            int lTapwaterOpwekkerOptieTypeIndex = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.TapwaterOpwekker);
            DhTapwaterOpwekkerOptie lTapwaterOpwekkerOptie = l_Probleem.OptieTypes[lTapwaterOpwekkerOptieTypeIndex].Opties[l_Oplossing[lTapwaterOpwekkerOptieTypeIndex]] as DhTapwaterOpwekkerOptie;

            int lTapwaterDistributieOptieTypeIndex = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.TapwaterDistributie);
            DhTapwaterDistributieOptie lTapwaterDistributieOptie = l_Probleem.OptieTypes[lTapwaterDistributieOptieTypeIndex].Opties[l_Oplossing[lTapwaterDistributieOptieTypeIndex]] as DhTapwaterDistributieOptie;

            int lTapwaterAfgifteOptieTypeIndex = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.TapwaterAfgifte);
            DhTapwaterAfgifteOptie lTapwaterAfgifteOptie = l_Probleem.OptieTypes[lTapwaterAfgifteOptieTypeIndex].Opties[l_Oplossing[lTapwaterAfgifteOptieTypeIndex]] as DhTapwaterAfgifteOptie;

            int lDoucheWarmteTerugwinningOptieTypeIndex = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.DoucheWarmteTerugwinning);
            DhDoucheWarmteTerugwinningOptie lDoucheWarmteTerugwinningOptie = l_Probleem.OptieTypes[lDoucheWarmteTerugwinningOptieTypeIndex].Opties[l_Oplossing[lDoucheWarmteTerugwinningOptieTypeIndex]] as DhDoucheWarmteTerugwinningOptie;

            int lZonneboilerTypeIndex = mOptieTypePakket.GeefStartIndex(EPGOptimalisatieOptieType.Zonneboiler);
            DhZonneboilerOptie lZonneboilerOptie = l_Probleem.OptieTypes[lZonneboilerTypeIndex].Opties[l_Oplossing[lZonneboilerTypeIndex]] as DhZonneboilerOptie;

            // The ventilation energy is the sum of the per-zone results over every calculation
            // zone. The same selected options are used for each zone.
            foreach (DhRekenZoneVast lRekenZone in lRekenZoneOptieType.RekenZones)
            {
                l_E_Vent += BepaalEnergiegebruikVentilatie(lRekenZoneOptieType, lRekenZoneOptie, lRekenZone, lVentilatieVoorzieningOptie, lVentilatieDistributieOptie, lGebouwOptie,
                    lVerwarmingOpwekkerOptie, lOpenVerbrandingstoestelOptie, lTapwaterOpwekkerOptie, lTapwaterDistributieOptie, lTapwaterAfgifteOptie, lDoucheWarmteTerugwinningOptie, lZonneboilerOptie,
                    out l_E_V_mi, l_Trace);
            }

            // This total is counted only on the electricity pass of the total energy calculation.
            return l_E_Vent;
        }
    }
}
