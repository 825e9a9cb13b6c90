/*
 * Fills family parameters from one header row and one data row, and opens, converts or loads a
 * Revit family so that a family symbol ends up in the target document. KoppelCatalogParameters
 * walks the '#'-separated header columns, finds each family parameter by name, and tries a formula
 * first when the library is being filled. It then falls back to setting a typed value with unit
 * conversion. Length, area and other plain numeric values are recorded through
 * AddDimensionParameter into m_familydimensionparameters, which KoppelCatalogParameters clears at
 * the start of each call. OpenRevitFamilyOfRevitProject picks one of three paths: copy a symbol
 * out of an .rvt file, reuse a type already in the project, or convert, save and reload the
 * family. It shares the fields stat, tran, familytypebestaat, familybestaatinproject,
 * FamilyTypeNaam and RevitBronBestaat with the rest of the class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Diagnostics;
using LorsaLin;
using ZenneZo;
using AlroVik;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;

namespace RevitDBBImport
{
    /// <summary>
    /// Converteren
    /// </summary>
	public partial class converteer
	{
        /// <summary>
        /// Returns true only when CurrentRfaParametersData is present and no column reached the
        /// outer per-column catch. A failing column sets the result to false, later columns never
        /// set it back, and processing still continues with the next column. Callers must pass
        /// headerParam and paramData of matching length, because both are indexed with the same i
        /// outside any try block.
        /// </summary>
        private bool KoppelCatalogParameters(Document famDoc
            , List<Family> families
            , List<Material> materialen
            , FamilyManager famMgr
            , string[] headerParam
            , string[] paramData
            )
        {
            // Stays false when CurrentRfaParametersData is null, so the caller gets false without
            // any parameter having been touched.
            bool isGelukt = false;

            // Without a header or a data row there is nothing to pair, so the method reports
            // failure instead of throwing on the first index.
            if (headerParam == null || paramData == null)
            {
                return false;
            }

            // Both unit flags are read once per call and drive the conversions to Revit's internal
            // feet and square feet in the Double case below.
            bool bAfmetingenIsMM = Utils.ProjectLengteInMillimeters(famDoc);
            bool bOppervlaktesIsM = Utils.ProjectOppervlakInMeters(famDoc);

            // Formulas are only written while filling the library, which is when the family is not
            // yet in the project. In the other case, formula columns are skipped entirely.
            var bVulBibliotheekAan = !familybestaatinproject;

            // Starts a fresh list on every call, so AddDimensionParameter only gathers values from
            // this header/data pair; AddDimensionParameter adds nothing while the list is null.
            m_familydimensionparameters = new List<FamilyDimensionParameter>();

            // Teller counts header columns with a non-empty parameter name, whether or not the
            // parameter is found. TellerReeds is the number of such columns that will be
            // processed.
            int Teller = 0;
            int TellerReeds = 0;
            // AantalParameters stays 0 when there is no parameter data, so without a type catalog
            // the loop then stops at the first column that has a name.
            int AantalParameters = 0;
            if ((CurrentRfaParametersData != null) &&
                (CurrentRfaParametersData.Parameters != null) &&
                (CurrentRfaParametersData.Parameters.Count > 0))
            {
                AantalParameters = CurrentRfaParametersData.Parameters.Count;

                // An empty first header column adds one to the expected count. For example, 5
                // parameters plus an empty headerParam[0] gives 6.
                if (string.IsNullOrEmpty(headerParam[0]))
                {
                    AantalParameters++;
                }
            }

            // Formula columns count towards the limit as well. Because of the check against Teller
            // further down, they are expected to be the first named columns.
            int AantalFormulas = 0;
            if ((CurrentRfaParametersData != null) &&
                (CurrentRfaParametersData.FormulaParameters != null) &&
                (CurrentRfaParametersData.FormulaParameters.Count > 0))
            {
                AantalFormulas = CurrentRfaParametersData.FormulaParameters.Count;
            }

            // With a type catalog there is no upper limit, and every column after the first is
            // processed.
            bool HeeftTypeCatalog = (CurrentRfaParametersData != null) && CurrentRfaParametersData.HasTypeCatalog;

            if (CurrentRfaParametersData != null)
            {
                isGelukt = true;

                // For example, 6 parameters and 2 formulas give TellerReeds 8. Without a type
                // catalog, the loop then stops after 8 named columns.
                TellerReeds = AantalParameters + AantalFormulas;

                // Column 0 is never processed here; it only adds to the expected count above.
                for (int i = 1; i < headerParam.Length; i++)
                {
                    if (!HeeftTypeCatalog)
                    {
                        // Stops as soon as the expected number of named columns has been handled;
                        // extra columns are ignored when there is no type catalog.
                        if (Teller >= TellerReeds)
                        {
                            break;
                        }
                    }

                    string Header = headerParam[i];
                    // The raw data is kept in data because subData is overwritten by name
                    // adjustments and property lookups, and several fallbacks below go back to the
                    // raw text.
                    string data = paramData[i];

                    var subData = data;

                    // Each header needs at least four '#' separators, because indices 2 and 4 are
                    // read before the try. For example, "Breedte#a#b#c#Millimeters" gives paraCol
                    // "Breedte" and dataType "Millimeters".
                    string[] subHeader = Header.Split(new char[] { '#' });
                    string paraCol = subHeader[0];
                    string mat = subHeader[2];
                    string dataType = subHeader[4];

                    try
                    {
                        FamilyParameter p = null;
                        if (!string.IsNullOrEmpty(paraCol))
                        {
                            // If the exact name is not found, the lookup is repeated once with the
                            // name returned by geefAangepasteParmeterNaam. If that also fails, p
                            // stays null and the column is skipped but still counted.
                            p = Utils.GetParameterUpgraded(famMgr, paraCol);
                            if (p == null)
                            {
                                paraCol = geefAangepasteParmeterNaam(paraCol, false, false);
                                p = Utils.GetParameterUpgraded(famMgr, paraCol);
                            }
                            // Counting happens before the parameter is known to exist, so a
                            // missing parameter still uses up one of the TellerReeds slots.
                            Teller++;
                        }

                        if (p != null)
                        {
                            if (HeeftTypeCatalog || (Teller <= TellerReeds))
                            {
                                string Parameter = p.Definition.Name;
                                bool bIsGelukt = false;
                                bool bEnErrorOpgetreden = false;

                                if (progress != null)
                                {
                                    // Progress text has the form "3/8 Breedte": the current count,
                                    // the expected total, then the Revit parameter name.
                                    progress.AanvullingVoortgang(Teller.ToString() + "/" + TellerReeds.ToString() + " " + Parameter, true);
                                }

                                // The formula attempt only runs when families or materialen is
                                // null. When both lists are supplied, the code goes straight to
                                // setting values.
                                if (families == null || materialen == null)
                                {
                                    // The first AantalFormulas named columns are treated as
                                    // formula columns. With AantalFormulas 2, the columns where
                                    // Teller is 1 and 2 are flagged.
                                    if (Teller <= AantalFormulas)
                                    {
                                        bEnErrorOpgetreden = true;
                                    }

                                    // When the library is not being filled, a flagged formula
                                    // column is skipped completely, with no formula and no value.
                                    if (!bVulBibliotheekAan & bEnErrorOpgetreden)
                                    {
                                        continue;
                                    }

                                    subData = data;

                                    // The data text is mapped through geefAangepasteParmeterNaam,
                                    // and that name replaces the data only when it is non-empty.
                                    // The same name is reused below for the property lookup on
                                    // length parameters.
                                    string parameternaam = geefAangepasteParmeterNaam(subData, bEnErrorOpgetreden, false);
                                    if (!string.IsNullOrEmpty(parameternaam))
                                    {
                                        subData = parameternaam;
                                    }

                                    if (!string.IsNullOrEmpty(subData))
                                    {
                                        if (bVulBibliotheekAan)
                                        {
                                            try
                                            {
                                                // Only parameters that accept a formula get one.
                                                // Length parameters that do not accept one may get
                                                // their value from a BCB property instead.
                                                if (p.CanAssignFormula)
                                                {
                                                    string sTest = subData;

                                                    // Controle op BCB-Formule
                                                    if (!Utils.FormuleHeeftSpecialIfStatement(subData) &&
                                                        !Utils.FormuleHeeftRekenfunctie(subData) &&
                                                        (Utils.AantalBlokhakenInString(subData) <= 2) &&
                                                        EigenschapDh.IsNLRS(Utils.NaamInBlokhaken(subData)))
                                                    {
                                                        // A plain reference to a single NLRS property has no
                                                        // special if, no arithmetic and at most two
                                                        // brackets. It is replaced by the blocked parameter
                                                        // value. If that value is itself a special if
                                                        // statement, it is flagged so that it is written as
                                                        // is and not quoted or bracketed.
                                                        sTest = Utils.GeefGeblokkeerdeParameterWaarde(p, LorsaLin.eItemWaardeType.DhAfbeeldingen, subData);
                                                        bEnErrorOpgetreden = Utils.FormuleHeeftSpecialIfStatement(sTest);
                                                    }
                                                    // Text parameters get their data quoted as a string
                                                    // literal; other types get the NaamMetBlokhaken form
                                                    // so the formula refers to a parameter. A flagged
                                                    // value keeps its text unchanged.
                                                    if (Utils.ParDefIsText(p) && !bEnErrorOpgetreden)
                                                    {
                                                        sTest = Utils.Quoted(subData);
                                                    }
                                                    else if (!bEnErrorOpgetreden)
                                                    {
                                                        sTest = Utils.NaamMetBlokhaken(subData);
                                                    }
                                                    // einde Controle op BCB-Formule

                                                    string exMsg = string.Empty;
                                                    bool IsError = false;

                                                    try
                                                    {
                                                        // An existing special if formula is left alone when
                                                        // the new formula refers to the same parameter, so a
                                                        // condition already in place is not overwritten.
                                                        string bestaandeformule = p.Formula;

                                                        // Als sTest een Conditional Statement is met een vergelijkingsteken tussen de haakjes, dan niet wijzigen.
                                                        bool isWijzigen = true;
                                                        if (Utils.FormuleHeeftSpecialIfStatement(bestaandeformule))
                                                        {
                                                            string bestparameter = Utils.ParameterInSpecialIfStatement(bestaandeformule);

                                                            isWijzigen = !Utils.ParameterInSpecialIfStatement(sTest).Contains(bestparameter);
                                                        }

                                                        if (isWijzigen)
                                                        {
                                                            famMgr.SetFormula(p, sTest);
                                                        }

                                                        // Counts as success even when the formula was left
                                                        // unchanged, so the typed value step below is
                                                        // skipped for this column.
                                                        bIsGelukt = true;
                                                    }
                                                    catch (Exception ex)
                                                    {
                                                        exMsg = ex.Message;
                                                        IsError = true;

                                                    }
                                                    // Revit rejected the formula text, so it is tried
                                                    // once more from the raw data. If the rejected text
                                                    // was already the raw data, the NaamMetBlokhaken
                                                    // form is tried instead.
                                                    if (IsError && exMsg.StartsWith("It is an invalid formula string."))
                                                    {

                                                        try
                                                        {
                                                            subData = data;
                                                            var formulac = subData;

                                                            if (sTest == formulac)
                                                            {
                                                                formulac = Utils.NaamMetBlokhaken(subData);
                                                            }

                                                            // If this second attempt also throws, the error is
                                                            // kept only in exMsg, and bIsGelukt stays false, so
                                                            // the value step below still runs.
                                                            famMgr.SetFormula(p, formulac);
                                                            bIsGelukt = true;
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            exMsg = ex.Message;
                                                            IsError = true;
                                                        }
                                                    }
                                                }
                                                else if (bEnErrorOpgetreden == false && Utils.ParDefIsLength(p))
                                                {
                                                    // For a length parameter without a formula, the BCB
                                                    // property whose ParameterNaam matches the adjusted
                                                    // name supplies the value. That value is then parsed
                                                    // in the Double case.
                                                    var bcbAfmeting = BCBEigenschappen.Eigenschappen.Find(x => x.ParameterNaam == parameternaam);

                                                    if (bcbAfmeting != null)
                                                    {
                                                        subData = bcbAfmeting.Waarde.ToString() ;
                                                    }
                                                }
                                            }
                                            catch (Exception ex)
                                            {
                                                // Any failure in the formula step is absorbed, and
                                                // the value step below decides what happens to this
                                                // column.
                                                string emsg = ex.Message;
                                            }
                                        }
                                    }
                                }


                                // Values are written only when no formula was applied and the
                                // column is not a formula column.
                                if (!bIsGelukt && !bEnErrorOpgetreden)
                                {
                                    try
                                    {
                                        switch (p.StorageType)
                                        {
                                            case StorageType.Double:
                                                double tVal = 0;
                                                bool bSucces = false;
                                                // bSucces reports whether the text parsed as a
                                                // number. When it did not, tVal is not used until a
                                                // property lookup succeeds.
                                                tVal = Utils.ConvertToDouble(subData, ref bSucces);
                                                if (!bSucces)
                                                {

                                                    // Non-numeric text is treated as a property
                                                    // reference and tried in order: by NaamEx of the
                                                    // current text, by NaamEx of the raw data, and
                                                    // finally by the table name mapped from this
                                                    // parameter's Revit name.
                                                    EigenschapDh eig = BCBEigenschappen.Eigenschappen.Find(x => x.NaamEx == subData.ToString());
                                                    if (eig == null)
                                                    {
                                                        if (subData != data)
                                                        {
                                                            subData = data;
                                                            eig = BCBEigenschappen.Eigenschappen.Find(x => x.NaamEx == subData.ToString());
                                                        }
                                                        if (eig == null)
                                                        {
                                                            subData = GeefParameterNaamTabel(p.Definition.Name);
                                                            if (!string.IsNullOrEmpty(subData))
                                                            {
                                                                eig = BCBEigenschappen.Eigenschappen.Find(x => x.NaamEx == subData.ToString());
                                                            }
                                                        }
                                                    }

                                                    if (eig != null)
                                                    {
                                                        // The property's value is parsed again. If it is
                                                        // still not numeric, bSucces stays false and the
                                                        // type branches below skip the column.
                                                        subData = eig.Waarde.ToString();
                                                        tVal = Utils.ConvertToDouble(subData, ref bSucces);
                                                    }
                                                }

                                                if (Utils.ParDefIsLength(p))
                                                {
                                                    // The continue skips to the next header column
                                                    // rather than leaving the switch, so nothing more
                                                    // happens for this column.
                                                    if (!bSucces | p.IsReadOnly) { continue; }
                                                    if (bAfmetingenIsMM)
                                                    {
                                                        // Project lengths in millimetres are converted with
                                                        // Utils.MToF into Revit's internal foot units before
                                                        // being stored.
                                                        tVal = Utils.MToF(tVal);
                                                    }

                                                    // A parameter driven by a formula is not
                                                    // overwritten, but its value is still recorded as a
                                                    // dimension below.
                                                    if (!p.IsDeterminedByFormula)
                                                    {
                                                        famMgr.Set(p, tVal);
                                                    }
                                                    
                                                    if (GebruikRfaBasis)
                                                    {
                                                        AddDimensionParameter(tVal, p);
                                                    }
                                                }
                                                else if (Utils.ParDefIsArea(p))
                                                {
                                                    // Square metres are converted to square feet. If the
                                                    // project is not in square metres and the header's
                                                    // data type is "Millimeters", the value is divided
                                                    // by Utils.Feet twice to reach square feet. This
                                                    // conversion happens before the parse check, unlike
                                                    // the length branch.
                                                    if (bOppervlaktesIsM)
                                                    {
                                                        tVal = Utils.M2ToF2(tVal);
                                                    }
                                                    else if (dataType.Equals("Millimeters", StringComparison.InvariantCultureIgnoreCase))
                                                    {
                                                        tVal = tVal / Utils.Feet;
                                                        tVal = tVal / Utils.Feet;
                                                    }

                                                    if (!bSucces | p.IsReadOnly) { continue; }
                                                    famMgr.Set(p, tVal);
                                                    
                                                    if (GebruikRfaBasis)
                                                    {
                                                        AddDimensionParameter(tVal, p);
                                                    }
                                                }
                                                else if (Utils.ParDefIsVolume(p))
                                                {
                                                    if (!bSucces | p.IsReadOnly) { continue; }
                                                    // Volume, wattage, airflow and temperature are
                                                    // passed as text with a unit suffix for Revit to
                                                    // parse. The converted double is not used for them,
                                                    // and they are not recorded as dimensions.
                                                    famMgr.SetValueString(p, subData + " L");
                                                }
                                                else if (Utils.ParDefIsWattage(p))
                                                {
                                                    if (!bSucces | p.IsReadOnly) { continue; }
                                                    famMgr.SetValueString(p, subData + " W");
                                                }
                                                else if (Utils.ParDefIsHVACAirflow(p))
                                                {
                                                    if (!bSucces | p.IsReadOnly) { continue; }
                                                    famMgr.SetValueString(p, subData + " m³/s");
                                                }
                                                else if (Utils.ParDefIsHVACTemperature(p))
                                                {
                                                    if (!bSucces | p.IsReadOnly) { continue; }
                                                    famMgr.SetValueString(p, subData + " C");
                                                }
                                                else
                                                {
                                                    // Any other double is stored unconverted and
                                                    // recorded as a dimension when GebruikRfaBasis is
                                                    // set.
                                                    if (!bSucces | p.IsReadOnly) { continue; }
                                                    famMgr.Set(p, tVal);
                                                    if (GebruikRfaBasis)
                                                    {
                                                        AddDimensionParameter(tVal, p);
                                                    }
                                                }

                                                break;

                                            case StorageType.ElementId:
                                                // A parameter in the materials group takes a
                                                // material. "<By Category>" clears it to
                                                // InvalidElementId, and any other text must exactly
                                                // match a material name in materialen, otherwise the
                                                // column is skipped.
                                                if (p.Definition.ParameterGroup == BuiltInParameterGroup.PG_MATERIALS)
                                                {
                                                    if (subData == "<By Category>")
                                                    {
                                                        famMgr.Set(p, ElementId.InvalidElementId);
                                                    }
                                                    else
                                                    {
                                                        Material material = materialen.FirstOrDefault(c => c.Name == subData) as Material;
                                                        if (material == null) { continue; }
                                                        famMgr.Set(p, material.Id);

                                                    }
                                                }
                                                else
                                                {
                                                    // Other element ids are family types written as
                                                    // "Family : Type". "Deur: 900x2100" gives family
                                                    // "Deur" and type "900x2100", and parts after a
                                                    // second colon are ignored. Text without a colon is
                                                    // used as both the family name and the type name.
                                                    var sFamQUATANO = default(string);
                                                    var sFamType = default(string);
                                                    var sFam = subData;

                                                    var parent = sFam.Split(':');
                                                    if (parent.Length > 1)
                                                    {
                                                        sFamQUATANO = parent[0].Trim();
                                                        sFamType = parent[1].Trim();

                                                        sFam = sFamQUATANO;
                                                     }
                                                    else
                                                    {
                                                        sFam = subData;
                                                        sFamType = sFam;
                                                    }

                                                    // The family name matches without regard to case.
                                                    // The type name below must match exactly.
                                                    Family fam = families.FirstOrDefault(c => c.Name.Equals(sFam, StringComparison.InvariantCultureIgnoreCase)) as Family;
                                                    if (fam == null) { continue; }

                                                    FamilySymbol fs = null;
                                                    ISet<ElementId> familySymbolIdsSet = fam.GetFamilySymbolIds();
                                                    foreach (ElementId familyId in familySymbolIdsSet)
                                                    {
                                                        // Only ids that resolve to a FamilySymbol in famDoc
                                                        // are compared. The first one whose name equals the
                                                        // type name is used.
                                                        if (!(famDoc.GetElement(familyId) is FamilySymbol))
                                                        {
                                                            continue;
                                                        }
                                                        FamilySymbol familySymbol = famDoc.GetElement(familyId) as FamilySymbol;
                                                        if (familySymbol.Name != sFamType)
                                                        {
                                                            continue;
                                                        }
                                                        fs = familySymbol;
                                                        break;
                                                    }
                                                    // Without a matching type, the column is skipped and
                                                    // the parameter keeps its current value.
                                                    if (fs == null) { continue; }
                                                    famMgr.Set(p, fs.Id);
                                                }
                                                break;

                                            case StorageType.Integer:
                                                int iVal = 0;
                                                // Integer parameters are skipped when read-only or
                                                // when the text does not parse as an int.
                                                if (p.IsReadOnly) { continue; }
                                                if (!int.TryParse(subData, out iVal)) { continue; }
                                                famMgr.Set(p, iVal);
                                                break;

                                            case StorageType.String:
                                                if (p.IsReadOnly) { continue; }
                                                // String parameters receive the text as it stands,
                                                // after any name adjustment made above.
                                                famMgr.Set(p, subData);
                                                break;

                                            // Parameters without storage have nothing to set.
                                            case StorageType.None:
                                                break;
                                            default:
                                                // Any other storage type is set from text through
                                                // SetValueString, unless the parameter is read-only.
                                                if (!p.IsReadOnly)
                                                {
                                                    famMgr.SetValueString(p, subData);
                                                }
                                                break;
                                        }
                                    }


                                    catch (Exception ex)
                                    {
                                        
                                        // A failure while setting one value is absorbed here and
                                        // does not change the method's result.
                                        string stemp = ex.Message;
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        
                        // Failures elsewhere in the column mark the whole call as failed, but the
                        // remaining columns are still processed.
                        string serror = ex.Message;
                        isGelukt = false;
                    }
                }
            }

            return isGelukt;
        }

        /// <summary>
        /// Omzetten tabelwaarde naar Revitnaam
        /// </summary>
        private string GeefParameterNaamTabel(string naam)
        {
            // Looks up naam as a key in CurrentRfaParametersData.Parameters and returns the stored
            // name. It returns an empty string when naam is empty, when there is no parameter
            // data, when the key is absent, or when the stored value is empty.
            string sGevonden = string.Empty;
            if (string.IsNullOrEmpty(naam))
            {
                return sGevonden;
            }
            if ((CurrentRfaParametersData != null) &&
                (CurrentRfaParametersData.Parameters != null) &&
                (CurrentRfaParametersData.Parameters.Count > 0))
            {
                string sNLRS = string.Empty;

                CurrentRfaParametersData.Parameters.TryGetValue(naam, out sNLRS);
                if (!string.IsNullOrEmpty(sNLRS))
                {
                    sGevonden = sNLRS;
                }
            }

            return sGevonden;
        }

        /// <summary>
        /// gebruikersafmetingen tijdelijk opslaan
        /// </summary>
        private bool AddDimensionParameter(double dVal, FamilyParameter fp)
        {
            // Records a parameter's name, its mapped table name and its value, which is in
            // internal units when called from KoppelCatalogParameters. Duplicates are detected
            // with List.Contains, so it depends on how FamilyDimensionParameter defines equality.
            // It returns false when nothing was added, including when the list has not yet been
            // created.
            bool isAdded = false;
            FamilyDimensionParameter fdp = new FamilyDimensionParameter
            {
                Naam = fp.Definition.Name
            };

            // BCBNaam is empty when the Revit name has no entry in the parameter table.
            fdp.BCBNaam = GeefParameterNaamTabel(fdp.Naam);

            fdp.Value = dVal;
            if (m_familydimensionparameters != null)
            {
                if (!m_familydimensionparameters.Contains(fdp))
                {
                    m_familydimensionparameters.Add(fdp);
                    isAdded = true;
                }
            }
            return isAdded;
        }

        /// <summary>
        /// Activeert het familysymbol als dat nog niet actief is
        /// </summary>
        public static void ActiveerFamilySymbol(Document doc, FamilySymbol famS)
        {
            // A null or already active symbol is left alone.
            if (famS != null)
            {
                if (famS.IsActive == false)
                {
                    // A transaction is opened only when none is running, and only a transaction
                    // opened here is committed here. An outer transaction stays the caller's to
                    // commit.
                    bool bHasStarted = false;
                    if (DBBTransaction.HasStarted() == false)
                    {
                        DBBTransaction.Create(doc, "BCB: Activeer familysymbol");
                        bHasStarted = DBBTransaction.Start();
                    }

                    // Activate changes the document, so it has to run inside a transaction, either
                    // the caller's or the one just started.
                    famS.Activate();
                    if (bHasStarted)
                    {
                        if (DBBTransaction.HasStarted())
                        {
                            DBBTransaction.Commit();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Openen van een revit familie en / of project
        /// </summary>
        ConversieResultaat OpenRevitFamilyOfRevitProject(Document doc, ConversieResultaat ss, FamilySymbol famS, string BronBestandsnaam)
        {
            // Does nothing and returns ss unchanged unless a Revit source exists, a stored rfa is
            // used, or there are parameter references.
            if ((RevitBronBestaat) || (GebruikBCBRfaUitStorage) || (RevitFamilyParameterVerwijzingen.Count > 0))
            {
                if (doc != null)
                {
                    string extension = string.Empty;
                    
                    if (!string.IsNullOrEmpty(BronBestandsnaam))
                    {
                        // The extension is lowercased so that ".RVT" also selects the project path
                        // below.
                        extension = Path.GetExtension(BronBestandsnaam).ToLower();
                    }

                    // tran and the shared field stat are shared by all paths. The commit at the
                    // end of the method closes whatever transaction is still started.
                    Transaction tran = null;
                    Document famDoc = null;

                    // wordt het bestand rechtstreeks uit een Revitbestand gelezen?
                    if (!familytypebestaat && !GebruikRfaBasis && !string.IsNullOrEmpty(BronBestandsnaam) && extension == ".rvt")
                    {
                        // FileName with an .rvt extension is checked first. If that file exists,
                        // GebruikRevitProject is set and the interactive open below is taken.
                        string newFile = Path.ChangeExtension(FileName, "rvt");
                        try
                        {
                            extension = Path.GetExtension(newFile).ToLower();
                            if (File.Exists(newFile))
                            {
                                GebruikRevitProject = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            Trace.WriteLine(DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss") + " Converteer.OpenRevitFamilyOfRevitProject: " + ex.ToString());
                        }

                        // The text is expected as "family|type" and is split further down.
                        string FamTypNaam = FamilyTypeUitNativeRvt;

                        // Only in an interactive session is the project opened in the user
                        // interface. A headless request goes straight on to copy the symbol.
                        if (IsHeadlessVerzoek == false)
                        {
                            if ((string.IsNullOrEmpty(FamTypNaam)) || (GebruikRevitProject))
                            {
                                if (!string.IsNullOrEmpty(newFile))
                                {
                                    if (File.Exists(newFile) && (extension == ".rvt"))
                                    {
                                        Trace.WriteLine(DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss") + "Open RVT (project) bestand: familynaam en familytype niet in bericht gevonden.");

                                        // Opens the project and makes it the active document. If
                                        // opening throws, the error is only logged, and the active
                                        // document is used further down instead.
                                        UIApplication uiapp = new UIApplication(doc.Application);

                                        UIDocument myUIDocument = null;
                                        try
                                        {
                                            myUIDocument = uiapp.OpenAndActivateDocument(newFile);
                                        }
                                        catch (Exception ex)
                                        {
                                            string stemp = ex.Message;
                                            System.Diagnostics.Debug.WriteLine(ex.ToString());
                                        }

                                        TaskDialog taskD = new TaskDialog("Mededeling");

                                        taskD.MainInstruction = "Nieuw project met onderdelen";
                                        taskD.MainContent = "Nieuw project met onderdelen is geopend. Het gewenste onderdeel kan nu worden overgenomen naar uw project. Dit project kan daarna gesloten worden.";

                                        // The dialog waits for the user before the document is
                                        // inspected further.
                                        taskD.Show();

                                        if (myUIDocument == null)
                                        {
                                            myUIDocument = uiapp.ActiveUIDocument;
                                        }

                                        if (myUIDocument != null)
                                        {
                                            if (myUIDocument.IsValidObject)
                                            {
                                                // An empty Wuid is filled from the message, and this
                                                // also changes the field for later use.
                                                if (string.IsNullOrEmpty(Wuid))
                                                {
                                                    Wuid = Bericht.WUIDAlsString;
                                                }

                                                string strwuid = Wuid;

                                                if (!string.IsNullOrEmpty(strwuid))
                                                {
                                                    if (myUIDocument.Document != null)
                                                    {
                                                        if (myUIDocument.Document.IsValidObject)
                                                        {
                                                            if (!string.IsNullOrEmpty(myUIDocument.Document.PathName))
                                                            {
                                                                // WUID processing applies only to documents whose
                                                                // path contains a "\Families\" folder.
                                                                if (myUIDocument.Document.PathName.Contains(@"\Families\"))
                                                                {
                                                                    VerwerkWUIDInUrlVanElementen(myUIDocument.Document, strwuid);
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }


                                // This path returns null, not ss, so the caller gets no conversion
                                // result after the project has been opened for the user.
                                return null;
                            }
                        }

                        string famNaam = string.Empty;
                         string besttypenaam = string.Empty;
                        if (!string.IsNullOrEmpty(FamTypNaam))
                        {
                            // "Deur|900x2100" gives famNaam "Deur" and besttypenaam "900x2100".
                            // Without a '|' only the family name is set, and the copy below is
                            // skipped.
                            string[] values = FamTypNaam.Split(new char[] { '|' });
                            if (values.Count() > 0)
                            {
                                famNaam = values[0];
                            }
                            if (values.Count() > 1)
                            {
                                besttypenaam = values[1];
                            }
                        }

                        // A transaction is started only when doc is not already modifiable.
                        // Otherwise the caller's open transaction is used.
                        if (!doc.IsModifiable)
                        {
                            tran = new Transaction(doc);
                            stat = tran.Start("BCB: Laden familysymbol");
                        }


                        // Copying needs the source file and both names. The source is opened as a
                        // separate document and closed again after the copy.
                        if (File.Exists(FileName) && (!string.IsNullOrEmpty(famNaam)) && (!string.IsNullOrEmpty(besttypenaam)))
                        {
                            Document revFam = doc.Application.OpenDocumentFile(FileName);
                            
                            FilteredElementCollector col = new FilteredElementCollector(revFam);

                            var families = col.OfClass(typeof(Family)).Cast<Family>().ToList();

                            FamilySymbol famsym = null;

                            // The family matches without regard to case, and the type name must
                            // match exactly.
                            Family fam = families.FirstOrDefault(c => c.Name.Equals(famNaam, StringComparison.InvariantCultureIgnoreCase)) as Family;
                            if (fam != null)
                            {
                                ISet<ElementId> familySymbolIdsSet = fam.GetFamilySymbolIds();
                                foreach (ElementId familyId in familySymbolIdsSet)
                                {
                                    if (!(revFam.GetElement(familyId) is FamilySymbol))
                                    {
                                        continue;
                                    }
                                    FamilySymbol familySymbol = revFam.GetElement(familyId) as FamilySymbol;
                                    if (familySymbol.Name != besttypenaam)
                                    {
                                        continue;
                                    }
                                    famsym = familySymbol;

                                    CopyPasteOptions pasteOptions = new CopyPasteOptions();

                                    // CopyUseDestination keeps the types already present in doc
                                    // when the copied symbol brings types with the same name.
                                    pasteOptions.SetDuplicateTypeNamesHandler(new CopyUseDestination());

                                    ICollection<ElementId> newids
                                        = ElementTransformUtils.CopyElements(
                                          revFam, new List<ElementId> { famsym.Id },
                                          doc, null, pasteOptions);


                                    // The transaction is committed right after the copy. If no
                                    // matching symbol is found, it stays started and is committed
                                    // at the end of the method.
                                    if (stat == TransactionStatus.Started)
                                    {
                                        stat = tran.Commit();
                                    }

                                    // The first copied id is taken as the new symbol in doc.
                                    famS = doc.GetElement(newids.First()) as FamilySymbol;

                                    break;
                                }
                            }
                            revFam.Close();
                        }

                    }
                    else
                    {
                        // An existing family type that is not forced is reused as it is. For NLRS
                        // structures, only the parameter names are checked.
                        if ((familytypebestaat) && (!Forceer))
                        {
                            if (DefaultStructuur == StructuurStandaard.NLRS)
                            {
                                ImportNaarDh.CheckParameterNamen(ProjectDocument, famDoc, BCBEigenschappen);
                            }
                        }
                        else
                        {
                            //converteer eerst.
                            string strfamilienaam = FamilyNaam;
                            // ControleerFamilyNaam fills famDoc through ref and reports whether
                            // the family name is new to doc.
                            famDoc = null;

                            //controleren of de familienaam al bestaat in doc
                            bool isNieuw = ControleerFamilyNaam(doc, ref famDoc);


                            if (isNieuw)
                            {
                                var strFamilierNaam = FamilyNaam;
                                // The type name comes from RevitFamilyTypeName, or from
                                // FamilyTypeNaam when that is empty.
                                var strFamilyTypeNaam = RevitFamilyTypeName;
                                if (string.IsNullOrEmpty(RevitFamilyTypeName))
                                {
                                    strFamilyTypeNaam = FamilyTypeNaam;
                                }

                                FilteredElementCollector ffec = new FilteredElementCollector(doc);

                                famS = Utils.GetFamilySymbolByName(ffec.OfClass(typeof(FamilySymbol)).ToElements(), strFamilierNaam, strFamilyTypeNaam);

                                // Both flags are taken from whether doc already has a symbol with
                                // this family and type name. They then decide between reusing and
                                // converting.
                                familybestaatinproject = (famS != null);
                                familytypebestaat = familybestaatinproject;

                                if (familytypebestaat)
                                {
                                    if (famS != null)
                                    {
                                        try
                                        {
                                            if (!string.IsNullOrEmpty(strFamilyTypeNaam))
                                            {
                                                // A type only counts as existing when the found
                                                // symbol's name contains the requested type name.
                                                familytypebestaat = famS.Name.Contains(strFamilyTypeNaam);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            string sErr = ex.Message;
                                        }
                                    }
                                }
                            }

                            // When the type exists and conversion is not forced, the opened family
                            // is closed without saving and the symbol found in doc is used.
                            if ((Forceer == false) && (familytypebestaat) && (famS != null))
                            {
                                if (famDoc != null)
                                {
                                    try
                                    {
                                        famDoc.Close(false);
                                        famDoc = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        string sErr = ex.Message;
                                    }
                                }
                                if (DefaultStructuur == StructuurStandaard.NLRS)
                                {
                                    ImportNaarDh.CheckParameterNamen(ProjectDocument, famDoc, BCBEigenschappen);
                                }
                            }
                            else
                            {
                                bool isOpbouwTypenaam = false;

                                try
                                {
                                    // Parameters are added to the family only when the family is
                                    // not yet in the project.
                                    bool isAddParameters = !familybestaatinproject;

                                    tran = new Transaction(famDoc);
                                    // All parameter work on the family happens inside this one
                                    // transaction, which is rolled back in the catch below if
                                    // anything fails.
                                    stat = tran.Start("BCB: Vastleggen parameters");

                                    string strIfcExportAs = string.Empty;
                                    string strIfcExportType = string.Empty;
                                    try
                                    {
                                        // Scans the project's parameter bindings for IfcExportAs
                                        // and IfcExportType without regard to case, keeping the
                                        // names as bound. The scan stops once both are found.
                                        DefinitionBindingMapIterator mapIterator = doc.ParameterBindings.ForwardIterator();
                                        mapIterator.Reset();
                                        while (mapIterator.MoveNext())
                                        {
                                            if (mapIterator.Key.Name.Equals("IfcExportAs", StringComparison.CurrentCultureIgnoreCase))
                                            {
                                                strIfcExportAs = mapIterator.Key.Name;
                                            }
                                            if (mapIterator.Key.Name.Equals("IfcExportType", StringComparison.CurrentCultureIgnoreCase))
                                            {
                                                strIfcExportType = mapIterator.Key.Name;
                                            }

                                            if (!string.IsNullOrEmpty(strIfcExportAs) && !string.IsNullOrEmpty(strIfcExportType))
                                            {
                                                break;
                                            }
                                        }
                                        
                                    } catch (Exception ex)
                                    {
                                        string stemp = ex.Message;
                                    }

                                    // In a project document, for a new family with an IFC class,
                                    // family parameters with the same names as those project
                                    // bindings are removed. If two family parameters share a name,
                                    // Add throws, the catch absorbs it, and nothing is removed.
                                    if (!doc.IsFamilyDocument && !familybestaatinproject)
                                    {
                                        if (!string.IsNullOrEmpty(strIfcExportAs) || !string.IsNullOrEmpty(strIfcExportType))
                                        {
                                            string Ifcclass = GeefIFCClass();


                                            if (!string.IsNullOrEmpty(Ifcclass))
                                            {
                                                try
                                                {
                                                    SortedDictionary<string, FamilyParameter> ParList = new SortedDictionary<string, FamilyParameter>();
        
                                                    FamilyManager famMgr = null;
                                                    if (famDoc != null)
                                                    {
                                                        famMgr = famDoc.FamilyManager;
                                                        IList<FamilyParameter> familyParams = famMgr.GetParameters();
                                                        foreach (FamilyParameter pf in familyParams)
                                                        {
                                                            ParList.Add(pf.Definition.Name, pf);
                                                        }

                                                        if (ParList.Keys.Contains(strIfcExportAs))
                                                        {
                                                            FamilyParameter famParAs = null;
                                                            if (ParList.TryGetValue(strIfcExportAs, out famParAs))
                                                            {
                                                                famMgr.RemoveParameter(famParAs);
                                                            }
                                                        }
                                                        if (ParList.Keys.Contains(strIfcExportType))
                                                        {
                                                            FamilyParameter famParType = null;
                                                            if (ParList.TryGetValue(strIfcExportType, out famParType))
                                                            {
                                                                famMgr.RemoveParameter(famParType);
                                                            }
                                                        }
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    string stemp = ex.Message;
                                                }
                                            }



                                        }
                                    }

                                    // Parameters are written only once per result:
                                    // ss.ParametersGezet skips this step when they were already
                                    // set.
                                    if (!ss.ParametersGezet)
                                    {
                                        VerwerkParametersInFamily(famDoc, this, isAddParameters, "", "");
                                    }

                                    // The parameter transaction is committed before the type name
                                    // is determined.
                                    if (stat == TransactionStatus.Started)
                                    {
                                        tran.Commit();
                                    }

                                    List<string> opbouwen = new List<string>();
                                    if (famDoc != null)
                                    {
                                        if (famDoc.IsValidObject)
                                        {
                                            string typeNaam = RevitFamilyTypeName;
                                            if (string.IsNullOrEmpty(typeNaam))
                                            {
                                                typeNaam = FamilyTypeNaam;
                                            }

                                            // Build-up properties together with a build-up name
                                            // override the type name. Otherwise BepaalFamilyType
                                            // determines it, and any build-up parts it returns in
                                            // opbouwen mark it as a build-up type name.
                                            bool bHeeftOpbouwEigenschappen = ((RevitFamilyTypeNameOpbouwEigenschappen != null) && (RevitFamilyTypeNameOpbouwEigenschappen.Count > 0) && (!string.IsNullOrEmpty(RevitFamilyTypeNameOpbouw)));

                                            if (bHeeftOpbouwEigenschappen)
                                            {
                                                typeNaam = GeefFamilyTypeNaamUitOpbouw(RevitFamilyTypeNameOpbouw);
                                                FamilyTypeNaam = typeNaam;
                                                isOpbouwTypenaam = true;
                                            }

                                            if ((!isOpbouwTypenaam) || (string.IsNullOrEmpty(FamilyTypeNaam)))
                                            {
                                                typeNaam = BepaalFamilyType(doc, famDoc, ref opbouwen);

                                                // FamilyTypeNaam is changed only when the determined
                                                // name is non-empty and differs. It then becomes the
                                                // name used to load a single symbol below.
                                                if ((FamilyTypeNaam != typeNaam) && (!string.IsNullOrEmpty(typeNaam)))
                                                {
                                                    FamilyTypeNaam = typeNaam;
                                                    isOpbouwTypenaam = (opbouwen.Count > 0);
                                                }
                                            }

                                            FamilyTypeNaamVerwerken(famDoc, bHeeftOpbouwEigenschappen);
                                        }
                                    }

                                    // The family is saved after the type name is final. Loading
                                    // below reads FileName from disk, not the open famDoc.
                                    BewaarFamily(famDoc, isNieuw, strfamilienaam);
                                }
                                catch (Exception ex)
                                {
                                    string emsg = ex.Message;
                                    Trace.WriteLine(DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss") + " Converteer.OpenRevitFamilyOfRevitProject: " + ex.ToString());
                                    // On failure, open family changes are rolled back and the
                                    // family is closed without saving. The method then returns ss
                                    // as it was received, with RevitBronBestaat cleared.
                                    if ((tran != null) && tran.HasStarted())
                                    {
                                        stat = tran.RollBack();
                                    }
                                    if (famDoc != null)
                                    {
                                        famDoc.Close(false);
                                    }
                                    RevitBronBestaat = false;
                                    return ss;
                                }

                                // Marks the source as a native rfa once conversion and saving have
                                // succeeded.
                                BronIsNativeRfa = true;

                                if (famDoc != null)
                                {
                                    famDoc.Close(false);
                                }

                                // The load is done inside a transaction on doc, started here only
                                // when doc is not already modifiable.
                                if (!doc.IsModifiable)
                                {
                                    tran = new Transaction(doc);
                                    stat = tran.Start("BCB: Laden FamilySymbol");
                                }

                                // When ParentFamilyDocument is a family document, the family is
                                // loaded into it. Otherwise it is loaded into doc.
                                Document revDoc = doc;
                                if (ParentFamilyDocument != null)
                                {
                                    if (ParentFamilyDocument.IsFamilyDocument)
                                    {
                                        revDoc = ParentFamilyDocument;
                                    }
                                }

                                IFamilyLoadOptions flo = new Utils.myLoadOptions();

                                // Without a build-up type name, the whole family is loaded and its
                                // first symbol taken. With several symbols, the symbol named
                                // FamilyTypeNaam is loaded separately when the first one has a
                                // different name.
                                if (!isOpbouwTypenaam)
                                {
                                     Family family;
                                    if (revDoc.LoadFamily(FileName, flo, out family))
                                    {
                                        if (family != null)
                                        {
                                            ISet<ElementId> famidset = family.GetFamilySymbolIds();
                                            if (famidset != null)
                                            {
                                                if (famidset.Count > 0)
                                                {
                                                    ElementId newSetId = famidset.First();
                                                    // The symbol is resolved in revDoc, the document it
                                                    // was loaded into.
                                                    famS = revDoc.GetElement(newSetId) as FamilySymbol;
                                                    if ((famidset.Count > 1) && (!string.IsNullOrEmpty(FamilyTypeNaam)))
                                                    {
                                                        if (famS.Name != FamilyTypeNaam)
                                                        {
                                                            FamilySymbol famstype;
                                                            if (revDoc.LoadFamilySymbol(FileName, FamilyTypeNaam, flo, out famstype))
                                                            {
                                                                famS = famstype;
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // With a build-up type name, only the symbol named
                                    // FamilyTypeNaam is loaded, and famS is set from the out
                                    // parameter.
                                    revDoc.LoadFamilySymbol(FileName, FamilyTypeNaam, flo, out famS);
                                }
                            }

                            // Activates the resolved symbol in doc, whichever path produced it. A
                            // null famS is ignored.
                            ActiveerFamilySymbol(doc, famS);
                        }
                    }

                    // Commits any transaction still started on this method's transaction object,
                    // whether it came from the copy path or the load step.
                    if (stat == TransactionStatus.Started)
                    {
                        if (tran != null)
                        {
                            if (tran.HasStarted())
                            {
                                stat = tran.Commit();
                            }
                        }
                    }

                    if (famS != null)
                    {
                        // A new result is built unless the rfa basis is used and ss already holds
                        // this same symbol. In that case ss is kept, with the parameter state it
                        // already has.
                        if ((!GebruikRfaBasis) || (ss == null) || (ss.FamilySymbol == null))
                        {
                            ss = new ConversieResultaat(famS, Wuid, RevitRfaName, RevitTypeCatalogEntry, RevitTypeCatalogContent);
                        }
                        else
                        {
                            if (ss.FamilySymbol.Id != famS.Id)
                            {
                                ss = new ConversieResultaat(famS, Wuid, RevitRfaName, RevitTypeCatalogEntry, RevitTypeCatalogContent);
                            }
                        }

                        // RevitBronBestaat follows whether the conversion result reports success.
                        // Without a symbol it is cleared below.
                        RevitBronBestaat = ss.ConversieGelukt;
                    }
                    else
                    {
                        RevitBronBestaat = false;
                    }
                }
            }
            // Returns the updated or unchanged result. Only the interactive project path returns
            // null.
            return ss;

        }
    }
}
