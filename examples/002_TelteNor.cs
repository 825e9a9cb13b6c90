using System;
using System.IO;
using System.Linq;
using CYMELIA;
using DhDbData;
using TelteNor.Helpers;
using TelteNor.Models;

namespace Examples
{
    /// <summary>
    /// Zoeksessie MAP NAAM:SOORT... -- TERM...: 003's example catalogue in MAP/catalogus opened by the search, a search session of
    /// the portal over it as a program outside a web request makes it (ZoekSessie(ZoekController)); per TERM the search-tree step
    /// (GeefZoekOpZoekterm) and the results; the results compared; the sales matrix (CSV in a ZIP) under MAP/web/Content/VerkoopMatrix.
    /// </summary>
    public static class Zoeksessie
    {
        class Server : System.Web.HttpServerUtilityBase
        {
            public string Wortel;
            public override string MapPath(string pad) { return Path.Combine(Wortel, pad.TrimStart('~', '/', '\\')); }
        }

        public static void Run(string[] args)
        {
            string map = Path.GetFullPath(args[0]), catalogus = Path.Combine(map, "catalogus");
            LorsaLin.DhConfiguratie.ZetDigiHuisPad(Directory.CreateDirectory(map).FullName);
            Cymelia.MaakCatalogus(catalogus, args.Skip(1).TakeWhile(a => a != "--"));
            Zoektocht.Initieer(catalogus, DhDbDataManager.DhDbApplicatieType.TestApplicatie01);
            ZoekController.Initieer(new System.Collections.Specialized.StringCollection { "BD" });
            DataExtractor.Initieer(Zoektocht.Model);
            var sessie = SessieHelper.ZoekSessie = new ZoekSessie(new ZoekController());
            // the build-up tree and result controller that the portal's own start (ZoekSessie(), which needs a web request) makes;
            // the comparison and the sales matrix read them
            OpbouwboomController.Initieer();
            foreach (var veld in new[] { Tuple.Create("mOpbouwboomController", (object)new OpbouwboomController()), Tuple.Create("mRsCntrllr", (object)new ResultaatController()) })
                typeof(ZoekSessie).GetField(veld.Item1, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(sessie, veld.Item2);
            // the search tree: a group with a subgroup per result term
            string boom = Directory.CreateDirectory(LorsaLin.DhConfiguratie.GeefZoekboomPad(LorsaLin.DhConfiguratie.NivoType.DigiHuis)).FullName;
            File.WriteAllText(Path.Combine(boom, "Zoekboom.xml"), "<ZoekboomItems><ZoekboomItem naam=\"Gevel\" plaat=\"gevel\">" + string.Concat(args.SkipWhile(a => a != "--").Skip(1)
                .Select(t => "<ZoekboomItem naam=\"" + t + "\" plaat=\"" + t + "\" zoekterm=\"" + t + "\" />")) + "</ZoekboomItem></ZoekboomItems>");
            sessie.GeefZoekboom();
            Console.WriteLine("zoekboom: " + string.Join(", ", sessie.ZoekResultaat().Select(r => r.Naam)));
            sessie.GeefZoekOpGroep("gevel");
            Console.WriteLine("groep gevel: stappen " + string.Join(" > ", sessie.ZoekboomBreadcrumb()) + "; " + string.Join(", ", sessie.ZoekResultaat().Select(r => r.Naam)));
            foreach (string term in args.SkipWhile(a => a != "--").Skip(1))
            {
                sessie.GeefZoekOpZoekterm(term, "", term);
                Console.WriteLine("term '" + term + "': stappen " + string.Join(" > ", sessie.ZoekboomBreadcrumb()) + "; resultaten "
                    + string.Join(", ", sessie.ZoekResultaat().OfType<ZoekResultaatBouwdeel>().Select(r => r.VolledigeNaam)));
            }
            foreach (ZoekResultaatBouwdeel r in sessie.ZoekResultaat().OfType<ZoekResultaatBouwdeel>()) r.Vergelijken = true;
            ZoekResultaatVergelijkList lijst = sessie.ResultaatVergelijkenPagina();
            for (int i = 0; i < lijst.EigenschapVelden.Count; i++)
                Console.WriteLine("vergelijk " + lijst.EigenschapVelden[i] + ": " + string.Join(" | ", lijst.Select(p => p.Velden[i])) + (lijst.EigenschappenGelijk[i] ? " (gelijk)" : ""));
            var server = new Server { Wortel = Directory.CreateDirectory(Path.Combine(map, "web", "Content", "VerkoopMatrix")).Parent.Parent.FullName };
            string zip = sessie.MaakVerkoopMatrix(server);
            Console.WriteLine("verkoopmatrix: " + (zip == "" ? "(geen)" : Path.GetFileName(zip) + " " + string.Join(", ", Ionic.Zip.ZipFile.Read(zip).EntryFileNames)));
            Zoektocht.Sluit();
        }
    }
}
