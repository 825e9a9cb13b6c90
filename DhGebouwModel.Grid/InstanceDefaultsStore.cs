using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using DhDbData;
using DhDbData.Kluis2;
using DhDocument;
using DhObject;
using DorviNo;
using GalreLin;
using LorsaLin;

namespace DhGebouwModel.Grid
{
    /// <summary>
    /// The store (search model) that InstanceDefaults.HardcodedDefaults and the grid builders make their parts from
    /// through GalreLin.DhInstanceCreator. The program opens it from its catalogue database, which is not in the code;
    /// this is its plainest working form: a store database with the items of GalreLin.Property and GalreLin.StructureItem
    /// (each on the class that the beginning of its name names), and in memory an object for every id of GalreLin's
    /// object classes, whose kind carries the items of its class, each building object listing the part objects of its class.
    /// Instances get the store's defaults through 003's creation hook (CYMELIA.InstantieManager.InitieerGebouwModelHook).
    /// </summary>
    public static class InstanceDefaultsStore
    {
        /// <summary>
        /// Makes the store as a database in map, fills and saves it, and opens it as the program opens its store.
        /// </summary>
        public static DhModel Create(string map)
        {
            Guid db = DhDbKluis2Manager.OpenNieuweSinglePartitieFileDatabaseEnPartitie("magazijn", map, DhDbKluis2Manager.DhDbDbPartitieType.Hoofd, DhDbKluis2Manager.eDhDbDatabaseUpgradenActie.NietUpgraden, 0);
            DhDbKluis2Manager.ZetPartitieWriterGroep(db, db, DhDbDBPartitieWriterInfo.eDhDbDBPartitieWriterGroep.VulProgramma);
            var model = new DhModel { DatabaseId = db };
            var items = Items(model);
            DhResultaat r = new DhObjectDocument { DatabaseId = db, BestandsNaam = Path.Combine(map, "magazijn.xml"), Inhoud = model }.Opslaan();
            if (!r.Resultaat)
                throw new DhException(r.Melding);
            // the database keeps a text; in memory a property has the type that its callers read and write it as, and takes any value when none does
            var typen = new Dictionary<Guid, eItemWaardeType>();
            foreach (var t in mTypen)
                foreach (string n in t.Value.Split(' '))
                    typen[(Guid)typeof(Property).GetField(n).GetValue(null)] = t.Key;
            foreach (var e in items.Values.SelectMany(l => l).OfType<DhItemEigenschap>().Where(e => e.WaardeType == eItemWaardeType.DhString))
                e.WaardeType = typen.TryGetValue(e.ObjectId, out var type) ? type : eItemWaardeType.DhOnbepaald;
            var magazijn = new DhModel { DatabaseId = db, DatabaseGroepId = db };
            // read completely: its objects live in memory only, where their relations are then found when one changes
            magazijn.Lezen();
            Objecten(magazijn, items);
            return magazijn;
        }

        /// <summary>
        /// The value types of the properties, as their callers read them (GeefEigenschapWaarde&lt;double&gt;, (int)Items[..].Waarde, a
        /// fallback 0.0) and write them (ZetEigenschap, which takes a number only in a number item, WijzigInstantieEigenschapWaarde).
        /// </summary>
        static readonly Dictionary<eItemWaardeType, string> mTypen = new Dictionary<eItemWaardeType, string>
        {
            [eItemWaardeType.DhDouble] = "ActivityMinimumPrice ActivityPrice ActivityQuantity BuildingHeight BuildingLength BuildingWidth BuildingGrossVolume " +
                "BuildingPartDaylightHeight BuildingPartDaylightWidth BuildingPartHeight BuildingPartInclination BuildingPartInstallationHeight " +
                "BuildingPartInstallationLength BuildingPartInstallationWidth BuildingPartLength BuildingPartParapetHeight BuildingPartPlacementPoint " +
                "BuildingPartRekenen1 BuildingPartRelativeWidthObstruction BuildingPartThickness BuildingPartWattPeakPower BuildingPartWidth " +
                "BuildingPartRcValue PartRcValue MaterialSellingPrice PartSellingPrice BuildingPartSellingPrice MaterialThickness PartThickness " +
                "MaterialHeight PartHeight ConstructionAlignmentOffset ConstructionArea ConstructionBuildingRegulationArea ConstructionInclination " +
                "ConstructionLocalAngle JointLength JointOverhang JointSlopeX MaterialLambdaDry PartDepth PartDiameter PartLength PartLocalAngle " +
                "PartMaxDCPrimaryPower PartNumberOfParts PartNumberOfPartsPerMeter PartOmgezetteMaat PartPanelLayoutBreedteBelemmering " +
                "PartPanelLayoutBreedteRand PartPanelLayoutLintvoeg PartPanelLayoutStootvoeg PartPitch PartWattPeakPerM2 PartWidth " +
                "RoomBuildingRegulationArea RoomFloorArea RoomFloorHeightRelativeToLevel RoomGroupBuildingRegulationArea RoomGroupFloorArea " +
                "RoomGroupHeight RoomGroupLength RoomGroupNorthDirection RoomGroupNumberOfVerticalDucts RoomGroupUsageArea " +
                "RoomGroupUsageAreaIncludingCommunal RoomGroupWidth RoomHeight RoomRentalPointsArea RoomUsageArea NetRoomFloorArea StairLengthLower StairLengthUpper",
            [eItemWaardeType.DhInt] = "BuildingNx BuildingNy BuildingNz ConstructionNx ConstructionNy ConstructionNz PartPanelLayoutMaxAantal " +
                "PartPanelLayoutNumberOfColumns PartPanelLayoutNumberOfRows RoomGroupNumberOfUnits",
            [eItemWaardeType.DhBool] = "BuildingPartSeperatingRoom PartWithinEPCLimits PartHRwwLabel PartSharedChimney RoomSpaceForCookingAppliance RoomSpaceForCounter",
            [eItemWaardeType.DhDatum] = "ActivityDateRegistration ActivityDateVisit",
            [eItemWaardeType.DhString] = "ActivityJobDescription ActivityLevelSurvey ActivityReasonSubmit ActivitySourceBuildingData ActivityUnit " +
                "BuildingBAGIDBuilding BuildingBAGIDResidence BuildingNumber BuildingNumberExtension BuildingNumberLetter BuildingPlace " +
                "BuildingProjectName BuildingStreetName BuildingZipCode BuildingPartUnit MaterialUnit PartUnit BuildingMeasurementsX " +
                "BuildingMeasurementsY BuildingMeasurementsZ ConstructionMeasurementsX ConstructionMeasurementsY ConstructionMeasurementsZ " +
                "ConstructionAlignment ConstructionGridPolygon ConstructionOrientation ConstructionWorldSurface JointGridLine JointType " +
                "BuildingName ConstructionName RoomGroupName RoomName BuildingPartGroupName BuildingPartName PartName JointName " +
                "MaterialMaterialId PartCWKlasse PartHRLabel PartType PartJointLocation PartGridLocation BuildingPartGridLocation " +
                "PartPanelLayoutAlignmentHorizontal PartPanelLayoutAlignmentVertical PartPanelLayoutOrientatie PartPanelLayoutGridPolygon " +
                "PartHeatSource PartTemtemperatureClassHeating PartTemperatureClassHeating PartInsulationValves PartDiameterDuctKitchenSink",
        };

        /// <summary>
        /// The class whose building objects carry the items whose names begin so (the longest beginning counts).
        /// </summary>
        static readonly Dictionary<string, DhDbKlasseEnum> mKlasseVanNaam = new Dictionary<string, DhDbKlasseEnum>
        {
            ["Building"] = DhDbKlasseEnum.GEB, ["BuildingPart"] = DhDbKlasseEnum.BD, ["BuildingPartGroup"] = DhDbKlasseEnum.BDG,
            ["Composition"] = DhDbKlasseEnum.BDG, ["SolarPanels"] = DhDbKlasseEnum.BDG, ["Construction"] = DhDbKlasseEnum.CON,
            ["Layout"] = DhDbKlasseEnum.CON, ["Opening"] = DhDbKlasseEnum.BDG, ["Joint"] = DhDbKlasseEnum.KL, ["Part"] = DhDbKlasseEnum.OD,
            ["Panels"] = DhDbKlasseEnum.OD, ["Inverter"] = DhDbKlasseEnum.OD, ["Stair"] = DhDbKlasseEnum.BD, ["Room"] = DhDbKlasseEnum.RU,
            ["NetRoom"] = DhDbKlasseEnum.RU, ["RoomGroup"] = DhDbKlasseEnum.RUG, ["Material"] = DhDbKlasseEnum.MAT, ["Activity"] = DhDbKlasseEnum.AKT,
        };

        /// <summary>
        /// The structure items that DhInstanceCreator fills in their first place, which the part's catalogue defaults give.
        /// </summary>
        static readonly Guid[] mMetStandaard =
        {
            StructureItem.BuildingPartFloorCovering, StructureItem.BuildingPartHeaterPreferential, StructureItem.BuildingPartHeatingDistribution,
            StructureItem.BuildingPartHeatingRelease, StructureItem.BuildingPartOuterLeaf, StructureItem.BuildingPartRoofCovering,
            StructureItem.BuildingPartWaterDistribution, StructureItem.BuildingPartWaterRelease, StructureItem.PartDuct, StructureItem.PartRoofTile,
        };

        /// <summary>
        /// The names by which the code reads the items (Items["breedte"]), by the end of their name in GalreLin.Property.
        /// </summary>
        static readonly Dictionary<string, string> mNamen = new Dictionary<string, string>
        {
            ["Name"] = "naam", ["Height"] = "hoogte", ["Width"] = "breedte", ["Length"] = "lengte", ["Thickness"] = "dikte", ["Inclination"] = "hellingshoek",
            ["Geometry"] = "geometrie", ["Geometry1"] = "geometrie 1", ["SourceGeometry"] = "brongeometrie",
        };

        static Dictionary<DhDbKlasseEnum, List<DhItem>> Items(DhModel model)
        {
            var items = new Dictionary<DhDbKlasseEnum, List<DhItem>>();
            // a property whose id the dictionary gives to the structure between two classes is that structure
            var typen = mKlasseVanNaam.Values.Distinct().Select(AldeRenDictionary.ObjectType).ToList();
            var opbouw = new HashSet<Guid>(typen.SelectMany(a => typen.Select(b => a.GeefInstantieOpbouwGuid(b.KlasseIndex))));
            foreach (var veld in Velden(typeof(Property)).Concat(Velden(typeof(StructureItem))).GroupBy(v => v.Value).Select(g => g.OrderBy(v => v.Key.DeclaringType != typeof(StructureItem)).First()))
            {
                string naam = veld.Key.Name;
                var klassen = mKlasseVanNaam.Where(k => naam.StartsWith(k.Key)).OrderByDescending(k => k.Key.Length).Select(k => k.Value).Take(1).ToList();
                // alles is een constructie door de component architectuur (Property.Nx)
                if (naam.StartsWith("Construction"))
                    klassen.AddRange(mKlasseVanNaam.Values.Distinct().Where(k => k != DhDbKlasseEnum.GEB && k != DhDbKlasseEnum.CON));
                // alles is een part of buildingpart (Property.GridLocation)
                if (naam == "PartGridLocation")
                    klassen.AddRange(mKlasseVanNaam.Values.Distinct().Where(k => k != DhDbKlasseEnum.BD && k != DhDbKlasseEnum.OD));
                if (klassen.Count == 0)
                    continue;
                DhItem item = veld.Key.DeclaringType == typeof(StructureItem) || opbouw.Contains(veld.Value) ? (DhItem)new DhItemOpbouw(veld.Value) { MeerMag = true }
                    : new DhItemEigenschap(veld.Value) { WaardeType = naam.Contains("Geometr") ? eItemWaardeType.DhGeometrie : eItemWaardeType.DhString };
                string rest = naam.Substring(mKlasseVanNaam.Keys.Where(naam.StartsWith).Max(k => k.Length));
                item.Naam = mNamen.TryGetValue(rest, out string nl) ? nl : naam;
                model.GeefItemContainer(klassen[0]).Items.Add(item);
                item.WijzigStatus = eWijzigStatus.DhNieuw;
                // the items of a class stand on its kind, the part object by which the store searches its properties
                foreach (var soort in klassen.Select(k => AldeRenDictionary.ObjectType(k).SoortDotVoorEigZoeken))
                    (items.TryGetValue(soort, out var l) ? l : items[soort] = new List<DhItem>()).Add(item);
            }
            // the constructions that a joint joins, on its kind (KnoopDak_wand: dak, wand), which 125's DhKnooplijn reads by name
            foreach (string naam in new[] { "aantal constructies", "bouwdeel soort 1", "bouwdeel soort 2", "bouwdeel soort 3" })
            {
                DhItem item = new DhItemEigenschap(Guid.NewGuid()) { Naam = naam, WaardeType = naam[0] == 'a' ? eItemWaardeType.DhInt : eItemWaardeType.DhString };
                model.GeefItemContainer(DhDbKlasseEnum.KL).Items.Add(item);
                item.WijzigStatus = eWijzigStatus.DhNieuw;
                items[DhDbKlasseEnum.KLSO].Add(item);
            }
            return items;
        }

        static void Objecten(DhModel model, Dictionary<DhDbKlasseEnum, List<DhItem>> items)
        {
            // the part that a structure item holds by default, which DhInstanceCreator replaces by its own
            DhDbObject deel = DhModel.MaakObject(DhDbKlasseEnum.OD);
            deel.NaamTaalRegel = "";
            deel.Naam = "Standaard";
            model.Objecten.Add(deel);
            deel.WijzigStatus = eWijzigStatus.DhNieuw;
            foreach (Type t in typeof(Property).Assembly.GetTypes().Where(t => t.Namespace == "GalreLin").OrderBy(t => t.Name))
            {
                // GalreLin's joint classes KN, KNSO, ... are the dictionary's KL, KLSO, ...
                string naam = t.Name.StartsWith("KN") ? "KL" + t.Name.Substring(2) : t.Name;
                if (!Enum.TryParse(naam, out DhDbKlasseEnum klasse) || AldeRenDictionary.ObjectType(klasse) == null)
                    Enum.TryParse(naam.Replace("PAT", "PA"), out klasse);
                if (AldeRenDictionary.ObjectType(klasse) == null)
                    continue;
                foreach (var veld in Velden(t))
                {
                    if (model[veld.Value] != null)
                        continue;
                    DhDbObject o = DhModel.MaakObject(klasse);
                    o.ObjectId = veld.Value;
                    o.NaamTaalRegel = "";
                    o.Naam = veld.Key.Name;
                    model.Objecten.Add(o);
                    o.WijzigStatus = eWijzigStatus.DhNieuw;
                    if (items.TryGetValue(klasse, out var l))
                        foreach (DhItem d in l)
                        {
                            DhItem i = d.MaakAfhankelijkItem(d);
                            o.Items.Add(i);
                            i.WijzigStatus = eWijzigStatus.DhNieuw;
                            if (mMetStandaard.Contains(d.ObjectId))
                            {
                                var standaard = new DhRelatie();
                                standaard.Add(deel.ObjectId);
                                i.Waarde = standaard;
                            }
                        }
                    string[] soorten = klasse == DhDbKlasseEnum.KLSO ? Regex.Split(o.Naam.Substring(5), "_|(?<=.)(?=[A-Z])") : new string[0];
                    for (int n = 0; n < soorten.Length; n++)
                        o.Items["bouwdeel soort " + (n + 1)].Waarde = soorten[n].ToLower();
                    if (klasse == DhDbKlasseEnum.KLSO)
                        o.Items["aantal constructies"].Waarde = soorten.Length;
                }
            }
            // every combination of a building object with the part objects of its class is valid
            var delen = model.Objecten.OfType<DhDeelObject>().ToList();
            foreach (DhBouwObject bo in model.Objecten.OfType<DhBouwObject>().Where(b => b != deel).ToList())
                foreach (DhDeelObject d in delen.Where(d => AldeRenDictionary.ObjectType(d.Klasse).BOTIndex == AldeRenDictionary.ObjectType(bo.Klasse).KlasseIndex))
                    bo.VoegDeelObjectToe(d);
        }

        static IEnumerable<KeyValuePair<FieldInfo, Guid>> Velden(Type t) =>
            t.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(Guid)).Select(f => new KeyValuePair<FieldInfo, Guid>(f, (Guid)f.GetValue(null)));
    }
}
