/*
 * Holds one display entry for a building part, or a named group of such entries, as a tree that
 * raises change notifications. A change to any child's property, or to the child collection
 * itself, is reported upward as a "Kinderen" change, so a listener on the root hears about edits
 * anywhere below it. GeefAlleNietGroepen flattens a group into copies of its leaf entries and
 * joins each group's priority text onto each leaf's priority with an AND expression. Copy and
 * GeefGebouwdelen make those copies point at the same Gebouwdeel objects as the originals.
 * IsGelijkAan compares two trees by value, matching building parts by name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;

namespace CylaZo.BlokDefinitie
{
    [DebuggerDisplay("{Gebouwdeel.Naam}: {Tonen} {ToonAanzicht}")]
    public class AfbeeldInformatie : INotifyPropertyChanged
    {
        private Gebouwdeel mGebouwdeel;
        private bool mTonen;
        private bool mToonAanzicht;
        private string mPrioriteit;
        private bool mIsGroep;
        private string mGroepNaam;
        private ObservableCollection<AfbeeldInformatie> mKinderen;

        public Gebouwdeel Gebouwdeel
        {
            get { return mGebouwdeel; }
            // Each setter raises PropertyChanged only when the stored value actually differs; for
            // strings, != compares content, not reference.
            set
            {
                var oldValue = Gebouwdeel;
                mGebouwdeel = value;
                if (oldValue != Gebouwdeel) OnPropertyChanged("Gebouwdeel");
            }
        }
        public bool Tonen
        {
            get { return mTonen; }
            set
            {
                var oldValue = Tonen;
                mTonen = value;
                if (oldValue != Tonen) OnPropertyChanged("Tonen");
            }
        }
        public bool ToonAanzicht
        {
            get { return mToonAanzicht; }
            set
            {
                var oldValue = ToonAanzicht;
                mToonAanzicht = value;
                if (oldValue != ToonAanzicht) OnPropertyChanged("ToonAanzicht");
            }
        }
        public string Prioriteit
        {
            get { return mPrioriteit; }
            set
            {
                var oldValue = Prioriteit;
                mPrioriteit = value;
                if (oldValue != Prioriteit) OnPropertyChanged("Prioriteit");
            }
        }
        public bool IsGroep
        {
            get { return mIsGroep; }
            set
            {
                var oldValue = IsGroep;
                mIsGroep = value;
                if (oldValue != IsGroep) OnPropertyChanged("IsGroep");
            }
        }
        public string GroepNaam
        {
            get { return mGroepNaam; }
            set
            {
                var oldValue = GroepNaam;
                mGroepNaam = value;
                if (oldValue != GroepNaam) OnPropertyChanged("GroepNaam");
            }
        }

        /// <summary>
        /// The setter subscribes to the new collection's CollectionChanged and hooks every child
        /// already in it, so later edits to those children bubble up as "Kinderen".
        /// </summary>
        public ObservableCollection<AfbeeldInformatie> Kinderen
        {
            get { return mKinderen; }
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

        public event PropertyChangedEventHandler PropertyChanged;

        public AfbeeldInformatie()
        {
            Kinderen = new ObservableCollection<AfbeeldInformatie>();
        }

        /// <summary>
        /// Properties are set through their setters, but no listener can be attached yet, so the
        /// events raised here reach nobody.
        /// </summary>
        public AfbeeldInformatie(Gebouwdeel gebouwdeel, bool tonen = false, bool toonAanzicht = false)
        {
            Gebouwdeel = gebouwdeel;
            Tonen = tonen;
            ToonAanzicht = toonAanzicht;
            Kinderen = new ObservableCollection<AfbeeldInformatie>();
        }

        /// <summary>
        /// Only leaves are returned, each with the priorities of every enclosing group joined on.
        /// For example, outer group "A" holds group "B", which holds leaf "C": B is copied with
        /// "(A) AND (B)", then C with "((A) AND (B)) AND (C)". A leaf with an empty priority simply
        /// takes the group's text.
        /// </summary>
        public IEnumerable<AfbeeldInformatie> GeefAlleNietGroepen()
        {
            if (IsGroep)
            {
                return Kinderen.SelectMany(kind =>
                {
                    if (!kind.IsGroep)
                    {
                        return new[] { VoegPrioriteitToe(kind, Prioriteit) };
                    }
                    else
                    {
                        return VoegPrioriteitToe(kind, Prioriteit).GeefAlleNietGroepen();
                    }
                });
            }
            else
            {
                // A non-group asked directly is returned as itself, not as a copy, and keeps its
                // own priority.
                return new[] { this };
            }
        }

        /// <summary>
        /// Works on a copy so the child in the tree keeps its own priority. Passing the Gebouwdelen
        /// of the child and its descendants makes the copy keep those same references.
        /// </summary>
        private AfbeeldInformatie VoegPrioriteitToe(AfbeeldInformatie kind, string prioriteit)
        {
            var nietGroep = kind.Copy(GeefGebouwdelen(kind).ToList());
            if (String.IsNullOrEmpty(kind.Prioriteit))
            {
                nietGroep.Prioriteit = prioriteit;
            }
            else
            {
                nietGroep.Prioriteit = String.Format("({0}) AND ({1})", prioriteit, kind.Prioriteit);
            }
            return nietGroep;
        }

        private static IEnumerable<Gebouwdeel> GeefGebouwdelen(AfbeeldInformatie info)
        {
            // Returns the node's own Gebouwdeel (skipped when null) followed by those of all its
            // descendants, depth-first. Copy uses this list to find the original parts by Id.
            return new[] { info.Gebouwdeel }.Where(gebouwdeel => gebouwdeel != null)
                .Concat(info.Kinderen.SelectMany(kind => GeefGebouwdelen(kind)));
        }

        /// <summary>
        /// Removed children are unhooked and added ones hooked before the notification, so a child
        /// that has left the list no longer triggers "Kinderen" here.
        /// </summary>
        private void Kinderen_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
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
        /// Any property of a child is reported only as "Kinderen". Because each child does the same
        /// for its own children, a change deep in the tree climbs one level at a time.
        /// </summary>
        private void kind_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged("Kinderen");
        }

        /// <summary>
        /// Deep copy. Fields are set directly, so no events fire. Kinderen goes through the setter
        /// so the copy hooks its own children. The Gebouwdeel is looked up by Id in gebouwdelen and
        /// becomes null when no entry matches.
        /// </summary>
        public AfbeeldInformatie Copy(IEnumerable<Gebouwdeel> gebouwdelen)
        {
            return new AfbeeldInformatie()
            {
                mIsGroep = IsGroep,
                mGroepNaam = GroepNaam,
                mGebouwdeel = (Gebouwdeel == null) ? null : gebouwdelen.FirstOrDefault(gebouwdeel => gebouwdeel.Id == Gebouwdeel.Id),
                Kinderen = new ObservableCollection<AfbeeldInformatie>(Kinderen.Select(kind => kind.Copy(gebouwdelen))),
                mPrioriteit = Prioriteit,
                mTonen = Tonen,
                mToonAanzicht = ToonAanzicht,
            };
        }

        /// <summary>
        /// Compares building parts by Naam rather than by reference, and compares children in
        /// order. The Count check is needed because Zip stops at the shorter list, which would let
        /// a tree with extra children pass.
        /// </summary>
        public bool IsGelijkAan(AfbeeldInformatie info)
        {
            return ZijnGelijk(Gebouwdeel == null ? null : Gebouwdeel.Naam, info.Gebouwdeel == null ? null : info.Gebouwdeel.Naam)
                && Tonen == info.Tonen
                && ToonAanzicht == info.ToonAanzicht
                && ZijnGelijk(Prioriteit, info.Prioriteit)
                && IsGroep == info.IsGroep
                && ZijnGelijk(GroepNaam, info.GroepNaam)

                && Kinderen.Count == info.Kinderen.Count
                && Kinderen.Zip(info.Kinderen, (a, b) => a.IsGelijkAan(b)).All(x => x)
                ;
        }

        /// <summary>
        /// Null-safe equality: two nulls are equal; otherwise the first value's Equals decides.
        /// </summary>
        private bool ZijnGelijk(object o1, object o2)
        {
            if (o1 == null)
            {
                return o2 == null;
            }
            else
            {
                return o1.Equals(o2);
            }
        }

        protected virtual void OnPropertyChanged( string propertyName)
        {
            // The delegate is copied to a local first, so a handler removed between the null check
            // and the call cannot cause a null invocation.
            var propertyChanged = PropertyChanged;
            if (propertyChanged != null)
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
