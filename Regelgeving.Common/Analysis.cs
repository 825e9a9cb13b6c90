namespace Regelgeving.Common
{
  using System;
  using System.Collections.Generic;

  using CYMELIA;

  using LorsaLin;

  using DorviNo;

  using DhGebouwModel;

  using DhObject;

  using Regelgeving.CommonData;

  using GalreLin;

  /// <summary>
  /// Bevat generieke functies nodig voor de verschillende regelgevingsanalyses.
  /// </summary>
  public class Analysis
  {
    /// <summary>
    /// Verkrijgt de omgeving
    /// </summary>
    /// <param name="Model">Het gebouwmodel</param>
    /// <returns>De Id van de omgeving</returns>
    public static Guid GetEnvironmentId(DhInstantiesModel Model)
    {
      Guid result = Guid.Empty;
      DhBasisGuidLijst objectTypes = new DhBasisGuidLijst();
      objectTypes.Add(DeelObjectIds.Omgeving);
      DhBasisGuidLijst environments = Model.GeefAlleInstanties(objectTypes);
      // With several instances the first one found is used. With none the result is Guid.Empty.
      if (environments.Count >= 1)
      {
        result = environments[0];
      }

      return result;
    }

    /// <summary>
    /// Verkrijgt het gebouw
    /// </summary>
    /// <param name="Model">Het gebouwmodel</param>
    /// <returns>De Id van het gebouw</returns>
    public static Guid GetBuildingId(DhInstantiesModel Model)
    {
      Guid result = Guid.Empty;

      DhBasisGuidLijst objectTypes = new DhBasisGuidLijst();
      objectTypes.Add(DeelObjectIds.GebouwType);
      DhBasisGuidLijst buildings = Model.GeefAlleInstanties(objectTypes);
      if (buildings.Count >= 1)
      {
        result = buildings[0];
      }

      return result;
    }

    /// <summary>
    /// Verzamelt alle klimatiseringzones.
    /// </summary>
    /// <param name="Model">Het gebouwmodel</param>
    /// <param name="BuildingId">Het gebouw waarvoor alle rekenzones moeten worden verzameld. Indien leeg wordt deze uitgelezen.</param>
    /// <returns>Lijst van verzamelde klimatiseringszones</returns>
    public static DhBasisGuidLijst CollectBuildingClimateZones(DhInstantiesModel Model, Guid BuildingId)
    {
      // An empty BuildingId means the building is looked up in the model.
      if (BuildingId == Guid.Empty)
      {
        BuildingId = GetBuildingId(Model);
      }

      // Verzamel alle KZ's
      DhBasisGuidLijst result = new DhBasisGuidLijst();
      DhBasisGuidLijst toplevelZones = Model.GeefRuimtegroepSubRuimtegroepen(BuildingId);
      foreach (Guid zoneId in toplevelZones)
      {
        // Only climate zones under top-level GBO groups are collected, so zones elsewhere in the
        // building never appear.
        if (RegelgevingDataExtractor.IsGBO(Model, zoneId))
        {
          DhBasisGuidLijst zones = RegelgevingDataExtractor.GeefKlimatiseringszones(Model, zoneId);
          foreach (Guid klimatiseringszone in zones)
          {
            if (RegelgevingDataExtractor.IsKlimatiseringszone(Model, klimatiseringszone))
            {
              result.Add(klimatiseringszone);
            }
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Verzamelt alle relevante gebruiksfuncties van een klimatiseringszone
    /// </summary>
    /// <param name="Model">Het gebouwmodel</param>
    /// <param name="ZoneId">De klimatiseringszone</param>
    /// <returns>Lijst van gebruiksfuncties</returns>
    public static DhBasisGuidLijst CollectCalculationZoneFunctions(DhInstantiesModel Model, Guid ZoneId)
    {
      DhBasisGuidLijst result = new DhBasisGuidLijst();
      DhBasisGuidLijst functions = Model.GeefRuimtegroepSubRuimtegroepen(ZoneId);
      foreach (Guid usageFunction in functions)
      {
        if (RegelgevingDataExtractor.IsGebruiksfunctie(Model, usageFunction))
        {
          // The area including common parts is read first. The plain usage area is a fallback when
          // that is not positive. Functions whose area is still zero or less are left out.
          double floorSpace = ReadPropertyDouble(Model, usageFunction, Regelgeving.CommonData.PropertyIds.UsageFunctionAreaInclCommon, 0, true);
          if (floorSpace <= 0.0)
          {
            floorSpace = ReadPropertyDouble(Model, usageFunction, Regelgeving.CommonData.PropertyIds.UsageFunctionArea, 0, true);
          }

          if (floorSpace > 0)
          {
            result.Add(usageFunction);
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Verkrijgt de binnen het gebouw aanwezige installatie constructies.
    /// </summary>
    /// <param name="Model">Het gebouwmodel</param>
    /// <returns>Lijst van installatie relevante constructies</returns>
    public static DhBasisGuidLijst GetInstallationConstructions(DhInstantiesModel Model)
    {
      Guid buildingId = GetBuildingId(Model);
      DhBasisGuidLijst installationConstructions = new DhBasisGuidLijst();

      DhBasisGuidLijst topLevelZones = Model.GeefRuimtegroepSubRuimtegroepen(buildingId);
      foreach (Guid gbo in topLevelZones)
      {
        if (RegelgevingDataExtractor.IsGBO(Model, gbo))
        {
          DhBasisGuidLijst zones = RegelgevingDataExtractor.GeefKlimatiseringszones(Model, gbo);
          foreach (Guid klimatiseringszone in zones)
          {
            if (RegelgevingDataExtractor.IsKlimatiseringszone(Model, klimatiseringszone))
            {
              DhBasisGuidLijst ruimten = Model.GeefRuimtegroepRuimtes(klimatiseringszone);
              foreach (Guid ruimte in ruimten)
              {
                if (GebouwModelDataExtractor.IsInstallatieRuimte(Model, ruimte))
                {
                  DhBasisGuidLijst constructies = Model.GeefRuimteConstructies(ruimte);
                  foreach (Guid constructie in constructies)
                  {
                    if (GebouwModelDataExtractor.IsInstallatieConstructie(Model, constructie))
                    {
                      installationConstructions.Add(constructie);
                    }
                  }
                }
              }
            }
          }
        }
      }

      return installationConstructions;
    }

    /// <summary>
    /// Verzamelt alle gebruiksruimten in het gebouw.
    /// </summary>
    /// <param name="Model">Het gebouwmodel</param>
    /// <param name="BuildingId">Het gebouw waarvoor alle gebruiksruimten moeten worden verzameld.</param>
    /// <returns>Lijst van gebruiksruimtes</returns>
    public static DhBasisGuidLijst CollectBuildingRooms(DhInstantiesModel Model, Guid BuildingId)
    {
      DhBasisGuidLijst result = new DhBasisGuidLijst();
      DhBasisGuidLijst toplevelZones = Model.GeefRuimtegroepSubRuimtegroepen(BuildingId);

      foreach (Guid zone in toplevelZones)
      {
        DhBasisGuidLijst zones = Model.GeefRuimtegroepSubRuimtegroepen(zone);
        foreach (Guid vertrek in zones)
        {
          // This walks a fixed depth: top-level group, then residential function, then sub-groups,
          // then rooms. Rooms outside residential functions are not collected.
          if (RegelgevingDataExtractor.IsWoonfunctie(Model, vertrek))
          {
            DhBasisGuidLijst rekenzones = Model.GeefRuimtegroepSubRuimtegroepen(vertrek);
            foreach (Guid ruimtegroepId in rekenzones)
            {
              result.AddRange(Model.GeefRuimtegroepRuimtes(ruimtegroepId));
            }
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Verzamelt alle rekenzones in het gebouw.
    /// </summary>
    /// <param name="Model">Het gebouwmodel</param>
    /// <param name="BuildingId">Het gebouw waarvoor alle rekenzones moeten worden verzameld.</param>
    /// <returns>Lijst van rekenzones</returns>
    public static DhBasisGuidLijst CollectBuildingCalculationZones(DhInstantiesModel Model, Guid BuildingId)
    {
      DhBasisGuidLijst result = new DhBasisGuidLijst();
      DhBasisGuidLijst toplevelZones = Model.GeefRuimtegroepSubRuimtegroepen(BuildingId);
      foreach (Guid zoneId in toplevelZones)
      {
        if (RegelgevingDataExtractor.IsGBO(Model, zoneId))
        {
          DhBasisGuidLijst zones = RegelgevingDataExtractor.GeefKlimatiseringszones(Model, zoneId);
          foreach (Guid zoneId2 in zones)
          {
            if (RegelgevingDataExtractor.IsKlimatiseringszone(Model, zoneId2))
            {
              DhBasisGuidLijst zones3 = Model.GeefRuimtegroepSubRuimtegroepen(zoneId2);
              foreach (Guid rekenzone in zones3)
              {
                if (GebouwModelDataExtractor.IsRekenzone(Model, rekenzone))
                {
                    result.Add(rekenzone);
                }
              }
            }
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Verzamelt alle ruimten van een bepaalde rekenzone.
    /// </summary>
    /// <param name="BuildingModel">Het gebouwmodel</param>
    /// <param name="ZoneId">De te verzamelen rekenzone</param>
    /// <returns>Lijst van gebruiksruimten</returns>
    public static DhBasisGuidLijst CollectCalculationZoneRooms(DhInstantiesModel BuildingModel, Guid ZoneId)
    {
      DhBasisGuidLijst result = new DhBasisGuidLijst();
      DhBasisGuidLijst functieZones = BuildingModel.GeefRuimtegroepSubRuimtegroepen(ZoneId);
      foreach (Guid usageFunction in functieZones)
      {
        DhBasisGuidLijst usageZones = BuildingModel.GeefRuimtegroepSubRuimtegroepen(usageFunction);
        foreach (Guid usage in usageZones)
        {
          result.AddRange(BuildingModel.GeefRuimtegroepRuimtes(usage));
        }
      }

      return result;
    }

    /// <summary>
    /// Verzamelt alle omhullende bouwdelen in een ruimte
    /// </summary>
    /// <param name="BuildingModel">Het gebouwmodel</param>
    /// <param name="RoomId">De te verzamelen ruimte</param>
    /// <returns>Lijst van bouwdelen</returns>
    public static List<EnvelopePart> CollectEnvelopeParts(DhInstantiesModel BuildingModel, Guid RoomId)
    {
      List<EnvelopePart> result = new List<EnvelopePart>();
      DhBasisGuidLijst constructies = BuildingModel.GeefRuimteConstructies(RoomId);
      foreach (Guid constructie in constructies)
      {
        double bbArea;
        if (RegelgevingDataExtractor.GeefBouwbesluitOppervlakte(BuildingModel, constructie, out bbArea))
        {
          string name = RegelgevingDataExtractor.GeefInstantieNaam(BuildingModel, constructie);
          OrientatieEnum orientation = Enumeratie.VanStringNaarOrientatie(ReadPropertyString(BuildingModel, constructie, Regelgeving.CommonData.PropertyIds.ConstructionPartOrientation));
          Guid adjacentRoom = RegelgevingDataExtractor.GeefAangrenzendeRuimte(BuildingModel, RoomId, constructie);
          BegrenzingTypeEnum adjacentType = RegelgevingDataExtractor.BepaalBegrenzing(BuildingModel, RoomId, constructie);
          DhBasisGuidLijst bouwDelen = GebouwModelDataExtractor.GeefRuimteConstructieGatKnooplijnBouwdelen(BuildingModel, constructie, false);
          foreach (Guid bouwDeel in bouwDelen)
          {
            string certificateCode = ReadPropertyString(BuildingModel, bouwDeel, Property.BuildingPartCertificateCode);
            bool hasVentFac = DetermineVentilationFacilities(BuildingModel, bouwDeel).Count > 0;
            double thickness = ReadPropertyDistanceM(BuildingModel, bouwDeel, Regelgeving.CommonData.PropertyIds.BuildingPartThickness);
            int inclination;
            // In DIGI models the inclination is stored on the construction, in other models on the
            // building part. GetBuildingPartInclination follows the same split.
            if (BuildingModel.ModelType == InstantiesModelType.Klassiek)
            {
              inclination = System.Convert.ToInt32(Math.Round(ReadPropertyDouble(BuildingModel, constructie, Regelgeving.CommonData.PropertyIds.ConstructionPartInclination, 0.0, true)));
            }
            else
            {
              inclination = System.Convert.ToInt32(Math.Round(ReadPropertyDouble(BuildingModel, bouwDeel, Regelgeving.CommonData.PropertyIds.BuildingPartInclination, 0.0, true)));
            }

            double U = ReadPropertyDouble(BuildingModel, bouwDeel, Regelgeving.CommonData.PropertyIds.BuildingPartUValue, 0.0, true);
            double height = ReadPropertyDistanceM(BuildingModel, bouwDeel, Regelgeving.CommonData.PropertyIds.BuildingPartHeight);
            double constructionHeight = ReadPropertyDistanceM(BuildingModel, constructie, Regelgeving.CommonData.PropertyIds.ConstructionPartHeight);
            double roomHeight = ReadPropertyDistanceM(BuildingModel, RoomId, Regelgeving.CommonData.PropertyIds.RoomFloorHeight);

            if (RegelgevingDataExtractor.IsKozijn(BuildingModel, bouwDeel))
            {
              // Opbouw kozijn, zoeken sub-bouwdelen
              bool parametricPart = BuildingModel.GeefInstantieDeelObjectId(bouwDeel, DhDbKlasseEnum.BOUWD) == BDOPB.Ontwerpkozijn;
              string bouwDeelName = ReadPropertyString(BuildingModel, bouwDeel, Property.BuildingPartName);
              if (string.IsNullOrWhiteSpace(bouwDeelName))
              {
                bouwDeelName = BuildingModel.GeefInstantieNaam(bouwDeel);
              }

              double APane = 0;
              double ADoor = 0;
              double APanel = 0;
              double AFrame = 0;
              double UPane = 0;
              double UDoor = 0;
              double UPanel = 0;
              double UFrame = 0;
              // Interior doors skip the sub-part analysis. The whole regulation area counts as
              // door, and U is 2.0 unless the user entered a positive value.
              if (BuildingModel.GeefInstantieDeelObjectNaam(bouwDeel, DhDbKlasseEnum.BOUWDDEEL).Contains("binnendeur"))
              {
                // Deuren zijn binnendeuren met een hardcoded hoog U waarde tenzij de gebruiker deze waarde invoert
                ADoor = bbArea;
                UDoor = U > 0 ? U : 2.0;
              }
              else if (parametricPart)
              {
                DetermineParametricOpeningParts(BuildingModel, bouwDeel, ref APane, ref ADoor, ref APanel, ref AFrame, ref UPane, ref UDoor, ref UPanel, ref UFrame);
              }
              else
              {
                DetermineOpeningParts(BuildingModel, bouwDeel, ref APane, ref ADoor, ref APanel, ref AFrame, ref UPane, ref UDoor, ref UPanel, ref UFrame);
              }

              // Every branch below that uses area as a divisor first checks that its own part area
              // is positive, so area is then positive as well.
              double area = ADoor + APanel + APane;
              // This is the gap between the regulation area and the summed door, panel and pane
              // areas. Each part below gets a share of it in proportion to its own area, so the
              // parts always add up to bbArea. Example: bbArea 3.0, door 1.8 and pane 0.9 give
              // area 2.7 and correction 0.3, so the door becomes 2.0 and the pane 1.0. The frame
              // area is not part of the sum, so the frame's share also ends up on the other parts.
              double correction = bbArea - area;
              // A U-value set directly on the opening wins. Only when it is missing is it derived
              // from the glazing, combined with the frame when a frame value exists. The glazing
              // part below always uses this U, and a door or panel without its own value falls
              // back to it.
              if (U <= 0 && UPane > 0)
              {
                if (UFrame > 0)
                {
                  U = CalculateWindowU(BuildingModel, bouwDeel, UPane, UFrame);
                }
                else
                {
                  U = UPane;
                }
              }

              if (ADoor > 0)
              {
                if (UDoor <= 0)
                {
                  UDoor = U;
                }

                EnvelopePart doorPart = new EnvelopePart
                {
                  PartId = bouwDeel,
                  BuildingPartId = bouwDeel,
                  AdjacentRoomId = adjacentRoom,
                  AdjacentTo = adjacentType,
                  Orientation = orientation,
                  HasVentilationFacility = hasVentFac,
                  PartType = EnvelopePartType.Door,
                  Name = String.Format("{0} - deur", bouwDeelName),
                  A = ADoor + (correction * (ADoor / area)),
                  U = UDoor,
                  CertificateCode = certificateCode,
                  Inclination = inclination,
                  Height = height,
                  BottomHeight = roomHeight + ReadPropertyDistanceM(BuildingModel, bouwDeel, PropertyIds.WindowParapetHeight)
                };
                result.Add(doorPart);
              }

              if (APanel > 0)
              {
                if (UPanel <= 0)
                {
                  UPanel = U;
                }

                EnvelopePart bouwDeel2 = new EnvelopePart
                {
                  PartId = bouwDeel,
                  BuildingPartId = bouwDeel,
                  AdjacentRoomId = adjacentRoom,
                  AdjacentTo = adjacentType,
                  Orientation = orientation,
                  HasVentilationFacility = hasVentFac,
                  PartType = EnvelopePartType.Panel,
                  Name = String.Format("{0} - paneel", bouwDeelName),
                  A = APanel + (correction * (APanel / area)),
                  U = UPanel,
                  CertificateCode = certificateCode,
                  Inclination = inclination,
                  Height = height,
                  BottomHeight = roomHeight + ReadPropertyDistanceM(BuildingModel, bouwDeel, PropertyIds.WindowParapetHeight)
                };
                result.Add(bouwDeel2);
              }

              if (APane > 0)
              {
                EnvelopePart glazedPart = new EnvelopePart
                {
                  PartId = bouwDeel,
                  BuildingPartId = bouwDeel,
                  AdjacentRoomId = adjacentRoom,
                  AdjacentTo = adjacentType,
                  Orientation = orientation,
                  HasVentilationFacility = hasVentFac,
                  PartType = EnvelopePartType.Window,
                  Name = String.Format("{0} - glas", bouwDeelName),
                  A = APane + (correction * (APane / area)),
                  U = U,
                  CertificateCode = certificateCode,
                  Inclination = inclination,
                  Height = height,
                  BottomHeight = roomHeight + ReadPropertyDistanceM(BuildingModel, bouwDeel, PropertyIds.WindowParapetHeight)
                };
                result.Add(glazedPart);
              }
            }
            else
            {
              // Gewone bouwdelen
              EnvelopePart parte = new EnvelopePart { PartId = bouwDeel, BuildingPartId= bouwDeel, AdjacentRoomId = adjacentRoom, AdjacentTo = adjacentType, Orientation = orientation, HasVentilationFacility = hasVentFac };
              parte.PartType = DeterminePartType(BuildingModel, RoomId, bouwDeel, parte, constructie);
              parte.Name = name;
              parte.Thickness = thickness;
              parte.A = bbArea;
              parte.Rc = ReadPropertyDouble(BuildingModel, bouwDeel, Regelgeving.CommonData.PropertyIds.BuildingPartRc, 0.0, true);
              parte.U = U;
              parte.CertificateCode = certificateCode;
              parte.Inclination = inclination;
              parte.Height = constructionHeight;
              parte.BottomHeight = roomHeight;
              result.Add(parte);
            }
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Verkrijgt de naam van het apparaat
    /// </summary>
    /// <param name="BuildingModel">Het gebouwmodel</param>
    /// <param name="ObjectId">De Id van het object</param>
    /// <returns>De naam van het apparaat</returns>
    public static string DetermineDeviceName(DhInstantiesModel BuildingModel, Guid ObjectId)
    {
      string name = string.Empty;

      DhDbKlasseEnum groupSubType;
      DhDbKlasseEnum deviceSubType;
      switch (BuildingModel.GeefInstantieType(ObjectId))
      {
        case DhDbKlasseEnum.KOELM:
          groupSubType = DhDbKlasseEnum.KOELT;
          deviceSubType = DhDbKlasseEnum.KOELINST;
          break;
        case DhDbKlasseEnum.VENTM:
          groupSubType = DhDbKlasseEnum.VENTT;
          deviceSubType = DhDbKlasseEnum.VENTINST;
          break;
        case DhDbKlasseEnum.VERWM:
          groupSubType = DhDbKlasseEnum.VERWT;
          deviceSubType = DhDbKlasseEnum.VERWINST;
          break;
        case DhDbKlasseEnum.WMVMM:
          groupSubType = DhDbKlasseEnum.WMVMT;
          deviceSubType = DhDbKlasseEnum.WMVMINST;
          break;
        default:
          groupSubType = DhDbKlasseEnum.DIVERS;
          deviceSubType = DhDbKlasseEnum.DIVERS;
          break;
      }

      // Only cooling, ventilation, heating and WMVM objects get a combined group and device name.
      // All others, and cases where either name is blank, use the instance name.
      if (groupSubType != DhDbKlasseEnum.DIVERS && deviceSubType != DhDbKlasseEnum.DIVERS)
      {
        string groupName = BuildingModel.GeefInstantieDeelObjectNaam(ObjectId, groupSubType);
        string deviceName = BuildingModel.GeefInstantieDeelObjectNaam(ObjectId, deviceSubType);
        if (!string.IsNullOrWhiteSpace(groupName) && !string.IsNullOrWhiteSpace(deviceName))
        {
          // Both names are known to be non-blank here, so a space always separates them.
          name = groupName + (string.IsNullOrWhiteSpace(groupName) ? string.Empty : " ") + deviceName;
        }
      }

      if (string.IsNullOrWhiteSpace(name))
      {
        name = BuildingModel.GeefInstantieNaam(ObjectId);
      }

      return name;
    }

    /// <summary>
    /// Verkrijgt de aangrenzende typen voor een bouwdeel
    /// </summary>
    /// <param name="BuildingModel">Het gebouwmodel</param>
    /// <param name="BuildingPartId">De te onderzoeken bouwdeel</param>
    /// <returns>De aangrenzende typen</returns>
    public static List<string> DetermineBuildingPartAdjacencies(DhInstantiesModel BuildingModel, Guid BuildingPartId)
    {
      List<string> result = new List<string>();
      DhBasisGuidLijst partsOnPart = BuildingModel.GeefBouwdeelConstructies(BuildingPartId);
      // A result is given only when the part lies on exactly one construction that sits between
      // exactly two rooms. Otherwise the list is empty.
      if (partsOnPart.Count == 1)
      {
        DhBasisGuidLijst rooms = BuildingModel.GeefConstructieRuimtes(partsOnPart[0]);
        if (rooms.Count == 2)
        {
          result.Add(RegelgevingDataExtractor.BepaalBegrenzing(BuildingModel, rooms[0], partsOnPart[0]).ToStringNL());
          result.Add(RegelgevingDataExtractor.BepaalBegrenzing(BuildingModel, rooms[1], partsOnPart[0]).ToStringNL());
        }
      }

      return result;
    }

    /// <summary>
    /// Bepaalt de hellingshoek van het bouwdeel
    /// </summary>
    /// <param name="BuildingModel">Het gebouwmodel</param>
    /// <param name="BuildingPartId">Het bouwdeel</param>
    /// <returns>De hellingshoek</returns>
    public static int GetBuildingPartInclination(DhInstantiesModel BuildingModel, Guid BuildingPartId)
    {
      // -1 is returned only for a DIGI model where the building part does not lie on exactly one
      // construction.
      int inclination = -1;
      if (BuildingModel.ModelType == InstantiesModelType.Klassiek)
      {
        DhBasisGuidLijst partsOnPart = BuildingModel.GeefBouwdeelConstructies(BuildingPartId);
        if (partsOnPart.Count == 1)
        {
          inclination = System.Convert.ToInt32(Math.Round(ReadPropertyDouble(BuildingModel, partsOnPart[0], Regelgeving.CommonData.PropertyIds.ConstructionPartInclination, 0.0, true)));
        }
      }
      else
      {
        inclination = System.Convert.ToInt32(Math.Round(ReadPropertyDouble(BuildingModel, BuildingPartId, Regelgeving.CommonData.PropertyIds.BuildingPartInclination, 0.0, true)));
      }

      return inclination;
    }

    /// <summary>
    /// Bepaalt de orientatie van het boudeel
    /// </summary>
    /// <param name="BuildingModel">Het gebouwmodel</param>
    /// <param name="BuildingPartId">Het bouwdeel</param>
    /// <returns>De orientatie</returns>
    public static string GetBuildingPartOrientation(DhInstantiesModel BuildingModel, Guid BuildingPartId)
    {
      string orientation = string.Empty;
      DhBasisGuidLijst partsOnPart = BuildingModel.GeefBouwdeelConstructies(BuildingPartId);
      if (partsOnPart.Count == 1)
      {
        orientation = ReadPropertyString(BuildingModel, partsOnPart[0], Regelgeving.CommonData.PropertyIds.ConstructionPartOrientation);
      }

      return orientation;
    }

    /// <summary>
    /// Interpreteert de opening data van gemarkeerde openingen met parametrische tussenstukken
    /// </summary>
    /// <param name="BuildingModel">Het gebouwmodel</param>
    /// <param name="BuildingPartId">De te bewerken opening</param>
    /// <param name="AGlazing">Het oppervlakte van het beglazing onderdeel</param>
    /// <param name="ADoor">Het oppervlakte van het deur onderdeel</param>
    /// <param name="APanel">Het oppervlakte van het paneel onderdeel</param>
    /// <param name="AFrame">Het oppervlakte van het profiel onderdeel</param>
    /// <param name="UGlazing">Het U-waarde van het beglazing onderdeel</param>
    /// <param name="UDoor">Het U-waarde het deur onderdeel</param>
    /// <param name="UPanel">Het U-waarde van het paneel onderdeel</param>
    /// <param name="UFrame">Het U-waarde van het profiel onderdeel</param>
    private static void DetermineParametricOpeningParts(DhInstantiesModel BuildingModel, Guid BuildingPartId, ref double AGlazing, ref double ADoor, ref double APanel, ref double AFrame, ref double UGlazing, ref double UDoor, ref double UPanel, ref double UFrame)
    {
      UGlazing = 0;
      UFrame = 0;
      // Door and panel start at 2.0 and glazing and frame at 0. A sub-part of a given type
      // overwrites its value, and when there are several sub-parts of one type the last one wins.
      UDoor = 2.0;
      UPanel = 2.0;
      DhBasisGuidLijst windows = DetermineWindowSubParts(BuildingModel, BuildingPartId);
      foreach (Guid window in windows)
      {
        // The return value is discarded here. For parametric openings the areas come from the
        // opening properties below, not from the sub-parts.
        ReadPropertyDouble(BuildingModel, window, PropertyIds.SubPartArea, 0.0, true);
        double UPropertyValue = ReadPropertyDouble(BuildingModel, window, PropertyIds.SubPartUValue, 0.0, true);
        EnvelopePartType type = DetermineWindowPartType(BuildingModel, window);
        switch (type)
        {
          case EnvelopePartType.Frame:
            UFrame = UPropertyValue;
            break;
          case EnvelopePartType.Door:
            UDoor = UPropertyValue;
            break;
          case EnvelopePartType.Panel:
            UPanel = UPropertyValue;
            break;
          case EnvelopePartType.Window:
            UGlazing = UPropertyValue;
            break;
        }
      }

      AGlazing = ReadPropertyDouble(BuildingModel, BuildingPartId, PropertyIds.BuildingPartAreaGlazing, 0.0, true);
      APanel = ReadPropertyDouble(BuildingModel, BuildingPartId, PropertyIds.BuildingPartAreaPanel, 0.0, true);
      ADoor = ReadPropertyDouble(BuildingModel, BuildingPartId, PropertyIds.BuildingPartAreaDoor, 0.0, true);
      AFrame = 0.0; // AreaFrame wordt afgeleid als restwaarde na toekennen van de andere oppervlakten
    }

    /// <summary>
    /// Interpreteert de opening data van gemarkeerde openingen zonder parametrische tussenstukken
    /// </summary>
    /// <param name="BuildingModel">Het gebouwmodel</param>
    /// <param name="BuildingPartId">De te bewerken opening</param>
    /// <param name="AGlazing">Het oppervlakte van het beglazing onderdeel</param>
    /// <param name="ADoor">Het oppervlakte van het deur onderdeel</param>
    /// <param name="APanel">Het oppervlakte van het paneel onderdeel</param>
    /// <param name="AFrame">Het oppervlakte van het profiel onderdeel</param>
    /// <param name="UGlazing">Het U-waarde van het beglazing onderdeel</param>
    /// <param name="UDoor">Het U-waarde het deur onderdeel</param>
    /// <param name="UPanel">Het U-waarde van het paneel onderdeel</param>
    /// <param name="UFrame">Het U-waarde van het profiel onderdeel</param>
    private static void DetermineOpeningParts(DhInstantiesModel BuildingModel, Guid BuildingPartId, ref double AGlazing, ref double ADoor, ref double APanel, ref double AFrame, ref double UGlazing, ref double UDoor, ref double UPanel, ref double UFrame)
    {
      double totalDoorHeat = 0.0; // In Watts per Kelvin
      double totalFrameHeat = 0.0;
      double totalPanelHeat = 0.0;
      double totalGlazingHeat = 0.0;
      double lowestFrameU = 0.0;
      DhBasisGuidLijst windows = DetermineWindowSubParts(BuildingModel, BuildingPartId);
      foreach (Guid window in windows)
      {
        EnvelopePartType type = DetermineWindowPartType(BuildingModel, window);
        double subPartArea = ReadPropertyDouble(BuildingModel, window, PropertyIds.SubPartArea, 0.0, true);
        double daylightArea = ReadPropertyDouble(BuildingModel, window, PropertyIds.WindowDaylightArea, 0.0, true);
        if (type == EnvelopePartType.Window)
        {
          // A glazing part that lacks its sub-part area or its daylight area gets its daylight
          // area from the light-dome dimensions of the opening. Line 669 still prefers a positive
          // sub-part area over this value.
          if (subPartArea == 0 || daylightArea == 0)
          {
            daylightArea = OppervlakLichtKoepel(BuildingModel, BuildingPartId);
          }
        }

        // Door, panel and glazing sub-parts with neither a sub-part area nor a daylight area are
        // skipped, so they never add a zero-area U-value.
        if (subPartArea > 0 || daylightArea > 0 || type == EnvelopePartType.Frame)
        {
          double UPropertyValue = ReadPropertyDouble(BuildingModel, window, PropertyIds.SubPartUValue, 0.0, true);
          switch (type)
          {
            case EnvelopePartType.Door:
              ADoor += subPartArea;
              totalDoorHeat += subPartArea * UPropertyValue;
              break;
            case EnvelopePartType.Frame:
              AFrame += subPartArea;
              totalFrameHeat += subPartArea * UPropertyValue;
              lowestFrameU = Math.Max(lowestFrameU, UPropertyValue);
              break;
            case EnvelopePartType.Panel:
              APanel += subPartArea;
              totalPanelHeat += subPartArea * UPropertyValue;
              break;
            case EnvelopePartType.Window:
              // For glazing the sub-part area wins, and the daylight area is used only when the
              // sub-part area is not positive.
              double area = subPartArea > 0 ? subPartArea : daylightArea;
              AGlazing += area;
              totalGlazingHeat += area * UPropertyValue;
              break;
          }
        }
      }

      // These are area-weighted averages, the sum of A times U divided by the sum of A. Example:
      // door parts of 1.0 m² at U 2.0 and 0.5 m² at U 1.4 give 2.7 / 1.5 = 1.8. When the total
      // area is zero the result is 0, which makes the caller fall back to the opening's own U.
      UDoor = ADoor > 0 ? totalDoorHeat / ADoor : 0;
      // Frames are handled differently from the other parts. Frame sub-parts are counted even
      // without an area. When the total frame area is zero, the largest frame U seen is used
      // instead of 0, despite the variable name.
      UFrame = AFrame > 0 ? totalFrameHeat / AFrame : lowestFrameU;
      UPanel = APanel > 0 ? totalPanelHeat / APanel : 0;
      UGlazing = AGlazing > 0 ? totalGlazingHeat / AGlazing : 0;
    }

    /// <summary>
    /// Verkrijgt de U-waarde van de gemarkeerde opening
    /// </summary>
    /// <param name="BuildingModel">Het gebouwmodel</param>
    /// <param name="BuildingPartId">Het gemarkeerde bouwdeel</param>
    /// <param name="GlazingU">De U-waarde van de beglazing</param>
    /// <param name="FrameU">De U-waarde van het profiel</param>
    /// <returns>De u-waarde</returns>
    private static double CalculateWindowU(DhInstantiesModel BuildingModel, Guid BuildingPartId, double GlazingU, double FrameU)
    {
      // Bouw kozijn
      bool forfait = true;
      double psiGlazing = ReadPropertyDouble(BuildingModel, BuildingPartId, PropertyIds.BuildingPartPsiGlazing, 0.0, true);
      if (psiGlazing > 0)
      {
        forfait = false;
      }

      // The psi table is used only when the model gives no positive BuildingPartPsiGlazing. The
      // bands are FrameU up to 2.4, above 2.4 up to 3.8, and above 3.8, each split at GlazingU
      // 2.7. Above 3.8 a GlazingU over 2.7 keeps psi at 0.
      if (forfait)
      {
        psiGlazing = 0;
        if (FrameU <= 2.4)
        {
          if (GlazingU <= 2.7)
          {
            psiGlazing = 0.06;
          }
          else
          {
            psiGlazing = 0.04;
          }
        }
        else if (FrameU > 2.4 && FrameU <= 3.8)
        {
          if (GlazingU <= 2.7)
          {
            psiGlazing = 0.08;
          }
          else
          {
            psiGlazing = 0.06;
          }
        }
        else if (GlazingU <= 2.7)
        {
          psiGlazing =  0.02;
        }
      }

      // The larger of two weightings is taken: glazing 0.7 and frame 0.3, or glazing 0.8 and frame
      // 0.2, each plus 2.5 times the psi value. Example: GlazingU 1.1, FrameU 2.0 and psi 0.06
      // give 0.77 + 0.6 + 0.15 = 1.52 and 0.88 + 0.4 + 0.15 = 1.43, so 1.52 goes into
      // AfrondenUglas.
      double plat = ((0.7 * GlazingU) + (0.3 * FrameU)) + (2.5 * psiGlazing);
      double bbl = (0.8 * GlazingU) + (0.2 * FrameU) + (2.5 * psiGlazing);
      return (Regelgeving.Extensions.AfrondenUglas(Math.Max(plat, bbl)));
    }

    /// <summary>
    /// Bepaalt de warmteweerstanden voor het omhullend bouwdeel
    /// </summary>
    /// <param name="Part">Het bouwdeel</param>
    /// <param name="HasThermalBridges">Flag welke aangeeft of de constructie aan weerszijde thermische bruggen heeft</param>
    public static void DetermineHeatTransferValues(EnvelopePart Part, bool HasThermalBridges)
    {
      double Rsi = 0.0;
      double Rse = 0.0;
      if (Part.PartType == EnvelopePartType.Floor)
      {
        DetermineFloorHeatTransferResistances(Part.AdjacentTo, Part.Inclination, out Rsi, out Rse);
      }
      else if (Part.PartType != EnvelopePartType.Unknown)
      {
        DetermineConstructionHeatTransferResistances(Part.AdjacentTo, Part.Inclination, HasThermalBridges, out Rsi, out Rse);
      }

      // U is derived from Rc only when no U is known. Example: Rc 3.5 with Rsi 0.13 and Rse 0.04
      // gives 1 / 3.67, about 0.272. Parts of type None get no resistances, so for them U is 1 /
      // Rc.
      if (Part.U <= 0.0 && Part.Rc > 0.0)
      {
        Part.U = 1 / (Part.Rc + Rsi + Rse);
      }

      Part.Rsi = Rsi;
      Part.Rse = Rse;
    }

    /// <summary>
    /// Bepaalt het oppervlak van een lichtkoepel
    /// </summary>
    /// <param name="BuildingModel">Het gebouwmodel</param>
    /// <param name="BuildingPartId">Bouwdeel</param>
    /// <returns>Het oppervlak van de lichtkoepel</returns>
    private static double OppervlakLichtKoepel(DhInstantiesModel BuildingModel, Guid BuildingPartId)
    {
      Guid widthId = new Guid("aff31403-bc81-46c4-9bec-7e79995f06c6");
      Guid heightId = new Guid("e7d03135-7ba3-4de1-8707-f605719d07d4");
      double width = ReadPropertyDouble(BuildingModel, BuildingPartId, widthId, 0);
      double height = ReadPropertyDouble(BuildingModel, BuildingPartId, heightId, 0);
      double result = width * height;
      // The width and height only decide whether either of the two properties read next may
      // replace the area. When one of them is positive, that value becomes the result instead of
      // width times height, with the first one taking priority.
      if (result > 0.0)
      {
        Guid opstelhoekIJId = new Guid("7b99c86d-7273-4fa9-a2d9-d0a4c838961b");
        double opstelhoekIJ = ReadPropertyDouble(BuildingModel, BuildingPartId, opstelhoekIJId, 0);
        if (opstelhoekIJ > 0.0)
        {
          result = opstelhoekIJ;
        }
        else
        {
          Guid opstelhoekZNId = new Guid("94bb62f7-3c5e-4610-a600-880d3d199151");
          double opstelhoekZN = ReadPropertyDouble(BuildingModel, BuildingPartId, opstelhoekZNId, 0);
          if (opstelhoekZN > 0.0)
          {
            result = opstelhoekZN;
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Verzamelt alle subbouwdelen van een openingsbouwdeel
    /// </summary>
    /// <param name="BuildingModel">Het gebouwmodel</param>
    /// <param name="BuildingPartId">Het openings bouwdeel</param>
    /// <returns>Lijst van deelbouwdelen</returns>
    public static DhBasisGuidLijst DetermineWindowSubParts(DhInstantiesModel BuildingModel, Guid BuildingPartId)
    {
      DhBasisGuidLijst result = new DhBasisGuidLijst();
      if (RegelgevingDataExtractor.IsKozijn(BuildingModel, BuildingPartId))
      {
        DhBasisGuidLijst vullingen = new DhBasisGuidLijst();
        DhBasisGuidLijst parts = BuildingModel.GeefBouwdeelOnderdelen(BuildingPartId);
        foreach (string relation in BuildingModel.GeefInstantieRelatieNamen(BuildingPartId))
        {
          if (relation == "venster")
          {
            DhBasisGuidLijst profielen = BuildingModel.GeefBouwdeelOnderdelen(BuildingPartId, relation);
            foreach (Guid profiel in profielen)
            {
              vullingen.AddRange(BuildingModel.GeefOnderdeelSubOnderdelen(profiel, "profiel"));
              parts.AddRange(BuildingModel.GeefOnderdeelSubOnderdelen(profiel, "beglazing"));
            }
          }
          else if (relation == "lichtkoepel" && BuildingModel.GeefInstantie(BuildingPartId).Items[relation] is DhItemOpbouw)
          {
            parts.AddRange(BuildingModel.GeefBouwdeelOnderdelen(BuildingPartId, relation));
          }
          else if (relation != "vullingen" && relation != "lichtkoepel" && BuildingModel.GeefInstantie(BuildingPartId).Items[relation] is DhItemOpbouw)
          {
            parts.AddRange(BuildingModel.GeefBouwdeelOnderdelen(BuildingPartId, relation));
          }
        }

        DhBasisGuidLijst fillings = BuildingModel.GeefBouwdeelOnderdelen(BuildingPartId, StructureItem.BuildingPartFillings);
        // The light-dome or roof-window structure is searched only when there are no fillings, so
        // the two sources are never combined.
        if (fillings.Count > 0)
        {
          parts.AddRange(FindFillings(BuildingModel, fillings));
        }
        else
        {
          if (RegelgevingDataExtractor.IsLichtKoepel(BuildingModel, BuildingPartId))
          {
            fillings = BuildingModel.GeefBouwdeelOnderdelen(BuildingPartId, StructureItem.PartLightDome);
            parts.AddRange(FindFillings(BuildingModel, fillings));
          }
          else if (RegelgevingDataExtractor.IsDakraam(BuildingModel, BuildingPartId))
          {
            fillings = BuildingModel.GeefBouwdeelOnderdelen(BuildingPartId, StructureItem.PartWindow);
            parts.AddRange(FindFillings(BuildingModel, fillings));
          }
        }

        foreach (Guid part in parts)
        {
          double subPartArea = ReadPropertyDouble(BuildingModel, part, PropertyIds.SubPartArea, 0.0, true);
          double daylightArea = ReadPropertyDouble(BuildingModel, part, PropertyIds.WindowDaylightArea, 0.0, true);
          if (subPartArea > 0.0 || daylightArea > 0.0)
          {
            result.Add(part);
          }
          else
          {
            // Voor een lichtkoepel zijn er soms geen gegevens voor oppervlak, wel voor de opstalhoeken
            if (OppervlakLichtKoepel(BuildingModel, BuildingPartId) > 0)
            {
              result.Add(part);
              continue;
            }

            // This check only continues the loop, so it has no effect on the result.
            if (OppervlakLichtKoepel(BuildingModel, part) > 0)
            {
              continue;
            }
          }
        }

        // The sub-parts under a "profiel" relation are added after the area filter. They are kept
        // even when they have no area, which matches how frames are treated in
        // DetermineOpeningParts.
        result.AddRange(vullingen);
      }

      return result;
    }

    /// <summary>
    /// Doorzoekt alle onderdelen
    /// </summary>
    /// <param name="BuildingModel">Het gebouwmodel</param>
    /// <param name="FillingIds">De id's die moeten worden onderzocht</param>
    /// <returns>Alle gevonden vullingen inclusief deuren</returns>
    private static DhBasisGuidLijst FindFillings(DhInstantiesModel BuildingModel, DhBasisGuidLijst FillingIds)
    {
      DhBasisGuidLijst result = new DhBasisGuidLijst();
      foreach (Guid fillingId in FillingIds)
      {
        DhInstantie filling = BuildingModel.GeefInstantie(fillingId);
        // A door is kept as a single unit and is not searched further. Other fillings are searched
        // recursively, and only the leaves without sub-fillings are returned.
        if (RegelgevingDataExtractor.IsDeur(BuildingModel, fillingId))
        {
          result.Add(filling.ObjectId);
        }
        else
        {
          DhBasisGuidLijst fillings = BuildingModel.GeefOnderdeelSubOnderdelen(fillingId, StructureItem.PartFillings);
          if (fillings.Count > 0)
          {
            result.AddRange(FindFillings(BuildingModel, fillings));
          }
          else
          {
            result.Add(fillingId);
          }
        }
      }

      return result;
    }
    
    /// <summary>
    /// Bepaalt het type omhullend bouwdeel
    /// </summary>
    /// <param name="BuildingModel">Het gebouwmodel</param>
    /// <param name="RoomId">De omhullende ruimte</param>
    /// <param name="BuildingPartId">Het bouwdeel</param>
    /// <param name="Part">Het omhullend bouwdeel</param>
    /// <param name="ConstructionId">Relevante constructie</param>
    /// <returns>Het type bouwdeel</returns>
    private static EnvelopePartType DeterminePartType(DhInstantiesModel BuildingModel, Guid RoomId, Guid BuildingPartId, EnvelopePart Part, Guid ConstructionId)
    {
      EnvelopePartType result = EnvelopePartType.Unknown;
      // Walls and floors are recognised from Part.PartId, which the caller sets to the building
      // part, but roofs are checked on BuildingPartId. RoomId and ConstructionId are used only for
      // the floor-height comparison.
      if (RegelgevingDataExtractor.IsBuitenwand(BuildingModel, Part.PartId)
        || RegelgevingDataExtractor.IsWand(BuildingModel, Part.PartId)
        || RegelgevingDataExtractor.IsBinnenwand(BuildingModel, Part.PartId)
        || RegelgevingDataExtractor.IsKelderwand(BuildingModel, Part.PartId)
        || RegelgevingDataExtractor.IsKruipruimtewand(BuildingModel, Part.PartId))
      {
        result = EnvelopePartType.Wall;
      }
      else if (RegelgevingDataExtractor.IsBeganeGrondvloer(BuildingModel, Part.PartId)
        || RegelgevingDataExtractor.IsVloer(BuildingModel, Part.PartId)
        || RegelgevingDataExtractor.IsVerdiepingsvloer(BuildingModel, Part.PartId)
        || RegelgevingDataExtractor.IsKeldervloer(BuildingModel, Part.PartId)
        || RegelgevingDataExtractor.IsKruipruimtevloer(BuildingModel, Part.PartId))
      {
        result = EnvelopePartType.Floor;
        // Some floors are reclassified as WaterFacing. This happens when the floor borders a
        // neighbouring building that IsBurenBoven reports for the adjacent room. It also happens
        // when an adjacent indoor room's floor is at least 1.5 m above this room's floor, for
        // example 4.5 against 3.0.
        if (Part.AdjacentTo == BegrenzingTypeEnum.Buren)
        {
          if (RegelgevingDataExtractor.IsBurenBoven(BuildingModel, Part.AdjacentRoomId))
          {
            result = EnvelopePartType.Ceiling;
          }
        }
        else if (Part.AdjacentRoomId != Guid.Empty && RoomId != Guid.Empty && !GebouwModelDataExtractor.IsBuiten(BuildingModel, Part.AdjacentRoomId))
        {
          double adjacentFloorHeight = DetermineFloorHeight(BuildingModel, Part.AdjacentRoomId);
          double roomFloorHeight = DetermineFloorHeight(BuildingModel, RoomId);

          if (adjacentFloorHeight >= (roomFloorHeight + 1.5))
          {
            result = EnvelopePartType.Ceiling;
          }
        }
      }
      else if (RegelgevingDataExtractor.IsDak(BuildingModel, BuildingPartId))
      {
        result = EnvelopePartType.Roof;
      }

      return result;
    }

    /// <summary>
    /// Bepaalt het type omhullend bouwdeel
    /// </summary>
    /// <param name="BuildingModel">Het gebouwmodel</param>
    /// <param name="PartId">Het bouwdeel</param>
    /// <returns>Het type bouwdeel</returns>
    private static EnvelopePartType DetermineWindowPartType(DhInstantiesModel BuildingModel, Guid PartId)
    {
      // Checks are done in order, so a part that is both a door and glazing counts as a door.
      // Light domes and roof windows count as glazing. Anything unmatched returns None, and the
      // opening calculations then ignore it.
      EnvelopePartType result = EnvelopePartType.Unknown;
      if (RegelgevingDataExtractor.IsDeur(BuildingModel, PartId))
      {
        result = EnvelopePartType.Door;
      }
      else if (RegelgevingDataExtractor.IsGlasvlak(BuildingModel, PartId))
      {
        result = EnvelopePartType.Window;
      }
      else if (RegelgevingDataExtractor.IsPaneel(BuildingModel, PartId))
      {
        result = EnvelopePartType.Panel;
      }
      else if (RegelgevingDataExtractor.IsKozijnprofiel(BuildingModel, PartId))
      {
        result = EnvelopePartType.Frame;
      }
      else if (RegelgevingDataExtractor.IsLichtKoepel(BuildingModel, PartId))
      {
        result = EnvelopePartType.Window;
      }
      else if (RegelgevingDataExtractor.IsDakraam(BuildingModel, PartId))
      {
        result = EnvelopePartType.Window;
      }

      return result;
    }

    /// <summary>
    /// Bepaalt de warmteweerstanden voor constructies
    /// </summary>
    /// <param name="AdjacentTo">Het bouwdeel waartegenover wordt begrensd</param>
    /// <param name="Inclination">De hellingshoek</param>
    /// <param name="HasThermalBridges">Flag welke aangeeft of de constructie aan weerszijde thermische bruggen heeft</param>
    /// <param name="Rsi">De calculated waarde van de warmteweerstand</param>
    /// <param name="Rse">De calculated waarde van de warmteweerstand</param>
    public static void DetermineConstructionHeatTransferResistances(BegrenzingTypeEnum AdjacentTo, int Inclination, bool HasThermalBridges, out double Rsi, out double Rse)
    {
      Rsi = 0.1;
      Rse = 0.04;
      // Inclinations up to 30 or from 150 degrees use Rsi 0.10, and steeper parts in between use
      // 0.13. Rse is normally 0.04. It is raised to the Rsi value when the part borders a cellar,
      // a neighbouring building or an unheated space. It is also raised when it borders ground or
      // a crawl space and the part has thermal bridges.
      if (Inclination <= 30 || Inclination >= 150)
      {
        if (HasThermalBridges && (AdjacentTo == BegrenzingTypeEnum.BuitenGrond || AdjacentTo == BegrenzingTypeEnum.Kruipruimte))
        {
          Rse = 0.1;
        }
        else
        {
          switch (AdjacentTo)
          {
            case BegrenzingTypeEnum.Kelder:
            case BegrenzingTypeEnum.Buren:
            case BegrenzingTypeEnum.AOR:
              Rse = 0.1;
              break;
          }
        }
      }
      else
      {
        Rsi = 0.13;
        Rse = 0.04;
        if (HasThermalBridges && (AdjacentTo == BegrenzingTypeEnum.BuitenGrond || AdjacentTo == BegrenzingTypeEnum.Kruipruimte))
        {
          Rse = 0.13;
        }
        else
        {
          switch (AdjacentTo)
          {
            case BegrenzingTypeEnum.Kelder:
            case BegrenzingTypeEnum.Buren:
            case BegrenzingTypeEnum.AOR:
              Rse = 0.13;
              break;
          }
        }
      }
    }

    /// <summary>
    /// Bepaalt de warmteweerstanden voor vloeren
    /// </summary>
    /// <param name="AdjacentTo">Het bouwdeel waartegenover wordt begrensd</param>
    /// <param name="Inclination">De hellingshoek</param>
    /// <param name="Rsi">De calculated waarde van de warmteweerstand</param>
    /// <param name="Rse">De calculated waarde van de warmteweerstand</param>
    /// <param name="MWA">MWA-deel</param>
    public static void DetermineFloorHeatTransferResistances(BegrenzingTypeEnum AdjacentTo, int Inclination, out double Rsi, out double Rse, bool MWA = false)
    {
      Rsi = 0.17;
      Rse = 0.04;
      // Floors over a crawl space, cellar or neighbouring building get 0.10 / 0.10 up to 30
      // degrees and otherwise 0.17 / 0.17. Unheated neighbours give Rse 0.17 unless MWA is set.
      // Everything else keeps 0.17 / 0.04.
      if (AdjacentTo == BegrenzingTypeEnum.Kruipruimte || AdjacentTo == BegrenzingTypeEnum.Kelder || AdjacentTo == BegrenzingTypeEnum.Buren)
      {
        if (Inclination <= 30)
        {
          Rsi = 0.1;
          Rse = 0.1;
        }
        else
        {
          Rse = 0.17;
        }
      }
      else if (AdjacentTo == BegrenzingTypeEnum.AOR && !MWA)
      {
        Rse = 0.17;
      }
    }

    /// <summary>
    /// Verkrijgt alle bouwkundige ventilatieroosters
    /// </summary>
    /// <param name="BuildingModel">Het gebouwmodel</param>
    /// <param name="BuildingPartId">Het bouwdeel</param>
    /// <returns>Lijst van bouwkundige ventilatieroosters</returns>
    private static DhBasisGuidLijst DetermineVentilationFacilities(DhInstantiesModel BuildingModel, Guid BuildingPartId)
    {
      return RegelgevingDataExtractor.GeefVentilatieRoostersBijBouwdeel(BuildingModel, BuildingPartId);
    }

    /// <summary>
    /// Bepaalt de vloerhoogte van de gemarkeerde ruimte
    /// </summary>
    /// <param name="BuildingModel">Het gebouwmodel</param>
    /// <param name="RoomId">De gemarkeerde ruimte</param>
    /// <returns>De vloerhoogte</returns>
    public static double DetermineFloorHeight(DhInstantiesModel BuildingModel, Guid RoomId)
    {
      double floorHeight = ReadPropertyDistanceM(BuildingModel, RoomId, Regelgeving.CommonData.PropertyIds.RoomFloorHeight, 0.0);

      return floorHeight;
    }

    /// <summary>
    /// Bepaalt de gebruiksfunctie van een rekenzone
    /// </summary>
    /// <param name="BuildingModel">Het gebouwmodel</param>
    /// <param name="RoomGroupId">De Id van de rekenzone</param>
    /// <returns>Het gebruiksfunctie enumeratie</returns>
    public static GebruiksfunctieEnum DetermineUsageFunction(DhInstantiesModel BuildingModel, Guid RoomGroupId)
    {
      string id;
      string name;
      string typeName;
      string subtypeName;
      BuildingModel.GeefRuimtegroepDeelObjecten(RoomGroupId, out typeName, out subtypeName, out id, out name);
      GebruiksfunctieEnum result = Enumeratie.VanDigiHuisNaarGebruiksfunctie(typeName, subtypeName);

      return result;
    }

    /// <summary>
    /// Geeft het eerste element uit de lijst als een is met meer dan nul elementen anders een lege guid
    /// </summary>
    /// <param name="ListOfGuids">De lijst met ids</param>
    /// <returns>Geeft het eerste element uit de lijst als een is met meer dan nul elementen anders een lege guid </returns>
    public static Guid GetFirstOrEmpty(DhBasisGuidLijst ListOfGuids)
    {
      // A null list is handled the same as an empty one.
      if (ListOfGuids != null && ListOfGuids.Count > 0)
      {
        return ListOfGuids[0];
      }

      return Guid.Empty;
    }

    /// <summary>
    /// Leest een debiet property uit
    /// </summary>
    /// <param name="Model">Het gebouwmodel</param>
    /// <param name="ObjectId">De Id van het object dat de property bevat</param>
    /// <param name="PropertyId">De Id van de property</param>
    /// <param name="DefaultValue">De defaultwaarde die wordt geretourneerd als de property niet gevonden wordt</param>
    /// <returns>De grootte van de property</returns>
    public static double ReadPropertyFlowDm3s(DhInstantiesModel Model, Guid ObjectId, Guid PropertyId, double DefaultValue = 0.0)
    {
      double result = DefaultValue;
      DhItem item = Model.GeefInstantieEigenschap(ObjectId, PropertyId);
      if (item != null && item.WaardeType == eItemWaardeType.DhDouble)
      {
        object value = Model.GeefInstantieEigenschapWaarde<double?>(ObjectId, PropertyId, null, true, true);
        if (value != null)
        {
          double flow = Convert.ToDouble(DhWaarde.WaardeToString(eItemWaardeType.DhDouble, value));
          string unit = item.GeefInfo("Eenheid");
          if (unit == "m³/h")
          {
            // m³/h is converted to dm³/s by multiplying by 1000 and dividing by 3600. Example: 36
            // m³/h becomes 10 dm³/s. Any other unit leaves DefaultValue in place, and so do kW/W
            // below and mm/cm/dm for distances.
            result = flow * 1000.0 / 3600.0;
          }
          else if (unit == "dm³/s" || unit == "l/s")
          {
            result = flow;
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Leest een vermogen property uit
    /// </summary>
    /// <param name="Model">Het gebouwmodel</param>
    /// <param name="ObjectId">De Id van het object dat de property bevat</param>
    /// <param name="PropertyId">De Id van de property</param>
    /// <param name="DefaultValue">De defaultwaarde die wordt geretourneerd als de property niet gevonden wordt</param>
    /// <returns>De grootte van de property</returns>
    public static double ReadPropertyPowerW(DhInstantiesModel Model, Guid ObjectId, Guid PropertyId, double DefaultValue = 0.0)
    {
      double result = DefaultValue;
      DhItem item = Model.GeefInstantieEigenschap(ObjectId, PropertyId);
      if (item != null && item.WaardeType == eItemWaardeType.DhDouble)
      {
        object value = Model.GeefInstantieEigenschapWaarde<double?>(ObjectId, PropertyId, null, true, true);
        if (value != null)
        {
          double power = Convert.ToDouble(DhWaarde.WaardeToString(eItemWaardeType.DhDouble, value));
          string unit = item.GeefInfo("Eenheid");
          if (unit == "kW" || unit == "KW")
          {
            result = power * 1000.0;
          }
          else if (unit == "W")
          {
            result = power;
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Leest een afstand property uit
    /// </summary>
    /// <param name="Model">Het gebouwmodel</param>
    /// <param name="ObjectId">De Id van het object dat de property bevat</param>
    /// <param name="PropertyId">De Id van de property</param>
    /// <param name="DefaultValue">De defaultwaarde die wordt geretourneerd als de property niet gevonden wordt</param>
    /// <returns>De grootte van de property</returns>
    public static double ReadPropertyDistanceM(DhInstantiesModel Model, Guid ObjectId, Guid PropertyId, double DefaultValue = 0.0)
    {
      double result = DefaultValue;
      DhItem item = Model.GeefInstantieEigenschap(ObjectId, PropertyId);
      if (item != null && item.WaardeType == eItemWaardeType.DhDouble)
      {
        object value = Model.GeefInstantieEigenschapWaarde<double?>(ObjectId, PropertyId, null, true, true);
        if (value != null)
        {
          result = ConvertValueM(item, value);
        }
      }

      return result;
    }

    /// <summary>
    /// Leest een afstand property uit
    /// </summary>
    /// <param name="Model">Het gebouwmodel</param>
    /// <param name="ObjectId">De Id van het object dat de property bevat</param>
    /// <param name="Property">De naam van de property</param>
    /// <returns>De grootte van de property</returns>
    public static double ReadPropertyDistanceM(DhInstantiesModel Model, Guid ObjectId, string Property)
    {
      double result = 0.0;
      DhItem item = Model.GeefInstantieEigenschap(ObjectId, Property);
      if (item != null && item.WaardeType == eItemWaardeType.DhDouble)
      {
        object value = Model.GeefInstantieEigenschapWaarde<double?>(ObjectId, Property, null, true, true);
        if (value != null)
        {
          result = ConvertValueM(item, value);
        }
      }

      return result;
    }

    /// <summary>
    /// Converteert de waarde naar meters
    /// </summary>
    /// <param name="Item">Het item</param>
    /// <param name="ValueObj">Het object met de waarde</param>
    /// <returns>De geconverteerde waarde</returns>
    private static double ConvertValueM(DhItem Item, object ValueObj)
    {
      double value = Convert.ToDouble(DhWaarde.WaardeToString(eItemWaardeType.DhDouble, ValueObj));
      string unit = Item.GeefInfo("Eenheid");
      // mm, cm and dm are scaled to metres. Any other unit, including m, is returned unscaled.
      if (unit == "mm")
      {
        value = value / 1000;
      }
      else if (unit == "cm")
      {
        value = value / 100;
      }
      else if (unit == "dm")
      {
        value = value / 10;
      }

      return value;
    }

    /// <summary>
    /// Leest een integer property uit
    /// </summary>
    /// <param name="Model">Het gebouwmodel</param>
    /// <param name="ObjectId">De Id van het object dat de property bevat</param>
    /// <param name="PropertyId">De Id van de property</param>
    /// <param name="DefaultValue">De defaultwaarde die wordt geretourneerd als de property niet gevonden wordt</param>
    /// <param name="CanFallBack">Indien deze property niet op het object zelf wordt gevonden, wordt dan gezocht naar een gerelateerd object ws gebouwmodel</param>
    /// <returns>De waarde van de property</returns>
    public static int ReadPropertyInteger(DhInstantiesModel Model, Guid ObjectId, Guid PropertyId, int DefaultValue = 0, bool CanFallBack = true)
    {
      return Model.GeefInstantieEigenschapWaarde<int>(ObjectId, PropertyId, DefaultValue, CanFallBack, CanFallBack);
    }

    public static int ReadPropertyInteger(DhInstantiesModel Model, Guid ObjectId, string Property)
    {
      int result;
      RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Model, ObjectId, Property, out result);
      return result;
    }

    /// <summary>
    /// Verkrijgt een double property en interpreteert de property als int
    /// </summary>
    /// <param name="Model">Het gebouwmodel</param>
    /// <param name="ObjectId">De Id van het object dat de property bevat</param>
    /// <param name="PropertyId">De Id van de property</param>
    /// <param name="DefaultValue">De defaultwaarde die wordt geretourneerd als de property niet gevonden wordt</param>
    /// <returns>De grootte van de property</returns>
    public static int ReadPropertyDoubleAsInteger(DhInstantiesModel Model, Guid ObjectId, Guid PropertyId, int DefaultValue = 0)
    {
      DhItem item = Model.GeefInstantieEigenschap(ObjectId, PropertyId);
      if (item != null)
      {
        if (item.WaardeType == eItemWaardeType.DhInt)
        {
          return Model.GeefInstantieEigenschapWaarde<int>(ObjectId, PropertyId, DefaultValue, true, true);
        }
        else if (item.WaardeType == eItemWaardeType.DhDouble)
        {
          double value = Model.GeefInstantieEigenschapWaarde<double>(ObjectId, PropertyId, DefaultValue, true, true);
          // The cast truncates toward zero, so 2.9 becomes 2 and -2.9 becomes -2.
          return (int)value;
        }

        // Any value type other than whole or decimal throws. A missing property returns
        // DefaultValue instead.
        throw new DhException("Waardetype van eigenschap " + item.Naam + " is geen integer en zelfs geen double");
      }

      return DefaultValue;
    }

    public static int ReadPropertyDoubleAsInteger(DhInstantiesModel Model, Guid ObjectId, string PropertyId)
    {
      DhItem item = Model.GeefInstantieEigenschap(ObjectId, PropertyId);
      // A missing property returns 0. Otherwise the property's ObjectId is passed as the
      // property Id for the lookup.
      if (item == null)
      {
        return 0;
      }

      return ReadPropertyDoubleAsInteger(Model, ObjectId, item.ObjectId);
    }

    /// <summary>
    /// Leest een double property uit na controle of deze bestaat
    /// </summary>
    /// <param name="Model">Het gebouwmodel</param>
    /// <param name="ObjectId">De Id van het object dat de property bevat</param>
    /// <param name="PropertyId">De Id van de property</param>
    /// <param name="CanFallBack">Indien deze property niet op het object zelf wordt gevonden, wordt dan gezocht naar een gerelateerd object ws gebouwmodel</param>
    /// <returns>De waarde van de property</returns>
    public static double? ReadPropertyDoubleIfExists(DhInstantiesModel Model, Guid ObjectId, Guid PropertyId, bool CanFallBack = true)
    {
      double? result = null;
      object value = Model.GeefInstantieEigenschapWaarde<double?>(ObjectId, PropertyId, result, CanFallBack, CanFallBack);
      if (value != null)
      {
        result = (double)value;
      }

      return result;
    }

    /// <summary>
    /// Leest een double property uit
    /// </summary>
    /// <param name="Model">Het gebouwmodel</param>
    /// <param name="ObjectId">De Id van het object dat de property bevat</param>
    /// <param name="PropertyId">De Id van de property</param>
    /// <param name="DefaultValue">De defaultwaarde die wordt geretourneerd als de property niet gevonden wordt</param>
    /// <param name="CanFallBack">Indien deze property niet op het object zelf wordt gevonden, wordt dan gezocht naar een gerelateerd object ws gebouwmodel</param>
    /// <returns>De waarde van de property</returns>
    public static double ReadPropertyDouble(DhInstantiesModel Model, Guid ObjectId, Guid PropertyId, double DefaultValue = 0.0, bool CanFallBack = true)
    {
      return Model.GeefInstantieEigenschapWaarde<double>(ObjectId, PropertyId, DefaultValue, CanFallBack, CanFallBack);
    }

    public static double ReadPropertyDouble(DhInstantiesModel Model, Guid ObjectId, string Property, double DefaultValue = 0.0)
    {
      double value;
      if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Model, ObjectId, Property, out value))
      {
        return value;
      }

      return DefaultValue;
    }

    /// <summary>
    /// Leest een double array uit gebaseerd op een string property met ingebedde separator
    /// </summary>
    /// <param name="Model">Het gebouwmodel</param>
    /// <param name="ObjectId">De Id van het object dat de property bevat</param>
    /// <param name="PropertyId">De Id van de property</param>
    /// <param name="Separator">De separator (standaard ;)</param>
    /// <returns>Een lijst met waarden</returns>
    public static double[] ReadPropertyStringAsArray(DhInstantiesModel Model, Guid ObjectId, Guid PropertyId, char Separator = ';')
    {
      string text = ReadPropertyString(Model, ObjectId, PropertyId);
      if (string.IsNullOrEmpty(text))
      {
        return new double[0];
      }

      string[] elements = text.Split(Separator);
      double[] values = new double[elements.Length];
      for (int i = 0; i < elements.Length; ++i)
      {
        values[i] = Convert.ToDouble(elements[i]);
      }

      return values;
    }

    /// <summary>
    /// Leest een string property uit
    /// </summary>
    /// <param name="Model">Het gebouwmodel</param>
    /// <param name="ObjectId">De Id van het object dat de property bevat</param>
    /// <param name="PropertyId">De Id van de property</param>
    /// <param name="DefaultValue">De defaultwaarde die wordt geretourneerd als de property niet gevonden wordt</param>
    /// <returns>De waarde van de property</returns>
    public static string ReadPropertyString(DhInstantiesModel Model, Guid ObjectId, Guid PropertyId, string DefaultValue = "")
    {
      return Model.GeefInstantieEigenschapWaarde<string>(ObjectId, PropertyId, DefaultValue, true, true);
    }

    public static string ReadPropertyString(DhInstantiesModel Model, Guid ObjectId, string Property, string DefaultValue = "")
    {
      string value;
      if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Model, ObjectId, Property, out value))
      {
        return value;
      }

      return DefaultValue;
    }

    /// <summary>
    /// Leest een boolean property uit
    /// </summary>
    /// <param name="Model">Het gebouwmodel</param>
    /// <param name="ObjectId">De Id van het object dat de property bevat</param>
    /// <param name="PropertyId">De Id van de property</param>
    /// <param name="DefaultValue">De defaultwaarde die wordt geretourneerd als de property niet gevonden wordt</param>
    /// <returns>De waarde van de property</returns>
    public static bool ReadPropertyBool(DhInstantiesModel Model, Guid ObjectId, Guid PropertyId, bool DefaultValue = false)
    {
      return Model.GeefInstantieEigenschapWaarde<bool>(ObjectId, PropertyId, DefaultValue, true, true);
    }

    public static bool? ReadPropertyBool(DhInstantiesModel Model, Guid ObjectId, Guid PropertyId, bool DefaultOk, bool ForfaitairOk)
    {
      bool? result = null;
      // The argument order here is ForfaitairOk, then DefaultOk, unlike the order of this method's
      // parameters.
      object value = Model.GeefInstantieEigenschapWaarde<bool?>(ObjectId, PropertyId, null, ForfaitairOk, DefaultOk);
      if (value != null)
      {
        result = (bool)value;
      }

      return result;
    }

    public static bool ReadPropertyBool(DhInstantiesModel Model, Guid ObjectId, string Property, bool DefaultValue = false)
    {
      bool value;
      if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Model, ObjectId, Property, out value))
      {
        return value;
      }

      return DefaultValue;
    }

    /// <summary>
    /// Leest een percentage property uit
    /// </summary>
    /// <param name="Model">Het gebouwmodel</param>
    /// <param name="ObjectId">De Id van het object dat de property bevat</param>
    /// <param name="Property">De naam van de property</param>
    /// <returns>De waarde van de property</returns>
    public static double ReadPropertyPercentage(DhInstantiesModel Model, Guid ObjectId, string Property)
    {
      double value;
      if (RegelgevingDataExtractor.GeefRendement(Model, ObjectId, Property, out value))
      {
        return value;
      }

      return 0.0;
    }

    public static double ReadPropertyPercentage(DhInstantiesModel Model, Guid ObjectId, Guid PropertyId, double DefaultValue = 0.0)
    {
      double result = DefaultValue;
      DhItem item = Model.GeefInstantieEigenschap(ObjectId, PropertyId);
      if (item != null && item.WaardeType == eItemWaardeType.DhDouble)
      {
        double? value = Model.GeefInstantieEigenschapWaarde<double?>(ObjectId, PropertyId, null, true, true);
        if (value.HasValue)
        {
          result = value.Value;
          // Only values in "%" are scaled, so 85 % becomes 0.85. Values in other units are
          // returned as stored.
          if (item.GeefInfo("Eenheid") == "%")
          {
            result = result / 100.0;
          }
        }
      }

      return result;
    }

    /// <summary>
    /// Schrijft een double property
    /// </summary> 
    /// <param name="Model">Het gebouwmodel</param>
    /// <param name="ObjectId">De Id van het object dat de property bevat</param>
    /// <param name="PropertyId">De Id van de property</param>
    /// <param name="Value">De nieuwe waarde van de property</param>
    /// <returns>True indien gelukt</returns>
    public static bool WritePropertyDouble(DhInstantiesModel Model, Guid ObjectId, Guid PropertyId, double Value)
    {
      return Model.WijzigInstantieEigenschapWaarde(ObjectId, PropertyId, Value);
    }
  }
}
