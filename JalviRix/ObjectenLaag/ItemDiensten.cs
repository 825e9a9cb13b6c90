/*
 * Builds and maintains the Item wrappers that sit on top of the DhItem data of objects and
 * deel-objects. ZetItems and ZetItemsVoorContainer fill an object's Items dictionary from its
 * DhDbObject. The copy methods move inherited values, methods, ranges and defaults from one item
 * to another. DupliceerDeelObjectItem and MaakDeelObjectItem add a DhItem to a deel-object, wrap
 * it, and then align its Zoekbaar and Verplicht flags with sibling deel-objects of the same type.
 * Knijpfilters referenced by an opbouw relation are replaced with fresh copies when items are
 * copied, and deleted from the model when an item's value is cleared. Value reads go through
 * GeefDhItemWaarde, which logs reads slower than Context.LogTrageActies.
 */
using LorsaLin;
using JalviRix.BouwModel;
using JalviRix.ViewModel.Events;
using DhDbData;
using DhObject;
using System;
using System.Collections.Generic;
using System.Linq;

namespace JalviRix.ObjectenLaag
{
    public class ItemDiensten : DienstenBasis
    {
        /// <summary>
        /// Fills obj.Items, keyed by Eigenschap, with one Item per DhItem of the underlying
        /// DhDbObject, skipping Deelobject-typed items. Without forceer it runs only while
        /// ItemsGezet is false. The flag is set at the end, so repeated calls do nothing until
        /// someone forces a rebuild.
        /// </summary>
        private static void ZetItemsIntern(AlgemeenObject obj, DeelObjectType zetDot, bool bestaatAl, bool forceer = false)
        {
            if (forceer || (!obj.ItemsGezet))
            {
                foreach (DhItem item in obj.DhDbObject.Items)
                {
                    if (item.DbItemType == DhDbItemType.Deelobject)
                    {
                        continue;
                    }
                    Item deelobjectitem = null;
                    // With forceer an existing wrapper is looked up and kept, so only DhItems
                    // without a wrapper get a new Item. Without forceer every entry is newly
                    // created and overwrites whatever the dictionary held.
                    if (forceer)
                    {
                        ItemEigenschap eigenschapNaam = ItemEigenschap.GeefEigenschapItem(item.ObjectId);
                        obj.Items.TryGetValue(eigenschapNaam, out deelobjectitem);
                    }
                    if (deelobjectitem == null)

                    {
                        // The ItemEigenschap path is taken only during container setup (zetDot
                        // given) and when bestaatAl is false. ZetItems passes null for zetDot, so
                        // it always uses Item.Maak.
                        if ((deelobjectitem == null) && zetDot != null && !bestaatAl)
                        {
                            deelobjectitem = ItemEigenschap.MaakItemEigenschap(item, obj, zetDot);
                        }
                        else
                        {
                            deelobjectitem = Item.Maak(item, obj);
                        }
                        // Indexer assignment: a later DhItem with the same Eigenschap replaces the
                        // earlier wrapper instead of throwing.
                        obj.Items[deelobjectitem.Eigenschap] = deelobjectitem;
                    }
                }
                obj.ItemsGezet = true;
            }
        }

        public static void ZetItems(AlgemeenObject obj, bool forceer = false)
        {
            ZetItemsIntern(obj, null, false, forceer);
        }

        /// <summary>
        /// Starts from the property's own VerplichteInvoer and can only turn it on, never off. It
        /// scans every deel-object of the property's type, plus group kenmerken and kenmerken when
        /// the bouwobject type defines them. Any item there for this eigenschap that is
        /// VerplichteInvoer, or is an opbouw marked Verplicht, makes the result true. Example: own
        /// flag false, one kenmerk holds an opbouw item with Verplicht true, so the result is true.
        /// </summary>
        public static bool IsEigenschapVerplicht(BouwObject bouwobject, ItemEigenschap eigenschap)
        {
            bool verplicht = eigenschap.DhItem.VerplichteInvoer;
            IEnumerable<DeelObject> deelobjecten = bouwobject.DeelObjecten[eigenschap.DeelObjectType];
            if (bouwobject.BouwObjectType.GroepsKenmerkType != null)
            {
                // Union also drops duplicate deel-objects, so an object present in both sequences
                // is checked once.
                deelobjecten = deelobjecten.Union(bouwobject.GroepsKenmerken);
            }
            if (bouwobject.BouwObjectType.KenmerkType != null)
            {
                deelobjecten = deelobjecten.Union(bouwobject.Kenmerken);
            }
            foreach (DeelObject dobj in deelobjecten)
            {
                if (dobj.Items.Keys.Contains(eigenschap))
                {
                    Item i = dobj.Items[eigenschap];
                    if (i.DhItem is DhItemOpbouw && (i.DhItem as DhItemOpbouw).Verplicht)
                    {
                        verplicht = true;
                    }

                    if (i.DhItem.VerplichteInvoer)
                    {
                        verplicht = true;
                    }
                }
            }

            return verplicht;
        }

        /// <summary>
        /// When LogTrageActies is above zero it is used as a threshold in milliseconds, and the
        /// read of item.Waarde is timed. Example: with a threshold of 50, a read of 120 ms sends a
        /// LogEvent naming lokatie, the item name and 120. At zero or below the value is returned
        /// without timing.
        /// </summary>
        public static object GeefDhItemWaarde(DhItem item, string lokatie)
        {
            double wlog = Context.LogTrageActies;
            if (wlog > 0)
            {
                DateTime vanaf = DateTime.Now;
                object uit = item.Waarde;
                double aantalmsec = (DateTime.Now - vanaf).TotalMilliseconds;
                if (aantalmsec > wlog)
                {
                    LogEvent.StuurEvent("Opvragen " + lokatie + "/" + item.Naam + " duurt " + aantalmsec.ToString() + " ms.");
                }

                return uit;
            }
            else
            {
                return item.Waarde;
            }
        }

        /// <summary>
        /// True when the value is not null. The read goes through the timed path, so a slow read
        /// here is logged too.
        /// </summary>
        public static bool GeefDhItemHeeftWaarde(DhItem item)
        {
            return GeefDhItemWaarde(item, "GeefDhItemHeeftWaarde") != null;
        }

        /// <summary>
        /// Container variant of ZetItems; it never forces a rebuild, so it does nothing on an
        /// object whose ItemsGezet is already true.
        /// </summary>
        public static void ZetItemsVoorContainer(AlgemeenObject obj, DeelObjectType zetDot, bool bestaatAl)
        {
            ZetItemsIntern(obj, zetDot, bestaatAl, false);
        }

        /// <summary>
        /// Copies inheritable settings from bronItem to doelItem, mostly only where the target
        /// lacks its own setting and the source has one. Synonyms are overwritten unconditionally.
        /// The target is always marked DhGewijzigd, even when nothing else was copied.
        /// </summary>
        public static void KopieerTeErvenItemEigenschappen(Item doelItem, Item bronItem, bool alleenMethodeOfWaarde, bool gebruikHierarchie)
        {
            DhItem dhDoelItem = doelItem.DhItem;
            DhItem dhBronItem = bronItem.DhItem;

            bool hierarchy = false;
            dhDoelItem.Synoniemen = dhBronItem.Synoniemen;
            // The value part: a source with its own method passes on a copy of that method;
            // otherwise the value itself is copied. The hierarchy flag records that the value part
            // was inherited.
            if (!dhDoelItem.HeeftEigenWaarde && dhBronItem.HeeftEigenWaarde)
            {
                if (dhBronItem.HeeftEigenMethode && dhBronItem.Methode != null)
                {
                    dhDoelItem.Methode = dhBronItem.Methode.Copy() as DhMethode;
                    dhDoelItem.BepaalWaardeStatus();
                }
                else
                {
                    ItemDiensten.KopieerWaarde(dhDoelItem, dhBronItem);
                }
                hierarchy = true;
            }

            DhItemEigenschap pDhDoelItem = dhDoelItem as DhItemEigenschap;
            DhItemEigenschap pDhBronItem = dhBronItem as DhItemEigenschap;

            if (pDhDoelItem != null && pDhBronItem != null)
            {
                // Only eigenschap items carry a dynamic range method. It is inherited by copy,
                // under the same own-versus-source rule as the value.
                if (!pDhDoelItem.HeeftEigenDynamischBereikMethode && pDhBronItem.HeeftEigenDynamischBereikMethode)
                {
                    if (pDhBronItem.HeeftEigenDynamischBereikMethode && pDhBronItem.DynamischBereikMethode != null)
                    {
                        pDhDoelItem.DynamischBereikMethode = dhBronItem.DynamischBereikMethode.Copy() as DhMethode;
                        pDhDoelItem.BepaalWaardeStatus();
                    }
                }
            }

            // The remaining settings are skipped when alleenMethodeOfWaarde is set, or when
            // gebruikHierarchie is set and a value was just inherited. Example: gebruikHierarchie
            // true but the target already had its own value, so hierarchy stays false and defaults
            // and ranges are still copied.
            if (!alleenMethodeOfWaarde && !(gebruikHierarchie && hierarchy))
            {
                if (!dhDoelItem.HeeftEigenForfaitaireWaarde && dhBronItem.HeeftEigenForfaitaireWaarde)
                {
                    dhDoelItem.ForfaitaireWaarde = DhWaarde.Copy(dhBronItem.WaardeType, dhBronItem.ForfaitaireWaarde);
                }
                if (!dhDoelItem.HeeftEigenDefaultWaarde && dhBronItem.HeeftEigenDefaultWaarde)
                {
                    dhDoelItem.DefaultWaarde = DhWaarde.Copy(dhBronItem.WaardeType, dhBronItem.DefaultWaarde);
                }
                if (!dhDoelItem.HeeftEigenAbsoluutBereik && dhBronItem.HeeftEigenAbsoluutBereik)
                {
                    dhDoelItem.AbsoluutBereik = new DhBereik(dhBronItem.AbsoluutBereik);
                }
                if (!dhDoelItem.HeeftEigenBouwkundigBereik && dhBronItem.HeeftEigenBouwkundigBereik)
                {
                    dhDoelItem.BouwkundigBereik = new DhBereik(dhBronItem.BouwkundigBereik);
                }
                if (!dhDoelItem.HeeftEigenCourantBereik && dhBronItem.HeeftEigenCourantBereik)
                {
                    dhDoelItem.CourantBereik = new DhBereik(dhBronItem.CourantBereik);
                }
                if (!dhDoelItem.HeeftEigenDynamischBereik && dhBronItem.HeeftEigenDynamischBereik)
                {
                    dhDoelItem.DynamischBereik = new DhBereik(dhBronItem.DynamischBereik);
                }

                // The classification is copied whenever the source has one, replacing the
                // target's, unlike the fields above which respect the HeeftEigen flags.
                if (dhBronItem.Classificatie != null)
                {
                    dhDoelItem.Classificatie = new DhItemClassificatie(dhBronItem.Classificatie);
                }
            }

            dhDoelItem.WijzigStatus = eWijzigStatus.DhGewijzigd;
        }

        /// <summary>
        /// Opbouw values are relations that may reference knijpfilters, so they go through
        /// KopieerOpbouw to give the target its own filter copies. Other values are copied with
        /// DhWaarde.Copy using the source's WaardeType.
        /// </summary>
        private static void KopieerWaarde(DhItem dhDoelItem, DhItem dhBronItem)
        {
            if (dhBronItem is DhItemOpbouw)
            {
                KopieerOpbouw(dhDoelItem, dhBronItem);
            }
            else
            {
                dhDoelItem.Waarde = DhWaarde.Copy(dhBronItem.WaardeType, GeefDhItemWaarde(dhBronItem, "KopieerWaarde"));
            }
        }

        /// <summary>
        /// When the deel-object accepts the item, the source DhItem is cloned: an opbouw clone also
        /// gets its defaults, an eigenschap clone is copied directly. The clone has AltijdTonen
        /// cleared, is attached to the deel-object's item collection marked DhNieuw, gets its own
        /// knijpfilter copies and is wrapped in an Item. Returns null when the item is not allowed.
        /// </summary>
        public static Item DupliceerDeelObjectItem(BouwObject bouwobject, Item bronItem, DeelObject deelobject)
        {
            DhItem dhBronItem = bronItem.DhItem;
            DhDbObject dhDbDeelobject = deelobject.DhDeelObject;
            Item ret = null;
            if (deelobject.DhDeelObject.MagItemToegekend(dhBronItem))
            {
                var itemcontainer = dhDbDeelobject.Model.GeefItemContainer(dhBronItem);
                DhItem sourceItem = bronItem.DhItem;
                DhItem sourceItemCopy = null;
                if (sourceItem is DhItemOpbouw)
                {
                    DhItemOpbouw pBron = sourceItem as DhItemOpbouw;
                    DhItemOpbouw nieuw = new DhItemOpbouw(pBron);
                    nieuw.KopieerDefaults(pBron);
                    sourceItemCopy = nieuw;
                }
                else if (sourceItem is DhItemEigenschap)
                {
                    sourceItemCopy = new DhItemEigenschap(sourceItem as DhItemEigenschap);
                }

                if (sourceItemCopy.AltijdTonen)
                {
                    sourceItemCopy.AltijdTonen = false;
                }
                // Ouder is set before the clone is added. The collection is then marked
                // DhGewijzigd and the clone DhNieuw.
                sourceItemCopy.Ouder = dhDbDeelobject.Items;
                dhDbDeelobject.Items.Add(sourceItemCopy);
                dhDbDeelobject.Items.WijzigStatus = LorsaLin.eWijzigStatus.DhGewijzigd;
                sourceItemCopy.WijzigStatus = eWijzigStatus.DhNieuw;

                // Replaces each knijpfilter Guid in the clone's relation with a newly made
                // knijpfilter, so the clone and the source do not point at the same filter
                // objects.
                KopieerKnijpFilters(sourceItemCopy);

                if (deelobject is Kenmerk || deelobject is GroepsKenmerk)
                {
                    ret = Item.MaakNieuwAanDeelObject(sourceItemCopy, deelobject);
                }
                else
                {
                    ret = Item.MaakNieuwAanDeelObject(sourceItemCopy, deelobject);
                }

                // Zoekbaar and Verplicht of the new DhItem are taken from items already present on
                // deel-objects of the source's type.
                PropageerZoekbaar(bouwobject, bronItem, sourceItemCopy);
                PropageerVerplichte(bouwobject, bronItem, sourceItemCopy);
            }
            else
            {
                deelobject.DhDeelObject.MagItemToegekend(dhBronItem);
            }
            return ret;
        }


        /// <summary>
        /// Copies the opbouw defaults, then rebuilds the relation: non-knijpfilter Guids are kept
        /// as they are, and each knijpfilter is replaced by a fresh copy, with the default
        /// reference swapped too. Example: [A, K] becomes [A, K']. An empty result, or an old value
        /// that is not a DhRelatie, sets the value to null. A null old value leaves the target's
        /// value untouched.
        /// </summary>
        private static void KopieerOpbouw(DhItem dhItemNieuw, DhItem dhItemOud)
        {
            (dhItemNieuw as DhItemOpbouw).KopieerDefaults(dhItemOud as DhItemOpbouw);
            var pwaarde = GeefDhItemWaarde(dhItemOud, "KopieerOpbouw");
            if (pwaarde != null)
            {
                var relatie = pwaarde as DhRelatie;
                DhRelatie relatieNieuw = null;
                if (relatie != null)
                {
                    relatieNieuw = new DhRelatie();

                    foreach (var cItem in Enumerable.Range(0, relatie.Count).Select(n => relatie[n]))
                    {
                        DhKnijpFilter cKnijpfilter = DienstenBasis.Model.Objecten[cItem] as DhKnijpFilter;
                        if (cKnijpfilter == null)
                        {
                            relatieNieuw.Add(cItem);
                            continue;
                        }

                        BouwObject bouwObjectKnijpfilterNieuw = KopieerKnijpFilter(cKnijpfilter);
                        relatieNieuw.Add(bouwObjectKnijpfilterNieuw.ObjectId);
                        (dhItemNieuw as DhItemOpbouw).VervangDefault(cKnijpfilter.ObjectId, bouwObjectKnijpfilterNieuw.ObjectId);

                    }
                    if (relatieNieuw.Count == 0)
                    {
                        relatieNieuw = null;
                    }
                }
                dhItemNieuw.Waarde = relatieNieuw;
            }
        }

        /// <summary>
        /// Finds or creates the BouwObject for the filter's Guid. It then creates a new knijpfilter
        /// over the same geknepen bouwobject within that object's deel-objects and synchronises its
        /// plus-items from the original. The caller puts the returned ObjectId into the relation.
        /// </summary>
        private static BouwObject KopieerKnijpFilter(DhKnijpFilter knijpfilter)
        {
            BouwObject parentObject = BouwObjectDiensten.MaakOfZoekViaGuid(knijpfilter.ObjectId);
            BouwObject objKnijpfilterNieuw = BouwObjectDiensten.MaakNieuwKnijpFilter(knijpfilter.GeknepenBouwObjectId, parentObject.DeelObjecten);
            OpbouwDiensten.SynchroniseerPlusItems(objKnijpfilterNieuw, parentObject);
            return objKnijpfilterNieuw;
        }

        /// <summary>
        /// In-place variant for an opbouw item that already holds a relation. Old and new Guids are
        /// collected first and the relation is changed only after the index loop. Editing it during
        /// the loop would shift indexes and make the loop revisit the new filters. Non-filter Guids
        /// keep their order and new filters are appended. Example: [K1, A, K2] becomes [A, K1',
        /// K2'].
        /// </summary>
        private static void KopieerKnijpFilters(DhItem dhItemNieuw)
        {
            DhItemOpbouw pDhItemNieuw = dhItemNieuw as DhItemOpbouw;

            if (pDhItemNieuw != null)
            {
                var pwaarde = GeefDhItemWaarde(dhItemNieuw, "KopieerKnijpFilter");
                if (pwaarde != null)
                {
                    var relatie = pwaarde as DhRelatie;
                    if (relatie != null)
                    {
                        List<Guid> oudeKnijpFilters = new List<Guid>();
                        List<Guid> nieuweKnijpFilters = new List<Guid>();

                        for (int i = 0; i < relatie.Count; i++)
                        {
                            Guid cItem = relatie[i];
                            DhKnijpFilter cKnijpfilter = DienstenBasis.Model.Objecten[cItem] as DhKnijpFilter;
                            if (cKnijpfilter != null)
                            {
                                oudeKnijpFilters.Add(cItem);
                                BouwObject bouwObjectKnijpfilterNieuw = KopieerKnijpFilter(cKnijpfilter);
                                nieuweKnijpFilters.Add(bouwObjectKnijpfilterNieuw.ObjectId);
                                pDhItemNieuw.VervangDefault(cKnijpfilter.ObjectId, bouwObjectKnijpfilterNieuw.ObjectId);
                            }
                        }
                        foreach (var cGuid in oudeKnijpFilters)
                        {
                            relatie.Remove(cGuid);
                        }


                        foreach (var cGuid in nieuweKnijpFilters)
                        {
                            relatie.Add(cGuid);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Unlike DupliceerDeelObjectItem, this creates an empty instance of the source's runtime
        /// DhItem type through DhRegistratie. The new item gets the same ObjectId and a BronItem
        /// link to the matching item in the model's item container. Attaching, status marking and
        /// flag propagation then follow the same steps as duplication.
        /// </summary>
        public static Item MaakDeelObjectItem(BouwObject bouwobject, ItemEigenschap bronItem, DeelObject deelobject)
        {
            DhItem dhBronItem = bronItem.DhItem;
            DhDbObject dhDbDeelobject = deelobject.DhDeelObject;
            Item ret = null;
            if (deelobject.DhDeelObject.MagItemToegekend(dhBronItem))
            {
                DhDbObject itemcontainer = dhDbDeelobject.Model.GeefItemContainer(dhBronItem);
                var object1 = DhRegistratie.Maak(dhBronItem.GetType().FullName);
                DhItem item1 = object1 as DhItem;
                if (item1.AltijdTonen)
                {
                    item1.AltijdTonen = false;
                }

                item1.ObjectId = dhBronItem.ObjectId;
                // The container item is looked up by the source's ObjectId, so that the new item
                // refers back to the container entry rather than to the source.
                item1.BronItem = (itemcontainer.Items)[dhBronItem.ObjectId];
                item1.Ouder = dhDbDeelobject.Items;
                dhDbDeelobject.Items.Add(item1);
                dhDbDeelobject.Items.WijzigStatus = LorsaLin.eWijzigStatus.DhGewijzigd;
                item1.WijzigStatus = eWijzigStatus.DhNieuw;

                if (deelobject is Kenmerk || deelobject is GroepsKenmerk)
                {
                    ret = Item.MaakNieuwAanDeelObject(item1, deelobject);
                }
                else
                {
                    ret = Item.MaakNieuwAanDeelObject(item1, deelobject);
                }

                PropageerZoekbaar(bouwobject, bronItem, item1);
                PropageerVerplichte(bouwobject, bronItem, item1);
            }
            else
            {
                deelobject.DhDeelObject.MagItemToegekend(dhBronItem);
            }
            return ret;
        }

        /// <summary>
        /// The method is copied when the source has its own, and cleared otherwise. An opbouw
        /// target with a relation receives a copy of that relation whose knijpfilters are replaced
        /// by new ones. Any other value object is assigned directly. The source value is read here
        /// without the timing of GeefDhItemWaarde.
        /// </summary>
        public static void KopieerWaardeMethodeOfOpbouw(BouwObject bouwobject, Item doelItem, Item bronItem)
        {
            if (bronItem.DhItem.HeeftEigenMethode)
            {
                doelItem.DhItem.Methode = bronItem.DhItem.Methode.Copy() as DhMethode;
            }
            else
            {
                doelItem.DhItem.Methode = null;
            }

            if (doelItem.DhItem is DhItemOpbouw)
            {
                var relatie = bronItem.DhItem.Waarde as DhRelatie;
                if (relatie != null)
                {
                    doelItem.DhItem.Waarde = relatie.Copy();
                    KopieerKnijpFilters(doelItem.DhItem);
                }
                else
                {
                    doelItem.DhItem.Waarde = bronItem.DhItem.Waarde;
                }
            }
            else
            {
                doelItem.DhItem.Waarde = bronItem.DhItem.Waarde;
            }
            doelItem.DhItem.WijzigStatus = eWijzigStatus.DhGewijzigd;
        }

        /// <summary>
        /// The new item's Zoekbaar becomes true if any existing item for this eigenschap on a
        /// deel-object of the source's type is zoekbaar. It becomes false if such items exist and
        /// none is zoekbaar, and stays unchanged if none exist. The loop stops at the first
        /// zoekbaar item.
        /// </summary>
        private static void PropageerZoekbaar(BouwObject bouwobject, Item bronItem, DhItem dhItemNieuw)
        {
            if (bouwobject != null)
            {
                bool gevonden = false;
                bool pZoekbaar = false;
                foreach (var cDeelobject in bouwobject.DeelObjecten[bronItem.Eigenschap.DeelObjectType])
                {
                    Item itemC = null;
                    if (cDeelobject.Items.TryGetValue(bronItem.Eigenschap, out itemC))
                    {
                        gevonden = true;
                        if (!pZoekbaar && itemC.DhItem.Zoekbaar)
                        {
                            pZoekbaar = true;
                            break;
                        }
                    }
                }

                if (gevonden && dhItemNieuw.Zoekbaar != pZoekbaar)
                {
                    dhItemNieuw.Zoekbaar = pZoekbaar;
                }
            }
        }

        /// <summary>
        /// Same scheme as PropageerZoekbaar but for Verplicht: only opbouw items count as found,
        /// and only an opbouw target is updated. Example: two sibling opbouw items, neither
        /// Verplicht, so the new item's Verplicht is set to false.
        /// </summary>
        private static void PropageerVerplichte(BouwObject bouwobject, Item bronItem, DhItem dhItemNieuw)
        {
            if (bouwobject != null)
            {
                bool gevonden = false;
                bool pVerplicht = false;
                foreach (var cDeelobject in bouwobject.DeelObjecten[bronItem.Eigenschap.DeelObjectType])
                {
                    Item itemC = null;
                    if (cDeelobject.Items.TryGetValue(bronItem.Eigenschap, out itemC))
                    {
                        DhItemOpbouw dhItem = itemC.DhItem as DhItemOpbouw;
                        if (dhItem != null)
                        {
                            gevonden = true;
                            if (!pVerplicht && dhItem.Verplicht)
                            {
                                pVerplicht = true;
                                break;
                            }
                        }
                    }
                }

                if (gevonden)
                {
                    DhItemOpbouw dhItem = dhItemNieuw as DhItemOpbouw;
                    if (dhItem != null)
                    {
                        if (dhItem.Verplicht != pVerplicht)
                        {
                            dhItem.Verplicht = pVerplicht;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// With negeerAlsNietBestaat, a missing eigenschap returns silently. When removal is
        /// allowed, the value is cleared first, deleting its knijpfilters from the model. Then the
        /// DhItem is removed from the DhDbObject, the object is marked DhGewijzigd and the wrapper
        /// is dropped from Items.
        /// </summary>
        public static void VerwijderDeelObjectItem(Item bronItem, DeelObject deelobject, bool negeerAlsNietBestaat = false)
        {
            DhItem dhBronItem = bronItem.DhItem;
            DhDbObject dhDbDeelobject = deelobject.DhDeelObject;
            if (negeerAlsNietBestaat && !deelobject.Items.Keys.Contains(bronItem.Eigenschap))
            {
                return;
            }
            if (deelobject.DhDeelObject.MagItemWeggelaten(dhBronItem))
            {
                DhDbObject itemcontainer = dhDbDeelobject.Model.GeefItemContainer(dhBronItem);
                DhModel pModel = dhDbDeelobject.Model;

                VerwijderDeelObjectWaarde(bronItem);

                dhDbDeelobject.VerwijderItem(dhBronItem);
                dhDbDeelobject.WijzigStatus = LorsaLin.eWijzigStatus.DhGewijzigd;
                deelobject.Items.Remove(bronItem.Eigenschap);
            }
            else
            {
                deelobject.DhDeelObject.MagItemWeggelaten(dhBronItem);
            }
        }

        /// <summary>
        /// A null value always passes. Only the absolute and bouwkundig ranges are tested, each
        /// failure adding one line to melding, and the value is valid when melding stays empty.
        /// Example: a value outside both ranges gives two lines and false.
        /// </summary>
        private static bool ControleerBereik(DhBereik AbsoluutBereik, DhBereik BouwkundigBereik, DhBereik CourantBereik, DhBereik DynamischBereik, object waarde, eItemWaardeType Type, out string melding)
        {
            melding = "";
            if (waarde == null)
            {
                return true;
            }
            if (AbsoluutBereik != null && !AbsoluutBereik.VoldoetWaarde(waarde, Type))
            {
                melding += "Waarde voldoet niet aan het bereik: Absoluut\n";
            }
            if (BouwkundigBereik != null && !BouwkundigBereik.VoldoetWaarde(waarde, Type))
            {
                melding += "Waarde voldoet niet aan het bereik: Bouwkundig\n";
            }
            return melding.Length == 0;
        }

        /// <summary>
        /// Passes the item's own four ranges and WaardeType to ControleerBereik.
        /// </summary>
        internal static bool VoldoetBereik(Item item, object o, out string melding)
        {
            return ControleerBereik(item.DhItem.AbsoluutBereik, item.DhItem.BouwkundigBereik, item.DhItem.CourantBereik, item.DhItem.DynamischBereik, o, item.DhItem.WaardeType, out melding);
        }

        /// <summary>
        /// For an opbouw item with a relation, it collects the knijpfilters the relation references
        /// and empties the relation. Only then does it delete those filters from the model. The
        /// value is set to null for every item type.
        /// </summary>
        internal static void VerwijderDeelObjectWaarde(Item kenmerkItem)
        {
            List<DhKnijpFilter> toRemove = new List<DhKnijpFilter>();

            var dhItem = kenmerkItem.DhItem;

            if (dhItem is DhItemOpbouw)
            {
                DhItemOpbouw dhItemO = dhItem as DhItemOpbouw;
                if (dhItemO.Relatie != null)
                {
                    for (int i = 0; i < dhItemO.Relatie.Count; i++)
                    {
                        Guid cItem = dhItemO.Relatie[i];
                        DhKnijpFilter cKnijpfilter = DienstenBasis.Model.Objecten[cItem] as DhKnijpFilter;
                        if (cKnijpfilter != null)
                        {
                            toRemove.Add(cKnijpfilter);
                        }
                    }
                    dhItemO.Relatie.RemoveRange(0, dhItemO.Relatie.Count);
                }
                foreach (DhKnijpFilter kp in toRemove)
                {
                    DienstenBasis.Model.VerwijderObject(kp.ObjectId);
                }
            }
            dhItem.Waarde = null;
        }
    }
}
