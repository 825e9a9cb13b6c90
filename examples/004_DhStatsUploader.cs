using System;
using System.IO;
using DhStatsUploader;

namespace Examples
{
    /// <summary>
    /// StatsUploader MAP: posts every *.xml in MAP to the upload page (environment variable
    /// DH_STATS_UPLOAD_URL, else the code's own URL) and prints the result and the files left.
    /// </summary>
    public static class StatsUploader
    {
        public static void Run(string[] args)
        {
            try
            {
                Console.WriteLine("Resultaat: " + DhStatsUploader.StatsUploader.Start(args.Length > 0 ? args[0] : null));
                foreach (string Bestand in Directory.GetFiles(args[0])) Console.WriteLine("Over: " + Path.GetFileName(Bestand));
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message + (e.InnerException != null ? " " + e.InnerException.Message : ""));
            }
        }
    }
}
