/*
 * Picks the proxy for an outgoing web request from the "proxyDetectie" app setting: the system
 * proxy, the caller's own default, no proxy, or the default web proxy carrying the current user's
 * network credentials.
 */
using System.Net;
using System.Configuration;

namespace CYMELIA.WebPlaatser
{
    public class Proxy
    {
        public static IWebProxy GeefProxy(IWebProxy defaultProxy)
        {
            string proxySetting = ConfigurationManager.AppSettings["proxyDetectie"];

            if (proxySetting == "systemWebProxy")
            {
                return WebRequest.GetSystemWebProxy();
            }

            if (proxySetting == "default")
            {
                return defaultProxy;
            }

            if (proxySetting == "uit")
            {
                return null;
            }

            // Any other value, including a missing setting, ends up here.
            IWebProxy authProxy = WebRequest.DefaultWebProxy;
            authProxy.Credentials = CredentialCache.DefaultNetworkCredentials;

            return authProxy;
        }
    }
}
