using System;
using System.IO;
using System.Linq;
using DhShortWUID;
using WUIDService;

namespace Examples
{
    /// <summary>
    /// ShortWUID FILE: shortens each WUID line of FILE one by one and in bulk, then expands the short codes
    /// (and each "kort CODE" line) one by one and in bulk, through ServiceWrapper as 047 builds it. The
    /// address comes from DH_WUID_SERVICE_URL; when it is not set, the stand-in service of stubs/WUIDService
    /// is started on 127.0.0.1 and its certificate trusted. WUIDs shorter than ServiceWrapper.MinWuidLength
    /// (1000) are not sent and come back "Disabled".
    /// </summary>
    public static class ShortWUID
    {
        public static void Run(string[] args)
        {
            WUIDServiceHost host = null;
            try
            {
                if (Environment.GetEnvironmentVariable("DH_WUID_SERVICE_URL") == null)
                {
                    host = new WUIDServiceHost();
                    host.VertrouwCertificaat();
                    Environment.SetEnvironmentVariable("DH_WUID_SERVICE_URL", host.Eindpunt);
                    Console.WriteLine("stand-in op " + host.Eindpunt);
                }
                var regels = File.ReadAllLines(args[0]).Where(r => r.Trim().Length > 0).ToList();
                string[] wuids = regels.Where(r => !r.StartsWith("kort ")).ToArray();
                var service = new ServiceWrapper(60, "https://services.wuid.nl/WUIDService.svc");
                foreach (string w in wuids)
                {
                    var k = service.GeefShortWUID(w);
                    Console.WriteLine("kort(" + Afk(w) + ") = " + k.ShortWUID + " [" + k.Mededeling + "]");
                }
                var korten = service.GeefShortWUIDs(wuids);
                Console.WriteLine("bulk: " + string.Join(", ", korten.Select(k => k.ShortWUID + " [" + k.Mededeling + "]")));
                string[] terug = korten.Select(k => k.ShortWUID).Where(k => k != "").Concat(regels.Where(r => r.StartsWith("kort ")).Select(r => r.Substring(5))).ToArray();
                foreach (string k in terug)
                {
                    var l = service.GeefWUID(k);
                    Console.WriteLine("lang(" + k + ") = " + Afk(l.WUID) + " [" + l.Mededeling + "]" + (wuids.Contains(l.WUID) ? " gelijk aan invoer" : ""));
                }
                Console.WriteLine("bulk: " + string.Join(", ", service.GeefWUIDs(terug).Select(l => Afk(l.WUID) + " [" + l.Mededeling + "]")));
            }
            catch (Exception e)
            {
                for (Exception x = e; x != null; x = x.InnerException) Console.WriteLine(x.GetType().Name + ": " + x.Message);
            }
            finally { host?.Dispose(); }
        }

        static string Afk(string w) { return w == null ? "null" : w.Length > 24 ? w.Substring(0, 12) + ".." + w.Substring(w.Length - 8) + " (" + w.Length + ")" : w; }
    }
}
