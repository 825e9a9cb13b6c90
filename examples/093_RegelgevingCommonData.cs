using System;
using System.Globalization;
using System.Linq;
using Regelgeving.CommonData;

namespace Examples
{
    /// <summary>
    /// CommonData TYPE:A:U[:PSI*L]... NAAM...: per TYPE:A:U an envelope part (EnvelopePartType name or number, area m²,
    /// U W/m²K, a linear thermal bridge) with its Dutch type name, heat loss A*U + psi*l, monthly solar gains and a copy;
    /// then the property and relation keys named (PropertyIds, RelationIds) and a building with its copy.
    /// </summary>
    public static class CommonData
    {
        public static void Run(string[] args)
        {
            var inv = CultureInfo.InvariantCulture;
            foreach (string[] d in args.Where(a => a.Contains(':')).Select(a => a.Split(':')))
            {
                var deel = new EnvelopePart { Name = d[0], PartType = (EnvelopePartType)Enum.Parse(typeof(EnvelopePartType), d[0], true), A = double.Parse(d[1], inv), U = double.Parse(d[2], inv) };
                if (d.Length > 3)
                {
                    string[] pl = d[3].Split('*');
                    deel.LineairThermalBridges.Add(new ThermalBridge { Name = "aansluiting", Psi = double.Parse(pl[0], inv), Length = double.Parse(pl[1], inv) });
                }
                for (int m = 0; m < 12; m++) deel.Q_H_sol[m] = deel.A * Math.Abs(6 - m);
                var kopie = new EnvelopePart(deel);
                double h = deel.A * deel.U + deel.LineairThermalBridges.Sum(b => b.Psi * b.Length);
                Console.WriteLine($"{deel.PartType.ToStringNL()}: A {deel.A} U {deel.U} H {h.ToString("F3", inv)} W/K, begrenzing {deel.AdjacentTo}, oriëntatie {deel.Orientation}");
                Console.WriteLine($"  Q_H_sol {deel.Q_H_sol.ToString(1, true)}; kopie: {kopie.PartType.ToStringNL()}, {kopie.LineairThermalBridges.Count} warmtebrug(gen), Q_H_sol {kopie.Q_H_sol.ToString(0, true)}");
            }
            foreach (string naam in args.Where(a => !a.Contains(':')))
            {
                var veld = typeof(PropertyIds).GetField(naam) ?? typeof(RelationIds).GetField(naam);
                Console.WriteLine($"{naam}: {(veld == null ? "onbekende sleutel" : veld.GetValue(null))}");
            }
            var gebouw = new Building { BuildingType = "Woongebouw", BuildingSubType = "Rijwoning", ConstructionYear = 1975, OrientationFront = "NE", A_g = 120 };
            var kopieGebouw = new Building(gebouw) { RenovationYear = 2020 };
            Console.WriteLine($"gebouw {gebouw.BuildingType}/{gebouw.BuildingSubType} {gebouw.ConstructionYear} {gebouw.OrientationFront} A_g {gebouw.A_g}; kopie renovatie {kopieGebouw.RenovationYear}, origineel {gebouw.RenovationYear}");
        }
    }
}
