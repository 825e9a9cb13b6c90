/*
 * Tests the web lock client against a small HTTP lock server run in-process on the loopback
 * address. The server grants the lock to the first requester and answers later requests with the
 * holder's user and host. It releases the lock only for the Guid that took it. The client reads
 * the server URL from network-lock.txt in a folder, and the two client instances are told apart by
 * the Guid each sends.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using DhDbKluis;
using DhDbKluis.Models;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Newtonsoft.Json;

namespace Dh.Tests.DhDbKluis029
{
    [TestClass]
    public class DhWebLockClientTests
    {
        /// <summary>A lock service on 127.0.0.1: one holder at a time, released only by the holder's Guid.</summary>
        static string StartSlotServer(out HttpListener listener)
        {
            // Port 0 lets the system pick a free port, which is read and then released for the
            // HTTP listener.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int poort = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string url = $"http://127.0.0.1:{poort}/";
            var server = listener = new HttpListener();
            server.Prefixes.Add(url);
            server.Start();
            // The holder lives in this closure and is read and written only by the single serving
            // task, one request at a time.
            LockRequestDTO houder = null;
            Task.Run(() =>
            {
                while (server.IsListening)
                {
                    HttpListenerContext ctx;
                    // GetContext throws once the listener is stopped, which ends the task.
                    try { ctx = server.GetContext(); } catch { return; }
                    var vraag = JsonConvert.DeserializeObject<LockRequestDTO>(new StreamReader(ctx.Request.InputStream).ReadToEnd());
                    object antwoord;
                    // Any path not ending in /Lock/lock is handled as an unlock.
                    if (ctx.Request.Url.AbsolutePath.EndsWith("/Lock/lock"))
                    {
                        // The first requester becomes holder. Later requests keep that holder and
                        // are granted only when their Guid matches, so a repeated request by the
                        // holder succeeds.
                        if (houder == null) houder = vraag;
                        antwoord = new LockResponseDTO { LockGranted = houder.Guid == vraag.Guid, User = houder.User, Host = houder.Host };
                    }
                    else
                    {
                        bool ok = houder != null && houder.Guid == vraag.Guid;
                        if (ok) houder = null;
                        antwoord = new UnlockResponseDTO { Success = ok };
                    }
                    byte[] data = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(antwoord));
                    ctx.Response.OutputStream.Write(data, 0, data.Length);
                    ctx.Response.Close();
                }
            });
            return url;
        }

        [TestMethod]
        public void SlotNemenWeigerenEnVrijgeven()
        {
            string url = StartSlotServer(out var listener);
            try
            {
                string map = Path.Combine(Path.GetTempPath(), "kluis" + Guid.NewGuid().ToString("N"));
                Directory.CreateDirectory(map);
                // Only the first line is the URL; the second line is ignored.
                File.WriteAllText(Path.Combine(map, "network-lock.txt"), url + Environment.NewLine + "genegeerd");
                var eerste = new DhWebLockClient();
                var tweede = new DhWebLockClient();
                string gelezen = eerste.GetWebLockUrl(map);
                Assert.AreEqual(url, gelezen);
                // A folder without the file yields null.
                Assert.IsNull(eerste.GetWebLockUrl(map + "-leeg"));

                Assert.IsTrue(eerste.RequestLock(gelezen, out string houder));
                // On success no holder text is returned.
                Assert.IsNull(houder);
                Assert.IsFalse(tweede.RequestLock(gelezen, out houder));
                // The refusal names the holder as user@machine, both from this same process here.
                StringAssert.Contains(houder, Environment.UserName);
                StringAssert.EndsWith(houder, "@" + Environment.MachineName);
                // The second client is not the holder, so its release fails and the lock stays
                // with the first.
                Assert.IsFalse(tweede.ReleaseLock(gelezen));
                Assert.IsTrue(eerste.ReleaseLock(gelezen));
                Assert.IsTrue(tweede.RequestLock(gelezen, out _));
            }
            finally { listener.Stop(); }
        }

        [TestMethod]
        public void GeenServerGeeftMeldingInPlaatsVanHouder()
        {
            string url = StartSlotServer(out var listener);
            // Stopping at once leaves a URL on which nothing listens.
            listener.Stop();
            var client = new DhWebLockClient();
            Assert.IsFalse(client.RequestLock(url, out string melding));
            // When the server can't be reached, the out text holds this fixed message instead of a
            // holder name.
            Assert.AreEqual("Failed to connect to web lock server", melding);
            Assert.IsFalse(client.ReleaseLock(url));
        }
    }
}
