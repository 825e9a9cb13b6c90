/*
 * Keeps the storeys of a building in a list ordered from lowest to highest, together with the
 * ground level, and keeps their heights consistent. When a storey's floor top, clear height or
 * floor thickness changes, bouwlaag_PropertyChanged adjusts the storeys directly below and above
 * by list position, which can cascade up the list, and then re-raises the property name on this
 * object. Storeys get that handler through AttachBouwlaagNotifiers, called from the Bouwlagen
 * setter, from CollectionChanged for added items and from Copy. VoegBouwlaagToeBoven and
 * VoegBouwlaagToeOnder derive a new storey from the top or bottom one, and BepaalBouwlaag maps a
 * height to a storey index.
 */
using DhGeometrie;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;

namespace WoningGenerator
{
    public class BouwlaagDefinities : INotifyPropertyChanged
    {
        public BouwlaagDefinities() { }

        public BouwlaagDefinities(int maaiveldTovPeil, IEnumerable<Bouwlaag> bouwlagen)
        {
            mMaaiveldTovPeil = maaiveldTovPeil;
            mBouwlagen = new ObservableCollection<Bouwlaag>(bouwlagen);
        }

        private int mMaaiveldTovPeil;
        public int MaaiveldTovPeil
        {
            get { return mMaaiveldTovPeil; }
            set { var v = MaaiveldTovPeil; mMaaiveldTovPeil = value; if (v != MaaiveldTovPeil) OnPropertyChanged("MaaiveldTovPeil"); }
        }

        private ObservableCollection<Bouwlaag> mBouwlagen;
        public ObservableCollection<Bouwlaag> Bouwlagen
        {
            get { return mBouwlagen; }
            set
            {
                // Only a different collection reference counts as a change; then the old
                // collection is unhooked, the new one hooked and each storey in it subscribed. The
                // old value is null on the first assignment.
                var v = Bouwlagen;
                mBouwlagen = value;
                if (v != Bouwlagen)
                {
                    if (v != null) v.CollectionChanged -= Bouwlagen_CollectionChanged;
                    Bouwlagen.CollectionChanged += Bouwlagen_CollectionChanged;
                    AttachBouwlaagNotifiers(Bouwlagen);

                    OnPropertyChanged("Bouwlagen");
                }
            }
        }

        /// <summary>
        /// Needs at least one storey, since Last throws on an empty list. The name takes the lowest
        /// free number from 1: with "1e verdieping" and "2e verdieping" present it becomes "3e
        /// verdieping".
        /// </summary>
        public void VoegBouwlaagToeBoven()
        {
            int nieuweVerdieping = 1;
            while (Bouwlagen.Any(bouwlaag => bouwlaag.Naam == nieuweVerdieping.ToString() + "e verdieping")) nieuweVerdieping++;

            // The arguments below are evaluated before Add, so Last is still the old top storey.
            // With top 2900, clear height 2600 and thickness 300 the new storey gets top 2900 +
            // 2600 + 300 = 5800 and the old Index + 1; adding it raises CollectionChanged, which
            // subscribes it.
            var vloerdikte = Bouwlagen.Last().VloerDikte;
            Bouwlagen.Add(new Bouwlaag(naam: nieuweVerdieping.ToString() + "e verdieping",
                                       index: Bouwlagen.Last().Index + 1,
                                       bovenkantVloer: Bouwlagen.Last().BovenkantVloer + Bouwlagen.Last().VrijeHoogte + vloerdikte,
                                       vrijeHoogte: Bouwlagen.Last().VrijeHoogte,
                                       vloerDikte: vloerdikte));
        }

        /// <summary>
        /// Uses "Kelder" first; once that exists it picks the lowest free "Niveau -N" from 2
        /// upward, so with "Kelder" and "Niveau -2" present the name is "Niveau -3".
        /// </summary>
        public void VoegBouwlaagToeOnder()
        {
            var naam = "Kelder";
            if (Bouwlagen.Any(bouwlaag => bouwlaag.Naam == naam))
            {
                int nieuweVerdieping = 2;
                while (Bouwlagen.Any(bouwlaag => bouwlaag.Naam == "Niveau -" + nieuweVerdieping.ToString())) nieuweVerdieping++;
                naam = "Niveau -" + nieuweVerdieping.ToString();
            }

            // First is evaluated before the insert, so it is still the old bottom storey. With its
            // top 0, thickness 300 and clear height 2600 the new storey's top is 0 - 300 - 2600 =
            // -2900, with Index one lower.
            Bouwlagen.Insert(0, new Bouwlaag(naam: naam,
                                             index: Bouwlagen.First().Index - 1,
                                             bovenkantVloer: Bouwlagen.First().BovenkantVloer - Bouwlagen.First().VloerDikte - Bouwlagen.First().VrijeHoogte,
                                             vrijeHoogte: Bouwlagen.First().VrijeHoogte,
                                             vloerDikte: Bouwlagen.First().VloerDikte));
        }

        /// <summary>
        /// Calling this twice for the same storey adds the handler twice, so it runs twice for each
        /// change.
        /// </summary>
        internal void AttachBouwlaagNotifiers(IEnumerable<Bouwlaag> bouwlagen)
        {
            foreach (var bouwlaag in bouwlagen) bouwlaag.PropertyChanged += bouwlaag_PropertyChanged;
        }

        /// <summary>
        /// Set while a floor move adjusts the lower storey's VrijeHoogte, so the resulting
        /// VrijeHoogte event does not write back to the moved storey. It is cleared again after
        /// that write, also when the height did not change and no event came.
        /// </summary>
        Bouwlaag mChangeSource;
        /// <summary>
        /// Neighbours are found by position in the list, not by Index: vorige is the storey below,
        /// volgende the one above.
        /// </summary>
        void bouwlaag_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var bouwlaag = sender as Bouwlaag;
            // A storey not in the list gives i = -1, so vorige is null and volgende is the first
            // storey.
            var i = Bouwlagen.IndexOf(bouwlaag);
            var volgende = Bouwlagen.Count > i + 1 ? Bouwlagen[i + 1] : null;
            var vorige = i > 0 ? Bouwlagen[i - 1] : null;

            if (e.PropertyName == "BovenkantVloer")
            {
                if (vorige != null)
                {
                    mChangeSource = bouwlaag;
                    // The storey below fills the gap up to this floor: top 5800, thickness 300 and
                    // a lower top of 2900 give it clear height 2600.
                    vorige.VrijeHoogte = bouwlaag.BovenkantVloer - bouwlaag.VloerDikte - vorige.BovenkantVloer;
                    mChangeSource = null;
                }
                if (volgende != null)
                {
                    // Moving the storey above raises its own BovenkantVloer event, which runs this
                    // handler again one level up, so every higher storey shifts in turn.
                    volgende.BovenkantVloer = bouwlaag.BovenkantVloer + bouwlaag.VrijeHoogte + volgende.VloerDikte;
                }
            }
            else if (e.PropertyName == "VrijeHoogte")
            {
                if (volgende != null)
                {
                    // Skipped while a floor move is resizing this storey, so the moved storey
                    // keeps the top it was just given.
                    if (mChangeSource == null) 
                        volgende.BovenkantVloer = bouwlaag.BovenkantVloer + bouwlaag.VrijeHoogte + volgende.VloerDikte;
                }
            }
            else if (e.PropertyName == "VloerDikte")
            {
                // Recomputes this storey's top from the one below, which raises BovenkantVloer and
                // moves the storeys above; the following clear-height write to the lower storey
                // gives its old value, so it raises nothing. The bottom storey has no vorige and
                // does not move.
                if (vorige != null)
                    bouwlaag.BovenkantVloer = vorige.BovenkantVloer + vorige.VrijeHoogte + bouwlaag.VloerDikte;
            }

            // Raised after the neighbour updates, so the nested events of other storeys reach
            // listeners first; the name alone does not tell which storey changed.
            OnPropertyChanged(e.PropertyName);
        }

        void Bouwlagen_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Actions without new items, such as Remove or Reset, have a null NewItems and are
            // ignored.
            if (e.NewItems == null) return;

            // A Move lists the moved storey as new although it is already subscribed, so
            // subscribing it again would run its handler twice.
            if (e.Action != NotifyCollectionChangedAction.Move)
                this.AttachBouwlaagNotifiers(e.NewItems.OfType<Bouwlaag>());
        }

        /// <summary>
        /// Each storey is copied with Bouwlaag.Copy and the fields are set directly, so building
        /// the copy raises no events on it.
        /// </summary>
        public BouwlaagDefinities Copy()
        {
            var result = new BouwlaagDefinities { mMaaiveldTovPeil = MaaiveldTovPeil };
            result.mBouwlagen = new ObservableCollection<Bouwlaag>(Bouwlagen.Select(bouwlaag => bouwlaag.Copy()));
            // The storeys and the copy's collection are subscribed, so storeys added to the copy
            // get their notifiers too.
            result.AttachBouwlaagNotifiers(result.mBouwlagen);
            result.mBouwlagen.CollectionChanged += result.Bouwlagen_CollectionChanged;

            return result;
        }

        public int BepaalBouwlaag(double verticalePositie)
        {
            // A storey matches when the position lies from the underside of its floor (top minus
            // thickness) up to just under top plus clear height, less the point tolerance; the
            // first match in list order wins.
            var bouwlaag = Bouwlagen.FirstOrDefault(laag => verticalePositie >= laag.BovenkantVloer - laag.VloerDikte
                                                               && verticalePositie < (laag.BovenkantVloer + laag.VrijeHoogte - DhGePunt.PuntTolerantie));
            if (bouwlaag == null)
            {
                // Without a match the index is estimated: 5000 gives round(5800 / 2900) = 2, and
                // -3000 gives round(3800 / 2900) = 1, times sign -1, so -1. Math.Round rounds
                // halves to even, so a quotient of 0.5 gives 0.
                return (int)System.Math.Round((System.Math.Abs(verticalePositie) + 800) / 2900) * System.Math.Sign(verticalePositie);
            }
            return bouwlaag.Index;
        }

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
