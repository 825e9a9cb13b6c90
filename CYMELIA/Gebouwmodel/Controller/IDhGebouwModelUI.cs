using DhGebouwModel;
using System.Windows.Forms;
using System;

namespace CYMELIA.Gebouwmodel.Controller {
    /// <summary>
    /// Deze interface met bijbehorende UI methodes zorgt voor schone scheiding UI van de controller.
    /// </summary>
    public interface IDhGebouwModelUI {
        /// <summary>
        /// Toont het zoek en vervang dialoog
        /// </summary>
        /// <param name="kandidaatTekst">De te zoeken tekst</param>
        /// <param name="vervangTekst">De te vervangen tekst</param>
        DialogResult ToonZoekEnVervangDialoog(string kandidaatTekst, string vervangTekst);

        /// <summary>
        /// Toont de wizard om een gebouwmodel project aan te maken.
        /// De path data van de wizard wordt opgeslagen in het gebouwmodel project info.
        /// </summary>
        DialogResult ToonGebouwModelWizard(DhGebouwModelInfo GebouwModelProject);

        /// <summary>
        /// Toont het dialoogvenster waarmee men  het gebouwmodel wilt openen en naar welk bestand
        /// </summary>
        /// <param name="laatsteGebouwModelProject">Het laatst gekozen gebouwmodel dat in het openenvenster wordt weergegeven.</param>
        string ToonProjectOpenDialoog(string laatsteGebouwModelProject);

        /// <summary>
        /// Toont de opslaan-als dialog van GebouwModel project files.
        /// </summary>
        /// <param name="opslaanAls">Geeft aan of het opslaan alleen of als moet worden uitgevoerd.</param>
        /// <param name="voorstelProjectNaam">Hierin kan eventueel de naam van een project worden opgegeven.</param>
        string ToonProjectOpslaanDialoog(bool opslaanAls, string voorstelProjectNaam);

        /// <summary>
        /// Toont het exception dialog venster met de opgegeven exception.
        /// </summary>
        void ToonCYMELIAExceptionDialog(Exception exception);
    }
}
