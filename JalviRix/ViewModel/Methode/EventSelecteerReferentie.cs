/*
 * Carries a chosen ReferentieItemViewModel as a message and publishes it through UIMessenger.
 */
using JalviRix.ViewModel.Events;

namespace JalviRix.ViewModel.Methode
{
    public class EventSelecteerReferentie : VullenEvent
    {
        public ReferentieItemViewModel Item { get; set; }

        public void Send()
        {
            UIMessenger.Send(this);
        }
    }

}
