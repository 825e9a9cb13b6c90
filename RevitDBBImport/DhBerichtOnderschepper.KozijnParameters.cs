/*
 * Copies wall-layer thicknesses and imported catalogue data into Revit window, door and other type
 * or instance parameters, inside Revit transactions. SetWindowDoorParameters finds the wall that
 * hosts a window or door and reads its layer build-up through ElementMetLagen.GeefOpbouw. The four
 * Wandlaag helpers split that build-up into thicknesses for the outer leaf, air gap, insulation
 * and inner leaf, and each value is written to its own instance parameter. The
 * OpslaanTypeParameters overloads choose the IFC class, can duplicate the type under a new name,
 * and then fill model, manufacturer, description, keynote, assembly, structural and IFC values in
 * one DBBTransaction. VerwerkKozijnSpecifiekeTypeParameters then sets swing direction, mirroring
 * and type marks on a type and its variant, copying the type's values onto the variant.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using AlroVik;
using ZenneZo;

namespace RevitDBBImport
{
    public partial class DhBerichtOnderschepper : Form
    {
        /// <summary>
        /// Sets the window door parameters.
        /// </summary>
        /// <param name="doc">The document.</param>
        /// <param name="faminst">The faminst.</param>
        /// <returns></returns>
        public static bool SetWindowDoorParameters(Document doc, FamilyInstance faminst)
        {
            // Stays false on every early return and only becomes true once a usable layer build-up
            // has been found.
            bool bSet = false;
            if (faminst == null || !faminst.IsValidObject)
            {
                return bSet;
            }
            // Compares the category id, so only the built-in Windows and Doors categories are
            // handled; anything else returns false untouched.
            if (!faminst.Category.Id.Equals(new ElementId(BuiltInCategory.OST_Windows)) && !faminst.Category.Id.Equals(new ElementId(BuiltInCategory.OST_Doors)))
            {
                return bSet;
            }

            // The host is tried first; if it is missing or is not a Wall, Utils.ElementZitInWall
            // is asked for a wall by the instance id. With no wall from either source the method
            // returns false.
            Wall wall = null;
            ElementId idFamInstance = faminst.Id;
            if (faminst.Host != null)
            {
                wall = faminst.Host as Wall;
            }
            if (wall == null)
            {
                wall = Utils.ElementZitInWall(doc, idFamInstance);
            }
            if (wall == null || !wall.IsValidObject)
            {
                return bSet;
            }

            // A wall type without a compound structure (cs null) skips all the work below and
            // returns false.
            CompoundStructure cs = wall.WallType.GetCompoundStructure();

            if (cs != null && cs.IsValidObject)
            {
                // A structure with one layer or none has nothing to split into leaves, so it
                // returns false.
                if (cs.LayerCount <= 1)
                {
                    return bSet;
                }

                // Only the first entry of the returned list is used, and it must hold at least two
                // curve layers.
                List<ZenneZo.ElementMetLagen.wandData> wallVerticalCurveDataList = ZenneZo.ElementMetLagen.GeefOpbouw(doc, wall, true);

                if (wallVerticalCurveDataList != null && wallVerticalCurveDataList.Count > 0 && wallVerticalCurveDataList[0].curveList.Count > 1)
                {
                    List<ZenneZo.ElementMetLagen.curveData> wallVertCurveList = wallVerticalCurveDataList[0].curveList;

                    // Each helper scans the same layer list on its own and returns a WallLayr
                    // whose dikte is 0.0 when no layer matches.
                    WallLayr buitenbladlaag = WandlaagBuitenblad(wallVertCurveList);
                    WallLayr luchtspouwalaag = WandlaagLuchtspouw(wallVertCurveList);
                    WallLayr isolatielaag = WandlaagIsolatie(wallVertCurveList);
                    WallLayr binnenbladLaag = WandlaagBinnenblad(wallVertCurveList);

                    // Set before any parameter is written, so the method returns true even when no
                    // parameter exists or every write fails.
                    bSet = true;
                    string lsSharedMeta = "DikteBuitenafwerking;DikteHechtlaag;DikteBuitenblad;DikteLuchtspouw;DikteIsolatie;DikteBinnenblad";

                    // The semicolon-separated names are passed to GeefKozijnInstanceParameters,
                    // and only the keys it returns are visited below.
                    Dictionary<string, Object> kozijnParams = GeefKozijnInstanceParameters(doc, idFamInstance, false, lsSharedMeta);
                    if (kozijnParams != null && kozijnParams.Count > 0)
                    {
                        foreach (string lsParameter in kozijnParams.Keys)
                        {
                            // Any parameter that exists and is writable gets 0.0 here, so a name
                            // that matches none of the branches below is written as 0.0.
                            double ldParameterVal = 100.0;
                            Parameter par = faminst.get_Parameter(lsParameter);
                            if (par != null)
                            {
                                if (!par.IsReadOnly)
                                {
                                    ldParameterVal = 0.0;
                                    string hengTmp;
                                    string parUnderScore;

                                    hengTmp = lsParameter;
                                    // Each thickness is matched by its exact name or by the
                                    // underscored form of the name, so parameters written either
                                    // way get the same value.
                                    parUnderScore = Utils.ParameterNaamMetUnderscores(lsParameter);
                                    if (hengTmp == "DikteBuitenblad" ||
                                        parUnderScore == "dikte_buitenblad")
                                    {
                                        ldParameterVal = buitenbladlaag.dikte;
                                    }
                                    else if (hengTmp == "DikteLuchtspouw" ||
                                        parUnderScore == "dikte_luchtspouw")
                                    {
                                        ldParameterVal = luchtspouwalaag.dikte;
                                    }
                                    else if (hengTmp == "DikteIsolatie" ||
                                       parUnderScore == "dikte_isolatie")
                                    {
                                        ldParameterVal = isolatielaag.dikte;
                                    }
                                    else if (hengTmp == "DikteBinnenblad" ||
                                        parUnderScore == "dikte_binnenblad")
                                    {
                                        ldParameterVal = binnenbladLaag.dikte;
                                    }
                                    else if (hengTmp == "DikteBuitenafwerking" ||
                                        parUnderScore == "dikte_buitenafwerking")
                                    {
                                        // The outer finish gets the same value as the outer leaf.
                                        ldParameterVal = buitenbladlaag.dikte;
                                    }
                                    else if (hengTmp == "DikteHechtlaag" ||
                                        parUnderScore == "dikte_hechtlaag")
                                    {
                                        ldParameterVal = 0.0;
                                    }
                                    string strTxDes = "BCB: Zet kozijnparameters";
                                    if (!string.IsNullOrEmpty(lsParameter))
                                    {
                                        strTxDes = "BCB: Zet " + lsParameter;
                                    }

                                    // Each parameter is written in its own transaction, so one
                                    // failed Set is rolled back alone and the loop moves on to the
                                    // next parameter.
                                    DBBTransaction.Create(doc, strTxDes);
                                    DBBTransaction.Start();
                                    try
                                    {
                                        // The layer thickness passes through Utils.MToF before
                                        // Set, so the value stored is the converted number, not
                                        // the raw dikte.
                                        ldParameterVal = Utils.MToF(ldParameterVal);
                                        par.Set(ldParameterVal);
                                        DBBTransaction.Commit();
                                    }
                                    catch (Exception e1)
                                    {
                                        // The exception is swallowed; the parameter keeps its old
                                        // value and bSet stays true.
                                        DBBTransaction.RollBack();
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return bSet;
        }

        /// <summary>
        /// Sums the layers from the start of the list up to the first Membrane or Structure layer.
        /// Substrate and Insulation layers before it are added. That layer is added only if nothing
        /// was added before it, and the scan then stops. Example: Substrate 0.02 then Structure
        /// 0.10 gives 0.02, because the structure layer hits the nonzero check and breaks. A list
        /// starting with Structure 0.10 gives 0.10. Layers with any other function are skipped
        /// without stopping the scan.
        /// </summary>
        private static WallLayr WandlaagBuitenblad(List<ZenneZo.ElementMetLagen.curveData> curveList)
        {
            WallLayr buitenbladlaag = new WallLayr();
            buitenbladlaag.dikte = 0.0;
            buitenbladlaag.naam = def_buitenblad;

            if (curveList == null || curveList.Count < 1)
            {
                return buitenbladlaag;
            }
            double dikteTotBuitenblad = 0.0;

            foreach (var curveData1 in curveList)
            {
                var matname = curveData1.materialName.ToLower();

                if (curveData1.function == MaterialFunctionAssignment.Membrane)
                {
                    if (dikteTotBuitenblad != 0.0)
                    {
                        break;
                    }

                    dikteTotBuitenblad = dikteTotBuitenblad + curveData1.dikte;
                    break;
                }
                if (curveData1.function == MaterialFunctionAssignment.Structure)
                {
                    if (dikteTotBuitenblad != 0.0)
                    {
                        break;
                    }

                    dikteTotBuitenblad = dikteTotBuitenblad + curveData1.dikte;
                    break;
                }
                // Reached only while no Membrane or Structure layer has been met, since both
                // branches above always break.
                if (curveData1.function == MaterialFunctionAssignment.Substrate ||
                    curveData1.function == MaterialFunctionAssignment.Insulation)
                {
                    dikteTotBuitenblad = dikteTotBuitenblad + curveData1.dikte;
                }
            }
            buitenbladlaag.dikte = dikteTotBuitenblad;

            return buitenbladlaag;
        }

        /// <summary>
        /// Adds up the consecutive Membrane layers whose lowercased material name contains "lucht",
        /// counted from the start of the list. The scan stops at the first Membrane layer without
        /// that word or at the first Structure layer. Other layer functions are passed over.
        /// Example: Finish, Membrane "luchtspouw" 0.04, Structure gives 0.04, while a list that
        /// starts with a Structure layer gives 0.0.
        /// </summary>
        private static WallLayr WandlaagLuchtspouw(List<ZenneZo.ElementMetLagen.curveData> curveList)
        {
            WallLayr luchtspouwalaag = new WallLayr();
            luchtspouwalaag.dikte = 0.0;
            luchtspouwalaag.naam = def_luchtspouw;
            if (curveList == null || curveList.Count < 1)
            {
                return luchtspouwalaag;
            }
            double dikteTotLuchtspouw = 0.0;

            foreach (var curveData1 in curveList)
            {
                var matname = curveData1.materialName.ToLower();

                if (curveData1.function == MaterialFunctionAssignment.Membrane)
                {
                    // A membrane that is not air ends the gap, so any later air membrane is not
                    // counted.
                    if (!matname.Contains("lucht"))
                    {
                        break;
                    }
                    dikteTotLuchtspouw = dikteTotLuchtspouw + curveData1.dikte;
                    continue;
                }
                else if (curveData1.function == MaterialFunctionAssignment.Structure)
                {
                    break;
                }
            }
            luchtspouwalaag.dikte = dikteTotLuchtspouw;

            return luchtspouwalaag;
        }

        /// <summary>
        /// Adds up the insulation thickness from the start of the list. Membrane layers count
        /// unless their name contains "lucht". Structure layers count only if their lowercased
        /// material name contains def_isolatie, "wol", "pir" or "pur", and the first Structure
        /// layer without any of these ends the scan. Substrate and Insulation layers are neither
        /// added nor a reason to stop. Example: Membrane air 0.04, Structure "minerale wol" 0.10,
        /// Structure "baksteen" gives 0.10.
        /// </summary>
        private static WallLayr WandlaagIsolatie(List<ZenneZo.ElementMetLagen.curveData> curveList)
        {
            WallLayr isolatielaag = new WallLayr();
            isolatielaag.dikte = 0.0;
            isolatielaag.naam = def_isolatie;
            if (curveList == null || curveList.Count < 1)
            {
                return isolatielaag;
            }
            double dikteToetisolatie = 0.0;

            foreach (var curveData1 in curveList)
            {
                var matname = curveData1.materialName.ToLower();

                // An air membrane falls through both branches and is ignored without stopping the
                // scan.
                if (curveData1.function == MaterialFunctionAssignment.Membrane)
                {
                    if (!matname.Contains("lucht"))
                    {
                        dikteToetisolatie = dikteToetisolatie + curveData1.dikte;
                        continue;
                    }
                }
                else if (curveData1.function == MaterialFunctionAssignment.Structure)
                {
                    if (!matname.Contains(DhBerichtOnderschepper.def_isolatie) &&
                        !matname.Contains("wol") &&
                        !matname.Contains("pir") &&
                        !matname.Contains("pur"))
                    {
                        break;
                    }
                    dikteToetisolatie = dikteToetisolatie + curveData1.dikte;
                }
            }
            isolatielaag.dikte = dikteToetisolatie;

            return isolatielaag;
        }

        /// <summary>
        /// Sums the layers from the point where the core starts to the end of the list, with no
        /// early break. startedCoor turns true at the first layer flagged InCore or at the first
        /// Structure layer. From then on, Membrane, Substrate and Insulation layers are added.
        /// Structure layers are added wherever they appear. Example: Membrane 0.01 (not in core),
        /// Structure 0.10, Insulation 0.08 gives 0.18. Layers with other functions, such as
        /// finishes, are never added.
        /// </summary>
        private static WallLayr WandlaagBinnenblad(List<ZenneZo.ElementMetLagen.curveData> curveList)
        {
            WallLayr binnenbladLaag = new WallLayr();
            binnenbladLaag.dikte = 0.0;
            binnenbladLaag.naam = def_binnenblad;
            if (curveList == null || curveList.Count < 1)
            {
                return binnenbladLaag;
            }

            bool startedCoor = false;
            double dikteTotIsolatie = 0.0;

            foreach (var curveData1 in curveList)
            {
                // The flag is set before the function checks, so the first core layer itself
                // counts when it is a Membrane, Substrate or Insulation layer.
                if (curveData1.InCore)
                {
                    startedCoor = true;
                }
                var matname = curveData1.materialName.ToLower();

                if (curveData1.function == MaterialFunctionAssignment.Membrane)
                {

                    if (startedCoor)
                    {
                        dikteTotIsolatie = dikteTotIsolatie + curveData1.dikte;
                    }
                }
                else if (curveData1.function == MaterialFunctionAssignment.Structure)
                {
                    // Both branches below add the thickness, so every Structure layer counts
                    // whatever its material name.
                    startedCoor = true;
                    if (matname.Contains("kalkzandsteen") ||
                        matname.Contains("beton") ||
                        matname.Contains("baksteen"))
                    {
                        dikteTotIsolatie = dikteTotIsolatie + curveData1.dikte;
                    }
                    else
                    {
                        dikteTotIsolatie = dikteTotIsolatie + curveData1.dikte;
                    }
                }
                else if (curveData1.function == MaterialFunctionAssignment.Substrate ||
                         curveData1.function == MaterialFunctionAssignment.Insulation)
                {
                    if (startedCoor)
                    {
                        dikteTotIsolatie = dikteTotIsolatie + curveData1.dikte;
                    }
                }
            }
            binnenbladLaag.dikte = dikteTotIsolatie;

            return binnenbladLaag;
        }

        /// <summary>
        /// </summary>
        /// <param name="RevitDocument">Het Revit document</param>
        /// <param name="RevitBericht">Het digihuis event bericht</param>
        /// <param name="fsym">De family symbol (familyType) dat we destijds hebben geimporteerd, of eentje in het model dat
        /// we kunnen gebruiken.</param>
        /// <param name="NlSfb">nlsfb properties beginnend met nl uit de familie of typecatalogus excel file</param>
        /// <param name="NieuweTypeNaam">de nieuwe FamilyType naam</param>
        /// <param name="converteerInterface">De converter interface</param>
        /// <returns></returns>
        public static FamilySymbol OpslaanTypeParameters(Document RevitDocument, DhBerichtenService.DhBerichtPlaatsingNaarRevit RevitBericht, ElementType fsym, string NlSfb, string NieuweTypeNaam,
            converteer converteerInterface)
        {
            // The message's IFC class is used unless it is empty or equals IFCBUILDINGELEMENTPROXY
            // in any letter case; in those cases the converter's GeefIFCClass supplies it.
            string strIFCKlasse = RevitBericht.IFCKlasse;

            if (String.IsNullOrEmpty(strIFCKlasse))
            {
                strIFCKlasse = converteerInterface.GeefIFCClass();
            }
            else
            {
                if (strIFCKlasse.ToUpper() == "IFCBUILDINGELEMENTPROXY")
                {
                    strIFCKlasse = converteerInterface.GeefIFCClass();
                }
            }

            if (fsym != null)
            {
                // A door type forces IfcDoor and also rewrites the converter's category fields and
                // the message's IFCKlasse and RevitCategory, so later readers of the message see
                // "Doors". A window type changes only the local class string.
                if (fsym.Category.Id.Equals(new ElementId(BuiltInCategory.OST_Doors)))
                {
                    strIFCKlasse = "IfcDoor";
                    converteerInterface.CategoryName = "Doors";
                    converteerInterface.revitClasse = "Doors";
                    converteerInterface.BCBClassName = "Doors";

                    RevitBericht.IFCKlasse = strIFCKlasse;
                    RevitBericht.RevitCategory = "Doors";
                }
                else if (fsym.Category.Id.Equals(new ElementId(BuiltInCategory.OST_Windows)))
                {
                    strIFCKlasse = "IfcWindow";
                }
            }

            FamilySymbol RevitFamilySymbool = null;
            // When the overload throws, RevitFamilySymbool stays null. Any transaction still open
            // is committed, keeping the parameter changes made before the exception.
            try
            {
                //zet de revit properties behorende bij de klasse in te voeren gegevens.
                RevitFamilySymbool = DhBerichtOnderschepper.OpslaanTypeParameters(RevitDocument, fsym, NlSfb,
                  NieuweTypeNaam,
                  converteerInterface, converteer.GeefRevitSysteemModelStr(RevitBericht), RevitBericht.Merk, RevitBericht.Omschrijving, RevitBericht.KeyNote, RevitBericht.WUIDAlsString, strIFCKlasse);
            }
            catch (Exception exh)
            {
                string ExceptionString = exh.Message;
                if (DBBTransaction.HasStarted())
                {
                    DBBTransaction.Commit();
                }
            }
            return RevitFamilySymbool;
        }

        /// <summary>
        /// Returns true once the try block has run, even when the second ParameterOk check blocks
        /// the write. It returns false when the description parameter is missing, the first
        /// ParameterOk check fails, or Set throws.
        /// </summary>
        public static bool SetDescriptionParameter(ElementType elemtype, string Description, string Merk, string ModelStr)
        {

            bool typeParamsDone = false;
            //set omschrijving parameter
            Parameter ParDescription = elemtype.get_Parameter(BuiltInParameter.ALL_MODEL_DESCRIPTION);
            if (ParDescription != null)
            {
                if (ParameterOk(ParDescription, Description))
                {
                    string MulanMerk = Merk;
                    int indexMulan;
                    // Removes the word "Abstract", found in any letter case, from the brand.
                    // Example: "Abstract Gevel" becomes " Gevel" after Replace and "Gevel" after
                    // Trim. Replace removes every copy with the same casing as the first match.
                    indexMulan = MulanMerk.IndexOf("Abstract", 0, StringComparison.OrdinalIgnoreCase);
                    if (indexMulan >= 0)
                    {
                        MulanMerk = MulanMerk.Replace(MulanMerk.Substring(indexMulan, 8), "");
                        MulanMerk = MulanMerk.Trim();
                    }
                    //KozijnDescriptionString is gelijk aan nieuwe ModelStr

                    string KozijnDescriptionString = ModelStr;
                    // Doors and windows take the given Description unchanged; the brand and model
                    // are used only for other categories.
                    if (elemtype.Category.Id.Equals(new ElementId(BuiltInCategory.OST_Doors)) ||
                        elemtype.Category.Id.Equals(new ElementId(BuiltInCategory.OST_Windows)))
                    {
                        KozijnDescriptionString = Description;

                    }
                    else
                    {
                        // An empty brand is always contained in ModelStr, so no prefix is added
                        // then. Example: brand "Gevel" and model "K12" give "Gevel - K12"; model
                        // "Gevel K12" stays as it is.
                        if (!ModelStr.Contains(MulanMerk))
                        {
                            KozijnDescriptionString = MulanMerk + (String.IsNullOrEmpty(MulanMerk) ? "" : " - ") + ModelStr;
                        }
                        // Falls back to the plain description when the model string, and so the
                        // combined text, is empty.
                        if (String.IsNullOrEmpty(KozijnDescriptionString))
                        {
                            KozijnDescriptionString = Description;
                        }
                    }

                    try
                    {
                        if (ParameterOk(ParDescription, KozijnDescriptionString))
                        {
                            // Writing only when the text differs avoids setting a parameter to the
                            // value it already holds.
                            if (ParDescription.AsString() != KozijnDescriptionString)
                            {
                                ParDescription.Set(KozijnDescriptionString);
                            }
                        }

                        typeParamsDone = true; ;
                    }
                    catch (Exception exh)
                    {
                        string ExceptionString = exh.Message;
                        typeParamsDone = false;
                    }
                }
            }

            return typeParamsDone;


        }
        /// <summary>
        /// </summary>
        /// <param name="RevitDocument">Het Revit document</param>
        /// <param name="fsym">De family symbol (familyType) dat we destijds hebben geimporteerd, of eentje in het model dat
        /// we kunnen gebruiken.</param>
        /// <param name="NlSfb">nlsfb properties beginnend met nl uit de familie of typecatalogus excel file</param>
        /// <param name="NieuweTypeNaam">de nieuwe FamilyType naam</param>
        /// <param name="converteerInterface">De converter interface</param>
        /// <returns></returns>
        public static FamilySymbol OpslaanTypeParameters(Document RevitDocument, ElementType fsym, string NlSfb, string NieuweTypeNaam,
            converteer converteerInterface, string RevitSysteemParamModelStr, string Merk, string Omschrijving, string KeyNote, string Wuid, string IFCKlasse)
        {

            // A null converter gives empty strings here, which later skips the type-catalogue
            // import.
            string RevitRfaName = converteerInterface != null ? converteerInterface.RevitRfaName : "";
            string RevitTypeCatalogContent = converteerInterface != null ? converteerInterface.RevitTypeCatalogContent : "";
            string RevitTypeCatalogEntry = converteerInterface != null ? converteerInterface.RevitTypeCatalogEntry : "";

            FamilySymbol RevitFamilySymbol = fsym as FamilySymbol;
            //veranderd en commit de transaction, zodat het exceptie risico minimaal is.
            DBBTransaction.Create(RevitDocument, "BCB: Zet parameters");

            // All the changes in this method, including any type duplication, happen inside this
            // single transaction, which is committed at the end.
            DBBTransaction.Start();
            if (!String.IsNullOrEmpty(NieuweTypeNaam))
            {
                // A type is duplicated only when a new name is given and differs from the current
                // name; otherwise the passed type is edited in place.
                if (NieuweTypeNaam != fsym.Name)
                {
                    try
                    {
                        // If Duplicate throws or returns null, RevitFamilySymbol stays as fsym
                        // cast to FamilySymbol, so the catalogue values below go onto the original
                        // type.
                        ElementType dupel = fsym.Duplicate(NieuweTypeNaam);
                        if (dupel != null)
                        {
                            RevitFamilySymbol = dupel as FamilySymbol;
                        }
                    }
                    catch (Exception exh)
                    {
                        string ExceptionString = exh.Message;
                    }
                    // The type catalogue is loaded only when a family symbol, an rfa name and
                    // catalogue content are all present.
                    if (RevitFamilySymbol != null && (!String.IsNullOrEmpty(RevitRfaName)) && (!String.IsNullOrEmpty(RevitTypeCatalogContent)))
                    {
                        string lsRevitRfaibrary = string.Empty;
                        if (RevitRfaName.Length > 4)
                        {
                            // Strips the last four characters of the file name and adds a prefix,
                            // e.g. "Deur.rfa" becomes "BCB_Deur.rfa". A name of four characters or
                            // fewer leaves the library name empty, so the combined path is the
                            // project directory itself and File.Exists returns false.
                            lsRevitRfaibrary = "BCB_" + RevitRfaName.Substring(0, RevitRfaName.Length - 4) + ".rfa";
                        }
                        lsRevitRfaibrary = Path.Combine(ProjectUtils.projDir, lsRevitRfaibrary);
                        string lsRevitSelType = RevitTypeCatalogEntry;
                        // The catalogue entry named by RevitTypeCatalogEntry is read from the
                        // library file and its values are written onto the type.
                        if (File.Exists(lsRevitRfaibrary) &&
                            (!String.IsNullOrEmpty(lsRevitSelType)))
                        {
                            var ldataLijstEigenschapDh = AlroVik.ImportNaarDh.LaadTypeCatalog(RevitDocument,
                                RevitFamilySymbol.Family.Name,
                                lsRevitRfaibrary,
                                lsRevitSelType,
                                RevitTypeCatalogContent);

                            //de eigenschappen met string waarden (Materiaal, subcategory, in enkele gevallen ook IfcPredefinedType)
                            AlroVik.ImportNaarDh.ZetParamWaarden(RevitFamilySymbol, ldataLijstEigenschapDh);
                        }

                    }
                }
            }

            // The duplicate, when one was made, receives all the values below; otherwise fsym
            // does.
            ElementType elem = null;
            if (RevitFamilySymbol != null)
            {
                elem = RevitFamilySymbol;
            }
            else if (fsym != null)
            {
                elem = fsym;
            }
            if (elem != null)
            {
                //set model
                Parameter ParModel = elem.get_Parameter(BuiltInParameter.ALL_MODEL_MODEL);

                string NieuwModel = RevitSysteemParamModelStr;
                if (ParameterOk(ParModel, NieuwModel))
                {
                    // The model is written only when it differs, and the same string feeds the
                    // description through SetDescriptionParameter.
                    if (ParModel.AsString() != NieuwModel)
                    {
                        ParModel.Set(NieuwModel);
                    }
                }


                //set manufacturer
                Parameter ParManufacturer = elem.get_Parameter(BuiltInParameter.ALL_MODEL_MANUFACTURER);
                // No message is passed, so the Merk argument is the brand that
                // SetManufacturerParameter writes.
                DhBerichtOnderschepper.SetManufacturerParameter(ParManufacturer, null, Merk);

                //set omschrijving parameter
                bool typeParamsDone = DhBerichtOnderschepper.SetDescriptionParameter(elem, Omschrijving, Merk, NieuwModel);

                //set type mark
                Parameter ParTypeComments = elem.get_Parameter(BuiltInParameter.WINDOW_TYPE_ID);
                // The type mark is cleared to an empty string whenever the parameter exists and is
                // writable.
                string strTypeComments = String.Empty;
                if (ParTypeComments != null)
                {
                    if (!ParTypeComments.IsReadOnly)
                    {
                        ParTypeComments.Set(strTypeComments);
                    }
                }
                //set keynote
                Parameter ParKeynote = elem.get_Parameter(BuiltInParameter.KEYNOTE_PARAM);
                string strKeynote = KeyNote;
                if (ParameterOk(ParKeynote, strKeynote))
                {
                    ParKeynote.Set(strKeynote);
                }

                // The WUID is written both as a URL parameter and as a plain parameter;
                // BuiltInCategory.INVALID is passed as the category.
                string wuid = Wuid;
                converteerInterface.ZetWUIDUrlinParameter(wuid, elem);
                converteerInterface.ZetWUIDinParameter(wuid, elem, BuiltInCategory.INVALID, RevitDocument);

                bool bIsFundatie = false;
                // The default assembly code is "00.10". A type whose category name is "Structural
                // Columns" gets "28.10", and an NlSfb code starting with "28" sets bIsFundatie for
                // ZetAssemblyCode.
                string AssemblyCodeR = "00.10";
                if (fsym.Category.Name == "Structural Columns")
                {
                    AssemblyCodeR = "28.10";
                }
                if (!String.IsNullOrEmpty(NlSfb))
                {
                    if (NlSfb.StartsWith("28"))
                    {
                        bIsFundatie = true;
                    }
                }


                // ZetAssemblyCode receives both the NlSfb code and the fallback code chosen above.
                DhBerichtOnderschepper.ZetAssemblyCode(RevitDocument, elem, NlSfb, bIsFundatie, AssemblyCodeR);

                //vul het dhIsStructureel nu met een Y of een N. Een kozijn is structureel, dat mag geen
                //onderdeel van een assembly worden.
                if (!String.IsNullOrEmpty(NlSfb))
                {
                    Boolean StructuralValue = false;
                    // NlSfb codes starting with "31", "37" or "21" write 1 to the structural
                    // material type parameter; any other non-empty code writes 0. With an empty
                    // NlSfb the parameter is left alone.
                    if (NlSfb.StartsWith("31") || NlSfb.StartsWith("37") || NlSfb.StartsWith("21"))
                    {
                        StructuralValue = true;

                    }
                    if (elem != null && elem.IsValidObject)
                    {
                        Parameter paramStructureel = elem.get_Parameter(BuiltInParameter.STRUCTURAL_MATERIAL_TYPE_PARAM);
                        if (paramStructureel != null && !paramStructureel.IsReadOnly)
                        {
                            if (StructuralValue == true)
                            {
                                paramStructureel.Set(1);
                            }
                            else
                            {
                                paramStructureel.Set(0);
                            }
                        }
                    }
                }

                // Materials are set on the final type after the structural flag, still inside the
                // same transaction.
                converteer.zetMateriaalInFamily(elem, converteerInterface, RevitDocument);


                //zet tenminste de eerste class
                if (converteerInterface != null)
                {
                    // IFC values, and the length parameters nested under them, are written only
                    // while the converter's IFCClassIsGezet flag is false, so a second call for
                    // the same converter skips this whole block.
                    if (converteerInterface.IFCClassIsGezet == false)
                    {
                        // The static converteer.IFCKlasse wins over the converter's GeefIFCClass,
                        // but both give way to the IFCKlasse argument below.
                        string strDigihuisIFCClass = converteer.IFCKlasse;
                        if (String.IsNullOrEmpty(strDigihuisIFCClass))
                        {
                            strDigihuisIFCClass = converteerInterface.GeefIFCClass();
                        }

                        if (!String.IsNullOrEmpty(IFCKlasse) ||
                            !String.IsNullOrEmpty(strDigihuisIFCClass))
                        {
                            string HengIFCKlasse = IFCKlasse;

                            // The IFCKlasse argument, such as the IfcDoor or IfcWindow chosen by the
                            // caller, wins; strDigihuisIFCClass is used only when none was passed in.
                            if (String.IsNullOrEmpty(HengIFCKlasse))

                            {
                                HengIFCKlasse = strDigihuisIFCClass;
                            }

                            // GeefIFCPredefinedType takes the class by ref, so it may change
                            // HengIFCKlasse before ZetIFCParameters uses it.
                            string strDigihuisIFCype = converteer.IFCKlasseType;
                            if (String.IsNullOrEmpty(strDigihuisIFCype))
                            {
                                strDigihuisIFCype = converteerInterface.GeefIFCPredefinedType(ref HengIFCKlasse);
                            }

                            // The flag is raised only when ZetIFCParameters reports success, so a
                            // failed attempt is tried again on the next call.
                            if (IFCParameters.ZetIFCParameters(elem, HengIFCKlasse, strDigihuisIFCype))
                            {
                                converteerInterface.IFCClassIsGezet = true;
                            }

                            // Length values are copied only for rfa-based conversions whose
                            // category is "Generic Models" or whose family already exists in the
                            // project.
                            if (converteerInterface.GebruikRfaBasis)
                            {
                                if (converteerInterface.CategoryName == ("Generic Models") ||
                                    converteerInterface.familybestaatinproject)
                                {
                                    //zet de geometrieparameters uit dhproperties.
                                    //ook parameters als bereken hoogte enz. zijn hiermee meteen in te stellen, zonder dat die nog in excel hoeven te worden gerekend.
                                    foreach (var eigenaarDhEigenschap in converteer.BCBEigenschappen.Eigenschappen)
                                    {
                                        // Only properties typed "Lengte" whose RevitWaarde parses
                                        // to a double are written. A parameter that is missing,
                                        // read-only, already equal or throwing on Set is skipped.
                                        if (eigenaarDhEigenschap.WaardeType == "Lengte")
                                        {
                                            double lDoubleWaarde = 0;
                                            if (eigenaarDhEigenschap.GeefDoubleWaarde(eigenaarDhEigenschap.RevitWaarde, out lDoubleWaarde))
                                            {
                                                Parameter param = elem.get_Parameter(eigenaarDhEigenschap.ParameterNaam);
                                                if (param != null && !param.IsReadOnly)
                                                {
                                                    try
                                                    {
                                                        if (param.AsDouble() != lDoubleWaarde)
                                                        {
                                                            param.Set(lDoubleWaarde);

                                                            double dikte = param.AsDouble();


                                                        }
                                                    }
                                                    catch (Exception e23)
                                                    {
                                                        string ExceptionString = e23.Message;
                                                    }

                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Commits the transaction started at the top; if the wrapping overload catches an
            // exception it commits there instead.
            if (DBBTransaction.HasStarted())
            {
                DBBTransaction.Commit();
            }
            // Returns null when the edited type is an ElementType that is not a FamilySymbol.
            RevitFamilySymbol = elem as FamilySymbol;

            return RevitFamilySymbol;
        }

        /// <summary>
        /// Uses two transactions, one for famSymbol and one for famSymbolVariant, each committed
        /// through FailurePreproccessor. The result reflects the last transaction committed, and is
        /// false when neither symbol is valid. The type mark falls back to Kozijnmerk when
        /// typemarkstring is empty.
        /// </summary>
        public static bool VerwerkKozijnSpecifiekeTypeParameters(Document ProjectDocument, converteer converteerInterface, FamilySymbol famSymbol, FamilySymbol famSymbolVariant, string Kozijnmerk, string typemarkstring)
        {
            string parTypeMarkString = typemarkstring;
            //First Typemark is filled up and assigned to the Kozijnmerk, just in case the bml file doesnt
            //contain the typemark parameter:
            if (String.IsNullOrEmpty(parTypeMarkString))
            {
                parTypeMarkString = Kozijnmerk;
            }

            // Both names start as the plain type mark and gain a suffix only when the matching BCB
            // parameter exists on the symbol.
            string nieuwTypeName_L = parTypeMarkString;
            string nieuwTypeName_R = parTypeMarkString;
            string model_kozijnzijde_R = string.Empty;
            bool success = false;
            if (famSymbol != null && famSymbol.IsValidObject)
            {
                Transaction tr1 = new Transaction(ProjectDocument);
                tr1.Start("BCB: Type parameters invullen");
                // A type that has the BCB_Rechtsdraaiend parameter gets "_R" on its type mark, a
                // SINGLE_SWING_LEFT operation, and BCB_Linksdraaiend set to 0. Example: type mark
                // "K01" becomes "K01_R".
                if (Utils.BCBLookupParameter(famSymbol, Utils.BCB_Rechtsdraaiend) != null)
                {
                    nieuwTypeName_L = parTypeMarkString + "_R";
                    model_kozijnzijde_R = "SINGLE_SWING_LEFT";

                    //set linksdraaiend
                    Parameter parLinksdraaiend = Utils.BCBLookupParameter(famSymbol, Utils.BCB_Linksdraaiend);
                    if (parLinksdraaiend != null && !parLinksdraaiend.IsReadOnly)
                    {
                        try
                        {
                            parLinksdraaiend.Set(0);
                        }
                        catch (Exception e1)
                        {
                            string e1message = e1.Message;
                        }
                    }
                }


                Parameter ParKozijnZijde = null;
                // The operation parameter is fetched only when a swing value was chosen, so
                // ParKozijnZijde is null for types without BCB_Rechtsdraaiend.
                if (!String.IsNullOrEmpty(model_kozijnzijde_R))
                {
                    ParKozijnZijde = famSymbol.get_Parameter(BuiltInParameter.DOOR_OPERATION_TYPE);
                }


                //set TypeMarkString
                Parameter ParTypeName = famSymbol.get_Parameter(BuiltInParameter.WINDOW_TYPE_ID);
                if (ParTypeName != null && !ParTypeName.IsReadOnly)
                {
                    if (ParTypeName.AsString() != nieuwTypeName_L)
                    {
                        if (ParameterOk(ParTypeName, nieuwTypeName_L))
                        {
                            ParTypeName.Set(nieuwTypeName_L);
                        }
                        // The operation is written only inside the type-mark check, so it is not
                        // set when the type mark already holds the new name.
                        if (ParameterOk(ParKozijnZijde, model_kozijnzijde_R))
                        {
                            ParKozijnZijde.Set(model_kozijnzijde_R);
                        }
                    }

                }

                // The failures preprocessor is attached before Commit so that warnings raised by
                // these changes go through it.
                FailureHandlingOptions FailureHOptions = tr1.GetFailureHandlingOptions();
                FailureHOptions.SetFailuresPreprocessor(new FailurePreproccessor());
                if (tr1 != null && tr1.HasStarted())
                {
                    success = (tr1.Commit(FailureHOptions) == TransactionStatus.Committed);
                }

            }
            // Cleared so the variant gets a swing value only from its own parameters below.
            model_kozijnzijde_R = string.Empty;
            if (famSymbolVariant != null && famSymbolVariant.IsValidObject)
            {
                Transaction tr2 = new Transaction(ProjectDocument);
                tr2.Start("BCB: Type parameters invullen");
                Parameter parGespiegeld = Utils.BCBLookupParameter(famSymbolVariant, Utils.BCB_Gespiegeld);
                if (parGespiegeld != null && !parGespiegeld.IsReadOnly)
                {
                    if (parGespiegeld.AsInteger() != 1)
                    {
                        parGespiegeld.Set(1);
                    }
                    // Mirroring adds "_sp". A writable BCB_Linksdraaiend then overrides it with
                    // "_L" and a SINGLE_SWING_RIGHT operation, so a variant having both ends up as
                    // "K01_L".
                    nieuwTypeName_R = parTypeMarkString + "_sp";
                }


                Parameter parLinksdraaiend = Utils.BCBLookupParameter(famSymbolVariant, Utils.BCB_Linksdraaiend);
                if (parLinksdraaiend != null && !parLinksdraaiend.IsReadOnly)
                {
                    if (parLinksdraaiend.AsInteger() != 1)
                    {
                        parLinksdraaiend.Set(1);
                    }
                    nieuwTypeName_R = parTypeMarkString + "_L";
                    model_kozijnzijde_R = "SINGLE_SWING_RIGHT";
                }
                if (famSymbolVariant != null && famSymbolVariant.IsValidObject)
                {
                    // The variant takes the parent's "Model" and "Type Comments" when both
                    // parameters exist and the variant's is writable.
                    Parameter parentModelParLs = famSymbol.LookupParameter("Model");
                    Parameter variantModelParLs = famSymbolVariant.LookupParameter("Model");
                    if (parentModelParLs != null && variantModelParLs != null && !variantModelParLs.IsReadOnly)
                    {
                        string ParentModelNaam = parentModelParLs.AsString();
                        if (ParameterOk(variantModelParLs, ParentModelNaam))
                        {
                            variantModelParLs.Set(parentModelParLs.AsString());
                        }
                    }
                    parentModelParLs = famSymbol.LookupParameter("Type Comments");
                    variantModelParLs = famSymbolVariant.LookupParameter("Type Comments");
                    if (parentModelParLs != null && variantModelParLs != null && !variantModelParLs.IsReadOnly)
                    {
                        string ParentModelNaam = parentModelParLs.AsString();
                        if (ParameterOk(variantModelParLs, ParentModelNaam))
                        {
                            variantModelParLs.Set(ParentModelNaam);
                        }
                    }

                    //set TypeMarkString
                    variantModelParLs = famSymbolVariant.get_Parameter(BuiltInParameter.WINDOW_TYPE_ID);
                    if (ParameterOk(variantModelParLs, nieuwTypeName_R))
                    {
                        variantModelParLs.Set(nieuwTypeName_R);

                    }

                    //zet de meegekopieerde IFC waarden
                    converteer.CopyFamParameterStringValue(famSymbol, famSymbolVariant, AlroVik.IFCParameters.ParmIfcExportAs());
                    converteer.CopyFamParameterStringValue(famSymbol, famSymbolVariant, AlroVik.IFCParameters.ParmIfcExportType());

                    //Set de kozijnzijde
                    if (!String.IsNullOrEmpty(model_kozijnzijde_R))
                    {
                        variantModelParLs = famSymbolVariant.get_Parameter(BuiltInParameter.DOOR_OPERATION_TYPE);
                        if (ParameterOk(variantModelParLs, model_kozijnzijde_R))
                        {
                            variantModelParLs.Set(model_kozijnzijde_R);

                        }
                    }

                    // The variant's description comes from the parent's description, or from
                    // Kozijnmerk when the parent's is empty.
                    Parameter parentModelParLsMark = famSymbol.get_Parameter(BuiltInParameter.ALL_MODEL_DESCRIPTION);
                    variantModelParLs = famSymbolVariant.get_Parameter(BuiltInParameter.ALL_MODEL_DESCRIPTION);
                    if (parentModelParLsMark != null && variantModelParLs != null && !variantModelParLs.IsReadOnly)
                    {
                        string strKozijnmerk = parentModelParLsMark.AsString();
                        if (String.IsNullOrEmpty(strKozijnmerk))
                        {
                            strKozijnmerk = Kozijnmerk;
                        }
                        if (ParameterOk(variantModelParLs, strKozijnmerk))
                        {
                            variantModelParLs.Set(strKozijnmerk);
                        }
                    }
                    // The read-only check is made on the parent parameter; the variant's parameter
                    // is checked only through ParameterOk.
                    parentModelParLsMark = famSymbol.get_Parameter(BuiltInParameter.DOOR_NUMBER);
                    if (parentModelParLsMark != null && !parentModelParLsMark.IsReadOnly)
                    {
                        string strMarkInstancecomments = parentModelParLsMark.AsString();
                        variantModelParLs = famSymbolVariant.get_Parameter(BuiltInParameter.DOOR_NUMBER);
                        if (ParameterOk(variantModelParLs, strMarkInstancecomments))
                        {
                            variantModelParLs.Set(strMarkInstancecomments);
                        }
                    }

                    // Every parameter named in the converter's current rfa data is copied as a
                    // double from the parent to the variant.
                    if (converteerInterface.CurrentRfaParametersData != null)
                    {
                        if (converteerInterface.CurrentRfaParametersData.Parameters.Count > 0)
                        {
                            FamilySymbol dikkewandfamsymInput = famSymbol;
                            FamilySymbol dikkewandfamsymVariant = famSymbolVariant;
                            if (dikkewandfamsymInput != null && dikkewandfamsymInput.IsValidObject)
                            {
                                if (dikkewandfamsymVariant != null && dikkewandfamsymVariant.IsValidObject)
                                {
                                    foreach (string pName1 in converteerInterface.CurrentRfaParametersData.Parameters.Keys)
                                    {
                                        converteer.CopyFamParameterDoubleValue(dikkewandfamsymInput, dikkewandfamsymVariant, pName1);
                                    }

                                }
                            }
                        }
                    }
                }
                FailureHandlingOptions FailureHOptions = tr2.GetFailureHandlingOptions();
                FailureHOptions.SetFailuresPreprocessor(new FailurePreproccessor());
                if (tr2 != null && tr2.HasStarted())
                {
                    // This result replaces the one from the first transaction, so the return value
                    // depends only on the variant's commit when a variant is given.
                    success = (tr2.Commit(FailureHOptions) == TransactionStatus.Committed);
                }
            }
            return success;
        }

        /// <summary>
        /// Sets the manufacturer parameter.
        /// </summary>
        /// <param name="ParManufacturer">The par manufacturer.</param>
        /// <param name="RevitBericht">The revit bericht.</param>
        /// <param name="Merk">The merk.</param>
        /// <returns></returns>
        public static bool SetManufacturerParameter(Parameter ParManufacturer, DhBerichtenService.DhBerichtPlaatsingNaarRevit RevitBericht, string Merk)
        {
            // A message, when passed, overrides the Merk argument; the brand is then run through
            // ProjectUtils.GeefMerknaam before being written through SetParameter.
            if (RevitBericht != null)
            {
                Merk = RevitBericht.Merk;
            }
            Merk = ProjectUtils.GeefMerknaam(Merk);
            return SetParameter(ParManufacturer, Merk);

        }

    }
}
