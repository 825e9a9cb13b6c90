/*
 * Holds a building module, a named group of child building pieces that share one Vereist
 * requirement and a visibility flag. The CollectionChanged handler makes this module the Parent of
 * each piece added to Gebouwbrokken and raises PropertyChanged for Gebouwbrokken. Copy rebuilds
 * the module field by field and copies every child with the same lookup lists. GeefUniekeIds
 * handles the children before the module itself.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Diagnostics;
using System.Linq;
using CylaZo.Dependencies;

namespace CylaZo.BlokDefinitie
{
    /// <summary>
    /// A group of building pieces (parts, material pieces and further modules) that is allowed or
    /// not as a whole, through its Vereist.
    /// </summary>
    [DebuggerDisplay("Gebouwmodule: {Naam}")]
    public class Gebouwmodule : Gebouwbrok
    {
        private ObservableCollection<Gebouwbrok> mGebouwbrokken = new ObservableCollection<Gebouwbrok>();
        private string mVereist;
        private bool mZichtbaar = true;

        public ObservableCollection<Gebouwbrok> Gebouwbrokken
        {
            get { return mGebouwbrokken; }
            // The handler is attached to the new collection only when the reference changes, so
            // pieces already in an assigned collection do not get this module as Parent; only
            // pieces added later do.
            set
            {
                var oldValue = Gebouwbrokken;
                mGebouwbrokken = value;
                if (oldValue != Gebouwbrokken)
                {
                    Gebouwbrokken.CollectionChanged += Gebouwbrokken_CollectionChanged;
                    OnPropertyChanged("Gebouwbrokken");
                }
            }
        }

        public string Vereist
        {
            get { return mVereist; }
            set { var oldValue = Vereist; mVereist = value; if (oldValue != Vereist) OnPropertyChanged("Vereist"); }
        }

        public bool Zichtbaar
        {
            get { return mZichtbaar; }
            set { var oldValue = Zichtbaar; mZichtbaar = value; if (oldValue != Zichtbaar) OnPropertyChanged("Zichtbaar"); }
        }

        public Gebouwmodule()
        {
            mGebouwbrokken.CollectionChanged += Gebouwbrokken_CollectionChanged;
        }

        void Gebouwbrokken_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // NewItems is null for removals and resets, so only added or replaced pieces get the
            // parent, and removed pieces keep their old Parent.
            if (e.NewItems != null)
                foreach (var brok in e.NewItems.OfType<Gebouwbrok>())
                    brok.Parent = this;
            OnPropertyChanged("Gebouwbrokken");
        }

        public override Gebouwbrok Copy(IEnumerable<CameraStandpunt> cameraStandpunten = null, IEnumerable<Typologie> typologieen = null, IEnumerable<MateriaalSet> materiaalSets = null, IEnumerable<Bouwlaag> bouwlagen = null)
        {
            // Fields are set directly rather than through the properties, so the copy raises no
            // PropertyChanged while it is built; each dependency is copied into a new set.
            var kopie = new Gebouwmodule
            {
                mNaam = Naam,
                mId = Id,
                mPersistenceId = PersistenceId,
                mUitgeschakeld = Uitgeschakeld,
                mVereist = Vereist,
                mZichtbaar = Zichtbaar,
                mDependencies = new HashSet<PadDependency>(Dependencies.Select(dependency => dependency.Copy())),
            };
            // Children are added through the collection, so the handler sets the copy as their
            // Parent.
            foreach (var brok in Gebouwbrokken)
                kopie.Gebouwbrokken.Add(brok.Copy(cameraStandpunten, typologieen, materiaalSets, bouwlagen));
            return kopie;
        }

        public override void GeefUniekeIds(Woning woning)
        {
            foreach (var brok in Gebouwbrokken)
                brok.GeefUniekeIds(woning);
            base.GeefUniekeIds(woning);
        }

        protected override IEnumerable<PropertyWithDependency> GetPropertiesWithDependencies()
        {
            return new[] { new PropertyWithDependency(Vereist, DependencyType.Vereist) };
        }
    }
}
