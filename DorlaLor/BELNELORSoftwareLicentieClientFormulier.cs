/*
 * Hosts the activation control in a fixed dialog, puts the program name into the title and closes
 * with DialogResult.OK when the control raises Sluiten.
 */
using System;
using System.Windows.Forms;

namespace DorlaLor
{
    public partial class BELNELORSoftwareLicentieClientFormulier : Form
    {
        public BELNELORSoftwareLicentieClientFormulier(string algemeneNaam, string backEndNaamProduct)
        {
            // Must run first: it creates activatieControl1 and sets Text to the template whose {0}
            // the next line fills with algemeneNaam.
            this.InitializeComponent();
            this.Text = String.Format(this.Text, algemeneNaam);
            this.activatieControl1.InitializeUC(backEndNaamProduct);
            this.activatieControl1.Sluiten += new EventHandler(this.activatieControl1_Sluiten);
            this.activatieControl1.Toepassen += new EventHandler(this.activatieControl1_Toepassen);
        }

        private void activatieControl1_Toepassen(object sender, EventArgs e)
        {
        }

        private void activatieControl1_Sluiten(object sender, EventArgs e)
        {
            // Setting OK before Close makes ShowDialog return OK to the caller.
            this.DialogResult = DialogResult.OK;
            Close();
        }

        private void pictureBox1_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start("www.vendor.example");
        }

        private void activatieControl1_Load(object sender, EventArgs e)
        {
            // Runs whenever the control's Load event fires and opens the configured registration
            // address through the shell.
            System.Diagnostics.Process.Start(Registratie.Default.RegistratieUrl);
        }
    }
}
