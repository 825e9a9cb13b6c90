/*
 * Holds a condition string and an observable list of Gevolg items, and raises a "Gevolgen" change
 * notification when that list is replaced, when its contents change, or when an added item reports
 * a property change. Copy builds an independent clone, and only Conditie is reported as a property
 * with a dependency.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Xml.Serialization;
using System.Diagnostics;
using System.Collections.Specialized;

namespace WoningGenerator
{
    [DebuggerDisplay("Gebouwconstraint: {Naam}")]
    public class Gebouwconstraint : Gebouwbrok
    {
        private string mConditie;
        public string Conditie
        {
            get { return mConditie; }
            set
            {
                // A notification goes out only when the value actually differs, so assigning the
                // same string raises nothing.
                var oldValue = Conditie;
                mConditie = value;
                if (oldValue != Conditie)
                {
                    OnPropertyChanged("Conditie");
                }
            }
        }

        private ObservableCollection<Gevolg> mGevolgen = new ObservableCollection<Gevolg>();

        public Gebouwconstraint()
        {
            // The initial list is subscribed here, and later replacements are subscribed in the
            // Gevolgen setter.
            mGevolgen.CollectionChanged += Gevolgen_CollectionChanged;
        }

        public ObservableCollection<Gevolg> Gevolgen
        {
            get { return mGevolgen; }
            set
            {
                var oldValue = Gevolgen;
                mGevolgen = value;
                if (oldValue != Gevolgen)
                {
                    // The replacement list is subscribed, and its existing items are hooked up,
                    // before listeners are told about the change.
                    Gevolgen.CollectionChanged += Gevolgen_CollectionChanged;
                    AttachNotifiers(Gevolgen);
                    OnPropertyChanged("Gevolgen");
                }
            }
        }

        void Gevolgen_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Only added items get item-level notifiers, but every action, including Remove and
            // Reset, still raises "Gevolgen" below.
            if (e.Action == NotifyCollectionChangedAction.Add)
            {
                AttachNotifiers(e.NewItems.OfType<Gevolg>());
            }
            OnPropertyChanged("Gevolgen");
        }

        private void AttachNotifiers(IEnumerable<Gevolg> gevolgen)
        {
            foreach (var gevolg in gevolgen)
            {
                gevolg.PropertyChanged += gevolg_PropertyChanged;
            }
        }

        void gevolg_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            OnPropertyChanged("Gevolgen");
        }

        public override Gebouwbrok Copy(IEnumerable<CameraStandpunt> cameraStandpunten = null, IEnumerable<Typologie> typologieen = null, IEnumerable<MateriaalSet> materiaalSets = null)
        {

            // Fields are set directly so no notifications fire, while Gevolgen goes through its
            // setter so the copied list and its copied items are wired up.
            return new Gebouwconstraint
            {
                mNaam = Naam,
                mId = Id,
                mConditie = Conditie,
                Gevolgen = new ObservableCollection<Gevolg>(Gevolgen.Select(gevolg => gevolg.Copy())),
                mDependencies = new HashSet<PadDependency>(Dependencies.Select(dependency => dependency.Copy()))
            };
        }

        protected override IEnumerable<PropertyWithDependency> GetPropertiesWithDependencies()
        {
            return new[]
            {
                new PropertyWithDependency(Conditie, true),
            };
        }
    }
}
