using System;
using System.ServiceModel;
using DorlaLor.SoftwareLicenseService;

namespace DorlaLor
{
    /// <summary>
    /// Maakt de client voor de licentieservice op het adres uit de instelling WCFUrl
    /// (Registratie); https krijgt transportbeveiliging.
    /// </summary>
    public static class CreateServiceInstance
    {
        public static SoftwareLicenseServiceClient CreateInstance()
        {
            var adres = new Uri(Registratie.Default.WCFUrl);
            var binding = new BasicHttpBinding(adres.Scheme == Uri.UriSchemeHttps ? BasicHttpSecurityMode.Transport : BasicHttpSecurityMode.None);
            binding.MaxReceivedMessageSize = 1 << 20;
            return new SoftwareLicenseServiceClient(binding, new EndpointAddress(adres));
        }
    }
}
