using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using CylaZo.Dependencies;
using CylaZo.Serializatie;

namespace CylaZo.BlokDefinitie
{
    /// <summary>
    /// What the house definition holds beside 130's model: the element list with its cost lines,
    /// the option sets per kind, the highest building-piece id handed out, and whether typology
    /// overrides hold on every level or only on the top level. A house definition is stored as
    /// versioned YAML (DhYamlDeserializer.Deserialize&lt;Woning&gt;).
    /// </summary>
    public partial class Woning : VersionedData
    {
        /// <summary>
        /// Raised when a building piece changed in a way that the choices made on it must be
        /// checked again.
        /// </summary>
        public event Action<Gebouwbrok> UpdateActieveOptiesNodig;

        // Every definition starts with the RAL colour set (130's constructor); the code base holds no RAL colours, so it is empty.
        static Woning() { mRALKleuren = new MateriaalSet { Naam = "RAL" }; }

        private DependencyGraphWrapper mKeuzes;

        /// <summary>
        /// The choices of the definition itself (130's editor reads and checks them here; 073 keeps
        /// a house's choices in its WoningInstantie).
        /// </summary>
        private DependencyGraphWrapper Keuzes => mKeuzes ?? (mKeuzes = new DependencyGraphWrapper(0, this));

        private Either<string, object> Eval(string expressie, Gebouwbrok gebouwbrok, GebouwdeelOptie optie = null, bool isVereist = false, HashSet<string> geschiedenis = null)
            => Keuzes.Eval(expressie, gebouwbrok, optie, isVereist, geschiedenis);

        private bool mTypologieOverridesOpAlleNiveaus;
        private int mHoogsteGebouwbrokId;
        private ElementenLijst mElementenLijst = new ElementenLijst();
        private ObservableDictionary<OptieSetType, OptieSetCollectie> mOptieSetCollecties = new ObservableDictionary<OptieSetType, OptieSetCollectie>();

        public bool TypologieOverridesOpAlleNiveaus
        {
            get { return mTypologieOverridesOpAlleNiveaus; }
            set { var oud = TypologieOverridesOpAlleNiveaus; mTypologieOverridesOpAlleNiveaus = value; if (oud != TypologieOverridesOpAlleNiveaus) OnPropertyChanged("TypologieOverridesOpAlleNiveaus"); }
        }

        public int HoogsteGebouwbrokId
        {
            get { return mHoogsteGebouwbrokId; }
            set { var oud = HoogsteGebouwbrokId; mHoogsteGebouwbrokId = value; if (oud != HoogsteGebouwbrokId) OnPropertyChanged("HoogsteGebouwbrokId"); }
        }

        public ElementenLijst ElementenLijst
        {
            get { return mElementenLijst; }
            set { var oud = ElementenLijst; mElementenLijst = value; if (oud != ElementenLijst) OnPropertyChanged("ElementenLijst"); }
        }

        public ObservableDictionary<OptieSetType, OptieSetCollectie> OptieSetCollecties
        {
            get { return mOptieSetCollecties; }
            set { var oud = OptieSetCollecties; mOptieSetCollecties = value; if (oud != OptieSetCollecties) OnPropertyChanged("OptieSetCollecties"); }
        }

        /// <summary>
        /// The block definition whose grid this house stands on (its constructor hands itself on); stored apart as XML.
        /// </summary>
        [System.Runtime.Serialization.IgnoreDataMember]
        public BlokDefinitie Stramien { get; set; }

        /// <summary>
        /// The absolute path of a building piece, e.g. "\Woning\Gevel".
        /// </summary>
        public string GeefGebouwbrokPad(Gebouwbrok gebouwbrok)
        {
            return "\\" + string.Join("\\", gebouwbrok.GeefPad());
        }

        /// <summary>
        /// The typology that counts for a piece under the given parent: typology overrides hold
        /// on the top level only, unless TypologieOverridesOpAlleNiveaus; below it the standard
        /// typology counts.
        /// </summary>
        public Typologie GeefTypologieOverride(Typologie typologie, Gebouwbrok parent)
        {
            if (TypologieOverridesOpAlleNiveaus || parent == null)
                return typologie;
            return Typologieen.FirstOrDefault(t => t.IsStandaard) ?? typologie;
        }

        public void Sanitize(string woningPad, BtwOverrides btwOverrides, bool editMode = false)
        {
            WoningSanitizer.Sanitize(this, woningPad, btwOverrides, editMode);
            // 130's setters built the dependency graph while the pieces were still being read: it is built anew from the sanitized pieces.
            mDependencyGraph = null;
            mKeuzes = null;
        }

        /// <summary>
        /// Adds (or removes) a favourite for each module, by its path; the list stays sorted.
        /// </summary>
        public void UpdateFavorieten(IEnumerable<Gebouwmodule> modules, NotifyCollectionChangedAction actie)
        {
            foreach (var module in modules)
            {
                var favoriet = new Favoriet(module.GeefPad());
                if (actie == NotifyCollectionChangedAction.Add && !Favorieten.Contains(favoriet))
                    Favorieten.Add(favoriet);
                else if (actie == NotifyCollectionChangedAction.Remove)
                    Favorieten.Remove(favoriet);
            }
            SorteerFavorieten();
        }

        public void SorteerFavorieten()
        {
            Favorieten = new ObservableCollection<Favoriet>(Favorieten.OrderBy(favoriet => favoriet));
        }

        /// <summary>
        /// Groups keep only pieces of this definition; a group left empty goes.
        /// </summary>
        public void SanitizeGebouwdeelGroepen()
        {
            var alle = new HashSet<Gebouwbrok>(AlleGebouwbrokken);
            foreach (var groep in GebouwdeelGroepen.ToList())
            {
                foreach (var brok in groep.Gebouwbrokken.Where(brok => !alle.Contains(brok)).ToList())
                    groep.Gebouwbrokken.Remove(brok);
                if (!groep.Gebouwbrokken.Any())
                    GebouwdeelGroepen.Remove(groep);
            }
        }

        public void UpdateReferenties(List<string> oudPad, string nieuweNaam, bool isSiteReferentie)
        {
            new GebouwbrokHernoemer(this).UpdateReferenties(oudPad, nieuweNaam, isSiteReferentie, false);
        }

        private void Gebouwbrokken_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            mAllegebouwbrokkenCache = null;
            if (e.NewItems != null)
                AttachNotifier(e.NewItems.OfType<Gebouwbrok>());
            OnPropertyChanged("Gebouwbrokken");
        }

        private void gebouwbrok_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateActieveOptiesNodig?.Invoke(sender as Gebouwbrok);
            OnPropertyChanged("Gebouwbrokken");
        }

        private void Opties_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged("Gebouwbrokken");
        }

        private void MateriaalOpties_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            OnPropertyChanged("Gebouwbrokken");
        }

        private void CameraStandpunten_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
                AttachCameraNotifiers(e.NewItems.OfType<CameraStandpunt>());
            OnPropertyChanged("CameraStandpunten");
        }

        private void MateriaalSets_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
                AttachMateriaalSetNotifiers(e.NewItems.OfType<MateriaalSet>());
            OnPropertyChanged("MateriaalSets");
        }

        private void KostenHoofdstukken_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
                AttachKostenHoofdstukNotifiers(e.NewItems.OfType<KostenRegelHoofdstuk>());
            OnPropertyChanged("KostenHoofdstukken");
        }

        private void GebouwdeelGroepen_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.NewItems != null)
                AttachGroepNotifiers(e.NewItems.OfType<GebouwdeelGroep>());
            OnPropertyChanged("GebouwdeelGroepen");
        }

        private void gebouwdeelGroep_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged("GebouwdeelGroepen");
        }
    }
}
