/*
 * Gives another wizard entry a constant name, returned both statically, for callers without an
 * instance, and through Naam.
 */
using TelroRix;
using DialogResult = System.Windows.Forms.DialogResult;

namespace TelroRixUI
{
    public class DhKozijnWzValidatieRegressie : DhKozijnWzKern, CYMELIA.IDhWzEntree
    {
        const string mWizardNaam = "Kozijn Validatie Regressie";
        public static string WizardNaam
        {
            get { return mWizardNaam; }
        }


        public static bool IsWizardInzetbaar
        {
            // Recomputed on each read by calling GeefNamenVanInzetbareWizards.
            get { return GeefNamenVanInzetbareWizards().Contains(mWizardNaam); }
        }
        #region IDhWzEntree Members
        public string Naam { get { return mWizardNaam; } }


        #endregion
    }
}
