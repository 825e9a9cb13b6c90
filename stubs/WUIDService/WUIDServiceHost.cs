// Stand-in for the WUID web service (WUIDService.svc) that DhShortWUID.ServiceWrapper calls over SOAP 1.1
// with transport security. It answers the four operations of the contract in 065's WUIDService/Reference.cs
// on https://127.0.0.1:PORT/WUIDService.svc with a self-signed certificate made at start (BouncyCastle).
// A long WUID gets a short code made from its SHA-1 hash; the host remembers the pairs it handed out and
// expands only those. The validation token is not checked.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Xml.Linq;
using Org.BouncyCastle.Asn1.X509;
using Org.BouncyCastle.Crypto;
using Org.BouncyCastle.Crypto.Generators;
using Org.BouncyCastle.Crypto.Operators;
using Org.BouncyCastle.Math;
using Org.BouncyCastle.Pkcs;
using Org.BouncyCastle.Security;
using Org.BouncyCastle.X509;

namespace WUIDService
{
    public class WUIDServiceHost : IDisposable
    {
        const string Ns = "https://services.wuid.nl/";
        static readonly XNamespace S = "http://schemas.xmlsoap.org/soap/envelope/";
        static readonly XNamespace A = "http://schemas.microsoft.com/2003/10/Serialization/Arrays";
        static readonly XNamespace D = "http://schemas.datacontract.org/2004/07/WUIDServices";

        readonly TcpListener Listener = new TcpListener(IPAddress.Loopback, 0);
        readonly ConcurrentDictionary<string, string> LangPerKort = new ConcurrentDictionary<string, string>();

        /// <summary>The self-signed certificate the host presents; a client trusts it by its thumbprint.</summary>
        public X509Certificate2 Certificaat { get; }
        public string Eindpunt { get; }
        /// <summary>Number of SOAP calls answered.</summary>
        public int AantalAanroepen;

        public WUIDServiceHost()
        {
            Certificaat = MaakCertificaat();
            Listener.Start();
            Eindpunt = "https://127.0.0.1:" + ((IPEndPoint)Listener.LocalEndpoint).Port + "/WUIDService.svc";
            new Thread(Accepteer) { IsBackground = true }.Start();
        }

        /// <summary>Lets this process trust the host's certificate (and what the system trusts).</summary>
        public void VertrouwCertificaat()
        {
            string duim = Certificaat.Thumbprint;
            ServicePointManager.ServerCertificateValidationCallback = (s, c, k, f) => f == SslPolicyErrors.None || (c != null && c.GetCertHashString() == duim);
        }

        public void Dispose() { Listener.Stop(); }

        static X509Certificate2 MaakCertificaat()
        {
            var random = new SecureRandom();
            var gen = new RsaKeyPairGenerator();
            gen.Init(new KeyGenerationParameters(random, 2048));
            AsymmetricCipherKeyPair paar = gen.GenerateKeyPair();
            var naam = new X509Name("CN=127.0.0.1");
            var cg = new X509V3CertificateGenerator();
            cg.SetSerialNumber(BigInteger.ProbablePrime(64, random));
            cg.SetIssuerDN(naam);
            cg.SetSubjectDN(naam);
            cg.SetNotBefore(DateTime.UtcNow.AddDays(-1));
            cg.SetNotAfter(DateTime.UtcNow.AddDays(7));
            cg.SetPublicKey(paar.Public);
            var cert = cg.Generate(new Asn1SignatureFactory("SHA256WITHRSA", paar.Private, random));
            var store = new Pkcs12StoreBuilder().Build();
            store.SetKeyEntry("wuid", new AsymmetricKeyEntry(paar.Private), new[] { new X509CertificateEntry(cert) });
            using (var ms = new MemoryStream())
            {
                store.Save(ms, "wuid".ToCharArray(), random);
                return new X509Certificate2(ms.ToArray(), "wuid", X509KeyStorageFlags.Exportable);
            }
        }

        void Accepteer()
        {
            try
            {
                while (true)
                {
                    TcpClient client = Listener.AcceptTcpClient();
                    new Thread(() => Bedien(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException) { }
            catch (ObjectDisposedException) { }
        }

        /// <summary>HTTP/1.1 over TLS, keep-alive: one SOAP request after another until the client closes.</summary>
        void Bedien(TcpClient client)
        {
            using (client)
            using (var ssl = new SslStream(client.GetStream()))
            {
                try
                {
                    ssl.AuthenticateAsServer(Certificaat, false, SslProtocols.Tls12, false);
                    while (true)
                    {
                        string regel = LeesRegel(ssl);
                        if (string.IsNullOrEmpty(regel)) return;
                        int lengte = 0;
                        bool verwachtContinue = false;
                        for (string h = LeesRegel(ssl); !string.IsNullOrEmpty(h); h = LeesRegel(ssl))
                        {
                            int dp = h.IndexOf(':');
                            string naam = h.Substring(0, dp).Trim().ToLowerInvariant(), waarde = h.Substring(dp + 1).Trim();
                            if (naam == "content-length") lengte = int.Parse(waarde);
                            if (naam == "expect" && waarde.Equals("100-continue", StringComparison.OrdinalIgnoreCase)) verwachtContinue = true;
                        }
                        if (verwachtContinue) Schrijf(ssl, Encoding.ASCII.GetBytes("HTTP/1.1 100 Continue\r\n\r\n"));
                        var body = new byte[lengte];
                        for (int n = 0; n < lengte;)
                        {
                            int r = ssl.Read(body, n, lengte - n);
                            if (r <= 0) return;
                            n += r;
                        }
                        string status = "200 OK";
                        byte[] antwoord;
                        try { antwoord = Encoding.UTF8.GetBytes(Beantwoord(XDocument.Parse(Encoding.UTF8.GetString(body))).ToString(SaveOptions.DisableFormatting)); }
                        catch (Exception e)
                        {
                            status = "500 Internal Server Error";
                            antwoord = Encoding.UTF8.GetBytes(new XElement(S + "Envelope", new XElement(S + "Body", new XElement(S + "Fault",
                                new XElement("faultcode", "s:Client"), new XElement("faultstring", e.Message)))).ToString(SaveOptions.DisableFormatting));
                        }
                        Interlocked.Increment(ref AantalAanroepen);
                        Schrijf(ssl, Encoding.ASCII.GetBytes("HTTP/1.1 " + status + "\r\nContent-Type: text/xml; charset=utf-8\r\nContent-Length: " + antwoord.Length + "\r\n\r\n"));
                        Schrijf(ssl, antwoord);
                    }
                }
                catch (IOException) { }
                catch (AuthenticationException) { }
            }
        }

        static void Schrijf(Stream s, byte[] b) { s.Write(b, 0, b.Length); s.Flush(); }

        static string LeesRegel(Stream s)
        {
            var sb = new StringBuilder();
            for (int b = s.ReadByte(); b >= 0; b = s.ReadByte())
            {
                if (b == '\n') return sb.ToString().TrimEnd('\r');
                sb.Append((char)b);
            }
            return sb.Length == 0 ? null : sb.ToString();
        }

        /// <summary>Body child: GeefShortWUID(s)(WUID, ValidatieToken) or GeefWUID(s)(ShortWUID(s), ValidatieToken).</summary>
        XElement Beantwoord(XDocument verzoek)
        {
            XElement operatie = verzoek.Root.Element(S + "Body").Elements().First();
            string naam = operatie.Name.LocalName;
            XElement invoer = operatie.Elements().First();
            XElement resultaat;
            switch (naam)
            {
                case "GeefShortWUID": resultaat = Kort(invoer.Value, "GeefShortWUIDResult"); break;
                case "GeefShortWUIDs": resultaat = new XElement(XName.Get("GeefShortWUIDsResult", Ns), invoer.Elements(A + "string").Select(w => Kort(w.Value, D + "shortenedWUID"))); break;
                case "GeefWUID": resultaat = Lang(invoer.Value, "GeefWUIDResult"); break;
                case "GeefWUIDs": resultaat = new XElement(XName.Get("GeefWUIDsResult", Ns), invoer.Elements(A + "string").Select(k => Lang(k.Value, D + "WUIDHelper"))); break;
                default: throw new InvalidOperationException("Onbekende operatie " + naam);
            }
            resultaat.Add(new XAttribute(XNamespace.Xmlns + "a", D));
            return new XElement(S + "Envelope", new XAttribute(XNamespace.Xmlns + "s", S),
                new XElement(S + "Body", new XElement(XName.Get(naam + "Response", Ns), resultaat)));
        }

        XElement Kort(string wuid, XName element)
        {
            if (string.IsNullOrEmpty(wuid))
                return Helper(element, "Geen WUID opgegeven", "ShortenedWUID", "");
            string kort;
            using (var sha = SHA1.Create())
                kort = string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(wuid)).Take(8).Select(b => b.ToString("x2")));
            LangPerKort[kort] = wuid;
            return Helper(element, "OK", "ShortenedWUID", kort);
        }

        XElement Lang(string kort, XName element)
        {
            return LangPerKort.TryGetValue(kort ?? "", out string wuid)
                ? Helper(element, "OK", "WUID", wuid)
                : Helper(element, "Onbekende ShortWUID: " + kort, "WUID", "");
        }

        static XElement Helper(XName element, string mededeling, string veld, string waarde)
        {
            if (element.Namespace == XNamespace.None) element = XName.Get(element.LocalName, Ns);
            return new XElement(element, new XElement(D + "Mededeling", mededeling), new XElement(D + veld, waarde));
        }
    }
}
