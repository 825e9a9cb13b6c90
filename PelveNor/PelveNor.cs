/*
 * Holds a managed model of IFC data plus a P/Invoke binding to the native IFCEngine.dll. Small
 * record classes carry compound angles, latitude/longitude pairs, material layers and named
 * properties. The abstract DhIfcValue has four subclasses here: primitive, list, reference and ADB
 * values. Together with DhIfcInstance, they override Equals and GetHashCode so that structurally
 * equal instances and values match as keys in hash-based collections. DhIfcDll exposes the SDAI
 * value-type codes and entity codes as long constants and declares the native functions, with
 * models, instances, aggregates and iterators passed as long values. Pointer-taking entry points
 * are private and reached through public wrappers that take ref parameters.
 */
using System.Collections.Generic;
using System;
using DhAppDhInfoLos;
using System.Linq;
using DhObject;
using DhGeometrie;
using System.Runtime.InteropServices;
using System.Security.Permissions;
using LorsaLin;
namespace PelveNor
{
    /// <summary>
    /// Angle split into IFC compound plane angle parts (degrees, minutes, seconds, millionths of a
    /// second); for example 52°22'5" is (52, 22, 5). Values are stored exactly as given, with no
    /// range checks or carrying between parts, so 75 minutes stays 75 rather than becoming 1 degree
    /// 15 minutes.
    /// </summary>
    public class DhIfcCompoundPlaneAngleMeasure
    {
        public long Degrees { get; set; }
        public long Minutes { get; set; }
        public long Seconds { get; set; }
        public long MillionthSeconds { get; set; }
        /// <summary>
        /// millionthSeconds defaults to 0, so a three-argument call gives whole-second precision.
        /// </summary>
        public DhIfcCompoundPlaneAngleMeasure(long degrees, long minutes, long seconds, long millionthSeconds = 0)
        {
            Degrees = degrees;
            Minutes = minutes;
            Seconds = seconds;
            MillionthSeconds = millionthSeconds;
        }
    }

    /// <summary>
    /// Pairs two compound angles as a geographic position; both parts are set only by the
    /// constructor, so the pair cannot be swapped out afterwards, though the angle objects
    /// themselves keep public setters.
    /// </summary>
    public class DhIfcLatLong
    {
        public DhIfcCompoundPlaneAngleMeasure Latitude { get; private set; }
        public DhIfcCompoundPlaneAngleMeasure Longitude { get; private set; }
        public DhIfcLatLong(DhIfcCompoundPlaneAngleMeasure latitude, DhIfcCompoundPlaneAngleMeasure longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }
    }

    /// <summary>
    /// One named layer with a thickness and an optional drawing style.
    /// </summary>
    public class DhIfcMaterialLayer
    {
        public string Naam { get; set; }
        public double Dikte { get; set; }
        public DhGeTekenStijl Tekenstijl { get; set; }
        /// <summary>
        /// Records which constructor was used: false from the two-argument form, true from the
        /// three-argument form. Check this flag instead of inspecting Tekenstijl, because the
        /// two-argument form leaves Tekenstijl at its default. All setters are public, so the flag
        /// and the style can be changed independently after construction.
        /// </summary>
        public bool HeeftTekenstijl { get; set; }

        public DhIfcMaterialLayer(string naam, double dikte)
        {
            Naam = naam;
            Dikte = dikte;
            HeeftTekenstijl = false;
        }

        /// <summary>
        /// Use this overload whenever a style is known; it is the only path that sets
        /// HeeftTekenstijl to true.
        /// </summary>
        public DhIfcMaterialLayer(string naam, double dikte, DhGeTekenStijl tekenstijl)
        {
            Naam = naam;
            Dikte = dikte;
            Tekenstijl = tekenstijl;
            HeeftTekenstijl = true;
        }
    }

    /// <summary>
    /// Name/value pair with an optional unit. Waarde is typed as object, so any value type is boxed
    /// and the consumer must test its runtime type.
    /// </summary>
    public class DhIfcProperty
    {
        public string Naam { get; set; }
        public object Waarde { get; set; }
        public string Eenheid { get; set; }
        /// <summary>
        /// eenheid defaults to null, which is how a property without a unit is represented.
        /// </summary>
        public DhIfcProperty(string naam, object waarde, string eenheid = null)
        {
            Naam = naam;
            Waarde = waarde;
            Eenheid = eenheid;
        }
    }
    /// <summary>
    /// IFC Product Id's
    /// </summary>
    public class DhIfcProductIds
    {
        /// <summary>
        /// Id
        /// </summary>
        public long Id { get; private set; }
        /// <summary>
        /// Id referentie naar locatie.
        /// </summary>
        public long PlacementId { get; private set; }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="id">Id</param>
        /// <param name="placementId">Positionerings Id</param>
        public DhIfcProductIds(long id, long placementId)
        {
            Id = id;
            PlacementId = placementId;
        }

        /// <summary>
        /// Combines both ids with XOR. For small positive longs the hash is the value itself, so
        /// (3, 5) and (5, 3) both hash to 3^5 = 6. Equals still tells them apart; it only costs a
        /// bucket collision.
        /// </summary>
        public override int GetHashCode()
        {
            return Id.GetHashCode() ^ PlacementId.GetHashCode();
        }
        /// <summary>
        /// Two ids are equal only when both Id and PlacementId match, which keeps Equals consistent
        /// with the hash above.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is DhIfcProductIds && (obj as DhIfcProductIds).Id == Id && (obj as DhIfcProductIds).PlacementId == PlacementId;
        }
    }
    /// <summary>
    /// IFC Instance
    /// </summary>
    public class DhIfcInstance
    {
        /// <summary>
        /// Entity naam
        /// </summary>
        public string EntityName { get; private set; }
        /// <summary>
        /// Eigenschappen
        /// </summary>
        public Dictionary<string, DhIfcValue> Properties { get { return mProperties; } private set { mProperties = value; } }
        /// <summary>
        /// The initializer's empty dictionary is replaced by the constructor, which stores the
        /// caller's dictionary by reference. Later changes the caller makes to that dictionary show
        /// up here and alter equality and hash results. Passing null leaves Properties null, and
        /// Equals and GetHashCode then throw NullReferenceException.
        /// </summary>
        private Dictionary<string, DhIfcValue> mProperties = new Dictionary<string, DhIfcValue>();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="entityName">Entity naam</param>
        /// <param name="properties">Eigenschappen</param>
        public DhIfcInstance(string entityName, Dictionary<string, DhIfcValue> properties)
        {
            EntityName = entityName;
            Properties = properties;
        }

        /// <summary>
        /// Equality needs the same entity name and the same key/value pairs in the same enumeration
        /// order, because SequenceEqual walks both dictionaries pairwise. Values are compared
        /// through the DhIfcValue overrides below, so nested lists and references compare
        /// structurally.
        /// </summary>
        public override bool Equals(object obj)
        {
            var ifcInstance = obj as DhIfcInstance;
            if (ifcInstance == null)
                return false;
            return ifcInstance.EntityName == EntityName && Properties.SequenceEqual(ifcInstance.Properties);
        }

        /// <summary>
        /// XOR of the name hash with every key and value hash. The result does not depend on
        /// enumeration order, so any two instances that Equals accepts get the same hash.
        /// </summary>
        public override int GetHashCode()
        {
            var hashCode = EntityName.GetHashCode();
            foreach (var property in Properties)
            {
                hashCode ^= property.Key.GetHashCode();
                hashCode ^= property.Value.GetHashCode();
            }
            return hashCode;
        }
    }

    /// <summary>
    /// IFC Entity value.
    /// </summary>
    public abstract class DhIfcValue
    {
        /// <summary>
        /// Protected, so only the subclasses in this hierarchy can create values.
        /// </summary>
        protected DhIfcValue()
        {
        }
    }
    /// <summary>
    /// IFC Primitive value.
    /// </summary>
    public class DhIfcPrimitiveValue : DhIfcValue
    {
        /// <summary>
        /// Het primitive type.
        /// </summary>
        public DhIfcPrimitiveValueType Type { get; private set; }
        /// <summary>
        /// De primitive waarde.
        /// </summary>
        public object Value { get; private set; }

        /// <summary>
        /// True only for the four CLR numeric types also handled by NumericalValue. A decimal,
        /// short or string value reports false.
        /// </summary>
        public bool IsNumeric { get { return Value is int || Value is long || Value is float || Value is double; } }

        /// <summary>
        /// Widens int, long and float to double and returns double as-is. Any other runtime type,
        /// including null, yields null rather than throwing. For example, a long 7 gives 7.0 and a
        /// string "7" gives null.
        /// </summary>
        public double? NumericalValue
        {
            get
            {
                switch (Value)
                {
                    case int valueInteger: return Convert.ToDouble(valueInteger);
                    case long valueInteger: return Convert.ToDouble(valueInteger);
                    case float valueFloat: return Convert.ToDouble(valueFloat);
                    case double valueDouble: return valueDouble;
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="type">Het primitive type.</param>
        /// <param name="value">De encapsulated primitive waarde.</param>
        public DhIfcPrimitiveValue(DhIfcPrimitiveValueType type, object value)
        {
            // Stores type and value without checking that they agree. Only this overload can wrap
            // an int or double, since the single-argument form rejects them.
            Type = type;
            Value = value;
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="value">Boolean, string or long value.</param>
        public DhIfcPrimitiveValue(object value)
        {
            // Infers the type code from the runtime type, accepting only string, long and bool. An
            // int literal such as 5 is a boxed int, not a long, so it reaches the throw; pass 5L
            // instead. Doubles and null also throw NotImplementedException.
            if (value is string)
            {
                Type = DhIfcPrimitiveValueType.String;
            }
            else if (value is long)
            {
                Type = DhIfcPrimitiveValueType.Integer;
            }
            else if (value is bool)
            {
                Type = DhIfcPrimitiveValueType.Boolean;
            }
            else
            {
                throw new NotImplementedException();
            }

            Value = value;
        }

        /// <summary>
        /// Values of different Type never match, even if the boxed objects are equal.
        /// </summary>
        public override bool Equals(object obj)
        {
            var ifcPrimitiveValue = obj as DhIfcPrimitiveValue;
            if (ifcPrimitiveValue == null)
                return false;
            if (Type != ifcPrimitiveValue.Type)
                return false;
            // Two null values of the same Type count as equal. A null on only one side is unequal,
            // because the next line requires this Value to be non-null.
            if (Value == null && ifcPrimitiveValue.Value == null)
                return true;
            return Value != null && Value.Equals(ifcPrimitiveValue.Value);
        }

        /// <summary>
        /// A null value contributes 0, so the hash stays defined in the same case that Equals
        /// allows.
        /// </summary>
        public override int GetHashCode()
        {
            return Type.GetHashCode() ^ (Value == null ? 0 : Value.GetHashCode());
        }
    }

    /// <summary>
    /// IFC List value.
    /// </summary>
    public class DhIfcListValue : DhIfcValue
    {
        /// <summary>
        /// De lijst waarden.
        /// </summary>
        public List<DhIfcValue> Values { get { return mValues; } private set { mValues = value; } }
        /// <summary>
        /// When true, the list is kept distinct from every other list with the same contents, so
        /// equality-based lookups never merge it with another list.
        /// </summary>
        public bool ForceUnique { get; private set; }

        private List<DhIfcValue> mValues = new List<DhIfcValue>();

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="values">De lijst waarden.</param>
        /// <param name="forceUnique">Forceer unique om geen consolidatie van lijsten te krijgen.</param>
        public DhIfcListValue(IEnumerable<DhIfcValue> values, bool forceUnique = false)
        {
            // ToList copies the incoming sequence, so later changes to the caller's collection do
            // not affect this value. A null sequence throws ArgumentNullException.
            Values = values.ToList();
            ForceUnique = forceUnique;
        }

        /// <summary>
        /// Element-wise, order-sensitive comparison. It succeeds only when neither list has
        /// ForceUnique set, so a forced-unique list is unequal even to another list with identical
        /// elements.
        /// </summary>
        public override bool Equals(object obj)
        {
            var ifcListValue = obj as DhIfcListValue;
            if (ifcListValue == null)
                return false;
            return ifcListValue.Values.SequenceEqual(Values) && !ForceUnique && !ifcListValue.ForceUnique;
        }

        public override int GetHashCode()
        {
            // A forced-unique list starts from a fresh random hash on every call, so equal
            // elements do not put it in the same bucket as another list. Other lists start from 0,
            // and elements are folded in with XOR, which ignores their order even though Equals
            // does not.
            var hashCode = ForceUnique ? Guid.NewGuid().GetHashCode() : 0;
            foreach (var value in Values)
            {
                hashCode ^= value.GetHashCode();
            }
            return hashCode;
        }
    }
    /// <summary>
    /// IFC Referentie waarde.
    /// </summary>
    public class DhIfcRefValue : DhIfcValue
    {
        /// <summary>
        /// The hash is derived from Reference and the setter is public, so do not change it while
        /// the value is stored as a key in a hash set or dictionary.
        /// </summary>
        public long Reference { get; set; }

        public DhIfcRefValue(long reference)
        {
            Reference = reference;
        }

        /// <summary>
        /// References match purely on the referenced number.
        /// </summary>
        public override bool Equals(object obj)
        {
            var ifcRefValue = obj as DhIfcRefValue;
            return ifcRefValue != null && ifcRefValue.Reference == Reference;
        }

        public override int GetHashCode()
        {
            return Reference.GetHashCode();
        }
    }
    /// <summary>
    /// IFC ADB waarde.
    /// </summary>
    public class DhIfcADBValue : DhIfcValue
    {
        /// <summary>
        /// Value of an ADB (a typed select value) built from a primitive type code, a type path
        /// string and the payload object.
        /// </summary>
        public DhIfcPrimitiveValueType ValueType { get; set; }
        public string Path { get; set; }
        public object Value { get; set; }

        public DhIfcADBValue(DhIfcPrimitiveValueType valueType, string path, object value)
        {
            ValueType = valueType;
            Path = path;
            Value = value;
        }

        public override bool Equals(object obj)
        {
            var ifcAdbValue = obj as DhIfcADBValue;
            // All three parts must match. object.Equals is used for the payload so that two null
            // payloads compare equal instead of throwing.
            return ifcAdbValue != null && ifcAdbValue.ValueType == ValueType && ifcAdbValue.Path == Path && object.Equals(ifcAdbValue.Value, Value);
        }

        public override int GetHashCode()
        {
            return ValueType.GetHashCode() ^ Path.GetHashCode() ^ Value.GetHashCode();
        }
    }
    /// <summary>
    /// klasse voor het importeren van IFC bestanden
    /// </summary>
    public static class DhIfcDll
    {
        /// <summary>
        /// SDAI value-type codes that are passed as the valueType argument of the native get, put,
        /// append and create calls below to say how the value argument is to be read or written.
        /// </summary>
        public const long sdaiADB = 1;
        public const long sdaiAGGR = 2;
        public const long sdaiBINARY = 3;
        public const long sdaiBOOLEAN = 4;
        public const long sdaiENUM = 5;
        public const long sdaiINSTANCE = 6;
        public const long sdaiINTEGER = 7;
        public const long sdaiLOGICAL = 8;
        public const long sdaiREAL = 9;
        public const long sdaiSTRING = 10;
        public const long sdaiUNICODE = 11;
        public const long sdaiEXPRESSSTRING = 12;
        public const long engiGLOBALID = 13;

        /// <summary>
        /// Numeric entity codes for IFC product classes. They are plain long constants and nothing
        /// in this class looks them up or validates them.
        /// </summary>
        public const long IFCANNOTATION = 1001;
        public const long IFCBEAM = 1002;
        public const long IFCBUILDING = 1003;
        public const long IFCBUILDINGELEMENTCOMPONENT = 999;
        public const long IFCBUILDINGELEMENTPART = 1004;
        public const long IFCBUILDINGELEMENTPROXY = 1005;
        public const long IFCBUILDINGSTOREY = 1006;
        public const long IFCCHAMFEREDGEFEATURE = 1007;
        public const long IFCCOLUMN = 1008;
        public const long IFCCOVERING = 1009;
        public const long IFCCURTAINWALL = 1010;
        public const long IFCDISCRETEACCESSORY = 1011;
        public const long IFCDISTRIBUTIONCHAMBERELEMENT = 1012;
        public const long IFCDISTRIBUTIONCONTROLELEMENT = 1013;
        public const long IFCDISTRIBUTIONELEMENT = 1014;
        public const long IFCDISTRIBUTIONFLOWELEMENT = 1015;
        public const long IFCDISTRIBUTIONPORT = 1016;
        public const long IFCDOOR = 1017;
        public const long IFCELECTRICALELEMENT = 1018;
        public const long IFCELECTRICDISTRIBUTIONPOINT = 1019;
        public const long IFCELEMENTASSEMBLY = 1020;
        public const long IFCENERGYCONVERSIONDEVICE = 1021;
        public const long IFCEQUIPMENTELEMENT = 1022;
        public const long IFCFASTENER = 1023;
        public const long IFCFLOWCONTROLLER = 1024;
        public const long IFCFLOWFITTING = 1025;
        public const long IFCFLOWMOVINGDEVICE = 1026;
        public const long IFCFLOWSEGMENT = 1027;
        public const long IFCFLOWSTORAGEDEVICE = 1028;
        public const long IFCFLOWTERMINAL = 1029;
        public const long IFCFLOWTREATMENTDEVICE = 1030;
        public const long IFCFOOTING = 1031;
        public const long IFCFURNISHINGELEMENT = 1032;
        public const long IFCGRID = 1033;
        public const long IFCMECHANICALFACTENER = 1034;
        public const long IFCMEMBER = 1035;
        public const long IFCOPENINGELEMENT = 1036;
        public const long IFCPILE = 1037;
        public const long IFCPLATE = 1038;
        public const long IFCPROJECTION = 1039;
        public const long IFCPROXY = 1040;
        public const long IFCRAILING = 1041;
        public const long IFCRAMP = 1042;
        public const long IFCRAMPFLIGHT = 1043;
        public const long IFCREINFORCINGBAR = 1044;
        public const long IFCREINFORCINGMESH = 1045;
        public const long IFCROOF = 1046;
        public const long IFCROUNDEDEDGEFEATURE = 1047;
        public const long IFCSITE = 1048;
        public const long IFCSLAB = 1049;
        public const long IFCSPACE = 1050;
        public const long IFCSTAIR = 1051;
        public const long IFCSTAIRFLIGHT = 1052;
        public const long IFCSTRUCTURALCURVECONNECTION = 1053;
        public const long IFCSTRUCTURALCURVEMEMBER = 1054;
        public const long IFCSTRUCTURALCURVEMEMBERVARYING = 1055;
        public const long IFCSTRUCTURALLINEARACTION = 1056;
        public const long IFCSTRUCTURALLINEARACTIONVARYING = 1057;
        public const long IFCSTRUCTURALPLANARACTION = 1058;
        public const long IFCSTRUCTURALPLANARACTIONVARYING = 1059;
        public const long IFCSTRUCTURALPOINTACTION = 1060;
        public const long IFCSTRUCTURALPOINTCONNECTION = 1061;
        public const long IFCSTRUCTURALPOINTREACTION = 1062;
        public const long IFCSTRUCTURALSURFACECONNECTION = 1063;
        public const long IFCSTRUCTURALSURFACEMEMBER = 1064;
        public const long IFCSTRUCTURALSURFACEMEMBERVARYING = 1065;
        public const long IFCTENDON = 1066;
        public const long IFCTENDONANCHOR = 1067;
        public const long IFCTRANSPORTELEMENT = 1068;
        public const long IFCVIRTUALELEMENT = 1069;
        public const long IFCWALL = 1070;
        public const long IFCWALLSTANDARDCASE = 1071;
        public const long IFCWINDOW = 1072;
        public const long IFCZONE = 1099;

        /// <summary>
        /// Each extern below binds by name to an export of IFCEngine.dll. With no CharSet given,
        /// string parameters and string return values are marshalled as ANSI text.
        /// </summary>
        [DllImport("IFCEngine.dll")]
        public static extern long setStringUnicode(bool unicode);

        /// <summary>
        /// Opens a model from a file and returns its handle as a long. Pass that handle as the
        /// model argument of the later calls and release it with sdaiCloseModel.
        /// </summary>
        [DllImport("IFCEngine.dll")]
        public static extern long sdaiOpenModelBN(long repository, string fileName, string schemaName);

        [DllImport("IFCEngine.dll")]
        public static extern long sdaiCreateModelBN(long repository, string fileName, string schemaName);

        [DllImport("IFCEngine.dll")]
        public static extern void sdaiSaveModelBN(long model, string fileName);

        [DllImport("IFCEngine.dll")]
        public static extern void sdaiSaveModelAsXmlBN(long model, string fileName);

        [DllImport("IFCEngine.dll")]
        public static extern void sdaiCloseModel(long model);

        [DllImport("IFCEngine.dll")]
        public static extern long engiGetAggrElement(long aggregate, long elementIndex, long valueType, ref long pValue);

        [DllImport("IFCEngine.dll")]
        public static extern long engiGetInstanceMetaInfo(long instance, long localId, long className, long classNameUC);

        [DllImport("IFCEngine.dll")]
        public static extern long engiGetInstanceLocalId(long instance);

        /// <summary>
        /// Returns a string marshalled from a native pointer, so the result is a new managed copy.
        /// </summary>
        [DllImport("IFCEngine.dll")]
        public static extern string engiGetInstanceClassInfo(long instance);

        [DllImport("IFCEngine.dll")]
        public static extern string engiGetInstanceClassInfoUC(long instance);

        /// <summary>
        /// Overloads that differ only in how the value is passed: by string, by long value, or as a
        /// pointer to a long or double through ref. The overload chosen must match what the native
        /// side expects for the given valueType.
        /// </summary>
        [DllImport("IFCEngine.dll")]
        public static extern void sdaiAppend(long list, long valueType, string value);
        [DllImport("IFCEngine.dll")]
        public static extern void sdaiAppend(long list, long valueType, long value);
        [DllImport("IFCEngine.dll")]
        public static extern void sdaiAppend(long list, long valueType, ref long value);
        [DllImport("IFCEngine.dll")]
        public static extern void sdaiAppend(long list, long valueType, ref double value);

        [DllImport("IFCEngine.dll")]
        public static extern void sdaiBeginning(long iterator);

        /// <summary>
        /// Pointer-taking forms are kept private; the public ref overloads in the region at the end
        /// of this class pin memory before calling them.
        /// </summary>
        [DllImport("IFCEngine.dll", EntryPoint = "sdaiCreateADB")]
        private static extern unsafe long _sdaiCreateADB(long valueType, double* value);
        [DllImport("IFCEngine.dll", EntryPoint = "sdaiCreateADB")]
        private static extern unsafe long _sdaiCreateADB(long valueType, long* value);

        [DllImport("IFCEngine.dll")]
        public static extern long sdaiCreateADB(long valueType, string value);

        [DllImport("IFCEngine.dll")]
        public static extern long sdaiCreateAggr(long instance, long attribute);

        [DllImport("IFCEngine.dll")]
        public static extern long sdaiCreateAggrBN(long instance, string attributeName);

        [DllImport("IFCEngine.dll")]
        public static extern long sdaiCreateInstance(long model, long entity);

        [DllImport("IFCEngine.dll")]
        public static extern long sdaiCreateInstanceBN(long model, string entityName);

        [DllImport("IFCEngine.dll")]
        public static extern long sdaiCreateInstanceBNEI(long model, string entityName, long express_id);

        [DllImport("IFCEngine.dll")]
        public static extern long sdaiCreateIterator(long aggregate);

        [DllImport("IFCEngine.dll")]
        public static extern void sdaiDeleteInstance(long instance);

        [DllImport("IFCEngine.dll")]
        public static extern void sdaiDeleteIterator(long iterator);

        [DllImport("IFCEngine.dll")]
        public static extern void sdaiEnd(long iterator);

        [DllImport("IFCEngine.dll")]
        public static extern long sdaiErrorQuery();

        [DllImport("IFCEngine.dll")]
        public static extern long sdaiGetAggrByIterator(long iterator, long valueType, long value);

        [DllImport("IFCEngine.dll")]
        public static extern long sdaiGetAttr(long instance, long attribute, long valueType, long value);
        /// <summary>
        /// Same pattern as _sdaiCreateADB: the native function receives a raw pointer, which is
        /// reached only through the public sdaiGetAttrBN wrapper.
        /// </summary>
        [DllImport("IFCEngine.dll", EntryPoint = "sdaiGetAttrBN")]
        private static extern unsafe long _sdaiGetAttrBN(long instance, string attributeName, long valueType, long* value);

        [DllImport("IFCEngine.dll")]
        public static extern long sdaiGetAttrDefinition(long entity, string attributeName);

        [DllImport("IFCEngine.dll")]
        public static extern long sdaiGetEntity(long model, string entityName);

        [DllImport("IFCEngine.dll")]
        public static extern long sdaiGetEntityExtent(long model, long entity);

        [DllImport("IFCEngine.dll")]
        public static extern long sdaiGetEntityExtentBN(long model, string entityName);

        [DllImport("IFCEngine.dll")]
        public static extern long sdaiGetInstanceType(long instance);

        [DllImport("IFCEngine.dll")]
        public static extern long sdaiGetMemberCount(long aggregate);

        [DllImport("IFCEngine.dll")]
        public static extern bool sdaiIsInstanceOf(long instance, long entity);

        [DllImport("IFCEngine.dll")]
        public static extern bool sdaiIsInstanceOfBN(long instance, string entityName);

        [DllImport("IFCEngine.dll")]
        public static extern bool sdaiNext(long iterator);

        [DllImport("IFCEngine.dll")]
        public static extern void sdaiPrepend(long list, long valueType, long value);

        [DllImport("IFCEngine.dll")]
        public static extern bool sdaiPrevious(long iterator);

        [DllImport("IFCEngine.dll")]
        public static extern void sdaiPutADBTypePath(long ADB, long pathCount, string path);

        [DllImport("IFCEngine.dll")]
        public static extern void sdaiPutAggrByIterator(long iterator, long valueType, long value);

        [DllImport("IFCEngine.dll")]
        public static extern void sdaiPutAttr(long instance, long attribute, long valueType, long value);

        [DllImport("IFCEngine.dll")]
        public static extern void sdaiPutAttrBN(long instance, string attributeName, long valueType, string value);
        [DllImport("IFCEngine.dll")]
        public static extern void sdaiPutAttrBN(long instance, string attributeName, long valueType, long value);
        [DllImport("IFCEngine.dll")]
        public static extern void sdaiPutAttrBN(long instance, string attributeName, long valueType, ref long value);
        [DllImport("IFCEngine.dll")]
        public static extern void sdaiPutAttrBN(long instance, string attributeName, long valueType, ref double value);

        [DllImport("IFCEngine.dll")]
        public static extern bool sdaiTestAttr(long instance, long attribute);

        [DllImport("IFCEngine.dll")]
        public static extern bool sdaiTestAttrBN(long instance, string attributeName);

        /// <summary>
        /// Geometry calls report counts and results through ref long parameters, which the
        /// marshaler passes as pointers to the caller's variables.
        /// </summary>
        [DllImport("IFCEngine.dll")]
        public static extern long initializeModelling(long model, ref long noVertices, ref long noIndices, double scale);

        [DllImport("IFCEngine.dll")]
        public static extern long initializeModellingInstance(long model, ref long noVertices, ref long noIndices, double scale, long instance);

        [DllImport("IFCEngine.dll")]
        public static extern long initializeModellingInstanceEx(long model, ref long noVertices, ref long noIndices, double scale, long instance, long instanceList);

        /// <summary>
        /// The FVF argument is passed through unchanged. pVertices and pIndices are ref long values
        /// shared with the native call.
        /// </summary>
        [DllImport("IFCEngine.dll")]
        public static extern long finalizeModelling(long model, ref long pVertices, ref long pIndices, long FVF);

        [DllImport("IFCEngine.dll")]
        public static extern long getInstanceInModelling(long model, long instance, long mode, ref long startVertex, ref long startIndex, ref long primitiveCount);

        [DllImport("IFCEngine.dll")]
        public static extern long getInstanceDerivedPropertiesInModelling(long model, long instance, ref long height, ref long width, ref long thickness);

        [DllImport("IFCEngine.dll")]
        public static extern long getInstanceDerivedBoundingBox(long model, long instance, ref long Ox, ref long Oy, ref long Oz, ref long Vx, ref long Vy, ref long Vz);

        /// <summary>
        /// Sixteen ref longs, one per cell of a 4×4 transformation matrix, in row-major name order
        /// from _11 to _44.
        /// </summary>
        [DllImport("IFCEngine.dll")]
        public static extern long getInstanceDerivedTransformationMatrix(long model, long instance, ref long _11, ref long _12, ref long _13, ref long _14, ref long _21, ref long _22, ref long _23, ref long _24, ref long _31, ref long _32, ref long _33, ref long _34, ref long _41, ref long _42, ref long _43, ref long _44);

        [DllImport("IFCEngine.dll")]
        public static extern void circleSegments(long circles, long smallCircles);

        [DllImport("IFCEngine.dll")]
        public static extern long getTimeStamp(long model);

        [DllImport("IFCEngine.dll")]
        public static extern string getChangedData(long model, long timeStamp);

        [DllImport("IFCEngine.dll")]
        public static extern void setChangedData(long model, long timeStamp, string changedData);

        [DllImport("IFCEngine.dll")]
        public static extern long internalGetBoundingBox(long model, long instance);

        [DllImport("IFCEngine.dll")]
        public static extern long internalGetCenter(long model, long instance);

        [DllImport("IFCEngine.dll")]
        public static extern void internalSetLink(long instance, string attributeName, long linked_id);

        [DllImport("IFCEngine.dll")]
        public static extern void internalAddAggrLink(long list, long linked_id);

        [DllImport("IFCEngine.dll")]
        public static extern string sdaiGetStringAttrBN(long instance, string attributeName);
        [DllImport("IFCEngine.dll")]
        public static extern long sdaiGetInstanceAttrBN(long instance, string attributeName);
        [DllImport("IFCEngine.dll")]
        public static extern long sdaiGetAggregationAttrBN(long instance, string attributeName);

        /// <summary>
        /// Reads an entry of the file header selected by item index and sub-index into value, in
        /// the form given by valueType.
        /// </summary>
        [DllImport("IFCEngine.dll")]
        public static extern long GetSPFFHeaderItem(long model, long itemIndex, long itemSubIndex, long valueType, ref long value);

        [DllImport("IFCEngine.dll")]
        public static extern long SetSPFFHeaderItem(long model, long itemIndex, long itemSubIndex, long valueType, string value);

        #region Dll functions with ref double and ref long as parameter.
        /// <summary>
        /// Copies value into a one-element array and pins it with fixed, so the garbage collector
        /// cannot move it while native code holds the pointer. It then copies the element back, so
        /// any change made by the native call reaches the caller through ref.
        /// </summary>
        public static unsafe long sdaiCreateADB(long valueType, ref double value)
        {
            var doubles = new[] { value };
            long result;
            // The pointer is valid only inside this fixed block, which is why both the call and
            // the copy-back happen here.
            fixed (double* pValue = doubles)
            {
                result = _sdaiCreateADB(valueType, pValue);
                value = doubles[0];
            }
            return result;
        }

        /// <summary>
        /// Same pin-call-copy-back sequence as the double overload, for a long payload.
        /// </summary>
        public static unsafe long sdaiCreateADB(long valueType, ref long value)
        {
            var longs = new[] { value };
            long result;
            fixed (long* pValue = longs)
            {
                result = _sdaiCreateADB(valueType, pValue);
                value = longs[0];
            }
            return result;
        }

        /// <summary>
        /// Copies the incoming value in, pins it, and lets _sdaiGetAttrBN fill it through the
        /// pointer. The result is read back into the ref parameter, and the native return value is
        /// passed through unchanged.
        /// </summary>
        public static unsafe long sdaiGetAttrBN(long instance, string attributeName, long valueType, ref long value)
        {
            var longs = new[] { value };
            long result;
            fixed (long* pValue = longs)
            {
                // The native function may write through pValue; reading longs[0] afterwards is
                // what moves that result into value.
                result = _sdaiGetAttrBN(instance, attributeName, valueType, pValue);
                value = longs[0];
            }
            return result;
        }
        #endregion
    }
}
