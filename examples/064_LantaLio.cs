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
    /// LantaLio MAP NAAM:SOORT[:ONDER+ONDER]... [-- FILTER=NAAM...]: a catalogue of building parts (as Cymelia's) in MAP, searched by
    ///                                  the layer catalogue search (LantaLioZoeken, which starts from the kind "lagen stapelen"): the
    ///                                  entries, then those left by the filters (Soort, Opbouw, Patroon, MerkSerie, Kenmerk), and a
    ///                                  shell made from the first one with its layers.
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
            DataExtractor.Initieer(Zoektocht.Model);
            try
            {
                var Zoeker = new LantaLioZoeken();
                Console.WriteLine("catalogus: " + Namen(Zoeker));
                foreach (string[] Filter in args.SkipWhile(a => a != "--").Skip(1).Select(a => a.Split('=')))
                {
                    switch (Filter[0])
                    {
                        case "Soort": Zoeker.Soort = Filter[1]; break;
                        case "Opbouw": Zoeker.Opbouw = Filter[1]; break;
                        case "Patroon": Zoeker.Patroon = Filter[1]; break;
                        case "MerkSerie": Zoeker.MerkSerie = Filter[1]; break;
                        case "Kenmerk": Zoeker.Kenmerk = Filter[1]; break;
                    }
                }
                Console.WriteLine("filter (an unknown name is not taken): soort " + Zoeker.Soort + ", opbouw " + Zoeker.Opbouw + ", patroon " + Zoeker.Patroon
                    + ", merk/serie " + Zoeker.MerkSerie + ", kenmerk " + Zoeker.Kenmerk);
                Zoeker.Zoek();
                Console.WriteLine("gevonden: " + Namen(Zoeker));
                DhSchil Schil = Zoeker.GeefSchil();
                Schil.VulListViewData();
                Console.WriteLine("schil " + Schil.Naam + ": " + string.Join(", ", Schil.GeefOpbouwListViewData().Select(L => L.Categorie + " " + L.Materiaal)));
            }
            catch (Exception e) { Console.WriteLine(e.GetType().Name + ": " + e.Message); }
            Zoektocht.Sluit();
        }

        static string Namen(LantaLioZoeken Zoeker) =>
            string.Join(", ", Zoeker.EBOs.Select(V => string.Join("/", V.NonKenmerkDOs.Select(D => D.SysNaam).OrderBy(N => N))).OrderBy(N => N));
    }
}
