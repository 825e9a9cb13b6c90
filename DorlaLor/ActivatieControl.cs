/*
 * Runs a license screen. InitializeUC loads remembered login data from local storage, checks the
 * stored license, then creates a service client, logs in and asks the service for the trial
 * length. A login fetches the customer, synchronizes the license for this machine, stores and
 * re-checks the returned key, then fills the customer fields and the license grid. The three radio
 * buttons choose what Apply does: request a trial or yearly license, or activate licenses with no
 * activation date. UpdateUI derives what is enabled from _loggedIn, input validity and pending
 * activations, and most event handlers end in it.
 */
using System;
using System.Linq;
using System.ServiceModel;
using System.Windows.Forms;

namespace DorlaLor {
    public partial class ActivatieControl : UserControl {
        /// <summary>
        /// Key for storage and for the license check; InitializeUC replaces it.
        /// </summary>
        private string _product = "BCB";
        /// <summary>
        /// Null until the first login attempt; a failed login replaces it with an empty
        /// CustomerData, which NeedsActivation tolerates through its null checks.
        /// </summary>
        private SoftwareLicenseService.CustomerData _currentCustomer;
        public event EventHandler Toepassen;
        public event EventHandler Sluiten;
        /// <summary>
        /// Fills licentieTekst through ControleerLicentie; its GraceTimeExpirationDate is read
        /// after a successful login.
        /// </summary>
        private CheckLicense LicenseChecker = new CheckLicense();

        /// <summary>
        /// Set only in InitializeUC; if creating it throws, it stays null, and later calls on it
        /// raise exceptions that land in the catch blocks of the backend methods.
        /// </summary>
        private SoftwareLicenseService.SoftwareLicenseServiceClient client;
        /// <summary>
        /// Written only by GetCustomerDataFromBackend from the service login result; gates
        /// ActivatieGroep, Apply and the activation key group.
        /// </summary>
        private bool _loggedIn;
        private bool _deactivated;

        public ActivatieControl() {
            InitializeComponent();
            // Stays hidden unless the service reports a trial length above zero.
            TrialRequest.Visible = false;
        }

        /// <summary>
        /// Order matters: stored credentials must be loaded before LoginHandler uses them, and the
        /// local license text is set before any service call, so it still shows when the service is
        /// unreachable.
        /// </summary>
        public void InitializeUC(string softwareProduct) {
            this._product = softwareProduct;
            GetLocalData();
            ControleerLicentie(softwareProduct);
            try {
                client = CreateWebServiceInstance();
                LoginHandler();
                UpdateUI();
                client.MYIP();
                int trialLength = client.TrialLength();
                TrialRequest.Enabled = trialLength > 0;
                TrialRequest.Visible = trialLength > 0;
                // The designer text holds a {0} placeholder, so a length of 30 gives "die 30 dagen
                // geldig is"; once formatted the placeholder is gone, and a second call leaves the
                // text unchanged.
                TrialRequest.Text = string.Format(TrialRequest.Text, trialLength.ToString());
            } catch (Exception ex) {
                GeenServiceVerbinding(ex);
            }
        }

        private void GetLocalData() {
            // The flag is stored as bool.ToString ("True"), so it is compared after ToUpper;
            // credentials are loaded only when that flag is set.
            RememberMe.Checked = StorageHelper.LoadData(StorageSetting.rm, _product).ToUpper() == "TRUE";
            if (RememberMe.Checked) {
                Email.Text = StorageHelper.LoadData(StorageSetting.li, _product);
                Password.Text = StorageHelper.LoadData(StorageSetting.pw, _product);
            }
        }

        /// <summary>
        /// Shows the exception text, marks the license group red, shows the hardware license string
        /// for manual handling, and disables both the login and activation groups.
        /// </summary>
        private void GeenServiceVerbinding(Exception ex) {
            MessageBox.Show("Kunt u een screenshot maken van deze foutmelding en mailen naar support@sellavel.nl? " +
                (ex.InnerException != null ? ex.InnerException.Message : "") + ", " + ex.Message);
            GroepLicentie.Text = Meldingen.LicentieGroepTekst;
            GroepLicentie.BackColor = System.Drawing.Color.Red;
            licentieTekst.Text = Meldingen.ServerNotActiveDeelTwee;
            Servermelding.Text = Meldingen.ServerNotActive;
            HardwareText.Visible = true;
            HardwareText.Text = HardwareGegevens.LicenseString();
            grpKlant.Enabled = false;
            ActivatieGroep.Enabled = false;
        }

        private DorlaLor.SoftwareLicenseService.SoftwareLicenseServiceClient CreateWebServiceInstance() {
            return CreateServiceInstance.CreateInstance();
        }

        private void ControleerLicentie(string softwareProduct) {
            string licenseSummary;
            // Returns the summary text and the deactivated flag through out parameters.
            LicenseChecker.LicenseCheck(softwareProduct, false, out licenseSummary, out this._deactivated);
            licentieTekst.Text = licenseSummary;
        }

        /// <summary>
        /// Acts on the single checked radio button; Toepassen is raised afterwards whatever the
        /// request's outcome.
        /// </summary>
        private void OK_Click(object sender, EventArgs e) {
            Cursor.Current = Cursors.WaitCursor;
            if (TrialRequest.Checked) {
                CreateLicenseRequest(true);
            } else if (Order.Checked) {
                CreateLicenseRequest(false);
            } else if (Activate.Checked) {
                ActivateRequest();
            }
            Cursor.Current = Cursors.Default;
            if (Toepassen != null) {
                Toepassen(sender, e);
            }
        }

        private void ActivateRequest() {
            try {
                // Only licenses without an activation date are sent; each returned key is stored
                // with that license's own decryptor, and the customer data is reloaded after each
                // success.
                foreach (var licentie in _currentCustomer.Licenses.Where(c => !c.Activated.HasValue)) {
                    string Boodschap = "";
                    string newLicenseKey = client.ActivateLicense(out Boodschap, licentie.ActivationKey);
                    if (!string.IsNullOrEmpty(newLicenseKey)) {
                        SaveLicense(newLicenseKey, licentie.Decryptor);
                        GetCustomerDataFromBackend();
                    } else {
                        MessageBox.Show(Boodschap);
                    }
                }
            } catch {
                MessageBox.Show("Licentie server is niet actief, kan geen verbinding mee worden gemaakt of er is geen internetverbinding", "BCB",
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        private void SaveLicense(string licensekey, string decryptor) {
            SchrijfLicentie(licensekey, decryptor);
            // Re-running the check right after writing keeps licentieTekst in step with the new
            // key.
            ControleerLicentie(_product);
		}

		private void SchrijfLicentie(string licensekey, string decryptor) {
            // Decryptor and key are stored per product under separate settings.
            StorageHelper.SaveData(StorageSetting.prk, _product, decryptor);
            StorageHelper.SaveData(StorageSetting.lk, _product, licensekey);
        }

        private void CreateLicenseRequest(bool IsTrial) {
            // ClientLogic builds and sends the request; on success the customer is reloaded so the
            // grid shows the new license before the confirmation appears.
            ClientLogic licensecheck = new ClientLogic(_product, false);
            bool result = licensecheck.CreateLicenseRequest(IsTrial);
            if (result) {
                GetCustomerDataFromBackend();
                if (IsTrial) {
                    MessageBox.Show(Meldingen.TrialRequestAccepted);
                } else {
                    if (Order.Checked)
                        MessageBox.Show(Meldingen.PermanentLicenseRequestAccepted);
                }
            }
        }

        private string GetEncryptedHostID() {
            // Encrypts a host ID from the value client.MYIP returns.
            return HardwareGegevens.GetEncryptedHostID(client.MYIP());
        }

        private SoftwareLicenseService.CustomerData GetCustomerData(out string Message) {
            Message = "";
            // Any non-empty service message is shown, and the returned customer is passed on
            // unchanged.
            var currentCustomer = client.GetCustomer(out Message, Email.Text, Password.Text);
            if (!string.IsNullOrEmpty(Message))
                MessageBox.Show(Message);
            return currentCustomer;
        }

        private void Annuleren_Click(object sender, EventArgs e) {
            if (Sluiten != null) {
                Sluiten(sender, e);
            }
        }

        private void TrialRequest_CheckedChanged(object sender, EventArgs e) {
            UpdateUI();
        }
        /// <summary>
        /// ValideerInvoer sets LogIn.Enabled first, and the next lines override it so LogIn is off
        /// once logged in; the key group shows only with Activate chosen after login, and Apply
        /// then reads "Activeren".
        /// </summary>
        private void UpdateUI() {
            ValideerInvoer();
            ActivatieGroep.Enabled = _loggedIn;
            LogIn.Enabled = !_loggedIn;
            Apply.Enabled = _loggedIn;
            Activate.Enabled = NeedsActivation();
            ActivatieSleutelGroep.Visible = Activate.Checked && _loggedIn;
            licentieGrid.Visible = ActivatieSleutelGroep.Enabled;
            Apply.Text = ActivatieSleutelGroep.Visible ? "Activeren" : "Aanvragen";
        }

        /// <summary>
        /// Valid only with a well-formed e-mail address and a password that is not blank after
        /// trimming.
        /// </summary>
        private bool ValideerInvoer() {
            bool result = true;
            if (result)
                result = result && ValidateCustomerData.IsValidEmailAddress(Email.Text);
            if (result)
                result = result && Password.Text.Trim().Length > 0;
            LogIn.Enabled = result;
            return result;
        }

        private void Order_CheckedChanged(object sender, EventArgs e) {
            UpdateUI();
        }

        private void Activate_CheckedChanged(object sender, EventArgs e) {
            UpdateUI();
        }

        private void Password_Leave(object sender, EventArgs e) {
            UpdateUI();
        }

        private void LogIn_Click(object sender, EventArgs e) {
            LoginHandler();
        }

        private void LoginHandler() {
            // Credentials are stored before the login attempt; unchecking RememberMe writes
            // nothing, so values stored earlier remain.
            if (RememberMe.Checked) {
                StorageHelper.SaveData(StorageSetting.li, _product, Email.Text);
                StorageHelper.SaveData(StorageSetting.pw, _product, Password.Text);
                StorageHelper.SaveData(StorageSetting.rm, _product, RememberMe.Checked.ToString());
            }
            if (!string.IsNullOrEmpty(Email.Text) && !string.IsNullOrEmpty(Password.Text)) {
                GetCustomerDataFromBackend();
            }
        }

        private void GetCustomerDataFromBackend() {
            string Boodschap = "";
            try {
                // Detaching the grid first keeps it from showing the old license list during the
                // reload.
                if (bindingSource1.DataSource != null)
                    bindingSource1.DataSource = null;
                _currentCustomer = GetCustomerData(out Boodschap);
                string dummy;
                _loggedIn = client.LoginCustomer(out Boodschap, out dummy, out dummy, OnlineBCB: false, dcCustomer: _currentCustomer);
                if (!_loggedIn)
                {
                    MessageBox.Show(Boodschap);
                    // A failed login leaves an empty customer instead of the previous one.
                    this._currentCustomer = new SoftwareLicenseService.CustomerData();
                    
                } else {
                    var restwaarde = this.LicenseChecker.GraceTimeExpirationDate - DateTime.Now;
                    var days = restwaarde.TotalDays;
                    SoftwareLicenseService.CustomerLicense license;
                    // Sends the customer, product and encrypted host ID; a non-empty message
                    // replaces the license text.
                    var licensestring = client.SynchronizeLicense(out Boodschap, out license, this._currentCustomer, this._product, GetEncryptedHostID());
                    if (!String.IsNullOrEmpty(Boodschap)) {
                        licentieTekst.Text = Boodschap;
                    }
                    if (license != null) {
                        // The synchronized license is stamped with the Windows domain, user and
                        // machine name and sent back.
                        license.UserDomainName = Environment.UserDomainName;
                        license.UserName = Environment.UserName;
                        license.PCName = Environment.MachineName;
                        client.UpdateCustomerLicense(license);
                    }
                    // Without a returned license, the key is stored with an empty decryptor.
                    SaveLicense(licensestring, license != null ? license.Decryptor : "");
                    ServiceDataVerwerkenInUI(Boodschap);
                    // Preselects Activate when any license still lacks an activation date.
                    if (NeedsActivation()) {
                        Activate.Checked = true;
                    }
                }

                UpdateUI();
            }
            catch {
                MessageBox.Show("Geen verbinding met de licentie server", "Sellavel waarschuwing", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        private void ServiceDataVerwerkenInUI(string message) {
            // The service message becomes the title of the login group.
            grpKlant.Text = message;

            Email.Text = _currentCustomer.Email;
            Naam.Text = _currentCustomer.Name;
            Adres.Text = _currentCustomer.Address;
            Telefoon.Text = _currentCustomer.Telephone;
            Postcode.Text = _currentCustomer.ZipCode;
            Plaats.Text = _currentCustomer.City;
            textBedrijfsnaam.Text = _currentCustomer.CustomerCompanyName;

            bindingSource1.DataSource = _currentCustomer.Licenses;

            // A pending approval hides all three choices, so Apply has no action to perform.
            if (_currentCustomer.HasLicenseWaitingForBackOfficeApproval) {
                TrialRequest.Visible = false;
                Order.Visible = false;
                Activate.Visible = false;
                ActivatieGroep.Text = "Software licentie aanvraag in afwachting van goedkeuring";
            }

            // With no licenses and trials offered, the trial choice is preselected; with exactly
            // one activated trial license and nothing pending, Order is preselected.
            if (_currentCustomer.Licenses.Length == 0 && TrialRequest.Visible) {
                TrialRequest.Checked = true;
            }
            if (_currentCustomer.Licenses.Length == 1) {
                if (_currentCustomer.Licenses[0].Activated.HasValue) {
                    if (_currentCustomer.Licenses[0].IsTrial.Value && !_currentCustomer.HasLicenseWaitingForBackOfficeApproval) {
                        Order.Checked = true;
                    }
                }
            }
        }

        /// <summary>
        /// True only when a customer with at least one license has a license whose Activated value
        /// is null.
        /// </summary>
        private bool NeedsActivation() {
            if (_currentCustomer != null && _currentCustomer.Licenses != null) {
                if (_currentCustomer.Licenses.Length >= 1) {
                    return (from c in _currentCustomer.Licenses where c.Activated == null select c).ToList().Count > 0;
                }
            }
            return false;
        }

        private void Password_TextChanged(object sender, EventArgs e) {
            UpdateUI();
        }
        private void Email_TextChanged(object sender, EventArgs e) {
            UpdateUI();
        }

        private void Registreren_Click(object sender, EventArgs e) {
            // Opens the registration address from settings with the system's default handler.
            var url = Registratie.Default.RegistratieUrl;
            System.Diagnostics.Process.Start(url);
        }
    }
}
