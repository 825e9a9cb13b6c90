/*
 * Manages product-page sets on disk and in memory: each set has a ".pp" definition saved through a
 * document object and a same-named directory that holds its HTML, image and other item files.
 * Creation methods check that a file name is not already used by any item in the set, write or
 * copy the file into the set directory and add a DhPPItem to the set; some save the definition
 * straight away and others leave saving to the caller. Deletion methods remove items, their main
 * files, the definition file and the directory. A static cache of searchable deel-objects, keyed
 * by name, must be filled by CacheZoekObjecten before ZoekObjecten is used. MaakTabel walks every
 * set that has a questions page and writes company and product-type links, plus SQL insert
 * statements, to the console.
 */
using LorsaLin;
using JalviRix.BouwModel;
using JalviRix.ViewModel.Events;
using DorviNo;
using DhDocument;
using DhObject;
using DhProductPagina;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace JalviRix.ObjectenLaag
{
    /// <summary>
    /// Static service for product-page sets: each set is a ".pp" definition file plus a same-named
    /// directory under Data\ProductPagina, both resolved against the Solsaren base path.
    /// </summary>
    public class ProductPaginaDiensten: DienstenBasis
    {
        // Cache zoekobjecten
        static Dictionary<string, List<DeelObject>> m_CacheDeelObjectenNaam;
        /// <summary>
        /// Chooses which object classes count as product-page objects: Bedrijven adds the catalogue
        /// class, Regelgeving adds the two regulation classes, Allemaal adds both, and the language
        /// and image classes are included in every mode.
        /// </summary>
        public enum OperatieMode { Bedrijven, Regelgeving, Allemaal }

        /// <summary>
        /// Builds the definition path relative to the base path, for example set "Nieuws" gives
        /// "Data\ProductPagina\Nieuws.pp"; callers pass it through GeefAbsoluutSolsarenPad before
        /// touching the file system.
        /// </summary>
        private static string BepaalProductPaginaSetDefinitieFileRelatief(string setnaam)
        {
            return BepaalProductPaginaDirectory() + @"\" + setnaam + ".pp";
        }
        private static string BepaalProductPaginaSetDefinitieFileRelatief(DhPPItemSet set)
        {
            return BepaalProductPaginaSetDefinitieFileRelatief(set.ItemSetNaam);
        }
        /// <summary>
        /// The link directory sits beside the set directories, so a set named "__KOPPELINGEN__"
        /// would share its directory.
        /// </summary>
        private static string BepaalVolledigeObjectLinkDirectory()
        {
            return BepaalProductPaginaDirectory() + @"\__KOPPELINGEN__";
        }
        /// <summary>
        /// For example a Guid g gives "Data\ProductPagina\__KOPPELINGEN__\" + g + ".ppo", with the
        /// Guid in its default hyphenated form.
        /// </summary>
        private static string BepaalVolledigeObjectLinkFile(Guid guid)
        {
            return BepaalVolledigeObjectLinkDirectory() + @"\" + guid.ToString() + ".ppo";
        }
        private static string BepaalProductPaginaSetDirectory(string NieuwItemSetNaam)
        {
            return BepaalProductPaginaDirectory() + @"\" + NieuwItemSetNaam;
        }
        /// <summary>
        /// Path.Combine joins the DigiHuis-level base path with a relative path; an absolute strPad
        /// would be returned unchanged by Path.Combine.
        /// </summary>
        private static string GeefAbsoluutSolsarenPad(string strPad)
        {
            return Path.Combine(DhConfiguratie.GeefBasisPad(DhConfiguratie.NivoType.DigiHuis), strPad);
        }

        private static string BepaalProductPaginaDirectory()
        {
            return @"Data\ProductPagina";
        }

        /// <summary>
        /// Every item file lives directly in its set's directory, so file names must be unique per
        /// set, which is what ItemSetBevatBestand checks.
        /// </summary>
        private static string BepaalProductItemNaam(string productpagina, string Bestandsnaam)
        {
            return BepaalProductPaginaSetDirectory(productpagina) + @"\" + Bestandsnaam;
        }

        /// <summary>
        /// Returns null and notifies the user when the definition file already exists; otherwise
        /// creates the set directory first and then saves an empty definition, so a new set always
        /// has both parts.
        /// </summary>
        internal static DhPPItemSet MaakProductPaginaItemSet(string NieuwItemSetNaam)
        {
            if (File.Exists(GeefAbsoluutSolsarenPad(BepaalProductPaginaSetDefinitieFileRelatief(NieuwItemSetNaam))))
            {
                GebruikerBerichtEvent.Stuur("Itemset met gekozen naam bestaat al");
                return null;
            }
            DhPPItemSet itemSet = new DhPPItemSet(NieuwItemSetNaam);
            // CreateDirectory does nothing if the directory is already there, so a leftover
            // directory without a definition file is reused.
            Directory.CreateDirectory(GeefAbsoluutSolsarenPad(BepaalProductPaginaSetDirectory(NieuwItemSetNaam)));
            Opslaan(itemSet);
            return itemSet;
        }

        /// <summary>
        /// The document is given the relative definition path, unlike the file operations in this
        /// class, which all use absolute paths.
        /// </summary>
        public static void Opslaan(DhPPItemSet itemSet)
        {
            DhBasisDocument defDocument = new DhPPItemSetDocument();
            defDocument.BestandsNaam = BepaalProductPaginaSetDefinitieFileRelatief(itemSet);
            defDocument.Inhoud = itemSet;
            defDocument.Opslaan();
        }

        public static string ControleerBestand(DhPPItem.DhPPItemType type, string bestand)
        {
            return null;
        }

        /// <summary>
        /// Large news item: the name with ".htm" is checked first so that no image is copied for a
        /// name that is already taken; then the image is copied into the set directory and two
        /// empty HTML pages are created. The item is only added to the set in memory; this method
        /// does not call Opslaan.
        /// </summary>
        internal static DhPPItem MaakHTMLPaginaGroot(DhPPItemSet itemset, string Bestandsnaam, string htmlPlaatje, string titel)
        {
            if (ItemSetBevatBestand(itemset, Bestandsnaam + ".htm"))
            {
                GebruikerBerichtEvent.Stuur("Er bestaat al een item met dit bestand");
                return null;
            }
            string htmlPlaatjeNaam = KopieerBestandVoorItem(itemset, htmlPlaatje);
            if (htmlPlaatjeNaam == null) return null;

            // MaakHTMLPaginas checks both page names again and returns null on a clash, in which
            // case no item is added.
            DhPPItem Item = MaakHTMLPaginas(DhPPItem.DhPPItemType.Nieuws, itemset, Bestandsnaam, titel);
            if (Item != null)
            {
                Item.HTMLPlaatjeBestandsnaam = htmlPlaatjeNaam;

                itemset.Add(Item);
            }
            return Item;
        }

        /// <summary>
        /// Small news item: a main page plus a "_uitgebreid" page, no image; added in memory
        /// without saving.
        /// </summary>
        internal static DhPPItem MaakHTMLPaginaKlein(DhPPItemSet itemset, string Bestandsnaam, string titel)
        {
            DhPPItem Item = MaakHTMLPaginas(DhPPItem.DhPPItemType.NieuwsKlein, itemset, Bestandsnaam, titel);
            if (Item != null)
            {
                itemset.Add(Item);
            }
            return Item;
        }

        /// <summary>
        /// Regulation item: only the main ".htm" page is created and no "_uitgebreid" page; added
        /// in memory without saving.
        /// </summary>
        internal static DhPPItem MaakHTMLPaginaRegelgeving(DhPPItemSet itemset, string Bestandsnaam, string titel)
        {
            DhPPItem Item = MaakHTMLPaginas(DhPPItem.DhPPItemType.RegelgevingHtml, itemset, Bestandsnaam, titel);
            if (Item != null)
            {
                itemset.Add(Item);
            }
            return Item;
        }

        /// <summary>
        /// Adds a read-more page to an existing item, e.g. "nieuws.htm" gives
        /// "nieuws_uitgebreid.htm". Unlike the creation methods, a name clash throws instead of
        /// notifying the user, and the set is saved at the end.
        /// </summary>
        internal static void MaakHTMLPaginaUitgebreid(DhPPItem item)
        {
            DhPPItemSet itemset = item.Ouder as DhPPItemSet;
            string htmlbestand = VerwijderHTMLExtensie(item.Bestandsnaam) + "_uitgebreid.htm";
            
            if (ItemSetBevatBestand(itemset, htmlbestand))
            {
                throw new ApplicationException("Uitgebreide HTML bestond niet, maar dezelfde naam wordt al wel gebruikt");
            }
            MaakHTMLPaginaIO(itemset as DhPPItemSet, htmlbestand);
            item.HTMLLeesMeerBestandsnaam = htmlbestand;

            Opslaan(itemset);
        }

        /// <summary>
        /// Strips one trailing ".htm" or ".html", ignoring case: "Pagina.HTML" does not end in
        /// ".HTM", so the first step leaves it and the second gives "Pagina"; "a.htm" becomes "a"
        /// in the first step.
        /// </summary>
        public static string VerwijderHTMLExtensie(string html)
        {
            html = VerwijderHTMLExtensieSub(html, ".htm");
            html = VerwijderHTMLExtensieSub(html, ".html");
            return html;
        }
        private static string VerwijderHTMLExtensieSub(string html, string extensie)
        {
            if (html.ToUpper().EndsWith(extensie.ToUpper()))
            {
                html = html.Substring(0, html.Length - extensie.Length);
            }
            return html;
        }

        /// <summary>
        /// Shared creation step: both target names are checked against all file fields in the set
        /// before any file is written, so a refused request leaves the disk untouched. For
        /// Bestandsnaam "info" the files are "info.htm" and, except for regulation items,
        /// "info_uitgebreid.htm".
        /// </summary>
        private static DhPPItem MaakHTMLPaginas(DhPPItem.DhPPItemType itemType,DhPPItemSet itemset, string Bestandsnaam, string titel)
        {
            string htmlbestand = Bestandsnaam + ".htm";
            string htmluitgebreidbestand = Bestandsnaam + "_uitgebreid.htm";
            
            if (ItemSetBevatBestand(itemset, htmlbestand))
            {
                GebruikerBerichtEvent.Stuur("Er bestaat al een item met dit bestand");
                return null;
            }

            // Bij regelgeving hebben we alleen een location bestand
            if (itemType != DhPPItem.DhPPItemType.RegelgevingHtml && ItemSetBevatBestand(itemset, htmluitgebreidbestand))
            {
                GebruikerBerichtEvent.Stuur("Er bestaat al een item met dit bestand");
                return null;
            }
            // Pages are written before the item exists; the item itself is not added to the set
            // here, the public callers do that.
            MaakHTMLPaginaIO(itemset as DhPPItemSet, htmlbestand);
            if (itemType != DhPPItem.DhPPItemType.RegelgevingHtml)
                MaakHTMLPaginaIO(itemset as DhPPItemSet, htmluitgebreidbestand);


            DhPPItem Item = new DhPPItem(itemType);
            Item.Bestandsnaam = htmlbestand;
            if (itemType != DhPPItem.DhPPItemType.RegelgevingHtml)
                Item.HTMLLeesMeerBestandsnaam = htmluitgebreidbestand;
            Item.HTMLTitel = titel;

            return Item;
        }

        /// <summary>
        /// Writes a minimal "&lt;HTML&gt;&lt;/HTML&gt;" page, overwriting any existing file with
        /// that name in the set directory.
        /// </summary>
        private static void MaakHTMLPaginaIO(DhPPItemSet itemset, string htmlNaam)
        {
            StreamWriter writer = new StreamWriter(GeefAbsoluutSolsarenPad(BepaalProductItemNaam(itemset.ItemSetNaam, htmlNaam)));

            writer.WriteLine("<HTML>");
            writer.WriteLine("</HTML>");
            writer.Close();
        }

        /// <summary>
        /// A name counts as used if it equals an item's main file, image file or read-more file;
        /// the comparison is exact and case-sensitive, so "A.htm" and "a.htm" are treated as
        /// different.
        /// </summary>
        private static bool ItemSetBevatBestand(DhPPItemSet itemset, string Bestandsnaam)
        {
            foreach (DhPPItem PPItem in itemset.OfType<DhPPItem>())
            {
                if (PPItem.Bestandsnaam == Bestandsnaam)
                    return true;
                if (PPItem.HTMLPlaatjeBestandsnaam == Bestandsnaam)
                    return true;
                if (PPItem.HTMLLeesMeerBestandsnaam == Bestandsnaam)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// With kopieren true the file is copied in and checked for duplicates, and null from the
        /// copy means nothing is added. With kopieren false only the name part of the path is
        /// taken, without a duplicate check or any file operation. In both cases the item is added
        /// in memory only.
        /// </summary>
        internal static DhPPItem MaakBestandItem(DhPPItemSet itemset, string Bestandsnaam, DhPPItem.DhPPItemType type, string bestand, bool kopieren=true)
        {
            string bestandsnaam = "";
            if (kopieren)
            {
                bestandsnaam = KopieerBestandVoorItem(itemset, bestand);
            }
            else
            {
                bestandsnaam = (new FileInfo(bestand)).Name;
            }
            if (bestandsnaam == null) return null;

            DhPPItem Item = new DhPPItem(type);
            Item.Bestandsnaam = bestandsnaam;
            itemset.Add(Item);
            return Item;
        }

        /// <summary>
        /// Returns only the file name, not the full path, because items store names relative to
        /// their set directory.
        /// </summary>
        private static string KopieerBestandVoorItem(DhPPItemSet itemset, string bestand)
        {
            FileInfo fileInfo = new FileInfo(bestand);
            if (ItemSetBevatBestand(itemset, fileInfo.Name))
            {
                GebruikerBerichtEvent.Stuur("Er bestaat al een item met dit bestand");
                return null;
            }
            
            string htmlPlaatjeNaam = GeefAbsoluutSolsarenPad(BepaalProductItemNaam(itemset.ItemSetNaam, fileInfo.Name));
            // Skips the copy when the source already is the target path; the check is a plain
            // string compare, so a differently written path to the same file still goes to
            // File.Copy. File.Copy overwrites an existing target.
            if (bestand != htmlPlaatjeNaam)
            {
                File.Copy(bestand, htmlPlaatjeNaam, true);
            }
            return fileInfo.Name;
        }

        /// <summary>
        /// Only a questions-page item may be created here; any other type throws. The item gets no
        /// file name and is added in memory without saving.
        /// </summary>
        internal static DhPPItem MaakLinkItem(DhPPItemSet itemset, string Bestandsnaam, DhPPItem.DhPPItemType type)
        {
            if (type != DhPPItem.DhPPItemType.VragenPagina)
            {
                throw new ApplicationException("Link maken kan alleen met vragen pagina");
            }
            DhPPItem Item = new DhPPItem(type);
            itemset.Add(Item);
            return Item;
        }

        internal static DhPPItemSet GeefPaginaDefinitie(string pagina)
        {
            return DhPPHelpers.GeefProductItemSet(pagina);
        }

        /// <summary>
        /// Lazily yields set names from the "*.pp" files in the product-page directory; nothing is
        /// read until the sequence is enumerated.
        /// </summary>
        internal static IEnumerable<string> GeefPaginas()
        {
            var files = Directory.GetFiles(GeefAbsoluutSolsarenPad(BepaalProductPaginaDirectory()), "*.pp");
            foreach(string fileName in files)
            {
                string dir=DefinitieToDirectory(new FileInfo(fileName));
                yield return dir;
            }
        }

        /// <summary>
        /// Drops the last three characters, the ".pp" extension: "Nieuws.pp" gives "Nieuws".
        /// </summary>
        private static string DefinitieToDirectory(FileInfo file)
        {
            return file.Name.Substring(0, file.Name.Length - 3);
        }

        /// <summary>
        /// The cache key is the object's name without language rule; a key matches when it contains
        /// the search text, ignoring case, so an empty search text matches every key. Objects are
        /// then filtered by mode. m_CacheDeelObjectenNaam is null until CacheZoekObjecten has run.
        /// </summary>
        internal static IEnumerable<DeelObject> ZoekObjecten(OperatieMode mode, string gezochteString)
        {
            string gezochteStringUPPER = gezochteString.ToUpper();
            foreach (string directory in m_CacheDeelObjectenNaam.Keys)
            {
                if (directory.ToUpper().Contains(gezochteStringUPPER))
                {
                    foreach (var deelobject in m_CacheDeelObjectenNaam[directory])
                    {
                        if (ZoekObjectMatch(mode, deelobject.DeelObjectType))
                        {
                            yield return deelobject;
                        }
                    }
                }
            }
        }

        private static bool ZoekObjectMatch(OperatieMode mode, DeelObjectType deelobjectType)
        {
            return IsProductPaginaDeelObject(mode, deelobjectType);
        }

        /// <summary>
        /// Replaces the whole cache on each call. Objects are gathered in Allemaal mode so that
        /// ZoekObjecten can narrow them per mode later without rebuilding.
        /// </summary>
        internal static void CacheZoekObjecten()
        {
            m_CacheDeelObjectenNaam = new Dictionary<string, List<DeelObject>>();

            foreach (var bouwObjectType in BouwObjectType.GeefAllemaal())
            {
                // Lijst met basis deelobject typen
                foreach (var deelobjectType in bouwObjectType.DeelObjectTypen)
                {
                    if (IsProductPaginaDeelObject(OperatieMode.Allemaal, deelobjectType))
                    {
                        foreach (var deelobject in DeelObjectDiensten.GeefAlleDeelObjectenAlsPlatteLijst(deelobjectType))
                        {
                            VoegtoeCache(m_CacheDeelObjectenNaam, deelobject, deelobject.NaamZonderTaalRegel);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// For example mode Regelgeving gives RegelDefinitie, Regelgeving, TaalRegel,
        /// TaalRegelTekst and AfbeeldingObject, but not BCBCatalogus.
        /// </summary>
        private static bool IsProductPaginaDeelObject(OperatieMode mode, DeelObjectType dot)
        {
            List<DhDbKlasseEnum> klassen = new List<DhDbKlasseEnum>();

            if (IsOperatieMode(OperatieMode.Bedrijven, mode))
            {
                klassen.Add(DhDbKlasseEnum.BCBCatalogus);
            }
            if (IsOperatieMode(OperatieMode.Regelgeving, mode))
            {
                klassen.Add(DhDbKlasseEnum.RegelDefinitie);
                klassen.Add(DhDbKlasseEnum.Regelgeving);
            }
            klassen.Add(DhDbKlasseEnum.TaalRegel);
            klassen.Add(DhDbKlasseEnum.TaalRegelTekst);
            klassen.Add(DhDbKlasseEnum.AfbeeldingObject);

            return klassen.Contains(dot.DhObjectType.KlasseEnum);
        }

        /// <summary>
        /// Called with the fixed mode first and the caller's mode second, so it is true when the
        /// caller asked for that mode or for Allemaal.
        /// </summary>
        private static bool IsOperatieMode(OperatieMode huidig, OperatieMode vereist)
        {
            return huidig == vereist || vereist == OperatieMode.Allemaal;
        }

        /// <summary>
        /// Objects with the same name share one list under a single key.
        /// </summary>
        private static void VoegtoeCache(Dictionary<string, List<DeelObject>> cache, DeelObject deelobject, string directory)
        {
            List<DeelObject> lijst;
            if (!cache.TryGetValue(directory, out lijst))
            {
                lijst = new System.Collections.Generic.List<DeelObject>();
                cache[directory] = lijst;
            }
            lijst.Add(deelobject);
        }

        /// <summary>
        /// Both link methods change the set's object links and save the definition at once.
        /// </summary>
        internal static void KoppelObjectAf(DhPPItemSet itemset, Guid deelobjectId)
        {
            itemset.VerwijderDeelObjectKoppeling(deelobjectId);
            Opslaan(itemset);
        }

        internal static void KoppelObject(DhPPItemSet itemset, DeelObject deelobject)
        {
            itemset.VoegtoeDeelObjectKoppeling(deelobject.ObjectId);
            Opslaan(itemset);
        }

        /// <summary>
        /// Overwrites the page with the given text; the using block closes the writer even if Write
        /// throws.
        /// </summary>
        internal static void SlaHtTMLPaginaOp(DhPPItemSet itemset, string htmlbestand, string value)
        {
            using (TextWriter tw = new StreamWriter(GeefAbsoluutSolsarenPad(BepaalProductItemNaam(itemset.ItemSetNaam, htmlbestand))))
            {
                tw.Write(value);
            }
        }

        internal static string GeefHTMLPaginaLokatie(string setnaam, string htmlbestand)
        {
            return GeefAbsoluutSolsarenPad(BepaalProductItemNaam(setnaam, htmlbestand));
        }

        internal static string LaadHTMLPagina(string setnaam, string htmlbestand)
        {
            using (TextReader tr = new StreamReader(GeefHTMLPaginaLokatie(setnaam, htmlbestand)))
            {
                return tr.ReadToEnd();
            }
        }

        /// <summary>
        /// Removes the item from its parent set, deletes only its main file (image and read-more
        /// files are left on disk) and saves the set. Only IOException from the delete is caught
        /// and reported; other exceptions propagate before the set is saved.
        /// </summary>
        internal static void VerwijderItem(DhPPItem m_Item)
        {
            DhPPItemSet set = m_Item.Ouder as DhPPItemSet;
            int index = set.IndexOf(m_Item.ObjectId);
            set.RemoveAt(index);
            if (m_Item.Bestandsnaam != null)
            {
                string pad = GeefAbsoluutSolsarenPad(BepaalProductItemNaam(set.ItemSetNaam, m_Item.Bestandsnaam));
                try
                {
                    File.Delete(pad);
                }
                catch (IOException e)
                {
                    GebruikerBerichtEvent.Stuur(@"Kan bestand " + pad + " niet verwijderen: " + e.Message);
                }
            }

            Opslaan(set);
        }

        private static IEnumerable<DhPPItem> GeefItemsVanType(DhPPItemSet dhPPItemSet,DhPPItem.DhPPItemType dhPPItemType)
        {
            return dhPPItemSet.OfType<DhPPItem>().Where(i => i.ItemType == dhPPItemType);
        }

        internal static void VerwijderItemSet(DhPPItemSet dhPPItemSet)
        {
            // ToList takes a snapshot because VerwijderItem removes from the set while the loop
            // runs; each removal also saves the definition again.
            foreach(DhPPItem item in dhPPItemSet.OfType<DhPPItem>().ToList())
            {
                VerwijderItem(item);
            }

            // Verwijder ook het documentbestand
            string pad = GeefAbsoluutSolsarenPad(BepaalProductPaginaSetDefinitieFileRelatief(dhPPItemSet));
            try
            {
                File.Delete(pad);
            }
            catch (IOException e)
            {
                GebruikerBerichtEvent.Stuur(@"Kan bestand " + pad + " niet verwijderen: " + e.Message);
            }

            // Verwijder ook de directory
            string dir = GeefAbsoluutSolsarenPad(BepaalProductPaginaSetDirectory(dhPPItemSet.ItemSetNaam));
            // Directory.Delete without recursion only succeeds on an empty directory, so files
            // left behind by VerwijderItem cause an IOException that is reported to the user.
            try
            {
                Directory.Delete(dir);
            }
            catch (IOException e)
            {
                GebruikerBerichtEvent.Stuur(@"Kan directory " + dir + " niet verwijderen: " + e.Message);
            }
        }

        internal static bool BestandBestaat(DhPPItemSet m_ItemSet, string p)
        {
            return ItemSetBevatBestand(m_ItemSet, p);
        }

        internal static void VerwijderItem(DhPPItemSet dhPPItemSet, DhPPItem.DhPPItemType dhPPItemType)
        {
            // Removes the first item of the given type; with no such item, nothing is removed.
            DhPPItem item = dhPPItemSet.OfType<DhPPItem>().FirstOrDefault(p=>p.ItemType == dhPPItemType);
            if (item != null)
                VerwijderItem(item);
        }

        /// <summary>
        /// The copy goes through the same duplicate check as new files; on success news items get
        /// the new image name and other items get it as their main file. The previous file is not
        /// deleted, and the set is saved.
        /// </summary>
        internal static string VervangPlaatje(DhPPItem m_Item, string bestand)
        {
            var set = m_Item.Ouder as DhPPItemSet;
            string bestandsnaam = KopieerBestandVoorItem(set, bestand);

            if (bestandsnaam == null) return null;
            if (m_Item.ItemType == DhPPItem.DhPPItemType.Nieuws || m_Item.ItemType == DhPPItem.DhPPItemType.NieuwsKlein)
                m_Item.HTMLPlaatjeBestandsnaam = bestandsnaam;
            else
                m_Item.Bestandsnaam = bestandsnaam;

            Opslaan(set as DhPPItemSet);
            return bestandsnaam;
        }

        /// <summary>
        /// Builds, across all sets, a map from product type to company Guids, then prints
        /// companies, product types and SQL inserts to the console. The inserts for company-type
        /// links look up ids through the BCBGuid columns of the two tables filled before them.
        /// </summary>
        public static void MaakTabel()
        {
            IEnumerable<string> pagina = GeefPaginas();
            HashSet<Guid> bedrijfIds = new HashSet<Guid>();
            Dictionary<DhDeelObject, HashSet<Guid>> kopdInformatie = new Dictionary<DhDeelObject, HashSet<Guid>>();
            foreach (string p in pagina)
            {
                MaakTabelInformatie(GeefPaginaDefinitie(p), kopdInformatie);
            }
            foreach(var bedrijven in kopdInformatie.Values)
            {
                // Merges the company sets of all types so that each company is listed and inserted
                // only once.
                bedrijfIds.UnionWith(bedrijven);
            }
            // Output
            Console.WriteLine("VragenKoppelingen output" + "\nBedrijven:");
            foreach (Guid p in bedrijfIds)
            {
                DhBouwObject obj = DhBouwModel.Model[p] as DhBouwObject;
                Guid guid = obj.ObjectId;
                Console.WriteLine(guid.ToString() + "\t" + obj.Naam);
            }

            Console.WriteLine("\nSoorten:");
            foreach (DhDeelObject p in kopdInformatie.Keys.ToList())
            {
                Guid guid = p.ObjectId;
                Console.WriteLine(guid.ToString() + "\t" + p.Naam);
            }

            Console.WriteLine("\nSQL met koppelingen:");
            foreach (Guid p in bedrijfIds)
            {
                DhBouwObject obj = DhBouwModel.Model[p] as DhBouwObject;
                Console.WriteLine(@"INSERT INTO [Platform].[dbo].[BCB_BedrijfKoppelingen] ([BCBGuid]) VALUES ('" + obj.ObjectId.ToString() + @"')");
            }
            foreach (DhDeelObject p in kopdInformatie.Keys.ToList())
            {
                // Single quotes in the name are doubled so the SQL string literal stays intact; a
                // null name becomes an empty string.
                Console.WriteLine(@"INSERT INTO [Platform].[dbo].[BCB_ProduktSoorten]([BCBGuid],[Naam])VALUES('" + p.ObjectId.ToString() + @"', '" +
                                                                (p.Naam ?? "").Replace("'", "''") +  @"')");
            }
            foreach(var p in kopdInformatie.Keys)
            {
                foreach(var bedrijven in kopdInformatie[p])
                    Console.WriteLine(@"INSERT INTO [Platform].[dbo].[BCB_ProduktSoortBedrijven]
							([BCB_ProduktSoorten_Id],[Bedrijven_Id])
								SELECT p.Id As BCB_ProduktSoorten_Id, b.[Bedrijven_Id] As Bedrijven_Id
								FROM [BCB_ProduktSoorten] p, [BCB_BedrijfKoppelingen] b
								WHERE p.BCBGuid = '" + p.ObjectId.ToString() + "' AND " +
                                    "b.BCBGuid ='" + bedrijven.ToString() + "'");
            }

            Console.WriteLine("\nEOF");
        }

        /// <summary>
        /// Only sets that contain a questions-page item are used; the cast expects every element of
        /// the set to be a DhPPItem. Linked catalogue objects add all their related companies, and
        /// every other linked object counts as a product type. Each product type in the set is
        /// linked to all companies of that set.
        /// </summary>
        private static void MaakTabelInformatie(DhPPItemSet set, Dictionary<DhDeelObject, HashSet<Guid>> abonnementen)
        {
            bool vragenPagina = false;
            foreach(var item in set)
            {
                if (((DhPPItem)item).ItemType == DhPPItem.DhPPItemType.VragenPagina)
                {
                    vragenPagina = true;
                }
            }
            if (vragenPagina == false) return;

            HashSet<Guid> bedrijven = new HashSet<Guid>();
            List<DhDeelObject> soorten = new List<DhDeelObject>();
            foreach (DhPPObjectKoppeling p in set.GeefObjectKoppelingen())
            {
                DhDeelObject deelObj = DhBouwModel.Model[p.ObjectId] as DhDeelObject;
                if (deelObj.Klasse == DhDbKlasseEnum.BCBCatalogus)
                {
                    DhBasisGuidLijst objectList = DhBouwModel.Model.GeefObjecten(deelObj, DhDbKlasseEnum.Bedrijf);
                    for(int i=0;i<objectList.Count;i++)
                    {
                        DhBouwObject o = DhBouwModel.Model[objectList[i]] as DhBouwObject;
                        bedrijven.Add(o.ObjectId);
                    }
                }
                else
                {
                    soorten.Add(deelObj);
                }
            }
            // For example set 1 links catalogue C (companies A, B) with types S1 and S2, giving S1
            // and S2 both {A, B}. Set 2 links S1 with a catalogue holding D, giving S1 {A, B, D}
            // and leaving S2 at {A, B}.
            foreach(var soort in soorten)
            {
                HashSet<Guid> lijst;
                HashSet<Guid> nieuwelijst;
                if (!abonnementen.TryGetValue(soort, out lijst))
                {
                    // A first entry stores this set's company set itself, so several types can
                    // share one instance.
                    nieuwelijst = bedrijven;
                }
                else
                {
                    // An existing entry is copied before the union so that a set shared with other
                    // types is never changed.
                    nieuwelijst = new HashSet<Guid>(lijst);
                    nieuwelijst.UnionWith(bedrijven);
                }
                abonnementen[soort] = nieuwelijst;
            }
        }
    }
}
