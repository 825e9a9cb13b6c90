/*
 * Registers the image-style subject and, when the dialog is built, puts its commands under
 * Invoegen, Importeren and Exporteren and adds four windows. The dialog keeps the current
 * definition under one key. Inserting a definition sets that key. The windows read it. The PAT
 * import and export commands are enabled only while it holds a definition.
 */
using LorsaLin;
using EldaRio;
using DhGeometrie;
using DhAfbeeldstijl;

namespace DhAfbeeldstijlUI
{
    /// <summary>
    /// Onderwerp van de afbeeldstijlen: de commando's uit MyCommandos (behalve InvoegenPen: pennen zijn
    /// de oude penlijst, die bij het lezen wordt opgelost) en de vensters die de huidige
    /// DhAfbeeldDefinitie kiezen, tonen en bewerken.
    /// </summary>
    public class DhAfbeeldstijlOnderwerp : EldaRioOnderwerp
    {
        /// <summary>
        /// Key of the current definition in the dialog. It is also the NaamObjectUit of
        /// DhAfbeeldDefinitiesCtrl and the NaamObjectIn of DhAfbeeldLijnstijlCtrl.
        /// </summary>
        private const string cDefinitie = "DhAfbeeldDefinitie";

        public override void Opstarten()
        {
            DhDll.Opstarten();
            DhRegistratie.RegistreerOnderwerp(this, DhDll.GeefAssembly());
        }

        public override void InitialiseerDialoog(DhWinForm WinDialoog)
        {
            HoofdDialoog = WinDialoog;
            // The Invoegen menu is created here only when no subject has added it yet, so it is
            // never added twice.
            if (HoofdMenu["Invoegen"] == null)
                HoofdMenu.Add(DhStandaardCommandos.Invoegen());
            // The subject joins each parent menu without a click or update handler, so its own
            // commands can hang under them.
            foreach (string Ouder in new string[] { "Invoegen", "Importeren", "Exporteren" })
                HoofdMenu[Ouder].Add(this, null, null);
            // Inserting has no update handler; the two PAT commands use MetDefinitie.
            VoegToe(MyCommandos.InvoegenAfbeeldDefinitie(), InvoegenAfbeeldDefinitie, null);
            VoegToe(MyCommandos.ImporterenPAT(), Commando => ImExporterenPAT(true), MetDefinitie);
            VoegToe(MyCommandos.ExporterenPAT(), Commando => ImExporterenPAT(false), MetDefinitie);
            Dialoog.AddControl("DhAfbeeldstijlUI.DhAfbeeldDefinitiesCtrl", "Afbeelddefinities", "Afbeelddefinities", this, null);
            Dialoog.AddControl("DhAfbeeldstijlUI.DhAfbeeldViewerCtrl", "Afbeelddefinitie", "Toon afbeelddefinitie", this, null);
            Dialoog.AddControl("DhAfbeeldstijlUI.DhAfbeeldLijnstijlCtrl", "Lijnstijl", "Lijnstijl", this, null);
            Dialoog.AddControl("DhAfbeeldstijlUI.DhAfbeeldArceringCtrl", "Vlakarcering", "Vlakarcering", this, null);
        }

        /// <summary>
        /// Each command goes into the main menu first, and then gets this subject's click and
        /// update handlers.
        /// </summary>
        private void VoegToe(DhCommando Commando, DhClickHandler Klik, DhUpdateHandler Bijwerken)
        {
            HoofdMenu.Add(Commando);
            Commando.Add(this, Klik, Bijwerken);
        }

        /// <summary>
        /// De definitie die de vensters tonen, of null.
        /// </summary>
        public DhAfbeeldDefinitie Definitie
        {
            get { return Dialoog.GeefHuidig(cDefinitie) as DhAfbeeldDefinitie; }
        }

        private void MetDefinitie(DhCommando Commando)
        {
            // Called as update handler: the command is enabled only while a definition is current.
            Commando.Onderwerpen[this].Enabled = Definitie != null;
        }

        /// <summary>
        /// Een nieuwe definitie wordt de huidige, in het geopende afbeeldstijldocument als dat er is.
        /// </summary>
        private void InvoegenAfbeeldDefinitie(DhCommando Commando)
        {
            // A new definition is added to the document only when the open document's Inhoud is a
            // DhGeInhoud. Otherwise it becomes current without belonging to any document.
            DhGeTekenStijlDefinitie Def = new DhGeTekenStijlDefinitie();
            Def.TekenStijl.Naam = "Nieuwe afbeelddefinitie";
            DhAfbeeldstijlDocument Document = Dialoog.GeefHuidig("DhAfbeeldstijlDocument") as DhAfbeeldstijlDocument;
            if (Document != null && Document.Inhoud is DhGeInhoud)
                (Document.Inhoud as DhGeInhoud).Container.AfbeeldDefinities.Add(Def);
            Dialoog.ZetHuidig(cDefinitie, new DhAfbeeldDefinitie { Def = Def });
            // Both keys are shown again. The definitions list then rebuilds from the document and
            // finds the new definition by its ObjectId, so it selects that definition.
            Dialoog.Toon(cDefinitie);
            Dialoog.Toon("DhAfbeeldstijlDocument");
        }

        private void ImExporterenPAT(bool IsImport)
        {
            // A recording of the current definition is made before the import or export action
            // runs on it.
            Dialoog.MaakOpname(cDefinitie);
            HoofdDialoog.VoerAktieUit(new DhAktieImExporterenPAT(Definitie, IsImport));
        }
    }
}
