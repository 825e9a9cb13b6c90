using System;
using System.IO;
using System.IO.Pipes;
using System.Net;
using CYMELIA.WebServiceReference;
using DhBerichtenService;
using DorviNo;
using DhGeometrie;
using System.Windows.Forms;
using System.Collections.Specialized;
using System.Text.RegularExpressions;

namespace CYMELIA.WebPlaatser
{
    public class Communicatie
    {
        #region CONSTS

        /// <summary>
        /// Het magische woord dat de named pipes communicatie via de CAD protocol handler mogelijk maakt
        /// </summary>
        public static readonly string NamedPipeMagicMarker = "BeltedorProtocolHandler";

        /// <summary>
        /// Het magische woord dat de named pipes communicatie via de CAD protocol handler van de plugin mogelijk maakt
        /// </summary>
        public static readonly string NamedPipeMagicMarkerBELNELOR = "BeltedorProtocolHandlerBELNELOR";

        /// <summary>
        /// Versienummer van het communicatie protocol, moet gelijk zijn aan dat van de server
        /// </summary>
        public static readonly int ProtocolVersieNummer = 7;
        #endregion

        #region STATICS
        //locatie van de berichten server
        private static string ms_BerichtenServer = null;


        //wanneer webservice calls worden gedaan op https
        private static bool mb_SecureConnection = false;

        /// <summary>
        /// berichten server waar naar toe gecommuniceerd wordt
        /// wordt gezet in de methodes "BepaalUriComponenten" en "BepaalUriComponentenSecure" met de regel
        /// ZetBerichtenServerLokatie(baseUri);
        /// </summary>
        /// <returns></returns>
        public static string GeefBerichtenServer()
        {
            return ms_BerichtenServer;
        }

        /// <summary>
        /// true als er communicatie wordt gedaan via SSL
        /// </summary>
        /// <returns></returns>
        public static bool IsConnectieSecure()
        {
            return mb_SecureConnection;
        }

        /// <summary>
        /// Maak de base URL en de querystring onderdelen.
        /// Return constructie maakt aan dat deze methode niet-thread safe is.
        /// </summary>
        /// <param name="argument">De volledige url zoals zojuist in de browser getypt </param>
        /// <param name="baseUri">Het onderdeel tot aan het eerste vraagteken in de url en zonder request paramters</param>
        /// <param name="querystring">Het onderdeel na het eerste vraagteken in de url</param>
        public static void BepaalUriComponenten(string argument, out string baseUri, out string querystring)
        {
            Uri uri = new Uri(argument);
            baseUri = "http://" + uri.Authority + uri.LocalPath;
            querystring = uri.Query;

            mb_SecureConnection = false;
        }

        /// <summary>
        /// Maak de base URL en de querystring onderdelen afkomstig van https
        /// Return constructie maakt aan dat deze methode niet-thread safe is.
        /// </summary>
        /// <param name="argument">De volledige url zoals zojuist in de browser getypt </param>
        /// <param name="baseUri">Het onderdeel tot aan het eerste vraagteken in de url en zonder request paramters</param>
        /// <param name="querystring">Het onderdeel na het eerste vraagteken in de url</param>
        public static void BepaalUriComponentenSecure(string argument, out string baseUri, out string querystring)
        {
            Uri uri = new Uri(argument);
            baseUri = "https://" + uri.Authority + uri.LocalPath;
            querystring = uri.Query;

            mb_SecureConnection = true;
        }

        /// <summary>
        /// stel de berichten server ip in zodat de verschillende webservice functies weten naar waar met de HUURPUNTEN server moeten verbinden
        /// </summary>
        /// <param name="baseUri"></param>
        public static void ZetBerichtenServerLokatie(string baseUri)
        {
            ms_BerichtenServer = baseUri + "WebService.asmx";
        }


        /// <summary>
        /// Haal het bericht of de geometrie op bij de server, ontcijfer het correct naar het CAD formaat
        /// en stuur het naar het CAD pakket
        /// </summary>
        /// <param name="argument"></param>
        public static void HaalBerichtOpEnStuurNaarCAD(string argument, Action versieCheckFaal)
        {
            try
            {
                string baseUri;
                string querystring;

                int serverProtocolVersion = 0;
                // eerst proberen we de https:
                BepaalUriComponentenSecure(argument, out baseUri, out querystring);

                // we kunnen nu eindelijk gaan communiceren
                ZetBerichtenServerLokatie(baseUri);
                WebServiceSoapClient fClient = WebService.CreateInstance(GeefBerichtenServer(), true);

                // De versie check
                try
                {
                    serverProtocolVersion = fClient.GeefVersienNummerPlaatser();
                }
                catch (Exception)
                {
                    // alleen een http link proberen we dan gewoon met http; anders geen onversleutelde terugval
                    if (new Uri(argument).Scheme != Uri.UriSchemeHttp)
                        throw;
                    BepaalUriComponenten(argument, out baseUri, out querystring);

                    // we kunnen nu eindelijk gaan communiceren
                    ZetBerichtenServerLokatie(baseUri);
                    fClient = WebService.CreateInstance(GeefBerichtenServer(), false);

                    // De versie check
                    serverProtocolVersion = fClient.GeefVersienNummerPlaatser();
                }

                int fLocalProtocolVersion = Communicatie.ProtocolVersieNummer;
                if (serverProtocolVersion == fLocalProtocolVersion)
                {

                    // De haal het bericht op
                    string fBerichtenNaam = ParseQueryString(querystring).Get("plMsg");
                    string fUrl = baseUri + fBerichtenNaam;

                    DhBericht fBericht = null;

                    if (fBerichtenNaam.EndsWith(".dhg"))
                    {
                        DhDbLog.LogTrace("CYMELIA_WEBPLAATS_HAALBERICHTNAARCAD2", DhDbLogSeverity.Normal, "Ophalen van geometrie: " + fUrl);

                        // Download de file
                        // Gebruik proxy support
                        HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(fUrl);
                        request.Proxy = Proxy.GeefProxy(request.Proxy);

                        Stream fResponseStream = request.GetResponse().GetResponseStream();
                        MemoryStream fMS = Converteer.ReadStreamToMemoryStream(fResponseStream);
                        fResponseStream.Close();
                        BinaryReader fBR = new BinaryReader(fMS);

                        // En ontcijfer het bericht
                        {
                            DhGeGeometrie geometrie = new DhGeGeometrie();
                            geometrie.Read(fBR);

                            // Maak een plaats bericht aan dat de geometrie kan plaatsen
                            DhBerichtPlaatsingNaarRevit plaatsBericht = new DhBerichtPlaatsingNaarRevit();
                            plaatsBericht.PlaatsDirect = true;

                            // Maak het inhoud element aan
                            DhGeInhoud inhoud = new DhGeInhoud();
                            inhoud.Container = geometrie;
                            plaatsBericht.Inhoud = inhoud;
                            fBericht = plaatsBericht;
                        }

                        fMS.Close();
                        DhDbLog.LogTrace("CYMELIA_WEBPLAATS_HAALBERICHTNAARCAD3", DhDbLogSeverity.Normal, "Geometrie bericht ontcijert");
                    }
                    else
                    {
                        // Het is geen geometrie bestand, dus laden we het plaatsbericht
                        DhDbLog.LogTrace("CYMELIA_WEBPLAATS_HAALBERICHTNAARCAD4", DhDbLogSeverity.Normal, "Ophalen van plaatsbericht: " + fUrl);

                        // Download de file
                        // Gebruik proxy support
                        HttpWebRequest request = (HttpWebRequest)HttpWebRequest.Create(fUrl);
                        request.Proxy = Proxy.GeefProxy(request.Proxy);

                        Stream fResponseStream = request.GetResponse().GetResponseStream();
                        MemoryStream fMS = Converteer.ReadStreamToMemoryStream(fResponseStream);
                        fResponseStream.Close();

                        DhDbLog.LogTrace("CYMELIA_WEBPLAATS_HAALBERICHTNAARCAD5", DhDbLogSeverity.Normal, "Plaatsbericht opgehaald (" + fMS.Length + " bytes)");

                        // En ontcijfer het bericht
                        BinaryReader fBR = new BinaryReader(fMS);
                        fBericht = DhBericht.LeesDitBerichtViaReader(fBR);

                        DhDbLog.LogTrace("CYMELIA_WEBPLAATS_HAALBERICHTNAARCAD6", DhDbLogSeverity.Normal, "Bericht ontcijfert");

                        fMS.Close();
                    }

                    // Stuur het bericht naar het CAD pakket
                    fBericht.Verstuur();

                    DhDbLog.LogTrace("CYMELIA_WEBPLAATS_HAALBERICHTNAARCAD7", DhDbLogSeverity.Normal, "Plaatsbericht verstuurd naar CAD pakket");
                }
                else
                {
                    string fErrorMsg = string.Format("De versie van de BELNELOR/Plugin ({0}) is niet gelijk aan online ({1})", fLocalProtocolVersion, serverProtocolVersion);
                    DhDbLog.LogTrace("CYMELIA_WEBPLAATS_HAALBERICHTNAARCAD1", DhDbLogSeverity.Minimal, fErrorMsg);
                    versieCheckFaal();
                }
            }
            catch (Exception ex)
            {
                DhDbLog.LogError("CYMELIA_WEBPLAATS_HAALBERICHTNAARCAD8", DhDbLogSeverity.Minimal, "Probleem bij doorsturen: " + ex.Message.Replace(Environment.NewLine, ""));
                MessageBox.Show("Doorsturen van CAD mislukt: " + ex.Message);
            }
        }

        /// <summary>
        /// Blokkeert op de Named pipe input. Bij binnenkomst van een commando wordt HaalBerichtOpEnStuurNaarCAD aangeroepen
        /// </summary>
        public static void HandelBerichtenAf(NamedPipeServerStream server, Action versieCheckFaal)
        {
            using (StreamReader reader = new StreamReader(server))
            {
                while (true)
                {
                    try
                    {
                        server.WaitForConnection();

                        // read the whole message in from the client
                        String command = reader.ReadLine();

                        DhDbLog.LogTrace("CYMELIA_WEBPLAATS_HANDELBERICHTAF1", DhDbLogSeverity.Normal, "Commando binnengehaald van de client: " + command);

                        if (command != null)
                        {
                            Communicatie.HaalBerichtOpEnStuurNaarCAD(command, versieCheckFaal);
                        }
                    }
                    catch (Exception ex)
                    {
                        DhDbLog.LogError("CYMELIA_WEBPLAATS_HANDELBERICHTAF2", DhDbLogSeverity.Minimal, "Probleem bij luisteren naar inkomende commandos: " + ex.ToString());
                        throw ex;
                    }
                    finally
                    {
                        server.WaitForPipeDrain();

                        // disconnect the client
                        if (server.IsConnected)
                        {
                            server.Disconnect();
                        }
                    }
                }
            }
        }


        private static NameValueCollection ParseQueryString(String s)
        {
            NameValueCollection result = new NameValueCollection();

            // Remove the leading characters
            if (s.Contains("?"))
            {
                s = s.Substring(s.IndexOf('?') + 1);
            }

            string[] array = Regex.Split(s, "&");
            foreach (String para in array)
            {
                string[] kv = Regex.Split(para, "=");
                if (kv.Length == 2)
                {
                    // only one key value pair
                    result.Add(kv[0], kv[1]);
                }
                else
                {
                    // create a name without value
                    result.Add(kv[0], String.Empty);
                }
            }
            return result;
        }


        #endregion
    }
}
