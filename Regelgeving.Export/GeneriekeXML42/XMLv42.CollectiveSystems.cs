/*
 * Derives export values for a building from its climate zones: whether its hot-water and heating
 * inputs count as collective, and which vertical-conduit enumeration value applies. It also holds
 * static Guid-to-uint maps and offset constants that are shared across the partial XMLv42 class.
 * The two collective checks use the same pattern. They return true when every entry has
 * IndividualInstallation set, let the largest area decide when entries are mixed, and return false
 * when no entry has it set. None of the methods shown keep any state between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using DbConfigIntf;
using DbTypeDef;
using DhGebouwModel;
using Regelgeving.Common.NTA8800;
using Regelgeving.Export.GeneriekeXML41;
using Regelgeving.NTA8800;
using Regelgeving.NTA8800Data;
using Enumeration = Regelgeving.Export.GeneriekeXML41.Opname.Enumeration;

namespace Regelgeving.Export.GeneriekeXML42
{
	internal static partial class XMLv42
	{
		/// <summary>
		/// These maps are static, so any entries added to them persist across export calls for the
		/// life of the process.
		/// </summary>
		static Dictionary<Guid, uint> mZoneHeatingSystem = new Dictionary<Guid, uint>();
		static Dictionary<Guid, uint> mZoneCoolingSystem = new Dictionary<Guid, uint>();
		static Dictionary<Guid, uint> mZoneHotWaterSystem = new Dictionary<Guid, uint>();
		static Dictionary<Guid, uint> mZoneVentilationSystem = new Dictionary<Guid, uint>();

		static Dictionary<Guid, uint> mSolarHeatingSystem = new Dictionary<Guid, uint>();
		static Dictionary<Guid, uint> mSolarHotWaterSystem = new Dictionary<Guid, uint>();

		private static bool HasCollectiveHotWaterSystem(NTA8800Building calculationBuilding)
		{
			bool hasCollectiveInstallation;
			// All is vacuously true, so a building with no climate zones, or with only empty
			// HotWaterInput lists, yields true.
			if (calculationBuilding.ClimateZones.All(c => c.HotWaterInput.All(h => h.IndividualInstallation)))
			{
				hasCollectiveInstallation = true;
			}
			else if (calculationBuilding.ClimateZones.Any(c => c.HotWaterInput.Any(h => h.IndividualInstallation)))
			{
				hasCollectiveInstallation = false;
				// Mixed case: the outcome is the IndividualInstallation of the entry with the
				// largest area; on equal areas the first such entry in zone order decides.
				var largestArea = double.MinValue;
				foreach (var hotWater in calculationBuilding.ClimateZones.SelectMany(
					zone => zone.HotWaterInput,
					(zone, hw) => new { zone, hw }))
				{
					var hotWaterArea = hotWater.hw.A_g_si_W;
					if (hotWaterArea > largestArea)
					{
						largestArea = hotWaterArea;
						hasCollectiveInstallation = hotWater.hw.IndividualInstallation;
					}
				}
			}
			else
			{
				hasCollectiveInstallation = false;
			}

			return hasCollectiveInstallation;
		}

		private static bool HasCollectiveHeatingSystem(NTA8800Building calculationBuilding)
		{
			bool hasCollectiveInstallation;
			// As with hot water, an empty zone list satisfies All and yields true.
			if (calculationBuilding.ClimateZones.All(c => c.HeatingInput.IndividualInstallation))
			{
				hasCollectiveInstallation = true;
			}
			else if (calculationBuilding.ClimateZones.Any(c => c.HeatingInput.IndividualInstallation))
			{
				hasCollectiveInstallation = false;
				var zoneArea = 0.0;
				// Where is lazy and captures zoneArea, so each zone's A_g is compared with the
				// A_g_si of the last accepted zone. For example, with A_g equal to A_g_si, the
				// values 100, 60 and 120 accept the first and third zones, and the third decides.
				foreach (var heating in calculationBuilding.ClimateZones.Where(zone => zone.A_g > zoneArea))
				{
					zoneArea = heating.HeatingInput.A_g_si;

					hasCollectiveInstallation = heating.HeatingInput.IndividualInstallation;
				}
			}
			else
			{
				hasCollectiveInstallation = false;
			}
			return hasCollectiveInstallation;
		}

		private static uint cOffsetHeating = 10;
		private static uint cOffsetHotWater = 20;
		private static uint cOffsetCooling = 30;
		private static uint cOffsetVentilation = 40;
		private static uint cOffsetSolar = 50;

		/// <summary>
		/// https://www.ep-online.nl/PublicData/Attachment/16569475
		/// Attribuut "Verticale leidingen" kent de mogelijkheden:
		///	• verticale leidingen door thermische schil bekend,
		///	• verticale leidingen door thermische schil niet bekend, en
		///	• er zijn geen verticale leidingen door de thermische schil.
		/// </summary>
		internal static VerticaleLeidingenEnumeration CalculateVerticalConduits(NTA8800Building calculationBuilding)
        {
			VerticaleLeidingenEnumeration verticalConduits = VerticaleLeidingenEnumeration.geenverticaleleidingendoorthermischeschil;
			// Counts the conduits over every calculation zone of every climate zone.
			var numberOfVerticalConduits = calculationBuilding.ClimateZones.Sum(c => c.CalculationZones.Sum(z => z.VerticalConduits.Count()));
			// Only two outcomes arise: any conduit gives the "known" value and none gives the
			// "none" value, so the "not known" value is never returned.
			if ( numberOfVerticalConduits > 0 )
            {
				verticalConduits = VerticaleLeidingenEnumeration.verticaleleidingendoorthermischeschilbekend;
            }
            else
            {
				verticalConduits = VerticaleLeidingenEnumeration.geenverticaleleidingendoorthermischeschil;
			}
			return verticalConduits;
		}
	}
}
