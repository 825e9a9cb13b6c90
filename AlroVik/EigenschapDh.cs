/*
 * Holds one named property value together with its unit, value-type label and Revit parameter
 * settings, and turns these into Revit family or project parameters. The name properties pass
 * through GetParameterNaam, which strips a " (unit)" suffix and adds it back only when
 * EenheidInVeldnaam holds. WaardeType derives a label from the unit through ConvertWaardeType,
 * ParameterTypeId maps that label to a Revit spec, and RevitWaarde scales the stored value by unit
 * before handing it to the Utils conversions. The AddParameter overloads find or create the
 * parameter in a FamilyManager, or bind a definition in a project Document, and create nothing new
 * when AanmakenMag is false. ParameterGroep and ParameterGroepTypeId resolve their group from
 * SharedParameter once, on their first get.
 */
using LorsaLin;
using ZenneZo;
using Autodesk.Revit.DB;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace AlroVik
{
    public class EigenschapDh
    {
        #region Constanten
        /// <summary>
        /// Compared with the original parameter name so that an "m²/m" or "m2/m" unit counts as an
        /// area and a "/" in the unit does not make EenheidInVeldnaam true.
        /// </summary>
        public const string OppervlakPerStrekkendeMeter = "oppervlakte per m";
        /// <summary>
        /// Lowercase forms that WaardeIsLogisch and GeefLogischeWaarde match after trimming and
        /// lowering the input.
        /// </summary>
        public const string TrueValue = "true";
        public const string FalseValue = "false";
        #endregion

        #region Private variabelen
        /// <summary>
        /// Raw value as supplied; RevitWaarde derives the scaled Revit value from it on each read
        /// and never writes it back.
        /// </summary>
        private object m_Waarde;
        private bool m_Koppel;

        /// <summary>
        /// Display name; the Naam getter may return it with " (unit)" appended, and NaamEx strips
        /// that suffix again.
        /// </summary>
        private string m_Naam = string.Empty;
        /// <summary>
        /// First name given to the property; EenheidInVeldnaam, ConvertWaardeType and
        /// HasOppervlakPerMeter compare it with OppervlakPerStrekkendeMeter.
        /// </summary>
        private string m_OrgParameterNaam = string.Empty;
        private string m_ParameterNaam = string.Empty;
        private string m_KoppelParameterNaam = string.Empty;
        /// <summary>
        /// Its OwnerGroup name is the source for the lazy ParameterGroep and ParameterGroepTypeId
        /// lookups.
        /// </summary>
        private ExternalDefinition m_SharedParameter;

        private bool m_IsInstance;

        /// <summary>
        /// This flag and the next are only stored and returned by their properties in this class.
        /// </summary>
        private bool m_ForceerZetWaarde;
        private bool m_ForceerZetReadonly;

        /// <summary>
        /// INVALID makes ParameterBestaat and GetParameter look the parameter up by name only.
        /// </summary>
        private BuiltInParameter m_BuiltInParameter = BuiltInParameter.INVALID;
        private string m_ParameterOmschrijving = string.Empty;

        /// <summary>
        /// Unit text that drives the name suffix, the WaardeType label and the scaling in
        /// RevitWaarde; an empty unit switches all three off.
        /// </summary>
        private string m_Eenheid = string.Empty;
        /// <summary>
        /// Dutch type label such as "Lengte" or "Getal"; the WaardeType getter and the
        /// ParameterTypeId setter may overwrite it.
        /// </summary>
        private string m_WaardeType = string.Empty;
        private bool m_IsFormula = false;
        
        /// <summary>
        /// These three flags are only stored and copied here; RevitWaarde does not read them.
        /// </summary>
        private bool m_LengteEenheidmm = true;
        private bool m_OppervlakEenheidm = true;
        private bool m_InhoudEenheidm = true;
        
        /// <summary>
        /// True until the first ParameterGroep get; the copy constructor clears it so the copied
        /// group is not replaced by a fresh lookup.
        /// </summary>
        private bool readparametergroup = true;
        private BuiltInParameterGroup m_ParameterGroep = BuiltInParameterGroup.INVALID;
        /// <summary>
        /// Same one-shot flag for ParameterGroepTypeId; its setter also clears it when given a
        /// non-null value.
        /// </summary>
        private bool readparametergrouptypeid = true;
        private ForgeTypeId m_ParameterGroepTypeId = new ForgeTypeId();
        
        private bool m_ReadOnly = true;
        /// <summary>
        /// Text spec by default, and it stays so whenever m_WaardeType matches none of the labels
        /// the ParameterTypeId getter maps.
        /// </summary>
        private ForgeTypeId m_ParameterTypeId = SpecTypeId.String.Text;

        /// <summary>
        /// Gates parameter creation in every AddParameter overload and in AddKoppelParameter.
        /// </summary>
        private bool m_AanmakenMag = true;

        #endregion

        #region Constructors
        /// <summary>
        /// Sets the display, original and parameter names to the same value, so none of them starts
        /// with a unit suffix unless the caller passes one in the name.
        /// </summary>
        public EigenschapDh(string naam, string waardetype, object waarde, string geldigvoor, bool isinstantie, ParameterSoort parametersoort, bool altijdtonen, string eenheid = "", bool koppel = false)
        {
            m_Waarde = waarde;
            m_Naam = naam;
            m_OrgParameterNaam = naam;
            m_ParameterNaam = naam;
            m_Eenheid = eenheid;
            m_WaardeType = waardetype;
            GeldigVoor = geldigvoor;
            m_IsInstance = isinstantie;
            ParameterSoort = parametersoort;
            AltijdTonen = altijdtonen;
            Koppel = koppel;
        }

        /// <summary>
        /// Value-only form: the type label is "Onbekend", the parameter is a type parameter and the
        /// ParameterSoort is Onbepaald.
        /// </summary>
        public EigenschapDh(string naam, object waarde, string eenheid = "")
        {
            m_Waarde = waarde;
            m_Naam = naam;
            m_OrgParameterNaam = naam;
            m_ParameterNaam = naam;
            m_WaardeType = "Onbekend";
            m_Eenheid = eenheid;
            GeldigVoor = string.Empty;
            m_IsInstance = false;
            ParameterSoort = ParameterSoort.Onbepaald;
            AltijdTonen = false;
            Koppel = false;
        }

        /// <summary>
        /// Like the value-only form, but with a caller-supplied type label.
        /// </summary>
        public EigenschapDh(string naam, string waardetype, object waarde, string eenheid = "")
        {
            m_Waarde = waarde;
            m_Naam = naam;
            m_OrgParameterNaam = naam;
            m_ParameterNaam = naam;
            m_WaardeType = waardetype;
            m_Eenheid = eenheid;
            GeldigVoor = string.Empty;
            m_IsInstance = false;
            ParameterSoort = ParameterSoort.Onbepaald;
            AltijdTonen = false;
            Koppel = false;
        }

        /// <summary>
        /// Like the previous form, but with a caller-supplied ParameterSoort.
        /// </summary>
        public EigenschapDh(string naam, string waardetype, object waarde, ParameterSoort parametersoort, string eenheid = "")
        {
            m_Waarde = waarde;
            m_Naam = naam;
            m_OrgParameterNaam = naam;
            m_ParameterNaam = naam;
            m_WaardeType = waardetype;
            m_Eenheid = eenheid;
            GeldigVoor = string.Empty;
            m_IsInstance = false;
            ParameterSoort = parametersoort;
            AltijdTonen = false;
            Koppel = false;
        }

        /// <summary>
        /// Copies a property, taking the display name from NaamEx so any " (unit)" suffix is
        /// dropped. WaardeType is read through its getter, so the copied label is already converted
        /// by the source unit. ParameterGroep is read through the source getter, and the flag is
        /// then cleared so this copy keeps that value. m_ParameterTypeId is copied into the field
        /// directly, which keeps the ParameterTypeId setter from changing the copied label.
        /// ParameterGroepTypeId is not copied; this copy resolves its own from SharedParameter on
        /// first get.
        /// </summary>
        public EigenschapDh(EigenschapDh bron)
        {
            m_Waarde = bron.Waarde;
            m_Naam = bron.NaamEx;
            m_OrgParameterNaam = bron.m_OrgParameterNaam;
            WaardeType = bron.WaardeType;
            GeldigVoor = bron.GeldigVoor;
            ParameterSoort = bron.ParameterSoort;
            AltijdTonen = bron.AltijdTonen;
            Eenheid = bron.Eenheid;
            m_ParameterNaam = bron.ParameterNaam;
            KoppelParameterNaam = bron.KoppelParameterNaam;
            m_Koppel = bron.Koppel;
            
            ParameterOmschrijving = bron.ParameterOmschrijving;
            
            LengteEenheidmm = bron.LengteEenheidmm;
            OppervlakEenheidm = bron.OppervlakEenheidm;
            InhoudEenheidm = bron.InhoudEenheidm;
            
            ParameterGroep = bron.ParameterGroep;
            readparametergroup = false;
            
            IsInstance = bron.IsInstance;
            
            ReadOnly = bron.ReadOnly;
            AanmakenMag = bron.AanmakenMag;
            
            m_ParameterTypeId = bron.ParameterTypeId;
            SharedParameter = bron.SharedParameter;
        }
        #endregion

        /// <summary>
        /// Geeft aan of de pNaam op NLRS begint
        /// </summary>
        public static bool IsNLRS(string naam)
        {
            // Case-sensitive prefix test; a null name throws on StartsWith.
            if (naam.StartsWith("NLRS"))
                return true;
            return false;
        }

        /// <summary>
        /// Geeft aan of de eigenschap op NLRS begint
        /// </summary>
        public bool IsNLRS()
        {
            // Tests the name after GetParameterNaam, which only touches the end of the name, so
            // the prefix result matches that of the raw name.
            if (ParameterNaam.StartsWith("NLRS"))
                return true;
            return false;
        }

        /// <summary>
        /// Looks up by built-in parameter first when one is set, then falls back to ParameterNaam;
        /// a null manager gives false.
        /// </summary>
        public bool ParameterBestaat(FamilyManager famMgr)
        {
            FamilyParameter famParm = null;
            if (famMgr != null)
            {
                if (m_BuiltInParameter != BuiltInParameter.INVALID)
                {
                    famParm = famMgr.get_Parameter(m_BuiltInParameter);
                }
                if (famParm == null)
                {
                    famParm = famMgr.get_Parameter(ParameterNaam);
                }
            }
            return famParm != null;
        }

        /// <summary>
        /// Same two-step lookup as ParameterBestaat, but returns the parameter, or null when the
        /// manager is null or neither lookup finds one.
        /// </summary>
        public FamilyParameter GetParameter(FamilyManager famMgr)
        {
            FamilyParameter famParm = null;
            if (famMgr != null)
            {
                if (m_BuiltInParameter != BuiltInParameter.INVALID)
                {
                    famParm = famMgr.get_Parameter(m_BuiltInParameter);
                }
                if (famParm == null)
                {
                    famParm = famMgr.get_Parameter(ParameterNaam);
                }
            }
            return famParm;
        }

        /// <summary>
        /// Looks up by KoppelParameterNaam only; the built-in parameter plays no part here.
        /// </summary>
        public FamilyParameter GetKoppelParameter(FamilyManager famMgr)
        {
            FamilyParameter famParm = null;
            if (famMgr != null)
            {
                famParm = famMgr.get_Parameter(KoppelParameterNaam);
            }
            return famParm;
        }
        
        /// <summary>
        /// The argument shadows the SharedParameter property and is the definition used throughout.
        /// An existing parameter is returned first by direct name lookup, then by scanning all
        /// family parameters for a case-sensitive name match. Only when both miss and AanmakenMag
        /// is true is the definition added with ParameterGroep and IsInstance.
        /// </summary>
        public FamilyParameter AddParameter(FamilyManager famMgr, ExternalDefinition SharedParameter)
        {
            FamilyParameter famParm = null;

            if (famMgr != null)
            {
                FamilyParameter firstfamParm = famMgr.get_Parameter(SharedParameter.Name);
                if (firstfamParm != null)
                {
                    return firstfamParm;
                }

                foreach (FamilyParameter tmpFamParm in famMgr.Parameters)
                {
                    if (tmpFamParm.Definition.Name.Equals(SharedParameter.Name))
                    {
                        famParm = tmpFamParm;
                        break;
                    }
                }

                if (famParm != null)
                {
                    return famParm;
                }

                if (AanmakenMag)
                {
                    try
                    {
                        famParm = famMgr.AddParameter(SharedParameter, ParameterGroep, IsInstance);
                    }
                    catch (Exception ex)
                    {
                        // Any failure of AddParameter leaves only the message in a local, so the
                        // caller sees a null result.
                        string txt = ex.Message;
                        famParm = null;
                    }
                }
            }

            return famParm;
        }

        /// <summary>
        /// Creates a parameter by name without first checking whether it exists, using
        /// ParameterGroepTypeId and ParameterTypeId; exceptions from AddParameter are not caught
        /// here.
        /// </summary>
        public FamilyParameter AddParameter(FamilyManager famMgr)
        {
            FamilyParameter famParm = null;

            if (famMgr != null)
            {
                if (AanmakenMag)
                {
                    string parNaam = ParameterNaam;
                    // Each listed character becomes an underscore, so "Dikte [mm]" is created as
                    // "Dikte _mm_".
                    string invalidChars = "\\:{}[]|;<>'~";
                    for (int i = 0; i < invalidChars.Length; i++)
                    {
                        char invalidchar = invalidChars[i];
                        parNaam = parNaam.Replace(invalidchar, '_');
                    }
                    var pts = ParameterTypeId;
                    var pgt = ParameterGroepTypeId;

                    famParm = famMgr.AddParameter(parNaam, pgt, pts, IsInstance);
                }
            }

            return famParm;
        }

        /// <summary>
        /// Returns true when the definition ends up bound to the project, whether by this call or
        /// earlier. The definition is found in the given group by ParameterNaam, else through
        /// SharedParametersBeheer.GetSharedParam, else created in the group. An invalid document, a
        /// null document or AanmakenMag false gives false without any change.
        /// </summary>
        public bool AddParameter(Document ProjDocument, Binding binding, DefinitionGroup myGroup = null)
        {
            bool done = false;
            if (ProjDocument != null)
            {
                if (!ProjDocument.IsValidObject)
                    return false;
                if (AanmakenMag)
                {
                    Autodesk.Revit.DB.Definition myDefinition = default(Autodesk.Revit.DB.Definition);
                    if (myGroup != null)
                    {
                        myDefinition = myGroup.Definitions[this.ParameterNaam];
                    }
                    if (myDefinition == null)
                    {
                        // Names starting with "NLRS" are looked up in the NLRS file; all others
                        // use the project file.
                        SharedParameters.SharedParametersBeheer.SharedParamFileType sharedParamFile = SharedParameters.SharedParametersBeheer.SharedParamFileType.SPF_Project;
                        if (IsNLRS(ParameterNaam))
                        {
                            sharedParamFile = SharedParameters.SharedParametersBeheer.SharedParamFileType.SPF_NLRS;
                        }
                        myDefinition = SharedParameters.SharedParametersBeheer.GetSharedParam(ProjDocument, sharedParamFile, this.ParameterNaam, true);
                    }

                    if (myDefinition == null && myGroup != null)
                    {
                        // A new definition is made only when a group was given, and it uses Naam,
                        // which may carry a " (unit)" suffix, with a text spec regardless of
                        // WaardeType.
                        ExternalDefinitionCreationOptions eco = new ExternalDefinitionCreationOptions(Naam, SpecTypeId.String.Text);
                        eco.Description = Naam;
                        eco.UserModifiable = true;
                        myDefinition = myGroup.Definitions.Create(eco);
                    }

                    // Insert is tried first; when it returns false, the Contains check below still
                    // reports success for a definition that is already bound.
                    if (myDefinition != null && ProjDocument.ParameterBindings.Insert(myDefinition, binding))
                    {
                        done = true;
                    }
                    if (!done && myDefinition != null)
                    {
                        if (ProjDocument.ParameterBindings.Contains(myDefinition))
                        {
                            done = true;    //bind is al gelukt
                        }
                    }
                }
            }
            return done;
        }

        /// <summary>
        /// Same creation path as AddParameter by name, but for KoppelParameterNaam; an empty or
        /// null link name returns null without creating anything.
        /// </summary>
        public FamilyParameter AddKoppelParameter(FamilyManager famMgr)
        {
            FamilyParameter famParm = null;

            if (famMgr != null)
            {
                if (AanmakenMag)
                {
                    var kopelParNaam = KoppelParameterNaam;
                    if (String.IsNullOrEmpty(kopelParNaam))
                    {
                        return famParm;
                    }
                    string invalidChars = "\\:{}[]|;<>'~";
                    for (int i = 0; i < invalidChars.Length; i++)
                    {
                        char invalidchar = invalidChars[i];
                        kopelParNaam = kopelParNaam.Replace(invalidchar, '_');
                    }
                    famParm = famMgr.AddParameter(kopelParNaam, ParameterGroepTypeId, ParameterTypeId, IsInstance);
                }
            }

            return famParm;
        }


        /// <summary>
        /// Maps the stored label to a spec each time it is read. Labels it does not list, such as
        /// "Aantal" or "Onbekend", leave the last stored spec, which starts as text. It reads
        /// m_WaardeType directly, so a unit-based conversion only shows up here after the
        /// WaardeType getter has run.
        /// </summary>
        public ForgeTypeId ParameterTypeId
        {
            get
            {
                if (m_WaardeType == "Lengte")
                {
                    m_ParameterTypeId = SpecTypeId.Length;
                }
                else if (m_WaardeType == "Getal")
                {
                    m_ParameterTypeId = SpecTypeId.Number;
                }
                else if (m_WaardeType == "Oppervlakte")
                {
                    m_ParameterTypeId = SpecTypeId.Area;
                }
                else if (m_WaardeType == "Inhoud")
                {
                    m_ParameterTypeId = SpecTypeId.Volume;
                }
                else if (m_WaardeType == "Hoek")
                {
                    m_ParameterTypeId = SpecTypeId.Angle;
                }
                else if (m_WaardeType == "ElementId")
                {
                    m_ParameterTypeId = SpecTypeId.Int.Integer;
                }
                else if (m_WaardeType == "Logisch")
                {
                    m_ParameterTypeId = SpecTypeId.Boolean.YesNo;
                }
                return m_ParameterTypeId;
            }

            // Stores the spec and maps it back to a label, testing length, number, area, volume,
            // angle, element id and yes/no in that order; a spec matching none of them leaves the
            // label unchanged.
            set
            {
                m_ParameterTypeId = value;
                if (Utils.ParDefIsLength(m_ParameterTypeId))
                {
                    m_WaardeType = "Lengte";
                }
                else if (Utils.ParDefIsNumber(m_ParameterTypeId))
                {
                    m_WaardeType = "Getal";
                }
                else if (Utils.ParDefIsArea(m_ParameterTypeId))
                {
                    m_WaardeType = "Oppervlakte";
                }
                else if (Utils.ParDefIsVolume(m_ParameterTypeId))
                {
                    m_WaardeType = "Inhoud";
                }
                else if (Utils.ParDefIsAngle(m_ParameterTypeId))
                {
                    m_WaardeType = "Hoek";
                }
                else if (Utils.ParDefIsElementId(m_ParameterTypeId))
                {
                    m_WaardeType = "ElementId";
                }
                else if (Utils.ParDefIsYesNo(m_ParameterTypeId))
                { 
                    m_WaardeType = "Logisch";
                }
            }
        }

        public bool IsInstance
        {
            get
            {
                return m_IsInstance;
            }
            set
            {
                m_IsInstance = value;
            }
        }

        public bool AanmakenMag
        {
            get
            {
                return m_AanmakenMag;
            }
            set
            {
                m_AanmakenMag = value;
            }
        }
        public bool ReadOnly
        {
            get
            {
                return m_ReadOnly;
            }
            set
            {
                m_ReadOnly = value;
            }
        }

        public bool ForceerZetWaarde
        {
            get
            {
                return m_ForceerZetWaarde;
            }
            set
            {
                m_ForceerZetWaarde = value;
            }
        }

        public bool ForceerZetReadOnly
        {
            get
            {
                return m_ForceerZetReadonly;
            }
            set
            {
                m_ForceerZetReadonly = value;
            }
        }

        public bool IsFormula
        {
            get
            {
                return m_IsFormula;
            }
            set
            {
                m_IsFormula = value;
                // Setting true forces ReadOnly on; setting false leaves ReadOnly as it was.
                if (m_IsFormula)
                {
                    m_ReadOnly = true;
                }
            }
        }

        

        public bool LengteEenheidmm
        {
            get
            {
                return m_LengteEenheidmm;
            }
            set { m_LengteEenheidmm = value; }
        }

        public bool OppervlakEenheidm
        {
            get
            {
                return m_OppervlakEenheidm;
            }
            set { m_OppervlakEenheidm = value; }
        }

        public bool InhoudEenheidm
        {
            get
            {
                return m_InhoudEenheidm;
            }
            set { m_InhoudEenheidm = value; }
        }


        public object Waarde
        {
            get
            {
                return m_Waarde;
            }
            set
            {
                m_Waarde = value;
            }
        }

        /// <summary>
        /// Returns "ParameterNaam (unit)" only when the display name contains the raw parameter
        /// name, both the unit and that name are non-empty, and the unit is not part of the field
        /// name. For example, name "Dikte" with unit "mm" reads as "Dikte (mm)", while unit "x 10³"
        /// leaves it as "Dikte".
        /// </summary>
        public string Naam
        {
            get
            {
                if (m_Naam.Contains(m_ParameterNaam))
                {
                    if (!string.IsNullOrEmpty(m_Eenheid))
                    {
                        if (!string.IsNullOrEmpty(m_ParameterNaam))
                        {
                            if (!EenheidInVeldnaam)
                            {
                                return m_ParameterNaam + " (" + m_Eenheid + ")";
                            }
                        }
                    }
                }
                return m_Naam;
            }

            set
            {
                m_Naam = value;
            }
        }

        // De naam van de eigenschap alleen, dus zonder samenstelling met eenheid.
        public string NaamEx
        {
            get
            {
                var naam = m_Naam;
                int pos = naam.IndexOf(" (" + m_Eenheid + ")");
                if (pos < 0)
                {
                    pos = naam.IndexOf(" (" + VariantEenheidNaam() + ")");
                }
                if (pos > 0)
                {
                    naam = naam.Remove(pos);
                }
                return naam;
            }

            // Assigning NaamEx writes m_ParameterNaam, not the display name.
            set
            {
                m_ParameterNaam = value;
            }
        }

        public BuiltInParameter BuiltInParameter
        {
            get
            {
                return m_BuiltInParameter;
            }
            set
            {
                m_BuiltInParameter = value;
            }
        }

        public string OrgParameterNaamEx
        {
            get
            {
                // Unlike NaamEx, only the exact unit suffix is stripped here, not its ASCII
                // variant.
                var naam = m_OrgParameterNaam;
                int pos = naam.IndexOf(" (" + m_Eenheid + ")");
                if (pos > 0)
                {
                    naam = naam.Remove(pos);
                }
                
                return naam;
            }
            private set
            {
                m_OrgParameterNaam = value;
            }
        }

        public string OrgParameterNaam
        {
            get
            {
                 // Passes the stored original name through the same suffix handling as
                 // ParameterNaam.
                 return GetParameterNaam(m_OrgParameterNaam);
            }
            private set
            {
                m_OrgParameterNaam = value;
            }
        }

        public string ParameterNaam
        {
            get
            {
                return GetParameterNaam(m_ParameterNaam);
            }
            set
            {
                // The original name is filled from the first non-empty parameter name when it is
                // still empty.
                m_ParameterNaam = value;
                if (String.IsNullOrEmpty(OrgParameterNaam))
                {
                    OrgParameterNaam = m_ParameterNaam;
                }
            }
        }

        public string KoppelParameterNaam
        {
            get
            {
                return GetParameterNaam(m_KoppelParameterNaam);
            }
            set
            {
                m_KoppelParameterNaam = value;
            }
        }

        /// <summary>
        /// First strips a " (unit)" or ASCII-variant suffix found past position 0, then appends the
        /// exact unit suffix back only when the unit is part of the field name. For unit "x 10³",
        /// "Massa (x 103)" becomes "Massa" and then "Massa (x 10³)"; for unit "mm", "Dikte (mm)"
        /// becomes "Dikte". With an empty unit the name is returned unchanged.
        /// </summary>
        private string GetParameterNaam(string ParmNaam)
        {
            string parmNaam = ParmNaam;
            var eenheidIsLeeg = String.IsNullOrEmpty(m_Eenheid);
            var eenheidNaam = " (" + m_Eenheid + ")";
            if (!eenheidIsLeeg)
            {
                var variantEenheidNaam = " (" + VariantEenheidNaam() + ")";
                if (ParmNaam.Contains(eenheidNaam) || ParmNaam.Contains(variantEenheidNaam))
                {
                    int pos = ParmNaam.IndexOf(eenheidNaam);
                    if (pos < 0)
                    {
                        pos = ParmNaam.IndexOf(variantEenheidNaam);
                    }
                    if (pos > 0)
                    {
                        ParmNaam = ParmNaam.Remove(pos);
                    }
                }
            }

            if (!eenheidIsLeeg && EenheidInVeldnaam)
            {
                // An empty name stays empty instead of becoming just the suffix.
                parmNaam = string.Empty;
                if (!string.IsNullOrEmpty(ParmNaam))
                    parmNaam = ParmNaam + eenheidNaam;
            }
            else
            {
                parmNaam = ParmNaam;
            }
            return parmNaam;
        }

        /// <summary>
        /// Builds the ASCII spelling of the unit so names written either way can be matched: "m²"
        /// becomes "m2", "m³" becomes "m3", "10³" becomes "103" and "·" becomes a space, so "kg·m²"
        /// reads "kg m2". An empty unit and "jaar" are returned as they are.
        /// </summary>
        private string VariantEenheidNaam()
        {
            string eenheid = Eenheid;
            if (string.IsNullOrEmpty(eenheid))
            {
                return eenheid;
            }

            if (eenheid == "jaar")
            {
                return eenheid;
            }
            try
            {
                if (eenheid.IndexOf("m²") >= 0)
                {
                    eenheid = eenheid.Replace("m²", "m2");
                }
                if (eenheid.IndexOf("m³") >= 0)
                {
                    eenheid = eenheid.Replace("m³", "m3");
                }
                if (eenheid.IndexOf("10³") >= 0)
                {
                    eenheid = eenheid.Replace("10³", "103");
                }
                if (eenheid.IndexOf("·") >= 0)
                {
                    eenheid = eenheid.Replace("·", " ");
                }
            }
            catch (Exception ex)
            {
                // Any exception is dropped, and the unit as converted so far is returned.
                string err = ex.Message;
            }
            return eenheid;
        }

        public string ParameterOmschrijving
        {
            get
            {
                return m_ParameterOmschrijving;
            }
            set
            {
                m_ParameterOmschrijving = value;
            }
        }

        public BuiltInParameterGroup ParameterGroep
        {
            get
            {
                // The lookup runs on the first get only; the flag is cleared even without a shared
                // parameter, so one assigned later is not read. A value set before the first get
                // is replaced when SharedParameter is set.
                if (readparametergroup)
                {
                    if (m_SharedParameter != null)
                    {
                        m_ParameterGroep = SharedParameters.SharedParametersBeheer.GetParameterGroup(m_SharedParameter.OwnerGroup.Name);
                    }
                }
                readparametergroup = false;
                return m_ParameterGroep;
            }
            set
            {
                m_ParameterGroep = value;
            }
        }

        public ForgeTypeId ParameterGroepTypeId
        {
            get
            {
                // Resolved once from the shared parameter's group name, like ParameterGroep.
                if (readparametergrouptypeid)
                {
                    if (m_SharedParameter != null)
                    {
                        m_ParameterGroepTypeId = SharedParameters.SharedParametersBeheer.GetParameterGroupTypeId(m_SharedParameter.OwnerGroup.Name);
                    }
                }
                readparametergrouptypeid = false;
                return m_ParameterGroepTypeId;
            }
            set
            {
                m_ParameterGroepTypeId = value;
                if (m_ParameterGroepTypeId != null)
                {
                    readparametergrouptypeid = false;   // Anders wordt de property overschreven bij aanroep van de get
                }
            }
        }

        public ExternalDefinition SharedParameter
        {
            get
            {
                return m_SharedParameter;
            }
            set
            {
                m_SharedParameter = value;
            }
        }


        /// <summary>
        /// Kijkt of in de naam van de eigenschap de eenheid is verwerkt. Bijvoorbeeld als de eenheid x 10³ is.
        /// </summary>
        public bool EenheidInVeldnaam
        {
            get
            {

                // True for units containing "x10³", "x 10³" or "^", or "/" unless the raw original
                // name equals OppervlakPerStrekkendeMeter. So "kg/m" gives true, while "m²/m" on
                // an "oppervlakte per m" property gives false.
                return ((m_Eenheid.Contains("x10³")) || (m_Eenheid.Contains("x 10³")) || (m_Eenheid.Contains("^")) || ((m_Eenheid.Contains("/")) && (m_OrgParameterNaam != OppervlakPerStrekkendeMeter)));
            }
        }

        public string WaardeType
        {
            get
            {
                // With a unit set, every read recomputes the label and stores it, so a label set
                // earlier is overwritten: unit "mm" turns "Getal" into "Lengte". A unit that
                // matches none of the rules, such as "kg", keeps the stored label.
                if (!string.IsNullOrEmpty(m_Eenheid))
                {
                    string waarde = string.Empty;
                    if (m_Waarde != null)
                    {
                        waarde = m_Waarde.ToString();
                    }
                    m_WaardeType = ConvertWaardeType(m_WaardeType, m_Eenheid, waarde);
                }

                return m_WaardeType;
            }

            set
            {
                m_WaardeType = value;
            }
        }

        /// <summary>
        /// Both are only stored here.
        /// </summary>
        public string GeldigVoor { get; set; }
        public bool AltijdTonen { get; set; }

        public bool Koppel
        {
            get
            {
                return m_Koppel;
            }
            set
            {
                m_Koppel = value;
            }
        }
        public ParameterSoort ParameterSoort { get; set; }
        public string Eenheid
        {
            get
            {
                return m_Eenheid;
            }
            set
            {
                m_Eenheid = value;
            }
        }

        /// <summary>
        /// Converts by unit only when the label is "Getal" or empty and the unit is not part of the
        /// field name; an empty value is passed, so "Logisch" cannot come out of this call.
        /// </summary>
        public string WaardeTypeVlgsEenheid()
        {
            string waardetype = WaardeType;
            if (!string.IsNullOrEmpty(m_Eenheid))
            {
                if ((waardetype == "Getal") || (string.IsNullOrEmpty(waardetype)))
                {
                    if (!EenheidInVeldnaam)
                    {
                        waardetype = ConvertWaardeType(waardetype, m_Eenheid, "");
                    }
                }
            }
            return waardetype;
        }

        /// <summary>
        /// Rules in order: an area-per-metre unit on an "oppervlakte per m" property gives
        /// "Oppervlakte"; "grd" gives "Hoek"; "st" gives "Aantal". A unit with no "/" and not in
        /// the field name gives "Lengte" for exact mm, cm, dm or m, "Oppervlakte" for units
        /// containing m2 or m², and "Inhoud" for m3 or m³, or else keeps the label. Any other unit
        /// gives "Onbekend", or "Logisch" for a yes/no value.
        /// </summary>
        private string ConvertWaardeType(string waardetype, string eenheid, string waarde)
        {
            if ((eenheid.Contains("m2/m")) || (eenheid.Contains("m²/m")))
            {
                if ((!string.IsNullOrEmpty(m_OrgParameterNaam)) && (m_OrgParameterNaam == OppervlakPerStrekkendeMeter))
                {
                    waardetype = "Oppervlakte";
                    return waardetype;
                }
            }

            if (eenheid == "grd")
            {
                waardetype = "Hoek";
            }
            else if (eenheid == "st")
            {
                waardetype = "Aantal";
            }
            else if ((!eenheid.Contains("/")) && (!EenheidInVeldnaam))
            {
                if ((eenheid == "mm") || (eenheid == "cm") || (eenheid == "dm") || (eenheid == "m"))
                {
                    waardetype = "Lengte";
                }
                else if (eenheid.Contains("m2") || eenheid.Contains("m²"))
                {
                    waardetype = "Oppervlakte";
                }
                else if (eenheid.Contains("m3") || eenheid.Contains("m³"))
                {
                    waardetype = "Inhoud";
                }
            }
            else
            {
                waardetype = "Onbekend";
                if (WaardeIsLogisch(waarde))
                    waardetype = "Logisch";
            }
            return waardetype;
        }

        static bool IsNullOrEmpty(string value)
        {
            return string.IsNullOrEmpty(value);
        }

        /// <summary>
        /// Case-insensitive after trimming, so " YES " and "False" both count; null, empty and
        /// values such as "1" do not.
        /// </summary>
        public static bool WaardeIsLogisch(string waarde)
        {
            if (!IsNullOrEmpty(waarde))
            {
                waarde = waarde.Trim();
                var waardeLower = waarde.ToLower();
                if ((waardeLower == TrueValue) || (waardeLower == FalseValue) || (waardeLower == "yes") || (waardeLower == "no"))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Only "true" and "yes" in any case give true; "1" and other text give false.
        /// </summary>
        public static bool GeefLogischeWaarde(string waarde)
        {
            if (!IsNullOrEmpty(waarde))
            {
                waarde = waarde.Trim();
                var waardeLower = waarde.ToLower();
                return ((waardeLower == TrueValue) || (waardeLower == "yes"));
            }
            return false;       // Moet hier ook false zijn, want anders wordt een niet logische waarde true!
        }

        /// <summary>
        /// Any exception from ConvertToDouble gives false with the output left at 0.
        /// </summary>
        public bool GeefDoubleWaarde(object waarde, out double doublewaarde)
        {
            bool OK = false;
            doublewaarde = 0;
            try
            {
                doublewaarde = ZenneZo.Utils.ConvertToDouble(waarde);
                OK = true;
            }
            catch (Exception ex)
            {
                string errMess = ex.Message;
            }
            return OK;
        }

        public bool HasOppervlakPerMeter 
        { 
            get
            {
                // Compares the original name with only its exact unit suffix stripped.
                return OrgParameterNaamEx == OppervlakPerStrekkendeMeter;
            }
        }

        /// <summary>
        /// Converts Waarde for Revit according to WaardeType; a value that does not convert to a
        /// number, or any other type, is returned unchanged. Reading WaardeType here may also
        /// update the stored label.
        /// </summary>
        public object RevitWaarde
        {
            get
            {
                object waarde = Waarde;
                string waardeType = WaardeType;

                if (waardeType == "Lengte")
                {
                    double doubleWaarde = 0;
                    if (GeefDoubleWaarde(waarde, out doubleWaarde))
                    {
                        // Lengths are brought to millimetres before Utils.MToF: 2.5 with unit "m"
                        // becomes 2500. Units other than cm, dm and m pass unscaled.
                        if (Eenheid != "mm")
                        {
                            if (Eenheid == "cm")
                            {
                                doubleWaarde = doubleWaarde * 10;
                            }
                            else if (Eenheid == "dm")
                            {
                                doubleWaarde = doubleWaarde * 100;
                            }
                            else if (Eenheid == "m")
                            {
                                doubleWaarde = doubleWaarde * 1000;
                            }
                        }

                        waarde = Utils.MToF(doubleWaarde);
                        return waarde;
                    }
                }

                else if (waardeType == "Oppervlakte")
                {
                    double doubleWaarde = 0;
                    if (GeefDoubleWaarde(waarde, out doubleWaarde))
                    {
                        // Square metres are scaled to square millimetres before M2ToF2, so 1.5 m²
                        // becomes 1 500 000. "m²/m" and "m2/m" are included because a "oppervlakte per m"
                        // property is typed as an area.
                        if ((Eenheid == "m2") || (Eenheid == "m²") || (Eenheid == "m²/m") || (Eenheid == "m2/m"))
                        {
                            doubleWaarde = doubleWaarde * 1000 * 1000;
                        }
                        waarde = Utils.M2ToF2(doubleWaarde);
                        return waarde;
                    }
                }

                else if (waardeType == "Inhoud")
                {
                    double doubleWaarde = 0;
                    if (GeefDoubleWaarde(waarde, out doubleWaarde))
                    {
                        // Cubic metres are scaled to cubic millimetres before M3ToF3, so 0.2 m³
                        // becomes 200 000 000.
                        if ((Eenheid == "m3") || (Eenheid == "m³"))
                        {
                            doubleWaarde = doubleWaarde * 1000 * 1000 * 1000;
                        }
                        waarde = Utils.M3ToF3(doubleWaarde);
                        return waarde;
                    }
                }

                else if (waardeType == "Hoek")
                {
                    double doubleWaarde = 0;
                    if (GeefDoubleWaarde(waarde, out doubleWaarde))
                    {
                        // Angles are passed straight to Utils.DToR with no scaling by unit.
                        waarde = Utils.DToR(doubleWaarde);
                        return waarde;
                    }
                }

                return waarde;
            }
        }

        /// <summary>
        /// Splits a value such as "12,5 cm" into number and unit: the unit is returned and, only
        /// when it is in the known list, value is replaced by the number with a dot, here "12.5".
        /// Empty input, input that Utils.IsNumeric accepts, or an unknown unit such as "2 kg"
        /// returns an empty string and leaves value untouched.
        /// </summary>
        public static string GetEenheidVanWaarde(ref string value)
        {
            var tmpVal = value.Trim();
            var numPart = string.Empty;
            var unitPart = string.Empty;
            if (String.IsNullOrEmpty(tmpVal))
            {
                return unitPart;
            }

            if (!Utils.IsNumeric(tmpVal))
            {
                if (tmpVal.Contains(","))
                {
                    tmpVal = tmpVal.Replace(",", ".");
                }

                // Exact, case-sensitive list of accepted units; "M" or "mm2" are not accepted.
                string[] arrUnits = "mm;cm;dm;m;m2;m²;m²/m;m3;m³".Split(';');

                bool found;
                if (tmpVal.Contains(" "))
                {
                    string[] tmpNums = tmpVal.Split(' ');
                    // Only two space-separated parts are split, so "1 000 mm" finds no unit.
                    if (tmpNums != null && tmpNums.Length == 2)
                    {
                        numPart = tmpNums[0];
                        unitPart = tmpNums[1];
                        unitPart = unitPart.Trim();
                    }
                }
                else
                {
                    // Takes the first run of digits and dots, then the non-digits after it, so
                    // "300mm" gives "300" and "mm".
                    Match match = Regex.Match(tmpVal, @"(?<NumericPart>[\d.]+)(?<UnitPart>[^\d]*)");
                    if (match.Success)
                    {
                        // Get the numeric part
                        numPart = match.Groups["NumericPart"].Value;

                        // Get the unit part
                        unitPart = match.Groups["UnitPart"].Value;
                        if (!String.IsNullOrWhiteSpace(unitPart))
                        {
                            unitPart = unitPart.Trim();
                            int pos = tmpVal.IndexOf(unitPart);
                            // The unit run stops at the next digit, so for "1.5m2" the unit is
                            // first "m"; since it does not reach the end, the rest of the string
                            // from its position is taken, giving "m2".
                            if (pos + unitPart.Length < tmpVal.Length)
                            {
                                unitPart = tmpVal.Remove(0, pos);
                            }
                        }
                    } 
                }
                
                found = false;
                if (!String.IsNullOrEmpty(numPart) && !String.IsNullOrEmpty(unitPart))
                {
                    foreach (string unit in arrUnits)
                    {
                        if (unit.Equals(unitPart))
                        {
                            found = true;
                            break;
                        }
                    }

                    if (found)
                    {
                        value = numPart;
                    }
                    else
                        unitPart = string.Empty;
                }
            }
            return unitPart;
        }
    }
}
