/*
 * Evaluates each non-blank line of a file as a formula. It parses the line, gives the variables it
 * uses the values from the NAAM=WAARDE arguments, type-checks and executes it. The same line is
 * also run through ExecuteHBO with H, B and O taken from those arguments, and everything is
 * printed on one line.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using DhEval;
using LorsaLin;

namespace Examples
{
    /// <summary>Eval FILE [NAAM=WAARDE...]: parses, type-checks and runs each formula line of FILE; also through ExecuteHBO with H, B and O.</summary>
    public static class Eval
    {
        public static void Run(string[] args)
        {
            // A name given twice makes ToDictionary throw ArgumentException.
            var waarden = args.Skip(1).Select(a => a.Split('=')).ToDictionary(d => d[0], d => d[1]);
            // If H, B or O is not given, 0 is used instead.
            double Hbo(string naam) => waarden.TryGetValue(naam, out string w) ? double.Parse(w, CultureInfo.InvariantCulture) : 0;
            foreach (string formule in File.ReadAllLines(args[0]).Where(r => r.Trim() != ""))
            {
                var evaluatie = new DhEvaluatie();
                evaluatie.Parse(formule);
                if (!evaluatie.Resultaat.Resultaat)
                {
                    Console.WriteLine($"{formule}: fout bij parsen: {evaluatie.Resultaat.Melding}");
                    continue;
                }
                // Only arguments whose names occur among the parsed formula's variables are
                // assigned.
                foreach (var w in waarden.Where(w => evaluatie.Variabelen.IndexOf(w.Key) >= 0))
                {
                    DhBasisVariabele var = evaluatie.Variabelen[w.Key];
                    // Whole numbers become int and everything else double, and WaardeType follows:
                    // "3" gives DhInt, "2.5" gives DhDouble.
                    var.Waarde = int.TryParse(w.Value, out int i) ? i : (object)double.Parse(w.Value, CultureInfo.InvariantCulture);
                    var.WaardeType = var.Waarde is int ? eItemWaardeType.DhInt : eItemWaardeType.DhDouble;
                }
                DhResultaat typen = evaluatie.CheckTypes();
                object uitkomst = evaluatie.Execute();
                string hbo = new DhEvalExpressie().ExecuteHBO(formule, Hbo("H"), Hbo("B"), Hbo("O"), out double getal) ? getal.ToString(CultureInfo.InvariantCulture) : "geen getal";
                // The outcome is printed only when evaluatie.Resultaat reports success; otherwise
                // its Melding is printed.
                Console.WriteLine($"{formule}: boom {evaluatie.ToString()}; typen {(typen.Resultaat ? "ok" : typen.Melding)}; uitkomst {(evaluatie.Resultaat.Resultaat ? Convert.ToString(uitkomst, CultureInfo.InvariantCulture) : evaluatie.Resultaat.Melding)}; HBO {hbo}");
            }
        }
    }
}
