using System;
using System.Collections.Generic;
using System.Linq;
using DhGeometrie;
using DhInvoegen;
using TelroRix;

namespace Examples
{
    /// <summary>
    /// Invoeging BUITENBLAD SPOUW KOZIJN CODE...: a cavity wall (outer leaf BUITENBLAD, cavity SPOUW, in mm from the outside) with a frame
    ///                                            placed at depth KOZIJN; per frame style code (00..13 as the profiles name them) the bottom,
    ///                                            side and top strips of the component catalogue (DhInvoegTestData, no database) that fit,
    ///                                            and how far the frame must move for each.
    /// </summary>
    public static class Invoeging
    {
        public static void Run(string[] args)
        {
            DhInvoegMagazijn.GebruikTestData = true;
            double buitenblad = double.Parse(args[0]), spouw = double.Parse(args[1]), kozijn = double.Parse(args[2]);
            DhInvoegPunten punten = new DhInvoegPunten();
            punten.ZetPunt(InvoegPuntType.BuitenkantBuitenblad, new DhGePunt(0, 0, 0));
            punten.ZetPunt(InvoegPuntType.BinnenkantBuitenblad, new DhGePunt(0, buitenblad, 0));
            punten.ZetPunt(InvoegPuntType.BuitenkantBinnenblad, new DhGePunt(0, buitenblad + spouw, 0));
            punten.ZetPunt(InvoegPuntType.PlaatsingKozijn, new DhGePunt(0, kozijn, 0));
            punten.ZetPunt(InvoegPuntType.AansluitingKozijn, new DhGePunt(0, kozijn + 20, 0));
            punten.ZetPunt(InvoegPuntType.BeginAftimmerlat, new DhGePunt(0, kozijn + 60, 0));
            foreach (string code in args.Skip(3))
            {
                DhKozijnStijlInvoegTypeEnum? stijl = DhKozijnProfielKaderPlaatsing.VanCodeNaarInvoegType(code);
                Console.WriteLine("kozijnstijl " + code + ": " + (stijl?.ToString() ?? "onbekend"));
                if (stijl == null) continue;
                try
                {
                    Toon("onder", DhInvoegMagazijn.GeefGeschikteIntermediairsOnder(SchilTypeEnum.Spouw, stijl.Value, punten));
                    Toon("zijkant", DhInvoegMagazijn.GeefGeschikteIntermediairsZijkant(SchilTypeEnum.Spouw, stijl.Value, punten));
                    Toon("boven", DhInvoegMagazijn.GeefGeschikteIntermediairsBoven(SchilTypeEnum.Spouw, stijl.Value, punten));
                }
                catch (LorsaLin.DhException e)
                {
                    Console.WriteLine("  " + e.Message);
                }
            }
        }

        static void Toon(string kant, List<DhInvoegStatus> statussen)
        {
            Console.WriteLine("  " + kant + ": " + statussen.Count + " passend");
            foreach (DhInvoegStatus s in statussen)
                Console.WriteLine("    " + (s.HoeftNietOmgezetTeWorden ? "past zo" : s.OmzettenBuiten ? "naar buiten " + s.MinimaleOmzetAfstandBuiten + ".." + s.MaximaleOmzetAfstandBuiten
                    : s.OmzettenBinnen ? "naar binnen " + s.MinimaleOmzetAfstandBinnen + ".." + s.MaximaleOmzetAfstandBinnen : "omzetten"));
        }
    }
}
