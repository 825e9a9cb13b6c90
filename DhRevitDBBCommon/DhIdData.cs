/*
 * Stores and reads identification data (a search history string, a WUID, a CADCODE and a map from
 * integer index to WUID) on Revit elements through Extensible Storage. Every read and write first
 * calls InitialiseerSchema, which looks up or builds the version-3 schema once and keeps it in a
 * static field, so all methods share that one schema. StoreDataInStorage writes one entity to a
 * list of elements, and the GeefStoredIdData overloads read it back from elements, families and
 * element types. GeefWuidVanElement and GeefWuidVanDeelSchil first move from an instance to the
 * type, family, symbol or host that carries the data. UpgradeEntities moves data held under the
 * version-1 schema to version 3, using BuildSchema and FindElementsWithEntity.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using ZenneZo;
using Autodesk.Revit.DB.ExtensibleStorage;


namespace DhRevitDBBCommon
{
    public static class DhIdData
    {
        /// <summary>
        /// Set as the application GUID of every schema that BuildSchema produces.
        /// </summary>
        private static Guid ApplicationGuid = new Guid("71BDF1B0-46D8-43F1-BE45-4A9A5A3853F4");
        /// <summary>
        /// There is one schema GUID per storage layout. The readers and StoreDataInStorage use only
        /// the version-3 GUID, while UpgradeEntities looks up version 1 as the source of migration.
        /// </summary>
        private static Guid SchemaGuidVersie1 = new Guid("9D776D28-5B02-43B7-A6CF-F26C72932C8E");
        private static Guid SchemaGuidVersie2 = new Guid("9D776D28-5B02-43B7-A6CF-F26C72932C8F");
        private static Guid SchemaGuidVersie3 = new Guid("E1318363-0722-464E-B5D1-92E3C81B4AB1"); // nieuwe GUID

        /// <summary>
        /// Name of the string field holding the search history; BuildSchema creates it and every
        /// reader fetches it by this exact name.
        /// </summary>
        private const string DBBZoekgeschiedenisParamNaam = "DBBZoekGeschiedenis";
        /// <summary>
        /// Name of the element parameter that GeefWuidVanElement falls back to when no stored WUID
        /// is found; the spelling "BCB Wuid" is tried after it.
        /// </summary>
        private const string AKBCBWUIDPARAMETERNAAM = "BCB WUID";

        /// <summary>
        /// Cached version-3 schema, filled by InitialiseerSchema on first use and reused by every
        /// later call, whichever document is passed.
        /// </summary>
        private static Schema schema = null;

        /// <summary>
        /// Opslag van Zoekdata
        /// </summary>
        /// <param name="Doc"></param>
        /// <param name="EleIds"></param>
        /// <param name="ZoekGeschiedenis"></param>
        /// <param name="Wuid"></param>
        /// <param name="CadCode"></param>
        /// <param name="Wuids"></param>
        public static void StoreDataInStorage(Document Doc, List<ElementId> EleIds, string ZoekGeschiedenis, string Wuid, string CadCode = "", IDictionary<int, string> Wuids = null)
        {
            // Ensures the static schema is set before the entity is built from it.
            InitialiseerSchema(Doc);
            // One entity is built and then set on every element in EleIds, so all of them receive
            // identical values.
            Entity ent = new Entity(DhIdData.schema);
            ent.setEntityString(schema.GetField(DhIdData.DBBZoekgeschiedenisParamNaam), ZoekGeschiedenis);
            ent.setEntityString(schema.GetField("WUID"), Wuid);
            // Exceptions from the CADCODE and Wuids writes are discarded, so a failure there still
            // lets the entity, with history and WUID already set, be written to the elements.
            try
            {
                IList<Field> Fields = schema.ListFields();
                ent.setEntityString(schema.GetField("CADCODE"), CadCode);

                if (Wuids != null)
                {
                    // The map field is found by comparing upper-cased names with "WUIDS", which
                    // matches the field BuildSchema names "Wuids"; when Wuids is null the map is
                    // left unset.
                    foreach (Field fld in Fields)
                    {
                        if (fld.FieldName.ToUpper().Equals("WUIDS"))
                        {
                            ent.Set(fld, Wuids);
                        }
                    }
                }
            }
            catch (Exception)
            {
            }

            // SetEntity changes the document, so callers need an open transaction; an existing
            // entity of the same schema on an element is replaced, and ids that resolve to no
            // element are skipped.
            foreach (ElementId eleId in EleIds)
            {
                Element Ele = Doc.GetElement(eleId);
                if (Ele != null)
                {
                    Ele.SetEntity(ent);
                }
            }
        }

        /// <summary>
        /// Haal de WUID op van een wuid in een element.
        /// </summary>
        /// <param name="Doc"></param>
        /// <param name="HetElement"></param>
        /// <returns></returns>
        public static string GeefWuidVanElement(Document Doc, Element HetElement, ref IDictionary<int, string> Wuids)
        {
            // Wuids is cleared first and ends up holding the map from whichever Element-overload
            // read ran last, or stays null when only the family was read.
            Wuids = null;
            string returnValue = string.Empty;
            string cadCode = string.Empty;
            string zoekGeschiedenis = string.Empty;

            // Walls and floors are replaced by their type, since the data is looked up on the
            // type; a floor type is read right away, a wall type only in the final lookup below.
            if (HetElement is Wall)
            {
                HetElement = (HetElement as Wall).WallType;

            }
            else if (HetElement is Floor)
            {
                HetElement = (HetElement as Floor).FloorType;
                DhIdData.GeefStoredIdData(Doc, HetElement, out zoekGeschiedenis, out returnValue, out cadCode, out Wuids);

            }

            // Because a Wall was already replaced by its WallType above, this chain also handles
            // types reached through instances; the WallType branch changes nothing, so walls are
            // resolved by the final lookup.
            if (HetElement is WallType)
            {
                HetElement = HetElement as WallType;


            }
            else if (HetElement is FloorType)
            {
                DhIdData.GeefStoredIdData(Doc, HetElement, out zoekGeschiedenis, out returnValue, out cadCode, out Wuids);
                HetElement = HetElement as FloorType;
                DhIdData.GeefStoredIdData(Doc, HetElement, out zoekGeschiedenis, out returnValue, out cadCode, out Wuids);

            }
            else if (HetElement is FamilyInstance)
            {
                // For an instance hosted by a beam system the host becomes the element for the
                // final lookup; otherwise the family is tried first and, when it carries no WUID,
                // the family symbol takes its place.
                FamilyInstance fam = HetElement as FamilyInstance;
                if (fam.Host is BeamSystem)
                {
                    HetElement = fam.Host;
                }
                else
                {
                    // This Family overload fills only history, WUID and CADCODE, so Wuids stays
                    // null when the family supplies the WUID.
                    DhIdData.GeefStoredIdData(Doc, fam.Symbol.Family, out zoekGeschiedenis, out returnValue, out cadCode);
                    if (string.IsNullOrEmpty(returnValue))
                    {
                        HetElement = fam.Symbol;
                    }
                }


            }

            // Reached when no read above produced a WUID, with HetElement now the type, symbol,
            // host or original element. Because HetElement is typed Element, the Element overload
            // is chosen even for a WallType. Example: a wall whose WallType stores WUID "A"
            // arrives here as that WallType and returns "A".
            if (string.IsNullOrEmpty(returnValue))
            {
                //Eerst de opgeslagen data bekijken en anders de parameter
                DhIdData.GeefStoredIdData(Doc, HetElement, out zoekGeschiedenis, out returnValue, out cadCode, out Wuids);
                if (string.IsNullOrEmpty(returnValue))
                {
                    // The parameter is consulted only when no stored WUID exists; the upper-case
                    // name is tried before "BCB Wuid", and when neither exists the result stays
                    // empty.
                    Parameter wuidParam = HetElement.LookupParameter(AKBCBWUIDPARAMETERNAAM);
                    if (wuidParam == null)
                    {
                        wuidParam = HetElement.LookupParameter("BCB Wuid");
                    }
                    if (wuidParam != null)
                    {
                        returnValue = wuidParam.AsString();
                    }
                }
            }
            // An empty string means neither the stored data nor the parameters yielded a WUID.
            return returnValue;
        }
        /// <summary>
        /// Returns the WUID for one layer of a wall, read from the WallType's Wuids map with
        /// LayerId as the key. It returns an empty string for any element that is not a Wall, and
        /// when LayerId is not below the map's count.
        /// </summary>
        public static string GeefWuidVanDeelSchil(Document Doc, Element Ele, int LayerId)
        {
            string returnValue = string.Empty;

            if (Ele is Wall)
            {
                Ele = (Ele as Wall).WallType;
                DhIdData.GeefStoredIdData(Doc, Ele, LayerId, ref returnValue);
            }
            return returnValue;
        }

        /// <summary>
        /// Haal de ZoekData op behorend bij een element.
        /// </summary>
        /// <param name="Ele"></param>
        /// <returns></returns>
        public static bool GeefStoredIdData(Document Doc, Element Ele, out string ZoekGeschiedenis, out string Wuid, out string CadCode, out IDictionary<int, string> Wuids)
        {
            // All outputs start empty (Wuids null), so callers get defined values when Ele is null
            // or holds no entity. The method returns true in every case, so empty outputs are the
            // only sign that nothing was found.
            ZoekGeschiedenis = string.Empty;
            Wuid = string.Empty;
            CadCode = string.Empty;
            Wuids = null;
            InitialiseerSchema(Doc);
            if (Ele != null)
            {
                Entity ent = Ele.GetEntity(DhIdData.schema);
                // Fields are read only when the entity has a schema, that is, when the element
                // actually holds data under the cached schema.
                if (ent.Schema != null)
                {
                    Field ZoekGeschiedenisField = DhIdData.schema.GetField(DhIdData.DBBZoekgeschiedenisParamNaam);
                    var tempzoekgeschiedenisString = ent.Get<string>(ZoekGeschiedenisField);
                    ZoekGeschiedenis = ent.Get<string>(DhIdData.schema.GetField(DhIdData.DBBZoekgeschiedenisParamNaam));
                    // Fields are matched by name. With the version-3 fields, the case-sensitive
                    // Contains("WUID") hits only "WUID" and Contains("CADCODE") only "CADCODE",
                    // while ToUpper().Contains("WUIDS") hits only the "Wuids" map.
                    foreach (Field field in DhIdData.schema.ListFields())
                    {
                        if (field.FieldName.Contains("WUID"))
                        {
                            Wuid = ent.Get<string>(DhIdData.schema.GetField(field.FieldName));
                        }
                        if (field.FieldName.Contains("CADCODE"))
                        {
                            CadCode = ent.Get<string>(DhIdData.schema.GetField(field.FieldName));
                        }
                        if (field.FieldName.ToUpper().Contains("WUIDS"))
                        {
                            Wuids = ent.Get<IDictionary<int, string>>(DhIdData.schema.GetField(field.FieldName));
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Haal de specifiek Id op bij meerdere geometrische deelelementen
        /// Bijv. verschillende deelschilen van wallen
        /// </summary>
        /// <param name="Ele"></param>
        /// <param name="SubElementIndex"></param>
        /// <param name="Wuid"></param>
        /// <returns></returns>
        public static bool GeefStoredIdData(Document Doc, Element Ele, int SubElementIndex, ref string Wuid)
        {
            // Unlike the other overloads, Wuid is passed by ref and written only when a map entry
            // is read, so otherwise the caller's initial value comes back unchanged.
            InitialiseerSchema(Doc);
            if (Ele != null)
            {
                Entity ent = Ele.GetEntity(DhIdData.schema);
                if (ent.Schema != null)
                {
                    Field ZoekGeschiedenisField = DhIdData.schema.GetField(DhIdData.DBBZoekgeschiedenisParamNaam);
                    var tempzoekgeschiedenisString = ent.Get<string>(ZoekGeschiedenisField);
                    foreach (Field field in DhIdData.schema.ListFields())
                    {
                        if (field.FieldName.ToUpper().Contains("WUIDS"))
                        {
                            IDictionary<int, string> WuidsList = ent.Get<IDictionary<int, string>>(DhIdData.schema.GetField(field.FieldName));
                            // SubElementIndex is used as a dictionary key but checked against the
                            // count, which treats the keys as 0 to Count-1. For a map with three
                            // entries, index 2 reads the entry with key 2, and index 3 leaves Wuid
                            // as it was.
                            if (SubElementIndex < WuidsList.Count)
                            {
                                Wuid = WuidsList[SubElementIndex];
                            }
                        }
                    }
                }
            }
            // Returns true whatever was found.
            return true;
        }

        /// <summary>
        /// Haal de ZoekData op behorend bij een familie.
        /// </summary>
        /// <param name="Fam"></param>
        /// <returns></returns>
        public static bool GeefStoredIdData(Document Doc, Autodesk.Revit.DB.Family Fam, out string ZoekGeschiedenis, out string Wuid, out string CadCode)
        {
            // Reads history, WUID and CADCODE from a Family, as GeefWuidVanElement does for family
            // instances; the Wuids map is not read here.
            ZoekGeschiedenis = string.Empty;
            Wuid = string.Empty;
            CadCode = string.Empty;
            InitialiseerSchema(Doc);
            if ((Fam != null) && (DhIdData.schema != null))
            {
                Entity ent = Fam.GetEntity(DhIdData.schema);
                if (ent.Schema != null)
                {
                    Field ZoekGeschiedenisField = DhIdData.schema.GetField(DhIdData.DBBZoekgeschiedenisParamNaam);
                    var tempzoekgeschiedenisString = ent.Get<string>(ZoekGeschiedenisField);
                    ZoekGeschiedenis = ent.Get<string>(DhIdData.schema.GetField(DhIdData.DBBZoekgeschiedenisParamNaam));
                    foreach (Field field in DhIdData.schema.ListFields())
                    {
                        if (field.FieldName.Contains("WUID"))
                        {
                            Wuid = ent.Get<string>(DhIdData.schema.GetField(field.FieldName));
                        }
                        if (field.FieldName.Contains("CADCODE"))
                        {
                            CadCode = ent.Get<string>(DhIdData.schema.GetField(field.FieldName));
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Reads history and WUID for an argument whose static type is WallType; a WallType held in
        /// an Element variable binds to the Element overload instead.
        /// </summary>
        public static bool GeefStoredIdData(Document Doc, WallType wt, out string ZoekGeschiedenis, out string Wuid)
        {
            ZoekGeschiedenis = string.Empty;
            Wuid = string.Empty;
            InitialiseerSchema(Doc);
            if (wt != null)
            {
                Entity ent = wt.GetEntity(DhIdData.schema);
                if (ent.Schema != null)
                {
                    Field ZoekGeschiedenisField = DhIdData.schema.GetField(DhIdData.DBBZoekgeschiedenisParamNaam);
                    var tempzoekgeschiedenisString = ent.Get<string>(ZoekGeschiedenisField);
                    ZoekGeschiedenis = ent.Get<string>(DhIdData.schema.GetField(DhIdData.DBBZoekgeschiedenisParamNaam));
                    foreach (Field field in DhIdData.schema.ListFields())
                    {
                        if (field.FieldName.ToUpper().Contains("WUIDS"))
                        {
                            IDictionary<int, string> WuidsList = ent.Get<IDictionary<int, string>>(DhIdData.schema.GetField(field.FieldName));
                        }
                        else if (field.FieldName.Contains("WUID"))
                        {
                            Wuid = ent.Get<string>(DhIdData.schema.GetField(field.FieldName));
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Same reading for roof types: the history plus the field whose name contains "WUID".
        /// </summary>
        public static bool GeefStoredIdData(Document Doc, RoofType rt, out string ZoekGeschiedenis, out string Wuid)
        {
            ZoekGeschiedenis = string.Empty;
            Wuid = string.Empty;
            InitialiseerSchema(Doc);
            if (rt != null)
            {
                Entity ent = rt.GetEntity(DhIdData.schema);
                if (ent.Schema != null)
                {
                    Field ZoekGeschiedenisField = DhIdData.schema.GetField(DhIdData.DBBZoekgeschiedenisParamNaam);
                    var tempzoekgeschiedenisString = ent.Get<string>(ZoekGeschiedenisField);
                    ZoekGeschiedenis = ent.Get<string>(DhIdData.schema.GetField(DhIdData.DBBZoekgeschiedenisParamNaam));
                    foreach (Field field in DhIdData.schema.ListFields())
                    {
                        if (field.FieldName.Contains("WUID"))
                        {
                            Wuid = ent.Get<string>(DhIdData.schema.GetField(field.FieldName));
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Same reading for arguments typed FloorType; GeefWuidVanElement does not reach it,
        /// because it passes an Element.
        /// </summary>
        public static bool GeefStoredIdData(Document Doc, FloorType ft, out string ZoekGeschiedenis, out string Wuid)
        {
            ZoekGeschiedenis = string.Empty;
            Wuid = string.Empty;
            InitialiseerSchema(Doc);
            if (ft != null)
            {
                Entity ent = ft.GetEntity(DhIdData.schema);
                if (ent.Schema != null)
                {
                    Field ZoekGeschiedenisField = DhIdData.schema.GetField(DhIdData.DBBZoekgeschiedenisParamNaam);
                    var tempzoekgeschiedenisString = ent.Get<string>(ZoekGeschiedenisField);
                    ZoekGeschiedenis = ent.Get<string>(DhIdData.schema.GetField(DhIdData.DBBZoekgeschiedenisParamNaam));
                    foreach (Field field in DhIdData.schema.ListFields())
                    {
                        if (field.FieldName.Contains("WUID"))
                        {
                            Wuid = ent.Get<string>(DhIdData.schema.GetField(field.FieldName));
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Takes any other ElementType-typed argument; WallType, RoofType and FloorType arguments
        /// bind to their own overloads, since those are more specific.
        /// </summary>
        public static bool GeefStoredIdData(Document Doc, ElementType ct, out string ZoekGeschiedenis, out string Wuid)
        {
            ZoekGeschiedenis = string.Empty;
            Wuid = string.Empty;
            InitialiseerSchema(Doc);
            if (ct != null)
            {
                Entity ent = ct.GetEntity(DhIdData.schema);
                if (ent.Schema != null)
                {
                    Field ZoekGeschiedenisField = DhIdData.schema.GetField(DhIdData.DBBZoekgeschiedenisParamNaam);
                    var tempzoekgeschiedenisString = ent.Get<string>(ZoekGeschiedenisField);
                    ZoekGeschiedenis = ent.Get<string>(DhIdData.schema.GetField(DhIdData.DBBZoekgeschiedenisParamNaam));
                    foreach (Field field in DhIdData.schema.ListFields())
                    {
                        if (field.FieldName.Contains("WUID"))
                        {
                            Wuid = ent.Get<string>(DhIdData.schema.GetField(field.FieldName));
                        }
                    }
                }
            }
            return true;
        }

        public static void InitialiseerSchema(Document doc)
        {
            // The schema is resolved only once; later calls return here at once.
            if (DhIdData.schema != null)
            {
                return;
            }
            // An existing version-3 schema already in memory is reused, and it is built only when
            // the lookup finds none.
            DhIdData.schema = Schema.Lookup(DhIdData.SchemaGuidVersie3);
            if (DhIdData.schema == null)
            {
                DhIdData.schema = BuildSchema(3, DhIdData.SchemaGuidVersie3);
            }
        }

        /// <summary>
        /// Updaten van de schema in entities
        /// </summary>
        /// <param name="document"></param>
        /// 
        public static void UpgradeEntities(Document document)
        {
            try
            {
                // The transaction is started inside this method, so it must be called while no
                // other transaction is open on the document.
                Transaction trans = new Transaction(document);
                trans.Start("BCB: Upgrade Schema in Entities");
                // Only version-1 entities are migrated, to version 3, the schema that
                // InitialiseerSchema and the read methods use.
                Schema schema = Schema.Lookup(SchemaGuidVersie1) ?? BuildSchema(1, SchemaGuidVersie1);
                // ids lists every element, instance or type, that holds a valid entity of the
                // version-1 schema.
                ICollection<ElementId> ids = FindElementsWithEntity(document, schema);
                Schema schema2 = Schema.Lookup(SchemaGuidVersie3) ?? BuildSchema(3, SchemaGuidVersie3);
                foreach (var eleId in ids)
                {
                    Element cc = document.GetElement(eleId);
                    Entity oldEntity = cc.GetEntity(schema);
                    Entity ent = new Entity(schema2);
                    // History and WUID are copied by field name into the new entity; CADCODE is
                    // set empty and the Wuids map stays unset.
                    ent.setEntityString(DBBZoekgeschiedenisParamNaam, oldEntity.getEntityString(DBBZoekgeschiedenisParamNaam));
                    ent.setEntityString("WUID", oldEntity.getEntityString("WUID"));
                    ent.setEntityString("CADCODE", "");
                    // The old entity is deleted before the new one is set, so each element ends up
                    // holding only the version-3 data.
                    cc.DeleteEntity(schema);
                    cc.SetEntity(ent);
                }
                trans.Commit();
            }
            catch (Exception ex)
            {
                // All exceptions are caught here and only their message is read, so the method
                // returns normally in every case.
                var e = ex.Message;
            }
        }


        internal static Schema BuildSchema(int version, Guid schemaGuid)
        {
            // Use Schema Builder
            SchemaBuilder builder = new SchemaBuilder(schemaGuid);

            // Set general properties; these properties can't be changed once the schema is finished
            // Set read and write access to public.
            builder.SetReadAccessLevel(AccessLevel.Public);
            builder.SetWriteAccessLevel(AccessLevel.Public);

            // Set name and description of fields. Pair of field name and data type must be unique.
            builder.SetSchemaName("WUID");
            // Fields accumulate with the version: 1 gives history and WUID, 2 adds CADCODE and 3
            // adds the Wuids map, so version 3 yields four fields.
            if (version >= 1)
            {
                builder.AddSimpleField(DBBZoekgeschiedenisParamNaam, typeof(string)).SetDocumentation("Zoekgeschiedenis");
                builder.AddSimpleField("WUID", typeof(string)).SetDocumentation("WUID");
            }
            if (version >= 2)
            {
                builder.AddSimpleField("CADCODE", typeof(string)).SetDocumentation("CADCODE");
            }
            if (version >= 3)
            {
                // The map field is named "Wuids" in mixed case. The readers' case-sensitive
                // Contains("WUID") does not match it, while their ToUpper().Contains("WUIDS")
                // does.
                builder.AddMapField("Wuids", typeof(int), typeof(string));
            }

            builder.SetApplicationGUID(ApplicationGuid);

            // Create the schema object
            return builder.Finish();
        }

        internal static ICollection<ElementId> FindElementsWithEntity(Document document, Schema gewensteSchema)
        {
            ElementClassFilter famFilter = new ElementClassFilter(typeof(FamilyInstance));

            FilteredElementCollector collector = new FilteredElementCollector(document);

            ICollection<ElementId> ids = new List<ElementId>();

            // Both instance elements and type elements are scanned, so an entity stored on a
            // wall type or family is found here too.
            foreach (Element element in collector.WherePasses(new LogicalOrFilter(new ElementIsElementTypeFilter(false), new ElementIsElementTypeFilter(true))).ToElements())
            {
                // IsValid is false when the element holds no entity of the given schema, so only
                // elements carrying that data are collected.
                if (element.GetEntity(gewensteSchema).IsValid())
                {
                    ids.Add(element.Id);
                }
            }
            // An empty collection means no element in the document holds an entity of the given
            // schema.
            return ids;
        }
    }
}
