/*
 * Hosts the license overview control and wires the buttons around it. Two buttons open URLs from
 * the Registratie settings, and Verversen reloads the overview. Inloggen shows the login dialog
 * for product "BCB" and reloads the overview after a successful login. On load, the login button
 * is enabled only while no stored login is found.
 */
using System;
using System.Windows.Forms;

namespace DorlaLor
{
    public partial class LicentiesBeheerFormulier : Form
    {

        public LicentiesBeheerFormulier()
        {
            InitializeComponent();
            // The control is filled right after the designer creates it; Verversen and a
            // successful login call the same method to reload it.
            licentiesOverzicht1.InitializeUC();
        }

        private void Sluiten_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void PlatformRegistratie_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start(Registratie.Default.RegistratieUrl);
        }

        private void Verversen_Click(object sender, EventArgs e)
        {
            licentiesOverzicht1.InitializeUC();
        }

        private void Inloggen_Click(object sender, EventArgs e)
        {
            GraceTimeLogin login = new GraceTimeLogin("BCB");
            // The overview is reloaded only on OK, so a cancelled login leaves the shown list
            // unchanged.
            if (login.ShowDialog() == DialogResult.OK)
            {
                licentiesOverzicht1.InitializeUC();
            }
        }

        private void OnlineVrijGeven_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start(Registratie.Default.OnlineVrijGevenURL);
        }

        private void LicentiesBeheerFormulier_Load(object sender, EventArgs e)
        {
            StorageHelper.LoadData(StorageSetting.li, "");
            // A non-empty stored login disables Inloggen.
            if (!String.IsNullOrEmpty(StorageHelper.LoadData(StorageSetting.li, "")))
            {
                Inloggen.Enabled = false;
            }
            else
            {
                Inloggen.Enabled = true;
            }

        }
    }
}
