/*
 * Builds one SOAP client per endpoint address and caches it, so later calls for the same address
 * get the same client. Each new client gets a basic HTTP or HTTPS binding with text UTF-8
 * encoding, buffered transfer, fixed timeouts, large message limits and the current Windows user's
 * credentials.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.ServiceModel;
using System.Text;
using System.Xml.Serialization;
using DhBerichtenService;
using DhGeometrie;
using CYMELIA.WebServiceReference;

using WS = CYMELIA.WebServiceReference;

namespace CYMELIA.WebPlaatser
{
    public class WebService
    {
        /// <summary>
        /// The key is the exact address string. The dictionary is also the lock, so concurrent
        /// callers never build two clients for one address.
        /// </summary>
        private static Dictionary<string, WebServiceSoapClient> ms_Clients = new Dictionary<string, WebServiceSoapClient>();

        public static WebServiceSoapClient CreateInstance(string address, bool secureConnection)
        {
            lock (ms_Clients)
            {
                WebServiceSoapClient result = null;
                // A cached client is returned unchanged, whatever secureConnection says now.
                if (ms_Clients.TryGetValue(address, out result)) { return result; }

                System.Net.ServicePointManager.Expect100Continue = false;
                HttpBindingBase binding = null;

                // An address containing "https" in any case forces the secure binding.
                if (address.ToLower().Contains("https"))
                    secureConnection = true;

                if (secureConnection)
                {
                    binding = new BasicHttpsBinding();
                }
                else
                {
                    binding = new BasicHttpBinding();
                }

                binding.SendTimeout = TimeSpan.FromMinutes(1);
                binding.OpenTimeout = TimeSpan.FromMinutes(1);
                binding.CloseTimeout = TimeSpan.FromMinutes(1);
                binding.ReceiveTimeout = TimeSpan.FromMinutes(10); // ontvangen duurt langste omdat bericht downloaden lang duurt
                binding.AllowCookies = false;
                binding.BypassProxyOnLocal = false;
                binding.HostNameComparisonMode = HostNameComparisonMode.StrongWildcard;
                // MessageEncoding exists only on the concrete binding types, hence the cast in
                // each branch.
                if (secureConnection)
                    (binding as BasicHttpsBinding).MessageEncoding = WSMessageEncoding.Text;
                else
                    (binding as BasicHttpBinding).MessageEncoding = WSMessageEncoding.Text;
                binding.TextEncoding = System.Text.Encoding.UTF8;
                binding.TransferMode = TransferMode.Buffered;
                // 65536 * 10000 = 655,360,000 bytes. Both limits keep the same value, as buffered
                // transfer expects.
                binding.MaxReceivedMessageSize = 65536 * 10000; // heel ruim instellen
                binding.MaxBufferSize = 65536 * 10000; // heel ruim instellen
                binding.UseDefaultWebProxy = true;

                result = new WS.WebServiceSoapClient(binding, new EndpointAddress(address));
                result.ClientCredentials.Windows.ClientCredential = CredentialCache.DefaultNetworkCredentials;

                // Puts default network credentials on the process-wide default proxy, which the
                // binding uses through UseDefaultWebProxy.
                GetProxy();

                ms_Clients[address] = result;

                return result;
            } 
        }

        static IWebProxy GetProxy()
        {
            IWebProxy proxy = System.Net.WebRequest.DefaultWebProxy;
            proxy.Credentials = CredentialCache.DefaultNetworkCredentials;

            return proxy;
        }

    }
}
