/*
 * Imports a recipe from a text file and stops if that fails, then prints the recipe's check
 * messages and assigns command-line values to named variables. A runtime copy is made only after
 * these assignments. The recipe then either runs at once or is stepped through DhReDebug. After
 * the run, or after each step, Toon prints every runtime variable.
 */
using System;
using System.Globalization;
using System.Linq;
using DhGeometrie;
using FenteNia;
using LorsaLin;

namespace Examples
{
    /// <summary>
    /// FenteNia uitvoeren RECEPT.txt [NAAM=WAARDE]... : imports a recipe in its text form into a recipe document, checks it, runs it with the given
    ///                          input values and prints its variables (geometry: its 3D elements and their boxes).
    ///                          A value blok:dx,dy,dz is a geometry holding one box of that size at the origin.
    /// FenteNia stap RECEPT.txt [NAAM=WAARDE]... : steps through the recipe as the debugger does (step in), printing each
    ///                          operation that stops the run and the variables after it.
    /// </summary>
    public static class FenteNia
    {
        public static void Run(string[] args)
        {
            IFenteNiaService.InitaliseerDhDll();
            var doc = new FenteNiaDocument { BestandsNaam = System.IO.Path.GetFullPath(args[1]) };
            DhResultaat r = doc.Importeren();
            Console.WriteLine($"lezen {args[1]}: {r.Resultaat} {r.Melding}");
            if (!r.Resultaat) return;
            DhReRecept recept = (DhReRecept)doc.Inhoud;
            Console.WriteLine($"recept {recept.Naam}: {recept.Variabelen.Count} variabelen, {recept.Operaties.Count} operaties");
            var controle = new DhResultaten();
            recept.Controleer(controle);
            for (int i = 0; i < controle.Count; i++) Console.WriteLine("  controle: " + controle[i].Melding);
            foreach (string a in args.Skip(2))
            {
                // The split is at the first '=' only, so a value may itself contain '='. An
                // argument without '=' makes d[1] throw.
                string[] d = a.Split(new[] { '=' }, 2);
                DhReVariabele v = recept.Variabelen[d[0]];
                if (v == null) { Console.WriteLine("onbekende variabele " + d[0]); continue; }
                // All values are set before MaakRuntimeData is called. "blok:2,1,3" builds a 2 by
                // 1 by 3 box, and any other text is parsed according to the variable's own type.
                v.Waarde = d[1].StartsWith("blok:") ? Blok(d[1].Substring(5)) : DhWaarde.WaardeFromString(v.WaardeType, d[1]);
            }
            var runtime = (DhReRuntimeRecept)recept.MaakRuntimeData();
            // Only the word "stap" selects stepping; any other first argument runs the recipe in
            // one go.
            if (args[0] == "stap") Stap(recept, runtime);
            else
            {
                bool ok = recept.VoerUit(runtime);
                Console.WriteLine($"uitvoeren: {ok} {runtime.Resultaat?.Melding}");
                Toon(runtime);
            }
        }

        static void Stap(DhReRecept recept, DhReRuntimeRecept runtime)
        {
            runtime.Variabelen.InitialiseerWaarden();
            var debug = new DhReDebug { StepType = DhReDebugStepType.StepIn };
            debug.Initialiseer(recept, runtime);
            for (int n = 1; ; n++)
            {
                // Each pass clears BeginGevonden and runs from the current begin operation.
                // EindOperatie, where it stopped, becomes the next pass's start.
                debug.BeginGevonden = false;
                bool ok = recept.Ontkever(debug);
                Console.WriteLine($"stap {n}: {ok} {(ok ? "" : runtime.Resultaat?.Melding)}");
                Toon(runtime);
                // Stepping ends on a failure, when no stopping operation was found, or when the
                // runtime reports the recipe's end.
                if (!ok || !debug.EindeGevonden || runtime.ReceptEinde) break;
                Console.WriteLine("  volgende: " + debug.EindOperatie);
                debug.ZetBeginOperatie(recept, debug.EindOperatie);
            }
        }

        static DhGeGeometrie Blok(string maten)
        {
            // The invariant culture makes "2.5,1,3" read as 2.5 whatever the locale. Fewer than
            // three numbers throws below.
            double[] m = maten.Split(',').Select(s => double.Parse(s, CultureInfo.InvariantCulture)).ToArray();
            var g = new DhGeGeometrie();
            g.Model3D.Add(new DhGe3DElement(new DhGePunt(), new DhGeRichting(m[0], 0, 0), new DhGeRichting(0, m[1], 0), new DhGeRichting(0, 0, m[2])));
            return g;
        }

        static void Toon(DhReRuntimeRecept runtime)
        {
            for (int i = 0; i < runtime.Variabelen.Count; i++)
            {
                DhReVariabele v = runtime.Variabelen[i];
                object w = v.Waarde;
                string t = w is DhGeGeometrie g ? $"3D {g.Model3D.Count}: " + string.Join(", ", g.Model3D.Cast<DhGeElement>().Select(e => Box(e.BoundingBox)))
                    : w is DhGePunt p ? P(p) : DhReVerzameling.IsVerzameling(w) ? L(new DhReVerzameling(w))
                    : w?.ToString() ?? "-";
                Console.WriteLine($"  {v.Naam} = {t}");
            }
        }

        static string L(DhReVerzameling l) => "[" + string.Join(", ", Enumerable.Range(0, l.Count).Select(i => l[i] is DhGePunt q ? P(q) : l[i]?.ToString())) + "]";
        /// <summary>
        /// The 0.## format drops trailing zeros, so the values 1.5, 2 and 0.333 print as (1.5, 2,
        /// 0.33).
        /// </summary>
        static string P(DhGePunt p) => string.Format(CultureInfo.InvariantCulture, "({0:0.##}, {1:0.##}, {2:0.##})", p.x, p.y, p.z);
        static string Box(DhGeBoundingBox b) => b.Empty ? "leeg" : P(b.LinksOnderVoor) + "-" + P(b.RechtsBovenAchter);
    }
}
