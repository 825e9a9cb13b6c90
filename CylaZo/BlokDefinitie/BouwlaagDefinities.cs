/*
 * Keeps an ordered list of storeys (Bouwlaag) and keeps their heights consistent. When one
 * storey's floor top, free height or floor thickness changes, the handler recomputes neighbouring
 * values as text expressions simplified by ExpressieVersimpelaar, which can cascade upward storey
 * by storey. Storeys are added at the top or bottom with generated names and derived heights, and
 * BepaalBouwlaag maps a vertical position back to a storey Index. Storey handlers are attached
 * when a collection is assigned, copied or grows, and every storey change is re-raised on this
 * object.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Collections.Generic;
using CylaZo.WoningInstantie;

namespace CylaZo.BlokDefinitie
{
    public class BouwlaagDefinities : INotifyPropertyChanged
    {
        private int mMaaiveldTovPeil;

        public int MaaiveldTovPeil
        {
            get { return mMaaiveldTovPeil; }
            set { var oldValue = MaaiveldTovPeil; mMaaiveldTovPeil = value; if (oldValue != MaaiveldTovPeil) OnPropertyChanged("MaaiveldTovPeil"); }
        }

        private ObservableCollection<Bouwlaag> mBouwlagen;

        public ObservableCollection<Bouwlaag> Bouwlagen
        {
            get { return mBouwlagen; }
            set
            {
                var oldValue = Bouwlagen;
                mBouwlagen = value;
                // Only a different collection instance rewires handlers. The new value must be
                // non-null because it is subscribed to directly. Its existing items get notifiers
                // here, since CollectionChanged only reports later additions.
                if (!ReferenceEquals(oldValue, Bouwlagen))
                {
                    if (oldValue != null) { oldValue.CollectionChanged -= Bouwlagen_CollectionChanged; }
                    Bouwlagen.CollectionChanged += Bouwlagen_CollectionChanged;
                    AttachBouwlaagNotifiers(Bouwlagen);
                    OnPropertyChanged("Bouwlagen");             
                }
            }
        }

        public BouwlaagDefinities()
        {
        }

        public BouwlaagDefinities(int maaiveldTovPeil, IEnumerable<Bouwlaag> bouwlagen)
        {
            // Fields are set directly, so this constructor raises no PropertyChanged and attaches
            // no collection or storey handlers; Copy does that wiring separately for its result.
            mMaaiveldTovPeil = maaiveldTovPeil;
            mBouwlagen = new ObservableCollection<Bouwlaag>(bouwlagen);
        }

        /// <summary>
        /// Needs at least one storey, because Last() throws on an empty list. N is the lowest
        /// number not already used as the "Ne verdieping" part of a name.
        /// </summary>
        public void VoegBouwlaagToeBoven()
        {
            var nieuweVerdieping = 1;
            while (Bouwlagen.Any(bouwlaag => bouwlaag.Naam == nieuweVerdieping + "e verdieping" || (bouwlaag.Naam ?? "").EndsWith(". " + nieuweVerdieping + "e verdieping")))
            {
                nieuweVerdieping++;
            }

            // The new storey copies the top storey's floor thickness and free-height expressions.
            // Its floor top is the top storey's floor top plus free height plus that thickness,
            // built as one text expression for ExpressieVersimpelaar.
            var vloerdikte = Bouwlagen.Last().VloerDikte;
            var nieuwIndex = Bouwlagen.Last().Index + 1;
            // Format 00;-0 pads non-negative indexes to two digits and writes negatives with a
            // plain minus. Index 3 with 1e and 2e verdieping already taken gives "03. 3e
            // verdieping"; index -1 gives "-1".
            var naam = string.Format("{0:00;-0}. {1}e verdieping", nieuwIndex, nieuweVerdieping);
            var nieuwBouwlaag = new Bouwlaag(naam, nieuwIndex,ExpressieVersimpelaar.Versimpel(Bouwlagen.Last().BovenkantVloer + " + " + Bouwlagen.Last().VrijeHoogte + " + " + vloerdikte), Bouwlagen.Last().VrijeHoogte, vloerdikte);
            // Add raises CollectionChanged, which attaches the storey notifier when this
            // collection is wired.
            Bouwlagen.Add(nieuwBouwlaag);
        }

        public void VoegBouwlaagToeOnder(WoningInstantie.WoningInstantie woningInstantie)
        {
            // Requires at least one storey. The new storey goes one Index below the current first.
            // The first basement is named Kelder; once any Kelder exists, the lowest free Niveau
            // -N from 2 upward is used. For example, index 0 gives "-1. Kelder".
            var nieuwIndex = Bouwlagen.First().Index - 1;
            var naam = String.Format("{0:00;-0}. Kelder", nieuwIndex);
            if (Bouwlagen.Any(bouwlaag => bouwlaag.Naam == "Kelder" || (bouwlaag.Naam ?? "").EndsWith(". Kelder")))
            {
                var nieuweVerdieping = 2;
                while (Bouwlagen.Any(bouwlaag => bouwlaag.Naam == "Niveau -" + nieuweVerdieping || (bouwlaag.Naam ?? "").EndsWith(". Niveau -" + nieuweVerdieping)))
                {
                    nieuweVerdieping++;
                }
                naam = string.Format("{0:00;-0}. Niveau -{1}", nieuwIndex, nieuweVerdieping);
            }

            // Unlike adding on top, the floor top here is a number rather than an expression. It
            // is the evaluated first storey's floor top minus its thickness minus its free height,
            // which the new storey also copies. For example, 300 - 30 - 260 = 10, stored via
            // ToString.
            var uitgerekendeFormules = Bouwlagen.First().Eval(woningInstantie);
            // The constructor arguments are evaluated before Insert, so First() still means the
            // old lowest storey; inserting at 0 keeps the list ordered bottom to top.
            Bouwlagen.Insert(0, new Bouwlaag(naam,
                nieuwIndex,(uitgerekendeFormules.BovenkantVloer - uitgerekendeFormules.VloerDikte - uitgerekendeFormules.VrijeHoogte).ToString(), 
                Bouwlagen.First().VrijeHoogte, Bouwlagen.First().VloerDikte));
        }


        internal void AttachBouwlaagNotifiers(IEnumerable<Bouwlaag> bouwlagen)
        {
            foreach (var bouwlaag in bouwlagen)
            {
                bouwlaag.PropertyChanged += bouwlaag_PropertyChanged;
            }
        }

        private Bouwlaag mChangeSource;
        /// <summary>
        /// Neighbours are found by list position. A new floor top resets the lower storey's free
        /// height to fill the gap and moves the upper storey's floor top, whose own event then
        /// repeats this upward. A new free height moves the upper floor top, and a new floor
        /// thickness moves this storey's own floor top. Each event, nested ones included, is
        /// re-raised on this object.
        /// </summary>
        private void bouwlaag_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var laag = sender as Bouwlaag;
            var index = Bouwlagen.IndexOf(laag);
            var volgendeLaag = Bouwlagen.Count > index + 1 ? Bouwlagen[index + 1] : null;
            var vorigeLaag = index > 0 ? Bouwlagen[index - 1] : null;
            if (e.PropertyName == "BovenkantVloer")
            {
                if (vorigeLaag != null)
                {
                    // While the lower storey's free height is rewritten, mChangeSource is
                    // non-null. This makes the VrijeHoogte branch skip pushing a new floor top
                    // back onto this storey, which would otherwise start a loop.
                    mChangeSource = laag;
                    vorigeLaag.VrijeHoogte = ExpressieVersimpelaar.Versimpel((laag.BovenkantVloer + " - (" + laag.VloerDikte + ") - (" + vorigeLaag.BovenkantVloer + ")"));
                }
                if (volgendeLaag != null)
                {
                    volgendeLaag.BovenkantVloer = ExpressieVersimpelaar.Versimpel(laag.BovenkantVloer + " + " + laag.VrijeHoogte + " + " + volgendeLaag.VloerDikte);
                }
                mChangeSource = null;
            }
            else if (e.PropertyName == "VrijeHoogte")
            {
                if (mChangeSource == null && volgendeLaag != null)
                {
                    volgendeLaag.BovenkantVloer = ExpressieVersimpelaar.Versimpel(laag.BovenkantVloer + " + " + laag.VrijeHoogte + " + " + volgendeLaag.VloerDikte);
                }
            }
            else if (e.PropertyName == "VloerDikte" && vorigeLaag != null)
            {
                // Thickening a floor raises its own top. For example, lower top 300, free height
                // 260 and thickness 30 give 300 + 260 + 30. The resulting BovenkantVloer event
                // then carries the change further up.
                laag.BovenkantVloer = ExpressieVersimpelaar.Versimpel(vorigeLaag.BovenkantVloer + " + " + vorigeLaag.VrijeHoogte + " + " + laag.VloerDikte);
            }
            OnPropertyChanged(e.PropertyName);
        }

        private void Bouwlagen_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Reset and Remove carry no NewItems, so there is nothing to attach.
            if (e.NewItems == null)
            {
                return;
            }
            // A Move reports the moved storey in NewItems although it is already subscribed;
            // attaching again would run the handler twice per change.
            if (e.Action != NotifyCollectionChangedAction.Move)
            {
                AttachBouwlaagNotifiers(e.NewItems.OfType<Bouwlaag>());   
            }
        }

        public BouwlaagDefinities Copy()
        {
            // Each storey is copied through Bouwlaag.Copy and the copy gets its own handlers.
            // Subscribers of this object are not carried over, and no events are raised.
            var copy = new BouwlaagDefinities {mMaaiveldTovPeil = MaaiveldTovPeil};
            copy.mBouwlagen = new ObservableCollection<Bouwlaag>(Bouwlagen.Select(bouwlaag => bouwlaag.Copy()));
            copy.AttachBouwlaagNotifiers(copy.mBouwlagen);
            copy.mBouwlagen.CollectionChanged += copy.Bouwlagen_CollectionChanged;
            return copy;
        }

        public int BepaalBouwlaag(double verticalePositie, CylaZo.WoningInstantie.WoningInstantie woningInstantie)
        {
            // A storey matches when the position lies in [floor top - thickness - 2, floor top +
            // free height - 2). With top 300, thickness 30 and free height 260 that is [268, 558).
            // The first match in list order wins, and its Index, not its list position, is
            // returned.
            var bouwlaag = Bouwlagen.FirstOrDefault(laag =>
            {
                var evaluated = laag.Eval(woningInstantie);
                return verticalePositie >= evaluated.BovenkantVloer - evaluated.VloerDikte - 2 &&
                       verticalePositie < evaluated.BovenkantVloer + evaluated.VrijeHoogte - 2;
            });
            // With no match, an empty list gives 0. A position under the lowest floor's underside
            // (lowest by evaluated floor top, without the 2 offset) gives that storey. Anything
            // else gives the highest storey, which also covers gaps between ranges.
            if (bouwlaag == null)
            {
                if (!Bouwlagen.Any())
                {
                    return 0;
                }
                var firstBouwlaag = Bouwlagen.OrderBy(laag => laag.Eval(woningInstantie).BovenkantVloer).First();
                var eval = firstBouwlaag.Eval(woningInstantie);
                if(verticalePositie < eval.BovenkantVloer - eval.VloerDikte)
                {
                    return firstBouwlaag.Index;
                }
                else
                {
                    return Bouwlagen.OrderBy(laag => laag.Eval(woningInstantie).BovenkantVloer).Last().Index;
                }
            }
            return bouwlaag.Index;
        }
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
