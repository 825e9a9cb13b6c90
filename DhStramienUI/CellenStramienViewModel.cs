/*
 * Presents a 3D cell grid to a WPF-style UI and keeps two parallel lists of cell groups in step:
 * the model's own list and an observable list of per-group item view models. Assigning the grid,
 * or changing one of its dimensions, rebuilds the item list and raises change notifications and
 * delegate callbacks so views and dependent view models refresh. Group edits (add, copy, delete,
 * reorder) change both lists and mark the grid as changed. Geometry for the 3D viewer combines the
 * viewer's display settings with the groups whose Afbeelden flag is set.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using LorsaLin;
using DhGeometrie;
using DhStramien;

namespace DhStramienUI
{
    public class CellenStramienViewModel : INotifyPropertyChanged
    {
        private IDhStramienModel mModel;
        private DhStramienObject mStramien;
        private ParametersViewModel mStramienParameters;
        private StramienViewer3DViewModel mStramienViewerVM;
        private PlaatsingOnafhankelijkViewModel mPlaatsingVM;
        private ObservableCollection<CelGroepItemViewModel> mCelGroepen;
        private int mAantalGeselecteerdeCellen;

        public delegate void CelGroepAfbeeldenGewijzigdHandler();
        public delegate void NXGewijzigdHandler();
        public delegate void NYGewijzigdHandler();
        public delegate void NZGewijzigdHandler();

        public NXGewijzigdHandler NXGewijzigd;
        public NYGewijzigdHandler NYGewijzigd;
        public NXGewijzigdHandler NZGewijzigd;

        /// <summary>
        /// Raised whenever any item's own CelGroepAfbeeldenGewijzigd fires, and once after
        /// ZetZichtbaarheid has updated every item.
        /// </summary>
        public CellenStramienViewModel.CelGroepAfbeeldenGewijzigdHandler CelGroepAfbeeldenGewijzigd;

        public CellenStramienViewModel()
        {
            this.mModel = null;
            this.mStramien = new DhStramienObject();
            this.mStramienParameters = null;
            this.mStramienViewerVM = null;
            this.mPlaatsingVM = null;
            // The group list stays null until Stramien or a dimension is set, so methods that walk
            // mCelGroepen need one of those first.
            this.mCelGroepen = null;
            this.mAantalGeselecteerdeCellen = 0;
        }

        public IDhStramienModel Model
        {
            get
            {
                return this.mModel;
            }

            set
            {
                this.mModel = value;
            }
        }

        public DhStramienObject Stramien
        {
            get
            {
                return this.mStramien;
            }

            set
            {
                // StramienParameters must already be assigned, because the parameters are pushed
                // into it further down. The item list is rebuilt before the notifications so
                // bindings fetching CelGroepen get the new collection.
                this.mStramien = value;
                this.MaakCelGroepenLijst();
                this.OnPropertyChanged("Cellen");
                this.OnPropertyChanged("CelGroepen");
                this.OnPropertyChanged("Naam");
                this.OnPropertyChanged("NX");
                this.OnPropertyChanged("NY");
                this.OnPropertyChanged("NZ");
                this.mStramienParameters.ZetParameters(this.mStramien.Parameters);
                this.NXGewijzigd?.Invoke();
                this.NYGewijzigd?.Invoke();
                this.NZGewijzigd?.Invoke();
            }
        }

        public string Naam
        {
            get
            {
                return this.mStramien.Naam;
            }

            set
            {
                // Marks the grid as changed but raises no PropertyChanged for Naam.
                this.mStramien.Naam = value;
                this.mStramien.WijzigStatus = eWijzigStatus.DhGewijzigd;
            }
        }

        public int NX
        {
            get
            {
                // The UI value is one less than the stored one: a stored NX of 5 shows as 4, and
                // entering 4 stores 5 again. NY and NZ follow the same rule.
                return this.mStramien.NX - 1;
            }

            set
            {
                this.mStramien.NX = value + 1;
                this.mStramien.WijzigStatus = eWijzigStatus.DhGewijzigd;
                // Changing a dimension rebuilds the item list from the model, which resets every
                // group's Afbeelden back to true.
                this.MaakCelGroepenLijst();
                this.NXGewijzigd?.Invoke();
                this.OnPropertyChanged("Cellen");
            }
        }

        public int NY
        {
            get
            {
                return this.mStramien.NY - 1;
            }

            set
            {
                this.mStramien.NY = value + 1;
                this.mStramien.WijzigStatus = eWijzigStatus.DhGewijzigd;
                this.MaakCelGroepenLijst();
                this.NYGewijzigd?.Invoke();
                this.OnPropertyChanged("Cellen");
            }
        }

        public int NZ
        {
            get
            {
                return this.mStramien.NZ - 1;
            }

            set
            {
                this.mStramien.NZ = value + 1;
                this.mStramien.WijzigStatus = eWijzigStatus.DhGewijzigd;
                this.MaakCelGroepenLijst();
                this.NZGewijzigd?.Invoke();
                this.OnPropertyChanged("Cellen");
            }
        }

        public ObservableCollection<DhStramienCel> Cellen
        {
            get
            {
                // Builds a fresh snapshot on every read, so adding to or removing from the
                // returned collection does not change the grid; views see new cells only after a
                // "Cellen" notification makes them read it again.
                return new ObservableCollection<DhStramienCel>(this.mStramien.AlleCellen);
            }
        }

        public ObservableCollection<CelGroepItemViewModel> CelGroepen
        {
            get
            {
                // MaakCelGroepenLijst replaces this collection rather than clearing it, so anyone
                // holding the old instance must re-read the property after a "CelGroepen"
                // notification.
                return this.mCelGroepen;
            }
        }

        public ParametersViewModel StramienParameters
        {
            get
            {
                return this.mStramienParameters;
            }

            set
            {
                this.mStramienParameters = value;
            }
        }

        public StramienViewer3DViewModel StramienViewerVM
        {
            get
            {
                return this.mStramienViewerVM;
            }

            set
            {
                this.mStramienViewerVM = value;
            }
        }

        public PlaatsingOnafhankelijkViewModel PlaatsingVM
        {
            get
            {
                return this.mPlaatsingVM;
            }

            set
            {
                this.mPlaatsingVM = value;
            }
        }

        public int AantalGeselecteerdeCellen
        {
            get
            {
                return this.mAantalGeselecteerdeCellen;
            }

            set
            {
                this.mAantalGeselecteerdeCellen = value;
                // Only stores the value and notifies; nothing else in this class reads it.
                OnPropertyChanged("AantalGeselecteerdeCellen");
            }
        }


        #region Events


        private void OnCelGroepAfbeeldenGewijzigd()
        {
            CelGroepAfbeeldenGewijzigd?.Invoke();
        }


        #endregion



        #region Methoden

        public void VerversCellenEnGroepen()
        {
            // Only raises notifications and does not rebuild mCelGroepen, so it refreshes bindings
            // but does not pick up groups added to the model directly.
            this.OnPropertyChanged("Cellen");
            this.OnPropertyChanged("CelGroepen");
        }

        public DhGeGeometrie GeefStramienGeometrie()
        {
            StramienGeometrie3D StramienGeo3D = new StramienGeometrie3D(this.mStramien);
            StramienGeo3D.StramienKleur = this.mStramienViewerVM.StramienKleur;
            StramienGeo3D.StramienTransparantie = this.mStramienViewerVM.StramienTransparantie;
            // Lines are forced on whenever the viewer reports that lines are not possible,
            // regardless of the TekenLijntjes setting.
            StramienGeo3D.TekenLijntjes = this.mStramienViewerVM.TekenLijntjes || !this.mStramienViewerVM.LijntjesZijnMogelijk;
            StramienGeo3D.ToonCelGroepKleuren = this.mStramienViewerVM.ToonCelGroepKleuren;
            StramienGeo3D.KoppelModus = this.mStramienViewerVM.KoppelModus;
            System.Collections.Generic.List<DhStramienCelGroep> voTekenCelGroepen = new System.Collections.Generic.List<DhStramienCelGroep>();
            // Only groups flagged Afbeelden are passed to the drawing, in the order of the item
            // list.
            foreach (CelGroepItemViewModel item in this.mCelGroepen)
            {
                if (item.Afbeelden)
                    voTekenCelGroepen.Add(item.CelGroep);
            }
            StramienGeo3D.TekenOmgeving(voTekenCelGroepen);
            return StramienGeo3D.Container;
        }

        public void ZetZichtbaarheid(bool Aan)
        {
            // Zet alle celgroepen zichtbaar of onzichtbaar.
            foreach (CelGroepItemViewModel item in this.mCelGroepen)
            {
                // The class-level event is raised once after the loop, so a listener redraws a
                // single time for the whole batch.
                item.Afbeelden = Aan;
            }
            CelGroepAfbeeldenGewijzigd?.Invoke();
        }

        public void WijzigCelGroepNaam(DhStramienCelGroep CelGroep)
        {
            foreach (CelGroepItemViewModel item in this.mCelGroepen)
            {
                // Matches by == on the model group and updates only the first match. A group that
                // is not in the list leaves everything unchanged.
                if (item.CelGroep == CelGroep)
                {
                    item.Naam = CelGroep.Naam;
                    break;
                }
            }
        }

        public void VerwijderCelGroep(DhStramienCelGroep CelGroep)
        {
            int lvOudAantal = this.mCelGroepen.Count;
            bool lvGoed = this.mStramien.VerwijderCelGroep(CelGroep);
            this.mStramien.WijzigStatus = eWijzigStatus.DhGewijzigd;
            if (lvGoed == true)
            {
                // After a successful delete in the model, any model groups from position
                // oldCount-1 onward get new item view models appended. With 4 items before and 3
                // groups left, no index satisfies 3 < 3, so nothing is added.
                for (int loIndex = lvOudAantal - 1; loIndex < this.mStramien.CelGroepen.Count; loIndex++)
                {
                    CelGroepItemViewModel loItemVM = this.MaakCelGroepItem(this.mStramien.CelGroepen[loIndex]);
                    this.mCelGroepen.Add(loItemVM);
                }
            }
            int lvIndex = this.IndexOfCelGroep(CelGroep);
            // The item is removed only if the model no longer holds the group. The index is taken
            // before that check from the item list.
            if (!this.mStramien.CelGroepen.Contains(CelGroep))
                this.mCelGroepen.RemoveAt(lvIndex);
            this.OnPropertyChanged("CelGroepen");
        }

        public CelGroepItemViewModel KopieerCelGroep(DhStramienCelGroep CelGroep)
        {
            string lvNaam = this.mStramien.GeefUniekeCelGroepNaam();
            // The copy gets a name the model reports as unique and is appended at the end of both
            // lists, so their positions stay aligned.
            DhStramienCelGroep loCelGroep = CelGroep.Copy() as DhStramienCelGroep;
            loCelGroep.Naam = lvNaam;
            this.mStramien.CelGroepen.Add(loCelGroep);
            this.mStramien.WijzigStatus = eWijzigStatus.DhGewijzigd;
            CelGroepItemViewModel loItemVM = this.MaakCelGroepItem(loCelGroep);
            this.mCelGroepen.Add(loItemVM);
            this.OnPropertyChanged("CelGroepen");
            return loItemVM;
        }

        public void CelGroepNaarBeneden(DhStramienCelGroep CelGroep)
        {
            // Relies on the item list and the model list having the same order: the same index is
            // used to move the entry in both. Example: a group at index 2 of 5 moves to 3 in each
            // list; at index 4 nothing changes and the grid is not marked as changed.
            int lvIndex = this.IndexOfCelGroep(CelGroep);
            CelGroepItemViewModel loCelGroepVM = this.mCelGroepen[lvIndex];
            if (lvIndex < this.mCelGroepen.Count - 1)
            {
                this.mStramien.WijzigStatus = eWijzigStatus.DhGewijzigd;
                this.mCelGroepen.RemoveAt(lvIndex);
                this.mCelGroepen.Insert(lvIndex + 1, loCelGroepVM);
                this.mStramien.CelGroepen.RemoveAt(lvIndex);
                this.mStramien.CelGroepen.Insert(lvIndex + 1, CelGroep);
                this.OnPropertyChanged("CelGroepen");
            }
        }

        public void CelGroepNaarBoven(DhStramienCelGroep CelGroep)
        {
            int lvIndex = this.IndexOfCelGroep(CelGroep);
            CelGroepItemViewModel loCelGroepVM = this.mCelGroepen[lvIndex];
            // Mirror of CelGroepNaarBeneden: index 0 is left in place, any other index swaps with
            // the entry above it in both lists.
            if (lvIndex > 0)
            {
                this.mStramien.WijzigStatus = eWijzigStatus.DhGewijzigd;
                this.mCelGroepen.RemoveAt(lvIndex);
                this.mCelGroepen.Insert(lvIndex - 1, loCelGroepVM);
                this.mStramien.CelGroepen.RemoveAt(lvIndex);
                this.mStramien.CelGroepen.Insert(lvIndex - 1, CelGroep);
                this.OnPropertyChanged("CelGroepen");
            }
        }

        public void ZetCellenGroep(System.Collections.Generic.List<DhStramienCel> Cellen, string Naam)
        {
            // Only updates the model and its change status; no item view model is created here,
            // which VoegCelGroepToe takes care of.
            this.mStramien.ZetCellenGroep(Cellen, Naam);
            this.mStramien.WijzigStatus = eWijzigStatus.DhGewijzigd;
        }

        public CelGroepItemViewModel VoegCelGroepToe(System.Collections.Generic.List<DhStramienCel> Cellen)
        {
            // The unique name serves as the key: the cells are assigned under it and the resulting
            // group is then looked up by that same name to wrap it for the list.
            string lvNaam = this.mStramien.GeefUniekeCelGroepNaam();
            this.ZetCellenGroep(Cellen, lvNaam);
            this.mStramien.WijzigStatus = eWijzigStatus.DhGewijzigd;
            DhStramienCelGroep loCelGroep = this.mStramien.GeefCelGroep(lvNaam);
            CelGroepItemViewModel loItemVM = this.MaakCelGroepItem(loCelGroep);
            this.mCelGroepen.Add(loItemVM);
            this.OnPropertyChanged("CelGroepen");
            return loItemVM;
        }

        private void MaakCelGroepenLijst()
        {
            // Builds a new collection in the model's order, which is the alignment that the
            // reorder methods depend on.
            this.mCelGroepen = new ObservableCollection<CelGroepItemViewModel>();
            foreach (DhStramienCelGroep loCelGroep in this.mStramien.CelGroepen)
            {
                CelGroepItemViewModel loItemVM = this.MaakCelGroepItem(loCelGroep);
                this.mCelGroepen.Add(loItemVM);
            }
            this.OnPropertyChanged("CelGroepen");
        }

        private CelGroepItemViewModel MaakCelGroepItem(DhStramienCelGroep CelGroep)
        {
            CelGroepItemViewModel loItemVM = new CelGroepItemViewModel();
            // Every new item starts visible, and its own change event is forwarded through
            // OnCelGroepAfbeeldenGewijzigd to this class's CelGroepAfbeeldenGewijzigd delegate.
            loItemVM.Afbeelden = true;
            loItemVM.CelGroep = CelGroep;
            loItemVM.CelGroepAfbeeldenGewijzigd += this.OnCelGroepAfbeeldenGewijzigd;
            return loItemVM;
        }

        private int IndexOfCelGroep(DhStramienCelGroep CelGroep)
        {
            // Linear search comparing with == against each item's group; returns -1 when the group
            // is not present.
            for (int Index = 0; Index < this.mCelGroepen.Count; Index++)
            {
                if (this.mCelGroepen[Index].CelGroep == CelGroep)
                {
                    return Index;
                }
            }
            return -1;
        }

        #endregion


        #region De INotifyPropertyChanged interface

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
