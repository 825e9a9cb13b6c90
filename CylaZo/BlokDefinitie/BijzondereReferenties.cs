/*
 * Owns a collection of site references and re-raises changes in it as its own PropertyChanged.
 * Adding, removing or replacing the collection raises "SiteReferenties". A property change on an
 * entry is forwarded with the entry's property name and old and new values when the entry sent
 * PropertyValueChangedEventArgs. Otherwise it is forwarded as a plain "SiteReferenties" change.
 * Copy gives each reference its own copy.
 */
using DhGeometrie;
using CylaZo;
using CylaZo.WoningInstantie;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace CylaZo.BlokDefinitie
{
    public class BijzondereReferenties : INotifyPropertyChanged
    {
        private ObservableCollection<SiteReferentie> mSiteReferenties;
        public  ObservableCollection<SiteReferentie> SiteReferenties
        {
            get { return mSiteReferenties; }
            // The old collection's SiteReferenties_CollectionChanged is detached before the new
            // one is wired, so a replaced collection no longer raises "SiteReferenties" through
            // that handler.
            set
            {
                var oldValue = SiteReferenties;
                mSiteReferenties = value;
                if (oldValue != SiteReferenties)
                {
                    if (oldValue != null)
                    {
                        oldValue.CollectionChanged -= SiteReferenties_CollectionChanged;
                    }
                    SiteReferenties.CollectionChanged += SiteReferenties_CollectionChanged;
                    AttachHandlers(SiteReferenties, "SiteReferenties");
                    OnPropertyChanged("SiteReferenties");
                }
            }
        }

        /// <summary>
        /// Hooks every element already present, and adds a collection handler that hooks later
        /// elements, but only for the Add action; other actions attach nothing.
        /// </summary>
        private void AttachHandlers<T>(ObservableCollection<T> collection, string owner) where T : INotifyPropertyChanged
        {
            collection.CollectionChanged += (o, e) =>
            {
                if (e.Action == NotifyCollectionChangedAction.Add)
                {
                    foreach (var elem in e.NewItems.OfType<T>())
                    {
                        elem.PropertyChanged += ReportUpdate(owner);
                    }
                }
            };
            foreach (var elem in collection)
            {
                elem.PropertyChanged += ReportUpdate(owner);
            }
        }

        /// <summary>
        /// When an entry's Naam goes from "A" to "B", it sends
        /// PropertyValueChangedEventArgs("Naam", "A", "B"), which is re-raised with the same name
        /// and values. A change to its IsTekstOptie arrives as plain args and is re-raised as
        /// source.
        /// </summary>
        private PropertyChangedEventHandler ReportUpdate(string source)
        {
            return (o, e) =>
            {
                if (e is PropertyValueChangedEventArgs)
                {
                    var concrete = e as PropertyValueChangedEventArgs;
                    OnPropertyChanged(e.PropertyName, concrete.OldValue, concrete.NewValue);
                }
                else
                {
                    OnPropertyChanged(source);
                }
            };
        }

        /// <summary>
        /// Builds a handler that always raises source with the old and new values fixed at
        /// creation, whatever event triggers it.
        /// </summary>
        private PropertyChangedEventHandler ReportUpdate(string source, object oldValue, object newValue)
        {
            return (o, e) => OnPropertyChanged(source, oldValue, newValue);
        }

        public BijzondereReferenties()
        {
            SiteReferenties = new ObservableCollection<SiteReferentie>();
        }

        /// <summary>
        /// Each reference is copied with SiteReferentie.Copy; assigning through the property wires
        /// the change handlers on the new collection.
        /// </summary>
        public BijzondereReferenties Copy(IEnumerable<Gebouwdeel> gebouwdelen)
        {
            return new BijzondereReferenties()
            {
                SiteReferenties = new ObservableCollection<SiteReferentie>(SiteReferenties.Select(referentie => referentie.Copy())),
            };
        }

        private void SiteReferenties_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged("SiteReferenties");
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            var evt = PropertyChanged;
            if (evt != null)
                evt(this, new PropertyChangedEventArgs(propertyName));
        }
        protected virtual void OnPropertyChanged(string propertyName, object oldValue, object newValue)
        {
            var evt = PropertyChanged;
            if (evt != null)
                evt(this, new PropertyValueChangedEventArgs(propertyName, oldValue, newValue));
        }
    }
}
