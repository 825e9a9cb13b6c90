/*
 * Wraps stramien measurements for binding in a view. StramienMaatViewModel shows one measurement
 * as text: text that passes the double check is stored as Waarde with the expression cleared, and
 * any other text is kept as Expressie. Each set marks the measurement changed and calls
 * WaardeGewijzigd. StramienMatenViewModel builds a collection of these items from a list and hooks
 * each one to its own WaardeGewijzigd, so that delegate must be assigned before ZetMaten is
 * called.
 */
using LorsaLin;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace DhStramienUI
{
    public class StramienMaatViewModel : INotifyPropertyChanged
    {
        public delegate void WaardeGewijzigdHandler();

        /// <summary>
        /// A public delegate field rather than an event, so the owner can combine handlers into it
        /// with +=.
        /// </summary>
        public WaardeGewijzigdHandler WaardeGewijzigd;

        private DhStramien.DhStramienMaat mMaat;

        public StramienMaatViewModel()
        {
            this.mMaat = new DhStramien.DhStramienMaat();
        }

        public StramienMaatViewModel(DhStramien.DhStramienMaat _Maat)
        {
            this.mMaat = _Maat;
        }

        public string StringWaarde
        {
            get
            {
                // An empty Expressie means a plain number, so Waarde is formatted through
                // DhWaarde; otherwise the expression text is shown.
                if (mMaat.Expressie == "")
                    return DhWaarde.WaardeToString(eItemWaardeType.DhDouble, mMaat.Waarde);
                else
                    return mMaat.Expressie;
            }
            set
            {
                // Text that fails the double check keeps the previous Waarde and only replaces
                // Expressie.
                if (DhWaarde.Check(eItemWaardeType.DhDouble, value).Resultaat)
                {
                    mMaat.Waarde = (double)DhWaarde.WaardeFromString(eItemWaardeType.DhDouble, value);
                    // Clearing the expression makes the getter show the number again.
                    mMaat.Expressie = "";
                }
                else
                {
                    mMaat.Expressie = value;
                }
                this.mMaat.WijzigStatus = eWijzigStatus.DhGewijzigd;
                // Notifies through the delegate only; PropertyChanged is not raised here.
                if (WaardeGewijzigd != null) WaardeGewijzigd();
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }

    public class StramienMatenViewModel : INotifyPropertyChanged
    {
        // ***************************************
        #region Defs
        // ***************************************

        public StramienMaatViewModel.WaardeGewijzigdHandler WaardeGewijzigd;

        private ObservableCollection<StramienMaatViewModel> mMaten;

        // ***************************************
        #endregion
        // ***************************************

        public StramienMatenViewModel()
        {
            this.mMaten = new ObservableCollection<StramienMaatViewModel>();
        }

        public ObservableCollection<StramienMaatViewModel> Maten
        {
            get { return this.mMaten; }
            // Replaces the collection without a change notification.
            set { this.mMaten = value; }
        }

        // Zetten maten in de view
        public void ZetMaten(List<DhStramien.DhStramienMaat> StramienMaten)
        {
            // A fresh collection replaces the old one, so the view only sees it through the
            // notification below.
            this.mMaten = new ObservableCollection<StramienMaatViewModel>();
            for (int i = 0; i < StramienMaten.Count; i++)
            {
                StramienMaatViewModel mat = new StramienMaatViewModel(StramienMaten[i]);
                // Combines the handler current at this moment; assigning WaardeGewijzigd later
                // does not reach items already built, and a null handler leaves them unhooked.
                mat.WaardeGewijzigd += this.WaardeGewijzigd;
                this.Maten.Add(mat);
            }
            this.OnPropertyChanged("Maten");
        }

        // ***************************************
        #region PropertyChanged
        // ***************************************

        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        // ***************************************
        #endregion PropertyChanged
        // ***************************************
    }
}
