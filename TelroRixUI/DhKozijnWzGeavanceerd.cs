/*
 * One constant name serves this wizard entry as its static name, its interface name and its
 * availability key.
 */
using TelroRix;
using DialogResult = System.Windows.Forms.DialogResult;

namespace TelroRixUI
{
    public class DhKozijnWzGeavanceerd : DhKozijnWzKern, CYMELIA.IDhWzEntree
    {
        /// <summary>
        /// The spaces are part of the name the availability check searches for.
        /// </summary>
        const string mWizardNaam = "Kozijn geavanceerd";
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
