/*
 * Abstract base for the model objects, derived from the fill view-model base.
 */
using JalviRix.ViewModel;

namespace JalviRix.BouwModel
{
    public abstract class BasisObject : JalviRix.ViewModel.VullenViewModelBase
    {
        protected BasisObject()
        {

        }
    }
}
