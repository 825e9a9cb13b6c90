/*
 * Holds the observable, copyable settings that say which building parts are drawn and which
 * references to neighbouring dwellings apply. Property setters raise PropertyChanged only when the
 * stored value changes. Each class subscribes to its child collections and their items, so a
 * change deep inside surfaces on the parent as a change of the owning property. AfbeeldInformatie
 * forms a tree of groups and leaf entries, while BijzondereReferenties owns two Buurman instances
 * plus site references and re-raises their changes under its own property names.
 * Buurman.UpdateBuurReferenties rebuilds a neighbour's references against a copy of a Woning, and
 * the Copy methods build duplicates bound to a supplied set of building parts and typologies,
 * matched by Id or name.
 */
using Presentation;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using Common.Logging;
using DhDocument;
using FlexCel.Core;
using Tekenen.ExceptionHelper;
using Tekenen;
using Presentation.DependencyGraph;
using Presentation.Utils;

namespace WoningGenerator
{
    /// <summary>
    /// Entry in a tree of drawing settings: a leaf refers to one Gebouwdeel with flags for showing
    /// it and its elevation, while an entry with IsGroep set gathers child entries under GroepNaam.
    /// Any change of a child is re-raised as a "Kinderen" change, so it travels up through each
    /// ancestor whose Kinderen collection holds it.
    /// </summary>
    [DebuggerDisplay("{Gebouwdeel.Naam}: {Tonen} {ToonAanzicht}")]
    public class AfbeeldInformatie : INotifyPropertyChanged
    {
        private Gebouwdeel mGebouwdeel;

        public Gebouwdeel Gebouwdeel
        {
            get { return mGebouwdeel; }
            // Setters follow one pattern: remember the old value, store the new one and raise
            // PropertyChanged only when the two differ under the type's == operator, so assigning
            // the same value is silent.
            set
            {
                Gebouwdeel oldValue = this.Gebouwdeel;
                mGebouwdeel = value;

                if (oldValue != this.Gebouwdeel)
                    OnPropertyChanged("Gebouwdeel");
            }
        }

        private bool mTonen;

        public bool Tonen
        {
            get { return mTonen; }
            set
            {
                bool oldValue = Tonen;
                mTonen = value;

                if (oldValue != Tonen)
                    OnPropertyChanged("Tonen");
            }
        }

        private bool mToonAanzicht;

        public bool ToonAanzicht
        {
            get { return mToonAanzicht; }
            set
            {
                bool oldValue = ToonAanzicht;
                mToonAanzicht = value;

                if (oldValue != ToonAanzicht)
                    OnPropertyChanged("ToonAanzicht");
            }
        }

        private string mPrioriteit;

        public string Prioriteit
        {
            get { return mPrioriteit; }
            set
            {
                string oldValue = Prioriteit;
                mPrioriteit = value;

                // For strings, == compares contents, so assigning an equal but distinct string
                // instance raises nothing.
                if (oldValue != Prioriteit)
                    OnPropertyChanged("Prioriteit");
            }
        }

        private bool mIsGroep;

        public bool IsGroep
        {
            get
            {
                return mIsGroep;
            }
            set
            {
                bool oldValue = IsGroep;
                mIsGroep = value;

                if (oldValue != IsGroep)
                    OnPropertyChanged("IsGroep");
            }
        }

        private string mGroepNaam;

        public string GroepNaam
        {
            get { return mGroepNaam; }
            set
            {
                var oldValue = GroepNaam;
                mGroepNaam = value;

                if (oldValue != GroepNaam)
                    OnPropertyChanged("GroepNaam");
            }
        }

        private ObservableCollection<AfbeeldInformatie> mKinderen;

        public ObservableCollection<AfbeeldInformatie> Kinderen
        {
            get { return mKinderen; }
            // The value must not be null, because the setter subscribes to its CollectionChanged
            // right away. Items already in the new collection get kind_PropertyChanged as well, so
            // a pre-filled list reports its children.
            set
            {
                var oldValue = Kinderen;
                mKinderen = value;

                if (oldValue != Kinderen)
                {
                    mKinderen.CollectionChanged += Kinderen_CollectionChanged;
                    AttachKindHandlers(Kinderen);
                    OnPropertyChanged("Kinderen");
                }
            }
        }

        /// <summary>
        /// Starts with an empty, already subscribed child collection; Gebouwdeel stays null, which
        /// Copy carries over as null.
        /// </summary>
        public AfbeeldInformatie()
        {
            Kinderen = new ObservableCollection<AfbeeldInformatie>();
        }

        /// <summary>
        /// Goes through the setters, but no listener can be subscribed yet during construction, so
        /// the raised events reach no one.
        /// </summary>
        public AfbeeldInformatie(Gebouwdeel gebouwdeel, bool tonen = false, bool toonAanzicht = false)
        {
            Gebouwdeel = gebouwdeel;
            Tonen = tonen;
            ToonAanzicht = toonAanzicht;
            Kinderen = new ObservableCollection<AfbeeldInformatie>();
        }

        /// <summary>
        /// Flattens the tree to its leaves, depth first and in collection order. A group returns
        /// the leaves of its children, while a non-group returns only itself even if it has
        /// children. Example: group A holding leaf B and group G with leaves C and D yields B, C,
        /// D; an empty group yields nothing. SelectMany is lazy, so the result reflects Kinderen at
        /// the time it is enumerated.
        /// </summary>
        public IEnumerable<AfbeeldInformatie> GeefAlleNietGroepen()
        {
            if (IsGroep)
            {
                return Kinderen.SelectMany(kind => kind.IsGroep ? kind.GeefAlleNietGroepen() : new[] { kind });
            }
            else
            {
                return new[] { this };
            }
        }

        /// <summary>
        /// Keeps item subscriptions in step with the collection: removed children lose the handler
        /// and added ones gain it, so a removed child stops reporting to this parent. Every
        /// structural change is itself reported as a "Kinderen" change.
        /// </summary>
        private void Kinderen_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (var kind in e.OldItems.OfType<AfbeeldInformatie>())
                {
                    kind.PropertyChanged -= kind_PropertyChanged;
                }
            }

            if (e.NewItems != null)
            {
                AttachKindHandlers(e.NewItems.OfType<AfbeeldInformatie>());
            }

            OnPropertyChanged("Kinderen");
        }

        private void AttachKindHandlers(IEnumerable<AfbeeldInformatie> kinderen)
        {
            foreach (var kind in kinderen)
            {
                kind.PropertyChanged += kind_PropertyChanged;
            }
        }

        /// <summary>
        /// Any property change of a child, including its own "Kinderen" notification, becomes a
        /// "Kinderen" change here; the original property name is not passed on.
        /// </summary>
        private void kind_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            OnPropertyChanged("Kinderen");
        }

        /// <summary>
        /// Deep copy whose Gebouwdeel is looked up by Id in gebouwdelen, so the copy points at the
        /// supplied objects; First throws InvalidOperationException when no Id matches. Backing
        /// fields are written directly so no events fire, while Kinderen goes through its setter so
        /// the recursively copied children are subscribed.
        /// </summary>
        public AfbeeldInformatie Copy(IEnumerable<Gebouwdeel> gebouwdelen)
        {
            return new AfbeeldInformatie
            {
                mIsGroep = IsGroep,
                mGroepNaam = GroepNaam,
                mGebouwdeel = Gebouwdeel == null ? null : gebouwdelen.First(gebouwdeel => gebouwdeel.Id == Gebouwdeel.Id),
                Kinderen = new ObservableCollection<AfbeeldInformatie>(Kinderen.Select(kind => kind.Copy(gebouwdelen))),
                mPrioriteit = Prioriteit,
                mTonen = Tonen,
                mToonAanzicht = ToonAanzicht
            };
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The delegate is read into a local once, so an unsubscribe between the null check and the
        /// call cannot leave it null.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    /// <summary>
    /// References of a dwelling: site references plus a left and a right neighbour. Changes inside
    /// them are re-raised here either under the owning property name or, when the inner event
    /// carries old and new values, with those values and the inner property name.
    /// </summary>
    public class BijzondereReferenties : INotifyPropertyChanged
    {
        private ObservableCollection<SiteReferentie> mSiteReferenties;
        private Buurman mLinkerBuur;
        private Buurman mRechterBuur;

        public ObservableCollection<SiteReferentie> SiteReferenties
        {
            get { return mSiteReferenties; }
            set
            {
                var oldValue = SiteReferenties;
                mSiteReferenties = value;

                if (oldValue != SiteReferenties)
                {
                    AttachHandlers(SiteReferenties, "SiteReferenties");
                    OnPropertyChanged("SiteReferenties");
                }
            }
        }

        public Buurman LinkerBuur
        {
            get { return mLinkerBuur; }
            set
            {
                var oldValue = LinkerBuur;
                mLinkerBuur = value;

                // The value must not be null, since the forwarding handler is attached to it
                // directly whenever the value changes.
                if (oldValue != LinkerBuur)
                {
                    LinkerBuur.PropertyChanged += ReportUpdate("LinkerBuur");
                    OnPropertyChanged("LinkerBuur");
                }
            }
        }

        public Buurman RechterBuur
        {
            get { return mRechterBuur; }
            set
            {
                var oldValue = RechterBuur;
                mRechterBuur = value;

                if (oldValue != RechterBuur)
                {
                    RechterBuur.PropertyChanged += ReportUpdate("RechterBuur");
                    OnPropertyChanged("RechterBuur");
                }
            }
        }

        /// <summary>
        /// Subscribes ReportUpdate(owner) to every item already present and, through
        /// CollectionChanged, to items that arrive in an Add notification; other actions attach
        /// nothing.
        /// </summary>
        private void AttachHandlers<T>(ObservableCollection<T> collection, string owner) where T : INotifyPropertyChanged
        {
            collection.CollectionChanged += (o, e) =>
            {
                if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
                {
                    foreach (var item in e.NewItems.OfType<T>())
                    {
                        item.PropertyChanged += ReportUpdate(owner);
                    }
                }
            };

            foreach (var item in collection)
            {
                item.PropertyChanged += ReportUpdate(owner);
            }
        }

        /// <summary>
        /// Builds a forwarding handler for one source name. An inner PropertyValueChangedEventArgs
        /// is passed on with its own property name and values; any other event becomes a plain
        /// change of the source, e.g. a plain "Referenties" change from the left Buurman arrives
        /// here as "LinkerBuur".
        /// </summary>
        private PropertyChangedEventHandler ReportUpdate(string source)
        {
            return (o, e) =>
            {
                if (e is PropertyValueChangedEventArgs)
                {
                    var eOudNieuw = e as PropertyValueChangedEventArgs;
                    OnPropertyChanged(e.PropertyName, eOudNieuw.OldValue, eOudNieuw.NewValue);
                }
                else
                {
                    OnPropertyChanged(source);
                }
            };
        }

        /// <summary>
        /// Ignores the incoming event and always reports the source with the old and new values
        /// captured when the handler was made.
        /// </summary>
        private PropertyChangedEventHandler ReportUpdate(string source, object oldValue, object newValue)
        {
            return (o, e) =>
            {
                OnPropertyChanged(source, oldValue, newValue);
            };
        }

        /// <summary>
        /// Each assignment goes through a setter, so both neighbours and the empty site list are
        /// subscribed from the start.
        /// </summary>
        public BijzondereReferenties()
        {
            LinkerBuur = new Buurman();
            RechterBuur = new Buurman();
            SiteReferenties = new ObservableCollection<SiteReferentie>();
        }

        /// <summary>
        /// Both neighbours are refreshed against the same dwelling; each works on its own copy of
        /// it.
        /// </summary>
        public void UpdateBuurReferenties(Woning woning)
        {
            LinkerBuur.UpdateBuurReferenties(woning);
            RechterBuur.UpdateBuurReferenties(woning);
        }

        /// <summary>
        /// Site references are copied and assigned through the setter, which subscribes them. The
        /// neighbours are stored in the backing fields with the forwarding handler attached by
        /// hand, so no change is raised for them while the copy is built.
        /// </summary>
        public BijzondereReferenties Copy(IEnumerable<Gebouwdeel> gebouwdelen, IEnumerable<Typologie> typologieen)
        {
            var kopie = new BijzondereReferenties();

            kopie.SiteReferenties = new ObservableCollection<SiteReferentie>(SiteReferenties.Select(referentie => referentie.Copy()));

            kopie.mLinkerBuur = LinkerBuur.Copy(gebouwdelen, typologieen);
            kopie.mLinkerBuur.PropertyChanged += kopie.ReportUpdate("LinkerBuur");
            kopie.mRechterBuur = RechterBuur.Copy(gebouwdelen, typologieen);
            kopie.mRechterBuur.PropertyChanged += kopie.ReportUpdate("RechterBuur");

            return kopie;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Raises PropertyValueChangedEventArgs so ReportUpdate on a parent can pass on the old and
        /// new values.
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName, object oldValue, object newValue)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyValueChangedEventArgs(propertyName, oldValue, newValue));
        }
    }

    /// <summary>
    /// One neighbouring dwelling: its typology, references pairing building parts with a chosen
    /// option, and site references. A property change of any subscribed item is raised as a change
    /// of its collection's property.
    /// </summary>
    public class Buurman : INotifyPropertyChanged
    {
        private ObservableCollection<BuurReferentie> mReferenties;

        public ObservableCollection<BuurReferentie> Referenties
        {
            get { return mReferenties; }
            // AttachHandlers subscribes both Referenties and SiteReferenties each time it runs,
            // not only the collection being set.
            set
            {
                var oldValue = Referenties;
                mReferenties = value;

                if (oldValue != Referenties)
                {
                    AttachHandlers();
                    OnPropertyChanged("Referenties");
                }
            }
        }

        private ObservableCollection<SiteReferentie> mSiteReferenties;

        public ObservableCollection<SiteReferentie> SiteReferenties
        {
            get { return mSiteReferenties; }
            set
            {
                var oldValue = SiteReferenties;
                mSiteReferenties = value;

                if (oldValue != SiteReferenties)
                {
                    AttachHandlers();
                    OnPropertyChanged("SiteReferenties");
                }
            }
        }

        private Typologie mTypologie;

        public Typologie Typologie
        {
            get { return mTypologie; }
            set
            {
                Typologie oldValue = Typologie;
                mTypologie = value;

                if (oldValue != Typologie)
                    OnPropertyChanged("Typologie");
            }
        }

        /// <summary>
        /// Fills the backing fields directly and subscribes once, so construction raises nothing.
        /// </summary>
        public Buurman()
        {
            mReferenties = new ObservableCollection<BuurReferentie>();
            mSiteReferenties = new ObservableCollection<SiteReferentie>();
            AttachHandlers();
        }

        public Buurman(IEnumerable<BuurReferentie> referenties, IEnumerable<SiteReferentie> siteReferenties)
        {
            mReferenties = new ObservableCollection<BuurReferentie>(referenties);
            mSiteReferenties = new ObservableCollection<SiteReferentie>(siteReferenties);
            AttachHandlers();
        }

        /// <summary>
        /// Both collections must be non-null. Items present now get a handler raising the owning
        /// collection's name, and items added later get one through CollectionChanged on Add.
        /// </summary>
        private void AttachHandlers()
        {
            Referenties.CollectionChanged += (o, e) =>
            {
                if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
                {
                    foreach (var item in e.NewItems.OfType<BuurReferentie>())
                    {
                        item.PropertyChanged += (o1, e1) => { OnPropertyChanged("Referenties"); };
                    }
                }
            };

            SiteReferenties.CollectionChanged += (o, e) =>
            {
                if (e.Action == System.Collections.Specialized.NotifyCollectionChangedAction.Add)
                {
                    foreach (var item in e.NewItems.OfType<SiteReferentie>())
                    {
                        item.PropertyChanged += (o1, e1) => { OnPropertyChanged("SiteReferenties"); };
                    }
                }
            };

            foreach (var item in Referenties)
            {
                item.PropertyChanged += (o, e) => { OnPropertyChanged("Referenties"); };
            }

            foreach (var item in SiteReferenties)
            {
                item.PropertyChanged += (o, e) => { OnPropertyChanged("SiteReferenties"); };
            }
        }

        /// <summary>
        /// Runs three passes over this object: typology, site references, then building-part
        /// references. Each pass edits the live collections, so listeners receive a series of
        /// change events rather than one.
        /// </summary>
        public void UpdateBuurReferenties(Woning woning)
        {
            //Via deze kopie wordt geprobeerd te bepalen welke opties er kiesbaar zijn voor het gebouwdeel.
            var buurWoning = woning.Copy();

            // A typology the copy no longer offers is replaced by its first one, or by null when
            // it offers none.
            if (!buurWoning.Typologieen.Contains(Typologie))
                Typologie = buurWoning.Typologieen.FirstOrDefault();

            // Iterates a snapshot because entries are removed from SiteReferenties inside the
            // loop. Kept entries get a new list of the copy's choices and keep the choice with the
            // same Value, else the first one; ActieveKeuze is read without a null check, so each
            // kept entry needs one.
            foreach (var siteReferentie in SiteReferenties.ToList())
            {
                var match = buurWoning.BijzondereReferenties.SiteReferenties.FirstOrDefault(siteRef => siteRef.Naam == siteReferentie.Naam);
                if (match == null)
                {
                    SiteReferenties.Remove(siteReferentie);
                }
                else
                {
                    siteReferentie.Keuzes = new ObservableCollection<StringWrapper>(match.Keuzes);
                    siteReferentie.ActieveKeuze = match.Keuzes.FirstOrDefault(keuze => keuze.Value == siteReferentie.ActieveKeuze.Value) ?? match.Keuzes.FirstOrDefault();
                }
            }
            // Adds site references the copy has but this neighbour lacks, skipping numeric and
            // text options; a name that already exists is never added twice.
            foreach (var siteReferentie in buurWoning.BijzondereReferenties.SiteReferenties.Where(siteRef => !siteRef.IsNumeriekeOptie && !siteRef.IsTekstOptie))
            {
                {
                    var match = SiteReferenties.FirstOrDefault(siteRef => siteRef.Naam == siteReferentie.Naam);
                    if (match != null)
                    {
                        var keuzeOptie = siteReferentie.Keuzes.FirstOrDefault(keuze => keuze.Value == match.ActieveKeuze.Value);
                        if (keuzeOptie != null)
                        {
                            if (!SiteReferenties.Any(nieuweReferentie => nieuweReferentie.Naam == siteReferentie.Naam))
                            {
                                SiteReferenties.Insert(SiteReferenties.Where(bestaandeReferentie => String.Compare(bestaandeReferentie.Naam, siteReferentie.Naam) == -1).Count(), siteReferentie.Copy());
                            }
                            siteReferentie.ActieveKeuze = keuzeOptie;
                            continue;
                        }
                    }
                }
                if (!SiteReferenties.Any(nieuweReferentie => nieuweReferentie.Naam == siteReferentie.Naam))
                {
                    // The insert index is the count of names sorting before the new one, which
                    // keeps a name-sorted list sorted: with "A" and "C" present, "B" goes to index
                    // 1.
                    SiteReferenties.Insert(SiteReferenties.Where(bestaandeReferentie => String.Compare(bestaandeReferentie.Naam, siteReferentie.Naam) == -1).Count(), siteReferentie.Copy());
                }
            }

            // Old references are set aside so their choices can be reapplied once the list is
            // rebuilt from scratch; Clear raises a single Reset notification.
            var oudeReferenties = Referenties.ToList();

            Referenties.Clear();
            // Building parts of the copy are visited in the order produced by its DependencyGraph,
            // and only Gebouwdeel entries are considered.
            foreach (var afbeeldInformatie in buurWoning.DependencyGraph.Sort(buurWoning.AlleGebouwbrokken).OfType<Gebouwdeel>())
            {
                {
                    // An earlier reference is matched by Gebouwdeel name, then its choice by
                    // option name.
                    var referentie = oudeReferenties.FirstOrDefault(buurRef => buurRef.Gebouwdeel.Naam == afbeeldInformatie.Naam);
                    if (referentie != null)
                    {
                        var optie = afbeeldInformatie.Opties.FirstOrDefault(o => o.Naam == referentie.Keuze.Naam);
                        if (optie != null)
                        {
                            // Or(_ => false, b => b) turns the IsToegestaan result into a bool,
                            // counting its other branch as not allowed. A disallowed earlier
                            // choice is replaced by the first allowed option, or kept when none is
                            // allowed.
                            if (!buurWoning.IsToegestaan(optie).Or(_ => false, b => b))
                            {
                                optie = afbeeldInformatie.Opties.FirstOrDefault(_optie => buurWoning.IsToegestaan(_optie).Or(_ => false, b => b)) ?? optie;
                            }

                            // References are unique per Gebouwdeel Id and inserted at their
                            // name-sorted position, counted as for site references.
                            if (!Referenties.Any(nieuweReferentie => nieuweReferentie.Gebouwdeel.Id == afbeeldInformatie.Id))
                            {
                                Referenties.Insert(Referenties.Where(bestaandeReferentie => String.Compare(bestaandeReferentie.Gebouwdeel.Naam, afbeeldInformatie.Naam) == -1).Count(), new BuurReferentie(afbeeldInformatie, optie));
                            }
                            // The choice is written into the copy's building part before later
                            // parts are visited, so an IsToegestaan check on a later part that
                            // reads it sees this choice.
                            afbeeldInformatie.ActieveOptie = optie;
                            continue;
                        }
                    }
                }
                // Without a usable earlier choice, the first allowed option is taken; a building
                // part with no allowed option gets no reference.
                if (afbeeldInformatie.Opties.Where(optie => buurWoning.IsToegestaan(optie).Or(_ => false, b => b)).Any())
                {
                    var optie = afbeeldInformatie.Opties.First(_optie => buurWoning.IsToegestaan(_optie).Or(_ => false, b => b));

                    if (!Referenties.Any(nieuweReferentie => nieuweReferentie.Gebouwdeel.Id == afbeeldInformatie.Id))
                    {
                        Referenties.Insert(Referenties.Where(bestaandeReferentie => String.Compare(bestaandeReferentie.Gebouwdeel.Naam, afbeeldInformatie.Naam) == -1).Count(), new BuurReferentie(afbeeldInformatie, optie));
                    }
                    afbeeldInformatie.ActieveOptie = optie;
                }
            }
        }

        /// <summary>
        /// Typology is matched by name in typologieen, falling back to its first entry when this
        /// neighbour has none; First throws InvalidOperationException when no name matches.
        /// Reference copies that come back null are left out, and the new collections are
        /// subscribed through AttachHandlers because writing the backing fields bypasses the
        /// setters.
        /// </summary>
        public Buurman Copy(IEnumerable<Gebouwdeel> gebouwdelen, IEnumerable<Typologie> typologieen)
        {
            var kopie = new Buurman();

            kopie.mTypologie = Typologie == null ? typologieen.FirstOrDefault() : typologieen.First(typologie => typologie.Naam == Typologie.Naam);

            kopie.mReferenties = new ObservableCollection<BuurReferentie>(Referenties.Select(referentie => referentie.Copy(gebouwdelen)).Where(referentie => referentie != null));
            kopie.mSiteReferenties = new ObservableCollection<SiteReferentie>(SiteReferenties.Select(referentie => referentie.Copy()).Where(referentie => referentie != null));
            kopie.AttachHandlers();

            return kopie;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(propertyName));
        }

        protected virtual void OnPropertyChanged(string propertyName, object oldValue, object newValue)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
                handler(this, new PropertyValueChangedEventArgs(propertyName, oldValue, newValue));
        }
    }
}
