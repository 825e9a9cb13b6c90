/*
 * Static services over build objects: searching them by name and status, linking and unlinking
 * sub-objects, gathering item properties, making templates and partial instances, and deleting
 * objects along with their pinch filters and build-up links. Searches fill a name-to-GUID
 * dictionary, sort its keys and push each GUID to an IObserver; the list variants subscribe a
 * Subject that wraps each GUID in a BouwObject. Most methods read or change DienstenBasis.Model or
 * SyveNexObjectDocument.Model and mark what they touch through WijzigStatus. Managed deletion runs
 * in a fixed order: pinch filters, a back-reference check, unlinking build-up items, removing the
 * object, then cleaning up its sub-objects, with each step reported through a trace callback.
 */
using CYMELIA;
using LorsaLin;
using JalviRix.BouwModel;
using JalviRix.Properties;
using JalviRix.Support;
using JalviRix.ViewModel.Events;
using DorviNo;
using DhDbData;
using DhGebouwModel;
using DhGeometrie;
using DhObject;
using GalaSoft.MvvmLight.Messaging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Subjects;

namespace JalviRix.ObjectenLaag
{
    /// <summary>
    /// All members are static. The only field is the template counter ms_SjabloonNummer, which
    /// every caller shares.
    /// </summary>
    class BouwObjectDiensten : DienstenBasis
    {

        /// <summary>
        /// Emits the GUID of every object of bot's class that GeefZoekResultaten finds, grouped by
        /// name and in key order. Example: the dictionary {"Kast": [g1], "Deur": [g2, g3]} pushes
        /// g2, g3, then g1. OnNext is the only observer call here, so no OnCompleted follows. Each
        /// GUID reaches the observer synchronously before this method returns, and the
        /// list-returning wrappers depend on that.
        /// </summary>
        public static void GeefBouwObjectenGesorteerd(IObserver<Guid> bouwobjectResultaat, string filter, List<DeelObject> deelobjectenFilter, List<BouwObject.BouwObjectStatus> statusFilter, BouwObjectType bot, bool geefOokKnijpfilters, bool sort)
        {
            SyveNexObjectDocument.Model.GeefObjecten(filter, bot.DhObjectType.KlasseEnum);

            DhDbKlasseEnum KlasseEnum = bot.DhObjectType.KlasseEnum;

            #region bepaal zoekresultaten
            // Each key is the NaamZonderTaalRegel of a found object. Each value holds the GUIDs of
            // all found objects with that name, in the order they were added.
            Dictionary<string, List<Guid>> namenDictionary = new Dictionary<string, List<Guid>>();

            GeefZoekResultaten(filter, deelobjectenFilter, statusFilter, KlasseEnum, namenDictionary, geefOokKnijpfilters);
            #endregion

            #region sorteer
            // Names are sorted ordinally by OrderBy; GUIDs sharing a name keep the order they were
            // found in. The sort argument has no effect here.
            IEnumerable<string> sortKeys = namenDictionary.Keys.OrderBy(naam => naam);
            // ToList below evaluates this query once, so all searching has finished before the
            // first GUID is pushed.
            var sortedLists = from naam in sortKeys
                              select namenDictionary[naam];
            #endregion
            foreach (List<Guid> guidLijst in sortedLists.ToList())
            {
                foreach (Guid gi in guidLijst)
                {
                    bouwobjectResultaat.OnNext(gi);
                }
            }
        }

        private static void GeefZoekResultaten(string filter, List<DeelObject> deelobjectenFilter, List<BouwObject.BouwObjectStatus> statusFilter, DhDbKlasseEnum KlasseEnum, Dictionary<string, List<Guid>> namenDictionary, bool ookKnijpfilters)
        {
            string[] filterTokens = null;
            // Tokens are separated by single spaces, and every token must occur in the name (AND
            // match); an empty filter imposes no name condition.
            if (filter != null && filter.Length > 0)
            {
                // Split keeps empty entries, so the token count is the number of spaces plus one.
                // "kast eiken" yields two tokens.
                filterTokens = filter.Split(' ');
            }

            Guid guid = Guid.Empty;
            // A 36-character filter is tried as a GUID; a hit on a build object returns just that
            // object, skipping all other filters.
            if (filter != null && filter.Length == 36)
            {
                try
                {
                    // A 36-character string that is not a GUID makes this constructor throw a
                    // FormatException. The empty catch below then lets the normal search run with
                    // the filter text unchanged.
                    guid = new Guid(filter);
                    // The filter is cleared after a successful parse, but the tokens made above
                    // are still used below.
                    filter = "";
                    // If the GUID parses but does not name a DhBouwObject, or the lookup throws,
                    // execution goes on to the sub-object search or the full-model search below.
                    DhDbObject dho = DienstenBasis.Model.Objecten[guid];
                    if (dho != null && dho is DhBouwObject)
                    {
                        DhBouwObject dhbouwobject = dho as DhBouwObject;
                        VoegZoekResultaatToe(namenDictionary, dhbouwobject);
                        return;
                    }
                }
                catch (Exception)
                {
                }
            }

            // A non-empty sub-object list replaces the full model scan. An object becomes a
            // candidate when it is linked to any one of the listed sub-objects, so the list acts
            // as an OR. The name tokens and the status still apply through ZoekOk.
            if (deelobjectenFilter != null && deelobjectenFilter.Count > 0)
            {
                // The set removes duplicates when several sub-objects are linked to the same build
                // object.
                HashSet<Guid> guidSet = new HashSet<Guid>();
                foreach (DeelObject dofilter in deelobjectenFilter)
                {
                    // Asks the model for the GUIDs of objects of the searched class that are
                    // linked to this sub-object.
                    DhBasisGuidLijst gil = DienstenBasis.Model.GeefObjecten(dofilter.DhDeelObject, KlasseEnum);
                    for (int i = 0; i < gil.Count; i++)
                    {
                        guidSet.Add(gil[i]);
                    }
                }
                foreach (Guid g in guidSet)
                {
                    // The lookup casts to DhBouwObject, so a GUID that names another kind of
                    // object gives null.
                    DhBouwObject dho = GeefDhBouwObjectViaGuid(g, true);
                    if (ZoekOk(filterTokens, filter, statusFilter, KlasseEnum, dho, ookKnijpfilters))
                    {
                        VoegZoekResultaatToe(namenDictionary, dho);
                    }
                }
            }
            else
            {
                // Visits every object in the model, and ZoekOk drops those of other classes. The
                // cost therefore grows with the whole model, not with the size of the result.
                foreach (DhDbObject DbObject in DienstenBasis.Model.Objecten)
                {
                    if (ZoekOk(filterTokens, filter, statusFilter, KlasseEnum, DbObject, ookKnijpfilters))
                    {
                        VoegZoekResultaatToe(namenDictionary, DbObject);
                    }
                }
            }
        }

        /// <summary>
        /// Runs the checks in a fixed order and stops at the first one that fails: class, item
        /// container, name tokens, build-object type, pinch filter, then status. Example with
        /// statusFilter [Normaal]: an ordinary object with popularity 40 passes, one with
        /// popularity 95 (TeVerwijderen) fails, and a filter object fails because Filter is not in
        /// the list. The filter argument is not read here; only filterTokens matter.
        /// </summary>
        static private bool ZoekOk(string[] filterTokens, string filter, List<BouwObject.BouwObjectStatus> statusFilter, DhDbKlasseEnum KlasseEnum, DhDbObject DbObject, bool ookKnijpfilters)
        {
            if (DbObject.Klasse != KlasseEnum)
            {
                return false;
            }
            // Item containers have the searched class but are not offered as results.
            if (DienstenBasis.Model.IsItemContainer(DbObject))
            {
                return false;
            }
            if (filterTokens != null)
            {
                foreach (string filt in filterTokens)
                {
                    // Each token is tested with BevatNaam, and the first token that does not match
                    // ends the check.
                    if (!DbObject.BevatNaam(filt))
                        return false;
                }
            }

            // An object of the right class that is not a DhBouwObject is rejected here.
            DhBouwObject dhbouwobject = DbObject as DhBouwObject;
            if (dhbouwobject == null)
            {
                return false;
            }

            // Pinch filters only show up when explicitly requested.
            if (!ookKnijpfilters && Equals(dhbouwobject.ObjectType, DhDbAlgObjectType.KnijpFilterBouwobject)) // dhbouwobject is KnijpPiep
            {
                return false;
            }

            // Filters and templates are only returned when their status is asked for; ordinary
            // objects pass every status when no status filter is given.
            bool zijnFilters = statusFilter != null && statusFilter.Count > 0;
            // Filter is tested before template, so an object that is both is judged only on the
            // Filter status.
            if (dhbouwobject.IsFilter)
            {
                if (!zijnFilters)
                {
                    return false;
                }
                if (!statusFilter.Contains(BouwObject.BouwObjectStatus.Filter))
                {
                    return false;
                }
            }
            else if (dhbouwobject.IsSjabloon)
            {
                if (!zijnFilters)
                {
                    return false;
                }
                if (!statusFilter.Contains(BouwObject.BouwObjectStatus.Sjabloon))
                {
                    return false;
                }
            }
            else
            {
                // Example: popularity 96 maps to Nieuw, so the object passes only when Nieuw is in
                // statusFilter.
                if (zijnFilters)
                {
                    // Ordinary objects are matched on the status derived from their popularity.
                    BouwObject.BouwObjectStatus bos = GeefBouwObjectStatus(DbObject.Populariteit);
                    if (!statusFilter.Contains(bos))
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Example: two objects whose NaamZonderTaalRegel is "Kast" end up under one key holding
        /// both GUIDs, in the order they were added. The dictionary does not check for a repeated
        /// GUID, so each object must be offered once. The GUID path, the HashSet and the single
        /// model scan each ensure that.
        /// </summary>
        private static void VoegZoekResultaatToe(Dictionary<string, List<Guid>> m_Namen, DhDbObject DbObject)
        {
            List<Guid> guidLijst = null;
            // Results are grouped by name so equal names stay together; the caller sorts on these
            // keys.
            string naam = DbObject.NaamZonderTaalRegel;
            if (!m_Namen.TryGetValue(naam, out guidLijst))
            {
                guidLijst = new List<Guid>();
                m_Namen[naam] = guidLijst;
            }
            Guid guid = DbObject.ObjectId;
            guidLijst.Add(guid);
        }

        /// <summary>
        /// Collects the sorted search as BouwObject wrappers. The status filter is null, so filters
        /// and templates are left out and ordinary objects of every popularity are included. Each
        /// GUID goes through MaakOfZoekViaGuid, which gives null for a GUID that is not a build
        /// object.
        /// </summary>
        public static List<BouwObject> GeefBouwObjectenGesorteerdAlsLijst(string filter, BouwObjectType bot, List<DeelObject> deelobjectenFilter, bool ookKnijpfilters)
        {
            List<BouwObject> resultaat = new List<BouwObject>();
            Subject<Guid> subject = new Subject<Guid>();
            // The Subject pushes synchronously, so the list is complete once the search returns.
            subject.Subscribe(g =>
            {
                resultaat.Add(MaakOfZoekViaGuid(g));
            });
            GeefBouwObjectenGesorteerd(subject, filter, deelobjectenFilter, null, bot, ookKnijpfilters, true);

            return resultaat;
        }

        /// <summary>
        /// Example: three links, one of them a filter and one a pinch filter, leave one real
        /// object, so the result is true. Two real objects give false. When several links are all
        /// filters or pinch filters, the count of real objects stays at zero and the result is also
        /// true.
        /// </summary>
        internal static bool WordtUniekGebruikt(DeelObject deelobject, BouwObjectType bot)
        {
            // With one link it is unique; with several, only real objects are counted, not filters
            // or pinch filters; zero is not unique.
            int aantalObjecten = SyveNexObjectDocument.Model.GeefAantalObjecten(deelobject.DhDeelObject, bot.DhObjectType.KlasseEnum);

            if (aantalObjecten > 1)
            {
                return WordtUniekGebruiktMUVFilters(deelobject, bot);
            }
            else if (aantalObjecten == 1)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true when at most one linked object is real. Entries after the second real
        /// object are not looked up.
        /// </summary>
        private static bool WordtUniekGebruiktMUVFilters(DeelObject deelobject, BouwObjectType bot)
        {
            DhBasisGuidLijst bouwobjectIds = SyveNexObjectDocument.Model.GeefObjecten(deelobject.DhDeelObject, bot.DhObjectType.KlasseEnum);
            int aantalZonderFilters = 0;
            for (int i = 0; i < bouwobjectIds.Count; i++)
            {
                Guid boId = bouwobjectIds[i];
                DhBouwObject dhbo = DienstenBasis.Model.Objecten[boId] as DhBouwObject;
                // Stops at the second real object; filters and pinch filters do not count.
                if (!dhbo.IsFilter && !Equals(dhbo.ObjectType, DhDbAlgObjectType.KnijpFilterBouwobject))
                {
                    ++aantalZonderFilters;
                    if (aantalZonderFilters > 1)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Reads every sub-object of the given type from the object and fills its items through
        /// ItemDiensten.ZetItems. Each one then goes to the observer, to the list, or to both. A
        /// null observer receives nothing, and maakLijst false makes the return value null.
        /// </summary>
        public static List<DeelObject> GeefDeelObjecten(IObserver<DeelObject> deelobjecten, BouwObject bouwobject, DeelObjectType deelobjecttype, bool maakLijst)
        {
            // The type's DeelobjectItemGuid selects which of the object's sub-object items is
            // read.
            DhDbObjectenLijst dhdol = bouwobject.DhBouwObject.GeefDeelObjecten(deelobjecttype.DhObjectType.DeelobjectItemGuid);
            List<DeelObject> gevondenDeelObjecten = null;
            if (maakLijst)
            {
                gevondenDeelObjecten = new List<DeelObject>();
            }
            foreach (DhDeelObject ddo in dhdol)
            {
                DeelObject doTarget = DeelObject.MaakOfZoek(ddo, deelobjecttype);
                ItemDiensten.ZetItems(doTarget);
                if (deelobjecten != null)
                {
                    deelobjecten.OnNext(doTarget);
                }
                if (gevondenDeelObjecten != null)
                {
                    gevondenDeelObjecten.Add(doTarget);
                }
            }

            return gevondenDeelObjecten;
        }

        /// <summary>
        /// Emits nothing when the object's type has no feature sub-object type. Emission is
        /// synchronous and uses only OnNext.
        /// </summary>
        public static void GeefKenmerken(IObserver<DeelObject> kenmerken, BouwObject bouwobject)
        {
            if (bouwobject.KenmerkDeelObjectType != null)
            {
                // A copy is sorted so the object's own collection is left as it is.
                List<DeelObject> kmL = bouwobject.Kenmerken.Select(km => km).ToList();
                // Natural sorting, so for example "kenmerk 2" comes before "kenmerk 10".
                kmL.Sort((a, b) => StringLogicalComparer.Compare(a.Naam, b.Naam));
                foreach (var km in kmL)
                {
                    kenmerken.OnNext(km);
                }
            }
        }

        /// <summary>
        /// For each sub-object type other than features and group features, finds the properties
        /// that all its sub-objects share, then returns the union across types. Fill-recipe
        /// properties are never counted. A type with no sub-objects leaves its set null and adds
        /// nothing, while a sub-object without items makes its type contribute an empty set.
        /// Example: type A with {a,b} and {a,c}, plus type B with {d}, gives {a,d}.
        /// </summary>
        internal static HashSet<ItemEigenschap> GeefGefiatteerdeEigenschappenHashSet(BouwObject bouwobject)
        {
            HashSet<ItemEigenschap> eigenschappenBasis = new HashSet<ItemEigenschap>();
            foreach (DeelObjectType dot in bouwobject.BouwObjectType.DeelObjectTypen)
            {
                HashSet<ItemEigenschap> eigenschappenDeelObjectType = null;
                // Features and group features are left out; for each other type only properties
                // that all of its sub-objects share are kept, for example {a,b} and {b,c} give
                // {b}, and the types are then combined.
                if (!dot.IsKenmerk && !dot.IsGroepsKenmerk)
                {
                    foreach (DeelObject deelobject in bouwobject.DeelObjecten[dot])
                    {
                        // Items are filled before they are read, so Items.Values is populated even
                        // for sub-objects that were not loaded earlier.
                        ItemDiensten.ZetItems(deelobject);
                        HashSet<ItemEigenschap> eigenschappenItems = new HashSet<ItemEigenschap>();

                        foreach (JalviRix.BouwModel.Item item in deelobject.Items.Values)
                        {
                            if (!ItemEigenschap.IsVulReceptEigenschap(item.Naam))
                            {
                                eigenschappenItems.Add(item.Eigenschap);
                            }
                        }

                        if (eigenschappenDeelObjectType == null)
                        {
                            eigenschappenDeelObjectType = eigenschappenItems;
                        }
                        else
                        {
                            eigenschappenDeelObjectType = new HashSet<ItemEigenschap>(eigenschappenDeelObjectType.Intersect(eigenschappenItems));
                        }
                    }
                    if (eigenschappenDeelObjectType != null)
                    {
                        // Union is copied into a new set on each pass, so the returned set is not
                        // shared with any per-type set.
                        eigenschappenBasis = new HashSet<ItemEigenschap>(eigenschappenBasis.Union(eigenschappenDeelObjectType));
                    }
                }
            }
            return eigenschappenBasis;
        }

        /// <summary>
        /// Returns the shared properties as a list ordered by CompareEigenschap.
        /// </summary>
        internal static List<ItemEigenschap> GeefGefiatteerdeEigenschappen(BouwObject bouwobject)
        {
            List<ItemEigenschap> eigenschappenList = GeefGefiatteerdeEigenschappenHashSet(bouwobject).ToList();
            eigenschappenList.Sort((a, b) => CompareEigenschap(a, b));
            return eigenschappenList;
        }

        /// <summary>
        /// Parses the XML into an object list, adds every entry as an instance to a new temporary
        /// model, then converts only the first entry into templates. The index access needs at
        /// least one entry.
        /// </summary>
        internal static List<BouwObject> MaakSjabloonVanXml(string xml)
        {
            // Each call makes a fresh temporary model named "InstantieNaarDefinitie".
            DhInstantiesModel inaDefModel = DocumentDiensten.MaakTijdelijkModel("InstantieNaarDefinitie");
            DhDbObjectenLijst dhdol = DhBasisObject.XmlReadString(xml) as DhDbObjectenLijst;
            foreach (var item in dhdol)
            {
                DhInstantie inst = item as DhInstantie;
                inaDefModel.VoegInstantieToe(inst, null);
            }
            // The first instance in the XML is the root that becomes the template.
            return MaakSjabloonVanInstantie(dhdol[0] as DhInstantie);
        }

        /// <summary>
        /// Works like the XML variant, but the single instance comes from VoegWuidStringToe through
        /// its out parameter.
        /// </summary>
        internal static List<BouwObject> MaakSjabloonVanWuid(string wuid)
        {
            DhInstantiesModel inaDefModel = DocumentDiensten.MaakTijdelijkModel("InstantieNaarDefinitie");
            DhInstantie inst;
            inaDefModel.VoegWuidStringToe(wuid, out inst);
            return MaakSjabloonVanInstantie(inst);
        }


        /// <summary>
        /// Every call shares this counter, and the shown code only increments it, so each
        /// conversion gets its own number. It starts at 0.
        /// </summary>
        private static int ms_SjabloonNummer = 0;
        /// <summary>
        /// Converts the instance with DienstenBasis.Model as target model and prefixes each new
        /// object's name with the template counter and a running index. Example: with the counter
        /// at 3 and two new objects named "Kast" and "Deur", the names become "Sjabloon #3 (0)
        /// Kast" and "Sjabloon #3 (1) Deur", and the counter moves to 4. The counter also moves on
        /// when the conversion yields no objects.
        /// </summary>
        internal static List<BouwObject> MaakSjabloonVanInstantie(DhInstantie inst)
        {
            List<BouwObject> results = new List<BouwObject>();
            int i = 0;
            DhInstantieNaarBouwObject instantieNaarBouwobject = new DhInstantieNaarBouwObject {  DoelModel = DienstenBasis.Model };
            // These five classes are the only ones in the converter's class filter.
            instantieNaarBouwobject.KlasseFilter = new List<DhDbKlasseEnum> { DhDbKlasseEnum.BouwObject, DhDbKlasseEnum.KnijpPiepFilter, DhDbKlasseEnum.OpbouwObject, DhDbKlasseEnum.DeelObject, DhDbKlasseEnum.Kenmerk21 };
            instantieNaarBouwobject.Converteer(inst);
            foreach(DhBouwObject ddoBouwobject in instantieNaarBouwobject.NieuweBouwObjecten)
            {
                // The template counter numbers each conversion and i numbers the objects within
                // it, so generated names stay distinct.
                ddoBouwobject.NaamTaalRegel = "Sjabloon #" + ms_SjabloonNummer.ToString() + " (" + i.ToString() + ") " + ddoBouwobject.NaamTaalRegel;
                BouwObject dhbo = BouwObject.MaakOfZoek(ddoBouwobject);
                results.Add(dhbo);
                i++;
            }
            ++ms_SjabloonNummer;
            return results;
        }


        private static int CompareEigenschap(ItemEigenschap a, ItemEigenschap b)
        {
            // Calculated (formula) properties sort first, then required ones, then by name.
            bool berekend_a = a.DhItem.Methode != null;
            bool berekend_b = b.DhItem.Methode != null;

            if (berekend_a != berekend_b)
            {
                // bool.CompareTo ranks true above false, so comparing b with a puts true first. If
                // only a is calculated, false.CompareTo(true) is -1 and a comes before b.
                return berekend_b.CompareTo(berekend_a);
            }

            // The required flag only separates two non-calculated properties. Two calculated ones
            // with different flags go straight to the name comparison.
            if (!berekend_a && a.DhItem.VerplichteInvoer != b.DhItem.VerplichteInvoer)
            {
                return b.DhItem.VerplichteInvoer.CompareTo(a.DhItem.VerplichteInvoer);
            }
            // string.CompareTo compares using the current culture.
            return a.Naam.CompareTo(b.Naam);
        }

        /// <summary>
        /// Unlike GeefGefiatteerdeEigenschappen, takes the union over every sub-object of every
        /// type, features and group features included. Example: sub-objects with {a,b} and {b,c}
        /// give {a,b,c}, sorted by CompareEigenschap. Fill-recipe properties are left out.
        /// </summary>
        public static List<ItemEigenschap> GeefMogelijkeEigenschappen(BouwObject bouwobject)
        {
            HashSet<ItemEigenschap> eigenschappen = new HashSet<ItemEigenschap>();
            foreach (DeelObjectType dot in bouwobject.BouwObjectType.DeelObjectTypen)
            {
                foreach (DeelObject deelobject in bouwobject.DeelObjecten[dot])
                {
                    ItemDiensten.ZetItems(deelobject);
                    foreach (JalviRix.BouwModel.Item item in deelobject.Items.Values)
                    {
                        if (!ItemEigenschap.IsVulReceptEigenschap(item.Naam))
                        {
                            eigenschappen.Add(item.Eigenschap);
                        }
                    }
                }
            }
            List<ItemEigenschap> eigenschappenList = eigenschappen.ToList();
            eigenschappenList.Sort((a, b) => CompareEigenschap(a, b));
            return eigenschappenList;
        }


        /// <summary>
        /// Creates a model object of the type's class, sets its popularity, marks it as a filter if
        /// asked, adds it to DienstenBasis.Model and wraps it with BouwObject.MaakNieuw. Example:
        /// KopieerGoudenGidsBouwObject passes popularity 94, which GeefBouwObjectStatus maps to
        /// GoudenGids.
        /// </summary>
        public static BouwObject MaakNieuwBouwObject(BouwObjectType bot, bool isFilter, int populariteit)
        {
            DhBouwObject dhbo = DhModel.MaakObject(bot.DhObjectType.KlasseEnum) as DhBouwObject;
            // The object is added as new, so VerwijderBouwObject can later remove it outright if
            // it is still unreferenced.
            dhbo.Populariteit = populariteit;
            if (isFilter)
            {
                // When isFilter is false, the ObjectType that MaakObject chose is kept.
                dhbo.ObjectType = DhDbAlgObjectType.FilterBouwobject;
            }
            DienstenBasis.Model.Objecten.Add(dhbo);
            dhbo.WijzigStatus = eWijzigStatus.DhNieuw;

            return BouwObject.MaakNieuw(dhbo);
        }

        /// <summary>
        /// Links or unlinks one sub-object and keeps the model object and the wrapper's
        /// DeelObjecten list in step. Both directions need MagDeelObject to allow the sub-object.
        /// Linking skips a sub-object that is already present, and unlinking skips one that is not.
        /// The sub-object item and the object are marked changed only when something actually
        /// changed.
        /// </summary>
        public static void KoppelDeelObjecten(BouwObject bouwobject, DeelObject deelobject, KoppelEnum koppel)
        {
            DeelObjectType dot = deelobject.DeelObjectType;
            if (koppel == KoppelEnum.KoppelAan)
            {
                // Linking only happens when the sub-object is allowed and not already present, so
                // duplicates are skipped.
                if (bouwobject.DhBouwObject.MagDeelObject(deelobject.DhDeelObject))
                {
                    if (!bouwobject.DhBouwObject.HeeftDeelObject(deelobject.DhDeelObject))
                    {
                        bouwobject.DhBouwObject.VoegDeelObjectToe(deelobject.DhDeelObject);
                        // The item keyed by the type's DeelobjectItemGuid is marked changed
                        // together with its owner.
                        bouwobject.DhBouwObject.Items[dot.DhObjectType.DeelobjectItemGuid].WijzigStatus = eWijzigStatus.DhGewijzigd;
                        bouwobject.DhBouwObject.WijzigStatus = eWijzigStatus.DhGewijzigd;
                        bouwobject.DeelObjecten[deelobject.DeelObjectType].Add(deelobject);
                    }
                    else
                    {
                        // overslaan: deelobject is aanwezig, hoef je niet weer te koppelen
                    }
                }
                else
                {
                    // overslaan: deze deelobjecttype mag niet gekoppeld worden aan dit bouwobject
                }
            }
            else
            {
                if (bouwobject.DhBouwObject.MagDeelObject(deelobject.DhDeelObject))
                {
                    if (bouwobject.DhBouwObject.HeeftDeelObject(deelobject.DhDeelObject))
                    {
                        bouwobject.DhBouwObject.VerwijderDeelObject(deelobject.DhDeelObject);
                        bouwobject.DhBouwObject.Items[dot.DhObjectType.DeelobjectItemGuid].WijzigStatus = eWijzigStatus.DhGewijzigd;
                        bouwobject.DhBouwObject.WijzigStatus = eWijzigStatus.DhGewijzigd;
                        // List.Remove matches by equality, so this removes the first entry equal
                        // to the given DeelObject.
                        bouwobject.DeelObjecten[deelobject.DeelObjectType].Remove(deelobject);
                    }
                }
            }
            // Derived items, the item view and the dirty flag are refreshed even when nothing was
            // linked or unlinked.
            bouwobject.DhBouwObject.LeidItemsAf(deelobject.DeelObjectType.DhObjectType.DeelobjectItemGuid);
            ItemDiensten.ZetItems(bouwobject, true);
            // This is raised once per call, so KoppelDeelObjectenLijst sends one dirty event for
            // each sub-object it links or unlinks.
            DirtyEvent.Stuur();
        }

        /// <summary>
        /// Maakt een instantie van het bouwobject in het tijdelijke model
        /// alleen het gegeven kenmerk wordt behouden (bij een kenmerk ook de groepskenmerken), overige kenmerken vervallen
        /// </summary>
        /// <param name="tijdelijkModel">tijdelijk model waarin de instantie komt</param>
        /// <param name="bo">bouwobject waarop gebaseerd wordt</param>
        /// <param name="behoudenKenmerk">kenmerk dat er per se in moet</param>
        /// <returns>de nieuwe instantie</returns>
        internal static BouwObjectInstantie GeefBouwObjectMetKenmerk(DhInstantiesModel tijdelijkModel, BouwObject bo, DeelObject behoudenKenmerk)
        {
            DhDbKlasseEnum KlasseId = bo.BouwObjectType.DhObjectType.KlasseEnum;
            BouwObjectInstantie boi = null;

            // The InstantieerDefaultOpbouw setting picks the path. When it is true, the instance
            // is built here from copied standalone items and the chosen sub-objects. When it is
            // false, InstantieManager.MaakInstantie builds it from the document model using only
            // the chosen sub-object GUIDs.
            bool aangepastInstantiëren = !DataVullenSettings.Default.InstantieerDefaultOpbouw;

            if (!aangepastInstantiëren)
            {
                // The new object has the same class as bo and is registered in the temporary model
                // before any items are added.
                DhBouwObject instantieBouwobject = DhModel.MaakObject(KlasseId) as DhBouwObject;
                boi = BouwObjectInstantie.MaakInstantie(instantieBouwobject, bo);
                tijdelijkModel.VoegTijdelijkBouwObjectToe(instantieBouwobject);

                foreach (DhItem dhItem in bo.DhBouwObject.Items)
                {
                    // Only standalone items are copied, old GUID items excepted; dependent items
                    // are made afterwards from the linked sub-objects.
                    if (dhItem.IsZelfstandig)
                    {
                        DhItem dhCopy = dhItem.Copy() as DhItem;
                        // The copy is pointed at the new object's item collection before it is
                        // added, so its owner is the instance, not bo.
                        dhCopy.Ouder = instantieBouwobject.Items;
                        instantieBouwobject.Items.Add(dhCopy);
                    }
                }

                // The iterator is lazy, so its keep-or-drop rule is applied while this loop runs.
                foreach (DeelObject deelobj in GeefBouwObjectMetKenmerk_BepaalDeelObjecten(bo, behoudenKenmerk))
                {
                    instantieBouwobject.VoegDeelObjectToe(deelobj.DhDeelObject);
                }

                instantieBouwobject.MaakAfhankelijkeItems();
            }
            else
            {
                // deze twee statements instantieren het object, met aanpassingen (verwijderen van kenmerken e.d.)
                // het gaat niet goed met de tijdelijkModel - dan vindt hij de opbouwobjecten niet meer 
                // dus daarom eerst een normale instantie maken - en daarna pas ermee gaan rommelen
                DhBasisGuidLijst deelobjectGuids = new DhBasisGuidLijst();
                foreach (DeelObject deelobj in GeefBouwObjectMetKenmerk_BepaalDeelObjecten(bo, behoudenKenmerk))
                {
                    deelobjectGuids.Add(deelobj.DhDeelObject.ObjectId);
                }

                // The GUID list holds only the sub-objects that
                // GeefBouwObjectMetKenmerk_BepaalDeelObjecten kept, and tijdelijkModel is passed
                // as the target.
                DhInstantie inst = InstantieManager.MaakInstantie(SyveNexObjectDocument.Model, bo.ObjectId, deelobjectGuids, tijdelijkModel);
                boi = BouwObjectInstantie.MaakInstantie(inst, bo);
            }
            return boi;
        }

        /// <summary>
        /// Lazily yields, in type order, each sub-object of bo that the instance keeps: every
        /// non-feature sub-object, the kept one itself, and every group feature when the kept one
        /// is a feature. Example: keeping feature K1 of an object with features K1 and K2 and group
        /// feature G yields K1 and G and drops K2.
        /// </summary>
        private static IEnumerable<DeelObject> GeefBouwObjectMetKenmerk_BepaalDeelObjecten(BouwObject bo, DeelObject behoudenDeelObject)
        {
            foreach (DeelObjectType dot in bo.BouwObjectType.DeelObjectTypen)
            {
                foreach (DeelObject deelobj in bo.DeelObjecten[dot])
                {
                    bool adding = false;
                    if (!dot.IsGroepsKenmerk && !dot.IsKenmerk)
                    {
                        adding = true;
                    }
                    else if (behoudenDeelObject == deelobj)
                    {
                        adding = true;
                    }
                    else if (behoudenDeelObject.DeelObjectType.IsKenmerk)
                    {
                        // This branch runs only when the kept sub-object's type is a feature.
                        // Otherwise other features and group features stay dropped.
                        adding = dot.IsGroepsKenmerk;
                    }
                    if (adding)
                    {
                        yield return deelobj;
                    }
                }
            }
        }
        /// <summary>
        /// Resolves each company GUID reported by the model object to a BouwObject wrapper, one
        /// wrapper per GUID, in the order given.
        /// </summary>
        internal static List<BouwObject> GeefBedrijven(BouwObject bouwObject)
        {
            List<BouwObject> bedrijven = new List<BouwObject>();
            DhBasisGuidLijst bedrijf_ids = bouwObject.DhBouwObject.GeefBedrijven();
            for (int i = 0; i < bedrijf_ids.Count; i++)
            {
                BouwObject bo = BouwObject.MaakOfZoek(DienstenBasis.ZoekObject(bedrijf_ids[i]) as DhBouwObject);
                bedrijven.Add(bo);
            }
            return bedrijven;
        }
        /// <summary>
        /// Verwijdert het bouwobject uit het model als deze nog niet is opgeslagen, in het andere geval wordt de populariteit naar 'verwijderen' gezet
        /// </summary>
        /// <param name="bouwobject">het te verwijderen bouwobject</param>
        internal static bool VerwijderBouwObject(BouwObject bouwobject)
        {
            // Only objects that are new and not referenced anywhere are removed outright;
            // everything else is marked for removal.
            bool checkFilter = bouwobject.DhBouwObject.WijzigStatus == eWijzigStatus.DhNieuw;
            // Only a new object gets the reference check. An object that was already stored goes
            // straight to the popularity path.
            if (checkFilter)
            {
                checkFilter = !ObjectWordtGebruikt(bouwobject);
            }
            if (checkFilter)
            {
                // deze is nieuw, nog niet opgeslagen maar alleen toegevoegd en gewijzigd, dan wordt het opgeruimt
                DienstenBasis.Model.Objecten.Remove(bouwobject.DhBouwObject.ObjectId);
                // The model as a whole is marked changed because an object left its collection.
                DienstenBasis.Model.WijzigStatus = eWijzigStatus.DhGewijzigd;
            }
            else
            {
                // populariteit wordt naar verwijderen gezet, dan komt hij in de opbouw programma bij de te verwijderen-lijst (95)
                bouwobject.DhBouwObject.Populariteit = 95;
                bouwobject.DhBouwObject.WijzigStatus = eWijzigStatus.DhGewijzigd;
            }
            // Always true; both paths count as success.
            return true;
        }

        /// <summary>
        /// Returns true when the model reports any back-reference entry for the object. An entry
        /// counts even when its list of referrers is empty; the deletion checks further on skip
        /// empty entries instead.
        /// </summary>
        private static bool ObjectWordtGebruikt(BouwObject bouwobject)
        {
            DhDbObjectTerugVerwijzingen terugverwijzingen = DienstenBasis.Model.GeefAlleTerugVerwijzingen(bouwobject.DhBouwObject.ObjectId);
            if (terugverwijzingen != null && terugverwijzingen.Count > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Brings each sub-object type of bo in line with the list the dictionary gives for it.
        /// Example: bo has [A, B] and the dictionary gives [B, C], so A is unlinked first and then
        /// C is linked. Types present in the dictionary but missing from bo.DeelObjecten.Keys are
        /// not visited.
        /// </summary>
        internal static void KoppelDeelObjectenLijst(BouwObject bo, Dictionary<DeelObjectType, List<DeelObject>> dictionary)
        {
            foreach (DeelObjectType deelObjectType in bo.DeelObjecten.Keys)
            {
                // A copy is taken because KoppelDeelObjecten changes this collection while the
                // loop runs.
                List<DeelObject> lijstInBo = bo.DeelObjecten[deelObjectType].ToList();
                if (dictionary.ContainsKey(deelObjectType))
                {
                    List<DeelObject> deelObject = dictionary[deelObjectType];
                    // Items in the target list but not yet on the object are linked; items on the
                    // object but absent from the list are unlinked. Types missing from the
                    // dictionary are left unchanged.
                    var verwijderdeDeelObjecten = deelObject.Except(lijstInBo);
                    var toegevoegdeObjecten = lijstInBo.Except(deelObject);
                    // Both Except calls are lazy and are evaluated in these loops against the
                    // snapshot lijstInBo. Except also drops duplicates within a list.
                    foreach (var ld in toegevoegdeObjecten)
                    {
                        KoppelDeelObjecten(bo, ld, KoppelEnum.KoppelAf);
                    }
                    foreach (var ld in verwijderdeDeelObjecten)
                    {
                        KoppelDeelObjecten(bo, ld, KoppelEnum.KoppelAan);
                    }
                }
            }
        }


        /// <summary>
        /// Creates a pinch filter of the same class as the object it pinches, stores that object's
        /// id on it, and adds it to DienstenBasis.Model as new. Its sub-objects are then brought in
        /// line with the dictionary through KoppelDeelObjectenLijst, which visits only the types
        /// the new wrapper lists.
        /// </summary>
        internal static BouwObject MaakNieuwKnijpFilter(Guid guid, Dictionary<DeelObjectType, List<DeelObject>> dictionary)
        {
            // The GUID must name a build object, because its class and ObjectId are read right
            // away.
            DhBouwObject geknepenBouwobj = DienstenBasis.ZoekObject(guid) as DhBouwObject;
            DhKnijpFilter dhKnijpFilter = new DhKnijpFilter(geknepenBouwobj.Klasse);
            dhKnijpFilter.GeknepenBouwObjectId = geknepenBouwobj.ObjectId;
            DienstenBasis.Model.Objecten.Add(dhKnijpFilter);
            dhKnijpFilter.WijzigStatus = eWijzigStatus.DhNieuw;
            BouwObject bouwObject = BouwObject.MaakNieuw(dhKnijpFilter);
            KoppelDeelObjectenLijst(bouwObject, dictionary);
            return bouwObject;
        }

        #region zoeken 

        /// <summary>
        /// Gives null when ZoekObject returns an object that is not a DhBouwObject.
        /// </summary>
        private static DhBouwObject GeefDhBouwObjectViaGuid(Guid guid, bool moetBestaan)
        {
            return DienstenBasis.ZoekObject(guid) as DhBouwObject;
        }

        /// <summary>
        /// Forwards to ZoekViaGuid and creates no model object, so it also gives null when no build
        /// object has this GUID.
        /// </summary>
        internal static BouwObject MaakOfZoekViaGuid(Guid guid)
        {
            return ZoekViaGuid(guid);
        }

        internal static BouwObject ZoekViaGuid(Guid guid)
        {
            DhBouwObject dbo = GeefDhBouwObjectViaGuid(guid, false);
            if (dbo == null)
            {
                return null;
            }
            return BouwObject.MaakOfZoek(dbo);
        }
        #endregion

        #region bouwobjectstatus

        /// <summary>
        /// 87 and lower is normal; 93, 97, 98 and anything above 99 fall through to Onbekend.
        /// </summary>
        public static BouwObject.BouwObjectStatus GeefBouwObjectStatus(int populariteit)
        {
            // Every value up to 87, negative ones included, counts as Normaal. The switch only
            // sees 88 and higher.
            if (populariteit <= 87)
            {
                return BouwObject.BouwObjectStatus.Normaal;
            }
            // Example: 89 gives UitProduktie, 94 gives GoudenGids and 100 gives Onbekend.
            switch (populariteit)
            {
                case 99:
                    return BouwObject.BouwObjectStatus.Rommel;
                case 96:
                    return BouwObject.BouwObjectStatus.Nieuw;
                case 95:
                    return BouwObject.BouwObjectStatus.TeVerwijderen;
                case 94:
                    return BouwObject.BouwObjectStatus.GoudenGids;
                case 92:
                    return BouwObject.BouwObjectStatus.SubBouwObjectZonderCad;
                case 91:
                    return BouwObject.BouwObjectStatus.SubBouwObjectMetCad;
                case 88:
                case 89:
                case 90:
                    return BouwObject.BouwObjectStatus.UitProduktie;
                default:
                    return BouwObject.BouwObjectStatus.Onbekend;
            }
        }

        internal static BouwObject.BouwObjectStatus GeefBouwObjectStatusViaGuid(Guid guid)
        {
            // The GUID must name a build object. The precedence matches the one ZoekOk uses.
            DhBouwObject dbo = DienstenBasis.ZoekObject(guid) as DhBouwObject;
            // Filter and template status take precedence over the popularity status.
            if (dbo.IsFilter)
            {
                return BouwObject.BouwObjectStatus.Filter;
            }
            if (dbo.IsSjabloon)
            {
                return BouwObject.BouwObjectStatus.Sjabloon;
            }
            return GeefBouwObjectStatus(dbo.Populariteit);
        }
        #endregion

        #region BouwObject Naam
        internal static string GeefBouwObjectNaamViaGuid(Guid guid)
        {
            // Returns the name without language rule for any model object, whether or not it is a
            // build object.
            return DienstenBasis.ZoekObject(guid).NaamZonderTaalRegel;
        }
        #endregion

        #region functies voor kasten en kastjes...
        /// <summary>
        /// Looks up the "Bedrijf/Instantie" type by name, then walks the indexes that
        /// AldeRenDictionary gives for this type's class index. Returns true as soon as one of
        /// those object types has the company type's class index as BOTIndex, and false when none
        /// does or the list is empty.
        /// </summary>
        internal static bool KanBedrijfOpbouwenNaarBot(BouwObjectType bouwObjectType)
        {
            var bot = BouwObjectType.GeefViaNaam("Bedrijf/Instantie");
            foreach (int dotIndex in AldeRenDictionary.GeefOpbouwDOTsNaarBOT(bouwObjectType.DhObjectType.KlasseIndex))
            {
                if (AldeRenDictionary.ObjectType(dotIndex).BOTIndex == bot.DhObjectType.KlasseIndex)
                {
                    return true;
                }
            }
            return false;
        }
        #endregion

        /// <summary>
        /// Collects one wrapper for each referrer of kind DhKnijpfilter. With no such references,
        /// the list is empty.
        /// </summary>
        internal static List<BouwObject> GeefKnijpfiltersNaarBouwObject(BouwObject bouwobject)
        {
            List<BouwObject> bouwobjectMynIds = new List<BouwObject>();
            DhTerugVerwijzingen dterug = SyveNexObjectDocument.Model.GeefTerugVerwijzingen(bouwobject.DhDbObject, eVerwijzingsType.DhKnijpfilter);
            if (dterug != null)
            {
                for (int i = 0; i < dterug.Verwijzers.Count; i++)
                {
                    DhReferentie dopb = dterug.Verwijzers[i];
                    BouwObject dhbo = BouwObject.MaakOfZoek(DienstenBasis.Model[dopb.ObjectId] as DhKnijpFilter);
                    bouwobjectMynIds.Add(dhbo);
                }
            }
            return bouwobjectMynIds;
        }

        /// <summary>
        /// For each build-up back-reference, wraps the referring build-up object as a sub-object of
        /// its own type, fills its items and adds the item that the reference names.
        /// </summary>
        internal static List<Item> GeefItemsOpbouwNaarBouwObject(BouwObject bouwobject)
        {
            List<Item> items = new List<Item>();
            DhTerugVerwijzingen dterug = SyveNexObjectDocument.Model.GeefTerugVerwijzingen(bouwobject.DhDbObject, eVerwijzingsType.DhOpbouw);
            if (dterug != null)
            {
                for (int i = 0; i < dterug.Verwijzers.Count; i++)
                {
                    DhReferentie dopb = dterug.Verwijzers[i];
                    DhOpbouwObject doopbo = DienstenBasis.Model[dopb.ObjectId] as DhOpbouwObject;
                    DeelObjectType dtin = DeelObjectType.Geef(doopbo.KlasseId);
                    DeelObject doin = DeelObject.MaakOfZoek(doopbo, dtin);
                    ItemDiensten.ZetItems(doin);
                    Item it = doin.GeefItemViaGuid(dopb.ItemId);
                    items.Add(it);
                }
            }
            return items;
        }

        /// <summary>
        /// Links the group-feature sub-object to this one object only, through KoppelDeelObjecten
        /// with its refresh and dirty event.
        /// </summary>
        internal static void KoppelGroepskenmerkAan(BouwObject bouwObject, BouwObjectType bot, DeelObject serieDeelObject)
        {
            KoppelDeelObjecten(bouwObject, serieDeelObject, KoppelEnum.KoppelAan);
        }

        /// <summary>
        /// Returns the real build objects of the type's class that are linked to the group-feature
        /// sub-object. It uses the same filter and pinch-filter test as
        /// WordtUniekGebruiktMUVFilters.
        /// </summary>
        private static List<DhBouwObject> ZoekBouwObjectenGekoppeldAanGroepsKenmerk(BouwObjectType bot, DeelObject serieDeelObject)
        {
            DhBasisGuidLijst bouwobjectIds = SyveNexObjectDocument.Model.GeefObjecten(serieDeelObject.DhDeelObject, bot.DhObjectType.KlasseEnum);
            List<DhBouwObject> bouwObjectListNaarDeelObject = new List<DhBouwObject>();
            for (int i = 0; i < bouwobjectIds.Count; i++)
            {
                Guid boId = bouwobjectIds[i];
                DhBouwObject dhbo = DienstenBasis.Model.Objecten[boId] as DhBouwObject;
                if (!dhbo.IsFilter && !Equals(dhbo.ObjectType, DhDbAlgObjectType.KnijpFilterBouwobject))
                {
                    bouwObjectListNaarDeelObject.Add(dhbo);
                }
            }
            return bouwObjectListNaarDeelObject;
        }

        /// <summary>
        /// For each feature of the object other than kenmerkUitzondering, finds the item for the
        /// group-feature property or creates one, then copies the inheritable settings into it. A
        /// null kenmerkUitzondering excludes no feature.
        /// </summary>
        public static void KopieerGroepskenmerkNaarKenmerken(DhBouwObject dhBouwobject, Item groepsKenmerkEigenschap, bool alleenMethodeOfWaarde, DeelObject kenmerkUitzondering, bool gebruikHierarchie)
        {
            BouwObject bouwObject = BouwObject.MaakOfZoek(dhBouwobject);
            foreach (Kenmerk kenmerk in bouwObject.Kenmerken)
            {
                if (kenmerk != kenmerkUitzondering)
                {
                    ItemDiensten.ZetItems(kenmerk);
                    Item itemEigenschap;
                    // Items are keyed by ItemEigenschap, so this lookup matches on the property.
                    if (!kenmerk.Items.TryGetValue(groepsKenmerkEigenschap.Eigenschap, out itemEigenschap))
                    {
                        itemEigenschap = ItemDiensten.MaakDeelObjectItem(bouwObject, groepsKenmerkEigenschap.Eigenschap, kenmerk);
                    }
                    ItemDiensten.KopieerTeErvenItemEigenschappen(itemEigenschap, groepsKenmerkEigenschap, alleenMethodeOfWaarde, gebruikHierarchie);
                }
            }
        }

        /// <summary>
        /// Returns true when the sub-object has any item not named "merk", "serie" or "type".
        /// Example: items merk and serie give false, while merk and kleur give true. The names are
        /// compared case-sensitively.
        /// </summary>
        private static bool GroepskenmerkIsGevuld(DeelObject serieDeelObject)
        {
            foreach (Item item in serieDeelObject.Items.Values)
            {
                if (item.Naam != "merk" && item.Naam != "serie" && item.Naam != "type")
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// For each group feature of the object that has the property, pushes its value to the
        /// features of every real object sharing that group feature, then empties the group-feature
        /// item. Nothing happens when the object's type has no group-feature type.
        /// </summary>
        internal static void VerwijderGroepskenmerkWaarde(BouwObject bouwObject, DeelObject kenmerk, ItemEigenschap itemEigenschap)
        {
            if (bouwObject.BouwObjectType.GroepsKenmerkType == null) { return; }
            foreach (GroepsKenmerk sgk in bouwObject.GroepsKenmerken)
            {
                if (sgk.Items.Keys.Contains(itemEigenschap))
                {
                    Item item = sgk.Items[itemEigenschap];
                    var groepsKenmerkBouwObjecten = ZoekBouwObjectenGekoppeldAanGroepsKenmerk(bouwObject.BouwObjectType, sgk);
                    foreach (DhBouwObject kenmerkenObject in groepsKenmerkBouwObjecten)
                    {
                        // Without a specific feature the object itself is skipped; with one, that
                        // feature is excluded when the value is copied onward.
                        if (kenmerk != null || (kenmerkenObject != bouwObject.DhBouwObject))
                        {
                            // The copy runs with alleenMethodeOfWaarde true and gebruikHierarchie
                            // false, and it runs before the item is emptied below.
                            KopieerGroepskenmerkNaarKenmerken(kenmerkenObject, item, true, kenmerk, false);
                        }
                    }
                    if (item.DhItem is DhItemOpbouw)
                    {
                        DhItemOpbouw itemOpbouw = item.DhItem as DhItemOpbouw;
                        if (itemOpbouw.Relatie != null)
                        {
                            // Build-up relations are cleared before the values so no link remains
                            // to the emptied group-feature item.
                            itemOpbouw.Relatie.RemoveRange(0, itemOpbouw.Relatie.Count);
                        }
                    }
                    // Methode, Waarde, DefaultWaarde and ForfaitaireWaarde are all cleared, and
                    // the item is then marked changed.
                    item.DhItem.Methode = null;
                    item.DhItem.Waarde = null;
                    item.DhItem.DefaultWaarde = null;
                    item.DhItem.ForfaitaireWaarde = null;
                    item.DhItem.WijzigStatus = eWijzigStatus.DhGewijzigd;
                }
            }
        }

        /// <summary>
        /// Saves the document through DocumentDiensten.Opslaan with a condition that returns true
        /// and a callback that ignores its string.
        /// </summary>
        private static void CleanUp()
        {
            DocumentDiensten.Opslaan(() => true, s => { return; });
        }

        /// <summary>
        /// Runs an unsorted search over every object of the class, pinch filters included, and
        /// splits the result. Ordinary build objects go into the returned list, and pinch filters
        /// are appended to alleKnijpersDict under the GUID of the object they pinch. The caller
        /// owns the dictionary; it is added to, not cleared. Example: two pinch filters on object g
        /// give alleKnijpersDict[g] = [p1, p2].
        /// </summary>
        public static List<BouwObject> GeefBouwObjectenMetKnijpfilterDict(BouwObjectType bot, Dictionary<Guid, List<BouwObject>> alleKnijpersDict)
        {
            List<BouwObject> objecten = new List<BouwObject>();
            Subject<Guid> subject = new Subject<Guid>();
            subject.Subscribe(g =>
            {
                BouwObject bo = MaakOfZoekViaGuid(g);
                // Filters, pinch filters and item containers are left out of the result; pinch
                // filters are grouped by the object they pinch.
                if (!bo.DhBouwObject.IsFilter && !bo.IsKnijpFilter && !bo.DhBouwObject.IsItemContainer)
                {
                    objecten.Add(bo);
                }
                if (bo.IsKnijpFilter)
                {
                    List<BouwObject> lijst;
                    if (alleKnijpersDict.TryGetValue(bo.KnijpfilterGeknepenBouwObjectGuid, out lijst))
                    {
                        lijst.Add(bo);
                    }
                    else
                    {
                        lijst = new List<BouwObject>();
                        lijst.Add(bo);
                        alleKnijpersDict[bo.KnijpfilterGeknepenBouwObjectGuid] = lijst;
                    }
                }
            });
            // Pinch filters are included here so the dictionary is filled.
            GeefBouwObjectenGesorteerd(subject, "", null, null, bot, true, false);
            return objecten;
        }

        /// <summary>
        /// Deletes one object step by step and stops at the first step that fails. The steps are:
        /// the pinch filters on it, a back-reference check, unlinking the build-up items that check
        /// returned, removing the object from the model, and cleaning up the sub-objects of the
        /// types verwijderDOT accepts. traceer receives a code, a text and a flag.
        /// </summary>
        public static void VerwijderBouwObjectBeheer(BouwObject bouwobject, Action<string, string, bool> traceer, Func<DeelObjectType, bool> verwijderDOT, 
            bool aggressief, bool aggresiefKnijpfilterWeggooien, Dictionary<Guid, List<BouwObject>> alleKnijpersDict, bool ontkoppelbedrijf)
        {
            // Pinch filters pointing at this object must be resolved first; if any is still used,
            // the object itself is kept.
            bool knijpfilterGeslaagd = VerwijderBouwobjectUitKnijpOpbouw(bouwobject, traceer, aggresiefKnijpfilterWeggooien, alleKnijpersDict);
            if(!knijpfilterGeslaagd)
            {
                return;
            }

            List<Item> opbouwItems;
            // Deletion only goes ahead when no tree, sub-object or unresolved build-up reference
            // remains.
            bool opbouwIsVerwijderd = BepaalBouwobjectBedrijfsOpbouw(bouwobject, traceer, aggressief, out opbouwItems, ontkoppelbedrijf);
            if (opbouwIsVerwijderd)
            {
                if (opbouwItems != null)
                {
                    // Iterates a copy because unlinking can change the collected list.
                    foreach (Item i in opbouwItems.ToList())
                    {
                        // Each item's build-up link to this object is undone before the object
                        // leaves the model.
                        OpbouwDiensten.OpbouwKoppelen(i, bouwobject, KoppelEnum.KoppelAf, true);
                    }
                }
                // An object without items is only traced, and deletion goes on.
                if (bouwobject.Items == null || bouwobject.Items.Count == 0)
                {
                    traceer("VERWIJDER_GEEN_ITEMS", "", true);
                }
                try
                {
                    traceer("VERWIJDEREN", "", true);
                    // This flag is always true here, so removal and the sub-object cleanup below
                    // always run together.
                    bool bouwobjectVerwijderd = true;
                    if (bouwobjectVerwijderd)
                    {
                        // Removes the object through VerwijderObject, whereas VerwijderBouwObject
                        // removes from Objecten directly.
                        DienstenBasis.Model.VerwijderObject(bouwobject.DhBouwObject.ObjectId);
                        DienstenBasis.Model.WijzigStatus = eWijzigStatus.DhGewijzigd;
                    }
                    // omdat ik ook het huidige bouwobject verwijderen verander ik tijdens de loop de collectie... 
                    // met een to list() er omheen maak ik een kopie en kan ik op de kopie iterateren - er kan natuurlijk wel iets missen
                    List<DeelObjectType> delObjTypes = bouwobject.BouwObjectType.DeelObjectTypen.ToList();
                    foreach (DeelObjectType dot in delObjTypes)
                    {
                        // The caller decides for each sub-object type whether its sub-objects are
                        // removed too.
                        if (verwijderDOT(dot))
                        {
                            List<DeelObject> delObjs = bouwobject.DeelObjecten[dot].ToList();
                            foreach (DeelObject d in delObjs)
                            {
                                if (bouwobjectVerwijderd)
                                {
                                    string deelObjectNaam = d.Naam;
                                    try
                                    {
                                        // A false result only produces a trace, and the loop goes
                                        // on with the next sub-object.
                                        if (!DeelObjectDiensten.VerwijderDeelObject(bouwobject, d))
                                        {
                                            // A failed feature removal is traced as a failure; a
                                            // failed sub-object removal is traced with the success
                                            // flag set.
                                            if (d is Kenmerk)
                                            {
                                                traceer("VERWIJDEREN_DEELOBJECT_KENMERK_MISLUKT", string.Format("Kon {0} deelobject niet verwijderen", deelObjectNaam), false);
                                            }
                                            else
                                            {
                                                traceer("VERWIJDEREN_DEELOBJECT_MISLUKT", string.Format("Kon {0} deelobject niet verwijderen", deelObjectNaam), true);
                                            }
                                        }
                                        else
                                        {
                                            traceer("VERWIJDEREN_DEELOBJECT", deelObjectNaam, true);
                                        }
                                    }
                                    catch (Exception ddexception)
                                    {
                                        traceer("VERWIJDEREN_DEELOBJECT", deelObjectNaam + ddexception.Message, false);
                                        // One failing sub-object does not stop cleanup of the
                                        // remaining ones.
                                        continue;
                                    }
                                }
                            }
                        }
                    }
                }
                catch (Exception exception)
                {
                    // Reached for an exception outside the per-sub-object try, for example from
                    // removing the object itself or from verwijderDOT. The remaining cleanup is
                    // then skipped.
                    string foutmelding = exception.ToString();
                    // Up to two levels of inner exceptions are added to the trace text.
                    if(exception.InnerException != null)
                    {
                        foutmelding += "; Inner: " + exception.InnerException.ToString();
                        if (exception.InnerException.InnerException != null)
                        {
                            foutmelding += "; Inner: " + exception.InnerException.InnerException.ToString();
                        }
                    }
                    traceer("VERWIJDER_EXCEPTIE", foutmelding, false);
                }
            }
            else
            {
                // Reached when a tree, sub-object, unknown or blocking build-up reference remains.
                // The object is left unchanged.
                traceer("BEPAAL_OPBOUW_MISLUKT", "Er is nog opbouw", false);
            }
        }

        /// <summary>
        /// Handles the pinch filters that alleKnijpersDict lists for this object and returns false
        /// when any of them must stay, so the caller keeps the object. Example: with two pinch
        /// filters, where the first is unused and the second is used in build-up without aggressive
        /// mode, the first is removed from the model and the second is kept. The result is false,
        /// and the first removal stands even though the object stays.
        /// </summary>
        public static bool VerwijderBouwobjectUitKnijpOpbouw(BouwObject bouwobject, Action<string, string, bool> traceer, bool aggresiefKnijpfilterWeggooien, 
            Dictionary<Guid, List<BouwObject>> alleKnijpersDict)
        {
            List<BouwObject> knijpfilters;
            // Only objects that appear as pinched in the supplied dictionary need this step;
            // others pass straight through.
            if (alleKnijpersDict.TryGetValue(bouwobject.ObjectId, out knijpfilters))
            {
                traceer("GEBRUIKT_IN_KNIJPFILTER", "In BO ID " + bouwobject.ObjectId.ToString(), true);
                // Starts true and is cleared by any pinch filter that is still in use. The loop
                // still visits the remaining filters.
                bool knijpfiltersWeggegooidConform_BO_Gebruiker = true;
                foreach (BouwObject bo in knijpfilters)
                {
                    List<Item> ksOpbouwers = new List<Item>();
                    // With aggressive removal the users are collected for unlinking; otherwise any
                    // build-up use keeps the pinch filter alive.
                    if (BepaalKnijpfilterWordtNietMeerGebruikt(traceer, bo, ksOpbouwers, aggresiefKnijpfilterWeggooien))
                    {
                        // In aggressive mode the collected users are unlinked here. ksOpbouwers
                        // keeps its entries afterwards, so a pinch filter that had users is not
                        // removed in this call.
                        foreach(Item i in ksOpbouwers)
                        {
                            traceer("KNIJPFILTER_ONTKOPPELEN", bo.ToString(), true);  // bouwobject gebruikt nog knijpfilter
                            OpbouwDiensten.OpbouwKoppelen(i, bo, KoppelEnum.KoppelAf, true); // verwijder opbouw naar knijpfilter
                        }
                        // A pinch filter with no build-up users left is removed from the model.
                        if (ksOpbouwers.Count == 0)
                        {
                            // Knijpfilter wordt niet meer gebruikt: Gooi weg
                            traceer("KNIJPFILTER_WEGGOOIEN", bo.ToString(), true);
                            // The same pinch filter can already have been removed in an earlier
                            // pass, so its presence is checked first.
                            if (DienstenBasis.Model[bo.ObjectId] == null)
                            {
                                traceer("KNIJPFILTER_WEGGOOIEN_MISLUKT_NIET_MEER_AANWEZIG", bo.ToString(), false);
                            }
                            else
                            {
                                DienstenBasis.Model.VerwijderObject(bo.DhBouwObject.ObjectId);
                            }
                        }
                    }
                    else
                    {
                        // Knijpfilter wordt nog gebruikt: gooi NIET bouwobject weg
                        traceer("KNIJPFILTER_WEGGOOIEN_MISLUKT", bo.ToString(), true);
                        knijpfiltersWeggegooidConform_BO_Gebruiker = false;
                    }
                }
                // One pinch filter that cannot be removed is enough to keep the pinched object.
                if (!knijpfiltersWeggegooidConform_BO_Gebruiker)
                {
                    traceer("KNIJPFILTER_WEGGOOIEN_NIET_GELUKT__BO_NIET_WEGGOOIEN", "", false);
                    return false;
                }
                else
                {
                    // knijpfilters zijn weggegooid dus klaar voor opruimrondje
                    traceer("KNIJPFILTER_WEGGOOIEN_GELUKT", "", true);
                }
            }
            return true;
        }

        /// <summary>
        /// Decides whether the object's back-references allow deletion and returns the build-up
        /// items the caller must unlink first. Tree, sub-object and unknown references return false
        /// at once. In aggressive mode every build-up item is collected; otherwise only a company's
        /// "assortiment" item is tolerated. Example: one reference from one company's assortiment
        /// gives true with that item in opbouwItems, while references from two different companies
        /// give false.
        /// </summary>
        private static bool BepaalBouwobjectBedrijfsOpbouw(BouwObject bouwobject, Action<string, string, bool> traceer, bool aggressief, out List<Item> opbouwItems, bool ontkoppelBedrijf)
        {
            List<string> itemVerwijzingen = new List<string>();
            bool heleOpbouwVerwijderd = true;
            bool eenOpbouwVerwijderd = false;
            Item subItem = null;

            // The out list is set before any return, so callers get a list even when the result is
            // false.
            opbouwItems = new List<Item>();
            DhDbObjectTerugVerwijzingen map = DienstenBasis.Model.GeefAlleTerugVerwijzingen(bouwobject.DhBouwObject.ObjectId);
            if (map != null)
            {
                for (int i = 0; i < map.Count; i++)
                {
                    DhTerugVerwijzingen terugverwijzingen = map[i];
                    // Entries without referrers are skipped, so an empty entry does not block
                    // deletion here.
                    if (terugverwijzingen.Verwijzers.Count > 0)
                    {
                        switch (terugverwijzingen.VerwijzingsType)
                        {
                            case eVerwijzingsType.DhBoom:
                                traceer("BOOM", "Bouwobject wordt nog gebruikt in een boomstructuur", false);
                                return false;
                            case eVerwijzingsType.DhDeelObject:
                                traceer("DEELOBJECT", "Bouwobject wordt nog gebruikt in een deelobject", false);
                                return false;
                            case eVerwijzingsType.DhOpbouw:
                                DhReferentieLijst opbouwelijst = terugverwijzingen.Verwijzers;
                                for (int j = 0; j < opbouwelijst.Count; j++)
                                {
                                    DhReferentie opb = opbouwelijst[j];
                                    DhOpbouwObject doopbo = DienstenBasis.Model[opb.ObjectId] as DhOpbouwObject;
                                    DeelObjectType doty = DeelObjectType.Geef(doopbo.KlasseId);
                                    DeelObject doin = DeelObject.MaakOfZoek(doopbo, doty);
                                    ItemDiensten.ZetItems(doin);
                                    Item it = doin.GeefItemViaGuid(opb.ItemId);
                                    // In aggressive mode every referencing build-up item is
                                    // collected for unlinking instead of blocking the delete.
                                    if (aggressief)
                                    {
                                        opbouwItems.Add(it);
                                    }
                                    else
                                    {
                                        // Names the build-object type, sub-object type, build-up
                                        // object and item for the traces below.
                                        string s = "BOT=" + doty.BouwObjectType.Naam + ", DOT=" + doty.Naam + ", DO=" + doopbo.Naam + ", item=" + it.Naam;
                                        // Only the "assortiment" item of a "Bedrijf/Instantie" is
                                        // tolerated, and only when unlinking from the company is
                                        // requested; any other build-up reference blocks deletion.
                                        if (ontkoppelBedrijf && doty.BouwObjectType.Naam == "Bedrijf/Instantie" && it.Naam == "assortiment")
                                        {
                                            // A second, different assortment item marks that more
                                            // than one company link exists; the same item seen
                                            // twice does not.
                                            if(subItem != null && subItem != it)
                                            {
                                                eenOpbouwVerwijderd = true;
                                            }
                                            // Remembers the last tolerated item. When it is the
                                            // only tolerated reference, it is the one handed back
                                            // below.
                                            subItem = it;
                                            itemVerwijzingen.Add(s);
                                        }
                                        else
                                        {
                                            traceer("OPBOUW", "BouwObject wordt gebruikt in opbouw (" + s + ")", false);
                                            heleOpbouwVerwijderd = false;
                                        }
                                    }
                                }
                                break;
                            // Any reference type not handled above is treated as an unknown use
                            // and blocks deletion.
                            default:
                                traceer("BOOM", "BouwObject wordt gebruikt op een onbekende manier!!", false);
                                return false;
                        }
                    }
                }
            }
            // More than one tolerated company reference means the object is linked to several
            // companies, which this routine never resolves on its own.
            if (itemVerwijzingen.Count > 1)
            {
                traceer("OPBOUWBEDRIJFMEERDERE", "BouwObject wordt gebruikt in meerdere bedrijfskoppelingen", false);
                foreach (string s in itemVerwijzingen)
                {
                    traceer("OPBOUWBEDRIJFMEERDEREDETAIL", " -> " + s, true);
                }
                // The multi-link check always returns false; the inner branch only adds a more
                // specific trace when every link was to the same assortment item.
                if (!eenOpbouwVerwijderd & heleOpbouwVerwijderd) // inhoudelijk staan ze wel nog met een asteriks in het model - het kan dus zijn dat we kunnen coden dat ze wel verwijderd kunnen worden
                {
                    traceer("OPBOUWMEERDERE_ZELFDE", "Het gaat om hetzelfde item, maar het lukt ons toch niet om het weg te gooien...", false);
                    return false;
                }
                return false;
            }
            // The single tolerated assortment item is handed back so the caller can unlink it
            // before deleting.
            if (subItem != null)
            {
                opbouwItems.Add(subItem);
            }
            // Example: one tolerated assortment reference and no other build-up gives true. Any
            // other build-up reference in non-aggressive mode gives false, after the whole map has
            // been scanned.
            return heleOpbouwVerwijderd;
        }

        /// <summary>
        /// Same scan as BepaalBouwobjectBedrijfsOpbouw, but for a pinch filter and without the
        /// company exception. Tree, sub-object and unknown references give false at once. Build-up
        /// use gives false unless aggressive mode is on; in that mode the referring items are added
        /// to gebruikers and the result is true. No back-references at all give true with
        /// gebruikers empty.
        /// </summary>
        private static bool BepaalKnijpfilterWordtNietMeerGebruikt(Action<string, string, bool> traceer, BouwObject bouwobject, List<Item> gebruikers, bool aggressiefKnijpfiltersWeggooien)
        {
            bool heleOpbouwVerwijderd = true;
            DhDbObjectTerugVerwijzingen map = DienstenBasis.Model.GeefAlleTerugVerwijzingen(bouwobject.DhBouwObject.ObjectId);
            if (map != null)
            {
                for (int i = 0; i < map.Count; i++)
                {
                    DhTerugVerwijzingen terugverwijzingen = map[i];
                    if (terugverwijzingen.Verwijzers.Count > 0)
                    {
                        switch (terugverwijzingen.VerwijzingsType)
                        {
                            case eVerwijzingsType.DhBoom:
                                traceer("KNIJP_BOOM", "Knijpfilter wordt nog gebruikt in een boomstructuur (?)", false);
                                return false;
                            case eVerwijzingsType.DhDeelObject:
                                traceer("KNIJP_DEELOBJECT", "Knijpfilter wordt nog gebruikt in een deelobject (?)", false);
                                return false;
                            case eVerwijzingsType.DhOpbouw:
                                // Traced with the flag true, while each individual use below is
                                // traced with false, in aggressive mode as well.
                                traceer("KNIJP_OPBOUW", "Knijpfilter wordt nog gebruikt in een opbouwitem", true);
                                DhReferentieLijst opbouwelijst = terugverwijzingen.Verwijzers;
                                for (int j = 0; j < opbouwelijst.Count; j++)
                                {
                                    DhReferentie opb = opbouwelijst[j];
                                    DhOpbouwObject doopbo = DienstenBasis.Model[opb.ObjectId] as DhOpbouwObject;
                                    DeelObjectType doty = DeelObjectType.Geef(doopbo.KlasseId);
                                    DeelObject doin = DeelObject.MaakOfZoek(doopbo, doty);
                                    ItemDiensten.ZetItems(doin);
                                    Item it = doin.GeefItemViaGuid(opb.ItemId);
                                    string s = "BOT=" + doty.BouwObjectType.Naam + ", DOT=" + doty.Naam + ", DO=" + doopbo.Naam + ", item=" + it.Naam + ", DO ID=" + doin.DeelObjectType.Naam + " " + doopbo.ObjectId.ToString();
                                    traceer("OPBOUW", "BouwObject wordt gebruikt in opbouw (" + s + ")", false);
                                    // Non-aggressive mode counts any build-up use as blocking;
                                    // aggressive mode returns the users so they can be unlinked.
                                    if (!aggressiefKnijpfiltersWeggooien)
                                    {
                                        heleOpbouwVerwijderd = false;
                                    }
                                    else
                                    {
                                        gebruikers.Add(it);
                                    }
                                }
                                break;
                            default:
                                traceer("BOOM", "BouwObject wordt gebruikt op een onbekende manier!!", false);
                                return false;
                        }
                    }
                }
            }
            return heleOpbouwVerwijderd;
        }


        /// <summary>
        /// Answers a textual debug command. Example: "deelobject &lt;guid&gt;" returns the
        /// sub-object's name and its linked build objects, "deelitem &lt;guid&gt; &lt;guid&gt;"
        /// also adds the named item, and "opbouwobject &lt;guid&gt;" lists the build-up items
        /// pointing at the object. An unknown command, a missing or malformed GUID, or a wrong
        /// argument count gives null; any other exception comes back as text.
        /// </summary>
        public static string ZoekCommando(string command)
        {
            string res = "";
            // Only single spaces separate arguments. "deelobject  <guid>" with two spaces leaves
            // an empty second token, which fails the GUID parse.
            string[] tokens = command.Split(' ');
            // Split always returns at least one element, so this null return never happens.
            if (tokens.Length == 0) { return null; }
            string act = tokens[0];
            DhModel dhModel = SyveNexBouwModel.Instantie.Model;
            // Commands are matched ignoring case under the current culture.
            if (act.Equals("help", StringComparison.CurrentCultureIgnoreCase))
            {
                return "help => deze help\r\n" +
                        "deelobject <<GUID>> => welk deelobject is dit en welke bouwobjecten gebruiken deze \r\n" +
                        "opbouwobject <<GUID>> => welk opbouw bouwobject is dit en in welke deelobjecten worden deze gebruikt \r\n" +
                        "deelitem <<GUID>> <<GUID>> => welk deelobject is dit (eerste guid) en welke bouwobjecten gebruiken deze en welke eigenschap wordt hier bedoeld wordt (guid 2)";
            }
            if (act.Equals("temp", StringComparison.CurrentCultureIgnoreCase))
            {
                // Runs before the argument check, so "temp" on its own still ends in the null
                // return below.
                TempFunctie(dhModel);
            }
            // Every command except help needs a GUID argument.
            if (tokens.Length == 1) { return null; }
            try
            {
                // A malformed GUID throws FormatException, which the first catch turns into a null
                // result.
                Guid guid = new Guid(tokens[1]);
                if (act.Equals("deelobject", StringComparison.CurrentCultureIgnoreCase))
                {
                    // Looks up in SyveNexBouwModel.Instantie.Model, the same model as dhModel. The
                    // opbouwobject branch resolves its referrers through DienstenBasis.Model
                    // instead.
                    DhDeelObject deelObject = SyveNexBouwModel.Instantie.Model.Objecten[guid] as DhDeelObject;
                    if (deelObject != null)
                    {
                        res += "Gevonden deelobject: " + deelObject.Naam;
                        res += ZoekCommandoBouwobjecten(dhModel, deelObject);
                        return res;
                    }
                    return "Deelobject niet gevonden";
                }
                else if (act.Equals("deelitem", StringComparison.CurrentCultureIgnoreCase) && tokens.Length == 3)
                {
                    Guid guid2 = new Guid(tokens[2]);
                    DhDeelObject deelObject = SyveNexBouwModel.Instantie.Model.Objecten[guid] as DhDeelObject;
                    if (deelObject != null)
                    {
                        res += "Gevonden deelobject: " + deelObject.Naam;
                        foreach (DhItem item in deelObject.Items)
                        {
                            // Items are matched on their ObjectId. When none matches, no item line
                            // is added, but the linked objects are still listed.
                            if (item.ObjectId == guid2)
                            {
                                res += "\r\nGevonden item: " + item.Naam;
                                break;
                            }
                        }
                        res += ZoekCommandoBouwobjecten(dhModel, deelObject);
                        return res;
                    }
                    return "Deelobject niet gevonden";
                }
                else if (act.Equals("opbouwobject", StringComparison.CurrentCultureIgnoreCase) && tokens.Length == 2)
                {
                    // Only build-up back-references are listed; other kinds are ignored.
                    foreach (DhTerugVerwijzingen terugvwz in SyveNexBouwModel.Instantie.Model.GeefAlleTerugVerwijzingen(guid).OfType<DhTerugVerwijzingen>().ToList())
                    {
                        if (terugvwz.VerwijzingsType == eVerwijzingsType.DhOpbouw)
                        {
                            DhReferentieLijst verwLijst = terugvwz.Verwijzers;
                            for (int i = 0; i < verwLijst.Count; i++)
                            {
                                DhReferentie verw = verwLijst[i];
                                DhDbObject dww = DienstenBasis.Model[verw.ObjectId];
                                DhOpbouwObject doopbo = dww as DhOpbouwObject;
                                DeelObjectType doty = DeelObjectType.Geef(doopbo.KlasseId);
                                DeelObject doin = DeelObject.MaakOfZoek(doopbo, doty);
                                ItemDiensten.ZetItems(doin);
                                Item it = doin.GeefItemViaGuid(verw.ItemId);
                                // Each entry reads "DeelObject<guid>=<name>, item=<guid>=<name>;",
                                // with only the semicolon between entries.
                                res += "DeelObject" + dww.ObjectId.ToString() + "=" + doin.Naam + ", item=" + verw.ItemId.ToString() + "=" + it.Naam + ";";
                            }
                        }
                    }
                    return res;
                }
            }
            catch (System.FormatException)
            {
                // terug blijven vallen
            }
            catch (Exception exception)
            {
                return "ZoekDebug fout: " + exception.ToString();
            }
            return null;
        }

        private static void TempFunctie(DhModel model)
        {
        }

        /// <summary>
        /// Sub-object back-references point at items, and each item's owning object is reported on
        /// its own line, item containers excluded. When there is no reference list, the result is
        /// an empty string.
        /// </summary>
        private static string ZoekCommandoBouwobjecten(DhModel model, DhDeelObject deelObject)
        {
            string res = "";
            DhTerugVerwijzingen reverwijzing = model.GeefTerugVerwijzingen(deelObject, eVerwijzingsType.DhDeelObject);
            if (reverwijzing != null)
            {
                for (int i = 0; i < reverwijzing.Verwijzers.Count; i++)
                {
                    DhDbObject dbo = ((model[reverwijzing.Verwijzers[i]] as DhItem).DbObject);
                    if (!model.IsItemContainer(dbo))
                    {
                        res += "\r\nGekoppeld aan bouwobject " + dbo.ObjectId.ToString() + "=" + dbo.Naam;
                    }
                }
            }
            return res;
        }

        internal static BouwObject GeefUniekBouwObjectBijDeelObject(DeelObject deelobject)
        {
            // The class comes from the build-object type that owns the sub-object's type.
            DhBasisGuidLijst bouwobjectIds = DienstenBasis.Model.GeefObjecten(deelobject.DhDeelObject, deelobject.DeelObjectType.BouwObjectType.DhObjectType.KlasseEnum);

            // An object is returned only when exactly one build object uses the sub-object; zero
            // or several give null.
            if (bouwobjectIds.Count == 1)
            {
                return MaakOfZoekViaGuid(bouwobjectIds[0]);
            }
            return null;
        }

        /// <summary>
        /// Gathers build-up items whose relation list has exactly one entry and that point at the
        /// object or at one of its pinch filters. The object's own items count only when it has
        /// exactly one Ebo, and a pinch filter's items only when that filter has exactly one Ebo.
        /// The HashSet drops an item that both passes find.
        /// </summary>
        internal static List<Item> GeefVerwijzingenMet1Ebo(BouwObject bouwObject)
        {
            bool bouwObjectHeeftExact1Ebo = InstantieManager.HeeftBouwObjectExact1Ebo(bouwObject.DhBouwObject);
            HashSet<Item> gevondenItems = new HashSet<Item>();
            if (bouwObjectHeeftExact1Ebo)
            {
                // Only items with exactly one relation count, and for pinch filters only when that
                // filter has exactly one instance.
                var itemsNaar = GeefItemsOpbouwNaarBouwObject(bouwObject).Where(i => IsRelatieSingulier(i));
                gevondenItems.UnionWith(itemsNaar);
            }
            foreach(BouwObject kp in GeefKnijpfiltersNaarBouwObject(bouwObject))
            {
                var itemsNaar = GeefItemsOpbouwNaarBouwObject(kp).Where(i => IsRelatieSingulier(i) && InstantieManager.HeeftKnijpfilterExact1Ebo(kp.DhBouwObject as DhKnijpFilter));
                gevondenItems.UnionWith(itemsNaar);
            }
            return gevondenItems.ToList();
        }

        /// <summary>
        /// Example: relation counts 0 and 2 give false, and 1 gives true. The item must hold a
        /// DhItemOpbouw.
        /// </summary>
        private static bool IsRelatieSingulier(Item item)
        {
            var relatie = (item.DhItem as DhItemOpbouw).Relatie;
            // Singular means exactly one relation.
            if(relatie.Count == 0) { return false; }
            if (relatie.Count > 1) { return false; }
            return true;
        }

        /// <summary>
        /// Collects the build-up items pointing at those pinch filters of the object that also
        /// carry the given sub-object. Example: with pinch filters p1, which has the sub-object,
        /// and p2, which does not, only p1's items are returned. Duplicates across filters are
        /// kept.
        /// </summary>
        internal static List<Item> GeefKnijpfiltersMetDeelObject(BouwObject bouwObject, DeelObject deelobject)
        {
            List<Item> itemsNaarKnijpfilters = new List<Item>();
            List<BouwObject> bouwObjectListNaarKnijpfilters = GeefKnijpfiltersNaarBouwObject(bouwObject);
            foreach(BouwObject kp in bouwObjectListNaarKnijpfilters)
            {
                if (kp.DeelObjecten[deelobject.DeelObjectType].Contains(deelobject))
                {
                    List<Item> items = GeefItemsOpbouwNaarBouwObject(kp);
                    itemsNaarKnijpfilters.AddRange(items);
                }
            }
            return itemsNaarKnijpfilters;
        }

        /// <summary>
        /// Lists the objects that link the sub-object. Pinch filters and filters are left out
        /// unless the matching flag is set, and an object that is both must pass both tests.
        /// </summary>
        internal static List<BouwObject> GeefBouwObjectenNaarDeelObject(DeelObject deelobject, bool inclusiefKnijpfilters = false, bool inclusiefFilters = false)
        {
            List<BouwObject> bouwObjectListNaarDeelObject = new List<BouwObject>();
            DhTerugVerwijzingen knijppijlBouwobject = SyveNexObjectDocument.Model.GeefTerugVerwijzingen(deelobject.DhDbObject, eVerwijzingsType.DhDeelObject);
            if (knijppijlBouwobject != null)
            {
                for (int i = 0; i < knijppijlBouwobject.Verwijzers.Count; i++)
                {
                    DhReferentie referentie = knijppijlBouwobject.Verwijzers[i];
                    DhBouwObject bouwobject = DienstenBasis.Model[referentie.ObjectId] as DhBouwObject;
                    // The pinch-filter test here checks the runtime type DhKnijpFilter instead of
                    // comparing ObjectType.
                    if (!(bouwobject is DhKnijpFilter) || inclusiefKnijpfilters)
                    {
                        if (!bouwobject.IsFilter || inclusiefFilters)
                        {
                            BouwObject dhbo = BouwObject.MaakOfZoek(bouwobject);
                            bouwObjectListNaarDeelObject.Add(dhbo);
                        }
                    }
                }
            }
            return bouwObjectListNaarDeelObject;
        }

        internal static BouwObject KopieerGoudenGidsBouwObject(BouwObject bestaandBouwObject)
        {
            // Only objects with status 94 (GoudenGids) can be copied; anything else gives null.
            if (bestaandBouwObject.Populariteit != 94)
            {
                return null;
            }

            // The copy has the same type, is not a filter and gets popularity 94 again.
            BouwObject nieuwBouwObject = BouwObjectDiensten.MaakNieuwBouwObject(bestaandBouwObject.BouwObjectType, false, 94 /*GG*/);
            Dictionary<DeelObjectType, List<DeelObject>> temp = new Dictionary<DeelObjectType, List<DeelObject>>();
            foreach (DeelObjectType dot in bestaandBouwObject.DeelObjecten.Keys)
            {
                // Each list is copied so linking the new object cannot change the source object's
                // lists.
                temp[dot] = new List<DeelObject>(bestaandBouwObject.DeelObjecten[dot]);
            }
            // Links the copy to the same sub-objects as the source, using the copied lists.
            KoppelDeelObjectenLijst(nieuwBouwObject, temp);
            nieuwBouwObject.TaalRegel = bestaandBouwObject.TaalRegel;
            // The language rule is copied first, and HerberekenNaam then runs on the copy.
            nieuwBouwObject.HerberekenNaam();
            // Assumes the source has at least one company; the first one is linked to the copy.
            OpbouwDiensten.KoppelBedrijf(GeefBedrijven(bestaandBouwObject)[0], nieuwBouwObject, KoppelEnum.KoppelAan, false);
            return nieuwBouwObject;
        }
    }
}
