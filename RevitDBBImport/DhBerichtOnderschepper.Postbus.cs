/*
 * Receives messages sent to this window as WM_COPYDATA and decodes them with
 * DhBericht.LeesDitBericht. In Ontvang, each message goes into one of four FIFO lists by its
 * runtime type, and the ExternalEvent for that kind is raised. The four ExternalEvents are created
 * in the constructor with this instance as PostBus. The OnIdling methods, each given a
 * UIApplication, take the queued messages off again. Placements go one per run, with a re-raise
 * while more wait; measuring and control requests are handled in a loop until none is left; BCF
 * messages collapse into a single view update.
 */
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DhBerichtenService;

namespace RevitDBBImport
{
    /// <summary>
    /// De postbus van het venster: berichten van de DBB (WM_COPYDATA) komen binnen in WndProc, worden in een rij gezet en
    /// via een ExternalEvent in Revit afgehandeld (plaatsen, meten, arceringen, BCF).
    /// </summary>
    public partial class DhBerichtOnderschepper
    {
        private const string DBBIsGestartWindowMessage = "DBBIsGestart";
        private const string BCFWindowMessage = "BCFManagerBericht";

        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.TextBox textBox1;
        private System.Windows.Forms.Timer formsTimer = new System.Windows.Forms.Timer { Interval = 5000 };
        private Mutex mAppMutex;

        private DhBericht pBericht;
        private IntPtr handleVanDePostbus = IntPtr.Zero;
        private IntPtr handleVanRevit = IntPtr.Zero;
        /// <summary>
        /// Id of the registered window message. The value 0 means none, which is also what
        /// RegisterWindowMessage returns on failure, so WndProc skips the comparison while it is 0.
        /// </summary>
        private uint DbbGestartId;
        private UIApplication mUIApplication;
        private string mServerDoneMap = string.Empty;
        private string mNlSfbLaag = string.Empty;
        private string m_IsGeforceerdeNaam = string.Empty;
        private bool mIsHeadlessVerzoek;
        private bool mIsPlaatsverzoekVanBCB = true;
        private bool mIsPlaatsverzoekVanSOLRADEX;
        private static bool m_OpslaanberichtInFamilyGedaan;
        private List<ElementId> m_added_element_ids = new List<ElementId>();
        private readonly Dictionary<Guid, DhBerichtPlaatsingNaarRevit> afbeeldstijlCache = new Dictionary<Guid, DhBerichtPlaatsingNaarRevit>();
        private DhRevitCommonUI.PlaatsInstantieUtils.VerwerkInstantiesDelegate mDoVerwerkInstantiesFunctie;

        /// <summary>
        /// Het plaatsingsbericht dat nu wordt afgehandeld.
        /// </summary>
        public DhBerichtPlaatsingNaarRevit GelezenBericht { get; set; }

        /// <summary>
        /// Ontvang fills these queues on the window thread and the OnIdling methods empty them. New
        /// entries go to the end and placements are taken from index 0, so order of arrival is
        /// kept.
        /// </summary>
        private readonly List<DhBerichtPlaatsingNaarCAD> PlaatsBerichten = new List<DhBerichtPlaatsingNaarCAD>();
        private readonly List<DhBerichtMeetVerzoekNaarCAD> MeetBerichten = new List<DhBerichtMeetVerzoekNaarCAD>();
        private readonly List<DhBerichtControleOpdrachtNaarApplicatie> ControleBerichten = new List<DhBerichtControleOpdrachtNaarApplicatie>();
        private readonly List<DhBericht> BcfBerichten = new List<DhBericht>();

        /// <summary>
        /// The address of an object in the BCB library, up to its WUID (setting DH_BCB_ONLINE_URL).
        /// </summary>
        public static string BcbOnlineWuidUrl => Environment.GetEnvironmentVariable("DH_BCB_ONLINE_URL") ?? "https://bcb-online.nl?WUID=";

        /// <summary>
        /// A Raise made while the same event is still pending does not schedule a second run, which
        /// is why the handlers drain their queue or re-raise rather than count on one run per
        /// message.
        /// </summary>
        private ExternalEvent mPlaatsEvent, mMetenEvent, mFilledRegionEvent, mBcfEvent;

        public DhBerichtOnderschepper()
        {
            InitializeComponent();
            Afzender = ePostAdres.DhRevit;
            formsTimer.Tick += formsTimer_Tick;
            mPlaatsEvent = ExternalEvent.Create(new DhBerichtOnderschepperPlaatsEventHandler { PostBus = this });
            mMetenEvent = ExternalEvent.Create(new DhBerichtOnderschepperMetenEventHandler { PostBus = this });
            mFilledRegionEvent = ExternalEvent.Create(new DhBerichtOnderschepperFilledRegionEnventHandler { PostBus = this });
            mBcfEvent = ExternalEvent.Create(new DhBerichtOnderschepperBcfManagerBerichtEnventHandler { PostBus = this });
        }

        /// <summary>
        /// The same string yields the same message id in every process of the session, so two
        /// programs can agree on a message by its name.
        /// </summary>
        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern uint RegisterWindowMessage(string lpString);

        /// <summary>
        /// Zet een binnengekomen bericht in zijn rij en vraagt Revit het af te handelen.
        /// </summary>
        public void Ontvang(DhBericht bericht)
        {
            // Type patterns are tried top to bottom, so a message matching more than one case goes
            // to the first listed queue. Anything matching none of the three, not only BCF
            // messages, goes to BcfBerichten.
            switch (bericht)
            {
                case DhBerichtMeetVerzoekNaarCAD meten:
                    MeetBerichten.Add(meten);
                    mMetenEvent.Raise();
                    break;
                case DhBerichtControleOpdrachtNaarApplicatie controle:
                    ControleBerichten.Add(controle);
                    mFilledRegionEvent.Raise();
                    break;
                case DhBerichtPlaatsingNaarCAD plaatsing:
                    PlaatsBerichten.Add(plaatsing);
                    mPlaatsEvent.Raise();
                    break;
                default:
                    BcfBerichten.Add(bericht);
                    mBcfEvent.Raise();
                    break;
            }
        }

        protected override void WndProc(ref Message m)
        {
            // WM_COPYDATA is consumed here and never passed to the base WndProc; a message that
            // LeesDitBericht turns into null is dropped without notice.
            if (m.Msg == DhBerichtAPI.WM_COPYDATA)
            {
                DhBericht bericht = DhBericht.LeesDitBericht(m.LParam);
                if (bericht != null)
                    Ontvang(bericht);
                return;
            }
            if (DbbGestartId != 0 && m.Msg == DbbGestartId)
            {
                textBox1.Text = string.Empty;
                MeldAfEnAan();
                return;
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// Plaatst het oudste plaatsingsbericht; zonder bericht rondt het de wijziging af die de plaatsing in het
        /// document maakte (de toegevoegde elementen).
        /// </summary>
        public void OnIdling(UIApplication app)
        {
            UIApplication = app;
            if (PlaatsBerichten.Count == 0)
            {
                // With no placement waiting, this run finishes off earlier placements. A copy of
                // AddedElementIds is passed, so what is processed does not change if the
                // collection is altered during the call.
                if (AddedElementIds.Count > 0)
                    DoVerwerkInstantieIds(new List<ElementId>(AddedElementIds), string.Empty);
                return;
            }
            // Only the oldest message is handled per run. The as cast leaves GelezenBericht null
            // when the message is a DhBerichtPlaatsingNaarCAD but not a
            // DhBerichtPlaatsingNaarRevit.
            DhBerichtPlaatsingNaarCAD bericht = PlaatsBerichten[0];
            PlaatsBerichten.RemoveAt(0);
            GelezenBericht = bericht as DhBerichtPlaatsingNaarRevit;
            AfhandelenBerichtVanBCB(app);
            // With three messages queued, three runs each place one; once the queue is empty no
            // further raise is made from here.
            if (PlaatsBerichten.Count > 0)
                mPlaatsEvent.Raise();
        }

        public void OnIdlingMeten(UIApplication app)
        {
            UIApplication = app;
            DhBerichtMeetVerzoekNaarCAD bericht;
            // VolgendeMeetBericht is called until it returns null, so every request it yields in
            // this run is handled here, each with a fresh BCBMetenInRevit.
            while ((bericht = VolgendeMeetBericht()) != null)
                new BCBMetenInRevit(app).AfhandelenBCBMeting(bericht);
        }

        public void OnIdlingMeetfilledRegion(UIApplication app)
        {
            UIApplication = app;
            DhBerichtControleOpdrachtNaarApplicatie bericht;
            while ((bericht = VolgendeControleBericht()) != null)
                new BCBMetenInRevit(app).AfhandelenBCBControle(bericht);
        }

        public void OnIdlingBcfManagerBericht(UIApplication app)
        {
            UIApplication = app;
            if (BcfBerichten.Count == 0)
                return;
            // The queued messages are not read: any number of them yields one Execute of
            // ExternalEventBCFView.
            BcfBerichten.Clear();
            new ExternalEventBCFView().Execute(app);
        }
    }
}
