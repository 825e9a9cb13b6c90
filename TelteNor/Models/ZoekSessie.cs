/*
 * Keeps the state of one product search: a ZoekController whose UndoLijst holds the selection
 * history, the current result list, per-category filter counters, cached manufacturer lists, tree
 * breadcrumbs and the page position. The two constructors wire up the controller, ZoekTermBox,
 * ZoekboomStructuur and advertisement helper, and the parameterless one also reads the BCBOnline
 * configuration section and the current request. Search entry points such as GeefZoekOpZoekterm,
 * GeefZoekOpGroep, GeefZoekOpDO and the filter methods change the controller's selections and then
 * call VerversResultaten, which rebuilds mZoekResultaaten and every counter from the active EBOs.
 * Undo methods walk the UndoLijst together with the breadcrumbs, and the manufacturer lists are
 * built lazily and dropped by MaakCacheLeeg on each refresh. Paging, image loading and CSV export
 * only read the result list, so they reflect the last refresh.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using CYMELIA;
using DhObject;
using LorsaLin;
using System.IO;
using System.Drawing;
using TelteNor.Helpers;
using DhDocument;
using DorviNo;
using DhGebouwModel;
using System.Text;
using System.Text.RegularExpressions;
using System.Web;
using System.Runtime.InteropServices;
using DhDbData;
using System.Web.Hosting;
using System.Collections.Specialized;
using System.Configuration;
using SessionHelper = TelteNor.Helpers.SessieHelper;

namespace TelteNor.Models
{
    public partial class ZoekSessie
    {
        /// <summary>
        /// Carries one property's identity, display name and unit. Id, Naam and Eenheid start as
        /// empty strings, so code that reads them gets "" rather than null. Type keeps the default
        /// of eItemWaardeType until it is set.
        /// </summary>
        public class Eigenschap
        {
            public string Id = "";
            public string Naam = "";
            public string Eenheid = "";
            public eItemWaardeType Type;

            public override string ToString()
            {
                return "{Wizards.Eigenschap: " + this.Naam + "}";
            }
        }
        /// <summary>
        /// Adds untyped value slots to Eigenschap. Waarde, DefaultWaarde, ForfaitaireWaarde and
        /// WaardeStatus are object, so they hold any boxed value, and a reader must cast them back
        /// to the type named by Type. Bepalend and Wijzigbaar are plain flags that default to
        /// false.
        /// </summary>
        public class WizardEigenschap : ZoekSessie.Eigenschap
        {
            public object Waarde
            {
                get;
                set;
            }
            public object DefaultWaarde
            {
                get;
                set;
            }
            public object ForfaitaireWaarde
            {
                get;
                set;
            }
            public object WaardeStatus
            {
                get;
                set;
            }
            public bool Bepalend
            {
                get;
                set;
            }
            public bool Wijzigbaar
            {
                get;
                set;
            }
            public override string ToString()
            {
                return "{Wizards.WizardEigenschap: " + this.Naam + "}";
            }
        }

        /// <summary>
        /// The search controller this session drives. Its UndoLijst is the selection history that
        /// most methods here read. The same instance is handed to ZoekTermBox and ReclameJongen
        /// through Initaliseer, so they work on the same selections.
        /// </summary>
        private ZoekController mController;
        /// <summary>
        /// Stays null for sessions made with the ZoekController constructor, so OpbouwController
        /// returns null there.
        /// </summary>
        private OpbouwboomController mOpbouwboomController;
        /// <summary>
        /// Assigned only by the parameterless constructor, so ResultController returns null for
        /// sessions made with the other one.
        /// </summary>
        private ResultaatController mRsCntrllr;
        private ProductInstantie mHuidigeInstantie;
        private EigenschapWaarde mHuidigeEigenschap;
        private EigenschapFilter mHuidigeEigenschapFilter;
        private OpbouwWaarde mHuidigeOpbouw;
        private ZoekTermBox mZoekTermBox;
        /// <summary>
        /// These three caches use null for "not built yet". Fabrikanten, FabrikantenZonderProducten
        /// and GoudenGidsFabrikanten fill them on first call, and MaakCacheLeeg resets them to null
        /// so that the next call rebuilds them.
        /// </summary>
        private List<string> mResultaatGoudenGidsFabrikanten;
        private List<string> mResultaatFabrikantenZonderProducten;
        private List<string> mResultaatFabrikanten;
        /// <summary>
        /// The last list that ZoekTermBox.VulTermen returned through AanvullenZoekTermen. Reset
        /// sets it to null, and Verwijzing and ZoektermDOsEnEigenschappenUrl read its first item.
        /// </summary>
        private List<TermenTabel.TermenListItem> mZoekTermenLijst;

        /// <summary>
        /// Holds ZoekboomItem entries while the tree is shown. After a search it holds
        /// ZoekResultaatBouwdeel entries, possibly with one ZoekResultaatFabrikant tile at index 0.
        /// Methods that cast every item to ZoekResultaatBouwdeel expect the second state.
        /// </summary>
        private List<ZoekResultaatItem> mZoekResultaaten = new List<ZoekResultaatItem>();
        /// <summary>
        /// Filled once by ResultaatVergelijkenPagina and reused for as long as it has items.
        /// </summary>
        private ZoekResultaatVergelijkList mVergelijkenResultaat = new ZoekResultaatVergelijkList();
        /// <summary>
        /// These four map a DO name to the number of shown variants that carry it.
        /// VerversResultaten clears and refills them. Materials that come from the active DOs or
        /// from MAT EBOs are registered with a count of 0.
        /// </summary>
        private Dictionary<string, int> mPatronenLijst = new Dictionary<string, int>();
        private Dictionary<string, int> mSoortenLijst = new Dictionary<string, int>();
        private Dictionary<string, int> mOpbouwLijst = new Dictionary<string, int>();
        private Dictionary<string, int> mMateriaalLijst = new Dictionary<string, int>();
        /// <summary>
        /// Panel state strings returned by the GetCollapse properties. They start as "in", except
        /// mCollapseFabrikanten2, which starts empty and is reset to "" by Reset.
        /// </summary>
        private string mCollapseFabrikanten = "in";
        private string mCollapseFabrikanten2 = "";
        private string mCollapseFilters = "in";
        private string mCollapseEigenschappen = "in";
        /// <summary>
        /// Set to "" whenever HuidigeZichtbareInstantie is assigned.
        /// </summary>
        private string mZichtbaarModel = "3D model";
        /// <summary>
        /// Maps a manufacturer name to its number of shown variants, filled per EBO in
        /// VerversResultaten. FabrikantenTeller formats these counts, and Fabrikanten and
        /// GoudenGidsFabrikanten use its "(0)" answer to decide which names they list.
        /// </summary>
        private Dictionary<string, int> mFabrikantenTeller = new Dictionary<string, int>();

        /// <summary>
        /// Cache for ZoekResultaatItemPlaatjeEerst: -1 means not read yet, 0 means false and 1
        /// means true.
        /// </summary>
        private int mZoekResultaatItemPlaatjeEerst = -1;
        /// <summary>
        /// Histogram of variants by distance to the source. Index n counts variants whose
        /// AfstandTotBron is the controller minimum plus n, and it also counts variants that are
        /// not shown.
        /// </summary>
        private List<int> mAantalEnAfstandTotBron = new List<int>();
        private bool mIsAbstractGewenst = true;
        private bool mReclameRouleren = true;
        private bool mLicenseAgreementTonenMag = true;
        private string mLicenseAgreementDatum = "";
        private string mMagazijnFolder = "";
        private string mHostnaam = "";
        /// <summary>
        /// Extra distance added to the controller minimum before a variant is shown. The property
        /// setter keeps it at zero or above.
        /// </summary>
        private int mExtraAfstandTotBron;
        private bool mAbstractAlsLaatsteTonen = true;
        private bool mIsVrijTekenenGewenst;
        private bool mIsZoekboomTestGewenst;
        private bool mRevitOpDeServerBeschikbaar;
        private bool mForceerHostnaamSSL;
        private bool mMagStatistiekenWegschrijven = true;
        /// <summary>
        /// -1 means the manufacturer count has not been read yet, and TellerAantalBedrijven fills
        /// it once. mTellerAantalProducten is overwritten on every call to TellerAantalProducten.
        /// </summary>
        private int mTellerAantalFabrikanten = -1;
        private int mTellerAantalProducten = -1;
        private bool mWasVanTypen;
        private bool mToonGerelateerdVoorZoekTest;
        private bool mToonAlleKeuzes;
        private List<ZoekboomBreadCrumb> mZoekboomBreadcrumbs = new List<ZoekboomBreadCrumb>();
        /// <summary>
        /// One-based current page. ResetPagina and Reset set it back to 1.
        /// </summary>
        private int mHuidigePagina = 1;
        /// <summary>
        /// A display count kept as a string between "1" and "8". Fabrikanten and
        /// FabrikantenZonderProducten write it.
        /// </summary>
        private string mAantalFabrikanten = "8";
        /// <summary>
        /// An empty string means there is no callback, which is exactly what IsWoonConnectCallback
        /// tests.
        /// </summary>
        private string mWoonConnectCallbackAdres = "";
        private ReclameJongen mAdvertenties = new ReclameJongen();
        private FabrikantenPortal mFabrikantenPortal = new FabrikantenPortal();
        /// <summary>
        /// Guard that stops VerversResultaten from widening the source distance again while it is
        /// already inside a widened refresh.
        /// </summary>
        private bool mGeforceerdeAfstandTotBronVerhogen = false;
        private string mPlaatjesPad;
        private string mPngPad;
        private string mStatistiekenPad = "";
        /// <summary>
        /// Built once per session by FabrikantenInfo() from a new ZoekController. MaakCacheLeeg
        /// does not touch it.
        /// </summary>
        private List<Fabrikant> mAlleFabrikantenLijst;
        private Boolean mAfbeeldenAlsTegels = false;
        /// <summary>
        /// Set by whichever constructor ran: BCB_ONLINE for the parameterless one and BCB_PRO for
        /// the one that takes a ZoekController. It decides whether images are loaded as bytes or
        /// only as paths, and whether statistics are attempted.
        /// </summary>
        private Applicatie mGestartDoor;
        /// <summary>
        /// The tree of groups. The constructors set its XMLPad and WizardsTonen.
        /// </summary>
        private ZoekboomStructuur mZoekboomStructuur;


        /// <summary>
        /// Windows natural string comparison from shlwapi. Runs of digits compare by numeric value,
        /// so "Type 2" sorts before "Type 10". CompareNatural uses it for the result buckets in
        /// VerversResultaten.
        /// </summary>
        [DllImport("shlwapi.dll", CharSet = CharSet.Unicode)]
        private static extern int StrCmpLogicalW(String psz1, String psz2);

        /// <summary>
        /// Needs HttpContext.Current and the BCBOnline configuration section. The section is read
        /// with "as NameValueCollection", so when it is missing or of another type, config is null
        /// and the first AllKeys access throws. Settings are applied one by one, each followed by a
        /// trace line, and the host name is built from the current request.
        /// </summary>
        public ZoekSessie()
        {
            this.mGestartDoor = Applicatie.BCB_ONLINE;

            // Resolved here while the request context exists, because the finalizer that passes
            // this path to SchrijfStatistiekenWeg runs on the finalizer thread, where
            // HttpContext.Current is null.
            this.mStatistiekenPad = HttpContext.Current.Server.MapPath(Path.Combine("~", "App_Data", "Stats"));

            DhDbLog.LogTrace("BCBPLAAT_ZOEKSESSIE_ZOEKSESSIE1", DhDbLogSeverity.Debug, "ZoekSessie constructor.");
            this.mController = new ZoekController();
            DhDbLog.LogTrace("BCBPLAAT_ZOEKSESSIE_ZOEKSESSIE2", DhDbLogSeverity.Debug, "New ZoekController gemaakt.");
            this.mOpbouwboomController = new OpbouwboomController();
            DhDbLog.LogTrace("BCBPLAAT_ZOEKSESSIE_ZOEKSESSIE3", DhDbLogSeverity.Debug, "New OpbouwboomController gemaakt.");
            // The controller's own flag is cleared to null. The session flag set on the next line
            // is a separate field, read through IsAbstractGewenst.
            this.mController.IsAbstractGewenst = null;
            this.IsAbstractGewenst = false;
            this.IsVrijTekenenGewenst = false;
            this.IsZoekboomTestGewenst = false;

            // With this on, VerversResultaten puts a manufacturer tile in front of the results
            // when exactly one manufacturer is selected. The other constructor switches it off.
            this.GebruikFabrikantenTegel = true;

            DhProgrammaSessie hps = DhProgrammaSessies.HuidigeProgrammaSessie;

            // Points the current program session's temporary folder at Content/pngs under the site
            // root.
            hps.TijdelijkeMapNaam = System.Web.Hosting.HostingEnvironment.MapPath(Path.Combine("~", "Content", "pngs"));

            DhDbLog.LogTrace("BCBPLAAT_ZOEKSESSIE_ZOEKSESSIE3a", DhDbLogSeverity.Debug, "Tijdelijke bestanden map: " + hps.TijdelijkeMapNaam);
            var config = ConfigurationManager.GetSection("BCBOnline") as NameValueCollection;

            // A flag is only switched when the configured value contains "true" or "false". A
            // missing key keeps the default set above.
            if (config.AllKeys.Contains("AbstractTonenMag"))
            {
                // The check is a case-insensitive substring test, so any value containing "true",
                // such as "True" or "true ", switches the flag on. Other values leave the default
                // of false.
                if (config["AbstractTonenMag"].ToLower().Contains("true")) IsAbstractGewenst = true;
            }
            DhDbLog.LogTrace("BCBPLAAT_ZOEKSESSIE_ZOEKSESSIE4", DhDbLogSeverity.Debug, "AbstractTonenMag=" + (IsAbstractGewenst ? "true" : "false"));

            if (config.AllKeys.Contains("VrijTekenenMag"))
            {
                // Unlike AbstractTonenMag, this key sets the flag both ways, so a present key
                // whose value does not contain "true" turns it off.
                if (config["VrijTekenenMag"].ToLower().Contains("true")) IsVrijTekenenGewenst = true; else IsVrijTekenenGewenst = false;
            }
            DhDbLog.LogTrace("BCBPLAAT_ZOEKSESSIE_ZOEKSESSIE5", DhDbLogSeverity.Debug, "IsVrijTekenenGewenst=" + (IsVrijTekenenGewenst ? "true" : "false"));

            if (config.AllKeys.Contains("ZoekboomTestTonenMag"))
            {
                if (config["ZoekboomTestTonenMag"].ToLower().Contains("true")) IsZoekboomTestGewenst = true; else IsZoekboomTestGewenst = false;
            }
            DhDbLog.LogTrace("BCBPLAAT_ZOEKSESSIE_ZOEKSESSIE6", DhDbLogSeverity.Debug, "ZoekboomTestGewenst=" + (IsZoekboomTestGewenst ? "true" : "false"));

            if (config.AllKeys.Contains("ReclameRoulerenMag"))
            {
                // This flag defaults to true, so only a value containing "false" changes it.
                if (config["ReclameRoulerenMag"].ToLower().Contains("false")) IsReclameRoulerenGewenst = false;
            }
            DhDbLog.LogTrace("BCBPLAAT_ZOEKSESSIE_ZOEKSESSIE7", DhDbLogSeverity.Debug, "ReclameRoulerenGewenst=" + (IsReclameRoulerenGewenst ? "true" : "false"));

            if (config.AllKeys.Contains("LicenseAgreementTonenMag"))
            {
                if (config["LicenseAgreementTonenMag"].ToLower().Contains("false")) LicenseAgreementTonenMag = false;
            }
            DhDbLog.LogTrace("BCBPLAAT_ZOEKSESSIE_ZOEKSESSIE8", DhDbLogSeverity.Debug, "LicenseAgreementTonenMag=" + (LicenseAgreementTonenMag ? "true" : "false"));

            if (config.AllKeys.Contains("LicenseAgreementDatum"))
            {
                // Taken as the raw string, with no parsing.
                LicenseAgreementDatum = config["LicenseAgreementDatum"];
            }
            DhDbLog.LogTrace("BCBPLAAT_ZOEKSESSIE_ZOEKSESSIE9", DhDbLogSeverity.Debug, "LicenseAgreementDatum=" + LicenseAgreementDatum);

            if (config.AllKeys.Contains("RevitOpDeServerBeschikbaar"))
            {
                if (config["RevitOpDeServerBeschikbaar"].ToLower().Contains("true")) RevitOpDeServerBeschikbaar = true;
            }
            DhDbLog.LogTrace("BCBPLAAT_ZOEKSESSIE_ZOEKSESSIE_ROS", DhDbLogSeverity.Debug, "RevitOpDeServerBeschikbaar=" + (RevitOpDeServerBeschikbaar ? "true" : "false"));
            // The site's Content folder, resolved through the hosting environment rather than the
            // request.
            this.MagazijnFolder = Path.Combine(HostingEnvironment.MapPath("~"), "Content");
            DhDbLog.LogTrace("BCBPLAAT_ZOEKSESSIE_ZOEKSESSIE9B", DhDbLogSeverity.Debug, "MagazijnFolder=" + this.MagazijnFolder);

            if (config.AllKeys.Contains("ForceerHostnaamSSL"))
            {
                if (config["ForceerHostnaamSSL"].ToLower().Contains("true")) ForceerHostnaamSSL = true;
            }
            DhDbLog.LogTrace("BCBPLAAT_ZOEKSESSIE_ZOEKSESSIEHNSSL", DhDbLogSeverity.Debug, "ForceerHostnaamSSL=" + (ForceerHostnaamSSL ? "true" : "false"));

            if (config.AllKeys.Contains("StatistiekenWegschrijven"))
            {
                if (config["StatistiekenWegschrijven"].ToLower().Contains("false")) MagStatistiekenWegschrijven = false;
            }
            DhDbLog.LogTrace("BCBPLAAT_ZOEKSESSIE_ZOEKSESSIESTATSCHRIJF", DhDbLogSeverity.Debug, "MagStatistiekenWegschrijven=" + (MagStatistiekenWegschrijven ? "true" : "false"));

            //gebruik SERVER_PORT_SECURE ipv SERVER_PORT om overweg te kunnen met load-balancing
            string lServerPort = HttpContext.Current.Request.ServerVariables["SERVER_PORT"];
            // Default ports 80 and 443 are left out of the host name. Other ports get a ":"
            // prefix.
            if (lServerPort == null || lServerPort == "80" || lServerPort == "443") lServerPort = ""; else lServerPort = ":" + lServerPort;
            string lServerPortSecure = HttpContext.Current.Request.ServerVariables["SERVER_PORT_SECURE"];
            // SERVER_PORT_SECURE is "0" or missing for HTTP, unless HTTPS is forced by
            // configuration.
            if (ForceerHostnaamSSL) lServerPortSecure = "https://"; else
            if (lServerPortSecure == null || lServerPortSecure == "0") lServerPortSecure = "http://"; else lServerPortSecure = "https://";

            // The host name is the scheme, the server name, the optional port suffix and the
            // application path, in that order.
            Hostnaam = lServerPortSecure + HttpContext.Current.Request.ServerVariables["SERVER_NAME"]
                                         + lServerPort + HttpContext.Current.Request.ApplicationPath;
            // ApplicationPath "/" would give a trailing slash, which is removed.
            if (Hostnaam.EndsWith("/"))
                Hostnaam = Hostnaam.Substring(0, Hostnaam.Length - 1);

            DhDbLog.LogTrace("BCBPLAAT_ZOEKSESSIE_ZOEKSESSIE10", DhDbLogSeverity.Debug, "Hostnaam=" + Hostnaam);

            // Plaatje3dEerst is static on ZoekResultaatItem, so this value applies to every
            // session in the process. A session constructed later overwrites it.
            ZoekResultaatItem.Plaatje3dEerst = this.ZoekResultaatItemPlaatjeEerst();
            AbstractAlsLaatsteTonen = true;

            // ProductIconPad is stored in mPngPad and PlaatjesPad in mPlaatjesPad. Image loading
            // falls back to folders under Content when these are empty.
            this.ProductIconPad = DhConfiguratie.GeefProductIconPad(DhConfiguratie.NivoType.DigiHuis);
            this.PlaatjesPad = DhConfiguratie.GeefZoekboomPad(DhConfiguratie.NivoType.DigiHuis);
            this.mZoekTermBox = new ZoekTermBox();

            DhDbLog.LogTrace("BCBPLAAT_ZOEKSESSIE_ZOEKSESSIE11", DhDbLogSeverity.Debug, "ZoekTermBox gemaakt.");

            // Initaliseer gives the term box this session's controller, so autocomplete through
            // AanvullenZoekTermen works against the same selections.
            this.mZoekTermBox.Initaliseer(this.mController);
            DhDbLog.LogTrace("BCBPLAAT_ZOEKSESSIE_ZOEKSESSIE12", DhDbLogSeverity.Debug, "ZoekTermBox geinitalizeerd met ZoekController.");

            // AantalPerPagina is the divisor in AantalPaginas and the page size in
            // ResultaatHuidigePagina, so it has to be set before either of them is used.
            this.AantalPerPagina = 20;
            ResetPagina();
            DhDbLog.LogTrace("BCBPLAAT_ZOEKSESSIE_ZOEKSESSIE13", DhDbLogSeverity.Debug, "ResetPagina.");

            this.AfbeeldenAlsTegels = true;

            this.mZoekboomStructuur = new ZoekboomStructuur();
            // The tree XML path and PlaatjesPad come from the same DhConfiguratie.GeefZoekboomPad
            // call.
            this.mZoekboomStructuur.XMLPad = DhConfiguratie.GeefZoekboomPad(DhConfiguratie.NivoType.DigiHuis);
            this.mZoekboomStructuur.WizardsTonen = false;
            DhDbLog.LogTrace("BCBPLAAT_ZOEKSESSIE_ZOEKSESSIE14", DhDbLogSeverity.Debug, "new ZoekboomStructuur.");
            this.mRsCntrllr = new ResultaatController();
            DhDbLog.LogTrace("BCBPLAAT_ZOEKSESSIE_ZOEKSESSIE15", DhDbLogSeverity.Debug, "new ResultaatController.");
            this.mRsCntrllr = new ResultaatController();
            // A classification with every discipline in ResultaatController.cAlleDisciplines
            // switched on is installed as ResultaatController.ActieveClassificatie. That is a
            // static member, so every session shares it.
            DhItemClassificatie dic = new DhItemClassificatie();

            foreach (eItemClassificatieType disc in ResultaatController.cAlleDisciplines)
                dic[disc] = true;

            ResultaatController.ActieveClassificatie = dic;
            // The advertisement helper gets the same controller. VerversResultaten and Reset later
            // call its VervangItems.
            this.mAdvertenties.Initaliseer(this.mController);
            DhDbLog.LogTrace("BCBPLAAT_ZOEKSESSIE_ZOEKSESSIE16", DhDbLogSeverity.Debug, "Advertenties geinitalizeed met ZoekController.");
        }
        /// <summary>
        /// Used when a ZoekController already exists. This path reads no configuration and no
        /// request, and leaves mOpbouwboomController, mRsCntrllr and the statistics path unset. It
        /// ends with abstract results and vrij tekenen shown, the tree test off, advertisement
        /// rotation off and no manufacturer tile.
        /// </summary>
        public ZoekSessie(ZoekController zControl)
        {
            this.mGestartDoor = Applicatie.BCB_PRO;
            DhDbLog.LogTrace("BCBPLAAT_ZOEKSESSIE_ZOEKSESSIE17", DhDbLogSeverity.Debug, "ZoekSessie constructor.");
            this.mController = zControl;
            DhDbLog.LogTrace("BCBPLAAT_ZOEKSESSIE_ZOEKSESSIE18", DhDbLogSeverity.Debug, "New ZoekController gemaakt.");
            this.mOpbouwboomController = null;
            DhDbLog.LogTrace("BCBPLAAT_ZOEKSESSIE_ZOEKSESSIE19", DhDbLogSeverity.Debug, "New OpbouwboomController gemaakt.");
            this.IsAbstractGewenst = false;
            this.IsVrijTekenenGewenst = false;
            this.IsZoekboomTestGewenst = false;
            this.IsAbstractGewenst = true;
            this.IsVrijTekenenGewenst = true;
            this.IsReclameRoulerenGewenst = false;
            this.GebruikFabrikantenTegel = false;
            this.mZoekTermBox = new ZoekTermBox();
            DhDbLog.LogTrace("BCBPLAAT_ZOEKSESSIE_ZOEKSESSIE20", DhDbLogSeverity.Debug, "ZoekTermBox gemaakt.");
            this.mZoekTermBox.Initaliseer(this.mController);
            DhDbLog.LogTrace("BCBPLAAT_ZOEKSESSIE_ZOEKSESSIE21", DhDbLogSeverity.Debug, "ZoekTermBox geinitalizeerd met ZoekController.");
            this.AantalPerPagina = 20;
            ResetPagina();
            DhDbLog.LogTrace("BCBPLAAT_ZOEKSESSIE_ZOEKSESSIE22", DhDbLogSeverity.Debug, "ResetPagina.");
            this.AfbeeldenAlsTegels = true;
            // This is static, so it also changes the setting for every other session in the
            // process.
            ZoekResultaatItem.Plaatje3dEerst = true;
            this.mZoekboomStructuur = new ZoekboomStructuur();
            // Unlike the online constructor, this one makes the tree show wizards.
            this.mZoekboomStructuur.WizardsTonen = true;
            this.mZoekboomStructuur.XMLPad = DhConfiguratie.GeefZoekboomPad(DhConfiguratie.NivoType.DigiHuis);
            this.ProductIconPad = DhConfiguratie.GeefProductIconPad(DhConfiguratie.NivoType.DigiHuis);
            this.PlaatjesPad = DhConfiguratie.GeefZoekboomPad(DhConfiguratie.NivoType.DigiHuis);

            DhDbLog.LogTrace("BCBPLAAT_ZOEKSESSIE_ZOEKSESSIE23", DhDbLogSeverity.Debug, "new ZoekboomStructuur.");
            DhDbLog.LogTrace("BCBPLAAT_ZOEKSESSIE_ZOEKSESSIE24", DhDbLogSeverity.Debug, "new ResultaatController.");
            DhItemClassificatie dic = new DhItemClassificatie();

            foreach (eItemClassificatieType disc in ResultaatController.cAlleDisciplines)
                dic[disc] = true;

            ResultaatController.ActieveClassificatie = dic;
            this.mAdvertenties.Initaliseer(this.mController);
            DhDbLog.LogTrace("BCBPLAAT_ZOEKSESSIE_ZOEKSESSIE", DhDbLogSeverity.Debug, "Advertenties geinitalizeed met ZoekController.");
        }
        /// <summary>
        /// Runs on the finalizer thread at some point after the session is no longer referenced.
        /// Every exception is caught here, because an exception escaping a finalizer ends the
        /// process. A NullReferenceException is dropped without logging, and other exceptions are
        /// logged on one line.
        /// </summary>
        ~ZoekSessie()
        {
            // BCB_PRO sessions never write statistics.
            if (this.mGestartDoor == Applicatie.BCB_PRO) { return; }

            try
            {
                if (this != null)
                {
                    // The path was fixed in the parameterless constructor. BCB_PRO sessions leave
                    // it empty, but they have already returned above.
                    SchrijfStatistiekenWeg(this.mStatistiekenPad, SessionHelper.AssemblyVersie);
                    DhDbLog.LogTrace("BCBPLAAT_ZOEKSESSIE_FINAL_STAT1", DhDbLogSeverity.Debug, "Statistieken verstuurd");
                }
                return;
            }
            catch (NullReferenceException)
            {
                return;
            }
            catch (Exception ex)
            {
                DhDbLog.LogError("BCBPLAAT_ZOEKSESSIE_FINAL_STAT3", DhDbLogSeverity.Error, ex.Message.Replace(Environment.NewLine, "\t"));
                return;
            }
        }

        /// <summary>
        /// Returns at once for BCB_PRO sessions and only acts when MagStatistiekenWegschrijven is
        /// true. Anything thrown inside is logged rather than passed on to the caller.
        /// </summary>
        private void SchrijfStatistiekenWeg(string padNaarStatistiekFolder, string versieNummer)
        {
            if (this.mGestartDoor == Applicatie.BCB_PRO) { return; }

            try
            {
                if (MagStatistiekenWegschrijven)
                {
                    throw new DhException("De cruciale regel hieronder (BCBPLAAT_ZOEKSESSIE_SCHRIJFSTATWEG) is nog niet hersteld.");
                }
            }
            catch (Exception ex)
            {
                // Newlines in the exception text are replaced by tabs, so the whole stack trace
                // stays on one log line.
                DhDbLog.LogError("BCBPLAAT_ZOEKSESSIE_SCHRIJFSTATWEG4", DhDbLogSeverity.Error, ex.ToString().Replace(Environment.NewLine, "\t"));
            }
        }

        /// <summary>
        /// Returns the raw breadcrumb titles in stored order, without the start text and without
        /// capitalising. HuidigeZoekTermenAlsURL joins these titles.
        /// </summary>
        public List<string> ZoektermBreadcrumb()
        {
            List<string> lLijst = new System.Collections.Generic.List<string>();

            foreach (ZoekboomBreadCrumb zbc in this.ZoekboomBreadcrumbs)
            {
                lLijst.Add(zbc.Titel);
            }
            return lLijst;
        }

        /// <summary>
        /// Returns one URL per breadcrumb, in the same order. A term breadcrumb gives "/?zoekterm="
        /// plus its term, which is not URL-encoded. A tree breadcrumb gives the "/groep/..." path
        /// that ZoekboomBreadcrumbUrl builds.
        /// </summary>
        public List<string> ZoektermBreadcrumbUrl()
        {
            List<string> lResultaat = new List<string>();
            var lBreadcrumb = this.ZoekboomBreadcrumbs;
            // ZoekboomBreadcrumbUrl adds exactly one entry per breadcrumb after its leading "/",
            // for term and tree breadcrumbs alike. That is what keeps the lIdx + 1 lookup in step.
            var lBreadcrumbUrls = ZoekboomBreadcrumbUrl();
            for (int lIdx = 0; lIdx < lBreadcrumb.Count; lIdx++)
            {
                if (lBreadcrumb[lIdx].HeeftZoekTerm)
                {
                    lResultaat.Add("/?zoekterm=" + lBreadcrumb[lIdx].Term);
                }
                else
                {
                    // The URL list from ZoekboomBreadcrumbUrl starts with "/", so breadcrumb n
                    // matches URL n+1.
                    lResultaat.Add(lBreadcrumbUrls[lIdx + 1]);
                }
            }
            return lResultaat;
        }

        /// <summary>
        /// Builds the shareable URL part for the current selections. DO terms go into "?zoekterm="
        /// joined by "|", and property filters go into "&amp;eigfilter=" joined by "|", each
        /// URL-encoded. Example: DO terms "a" and "b" with one filter "c" give
        /// "?zoekterm=a|b&amp;eigfilter=c". Two cases at the end replace this string with a company
        /// path.
        /// </summary>
        public string ZoektermDOsEnEigenschappenUrl()
        {
            string lResultaat = "";
            // This prefix is compared against lowercased filter text, so it is written in
            // lowercase. AlleFilterEigenschappen has already turned single quotes into the double
            // quote this prefix ends with.
            string lFabrikantString = "nl-sfb bevat \"";
            List<string> lDOLijst = new List<string>();
            List<string> lEigenschappenLijst;
            // Only DO selections are taken. Their terms are right-trimmed and then put in reverse
            // of UndoLijst order.
            foreach (DOSel d in this.mController.UndoLijst.Where(d => d is DOSel).ToList())
            {
                lDOLijst.Add(d.Term.TrimEnd());
            }
            lDOLijst.Reverse();

            // AlleFilterEigenschappen returns the labels cut before "(" and with the first letter
            // capitalised.
            lEigenschappenLijst = this.AlleFilterEigenschappen();
            if (lEigenschappenLijst.Count == 1 && lEigenschappenLijst[0].ToLower().Contains(lFabrikantString) && lDOLijst.Count == 0)
            {
                // When the only filter is the "nl-sfb bevat" property and there is no DO term,
                // that filter is turned into an SFBGRP search term. Its value is taken from the
                // lowercased filter text after the prefix, with the closing quote removed.
                lDOLijst.Add("SFBGRP" + lEigenschappenLijst[0].ToLower().Substring(lFabrikantString.Length, lEigenschappenLijst[0].Length - lFabrikantString.Length).TrimEnd(new char[] { '"' }));
                // Example: the filter text Nl-sfb bevat "21" becomes the DO term SFBGRP21. The
                // filter is then dropped, so it is not also written as an eigfilter.
                lEigenschappenLijst.RemoveAt(0);
            }
            foreach (string lDO in lDOLijst)
            {
                // The "?zoekterm=" prefix is written only before the first term. With no DO terms
                // the string stays empty.
                if (String.IsNullOrEmpty(lResultaat)) lResultaat += "?zoekterm=";
                lResultaat += System.Web.HttpUtility.UrlEncode(lDO) + "|";
            }
            // Drops the "|" left after the last term.
            lResultaat = lResultaat.TrimEnd(new char[] { '|' });
            if (lEigenschappenLijst.Count != 0)
            {
                lResultaat += "&eigfilter=";
                foreach (string lEigTerm in lEigenschappenLijst)
                {
                    lResultaat += System.Web.HttpUtility.UrlEncode(lEigTerm.TrimEnd()) + "|";
                }
                lResultaat = lResultaat.TrimEnd(new char[] { '|' });
            }
            // A search for a single manufacturer alone gives the company product URL instead of a
            // query string.
            if (mFabrikantenTeller.Count == 1 && lDOLijst.Count == 1 && lEigenschappenLijst.Count == 0)
            {
                if (mFabrikantenTeller.First().Key == lDOLijst[0])
                {
                    // Example: a single DO term equal to the one counted manufacturer name gives
                    // "/bedrijf/", then PadenHelper.SEOfolder of that name, then "/producten".
                    lResultaat = "/bedrijf/" + PadenHelper.SEOfolder(mFabrikantenTeller.First().Key) + "/producten";
                }
            }
            else if (this.mZoekTermenLijst != null && this.mZoekTermenLijst.Count == 1 && lDOLijst != null && lDOLijst.Count == 1 && lEigenschappenLijst.Count == 0 && this.mZoekTermenLijst[0].IcoonIndex == 2 && this.mZoekTermenLijst[0].Term == lDOLijst[0])
            {
                // This is an else branch, so it is skipped whenever the counter has one entry and
                // there is exactly one DO term and no filter, even when the names differ. It
                // applies when the single autocomplete item has IcoonIndex 2 and the same term as
                // the single DO term, and this path has no "/producten" suffix.
                lResultaat = "/bedrijf/" + PadenHelper.SEOfolder(this.mZoekTermenLijst[0].Term);
            }
            return lResultaat;
        }

        /// <summary>
        /// StartTekst comes first, so the list is one longer than the breadcrumbs and lines up
        /// index for index with ZoekboomBreadcrumbUrl. Titles are shown with their first letter
        /// capitalised.
        /// </summary>
        public List<string> ZoekboomBreadcrumb()
        {
            List<string> lZoekterms = new List<string>();
            lZoekterms.Add(StartTekst);
            foreach (ZoekboomBreadCrumb ziw in mZoekboomBreadcrumbs)
            {
                lZoekterms.Add(ZoekSessie.CapitalizeFirstLetter(ziw.Titel));
            }
            return lZoekterms;
        }

        /// <summary>
        /// Returns the live list, not a copy, so callers that add or remove items change the
        /// session's breadcrumbs.
        /// </summary>
        public List<ZoekboomBreadCrumb> ZoekboomBreadcrumbs
        {
            get
            {
                return mZoekboomBreadcrumbs;
            }
        }
        public void ClearZoekboomBreadcrumbs()
        {
            mZoekboomBreadcrumbs.Clear();
        }
        /// <summary>
        /// Builds the navigation URLs: "/" for the start, then one entry per breadcrumb. Tree
        /// breadcrumbs extend a cumulative "/groep/..." path. For titles A and B the entries are
        /// "/", then "/groep/" plus SEOfolder(A), then that path plus "/" plus SEOfolder(B). A term
        /// breadcrumb gives "?zoekterm=" plus its raw term.
        /// </summary>
        public List<string> ZoekboomBreadcrumbUrl()
        {
            List<string> lUrls = new List<string>();
            lUrls.Add("/");
            string lQuery = "/groep";
            foreach (ZoekboomBreadCrumb ziw in mZoekboomBreadcrumbs)
            {
                lQuery += "/";
                if (!ziw.HeeftZoekTerm)
                {
                    lQuery += PadenHelper.SEOfolder(ziw.Titel);
                    lUrls.Add(lQuery);
                }
                else
                {
                    lUrls.Add("?zoekterm=" + ziw.Term);
                }
            }
            return lUrls;
        }

        /// <summary>
        /// Checks case-insensitively whether a filter label matches any selection in the history.
        /// Each term is compared as it is, and again after cutting it before its first "(" when it
        /// contains "(", ")" and "=". Example: "Dikte(d=20)" is cut to "Dikte" and matches "dikte",
        /// but "Dikte (d=20)" is cut to "Dikte " with its space and does not.
        /// </summary>
        public bool IsActiefInFilter(string filterItem)
        {
            string lFilterName = filterItem.ToLower();
            for (int i = 0; i < this.mController.UndoLijst.Count; i++)
            {
                ISel selection = this.mController.UndoLijst[i];
                string selectionTerm = selection.Term;
                DOSel DoSelection = selection as DOSel;
                // Negated DO selections are matched with the prefix "NIET ".
                if (DoSelection != null && DoSelection.IsNegatief)
                    selectionTerm = "NIET " + selectionTerm;
                if (selectionTerm.ToLower() == lFilterName)
                {
                    return true;
                }
                else if (selectionTerm.Contains('(') && selectionTerm.Contains(')') && selectionTerm.Contains('='))
                {
                    // A "(" at index 0 leaves the term whole.
                    int lih = selectionTerm.IndexOf("(");
                    if (lih > 0)
                        selectionTerm = selectionTerm.Substring(0, lih);
                }
                if (selectionTerm.ToLower() == lFilterName)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Lists every selection from the last index down to the first, each followed by " ,", so
        /// the text always ends with " ,". With no selections it is just "ZOEKTERM : ".
        /// </summary>
        public string InfoRegel()
        {
            string lResultaat = "ZOEKTERM : ";
            for (int i = this.mController.UndoLijst.Count - 1; i >= 0; i--)
            {
                lResultaat += this.mController.UndoLijst[i].ToString();
                lResultaat += " ,";
            }
            return lResultaat;
        }

        /// <summary>
        /// Empty when nothing was found. "object" is used for exactly one hit and "objecten" for
        /// more.
        /// </summary>
        public string InfoRegel2()
        {
            string lResultaat = "";
            if (this.AantalGevondenVarianten > 0)
            {
                lResultaat += string.Format("Resultaat: {0} {1}", this.AantalGevondenVarianten, (this.AantalGevondenVarianten > 1 ? "objecten" : "object"));
            }
            return lResultaat;
        }

        public int AantalGevonden()
        {
            return this.AantalGevondenVarianten;
        }

        /// <summary>
        /// Reads the results of SessieHelper.ZoekSessie rather than this instance's list. The cast
        /// in the filter turns any item that is not a ZoekResultaatBouwdeel into null, so the list
        /// has to hold search results, not tree items.
        /// </summary>
        public string InfoRegelVergelijken()
        {
            string lResultaat = "";
            List<ZoekResultaatItem> zrbLijst = TelteNor.Helpers.SessieHelper.ZoekSessie.ZoekResultaat();
            List<ZoekResultaatItem> VergelijkLijst = zrbLijst.Where((d) => (d as ZoekResultaatBouwdeel).Vergelijken).ToList();
            int lAantal = VergelijkLijst.Count;
            lResultaat += string.Format("Vergelijken: {0} objecten", lAantal);
            return lResultaat;
        }

        public string InfoRegel3()
        {
            string lResultaat = "";
            // AantalPaginas is never below 1, so zero hits read "0 varianten - Pagina 1 van 1".
            lResultaat += string.Format("{0} varianten - Pagina {1} van {2}", this.AantalGevondenVarianten, this.HuidigePagina, this.AantalPaginas);
            return lResultaat;
        }

        public string InfoRegel4()
        {
            string lResultaat = "";
            // AantalGevondenObjecten sums the EBO counts before filtering, while
            // AantalGevondenVarianten counts only the shown variants, so the two numbers can
            // differ.
            lResultaat += string.Format("{0} objecten met in totaal {1} varianten gevonden - Pagina {2} van {3}", this.AantalGevondenObjecten, this.AantalGevondenVarianten, this.HuidigePagina, this.AantalPaginas);
            return lResultaat;
        }

        /// <summary>
        /// Returns the keys of mSoortenLijst, sorted in the default culture-aware string order. The
        /// counts are read separately through SoortenTeller.
        /// </summary>
        public List<string> Soorten()
        {
            List<string> lResult = new List<string>();
            foreach (var lKV in this.mSoortenLijst)
            {
                lResult.Add(lKV.Key);
            }
            lResult.Sort();
            return lResult;
        }
        public int AantalSoorten()
        {
            return this.mSoortenLijst.Count;
        }
        /// <summary>
        /// Returns, as "(n)", the count of the first key that contains the given text,
        /// case-insensitively. Because this is a substring test, "dak" also matches a key such as
        /// "plat dak". With several matches, the dictionary's enumeration order decides. No match
        /// gives an empty string.
        /// </summary>
        public string SoortenTeller(string welke)
        {
            foreach (var lKV in mSoortenLijst)
            {
                if (lKV.Key.ToLower().Contains(welke.ToLower()))
                    return string.Format("({0})", lKV.Value);
            }
            return "";
        }
        /// <summary>
        /// The getter forces true when there is exactly one soort or when all four category lists
        /// are empty. Otherwise it returns the stored flag, which Reset sets to false.
        /// </summary>
        public bool ToonAlleKeuzes
        {
            get
            {
                if (mSoortenLijst.Count == 1)
                    return true;
                if (mSoortenLijst.Count == 0 && mOpbouwLijst.Count == 0 && mPatronenLijst.Count == 0 && mMateriaalLijst.Count == 0)
                    return true;
                return (mToonAlleKeuzes == true);
            }
            set
            {
                this.mToonAlleKeuzes = value;
            }
        }
        /// <summary>
        /// Gathers the labels the user has active. First come the opbouw, patronen and grondstoffen
        /// keys that IsActiefInFilter matches. DO selection labels not already present are then
        /// inserted at index 0, so they end up in front of the category labels, in reverse of
        /// UndoLijst order.
        /// </summary>
        public List<string> ActieveKeuzes()
        {
            List<string> lResult = new List<string>();
            Soorten();
            foreach (string lStr in this.Opbouw())
            {
                if (this.IsActiefInFilter(lStr))
                    lResult.Add(lStr);
            }
            foreach (string lStr in this.Patronen())
            {
                if (this.IsActiefInFilter(lStr))
                    lResult.Add(lStr);
            }

            foreach (string lStr in this.Grondstoffen())
            {
                if (this.IsActiefInFilter(lStr))
                    lResult.Add(lStr);
            }

            foreach (ISel item in this.mController.UndoLijst)
            {
                DOSel dellie = item as DOSel;
                if (item is DOSel && dellie != null)
                {
                    try
                    {
                        // DO selections whose first DO has this class value are left out. An empty
                        // DOs list makes First() throw, and that selection is skipped by the empty
                        // catch.
                        if (dellie.DOs.First().DOT.KlasseEnum == (DhDbKlasseEnum)30) continue;

                        var lNaam = item.ToString();
                        if (!lResult.Contains(lNaam))
                            lResult.Insert(0, lNaam);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            return lResult;
        }
        /// <summary>
        /// Same pattern as Soorten, for mPatronenLijst. The sorted keys come from here and the
        /// counts from PatronenTeller.
        /// </summary>
        public List<string> Patronen()
        {
            List<string> lResult = new List<string>();
            foreach (var lKV in this.mPatronenLijst)
            {
                lResult.Add(lKV.Key);
            }
            lResult.Sort();
            return lResult;
        }
        public int AantalPatronen()
        {
            return this.mPatronenLijst.Count;
        }
        /// <summary>
        /// Substring match like SoortenTeller, with the same first-match rule, and "" when nothing
        /// matches.
        /// </summary>
        public string PatronenTeller(string welke)
        {
            foreach (var lKV in mPatronenLijst)
            {
                if (lKV.Key.ToLower().Contains(welke.ToLower()))
                    return string.Format("({0})", lKV.Value);
            }
            return "";
        }
        /// <summary>
        /// Same pattern as Soorten, for mOpbouwLijst.
        /// </summary>
        public List<string> Opbouw()
        {
            List<string> lResult = new List<string>();
            foreach (var lKV in this.mOpbouwLijst)
            {
                lResult.Add(lKV.Key);
            }
            lResult.Sort();
            return lResult;
        }
        public int AantalOpbouw()
        {
            return this.mOpbouwLijst.Count;
        }
        public string OpbouwTeller(string welke)
        {
            foreach (var lKV in mOpbouwLijst)
            {
                if (lKV.Key.ToLower().Contains(welke.ToLower()))
                    return string.Format("({0})", lKV.Value);
            }
            return "";
        }
        /// <summary>
        /// Returns the material keys plus the labels of DO selections whose first DO is of class
        /// MATGRS, without duplicates, sorted. AantalGrondstoffen counts only the dictionary, so it
        /// can be lower than the length of this list.
        /// </summary>
        public List<string> Grondstoffen()
        {
            List<string> lResult = new List<string>();
            foreach (var lKV in this.mMateriaalLijst)
            {
                lResult.Add(lKV.Key);
            }

            foreach (ISel item in this.mController.UndoLijst)
            {
                if (item is DOSel)
                {
                    try
                    {
                        DOSel lDosel = item as DOSel;
                        // A selection with an empty DOs list throws here and is skipped by the
                        // empty catch.
                        if (lDosel.DOs.First().DOT.KlasseEnum != DorviNo.DhDbKlasseEnum.MATGRS) continue;

                        var lNaam = item.ToString();

                        if (!lResult.Contains(lNaam))
                            lResult.Add(lNaam);
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            lResult.Sort();
            return lResult;
        }
        public int AantalGrondstoffen()
        {
            return this.mMateriaalLijst.Count;
        }

        /// <summary>
        /// Concatenates the four lists, each sorted on its own. The whole is not sorted again, and
        /// a label can appear in more than one part.
        /// </summary>
        public List<string> SoortenOpbouwPatronen()
        {
            List<string> lResult = new List<string>();
            lResult.AddRange(this.Soorten());
            lResult.AddRange(this.Opbouw());
            lResult.AddRange(this.Patronen());
            lResult.AddRange(this.Grondstoffen());
            return lResult;
        }

        /// <summary>
        /// Counts dictionary entries only, so material labels that come only from DO selections are
        /// not included.
        /// </summary>
        public int AantalFilters()
        {
            int lAantal = 0;
            lAantal += this.mOpbouwLijst.Count;
            lAantal += this.mPatronenLijst.Count;
            lAantal += this.mSoortenLijst.Count;
            lAantal += this.AantalGrondstoffen();
            return lAantal;
        }

        /// <summary>
        /// search for a type of EigInfo among the current search results. Matching by name and by selected objects (from the ZoekController).
        /// Selected EigInfos are ignored.
        /// </summary>
        /// <param name="welkeEigenschap">SysName</param>
        /// <returns>List of EigInfos with these specifications, or null if none found</returns>
        public List<EigInfo> GeefFilterbareEigenschap(string welkeEigenschap)
        {
            // The BOT tree is copied before filtering, so RemoveAll leaves BOTInfo.BOTDOTDOBoom
            // itself unchanged. BOTs with a negative volgorde index are dropped, and only the ids
            // of the rest are passed to GeefActieveEigs.
            List<BOTInfo> bots = new List<BOTInfo>(BOTInfo.BOTDOTDOBoom);
            bots.RemoveAll(PredBOT => ZoekController.NaarVolgordeIndex(PredBOT) < 0);
            List<Guid> botids = bots.ConvertAll(ConvBOT => ConvBOT.ID);
            List<EigInfo> filters = new List<EigInfo>();

            foreach (EigInfo lid in this.mController.GeefActieveEigs(botids))
            {
                // Properties already selected in a filter are skipped, so an applied filter is not
                // offered again.
                if (this.mController.IsEigGeselecteerd(lid)) continue;

                // The name test ignores case, and the EigInfo must also report Geldig.
                if (string.Compare(welkeEigenschap, lid.SysNaam, true) == 0 && lid.Geldig)
                {
                    filters.Add(lid);
                }
            }

            // A copy of all name matches is kept, so the distance-zero narrowing below can be
            // undone when it leaves nothing.
            var AlleFilters = new List<EigInfo>();
            AlleFilters.AddRange(filters);
            // The search is narrowed to BOTs at distance zero. When that removes everything, all
            // matches are restored.
            filters.RemoveAll(PredEig => !this.mController.GeefBOTsMetAfstandZero().Contains(PredEig.DOT.BOT));
            if (filters.Count == 0) filters.AddRange(AlleFilters);
            // Callers such as SelecteerEigenschap treat null as "no such property" and return
            // false.
            if (filters.Count == 0) return null;
            return filters;
        }
        /// <summary>
        /// Returns the EigSel entries of the history in reverse of UndoLijst order, the same order
        /// AlleFilterEigenschappen uses.
        /// </summary>
        public List<EigSel> AlleEigSelFilter()
        {
            List<EigSel> lResult = new List<EigSel>();
            foreach (ISel lisel in this.mController.UndoLijst)
            {
                if (lisel is EigSel)
                {
                    lResult.Add(lisel as EigSel);
                }
            }
            lResult.Reverse();
            return lResult;
        }
        /// <summary>
        /// Turns each EigSel into a display label. It takes ToString, or Term when ToString throws,
        /// cuts the text before a "(" that is not at the start, changes single quotes to double
        /// quotes and capitalises the first letter. Example: dikte 'x' (3) becomes Dikte "x" with a
        /// trailing space. The list is returned in reverse of UndoLijst order.
        /// </summary>
        public List<string> AlleFilterEigenschappen()
        {
            List<string> lResult = new List<string>();
            foreach (ISel lisel in this.mController.UndoLijst)
            {
                if (lisel is EigSel)
                {

                    string lTerm = "";
                    try
                    {
                        lTerm = lisel.ToString();
                    }
                    catch (Exception)
                    {
                        lTerm = lisel.Term;
                    }
                    int pos = lTerm.IndexOf("(");
                    if (pos > 0)
                    {
                        lTerm = lTerm.Substring(0, pos);
                    }
                    lTerm = lTerm.Replace("'", "\"");
                    lResult.Add(ZoekSessie.CapitalizeFirstLetter(lTerm));
                }
            }
            lResult.Reverse();
            return lResult;
        }

        /// <summary>
        /// returns the DOs in the zoekterm that match the EigInfos of the given filtered EigSel
        /// </summary>
        /// <param name="filter">EigSel element for which to take the matching Eigenschappen</param>
        /// <returns>List of matching DOs</returns>
        public List<Tuple<Guid, int>> GeefSoortDOsVoorEigInfos(EigInfo filter)
        {
            // Wraps the single EigInfo in a list, because the controller method takes a list.
            List<EigInfo> filters = new List<EigInfo>();
            filters.Add(filter);
            return this.mController.GeefSoortDOsVoorEigInfos(filters);
        }

        /// <summary>
        /// all current result pages Eigenschappen at DOT==0%, or DOT==20% if no 0% found
        /// </summary>
        /// <returns>search results EigInfo list</returns>
        public List<string> ZoekbareEigenschappen()
        {
            // Uses the same BOT filtering as GeefFilterbareEigenschap. Unselected properties on
            // the chosen BOTs are collected once per SysNaam, with the first one met winning. They
            // are sorted with the controller's Compare and returned as names only.
            List<BOTInfo> bots = new List<BOTInfo>(BOTInfo.BOTDOTDOBoom);
            bots.RemoveAll(PredBOT => ZoekController.NaarVolgordeIndex(PredBOT) < 0);
            List<Guid> botids = bots.ConvertAll(ConvBOT => ConvBOT.ID);
            List<BOTInfo> vilterboten = this.mController.GeefBOTsMetAfstandZero();
            // BOTs at distance one are used when none is at distance zero. Only the first EigInfo
            // for each SysNaam is kept.
            if (vilterboten.Count == 0) vilterboten = this.mController.GeefBOTsMetAfstandEen();
            List<EigInfo> filters = new List<EigInfo>();

            foreach (EigInfo Eig in this.mController.GeefActieveEigs(botids))
            {
                if (!this.mController.IsEigGeselecteerd(Eig))
                {
                    if (vilterboten.Contains(Eig.DOT.BOT) && !filters.Exists(GetoondeEig => GetoondeEig.SysNaam == Eig.SysNaam))
                    {
                        filters.Add(Eig);
                    }
                }
            }
            filters.Sort(mController.Compare);
            List<string> lResult = new List<string>();
            foreach (EigInfo lItem in filters)
            {
                lResult.Add(lItem.SysNaam);
            }
            return lResult;
        }

        /// <summary>
        /// Built from a new ZoekController rather than this session's controller, sorted by that
        /// controller, and without the abstract manufacturer. It is then kept for the rest of the
        /// session, because MaakCacheLeeg does not clear it.
        /// </summary>
        public List<Fabrikant> FabrikantenInfo()
        {
            if (mAlleFabrikantenLijst == null)
            {
                mAlleFabrikantenLijst = new List<Fabrikant>();
                ZoekController lZoekController = new ZoekController();
                List<BedrInfo> lFabrikantenLijst = lZoekController.GeefActieveBedrs();
                lZoekController.Sorteer(lFabrikantenLijst);
                foreach (BedrInfo lbi in lFabrikantenLijst)
                {
                    if (BedrInfo.AbstractBedr == lbi) { continue; }
                    mAlleFabrikantenLijst.Add(Fabrikant.Get(lbi, false));
                }

            }
            return this.mAlleFabrikantenLijst;
        }
        public int TellerAantalBedrijven()
        {
            // Counted once from a new ZoekController and then reused. -1 marks "not counted yet".
            if (this.mTellerAantalFabrikanten < 0)
            {
                var lLijst = new ZoekController().GeefActieveBedrs();
                this.mTellerAantalFabrikanten = lLijst.Count;
            }
            return this.mTellerAantalFabrikanten;
        }
        public int TellerAantalProducten()
        {
            // Recounted on every call from the controller's model objects. The field only keeps
            // the last count.
            this.mTellerAantalProducten = this.Controller.Model.Objecten.Count;
            return this.mTellerAantalProducten;
        }

        /// <summary>
        /// Builds the names of manufacturers that have products, are flagged UitgebreidTonen and
        /// have a non-zero count in mFabrikantenTeller. The list is cached until MaakCacheLeeg. As
        /// a side effect it sets mAantalFabrikanten: for example, 3 names give "3", 12 give "8" and
        /// none give "1".
        /// </summary>
        public List<string> Fabrikanten()
        {
            if (mResultaatFabrikanten != null)
                return mResultaatFabrikanten;

            // The counter is only filled by VerversResultaten. A call before any refresh therefore
            // finds every manufacturer at "(0)" and returns an empty list, which stays cached
            // until the next refresh.
            mResultaatFabrikanten = new List<string>();
            List<BedrInfo> lFabrikantenLijst = new List<BedrInfo>();

            // lFabrikantenLijst is always empty here, so active manufacturers are always loaded.
            if (lFabrikantenLijst.Count == 0 || this.mController.IsSingulier)
            {
                lFabrikantenLijst = this.mController.GeefActieveBedrs();
            }

            if (lFabrikantenLijst.Count == 0 && this.mController.BedrLijst.Count == 0)
            {
                lFabrikantenLijst = this.mController.GeefActieveBedrs();
            }

            // Sorting uses the controller's order, so the names come out in that order.
            this.mController.Sorteer(lFabrikantenLijst);

            foreach (BedrInfo lbi in lFabrikantenLijst)
            {
                if (lbi.HeeftProducten)
                {
                    // Manufacturers whose counter reads "(0)" have no visible results and are left
                    // out.
                    if (FabrikantenTeller(lbi.Naam) == "(0)") continue;
                    if (lbi.UitgebreidTonen)
                        mResultaatFabrikanten.Add(lbi.Naam);
                }
            }
            // Limits the display count to 8, and uses at least 1 when the list is empty.
            if (mResultaatFabrikanten.Count >= 8)
            {
                mAantalFabrikanten = "8";
            }
            else
            {
                mAantalFabrikanten = string.Format("{0}", (mResultaatFabrikanten.Count == 0 ? 1 : mResultaatFabrikanten.Count));
            }
            return this.mResultaatFabrikanten;

        }


        /// <summary>
        /// Lists the manufacturers without products that are flagged UitgebreidTonen, leaving out
        /// the abstract manufacturer, and caches the list like Fabrikanten. It also writes
        /// mAantalFabrikanten from its own count. AantalFabrikanten only rebuilds Fabrikanten when
        /// that cache is empty, so whichever list was built last decides the value
        /// AantalFabrikanten returns.
        /// </summary>
        public List<string> FabrikantenZonderProducten()
        {
            if (this.mResultaatFabrikantenZonderProducten != null)
                return this.mResultaatFabrikantenZonderProducten;

            this.mResultaatFabrikantenZonderProducten = new List<string>();
            List<BedrInfo> lFabrikantenLijst = new List<BedrInfo>();
            if (lFabrikantenLijst.Count == 0 || this.mController.IsSingulier)
            {
                lFabrikantenLijst = this.mController.GeefActieveBedrs();
            }
            if (lFabrikantenLijst.Count == 0 && this.mController.BedrLijst.Count == 0)
            {
                lFabrikantenLijst = this.mController.GeefActieveBedrs();
            }
            this.mController.Sorteer(lFabrikantenLijst);
            foreach (BedrInfo lbi in lFabrikantenLijst)
            {
                if (lbi == null || BedrInfo.AbstractBedr != lbi)
                {
                    if (!lbi.HeeftProducten)
                    {
                        if (lbi.UitgebreidTonen)
                            this.mResultaatFabrikantenZonderProducten.Add(lbi.Naam);
                    }
                }
            }
            if (mResultaatFabrikantenZonderProducten.Count >= 8)
            {
                mAantalFabrikanten = "8";
            }
            else
            {
                mAantalFabrikanten = string.Format("{0}", (mResultaatFabrikantenZonderProducten.Count == 0 ? 1 : mResultaatFabrikantenZonderProducten.Count));
            }
            return this.mResultaatFabrikantenZonderProducten;
        }
        /// <summary>
        /// Calling this builds the GoudenGidsFabrikanten and FabrikantenZonderProducten caches as a
        /// side effect.
        /// </summary>
        public bool FabrikantenZonderProductenTonen()
        {
            if (mController.UndoLijst.Count == 0) return false;
            if (IsFabrikantenPortal) return false;
            if (this.GoudenGidsFabrikanten().Count + this.FabrikantenZonderProducten().Count == 0) return false;
            return true;

        }

        /// <summary>
        /// Collects manufacturers that have no products, whose counter reads "(0)" and that are not
        /// flagged UitgebreidTonen. Their names are cached like the other manufacturer lists.
        /// </summary>
        public List<string> GoudenGidsFabrikanten()
        {
            if (mResultaatGoudenGidsFabrikanten != null)
                return this.mResultaatGoudenGidsFabrikanten;

            this.mResultaatGoudenGidsFabrikanten = new List<string>();
            List<BedrInfo> lFabrikantenLijst = new List<BedrInfo>();
            if (lFabrikantenLijst.Count == 0 || this.mController.IsSingulier)
            {
                lFabrikantenLijst = this.mController.GeefActieveBedrs();
            }
            if (lFabrikantenLijst.Count == 0 && this.mController.BedrLijst.Count == 0)
            {
                lFabrikantenLijst = this.mController.GeefActieveBedrs();
            }
            // GeefGoudenGidsBedrijven supplies the starting BedrInfo list, which is sorted and
            // adjusted below.
            List<BedrInfo> lGoudenGidsLijst = this.mController.GeefGoudenGidsBedrijven();
            this.mController.Sorteer(lFabrikantenLijst);
            this.mController.Sorteer(lGoudenGidsLijst);
            foreach (BedrInfo lbi in lFabrikantenLijst)
            {
                if (!lbi.HeeftProducten)
                {
                    // Only manufacturers without products and without results are considered.
                    // Extended entries are removed from the gold-guide list, and other entries are
                    // added and named.
                    if (FabrikantenTeller(lbi.Naam) != "(0)") continue;
                    if (lbi.UitgebreidTonen)
                        lGoudenGidsLijst.Remove(lbi);
                    else
                    {
                        if (!lGoudenGidsLijst.Contains(lbi))
                        {
                            lGoudenGidsLijst.Add(lbi);
                        }
                        this.mResultaatGoudenGidsFabrikanten.Add(lbi.Naam);
                    }
                }
            }
            return this.mResultaatGoudenGidsFabrikanten;
        }

        /// <summary>
        /// True only when no variant is shown and the last UndoLijst entry is a manufacturer DO
        /// selection.
        /// </summary>
        public bool Slechts1FabrikantEnNietsGevonden()
        {
            if (this.AantalGevondenVarianten != 0) return false;
            return zoekResultaatMet1Fabrikant();
        }
        public string Verwijzing()
        {
            // This expects ZoekTermenLijst to hold at least one item.
            return "/bedrijf/" + PadenHelper.SEOfolder(mZoekTermenLijst[0].Term);
        }

        /// <summary>
        /// Finds the first key that contains the given name, case-insensitively, and returns its
        /// count as "(n)". "(0)" is both the count of an entry with zero and the answer when
        /// nothing matches, and the manufacturer lists treat it as "no results". A short name can
        /// match a longer key: with keys "Alpha" and "Alpha Plus", "alpha" returns whichever the
        /// dictionary yields first.
        /// </summary>
        public string FabrikantenTeller(string welke)
        {
            foreach (var lKV in this.mFabrikantenTeller)
            {
                if (lKV.Key.ToLower().Contains(welke.ToLower()))
                    return string.Format("({0})", lKV.Value);
            }
            return "(0)";
        }
        public string AantalFabrikanten
        {
            get
            {
                // Fabrikanten is called only for its side effect on mAantalFabrikanten. Once that
                // list is cached, the call no longer changes the value.
                this.Fabrikanten();
                return mAantalFabrikanten;
            }
        }

        /// <summary>
        /// Returns the live histogram list that VerversResultaten fills, not a copy.
        /// </summary>
        public List<Int32> AantalMetGrotereAfstandTotBron()
        {
            return mAantalEnAfstandTotBron;
        }

        /// <summary>
        /// Returns the live list, so changes made by the caller are seen by paging and export.
        /// </summary>
        public List<ZoekResultaatItem> ZoekResultaat()
        {
            return this.mZoekResultaaten;
        }
        /// <summary>
        /// Resets the instance of every result except the given one, compared by reference.
        /// </summary>
        public void ResetInstantiesBehalve(ZoekResultaatItem e)
        {
            // Every result is cast to ZoekResultaatBouwdeel, so a ZoekboomItem in the list would
            // throw here.
            foreach (ZoekResultaatBouwdeel f in mZoekResultaaten)
            {
                if (f != e) f.ResetInstantie();
            }
        }

        public ZoekResultaatVergelijkList VergelijkResultaten
        {
            get
            {
                return this.mVergelijkenResultaat;
            }
        }

        public string VergelijkenPaginaAanroeper { get; set; }

        public String GetCollapseFabrikanten
        {
            set
            {
                this.mCollapseFabrikanten = value;
            }
            get
            {
                return this.mCollapseFabrikanten;
            }
        }

        public String GetCollapseFabrikanten2
        {
            set
            {
                this.mCollapseFabrikanten2 = value;
            }
            get
            {
                // When the product manufacturer list has been built and is empty, "in" is returned
                // if either of the other two lists has entries, whatever was stored. This call may
                // build those two caches.
                if (this.mResultaatFabrikanten != null && this.mResultaatFabrikanten.Count == 0)
                {
                    if (FabrikantenZonderProducten().Count != 0 || GoudenGidsFabrikanten().Count != 0)
                        return "in";
                }
                return this.mCollapseFabrikanten2;
            }
        }
        public String GetCollapseFilters
        {
            set
            {
                this.mCollapseFilters = value;
            }
            get
            {
                return this.mCollapseFilters;
            }
        }
        public String GetCollapseEigenschappen
        {
            set
            {
                this.mCollapseEigenschappen = value;
            }
            get
            {
                return this.mCollapseEigenschappen;
            }
        }

        /// <summary>
        /// The HuidigeZichtbareInstantie setter resets this to "".
        /// </summary>
        public String ZichtbareModel
        {
            set
            {
                this.mZichtbaarModel = value;
            }
            get
            {
                return this.mZichtbaarModel;
            }
        }

        public bool WasVanTypen
        {
            set
            {
                this.mWasVanTypen = value;
            }
            get
            {
                return this.mWasVanTypen;
            }
        }

        public bool AbstractAlsLaatsteTonen
        {
            set
            {
                this.mAbstractAlsLaatsteTonen = value;
            }
            get
            {
                return this.mAbstractAlsLaatsteTonen;
            }
        }

        public ReclameJongen ReclameJongen
        {
            get
            {
                return this.mAdvertenties;
            }
        }

        public bool AfbeeldenAlsTegels
        {
            set
            {
                this.mAfbeeldenAlsTegels = value;
            }
            get
            {
                return this.mAfbeeldenAlsTegels;
            }
        }

        /// <summary>
        /// False for an empty list. Only the type of the first item decides, so a manufacturer tile
        /// at index 0 counts as search results.
        /// </summary>
        public Boolean AfbeeldenZoekboom()
        {
            // Als de zoekterm nog niet is uitgekozen tonen we de zoekboom
            if (ZoekResultaat().Count() == 0)
                return false;
            if (ZoekResultaat()[0] is ZoekboomItem)
                return true;
            return false;
        }

        /// <summary>
        /// Built only while the list is empty. Later calls return the same list, even after a new
        /// search, until something empties it.
        /// </summary>
        public ZoekResultaatVergelijkList ResultaatVergelijkenPagina()
        {
            if (this.mVergelijkenResultaat.Count == 0)
            {
                // The foreach casts every item to ZoekResultaatBouwdeel, so it expects
                // SessieHelper.ZoekSessie to hold search results rather than tree items.
                foreach (ZoekResultaatBouwdeel lZrb in TelteNor.Helpers.SessieHelper.ZoekSessie.ZoekResultaat())
                {
                    // Exact type check, so manufacturer tiles are never compared. The comparison
                    // list is built once and reused until it is emptied.
                    if (lZrb.Vergelijken && lZrb.GetType() == typeof(ZoekResultaatBouwdeel))
                    {
                        this.mVergelijkenResultaat.Add(new ZoekResultaatVergelijkItem(lZrb));
                    }
                }
                VergelijkenHelper lHlpr = new VergelijkenHelper();
                // VergelijkenHelper.Vergelijken then works on the finished list as a whole.
                lHlpr.Vergelijken(this.mVergelijkenResultaat);

            }
            return this.mVergelijkenResultaat;
        }

        /// <summary>
        /// get Fabrikant object from current search results
        /// </summary>
        /// <param name="bedrijf">Name of the company to find</param>
        /// <returns>the company Fabrikant</returns>
        public Fabrikant FabrikantenInfo(string bedrijf)
        {
            // Looks the company up in a new Zoektocht's GeefBedrs list, not in this session's
            // results. The name is first matched against PadenHelper.SEOfolder of each company
            // name, and only in the manufacturer portal is a plain name match tried next. Null
            // means no company matched.
            Zoektocht lZoekTocht = new Zoektocht();
            var lBedrijven = lZoekTocht.GeefBedrs();

            BedrInfo lResult = lBedrijven.Where(e => PadenHelper.SEOfolder(e.Naam) == bedrijf).ToList().FirstOrDefault();
            if (lResult == null && IsFabrikantenPortal)
            {
                lResult = lBedrijven.Where(e => e.Naam == bedrijf).ToList().FirstOrDefault();
            }
            if (lResult == null) return null;

            return Fabrikant.Get(lResult, false);

        }
        public ProductInstantie HuidigeZichtbareInstantie
        {
            set
            {
                // Assigning an instance clears ZichtbareModel to an empty string, so the "3D
                // model" start value does not carry over.
                this.mHuidigeInstantie = value;
                this.ZichtbareModel = "";
            }
            get
            {
                return mHuidigeInstantie;
            }
        }
        public EigenschapWaarde HuidigeZichtbareEigenschap
        {
            set
            {
                this.mHuidigeEigenschap = value;
            }
            get
            {
                return mHuidigeEigenschap;
            }
        }
        public OpbouwWaarde HuidigeZichtbareOpbouw
        {
            set
            {
                this.mHuidigeOpbouw = value;
            }
            get
            {
                return mHuidigeOpbouw;
            }
        }
        public EigenschapFilter HuidigeZichtbareEigenschapFilter
        {
            set
            {
                this.mHuidigeEigenschapFilter = value;
            }
            get
            {
                return mHuidigeEigenschapFilter;
            }
        }

        public string PlaatjesPad
        {
            set
            {
                this.mPlaatjesPad = value;
            }
            get
            {
                return this.mPlaatjesPad;
            }
        }

        /// <summary>
        /// Stored in mPngPad. VulZoekResultaatBouwdeelMetPlaatjesEnOmschrijving also reads that
        /// field directly to choose between this folder and Content/png.
        /// </summary>
        public string ProductIconPad
        {
            set
            {
                this.mPngPad = value;
            }
            get
            {
                return this.mPngPad;
            }
        }
        /// <summary>
        /// Copies the searched-for values into a target instance. For each EigSel in the history,
        /// each of its properties that exists as an item on the target gets a value from the range
        /// criterion. Entries are visited in UndoLijst order, so a later EigSel on the same item
        /// overwrites an earlier one. A null target is ignored.
        /// </summary>
        public void ZetGezochteEigenschappenInInstantie(DhObject.DhInstantie doel)
        {
            if (doel == null)
                return;

            // Lees gezochte eigenschappen uit,
            // en installeer die waardes in de doelinstantie
            for (int i = 0; i < this.mController.UndoLijst.Count; i++)
            {
                EigSel lEselect = this.mController.UndoLijst[i] as EigSel;

                if (lEselect != null)
                {
                    foreach (CYMELIA.EigInfo lEig in lEselect.Eigs)
                    {
                        // Items are looked up by the property's SysNaam. A property the target
                        // does not have gives null and is skipped.
                        DhObject.DhItem eigItem = doel.Items[lEig.SysNaam];

                        if (eigItem != null)
                        {
                            // Exclusive interval bounds are stepped inward by 1, for example a
                            // bound of "> 5" fills in 6. Binary values are left as they are. When
                            // a minimum exists, the maximum is not used.
                            object lMin = lEselect.Bereikcriterium.GeefMinimum();
                            object lMax = lEselect.Bereikcriterium.GeefMaximum();

                            if (lEselect.Bereikcriterium is LorsaLin.DhBereikInterval)
                            {
                                // waarde is grenswaarde
                                if (lMin != null)
                                {
                                    if ((lEselect.Bereikcriterium as LorsaLin.DhBereikInterval).InclusiefMinimum)
                                        eigItem.Waarde = lMin;
                                    else
                                        switch (eigItem.WaardeType)
                                        {
                                            case LorsaLin.eItemWaardeType.DhBool:
                                                break;
                                            case LorsaLin.eItemWaardeType.DhDouble:
                                                // The unboxing casts need the bound to hold exactly
                                                // a double here, or an int in the default branch.
                                                // Any other boxed type throws InvalidCastException.
                                                eigItem.Waarde = (double)lMin + 1d;
                                                break;
                                            default:
                                                eigItem.Waarde = (int)lMin + 1;
                                                break;
                                        }
                                }
                                else if (lMax != null)
                                {
                                    if ((lEselect.Bereikcriterium as LorsaLin.DhBereikInterval).InclusiefMaximum)
                                        eigItem.Waarde = lMax;
                                    else
                                        switch (eigItem.WaardeType)
                                        {
                                            case LorsaLin.eItemWaardeType.DhBool:
                                                break;
                                            case LorsaLin.eItemWaardeType.DhDouble:
                                                // For an exclusive maximum the value steps down. For
                                                // example, "< 10" fills in 9 for an int item and "<
                                                // 2.5" fills in 1.5 for a double item.
                                                eigItem.Waarde = (double)lMax - 1d;
                                                break;
                                            default:
                                                eigItem.Waarde = (int)lMax - 1;
                                                break;
                                        }
                                }
                            }
                            else if ((lEselect.Bereikcriterium is LorsaLin.DhBereikLijst)
                              && (lEselect.Bereikcriterium as LorsaLin.DhBereikLijst).Waarden.Count != 0)
                            {
                                // The first list value is only filled in when the strictest range
                                // of the item accepts it.
                                LorsaLin.DhBereik lBereik = eigItem.StrengsteBereik;
                                if (lBereik != null)
                                {
                                    // VoldoetWaarde checks the candidate against the item's own
                                    // range, so a value outside that range leaves the item
                                    // unchanged.
                                    if (lBereik.VoldoetWaarde((lEselect.Bereikcriterium as LorsaLin.DhBereikLijst).Waarden[0], eigItem.WaardeType))
                                        eigItem.Waarde = (lEselect.Bereikcriterium as LorsaLin.DhBereikLijst).Waarden[0];
                                }
                            }
                        }
                    }
                }
            }
        }
        public ZoekResultaatBouwdeel HuidigeZichtbareResultaatBouwdeel
        {
            set;
            get;
        }

        /// <summary>
        /// Sum of the EBO counts from the last refresh, taken before any variant filtering.
        /// </summary>
        private Int32 AantalGevondenObjecten
        {
            get;
            set;
        }

        /// <summary>
        /// Number of variants shown by the last refresh. It drives AantalPaginas and the InfoRegel
        /// texts.
        /// </summary>
        private Int32 AantalGevondenVarianten
        {
            get;
            set;
        }

        /// <summary>
        /// Both constructors set this to 20, and AantalPaginas divides by it.
        /// </summary>
        private int AantalPerPagina
        {
            get;
            set;
        }
        public bool IsWoonConnectCallback
        {
            get
            {
                return !String.IsNullOrEmpty(this.mWoonConnectCallbackAdres);
            }
        }
        public string WoonConnectCallbackAdres
        {
            get { return this.mWoonConnectCallbackAdres; }
            set { this.mWoonConnectCallbackAdres = value; }
        }

        /**
         * 
         * Resultaten van de pagina
         * */
        public bool VolgendePagina()
        {
            // Example: 45 variants make 3 pages, so on page 3 this returns false and the page
            // stays at 3.
            if (this.HuidigePagina + 1 > this.AantalPaginas)
            {
                return false;
            }
            this.mHuidigePagina++;
            return true;
        }
        public bool VorigePagina()
        {
            // Page 1 is the floor, so from there this returns false.
            if (this.HuidigePagina - 1 < 1)
            {
                return false;
            }
            this.mHuidigePagina--;
            return true;
        }
        public bool EerstePagina()
        {
            this.mHuidigePagina = 1;
            return true;
        }
        public bool LaatstePagina()
        {
            // Jumps to AantalPaginas, which is 1 when nothing was found.
            this.mHuidigePagina = this.AantalPaginas;
            return true;
        }
        public bool GaNaarPagina(int welke)
        {
            // Only negative values are rejected, so 0 is accepted. ResultaatHuidigePagina then
            // clamps the negative start index to 0 and shows the first items.
            if (welke < 0)
            {
                return false;
            }
            if (welke > this.AantalPaginas)
            {
                return false;
            }
            this.mHuidigePagina = welke;
            return true;
        }

        private void ResetPagina()
        {
            this.mHuidigePagina = 1;
        }
        public int HuidigePagina
        {
            get
            {
                return this.mHuidigePagina;
            }
        }
        public int AantalPaginas
        {
            get
            {
                // Page count uses integer ceiling division, so 0 or 1 hits give 1 page, 20 hits
                // give 1 and 21 hits give 2 (with 20 per page). A zero AantalPerPagina would throw
                // DivideByZeroException.
                return (this.AantalGevondenVarianten - 1) / this.AantalPerPagina + 1;
            }
        }

        /// <summary>
        /// Null after Reset until AanvullenZoekTermen runs again.
        /// </summary>
        public List<TermenTabel.TermenListItem> ZoekTermenLijst
        {
            get { return this.mZoekTermenLijst; }

        }

        /// <summary>
        /// Replaces the results with the top-level tree entries and sets both counters to zero, so
        /// the page texts read zero hits. A null from Zoekboom() leaves the list empty.
        /// </summary>
        public void GeefZoekboom()
        {
            this.mZoekResultaaten.Clear();
            this.AantalGevondenObjecten = this.AantalGevondenVarianten = 0;

            List<ZoekboomItem> lStartPunten = this.Zoekboom.Zoekboom();

            if (lStartPunten == null)
                return;
            foreach (var lStartPunt in lStartPunten)
            {
                // Each entry gets its image, or its image path, before it is added.
                this.HaalPlaatjesOpEnVoegtoeAanZoekResultaten(lStartPunt);
            }
        }

        /// <summary>
        /// Returns the session to an empty search. The counters, page, category lists, results,
        /// histogram, current instance and autocomplete list are cleared, the caches are dropped,
        /// and Nieuw clears the controller's selections. The advertisements are replaced after the
        /// controller is cleared, and only then does the portal search run, so that search starts
        /// from an empty history.
        /// </summary>
        public void Reset(bool bewaarBreadCrumbs=false)
        {
            this.AantalGevondenObjecten = this.AantalGevondenVarianten = 0;
            this.ExtraAfstandTotBron = 0;
            this.mHuidigePagina = 1;
            this.mSoortenLijst.Clear();
            this.mPatronenLijst.Clear();
            this.mOpbouwLijst.Clear();
            this.mMateriaalLijst.Clear();
            this.mZoekResultaaten.Clear();
            this.mAantalEnAfstandTotBron.Clear();
            this.HuidigeZichtbareInstantie = null;
            this.HuidigeZichtbareResultaatBouwdeel = null;
            this.mZoekTermenLijst = null;
            // Drops the three cached manufacturer lists, so they are rebuilt on their next call.
            MaakCacheLeeg();
            this.mCollapseFabrikanten2 = "";
            // Reset keeps the breadcrumbs only when asked to. In the manufacturer portal it
            // searches the portal term again.
            this.ToonAlleKeuzes = false;
            if (!bewaarBreadCrumbs)
                this.mZoekboomBreadcrumbs.Clear();
            Controller.Nieuw();
            this.ReclameJongen.VervangItems();
            if (IsFabrikantenPortal)
            {
                // GeefZoekOpFabrikant runs the search on SessieHelper.ZoekSessie, which need not
                // be this instance.
                GeefZoekOpFabrikant(mFabrikantenPortal.FabrikantenZoekString);
            }
        }
        /// <summary>
        /// Clears only the controller's selections. Results, counters and breadcrumbs stay as they
        /// are.
        /// </summary>
        public void ResetController()
        {
            Controller.Nieuw();
        }
        /// <summary>
        /// Walks the tree along a list of group names. It returns true once the path is used up at
        /// some node and that node's searchable subgroups have been added. It returns false when no
        /// subgroup that has subgroups of its own matches the next name.
        /// </summary>
        private bool GeefZoekOpGroep(ZoekboomItem startpunt, List<string> zoekLijst)
        {
            // When the path is used up, the searchable subgroups of this node become the results.
            // The parent name is set on each so the breadcrumb can be built.
            if (zoekLijst.Count == 0)
            {
                foreach (var subgroep in startpunt.Subgroepen)
                {
                    if (subgroep.Iszoekbaar)
                    {
                        subgroep.Ouder = startpunt.Naam;
                        this.HaalPlaatjesOpEnVoegtoeAanZoekResultaten(subgroep);
                    }
                }
                return true;
            }

            foreach (var subgroep in startpunt.Subgroepen)
            {
                if (subgroep.Naam == zoekLijst.First() && subgroep.Subgroepen != null)
                {
                    // Results collected at higher levels are cleared each time a deeper match is
                    // entered, so only the subgroups of the final level remain.
                    this.mZoekResultaaten.Clear();
                    // newlist is the same list as zoekLijst, not a copy, so RemoveAt also shortens
                    // the caller's list. Because of this, a later sibling with the same first name
                    // is compared against the next path element.
                    List<string> newlist = zoekLijst;
                    newlist.RemoveAt(0);
                    if (GeefZoekOpGroep(subgroep, newlist)) return true;
                }
            }
            return false;
        }

        //Nieuwe functie gebruikt alleen de naam van de groep hierdoor hebben meerdere groepen met dezelfde naam maar op andere locatie geen last meer van
        public void GeefZoekOpGroepVanafBreadCrumb(string groep)
        {
            // Takes a breadcrumb URL. A null or empty value, or a URL without "/groep/", does
            // nothing.
            if (string.IsNullOrEmpty(groep))
                return;
            if (groep.ToLower().Contains("/groep/"))
            {
                // Cuts off the leading "/groep/" prefix, which is 7 characters. The first path
                // segment is the group and the last is the subgroup; any segments in between are
                // ignored.
                groep = groep.Substring(7);
                string groepnaam = groep;
                string subgroeplegnaam = "";
                // Example: "/groep/daken/hellend/pannen" becomes group "daken" and subgroup
                // "pannen", and "/groep/daken" gives group "daken" with no subgroup.
                if (groep.Contains('/'))
                {
                    groepnaam = groep.Split(new char[]{ '/' }).First();
                    subgroeplegnaam = groep.Split(new char[] { '/' }).Last();
                }
                // These names are SEO folder forms, which the default gebruikSEOFolder = true
                // matches.
                GeefZoekOpGroep(groepnaam, subgroeplegnaam);
            }
        }

        /// <summary>
        /// Searches by tree group, with an optional subgroup. The names are matched first to find
        /// their display forms. Then the session is reset and a breadcrumb is added for each part.
        /// Either the group's subgroups become the results or, for a leaf, its ZoekTerm is
        /// searched. When no top-level name matches, the given string itself is searched as a term.
        /// </summary>
        public void GeefZoekOpGroep(string groep, string Breadcrumb = "",bool gebruikSEOFolder = true)
        {
            string lGroepNaam = groep;
            string lSubGroepNaam = "";
            foreach (ZoekboomItem iets in this.Zoekboom.Zoekboom())
            {
                string groepNaamMetEventueelSEOFolder = iets.Naam;
                if (gebruikSEOFolder)
                {
                    groepNaamMetEventueelSEOFolder = PadenHelper.SEOfolder(iets.Naam);
                }
                // Matching is done by the SEO folder form of the name by default, and the display
                // name is then put back. The last matching subgroup wins.
                if (groepNaamMetEventueelSEOFolder == lGroepNaam)
                {
                    lGroepNaam = iets.Naam;
                    // The subgroup is only looked for when a breadcrumb name was given and the
                    // group has subgroups. With no matching subgroup, lSubGroepNaam stays empty.
                    if (!string.IsNullOrEmpty(Breadcrumb) && iets.Subgroepen.Count > 0)
                    {
                        foreach (ZoekboomItem subiets in iets.Subgroepen)
                        {
                            groepNaamMetEventueelSEOFolder = subiets.Naam;
                            if (gebruikSEOFolder)
                            {
                                groepNaamMetEventueelSEOFolder = PadenHelper.SEOfolder(subiets.Naam);
                            }
                            if (groepNaamMetEventueelSEOFolder == Breadcrumb)
                            {
                                lSubGroepNaam = subiets.Naam;
                            }
                        }
                    }
                }
            }
            groep = lGroepNaam;
            if (!(string.IsNullOrEmpty(Breadcrumb)))
            {
                // Example: group "Daken" and subgroup "Pannen" give "Daken", then
                // ZoekboomItem.ScheidingsTeken, then "Pannen". This is split again below for the
                // breadcrumbs and the tree walk.
                groep = lGroepNaam + ZoekboomItem.ScheidingsTeken + lSubGroepNaam;
            }

            // Reset clears the breadcrumbs, so the new breadcrumbs are added after it.
            Reset(false);
            foreach (string str in groep.Split(ZoekboomItem.ScheidingsTeken).ToList())
            {
                this.mZoekboomBreadcrumbs.Add(new ZoekboomBreadCrumb{Titel=str});
            }

            foreach (ZoekboomItem iets in Zoekboom.Zoekboom())
            {
                // The display name found above is compared here without regard to case.
                if (iets.Naam.ToLower() == lGroepNaam.ToLower())
                {
                    if (iets.Subgroepen == null)
                    {
                        // A leaf is searched by its ZoekTerm, or by its Plaatje name when the
                        // ZoekTerm is empty.
                        lGroepNaam = iets.ZoekTerm;
                        if (string.IsNullOrEmpty(lGroepNaam))
                        {
                            lGroepNaam = iets.Plaatje;
                        }
                    }
                    else
                    {
                        this.mZoekResultaaten.Clear();
                        // The first part is the top-level group already matched, so it is removed
                        // before walking the group's subgroups.
                        List<string> other = groep.Split(ZoekboomItem.ScheidingsTeken).ToList();
                        other.RemoveAt(0);
                        GeefZoekOpGroep(iets, other);
                        // Update is raised with level 0 after the tree walk. For a group with
                        // subgroups, no term search is run.
                        OnUpdate(0);
                        return;
                    }
                }
            }
            GeefZoekOpZoekterm(lGroepNaam);
        }

        /// <summary>
        /// Raises Update with this session as the sender, but only when a handler is attached.
        /// </summary>
        private void OnUpdate(int Level)
        {
            if (Update != null)
                Update(this, Level);
        }

        public event ZoekController.UpdateEventHandler Update;

        /// <summary>
        /// Adds one tree entry to the results, together with its image. BCB_PRO sessions get the
        /// image bytes in Thumbnail3D, and online sessions get only the path in Thumbnail3DPad.
        /// Read errors are swallowed, and the entry is added either way.
        /// </summary>
        private void HaalPlaatjesOpEnVoegtoeAanZoekResultaten(ZoekboomItem iets)
        {
            // When no path is set, the zoekboom content folder is used. A missing image falls back
            // to bullet.png.
            if (String.IsNullOrEmpty(mPlaatjesPad))
            {
                mPlaatjesPad = HttpContext.Current.Server.MapPath(Path.Combine("~", "Content", "zoekboom"));
            }
            // The image file is the entry's Plaatje plus ".png", inside the pictures folder.
            string plaatjePath = Path.Combine(mPlaatjesPad, iets.Plaatje + ".png");
            if (DhBestandsSysteem.BestandBestaat(plaatjePath))
            {
                try
                {
                    if (this.mGestartDoor == Applicatie.BCB_PRO)
                    {
                        iets.Thumbnail3D = DhBestandsSysteem.LeesBitmap(plaatjePath).ImageToByteArray();
                    }
                    else if (this.mGestartDoor == Applicatie.BCB_ONLINE)
                    {
                        iets.Thumbnail3DPad = plaatjePath;
                    }
                }
                catch (Exception)
                {
                }
            }
            else
            {
                try
                {
                    plaatjePath = Path.Combine(mPlaatjesPad, "bullet.png");
                    if (this.mGestartDoor == Applicatie.BCB_PRO)
                    {
                        iets.Thumbnail3D = DhBestandsSysteem.LeesBitmap(plaatjePath).ImageToByteArray();
                    }
                    else if (this.mGestartDoor == Applicatie.BCB_ONLINE)
                    {
                        iets.Thumbnail3DPad = plaatjePath;
                    }
                }
                catch (Exception)
                {
                }
            }
            this.mZoekResultaaten.Add(iets);
        }

        // Zoekterm is a | separated string of KMerk/DO naam items.
        // Verricht een zoektocht, selecteert, en voegt de gevonden resultaten toe
        //  aan de resultaatlijst van deze sessie.
        public ZoekResultaatBouwdeel GeefZoekOpDO(string welkeDo)
        {
            // Clears all previous selections before the new terms are applied.
            mController.Nieuw();
            List<string> lLijstMetTermen = new List<string>();
            // The input is split on "|" with empty parts removed. Each part is trimmed, and "%20"
            // is turned back into a space.
            string[] lDosOpDatNivo = welkeDo.Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
            for (int lIdx = 0; lIdx < lDosOpDatNivo.Count(); lIdx++)
            {
                string lDOStringOpDatNivo = lDosOpDatNivo[lIdx].Trim();
                lDOStringOpDatNivo = lDOStringOpDatNivo.Replace("%20", " ");
                if (!string.IsNullOrEmpty(lDOStringOpDatNivo))
                {
                    // Terms that KiesTerm cannot select are kept and matched by result name
                    // afterwards. Terms that it can select refresh the results straight away.
                    if (!KiesTerm(lDOStringOpDatNivo, ""))
                    {
                        lLijstMetTermen.Add(lDOStringOpDatNivo);
                    }
                    else
                    {
                        // The results are refreshed after each selectable term, so
                        // mZoekResultaaten reflects all selections made so far when the name
                        // matching below starts.
                        this.VerversResultaten();
                    }
                }
            }

            // For each term that could not be selected, the first result that has the same name,
            // is a ZoekResultaatBouwdeel and whose HRef lists as many DOs as the input has parts
            // replaces the whole result list. Example: input "a|b" has two parts, so a result
            // whose HRef ends with "=x|y" qualifies.
            foreach(string lTerm in lLijstMetTermen)
            {
                // Each match leaves a single result, so a later term is only compared against what
                // the earlier terms left.
                if (mZoekResultaaten.Count != 0)
                {
                    foreach (var lZri in mZoekResultaaten)
                    {
                        // The DO count is taken from the text after the last "=" in the HRef. A
                        // result is only accepted when both its name and its number of DOs match
                        // the requested term.
                        String[] lDOs = lZri.HRef.Substring(lZri.HRef.LastIndexOf("=") + 1).Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                        // The break leaves the inner loop right after the list is replaced, so
                        // enumeration does not continue over the changed list.
                        if (lZri.Naam.ToLower() == lTerm.ToLower() && lZri.GetType() == typeof(ZoekResultaatBouwdeel) && lDOs.Count() == lDosOpDatNivo.Count())
                        {
                            mZoekResultaaten.Clear();
                            mZoekResultaaten.Add(lZri);
                            break;
                        }
                    }
                }

            }

            if (this.mZoekResultaaten.Count == 1)
            {
                // A single result is returned as ZoekResultaatBouwdeel. A tree item in that place
                // gives null from the cast.
                return this.mZoekResultaaten.First() as ZoekResultaatBouwdeel;
            }

            // Two results where only one is a ZoekResultaatBouwdeel count as a unique hit, for
            // example a manufacturer tile next to a single product.
            if (mZoekResultaaten.Count == 2)
            {
                var lGrpZri = mZoekResultaaten.Where(x => x.GetType() == typeof(ZoekResultaatBouwdeel)).ToList();
                if (lGrpZri.Count == 1)
                {
                    return (lGrpZri.First() as ZoekResultaatBouwdeel);
                }
            }

            // Last resort: a result whose ZoekbareNaam equals the whole trimmed input, ignoring
            // case. Otherwise the method returns null.
            string lDosString = welkeDo.Trim();
            foreach (ZoekResultaatItem item in this.mZoekResultaaten)
            {
                if (item is ZoekResultaatBouwdeel)
                {
                    ZoekResultaatBouwdeel lBouwdeel = item as ZoekResultaatBouwdeel;
                    if (lBouwdeel.ZoekbareNaam.ToLower() == lDosString.ToLower())
                        return lBouwdeel;
                }
            }
            return null;
        }
        /// <summary>
        /// Gives culture-aware order through string.Compare, not natural number order.
        /// </summary>
        private class SorteerStrings : System.Collections.Generic.IComparer<string>
        {
            public int Compare(string stringA, string stringB)
            {
                return string.Compare(stringA, stringB);
            }
        }
        public void GeefZoekOpFabrikant(string fabrikant)
        {
            // Runs on the session held by SessieHelper, so the search lands there even when this
            // method is called on another instance.
            TelteNor.Helpers.SessieHelper.ZoekSessie.GeefZoekOpZoekterm(fabrikant);
        }
        /// <summary>
        /// Undoes one selection when there is one, and refreshes in every case.
        /// </summary>
        public void UndoZoekTerm()
        {
            if (this.mController.UndoLijst != null)
                if (this.mController.UndoLijst.Count != 0)
                    this.mController.Undo();

            this.VerversResultaten();
        }

        /// <summary>
        /// search the already used eigenschap filters in search history for the one with the exact name.
        /// Searches the EigSel filters that still can be removed with undos.
        /// </summary>
        /// <param name="filterTerm">name to search</param>
        /// <returns>EigSel containing the filter info</returns>
        public EigSel GeefToegepastEigenschappenFilter(string filterTerm)
        {
            // The first EigSel in UndoLijst order wins. Example: "dikte" matches a label "Dikte
            // (d=20)" and also one that starts with "Diktemeter". An empty term has length 0 and
            // matches the first EigSel found.
            string lFilterTerm = filterTerm.ToLower().Trim();
            foreach (ISel lisel in this.mController.UndoLijst)
            {
                if (lisel is EigSel)
                {
                    string lisellabel = "";
                    
                    try
                    {
                        lisellabel = lisel.ToString();
                    }
                    catch (Exception)
                    {
                        lisellabel = lisel.Term;
                    }
                    // This is a case-insensitive prefix match: only the first filterTerm.Length
                    // characters of the label are compared.
                    if (string.Compare(lisellabel, 0, lFilterTerm, 0, lFilterTerm.Length, true) == 0)
                    {
                        return lisel as EigSel;
                    }

                    // Second chance: the untrimmed term equal to the Term, ignoring case.
                    if (string.Compare(filterTerm, lisel.Term, true) == 0)
                        return lisel as EigSel;
                }
            }
            return null;
        }
        /// <summary>
        /// Removes one filter from the middle of the history. Labels are taken from a snapshot
        /// before undoing, because each Undo shortens UndoLijst. Example: with the match at index
        /// 2, three undos happen, and the entries at indexes 1 and 0 are then selected again in
        /// that order. When no label matches, the loop has undone every selection and the method
        /// returns without reselecting or refreshing.
        /// </summary>
        public void WisZoekFilter(string undoTerm, bool isAlsFilter=true)
        {
            bool lDefinitieveIndex = false;

            string lFilterTerm = undoTerm.ToLower().Trim();
            List<UndoHelper> undos = new List<UndoHelper>();
            // The ISel objects themselves are kept, so they can be passed back to Selecteer.
            System.Collections.ObjectModel.Collection<ISel> isels = new System.Collections.ObjectModel.Collection<ISel>();
            foreach (ISel lisel in this.mController.UndoLijst) isels.Add(lisel);
            foreach (ISel lisel in this.mController.UndoLijst)
            {
                string lisellabel = "";
                try
                {
                    lisellabel = lisel.ToString();
                }
                catch (Exception)
                {
                    lisellabel = lisel.Term;
                }
                undos.Add(new UndoHelper { term = lisellabel, vanboom = false });
            }
            // Undoes selections from the most recent one until the matching filter is removed. The
            // selections that were undone in passing are then selected again, oldest first, so
            // only the matched filter drops out of the history.
            int y = 0;
            for (; y < undos.Count; y++)
            {
                string lUndoLTerm = undos[y].term.ToLower().Trim();
                string lUndoTerm = isels[y].ToString();

                if (this.mController.UndoLijst.Count != 0)
                    this.mController.Undo();
                // Matching is a case-insensitive prefix test on the trimmed, lowercased term.
                if (string.Compare(lUndoLTerm, 0, lFilterTerm, 0, lFilterTerm.Length, true) == 0)
                {
                    lDefinitieveIndex = true;
                    break;
                }
            }
            if (!lDefinitieveIndex)
                return;
            // After a match the loop has stopped at that index, so y lies within the snapshot.
            if (y < 0 || y >= isels.Count)
                return;
            for (int i = y - 1; i >= 0; i--)
            {
                // The same ISel objects are selected again, not rebuilt copies.
                this.mController.Selecteer(isels[i]);

            }
            if (undos.Count == 0)
            {
                Reset();
                GeefZoekboom();
                return;
            }

            if (lDefinitieveIndex)
            {
                this.VerversResultaten();
            }
        }
        /// <summary>
        /// Undoes back to a given term. The candidate list holds the UndoLijst labels followed by
        /// the breadcrumb titles from last to first, so each breadcrumb removal takes the last item
        /// of mZoekboomBreadcrumbs and stays in step with the candidates. With isAlsFilter false
        /// the matching entry stays; with true it is removed as well.
        /// </summary>
        public void UndoTotZoekTerm(string undoTerm, bool isAlsFilter=false)
        {
            bool lOk = false;

            string lUndoLTerm = undoTerm.ToLower().Trim();
            List<UndoHelper> undos = new List<UndoHelper>();
            foreach (ISel lisel in this.mController.UndoLijst)
            {
                undos.Add(new UndoHelper { term = lisel.ToString(), vanboom = false });
            }
            // The breadcrumb list is reversed in place to read it last-first, then reversed back,
            // so that its stored order stays unchanged.
            this.mZoekboomBreadcrumbs.Reverse();
            foreach (ZoekboomBreadCrumb Zbread in this.mZoekboomBreadcrumbs)
            {
                undos.Add(new UndoHelper { term = Zbread.Titel, vanboom = true });
            }
            this.mZoekboomBreadcrumbs.Reverse();
            if (this.HuidigeZichtbareInstantie != null)
            {
                var lZoekTerm = this.HuidigeZichtbareInstantie.MerkSerie + this.HuidigeZichtbareInstantie.Kenmerk;
                // When the newest undo term equals the merk-serie plus kenmerk of the product
                // being shown, nothing is undone.
                if (undos.Count > 0 && string.Compare(undos.First().term.ToLower().Trim(), lZoekTerm, true) == 0)
                    return;
            }
            // Undo entries are walked newest first, followed by the breadcrumbs in reverse order.
            // Every entry before the match is removed. The match itself is only removed when
            // isAlsFilter is true.
            while (undos.Count != 0)
            {
                // Matching is an exact case-insensitive compare of the trimmed label, not the
                // prefix test used by WisZoekFilter.
                if (string.Compare(undos.First().term.ToLower().Trim(), lUndoLTerm, true) == 0)
                {
                    if (isAlsFilter)
                    {
                        if (undos.First().vanboom)
                            this.mZoekboomBreadcrumbs.RemoveAt(mZoekboomBreadcrumbs.Count-1);
                        else
                            this.mController.Undo();
                        undos.RemoveAt(0);
                    }
                    lOk = true;
                    break;
                }
                else
                {
                    if (undos.First().vanboom)
                        this.mZoekboomBreadcrumbs.RemoveAt(mZoekboomBreadcrumbs.Count-1);
                    else
                        this.mController.Undo();
                    undos.RemoveAt(0);
                }
            }

            // If the history has run out, the session returns to the start tree instead of showing
            // an empty result.
            if (undos.Count == 0)
            {
                Reset();
                GeefZoekboom();
                return;
            }
            if (lOk)
            {
                // When the match came from the tree, the group search is rebuilt from the
                // remaining breadcrumbs. Reset clears the breadcrumbs, so the path is joined
                // before Reset is called.
                if (undos.First().vanboom)
                {
                    // Example: remaining breadcrumbs "Daken" and "Pannen" give "Daken", then
                    // ScheidingsTeken, then "Pannen". GeefZoekOpGroep splits this again.
                    string lZoekTerm = "";
                    foreach (ZoekboomBreadCrumb lSBC in this.mZoekboomBreadcrumbs)
                    {
                        if (!string.IsNullOrEmpty(lZoekTerm))
                        {
                            lZoekTerm += ZoekboomItem.ScheidingsTeken.ToString();
                        }
                        lZoekTerm += lSBC.Titel;
                    }
                    Reset();
                    if (!string.IsNullOrEmpty(lZoekTerm))
                    {
                        GeefZoekOpGroep(lZoekTerm);
                    }
                }
                else
                    VerversResultaten();
            }

        }
        /// <summary>
        /// One candidate for UndoTotZoekTerm: the label to compare, and whether it came from the
        /// tree breadcrumbs (vanboom) or from UndoLijst.
        /// </summary>
        private class UndoHelper
        {
            public string term { get; set; }
            public bool vanboom { get; set; }
        }

        /// <summary>
        /// Breadcrumbs are cleared only when the controller exists and has no selections left.
        /// </summary>
        public void MaakBreadCrumbsLeegOptioneel()
        {
            if(Controller != null)
                if(Controller.UndoLijst.Count == 0)
                {
                    ClearZoekboomBreadcrumbs();
                }
        }
        /// <summary>
        /// Adds a term breadcrumb when a title is given and no existing term breadcrumb has the
        /// same title and term, ignoring case. The check covers every breadcrumb, not just the last
        /// one. Then the term is selected and the results are refreshed. KiesTerm's return value is
        /// not used here.
        /// </summary>
        public void GeefZoekOpZoekterm(string term, string eigFilter = "", string TitelVanZoekterm="")
        {
            if (!string.IsNullOrEmpty(TitelVanZoekterm))
            {
                // controleer eerst of de laatste breadcrumb item uit zoekboom niet hetzelfde was
                bool lGoedGevonden=false;
                foreach(ZoekboomBreadCrumb lbc in mZoekboomBreadcrumbs)
                {
                    if (!lbc.HeeftZoekTerm) continue;
                    if (lbc.Titel.ToLower() != TitelVanZoekterm.ToLower()) continue;
                    if (lbc.Term.ToLower() != term.ToLower()) continue;
                    lGoedGevonden = true;
                    break;
                }
                if (lGoedGevonden == false)
                {
                    ZoekboomBreadCrumb lZbc = new ZoekboomBreadCrumb();
                    lZbc.Titel = TitelVanZoekterm;
                    lZbc.Term = term;
                    mZoekboomBreadcrumbs.Add(lZbc);
                }
            }
            KiesTerm(term, eigFilter);
            VerversResultaten();
        }
        /// <summary>
        /// Public entry point to the private VerversResultaten.
        /// </summary>
        public void VerversResultatenNaUpdate()
        {
            VerversResultaten();
        }
        /// <summary>
        /// Setting this makes VerversResultaten try the widened search even when results were
        /// found.
        /// </summary>
        public bool ToonGerelateerdVoorZoekTest { set { mToonGerelateerdVoorZoekTest = true; } }
        /// <summary>
        /// Replaces the EigSel with the same property name when one is in the history; otherwise
        /// adds a new one. The results are refreshed only when a replacement happened or a new
        /// EigSel could be built.
        /// </summary>
        public void GeefZoekOpFilterEigenschap(EigenschapFilter filter)
        {
            EigSel old = GeefToegepastEigenschappenFilter(filter.EigenschapNaam);
            if(old != null)
            {
                if (VervangDitFilterInZoekTocht(old, filter))
                    VerversResultaten();
            }
            else
            {
                EigSel lES = ZetFilterInZoekTocht(filter);

                if (lES != null)
                {
                    // The new EigSel is selected on the controller before the refresh reads the
                    // selections.
                    mController.SelecteerEig(lES);
                    VerversResultaten();
                }
            }
        }
        /// <summary>
        /// intern tool om nieuwe filter klaar te maken
        /// </summary>
        /// <param name="filter">EigenschapFilter uitgangspunt om vanuit te werken</param>
        /// <returns>de filter die gezocht zal worden, of null als dan geen gezochte filter kan worden gemaakt.</returns>
        private EigSel ZetFilterInZoekTocht(EigenschapFilter filter)
        {
            // Fills AlleSoortDOItems on the passed filter itself when it is missing. The caller's
            // object is changed, so the lookup is not repeated next time.
            if (filter.AlleSoortDOItems == null || filter.AlleSoortDOItems.Count == 0)
                filter.AlleSoortDOItems = mController.GeefSoortDOsVoorEigInfos(filter.Eigs);

            List<Tuple<Guid, int>> items = new List<Tuple<Guid, int>>();
            int c = 0;
            LorsaLin.DhBereikRegel lBereik = filter.Bereikcriterium;
            bool lSubString = filter.MatchAlsSubString;

            // Each selected soort DO id is paired with 0, since c stays 0.
            foreach (Guid soortDOSelID in filter.SoortDOSelectedIds)
            {
                items.Add(new Tuple<Guid, int>(soortDOSelID, c));
            }

            // Without a range criterion there is nothing to search, and the caller then adds no
            // filter.
            if (lBereik != null)
            {
                return new EigSel(filter.Eigs, filter.EigenschapNaam, lBereik, filter.AlleSoortDOItems, items, lSubString);
            }
            return null;
        }
        /// <summary>
        /// controleer eerst of teWijzigenFilter toegepast
        /// werd na een search
        /// </summary>
        private bool VervangDitFilterInZoekTocht(EigSel teWijzigenFitler, EigenschapFilter nieuwFilter)
        {
            // The filter is replaced at its place in the history, between SuspendUpdate and
            // ResumeUpdate, so the later selections are kept.
            int filterIndex = mController.UndoLijst.IndexOf(teWijzigenFitler);
            // A filter that is no longer in the history returns false, and the caller then does
            // not refresh.
            if (filterIndex < 0)
                return false;

            int seqStart = 1;

            mController.SuspendUpdate();
            EigSel lES = ZetFilterInZoekTocht(nieuwFilter);
            if (lES != null)
            {
                mController.VervangFilter(filterIndex, lES);
            }

            if (seqStart == 1)
            {
                mController.ResumeUpdate();
            }
            // True is returned even when no new EigSel could be built, so the caller still
            // refreshes with the old filter in place.
            return true;
        }
        /// <summary>
        /// Shows one product given by a WUID string. The selections are cleared, the WUID is read
        /// into a new instance, the plus filter is applied, and the result list is replaced by that
        /// single instance. Any exception returns null.
        /// </summary>
        public ZoekResultaatBouwdeel GeefZoekOpWUID(string wuid)
        {
            try
            {

                mController.Nieuw();
                DhObject.DhInstantie lInstantie = new DhInstantieDefinitie();
                DhGebouwModel.DhInstantiesModel lMagazijn = Zoektocht.ProjectMagazijn;

                // When reading yields an empty collection, the plus filter is applied to the
                // instance as it is. Otherwise WuidInstantieerder restores the incomplete instance
                // from Zoektocht.ProjectMagazijn, and the filter is applied to the restored one.
                if (lInstantie.ReadWuidString(wuid, mController.Model).Count == 0)
                {
                    InstantieManager.PasPlusfilterToe(lInstantie, false);
                }
                else
                {
                    DhObject.DhInstantie lTeVergelijkenInstantie = new WuidInstantieerder().HerstelIncompleteInstantie(lInstantie, wuid, lMagazijn, mController);
                    InstantieManager.PasPlusfilterToe(lTeVergelijkenInstantie, false);

                }

                ZoekResultaatBouwdeel lZri = new ZoekResultaatBouwdeel(lInstantie);

                this.mZoekResultaaten.Clear();
                this.mZoekResultaaten.Add(lZri);
                if (this.mZoekResultaaten.Count == 1)
                {
                    return this.mZoekResultaaten.First() as ZoekResultaatBouwdeel;
                }
            }
            catch (Exception)
            {
            }
            return null;
        }

        public static string RemoveAccent(string txt)
        {
            // Encoding through the Cyrillic code page and decoding as ASCII strips accents from
            // Latin letters. Characters that cannot be mapped become "?", which Slugify then
            // removes.
            byte[] bytes = System.Text.Encoding.GetEncoding("Cyrillic").GetBytes(txt);
            return System.Text.Encoding.ASCII.GetString(bytes);
        }

        /// <summary>
        /// Turns a phrase into lowercase letters, digits, spaces and hyphens. Example: "Dak
        /// Pan-2!" becomes "dak pan-2", because "!" is removed and the double space becomes one.
        /// Underscores and "/" are removed too, which is why callers mask "/" first.
        /// </summary>
        public static string Slugify(string phrase)
        {
            phrase = RemoveAccent(phrase).ToLower();
            // invalid chars
            // convert multiple spaces into one space
            return Regex.Replace(Regex.Replace(phrase, "[^a-z0-9\\s-]", ""), "\\s+", " ").Trim();
        }
        /// <summary>
        /// Rebuilds the whole result from the controller's active EBOs. For each variant it applies
        /// the visibility rules, updates the distance histogram and the category counters, builds a
        /// ZoekResultaatBouwdeel with its name and image file name, and puts it into one of five
        /// buckets per EBO. Afterwards the buckets are appended in a fixed order, a manufacturer
        /// tile may be put in front, materials are completed, and an empty result may trigger one
        /// widened pass.
        /// </summary>
        private void VerversResultaten()
        {

            // All BOT ids are used here, without the volgorde filter that GeefFilterbareEigenschap
            // applies.
            List<Guid> botidlist = BOTInfo.BOTDOTDOBoom.ConvertAll(ConvBOT => ConvBOT.ID);

            // Clears the results and the manufacturer caches, and returns to page 1, before
            // anything is rebuilt.
            this.MaakCacheLeeg();

            ResetPagina();
            // The controller setting is switched off while the names are built, and restored from
            // swapbak at the end.
            bool swapbak = this.mController.DotMerkserieVooraanTonen;
            this.mController.DotMerkserieVooraanTonen = false;
            int lTotAantalObject = 0;
            List<EBOVerzInfo> lEbos = this.mController.GeefActieveEBOs(botidlist);
            // The object total is taken from every active EBO before any variant is filtered out.
            foreach (EBOVerzInfo lvi in lEbos)
            {
                lTotAantalObject += lvi.Count;
            }
            this.mController.Sorteer(lEbos);
            this.AantalGevondenObjecten = lTotAantalObject;
            this.mPatronenLijst.Clear();
            this.mSoortenLijst.Clear();
            this.mOpbouwLijst.Clear();
            this.mMateriaalLijst.Clear();
            this.mFabrikantenTeller.Clear();
            this.mAantalEnAfstandTotBron.Clear();
            this.AantalGevondenVarianten = 0;

            // Five global buckets, filled per EBO from lL to lL5 and appended in a fixed order at
            // the end.
            List<ZoekResultaatBouwdeel> lVarianten = new List<ZoekResultaatBouwdeel>();
            List<ZoekResultaatBouwdeel> lVarianten2 = new List<ZoekResultaatBouwdeel>();
            List<ZoekResultaatBouwdeel> lVarianten3 = new List<ZoekResultaatBouwdeel>();
            List<ZoekResultaatBouwdeel> lVarianten4 = new List<ZoekResultaatBouwdeel>();
            List<ZoekResultaatBouwdeel> lVarianten5 = new List<ZoekResultaatBouwdeel>();

            foreach (EBOVerzInfo lsi in lEbos)
            {
                // lx counts the variants of this EBO that pass every filter. It becomes the EBO's
                // contribution to mFabrikantenTeller.
                int lx = 0;
                List<ZoekResultaatBouwdeel> lL = new List<ZoekResultaatBouwdeel>();
                List<ZoekResultaatBouwdeel> lL2 = new List<ZoekResultaatBouwdeel>();
                List<ZoekResultaatBouwdeel> lL3 = new List<ZoekResultaatBouwdeel>();
                List<ZoekResultaatBouwdeel> lL4 = new List<ZoekResultaatBouwdeel>();
                List<ZoekResultaatBouwdeel> lL5 = new List<ZoekResultaatBouwdeel>();

                foreach (EBOVerzInfo.EBOInfo lei in lsi.EBOs)
                {
                    // Materials are always recorded. Other variants with popularity 90 or more are
                    // skipped unless CYLEBEX is searchable.
                    if (lei.BOT.KlasseEnum == DorviNo.DhDbKlasseEnum.MAT)
                    {
                        // Material EBOs are registered with count 0 under their lowercased text,
                        // and are still processed as variants below.
                        if (!this.mMateriaalLijst.ContainsKey(lei.ToString().ToLower()))
                        {
                            this.mMateriaalLijst[lei.ToString().ToLower()] = 0;
                        }
                    }
                    else if (lei.Populariteit >= 90 && !mController.CYLEBEXZoekbaar)
                    {
                        continue;
                    }

                    // "vrij tekenen" variants are hidden unless they are allowed, except for the
                    // variants "met dikte" and "materialen".
                    if (!this.IsVrijTekenenGewenst && lei.ToString().ToLower().Contains("vrij tekenen") && !lei.ToString().ToLower().Contains("vrij tekenen met dikte") && !lei.ToString().ToLower().Contains("vrij tekenen materialen"))
                    {
                        continue;
                    }

                    // Variants whose text contains "zoekobject" are never shown.
                    if (lei.ToString().ToLower().Contains("zoekobject")) { continue; }

                    try
                    {
                        // Distances are stored relative to the controller minimum, so index 0
                        // counts variants at the minimum distance. A variant nearer than the
                        // minimum would give a negative index, which throws and is swallowed by
                        // the empty catch.
                        int lIndex = lei.AfstandTotBron - this.mController.MinimumAfstandTotBron;
                        // Grows the histogram with zero entries until the index exists. For
                        // example, a count of 1 and an index of 3 adds three zeros before the
                        // increment.
                        for (int c = this.mAantalEnAfstandTotBron.Count; c < lIndex + 1; c++)
                            this.mAantalEnAfstandTotBron.Add(0);
                        // Example: with a minimum of 2, a variant at distance 5 is counted in
                        // entry 3.
                        this.mAantalEnAfstandTotBron[lIndex]++;
                    }
                    catch (Exception)
                    {

                    }
                    // Only variants within the minimum distance plus ExtraAfstandTotBron are
                    // shown. Farther variants are still counted in the histogram above, so the
                    // interface can offer how many more would appear if the distance were raised.
                    if (lei.AfstandTotBron > (this.mController.MinimumAfstandTotBron + this.ExtraAfstandTotBron))
                    {
                        continue;
                    }
                    // A variant that passes the distance check counts as found, both in the
                    // session total and in this EBO's lx.
                    this.AantalGevondenVarianten++;
                    lx++;
                    string lDOTString = "";
                    // Set when any DO of the variant has popularity 10, when a DO of class value
                    // 41 is met below, or when the EBO itself has popularity 10. It sends the
                    // variant to lL5.
                    Boolean lHeeftPopulair10 = false;

                    foreach (var lDominoLink in lei.GeefDOs())
                    {
                        // bepaal van welk type de DO is. Vul overeenkomstig de info in bij de variant
                        if (lDominoLink.DOT.KlasseEnum == (DhDbKlasseEnum)33 ||
                            lDominoLink.DOT.KlasseEnum == (DhDbKlasseEnum)73 ||
                            lDominoLink.DOT.KlasseEnum == (DhDbKlasseEnum)33 ||
                            lDominoLink.DOT.KlasseEnum == (DhDbKlasseEnum)64 ||
                            lDominoLink.DOT.KlasseEnum == (DhDbKlasseEnum)92 ||
                            lDominoLink.DOT.KlasseEnum == (DhDbKlasseEnum)86 ||
                            lDominoLink.DOT.KlasseEnum == (DhDbKlasseEnum)89 ||
                            lDominoLink.DOT.KlasseEnum == (DhDbKlasseEnum)38 ||
                            lDominoLink.DOT.KlasseEnum == (DhDbKlasseEnum)69)
                        {
                            // When several DOs are of these classes, the last one wins. Its
                            // SysNaam without "|" becomes the final segment of the image file
                            // name.
                            lDOTString = lDominoLink.SysNaam;
                            lDOTString = lDOTString.Replace("|", string.Empty);
                        }
                        if (lDominoLink.Populariteit == 10)
                        {
                            lHeeftPopulair10 = true;
                        }

                        // Each non-empty, space-trimmed SysNaam is counted once per variant, in at
                        // most one category dictionary chosen by its DOT class. Example: two shown
                        // variants with the same soort name leave that key at 2.
                        string lCategorie = lDominoLink.SysNaam;
                        lCategorie = lCategorie.TrimStart(new char[] { ' ' }).TrimEnd(new char[] { ' ' });
                        if (!string.IsNullOrEmpty(lCategorie))
                        {
                            if (lDominoLink.DOT.KlasseEnum == (DhDbKlasseEnum)36 ||
                                lDominoLink.DOT.KlasseEnum == (DhDbKlasseEnum)72 ||
                                lDominoLink.DOT.KlasseEnum == (DhDbKlasseEnum)26 ||
                                lDominoLink.DOT.KlasseEnum == (DhDbKlasseEnum)85 ||
                                lDominoLink.DOT.KlasseEnum == (DhDbKlasseEnum)90 ||
                                lDominoLink.DOT.KlasseEnum == (DhDbKlasseEnum)93 ||
                                lDominoLink.DOT.KlasseEnum == (DhDbKlasseEnum)70 ||
                                lDominoLink.DOT.KlasseEnum == (DhDbKlasseEnum)41 ||
                                lDominoLink.DOT.KlasseEnum == (DhDbKlasseEnum)66)
                            {
                                if (lDominoLink.DOT.KlasseEnum == (DhDbKlasseEnum)41)
                                {
                                    lHeeftPopulair10 = true;
                                }
                                if (!this.mSoortenLijst.ContainsKey(lCategorie.ToString()))
                                {
                                    this.mSoortenLijst[lCategorie.ToString()] = 1;
                                }
                                else
                                {
                                    int lInc = 0;
                                    this.mSoortenLijst.TryGetValue(lCategorie.ToString(), out lInc);
                                    lInc++;
                                    this.mSoortenLijst[lCategorie.ToString()] = lInc;
                                }
                            }
                            else if (lDominoLink.DOT.KlasseEnum == (DhDbKlasseEnum)34 ||
                                lDominoLink.DOT.KlasseEnum == (DhDbKlasseEnum)65 ||
                                lDominoLink.DOT.KlasseEnum == (DhDbKlasseEnum)71 ||
                                lDominoLink.DOT.KlasseEnum == (DhDbKlasseEnum)39 ||
                                lDominoLink.DOT.KlasseEnum == (DhDbKlasseEnum)75)
                            {
                                if (!this.mPatronenLijst.ContainsKey(lCategorie.ToString()))
                                {
                                    this.mPatronenLijst[lCategorie.ToString()] = 1;
                                }
                                else
                                {
                                    int lInc = 0;
                                    this.mPatronenLijst.TryGetValue(lCategorie.ToString(), out lInc);
                                    lInc++;
                                    this.mPatronenLijst[lCategorie.ToString()] = lInc;
                                }
                            }
                            else if (lDominoLink.DOT.KlasseEnum == (DhDbKlasseEnum)35 ||
                                lDominoLink.DOT.KlasseEnum == (DhDbKlasseEnum)88 ||
                                lDominoLink.DOT.KlasseEnum == (DhDbKlasseEnum)84 ||
                                lDominoLink.DOT.KlasseEnum == (DhDbKlasseEnum)27 ||
                                lDominoLink.DOT.KlasseEnum == (DhDbKlasseEnum)40 ||
                                lDominoLink.DOT.KlasseEnum == (DhDbKlasseEnum)74)
                            {
                                if (!this.mOpbouwLijst.ContainsKey(lCategorie.ToString()))
                                {
                                    this.mOpbouwLijst[lCategorie.ToString()] = 1;
                                }
                                else
                                {
                                    int lCategorieToName = 0;
                                    this.mOpbouwLijst.TryGetValue(lCategorie.ToString(), out lCategorieToName);
                                    lCategorieToName++;
                                    this.mOpbouwLijst[lCategorie.ToString()] = lCategorieToName;
                                }
                            }
                            else if (lDominoLink.DOT.KlasseEnum == DorviNo.DhDbKlasseEnum.MATGRS)
                            {
                                // MATGRS names are counted under their trimmed name, which is not
                                // lowercased, unlike the MAT entries above.
                                if (!this.mMateriaalLijst.ContainsKey(lCategorie.ToString()))
                                {
                                    this.mMateriaalLijst[lCategorie.ToString()] = 1;
                                }
                                else
                                {
                                    int lMatToname = 0;
                                    this.mMateriaalLijst.TryGetValue(lCategorie.ToString(), out lMatToname);
                                    lMatToname++;
                                    this.mMateriaalLijst[lCategorie.ToString()] = lMatToname;
                                }
                            }
                        }
                    }

                    // One result per shown variant. The EBO and DO are kept on it for later image
                    // loading and CSV export.
                    ZoekResultaatBouwdeel lZri = new ZoekResultaatBouwdeel();

                    var lDOToutput = mController.GeefDOTsFormatString(lei.BOT);
                    lZri.Naam = lei.ToString();

                    // The name comes from the model object with this EBOID when one exists, and
                    // from the variant text otherwise. Then the "|" separators and one level of
                    // double spaces are removed.
                    DhObject.DhDbObject lObject = this.Controller.Model[lei.EBOID];

                    if (lObject != null)
                        lZri.Naam = lObject.Naam;

                    lZri.Naam = lZri.Naam.Replace("  |  ", "");
                    lZri.Naam = lZri.Naam.Replace("|", "");
                    lZri.Naam = lZri.Naam.Replace("  ", " ");
                    // Subtitel keeps the raw variant text with its "|" separators.
                    lZri.Subtitel = lei.ToString();
                    lZri.DO = lei;
                    lZri.EBO = lsi;
                    {
                        // The "|"-separated parts of the variant text fill the placeholders of the
                        // BOT's format string, so a format with more placeholders than parts
                        // throws FormatException. Example: format "{0} {1}" with text "a|b" gives
                        // "a b". Then "|" plus lDOTString is appended as the last segment.
                        object[] lItems = lei.ToString().Split(new char[] { '|' });
                        string lCodeNaam = "";
                        // A "/" is masked as "hashschuinhash" before the split and the slug step,
                        // so it survives Slugify as a separator and is removed afterwards. A "+"
                        // becomes "plus".
                        foreach (var lSub in string.Concat(string.Format(lDOToutput, lItems) + "|", lDOTString).Replace("/", "hashschuinhash").Split(new char[] { '|' }))
                        {
                            // Each segment is slugified, and the segments are joined with "_".
                            // Example: formatted text "Dak Pan" with DOT name "Rood" gives "dak
                            // pan_rood".
                            string lsubstr = lSub.ToString().Replace("+", "plus");
                            lsubstr = ZoekSessie.Slugify(lsubstr.Trim());
                            lCodeNaam += lsubstr + "_";
                            lZri.VolledigeNaam += lsubstr + " ";
                        }
                        lCodeNaam = lCodeNaam.TrimEnd(new char[] { '_' });
                        lZri.VolledigeNaam = lZri.VolledigeNaam.TrimEnd(new char[] { '_' });

                        // Characters that are not valid in a file name are removed, because
                        // WegSchrijfNaam is used as an image file name.
                        lCodeNaam = Path.GetInvalidFileNameChars().Aggregate(lCodeNaam, (current, c) => current.Replace(c.ToString(), string.Empty));

                        // The "/" mask is removed only after slugifying and the file-name cleanup,
                        // so a former "/" leaves nothing behind. Repeated spaces are then
                        // collapsed.
                        lZri.WegSchrijfNaam = lCodeNaam.Replace("hashschuinhash", "");
                        while (lZri.WegSchrijfNaam.Contains("  ")) { lZri.WegSchrijfNaam = lZri.WegSchrijfNaam.Replace("  ", " "); }

                        // The bucket is chosen in this order: "vrij tekenen" goes to lL4,
                        // popularity 88 or 89 to lL3, the abstract manufacturer to lL2 when
                        // AbstractAlsLaatsteTonen is set, popularity 10 to lL5, and everything
                        // else to lL.
                        if (lZri.Naam.ToLower().Contains("vrij tekenen"))
                            lL4.Add(lZri);
                        else
                        {
                            if (lei.Populariteit == 10)
                                lHeeftPopulair10 = true;

                            if (lei.Populariteit == 89 || lei.Populariteit == 88)
                                lL3.Add(lZri);
                            else if (lsi.BedrInfo != null && lsi.BedrInfo == BedrInfo.AbstractBedr && this.AbstractAlsLaatsteTonen == true)
                                lL2.Add(lZri);
                            else if(lHeeftPopulair10)
                                lL5.Add(lZri);
                            else
                                lL.Add(lZri);
                        }
                    }
                }

                // Manufacturer counts and result lists are only taken over when no manufacturer
                // filter is set, or when this EBO's manufacturer is in that filter.
                if (mController.BedrLijst.Count <= 0 || mController.BedrLijst.Contains(lsi.BedrInfo))
                {
                    // Voeg in in mFabrikantenlijst het bedrijf en het aantal objecten met dit bedrijf toe
                    if (lsi.BedrInfo != null)
                    {
                        // The dictionary is changed inside the foreach, but the loop breaks
                        // straight away, so the enumerator is never advanced after the change. The
                        // remove and add pair merges this EBO's count into an existing entry.
                        foreach (KeyValuePair<string, int> kpv in mFabrikantenTeller)
                        {
                            // Example: an earlier EBO of the same manufacturer left 4 and this EBO
                            // has lx 3, so the entry becomes 7.
                            if (kpv.Key == lsi.BedrInfo.Naam)
                            {
                                lx += kpv.Value;
                                mFabrikantenTeller.Remove(kpv.Key);
                                mFabrikantenTeller.Add(lsi.BedrInfo.Naam, lx);
                                lx = 0;
                                break;
                            }
                        }
                        // lx is reset to zero when it has been merged above, so the entry is only
                        // added once.
                        if (lx != 0)
                            mFabrikantenTeller.Add(lsi.BedrInfo.Naam, lx);
                    }

                    // A list with one item needs no sort. CompareNatural orders names that contain
                    // numbers by their value.
                    if (lL.Count > 1) 
                        lL.Sort(this.CompareNatural);
                    if (lL2.Count > 1) 
                        lL2.Sort(this.CompareNatural);
                    if (lL3.Count > 1) 
                        lL3.Sort(this.CompareNatural);
                    if (lL4.Count > 1) 
                        lL4.Sort(this.CompareNatural);
                    if (lL5.Count > 1)
                        lL5.Sort(this.CompareNatural);

                    lVarianten.AddRange(lL);
                    lVarianten2.AddRange(lL2); 
                    lVarianten3.AddRange(lL3);
                    lVarianten4.AddRange(lL4);
                    lVarianten5.AddRange(lL5);
                }
            }
            // The fixed order of the result list is: regular items, then the abstract
            // manufacturer, then popularity-10 items, then popularity 88 or 89, then "vrij
            // tekenen". Each group is sorted per EBO before it is appended.
            this.mZoekResultaaten.AddRange(lVarianten);
            // Results of the abstract manufacturer come right after the regular ones.
            this.mZoekResultaaten.AddRange(lVarianten2);
            this.mZoekResultaaten.AddRange(lVarianten5);
            this.mZoekResultaaten.AddRange(lVarianten3);
            this.mZoekResultaaten.AddRange(lVarianten4);

            // Exceptions from the tile step are swallowed, for example when the selected name is
            // not among the active manufacturers and First() throws. The results then stay as
            // built.
            try
            {
                List<BedrInfo> lFabrikanten = this.Controller.GeefActieveBedrs();

                // AantalBedrijven counts manufacturer DO selections. The tile is only considered
                // when there is exactly one.
                if (AantalBedrijven() == 1)
                {
                    if (GebruikFabrikantenTegel == true && !IsFabrikantenPortal)
                    {
                        var lEnigeFabrikant = EnigeBedrijfInDOSel();
                        // The name check ignores case, so any casing of "fabrikant abstract" is
                        // skipped.
                        if (!string.IsNullOrEmpty(lEnigeFabrikant) && lEnigeFabrikant.ToLower() != "fabrikant abstract")
                        {
                            // voeg een fabrikantentegel toe
                            var lEboGezochtOp1fabrikant = lFabrikanten.Where(e => e.Naam.ToLower() == lEnigeFabrikant.ToLower()).First();

                            // The tile is inserted at index 0, in front of every bucket.
                            var lFZri = this.FabrikantTegel(lEboGezochtOp1fabrikant);
                            if (lFZri != null)
                                this.mZoekResultaaten.Insert(0,lFZri);
                        }
                    }
                }
            }
            catch(Exception)
            {
            }
            // In the online version, materials from the active DOs are listed with a count of 0,
            // so they can be shown as filters.
            var lK35Klasse = AldeRenDictionary.ObjectType(DhDbKlasseEnum.MATGRS);
            // The materials of the active DOs are fetched for both kinds of session, but only
            // added for online sessions.
            List<CYMELIA.DOInfo> lDOLijstVanK67 = this.mController.GeefActieveDOs(lK35Klasse.KlasseId);
            if (this.mGestartDoor != Applicatie.BCB_PRO)
            {
                foreach (CYMELIA.DOInfo lDo in lDOLijstVanK67)
                {
                    if (!this.mMateriaalLijst.ContainsKey(lDo.ToString()))
                    {
                        this.mMateriaalLijst[lDo.ToString()] = 0;
                    }
                }
            }

            // When nothing is found, the search is widened once by raising the source distance
            // through a recursive VerversResultaten. The guard flag stops that inner call from
            // widening again.
            if (this.mZoekResultaaten.Count == 0 || this.mToonGerelateerdVoorZoekTest == true)
            {
                if (this.GeforceerdeAfstandTotBronVerhogen == false)
                {
                    // Widening is only tried when at least one active, non-abstract manufacturer
                    // has products.
                    if (MagIkGeforceerdVerderZoeken())
                    {
                        this.GeforceerdeAfstandTotBronVerhogen = true;
                        // VerhoogAfstandTotBron raises the extra distance and calls
                        // VerversResultaten again. With the guard set, that inner call skips this
                        // block.
                        if (this.mExtraAfstandTotBron==0)
                            this.VerhoogAfstandTotBron();
                        this.GeforceerdeAfstandTotBronVerhogen = false;
                        // Lowers the extra distance again after the widened refresh, so a later
                        // refresh starts from the original range. The setter clamps the value at
                        // zero.
                        this.ExtraAfstandTotBron--;
                    }
                }
            }
            // Restores the controller setting saved at the start.
            this.mController.DotMerkserieVooraanTonen = swapbak;
            // The advertisements are replaced after every refresh.
            this.mAdvertenties.VervangItems();
        }
        /// <summary>
        /// Builds, for a given EBOInfo and format string, the same code name that VerversResultaten
        /// stores as WegSchrijfNaam, and it can be used outside a refresh. Example: format "{0}"
        /// with text "dak" and a DOT name "rood" gives "dak_rood".
        /// </summary>
        public static string EBOInfoNaarProductplaatjeNaam(EBOVerzInfo.EBOInfo e, string format)
        {
            string lBeginNaam = "";
            foreach (var lDominoLink in e.GeefDOs())
            {
                // bepaal van welk type de DO is
                if (lDominoLink.DOT.KlasseEnum == (DhDbKlasseEnum)33 ||
                    lDominoLink.DOT.KlasseEnum == (DhDbKlasseEnum)73 ||
                    lDominoLink.DOT.KlasseEnum == (DhDbKlasseEnum)33 ||
                    lDominoLink.DOT.KlasseEnum == (DhDbKlasseEnum)64 ||
                    lDominoLink.DOT.KlasseEnum == (DhDbKlasseEnum)92 ||
                    lDominoLink.DOT.KlasseEnum == (DhDbKlasseEnum)86 ||
                    lDominoLink.DOT.KlasseEnum == (DhDbKlasseEnum)89 ||
                    lDominoLink.DOT.KlasseEnum == (DhDbKlasseEnum)38 ||
                    lDominoLink.DOT.KlasseEnum == (DhDbKlasseEnum)69)
                {
                    lBeginNaam = lDominoLink.SysNaam;
                    lBeginNaam = lBeginNaam.Replace("|", string.Empty);
                }
            }
            string lCodeNaam = "";

            foreach (var lSub in string.Concat(string.Format(format, (object[])e.ToString().Split(new char[] { '|' })) + "|", lBeginNaam).Replace("/", "hashschuinhash").Split(new char[] { '|' }))
            {
                var lsubstr = lSub.ToString().Replace("+", "plus");

                lsubstr = ZoekSessie.Slugify(lsubstr.Trim());
                lCodeNaam = lCodeNaam + lsubstr + "_";

            }
            lCodeNaam = lCodeNaam.TrimEnd(new char[] { '_' });

            // verwijder onmogelijke filenaam chars uit DO termen (/ etc valt hier bv onder)
            lCodeNaam = Path.GetInvalidFileNameChars().Aggregate(lCodeNaam, (current, c) => current.Replace(c.ToString(), string.Empty));

            lCodeNaam = lCodeNaam.Replace("hashschuinhash", "");
            while (lCodeNaam.Contains("  ")) { lCodeNaam = lCodeNaam.Replace("  ", " "); }

            return lCodeNaam;
        }

        /// <summary>
        /// Decides whether widening may happen. A single non-abstract manufacturer without products
        /// blocks it. With several manufacturers or none, at least one must have products, so
        /// having no active manufacturers at all also gives false.
        /// </summary>
        private bool MagIkGeforceerdVerderZoeken()
        {
            List<BedrInfo> lBedrijfLijst = this.ActieveBedrijvenZonderAbstract();
            if (lBedrijfLijst.Count == 1)
            {
                if (!lBedrijfLijst.First().HeeftProducten)
                {
                    return false;
                }
            }
            else
            {
                // Removing while indexing works because c is stepped back after each removal.
                for (int c = 0; c < lBedrijfLijst.Count; c++)
                {
                    BedrInfo b = lBedrijfLijst[c];
                    if (!b.HeeftProducten)
                    {
                        lBedrijfLijst.Remove(b);
                        c--;
                    }
                }
                if (lBedrijfLijst.Count == 0)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns the active manufacturers with every abstract entry removed. The loop steps c
        /// back after each removal, so the next item is not skipped.
        /// </summary>
        private List<BedrInfo> ActieveBedrijvenZonderAbstract()
        {
            List<BedrInfo> lBedrijfLijst = this.Controller.GeefActieveBedrs();
            for (int c = 0; c < lBedrijfLijst.Count; c++)
            {
                BedrInfo b = lBedrijfLijst[c];
                if (BedrInfo.AbstractBedr == b)
                {
                    lBedrijfLijst.Remove(b);
                    c--;
                }
            }
            return lBedrijfLijst;
        }

        /// <summary>
        /// Culture-aware name order. Numbers inside names compare as text, unlike CompareNatural.
        /// </summary>
        public int Compare(ZoekResultaatBouwdeel x, ZoekResultaatBouwdeel y)
        {
            return string.Compare(x.Naam, y.Naam);
        }

        public int CompareNatural(ZoekResultaatBouwdeel x, ZoekResultaatBouwdeel y)
        {
            return StrCmpLogicalW(x.Naam, y.Naam);
        }
        
        /// <summary>
        /// Counts DO selections whose first DO belongs to a BOT of class PminProductfabrikant. It
        /// runs inside the try block of VerversResultaten, so an empty DOs list there ends the tile
        /// step.
        /// </summary>
        private int AantalBedrijven()
        {
            int lResult = 0;
            if (Controller.UndoLijst.Count == 0)
            {
                return (lResult);
            }
            foreach (var lItem in Controller.UndoLijst)
            {
                if (lItem is DOSel)
                {
                    DOSel lSel = lItem as DOSel;
                    if (lSel != null && lSel.DOs.First().DOT.BOT.KlasseEnum == DorviNo.DhDbKlasseEnum.PminProductfabrikant)
                    {
                        ++lResult;
                    }
                }
            }
            return lResult;
        }

        /// <summary>
        /// Returns a name only when exactly one manufacturer DO is selected.
        /// </summary>
        private string EnigeBedrijfInDOSel()
        {
            // The name of the first manufacturer selection is kept while counting, and a second
            // one clears it again.
            int lAantalFabrikanten = 0;
            string lNaam = "";
            if (Controller.UndoLijst.Count == 0)
            {
                return (lNaam);
            }
            foreach (var lItem in Controller.UndoLijst)
            {
                if (lItem is DOSel)
                {
                    DOSel lSel = lItem as DOSel;
                    if (lSel != null && lSel.DOs.First().DOT.BOT.KlasseEnum == DorviNo.DhDbKlasseEnum.PminProductfabrikant)
                    {
                        if (lAantalFabrikanten == 0)
                        {
                            lNaam = lSel.DOs.First().SysNaam;
                        }
                        ++lAantalFabrikanten;
                    }
                }
            }

            if (lAantalFabrikanten != 1) lNaam = "";

            return lNaam;
        }

        /// <summary>
        /// Clearing the cached lists makes Fabrikanten and the related methods rebuild them on
        /// their next call.
        /// </summary>
        private void MaakCacheLeeg()
        {
            // Clears the result list as well, so callers that rebuild the results call this first.
            this.mZoekResultaaten.Clear();
            try
            {
                if (this.mResultaatGoudenGidsFabrikanten != null)
                    this.mResultaatGoudenGidsFabrikanten.Clear();
                this.mResultaatGoudenGidsFabrikanten = null;
                if (this.mResultaatFabrikantenZonderProducten != null)
                    this.mResultaatFabrikantenZonderProducten.Clear();
                this.mResultaatFabrikantenZonderProducten = null;

                if (this.mResultaatFabrikanten != null)
                    this.mResultaatFabrikanten.Clear();
                this.mResultaatFabrikanten = null;
                this.mFabrikantenTeller.Clear();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// True only when the most recent selection is a manufacturer DO.
        /// </summary>
        private bool zoekResultaatMet1Fabrikant()
        {
            // Looks only at the last entry of UndoLijst and at the first DO of that selection.
            if (Controller.UndoLijst.Count == 0) return false;
            ISel item = Controller.UndoLijst.Last();
            if (!(item is DOSel)) return false;
            DOSel lSel = item as DOSel;
            if (lSel == null) return false;
            if (lSel.DOs.First().DOT.BOT.KlasseEnum == DorviNo.DhDbKlasseEnum.PminProductfabrikant) return true;
            return false;
        }


        /// <summary>
        /// Builds a result tile for one manufacturer, with no DO or EBO and named after the
        /// manufacturer. With a logo, BCB_PRO sessions get the output of MaakBitmapCanvasVierkant
        /// in both thumbnails, and online sessions get the logo path. Without a logo the tile has
        /// no image. A tile is always returned.
        /// </summary>
        private ZoekResultaatBouwdeel FabrikantTegel(BedrInfo eboGezochtOp1fabrikant)
        {

            ZoekResultaatFabrikant lZrf = new ZoekResultaatFabrikant();
            lZrf.DO = null;
            lZrf.EBO = null;

            lZrf.Naam = eboGezochtOp1fabrikant.Naam;

            lZrf.Subtitel = "";
            lZrf.VolledigeNaam = lZrf.Naam;
            lZrf.WegSchrijfNaam = "";
            string lBedrijfslogoPad = DataExtractor.BepaalBedrijfslogoPad(eboGezochtOp1fabrikant);
            if (!string.IsNullOrEmpty(lBedrijfslogoPad))
            {
                switch (mGestartDoor)
                {
                    case Applicatie.BCB_PRO:
                        System.Drawing.Image lImageVanPath = DhBestandsSysteem.LeesBitmap(lBedrijfslogoPad);
                        
                        // An image that is not a Bitmap leaves the thumbnails empty.
                        if (lImageVanPath is Bitmap)
                        {
                            lZrf.ThumbnailProduct = (lImageVanPath as Bitmap).MaakBitmapCanvasVierkant();
                            lZrf.Thumbnail3D = lZrf.ThumbnailProduct;
                        }
                        break;

                    case Applicatie.BCB_ONLINE:
                        lZrf.ThumbnailProductPad = lBedrijfslogoPad;
                        lZrf.Thumbnail3DPad = lZrf.ThumbnailProductPad;
                        break;
                }
            }

            return lZrf;
        }

        public bool GebruikFabrikantenTegel { get; set; }

        /// <summary>
        /// Spreads files over folders named after their first letters: "dak_rood" gives "d\a\k\"
        /// with the default nivo of 3. Whitespace among those characters is skipped, so "a b" gives
        /// "a\b\". A name shorter than nivo returns the folders built before the index ran out, so
        /// "ab" gives "a\b\".
        /// </summary>
        public string SubfoldersUitBestandNaam(string bestandNaam, int nivo = 3)
        {
            string lResult = "";
            try
            {
                // Builds nested folders from the first nivo characters, for example "abc" gives
                // "a\b\c\". Names that start with a non-letter get no subfolders, and names that
                // are too short fall into the empty catch.
                if (!Char.IsLetter(bestandNaam[0])) return lResult;

                for (int i = 0;i < nivo;i++)
                {
                    if (!Char.IsWhiteSpace(bestandNaam[i]))
                    {
                        lResult += bestandNaam[i];
                        lResult += "\\";
                    }
                }
            }
            catch(Exception)
            {
            }
            return lResult;
        }
        /// <summary>
        /// Returns the ZoekResultaatBouwdeel items of the current page and loads their images on
        /// the way. Tree items do not count toward the page size, and an item whose image loading
        /// throws is skipped.
        /// </summary>
        public List<ZoekResultaatItem> ResultaatHuidigePagina()
        {
            List<ZoekResultaatItem> list = new List<ZoekResultaatItem>();
            // The first index of the page is (HuidigePagina - 1) times AantalPerPagina, for
            // example page 3 starts at 40. Items that are not ZoekResultaatBouwdeel are skipped
            // without using a slot.
            int i = (HuidigePagina - 1) * AantalPerPagina;
            if (i < 0)
            {
                i = 0;
            }

            while (list.Count < AantalPerPagina && i < mZoekResultaaten.Count())
            {
                try
                {
                    var lZbi = mZoekResultaaten[i] as ZoekResultaatBouwdeel;
                    if (lZbi != null)
                    {
                        this.VulZoekResultaatBouwdeelMetPlaatjesEnOmschrijving(lZbi);
                        list.Add(lZbi);
                    }
                }
                catch (Exception)
                {
                }
                i++;
            }

            return list;
        }
        /// <summary>
        /// Fills in the images of one result and, from a mapping file, its display name. Nothing is
        /// done when the result already has a Thumbnail. The steps run in order: company logo,
        /// product image through the ".txt" mapping, 3D image from ".jpg" or ".png", and finally
        /// the bullet image for whatever is still missing.
        /// </summary>
        public void VulZoekResultaatBouwdeelMetPlaatjesEnOmschrijving(ZoekResultaatBouwdeel lvi)
        {
            if (this == null) return;
            if (lvi == null) return;

            // thumbnail is leeg
            if (lvi.Thumbnail == null)
            {
                string lBedrijfslogoPad = "";
                if (lvi.EBO != null && lvi.EBO.BedrInfo != null)
                {
                    lBedrijfslogoPad = DataExtractor.BepaalBedrijfslogoPad(lvi.EBO.BedrInfo);
                }

                if (!string.IsNullOrEmpty(lBedrijfslogoPad))
                {
                    Image lGeheugenImage = null;
                    // The loaded logo is copied into a new Bitmap, so the file-backed image can be
                    // disposed at the end of the using block.
                    using (var lTijdelijkeImage = DhDocument.DhBestandsSysteem.LeesBitmap(lBedrijfslogoPad))
                    {
                        lGeheugenImage = new Bitmap(lTijdelijkeImage);
                    }

                    if (lGeheugenImage is Bitmap)
                    {
                        try
                        {
                            lvi.BedrijfsLogo = (lGeheugenImage as Bitmap).ImageToByteArray();
                        }
                        catch (Exception)
                        {
                            lvi.BedrijfsLogo = null;
                        }
                    }
                }

                string lPath = lvi.WegSchrijfNaam;

                string lPathToInstanceXml = "";
                if (string.IsNullOrEmpty(this.mPngPad))
                {
                    // Example: WegSchrijfNaam "dak_rood" gives Content/png/d/a/k/dak_rood.txt
                    // under the site root.
                    lPathToInstanceXml = HostingEnvironment.MapPath(Path.Combine("~", "Content", "png", SubfoldersUitBestandNaam(lPath), lPath + ".txt"));

                }
                else
                {
                    lPathToInstanceXml = Path.Combine(ProductIconPad, SubfoldersUitBestandNaam(lPath), lPath + ".txt");
                }
                if (DhBestandsSysteem.BestandBestaat(lPathToInstanceXml))
                {
                    try
                    {
                        Image lGeheugenImage;
                        string lRodepadNaarBestanden = string.Empty;

                        char[] CRLF = new char[] { '\r', '\n' };
                        // The mapping file is read as UTF-8 and split into non-empty lines. Its
                        // first line decides the format.
                        List<String> lLijstVanMappings = DhDocument.DhBestandsSysteem.LeesTekst(lPathToInstanceXml, new UTF8Encoding()).Split(CRLF, StringSplitOptions.RemoveEmptyEntries).ToList();
                        string lPrePad = lLijstVanMappings.First();
                        string lInstantiemagazijn = "instantienaam=";
                        string lPlaatpad = "plaat=";
                        if (lPrePad.ToLower().Contains(lInstantiemagazijn))
                        {
                            // A first line of the form "instantienaam=" gives the display name,
                            // and a second line of the form "plaat=" gives the image path.
                            lvi.Naam = ZoekSessie.CapitalizeFirstLetter(lPrePad.Substring(lInstantiemagazijn.Length));
                            string lbbbPathToInstance = "";
                            if (lLijstVanMappings.Count > 1) lbbbPathToInstance = lLijstVanMappings[1];
                            if (lbbbPathToInstance.ToLower().Contains(lPlaatpad)) lbbbPathToInstance = lbbbPathToInstance.Substring(lPlaatpad.Length);
                            // The path is cut to start at the relative data folder, so it resolves
                            // on this machine.
                            var hEbb = lbbbPathToInstance.IndexOf(DhConfiguratie.GeefRelatiefPad(DhConfiguratie.PadType.Data), StringComparison.OrdinalIgnoreCase);
                            if (hEbb != -1)
                            {
                                lbbbPathToInstance = lbbbPathToInstance.Substring(hEbb);
                            }
                            // GeefVolledigPad turns the relative path into a full one.
                            lRodepadNaarBestanden = DhBestandsSysteem.GeefVolledigPad(lbbbPathToInstance);
                        }
                        else
                        {
                            // het tekstbestand bevat het hele instantie pad zelf
                            lRodepadNaarBestanden = DhBestandsSysteem.GeefVolledigPad(lPrePad);
                        }

                        // Image paths that contain "abstract" get no product thumbnail.
                        if (!lRodepadNaarBestanden.ToLower().Contains("abstract") && DhBestandsSysteem.BestandBestaat(lRodepadNaarBestanden))
                        {
                            // The thumbnail is made with MaakBitmapCanvasVierkant from a copy of
                            // the loaded image.
                            lGeheugenImage = new Bitmap(DhBestandsSysteem.LeesBitmap(lRodepadNaarBestanden));

                            if (lGeheugenImage != null && lGeheugenImage is Bitmap)
                                lvi.ThumbnailProduct = (lGeheugenImage as Bitmap).MaakBitmapCanvasVierkant();
                        }
                    }
                    catch (Exception ex)
                    {
                        DhDbLog.LogError("BCBPLAAT_MODEL_ZOEKSESSIE_RESULTAATHUIDIGEPAGINA1", DhDbLogSeverity.Error, ex.ToString().Replace(Environment.NewLine, "\t"));
                       
                    }
                }
                try
                {
                    // The ".jpg" file is preferred, and ".png" is only tried when no ".jpg"
                    // exists.
                    if (string.IsNullOrEmpty(this.ProductIconPad))
                    {
                        lPathToInstanceXml = HostingEnvironment.MapPath(Path.Combine("~", "Content", "png", SubfoldersUitBestandNaam(lPath), lPath + ".jpg"));
                        if (!DhBestandsSysteem.BestandBestaat(lPathToInstanceXml))
                        {
                            lPathToInstanceXml = HostingEnvironment.MapPath(Path.Combine("~", "Content", "png", SubfoldersUitBestandNaam(lPath), lPath + ".png"));
                        }
                    }
                    else
                    {
                        lPathToInstanceXml = Path.Combine(ProductIconPad, SubfoldersUitBestandNaam(lPath), lPath + ".jpg");
                        if (!DhBestandsSysteem.BestandBestaat(lPathToInstanceXml))
                        {
                            lPathToInstanceXml = Path.Combine(ProductIconPad, SubfoldersUitBestandNaam(lPath), lPath + ".png");
                        }
                    }
                    if (DhBestandsSysteem.BestandBestaat(lPathToInstanceXml))
                    {
                        var lGeheugenImage = new Bitmap(DhBestandsSysteem.LeesBitmap(lPathToInstanceXml));
                        if (lGeheugenImage != null && lGeheugenImage is Bitmap)
                        {
                            lvi.Thumbnail3D = (lGeheugenImage as Bitmap).MaakBitmapCanvasVierkant();
                        }
                    }
                }
                catch (Exception)
                {
                }
                try
                {
                    string lPlaatjesPad = "";
                    // Without PlaatjesPad, the bullet image is taken from Content/zoekboom.
                    if (String.IsNullOrEmpty(PlaatjesPad))
                        lPlaatjesPad = HttpContext.Current.Server.MapPath(Path.Combine("~", "content", "zoekboom", "bullet.png"));
                    else
                        lPlaatjesPad = Path.Combine(PlaatjesPad, "bullet.png");

                    // The bullet image stands in for any thumbnail or logo that is still missing.
                    if (lvi.Thumbnail == null)
                        lvi.ThumbnailProduct = DhBestandsSysteem.LeesBitmap(lPlaatjesPad).ImageToByteArray();

                    if (lvi.BedrijfsLogo == null)
                        lvi.BedrijfsLogo = DhBestandsSysteem.LeesBitmap(lPlaatjesPad).ImageToByteArray();
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Adds a filter that a property equals the given boolean: a list range holding that one
        /// value, applied to every filterable EigInfo with that name. Returns false only when no
        /// such property exists.
        /// </summary>
        public bool SelecteerEigenschap(string eigenschap, bool waarde)
        {
            try
            {
                DhBereikLijst lBereik = new DhBereikLijst();
                lBereik.Waarden.Add(waarde);
                // Eig is nodig bij maken DOs en eigselect en variabelen
                List<EigInfo> lEigpjes = this.GeefFilterbareEigenschap(eigenschap);
                if (lEigpjes == null) return false;

                List<Tuple<Guid, int>> items = new List<Tuple<Guid, int>>();
                foreach (EigInfo eigenpje in lEigpjes)
                {
                    items.AddRange(this.GeefSoortDOsVoorEigInfos(eigenpje));
                }

                List<Tuple<Guid, int>> lSoortDoLijstMetId = new List<Tuple<Guid, int>>();
                // The same list object is passed as both soort DO arguments of EigSel.
                lSoortDoLijstMetId = items;

                EigSel lSelect = new EigSel(lEigpjes, eigenschap, lBereik, items, lSoortDoLijstMetId, true);
                mController.SelecteerEig(lSelect);
                return true;
            }
            catch (Exception)
            {
                // This returns true even when an exception occurs, so callers cannot tell a
                // failure from a success.
                return true;
            }
        }
        /// <summary>
        /// Passes true as IsTerm, while SelecteerEigenschapIs passes false. Otherwise both build
        /// the same filter.
        /// </summary>
        public bool SelecteerEigenschapBevat(string eigenschap, string str)
        {
            return SelecteerEigenschap(eigenschap, str, true);
        }
        public bool SelecteerEigenschapIs(string eigenschap, string str)
        {
            return SelecteerEigenschap(eigenschap, str, false);
        }
        /// <summary>
        /// Same as the boolean overload, except that the range holds strings and the caller chooses
        /// IsTerm.
        /// </summary>
        private bool SelecteerEigenschap(string eigenschap, string bevat, bool IsTerm=false)
        {
            try
            {
                DhBereikLijst lBereik = new DhBereikLijst();
                // "+" splits the value into several alternatives, for example "a+b" becomes a list
                // range with two values.
                foreach (string lB in bevat.Split(new char[] { '+' }))
                {
                    lBereik.Waarden.Add(lB);
                }
                // Eig is nodig bij maken DOs en eigselect en variabelen
                List<EigInfo> lEigpjes = this.GeefFilterbareEigenschap(eigenschap);
                if (lEigpjes == null) return false;

                List<Tuple<Guid, int>> items = new List<Tuple<Guid, int>>();
                foreach (EigInfo eigenpje in lEigpjes)
                {
                    items.AddRange(this.GeefSoortDOsVoorEigInfos(eigenpje));
                }
                List<Tuple<Guid, int>> lSoortDoLijstMetId=new List<Tuple<Guid, int>>();
                lSoortDoLijstMetId = items;

                EigSel lSelect = new EigSel(lEigpjes, eigenschap, lBereik, items, lSoortDoLijstMetId, IsTerm);
                mController.SelecteerEig(lSelect);
                return true;
            }
            catch (Exception)
            {
                return true;
            }
        }
        /// <summary>
        /// Joins the breadcrumb titles with "|", skipping any title equal to StartTekst. Titles "A"
        /// and "B" give "A|B". The value is not URL-encoded.
        /// </summary>
        public string HuidigeZoekTermenAlsURL()
        {
            string lZoekTerm = "";
            foreach (string s in ZoektermBreadcrumb())
            {
                if (s == StartTekst)
                    continue;
                lZoekTerm += "|" + s;
            }
            lZoekTerm = lZoekTerm.TrimEnd(new char[] { '|' });
            lZoekTerm = lZoekTerm.TrimStart(new char[] { '|' });
            return lZoekTerm;
        }

        private ZoekTermBox ZoekTermen { get { return mZoekTermBox; } }
        /// <summary>
        /// Stores the suggestions for the input, so that Verwijzing and
        /// ZoektermDOsEnEigenschappenUrl can read them later.
        /// </summary>
        public List<TermenTabel.TermenListItem> AanvullenZoekTermen(string Invoer)
        {
            this.mZoekTermenLijst = ZoekTermen.VulTermen(Invoer);
            return this.ZoekTermenLijst;
        }

        public bool IsAbstractGewenst
        {
            get
            {
                return this.mIsAbstractGewenst;
            }
            set
            {
                this.mIsAbstractGewenst = value;
            }
        }

        public bool IsVrijTekenenGewenst
        {
            get
            {
                return this.mIsVrijTekenenGewenst;
            }
            set
            {
                this.mIsVrijTekenenGewenst = value;
            }
        }

        public bool IsZoekboomTestGewenst
        {
            get
            {
                return this.mIsZoekboomTestGewenst;
            }
            set
            {
                this.mIsZoekboomTestGewenst = value;
            }
        }
        public bool IsReclameRoulerenGewenst
        {
            get
            {
                return this.mReclameRouleren;
            }
            set
            {
                this.mReclameRouleren = value;
            }
        }

        public bool LicenseAgreementTonenMag
        {
            get
            {
                return this.mLicenseAgreementTonenMag;
            }
            set
            {
                this.mLicenseAgreementTonenMag = value;
            }
        }
        public string LicenseAgreementDatum
        {
            get
            {
                return this.mLicenseAgreementDatum;
            }
            set
            {
                this.mLicenseAgreementDatum = value;
            }
        }
        public bool RevitOpDeServerBeschikbaar
        {
            get
            {
                return this.mRevitOpDeServerBeschikbaar;
            }
            set
            {
                this.mRevitOpDeServerBeschikbaar = value;
            }
        }
        public bool ForceerHostnaamSSL
        {
            get
            {
                return this.mForceerHostnaamSSL;
            }
            set
            {
                this.mForceerHostnaamSSL = value;
            }
        }

        public bool MagStatistiekenWegschrijven
        {
            get
            {
                return this.mMagStatistiekenWegschrijven;
            }
            set
            {
                this.mMagStatistiekenWegschrijven = value;
            }
        }

        public string MagazijnFolder
        {
            get
            {
                return this.mMagazijnFolder;
            }
            set
            {
                this.mMagazijnFolder = value;
            }
        }

        public string Hostnaam
        {
            get
            {
                return this.mHostnaam;
            }
            set
            {
                this.mHostnaam = value;
            }
        }

        /// <summary>
        /// VerversResultaten reads this as the distance added to the controller minimum.
        /// </summary>
        public int ExtraAfstandTotBron
        {
            get
            {
                return this.mExtraAfstandTotBron;
            }
            set
            {
                mExtraAfstandTotBron = value;
                // The value is clamped at zero, so decreasing below zero has no effect.
                if (mExtraAfstandTotBron < 0) mExtraAfstandTotBron = 0;
            }
        }

        /// <summary>
        /// At zero the value stays zero, but the results are refreshed anyway.
        /// </summary>
        public void VerlaagAfstandTotBron()
        {
            this.ExtraAfstandTotBron--;
            this.VerversResultaten();
        }
        /// <summary>
        /// Each raise shows variants one step farther from the source. The histogram from
        /// AantalMetGrotereAfstandTotBron tells how many that adds.
        /// </summary>
        public void VerhoogAfstandTotBron()
        {
            this.ExtraAfstandTotBron++;
            this.VerversResultaten();
        }

        public bool CADeerst()
        {
            return ZoekResultaatItem.Plaatje3dEerst;
        }
        public bool ZoekResultaatItemPlaatjeEerst()
        {
            // Cached, with -1 meaning not yet read. The manufacturer portal always puts the
            // product image first.
            if (this.mZoekResultaatItemPlaatjeEerst == -1)
            {
                // The cache is set to 0 before reading, so a missing key, or a value without
                // "plaatje", means false.
                this.mZoekResultaatItemPlaatjeEerst = 0;
                var config = ConfigurationManager.GetSection("BCBOnline") as NameValueCollection;
                if (config.AllKeys.Contains("ProductOfPlaatjeEerst"))
                {
                    if (config["ProductOfPlaatjeEerst"].ToLower().Contains("plaatje"))
                        this.mZoekResultaatItemPlaatjeEerst = 1;
                }
                if (IsFabrikantenPortal)
                {
                    this.mZoekResultaatItemPlaatjeEerst = 0;
                }
            }
            return (this.mZoekResultaatItemPlaatjeEerst == 1);
        }
        /// <summary>
        /// Clears the defaults of the build-up branch that holds the property's instance, found as
        /// the item's grandparent. Nothing happens when there is no build-up tree or when the
        /// instance is the tree's root.
        /// </summary>
        public void ResetDefaultInstanties(DhObject.DhItem EigItm)
        {
            DhObject.DhInstantie lInstantie = EigItm.Ouder.Ouder as DhObject.DhInstantie;
            if (this.OpbouwController.Opbouwboom == null || lInstantie == this.OpbouwController.Opbouwboom.Instantie) return;

            this.ResetDefaultInstantiesZoekInstantie(lInstantie, this.OpbouwController.Opbouwboom);
        }
        private bool ResetDefaultInstantiesZoekInstantie(DhObject.DhInstantie needle, CYMELIA.OpbouwboomController.OpbouwTak tak)
        {
            foreach (CYMELIA.OpbouwboomController.OpbouwTak calami in tak.InstantieOpbouwItms)
            {
                // Depth-first search through the build-up tree. Only the branch that holds the
                // needle has its defaults removed.
                bool GoedGevonden = (calami.Instantie == needle);

                // When the needle is found deeper, this level also removes the defaults of its
                // child on the path. Every branch from the top down to the needle is therefore
                // cleared, innermost first.
                if (!GoedGevonden) if (this.ResetDefaultInstantiesZoekInstantie(needle, calami)) GoedGevonden = true;
                if (GoedGevonden)
                {
                    calami.OpbouwItm.VerwijderDefaults();
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// The portal state lives in mFabrikantenPortal. This only forwards the URL, and
        /// IsFabrikantenPortal and the related properties read the result.
        /// </summary>
        public void TestOpFabrikantenPortal(Uri url)
        {
            mFabrikantenPortal.TestOpFabrikantenPortal(url);
        }
        public string GeefLayoutPagina()
        {
            return mFabrikantenPortal.GeefLayoutPagina();
        }
        public bool IsFabrikantenPortal
        {
            get
            {
                return mFabrikantenPortal.IsFabrikantenPortal;
            }
        }
        public string FabrikantPortaalCSSClass
        {
            get
            {
                return mFabrikantenPortal.FabrikantPortaalCSSClass;
            }
        }
        public string FabrikantenZoekString
        {
            get
            {
                return mFabrikantenPortal.FabrikantenZoekString;
            }
        }
        /// <summary>
        /// Returns FabrikantPortaalKort under another name.
        /// </summary>
        public string FabrikantPortaalView
        {
            get
            {
                return mFabrikantenPortal.FabrikantPortaalKort;
            }
        }
        /// <summary>
        /// Uppercases the first letter only, for example "abc" becomes "Abc". Null or empty input
        /// is returned as it is.
        /// </summary>
        public static string CapitalizeFirstLetter(string s)
        {
            if (string.IsNullOrEmpty(s))
                return s;
            if (s.Length == 1)
                return s.ToUpper();
            return s.Remove(1).ToUpper() + s.Substring(1);
        }

        /// <summary>
        /// Returns the DO name for a GUID string in braces, read with DhDbAlgObject.Lees for the
        /// project database. Any other input, a parse failure or a read error returns the input
        /// unchanged.
        /// </summary>
        protected string DOnaamVanGuid(string guidAlsString)
        {
            string lDoNaam = guidAlsString;
            try
            {
                if (String.IsNullOrEmpty(guidAlsString)) return lDoNaam;
                if(!guidAlsString.Contains("{")) return lDoNaam;
                Guid lId;
                if (!Guid.TryParse(guidAlsString, out lId)) return lDoNaam;
                lDoNaam = DhDbAlgObject.Lees(lId, CYMELIA.Zoektocht.DBProjectID, 0).Record.Naam;
            }
            catch (Exception)
            {
            }
            return lDoNaam;
        }

        /// <summary>
        /// Runs the tree test. When it passes, its values are exported to a new GUID-named CSV file
        /// under Content/VerkoopMatrix. Returns the exporter's result, or "" when the test fails or
        /// the exporter returns nothing.
        /// </summary>
        public string DoeZoekBoomTest(System.Web.HttpServerUtilityBase Server)
        {
            ZoekboomStructuurTest zoekboomZoekTest = new ZoekboomStructuurTest(this);
            if (zoekboomZoekTest.DoeDeTest())
            {
                Guid lNaamGuid = Guid.NewGuid();
                string lBestandsNaam = lNaamGuid.ToString();
                lBestandsNaam = DhBestandsSysteem.MaakGeldigeBestandsNaam(lBestandsNaam, "csv", true);
                string lPad = Server.MapPath(Path.Combine("~", Path.Combine("Content", "VerkoopMatrix"), lBestandsNaam));
                string lRes = zoekboomZoekTest.ExporteerWaardes(lPad, Server, false);
                if (!string.IsNullOrEmpty(lRes)) return lRes;

            }
            return "";
        }

        /// <summary>
        /// Always exports, whatever the test found. The last argument passed to ExporteerWaardes is
        /// true here and false in DoeZoekBoomTest.
        /// </summary>
        public string DoeAllesGevondenTest(System.Web.HttpServerUtilityBase Server, bool ToonGerelateerdVoorZoekTest)
        {
            ZoekboomStructuurTest zoekboomTest = new ZoekboomStructuurTest(this);
            zoekboomTest.DoeAllesGevondenTest(ToonGerelateerdVoorZoekTest);
            Guid lNaamGuid = Guid.NewGuid();
            string lBestandsNaam = lNaamGuid.ToString();
            lBestandsNaam = DhBestandsSysteem.MaakGeldigeBestandsNaam(lBestandsNaam, "csv", true);
            string lPad = Server.MapPath(Path.Combine("~", Path.Combine("Content", "VerkoopMatrix"), lBestandsNaam));
            string lRes = zoekboomTest.ExporteerWaardes(lPad, Server, true);
            if (!string.IsNullOrEmpty(lRes)) return lRes;
            return "";
        }

        /// <summary>
        /// Exports the current results to a CSV file under Content/VerkoopMatrix. Every item is
        /// cast to ZoekResultaatBouwdeel, so the list must hold search results. Each instance is
        /// set on the build-up controller before it is added.
        /// </summary>
        public string MaakVerkoopMatrix(System.Web.HttpServerUtilityBase Server)
        {
            if (this.mZoekResultaaten.Count > 0)
            {
                VerkoopMatrixOverzicht lVkmtrx = new VerkoopMatrixOverzicht();
                foreach (ZoekResultaatBouwdeel lZrb in this.mZoekResultaaten)
                {
                    if (lZrb == null) continue;
                    this.OpbouwController.Set(lZrb.Instantie);
                    lVkmtrx.Add(lZrb.Instantie);
                }
                lVkmtrx.VerzamelEigenschappen();
                Guid lNaamGuid = Guid.NewGuid();
                lVkmtrx.Server = Server;

                // The friendly name is used when there is one; otherwise the name is "informatie-"
                // plus a new GUID.
                string lBestandsNaam=TelteNor.Helpers.SessieHelper.VriendelijkeBestandsnaam();
                if (String.IsNullOrEmpty(lBestandsNaam)) lBestandsNaam = "informatie-" + lNaamGuid.ToString();
                lBestandsNaam = DhBestandsSysteem.MaakGeldigeBestandsNaam(lBestandsNaam, "csv", true);
                string lPad = Server.MapPath(Path.Combine("~", Path.Combine("Content", "VerkoopMatrix"), lBestandsNaam));
                string lRes = lVkmtrx.ExporteerWaardes(lPad);
                // RuimOp runs after the export, so its result is already in lRes.
                lVkmtrx.RuimOp();
                lVkmtrx = null;
                if (String.IsNullOrEmpty(lRes))
                {
                    return "";
                }
                return lRes;
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// Writes one CSV line per result with the BOT, up to four DOs and a kenmerk, each as a
        /// name and GUID pair. Example: for a result with two DOs, the BOT, DO1 and DO2 columns are
        /// filled, and DO3, DO4 and kenmerk stay empty between their ";" separators.
        /// </summary>
        public string MaakGUIDOverzicht(System.Web.HttpServerUtilityBase Server)
        {
            if (this.mZoekResultaaten.Count > 0)
            {
                // csv output veldenlijst
                string lSamenstellingString = "Bot;BOT - guid;";
                lSamenstellingString += "DO1 type;DO1 type - guid;DO1 Naam;DO1 Naam - guid;";
                lSamenstellingString += "DO2 type;DO2 type - guid;DO2 Naam;DO2 Naam - guid;";
                lSamenstellingString += "DO3 type;DO3 type - guid;DO3 Naam;DO3 Naam - guid;";
                lSamenstellingString += "DO4 type;DO4 type - guid;DO4 Naam;DO4 Naam - guid;";
                lSamenstellingString += "Kenmerk;Kenmerk - guid\r\n";

                string lDataString = "";
                foreach (ZoekResultaatBouwdeel lZri in this.mZoekResultaaten)
                {
                    if (lZri == null) continue;

                    // The manufacturer tile has no EBO and is skipped.
                    if (lZri.EBO == null && lZri is ZoekResultaatFabrikant) continue;

                    this.OpbouwController.Set(lZri.Instantie);
                    // The manufacturer tile was skipped just above, so regular results reach this
                    // line with their EBO set.
                    string lBot = lZri.EBO.BOT.TrivNaam;
                    string lBotId = lZri.EBO.BOT.ID.ToString();

                    string lDo1Type = "";
                    string lDo1TypeId = "";
                    string lDo1Naam = "";
                    string lDo1NaamId = "";
                    string lDo2Type = "";
                    string lDo2TypeId = "";
                    string lDo2Naam = "";
                    string lDo2NaamId = "";
                    string lDo3Type = "";
                    string lDo3TypeId = "";
                    string lDo3Naam = "";
                    string lDo3NaamId = "";
                    string lDo4Type = "";
                    string lDo4TypeId = "";
                    string lDo4Naam = "";
                    string lDo4NaamId = "";
                    string lKenmerk = "";
                    string lKenmerkId = "";

                    // GeefDOs gives the DOs in the order they are written to the columns.
                    List<DOInfo> lDOLimit = lZri.DO.GeefDOs();

                    int lAantalDOs = lDOLimit.Count;
                    if (lAantalDOs > 0)
                    {
                        lDo1Type = lDOLimit[0].DOT.TrivNaam;
                        lDo1TypeId = lDOLimit[0].DOT.ID.ToString();
                        lDo1Naam = lDOLimit[0].SysNaam;
                        lDo1NaamId = lDOLimit[0].ID.ToString();
                    }
                    if (lAantalDOs > 1)
                    {
                        lDo2Type = lDOLimit[1].DOT.TrivNaam;
                        lDo2TypeId = lDOLimit[1].DOT.ID.ToString();
                        lDo2Naam = lDOLimit[1].SysNaam;
                        lDo2NaamId = lDOLimit[1].ID.ToString();
                    }
                    // The third to fifth DOs may be the kenmerk. A later kenmerk replaces an
                    // earlier one, and a fifth DO that is not a kenmerk is only logged.
                    if (lAantalDOs > 2)
                    {
                        if (lDOLimit[2].DOT.IsKenmerk)
                        {
                            lKenmerk = lDOLimit[2].SysNaam;
                            lKenmerkId = lDOLimit[2].ID.ToString();
                        }
                        else
                        {
                            lDo3Type = lDOLimit[2].DOT.TrivNaam;
                            lDo3TypeId = lDOLimit[2].DOT.ID.ToString();
                            lDo3Naam = lDOLimit[2].SysNaam;
                            lDo3NaamId = lDOLimit[2].ID.ToString();
                        }
                    }
                    if (lAantalDOs > 3)
                    {
                        if (lDOLimit[3].DOT.IsKenmerk)
                        {
                            lKenmerk = lDOLimit[3].SysNaam;
                            lKenmerkId = lDOLimit[3].ID.ToString();
                        }
                        else
                        {
                            lDo4Type = lDOLimit[3].DOT.TrivNaam;
                            lDo4TypeId = lDOLimit[3].DOT.ID.ToString();
                            lDo4Naam = lDOLimit[3].SysNaam;
                            lDo4NaamId = lDOLimit[3].ID.ToString();
                        }
                    }

                    if (lAantalDOs > 4)
                    {
                        if (lDOLimit[4].DOT.IsKenmerk)
                        {
                            lKenmerk = lDOLimit[4].SysNaam;
                            lKenmerkId = lDOLimit[4].ID.ToString();
                        }
                        else
                        {
                            DorviNo.DhDbLog.LogWarning("BCBPLAAT_ZOEKSESSIE_MAAKGUIDOVERZICHT_DO5", DhDbLogSeverity.Informational, lDOLimit[4].SysNaam + " is vijfde DO maar is geen kenmerk");
                        }
                    }

                    lDataString += lBot + ";" + lBotId + ";";
                    lDataString += lDo1Type + ";" + lDo1TypeId + ";" + lDo1Naam + ";" + lDo1NaamId + ";";
                    lDataString += lDo2Type + ";" + lDo2TypeId + ";" + lDo2Naam + ";" + lDo2NaamId + ";";
                    lDataString += lDo3Type + ";" + lDo3TypeId + ";" + lDo3Naam + ";" + lDo3NaamId + ";";
                    lDataString += lDo4Type + ";" + lDo4TypeId + ";" + lDo4Naam + ";" + lDo4NaamId + ";";
                    lDataString += lKenmerk + ";" + lKenmerkId + "\r\n";
                }

                Guid lNaamGuid = Guid.NewGuid();
                string lBestandsNaam = TelteNor.Helpers.SessieHelper.VriendelijkeBestandsnaam();
                if (string.IsNullOrEmpty(lBestandsNaam)) lBestandsNaam = lNaamGuid.ToString();
                // The prefix goes in front of either the friendly name or the GUID, before the
                // name is made valid.
                lBestandsNaam = "GUIDoverzicht-" + lBestandsNaam;
                lBestandsNaam = DhBestandsSysteem.MaakGeldigeBestandsNaam(lBestandsNaam, "csv", true);

                // lRes is the full server path, which is also what the method returns.
                // File.WriteAllText replaces any existing file with that name.
                string lRes = Server.MapPath(Path.Combine("~", Path.Combine("Content", "VerkoopMatrix"), lBestandsNaam));
                // Values are written with ";" separators and no escaping, so a ";" inside a name
                // would shift the columns.
                File.WriteAllText(lRes,lSamenstellingString + lDataString);
                
                if (String.IsNullOrEmpty(lRes))
                {
                    return "";
                }
                return lRes;
            }
            else
            {
                return "";
            }
        }

        /// <summary>
        /// The first breadcrumb text. HuidigeZoekTermenAlsURL skips any title equal to it.
        /// </summary>
        public string StartTekst
        {
            get
            {
                if (IsFabrikantenPortal)
                {
                    return "Overzicht alle producten";
                }
                return "Alle productgroepen";
            }
        }
        /// <summary>
        /// Both overloads build a Kleuren helper on this session; one passes an id and the other a
        /// property value.
        /// </summary>
        public KleurDialoog KleurenDialog(string id)
        {
            Kleuren kleurenOmModel = new Kleuren(this);

            return kleurenOmModel.KleurenLijst(id,null);
        }
        public KleurDialoog KleurenDialog(EigenschapWaarde eigenschap)
        {
            Kleuren kleurenOmModel = new Kleuren(this);

            return kleurenOmModel.KleurenLijst("", eigenschap);
        }
        public OpbouwboomController OpbouwController
        {
            get { return this.mOpbouwboomController; }
        }
        public ZoekController Controller
        {
            get { return this.mController; }
        }
        public ResultaatController ResultController
        {
            get { return this.mRsCntrllr; }
        }
        public ZoekboomStructuur Zoekboom
        {
            get { return this.mZoekboomStructuur; }
        }

        /// <summary>
        /// An instance flag, separate from the static ZoekResultaatItem.Plaatje3dEerst that
        /// CADeerst reads.
        /// </summary>
        public bool Plaatje3dEerst { get; set; }

        public bool OnderdrukVerversen { get; set; }

        /// <summary>
        /// Used only inside VerversResultaten, to stop the widening pass from nesting.
        /// </summary>
        private bool GeforceerdeAfstandTotBronVerhogen
        {
            set
            {
                this.mGeforceerdeAfstandTotBronVerhogen = value;
            }
            get
            {
                return this.mGeforceerdeAfstandTotBronVerhogen;
            }
        }

        /// <summary>
        /// Backed by byte. BCB_PRO takes the value 2, as the member after BCB_ONLINE = 1.
        /// </summary>
        private enum Applicatie : byte { BCB_ONLINE = 1, BCB_PRO }


    }

    /// <summary>
    /// A breadcrumb from the tree has only a Titel. One made for a search term also has a Term, and
    /// HeeftZoekTerm tests whether that Term is non-empty.
    /// </summary>
    public class ZoekboomBreadCrumb
    {
        public string Titel { get; set; }
        public string Term { get; set; }
        public bool HeeftZoekTerm
        {
            get
            {
                return (!String.IsNullOrEmpty(Term));
            }
        }
    }


    
}
