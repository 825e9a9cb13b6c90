using System;
using System.IO;
using System.Linq;
using CylaZo.BlokDefinitie;
using CylaZo.Serializatie;
using Instantie = CylaZo.WoningInstantie.WoningInstantie;
using Definitie = CylaZo.BlokDefinitie.Woning;

namespace Examples
{
    /// <summary>
    /// 073: a dwelling definition of parts with options (a dormer needs a pitched roof) is written as YAML, read back and
    /// configured as one house. Examples.exe CylaZoWoning [file.yaml]
    /// </summary>
    public static class CylaZoWoning
    {
        public static void Run(string[] args)
        {
            var definitie = new Definitie();
            var dak = Deel(definitie, 1, "Dak", "", "Plat", "Schuin");
            var dakkapel = Deel(definitie, 2, "Dakkapel", "[Dak] = \"Schuin\"", "Geen", "Breed");
            dakkapel.Opties[1].Vereist = "[Dak] = \"Schuin\"";
            definitie.Gebouwbrokken.Add(dak);
            definitie.Gebouwbrokken.Add(dakkapel);

            var pad = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "woning073.yaml");
            File.WriteAllText(pad, WoningYamlSerializer.SerializeWoningDefinitie(definitie));
            var gelezen = DhYamlDeserializer.Deserialize<Definitie>(WoonConnectDeserialize.WoonConnectPostProcessEditMode, File.ReadAllText(pad));
            gelezen.Sanitize(pad, BtwOverrides.Tarief2019, false);
            Console.WriteLine($"YAML {pad}: {new FileInfo(pad).Length} bytes, parts read: {string.Join(", ", gelezen.AlleGebouwdelen.Select(d => d.Naam + " (" + string.Join("/", d.Opties.Select(o => o.Naam)) + ")"))}");

            var woning = new Instantie(1, gelezen);
            Action toon = () => Console.WriteLine("  " + string.Join(", ", woning.ActieveGebouwdelen.Select(d => d.Naam + "=" + woning.GeefActieveOptie(d)?.Naam))
                + "; wide dormer allowed: " + woning.IsToegestaan(((Gebouwdeel)gelezen.GeefGebouwbrok("Dakkapel")).Opties[1]));
            Console.WriteLine("Defaults:"); woning.MaakDefaultsActief(); toon();
            var leesDak = (Gebouwdeel)gelezen.GeefGebouwbrok("Dak");
            woning.ZetActieveOptie(leesDak, leesDak.Opties[1]);
            Console.WriteLine("Pitched roof:"); toon();
            var leesKapel = (Gebouwdeel)gelezen.GeefGebouwbrok("Dakkapel");
            woning.ZetActieveOptie(leesKapel, leesKapel.Opties[1]);
            Console.WriteLine("Wide dormer:"); toon();
            woning.ZetActieveOptie(leesDak, leesDak.Opties[0]);
            Console.WriteLine("Flat roof again:"); toon();
            Console.WriteLine("Expression with a slip: " + woning.Eval("[Dak] = = \"Plat\"").Or(f => "error: " + f, w => "value " + w));
        }

        private static Gebouwdeel Deel(Definitie definitie, int id, string naam, string vereist, params string[] opties)
        {
            var deel = new Gebouwdeel { Id = id, Naam = naam, Vereist = vereist };
            for (int i = 0; i < opties.Length; i++)
            {
                var optie = new GebouwdeelOptie { Id = i + 1, Naam = opties[i], Parent = deel };
                optie.StatusPerTypologie.Add(definitie.Typologieen[0], new TypologieStatus { IsToegestaan = true, IsDefault = i == 0 });
                deel.Opties.Add(optie);
            }
            return deel;
        }
    }
}
