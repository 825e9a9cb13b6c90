using System;
using System.IO;
using System.Linq;
using CYMELIA;
using DhDbData;
using DorviNo;
using LantaLio;

namespace Examples
{
    /// <summary>
    /// LantaLio MAP NAAM:SOORT... [-- SOORT]: a catalogue of building parts (as Cymelia's) in MAP, searched by the layer catalogue
    ///                                  search (LantaLioZoeken, which starts from the kind "lagen stapelen"): the entries, then those of
    ///                                  kind SOORT, and a shell made from the first one with its layers.
    /// </summary>
    public static class LantaLio
    {
        public static void Run(string[] args)
        {
            string Map = Path.GetFullPath(args[0]);
            DhDbFiler.SupportDirPad = Directory.CreateDirectory(Map).FullName;
            Cymelia.MaakCatalogus(Map, args.Skip(1).TakeWhile(a => a != "--"));
            Zoektocht.Initieer(Map, DhDbDataManager.DhDbApplicatieType.TestApplicatie01);
            ZoekController.Initieer(new System.Collections.Specialized.StringCollection { "BD" });
            try
            {
                var Zoeker = new LantaLioZoeken();
                Console.WriteLine("catalogus: " + Namen(Zoeker));
                Zoeker.Soort = args.SkipWhile(a => a != "--").Skip(1).FirstOrDefault();
                Console.WriteLine("soort: " + (Zoeker.Soort ?? "(onbekend, geen filter)"));
                Zoeker.Zoek();
                Console.WriteLine("gevonden: " + Namen(Zoeker));
                DhSchil Schil = Zoeker.GeefSchil();
                Schil.VulListViewData();
                Console.WriteLine("schil " + Schil.Naam + ": " + Schil.GeefOpbouwListViewData().Count + " lagen");
            }
            catch (Exception e) { Console.WriteLine(e.GetType().Name + ": " + e.Message); }
            Zoektocht.Sluit();
        }

        static string Namen(LantaLioZoeken Zoeker) =>
            string.Join(", ", Zoeker.EBOs.Select(V => string.Join("/", V.NonKenmerkDOs.Select(D => D.SysNaam).OrderBy(N => N))).OrderBy(N => N));
    }
}
