/*
 * Wraps an underlying DhDbObject and exposes its name, language-line texts, synonyms, popularity
 * and a map of Items keyed by ItemEigenschap. The name is cached in _Naam and re-read from
 * DhDbObject by Ververs. Setters write through to DhDbObject, mark it DhGewijzigd and raise
 * PropertyChanged. Without a DhDbObject, as for design instances, the getters fall back to _Naam
 * with bracketed placeholder text, and Naam is kept only locally.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using LorsaLin;
using DhObject;
using JalviRix.ObjectenLaag;
using JalviRix.ViewModel.Events;

namespace JalviRix.BouwModel
{
    public class AlgemeenObject :  BasisObject
    {
        protected string _Naam;

        private AlgemeenObject()
        {  
        }

        /// <summary>
        /// When createDictionary is false, Items stays null until a subclass assigns it, and
        /// GeefItem and the name and Guid lookups all dereference Items directly.
        /// </summary>
        protected AlgemeenObject(bool createDictionary)
        {
            ItemsGezet = false;
            // Local construction time, fixed for the object's lifetime.
            GeneratedTime = DateTime.Now;
            if (createDictionary)
            { Items = new ConcurrentDictionary<ItemEigenschap, Item>(); }
        }

        public DateTime GeneratedTime { get; private set; }

        public bool ItemsGezet { get; set; }

        public Guid ObjectId
        {
            // Objects without a backing DhDbObject report Guid.Empty.
            get { return DhDbObject == null ? Guid.Empty : DhDbObject.ObjectId;}
        }


        public IDictionary<ItemEigenschap, Item> Items { get; protected set; }

        internal Item GeefItemViaNaam(string p)
        {
#pragma warning disable HAA0603 // Delegate allocation from a method group
            // Linear scan with culture-aware, case-insensitive comparison; with duplicate names
            // the first one in the dictionary's enumeration order wins.
            return Items.Values.Where(i => i.Naam.Equals(p, StringComparison.CurrentCultureIgnoreCase)).FirstOrDefault();
#pragma warning restore HAA0603 // Delegate allocation from a method group
        }

        internal Item GeefItemViaGuid(Guid guid)
        {
#pragma warning disable HAA0603 // Delegate allocation from a method group
            return Items.Values.Where(i => i.DhItem.ObjectId == guid).FirstOrDefault();
#pragma warning restore HAA0603 // Delegate allocation from a method group
        }

        public Item GeefItem(ItemEigenschap ItemEigenschap)
        {
            Item v;
            // On a miss TryGetValue leaves v null, so absent keys return null rather than
            // throwing.
            Items.TryGetValue(ItemEigenschap, out v);
            return v;
        }

        public Item GeefItemGefilterd(ItemEigenschap itemEigenschap, Func<Item, bool> filter)
        {
            var item = GeefItem(itemEigenschap);
            // The filter runs only on a found item; a missing item returns null without calling
            // it.
            if (item != null && filter(item))
            {
                return item;
            }
            return null;
        }

        public string TaalRegel
        {
            get
            {
                // For example, _Naam "Deur" with no DhDbObject yields "Deur [Taal] [Regel]".
                return DhDbObject == null ? _Naam + " [Taal] [Regel]" : DhDbObject.NaamTaalRegel;
            }
            set
            {
                // Unlike the other setters there is no equality check: each assignment marks the
                // object changed, refreshes _Naam through Ververs and then notifies.
                DhDbObject.NaamTaalRegel = value;
                DhDbObject.WijzigStatus = eWijzigStatus.DhGewijzigd;
                Ververs();
                RaisePropertyChanged("TaalRegel");
            }
        }

        public string Synoniemen
        {
            get
            {
                return DhDbObject == null
                    ? _Naam + " [Synoniemen]"
                    : DhDbObject.Synoniemen;
            }
            set
            {
                // Only a real change is written, announced and flagged, so assigning the same text
                // leaves WijzigStatus alone.
                if (DhDbObject.Synoniemen != value)
                {
                    DhDbObject.Synoniemen = value;
                    // The raised property name is Synoniemen.
                    RaisePropertyChanged("Synoniemen");
                    ZetGewijzigd();
                }
            }
        }

        public string SynoniemenTaalRegel
        {
            get
            {
                return DhDbObject == null
                    ? _Naam + " [Synoniemen] [TaalRegel]"
                    : DhDbObject.SynoniemenTaalRegel;
            }
            set
            {
                if (DhDbObject.SynoniemenTaalRegel != value)
                {
                    DhDbObject.SynoniemenTaalRegel = value;
                    RaisePropertyChanged("SynoniemenTaalRegel");
                    ZetGewijzigd();
                }
            }
        }

        /// <summary>
        /// Sets only the change flag; it raises no event, so callers notify separately.
        /// </summary>
        public void ZetGewijzigd()
        {
            DhDbObject.WijzigStatus = eWijzigStatus.DhGewijzigd;
        }

        public int Populariteit
        {
            get
            {
                return DhDbObject.Populariteit;
            }
            set
            {
                if (DhDbObject.Populariteit != value)
                {
                    DhDbObject.Populariteit = value;
                    RaisePropertyChanged("Populariteit");
                    ZetGewijzigd();
                }
            }
        }

        public override string ToString()
        {
            // For example, "BouwObject Deur", or "BouwObject NULL" without a backing object.
            return DhDbObject != null
                ? GetType().Name + " " + DhDbObject.Naam
                : GetType().Name + " NULL";
        }

        /// <summary>
        /// Het achterliggende DhDbObject met als type DbObject
        /// </summary>
        public DhDbObject DhDbObject { get; protected set; }

        public virtual  bool IsVers()
        {
            // True once a name has been cached, whether set directly or read through Ververs.
            return _Naam != null;
        }

        public override void  Ververs()
        {
            if (DhDbObject != null)
            {
                // Without a DhDbObject the cached name is left as it is, which keeps design names
                // intact.
                _Naam = DhDbObject.Naam;
            }
        }

        public string NaamZonderTaalRegel
        {
            get
            {
                return DhDbObject.NaamZonderTaalRegel;
            }
            set
            {
                // Writes DhDbObject.Naam directly without setting WijzigStatus or _Naam, so Naam
                // keeps returning the cached value until Ververs runs.
                DhDbObject.Naam = value;
            }
        }

        public string Naam
        {
            get
            {
                // Lazily fills the cache on first read when a backing object exists.
                if (DhDbObject != null && _Naam == null)
                {
                    Ververs();
                }
                return _Naam;
            }
            set
            {
                if (_Naam != value)
                {
                    if (DhDbObject != null)
                    {
                        // With a backing object the change goes through ZetNaam, so _Naam ends up
                        // as whatever DhDbObject.Naam returns after assignment.
                        ZetNaam(value);
                    }
                    else
                    {
                        _Naam = value;
                        // Sends the messenger event and then the regular PropertyChanged
                        // notification.
                        AlgemeenObjectPropertyChangedEvent.Send(this, "Naam");
                        RaisePropertyChanged("Naam");
                    }
                }
            }
        }

        public void HerberekenNaam()
        {
            // Re-reads the stored name and writes it straight back, so an unchanged name is still
            // marked DhGewijzigd and raises Naam and DirtyEvent; DhDbObject must be non-null here.
            Ververs();
            var nieuwenaam = Naam;
            ZetNaam(nieuwenaam);
        }

        protected void ZetNaam(string value)
        {
            // All steps run inside the delegate passed to Context.InvokeSyncObjectDocument, so the
            // write, the status flag, the cache refresh and both notifications stay together.
            Context.InvokeSyncObjectDocument(() =>
            {
                DhDbObject.Naam = value;
                DhDbObject.WijzigStatus = eWijzigStatus.DhGewijzigd;
                // Reads back from DhDbObject instead of copying value, so the cache matches what
                // the object holds.
                _Naam = DhDbObject.Naam;
                RaisePropertyChanged("Naam");
                DirtyEvent.Stuur();
            });
        }

        internal virtual Item GeefOfMaak(Item m_Item)
        {
            // The base class cannot create items; BouwObjectInstantie overrides this to create
            // items on demand.
            throw new NotSupportedException();
        }

        public virtual string GeefTypeNaam()
        {
            return GetType().Name;
        }
    }
}
