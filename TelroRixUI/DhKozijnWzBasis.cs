/*
 * Gives a wizard entry one fixed name, exposed statically and through the entry interface, and
 * derives its availability from that name.
 */
using System;
using System.Windows.Forms;
using TelroRix;
using GalreLin;
using DialogResult = System.Windows.Forms.DialogResult;

namespace TelroRixUI
{
    public class DhKozijnWzBasis : DhKozijnWzKern, CYMELIA.IDhWzEntree
    {
        /// <summary>
        /// Editing this text also changes the availability lookup.
        /// </summary>
        const string mWizardNaam = "Kozijn";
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
