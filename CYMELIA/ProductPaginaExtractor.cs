/*
 * Builds the data for a product page from the current search state. It gathers product-page item
 * sets linked to the deel objects of the selection, stores their date-valid items per item type in
 * a ProductPaginaSessie, and picks the banners, large and small news images and company logos to
 * show. Item sets are found through a static link cache, loaded on first use, that maps
 * deel-object ids to item-set names. BepaalProductPaginaItemSets must run first to fill the
 * session that GeefNieuwsItems and the Bepaal methods read. Selection prefers items whose priority
 * window covers now; otherwise it draws a random subset, and short results are padded with items
 * of the abstract company, so paths and companies are appended to caller lists index by index.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using LorsaLin;
using DorviNo;
using DhDocument;
using DhObject;
using DhProductPagina;

namespace CYMELIA
{
    /// <summary>
    /// Bevat presentatie-specifieke functionaliteit ten aanzien van productpaginagegevens
    /// </summary>
    public class ProductPaginaExtractor
    {
        /// <summary>
        /// Upper limits passed on as the aantal argument: five banners to GeefNieuwsItems and
        /// GeefActieveBedrijvenPremiumBannerItems, eight large logos to GeefBedrijvenPlusItems, and
        /// 24 basic logos to GeefBedrijvenInfoBasis. cMaxBanners and cMaxLogosPlus also become the
        /// padding target when nothing at all was found.
        /// </summary>
        public const int cMaxBanners = 5;
        public const int cMaxLogosPlus = 8;
        public const int cMaxLogosBasis = 24;

        /// <summary>
        /// Padding floors. When fewer items were found, BepaalBannerItems tops up to cMinBanners
        /// and BepaalLogoGroot tops up to cMinLogosPlus, using items of the abstract company.
        /// </summary>
        public const int cMinBanners = 1;
        public const int cMinLogosPlus = 2;
        public const int cMinLogosBasis = 8;

        /// <summary>
        /// Per-session store, filled by VerwerkProductPaginaItemSets and read by GeefNieuwsItems
        /// and the GeefNieuwsItemsBestandsnaam overloads.
        /// </summary>
        public class ProductPaginaSessie
        {
            /// <summary>
            /// Maps each item type to its items. The inner dictionary is used as a set, and every
            /// value written to it in this class is 0. The property returns the live dictionary, so
            /// a caller that clears it or adds to it changes the session itself.
            /// </summary>
            public Dictionary<DhPPItem.DhPPItemType, Dictionary<DhPPItem, int>> NieuwsItemsPerType
            {
                get
                {
                    return m_NieuwsItemsPerType;
                }
            }

            private Dictionary<DhPPItem.DhPPItemType, Dictionary<DhPPItem, int>> m_NieuwsItemsPerType = new Dictionary<DhPPItem.DhPPItemType, Dictionary<DhPPItem, int>>();
        }

        public enum ProductPaginaType
        {
            NieuwsPagina,
            RegelgevingPagina
        }

        /// <summary>
        /// Result of ToonProductPagina: which page the caller should show for the current search
        /// state.
        /// </summary>
        public enum ProductPaginaFlow
        {
            ToonProduct,
            ToonProductPagina,
            ToonBedrijfsPagina
        }


        // Wordt gebruikt om PP koppelingen op te slaan 
        static DhPPHelpersCache ms_ProductPaginaKoppelingenCache = null;

        /// <summary>
        /// Bepaalt de productpagina-itemsets.
        /// </summary>
        public static void BepaalProductPaginaItemSets(ZoekController zoekController, ProductPaginaSessie sessie)
        {
            // Sessieinformatie previewen leegmaken.
            Opruimen(sessie);

            // Bepaal productpagina-itemsets.
            Dictionary<DhPPItemSet, int> productPaginaItemsets = GeefProductPaginaItemSets(zoekController);
            // Opruimen runs first so that items from an earlier search do not survive in the
            // session. This call then keeps only the date-valid items of each set, grouped by
            // ItemType. GeefNieuwsItems finds nothing until this has run.
            VerwerkProductPaginaItemSets(sessie, productPaginaItemsets);
        }

        /// <summary>
        /// An aantal of -1 turns off random selection. When no item has an active priority window,
        /// all valid items of the type are returned.
        /// </summary>
        public static List<DhPPItem> GeefNieuwsItems(ProductPaginaSessie sessie, DhPPItem.DhPPItemType nieuwsItemType)
        {
            return GeefNieuwsItems(sessie, nieuwsItemType, -1);
        }

        /// <summary>
        /// Items whose priority window covers now are returned sorted by PrioriteitVanaf, whatever
        /// aantal is. If there are none, aantal -1 returns all date-valid items in dictionary
        /// order, and any other value returns a random subset of at most aantal. An unknown type or
        /// an empty session gives an empty list. Example: three valid items, none prioritised,
        /// aantal 5 gives all three in random order.
        /// </summary>
        public static List<DhPPItem> GeefNieuwsItems(ProductPaginaSessie sessie, DhPPItem.DhPPItemType nieuwsItemType, int aantal)
        {
            List<DhPPItem> nieuwsLijst = new List<DhPPItem>();

            DateTime nu = DateTime.Now;

            // An empty session means BepaalProductPaginaItemSets found no item sets for this
            // session or has not been run on it.
            if (sessie.NieuwsItemsPerType.Count == 0)
            {
                // Geen nieuws gevonden.
                return nieuwsLijst;
            }

            // Sort op prioriteit
            List<DhPPItem> displayItems = new List<DhPPItem>();

            // A type that never appeared among the valid items has no entry at all, so the result
            // stays the empty displayItems list.
            if (sessie.NieuwsItemsPerType.ContainsKey(nieuwsItemType))
            {
                // Filter geldige items.
                foreach (DhPPItem nieuwsItem in sessie.NieuwsItemsPerType[nieuwsItemType].Keys)
                {
                    // Checks the validity windows of both the item's parent set and the item
                    // itself.
                    if (IsGeldig(nu, nieuwsItem))
                    {
                        nieuwsLijst.Add(nieuwsItem);
                    }
                }
                // Keeps only items whose PrioriteitVanaf and PrioriteitTot are both set and
                // enclose the current time. An item missing either date drops out here.
                displayItems = FilterOpItemPrioriteit(nieuwsLijst, DateTime.Now);

                // Random or complete selection is used only when no item is prioritised. When some
                // are prioritised, their sorted list is returned as is.
                if (displayItems.Count == 0)
                {
                    if (aantal == -1)
                    {
                        displayItems = nieuwsLijst;
                    }
                    else
                    {
                        // Willekeurige volgorde.
                        displayItems = BepaalRandomVolgorde(nieuwsLijst, aantal);
                    }
                }
            }
            // When the type has no entry, this is still the empty list created above, not
            // nieuwsLijst.
            return displayItems;
        }

        /// <summary>
        /// Makes sure the link cache is loaded, then asks it for the deel-object ids linked to the
        /// set's name.
        /// </summary>
        public static IEnumerable<Guid> GeefItemSetDeelObjecten(DhPPItemSet itemset)
        {
            IEnumerable<Guid> deelObjecten = null;

            LeesCache();

            deelObjecten = ms_ProductPaginaKoppelingenCache.GeefObjectId(itemset.ItemSetNaam);

            return deelObjecten;
        }

        /// <summary>
        /// Loads the project-level product links on first use only. The static field then serves
        /// every later call and every session, and this class does not read the links again.
        /// </summary>
        private static void LeesCache()
        {
            if (ms_ProductPaginaKoppelingenCache == null)
            {
                ms_ProductPaginaKoppelingenCache = DhPPHelpers.LeesProductKoppelingen(LorsaLin.DhConfiguratie.NivoType.Project);
            }
        }

        /// <summary>
        /// Takes active, non-abstract companies with UitgebreidTonen set, draws at most aantal of
        /// them at random, and keeps only those with a logo path, each as a pair of relative path
        /// and company. Logos are checked after the draw, so the result can hold fewer than aantal
        /// entries even when more companies have logos. An aantal of zero or less gives an empty
        /// list.
        /// </summary>
        public static List<Tuple<string, BedrInfo>> GeefBedrijvenInfoBasis(ZoekController zoekController, int aantal)
        {
            List<BedrInfo> activeBedrs = zoekController.GeefActieveBedrs();

            List<BedrInfo> basisBedrijfsinfo = new List<BedrInfo>();

            foreach (BedrInfo bedrijf in activeBedrs)
            {
                // The abstract company is compared by BOID and never becomes a basic logo.
                if (bedrijf.BOID == BedrInfo.AbstractBedr.BOID)
                {
                    continue;
                }

                if (!HeefBasisAbonnement(bedrijf))
                {
                    continue;
                }
                // The candidate list keeps the order returned by GeefActieveBedrs until the random
                // draw below.
                basisBedrijfsinfo.Add(bedrijf);
            }

            List<Tuple<string, BedrInfo>> logoLijst = new List<Tuple<string, BedrInfo>>();

            if (aantal > 0)
            {
                foreach (BedrInfo bedrijf in BepaalRandomVolgorde(basisBedrijfsinfo, aantal))
                {
                    string logopad = DataExtractor.BepaalBedrijfslogoPad(bedrijf);
                    if (!String.IsNullOrEmpty(logopad))
                    {
                        logopad = DhBestandsSysteem.GeefRelatiefPad(logopad);
                        Tuple<string, BedrInfo> item = new Tuple<string, BedrInfo>(logopad, bedrijf);

                        logoLijst.Add(item);
                    }
                }
            }

            return logoLijst;
        }


        /// <summary>
        /// With companies in the list, the result is always the company page, whatever the EBOs
        /// are. Without companies, a selection with no EBOs shows the product page; otherwise the
        /// product itself is shown as soon as one DO selection on the undo list contains a kenmerk
        /// or groepskenmerk DO.
        /// </summary>
        public static ProductPaginaFlow ToonProductPagina(ZoekController controller)
        {
            if (controller.BedrLijst.Count == 0)
            {
                List<EBOVerzInfo> ebos = ProductPaginaExtractor.GeefEBOs(controller);

                if (ebos.Count == 0)
                {
                    return ProductPaginaFlow.ToonProductPagina;
                }

                // Scans the undo list in order and returns at the first DOSel that contains a
                // kenmerk. Other selection kinds are skipped.
                foreach (ISel isel in controller.UndoLijst)
                {
                    DOSel dosel = isel as DOSel;
                    if (dosel != null)
                    {
                        bool isKenmerk = false;

                        foreach (DOInfo selIs in dosel.DOs)
                        {
                            if (selIs.DOT.IsGroepsKenmerk || selIs.DOT.IsKenmerk)
                            {
                                isKenmerk = true;
                                break;
                            }
                        }

                        if (isKenmerk)
                        {
                            return ProductPaginaFlow.ToonProduct;
                        }
                    }
                }

                return ProductPaginaFlow.ToonProductPagina;
            }
            else
            {
                return ProductPaginaFlow.ToonBedrijfsPagina;
            }
        }

        /// <summary>
        /// Tries the company's DOIDs in order and stops at the first one that yields any item set,
        /// so later DOIDs are ignored once one matches. A company with no linked sets gives an
        /// empty dictionary.
        /// </summary>
        private static Dictionary<DhPPItemSet, int> GeefItemSetsBedrijf(BedrInfo bedrijf)
        {
            Dictionary<DhPPItemSet, int> foundItems = new Dictionary<DhPPItemSet, int>();


            // neem alleen het eerste object, het eerste object heeft al de kmn 
            foreach (Guid doId in bedrijf.DOIDs)
            {
                BepaalItemSetDeelObject(doId, foundItems, 0);
                if (foundItems.Count > 0)
                {
                    break;
                }
            }


            return foundItems;
        }

        /// <summary>
        /// Flattens every item of every set linked to this one deel object, with no check on type,
        /// validity dates or priority. Callers such as BepaalNieuwsItemsGroot and
        /// GeefAanvullendeItems filter afterwards.
        /// </summary>
        public static List<DhPPItem> GeefItemsBedrijf(Guid bedrijfDoID)
        {
            List<DhPPItem> itemLijst = new List<DhPPItem>();
            Dictionary<DhPPItemSet, int> productPaginaItemsets = new Dictionary<DhPPItemSet, int>();

            BepaalItemSetDeelObject(bedrijfDoID, productPaginaItemsets, 0);

            foreach (DhPPItemSet itemset in productPaginaItemsets.Keys)
            {
                foreach (DhPPItem item in itemset)
                {
                    itemLijst.Add(item);
                }
            }

            return itemLijst;
        }
        /// <summary>
        /// Geeft de bedrijven van de huidige selectie (niet gekoppeld aan de 'Abstract bedrijf') die itemsets hebben
        /// </summary>
        public static List<Tuple<List<DhPPItem>, BedrInfo>> GeefBedrijvenPlusItems(ZoekController zoekController, int aantal)
        {
            // Each entry pairs one company with its valid LogoGroot items. The abstract company
            // and companies without such items are left out.
            List<Tuple<List<DhPPItem>, BedrInfo>> itemsBedrijven = new List<Tuple<List<DhPPItem>, BedrInfo>>();

            List<BedrInfo> activeBedrs = zoekController.GeefActieveBedrs();

            DateTime nu = DateTime.Now;
            foreach (BedrInfo bedrijf in activeBedrs)
            {
                if (bedrijf.BOID == BedrInfo.AbstractBedr.BOID)
                {
                    continue;
                }

                Dictionary<DhPPItemSet, int> itemsets = new Dictionary<DhPPItemSet, int>();
                itemsets = GeefItemSetsBedrijf(bedrijf);
                if (itemsets.Count > 0)
                {
                    Tuple<List<DhPPItem>, BedrInfo> itemsBedrijf = new Tuple<List<DhPPItem>, BedrInfo>(new List<DhPPItem>(), bedrijf);

                    foreach (DhPPItemSet itemSet in itemsets.Keys)
                    {
                        foreach (DhPPItem item in itemSet)
                        {
                            if (item.ItemType != DhPPItem.DhPPItemType.LogoGroot)
                            {
                                continue;
                            }

                            if (!IsGeldig(nu, item))
                            {
                                continue;
                            }

                            itemsBedrijf.Item1.Add(item);
                            // Fills any missing priority date with DateTime.MaxValue on the shared
                            // item object. A start of MaxValue lies in the future, so
                            // IsPrioriteitGeldig then treats the item as not prioritised, while
                            // the sort on PrioriteitVanaf still has a value to compare.
                            CheckPrioriteit(item);
                        }
                    }

                    // A company whose sets contain only other item types, or only expired
                    // LogoGroot items, is dropped here.
                    if (itemsBedrijf.Item1.Count > 0)
                    {
                        itemsBedrijven.Add(itemsBedrijf);
                    }
                }
            }

            // Only companies with at least one item inside its priority window remain, ordered by
            // the earliest PrioriteitVanaf over all their items.
            List<Tuple<List<DhPPItem>, BedrInfo>> result = FilterOpItemPrioriteit(itemsBedrijven, nu);

            // The random fallback applies only when no company is prioritised, and with an aantal
            // of zero or less the result stays empty. Example: six eligible companies, none
            // prioritised, aantal 8 gives all six in random order.
            if (result.Count == 0)
            {
                if (aantal > 0)
                {
                    // Willekeurige volgorde
                    result = BepaalRandomVolgorde(itemsBedrijven, aantal);
                }
            }
            return result;
        }

        /// <summary>
        /// Changes the item itself: null priority dates become DateTime.MaxValue, and every later
        /// read of the same item sees these values.
        /// </summary>
        private static void CheckPrioriteit(DhPPItem item)
        {
            if (!item.PrioriteitVanaf.HasValue)
            {
                item.PrioriteitVanaf = DateTime.MaxValue;
            }

            if (!item.PrioriteitTot.HasValue)
            {
                item.PrioriteitTot = DateTime.MaxValue;
            }
        }

        /// <summary>
        /// Follows the same steps as GeefBedrijvenPlusItems but collects Nieuws items per company.
        /// It skips the abstract company, uses the first DOID with item sets, keeps date-valid
        /// items, prefers companies with an active priority, and otherwise draws aantal companies
        /// at random.
        /// </summary>
        public static List<Tuple<List<DhPPItem>, BedrInfo>> GeefActieveBedrijvenPremiumBannerItems(ZoekController zoekController, int aantal)
        {
            List<Tuple<List<DhPPItem>, BedrInfo>> itemsBedrijven = new List<Tuple<List<DhPPItem>, BedrInfo>>();

            List<BedrInfo> activeBedrs = zoekController.GeefActieveBedrs();

            DateTime nu = DateTime.Now;
            foreach (BedrInfo bedrijf in activeBedrs)
            {
                if (bedrijf.BOID == BedrInfo.AbstractBedr.BOID)
                {
                    continue;
                }

                Dictionary<DhPPItemSet, int> itemsets = new Dictionary<DhPPItemSet, int>();
                itemsets = GeefItemSetsBedrijf(bedrijf);
                if (itemsets.Count > 0)
                {
                    Tuple<List<DhPPItem>, BedrInfo> itemsBedrijf = new Tuple<List<DhPPItem>, BedrInfo>(new List<DhPPItem>(), bedrijf);

                    foreach (DhPPItemSet itemSet in itemsets.Keys)
                    {
                        foreach (DhPPItem item in itemSet)
                        {
                            if (item.ItemType != DhPPItem.DhPPItemType.Nieuws)
                            {
                                continue;
                            }

                            if (!IsGeldig(nu, item))
                            {
                                continue;
                            }

                            itemsBedrijf.Item1.Add(item);
                            CheckPrioriteit(item);
                        }
                    }

                    if (itemsBedrijf.Item1.Count > 0)
                    {
                        itemsBedrijven.Add(itemsBedrijf);
                    }
                }
            }

            // Sorteren op prioriteit
            List<Tuple<List<DhPPItem>, BedrInfo>> itemsLijst = FilterOpItemPrioriteit(itemsBedrijven, nu);
            // With aantal of zero or less and no prioritised company, the empty list is returned.
            if (itemsLijst.Count == 0 && aantal > 0)
            {
                itemsLijst = CYMELIA.ProductPaginaExtractor.BepaalRandomVolgorde(itemsBedrijven, aantal);
            }

            return itemsLijst;
        }

        /// <summary>
        /// Drops companies whose list has no item inside its priority window, then orders the rest
        /// ascending by the smallest PrioriteitVanaf in their list. Example: company A's earliest
        /// start is day 5 and company B's is day 3, both active now, so B comes first.
        /// </summary>
        static List<Tuple<List<DhPPItem>, BedrInfo>> FilterOpItemPrioriteit(List<Tuple<List<DhPPItem>, BedrInfo>> itemsLijsten, DateTime nu)
        {
            List<Tuple<List<DhPPItem>, BedrInfo>> resultLijst = new List<Tuple<List<DhPPItem>, BedrInfo>>();

            foreach (Tuple<List<DhPPItem>, BedrInfo> itemBedrijf in itemsLijsten)
            {
                // Géén items, dan weghalen
                if (itemBedrijf.Item1.Where(x => IsPrioriteitGeldig(nu, x)).Count() > 0)
                {
                    resultLijst.Add(itemBedrijf);
                }
            }
            return resultLijst.OrderBy(x => x.Item1.Min(y => y.PrioriteitVanaf)).ToList();
        }

        /// <summary>
        /// Flat-list variant: keeps the items inside their priority window and sorts them by
        /// PrioriteitVanaf, earliest first.
        /// </summary>
        static List<DhPPItem> FilterOpItemPrioriteit(List<DhPPItem> items, DateTime nu)
        {
            // Alleen prioriteit-items nemen, met de hoogste prioriteit
            return items.Where(x => IsPrioriteitGeldig(nu, x)).OrderBy(x => x.PrioriteitVanaf).ToList();
        }

        /// <summary>
        /// True when GeefBedrijfGekoppeld finds no non-abstract company for the set, because it
        /// then falls back to the abstract company.
        /// </summary>
        static bool IsFabrikantAbstractGekoppeld(DhPPItemSet itemSet)
        {
            bool isAbstractGekoppeld = false;

            BedrInfo gekoppeldBedrijf = GeefBedrijfGekoppeld(itemSet);

            // Companies are compared by BOID, not by reference.
            if (BedrInfo.AbstractBedr.BOID == gekoppeldBedrijf.BOID)
            {
                isAbstractGekoppeld = true;
            }

            return isAbstractGekoppeld;
        }

        /// <summary>
        /// Same BOID comparison as above, applied to a given company instead of one resolved from
        /// an item set.
        /// </summary>
        public static bool IsFabrikantAbstract(BedrInfo bedrijf)
        {
            bool isAbstractGekoppeld = false;

            if (BedrInfo.AbstractBedr.BOID == bedrijf.BOID)
            {
                isAbstractGekoppeld = true;
            }

            return isAbstractGekoppeld;
        }

        /// <summary>
        /// Walks the deel objects linked to the set. For each one of class BZWB it takes the parent
        /// object through ObjectId and resolves its company. The last non-abstract company found
        /// wins.
        /// </summary>
        public static BedrInfo GeefBedrijfGekoppeld(DhPPItemSet itemSet)
        {
            BedrInfo bedrijfInfoGekoppeld = null;
            foreach (Guid doId in GeefItemSetDeelObjecten(itemSet).ToList())
            {
                // Ids that do not resolve to a DhDeelObject in the model are skipped.
                DhDeelObject deelObj = DataExtractor.Model[doId] as DhDeelObject;
                if (deelObj != null)
                {
                    if (deelObj.Klasse == DhDbKlasseEnum.BZWB)
                    {
                        DhDeelObject ouder = DataExtractor.Model[deelObj.ObjectId] as DhDeelObject;

                        if (BedrInfo.AbstractBedr.BOID != DataExtractor.BepaalBedrijf(ouder).BOID)
                        {
                            bedrijfInfoGekoppeld = DataExtractor.BepaalBedrijf(ouder);
                        }
                    }
                }
            }

            // With no non-abstract company found, the abstract company is returned instead of
            // null.
            if (bedrijfInfoGekoppeld == null)
            {
                bedrijfInfoGekoppeld = BedrInfo.AbstractBedr;
            }
            return bedrijfInfoGekoppeld;
        }


        /// <summary>
        /// The basic subscription is read from UitgebreidTonen. GeefProductPaginaItemSets uses the
        /// same flag to decide which companies contribute item sets.
        /// </summary>
        private static bool HeefBasisAbonnement(BedrInfo bedrijf)
        {
            return bedrijf.UitgebreidTonen;
        }

        /*
            * 1.6. BEDRIJVEN BASIS:
            *      De bedrijfslogos van de bedrijven met een basis abonnement komen bij 'Bedrijven Basis', deze mogen alleen in volgorde van ophalen getoond worden met paginering. Deze logo's niet toevoegen bij "BEDRIJVEN PLUS" en "BEDRIJVEN PREMIUM".
            */
        // kan voorlopig niet worden gebruikt
        private static List<string> GeefBedrijfslogosBasis(ZoekController zoekController, int aantal)
        {
            // Collects the relative logo paths of active companies with UitgebreidTonen set, in
            // the controller's order. A positive aantal draws that many at random.
            List<string> bedrijfslogos = new List<string>();

            List<BedrInfo> activeBedrs = zoekController.GeefActieveBedrs();
            foreach (BedrInfo bedrijf in activeBedrs)
            {
                if (bedrijf.UitgebreidTonen)
                {
                    string logopad = DataExtractor.BepaalBedrijfslogoPad(bedrijf);
                    if (!String.IsNullOrEmpty(logopad))
                    {
                        logopad = DhBestandsSysteem.GeefRelatiefPad(logopad);
                        bedrijfslogos.Add(logopad);
                    }
                }
            }

            if (aantal > 0)
            {
                return BepaalRandomVolgorde(bedrijfslogos, aantal);
            }
            return bedrijfslogos;
        }

        /*
    * 1.6. BEDRIJVEN PLUS:
    *      Alle bedrijfslogos van de bedrijven met de productpagina-itemset "Bedrijven Plus", worden op volgorde gesorteerd aangegeven wanneer ze zijn aangevinkt bij Productpagina, minstens 2 logos en maximaal 8 logos moeten er worden getoond op de pagina met losse banners boven de lijst. Indien er geen logos aangegeven in de productpagina, dan worden alle gevonden logo's door desktopbibliotheek random ingezet.
    */
        private static List<string> GeefBedrijfslogosPlus(ZoekController zoekController, int aantal)
        {
            // Relative logo paths of active companies that have any linked item set. Companies
            // without a logo path are left out, and a positive aantal draws that many at random.
            List<string> bedrijfslogos = new List<string>();

            List<BedrInfo> activeBedrs = zoekController.GeefActieveBedrs();

            foreach (BedrInfo bedrijf in activeBedrs)
            {
                if (GeefItemSetsBedrijf(bedrijf).Count > 0)
                {
                    string logopad = DataExtractor.BepaalBedrijfslogoPad(bedrijf);
                    if (!String.IsNullOrEmpty(logopad))
                    {
                        logopad = DhBestandsSysteem.GeefRelatiefPad(logopad);
                        bedrijfslogos.Add(logopad);
                    }
                }
            }
            if (aantal > 0)
            {
                return BepaalRandomVolgorde(bedrijfslogos, aantal);
            }
            return bedrijfslogos;
        }

        /// <summary>
        /// Empties the session's item map in place, so the same session object is reused for the
        /// new search.
        /// </summary>
        static void Opruimen(ProductPaginaSessie sessie)
        {
            sessie.NieuwsItemsPerType.Clear();
        }

        /// <summary>
        /// Bepaalt willekeurige sets.
        /// </summary>
        /// <typeparam name="T">Type lijstitem.</typeparam>
        /// <typeparam name="T2">Leeg veld.</typeparam>
        /// <param name="items">Lijst van items.</param>
        /// <param name="aantal">Aantal benodigde items.</param>
        /// <returns>Geeft een lijst met willekeurige items.</returns>
        private static List<T> BepaalRandomVolgorde<T, T2>(Dictionary<T, T2> items, int aantal)
        {
            // Works on a copy, so the caller's dictionary is untouched, and caps aantal at the
            // item count. Each round picks a random index into the remaining keys, takes that key
            // and removes it, so no key is picked twice. Example: three keys and aantal 5 become
            // aantal 3, with index ranges 0..2, 0..1 and 0..0.
            Dictionary<T, T2> itemsFilter = new Dictionary<T, T2>(items);

            if (items.Count < aantal)
            {
                aantal = items.Count;
            }
            List<T> resultList = new List<T>(aantal);
            // The seed is the low 16 bits of the current tick count.
            Random random = new Random(((int)DateTime.Now.Ticks) & 0xffff);
            for (int i = 0; i < aantal; i++)
            {
                // items.Count - i equals the copy's current size, because one key is removed in
                // every round.
                int randomItemIndex = random.Next(items.Count - i);
                // The key list is rebuilt from the shrinking copy, so the same index is used for
                // both the take and the removal.
                resultList.Add(itemsFilter.Keys.ToList()[randomItemIndex]);
                itemsFilter.Remove(itemsFilter.Keys.ToList()[randomItemIndex]);
            }
            return resultList;
        }

        /// <summary>
        /// Bepaalt willekeurige sets.
        /// </summary>
        /// <typeparam name="T">Type lijstitem.</typeparam>
        /// <param name="items">Lijst van items.</param>
        /// <param name="aantal">Aantal benodigde items.</param>
        /// <returns>Geeft een lijst met willekeurige items.</returns>
        private static List<T> BepaalRandomVolgorde<T>(List<T> items, int aantal)
        {
            // Copy-and-remove draw without repeats: the copy shrinks by one each round, so each
            // element of the caller's list is taken at most once. An aantal above the count is cut
            // down to the count, and aantal 0 yields an empty list.
            List<T> itemsFilter = new List<T>(items);

            if (items.Count < aantal)
            {
                aantal = items.Count;
            }
            List<T> resultList = new List<T>(aantal);
            Random random = new Random(((int)DateTime.Now.Ticks) & 0xffff);
            for (int i = 0; i < aantal; i++)
            {
                // The bound shrinks with the copy: for five items the ranges are 0..4, 0..3 and so
                // on.
                int randomItemIndex = random.Next(items.Count - i);
                resultList.Add(itemsFilter[randomItemIndex]);
                itemsFilter.RemoveAt(randomItemIndex);
            }
            return resultList;
        }

        /// <summary>
        /// Returns the storage location of every stored item of the type, with no validity or
        /// priority filtering. An empty session or a missing type gives an empty list.
        /// </summary>
        static List<string> GeefNieuwsItemsBestandsnaam(DhPPItem.DhPPItemType nieuwsItemType, ProductPaginaSessie sessie)
        {
            List<string> nieuwsLijst = new List<string>();

            if (sessie.NieuwsItemsPerType.Count == 0)
            {
                // Geen nieuws gevonden.
                return nieuwsLijst;
            }

            if (sessie.NieuwsItemsPerType.ContainsKey(nieuwsItemType))
            {
                foreach (DhPPItem nieuwsItem in sessie.NieuwsItemsPerType[nieuwsItemType].Keys)
                {
                    nieuwsLijst.Add(nieuwsItem.GeefBestandsSolsarenLokatie());
                }
            }
            return nieuwsLijst;
        }

        /// <summary>
        /// Lists the storage locations of all stored items of the type, taken by index in the
        /// dictionary's key order.
        /// </summary>
        static List<string> GeefNieuwsItemsBestandsnaam(ProductPaginaSessie sessie, DhPPItem.DhPPItemType nieuwsItemType, int aantal)
        {
            List<string> nieuwsLijst = new List<string>();

            if (sessie.NieuwsItemsPerType.Count == 0)
            {
                // Geen nieuws gevonden.
                return nieuwsLijst;
            }

            if (sessie.NieuwsItemsPerType.ContainsKey(nieuwsItemType))
            {
                Dictionary<DhPPItem, int> nieuwsDictionary = sessie.NieuwsItemsPerType[nieuwsItemType];
                for (int volgorde = 0; volgorde < nieuwsDictionary.Count; volgorde++)
                {
                    DhPPItem nieuwsItem = nieuwsDictionary.Keys.ToList()[volgorde];
                    nieuwsLijst.Add(nieuwsItem.GeefBestandsSolsarenLokatie());
                }
            }
            return nieuwsLijst;
        }

        /// <summary>
        /// A one-element list with the company's relative logo path when the company has any linked
        /// item set and a logo; otherwise an empty list.
        /// </summary>
        private static List<string> GeefBedrijfslogoPlus(BedrInfo bedrijf)
        {
            // Alle bedrijfslogos van de bedrijven met de productpagina-itemset "Bedrijven Plus", worden op volgorde gesorteerd aangegeven wanneer ze zijn aangevinkt bij Productpagina, minstens 2 logos en maximaal 8 logos moeten er worden getoond op de pagina met losse banners boven de lijst. Indien er geen logos aangegeven in de productpagina, dan worden alle gevonden logo's door desktopbibliotheek random ingezet.

            List<string> bedrijfslogo = new List<string>();

            if (GeefItemSetsBedrijf(bedrijf).Count > 0)
            {
                string logopad = DataExtractor.BepaalBedrijfslogoPad(bedrijf);
                if (!String.IsNullOrEmpty(logopad))
                {
                    logopad = DhBestandsSysteem.GeefRelatiefPad(logopad);
                    bedrijfslogo.Add(logopad);
                }
            }
            return bedrijfslogo;
        }

        /// <summary>
        /// Walks every DOT of the BOT/DOT/DO tree, skips kenmerk DOTs and DOTs without an order
        /// index, and appends the item sets of each active DO. AddRange does not deduplicate, so a
        /// set linked to two DOs appears twice.
        /// </summary>
        static void BepaalProductPaginaItemSets(ZoekController zoekController, List<DhPPItemSet> productPaginaItemsets)
        {
            List<BOTInfo> bots = BOTInfo.BOTDOTDOBoom;
            foreach (BOTInfo bot in bots)
            {
                foreach (DOTInfo dot in bot.DOTs)
                {
                    if (dot.IsKenmerk)
                    {
                        continue;
                    }

                    // A negative index from NaarVolgordeIndex excludes the DOT, and its DOs are
                    // not looked at.
                    if (ZoekController.NaarVolgordeIndex(dot) < 0)
                    {
                        continue;
                    }

                    foreach (DOInfo DOInfo in zoekController.GeefActieveDOs(dot.ID))
                    {
                        List<DhPPItemSet> DODhPPItemSets = GeefProductItemSet(DOInfo.ID);

                        if (DODhPPItemSets != null && DODhPPItemSets.Count > 0)
                        {
                            productPaginaItemsets.AddRange(DODhPPItemSets);
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Looks up the item sets for one DOInfo's id at level 0.
        /// </summary>
        private static void BepaalProductPaginaItemSets(DOInfo DOInfo, Dictionary<DhPPItemSet, int> productPaginaItemsets)
        {
            BepaalItemSetDeelObject(DOInfo.ID, productPaginaItemsets, 0);
        }


        /// <summary>
        /// Collects the ids of all BOTs in the tree, asks the controller for the active EBOs among
        /// them, and sorts that list in place with the controller's ordering before returning it.
        /// </summary>
        internal static List<EBOVerzInfo> GeefEBOs(ZoekController zoekController)
        {
            List<Guid> bots = BOTInfo.BOTDOTDOBoom.ConvertAll<Guid>(
                           delegate (BOTInfo ConvBOT)
                           {
                               return ConvBOT.ID;
                           }
                );

            List<EBOVerzInfo> ebos = zoekController.GeefActieveEBOs(bots);
            zoekController.Sorteer(ebos);
            return ebos;
        }

        /// <summary>
        /// Keeps items of the requested type whose own validity window and whose set's window both
        /// cover now. A set outside its window is skipped with all its items.
        /// </summary>
        internal static List<DhPPItem> GeefGeldigeItemsVanType(List<DhPPItemSet> itemsets, DhPPItem.DhPPItemType dhPPItemType)
        {
            List<DhPPItem> filteredItems = new List<DhPPItem>();

            foreach (DhPPItemSet itemset in itemsets)
            {
                if (!IsGeldig(itemset.GeldigVanaf, itemset.GeldigTot))
                {
                    continue;
                }

                foreach (DhPPItem item in itemset)
                {
                    if (!IsGeldig(item.GeldigVanaf, item.GeldigTot))
                    {
                        continue;
                    }

                    if (item.ItemType != dhPPItemType)
                    {
                        continue;
                    }

                    filteredItems.Add(item);
                }
            }
            return filteredItems;
        }

        /// <summary>
        /// Decides which item sets apply to the search state. With companies in the list, only
        /// companies with UitgebreidTonen contribute, through all their DOIDs. Without companies,
        /// the SOORT DOs of the active EBOs are used, then their tree ancestors level by level; if
        /// that still finds nothing, their direct children, and finally their OuderID parents. The
        /// dictionary holds each set once, whichever step reached it first.
        /// </summary>
        private static Dictionary<DhPPItemSet, int> GeefProductPaginaItemSets(ZoekController zoekController)
        {
            Dictionary<DhPPItemSet, int> productPaginaItemsets = new Dictionary<DhPPItemSet, int>();
            List<EBOVerzInfo> ebos = GeefEBOs(zoekController);

            // Itemsets van bedrijven tonen.
            ReadOnlyCollection<BedrInfo> bedrLijst = zoekController.BedrLijst;

            // Bedrijf onderliggend aan DO (filter DOIDs tot versies van DO's)
            List<DOInfo> defaultDOs = new List<DOInfo>();
            // Collects the distinct non-kenmerk SOORT DOs of all EBOs in EBO order. These are the
            // starting points when no company is selected.
            foreach (EBOVerzInfo eboVerzInfo in ebos)
            {
                foreach (DOInfo nonKenmerkDO in eboVerzInfo.NonKenmerkDOs)
                {
                    if (!IsSoortDOInfo(nonKenmerkDO))
                        continue;
                    if (defaultDOs.Contains(nonKenmerkDO))
                        continue;
                    // EBO DO is SOORT (trivnaam) en niet eerder toegevoegd
                    defaultDOs.Add(nonKenmerkDO);
                }
            }

            // On the company path the SOORT DOs are not consulted, and both fallbacks below are
            // skipped because they require an empty company list.
            if (bedrLijst.Count > 0)
            {
                foreach (BedrInfo bedrijf in bedrLijst)
                {
                    if (!bedrijf.UitgebreidTonen)
                    {
                        continue;
                    }

                    foreach (Guid doID in bedrijf.DOIDs)
                    {
                        BepaalItemSetDeelObject(doID, productPaginaItemsets, 0);
                    }
                }
            }
            else
            {
                foreach (DOInfo defaultDO in defaultDOs)
                {
                    // Productpagina-itemsets toevoegen indien gevonden.
                    BepaalItemSetDeelObject(defaultDO.ID, productPaginaItemsets, 0);
                }

                List<DOInfo> DOInfos = new List<DOInfo>(defaultDOs);
                List<DOInfo> current = DOInfos;

                bool done = false;
                int niveau = 1;
                // Walks up BoomOuder links breadth-first: each round looks at the DOs added in the
                // previous round and adds their tree parents that have not been seen yet. DOInfos
                // holds every visited DO, so a shared parent is taken once and the loop ends when
                // a round adds nothing. Example: SOORT DO X with parent Y and grandparent Z gives
                // {Y} at niveau 1, {Z} at niveau 2, then an empty round.
                while (!done)
                {
                    List<DOInfo> next = current;

                    current = new List<DOInfo>();
                    foreach (DOInfo parentDOInfo in next.ToList())
                    {
                        // An id that is not a DhDeelObject in the model, or that has no tree
                        // parent, ends the chain for that DO.
                        DhDeelObject parentDeelobject = Zoektocht.Model[parentDOInfo.ID] as DhDeelObject;
                        if (parentDeelobject != null)
                        {
                            if (parentDeelobject.BoomOuder != Guid.Empty)
                            {
                                // The parent is resolved to a DOInfo by id, and a parent without a
                                // DOInfo is not followed.
                                DOInfo parentOuderDO = DOInfo.DOBijDOID[(parentDeelobject).BoomOuder] as DOInfo;
                                if (parentOuderDO != null)
                                {
                                    if (!DOInfos.Contains(parentOuderDO))
                                    {
                                        current.Add(parentOuderDO);
                                        DOInfos.Add(parentOuderDO);

                                        BepaalItemSetDeelObject(parentOuderDO.ID, productPaginaItemsets, niveau);
                                    }
                                }
                            }
                        }
                    }
                    // The walk stops once a round adds no new ancestor; niveau counts the rounds
                    // starting at 1.
                    done = current.Count == 0;
                    niveau++;
                }
            }

            // First fallback, used only when there are no companies and no sets yet: DOs of the
            // same DOT whose OuderID is a SOORT DO, that is, its direct children.
            if (productPaginaItemsets.Count == 0 &&
                (bedrLijst.Count == 0))
            {
                foreach (DOInfo defaultDO in defaultDOs)
                {
                    foreach (DOInfo childDO in defaultDO.DOT.DOs)
                    {
                        if (childDO.OuderID != defaultDO.ID)
                        {
                            continue;
                        }
                        BepaalItemSetDeelObject(childDO.ID, productPaginaItemsets, 1);
                    }
                }
            }

            // Second fallback: the OuderID parent of each SOORT DO, skipped when that id is
            // Guid.Empty.
            if (productPaginaItemsets.Count == 0 &&
                (bedrLijst.Count == 0))
            {
                foreach (DOInfo defaultDO in defaultDOs)
                {
                    Guid kmnSoortDOID = defaultDO.OuderID;
                    if (kmnSoortDOID != Guid.Empty)
                    {
                        BepaalItemSetDeelObject(kmnSoortDOID, productPaginaItemsets, 0);
                    }
                }
            }


            return productPaginaItemsets;
        }

        /// <summary>
        /// Case-insensitive check, through ToUpper, of the DOT's TrivNaam against "SOORT".
        /// </summary>
        public static bool IsSoortDOInfo(DOInfo DOInfo)
        {
            return (DOInfo.DOT.TrivNaam.ToUpper() == "SOORT");
        }

        /// <summary>
        /// Resolves the deel object to its ObjectId and adds each linked set that is not yet in the
        /// dictionary. Existing entries keep their value.
        /// </summary>
        private static void BepaalItemSetDeelObject(DhDeelObject deelobject, Dictionary<DhPPItemSet, int> productPaginaItemsets, int niveau)
        {
            LeesCache();

            List<DhPPItemSet> productPaginaItemset = GeefProductItemSet(deelobject);

            if (productPaginaItemset != null)
            {
                foreach (DhPPItemSet itemset in productPaginaItemset)
                {
                    if (!productPaginaItemsets.ContainsKey(itemset))
                    {
                        productPaginaItemsets.Add(itemset, niveau);
                    }
                }
            }
        }

        /// <summary>
        /// Adds each item set linked to the id that is not in the dictionary yet. Sets already
        /// present are left unchanged, so the first caller to reach a set decides its entry.
        /// </summary>
        private static void BepaalItemSetDeelObject(Guid DoId, Dictionary<DhPPItemSet, int> productPaginaItemsets, int niveau)
        {
            List<DhPPItemSet> productPaginaItemset = GeefProductItemSet(DoId);

            if (productPaginaItemset != null)
            {
                foreach (DhPPItemSet itemset in productPaginaItemset)
                {
                    if (!productPaginaItemsets.ContainsKey(itemset))
                    {
                        productPaginaItemsets.Add(itemset, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Loads the cache if needed, asks it for the item-set names linked to the id, and turns
        /// each name into a set through DhPPHelpers. An id with no links gives an empty list.
        /// </summary>
        internal static List<DhPPItemSet> GeefProductItemSet(Guid DoId)
        {
            LeesCache();

            List<DhPPItemSet> prods = new List<DhPPItemSet>();

            // The helper may return null for an unknown name; such names are skipped.
            foreach (var itemSetNaam in ms_ProductPaginaKoppelingenCache.GeefItemSets(DoId))
            {
                DhPPItemSet prod = DhPPHelpers.GeefProductItemSet(itemSetNaam);
                if (prod != null)
                    prods.Add(prod);
            }

            return prods;
        }

        /// <summary>
        /// Uses the deel object's ObjectId as the lookup key.
        /// </summary>
        private static List<DhPPItemSet> GeefProductItemSet(DhDeelObject deelobject)
        {
            return GeefProductItemSet(deelobject.ObjectId);
        }
        /*
            * 1.2. BANNERS:
            *      De afbeeldingen/banners van de bedrijven met de productpagina-itemset "NIEUWS ITEM" welke niet "GROOTNIEUWS" zijn, komen o.b.v. desktopbibliotheek "Prioriteit" in displaygroepen gesorteerd op de pagina.
            */

        /*
    * 1.4. KLEIN
    *      Alle bedrijfslogo's van het bedrijf met het huidige abstracte bedrijf of niet gekoppeld aan een bedrijf met de productpagina-itemset "KLEIN", moet er maximaal 5 en minimaal 1 worden weergegeven. Dit worden altijd alle gevonden logo's door desktopbibliotheek random op gesorteerd. Zij moeten linksboven in de achtergrond (1025x150) van de pagina met banners worden ingezet.
    */

        private static List<DhPPItem> GeefProductPaginaItems(Dictionary<DhPPItemSet, int> resultaat)
        {
            List<DhPPItem> lijstItems = new List<DhPPItem>();

            foreach (DhPPItemSet productItems in resultaat.Keys)
            {
                if (!IsGeldig(productItems.GeldigVanaf, productItems.GeldigTot))
                {
                    continue;
                }

                foreach (DhPPItem productItem in productItems)
                {
                    if (!IsGeldig(productItem.GeldigVanaf, productItem.GeldigTot))
                    {
                        continue;
                    }
                    lijstItems.Add(productItem);
                }
            }
            return lijstItems;
        }


        /// <summary>
        /// A null bound is open: a null vanaf means valid from any time, and a null tot means no
        /// end. The boundary moments themselves still count as valid. Example: vanaf an hour ago
        /// and tot in an hour gives true; tot a minute ago gives false.
        /// </summary>
        private static bool IsGeldig(DateTime? vanaf, DateTime? tot)
        {
            if (vanaf.HasValue && vanaf > DateTime.Now)
            {
                return false;
            }

            if (tot != null && tot < DateTime.Now)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Valid only when the item's parent set and the item are both inside their validity
        /// windows. The item's Ouder must be a DhPPItemSet for the first check to read its dates.
        /// </summary>
        private static bool IsGeldig(DateTime nu, DhPPItem ppItem)
        {
            DhPPItemSet itemSet = ppItem.Ouder as DhPPItemSet;

            if (!IsGeldig(itemSet.GeldigVanaf, itemSet.GeldigTot))
            {
                return false;
            }

            if (!IsGeldig(ppItem.GeldigVanaf, ppItem.GeldigTot))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Both priority dates are required, and an item counts as prioritised only while now lies
        /// between them. An item that went through CheckPrioriteit without dates carries MaxValue
        /// and fails here.
        /// </summary>
        static bool IsPrioriteitGeldig(DateTime nu, DhPPItem ppItem)
        {
            // Alleen items die elkaar snijden met prioriteitstijdperiode
            if (!ppItem.PrioriteitVanaf.HasValue || !ppItem.PrioriteitTot.HasValue
                || !IsGeldig(ppItem.PrioriteitVanaf, ppItem.PrioriteitTot))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Groups the valid items by ItemType into the session, creating the inner dictionary the
        /// first time a type appears. Dictionary.Add throws on a key already present, so the same
        /// item object must not arrive twice for one type.
        /// </summary>
        private static void VerwerkProductPaginaItemSets(ProductPaginaSessie sessie, Dictionary<DhPPItemSet, int> productPaginaItemsets)
        {
            sessie.NieuwsItemsPerType.Clear();

            if (productPaginaItemsets != null && productPaginaItemsets.Count > 0)
            {
                List<DhPPItem> productPaginaItems = GeefProductPaginaItems(productPaginaItemsets);
                foreach (DhPPItem productItem in productPaginaItems)
                {
                    if (sessie.NieuwsItemsPerType.ContainsKey(productItem.ItemType))
                    {
                        sessie.NieuwsItemsPerType[productItem.ItemType].Add(
                            productItem, 0);
                    }
                    else
                    {
                        Dictionary<DhPPItem, int> nieuwsItems = new Dictionary<DhPPItem, int>();
                        sessie.NieuwsItemsPerType.Add(productItem.ItemType, nieuwsItems);
                        nieuwsItems.Add(productItem, 0);
                    }
                }
            }
        }

        /// <summary>
        /// Large news images: the session's Nieuws items first. When there are none, it uses the
        /// Nieuws items of the abstract company's deel objects, taken from the first deel object
        /// that has any.
        /// </summary>
        public static List<DhPPItem> BepaalNieuwsItemsGroot(ProductPaginaSessie sessie)
        {
            List<DhPPItem> nieuwsItemBestandsnamen = GeefNieuwsItems(sessie, DhPPItem.DhPPItemType.Nieuws);

            // 1.1. GROOT
            // De afbeelding van het productpagina - item "Groot" van het abstracte bedrijf, moet rechtsboven in de achtergrond(1026x172) van de pagina worden ingezet.
            if (nieuwsItemBestandsnamen.Count == 0)
            {
                // Looks up the abstract company by its BOID. A missing model object, or one
                // without items, leaves the list empty.
                DhBouwObject obj = DataExtractor.Model[BedrInfo.AbstractBedr.BOID] as DhBouwObject;
                if (obj != null)
                {
                    if (obj.Items != null)
                    {
                        DhDbObjectenLijst deelObjects = obj.GeefDeelObjecten();
                        for (int i = 0; i < deelObjects.Count; i++)
                        {
                            // Het kan zijn dat er geen grootnieuws is maar wel bedrijvenplus, nieuwsitem of award.
                            List<DhPPItem> itemsBedrijf = ProductPaginaExtractor.GeefItemsBedrijf(deelObjects[i].ObjectId)
                                .Where(item => item.ItemType == DhPPItem.DhPPItemType.Nieuws).ToList();

                            nieuwsItemBestandsnamen.AddRange(itemsBedrijf);

                            // The loop stops at the first deel object that contributes items, so
                            // later deel objects are not used.
                            if (nieuwsItemBestandsnamen.Count > 0)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            return nieuwsItemBestandsnamen;
        }

        /// <summary>
        /// Same pattern for NieuwsKlein: session items first, otherwise those of the first
        /// abstract-company deel object that has any. ppItemType is always NieuwsKlein, and
        /// itemsKlein is the list returned by GeefNieuwsItems, extended in place.
        /// </summary>
        public static void BepaalNieuwsItemsKlein(ProductPaginaSessie sessie, out DhPPItem.DhPPItemType ppItemType, out List<DhPPItem> itemsKlein)
        {
            ppItemType = DhPPItem.DhPPItemType.NieuwsKlein;
            itemsKlein = ProductPaginaExtractor.GeefNieuwsItems(sessie, DhPPItem.DhPPItemType.NieuwsKlein);

            if (itemsKlein.Count == 0)
            {
                DhBouwObject obj = DataExtractor.Model[BedrInfo.AbstractBedr.BOID] as DhBouwObject;
                if (obj != null)
                {
                    if (obj.Items != null)
                    {
                        DhDbObjectenLijst deelObjects = obj.GeefDeelObjecten();
                        for (int i = 0; i < deelObjects.Count; i++)
                        {
                            // Het kan zijn dat er geen klein is maar wel wel grootnieuws, bedrijvenplus, nieuwsitem of award.
                            List<DhPPItem> itemsBedrijf = ProductPaginaExtractor.GeefItemsBedrijf(deelObjects[i].ObjectId)
                                .Where(item => item.ItemType == DhPPItem.DhPPItemType.NieuwsKlein).ToList();

                            itemsKlein.AddRange(itemsBedrijf);

                            if (itemsKlein.Count > 0)
                            {
                                break;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Fills the two caller lists in step. For each Plus company, one path goes into
        /// nieuwsItemBestandsnamen and the company into bedrijvenPlus, while all its items go into
        /// the returned list. Too few items are then padded with the abstract company's LogoGroot
        /// items, each paired with the abstract company.
        /// </summary>
        public static List<DhPPItem> BepaalLogoGroot(ZoekController zoekController, List<string> nieuwsItemBestandsnamen, List<BedrInfo> bedrijvenPlus)
        {
            List<DhPPItem> nieuwsItems = new List<DhPPItem>();

            /*
            * 2.1. LOGO'S GROOT PLUS
            *      De afbeelding/banners van de bedrijven met de productpagina-itemset "BEDRIJVEN PLUS", komt o.b.v. volgorde in de "Bedrijven Plus banner". Aan de bedrijven worden kleine bedrijfslogo's toegevoegd als afwijkend aan de productpagina-itemset. Indien er geen logo's aangegeven in de productpagina, krijgen alle aangemelde bedrijven random een bedrijfslogo.

    * 2.2. LOGO'S GROOT BASIS
            *      De afbeelding/banners van de bedrijven met de productpagina-itemset "BEDRIJVEN BASIS", komt o.b.v. volgorde van ophalen in de "Bedrijven Basis banner". Aan de bedrijven worden kleine bedrijfslogo's toegevoegd als afwijkend aan de productpagina-itemset. Indien er geen logo's aangegeven in de productpagina, krijgen alle aangemelde bedrijven een bedrijfslogo.
    */
            // De afbeeldingen van de bedrijven met de productpagina-itemset "BEDRIJVEN PLUS", komt o.b.v. volgorde in de "Bedrijven Plus banner". Minstens 2 banners en maximaal 8 banners met bijbehorende bedrijfslogo's.
            List<Tuple<List<DhPPItem>, BedrInfo>> itemsBedrijvenPlus = ProductPaginaExtractor.GeefBedrijvenPlusItems(zoekController, cMaxLogosPlus);

            // Voeg opgehaalde itemsets toe aan nieuwsItemBestandsnamen;
            foreach (Tuple<List<DhPPItem>, BedrInfo> itemsBedrijf in itemsBedrijvenPlus)
            {
                List<DhPPItem> itemBedrijfNieuws = itemsBedrijf.Item1;
                BedrInfo bedrijf = itemsBedrijf.Item2;
                // Each company in the list already holds at least one item, because
                // GeefBedrijvenPlusItems drops empty ones.
                if (itemBedrijfNieuws.Count > 0)
                {
                    nieuwsItems.AddRange(itemBedrijfNieuws);

                    // Op item '0', zie FOUND ID
                    string logoPad = itemBedrijfNieuws[0].GeefBestandsSolsarenLokatie();
                    // FOUND ID 
                    // Normaal is het zo dat een bedrijf één item aan zijn ouderitem heeft gekoppeld.
                    // Wanneer deze er niet is dan pakken we pakken we het logo van het bedrijf.
                    if (String.IsNullOrEmpty(logoPad))
                    {
                        string logopad = DataExtractor.BepaalBedrijfslogoPad(bedrijf);
                        if (!String.IsNullOrEmpty(logopad))
                        {
                            logoPad = DhBestandsSysteem.GeefRelatiefPad(logopad);
                        }
                    }
                    nieuwsItemBestandsnamen.Add(logoPad);
                    // Added right after its path, so index i of bedrijvenPlus matches index i of
                    // nieuwsItemBestandsnamen.
                    bedrijvenPlus.Add(bedrijf);
                }
            }

            // Random de overige logo's bepalen i.g.v. te weinig items.
            // Is er niets opgeslagen dan moet het maximum van cMaxLogosPlus worden gehaald
            int minimaalAantalItems = cMinLogosPlus;
            // The floor is cMinLogosPlus when something was found and cMaxLogosPlus when nothing
            // was, so an empty result is padded to a full row.
            if (nieuwsItems.Count == 0)
            {
                minimaalAantalItems = cMaxLogosPlus;
            }

            // Aanvullen met willekeurige items
            if (nieuwsItems.Count < minimaalAantalItems)
            {
                // The shortfall is counted in companies, not items. Example: no companies gives 8
                // - 0 = 8 requested; one company with one item gives 2 - 1 = 1.
                List<DhPPItem> itemList = GeefAanvullendeItems(DhPPItem.DhPPItemType.LogoGroot, minimaalAantalItems - itemsBedrijvenPlus.Count);
                nieuwsItems.AddRange(itemList);
                foreach (DhPPItem item in itemList)
                {
                    nieuwsItemBestandsnamen.Add(item.GeefBestandsSolsarenLokatie());
                    // Padded logos have no company of their own, so the abstract company keeps the
                    // two lists aligned.
                    bedrijvenPlus.Add(BedrInfo.AbstractBedr);
                }
            }
            return nieuwsItems;
        }

        /// <summary>
        /// Banner selection: up to cMaxBanners Nieuws items from the session, each paired with the
        /// company ZoekBedrijfInfo finds, which is null when no company is linked; that null is
        /// added as is. If the session has none, the Nieuws items of active non-abstract companies
        /// are used, with one path per company. The list is then padded from the abstract company.
        /// </summary>
        public static List<DhPPItem> BepaalBannerItems(ProductPaginaSessie sessie, ZoekController zoekController, List<string> nieuwsItemBestandsnamen, List<BedrInfo> bedrijvenPremium)
        {
            List<DhPPItem>  items = new List<DhPPItem>();

            // De afbeeldingen/banners van de bedrijven met de productpagina-itemset "BEDRIJVEN PLUS", komt o.b.v. volgorde in de "Bedrijven Plus banner". Aan de bedrijven worden kleine bedrijfslogo's toegevoegd als afwijkend aan de productpagina-itemset. Indien er geen logo's aangegeven in de productpagina, krijgen alle aangemelde bedrijven random een bedrijfslogo.
            DhPPItem.DhPPItemType itemType = DhPPItem.DhPPItemType.Nieuws;
            // Prioritised items come back in full, even beyond cMaxBanners; otherwise at most five
            // are drawn at random.
            items = GeefNieuwsItems(sessie, itemType, cMaxBanners);

            // Voeg opgehaalde itemsets toe aan nieuwsItemBestandsnamen;
            if (items.Count > 0)
            {
                foreach (DhPPItem item in items)
                {
                    string logoPad = item.GeefBestandsSolsarenLokatie();
                    nieuwsItemBestandsnamen.Add(logoPad);

                    BedrInfo info = ZoekBedrijfInfo(item);

                    bedrijvenPremium.Add(info);
                }
            }

            // Voeg opgehaalde bedrijfsinfo en logos van bedrijven toe aan nieuwsItemBestandsnamen;
            if (items.Count == 0)
            {
                List<Tuple<List<DhPPItem>, BedrInfo>> itemsBedrijven = ProductPaginaExtractor.GeefActieveBedrijvenPremiumBannerItems(zoekController, cMaxBanners);

                // Voeg opgehaalde itemsets toe aan nieuwsItemBestandsnamen;
                foreach (Tuple<List<DhPPItem>, BedrInfo> itemsBedrijf in itemsBedrijven)
                {
                    List<DhPPItem> itemBedrijf = itemsBedrijf.Item1;
                    BedrInfo bedrijf = itemsBedrijf.Item2;
                    if (itemBedrijf.Count > 0)
                    {
                        items.AddRange(itemBedrijf);
                        // The path of the company's first item stands for the whole company. The
                        // company logo replaces it only when that path is empty.
                        string logoPad = itemBedrijf[0].GeefBestandsSolsarenLokatie();
                        // FOUND ID 
                        // Normaal is het zo dat een bedrijf één premiumitem aan zijn ouderitem heeft gekoppeld.
                        // Wanneer deze er niet is dan pakken we pakken we het logo van het bedrijf.
                        if (String.IsNullOrEmpty(logoPad))
                        {
                            string logopad = DataExtractor.BepaalBedrijfslogoPad(bedrijf);
                            if (!String.IsNullOrEmpty(logopad))
                            {
                                logoPad = DhBestandsSysteem.GeefRelatiefPad(logopad);
                            }
                        }
                        nieuwsItemBestandsnamen.Add(logoPad);
                        bedrijvenPremium.Add(bedrijf);
                    }
                }
            }

            int minimaalAantalItems = cMinBanners;
            // The floor is cMinBanners, or cMaxBanners when nothing was found, and here the
            // shortfall counts items. Example: no items gives 5 requested; two items give none.
            if (items.Count == 0)
            {
                minimaalAantalItems = cMaxBanners;
            }

            // Aanvullen met willekeurige items
            if (items.Count < minimaalAantalItems)
            {
                List<DhPPItem> itemList = GeefAanvullendeItems(DhPPItem.DhPPItemType.Nieuws, minimaalAantalItems - items.Count);
                items.AddRange(itemList);
                foreach (DhPPItem item in itemList)
                {
                    nieuwsItemBestandsnamen.Add(item.GeefBestandsSolsarenLokatie());
                    bedrijvenPremium.Add(BedrInfo.AbstractBedr);
                }
            }
            return items;
        }

        /// <summary>
        /// Collects every item of the given type from all deel objects of the abstract company.
        /// When more than minimaalAantalItems are found, a random subset of that size is returned;
        /// otherwise all of them, so the result may be shorter than requested.
        /// </summary>
        private static List<DhPPItem> GeefAanvullendeItems(DhPPItem.DhPPItemType ppItemType, int minimaalAantalItems)
        {
            List<DhPPItem> items = new List<DhPPItem>();

            // De afbeelding/banners van alle bedrijven met niet opgegeven bedrijven-itemset "BEDRIJVEN PLUS", komt random in de "Bedrijven Plus banner".
            DhBouwObject obj = DataExtractor.Model[BedrInfo.AbstractBedr.BOID] as DhBouwObject;
            if (obj != null)
            {
                if (obj.Items != null)
                {
                    DhDbObjectenLijst deelObjects = obj.GeefDeelObjecten();
                    for (int i = 0; i < deelObjects.Count; i++)
                    {
                        List<DhPPItem> itemsBedrijf = ProductPaginaExtractor.GeefItemsBedrijf(deelObjects[i].ObjectId);
                        foreach (DhPPItem itemBedrijf in itemsBedrijf)
                        {
                            // De aangegeven bedrijfslogo's worden met laagste prioriteit rechts van de banners geplaatst.
                            // De aangegeven banners worden met laagste prioriteit onder de banners geplaatst.
                            if (itemBedrijf.ItemType != ppItemType)
                                continue;

                            items.Add(itemBedrijf);
                        }
                    }
                }
            }

            if (items.Count > minimaalAantalItems)
            {
                items = BepaalRandomVolgorde(items, minimaalAantalItems);
            }
            return items;
        }

        /// <summary>
        /// Finds the company behind an item by looking through the object links of the item's
        /// parent set. It returns the BedrInfo of the first Bedrijf object under the first BZWB
        /// deel object that has one, and null when no link qualifies.
        /// </summary>
        private static BedrInfo ZoekBedrijfInfo(DhPPItem origItem)
        {
            DhPPItemSet parentitemSet = origItem.Ouder as DhPPItemSet;
            foreach (DhPPObjectKoppeling parentitemSetItems in parentitemSet.GeefObjectKoppelingen())
            {
                DhDeelObject DO = Zoektocht.Model[parentitemSetItems.ObjectId] as DhDeelObject;
                if (DO != null)
                {
                    if (DO.Klasse == DhDbKlasseEnum.BZWB)
                    {
                        DhBasisGuidLijst BOIDs = Zoektocht.Model.GeefObjecten(DO, DhDbKlasseEnum.Bedrijf);
                        if (BOIDs.Count > 0)
                        {
                            return BedrInfo.BedrBijBOID[BOIDs[0]] as BedrInfo;
                        }
                    }
                }
            }
            return null;
        }


        /// <summary>
        /// Appends one path and one company per entry so both lists stay index-aligned. An empty
        /// path is stored as String.Empty to keep that alignment.
        /// </summary>
        public static void BepaalBasisLogos(ZoekController zoekController, List<string> nieuwsItemBestandsnamen, List<BedrInfo> bedrijvenBasis)
        {
            // Haal de logos van de bedrijven met de basis abonnement
            List<Tuple<string, BedrInfo>> bedrijvenBasisInfoItems = ProductPaginaExtractor.GeefBedrijvenInfoBasis(zoekController, cMaxLogosBasis);
            foreach (Tuple<string, BedrInfo> bedrInfoLogo in bedrijvenBasisInfoItems)
            {
                if (!String.IsNullOrEmpty(bedrInfoLogo.Item1))
                {
                    nieuwsItemBestandsnamen.Add(bedrInfoLogo.Item1);
                }
                else
                {
                    nieuwsItemBestandsnamen.Add(String.Empty);
                }

                bedrijvenBasis.Add(bedrInfoLogo.Item2);
            }
        }

        #region bepaal tekst voor specifiek productpagina item

        /// <summary>
        /// Group 2 of the body pattern is the body content. With Singleline, the greedy (.*) runs
        /// across line breaks up to the last closing body tag.
        /// </summary>
        static Regex ms_GeefTekstContentBodyRegex = new Regex(@"<body(.*?)>(.*)</body(.*?)>", RegexOptions.Singleline | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);
        /// <summary>
        /// IgnorePatternWhitespace drops the literal space in these patterns, so they match
        /// "&lt;font" and "&lt;/font" followed by anything up to the next "&gt;", including a bare
        /// "&lt;font&gt;" and "&lt;/font&gt;".
        /// </summary>
        static Regex ms_GeefTekstContentReplaceFontOpen = new Regex(@"<font .*?>", RegexOptions.Singleline | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);
        static Regex ms_GeefTekstContentReplaceFontSluiten = new Regex(@"</font .*?>", RegexOptions.Singleline | RegexOptions.IgnoreCase | RegexOptions.IgnorePatternWhitespace);

        /// <summary>
        /// Opschonen juiste inhoud tekst.
        /// </summary>
        /// <param name="html">De huidige tekst.</param>
        /// <returns>Correcte tekst.</returns>
        public static string SchoonOpProductPaginaHTML(string html)
        {
            // Pak de inhoud.
            Match m = ms_GeefTekstContentBodyRegex.Match(html);
            // Without a body element the whole input is kept. Example: "<body class=x>Hi<font
            // size=2>A</font></body>" becomes "Hi<font size=2>A</font>", then "HiA" once the font
            // tags are removed.
            if (m.Success)
            {
                html = m.Groups[2].Value;
            }
            // Removes only Windows line breaks (CR followed by LF); a lone LF or CR stays in
            // place.
            html = Regex.Replace(html, @"\r\n", String.Empty, RegexOptions.IgnorePatternWhitespace);

            html = ms_GeefTekstContentReplaceFontOpen.Replace(html, "");
            html = ms_GeefTekstContentReplaceFontSluiten.Replace(html, "");
            return html;
        }
        #endregion
    }
}
