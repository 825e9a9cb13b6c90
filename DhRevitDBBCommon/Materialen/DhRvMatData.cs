/*
 * Stores and reads an external material identifier on Revit materials, and fills a material's
 * identity fields and thermal and structural assets from a raw-material properties object. The
 * identifier lives in an extensible-storage schema that is created or looked up once and kept in a
 * static field, so InitialiseerSchemaMateriaalId must run before any entity is built or read; both
 * public storage methods call it themselves. VulAanMateriaalProperties is the entry point for
 * filling a material: it runs the identity, graphics and thermal/physical steps in that order.
 * Thermal and physical assets come from the project document first, and otherwise from a separate
 * materials file that is opened once, shared by both lookups and closed at the end. Values for
 * asset parameters travel as strings with a two-character "=X" suffix that names their type.
 */
using System;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using LorsaLin;
using DhObject;

using ZenneZo;
using DhRevitCommon.UITools;
using Autodesk.Revit.DB.ExtensibleStorage;

namespace DhRevitDBBCommon.Materialen
{
    [Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    public class DhRvMatData
    {

        #region opslag BELNELOR Materiaal ID en CADCODE
        /// <summary>
        /// Set as the application GUID of the schema in BuildSchemaMateriaalId; changing it would
        /// produce a schema definition that differs from one already registered under the same
        /// schema GUID.
        /// </summary>
        private static Guid ApplicationGuid = new Guid("71BDF1B0-46D8-43F1-BE45-4A9A5A3853F4");

        /// <summary>
        /// Identifies the schema that holds the MateriaalID and CADCODE fields; Schema.Lookup uses
        /// it to find a schema that is already registered before a new one is built.
        /// </summary>
        private static System.Guid SchemaMateriaalIdGuidVersie1 = new Guid("6308EF08-F354-438D-B723-00CFBE0E0EB0");

        /// <summary>
        /// Cached schema shared by every call in the process; it stays null until
        /// InitialiseerSchemaMateriaalId runs and is never reset afterwards.
        /// </summary>
        private static Schema schema = null;
        #endregion opslag MateriaalID

        #region Datareferenties

        /// <summary>
        /// Maak een Entity met BELNELOR Materiaal ID informatie. Bewaar deze aan het Material object.
        /// </summary>
        /// <param name="werkDocument">Het Revit Document</param>
        /// <param name="MaterialElementId">De ElementId van het Material</param>
        /// <param name="MateriaalId">De Guid ID van het BELNELOR Materiaal</param>
        public static void ZetBELNELORMateriaalIdInMaterial(Autodesk.Revit.DB.Document werkDocument,
                                                       ElementId MaterialElementId,
                                                       System.Guid MateriaalId)
        {
            Autodesk.Revit.DB.ExtensibleStorage.Entity entity = null;
            // An empty Guid leaves entity null, so nothing is written and any entity already on
            // the material stays as it was.
            if (MateriaalId != System.Guid.Empty)
            {
                DhRvMatData.InitialiseerSchemaMateriaalId(werkDocument);
                // A new entity starts with empty fields; assigning it later replaces the whole
                // stored entity of this schema on the element, not single fields.
                entity = new Entity(schema);

                Field f1 = schema.GetField("MateriaalID");
                if (f1 != null)
                {
                    // The Guid is stored as text in its default hyphenated 36-character form,
                    // which the Guid constructor in GeefBELNELORGrondstofDataUitMaterial can parse
                    // back.
                    entity.setEntityString(f1, MateriaalId.ToString());
                }
                try
                {
                    Field f2 = schema.GetField("CADCODE");
                    if (f2 != null)
                    {
                        // CADCODE is always written as an empty string, so writing a new ID clears
                        // any code stored earlier; any failure here is swallowed and the
                        // MateriaalID field is still written.
                        entity.setEntityString(f2, "");
                    }
                }
                catch (System.Exception)
                {
                }
            }

            if (entity != null && MaterialElementId != null && MaterialElementId != ElementId.InvalidElementId)
            {
                Element el = werkDocument.GetElement(MaterialElementId);
                if (el != null)
                {
                    // Changes the model, so the caller must have a Revit transaction open.
                    el.SetEntity(entity); // set the Entity to the element
                }
            }
        }

        /// <summary>
        /// Probeer het BELNELOR materiaal ID te lezen uit het Revit Material object
        /// </summary>
        /// <param name="Mat">Het Material object</param>
        /// <param name="MateriaalId">Id die uit de entity van het Material object word gelezen, output</param>
        public static void GeefBELNELORGrondstofDataUitMaterial(Autodesk.Revit.DB.Document werkDocument,
                                                           Autodesk.Revit.DB.Material Mat,
                                                           ref System.Guid MateriaalId)
        {
            // Makes sure the static schema exists before GetEntity uses it.
            InitialiseerSchemaMateriaalId(werkDocument);
            if (Mat != null)
            {
                // An element without stored data of this schema yields an entity whose Schema is
                // null, which the next check filters out.
                Entity entity = Mat.GetEntity(schema);
                if (entity.Schema != null) // it sometimes happens

                {
                    foreach (Field field in schema.ListFields())
                    {
                        // Fields are matched by substring of their name; MateriaalId is
                        // overwritten only when a value is found, so the caller's value survives
                        // when the material has no entity.
                        if (field.FieldName.Contains("MateriaalID"))
                        {
                            System.String valueStringBELNELOR = entity.Get<System.String>(schema.GetField(field.FieldName));
                            MateriaalId = new Guid(valueStringBELNELOR);
                        }
                        if (field.FieldName.Contains("CADCODE"))
                        {
                            System.String valueStringCadCode = entity.Get<System.String>(schema.GetField(field.FieldName));
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Runs only once per process: after the first call the cached schema is returned at once,
        /// and the document argument is not consulted.
        /// </summary>
        public static void InitialiseerSchemaMateriaalId(Autodesk.Revit.DB.Document doc)
        {
            if (schema != null)
            {
                return;
            }

            schema = Schema.Lookup(SchemaMateriaalIdGuidVersie1);
            if (schema == null)
            {
                // No schema with this GUID is registered yet, so one is built and registered;
                // later Lookup calls will find it.
                schema = BuildSchemaMateriaalId(1, SchemaMateriaalIdGuidVersie1);
            }
        }

        internal static Schema BuildSchemaMateriaalId(int version, System.Guid schemaGuid)
        {
            // Both fields are plain strings with public read and write access, so any add-in may
            // read or change them.
            SchemaBuilder schemaBuilder = new SchemaBuilder(schemaGuid);
            schemaBuilder.SetReadAccessLevel(AccessLevel.Public);
            schemaBuilder.SetWriteAccessLevel(AccessLevel.Public);
            schemaBuilder.SetSchemaName("MATERIAALID");
            schemaBuilder.AddSimpleField("MateriaalID", typeof(string)).SetDocumentation("MateriaalID");
            schemaBuilder.AddSimpleField("CADCODE", typeof(string)).SetDocumentation("CADCODE");
            schemaBuilder.SetApplicationGUID(ApplicationGuid);

            // Finish registers the schema in memory; a second build with the same GUID is avoided
            // by the Lookup in InitialiseerSchemaMateriaalId.
            return schemaBuilder.Finish();
        }
        #endregion DataReferenties       


        #region Relevante methoden voor het eigenschappenframe van een wissellaag


        /// <summary>
        /// Turns one property of a raw material into the "value=X" string that
        /// ZetMateriaalDefinitie parses, where X is 0 for integers, 2 for strings and 1 for other
        /// numbers; the property is found by its ObjectId or, failing that, by a case-insensitive
        /// name match.
        /// </summary>
        private static string MaakValueStringVanGrondstofEigenschap(DhDeelObject grondstof,
                                                           string BELNELORName,
                                                          string BELNELORGuid,
                                                           string unit)
        {
            string valueString = string.Empty;

            DhObject.DhItem prop = null;
            System.Guid guid;
            try
            {
                // A name that is not a valid Guid makes the constructor throw; the catch then
                // falls back to Guid.Empty and the search relies on the name.
                guid = new Guid(BELNELORGuid);
            }
            catch (System.Exception)
            {
                guid = Guid.Empty;
            }

            if (0 == string.Compare("kleur", BELNELORName, true))
            {
                foreach (DhItem item in grondstof.Items)
                {
                    if (item.WaardeType == eItemWaardeType.DhKleur)
                    {
                        break;
                    }
                }
                return valueString; // hebben we nog niet geimplementeerd
            }      



            foreach (DhItem i in grondstof.Items)
            {
               
                if (i.ObjectId == guid || 0 == string.Compare(i.Naam, BELNELORName, true))
                {
                    prop = i;
                    break;
                }
            }


            if (prop == null)
            {
                return valueString;
            }

            // A property with no value, default or flat-rate value gives an empty string, which
            // ZetMateriaalDefinitie ignores.
            if (prop.Waarde == null && prop.DefaultWaarde == null && prop.ForfaitaireWaarde == null)
            {
                return valueString;
            }

            // A caller-supplied unit is used as given; only an empty one is chosen from the value
            // type.
            if (unit == null || unit.Length <= 0)
            {
                if (prop.WaardeType == eItemWaardeType.DhInt)
                {
                    unit = "=0"; // als het een geheel getal is dan hebben we geen engineering units
                }
                else if (prop.WaardeType == eItemWaardeType.DhString)
                {
                    unit = "=2"; // als het een string is dan hebben we geen engineering units
                }
                else
                {
                    unit = "=1"; // in alle overige gevallen gebruiken we metric engineering units
                }
            }

            // Values are taken in order of precedence: actual value, then default, then flat-rate
            // value; the casts need the stored object to be a boxed double.
            if (prop.WaardeType == eItemWaardeType.DhBereik)
            {
                double werkWaarde;
                if (prop.Waarde != null)
                {
                    werkWaarde = (double)prop.Waarde;
                }
                else if (prop.DefaultWaarde != null)
                {
                    werkWaarde = (double)prop.DefaultWaarde;
                }
                else if (prop.ForfaitaireWaarde != null)
                {
                    werkWaarde = (double)prop.ForfaitaireWaarde;
                }
                else
                {
                    werkWaarde = 0.0;
                }

                // N2 rounds to two decimals and adds group separators of the current culture, e.g.
                // 0.035 with unit "=1" becomes "0.04=1" and 1234.5 becomes "1,234.50=1" in an
                // English culture.
                valueString = string.Format("{0}{1}", werkWaarde.ToString("N2"), unit);
            }
            else if (prop.WaardeType == eItemWaardeType.DhInt)
            {
                if (prop.Waarde != null)
                {
                    // A boxed int, e.g. 12 with unit "=0", becomes "12=0".
                    valueString = string.Format("{0}{1}", (int)prop.Waarde, unit);
                }
                else if (prop.DefaultWaarde != null)
                {
                    valueString = string.Format("{0}{1}", (int)prop.DefaultWaarde, unit);
                }
                else if (prop.ForfaitaireWaarde != null)
                {
                    valueString = string.Format("{0}{1}", (int)prop.ForfaitaireWaarde, unit);
                }
            }
            else if (prop.WaardeType == eItemWaardeType.DhString)
            {
                // Strings are returned without the unit suffix; the flat-rate string is used only
                // when the property has its own flat-rate value.
                if (prop.Waarde != null)
                {
                    valueString = prop.Waarde as string;
                }
                else if (prop.DefaultWaarde != null)
                {
                    valueString = prop.DefaultWaarde as string;
                }
                else if ((prop.HeeftEigenForfaitaireWaarde == true) && (prop.ForfaitaireWaarde != null))
                {
                    valueString = prop.ForfaitaireWaarde as string;
                }
            }
            else
            {
                double werkWaarde;
                if (prop.Waarde != null)
                {
                    werkWaarde = (double)prop.Waarde;
                }
                else if (prop.DefaultWaarde != null)
                {
                    werkWaarde = (double)prop.DefaultWaarde;
                }
                else if (prop.ForfaitaireWaarde != null)
                {
                    werkWaarde = (double)prop.ForfaitaireWaarde;
                }
                else
                {
                    werkWaarde = 0.0;
                }
                valueString = string.Format("{0}{1}", werkWaarde.ToString("N2"), unit);
            }

            return valueString;
        }

        /// <summary>
        /// vul de properties van het Revit Material object gebaseerd op de Material Berichten eigenschappen 
        /// </summary>
        /// <param name="elementMateriaal">Het Material object te wijzigen in het Revit model</param>
        /// <param name="GrondstofEigenschappen">De eigenschappen object waar we waardes uit halen
        /// om het Material mee in te vullen</param>
        public static void VulAanMateriaalProperties(Autodesk.Revit.DB.Document ProjectDocument,
                                                      Material elementMateriaal,
                                                      DhRvGrondstofEigenschappen GrondstofEigenschappen,
                                                      out string Subclass, out string Description)
        {
            // Without a material there is nothing to fill, and both outputs are still set because
            // they are out parameters.
            if (elementMateriaal == null)
            {
                Subclass = System.String.Empty;
                Description = System.String.Empty;
                return;
            }

            // The three steps run inside a PerfTimer scope that is disposed when they finish; only
            // the thermal/physical step produces Subclass and Description.
            using (PerfTimer perfTimer = new PerfTimer("VulAanMateriaalProperties"))
            {
                VulAanMateriaalPropertiesIdentity(elementMateriaal, GrondstofEigenschappen);
                VulAanMateriaalPropertiesGraphics(elementMateriaal, GrondstofEigenschappen);
                VulAanMateriaalThermalEnPhysical(ProjectDocument, elementMateriaal, GrondstofEigenschappen, out Subclass, out Description);
            }
        }

        public static void VulAanMateriaalPropertiesIdentity(Autodesk.Revit.DB.Material elementMateriaal,
                                                            DhRvGrondstofEigenschappen GrondstofEigenschappen)
        {
            // Only written when the text differs from the current value, so an unchanged material
            // is not modified.
            ZetAlgemeneDefinitie(elementMateriaal, BuiltInParameter.ALL_MODEL_MODEL, "SellaVel Bibliotheek");
            ZetAlgemeneDefinitie(elementMateriaal, BuiltInParameter.ALL_MODEL_MANUFACTURER, "www.materiaalbibliotheek.example");
            elementMateriaal.MaterialCategory = "Generic";
            elementMateriaal.MaterialClass = "BELNELOR class";

            string materiaalNaam = GrondstofEigenschappen.Naam;
            // The description gets the raw material's name; the same name also goes into the
            // Uniformat code below.
            elementMateriaal.get_Parameter(BuiltInParameter.ALL_MODEL_DESCRIPTION).Set(materiaalNaam);
            // This overwrites the "SellaVel Bibliotheek" model value set above, using the
            // manufacturer or "BELNELOR".
            elementMateriaal.get_Parameter(BuiltInParameter.ALL_MODEL_MODEL).Set(
        String.IsNullOrEmpty(GrondstofEigenschappen.Fabrikant) ? "BELNELOR" : GrondstofEigenschappen.Fabrikant);

            Autodesk.Revit.DB.Parameter params1 = elementMateriaal.get_Parameter(BuiltInParameter.UNIFORMAT_CODE);
            params1.Set(materiaalNaam);
        }

        public static void VulAanMateriaalPropertiesGraphics(Autodesk.Revit.DB.Material elementMateriaal,
                                                             DhRvGrondstofEigenschappen GrondstofEigenschappen)
        {
            return;
        }

        public static void VulAanMateriaalPropertiesAppearance(Autodesk.Revit.DB.Material elementMateriaal,
                                                               DhRvGrondstofEigenschappen GrondstofEigenschappen)
        {
            return;
        }

        /// <summary>
        /// Assigns thermal and structural assets named by the raw material; Subclass and
        /// Description come from the thermal property set and stay empty when no thermal asset is
        /// assigned.
        /// </summary>
        public static void VulAanMateriaalThermalEnPhysical(Autodesk.Revit.DB.Document ProjectDocument,
                                                           Autodesk.Revit.DB.Material Materiaal,
                                                           DhRvGrondstofEigenschappen GrondstofEigenschappen,
                                                           out string Subclass, out string Description)
        {
            Description = string.Empty;
            Subclass = string.Empty;

            bool bHaveOpenedDocMaterials=false;
            // Remembers the current project path so it can be restored after the materials file is
            // closed; an open document whose path differs from the configured one takes
            // precedence.
            string currentProjectFileName = ZenneZo.ProjectUtils.GeefMap(ZenneZo.ProjectUtils.ConfigNivo.Project, ZenneZo.ProjectUtils.ConfigMap.Map);
            if (ProjectDocument != null && ProjectDocument.IsValidObject && currentProjectFileName != ProjectDocument.PathName)
            {
                currentProjectFileName = ProjectDocument.PathName;
            }
            // Path of the reference file with materials; whether it exists decides whether a
            // missing asset can be looked up there.
            string docMaterialFileNamePath = ZenneZo.ProjectUtils.GeefNLRSMaterialenRVTPad(ProjectDocument);
            bool docMaterialFileExists= System.IO.File.Exists(docMaterialFileNamePath);

            Autodesk.Revit.DB.Document docMaterials=null;

            if (!string.IsNullOrEmpty(GrondstofEigenschappen.ThermalAsset))
            {
                // Looks for a property set with this name in the project document first.
                PropertySetElement propSetElem = Utils.GeefPropertySetMetNaam(ProjectDocument, GrondstofEigenschappen.ThermalAsset);


                if (propSetElem==null && docMaterialFileExists==true)
                {

                    // The document-opened reactor flag is switched off while the materials file
                    // opens, so the add-in's own open handling does not act on it, and switched on
                    // again afterwards.
                    ProjectUtils.OnDocumentOpenedReactorActief = false;
                    docMaterials = ProjectDocument.Application.OpenDocumentFile(docMaterialFileNamePath);
                    ProjectUtils.OnDocumentOpenedReactorActief = true;
                    // Marks the file as open, so the physical step reuses it and the end of the
                    // method closes it.
                    bHaveOpenedDocMaterials = true;

                    propSetElem = Utils.GeefPropertySetMetNaam(docMaterials, GrondstofEigenschappen.ThermalAsset);
                }

                if (propSetElem != null)
                {
                    // A property set from the reference file is copied into a new one in the
                    // material's own document, because an element that lives there cannot be
                    // assigned to a project material. One already in that document is used as is.
                    ThermalAsset thermalAsset = propSetElem.GetThermalAsset().Copy();
                    try
                    {
                        // Reading Subclass and Description below comes from the source property
                        // set, whichever document it lives in; any exception in this block leaves
                        // the thermal aspect as it was.
                        PropertySetElement thermalAssetElement = propSetElem.Document.Equals(Materiaal.Document) ? propSetElem : PropertySetElement.Create(Materiaal.Document, thermalAsset);

                        Autodesk.Revit.DB.Parameter paramSubClass = propSetElem.get_Parameter(BuiltInParameter.PROPERTY_SET_CLASS);
                        if (paramSubClass != null)
                        {
                            Subclass = paramSubClass.AsString();
                        }
                        Autodesk.Revit.DB.Parameter paramDescription = propSetElem.get_Parameter(BuiltInParameter.ASSET_DESCRIPTION);
                        if (paramDescription != null)
                        {
                            Description = paramDescription.AsString();
                        }


                        // Links the material to the thermal asset in its own document.
                        Materiaal.SetMaterialAspectByPropertySet(MaterialAspect.Thermal, thermalAssetElement.Id);
                    }
                    catch (Exception)
                    {
                
                    }

                }
            }

            if (!string.IsNullOrEmpty(GrondstofEigenschappen.PhysicalAsset))
            {
                PropertySetElement propSetElem = Utils.GeefPropertySetMetNaam(ProjectDocument, GrondstofEigenschappen.PhysicalAsset);

                // The physical lookup follows the same path as the thermal one, opening the
                // materials file only when the thermal step did not already open it.
                if (propSetElem == null & docMaterialFileExists==true)
                {
                    if (!bHaveOpenedDocMaterials & docMaterialFileExists==true)
                    {

                        ProjectUtils.OnDocumentOpenedReactorActief = false;
                        docMaterials = ProjectDocument.Application.OpenDocumentFile(docMaterialFileNamePath);
                        ProjectUtils.OnDocumentOpenedReactorActief = true;

                        bHaveOpenedDocMaterials = true;
                    }

                    // docMaterials is the document opened either here or in the thermal step.
                    propSetElem = Utils.GeefPropertySetMetNaam(docMaterials, GrondstofEigenschappen.PhysicalAsset);
                }

                if (propSetElem != null)
                {
                    StructuralAsset structuralAsset = propSetElem.GetStructuralAsset().Copy();
                    try
                    {
                        // As for the thermal asset, a property set from the materials file is
                        // copied into the material's document before it is assigned.
                        PropertySetElement structuralAssetElement = propSetElem.Document.Equals(Materiaal.Document) ? propSetElem : PropertySetElement.Create(Materiaal.Document, structuralAsset);
                        Materiaal.SetMaterialAspectByPropertySet(MaterialAspect.Structural, structuralAssetElement.Id);
                    }
                    catch (Exception)
                    {
                        
                    }
                }

            }


            // The materials file is closed without saving; only when closing succeeds is the
            // remembered project path selected again.
            if (bHaveOpenedDocMaterials && docMaterials.Close(false))
            {
                bHaveOpenedDocMaterials = false;
                if (!string.IsNullOrEmpty(currentProjectFileName))
                {
                    ProjectUtils.ZetProject(currentProjectFileName);
                }
            }
        }

        /// <summary>
        /// Writes a text value to a built-in parameter of the material, skipping a null material,
        /// an empty value, a missing parameter or a value that already matches.
        /// </summary>
        public static void ZetAlgemeneDefinitie(Autodesk.Revit.DB.Material elementMateriaal, BuiltInParameter par, string waardeString)
        {
            if (elementMateriaal == null)
            {
                return;
            }
            if (waardeString == null || waardeString.Length <= 0)
            {
                return;
            }

            Autodesk.Revit.DB.Parameter params1 = elementMateriaal.get_Parameter(par);
            if (params1 != null)
            {
                // String parameters are compared and set directly; other storage types are
                // compared with their formatted display text and set through SetValueString, which
                // parses the text in display units.
                if (params1.StorageType == StorageType.String)
                {
                    if (0 != string.Compare(params1.AsString(), waardeString))
                    {
                        params1.Set(waardeString);
                    }
                }
                else
                {
                    if (0 != string.Compare(params1.AsValueString(), waardeString))
                    {
                        params1.SetValueString(waardeString);
                    }
                }
            }
        }

        /// <summary>
        /// Sets colour or transparency from text by a case-insensitive property name; any other
        /// name does nothing.
        /// </summary>
        private static void ZetAlgemeneDefinitie(Autodesk.Revit.DB.Material elementMateriaal, string par2, string waardeString)
        {
            if (elementMateriaal == null)
            {
                return;
            }
            if (par2 == null || par2.Length <= 0)
            {
                return;
            }

            if (waardeString == null || waardeString.Length <= 0)
            {
                return;
            }

            if (0 == string.Compare(par2, "kleur", true))
            {
                // Expects "red,green,blue" with each part 0 to 255, e.g. "200,100,50"; fewer than
                // three parts or a part outside the byte range throws.
                string[] value = waardeString.Split(',');
                byte red = byte.Parse(value[0]);
                byte green = byte.Parse(value[1]);
                byte blue = byte.Parse(value[2]);
                Autodesk.Revit.DB.Color color = new Autodesk.Revit.DB.Color(red, green, blue);
                elementMateriaal.Color = color;
            }
            if (0 == string.Compare(par2, "transparantie", true))
            {
                // Revit's Transparency takes a whole number from 0 to 100.
                int transparentie = int.Parse(waardeString);
                elementMateriaal.Transparency = transparentie;
            }
        }

        /// <summary>
        /// Writes one value to the same built-in parameter of the thermal asset and then of the
        /// structural asset; ivalue uses the "value=X" format built by
        /// MaakValueStringVanGrondstofEigenschap, and scale converts lengths before conversion to
        /// internal units.
        /// </summary>
        private static void ZetMateriaalDefinitie(Autodesk.Revit.DB.Material elementMateriaal, BuiltInParameter par, string ivalue, double scale)
        {
            PropertySetElement psetel = null;
            Autodesk.Revit.DB.Parameter params1 = null;
            ElementId thermophysId = null;

            if (ivalue == null || ivalue.Length <= 0)
            {
                return;
            }

            for (int i = 0; i < 2; i++)
            {
                // A fresh copy per pass, because the suffix is cut off below and the second pass
                // needs the full string again.
                string valueString = ivalue; // Revit durft deze niet te wijzigen 
                if (0 == i)
                {
                    thermophysId = elementMateriaal.ThermalAssetId;
                }
                else if (1 == i)
                {
                    thermophysId = elementMateriaal.StructuralAssetId;
                }
                else
                {
                    return;
                }

                // When an asset id does not resolve to a property set the whole method returns, so
                // a material without a thermal asset never reaches the structural one.
                psetel = elementMateriaal.Document.GetElement(thermophysId) as PropertySetElement;
                if (psetel == null)
                {
                    return;
                }
                params1 = psetel.get_Parameter(par);
                if (params1 != null)
                {
                    // The suffix is recognised only when the string has at least one character
                    // before "=X", e.g. "12=0": length 4, position 2 holds '=', unit '0', value
                    // "12".
                    int istrlen = valueString.Length - 2;
                    if (istrlen > 0 && valueString[istrlen] == '=')
                    {
                        char unit = valueString.Last();
                        valueString = valueString.Substring(0, valueString.Length - 2);
                        if ('0' == unit)
                        {
                            int intvalue = int.Parse(valueString);
                            params1.Set(intvalue);
                        }
                        else if ('2' == unit)
                        {
                            params1.Set(valueString);
                        }
                        else
                        {
                            double dvalue = double.Parse(valueString);
                            double dscale = System.Math.Abs(scale);
                            // Scale is applied only when it is neither about zero nor about one,
                            // and with its sign, e.g. "1500.00=1" with scale 0.001 gives 1.5.
                            if (dscale > 0.000001 && System.Math.Abs(dscale - 1.0) > 0.000001)
                            {
                                dvalue *= scale;   // in het algemeen zijn we hier bezig van mm naar feet (model unit) te converteren
                            }

                            try
                            {
                                // When conversion to internal units throws, the unconverted value
                                // is written.
                                dvalue = RevitVersieOndersteuning.ConvertToInternalUnits(params1, dvalue);

                            }
                            catch (Exception)
                            {
                            }

                            params1.Set(dvalue);
                        }
                    }
                    else
                    {
                        // Strings without the suffix are handed to Revit as display text in the
                        // document's units.
                        params1.SetValueString(valueString);
                    }
                }
            }
        }
        #endregion // haal Material uit Module op
    }
}
