using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Autodesk.Revit.DB;
using LorsaLin;

namespace ZenneZo
{
    /// <summary>
    /// Hulpfuncties van de Revit add-ins: eenheden (millimeters, voeten, graden), namen, parameters,
    /// materialen en het zoeken van elementen. Lengtes in de Dh-gegevens zijn in millimeters, Revit rekent
    /// in voeten. DhRevitCommon.Utils is dezelfde klasse onder de naam die een deel van de add-ins gebruikt.
    /// </summary>
    public partial class Utils
    {
        protected Utils() { }

        /// <summary> Millimeters per voet. </summary>
        public const double Feet = 304.8;
        public const string BCB_Gespiegeld = "BCB_Gespiegeld";
        public const string BCB_Getekend = "BCB_Getekend";
        public const string BCB_Linksdraaiend = "BCB_Linksdraaiend";
        public const string BCB_Rechtsdraaiend = "BCB_Rechtsdraaiend";

        static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        /// <summary> Tekens die Revit niet in een naam toestaat. </summary>
        static readonly char[] VerbodenKarakters = @"\:{}[]|;<>?`~".ToCharArray();
        /// <summary> Ook niet in een bestandsnaam of NLRS-naam: bestandsnaamtekens, punt, komma, aanhalingstekens. </summary>
        static readonly char[] VerbodenKaraktersExtended = VerbodenKarakters.Concat(Path.GetInvalidFileNameChars()).Concat("/*\"'.,=#%&".ToCharArray()).Distinct().ToArray();
        static readonly string[] RevitSpecifiekeParameters = { "Keynote", "Model", "Manufacturer", "Type Comments", "URL", "Description", "Assembly Code", "Cost", "Type Mark", "OmniClass Number", "OmniClass Title", "Code Name", "Type Image", "Default Elevation" };
        const string GeblokkeerdBegin = "if(1 = 1, ";

        #region eenheden
        public static double MToF(double mm) => mm / Feet;
        public static double FToM(double voet) => voet * Feet;
        public static XYZ MToF(XYZ p) => p.Divide(Feet);
        public static XYZ FToM(XYZ p) => p.Multiply(Feet);
        public static double M2ToF2(double mm2) => mm2 / (Feet * Feet);
        public static double M3ToF3(double mm3) => mm3 / (Feet * Feet * Feet);
        public static double DToR(double graden) => graden * Math.PI / 180;
        public static double RToD(double radialen) => radialen * 180 / Math.PI;

        public static bool ProjectLengteInMillimeters(Document doc) => Eenheid(doc, SpecTypeId.Length) == UnitTypeId.Millimeters;
        public static bool ProjectOppervlakInMeters(Document doc) => Eenheid(doc, SpecTypeId.Area) == UnitTypeId.SquareMeters;
        public static bool ProjectInhoudInMeters(Document doc) => Eenheid(doc, SpecTypeId.Volume) == UnitTypeId.CubicMeters;
        static ForgeTypeId Eenheid(Document doc, ForgeTypeId spec) => doc?.GetUnits().GetFormatOptions(spec).GetUnitTypeId();
        #endregion

        #region getallen en teksten
        /// <summary> Leest een getal met punt of komma als decimaalteken. </summary>
        public static double doubleParse(string tekst) => double.Parse(tekst.Trim().Replace(',', '.'), NumberStyles.Float, Inv);
        public static int intParse(string tekst) => (int)Math.Round(doubleParse(tekst));
        public static bool IsNumeric(string tekst) => double.TryParse(tekst?.Trim().Replace(',', '.'), NumberStyles.Float, Inv, out _);
        /// <summary> Een getal, of een tekst met een getal; iets anders geeft een FormatException. </summary>
        public static double ConvertToDouble(object waarde) => waarde is string s ? doubleParse(s) : Convert.ToDouble(waarde, Inv);
        /// <summary> Als ConvertToDouble; wat geen getal is geeft 0 en gelukt false. </summary>
        public static double ConvertToDouble(object waarde, ref bool gelukt)
        {
            try { double d = ConvertToDouble(waarde); gelukt = true; return d; }
            catch (Exception) { gelukt = false; return 0; }
        }
        /// <summary> Een registerwaarde of antwoord dat "ja" betekent: ja, j, yes, true of 1. </summary>
        public static bool AntwoordIsJa(object antwoord)
        {
            string a = Convert.ToString(antwoord, Inv)?.Trim().ToLowerInvariant();
            return a == "ja" || a == "j" || a == "yes" || a == "true" || a == "1";
        }
        public static string Quoted(string tekst) => "\"" + tekst + "\"";
        public static string UnQuote(string tekst) => tekst != null && tekst.Length > 1 && tekst[0] == '"' && tekst[tekst.Length - 1] == '"' ? tekst.Substring(1, tekst.Length - 2) : tekst;
        /// <summary> Een parameternaam zoals hij in een formule staat: [naam]. </summary>
        public static string NaamMetBlokhaken(string naam) => "[" + naam + "]";

        public static string VerwijderVerbodenKarakters(string naam, char vervanging) => Vervang(naam, VerbodenKarakters, vervanging);
        public static string VerwijderVerbodenKaraktersExtended(string naam, char vervanging) => Vervang(naam, VerbodenKaraktersExtended, vervanging);
        /// <summary> Verboden tekens en spaties worden een liggend streepje. </summary>
        public static string VerwijderVerbodenKaraktersEnSpatie(string naam) => Vervang(naam, VerbodenKarakters.Concat(new[] { ' ' }).ToArray(), '_');
        static string Vervang(string naam, char[] tekens, char vervanging) => naam == null ? null : new string(naam.Select(c => tekens.Contains(c) ? vervanging : c).ToArray());
        #endregion

        #region parameternamen
        /// <summary>
        /// De underscore-naamgeving: woorden (gescheiden door spatie, streepje of een hoofdletter na een kleine
        /// letter of cijfer) met '_' aan elkaar, in kleine letters; een woord van alleen hoofdletters (CON, NLRS,
        /// BCB) blijft zo. "DikteStellat" wordt "dikte_stellat", "CON posZ" wordt "CON_pos_z".
        /// </summary>
        public static string ParameterNaamMetUnderscores(string naam)
        {
            if (string.IsNullOrEmpty(naam)) return naam;
            var woorden = new List<string>();
            var woord = new System.Text.StringBuilder();
            for (int i = 0; i < naam.Length; i++)
            {
                char c = naam[i];
                bool scheiding = c == ' ' || c == '-' || c == '_';
                bool nieuwWoord = char.IsUpper(c) && i > 0 && (char.IsLower(naam[i - 1]) || char.IsDigit(naam[i - 1]));
                if ((scheiding || nieuwWoord) && woord.Length > 0) { woorden.Add(woord.ToString()); woord.Clear(); }
                if (!scheiding) woord.Append(c);
            }
            if (woord.Length > 0) woorden.Add(woord.ToString());
            return string.Join("_", woorden.Select(w => w.Length > 1 && w.All(c => !char.IsLower(c)) ? w : w.ToLowerInvariant()));
        }

        /// <summary> Namen van de standaarden (NLRS, IFC) die een upgrade niet hernoemt. </summary>
        public static bool IsBeschermdeParameter(string naam) =>
            !string.IsNullOrEmpty(naam) && (naam.StartsWith("NLRS") || naam.StartsWith("Ifc", StringComparison.OrdinalIgnoreCase));
        /// <summary> Een ingebouwde Revit-parameter, bij de naam van zijn BuiltInParameter. </summary>
        public static bool IsRevitInternalParameter(string naam) =>
            !string.IsNullOrEmpty(naam) && !char.IsDigit(naam[0]) && Enum.TryParse(naam, out BuiltInParameter b) && b != BuiltInParameter.INVALID;
        /// <summary> De identiteitsparameters die Revit zelf in iedere familie zet. </summary>
        public static bool IsRevitSpecificParameter(string naam) => RevitSpecifiekeParameters.Contains(naam);

        /// <summary>
        /// De NLRS-naam van een materiaal in een laag: NLRS_00_naam_dikte, de dikte in millimeters, met "mm"
        /// erachter als het project in millimeters werkt. Het derde deel is de materiaalnaam.
        /// </summary>
        public static string GenereerNLRSnaam(string materiaalNaam, double dikteMm, Material mat, bool MetEenheid) =>
            "NLRS_00_" + VerwijderVerbodenKaraktersExtended(materiaalNaam, '-').Replace('_', '-') + "_" + Math.Round(dikteMm).ToString(Inv) + (MetEenheid ? "mm" : "");
        #endregion

        #region parameters
        /// <summary> De parameter van het element met deze naam, anders die van zijn type. </summary>
        public static Parameter BCBLookupParameter(Element element, string naam)
        {
            if (element == null) return null;
            return element.LookupParameter(naam) ?? element.Document?.GetElement(element.GetTypeId())?.LookupParameter(naam);
        }
        /// <summary> De familieparameter met deze naam, hoofdletters niet meegerekend als er geen exacte is. </summary>
        public static FamilyParameter BCBGetParameter(FamilyManager famMgr, string naam) =>
            famMgr?.get_Parameter(naam) ?? famMgr?.GetParameters().FirstOrDefault(p => string.Equals(p.Definition.Name, naam, StringComparison.OrdinalIgnoreCase));

        public static FamilyParameter FamMgrAddParameter(FamilyManager famMgr, string naam, BuiltInParameterGroup groep, ForgeTypeId spec, bool instantie) =>
            famMgr.get_Parameter(naam) ?? famMgr.AddParameter(naam, new ForgeTypeId(groep.ToString()), spec, instantie);
        /// <summary> Met het parametertype bij zijn naam, zoals "Text" of "Length". </summary>
        public static FamilyParameter FamMgrAddParameter(FamilyManager famMgr, string naam, BuiltInParameterGroup groep, string type, bool instantie) =>
            famMgr.get_Parameter(naam) ?? famMgr.AddParameter(naam, groep, (ParameterType)Enum.Parse(typeof(ParameterType), type, true), instantie);

        /// <summary>
        /// De waarde van een familieparameter in een type als tekst: lengtes in millimeters, ja/nee als 1/0, een
        /// element bij zijn naam; met eenheid erachter "mm" voor een lengte.
        /// </summary>
        public static string FamilyParamValueString(Document doc, FamilyType type, FamilyParameter fp, bool metEenheid)
        {
            if (type == null || fp == null || !type.HasValue(fp)) return string.Empty;
            switch (fp.StorageType)
            {
                case StorageType.Double:
                    double d = type.AsDouble(fp) ?? 0;
                    return ParDefIsLength(fp) ? FToM(d).ToString(Inv) + (metEenheid ? "mm" : "") : d.ToString(Inv);
                case StorageType.Integer: return (type.AsInteger(fp) ?? 0).ToString(Inv);
                case StorageType.ElementId: return doc?.GetElement(type.AsElementId(fp))?.Name ?? type.AsElementId(fp)?.ToString() ?? string.Empty;
                default: return type.AsString(fp) ?? string.Empty;
            }
        }

        /// <summary>
        /// Een vaste waarde als formule die de gebruiker niet met de hand kan wijzigen: if(1 = 1, waarde, waarde);
        /// tekst tussen aanhalingstekens.
        /// </summary>
        public static string GeefGeblokkeerdeParameterWaarde(FamilyParameter fp, eItemWaardeType waardeType, string waarde)
        {
            string w = waardeType == eItemWaardeType.DhString || ParDefIsText(fp) ? Quoted(UnQuote(waarde)) : waarde;
            return GeblokkeerdBegin + w + ", " + w + ")";
        }
        public static bool FormuleHeeftSpecialIfStatement(string formule) => formule != null && formule.StartsWith(GeblokkeerdBegin);

        /// <summary> De spec van een ForgeTypeId, Definition, Parameter of FamilyParameter. </summary>
        static ForgeTypeId Spec(object p) => p as ForgeTypeId ?? (p as Definition ?? (p as Parameter)?.Definition ?? (p as FamilyParameter)?.Definition)?.GetDataType() ?? new ForgeTypeId();
        public static bool ParDefIsLength(object p) => Spec(p) == SpecTypeId.Length;
        public static bool ParDefIsNumber(object p) => Spec(p) == SpecTypeId.Number;
        public static bool ParDefIsArea(object p) => Spec(p) == SpecTypeId.Area;
        public static bool ParDefIsVolume(object p) => Spec(p) == SpecTypeId.Volume;
        public static bool ParDefIsAngle(object p) => Spec(p) == SpecTypeId.Angle;
        public static bool ParDefIsYesNo(object p) => Spec(p) == SpecTypeId.Boolean.YesNo;
        public static bool ParDefIsText(object p) => Spec(p) == SpecTypeId.String.Text;
        public static bool ParDefIsMaterial(object p) => Spec(p) == SpecTypeId.Reference.Material;
        /// <summary> Een verwijzing naar een element: in de gegevens hier alleen een materiaal. </summary>
        public static bool ParDefIsElementId(object p) => ParDefIsMaterial(p);
        public static bool ParDefIsWattage(object p) => Spec(p).TypeId.Contains("electrical:wattage");
        public static bool ParDefIsHVACAirflow(object p) => Spec(p).TypeId.Contains("hvac:airFlow");
        public static bool ParDefIsHVACTemperature(object p) => Spec(p).TypeId.Contains("hvac:temperature");
        public static bool DefinitionGroupIsMaterials(Definition d) => d?.ParameterGroup == BuiltInParameterGroup.PG_MATERIALS;
        public static bool GroupIsInvalid(BuiltInParameterGroup groep) => groep == BuiltInParameterGroup.INVALID;

        /// <summary> De parametergroep bij de groepsnaam van een gedeeld parameterbestand (zie SharedParametersBeheer.GetParameterGroup). </summary>
        public static ForgeTypeId ForgeTypeIdGroup(string groepNaam)
        {
            switch (groepNaam)
            {
                case "Common_Length":
                case "Common_Slope": return GroupTypeId.Geometry;
                case "Common_Text": return GroupTypeId.Text;
                case "Common_Area": return GroupTypeId.Area;
                case "Common_URL": return GroupTypeId.Data;
                default: return new ForgeTypeId();
            }
        }

        /// <summary> De eenheidscodes van een typecatalogus (kop "naam##LENGTH##MILLIMETERS"). </summary>
        public static string ParameterTypeLength() => "LENGTH";
        public static string ParameterTypeVolume() => "VOLUME";
        public static string ParameterTypeNumber() => "NUMBER";
        public static string ParameterTypeInteger() => "INTEGER";
        public static string ParameterTypeYesNo() => "YESNO";
        public static string ParameterTypeElectricalWattage() => "ELECTRICAL_WATTAGE";
        public static string ParameterTypeHVACAirflow() => "HVAC_AIR_FLOW";

        /// <summary>
        /// De parameters met een waarde van het element (instantie) of van zijn type die de gebruiker zelf heeft
        /// toegevoegd: geen ingebouwde en geen met een van de gegeven (Dh-)namen.
        /// </summary>
        public static ParameterSet GetGebruikerFamilyParameters(Document doc, Element elem, List<string> DhNamen, bool instantie)
        {
            var set = new ParameterSet();
            Element bron = instantie ? elem : doc.GetElement(elem.GetTypeId());
            if (bron == null) return set;
            foreach (Parameter p in bron.Parameters)
                if (p.HasValue && !(p.Definition is InternalDefinition i && i.BuiltInParameter != BuiltInParameter.INVALID) && !DhNamen.Contains(p.Definition.Name))
                    set.Insert(p);
            return set;
        }

        /// <summary> Zet de waarden van de parameters op de gelijknamige parameters van de instantie of zijn type. </summary>
        public static void SetParameters(Document doc, FamilyInstance inst, ParameterSet parameters)
        {
            foreach (Parameter bron in parameters)
            {
                Parameter doel = inst.LookupParameter(bron.Definition.Name) ?? inst.Symbol?.LookupParameter(bron.Definition.Name);
                if (doel == null || doel.IsReadOnly) continue;
                switch (bron.StorageType)
                {
                    case StorageType.Double: doel.Set(bron.AsDouble()); break;
                    case StorageType.Integer: doel.Set(bron.AsInteger()); break;
                    case StorageType.ElementId: doel.Set(bron.AsElementId()); break;
                    case StorageType.String: doel.Set(bron.AsString()); break;
                }
            }
        }

        /// <summary> Zorgt dat de familie het type heeft (het plaatsingspunt is zijn naam als er geen is) en maakt het actief. </summary>
        public static void ZetFamilyType(Document famDoc, string plaatsingsPunt, string typeNaam)
        {
            FamilyManager famMgr = famDoc.FamilyManager;
            if (string.IsNullOrEmpty(typeNaam)) typeNaam = plaatsingsPunt;
            FamilyType type = famMgr.Types.Cast<FamilyType>().FirstOrDefault(t => t.Name == typeNaam);
            if (type == null) famMgr.NewType(typeNaam);
            else if (famMgr.CurrentType != type) famMgr.CurrentType = type;
        }
        #endregion

        #region elementen
        public static int GetIdValue(ElementId id) => (int)(id?.Value ?? -1);
        public static List<Element> GetElementsOfType(Document doc, Type type) => new FilteredElementCollector(doc).OfClass(type).ToList();
        public static ICollection<ElementId> GetElementIdsOfType(Document doc, Type type) => new FilteredElementCollector(doc).OfClass(type).ToElementIds();
        public static IEnumerable<T> GetElements<T>(Document doc) where T : Element => new FilteredElementCollector(doc).OfClass(typeof(T)).Cast<T>();
        public static Element findElement(Document doc, Type type, string naam) => new FilteredElementCollector(doc).OfClass(type).FirstOrDefault(e => e.Name == naam);
        /// <summary> Het materiaal met deze naam, met hoofdlettergevoelig = false ook bij andere hoofdletters; anders null. </summary>
        public static Material GeefMateriaalMetNaam(Document doc, string naam, bool hoofdletterGevoelig = true) =>
            GetElements<Material>(doc).FirstOrDefault(m => string.Equals(m.Name, naam, hoofdletterGevoelig ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase));
        public static PropertySetElement GeefPropertySetMetNaam(Document doc, string naam) => GetElements<PropertySetElement>(doc).FirstOrDefault(p => p.Name == naam);
        #endregion
    }
}
