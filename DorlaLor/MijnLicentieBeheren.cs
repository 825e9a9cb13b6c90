/*
 * Lets the user pick one licence action for a product and applies it on Toepassen. ZetModule must
 * run first to set Product. ZetInformatie and PasToe then refresh the shared _licenseok,
 * _backendMessage and _deactivated fields, which UpdateUI turns into enabled options and the info
 * label.
 */
using System;
using System.Windows.Forms;

namespace DorlaLor
{
    public partial class MijnLicentieBeheren : UserControl
    {
        private bool _licenseok;

        private CheckLicense LicenseChecker = new CheckLicense();

        private string _backendMessage = "";

        private bool _deactivated;

        public string ModuleNaam { get; set; }

        public string Product { get; set; }

        public MijnLicentieBeheren()
        {
            InitializeComponent();
            // ModuleNaam is still null here, so the group keeps its designer title until ZetModule
            // runs.
            ZetNaam();
        }

        public void ZetModule(string Naam, string BackEndNaam)
        {
            lblInfo.Text = "";
            ModuleNaam = Naam;
            Product = BackEndNaam;
            ZetNaam();
            ZetInformatie();
        }

        public void ZetInformatie()
        {
            // Reset first so that a throwing check leaves the licence marked invalid; the catch
            // then shows only the exception text and leaves the options as they were.
            _licenseok = false;
            try
            { 
                _licenseok = LicenseChecker.LicenseCheck(this.Product, false, out _backendMessage, out _deactivated);
                UpdateUI();
            }
            catch (Exception ex)
            {
                lblInfo.Text = ex.Message;
            }
        }

        private void UpdateUI()
        {
            // Activeren is offered only after deactivation, and Deactiveren only for a valid,
            // active licence; e.g. _licenseok true with _deactivated false enables just
            // Deactiveren.
            ModuleActiveren.Enabled = _deactivated;
            ModuleDeactiveren.Enabled = _licenseok && !_deactivated;
            lblInfo.Text = _backendMessage;
            if (!_licenseok && string.IsNullOrEmpty(_backendMessage))
            {
                lblInfo.Text = "Geen licentiegegevens bekend";
            }
        }

        private void ZetNaam()
        {
            if (!String.IsNullOrEmpty(this.ModuleNaam))
            {
                moduleGroep.Text = this.ModuleNaam;
            }
        }

        private void PasToe()
        {
            ClientLogic cl = new ClientLogic(this.Product, false);
            if (ModuleLicentieSynchroniseren.Checked)
            {
                if (!cl.SyncWithServer(this.Product, out _backendMessage, out _deactivated))
                {
                    this.lblInfo.Text = "Uw licentie is niet (meer) geldig";
                }
            }

            // The radio buttons share one group, so at most one of these branches runs per click;
            // afterwards Synchroniseren is selected for the next click.
            if (this.ModuleActiveren.Checked)
            {
                _licenseok = cl.EnableOrDisableLicense(this.Product, false, out _backendMessage, out _deactivated);
                this.ModuleLicentieSynchroniseren.Checked = true;
            }
            if (this.ModuleDeactiveren.Checked)
            {
                _licenseok = cl.EnableOrDisableLicense(this.Product, true, out _backendMessage, out _deactivated);
                this.ModuleLicentieSynchroniseren.Checked = true;

            }
            UpdateUI();
        }

        private void Toepassen_Click(object sender, EventArgs e)
        {
            PasToe();
        }
    }
}
