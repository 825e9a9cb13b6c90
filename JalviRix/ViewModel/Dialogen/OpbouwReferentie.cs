using System;
using System.Linq;
using JalviRix.BouwModel;
using DhObject;

namespace JalviRix.ViewModel.Dialogen
{
    /// <summary>
    /// Opbouw referentie.
    /// </summary>
    public class OpbouwReferentie
    {
        /// <summary>
        /// Het knijpfilter bouwobject.  
        /// Dit is het bouwobject (1-op-1) waar de relatie naartoe is dat andere bouwobjecten omvat en evt. knijpt
        /// </summary>
        public BouwObject KnijpFilter
        {
            get;
            private set;
        }

        /// <summary>
        /// Het doel bouwobject.
        /// Dit is het bouwobject (1-op-1) waar de relatie naartoe is.
        /// </summary>
        public BouwObject DoelBouwObject
        {
            get;
            private set;
        }

        /// <summary>
        /// Het eigenaar deelobject.  
        /// Dit is het deelobject waar de relatie bij hoort
        /// </summary>
        public DeelObject DeelObject
        {
            get;
            private set;
        }

        /// <summary>
        /// Het opbouw item.  
        /// Dit is het opbouw item naar het knijpfilter of doel bouwobject
        /// </summary>
        public Item Item
        {
            get;
            private set;
        }

        /// <summary>
        /// Maak een informatiestring.
        /// </summary>
        private void MaakNaam()
        {
            Naam = "";

            // The prefix marks the owner type, [KM], [MS] or [DO], so that relations with the same
            // name can be told apart in the list.
            if (DeelObject is Kenmerk)
            {
                Naam = "[KM]";
            }
            else if (DeelObject is GroepsKenmerk)
            {
                Naam = "[MS]";
            }
            else
            {
                Naam = "[DO]";
            }

            Naam += " " + DeelObject.Naam;
            Naam += "  [Opbouw] " + Item.Naam;

            // OuderBouwObject may be null when no unique object was found for the owner. The
            // suffix is then left off.
            if (OuderBouwObject != null)
            {
                Naam += "  [BO]" + OuderBouwObject.Naam;
            }
        }

        /// <summary>
        /// Kijkt of opbouw van deze referentie wel of niet default is naar het knijpfilter of doel bouwobject.
        /// </summary>
        /// <returns>Wel (true) of niet (false)</returns>
        public bool IsDefaultRelatie()
        {
            // This assumes the item's DhItem is a DhItemOpbouw. Any other type makes ioScherm null
            // and the call below throws.
            DhItemOpbouw ioScherm = Item.DhItem as DhItemOpbouw;

            // The default is checked against the filter when there is one, otherwise against the
            // target object.
            if (KnijpFilter != null)
            {
                return ioScherm.IsDefault(KnijpFilter.ObjectId);
            }
            else
            {
                return ioScherm.IsDefault(DoelBouwObject.ObjectId);
            }
        }

        /// <summary>
        /// Kijkt of opbouw van deze referentie precies 1 bouwobject heeft als eigenaar als dit object naar buiten wijst
        /// </summary>
        /// <returns>Wel (true) 1 bouwobject, niet als knijpfilter en naar buiten (false)</returns>
        public bool Precies1EboOpbouw()
        {
            DhItemOpbouw ioScherm = Item.DhItem as DhItemOpbouw;

            // Deze mogen meer opbouw hebben
            if (ioScherm.Relatie.Count > 1)
            {
                return false;
            }

            if (KnijpFilter != null)
            {
                // Een knijpfilter heeft niets met een buitenwereld te maken, moet op alle bouwobjecten knijpen
                // Zowel opbouw als bouw binnen het bouwobject wordt meegeknepen
                return CYMELIA.InstantieManager.HeeftKnijpfilterExact1Ebo(KnijpFilter.DhBouwObject as DhKnijpFilter);
            }
            else
            {
                // Een bouwobject heeft een wereld naar buiten (door de opbouw en evt. bouw binnen het bouwobject)
                return CYMELIA.InstantieManager.HeeftBouwObjectExact1Ebo(DoelBouwObject.DhBouwObject);
            }
        }

        /// <summary>
        /// Maak een opbouw referentie.
        /// </summary>
        /// <param name="doelBouwObject">Het doel bouwobject.</param>
        /// <param name="knijpfilter">Het knijpfilter bouwobject.</param>
        /// <param name="deelobject">Het eigenaar deelobject</param>
        /// <param name="item">Het opbouw item.</param>
        /// <param name="ouderBouwObject">Het bouwobject waar het eigenaar deelobject in zit.</param>
        /// <returns>De opbouw referentie.</returns>
        internal static OpbouwReferentie Maak(BouwObject doelBouwObject, BouwObject knijpfilter, DeelObject deelobject, Item item, BouwObject ouderBouwObject)
        {
            OpbouwReferentie opbouwReferentie = new OpbouwReferentie()
            {
                DoelBouwObject = doelBouwObject,
                KnijpFilter = knijpfilter,
                DeelObject = deelobject,
                Item = item,
                OuderBouwObject = ouderBouwObject,
            };

            opbouwReferentie.MaakNaam();

            return opbouwReferentie;
        }

        /// <summary>
        /// De naam/informatiestring.
        /// </summary>
        public string Naam { get; private set; }

        /// <summary>
        /// Bevat opbouw ref het kenmerk
        /// </summary>
        /// <param name="deelObject">Het kenmerk</param>
        /// <returns>Of ook opbouw wijst naar het kenmerk</returns>
        internal bool OmvatKenmerk(DeelObject deelObject)
        {
            // Geen knijpfilter dan wordt alles omvat
            if (KnijpFilter == null)
            {
                return true;
            }

            // Lege knijpfilter dan wordt alles omvat
            if (KnijpFilter.Kenmerken.Count == 0)
            {
                return true;
            }

            // Knijpfilter bevat het kenmerk
            if (KnijpFilter.Kenmerken.Contains(deelObject))
            {
                return true;
            }


            return false;
        }

        /// <summary>
        /// Het bouwobject waarin het kenmerk gekozen kan worden.
        /// </summary>
        public BouwObject OuderBouwObject { get; set; }
    }
}
