/*
 * Factory methods that each return a new DhCommando for the document menus, all built by Maak with
 * the same fixed settings.
 */
using System.Windows.Forms;
using EldaRio;

namespace DhDocumentUI
{
  /// <summary>
  /// Builds the menu commands of the document subject: model import and export, and the
  /// "Instellingen" menu with the range options and the cache.
  /// </summary>
  class DhDocumentCommandos
  {
    private static DhCommando Maak(string Id, string Tekst, string StatusbarTekst, string ParentMenu, string ParentToolbar)
    {
      // Every command gets no icon, no separator, no shortcut and the normal style, and its
      // tooltip repeats the menu text.
      DhCommando oCommando = new DhCommando();
      oCommando.Id = Id;
      oCommando.Icon = null;
      oCommando.Tekst = Tekst;
      oCommando.TooltipTekst = Tekst;
      oCommando.StatusbarTekst = StatusbarTekst;
      oCommando.VereistSeparator = false;
      oCommando.ParentMenu = ParentMenu;
      oCommando.ParentToolbar = ParentToolbar;
      oCommando.Stijl = CommandoStijl.Normaal;
      oCommando.ShortcutKey = Shortcut.None;
      return oCommando;
    }

    public static DhCommando ModelImporteren()
    {
      // Import and export both show "Model"; only their parent menu tells them apart.
      return Maak("ModelImporteren", "Model", "Een model importeren", "Importeren", "");
    }

    public static DhCommando ModelExporteren()
    {
      return Maak("ModelExporteren", "Model", "Het model exporteren", "Exporteren", "");
    }

    public static DhCommando Instellingen()
    {
      // Has no parent menu of its own; BereikOpties, VerwijderCache and GroteSchoonmaak name
      // "Instellingen", this command's Id, as their parent.
      return Maak("Instellingen", "Instellingen", "Instellingen", "", "");
    }

    public static DhCommando BereikOpties()
    {
      return Maak("BereikOpties", "Bereikopties", "Hoe buiten een bereik gereageerd wordt", "Instellingen", "");
    }

    public static DhCommando VerwijderCache()
    {
      return Maak("VerwijderCache", "Cache", "Bestanden uit de cache verwijderen", "Instellingen", "");
    }

    public static DhCommando GroteSchoonmaak()
    {
      // The only command here that also names a parent toolbar.
      return Maak("GroteSchoonmaak", "Grote schoonmaak", "De bestandencache opruimen", "Instellingen", "Bestand");
    }
  }
}
