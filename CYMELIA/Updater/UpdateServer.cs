/*
 * Queries an update server over HTTP for the latest or all published data and software versions,
 * reports a remote file's size, and streams a data file to a local folder while reporting
 * progress. Every URL is built from the configured server base URL, a fixed version folder and,
 * when a marker file exists in the local data folder, a test subfolder. The override set through
 * ZetUpdateSite is static state shared by all callers and changes only the data URLs. Version
 * lookups catch every exception and return null, the size lookup returns 0 on failure, and
 * DownloadFile lets exceptions reach the caller.
 */
using System;
using System.IO;
using System.Net;
using LorsaLin;
using System.Collections.Generic;

namespace CYMELIA.Updater
{
    /// <summary>
    /// Klasse voor communicatie met de updateserver.
    /// </summary>
    public class UpdateServer
    {
        /// <summary>
        /// Expression-bodied, so the settings value is read again on each access and the result
        /// always ends in "/data".
        /// </summary>
        private static string cDataUpdateSiteUrl => Properties.Settings.Default.UpdateServerUrl + "/data";
        private const string cDataUpdateVersionFolder = "v37";

        /// <summary>
        /// Null means the settings URL is used. When set, it replaces the whole "&lt;base&gt;/data"
        /// prefix for data URLs only; software URLs ignore it.
        /// </summary>
        private static string sUpdateSiteOverride;
       
        private static string cSoftwareUpdateSiteUrl => Properties.Settings.Default.UpdateServerUrl + "/software";
        private const string cSoftwareUpdateVersionFolder = "v1";

        private static string cSoftwareWebPlaatserUpdateSiteUrl => Properties.Settings.Default.UpdateServerUrl + "/webplaatser";
        private const string cSoftwareWebPlaatserUpdateVersionFolder = "v1";

        /// <summary>
        /// The data URL checks the internal marker before the ordinary one. The software URL checks
        /// only the ordinary marker.
        /// </summary>
        private const string cInternalUpdateTestFolder  = "updatertest";
        private const string cUpdateTestFolder          = "test";
        private const string cTestMarkerFile            = "UpdateTest.txt";
        private const string cInternalTestMarkerFile    = "UpdaterTest.txt";

        private const string cRemoteLastVersionFile = "LaatsteVersie.txt";
        private const string cRemoteAllVersionsFile = "AlleVersies.txt";

        /// <summary>
        /// Bepaalt de folder op de updateserver waarin de download-bestanden
        /// staan voor de huidige dataversie.
        /// Als er een testbestand staat in de dataversiefolder, dan wordt gebruik
        /// gemaakt van de testfolder.
        /// </summary>
        /// <returns>Url.</returns>
        private static string GetDataUpdateFolderUrl()
        {
            string updateURL = null;
            if (sUpdateSiteOverride != null)
            {
                updateURL = sUpdateSiteOverride;
            }
            else
            {
                updateURL = cDataUpdateSiteUrl;
            }
            
            // Example: with base "B" and no override this gives "B/data/v37". With an override "O"
            // it gives "O/v37".
            string url = updateURL + "/" + cDataUpdateVersionFolder;
            string dataFolder = DhConfiguratie.GeefDataPad();
            // The internal marker is checked first, so when both marker files exist the internal
            // test folder wins. For example, "B/data/v37" becomes "B/data/v37/updatertest".
            if (File.Exists(System.IO.Path.Combine(dataFolder, cInternalTestMarkerFile))) {
                url += "/" + cInternalUpdateTestFolder;
            }
            else if (File.Exists(Path.Combine(dataFolder, cTestMarkerFile))) {
                url += "/" + cUpdateTestFolder;
            }
            return url;
        }

        /// <summary>
        /// Bepaalt de folder op de updateserver waarin de download-bestanden
        /// staan voor de huidige softwareversie.
        /// Als er een testbestand staat in de dataversiefolder, dan wordt gebruik
        /// gemaakt van de testfolder.
        /// </summary>
        /// <returns>Url.</returns>
        private static string GetSoftwareUpdateFolderUrl(bool checkWebPlaatser = false)
        {
            string url = cSoftwareUpdateSiteUrl + "/" + cSoftwareUpdateVersionFolder;
            if (checkWebPlaatser)
            {
                // The webplaatser URL replaces the software URL rather than extending it. The test
                // subfolder below is still added to whichever one is chosen.
                url = cSoftwareWebPlaatserUpdateSiteUrl + "/" + cSoftwareWebPlaatserUpdateVersionFolder;
            }


            // Only UpdateTest.txt counts here, so UpdaterTest.txt has no effect on software URLs.
            if (File.Exists(Path.Combine(DhConfiguratie.GeefDataPad(), cTestMarkerFile)))
            {
                url += "/" + cUpdateTestFolder;
            }

            return url;
        }
        
        /// <summary>
        /// Bepaalt de laatste beschikbare dataversie op de updateserver.
        /// </summary>
        /// <returns>Versie; null als de versie niet kan worden bepaald.</returns>
        public static Version BepaalRemoteLaatsteDataversie()
        {
            string Versietekst;
            return BepaalRemoteLaatsteDataversie(out Versietekst);                                
        }
        
        /// <summary>
        /// Bepaalt de laatste beschikbare dataversie op de updateserver.
        /// </summary>
        /// <param name="Versietekst"></param>
        /// <returns>Versie; null als de versie niet kan worden bepaald.</returns>
        public static Version BepaalRemoteLaatsteDataversie(out string Versietekst)
        {
            // A length of 2 means the remote text must be a two-part version such as "3.1".
            return BepaalRemoteLaatsteVersie(GetDataUpdateFolderUrl() + "/" + cRemoteLastVersionFile, 2, out Versietekst);    
        }

        public static List<Version> BepaalRemoteAlleDataversies()
        {
            List<string> Versieteksten;
            return BepaalRemoteAlleDataversies(out Versieteksten);
        }
        public static List<Version> BepaalRemoteAlleDataversies(out List<string> Versieteksten)
        {
            return BepaalRemoteAlleVersies(GetDataUpdateFolderUrl() + "/" + cRemoteAllVersionsFile, 2, out Versieteksten);   
        }

        public static Version BepaalRemoteLaatsteSoftwareversie()
        {
            string Versietekst;
            return BepaalRemoteLaatsteSoftwareversie(out Versietekst);
        }
        
        public static Version BepaalRemoteLaatsteSoftwareversie(out string Versietekst, bool webPlaatser = false)
        {
            return BepaalRemoteLaatsteVersie(GetSoftwareUpdateFolderUrl(webPlaatser) + "/" + cRemoteLastVersionFile, 4, out Versietekst);
        }

        private static Version BepaalRemoteLaatsteVersie(string Url, int Versielengte, out string Versietekst)
        {
            try
            {            
                // Each request gets a 5000 ms timeout. A timeout surfaces as an exception and ends
                // in the outer catch.
                WebClientTimeout wc = new WebClientTimeout(5000);
                
                wc.Proxy = System.Net.WebRequest.GetSystemWebProxy();                
                Versietekst = wc.DownloadString(Url);
                
                try
                {
                    // The "X" marker is matched case-insensitively after trimming. It returns null
                    // with Versietekst set to "X", so callers can tell the marker apart from a
                    // failure, where the text is null.
                    string trimmedTekst = Versietekst.ToUpper().Trim();
                    if (trimmedTekst == "X") {
                        Versietekst = trimmedTekst;
                        return null;
                    }
                    Version v = new Version(Versietekst);
                    // The downloaded text must match the canonical form exactly. With length 2,
                    // "3.1" passes, while "3.1.0" formats as "3.1" and gives null. With length 4,
                    // "1.2" makes ToString(4) throw, and the catch below returns null.
                    if (v.ToString(Versielengte) != Versietekst)
                    {
                        Versietekst = null;
                        return null;
                    }
                    return v;
                }
                catch (Exception)
                {
                    Versietekst = null;
                    return null;
                }
            }
            catch (Exception)
            {                                
                Versietekst = null;
                return null;
            }
        }

        private static List<Version> BepaalRemoteAlleVersies(string Url, int Versielengte, out List<string> Versieteksten)
        {
            try
            {
                // A plain WebClient is used here, so the 5000 ms limit of the single-version
                // lookup does not apply.
                WebClient wc = new WebClient();
                
                wc.Proxy = WebRequest.GetSystemWebProxy();
                string DownloadedText = wc.DownloadString(Url);
                
                // Only "\r\n" separates entries and empty lines are dropped. For example,
                // "3.1\r\n3.2\r\n" gives ["3.1", "3.2"].
                Versieteksten = new List<string>(DownloadedText.Split(new string[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries));
                
                try
                {
                    List<Version> vs = new List<Version>();
                    foreach (string versie in Versieteksten)
                    {
                        Version v = new Version(versie);
                        // One malformed entry discards the whole list and returns null. There is
                        // no "X" handling here, so an "X" line fails the Version parse and also
                        // ends in null.
                        if (v.ToString(Versielengte) != versie)
                        {
                            Versieteksten = null;
                            return null;
                        }
                        vs.Add(v);
                    }
                    return vs;
                }
                catch (Exception)
                {
                    Versieteksten = null;
                    return null;
                }
            }
            catch (Exception)
            {
                Versieteksten = null;
                return null;
            }
        }

        /// <summary>
        /// Bepaalt van het bestand op de updateserver in de folder van de huidige dataversie
        /// de grootte in bytes.
        /// </summary>
        /// <param name="Dataversie">Dataversie.</param>
        /// <param name="Bestandsnaam">Bestandsnaam.</param>
        /// <returns>Grootte in bytes.</returns>
        public static long BepaaldDownloadFileAfmeting(string Dataversie, string Bestandsnaam)
        {
            long fileSize = 0;
            HttpWebRequest request;
            try {
                // The request is only used to read the response headers. The version folder and
                // file name are appended under the data folder URL, including any test subfolder.
                request = (HttpWebRequest)WebRequest.Create(GetDataUpdateFolderUrl() + "/" + Dataversie + "/" + Bestandsnaam);
                HttpWebResponse response = (HttpWebResponse)request.GetResponse();
                // ContentLength is -1 when the server sends no length. In that case the method
                // returns -1, while any exception leaves the result at 0.
                fileSize += response.ContentLength;
                response.Close();
            } catch {                                                           
            }
            return fileSize;
        }
    
        /// <summary>
        /// Downloaden van het betreffende bestand van de updateserver naar de opgegeven
        /// lokale map.
        /// </summary>
        /// <param name="Dataversie">Dataversie.</param>
        /// <param name="Bestandsnaam">Bestandsnaam.</param>
        /// <param name="Doelmap">Doelmap.</param>        
        /// <param name="Handler">Event handler die telkens wordt aangeroepen wanneer er
        /// bestandsfragmenten zijn gedownload.</param>
        public static void DownloadFile(string Dataversie, string Bestandsnaam, string Doelmap, DownloadVoortgangGewijzigdDelegate Handler)
        {            
            // The source URL has the same layout as in BepaaldDownloadFileAfmeting, so a size
            // lookup and a download for the same arguments address the same remote file.
            string sourceName = GetDataUpdateFolderUrl() + "/" + Dataversie + "/" + Bestandsnaam;            
            // File.Create overwrites an existing file with the same name in Doelmap.
            string destName = Path.Combine(Doelmap, Bestandsnaam);

            int buffersize = 10240;                        
            byte[] buffer = new byte[buffersize];
            long totBytes = 0;            

            WebRequest webRequest = WebRequest.Create(sourceName);
            webRequest.Proxy = WebRequest.GetSystemWebProxy();
            // Unlike the version lookups, failures here throw to the caller.
            WebResponse webResponse = webRequest.GetResponse();         
            using(Stream inputStream = webResponse.GetResponseStream())
            using(Stream outputStream = File.Create(destName))
            {                
                // The handler is first called with 0 bytes so it can initialise progress. The
                // total passed on may be -1 when the server sends no length.
                OnDownloadVoortgangGewijzigd(Handler, 0, webResponse.ContentLength);
                int ie;
                // Read can return fewer bytes than the 10240-byte buffer, so only ie bytes are
                // written and counted. The loop stops when Read returns 0.
                while ((ie = inputStream.Read(buffer, 0, buffersize)) > 0)
                {
                    outputStream.Write(buffer, 0, ie);
                    totBytes += ie;
                    OnDownloadVoortgangGewijzigd(Handler, totBytes, webResponse.ContentLength);
                }
                // The final call repeats the last totals. An empty response therefore reports (0,
                // total) twice.
                OnDownloadVoortgangGewijzigd(Handler, totBytes, webResponse.ContentLength);
            }
        }

        private static void OnDownloadVoortgangGewijzigd(DownloadVoortgangGewijzigdDelegate Handler, long AantalBytesBinnen, long AantalBytesTotaal)
        {
            // A null handler is allowed and simply skips progress reporting.
            if (Handler != null) {
                Handler(AantalBytesBinnen, AantalBytesTotaal);
            }
        }
        
        /// <summary>
        /// Delegate voor Downloadvoortgang-events.
        /// </summary>
        /// <param name="AantalBytesBinnen">Aantal bytes dat op dit moment gedownload is.</param>
        /// <param name="AantalBytesTotaal">Totaal aantal bytes dat gedownload moet worden.</param>
        public delegate void DownloadVoortgangGewijzigdDelegate(long AantalBytesBinnen, long AantalBytesTotaal);

        /// <summary>
        /// Passing null restores the URL from the settings. The change applies to every later data
        /// lookup in the process.
        /// </summary>
        public static void ZetUpdateSite(string siteOverride) {

            sUpdateSiteOverride = siteOverride;
            
        }
    }
}
