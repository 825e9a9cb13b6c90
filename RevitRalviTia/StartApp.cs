/*
 * On Revit startup, the add-in fetches help links, initialises native libraries and checks the
 * license. If the check allows it, it builds a BCB tab with a RalviTia panel of export, measuring
 * point and dimension line split buttons, plus conversion and help buttons; each one is bound by
 * class name to a command in this assembly. When the floating license comes back as Quatano, the
 * panel is disabled with a warning. Otherwise a ten-minute timer rechecks the license, and after
 * five failed checks in a row it disables the panel and clears a shared availability flag. Static
 * fields share the timer, the application and the failure count between startup, the timer handler
 * and shutdown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ZenneZo;
using static DhRevitCommon.Utils;
using ZenneZo.Helpers;
using System.Windows.Forms;
using DhRevitCommonUI;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI.Selection;
using static ZenneZo.Helpers.LicentieAfhandeling;


namespace RevitRalviTia
{
    [Regeneration(RegenerationOption.Manual)]
    [Journaling(JournalingMode.UsingCommandData)]
    public class StartApp : IExternalApplication
    {
        /// <summary>
        /// Created in OnStartup only when the license allows it. OnShutdown and the handler's fifth
        /// failure set it back to null, and the null check in OnStartup keeps a second timer from
        /// being created.
        /// </summary>
        static System.Windows.Forms.Timer SLTimer = null;

        /// <summary>
        /// Kept so that the static timer handler, which has no instance, can reach the ribbon
        /// panels later.
        /// </summary>
        static UIControlledApplication ContApp = null;
        /// <summary>
        /// Counts failed license checks in a row. It goes back to zero on a passing check, or when
        /// a failing check still reports the floating license as Ja.
        /// </summary>
        static int AantalKeerFout = 0;

        public Result OnStartup(UIControlledApplication ContApplication)
        {
            // Any exception during setup shows its text in a message box and makes OnStartup
            // return Failed.
            try
            {
                // Becomes false when help link 1 is empty; after that, none of the later buttons
                // get contextual help.
                bool HelpOk = true;
                ContApp = ContApplication;

                // Called before any GeefLink lookup below.
                ZenneZo.ASDVRHelp.HaalLinksVanServer();
                LorsaLin.DhConfiguratie.InitieerUnmanagedDlls();

                //20171113
                JaNeeQuatano LicBewaarA = JaNeeQuatano.Quatano;
                // Both initial values are overwritten by the out parameters of the check below.
                JaNeeQuatano LicFloatingA = JaNeeQuatano.Quatano;

                string OnderdeelMelding = String.Empty;
                // The return value sets the shared availability flag. LicBewaarA being Quatano
                // skips all ribbon creation, and LicFloatingA being Quatano later disables the
                // panel that was built.
                ProjectUtils.SoftlockRalviTiaVoorRevitBeschikbaar = ControleerCYLEBEXVoorRevitLicentie(out LicBewaarA, out LicFloatingA, out OnderdeelMelding);

                if (LicBewaarA == JaNeeQuatano.Quatano)
                {
                    // Returns Succeeded without creating a tab, a panel or a timer.
                    return Result.Succeeded;
                }

                // OnTimedEvent finds the panel again through these exact names "BCB" and
                // "RalviTia", so both places must change together.
                UIHelperFuncties.CreateRibbonTab(ContApplication, "BCB");
                RibbonPanel ribbonPanel = UIHelperFuncties.CreateRibbonPanel(ContApplication, "BCB", "RalviTia");

                // Each PushButtonData pairs this assembly path with a full class name, which Revit
                // instantiates on a click. Renaming a command class or its namespace therefore
                // means changing the matching string here.
                string thisAssemblyPath = GetType().Assembly.Location;

                //20130920  toevoegen plugin voor converteren en opslaan naar DHG
                PushButtonData button1 = new PushButtonData("ExportNaarDhg", "Export\nNaar DHG", thisAssemblyPath, "RevitRalviTia.RevitProjectExport");
                button1.LargeImage = UIHelperFuncties.getPngImage(Properties.Resources.wcExportDhg);
                button1.ToolTip = "Exporteert een Revit project naar DHG";
                button1.LongDescription = "Een Revit project opslaan naar het SyveNex Geometrie opslag indeling";
                button1.ToolTipImage = UIHelperFuncties.getPngImage(Properties.Resources.wcExportDhg);

                //20131021  Toevoegen plugin om converteer instellingen van het SyveNex aan te passen
                PushButtonData button3 = new PushButtonData("Instellingen", "Instellingen", thisAssemblyPath, "RevitRalviTia.RevitProjectExportInstellingen");
                // This settings button reuses the export image, tooltip and description of
                // button1.
                button3.LargeImage = UIHelperFuncties.getPngImage(Properties.Resources.wcExportDhg);
                button3.ToolTip = "Exporteert een Revit project naar DHG";
                button3.LongDescription = "Een Revit project opslaan naar het SyveNex Geometrie opslag indeling";
                button3.ToolTipImage = UIHelperFuncties.getPngImage(Properties.Resources.wcExportDhg);

                // AddItem returns a RibbonItem, which is cast with as to SplitButton. button1 is
                // added first, followed by button3.
                SplitButtonData splitbutton1Data = new SplitButtonData("RevitProjectExport", "Converteer Revit project");
                SplitButton splitButton1 = ribbonPanel.AddItem(splitbutton1Data) as SplitButton;
                splitButton1.AddPushButton(button1);
                splitButton1.AddPushButton(button3);
                // Help link 1 is checked once here. Every later button uses that same link, but
                // only while HelpOk is still true.
                if (!String.IsNullOrEmpty(ASDVRHelp.GeefLink(1)))
                {
                    splitButton1.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, ASDVRHelp.GeefLink(1)));
                }
                else
                {
                    HelpOk = false;
                }

                //20131116   Toevoegen MEP rekpunt, rekpunt met bereik en parameters rekpunt
                PushButtonData buttonB1 = new PushButtonData("Rekpunt", "Rekpunt", thisAssemblyPath, "RevitRalviTia.Rekpunten.PlaatsRekpunt");
                buttonB1.LargeImage = UIHelperFuncties.getPngImage(Properties.Resources.wcRekpunt);
                buttonB1.ToolTip = "Plaats een Rekpunt";
                buttonB1.LongDescription = "Plaats het Rekpunt in de tekening en vul de formule in bij parameter Rek_X, Rek_Y en Rek_Z";
                buttonB1.ToolTipImage = UIHelperFuncties.getPngImage(Properties.Resources.wcRekpunt);

                if (HelpOk)
                {
                    buttonB1.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, ASDVRHelp.GeefLink(1)));
                }

                // Second entry of the measuring point split button; it runs the range placement
                // command.
                PushButtonData buttonB4 = new PushButtonData("Bereik", "Rekpunt met bereik", thisAssemblyPath, "RevitRalviTia.Rekpunten.PlaatsBereik");
                buttonB4.LargeImage = UIHelperFuncties.getPngImage(Properties.Resources.wcBereik);
                buttonB4.ToolTip = "Plaats een Rekpunt met bereik";
                buttonB4.LongDescription = "Plaats het Bereik in de tekening, en vul de formule in bij parameter Rek_X, Rek_Y en Rek_Z\n" +
                                           "Pas na het plaatsen de afmeting van het bereik aan. Het bereik kan ook worden geroteerd.\n" +
                                           "De afmeting van het bereik kan met grips of met de parameter Breedte, Diepte of Hoogte worden aangepast";
                buttonB4.ToolTipImage = UIHelperFuncties.getPngImage(Properties.Resources.wcBereik);

                if (HelpOk)
                {
                    buttonB4.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, ASDVRHelp.GeefLink(1)));
                }


                // Sets both a small and a large image, so the button has an icon at either size.
                PushButtonData buttonB5 = new PushButtonData("Params", "Parameters rekpunten", thisAssemblyPath, "RevitRalviTia.Rekpunten.PlaatsParams");
                buttonB5.Image = UIHelperFuncties.getPngImage(Properties.Resources.wcParams);
                buttonB5.LargeImage = UIHelperFuncties.getPngImage(Properties.Resources.wcParams);
                buttonB5.ToolTip = "Vul parameters rekpunten in (plaats is irrelevant)";
                buttonB5.LongDescription = "Plaats paramaters vul de parameters en hun waarden in. De positie is niet belangrijk";
                if (HelpOk)
                {
                    buttonB5.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, ASDVRHelp.GeefLink(1)));
                }

                PushButtonData buttonB6 = new PushButtonData("Smark Punt", "Smark Punt", thisAssemblyPath, "RevitRalviTia.Rekpunten.PlaatsSmarkPunt");
                buttonB6.Image = UIHelperFuncties.getPngImage(Properties.Resources.wcSmarkPunt);
                buttonB6.LargeImage = UIHelperFuncties.getPngImage(Properties.Resources.wcSmarkPunt);
                buttonB6.ToolTip = "Plaats een Smark Punt";
                buttonB6.LongDescription = "Plaats een SmarkPunt in de tekening en vul de parameter SmarkData in.";
                if (HelpOk)
                {
                    buttonB6.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, ASDVRHelp.GeefLink(1)));
                }

                // The split button is named "Rekpunten" and labelled "Rekpunten2". Its entries are
                // added in the order B1, B4, B5, B6.
                SplitButtonData splitbuttonBata = new SplitButtonData("Rekpunten", "Rekpunten2");
                SplitButton splitBButton1 = ribbonPanel.AddItem(splitbuttonBata) as SplitButton;
                splitBButton1.AddPushButton(buttonB1);
                splitBButton1.AddPushButton(buttonB4);
                splitBButton1.AddPushButton(buttonB5);
                splitBButton1.AddPushButton(buttonB6);

                //20140620  Toevoegen MEP maatlijn, snede maatlijn en binnen maatlijn
                PushButtonData buttonM1 = new PushButtonData("HoofdMaatlijn", "Hoofd Maatlijn", thisAssemblyPath, "RevitRalviTia.Maatlijn.PlaatsHoofdMaatlijn");
                buttonM1.LargeImage = UIHelperFuncties.getPngImage(Properties.Resources.wcHoofdMaatlijn);
                buttonM1.ToolTip = "Plaats de hoofdmaatlijn langs de buitenzijde van de gevel";
                buttonM1.LongDescription = "Geef met de hoofdmaatlijn de locatie aan welke gevelelementen moeten worden voorzien van maatvoering.";
                buttonM1.ToolTipImage = UIHelperFuncties.getPngImage(Properties.Resources.wcHoofdMaatlijn);

                if (HelpOk)
                {
                    buttonM1.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, ASDVRHelp.GeefLink(1)));
                }

                PushButtonData buttonM2 = new PushButtonData("SnedeMaatlijn", "Snede Maatlijn", thisAssemblyPath, "RevitRalviTia.Maatlijn.PlaatsSnedeMaatlijn");
                buttonM2.LargeImage = UIHelperFuncties.getPngImage(Properties.Resources.wcSnedeMaatlijn);
                buttonM2.ToolTip = "Plaats de snedemaatlijn aanduiding over de te meten wanden in de woning";
                buttonM2.LongDescription = "Geef met de snedemaatlijn de locatie aan welke wanden moeten worden voorzien van maatvoering.";
                buttonM2.ToolTipImage = UIHelperFuncties.getPngImage(Properties.Resources.wcSnedeMaatlijn);

                if (HelpOk)
                {
                    buttonM2.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, ASDVRHelp.GeefLink(1)));
                }

                PushButtonData buttonM3 = new PushButtonData("BinnenMaatlijn", "Binnen Maatlijn", thisAssemblyPath, "RevitRalviTia.Maatlijn.PlaatsBinnenMaatlijn");
                buttonM3.LargeImage = UIHelperFuncties.getPngImage(Properties.Resources.wcBinnenMaatlijn);
                buttonM3.ToolTip = "Plaats de maatlijn in het gebouw om de binnenruimte te maatvoeren";
                buttonM3.LongDescription = "Geef met de binnenmaatlijn de locatie aan welke binnenmaten moeten worden voorzien van maatvoering.";
                buttonM3.ToolTipImage = UIHelperFuncties.getPngImage(Properties.Resources.wcBinnenMaatlijn);

                if (HelpOk)
                {
                    buttonM3.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, ASDVRHelp.GeefLink(1)));
                }

                // Groups the three dimension line commands in the order head, section, interior.
                SplitButtonData splitbuttonMdata = new SplitButtonData("Maatlijn", "Maatlijn2");
                SplitButton splitMButton1 = ribbonPanel.AddItem(splitbuttonMdata) as SplitButton;
                splitMButton1.AddPushButton(buttonM1);
                splitMButton1.AddPushButton(buttonM2);
                splitMButton1.AddPushButton(buttonM3);


                //20180216 toegevoegd mbt de meegeleverde conversie
                //20180508 naam converteer functie aandpassen
                PushButtonData button2 = new PushButtonData("ConverteerBCB", "Converteer\nRevit Project", thisAssemblyPath, "RevitRalviTia.ConvertBCB.ConversieNaarBCB");
                // Reuses the export image. This button is added to the panel directly, outside any
                // split button.
                button2.LargeImage = UIHelperFuncties.getPngImage(Properties.Resources.wcExportDhg);
                button2.ToolTip = "Converteert een Revit project naar BCB";
                button2.LongDescription = "Objecten in het project worden omgezet naar objecten uit de SellaVel bilbiotheek. Curtain wall kozijnen worden omgezet naar vormvaste BCB kozijnen. Verder worden wanden, vloeren en daken omgezet naar BCB schillen en worden keukens en sanitair omgezet naar BCB objecten.";
                if (HelpOk)
                {
                    button2.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, ASDVRHelp.GeefLink(1)));
                }

                //20130320
                ribbonPanel.AddItem(button2);

                //20171113 CYLEBEX help toevoegen mbt via F1 CYLEBEX helptekst direct te kunnen openen
                PushButtonData buttonh1 = new PushButtonData("Help", "Help", thisAssemblyPath, "RevitRalviTia.Help.RalviTiaHelp");
                buttonh1.LargeImage = UIHelperFuncties.getPngImage(Properties.Resources.Help);
                buttonh1.ToolTip = "RalviTia Help voor Revit";
                buttonh1.LongDescription = "Om direct de juiste helptekst voor een functie te openen: ga met de muis boven een functie hangen" +
                                            " en klik op F1, help wordt direct geopend op de juiste positie.";
                if (HelpOk)
                {
                    buttonh1.SetContextualHelp(new ContextualHelp(ContextualHelpType.Url, ASDVRHelp.GeefLink(1)));
                }
                // The help button goes last, after the conversion button.
                ribbonPanel.AddItem(buttonh1);

                //20171113 CYLEBEX licentie beheer toegevoegd
                if (LicFloatingA == JaNeeQuatano.Quatano)
                {
                    // A null message is replaced with empty text before it is appended below.
                    if (String.IsNullOrEmpty(OnderdeelMelding))
                    {
                        OnderdeelMelding = String.Empty;
                    }
                    // Shown during startup. Afterwards the whole panel stays visible but disabled,
                    // and because no timer is started in this branch, it stays disabled for the
                    // session.
                    System.Windows.Forms.MessageBox.Show("Geen Licentie voor RalviTia voor Revit beschikbaar\n" + OnderdeelMelding, "Licentie",
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    ribbonPanel.Enabled = false;
                }
                else
                {
                    // Reached when the floating license is not Quatano.
                    if (SLTimer == null)
                    {
                        //softlock timer initeren
                        SLTimer = new System.Windows.Forms.Timer();
                        SLTimer.Tick += OnTimedEvent;
                        // 600000 ms is ten minutes. A Windows Forms timer raises Tick on the UI
                        // thread that created it, so the handler can change ribbon panels
                        // directly.
                        SLTimer.Interval = 600000;
                        SLTimer.Enabled = true;
                    }
                }
            }
            catch (System.Exception Ex)
            {
                // The whole exception, including its stack trace, is shown.
                System.Windows.Forms.MessageBox.Show("Fout:" + Ex);
                return Result.Failed;
            }
            return Result.Succeeded;
        }
        
        //20171113
        public Result OnShutdown(UIControlledApplication ContApplication)
        {
            // Guarded because the timer may never have been created, or the handler may already
            // have removed it after five failures.
            if (SLTimer != null)
            {
                SLTimer.Stop();
                SLTimer.Dispose();
                SLTimer = null;
            }

            return Result.Succeeded;
        }

        //20171113
        private System.Windows.Media.ImageSource BmpImageSource(string embeddedPath)
        {
            // Looks up a manifest resource by its full name and decodes it as a BMP; an unknown
            // name yields a null stream. Only the first frame is returned.
            Stream stream = this.GetType().Assembly.GetManifestResourceStream(embeddedPath);
            System.Windows.Media.Imaging.BmpBitmapDecoder decoder
                = new System.Windows.Media.Imaging.BmpBitmapDecoder(stream, System.Windows.Media.Imaging.BitmapCreateOptions.PreservePixelFormat, System.Windows.Media.Imaging.BitmapCacheOption.Default);
            return decoder.Frames[0];
        }

        //20171113
        private static void OnTimedEvent(Object source, EventArgs e)
        {
            // These initial values are replaced by the out parameters of the check.
            string OnderdeelMelding = string.Empty;
            JaNeeQuatano LicBewaarA = JaNeeQuatano.Quatano;
            JaNeeQuatano LicFloatingA = JaNeeQuatano.Quatano;
            // Runs the same license check as OnStartup, once every ten minutes.
            if (!LicentieAfhandeling.ControleerCYLEBEXVoorRevitLicentie(out LicBewaarA, out LicFloatingA, out OnderdeelMelding))
            {
                // A failing check that still reports the floating license as Ja is not counted:
                // the counter is reset instead.
                if (LicFloatingA == JaNeeQuatano.Ja)
                {
                    AantalKeerFout = 0;
                    return;
                }

                // Example: four failed ticks followed by a passing one reset the count to zero.
                // Only five failures in a row, about fifty minutes, reach the block below.
                AantalKeerFout++;

                if (AantalKeerFout >= 5)
                {
                    // The timer is stopped and nulled first, so no further ticks arrive and
                    // OnShutdown skips it.
                    SLTimer.Stop();
                    SLTimer.Dispose();
                    SLTimer = null;

                    // Every panel on the BCB tab named RalviTia is disabled. A null list leaves
                    // the panels as they are.
                    List<RibbonPanel> RPs = ContApp.GetRibbonPanels("BCB");

                    if (RPs != null)
                    {
                        foreach (RibbonPanel PanelOnderzoeken in RPs)
                        {
                            if (PanelOnderzoeken.Name == "RalviTia")
                            {
                                PanelOnderzoeken.Enabled = false;
                            }
                        }
                    }

                    // Clears the ProjectUtils availability flag.
                    ProjectUtils.SoftlockSOLRADEXVoorRevitBeschikbaar = false;

                    System.Windows.Forms.MessageBox.Show("Licentie 'RalviTia voor Revit' niet langer beschikbaar op deze PC.\n" + OnderdeelMelding, "Licentie",
                            MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            else
            {
                // A passing check restarts the failure count.
                AantalKeerFout = 0;
            }
        }
    }
}
