using System;
using System.IO;
using System.Linq;
using DhCufDef;

namespace Examples
{
    /// <summary>
    /// Cuf DEFINITIE.cuf KOPIE.cuf NAAM=WAARDE...: reads an estimate definition document, saves it
    /// as KOPIE.cuf and reads that back, fills its variables, generates the estimate and prints
    /// its CUF XML with the contract sum.
    /// </summary>
    public static class Cuf
    {
        public static void Run(string[] args)
        {
            DhCufDef.DhDll.Opstarten();
            var Definitie = new DhCuDocument();
            Definitie.ForceerBestandsNaam(Path.GetFullPath(args[0]));
            if (Definitie.Inhoud == null) { Console.WriteLine(Definitie.Lezen().Melding); return; }
            var Kopie = new DhCuDocument();
            Kopie.ForceerBestandsNaam(Path.GetFullPath(args[1]));
            Kopie.Inhoud = Definitie.Inhoud.Copy() as DhCuInhoud;
            Console.WriteLine("Opgeslagen: " + Kopie.Opslaan().Resultaat);
            Kopie.VerwijderCache();
            var Inhoud = Kopie.Inhoud as DhCuInhoud;
            foreach (var Var in Inhoud.Variabelen.Cast<LorsaLin.DhBasisVariabele>())
            {
                string Waarde = args.Skip(2).FirstOrDefault(a => a.StartsWith(Var.Naam + "="))?.Substring(Var.Naam.Length + 1);
                if (Waarde != null) Var.Waarde = double.TryParse(Waarde, out double Getal) ? (object)Getal : Waarde;
                Console.WriteLine("Variabele " + Var.Naam + " = " + Var.Waarde);
            }
            var Begroting = new DhCuInhoud();
            Begroting.GenereerCuf(Inhoud);
            Console.WriteLine("Compleet: " + Begroting.IsCompleet);
            var Cuf = Begroting.GenereerCufXml(out double Aanneemsom);
            Console.WriteLine("Aanneemsom: " + Aanneemsom);
            Console.WriteLine(Cuf.DocumentElement.ChildNodes[1].OuterXml);
        }
    }
}
