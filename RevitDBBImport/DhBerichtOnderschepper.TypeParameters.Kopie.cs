/*
 * Works out layer thicknesses from a wall's layer curves and writes type-level parameters onto
 * Revit element types. Four static helpers each walk a curve list in its given order and add up
 * the thickness of the layers that fit their rule into a named WallLayr. The OpslaanTypeParameters
 * overloads and OpslaanTypeParametersElement open a DBBTransaction, write model, manufacturer,
 * description, keynote, assembly code and further parameters, and then commit it. The message
 * overload first settles the IFC class and then hands off to the family-type overload.
 * VerwerkKozijnSpecifiekeTypeParameters sets swing and type marks on a family type and copies its
 * values to a variant, each in its own Revit transaction.
 */
#region Using/Imports

using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;

using RevitDb = Autodesk.Revit.DB;

using DhBerichtenService;
using DhBerichten;
using ZenneZo;
using DhRevitCommon.ElementMetLagen;
using DhRevitDBBCommon;
using DhAppData;
using DhGeometrie;

using DbUitlCs = DhRevitDBBCommon.BCB_DB_Utl_Client;


#endregion Using/Imports

namespace RevitDBBImport
{
    public partial class DhBerichtOnderschepper : Form
    {
        /// <summary>
        /// Adds up the leading finish layers plus the first insulation or structure layer that
        /// follows them. Example: Finish1 10, Finish2 20, Structure 100 gives 30, because the
        /// structure layer is met with dikte already non-zero. A list that starts with Structure
        /// 100 gives 100.
        /// </summary>
        private static WallLayr WandlaagBuitenblad(List<curveData> curveList)
        {
            // The result always carries the def_buitenblad name, so a null or empty list still
            // yields a layer of thickness 0.0.
            WallLayr wandlaag = new WallLayr
            {
                dikte = 0.0,
                naam = def_buitenblad
            };

            if (curveList == null || curveList.Count < 1) { return wandlaag; }

            double dikte = 0.0;
            // Fout bij architectonische wand met buitenste laag bekleding. Die mag in berekening niet meegenomen worden.
            // Vanaf de buitenste
            foreach (curveData curve in curveList)
            {
                string matlower = curve.materialName.ToLower();
                if (curve.function == RevitDb.MaterialFunctionAssignment.Insulation)
                {
                    // If finish layers have already been added, this first insulation layer is not
                    // counted and the walk stops.
                    if (dikte != 0.0) { break; }
                    // Reached only when nothing was added before, so the first insulation layer
                    // becomes the whole thickness.
                    dikte += curve.dikte;
                    break;
                }
                if (curve.function == RevitDb.MaterialFunctionAssignment.Structure)
                {
                    // Works the same way as the insulation branch: a structure layer counts only
                    // when no finish layers came before it, and either case ends the walk.
                    if (dikte != 0.0) { break; }
                    dikte += curve.dikte;
                    break;
                }
                if (curve.function == RevitDb.MaterialFunctionAssignment.Finish1 || curve.function == RevitDb.MaterialFunctionAssignment.Finish2)
                {
                    // Finish layers keep adding up, and the loop goes on to the next layer. Layers
                    // with any other function are passed over without ending the walk.
                    dikte += curve.dikte;
                }
            }
            wandlaag.dikte = dikte;
            return wandlaag;
        }

        /// <summary>
        /// Adds up consecutive insulation layers whose material name contains "lucht", and stops at
        /// the first insulation layer without it or at the first structure layer. Finish layers and
        /// other functions are skipped without stopping. Example: Finish 10, Insulation
        /// "luchtspouw" 40, Structure 100 gives 40.
        /// </summary>
        private static WallLayr WandlaagLuchtspouw(List<curveData> curveList)
        {
            WallLayr wandlaag = new WallLayr
            {
                dikte = 0.0,
                naam = def_luchtspouw
            };

            if (curveList == null || curveList.Count < 1)
            {
                return wandlaag;
            }

            double dikte = 0.0;
            //  Fout bij architectonische wand met buitenste laag bekleding. Die mag in berekening niet meegenomen worden.
            //  Tussenruimte (luchtspouw) aan buitenzijde is niet standaard, wanneer spouw van materiaal (steen) kan er backing &
            //  band materiaallaag ontstaan.
            foreach (curveData curve in curveList)
            {
                // Material names are lowered so that the "lucht" match ignores case.
                string matlower = curve.materialName.ToLower();
                if (curve.function == RevitDb.MaterialFunctionAssignment.Insulation)
                {
                    // Only air-named insulation counts toward this thickness, and the walk
                    // continues so that adjacent air layers add together.
                    if (matlower.Contains("lucht"))
                    {
                        dikte += curve.dikte;
                        continue;
                    }
                    // De buitenste laag, die geen lucht is.
                    break;
                }
                if (curve.function == RevitDb.MaterialFunctionAssignment.Structure)
                {
                    // De buitenste laag, die geen lucht is.
                    break;
                }
            }
            wandlaag.dikte = dikte;
            return wandlaag;
        }

        /// <summary>
        /// Adds every insulation layer whose material name lacks "lucht", plus structure layers
        /// whose name contains def_isolatie, "wol", "pir" or "pur". The walk stops at the first
        /// structure layer without those words, even one that comes before any insulation. Example:
        /// Insulation "lucht" 40, Insulation "minerale wol" 120, Structure "kalkzandsteen" 100
        /// gives 120.
        /// </summary>
        private static WallLayr WandlaagIsolatie(List<curveData> curveList)
        {
            WallLayr wandlaag = new WallLayr
            {
                dikte = 0.0,
                naam = def_isolatie
            };

            if (curveList == null || curveList.Count < 1)
            {
                return wandlaag;
            }

            double dikte = 0.0;

            // isoalatielaag ligt achter een spouw
            foreach (curveData curve in curveList)
            {
                string matlower = curve.materialName.ToLower();
                if (curve.function == RevitDb.MaterialFunctionAssignment.Insulation)
                {
                    // Air layers are skipped but do not end the walk, so insulation behind a
                    // cavity is still reached.
                    if (!matlower.Contains("lucht"))
                    {
                        dikte += curve.dikte;
                    }
                    continue;
                }
                if (curve.function == RevitDb.MaterialFunctionAssignment.Structure)
                {
                    // A structure layer named after an insulating material is treated as
                    // insulation. Any other structure layer is taken as the start of the next
                    // leaf, and the walk ends there.
                    if (!matlower.Contains(def_isolatie) && !matlower.Contains("wol") && !matlower.Contains("pir") && !matlower.Contains("pur"))
                    {
                        break;
                    }
                    dikte += curve.dikte;
                    continue;
                }
            }

            wandlaag.dikte = dikte;
            return wandlaag;
        }

        /// <summary>
        /// Adds up every layer from the first core or structure layer onward. Structure layers
        /// always count, while insulation and finish layers count only once inCore is set. Example:
        /// Finish 10 (not core), Insulation 40 (not core), Structure 100, Finish 15 gives 115.
        /// </summary>
        private static WallLayr WandlaagBinnenblad(List<curveData> curveList)
        {
            WallLayr wandlaag = new WallLayr
            {
                dikte = 0.0,
                naam = def_binnenblad
            };

            if (curveList == null || curveList.Count < 1)
            {
                return wandlaag;
            }


            // Stays true once set, so every later layer of the counted functions is included
            // regardless of its own InCore flag.
            bool inCore = false;
            double dikte = 0.0;
            // Vanaf de buitenste
            foreach (curveData curve in curveList)
            {
                // Checked before the function tests, so an insulation or finish layer that is
                // itself in the core already counts.
                if (curve.InCore)
                {
                    inCore = true;
                }
                string matlower = curve.materialName.ToLower();
                if (curve.function == RevitDb.MaterialFunctionAssignment.Insulation)
                {
                    if (inCore)
                    {
                        dikte += curve.dikte;
                    }
                    continue;
                }
                if (curve.function == RevitDb.MaterialFunctionAssignment.Structure)
                {
                    inCore = true;
                    // Both branches add the thickness, so every structure layer counts whatever
                    // its material name.
                    if (matlower.Contains("kalkzandsteen") || matlower.Contains("beton") || matlower.Contains("baksteen"))
                    {
                        dikte += curve.dikte;
                        continue;
                    }
                    dikte += curve.dikte;
                    continue;
                }
                if (curve.function == RevitDb.MaterialFunctionAssignment.Finish1
                    || curve.function == RevitDb.MaterialFunctionAssignment.Finish2)
                {
                    if (inCore)
                    {
                        dikte += curve.dikte;
                        continue;
                    }
                    continue;
                }
            }
            wandlaag.dikte = dikte;
            return wandlaag;
        }

        /// <summary>
        /// Entry point for an import message. It settles the IFC class from the message, falling
        /// back to the converter when the message class is empty or is IFCBUILDINGELEMENTPROXY in
        /// any case. A door or window type then forces the class. The actual writing is done by the
        /// family-type overload.
        /// </summary>
        public static RevitDb.FamilySymbol OpslaanTypeParameters (RevitDb.Document RevitDocument,
                    DhBerichtenService.DhBerichtPlaatsingNaarRevit RevitBericht,
                        RevitDb.ElementType fsym, string NlSfb, string NieuweTypeNaam,
                    converteer converteerInterface)
        {
            string IfcKlasse = RevitBericht.IFCKlasse;
            if (String.IsNullOrEmpty(IfcKlasse))
            {
                IfcKlasse = converteerInterface.GeefIFCClass();
            }
            else if (IfcKlasse.ToUpper() == "IFCBUILDINGELEMENTPROXY")
            {
                IfcKlasse = converteerInterface.GeefIFCClass();
            }
            if (fsym != null)
            {
                // The category is matched on its built-in category id, whatever the Revit language.
                if (fsym.Category.Id.Equals(new RevitDb.ElementId(RevitDb.BuiltInCategory.OST_Doors)))
                {
                    // For doors the converter's category, Revit class, class name and message
                    // fields are also set to "Doors", so later converter steps see the element as
                    // a door.
                    IfcKlasse = "IfcDoor";
                    converteerInterface.CategoryName = "Doors";
                    converteerInterface.revitClasse = "Doors";

                    converteerInterface.BCBClassName = "Doors";
                    converteerInterface.Bericht.IFCKlasse = IfcKlasse;
                    converteerInterface.Bericht.RevitCategory = "Doors";
                }

                else if (fsym.Category.Id.Equals(new RevitDb.ElementId(RevitDb.BuiltInCategory.OST_Windows)))
                {
                    // Windows only change the local IFC class; the converter fields are left as
                    // they are.
                    IfcKlasse = "IfcWindow";   // Check om de ifc klasse IfcWindow te zetten
                }
            }

            RevitDb.FamilySymbol fSymbol = null;

            try
            {
                // The model string comes from the message through
                // converteer.GeefRevitSysteemModelStr, together with the message's Merk,
                // Omschrijving, KeyNote and WUID.
                fSymbol = OpslaanTypeParameters (RevitDocument, fsym, NlSfb, NieuweTypeNaam, converteerInterface,
                    converteer.GeefRevitSysteemModelStr(RevitBericht),
                    RevitBericht.Merk, RevitBericht.Omschrijving, RevitBericht.KeyNote,
                    RevitBericht.WUIDAlsString, IfcKlasse);
            }
            catch (Exception err)
            {
                string errmsg = err.Message;
                // On an exception the transaction opened by the called overload is committed if
                // still running. fSymbol stays null, because the assignment never completed.
                if (DBBTransaction.HasStarted())
                {
                    DBBTransaction.Commit();
                }
            }
            return (fSymbol);
        }

        /// <summary>
        /// We willen geen waarde vastgelegd zien in de Description van het Type wanneer die leeg is.
        /// </summary>
        public static bool SetDescriptionParameter (RevitDb.ElementType elemtype, string Description, string Merk, string ModelStr)
        {
            bool success = false;
            // The gate below checks the Description parameter against Description, not against the
            // text that is finally written.
            RevitDb.Parameter par = elemtype.get_Parameter(RevitDb.BuiltInParameter.ALL_MODEL_DESCRIPTION);
            if (ParameterOk(par, Description))
            {
                string modStr = Merk;
                // Removes the 8-character word "Abstract" from the brand. The position is found
                // ignoring case, but Replace removes that exact spelling wherever it occurs.
                // Example: "Abstract X" becomes "X".
                int extraInd = modStr.IndexOf ("Abstract", 0, StringComparison.OrdinalIgnoreCase);
                if (extraInd >= 0)
                {
                    modStr = modStr.Replace (modStr.Substring (extraInd, 8), "").Trim();
                }
                string modeldesc = ModelStr;

                if (elemtype.Category.Id.Equals(new RevitDb.ElementId(RevitDb.BuiltInCategory.OST_Doors)) || elemtype.Category.Id.Equals(new RevitDb.ElementId(RevitDb.BuiltInCategory.OST_Windows)))
                {
                    // Door and window types always get the plain Description, without the brand
                    // prefix.
                    modeldesc = Description;
                }
                else
                {
                    // The brand is prefixed only when the model string does not already hold it.
                    // Example: brand "X", model "Y" gives "X - Y". An empty brand is contained in
                    // any string, so the model string is used as it is.
                    if (!ModelStr.Contains (modStr))
                    {
                        modeldesc = modStr + (!String.IsNullOrEmpty (modStr) ? " - " : "") + ModelStr;
                    }

                    if (String.IsNullOrEmpty(modeldesc))
                    {
                        // If both the brand and the model string are empty, the description falls
                        // back to the given Description.
                        modeldesc = Description;
                    }
                }

                try
                {
                    if (ParameterOk (par, modeldesc))
                    {
                        // The write is skipped when the value is unchanged.
                        if (par.AsString() != modeldesc)
                        {
                            par.Set (modeldesc);
                        }
                    }
                    // True also when ParameterOk rejects the composed text and nothing is written;
                    // false only when the first gate fails or Set throws.
                    success = true;

                }
                catch (Exception err)
                {
                    string errmsg = err.Message;
                    success = false;
                }
            }
            return (success);
        }

        /// <summary>
        /// Runs inside one DBBTransaction and may replace the given type with a renamed duplicate.
        /// It then writes model, manufacturer, description, type mark, keynote, WUID, assembly
        /// code, function, materials and IFC data onto the resulting type. The return value is the
        /// edited type as a FamilySymbol, or null when it is not one.
        /// </summary>
        public static RevitDb.FamilySymbol OpslaanTypeParameters (RevitDb.Document RevitDocument,
                                   RevitDb.ElementType fsym, string NlSfb, string NieuweTypeNaam,
                                   converteer converteerInterface, string RevitSysteemParamModelStr, 
                                   string Merk, string Omschrijving, string KeyNote, 
                                   string Wuid, string IFCKlasse)
        {
            // Without a converter the rfa and catalog values are empty, so the type-catalog step
            // after duplication is skipped.
            string rfaName = (converteerInterface != null) ? converteerInterface.RevitRfaName : "";
            string catalogContent = (converteerInterface != null) ? converteerInterface.RevitTypeCatalogContent : "";
            string catalogEntry = (converteerInterface != null) ? converteerInterface.RevitTypeCatalogEntry : "";

            // Null when fsym is not a FamilySymbol (for example another ElementType subclass). In
            // that case fsym itself is edited further down.
            RevitDb.FamilySymbol fSymbol = (fsym as RevitDb.FamilySymbol);

            // The transaction must be started before Duplicate and the parameter writes, because
            // Revit only allows document changes inside an open transaction.
            DBBTransaction.Create(RevitDocument, "BCB: Zet parameters");
            DBBTransaction.Start("");


            // Wanneer er een andere typenaam is meegegeven moet die aangepast gaan worden.
            if (!String.IsNullOrEmpty (NieuweTypeNaam) && NieuweTypeNaam != fsym.Name)
            {
                try
                {
                    // The duplicate carries the new name and becomes the type that is edited. If
                    // Duplicate throws, fSymbol keeps the original type.
                    RevitDb.ElementType newElType = fsym.Duplicate (NieuweTypeNaam);
                    if (newElType != null)
                    {
                        fSymbol = (newElType as RevitDb.FamilySymbol);
                    }
                }
                catch (Exception err)
                {
                    string errmsg = err.Message;
                }
                if (fSymbol != null && !String.IsNullOrEmpty (rfaName) && !String.IsNullOrEmpty(catalogContent))
                {
                    string rfFile = string.Empty;
                    if (rfaName.Length > 4)
                    {
                        // Swaps the last four characters of the rfa name, normally ".rfa", for a
                        // "BCB_" prefix and ".rfa" suffix. Example: "Deur.rfa" becomes
                        // "BCB_Deur.rfa".
                        rfFile = @"BCB_" + rfaName.Substring (0, rfaName.Length - 4) + ".rfa";
                    }
                    // With a name of four characters or fewer, rfFile stays empty and the combined
                    // path is the project folder itself. File.Exists is false for a folder, so the
                    // catalog is not loaded.
                    rfFile = Path.Combine (ProjectUtils.projDir, rfFile);
                    //
                    string catalog = catalogEntry;
                    if (File.Exists(rfFile) && !String.IsNullOrEmpty(catalog))
                    {
                         // The catalog values read for this family from the BCB_ file are then
                         // written onto the duplicated type.
                         List<AlroVik.EigenschapDh> catalogEigenschappen =
                        AlroVik.ImportNaarDh.LaadTypeCatalog (RevitDocument, fSymbol.Family.Name, rfFile, catalog, catalogContent);

                        AlroVik.ImportNaarDh.ZetParamWaarden (fSymbol, catalogEigenschappen);
                    }
                }
            }


            RevitDb.ElementType elType = null;
            // Prefers the duplicate or cast family symbol, and falls back to the original type
            // when the cast failed.
            if (fSymbol != null)
            {
                elType = fSymbol;
            }
            else if(fsym != null)
            {
                elType = fsym;
            }
            if (elType != null)
            {
                RevitDb.Parameter par = elType.get_Parameter(RevitDb.BuiltInParameter.ALL_MODEL_MODEL);
                // The same model string is reused as input for the description below.
                string modeldesc = RevitSysteemParamModelStr;
                // Indien de Revit naam leeg is, is er geen reden om aan te passen.
                if (ParameterOk (par, modeldesc))
                {
                    if (par.AsString() != modeldesc)
                    {
                        par.Set (modeldesc);
                    }
                }
                // Passing null for the message makes the given Merk the brand source.
                SetManufacturerParameter (elType.get_Parameter(RevitDb.BuiltInParameter.ALL_MODEL_MANUFACTURER), null, Merk);
                //
                SetDescriptionParameter (elType, Omschrijving, Merk, modeldesc);

                RevitDb.Parameter par3 = elType.get_Parameter(RevitDb.BuiltInParameter.ALL_MODEL_TYPE_MARK);
                string argsKoerierEen = string.Empty;
                if (par3 != null)
                {
                    if (!par3.IsReadOnly)
                    {
                        // The type mark is cleared to an empty string whenever it is writable.
                        par3.Set (argsKoerierEen);
                    }
                }

                RevitDb.Parameter par4 = elType.get_Parameter(RevitDb.BuiltInParameter.KEYNOTE_PARAM);
                string argsKoerierTwee = KeyNote;
                if (ParameterOk (par4, argsKoerierTwee))
                {
                    par4.Set (argsKoerierTwee);
                }
                //
                string argsKoerierVier = Wuid;
                converteerInterface.ZetWUIDUrlinParameter(argsKoerierVier, elType, false);
                converteerInterface.ZetWUIDinParameter(argsKoerierVier, elType, RevitDb.BuiltInCategory.INVALID, RevitDocument);
                //
                bool exterieurStruct = false;
                // Default assembly code. Structural columns are recognised by the category's name
                // string and get "28.10" instead.
                string revitStdAssemblyCode = "00.10";
                if ( fsym.Category.Name == "Structural Columns")
                {
                    revitStdAssemblyCode = "28.10";
                }
                if (!String.IsNullOrEmpty(NlSfb))
                {
                    // NL-SfB codes in the 28 group mark the type as an exterior structure for
                    // ZetAssemblyCode.
                    if (NlSfb.StartsWith ("28"))
                    {
                        exterieurStruct = true;
                    }
                }
                ZetAssemblyCode(RevitDocument, elType, NlSfb, exterieurStruct, revitStdAssemblyCode);

                //
                if (!String.IsNullOrEmpty (NlSfb))
                {
                    bool functionIsInterior = false;
                    // The function parameter becomes 1 for NL-SfB codes starting with 31, 37 or
                    // 21, and 0 for any other non-empty code. It is left untouched when the code
                    // is empty.
                    if (NlSfb.StartsWith ("31") || NlSfb.StartsWith ("37") || NlSfb.StartsWith("21"))
                    {
                        functionIsInterior = true;
                    }
                    if (elType != null && elType.IsValidObject)
                    {
                        RevitDb.Parameter parFunction = elType.get_Parameter(RevitDb.BuiltInParameter.FUNCTION_PARAM);
                        if (parFunction != null && !parFunction.IsReadOnly)
                        {
                            if (functionIsInterior)
                            {
                                parFunction.Set (1);
                            }
                            else
                            {
                                parFunction.Set (0);
                            }
                        }
                    }
                }
                //
                converteer.zetMateriaalInFamily(elType, converteerInterface, RevitDocument);
                //
                if (converteerInterface != null)
                {
                    // Once a previous call has set the IFC parameters through this converter, this
                    // whole block, including the length values below, is skipped.
                    if (!converteerInterface.IFCClassIsGezet)
                    {
                        // The converter's static IFCKlasse comes first, and GeefIFCClass is the
                        // fallback when it is empty.
                        string IfcKlasse2 = converteer.IFCKlasse;
                        if (String.IsNullOrEmpty(IfcKlasse2))
                        {
                            IfcKlasse2 = converteerInterface.GeefIFCClass();
                        }
                        if (!String.IsNullOrEmpty(IFCKlasse) || !String.IsNullOrEmpty(IfcKlasse2))
                        {
                            string IfcKlasse3 = IFCKlasse;
                            // The class passed in wins; the converter's class (IfcKlasse2) is
                            // used only when none was passed in.
                            if (String.IsNullOrEmpty (IfcKlasse3))
                            {
                                IfcKlasse3 = IfcKlasse2;
                            }
                            string IfcKlasseType = converteer.IFCKlasseType;
                            if (String.IsNullOrEmpty(IfcKlasseType))
                            {
                                 // GeefIFCPredefinedType takes the class by ref, so it may also
                                 // change IfcKlasse3 before both are written.
                                 IfcKlasseType = converteerInterface.GeefIFCPredefinedType(ref IfcKlasse3);
                            }

                            if (AlroVik.IFCParameters.ZetIFCParameters (elType, IfcKlasse3, IfcKlasseType))
                            {
                                // The flag is set only when ZetIFCParameters reports success, so a
                                // failed attempt is retried on the next call.
                                converteerInterface.IFCClassIsGezet = true;
                            }
                            // Length values from the BCB properties are copied only for rfa-based
                            // types that are Generic Models or whose family already exists in the
                            // project.
                            if (converteerInterface.GebruikRfaBasis && (converteerInterface.CategoryName == "Generic Models" || converteerInterface.familybestaatinproject))
                            {
                                foreach (AlroVik.EigenschapDh prop in converteer.BCBEigenschappen.Eigenschappen)
                                {
                                    if (prop.WaardeType == "Lengte")
                                    {
                                        double parmDouble = 0.0;
                                        // Properties whose RevitWaarde does not parse as a double
                                        // are skipped.
                                        if (prop.GeefDoubleWaarde(prop.RevitWaarde, out parmDouble))
                                        {
                                            RevitDb.Parameter parLengte = elType.get_Parameter(prop.ParameterNaam);
                                            if(parLengte != null && !parLengte.IsReadOnly)
                                            {
                                                try
                                                {
                                                    // The stored value is written only when it differs,
                                                    // and a failing Set only skips that one parameter.
                                                    if (parLengte.AsDouble() != parmDouble)
                                                    {
                                                        parLengte.Set(parmDouble);
                                                        double oldParmValue = parLengte.AsDouble();
                                                    }
                                                }
                                                catch (Exception err)
                                                {
                                                    string errmsg = err.Message;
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
            // Commits only if the transaction is still running. The transaction opened at the
            // start of this method covers every change above.
            if (DBBTransaction.HasStarted())
            {
                DBBTransaction.Commit();
            }

            // Returns null when the edited type is not a FamilySymbol, even though its parameters
            // were written.
            fSymbol = (elType as RevitDb.FamilySymbol);
            return (fSymbol);
        }

        /// <summary>
        /// Writes type marks and swing on famSymbol and its variant, each in its own transaction
        /// committed with FailurePreproccessor. The result reflects the last transaction that ran,
        /// so the variant's outcome replaces the first one. It is false when neither type is valid.
        /// </summary>
        public static bool VerwerkKozijnSpecifiekeTypeParameters(RevitDb.Document ProjectDocument, converteer converteerInterface,
            RevitDb.FamilySymbol famSymbol, RevitDb.FamilySymbol famSymbolVariant, string Kozijnmerk, string typemarkstring)
        {
            // The base mark is typemarkstring, or Kozijnmerk when that is empty. Example: "K01"
            // gives "K01_R" for the first type and "K01_sp" or "K01_L" for the variant.
            string mrkstr = typemarkstring;
            if(String.IsNullOrEmpty(mrkstr))
            {
                mrkstr = Kozijnmerk;
            }
            string typeMark1 = mrkstr;
            string typeMark2 = mrkstr;

            string swingString = "";
            bool commitSuccess = false;
            if (famSymbol != null)
            {
                if (famSymbol.IsValidObject)
                {
                    RevitDb.Transaction transy = new RevitDb.Transaction (ProjectDocument);
                    transy.Start("BCB: Type parameters invullen");

                    // A type that has the BCB_Rechtsdraaiend parameter gets the "_R" mark and a
                    // left single swing, and its BCB_Linksdraaiend value is cleared to 0.
                    if (ZenneZo.Utils.BCBLookupParameter(famSymbol, ZenneZo.Utils.BCB_Rechtsdraaiend) != null)
                    {
                        typeMark1 = mrkstr + "_R";
                        swingString = "SINGLE_SWING_LEFT";
                        RevitDb.Parameter parm = ZenneZo.Utils.BCBLookupParameter(famSymbol, ZenneZo.Utils.BCB_Linksdraaiend);
                        if (parm != null && !parm.IsReadOnly)
                        {
                            try
                            {
                                parm.Set(0);
                            }
                            catch (Exception err)
                            {
                                string errmsg = err.Message;
                            }
                        }
                    }
                    RevitDb.Parameter parm3 = null;
                    if (!String.IsNullOrEmpty(swingString))
                    {
                        // The door operation parameter is looked up only when a swing was chosen.
                        // Otherwise parm3 stays null and is handed to ParameterOk as null.
                        parm3 = famSymbol.get_Parameter(RevitDb.BuiltInParameter.DOOR_OPERATION_TYPE);
                    }
                    RevitDb.Parameter parm1 = famSymbol.get_Parameter(RevitDb.BuiltInParameter.ALL_MODEL_TYPE_MARK);

                    // Mark and swing are written only when the type mark is writable and differs
                    // from the new mark. An unchanged mark therefore also leaves the swing as it
                    // is.
                    if (parm1 != null && !parm1.IsReadOnly && parm1.AsString() != typeMark1)
                    {
                        if(ParameterOk(parm1, typeMark1))
                        {
                            parm1.Set(typeMark1);
                        }
                        if (ParameterOk(parm3, swingString))
                        {
                            parm3.Set(swingString);
                        }
                    }
                    RevitDb.FailureHandlingOptions failOpts = transy.GetFailureHandlingOptions();
                    // The preprocessor is attached to this commit, so warnings raised while
                    // committing go through FailurePreproccessor.
                    failOpts.SetFailuresPreprocessor(new FailurePreproccessor());
                    if (transy != null && transy.HasStarted())
                    {
                        RevitDb.TransactionStatus commitStatus = transy.Commit (failOpts);
                        commitSuccess = (commitStatus == RevitDb.TransactionStatus.Committed);
                    }

                }
            }
            // ==================================
            swingString = "";
            if (famSymbolVariant != null)
            {
                if (famSymbolVariant.IsValidObject)
                {
                    RevitDb.Transaction transy = new RevitDb.Transaction (ProjectDocument);
                    transy.Start("BCB: Type parameters invullen");
                    // A variant with a writable BCB_Gespiegeld parameter is set to 1 and gets the
                    // "_sp" suffix.
                    RevitDb.Parameter parm = ZenneZo.Utils.BCBLookupParameter(famSymbolVariant, ZenneZo.Utils.BCB_Gespiegeld);
                    if (parm != null && !parm.IsReadOnly)
                    {
                        int valu = parm.AsInteger();
                        if (valu != 1)
                        {
                            parm.Set(1);
                        }
                        typeMark2 = mrkstr + "_sp";
                    }
                    RevitDb.Parameter parm1 = ZenneZo.Utils.BCBLookupParameter(famSymbolVariant, ZenneZo.Utils.BCB_Linksdraaiend);
                    // BCB_Linksdraaiend is checked second, so its "_L" suffix replaces "_sp" when
                    // both parameters exist, and the swing becomes right.
                    if (parm1 != null && !parm1.IsReadOnly)
                    {
                        int valu = parm1.AsInteger();
                        if (valu != 1)
                        {
                            parm1.Set(1);
                        }
                        typeMark2 = mrkstr + "_L";
                        swingString = "SINGLE_SWING_RIGHT";
                    }
                    if (famSymbolVariant != null && famSymbolVariant.IsValidObject)
                    {
                        // Model and Type Comments are copied from famSymbol, so this block expects
                        // the first type to be present.
                        RevitDb.Parameter parm3 = famSymbol.LookupParameter("Model");
                        RevitDb.Parameter parm3a = famSymbolVariant.LookupParameter("Model");
                        if (parm3 != null && parm3a != null && !parm3a.IsReadOnly)
                        {
                            string mod = parm3.AsString();
                            if (ParameterOk(parm3a, mod))
                            {
                                parm3a.Set(parm3.AsString());
                            }
                        }

                        parm3 = famSymbol.LookupParameter("Type Comments");
                        parm3a = famSymbolVariant.LookupParameter("Type Comments");
                        if (parm3 != null && parm3a != null && !parm3a.IsReadOnly)
                        {
                            string typComm = parm3.AsString();
                            if (ParameterOk(parm3a, typComm))
                            {
                                parm3a.Set(typComm);
                            }
                        }
                        //
                        parm3a = famSymbolVariant.get_Parameter(RevitDb.BuiltInParameter.ALL_MODEL_TYPE_MARK);
                        if (ParameterOk(parm3a, typeMark2))
                        {
                            parm3a.Set(typeMark2);
                        }
                        // The IFC export class and type are copied so that the variant exports
                        // like the original.
                        converteer.CopyFamParameterStringValue(famSymbol, famSymbolVariant, AlroVik.IFCParameters.ParmIfcExportAs());
                        converteer.CopyFamParameterStringValue(famSymbol, famSymbolVariant, AlroVik.IFCParameters.ParmIfcExportType());
                        //
                        if (!String.IsNullOrEmpty(swingString))
                        {
                            parm3a = famSymbolVariant.get_Parameter(RevitDb.BuiltInParameter.DOOR_OPERATION_TYPE);
                            if (ParameterOk(parm3a, swingString))
                            {
                                parm3a.Set(swingString);
                            }
                        }
                        //
                        parm3 = famSymbol.get_Parameter(RevitDb.BuiltInParameter.ALL_MODEL_DESCRIPTION);
                        parm3a = famSymbolVariant.get_Parameter(RevitDb.BuiltInParameter.ALL_MODEL_DESCRIPTION);
                        if (parm3 != null && parm3a != null && !parm3a.IsReadOnly)
                        {
                            string manf = parm3.AsString();
                            if (String.IsNullOrEmpty(manf))
                            {
                                // An empty source description is replaced by Kozijnmerk on the
                                // variant.
                                manf = Kozijnmerk;
                            }
                            if (ParameterOk(parm3a, manf))
                            {
                                parm3a.Set(manf);
                            }
                        }
                        //
                        parm3 = famSymbol.get_Parameter(RevitDb.BuiltInParameter.UNIFORMAT_CODE);
                        // The uniformat code is copied only when the source's own parameter is
                        // writable.
                        if (parm3 != null && !parm3.IsReadOnly)
                        {
                            string uniformatCode = parm3.AsString();
                            parm3a = famSymbolVariant.get_Parameter(RevitDb.BuiltInParameter.UNIFORMAT_CODE);
                            if (ParameterOk(parm3a, uniformatCode))
                            {
                                parm3a.Set(uniformatCode);
                            }
                        }
                        //  Performance
                        if (converteerInterface.CurrentRfaParametersData != null)
                        {
                            if (converteerInterface.CurrentRfaParametersData.Parameters.Count > 0)
                            {
                                RevitDb.FamilySymbol sourceFamSym = famSymbol;
                                RevitDb.FamilySymbol teartangetFamSym = famSymbolVariant;
                                if (sourceFamSym != null && sourceFamSym.IsValidObject && teartangetFamSym != null && teartangetFamSym.IsValidObject)
                                {
                                    // Each parameter named in the current rfa data is copied as a
                                    // double from the original to the variant.
                                    foreach (string parmName in converteerInterface.CurrentRfaParametersData.Parameters.Keys)
                                    {
                                        converteer.CopyFamParameterDoubleValue(sourceFamSym, teartangetFamSym, parmName);
                                    }
                                }
                            }
                        }
                    }
                    RevitDb.FailureHandlingOptions failOpts = transy.GetFailureHandlingOptions();
                    failOpts.SetFailuresPreprocessor(new FailurePreproccessor());
                    if (transy != null && transy.HasStarted())
                    {
                        RevitDb.TransactionStatus commitStatus = transy.Commit(failOpts);
                        commitSuccess = (commitStatus == RevitDb.TransactionStatus.Committed);
                    }
                }
            }
            return commitSuccess;
        }

        /// <summary>
        /// A message takes precedence: its Merk overrides the given one, and the result is passed
        /// through ProjectUtils.GeefMerknaam before SetParameter writes it.
        /// </summary>
        public static bool SetManufacturerParameter(RevitDb.Parameter ParManufacturer, DhBerichtenService.DhBerichtPlaatsingNaarRevit RevitBericht, string Merk)
        {
            if (RevitBericht != null)
            {
                Merk = RevitBericht.Merk;
            }
            Merk = ProjectUtils.GeefMerknaam(Merk);
            
            return  SetParameter (ParManufacturer, Merk);
        }

        /// <summary>
        /// Same writes as the type overloads, but on a single element and without duplicating or
        /// returning a type. When the transaction cannot start, nothing is written.
        /// </summary>
        public static void OpslaanTypeParametersElement (RevitDb.Document RevitDocument, DhBerichtenService.DhBerichtPlaatsingNaarRevit RevitBericht,
            RevitDb.Element ele, string NlSfb, 
            string Merk, string Omschrijving, string KeynoteStr)
        {
            DBBTransaction.Create(RevitDocument, "BCB: Zet parameters");
            if (!DBBTransaction.Start(""))
            {
                return;
            }
            // Keeps the text after the last "-" as the description. Example: "A - Wand" gives
            // "Wand". With no dash, or nothing after it, the full Omschrijving is used.
            int lengt = Omschrijving.LastIndexOf ("-");
            string omschr = string.Empty;
            if (lengt >= 0)
            {
                omschr = Omschrijving.Substring (lengt + 1).Trim();
            }
            if (string.IsNullOrEmpty (omschr))
            {
                omschr = Omschrijving;
            }
            RevitDb.Parameter par = ele.get_Parameter(RevitDb.BuiltInParameter.ALL_MODEL_MODEL);
            if (string.IsNullOrEmpty(omschr))
            {
                // An empty value is written as a single space. It is then turned back to empty so
                // that it adds nothing to the description built below.
                omschr = " ";
            }
            SetParameter (par, omschr);
            if (string.IsNullOrWhiteSpace(omschr))
            {
                omschr = string.Empty;
            }

            SetManufacturerParameter (ele.get_Parameter(RevitDb.BuiltInParameter.ALL_MODEL_MANUFACTURER), RevitBericht, Merk);

            // Keynotes starting with "lagen stapelen" (any case) are cleared. Like the model text,
            // they are written as a space and then treated as empty.
            if(KeynoteStr.StartsWith("lagen stapelen", StringComparison.CurrentCultureIgnoreCase))
            {
                KeynoteStr = string.Empty;
            }
            if (string.IsNullOrEmpty(KeynoteStr))
            {
                KeynoteStr = " ";
            }
            SetParameter (ele.get_Parameter(RevitDb.BuiltInParameter.KEYNOTE_PARAM), KeynoteStr);
            if (string.IsNullOrWhiteSpace (KeynoteStr))
            {
                KeynoteStr = string.Empty;
            }
            // Voor type parameter
            RevitDb.Parameter parDescTyp = ele.get_Parameter (RevitDb.BuiltInParameter.ALL_MODEL_DESCRIPTION);
            if (parDescTyp != null && !parDescTyp.IsReadOnly)
            {
                string modStr = Merk;
                int extraInd = modStr.IndexOf ("Abstract", 0, StringComparison.OrdinalIgnoreCase);
                if (extraInd >= 0)
                {
                    modStr = modStr.Replace (modStr.Substring (extraInd, 8), "").Trim();
                }
                string dash = string.Empty;
                // The separator appears only when both the cleaned brand and the description text
                // are present.
                if (!String.IsNullOrEmpty (modStr) && !string.IsNullOrWhiteSpace (modStr) && !string.IsNullOrEmpty (omschr))
                {
                    dash = " - ";
                }
                string modeldesc = modStr + dash + omschr;
                // The keynote is appended only when the text does not already hold it, ignoring
                // case. Example: brand "M", text "Wand", keynote "21.1" gives "M - Wand - 21.1".
                if (!string.IsNullOrEmpty (KeynoteStr) && modeldesc.IndexOf (KeynoteStr, 0, StringComparison.OrdinalIgnoreCase) < 0)
                {
                    dash = string.Empty;
                    if (!string.IsNullOrEmpty (modeldesc) && !string.IsNullOrEmpty (KeynoteStr))
                    {
                        dash = " - ";
                    }
                    modeldesc += dash + KeynoteStr;
                }
                //
                if (string.IsNullOrEmpty (modeldesc))
                {
                    // An entirely empty result is written as a single space.
                    modeldesc = " ";
                }
                parDescTyp.Set (modeldesc);
            }

            bool exterieurStruct = false;
            if (!String.IsNullOrEmpty(NlSfb))
            {
                // Exterior structure here covers NL-SfB codes starting with 13, 23 or 28, while
                // the assembly default stays "00.10".
                if (NlSfb.StartsWith ("13") || NlSfb.StartsWith ("23") || NlSfb.StartsWith ("28"))
                {
                    exterieurStruct = true;
                }
            }
            string revitStdAssemblyCode = "00.10";
            ZetAssemblyCode(RevitDocument, ele, NlSfb, exterieurStruct, revitStdAssemblyCode);
            // The element's specific parameters and its type function are set only when
            // GeefObjectEnElementsVoorSpecifiekeParams returns an object. That object's IsExternal
            // value decides the function.
            ZenneZo.Utils.ObjectEnElements ownProps = GeefObjectEnElementsVoorSpecifiekeParams();
            if (ownProps != null)
            {
                ZetSpecifiekeParameters(ele);
                SetTypeFunction(ele, ownProps.IsExternal);
            }
            // Commits without checking HasStarted; the early return above covers the case where
            // Start failed.
            DBBTransaction.Commit();
        }

        public static void OpslaanTypeParameters (RevitDb.Document RevitDocument, DhBerichtenService.DhBerichtPlaatsingNaarRevit RevitBericht,
                            RevitDb.WallType wt, string NlSfb)
        {
            // In geval van wandtypes laadt het goede gedrag niet. Er is geen FamilySymbol om het type naam in op te lagen,
            // vandaar hierdie OpslaanTypeParameters methodes die elkaar bijna dupliceren.
            string RevitSysteemParamModelStr = (RevitBericht != null) ? converteer.GeefRevitSysteemModelStr(RevitBericht) : "";

            DBBTransaction.Create(RevitDocument, "BCB: Zet parameters");
            DBBTransaction.Start("");
            RevitDb.Parameter parDescTyp = wt.get_Parameter(RevitDb.BuiltInParameter.ALL_MODEL_MODEL);
            string modStr2 = RevitSysteemParamModelStr;
            SetParameter (parDescTyp, modStr2);
            //
            RevitDb.Parameter parManTyp = wt.get_Parameter(RevitDb.BuiltInParameter.ALL_MODEL_MANUFACTURER);
            string Merk = (RevitBericht != null) ? RevitBericht.Merk : "";
            SetManufacturerParameter (parManTyp, RevitBericht, Merk);
            //
            RevitDb.Parameter parDescTyp2 = wt.get_Parameter(RevitDb.BuiltInParameter.ALL_MODEL_DESCRIPTION);
            if (parDescTyp2 != null && !parDescTyp2.IsReadOnly)
            {
                string modStr = Merk;

                int extraInd = modStr.IndexOf ("Abstract", 0, StringComparison.OrdinalIgnoreCase);
                if (extraInd >= 0)
                {
                    modStr = modStr.Replace (modStr.Substring (extraInd, 8), "").Trim();
                }
                // Unlike the other overloads, the dash depends only on the brand, and the model
                // string is always appended. Example: brand "M", model "Y" gives "M - Y", while an
                // empty brand gives "Y".
                string modeldesc = modStr + (String.IsNullOrEmpty(modStr) ? "" : " - ") +  modStr2;
                parDescTyp2.Set (modeldesc);
            }
            //
            RevitDb.Parameter par4 = wt.get_Parameter(RevitDb.BuiltInParameter.KEYNOTE_PARAM);
            string KeynoteStr2 = (RevitBericht != null) ? RevitBericht.KeyNote : "";
            SetParameter (par4, KeynoteStr2);
            // Wall types in the 28 group are written as exterior structure with "28.20"; every
            // other code uses "00.10" and is not exterior.
            if (!String.IsNullOrEmpty (NlSfb) && NlSfb.StartsWith ("28"))
            {
                ZetAssemblyCode (RevitDocument, wt, NlSfb, true, "28.20");
            }
            else
            {
                ZetAssemblyCode (RevitDocument, wt, NlSfb, false, "00.10");
            }
            ZenneZo.Utils.ObjectEnElements ownProps = GeefObjectEnElementsVoorSpecifiekeParams();
            if (ownProps != null)
            {
                // Specific parameters and type function follow the same rule as for a single
                // element.
                ZetSpecifiekeParameters(wt);
                SetTypeFunction(wt, ownProps.IsExternal);
            }
            DBBTransaction.Commit();
        }
    }
}
