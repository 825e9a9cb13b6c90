using System;
using System.Globalization;
using System.Linq;
using Regelgeving.EPA;
using Standaard = Regelgeving.EPA.Formules.Standaard;

namespace Examples
{
    /// <summary>
    /// EPA UIT.pdf INDEX [MAATREGEL...]: the label class and colour of the energy index INDEX, and the label
    /// report (label, advice and appendix pages) of a sample dwelling with that index and the named measures
    /// (EnergieLabel.Maatregelen: VloerIsolatie, Dakisolatie, HRplusplusGlas, HR107CombiKetel, ...) saved as UIT.pdf.
    /// EPA re CONSTRUCTIE:BEGRENZING...: the surface resistance Re of table 10 (e.g. Gevel:Buiten, Vloer:Kruipruimte).
    /// EPA ei QTOT AG DK:AK...: the energy index of a total use QTOT (MJ) on usable area AG against the loss areas (factor
    /// DK times area AK each), rounded as Berekening rounds it, and its label.
    /// </summary>
    public static class EPA
    {
        public static void Run(string[] args)
        {
            if (args[0] == "re")
            {
                foreach (string[] d in args.Skip(1).Select(a => a.Split(':')))
                {
                    try
                    {
                        Console.WriteLine($"{d[0]} aan {d[1]}: Re {Tabel10.GeefRe((ConstructieTypeEnum)Enum.Parse(typeof(ConstructieTypeEnum), d[0]), (ConstructieBegrenzingEnum)Enum.Parse(typeof(ConstructieBegrenzingEnum), d[1])).ToString(CultureInfo.InvariantCulture)}");
                    }
                    catch (LorsaLin.DhException e) { Console.WriteLine($"{d[0]} aan {d[1]}: {e.Message}"); }
                }
                return;
            }
            if (args[0] == "ei")
            {
                var inv = CultureInfo.InvariantCulture;
                double Averlies = args.Skip(3).Select(a => a.Split(':')).Sum(d => Standaard.Bereken_Averlies(double.Parse(d[0], inv), double.Parse(d[1], inv)));
                double EI = Standaard.Bereken_EI(double.Parse(args[1], inv), double.Parse(args[2], inv), Averlies, out double Qtoelaatbaar);
                double EIafgerond = global::Regelgeving.Extensions.AfrondenNaarBoven(Math.Truncate(EI * 1000) / 1000, 2);
                Console.WriteLine($"Averlies {Averlies.ToString(inv)} m², Qtoelaatbaar {Qtoelaatbaar.ToString(inv)} MJ, EI {EIafgerond.ToString(inv)}: label {EnergieLabel.GeefLabel(EIafgerond)}");
                return;
            }
            double index = double.Parse(args[1], CultureInfo.InvariantCulture);
            Console.WriteLine($"EI {index}: label {EnergieLabel.GeefLabel(index)}, kleur {EnergieLabel.GeefLabelKleur(index).Name}");
            var label = new EnergieLabel();
            var g = label.Gegevens;
            g.Resultaten.EnergieIndex = index;
            g.Resultaten.Megajoules = 98500;
            g.Resultaten.Elektriciteit = 3100;
            g.Resultaten.Gas = 1450;
            g.Opname.Gebruiksoppervlak = "118 m²";
            g.Opname.OpnameDatum = new DateTime(2026, 3, 2);
            g.Opname.GeldigTot = new DateTime(2036, 3, 2);
            g.Opname.Afmeldnummer = "1234567";
            g.Opname.Straat = "Lindelaan";
            g.Opname.Nummer = "12";
            g.Opname.Postcode = "1234 AB";
            g.Opname.Woonplaats = "Voorbeelddorp";
            g.Opname.Woningtype = "Tussenwoning";
            g.Opname.WonginAfbeelding = EnergieLabel.GeefWoningAfbeelding(DataWoningType.Galerijwoning, DataWoningVariantType.Tussen_midden);
            foreach (string m in args.Skip(2))
                g.Verbeteringen.Add((EnergieLabel.Maatregel)typeof(EnergieLabel.Maatregelen).GetProperty(m).GetValue(null));
            label.OpslaanAlsPdf(args[0]);
            Console.WriteLine($"{args[0]}: {new System.IO.FileInfo(args[0]).Length} bytes, {g.Verbeteringen.Count} maatregelen: {string.Join(", ", g.Verbeteringen.Select(v => v.Naam))}");
        }
    }
}
