/*
 * Builds the application's standard menu and toolbar command definitions, each returned as a new
 * DhCommando by its own static factory. Also converts the shortcuts those commands use into
 * display text and Keys values. Each command names its parent through ParentMenu and
 * ParentToolbar, which get the same value and hold the Id of a command such as Bestand, Bewerken,
 * Beeld or Help. Commands with empty parents are the top-level menus and Invoegen. Icons come from
 * embedded resources via LeesPlaatje. A static flag makes only the first topic command from
 * MaakOnderwerpCommando carry a separator, and constructing an instance resets that flag.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using LorsaLin;

namespace EldaRio
{
    public class DhStandaardCommandos
    {
        // Constructor
    
        public DhStandaardCommandos()
        {
            // The flag is static, so this instance constructor resets it for all later
            // MaakOnderwerpCommando calls, not just for this instance. The next topic command gets
            // VereistSeparator again.
            mEersteOnderwerpCommando = true;
        }
        
        // Shortcut Utilities
    
        public static string ShortcutToString(Shortcut Afsnijding)
        {
            // Covers a fixed set of shortcuts, including every one the factories here assign; any
            // other value throws DhException. Enum.Format with G gives the member name, e.g.
            // Shortcut.CtrlA yields the message Onbekende shortcut CtrlA, or the plain number for
            // an unnamed value. A shortcut added to a command must be added here and in
            // ShortcutToKeys.
            switch (Afsnijding)
            {
                // None maps to an empty string, so commands without a shortcut get empty text
                // rather than an exception.
                case Shortcut.None:           return "";
                case Shortcut.F5:             return "F5";
                case Shortcut.F9:             return "F9";
                case Shortcut.F10:            return "F10";
                case Shortcut.F11:            return "F11";
                case Shortcut.Ins:            return "Ins";
                case Shortcut.ShiftF5:        return "Shift+F5";
                case Shortcut.ShiftF11:       return "Shift+F11";
                case Shortcut.CtrlC:          return "Ctrl+C";
                case Shortcut.CtrlF4:         return "Ctrl+F4";
                case Shortcut.CtrlN:          return "Ctrl+N";
                case Shortcut.CtrlO:          return "Ctrl+O";
                case Shortcut.CtrlS:          return "Ctrl+S";
                case Shortcut.CtrlV:          return "Ctrl+V";
                case Shortcut.CtrlX:          return "Ctrl+X";
                case Shortcut.CtrlY:          return "Ctrl+Y";
                case Shortcut.CtrlZ:          return "Ctrl+Z";
                case Shortcut.CtrlDel:        return "Ctrl+Del";
                case Shortcut.CtrlShiftF9:    return "Ctrl+Shift+F9";
                case Shortcut.CtrlShiftV:     return "Ctrl+Shift+V";
                // Shortcut has no member for Ctrl+Alt+V or Ctrl+Tab, so these cases cast the Keys
                // combination. This works because Shortcut values are Keys bit combinations.
                case (Shortcut)(Keys.V | Keys.Control | Keys.Alt):	      return "Ctrl+Alt+V";
                case (Shortcut)(Keys.Tab | Keys.Control):	      return "Ctrl+Tab";
                default: throw new DhException("Onbekende shortcut " + Enum.Format(typeof(Shortcut), Afsnijding, "G"));
            }
        }

		public static Keys ShortcutToKeys(Shortcut Afsnijding)
		{
			// Mirrors the cases of ShortcutToString and returns the key code ORed with its
			// modifier flags. Unknown values throw the same DhException.
			switch (Afsnijding)
			{
				// Keys.None has no key or modifier bits.
				case Shortcut.None:           return Keys.None;
				case Shortcut.F5:             return Keys.F5;
				case Shortcut.F9:             return Keys.F9;
				case Shortcut.F10:            return Keys.F10;
				case Shortcut.F11:            return Keys.F11;
				case Shortcut.Ins:            return Keys.Insert;
				// Shift and Control are modifier flags above the key-code range, so ORing them
				// keeps the key code intact.
				case Shortcut.ShiftF5:        return Keys.F5 | Keys.Shift;
				case Shortcut.ShiftF11:       return Keys.F11 | Keys.Shift;
				case Shortcut.CtrlC:          return Keys.C | Keys.Control;
				case Shortcut.CtrlF4:         return Keys.F4 | Keys.Control;
				case Shortcut.CtrlN:          return Keys.N | Keys.Control;
				case Shortcut.CtrlO:          return Keys.O | Keys.Control;
				case Shortcut.CtrlS:          return Keys.S | Keys.Control;
				case Shortcut.CtrlV:          return Keys.V | Keys.Control;
				case Shortcut.CtrlX:          return Keys.X | Keys.Control;
				case Shortcut.CtrlY:          return Keys.Y | Keys.Control;
				case Shortcut.CtrlZ:          return Keys.Z | Keys.Control;
				// MButton, RButton, Back and Space are 4, 2, 8 and 32. These OR to 46, the value
				// of Keys.Delete, so the result is Delete with Control.
				case Shortcut.CtrlDel:        return Keys.MButton | Keys.RButton | Keys.Back  | Keys.Space | Keys.Control;
				case Shortcut.CtrlShiftF9:    return Keys.F9| Keys.Shift | Keys.Control;
				case Shortcut.CtrlShiftV:     return Keys.V | Keys.Shift | Keys.Control;
				case (Shortcut)(Keys.V | Keys.Control | Keys.Alt):	      return Keys.V | Keys.Control | Keys.Alt;
				// LButton and Back are 1 and 8. These OR to 9, the value of Keys.Tab, so the
				// result is Tab with Control.
				case (Shortcut)(Keys.Tab | Keys.Control):		  return Keys.Control | Keys.LButton | Keys.Back;
				default: throw new DhException("Onbekende shortcut " + Enum.Format(typeof(Shortcut), Afsnijding, "G"));
			}
		}

        // Commando's

        public static DhCommando Bestand()
        {
            // Top-level menu with empty parents, no icon and no shortcut. Its Id Bestand is the
            // parent name used by Nieuw through Afsluiten.
            DhCommando CO = new DhCommando();
            CO.Id = "Bestand";
            CO.Icon = null;
            CO.Tekst = "Bestand";
            CO.ShortcutKey = Shortcut.None;
            CO.TooltipTekst = CO.Tekst;
            CO.StatusbarTekst = "Bestands menu";
            CO.VereistSeparator = false;
            CO.ParentMenu = "";
            CO.ParentToolbar = "";
            return CO;
        }

        public static DhCommando Bewerken()
        {
            // Its Id Bewerken is the parent of the undo, clipboard, delete, search and move
            // commands.
            DhCommando CO = new DhCommando();
            CO.Id = "Bewerken";
            CO.Icon = null;
            CO.Tekst = "Bewerken";
            CO.ShortcutKey = Shortcut.None;
            CO.TooltipTekst = CO.Tekst;
            CO.StatusbarTekst = "Bewerken menu";
            CO.VereistSeparator = false;
            CO.ParentMenu = "";
            CO.ParentToolbar = "";
            return CO;
        }
        
        public static DhCommando Beeld()
        {
            // Its Id Beeld is the parent of the bar toggles, the layout commands and every topic
            // command from MaakOnderwerpCommando.
            DhCommando CO = new DhCommando();
            CO.Id = "Beeld";
            CO.Icon = null;
            CO.Tekst = "Beeld";
            CO.ShortcutKey = Shortcut.None;
            CO.TooltipTekst = CO.Tekst;
            CO.StatusbarTekst = "Beeld menu";
            CO.VereistSeparator = false;
            CO.ParentMenu = "";
            CO.ParentToolbar = "";
            return CO;
        }
        
        public static DhCommando Help()
        {
            // Its Id Help is the parent of Vuilnisdient and Info.
            DhCommando CO = new DhCommando();
            CO.Id = "Help";
            CO.Icon = null;
            CO.Tekst = "Help";
            CO.ShortcutKey = Shortcut.None;
            CO.TooltipTekst = CO.Tekst;
            CO.StatusbarTekst = "Help menu";
            CO.VereistSeparator = false;
            CO.ParentMenu = "";
            CO.ParentToolbar = "";
            return CO;
        }

        public static DhCommando Nieuw()
        {
            DhCommando CO = new DhCommando();
            CO.Id = "Nieuw";
            // Resource names carry the EldaRio namespace prefix and must match the embedded file
            // name exactly, extension included. GetManifestResourceStream returns null for a name
            // it cannot find, so a mismatch makes this factory fail inside Image.FromStream. The
            // stream is left open, which Image.FromStream needs for as long as the image lives.
            CO.Icon = LeesPlaatje("EldaRio.New.bmp");
            CO.Tekst = "Nieuw";
            CO.ShortcutKey = Shortcut.CtrlN;
            CO.TooltipTekst = CO.Tekst;
            CO.StatusbarTekst = "Nieuw bestand aanmaken";
            // Nieuw, Importeren and Afsluiten are the Bestand items with VereistSeparator set.
            // Openen, Opslaan, Opslaan als and Exporteren leave it false.
            CO.VereistSeparator = true;
            CO.ParentMenu = "Bestand";
            CO.ParentToolbar = "Bestand";
            return CO;
        }

        public static DhCommando Openen()
        {
            DhCommando CO = new DhCommando();
            CO.Id = "Openen";
            CO.Icon = LeesPlaatje("EldaRio.Open.bmp");
            CO.Tekst = "Openen";
            CO.ShortcutKey = Shortcut.CtrlO;
            CO.TooltipTekst = CO.Tekst;
            CO.StatusbarTekst = "Bestand openen";
            CO.VereistSeparator = false;
            CO.ParentMenu = "Bestand";
            CO.ParentToolbar = "Bestand";
            return CO;
        }

        public static DhCommando Opslaan()
        {
            DhCommando CO = new DhCommando();
            CO.Id = "Opslaan";
            CO.Icon = LeesPlaatje("EldaRio.Save.bmp");
            CO.Tekst = "Opslaan";
            CO.ShortcutKey = Shortcut.CtrlS;
            CO.TooltipTekst = CO.Tekst;
            CO.StatusbarTekst = "Bestand opslaan";
            CO.VereistSeparator = false;
            CO.ParentMenu = "Bestand";
            CO.ParentToolbar = "Bestand";
            return CO;
        }

        public static DhCommando OpslaanAls()
        {
            DhCommando CO = new DhCommando();
            // The Id contains a space, as several Ids here do, so a lookup by Id must use Opslaan
            // als exactly.
            CO.Id = "Opslaan als";
            CO.Icon = null;
            CO.Tekst = "Opslaan als";
            CO.ShortcutKey = Shortcut.None;
            CO.TooltipTekst = CO.Tekst;
            CO.StatusbarTekst = "Bestand opslaan onder een andere naam";
            CO.VereistSeparator = false;
            CO.ParentMenu = "Bestand";
            CO.ParentToolbar = "Bestand";
            return CO;
        }

        public static DhCommando Importeren()
        {
            DhCommando CO = new DhCommando();
            // Importeren and Exporteren have neither icon nor shortcut, so only the text tells
            // them apart.
            CO.Id = "Importeren";
            CO.Icon = null;
            CO.Tekst = "Importeren";
            CO.ShortcutKey = Shortcut.None;
            CO.TooltipTekst = CO.Tekst;
            CO.StatusbarTekst = "Bestand importeren";
            CO.VereistSeparator = true;
            CO.ParentMenu = "Bestand";
            CO.ParentToolbar = "Bestand";
            return CO;
        }

        public static DhCommando Exporteren()
        {
            DhCommando CO = new DhCommando();
            CO.Id = "Exporteren";
            CO.Icon = null;
            CO.Tekst = "Exporteren";
            CO.ShortcutKey = Shortcut.None;
            CO.TooltipTekst = CO.Tekst;
            CO.StatusbarTekst = "Bestand exporteren";
            CO.VereistSeparator = false;
            CO.ParentMenu = "Bestand";
            CO.ParentToolbar = "Bestand";
            return CO;
        }

        public static DhCommando Afsluiten()
        {
            DhCommando CO = new DhCommando();
            CO.Id = "Afsluiten";
            // Afsluiten uses CtrlF4, which both conversion methods handle.
            CO.Icon = LeesPlaatje("EldaRio.Exit.bmp");
            CO.Tekst = "Afsluiten";
            CO.ShortcutKey = Shortcut.CtrlF4;
            CO.TooltipTekst = CO.Tekst;
            CO.StatusbarTekst = "Programma afsluiten";
            CO.VereistSeparator = true;
            CO.ParentMenu = "Bestand";
            CO.ParentToolbar = "Bestand";
            return CO;
        }

        public static DhCommando OngedaanMaken()
        {
            DhCommando CO = new DhCommando();
            CO.Id = "Ongedaan maken";
            // This and Herhalen load png resources, while the other icons are bmp.
            // Image.FromStream reads either format.
            CO.Icon = LeesPlaatje("EldaRio.Undo-snoek.png");
            CO.Tekst = "Ongedaan maken";
            CO.ShortcutKey = Shortcut.CtrlZ;
            CO.TooltipTekst = CO.Tekst;
            CO.StatusbarTekst = "Laatste aktie terugdraaien";
            CO.VereistSeparator = true;
            CO.ParentMenu = "Bewerken";
            CO.ParentToolbar = "Bewerken";
            return CO;
        }

        public static DhCommando Herhalen()
        {
            DhCommando CO = new DhCommando();
            CO.Id = "Herhalen";
            CO.Icon = LeesPlaatje("EldaRio.Redo-snoek.png");
            CO.Tekst = "Herhalen";
            // CtrlY here and CtrlZ on OngedaanMaken are both present in the two conversion
            // switches.
            CO.ShortcutKey = Shortcut.CtrlY;
            CO.TooltipTekst = CO.Tekst;
            CO.StatusbarTekst = "Laatst teruggedraaide aktie opnieuw doen";
            CO.VereistSeparator = false;
            CO.ParentMenu = "Bewerken";
            CO.ParentToolbar = "Bewerken";
            return CO;
        }

        public static DhCommando Kopieren()
        {
            DhCommando CO = new DhCommando();
            // The Id has no diaeresis while Tekst has one, so lookups by Id use Kopieren while the
            // tooltip shows Kopiëren.
            CO.Id = "Kopieren";
            CO.Icon = LeesPlaatje("EldaRio.Copy.bmp");
            CO.Tekst = "Kopiëren";
            CO.ShortcutKey = Shortcut.CtrlC;
            CO.TooltipTekst = CO.Tekst;
            CO.StatusbarTekst = "Het geselecteerde object kopiëren naar het klembord";
            CO.VereistSeparator = true;
            CO.ParentMenu = "Bewerken";
            CO.ParentToolbar = "Bewerken";
            return CO;
        }

        public static DhCommando Knippen()
        {
            DhCommando CO = new DhCommando();
            CO.Id = "Knippen";
            CO.Icon = LeesPlaatje("EldaRio.Cut.bmp");
            CO.Tekst = "Knippen";
            CO.ShortcutKey = Shortcut.CtrlX;
            CO.TooltipTekst = CO.Tekst;
            CO.StatusbarTekst = "Het geselecteerde object verplaatsen naar het klembord";
            CO.VereistSeparator = false;
            CO.ParentMenu = "Bewerken";
            CO.ParentToolbar = "Bewerken";
            return CO;
        }

        public static DhCommando Plakken()
        {
            DhCommando CO = new DhCommando();
            CO.Id = "Plakken";
            CO.Icon = LeesPlaatje("EldaRio.Paste.bmp");
            CO.Tekst = "Plakken";
            CO.ShortcutKey = Shortcut.CtrlV;
            CO.TooltipTekst = CO.Tekst;
            CO.StatusbarTekst = "Het geselecteerde object kopiëren vanaf het klembord";
            CO.VereistSeparator = false;
            CO.ParentMenu = "Bewerken";
            CO.ParentToolbar = "Bewerken";
            return CO;
        }

        public static DhCommando Verwijderen()
        {
            DhCommando CO = new DhCommando();
            CO.Id = "Verwijderen";
            CO.Icon = LeesPlaatje("EldaRio.Delete.bmp");
            CO.Tekst = "Verwijderen";
            // CtrlDel becomes Delete with Control in ShortcutToKeys and Ctrl+Del in
            // ShortcutToString.
            CO.ShortcutKey = Shortcut.CtrlDel;
            CO.TooltipTekst = CO.Tekst;
            CO.StatusbarTekst = "Het geselecteerde object verwijderen";
            CO.VereistSeparator = false;
            CO.ParentMenu = "Bewerken";
            CO.ParentToolbar = "Bewerken";
            return CO;
        }

        public static DhCommando Zoeken()
        {
            DhCommando CO = new DhCommando();
            CO.Id = "Zoeken";
            CO.Icon = null;
            CO.Tekst = "Zoeken";
            CO.ShortcutKey = Shortcut.None;
            CO.TooltipTekst = CO.Tekst;
            CO.StatusbarTekst = "Zoeken";
            // In the Bewerken list, VereistSeparator is set on OngedaanMaken, Kopieren, Zoeken and
            // NaarBoven, and cleared on all the others.
            CO.VereistSeparator = true;
            CO.ParentMenu = "Bewerken";
            CO.ParentToolbar = "Bewerken";
            return CO;
        }

        public static DhCommando Vervangen()
        {
            DhCommando CO = new DhCommando();
            CO.Id = "Vervangen";
            CO.Icon = null;
            CO.Tekst = "Vervangen";
            CO.ShortcutKey = Shortcut.None;
            CO.TooltipTekst = CO.Tekst;
            CO.StatusbarTekst = "Vervangen";
            CO.VereistSeparator = false;
            CO.ParentMenu = "Bewerken";
            CO.ParentToolbar = "Bewerken";
            return CO;
        }

        public static DhCommando NaarBoven()
        {
            DhCommando CO = new DhCommando();
            CO.Id = "Naar boven";
            // The four move commands share one pattern: an arrow icon, no shortcut, and
            // VereistSeparator set only on NaarBoven.
            CO.Icon = LeesPlaatje("EldaRio.ArrowUp.bmp");
            CO.Tekst = "Naar boven";
            CO.ShortcutKey = Shortcut.None;
            CO.TooltipTekst = CO.Tekst;
            CO.StatusbarTekst = "Het geselecteerde object één plaats naar boven schuiven";
            CO.VereistSeparator = true;
            CO.ParentMenu = "Bewerken";
            CO.ParentToolbar = "Bewerken";
            return CO;
        }

        public static DhCommando NaarBeneden()
        {
            DhCommando CO = new DhCommando();
            CO.Id = "Naar beneden";
            CO.Icon = LeesPlaatje("EldaRio.ArrowDown.bmp");
            CO.Tekst = "Naar beneden";
            CO.ShortcutKey = Shortcut.None;
            CO.TooltipTekst = CO.Tekst;
            CO.StatusbarTekst = "Het geselecteerde object één plaats naar beneden schuiven";
            CO.VereistSeparator = false;
            CO.ParentMenu = "Bewerken";
            CO.ParentToolbar = "Bewerken";
            return CO;
        }

        public static DhCommando NaarLinks()
        {
            DhCommando CO = new DhCommando();
            CO.Id = "Naar links";
            CO.Icon = LeesPlaatje("EldaRio.ArrowLeft.bmp");
            CO.Tekst = "Naar links";
            CO.ShortcutKey = Shortcut.None;
            CO.TooltipTekst = CO.Tekst;
            CO.StatusbarTekst = "Het geselecteerde object één plaats naar links schuiven";
            CO.VereistSeparator = false;
            CO.ParentMenu = "Bewerken";
            CO.ParentToolbar = "Bewerken";
            return CO;
        }

        public static DhCommando NaarRechts()
        {
            DhCommando CO = new DhCommando();
            CO.Id = "Naar rechts";
            CO.Icon = LeesPlaatje("EldaRio.ArrowRight.bmp");
            CO.Tekst = "Naar rechts";
            CO.ShortcutKey = Shortcut.None;
            CO.TooltipTekst = CO.Tekst;
            CO.StatusbarTekst = "Het geselecteerde object één plaats naar rechts schuiven";
            CO.VereistSeparator = false;
            CO.ParentMenu = "Bewerken";
            CO.ParentToolbar = "Bewerken";
            return CO;
        }

        public static DhCommando Werkbalk()
        {
            DhCommando CO = new DhCommando();
            CO.Id = "Werkbalk";
            CO.Icon = null;
            CO.Tekst = "Werkbalk";
            CO.ShortcutKey = Shortcut.None;
            CO.TooltipTekst = CO.Tekst;
            CO.StatusbarTekst = "Aan- en uitzetten van de werkbalk";
            CO.VereistSeparator = true;
            // Stijl AanUit is set only on Werkbalk, Statusbalk, OpstellingOpSlot and the commands
            // from MaakBeeldCommando. All other factories keep the DhCommando default.
            CO.Stijl = CommandoStijl.AanUit;
            CO.ParentMenu = "Beeld";
            CO.ParentToolbar = "Beeld";
            return CO;
        }

        public static DhCommando Statusbalk()
        {
            DhCommando CO = new DhCommando();
            CO.Id = "Statusbalk";
            CO.Icon = null;
            CO.Tekst = "Statusbalk";
            CO.ShortcutKey = Shortcut.None;
            CO.TooltipTekst = CO.Tekst;
            CO.StatusbarTekst = "Aan- en uitzetten van de statusbalk";
            CO.VereistSeparator = false;
            CO.Stijl = CommandoStijl.AanUit;
            CO.ParentMenu = "Beeld";
            CO.ParentToolbar = "Beeld";
            return CO;
        }

        public static DhCommando OpstellingNieuw()
        {
            DhCommando CO = new DhCommando();
            CO.Id = "Nieuwe opstelling";
            CO.Icon = null;
            CO.Tekst = "Nieuwe opstelling";
            CO.ShortcutKey = Shortcut.None;
            CO.TooltipTekst = CO.Tekst;
            CO.StatusbarTekst = "Nieuwe schermindeling";
            // Opens the layout group of Beeld with VereistSeparator. The three layout commands
            // after it and OpstellingOpSlot leave it false.
            CO.VereistSeparator = true;
            CO.ParentMenu = "Beeld";
            CO.ParentToolbar = "Beeld";
            return CO;
        }

        public static DhCommando OpstellingLaden()
        {
            DhCommando CO = new DhCommando();
            CO.Id = "Opstelling laden";
            CO.Icon = null;
            CO.Tekst = "Opstelling laden";
            CO.ShortcutKey = Shortcut.None;
            CO.TooltipTekst = CO.Tekst;
            CO.StatusbarTekst = "Andere schermindeling laden";
            CO.VereistSeparator = false;
            CO.ParentMenu = "Beeld";
            CO.ParentToolbar = "Beeld";
            return CO;
        }

        public static DhCommando OpstellingOpslaan()
        {
            DhCommando CO = new DhCommando();
            CO.Id = "Opstelling opslaan";
            CO.Icon = null;
            CO.Tekst = "Opstelling opslaan";
            CO.ShortcutKey = Shortcut.None;
            CO.TooltipTekst = CO.Tekst;
            CO.StatusbarTekst = "Huidige schermindeling opslaan";
            CO.VereistSeparator = false;
            CO.ParentMenu = "Beeld";
            CO.ParentToolbar = "Beeld";
            return CO;
        }

        public static DhCommando OpstellingOpslaanAls()
        {
            DhCommando CO = new DhCommando();
            CO.Id = "Opstelling opslaan als";
            CO.Icon = null;
            CO.Tekst = "Opstelling opslaan als";
            CO.ShortcutKey = Shortcut.None;
            CO.TooltipTekst = CO.Tekst;
            CO.StatusbarTekst = "Huidige schermindeling opslaan onder een andere naam";
            CO.VereistSeparator = false;
            CO.ParentMenu = "Beeld";
            CO.ParentToolbar = "Beeld";
            return CO;
        }

        public static DhCommando OpstellingOpSlot()
        {
            DhCommando CO = new DhCommando();
            CO.Id = "Opstelling op slot";
            CO.Icon = null;
            CO.Tekst = "Opstelling op slot";
            CO.ShortcutKey = Shortcut.None;
            CO.TooltipTekst = CO.Tekst;
            CO.StatusbarTekst = "Huidige schermindeling al dan niet op slot zetten";
            CO.VereistSeparator = false;
            // The only layout command built as a toggle.
            CO.Stijl = CommandoStijl.AanUit;
            CO.ParentMenu = "Beeld";
            CO.ParentToolbar = "Beeld";
            return CO;
        }

        public static DhCommando Invoegen()
        {
            DhCommando CO = new DhCommando();
            CO.Id = "Invoegen";
            CO.Icon = null;
            CO.Tekst = "Invoegen";
            // Unlike the other item commands, its parents are empty, as for the top-level menus.
            // Its shortcut is Ins, which maps to Keys.Insert.
            CO.ShortcutKey = Shortcut.Ins;
            CO.TooltipTekst = CO.Tekst;
            CO.StatusbarTekst = "Een object toevoegen";
            CO.VereistSeparator = true;
            CO.ParentMenu = "";
            CO.ParentToolbar = "";
            return CO;
        }
        
        public static DhCommando Vuilnisdient()
        {
            DhCommando CO = new DhCommando();
            // The Id is Vuilnisdienst, which differs from the factory name. Lookups go by the Id.
            CO.Id = "Vuilnisdienst";
            CO.Tekst = "Vuilnisdienst";
            CO.Icon = null;
            CO.ShortcutKey = Shortcut.None;
            CO.TooltipTekst = CO.Tekst;
            CO.StatusbarTekst = "Laat deze dienst zijn vuile werk opknappen";
            CO.VereistSeparator = false;
            CO.ParentMenu = "Help";
            CO.ParentToolbar = "Help";
            return CO;
        }

        public static DhCommando Info()
        {
            DhCommando CO = new DhCommando();
            CO.Id = "Info";
            CO.Icon = null;
            CO.Tekst = "Info";
            CO.ShortcutKey = Shortcut.None;
            CO.TooltipTekst = CO.Tekst;
            CO.StatusbarTekst = "Informatie over dit programma";
            // Info sets VereistSeparator, while Vuilnisdient does not.
            CO.VereistSeparator = true;
            CO.ParentMenu = "Help";
            CO.ParentToolbar = "Help";
            return CO;
        }

		// Maak een DhCommando dat een venster toont of verbergt

        public static DhCommando MaakBeeldCommando(IDhControl WinCtrl, string Parent)
        {
            DhCommando CO = new DhCommando();
            // The Id prefixes the control's Naam with Beeld, e.g. Naam Log gives BeeldLog, so two
            // controls with the same Naam produce the same Id. Tekst and the status text use Titel
            // instead.
            CO.Id = "Beeld" + WinCtrl.Naam;
            CO.Icon = null;
            CO.Tekst = WinCtrl.Titel;
            CO.ShortcutKey = Shortcut.None;
            CO.TooltipTekst = CO.Tekst;
            CO.StatusbarTekst = "Tonen of verbergen van venster " + WinCtrl.Titel;
            CO.VereistSeparator = false;
            CO.Stijl = CommandoStijl.AanUit;
            // The given Parent is used for both the menu and the toolbar parent.
            CO.ParentMenu = Parent;
            CO.ParentToolbar = Parent;
            return CO;
        }

		// Maak een Onderwerp-commando

        public static DhCommando MaakOnderwerpCommando(EldaRioOnderwerp Onderwerp, string Naam)
        {
            DhCommando CO = new DhCommando();
            // The Id is Onderwerp followed by the topic's ToString result, e.g. OnderwerpX for a
            // topic whose ToString gives X. Naam supplies the visible text.
            CO.Id = "Onderwerp" + Onderwerp.ToString();
            CO.Icon = null;
            CO.Tekst = Naam;
            CO.ShortcutKey = Shortcut.None;
            CO.TooltipTekst = CO.Tekst;
            CO.StatusbarTekst = "Tonen of verbergen van vensters voor " + Naam;
            // Reads and then clears the static flag. After a reset, three calls give true, false
            // and false, so only the first topic command of the run has a separator.
            CO.VereistSeparator = mEersteOnderwerpCommando;
            mEersteOnderwerpCommando = false;
            // Topic commands are placed under Beeld whatever the caller passes.
            CO.ParentMenu = "Beeld";
            CO.ParentToolbar = "Beeld";
            return CO;
        }
        
        // Private 

        private static Image LeesPlaatje(string Naam)
        {
            // Loads from this library's assembly, not the caller's, so the images must be embedded
            // in EldaRio itself.
            return Image.FromStream(Assembly.GetExecutingAssembly().GetManifestResourceStream(Naam));
        }
        
        /// <summary>
        /// True means the next MaakOnderwerpCommando call sets VereistSeparator. Only this
        /// initialiser and the constructor set it back to true.
        /// </summary>
        private static bool mEersteOnderwerpCommando = true;
        
    }
}
