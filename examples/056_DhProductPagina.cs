/*
 * Sets the base folder, turns every argument after it that doesn't start with '+' or '-' into an
 * item set through DhPPHelpers.GeefProductItemSet, and prints each set. The '+' and '-' arguments
 * then add or remove links on the first set only. That set is saved under its own name into the
 * DigiHuis-level product page folder. The document's cache is then dropped and the link cache for
 * that level is read and listed per set.
 */
using System;
using System.IO;
using System.Linq;
using DhProductPagina;
using LorsaLin;

namespace Examples
{
    /// <summary>
    /// ProductPagina BASISMAP SET... [+GUID|-GUID]...: loads each item set from
    /// BASISMAP\Data\ProductPagina\SET.pp and prints its items, file locations and links; adds or
    /// removes links of the first set, saves it and prints the link cache read from the folder.
    /// </summary>
    public static class ProductPagina
    {
        public static void Run(string[] args)
        {
            DhProductPagina.DhDll.Opstarten();
            DhConfiguratie.ZetDigiHuisPad(args[0]);
            // a[0] throws on an empty argument. Where keeps argument order, so Sets[0] is the
            // first set named on the command line, and every later use of Sets[0] throws if no set
            // was named.
            var Sets = args.Skip(1).Where(a => a[0] != '+' && a[0] != '-').Select(DhPPHelpers.GeefProductItemSet).ToList();
            foreach (var Set in Sets)
            {
                Console.WriteLine("Set " + Set.ItemSetNaam + ": " + Set.Count + " items, koppelingen " + string.Join(", ", Set.GeefObjectKoppelingen().Select(k => k.ObjectId)));
                for (int i = 0; i < Set.Count; i++)
                    Console.WriteLine("  " + Set[i].ItemType + " " + Set[i].GeefBestandsSolsarenLokatie() + " " + Set[i].GeefHTMLPlaatjeSolsarenLokatie() + " " + Set[i].GeefHTMLLeesMeerSolsarenLokatie() + " vanaf " + Set[i].GeldigVanaf);
            }
            foreach (var Arg in args.Where(a => a[0] == '+' || a[0] == '-'))
            {
                // The text after the sign must parse as a Guid, otherwise the constructor throws
                // FormatException before anything is saved.
                if (Arg[0] == '+') Sets[0].VoegtoeDeelObjectKoppeling(new Guid(Arg.Substring(1)));
                else Sets[0].VerwijderDeelObjectKoppeling(new Guid(Arg.Substring(1)));
            }
            var Document = new DhPPItemSetDocument();
            Document.ForceerBestandsNaam(Path.Combine(DhConfiguratie.GeefProductPaginaPad(DhConfiguratie.NivoType.DigiHuis), Sets[0].ItemSetNaam + ".pp"));
            Document.Inhoud = Sets[0];
            Console.WriteLine("Opgeslagen: " + Document.Opslaan().Resultaat);
            Document.VerwijderCache();
            var Cache = DhPPHelpers.LeesProductKoppelingen(DhConfiguratie.NivoType.DigiHuis);
            foreach (var Set in Sets)
                foreach (var Id in Cache.GeefObjectId(Set.ItemSetNaam))
                    Console.WriteLine("Koppeling " + Set.ItemSetNaam + " - " + Id + " (sets: " + string.Join(", ", Cache.GeefItemSets(Id)) + ")");
        }
    }
}
