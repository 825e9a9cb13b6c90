/*
 * Serves as the common base for the view models. It exposes the shared building model and the
 * context's function switches, and it unregisters from the thread-safe messenger in Cleanup before
 * the base cleanup runs. Menus are built in layers: a subclass supplies its own items through
 * MijnMenuOpties. MenuOpties returns the override provider's options when one is set; otherwise it
 * returns the parent's options followed by the view model's own.
 */
using System.Collections.Generic;
using System.Linq;
using JalviRix.ViewModel.Gedeeld;

namespace JalviRix.ViewModel
{
    public class VullenViewModelBase : GalaSoft.MvvmLight.ViewModelBase, IMenuProvider
    {
        #region constructors
        public VullenViewModelBase()
            : base()
        {
        }
        #endregion constructors


        protected bool m_Cleanup = false;

        protected ObjectenLaag.SyveNexBouwModel DhBouwModel { get { return ObjectenLaag.SyveNexBouwModel.Instantie; } }
        public bool BeheerFunctieActief { get { return Context.BeheerFunctieActief; } }
        public bool DebugFunctieActief { get { return Context.DebugFunctieActief; } }
        public bool ProgrammeurFunctieActief { get { return Context.ProgrammeurFunctieActief; } }
        public bool ProductPaginaActief { get { return Context.ProductPaginaActief; } }

        public override void Cleanup()
        {
            Support.MessengerThreadSafe.Instantie.Unregister(this);
            base.Cleanup();
        }

        #region IMenuProvider implementatie

        /// <summary>
        /// When set, the parent's menu items are listed before this view model's own items.
        /// </summary>
        protected IMenuProvider OuderMenu;
        /// <summary>
        /// Indien gezet overrides de voorgaande klasse
        /// </summary>
        protected IMenuProvider OverrideMenu;
        public IEnumerable<MenuItem> MenuOpties
        {
            get
            {
                if (OverrideMenu != null)
                {
                    return OverrideMenu.MenuOpties;
                }
                
                List<MenuItem> oppervl = MijnMenuOpties();
                if (OuderMenu != null)
                {
                    IEnumerable<MenuItem> onderl = OuderMenu.MenuOpties;
                    // For example, parent [A, B] and own [C] give A, B, C; if either side is null,
                    // the other side is returned unchanged; if both are null, the result is null.
                    return (oppervl == null) ? onderl : (onderl == null) ? oppervl : new List<MenuItem>(onderl).Concat(oppervl);
                }
                else 
                {
                    return oppervl;
                }
            }
        }


        /// <summary>
        /// Moet overridden worden door inherited classes
        /// </summary>
        /// <returns></returns>
        public virtual List<MenuItem> MijnMenuOpties()
        {
            // Returning null means the view model adds no items of its own, so MenuOpties falls
            // back to the parent's options.
            return null;
        }

        public virtual void Ververs()
        {
        }
        #endregion IMenuProvider implementatie
    }
}
