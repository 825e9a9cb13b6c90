using System;
using System.IO;
using System.Linq;
using DhDbData;
using DhDbData.Kluis2;
using DorviNo;
using DhDocument;
using DhObject;
using DhProductPagina;
using JalviRix;
using LorsaLin;
using JalviRix.BouwModel;
using JalviRix.ObjectenLaag;

namespace Examples
{
    /// <summary>
    /// Vullen MAP [PAGINA...]: the filling program's object database in MAP (MAP/Data/Modellen/Magazijn, with 072's catalogue)
    /// as MainViewModel's connection hands it on (the document and the building model; the connection itself waits on WPF's
    /// dispatcher, which Mono lacks); per
    /// building-object type with objects its objects, the EBO list of the first one's first part object (MAP/ebo.txt), and a
    /// new object linked to the first one's part objects (naming it waits on the object thread's dispatcher); per PAGINA a
    /// product page set (MAP as the program's base folder) with a small news page and a regulations page, saved, and the sets
    /// read back.
    /// </summary>
    public static class Vullen
    {
        public static void Run(string[] args)
        {
            string pad = Path.GetFullPath(args[0]);
            DhDbFiler.SupportDirPad = Directory.CreateDirectory(pad).FullName;
            DhObject.DhDll.ApplicatieType = DhDbDataManager.DhDbApplicatieType.DataVuller;
            DhObject.DhDll.Opstarten();
            string magazijn = DocumentDiensten.OpslagMagazijnPad(pad);
            Directory.CreateDirectory(magazijn);
            var document = new DhObjectDocument { DatabaseId = Instanties.Magazijn(magazijn).DatabaseId, BestandsNaam = magazijn };
            document.Lezen();
            DhConfiguratie.HuidigProject = pad;
            Context.SetUiDispatcher();
            SyveNexObjectDocument.MaakInstantie();
            BouwModel.MaakNieuwModel(pad);
            SyveNexObjectDocument.Instantie.ZetDocument(document);
            foreach (BouwObjectType bot in SyveNexObjectDocument.Instantie.BouwObjectTypen)
            {
                var objecten = BouwObjectDiensten.GeefBouwObjectenGesorteerdAlsLijst("", bot, null, false);
                if (objecten.Count == 0)
                    continue;
                Console.WriteLine(bot.Naam + ": " + string.Join(", ", objecten.Select(o => o.Naam)));
                BouwObject nieuw = BouwObjectDiensten.MaakNieuwBouwObject(bot, false, 1);
                DeelObject[] delen = objecten[0].DeelObjecten.Values.SelectMany(l => l).ToArray();
                string ebo = Path.Combine(pad, "ebo.txt");
                try { RapportageDiensten.MaakDeelobjectEBOLijst(ebo, delen[0], false, () => false); }
                catch (ApplicationException e) { Console.WriteLine("EBO-lijst: " + e.Message); }
                Console.WriteLine(File.ReadAllText(ebo));
                foreach (DeelObject deel in delen)
                    BouwObjectDiensten.KoppelDeelObjecten(nieuw, deel, DienstenBasis.KoppelEnum.KoppelAan);
                Console.WriteLine("  nieuw met " + string.Join(", ", nieuw.DeelObjecten.Values.SelectMany(l => l).Select(d => d.Naam))
                    + "; nu " + BouwObjectDiensten.GeefBouwObjectenGesorteerdAlsLijst("", bot, null, false).Count + " objecten");
            }
            DhConfiguratie.ZetDigiHuisPad(pad);
            foreach (string pagina in args.Skip(1))
            {
                DhPPItemSet set = ProductPaginaDiensten.MaakProductPaginaItemSet(pagina);
                if (set == null)
                {
                    Console.WriteLine(pagina + ": bestaat al");
                    continue;
                }
                ProductPaginaDiensten.MaakHTMLPaginaKlein(set, "nieuws", "Nieuws van " + pagina);
                ProductPaginaDiensten.MaakHTMLPaginaRegelgeving(set, "regels", "Regels");
                Console.WriteLine("nogmaals nieuws: " + (ProductPaginaDiensten.MaakHTMLPaginaKlein(set, "nieuws", "") == null ? "geweigerd" : "toegevoegd"));
                ProductPaginaDiensten.Opslaan(set);
            }
            foreach (string pagina in ProductPaginaDiensten.GeefPaginas())
                Console.WriteLine("productpagina " + pagina + ": " + string.Join(", ", ProductPaginaDiensten.GeefPaginaDefinitie(pagina).OfType<DhPPItem>().Select(i => i.ItemType + " " + i.Bestandsnaam)));
        }
    }
}
