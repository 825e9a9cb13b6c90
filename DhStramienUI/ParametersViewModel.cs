/*
 * Wraps a DhStramienParameters collection for a parameter panel. ZetParameters builds one
 * ParameterViewModel per model parameter, and VoegParameterToe and VerwijderParameter change the
 * model and the wrapper list together. PropertyChanged tells the view to re-read Parameters or
 * VerwijderenMag. mParameters and mStramienParameters must stay in the same order, because removal
 * uses one index for both.
 */
using System;
using System.Linq;
using System.Windows;
using LorsaLin;
using DhStramien;
using System.Collections.ObjectModel;
using System.ComponentModel;


namespace DhStramienUI
{
    /// <summary>
    /// ViewModel voor de gebruikersinterface van parameters
    /// </summary>
    public class ParametersViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Each wrapper receives the value this delegate holds at the moment it is created, so
        /// assign it before ZetParameters or VoegParameterToe; reassigning it later does not reach
        /// existing wrappers.
        /// </summary>
        public ParameterViewModel.ParameterGewijzigdHandler ParameterGewijzigd;
        #region "Eigenschappen"
        /// <summary>
        /// Lijst met parameters
        /// </summary>
        private ObservableCollection<ParameterViewModel> mParameters;
        /// <summary>
        /// Titel van het paneel
        /// </summary>
        private string mTitel;
        /// <summary>
        /// Alle parameters
        /// </summary>
        private DhStramienParameters mStramienParameters;
        /// <summary>
        /// Geselecteerde parameter
        /// </summary>
        private ParameterViewModel? mHuidigeParameter;
        #endregion

        #region "Constructors en destructors"
        /// <summary>
        /// Standaard constructor
        /// </summary>
        public ParametersViewModel()
        {
            mParameters = new ObservableCollection<ParameterViewModel>();
            mStramienParameters = new DhStramienParameters();
            mHuidigeParameter = null;
            mTitel = "Parameters";
        }
        #endregion

        #region "Eigenschappen"
        /// <summary>
        /// Titel
        /// </summary>
        public string Titel
        {
            // The getter appends a colon, so setting "Parameters" reads back as "Parameters:".
            get { return mTitel + ":"; }
            set { mTitel = value;
                OnPropertyChanged("Titel");
            }
        }
        /// <summary>
        /// Lijst met parameters
        /// </summary>
        public ObservableCollection<ParameterViewModel> Parameters
        {
            get
            {
                // Every read returns a new collection sorted by Naam. Its order can differ from
                // mParameters, and adding to or removing from it leaves mParameters unchanged.
                return new ObservableCollection<ParameterViewModel>(mParameters.OrderBy(p => p.Naam));
            }
            set
            {
                // Replaces the list without raising PropertyChanged and without touching
                // mStramienParameters.
                mParameters = value;
            }
        }
        /// <summary>
        /// Zichtbaarheididicator voor de toevoeg knop
        /// </summary>
        public Visibility ToevoegenZichtbaar
        {
            get { return Visibility.Visible; }
        }
        /// <summary>
        /// Zichtbaarheidsindicator voor de verwijder knop
        /// </summary>
        public Visibility VerwijderenZichtbaar
        {
            get { return Visibility.Visible; }
        }
        /// <summary>
        /// Indicator die aangeeft dat de geselecteerde parameter verwijderd mag worden
        /// </summary>
        public bool VerwijderenMag
        {
            get
            {
                if (mHuidigeParameter == null) { return false; }
                // Only a parameter at model index 3 or later may be removed: index 2 gives false,
                // index 3 gives true.
                return (mStramienParameters.IndexOf(mHuidigeParameter.ObjectId) > 2);
            }

        }
        /// <summary>
        /// Geselecteerde parameter
        /// </summary>
        public ParameterViewModel? HuidigeParameter
        {
            get { return mHuidigeParameter; }
            set
            {
                mHuidigeParameter = value;
                // The delete permission depends on the selection, so the view is told to re-read
                // it.
                OnPropertyChanged("VerwijderenMag");
            }
        }

        #endregion

        #region "Methodes"
        /// <summary>
        /// Zet de parameters uit het stramienmodel
        /// </summary>
        public void ZetParameters(DhStramienParameters _StramienParameters)
        {
            mStramienParameters = _StramienParameters;
            // A fresh list in model order is built, which keeps it index-aligned with
            // mStramienParameters.
            mParameters = new ObservableCollection<ParameterViewModel>();
            for (int i = 0; i < mStramienParameters.Count; i++)
            {
                ParameterViewModel lPlaatsingVM = new ParameterViewModel(mStramienParameters[i]);
                lPlaatsingVM.ParameterGewijzigd += ParameterGewijzigd;
                mParameters.Add(lPlaatsingVM);
            }
            OnPropertyChanged("Parameters");
        }
        /// <summary>
        /// Voegt een parameter toe
        /// </summary>
        public void VoegParameterToe()
        {
            // The new parameter is appended to the end of both lists, so both lists keep the same
            // order.
            DhStramienParameter lParameter = new DhStramienParameter("Nieuw", 1000);
            mStramienParameters.Add(lParameter);
            mStramienParameters.WijzigStatus = eWijzigStatus.DhGewijzigd;
            ParameterViewModel lViewModel = new ParameterViewModel(lParameter);
            lViewModel.ParameterGewijzigd += ParameterGewijzigd;
            mParameters.Add(lViewModel);
            OnPropertyChanged("Parameters");
        }
        /// <summary>
        /// Verwijdert een parameter
        /// </summary>
        public void VerwijderParameter()
        {
            // The index is looked up in the model and then used on mParameters too, so both lists
            // must be in the same order. A selected parameter is required; VerwijderenMag is false
            // when none is selected.
            int lId= mStramienParameters.IndexOf(mHuidigeParameter.ObjectId);
            mStramienParameters.RemoveAt(lId);
            mStramienParameters.WijzigStatus = eWijzigStatus.DhGewijzigd;
            mParameters.RemoveAt(lId);
            // The selection is cleared, so VerwijderenMag now reports false until something else
            // is selected.
            mHuidigeParameter = null;
            OnPropertyChanged("Parameters");
            OnPropertyChanged("VerwijderenMag");
        }
        #endregion
       
        #region Implementatie INotifyProperyChanges
                /// <summary>
        /// Implementatie INotifyPropertyChanged
        /// </summary>
        public event PropertyChangedEventHandler? PropertyChanged;

        /// <summary>
        /// Implementatie INotifyPropertyChanged
        /// </summary>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
