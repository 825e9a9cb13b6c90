/*
 * Keeps one shared record of where the editing workflow stands (the state, plus the current
 * element type, element and part) and broadcasts every change over the messenger. Each
 * state-changing method first takes a snapshot of the current values, then changes the fields,
 * then calls NotificeerNieuweToestand, which takes a second snapshot and sends both in one
 * MediatorToestandEvent. When the element type changes between two connected states, it is stored
 * in the user settings so that ZetVerbonden can restore it on the next connect. A separate
 * consistency flag has its own change event. A progress helper runs a repeated action while
 * reporting progress on the main view model.
 */
using System;
using System.Linq;
using LorsaLin;
using DhObject;
using DhGeometrie;
using GalaSoft.MvvmLight.Messaging;
using JalviRix.ObjectenLaag;
using JalviRix.ViewModel.Main;
using JalviRix.BouwModel;
using JalviRix.ViewModel.Events;
using JalviRix.Properties;
using System.Linq.Expressions;

namespace JalviRix.ViewModel
{
    /// <summary>
    /// Single holder of the editing state and the current element type, element and part; every
    /// change sends one event carrying the old and new state.
    /// </summary>
    public sealed class VulMediator
    {
        #region Publieke interface
        /// <summary>
        /// Created once by the static initializer; callers reach the shared state through
        /// Instantie.
        /// </summary>
        private static readonly VulMediator m_Instantie = new VulMediator();
        public static VulMediator Instantie
        {
            get { return m_Instantie; }
        }

        /// <summary>
        /// The setters are private, so these three values change only through the public state
        /// methods below, and each change there is followed by an event.
        /// </summary>
        public BouwObject BouwObject { get; private set; }
        public BouwObjectType BouwObjectType { get; private set; }
        public DeelObject DeelObject { get; private set; }

        public MediatorBouwObjectToestandEvent.VulMediatorBouwObjectToestand BouwObjectToestand 
        { 
            get { return m_BouwObjectToestand; }
        }
        public VulMediatorToestand Toestand { get { return m_Toestand; } }

        /// <summary>
        /// Initieel and NietVerbonden are the lowest values; ZetVerbonden and ZetBouwObjectType
        /// depend on that order by comparing with &lt;=. Any unlisted value counts as connected.
        /// </summary>
        public static bool IsVerbondenToestand(VulMediatorToestand toestand)
        {
            switch (toestand)
            {
                case VulMediatorToestand.Initieel:
                case VulMediatorToestand.NietVerbonden:
                    {
                        return false;
                    }
                case VulMediatorToestand.Afgesloten:
                    {
                        return false;
                    }
                case VulMediatorToestand.Zoeken:
                case VulMediatorToestand.NieuwBouwObject:
                case VulMediatorToestand.DeelObjectVullen:
                case VulMediatorToestand.KenmerkenVullen:
                    {
                        return true;
                    }
                default:
                    {
                        return true;
                    }
            }
        }     
        #endregion Publieke interface

        #region Constructor
        /// <summary>
        /// Tracked apart from m_Toestand and announced through its own event type, so a change in
        /// consistency never sends a MediatorToestandEvent.
        /// </summary>
        MediatorBouwObjectToestandEvent.VulMediatorBouwObjectToestand m_BouwObjectToestand;
        VulMediatorToestand m_Toestand;

        public VulMediator()
        {
            m_Toestand = VulMediatorToestand.Initieel;
            m_BouwObjectToestand = MediatorBouwObjectToestandEvent.VulMediatorBouwObjectToestand.Consistent;
        }
        #endregion Constructor

        #region Reageer op events met wijzigen van toestand

        #region hulpfunctie

        /// <summary>
        /// ToestandArgs is a struct (the local is used without new), so the returned value keeps
        /// the field values as they were at the time of the call, even after the fields change
        /// later.
        /// </summary>
        ToestandArgs GeefToestandArgs()
        {
            ToestandArgs args;
            args.Toestand = Toestand;
            args.BouwObjectType = BouwObjectType;
            args.BouwObject = BouwObject;
            args.DeelObject = DeelObject;
            return args;
        }

        /// <summary>
        /// Must be called after the fields have changed, because the new snapshot is taken here and
        /// compared with the old one passed in.
        /// </summary>
        void NotificeerNieuweToestand(ToestandArgs oudeToestand)
        {
            ToestandArgs nieuweToestand = GeefToestandArgs();

            #region Debug
            string s1 = "";
            string s2 = "";
            string s3 = "";
            if (BouwObjectType != null)
            {
                s1 = "Type=" + BouwObjectType.Naam;
            }
            if (BouwObject != null)
            {
                s2 = "BO=" + BouwObject.Naam;
            }
            if (DeelObject != null)
            {
                s3 = "DO=" + DeelObject.Naam;
            }
            Console.WriteLine("Mediator: " + this.Toestand.ToString() + " " + s1 + " " + s2 + " " + s3);
            #endregion
            
            // The timing covers only the broadcast below, not the debug text built above.
            DateTime start = DateTime.Now;
            
            #region Bewaren laatste BOT
            // The last element type is remembered only for a switch between two connected states,
            // so connecting or disconnecting does not overwrite it.
            if (nieuweToestand.BouwObjectType != oudeToestand.BouwObjectType)
            {
                if (oudeToestand.IsVerbondenToestand && nieuweToestand.IsVerbondenToestand)
                {
                    DataVullenSettings.Default.LaatsteBOT = nieuweToestand.BouwObjectType.Naam.ToString();
                }
            }
            #endregion Bewaren laatste BOT

            // The new state comes first and the old state second; receivers get both, so they can
            // react to the transition itself.
            MediatorToestandEvent ev = new MediatorToestandEvent(nieuweToestand, oudeToestand);
            Context.Messenger.Send(ev);
            
            #region Debug
            TimeSpan timeSpan = DateTime.Now - start;
            // Milliseconds is only the millisecond part, so a duration of 1.2 s prints 200.
            Console.WriteLine("Broadcast kost " + timeSpan.Milliseconds.ToString());
            #endregion Debug
        }
        #endregion hulpfunctie

        #region geen actief object

        /// <summary>
        /// Clears all three objects and resets consistency to Consistent without sending a
        /// MediatorBouwObjectToestandEvent; the state event is sent even when the mediator was
        /// already disconnected.
        /// </summary>
        public void ZetNietVerbonden()
        {
            ToestandArgs oudeToestand = GeefToestandArgs();

            BouwObject = null;
            BouwObjectType = null;
            DeelObject = null;
            m_BouwObjectToestand = MediatorBouwObjectToestandEvent.VulMediatorBouwObjectToestand.Consistent;
            m_Toestand = VulMediatorToestand.NietVerbonden;

            NotificeerNieuweToestand(oudeToestand);
        }

        public void ZetVerbonden()
        {
            ToestandArgs oudeToestand = GeefToestandArgs();

            // Only acts from the initial or disconnected state; connecting again while connected
            // does nothing and sends no event.
            if ((int)m_Toestand<=(int)VulMediatorToestand.NietVerbonden)
            {
                string bot = DataVullenSettings.Default.LaatsteBOT;
                // With nothing remembered "Bouwdeel" is used; if no type has that name,
                // BouwObjectType becomes null.
                if (bot == "")
                {
                    bot = "Bouwdeel";
                } 
                // The explicit range variable type makes the query cast every entry to
                // BouwObjectType, so an entry of another type throws; names are compared exactly,
                // with case mattering.
                BouwObjectType = (from BouwObjectType a in SyveNexObjectDocument.Instantie.BouwObjectTypen where a.Naam == bot select a).FirstOrDefault();
                m_Toestand = VulMediatorToestand.Zoeken;
                
                NotificeerNieuweToestand(oudeToestand);
            }
        }
        #endregion geen actief object

        #region Bouwobject gedrag

        /// <summary>
        /// Leaves the element type untouched and does not check that the new element belongs to it;
        /// any previously selected part is cleared.
        /// </summary>
        public void NieuwBouwObject(BouwObject bouwobject)
        {
            ToestandArgs oudeToestand = GeefToestandArgs();

            m_Toestand = VulMediatorToestand.NieuwBouwObject;
            BouwObject = bouwobject;
            DeelObject = null;

            NotificeerNieuweToestand(oudeToestand);
        }

        /// <summary>
        /// Keeps the current element type and element and only adds the part, so listeners can tell
        /// which element the part belongs to.
        /// </summary>
        public void DeelObjectDetails(DeelObject DeelObjectAlgemeen)
        {
            // After closing, part selection is ignored so no state change follows shutdown.
            if (m_Toestand != VulMediatorToestand.Afgesloten)
            {
                ToestandArgs oudeToestand = GeefToestandArgs();

                m_Toestand = VulMediatorToestand.DeelObjectVullen;

                DeelObject = DeelObjectAlgemeen;

                NotificeerNieuweToestand(oudeToestand);
            }
        }


        /// <summary>
        /// Same field changes as NieuwBouwObject; only the state differs, which lets listeners tell
        /// editing of characteristics apart from creating an element.
        /// </summary>
        public void WijzigKenmerken(BouwObject bouwobject)
        {
            ToestandArgs oudeToestand = GeefToestandArgs();

            m_Toestand = VulMediatorToestand.KenmerkenVullen;
            BouwObject = bouwobject;
            DeelObject = null;

            NotificeerNieuweToestand(oudeToestand);
        }


        /// <summary>
        /// A null element is allowed and means searching with only a type; the snapshot is taken
        /// before the early return but is then not used.
        /// </summary>
        public void ZoekBouwObjecten(BouwObjectType bouwobjecttype, BouwObject bouwobject)
        {
            ToestandArgs oudeToestand = GeefToestandArgs();

            if (bouwobject!=null)
            {
                // An element of another type leaves everything unchanged and sends no event.
                if (bouwobject.BouwObjectType != bouwobjecttype)
                {
                    return;
                }
            }
            m_Toestand = VulMediatorToestand.Zoeken;
            BouwObjectType = bouwobjecttype;
            BouwObject = bouwobject;
            DeelObject = null;
            
            NotificeerNieuweToestand(oudeToestand);
        }

        /// <summary>
        /// Unlike ZoekBouwObjecten, this always clears the element and part, and it keeps the
        /// current state value instead of setting one.
        /// </summary>
        public void ZetBouwObjectType(BouwObjectType bouwobjecttype)
        {
            ToestandArgs oudeToestand = GeefToestandArgs();

            BouwObjectType = bouwobjecttype;
            BouwObject = null;
            DeelObject = null;

            // The fields are already changed before this throws, so a caller that catches it sees
            // the new type without an event.
            if ((int)m_Toestand <= (int)VulMediatorToestand.NietVerbonden)
            {
                throw new ArgumentException("Ongeldige toestand voor objecttype wijziging");
            }
            NotificeerNieuweToestand(oudeToestand);
        }
        #endregion Bouwobject gedrag

        #region Sync met gebruikersinterface

        /// <summary>
        /// Takes no snapshot, because it touches only the consistency flag and leaves the element
        /// type, element and part unchanged.
        /// </summary>
        public void ZetBouwObjectToestand(MediatorBouwObjectToestandEvent.VulMediatorBouwObjectToestand toestand)
        {
            MediatorBouwObjectToestandEvent.VulMediatorBouwObjectToestand oudetoestand = m_BouwObjectToestand;
            // Events are only sent on a real change.
            if (oudetoestand != toestand)
            {
                m_BouwObjectToestand = toestand;
                MediatorBouwObjectToestandEvent ev = new MediatorBouwObjectToestandEvent(toestand, oudetoestand);
                Context.Messenger.Send(ev);
            }
        }
        #endregion Sync met gebruikersinterface

        #region Programmaeinde
        /// <summary>
        /// Clears all three objects like ZetNietVerbonden, but it leaves the consistency flag
        /// unchanged.
        /// </summary>
        public void SluitProgramma()
        {
            ToestandArgs oudeToestand = GeefToestandArgs();

            m_Toestand = VulMediatorToestand.Afgesloten;
            BouwObjectType = null;
            BouwObject = null;
            DeelObject = null;

            NotificeerNieuweToestand(oudeToestand);  
        }
        #endregion Programmaeinde

        #endregion Reageer op events

        #region voortgang tonen
        /// <summary>
        /// Null until ZetMainViewModel is called.
        /// </summary>
        MainViewModel m_MainViewModel;
        internal void ZetMainViewModel(MainViewModel mainViewModel)
        {
            m_MainViewModel = mainViewModel;
        }

        /// <summary>
        /// Runs the action aantal times while showing progress; for aantal 4 the bar shows 25, 50,
        /// 75 and 100. With 0 nothing runs and the text is cleared. Requires ZetMainViewModel to
        /// have been called.
        /// </summary>
        public void VoerVoortgangUit(int aantal, string titel, Action<int> aktie)
        {
            m_MainViewModel.LaadWaarde = 0;
            m_MainViewModel.LaadOneindig = false;
            m_MainViewModel.LaadTekst = titel;
            for (int i = 0; i < aantal; i++)
            {
                // Floating-point division keeps fractions, so with aantal 3 the bar shows 33.33,
                // 66.67 and 100 instead of the truncated 33, 66 and 100.
                m_MainViewModel.LaadWaarde = (i + 1) * 100.0 / aantal;
                m_MainViewModel.LaadTekst = titel + ": " + (i + 1).ToString() + "/" + aantal.ToString();
                                
                // The action gets the zero-based index, while the text shown just before it counts
                // from one, so for the first step aktie(0) runs under the text "titel: 1/aantal".
                aktie(i);
            }
            // The bar value is not reset here, so after the last step it stays at 100 until
            // something changes it.
            m_MainViewModel.LaadTekst = null;
            m_MainViewModel.LaadOneindig = false;
        }
        #endregion voortgang tonen
    }
}
