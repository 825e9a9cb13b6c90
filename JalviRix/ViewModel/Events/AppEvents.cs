/*
 * Defines the message classes that view-model code and the UI exchange over the application's
 * MvvmLight messenger. They cover dialog and file-picker requests, user questions, log lines,
 * mediator state changes and property changes. Many derive from VullenEvent, whose UIMessenger
 * simply returns Context.Messenger, so sending through either reaches the same recipients, which
 * register per message class. Static Stuur or Send helpers build an instance, fill its fields and
 * send it at once. Action fields such as Callback carry the answer back from whichever handler
 * receives the message to the code that sent it.
 */
using System;
using System.Collections.Generic;
using TorleVel;
using JalviRix.BouwModel;
using static JalviRix.BouwModel.Item;
using System.Windows;
using JalviRix.ViewModel.Waarde;

namespace JalviRix.ViewModel.Events
{
    /// <summary>
    /// Has no send helper and does not derive from VullenEvent, so the sender fills DataContext,
    /// Titel and the parameterless BeheerActie itself before sending.
    /// </summary>
    public class BeheerDialoogEvent
    {
        public object DataContext;
        public string Titel;
        public Action BeheerActie;
    }

    /// <summary>
    /// Carries no fields, so the message class alone is the signal to recipients registered for it.
    /// </summary>
    public class BouwObjectMatrixItemToegevoegdEvent
    {
    }

    public class ControleerKnijpfilterEvent : VullenEvent
    {
    }

    /// <summary>
    /// Asks the UI to show a multi-file picker; the chosen paths arrive through Callback.
    /// </summary>
    public class SelectFilesEvent : VullenEvent
    {
        public string Extensie { get; set; }
        public string Directory { get; set; }
        public Action<List<string>> Callback { get; set; }
        public string Titel { get; set; }

        /// <summary>
        /// Fills only directory, extension and callback and sends immediately, so Titel reaches the
        /// handler as null.
        /// </summary>
        public static void Stuur(string directory, string extensie, Action<List<string>> callback)
        {
            var lEvent = new SelectFilesEvent();

            lEvent.Directory = directory;
            lEvent.Extensie = extensie;
            lEvent.Callback = callback;

            Context.Messenger.Send(lEvent);
        }
    }

    public class GebruikerVraagEvent : VullenEvent
    {
        public string Bericht;
        public string Titel;
        public MessageBoxButton Buttons;
        public Action<MessageBoxResult> Callback;

        /// <summary>
        /// The UI shows the question and reports the pressed button through the callback.
        /// </summary>
        public static void Stuur(string bericht, string titel, MessageBoxButton buttons, Action<MessageBoxResult> resultaat)
        {
            var gvr= new GebruikerVraagEvent();
            gvr.Bericht = bericht;
            gvr.Titel = titel;
            gvr.Buttons = buttons;
            gvr.Callback = resultaat;

            // MvvmLight delivers only to recipients registered for GebruikerVraagEvent, so if none
            // is registered the callback is never invoked and the sender gets no answer.
            Context.Messenger.Send(gvr);
        }
    }

    public class LogEvent
    {
        public string Tekst { get; private set; }
        /// <summary>
        /// The private constructor and private Tekst setter make StuurEvent the only way to create
        /// a LogEvent.
        /// </summary>
        private LogEvent() { }

        /// <summary>
        /// Writes to the context log before sending, so the text is logged even when no screen
        /// listens.
        /// </summary>
        public static void StuurEvent(string Tekst)
        {
            var lLogEvent = new LogEvent();
            lLogEvent.Tekst = Tekst;
            Context.Log(Tekst);
            Context.Messenger.Send(lLogEvent);
        }
    }

    public class NieuwBouwObjectGemaaktEvent : VullenEvent
    {
        public BouwObject BouwObject { get; set; }
    }

    public class MediatorBouwObjectToestandEvent
    {
        /// <summary>
        /// Takes the new state first and the old state second, the reverse of the usual
        /// old-then-new order; keep this order when constructing.
        /// </summary>
        public MediatorBouwObjectToestandEvent(VulMediatorBouwObjectToestand nieuweToestand, VulMediatorBouwObjectToestand oudeToestand)
        {
            NieuweToestand = nieuweToestand;
            OudeToestand = oudeToestand;
        }
        public enum VulMediatorBouwObjectToestand
        {
            Ongeldig,
            Consistent,
            DeelObjectSamenstellingInconsistent
        }
        public VulMediatorBouwObjectToestand NieuweToestand;
        public VulMediatorBouwObjectToestand OudeToestand;
    }


    /// <summary>
    /// Snapshot of the mediator state together with the objects it refers to; as a struct it is
    /// copied by value.
    /// </summary>
    public struct ToestandArgs
    {
 
        public VulMediatorToestand Toestand;
        public BouwObject BouwObject;
        public BouwObjectType BouwObjectType;
        public DeelObject DeelObject;

        /// <summary>
        /// Takes the type before the object, unlike the field order, so pass arguments by position
        /// with care.
        /// </summary>
        public ToestandArgs(
            VulMediatorToestand toestand, 
            BouwObjectType bouwobjecttype, 
            BouwObject bouwobject, 
            DeelObject DeelObject)
        {
            this.Toestand = toestand;
            this.BouwObjectType = bouwobjecttype; 
            this.BouwObject = bouwobject;
            this.DeelObject = DeelObject;
        }

        /// <summary>
        /// Reads only Toestand and leaves the decision to VulMediator.IsVerbondenToestand, so the
        /// other three fields do not affect the result.
        /// </summary>
        public bool IsVerbondenToestand
        {
            get
            {
                return VulMediator.IsVerbondenToestand(this.Toestand);
            }
        }
    }

    public class MediatorToestandEvent
    {
        public ToestandArgs oud;
        public ToestandArgs nieuw;
        /// <summary>
        /// Like MediatorBouwObjectToestandEvent, takes the new snapshot first; because ToestandArgs
        /// is a struct, both fields hold copies taken at construction.
        /// </summary>
        public MediatorToestandEvent(ToestandArgs nieuwe, ToestandArgs oude)
        {
            oud = oude;
            nieuw = nieuwe;
        }
    }

    public class StartStacktrace : GalaSoft.MvvmLight.ViewModelBase
    {
    }

    public class ToonNieuwBouwObjectDialoogEvent : VullenEvent
    {
        public object ViewModel;
        public Action<BouwObject> Callback;
    }

    public class NieuwDeelObjectEvent
    {
        public DeelObject DeelObject;
    }

    /// <summary>
    /// Has no members; recipients act on the arrival of the message itself.
    /// </summary>
    public class SluitProgrammaEvent { }

    public class TimerEvent
    {
        public bool Reset;
    }

    public class ToonBestandenDialoogEvent : VullenEvent
    {
        public object ViewModel;
    }

    public class ToonBouwObjectDetails : VullenEvent
    {
        public BouwObject BouwObject;

        /// <summary>
        /// Sent through UIMessenger, which is the same messenger as Context.Messenger.
        /// </summary>
        public static void Send(BouwObject bo)
        {
            var e= new ToonBouwObjectDetails();
            e.BouwObject = bo;
            UIMessenger.Send(e);
        }
    }

    public class ToonDialoogEvent : CallbackEvent
    {
        public string View;
        public string Titel;
        public bool WpfWindow;

        /// <summary>
        /// The implicit private access leaves Stuur as the only way to create the event, and Stuur
        /// is internal, so only this assembly can request a dialog.
        /// </summary>
        ToonDialoogEvent() { }

        /// <summary>
        /// Callback receives the dialog result; by default a non-WPF view is requested.
        /// </summary>
        internal static void Stuur(string view, string titel, object datacontext, bool wpfWindow=false, Action<bool> callback=null)
        {
            // DataContext and Callback are inherited from CallbackEvent, and the dialog handler
            // reports its bool result through Callback.
            var e= new ToonDialoogEvent();
            e.DataContext= datacontext;
            e.View = view;
            e.Titel = titel;
            e.Callback = callback;
            e.WpfWindow = wpfWindow;
            UIMessenger.Send(e);
        }
    }

    public class ToonObjectUIEvent : VullenEvent
    {
        public object Geometrie;
        public object Bestek;
    }

    public class VerversHTMLEvent { }

    public class WinFormsZichtbaarEvent {
        public bool Zichtbaar;
    }

    public class EigenschapGewijzigdEvent
    {
        public ItemEigenschap ItemEigenschap;
        public bool Allemaal;
        public DeelObject DeelObject;
        public DeelObject NieuwDeelObject;
        public DeelWaarde DeelWaarde;
        public BouwObject BouwObjectContext;

        /// <summary>
        /// The parameter order (eigenschap, deelwaarde, deelobject) differs from the field order,
        /// so callers should match arguments by name; the event is sent on Context.Messenger as
        /// soon as the fields are set.
        /// </summary>
        public static void Stuur(ItemEigenschap eigenschap, DeelWaarde deelwaarde,
            DeelObject deelobject, bool allemaal, BouwObject bouwobjectContext)
        {
            var e= new EigenschapGewijzigdEvent();
            e.ItemEigenschap = eigenschap;
            e.DeelObject = deelobject; 
            e.DeelWaarde = deelwaarde;
            e.Allemaal = allemaal;
            e.BouwObjectContext = bouwobjectContext;
            Context.Messenger.Send(e);
        }
    }

    public class GebruikerBerichtEvent
    {
        public string Bericht;
        public string Titel;

        /// <summary>
        /// Titel is optional and defaults to null, so recipients must cope with a message that has
        /// no title.
        /// </summary>
        public static void Stuur (string bericht, string titel= null)
        {
            var e= new GebruikerBerichtEvent();
            e.Bericht = bericht;
            e.Titel = titel;

            Context.Messenger.Send(e);            
        }
    }

    public class SelectFileEvent : VullenEvent
    {
        public string Extensie { get; set; }
        public string Directory { get; set; }
        public Action<string> Callback { get; set; }
        public string Titel { get; set; }
        public static void Stuur(string directory, string extensie, Action<string> callback)
        {
            var lEvent = new SelectFileEvent();

            lEvent.Directory = directory;
            lEvent.Extensie = extensie;
            lEvent.Callback = callback;

            Context.Messenger.Send(lEvent);
        }
    }

    public class ToonDetailEvent : VullenEvent
    {
        public WaardeViewModel Waarde;
    }

    public class BouwObjectDeelObjectenGewijzigdEvent : VullenEvent
    {
    }

    /// <summary>
    /// Shared base of ToonDialoogEvent and ToonOpbouwViewEvent, providing the data context for the
    /// view and a bool callback for its result.
    /// </summary>
    public class CallbackEvent : VullenEvent
    {
        public object DataContext;
        public Action<bool> Callback;
    }

    public class CloseDialog : VullenEvent
    {
        public bool WpfWindow;
        public bool Ok { get; private set; }
        /// <summary>
        /// The private constructor with a private Ok setter means only Send can create a
        /// CloseDialog, and Ok cannot change after sending.
        /// </summary>
        private CloseDialog()
        {
        }

        /// <summary>
        /// Ok tells the receiver whether the dialog ended with acceptance.
        /// </summary>
        public static void Send(bool ok, bool wpfWindow= false)
        {
            var ce = new CloseDialog();
            ce.Ok = ok;
            ce.WpfWindow = wpfWindow;
            UIMessenger.Send(ce);
        }
    }

    public class ToonOpbouwViewEvent : CallbackEvent
    {
        /// <summary>
        /// Sends this very instance, so DataContext and Callback must be assigned before calling
        /// Send.
        /// </summary>
        public void Send()
        {
            UIMessenger.Send(this);
        }
    }

    public class DirtyEvent : VullenEvent
    {
        /// <summary>
        /// A single shared instance is reused for every dirty notification, so receivers must not
        /// store state on it.
        /// </summary>
        public static DirtyEvent _Event= new DirtyEvent(); 

        public static void Stuur()
        {
            // Each call writes a console trace line before the shared instance is sent.
            Console.WriteLine("* dirty");
            Context.Messenger.Send(_Event);    
        }
    }

    public class ToonItemDetailsEvent : VullenEvent
    {
        public object Geometrie;
        public string GeometrieItem;
        public object Bestek;
        public string BestekItem;
        public object HTML;
        public string HTMLItem;
        public object Plaatjes;
        public string PlaatjesItem;
    }


    public class ObjectDefinitieGewijzigdEvent : VullenEvent
    {
        public AlgemeenObject AlgemeenObject;
    }

    public class SelectFolderEvent : VullenEvent
    {
        public string Titel { get; set; }
        public string Folder { get; set; }
        public Action<string> Callback { get; set; }
    }

    public class QuitApplication : VullenEvent
    {
    }

    /// <summary>
    /// Base for events sent to the UI; UIMessenger only forwards to Context.Messenger.
    /// </summary>
    public class VullenEvent
    {
        /// <summary>
        /// Reads Context.Messenger on every access rather than caching it, so a replaced messenger
        /// is used immediately.
        /// </summary>
        public static GalaSoft.MvvmLight.Messaging.IMessenger UIMessenger 
        { get { return Context.Messenger; } }
    }

    public class WijzigKleurEvent : VullenEvent
    {
        /// <summary>
        /// The handler receives the original colour reference and the multiple-selection flag, and
        /// hands back the chosen references as a list through Callback.
        /// </summary>
        public DhKleurverwijzing OorspronkelijkeKleurVerwijzing;
        public bool MeerdereSelectie;
        public Action<List<DhKleurverwijzing>> Callback;
    }

    public class WijzigObjectDefinitieEvent : VullenEvent
    {
        /// <summary>
        /// Without a subject name Titel stays null.
        /// </summary>
        public WijzigObjectDefinitieEvent(object viewmodel, string subjectNaam)
        {
            if (subjectNaam != null)
            {
                // For example, subjectNaam "Wand" gives Titel "Wand definitie wijzigen".
                Titel = subjectNaam + " definitie wijzigen";
            }
            this.viewmodel = viewmodel;
        }

        public object viewmodel { get; set; }
        public string Titel { get; set; }
    }

    public class ZoekBouwObjectEvent : VullenEvent
    {
        public ZoekType Type { get; set; }
        public string BouwObjectFilter { get; set; }
        public DeelObject DeelObject { get; set; }
        public List<BouwObject.BouwObjectStatus> BouwObjectStatussen { get; set; }
        public BouwObjectType BouwObjectType { get; set; }

        public enum ZoekType
        {
            ZoekFilter,
            ZoekDeelObjectErbij,
            ZoekDeelObjectEraf,
            BouwObjectStatus,
            BouwObjectType,
            BlancoFilter
        }

        /// <summary>
        /// Sends the instance as it stands, so Type and any filter, DeelObject, status list or
        /// BouwObjectType that the receiver reads must already be set.
        /// </summary>
        public void Send ()
        {
            Context.Messenger.Send(this);
        }
    }
}
