/*
 * Registers this add-in with Revit. On startup it checks the license, builds one ribbon tab
 * holding a single panel of push buttons and split buttons, and starts three dockable tools. It
 * then runs a version check. Each button names a command class in this assembly by its full type
 * name, and Revit loads that class from the assembly path when the button is clicked. A WinForms
 * timer created at startup repeats the license check every ten minutes; after five failed checks
 * in a row it disables the panel and clears the shared softlock flag. OnShutdown releases the
 * timer and two of the dock objects, all held in static fields.
 */
#region namespaces
using System;
using System.Collections.Generic;
using Autodesk.Revit.UI;
using Autodesk.Revit.Attributes;
using System.Windows.Forms;
using LanlaVo.Invalshoek;
using ZenneZo;
using LanlaVo.Kozijnen;
using LorsaLin;
using ZenneZo.Helpers;
using DhRevitCommonUI;

using System.Drawing;

using System.Reflection;
using System.Resources;
using System.Security.Cryptography;
#endregion

namespace LanlaVo
{
    /// <summary>
    /// Revit reads these attributes from the application class. Manual regeneration means the
    /// add-in's own code decides when the model is regenerated, and journaling records commands
    /// using their command data.
    /// </summary>
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.UsingCommandData)]
    public class StartApp : IExternalApplication
    {
        /// <summary>
        /// Static so that OnShutdown, which is a separate call from Revit, can reach the instance
        /// created in OnStartup. It stays null when OnStartup returns early at the license gate,
        /// which is why OnShutdown null-checks it.
        /// </summary>
        internal static LanlaVo.Navigator.ApplicationCommand navigatorObject;
        /// <summary>
        /// Same lifetime rule as navigatorObject: it is set only after the license gate and cleared
        /// in OnShutdown.
        /// </summary>
        internal static LanlaVo.Invalshoek.ApplicationCommand invalshoekObject;
        /// <summary>
        /// Created and started in OnStartup in the same way as the other two dock objects.
        /// </summary>
        internal static LanlaVo.Kozijnen.ApplicationCommand kozijnenObject;
        /// <summary>
        /// The single license-recheck timer for the process. It is created only when the external
        /// license result is not Quatano, and set back to null when the timer disables itself or
        /// when Revit shuts down.
        /// </summary>
        private static Timer SLTimer;
        /// <summary>
        /// Kept because the timer handler receives no application argument but still needs it to
        /// look up the ribbon panels it may disable.
        /// </summary>
        private static UIControlledApplication ContApp;
        /// <summary>
        /// Counts consecutive failed license rechecks. A successful check or a Nee result resets it
        /// to 0. The third failure triggers a warning, and the fifth disables the panel.
        /// </summary>
        private static Int32 AantalKeerFout = 0;
        /// <summary>
        /// Never reset, so the network warning is shown at most once per Revit session, even if the
        /// failure count drops back and climbs to 3 again.
        /// </summary>
        private static Boolean BerichtVerbindingGetoond = false;

        /// <summary>
        /// Every step from the license check to the timer setup sits in one try block. Any
        /// exception there shows the full exception text and returns Failed, and at that point the
        /// ribbon may be only partly built. All other paths, including the early license exit,
        /// return Succeeded.
        /// </summary>
        public Result OnStartup(UIControlledApplication ContApplication)
        {
            try
            {
                // Stored first so that OnTimedEvent can later find this application's ribbon
                // panels.
                ContApp = ContApplication;
                // Runs before any GeefLink call below, because the help links those calls read are
                // collected here.
                ZenneZo.ASDVRHelp.HaalLinksVanServer();
                Boolean helpBeschikbaar = true;
                // Called before the license check. An exception here lands in the catch and aborts
                // startup with Failed.
                DhConfiguratie.InitieerUnmanagedDlls();
                // The out parameters of the license call always overwrite these starting values.
                LicentieAfhandeling.JaNeeQuatano SLOptieZonderLicentie = LicentieAfhandeling.JaNeeQuatano.Quatano;
                LicentieAfhandeling.JaNeeQuatano SOLRADEXLicentieExternalBeschikbaar = LicentieAfhandeling.JaNeeQuatano.Quatano;
                String MeldingRecordsEnSwap = String.Empty;
                // The boolean result is stored in the shared softlock flag that OnTimedEvent may
                // later set to false. The two out values steer startup: the first one gates the
                // whole UI, and the second one later chooses between disabling the panel and
                // starting the recheck timer.
                ZenneZo.ProjectUtils.SoftlockSOLRADEXVoorRevitBeschikbaar = LicentieAfhandeling.ControleerSolradexVoorRevitLicentie(out SLOptieZonderLicentie, out SOLRADEXLicentieExternalBeschikbaar, out MeldingRecordsEnSwap);
                // When the license check leaves this option at quatano, no tab, panel or dockable pane
                // is created. Returning Succeeded keeps Revit from reporting a load error, so the
                // add-in stays loaded but invisible.
                if (SLOptieZonderLicentie == LicentieAfhandeling.JaNeeQuatano.Quatano)
                {

                    return Result.Succeeded;
                }

                // The tab and panel names used here are the ones OnTimedEvent searches for.
                // Renaming them here without changing them there would stop the timer from finding
                // and disabling the panel.
                UIHelperFuncties.CreateRibbonTab(ContApplication, "BCB");
                RibbonPanel panel = UIHelperFuncties.CreateRibbonPanel(ContApplication, "BCB", "SOLRADEX");
                // Every PushButtonData points at this assembly file. Revit resolves the command
                // class name given with each button against it.
                String thisAssemblyPath = this.GetType().Assembly.Location;

                PushButtonData buttonData = default(PushButtonData);
                // The setting only changes the icon (Sluit_navigator when true, Open_navigator
                // when false). The internal name, text, command class and texts are the same in
                // both branches.
                if (LanlaVo.Properties.Settings.Default.showNavigator)
                {
                    PushButtonData thisbutton = new PushButtonData("NavigatorDock", "Navigator", thisAssemblyPath,
                    "LanlaVo.Navigator.Commands.ShowHideDockCommand");
                    thisbutton.LargeImage = UIHelperFuncties.getPngImage(LanlaVo.Properties.Resources.Sluit_navigator);
                    thisbutton.ToolTip = "SOLRADEX Navigator toont een overzicht van alle views, tabellen, afdrukbladen en families in het project.";
                    thisbutton.LongDescription = "SOLRADEX Navigator vervangt vele functies van de Revit Project Browser. Via deze dialoog is het mogelijk om alle verschillende views te maken, op te zoeken en te tonen, en te beheren. De hoofdknoppen 3D, Plg, Aanz, Drsn en Det onthouden de laatste views voor elk viewtype. Bij het aanmaken worden automatisch de views voorzien van een naam en diverse parameters. De dialoog kan op dezelfde positie als de Project Browser worden geplaatst.";
                    buttonData = thisbutton;
                }
                else
                {
                    PushButtonData thisbutton = new PushButtonData("NavigatorDock", "Navigator", thisAssemblyPath,
                    "LanlaVo.Navigator.Commands.ShowHideDockCommand");
                    thisbutton.LargeImage = UIHelperFuncties.getPngImage(LanlaVo.Properties.Resources.Open_navigator);
                    thisbutton.ToolTip = "SOLRADEX Navigator toont een overzicht van alle views, tabellen, afdrukbladen en families in het project.";
                    thisbutton.LongDescription = "SOLRADEX Navigator vervangt vele functies van de Revit Project Browser. Via deze dialoog is het mogelijk om alle verschillende views te maken, op te zoeken en te tonen, en te beheren. De hoofdknoppen 3D, Plg, Aanz, Drsn en Det onthouden de laatste views voor elk viewtype. Bij het aanmaken worden automatisch de views voorzien van een naam en diverse parameters. De dialoog kan op dezelfde positie als de Project Browser worden geplaatst.";
                    buttonData = thisbutton;
                }

                // This one lookup decides help for the whole panel. If the navigator link is
                // empty, helpBeschikbaar becomes false, and every later button skips contextual
                // help even though those buttons ask GeefLink for other help types.
                if (!String.IsNullOrEmpty(ZenneZo.ASDVRHelp.GeefLink(ASDVRHelp.HelpType.SolradexVoorRevitNavigator)))
                {
                    buttonData.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, ZenneZo.ASDVRHelp.GeefLink(ASDVRHelp.HelpType.SolradexVoorRevitNavigator)));
                }
                else
                    helpBeschikbaar = false;
                panel.AddItem(buttonData);
                // The dock object is started after its button is added. It is kept in a static
                // field so OnShutdown can call its OnShutdown.
                navigatorObject = new LanlaVo.Navigator.ApplicationCommand();
                navigatorObject.OnStartup(ContApplication);
                PushButtonData buttonData2 = default(PushButtonData);
                // As with the navigator, the setting only picks the Sluit or Open icon. Both
                // branches create a button with the same internal name and command class.
                if (LanlaVo.Properties.Settings.Default.showInvalshoek)
                {
                    PushButtonData thisbutton = new PushButtonData("InvalshoekDock", "Invalshoek", thisAssemblyPath,
                    "LanlaVo.Invalshoek.Commands.ShowHideDockCommand");
                    thisbutton.LargeImage = UIHelperFuncties.getPngImage(LanlaVo.Properties.Resources.Sluit_invalshoek);
                    thisbutton.ToolTip = "Met SOLRADEX invalshoek kan snel de weergave van een view worden ingesteld. Invalhoek is standaard aan de rechterzijde op het scherm geopend.";
                    thisbutton.LongDescription = "Selecteer een hoofdweergave (bijv. Schets) en kies eventueel een andere schaal, categorie-set of weergave. De actieve view wordt ingesteld volgens de gekozen instelling, met behulp van een viewtemplate. Na schakelen wordt de viewtemplate weer losgekoppeld.";
                    buttonData2 = thisbutton;
                }
                else
                {
                    PushButtonData thisbutton = new PushButtonData("InvalshoekDock", "Invalshoek", thisAssemblyPath,
                    "LanlaVo.Invalshoek.Commands.ShowHideDockCommand");
                    thisbutton.LargeImage = UIHelperFuncties.getPngImage(LanlaVo.Properties.Resources.Open_invalshoek);
                    thisbutton.ToolTip = "Met SOLRADEX invalshoek kan snel de weergave van een view worden ingesteld. Invalhoek is standaard aan de rechterzijde op het scherm geopend.";
                    thisbutton.LongDescription = "Selecteer een hoofdweergave (bijv. Schets) en kies eventueel een andere schaal, categorie-set of weergave. De actieve view wordt ingesteld volgens de gekozen instelling, met behulp van een viewtemplate. Na schakelen wordt de viewtemplate weer losgekoppeld.";
                    buttonData2 = thisbutton;
                }
                // Because of the single navigator check above, help here is attached without first
                // checking this button's own link.
                if (helpBeschikbaar)
                {
                    buttonData2.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, ZenneZo.ASDVRHelp.GeefLink(ASDVRHelp.HelpType.SolradexVoorRevitInvalshoek)));
                }
                panel.AddItem(buttonData2);
                invalshoekObject = new LanlaVo.Invalshoek.ApplicationCommand();
                invalshoekObject.OnStartup(ContApplication);
                PushButtonData buttonData3 = default(PushButtonData);
                // Same icon-only choice as above. Both branches also attach the same large tooltip
                // image.
                if (LanlaVo.Properties.Settings.Default.showKozijnen)
                {
                    PushButtonData thisbutton = new PushButtonData("KozijnenDock", "Ontwerp\nKozijnen", thisAssemblyPath,
                    "LanlaVo.Kozijnen.KozijnenDockCommand");
                    thisbutton.LargeImage = UIHelperFuncties.getPngImage(LanlaVo.Properties.Resources.Sluit_kozijn);
                    thisbutton.ToolTip = "Voor het maken en wijzigen van een ontwerpkozijn.";
                    thisbutton.LongDescription = "Een ontwerpkozijn kan geplaatst worden in het model als een Revit Curtain Wall. De onderdelen zoals profielen en vullingen zijn met deze functie eenvoudig aan te passen. Een ontwerpkozijn in het model kan geselecteerd worden en om te zetten naar een BCB kozijn. Daarmee wordt het een vormvast Revit Window of Door family en het worden opgenomen in uittrekstaten.";
                    thisbutton.ToolTipImage = UIHelperFuncties.getPngImage(LanlaVo.Properties.Resources.KozijnHelpGroot);
                    buttonData3 = thisbutton;
                }
                else
                {
                    PushButtonData thisbutton = new PushButtonData("KozijnenDock", "Ontwerp\nKozijnen", thisAssemblyPath,
                    "LanlaVo.Kozijnen.KozijnenDockCommand");
                    thisbutton.LargeImage = UIHelperFuncties.getPngImage(LanlaVo.Properties.Resources.Open_kozijn);
                    thisbutton.ToolTip = "Voor het maken en wijzigen van een ontwerpkozijn.";
                    thisbutton.LongDescription = "Een ontwerpkozijn kan geplaatst worden in het model als een Revit Curtain Wall. De onderdelen zoals profielen en vullingen zijn met deze functie eenvoudig aan te passen. Een ontwerpkozijn in het model kan geselecteerd worden en om te zetten naar een BCB kozijn. Daarmee wordt het een vormvast Revit Window of Door family en het worden opgenomen in uittrekstaten.";
                    thisbutton.ToolTipImage = UIHelperFuncties.getPngImage(LanlaVo.Properties.Resources.KozijnHelpGroot);
                    buttonData3 = thisbutton;
                }
                if (helpBeschikbaar)
                {
                    buttonData3.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, ZenneZo.ASDVRHelp.GeefLink(ASDVRHelp.HelpType.SolradexVoorRevitOntwerpkozijnen)));
                }
                panel.AddItem(buttonData3);
                // Started the same way as the other dock objects, right after its button is added
                // to the panel.
                kozijnenObject = new LanlaVo.Kozijnen.ApplicationCommand();
                kozijnenObject.OnStartup(ContApplication);

                //##MaakProfiel
                PushButtonData buttondataMaakProfiel = default(PushButtonData);
                // The first argument is the item's internal name, which must be unique within the
                // panel. Here it equals the visible text, including the line break.
                PushButtonData thisbuttonMaakProfiel = new PushButtonData("Maak\nProfiel", "Maak\nProfiel", thisAssemblyPath,
                "LanlaVo.SOLRADEXMaakProfiel.Commands.StartMaakProfiel");
                thisbuttonMaakProfiel.LargeImage = UIHelperFuncties.getPngImage(LanlaVo.Properties.Resources.MaakProfiel_32);
                thisbuttonMaakProfiel.ToolTip = "Maak een 3D profiel vorm op basis van een getekende 2D arcering (Filled Region).";
                thisbuttonMaakProfiel.LongDescription = "De mogelijkheid wordt gegeven om een filled region te selecteren en daarvan een selectie van verschillende families en system families te maken en te plaatsen.";
                buttondataMaakProfiel = thisbuttonMaakProfiel;
                if (helpBeschikbaar && buttondataMaakProfiel != null)
                {
                    buttondataMaakProfiel.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, ZenneZo.ASDVRHelp.GeefLink(ASDVRHelp.HelpType.SolradexVoorRevitCmdMaakProfiel)));
                }

                PushButtonData buttondataMaakProfielOpening = default(PushButtonData);
                PushButtonData thisbuttonMaakProfielOpening = new PushButtonData("Maak Profiel\nOpening", "Maak Profiel\nOpening", thisAssemblyPath,
                "LanlaVo.SOLRADEXMaakProfielOpening.Commands.StartMaakProfielOpening");
                thisbuttonMaakProfielOpening.LargeImage = UIHelperFuncties.getPngImage(LanlaVo.Properties.Resources.MaakProfielOpening_32);
                thisbuttonMaakProfielOpening.ToolTip = "Maak een 3D profiel opening (void) op basis van een getekende 2D arcering (Filled Region).";
                thisbuttonMaakProfielOpening.LongDescription = "De mogelijkheid wordt gegeven om een filled region te selecteren en daarvan lijnvormige opening (void) te maken en te plaatsen. Gebruik het Revit 'Cut'-commando om de opening effectief te maken op de gewenste elementen.";
                buttondataMaakProfielOpening = thisbuttonMaakProfielOpening;
                if (helpBeschikbaar && buttondataMaakProfielOpening != null)
                {
                    buttondataMaakProfielOpening.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, ZenneZo.ASDVRHelp.GeefLink(ASDVRHelp.HelpType.SolradexVoorRevitCmdMaakProfielOpening)));
                }
                // The split button is added to the panel first, and the two push buttons are then
                // added to it. Their AddPushButton order is the order of the drop-down entries.
                SplitButtonData sbDataMaakProfielX = new SplitButtonData("MaakProfiel", "Maak Profiel");
                SplitButton sbProfiel = panel.AddItem(sbDataMaakProfielX) as SplitButton;
                sbProfiel.AddPushButton(buttondataMaakProfiel);
                sbProfiel.AddPushButton(buttondataMaakProfielOpening);

                //##MaakKozijnstaat
                PushButtonData buttonMaakKozijnstaat = null;
                // Added directly to the panel as a single large button.
                PushButtonData thisbuttonMaakKozijnstaat = new PushButtonData("Maak\nKozijnstaat", "Maak\nKozijnstaat", thisAssemblyPath,
                "LanlaVo.SOLRADEXMaakKozijnstaat.Commands.StartMaakKozijnstaat");
                thisbuttonMaakKozijnstaat.LargeImage = UIHelperFuncties.getPngImage(LanlaVo.Properties.Resources.MaakKozijnstaat_32x32_px);
                thisbuttonMaakKozijnstaat.ToolTip = "Maak een kozijnstaat van alle aanwezige kozijnen in het project.";
                thisbuttonMaakKozijnstaat.LongDescription = "Alle kozijnen en deurkozijnen van een gekozen projectfase worden geplaatst, of herschikt, in de aangegeven projectfase. Standaard wordt hiervoor projectfase 'Renvooi' gekozen indien beschikbaar. Als er een aanzicht en/of plattegrond view 'Kozijnstaat' beschikbaar is dan worden hierin de labels (Tags) geplaatst.";
                buttonMaakKozijnstaat = thisbuttonMaakKozijnstaat;
                if (helpBeschikbaar && buttonMaakKozijnstaat != null)
                {
                    buttonMaakKozijnstaat.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, ZenneZo.ASDVRHelp.GeefLink(ASDVRHelp.HelpType.SolradexVoorRevitMaakKozijnstaat)));
                }
                if (buttonMaakKozijnstaat != null)
                {
                    panel.AddItem(buttonMaakKozijnstaat);
                }
                //##Splitsen
                Int32 SplitsGestapeld = 0;
                Boolean SplitsMetDropDown = true;
                // Reused for each of the four split buttons below, so each PushButtonData takes
                // its text from the assignment just before it.
                String buttonCaption = String.Empty;
                //## Splits-Wand
                //##PlaatsGesplitstWand
                buttonCaption = "Splits Wand";
                PushButtonData psButtonSplitsWand = new PushButtonData("Splits Wand", buttonCaption, thisAssemblyPath,
                "LanlaVo.Splitsen.SplitsWanden");
                // The wall buttons set both Image and LargeImage, while the floor buttons set only
                // LargeImage. The small Image is what a stacked layout shows.
                psButtonSplitsWand.Image = UIHelperFuncties.getPngImage(LanlaVo.Properties.Resources.Splits_wand);
                psButtonSplitsWand.LargeImage = UIHelperFuncties.getPngImage(LanlaVo.Properties.Resources.Splits_wand);
                psButtonSplitsWand.ToolTip = "Geselecteerde wanden splitsen in losse wand-elementen.";
                psButtonSplitsWand.LongDescription = "Selecteer een wand (eventueel meerdere wanden via de Tab-toets) en activeer deze functie Splits Wand. De gekozen wanden worden gesplitst in losse wandonderdelen.";
                psButtonSplitsWand.ToolTipImage = UIHelperFuncties.getPngImage(LanlaVo.Properties.Resources.SplitsWandHelpGroot);
                PushButtonData thisPsButtonSplitsWand = psButtonSplitsWand;
                if (helpBeschikbaar)
                {
                    thisPsButtonSplitsWand.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, ZenneZo.ASDVRHelp.GeefLink(ASDVRHelp.HelpType.SolradexVoorRevitCmdSplitsWand)));
                }
                // Creates the button for the command that places a wall and splits it right after
                // it is drawn, with its own help type.
                buttonCaption = "Plaats Wand\nGesplitst";
                PushButtonData psButtonPlaatsGesplitsteWand = new PushButtonData("Plaats Wand\nGesplitst", buttonCaption, thisAssemblyPath,
                "LanlaVo.Splitsen.PlaatsEnSplitsWand");
                psButtonPlaatsGesplitsteWand.Image = UIHelperFuncties.getPngImage(LanlaVo.Properties.Resources.Plaats_wand_gesplitst);
                psButtonPlaatsGesplitsteWand.LargeImage = UIHelperFuncties.getPngImage(LanlaVo.Properties.Resources.Plaats_wand_gesplitst);
                psButtonPlaatsGesplitsteWand.ToolTip = "Wanden plaatsen die direct worden gesplitst na het tekenen.";
                psButtonPlaatsGesplitsteWand.LongDescription = "Klik op de functie Plaats wand gesplitst. Selecteer eventueel een andere wand in de Type selector en plaats de wand in het model. Na afsluiten van het tekencommando wordt de geplaatste wand direct gesplitst in de losse wandonderdelen.";
                psButtonPlaatsGesplitsteWand.ToolTipImage = UIHelperFuncties.getPngImage(LanlaVo.Properties.Resources.SplitsWandHelpGroot);
                PushButtonData thisPsButtonPlaatsGesplitsteWand = psButtonPlaatsGesplitsteWand;
                if (helpBeschikbaar)
                {
                    thisPsButtonPlaatsGesplitsteWand.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, ZenneZo.ASDVRHelp.GeefLink(ASDVRHelp.HelpType.SolradexVoorRevitCmdPlaatsGesplitstWand)));
                }
                //## Splits-Vloer
                //##PlaatsGesplitstVloer
                buttonCaption = "Splits Vloer";
                // Defined in the same pattern as the wall buttons. Where it appears is decided
                // only by the layout switches above.
                PushButtonData psButtonSplitsVloer = new PushButtonData("Splits Vloer", buttonCaption, thisAssemblyPath,
                "LanlaVo.Splitsen.SplitsVloeren");
                psButtonSplitsVloer.LargeImage = UIHelperFuncties.getPngImage(LanlaVo.Properties.Resources.Splits_vloer);
                psButtonSplitsVloer.ToolTip = "Geselecteerde vloeren splitsen in losse vloer-elementen";
                psButtonSplitsVloer.LongDescription = "Selecteer een vloer (eventueel meerdere vloeren met de Ctrl-toets) en activeer deze functie Splits Vloer. De gekozen vloeren worden gesplitst in losse vloeronderdelen";
                psButtonSplitsVloer.ToolTipImage = UIHelperFuncties.getPngImage(LanlaVo.Properties.Resources.SplitsVloerHelpGroot);
                PushButtonData thisPsButtonSplitsVloer = psButtonSplitsVloer;
                if (helpBeschikbaar)
                {
                    thisPsButtonSplitsVloer.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, ZenneZo.ASDVRHelp.GeefLink(ASDVRHelp.HelpType.SolradexVoorRevitCmdSplitsVloer)));
                }
                buttonCaption = "Plaats Vloer\nGesplitst";
                PushButtonData psButtonPlaatsVloer = new PushButtonData("Plaats Vloer\nGesplitst", buttonCaption, thisAssemblyPath,
                "LanlaVo.Splitsen.PlaatsEnSplitsVloer");
                psButtonPlaatsVloer.LargeImage = UIHelperFuncties.getPngImage(LanlaVo.Properties.Resources.Plaats_vloer_gesplitst);
                psButtonPlaatsVloer.ToolTip = "Vloeren plaatsen die direct worden gesplitst na het tekenen.";
                psButtonPlaatsVloer.LongDescription = "Klik op de functie Plaats vloer gesplitst. Selecteer eventueel een andere een vloer in de Type selector en plaats de vloer in het model. Na afronden van de plaatsing wordt de vloer direct gesplitst in de losse vloeronderdelen.";
                psButtonPlaatsVloer.ToolTipImage = UIHelperFuncties.getPngImage(LanlaVo.Properties.Resources.SplitsVloerHelpGroot);
                PushButtonData thisPsButtonPlaatsSplitsteVloer = psButtonPlaatsVloer;
                if (helpBeschikbaar)
                {
                    thisPsButtonPlaatsSplitsteVloer.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, ZenneZo.ASDVRHelp.GeefLink(ASDVRHelp.HelpType.SolradexVoorRevitCmdPlaatsGesplitstVloer)));
                }
                // Stacked layout: each AddStackedItems call puts a wall pair and then a floor pair
                // on top of each other in one panel slot.
                if (SplitsGestapeld > 0)
                {
                    panel.AddStackedItems(thisPsButtonSplitsWand, thisPsButtonPlaatsGesplitsteWand);
                    panel.AddStackedItems(thisPsButtonSplitsVloer, thisPsButtonPlaatsSplitsteVloer);
                }
                else
                {
                    // Drop-down layout: one split button holds the wall commands, and the floor
                    // commands are added to it or to a second split button depending on
                    // SplitsMetDropDown.
                    SplitButtonData sbDataSplitsWanden = new SplitButtonData("SplitsWanden", "Splits Wanden");
                    if (helpBeschikbaar)
                    {
                        sbDataSplitsWanden.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, ZenneZo.ASDVRHelp.GeefLink(ASDVRHelp.HelpType.SolradexVoorRevitLemmaSplitsen)));
                    }
                    // The PushButtonData objects become items only when AddPushButton is called on
                    // the SplitButton returned from the panel.
                    SplitButton thisSBDataSplitsWanden = panel.AddItem(sbDataSplitsWanden) as SplitButton;
                    thisSBDataSplitsWanden.AddPushButton(thisPsButtonSplitsWand);
                    thisSBDataSplitsWanden.AddPushButton(thisPsButtonPlaatsGesplitsteWand);
                    if (helpBeschikbaar)
                    {
                        thisSBDataSplitsWanden.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, ZenneZo.ASDVRHelp.GeefLink(ASDVRHelp.HelpType.SolradexVoorRevitLemmaSplitsen)));
                    }
                    // When this is true, the floor commands follow the wall commands in the same
                    // drop-down, giving four entries in total.
                    if (SplitsMetDropDown)
                    {
                        thisSBDataSplitsWanden.AddPushButton(thisPsButtonSplitsVloer);
                        thisSBDataSplitsWanden.AddPushButton(thisPsButtonPlaatsSplitsteVloer);
                        if (helpBeschikbaar)
                        {
                            thisSBDataSplitsWanden.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, ZenneZo.ASDVRHelp.GeefLink(ASDVRHelp.HelpType.SolradexVoorRevitLemmaSplitsen)));
                        }
                    }
                    else
                    {
                        // Alternative with a second split button, so walls and floors each get
                        // their own panel slot with two entries.
                        SplitButtonData sbDataSplitsVloeren = new SplitButtonData("SplitsVloeren", "Splits Vloeren");
                        SplitButton thisSBDataSplitsVloeren = panel.AddItem(sbDataSplitsVloeren) as SplitButton;
                        thisSBDataSplitsVloeren.AddPushButton(thisPsButtonSplitsVloer);
                        thisSBDataSplitsVloeren.AddPushButton(thisPsButtonPlaatsSplitsteVloer);
                        if (helpBeschikbaar)
                        {
                            thisSBDataSplitsVloeren.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, ZenneZo.ASDVRHelp.GeefLink(ASDVRHelp.HelpType.SolradexVoorRevitLemmaSplitsen)));
                        }
                    }
                }

                // appearance buttons
                // Weergave maken
                PushButtonData buttonSelecteerGespiegeldeElementen = null;
                // Added as a single large button directly to the panel.
                PushButtonData thisbuttonSelecteerGespiegeldeElementen = new PushButtonData("Selecteer\nGespiegelde", "Selecteer\nGespiegelde", thisAssemblyPath,
                "LanlaVo.SOLRADEXSelecteer.Commands.StartSelecteerFunctie");
                thisbuttonSelecteerGespiegeldeElementen.LargeImage = UIHelperFuncties.getPngImage(LanlaVo.Properties.Resources.Select_Spiegel_grijs);
                thisbuttonSelecteerGespiegeldeElementen.ToolTip = "Selecteer gespiegelde elementen in dit project.";
                thisbuttonSelecteerGespiegeldeElementen.LongDescription = "De mogelijkheid wordt gegeven om alle gespiegelde elementen in dit project geselecteerd te maken. Een filtering van de elementen kan daarna met de Revit functie Filter.";
                buttonSelecteerGespiegeldeElementen = thisbuttonSelecteerGespiegeldeElementen;
                if (helpBeschikbaar && buttonSelecteerGespiegeldeElementen != null)
                {
                    buttonSelecteerGespiegeldeElementen.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, ZenneZo.ASDVRHelp.GeefLink(ASDVRHelp.HelpType.SolradexVoorRevitCmdSelecteerSpiegel)));
                }
                if (buttonSelecteerGespiegeldeElementen != null)
                {
                    panel.AddItem(buttonSelecteerGespiegeldeElementen);
                }
                PushButtonData buttonCatTransparant = null;
                PushButtonData thisbuttonCatTransparant = new PushButtonData("Categorie\nTransparant", "Categorie\nTransparant", thisAssemblyPath,
                "LanlaVo.WeergaveOpmaak.CatTransparant");
                thisbuttonCatTransparant.LargeImage = UIHelperFuncties.getPngImage(LanlaVo.Properties.Resources.Zet_cat_transparant_32);
                thisbuttonCatTransparant.ToolTip = "Categorie van selectie transparant tonen";
                thisbuttonCatTransparant.LongDescription = "Selecteer elementen (eventueel meerdere met Ctrl-select) en activeer deze functie. De gekozen categorieen van de elementen worden transparant getoond in deze view.";
                buttonCatTransparant = thisbuttonCatTransparant;
                if (helpBeschikbaar)
                {
                    buttonCatTransparant.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, ZenneZo.ASDVRHelp.GeefLink(ASDVRHelp.HelpType.SolradexVoorRevitCmdZetCatTransparant)));
                }
                PushButtonData buttonCatVerberg = null;
                PushButtonData thisbuttonCatVerberg = new PushButtonData("Verberg\nCategorie", "Verberg\nCategorie", thisAssemblyPath,
                "LanlaVo.WeergaveOpmaak.CatVerberg");
                thisbuttonCatVerberg.LargeImage = UIHelperFuncties.getPngImage(LanlaVo.Properties.Resources.Zet_cat_Verborgen_32);
                thisbuttonCatVerberg.ToolTip = "Categorie van selectie verbergen";
                thisbuttonCatVerberg.LongDescription = "Selecteer elementen (eventueel meerdere met Ctrl-select) en activeer deze functie. De gekozen categorieen van de elementen worden verbrogen in deze view.";
                buttonCatVerberg = thisbuttonCatVerberg;
                if (helpBeschikbaar)
                {
                    buttonCatVerberg.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, ZenneZo.ASDVRHelp.GeefLink(ASDVRHelp.HelpType.SolradexVoorRevitCmdZetCatVerborgen)));
                }
                // Combines the two category commands, transparent and hidden, in one drop-down,
                // with transparent listed first.
                SplitButtonData sbDataCatTransparant = new SplitButtonData("CatTransp", "Categorie\nTransparant");
                if (helpBeschikbaar)
                {
                    sbDataCatTransparant.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, ZenneZo.ASDVRHelp.GeefLink(ASDVRHelp.HelpType.SolradexVoorRevitLemmaWeergaveOpmaak)));
                }
                SplitButton thisSBCatTransparant = panel.AddItem(sbDataCatTransparant) as SplitButton;
                thisSBCatTransparant.AddPushButton(buttonCatTransparant);
                thisSBCatTransparant.AddPushButton(buttonCatVerberg);
                if (helpBeschikbaar)
                {
                    thisSBCatTransparant.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, ZenneZo.ASDVRHelp.GeefLink(ASDVRHelp.HelpType.SolradexVoorRevitLemmaWeergaveOpmaak)));
                }

                // settings
                PushButtonData buttonProjInstellingen = null;
                // Head entry of the settings drop-down, built together with the two buttons below.
                PushButtonData thisbuttonProjInstellingen = new PushButtonData("Project\nInstellingen", "Project\nInstellingen", thisAssemblyPath,
                "LanlaVo.SOLRADEXProjectInstelling.Commands.ShowDialogCommand");
                thisbuttonProjInstellingen.LargeImage = UIHelperFuncties.getPngImage(LanlaVo.Properties.Resources.ProjectSettings);
                thisbuttonProjInstellingen.ToolTip = "SOLRADEX Project Instellingen biedt de mogelijkheid om diverse schakelingen en aanpassingen te doen in het actieve project.";
                thisbuttonProjInstellingen.LongDescription = "Onder andere is het mogelijk om Families voor annotatie over te halen van het SOLRADEX projectsjabloon. Families die al in het project aanwezig zijn worden niet overschreven. Lettertypes in te stellen, NLRS conversie te doen en gebruikersinstellingen op te geven.";
                buttonProjInstellingen = thisbuttonProjInstellingen;
                if (helpBeschikbaar)
                {
                    buttonProjInstellingen.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, ZenneZo.ASDVRHelp.GeefLink(ASDVRHelp.HelpType.SolradexVoorRevitCmdProjectInstelling)));
                }
                PushButtonData buttonNLRSConversie = null;
                PushButtonData thisbuttonNLRSConversie = new PushButtonData("NLRS\nConversie", "NLRS\nConversie", thisAssemblyPath,
                "LanlaVo.ASDNLRSConversie.Commands.StartNLRSConversie");
                // All three settings commands share the ProjectSettings icon.
                thisbuttonNLRSConversie.LargeImage = UIHelperFuncties.getPngImage(LanlaVo.Properties.Resources.ProjectSettings);
                thisbuttonNLRSConversie.ToolTip = "SOLRADEX NLRS Conversie controleert en repareert de Families in het actieve project of Family conform de NLRS specificaties.";
                thisbuttonNLRSConversie.LongDescription = "De Families worden nagekeken op eigenschappen en Familynaam toepassing. Ook de NL-SfB codering wordt nagelopen. Als de conversie gereed is, is er een bestand beschikbaar met de registratie van de verwerkte aanpassingen. Ongedaan maken van alle wijzigingen kan via de Revit functie 'Ongedaan maken' (Undo).";
                buttonNLRSConversie = thisbuttonNLRSConversie;
                if (helpBeschikbaar)
                {
                    buttonNLRSConversie.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, ZenneZo.ASDVRHelp.GeefLink(ASDVRHelp.HelpType.SolradexVoorRevitCmdNlrsConversie)));
                }
                PushButtonData buttonParameterStructuur = null;
                PushButtonData thisbuttonParameterStructuur = new PushButtonData("Parameterstructuur\nverbeteren", "Parameterstructuur\nverbeteren", thisAssemblyPath,
                "LanlaVo.SOLRADEXParameterstructuurVerbeteren.Commands.StartParameterstructuurVerbeteren");
                thisbuttonParameterStructuur.LargeImage = UIHelperFuncties.getPngImage(LanlaVo.Properties.Resources.ProjectSettings);
                thisbuttonParameterStructuur.ToolTip = "De SOLRADEX functie Parameterstructuur verbeteren zorgt voor een eenduidige structuur van de parameternamen van de Loadable Families in het actieve project.";
                thisbuttonParameterStructuur.LongDescription = "De Families worden nagekeken op de consistentie van de benaming van de parameters. Alleen specifieke familyparameters worden bijgewerkt, Shared Parameters (waaronder de NLRS parameters) worden niet aangepast. Als het proces gereed is, is er een bestand beschikbaar met de registratie van de verwerkte aanpassingen. Ongedaan maken van alle wijzigingen kan via de Revit functie 'Ongedaan maken' (Undo).";
                buttonParameterStructuur = thisbuttonParameterStructuur;
                if (helpBeschikbaar)
                {
                    buttonParameterStructuur.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, ZenneZo.ASDVRHelp.GeefLink(ASDVRHelp.HelpType.SolradexVoorRevit)));
                }

                // The settings drop-down holds three entries, in the order project settings, NLRS
                // conversion, parameter structure.
                SplitButtonData sbDataProjInstellingen = new SplitButtonData("ProjectInstellingen", "Project-Instellingen");
                SplitButton thisSBDataProjInstellingen = panel.AddItem(sbDataProjInstellingen) as SplitButton;
                thisSBDataProjInstellingen.AddPushButton(buttonProjInstellingen);
                thisSBDataProjInstellingen.AddPushButton(buttonNLRSConversie);
                thisSBDataProjInstellingen.AddPushButton(buttonParameterStructuur);
                if (helpBeschikbaar)
                {
                    thisSBDataProjInstellingen.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, ZenneZo.ASDVRHelp.GeefLink(ASDVRHelp.HelpType.SolradexVoorRevitCmdProjectInstelling)));
                }

                // Help buttons
                PushButtonData buttonHelp = null;
                // The general help button is always added, but its contextual help link depends on
                // helpBeschikbaar.
                PushButtonData thisbuttonHelp = new PushButtonData("SOLRADEX Help", "SOLRADEX Help", thisAssemblyPath,
                "LanlaVo.Help.SOLRADEXHelp");
                thisbuttonHelp.LargeImage = UIHelperFuncties.getPngImage(LanlaVo.Properties.Resources.Help);
                thisbuttonHelp.ToolTip = "Help van SOLRADEX voor Revit";
                thisbuttonHelp.LongDescription = "Om direct de juiste helptekst voor een functie te openen: wijs met de muis een functie aan en klik op toets F1. De help wordt direct geopend op de juiste positie.";
                buttonHelp = thisbuttonHelp;
                if (helpBeschikbaar)
                {
                    buttonHelp.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, ZenneZo.ASDVRHelp.GeefLink(ASDVRHelp.HelpType.SolradexVoorRevit)));
                }
                panel.AddItem(buttonHelp);
                // Dit is voor de ontwikkelingsfase


                if (LanlaVo.Navigator.SOLRADEXProjectUtils.GetIkBenEenSOLRADEXOntwikkelaar())
                {
                    PushButtonData buttonTest = null;
                    PushButtonData thisbuttonTest = new PushButtonData("Test", "Test", thisAssemblyPath,
                    "LanlaVo.Test.SOLRADEXTest");
                    thisbuttonTest.LargeImage = UIHelperFuncties.getPngImage(LanlaVo.Properties.Resources.test);
                    thisbuttonTest.ToolTip = "Help van SOLRADEX voor Revit";
                    thisbuttonTest.LongDescription = "Om direct de juiste helptekst voor een functie te openen: wijs met de muis een functie aan en klik op toets F1. De help wordt direct geopend op de juiste positie.";
                    buttonTest = thisbuttonTest;
                    panel.AddItem(buttonTest);
                }




                // With a Quatano external result, the panel stays visible but disabled, and no
                // timer is started, so there is no recheck in this session.
                if (SOLRADEXLicentieExternalBeschikbaar == LicentieAfhandeling.JaNeeQuatano.Quatano)
                {
                    if (String.IsNullOrEmpty(MeldingRecordsEnSwap))
                    {
                        MeldingRecordsEnSwap = String.Empty;
                    }
                    // The message text from the license check is appended under the fixed warning
                    // line.
                    MessageBox.Show("Geen licentie voor SOLRADEX voor Revit beschikbaar\n" + MeldingRecordsEnSwap, "Licentie", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    // Disables the whole panel, and every button and split button added above goes
                    // with it.
                    panel.Enabled = false;
                }
                else
                {
                    // The null guard keeps the process to one timer even if startup runs again
                    // while a timer still exists.
                    if (SLTimer == null)
                    {
                        SLTimer = new System.Windows.Forms.Timer();
                        // The handler is attached before the timer is enabled. The first tick, and
                        // so the first recheck, comes one full interval after startup.
                        SLTimer.Tick += new EventHandler(OnTimedEvent);
                        SLTimer.Interval = 600000; // 10 minuten
                        SLTimer.Enabled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Fout:" + ex.ToString());
                return Result.Failed;
            }

            // The version check runs in its own try block, so a failure there never changes the
            // Succeeded result. The exception is caught and only its message is read into a local.
            try
            {
                // Reset runs before the check on every startup.
                VersionUpdate.Reset();
                VersionUpdate.ControleerEnToonMeldingNieuwereVersie();
            }
            catch (Exception ex)
            {
                String test = ex.Message;
            }
            return Result.Succeeded;
        }

        /// <summary>
        /// Releases the navigator and Invalshoek dock objects and the timer. Each field is
        /// null-checked because a startup that stopped at the license gate leaves them null.
        /// </summary>
        public Result OnShutdown(UIControlledApplication ContApplication)
        {
            if (navigatorObject != null)
            {
                navigatorObject.OnShutdown(ContApplication);
                navigatorObject = null;
            }
            if (invalshoekObject != null)
            {
                invalshoekObject.OnShutdown(ContApplication);
                invalshoekObject = null;
            }
            // Stopped before it is disposed, so no Tick can run the license check while Revit is
            // shutting down. The field is then cleared.
            if (SLTimer != null)
            {
                SLTimer.Stop();
                SLTimer.Dispose();
                SLTimer = null;
            }
            return Result.Succeeded;
        }

        /// <summary>
        /// Decodes a BMP embedded as a manifest resource of this assembly and returns its first
        /// frame as a WPF ImageSource. The embeddedPath must be the full manifest resource name.
        /// </summary>
        private System.Windows.Media.ImageSource BmpImageSource(string embeddedPath)
        {
            // The decoder reads the resource stream, and PreservePixelFormat keeps the BMP's own
            // pixel format instead of converting it.
            return new System.Windows.Media.Imaging.BmpBitmapDecoder(
            this.GetType().Assembly.GetManifestResourceStream(embeddedPath),
            System.Windows.Media.Imaging.BitmapCreateOptions.PreservePixelFormat,
            System.Windows.Media.Imaging.BitmapCacheOption.Default).Frames[0];
        }

        /// <summary>
        /// A System.Windows.Forms.Timer raises Tick on the UI thread, so the message boxes and
        /// ribbon changes here run on Revit's UI thread. Example with ticks every 10 minutes:
        /// failures at 10, 20 and 30 minutes show the network warning on the third. Failures at 40
        /// and 50 minutes reach five and disable the panel. A success at any point sets the count
        /// back to 0.
        /// </summary>
        private static void OnTimedEvent(Object source, EventArgs e)
        {
            // These locals receive the out results of this recheck only. The values found at
            // startup are not reused.
            String MeldingRecordsEnSwap = string.Empty;
            LicentieAfhandeling.JaNeeQuatano SLOptieZonderLicentie = LicentieAfhandeling.JaNeeQuatano.Quatano;
            LicentieAfhandeling.JaNeeQuatano SOLRADEXLicentieExternalBeschikbaar = LicentieAfhandeling.JaNeeQuatano.Quatano;
            // Only a false return counts as a failed check. A true return goes to the else branch
            // and clears the count.
            if (!LicentieAfhandeling.ControleerSolradexVoorRevitLicentie(out SLOptieZonderLicentie, out SOLRADEXLicentieExternalBeschikbaar, out MeldingRecordsEnSwap))  // Licentie niet langer beschikbaar
            {
                // A Nee external result clears the counter and leaves the tick without counting,
                // warning or disabling. Only failures with any other external value move toward
                // the limits below.
                if (SOLRADEXLicentieExternalBeschikbaar == LicentieAfhandeling.JaNeeQuatano.Nee)
                {
                    AantalKeerFout = 0;
                    return;
                }
                AantalKeerFout = AantalKeerFout + 1;
                // Tested with equality, so the warning can only appear on exactly the third
                // consecutive failure, and BerichtVerbindingGetoond keeps it from appearing a
                // second time.
                if (AantalKeerFout == 3 && !BerichtVerbindingGetoond)
                {
                    MessageBox.Show("Er lijkt een probleem te zijn met uw netwerkverbinding.\nHet is aan te bevelen uw verbinding te controleren.", "Licentie", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    BerichtVerbindingGetoond = true;
                }
                // At five consecutive failures the recheck ends for the rest of the session.
                if (AantalKeerFout >= 5)
                {
                    // Ribbon disablen
                    SLTimer.Stop();
                    // The timer is disposed from inside its own Tick handler, and the field is
                    // cleared so that OnShutdown later finds nothing to stop.
                    SLTimer.Dispose();
                    SLTimer = null;

                    // Stop de ribbon-panels
                    List<RibbonPanel> panelList = ContApp.GetRibbonPanels("BCB");
                    if (panelList != null)
                    {
                        foreach (RibbonPanel thisPanel in panelList)
                        {
                            if (thisPanel.Name == "SOLRADEX")
                            {
                                thisPanel.Enabled = false;
                            }
                        }
                    }

                    // The shared flag set from the startup license check is cleared here, so other
                    // code that reads it sees that the license is gone.
                    ZenneZo.ProjectUtils.SoftlockSOLRADEXVoorRevitBeschikbaar = false;
                    MessageBox.Show("Licentie 'SOLRADEX voor Revit' niet langer beschikbaar op deze PC.\n" + MeldingRecordsEnSwap, "Licentie", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return;
                }
            }
            else
            {
                // A successful recheck resets the streak, so the five failures must be consecutive
                // before the panel is disabled.
                AantalKeerFout = 0;
            }
        }
    }
}
