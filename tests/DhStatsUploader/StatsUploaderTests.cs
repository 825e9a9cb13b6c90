/*
 * Tests StatsUploader.Start, which posts each XML file of a folder to the URL in
 * DH_STATS_UPLOAD_URL, deletes the files the server accepts and returns an overall result. An
 * HttpListener on a free loopback port acts as the server for a fixed number of requests. Results
 * are Geslaagd when every file is accepted, GedeeltelijkOnuitgevoerd when some are refused, and
 * GeheelOnuitgevoerd when none get through. Start returns Bezig when the named mutex is already
 * held.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using LorsaLin;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using static DhStatsUploader.StatsUploader;

namespace DhStatsUploaderTests
{
    [TestClass]
    public class StatsUploaderTests
    {
        static string Map(params string[] Inhoud)
        {
            string map = Path.Combine(Path.GetTempPath(), "stats" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(map);
            // Files are named 0.xml, 1.xml and so on, in the order given.
            for (int i = 0; i < Inhoud.Length; i++) File.WriteAllText(Path.Combine(map, i + ".xml"), Inhoud[i]);
            return map;
        }

        static int VrijePoort()
        {
            // Binding to port 0 lets the OS pick a free port, which is read and then released for
            // the listener to use.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int poort = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return poort;
        }

        /// <summary>Answers every post with OK, except a body holding "weiger".</summary>
        static StatsUploaderResultaat StartMetServer(string map, int aantal)
        {
            int poort = VrijePoort();
            var server = new HttpListener();
            server.Prefixes.Add("http://127.0.0.1:" + poort + "/");
            server.Start();
            // Serves exactly aantal requests on a background task and then ends. If Start sends
            // fewer, the Wait in finally gives up after 5 seconds.
            var taak = Task.Run(() =>
            {
                for (int i = 0; i < aantal; i++)
                {
                    var c = server.GetContext();
                    string body = new StreamReader(c.Request.InputStream).ReadToEnd();
                    byte[] a = Encoding.UTF8.GetBytes("<r><id>" + (body.Contains("weiger") ? "FOUT" : "OK") + "</id><m>-</m></r>");
                    c.Response.OutputStream.Write(a, 0, a.Length);
                    c.Response.Close();
                }
            });
            // The URL is set before Start, so the uploader posts to this listener.
            Environment.SetEnvironmentVariable("DH_STATS_UPLOAD_URL", "http://127.0.0.1:" + poort + "/Ontvangen.aspx");
            // The listener is stopped only after the serving task has finished or the wait has
            // timed out.
            try { return Start(map); }
            finally { taak.Wait(5000); server.Stop(); }
        }

        [TestMethod]
        public void Start_PostsEachFileAndDeletesTheAcceptedOnes()
        {
            // The second file holds weiger and is refused, so only 1.xml stays in the folder.
            string map = Map("<s><a>1</a></s>", "<s><weiger/></s>", "<s><b>ü</b></s>");
            Assert.AreEqual(StatsUploaderResultaat.GedeeltelijkOnuitgevoerd, StartMetServer(map, 3));
            CollectionAssert.AreEqual(new[] { "1.xml" }, Array.ConvertAll(Directory.GetFiles(map), Path.GetFileName));
            // A second run over the refused file alone is refused again, so nothing succeeds.
            Assert.AreEqual(StatsUploaderResultaat.GeheelOnuitgevoerd, StartMetServer(map, 1));
        }

        [TestMethod]
        public void Start_AllAcceptedGivesGeslaagd_NoServerKeepsFiles()
        {
            Assert.AreEqual(StatsUploaderResultaat.Geslaagd, StartMetServer(Map("<s/>", "<t/>"), 2));
            string map = Map("<s/>", "<t/>");
            // A freed port with nothing listening on it: every post fails and both files are kept.
            Environment.SetEnvironmentVariable("DH_STATS_UPLOAD_URL", "http://127.0.0.1:" + VrijePoort() + "/");
            Assert.AreEqual(StatsUploaderResultaat.GeheelOnuitgevoerd, Start(map));
            Assert.AreEqual(2, Directory.GetFiles(map).Length);
        }

        [TestMethod]
        public void Start_MissingFolderThrows_RunningUploadGivesBezig()
        {
            // A missing folder makes Start throw a DhException instead of returning a result.
            try { Start(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString())); Assert.Fail(); }
            catch (DhException e) { StringAssert.Contains(e.InnerException.Message, "bestaat niet"); }
            // Holding Mutex_StatsUploader makes Start see an upload already running and return
            // Bezig.
            using (new Mutex(false, "Mutex_StatsUploader"))
            {
                Assert.AreEqual(StatsUploaderResultaat.Bezig, Start(Map("<s/>")));
            }
        }
    }
}
