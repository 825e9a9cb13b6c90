using System;
using DhDbKluis;

namespace Examples
{
    /// <summary>WebLock DBFOLDER: takes the database lock at the service named in DBFOLDER/network-lock.txt, then releases it.</summary>
    public static class WebLock
    {
        public static void Run(string[] args)
        {
            var client = new DhWebLockClient();
            string url = client.GetWebLockUrl(args[0]);
            if (url == null)
            {
                Console.WriteLine("geen network-lock.txt: geen slot nodig");
                return;
            }
            bool gekregen = client.RequestLock(url, out string houder);
            Console.WriteLine(gekregen ? "slot gekregen" : "geweigerd: " + houder);
            if (gekregen)
                Console.WriteLine("vrijgegeven: " + client.ReleaseLock(url));
        }
    }
}
