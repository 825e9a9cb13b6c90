/*
 * Links a block definition to a dwelling definition (Woning) and to one stramien found by id in a
 * stramien store. The constructor sets the Woning's back-reference to this block and resolves
 * Stramien. Stramien and Definitie are skipped by data-contract serialization, so after
 * deserializing they must be set again before Sanitize runs.
 */
using System;
using System.Linq;
using LorsaLin;
using DhStramien;
using CylaZo.WoningInstantie;

namespace CylaZo.BlokDefinitie
{
    public class BlokDefinitie
    {
        public DhStramienMagazijn StramienMagazijn { get; set; }
        public Guid StramienId { get; set; }
        public string DefinitieBestandsnaam { get; set; }

        [System.Runtime.Serialization.IgnoreDataMember]
        public Woning Definitie { get; set; }

        [System.Runtime.Serialization.IgnoreDataMember]
        public DhStramienObject Stramien { get; set; }

        public BlokDefinitie()
        { }

        public BlokDefinitie(DhStramienMagazijn stramienMagazijn, Guid stramienId, string definitieBestandsnaam, Woning definitie)
        {
            StramienMagazijn = stramienMagazijn;
            StramienId = stramienId;
            DefinitieBestandsnaam = definitieBestandsnaam;
            Definitie = definitie;
            // Back-reference, so the Woning can reach its block.
            definitie.Stramien = this;

            // First throws InvalidOperationException when no stramien in the store has this id.
            Stramien = stramienMagazijn.GeefAlleStramienen().First(stramien => stramien.ObjectId == stramienId);
        }

        public void Sanitize()
        {
            SanitizeCelGroepFuncties();
        }

        private void SanitizeCelGroepFuncties()
        {
            foreach (var celGroep in Stramien.CelGroepen)
            {
                // A cell-group function not in the allowed CelGroepFuncties list is cleared to
                // null rather than kept.
                if (!DhStramienCelGroep.CelGroepFuncties.Contains(celGroep.Functie))
                {
                    celGroep.Functie = null;
                }
            }
        }
    }
}
