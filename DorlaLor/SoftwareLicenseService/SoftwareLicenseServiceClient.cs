using System.Windows.Forms;
using DorlaLor.SoftwareLicenseService;
using System.Management;
using System.Net.NetworkInformation;
using System.Diagnostics;
using System.Security.Cryptography;
using System.ServiceModel;

namespace DorlaLor.SoftwareLicenseService {
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    public partial class SoftwareLicenseServiceClient : System.ServiceModel.ClientBase<ISoftwareLicenseService>, ISoftwareLicenseService {
        
        public SoftwareLicenseServiceClient() {
        }
        
        public SoftwareLicenseServiceClient(string endpointConfigurationName) : 
                base(endpointConfigurationName) {
        }
        
        public SoftwareLicenseServiceClient(string endpointConfigurationName, string remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public SoftwareLicenseServiceClient(string endpointConfigurationName, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(endpointConfigurationName, remoteAddress) {
        }
        
        public SoftwareLicenseServiceClient(System.ServiceModel.Channels.Binding binding, System.ServiceModel.EndpointAddress remoteAddress) : 
                base(binding, remoteAddress) {
        }

        public string AddCustomer(DorlaLor.SoftwareLicenseService.CustomerData dbCustomer) {
            return base.Channel.AddCustomer(dbCustomer);
        }

        public string UpdateCustomer(DorlaLor.SoftwareLicenseService.CustomerData dbCustomer) {
            return base.Channel.UpdateCustomer(dbCustomer);
        }

        public bool LoginCustomer(out string Message, out string customerGUID, out string customerID, bool OnlineBCB, DorlaLor.SoftwareLicenseService.CustomerData dcCustomer) {
            return base.Channel.LoginCustomer(out Message, out customerGUID, out customerID, OnlineBCB, dcCustomer);
        }

        public DorlaLor.SoftwareLicenseService.CustomerData GetCustomer(out string Message, string emailaddress, string password) {
            return base.Channel.GetCustomer(out Message, emailaddress, password);
        }
        
        public int TrialLength() {
            return base.Channel.TrialLength();
        }
        
        public bool RequestTrial(out string Message, out string customerGuid, DorlaLor.SoftwareLicenseService.CustomerData dcCustomer, string productName, string encryptedInfo) {
            return base.Channel.RequestTrial(out Message, out customerGuid, dcCustomer, productName, encryptedInfo);
        }
        
        public bool RequestPermanentLicense(out string message, out string customerGuid, bool gekochtviashop, DorlaLor.SoftwareLicenseService.CustomerData dcCustomer, string productName, string encryptedInfo) {
            return base.Channel.RequestPermanentLicense(out message, out customerGuid, gekochtviashop, dcCustomer, productName, encryptedInfo);
        }

        public string UpdateCustomerLicense(DorlaLor.SoftwareLicenseService.CustomerLicense licenseInfo) {
            return base.Channel.UpdateCustomerLicense(licenseInfo);
        }
        
        public string ActivateLicense(out string Message, string licenseKey) {
            return base.Channel.ActivateLicense(out Message, licenseKey);
        }
        
        public string SynchronizeLicense(out string message, out DorlaLor.SoftwareLicenseService.CustomerLicense Lic, DorlaLor.SoftwareLicenseService.CustomerData dcCustomer, string productName, string encryptedInfo) {
            return base.Channel.SynchronizeLicense(out message, out Lic, dcCustomer, productName, encryptedInfo);
        }
        
        public string ApproveLicense(int LicenseID) {
            return base.Channel.ApproveLicense(LicenseID);
        }
        
        public string DisableEnableLicense(out string message, out DorlaLor.SoftwareLicenseService.CustomerLicense olic, string emailaddress, string productName, string encryptedInfo, bool disable) {
            return base.Channel.DisableEnableLicense(out message, out olic, emailaddress, productName, encryptedInfo, disable);
        }
        
        public string TestDatabaseActive() {
            return base.Channel.TestDatabaseActive();
        }
        
        public string MYIP() {
            return base.Channel.MYIP();
        }
        
        public string SendBackOfficeMessage(bool BCSoftware, string mailTemplate, string subject, string body, string productName, string fromadr, string fromname, string toAdr, string AdminPW) {
            return base.Channel.SendBackOfficeMessage(BCSoftware, mailTemplate, subject, body, productName, fromadr, fromname, toAdr, AdminPW);
        }
        
        public string[] GetPossibleProducts(out string[] Names, string Soort) {
            return base.Channel.GetPossibleProducts(out Names, Soort);
        }
    }
}
