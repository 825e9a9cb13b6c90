/*
 * Shows a modal login dialog for the licence service of one product. Inloggen first validates the
 * e-mail and then asks the service for the customer. Only on a clean answer does it store the
 * e-mail and password under the product key, set CurrentCustomer and close with OK. Each failure
 * writes into Melding and leaves the dialog open, while Annuleren closes it with Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using DorlaLor.SoftwareLicenseService;

namespace DorlaLor
{
    /// <summary>
    /// Inlogscherm voor de licentieservice: met een bekend e-mailadres en wachtwoord haalt het de
    /// klantgegevens op en bewaart het de inloggegevens (StorageHelper); een melding van de server
    /// blijft in het scherm staan.
    /// </summary>
    public class GraceTimeLogin : Form
    {
        private readonly string _product;
        private readonly TextBox Email = new TextBox { Left = 110, Top = 15, Width = 220 };
        private readonly TextBox Wachtwoord = new TextBox { Left = 110, Top = 45, Width = 220, UseSystemPasswordChar = true };
        private readonly Label Melding = new Label { Left = 10, Top = 75, Width = 320, Height = 45 };
        private readonly Button Inloggen = new Button { Text = "Inloggen", Left = 170, Top = 125, Width = 75 };
        private readonly Button Annuleren = new Button { Text = "Annuleren", Left = 255, Top = 125, Width = 75, DialogResult = DialogResult.Cancel };

        public CustomerData CurrentCustomer { get; private set; }

        public GraceTimeLogin(string product)
        {
            _product = product;
            Text = "Inloggen licentieservice";
            ClientSize = new Size(345, 160);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            Controls.AddRange(new Control[] { new Label { Text = "E-mailadres", Left = 10, Top = 18 }, Email,
                new Label { Text = "Wachtwoord", Left = 10, Top = 48 }, Wachtwoord, Melding, Inloggen, Annuleren });
            AcceptButton = Inloggen;
            CancelButton = Annuleren;
            // The e-mail saved after the last successful login for this product is shown again.
            Email.Text = StorageHelper.LoadData(StorageSetting.li, product);
            Inloggen.Click += Inloggen_Click;
        }

        private void Inloggen_Click(object sender, EventArgs e)
        {
            // Checked locally first, so a malformed address never reaches the service.
            if (!ValidateCustomerData.IsValidEmailAddress(Email.Text))
            {
                Melding.Text = Meldingen.NietGoedIngevoerdeEmailadres;
                return;
            }
            try
            {
                string boodschap;
                var klant = CreateServiceInstance.CreateInstance().GetCustomer(out boodschap, Email.Text.Trim(), Wachtwoord.Text);
                // A null customer or any non-empty message counts as failure, even when a customer
                // did come back.
                if (klant == null || !String.IsNullOrEmpty(boodschap))
                {
                    Melding.Text = String.Format(Meldingen.ServerMelding, boodschap);
                    return;
                }
                // Credentials are stored only after the service accepted them; the e-mail is
                // trimmed as in the request, and the password is kept exactly as typed.
                StorageHelper.SaveData(StorageSetting.li, _product, Email.Text.Trim());
                StorageHelper.SaveData(StorageSetting.pw, _product, Wachtwoord.Text);
                CurrentCustomer = klant;
                // Setting DialogResult closes the modal dialog and hands OK to the caller of
                // ShowDialog.
                DialogResult = DialogResult.OK;
            }
            catch (Exception)
            {
                // Any exception from creating the client or calling the service keeps the dialog
                // open with this message.
                Melding.Text = Meldingen.ServerNotActive;
            }
        }
    }
}
