/*
 * Parses each argument under nl-NL, where the comma is the decimal separator ("12,345" is 12.345),
 * and prints it through the Regelgeving number extensions: two decimals, area text and rounding,
 * and upward rounding to one decimal.
 */
using System;
using System.Globalization;
using Regelgeving;

namespace Examples
{
    /// <summary>Regelgeving GETAL...: the Dutch rounding and formatting of each number.</summary>
    public static class Regelgeving
    {
        public static void Run(string[] args)
        {
            var nl = System.Threading.Thread.CurrentThread.CurrentCulture = new CultureInfo("nl-NL");
            foreach (string arg in args)
            {
                double getal = double.Parse(arg, nl);
                Console.WriteLine($"{arg}: 2 decimalen {getal.ToString(2)}, oppervlak {getal.ToStringOpp()} ({getal.AfrondenOpp()}), naar boven {getal.AfrondenNaarBoven(1)}");
            }
        }
    }
}
