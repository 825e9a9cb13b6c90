/*
 * Binds this wizard entry to a constant name that serves as its static name, its interface Naam
 * and its availability key.
 */
using TelroRix;
using DialogResult = System.Windows.Forms.DialogResult;

namespace TelroRixUI
{
    public class DhKozijnWzDataControle : DhKozijnWzKern, CYMELIA.IDhWzEntree
    {
        const string mWizardNaam = "KozijnDataControle";
        public static string WizardNaam
        {
            get { return mWizardNaam; }
        }


        public static bool IsWizardInzetbaar
        {
            // Returns false unless the result of GeefNamenVanInzetbareWizards contains
            // mWizardNaam.
            get { return GeefNamenVanInzetbareWizards().Contains(mWizardNaam); }
        }

        #region IDhWzEntree Members
        public string Naam { get { return mWizardNaam; } }
        #endregion
    }
}
