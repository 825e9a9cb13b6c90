using RevitDBBImport;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using LorsaLin;
using DhBerichtenService;
using DhObject;
using ZenneZo;
using DhRevitCommonUI;
using SolbeDex;
using AlroVik;
using Document = Autodesk.Revit.DB.Document;
using TaskDialog = Autodesk.Revit.UI.TaskDialog;
using Utils = DhRevitCommon.Utils;


namespace RevitDBBImport
{
    public partial class converteer
    {
        /// <summary>
        /// Returns false when either array is null or CurrentRfaParametersData is null. Otherwise
        /// it starts as true and drops to false if any column throws, while the remaining columns
        /// are still processed. headerParam and paramData are read index by index in parallel, so
        /// paramData must be at least as long as headerParam. When families or materialen is null,
        /// the formula route below is taken first; when both are given, only direct typed values
        /// are set.
        /// </summary>
        private bool KoppelCatalogParameters(Document famDoc, List<Family> families, List<Material> materialen, FamilyManager famMgr, string[] headerParam, string[] paramData)
        {
            bool bRet = false;
            if (!(headerParam == null) && !(paramData == null))
            {
                bRet = false;
                // These unit checks decide below whether length values pass through Utils.MToF and
                // area values through Utils.M2ToF2 before they reach Revit.
                bool bProjectLengten = Utils.ProjectLengteInMillimeters(famDoc);
                bool bProjectOppervlak = Utils.ProjectOppervlakInMeters(famDoc);
                // Formulas are only written when the family was not already found in the project;
                // that flag is set by OpenRevitFamilyOfRevitProject.
                bool gebruikFormules = !familybestaatinproject;
                // The list is replaced on every call, so the dimension parameters gathered by
                // AddDimensionParameter only reflect the current row.
                m_familydimensionparameters = new List<FamilyDimensionParameter>();
                // iIndex counts the non-empty header names seen so far, and iTeller is the cap on
                // how many of them are handled when there is no type catalog.
                int iIndex = 0;
                int iTeller = 0;
                int iAantalRfaParameters = 0;
                if (CurrentRfaParametersData != null && CurrentRfaParametersData.Parameters != null && CurrentRfaParametersData.Parameters.Count > 0)
                {
                    iAantalRfaParameters = CurrentRfaParametersData.Parameters.Count;
                    // headerParam[0] is only read when rfa parameters exist, so an empty array is
                    // not touched here. An empty first header cell raises the count by one: 5 rfa
                    // parameters with an empty headerParam[0] give 6.
                    if (string.IsNullOrEmpty(headerParam[0]))
                    {
                        iAantalRfaParameters++;
                    }
                }
                int iAantalRfaFormulaParameters = 0;
                if (CurrentRfaParametersData != null && CurrentRfaParametersData.FormulaParameters != null && CurrentRfaParametersData.FormulaParameters.Count > 0)
                {
                    iAantalRfaFormulaParameters = CurrentRfaParametersData.FormulaParameters.Count;
                }
                // With a type catalog the iTeller cap is ignored and every column is processed.
                var hasTypeCatalog = (CurrentRfaParametersData != null && CurrentRfaParametersData.HasTypeCatalog);

                if (CurrentRfaParametersData != null)
                {
                    bRet = true;
                    // Example: 6 counted parameters plus 2 formula parameters give iTeller 8, so
                    // without a type catalog at most 8 named columns are handled.
                    iTeller = iAantalRfaParameters + iAantalRfaFormulaParameters;

                    // Column 0 is never processed as a parameter; it only affects the count above.
                    for (int i = 1; i < headerParam.Length; ++i)
                    {
                        if (!hasTypeCatalog)
                        {
                            // Stops once the cap is reached, so later columns are ignored even
                            // when they name existing parameters.
                            if (iIndex >= iTeller)
                            {
                                break;
                            }
                        }
                        string sHeader = headerParam[i];
                        string sVal = paramData[i];
                        string sVal0 = sVal;

                        // Each header is expected to hold at least five '#'-separated fields: the
                        // parameter name at position 0, a group at position 2 and a measuring unit
                        // at position 4.
                        string[] headers = sHeader.Split('#');

                        string sPname = headers[0];
                        string sRvtParDefGrp = headers[2];
                        string measuringUnit = headers[4];
                        try
                        {
                            FamilyParameter fParameter = null;
                            if (!string.IsNullOrEmpty(sPname))
                            {
                                // Looks up the name as given first, and then the name returned by
                                // geefAangepasteParmeterNaam when the first lookup finds nothing.
                                fParameter = Utils.GetParameterUpgraded(famMgr, sPname);
                                if (fParameter == null)
                                {
                                    sPname = geefAangepasteParmeterNaam(sPname);
                                    fParameter = Utils.GetParameterUpgraded(famMgr, sPname);
                                }
                                // The counter rises for every non-empty name, even when no
                                // parameter matches, so unmatched columns still use up the cap.
                                iIndex++;
                            }
                            if (fParameter != null)
                            {
                                // Because iIndex was already incremented, the column that makes
                                // iIndex equal to iTeller is still handled; the break above then
                                // stops the next one.
                                if (hasTypeCatalog || iIndex <= iTeller)
                                {
                                    var sPnameOrg = fParameter.Definition.Name;
                                    bool isSet = false;
                                    var isFormulaParameter = false;

                                    if (progress != null)
                                    {
                                        // Progress text looks like "3/8 Breedte": the running
                                        // index, the cap and the parameter's own definition name.
                                        progress.AanvullingVoortgang(iIndex + @"/" + iTeller + @" " + sPnameOrg);
                                    }

                                    // When either list is missing, the column is first treated as
                                    // a possible formula source, and the value is a parameter name
                                    // rather than a literal.
                                    if (families == null || materialen == null)
                                    {
                                        // Parameter uit rfa invullen met overgenomen waarde (o.a. afmetingen) uit bron
                                        if (iIndex <= iAantalRfaFormulaParameters)
                                        {
                                            // The first iAantalRfaFormulaParameters named columns
                                            // count as formula parameters. With 2 formula
                                            // parameters, columns with iIndex 1 and 2 are
                                            // formulas, and column 3 onward holds plain values.
                                            isFormulaParameter = true;
                                        }
                                        if (!gebruikFormules && isFormulaParameter)
                                        {
                                            // Skips the whole column, including the direct value
                                            // assignment further down, so formula parameters are
                                            // left untouched when the family already exists in the
                                            // project.
                                            continue;
                                        }
                                        // sVal0 keeps the raw value for the fallbacks below, while
                                        // sVal may be replaced by the adjusted parameter name when
                                        // one is returned.
                                        sVal0 = sVal;
                                        var aangepastefamParam = geefAangepasteParmeterNaam(sVal, isFormulaParameter);
                                        if (!string.IsNullOrEmpty(aangepastefamParam))
                                        {
                                            sVal = aangepastefamParam;
                                        }
                                        if (!string.IsNullOrEmpty(sVal))
                                        {
                                            if (gebruikFormules)
                                            {
                                                try
                                                {
                                                    if (fParameter.CanAssignFormula)
                                                    {
                                                        // onderstaande route is slechts 1x doorlaopen
                                                        // de waarde ( = naam parameter) wordt in een blok Xx.. formaat opgeslagen in formule van parameter
                                                        // indien errors ontstaan in deze procedure, wordt de waarde van overgenomen parameter in formule opgeslagen
                                                        var svalFormula = sVal;
                                                        // Only a simple reference is turned into a blocked
                                                        // value by Utils.GeefGeblokkeerdeParameterWaarde.
                                                        // That means no special if, no arithmetic function,
                                                        // at most two square brackets, and a bracketed name
                                                        // that EigenschapDh.IsNLRS accepts. If the result
                                                        // itself contains a special if, it is later written
                                                        // verbatim as a formula.
                                                        if (!Utils.FormuleHeeftSpecialIfStatement(sVal) && !Utils.FormuleHeeftRekenfunctie(sVal)
                                                            && Utils.AantalBlokhakenInString(sVal) <= 2 && EigenschapDh.IsNLRS(Utils.NaamInBlokhaken(sVal)))
                                                        {
                                                            eItemWaardeType waardeType = eItemWaardeType.Geometrie;
                                                            svalFormula = Utils.GeefGeblokkeerdeParameterWaarde(fParameter, waardeType, sVal);
                                                            isFormulaParameter = Utils.FormuleHeeftSpecialIfStatement(svalFormula);
                                                        }

                                                        // A text parameter that is not a formula receives
                                                        // the value as a quoted string literal; any other
                                                        // non-formula value is wrapped in square brackets,
                                                        // so Revit reads it as a reference to another
                                                        // parameter.
                                                        if (Utils.ParDefIsText(fParameter) && !isFormulaParameter)
                                                        {
                                                            svalFormula = Utils.Quoted(sVal);
                                                        }
                                                        else if (!isFormulaParameter)
                                                        {
                                                            svalFormula = Utils.NaamMetBlokhaken(sVal);
                                                        }

                                                        bool hadErr = false;
                                                        string sError = string.Empty;

                                                        try
                                                        {
                                                            // When the current formula already has a special if,
                                                            // the new formula is skipped if its own special-if
                                                            // parameter contains the existing one. isSet still
                                                            // becomes true, so no direct value is written for
                                                            // this column either.
                                                            var fFormula = fParameter.Formula;
                                                            var ok = true;
                                                            if (Utils.FormuleHeeftSpecialIfStatement(fFormula))
                                                            {
                                                                var pSpecialIf = Utils.ParameterInSpecialIfStatement(fFormula);
                                                                ok = !Utils.ParameterInSpecialIfStatement(svalFormula).Contains(pSpecialIf);
                                                            }
                                                            if (ok)
                                                            {
                                                                famMgr.SetFormula(fParameter, svalFormula);
                                                            }

                                                            isSet = true;
                                                        }
                                                        catch (Exception ex)
                                                        {
                                                            sError = ex.Message;
                                                            hadErr = true;
                                                        }

                                                        // The retry runs only for this Revit message prefix;
                                                        // any other SetFormula error is dropped. The retry
                                                        // uses the raw value sVal0 and adds square brackets
                                                        // only when the first attempt used that exact text.
                                                        if (hadErr && sError.StartsWith(@"It is an invalid formula string."))
                                                        {
                                                            try
                                                            {
                                                                sVal = sVal0;
                                                                var svalBlokChecked = sVal;
                                                                if (svalFormula == svalBlokChecked)
                                                                {
                                                                    svalBlokChecked = Utils.NaamMetBlokhaken(sVal);
                                                                }

                                                                famMgr.SetFormula(fParameter, svalBlokChecked);
                                                                isSet = true;
                                                            }
                                                            catch (Exception ex)
                                                            {
                                                                sError = ex.Message;
                                                                hadErr = true;
                                                            }
                                                        }
                                                    }
                                                    else if (!isFormulaParameter && Utils.ParDefIsLength(fParameter))
                                                    {
                                                        // A length parameter that cannot take a formula gets
                                                        // its value from the property whose ParameterNaam
                                                        // equals the adjusted name. isSet stays false, so
                                                        // the storage-type switch below writes that value
                                                        // directly.
                                                        var eigenschap = BCBEigenschappen.Eigenschappen.Find(x => x.ParameterNaam == aangepastefamParam);
                                                        if (eigenschap != null)
                                                        {
                                                            sVal = eigenschap.Waarde.ToString();
                                                        }
                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    // Errors on the formula route are swallowed, and the
                                                    // column then falls through to the direct assignment
                                                    // when it is not a formula parameter.
                                                    string sError = ex.Message;
                                                }
                                            }
                                        }
                                    }
                                    // A direct value is written only when no formula was set and
                                    // the column is not a formula parameter.
                                    if (!isSet && !isFormulaParameter)
                                    {
                                        try
                                        {
                                            bool bConv;
                                            switch (fParameter.StorageType)
                                            {
                                                case StorageType.Double:
                                                    {
                                                        // bConv reports whether the text parsed as a number;
                                                        // every unit branch below checks it before writing.
                                                        double dVal = Utils.ConvertToDouble(sVal, out bConv);
                                                        if (!bConv)
                                                        {
                                                            // When the text is not numeric, a property is
                                                            // searched by NaamEx: first with the current value,
                                                            // then with the raw value sVal0, and last with the
                                                            // table name that GeefParameterNaamTabel returns for
                                                            // this parameter. If that last lookup fails too,
                                                            // sVal keeps the table name.
                                                            var eigenschap = BCBEigenschappen.Eigenschappen.Find(x => x.NaamEx == sVal.ToString());
                                                            if (eigenschap == null)
                                                            {
                                                                if (sVal != sVal0)
                                                                {
                                                                    sVal = sVal0;
                                                                    eigenschap = BCBEigenschappen.Eigenschappen.Find(x => x.NaamEx == sVal.ToString());
                                                                }
                                                                if (eigenschap == null)
                                                                {
                                                                    sVal = GeefParameterNaamTabel(fParameter.Definition.Name);
                                                                    if (!string.IsNullOrEmpty(sVal))
                                                                    {
                                                                        eigenschap = BCBEigenschappen.Eigenschappen.Find(x => x.NaamEx == sVal.ToString());
                                                                    }
                                                                }
                                                            }
                                                            if (eigenschap != null)
                                                            {
                                                                // The found property's Waarde replaces the text and
                                                                // is parsed again, so a symbolic reference resolves
                                                                // to its numeric value.
                                                                sVal = eigenschap.Waarde.ToString();
                                                                dVal = Utils.ConvertToDouble(sVal, out bConv);
                                                            }
                                                        }
                                                        if (Utils.ParDefIsLength(fParameter))
                                                        {
                                                            if (bConv && !fParameter.IsReadOnly)
                                                            {
                                                                // For example, a source value of 1.2 is passed
                                                                // through Utils.MToF before being set, because the
                                                                // family stores lengths in feet.
                                                                if (bProjectLengten)  // conversie dat alles feet is
                                                                {
                                                                    dVal = Utils.MToF(dVal);
                                                                }

                                                                // A length driven by a formula is not overwritten,
                                                                // but it is still recorded as a dimension parameter
                                                                // when GebruikRfaBasis is set.
                                                                if (!fParameter.IsDeterminedByFormula)
                                                                {
                                                                    famMgr.Set(fParameter, dVal);
                                                                }
                                                                if (GebruikRfaBasis)
                                                                {
                                                                    AddDimensionParameter(dVal, fParameter);
                                                                }
                                                            }
                                                        }
                                                        else if (Utils.ParDefIsArea(fParameter))
                                                        {
                                                            // The area conversion runs before the bConv check,
                                                            // and its result is only used when the text parsed.
                                                            // With the Millimeters unit and no project area
                                                            // flag, the value is divided by Utils.Feet twice,
                                                            // once for each side of the area.
                                                            if (bProjectOppervlak)  // conversie dat alles feet is
                                                            {
                                                                dVal = Utils.M2ToF2(dVal);
                                                            }
                                                            else if (measuringUnit.Equals("Millimeters", StringComparison.InvariantCultureIgnoreCase))
                                                            {
                                                                dVal /= Utils.Feet;
                                                                dVal /= Utils.Feet;
                                                            }

                                                            if (bConv && !fParameter.IsReadOnly)
                                                            {
                                                                famMgr.Set(fParameter, dVal);
                                                                if (GebruikRfaBasis)
                                                                {
                                                                    AddDimensionParameter(dVal, fParameter);
                                                                }
                                                            }
                                                        }
                                                        else if (Utils.ParDefIsVolume(fParameter))
                                                        {
                                                            if (bConv && !fParameter.IsReadOnly)
                                                            {
                                                                // Volume, wattage, airflow and temperature are
                                                                // written as text with a unit suffix, so Revit
                                                                // parses the unit itself; "12.5" becomes "12.5 L".
                                                                // The parsed dVal is only used as a check here.
                                                                famMgr.SetValueString(fParameter, sVal + @" L");
                                                            }
                                                        }
                                                        else if (Utils.ParDefIsWattage(fParameter))
                                                        {
                                                            if (bConv && !fParameter.IsReadOnly)
                                                            {
                                                                famMgr.SetValueString(fParameter, sVal + @" W");
                                                            }
                                                        }
                                                        else if (Utils.ParDefIsHVACAirflow(fParameter))
                                                        {
                                                            if (bConv && !fParameter.IsReadOnly)
                                                            {
                                                                famMgr.SetValueString(fParameter, sVal + @" m³/s");
                                                            }
                                                        }
                                                        else if (Utils.ParDefIsHVACTemperature(fParameter))
                                                        {
                                                            if (bConv && !fParameter.IsReadOnly)
                                                            {
                                                                famMgr.SetValueString(fParameter, sVal + @" C");
                                                            }
                                                        }
                                                        else
                                                        {
                                                            // Any other numeric parameter gets the parsed number
                                                            // unchanged, with no unit conversion.
                                                            if (bConv && !fParameter.IsReadOnly)
                                                            {
                                                                famMgr.Set(fParameter, dVal);
                                                                if (GebruikRfaBasis)
                                                                {
                                                                    AddDimensionParameter(dVal, fParameter);
                                                                }
                                                            }
                                                        }
                                                        break;
                                                    }
                                                case StorageType.ElementId:
                                                    {
                                                        // Material parameters are resolved by name against
                                                        // materialen, and any other element-id parameter is
                                                        // resolved as a family type.
                                                        if (fParameter.Definition.ParameterGroup == BuiltInParameterGroup.PG_MATERIALS)
                                                        {
                                                            // The literal "<By Category>" clears the material by
                                                            // setting the invalid element id.
                                                            if (sVal == @"<By Category>")
                                                            {
                                                                famMgr.Set(fParameter, ElementId.InvalidElementId);
                                                            }
                                                            else
                                                            {
                                                                // The material name must match exactly, and an
                                                                // unknown name leaves the parameter unchanged.
                                                                Material material = materialen.FirstOrDefault(c => c.Name == sVal);
                                                                if (material != null)
                                                                {
                                                                    famMgr.Set(fParameter, material.Id);
                                                                }
                                                            }
                                                        }
                                                        else
                                                        {
                                                            var sFam = sVal;
                                                            var sFamy = sVal;
                                                            // Values of the form "Deur : 900x2100" split into
                                                            // family "Deur" and type "900x2100". Without a
                                                            // colon, both names equal the whole value, and only
                                                            // the first two parts are used.
                                                            var vals = sVal.Split(new char[] { ':' });
                                                            if (vals.Length > 1)
                                                            {
                                                                sFam = vals[0].Trim();
                                                                sFamy = vals[1].Trim();
                                                            }

                                                            // The family name is compared case-insensitively,
                                                            // while the type name below must match exactly; when
                                                            // nothing matches, the parameter is left unchanged.
                                                            Family fFamily = families.FirstOrDefault(c => c.Name.Equals(sFam, StringComparison.InvariantCultureIgnoreCase));
                                                            if (fFamily != null)
                                                            {
                                                                FamilySymbol fSymbool = null;
                                                                foreach (ElementId id in fFamily.GetFamilySymbolIds())
                                                                {
                                                                    if (famDoc.GetElement(id) is FamilySymbol symbool)
                                                                    {
                                                                        if (symbool.Name == sFamy)
                                                                        {
                                                                            fSymbool = symbool;
                                                                            break;
                                                                        }
                                                                    }
                                                                }

                                                                if (fSymbool != null)
                                                                {
                                                                    famMgr.Set(fParameter, fSymbool.Id);
                                                                }
                                                            }
                                                        }
                                                        break;
                                                    }
                                                case StorageType.Integer:
                                                    {
                                                        if (!fParameter.IsReadOnly)
                                                        {
                                                            // Text that is not a whole number is skipped without
                                                            // an error.
                                                            if (int.TryParse(sVal, out var iVal))
                                                            {
                                                                famMgr.Set(fParameter, iVal);
                                                            }
                                                        }

                                                        break;
                                                    }
                                                case StorageType.String:
                                                    {
                                                        if (!fParameter.IsReadOnly)
                                                        {
                                                            famMgr.Set(fParameter, sVal);
                                                        }

                                                        break;
                                                    }
                                                // Parameters without storage get no value.
                                                case StorageType.None:
                                                    {
                                                        break;
                                                    }
                                                default:
                                                    {
                                                        if (!fParameter.IsReadOnly)
                                                        {
                                                            // Any other storage type is set through Revit's own
                                                            // parsing of the value text.
                                                            famMgr.SetValueString(fParameter, sVal);
                                                        }
                                                        break;
                                                    }
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            // A failure while writing one value is swallowed and
                                            // does not affect bRet.
                                            var sErr = ex.Message;
                                        }
                                    }

                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Any other failure in this column marks the call as failed, and the
                            // loop carries on with the next column.
                            string sErr = ex.Message;
                            bRet = false;
                        }
                    }
                }
            }
            return bRet;
        }

        /// <summary>
        /// Returns the value stored under naam in CurrentRfaParametersData.Parameters, or an empty
        /// string when naam is empty, the data is missing or empty, or the stored value is absent
        /// or empty.
        /// </summary>
        private string GeefParameterNaamTabel(string naam)
        {
            var svalNaamTabel = string.Empty;
            if (string.IsNullOrEmpty(naam))
            {
                return svalNaamTabel;
            }

            if (CurrentRfaParametersData != null && CurrentRfaParametersData.Parameters != null && CurrentRfaParametersData.Parameters.Count > 0)
            {
                var svalnaam = string.Empty;
                CurrentRfaParametersData.Parameters.TryGetValue(naam, out svalnaam);
                if (!string.IsNullOrEmpty(svalnaam))
                {
                    svalNaamTabel = svalnaam;
                }
            }

            return svalNaamTabel;
        }

        /// <summary>
        /// Adds one entry holding the parameter's definition name, its table name and the value
        /// already converted to internal units. It returns true only when the list exists and does
        /// not yet contain an equal entry, as judged by FamilyDimensionParameter's equality.
        /// </summary>
        private bool AddDimensionParameter(double dVal, FamilyParameter fp)
        {
            bool bRet = false;
            FamilyDimensionParameter fdp = new FamilyDimensionParameter
            {
                Naam = fp.Definition.Name
            };

            fdp.BCBNaam = GeefParameterNaamTabel(fdp.Naam);

            fdp.Value = dVal;
            if (m_familydimensionparameters != null)
            {
                if (!m_familydimensionparameters.Contains(fdp))
                {
                    m_familydimensionparameters.Add(fdp);
                    bRet = true;
                }
            }

            return bRet;
        }

        /// <summary>
        /// Activates an inactive symbol; a null or already active symbol is left alone. It works
        /// both inside and outside a running DBBTransaction.
        /// </summary>
        public static void ActiveerFamilySymbol(Document doc, FamilySymbol famS)
        {
            if (null != famS )
            {
                if (!famS.IsActive)
                {
                    bool ownstransact = false;

                    // ownstransact is true only when this method created and started the
                    // transaction, so a caller's transaction is never committed here.
                    if (!ZenneZo.DBBTransaction.HasStarted())
                    {
                        ZenneZo.DBBTransaction.Create(doc, @"BCB: Activeer familysymbol");
                        ownstransact = ZenneZo.DBBTransaction.Start("");
                    }

                    famS.Activate();

                    if (ownstransact)
                    {
                        if (ZenneZo.DBBTransaction.HasStarted())
                        {
                            ZenneZo.DBBTransaction.Commit();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns ss unchanged when none of the source flags is set or doc is null. It returns
        /// null when the companion .rvt project route is taken. It returns ss as given after a
        /// failure while updating the family. Otherwise it returns a ConversieResultaat for the
        /// found symbol and sets RevitBronBestaat to match.
        /// </summary>
        private ConversieResultaat OpenRevitFamilyOfRevitProject(Document doc, ConversieResultaat ss, FamilySymbol famS, string BronBestandsnaam)
        {
            if (RevitBronBestaat || GebruikBCBRfaUitStorage || RevitFamilyParameterVerwijzingen.Count > 0)
            {
                #region Probeer project op te halen
                if (null != doc)
                {
                    string ext = string.Empty;
                    if (!string.IsNullOrEmpty(BronBestandsnaam))
                    {
                        // The extension is lowercased so that ".RVT" and ".rvt" compare equal
                        // below.
                        ext = System.IO.Path.GetExtension(BronBestandsnaam).ToLower();
                    }

                    Transaction ta = null;
                    Document newfam = null;


                    // This route applies only to a new type from an .rvt source that is not based
                    // on an rfa.
                    if (!familytypebestaat && !GebruikRfaBasis && !string.IsNullOrEmpty(BronBestandsnaam) && ext == ".rvt")
                    {
                        // The companion project shares FileName's path and name with the extension
                        // changed, so "pomp.xml" becomes "pomp.rvt".
                        string sRevitProjectFile = Path.ChangeExtension(FileName, "rvt");
                        try
                        {
                            // ext is recomputed from the .rvt path, so it always reads ".rvt" from
                            // here on.
                            ext = System.IO.Path.GetExtension(sRevitProjectFile).ToLower();
                            if (File.Exists(sRevitProjectFile))
                            {
                                GebruikRevitProject = true;
                            }
                        }
                        catch (Exception ex)
                        {
                            System.Diagnostics.Trace.WriteLine(DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss") + @" Converteer.OpenRevitFamilyOfRevitProject: " + ex);
                        }

                        // FamilyTypeUitNativeRvt is expected as "Family|Type" and is split further
                        // down.
                        var sFamtyp = FamilyTypeUitNativeRvt;
                        // Headless requests never open a project in the user interface and go
                        // straight to the copy route.
                        if (!IsHeadlessVerzoek)
                        {
                            if (string.IsNullOrEmpty(sFamtyp) || GebruikRevitProject)
                            {
                                if ((!string.IsNullOrEmpty(sRevitProjectFile)) && (File.Exists(sRevitProjectFile)) && (ext == ".rvt"))
                                {
                                    System.Diagnostics.Trace.WriteLine(DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss") + "Open RVT (project) bestand: familynaam en familytype niet in bericht gevonden.");
                                    UIApplication app = new UIApplication(doc.Application);
                                    UIDocument uidoc = null;
                                    try
                                    {
                                        // A failed open is swallowed, and the active UI document
                                        // is used as the fallback below.
                                        uidoc = app.OpenAndActivateDocument(sRevitProjectFile);
                                    }
                                    catch (Exception ex)
                                    {
                                        var sErr = ex.Message;
                                        string sex = ex.ToString();
                                    }

                                    // The dialog is shown whether or not the open succeeded.
                                    var taskDialog = new TaskDialog(@"Mededeling")
                                    {
                                        MainInstruction = @"Nieuw project met onderdelen",
                                        MainContent = @"Nieuw project met onderdelen is geopend. " +
                                                      @"Het gewenste onderdeel kan nu worden overgenomen naar uw project. " +
                                                      @"Dit project kan daarna gesloten worden."
                                    };
                                    taskDialog.Show();

                                    if (null == uidoc)
                                    {
                                        uidoc = app.ActiveUIDocument;
                                    }

                                    if (null != uidoc)
                                    {
                                        if (uidoc.IsValidObject)
                                        {
                                            // The WUID from the message is used when none is set
                                            // yet, and the result is written back to Wuid.
                                            if (string.IsNullOrEmpty(Wuid))
                                            {
                                                Wuid = Bericht.WUIDAlsString;
                                            }
                                            var WUID = Wuid;
                                            if (!string.IsNullOrEmpty(WUID) && (null != uidoc.Document) && uidoc.Document.IsValidObject && !string.IsNullOrEmpty(uidoc.Document.PathName))
                                            {
                                                // Only documents whose path lies under a
                                                // "\Families\" folder get the WUID written into
                                                // their element URLs.
                                                if (uidoc.Document.PathName.Contains(@"\Families\"))
                                                {
                                                    VerwerkWUIDInUrlVanElementen(uidoc.Document, WUID);
                                                }
                                            }
                                        }
                                    }
                                }
                                // This route returns null even when the project file was missing,
                                // so the caller gets no result object.
                                return null;
                            }
                        }

                        string famNaam = string.Empty;
                        string famType = string.Empty;
                        if (!string.IsNullOrEmpty(sFamtyp))
                        {
                            // For "Pomp|Standaard", famNaam becomes "Pomp" and famType becomes
                            // "Standaard"; a value without '|' gives only a family name, and the
                            // copy is then skipped.
                            string[] s = sFamtyp.Split('|');
                            if (s.Count() > 0) famNaam = s[0];
                            if (s.Count() > 1) famType = s[1];
                        }


                        // A transaction is started only when doc is not already inside one. Its
                        // status goes into the field stat, which the commit steps below rely on.
                        if (!doc.IsModifiable)
                        {
                            ta = new Transaction(doc);
                            stat = ta.Start("BCB: Laden familysymbol");
                        }

                        if (System.IO.File.Exists(FileName) && !string.IsNullOrEmpty(famNaam) && !string.IsNullOrEmpty(famType))
                        {
                            // FileName is opened as a separate document, searched for the family,
                            // and closed again after the copy.
                            Document otherFamilyDoc = doc.Application.OpenDocumentFile(FileName);
                            FilteredElementCollector familyCollector = new FilteredElementCollector(otherFamilyDoc);
                            List<Family> otherFamilies = familyCollector.OfClass(typeof(Family)).Cast<Family>().ToList();
                            FamilySymbol fsym = null;
                            // The family name is matched case-insensitively, while the type name
                            // must match exactly.
                            Family fam = otherFamilies.FirstOrDefault(c => c.Name.Equals(famNaam, StringComparison.InvariantCultureIgnoreCase));
                            if (null != fam)
                            {
                                IEnumerator<ElementId> sit = fam.GetFamilySymbolIds().GetEnumerator();
                                while (sit.MoveNext())
                                {
                                    if (!(otherFamilyDoc.GetElement(sit.Current) is FamilySymbol fam_sym))
                                    {
                                        continue;
                                    }

                                    if (fam_sym.Name != famType)
                                    {
                                        continue;
                                    }

                                    fsym = fam_sym;

                                    CopyPasteOptions paste_options = new CopyPasteOptions();
                                    // When a type with the same name already exists in doc, the
                                    // destination's type is used instead of a duplicate.
                                    paste_options.SetDuplicateTypeNamesHandler(new CopyUseDestination());
                                    ICollection<ElementId> intype = new List<ElementId>() { fsym.Id };
                                    ICollection<ElementId> copy_sym_Col = ElementTransformUtils.CopyElements(otherFamilyDoc, intype, doc, null, paste_options);

                                    if (stat == TransactionStatus.Started)
                                    {
                                        stat = ta.Commit();
                                    }

                                    // The first copied element is taken as the new symbol; when no
                                    // type matched, famS keeps the value it was passed in.
                                    famS = doc.GetElement(copy_sym_Col.First()) as FamilySymbol;
                                    break;
                                }
                            }
                            otherFamilyDoc.Close();
                        }
                    }
                    else
                    {
                        // When the type already exists and loading is not forced, no family is
                        // opened and only the parameter names are checked.
                        if (familytypebestaat && !Forceer)
                        {
                            #region codes van familteaccess mag niet worden gebruikt, in Rfa object wel
                            if (StructuurStandaard.NLRS == DefaultStructuur)
                            {
                                // newfam is always null on this path.
                                ImportNaarDh.CheckParameterNamen(ProjectDocument, newfam, BCBEigenschappen);
                            }
                            #endregion
                        }
                        else
                        {
                            // The original family name is kept for BewaarFamily, because
                            // ControleerFamilyNaam may change FamilyNaam.
                            var StandaardFamNaam = FamilyNaam;

                            newfam = null;
                            // ControleerFamilyNaam may open a family document and return it
                            // through newfam.
                            bool familynaambeschikbaar = ControleerFamilyNaam(doc, ref newfam);

                            // controleer of desbetreffende familysymbol op basis van revitfamilytype in project bestaat
                            if (familynaambeschikbaar)
                            {
                                var sFamilyNaam = FamilyNaam;
                                // RevitFamilyTypeName takes precedence, and FamilyTypeNaam is the
                                // fallback when it is empty.
                                var sFamilyType = RevitFamilyTypeName;
                                if (string.IsNullOrEmpty(sFamilyType))
                                {
                                    sFamilyType = FamilyTypeNaam;
                                }

                                FilteredElementCollector fCollector = new FilteredElementCollector(doc); // collect all FamilySymbolects
                                famS = Utils.GetFamilySymbolByName(fCollector.OfClass(typeof(FamilySymbol)).ToElements(), sFamilyNaam, sFamilyType);
                                // Finding any symbol for the family and type names marks the
                                // family as present in the project, which later turns off formula
                                // writing in KoppelCatalogParameters.
                                familybestaatinproject = (null != famS);
                                familytypebestaat = familybestaatinproject;
                                if (familytypebestaat)
                                {
                                    if (null != famS)
                                    {
                                        try
                                        {
                                            if (!string.IsNullOrEmpty(sFamilyType))
                                            {
                                                // This is a substring test, so a symbol named "Type
                                                // A (2)" counts as the type "Type A".
                                                familytypebestaat = famS.Name.Contains(sFamilyType);
                                            }
                                        }
                                        catch (Exception ex)
                                        {
                                            string sErr = ex.Message;
                                        }
                                    }
                                }
                            }

                            // An existing matching type is reused: the opened family document is
                            // discarded, and nothing is reloaded.
                            if (!Forceer && (familytypebestaat && (null != famS)))
                            {
                                if (null != newfam)
                                {
                                    try
                                    {
                                        // Closed without saving, so no change made to the family
                                        // document is kept.
                                        newfam.Close(false);
                                        newfam = null;
                                    }
                                    catch (Exception ex)
                                    {
                                        string sErr = ex.Message;
                                    }
                                }
                                #region codes van familteaccess
                                if (StructuurStandaard.NLRS == DefaultStructuur)
                                {
                                    // newfam is null here after the close above.
                                    ImportNaarDh.CheckParameterNamen(ProjectDocument, newfam, BCBEigenschappen);
                                }
                                #endregion
                            }
                            else
                            {
                                // gzet decides the load step at the end: true loads one named
                                // type, and false loads the whole family.
                                bool gzet = false;
                                #region update nieuwe family met parameters
                                try
                                {
                                    #region codes van familyaccess
                                    bool nieuwefamily = !familybestaatinproject;
                                    #endregion

                                    // All family edits run in one transaction on newfam; any
                                    // exception in this block rolls it back, closes newfam and
                                    // returns ss.
                                    ta = new Transaction(newfam);
                                    stat = ta.Start("BCB: Vastleggen parameters");

                                    string pIFCExportAs = string.Empty;
                                    string pIFCExportEntype = string.Empty;
                                    try
                                    {
                                        // parameterbinding kan ook opgeslagen staan op een hoger niveau (catagorie/subnivo)
                                        DefinitionBindingMapIterator it = doc.ParameterBindings.ForwardIterator();
                                        // Scans the project's parameter bindings for the IFC
                                        // export parameters, keeps their actual names, and stops
                                        // as soon as both are found.
                                        it.Reset();
                                        while (it.MoveNext())
                                        {
                                            if (it.Key.Name.Equals(@"IfcExportAs", StringComparison.CurrentCultureIgnoreCase))
                                            {
                                                pIFCExportAs = it.Key.Name;
                                            }

                                            if (it.Key.Name.Equals(@"IfcExportType", StringComparison.CurrentCultureIgnoreCase))
                                            {
                                                pIFCExportEntype = it.Key.Name;
                                            }
                                            if (!string.IsNullOrEmpty(pIFCExportAs) && !string.IsNullOrEmpty(pIFCExportEntype))
                                            {
                                                break;
                                            }
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        var sErr = ex.Message;
                                    }

                                    // eerst IFC waarden verwijderen
                                    if (!doc.IsFamilyDocument && !familybestaatinproject)
                                    {
                                        // The IFC parameters are removed from the family only for
                                        // a new family loaded into a project document, and only
                                        // when GeefIFCClass yields a class.
                                        if (!string.IsNullOrEmpty(pIFCExportAs) || !string.IsNullOrEmpty(pIFCExportEntype))
                                        {
                                            string sIFCClass = GeefIFCClass();
                                            if (!string.IsNullOrEmpty(sIFCClass))
                                            {
                                                try
                                                {
                                                    // verwijder alle BCB parameters
                                                    SortedDictionary<string, FamilyParameter> fampars = new SortedDictionary<string, FamilyParameter>();

                                                    FamilyManager famMgr = null;
                                                    if (null != newfam)
                                                    {
                                                        famMgr = newfam.FamilyManager;

                                                        foreach (FamilyParameter param in famMgr.Parameters)
                                                        {
                                                            // SortedDictionary.Add throws on a duplicate
                                                            // parameter name; the catch below then skips both
                                                            // removals.
                                                            fampars.Add(param.Definition.Name, param);
                                                        }

                                                        // Each IFC parameter is removed from the family only
                                                        // when the family has a parameter with exactly that
                                                        // name.
                                                        if (fampars.Keys.Contains(pIFCExportAs))
                                                        {
                                                            FamilyParameter fp = null;
                                                            if (fampars.TryGetValue(pIFCExportAs, out fp))
                                                            {
                                                                famMgr.RemoveParameter(fp);
                                                            }
                                                        }


                                                        if (fampars.Keys.Contains(pIFCExportEntype))
                                                        {
                                                            FamilyParameter fp = null;
                                                            if (fampars.TryGetValue(pIFCExportEntype, out fp))
                                                            {
                                                                famMgr.RemoveParameter(fp);
                                                            }
                                                        }

                                                    }
                                                }
                                                catch (Exception ex)
                                                {
                                                    var sErr = ex.Message;
                                                }
                                            }
                                        }
                                    }
                                    // verwerken parameters
                                    if (!ss.ParametersGezet)
                                    {
                                        // Parameters are written only when the result object does
                                        // not report them as already set.
                                        VerwerkParametersInFamily(newfam, this, nieuwefamily);
                                    }
                                    // This commit does not update stat, which is why the final
                                    // commit further down also checks ta.HasStarted().
                                    if (stat == TransactionStatus.Started)
                                    {
                                        ta.Commit();
                                    }
                                    // familytypes van nieuwe familie ophalen
                                    List<string> oldtypes = new List<string>();
                                    if ((null != newfam) && newfam.IsValidObject)
                                    {
                                        var sFamilyType = RevitFamilyTypeName;
                                        if (string.IsNullOrEmpty(sFamilyType))
                                        {
                                            sFamilyType = FamilyTypeNaam;
                                        }

                                        // vorige AfmeterNaam wordt hier vervangen door opbouw
                                        bool opbouwAanwezig = RevitFamilyTypeNameOpbouwEigenschappen != null && RevitFamilyTypeNameOpbouwEigenschappen.Count > 0 && !string.IsNullOrEmpty(RevitFamilyTypeNameOpbouw);
                                        // When an opbouw is present, the type name is built from
                                        // it and replaces FamilyTypeNaam, and a single type is
                                        // loaded by that name later.
                                        if (opbouwAanwezig)
                                        {
                                            var actualfamilyType = GeefFamilyTypeNaamUitOpbouw(RevitFamilyTypeNameOpbouw);
                                            sFamilyType = actualfamilyType;
                                            FamilyTypeNaam = actualfamilyType;
                                            gzet = true;
                                        }

                                        if (!gzet || string.IsNullOrEmpty(FamilyTypeNaam))
                                        {
                                            // BepaalFamilyType fills oldtypes. A new, non-empty
                                            // name switches to loading a single type only when the
                                            // family already had types.
                                            var tm = BepaalFamilyType(doc, newfam, ref oldtypes);
                                            if (FamilyTypeNaam != tm && !string.IsNullOrEmpty(tm))
                                            {
                                                FamilyTypeNaam = tm;
                                                gzet = oldtypes.Count > 0;
                                            }
                                        }
                                        FamilyTypeNaamVerwerken(newfam, opbouwAanwezig);
                                    }
                                    // BewaarFamily receives the original family name and whether
                                    // the name was available.
                                    BewaarFamily(newfam, familynaambeschikbaar, StandaardFamNaam);
                                }
                                catch (Exception ex)
                                {
                                    // On failure the family transaction is rolled back, the family
                                    // document is closed unsaved, the source is marked as
                                    // unusable, and ss is returned as given.
                                    string sErr = ex.Message;
                                    System.Diagnostics.Trace.WriteLine(DateTime.Now.ToString("dd-MMM-yyyy HH:mm:ss") + @" Converteer.OpenRevitFamilyOfRevitProject: " + ex);
                                    if (null != ta && ta.GetStatus() == TransactionStatus.Started)
                                    {
                                        stat = ta.RollBack();
                                    }
                                    if (null != newfam)
                                    {
                                        newfam.Close(false);
                                    }
                                    RevitBronBestaat = false;
                                    return ss;
                                }
                                #endregion

                                // Marks the source as a native rfa, and then closes the edited
                                // family document without saving.
                                BronIsNativeRfa = true;
                                if (null != newfam)
                                {
                                    newfam.Close(false);
                                }

                                // A new transaction on doc is started only when no transaction is
                                // open yet; the final commit below finishes it.
                                if (!doc.IsModifiable)
                                {
                                    ta = new Transaction(doc);
                                    stat = ta.Start("BCB: Laden FamilySymbol");
                                }

                                Document docToLoad = doc;
                                if (null != ParentFamilyDocument)
                                {
                                    // A parent document that is itself a family receives the
                                    // loaded family instead of doc, which loads the family as
                                    // nested.
                                    if (ParentFamilyDocument.IsFamilyDocument)
                                    {
                                        docToLoad = ParentFamilyDocument;
                                    }
                                }
                                Utils.myLoadOptions myLoadOptions = new Utils.myLoadOptions();

                                if (!gzet)
                                {
                                    Family loadedFamily;
                                    // The whole family is loaded and its first type is taken. When
                                    // there are several types and the first one's name differs
                                    // from FamilyTypeNaam, that named type is loaded separately.
                                    if (docToLoad.LoadFamily(FileName, myLoadOptions, out loadedFamily))
                                    {
                                        if (null != loadedFamily)
                                        {
                                            ICollection<ElementId> famsyms = loadedFamily.GetFamilySymbolIds();
                                            if (null != famsyms && famsyms.Count > 0)
                                            {
                                                ElementId eid = famsyms.First();
                                                famS = docToLoad.GetElement(eid) as FamilySymbol;
                                                if (famsyms.Count > 1)
                                                {
                                                    if (!string.IsNullOrEmpty(FamilyTypeNaam))
                                                    {
                                                        if (!famS.Name.Equals(FamilyTypeNaam))
                                                        {
                                                            // geef de generic symbool, indien aanwezig, terug
                                                            FamilySymbol fsLoaded;
                                                            if (docToLoad.LoadFamilySymbol(FileName, FamilyTypeNaam, myLoadOptions, out fsLoaded))
                                                            {
                                                                famS = fsLoaded;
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
                                    // Loads only the type named FamilyTypeNaam from FileName, and
                                    // famS receives it.
                                    docToLoad.LoadFamilySymbol(FileName, FamilyTypeNaam, myLoadOptions, out famS);
                                }
                            }

                            // The symbol is activated after every path of this branch; this does
                            // nothing when famS is null.
                            ActiveerFamilySymbol(doc, famS);
                        }
                    }

                    // Commits only a transaction that is still running, because stat can still
                    // read Started after the family-document commit above.
                    if (stat == TransactionStatus.Started && (null != ta) && ta.HasStarted())
                    {
                        stat = ta.Commit();
                    }

                    if (null != famS)
                    {
                        // With GebruikRfaBasis, an existing result for the same symbol is kept; in
                        // every other case a new result is built from the current class state.
                        if (!GebruikRfaBasis || (null == ss) || (null == ss.FamilySymbol) || ss.FamilySymbol.Id != famS.Id) // geen caching afhandeling bij Rfa basis
                        {
                            ss = new ConversieResultaat(famS, Wuid, RevitRfaName, RevitTypeCatalogEntry, RevitTypeCatalogContent);
                        }
                        // The source counts as present only when the conversion in the result
                        // succeeded.
                        RevitBronBestaat = ss.ConversieGelukt;
                    }
                    else
                    {
                        // Without a symbol the source is marked as absent, but ss itself is
                        // returned unchanged.
                        RevitBronBestaat = false;
                    }
                }
                #endregion
            }
            return ss;
        }
    }
}
