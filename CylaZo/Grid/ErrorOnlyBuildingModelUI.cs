/*
 * Implements the building-model UI interface so that only error reporting works: an exception's
 * message appears in a modal error box with an OK button. The wizard, open, save and
 * search-and-replace dialog methods all throw NotSupportedException.
 */
using System;
using System.Windows;
using CYMELIA.Gebouwmodel.Controller;

namespace CylaZo.Grid
{
    public class ErrorOnlyBuildingModelUI : IDhGebouwModelUI
    {
        public void ToonCYMELIAExceptionDialog(Exception exception)
        {
            MessageBox.Show(exception.Message, "Error", MessageBoxButton.OK, MessageBoxImage.Error);
        }

        #region Unused methods
        public System.Windows.Forms.DialogResult ToonGebouwModelWizard(DhGebouwModel.DhGebouwModelInfo GebouwModelProject)
        {
            // A caller that reaches any dialog here fails at once instead of getting a
            // DialogResult or path.
            throw new NotSupportedException();
        }

        public string ToonProjectOpenDialoog(string laatsteGebouwModelProject)
        {
            throw new NotSupportedException();
        }

        public string ToonProjectOpslaanDialoog(bool opslaanAls, string voorstelProjectNaam)
        {
            throw new NotSupportedException();
        }

        public System.Windows.Forms.DialogResult ToonZoekEnVervangDialoog(string kandidaatTekst, string vervangTekst)
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
