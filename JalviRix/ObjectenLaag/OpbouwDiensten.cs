/*
 * Keeps the links between an item whose value is a DhItemOpbouw and the BouwObjecten whose ids sit
 * in its Relatie list, including pinch filters (DhKnijpFilter) that stand for a pinched BouwObject
 * with a chosen set of DeelObjecten. OpbouwKoppelen adds or removes one id. OpbouwKoppelenLijst
 * reads the current links through OpbouwBouwObjecten and diffs them against a wanted list of
 * OpbouwKoppeling entries with OpbouwKoppelingComparer. It then unlinks, reuses or creates objects
 * through OpbouwKoppelen and finally resets the default with OpbouwZetDefault. Every change is
 * flagged through WijzigStatus and announced with DirtyEvent.Stuur. The "assortiment" helpers for
 * a company object route each of its DeelObjecten through the same OpbouwKoppelen path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalviRix.BouwModel;
using LorsaLin;
using DhObject;
using DorviNo;
using JalviRix.ViewModel.Events;

namespace JalviRix.ObjectenLaag
{
    /// <summary>
    /// Static helpers only; Model and ZoekObject are not declared here and come from the base class
    /// DienstenBasis, as does KoppelEnum.
    /// </summary>
    public class OpbouwDiensten : DienstenBasis
    {

        /// <summary>
        /// Voegt een BouwObject toe aan ofwel een opbouw, ofwel een verwijzingItem.
        /// </summary>
        public static void OpbouwKoppelen(Item item, BouwObject bouwobject, KoppelEnum koppel, bool verwijderAlsLeeg)
        {
            // The as-cast gives null for any other item kind and the next line would then throw,
            // so callers must pass an item whose DhItem is a DhItemOpbouw.
            DhItemOpbouw dhItemOpbouw = item.DhItem as DhObject.DhItemOpbouw;
            if (dhItemOpbouw.Relatie == null)
            {
                // An empty Relatie is created on first use so that both branches below can call
                // IndexOf, Add and RemoveAt without a null check.
                dhItemOpbouw.Relatie = new DhObject.DhRelatie();
            }


            if (koppel == KoppelEnum.KoppelAan)
            {
                // When MagOpbouwen refuses the object, nothing is added and no error is raised;
                // the status and dirty event below still fire.
                if (dhItemOpbouw.MagOpbouwen(bouwobject.DhBouwObject))
                {
                    // The IndexOf guard keeps each id at most once in Relatie, so linking an
                    // already linked object changes nothing in the list.
                    if (dhItemOpbouw.Relatie.IndexOf(bouwobject.DhBouwObject.ObjectId) < 0)
                    {
                        dhItemOpbouw.Relatie.Add(bouwobject.DhBouwObject.ObjectId);
                        dhItemOpbouw.Relatie.WijzigStatus = eWijzigStatus.DhGewijzigd;
                    }
                }
            }
            else
            {
                int indexInRelatie = dhItemOpbouw.Relatie.IndexOf(bouwobject.DhBouwObject.ObjectId);
                if (indexInRelatie >= 0)
                {
                    dhItemOpbouw.Relatie.RemoveAt(indexInRelatie);
                    // The model is looked up before deletion: only DhKnijpFilter objects are
                    // removed from the Model on unlink, while a plain BouwObject keeps existing
                    // and just loses this link.
                    if (Model[bouwobject.DhBouwObject.ObjectId] is DhKnijpFilter)
                    {
                        Model.VerwijderObject(bouwobject.DhBouwObject.ObjectId);
                    }
                    dhItemOpbouw.Relatie.WijzigStatus = eWijzigStatus.DhGewijzigd;
                    dhItemOpbouw.WijzigStatus = eWijzigStatus.DhGewijzigd;
                }
                // This runs even when the id was not in the list, so unlinking an unknown object
                // can still remove an already empty item. That happens only for items owned by a
                // DeelObject and only when verwijderAlsLeeg is true.
                if (dhItemOpbouw.Relatie.Count == 0 && item.Eigenaar is DeelObject)
                {
                    if (verwijderAlsLeeg)
                    {
                        VerwijderOpbouwItemAlsLeeg(item);
                    }
                }
            }
            // The item is marked changed on every call, including calls where nothing was added or
            // removed.
            item.DhItem.WijzigStatus = eWijzigStatus.DhGewijzigd;

            // Fires once per call; OpbouwKoppelenLijst therefore raises it once per inner link
            // change plus once at its own end.
            DirtyEvent.Stuur();
        }

        /// <summary>
        /// An item that only inherits its value (HeeftEigenWaarde false) is left alone; only an own
        /// opbouw value with a null or empty Relatie causes the item to be removed from its owning
        /// DeelObject.
        /// </summary>
        public static void VerwijderOpbouwItemAlsLeeg(Item item)
        {
            if (item.HeeftEigenWaarde)
            {
                DhItemOpbouw itemOpbouw = item.DhItem as DhObject.DhItemOpbouw;
                if (itemOpbouw != null && (itemOpbouw.Relatie == null || itemOpbouw.Relatie.Count == 0))
                {
                    ItemDiensten.VerwijderDeelObjectItem(item, item.Eigenaar as DeelObject, false);
                }
            }
        }
        /// <summary>
        /// Geeft de lijst met BouwObjecten waarmee het DhItemOpbouw gekoppeld is.
        /// </summary>
        public static List<OpbouwKoppeling> OpbouwBouwObjecten(Item item)
        {
            // An item whose value is not a DhRelatie yields an empty list, never null.
            List<OpbouwKoppeling> resultaat = new List<OpbouwKoppeling>();

            DhItemOpbouw opbouwItem = item.DhItem as DhItemOpbouw;
            // The ids come from ItemDiensten.GeefDhItemWaarde rather than from opbouwItem.Relatie,
            // so the result follows whatever value that call returns for the item.
            DhRelatie r = ItemDiensten.GeefDhItemWaarde(item.DhItem, "OpbouwBouwObjecten lijst") as DhRelatie;
            if (r != null)
            {
                for (int i = 0; i < r.Count; i++)
                {
                    Guid g = r[i];
                    // Each id is resolved through DhBouwModel and wrapped with MaakOfZoek; the
                    // result keeps the order of Relatie.
                    BouwObject bouwobject = BouwObject.MaakOfZoek(DhBouwModel.ZoekObject(g) as DhBouwObject);
                    OpbouwKoppeling koppeling = new OpbouwKoppeling() { BouwObject = bouwobject };
                    // WasDefault captures the default state at read time; OpbouwKoppelenLijst uses
                    // it to decide whether a removed or reused link held the default.
                    koppeling.WasDefault = opbouwItem.IsDefault(bouwobject.ObjectId);
                    resultaat.Add(koppeling);
                }
            }
            return resultaat;
        }


        /// <summary>
        /// Resolves an id through ZoekObject from the base class and wraps it as a BouwObject via
        /// MaakOfZoek.
        /// </summary>
        private static BouwObject GuidToBouwObject(Guid guid)
        {
            return BouwObject.MaakOfZoek(ZoekObject(guid) as DhBouwObject);
        }


        /// <summary>
        /// Compares two type-to-list maps as sets per type, walking the keys of the first map. For
        /// example, {A:[x,y]} against {A:[y,x]} is true, {A:[]} against {} is true because a
        /// missing type counts as empty, and {A:[x]} against {} is false.
        /// </summary>
        private static bool GelijkeDeelObjecten(Dictionary<DeelObjectType, List<DeelObject>> b1DeelObjectenDict, Dictionary<DeelObjectType, List<DeelObject>> b2DeelObjectenDict)
        {
            foreach (DeelObjectType type in b1DeelObjectenDict.Keys)
            {
                List<DeelObject> f1Objecten = b1DeelObjectenDict[type];

                if (!b2DeelObjectenDict.ContainsKey(type))
                {
                    if (f1Objecten.Count == 0)
                    {
                        continue;
                    }
                    else
                    {
                        return false;
                    }
                }

                List<DeelObject> f2Objecten = b2DeelObjectenDict[type];

                // Except uses the default equality of DeelObject and drops duplicates. Both
                // directions are needed: [x] against [x,y] passes this test and only fails the
                // reverse one below.
                if (f1Objecten.Except(f2Objecten).Count() > 0)
                {
                    return false;
                }
                if (f2Objecten.Except(f1Objecten).Count() > 0)
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Koppelt naast de BouwObjecten ook het plus en min
        /// </summary>
        public static void OpbouwKoppelenLijst(Item item, List<OpbouwKoppeling> nieuweKoppelingen)
        {
            // Set when the link that held the default is unlinked or reused. If no new default
            // object is found, the default is then cleared at the end.
            bool geknepenHuidigeDefault = false;

            // Het gaat hier om het BouwObject zoals dat afgebeeld is in het BouwObject PropertyGrid.
            // Dit BouwObject is onafhankelijk van eventuele knijpfilters op het Item.
            OpbouwKoppeling huidigeDefaultKoppeling = nieuweKoppelingen.Where(o => o.WasDefault).FirstOrDefault();
            // At most the first entry flagged as new filter default counts; when one exists it
            // blocks the carry-over of the old default in the loops below.
            OpbouwKoppeling nieuweDefaultKoppeling = nieuweKoppelingen.Where(o => o.IsNieuweKnijpfilterDefault).FirstOrDefault();
            // This comparer never treats an entry with a plus as equal, so such entries land both
            // in the remove set and in the add set and go through the reuse step below.
            OpbouwKoppelingComparer comparer = new OpbouwKoppelingComparer();
            // Holds the object that should become the default; later assignments overwrite earlier
            // ones, so the last match wins.
            BouwObject knijpDefaultBouwObject = null;

            // The current state is read before any change, so all diffs below compare against the
            // item as it was on entry.
            List<OpbouwKoppeling> huidigeKoppelingen = OpbouwBouwObjecten(item);
            // Voeg BouwObject toe die als niet-Knijpfilter aan het Item gekoppeld worden
            List<OpbouwKoppeling> toevoegNietGeknepenBouwObjecten = nieuweKoppelingen.Where(o => !o.IsEenKnijpFilter()).ToList();

            // Verwijder BouwObject koppelingen die nu niet meer gekoppeld zijn
            List<OpbouwKoppeling> huidigeNietGeknepenBouwObjecten = huidigeKoppelingen.Where(o => !o.IsEenKnijpFilter()).ToList();
            // For plain objects, equality compares the BouwObject with ==, so only objects not yet
            // linked are added.
            List<OpbouwKoppeling> nieuweNietGeknepenBouwObjecten = toevoegNietGeknepenBouwObjecten
                .Except(huidigeNietGeknepenBouwObjecten, comparer).ToList();
            foreach (OpbouwKoppeling verwijder in huidigeNietGeknepenBouwObjecten.Except(toevoegNietGeknepenBouwObjecten, comparer).ToList())
            {
                OpbouwKoppelen(item, verwijder.BouwObject, KoppelEnum.KoppelAf, false);
            }

            // Voeg de niet-knijp BouwObjecten toe
            foreach (OpbouwKoppeling toevoegKoppeling in nieuweNietGeknepenBouwObjecten)
            {
                // If MagOpbouwen refuses the object it is silently not linked, but it can still be
                // chosen as default below.
                OpbouwKoppelen(item, toevoegKoppeling.BouwObject, KoppelEnum.KoppelAan, false);

                // De eerste toegevoegd koppeling wordt indien nodig (nog) gezet als default.
                // Aangezien de huidiggeknepen bouwobjecten handmatig en in volgorde worden toegevoegd
                // zorgen toegevoegde bouwobjecten ervoor dat de default blijft staan, en niet vervangen
                // wordt door de nieuwe knijpfefault
                if (nieuweDefaultKoppeling == null && huidigeDefaultKoppeling != null)
                {
                    // A re-added plain object that was the old default keeps the default only when
                    // no new filter default was requested.
                    if (huidigeDefaultKoppeling.BouwObject == toevoegKoppeling.BouwObject)
                    {
                        knijpDefaultBouwObject = toevoegKoppeling.BouwObject;
                    }
                }
            }

            // The filtered sets are selected directly on filter kind, so an entry with a plus
            // falls into exactly one group.
            List<OpbouwKoppeling> huidigeGeknepenBouwObjecten = huidigeKoppelingen.Where(o => o.IsEenKnijpFilter()).ToList();
            List<OpbouwKoppeling> toevoegGeknepenBouwObjecten = nieuweKoppelingen.Where(o => o.IsEenKnijpFilter()).ToList();
            // Two filter entries match when they pinch the same object id with the same
            // DeelObjecten per type and neither has a plus; matching entries are left untouched.
            List<OpbouwKoppeling> toevoegNieuweGeknepenBouwObjecten = toevoegGeknepenBouwObjecten.Except(huidigeGeknepenBouwObjecten, comparer).ToList();
            List<OpbouwKoppeling> verwijderGeknepenBouwObjecten = huidigeGeknepenBouwObjecten.Except(toevoegGeknepenBouwObjecten, comparer).ToList();

            // Hergebruik te verwijderen knijpfilters voor toe te voegen knijpfilters op hetzelfde geknepen BouwObject
            foreach (var toevoegLijst in toevoegNieuweGeknepenBouwObjecten
                .GroupBy(toevoegFilter => toevoegFilter.GeknepenBouwObjectGuid())
                .Select(g => new { guid = g.Key, items = g }))
            {
                List<OpbouwKoppeling> lijst = verwijderGeknepenBouwObjecten
                    .Where(verwijderFilter => verwijderFilter.GeknepenBouwObjectGuid() == toevoegLijst.guid).ToList();
                List<OpbouwKoppeling> toevoegen = toevoegLijst.items.ToList();
                while (lijst.Count() > 0 && toevoegen.Count() > 0)
                {
                    OpbouwKoppeling lijstItem = lijst[0]; // Neem eerste element
                    OpbouwKoppeling toevoeglijstItem = toevoegen[0]; // Neem eerste element
                    // Paired entries leave both outer lists, so they are neither created nor
                    // unlinked later. GroupBy buffered its source when the loop started, so
                    // removing from that list here does not disturb the iteration.
                    toevoegNieuweGeknepenBouwObjecten.Remove(toevoeglijstItem);
                    verwijderGeknepenBouwObjecten.Remove(lijstItem);
                    lijst.RemoveAt(0); // Verwijder eerste element
                    toevoegen.RemoveAt(0); // Verwijder eerste element

                    // The incoming entry gets no object of its own, so if it carried the default,
                    // the reused old filter object takes it over.
                    if (toevoeglijstItem.WasDefault)
                    {
                        knijpDefaultBouwObject = lijstItem.BouwObject;
                    }
                    // The reused object held the default before. Unless some other object is
                    // chosen as default, the default is cleared at the end.
                    if (lijstItem.WasDefault)
                    {
                        geknepenHuidigeDefault = true;
                    }

                    // The reused filter object gets the DeelObjecten set of the incoming entry.
                    BouwObjectDiensten.KoppelDeelObjectenLijst(lijstItem.BouwObject, toevoeglijstItem.GeefKnijpDeelObjecten());

                    BouwObject lijstPlus = lijstItem.GeefPlusBouwObject();
                    // The plus of the incoming entry is PlusGezet when set, otherwise its
                    // BouwObject; its item values are copied onto the reused object's plus.
                    BouwObject toevoegPlus = toevoeglijstItem.GeefPlusBouwObject();
                    if (lijstItem != null && toevoegPlus != null)
                    {
                        // Synchroniseer Plus items
                        SynchroniseerPlusItems(lijstPlus, toevoegPlus);
                    }
                }
            }

            // Voeg de knijpfilters toe
            foreach (OpbouwKoppeling toevoegFilter in toevoegNieuweGeknepenBouwObjecten)
            {
                // A filter must pinch a plain object; an entry whose TeKnijpen is itself a filter
                // aborts the whole update with an ApplicationException.
                if (toevoegFilter.TeKnijpen != null && toevoegFilter.TeKnijpen.IsKnijpFilter)
                {
                    throw new ApplicationException("Kan niet voorkomen aangezien toevoegen.TeKnijpen nooit een knijpfilter kan zijn");
                }
                Guid geknepenGuid = toevoegFilter.GeknepenBouwObjectGuid();
                // A new filter object is created for the pinched id and the entry's DeelObjecten,
                // then linked like any other object.
                BouwObject BouwObjectPlus = BouwObjectDiensten.MaakNieuwKnijpFilter(geknepenGuid, toevoegFilter.GeefKnijpDeelObjecten());
                OpbouwKoppelen(item, BouwObjectPlus, KoppelEnum.KoppelAan, false);
                if (toevoegFilter.IsNieuweKnijpfilterDefault)
                {
                    knijpDefaultBouwObject = BouwObjectPlus;
                }

                // De eerste toegevoegd koppeling wordt indien nodig (nog) gezet als default.
                // Aangezien de huidiggeknepen bouwobjecten handmatig en in volgorde worden toegevoegd
                // zorgen toegevoegde bouwobjecten ervoor dat de default blijft staan, en niet vervangen
                // wordt door de nieuwe knijpfefault
                if (nieuweDefaultKoppeling == null && huidigeDefaultKoppeling != null)
                {
                    // This is a reference comparison, so it matches only when the very same
                    // OpbouwKoppeling instance was the old default and is also being added here.
                    if (huidigeDefaultKoppeling == toevoegFilter)
                    {
                        knijpDefaultBouwObject = BouwObjectPlus;
                    }
                }
            }

            // Verwijder Koppelingen die niet meer gebruikt worden
            foreach (OpbouwKoppeling verwijder in verwijderGeknepenBouwObjecten)
            {
                OpbouwKoppelen(item, verwijder.BouwObject, KoppelEnum.KoppelAf, false);
                if (verwijder.WasDefault)
                {
                    geknepenHuidigeDefault = true;
                }
            }

            // Stel de default weer in
            if (knijpDefaultBouwObject != null)
            {
                // The default is set only after all links are in place. OpbouwZetDefault clears
                // every existing default first, so exactly this object remains default.
                OpbouwZetDefault(item, knijpDefaultBouwObject);
            }
            else if (geknepenHuidigeDefault)
            {
                // Passing null stores Guid.Empty as the only default, which replaces the default
                // of the link that was removed.
                OpbouwZetDefault(item, null);
            }

            // One emptiness check after all changes; the per-call checks above were suppressed by
            // passing false.
            VerwijderOpbouwItemAlsLeeg(item);
            DirtyEvent.Stuur();
        }

        /// <summary>
        /// Repareert de references naar deelobjecten via de plus naar de min.
        /// </summary>
        public static void SynchroniseerPlusItems(BouwObject doel, BouwObject bron)
        {
            // Only property items (DhItemEigenschap) of the source whose Eigenschap also exists on
            // the target are synced; any other source item is skipped. For the matched items, the
            // target's own method, value, default value, forfaitaire waarde and bouwkundig bereik
            // are made to follow the source.
            foreach (var item in bron.Items.Values)
            {
                if (item.DhItem as DhObject.DhItemEigenschap != null && doel.Items.Keys.Contains(item.Eigenschap))
                {
                    Item doelItem = doel.Items[item.Eigenschap];
                    DhMethode methode = null;
                    object waarde = null;
                    if (item.HeeftEigenMethode)
                    {
                        methode = item.DhItem.Methode;
                    }
                    else if (item.HeeftEigenWaarde)
                    {
                        waarde = item.DhItem.Waarde;
                    }

                    // If the source has no own method, an own method on the target is removed so
                    // the target does not keep a stale override.
                    if (doelItem.HeeftEigenMethode && methode == null)
                    {
                        doelItem.DhItem.Methode = null;
                        doelItem.DhItem.WijzigStatus = eWijzigStatus.DhGewijzigd;
                    }
                    if (doelItem.HeeftEigenWaarde && waarde == null)
                    {
                        doelItem.DhItem.Waarde = null;
                        doelItem.DhItem.WijzigStatus = eWijzigStatus.DhGewijzigd;
                    }
                    if (waarde != null)
                    {
                        // Values are compared with DhWaarde.Equals using the target's value type,
                        // so an equal value leaves the status untouched; otherwise a copy is
                        // stored rather than the source instance.
                        if (!DhWaarde.Equals(doelItem.GeefWaardeType(), doelItem.DhItem.Waarde, waarde))
                        {
                            doelItem.DhItem.Waarde = DhWaarde.Copy(doelItem.GeefWaardeType(), waarde);
                            doelItem.DhItem.WijzigStatus = eWijzigStatus.DhGewijzigd;
                        }
                    }
                    if (methode != null)
                    {
                        // Methods are compared by reference, so any distinct instance, even one
                        // with the same content, is copied and marks the item changed.
                        if (doelItem.DhItem.Methode != methode)
                        {
                            doelItem.DhItem.Methode = methode.Copy() as DhMethode;
                            doelItem.DhItem.WijzigStatus = eWijzigStatus.DhGewijzigd;
                        }
                    }

                    if (!item.HeeftEigenDefaultWaarde)
                    {
                        if (doelItem.HeeftEigenDefaultWaarde)
                        {
                            doelItem.DhItem.DefaultWaarde = null;
                            doelItem.DhItem.WijzigStatus = eWijzigStatus.DhGewijzigd;
                        }
                    }
                    else
                    {
                        // The default value is copied whenever the source has its own, without
                        // comparing first, so the status is set even if nothing differs.
                        doelItem.DhItem.DefaultWaarde = DhWaarde.Copy(doelItem.GeefWaardeType(), item.DhItem.DefaultWaarde);
                        doelItem.DhItem.WijzigStatus = eWijzigStatus.DhGewijzigd;
                    }

                    if (!item.HeeftEigenForfaitaireWaarde)
                    {
                        if (doelItem.HeeftEigenForfaitaireWaarde)
                        {
                            doelItem.DhItem.ForfaitaireWaarde = null;
                            doelItem.DhItem.WijzigStatus = eWijzigStatus.DhGewijzigd;
                        }
                    }
                    else
                    {
                        // Follows the same rule as the default value: no own value on the source
                        // clears the target's own value, and an own value is always copied.
                        doelItem.DhItem.ForfaitaireWaarde = DhWaarde.Copy(doelItem.GeefWaardeType(), item.DhItem.ForfaitaireWaarde);
                        doelItem.DhItem.WijzigStatus = eWijzigStatus.DhGewijzigd;
                    }

                    // Bereik has three cases: the source has none, so the target's own one is
                    // cleared; both have one, so it is copied only when not Equal; only the source
                    // has one, so it is always copied.
                    if (!item.DhItem.HeeftEigenBouwkundigBereik)
                    {
                        if (doelItem.DhItem.HeeftEigenBouwkundigBereik)
                        {
                            doelItem.DhItem.BouwkundigBereik = null;
                            doelItem.DhItem.WijzigStatus = eWijzigStatus.DhGewijzigd;
                        }
                    }
                    else if(doelItem.DhItem.HeeftEigenBouwkundigBereik)
                    {
                        if (!(doelItem.DhItem.BouwkundigBereik.Equals(item.DhItem.BouwkundigBereik)))
                        {
                            doelItem.DhItem.BouwkundigBereik = item.DhItem.BouwkundigBereik.Copy() as DhBereik;
                            doelItem.DhItem.WijzigStatus = eWijzigStatus.DhGewijzigd;
                        }
                    }
                    else
                    {
                        doelItem.DhItem.BouwkundigBereik = item.DhItem.BouwkundigBereik.Copy() as DhBereik;
                        doelItem.DhItem.WijzigStatus = eWijzigStatus.DhGewijzigd;
                    }
                }
            }
        }


        /// <summary>
        /// Bepaalt alle BouwObjectTypen die gekoppeld mogen worden met een dhItemObject van het deelobject type
        /// </summary>
        public static List<BouwObjectType> GeefBouwObjectTypenVoorOpbouw(DeelObjectType dot)
        {
            // Maps each index listed on the DeelObjectType through AldeRenDictionary to a
            // BouwObjectType, keeping order and duplicates.
            List<BouwObjectType> result = new List<BouwObjectType>();

            foreach (int index in dot.DhObjectType.OpbouwBOTIndexen)
            {
                BouwObjectType bot = BouwObjectType.Geef(AldeRenDictionary.ObjectType(index).KlasseId);
                result.Add(bot);
            }
            return result;
        }

        internal static bool KanBedrijfKoppelen(BouwObject m_BouwObject)
        {
            // A company counts as linkable when it has an item named "assortiment".
            return m_BouwObject.GeefItemViaNaam("assortiment") != null;
        }

        internal static void KoppelBedrijf(BouwObject bedrijf, BouwObject bouwobject, KoppelEnum koppel, bool verwijderOpbouwItemAlsLeeg)
        {
            // Every DeelObject of the assortiment's DeelObjectType is linked or unlinked in turn,
            // so one product ends up in the list of each of them.
            ItemEigenschap itemEigenschap = bedrijf.BouwObjectType.GeefItemEigenschapViaNaam("assortiment");
            foreach (DeelObject deelObject in bedrijf.DeelObjecten[itemEigenschap.DeelObjectType])
            {
                Item assortimentItem = null;
                if (deelObject.Items.Keys.Contains(itemEigenschap.Eigenschap))
                {
                    assortimentItem = deelObject.Items[itemEigenschap.Eigenschap];
                }
                else if (koppel == DienstenBasis.KoppelEnum.KoppelAan)
                {
                    assortimentItem = ItemDiensten.MaakDeelObjectItem(null, itemEigenschap, deelObject);
                }

                if (assortimentItem != null)
                {
                    OpbouwKoppelen(assortimentItem, bouwobject, koppel, verwijderOpbouwItemAlsLeeg);
                }
            }

        }
        internal static List<BouwObject> GeefGekoppeldeProductenBijBedrijven(BouwObject bedrijf)
        {
            // Returns an empty list when the company type has no "assortiment" property.
            ItemEigenschap itemEigenschap = bedrijf.BouwObjectType.GeefItemEigenschapViaNaam("assortiment");
            if (itemEigenschap == null)
            {
                return new List<BouwObject>();
            }
            foreach (DeelObject deelObject in bedrijf.DeelObjecten[itemEigenschap.DeelObjectType])
            {
                // Only the first DeelObject that holds the assortiment item is read; later
                // DeelObjecten are ignored.
                if (deelObject.Items.Keys.Contains(itemEigenschap.Eigenschap))
                {
                    List<OpbouwKoppeling> koppelingen = OpbouwBouwObjecten(deelObject.Items[itemEigenschap.Eigenschap]);
                    List<BouwObject> result = new List<BouwObject>();
                    foreach (OpbouwKoppeling koppeling in koppelingen)
                    {
                        result.Add(koppeling.BouwObject);
                    }
                    return result;
                }
            }
            return new List<BouwObject>();
        }

        /// <summary>
        /// Adds one default id and leaves the existing defaults in place, unlike OpbouwZetDefault.
        /// </summary>
        internal static void OpbouwVoegtoeDefault(Item item, BouwObject defaultBO)
        {
            DhItemOpbouw itemOpbouw = item.DhItem as DhItemOpbouw;
            Guid guid = defaultBO.ObjectId;
            itemOpbouw.VoegDefaultToe(guid);
            itemOpbouw.WijzigStatus = eWijzigStatus.DhGewijzigd;
        }

        /// <summary>
        /// Removes only this object's id from the defaults.
        /// </summary>
        internal static void OpbouwVerwijderDefault(Item item, BouwObject defaultBO)
        {
            DhItemOpbouw itemOpbouw = item.DhItem as DhItemOpbouw;
            Guid guid = defaultBO.ObjectId;
            itemOpbouw.VerwijderDefault(guid);
            itemOpbouw.WijzigStatus = eWijzigStatus.DhGewijzigd;
        }

        /// <summary>
        /// Replaces all defaults by one id; a null object stores Guid.Empty.
        /// </summary>
        internal static void OpbouwZetDefault(Item item, BouwObject bouwObject)
        {
            DhItemOpbouw itemOpbouw = item.DhItem as DhItemOpbouw;
            Guid guid = Guid.Empty;
            if (bouwObject != null)
            {
                guid = bouwObject.ObjectId;
            }
            itemOpbouw.VerwijderDefaults();
            itemOpbouw.VoegDefaultToe(guid);
            itemOpbouw.WijzigStatus = eWijzigStatus.DhGewijzigd;
        }

        /// <summary>
        /// One wanted or current link. BouwObject is the linked object; for a filter that does not
        /// exist yet it may be null, and TeKnijpen then names the pinched object. DeelObjecten
        /// holds the wanted set for new filters, and PlusGezet overrides the plus object.
        /// </summary>
        public class OpbouwKoppeling
        {
            public BouwObject PlusGezet;
            public BouwObject BouwObject;
            public bool IsNieuweKnijpfilterDefault;
            public bool WasDefault;
            public bool IsKnijpFilter;
            public BouwObject TeKnijpen;
            public Dictionary<DeelObjectType, List<DeelObject>> DeelObjecten;

            /// <summary>
            /// New or explicitly flagged filters carry their set in the DeelObjecten field; an
            /// existing filter object supplies its own DeelObjecten; plain links return null.
            /// </summary>
            public Dictionary<DeelObjectType, List<DeelObject>> GeefKnijpDeelObjecten()
            {
                if (IsEenKnijpFilter())
                {
                    if (IsKnijpFilter || IsNieuweKnijpfilterDefault)
                    {
                        return DeelObjecten;
                    }
                    else
                    {
                        return BouwObject.DeelObjecten;

                    }
                }
                return null;
            }

            public bool IsEenKnijpFilter()
            {
                // An entry counts as a filter when either flag is set or its linked object already
                // is a filter.
                return IsNieuweKnijpfilterDefault || IsKnijpFilter || BouwObject.IsKnijpFilter;
            }

            public Guid GeknepenBouwObjectGuid()
            {
                // Without a linked object the pinched id comes from TeKnijpen; otherwise the
                // linked object must be a DhKnijpFilter and its GeknepenBouwObjectId is used.
                if (BouwObject == null)
                {
                    return TeKnijpen.Guid;
                }
                DhKnijpFilter dhKnijpFilterNieuw = BouwObject.DhBouwObject as DhKnijpFilter;
                return dhKnijpFilterNieuw.GeknepenBouwObjectId;
            }

            public override bool Equals(object obj)
            {
                if (obj == null)
                {
                    return false;
                }

                OpbouwKoppeling kop = obj as OpbouwKoppeling;
                if (kop == null)
                    return false;

                return OpbouwKoppeling.Equals(this, kop);
            }

            /// <summary>
            /// Plain links are equal by BouwObject; filters are equal by pinched id plus matching
            /// DeelObjecten sets; a plain link never equals a filter.
            /// </summary>
            public static bool Equals(OpbouwKoppeling b1, OpbouwKoppeling b2)
            {
                if (b1.IsEenKnijpFilter() != b2.IsEenKnijpFilter())
                {
                    return false;
                }
                if (b1.IsEenKnijpFilter())
                {
                    if (b1.GeknepenBouwObjectGuid() != b2.GeknepenBouwObjectGuid())
                    {
                        return false;
                    }

                    return OpbouwDiensten.GelijkeDeelObjecten(b1.GeefKnijpDeelObjecten(), b2.GeefKnijpDeelObjecten());
                }
                else
                {
                    return b1.BouwObject == b2.BouwObject;
                }
            }

            /// <summary>
            /// XOR is order independent, matching the set comparison in GelijkeDeelObjecten: [x,y]
            /// and [y,x] under the same id hash alike, so entries that compare equal also hash
            /// alike.
            /// </summary>
            public override int GetHashCode()
            {
                int hash = 0;
                Guid geknepenGuid = Guid.Empty;
                if (IsEenKnijpFilter())
                {
                    geknepenGuid = GeknepenBouwObjectGuid();

                    Dictionary<DeelObjectType, List<DeelObject>> dict = GeefKnijpDeelObjecten();

                    hash = geknepenGuid.GetHashCode();
                    foreach (List<DeelObject> lijst in dict.Values)
                    {
                        foreach (DeelObject deelObject in lijst)
                        {
                            hash = hash ^ deelObject.GetHashCode();
                        }
                    }
                }
                else
                {
                    hash = BouwObject.GetHashCode();
                }
                // GetHashCode on an int returns the int itself, so this is the same value as hash.
                return hash.GetHashCode();
            }

            /// <summary>
            /// True when the plus object (PlusGezet, otherwise BouwObject) has at least one
            /// DhItemEigenschap marked IsZelfstandig. Without PlusGezet, only a filter object can
            /// have a plus.
            /// </summary>
            public bool HeeftPlus
            {
                get
                {
                    if (GeefPlusBouwObject() == null)
                    {
                        return false;
                    }

                    if (PlusGezet == null)
                    {
                        if (!(GeefPlusBouwObject().DhBouwObject is DhKnijpFilter))
                        {
                            return false;
                        }
                    }

                    foreach (DhItem item in GeefPlusBouwObject().DhBouwObject.Items)
                    {
                        if (item as DhItemEigenschap != null)
                        {
                            if (item.IsZelfstandig)
                            {
                                return true;
                            }
                        }
                    }

                    return false;
                }
            }

            /// <summary>
            /// PlusGezet takes precedence; otherwise the linked object serves as its own plus.
            /// </summary>
            internal BouwObject GeefPlusBouwObject()
            {
                if (PlusGezet != null)
                {
                    return PlusGezet;
                }
                return BouwObject;
            }
        }
        /// <summary>
        /// Used by the Except calls in OpbouwKoppelenLijst. Entries with a plus are never equal,
        /// not even to themselves, which forces them through the reuse path where
        /// SynchroniseerPlusItems copies their plus items.
        /// </summary>
        public class OpbouwKoppelingComparer : IEqualityComparer<OpbouwKoppeling>
        {
            #region IEqualityComparer<OpbouwKoppeling> Members

            public bool Equals(OpbouwKoppeling b1, OpbouwKoppeling b2)
            {
                if (b1.HeeftPlus || b2.HeeftPlus)
                {
                    return false;
                }
                return OpbouwKoppeling.Equals(b1, b2);
            }

            public int GetHashCode(OpbouwKoppeling koppeling)
            {
                // Delegates to OpbouwKoppeling.GetHashCode, so Except first buckets entries by
                // pinched id and DeelObjecten before calling Equals above.
                return koppeling.GetHashCode();
            }

            #endregion
        }
    }
}
