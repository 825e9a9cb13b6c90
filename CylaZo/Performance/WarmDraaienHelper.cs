/*
 * Enumerates every combination of building-part options so that the 3D geometry of each
 * combination is computed once in advance. DraaiWarmEnum goes through every option of every part
 * that has a relation and activates it on the shared WoningInstantie. It then recursively
 * activates each option of every part that part depends on. At the end of each branch the session
 * recomputes the 3D geometry, and the code yields it with a readable name. The work is lazy, so
 * nothing happens until the sequence is enumerated. The helper must be built through
 * MaakWarmDraaienHelper so both fields are set.
 */
using DhEval;
using DhGeometrie;
using DhObject;
using FenteNia;
using CylaZo.BlokDefinitie;
using CylaZo.Dependencies;
using CylaZo.Geometrie;
using CylaZo.Sessie;
using CylaZo.WoningInstantie;
using System;
using System.Collections.Generic;
using System.Linq;

namespace CylaZo.Performance
{
    /// <summary>
    /// Draai alle optiecombinaties van een woning warm, zodat de 3D-geometrie van elke combinatie
    /// al een keer bepaald is.
    /// 
    /// Optioneel worden ook de bounding boxes van de deelmodellen opgevraagd.
    /// </summary>
    public class WarmDraaienHelper
    {
        private WoningInstantie.WoningInstantie mWoningInstantie;
        private Sessie.Sessie mSessie;

        /// <summary>
        /// Each helper gets its own new Sessie wrapped around the same WoningInstantie, whose
        /// active options the enumeration changes.
        /// </summary>
        public static WarmDraaienHelper MaakWarmDraaienHelper(WoningInstantie.WoningInstantie woningInstantie,
            Sessie.SessieManager manager, bool materialiserenUitstellen)
        {
            return new WarmDraaienHelper()
            {
                mWoningInstantie = woningInstantie,
                mSessie = new Sessie.Sessie(woningInstantie, manager, materialiserenUitstellen)
            };
        }

        /// <summary>
        /// The foreach drives the lazy enumeration, so geometry is computed even when rdfWarm is
        /// false; only the bounding-box query is skipped. That query runs under the manager's
        /// viewer lock.
        /// </summary>
        public static void DraamWarm(bool rdfWarm, string invalshoek, WoningInstantie.WoningInstantie woningInstantie, 
            Sessie.SessieManager manager, bool materialiserenUitstellen)
        {
            foreach (var wijzig in MaakWarmDraaienHelper(woningInstantie, manager, materialiserenUitstellen).DraaiWarmEnum(invalshoek))
                foreach (var deelmodel3D in wijzig.Item2.Deelmodellen3D)
                    if (rdfWarm)
                        lock (manager.GeefViewerLock())
                            deelmodel3D.Model.GeefBoundingBox(0);
        }

        public IEnumerable<Tuple<string, GeometrieDelen>> DraaiWarmEnum(string invalshoek)
        {
            foreach (var deel in mWoningInstantie.Definitie.AlleGebouwdelen)
            {
                foreach (var optie in deel.Opties)
                {
                    // Bepaal de geldende relatie van de optie
                    var geldigeRelatie = deel.Relatie;
                    // An option's own relation overrides the part's relation; when both are empty,
                    // the option is skipped without being activated.
                    if (!string.IsNullOrEmpty(optie.RelatieOverride))
                        geldigeRelatie = optie.RelatieOverride;

                    if (string.IsNullOrEmpty(geldigeRelatie)) 
                        continue;

                    // Activation is not undone afterwards; the last combination visited stays
                    // active on the WoningInstantie.
                    mWoningInstantie.ZetActieveOptie(deel, optie, true);

                    // Dependency paths that do not resolve to a Gebouwdeel are left out of
                    // this list.
                    var afhankelijk = deel.Dependencies
                        .Select(dependency => DependencyGraphHelper.ZoekPad(dependency.Pad, mWoningInstantie.Definitie.Gebouwbrokken, mWoningInstantie.Definitie.Gebouwbrokken, false) as Gebouwdeel)
                        .Where(afhankelijkDeel => afhankelijkDeel != null)
                        .ToList();

                    // The name starts as "part=option", for example "Dak=Plat", and each dependent
                    // choice is appended to it.
                    foreach (var wijzig in DraaiWarmKiesAfhankelijkeOptie(invalshoek, afhankelijk, geldigeRelatie, optie.Naam, deel.Naam + "=" + optie.Naam))
                        yield return wijzig;
                }
            }
        }

        /// <summary>
        /// Yields one tuple per combination of options across the dependent parts. For example,
        /// parts with 2 and 3 options give 6 tuples, named like "Dak=Plat; Gevel=A; Goot=X". A
        /// dependent part with no options produces no tuples for that branch.
        /// </summary>
        private IEnumerable<Tuple<string, GeometrieDelen>> DraaiWarmKiesAfhankelijkeOptie(string invalshoek, 
            List<Gebouwdeel> afhankelijk, string relatie, string optieNaam, string wijzigNaam)
        {
            // Bereiken einde van de afhankelijkheidslijst.
            if (afhankelijk.Count == 0)
            {
                // The session is refreshed first so the geometry reflects every option activated
                // along this branch.
                mSessie.UpdateWoning(mWoningInstantie);
                var geometrie3DNoneStaat = mSessie.BepaalWoningGeometrie3D(invalshoek, GeometrieType.Normaal, 0, null, null);
                yield return new Tuple<string,GeometrieDelen>(wijzigNaam, geometrie3DNoneStaat);
            }

            // Bereiken einde van de afhankelijkheidslijst.
            if (afhankelijk.Count == 0) 
                yield break;

            // Haal een afhankelijk deel uit de lijst; voor elk optienaam wordt een specifiek warmdraairesultaat geleverd.
            Gebouwdeel afhankelijkDeel = afhankelijk[0];
            // This removal changes the list it is given, which is why each caller passes its own
            // copy.
            afhankelijk.RemoveAt(0);

            foreach (var optie in afhankelijkDeel.Opties)
            {
                mWoningInstantie.ZetActieveOptie(afhankelijkDeel, optie, true);
                // Each option gets a fresh copy of the remaining parts, so sibling options all
                // recurse over the same parts.
                foreach (var wijzig in DraaiWarmKiesAfhankelijkeOptie(invalshoek, new List<Gebouwdeel>(afhankelijk), relatie, optieNaam, wijzigNaam + "; " + afhankelijkDeel.Naam + "=" + optie.Naam))
                    yield return wijzig;
            }
        }

    }
}
