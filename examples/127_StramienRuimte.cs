using System;
using System.Globalization;
using System.Linq;
using DhGeometrie;
using Stramien.Ruimte;

namespace Examples
{
    /// <summary>
    /// RuimteTekst NAAM:x,y;x,y;x,y... : per room outline (mm) the room label that DhRuimteGeometrie.CreateRoomTexts puts on a plan
    /// (name and area in m2, from the lower-left to the upper-right corner of the outline).
    /// </summary>
    public static class RuimteTekst
    {
        public static void Run(string[] args)
        {
            var geo = new DhGeGeometrie();
            var plan = new DhGe2DModel();
            foreach (var a in args.Select(a => a.Split(':')))
            {
                var p = new DhGePunten();
                foreach (var xy in a[1].Split(';').Select(t => t.Split(',').Select(v => double.Parse(v, CultureInfo.InvariantCulture)).ToArray()))
                    p.Add(new DhGePunt(xy[0], xy[1], 0));
                DhRuimteGeometrie.CreateRoomTexts(geo, plan, null, new DhGeOppervlak(new DhGePolygoon(p)), a[0]);
                var label = (DhGe2DObleroParametrischePlaatsing)plan[plan.Count - 1];
                Console.WriteLine($"{a[0]}: {label.Code} bij {label.Transformatie.GeefVeld(0, 3):0},{label.Transformatie.GeefVeld(1, 3):0}: \"{label.GeefTekstWaarde("$1").Replace("\n", "|")}\"");
            }
            Console.WriteLine("definities: " + string.Join(", ", geo.ModelDefinities.Cast<IDhGeModelDefinitie>().Select(d => d.Code)));
        }
    }
}
