/*
 * Represents a DhBouwObject as an AlgemeenObject with a BouwObjectType and, per deel object type,
 * a list of DeelObjecten. MaakOfZoek and MaakNieuw both build through MaakIntern, which registers
 * the object in HuidigModel.BouwObjectDictionary. MaakOfZoek then loads the deel objects, while
 * MaakNieuw gives each type an empty list. MaakVoorDesign makes a bare object with no backing
 * DhBouwObject, type or Items. Item lookups cascade through own items, kenmerken, groepskenmerken
 * and the deel objects of the eigenschap's own type, finally falling back to the ItemEigenschap
 * itself. The knijpfilter members resolve the object a filter refers to.
 */
using System;
using System.Collections.Generic;

using LorsaLin;
using DhObject;
using System.Collections.Concurrent;
using System.Windows.Threading;
using JalviRix.ObjectenLaag;
using JalviRix.ViewModel.Events;

namespace JalviRix.BouwModel
{
    public class BouwObject : AlgemeenObject
    {
        // Statusvelden van een bouwobject.  Altijd zinnig toegekend 
        public enum BouwObjectStatus
        {
            Onbekend,
            Rommel,
            Nieuw,
            TeVerwijderen,
            GoudenGids,
            SubBouwObjectZonderCad,
            SubBouwObjectMetCad,
            UitProduktie,
            Filter,
            Normaal,
            Sjabloon,
        }

        // een bouwobject heeft altijd een onderliggend dhDbBouwObject 
        // Sowieso heeft een bouwobject een type 
        protected BouwObject(bool createDictionary)
            : base(createDictionary)
        { }

        /// <summary>
        /// Het BouwObjectType waarvan deze het object is.
        /// </summary>
        // BouwObjectType (TypeObject)
        public BouwObjectType BouwObjectType { get; protected set; }

        /// <summary>
        /// Dereferences BouwObjectType, so this needs a typed object and not a MaakVoorDesign
        /// instance.
        /// </summary>
        public DeelObjectType KenmerkDeelObjectType
        {
            get
            {
                return BouwObjectType.KenmerkType;
            }
        }

        /// <summary>
        /// Unieke guid voor het BouwObject.
        /// </summary>
        public Guid Guid { get; set; }
        // uniek guid

        /// <summary>
        /// voorlopig staat hier, dat ie ververst moet worden als je daarom vraagt.
        /// </summary>
        public override void Ververs()
        {
            base.Ververs();
        }

        /// <summary>
        /// Het bouwobject dat toebehoord bij het gegeven dhBouwObject.
        /// </summary>
        private static BouwObject MaakIntern(DhBouwObject dhBouwObject)
        {
            var bouwObject = new BouwObject(true) { DhBouwObject = dhBouwObject };
            // Registered in the model cache before the type and items are set, so a lookup of the
            // same DhBouwObject made afterwards, including while deel objects load, finds this
            // instance instead of creating a second one.
            BouwModel.HuidigModel.BouwObjectDictionary[dhBouwObject] = bouwObject;
            bouwObject.BouwObjectType = BouwObjectType.Geef(dhBouwObject.KlasseId);
            bouwObject.Guid = dhBouwObject.ObjectId;
            // Runs last, after the type and Guid are in place.
            ItemDiensten.ZetItems(bouwObject, false);

            return bouwObject;
        }

        public static BouwObject MaakVoorDesign(string naam)
        {
            // No Items dictionary and no DhDbObject, so the Naam assignment takes the local-only
            // branch.
            var bouwObject = new BouwObject(false);
            bouwObject.Naam = naam;

            return bouwObject;
        }


        public static BouwObject MaakOfZoek(DhBouwObject dhBouwObject)
        {
            BouwObject bouwObject = null;

            // A cache hit returns the existing object as is; its deel objects are not reloaded.
            if (!BouwModel.HuidigModel.BouwObjectDictionary.TryGetValue(dhBouwObject, out bouwObject))
            {
                bouwObject = MaakIntern(dhBouwObject);
                // Loading happens after MaakIntern has registered the object in the cache.
                bouwObject.DeelObjecten = bouwObject.LaadDeelObjecten();
            }

            return bouwObject;
        }

        public Dictionary<DeelObjectType, List<DeelObject>> MaakLegeDeelObjectenDictionary()
        {
            var deelobjecten = new Dictionary<DeelObjectType, List<DeelObject>>();
            // One empty list per deel object type, so indexing DeelObjecten with any of these
            // types succeeds.
            foreach (var deelObjectType in BouwObjectType.DeelObjectTypen)
            {
                deelobjecten[deelObjectType] = new List<DeelObject>();
            }
            return deelobjecten;
        }

        // nieuwe instantie van een bouwdataobject

        public static BouwObject MaakNieuw(DhBouwObject dhBouwObject)
        {
            var bouwObject = MaakIntern(dhBouwObject);
            // A new object starts with empty lists instead of reading deel objects from storage.
            bouwObject.DeelObjecten = bouwObject.MaakLegeDeelObjectenDictionary();

            return bouwObject;
        }

        /// <summary>
        /// Dictionary van alle DeelObjectTypen data aanhangend aan het object.
        /// </summary>
        public Dictionary<DeelObjectType, List<DeelObject>> DeelObjecten { get; protected set; }

        /// <summary>
        /// De kenmerken van het bouwobject, kan een lege lijst zijn.
        /// </summary>
        public List<DeelObject> Kenmerken
        {
            get 
            {
                DeelObjectType dot = BouwObjectType.KenmerkType;
                // Throws KeyNotFoundException when KenmerkType is not among the type's
                // DeelObjectTypen, because DeelObjecten holds only those keys.
                return DeelObjecten[dot];
            }
        }

        /// <summary>
        /// De groepskenmerken van het bouwobject, kan een lege lijst zijn.
        /// </summary>
        public List<DeelObject> GroepsKenmerken
        {
            get 
            {
                DeelObjectType dot = BouwObjectType.GroepsKenmerkType;
                return DeelObjecten[dot];
            }
        }


        public bool IsCompleet { get; private set; }

        public void ZetKenmerken(List<DeelObject> kenmerken)
        {
            // Replaces the whole list; callers keep the list reference they pass in.
            DeelObjecten[BouwObjectType.KenmerkType] = kenmerken;
        }

        public bool HeeftKenmerken
        {
            get
            {

                if (BouwObjectType.KenmerkType == null)
                {
                    return false;
                }
                if (!DeelObjecten.ContainsKey(BouwObjectType.KenmerkType))
                {
                    return false;
                }

                // An empty list still counts as having kenmerken; only a missing or null list
                // gives false.
                return DeelObjecten[BouwObjectType.KenmerkType] != null;
            }
        }

        /// <summary>
        /// Combines the item of one eigenschap across all deel objects of a type. For example, with
        /// three deel objects of which two match, the result is an ItemVerzameling holding both;
        /// with one match it is that item; with none it is null.
        /// </summary>
        private Item GeefDOTEigenItems(ItemEigenschap itemEigenschap, DeelObjectType dot, Func<Item, bool> filter)
        {
            var dotdata = DeelObjecten[dot];
#pragma warning disable HAA0304 // Creation of new reference boxed or on the stack.
            // With a single deel object the result comes straight from it, without building a
            // collection.
            if (dotdata.Count == 1)
#pragma warning restore HAA0304 // Creation of new reference boxed or on the stack.
            {
                return dotdata[0].GeefItemGefilterd(itemEigenschap, filter);
            }
#pragma warning disable HAA0304 // Creation of new reference boxed or on the stack.
            if (dotdata.Count == 0)
#pragma warning restore HAA0304 // Creation of new reference boxed or on the stack.
            {
                return null;
            }
            ItemVerzameling ivz = null;
            foreach (var ddTeller in dotdata)
            {
                var it = ddTeller.GeefItemGefilterd(itemEigenschap, filter);
                if (it != null)
                {
                    if (ivz == null)
                    {
                        // The first match seeds the collection and later matches are appended.
                        ivz = ItemVerzameling.MaakItemVerzameling(it);
                    }
                    else
                    {
                        ivz.ItemVerzamelingItems.Add(it);
                    }
                }
            }

#pragma warning disable HAA0304 // Creation of new reference boxed or on the stack.
            if (ivz != null && ivz.ItemVerzamelingItems.Count == 1)
#pragma warning restore HAA0304 // Creation of new reference boxed or on the stack.
            {
                // A single match is unwrapped, so callers get the plain item rather than a
                // one-element collection.
                return ivz.ItemVerzamelingItems[0];
            }
            return ivz;
        }

        /// <summary>
        /// Looks in order at the object's own items, the kenmerk lists, the groepskenmerk lists and
        /// the lists of the eigenschap's own DeelObjectType, returning the first hit that passes
        /// the filter.
        /// </summary>
        public Item GeefVoorAlleKenmerkenItem(ItemEigenschap itemEigenschap, Func<Item, bool> filter)
        {
            Item item;
            item = GeefItemGefilterd(itemEigenschap, filter);
            if (item != null)
            {
                return item;
            }
            if (BouwObjectType.KenmerkType!= null)
            {
                item = GeefDOTEigenItems(itemEigenschap, BouwObjectType.KenmerkType, filter);
                if (item != null)
                {
                    return item;
                }
            }
            if (BouwObjectType.GroepsKenmerkType!= null)
            {
                item = GeefDOTEigenItems(itemEigenschap, BouwObjectType.GroepsKenmerkType, filter);
                if (item != null)
                {
                    return item;
                }
            }

            item = GeefDOTEigenItems(itemEigenschap, itemEigenschap.DeelObjectType, filter);
            if (item != null)
            {
                return item;
            }

            // The final fallback returns the ItemEigenschap itself, unfiltered, so this method
            // never returns null.
            return itemEigenschap;
        }

        /// <summary>
        /// Uses the given kenmerk instead of searching all kenmerk lists; apart from that the order
        /// matches GeefVoorAlleKenmerkenItem, except at the end.
        /// </summary>
        public Item GeefKenmerkItem(Kenmerk kenmerk, ItemEigenschap itemEigenschap, Func<Item, bool> eigenFilter)
        {
            Item item;
            item = GeefItemGefilterd(itemEigenschap, eigenFilter);
            if (item != null)
            {
                return item;
            }
#pragma warning disable HAA0302 // Display or dynamic class creation for lambda or anonymous method.
            item = kenmerk.GeefItemGefilterd(itemEigenschap, eigenFilter);
#pragma warning restore HAA0302 // Display or dynamic class creation for lambda or anonymous method.
            if (item != null)
            {
                return item;
            }
#pragma warning disable HAA0302 // Display or dynamic class creation for lambda or anonymous method.
            if (BouwObjectType.GroepsKenmerkType != null)
            {
                item = GeefDOTEigenItems(itemEigenschap, BouwObjectType.GroepsKenmerkType, eigenFilter);
                if (item != null)
                {
                    return item;
                }
            }
            item = GeefDOTEigenItems(itemEigenschap, itemEigenschap.DeelObjectType, eigenFilter);
            if (item != null)
            {
                return item;
            }
#pragma warning restore HAA0302 // Display or dynamic class creation for lambda or anonymous method.
            // Here the filter also decides the fallback: if it rejects the ItemEigenschap the
            // result is null.
            if (eigenFilter((Item)itemEigenschap))
            {
                return itemEigenschap;
            }
            return null;
        }

        /// <summary>
        /// Same cascade for a groepskenmerk: own items, the given groepskenmerk, the deel objects
        /// of the eigenschap's type, then the filtered ItemEigenschap.
        /// </summary>
        public Item GeefGroepsKenmerkItem(GroepsKenmerk groepsKenmerk, ItemEigenschap itemEigenschap, Func<Item, bool> eigenFilter)
        {
            Item item;
            item = GeefItemGefilterd(itemEigenschap, eigenFilter);
            if (item != null)
            {
                return item;
            }
#pragma warning disable HAA0302 // Display or dynamic class creation for lambda or anonymous method.
            item = groepsKenmerk.GeefItemGefilterd(itemEigenschap, eigenFilter);
#pragma warning restore HAA0302 // Display or dynamic class creation for lambda or anonymous method.
            if (item != null)
            {
                return item;
            }
#pragma warning disable HAA0302 // Display or dynamic class creation for lambda or anonymous method.
            item = GeefDOTEigenItems(itemEigenschap, itemEigenschap.DeelObjectType, eigenFilter);
            if (item != null)
            {
                return item;
            }
#pragma warning restore HAA0302 // Display or dynamic class creation for lambda or anonymous method.
                    if (eigenFilter((Item)itemEigenschap))
                    {
                        return itemEigenschap;
                    }
            return null;
        }
        protected Dictionary<DeelObjectType, List<DeelObject>> LaadDeelObjecten()
        {
            var deelobjecten = new Dictionary<DeelObjectType, List<DeelObject>>();
            foreach (var objType in BouwObjectType.DeelObjectTypen)
            {
                // Each DeelObjectType in the type's list gets an entry holding whatever
                // BouwObjectDiensten.GeefDeelObjecten returns for this object.
                var dotData = BouwObjectDiensten.GeefDeelObjecten(null, this, objType, true);
                deelobjecten[objType] = dotData;
            }
            return deelobjecten;

        }



        private string TypeNaam { get { return BouwObjectType.Naam; } }

        public DhBouwObject DhBouwObject
        {
            get
            {
                // The as-cast gives null when DhDbObject holds some other kind of DhDbObject.
                return DhDbObject as DhBouwObject;
            }
            protected set
            {
                DhDbObject = value;
            }
        }

        internal bool IsKnijpFilter
        {
            get
            {
                return DhBouwObject != null && DhBouwObject is DhKnijpFilter;
            }
        }

        internal Guid KnijpfilterGeknepenBouwObjectGuid
        {
            get
            {
                // Guid.Empty for anything that is not a DhKnijpFilter.
                return IsKnijpFilter ? (((DhKnijpFilter)DhBouwObject).GeknepenBouwObjectId) : Guid.Empty;
            }
        }

        internal BouwObject KnijpfilterObject
        {
            get
            {
                var knijpfilterGeknepenBouwObjectGuid = KnijpfilterGeknepenBouwObjectGuid;
                // Resolves the referenced Guid through the DhBouwObject's Model and goes through
                // MaakOfZoek, so an already cached BouwObject is reused.
                return MaakOfZoek(DhBouwObject.Model[knijpfilterGeknepenBouwObjectGuid] as DhBouwObject);
            }
        }

        internal bool HeeftGroepsKenmerkWaarde(ItemEigenschap eigenschap)
        {
            // Types without a groepskenmerk type have no group values at all.
            if (BouwObjectType.GroepsKenmerkType == null)
            {
                return false;
            }
            foreach (var ddTeller in GroepsKenmerken)
            {
                // Assumes each entry in the groepskenmerk list is a GroepsKenmerk; the cast throws
                // otherwise.
                var groeps = (GroepsKenmerk)ddTeller;
                var it = groeps.GeefItem(eigenschap);
                if (it != null)
                {
                    // True only when the item has its own method or its own value, not when it
                    // exists merely as a placeholder.
                    if (it.DhItem.HeeftEigenMethode || it.DhItem.HeeftEigenWaarde)
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
