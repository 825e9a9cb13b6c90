/*
 * Holds one result controller for a view and fills it from an instance, then optionally asks the
 * view, through a callback, to fill its other controls.
 */
using System.ComponentModel;

namespace DalleNex
{
    public class AlgemeneEigenschappenViewModel : INotifyPropertyChanged
    {
        public delegate void ControlVullenHandler();
        /// <summary>
        /// Set by the view; if left null, only the result controller is filled.
        /// </summary>
        public ControlVullenHandler ControlVullen;

        private CYMELIA.ResultaatController mResCtrlr;
        public AlgemeneEigenschappenViewModel()
        {
            mResCtrlr = new CYMELIA.ResultaatController();
        }

        public CYMELIA.ResultaatController ResCtrlr
        {
            get { return mResCtrlr; }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        protected virtual void OnPropertyChanged(string propertyName)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public void VulControlMetData(DhObject.DhInstantie m_Schil, bool AlleenResCntrlVullen)
        {
            // The result controller is filled first in every case; the cast null selects the
            // overload taking search-outcome info.
            ResCtrlr.Set(m_Schil, (CYMELIA.ZoekuitkomstInfo)null);

            if (!AlleenResCntrlVullen)
            {
                ControlVullen?.Invoke();
            }
        }
    }
}
