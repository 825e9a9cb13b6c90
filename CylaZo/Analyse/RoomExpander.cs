using System;
using System.Collections.Generic;
using System.Linq;
using DhGeometrie;

namespace CylaZo.Analyse
{
    /// <summary>
    /// Rooms are drawn up to the face of their walls; for the heat-loss surfaces each room is widened over the wall
    /// to a room on the other side (of the same storey) until the two meet halfway, so a wall between two rooms
    /// becomes one shared surface at its centre line and an outer wall keeps the room's own face.
    /// </summary>
    public static class RoomExpander
    {
        /// <summary>The widest wall over which two facing rooms are joined.</summary>
        public static double MaxWandDikte = 500;

        const double Marge = 0.01;

        public static List<Room> ExpandRooms(this IEnumerable<Room> rooms)
        {
            var lijst = rooms.ToList();
            var vloeren = lijst.Select(Vloer).ToList();
            return lijst.Select((room, i) =>
            {
                if (vloeren[i] == null)
                    return room;
                var (punten, onder, boven) = vloeren[i];
                var anderen = vloeren.Where((v, j) => j != i && v != null && v.Item2 < boven - Marge && onder < v.Item3 - Marge).Select(v => v.Item1).ToList();
                var plan = new DhGeOppervlak(new DhGeBasisVlakPlat(DhGeRichting.ZAs(), new DhGePunt(0, 0, onder)),
                    new DhGePolygoon(Vergroot(punten, anderen).Select(p => new DhGePunt(p.x, p.y, 0))));
                return new Room(room.Name, plan, boven - onder);
            }).ToList();
        }

        /// <summary>The floor outline, counter-clockwise in world x and y, with the room's bottom and top; null without a floor.</summary>
        private static Tuple<List<DhGePunt>, double, double> Vloer(Room room)
        {
            var box = room.BoundingBox;
            var vloer = room.Surfaces.FirstOrDefault(s => s.BoundingBox.ZMax - box.ZMin < Marge);
            if (vloer == null)
                return null;
            var punten = vloer.BasisVlak.TransformeerNaarGlobaal(vloer.Buitenkant).PolylijnPunten.Cast<DhGePunt>().ToList();
            if (punten.Count > 1 && Afstand(punten[0], punten.Last()) < Marge)
                punten.RemoveAt(punten.Count - 1);
            if (Enumerable.Range(0, punten.Count).Sum(i => Kruis(punten[i], punten[(i + 1) % punten.Count])) < 0)
                punten.Reverse();
            return Tuple.Create(punten, box.ZMin, box.ZMax);
        }

        /// <summary>
        /// Each edge is pushed outwards by half the distance to an opposite edge of another room that faces it within
        /// MaxWandDikte, over the length they face each other; the rest of the edge stays.
        /// </summary>
        private static List<DhGePunt> Vergroot(List<DhGePunt> punten, List<List<DhGePunt>> anderen)
        {
            var uit = new List<DhGePunt>();
            for (int k = 0; k < punten.Count; k++)
            {
                DhGePunt a = punten[k], b = punten[(k + 1) % punten.Count];
                double lengte = Afstand(a, b);
                if (lengte < Marge)
                    continue;
                double ux = (b.x - a.x) / lengte, uy = (b.y - a.y) / lengte, nx = uy, ny = -ux;
                var stukken = new List<Tuple<double, double, double>>();
                foreach (var ander in anderen)
                    for (int m = 0; m < ander.Count; m++)
                    {
                        DhGePunt c = ander[m], d = ander[(m + 1) % ander.Count];
                        double l = Afstand(c, d);
                        if (l < Marge || ((d.x - c.x) * ux + (d.y - c.y) * uy) / l > -1 + 1e-9)
                            continue;
                        double afstand = (c.x - a.x) * nx + (c.y - a.y) * ny;
                        double t0 = Math.Max(0, (d.x - a.x) * ux + (d.y - a.y) * uy), t1 = Math.Min(lengte, (c.x - a.x) * ux + (c.y - a.y) * uy);
                        if (afstand > Marge && afstand <= MaxWandDikte + Marge && t1 - t0 > Marge)
                            stukken.Add(Tuple.Create(t0, t1, afstand / 2));
                    }
                uit.Add(a);
                double tot = 0;
                foreach (var (t0, t1, o) in stukken.OrderBy(s => s.Item1))
                {
                    if (t1 - Math.Max(t0, tot) < Marge)
                        continue;
                    double van = Math.Max(t0, tot);
                    uit.Add(new DhGePunt(a.x + ux * van, a.y + uy * van, 0));
                    uit.Add(new DhGePunt(a.x + ux * van + nx * o, a.y + uy * van + ny * o, 0));
                    uit.Add(new DhGePunt(a.x + ux * t1 + nx * o, a.y + uy * t1 + ny * o, 0));
                    uit.Add(new DhGePunt(a.x + ux * t1, a.y + uy * t1, 0));
                    tot = t1;
                }
            }
            // points on top of each other or on a straight line between their neighbours go
            for (int i = 0; uit.Count > 3 && i < uit.Count;)
            {
                DhGePunt vorige = uit[(i + uit.Count - 1) % uit.Count], p = uit[i], volgende = uit[(i + 1) % uit.Count];
                if (Afstand(vorige, p) < Marge || Math.Abs((p.x - vorige.x) * (volgende.y - p.y) - (p.y - vorige.y) * (volgende.x - p.x)) < Marge * Afstand(vorige, volgende))
                {
                    uit.RemoveAt(i);
                    i = Math.Max(0, i - 1);
                }
                else
                    i++;
            }
            return uit;
        }

        private static double Afstand(DhGePunt a, DhGePunt b) => Math.Sqrt((b.x - a.x) * (b.x - a.x) + (b.y - a.y) * (b.y - a.y));

        private static double Kruis(DhGePunt a, DhGePunt b) => a.x * b.y - a.y * b.x;
    }
}
