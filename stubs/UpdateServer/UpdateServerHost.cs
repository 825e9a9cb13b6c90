// Stand-in for the update server of CYMELIA (data, software and web placer updates): serves the files of a
// folder over plain HTTP on http://127.0.0.1:PORT/, as the updater asks for them (GET, and HEAD for the size).
// A missing file answers 404.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace UpdateServer
{
    public class UpdateServerHost : IDisposable
    {
        private readonly HttpListener mListener = new HttpListener();
        private readonly string mMap;

        public UpdateServerHost(string Map)
        {
            mMap = Path.GetFullPath(Map);
            var vrij = new TcpListener(IPAddress.Loopback, 0);
            vrij.Start();
            int poort = ((IPEndPoint)vrij.LocalEndpoint).Port;
            vrij.Stop();
            Url = "http://127.0.0.1:" + poort + "/";
            mListener.Prefixes.Add(Url);
            mListener.Start();
            new Thread(Luister) { IsBackground = true }.Start();
        }

        /// <summary>The address of the server, ending in a slash.</summary>
        public string Url { get; }

        private void Luister()
        {
            while (mListener.IsListening)
            {
                HttpListenerContext context;
                try { context = mListener.GetContext(); }
                catch (Exception) { return; }
                string pad = Path.GetFullPath(Path.Combine(mMap, Uri.UnescapeDataString(context.Request.Url.AbsolutePath.TrimStart('/'))));
                using (HttpListenerResponse antwoord = context.Response)
                {
                    if (!pad.StartsWith(mMap) || !File.Exists(pad))
                    {
                        antwoord.StatusCode = 404;
                        continue;
                    }
                    byte[] inhoud = File.ReadAllBytes(pad);
                    antwoord.ContentLength64 = inhoud.Length;
                    if (context.Request.HttpMethod != "HEAD")
                        antwoord.OutputStream.Write(inhoud, 0, inhoud.Length);
                }
            }
        }

        public void Dispose()
        {
            mListener.Close();
        }
    }
}
