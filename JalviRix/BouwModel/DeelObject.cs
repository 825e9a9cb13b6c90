using System;
using System.Collections.Generic;
using DhObject;
using LorsaLin;
using DorviNo;
using JalviRix.ObjectenLaag;
using JalviRix.Support;

namespace JalviRix.BouwModel
{
    /// <summary>
    /// DeelObject is de basis voor de DeelObjectAlgemeen en GroepsKenmerken.
    /// De objecten komen voort uit het DhObjectModel en de hiërarchie hiervan is niet te extenden.
    /// Dit levert problemen op bij het verzorgen van een deelobjectoverzicht en het maken van een boom van klasseobjecten.
    /// Het deelobject verzameld de kinderen hiervoor en kan wel uitgebreid worden met ouders. Hierdoor is de hiërarchie te aanvullen.
    /// </summary>
    public class DeelObject : AlgemeenObject
    {
        protected DeelObject() : base(true)
        {
        }

        /// <summary>
        /// Zowel top level groepen als kenmerken waaraan geen ouder is gekoppeld worden uiteindelijk gehangen aan een typeroot object
        /// Dit object vertegenwoordigt een klasse (geen object).
        ///  
        ///  Voorbeeldgebruik is weergave van deelobjecttypes voor beheerinformatie. 
        ///  Of kenmerken voor vullen van een bouwobject.
        /// </summary>
        public DeelObjectType DeelObjectType
        {
            get;
            protected set;
        }

        /// <summary>
        /// Koppel aan DhDeelObject, dit is tijdens de DhModel context. Wordt gebruikt voor DhDeelObject, DhGroepsKenmerk en DhKenmerk. Het object is geen Framework object.
        /// </summary>
        public DhDeelObject DhDeelObject
        {
            get
            {
                return DhDbObject as DhDeelObject;
            }
            protected set
            {
                DhDbObject = value;
            }
        }

        //Specialisatie per DhObject type
        public static DeelObject MaakOfZoek(DhDeelObject dhDeelObjectItemEigenschap, DeelObjectType dot)
        {
            // The subclass is chosen by runtime type, and DhGroepsKenmerk is tested before
            // DhKenmerk; every other DhDeelObject becomes a DeelObjectAlgemeen.
            DeelObject deelObject = null;

            if (dhDeelObjectItemEigenschap is DhGroepsKenmerk)
            {
                deelObject = GroepsKenmerk.MaakOfZoekGroepsKenmerk(dhDeelObjectItemEigenschap as DhGroepsKenmerk);
            }
            else if (dhDeelObjectItemEigenschap is DhKenmerk)
            {
                deelObject = Kenmerk.MaakOfZoekKenmerk(dhDeelObjectItemEigenschap as DhKenmerk);
            }
            else
            {
                deelObject = DeelObjectAlgemeen.MaakOfZoekAlgemeen(dhDeelObjectItemEigenschap);
            }
            // This overrides any type the factory set, including on cached instances, so the last
            // caller decides the type.
            deelObject.DeelObjectType = dot;

            return deelObject;
        }

        /// <summary>
        /// Same dispatch as MaakOfZoek, but the container is always newly made, with no cache
        /// lookup for the general or characteristic variant.
        /// </summary>
        public static DeelObject MaakItemContainer(DhDeelObject dhDeelObjectContainer, DeelObjectType dot)
        {
            DeelObject deelObject = null;

            if (dhDeelObjectContainer is DhGroepsKenmerk)
            {
                deelObject = GroepsKenmerk.MaakGroepsKenmerkVoorItemContainer(dhDeelObjectContainer as DhGroepsKenmerk);
            }
            else if (dhDeelObjectContainer is DhKenmerk)
            {
                deelObject = Kenmerk.MaakKenmerkVoorItemContainer(dhDeelObjectContainer as DhKenmerk);
            }
            else
            {
                deelObject = DeelObjectAlgemeen.MaakDeelObjectAlgemeenVoorItemContainer(dhDeelObjectContainer);
            }
            deelObject.DeelObjectType = dot;

            return deelObject;
        }

        public void KoppelMetOuder(DeelObject ouder)
        {
            // Linking happens only once: if a parent is already set, the call does nothing, so the
            // child never lands in two Kinderen lists. Setting Ouder directly bypasses this and
            // does not add to Kinderen.
            if (Ouder == null)
            {
                Ouder = ouder;
                Ouder.Kinderen.Add(this);
            }
        }

        /// <summary>
        /// Gebruiker moet de ouder kunnen setten als dat verplicht is.
        /// </summary>
        public DeelObject Ouder
        {
            get;
            set;
        }

        /// <summary>
        /// Kinderen worden als content gebruikt wanneer het deelobject als lid van een TypeRootObject wordt doorgegeven.
        /// TypeRootObjecten kunnen de structuur van kenmerken per klasse opzetten.
        /// </summary>
        public List<DeelObject> Kinderen
        {
            get
            {
                if (m_Kinderen == null)
                {
                    m_Kinderen = new List<DeelObject>();
                }
                return m_Kinderen;
            }
        }

        List<DeelObject> m_Kinderen;

        /// <summary>
        /// Recursive, depth-first sort by logical string order, so "Deel 2" comes before "Deel 10".
        /// Nodes whose list was never created are skipped without allocating one.
        /// </summary>
        internal void SorteerKinderen()
        {
            if (m_Kinderen != null)
            {
                m_Kinderen.Sort((a, b) => StringLogicalComparer.Compare(a.NaamZonderTaalRegel, b.NaamZonderTaalRegel));
                foreach (var kind in m_Kinderen)
                {
                    kind.SorteerKinderen();
                }
            }
        }

        internal DeelObjectStatus GeefDeelObjectStatus()
        {
            return GeefDeelObjectStatus(Populariteit);
        }

        internal static DeelObjectStatus GeefDeelObjectStatus(int populariteit)
        {
            // Scores of 90 and below all mean Normaal. Scores 91 to 94 and above 99 give Onbekend.
            if (populariteit <= 90)
                return DeelObjectStatus.Normaal;

            switch (populariteit)
            {
                case 99: return DeelObjectStatus.StructuurOnzoekbaar;
                case 98: return DeelObjectStatus.NormaalNietZoekbaar;
                case 97: return DeelObjectStatus.StructuurZoekbaar;
                case 96: return DeelObjectStatus.Nieuw;
                case 95: return DeelObjectStatus.TeVerwijderen;

                default: return DeelObjectStatus.Onbekend;
            }
        }

        /// <summary>
        /// Inverse of GeefDeelObjectStatus for the special statuses. Normaal and Onbekend have no
        /// fixed score and give -1.
        /// </summary>
        internal static int GeefStatusPopulariteit(DeelObjectStatus status)
        {
            switch (status)
            {
                case DeelObjectStatus.StructuurOnzoekbaar: return 99;
                case DeelObjectStatus.StructuurZoekbaar: return 97;
                case DeelObjectStatus.NormaalNietZoekbaar: return 98;
                case DeelObjectStatus.Nieuw: return 96;
                case DeelObjectStatus.TeVerwijderen: return 95;
                default: return -1;
            }
        }


        /// <summary>
        /// Hulpmethode om de waarde van een item als tekst op te halen via de naam van het item.
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        internal string GeefItemStringWaardeViaNaam(string p)
        {
            var item = this.GeefItemViaNaam(p);
            if (item != null && item.DhItem != null)
            {
                var waarde = ItemDiensten.GeefDhItemWaarde(item.DhItem, "DeelObject GeefItemStringWaardeViaNaam");
                if (waarde != null)
                    return waarde.ToString();
            }
            return "";
        }

        public enum DeelObjectStatus
        {
            Onbekend = 0,
            StructuurOnzoekbaar = 1,
            StructuurZoekbaar = 2,
            Normaal = 3,
            NormaalNietZoekbaar = 4,
            Nieuw = 5,
            TeVerwijderen = 6
        }
    }
}
