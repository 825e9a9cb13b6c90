/*
 * Lists the building objects that refer to a given building object and lets the user jump to one
 * of them. Maak collects direct references through opbouw items first, then references through
 * each knijpfilter object, marking those rows with " (KN)". ToonCommand closes the dialog and
 * starts a search for the selected object through VulMediator.
 */
using System.Collections.Generic;
using JalviRix.BouwModel;
using JalviRix.ObjectenLaag;
using DhObject;
using GalaSoft.MvvmLight.Command;

namespace JalviRix.ViewModel.Dialogen
{
    /// <summary>
    /// One row: the referring building object, the item that holds the reference, and, for indirect
    /// hits, the knijpfilter object that was followed.
    /// </summary>
    public class VerwijzendeBouwObjectViewModel : VullenViewModelBase
    {
        private BouwObject m_BouwObject;
        private Item m_Item;
        private BouwObject m_KnijpBouwObject;

        public static VerwijzendeBouwObjectViewModel Maak(Item item, BouwObject bouwobject, BouwObject knijpBouwObject = null)
        {
            return new VerwijzendeBouwObjectViewModel {
                m_BouwObject = bouwobject,
                m_KnijpBouwObject = knijpBouwObject,
                m_Item = item
            };
        }

        public BouwObject GeefBouwObject()
        {
            return m_BouwObject;
        }

        public string Naam
        {
            get
            {
                // Gives text such as "Object, item=Owner/Item", with " (KN)" added when the row
                // came through a knijpfilter.
                var result = m_BouwObject.Naam + ", item=" + m_Item.Eigenaar.Naam + "/" + m_Item.Naam;
                if (m_KnijpBouwObject != null)
                {
                    result += " (KN)";
                }
                return result;
            }
        }
    }

    public class VerwijzendeBouwObjectenViewModel : DialoogViewModel
    {
        private BouwObject m_BouwObject;
        private VerwijzendeBouwObjectViewModel m_GekozenBouwObject;

        public List<VerwijzendeBouwObjectViewModel> BouwObjecten { get; private set; }

        /// <summary>
        /// For each item whose opbouw points at the object, the item's owner is taken as a
        /// DeelObject and every building object made from that part becomes a row. The same search
        /// is then run for each knijpfilter object that points at it. Rows are not deduplicated, so
        /// one object can appear more than once.
        /// </summary>
        public static VerwijzendeBouwObjectenViewModel Maak(BouwObject bouwobject)
        {
            VerwijzendeBouwObjectenViewModel vm = new VerwijzendeBouwObjectenViewModel();
            vm.m_BouwObject = bouwobject;
            vm.BouwObjecten = new List<VerwijzendeBouwObjectViewModel>();

            List<Item> items = BouwObjectDiensten.GeefItemsOpbouwNaarBouwObject(bouwobject);
            foreach (Item item in items)
            {
                List<BouwObject> objecten = BouwObjectDiensten.GeefBouwObjectenNaarDeelObject(item.Eigenaar as DeelObject);
                foreach (BouwObject o in objecten)
                {
                    VerwijzendeBouwObjectViewModel a = VerwijzendeBouwObjectViewModel.Maak(item, o);
                    vm.BouwObjecten.Add(a);
                }
            }

            List<BouwObject> knijfObjecten = BouwObjectDiensten.GeefKnijpfiltersNaarBouwObject(bouwobject);
            foreach (BouwObject k in knijfObjecten)
            {
                List<Item> items2 = BouwObjectDiensten.GeefItemsOpbouwNaarBouwObject(k);
                foreach (Item item in items2)
                {
                    List<BouwObject> objecten = BouwObjectDiensten.GeefBouwObjectenNaarDeelObject(item.Eigenaar as DeelObject);
                    foreach (BouwObject o in objecten)
                    {
                        VerwijzendeBouwObjectViewModel a = VerwijzendeBouwObjectViewModel.Maak(item, o, k);
                        vm.BouwObjecten.Add(a);
                    }
                }
            }
            return vm;
        }

        public RelayCommand ToonCommand
        {
            get
            {
                // This needs a selection; SelecterenActief lets the view enable the button only
                // when one exists. The dialog is closed through CloseDialog before the search
                // starts.
                return new RelayCommand(() =>
                {
                    CloseDialog();
                    var b = m_GekozenBouwObject.GeefBouwObject();
                    VulMediator.Instantie.ZoekBouwObjecten(b.BouwObjectType, b);
                } );

            }
        }
        public VerwijzendeBouwObjectViewModel GekozenBouwObject
        {
            get
            {
                return m_GekozenBouwObject;
            }
            set
            {
                m_GekozenBouwObject = value;
                RaisePropertyChanged("GekozenBouwObject");
                // SelecterenActief is derived from the selection, so it is raised here to refresh
                // the button's enabled state.
                RaisePropertyChanged("SelecterenActief");
            }
        }

        public bool SelecterenActief => m_GekozenBouwObject != null;
    }
}
