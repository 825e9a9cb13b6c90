using JalviRix.ViewModel;

namespace JalviRix.BouwModel
{
    /// <summary>
    /// Opbouw is het geheel aan stappen en situaties om uiteindelijk object tot een geheel te kunnen bouwen.
    /// </summary>
    public class Opbouw : VullenViewModelBase
    {
        /// <summary>
        /// Has no members.
        /// </summary>
        public Opbouw()
        {

        }
    }
}
