/*
 * Shows a point value as read-only text. PuntWaarde is the Provider's value as a string when it is
 * a DhGePunt, and empty otherwise; UpdateUI re-notifies it. Its setter ignores input, double-click
 * is not handled and the type cannot be changed.
 */
using DhGeometrie;

namespace JalviRix.ViewModel.Waarde
{
    public class WaardePuntViewModel : WaardeViewModel
    {
        public static WaardePuntViewModel Maak()
        {
            return new WaardePuntViewModel();
        }

        public override void UpdateUI()
        {
            RaisePropertyChanged("PuntWaarde");
        }

        public string PuntWaarde
        {
            get
            {
                var waarde = Provider.GeefWaarde();
                if (waarde is DhGePunt)
                {
                    return waarde.ToString();
                }
                else
                {
                    return "";
                }
            }
            set
            {
            }
        }

        public override bool DubbelKlik(bool voorBereik)
        {
            return false;
        }

        public override bool IsTypeWijzigbaar()
        {
            return false;
        }
    }
}
