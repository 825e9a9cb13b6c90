// Stand-in for the software licence server (SoftwareLicenseService) that DorlaLor's WCF client
// (ISoftwareLicenseService, SOAP 1.1 on http) calls. It listens on http://127.0.0.1:PORT/ and refuses
// every request: no customer is known, no login, trial, licence, activation or synchronisation is
// granted, the trial length is 0 days and no products are offered; each answer carries the reason.
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Xml.Linq;

namespace LicenseService
{
    public class LicentieServer : IDisposable
    {
        public const string Reden = "De licentieserver weigert: geen klant of licentie bekend";
        static readonly XNamespace S = "http://schemas.xmlsoap.org/soap/envelope/";
        static readonly XNamespace T = "http://tempuri.org/";
        static readonly XNamespace I = "http://www.w3.org/2001/XMLSchema-instance";
        static readonly XNamespace A = "http://schemas.microsoft.com/2003/10/Serialization/Arrays";
        readonly HttpListener Luisteraar = new HttpListener();

        public string Eindpunt { get; }
        public int AantalAanroepen;

        public LicentieServer()
        {
            var vrij = new TcpListener(IPAddress.Loopback, 0);
            vrij.Start();
            int poort = ((IPEndPoint)vrij.LocalEndpoint).Port;
            vrij.Stop();
            Eindpunt = "http://127.0.0.1:" + poort + "/SoftwareLicenseService/Service.svc";
            Luisteraar.Prefixes.Add("http://127.0.0.1:" + poort + "/");
            Luisteraar.Start();
            new Thread(Luister) { IsBackground = true }.Start();
        }

        void Luister()
        {
            while (Luisteraar.IsListening)
            {
                HttpListenerContext c;
                try { c = Luisteraar.GetContext(); } catch (Exception) { return; }
                Interlocked.Increment(ref AantalAanroepen);
                // Only the SOAPAction header picks the answer, and the request body is never read,
                // whereas a WCF service binds the body to the operation's parameters.
                string actie = (c.Request.Headers["SOAPAction"] ?? "").Trim('"');
                byte[] antwoord = System.Text.Encoding.UTF8.GetBytes(Antwoord(actie.Substring(actie.LastIndexOf('/') + 1), c.Request.RemoteEndPoint.Address.ToString()).ToString(SaveOptions.DisableFormatting));
                c.Response.ContentType = "text/xml; charset=utf-8";
                c.Response.KeepAlive = false;
                c.Response.ContentLength64 = antwoord.Length;
                c.Response.OutputStream.Write(antwoord, 0, antwoord.Length);
                c.Response.Close();
            }
        }

        static XElement Niets(string naam) => new XElement(T + naam, new XAttribute(I + "nil", true));
        static XElement Leeg(string naam) => new XElement(T + naam, new XAttribute(XNamespace.Xmlns + "a", A));

        static XDocument Antwoord(string operatie, string ip)
        {
            object[] delen;
            switch (operatie)
            {
                case "GetCustomer": delen = new object[] { Niets("GetCustomerResult"), new XElement(T + "Message", Reden) }; break;
                case "LoginCustomer": delen = new object[] { new XElement(T + "LoginCustomerResult", false), new XElement(T + "Message", Reden), Niets("customerGUID"), Niets("customerID") }; break;
                case "TrialLength": delen = new object[] { new XElement(T + "TrialLengthResult", 0) }; break;
                case "RequestTrial":
                case "RequestPermanentLicense": delen = new object[] { new XElement(T + operatie + "Result", false), new XElement(T + (operatie == "RequestTrial" ? "Message" : "message"), Reden), Niets("customerGuid") }; break;
                case "ActivateLicense": delen = new object[] { new XElement(T + "ActivateLicenseResult", ""), new XElement(T + "Message", Reden) }; break;
                case "SynchronizeLicense": delen = new object[] { new XElement(T + "SynchronizeLicenseResult", ""), new XElement(T + "message", Reden), Niets("Lic") }; break;
                case "DisableEnableLicense": delen = new object[] { new XElement(T + "DisableEnableLicenseResult", ""), new XElement(T + "message", Reden), Niets("olic") }; break;
                case "MYIP": delen = new object[] { new XElement(T + "MYIPResult", ip) }; break;
                case "GetPossibleProducts": delen = new object[] { Leeg("keys"), Leeg("Names") }; break;
                case "AddCustomer":
                case "UpdateCustomer": delen = new object[] { new XElement(T + "message", Reden) }; break;
                case "ApproveLicense": delen = new object[] { new XElement(T + "Message", Reden) }; break;
                default: delen = new object[] { new XElement(T + operatie + "Result", Reden) }; break;
            }
            return new XDocument(new XElement(S + "Envelope", new XAttribute(XNamespace.Xmlns + "s", S), new XElement(S + "Body",
                new XElement(T + operatie + "Response", new XAttribute("xmlns", T.NamespaceName), new XAttribute(XNamespace.Xmlns + "i", I), delen))));
        }

        public void Dispose() { Luisteraar.Stop(); Luisteraar.Close(); }
    }
}
