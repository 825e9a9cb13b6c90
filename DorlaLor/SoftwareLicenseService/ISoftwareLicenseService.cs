using System;
using System.ServiceModel;

namespace DorlaLor.SoftwareLicenseService
{
    [System.CodeDom.Compiler.GeneratedCodeAttribute("System.ServiceModel", "4.0.0.0")]
    [ServiceContract(ConfigurationName = "SoftwareLicenseService.ISoftwareLicenseService")]
    public interface ISoftwareLicenseService
    {
        /// <summary>
        /// Add a customer to the software license database. 
        /// </summary>
        /// <returns>String providing addcustomer message.</returns>
        [OperationContract(Action = "http://tempuri.org/ISoftwareLicenseService/AddCustomer", ReplyAction = "http://tempuri.org/ISoftwareLicenseService/AddCustomerResponse")]
        [return: MessageParameter(Name = "message")]
        String AddCustomer(CustomerData dbCustomer);

        /// <summary>
        /// Update a customer to the software license database. 
        /// </summary>
        [OperationContract(Action = "http://tempuri.org/ISoftwareLicenseService/UpdateCustomer", ReplyAction = "http://tempuri.org/ISoftwareLicenseService/UpdateCustomerResponse")]
        [return: MessageParameter(Name = "message")]
        String UpdateCustomer(CustomerData dbCustomer);
        
        [OperationContract(Action = "http://tempuri.org/ISoftwareLicenseService/LoginCustomer", ReplyAction = "http://tempuri.org/ISoftwareLicenseService/LoginCustomerResponse")]
        bool LoginCustomer(out string Message, out string customerGUID, out string customerID, bool OnlineBCB, CustomerData dcCustomer);

        [OperationContract(Action = "http://tempuri.org/ISoftwareLicenseService/GetCustomer", ReplyAction = "http://tempuri.org/ISoftwareLicenseService/GetCustomerResponse")]
        CustomerData GetCustomer(out string Message, string emailaddress, string password);
        
        [OperationContract(Action = "http://tempuri.org/ISoftwareLicenseService/TrialLength", ReplyAction = "http://tempuri.org/ISoftwareLicenseService/TrialLengthResponse")]
        int TrialLength();
        
        [OperationContract(Action = "http://tempuri.org/ISoftwareLicenseService/RequestTrial", ReplyAction = "http://tempuri.org/ISoftwareLicenseService/RequestTrialResponse")]
        bool RequestTrial(out string Message, out string customerGuid, CustomerData dcCustomer, string productName, string encryptedInfo);
         
        [OperationContract(Action = "http://tempuri.org/ISoftwareLicenseService/RequestPermanentLicense", ReplyAction = "http://tempuri.org/ISoftwareLicenseService/RequestPermanentLicenseResponse")]
        bool RequestPermanentLicense(out string message, out string customerGuid, bool gekochtviashop, CustomerData dcCustomer, string productName, string encryptedInfo);
       
        [OperationContract(Action = "http://tempuri.org/ISoftwareLicenseService/UpdateCustomerLicense", ReplyAction = "http://tempuri.org/ISoftwareLicenseService/UpdateCustomerLicenseResponse")]
        String UpdateCustomerLicense(CustomerLicense licenseInfo);

        [OperationContract(Action = "http://tempuri.org/ISoftwareLicenseService/ActivateLicense", ReplyAction = "http://tempuri.org/ISoftwareLicenseService/ActivateLicenseResponse")]
        string ActivateLicense(out string Message, string licenseKey);
          
        [OperationContract(Action = "http://tempuri.org/ISoftwareLicenseService/SynchronizeLicense", ReplyAction = "http://tempuri.org/ISoftwareLicenseService/SynchronizeLicenseResponse")]
        string SynchronizeLicense(out string message, out CustomerLicense Lic, CustomerData dcCustomer, string productName, string encryptedInfo);
        
        [OperationContract(Action = "http://tempuri.org/ISoftwareLicenseService/ApproveLicense", ReplyAction = "http://tempuri.org/ISoftwareLicenseService/ApproveLicenseResponse")]
        [return: MessageParameter(Name = "Message")]
        String ApproveLicense(int LicenseID);
         
        [OperationContract(Action = "http://tempuri.org/ISoftwareLicenseService/DisableEnableLicense", ReplyAction = "http://tempuri.org/ISoftwareLicenseService/DisableEnableLicenseResponse")]
        string DisableEnableLicense(out string message, out CustomerLicense olic, string emailaddress,  string productName, string encryptedInfo, bool disable);
        
        [OperationContract(Action = "http://tempuri.org/ISoftwareLicenseService/TestDatabaseActive", ReplyAction = "http://tempuri.org/ISoftwareLicenseService/TestDatabaseActiveResponse")]
        string TestDatabaseActive();
        
        [OperationContract(Action = "http://tempuri.org/ISoftwareLicenseService/MYIP", ReplyAction = "http://tempuri.org/ISoftwareLicenseService/MYIPResponse")]
        String MYIP();

        [OperationContract(Action = "http://tempuri.org/ISoftwareLicenseService/SendBackOfficeMessage", ReplyAction = "http://tempuri.org/ISoftwareLicenseService/SendBackOfficeMessageResponse")]
        string SendBackOfficeMessage(bool BCSoftware, string mailTemplate, string subject, string body, string productName, string fromadr, string fromname, string toAdr, string AdminPW);

        [OperationContract(Action = "http://tempuri.org/ISoftwareLicenseService/GetPossibleProducts", ReplyAction = "http://tempuri.org/ISoftwareLicenseService/GetPossibleProductsResponse")]
        [return: MessageParameter(Name = "keys")]
        string[] GetPossibleProducts(out string[] Names, string Soort);
    }
}
