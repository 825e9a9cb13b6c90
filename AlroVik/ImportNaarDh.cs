using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using ZenneZo;
using LorsaLin;
using DhRevitCommonUI;
using SolbeDex;
using SharedParameters;
using System.IO;
using Utils = DhRevitCommon.Utils;


namespace AlroVik
{
    /// <summary>
    /// RfaFormulaInstantieparameter, m_VerwerkteEigenschappen and m_FamMgr are static fields.
    /// Interleaved runs over different family documents therefore read and overwrite the same
    /// values.
    /// </summary>
    public static class ImportNaarDh
    {
        /// <summary>
        /// Laadt een lijst van typecatalogueeigenschappen voor een specifieke familie en categorie.
        /// </summary>
        /// <param name="doc"> Het projectdocument waarmee de familie is geplaatst of geladen. </param>
        /// <param name="FamilyNaam"> De naam van de familie waarvoor de eigenschappen worden geladen. </param>
        /// <param name="CatalogTemplate"> Het pad naar de template van het typecatalogusbestand. </param>
        /// <param name="zoekNaam"> De naam van het type waarnaar wordt gezocht in de typecatalogus. </param>
        /// <param name="RevitTypeCatalogContent"> De inhoud van het typecatalogusbestand. </param>
        /// <returns>Een lijst van eigenschappen uit de typecatalogus.</returns>
        public static List<EigenschapDh> LaadTypeCatalog(Document doc, string FamilyNaam, String CatalogTemplate, string zoekNaam, string RevitTypeCatalogContent)
        {
            // Code for loading exported BCB type Catalog into BCB-parameter-list
            List<EigenschapDh> BCBParameters = new List<EigenschapDh>();
            // Only the existence of the template path is checked. The rows that are parsed come
            // from RevitTypeCatalogContent. A missing template file, or an empty or null zoekNaam,
            // yields an empty list without reading the content.
            if (File.Exists(CatalogTemplate) && !String.IsNullOrEmpty(zoekNaam)) // if Catalog exist
            {
                String[] lines = RevitTypeCatalogContent.Split('\n');

                // Every row whose name matches is expanded, not just the first. A catalog that has
                // the same type name on two rows returns both sets of properties, one after the
                // other.
                for (int linenr = 1; linenr < lines.Length; linenr++)
                {
                    string line = lines[linenr];

                    int BCBElementLength = line.IndexOf(";");
                    // Lines without a semicolon cannot carry a type name and are skipped. This
                    // includes an empty final line after the last newline.
                    if (BCBElementLength < 0) continue;
                    // The type name is the text before the first semicolon. It is compared with
                    // zoekNaam using invariant-culture case folding, so a row starting with
                    // 'TypeA;' matches zoekNaam 'typea'.
                    if (line.Substring(0, BCBElementLength).Equals(zoekNaam, StringComparison.InvariantCultureIgnoreCase))
                    {
                        String[] ColNames = lines[0].Split(';');
                        String[] Cols = line.Split(';');

                        // Column 0 holds the type name, so property columns start at index 1. Cols
                        // is indexed by header position, so a row needs at least as many cells as
                        // the header; this indexing sits outside the try below.
                        for (int ColNr = 1; ColNr < ColNames.Length; ColNr++)
                        {
                            String CatalogColumn = ColNames[ColNr];
                            String CatalogColumnValue = Cols[ColNr];
                            // A header cell is split on '#'. Part 0 is the property name, part 2
                            // is the type code compared with the Utils type strings, and part 4 is
                            // the translated name. A cell 'a#b#c#d#e' gives name 'a', type code
                            // 'c' and translated name 'e'. A cell with fewer than five parts
                            // throws here.
                            string[] CatalogNameSplit = CatalogColumn.Split('#');
                            string CatalogColumnName = CatalogNameSplit[0];
                            string CatalogColumnUnit = CatalogNameSplit[2];
                            string CatalogColumnNameTranslated = CatalogNameSplit[4];

                            try
                            {
                                eItemWaardeType itemWaardeType = eItemWaardeType.DhOnbepaald;
                                // The five numeric type codes become DhDouble, and their decimal
                                // comma is replaced by a point, so a catalog value '12,5' is
                                // stored as '12.5'. Integer and yes/no codes keep their text. Any
                                // other code, including an empty one, falls through to DhString.
                                if (CatalogColumnUnit == Utils.ParameterTypeVolume()
                                    || CatalogColumnUnit == Utils.ParameterTypeLength()
                                    || CatalogColumnUnit == Utils.ParameterTypeNumber()
                                    || CatalogColumnUnit == Utils.ParameterTypeElectricalWattage()
                                    || CatalogColumnUnit == Utils.ParameterTypeHVACAirflow())
                                {
                                    itemWaardeType = eItemWaardeType.DhDouble;
                                    CatalogColumnValue = CatalogColumnValue.Replace(',', '.');
                                }
                                else if (CatalogColumnUnit == Utils.ParameterTypeInteger())
                                {
                                    itemWaardeType = eItemWaardeType.DhInt;
                                }
                                else if (CatalogColumnUnit == Utils.ParameterTypeYesNo())
                                {
                                    itemWaardeType = eItemWaardeType.DhBool;
                                }
                                else
                                {
                                    itemWaardeType = eItemWaardeType.DhString;
                                }

                                // The value type is passed as the enum name text, for example
                                // 'DhDouble'. Every catalog property is created as a Family kind
                                // property carrying the translated column name.
                                EigenschapDh eigenschap = new EigenschapDh(CatalogColumnName, itemWaardeType.ToString(), CatalogColumnValue, null, false, ParameterSoort.Family, true, CatalogColumnNameTranslated, false);
                                BCBParameters.Add(eigenschap);
                            }
                            catch (Exception e)
                            {
                                e.ToString();
                            }

                        }
                    }
                }
            }

            return BCBParameters;
        }


        /// <summary>
        /// Controleert en verwerkt parameter/eigenschap-namen voor een gegeven gebouw element (bv. een familie).
        /// </summary>
        /// <param name="ProjDocument">Document met geselecteerde DH-gebouwelementen.</param>
        /// <param name="FamDoc">Document met het geopende gebouwelement</param>
        /// <param name="EigVanDh">Eigenschap van het gebouwelement namelijk de eigenschap lijst.</param>
        public static void CheckParameterNamen(Document ProjDocument, Document FamDoc, EigenschapVanDh EigVanDh)
        {
            // Only the property list of EigVanDh is used. The call renames properties and sets
            // unit flags without writing anything to FamDoc.
            VerwerkBCBParameterNamen(ProjDocument, FamDoc, EigVanDh.Eigenschappen);
        }
        /// <summary>
        /// Verwerkt eigenschappen voor een ge-edit gebouw element (bv. family en type) te behandelen Revit-object.
        /// </summary>
        /// <param name="ProjDocument">Document met geselecteerde DH-gebouwelementen.</param>
        /// <param name="FamDoc">Document met het geopende gebouwelement</param>
        /// <param name="Eigenschappen">Eigenschappen van het gebouwelement namelijk de eigenschap lijst</param>
        /// <param name="readOnly">Geeft aan of de eigenschappen alleen-lezen mogen zijn.</param>
        /// <param name="InclAanmakenEnFormules">Geeft aan of de eigenschappen mogen worden aangemaakt en/of formules worden toegepast.</param>
        /// <param name="progress">Toont de voortgang van het verwerken.</param>
        /// <param name="category">De categorie waaraan de parameters in het project worden gekoppeld.</param>
        public static void VerwerkEigenschappen(Document ProjDocument, Document FamDoc, List<EigenschapDh> Eigenschappen, bool readOnly, bool InclAanmakenEnFormules, FormVoortgang progress, BuiltInCategory category = BuiltInCategory.INVALID)
        {
            // A null family document, or an empty or null property list, ends the call before the
            // shared parameter file setting is read or changed.
            if (FamDoc == null) return;

            if (Eigenschappen == null || Eigenschappen.Count == 0)
            {
                return;
            }
            FamilyManager famMgr;
            string plaatsingsPunt;
            string famType;
            List<FamilyParameter> dimList;

            // Family documents are filled parameter by parameter through VerwerkBCBParameters. Any
            // other document, normally a project, takes the binding path further down.
            if (FamDoc.IsFamilyDocument)
            {
                famMgr = FamDoc.FamilyManager;

                // The family name is the document title without its extension. When the family has
                // no current type, that name also serves as the type name handed to
                // Utils.ZetFamilyType before any value is written.
                plaatsingsPunt = Path.GetFileNameWithoutExtension(FamDoc.Title);
                famType = famMgr.CurrentType == null ? plaatsingsPunt : famMgr.CurrentType.Name;
                // dimList starts empty and nothing in this call fills it. The dimension-matching
                // step in ZetParameterWaarde needs a non-empty list, so it does not run on this
                // path.
                dimList = new List<FamilyParameter>();
                Utils.ZetFamilyType(FamDoc, plaatsingsPunt, famType);
                // The current shared parameter file is remembered because the processing below can
                // switch files per parameter kind. If reading it fails, the name stays empty and
                // the restore in finally is skipped.
                string vorigGedeeldeParmBestand = string.Empty;
                try
                {
                    vorigGedeeldeParmBestand = ProjDocument.Application.SharedParametersFilename;
                }
                catch (Exception e)
                {
                    e.Message.ToString();
                }
                try
                {
                    // An exception from any property stops the remaining properties but is not
                    // passed to the caller. The finally block still puts the original shared
                    // parameter file back.
                    VerwerkBCBParameters(ProjDocument, FamDoc, Eigenschappen, readOnly, dimList, InclAanmakenEnFormules, progress);
                }
                catch (Exception e)
                {
                    e.Message.ToString();
                }
                finally
                {
                    // Restoring happens only when a file was known and a different one is set now.
                    // OpenSharedParameterFile is called after setting the name so the application
                    // works with the restored file again.
                    if (!String.IsNullOrEmpty(vorigGedeeldeParmBestand) && ProjDocument.Application.SharedParametersFilename != vorigGedeeldeParmBestand)
                    {
                        ProjDocument.Application.SharedParametersFilename = vorigGedeeldeParmBestand;
                        ProjDocument.Application.OpenSharedParameterFile();
                    }
                }
                // Returning here keeps family documents out of the project binding path below.
                return;
            }

            // Fallback: project of iets anders en mogelijk gedeelde parameters verwerken
            string prevGedeeldeParmBestand = ProjDocument.Application.SharedParametersFilename;

            try
            {
                DefinitionGroup otherShardGroup = null;
                // All properties are bound as type parameters to the single category named by the
                // category argument. Its default INVALID is passed on unchanged to getCategory.
                Category cat = ProjDocument.getCategory(category);
                CategorySet catSet = ProjDocument.Application.Create.NewCategorySet();
                catSet.Insert(cat);
                Binding binding = ProjDocument.Application.Create.NewTypeBinding(catSet);

                foreach (EigenschapDh item in Eigenschappen)
                {
                    // eig refers to the same object as item, and SetupEigenschap only changes that
                    // object's members. The AddParameter call below therefore sees the adjusted
                    // name and kind.
                    EigenschapDh eig = item;

                    // On this path every property is treated as linear, with lengths in
                    // millimetres. A property whose NaamEx is 'lengte' is therefore always turned
                    // into an editable, non-formula instance property by SetupEigenschap.
                    bool IsLijnvormig = true;
                    bool lengteinmillimeters = true;

                    // Properties that SetupEigenschap rejects are not bound at all. These are
                    // hidden properties, the linear flag itself, and formula or read-only
                    // properties when InclAanmakenEnFormules is false.
                    if (SetupEigenschap(ref eig, out ParameterMappingProvider ParameterMapping, out string NLRSParameterOmschrijving, out string parameternaam,
                           IsLijnvormig, InclAanmakenEnFormules, readOnly, lengteinmillimeters))
                    {
                        // otherShardGroup is null on the first attempt. Only when AddParameter
                        // reports failure is the 'BCB' group located or created, and that group is
                        // then reused for every later property in the loop.
                        if (!item.AddParameter(ProjDocument, binding, otherShardGroup))
                        {
                            Definition def = null;
                            if (otherShardGroup == null)
                            {
                                // The definition file is requested with SPF_Invalid. Its 'BCB'
                                // group is created when absent, so fallback definitions always end
                                // up in that group.
                                var definitionGroups = SharedParametersBeheer.GetSharedParamsDefFile(ProjDocument, SharedParametersBeheer.SharedParamFileType.SPF_Invalid).Groups;
                                otherShardGroup = definitionGroups.FirstOrDefault(c => c.Name == "BCB");
                                if (otherShardGroup == null)
                                    otherShardGroup = definitionGroups.Create("BCB");
                            }
                            // Definitions are looked up by eig.Naam. A missing one is created as a
                            // plain text definition whose description is its own name, whatever
                            // the property's value type is.
                            def = otherShardGroup.Definitions[eig.Naam];
                            if (def == null)
                            {
                                ExternalDefinitionCreationOptions options = new ExternalDefinitionCreationOptions(eig.Naam, SpecTypeId.String.Text);
                                options.Description = eig.Naam;
                                options.UserModifiable = true;
                                def = otherShardGroup.Definitions.Create(options);
                            }

                            // The type binding built from the single category is attached to the
                            // found or created definition.
                            ProjDocument.ParameterBindings.Insert(def, binding);
                        }
                    }
                }
            }
            catch (Exception)
            { }
            finally
            {
                // Here the previous file name is compared with an empty string. The same restore
                // as on the family path then reopens the original file.
                if ((prevGedeeldeParmBestand != "") && (ProjDocument.Application.SharedParametersFilename != prevGedeeldeParmBestand))
                {
                    ProjDocument.Application.SharedParametersFilename = prevGedeeldeParmBestand;
                    ProjDocument.Application.OpenSharedParameterFile();
                }
            }

            return;
        }
        /// <summary>
        /// De instantieparameter waarnaar een formule kan verwijzen.
        /// </summary>
        public static string RfaFormulaInstantieparameter
        {
            get { return m_RfaFormulaInstantieparameter; }
            private set { m_RfaFormulaInstantieparameter = value; }
        }
        /// <summary>
        /// Holds 'Length' while SetupEigenschap or VerwerkBCBParameterNamen handles a 'lengte'
        /// property of a linear placement, and is cleared for every other property.
        /// MaakFamParameterEnVul reads it to turn a type property into an instance formula.
        /// VerwerkBCBParameters runs all SetupEigenschap calls before any MaakFamParameterEnVul, so
        /// the value seen there is the one left by the last setup call.
        /// </summary>
        private static string m_RfaFormulaInstantieparameter = "";

        /// <summary>
        /// Verwerkt de namen van de BCB-parameters in een Revit-familiedocument zonder waarden aan te passen. Van toepassing op familie bewerken.
        /// </summary>
        /// <param name="ProjDocument">Het projectdocument waaruit de eenheden worden bepaald.</param>
        /// <param name="FamDoc">Het document van de familie waarvan de parameters worden bewerkt.</param>
        /// <param name="BCBParameters">De lijst met BCB-parameters die verwerkt moeten worden.</param>
        public static void VerwerkBCBParameterNamen(Document ProjDocument, Document FamDoc, List<EigenschapDh> BCBParameters)
        {
            // Only names, kinds and unit flags of the properties are changed; no family parameter
            // is created or written. FamDoc must be a family document, because OwnerFamily is read
            // below.
            if (FamDoc == null) return;
            FamilyManager famMgr = FamDoc.FamilyManager;
            // The three unit flags come from the project's unit settings. They are copied onto
            // every property, including ones that the loop skips later.
            bool lengteinmillimeters = Utils.ProjectLengteInMillimeters(ProjDocument);
            bool oppervlakteinmeters = Utils.ProjectOppervlakInMeters(ProjDocument);
            bool inhoudinmeters = Utils.ProjectInhoudInMeters(ProjDocument);


            string asdlijnvorm = "plaatsoptie SOLRADEX lijnvormig";

            string catCategory = FamDoc.OwnerFamily.FamilyCategory.Name;

            // The linear flag is the first property named exactly like the catalog flag. Its
            // Waarde is read with ToString, so that property must carry a non-null value.
            EigenschapDh lijnvormEig = BCBParameters.Where(cata => cata.Naam == asdlijnvorm).FirstOrDefault();

            bool IsLijnvormig =
                lijnvormEig != null &&
                EigenschapDh.GeefLogischeWaarde(lijnvormEig.Waarde.ToString());

            if (!IsLijnvormig)
            {
                // Families in the Structural Framing category count as linear even when the
                // catalog flag is absent or false.
                if (catCategory == "Structural Framing")
                {
                    IsLijnvormig = true;
                }
            }

            foreach (EigenschapDh eig in BCBParameters)
            {
                eig.LengteEenheidmm = lengteinmillimeters;
                eig.OppervlakEenheidm = oppervlakteinmeters;
                eig.InhoudEenheidm = inhoudinmeters;

                // Hidden properties and the linear flag property keep their current parameter
                // name; only their unit flags are updated.
                if (!eig.AltijdTonen) continue;
                if (eig.NaamEx == asdlijnvorm) continue;

                RfaFormulaInstantieparameter = "";
                // Only a property whose NaamEx is exactly 'lengte', on a linear family, is
                // redirected to Revit's 'Length'. It is also made an editable, non-formula
                // instance property.
                if ((eig.NaamEx == "lengte") & IsLijnvormig)
                {
                    RfaFormulaInstantieparameter = "Length";
                    eig.ReadOnly = false;
                    eig.IsFormula = false;
                    eig.IsInstance = true;
                }

                // Mapping goes by Naam first and falls back to NaamEx when Naam has no mapping.
                ParameterMappingProvider ParameterMapping = new ParameterMappingProvider();
                string ReviteerParameterNaam = eig.ParameterNaam;

                string parameternaam = ParameterMapping.GeefParameterNaam(eig.Naam);
                if (String.IsNullOrEmpty(parameternaam))
                {
                    parameternaam = ParameterMapping.GeefParameterNaam(eig.NaamEx);
                }
                string NLRSParameterOmschrijving = String.Empty;
                if (!String.IsNullOrEmpty(parameternaam))
                {

                    if (parameternaam.StartsWith("NLRS"))
                    {
                        string omsch = ParameterMapping.GeefNLRSParameterOmschrijving(parameternaam);
                    }

                    // The kind is looked up only when a mapped name exists. It again goes by Naam,
                    // with NaamEx as fallback when Naam gives Onbepaald. Unmapped properties keep
                    // their kind.
                    eig.ParameterSoort = ParameterMapping.GeefParameterSoort(eig.Naam);
                    if (eig.ParameterSoort == ParameterSoort.Onbepaald)
                    {
                        eig.ParameterSoort = ParameterMapping.GeefParameterSoort(eig.NaamEx);
                    }
                }
                else
                {
                    parameternaam = ReviteerParameterNaam;
                }

                // The name is replaced when the mapping gave a different one, and always for
                // NLRSShared properties.
                if (parameternaam != ReviteerParameterNaam || eig.ParameterSoort == ParameterSoort.NLRSShared)
                {
                    eig.ParameterNaam = parameternaam;
                }
            }
        }
        /// <summary>
        /// Inialiseert native Revit-parameters van de familie
        /// </summary>
        /// <param name="famMgr"></param>
        private static bool NativeParameterInitialisatie(FamilyManager famMgr, string naam, object Waarde, string waardetype = "Lengte", string eenheid = "mm")
        {
            // Writes one value to an existing native family parameter by wrapping it in a
            // temporary 'Lengte' property with unit 'mm'. It returns false when famMgr is null,
            // when the parameter does not exist or is read-only, or when writing throws. It never
            // creates a parameter.
            bool Ok = false;
            if (famMgr == null)
            {
                return Ok;
            }
            try
            {
                List<FamilyParameter> dimList = null;
                EigenschapDh eig = new EigenschapDh(naam, waardetype, null, "", false, ParameterSoort.Family, false, eenheid);

                FamilyParameter fpar = eig.GetParameter(famMgr);
                if (fpar != null)
                {
                    if (!fpar.IsReadOnly)
                    {
                        eig.Waarde = Waarde;
                        eig.ReadOnly = false;
                        // Both documents and dimList are null, so ZetParameterWaarde works only
                        // through famMgr. There is no dimension matching and no element or
                        // material lookup by name.
                        Ok = ZetParameterWaarde(null, null, famMgr, fpar, eig, dimList);
                    }
                }
            }
            catch (Exception e)
            {
                e.Message.ToString();
                Ok = false;
            }
            return Ok;
        }

        /// <summary>
        /// Voorbehandeling van de famMgr zodat basis Revit parameter correct benoemd zijn.
        /// </summary>
        public static void NativeParameterVoorBehandeling(FamilyManager famMgr)
        {
            if (famMgr == null)
            {
                return;
            }
            // The outcome of each attempt picks the next one. When 'r1' can be set, 'r2' is tried;
            // only if that also succeeds do 'x', 'tw' and 'tf' get 2, 4 and 7. A family with 'r1'
            // but no 'r2' gets only r1 = 1.
            if (NativeParameterInitialisatie(famMgr, "r1", 1))
            {
                if (NativeParameterInitialisatie(famMgr, "r2", 1))
                {
                    NativeParameterInitialisatie(famMgr, "x", 2);
                    NativeParameterInitialisatie(famMgr, "tw", 4);
                    NativeParameterInitialisatie(famMgr, "tf", 7);
                }
            }
            else
            {
                // When 'r1' cannot be set, 'Ht', then 'Chamfer', then 't' are tried, stopping at
                // the first one that succeeds.
                if (!NativeParameterInitialisatie(famMgr, "Ht", 100))
                {
                    if (!NativeParameterInitialisatie(famMgr, "Chamfer", 0))
                    {
                        NativeParameterInitialisatie(famMgr, "t", 1);
                    }
                }
            }
        }
        /// <summary>
        /// Unieke specifieke naam van SOLRADEX lijnvormige parameter uit catalogus.
        /// </summary>
        /// <returns>De naam van artikelparameter SOLRADEX lijnvormig.</returns>
        private static string asdlijnvorm()
        {
            // Same text as the local asdlijnvorm string in VerwerkBCBParameterNamen. Both must
            // stay equal for the flag to be recognised and skipped in both places.
            return "plaatsoptie SOLRADEX lijnvormig";
        }
        /// <summary>
        /// Controleert of het te verwerken Revit-object (gebouwelement, family...) lijnvormig is.
        /// </summary>
        /// <param name="FamDoc">Document met het geopende gebouwelement</param>
        /// <param name="BCBParameters">Lijst met catalogus-eigenschappen.</param>
        /// <returns>True als het Revit-object lijnvormig is.</returns>
        private static bool IsLijnvormigePlaatsing(Document FamDoc, List<EigenschapDh> BCBParameters, FamilyManager famMgr)
        {
            // Three sources make a placement linear, checked in order: the catalog flag property,
            // the Structural Framing category, and a family length parameter as described below. A
            // null or no longer valid document returns false before any of them is read.
            if (FamDoc == null || !FamDoc.IsValidObject) return false;
            string catCategory = FamDoc.OwnerFamily.FamilyCategory.Name;

            EigenschapDh lijnvormEig = BCBParameters.Where(cata => cata.Naam == asdlijnvorm()).FirstOrDefault();

            bool IsLijnvormig =
                lijnvormEig != null &&
                EigenschapDh.GeefLogischeWaarde(lijnvormEig.Waarde.ToString());

            if (!IsLijnvormig)
            {
                if (catCategory == "Structural Framing")
                {
                    IsLijnvormig = true;
                }
            }

            // Kijken of Familyparameter "lengte" of "nlrs_c_lengte" instance is, dan is geheel SOLRADEX-lijnvormig
            if (!IsLijnvormig)
            {
                if (famMgr == null) famMgr = FamDoc.FamilyManager;
                if (famMgr != null)
                {
                    // A length-type parameter named 'lengte', 'nlrs_c_lengte' or 'length', in any
                    // casing, counts only when it is an instance parameter stored as a double. The
                    // first such parameter ends the search.
                    foreach (FamilyParameter famParam in famMgr.Parameters)
                    {
                        if (famParam == null) continue;

                        if (Utils.ParDefIsLength(famParam))
                        {
                            string parNaam = famParam.Definition.Name.ToLower();
                            if (parNaam == "lengte" || parNaam == "nlrs_c_lengte" || parNaam == "length")
                            {
                                if (famParam.IsInstance && famParam.StorageType == StorageType.Double)
                                {
                                    IsLijnvormig = true;
                                    break;
                                }
                            }
                        }
                    }
                }
            }
            return IsLijnvormig;
        }
        #region Fields (eigenschappen)

        /// <summary>
        /// Holds the lower-cased NaamEx of every property that passed all skip checks in
        /// SetupEigenschap. VerwerkBCBParameters replaces it with a new list. The project path of
        /// VerwerkEigenschappen calls SetupEigenschap without doing so and keeps appending, so
        /// names can repeat.
        /// </summary>
        private static List<string> m_VerwerkteEigenschappen = new List<string>();
        #endregion
        /// <summary>
        /// Geeft de lijst van de verwerkte eigenschappen in de familie die verwerkt is.
        /// </summary>
        public static List<string> VerkwerkteEigenschappen
        {
            // Returns the current list instance. A reference taken before VerwerkBCBParameters
            // starts keeps pointing at the previous list.
            get { return m_VerwerkteEigenschappen; }
        }
        /// <summary>
        /// Stelt een eigenschap (eig) per element voor dat als parameter van de familie
        /// wordt toegevoegd resp. bijgewerkt.
        /// </summary>
        /// <param name="eig"> Eigenschap van het element dat als familie wordt geselecteerd.
        ///                    Deze wordt zo nodig aangepast naargelang de ingestelde parameters
        ///                    en parameters van de familie.</param>
        /// <param name="ParameterMapping"> Parameter mapping.</param>
        /// <param name="NLRSParameterOmschrijving"> Omschrijving van de NLRS-parameter.</param>
        /// <param name="parameternaam">Naam van de parameter.</param>
        /// <param name="IsLijnvormig">Geeft aan of parameter lijnvormig is</param>
        /// <param name="InclAanmakenEnFormules">Geeft aan of er parameters mogen worden aangemaakt en formules worden verwerkt</param>
        /// <param name="readOnly">Geeft aan of parameters niet gewijzigd mogen worden.</param>
        /// <param name="lengteinmillimeters">Geeft aan of lengte in millimeter is.</param>
        public static bool SetupEigenschap(ref EigenschapDh eig, out ParameterMappingProvider ParameterMapping, out string NLRSParameterOmschrijving, out string parameternaam, bool IsLijnvormig, bool InclAanmakenEnFormules, bool readOnly, bool lengteinmillimeters)
        {
            // True means the property is prepared and should be written; false means it was
            // skipped, and the out values stay null or empty. The property object is changed in
            // place: its read-only state, unit flag, name, kind, link data and sometimes its
            // value.
            bool FamilieParameterOK = false;
            ParameterMapping = null;
            NLRSParameterOmschrijving = string.Empty;
            parameternaam = string.Empty;


            // Read-only is resolved in three cases. ForceerZetReadOnly keeps the current value
            // whatever else is set. Otherwise ForceerZetWaarde makes the property editable.
            // Otherwise the property takes the readOnly argument, so with both force flags off and
            // readOnly true it becomes read-only.
            if (eig.ForceerZetWaarde)
            {
                if (!eig.ForceerZetReadOnly)
                    eig.ReadOnly = false;
            }
            else if (!eig.ForceerZetReadOnly)
                eig.ReadOnly = readOnly;

            // Only the length unit flag is set here; the area and volume flags are left as they
            // are.
            eig.LengteEenheidmm = lengteinmillimeters;

            // niet-zichtbare eigenschappen mogen overgeslagen worden
            if (!eig.AltijdTonen)
            {
                return FamilieParameterOK;
            }

            // The linear flag is control data for the placement and is never written as a
            // parameter.
            if (eig.NaamEx == asdlijnvorm()) return FamilieParameterOK;


            RfaFormulaInstantieparameter = "";
            string eigNaamEx = eig.NaamEx;
            // The linear 'lengte' property is forced editable and non-formula before the check
            // below. It is therefore kept even when InclAanmakenEnFormules is false.
            if ((eigNaamEx == "lengte") & IsLijnvormig)
            {
                RfaFormulaInstantieparameter = "Length";
                eig.ReadOnly = false;
                eig.IsFormula = false;
                eig.IsInstance = true;
            }

            // Formula or read-only properties are processed only when creating parameters and
            // formulas is allowed. With readOnly true and InclAanmakenEnFormules false, every
            // property not forced editable stops here.
            if (eig.IsFormula | eig.ReadOnly)
            {
                if (!InclAanmakenEnFormules)
                    return FamilieParameterOK;
            }


            // The name is recorded before name mapping, so the list holds catalog names, not Revit
            // parameter names.
            m_VerwerkteEigenschappen.Add(eigNaamEx.ToLower()); // voor exporteren algemene informatie

            ParameterMapping = new ParameterMappingProvider();
            string ReviteerParameterNaam = eig.ParameterNaam;

            // Both the Naam and the NaamEx mapping are looked up. The NaamEx result wins when Naam
            // has no mapping or when the NaamEx mapping starts with 'NLRS'; for example, Naam
            // mapping 'A' and NaamEx mapping 'NLRS_B' give 'NLRS_B'. When both are empty, the name
            // stays empty and is replaced by the current parameter name below.
            string parameternaam1 = ParameterMapping.GeefParameterNaam(eig.Naam);
            string parameternaam2 = ParameterMapping.GeefParameterNaam(eigNaamEx);
            parameternaam = parameternaam1;
            if (String.IsNullOrEmpty(parameternaam1) || (!String.IsNullOrEmpty(parameternaam2) && parameternaam2.StartsWith("NLRS")))
            {
                parameternaam = parameternaam2;
            }
            bool IsNlrsParameter = parameternaam.StartsWith("NLRS");
            if (!String.IsNullOrEmpty(parameternaam))
            {
                // Only NLRS names get a description. VerwerkEigenschapInParameter later stores it
                // on the property for use with the description parameter.
                if (IsNlrsParameter)
                {
                    NLRSParameterOmschrijving = ParameterMapping.GeefNLRSParameterOmschrijving(parameternaam);
                }

                ParameterSoort parsrt1 = ParameterMapping.GeefParameterSoort(eig.Naam);
                ParameterSoort parsrt2 = ParameterMapping.GeefParameterSoort(eigNaamEx);
                // The NaamEx kind is used when it is NLRSShared or when Naam has no kind.
                // Otherwise the Naam kind stays, which matches the preference for NLRS names
                // above.
                if (parsrt2 == ParameterSoort.NLRSShared || parsrt1 == ParameterSoort.Onbepaald)
                {
                    eig.ParameterSoort = parsrt2;
                }
                else
                {
                    eig.ParameterSoort = parsrt1;
                }
            }
            else
            {
                parameternaam = ReviteerParameterNaam;
            }

            // Example: ParameterNaam 'A' mapped to 'NLRS_B' ends with Koppel true,
            // KoppelParameterNaam 'A' and ParameterNaam 'NLRS_B'. A mapped name without the NLRS
            // prefix renames the property without linking it.
            if (parameternaam != ReviteerParameterNaam || eig.ParameterSoort == ParameterSoort.NLRSShared)
            {
                eig.Koppel = IsNlrsParameter && parameternaam != ReviteerParameterNaam; // deze is alleen bij bestaande heel belangrijk, anders wordt een tweede parameter die gekoppeld is aangemaakt... (gaat mis bij verwijder en herplaats )
                if (eig.Koppel)
                {
                    eig.KoppelParameterNaam = eig.ParameterNaam;
                }
                eig.ParameterNaam = parameternaam;
            }
            // A '--' value is replaced by '00' only for the two SfB table parameter names. For any
            // other name, '--' is written as it is.
            if (eig.Waarde.ToString() == "--")
            {
                if (parameternaam == "NLRS_C_code_SfB_tabel1" || parameternaam == "NLRS_C_SfB tabel 1_code")
                {
                    eig.Waarde = "00";
                }
            }
            FamilieParameterOK = true;
            return FamilieParameterOK;
        }
        /// <summary>
        /// Verwerkt een gebouw element in een Family parameter.
        /// </summary>
        /// <param name="eig">Te verwerken eigenschap.</param>
        /// <param name="ParameterMapping">De parameter mapping waarmee de parametergroep wordt bepaald.</param>
        /// <param name="ProjDocument">Document met geselecteerde DH-gebouwelementen.</param>
        /// <param name="FamDoc">Document met het geopende gebouwelement</param>
        /// <param name="dimList">Een lijst met parameters die worden bestuurd door Revit. Hierop wordt gecontroleerd bij het instellen.</param>
        /// <param name="InclAanmakenEnFormules">Geeft aan of parameters mogen worden aangemaakt en formules worden verwerkt</param>
        /// <param name="NLRSParameterOmschrijving">Omschrijving van de NLRS-parameter.</param>
        /// <param name="parameternaam">>Naam van de parameter.</param>
        public static bool VerwerkEigenschapInParameter(ref EigenschapDh eig, ParameterMappingProvider ParameterMapping, 
            Document ProjDocument, Document FamDoc, List<FamilyParameter> dimList, bool InclAanmakenEnFormules, string NLRSParameterOmschrijving, string parameternaam)
        {
            bool FamilieParameterOK = false;
            // Dispatches on the kind chosen by SetupEigenschap. Shared and NLRSShared go through a
            // shared definition, Family goes through a plain family parameter, and Onbepaald is
            // converted to Family. Any other kind returns false without writing.
            if (eig == null) return FamilieParameterOK;

            if (eig.ParameterSoort == ParameterSoort.Shared)
            {
                FamilieParameterOK = VerwerkSharedParameter(ProjDocument, FamDoc, ref eig, dimList, InclAanmakenEnFormules);
            }
            else if (eig.ParameterSoort == ParameterSoort.NLRSShared)
            {
                // NLRS parameters get their group from the mapping and carry the description
                // collected during setup. VerwerkSharedParameter uses that description to find the
                // matching description parameter.
                eig.ParameterGroep = ParameterMapping.GeefParametergroep(eig.ParameterNaam);
                eig.ParameterOmschrijving = NLRSParameterOmschrijving;
                FamilieParameterOK = VerwerkSharedParameter(ProjDocument, FamDoc, ref eig, dimList, InclAanmakenEnFormules);
            }
            else if (eig.ParameterSoort == ParameterSoort.Family)
            {
                eig.ParameterGroep = ParameterMapping.GeefParametergroep(eig.ParameterNaam);
                // No shared definition is passed, so MaakFamParameterEnVul creates or fills a
                // plain family parameter. ProjDocument is passed so material names can also be
                // found in the project.
                FamilieParameterOK = MaakFamParameterEnVul(ProjDocument, FamDoc, FamDoc.FamilyManager, ref eig, null, dimList, InclAanmakenEnFormules);
            }
            else if (eig.ParameterSoort == ParameterSoort.Onbepaald)
            {
                // An undetermined 'IFCClass' property is skipped and returns false. Every other
                // undetermined property is written as a family parameter named after its NaamEx.
                string key = eig.Naam;
                if (key != "IFCClass")
                {
                    key = eig.NaamEx;

                    eig.ParameterNaam = key;
                    parameternaam = eig.ParameterNaam;
                    eig.ParameterSoort = ParameterSoort.Family;
                    eig.ParameterGroep = ParameterMapping.GeefParametergroep(eig.ParameterNaam);

                    FamilieParameterOK = MaakFamParameterEnVul(ProjDocument, FamDoc, FamDoc.FamilyManager, ref eig, null, dimList, InclAanmakenEnFormules);
                }
            }
            return FamilieParameterOK;
        }
        /// <summary>
        /// Verwerkt BCB parameter naar Revit, met controle van aanpas is toegestaan.
        /// </summary>
        /// <param name="ProjDocument">Document met geselecteerde DH-gebouwelementen.</param>
        /// <param name="FamDoc">Document met het geopende gebouwelement</param>
        /// <param name="BCBParameters">Lijst met catalogus-eigenschappen.</param>
        /// <param name="readOnly">Geeft aan of de parameters alleen-lezen mogen zijn.</param>
        /// <param name="dimList">Een lijst met parameters die worden bestuurd door Revit. Hierop wordt gecontroleerd bij het instellen.</param>
        /// <param name="InclAanmakenEnFormules">Geeft aan of parameters mogen worden aangemaakt en formules worden verwerkt</param>
        /// <param name="progress">Om de voortgang te tonen</param>
        public static void VerwerkBCBParameters(Document ProjDocument, Document FamDoc, List<EigenschapDh> BCBParameters, bool readOnly, List<FamilyParameter> dimList, bool InclAanmakenEnFormules, FormVoortgang progress)
        {
            // FamDoc must be non-null, because its FamilyManager is read without a check.
            // Processing runs in two passes: the first prepares every property with
            // SetupEigenschap and keeps only the accepted ones, and the second writes them. This
            // lets the progress text show a known total.
            FamilyManager famMgr = FamDoc.FamilyManager;
            bool lengteinmillimeters = Utils.ProjectLengteInMillimeters(ProjDocument);
            bool IsLijnvormig = IsLijnvormigePlaatsing(FamDoc, BCBParameters, famMgr);
            int voortgangCount = 0;
            int voortgangtotal = 0;

            // A fresh list for each run, filled by SetupEigenschap during the first pass.
            m_VerwerkteEigenschappen = new List<string>();
            List<EigenschapDh> verwerkteEigenschappen = new List<EigenschapDh>();
            // Four lists grow together, one entry per accepted property, so index i refers to the
            // same property in each.
            List<ParameterMappingProvider> ParameterMappings = new List<ParameterMappingProvider>();
            List<string> NLRSParameterOmschrijvingen = new List<string>();
            List<string> Parameters = new List<string>();

            foreach (EigenschapDh item in BCBParameters)
            {
                EigenschapDh eig = item;
                if (SetupEigenschap(ref eig, out ParameterMappingProvider ParameterMapping, out string NLRSParameterOmschrijving, out string parameternaam,
                       IsLijnvormig, InclAanmakenEnFormules, readOnly, lengteinmillimeters))
                {
                    verwerkteEigenschappen.Add(eig);
                    ParameterMappings.Add(ParameterMapping);
                    NLRSParameterOmschrijvingen.Add(NLRSParameterOmschrijving);
                    Parameters.Add(parameternaam);
                    voortgangtotal++;
                }
            }

            // Verzameling van de eigenschappen en mapping ...
            // nu de waarden toekennen

            for (int i = 0; i < verwerkteEigenschappen.Count; i++)
            {
                EigenschapDh eig = verwerkteEigenschappen[i];
                if (eig != null)
                {
                    // voortgangCount advances once per entry and so equals i here. It indexes the
                    // parallel lists and also feeds the progress counter.
                    ParameterMappingProvider ParameterMapping = ParameterMappings[voortgangCount];
                    string NLRSParameterOmschrijving = NLRSParameterOmschrijvingen[voortgangCount];
                    string parameternaam = Parameters[voortgangCount];
                    voortgangCount++;
                    if (progress != null)
                    {
                        // The progress text reads like '3/10 lengte': the position, the total and
                        // the property's NaamEx.
                        progress.AanvullingVoortgang(voortgangCount.ToString() + "/" + voortgangtotal.ToString() + " " + eig.NaamEx, true);
                    }

                    // The result is not checked, so a property that fails to write does not stop
                    // the loop.
                    VerwerkEigenschapInParameter(ref eig, ParameterMapping, ProjDocument, FamDoc, dimList,                   
                        InclAanmakenEnFormules, NLRSParameterOmschrijving, parameternaam);
                }
            }
        }

        /// <summary>
        /// Verwerkt gedeelde parameter.
        /// </summary>
        /// <param name="ProjDocument">Document met geselecteerde DH-gebouwelementen.</param>
        /// <param name="FamDoc">Document met het geopende gebouwelement</param>
        /// <param name="eig">Te verwerken eigenschap.</param>
        /// <param name="dimList">Een lijst met parameters die worden bestuurd door Revit. Hierop wordt gecontroleerd bij het instellen.</param>
        /// <param name="InclAanmakenEnFormules">Geeft aan of parameters mogen worden aangemaakt en formules worden verwerkt</param>
        /// <returns>True als de parameter correct is verwerkt.</returns>
        private static bool VerwerkSharedParameter(Document ProjDocument, Document FamDoc, ref EigenschapDh eig, List<FamilyParameter> dimList, bool InclAanmakenEnFormules)
        {
            // Only family documents are handled. A project document or a null document returns
            // false without touching the shared parameter file setting.
            bool FamilieParameterOK = false;

            if (FamDoc == null) return FamilieParameterOK;

            if (FamDoc.IsFamilyDocument)
            {
                FamilyManager famMgr = FamDoc.FamilyManager;
                try
                {
                    string parameterNaam = eig.ParameterNaam;
                    string koppelParameterNaam = eig.KoppelParameterNaam;
                    string parameterOmschrijving = eig.ParameterOmschrijving;
                    string parameterOmschrijvingNaam = String.Empty;

                    string prevGedeeldeParmBestand = "";
                    try
                    {
                        // The current shared parameter file is remembered because the
                        // SharedParametersBeheer lookups below can switch files. It is put back at
                        // the end of the try.
                        prevGedeeldeParmBestand = FamDoc.Application.SharedParametersFilename;
                    }
                    catch (Exception e) { e.Message.ToString(); }

                    // SharedParametersBeheer.SharedParamsType is static and is set on every call,
                    // so it is left at the kind of the last property handled.
                    if (eig.ParameterSoort == ParameterSoort.NLRSShared)
                    {
                        SharedParametersBeheer.SharedParamsType = SharedParametersBeheer.SharedParamFileType.SPF_NLRS;
                        if (!String.IsNullOrEmpty(parameterOmschrijving))
                        {
                            // The description parameter name is built from the text after the last
                            // underscore, so 'NLRS_C_breedte' gives 'NLRS_C_omschrijving_breedte'.
                            // A name without an underscore leaves the description name empty.
                            int lastIndex = parameterNaam.LastIndexOf("_");
                            if (lastIndex > 0 && lastIndex < parameterNaam.Length)
                                parameterOmschrijvingNaam = "NLRS_C_omschrijving_" + parameterNaam.Remove(0, lastIndex + 1);
                        }
                    }
                    else if (eig.ParameterSoort == ParameterSoort.Shared)
                    {
                        SharedParametersBeheer.SharedParamsType = SharedParametersBeheer.SharedParamFileType.SPF_BCB;
                    }
                    else
                    {
                        SharedParametersBeheer.SharedParamsType = SharedParametersBeheer.SharedParamFileType.SPF_Invalid;
                    }

                    ExternalDefinition parameter = null;
                    ExternalDefinition parameterOmschrijving2 = null;
                    ExternalDefinition koppelParameter = null;

                    if (SharedParametersBeheer.SharedParamsType == SharedParametersBeheer.SharedParamFileType.SPF_NLRS)
                    {
                        // The main and linked definitions are first searched under their exact
                        // names in the NLRS file.
                        parameter = SharedParametersBeheer.GetExSharedParam(FamDoc, SharedParametersBeheer.SharedParamFileType.SPF_NLRS, parameterNaam, false);
                        koppelParameter = SharedParametersBeheer.GetExSharedParam(FamDoc, SharedParametersBeheer.SharedParamFileType.SPF_NLRS, koppelParameterNaam, false);
                        if (parameter == null)
                        {
                            // When the main name is not found, everything from the first '(' on is
                            // dropped and the rest trimmed, so 'NLRS_C_x (mm)' is retried as
                            // 'NLRS_C_x'. The linked name is shortened the same way only when that
                            // retry succeeds and the linked definition is still missing. The
                            // shortened names are local, so eig.ParameterNaam is not changed.
                            int idx = parameterNaam.IndexOf("(");
                            if (idx > 0)
                            {
                                parameterNaam = parameterNaam.Remove(idx);
                                parameterNaam = parameterNaam.Trim();
                                parameter = SharedParametersBeheer.GetExSharedParam(FamDoc, SharedParametersBeheer.SharedParamFileType.SPF_NLRS, parameterNaam, false);
                                if (parameter != null && koppelParameter == null)
                                {
                                    idx = koppelParameterNaam.IndexOf("(");
                                    if (idx > 0)
                                    {
                                        koppelParameterNaam = koppelParameterNaam.Remove(idx);
                                        koppelParameterNaam = koppelParameterNaam.Trim();
                                        koppelParameter = SharedParametersBeheer.GetExSharedParam(FamDoc, SharedParametersBeheer.SharedParamFileType.SPF_NLRS, koppelParameterNaam, false);
                                    }
                                }
                            }
                        }
                    }
                    if (parameter == null)
                    {
                        // Any kind falls back to the BCB shared file, including NLRS properties
                        // not found above. When SharedParametersBeheer has a current group, the
                        // found definition is put under it.
                        parameter = SharedParametersBeheer.GetSharedParam(FamDoc, SharedParametersBeheer.SharedParamFileType.SPF_BCB, parameterNaam, false) as ExternalDefinition;
                        if (parameter != null && SharedParameters.SharedParametersBeheer.SharedParamGroup != null)
                        {
                            parameter.OwnerGroup = SharedParameters.SharedParametersBeheer.SharedParamGroup;
                        }
                    }
                    if (parameter != null)
                    {          
                        // The main parameter is created and filled without a project document, so
                        // material names are searched only in the family.
                        FamilieParameterOK = MaakFamParameterEnVul(null, FamDoc, famMgr, ref eig, parameter, dimList, InclAanmakenEnFormules);

                        // Only NLRS properties get a description parameter, and only when the
                        // description definition exists in the NLRS file.
                        if (SharedParametersBeheer.SharedParamsType == SharedParametersBeheer.SharedParamFileType.SPF_NLRS && parameter != null)
                        {
                            parameterOmschrijving2 = SharedParametersBeheer.GetExSharedParam(FamDoc, SharedParametersBeheer.SharedParamFileType.SPF_NLRS, parameterOmschrijvingNaam, false);
                        }
                        if (parameterOmschrijving2 != null)
                        {
                            // The copy has Koppel off, so the description parameter is never
                            // linked. MaakFamParameterEnVul recognises the '_omschrijving_'
                            // definition and writes the property's description text into it. Its
                            // outcome does not change the returned result, which reflects the main
                            // parameter only.
                            EigenschapDh eig2 = new EigenschapDh(eig);
                            eig2.Koppel = false;
                            MaakFamParameterEnVul(ProjDocument, FamDoc, famMgr, ref eig2, parameterOmschrijving2, dimList, InclAanmakenEnFormules);
                        }
                    }

                    try
                    {
                        // The remembered file is restored inside its own try, so a failure here
                        // still returns the result for the main parameter.
                        if ((!String.IsNullOrEmpty(prevGedeeldeParmBestand)) && (prevGedeeldeParmBestand != FamDoc.Application.SharedParametersFilename))
                        {
                            FamDoc.Application.SharedParametersFilename = prevGedeeldeParmBestand;
                            FamDoc.Application.OpenSharedParameterFile();
                        }
                    }
                    catch (Exception e) { e.Message.ToString(); }
                }
                catch (Exception e)
                {
                    e.Message.ToString();
                }
            }
            return FamilieParameterOK;
        }

        #region Fields en Properties

        /// <summary>
        /// De familiemanager van de laatst verwerkte familie.
        /// </summary>
        private static FamilyManager m_FamMgr = null;

        /// <summary>
        /// Geeft de familiemanager van de laatst verwerkte familie.
        /// </summary>
        public static FamilyManager FamMgr
        {
            // m_FamMgr is set on every MaakFamParameterEnVul call. ZetParameterWaarde uses it when
            // its famMgr argument is null.
            get { return m_FamMgr; }
        }


        #endregion
        /// <summary>
        /// Maakt per gebouwelementparameter een bijhorende familieparameter aan en vult die.
        /// </summary>
        /// <param name="ProjDocument">Document met geselecteerde DH-gebouwelementen.</param>
        /// <param name="FamDoc">Document met het geopende gebouwelement</param>
        /// <param name="famMgr">De familiemanager van het geopende gebouwelement</param>
        /// <param name="eig">Te verwerken eigenschap.</param>
        /// <param name="SharedParameter">Als de parameter een gedeelde parameter is, dan heeft dit object een waarde.
        ///                               Gebruik dan deze informatie, en niet de waarden uit EigenschapVanDh.</param>
        /// <param name="dimList"> Een lijst met parameters die worden bestuurd door Revit. Hierop wordt gecontroleerd bij het instellen.</param>
        /// <param name="InclAanmakenEnFormules">Geeft aan of parameters mogen worden aangemaakt en formules worden verwerkt</param>
        /// <returns> True als de parameter correct is verwerkt. </returns>
        public static bool MaakFamParameterEnVul(Document ProjDocument, Document FamDoc, FamilyManager famMgr, ref EigenschapDh eig, ExternalDefinition SharedParameter, List<FamilyParameter> dimList, bool InclAanmakenEnFormules)
        {

            bool FamilieParameterOK = false;
            // All naming and type decisions are made on this copy. Only ParameterGroepTypeId,
            // IsInstance, Koppel and ParameterNaam are written back to eig.
            EigenschapDh eigenschapDh = new EigenschapDh(eig);
            eigenschapDh.ReadOnly = eig.ReadOnly;
            eigenschapDh.ForceerZetReadOnly = eig.ForceerZetReadOnly;
            // A 'merk' property, in any casing, has its value replaced by the result of
            // ProjectUtils.GeefMerknaam before anything is created.
            if (eigenschapDh.Naam.Equals("merk", StringComparison.CurrentCultureIgnoreCase))
            {
                string maakMerkNaam = ProjectUtils.GeefMerknaam(eigenschapDh.Waarde.ToString());
                eigenschapDh.Waarde = maakMerkNaam;
            }            
            EigenschapDh extraParmeigenschap = null;

            m_FamMgr = famMgr;

            bool IsNLRSOmschrijving = false;
            bool IsNLRSParameter = false;

            // With a shared definition, its name decides the handling. Names starting with 'NLRS'
            // are NLRS parameters. A text-type one whose name starts with 'NLRS_' and contains
            // '_omschrijving_', such as 'NLRS_C_omschrijving_breedte', is a description parameter,
            // and eig's ParameterGroepTypeId is set to the text group.
            if (SharedParameter != null)
            {
                eigenschapDh.SharedParameter = SharedParameter;
                IsNLRSParameter = SharedParameter.Name.StartsWith("NLRS");
                ForgeTypeId def = SharedParameter.GetDataType();
                if (IsNLRSParameter && def == SpecTypeId.String.Text)
                {
                    IsNLRSOmschrijving = SharedParameter.Name.StartsWith("NLRS_");
                    if (IsNLRSOmschrijving)
                    {
                        IsNLRSOmschrijving = SharedParameter.Name.Contains("_omschrijving_");
                    }
                    if (IsNLRSOmschrijving)
                    {
                        eig.ParameterGroepTypeId = GroupTypeId.Text;
                    }
                }
                // An NLRS type parameter becomes instance when ParameterIsInstanceVolgensNLRS
                // finds the instance hint in its definition's description.
                if (IsNLRSParameter && !eig.IsInstance)
                {
                    if (!eig.IsInstance && ParameterIsInstanceVolgensNLRS(ref eig, SharedParameter, IsNLRSOmschrijving))
                    {
                        eig.IsInstance = true;
                    }
                }
            }

            // A description parameter stores the description text, not the property value, under
            // the shared definition's name. All other parameters keep eig's name and get a value
            // type derived from the unit.
            if (IsNLRSOmschrijving)
            {
                eigenschapDh.WaardeType = "Tekst";
                eigenschapDh.Waarde = eig.ParameterOmschrijving;
                eigenschapDh.ParameterNaam = SharedParameter.Name;
            }
            else
            {
                eigenschapDh.ParameterNaam = eig.ParameterNaam;
                eigenschapDh.WaardeType = eigenschapDh.WaardeTypeVlgsEenheid();
            }

            eigenschapDh.ParameterTypeId = GeoConv.DhWaardeTypeNaarParameterTypeId(eigenschapDh.WaardeType);
            // When the value type has no Revit spec, nothing is created or written and false is
            // returned.
            if (eigenschapDh.ParameterTypeId.Empty()) return FamilieParameterOK;

            #region CheckEigenschap && CheckKoppelEigenschap

            // CheckParam may rename the copy and supply a second property, which is written after
            // the main one. Its return value is not needed, because extraParmeigenschap stays null
            // when nothing applies.
            CheckParam(eigenschapDh.ParameterNaam, ref eigenschapDh, ref extraParmeigenschap);

            #endregion


            FamilyParameter famParam = eigenschapDh.GetParameter(famMgr);
            FamilyParameter famParam2 = null;
            FamilyParameter famKoppelParam = null;

            bool familieParameterAanwezig = famParam != null;

            // Creation and linking happen only when creating is allowed or a link is requested.
            // Otherwise an existing parameter is still written below, but a missing one is not
            // created.
            if (eigenschapDh.AanmakenMag || eig.Koppel)
            {
                // A type property combined with RfaFormulaInstantieparameter becomes an instance
                // formula whose value is that parameter name, so its value follows Revit's
                // 'Length'.
                if (!eigenschapDh.IsInstance && !String.IsNullOrEmpty(RfaFormulaInstantieparameter))
                {
                    eigenschapDh.IsInstance = true;
                    eigenschapDh.IsFormula = true;
                    eigenschapDh.Waarde = RfaFormulaInstantieparameter;
                }
                // This test equals 'InclAanmakenEnFormules or not a formula'. Formula properties
                // are created only when formulas are allowed, while plain values always are. The
                // same test guards every write below.
                if (InclAanmakenEnFormules || (!eigenschapDh.IsFormula && !InclAanmakenEnFormules))
                {
                    if (!familieParameterAanwezig)
                    {
                        if (eigenschapDh.AanmakenMag)
                        {
                            // A link request alone does not create the main parameter; only
                            // AanmakenMag does.
                            familieParameterAanwezig = MaakParameter(ref famParam, famMgr, eigenschapDh, IsNLRSOmschrijving);
                        }
                    }
                    if (familieParameterAanwezig)
                    {
                        // When the linked parameter named by KoppelParameterNaam is missing, the
                        // link is dropped on eig, so the caller sees the property as unlinked.
                        if (eig.Koppel && !String.IsNullOrEmpty(eig.KoppelParameterNaam))
                        {
                            famKoppelParam = eigenschapDh.GetKoppelParameter(famMgr);
                            if (famKoppelParam == null)
                            {
                                eig.Koppel = false;
                            }
                        }
                    }
                }
                else
                {
                    // A formula that may not be applied counts as present, so the flow continues.
                    // The write below is then skipped by the same formula test.
                    familieParameterAanwezig = true;
                }
            }

            // With no extra property there is nothing extra to do, so the flag starts true. A
            // missing extra parameter that may be created is created only when the formula test
            // passes. Otherwise it counts as present without a parameter, and ZetParameterWaarde
            // looks it up by name later.
            bool extraFamParmAanwezig = extraParmeigenschap == null;
            if (!extraFamParmAanwezig)
            {
                famParam2 = extraParmeigenschap.GetParameter(famMgr);
                extraFamParmAanwezig = famParam2 != null;
                if (!extraFamParmAanwezig)
                {
                    if (extraParmeigenschap.AanmakenMag)
                    {
                        if (InclAanmakenEnFormules || ((!extraParmeigenschap.IsFormula) && !InclAanmakenEnFormules))
                        {
                            extraFamParmAanwezig = MaakParameter(ref famParam2, famMgr, extraParmeigenschap, false);
                        }
                        else
                        {
                            extraFamParmAanwezig = true;
                        }
                    }
                }
            }

            if (familieParameterAanwezig && famParam != null)
            {
                string CurrentFormula = famParam.Formula;
                // An existing formula is kept when the parameter is NLRS, has a formula, is
                // read-only, and read-only is not forced. In every other case the value is
                // written, subject to the formula test.
                if (!(IsNLRSParameter && !string.IsNullOrEmpty(CurrentFormula) && !eigenschapDh.ForceerZetReadOnly && famParam.IsReadOnly))
                {
                    if (InclAanmakenEnFormules || ((!eigenschapDh.IsFormula) && !InclAanmakenEnFormules))
                    {
                        FamilieParameterOK = ZetParameterWaarde(ProjDocument, FamDoc, famMgr, famParam, eigenschapDh, dimList);
                    }
                }
            }

            // For a linked parameter, the main parameter's name is used for both value texts, so
            // ZetFormulaInParameter makes the linked parameter follow the main one. Without a main
            // parameter, the property's own value texts are used. If the formula cannot be set,
            // the plain value is written instead.
            if (familieParameterAanwezig && famKoppelParam != null) // bij een koppeling
            {
                if (InclAanmakenEnFormules || ((!eigenschapDh.IsFormula) && !InclAanmakenEnFormules))
                {
                    eItemWaardeType WaardeType = EigenschapVanDh.TypeFromString(eigenschapDh.WaardeType);
                    
                    string waarde = string.Empty;
                    string revitwaarde = string.Empty;
                    if (famParam == null)
                    {
                        object rWaarde = eigenschapDh.RevitWaarde;
                        waarde = DhWaarde.WaardeToString(WaardeType, eigenschapDh.Waarde);
                        revitwaarde = waarde;
                        if (!eig.IsFormula)
                        {
                            revitwaarde = DhWaarde.WaardeToString(WaardeType, rWaarde);
                            if (WaardeType != eItemWaardeType.DhString)
                            {
                                revitwaarde = revitwaarde.Replace(",", ".");
                            }
                        }
                    }
                    else
                    {
                        revitwaarde = famParam.Definition.Name;
                        waarde = revitwaarde;
                    }
                    // hier even de koppelparameter (of formule van)... aanroepen
                    FamilieParameterOK = ZetFormulaInParameter(famMgr, famKoppelParam, eigenschapDh, WaardeType, waarde, revitwaarde);

                    if (!FamilieParameterOK)
                    {
                        FamilieParameterOK = ZetParameterWaarde(ProjDocument, FamDoc, famMgr, famKoppelParam, eigenschapDh, dimList);
                    }
                }
                
            }
            else
            {
                // Without a linked parameter, the result becomes true at this point, whatever the
                // main write above returned.
                FamilieParameterOK = true;
            }
            // The extra parameter is written last, with no dimension list. When it runs, its
            // outcome becomes the returned result.
            if (extraFamParmAanwezig && extraParmeigenschap != null)
            {
                if (InclAanmakenEnFormules || ((!extraParmeigenschap.IsFormula) && !InclAanmakenEnFormules))
                {
                    FamilieParameterOK = ZetParameterWaarde(ProjDocument, FamDoc, famMgr, famParam2, extraParmeigenschap, null);
                }
            }
            // The final name of the copy is handed back to the caller's property. CheckParam or a
            // shared definition may have changed it.
            if (familieParameterAanwezig)
            {
                if (eig.ParameterNaam != eigenschapDh.ParameterNaam)
                {
                    eig.ParameterNaam = eigenschapDh.ParameterNaam;
                }
            }
            return FamilieParameterOK;

        }


        /// <summary>
        /// Een bepaalde datatype kan apart gezet worden in waarde zodat de Revit parameter eerder herkent kan worden om deze correct te zetten.
        /// Soms zijn parameters dezelfde maat maar hebben ze een andere benaming op maat. Dan moesten we die dubbele parameters maken, een moet dan read and write zijn anders is de family niet configureerbaar.
        /// </summary>
        /// <param name="eigenschap">De te controlleren eigenschap</param>
        /// <param name="eigenschapDh">De eigenschap zelf die onderzocht moet worden.</param>
        /// <param name="eigenschapDh2">Een extra parameter die nodig kan zijn mocht er een alternatieve/vervangende parameter nodig zijn.</param>
        /// <returns>
        /// True als er een aangepaste parameter is teruggegeven.
        /// False als de eigenschap niet revitteert.
        /// </returns>
        private static bool CheckParam(string eigenschap, ref EigenschapDh eigenschapDh, ref EigenschapDh eigenschapDh2)
        {
            // Functie op bevindt zich buiten omzetten naar 1 of 0 tonen
            // extra IsExternal equivalent aanmaken en ook vullen net als Function
            bool CheckParam = false;

            // Handles the outside flag. The main parameter becomes the integer 'Function': 1 when
            // GeefLogischeWaarde returns true, 0 otherwise, with no unit and editable. A second
            // yes/no instance property, 'IsExternal', is built from the same result, so Function 1
            // gives IsExternal true.
            if (eigenschap == "bevindt zich buiten")
            {
                eigenschap = "Function";
                eigenschapDh.ParameterNaam = "Function";
                eigenschapDh.WaardeType = "Geheel getal";
                if (EigenschapDh.GeefLogischeWaarde(eigenschapDh.Waarde.ToString()))
                {
                    eigenschapDh.Waarde = 1;
                }
                else
                {
                    eigenschapDh.Waarde = 0;
                }
                eigenschapDh.Eenheid = string.Empty;
                eigenschapDh.ReadOnly = false;
                // Creating is off, so only a 'Function' parameter already in the family receives
                // the value.
                eigenschapDh.AanmakenMag = false;
                
                // The extra property drops the shared definition, so unlike the main one it is
                // created as a plain family parameter.
                eigenschapDh2 = new EigenschapDh(eigenschapDh);
                eigenschapDh2.SharedParameter = null;
                eigenschapDh2.ParameterNaam = "IsExternal";
                eigenschapDh2.WaardeType = "Logisch";
                eigenschapDh2.ParameterTypeId = SpecTypeId.Boolean.YesNo;
                if (eigenschapDh.Waarde.ToString() == "1")
                {
                    eigenschapDh2.Waarde = true;
                }
                else
                {
                    eigenschapDh2.Waarde = false;
                }
                eigenschapDh2.ParameterGroep = (BuiltInParameterGroup)(-5000131);
                eigenschapDh2.ReadOnly = false;
                eigenschapDh2.AanmakenMag = true;
                eigenschapDh2.IsInstance = true;
                CheckParam = true;
                return CheckParam;
            }
            // dragend wens, want dit kan ook zo staan
            if(eigenschap == "dragend")
            {
                // The load-bearing flag makes the main parameter instance. It adds 'LoadBearing'
                // as a yes/no formula referring to the main parameter, so a parameter named
                // 'dragend' yields the formula text '[dragend]'. Both special cases test the
                // parameter name passed in, not Naam.
                eigenschapDh.IsInstance = true;
                eigenschapDh2 = new EigenschapDh(eigenschapDh);
                eigenschapDh2.SharedParameter = null;
                eigenschapDh2.ParameterNaam = "LoadBearing";
                eigenschapDh2.WaardeType = "Logisch";
                eigenschapDh2.ParameterTypeId = SpecTypeId.Boolean.YesNo;
                eigenschapDh2.Waarde = "["+eigenschapDh.ParameterNaam+"]";
                eigenschapDh2.ParameterGroep = (BuiltInParameterGroup)(-5000131);
                eigenschapDh2.IsFormula = true;
                CheckParam = true;
                return CheckParam;
            }
            // Any other parameter name leaves both properties untouched and returns false.
            return CheckParam;
        }

        /// <summary>
        /// Als familieparameter nog niet bestaat kan deze worden aangemaakt.
        /// </summary>
        /// <param name="famParam">De ondertussen toegevoegde parameter</param>
        /// <param name="famMgr">De familiemanager van het geopende gebouwelement</param>
        /// <param name="eig">Te verwerken eigenschap.</param>
        /// <param name="IsNLRSOmschrijving">Geeft aan of het een omschrijving bij een NLRS-parameter is.</param>
        /// <param name="Koppelparameter">Geeft aan of de koppelparameter moet worden aangemaakt.</param>
        /// <returns>True als de parameter is aangemaakt.</returns>
        public static bool MaakParameter(ref FamilyParameter famParam, FamilyManager famMgr, EigenschapDh eig, bool IsNLRSOmschrijving, bool Koppelparameter = false)
        {
            // Does nothing and returns false when famParam already holds a parameter. With
            // Koppelparameter true, the shared definition is ignored and the linked parameter is
            // added as a family parameter.
            bool FamilieParameterOK = false;
            ExternalDefinition SharedParameter = null;
            if (!Koppelparameter)
            {
                SharedParameter = eig.SharedParameter;
            }

            #region Familieparameter toevoegen
            if (famParam == null)
            {
                if (SharedParameter != null)
                {
                    using (new PerfTimer("MaakParameter (shared)"))
                    {
                        // The group comes from the shared definition. It comes from the property
                        // instead when Utils.GroupIsInvalid says the definition's group is
                        // unusable.
                        BuiltInParameterGroup grp = SharedParameter.ParameterGroup;
                        if (Utils.GroupIsInvalid(grp))
                        {
                            grp = eig.ParameterGroep;
                        }
                        bool bCanAdd = famMgr.IsUserAssignableParameterGroup(grp);
                        // Description parameters always get a fixed group and instance scope. An
                        // INVALID group is resolved from the name of the owning definition group
                        // and checked again for assignability.
                        if (IsNLRSOmschrijving)
                        {
                            grp = (BuiltInParameterGroup)(-5000123);
                            eig.IsInstance = true;
                        }
                        else if (grp == BuiltInParameterGroup.INVALID)
                        {
                            grp = SharedParametersBeheer.GetParameterGroup(SharedParameter.OwnerGroup.Name);
                            bCanAdd = famMgr.IsUserAssignableParameterGroup(grp);
                        }
                        // The chosen group is stored back on the property.
                        if (eig.ParameterGroep != grp)
                        {
                            eig.ParameterGroep = grp;
                        }
                        // NLRS-parameter willen eigenlijk altijd instance parameter zijn. 
                        // Maar bij sommige rfa's staat dit expliciet niet aan, en dan hebben ze het wel in beschrijving staan.
                        if (!eig.IsInstance)
                        {
                            if (!eig.IsInstance && ParameterIsInstanceVolgensNLRS(ref eig, SharedParameter, IsNLRSOmschrijving))
                            {
                                eig.IsInstance = true;
                            }
                        }
                        // When the group is not user-assignable, nothing is added and false is
                        // returned, with famParam still null.
                        if (bCanAdd)
                        {
                            famParam = eig.AddParameter(famMgr, SharedParameter);
                            FamilieParameterOK = (famParam != null);
                        }
                    }
                }
                else
                { // niet shared parameter, maar family parameter
                    using (new PerfTimer("MaakParameter (family)"))
                    {
                        BuiltInParameterGroup grp = eig.ParameterGroep;
                        // A plain family parameter is added only when its group is
                        // user-assignable. The property supplies the name, type and group.
                        if (famMgr.IsUserAssignableParameterGroup(grp))
                        {
                            if (Koppelparameter)
                            {
                                famParam = eig.AddKoppelParameter(famMgr);
                            }
                            else
                            {
                                famParam = eig.AddParameter(famMgr);
                            }
                            FamilieParameterOK = (famParam != null);
                        }
                    }
                }
            }
            #endregion
            return FamilieParameterOK;
        }

        /// <summary>
        /// Controleert of de parameter instance moet zijn. In sommige NLRS bestanden staat IsInstance niet aan, maar in de omschrijving hebben ze ingevuld, dat het wel als instance toegepast moet worden.
        /// </summary>
        /// <param name="eig">De te controleren eigenschap.</param>
        /// <param name="SharedParameter">Gebruikt de NLRS als gedeelde parameter</param>
        /// <param name="IsNLRSOmschrijving">Als de omschrijving NLRS-parameter is: True</param>
        /// <returns>True als de parameter instance is.</returns>
        public static bool ParameterIsInstanceVolgensNLRS(ref EigenschapDh eig, ExternalDefinition SharedParameter, bool IsNLRSOmschrijving)
        {
            // Null arguments give false, and description parameters give true. Otherwise the name
            // must start with 'NLRS_' or 'NLRSen_', and the description must contain 'toepassen
            // als instance parameter' in any casing. A definition 'NLRS_C_x' with an empty
            // description gives false.
            bool IsInstance = false;

            if (eig == null || SharedParameter == null)
            {
                return IsInstance;
            }

            if (IsNLRSOmschrijving)
            {
                // Bovenliggende NLRS-parameter toepassen op hetzelfde niveau als instance parameter!
                IsInstance = true;
                return IsInstance;
            }

            IsInstance = SharedParameter.Name.StartsWith("NLRS_");

            if (!IsInstance)
            {
                IsInstance = SharedParameter.Name.StartsWith("NLRSen_");
            }

            if (IsInstance)
            {
                string description = SharedParameter.Description;
                if (!String.IsNullOrEmpty(description))
                {
                    if (description.ToLower().Contains("toepassen als instance parameter"))
                    {
                        IsInstance = true;
                    }
                    else
                    {
                        IsInstance = false;
                    }
                }
                else
                {
                    IsInstance = false;
                }
            }
            return IsInstance;
        }
        /// <summary>
        /// Controleert of parameterwaarde gelijk is aan waarde in parameter.
        /// </summary>
        /// <param name="famMgr">De familiemanager van het geopende gebouwelement</param>
        /// <param name="fp">De controleparameter</param>
        /// <param name="value">De controlerende waarde</param>
        /// <returns>True als de waarden gelijk zijn.</returns>
        private static bool ParmValueIsEqual(FamilyManager famMgr, FamilyParameter fp, object value)
        {
            return ParmValueIsEqual(null, famMgr, fp, value); ;
        }
        /// <summary>
        /// Controleert of parameterwaarde gelijk is aan parameterwaarde voor die type.
        /// </summary>
        /// <param name="doc">Het document waarin de parameter moet bestaan resp. wordt gecontroleerd.</param>
        /// <param name="famMgr">De familiemanager van het geopende gebouwelement</param>
        /// <param name="fp">De controleparameter</param>
        /// <param name="value">De controlerende waarde</param>
        /// <returns>True als de waarden gelijk zijn.</returns>
        private static bool ParmValueIsEqual(Document doc, FamilyManager famMgr, FamilyParameter fp, object value)
        {            
            // Compares the text of the current type's value, from Utils.FamilyParamValueString,
            // with value.ToString() using an exact string comparison. When the texts differ only
            // in format, the caller simply writes the same value again.
            bool bRetval = false;
            using (new PerfTimer("ParmValueIsEqual"))
            {
                FamilyType ft = famMgr.CurrentType;
                if (Utils.FamilyParamValueString(doc, ft, fp, false).Equals(value.ToString()))
                {
                    bRetval = true;
                }
            }

            return bRetval;
        }
        /// <summary>
        /// Vergelijkt een Revit-parameterwaarde met de opgegeven waarde.
        /// </summary>
        /// <param name="famMgr">De familiemanager van het geopende gebouwelement</param>
        /// <param name="fp">De familieparameter</param>
        /// <param name="value">De nieuwe waarde</param>
        private static void SetFamParm(FamilyManager famMgr, FamilyParameter fp, object value)
        {
            ParmValueIsEqual(famMgr, fp, value);
        }

        /// <summary>
        /// Stelt een gebouwelementparameterwaarden in door ze te zetten naar Revit
        /// </summary>
        /// <param name="projDoc">Projectmodel waarin materialen kunnen worden opgezocht.</param>
        /// <param name="famDoc">De document waarin de parameter moet bestaan resp. wordt gecontroleerd.</param>
        /// <param name="famMgr">De familiemanager van het geopende gebouwelement</param>
        /// <param name="FamParam">De naar Revit te schrijven familieparameter</param>
        /// <param name="eig">Te verwerken eigenschap.</param>
        /// <param name="dimList">De lijst met parameters die worden ge-update door Revit en daarom liever niet per ongeluk gewijzigd moeten worden.</param>
        /// <returns></returns>
        public static bool ZetParameterWaarde(Document projDoc, Document famDoc, FamilyManager famMgr, FamilyParameter FamParam, EigenschapDh eig, List<FamilyParameter> dimList = null)
        {
            // Writes a property into a family parameter. Matching dimension parameters come first;
            // then the parameter is written by storage type as text, yes/no, number, integer,
            // element or material, trying a formula first where the property is read-only or a
            // formula. Like every FamilyManager change, these writes need an open transaction on
            // the family document.
            bool ParameterIngelezen = false;
            if (famMgr == null)
            {
                // Falls back to the family manager from the last MaakFamParameterEnVul call.
                famMgr = FamMgr;
            }
            if (famMgr == null)
            {
                return ParameterIngelezen;
            }

            if (FamParam == null)
            {
                // A missing parameter is looked up by the property's name. Its definition is read
                // below without a null check, so the parameter must exist.
                FamParam = eig.GetParameter(famMgr);
            }

            bool IsReadOnly = eig.ReadOnly;
            // waarde is the text of Waarde and revitwaarde the text of RevitWaarde; for formulas
            // both hold the formula text. Values that are neither text nor integer get a decimal
            // point, so '1,5' becomes '1.5'.
            object value = eig.RevitWaarde;
            eItemWaardeType WaardeType = EigenschapVanDh.TypeFromString(eig.WaardeType);
            string waarde = DhWaarde.WaardeToString(WaardeType, eig.Waarde);

            string revitwaarde = waarde;
            if (!eig.IsFormula)
            {
                revitwaarde = DhWaarde.WaardeToString(WaardeType, value);
                if (WaardeType != eItemWaardeType.DhString && WaardeType != eItemWaardeType.DhInt)
                {
                    revitwaarde = revitwaarde.Replace(",", ".");
                }
            }


            // An empty value or the Lordelix null marker is never written, and false is returned.
            if (string.IsNullOrWhiteSpace(waarde))
                return ParameterIngelezen;

            if (waarde == DhWaarde.NullString)
                return ParameterIngelezen;

            // Dimension matching runs only for numeric specs and a non-empty dimList. Each free
            // parameter in the list whose upper-cased name contains the first word of the property
            // name gets the same converted value, so property 'breedte kozijn' matches a dimension
            // parameter 'BREEDTE_TOTAAL'. The parameter itself is still written afterwards.
            ForgeTypeId def = FamParam.Definition.GetDataType();
            if ((def == SpecTypeId.Length || def == SpecTypeId.Area || def == SpecTypeId.Volume || def == SpecTypeId.Slope || def == SpecTypeId.Angle || def == SpecTypeId.Number)
                && dimList != null && dimList.Count > 0)
            {
                // This comma replacement also applies to the value used by all later steps.
                waarde = waarde.Replace(",", ".");
                foreach (FamilyParameter parmDim in dimList)
                {
                    if (parmDim.IsDeterminedByFormula) continue;
                    if (parmDim.IsReadOnly) continue;
                    string s = parmDim.Definition.Name.ToUpper();
                    string t = eig.Naam.ToUpper().Split(' ')[0];
                    if (s.IndexOf(t) >= 0)
                    {
                        bool fout = false;
                        double D = ControleOpEenheid(value, waarde, eig, out fout);
                        if (!fout)
                        {
                            using (new PerfTimer("famMgr.Set"))
                            {
                                famMgr.Set(parmDim, D);
                                ParameterIngelezen = true;
                            }
                        }
                    }
                }
            }

            // StorageType definieert of de waarde string, getal, twee mogelijkheden (boolean/bool) of element is.
            if (FamParam.StorageType == StorageType.String)
            {
                string waardeS = waarde;
                // A read-only text value becomes a quoted formula, which fixes the value in the
                // family. The formula is set only when it differs from the current one.
                if (IsReadOnly && FamParam.CanAssignFormula)
                {
                    using (new PerfTimer("famMgr.SetFormula"))
                    {
                        // eerst, als onderdeel van de bewerking, alle bestaande quotes uit de string te slopen
                        // anders raakt het in de war.
                        waardeS = waardeS.Replace("\"", "");
                        string s = Utils.Quoted(waardeS);

                        if (FamParam.Formula != s)
                        {
                            famMgr.SetFormula(FamParam, s);
                        }
                        ParameterIngelezen = true;
                    }
                }
                else
                {
                    try
                    {
                        using (new PerfTimer("famMgr.Set"))
                        {
                            // Editable text is written as a value, with surrounding quotes removed
                            // by Utils.UnQuote.
                            waardeS = Utils.UnQuote(waardeS);

                            famMgr.Set(FamParam, waardeS);
                            ParameterIngelezen = true;
                        }
                    }
                    catch (Exception e)
                    {
                        e.Message.ToString();
                    }
                }
            }
            else if (Utils.ParDefIsYesNo(FamParam))
            {
                try
                {
                    bool JaisJa = false;
                    // A read-only or formula yes/no parameter tries a formula first. When that
                    // fails, or no formula is allowed, the checkbox is set directly to 1 or 0
                    // according to GeefLogischeWaarde.
                    if (IsReadOnly || eig.IsFormula)
                    {
                        if (FamParam.CanAssignFormula)
                        {
                            JaisJa = ZetFormulaInParameter(famMgr, FamParam, eig, WaardeType, waarde, revitwaarde);
                            ParameterIngelezen = JaisJa;
                        }
                    }

                    if (JaisJa == false)
                    {
                        using (new PerfTimer("famMgr.Set"))
                        {
                            if (EigenschapDh.GeefLogischeWaarde(waarde))
                            {
                                famMgr.Set(FamParam, 1); // --> checkbox aangevinkt
                                ParameterIngelezen = true;
                            }
                            else
                            {
                                famMgr.Set(FamParam, 0); // --> checkbox uit
                                ParameterIngelezen = true;
                            }
                        }
                    }
                }
                catch (Exception e)
                {
                    e.Message.ToString();
                }
            }
            else if (!Utils.ParDefIsMaterial(FamParam))
            {
                if (!String.IsNullOrEmpty(waarde))
                {
                    if (IsReadOnly || eig.IsFormula)
                    {
                        if (FamParam.CanAssignFormula)
                        {
                            // When the formula fails, the value itself is set directly below.
                            ParameterIngelezen = ZetFormulaInParameter(famMgr, FamParam, eig, WaardeType, waarde, revitwaarde);
                            // When the formula is set, direct value setting is not reached.
                            if (ParameterIngelezen)
                            {
                                return ParameterIngelezen;
                            }
                        }
                    }

                    try
                    {
                        // Doubles go through ControleOpEenheid and are written only when the text
                        // of the current value differs. An equal value still counts as read in.
                        if (FamParam.StorageType == StorageType.Double)
                        {
                            bool fout;
                            double D1 = ControleOpEenheid(value, waarde, eig, out fout);
                            if (!fout)
                            {
                                if (!ParmValueIsEqual(famMgr, FamParam, D1))
                                {
                                    using (new PerfTimer("famMgr.Set"))
                                    {
                                        famMgr.Set(FamParam, D1);
                                    }
                                }
                                ParameterIngelezen = true;
                            }
                        }
                        else if (FamParam.StorageType == StorageType.Integer)
                        {
                            try
                            {
                                // Integers are converted from the original Waarde, not from the
                                // formatted text. A conversion failure leaves the result false.
                                int Getal = Convert.ToInt32(eig.Waarde);
                                if (!ParmValueIsEqual(famMgr, FamParam, Getal))
                                {
                                    using (new PerfTimer("famMgr.Set"))
                                    {
                                        famMgr.Set(FamParam, Getal);
                                    }
                                }
                                ParameterIngelezen = true;
                            }
                            catch (Exception e)
                            {
                                e.Message.ToString();
                            }
                        }
                        else if (FamParam.StorageType == StorageType.ElementId)
                        {
                            // An element parameter takes Waarde when it already is an ElementId.
                            // Otherwise the family document is searched by name with modes 0 to 3
                            // (exact, starts with, ends with, contains) until one yields an
                            // element id.
                            ElementId elemId = eig.Waarde as ElementId;
                            if (elemId == null && famDoc != null)
                            {
                                string filtername = eig.Waarde.ToString();
                                EigenschapDh filterEig = ZoekElementOp(famDoc, eig, filtername);
                                if (filterEig == null || filterEig.Waarde as ElementId == null)
                                {
                                    filterEig = ZoekElementOp(famDoc, eig, filtername, 1);
                                }
                                if (filterEig == null || filterEig.Waarde as ElementId == null)
                                {
                                    filterEig = ZoekElementOp(famDoc, eig, filtername, 2);
                                }
                                if (filterEig == null || filterEig.Waarde as ElementId == null)
                                {
                                    filterEig = ZoekElementOp(famDoc, eig, filtername, 3);
                                }
                                if (filterEig != null)
                                {
                                    elemId = filterEig.Waarde as ElementId;
                                }
                            }
                            try
                            {
                                if (!(elemId != null) && (eig.Waarde as ElementId != null))
                                {
                                    elemId = eig.Waarde as ElementId;
                                }
                                if (elemId != null)
                                {
                                    using (new PerfTimer("famMgr.Set"))
                                    {
                                        famMgr.Set(FamParam, elemId);
                                    }
                                    ParameterIngelezen = true;
                                }
                            }
                            catch (Exception e)
                            {
                                e.Message.ToString();
                            }

                        }
                        else
                        {
                            try
                            {
                                using (new PerfTimer("famMgr.Set"))
                                {
                                    // Any remaining storage type receives the point-decimal
                                    // revitwaarde text.
                                    famMgr.Set(FamParam, revitwaarde);
                                }
                                ParameterIngelezen = true;
                            }
                            catch (Exception e)
                            {
                                e.Message.ToString();
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        e.Message.ToString();
                    }
                }
            }
            else if (Utils.ParDefIsMaterial(FamParam))
            {
                if (!string.IsNullOrEmpty(waarde))
                {
                    // A linked material parameter becomes a formula referencing
                    // KoppelParameterNaam instead of the material name. Read-only and formula
                    // properties also try a formula first.
                    if (IsReadOnly || eig.IsFormula || eig.Koppel)
                    {
                        if (FamParam.CanAssignFormula)
                        {
                            if (eig.Koppel)
                            {
                                waarde = eig.KoppelParameterNaam;
                            }
                            ParameterIngelezen = ZetFormulaInParameter(famMgr, FamParam, eig, WaardeType, waarde, revitwaarde);
                            // When the formula fails, the material itself is set directly below.
                            if (ParameterIngelezen)
                            {
                                return ParameterIngelezen;
                            }
                        }
                    }
                    using (new PerfTimer("famMgr.Set"))
                    {
                        try
                        {
                            if (FamParam.StorageType == StorageType.ElementId)
                            {
                                try
                                {
                                    // A material name is looked up first in the family and then,
                                    // when a project document was given, in the project. Without a
                                    // match nothing is written and false is returned.
                                    ElementId elemId = eig.Waarde as ElementId;
                                    if (elemId == null && famDoc != null)
                                    {
                                        string materiaalnaam = eig.Waarde.ToString();
                                        Material mat = Utils.GeefMateriaalMetNaam(famDoc, materiaalnaam, false);
                                        if (mat != null)
                                        {
                                            elemId = mat.Id;
                                        }
                                        else if (projDoc != null)
                                        {
                                            mat = Utils.GeefMateriaalMetNaam(projDoc, materiaalnaam, false);
                                            if (mat != null)
                                            {
                                                elemId = mat.Id;
                                            }
                                        }
                                    }
                                    if (elemId != null)
                                    {
                                        famMgr.Set(FamParam, elemId);
                                        ParameterIngelezen = true;
                                    }
                                }
                                catch (Exception e)
                                {
                                    e.Message.ToString();
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            e.Message.ToString();
                        }
                    }
                }
            }
            return ParameterIngelezen;
        }

        /// <summary>
        /// Stelt de waarde van een eigenschap in op een parameter van een element.
        /// </summary>
        /// <param name="projDoc">Het model waarin elementen en materialen worden opgezocht.</param>
        /// <param name="Parm">De in te stellen parameter.</param>
        /// <param name="eig">Te verwerken eigenschap.</param>
        /// <returns>True als de waarde is ingesteld.</returns>
        public static bool ZetParameterWaarde(Document projDoc, Parameter Parm, EigenschapDh eig)
        {
            // Element-parameter counterpart of the FamilyManager version. It writes values only,
            // never formulas, and uses no dimension list. Unlike the family version, integer
            // values also get their decimal comma replaced in revitwaarde.
            bool ParameterIngelezen = false;
            object value = eig.RevitWaarde;
            eItemWaardeType WaardeType = EigenschapVanDh.TypeFromString(eig.WaardeType);
            string waarde = DhWaarde.WaardeToString(WaardeType, eig.Waarde);

            string revitwaarde = waarde;
            if (!eig.IsFormula)
            {
                revitwaarde = DhWaarde.WaardeToString(WaardeType, value);
                if (WaardeType != eItemWaardeType.DhString)
                {
                    revitwaarde = revitwaarde.Replace(",", ".");
                }
            }

            if (string.IsNullOrWhiteSpace(waarde) || waarde == DhWaarde.NullString)
                return ParameterIngelezen;

            if (Parm.StorageType == StorageType.String)
            {
                try
                {
                    using (new PerfTimer("Parm.Set"))
                    {
                        Parm.Set(Utils.UnQuote(waarde));
                        ParameterIngelezen = true;
                    }
                }
                catch (Exception e)
                {
                    e.Message.ToString();
                }
            }
            else if (Utils.ParDefIsYesNo(Parm))
            {
                try
                {
                    using (new PerfTimer("Parm.Set"))
                    {
                        // Yes/no parameters receive 1 or 0 according to GeefLogischeWaarde.
                        int janee = EigenschapDh.GeefLogischeWaarde(waarde) ? 1 : 0;
                        Parm.Set(janee);
                        ParameterIngelezen = true;
                    }
                }
                catch (Exception e)
                {
                    e.Message.ToString();
                }
            }
            else if (!Utils.ParDefIsMaterial(Parm))
            {
                using (new PerfTimer("Parm.Set"))
                {
                    try
                    {
                        if (Parm.StorageType == StorageType.Double)
                        {
                            bool fout;
                            // The converted double is written without first comparing it with the
                            // current value.
                            double D = ControleOpEenheid(value, waarde, eig, out fout);
                            if (!fout)
                            {
                                Parm.Set(D);
                                ParameterIngelezen = true;
                            }
                        }
                        else if (Parm.StorageType == StorageType.Integer)
                        {
                            try
                            {
                                Parm.Set(Convert.ToInt32(eig.Waarde));
                                ParameterIngelezen = true;
                            }
                            catch (Exception e)
                            {
                                e.Message.ToString();
                            }
                        }
                        else if (Parm.StorageType == StorageType.ElementId)
                        {
                            ElementId elemId = eig.Waarde as ElementId;
                            if (elemId == null && projDoc != null)
                            {
                                string filtername = eig.Waarde.ToString();
                                EigenschapDh filterEig = null;
                                // The loop tries modes 0 to 3 and stops at the first that returns
                                // a property holding an ElementId. For the text 'Deur 90', a
                                // family named 'Deur' is found only by mode 1 or later.
                                for (int filtertype = 0; filtertype <= 3 && (filterEig == null || filterEig.Waarde as ElementId == null); filtertype++)
                                {
                                    filterEig = ZoekElementOp(projDoc, eig, filtername, filtertype);
                                }
                                if (filterEig != null)
                                {
                                    elemId = filterEig.Waarde as ElementId;
                                }
                            }
                            try
                            {
                                if (elemId == null)
                                {
                                    elemId = eig.Waarde as ElementId;
                                }
                                if (elemId != null)
                                {
                                    Parm.Set(elemId);
                                    ParameterIngelezen = true;
                                }
                            }
                            catch (Exception e)
                            {
                                e.Message.ToString();
                            }
                        }
                        else
                        {
                            try
                            {
                                Parm.Set(revitwaarde);
                                ParameterIngelezen = true;
                            }
                            catch (Exception e)
                            {
                                e.Message.ToString();
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        e.Message.ToString();
                    }
                }
            }
            else
            {
                using (new PerfTimer("Parm.Set"))
                {
                    try
                    {
                        if (Parm.StorageType == StorageType.ElementId)
                        {
                            try
                            {
                                ElementId elemId = eig.Waarde as ElementId;
                                if (elemId == null && projDoc != null)
                                {
                                    // Materials are searched only in the given document; a name
                                    // without a match writes nothing.
                                    Material mat = Utils.GeefMateriaalMetNaam(projDoc, eig.Waarde.ToString(), false);
                                    if (mat != null)
                                    {
                                        elemId = mat.Id;
                                    }
                                }
                                if (elemId != null)
                                {
                                    Parm.Set(elemId);
                                    ParameterIngelezen = true;
                                }
                            }
                            catch (Exception e)
                            {
                                e.Message.ToString();
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        e.Message.ToString();
                    }
                }
            }
            return ParameterIngelezen;
        }

        /// <summary>
        /// Zoekt een element in het model op
        /// </summary>
        /// <param name="doc">Het model</param>
        /// <param name="eig">De eigenschap van waar het element bij hoort zal worden ingesteld.</param>
        /// <param name="filtername">De naam van het element</param>
        /// <param name="filtertype">
        ///               De manier van vergelijken. Bij 0, Filtername is gelijk aan elementnaam.
        ///                                          Bij 1, Filtername begint met elementnaam.
        ///                                          Bij 2, Filtername eindigt op elementnaam.
        ///                                          Bij 3, Filtername is een deel van de elementnaam.</param>
        /// <returns>Het element gevonden eigenschap.</returns>
        private static EigenschapDh ZoekElementOp(Document doc, EigenschapDh eig, string filtername, int filtertype = 0)
        {
            // Only families are searched. 'Family:Type' text is split on ':'; the first part is
            // matched against family names and the second against the type names of a matched
            // family. Text without a type part takes the family's first type.
            EigenschapDh elementEigenschap = null;
            FilteredElementCollector filteredElementCollector = new FilteredElementCollector(doc).OfClass(typeof(Family));
            
            string filtername1   = filtername;
            string filtername2 = string.Empty;
            if (filtername.Contains(":"))
            {
                // Only the first two parts count, so 'A:B:C' searches family 'A' and type 'B'.
                String[] filtersep = filtername.Split(':');
                if (filtersep.Count() > 1)
                {
                    filtername1 = filtersep[0];
                    filtername2 = filtersep[1];
                }
            }
            
            foreach (Element elem in filteredElementCollector)
            {
                Family family = elem as Family;
                {
                    string familyname = family.Name;
                    if (! String.IsNullOrEmpty(familyname))
                    {
                        // Every mode first tries a case-insensitive exact match. Mode 1 then
                        // accepts families whose name starts the search text, mode 2 those whose
                        // name ends it, and mode 3 those contained anywhere in it. The search text
                        // 'Deur enkel' matches family 'Deur' in modes 1 and 3 but not in mode 2.
                        bool bFilter = familyname.Equals(filtername1, StringComparison.CurrentCultureIgnoreCase);
                        if (!bFilter && filtertype == 1)
                        {
                            bFilter = filtername1.StartsWith(familyname, StringComparison.CurrentCultureIgnoreCase);
                        }
                        else if (!bFilter && filtertype == 2)
                        {
                            bFilter = filtername1.EndsWith(familyname, StringComparison.CurrentCultureIgnoreCase);
                        }
                        else if (!bFilter && filtertype == 3)
                        {
                            bFilter = filtername1.ToLower().Contains(familyname.ToLower());
                        }
                        if (bFilter)
                        {
                            foreach (ElementId elemId in family.GetFamilySymbolIds())
                            {
                                // With a type part, only a type whose name equals it exactly,
                                // case-sensitively, is taken. A type element that cannot be read
                                // is not filtered out.
                                if (!String.IsNullOrEmpty(filtername2))
                                {
                                    Element elemType = doc.GetElement(elemId);
                                    if (elemType != null && elemType.IsValidObject)
                                    {
                                        if (!elemType.Name.Equals(filtername2)) continue;
                                    }
                                }
                                elementEigenschap = new EigenschapDh(eig);
                                elementEigenschap.Waarde = elemId;
                                elementEigenschap.WaardeType = "ElementId";
                                break;
                            }
                        }
                        // The first family in collector order that yields a type ends the search.
                        if (elementEigenschap != null && elementEigenschap.Waarde as ElementId != null)
                        {
                            break;
                        }
                    }
                }
            }
            return elementEigenschap;
        }


        /// <summary>
        /// Maakt een formule om de parameterwaarde af te leiden van een andere parameterwaarde in het familiedocument en stelt die in.
        /// </summary>
        /// <param name="famMgr">De familiemanager van het geopende gebouwelement</param>
        /// <param name="FamParam">De in te stellen familieparameter</param>
        /// <param name="eig">Eigenschap met waarde die als formule moet worden ingesteld.</param>
        /// <param name="eWaardeType">Het type van de waarde die kan worden omgezet.</param>
        /// <param name="waarde">De formulewaarde zoals onderverdeeld in de EigenschapVanDh.</param>
        /// <param name="revitwaarde">De Revit waarde die van de waarde gemaakt moet worden.</param>
        /// <returns>True als de formule is ingesteld.</returns>
        public static bool ZetFormulaInParameter(FamilyManager famMgr, FamilyParameter FamParam, EigenschapDh eig, eItemWaardeType eWaardeType, string waarde, string revitwaarde)
        {
            // Returns false at once when FamParam cannot take a formula. Otherwise the formula
            // text is built from waarde or revitwaarde, adjusted for NLRS template parameters
            // where needed, then set with one retry and a final fallback.
            bool ForceerNLRSSjabloongebruik = true;

            bool ParameterIngelezen = false;
            if (FamParam.CanAssignFormula)
            {
                using (new PerfTimer("ZetFormulaInParmeter"))
                {
                    if (eWaardeType == eItemWaardeType.DhDouble)
                    {
                        // Decimal commas become points for doubles, so '2,5' is written as '2.5'.
                        if (waarde.Contains(","))
                        {
                            waarde = waarde.Replace(",", ".");
                        }
                    }

                    string strValue = waarde;
                    // revitwaarde replaces waarde only for non-formula properties whose length
                    // unit is not millimetres.
                    if (!eig.LengteEenheidmm && !eig.IsFormula)
                    {
                        strValue = revitwaarde;
                    }

                    if (!eig.IsFormula)
                    {
                        string strValue2 = DhWaarde.WaardeToString(eWaardeType, strValue);
                    }

                    ParameterIngelezen = false;
                    string formuleWaarde = strValue;
                    
                    // Applies to an NLRS property (as eig.IsNLRS reports) written into a parameter
                    // whose name EigenschapDh.IsNLRS does not accept. If an existing special
                    // if-statement formula already contains the value, it is kept and true is
                    // returned without changes. Otherwise the formula comes from
                    // Utils.GeefGeblokkeerdeParameterWaarde.
                    if (ForceerNLRSSjabloongebruik & eig.IsNLRS() && !EigenschapDh.IsNLRS(FamParam.Definition.Name))
                    {
                        string curwaarde = FamParam.Formula;
                        if (Utils.FormuleHeeftSpecialIfStatement(curwaarde) && curwaarde.Contains(strValue))
                        {
                            return true;
                        }
                        formuleWaarde = Utils.GeefGeblokkeerdeParameterWaarde(FamParam, eWaardeType, strValue);
                    }
                    // eerst met 1 poging beginnen
                    int retryCnt = 0;
                    // The first pass sets formuleWaarde, and success raises retryCnt to 2, which
                    // ends the loop. On an exception, formuleWaarde falls back to strValue and the
                    // loop runs once more, so at most two attempts are made.
                    do
                    {
                        retryCnt++;
                        try
                        {
                            if (FamParam.Formula != formuleWaarde)
                            {
                                famMgr.SetFormula(FamParam, formuleWaarde);
                            }
                            ParameterIngelezen = true;
                            retryCnt++;
                        }
                        catch (Exception e)
                        {
                            e.Message.ToString();
                            formuleWaarde = strValue;
                        }
                    } while (retryCnt < 2);

                    // After two failed attempts, a last formula is tried. Text is quoted, a yes/no
                    // value 'true' or 'false' stays as it is, and any other value is passed
                    // through Utils.NaamMetBlokhaken.
                    if (!ParameterIngelezen)
                    {
                        formuleWaarde = strValue;
                        if (Utils.ParDefIsText(FamParam))
                        {
                            formuleWaarde = Utils.Quoted(strValue);
                        }
                        else if (Utils.ParDefIsYesNo(FamParam))
                        {
                            if (strValue.ToLower() == "true" || strValue.ToLower() == "false")
                            {
                                formuleWaarde = strValue;
                            }
                            else
                            {
                                formuleWaarde = Utils.NaamMetBlokhaken(strValue);
                            }
                        }
                        else
                        {
                            formuleWaarde = Utils.NaamMetBlokhaken(strValue);
                        }
                        try
                        {
                            if (FamParam.Formula != formuleWaarde)
                            {
                                famMgr.SetFormula(FamParam, formuleWaarde);
                            }
                            ParameterIngelezen = true;
                        }
                        catch (Exception e)
                        {
                            e.Message.ToString();
                        }
                    }
                }
            }
            return ParameterIngelezen;
        }

        /// <summary>
        /// Controleert de waarde op de in te stellen eenheid
        /// </summary>
        /// <param name="revitwaarde">Revitwaarde, zal straks tevoorschijn komen.</param>
        /// <param name="waarde">Waarde zoals die in EigenschapDh is opgeslagen.</param>
        /// <param name="eig">De te verwerken eigenschap.</param>
        /// <param name="fout"> Uitvoer veld voor de fout.</param>
        /// <returns>
        /// De waarde van de eenheid
        /// Fout            : De vermoedelijke fout.
        /// </returns>
        private static double ControleOpEenheid(object revitwaarde, string waarde, EigenschapDh eig, out bool fout)
        {
            // The property's Revit value is first converted with Utils.ConvertToDouble and used as
            // it is. Only if that throws is the text parsed with the current culture. Then, if the
            // unit (or the name, when the unit is empty) contains '(MM)', the number is divided by
            // Utils.Feet; Eenheid empty, Naam 'breedte (mm)' and text '300' give 300 / Utils.Feet.
            // fout is true only when both steps fail.
            double D = 0;
            fout = false;
            try
            {
                D = Utils.ConvertToDouble(revitwaarde);
            }
            catch (Exception e)
            {
                e.Message.ToString();
                D = 0;
                fout = true;
            }

            if (fout)
            {
                fout = !double.TryParse(waarde, out D);
                if (!fout)
                {
                    string eenheid = eig.Eenheid.ToUpper();
                    if (String.IsNullOrEmpty(eenheid))
                    {
                        eenheid = eig.Naam.ToUpper();
                    }
                    if (eenheid.IndexOf("(MM)") != -1)
                    {
                        D /= Utils.Feet;
                    }
                }
            }

            return D;
        }
        /// <summary>
        /// Zet de Eigenschap om naar het Revit-parameterwaardetype
        /// </summary>
        /// <param name="Eig">Te verwerken eigenschap.</param>
        /// <param name="famParam">De in te stellen familieparameter</param>
        /// <param name="ParamWaarde">De eigenschap omgezet naar de Revit-parameterwaarde</param>
        /// <param name="ParamWaardeType">Het eigenschapstype zoals DhBasis.eItemWaardeType</param>
        /// <param name="IsValueString">De omgewerkte parameterwaarde als tekst -> SetValueString.</param>
        /// <param name="IsFormula">Geeft aan wanneer het een formuleveld is, die anders ingesteld moet worden.</param>
        public static void EigWaardeNaarParamWaarde(EigenschapDh Eig, Parameter famParam,
            out object ParamWaarde, out eItemWaardeType ParamWaardeType, out bool IsValueString, out bool IsFormula)
        {

            // Converts a property value into the value, value kind and write mode that
            // ZetParamWaarden needs. Empty values and the null marker leave ParamWaarde null and
            // the kind DhOnbepaald, so nothing is written.
            IsValueString = false;
            IsFormula = false;
            ParamWaardeType = eItemWaardeType.DhOnbepaald;
            ParamWaarde = null;
            string waarde = Eig.Waarde.ToString();
            if (string.IsNullOrWhiteSpace(waarde))
                return;

            if (waarde == DhWaarde.NullString)
                return;

            StorageType stType = famParam.StorageType;
            // Length and number parameters get decimal points before the storage type is examined.
            if (Utils.ParDefIsLength(famParam) || Utils.ParDefIsNumber(famParam))
            {
                waarde = waarde.Replace(",", ".");
            }

            switch (stType)
            {
                case StorageType.Double:
                    waarde = waarde.Replace(',', '.');
                    // A new NumberFormatInfo uses '.' as its decimal separator, so '2.5' parses as
                    // 2.5 whatever the current culture. Text that does not parse leaves D at 0.
                    System.Globalization.NumberFormatInfo otherNfi = new System.Globalization.NumberFormatInfo();
                    otherNfi.CurrencyDecimalSeparator = ".";
                    double D;
                    double.TryParse(waarde, System.Globalization.NumberStyles.Any, otherNfi, out D);

                    // Volume, wattage, airflow and temperature values become text with a unit
                    // suffix, to be written through SetValueString; volume '2,5' becomes '2.5 L'.
                    // Length values are converted with Utils.MToF and written as a number.
                    if (Utils.ParDefIsVolume(famParam))
                    {
                        ParamWaarde = DhWaarde.WaardeToString(eItemWaardeType.DhString, waarde + " L");
                        ParamWaardeType = eItemWaardeType.DhString;
                        IsValueString = true;
                    }
                    else if (Utils.ParDefIsLength(famParam))
                    {
                        D = Utils.MToF(D);
                        ParamWaarde = D;
                        ParamWaardeType = eItemWaardeType.DhDouble;
                    }
                    else if (Utils.ParDefIsWattage(famParam))
                    {
                        ParamWaarde = DhWaarde.WaardeToString(eItemWaardeType.DhString, waarde + " W");
                        ParamWaardeType = eItemWaardeType.DhString;
                        IsValueString = true;
                    }
                    else if (Utils.ParDefIsHVACAirflow(famParam))
                    {
                        ParamWaarde = DhWaarde.WaardeToString(eItemWaardeType.DhString, waarde + " m³/s");
                        ParamWaardeType = eItemWaardeType.DhString;
                        IsValueString = true;
                    }
                    else if (Utils.ParDefIsHVACTemperature(famParam))
                    {
                        ParamWaarde = DhWaarde.WaardeToString(eItemWaardeType.DhString, waarde + " C");
                        ParamWaardeType = eItemWaardeType.DhString;
                        IsValueString = true;
                    }
                    else
                    {
                        // Other doubles are converted with Utils.MToF only when the unit is
                        // 'Millimeters' in any casing. Otherwise the parsed number is used as it
                        // is.
                        if (Eig.Eenheid.Equals("Millimeters", StringComparison.InvariantCultureIgnoreCase))
                        {
                            D = Utils.MToF(D);
                        }
                        ParamWaarde = D;
                        ParamWaardeType = eItemWaardeType.DhDouble;
                    }
                    break;
                case StorageType.Integer:
                    int Getal;
                    // Yes/no parameters get 1 or 0. Other integers are parsed and become 0 when
                    // parsing fails.
                    if (Utils.ParDefIsYesNo(famParam))
                    {
                        Getal = 0;
                        if (EigenschapDh.GeefLogischeWaarde(waarde))
                        {
                            Getal = 1;
                        }
                        else
                        {
                            Getal = 0;
                        }
                        ParamWaarde = Getal;
                        ParamWaardeType = eItemWaardeType.DhInt;
                    }
                    else
                    {
                        int.TryParse(waarde, out Getal);
                        ParamWaarde = Getal;
                        ParamWaardeType = eItemWaardeType.DhInt;
                    }
                    break;
                case StorageType.String:
                    {
                        string s = waarde;
                        // Formula or read-only text is quoted after its inner double quotes are
                        // removed. Editable text is used as it is.
                        if (Eig.IsFormula | Eig.ReadOnly)
                        {
                            waarde = waarde.Replace("\"", "");
                            s = Utils.Quoted(waarde);
                        }
                        ParamWaarde = s;
                        ParamWaardeType = eItemWaardeType.DhString;
                    }
                    break;
                // Element parameters get no value here, so ZetParamWaarden skips them.
                case StorageType.ElementId:
                    break;
                default:
                    if (Utils.ParDefIsMaterial(famParam))
                    {
                        if (string.IsNullOrEmpty(waarde))
                        {
                            return;
                        }
                        try
                        {
                            if (stType == StorageType.Double)
                            {
                                double D2;
                                if (double.TryParse(waarde, out D2))
                                {
                                    if (Eig.Naam.ToUpper().IndexOf("(MM)") != -1)
                                        D2 /= Utils.Feet;

                                    ParamWaarde = D2;
                                    ParamWaardeType = eItemWaardeType.DhDouble;
                                }
                            }
                            else
                            {
                                ParamWaarde = DhWaarde.WaardeToString(EigenschapVanDh.TypeFromString(Eig.WaardeType), waarde);
                                ParamWaardeType = eItemWaardeType.DhString;
                            }
                        }
                        catch (Exception e)
                        {
                            e.Message.ToString();
                        }
                    }
                    break;
            }
        }
        /// <summary>
        /// Opgegeven eigenschappen worden gezet naar parameters die bekend zijn in de type.
        /// </summary>
        /// <param name="FamSym">Het Revit-type.</param>
        /// <param name="FamTypEigenschappen">De lijst met eigenschappen om te worden gezet.</param>
        public static void ZetParamWaarden(FamilySymbol FamSym, List<EigenschapDh> FamTypEigenschappen)
        {
            // Each property is matched by Naam with LookupParameter on the type, and properties
            // without a parameter are skipped. Writing changes the type's document, so it needs an
            // open transaction.
            foreach (EigenschapDh eig in FamTypEigenschappen)
            {
                Parameter famParam = FamSym.LookupParameter(eig.Naam);
                if (famParam == null) continue;

                object ParamWaarde = null;
                eItemWaardeType ParamWaardeType = eItemWaardeType.DhOnbepaald;
                bool IsValueString = false;
                bool IsFormula = false;

                EigWaardeNaarParamWaarde(eig, famParam, out ParamWaarde, out ParamWaardeType, out IsValueString, out IsFormula);

                if (famParam != null)
                {
                    // Unit-suffixed texts are passed to SetValueString, so Revit parses the number
                    // together with its unit.
                    if (IsValueString) // =  IsFormula, familieparameter.SetValueString
                    {
                        string strValueString = (string)ParamWaarde;
                        famParam.SetValueString(strValueString);
                    }
                    else if (!IsFormula) // familieparameter.Set
                    {
                        // The casts follow the kind chosen in EigWaardeNaarParamWaarde. The kind
                        // DhOnbepaald, used for element parameters and values that cannot be
                        // converted, writes nothing.
                        switch (ParamWaardeType)
                        {
                            case eItemWaardeType.DhInt:
                                int iValue = (int)ParamWaarde;
                                famParam.Set(iValue);
                                break;
                            case eItemWaardeType.DhDouble:
                                double dValue = (double)ParamWaarde;
                                famParam.Set(dValue);
                                break;
                            case eItemWaardeType.DhString:
                                string strValue = (string)ParamWaarde;
                                famParam.Set(strValue);
                                break;
                        }
                    }
                }
            }
        }
    }
}
