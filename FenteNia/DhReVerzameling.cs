/*
 * Wraps one collection object of several unrelated kinds (geometry with sections, geometry
 * elements, model definitions, specification lines, database object lists, ranges, range value
 * lists, external reference lists or any IList) behind one set of operations: count, index,
 * search, add, insert, remove and copy. Each public member tests the wrapped object's runtime type
 * in a fixed order and forwards to that type's own API, converting index schemes on the way.
 * Geometry is addressed from 0, where 0 and 1 are fixed models and sections follow; every other
 * kind is addressed from 1. Model definitions can also be read through a list snapshot built on
 * request by MaakLijstIndienNodig; Add, Insert and RemoveRange keep that snapshot in step once it
 * exists.
 */
namespace FenteNia
{
    using System.Runtime.InteropServices;

    /// <summary>
    /// Exposed without a generated class interface, so COM clients reach it only through interfaces
    /// it implements. Callers see indices through StartIndex and EindIndex instead of computing
    /// them, because the lowest valid index depends on the wrapped kind.
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    public class DhReVerzameling : LorsaLin.DhBasisObject
    {
        /// <summary>
        /// The wrapped collection; every member branches on its runtime type. When it is null every
        /// type test fails, so Count, the indexers, Add and RemoveRange end in their "unknown
        /// collection" exception.
        /// </summary>
        private object mVerzameling;
        /// <summary>
        /// Snapshot of the model definitions in enumeration order, null until MaakLijstIndienNodig
        /// runs. While null, lookups walk the collection with GetFirst/GetNext; once set, lookups
        /// index it directly and mutating methods must update it too.
        /// </summary>
        private System.Collections.Generic.List<DhGeometrie.IDhGeModelDefinitie> mModelDefinitieLijst;
        /// <summary>
        /// Lookup names for the two fixed geometry models, compared case-insensitively by the
        /// string indexer and IndexOf. "3DModel" and "Model2D5" both resolve to Model2D5 (index 1);
        /// "Model3D" resolves to Model3D (index 0).
        /// </summary>
        private const string m3DModelNaam = "3DModel";
        private const string mModel3DNaam = "Model3D";
        private const string mModel2D5Naam = "Model2D5";
        /// <summary>
        /// Creates a wrapper with no collection; members that need one throw until a collection is
        /// wrapped.
        /// </summary>
        public DhReVerzameling() : base()
        {
            this.mVerzameling = null;
        }
        /// <summary>
        /// Starts with no wrapped collection; the passed wrapper's collection is not taken over.
        /// </summary>
        public DhReVerzameling(DhReVerzameling Object) : base()
        {
            this.mVerzameling = null;
        }
        /// <summary>
        /// Wraps the given object by reference, so changes made through this wrapper show up in the
        /// caller's collection.
        /// </summary>
        public DhReVerzameling(object Verzameling) : base()
        {
            this.mVerzameling = Verzameling;
            // For a geometry element collection, VerwijderAfhankelijkeElementen is called on the
            // caller's own collection at wrap time, so wrapping already changes it before any
            // other call.
            if ((this.mVerzameling is DhGeometrie.DhGeElementen))
            {
                (this.mVerzameling as DhGeometrie.DhGeElementen).VerwijderAfhankelijkeElementen();
            }
        }
        /// <summary>
        /// Number of addressable items, in the same units the int indexer uses. An object of an
        /// unlisted type, or no object at all, raises a DhException rather than returning 0.
        /// </summary>
        public int Count
        {
            get
            {
                // The specific types are tested before the IList fallback so that any of them that
                // also implements IList is handled by its own branch; keep new types above that
                // fallback.
                if ((this.mVerzameling is DhGeometrie.DhGeGeometrie))
                {
                    // Two fixed entries, Model3D and Model2D5, come before the sections. Example:
                    // 3 sections give Count 5, addressed as indices 0 to 4.
                    return (this.mVerzameling as DhGeometrie.DhGeGeometrie).Snedes.Count + 2;
                }
                else if ((this.mVerzameling is DhGeometrie.DhGeElementen))
                {
                    return (this.mVerzameling as DhGeometrie.DhGeElementen).Count;
                }
                else if ((this.mVerzameling is DhGeometrie.DhGeModelDefinities))
                {
                    return (this.mVerzameling as DhGeometrie.DhGeModelDefinities).Count;
                }
                else if ((this.mVerzameling is BelroRia.DhBestekRegels))
                {
                    return (this.mVerzameling as BelroRia.DhBestekRegels).Count;
                }
                else if ((this.mVerzameling is DhObject.DhDbObjectenLijst))
                {
                    return (this.mVerzameling as DhObject.DhDbObjectenLijst).Count;
                }
                else if ((this.mVerzameling is LorsaLin.DhBereik))
                {
                    return (this.mVerzameling as LorsaLin.DhBereik).Count;
                }
                else if ((this.mVerzameling is LorsaLin.DhBereikLijst))
                {
                    return (this.mVerzameling as LorsaLin.DhBereikLijst).Waarden.Count;
                }
                else if ((this.mVerzameling is DhObject.DhExterneReferentieLijst))
                {
                    return (this.mVerzameling as DhObject.DhExterneReferentieLijst).Count;
                }
                else if ((this.mVerzameling is System.Collections.IList))
                {
                    return (this.mVerzameling as System.Collections.IList).Count;
                }
                else
                {
                    throw new LorsaLin.DhException("Onbekende verzamelingsklasse");
                }
            }
        }
        /// <summary>
        /// Lowest valid index: 0 for geometry, whose fixed models occupy 0 and 1, and 1 for every
        /// other kind.
        /// </summary>
        public int StartIndex
        {
            get
            {
                if ((this.mVerzameling is DhGeometrie.DhGeGeometrie))
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
            }
        }
        /// <summary>
        /// Highest valid index, so a loop from StartIndex to EindIndex inclusive visits every item.
        /// Geometry with 3 sections: Count 5, EindIndex 4. A list of 3 items: EindIndex 3.
        /// </summary>
        public int EindIndex
        {
            get
            {
                if ((this.mVerzameling is DhGeometrie.DhGeGeometrie))
                {
                    return (this.Count - 1);
                }
                else
                {
                    return this.Count;
                }
            }
        }
        /// <summary>
        /// Only forwards to the base comparison; the wrapped collection takes no part in equality.
        /// </summary>
        public override bool Equals(LorsaLin.IDhBasisObject obj)
        {
            return base.Equals(obj);
        }
        /// <summary>
        /// Returns a copy of the wrapped collection itself, not a new wrapper, using the
        /// collection's own Copy where it has one. For the two IList branches it builds an
        /// ArrayList and copies each element. An unrecognised type throws.
        /// </summary>
        public object Copy()
        {
            if ((this.mVerzameling is DhGeometrie.DhGeGeometrie))
            {
                return (this.mVerzameling as DhGeometrie.DhGeGeometrie).Copy();
            }
            else if ((this.mVerzameling is DhGeometrie.DhGeElementen))
            {
                // The copy's elements get the original collection as Parent, not the copy, so they
                // still point at the source collection.
                DhGeometrie.DhGeElementen Collectie = (this.mVerzameling as DhGeometrie.DhGeElementen);
                DhGeometrie.DhGeElementen Copy = Collectie.Copy() as DhGeometrie.DhGeElementen;
                for (int i = 0; (i < Copy.Count); i++)
                {
                    Copy[i].Parent = Collectie;
                }
                return Copy;
            }
            else if ((this.mVerzameling is DhGeometrie.DhGeModelDefinities))
            {
                // The copied definitions collection takes over the Parent of the original, so it
                // hangs under the same owner.
                DhGeometrie.DhGeModelDefinities Collectie = (this.mVerzameling as DhGeometrie.DhGeModelDefinities);
                DhGeometrie.DhGeModelDefinities Copy = Collectie.Copy() as DhGeometrie.DhGeModelDefinities;
                Copy.Parent = Collectie.Parent;
                return Copy;
            }
            else if ((this.mVerzameling is BelroRia.DhBestekRegels))
            {
                return (this.mVerzameling as BelroRia.DhBestekRegels).Copy();
            }
            else if ((this.mVerzameling is DhObject.DhDbObjectenLijst))
            {
                return (this.mVerzameling as DhObject.DhDbObjectenLijst).Copy();
            }
            else if ((this.mVerzameling is LorsaLin.DhBereik))
            {
                return (this.mVerzameling as LorsaLin.DhBereik).Copy();
            }
            else if ((this.mVerzameling is LorsaLin.DhBereikLijst))
            {
                return (this.mVerzameling as LorsaLin.DhBereikLijst).Copy();
            }
            else if ((this.mVerzameling is DhObject.DhExterneReferentieLijst))
            {
                return (this.mVerzameling as DhObject.DhExterneReferentieLijst).Copy();
            }
            else if ((this.mVerzameling is LorsaLin.DhBasisObjecten))
            {
                return (this.mVerzameling as LorsaLin.DhBasisObjecten).Copy();
            }
            else if ((this.mVerzameling is System.Collections.ArrayList))
            {
                // An ArrayList is matched before the general IList, though both branches build the
                // same kind of result.
                System.Collections.ArrayList Collectie = (this.mVerzameling as System.Collections.ArrayList);
                System.Collections.ArrayList Copy = new System.Collections.ArrayList(Collectie.Count);
                // Elements that are geometry objects or basic objects are copied through their own
                // Copy; any other element, such as a string or a number, is put into the new list
                // as the same reference.
                for (int i = 0; (i < this.Count); i++)
                {
                    object element = Collectie[i];
                    // DhGeObject is tested before DhBasisObject, so for an element that is both,
                    // the geometry Copy is used.
                    if ((element is DhGeometrie.DhGeObject))
                    {
                        element = (element as DhGeometrie.DhGeObject).Copy();
                    }
                    else if ((element is LorsaLin.DhBasisObject))
                    {
                        element = (element as LorsaLin.DhBasisObject).Copy();
                    }
                    Copy.Add(element);
                }
                return Copy;
            }
            else if ((this.mVerzameling is System.Collections.IList))
            {
                // Any other IList is copied into a new ArrayList, so the result need not have the
                // source's list type.
                System.Collections.IList Collectie = (this.mVerzameling as System.Collections.IList);
                System.Collections.ArrayList Copy = new System.Collections.ArrayList(Collectie.Count);
                for (int i = 0; (i < this.Count); i++)
                {
                    object element = Collectie[i];
                    if ((element is DhGeometrie.DhGeObject))
                    {
                        element = (element as DhGeometrie.DhGeObject).Copy();
                    }
                    else if ((element is LorsaLin.DhBasisObject))
                    {
                        element = (element as LorsaLin.DhBasisObject).Copy();
                    }
                    Copy.Add(element);
                }
                return Copy;
            }
            else
            {
                // Reached for null and for every type not listed above, including types that Count
                // accepts.
                throw new LorsaLin.DhException("Kan een willekeurige verzameling niet kopiêren");
            }
        }
        /// <summary>
        /// Writes a short description of the wrapper and its collection to the console, then the
        /// base object's own dump.
        /// </summary>
        public override void Dump()
        {
            System.Console.Write("Object: ");
            System.Console.WriteLine("DhReVerzameling");
            System.Console.Write("Verzameling: ");
            if ((this.mVerzameling == null))
            {
                System.Console.WriteLine("<Geen verzameling>");
            }
            else
            {
                System.Console.WriteLine(this.mVerzameling.ToString());
            }
            base.Dump();
        }
        /// <summary>
        /// True for exactly the types Count and the int indexer handle, so an object accepted here
        /// can be counted and indexed without the "unknown collection" exception.
        /// </summary>
        public static bool IsVerzameling(object Object)
        {
            if ((Object is DhGeometrie.DhGeGeometrie))
            {
                return true;
            }
            else if ((Object is DhGeometrie.DhGeElementen))
            {
                return true;
            }
            else if ((Object is DhGeometrie.DhGeModelDefinities))
            {
                return true;
            }
            else if ((Object is BelroRia.DhBestekRegels))
            {
                return true;
            }
            else if ((Object is DhObject.DhDbObjectenLijst))
            {
                return true;
            }
            else if ((Object is LorsaLin.DhBereik))
            {
                return true;
            }
            else if ((Object is LorsaLin.DhBereikLijst))
            {
                return true;
            }
            else if ((Object is DhObject.DhExterneReferentieLijst))
            {
                return true;
            }
            else if ((Object is System.Collections.IList))
            {
                return true;
            }
            else
            {
                return false;
            }
        }
        /// <summary>
        /// Creates an empty collection for an item value type, given by numeric enum value. Values
        /// 13, 14 and 15 all give an external reference list; each value with no case of its own
        /// gives an ArrayList.
        /// </summary>
        public static object MaakVerzameling(LorsaLin.eItemWaardeType Type)
        {
            switch (Type)
            {
                case (LorsaLin.eItemWaardeType)6:
                    return new DhGeometrie.DhGeGeometrie();
                case (LorsaLin.eItemWaardeType)7:
                    return new BelroRia.DhBestekRegels();
                case (LorsaLin.eItemWaardeType)13:
                case (LorsaLin.eItemWaardeType)14:
                case (LorsaLin.eItemWaardeType)15:
                    return new DhObject.DhExterneReferentieLijst();
                case (LorsaLin.eItemWaardeType)19:
                    // The new range is created with the DhVoldoetNiet category.
                    return new LorsaLin.DhBereik(LorsaLin.eBereikKategorie.DhVoldoetNiet);
                default:
                    return new System.Collections.ArrayList();
            }
        }
        /// <summary>
        /// True when both wrappers hold collections of exactly the same runtime type; a derived
        /// type does not count as equal. Both wrappers need a collection, since GetType is called
        /// on each.
        /// </summary>
        public bool IsGeldigeVerzameling(DhReVerzameling Collectie)
        {
            return this.mVerzameling.GetType().Equals(Collectie.mVerzameling.GetType());
        }
        /// <summary>
        /// Tells whether Add can take the object for the wrapped kind. Geometry accepts 2D and 3D
        /// models, ranges accept range lines and ILists; range value lists and plain ILists accept
        /// anything. Returns false otherwise, including when there is no collection.
        /// </summary>
        public bool IsGeldigElement(object Object)
        {
            if ((this.mVerzameling is DhGeometrie.DhGeGeometrie))
            {
                if ((Object is DhGeometrie.DhGe2DModel))
                {
                    return true;
                }
                else if ((Object is DhGeometrie.DhGe3DModel))
                {
                    return true;
                }
            }
            else if ((this.mVerzameling is DhGeometrie.DhGeElementen))
            {
                if ((Object is DhGeometrie.DhGeElement))
                {
                    return true;
                }
            }
            else if ((this.mVerzameling is DhObject.DhExterneReferentieLijst))
            {
                if ((Object is string))
                {
                    return true;
                }
            }
            else if ((this.mVerzameling is DhGeometrie.DhGeModelDefinities))
            {
                if ((Object is DhGeometrie.IDhGeModelDefinitie))
                {
                    return true;
                }
            }
            else if ((this.mVerzameling is BelroRia.DhBestekRegels))
            {
                if ((Object is BelroRia.DhBestekRegel))
                {
                    return true;
                }
            }
            else if ((this.mVerzameling is DhObject.DhDbObjectenLijst))
            {
                if ((Object is DhObject.DhDbObject))
                {
                    return true;
                }
            }
            else if ((this.mVerzameling is LorsaLin.DhBereik))
            {
                if ((Object is LorsaLin.DhBereikRegel))
                {
                    return true;
                }
                else if ((Object is System.Collections.IList))
                {
                    return true;
                }
            }
            else if ((this.mVerzameling is LorsaLin.DhBereikLijst))
            {
                // A range value list accepts any object, including null, in line with Add, which
                // puts the object into Waarden unchecked.
                return true;
            }
            else if ((this.mVerzameling is System.Collections.IList))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// A string is a valid file when, after being parsed the same way Add parses references,
        /// its file name lies under the relative recipes path or names an existing file. Anything
        /// other than a string gives false.
        /// </summary>
        public bool IsGeldigBestand(object Object)
        {
            if ((Object is string))
            {
                // Parsing here uses the same name and description split as Add and Insert, so
                // validation sees the same file name those will store.
                DhObject.DhExterneReferentie Referentie = this.MaakNieuweExterneReferentie((Object as string));
                // Relative recipe path from configuration; names under it are accepted without a
                // file system check.
                System.String ReceptpArchiefNaam = LorsaLin.DhConfiguratie.GeefRelatiefPad(LorsaLin.DhConfiguratie.PadType.Recepten);
                // Prefix test ignoring case under the current culture, e.g. a recipes path
                // "Recepten" accepts "recepten\x.rec".
                if (Referentie.Document.BestandsNaam.StartsWith(ReceptpArchiefNaam, System.StringComparison.CurrentCultureIgnoreCase))
                {
                    return true;
                }
                else if (DhDocument.DhBestandsSysteem.BestandBestaat(DhDocument.DhBestandsSysteem.GeefVolledigPad(Referentie.Document.BestandsNaam)))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Tells whether an object can be searched for in the wrapped kind. Geometry, element
        /// collections and ranges accept nothing; model definitions, specification lines and
        /// external reference lists accept strings; database object lists accept database objects;
        /// range value lists and plain ILists accept anything.
        /// </summary>
        public bool IsGeldigZoekElement(object Object)
        {
            if ((this.mVerzameling is DhGeometrie.DhGeGeometrie))
            {
                return false;
            }
            else if ((this.mVerzameling is DhGeometrie.DhGeElementen))
            {
                return false;
            }
            else if ((this.mVerzameling is DhGeometrie.DhGeModelDefinities))
            {
                if ((Object is string))
                {
                    return true;
                }
            }
            else if ((this.mVerzameling is BelroRia.DhBestekRegels))
            {
                if ((Object is string))
                {
                    return true;
                }
            }
            else if ((this.mVerzameling is DhObject.DhDbObjectenLijst))
            {
                if ((Object is DhObject.DhDbObject))
                {
                    return true;
                }
            }
            else if ((this.mVerzameling is LorsaLin.DhBereik))
            {
                return false;
            }
            else if ((this.mVerzameling is LorsaLin.DhBereikLijst))
            {
                return true;
            }
            else if ((this.mVerzameling is DhObject.DhExterneReferentieLijst))
            {
                if ((Object is string))
                {
                    return true;
                }
            }
            else if ((this.mVerzameling is System.Collections.IList))
            {
                return true;
            }
            return false;
        }
        /// <summary>
        /// Builds the model definition snapshot by walking the collection once with
        /// GetFirst/GetNext. Later calls rebuild it from scratch, which Insert uses to bring it
        /// back into collection order. Has no effect for other kinds.
        /// </summary>
        public void MaakLijstIndienNodig()
        {
            if ((this.mVerzameling is DhGeometrie.DhGeModelDefinities))
            {
                this.mModelDefinitieLijst = new System.Collections.Generic.List<DhGeometrie.IDhGeModelDefinitie>();
                DhGeometrie.DhGeModelDefinities Collectie = (this.mVerzameling as DhGeometrie.DhGeModelDefinities);
                // The walk ends at the first null returned, so the snapshot holds every definition
                // up to that point in enumeration order.
                DhGeometrie.IDhGeModelDefinitie ModelDefinitie = Collectie.GetFirst();
                while ((ModelDefinitie != null))
                {
                    this.mModelDefinitieLijst.Add(ModelDefinitie);
                    ModelDefinitie = Collectie.GetNext();
                }
            }
        }
        /// <summary>
        /// Gets the item at Index in this wrapper's scheme: from 0 for geometry, from 1 for all
        /// other kinds. External references come back as strings, not as reference objects.
        /// </summary>
        public object this[int Index]
        {
            get
            {
                // Geometry mapping: 0 gives Model3D, 1 gives Model2D5, n from 2 gives section n-2.
                // Example: index 4 gives Snedes[2].
                if ((this.mVerzameling is DhGeometrie.DhGeGeometrie))
                {
                    DhGeometrie.DhGeGeometrie Collectie = (this.mVerzameling as DhGeometrie.DhGeGeometrie);
                    if ((Index == 0))
                    {
                        return Collectie.Model3D;
                    }
                    else if ((Index == 1))
                    {
                        return Collectie.Model2D5;
                    }
                    else
                    {
                        return Collectie.Snedes[(Index - 2)];
                    }
                }
                else if ((this.mVerzameling is DhGeometrie.DhGeElementen))
                {
                    // Every 1-based kind subtracts 1 before calling its collection, so index 1 is
                    // its first item.
                    return (this.mVerzameling as DhGeometrie.DhGeElementen)[(Index - 1)];
                }
                else if ((this.mVerzameling is DhGeometrie.DhGeModelDefinities))
                {
                    // Without a snapshot the collection is walked from the start for each access,
                    // so reading every item costs time proportional to the square of the count;
                    // MaakLijstIndienNodig avoids that.
                    if ((this.mModelDefinitieLijst == null))
                    {
                        DhGeometrie.DhGeModelDefinities Collectie = (this.mVerzameling as DhGeometrie.DhGeModelDefinities);
                        DhGeometrie.IDhGeModelDefinitie ModelDefinitie = Collectie.GetFirst();
                        // GetNext is called Index-1 times. Example: Index 3 calls it twice and
                        // returns the third definition. Index 0 or 1 returns the first; an index
                        // past the end returns null instead of throwing.
                        for (int i = 1; ((i < Index)
                            && (ModelDefinitie != null)); i++)
                        {
                            ModelDefinitie = Collectie.GetNext();
                        }
                        return ModelDefinitie;
                    }
                    else
                    {
                        // With the snapshot an index out of range throws from the list, unlike the
                        // walk above, which yields null.
                        return this.mModelDefinitieLijst[(Index - 1)];
                    }
                }
                else if ((this.mVerzameling is BelroRia.DhBestekRegels))
                {
                    return (this.mVerzameling as BelroRia.DhBestekRegels)[(Index - 1)];
                }
                else if ((this.mVerzameling is DhObject.DhDbObjectenLijst))
                {
                    return (this.mVerzameling as DhObject.DhDbObjectenLijst)[(Index - 1)];
                }
                else if ((this.mVerzameling is LorsaLin.DhBereik))
                {
                    return (this.mVerzameling as LorsaLin.DhBereik)[(Index - 1)];
                }
                else if ((this.mVerzameling is LorsaLin.DhBereikLijst))
                {
                    return (this.mVerzameling as LorsaLin.DhBereikLijst).Waarden[(Index - 1)];
                }
                else if ((this.mVerzameling is DhObject.DhExterneReferentieLijst))
                {
                    // Converted with WaardeToString, so callers read the same kind of string that
                    // Add and Insert accept.
                    return (this.mVerzameling as DhObject.DhExterneReferentieLijst)[(Index - 1)].WaardeToString();
                }
                else if ((this.mVerzameling is System.Collections.IList))
                {
                    return (this.mVerzameling as System.Collections.IList)[(Index - 1)];
                }
                else
                {
                    throw new LorsaLin.DhException("Onbekende verzamelingsklasse");
                }
            }
        }
        /// <summary>
        /// Looks up by name, only for geometry and model definitions; every other kind throws. For
        /// geometry an unknown name gives null.
        /// </summary>
        public object this[string Index]
        {
            get
            {
                if ((this.mVerzameling is DhGeometrie.DhGeGeometrie))
                {
                    DhGeometrie.DhGeGeometrie Collectie = (this.mVerzameling as DhGeometrie.DhGeGeometrie);
                    // The fixed model names are compared case-insensitively and are checked before
                    // the section names, so a section with one of these names cannot be reached by
                    // name here.
                    if ((string.Compare(Index, m3DModelNaam, true) == 0))
                    {
                        return Collectie.Model2D5;
                    }
                    else if ((string.Compare(Index, mModel2D5Naam, true) == 0))
                    {
                        return Collectie.Model2D5;
                    }
                    else if ((string.Compare(Index, mModel3DNaam, true) == 0))
                    {
                        return Collectie.Model3D;
                    }
                    // Sections are looked up by name through Snedes.IndexOf; a negative result
                    // means no section has that name.
                    int SnedeIndex = Collectie.Snedes.IndexOf(Index);
                    if ((SnedeIndex >= 0))
                    {
                        return Collectie.Snedes[SnedeIndex];
                    }
                    return null;
                }
                else if ((this.mVerzameling is DhGeometrie.DhGeModelDefinities))
                {
                    // Model definitions are looked up through the collection's own string indexer.
                    return (this.mVerzameling as DhGeometrie.DhGeModelDefinities)[Index];
                }
                else
                {
                    throw new LorsaLin.DhException("Onbekende verzamelingsklasse");
                }
            }
        }
        /// <summary>
        /// Returns the position of an item in the int indexer's scheme, or 0 when there is no match
        /// or no search is supported for the kind. Which argument types are matched depends on the
        /// kind, as IsGeldigZoekElement describes.
        /// </summary>
        public int IndexOf(object TeZoeken)
        {
            if ((this.mVerzameling is BelroRia.DhBestekRegels))
            {
                if ((TeZoeken is string))
                {
                    BelroRia.DhBestekRegels Collectie = (this.mVerzameling as BelroRia.DhBestekRegels);
                    string Naam = ((string)(TeZoeken));
                    // Adding 1 turns the collection's 0-based result into this wrapper's 1-based
                    // index; a not-found result of -1 becomes 0.
                    return (Collectie.IndexOf(Naam) + 1);
                }
            }
            else if ((this.mVerzameling is DhGeometrie.DhGeGeometrie))
            {
                if ((TeZoeken is string))
                {
                    string Naam = ((string)(TeZoeken));
                    DhGeometrie.DhGeGeometrie Collectie = (this.mVerzameling as DhGeometrie.DhGeGeometrie);
                    // Name results match the int indexer: "3DModel" and "Model2D5" give 1,
                    // "Model3D" gives 0.
                    if ((string.Compare(Naam, m3DModelNaam, true) == 0))
                    {
                        return 1;
                    }
                    else if ((string.Compare(Naam, mModel2D5Naam, true) == 0))
                    {
                        return 1;
                    }
                    else if ((string.Compare(Naam, mModel3DNaam, true) == 0))
                    {
                        return 0;
                    }
                    int SnedeIndex = Collectie.Snedes.IndexOf(Naam);
                    if ((SnedeIndex >= 0))
                    {
                        // Section n of Snedes sits at index n+2 behind the two fixed models.
                        // Example: Snedes position 1 gives 3.
                        return (SnedeIndex + 2);
                    }
                }
            }
            else if ((this.mVerzameling is DhGeometrie.DhGeModelDefinities))
            {
                if ((TeZoeken is string))
                {
                    string Naam = ((string)(TeZoeken));
                    // Without the snapshot the collection is walked while a 1-based counter is
                    // kept, returning at the first Code that matches.
                    if ((this.mModelDefinitieLijst == null))
                    {
                        DhGeometrie.DhGeModelDefinities Collectie = (this.mVerzameling as DhGeometrie.DhGeModelDefinities);
                        DhGeometrie.IDhGeModelDefinitie ModelDefinitie = Collectie.GetFirst();
                        int i = 1;
                        while ((ModelDefinitie != null))
                        {
                            if ((string.Compare(ModelDefinitie.Code, Naam, false) == 0))
                            {
                                return i;
                            }
                            ModelDefinitie = Collectie.GetNext();
                            i = (i + 1);
                        }
                    }
                    else
                    {
                        // With the snapshot its list position plus 1 is returned, the same
                        // numbering as the walk.
                        for (int i = 0; (i < this.mModelDefinitieLijst.Count); i++)
                        {
                            if ((string.Compare(this.mModelDefinitieLijst[i].Code, Naam, true) == 0))
                            {
                                return (i + 1);
                            }
                        }
                    }
                }
            }
            else if ((this.mVerzameling is DhObject.DhDbObjectenLijst))
            {
                if ((TeZoeken is DhObject.DhDbObject))
                {
                    DhObject.DhDbObjectenLijst Collectie = (this.mVerzameling as DhObject.DhDbObjectenLijst);
                    DhObject.DhDbObject DbObject = (TeZoeken as DhObject.DhDbObject);
                    // A database object is found by its ObjectId, not by reference.
                    return (Collectie.IndexOf(DbObject.ObjectId) + 1);
                }
                else if ((TeZoeken is string))
                {
                    DhObject.DhDbObjectenLijst Collectie = (this.mVerzameling as DhObject.DhDbObjectenLijst);
                    string Naam = ((string)(TeZoeken));
                    // A string is matched against each object's Naam ignoring case; the first
                    // match wins.
                    for (int i = 0; (i < Collectie.Count); i++)
                    {
                        if ((string.Compare(Collectie[i].Naam, Naam, true) == 0))
                        {
                            return (i + 1);
                        }
                    }
                }
            }
            else if ((this.mVerzameling is LorsaLin.DhBereikLijst))
            {
                // Range values are matched with the list's IndexOf, so a miss (-1) gives 0.
                return ((this.mVerzameling as LorsaLin.DhBereikLijst).Waarden.IndexOf(TeZoeken) + 1);
            }
            else if ((this.mVerzameling is DhObject.DhExterneReferentieLijst))
            {
                DhObject.DhExterneReferentieLijst Collectie = (this.mVerzameling as DhObject.DhExterneReferentieLijst);
                if ((TeZoeken is string))
                {
                    string Naam = ((string)(TeZoeken));
                    for (int i = 0; (i < Collectie.Count); i++)
                    {
                        // A string is compared with each reference's WaardeToString ignoring case,
                        // the same form the int indexer returns.
                        if ((string.Compare(Collectie[i].WaardeToString(), Naam, true) == 0))
                        {
                            return (i + 1);
                        }
                    }
                }
            }
            else if ((this.mVerzameling is System.Collections.IList))
            {
                // Any other IList is searched with its own IndexOf; a miss returns 0.
                return ((this.mVerzameling as System.Collections.IList).IndexOf(TeZoeken) + 1);
            }
            // Also reached when the argument type does not fit the kind, e.g. a number searched in
            // a specification line collection.
            return 0;
        }
        /// <summary>
        /// Appends an item to the wrapped collection. Geometry objects, elements and model
        /// definitions are copied first, so the caller's object never enters the collection. A
        /// wrong element type throws, except for database object lists and ranges, where it is
        /// silently ignored.
        /// </summary>
        public void Add(object Object)
        {
            if ((this.mVerzameling is DhGeometrie.DhGeGeometrie))
            {
                DhGeometrie.DhGeGeometrie Collectie = (this.mVerzameling as DhGeometrie.DhGeGeometrie);
                // A 2D model is a section: the copy keeps the original's Parent, then is merged
                // into the section with the same SnedeNaam or appended as a new section.
                if ((Object is DhGeometrie.DhGe2DModel))
                {
                    DhGeometrie.DhGe2DModel Model = (Object as DhGeometrie.DhGe2DModel);
                    DhGeometrie.DhGe2DModel ModelCopy = Model.Copy() as DhGeometrie.DhGe2DModel;
                    ModelCopy.Parent = Model.Parent;
                    int SnedeIndex = Collectie.Snedes.IndexOf(Model.SnedeNaam);
                    if ((SnedeIndex >= 0))
                    {
                        // Merging through AddRange puts the copy's contents into the existing
                        // section instead of adding a second section with the same name.
                        Collectie.Snedes[SnedeIndex].AddRange(ModelCopy);
                    }
                    else
                    {
                        Collectie.Snedes.Add(ModelCopy);
                    }
                }
                else if ((Object is DhGeometrie.DhGe3DModel))
                {
                    DhGeometrie.DhGe3DModel Model = (Object as DhGeometrie.DhGe3DModel);
                    DhGeometrie.DhGe3DModel ModelCopy = Model.Copy() as DhGeometrie.DhGe3DModel;
                    ModelCopy.Parent = Model.Parent;
                    // A 3D model is merged into Model3D when its type is ModelType3D and into
                    // Model2D5 for any other type, so Count stays unchanged.
                    if ((ModelCopy.ModelType == DhGeometrie.DhGe3DModelType.ModelType3D))
                    {
                        Collectie.Model3D.AddRange(ModelCopy);
                    }
                    else
                    {
                        Collectie.Model2D5.AddRange(ModelCopy);
                    }
                }
                else
                {
                    throw new LorsaLin.DhException("Illegaal element in verzameling");
                }
            }
            else if ((this.mVerzameling is DhGeometrie.DhGeElementen))
            {
                if ((Object is DhGeometrie.DhGeElement))
                {
                    DhGeometrie.DhGeElementen Collectie = (this.mVerzameling as DhGeometrie.DhGeElementen);
                    DhGeometrie.DhGeElement Element = (Object as DhGeometrie.DhGeElement);
                    // The element is copied and the copy takes over the original's Parent before
                    // being added.
                    DhGeometrie.DhGeElement ElementCopy = Element.Copy() as DhGeometrie.DhGeElement;
                    ElementCopy.Parent = Element.Parent;
                    Collectie.Add(ElementCopy);
                }
                else
                {
                    throw new LorsaLin.DhException("Illegaal element in verzameling");
                }
            }
            else if ((this.mVerzameling is DhGeometrie.DhGeModelDefinities))
            {
                DhGeometrie.DhGeModelDefinities Collectie = (this.mVerzameling as DhGeometrie.DhGeModelDefinities);
                if ((Object is DhGeometrie.IDhGeModelDefinitie))
                {
                    DhGeometrie.IDhGeModelDefinitie ModelDefinitie = ((Object as DhGeometrie.IDhGeModelDefinitie).Copy() as DhGeometrie.IDhGeModelDefinitie);
                    Collectie.Add(ModelDefinitie);
                    // The same copy goes into the snapshot as into the collection, so both stay
                    // equal as long as the collection appends at the end.
                    if ((this.mModelDefinitieLijst != null))
                    {
                        this.mModelDefinitieLijst.Add(ModelDefinitie);
                    }
                }
                else
                {
                    throw new LorsaLin.DhException("Illegaal element in verzameling");
                }
            }
            else if ((this.mVerzameling is BelroRia.DhBestekRegels))
            {
                BelroRia.DhBestekRegels Collectie = (this.mVerzameling as BelroRia.DhBestekRegels);
                if ((Object is BelroRia.DhBestekRegel))
                {
                    Collectie.Add(Object as BelroRia.DhBestekRegel);
                }
                else
                {
                    throw new LorsaLin.DhException("Illegaal element in verzameling");
                }
            }
            else if ((this.mVerzameling is DhObject.DhDbObjectenLijst))
            {
                // Only database objects are added; any other object is ignored without an error.
                if ((Object is DhObject.DhDbObject))
                {
                    DhObject.DhDbObjectenLijst Collectie = (this.mVerzameling as DhObject.DhDbObjectenLijst);
                    DhObject.DhDbObject DbObject = (Object as DhObject.DhDbObject);
                    Collectie.Add(DbObject);
                }
            }
            else if ((this.mVerzameling is DhObject.DhExterneReferentieLijst))
            {
                if ((Object is string))
                {
                    DhObject.DhExterneReferentieLijst Collectie = (this.mVerzameling as DhObject.DhExterneReferentieLijst);
                    string Naam = (Object as string);
                    // The string is parsed into a new reference by MaakNieuweExterneReferentie:
                    // text before the first carriage return is the file name, any text after it is
                    // the description.
                    DhObject.DhExterneReferentie Referentie = this.MaakNieuweExterneReferentie(Naam);
                    Collectie.Add(Referentie);
                }
                else
                {
                    throw new LorsaLin.DhException("Illegaal element in verzameling");
                }
            }
            else if ((this.mVerzameling is LorsaLin.DhBereik))
            {
                // A range takes a range line as is, or a list whose values are copied one by one
                // into a new range value list; any other object is ignored without an error.
                if ((Object is LorsaLin.DhBereikRegel))
                {
                    LorsaLin.DhBereikRegel Bereik = (Object as LorsaLin.DhBereikRegel);
                    (this.mVerzameling as LorsaLin.DhBereik).Add(Bereik);
                }
                else if ((Object is System.Collections.IList))
                {
                    System.Collections.IList WaardeLijst = (Object as System.Collections.IList);
                    // The values are copied, so later changes to the caller's list do not reach
                    // the range.
                    LorsaLin.DhBereikLijst Bereik = new LorsaLin.DhBereikLijst();
                    foreach (object element in WaardeLijst)
                    {
                        Bereik.Waarden.Add(element);
                    }
                    (this.mVerzameling as LorsaLin.DhBereik).Add(Bereik);
                }
            }
            else if ((this.mVerzameling is LorsaLin.DhBereikLijst))
            {
                (this.mVerzameling as LorsaLin.DhBereikLijst).Waarden.Add(Object);
            }
            else if ((this.mVerzameling is System.Collections.IList))
            {
                (this.mVerzameling as System.Collections.IList).Add(Object);
            }
            else
            {
                throw new LorsaLin.DhException("Onbekende verzamelingsklasse");
            }
        }
        /// <summary>
        /// Adds the source's items from Van through Tot inclusive, read with the source's int
        /// indexer, so the bounds follow the source's scheme. Each item goes through Add, with its
        /// copying and type checks.
        /// </summary>
        public void AddRange(DhReVerzameling Collectie, int Van, int Tot)
        {
            for (int i = Van; (i <= Tot); i++)
            {
                this.Add(Collectie[i]);
            }
        }
        /// <summary>
        /// Inserts at Index in the 1-based scheme: Index 1 inserts before the first item. Copying
        /// and type checks follow Add, but geometry accepts only 2D models and places them among
        /// the sections.
        /// </summary>
        public void Insert(int Index, object Object)
        {
            if ((this.mVerzameling is DhGeometrie.DhGeGeometrie))
            {
                if ((Object is DhGeometrie.DhGe2DModel))
                {
                    DhGeometrie.DhGeGeometrie Collectie = (this.mVerzameling as DhGeometrie.DhGeGeometrie);
                    DhGeometrie.DhGe2DModel Model = (Object as DhGeometrie.DhGe2DModel);
                    DhGeometrie.DhGe2DModel ModelCopy = Model.Copy() as DhGeometrie.DhGe2DModel;
                    ModelCopy.Parent = Model.Parent;
                    // For geometry the index is reduced by 1 before being used on the sections
                    // list.
                    Collectie.Snedes.Insert((Index - 1), ModelCopy);
                }
                else
                {
                    throw new LorsaLin.DhException("Illegaal element in verzameling");
                }
            }
            else if ((this.mVerzameling is DhGeometrie.DhGeElementen))
            {
                if ((Object is DhGeometrie.DhGeElement))
                {
                    DhGeometrie.DhGeElementen Collectie = (this.mVerzameling as DhGeometrie.DhGeElementen);
                    DhGeometrie.DhGeElement Element = (Object as DhGeometrie.DhGeElement);
                    DhGeometrie.DhGeElement ElementCopy = Element.Copy() as DhGeometrie.DhGeElement;
                    ElementCopy.Parent = Element.Parent;
                    Collectie.Insert((Index - 1), ElementCopy);
                }
                else
                {
                    throw new LorsaLin.DhException("Illegaal element in verzameling");
                }
            }
            else if ((this.mVerzameling is DhGeometrie.DhGeModelDefinities))
            {
                // Add makes a copy and appends it to the collection, so Index has no effect; the
                // snapshot is rebuilt so it follows the collection order.
                this.Add(Object);
                if ((this.mModelDefinitieLijst != null))
                {
                    this.MaakLijstIndienNodig();
                }
            }
            else if ((this.mVerzameling is BelroRia.DhBestekRegels))
            {
                if ((Object is BelroRia.DhBestekRegel))
                {
                    (this.mVerzameling as BelroRia.DhBestekRegels).Insert((Index - 1), (Object as BelroRia.DhBestekRegel));
                }
                else
                {
                    throw new LorsaLin.DhException("Illegaal element in verzameling");
                }
            }
            else if ((this.mVerzameling is DhObject.DhDbObjectenLijst))
            {
                if ((Object is DhObject.DhDbObject))
                {
                    DhObject.DhDbObjectenLijst Collectie = (this.mVerzameling as DhObject.DhDbObjectenLijst);
                    DhObject.DhDbObject DbObject = (Object as DhObject.DhDbObject);
                    Collectie.Insert((Index - 1), DbObject);
                }
            }
            else if ((this.mVerzameling is DhObject.DhExterneReferentieLijst))
            {
                if ((Object is string))
                {
                    DhObject.DhExterneReferentieLijst Collectie = (this.mVerzameling as DhObject.DhExterneReferentieLijst);
                    string Naam = (Object as string);
                    DhObject.DhExterneReferentie Referentie = this.MaakNieuweExterneReferentie(Naam);
                    Collectie.Insert((Index - 1), Referentie);
                }
                else
                {
                    throw new LorsaLin.DhException("Illegaal element in verzameling");
                }
            }
            else if ((this.mVerzameling is LorsaLin.DhBereik))
            {
                if ((Object is LorsaLin.DhBereikRegel))
                {
                    LorsaLin.DhBereikRegel Bereik = (Object as LorsaLin.DhBereikRegel);
                    (this.mVerzameling as LorsaLin.DhBereik).Insert((Index - 1), Bereik);
                }
                else if ((Object is System.Collections.IList))
                {
                    System.Collections.IList WaardeLijst = (Object as System.Collections.IList);
                    LorsaLin.DhBereikLijst Bereik = new LorsaLin.DhBereikLijst();
                    foreach (object element in WaardeLijst)
                    {
                        Bereik.Waarden.Add(element);
                    }
                    (this.mVerzameling as LorsaLin.DhBereik).Insert((Index - 1), Bereik);
                }
            }
            else if ((this.mVerzameling is LorsaLin.DhBereikLijst))
            {
                (this.mVerzameling as LorsaLin.DhBereikLijst).Waarden.Insert((Index - 1), Object);
            }
            else if ((this.mVerzameling is System.Collections.IList))
            {
                (this.mVerzameling as System.Collections.IList).Insert((Index - 1), Object);
            }
            else
            {
                throw new LorsaLin.DhException("Onbekende verzamelingsklasse");
            }
        }
        /// <summary>
        /// Inserts the source's items Van through Tot inclusive at Index in their source order.
        /// </summary>
        public void InsertRange(int Index, DhReVerzameling Collectie, int Van, int Tot)
        {
            // Working backwards at a fixed Index puts each item before the one inserted just
            // before it. Example: Van 1, Tot 3 inserts item 3, then 2 before it, then 1 before
            // that, giving 1, 2, 3.
            for (int i = Tot; (i >= Van); i--)
            {
                this.Insert(Index, Collectie[i]);
            }
        }
        /// <summary>
        /// Inserts a 2D model copy before the section with the given name. Only geometry supports
        /// this; an unknown section name or any other element type throws.
        /// </summary>
        public void Insert(string IndexString, object Object)
        {
            if ((this.mVerzameling is DhGeometrie.DhGeGeometrie))
            {
                if ((Object is DhGeometrie.DhGe2DModel))
                {
                    DhGeometrie.DhGe2DModel Model = (Object as DhGeometrie.DhGe2DModel);
                    DhGeometrie.DhGe2DModel ModelCopy = Model.Copy() as DhGeometrie.DhGe2DModel;
                    ModelCopy.Parent = Model.Parent;
                    DhGeometrie.DhGeGeometrie Collectie = (this.mVerzameling as DhGeometrie.DhGeGeometrie);
                    // The insertion point is found before inserting, so the new section takes the
                    // named section's position and pushes it one place back.
                    int SnedeIndex = Collectie.Snedes.IndexOf(IndexString);
                    if ((SnedeIndex < 0))
                    {
                        throw new LorsaLin.DhException("Illegale index in verzameling");
                    }
                    else
                    {
                        Collectie.Snedes.Insert(SnedeIndex, ModelCopy);
                    }
                }
                else
                {
                    throw new LorsaLin.DhException("Illegaal element in verzameling");
                }
            }
            else
            {
                throw new LorsaLin.DhException("Illegale operatie op verzamelingsklasse");
            }
        }
        /// <summary>
        /// Same backward loop as InsertRange, so the items land before the named section in their
        /// source order.
        /// </summary>
        public void InsertRange(string IndexString, DhReVerzameling Collectie, int Van, int Tot)
        {
            for (int i = Tot; (i >= Van); i--)
            {
                this.Insert(IndexString, Collectie[i]);
            }
        }
        /// <summary>
        /// Removes items Van through Tot inclusive in this wrapper's scheme. Tot below Van removes
        /// nothing.
        /// </summary>
        public void RemoveRange(int Van, int Tot)
        {
            // Inclusive count. Example: Van 2, Tot 4 gives 3, removed from 0-based position 1 for
            // a 1-based kind.
            int Count = ((Tot - Van)
                        + 1);
            if ((Count <= 0))
            {
                return;
            }
            // Geometry subtracts 2, so index 2 is the first section; the two fixed models cannot
            // be removed this way.
            if ((this.mVerzameling is DhGeometrie.DhGeGeometrie))
            {
                (this.mVerzameling as DhGeometrie.DhGeGeometrie).Snedes.RemoveRange((Van - 2), Count);
            }
            else if ((this.mVerzameling is DhGeometrie.DhGeElementen))
            {
                (this.mVerzameling as DhGeometrie.DhGeElementen).RemoveRange((Van - 1), Count);
            }
            else if ((this.mVerzameling is DhObject.DhExterneReferentieLijst))
            {
                (this.mVerzameling as DhObject.DhExterneReferentieLijst).RemoveRange((Van - 1), Count);
            }
            else if ((this.mVerzameling is DhGeometrie.DhGeModelDefinities))
            {
                // Model definitions are collected first and removed afterwards, so the
                // GetFirst/GetNext walk does not run over a collection that is changing under it.
                DhGeometrie.DhGeModelDefinities Collectie = (this.mVerzameling as DhGeometrie.DhGeModelDefinities);
                System.Collections.Generic.List<DhGeometrie.IDhGeModelDefinitie> VerwijderLijst = new System.Collections.Generic.List<DhGeometrie.IDhGeModelDefinitie>();
                // Without the snapshot the walk uses the same 1-based counter as the int indexer
                // and picks the definitions whose position lies in Van..Tot.
                if ((this.mModelDefinitieLijst == null))
                {
                    DhGeometrie.IDhGeModelDefinitie ModelDefinitie = Collectie.GetFirst();
                    int Indx = 1;
                    while ((ModelDefinitie != null))
                    {
                        if (((Van <= Indx)
                                    && (Indx <= Tot)))
                        {
                            VerwijderLijst.Add(ModelDefinitie);
                        }
                        ModelDefinitie = Collectie.GetNext();
                        Indx = (Indx + 1);
                    }
                }
                else
                {
                    // With the snapshot the range is taken from it and removed from it as well,
                    // keeping it equal to the collection.
                    for (int i = (Van - 1); (i <= (Tot - 1)); i++)
                    {
                        VerwijderLijst.Add(this.mModelDefinitieLijst[i]);
                    }
                    this.mModelDefinitieLijst.RemoveRange((Van - 1), Count);
                }
                // Each chosen definition is removed from the collection by its object.
                foreach (DhGeometrie.IDhGeModelDefinitie ModelDefinitie in VerwijderLijst)
                {
                    Collectie.Remove(ModelDefinitie);
                }
            }
            else if ((this.mVerzameling is BelroRia.DhBestekRegels))
            {
                (this.mVerzameling as BelroRia.DhBestekRegels).RemoveRange((Van - 1), Count);
            }
            else if ((this.mVerzameling is DhObject.DhDbObjectenLijst))
            {
                (this.mVerzameling as DhObject.DhDbObjectenLijst).RemoveRange((Van - 1), Count);
            }
            else if ((this.mVerzameling is LorsaLin.DhBereik))
            {
                (this.mVerzameling as LorsaLin.DhBereik).RemoveRange((Van - 1), Count);
            }
            else if ((this.mVerzameling is LorsaLin.DhBereikLijst))
            {
                (this.mVerzameling as LorsaLin.DhBereikLijst).Waarden.RemoveRange((Van - 1), Count);
            }
            else if ((this.mVerzameling is System.Collections.IList))
            {
                // A plain IList is emptied one item at a time at the same position, since each
                // RemoveAt moves the following items down by one.
                System.Collections.IList Collectie = (this.mVerzameling as System.Collections.IList);
                for (int i = 0; (i < Count); i++)
                {
                    Collectie.RemoveAt((Van - 1));
                }
            }
            else
            {
                throw new LorsaLin.DhException("Onbekende verzamelingsklasse");
            }
        }
        /// <summary>
        /// Turns a "name" or "name\rdescription" string into a new external file reference. The
        /// name goes through WaardeFromString as a file value; the description is set only when
        /// present and a document was produced.
        /// </summary>
        private DhObject.DhExterneReferentie MaakNieuweExterneReferentie(string ReferentieString)
        {
            DhObject.DhExterneReferentie retval = new DhObject.DhExterneReferentie();
            string omschrijving;
            string naam;
            // Only the first carriage return splits. Example: "a.doc\rNotes" gives name "a.doc"
            // and description "Notes"; a string with none is all name and no description.
            int BeginOmschrijving = ReferentieString.IndexOf('\r');
            if ((BeginOmschrijving >= 0))
            {
                omschrijving = ReferentieString.Substring(BeginOmschrijving + 1);
                naam = ReferentieString.Substring(0, BeginOmschrijving);
            }
            else
            {
                omschrijving = "";
                naam = ReferentieString;
            }
            
            retval.WaardeFromString(LorsaLin.eItemWaardeType.DhBestanden, naam);
            // The description is applied only when one was given and WaardeFromString produced a
            // document to hold it.
            if (omschrijving != "" && retval.Document != null)
            {
                retval.Document.Omschrijving = omschrijving;
            }
            return retval;
        }
    }
}
