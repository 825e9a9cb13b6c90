using DorlaLor.SoftwareLicenseService;
using System;
using System.Linq;
using System.Windows.Forms;
using System.Diagnostics;

namespace DorlaLor
{
    /// <summary>
    /// Client-side access to the license web service for one product. The stored credentials are
    /// reloaded on every GetLoginPW call, so _login and _password hold whatever was stored last.
    /// </summary>
    public class ClientLogic
    {
        private string _login, _password;
        public bool BackOfficeApproved { get; private set; }
        
     
        private string _product;

        /// <summary>
        /// Geeft aan of er nu een gebruiker bekend is.
        /// Belangrijk voor het tonen van bepaalde schermen.
        /// </summary>
        public bool LoggedIn { get; private set; }

        /// <summary>
        /// Huidige gebruiker
        /// </summary>
        public CustomerData currentCustomer { get; private set; }

        /// <summary>
        /// Wordt gebruikt voor het opvragen van een server
        /// melding indien er problemen zijn met de
        /// overeenkomst de gebruiker heeft.
        /// </summary>
        public string WSMessage { get; private set; }

   
        /// <summary>
        /// Constructing this already contacts the service through GetLoginPW. Unless silent is
        /// true, that call may show the login dialog. WSMessage keeps the server or connection
        /// message from this first attempt, or an empty string.
        /// </summary>
        public ClientLogic(String product, bool silent = false)
        {
            this.LoggedIn = false;
            // Starts as true. Only SyncWithServer lowers it, when the server license carries no
            // approval value or false.
            BackOfficeApproved = true;
            this._product = product; 
            this.WSMessage = GetLoginPW(product, silent);
        }

        public bool IsKlantBekend()
        {
            return false;
        }
     

        /// <summary>
        /// Functie om een licentie aan te vragen, 
        /// roept de login functie aan indien er
        /// nog geen authenticatiegegevens aanwezig zijn
        /// </summary>
        /// <param name="IsTrial"></param>
        /// <returns>false indien iets mis is</returns>
        public bool CreateLicenseRequest(bool IsTrial = false)
        {
            string message = ""; //bericht
            bool isaanwezig = false; //is de gevraagde licentie al aanwezig?
            try
            {
                SoftwareLicenseServiceClient client;
                CustomerData cust;
                BepaalKlantData(_product,out client, out cust);

                // The host ID combines this PC's hardware values with the IP address the service
                // reports for this client, so the request is tied to this machine.
                String encryptedHostId = HardwareGegevens.GetEncryptedHostID(client.MYIP());
                string licenseResult;

                if (String.IsNullOrEmpty(message))
                {
                    if (IsTrial)
                    {
                        isaanwezig = client.RequestTrial(out message, out licenseResult, cust, _product, encryptedHostId);
                    }
                    else
                    {
                        isaanwezig = client.RequestPermanentLicense(out message, out licenseResult, false, cust, _product, encryptedHostId);
                    }

                    //  message geeft aan dat de licentie nog niet aanwezig is, bijvoorbeeld omdat
                    //  uw licentie nog niet is verleend door de eigen systeembeheerder of omdat
                    //  die reeds in gebruik is. Gebruik het veld message om deze info terug te geven
                    //  aan de gebruiker
                    if (!string.IsNullOrEmpty(message))
                    {
                         MessageBox.Show(string.Format(Meldingen.ServerMelding, message));
                        return false;
                    }
                    //  licentie is aanwezig. Vraag eerst de status van de licentie op uit de databank
                    //  hierin bepaal je of de licentie aangemaakt is, gedesactiveerd is, niet meer geldig is
                  
                    CustomerLicense cl;
                    // The license is read back for this host. When one exists, the local domain,
                    // user and machine names are sent to the server with it.
                    client.SynchronizeLicense(out message,out cl, cust, _product, encryptedHostId);
                    if (cl != null)
                    {
                        //stuur melding richting server
                        cl.UserDomainName = Environment.UserDomainName;
                        cl.UserName = Environment.UserName;
                        cl.PCName = Environment.MachineName;
                        client.UpdateCustomerLicense(cl);
                    }
                }

            }
            catch (Exception ex)
            {
                // Any failure, including no connection, is shown to the user. The method then
                // returns isaanwezig as set so far, which is false if the request call itself
                // threw.
                System.Windows.Forms.MessageBox.Show("Kunt u een screenshot maken van deze foutmelding en mailen naar support@licentieservice.example? " + (ex.InnerException != null ? ex.InnerException.Message : "") + ", " + ex.Message );
            }

            return isaanwezig;
        }

        /// <summary>
        /// deze functie wordt gebruikt om de licentie op deze PC te activeren of te deactiveren
        /// </summary>
        /// <param name="product">Om welke product gaat het hierbij?</param>
        /// <param name="Message">Foutboodschap</param>
        /// <param name="deactivated">licentie is nu geactiveerd of gedeactiveerd</param>
        /// <returns></returns>
        public bool EnableOrDisableLicense(String product, bool disable, out String Message, out bool deactivated)
        {
            bool Ret = true;
            Message = "";
            // Stays the opposite of disable when no license comes back or the call fails. Only
            // lic.Disabled overwrites it.
            deactivated = !disable;
            try
            {
                Message = "";
                var licensechecker = new CheckLicense(); // controleer de licentie

                // Reloads the stored credentials and may show the login form before the server is
                // contacted.
                GetLoginPW(product, false);
                // als je nog geen login gegevens hebt; toon formulier
                SoftwareLicenseServiceClient client;
                CustomerData cust;
                Message = BepaalKlantData(product,out client, out cust);
                if (cust != null)
                {
                    //er zijn nog licenties te activeren, eerst deze activeren.
                    var lic = ActivateLicenseIfNeeded(product, ref Message, licensechecker, ref Ret, client, cust);

                    if (lic == null) //als er geen licenties te activeren waren, ga dan door met datgene waar je gekomen bent, namelijk het synchroniseren met de server.
                    {
                        var licKey = client.DisableEnableLicense(out Message, out lic, cust.Email, product, HardwareGegevens.GetEncryptedHostID(client.MYIP()),disable);
                        // The key is saved even when lic is null, and an empty decryptor is stored
                        // with it in that case.
                        SaveLicense(licKey, product, lic != null ? lic.Decryptor : "");
                        if (lic != null)
                        {
                            if (lic.Disabled == false)
                            {
                                //stuur melding richting server
                                lic.UserDomainName = Environment.UserDomainName;
                                lic.UserName = Environment.UserName;
                                lic.PCName = Environment.MachineName;
                                client.UpdateCustomerLicense(lic);

                                Ret = licensechecker.LocalStoredLicenseCheck(product, out Message);
                            }
                            else
                                Ret = false;
                            deactivated = lic.Disabled;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Ret keeps its earlier value here, which is true unless an activation check
                // changed it. Only Message carries the error.
                Message = "Geen verbinding met de server mogelijk :" + e.Message;
            }
            return Ret;
        }

        /// <summary>
        /// Deze methode wordt gebruikt om te kijken
        /// of er updates zijn voor de licentie
        /// </summary>
        /// <param name="product"></param>
        /// <param name="Message"></param>
        /// <param name="Deactivated"></param>
        /// <returns></returns>
        public bool SyncWithServer(String product, out String Message, out bool Deactivated)
        {
            var licensechecker = new CheckLicense();// controleer de licentie

            bool Ret = false;
            // Loads silently. BepaalKlantData below runs with silent left at false, so a server
            // message can still bring up the login dialog.
            GetLoginPW(product, true);
            Message = "";
            Deactivated = false;
            // als je nog geen login gegevens hebt; geen conact opnemen
            if (!String.IsNullOrEmpty(_login) && !String.IsNullOrEmpty(_password))
            {
                try
                {
                    SoftwareLicenseServiceClient client;
                    CustomerData cust;
                    Message = BepaalKlantData(product,out client, out cust);
                    if (cust != null)
                    {
                        var lic = ActivateLicenseIfNeeded(product, ref Message, licensechecker, ref Ret, client, cust);

                        if (lic == null) //als er geen licenties te activeren waren, ga dan door met datgene waar je gekomen bent, namelijk het synchroniseren met de server.
                        {
                            var licKey = client.SynchronizeLicense(out Message, out lic, cust, product, HardwareGegevens.GetEncryptedHostID(client.MYIP()));
                            if (lic != null)
                            {
                                SaveLicense(licKey, product, lic != null ? lic.Decryptor : "");
                                // A missing approval value counts as not approved.
                                BackOfficeApproved = lic.BackOfficeApproved.HasValue ? lic.BackOfficeApproved.Value : false;
                                if (lic != null && (!String.IsNullOrEmpty(licKey)))
                                {
                                    // The local check only runs when a non-empty key came back.
                                    // Otherwise Ret stays false.
                                    Ret = licensechecker.LocalStoredLicenseCheck(product, out Message);
                                }
                                Deactivated = lic.Disabled;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    MessageBox.Show(string.Format("exc: {0}{1}", e.StackTrace, product), "SyncWithServer", MessageBoxButtons.OK);
                }
            }
            return Ret;
        }

        /// <summary>
        /// Picks the first license for the product that has any back-office verdict and no
        /// Activated value. Because HasValue is tested, a rejected verdict qualifies too. Message
        /// and ret end up holding the result of the local check, not the activation call. Callers
        /// skip their own server call when a license is returned.
        /// </summary>
        private static CustomerLicense ActivateLicenseIfNeeded(string product, ref string Message, CheckLicense licensechecker
           , ref bool ret, SoftwareLicenseServiceClient client, CustomerData cust)
        {
            //zoek eerste door backoffice beoordeelde licentie voor het gevraagde product die nog niet geactiveerd is
            var lic = (from c in cust.Licenses
                       where c.Product == product //je zoekt een licentie voor het gevraagde product
                        && (c.BackOfficeApproved.HasValue && c.Activated == null) //deze moet door backoffice beoordeeld zijn en nog niet geactiveerd zijn
                       select c).FirstOrDefault();
            if (lic != null)
            {
                SaveLicense(client.ActivateLicense(out Message, lic.ActivationKey), product, lic != null ? lic.Decryptor : "");
                ret = licensechecker.LocalStoredLicenseCheck(product, out Message);
            }
            return lic;
        }

        /// <summary>
        /// Deze functie leest de op deze PC opgeslagen inloggegevens
        /// (_login en _password) en haalt daarmee de klantgegevens op van de server.
        /// Indien er nog geen inloggegevens zijn, wordt het inlogformulier getoond,
        /// tenzij silent is opgegeven.
        /// </summary>
        /// <returns>melding van de server, of een lege string</returns>
        public string GetLoginPW(String product, bool silent)
        {
            _login = StorageHelper.LoadData(StorageSetting.li, "");
            _password = StorageHelper.LoadData(StorageSetting.pw, "");

            SoftwareLicenseServiceClient client;
            CustomerData cust;
            string Message = BepaalKlantData(product,out client, out cust, silent);
            // A null customer means the connection failed, so nothing else is done.
            if (cust == null)
            {
                return Message;
            }
            // LoggedIn is set only when the server returned a customer with an email address.
            if (!String.IsNullOrEmpty(cust.Email))
            {
                currentCustomer = cust;
                LoggedIn = true;
            }

            // kijken of je nog login en password hebt. Indien niet dan het login formulier tonen
            if (String.IsNullOrEmpty(_login) || String.IsNullOrEmpty(_password))
            {
                if (!silent)
                {
                    var login = new GraceTimeLogin(product);

                    if (login.ShowDialog() == DialogResult.OK)
                    {
                        cust = login.CurrentCustomer;
                        _login = StorageHelper.LoadData(StorageSetting.li, product);
                        _password = StorageHelper.LoadData(StorageSetting.pw, product);
                        currentCustomer = cust;
                        LoggedIn = true;
                    }
                }
            }

            // Returns an empty string whenever a customer object came back, even if the server
            // sent a message.
            return "";
        }

        /// <summary>
        /// Deze functie haalt de klantdata op via de webservice,
        /// Deze data wordt gebruikt om bij vervolgstappen gebruikt te worden,
        /// </summary>
        /// <returns>melding</returns>
        private string BepaalKlantData(String product, out SoftwareLicenseServiceClient client, out CustomerData cust, bool silent = false)
        {
            client = CreateServiceInstance.CreateInstance();
            string Message;
            try
            {
                cust = client.GetCustomer(out Message, _login, _password);
                if (!String.IsNullOrEmpty(Message) && !silent)
                {
                    var login = new GraceTimeLogin(product);

                    if (login.ShowDialog() == DialogResult.OK)
                    {
                        cust = login.CurrentCustomer;
                    }
                }
            }
            catch
            {
                // Any exception gives a null customer and this fixed message. Callers treat a null
                // customer as "do nothing".
                Message = @"Geen verbinding met de licentie server beschikbaar, de licentiegegevens kunnen niet worden gesynchroniseerd";
                cust = null;
            }
            return Message;
        }

        /// <summary>
        /// Deze schrijft het licentiesleutel weg
        /// </summary>
        /// <param name="licensekey"></param>
        private static void SaveLicense(String licensekey, String product, String decryptor)
        {
            SchrijfLicentie(licensekey, product, decryptor);
        }

        /// <summary>
        /// Hierdoor wordt de licentie lokaal opgeslagen
        /// </summary>
        /// <param name="licensekey"></param>
        private static void SchrijfLicentie(String licensekey, String product, String decryptor)
        {
            // Decryptor and key are both stored under the product name. The decryptor is written
            // first.
            StorageHelper.SaveData(StorageSetting.prk, product, decryptor);
            StorageHelper.SaveData(StorageSetting.lk, product, licensekey);
        }
    }
}
