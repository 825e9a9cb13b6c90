/*
 * Defines a wizard entry identified by one constant, which both name properties return and which
 * IsWizardInzetbaar looks for among the names returned by GeefNamenVanInzetbareWizards.
 */
using TelroRix;
using DialogResult = System.Windows.Forms.DialogResult;

namespace TelroRixUI
{
    public class DhKozijnWzProfielen : DhKozijnWzKern, CYMELIA.IDhWzEntree
    {
        const string mWizardNaam = "Kozijnprofielen";
        public static string WizardNaam
        {
            get { return mWizardNaam; }
        }


        public static bool IsWizardInzetbaar
        {
            get { return GeefNamenVanInzetbareWizards().Contains(mWizardNaam); }
        }

        #region IDhWzEntree Members
        public string Naam { get { return mWizardNaam; } }


        #endregion
    }
}
