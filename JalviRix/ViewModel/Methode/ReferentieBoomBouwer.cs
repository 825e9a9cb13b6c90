/*
 * Builds the tree of reference choices for a value provider: a root node whose children are the
 * relative object paths reachable from the provider's shadow object, the children of any later
 * node, and the items that can be picked under a node. MaakRootReferentieLijst gets the object
 * candidates from DhRelatieveReferentie, names each one and drops surface (Vlak) entries the
 * context does not allow. LaadKinderen and LaadItems are called later for one node and read its
 * path through GeefRelatieveReferentie. GeefEigenschappenInContext supplies the context's
 * properties, which both the root's surface filter and LaadItems use.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalviRix.ObjectenLaag;
using JalviRix.BouwModel;
using DhObject;
using DorviNo;
using JalviRix.ViewModel.Items.WaardeProvider;
namespace JalviRix.ViewModel.Methode
{
    public class ReferentieBoomBouwer
    {
        /// <summary>
        /// Collects the properties of the context object. A BouwObject gives its approved
        /// properties from BouwObjectDiensten. Any other context is cast to DeelObject, and the
        /// result joins the item keys of every non-kenmerk part type of the same building object
        /// type. Duplicates are skipped, so each property appears once, in the order first seen.
        /// </summary>
        private static List<ItemEigenschap>  GeefEigenschappenInContext(AlgemeenObject objectContext)
        {
            List<ItemEigenschap> eigenschappen = null;

            BouwObject bouwObject = objectContext as BouwObject;
            if (bouwObject != null)
            {
                eigenschappen = BouwObjectDiensten.GeefGefiatteerdeEigenschappen(bouwObject);
            }
            else
            {
                // Deelobject
                DeelObject deelObject = objectContext as DeelObject;
                eigenschappen = new List<ItemEigenschap>();
                foreach( DeelObjectType deeltype in deelObject.DeelObjectType.BouwObjectType.DeelObjectTypen )
                {
                    if (!deeltype.IsKenmerk)
                    {
                        IEnumerable<ItemEigenschap> proppen = null;
                        // For the context's own part type the keys come from the instance's Items,
                        // so properties actually present on this object count. Other part types
                        // add the keys of their type-level item container.
                        if (deeltype == deelObject.DeelObjectType)
                        {
                           proppen = deelObject.Items.Keys;
                        }
                        else 
                        {
                            proppen = deeltype.ItemContainer.Items.Keys;
                        }
                        foreach (ItemEigenschap prop in proppen)
                        {
                            if (!eigenschappen.Contains(prop))
                            {
                                eigenschappen.Add(prop);
                            }
                        }
                    }
                }
                return eigenschappen;
            }
            return eigenschappen;
        }

        /// <summary>
        /// Maakt het root object aan en vult deze met kinderen
        /// </summary>
        /// <returns></returns>
        public static ReferentieObjectViewModel MaakRootReferentieLijst( WaardeProvider provider)
        {
            // Kept as a HashSet because the surface filter below only tests membership.
            HashSet<ItemEigenschap> eigenschappen = new HashSet<ItemEigenschap>(ReferentieBoomBouwer.GeefEigenschappenInContext(provider.GeefObjectContext()));
            // Maak het root object aan
            ReferentieObjectViewModel root = new ReferentieObjectViewModel();

            // Nu alle objecten die hetzelfde niveau hebben als het huidige object
            DhRelatieveReferentie zoekPad = new DhRelatieveReferentie();
            AlgemeenObject model = provider.GeefSchaduwObject();
            DhModel dhModel = model.DhDbObject.Model;
            // Als het een ontwerp model is, neem dan het bronmodel!!
            if (dhModel.BronModel != null)
                dhModel = dhModel.BronModel; 
            DhDbObject dhDbObject = model.DhDbObject;
            // Candidates are searched in the chosen model, relative to the shadow object's
            // database object.
            DhReferentieLijst objecten = zoekPad.GeefObjectKandidaten(dhModel, dhDbObject);
            // nu naam invullen van alle objecten in de lijst
            for (int cc = 0; cc < objecten.Count; cc++)
            {
                DhRelatieveReferentie pad = objecten[cc] as DhRelatieveReferentie;
                String naam = "";
                // helemaal eerste item, heet huidige item
                if ( (pad.ObjectPad == null) || (pad.ObjectPad.Count == 0) )
                {
                    // eerste item, lege pad
                    naam = "Huidig object";
                }
                else
                {
                    // Joins the object names along the path, so a path whose steps name A and B
                    // becomes "A->B".
                    foreach (DhRelatieReferentie p in pad.ObjectPad)
                    {
                        if (naam.Length > 0)
                        {
                            naam += "->";
                        }
                        naam += p.GeefObjectNaam(dhModel);
                    }

                    // Only paths whose first step is a DhBOTReferentie to a type of class Vlak are
                    // filtered; all other paths are always kept.
                    DhBOTReferentie botR = pad.ObjectPad[0] as DhBOTReferentie;
                    if (botR != null)
                    {
                        DhDbObjectType ot = AldeRenDictionary.ObjectTypeOpDeelItemGuid(botR.ObjectId);
                        if ((ot != null) && (ot.DbKlasseType == DhDbKlasseType.Vlak))
                        {
                            // vlakken alleen toevoegen als deze gevonden worden in de lijst
                            // of als de objectcontext anders is
                            ItemEigenschap vlakProp = ItemEigenschap.GeefEigenschapItem(botR.ItemId);
                            bool isvlak = eigenschappen.Contains(vlakProp);
                            // is het een vlak en is de context anders (ander deelobjecttype)
                            DeelObject context = provider.GeefObjectContext() as DeelObject;
                            // When the context is a BouwObject, the cast gives null and only
                            // membership in the context properties decides. A DeelObject context
                            // also keeps a surface whose property belongs to another part type.
                            if ((!isvlak) && (context != null) && (vlakProp.DeelObjectType != context.DeelObjectType))
                                isvlak = true;
                            if (!isvlak)
                                continue;
                        }
                    }
                }
                // Each kept candidate becomes a child with root as its parent, named by the string
                // built above.
                ReferentieObjectViewModel obj = new ReferentieObjectViewModel(provider, Referentie.Maak(objecten[cc] as DhRelatieveReferentie), root);
                obj.Naam = naam;
                root.Kinderen.Add(obj);
            }
            // Sorts by name, but leaves the first two entries in place.
            SorteerKinderen(root.Kinderen);
            return root;
        }

        /// <summary>
        /// Sorts the collection by Naam, leaving its first two entries at the front. For example
        /// [Huidig object, Y, C, A] becomes [Huidig object, Y, A, C]. With exactly two entries both
        /// are removed and added back in the same order. The sort uses string.CompareTo, so the
        /// order depends on the current culture.
        /// </summary>
        private static void SorteerKinderen(ObservableCollectionEx<ReferentieObjectViewModel> observableCollectionEx)
        {
            if (observableCollectionEx.Count < 2)
                // must be at least 2 items, huidige object en omhoog schuiven
                return;

            // bewaar eerste 2 items
            ReferentieObjectViewModel ro_first = observableCollectionEx.ElementAt(0);
            ReferentieObjectViewModel ro_second = observableCollectionEx.ElementAt(1);
            observableCollectionEx.RemoveAt(0);
            observableCollectionEx.RemoveAt(0);

            List<ReferentieObjectViewModel> ro_lijst = new List<ReferentieObjectViewModel>(observableCollectionEx);
            ro_lijst.Sort((a, b) => a.Naam.CompareTo(b.Naam));
            observableCollectionEx.Clear();
            // terugzetten de eerste 2
            observableCollectionEx.Add(ro_first);
            observableCollectionEx.Add(ro_second);
            foreach (ReferentieObjectViewModel r in ro_lijst)
            {
                observableCollectionEx.Add(r);
            }
           


        }

        /// <summary>
        /// Initialiseert alle kinderen van een object
        /// </summary>
        /// <param name="provider"></param>
        /// <param name="parent"></param>
        public static List<ReferentieObjectViewModel> LaadKinderen(WaardeProvider provider, ReferentieObjectViewModel parent)
        {
            // Builds a node's children on demand. A parent whose path length is 0, such as the
            // current-object entry, gets no children.
            List<ReferentieObjectViewModel> kinderen = new List<ReferentieObjectViewModel>();
            Referentie pad = parent.GeefRelatieveReferentie();
            if (pad.PadLengte > 0)
            {
                List<Referentie> objecten = MethodeDiensten.GeefReferenties(pad,provider );
                for (int cc = 0; cc < objecten.Count; cc++)
                {
                    Referentie r = objecten[cc];
                    String naam = "";
                    if (r.HeeftObjectPad)
                    {
                        // StartPadGelijk gives the index where this reference goes past the
                        // parent's path. Only the names from there on are joined, so a child shows
                        // only its own extra steps.
                        int start_i = r.StartPadGelijk(pad);
                        foreach (String str in r.GeefPadNamen(start_i))
                        {
                            if (naam.Length > 0)
                            {
                                naam += "->";
                            }
                            naam += str;
                        }
                        // References with no object path, or whose joined name is empty, are left
                        // out. Unlike the root's children, these are not sorted.
                        if (naam != "")
                        {
                            ReferentieObjectViewModel obj = new ReferentieObjectViewModel(provider , r, parent);
                            obj.Naam = naam;
                            kinderen.Add(obj);
                        }
                    }
                }
            }
            return kinderen;
        }
        /// <summary>
        /// Returns a list holding only the special "object" item with an empty Guid.
        /// </summary>
        internal static List<ReferentieItemViewModel> LaadItemsLeeg(WaardeProvider m_Provider, ReferentieObjectViewModel parent)
        {
            List<ReferentieItemViewModel> lijst = new List<ReferentieItemViewModel>();
            ReferentieItemViewModel item = ReferentieItemViewModel.MaakSpeciaalItem( parent, "object",Guid.Empty);
            lijst.Insert(0, item);
            return lijst;
        }

        /// <summary>
        /// Lists the items selectable under a node, taken from MethodeDiensten.GeefItemKandidaten
        /// for the node's path and the shadow object.
        /// </summary>
        public static List<ReferentieItemViewModel> LaadItems( WaardeProvider provider, ReferentieObjectViewModel parent)
        {
            Referentie m_Model = parent.GeefRelatieveReferentie();
            List<ReferentieItemViewModel> lijst = new List<ReferentieItemViewModel>();
            // nu alle items op het verschillende niveau kopiren
            List<Item> items = MethodeDiensten.GeefItemKandidaten(m_Model, provider.GeefSchaduwObject());
            // filteren op geselecteerd object
            List<ItemEigenschap> eigenschappenContext = null;
            // Only a node without an object path (the current object) is restricted to the context
            // properties. Under any other node every item is shown.
            if (!m_Model.HeeftObjectPad)
            {
                // beperk items tot objectcontext eigenschappen
                eigenschappenContext = ReferentieBoomBouwer.GeefEigenschappenInContext(provider.GeefObjectContext());
            }
            foreach (Item item in items)
            {
                bool bijParentObject = true;
                // Items outside the context properties stay in the list but are created with Tonen
                // false, so they are hidden rather than removed.
                if (eigenschappenContext != null && !eigenschappenContext.Contains(item.Eigenschap))
                    bijParentObject = false;


                String itemNaam = item.Naam;
                // The label in parentheses is taken from the type of the item's database object. A
                // part type is resolved to its building object type, so its AfbeeldNaam is shown.
                AlgemeenObjectType ot = BouwObjectType.ZoekTypeViaKlasse(item.DhItem.DbObject.Klasse);
                if (ot is DeelObjectType)
                {
                    ot = (ot as DeelObjectType).BouwObjectType;
                }
                ReferentieItemViewModel item_vm = ReferentieItemViewModel.Maak(parent, item, itemNaam, ot.DhObjectType.AfbeeldNaam, bijParentObject);
                lijst.Add(item_vm);
            }
            // Sorts by Naam through CompareTo. The special "object" item is inserted after the
            // sort, so it always comes first.
            lijst.Sort();
            ReferentieItemViewModel speciaalItem = ReferentieItemViewModel.MaakSpeciaalItem(parent, "object", Guid.Empty);
            lijst.Insert(0, speciaalItem);
            return lijst ;
        }

    }
}
