/*
 * Builds DhCommando descriptions for four commands: inserting a pen, inserting an
 * AfbeeldDefinitie, and importing and exporting PAT files. Each static method fills a fresh
 * instance and returns it, so no two callers share a command object. The two PAT commands have the
 * same Tekst and differ only in Id, status text and parent menu and toolbar.
 */
using DhBasisUI;
using EldaRio;

namespace DhAfbeeldstijlUI {
	public class MyCommandos {
		public MyCommandos()
		{
		}
		public static DhCommando InvoegenPen() {
			DhCommando Cmd = new DhCommando();
			Cmd.Id = "InvoegenPen";
			Cmd.Icon = null;
			Cmd.Tekst = "&Pen";
			Cmd.ShortcutKey = System.Windows.Forms.Shortcut.None;
			// The tooltip reuses the menu text unchanged, so it includes the ampersand in front of
			// the mnemonic letter.
			Cmd.TooltipTekst = Cmd.Tekst;
			Cmd.StatusbarTekst = "Invoegen van een nieuwe pen";
			// Both insert commands set this flag, while the import and export commands leave it
			// false.
			Cmd.VereistSeparator = true;
			Cmd.ParentMenu = "Invoegen";
			Cmd.ParentToolbar = "Invoegen";
			return Cmd;
		}
		public static DhCommando InvoegenAfbeeldDefinitie() {
			DhCommando Cmd = new DhCommando();
			Cmd.Id = "InvoegenAfbeeldDefinitie";
			Cmd.Icon = null;
			Cmd.Tekst = "&AfbeeldDefinitie";
			Cmd.ShortcutKey = System.Windows.Forms.Shortcut.None;
			Cmd.TooltipTekst = Cmd.Tekst;
			Cmd.StatusbarTekst = "Invoegen van een nieuwe afbeeldDefinitie";
			Cmd.VereistSeparator = true;
			Cmd.ParentMenu = "Invoegen";
			Cmd.ParentToolbar = "Invoegen";
			return Cmd;
		}
		public static DhCommando ImporterenPAT() {
			DhCommando Cmd = new DhCommando();
			Cmd.Id = "ImporterenPAT";
			Cmd.Icon = null;
			Cmd.Tekst = "PAT-bestand";
			Cmd.ShortcutKey = System.Windows.Forms.Shortcut.None;
			Cmd.TooltipTekst = Cmd.Tekst;
			Cmd.StatusbarTekst = "Vlakarceringen in PAT-formaat importeren";
			Cmd.VereistSeparator = false;
			Cmd.ParentMenu = "Importeren";
			Cmd.ParentToolbar = "Importeren";
			return Cmd;
		}
		public static DhCommando ExporterenPAT() {
			DhCommando Cmd = new DhCommando();
			Cmd.Id = "ExporterenPAT";
			Cmd.Icon = null;
			Cmd.Tekst = "PAT-bestand";
			Cmd.ShortcutKey = System.Windows.Forms.Shortcut.None;
			Cmd.TooltipTekst = Cmd.Tekst;
			Cmd.StatusbarTekst = "Vlakarceringen in PAT-formaat exporteren";
			Cmd.VereistSeparator = false;
			Cmd.ParentMenu = "Exporteren";
			Cmd.ParentToolbar = "Exporteren";
			return Cmd;
		}
	}
}
