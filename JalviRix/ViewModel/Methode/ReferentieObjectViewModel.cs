/*
 * Models one node of a lazily loaded reference tree for a tree view. Nodes built with a provider
 * start with a shared placeholder child; expanding or searching replaces it with the sorted
 * children from ReferentieBoomBouwer. A node's items are loaded once, but never for the root,
 * whose parent is null. Expansion propagates upward, and the current selection is recorded on the
 * root. ZoekReferentie walks down from the root by path depth to find the node and item matching a
 * Referentie, adding a placeholder item when the id is unknown.
 */
using System;
using System.Collections.Generic;
using LorsaLin;
using JalviRix.BouwModel;
using JalviRix.ObjectenLaag;
using JalviRix.ViewModel.Items.WaardeProvider;
using DhObject;
using GalaSoft.MvvmLight.Command;

namespace JalviRix.ViewModel.Methode
{
    public class ReferentieObjectViewModel : VullenViewModelBase, IComparable
    {
        /// <summary>
        /// Shared placeholder that gives an unloaded node one child, so the tree shows an expander;
        /// HasDummyChild recognises it by reference.
        /// </summary>
        private static readonly ReferentieObjectViewModel DummyChild = new ReferentieObjectViewModel();

        private string _Naam;
        private string _Type;

        protected Referentie m_Referentie;
        private WaardeProvider m_Provider;
        private readonly ObservableCollectionEx<ReferentieObjectViewModel> _Kinderen;
        private ReferentieObjectViewModel _Ouder;

        private bool _IsExpanded;
        private bool _IsSelected;
        /// <summary>
        /// Only the root keeps this, because ZetGeselecteerdObject forwards to the parent until it
        /// reaches the node without one.
        /// </summary>
        private ReferentieObjectViewModel m_HuidigGeselecteerdObject;
        /// <summary>
        /// Stays null until LaadItems or VerwijderItems fills it; on the root it is never filled by
        /// LaadItems.
        /// </summary>
        private ObservableCollectionEx<ReferentieItemViewModel> _ReferentieItems;


        public override String ToString()
        {
            // Nodes without a reference, such as those from MaakUINiveau or the parameterless
            // constructor, print as DhWaarde.NullString.
            if (m_Referentie == null)
                return DhWaarde.NullString;
            return m_Referentie.ToString();
        }

        public WaardeProvider GeefObjectContextVoorWaardeBepaling()
        {
            return this.m_Provider;
        }


        public ObservableCollectionEx<ReferentieObjectViewModel> Kinderen
        {
            get { return _Kinderen; }
        }


        public ObservableCollectionEx<ReferentieItemViewModel> ReferentieItems
        {
            get { return _ReferentieItems; }
            set
            {
                _ReferentieItems = value;
                this.RaisePropertyChanged("ReferentieItems");
            }
        }


        public string VolledigeNaam()
        {
            // The root contributes no name, so a child of the root returns just its own Naam; for
            // root, A, B, calling on B gives "A.B".
            if (this.Ouder == null)
            {
                return "";
            }
            else
            {
                String s = this.Ouder.VolledigeNaam();
                // An empty name higher up adds no leading dot: if A's Naam is empty, B returns
                // "B".
                if (s.Length > 0)
                {
                    return s + "." + this.Naam;
                }
                else
                {
                    return this.Naam;
                }

            }
        }



        public String Naam
        {
            get { return _Naam; }
            set
            {
                _Naam = value;
                this.RaisePropertyChanged("Naam");
            }
        }


        public string Type
        {
            get { return _Type; }
            set
            {
                _Type = value;
                this.RaisePropertyChanged("Type");
            }
        }

        public Referentie GeefRelatieveReferentie()
        {
            return m_Referentie;
        }


        public ReferentieObjectViewModel()
        {
            _Kinderen = new ObservableCollectionEx<ReferentieObjectViewModel>();
        }

        /// <summary>
        /// Has no provider, reference or placeholder child, so expanding it never lazy-loads
        /// anything.
        /// </summary>
        internal static ReferentieObjectViewModel MaakUINiveau(String p, ReferentieObjectViewModel parent)
        {
            return new ReferentieObjectViewModel {Naam = p, _Ouder = parent};
        }

        internal void ZetOuder(ReferentieObjectViewModel parent)
        {
            _Ouder = parent;
        }

        public ReferentieObjectViewModel(WaardeProvider provider, Referentie referentie,
            ReferentieObjectViewModel parent)
        {
            m_Provider = provider;
            m_Referentie = referentie;
            _Ouder = parent;

            _Kinderen = null;
            _Kinderen = new ObservableCollectionEx<ReferentieObjectViewModel>();
            // The placeholder stays until LaadKinderen first runs, which lets children be fetched
            // only when needed.
            _Kinderen.Add(DummyChild);
        }


        /// <summary>
        /// Depth-first search in pre-order; the first selected node found wins, checking a node
        /// before its children.
        /// </summary>
        public ReferentieObjectViewModel FindSelected()
        {
            if (IsSelected)
                return this;

            if (Kinderen == null)
                return null;

            foreach (ReferentieObjectViewModel child in Kinderen)
            {
                ReferentieObjectViewModel node = child.FindSelected();
                if (node != null)
                    return node;
            }

            return null;
        }



        public bool HasDummyChild
        {
            // True only when the sole child is the shared placeholder, meaning the real children
            // were never loaded.
            get { return Kinderen != null && Kinderen.Count == 1 && Kinderen[0] == DummyChild; }
        }

        public bool IsExpanded
        {
            get { return _IsExpanded; }
            set
            {
                if (value != _IsExpanded)
                {
                    _IsExpanded = value;
                    this.RaisePropertyChanged("IsExpanded");
                }

                // Expand all the way up to the root.
                if (_IsExpanded && _Ouder != null)
                    _Ouder.IsExpanded = true;

                // Lazy load the child items, if necessary.
                if (HasDummyChild)
                    LaadKinderen();
            }
        }

        /// <summary>
        /// Recurses up to the root to store the selection, then calls LaadItems on the way back.
        /// This loads items on this node and every ancestor except the root.
        /// </summary>
        private void ZetGeselecteerdObject(ReferentieObjectViewModel model)
        {
            if (_Ouder == null)
            {
                m_HuidigGeselecteerdObject = model;
            }
            else
            {
                _Ouder.ZetGeselecteerdObject(model);
            }
            LaadItems();
        }

        public bool IsSelected
        {
            get { return _IsSelected; }
            set
            {
                if (value != _IsSelected)
                {
                    _IsSelected = value;
                    this.RaisePropertyChanged("IsSelected");
                }

                
                // Runs on each set to true, even if already selected, so the root's record is
                // refreshed and the event is sent again. Setting false does not clear the root's
                // record.
                if (value)
                {
                    ZetGeselecteerdObject(this);
                    var e = new EventSelecteerReferentie();
                    // May be null, for example on the root, so receivers of the event get no item.
                    var item = GeefDefaultItem();
                    e.Item = item;
                    e.Send();
                }
            }
        }

        /// <summary>
        /// Returns null when the items were never loaded, which is the case for the root, or when
        /// the item list is empty.
        /// </summary>
        public ReferentieItemViewModel GeefDefaultItem()
        {
            LaadItems();
            return ReferentieItems == null || ReferentieItems.Count == 0 ? null : ReferentieItems[0];
        }

        /// <summary>
        /// Selects without sending EventSelecteerReferentie. On first selection it also sets
        /// IsExpanded, which expands the ancestors and loads this node's children.
        /// </summary>
        public void ZetGeselecteerd()
        {
            if (!_IsSelected)
            {
                _IsSelected = true;
                RaisePropertyChanged("IsSelected");
                IsExpanded = true;
            }
            ZetGeselecteerdObject(this);
        }

        public ReferentieItemViewModel ZoekReferentieItem(Guid guid)
        {
            ReferentieItemViewModel selected = null;

            LaadItems();


            // Scans the whole list without stopping, so if several items share the guid the last
            // one is returned.
            foreach (ReferentieItemViewModel item in this.ReferentieItems)
            {
                if (item.Guid == guid)
                {
                    selected = item;
                }
            }

            if (selected == null)
            {
                // An unknown guid gets a placeholder item that is appended, so later searches for
                // the same guid find it.
                ReferentieItemViewModel rItem = ReferentieItemViewModel.MaakOnbekend(this, guid);
                this.ReferentieItems.Add(rItem);
                selected = rItem;
            }
            else
            {
                selected.Tonen = true;
            }

            return selected;
        }

        public ReferentieObjectViewModel Ouder
        {
            get { return _Ouder; }
        }

        int IComparable.CompareTo(Object obj)
        {
            var rhs = (ReferentieObjectViewModel) obj;
            // Orders siblings by Naam; LaadKinderen relies on this when it sorts freshly loaded
            // children.
            return Naam.CompareTo(rhs.Naam);
        }

        public void VerwijderKinderen()
        {
            // Removes the placeholder too, so HasDummyChild turns false and LaadKinderen will not
            // reload children afterwards.
            this.Kinderen.Clear();
        }

        public void VerwijderItems()
        {
            // Creates the list if none exists; otherwise it refills the existing collection in
            // place, so views bound to it keep the same instance.
            if (this.ReferentieItems == null)
            {
                List < ReferentieItemViewModel > alleItems = ReferentieBoomBouwer.LaadItemsLeeg(m_Provider, this);
                this.ReferentieItems = new ObservableCollectionEx<ReferentieItemViewModel>(alleItems);
            }
            else
            {
                this.ReferentieItems.Clear();
                foreach (var item in ReferentieBoomBouwer.LaadItemsLeeg(m_Provider, this))
                {
                    this.ReferentieItems.Add(item);
                }
            }
        }


        public void LaadKinderen()
        {
            // Only the first call fetches children; later calls skip straight to LaadItems.
            if (HasDummyChild)
            {
                Kinderen.RemoveAt(0);
                List<ReferentieObjectViewModel> alleKinderen = ReferentieBoomBouwer.LaadKinderen(m_Provider, this);
                alleKinderen.Sort();
                foreach (var item in alleKinderen)
                {
                    Kinderen.Add(item);
                }
            }

            // Called even when the children were already loaded; LaadItems itself does nothing
            // once the list exists.
            LaadItems();
        }

        private void LaadItems()
        {
            // The root is skipped, and a list that already exists is kept, so items load at most
            // once per node unless VerwijderItems refills them.
            if (Ouder != null && ReferentieItems == null)
            {
                List<ReferentieItemViewModel> alleItems = ReferentieBoomBouwer.LaadItems(m_Provider, this);
                ReferentieItems = new ObservableCollectionEx<ReferentieItemViewModel>(alleItems);
            }
        }

        internal void SelecteerGeenReferentie()
        {
            // Only meaningful on the root, the one node whose m_HuidigGeselecteerdObject is set.
            if (m_HuidigGeselecteerdObject != null)
                m_HuidigGeselecteerdObject.IsSelected = false;
        }

        /// <summary>
        /// Both outputs are null when nothing matches. The loop does not stop at a hit, so the last
        /// matching child decides the result.
        /// </summary>
        public void ZoekReferentie(Referentie dhReferentie, out ReferentieObjectViewModel obj, out ReferentieItemViewModel item)
        {
            obj = null;
            item = null;
            foreach (ReferentieObjectViewModel child in Kinderen)
            {
                ReferentieObjectViewModel obj2 = null;
                ReferentieItemViewModel item2 = null;
                // A target with path length zero matches the child whose own reference also has
                // path length zero; longer targets search depth 1 under each child.
                if (dhReferentie.PadLengte == 0)
                {
                    if (child.m_Referentie.PadLengte == 0)
                    {
                        obj = child;
                        item = child.ZoekReferentieItem(dhReferentie.DhReferentie.ItemId);
                    }
                }
                else if (child.ZoekReferentieRecursief(dhReferentie, out obj2, out item2, 1))
                {
                    obj = obj2;
                    item = item2;
                }
            }
        }



        /// <summary>
        /// A node counts as a step on the path when StartPadGelijk returns exactly p, its depth.
        /// For a target with PadLengte 3, a depth-1 node returning 1 descends, a depth-2 node
        /// returning 2 descends, and a depth-3 node returning 3 is the hit.
        /// </summary>
        private bool ZoekReferentieRecursief(Referentie dhReferentie, out ReferentieObjectViewModel obj, out ReferentieItemViewModel item, int p)
        {
            obj = null;
            item = null;
            bool nietGelijk = false;
            int i = m_Referentie.StartPadGelijk(dhReferentie);
            if (i == p)
            {
                if (i == dhReferentie.PadLengte)
                {
                    obj = this;
                    item = ZoekReferentieItem(dhReferentie.DhReferentie.ItemId);
                }
                else
                {
                    nietGelijk = true;
                }
            }

            // Children are loaded on demand here, so searching opens only the branch along the
            // matching path.
            if (nietGelijk)
            {
                LaadKinderen();
                foreach (ReferentieObjectViewModel child in Kinderen)
                {
                    ReferentieObjectViewModel obj2 = null;
                    ReferentieItemViewModel item2 = null;
                    if (child.ZoekReferentieRecursief(dhReferentie, out obj2, out item2, p + 1))
                    {
                        obj = obj2;
                        item = item2;
                    }
                }
            }

            return (obj != null);
        }
    }
}
