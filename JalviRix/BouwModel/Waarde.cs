/*
 * Couples a DhItem with a value object; both are set only through Maak.
 */
using DhObject;

namespace JalviRix.BouwModel
{
    public class Waarde : ViewModel.VullenViewModelBase
    {
        public DhItem DhItem
        {
            get; private set;
        }

        public object DhWaarde
        {
            get; private set;
        }

        public static Waarde Maak(DhItem item, object waarde)
        {
            return new Waarde() { DhItem = item, DhWaarde = waarde };
        }
    }
}
