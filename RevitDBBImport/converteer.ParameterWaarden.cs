/*
 * Turns text values from BCB messages into typed Revit parameter values, and picks the family
 * template and a unique family name for each conversion. GetParameterValueEx guards against
 * resolving the same string again while it is already in progress, then calls GetParameterValue
 * and may re-parse the result for counts, angles or units. GetParameterValue tries
 * HandleSpecialCases first and otherwise ParseParameterValue. ParseParameterValue can reach
 * ProcessFormula, which calls GetParameterValue again. The static BCBEigenschappen set is shared
 * by all instances, and assigning it clears the cached KenmerkendeGrondstof.
 * aboutToLoadMainTemplate maps a class name and a requested template to the template to load, and
 * genereerUniekeFamilyNaam gathers description, brand, type, category and rfa name before handing
 * them to GeefUniekeFamilyNaam.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using DhBerichtenService;
using DhRevitCommonUI;
using DhGeometrie;

using DhRevitDBBCommon;
using DhRevitDBBCommon.Family;
using AlroVik;
using ZenneZo;
using System;
using System.Collections.Generic;
using System.IO;
using System.Globalization;
using System.Linq;
namespace RevitDBBImport
{    
    public partial class converteer
    {
        #region Private helper methodes

        /// <summary>
        /// Central classifier for one value. Null or empty input returns EPNone with both out
        /// values null. Otherwise HandleSpecialCases handles logical words, numbers, "i"-prefixed
        /// integers and bracketed units, and only when it yields EPNone does ParseParameterValue
        /// look the text up as a property, family type or formula. Each non-empty call writes one
        /// log entry with the input and the string form of the result.
        /// </summary>
        private EParameterValues GetParameterValue(string value, out object outValue, out
            EigenschapDh eigenschap)
        {
            EParameterValues ReturnValueType = EParameterValues.EPNone;
            outValue = null;
            eigenschap = null;
            string sEigenschapWaarde = string.Empty;
            if (string.IsNullOrEmpty(value))
            {
                return ReturnValueType;
            }
            try
            {
                // For example "2,5" comes back as the double 2.5 with EPNumeriek here, while a
                // plain property name is not special and goes on to ParseParameterValue.
                ReturnValueType = HandleSpecialCases(value, out outValue, out eigenschap);
                if (ReturnValueType == EParameterValues.EPNone)
                {
                    ReturnValueType = ParseParameterValue(value, out outValue, out eigenschap);
                }
                
                // The logged text comes from outValue. If a path leaves outValue null, this call
                // throws and the catch below reports EPNone.
                sEigenschapWaarde = outValue.ToString();
            }
            catch (Exception ex)
            {
                // The out values are not reset here, so they can still hold whatever was assigned
                // before the exception; callers should check the return type before using them.
                ReturnValueType = EParameterValues.EPNone;
                string message = ex.Message;
            }
            // ConversieLogBronVariabele is a shared field set just before each log write, so
            // nested calls overwrite it and each entry carries the name of the method that wrote
            // it last.
            ConversieLogBronVariabele = "GetParameterValue";
            WriteConversieLog("parametervalue", value, sEigenschapWaarde);
            return ReturnValueType;
        }
        /// <summary>
        /// Haal de naam van een BCB eigenschap op uit de BCB eigenschappen en vervang waarden die eventuele unique id's /ids / variabelen bevatten.
        /// </summary>
        private EParameterValues GetParameterValueEx(string input, out object outValue, out EigenschapDh eigenschap, bool ConversieEenheid = false)
        {
            // The out property is cleared first so both early returns below hand back null for it.
            eigenschap = null; ;
            //Early out
            if (string.IsNullOrEmpty(input))
            {
                outValue = null;
                return EParameterValues.EPNone;
            }
            // If this exact string is the one already being resolved further up the call chain,
            // the raw input is returned as EPNone instead of resolving it again.
            if (input.Equals(m_CurrentInputString))
            {
                outValue = input;
                return EParameterValues.EPNone;
            }

            // The previous guard string is saved and restored at the end, so nested calls for
            // different strings each set their own guard and the outer one is back in place on
            // return.
            string sSavedInput = m_CurrentInputString;
            m_CurrentInputString = input;

            EParameterValues ReturnValueType = GetParameterValue(input, out outValue, out eigenschap);
            if (ReturnValueType == EParameterValues.EPBCBEigenschap)
            {
                string sInput = input;
                if (outValue != null)
                {
                    sInput = outValue.ToString();
                }
                // A count is re-parsed with an "i" prefix, so "3" becomes "i3" and
                // HandleSpecialCases returns the int 3. Only outValue changes; the return type
                // stays EPBCBEigenschap.
                if (eigenschap != null && eigenschap.WaardeType == "Aantal")
                {
                    //Waarde als getal altijd in Revit eigenschappen opslaan zodat we met ":" werken.
                    sInput = "i" + sInput;
                    EigenschapDh ed;
                    GetParameterValue(sInput, out outValue, out ed);
                }
                else if (eigenschap != null && eigenschap.WaardeType == "Hoek")
                {
                    //Hoeken worden in dezelfde eenheid opgeslagen als lengtes dit zijn de BIM eigenschappen de keuze blijft in Revit op fuit inches.

                    //Ook die worden nu conform de keuze op BCB geplaats vroeger werd dit naar graden omgerekend.
                    EigenschapDh ed;
                    // The re-parse sets the return type, for example EPNumeriek for "90", but the
                    // value handed back is the property's RevitWaarde rather than the parsed
                    // number.
                    ReturnValueType = GetParameterValue(sInput, out outValue, out ed);
                    outValue = eigenschap.RevitWaarde;
                }
                else if (eigenschap != null && ConversieEenheid == true)
                {
                    // With ConversieEenheid set, other BCB properties follow the same pattern as
                    // angles: the return type comes from re-parsing and the value from
                    // RevitWaarde.
                    EigenschapDh ed;
                    ReturnValueType = GetParameterValue(sInput, out outValue, out ed);
                    outValue = eigenschap.RevitWaarde;

                }
            }
            else if (ReturnValueType == EParameterValues.EPNumeriek)
            {
                // Unit conversion for plain numbers. A property is only present here when
                // HandleSpecialCases built one from a bracketed unit such as "12 (mm)"; a bare
                // number like "1.5" has none.
                if (ConversieEenheid == true)
                {
                    if (eigenschap == null || string.IsNullOrEmpty(eigenschap.Eenheid))
                    {
                        // de afgeleider is niet inches of metes dus meters
                        double d = (double)outValue;
                        // Without a unit the number is taken as meters and passed through
                        // ZenneZo.Utils.MToF.
                        outValue = ZenneZo.Utils.MToF(d);
                    }
                    else
                    {
                        // With a unit in brackets, the property's own RevitWaarde is used instead
                        // of converting here.
                        outValue = eigenschap.RevitWaarde;
                    }
                }

            }

            // Restored on every normal return, including the branches above that replace outValue.
            m_CurrentInputString = sSavedInput;
            
            ConversieLogBronVariabele = "GetParameterValueEx";
            // outValue can be null here, for instance on the re-entry guard path with null input
            // excluded but an unresolved lookup, and then an empty string is logged.
            WriteConversieLog("RevitFamilyTypeName", input, outValue?.ToString() ?? string.Empty);
            return ReturnValueType;
        }
        /// <summary>
        /// Splits a value such as "12 (mm)" into a number and a unit. The trimmed text must be
        /// longer than two characters and contain both brackets; only the first part returned by
        /// GetPartsBetweenHaakjes is used. Otherwise the result is an empty string with a null
        /// property and an empty type.
        /// </summary>
        private string GeefEenheidInValue(string value, out EigenschapDh eigenschap, out string waardetype)
        {
            string eenheid = string.Empty;
            eigenschap = null;
            waardetype = string.Empty;
            if (string.IsNullOrEmpty(value))
            {
                return eenheid;
            }
            value = value.Trim();
            if (value.Length > 2)
            {
                if (value.Contains("(") && value.Contains(")"))
                {
                    int numberOfLetters = 2;
                    List<string> parts = GetPartsBetweenHaakjes(value, numberOfLetters);
                    if (parts != null && parts.Count > 0)
                    {
                        string str = parts.FirstOrDefault();
                        if (!String.IsNullOrEmpty(str))
                        {
                            // If that part is "mm", the text "(mm)" is removed and "12" is left as
                            // the value.
                            string waarde = value.Replace("(" + str + ")", "").Trim();
                            // The property is built under the fixed name
                            // "internal_waarde_met_eenheid", and its WaardeType is read back.
                            // HandleSpecialCases only accepts the value when both the unit and
                            // this type are non-empty.
                            eigenschap = new EigenschapDh("internal_waarde_met_eenheid", waarde, str);
                            waardetype = eigenschap.WaardeType;
                            eenheid = str;
                        }
                    }
                }
            }
            return eenheid;
        }
        /// <summary>
        /// Falls back in three steps. An exact ParameterNaam match in BCBEigenschappen returns that
        /// property's Waarde as EPBCBEigenschap. Text with a colon, such as "A:B", returns
        /// unchanged as EPFamilyType. Anything else goes to ProcessFormula with outvalue preset to
        /// the trimmed text.
        /// </summary>
        private EParameterValues ParseParameterValue(string value, out object outvalue, out EigenschapDh eigenschap)
        {
            EParameterValues retval = EParameterValues.EPBCBEigenschap;
            value = value.Trim();
            outvalue = value;
            // This lookup matches on ParameterNaam, while ProcessFormula matches on Naam. If
            // BCBEigenschappen is not loaded, the call throws and GetParameterValue turns that
            // into EPNone.
            eigenschap = BCBEigenschappen.Eigenschappen.Find(x => x.ParameterNaam == value);
            if (eigenschap != null)
            {
                outvalue = eigenschap.Waarde;
            }
            else if (!string.IsNullOrEmpty(value) && value.Contains(":"))
            {
                retval = EParameterValues.EPFamilyType;
                outvalue = value;
            }
            else
            {
                retval = ProcessFormula(value, ref outvalue, ref eigenschap);
            }
            return retval;
        }
        /// <summary>
        /// The checks run in a fixed order: logical word, number, "i"-prefixed integer, then
        /// bracketed unit. Only the first that applies sets the type. When none applies the result
        /// is EPNone with outvalue set to the trimmed input.
        /// </summary>
        private EParameterValues HandleSpecialCases(string value, out object outvalue, out EigenschapDh eigenschap)
        {
            EParameterValues retval = EParameterValues.EPNone;
            eigenschap = null;
            value = value.Trim();
            outvalue = value; // dit helpt wel maar is eigenlijk lui

            // Commas become dots before parsing with the invariant culture, so "2.5" and "2,5" give
            // the same number under any culture.
            string sLanguageAgnosticValue = value.Replace(",", ".");
            string sLowerValue = value.ToLower();

            if (EigenschapDh.WaardeIsLogisch(sLowerValue))
            {
                retval = EParameterValues.EPLogisch;
                outvalue = EigenschapDh.GeefLogischeWaarde(sLowerValue);
            }
            else if (double.TryParse(sLanguageAgnosticValue, NumberStyles.Any, System.Globalization.CultureInfo.InvariantCulture, out double d))
            {
                retval = EParameterValues.EPNumeriek;
                outvalue = d;
            }
            else if (!string.IsNullOrEmpty(sLowerValue) && sLowerValue.Length > 1 && sLowerValue.StartsWith("i"))
            {
                // The prefix test uses the lowercase copy but the digits come from the original
                // text, so both "i12" and "I12" give 12. "ia" fails the parse and stays EPNone.
                if (int.TryParse(value.Remove(0, 1), out int i))
                {
                    retval = EParameterValues.EPInteger;
                    outvalue = i;
                }
            }
            else if (sLowerValue.Contains("(") && sLowerValue.Contains(")"))
            {
                // The lowercase text is passed on, so a unit written as "(MM)" reaches
                // GeefEenheidInValue as "(mm)".
                string eenheid = GeefEenheidInValue(sLowerValue, out eigenschap, out string waardetype);
                if (eigenschap != null && !string.IsNullOrEmpty(eenheid) && (!string.IsNullOrEmpty(waardetype)))
                {
                    outvalue = eigenschap.Waarde;
                    retval = EParameterValues.EPNumeriek;
                }
            }

            return retval;
        }
        /// <summary>
        /// GetValueFromFormula splits the input into a parameter part and a formula part and may
        /// return a property. Text containing "=" with both parts present becomes a boolean
        /// comparison. Without "=", the parameter part is looked up as a BCB property by Naam. When
        /// GetValueFromFormula returns false, EPNone is returned and outValue is left as given.
        /// </summary>
        private EParameterValues ProcessFormula(string input, ref object outValue, ref EigenschapDh eigenschap)
        {
            EParameterValues retval = EParameterValues.EPNone;
            string ifstatement = string.Empty;
            string sValueFormule = input.Trim();
            string parameterinformule = string.Empty;

            bool bIfOnly = true;
            string formula;
            if (GetValueFromFormula(ifstatement, sValueFormule, out parameterinformule, out formula, out
                eigenschap, "", bIfOnly))
            {
                string ParameterEigenschap;
                if (eigenschap != null)
                {
                    ParameterEigenschap = eigenschap.Waarde.ToString();
                }
                else
                {
                    ParameterEigenschap = formula;
                }
                if (string.IsNullOrEmpty(ifstatement))
                {
                    if (sValueFormule.Contains("=") && !string.IsNullOrEmpty(parameterinformule) &&
                        !string.IsNullOrEmpty(formula))
                    {
                        if (eigenschap != null)
                        {
                            // A logical property short-circuits the comparison: its own Waarde is
                            // returned as EPLogisch without evaluating either side.
                            if (eigenschap.WaardeType == "Logisch" || EigenschapDh.WaardeIsLogisch(ParameterEigenschap))
                            {
                                outValue = eigenschap.Waarde;
                                retval = EParameterValues.EPLogisch;
                                return retval;
                            }
                        }

                        object parameterobjectwaarde;
                        EigenschapDh ParameterBCBEigenschap;
                        // Both sides are resolved through GetParameterValue, which can come back
                        // here for nested formulas. retval is overwritten by the second call.
                        retval = GetParameterValue(parameterinformule, out parameterobjectwaarde, out ParameterBCBEigenschap);

                        object compareVariableobjectwaarde;
                        EigenschapDh CompareVariableBcbEigenschap;
                        retval = GetParameterValue(formula, out compareVariableobjectwaarde, out
                            CompareVariableBcbEigenschap);

                        if ((parameterobjectwaarde != null) && (compareVariableobjectwaarde != null))
                        {
                            // The sides are compared by their string forms. For example, a left
                            // side resolving to the int 900 and a right side resolving to the
                            // double 900 both print as "900", so the result is true.
                            outValue = (parameterobjectwaarde.ToString() == compareVariableobjectwaarde.ToString());
                            eigenschap = new EigenschapDh("internal_logisch", "Logisch", outValue, "");
                            retval = EParameterValues.EPLogisch;
                        }
                        else
                        {
                            // If either side resolved to null, the raw texts of the two parts are
                            // compared instead, unless the second lookup already reported
                            // EPLogisch.
                            if (retval != EParameterValues.EPLogisch)
                            {
                                outValue = (parameterinformule == formula);
                                eigenschap = new EigenschapDh("internal_logisch", "Logisch", outValue, "");
                                retval = EParameterValues.EPLogisch;
                            }
                        }
                    }
                    else
                    {
                        // Without a comparison, the parameter part is matched by Naam in
                        // BCBEigenschappen. That match only fills in the property when
                        // GetValueFromFormula returned none.
                        EigenschapDh eBCBhulpEigenschap = null;
                        if (!string.IsNullOrEmpty(parameterinformule))
                        {
                            eBCBhulpEigenschap = BCBEigenschappen.Eigenschappen.Where(cata => cata.Naam == parameterinformule).FirstOrDefault();
                            if (eigenschap == null)
                            {
                                eigenschap = eBCBhulpEigenschap;
                            }
                        }
                        
                        EigenschapDh BCBeTemp = null;
                        if (eigenschap != null)
                        {
                            string eigenschapnaam = eigenschap.Naam;
                            // The result is EPBCBEigenschap when the property's Naam exists in
                            // BCBEigenschappen and EPAlgemeen when it does not. With no property
                            // at all, retval stays EPNone.
                            BCBeTemp = BCBEigenschappen.Eigenschappen.Where(cata => cata.Naam == eigenschapnaam).FirstOrDefault();
                            if (BCBeTemp != null)
                            {
                                retval = EParameterValues.EPBCBEigenschap;
                                eBCBhulpEigenschap = BCBeTemp;
                            }
                            else
                            {
                                retval = EParameterValues.EPAlgemeen;
                            }
                        }
                    }
                }
                else
                {
                    retval = GetParameterValue(ParameterEigenschap, out outValue, out eigenschap);
                }
            }
            return retval;
        }
        /// <summary>
        /// Evaluates a three-part if expression split by GetIfFormulaParts. Each part is resolved
        /// through GetParameterValueEx, with no unit conversion for the condition. If the parts
        /// can't be split, or the condition resolves to a type other than EPLogisch or EPNone, the
        /// result is an empty string.
        /// </summary>
        private string ProcessIfStatement(string ifstatement)
        {
            string Value = string.Empty;
            ifstatement = ifstatement.Trim();
            if (GetIfFormulaParts(ifstatement, out string firstValue, out string secondValue, out string thirdValue))
            {
                object bcbEigenschapValue;
                object secondParameterEigenschapValue;
                object thirdParameterEigenschapValue;
                EigenschapDh bcbEigenschap = null;
                EigenschapDh secondParameterEigenschap = null;
                EigenschapDh thirdParameterEigenschapValueEigenschap = null;
                EParameterValues bcbEigenschapType = GetParameterValueEx(firstValue, out bcbEigenschapValue, out bcbEigenschap, false);
                GetParameterValueEx(secondValue, out secondParameterEigenschapValue, out secondParameterEigenschap);
                GetParameterValueEx(thirdValue, out thirdParameterEigenschapValue, out thirdParameterEigenschapValueEigenschap);
                if (bcbEigenschapType == EParameterValues.EPLogisch)
                {
                    Type valuetype = thirdParameterEigenschapValue.GetType();
                    Type ifvaluetype = bcbEigenschapValue.GetType();
                    // A condition that is not yet a bool is converted with GeefLogischeWaarde. If
                    // it is still not a bool, the third part is used.
                    if (ifvaluetype != typeof(bool))
                    {
                        bcbEigenschapValue = EigenschapDh.GeefLogischeWaarde(bcbEigenschapValue.ToString());
                        ifvaluetype = bcbEigenschapValue.GetType();
                    }
                    if (ifvaluetype == typeof(bool))
                    {
                        if((bool)bcbEigenschapValue)
                        {
                            Value = secondParameterEigenschapValue.ToString();
                            // valuetype starts as the type of the third part and only switches to
                            // the second part's type on the true branch, so the decimal fix below
                            // follows whichever value was chosen.
                            valuetype = secondParameterEigenschapValue.GetType();
                        }
                        else
                        {
                            Value = thirdParameterEigenschapValue.ToString();
                        }
                    }
                    else
                    {
                        Value = thirdParameterEigenschapValue.ToString();
                    }
                    if (valuetype == typeof(System.Double))
                    {
                        // A double prints with the current culture's separator. Under a comma
                        // culture 2.5 prints as "2,5", and this turns it into "2.5" so the text
                        // parses again later.
                        Value = Value.Replace(",", ".");
                    }
                }
                else if (bcbEigenschapType == EParameterValues.EPNone)
                {
                    // An unresolved condition falls back to the third part, or to an empty string
                    // when that part is null.
                    if (thirdParameterEigenschapValue != null)
                    {
                        Value = thirdParameterEigenschapValue.ToString();
                    }
                }


            }
            return Value;
        }
        /// <summary>
        /// Registers the property a Revit family parameter refers to. Empty names and null
        /// properties are ignored, and for a name seen before the first registration is kept.
        /// </summary>
        private void AddRevitFamilyParameterVerwijzing(string parameter, EigenschapDh eigenschap)
        {
            if (!string.IsNullOrEmpty(parameter) && eigenschap != null)
            {
                // Reading the property getter creates the dictionary if it is missing, so the
                // ContainsKey check below always has a dictionary to work on.
                if (RevitFamilyParameterVerwijzingen == null)
                {
                    mRevitFamilyParameterVerwijzingen = new Dictionary<string, EigenschapDh>();
                }
                if (mRevitFamilyParameterVerwijzingen != null && !mRevitFamilyParameterVerwijzingen.ContainsKey(parameter))
                {
                    mRevitFamilyParameterVerwijzingen.Add(parameter, eigenschap);
                }
            }
        }
        #endregion Private helper methodes

        #region Properties

        /// <summary>
        /// The getter returns the trimmed value, or null when it is empty.
        /// </summary>
        public string RevitFamilyTypeNameOpbouw
        {
            get
            {
                if (!string.IsNullOrEmpty(m_RevitFamilyTypeNameOpbouw))
                {
                    return m_RevitFamilyTypeNameOpbouw.Trim();
                }
                return null;
            }
            set
            {
                if (!string.IsNullOrEmpty(value))
                {
                    // A non-empty build-up replaces the plain type name, so RevitFamilyTypeName is
                    // cleared. A null or empty value leaves it as it was.
                    RevitFamilyTypeName = string.Empty;
                }
                // The log source is only set when none is present yet, so a source chosen by the
                // caller is kept.
                if (string.IsNullOrEmpty(ConversieLogBronVariabele))
                {
                    ConversieLogBronVariabele = EigRevitTypeNameOpbouw;
                }
                WriteConversieLog("RevitFamilyTypeNameOpbouw", m_RevitFamilyTypeNameOpbouw, value);
                m_RevitFamilyTypeNameOpbouw = value;
                // Every assignment, even of null, starts a new empty list of build-up properties.
                mRevitFamilyTypeNameOpbouwEigenschappen = new List<EigenschapDh>();

            }
        }

        /// <summary>
        /// Created on first read, so assigning null only lasts until the next get, which returns a
        /// new empty list.
        /// </summary>
        public List<string> MaakTypeParameter
        {
            get 
            {
                if (m_MaakTypeParameter == null)
                {
                    m_MaakTypeParameter = new List<string>();
                }
                return m_MaakTypeParameter;
            }
            set { m_MaakTypeParameter = value; }
        }

        /// <summary>
        /// Follows the same lazy pattern as MaakTypeParameter.
        /// </summary>
        public List<string> MaakInstanceParameter
        {
            get
            {
                if (m_MaakInstanceParameter == null)
                {
                    m_MaakInstanceParameter = new List<string>();
                }
                return m_MaakInstanceParameter;
            }
            set { m_MaakInstanceParameter = value; }
        }

        /// <summary>
        /// Has no lazy creation: it stays null until RevitFamilyTypeNameOpbouw is assigned or this
        /// setter is used.
        /// </summary>
        public List<EigenschapDh> RevitFamilyTypeNameOpbouwEigenschappen
        {
            get
            {
                return mRevitFamilyTypeNameOpbouwEigenschappen;
            }
            set
            {
                mRevitFamilyTypeNameOpbouwEigenschappen = value;
            }
        }
        public Dictionary<string, EigenschapDh> RevitFamilyParameterVerwijzingen
        {
            get
            {
                if (mRevitFamilyParameterVerwijzingen == null)
                {
                    mRevitFamilyParameterVerwijzingen = new Dictionary<string, EigenschapDh>();
                }
                return mRevitFamilyParameterVerwijzingen;
            }
            set
            {
                mRevitFamilyParameterVerwijzingen = value;
            }
        }

        /// <summary>
        /// Static cache. The first read after BCBEigenschappen is loaded finds the first property
        /// whose lowercased Naam contains "kenmerkende grondstof". While nothing is loaded or
        /// nothing matches, it stays null and the search runs again on the next read.
        /// </summary>
        public static EigenschapDh KenmerkendeGrondstof
        {
            get
            {
                // de BCB eigenschappen worden niet altijd geladen
                // als geladen opzoek naar de kenmerkende grondstof
                if (m_KenmerkendeGrondstof == null)
                {
                    if (BCBEigenschappen != null && BCBEigenschappen.Eigenschappen != null)
                    {
                        EigenschapDh eTemp = BCBEigenschappen.Eigenschappen.Where(eig => eig.Naam.ToLower().Contains("kenmerkende grondstof")).FirstOrDefault();
                        if (eTemp != null)
                        {
                            m_KenmerkendeGrondstof = eTemp;
                        }
                    }
                }
                return m_KenmerkendeGrondstof;
            }
            private set
            {
                m_KenmerkendeGrondstof = value;
            }
        }

        public static string KenmerkendeGrondstofNaam
        {
            get 
            {
                if (KenmerkendeGrondstof != null)
                {
                    // Gives the string form of that property's Waarde, or an empty string when
                    // there is no such property.
                    return KenmerkendeGrondstof.Waarde.ToString();
                }
                return string.Empty;
            }
        }

        public string BcbRevitTemplateOverride
        {
            get
            {
                return mBCBTemplateOverride;
            }
            set
            {
                mBCBTemplateOverride = value;
            }
        }

        public DhGeGeometrie BcbGeometrie { get => mBcbGeometrie; set => mBcbGeometrie = value; }
        public double BcbSchilDikte { get => mBcbSchilDikte; set => mBcbSchilDikte = value; }
        public double BcbDikte { get => mBcbDikte; set => mBcbDikte = value; }
        public double BcbBreedte { get => mBcbBreedte; set => mBcbBreedte = value; }
        public double BcbHoogte { get => mBcbHoogte; set => mBcbHoogte = value; }
        public bool IsHeadlessVerzoek { get => mIsHeadlessVerzoek; set => mIsHeadlessVerzoek = value; }


        #endregion properties

        #region BCB Eigenschappen       
       
        public static EigenschapVanDh BCBEigenschappen
        {
            get
            {
                return m_BCBEigenschappen;
            }
            set
            {
                // The cache is cleared before the new set is stored, so the next read of
                // KenmerkendeGrondstof searches the new properties.
                KenmerkendeGrondstof = null;
                m_BCBEigenschappen = value;
            }
        }
        #endregion BCB Eigenschappen

        #region Templates en familynamen

        /// <summary>
        /// The ref parameter gets ".rft" appended unless it already contains that text in any case,
        /// so "BCB Electra" becomes "BCB Electra.rft" for the caller too. The file is looked for
        /// under the DigiHuis path, then Revit, the running Revit version number, and Family
        /// Templates.
        /// </summary>
        private bool familyTemplateBestaat(ref string templatePad)
        {
            if (!templatePad.ToLower().Contains(".rft"))
            {
                templatePad = templatePad + ".rft";
            }
            string sTemplateMap = LorsaLin.DhConfiguratie.GeefDigiHuisPad() + "\\Revit\\" + ProjectDocument.Application.VersionNumber + "\\Family Templates\\";
            return File.Exists(Path.Combine(sTemplateMap, templatePad));
        }

        /// <summary>
        /// Returns the template to load for a BCB class name and a requested template. RVTBEAM
        /// keeps the requested name, an existing annotation template for RVTSYMBOL is returned at
        /// once, and the wall-linked Electra case asks the user and returns. Every other case falls
        /// through to the override check at the end, and the ref hosting argument is only changed
        /// in the Electra case.
        /// </summary>
        public string aboutToLoadMainTemplate(string templateNaam, string BcbClasseNaam, ref DhRvTemplateFunctionData.HostedPlaatsingsWijze hostingwijze)
        {
            string sTemplate = templateNaam;
            if (BcbClasseNaam == "RVTDOOR" || BcbClasseNaam == "Curtain Systems")
            {
                if (sTemplate == "BCB Deur.rft")
                {
                    sTemplate = "BCB Deur 3D.rft";
                }
                if (sTemplate == "BCB Lift.rft")
                {
                    sTemplate = "BCB Lift 3D.rft";
                }
            }
            else if (BcbClasseNaam == "RVTSYMBOL")
            {
                sTemplate = "BCB Algemene Annotatie-schaalbaar.rft";
                // The checked name is then tested with File.Exists. If that fails, the detail
                // component template is used, and when it differs from the requested one, the
                // family name is marked for regeneration and the category becomes "Detail Items".
                sTemplate = SjabloonNaamGecontroleerd(ProjectDocument, sTemplate);
                if (string.IsNullOrEmpty(sTemplate) || !File.Exists(sTemplate))
                {
                    sTemplate = "BCB Detail Component.rft";
                    if (!templateNaam.Equals(sTemplate, StringComparison.CurrentCultureIgnoreCase))
                    {
                        GenereerFamilyNaamOpnieuw = true;
                        Bericht.RevitCategory = "Detail Items";
                    }
                }
                else
                {
                    // BcbRevitTemplateOverride is cleared before the annotation template is
                    // returned.
                    BcbRevitTemplateOverride = string.Empty;
                    return sTemplate;
                }
            }
            else if (BcbClasseNaam == "RVTBEAM")
            {
                return templateNaam;
            }
            else if (BcbClasseNaam == "RVTSWEEP")
            {
                sTemplate = templateNaam;
                // Linear templates are kept as requested; any other template for a sweep becomes
                // the HoekVerdraaiing variant.
                if (!templateNaam.Contains("BCB Algemeen Model Lijnvormig"))
                {
                    sTemplate = "BCB Algemeen Model Lijnvormig HoekVerdraaiing.rft";
                }
            }
            else if (BcbClasseNaam == "Casework" || BcbClasseNaam == "Windows")
            {
                sTemplate = "BCB Algemeen Model.rft";
            }
            else if (BcbClasseNaam == "Pipe Accessories")
            {
                sTemplate = "BCB Mechanisch Onderdeel.rft";
            }
            else if (BcbClasseNaam == "Furniture" && templateNaam == "BCB Algemene Annotatie.rft")
            {
                sTemplate = "BCB Meubilair.rft";
            }
            else if (BcbClasseNaam == "Railings" && templateNaam == "BCB Beplanting.rft")
            {
                sTemplate = "BCB Algemeen Model.rft";
            }
            else if (templateNaam == "BCB Electra Wand gekoppeld.rft")
            {
                // The dialog starts on wall hosting (1). It starts on 0 with the free-standing
                // template only when that template file exists and the message's Soort contains
                // "lichtaansluitpunt".
                Converteer.frmPlaatsOpties plaatsOpties = new Converteer.frmPlaatsOpties();
                plaatsOpties.HostingGedrag = 1;
                string sElectraTemplate = "BCB Electra.rft";
                if (familyTemplateBestaat(ref sElectraTemplate) && Bericht != null && Bericht.Soort.Contains("lichtaansluitpunt"))
                {
                    sTemplate = sElectraTemplate;
                    plaatsOpties.HostingGedrag = 0;
                }
                System.Windows.Forms.DialogResult dialoogResultaat = plaatsOpties.ShowDialog();
                if (dialoogResultaat != System.Windows.Forms.DialogResult.OK)
                {
                    // Cancelling the dialog returns an empty string, and no hosting is written
                    // back.
                    return string.Empty;
                }
                // The user's choice, not the preset, decides the template and hosting. Both are
                // stored on FamilynameOpbouw and the ref argument, then the family name is
                // rebuilt. sElectraTemplate already ends in ".rft" from the check above.
                if (plaatsOpties.HostingGedrag == 0)
                {
                    sTemplate = sElectraTemplate;
                    FamilynameOpbouw.HostedWijze = DhRvTemplateFunctionData.HostedPlaatsingsWijze.NietGehost;
                }
                else
                {
                    sTemplate = "BCB Electra Wand gekoppeld.rft";
                    FamilynameOpbouw.HostedWijze = DhRvTemplateFunctionData.HostedPlaatsingsWijze.WandGehost;
                }
                hostingwijze = FamilynameOpbouw.HostedWijze;
                FamilynameOpbouw.HerbouwFamilyName(false, true);
                return sTemplate;
            }

            // An override is never applied to linear templates. When its file is missing, a
            // notification is shown and the template chosen above is kept.
            if (!string.IsNullOrEmpty(BcbRevitTemplateOverride))
            {
                string sOverrideTemplate = BcbRevitTemplateOverride;
                if (!templateNaam.Contains("BCB Algemeen Model Lijnvormig"))
                {
                    if (!familyTemplateBestaat(ref sOverrideTemplate))
                    {
                        GeefTemplateOverrideNietGevondenMelding(sOverrideTemplate, sTemplate);
                    }
                    else
                    {
                        sTemplate = sOverrideTemplate;
                    }
                }
            }
            return sTemplate;
        }

        public string geefFileName()
        {
            return m_FileName;
        }

        public bool buitenkozijnenAlsAlgemeenTemplate()
        {
            // Always returns false.
            return false;
        }

        public bool IsForceerActie()
        {
            return Forceer;
        }

        /// <summary>
        /// Works out hosting, description, brand, type name, rfa file and category, then asks
        /// GeefUniekeFamilyNaam for a unique family name. The possibly changed type name goes back
        /// through the ref argument. m_Bericht must be set, because its fields are read without a
        /// null check.
        /// </summary>
        public string genereerUniekeFamilyNaam(ref string familytypenaam)
        {
            DhRvTemplateFunctionData.HostedPlaatsingsWijze hostedWijze = SjabloonEnFunctieData.HostedPlaatsing;
            string sCategorie = string.Empty;
            if (Bericht != null && !string.IsNullOrEmpty(Bericht.RevitCategory))
            {
                sCategorie = Bericht.RevitCategory.ToUpper();
            }
            // Work-plane hosting is only considered when the family is not rfa-based, is not a
            // wall, floor, roof or ceiling, and is not hosted yet. The IFC class, keynote and
            // Soort are each checked, and the result is stored back in SjabloonEnFunctieData.
            if (!GebruikRfaBasis && sCategorie != "WALLS" && sCategorie != "FLOORS" && sCategorie != "ROOFS" && sCategorie != "CEILINGS" &&
                m_Bericht != null && hostedWijze == DhRvTemplateFunctionData.HostedPlaatsingsWijze.NietGehost)
            {
                if (IsWorkPlaneBased(m_Bericht.IFCKlasse) || IsWorkPlaneBased(m_Bericht.KeyNote) || IsWorkPlaneBased(m_Bericht.Soort))
                {
                    hostedWijze = DhRvTemplateFunctionData.HostedPlaatsingsWijze.WerkvlakGebaseerd;
                    SjabloonEnFunctieData.HostedPlaatsing = hostedWijze;
                }
            }
            // A linear SOLRADEX placement overrides whatever hosting was chosen above.
            if (IsSOLRADEXLijnvormigePlaatsing())
            {
                hostedWijze = DhRvTemplateFunctionData.HostedPlaatsingsWijze.Lijnvormig;
                SjabloonEnFunctieData.HostedPlaatsing = hostedWijze;
            }

            string sSnedeToevoeging = string.Empty;
            // The message's description and brand are used unless FamilyOmschrijvingMerkType holds
            // non-empty values, which take priority.
            string sOmschrijving = m_Bericht.Omschrijving;
            if (!string.IsNullOrEmpty(FamilyOmschrijvingMerkType.Omschrijving))
            {
                sOmschrijving = FamilyOmschrijvingMerkType.Omschrijving;
            }
            string sMerk = m_Bericht.Merk;
            if (!string.IsNullOrEmpty(FamilyOmschrijvingMerkType.Merk))
            {
                sMerk = FamilyOmschrijvingMerkType.Merk;
            }

            // A RevitFamilyTypeName that differs from the given name wins. Otherwise a stored Type
            // is used, but only when no build-up name is set. A chosen name is then saved as the
            // Type if none was stored.
            string sTypeNaam = familytypenaam;
            if (!string.IsNullOrEmpty(RevitFamilyTypeName) && RevitFamilyTypeName != familytypenaam)
            {
                sTypeNaam = RevitFamilyTypeName;
            }
            else if (!string.IsNullOrEmpty(FamilyOmschrijvingMerkType.Type) && string.IsNullOrEmpty(RevitFamilyTypeNameOpbouw))
            {
                sTypeNaam = FamilyOmschrijvingMerkType.Type;
            }
            if (string.IsNullOrEmpty(FamilyOmschrijvingMerkType.Type) && !string.IsNullOrEmpty(sTypeNaam))
            {
                FamilyOmschrijvingMerkType.Type = sTypeNaam;
                if (!sTypeNaam.Equals(FamilyOmschrijvingMerkType.Type))
                {
                    sTypeNaam = FamilyOmschrijvingMerkType.Type;
                }
            }
            // Once a Type is known, a kozijn module kozijn uses that Type as its description, and
            // any other family uses the stored Omschrijving.
            if (!string.IsNullOrEmpty(FamilyOmschrijvingMerkType.Type))
            {
                if (IsKozijnModuleKozijn)
                {
                    sOmschrijving = FamilyOmschrijvingMerkType.Type;
                }
                else
                {
                    sOmschrijving = FamilyOmschrijvingMerkType.Omschrijving;
                }
            }

            // For detail placements outside Generic Annotations, the section name and scale name
            // are appended to the description, with ":" replaced by "op", so a scale named "1:50"
            // adds "1op50".
            if (m_Bericht != null && m_Bericht.ModelIndex >= 0 &&
                m_Bericht.PlaatsingsActie == DhBerichtPlaatsingNaarRevit.eRevitPlaatsingsActie.Detail &&
                !m_Bericht.RevitCategory.Equals("Generic Annotations", StringComparison.CurrentCultureIgnoreCase))
            {
                sSnedeToevoeging = m_Bericht.Inhoud.Container.Snedes[m_Bericht.ModelIndex].SnedeNaam + " " + DhGeSchaalSet.GeefSchaalNaam(m_Bericht.Schaal).Replace(":", "op");
                sOmschrijving = sOmschrijving + " " + sSnedeToevoeging;
            }
            // An rfa-based family takes its description from the rfa file name without extension.
            // A different RevitFamilyOmschrijving then overrides it when using storage or an rfa
            // basis.
            if (!string.IsNullOrEmpty(RevitRfaName) && GebruikRfaBasis)
            {
                sOmschrijving = Path.GetFileNameWithoutExtension(RevitRfaName);
            }
            if (GebruikBCBRfaUitStorage || GebruikRfaBasis)
            {
                if (!string.IsNullOrEmpty(RevitFamilyOmschrijving) && RevitFamilyOmschrijving != sOmschrijving)
                {
                    sOmschrijving = RevitFamilyOmschrijving;
                }
            }

            // The category is recomputed from the rfa data or the message, replacing the value
            // used for the hosting check above.
            if (GebruikRfaBasis && CurrentRfaData != null)
            {
                sCategorie = CurrentRfaData.CategoryRfa.ToUpper();
            }
            else
            {
                sCategorie = Bericht.RevitCategory.ToUpper();
            }
            bool bVrijTekenen = Bericht.IsVrijTekenen;

            string sRfaBestand = m_Bericht.RfaBestandsnaam;
            string sRevitRfaNaam = RevitRfaName;
            // Both names are given an .rfa extension before comparing. If they differ and the
            // message had a file, RevitRfaName is placed in that file's folder, so "dir\a.rfa"
            // with RevitRfaName "b" gives "dir\b.rfa".
            if (!string.IsNullOrEmpty(sRevitRfaNaam))
            {
                sRevitRfaNaam = Path.ChangeExtension(sRevitRfaNaam, "rfa");
                if (!string.IsNullOrEmpty(sRfaBestand))
                {
                    sRfaBestand = Path.GetFileNameWithoutExtension(sRfaBestand) + ".rfa";
                }
                if (!string.Equals(sRfaBestand, sRevitRfaNaam, StringComparison.CurrentCultureIgnoreCase) && !string.IsNullOrEmpty(m_Bericht.RfaBestandsnaam))
                {
                    sRfaBestand = Path.Combine(Path.GetDirectoryName(m_Bericht.RfaBestandsnaam), sRevitRfaNaam);
                }
            }

            bool bSharedFamily = SharedFamily;
            string sFamilyNaam = GeefUniekeFamilyNaam(mProjectDocument, ref sOmschrijving, ref sTypeNaam, m_Bericht.WUIDAlsString, m_Bericht.PlaatsingsActie,
                NlSfbCode, sRfaBestand, GebruikBCBRfaUitStorage, GebruikRfaBasis, sSnedeToevoeging, sCategorie, SjabloonEnFunctieData.IsKozijnModuleKozijn,
                bSharedFamily, hostedWijze, sMerk, bVrijTekenen, CurrentRfaData, RevitFamilyTypeNameOpbouw);
            // A corrected NL-SfB code from the naming step is adopted, and the message's placement
            // layer is updated to match.
            if (NlSfbCode != CorrectieNlSfBCode)
            {
                NlSfbCode = CorrectieNlSfBCode;
                if (m_Bericht.PlaatsingsLaag != NlSfbCode)
                {
                    m_Bericht.PlaatsingsLaag = NlSfbCode;
                }
            }
            familytypenaam = sTypeNaam;
            return sFamilyNaam;
        }

        /// <summary>
        /// Builds a profile family name from a copy of the given build-up, so its description is
        /// left unchanged; its Analyseer and FamilyCategory ("_PR" plus the usage) are set before
        /// copying. A null build-up returns an empty string.
        /// </summary>
        public static string geefUniekeProfileFamilyNaam(Document doc, converteer.FamilyNameOpbouw famnameOpbouw, ref int VolgNr, string sProfileUsage = "")
        {
            string sFamilyNaam = string.Empty;
            if (famnameOpbouw != null)
            {
                // An unsaved project document shows a message and throws, and nothing is named.
                if (doc != null && !doc.IsFamilyDocument && string.IsNullOrWhiteSpace(doc.PathName))
                {
                    UIHelperFuncties.ProjectMoetEerstOpgeslagenWordenMelding();
                    throw new Exception("Project niet opgeslagen.");
                }

                famnameOpbouw.Analyseer = false;
                famnameOpbouw.FamilyCategory = "_PR" + sProfileUsage;
                string sOmschrijving = famnameOpbouw.Omschrijving;

                bool bMetVolgNummer = true;
                // A negative VolgNr means no number is added. Zero becomes 1 and is written back
                // to the caller, so "Profiel" with VolgNr 0 gives "Profiel 1" and VolgNr 1.
                if (VolgNr < 0)
                {
                    bMetVolgNummer = false;
                }
                if (VolgNr == 0)
                {
                    VolgNr = 1;
                }

                converteer.FamilyNameOpbouw profielNaamOpbouw = new converteer.FamilyNameOpbouw();
                profielNaamOpbouw.CopyFrom(famnameOpbouw);
                sOmschrijving = ZenneZo.Utils.VerwijderVerbodenKaraktersExtended(sOmschrijving, '_');
                // Forbidden characters become '_', and the description is cut to at most 246
                // characters before the space and number are added.
                string sIngekorteOmschrijving = sOmschrijving.Substring(0, sOmschrijving.Length > 246 ? 246 : sOmschrijving.Length);
                if (bMetVolgNummer)
                {
                    profielNaamOpbouw.Omschrijving = sIngekorteOmschrijving + " " + VolgNr.ToString();
                }
                else
                {
                    profielNaamOpbouw.Omschrijving = sIngekorteOmschrijving;
                }
                profielNaamOpbouw.HerbouwFamilyName(false, true);
                sFamilyNaam = profielNaamOpbouw.FamilyName;
            }
            return sFamilyNaam;
        }

        #endregion Templates en familynamen

    }
}
