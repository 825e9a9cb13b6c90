/*
 * Builds the command descriptor for the RDFEngine entry under the Instellingen menu.
 */
using LorsaLin;
using EldaRio;

namespace DhGeometrieUI
{
  class DhGeometrieCommandos
  {
    public static DhCommando RDFEngine()
    {
      DhCommando oCommando;
      oCommando = new DhCommando();

      oCommando.Id = "RDFEngine";
      oCommando.Icon = null;
      oCommando.Tekst = "RDFEngine";
      oCommando.TooltipTekst = oCommando.Tekst;
      oCommando.StatusbarTekst = "Zet de RDFEngine aan of uit";
      oCommando.VereistSeparator = false;
      oCommando.ParentMenu = "Instellingen";
      // No toolbar, icon or shortcut, so the command is reachable only through the menu.
      oCommando.ParentToolbar = "";
      oCommando.Stijl = CommandoStijl.Normaal;
      oCommando.ShortcutKey = System.Windows.Forms.Shortcut.None;
      return oCommando;
    }
  }
}
