/*
 * Builds the units of a block. Each placed, named cell group of the block's stramien gets a
 * dwelling instance from the caller's factory. That instance is initialised, given a typology and
 * options from the group's Info mappings, and wrapped in a Unit. Definitie must be set, with its
 * Stramien resolved, before MaakUnits is called.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorsaLin;
using DhStramien;
using CylaZo.WoningInstantie;

namespace CylaZo.BlokDefinitie
{
    public class BlokInstantie
    {
        public BlokDefinitie Definitie { get; set; }
        public List<Unit> Units { get; set; } = new List<Unit>();

        public void MaakUnits(Func<DhStramienCelGroep, Woning, WoningInstantie.WoningInstantie> instantieFactory )
        {
            // Groups with no Plaatsing or named "<geen>" get no unit. The dictionary is keyed by
            // the group object, so a group listed twice throws ArgumentException.
            var unitInstanties = Definitie.Stramien.CelGroepen
                .Where(groep => groep.Plaatsing != null && groep.Naam != "<geen>")
                .Select((groep, id) => new { groep, id })
                .ToDictionary(
                    info => info.groep,
                    info => instantieFactory(info.groep, Definitie.Definitie)
                );

            foreach (var unitInstantie in unitInstanties)
            {
                unitInstantie.Value.InitialiseerSiteReferentieWaardes(Definitie.Definitie);
                // Active options are refreshed before any mapping sets its own options.
                unitInstantie.Value.UpdateActieveOpties(null);

                // Only the first mapping whose Bron is "typologie" (in any case) chooses the
                // typology.
                var typologieInfo = unitInstantie.Key.Info.FirstOrDefault(info => "typologie".Equals(info.Bron, StringComparison.InvariantCultureIgnoreCase));
                if (typologieInfo != null)
                {
                    ZetTypologie(unitInstantie.Value, typologieInfo.Doel);
                }

                // Every other mapping treats Bron as a building-part name and Doel as an option
                // name.
                foreach (var info in unitInstantie.Key.Info)
                {
                    if ("typologie".Equals(info.Bron, StringComparison.InvariantCultureIgnoreCase))
                    {
                        continue;
                    }

                    ZetOptie(unitInstantie.Value, info);
                }
            }

            // Replaces any earlier Units list completely.
            Units = unitInstanties.Select(groep => new Unit(groep.Value, groep.Key.Naam) { CelGroep = groep.Key }).ToList();
        }

        private void ZetTypologie(WoningInstantie.WoningInstantie woningInstantie, string typologie)
        {
            // Names match case-insensitively. An unknown name falls back to the first typology,
            // and the result is null when there are none.
            woningInstantie.ActieveTypologie = woningInstantie.Definitie.Typologieen.FirstOrDefault(t => t.Naam.Equals(typologie, StringComparison.InvariantCultureIgnoreCase))
                ?? woningInstantie.Definitie.Typologieen.FirstOrDefault();
        }

        private static void ZetOptie(WoningInstantie.WoningInstantie woningInstantie, DhStringMapping info)
        {
            // If Bron is not a Gebouwdeel, or no option has exactly the name Doel, the mapping is
            // ignored without error.
            var gebouwdeel = woningInstantie.Definitie.GeefGebouwbrok(info.Bron) as Gebouwdeel;
            var optie = gebouwdeel?.Opties.FirstOrDefault(o => o.Naam == info.Doel);
            if (optie != null)
            {
                woningInstantie.ZetActieveOptie(gebouwdeel, optie, true);
            }
        }
    }
}
