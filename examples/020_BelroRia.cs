using System;
using System.IO;
using System.Linq;
using BelroRia;
using LorsaLin;
using WebserviceStabu2OSF;

namespace Examples
{
    /// <summary>
    /// Bestek catalogus CATALOGUS.xml STABUMAP FUNCTIE:SLEUTEL...: opens the catalogue in STABUMAP (engine file
    /// stabusdb.NN), prints its version and the answer of each catalogue request.
    /// Bestek maak CATALOGUS.xml STABUMAP UITMAP POST[:VARIANT]...: adds each post (with the variant filled in
    /// under it), picks the first strike text of every choice, saves UITMAP/bestek.xml and reads it back, generates
    /// the text and writes it as the SUF file UITMAP/bestek.s01.
    /// Bestek osf DIGIHUIS STABUCODE NAAM EIGENSCHAP=WAARDE...: the OSF titles of STABUCODE (from
    /// DIGIHUIS/Data/Database/OSFTitels.xml) and the OSF export of the pairs, to DIGIHUIS/NAAM.xml.
    /// CATALOGUS.xml is served by the web-service stand-in on 127.0.0.1 unless DH_STABU_WEBSERVICE_URL is set.
    /// </summary>
    public static class Bestek
    {
        public static void Run(string[] args)
        {
            BelroRia.DhDll.Opstarten();
            if (args[0] == "osf")
            {
                DhConfiguratie.ZetDigiHuisPad(Path.GetFullPath(args[1]));
                var Osf = new DhOSFBestek { InstantieNaam = args[3], Wuid = Guid.NewGuid().ToString(), OSFInfo = DhOSFTitels.BepaalOSFInfo(args[2]) };
                Console.WriteLine($"{Osf.Hoofdstuk.Id} {Osf.Hoofdstuk.Titel} / {Osf.Paragraaf.Id} {Osf.Paragraaf.Titel} / {Osf.BestekPost.Id} {Osf.BestekPost.Titel}");
                foreach (var Paar in args.Skip(4).Select(a => a.Split('=')))
                {
                    Osf.EigenschapRegels.Add(Paar[0]);
                    Osf.WaardeRegels.Add(Paar[1]);
                }
                Osf.Exporteer(Path.Combine(args[1], args[3] + ".xml"));
                Console.WriteLine(File.ReadAllText(Path.Combine(args[1], args[3] + ".xml")));
                return;
            }
            StabuWebserviceServer Dienst = null;
            if (Environment.GetEnvironmentVariable("DH_STABU_WEBSERVICE_URL") == null)
            {
                Dienst = new StabuWebserviceServer(args[1]);
                Environment.SetEnvironmentVariable("DH_STABU_WEBSERVICE_URL", Dienst.Url);
            }
            DhGebruikersInstellingen.StabuPad = args[2];
            Console.WriteLine("Openen: " + Catalogus.Openen() + ", versie: " + Catalogus.GeefVersie());
            if (args[0] == "catalogus")
                foreach (var Vraag in args.Skip(3).Select(a => a.Split(new[] { ':' }, 2)))
                {
                    Console.WriteLine($"SnkAlg({Vraag[0]}, \"{Vraag[1]}\"):");
                    foreach (string Regel in Catalogus.SnkAlg(int.Parse(Vraag[0]), Vraag[1], 2, 100, ""))
                        Console.WriteLine("  |" + Regel + "|");
                }
            else
            {
                var Regels = new DhBestekRegels();
                foreach (var Post in args.Skip(4).Select(a => a.Split(':')))
                {
                    var Toegevoegd = new DhBestekRegels();
                    BelroRia.Bestek.PostToevoegen(Post[0], Post.Length > 1 ? Post[1] : "", "", null, Regels, Toegevoegd);
                    Console.WriteLine($"post {Post[0]}: {Toegevoegd.Count} regels");
                    foreach (DhBestekRegel Regel in Toegevoegd)
                        Regels.Add(Regel);
                }
                for (int i = Regels.Count - 1; i >= 0; i--)
                    if (Regels[i].Isschrap == "\\" && Regels[i].Schrap == "01")
                    {
                        var Gekozen = new DhBestekRegels();
                        BelroRia.Bestek.SchraptekstSelecteren(Regels[i], Regels, Gekozen, "", "");
                        Regels.Insert(i + 1, Gekozen[0]);
                    }
                var Document = new BelroRiaDocument();
                Document.ForceerBestandsNaam(Path.GetFullPath(Path.Combine(args[3], "bestek.xml")));
                Document.Inhoud = Regels;
                Console.WriteLine("Opslaan: " + Document.Opslaan().Resultaat);
                Document.MoederBestandOpslaan();
                Console.WriteLine("Catindex.wpp: " + (Catalogus.connection == null ? "geen (niets vastgelegd)" : Catalogus.connection.DataSource));
                Document.VerwijderCache();
                var Gelezen = Document.Inhoud as DhBestekRegels;
                foreach (DhBestekRegel Regel in Gelezen)
                    Console.WriteLine($"  {Regel.Groep} {Regel.Level} {Regel.Soort,-3} {Regel.Post,-7} {Regel.Code,-3} {Regel.Invul}/{Regel.Schrap} {(Regel.Geselecteerd ? "x" : " ")} {Regel.Variant,-13} {Regel.Versie,-9} {Regel.Tekst}");
                var Tekst = new DhBestekRegels();
                Tekst.GenereerBestekstekst(Gelezen);
                BelroRia.Bestek.SchrijfSUFBestand(Tekst, Path.Combine(args[3], "bestek"), "1.0", Catalogus.GeefVersie());
                string Suf = Path.Combine(args[3], "bestek.s01");
                Console.WriteLine(File.Exists(Suf) ? File.ReadAllText(Suf) : "geen SUF-regels, geen bestand");
            }
            Catalogus.Sluiten();
            Dienst?.Dispose();
        }
    }
}
