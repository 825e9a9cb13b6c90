/*
 * Solves one of four kinds of problem read from a text file, chosen by the first argument. Blank
 * lines are dropped and each remaining line is split on spaces. G parses a number with the
 * invariant culture, V copies an array into a DhVector, and T prints a vector. Each case feeds the
 * token lists to its own solver and prints the outcome.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using DhOplosser;

namespace Examples
{
    /// <summary>
    /// Oplosser simplex|stelsel|kwadraten|keuze FILE: a linear program (line 1 the objective, then "a1 .. an max"),
    /// a system (line 1 the count, then "x K W", "verschil VAN TOT W", "verhouding BRON DOEL V W" or "som S"),
    /// a least-squares line ("x y" lines), or a choice of options ("Type: naam=waarde ..." lines, then
    /// "uitsluiting T1 O1 T2 O2" or "verplicht T1 O1 T2 O2"; the best sums of values win).
    /// </summary>
    public static class Oplosser
    {
        /// <summary>
        /// Invariant culture: "2.5" parses; "2,5" throws FormatException.
        /// </summary>
        static double G(string s) => double.Parse(s, CultureInfo.InvariantCulture);
        static DhVector V(double[] w) { var v = new DhVector(w.Length); for (int i = 0; i < w.Length; i++) v[i] = w[i]; return v; }
        /// <summary>
        /// Up to three decimals with trailing zeros dropped: 1.23456 prints "1.235" and 2.0 prints
        /// "2".
        /// </summary>
        static string T(DhVector v) => string.Join(" ", Enumerable.Range(0, v.Aantal).Select(i => v[i].ToString("0.###", CultureInfo.InvariantCulture)));

        public static void Run(string[] args)
        {
            // Lines holding only whitespace are dropped, and RemoveEmptyEntries collapses repeated
            // spaces.
            var regels = File.ReadAllLines(args[1]).Where(r => r.Trim() != "").Select(r => r.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries)).ToList();
            switch (args[0])
            {
                case "simplex":
                    // The variable count is the number of tokens on the first line, e.g. "3 2"
                    // gives two variables.
                    var lp = new DhSimplexOplosser(regels[0].Length);
                    lp.ZetDoelFunctie(V(regels[0].Select(G).ToArray()));
                    foreach (var r in regels.Skip(1))
                        lp.VoegVoorwaardeToe(V(r.Take(r.Length - 1).Select(G).ToArray()), G(r.Last()));
                    // The return value of LosOp is not checked; x is printed as given.
                    lp.LosOp(out DhVector x);
                    Console.WriteLine("x = " + T(x));
                    break;
                case "stelsel":
                    var st = new DhVergelijking(int.Parse(regels[0][0]));
                    foreach (var r in regels.Skip(1))
                    {
                        // The first token chooses the call: "x 0 5" sets unknown 0 to 5, and any
                        // unrecognised keyword is taken as a sum with r[1] as its value.
                        bool ok = r[0] == "x" ? st.VoegVergelijkingToe(int.Parse(r[1]), G(r[2]), out _)
                            : r[0] == "verschil" ? st.VoegVergelijkingToe(int.Parse(r[1]), int.Parse(r[2]), G(r[3]), out _)
                            : r[0] == "verhouding" ? st.VoegVerhoudingToe(int.Parse(r[1]), int.Parse(r[2]), G(r[3]), G(r[4]), out _)
                            : st.VoegSomToe(G(r[1]), out _);
                        // A rejected line is printed and the remaining lines are still added.
                        if (!ok) Console.WriteLine("tegenstrijdig: " + string.Join(" ", r));
                    }
                    // On failure, the equation index from LosOp and the AantalTeKort count are
                    // printed instead of a solution.
                    Console.WriteLine(st.LosOp(out DhVector opl, out int mis) ? "x = " + T(opl) : $"niet op te lossen (vergelijking {mis}, {st.AantalTeKort()} te kort)");
                    break;
                case "kwadraten":
                    // Column 0 gives the x values and column 1 the y values; a line with a single
                    // token throws IndexOutOfRangeException.
                    var kk = new DhKleinsteKwadratenOplosser(V(regels.Select(r => G(r[0])).ToArray()), V(regels.Select(r => G(r[1])).ToArray()));
                    Console.WriteLine(kk.LosOp() ? $"snijpunt x-as {kk.SnijpuntX:0.###}, y-as {kk.SnijpuntY:0.###}" : "ongelijke of lege reeksen");
                    break;
                case "keuze":
                    var bb = new DhBranchBound { MaxTeVindenOplossingen = 3 };
                    foreach (var r in regels.Where(r => r[0].EndsWith(":")))
                    {
                        var type = new DhBranchBoundOptieType { Naam = r[0].TrimEnd(':') };
                        // "Ketel: a=1 b=2" makes type Ketel with options a (Tag 1.0) and b (Tag
                        // 2.0); an option without '=' throws.
                        type.Opties.AddRange(r.Skip(1).Select(o => new DhBranchBoundOptie { Naam = o.Split('=')[0], Tag = G(o.Split('=')[1]) }));
                        bb.OptieTypes.Add(type);
                    }
                    foreach (var r in regels.Where(r => !r[0].EndsWith(":")))
                    {
                        int[] n = r.Skip(1).Select(int.Parse).ToArray();
                        // Any keyword other than "uitsluiting" is passed to ZetVerplichting, with
                        // the four integers in their given order.
                        if (r[0] == "uitsluiting") bb.ZetUitsluiting(n[0], n[1], n[2], n[3]);
                        else bb.ZetVerplichting(n[0], n[1], n[2], n[3], false);
                    }
                    // o holds one chosen option index per type, and the objective adds their Tags:
                    // choosing b of Ketel (2) and a type's option tagged 3 scores 5.
                    bb.DoelFunctie = (p, o) => o.Select((keuze, t) => (double)p.OptieTypes[t].Opties[keuze].Tag).Sum();
                    bb.LosOp();
                    Console.WriteLine($"{bb.AantalTeBerekenenOplossingen} combinaties");
                    foreach (var o in bb.Oplossingen)
                    {
                        var tekst = new StringBuilder();
                        bb.OplossingToString(o, tekst);
                        Console.WriteLine($"{o.Waarde}: {tekst}");
                    }
                    break;
            }
        }
    }
}
