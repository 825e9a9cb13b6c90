/*
 * View model for one selectable item under a ReferentieObjectViewModel in the reference tree. The
 * constructor is private, so instances come from three factories. Maak wraps a real Item,
 * MaakSpeciaalItem creates an entry whose value is preset, and MaakOnbekend creates a placeholder
 * for a guid. The display name combines ItemNaam and BotNaam. The value is computed lazily on the
 * first read of Waarde by evaluating the owner's reference with this item's id.
 */
using System;
using JalviRix.BouwModel;
using DhObject;
using LorsaLin;

namespace JalviRix.ViewModel.Methode
{
    /// <summary>
    /// Query item die in het assemblageveld staat
    /// </summary>
    public class ReferentieItemViewModel: VullenViewModelBase, IComparable<ReferentieItemViewModel>
    {
        private bool _Tonen;
        private ReferentieObjectViewModel m_ObjectViewModel;
        private String _Waarde;


        /// <summary>
        /// referentie item
        /// </summary>
        public Item Item { get; private set; }

        /// <summary>
        /// Referentie guid
        /// </summary>
        public Guid Guid { get; private set; }

        /// <summary>
        /// Bepalend of dit item op dit moment zichtbaar is
        /// </summary>
        public bool Tonen 
        {
            get { return _Tonen; }
            set
            {
                // The change event is raised only when the value actually changes.
                if (_Tonen != value)
                {
                    _Tonen = value;
                    RaisePropertyChanged("Tonen");
                }
            }
        }
        /// <summary>
        /// Geeft het objectViewModel
        /// </summary>
        /// <returns></returns>
        public ReferentieObjectViewModel GeefObjectViewModel()
        {
            return m_ObjectViewModel;
        }

        /// <summary>
        /// BotNaam starts as an empty string because Naam reads its Length. WaardeType stays
        /// undetermined until a value is computed.
        /// </summary>
        private ReferentieItemViewModel()
        {
            WaardeType = eItemWaardeType.DhOnbepaald;
            BotNaam = "";
        }


        /// <summary>
        /// Has no Item, so BerekenWaarde does nothing and Waarde returns null on every read.
        /// </summary>
        public static ReferentieItemViewModel MaakOnbekend(ReferentieObjectViewModel obj, Guid guid)
        {
            return new ReferentieItemViewModel() { ItemNaam = "<Onbekend>", m_ObjectViewModel = obj, Guid = guid, Tonen = true };
        }

        /// <summary>
        /// The owner's full name plus this item's Naam, so owner "A" and Naam "x" give "A.x". Naam
        /// includes any suffix in parentheses.
        /// </summary>
        public string VolledigeNaam()
        {
            return m_ObjectViewModel.VolledigeNaam() + "." + Naam;
        }

        /// <summary>
        /// Maak een item aan met een object als parents
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="naam"></param>
        /// <param name="botNaam"></param>
        /// <returns></returns>
        public static ReferentieItemViewModel Maak(ReferentieObjectViewModel obj, Item referentieItem,  String naam, String botNaam, bool tonen)
        {
            ReferentieItemViewModel ito = new ReferentieItemViewModel() { Item = referentieItem, ItemNaam = naam, BotNaam = botNaam, m_ObjectViewModel=obj};
            // The Guid is read from the item's DhItem, so referentieItem must not be null.
            ito.Guid = ito.Item.DhItem.ObjectId;
            ito.Tonen = tonen;
            return ito;
        }

        public static ReferentieItemViewModel MaakSpeciaalItem(ReferentieObjectViewModel obj,String naam, Guid guid)
        {
            // Waarde is preset, so the getter never tries to evaluate this item.
            return new ReferentieItemViewModel() { ItemNaam =naam, Guid = guid, m_ObjectViewModel = obj, Waarde = "<speciaal>", Tonen = true };
        }

        public bool IsSelected { get; set; }

        /// <summary>
        /// Volledige naam inclusief teveel (...)
        /// </summary>
        public string Naam { 
            get { 
                if (BotNaam.Length > 0) 
                {
                    // ItemNaam "x" with BotNaam "T" gives "x (T) ", including the trailing space.
                    return ItemNaam + " (" + BotNaam + ") ";
                }
                else
                {
                    return ItemNaam;
                }
            } 
        }

        public string ItemNaam { get; set; }

        public string BotNaam { get; set; }

        /// <summary>
        /// Evaluates this item against the owner's value context. The owner's reference is copied
        /// first, so setting ItemId does not change the owner's reference. A null result is stored
        /// as "&lt;Leeg&gt;", so it is cached like any other value. WaardeType is updated from the
        /// evaluation's out parameter.
        /// </summary>
        private void BerekenWaarde()
        {
            if (Item != null)
            {
                DhRelatieveReferentie referentie = m_ObjectViewModel.GeefRelatieveReferentie().DhReferentie.Copy() as DhRelatieveReferentie;
                referentie.ItemId = Item.DhItem.ObjectId;
                eItemWaardeType waardeType = eItemWaardeType.DhOnbepaald;
                DhItem dhItem=null;
                DhDbObject dhDbObject = m_ObjectViewModel.GeefObjectContextVoorWaardeBepaling().GeefSchaduwObject().DhDbObject;
                Object o = referentie.GeefWaarde(dhDbObject.Model, dhDbObject, out waardeType, out dhItem);
                this.WaardeType = waardeType;
                if (o != null)
                {
                    this.Waarde = o.ToString();
                }
                else
                {
                    this.Waarde = "<Leeg>";
                }
            }
        }

        public string Waarde 
        {
            get 
            {
                // Null means not computed yet. Once a non-null value is stored, it is never
                // computed again.
                if (_Waarde == null)
                {
                    BerekenWaarde();
                }
                return _Waarde; 
            }
            private set
            {
                _Waarde = value;
            }
        }

        /// <summary>
        /// Het item type van de waarde
        /// </summary>
        public eItemWaardeType WaardeType { get; private set; }


        /// <summary>
        /// Ordering by Naam, used by List.Sort in LaadItems.
        /// </summary>
        public int CompareTo(ReferentieItemViewModel other)
        {
            return this.Naam.CompareTo(other.Naam);
        }
    }
}
