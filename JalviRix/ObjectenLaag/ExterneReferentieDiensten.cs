using LorsaLin;
using JalviRix.BouwModel;
using JalviRix.ViewModel.Events;
using DhDocument;
using DhObject;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JalviRix.ObjectenLaag
{
    public class ExterneReferentieDiensten : DienstenBasis
    {
        /// <summary>
        /// The first reference creates the list and marks it as changed reference; later ones mark
        /// the list itself as changed.
        /// </summary>
        private static void VoegReferentieToe(Item item, DhExterneReferentie externeReferentie)
        {
            var lijst = ItemDiensten.GeefDhItemWaarde(item.DhItem, "VoegReferentieToe") as DhExterneReferentieLijst;
            externeReferentie.WijzigStatus = eWijzigStatus.DhGewijzigd;
            // Alleen nieuwe referentie dan nog geen lijst
            if (lijst == null)
            {
                // maak de nieuwe lijst aan
                lijst = new DhExterneReferentieLijst();
                item.DhItem.Waarde = lijst;
                lijst.WijzigStatus = eWijzigStatus.DhGewijzigd;
            }
            else
            {
                lijst.WijzigStatus = eWijzigStatus.DhGewijzigd;
            }
            lijst.Add(externeReferentie);
            // Parent is set after adding so the reference points at the list that now holds it.
            externeReferentie.Ouder = lijst;
        }

        /// <summary>
        /// Maak deze methode open, hiermee kan vanuit andere libraries nieuwe referenties worden 
        /// toegevoegd zonder dat er een string aan te pas komt.
        /// </summary>
        /// <param name="item"></param>
        /// <param name="str"></param>
        /// <returns></returns>
        public static DhExterneReferentie VoegReferentieToe(Item item, string str)
        {
            // The value type of the item decides how the string is parsed into the reference.
            DhExterneReferentie externeReferentie = MaakReferentie(item.DhItem.WaardeType, str);
            VoegReferentieToe(item, externeReferentie);
            return externeReferentie;
        }

        /// <summary>
        /// Assumes the item already has a list holding this reference; with no list this throws.
        /// </summary>
        public static void VerwijderReferentie(Item item, DhExterneReferentie referentie)
        {
            var lijst = ItemDiensten.GeefDhItemWaarde(item.DhItem, "VerwijderReferentie") as DhExterneReferentieLijst;
            // Looks up by ObjectId; if the reference is absent the index is not found and RemoveAt
            // fails.
            var index = lijst.IndexOf(referentie.ObjectId);
            lijst.WijzigStatus = eWijzigStatus.DhGewijzigd;
            lijst.RemoveAt(index);
            DirtyEvent.Stuur();
        }

        /// <summary>
        /// Builds a new reference with its own unique .html file in the manufacturer text folder,
        /// named after its ObjectId; it is not attached to any item.
        /// </summary>
        public static DhExterneReferentie MaakHTML()
        {
            var referentie = new DhExterneReferentie();
            var map = DhConfiguratie.GeefTekstenPad(DhConfiguratie.NivoType.DigiHuis);
            var naam = referentie.ObjectId.ToString();
            referentie.Document = new DhBasisDocument();
            referentie.Document.MaakUniekBestand(map, naam, ".html");
            return referentie;
        }

        /// <summary>
        /// Hook op ObjectController voor aanroep vanuit web
        /// </summary>
        /// <param name="item"></param>
        /// <param name="nieuw"></param>
        internal static void ReferentieKoppelLijst(Item item, IEnumerable<DhExterneReferentie> nieuw)
        {
            // Except compares by the type's equality, so references count as the same only by that
            // equality.
            var alOmat = GeefExterneReferenties(item);
            // Except is lazy; both sets are evaluated while the loops run and the list is being
            // changed.
            IEnumerable<DhExterneReferentie> kandidatenVoorNieuw = nieuw.Except(alOmat);
            IEnumerable<DhExterneReferentie> teVervangen = alOmat.Except(nieuw);
            // Verwijder referenties die reeds bij dit item (via parameter item) aanwezig zijn,
            // maar niet (meer) bij de ingegeven lijst (parameter nieuw).
            foreach (var verwijderRef in teVervangen)
            {
                // Removals go first, each raising the dirty event; one more event follows after
                // the additions.
                VerwijderReferentie(item, verwijderRef);
            }

            // Maak een lijst met alle DhExterneReferentie objecten die slechts in de ingegeven lijst (parameter nieuw) aanwezig zijn,
            // maar bij het item (parameter item) nog niet.
            // Dit lijstje bestaat eigenlijk alleen maar om de gevraagde behavior te kunnen toepassen binnen
            // de context van het status systeem.
            foreach (var voegRefToe in kandidatenVoorNieuw)
            {
                VoegReferentieToe(item, voegRefToe);
            }
            DirtyEvent.Stuur();
        }

        /// <summary>
        /// Always returns a new list, empty when the item has no reference list, so callers may
        /// change it freely.
        /// </summary>
        public static List<DhExterneReferentie> GeefExterneReferenties(Item item)
        {
            var lijst = ItemDiensten.GeefDhItemWaarde(item.DhItem, "GeefExterneReferentie") as DhExterneReferentieLijst;
            if (lijst != null)
            {
                // OfType skips entries that are not external references.
                return lijst.OfType<DhExterneReferentie>().ToList();
            }
            else
            {
                return new List<DhExterneReferentie>();
            }
        }

        internal static DhExterneReferentie MaakReferentie(eItemWaardeType waardeType, string str)
        {
            var referentie = new DhExterneReferentie();
            referentie.WaardeFromString(waardeType, str);
            return referentie;
        }

    }
}
