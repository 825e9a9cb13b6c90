using System;

namespace Regelgeving.CommonData;

/// <summary>
/// Bevat de TKey'en / PropertyIds / GUID's van alle eigenschappen 
/// </summary>
public static class PropertyIds
{
    #region Building

    /// <summary> Gebouw Opmerking </summary>
    public static Guid BuildingDescription = new("19e189fb-1563-454f-b43a-6d09133f59b8");

    /// <summary> Gebouw Lengte </summary>
    public static Guid BuildingLength = new("04a68251-d032-4751-ae4a-ba7b5e255b3e");

    /// <summary> Gebouw Breedte </summary>
    public static Guid BuildingWidth = new("92bddcb2-7440-48d2-8b4e-0923d3124f0e");

    /// <summary> Gebouw Hoogte </summary>
    public static Guid BuildingHeight = new("b8af8322-8190-402f-9144-982dac8f1369");

    /// <summary> Gebouw Bruto-volume </summary>
    public static Guid BuildingGrossVolume = new("6fcbdcf7-3605-4ca3-85d5-20cc80ba3ad0");

    /// <summary> Gebouw Netto Volume </summary>
    public static Guid BuildingVolume = new("f92fbdec-4af8-46bf-b306-c9106f3e990c");

    /// <summary> Gebouw Bouwjaar </summary>
    public static Guid BuildingConstructionYear = new("29c173e1-a8d5-4efb-9638-6bb670b1e091");

    /// <summary> Gebouw Renovatiejaar </summary>
    public static Guid BuildingRenovationYear = new("0f11d1bd-f81e-4bd1-af73-e4112f342af8");

    /// <summary> Gebouw Implementatie </summary>
    public static Guid BuildingImplementation = new("b15e5369-7c3f-4e49-b4f4-783a987f3f1d");

    /// <summary> Gebouw Aantal Woonlagen </summary>
    public static Guid BuildingNumberOfFloors = new("5e89f3ab-8318-432e-a296-0088ec15126b");

    /// <summary> De totale vloeroppervlakte per zone </summary>
    public static string RoomGroupFloorArea = "vloeroppervlakte";

    #endregion // Building

    #region Zone

    /// <summary> De beschrijving van het gebouwdeel </summary>
    public static Guid ZoneDescription = new("19e189fb-1563-454f-b43a-6d09133f59b8");

    /// <summary> Oppervlakte nuttige gebruiksvloeroppervlak (NGO) </summary>
    public static Guid ZoneUsageArea = new("ed600abf-4389-4be2-8874-4ac9b0a1fe4d");

    /// <summary> Specifieke infiltratie </summary>
    public static Guid ZoneSpecificInfiltration = new("6580f195-a572-4e2c-9744-af8c990d0116");

    /// <summary> Constructie </summary>
    public static Guid ZoneConstructionType = new("eb89d6d6-6350-4ce7-acbe-8fb0eedb2c31");

    /// <summary> type plafond </summary>
    public static Guid ZoneCeilingType = new("091dabbf-40c6-476f-9695-3570b3c43064");

    /// <summary> aantal woonlagen </summary>
    public static Guid ZoneNumberOfFloors = new("5e89f3ab-8318-432e-a296-0088ec15126b");

    /// <summary> aantal woningen </summary>
    public static Guid ZoneNumberOfUnits = new("c8094a47-5e1c-4bf4-828e-980f8ae64e4a");

    /// <summary> aantal leidingen luchtbehandeling </summary>
    public static Guid ZoneNumberOfConduits = new("6832a27f-ff43-487d-ae9e-c9f353e55b96");

    /// <summary> type leidingsysteem </summary>
    public static Guid ZoneConduitType = new("316c4f82-006e-447e-a570-a4bce105451d");

    /// <summary>
    /// Lighting keys for the zone start here. Values are matched by these Guids, so changing one
    /// detaches every value already stored under the old Guid.
    /// </summary>
    public static Guid ZoneMaintainanceFactorLighting = new("0bcdb8f7-91f9-4afa-939d-773d77e3d1ea");

    /// <summary> lichttechnologie </summary>
    public static Guid ZoneLightingTechnology = new("44b79e8b-3085-4714-af35-39aed4c1536d");

    /// <summary> Bedieningssysteem hoofdverlichting </summary>
    public static Guid ZoneLightingControl = new("86a99cb5-157c-43a4-8997-a309be24d4f7");

    /// <summary> daglichtregelingstype </summary>
    public static Guid ZoneDaylightControl = new("cb771acf-690f-4f16-8291-b435af82b2ce");

    /// <summary> specifiek geïnstalleerd vermogen </summary>
    public static Guid ZoneSpecificInstalledPower = new("6a9c4a09-61c5-4032-acae-589c7bac4b00");

    /// <summary> geïnstalleerd noodverlichtingsvermogen </summary>
    public static Guid ZoneEmergencyLightingInstalledPower = new("23bced68-ab7f-41d6-8fab-cad0defd595c");

    /// <summary> stand-by vermogen noodverlichting </summary>
    public static Guid ZoneEmergencyLightingStandbyPower = new("9242aa56-4234-41f2-b74d-8680956ebf9d");

    /// <summary> Normatieve extractie van lichtinstallatie </summary>
    public static Guid ZoneLightingExtraction = new("1429e063-0783-46c1-892e-a683f8f11cc9");

    /// <summary> Daglichtfactor van de unieke zone </summary>
    public static Guid ZoneDaylightFactor = new("fe8bda35-0605-4a4e-ac95-3b39bcd21bbb");

    #endregion

    #region Usage

    /// <summary> Omschrijving van de gebruiksfunctie </summary>
    public static Guid UsageFunctionDescription = new("19e189fb-1563-454f-b43a-6d09133f59b8");

    /// <summary> Hoeveelheid van het kenmerk UsageFunctionArea </summary>
    public static Guid UsageFunctionArea = new("ed600abf-4389-4be2-8874-4ac9b0a1fe4d");

    /// <summary> Hoeveelheid van het kenmerk UsageFunctionAreaInclCommon </summary>
    public static Guid UsageFunctionAreaInclCommon = new("6f90ea90-d9e8-419d-b98f-517ffd79cc13");

    /// <summary> Type van de gebruiksfunctie </summary>
    public static Guid UsageFunctionType = new("2a755c6f-d762-4d02-95d7-150d751a8405");

    /// <summary> Subtype van de gebruiksfunctie </summary>
    public static Guid UsageFunctionSubType = new("d4742cf5-e01b-41a6-91a1-ad58e9df4c4c");

    #endregion

    #region Room

    /// <summary> Omschrijving van de ruimte </summary>
    public static Guid RoomDescription = new("88bb1d6f-525a-4dcb-8627-1ffbd329d25d");

    /// <summary> Vloerhoogte van de ruimte </summary>
    public static Guid RoomFloorHeight = new("4ca2e2d2-d6b6-4013-8bfc-78534bf766ad");

    /// <summary> Totaal ventilatieopeningsoppervlak van de ruimte </summary>
    public static Guid RoomAreaVentOpenings = new("16f4d16d-90e6-49c0-a709-2f83228cf1e7");

    /// <summary> Hoogte van de ruimte </summary>
    public static Guid RoomHeight = new("e0504085-2a30-48c0-92c0-25fdaf57148a");

    #endregion   // Room

    #region ConstructionPart

    /// <summary> Oppervlakte van de constructiepart </summary>
    public static Guid ConstructionPartArea = new("5309d8f9-15eb-466e-8cb7-280cb0106595");

    /// <summary> Hoogte van de constructiepart </summary>
    public static Guid ConstructionPartHeight = new("da63b610-d59d-4d06-a54f-9d554c44f17e");

    /// <summary> Windrichting </summary>
    public static Guid ConstructionPartOrientation = new("15f027af-2f93-4e23-bdb9-6203c83dadff");

    /// <summary> Hellingshoek </summary>
    public static Guid ConstructionPartInclination = new("ddb8a194-c48d-4204-a309-f32b3f5208bc");

    /// <summary> Naam </summary>
    public static Guid ConstructionPartNaam = new("dc0f9355-c9de-44a4-aa64-40ef30a13b5f");

    #endregion  // ConstructionPart

    #region BuildingPart

    /// <summary> Opmerking </summary>
    public static Guid BuildingPartDescription = new("0cf5b7da-80f3-4b6f-9057-b957572b2b5b");

    /// <summary> Rc-waarde </summary>
    public static Guid BuildingPartRc = new("7a7cc816-b219-40d8-b5d8-9363554a1a4c");

    /// <summary> U-waarde </summary>
    public static Guid BuildingPartUValue = new("92b19ba8-ffba-45e0-a6cb-5034a4761a29");

    /// <summary> Dikte </summary>
    public static Guid BuildingPartThickness = new("507c0c0b-1410-4cb5-baf6-77a88bb4b327");

    /// <summary> Hellingshoek </summary>
    public static Guid BuildingPartInclination = new("46fc1c9e-497d-4c4f-8c28-f99557900d39");

    /// <summary> Hoogte </summary>
    public static Guid BuildingPartHeight = new("56107afb-f602-4d56-91c5-703a5f26b97a");

    /// <summary> Psi-waarde van aanshluiting op raamkozijn </summary>
    public static Guid BuildingPartPsiGlazing = new("48108613-f781-4bd0-bf2b-f6b2ee7a02d6");

    /// <summary> Binnen thermische schil? </summary>
    public static Guid BuildingPartInsideThermalEnvelope = new("623f55b9-7297-468a-896d-6c007247dda9");

    /// <summary> Oppervlakte van beglazing totaal </summary>
    public static Guid BuildingPartAreaGlazing = new("e2661bad-2826-4453-bc1b-8df132f23469");

    /// <summary> Oppervlakte van zichtbare beglazing </summary>
    public static Guid BuildingPartAreaVisibleGlazing = new("2e324ba6-b94b-4792-9961-489b4744cf52");

    /// <summary> Oppervlakte van panelen </summary>
    public static Guid BuildingPartAreaPanel = new("7ea09499-8400-40fd-8b34-029886471dfb");

    /// <summary> Oppervlakte van zichtbare panelen </summary>
    public static Guid BuildingPartAreaVisiblePanel = new("9a53ea61-2ffe-41a9-8a47-082536428a19");

    /// <summary> Oppervlakte van deur </summary>
    public static Guid BuildingPartAreaDoor = new("08fabbb8-e327-4f51-9d2b-9f6d0063c754");

    // [MRPI - gieteigenschap] 
    public static Guid BuildingPartMRPI = new("1b795ee7-5a26-46bc-9369-c0c02282b3a5");

    // [gewicht per m2 - gieteigenschap]
    public static Guid BuildingPartWeightPerM2 = new("fff29b90-58b0-44b6-80b4-690c213f6122");

    // [bevestiging - bereikbaarheid - gieteigenschap]
    public static Guid BuildingPartBevestigingBereikbaarheid = new("65a9e9ff-e8b7-40ba-8b18-f475f41ed968");

    // [bevestiging - type - gieteigenschap]
    public static Guid BuildingPartBevestigingType = new("31dad0f1-1c58-4b6c-9638-ddea5287ed73");

    // [NL-SfB-codering - gieteigenschap]
    public static Guid BuildingPartNLSfB = new("5acdc6b0-f2fd-42c5-999e-5fac504d2c4c");

    // [OCI' - gieteigenschap] 
    public static Guid BuildingPartOCIp = new("5c1d9c46-86b4-4d88-8cd5-7e3bfbd56597");

    // [OCI - gieteigenschap] 
    public static Guid BuildingPartOCIt = new("28665cac-2ec9-44c0-a5d5-3c81d11cdba7");

    // [DP - gieteigenschap]
    public static Guid BuildingPartDP = new("7a7e715a-28a1-4e65-94e0-27b59efd0b94");

    #endregion // BuildingPart

    #region SubPart

    /// <summary> oppervlakte </summary>
    public static Guid SubPartArea = new("0266bff1-5ffb-4316-9113-2789536bd27b");

    /// <summary> Oppervlakte resiedentiële delen van beglazing totaal </summary>
    public static Guid SubPartResidentialArea = new("23d0935a-7996-4855-b7ee-7d7e04b27826");

    /// <summary> U-waarde </summary>
    public static Guid SubPartUValue = new("b5f140d3-f8b8-495c-ba34-425b46db3490");

    /// <summary> Rc-waarde </summary>
    public static Guid SubPartRcValue = new("2ac81c72-089f-4b81-b422-e68607ad6e8e");

    /// <summary> naam </summary>
    public static Guid SubPartName = new("bf33903d-a2e9-4aa1-8b70-bcd5d37641ce");

    /// <summary> Binnen thermische schil? </summary>
    public static Guid SubPartInsideThermalEnvelope = new("a90f60ea-454d-4f5b-8c30-06e065f47f52");

    /// <summary> lengte </summary>
    public static Guid SubPartLength = new("5ac0f73a-b772-4fe1-b5c5-81b51e8727ce");

    /// <summary> isolatiedikte </summary>
    public static Guid SubPartInsulationThickness = new("52fcdd07-bbd1-4ea8-8b92-7467eafb8d3a");

    /// <summary> type installatie </summary>
    public static Guid SubPartType = new("f43a192e-f93b-4985-a345-b989e5325c15");

    /// <summary> psi-waarde </summary>
    public static Guid SubPartPsiValue = new("4c89d3b2-dde3-4175-aa11-ced70d03d5a8");

    /// <summary> rendement </summary>
    public static Guid SubPartEfficiency = new("85d80dee-43b8-47b0-9706-7e9f4a342bfa");

    /// <summary> rendement incl. dissipatie </summary>
    public static Guid SubPartEfficiencyIncDissipation = new("ad4cb810-bf4d-4672-ac7b-cdcc4250f5c9");

    /// <summary> rendement incl. condensatie </summary>
    public static Guid SubPartEfficiencyIncCondensation = new("1be2bad3-0307-4566-bfc9-36a2f7611809");

    /// <summary> omzettingswijze thermisch </summary>
    public static Guid SubPartThermalConversion = new("0d4b949c-d38a-431d-a40d-ed5ed8633654");

    /// <summary> omzettingswijze elektrisch </summary>
    public static Guid SubPartElectricalConversion = new("bcd64505-8ea7-4094-97f2-679d0da1a3d2");

    /// <summary> functie bypass </summary>
    public static Guid SubPartBypass = new("5e208bde-4b9b-4373-ac72-d31c11caf523");

    /// <summary> systeem warmte/koude terugwinning/koudeterugwinning </summary>
    public static Guid SubPartColdRecovery = new("5bf35d28-dffd-423e-b00f-84dbce830142");

    /// <summary> Type instelling debiet </summary>
    public static Guid SubPartFlowControl = new("3d3dc43d-eadf-42e4-b96b-325d2e6e6d03");

    /// <summary> EcoDesign-debietklasse </summary>
    public static Guid SubPartFlowRate = new("94591785-4ab2-40b2-9d0f-305a215d0b56");

    /// <summary> recirculatie </summary>
    public static Guid SubPartRecirculation = new("16aa3fb1-f982-4967-a2d7-5c7e91062ff9");

    /// <summary> Het installatiejaar </summary>
    public static Guid SubPartInstallationYear = new("28ebabd9-a1ef-4058-b9f0-e979e58f9a41");

    /// <summary> de hellingshoek van de zonnecollectoren </summary>
    public static Guid SubPartInclination = new("d5fccbc9-8c08-4c0b-98b8-e30ceaef1a07");

    /// <summary> De windrichting van de zonnecollectoren </summary>
    public static Guid SubPartOrientation = new("da814d9a-1c7b-475f-a548-0e18027d5ea0");

    /// <summary> totale open oppervlak </summary>
    public static Guid SubPartApertureArea = new("14541e00-4933-4bea-aeac-e3070af15868");

    /// <summary> De mate van belemmering door bovengelegen obstakels </summary>
    public static Guid SubPartShading = new("98537667-ddd7-4e38-837b-ad487d3063de");

    /// <summary> Panelen vermogen </summary>
    public static Guid SubPartWattPeakPerM2 = new("d331252e-cba2-4473-bdc6-41790a89dc10");

    /// <summary> Implementatie </summary>
    public static Guid SubPartImplementation = new("028722ef-2b36-4280-a17d-8cd22680a379");

    /// <summary> Het Volume </summary>
    public static Guid SubPartVolume = new("aa2e1419-b37f-44ac-baf9-36ee6860ed8f");

    /// <summary> Energielabel </summary>
    public static Guid SubPartEnergyLabel = new("2bf492d3-ca29-48ec-b406-14f22f015cce");

    /// <summary> Opmerking </summary>
    public static Guid SubPartUserComment = new("9a706fb8-5884-4103-9040-ed83a4b7ba01");

    #endregion // SubPart

    #region SubPart - BB
    /// <summary>Is de buitenletsel omgeving een verwarmde ruimte?</summary>
    public static Guid SubPartHeatedEnvironment = new("90a5b360-4d2c-45bf-ba4e-96e4868055a1");

    /// <summary>Is de isolatie verbonden aan de omliggende componenten?</summary>
    public static Guid SubPartInsulationConnections = new("dacf18f9-0585-40cc-9fe5-d3074e5937af");

    /// <summary>De temperatuur waarbij voorverwarming werkt.</summary>
    public static Guid SubPartPreHeatOnTemperature = new("dbe59b74-e379-4c7d-8cd8-2def24596e38");

    /// <summary>De maximaal te bereiken temperatuur door voorverwarming.</summary>
    public static Guid SubPartPreHeatMaxTemperature = new("e99927cb-0974-4ffa-b7d6-fe7b7313b0bc");

    /// <summary>De maximale sprong tussen het temperaturenniveau in het deel vlak voor en na de voorverwarming.</summary>
    public static Guid SubPartPreHeatMaxTemperatureJump = new("45e9088f-77f0-4638-be11-bce1dd1f7962");

    /// <summary>Het maximaal te leveren vermogen van de voorverwarming.</summary>
    public static Guid SubPartPreHeatMaxPower = new("fd8ac2c0-f313-4879-bf6b-4e2b7f53e2bd");

    /// <summary>Heeft het systeem een voorverwarming (warmteterugwinning met voorverwarmingsspiraal)?</summary>
    public static Guid SubPartPreHeating = new("59975156-dc4f-4960-8555-8dbf6f6131e0");

    /// <summary>Vermogen</summary>
    public static Guid SubPartPower = new("fd6d31d5-b3c2-4521-9ea4-9d08bb43877a");
    #endregion

    #region SubPart BD

    /// <summary>Het vermogen van de aandrijfas waarvoor de motor is ontworpen.</summary>
    public static Guid SubPartAxisPower = new("1aeb7135-f8d5-488e-b699-7dc87e7c72ab");

    /// <summary>Spanning op nominale werkpunt.</summary>
    public static Guid SubPartVoltage = new("876ff72e-be5a-4b75-9361-444725bb45aa");

    /// <summary>Stroom op nominale werkpunt.</summary>
    public static Guid SubPartAmperage = new("d2270876-92a7-45eb-a40f-9d15d8a431ce");

    /// <summary>Verhouding tussen actief en schijnbaar vermogen bij de nominale werkpunten</summary>
    public static Guid SubPartPowerFactor = new("0a937920-d764-4962-bc78-4e93fe190f26");

    /// <summary>Eenfase andriften gevoed met wisselspanning</summary>
    public static Guid SubPartOnePhaseAC = new("eccd8bfe-3f22-493e-8885-d00034bd3a9f");

    /// <summary>Toepassing regelbaarheid bij de ventilatoruitvoering.</summary>
    public static Guid SubPartFanControl = new("a9b6e770-af20-44ac-8349-de3cb0b6987a");

    /// <summary>Elektrisch motorrendement dat is opgenomen in de EEI-calculator</summary>
    public static Guid SubPartMotorEfficiency = new("7e2e2de2-edc3-4392-bbe2-cb353655fff0");

    /// <summary>Is de pomp voorzien van een praktische stekker voor eenvoudig aansluiten van het werkvermogen</summary>
    public static Guid SubPartPowerPlug = new("0c3f5c35-3a6a-4b7a-922f-a1f1f7986bf3");

    /// <summary>Is het een geregelde circulatiepomp</summary>
    public static Guid SubPartPumpControl = new("938bd5ae-3f9b-4571-ad36-84ad977c320d");

    /// <summary>Stuursysteem van de circulatiepomp</summary>
    public static Guid SubPartPumpControlSystem = new("736d4166-0c61-4831-a1d9-2fe6203fea98");

    /// <summary>De EEI volgens de EEI-calculator</summary>
    public static Guid SubPartEEI = new("2cf0ebfc-a180-42e1-ac75-e63e1f5c4c6e");

    #endregion // BD

    #region SubPart BE

    /// <summary>Diepte verdiept aangebrachte constructie</summary>
    public static Guid SubPartDepthEmbeddedConstruction = new("b6dab806-f53e-4321-b787-82136e513126");

    /// <summary>De lambda waarde van het materiaal gebruikt voor de verdiept aangebrachte constructie</summary>
    public static Guid SubPartLambdaEmbeddedConstruction = new("d29d9945-c31b-48bd-87d0-c4ab5761a6b7");

    /// <summary>De warmteverlies van de warmtepomp tijdens stadby (SCOPstandby)</summary>
    public static Guid SubPartStandByLoss = new("80c1e50b-f5cf-4c26-8291-c21dc6a7e60e");

    /// <summary>Het warmteverlies door de warmtepomp (SCOPloss)</summary>
    public static Guid SubPartHeatLoss = new("a055ca53-20b2-4900-978e-58f368ba45cf");

    /// <summary>Inhoud opslag elektrische bijverwarming (SCOPlossint)</summary>
    public static Guid SubPartVolumeHeatingBackup = new("74375c15-d609-40a9-88ab-cb70d6b114fc");

    /// <summary>Functionaliteit voor kokend water</summary>
    public static Guid SubPartHotBoilingTap = new("0b494221-d804-4ed2-9dc7-35ae9dec1ef9");

    /// <summary>Afzonderlijk - gieteigenschap</summary>
    public static Guid SubPartCertificate = new("912b055f-1978-4fb2-b253-d48d6c3ea31a");

    /// <summary>Open of gesloten verbranding afgevoerd</summary>
    public static Guid SubPartOpenCombustionDrain = new("9bfdb12a-74fe-49df-bf5f-9f7f57663ebd");

    #endregion // BE

    #region SubPart KOMO_BB+BE

    /// <summary>BB+BE: bevestiging : bereikbaarheid</summary>
    public static Guid SubPartBevestigingBereikbaarheid = new("af08ce1e-4ecd-43ac-bf8e-bee1311d88fc");

    /// <summary>BB+BE: bevestiging : type</summary>
    public static Guid SubPartBevestigingType = new("22954305-b417-40a2-bf1e-9f64022fb7d7");

    /// <summary>BB+BE: NL-SfB-codering</summary>
    public static Guid SubPartNLSfB = new("98c506e1-9421-48a3-a19a-7b71202648db");

    /// <summary>BB+BE: gewicht per m2</summary>
    public static Guid SubPartWeightPerM2 = new("445fa1db-2fac-4cbb-a7fb-68610c377bd9");

    /// <summary>BE: gewicht per stuk</summary>
    public static Guid SubPartWeightPerPiece = new("52a99ed6-e4c3-42f8-afc4-85ddf356ad36");

    /// <summary>BE: PCI</summary>
    public static Guid SubPartPCI = new("69f07952-4a1f-4680-bf91-0550b9891d64");

    /// <summary>BE: MCI</summary>
    public static Guid SubPartMCI = new("30a17e8d-6eef-48b4-85b1-fe76c4b2b758");

    /// <summary>BE: DPI</summary>
    public static Guid SubPartDP = new("daa0c996-8c6e-4e72-8934-93f82ddd116a");

    /// <summary>BE: CO2 emissie</summary>
    public static Guid SubPartCO2Emisie = new("035f6c5e-4def-4e65-88cd-650930e9cb81");

    /// <summary>BE: schaduwkosten</summary>
    public static Guid SubPartSchaduwkosten = new("4101ad20-f340-4df6-bc83-9af96d686af9");

    /// <summary>BE: afval: gerecycled</summary>
    public static Guid SubPartAfvalGerecycled = new("a636228f-f9c1-433c-b173-d052d0b86fb9");

    /// <summary>BE: afval: hergebruiken</summary>
    public static Guid SubPartAfvalHergebruiken = new("2155349d-3fc9-4092-ac2c-4614394ff300");

    /// <summary>BE: gebruik grondstoffen: uit gerecycled materiaal</summary>
    public static Guid SubPartBronGerecycled = new("964d464a-2b40-4d16-a32b-edec48809b79");

    /// <summary>BE: gebruik grondstoffen: uit gerecycled materiaal, inzetbaar na hergebruik</summary>
    public static Guid SubPartBronHergebruiken = new("f47a10f0-465b-4f66-a9dd-435dfa8d4d51");
    #endregion

    #region Distribution - E Variable

    /// <summary>
    /// Material keys for the distribution group. Lookups compare Guid values, not field names, so
    /// renaming a field is harmless but changing its Guid is not.
    /// </summary>
    public static Guid MaterialDiameter = new("8d1cc31d-386f-449b-95cb-5f4a78b632c7");
    public static Guid MaterialLambdaCalc = new("927f5c8b-3a1e-459e-bc68-c39aa6f5f882");
    public static Guid MaterialLambdaDry = new("66239c15-7e6f-412e-aea9-8841d6f0b07f");

    #endregion

    #region Windows

    /// <summary>
    /// Window keys. Several of them reuse Guids declared for other elements, so a value stored
    /// under one name is found under the other name too.
    /// </summary>
    public static Guid WindowOrientation = new("b93b0d9e-5b83-4b1d-b08b-51889a7dcc7c");
    /// <summary>
    /// This is the same Guid as BuildingPartInclination. A window's inclination and a building
    /// part's inclination are read and written under one key. Changing either field on its own
    /// splits them.
    /// </summary>
    public static Guid WindowInclination = new("46fc1c9e-497d-4c4f-8c28-f99557900d39");
    public static Guid WindowDaylightArea = new("94bb62f7-3c5e-4610-a600-880d3d199151");
    public static Guid WindowLTAValue = new("65d257f5-dd56-4e0f-a047-bd9492dfcc39");
    public static Guid WindowZTAValue = new("2426d7fe-35c5-4df5-b077-88788f7098a7");
    /// <summary>
    /// WindowGlazingGl is a Guid key, while the two entries below it are plain strings. Code that
    /// looks them up must take both kinds of key.
    /// </summary>
    public static Guid WindowGlazingGl = new("35dc9172-653c-40f0-84cc-c9e7ab67afdf");
    /// <summary>
    /// String keys like this one and RoomGroupFloorArea are compared as text, so any change in
    /// spelling, case or separators makes a lookup miss stored values. Both the ";alt" and ";dif"
    /// forms follow the same pattern of parts joined by semicolons.
    /// </summary>
    public static string WindowGlazingGlAlt = "g;gl;alt";
    /// <summary>
    /// This is a string key, not a Guid. It must stay distinct from WindowGlazingGlAlt, which
    /// differs only in its last segment.
    /// </summary>
    public static string WindowGlazingGlDif = "g;gl;dif";
    public static Guid WindowAngle = new("983312c4-298b-44fe-93f7-e864afed4e23");
    public static Guid WindowShading = new("20c00b46-6605-431f-8340-23bfc102cd6c");
    public static Guid WindowSunBlinds = new("21317e8f-2402-45d1-a6a0-3a1f6c5696f8");
    public static Guid WindowSunBlindsType = new("ad0913ab-e8c8-46c9-ab53-4baa6daae7b7");
    public static Guid WindowRelativeWidth = new("82ff385a-00aa-4792-b608-dd52ecb89784");
    public static Guid WindowRelativeHeightObstruction = new("eee29e55-7c02-44b5-97fc-cbcee0e03bf9");
    public static Guid WindowRelativeHeightOverhang = new("4cf9a1d7-9a49-4058-9013-4332b2f5f149");
    public static Guid WindowSideObstructionCooling = new("096fdb79-beca-42e5-935c-4cdcd3497205");
    public static Guid WindowParapetHeight = new("a9b2b70f-83fd-479e-9610-ab9f21b43a0e");

    #endregion

    #region SummerNightVentilation

    /// <summary>
    /// Summer night ventilation keys. Each of the three Guids is used only once in this class.
    /// </summary>
    public static Guid SummerNightVentilation = new("82b38853-aead-4734-ac99-63b33e1cfc5c");
    public static Guid SummerNightVentilationControl = new("e2cd5929-20e0-4f22-9c4d-c33543e36cd2");
    public static Guid SummerNightVentilationThroughput = new("fd52a9c6-ce58-4441-a889-357c11db9c78");

    #endregion

    #region System - PBR Chapter 05. Installations - G Variable

    // De algemeen vereiste informatie bij het systeem is als volgt:
    public static Guid SystemDescription = new("0cf5b7da-80f3-4b6f-9057-b957572b2b5b");

    /// <summary>
    /// From here on, the system keys have their own Guids, except SystemPreHeating.
    /// SystemDescription, declared above, shares its Guid with BuildingPartDescription.
    /// </summary>
    public static Guid SystemIndividual = new("a13d63bf-a977-4d25-a9c2-a39a5fe0ea3e");
    public static Guid SystemExternalHeat = new("2c2c0739-4bb0-4bb7-86e9-ac9c2e5599e2");
    public static Guid SystemMaxVentingCapacity = new("4073c87f-9bd7-44e5-95a5-2837eba422d5");
    public static Guid SystemControl = new("37174604-61dc-49b7-8d05-b423b5d0287d");
    /// <summary>
    /// This is the same Guid as SubPartPreHeating. The system's pre-heating value and the
    /// sub-part's pre-heating value are one key. Keep both fields identical if either one changes.
    /// </summary>
    public static Guid SystemPreHeating = new("59975156-dc4f-4960-8555-8dbf6f6131e0");
    /// <summary>
    /// This has its own Guid, so the percentage is stored apart from the pre-heating key above.
    /// </summary>
    public static Guid SystemPreHeatPercentage = new("a8002865-f881-45a5-b86f-6528b6788d80");
    public static Guid SystemInstalledFlowRate = new("1eddd1f2-4347-4c5d-a7c1-270731deec3f");
    public static Guid SystemImplementation = new("37d384ba-28ae-4899-b6e7-331e097dfe5c");

    #endregion

    #region Generation

    /// <summary>
    /// Generator keys. GeneratorPower and GeneratorType below share their Guids with sub-part keys;
    /// the rest are unique within this class.
    /// </summary>
    public static Guid GeneratorFactorA = new("19ae2ba9-b865-40c9-b2ae-f3bbeaf999e1");
    public static Guid GeneratorFactorB = new("9c9ab10b-1fd6-4f47-9fb1-5cfa85290a3b");
    public static Guid GeneratorFactorC = new("042b136e-349e-45cf-a9a9-ad2793960b2c");
    /// <summary>
    /// Use this name as it stands. The Guid alone identifies the property, whatever the field is
    /// called.
    /// </summary>
    public static Guid GeneratorBnom = new("976ead0e-3a28-4500-838a-114e8423588a");
    public static Guid GeneratorImprovedDesign = new("9dbc4816-36c5-4049-81fe-e226c1a25275");
    public static Guid GeneratorCWClass = new("6f1d4e0b-e05f-4505-adfc-94fadbb8730f");
    public static Guid GeneratorEnergyCarrier = new("199bf6c7-e11d-44d5-b148-8841662a60ee");
    /// <summary>
    /// This is a separate Guid from GeneratorEnergyCarrier, so the alternative carrier never
    /// overwrites the main one.
    /// </summary>
    public static Guid GeneratorEnergyCarrierAlt = new("00a4e8a9-f927-4959-9f9c-d28f51f21811");
    public static Guid GeneratorHeatSource = new("6e224ebf-6690-434d-8f2c-75ecc7fd889a");
    public static Guid GeneratorGaskeurCW = new("cd8dd86c-00cf-4f42-9e0d-945f7fb0a835");
    public static Guid GeneratorGaskeurCertificate = new("d8f84d8e-76af-4de1-a648-005a30704d4b");
    public static Guid GeneratorHRLabel = new("847b05b2-39e0-496f-bc89-d4e0012cbc4a");
    public static Guid GeneratorHRWWLabel = new("7f0615b8-d513-4e09-9764-c752c45acafc");
    public static Guid GeneratorAuxilaryEnergy = new("0ef31e0b-dc1c-4cbd-9a85-b8e3363884d3");
    public static Guid GeneratorAuxilaryEnergyIncluded = new("610186c1-cbd8-4a97-ab85-883381810cba");
    public static Guid GeneratorNominalPower = new("4410c468-93cc-43c7-93d3-aacab17070a1");
    /// <summary>
    /// This is the same Guid as SubPartPower. A generator's power and a sub-part's power resolve to
    /// one key. Changing one field without the other breaks that link.
    /// </summary>
    public static Guid GeneratorPower = new("fd6d31d5-b3c2-4521-9ea4-9d08bb43877a");
    public static Guid GeneratorHeatPumpCOP = new("bbdb3cb4-d6dd-43a0-b7be-19467018637e");
    public static Guid GeneratorPls = new("561a2ba8-3f70-4809-a44d-100785bfb2f6");
    public static Guid GeneratorHeatPumpCoolingCapacity = new("1d6eae40-bc3f-4ec6-a337-5fc106c0e862");
    public static Guid GeneratorCoolingCircuit = new("42cc6f02-0094-4904-9a32-838f0f314d26");
    public static Guid GeneratorSourceSystem = new("b9467611-aba4-4016-90ac-21460da555ff");
    public static Guid GeneratorCapacityPerAirFlow = new("34759697-b1f0-491a-b6a4-a9ff34354394");
    /// <summary>
    /// Each "...Calc" key has a Guid distinct from its plain counterpart below it. A computed value
    /// and an entered value can therefore be held side by side without colliding.
    /// </summary>
    public static Guid GeneratorEfficiencyHeatingCalc = new("c7905982-32fd-4bd0-8e6b-42fc75d2726d");
    /// <summary>
    /// This Guid differs from GeneratorEfficiencyHeatingCalc, so the two values are stored
    /// separately.
    /// </summary>
    public static Guid GeneratorEfficiencyHeating = new("2e5a85cc-3b2f-4814-bb31-19c9d9acc567");
    /// <summary>
    /// These are fraction keys for heating and, below, hot water. There is no cooling fraction key
    /// in this class.
    /// </summary>
    public static Guid GeneratorFractionHeatingCalc = new("c5cfec36-39ea-4f20-b6c2-d763142c780c");
    public static Guid GeneratorEfficiencyCoolingCalc = new("a12f1e84-dfa0-4cbb-ae21-55510207f550");
    public static Guid GeneratorEfficiencyCooling = new("318bda29-595e-4162-89a4-cf04ba12a568");
    public static Guid GeneratorEfficiencyHotWaterCalc = new("ad38c1a3-89d4-46e5-9c8b-1db3f02994d7");
    public static Guid GeneratorEfficiencyHotWater = new("ec2ced06-7eaa-4283-8f44-d18e66dd55bd");
    /// <summary>
    /// The spelling "Hotwater" here differs from "HotWater" in the efficiency keys. Only the Guid
    /// matters for lookups.
    /// </summary>
    public static Guid GeneratorFractionHotwaterCalc = new("68c0bcb9-5d99-4214-9ca0-25c22a8bd0a7");
    public static Guid GeneratorEnergyEfficiency = new("a29b1a6e-bd5c-4093-8d27-8a2adebbe5a4");
    public static Guid GeneratorEnergyEfficiencyMethod = new("8ab54690-03cd-4545-bf28-8204004f1e22");
    public static Guid GeneratorEnergyNeedsHeating = new("08069474-fdce-4d88-b4bf-7e2e235813e1");
    public static Guid GeneratorTemperatureLevel = new("970065e2-c090-41f5-8a84-22a65ba88144");
    public static Guid GeneratorSupplyTemperature = new("7d172a8e-4624-4b8d-a28c-44df3282c857");
    public static Guid GeneratorPilotFlame = new("535577bc-bfab-4ed7-b976-e9b7dc8ce6a8");
    /// <summary>
    /// This is the same Guid as SubPartType. The generator type and the sub-part installation type
    /// are one key. Keep them identical if either one is edited.
    /// </summary>
    public static Guid GeneratorType = new("f43a192e-f93b-4985-a345-b989e5325c15");
    public static Guid GeneratorManuallyOperated = new("78b3eb90-5700-44ae-8f51-49b5a58489f8");

    /// <summary>
    /// The primary energy factor group. The plural key has its own Guid, separate from the
    /// single-factor keys that follow.
    /// </summary>
    public static Guid GeneratorPrimaryEnergyFactors = new("07d7a87a-c49f-485d-9f43-e50e1653a8bb");
    public static Guid GeneratorPrimaryEnergyFactor = new("50977a3b-d1ad-446d-8686-8ff27c13db20");
    public static Guid GeneratorPrimaryRenewableEnergyFactor = new("f07469fd-e5c2-4e05-ba9f-57f01fa8d84d");
    public static Guid GeneratorEmissionCoefficient = new("0ce6e809-ea16-4ce1-9940-a0c9d4e5e204");

    /// <summary>
    /// This is a count key. Its Guid is not shared with any other field here.
    /// </summary>
    public static Guid GeneratorsQuantity = new("53a89883-ade2-4fcd-a179-c6bd21b47b3d");

    #endregion // Generation

    #region Distribution
    /// <summary>
    /// Distribution keys. DistributionPipeInsulation and DistributionPipeLength share their Guids
    /// with keys in other groups.
    /// </summary>
    public static Guid DistributionHydraulicTuning = new("3e4c361e-c57f-4890-8522-90d2147689a3");
    public static Guid DistributionInsulationYear = new("dc66e85d-8cdc-4815-9915-7ea81c718199");
    public static Guid DistributionInsulatedValves = new("f6afc9a6-c41f-4dd4-8946-27e3ac130302");
    public static Guid DistributionAirTightnessClass = new("7707458b-54b7-4d1d-aa56-996c19393350");
    /// <summary>
    /// This differs from DistributionPipeInnerDiameter and from EmissionPipeDiameter. The three
    /// diameters are stored under separate keys.
    /// </summary>
    public static Guid DistributionPipeDiameter = new("7ec6a05f-db75-4437-9aa9-3f1fd9515628");
    public static Guid DistributionPipeInnerDiameter = new("1907787d-0c25-4ad3-943b-8752c242666e");
    /// <summary>
    /// This is the same Guid as SubPartInsulationThickness. The pipe insulation value and the
    /// sub-part insulation thickness are one key.
    /// </summary>
    public static Guid DistributionPipeInsulation = new("52fcdd07-bbd1-4ea8-8b92-7467eafb8d3a");
    /// <summary>
    /// This is the same Guid as EmissionPipeLength. The distribution and emission pipe lengths
    /// resolve to one key, so writing either one sets both. DistributionMaxPipeLength and
    /// DistributionPipeLengthUnconditioned have their own Guids.
    /// </summary>
    public static Guid DistributionPipeLength = new("c07cc15d-3200-4b9c-a475-edba5731c2c5");
    public static Guid DistributionMaxPipeLength = new("b6e9e730-fba5-4223-8842-f44e88619768");
    public static Guid DistributionPipeLengthUnconditioned = new("830788bb-6289-4fe0-8ef2-28a3a321c33b");
    public static Guid DistributionDeliverySets = new("d3813bfb-d339-492e-aaba-0484674d8123");
    public static Guid DistributionHeatFlowMeters = new("361e4353-31dd-4181-aa2f-04588c824a97");
    public static Guid DistributionHeatTransport = new("dfe0dac9-2dcc-420e-a3db-37f9c377c0e3"); 
    #endregion // Distribution


    #region Emission
    // warmteafgiftesystemen
    public static Guid EmissionTemperatureControl = new("b4875880-f302-4108-804d-e0998618b1b1");
    /// <summary>
    /// Emission keys for heat delivery. EmissionTemperatureControl and the two design temperature
    /// classes have Guids of their own.
    /// </summary>
    public static Guid EmissionInsulationNEN1264 = new("fcb146da-7251-405f-9779-eae4a36dc1bd");
    /// <summary>
    /// The heating and cooling design temperature classes use different Guids, so each is kept
    /// separately.
    /// </summary>
    public static Guid EmissionDesignTemperatureClassHeating = new("449a9363-684c-4ab3-a54b-40f5527ae596");
    public static Guid EmissionDesignTemperatureClassCooling = new("e2189c9c-acc5-4b9b-9243-ff540dbb056c");

    // afgifte van warm tapwater
    public static Guid EmissionPosition = new("66f85a75-ee3e-4752-a2d6-7bedb177108b");
    /// <summary>
    /// Hot tap water keys. The kitchen and bathroom pipe lengths have their own Guids, unlike
    /// EmissionPipeLength below.
    /// </summary>
    public static Guid EmissionNumberOfShowers = new("f93d505b-fd49-4a3d-8c9e-048b88e7fb29");
    public static Guid EmissionPipeLengthKitchen = new("dc448b75-a2a1-49ba-bcf6-fdf345557c0a");
    public static Guid EmissionPipeLengthBathroom = new("e9ed1a99-550e-4c5c-9000-8e310faf7773");
    /// <summary>
    /// This is the same Guid as DistributionPipeLength. Reading the emission pipe length returns
    /// the distribution pipe length value, and the reverse. Edit both fields together.
    /// </summary>
    public static Guid EmissionPipeLength = new("c07cc15d-3200-4b9c-a475-edba5731c2c5");
    /// <summary>
    /// This Guid is distinct from DistributionPipeDiameter, so the emission and distribution
    /// diameters do not share a value.
    /// </summary>
    public static Guid EmissionPipeDiameter = new("87d02c87-6da4-4d4b-9a55-c0e0407509ec");

    // elektrische ventilatoren
    // Quation 10.28, P_fan,4e
    public static Guid EmissionPowerFans = new("d93f3933-d732-47d2-896c-44abd62662e2");

    // temperatuurovedrachten
    public static Guid EmissionDeltaThetaCtr = new("28ae1dd2-5235-44d5-a95a-643ddd37c6ea");
    /// <summary>
    /// The temperature-difference keys each have a unique Guid, so every term is stored on its own.
    /// This includes the "Im", "ImEmt" and "ImCtr" variants.
    /// </summary>
    public static Guid EmissionDeltaThetaStr = new("f94b5178-4903-4af6-8ecb-54ef05598ad9");
    public static Guid EmissionDeltaThetaRad = new("8069a0e7-862c-430d-9ed4-a14016542ea6");
    public static Guid EmissionDeltaThetaHydr = new("4484a35f-5f84-49b6-8174-f4604792779e");
    public static Guid EmissionDeltaThetaIm = new("620bced1-1d7e-4a30-a0b7-1534abc935b5");
    public static Guid EmissionDeltaThetaImEmt = new("180695e7-537a-4b47-828a-3f61401ea066");
    public static Guid EmissionDeltaThetaImCtr = new("098b626a-ec6f-48df-862b-322e5951b065");
    public static Guid EmissionDeltaThetaEmb = new("b729d760-20a1-4b2e-8595-40ec48697147");
    public static Guid EmissionDeltaThetaRoomaut = new("df28ce28-ef1c-4173-baff-2b0ed22a7343");
    #endregion // Emission

};
