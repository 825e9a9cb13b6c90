using System;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Forms;
using BelnoNor;

namespace Examples
{
    /// <summary>
    /// Invoer getal TEKST...: types each text into a RealBox and prints the value and validity it reports.
    /// Invoer schaal KOP,KOP,... KOL,KOL...: a HeaderScopeControl with these column heads; each further
    /// argument selects columns in the next row (exclusive: a column stays in the last row that took it).
    /// </summary>
    public static class Invoer
    {
        public static void Run(string[] args)
        {
            if (args.Length > 0 && args[0] == "getal")
            {
                RealBox Box = new RealBox();
                Box.GeldigheidVeranderd += (s, e) => Console.WriteLine("  geldigheid: " + e.Geldigheid);
                foreach (string Tekst in args.Skip(1))
                {
                    Console.WriteLine("\"" + Tekst + "\"");
                    ((TextBox)Box).Text = Tekst;
                    Console.WriteLine("  waarde: " + Box.Waarde + ", geldig: " + Box.Geldigheid);
                }
            }
            else if (args.Length > 1 && args[0] == "schaal")
            {
                HeaderScopeControl Scope = new HeaderScopeControl();
                StringCollection Koppen = new StringCollection();
                Koppen.AddRange(args[1].Split(','));
                Scope.Headers = Koppen;
                Scope.RowCount = args.Length - 2;
                for (int Rij = 0; Rij < Scope.RowCount; Rij++)
                    Scope.SetSelectedColumns(Rij, args[Rij + 2].Split(',').Select(int.Parse).ToArray());
                for (int Rij = 0; Rij < Scope.RowCount; Rij++)
                    Console.WriteLine("rij " + Rij + ": " + string.Join(" ", Scope.GetSelectedColumns(Rij).Select(k => Koppen[k])));
            }
        }
    }
}
