/*
 * Holds the display state of one range category of an item: its category, shown text, the origin
 * of the range, whether several items supply it and whether a range is set. It is built through
 * the static Maak factory, which links it to the owning ItemBereikenViewModel, so its menu is the
 * owner's menu. The setters raise a property change only when the value really changes. Letter
 * shows "*" instead of the stored letter while IsMeerdere is true, so a change to IsMeerdere also
 * notifies Letter.
 */
using System.Collections.Generic;
using LorsaLin;
using JalviRix.ViewModel.Gedeeld;

namespace JalviRix.ViewModel.Items
{
    public class ItemBereikViewModel : VullenViewModelBase
    {
        private ItemBereikenViewModel m_ItemBereikenViewModel;
        
        /// <summary>
        /// The owner set here is what MijnMenuOpties reads, so an instance needs to come from this
        /// method before its menu is requested.
        /// </summary>
        public static ItemBereikViewModel Maak(ItemBereikenViewModel ivm, eBereikKategorie categorie, string naam, string letter)
        {
            var bvm = new ItemBereikViewModel();

            bvm.m_ItemBereikenViewModel = ivm;
            bvm.Categorie = categorie;
            bvm.Naam = naam;
            bvm.m_Letter = letter;
            
            return bvm;
        } 

        /// <summary>
        /// Each category row offers the same menu as its owner, so invoking it calls the owner's
        /// WijzigEvent.
        /// </summary>
        public override List<MenuItem> MijnMenuOpties()
        {
            return this.m_ItemBereikenViewModel.MijnMenuOpties();
        }
        
        public eBereikKategorie Categorie { get; set; }

        public string Tekst
        {
            get
            {
                return this._Tekst;
            }
            set
            {
                if( this._Tekst != value )
                {
                    this._Tekst = value;
                    this.RaisePropertyChanged("Tekst");
                }
            }
        }
        private string _Tekst;

        public ItemOorsprong BereikOorsprong
        {
            get
            {
                return this._BereikOorsprong;
            }
            set
            {
                if( this._BereikOorsprong != value )
                {
                    this._BereikOorsprong = value;
                    this.RaisePropertyChanged("BereikOorsprong");
                }
            }
        }
        private ItemOorsprong _BereikOorsprong;
        
        public bool IsMeerdere
        {
            get
            {
                return this._IsMeerdere;
            }
            set
            {
                if( this._IsMeerdere != value )
                {
                    this._IsMeerdere = value;
                    this.RaisePropertyChanged("IsMeerdere");
                    // Letter is derived from IsMeerdere, so bindings to Letter need their own
                    // notification; after IsMeerdere becomes true, Letter reads "*".
                    this.RaisePropertyChanged("Letter");
                }
            }
        }
        private bool _IsMeerdere;

        public string Letter
        {
            get
            {
                if( this.IsMeerdere )
                {
                    return "*";
                }
                return this.m_Letter;
            }
            private set
            {
                this.m_Letter = value;
            }
        }
        private string m_Letter;
        
        public string Naam{ get; private set;}
        
        
        /// <summary>
        /// UpdateBereik sets this to false when no range exists for the category, and the owner's
        /// summary text and its Heeft flags read it.
        /// </summary>
        public bool IsGezet { 
            get
            {
                return _IsGezet;
            }
            set
            {
                if (_IsGezet != value)
                {
                    _IsGezet = value;
                    RaisePropertyChanged("IsGezet");
                }
            }
        }
        private bool _IsGezet;

    }
}
