/*
 * Builds IFC entities as attribute dictionaries and registers each one through
 * DhIfcCacheManager.AddInstance, returning the id that call hands back. Higher-level builders call
 * lower-level ones first and embed the returned ids as DhIfcRefValue attributes. A single call
 * such as Project therefore creates a whole tree beneath it: the unit assignment, the units, the
 * geometric context and the world coordinate system. Relationship builders go through
 * AddOrAppendRel, which looks up an existing relationship by its defining attributes and appends
 * new members to it instead of adding a second one. The cache manager is the only shared state,
 * and its Time and Application values feed the owner history. An id of 0 is returned when nothing
 * is created, and 0 is also written as the parent placement when there is none.
 */
using DhAppDhInfoLos;
using DorviNo;
using DhGeometrie;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Drawing;
using TorleVel;

namespace PelveNor
{
    /// <summary>
    /// Bevat generieke ifc entiteiten die vaak gebruikt worden tijdens het genereren van een ifc bestand.
    /// Alle entiteiten worden toegevoegd aan de meegegeven cache manager.
    /// De ids zijn de ids in de cache manager.
    /// </summary>
    public class DhIfcCommonInstances
    {
        /// <summary>
        /// Builds the owner history from a person-and-organization and an application, both created
        /// anew by this call through their own methods. The change action is fixed to ADDED.
        /// </summary>
        public static long OwnerHistory(DhIfcCacheManager cacheManager)
        {
            // CreationDate is whole seconds since 1970-01-01, taken from cacheManager.Time. A Time
            // of 1970-01-02 12:00 gives 129600, and any fractional second is dropped by the cast
            // to long.
            long ownerHistory = cacheManager.AddInstance(
                new DhIfcInstance("IFCOWNERHISTORY", new Dictionary<string, DhIfcValue>()
                {
                    { "OwningUser", new DhIfcRefValue(PersonAndOrganization(cacheManager)) },
                    { "OwningApplication", new DhIfcRefValue(Application(cacheManager)) },
                    { "ChangeAction", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.Enum, "ADDED") },
                    { "CreationDate", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.Integer, (long)(cacheManager.Time - new DateTime(1970, 1, 1)).TotalSeconds) }
                }), isObject: false, forceUnique: false
            );
            return ownerHistory;
        }

        /// <summary>
        /// Pairs a Person with an Organization, building both here. Within OwnerHistory,
        /// Organization is therefore reached twice: once here and once as the application's
        /// developer.
        /// </summary>
        public static long PersonAndOrganization(DhIfcCacheManager cacheManager)
        {
            long personAndOrganization = cacheManager.AddInstance(
                new DhIfcInstance("IFCPERSONANDORGANIZATION", new Dictionary<string, DhIfcValue>()
                {
                    { "ThePerson", new DhIfcRefValue(Person(cacheManager)) },
                    { "TheOrganization", new DhIfcRefValue(Organization(cacheManager)) }
                }), isObject: false, forceUnique: false
            );
            return personAndOrganization;
        }

        /// <summary>
        /// GivenName is the operating-system account name of the running process
        /// (Environment.UserName), so the written person varies with whoever runs the export. Id
        /// and FamilyName are set to empty strings.
        /// </summary>
        public static long Person(DhIfcCacheManager cacheManager)
        {
            long person = cacheManager.AddInstance(
                new DhIfcInstance("IFCPERSON", new Dictionary<string, DhIfcValue>()
                {
                    { "GivenName", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.String, Environment.UserName) },
                    { "Id", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.String, "") },
                    { "FamilyName", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.String, "") },
                }), isObject: false, forceUnique: false
            );
            return person;
        }

        /// <summary>
        /// Both Name and Description take cacheManager.Application, so the organisation is
        /// described only by that one string.
        /// </summary>
        public static long Organization(DhIfcCacheManager cacheManager)
        {
            long organization = cacheManager.AddInstance(
                new DhIfcInstance("IFCORGANIZATION", new Dictionary<string, DhIfcValue>()
                {
                    { "Name", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.String, cacheManager.Application) },
                    { "Description", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.String, cacheManager.Application) }
                }), isObject: false, forceUnique: false);
            return organization;
        }

        /// <summary>
        /// The developer is built through Organization and so carries the same Application string.
        /// Full name and identifier also repeat that string, and the version is the literal "1.0"
        /// rather than a value read from anywhere.
        /// </summary>
        public static long Application(DhIfcCacheManager cacheManager)
        {
            long application = cacheManager.AddInstance(
                new DhIfcInstance("IFCAPPLICATION", new Dictionary<string, DhIfcValue>()
                {
                    { "ApplicationDeveloper", new DhIfcRefValue(Organization(cacheManager)) },
                    { "Version", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.String, "1.0") },
                    { "ApplicationFullName", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.String, cacheManager.Application) },
                    { "ApplicationIdentifier", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.String, cacheManager.Application) }
                }), isObject: false, forceUnique: false
            );
            return application;
        }

        /// <summary>
        /// Collects the unit set the project refers to. Length is in millimetres (METRE with the
        /// MILLI prefix), area and volume are in unprefixed square and cubic metres, and plane
        /// angle is in degrees through ConversionBasedUnit. Every other unit is an unprefixed SI
        /// unit.
        /// </summary>
        public static long UnitAssignment(DhIfcCacheManager cacheManager)
        {
            // Select keeps the array order, so this order becomes the order of the Units list
            // written below.
            long[] units = new long[]
            {
                    SIUnit("LENGTHUNIT", "MILLI", "METRE", cacheManager),
                    SIUnit("AREAUNIT", null, "SQUARE_METRE", cacheManager),
                    SIUnit("VOLUMEUNIT", null, "CUBIC_METRE", cacheManager),
                    ConversionBasedUnit(cacheManager),
                    SIUnit("SOLIDANGLEUNIT", null, "STERADIAN", cacheManager),
                    SIUnit("MASSUNIT", null, "GRAM", cacheManager),
                    SIUnit("TIMEUNIT", null, "SECOND", cacheManager),
                    SIUnit("THERMODYNAMICTEMPERATUREUNIT", null, "DEGREE_CELSIUS", cacheManager),
                    SIUnit("LUMINOUSINTENSITYUNIT", null, "LUMEN", cacheManager),
            };
            long unitAssignment = cacheManager.AddInstance(
                new DhIfcInstance("IFCUNITASSIGNMENT", new Dictionary<string, DhIfcValue>()
                {
                    { "Units", new DhIfcListValue(units.Select(unit => new DhIfcRefValue(unit))) }
                }), isObject: false, forceUnique: false
            );
            return unitAssignment;
        }

        /// <summary>
        /// All three values are written as enumeration values. Prefix is passed through as given,
        /// and every caller in this class except the length unit passes null for an unprefixed
        /// unit.
        /// </summary>
        public static long SIUnit(string unitType, string prefix, string name, DhIfcCacheManager cacheManager)
        {
            long siUnit = cacheManager.AddInstance(
                new DhIfcInstance("IFCSIUNIT", new Dictionary<string, DhIfcValue>()
                {
                    { "UnitType", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.Enum, unitType) },
                    { "Prefix", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.Enum, prefix) },
                    { "Name", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.Enum, name) },
                }), isObject: false, forceUnique: false
            );
            return siUnit;
        }

        /// <summary>
        /// Defines the degree as a plane-angle unit. Its dimensions come from DimensionalExponents,
        /// and MeasureWithUnit supplies the conversion factor that ties it to the radian.
        /// </summary>
        public static long ConversionBasedUnit(DhIfcCacheManager cacheManager)
        {
            long conversionBasedUnit = cacheManager.AddInstance(
                new DhIfcInstance("IFCCONVERSIONBASEDUNIT", new Dictionary<string, DhIfcValue>()
                {
                    { "Dimensions", new DhIfcRefValue(DimensionalExponents(cacheManager)) },
                    { "UnitType", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.Enum, "PLANEANGLEUNIT") },
                    { "Name", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.String, "DEGREE") },
                    { "ConversionFactor", new DhIfcRefValue(MeasureWithUnit(cacheManager)) },
                }), isObject: false, forceUnique: false
            );
            return conversionBasedUnit;
        }

        /// <summary>
        /// All seven exponents are 0, the dimensions of a dimensionless quantity such as an angle.
        /// ConversionBasedUnit and ContextDependentUnit both reference this entity.
        /// </summary>
        public static long DimensionalExponents(DhIfcCacheManager cacheManager)
        {
            long dimensionalExponents = cacheManager.AddInstance(
                new DhIfcInstance("IFCDIMENSIONALEXPONENTS", new Dictionary<string, DhIfcValue>()
                {
                    { "LengthExponent", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.Integer, 0L) },
                    { "MassExponent", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.Integer, 0L) },
                    { "TimeExponent", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.Integer, 0L) },
                    { "ElectricCurrentExponent", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.Integer, 0L) },
                    { "ThermodynamicTemperatureExponent", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.Integer, 0L) },
                    { "AmountOfSubstanceExponent", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.Integer, 0L) },
                    { "LuminousIntensityExponent", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.Integer, 0L) },
                }), isObject: false, forceUnique: false
            );
            return dimensionalExponents;
        }

        /// <summary>
        /// The value is wrapped as an IFCPLANEANGLEMEASURE attribute data block. 0.01745 is one
        /// degree in radians (π/180 ≈ 0.017453) cut to five decimals, paired with a RADIAN SI unit
        /// built by this call.
        /// </summary>
        public static long MeasureWithUnit(DhIfcCacheManager cacheManager)
        {
            long measureWithUnit = cacheManager.AddInstance(
                new DhIfcInstance("IFCMEASUREWITHUNIT", new Dictionary<string, DhIfcValue>()
                {
                    { "ValueComponent", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.AttributeDataBlock, new DhIfcADBValue(DhIfcPrimitiveValueType.Real, "IFCPLANEANGLEMEASURE", 0.01745)) },
                    { "UnitComponent", new DhIfcRefValue(SIUnit("PLANEANGLEUNIT", null, "RADIAN", cacheManager)) },
                }), isObject: false, forceUnique: false
            );
            return measureWithUnit;
        }

        /// <summary>
        /// Returns 0 without creating anything when the name is null or empty. PropertySingleValue
        /// feeds this result straight into its Unit reference, so a property without a unit gets a
        /// reference of 0. Otherwise a user-defined, dimensionless unit carrying the name is added.
        /// </summary>
        public static long ContextDependentUnit(string naam, DhIfcCacheManager cacheManager)
        {
            if (string.IsNullOrEmpty(naam))
            {
                return 0;
            }
            long contextDependentUnit = cacheManager.AddInstance(
                new DhIfcInstance("IFCCONTEXTDEPENDENTUNIT", new Dictionary<string, DhIfcValue>()
                {
                    { "Name", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.String, naam) },
                    { "Dimensions", new DhIfcRefValue(DimensionalExponents(cacheManager)) },
                    { "UnitType", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.Enum, "USERDEFINED") },
                }), isObject: false, forceUnique: false
            );
            return contextDependentUnit;
        }

        /// <summary>
        /// The project links the unit assignment and one geometric representation context, both
        /// built here. It is added with isObject true, as are sites, buildings, storeys, grids,
        /// products and most relationships; what that flag changes is decided inside AddInstance.
        /// </summary>
        public static long Project(string naam, string beschrijving, DhIfcCacheManager cacheManager)
        {
            long project = cacheManager.AddInstance(
                new DhIfcInstance("IFCPROJECT", new Dictionary<string, DhIfcValue>()
                {
                    { "Name", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.String, naam) },
                    { "Description", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.String, beschrijving)},
                    { "UnitsInContext", new DhIfcRefValue(UnitAssignment(cacheManager))  },
                    { "RepresentationContexts", new DhIfcListValue(new[] {
                        new DhIfcRefValue(GeometricRepresentationContext(cacheManager))
                    }) },
                }), isObject: true, forceUnique: false
            );

            return project;
        }

        /// <summary>
        /// The site gets a placement from a fresh DhGeTransformatie, made relative to placement 0
        /// through the two-argument LocalPlacement. Both ids are returned, so Building can place
        /// itself relative to the site. Latitude and longitude are written as four-integer lists in
        /// the order degrees, minutes, seconds, millionths of a second.
        /// </summary>
        public static DhIfcProductIds Site(string naam, DhIfcCompoundPlaneAngleMeasure latitude, DhIfcCompoundPlaneAngleMeasure longitude, double elevation, DhIfcCacheManager cacheManager)
        {
            long sitePlacement = LocalPlacement(new DhGeTransformatie(), cacheManager);

            long site = cacheManager.AddInstance(
                new DhIfcInstance("IfcSite", new Dictionary<string, DhIfcValue>()
                {
                    { "Name", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.String, naam) },
                    { "ObjectPlacement", new DhIfcRefValue(sitePlacement) },
                    { "CompositionType", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.Enum, "ELEMENT") },
                    { "RefLatitude", new DhIfcListValue(new[] { latitude.Degrees, latitude.Minutes, latitude.Seconds, latitude.MillionthSeconds }.Select(coord => new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.Integer, coord))) },
                    { "RefLongitude", new DhIfcListValue(new[] { longitude.Degrees, longitude.Minutes, longitude.Seconds, longitude.MillionthSeconds }.Select(coord => new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.Integer, coord))) },
                    { "RefElevation", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.Real, elevation) },
                }), isObject: true, forceUnique: false
            );

            return new DhIfcProductIds(site, sitePlacement);
        }

        /// <summary>
        /// The building placement is a fresh transformation relative to sitePlacement, which is the
        /// placement id from Site's result. The address is built from the given lines and fields.
        /// Both the building and its placement are returned so that storeys can be placed under it.
        /// </summary>
        public static DhIfcProductIds Building(string naam, IEnumerable<string> adresRegels, string postcode, string stad, string land, long sitePlacement, DhIfcCacheManager cacheManager)
        {
            long buildingPlacement = LocalPlacement(new DhGeTransformatie(), sitePlacement, cacheManager);
            
            long building = cacheManager.AddInstance(
                new DhIfcInstance("IFCBUILDING", new Dictionary<string, DhIfcValue>()
                {
                    { "Name", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.String, naam) },
                    { "ObjectPlacement", new DhIfcRefValue(buildingPlacement) },
                    { "CompositionType", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.Enum, "ELEMENT") },
                    { "BuildingAddress", new DhIfcRefValue(PostalAddress(adresRegels, postcode, stad, land, cacheManager)) },
                }), isObject: true, forceUnique: false
            );
            return new DhIfcProductIds(building, buildingPlacement);
        }

        /// <summary>
        /// AddressLines keeps the order of adresRegels, and an empty sequence gives an empty list.
        /// Town, postal code and country are written as plain strings without change.
        /// </summary>
        public static long PostalAddress(IEnumerable<string> adresRegels, string postcode, string stad, string land, DhIfcCacheManager cacheManager)
        {
           long postalAddress = cacheManager.AddInstance(
                new DhIfcInstance("IFCPOSTALADDRESS", new Dictionary<string, DhIfcValue>()
                {
                    { "AddressLines", new DhIfcListValue(adresRegels.Select(adresRegel => new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.String, adresRegel))) },
                    { "Town", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.String, stad) },
                    { "PostalCode", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.String, postcode) },
                    { "Country", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.String, land) }
                }), isObject: false, forceUnique: false
            );
            return postalAddress;
        }

        /// <summary>
        /// Unlike Site and Building, which create their placement from a transformation, this
        /// method takes an existing placement id from the caller. Elevation is written as given and
        /// is not derived from that placement. The storey is added with forceUnique true.
        /// </summary>
        public static long BuildingStorey(string naam, long placement, double elevation, DhIfcCacheManager cacheManager)
        {
            long buildingStorey = cacheManager.AddInstance(
                new DhIfcInstance("IFCBUILDINGSTOREY", new Dictionary<string, DhIfcValue>()
                {
                    { "Name", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.String, naam) },
                    { "ObjectPlacement", new DhIfcRefValue(placement) },
                    { "CompositionType", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.Enum, "ELEMENT") },
                    { "Elevation", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.Real, elevation) },
                }), isObject: true, forceUnique: true
            );

            return buildingStorey;
        }

        /// <summary>
        /// The grid is placed offsetTovBouwlaag along z, relative to the storey placement
        /// bouwlaagPlacementId. Each dictionary entry becomes one axis, with the key as its tag and
        /// the segment as its curve. horizontaleLijnen fill UAxes and verticaleLijnen fill VAxes,
        /// so an entry "A" in horizontaleLijnen becomes a U axis tagged "A".
        /// </summary>
        public static long Grid(string naam, Dictionary<string, DhGeLijnSegment> horizontaleLijnen, Dictionary<string, DhGeLijnSegment> verticaleLijnen, double offsetTovBouwlaag, long bouwlaagPlacementId, DhIfcCacheManager cacheManager)
        {
            long grid = cacheManager.AddInstance(
                new DhIfcInstance("IFCGRID", new Dictionary<string, DhIfcValue>()
                {
                    { "Name", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.String, naam) },
                    { "ObjectPlacement", new DhIfcRefValue(LocalPlacement(new DhGeTransformatie(new DhGePunt(0, 0, offsetTovBouwlaag)), bouwlaagPlacementId, cacheManager)) },
                    { "UAxes", new DhIfcListValue(horizontaleLijnen.Select(lijn => new DhIfcRefValue(GridAxis(lijn.Key, lijn.Value, cacheManager)))) },
                    { "VAxes", new DhIfcListValue(verticaleLijnen.Select(lijn => new DhIfcRefValue(GridAxis(lijn.Key, lijn.Value, cacheManager)))) }
                }), isObject: true, forceUnique: false
            );
            return grid;
        }

        /// <summary>
        /// The tag is the sanitized name, so A\1 is written as A\\1. The segment is wrapped in a
        /// one-segment DhGePolylijn and written by Polyline2D, which keeps only x and y. SameSense
        /// is always true, and the axis is added with forceUnique true.
        /// </summary>
        public static long GridAxis(string naam, DhGeLijnSegment lijn, DhIfcCacheManager cacheManager)
        {
            long gridAxis = cacheManager.AddInstance(
                new DhIfcInstance("IFCGRIDAXIS", new Dictionary<string, DhIfcValue>()
                {
                    { "AxisTag", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.String, Sanitize(naam)) },
                    { "AxisCurve", new DhIfcRefValue(Polyline2D(new DhGePolylijn(lijn), cacheManager)) },
                    { "SameSense", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.Boolean, true) }
                }), isObject: false, forceUnique: true);
            return gridAxis;
        }

        /// <summary>
        /// Aggregations are found by RelatingObject. Calling (parent 10, child 20) and then (10,
        /// 21) gives one relationship listing 20 and 21, and both calls return its id. Name and
        /// description of a later call are not applied to an existing relationship.
        /// </summary>
        public static long RelAggregates(string naam, string beschrijving, long parentId, long childId, DhIfcCacheManager cacheManager)
        {
            return AddOrAppendRel(
                ifcClass: "IFCRELAGGREGATES",
                definingProperty: "RelatingObject",
                listProperty: "RelatedObjects",
                properties: new Dictionary<string, DhIfcValue>()
                {
                    { "Name", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.String, naam) },
                    { "Description", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.String, beschrijving) },
                    { "RelatingObject", new DhIfcRefValue(parentId) },
                    { "RelatedObjects", new DhIfcListValue(new [] { new DhIfcRefValue(childId)}) }
                }, cacheManager: cacheManager);
        }

        /// <summary>
        /// There is one relationship per material id, and each new instantieId is appended to its
        /// RelatedObjects. The instance comes before the material in the argument order.
        /// </summary>
        public static long RelAssociatesMaterial(string naam, long instantieId, long materiaalId, DhIfcCacheManager cacheManager)
        {
            return AddOrAppendRel(
                ifcClass: "IFCRELASSOCIATESMATERIAL",
                definingProperty: "RelatingMaterial",
                listProperty: "RelatedObjects",
                properties: new Dictionary<string, DhIfcValue>()
                {
                    { "Name", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.String, naam) },
                    { "RelatingMaterial", new DhIfcRefValue(materiaalId) },
                    { "RelatedObjects", new DhIfcListValue(new [] { new DhIfcRefValue(instantieId)}) }
                }, cacheManager: cacheManager);
        }

        /// <summary>
        /// Keyed on RelatingStructure, so every element contained in the same spatial structure
        /// ends up in one relationship. The child id comes before the parent here, the reverse of
        /// RelAggregates.
        /// </summary>
        public static long RelContainedInSpatialStructure(string naam, long childId, long parentId, DhIfcCacheManager cacheManager)
        {
            return AddOrAppendRel(
                ifcClass: "IFCRELCONTAINEDINSPATIALSTRUCTURE",
                definingProperty: "RelatingStructure",
                listProperty: "RelatedElements",
                properties: new Dictionary<string, DhIfcValue>()
                {
                    { "Name", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.String, naam) },
                    { "RelatingStructure", new DhIfcRefValue(parentId) },
                    { "RelatedElements", new DhIfcListValue(new [] { new DhIfcRefValue(childId)}) }
                }, cacheManager: cacheManager);
        }

        /// <summary>
        /// Both ends are single references, so there is no list to append to and each call adds a
        /// new relationship. The void id is the first argument and the host element the second.
        /// </summary>
        public static long RelVoidsElement(string naam, long voidId, long elementId, DhIfcCacheManager cacheManager)
        {
            long relation = cacheManager.AddInstance(
                new DhIfcInstance("IFCRELVOIDSELEMENT", new Dictionary<string, DhIfcValue>()
                {
                    { "Name", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.String, naam) },
                    { "RelatingBuildingElement", new DhIfcRefValue(elementId) },
                    { "RelatedOpeningElement", new DhIfcRefValue(voidId) },
                }), isObject: true, forceUnique: false
            );
            return relation;
        }

        /// <summary>
        /// As with RelVoidsElement, each call adds a new relationship. Here the element comes first
        /// and the opening second, the reverse of RelVoidsElement's argument order.
        /// </summary>
        public static long RelFillsElement(string naam, long elementId, long voidId, DhIfcCacheManager cacheManager)
        {
           long relation = cacheManager.AddInstance(
                new DhIfcInstance("IFCRELFILLSELEMENT", new Dictionary<string, DhIfcValue>()
                {
                    { "Name", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.String, naam) },
                    { "RelatedBuildingElement", new DhIfcRefValue(elementId) },
                    { "RelatingOpeningElement", new DhIfcRefValue(voidId) },
                }), isObject: true, forceUnique: false
            );
            return relation;
        }

        /// <summary>
        /// The boundary surface is built from vlak through ConnectionGeometry. virteel chooses
        /// VIRTUAL when true and PHYSICAL when false, and InternalOrExternalBoundary is always
        /// INTERNAL.
        /// </summary>
        public static long RelSpaceBoundary(string naam, long spaceId, long elementId, DhGePolygoon vlak, bool virtueel, DhIfcCacheManager cacheManager)
        {
            long relation = cacheManager.AddInstance(
                new DhIfcInstance("IFCRELSPACEBOUNDARY", new Dictionary<string, DhIfcValue>()
                {
                    { "Name", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.String, naam) },
                    { "RelatingSpace", new DhIfcRefValue(spaceId) },
                    { "RelatedBuildingElement", new DhIfcRefValue(elementId) },
                    { "ConnectionGeometry", new DhIfcRefValue(ConnectionGeometry(vlak, cacheManager)) },
                    { "PhysicalOrVirtualBoundary", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.Enum, virtueel ? "VIRTUAL": "PHYSICAL")},
                    { "InternalOrExternalBoundary", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.Enum, "INTERNAL")},
                }), isObject: true, forceUnique: false
            );
            return relation;
        }

        public static long RelDefinesByProperties(string naam, long elementId, long propertySetId, DhIfcCacheManager cacheManager)
        {
            // A propertySetId of 0 is what PropertySet returns for an empty property list.
            // Returning 0 here without adding anything lets the two calls be chained without a
            // check.
            if (propertySetId == 0) return 0;
            // Keyed on RelatingPropertyDefinition, so every element linked to the same property
            // set shares one relationship.
            return AddOrAppendRel(
                ifcClass: "IFCRELDEFINESBYPROPERTIES",
                definingProperty: "RelatingPropertyDefinition",
                listProperty: "RelatedObjects",
                properties: new Dictionary<string, DhIfcValue>()
                {
                    { "Name", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.String, naam) },
                    { "RelatedObjects", new DhIfcListValue(new [] { new DhIfcRefValue(elementId)}) },
                    { "RelatingPropertyDefinition", new DhIfcRefValue(propertySetId) }
                }, cacheManager: cacheManager);
        }

        /// <summary>
        /// Keyed on RelatingType, so all elements of one type are gathered in a single
        /// relationship's RelatedObjects.
        /// </summary>
        public static long RelDefinesByType(string naam, long typeId, long elementId, DhIfcCacheManager cacheManager)
        {
           return AddOrAppendRel(
                ifcClass: "IFCRELDEFINESBYTYPE",
                definingProperty: "RelatingType",
                listProperty: "RelatedObjects",
                properties: new Dictionary<string, DhIfcValue>()
                {
                    { "Name", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.String, naam) },
                    { "RelatingType", new DhIfcRefValue(typeId) },
                    { "RelatedObjects", new DhIfcListValue(new [] { new DhIfcRefValue(elementId)}) }
                }, cacheManager: cacheManager);
        }

        /// <summary>
        /// Layer assignments are found by Name alone, so every representation assigned to a layer
        /// of the same name is appended to one assignment's AssignedItems. Unlike the other
        /// relationships, this one passes isObject false.
        /// </summary>
        public static long PresentationLayerAssignment(string naam, long representationId, DhIfcCacheManager cacheManager)
        {
            return AddOrAppendRel(
                ifcClass: "IFCPRESENTATIONLAYERASSIGNMENT",
                definingProperty: "Name",
                listProperty: "AssignedItems",
                properties: new Dictionary<string, DhIfcValue>()
                {
                    { "Name", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.String, naam) },
                    { "AssignedItems", new DhIfcListValue(new [] { new DhIfcRefValue(representationId)}) }
                }, cacheManager: cacheManager, isObject: false);
        }

        /// <returns>Het id van toegevoegde of gewijzigde instantie</returns>
        private static long AddOrAppendRel(string ifcClass, string definingProperty, string listProperty, Dictionary<string, DhIfcValue> properties, DhIfcCacheManager cacheManager, bool isObject = true)
        {
            // Single-key form: wraps the one defining property in an array and delegates to the
            // general overload.
            return AddOrAppendRel(ifcClass, new[] { definingProperty }, listProperty, properties, cacheManager, isObject);
        }

        /// <summary>
        /// Looks for an instance of ifcClass whose defining attributes equal the values in
        /// properties. FindInstance returns its id together with its aggregations keyed by
        /// attribute name. Every name in definingProperties must be a key of properties, or the
        /// dictionary indexer throws KeyNotFoundException.
        /// </summary>
        private static long AddOrAppendRel(string ifcClass, IEnumerable<string> definingProperties, string listProperty, Dictionary<string, DhIfcValue> properties, DhIfcCacheManager cacheManager, bool isObject = true)
        {
            Dictionary<string, DhIfcAggregation> rel = null;
            long id = cacheManager.FindInstance(ifcClass, definingProperties.ToDictionary(prop => prop, prop => properties[prop]), out rel);
            // A null rel means there was no match. The id from FindInstance is then ignored, and
            // the full property set is added as a new instance.
            if(rel == null)
            {
                return cacheManager.AddInstance(
                    new DhIfcInstance(ifcClass, properties), isObject: isObject, forceUnique: false);
            }

            // properties[listProperty] must be a DhIfcListValue, or the cast throws
            // InvalidCastException. Only reference values in it are taken, and all other
            // attributes of the existing instance are left unchanged.
            IEnumerable<long> newReferences = ((DhIfcListValue)properties[listProperty]).Values.OfType<DhIfcRefValue>().Select(v => v.Reference);
            foreach (long reference in newReferences)
            {
                // A reference already present is skipped, so repeating a call with the same child
                // does not duplicate it. Items is updated together with the stored aggregate, so a
                // duplicate within this same list is also caught by the check.
                if (!rel[listProperty].Items.Contains(reference))
                {
                    rel[listProperty].Items.Add(reference);
                    DhIfcDll.sdaiAppend(rel[listProperty].Id, 6, reference);
                }
            }
            // Returns the id of the existing instance that was extended.
            return id;
        }

        /// <summary>
        /// The name is escaped by Sanitize, so a null name throws NullReferenceException.
        /// </summary>
        public static long Material(string naam, DhIfcCacheManager cacheManager)
        {
            long material = cacheManager.AddInstance(
                new DhIfcInstance("IFCMATERIAL", new Dictionary<string, DhIfcValue>()
                {
                    { "Name", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.String, Sanitize(naam)) }
                }), isObject: false, forceUnique: false);
            return material;
        }

        /// <summary>
        /// Adds the material, then a definition representation that points back to it. The
        /// representation's id is discarded, and only the material id is returned.
        /// </summary>
        public static long Material(string naam, DhGeTekenStijl tekenstijl, DhIfcCacheManager cacheManager)
        {
            long material = Material(naam, cacheManager);
            MaterialDefinitionRepresentation(material, tekenstijl, cacheManager);
            return material;
        }

        public static long MaterialLayer(DhIfcMaterialLayer laag, DhIfcCacheManager cacheManager)
        {
            // The styled overload is used only when HeeftTekenstijl is set. Otherwise a plain
            // material with the layer name is created.
            long material = laag.HeeftTekenstijl ? Material(laag.Naam, laag.Tekenstijl, cacheManager) : Material(laag.Naam, cacheManager);
            // LayerThickness is Dikte written unchanged, in whatever length unit the caller uses.
            long materialLayer = cacheManager.AddInstance(
                new DhIfcInstance("IFCMATERIALLAYER", new Dictionary<string, DhIfcValue>()
                {
                    { "Material", new DhIfcRefValue(material) },
                    { "LayerThickness", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.Real, laag.Dikte) }
                }), isObject: false, forceUnique: false)
            ;
            return materialLayer;
        }

        /// <summary>
        /// Builds one material layer per entry of lagen, keeping their order, and names the set
        /// naam. An empty sequence gives a set with no layers.
        /// </summary>
        public static long MaterialLayerSet(string naam, IEnumerable<DhIfcMaterialLayer> lagen, DhIfcCacheManager cacheManager)
        {
            long material = cacheManager.AddInstance(
                new DhIfcInstance("IFCMATERIALLAYERSET", new Dictionary<string, DhIfcValue>()
                {
                    { "MaterialLayers", new DhIfcListValue(lagen.Select(laag => new DhIfcRefValue(MaterialLayer(laag, cacheManager)))) },
                    { "LayerSetName", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.String, naam) }
                }), isObject: false, forceUnique: false)
            ;
            return material;
        }

        /// <summary>
        /// Expects a layer-set id such as MaterialLayerSet returns. Layers run along AXIS2 in the
        /// positive sense, starting offset from the reference line.
        /// </summary>
        public static long MaterialLayerSetUsage(long layerSetId, double offset, DhIfcCacheManager cacheManager)
        {
            long layerSetUsage = cacheManager.AddInstance(
                new DhIfcInstance("IFCMATERIALLAYERSETUSAGE", new Dictionary<string, DhIfcValue>()
                {
                    { "ForLayerSet", new DhIfcRefValue(layerSetId) },
                    { "LayerSetDirection", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.Enum, "AXIS2") },
                    { "DirectionSense", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.Enum, "POSITIVE") },
                    { "OffsetFromReferenceLine", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.Real, offset) },
                }), isObject: false, forceUnique: false
            );
            return layerSetUsage;
        }

        /// <summary>
        /// The name falls back to "lucht" when tekenstijl is null or its Naam is null. A null
        /// tekenstijl is still passed on down the chain to FillAreaStyle, which builds its own
        /// fallback fill for it.
        /// </summary>
        public static long MaterialDefinitionRepresentation(long materialId, DhGeTekenStijl tekenstijl, DhIfcCacheManager cacheManager)
        {
            long materialDefinitionRepresentation = cacheManager.AddInstance(
                new DhIfcInstance("IFCMATERIALDEFINITIONREPRESENTATION", new Dictionary<string, DhIfcValue>()
                {
                    { "Name", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.String, Sanitize(tekenstijl?.Naam ?? "lucht")) },
                    { "Representations", new DhIfcListValue(new[] { new DhIfcRefValue(StyledRepresentation(tekenstijl, cacheManager)) }) },
                    { "RepresentedMaterial", new DhIfcRefValue(materialId) },
                }), isObject: false, forceUnique: false
            );

            return materialDefinitionRepresentation;
        }

        /// <summary>
        /// Uses the model geometric context and one styled item that carries the fill style. The
        /// chain continues from StyledItem to PresentationStyleAssignment and then to
        /// FillAreaStyle.
        /// </summary>
        public static long StyledRepresentation(DhGeTekenStijl tekenstijl, DhIfcCacheManager cacheManager)
        {
            long styledRepresentation = cacheManager.AddInstance(
                new DhIfcInstance("IFCSTYLEDREPRESENTATION", new Dictionary<string, DhIfcValue>()
                {
                    { "ContextOfItems", new DhIfcRefValue(GeometricRepresentationContext(cacheManager)) },
                    { "Items", new DhIfcListValue(new[] { new DhIfcRefValue(StyledItem(tekenstijl, cacheManager)) }) },
                }), isObject: false, forceUnique: false
            );

            return styledRepresentation;
        }

        /// <summary>
        /// Attaches a colour to an existing representation item. The colour reaches it through
        /// PresentationStyleAssignment, SurfaceStyle, SurfaceStyleRendering and ColourRgb, each
        /// built by this call.
        /// </summary>
        public static long StyledItem(long representationId, Color color, DhIfcCacheManager cacheManager)
        {
            long styledItem = cacheManager.AddInstance(
                new DhIfcInstance("IFCSTYLEDITEM", new Dictionary<string, DhIfcValue>()
                {
                    { "Item", new DhIfcRefValue(representationId) },
                    { "Styles", new DhIfcListValue(new[] { new DhIfcRefValue(PresentationStyleAssignment(color, cacheManager)) }) },
                }), isObject: false, forceUnique: false
            );

            return styledItem;
        }

        /// <summary>
        /// Has no Item attribute, unlike the overload above; StyledRepresentation uses it to
        /// describe a material's fill.
        /// </summary>
        public static long StyledItem(DhGeTekenStijl tekenstijl, DhIfcCacheManager cacheManager)
        {
            long styledItem = cacheManager.AddInstance(
                new DhIfcInstance("IFCSTYLEDITEM", new Dictionary<string, DhIfcValue>()
                {
                    { "Styles", new DhIfcListValue(new[] { new DhIfcRefValue(PresentationStyleAssignment(tekenstijl, cacheManager)) }) },
                }), isObject: false, forceUnique: false
            );

            return styledItem;
        }

        /// <summary>
        /// Wraps a single surface style made from the colour.
        /// </summary>
        public static long PresentationStyleAssignment(Color color, DhIfcCacheManager cacheManager)
        {
            long presentationStyleAssignment = cacheManager.AddInstance(
                new DhIfcInstance("IFCPRESENTATIONSTYLEASSIGNMENT", new Dictionary<string, DhIfcValue>()
                {
                    { "Styles", new DhIfcListValue(new[] { new DhIfcRefValue(SurfaceStyle(color, cacheManager)) }) },
                }), isObject: false, forceUnique: false
            );

            return presentationStyleAssignment;
        }

        /// <summary>
        /// Wraps a single fill-area style made from the drawing style, which may be null.
        /// </summary>
        public static long PresentationStyleAssignment(DhGeTekenStijl tekenstijl, DhIfcCacheManager cacheManager)
        {
            long presentationStyleAssignment = cacheManager.AddInstance(
                new DhIfcInstance("IFCPRESENTATIONSTYLEASSIGNMENT", new Dictionary<string, DhIfcValue>()
                {
                    { "Styles", new DhIfcListValue(new[] { new DhIfcRefValue(FillAreaStyle(tekenstijl, cacheManager)) }) },
                }), isObject: false, forceUnique: false
            );

            return presentationStyleAssignment;
        }

        /// <summary>
        /// Side BOTH applies the style to both sides of a surface, with one rendering style that
        /// holds the colour.
        /// </summary>
        public static long SurfaceStyle(Color color, DhIfcCacheManager cacheManager)
        {
            long surfaceStyle = cacheManager.AddInstance(
                new DhIfcInstance("IFCSURFACESTYLE", new Dictionary<string, DhIfcValue>()
                {
                    { "Side", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.Enum, "BOTH") },
                    { "Styles", new DhIfcListValue(new[] { new DhIfcRefValue(SurfaceStyleRendering(color, cacheManager)) }) },
                }), isObject: false, forceUnique: false
            );
            return surfaceStyle;
        }

        public static long SurfaceStyleRendering(Color color, DhIfcCacheManager cacheManager)
        {
            // Transparency comes from alpha as 1 − A/255: alpha 255 gives 0, alpha 0 gives 1, and
            // alpha 64 gives about 0.749. The colour itself is passed to ColourRgb, which writes
            // only R, G and B.
            long surfaceStyleRendering = cacheManager.AddInstance(
                new DhIfcInstance("IFCSURFACESTYLERENDERING", new Dictionary<string, DhIfcValue>()
                {
                    { "SurfaceColour", new DhIfcRefValue(ColourRgb(color, cacheManager)) },
                    { "Transparency", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.Real, 1.0 - color.A / 255.0)},
                    { "ReflectanceMethod", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.Enum, "NOTDEFINED")},
                }), isObject: false, forceUnique: false
            );
            return surfaceStyleRendering;
        }

        /// <summary>
        /// Builds the fill-area style for a drawing style from its hatch patterns and solid fills.
        /// A null style gets a single-colour fallback instead.
        /// </summary>
        public static long FillAreaStyle(DhGeTekenStijl tekenstijl, DhIfcCacheManager cacheManager)
        {
            var hatchings = new List<DhIfcRefValue>();
            List<DhIfcRefValue> fillStyles;
            // ColourRgb writes only R, G and B, and Color.Transparent is white with alpha 0, so
            // this fallback colour is written as 1, 1, 1.
            if (tekenstijl == null)
            {
                // lucht
                fillStyles = new List<DhIfcRefValue>() { new DhIfcRefValue(ColourRgb(Color.Transparent, cacheManager)) };
            }
            else
            {
                // Each hatch pattern whose SchaalSet[0] is set gives one hatching per line style,
                // so a pattern with two line styles gives two hatchings. Patterns whose flag is
                // not set are left out.
                hatchings = tekenstijl.VlakStijl.OfType<DhGeVlakArcering>().Where(arcering => arcering.SchaalSet[0]).SelectMany(arcering => arcering.LijnStijl, 
                    (arcering, lijnstijl) => new DhIfcRefValue(FillAreaStyleHatching(arcering, lijnstijl, cacheManager))).ToList();

                // Each solid fill whose SchaalSet[0] is set becomes one colour entry.
                fillStyles = tekenstijl.VlakStijl.OfType<DhGeVlakMassief>().Where(kleur => kleur.SchaalSet[0]).Select(kleur => new DhIfcRefValue(ColourRgb(kleur.Kleur, cacheManager))).ToList();
            }

            // Hatchings are listed before colours. One hatch with two line styles plus one solid
            // fill gives three entries: two hatchings, then one colour. If nothing passes the flag
            // check, the list is empty.
            long fillAreaStyle = cacheManager.AddInstance(
                new DhIfcInstance("IFCFILLAREASTYLE", new Dictionary<string, DhIfcValue>()
                {
                    { "Name", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.String, Sanitize(tekenstijl?.Naam ?? "lucht")) },
                    { "FillStyles", new DhIfcListValue(hatchings.Concat(fillStyles)) }
                }), isObject: false, forceUnique: false
            );
            return fillAreaStyle;
        }

        public static long FillAreaStyleHatching(DhGeVlakArcering arcering, DhGeSchaalLijnStijl lijnstijl, DhIfcCacheManager cacheManager)
        {
            // The spacing point (RepeteerParallel, RepeteerLoodrecht, 0) is rotated about z by
            // Hoek so that the repeat vector follows the hatch direction. Only its x and y go into
            // the repeat factor.
            DhGeTransformatie transformatie = new DhGeTransformatie();
            transformatie.RoteerZ(arcering.Hoek);
            DhGePunt punt = new DhGePunt(arcering.RepeteerParallel, arcering.RepeteerLoodrecht, 0) * transformatie;

            // HatchLineAngle converts Hoek from radians to degrees, so a Hoek of π/4 is written as
            // 45. The reference point is a 2D point at StartX, StartY.
            long hatching = cacheManager.AddInstance(
                new DhIfcInstance("IFCFILLAREASTYLEHATCHING", new Dictionary<string, DhIfcValue>()
                {
                    { "HatchLineAppearance", new DhIfcRefValue(CurveStyle(lijnstijl, cacheManager)) },
                    { "StartOfNextHatchLine", new DhIfcRefValue(OneDirectionRepeatFactor(punt.x, punt.y, cacheManager)) },
                    { "PointOfReferenceHatchLine", new DhIfcRefValue(CartesianPoint2D(arcering.StartX, arcering.StartY, cacheManager)) },
                    { "HatchLineAngle", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.Real, arcering.Hoek * 180 / Math.PI)}
                }), isObject: false, forceUnique: false
            );
            return hatching;
        }

        /// <summary>
        /// Channels are scaled from 0–255 to 0–1: R 51 gives 0.2, and 255 gives 1.0. Alpha is not
        /// written here; SurfaceStyleRendering turns it into a transparency.
        /// </summary>
        public static long ColourRgb(Color color, DhIfcCacheManager cacheManager)
        {
            long colorRgb = cacheManager.AddInstance(
                new DhIfcInstance("IFCCOLOURRGB", new Dictionary<string, DhIfcValue>()
                {
                    { "Red", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.Real, color.R / 255.0) },
                    { "Green", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.Real, color.G / 255.0) },
                    { "Blue", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.Real, color.B / 255.0) },
                }), isObject: false, forceUnique: false
            );

            return colorRgb;
        }

        /// <summary>
        /// The font comes from the line style's dash style and the colour from ColourRgb. No line
        /// width is written.
        /// </summary>
        public static long CurveStyle(DhGeSchaalLijnStijl lijnstijl, DhIfcCacheManager cacheManager)
        {
            long curveStyle = cacheManager.AddInstance(
                new DhIfcInstance("IFCCURVESTYLE", new Dictionary<string, DhIfcValue>()
                {
                    { "CurveFont", new DhIfcRefValue(DraughtingPreDefinedCurveFont(lijnstijl.LijnType, cacheManager)) },
                    { "CurveColour", new DhIfcRefValue(ColourRgb(lijnstijl.Kleur, cacheManager)) }
                }), isObject: false, forceUnique: false
            );
            return curveStyle;
        }

        public static long DraughtingPreDefinedCurveFont(System.Drawing.Drawing2D.DashStyle dashStyle, DhIfcCacheManager cacheManager)
        {
            // Maps dash styles to predefined font names. Solid, Custom and any other value fall
            // through to "continuous".
            string ifcLijnType = dashStyle switch
            {
                System.Drawing.Drawing2D.DashStyle.Dot => "dotted",
                System.Drawing.Drawing2D.DashStyle.DashDotDot => "chain double dash",
                System.Drawing.Drawing2D.DashStyle.DashDot => "chain",
                System.Drawing.Drawing2D.DashStyle.Dash => "dashed",
                _ => "continuous",
            };

            long curveFont = cacheManager.AddInstance(
                new DhIfcInstance("IFCDRAUGHTINGPREDEFINEDCURVEFONT", new Dictionary<string, DhIfcValue>()
                {
                    { "Name", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.String, ifcLijnType) }
                }), isObject: false, forceUnique: false
            );
            return curveFont;
        }

        /// <summary>
        /// Wraps a vector built from x and y. The repeat offset for a hatching comes from
        /// FillAreaStyleHatching.
        /// </summary>
        public static long OneDirectionRepeatFactor(double x, double y, DhIfcCacheManager cacheManager)
        {
            long factor = cacheManager.AddInstance(
                new DhIfcInstance("IFCONEDIRECTIONREPEATFACTOR", new Dictionary<string, DhIfcValue>()
                {
                    { "RepeatFactor", new DhIfcRefValue(Vector(x, y, cacheManager)) },
                }), isObject: false, forceUnique: false
            );
            return factor;
        }

        /// <summary>
        /// The direction gets the raw (x, y) and the magnitude gets its length, so (3, 4) gives
        /// ratios 3, 4 and magnitude 5. Input (0, 0) gives magnitude 0 and a zero direction.
        /// </summary>
        public static long Vector(double x, double y, DhIfcCacheManager cacheManager)
        {
            long vector = cacheManager.AddInstance(
                new DhIfcInstance("IFCVECTOR", new Dictionary<string, DhIfcValue>()
                {
                    { "Orientation", new DhIfcRefValue(Direction(x, y, cacheManager)) },
                    { "Magnitude", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.Real, Math.Sqrt(x * x + y * y)) },
                }), isObject: false, forceUnique: false
            );
            return vector;
        }

        /// <summary>
        /// A 3D model context with precision 0.00001, a world coordinate system at the origin and
        /// true north along (0, 1, 0). Each caller rebuilds it by calling this method, and
        /// forceUnique is false, so whether they all get the same id is decided by AddInstance.
        /// </summary>
        public static long GeometricRepresentationContext(DhIfcCacheManager cacheManager)
        {
            long context = cacheManager.AddInstance(
                new DhIfcInstance("IFCGEOMETRICREPRESENTATIONCONTEXT", new Dictionary<string, DhIfcValue>()
                {
                    { "ContextType", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.String, "Model") },
                    { "CoordinateSpaceDimension", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.Integer, 3L) },
                    { "Precision", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.Real, 0.00001) },
                    { "WorldCoordinateSystem", new DhIfcRefValue(WorldCoordinateSystem(cacheManager)) },
                    { "TrueNorth", new DhIfcRefValue(Direction(0, 1, 0, cacheManager)) }
                }), isObject: false, forceUnique: false
            );
            return context;
        }

        /// <summary>
        /// Only Location (0, 0, 0) is given. Axis and RefDirection are left out.
        /// </summary>
        public static long WorldCoordinateSystem(DhIfcCacheManager cacheManager)
        {
            long location = cacheManager.AddInstance(
                new DhIfcInstance("IFCAXIS2PLACEMENT3D", new Dictionary<string, DhIfcValue>()
                {
                    { "Location", new DhIfcRefValue(CartesianPoint(0, 0, 0, cacheManager))}
                }), isObject: false, forceUnique: false
            );
            return location;
        }

        public static long CartesianPoint(DhGePunt punt, DhIfcCacheManager cacheManager, bool forceUnique = false)
        {
            // Forwards x, y and z together with the forceUnique flag.
            return CartesianPoint(punt.x, punt.y, punt.z, cacheManager, forceUnique);
        }

        /// <summary>
        /// Writes three real coordinates. forceUnique defaults to false, and PolyLoop passes true
        /// for face points.
        /// </summary>
        public static long CartesianPoint(double x, double y, double z, DhIfcCacheManager cacheManager, bool forceUnique = false)
        {
            long point = cacheManager.AddInstance(
                new DhIfcInstance("IFCCARTESIANPOINT", new Dictionary<string, DhIfcValue>()
                {
                    { "Coordinates", new DhIfcListValue(new[] { x, y, z }.Select(coord => new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.Real, coord))) }
                }), isObject: false, forceUnique: forceUnique);

            return point;
        }

        /// <summary>
        /// Writes only two coordinates. Profiles, curve points, trims and hatch reference points
        /// all use this form.
        /// </summary>
        public static long CartesianPoint2D(double x, double y, DhIfcCacheManager cacheManager)
        {
            long point = cacheManager.AddInstance(
                new DhIfcInstance("IFCCARTESIANPOINT", new Dictionary<string, DhIfcValue>()
                {
                    { "Coordinates", new DhIfcListValue(new[] { x, y }.Select(coord => new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.Real, coord))) }
                }), isObject: false, forceUnique: false);

            return point;
        }

        public static long Direction(DhGePunt richting, DhIfcCacheManager cacheManager)
        {
            // Forwards all three components as direction ratios; they are not normalised here.
            return Direction(richting.x, richting.y, richting.z, cacheManager);
        }

        /// <summary>
        /// A two-ratio direction, used by Vector for hatch repeat vectors.
        /// </summary>
        public static long Direction(double x, double y, DhIfcCacheManager cacheManager)
        {
            long direction = cacheManager.AddInstance(
                new DhIfcInstance("IFCDIRECTION", new Dictionary<string, DhIfcValue>()
                {
                    { "DirectionRatios", new DhIfcListValue(new[] { x, y }.Select(coord => new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.Real, coord))) }
                }), isObject: false, forceUnique: false
            );
            return direction;
        }

        /// <summary>
        /// A three-ratio direction, written as given without normalising.
        /// </summary>
        public static long Direction(double x, double y, double z, DhIfcCacheManager cacheManager)
        {
            long direction = cacheManager.AddInstance(
                new DhIfcInstance("IFCDIRECTION", new Dictionary<string, DhIfcValue>()
                {
                    { "DirectionRatios", new DhIfcListValue(new[] { x, y, z }.Select(coord => new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.Real, coord))) }
                }), isObject: false, forceUnique: false
            );
            return direction;
        }

        public static long LocalPlacement(DhGeTransformatie transformatie, DhIfcCacheManager cacheManager)
        {
            // Passes 0 as the parent placement, for placements that have no parent.
            return LocalPlacement(transformatie, 0, cacheManager);
        }

        /// <summary>
        /// Turns the transformation into an axis placement and links it to relativeTo, writing 0 as
        /// a reference of 0. forceUnique applies only to the placement itself; the axis placement
        /// under it is added with false.
        /// </summary>
        public static long LocalPlacement(DhGeTransformatie transformatie, long relativeTo, DhIfcCacheManager cacheManager, bool forceUnique = false)
        {
            long placement = cacheManager.AddInstance(
                new DhIfcInstance("IFCLOCALPLACEMENT", new Dictionary<string, DhIfcValue>()
                {
                    { "RelativePlacement", new DhIfcRefValue(Axis2Placement3D(transformatie, cacheManager)) },
                    { "PlacementRelTo", new DhIfcRefValue(relativeTo) }
                }), isObject: false, forceUnique: forceUnique
            );
            return placement;
        }

        /// <summary>
        /// Writes only a location and no reference direction; Circle uses it for the circle's
        /// centre.
        /// </summary>
        public static long Axis2Placement2D(double x, double y, DhIfcCacheManager cacheManager)
        {
            long axis2Placement = cacheManager.AddInstance(
                new DhIfcInstance("IFCAXIS2PLACEMENT2D", new Dictionary<string, DhIfcValue>()
                {
                    { "Location", new DhIfcRefValue(CartesianPoint2D(x, y, cacheManager)) },
                }), isObject: false, forceUnique: false
            );
            return axis2Placement;
        }

        public static long Axis2Placement3D(DhGeTransformatie transformatie, DhIfcCacheManager cacheManager)
        {
            // The transformation's columns are read as the local axes and the origin. Column 0
            // becomes RefDirection, column 2 becomes Axis, and column 3 becomes Location; column
            // 1, the y axis, is not written. For an identity transformation this gives location
            // (0, 0, 0), axis (0, 0, 1) and reference direction (1, 0, 0).
            var kolommen = transformatie.GeefKolommen();
            var referenceDirectionVector = kolommen[0]; // x-as
            var zAxisVector = kolommen[2]; // z-as
            var locationVector = kolommen[3]; // origo

            long axis2Placement = cacheManager.AddInstance(
                new DhIfcInstance("IFCAXIS2PLACEMENT3D", new Dictionary<string, DhIfcValue>()
                {
                    { "Location", new DhIfcRefValue(CartesianPoint(locationVector, cacheManager)) },
                    { "Axis", new DhIfcRefValue(Direction(zAxisVector, cacheManager)) },
                    { "RefDirection", new DhIfcRefValue(Direction(referenceDirectionVector, cacheManager)) },
                }), isObject: false, forceUnique: false
            );
            return axis2Placement;
        }

        /// <summary>
        /// Writes one reference per representation id, in input order, and is added with
        /// forceUnique true.
        /// </summary>
        public static long ProductDefinitionShape(IEnumerable<long> representations, DhIfcCacheManager cacheManager)
        {
            long shape = cacheManager.AddInstance(
                new DhIfcInstance("IFCPRODUCTDEFINITIONSHAPE", new Dictionary<string, DhIfcValue>()
                {
                    { "Representations", new DhIfcListValue(representations.Select(representation => new DhIfcRefValue(representation))) }
                }), isObject: false, forceUnique: true);
            return shape;
        }

        /// <summary>
        /// Identifier and type are written as the given strings. The items are referenced in input
        /// order, and the context comes from GeometricRepresentationContext.
        /// </summary>
        public static long ShapeRepresentation(string identifier, string type, IEnumerable<long> items, DhIfcCacheManager cacheManager)
        {
            long shape = cacheManager.AddInstance(
                new DhIfcInstance("IFCSHAPEREPRESENTATION", new Dictionary<string, DhIfcValue>()
                {
                    { "ContextOfItems", new DhIfcRefValue(GeometricRepresentationContext(cacheManager)) },
                    { "RepresentationIdentifier", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.String, identifier) },
                    { "RepresentationType", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.String, type) },
                    { "Items", new DhIfcListValue(items.Select(item => new DhIfcRefValue(item))) }
                }), isObject: false, forceUnique: true);
            return shape;
        }

        /// <summary>
        /// The profile is written in 2D, as only x and y of its points pass through Polyline2D, and
        /// it is positioned by SketchPlane. The extrusion direction is the normal of the profile's
        /// base plane, and the depth is ExtrusionLength.
        /// </summary>
        public static long ExtrudedAreaSolid(DhGeExtrudedPolygon extrusie, DhIfcCacheManager cacheManager)
        {
            long solid = cacheManager.AddInstance(
                new DhIfcInstance("IFCEXTRUDEDAREASOLID", new Dictionary<string, DhIfcValue>()
                {
                    { "SweptArea", new DhIfcRefValue(ArbitraryClosedProfileDef(extrusie.Profiel, cacheManager)) },
                    { "Position", new DhIfcRefValue(Axis2Placement3D(extrusie.SketchPlane, cacheManager)) },
                    { "ExtrudedDirection", new DhIfcRefValue(Direction(extrusie.Profiel.GeefBasisVlak().Normaal, cacheManager)) },
                    { "Depth", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.Real, extrusie.ExtrusionLength) }
                }), isObject: false, forceUnique: false
            );
            return solid;
        }

        /// <summary>
        /// An AREA profile whose outer curve comes from Polyline2D. No inner curves are written.
        /// </summary>
        public static long ArbitraryClosedProfileDef(DhGePolylijn polylijn, DhIfcCacheManager cacheManager)
        {
            long profileDef = cacheManager.AddInstance(
                new DhIfcInstance("IFCARBITRARYCLOSEDPROFILEDEF", new Dictionary<string, DhIfcValue>()
                {
                    { "ProfileType", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.Enum, "AREA") },
                    { "OuterCurve", new DhIfcRefValue(Polyline2D(polylijn, cacheManager)) }
                }), isObject: false, forceUnique: false
            );
            return profileDef;
        }

        public static long Polyline2D(DhGePolylijn polylijn, DhIfcCacheManager cacheManager)
        {
            // If every segment is a straight DhGeLijnSegment, one polyline through PolylijnPunten
            // is written, keeping only x and y. An empty segment list also takes this branch,
            // because All returns true on an empty sequence.
            if (polylijn.Segmenten.All(segment => segment is DhGeLijnSegment))
            {
                return cacheManager.AddInstance(
                    new DhIfcInstance("IFCPOLYLINE", new Dictionary<string, DhIfcValue>()
                    {
                        { "Points", new DhIfcListValue(polylijn.PolylijnPunten.Select(punt => new DhIfcRefValue(CartesianPoint2D(punt.x, punt.y, cacheManager)))) }
                    }), isObject: false, forceUnique: false
                );
            }

            // With at least one non-straight segment, each segment becomes its own composite-curve
            // segment, straight ones included.
            return cacheManager.AddInstance(
                new DhIfcInstance("IFCCOMPOSITECURVE", new Dictionary<string, DhIfcValue>()
                {
                    { "Segments", new DhIfcListValue(polylijn.Segmenten.Select(segment => new DhIfcRefValue(CompositeCurveSegment(segment, cacheManager)))) },
                    { "SelfIntersect", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.Boolean, false) },
                }), isObject: false, forceUnique: false
            );
        }

        /// <summary>
        /// Transition is CONTINUOUS and SameSense is true. The parent curve comes from Segment,
        /// which throws for unsupported segment types.
        /// </summary>
        public static long CompositeCurveSegment(DhGeSegment segment, DhIfcCacheManager cacheManager)
        {
            long compositeCurveSegment = cacheManager.AddInstance(
                new DhIfcInstance("IFCCOMPOSITECURVESEGMENT", new Dictionary<string, DhIfcValue>()
                {
                    { "Transition", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.Enum, "CONTINUOUS") },
                    { "SameSense", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.Boolean, true) },
                    { "ParentCurve", new DhIfcRefValue(Segment(segment, cacheManager)) }
                }), isObject: false, forceUnique: false
            );

            return compositeCurveSegment;
        }

        // curves
        public static long Segment(DhGeSegment segment, DhIfcCacheManager cacheManager)
        {
            // A straight segment becomes a two-point polyline from its begin point to its end
            // point, written in 2D.
            if (segment is DhGeLijnSegment)
            {
                return cacheManager.AddInstance(
                    new DhIfcInstance("IFCPOLYLINE", new Dictionary<string, DhIfcValue>()
                    {
                        { "Points", new DhIfcListValue(new[] { segment.BeginPunt, segment.EindPunt }.Select(punt => new DhIfcRefValue(CartesianPoint2D(punt.x, punt.y, cacheManager)))) }
                    }), isObject: false, forceUnique: false);
            }

            // An arc becomes its circle, trimmed at its begin and end points, with CARTESIAN
            // trimming.
            if (segment is DhGeBoogSegment)
            {
                var boog = segment as DhGeBoogSegment;
                // The sense flag comes from the orientation of the triangle begin, mid-point, end.
                // A Tekenrichting of 0 or more sets SenseAgreement to true.
                bool clockwise = new DhGePolygoon(new[] { segment.BeginPunt, segment.GeefTussenPunt(), segment.EindPunt }).Tekenrichting() >= 0;

                return cacheManager.AddInstance(
                    new DhIfcInstance("IFCTRIMMEDCURVE", new Dictionary<string, DhIfcValue>()
                    {
                        { "BasisCurve", new DhIfcRefValue(Circle(boog.MiddelPunt.x, boog.MiddelPunt.y, boog.Radius, cacheManager)) },
                        { "Trim1", new DhIfcListValue(new[] { new DhIfcRefValue(CartesianPoint2D(boog.BeginPunt.x, boog.BeginPunt.y, cacheManager)) }) },
                        { "Trim2", new DhIfcListValue(new[] { new DhIfcRefValue(CartesianPoint2D(boog.EindPunt.x, boog.EindPunt.y, cacheManager)) }) },
                        { "SenseAgreement", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.Boolean, clockwise) },
                        { "MasterRepresentation", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.Enum, "CARTESIAN") }
                    }), isObject: false, forceUnique: false);
            }

            // Any other segment type throws NotSupportedException, which propagates through
            // Polyline2D and its callers.
            throw new NotSupportedException();
        }

        /// <summary>
        /// The centre is placed with Axis2Placement2D, and the radius is straal written unchanged.
        /// </summary>
        public static long Circle(double x, double y, double straal, DhIfcCacheManager cacheManager)
        {
            long circle = cacheManager.AddInstance(
                new DhIfcInstance("IFCCIRCLE", new Dictionary<string, DhIfcValue>()
                {
                    { "Position", new DhIfcRefValue(Axis2Placement2D(x, y, cacheManager)) },
                    { "Radius", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.Real, straal) }
                }), isObject: false, forceUnique: false
            );
            return circle;
        }

        /// <summary>
        /// Wraps a closed shell built from the faces. Every entity from here down to the points is
        /// added with forceUnique true.
        /// </summary>
        public static long FacetedBRep(IEnumerable<DhGeOppervlak> faces, DhIfcCacheManager cacheManager)
        {
            long faceSet = cacheManager.AddInstance(new DhIfcInstance("IFCFACETEDBREP", new Dictionary<string, DhIfcValue>()
            {
                { "Outer", new DhIfcRefValue(ClosedShell(faces, cacheManager))}
            }), isObject: false, forceUnique: true);

            return faceSet;
        }

        /// <summary>
        /// Writes one face per input surface, in input order.
        /// </summary>
        public static long ClosedShell(IEnumerable<DhGeOppervlak> faces, DhIfcCacheManager cacheManager)
        {
            long closedShell = cacheManager.AddInstance(new DhIfcInstance("IFCCLOSEDSHELL", new Dictionary<string, DhIfcValue>()
            {
                { "CfsFaces", new DhIfcListValue(faces.Select(face => new DhIfcRefValue(Face(face, cacheManager)))) }
            }), isObject: false, forceUnique: true);
            return closedShell;
        }

        public static long Face(DhGeOppervlak oppervlak, DhIfcCacheManager cacheManager)
        {
            // The outer bound comes first, followed by one inner bound per hole. Every outline is
            // first transformed from the surface's base plane into global coordinates.
            long face = cacheManager.AddInstance(new DhIfcInstance("IFCFACE", new Dictionary<string, DhIfcValue>()
            {
                { "Bounds", new DhIfcListValue(
                    new[] { FaceOuterBound(oppervlak.BasisVlak.TransformeerNaarGlobaal(oppervlak.Buitenkant), cacheManager) }
                    .Concat(oppervlak.Gaten.Select(gat => FaceBound(oppervlak.BasisVlak.TransformeerNaarGlobaal(gat), cacheManager)))
                    .Select(id => new DhIfcRefValue(id))
                ) }
            }), isObject: false, forceUnique: true);
            return face;
        }

        /// <summary>
        /// Orientation is always true, and the loop is built with forceUnique true.
        /// </summary>
        public static long FaceOuterBound(DhGePolygoon polygoon, DhIfcCacheManager cacheManager)
        {
            long faceBound = cacheManager.AddInstance(new DhIfcInstance("IFCFACEOUTERBOUND", new Dictionary<string, DhIfcValue>()
            {
                { "Bound", new DhIfcRefValue(PolyLoop(polygoon, cacheManager, forceUnique: true)) },
                { "Orientation", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.Boolean, true) }
            }), isObject: false, forceUnique: true);
            return faceBound;
        }

        /// <summary>
        /// Same as FaceOuterBound apart from the class; Face uses it for holes.
        /// </summary>
        public static long FaceBound(DhGePolygoon polygoon, DhIfcCacheManager cacheManager)
        {
            long faceBound = cacheManager.AddInstance(new DhIfcInstance("IFCFACEBOUND", new Dictionary<string, DhIfcValue>()
            {
                { "Bound", new DhIfcRefValue(PolyLoop(polygoon, cacheManager, forceUnique: true)) },
                { "Orientation", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.Boolean, true) }
            }), isObject: false, forceUnique: true);
            return faceBound;
        }

        public static long PolyLoop(DhGePolygoon polygoon, DhIfcCacheManager cacheManager, bool forceUnique)
        {
            // Drops the last point of PolylijnPunten, then drops one more point if the first and
            // the new last point still coincide. Both A,B,C,A and A,B,C,A,A become A,B,C. An empty
            // polygon makes polyloopPunten[0] throw ArgumentOutOfRangeException.
            List<DhGePunt> polyloopPunten = polygoon.PolylijnPunten.Take(polygoon.PolylijnPunten.Count - 1).ToList();
            DhGePunt beginPunt = polyloopPunten[0];
            DhGePunt eindPunt = polyloopPunten[polyloopPunten.Count - 1];
            // The match is exact on all three coordinates, so points that differ only by rounding
            // are both kept.
            if (beginPunt.x == eindPunt.x && beginPunt.y == eindPunt.y && beginPunt.z == eindPunt.z) // Remove the duplicate closing point
            {
                polyloopPunten.RemoveAt(polyloopPunten.Count - 1);
            }

            // Points are added with the same forceUnique flag as the loop.
            long polyLoop = cacheManager.AddInstance(new DhIfcInstance("IFCPOLYLOOP", new Dictionary<string, DhIfcValue>()
            {
                { "Polygon", new DhIfcListValue(polyloopPunten.Select(punt => new DhIfcRefValue(CartesianPoint(punt, cacheManager, forceUnique: forceUnique)))) },
            }), isObject: false, forceUnique: forceUnique);

            return polyLoop;
        }

        /// <summary>
        /// Only the surface on the relating element is given.
        /// </summary>
        public static long ConnectionGeometry(DhGePolygoon vlak, DhIfcCacheManager cacheManager)
        {
            long connectionGeometry = cacheManager.AddInstance(new DhIfcInstance("IFCCONNECTIONSURFACEGEOMETRY", new Dictionary<string, DhIfcValue>()
            {
                { "SurfaceOnRelatingElement", new DhIfcRefValue(CurveBoundedPlane(vlak, cacheManager)) },
            }), isObject: false, forceUnique: false);
            return connectionGeometry;
        }

        public static long CurveBoundedPlane(DhGePolygoon vlak, DhIfcCacheManager cacheManager)
        {
            // The plane is positioned by the polygon's base-plane transformation to global
            // coordinates. The outline is transformed into that plane's local coordinates, so
            // Polyline2D's x and y are positions within the plane. InnerBoundaries is an empty
            // list.
            long curveBoundedPlane = cacheManager.AddInstance(new DhIfcInstance("IFCCURVEBOUNDEDPLANE", new Dictionary<string, DhIfcValue>()
            {
                { "BasisSurface", new DhIfcRefValue(Plane(vlak.GeefBasisVlak().NaarGlobaal, cacheManager)) },
                { "OuterBoundary", new DhIfcRefValue(Polyline2D(vlak.GeefBasisVlak().TransformeerNaarLokaal(vlak), cacheManager)) },
                { "InnerBoundaries", new DhIfcListValue(new DhIfcValue[] { }) }
            }), isObject: false, forceUnique: false);
            return curveBoundedPlane;
        }

        /// <summary>
        /// The position comes from Axis2Placement3D of the transformation.
        /// </summary>
        public static long Plane(DhGeTransformatie transformatie, DhIfcCacheManager cacheManager)
        {
            long plane = cacheManager.AddInstance(new DhIfcInstance("IFCPLANE", new Dictionary<string, DhIfcValue>()
            {
                { "Position", new DhIfcRefValue(Axis2Placement3D(transformatie, cacheManager)) }
            }), isObject: false, forceUnique: false);
            return plane;
        }

        /// <summary>
        /// Genereert een product instantie met de meegegeven eigenschappen.
        /// </summary>
        /// <returns>Een DhIfcProductIds met hierin de product id en het nummer van de verwijzing van het product naar de plaatsingslocatie. Het laatste nummer is altijd 0</returns>
        public static DhIfcProductIds Product(string ifcClass, string naam, DhIfcCacheManager cacheManager, string beschrijving = null)
        {
            // Spaces take the name as LongName instead of Name, matched without regard to case.
            var properties = new Dictionary<string, DhIfcValue>()
            {
                { ifcClass.Equals("IfcSpace", StringComparison.InvariantCultureIgnoreCase) ? "LongName" : "Name", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.String, naam) }
            };

            // A description is added only when it is given and differs from naam.
            if(beschrijving != null && beschrijving != naam)
            {
                properties.Add("Description", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.String, beschrijving));
            }

            AppendRequiredProperties(ifcClass, properties);

            // The product is added with forceUnique true. The placement id returned is always 0,
            // since no placement is built.
            long product = cacheManager.AddInstance(new DhIfcInstance(ifcClass, properties), isObject: true, forceUnique: true);
            return new DhIfcProductIds(product, 0);
        }

        /// <summary>
        /// Genereert een product instantie met de meegegeven eigenschappen en verwijst naar de meegegeven relatieve plaatsingslocatie.
        /// </summary>
        /// <returns>Een DhIfcProductIds met hierin de product id en het nummer van de verwijzing van het product naar de plaatsingslocatie.</returns>
        public static DhIfcProductIds Product(string ifcClass, string naam, DhGeTransformatie transformatie, long? relativePlacementId, DhIfcCacheManager cacheManager, string beschrijving = null)
        {
            long placement = 0;
            // When relativePlacementId is null, no placement is built and ObjectPlacement becomes
            // a reference of 0. A value of 0 still builds a placement, made relative to 0, and
            // that placement is added with forceUnique true.
            if (relativePlacementId != null)
            {
                placement = LocalPlacement(transformatie, relativePlacementId.Value, cacheManager, forceUnique: true);
            }

            var properties = new Dictionary<string, DhIfcValue>()
            {
                { ifcClass.Equals("IfcSpace", StringComparison.InvariantCultureIgnoreCase) ? "LongName" : "Name", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.String, naam) },
                { "ObjectPlacement", new DhIfcRefValue(placement) }
            };

            if (beschrijving != null && beschrijving != naam)
            {
                properties.Add("Description", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.String, beschrijving));
            }

            AppendRequiredProperties(ifcClass, properties);

            long product = cacheManager.AddInstance(new DhIfcInstance(ifcClass, properties), isObject: true, forceUnique: true);
            // Returns the placement id too, so the product's children can be placed relative to
            // it.
            return new DhIfcProductIds(product, placement);
        }

        /// <summary>
        /// OperationType takes ifcDraaiRichting unchanged as enumeration text. ConstructionType is
        /// NOTDEFINED, ParameterTakesPrecedence is false and Sizeable is true.
        /// </summary>
        public static long DoorStyle(string ifcDraaiRichting, DhIfcCacheManager cacheManager)
        {
            long style = cacheManager.AddInstance(new DhIfcInstance("IFCDOORSTYLE", new Dictionary<string, DhIfcValue>()
            {
                { "Name", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.String, "") },
                { "ConstructionType", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.Enum, "NOTDEFINED") },
                { "ParameterTakesPrecedence", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.Boolean, false) },
                { "Sizeable", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.Boolean, true) },
                { "OperationType", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.Enum, ifcDraaiRichting) }

            }), isObject: true, forceUnique: false);
            return style;
        }

        /// <summary>
        /// Takes no arguments, so every call passes identical content to AddInstance. Name is
        /// "NotDefined" and PredefinedType is NOTDEFINED.
        /// </summary>
        public static long BeamType(DhIfcCacheManager cacheManager)
        {
            long type = cacheManager.AddInstance(new DhIfcInstance("IFCBEAMTYPE", new Dictionary<string, DhIfcValue>()
            {
                { "Name", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.String, "NotDefined") },
                { "PredefinedType", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.Enum, "NOTDEFINED") }
            }), isObject: true, forceUnique: false);
            return type;
        }

        /// <summary>
        /// Only IFCSTAIR and IFCSPACE are extended, compared without regard to case. Stairs get
        /// ShapeType NOTDEFINED, and spaces get CompositionType ELEMENT and InteriorOrExteriorSpace
        /// INTERNAL. Dictionary.Add would throw on an existing key, but the dictionaries built in
        /// Product hold none of these keys.
        /// </summary>
        private static void AppendRequiredProperties(string ifcClass, Dictionary<string, DhIfcValue> properties)
        {
            if(ifcClass.Equals("IFCSTAIR", StringComparison.InvariantCultureIgnoreCase))
            {
                properties.Add("ShapeType", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.Enum, "NOTDEFINED"));
            }
            else if(ifcClass.Equals("IFCSPACE", StringComparison.InvariantCultureIgnoreCase))
            {
                properties.Add("CompositionType", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.Enum, "ELEMENT"));
                properties.Add("InteriorOrExteriorSpace", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.Enum, "INTERNAL"));
            }
        }

        public static long PropertySet(string naam, long elementId, IEnumerable<DhIfcProperty> eigenschappen, DhIfcCacheManager cacheManager)
        {
            // Property sets are found by Name plus Description, and Description holds the element
            // id as text, so element 42 gives "42". Each element therefore gets its own set per
            // name. Calling again with the same element and name appends the new properties to
            // HasProperties instead of adding another set.
            if(!eigenschappen.Any()) return 0;
            return AddOrAppendRel(
                ifcClass: "IFCPROPERTYSET",
                definingProperties: new[] { "Name", "Description" },
                listProperty: "HasProperties",
                properties: new Dictionary<string, DhIfcValue>()
                {
                    { "Name", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.String, naam) },
                    { "Description", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.String, elementId.ToString()) },
                    { "HasProperties", new DhIfcListValue(eigenschappen.Select(property => new DhIfcRefValue(PropertySingleValue(property, cacheManager)))) }
                }, cacheManager: cacheManager);
        }

        /// <param name="eigenschap"></param>
        /// <param name="cacheManager"></param>
        /// <returns>0 als waarde niet herkend is als text, real of boolean</returns>
        public static long PropertySingleValue(DhIfcProperty eigenschap, DhIfcCacheManager cacheManager)
        {
            // Strings become IFCTEXT, and booleans also become IFCTEXT through bool.ToString,
            // giving "True" or "False". Doubles become IFCREAL. Any other value, including int or
            // null, returns 0 without adding an instance.
            DhIfcPrimitiveValue waarde = null;
            if (eigenschap.Waarde is string)
            {
                waarde = new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.AttributeDataBlock,
                    new DhIfcADBValue(DhIfcPrimitiveValueType.String, "IFCTEXT", eigenschap.Waarde));
            }
            else if (eigenschap.Waarde is bool)
            {
                waarde = new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.AttributeDataBlock, new DhIfcADBValue(DhIfcPrimitiveValueType.String, "IFCTEXT", eigenschap.Waarde.ToString()));
            }
            else if (eigenschap.Waarde is double)
            {
                waarde = new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.AttributeDataBlock,
                    new DhIfcADBValue(DhIfcPrimitiveValueType.Real, "IFCREAL", eigenschap.Waarde));
            }
            else
            {
                return 0;
            }

            // The Unit reference comes from ContextDependentUnit, which is 0 when Eenheid is null
            // or empty.
            return cacheManager.AddInstance(new DhIfcInstance("IFCPROPERTYSINGLEVALUE", new Dictionary<string, DhIfcValue>()
            {
                { "Name", new DhIfcPrimitiveValue(DhIfcPrimitiveValueType.String, eigenschap.Naam) },
                { "NominalValue", waarde },
                { "Unit", new DhIfcRefValue(ContextDependentUnit(eigenschap.Eenheid, cacheManager)) }
            }), isObject: false, forceUnique: false);
        }

        /// <summary>
        /// Doubles each backslash, so a\b becomes a\\b, and leaves every other character unchanged.
        /// A null input throws NullReferenceException.
        /// </summary>
        private static string Sanitize(string input)
        {
            // Backslashes worden ge-escaped
            return input.Replace("\\", "\\\\");
        }
    }
}
