using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Regelgeving.ISSO51;

namespace Examples
{
    /// <summary>
    /// ISSO51 INVOER.txt [T_e]: the heat loss per room and the required heating capacity of a dwelling after
    /// ISSO 51. INVOER lines: `gebouw EIGENSCHAP=WAARDE...` (ISSO51Building), `ruimte NAAM EIGENSCHAP=WAARDE...`
    /// (ISSO51Room), `deel RUIMTE EIGENSCHAP=WAARDE... [naar=RUIMTE]` (ISSO51EnvelopePart of RUIMTE, next to
    /// the room named by naar). Without T_e the design outdoor temperature follows from the building.
    /// </summary>
    public static class ISSO51
    {
        public static void Run(string[] args)
        {
            var inv = CultureInfo.InvariantCulture;
            var building = new ISSO51Building();
            var ids = new Dictionary<string, Guid>();
            Func<string, Guid> id = n => ids.ContainsKey(n) ? ids[n] : (ids[n] = Guid.NewGuid());
            foreach (string[] w in File.ReadAllLines(args[0]).Select(l => l.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)).Where(w => w.Length > 0))
            {
                object doel = building;
                if (w[0] == "ruimte")
                    building.Rooms[id(w[1])] = (ISSO51Room)(doel = new ISSO51Room { Name = w[1] });
                else if (w[0] == "deel")
                    building.Rooms[id(w[1])].EnvelopeParts.Add((ISSO51EnvelopePart)(doel = new ISSO51EnvelopePart()));
                foreach (string[] kv in w.Skip(1).Where(x => x.Contains('=')).Select(x => x.Split('=')))
                {
                    if (kv[0] == "naar")
                    {
                        ((ISSO51EnvelopePart)doel).AdjacentRoomId = id(kv[1]);
                        continue;
                    }
                    var p = doel.GetType().GetProperty(kv[0]);
                    Type t = Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType;
                    p.SetValue(doel, t.IsEnum ? Enum.Parse(t, kv[1]) : Convert.ChangeType(kv[1], t, inv));
                }
            }
            var calculation = new ISSO51Calculation(building);
            double? T_e = args.Length > 1 ? double.Parse(args[1], inv) : (double?)null;
            double Phi = calculation.CalculateBuildingHeatingCapacity(T_e);
            Console.WriteLine($"T_e {building.T_e.ToString("F1", inv)} °C");
            foreach (var n in ids.Keys.Where(n => building.Rooms.ContainsKey(n == null ? Guid.Empty : ids[n])))
            {
                ISSO51Room r = building.Rooms[ids[n]];
                Console.WriteLine($"{n}: T_i {r.T_i.ToString("F1", inv)} A_u {r.A_u.ToString("F2", inv)} Phi_T {r.Phi_T.ToString("F1", inv)} Phi_V {r.Phi_V.ToString("F1", inv)} Phi_hu {r.Phi_hu.ToString("F1", inv)} Phi_HL {r.Phi_HL.ToString("F1", inv)} W");
            }
            Console.WriteLine($"Phi_ven {building.Phi_ven.ToString("F1", inv)} W, aansluitvermogen {Phi.ToString("F1", inv)} W");
        }
    }
}
