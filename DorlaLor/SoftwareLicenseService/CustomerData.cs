using System;
using System.Linq;
using System.Runtime.Serialization;

namespace DorlaLor.SoftwareLicenseService
{
    /// <summary>
    /// Klantgegevens zoals de licentieservice ze uitwisselt, met de licenties van de klant.
    /// </summary>
    [DataContract(Name = "CustomerData", Namespace = "http://schemas.datacontract.org/2004/07/SoftwareLicenseService")]
    public class CustomerData
    {
        [DataMember] public string Email { get; set; }
        [DataMember] public string Password { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public string CustomerCompanyName { get; set; }
        [DataMember] public string Address { get; set; }
        [DataMember] public string ZipCode { get; set; }
        [DataMember] public string City { get; set; }
        [DataMember] public string Telephone { get; set; }
        [DataMember] public CustomerLicense[] Licenses { get; set; } = new CustomerLicense[0];

        /// <summary>
        /// Een licentie wacht op de backoffice zolang die er nog geen oordeel over gaf.
        /// </summary>
        public bool HasLicenseWaitingForBackOfficeApproval
        {
            get { return Licenses != null && Licenses.Any(l => !l.BackOfficeApproved.HasValue); }
        }
    }

    /// <summary>
    /// Eén licentie van een klant voor een product, met de sleutels voor activatie en ontsleuteling.
    /// </summary>
    [DataContract(Name = "CustomerLicense", Namespace = "http://schemas.datacontract.org/2004/07/SoftwareLicenseService")]
    public class CustomerLicense
    {
        [DataMember] public string Product { get; set; }
        [DataMember] public string Name { get; set; }
        [DataMember] public DateTime? Requested { get; set; }
        [DataMember] public DateTime? ValidUntil { get; set; }
        [DataMember] public string ActivationKey { get; set; }
        [DataMember] public string Decryptor { get; set; }
        [DataMember] public bool? IsTrial { get; set; }
        [DataMember] public bool? BackOfficeApproved { get; set; }
        [DataMember] public DateTime? Activated { get; set; }
        [DataMember] public bool Disabled { get; set; }
        [DataMember] public string UserDomainName { get; set; }
        [DataMember] public string UserName { get; set; }
        [DataMember] public string PCName { get; set; }
    }
}
