/*
 * Gives fixed GUID identifiers to named fields of persons, buildings, constructions, parts,
 * materials, joints, activities, room groups and rooms, and picks the identifier that fits a
 * DhObject.DhDbObject from its Klasse. Callers either read a static field by name or pass an
 * object to a lookup method. The switch-based lookups return one field per listed Klasse and throw
 * NotImplementedException for any Klasse they do not list. The two-way lookups for the N and
 * measurement axes and for grid location test a single Klasse value and return one of two fields,
 * so they never throw for any Klasse value. The lookups share only the static fields, which are
 * initialised when the type is first used, so their results do not depend on the order of calls.
 */
using System;
using System.Linq;

namespace GalreLin
{
    /// <summary>
    /// Static catalogue of property identifiers plus small lookups that pick the identifier
    /// matching an object's Klasse. Stored data refers to these values, so an identifier must never
    /// change once it is in use. Some entries deliberately share a value with another entry (see
    /// the room-group block), so a GUID is not always unique to one field name.
    /// </summary>
    public class Property
    {
        /// <summary>
        /// None of the Klasse lookups below returns a Person identifier, so code that reads or
        /// writes person data must name these fields directly.
        /// </summary>
        public static readonly Guid PersonNumber = new Guid("7f1d6029-5899-4b78-b60a-350385682799");
        public static readonly Guid PersonAverageTimeAtHome = new Guid("837f4de8-0dd2-4393-8703-218671b22f91");
        public static readonly Guid PersonAverageHeatProduction = new Guid("95428255-f8f6-447a-a8f1-abc5cbb781e0");
        public static readonly Guid PersonHotWaterNeed = new Guid("02e3fad8-73d1-4a00-ab60-0c5345bea8cc");
        /// <summary>
        /// Name() has no branch that yields PersonName, so asking Name() for the name of any object
        /// never produces this identifier.
        /// </summary>
        public static readonly Guid PersonName = new Guid("050908e4-f2bb-44cc-93d1-338bad4bb49f");
        public static readonly Guid PersonRegistrationNumber = new Guid("3e193fa7-769d-4947-bdc1-cb85940c69e6");
        /// <summary>
        /// Name() returns BuildingPartGroupName for DhDbKlasseEnum.BDG. The other BuildingPartGroup
        /// fields have no lookup method and are reached only by field name.
        /// </summary>
        public static readonly Guid BuildingPartGroupName = new Guid("f1cb3909-7717-4def-bd60-b3bb8dee8a57");
        /// <summary>
        /// Slope and Inclination are two distinct identifiers for the group, so a value written
        /// under one cannot be read back through the other.
        /// </summary>
        public static readonly Guid BuildingPartGroupSlope = new Guid("baca2971-148b-4d3b-9fdc-59facb4f8fa0");
        public static readonly Guid BuildingPartGroupInclination = new Guid("ef39958b-aa5f-4aba-8172-68b7f16089c3");
        /// <summary>
        /// Height() has no BDG branch, so asking Height() about a BDG object throws instead of
        /// returning this group height.
        /// </summary>
        public static readonly Guid BuildingPartGroupHeight = new Guid("1cc6f549-bc8c-4bda-bfca-0b2237487244");
        public static readonly Guid BuildingPartGroupWidth = new Guid("6355c2ac-65e1-4720-ade9-1bd14dad5718");

        /// <summary>
        /// Name() returns this for DhDbKlasseEnum.BD, which keeps a building part's name apart from
        /// PartName used for DhDbKlasseEnum.OD.
        /// </summary>
        public static readonly Guid BuildingPartName = new Guid("0cf5b7da-80f3-4b6f-9057-b957572b2b5b");
        /// <summary>
        /// GridLocation() returns this only when Klasse is DhDbKlasseEnum.BD. Every other Klasse
        /// falls through to PartGridLocation.
        /// </summary>
        public static readonly Guid BuildingPartGridLocation = new Guid("62977de4-9221-48c4-9633-e9a0888720d5");
        /// <summary>
        /// Geometry() returns this for BD, while Geometry1() returns BuildingPartGeometry1 for the
        /// same Klasse, so one BD object has two geometry identifiers reached through two different
        /// lookups.
        /// </summary>
        public static readonly Guid BuildingPartGeometry = new Guid("e4b6adf6-2c8b-42d6-b9b9-3497d6871faf");
        /// <summary>
        /// Geometry1 is the identifier returned by Geometry1() for a BuildingPart. Geometry2 has no
        /// lookup method here.
        /// </summary>
        public static readonly Guid BuildingPartGeometry1 = new Guid("ccdee6a9-110e-4977-a224-e17036a04807");
        /// <summary>
        /// Holds the same GUID as StairVolumeUnderStair. A value stored under either name is one
        /// property, and comparing an identifier against both fields matches both.
        /// </summary>
        public static readonly Guid BuildingPartGeometry2 = new Guid("56dc6e89-90fb-4fbc-a256-4b6a62c1d52f");
        /// <summary>
        /// Rekenen1 and Rekenen2 are separate identifiers. Swapping them would swap the stored
        /// values they refer to.
        /// </summary>
        public static readonly Guid BuildingPartRekenen1 = new Guid("525dd0b3-5e5f-479e-b0c3-92ef27e51172");
        /// <summary>
        /// Neither Rekenen identifier is returned by any lookup method, so callers must pick the
        /// right one by field name.
        /// </summary>
        public static readonly Guid BuildingPartRekenen2 = new Guid("5228074d-6668-4990-954d-0f57d41b1d44");
        
        /// <summary>
        /// BuildingPartInclination, BuildingPartGroupInclination and ConstructionInclination are
        /// three separate GUIDs, so an inclination stored on one kind of object is not found under
        /// the others.
        /// </summary>
        public static readonly Guid BuildingPartInclination = new Guid("46fc1c9e-497d-4c4f-8c28-f99557900d39");
        /// <summary>
        /// No Width or Length lookup method exists, so callers choose between BuildingPartWidth,
        /// PartWidth, MaterialWidth and the other width fields themselves.
        /// </summary>
        public static readonly Guid BuildingPartWidth = new Guid("c2c123b1-e132-4ea7-b872-003a713b7a77");
        /// <summary>
        /// Height() returns this for DhDbKlasseEnum.BD.
        /// </summary>
        public static readonly Guid BuildingPartHeight = new Guid("56107afb-f602-4d56-91c5-703a5f26b97a");
        /// <summary>
        /// Thickness() returns this for DhDbKlasseEnum.BD.
        /// </summary>
        public static readonly Guid BuildingPartThickness = new Guid("507c0c0b-1410-4cb5-baf6-77a88bb4b327");
        public static readonly Guid BuildingPartLength = new Guid("f79ac209-480b-4ffc-bd2b-f61da0fde992");
        public static readonly Guid BuildingPartPlacementPoint = new Guid("091ddfc8-e69c-4438-aae6-7bc841286033");

        public static readonly Guid BuildingPartParapetHeight = new Guid("a9b2b70f-83fd-479e-9610-ab9f21b43a0e");
        public static readonly Guid BuildingPartShowProductPicture = new Guid("66486ce9-bc0e-4b68-b3a0-fb7105aeb4fd");
        public static readonly Guid BuildingPartMinimumWallCurb = new Guid("b483ce20-8b5d-48e4-94b9-cefac7918774");
        /// <summary>
        /// The daylight dimensions have their own GUIDs, separate from BuildingPartWidth and
        /// BuildingPartHeight, so they are stored independently of the overall size.
        /// </summary>
        public static readonly Guid BuildingPartDaylightWidth = new Guid("aff31403-bc81-46c4-9bec-7e79995f06c6");
        public static readonly Guid BuildingPartDaylightHeight = new Guid("711f62fc-baf1-4bcc-b496-8fc44d253ae5");

        /// <summary>
        /// SellingPrice() returns this for DhDbKlasseEnum.BD.
        /// </summary>
        public static readonly Guid BuildingPartSellingPrice = new Guid("4b6932bd-92b1-4c89-9020-cc4cf1e3862d");
        /// <summary>
        /// Unit() returns this for DhDbKlasseEnum.BD.
        /// </summary>
        public static readonly Guid BuildingPartUnit = new Guid("b4550f15-efe5-4d7f-a71c-a63bfe5bde9e");

        /// <summary>
        /// The installation dimensions are distinct from BuildingPartLength, BuildingPartWidth and
        /// BuildingPartHeight, and no lookup method returns them.
        /// </summary>
        public static readonly Guid BuildingPartInstallationLength = new Guid("a251e174-298e-4de2-8097-3581a0dc1968");
        public static readonly Guid BuildingPartInstallationWidth = new Guid("e9367a2d-f0d8-404a-8799-d93295f94a26");
        public static readonly Guid BuildingPartInstallationHeight = new Guid("c46c0e2c-b552-4ef0-9ca5-c7757fce8275");

        /// <summary>
        /// RcValue() returns this for DhDbKlasseEnum.BD. PartRcValue, a different GUID, is returned
        /// for DhDbKlasseEnum.OD.
        /// </summary>
        public static readonly Guid BuildingPartRcValue = new Guid("7a7cc816-b219-40d8-b5d8-9363554a1a4c");

        public static readonly Guid BuildingPartInnerLeafWall = new Guid("2e7ca076-1852-4ada-90de-8cd2a36bba23");
        public static readonly Guid BuildingPartOuterLeafWall = new Guid("b781b39b-42c2-4f2e-b40c-db0258fc3d03");

        /// <summary>
        /// The four finish identifiers all differ, so the inner leaf wall finish and the inner
        /// finish are separate properties despite their similar names.
        /// </summary>
        public static readonly Guid BuildingPartOuterLeafWallFinish = new Guid("64107de9-139a-4bc3-a7a2-13b62c09b223");
        public static readonly Guid BuildingPartInnerLeafWallFinish = new Guid("a7ed304c-c534-4c01-bae4-d1624237eaed");
        public static readonly Guid BuildingPartInnerFinish = new Guid("55d1ef47-0b3c-49fd-83ba-1cf6f39dbf92");
        public static readonly Guid BuildingPartOuterFinish = new Guid("37e5c2ec-45a0-4c0b-b27b-94baba111bb2");

        /// <summary>
        /// Framework and Framework2 are separate GUIDs, and neither is returned by a lookup method.
        /// </summary>
        public static readonly Guid BuildingPartFramework = new Guid("ba2970c0-c538-4b19-9c39-7f8b72a32720");
        public static readonly Guid BuildingPartFramework2 = new Guid("ad2062b9-554c-4acb-a187-cc3a6b15e185");

        public static readonly Guid BuildingPartFolie = new Guid("4d22aec0-fec1-45af-a2b4-08a3d60a8bb8");
        public static readonly Guid BuildingPartFilling = new Guid("d49a8222-99c5-42d1-96f5-31b37ed3fcfa");
        /// <summary>
        /// This building part peak power is distinct from PartWattPeakPerM2 and
        /// PartWattPeakPerPanel. Nothing in this class derives one value from another.
        /// </summary>
        public static readonly Guid BuildingPartWattPeakPower = new Guid("28a2f2ba-917b-480c-9f9e-80a2f3ff39f6");


        public static readonly Guid BuildingPartSeperatingRoom = new Guid("980778ba-73e6-4f99-9938-4d6e5916a661");

        /// <summary>
        /// Heating, cooling and hot water each have their own assigned area identifier, so one
        /// building part can carry three different area values.
        /// </summary>
        public static readonly Guid BuildingPartAssignedAreaHeating = new Guid("c0af7f5e-149b-4f7a-8246-03a59792cd83");
        public static readonly Guid BuildingPartAssignedAreaCooling = new Guid("5427fcc1-b3a7-4163-b575-7f798bb25eb0");
        public static readonly Guid BuildingPartAssignedAreaHotWater = new Guid("71a9dd55-b3d9-4e87-819c-5e0928abc6c0");
        /// <summary>
        /// BuildingPartCertificateCode and PartCertificateCode are different GUIDs, as are
        /// BuildingPartFlow and PartFlow, so the same setting on a building part and on a part are
        /// stored apart.
        /// </summary>
        public static readonly Guid BuildingPartCertificateCode = new Guid("1fef242f-acbc-4e64-afa0-cd3c6dec9d57");
        public static readonly Guid BuildingPartFlow = new Guid("1eddd1f2-4347-4c5d-a7c1-270731deec3f");
        /// <summary>
        /// The left and right obstruction sets below each have their own distance, depth and height
        /// identifiers, so the two sides never share a stored value.
        /// </summary>
        public static readonly Guid BuildingPartObstructionAutomatic = new Guid("6b334859-7773-4fc9-b824-5df811da2bde");
        /// <summary>
        /// BuildingPartRelativeHeightOverhang and BuildingPartOverhangRelativeHeight have similar
        /// names but different GUIDs. Choosing the wrong one reads or writes a different property.
        /// </summary>
        public static readonly Guid BuildingPartRelativeHeightOverhang = new Guid("4cf9a1d7-9a49-4058-9013-4332b2f5f149");
        /// <summary>
        /// Likewise BuildingPartRelativeHeightObstruction and BuildingPartObstructionRelativeHeight
        /// are separate GUIDs, and so are BuildingPartRelativeWidthObstruction and
        /// BuildingPartObstructionRelativeWidth.
        /// </summary>
        public static readonly Guid BuildingPartRelativeHeightObstruction = new Guid("eee29e55-7c02-44b5-97fc-cbcee0e03bf9");
        public static readonly Guid BuildingPartRelativeWidthObstruction = new Guid("82ff385a-00aa-4792-b608-dd52ecb89784");
        public static readonly Guid BuildingPartObstructionLeftDistance = new Guid("8e897d0a-481e-46b9-86f3-4cedfc440e6d");
        public static readonly Guid BuildingPartObstructionLeftDepth = new Guid("ac5001be-b110-4b97-95db-80d99c241d5a");
        public static readonly Guid BuildingPartObstructionLeftHeight = new Guid("ef58de45-ca64-4ba7-9605-fccb94b23c23");
        public static readonly Guid BuildingPartObstructionRightDistance = new Guid("21d11b9a-b1f4-4392-a68b-1232db19ef80");
        public static readonly Guid BuildingPartObstructionRightDepth = new Guid("fece3d23-66b9-456f-9b27-8f4950404e8c");
        public static readonly Guid BuildingPartObstructionRightHeight = new Guid("e52ac1b5-0d13-42e3-ba6c-3ed6b068bd35");
        public static readonly Guid BuildingPartSideObstructionCooling = new Guid("a7738063-b9c7-4426-96da-2716e6f69d96");
        public static readonly Guid BuildingPartOverhangDepth = new Guid("eeb0d46f-913d-4f86-974d-a3cb1d9299c1");
        public static readonly Guid BuildingPartOverhangHeight = new Guid("fe7d5dba-6d91-4e11-ad1f-7f6b1ced9d83");
        public static readonly Guid BuildingPartOverhangRelativeHeight = new Guid("095d6eb6-ed77-4e39-881e-7b0a204329ac");
        public static readonly Guid BuildingPartObstructionDistance = new Guid("6d7d00d3-0b6a-4f15-ab9d-bfca96a63411");
        public static readonly Guid BuildingPartObstructionHeight = new Guid("15575112-8c2f-4ae3-a87e-39b18ad16a95");
        public static readonly Guid BuildingPartObstructionRelativeHeight = new Guid("0c2b37b1-4ea6-4327-8504-ccdd0ef0bca1");
        public static readonly Guid BuildingPartObstructionRelativeWidth = new Guid("52034cd9-def9-45d1-9305-1fa79074b10f");
        /// <summary>
        /// BuildingPartQuantity and ActivityQuantity are separate identifiers, so an activity's
        /// quantity is not the quantity of its building part.
        /// </summary>
        public static readonly Guid BuildingPartQuantity = new Guid("4664a26e-8a90-44b6-81d1-a2191048e64b");
        public static readonly Guid BuildingPartTemperatureControlCertificate = new Guid("13b13e06-e305-4678-aa3f-44ac4451f93d");
        /// <summary>
        /// These two ventilation corrections on a building part are distinct from the RoomGroupMWA
        /// identifiers further down.
        /// </summary>
        public static readonly Guid BuildingPartMWACorrectionSystemVentilation = new Guid("97cde213-c071-4822-bc58-db40cc39a728");
        public static readonly Guid BuildingPartMWACorrectionPurgeVentilation = new Guid("15fdfdf4-32bf-4959-8898-d4c87b7090f1");

        // Acitiviteit
        public static readonly Guid ActivityDateRegistration = new Guid("ed0a155c-70ae-4324-a9d9-1009134037d8");
        /// <summary>
        /// The trailing RiDa numbers on these activity fields tie each identifier to an external
        /// field code. Keep them in step if the mapping changes.
        /// </summary>
        public static readonly Guid ActivityDateVisit = new Guid("6e6eaa13-383b-4056-8a92-5678485354c3");      // RiDa 3508
        public static readonly Guid ActivityLevelSurvey = new Guid("bffe1fea-e06f-4ba7-8a57-86ff5a653660");     // RiDa 3504
        public static readonly Guid ActivityReasonSubmit = new Guid("00a9ab80-6bf5-4cfb-995e-7d7191ec7ba6");       // RiDa 3701 Reden van opmeten
        public static readonly Guid ActivitySourceBuildingData = new Guid("dda5fc70-db72-4a98-83bc-412c5ad3dcc7");      // RiDa 3500
        public static readonly Guid ActivityPrice = new Guid("497ccae5-3e22-485a-9f9b-07444e40c06c");       // RiDa 3501
        public static readonly Guid ActivityMinimumPrice = new Guid("c29718cd-d2dc-4022-9644-50bca2722fa7");       // RiDa 3503
        public static readonly Guid ActivityQuantity = new Guid("43b7ce8b-c868-46ec-b0df-51ca798667ba");        // RiDa 3700
        public static readonly Guid ActivityUnit = new Guid("2c65064a-d7a5-4225-b4be-b50802ea9f30");        // RiDa 3702
        public static readonly Guid ActivityJobDescription = new Guid("fff2a4ed-ea04-492b-8609-5ab84b92f9cb");        // RiDa 3703
        public static readonly Guid ActivityRegistrationNumber = new Guid("367bd37d-6eaa-45f0-b51d-f6ccf3881ab9");        // RiDa 3507
        /// <summary>
        /// ActivityImplementation and PartImplementation are different GUIDs. This one has no RiDa
        /// code next to it, unlike most activity fields above.
        /// </summary>
        public static readonly Guid ActivityImplementation = new Guid("550252d4-c0fa-4562-abeb-0b5a9be765d5");

        // Gebouw Level
        public static readonly Guid BuildingName = new Guid("c634d0b5-9863-46f7-ada0-aa5d2ea713c8");
        /// <summary>
        /// Nx/Ny/Nz and MeasurementsX/Y/Z for buildings are picked only when Klasse is Building;
        /// see Nx() and related methods.
        /// </summary>
        public static readonly Guid BuildingNx = new Guid("c507aaea-930b-4069-8ec5-ed8c0091ffaa");
        public static readonly Guid BuildingNy = new Guid("40388247-4c81-44e4-a81e-460bf7603ae3");
        public static readonly Guid BuildingNz = new Guid("d0183f6e-d013-4e63-952b-e5417d5e4a8a");
        public static readonly Guid BuildingMeasurementsX = new Guid("bfd1054a-167c-43e9-957c-50fab50869ec");
        public static readonly Guid BuildingMeasurementsY = new Guid("6f71162d-eb5f-4116-9416-3045aaf6d096");
        public static readonly Guid BuildingMeasurementsZ = new Guid("0d8ce1bd-a53d-46ee-9212-ade681ed9620");

        /// <summary>
        /// Unlike its neighbours this field is assignable. RoomGroupLength copied its value once at
        /// type initialisation and would not follow a later change.
        /// </summary>
        public static Guid BuildingLength = new Guid("04a68251-d032-4751-ae4a-ba7b5e255b3e");
        /// <summary>
        /// Assignable like BuildingLength. RoomGroupWidth holds its own copy of the initial value.
        /// </summary>
        public static Guid BuildingWidth = new Guid("92bddcb2-7440-48d2-8b4e-0923d3124f0e");
        /// <summary>
        /// Holds the same GUID as RoomGroupHeight, and both fields are readonly, so they stay
        /// equal. Height() has no DhDbKlasseEnum.GEB branch, so this field is reached only by name.
        /// </summary>
        public static readonly Guid BuildingHeight = new Guid("b8af8322-8190-402f-9144-982dac8f1369");
        public static readonly Guid BuildingNumberOfFloors = new Guid("5e89f3ab-8318-432e-a296-0088ec15126b");
        /// <summary>
        /// Geometry() has no GEB branch, so a building's geometry identifier is available only
        /// through this field.
        /// </summary>
        public static readonly Guid BuildingGeometrie = new Guid("3e391018-6803-4ee8-be77-53b415ba6f00");
        public static readonly Guid BuildingBAGIDResidence = new Guid("48918ed5-d009-42a4-84f3-32150fab5d1a");
        public static readonly Guid BuildingBAGIDBuilding = new Guid("8cec7622-77e4-4981-a694-427be4cc13cf");
        public static readonly Guid BuildingZipCode = new Guid("60f5a1d5-00ca-4ecb-8ba4-e849628e118c");
        public static readonly Guid BuildingNumber = new Guid("1e93cb47-173c-42c9-a866-dcc9fa10a3a7");
        public static readonly Guid BuildingNumberExtension = new Guid("da24b307-fe6d-4fc3-93d6-fe70beac1910");
        public static readonly Guid BuildingNumberLetter = new Guid("4bf608cf-13e7-4c9f-bb79-02858ee656d7");
        public static readonly Guid BuildingPlace = new Guid("2c4bb5ea-3739-431a-9a78-c430d172567f");
        public static readonly Guid BuildingStreetName = new Guid("c3708df9-d2ee-44fa-b25d-5c8f3a5d355a");
        /// <summary>
        /// Volume and GrossVolume are separate identifiers. Nothing here computes one from the
        /// other.
        /// </summary>
        public static readonly Guid BuildingVolume = new Guid("f92fbdec-4af8-46bf-b306-c9106f3e990c");
        public static readonly Guid BuildingGrossVolume = new Guid("6fcbdcf7-3605-4ca3-85d5-20cc80ba3ad0");
        public static readonly Guid BuildingProjectName = new Guid("32df7599-de0d-4374-bb21-7e2ede2b66ea");

        // bouwdeel
        public static readonly Guid ConstructionName = new Guid("dc0f9355-c9de-44a4-aa64-40ef30a13b5f");
        /// <summary>
        /// Construction Nx/Ny/Nz and measurements are the fallback for every Klasse other than
        /// Building, not only Construct.
        /// </summary>
        public static readonly Guid ConstructionNx = new Guid("979ed6ca-e8bc-4c9b-ae71-ccf42375d4c3");
        public static readonly Guid ConstructionNy = new Guid("e201784c-d45d-4ae8-a70c-b1b405c4ae1f");
        public static readonly Guid ConstructionNz = new Guid("0bd40c37-2949-460e-9e75-de00037c1d24");
        public static readonly Guid ConstructionMeasurementsX = new Guid("efa43806-df15-4487-b491-2c45b17bba55");
        public static readonly Guid ConstructionMeasurementsY = new Guid("f6890283-0855-4dc2-b2d1-f0a0355c7350");
        public static readonly Guid ConstructionMeasurementsZ = new Guid("b3cde756-18f9-44e5-939d-6cb51bd072d4");

        /// <summary>
        /// ConstructionGridPolygon is distinct from PartPanelLayoutGridPolygon, and GridLocation()
        /// never returns it, because that method picks only between PartGridLocation and
        /// BuildingPartGridLocation.
        /// </summary>
        public static readonly Guid ConstructionGridPolygon = new Guid("1ecf47b4-2fb6-4db8-8c6d-a5ae757d738c");
        public static readonly Guid ConstructionInclination = new Guid("ddb8a194-c48d-4204-a309-f32b3f5208bc");        // Helling
        public static readonly Guid ConstructionAlignment = new Guid("96a25274-a94e-4517-a3ba-f51530dffd20");          // Uitlijning
        public static readonly Guid ConstructionAlignmentOffset = new Guid("c0d2a54d-a638-42fe-8389-e01accbcbc61");    // Offset uitlijning
        public static readonly Guid ConstructionLocalAngle = new Guid("6bcb48f8-2743-4b38-b543-f5b387e5a0ef");         // Lokale hoek

        /// <summary>
        /// The world surface, area and building regulation area are three separate construction
        /// identifiers. RoomGroup and Room each keep their own BuildingRegulationArea with
        /// different GUIDs.
        /// </summary>
        public static readonly Guid ConstructionWorldSurface = new Guid("d1ef57f2-0d6a-46eb-9760-db8967943a14");
        public static readonly Guid ConstructionArea = new Guid("74479dd2-c629-40d6-a587-75f35af24823");
        public static readonly Guid ConstructionBuildingRegulationArea = new Guid("5309d8f9-15eb-466e-8cb7-280cb0106595");
        /// <summary>
        /// Geometry() returns this for DhDbKlasseEnum.CON.
        /// </summary>
        public static readonly Guid ConstructionGeometry = new Guid("bb50cbf0-8ad9-4687-b8a7-66de2c102397");
        /// <summary>
        /// No lookup returns the source geometry, so it can be read only by naming this field.
        /// </summary>
        public static readonly Guid ConstructionSourceGeometry = new Guid("554416dd-60d2-4a8b-89cf-7b6ebf6595b8");
        public static readonly Guid ConstructionBlueprint = new Guid("06f78531-fdeb-4f31-91b0-0fcdfc0e7a68");
        public static readonly Guid ConstructionBouwdeel = new Guid("f9e5c71c-7b07-4d96-ba56-0f02952e59fe");
        public static readonly Guid ConstructionOrientation = new Guid("15f027af-2f93-4e23-bdb9-6203c83dadff");

        #region Opening
        public static readonly Guid StairOpeningShape = new Guid("66cd7f46-69b6-48dd-8890-810098c250a5");
        /// <summary>
        /// OpeningWidth and OpeningLength have their own GUIDs and are not shared with PartWidth or
        /// PartLength.
        /// </summary>
        public static readonly Guid OpeningWidth = new Guid("ffbd4e81-887e-41b3-9590-1bc1924fb7fc");
        public static readonly Guid OpeningLength = new Guid("fe562bb4-6f46-495f-a7f7-13392d1c81ef");
        /// <summary>
        /// Holds the same GUID as PartThickness. Thickness() for DhDbKlasseEnum.OD therefore
        /// returns a value equal to OpeningDepth, and the two names address one property.
        /// </summary>
        public static readonly Guid OpeningDepth = new Guid("4a1e1b7a-bae7-44a8-b80f-d1b842b0eed5");
        #endregion Opening
        #region Stair
        public static readonly Guid StairLengthUpper = new Guid("6ccb160f-53ad-45ba-bafe-29dfe214bd42");
        public static readonly Guid StairLengthLower = new Guid("a344bae2-5f2b-4a19-9333-c48fdddf13b6");
        /// <summary>
        /// Holds the same GUID as BuildingPartGeometry2, so the stair's volume under the stair and
        /// that geometry entry are one stored property.
        /// </summary>
        public static readonly Guid StairVolumeUnderStair = new Guid("56dc6e89-90fb-4fbc-a256-4b6a62c1d52f");
        #endregion Stair

        // Aansluiting
        public static readonly Guid JointName = new Guid("1dae0a44-940e-46e2-834b-3fea0347f79b");
        /// <summary>
        /// JointGridLine is separate from PartGridLocation, which is what GridLocation() hands back
        /// for joint objects.
        /// </summary>
        public static readonly Guid JointGridLine = new Guid("7af926b1-3d43-44d4-a207-2ac6de8ce3ae");
        public static readonly Guid JointLength = new Guid("adab1dca-6c5b-410b-8157-517875cc890c");
        public static readonly Guid JointOverhang = new Guid("adce266c-9e11-4c70-a95f-d9239d2929d4");
        /// <summary>
        /// Geometry() returns this for DhDbKlasseEnum.KL.
        /// </summary>
        public static readonly Guid JointGeometry = new Guid("7434645e-6a30-4636-b376-0bd0d5e4d127");
        public static readonly Guid JointComposition = new Guid("ff281989-1562-444b-bb04-ba0d1517b84c");

        public static readonly Guid JointSlopeX = new Guid("0bf68688-50c0-40b8-958d-f60ef1c4423f");
        public static readonly Guid JointType = new Guid("915676f0-72b3-4080-a7bf-82c0c14b98d3");
        /// <summary>
        /// BuildingPartShowProductPicture, MaterialPartShowProductPicture and
        /// PartShowProductPicture are three different GUIDs, so the setting is kept per object
        /// kind.
        /// </summary>
        public static readonly Guid MaterialPartShowProductPicture = new Guid("aa8ba2ba-66eb-415b-82fa-7bc4d24416e0");
        public static readonly Guid MaterialInternalHeight = new Guid("f0af9c6f-601d-4d99-8dce-46b6441f865a");
        public static readonly Guid MaterialLijfDike = new Guid("6d312338-225b-4e0b-810c-8eb4034e51db");
        // Materiaal
        public static readonly Guid MaterialMaterialCode = new Guid("bb494f04-1c57-46b0-9ae5-892229cc47dc");
        public static readonly Guid MaterialMaterialId = new Guid("a3de9723-3977-4a94-8418-d09c813d4f5b");
        public static readonly Guid MaterialNlSfbTabel1 = new Guid("08d94c58-e369-4c34-a769-7891233c703f");
        /// <summary>
        /// Thickness() returns this for DhDbKlasseEnum.MAT.
        /// </summary>
        public static readonly Guid MaterialThickness = new Guid("b6697c98-60d3-440f-8798-3db9ea7644ee");
        /// <summary>
        /// Height() returns this for DhDbKlasseEnum.MAT.
        /// </summary>
        public static readonly Guid MaterialHeight = new Guid("2a8371f5-6450-4fa0-a208-feb20c55fec1");
        /// <summary>
        /// No Width lookup exists, so MaterialWidth is reached only by field name.
        /// </summary>
        public static readonly Guid MaterialWidth = new Guid("932dcb4c-d92e-4646-bb11-ded909a3c4e2");
        public static readonly Guid MaterialGeometry = new Guid("cf6819dd-22fd-4abf-9131-24addef9a7e7");
        public static readonly Guid MaterialBearing = new Guid("2c8d4ff6-a405-449a-a022-8c0dc40b504d");
        /// <summary>
        /// SellingPrice() returns this for DhDbKlasseEnum.MAT.
        /// </summary>
        public static readonly Guid MaterialSellingPrice = new Guid("fc524cbb-826b-4ff9-8bd2-70bd7643802d");
        /// <summary>
        /// Unit() returns this for DhDbKlasseEnum.MAT.
        /// </summary>
        public static readonly Guid MaterialUnit = new Guid("b1bf913b-29ae-4485-92ea-79864c8f1f58");
        /// <summary>
        /// MaterialWeeklyUse and PartWeeklyUse are different GUIDs, so the weekly use of a material
        /// is stored apart from that of a part.
        /// </summary>
        public static readonly Guid MaterialWeeklyUse = new Guid("8090139c-5e1b-4658-a47e-d74a97eb5135");
        public static readonly Guid MaterialLiquidContent = new Guid("31734fd5-62c3-44f3-971b-9be19ecf10c8");
        public static readonly Guid MaterialLambdaDry = new Guid("66239c15-7e6f-412e-aea9-8841d6f0b07f");

        // Onderdeel
        public static readonly Guid PartName = new Guid("bf33903d-a2e9-4aa1-8b70-bcd5d37641ce");
        /// <summary>
        /// PartGridLocation is what GridLocation() returns for every Klasse except BuildingPart.
        /// </summary>
        public static readonly Guid PartGridLocation = new Guid("7d1b3494-d24f-44c2-a3dc-b0d3feeb61ce");
        /// <summary>
        /// Geometry() returns this for DhDbKlasseEnum.OD.
        /// </summary>
        public static readonly Guid PartGeometry = new Guid("2857acc7-c9e0-4a43-897d-f562bb802517");
        public static readonly Guid PartLength = new Guid("5ac0f73a-b772-4fe1-b5c5-81b51e8727ce");
        public static readonly Guid PartWidth = new Guid("cab72e60-2f18-4622-8e7e-85728c15a306");
        public static readonly Guid PartEdgeWidth = new Guid("209d8045-5872-4900-b3f7-06e837170c72");
        public static readonly Guid PartDepth = new Guid("75bbde95-1bf2-4408-95f9-32b73c27471b");
        /// <summary>
        /// Height() returns this for DhDbKlasseEnum.OD.
        /// </summary>
        public static readonly Guid PartHeight = new Guid("9a64a87e-fee6-4494-9f1d-5d8f17816c43");
        /// <summary>
        /// Thickness() returns this for DhDbKlasseEnum.OD. It holds the same GUID as OpeningDepth.
        /// </summary>
        public static readonly Guid PartThickness = new Guid("4a1e1b7a-bae7-44a8-b80f-d1b842b0eed5");

        /// <summary>
        /// PartNumberOfParts and PartNumberOfPartsPerMeter are separate identifiers. Nothing in
        /// this class converts one into the other.
        /// </summary>
        public static readonly Guid PartNumberOfParts = new Guid("736e9d1f-bd7c-4d3b-b233-3f5cb4476b94");
        public static readonly Guid PartPitch = new Guid("d5fccbc9-8c08-4c0b-98b8-e30ceaef1a07");
        public static readonly Guid PartLocalAngle = new Guid("597a19ba-23ae-4084-bffd-ceee6ff21a7c");
        public static readonly Guid PartShowProductPicture = new Guid("0fe1be32-edb2-4952-8dd9-9d0bece47056");        
        public static readonly Guid PartNumberOfPartsPerMeter = new Guid("f75eae7b-fecd-40a8-b97d-76c6a7d3dee2");
        /// <summary>
        /// The part's material code, material id and NlSfbTabel1 use GUIDs distinct from
        /// MaterialMaterialCode, MaterialMaterialId and MaterialNlSfbTabel1, so the same data on a
        /// part and on a material are two properties.
        /// </summary>
        public static readonly Guid PartMaterialCode = new Guid("fb9d60d0-3c06-4c1a-8896-929748c41097");
        public static readonly Guid PartMaterialId = new Guid("ea3f4f00-0e7a-4b89-9fe5-ae8d021c194b");
        public static readonly Guid PartNlSfbTabel1 = new Guid("98c506e1-9421-48a3-a19a-7b71202648db");
        public static readonly Guid RoofingSlabTrim = new Guid("b97ce9ef-19b1-4fea-90c8-123d5e58b95a");
        public static readonly Guid PartOmgezetteMaat = new Guid("78030cf2-9d20-4c72-bef9-c1f1d4947b24");
        public static readonly Guid PartDiameter = new Guid("7ec6a05f-db75-4437-9aa9-3f1fd9515628");
        public static readonly Guid PartBearing = new Guid("648cfec6-65d5-4d18-af82-18eaa6d75bff");
        public static readonly Guid PartArea = new Guid("0266bff1-5ffb-4316-9113-2789536bd27b");
        public static readonly Guid PartInsulationThickness = new Guid("52fcdd07-bbd1-4ea8-8b92-7467eafb8d3a");
        
        
        //planten
        public static readonly Guid PartObstructionSituation = new Guid("98537667-ddd7-4e38-837b-ad487d3063de");
        /// <summary>
        /// These relative obstruction and overhang identifiers on a part differ from the
        /// BuildingPart ones of similar names above.
        /// </summary>
        public static readonly Guid PartRelativeHeightOverhang = new Guid("f7c8e99a-668a-4a4d-8e79-6d90b32a0dae");
        public static readonly Guid PartRelativeWidthObstruction = new Guid("330d15a6-bc63-44aa-b480-9e5e330c2541");
        public static readonly Guid PartRelativeHeightObstruction = new Guid("4559f6f1-e1a7-4f90-93ea-80fe170c6205");

        //Koelinstallatie
        public static readonly Guid PartOffPeakPower = new Guid("fe9e3b34-ff36-4572-9bf0-af40be96fc47");
        public static readonly Guid PartZonnekeurCertificate = new Guid("120d6b2d-16ee-46ef-8aa7-88179156b7c0");
        /// <summary>
        /// The plain heat loss coefficient and the temperature-dependent one are separate
        /// properties with their own GUIDs.
        /// </summary>
        public static readonly Guid PartHeatLossCoefficient = new Guid("ba498ed2-3226-49d3-b5c9-d5d4032b53f5");
        public static readonly Guid PartHeatLossCoefficientTemperatureDependent = new Guid("1baadc12-460e-4cbd-8d58-ec8fa5e87556");
        public static readonly Guid PartSpectralSelective = new Guid("afcbea19-65f3-43bb-a309-aaf6a4ef934e");
        public static readonly Guid PartAngularDependenceCoefficient = new Guid("3e8e7193-8ede-412d-b8ac-5efc1dffbecc");

        // zonnepaneel
        public static readonly Guid PartAuxilaryEnergyUse = new Guid("d25b1b2f-7236-4e69-9af9-cdeb90cbfc55");
        /// <summary>
        /// Peak power per square metre and per panel are separate identifiers. No conversion
        /// between them happens here.
        /// </summary>
        public static readonly Guid PartWattPeakPerM2 = new Guid("d331252e-cba2-4473-bdc6-41790a89dc10");
        public static readonly Guid PartWattPeakPerPanel = new Guid("62b49605-78fa-46c9-adb2-bc547baf01a6");
        public static readonly Guid PartMaxDCPrimaryPower = new Guid("830f3b16-8ed9-4444-aaa9-f7e389e728d4");

        // Boiler
        public static readonly Guid PartIntegrated = new Guid("f68c5b47-27a3-477e-94b1-576de17a8d19");
        /// <summary>
        /// PartFrostProtection and PartPowerFrostProtection are different GUIDs, so the frost
        /// protection setting and its power are stored apart.
        /// </summary>
        public static readonly Guid PartFrostProtection = new Guid("7c3b787e-4f4d-4960-b8b3-18deac33a346");
        /// <summary>
        /// The RiDa code links this power value to the external field list. The frost-protection
        /// power below has its own code.
        /// </summary>
        public static readonly Guid PartPower = new Guid("fd6d31d5-b3c2-4521-9ea4-9d08bb43877a");  // RiDa 1209
        public static readonly Guid PartPowerFrostProtection = new Guid("f3549487-8c6f-4114-8dbe-3651e5e5517f"); // RiDa 1210
        public static readonly Guid PartPumpControl = new Guid("938bd5ae-3f9b-4571-ad36-84ad977c320d");

        // Productguids 
        public static readonly Guid PartSellingPrice = new Guid("ec4da6aa-d39a-4af5-951c-192626599c59");
        /// <summary>
        /// Unit() returns this for DhDbKlasseEnum.OD, and SellingPrice() returns PartSellingPrice
        /// for the same Klasse.
        /// </summary>
        public static readonly Guid PartUnit = new Guid("05e955f5-eb51-416c-a83a-27b5d37a4e7d");
        
        // Voor timerwaarde
        public static readonly Guid PartDailyUse = new Guid("0ad7f66d-d6cf-4ff7-8162-f10c5917db09");
        /// <summary>
        /// Daily, weekly, yearly and average use each have their own identifier. Nothing in this
        /// class derives one from another.
        /// </summary>
        public static readonly Guid PartWeeklyUse = new Guid("80748eb9-373f-49c1-80c9-12ebfbf41a22");
        public static readonly Guid PartYearlyUse = new Guid("903f4e99-fde8-4074-a68b-434399513cf2");
        public static readonly Guid PartAverageUse = new Guid("8f3fdd67-7b6f-411e-9062-531ede86ee92");

        public static readonly Guid PartEnergyConscious = new Guid("63ae86eb-f455-48ae-9654-a6ad6cd82657");

        // lokale instellingen -> muteerbaar -> RiDa 0211 inbouwmoment
        public static readonly Guid PartImplementation = new Guid("028722ef-2b36-4280-a17d-8cd22680a379");

        /// <summary>
        /// RcValue() returns this for DhDbKlasseEnum.OD.
        /// </summary>
        public static readonly Guid PartRcValue = new Guid("2ac81c72-089f-4b81-b422-e68607ad6e8e");

        public static readonly Guid PartFlowClass = new Guid("7f322409-09a5-4529-b1c2-d417f320b441");

        #region PV paneel
        /// <summary>
        /// Rows and columns of the panel layout are separate properties. Any count computed from
        /// them is not computed in this class.
        /// </summary>
        public static readonly Guid PartPanelLayoutNumberOfRows = new Guid("d6bf576f-4ded-4449-99cd-d22ab0517e57");
        public static readonly Guid PartPanelLayoutNumberOfColumns = new Guid("f30b4aa6-9cfd-4dd7-b617-5a4ce95f3baf");
        public static readonly Guid PartPanelLayoutAlignmentHorizontal = new Guid("6ae83342-6d5e-44a9-8ab9-6ea19162d3ba");
        public static readonly Guid PartPanelLayoutAlignmentVertical = new Guid("0be47b7b-98ff-4a88-8e4d-bde4ab0b4e38");
        public static readonly Guid PartPanelLayoutOrientatie = new Guid("c0846a1b-fda2-4ad3-a1fa-a7e2c0292083");
        public static readonly Guid PartPanelLayoutBreedteBelemmering = new Guid("d3d92c97-eb29-401c-ae79-69fa52720d16");
        /// <summary>
        /// Same GUID as PartEdgeWidth, so the panel layout's edge width and a part's edge width are
        /// one property.
        /// </summary>
        public static readonly Guid PartPanelLayoutBreedteRand = new Guid("209d8045-5872-4900-b3f7-06e837170c72");
        public static readonly Guid PartPanelLayoutMaxAantal = new Guid("3a4d1d3b-0980-428b-a71f-035a51a497f2");
        public static readonly Guid PartPanelLayoutStootvoeg = new Guid("725098c2-3913-4e69-9c8f-c5004b2c222d");
        public static readonly Guid PartPanelLayoutLintvoeg = new Guid("5ce3c11c-9f7f-421c-b653-ec8d4179a0f3");

        /// <summary>
        /// Distinct from ConstructionGridPolygon, and not returned by GridLocation().
        /// </summary>
        public static readonly Guid PartPanelLayoutGridPolygon = new Guid("a32aebfc-b82c-44a6-b9e8-ca635cb35f3d");
        #endregion PV paneel

        //Rookkanaal
        public static readonly Guid PartSharedChimney = new Guid("d8b890b0-37ab-4192-bc2d-ca6869d682e3");

        //DuctCell
        public static readonly Guid PartJointLocation = new Guid("86205982-fb85-4caa-bdbc-75de73d136a9");

        //Radiator
        public static readonly Guid PartManufacturingYear = new Guid("a7ba0ce2-356e-4424-a7f2-6ab90fde4ec4");
        /// <summary>
        /// The RIDA code comment ties this class field to its external code.
        /// </summary>
        public static readonly Guid PartCWKlasse = new Guid("6f1d4e0b-e05f-4505-adfc-94fadbb8730f"); //RIDA 0229

        //Warmtepomp
        public static readonly Guid PartHRLabel = new Guid("847b05b2-39e0-496f-bc89-d4e0012cbc4a");
        public static readonly Guid PartHeatSource = new Guid("6e224ebf-6690-434d-8f2c-75ecc7fd889a");

        //Waterboiler
        public static readonly Guid PartYearlyWaterUsage = new Guid("8a2ee545-2083-462e-baaa-04f4e6ba548e");
        /// <summary>
        /// Each usage here has both a manufacturer figure and a separate figure of its own, with
        /// different GUIDs, so the two can hold different values.
        /// </summary>
        public static readonly Guid PartYearlyWaterUsageManufacturer = new Guid("82e5edc1-241b-4e81-b1e9-b4463cd77c75");
        public static readonly Guid PartWaterUsagePerUse = new Guid("33c080b1-2425-44be-8204-1bc9e87fbf11");
        public static readonly Guid PartYearlyElectricityUsageManufacturer = new Guid("99cddec7-a2ae-4214-8bd6-ecb802c22c75");
        public static readonly Guid PartYearlyElectricityUsage = new Guid("6f922bd3-10b1-448a-9b07-2cee7de3ba61");
        public static readonly Guid PartElectricityUsagePerUse = new Guid("20acf86d-0caa-486e-8a31-fb3adda4f5ab");

        //Monitor
        public static readonly Guid PartScreenDiagonal = new Guid("8f7c86dc-9b51-4998-9bb5-b4924aad6055");

        //Kolomradiator
        public static readonly Guid PartTemtemperatureClassHeating = new Guid("449a9363-684c-4ab3-a54b-40f5527ae596");

        //Brandkast, Mechanische afzuiging
        public static readonly Guid PartWithinEPCLimits = new Guid("a90f60ea-454d-4f5b-8c30-06e065f47f52"); // Niet mutable in RiDa, Mechanische afzuiging nog wel

        /// <summary>
        /// PartHRwwLabel and PartHRLabel are different GUIDs.
        /// </summary>
        public static readonly Guid PartHRwwLabel = new Guid("7f0615b8-d513-4e09-9764-c752c45acafc");

        public static readonly Guid PartInsulationValves = new Guid("f6afc9a6-c41f-4dd4-8946-27e3ac130302");

        /// <summary>
        /// Shares its value with PartTemtemperatureClassHeating above.
        /// </summary>
        public static readonly Guid PartTemperatureClassHeating = new Guid("449a9363-684c-4ab3-a54b-40f5527ae596");

        public static readonly Guid PartDiameterDuctKitchenSink = new Guid("87d02c87-6da4-4d4b-9a55-c0e0407509ec");

        //CollectorBox
        public static readonly Guid PartType = new Guid("f43a192e-f93b-4985-a345-b989e5325c15");

        //EPC
        public static readonly Guid PartEnergyNeedsHeatingNTA8800 = new Guid("08069474-fdce-4d88-b4bf-7e2e235813e1");
        /// <summary>
        /// Total heating need and heating need per square metre are separate identifiers. Nothing
        /// here divides one to get the other.
        /// </summary>
        public static readonly Guid PartEnergyNeedsHeatingPerSquareMeterNTA8800 = new Guid("e8dcc482-0248-454f-9ef0-d991e015f1ea");
        public static readonly Guid PartEnergyNeedsHotWaterNTA8800 = new Guid("1e0f07c4-25e0-4a00-8f83-187a0b68160e");
        public static readonly Guid PartEnergyNeedsCoolingNTA8800 = new Guid("3742ffba-d809-4c53-8de7-4fd128a494c5");
        /// <summary>
        /// The Calc identifiers from here on are distinct from the identifiers of the same base
        /// name without Calc, so each pair holds two separate stored values.
        /// </summary>
        public static readonly Guid PartGeneratorEfficiencyHeatingCalc = new Guid("c7905982-32fd-4bd0-8e6b-42fc75d2726d");
        public static readonly Guid PartGeneratorEfficiencyHotWaterCalc = new Guid("ad38c1a3-89d4-46e5-9c8b-1db3f02994d7");
        public static readonly Guid PartGeneratorEfficiencyCoolingCalc = new Guid("a12f1e84-dfa0-4cbb-ae21-55510207f550");
        public static readonly Guid PartEnergyFractionHeatingCalc = new Guid("c5cfec36-39ea-4f20-b6c2-d763142c780c");
        public static readonly Guid PartEnergyFractionHotWaterCalc = new Guid("68c0bcb9-5d99-4214-9ca0-25c22a8bd0a7");
        public static readonly Guid PartTimeFractionHotWaterCalc = new Guid("a71c26da-5631-4389-9b3a-966c5ce2c135");
        public static readonly Guid PartTimeFractionHeatingCalc = new Guid("a325f17f-a5fb-4570-8404-3b8ba4d4c91d");
        public static readonly Guid PartAuxilaryEnergyNTA8800Calc = new Guid("0ef31e0b-dc1c-4cbd-9a85-b8e3363884d3");
        public static readonly Guid PartRenewableEnergy = new Guid("de391111-2fcc-48ad-8a07-038d64813add");
        /// <summary>
        /// Beng3 and Beng3Calc, and their HotWater counterparts below, are four separate GUIDs.
        /// </summary>
        public static readonly Guid PartRenewableBeng3 = new Guid("3ebcb522-a99a-4473-b33a-b60adfe09119");
        public static readonly Guid PartRenewableBeng3Calc = new Guid("73e7d79e-1f89-4fac-a601-bfd7fa975418");
        public static readonly Guid PartRenewableBeng3HotWater = new Guid("c6be3950-b73e-4b25-ae3d-88451745547a");
        public static readonly Guid PartRenewableBeng3HotWaterCalc = new Guid("84325b1a-e326-4131-a05d-33eb3b5cc4a9");

        public static readonly Guid PartThermalBridgePenalty = new Guid("b6a486f5-00f7-4528-a661-f88d4fae37ba");
        public static readonly Guid PartThermalBridgeCompliant = new Guid("da31599c-3a0e-4fc5-96aa-6428b38513db");

        //md zettings from RIDA
        public static readonly Guid PartCertificateCode = new Guid("f59fa7e4-a593-4c0b-b1f4-ef5c3d4df7cb");
        /// <summary>
        /// PartFlow differs from BuildingPartFlow, and PartCertificateCode differs from
        /// BuildingPartCertificateCode.
        /// </summary>
        public static readonly Guid PartFlow = new Guid("94591785-4ab2-40b2-9d0f-305a215d0b56");
        public static readonly Guid PartHeatingPower = new Guid("7aef916f-5556-40ed-b047-67990fadef1d");
        public static readonly Guid PartVentilationCapacity = new Guid("63b4c1d3-330e-4950-b25d-07b25dbc2794");
        public static readonly Guid PartFprac = new Guid("aa8b32db-2025-46ca-9fdb-d1a20bf9e9fc");
        public static readonly Guid PartMinimalFlowHeating = new Guid("f925596c-6395-4594-b243-fdb2e54240c0");
        public static readonly Guid PartMinimalFlowHotWater = new Guid("e83ee8d6-6b9e-4ded-a642-100b2ddd69b1");
        public static readonly Guid PartHeatTransport = new Guid("dfe0dac9-2dcc-420e-a3db-37f9c377c0e3");
        /// <summary>
        /// The Gaskeur certificate and the GaskeurCW field are separate identifiers.
        /// </summary>
        public static readonly Guid PartGaskeurCertificate = new Guid("d8f84d8e-76af-4de1-a648-005a30704d4b");
        public static readonly Guid PartGaskeurCW = new Guid("cd8dd86c-00cf-4f42-9e0d-945f7fb0a835");

        // Groep
        public static readonly Guid RoomGroupName = new Guid("c634d0b5-9863-46f7-ada0-aa5d2ea713c8");
        /// <summary>
        /// Same GUID as BuildingLength. RoomGroupLength is read-only and keeps the value it was
        /// given at start-up, because Guid is a value type.
        /// </summary>
        public static readonly Guid RoomGroupLength = new Guid("04a68251-d032-4751-ae4a-ba7b5e255b3e");
        /// <summary>
        /// Same GUID as BuildingWidth. BuildingWidth is not readonly, but reassigning it later
        /// would not carry over to this copy.
        /// </summary>
        public static readonly Guid RoomGroupWidth = new Guid("92bddcb2-7440-48d2-8b4e-0923d3124f0e");
        /// <summary>
        /// Same GUID as BuildingHeight.
        /// </summary>
        public static readonly Guid RoomGroupHeight = new Guid("b8af8322-8190-402f-9144-982dac8f1369");
        /// <summary>
        /// The four RoomGroup area identifiers starting here all differ, and each also differs from
        /// the Room area identifiers further down.
        /// </summary>
        public static readonly Guid RoomGroupFloorArea = new Guid("51f5b4b6-83b6-43fb-8fc3-a122c4e59cd5");
        public static readonly Guid RoomGroupUsageArea = new Guid("ed600abf-4389-4be2-8874-4ac9b0a1fe4d");
        public static readonly Guid RoomGroupUsageAreaIncludingCommunal = new Guid("6f90ea90-d9e8-419d-b98f-517ffd79cc13");
        public static readonly Guid RoomGroupBuildingRegulationArea = new Guid("16e1ff57-3454-4769-909a-5bdc8a22cdfb");
        public static readonly Guid RoomGroupNumberOfUnits = new Guid("c8094a47-5e1c-4bf4-828e-980f8ae64e4a");
        /// <summary>
        /// Same GUID as BuildingNumberOfFloors, so storeys and number of floors read and write the
        /// same property.
        /// </summary>
        public static readonly Guid RoomGroupStoreys = new Guid("5e89f3ab-8318-432e-a296-0088ec15126b");
        /// <summary>
        /// Geometry() has no DhDbKlasseEnum.RUG branch, so a room group's geometry is reached only
        /// through this field.
        /// </summary>
        public static readonly Guid RoomGroupGeometry = new Guid("b075b3fd-240b-4355-9f0c-277fecd599c2");
        public static readonly Guid RoomGroupPercentageUnheated = new Guid("8623c3ae-f8f2-4796-b825-b60a33ab6038");
        public static readonly Guid RoomGroupPercentageWindowsOpen = new Guid("573916c1-6958-430e-8251-ce1b687dc7eb");
        /// <summary>
        /// The thermostat setting, night reduction and plain reduction are three separate
        /// properties.
        /// </summary>
        public static readonly Guid RoomGroupThermostatSetting = new Guid("58275492-870f-42c2-989c-a4534ea3ff61");
        public static readonly Guid RoomGroupThermostatNightReduction = new Guid("1def9de7-f2b9-473c-83e1-9d5457c10ffc");
        public static readonly Guid RoomGroupThermostatReduction = new Guid("d4b3953a-848f-4ae5-87f9-6f2c2e31c837");
        public static readonly Guid RoomGroupDailyVenting = new Guid("659f0662-8db3-4ebf-baef-c995cce97620");
        public static readonly Guid RoomGroupWeeklyWetCleaning = new Guid("6c8906a0-b732-4f03-a61b-ebcff8992b42");
        public static readonly Guid RoomGroupPercentageInnerDoorsOpen = new Guid("a83ced9b-9608-4148-b95f-10f08b5bdea5");
        public static readonly Guid RoomGroupPercentageShuttersCurtainsOpen = new Guid("5debf3b3-56c1-4123-a4ab-1503a5ffb1fb");
        public static readonly Guid RoomGroupHandWashDishes = new Guid("958dafad-04d6-4111-86dd-eb674cdd5826");
        public static readonly Guid RoomGroupWeeklyVacuming = new Guid("22a9ff05-c41e-4eee-a3fc-492339c9b19d");
        public static readonly Guid RoomGroupHandWashing = new Guid("75d5f82f-6faf-4846-866b-86518c666e25");
        public static readonly Guid RoomGroupCeilingType = new Guid("091dabbf-40c6-476f-9695-3570b3c43064");
        public static readonly Guid RoomGroupConduitType = new Guid("316c4f82-006e-447e-a570-a4bce105451d");
        public static readonly Guid RoomGroupNumberOfVerticalDucts = new Guid("6832a27f-ff43-487d-ae9e-c9f353e55b96");
        public static readonly Guid RoomGroupSpecificInfiltration = new Guid("6580f195-a572-4e2c-9744-af8c990d0116");
        public static readonly Guid RoomGroupNorthDirection = new Guid("e31e4e44-ac68-4a33-b575-3e930c813696");
        /// <summary>
        /// Construction year and renovation year are separate identifiers. Nothing here checks how
        /// one relates to the other.
        /// </summary>
        public static readonly Guid RoomGroupConstructionYear = new Guid("29c173e1-a8d5-4efb-9638-6bb670b1e091");
        public static readonly Guid RoomGroupRenovationYear = new Guid("0f11d1bd-f81e-4bd1-af73-e4112f342af8");
        
        // MutationWindowsAndDoors
        public static readonly Guid RoomGroupMWACorrectionVerticalConduits = new Guid("5c590e9e-d3f1-4d6c-9cbb-a2b11acb382a");
        /// <summary>
        /// The MWA set point and reduction identifiers in this block each have their own GUID, with
        /// separate entries for cooling and for weekend.
        /// </summary>
        public static readonly Guid RoomGroupMWASetpointCooling = new Guid("a99bdb47-68f0-4bfb-a149-61f9659ae858");
        public static readonly Guid RoomGroupMWAReducedSetpointDay = new Guid("28497ecf-869a-455d-a0dd-35daa6984d96");
        public static readonly Guid RoomGroupMWAReducedSetpointWeekend = new Guid("93b6631b-7e33-495b-9e67-5fc3aafa8dd0");
        public static readonly Guid RoomGroupMWASetpointReductionWeekend = new Guid("f1202e9a-dabd-449e-a4ee-5cd857732e0a");
        public static readonly Guid RoomGroupMWASetpointReductionCoolingWeekend = new Guid("a50d6cf9-2a5d-4995-912b-64df4c1ccf8f");
        public static readonly Guid RoomGroupMWACorrectionThermalBridges = new Guid("0de42c03-d7fe-406e-ad2a-294edd6a39f1");
        public static readonly Guid RoomGroupMWAGasUseCooking = new Guid("a71b9638-26b9-4c42-818d-1acf3a4089f0");
        public static readonly Guid RoomGroupMWACorrectionOccupationTime = new Guid("a49f11ee-3f99-461b-bbc4-55c2f3be9825");
        public static readonly Guid RoomGroupMWAAveragePeoplePresent = new Guid("bb10fc73-8246-4bc0-9e13-980bef2fbfa9");
        public static readonly Guid RoomGroupMWAAverageHeatProductionPeople = new Guid("37166a8b-5e24-4d1d-9950-2e616923a9f7");
        public static readonly Guid RoomGroupMWAAverageHeatProductionDevices = new Guid("76c463ef-f88d-4e8f-beb7-393227e2774f");
        public static readonly Guid RoomGroupMWAOnTimeDay = new Guid("f5da9f26-58c6-4071-b602-0fe565506305");
        public static readonly Guid RoomGroupMWAOnTimeNight = new Guid("15e06715-7aa1-4621-8253-aaa79d208ea5");
        public static readonly Guid RoomGroupMWADeltaHeatResistance = new Guid("72135c4b-bf4f-4609-8182-37d1c90850e6");
        public static readonly Guid RoomGroupMWACorrectionHeatResistanceWindowDoor = new Guid("f3743451-3943-4168-b07e-a8be3e8714d8");
        public static readonly Guid RoomGroupMWAInternalHeatExchange = new Guid("57711b28-dc91-4601-acc0-a036e259a3fc");
        public static readonly Guid RoomGroupMWAReductionFactorAOR = new Guid("4eedfaad-9bfd-4559-81b9-c3ca76d007fe");
        public static readonly Guid RoomGroupMWASpecHotWaterNeed = new Guid("c2df77f2-cf22-4558-b981-0f073c897c75");
        
        public static readonly Guid RoomGroupWeatherStation = new Guid("fe820365-3ceb-4d92-86bf-820f3d780ac1");
        public static readonly Guid RoomGroupDeltaUrbanHeatEffect = new Guid("6dacb9cb-f40d-4c43-a7e0-8fd21151e323");
        public static readonly Guid RoomGroupTe = new Guid("ec2bd8e7-59a7-4f51-b811-003a66d85f65");
        public static readonly Guid RoomGroupTzom = new Guid("139a9ba9-6649-4a26-a235-96a722c7d6e9");
        public static readonly Guid RoomGroupQhor = new Guid("c35b4595-654f-4ba4-86a3-2c315cd44714");
        public static readonly Guid RoomGroupWnd = new Guid("7390de13-3197-4f4c-96cb-b8ba957c86cd");
        public static readonly Guid ConstructionMethodTypeFloor = new Guid("feb8b51c-fb6a-471c-9002-9a234b15b447");
        public static readonly Guid ConstructionMethodTypeWall = new Guid("8300417a-32ce-4f77-ba94-3e932715631c");
        /// <summary>
        /// Name() returns this for DhDbKlasseEnum.RU.
        /// </summary>
        public static readonly Guid RoomName = new Guid("88bb1d6f-525a-4dcb-8627-1ffbd329d25d");
        public static readonly Guid RoomLokatie = new Guid("7f6fe878-6249-4172-96f1-0f675d327ae2");
        /// <summary>
        /// The Room area identifiers differ from the RoomGroup ones, so a room's area and its
        /// group's area are separate stored values.
        /// </summary>
        public static readonly Guid RoomUsageArea = new Guid("b9af23ab-5497-46c5-9a05-8e8d95c0a248");
        public static readonly Guid RoomRentalPointsArea = new Guid("1d965e43-25a4-4ff8-90c3-7824db7edb97");
        public static readonly Guid RoomBuildingRegulationArea = new Guid("912af701-c8d0-40ae-9811-b7752053bf88");
        public static readonly Guid RoomFloorArea = new Guid("bee95d26-26a8-4bc6-9370-0088e5948285");
        public static readonly Guid RoomFloorHeightRelativeToLevel = new Guid("4a62bd16-ac40-4b55-9fd3-90cb7e5e2462");
        public static readonly Guid RoomSpaceForCookingAppliance = new Guid("53e80d59-a90b-4cb3-94c4-5da331fb64bf");
        public static readonly Guid RoomSpaceForCounter = new Guid("017f2d47-4d58-4e46-b958-ff4c582310dd");
        /// <summary>
        /// Height() has no DhDbKlasseEnum.RU branch, so a room's height is reached only through
        /// this field.
        /// </summary>
        public static readonly Guid RoomHeight = new Guid("e0504085-2a30-48c0-92c0-25fdaf57148a");
        /// <summary>
        /// The ConstructionPart dimensions are separate from PartHeight, PartWidth, PartDepth and
        /// from the Construction measurement identifiers.
        /// </summary>
        public static readonly Guid ConstructionPartHeight = new Guid("da63b610-d59d-4d06-a54f-9d554c44f17e");
        public static readonly Guid ConstructionPartWidth = new Guid("33e9d06b-bbc4-45b0-b61b-0cc0b9537b49");
        public static readonly Guid ConstructionPartDepth = new Guid("a82b7071-f72b-474f-b27a-17629adc54b4");
        /// <summary>
        /// NetRoomFloorArea and RoomFloorArea are different GUIDs.
        /// </summary>
        public static readonly Guid NetRoomFloorArea = new Guid("4061622c-6857-4372-bfc9-bb08e652942b");
        public static readonly Guid RoomUseElectricalDevices = new Guid("3fad859a-4c5f-41a3-9ef1-0f2f1e88d488");
               

        /// <summary>
        /// Returns the name property for the object's Klasse. Residence maps to RoomName. Any other
        /// Klasse, such as Activity or Materiaal, throws NotImplementedException. A null instance
        /// fails on reading Klasse.
        /// </summary>
        public static Guid Name(DhObject.DhDbObject instance)
        {
            // Add a case here before asking for the name of a new object kind; otherwise the
            // default branch throws.
            switch (instance.Klasse)
            {
                // Only this case and the RUG case below return GUIDs that are equal to each other.
                case DorviNo.DhDbKlasseEnum.GEB: return Property.BuildingName;
                case DorviNo.DhDbKlasseEnum.CON: return Property.ConstructionName;
                // RoomGroupName holds the same GUID as BuildingName, so Name() gives equal results
                // for GEB and RUG objects. The returned identifier alone cannot tell a building's
                // name from a room group's.
                case DorviNo.DhDbKlasseEnum.RUG: return Property.RoomGroupName;
                // Residence uses the room name property, not a separate residence name.
                case DorviNo.DhDbKlasseEnum.RU: return Property.RoomName;
                // Both BDG and BD have their own name identifier, and those two GUIDs differ.
                case DorviNo.DhDbKlasseEnum.BDG: return Property.BuildingPartGroupName;
                case DorviNo.DhDbKlasseEnum.BD: return Property.BuildingPartName;
                case DorviNo.DhDbKlasseEnum.OD: return Property.PartName;
                case DorviNo.DhDbKlasseEnum.KL: return Property.JointName;
                // Any Klasse without a case, such as MAT, AKT or a value added later, lands here.
                // The exception is created without a message, so the stack trace is the only clue
                // to which lookup failed.
                default: throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Geometry is defined only for Construct, BuildingPart, Part and Joint. Building,
        /// RoomGroup and Materiaal throw even though geometry identifiers exist for them.
        /// </summary>
        public static Guid Geometry(DhObject.DhDbObject instance)
        {
            // Like every lookup here, this reads instance.Klasse without a null check, so a null
            // instance raises NullReferenceException before any case is tested.
            switch (instance.Klasse)
            {
                // C# rejects duplicate case labels, so each Klasse in this switch maps to exactly
                // one identifier and the order of the cases has no effect.
                case DorviNo.DhDbKlasseEnum.CON: return Property.ConstructionGeometry;
                case DorviNo.DhDbKlasseEnum.BD: return Property.BuildingPartGeometry;
                case DorviNo.DhDbKlasseEnum.OD: return Property.PartGeometry;
                case DorviNo.DhDbKlasseEnum.KL: return Property.JointGeometry;
                default: throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Only BuildingPart has a Geometry1 property; every other Klasse throws.
        /// </summary>
        public static Guid Geometry1(DhObject.DhDbObject instance)
        {
            // Returns BuildingPartGeometry1 only. BuildingPartGeometry2 has no lookup at all.
            switch (instance.Klasse)
            {
                case DorviNo.DhDbKlasseEnum.BD: return Property.BuildingPartGeometry1;
                default: throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Selling price is defined for Materiaal, Part and BuildingPart. Activity has
        /// ActivityPrice, but it is not returned here, so an Activity throws.
        /// </summary>
        public static Guid SellingPrice(DhObject.DhDbObject instance)
        {
            // MAT, OD and BD each get a distinct price identifier. Any other Klasse goes to the
            // default branch.
            switch (instance.Klasse)
            {
                case DorviNo.DhDbKlasseEnum.MAT: return Property.MaterialSellingPrice;
                case DorviNo.DhDbKlasseEnum.OD: return Property.PartSellingPrice;
                case DorviNo.DhDbKlasseEnum.BD: return Property.BuildingPartSellingPrice;
                default: throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Unit is the only lookup that also covers Activity, returning ActivityUnit. Klasse values
        /// not listed throw.
        /// </summary>
        public static Guid Unit(DhObject.DhDbObject instance)
        {
            // This switch has four cases, one more than SellingPrice, because it also maps
            // DhDbKlasseEnum.AKT.
            switch (instance.Klasse)
            {
                case DorviNo.DhDbKlasseEnum.MAT: return Property.MaterialUnit;
                case DorviNo.DhDbKlasseEnum.OD: return Property.PartUnit;
                case DorviNo.DhDbKlasseEnum.BD: return Property.BuildingPartUnit;
                case DorviNo.DhDbKlasseEnum.AKT: return Property.ActivityUnit;
                default: throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Thickness exists for Materiaal, Part and BuildingPart; other kinds throw.
        /// </summary>
        public static Guid Thickness(DhObject.DhDbObject instance)
        {
            // The same three Klasse values as in Height() and SellingPrice(). Anything else
            // throws.
            switch (instance.Klasse)
            {
                case DorviNo.DhDbKlasseEnum.MAT: return Property.MaterialThickness;
                // For OD this returns PartThickness, whose GUID equals OpeningDepth, so the result
                // also matches OpeningDepth.
                case DorviNo.DhDbKlasseEnum.OD: return Property.PartThickness;
                case DorviNo.DhDbKlasseEnum.BD: return Property.BuildingPartThickness;
                default: throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Height maps only Materiaal, Part and BuildingPart. Room and RoomGroup heights have their
        /// own identifiers and are not reached from here.
        /// </summary>
        public static Guid Height(DhObject.DhDbObject instance)
        {
            // Covers MAT, OD and BD only, so GEB, RUG and RU objects throw here even though height
            // fields exist for them.
            switch (instance.Klasse)
            {
                case DorviNo.DhDbKlasseEnum.MAT: return Property.MaterialHeight;
                case DorviNo.DhDbKlasseEnum.OD: return Property.PartHeight;
                case DorviNo.DhDbKlasseEnum.BD: return Property.BuildingPartHeight;
                default: throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Rc value exists only for BuildingPart and Part; every other Klasse throws.
        /// </summary>
        public static Guid RcValue(DhObject.DhDbObject instance)
        {
            // The smallest switch lookup after Geometry1(): two cases, BD and OD. MAT has no Rc
            // identifier and throws.
            switch (instance.Klasse)
            {
                case DorviNo.DhDbKlasseEnum.BD: return Property.BuildingPartRcValue;
                case DorviNo.DhDbKlasseEnum.OD: return Property.PartRcValue;
                default: throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Unlike the switch lookups, this never throws. Every Klasse except Building, including
        /// Part, Joint and Activity, gets the Construction identifier.
        /// </summary>
        public static Guid Nx(DhObject.DhDbObject instance)
        {
            // alles is een constructie door de component architectuur.
            if (instance.Klasse != DorviNo.DhDbKlasseEnum.GEB)
                return Property.ConstructionNx;
            else
                return Property.BuildingNx;
        }

        /// <summary>
        /// Same split as Nx: Building gets its own identifier and every other Klasse gets the
        /// Construction one.
        /// </summary>
        public static Guid Ny(DhObject.DhDbObject instance)
        {
            // alles is een constructie door de component architectuur.
            if (instance.Klasse != DorviNo.DhDbKlasseEnum.GEB)
                return Property.ConstructionNy;
            else
                return Property.BuildingNy;
        }

        /// <summary>
        /// Same split as Nx: Building gets its own identifier and every other Klasse gets the
        /// Construction one.
        /// </summary>
        public static Guid Nz(DhObject.DhDbObject instance)
        {
            // alles is een constructie door de component architectuur.
            if (instance.Klasse != DorviNo.DhDbKlasseEnum.GEB)
                return Property.ConstructionNz;
            else
                return Property.BuildingNz;
        }

        /// <summary>
        /// Same rule as Nx. A new object kind gets ConstructionMeasurementsX automatically unless
        /// it is Building.
        /// </summary>
        public static Guid MeasurementsX(DhObject.DhDbObject instance)
        {
            // alles is een constructie door de component architectuur.
            if (instance.Klasse != DorviNo.DhDbKlasseEnum.GEB)
                return Property.ConstructionMeasurementsX;
            else
                return Property.BuildingMeasurementsX;
        }

        /// <summary>
        /// Same rule as MeasurementsX.
        /// </summary>
        public static Guid MeasurementsY(DhObject.DhDbObject instance)
        {
            // alles is een constructie door de component architectuur.
            if (instance.Klasse != DorviNo.DhDbKlasseEnum.GEB)
                return Property.ConstructionMeasurementsY;
            else
                return Property.BuildingMeasurementsY;
        }

        /// <summary>
        /// Same rule as MeasurementsX.
        /// </summary>
        public static Guid MeasurementsZ(DhObject.DhDbObject instance)
        {
            // alles is een constructie door de component architectuur.
            if (instance.Klasse != DorviNo.DhDbKlasseEnum.GEB)
                return Property.ConstructionMeasurementsZ;
            else
                return Property.BuildingMeasurementsZ;        
        }

        /// <summary>
        /// Never throws. Only BuildingPart gets its own grid location, and every other Klasse,
        /// including Building and Joint, gets PartGridLocation.
        /// </summary>
        public static Guid GridLocation(DhObject.DhDbObject instance)
        {
            // alles is een part of buildingpart door de component architectuur.
            if (instance.Klasse != DorviNo.DhDbKlasseEnum.BD)
                return Property.PartGridLocation;
            else
                return Property.BuildingPartGridLocation;
        }
    }
}
