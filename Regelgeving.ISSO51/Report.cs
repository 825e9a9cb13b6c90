/*
 * Writes an ISSO 51 heat-loss report into a RegelgevingRapport as Dutch chapters, text lines and
 * tables. GenerateISSO51Report is the entry point: it opens a chapter, writes a building-wide
 * overview table, then a building-properties table, then one chapter per inside room. Each room
 * chapter has two tables: room data with infiltration, ventilation and totals, and a list of its
 * envelope parts grouped by what they border. Every table is built the same way: open it with a
 * header and width list, add rows, optionally mark cells bold, then close it. All figures are read
 * from the building and its rooms and are not computed here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Regelgeving.CommonData;
using Regelgeving.Rapportage;

namespace Regelgeving.ISSO51
{
	/// <summary>
	/// Wraps one ISSO51Building and turns its values into report content.
	/// </summary>
	public class Report
	{
		public ISSO51Building Building { get; set; }

		/// <summary>
		/// Starts with a new, empty building, so the Building property is not null until it is
		/// replaced.
		/// </summary>
		public Report()
		{
			Building = new ISSO51Building();
		}

		/// <summary>
		/// Keeps the given building reference; nothing is copied or checked.
		/// </summary>
		public Report(ISSO51Building _Building)
		{
			Building = _Building;
		}

		/// <summary>
		/// Writes the sections in a fixed order into the given report: overview, building
		/// properties, then the per-room chapters.
		/// </summary>
		public void GenerateISSO51Report(RegelgevingRapport Report)
		{
			Report.NieuwHoofdstuk("Warmteverliesberekening");
			Report.TekstRegel("warmteverliesberekening per ruimte volgens ISSO publicatie 51");
			Report.LegeRegel();

			GenerateTableOverview(Report);
			Report.LegeRegel();

			GenerateTableBuilding(Report);

			GenerateTablesHeatLossRoom(Report, Building);
		}

		/// <summary>
		/// Static, so it can be called with any building and no Report instance. Rooms whose
		/// IsInside is false get no chapter. They appear in the order Building.Rooms.Values yields
		/// them. eBuddy is passed through and changes only the totals block of each room.
		/// </summary>
		public static void GenerateTablesHeatLossRoom(RegelgevingRapport Report, ISSO51Building Building, bool eBuddy = false)
		{
			foreach (var Room in Building.Rooms.Values)
			{
				if (Room.IsInside)
				{
					GenerateTableHeatLossRoom(Report, Building, Room, eBuddy);
				}
			}
		}

		/// <summary>
		/// Writes one room chapter. The first table has five header cells with the room type first.
		/// AddTableRow fills only description, symbol and value, so the other header cells are
		/// blank.
		/// </summary>
		private static void GenerateTableHeatLossRoom(RegelgevingRapport Report, ISSO51Building Building, ISSO51Room Room, bool eBuddy = false)
		{
			Report.NieuwHoofdstuk(Room.Name);

			var Header = new List<string>();
			Header.Add(Room.Type.ToStringNL());
			Header.Add(" ");
			Header.Add(" ");
			Header.Add(" ");
			Header.Add(" ");
			var Width = new List<int> { 0, 0, 0, 0, 0 };
			Report.NieuweTabel("", Header, Width);

			AddTableRow(Report, "gebruiksoppervlakte", "Ag", Room.A_g.ToString(2) + " m²");
			AddTableRow(Report, "verliesoppervlakte", "Au", Room.A_u.ToString(2) + " m²");
			Report.LegeTabelRij();
			
			AddTableRow(Report, "verwarmd", " ",  (Room.IsHeated ? "ja" : "nee") + (Room.HasThermostat ? ", thermostaat aanwezig" : " "));
			AddTableRow(Report, "temperatuur", "θi", Room.T_i.ToString(1) + " °C");
			AddTableRow(Report, "verwarmingssysteem", " ", Room.HeatingType.ToStringNL());
			AddTableRow(Report, "correctiefactor temperatuurgelaagdheid", "∆θ1/∆θa1", Room.DT1.ToString(1) + " K");
			AddTableRow(Report, "correctiefactor temperatuurgelaagdheid", "∆θ2/∆θa2", Room.DT2.ToString(1) + " K");
			Report.LegeTabelRij();

			AddTableRow(Report, "ventilatiesysteem", " ", Room.VentilationSystemType.ToStringNL() + "; "+ Room.VentilationAirType.ToStringNL());
			AddTableRow(Report, "toevoertemperatuur ventilatielucht", "θt", Room.T_t.ToString(1) + " °C");

			Report.LegeTabelRij();
			// Flow values are multiplied by 1000 so they match the dm³/s label; for example 0.0125
			// becomes 12.5 before formatting.
			AddTableRow(Report, "luchtvolumestroom infiltratie", "qi", (Room.q_i * 1000.0).ToString(3) + " dm³/s");
			AddTableRow(Report, "correctiefactor", "fv", Room.f_v_i.ToString(3));
			AddTableRow(Report, "correctiefactor", "z", Room.z.ToString(1));
			// When the building complies with regulations, only the specific flow qis is shown.
			// Otherwise the factors ftype and finf and qispec are added under it.
			if (Building.CompliesWithRegulations)
			{
				AddTableRow(Report, "specifieke luchtvolumestroom", "qis", (Room.q_is * 1000.0).ToString(3) + " dm³/s/m²");
			}
			else
			{
				AddTableRow(Report, "specifieke infiltratie", "qis", (Room.q_is * 1000.0).ToString(3) + " dm³/s/m²");
				AddTableRow(Report, "  correctiefactor winddrukverdeling", "ftype", Room.f_type.ToString(2));
				AddTableRow(Report, "  correctiefactor ventilatievoorziening", "finf", Room.f_inf.ToString(2));
				AddTableRow(Report, "  luchtvolumestroom infiltratie", "qispec", (Room.q_i_spec * 1000.0).ToString(2) + " dm³/s/m²");
			}
			AddTableRow(Report, "warmteverlies t.g.v. infiltratie", "Φi", Room.Phi_i.ToString(3) + " W");

			Report.LegeTabelRij();
			AddTableRow(Report, "volumestroom ventilatielucht", "qv", (Room.q_v * 1000.0).ToString(3) + " dm³/s");
			// The ventilation rate nv is shown only for buildings that do not comply with
			// regulations.
			if (!Building.CompliesWithRegulations)
			{
				AddTableRow(Report, "ventilatievoud", "nv", Room.n_v.ToString(2));
			}
			AddTableRow(Report, "correctiefactor", "fv", Room.f_v_v.ToString(3));
			AddTableRow(Report, "correctie luchttemperatuur", "∆θv", Room.DTv.ToString(1) +" K");
			AddTableRow(Report, "warmteverlies t.g.v. ventilatie", "Φvent", Room.Phi_vent.ToString(3) + " W");

			Report.LegeTabelRij();
			// In eBuddy mode, three totals are divided by 1000 and labelled kWh, so 2500 becomes
			// 2.5. The W-based rows, including Φverlies, Φvv, Φleid and Φhu, are left out.
			if (eBuddy)
			{
				AddTableRow(Report, "warmteverlies transmissie", "ΦT", (Room.Phi_T / 1000.0).ToString(1) + " kWh");
				AddTableRow(Report, "warmteverlies buitenluchttoevoer", "ΦV", (Room.Phi_V / 1000.0).ToString(1) + " kWh");
				AddTableRow(Report, "totaal warmteverlies januari", "ΦHL", (Room.Phi_HL / 1000.0).ToString(1) + " kWh");
			}
			else
			{
				AddTableRow(Report, "warmteafgifte verwarmde oppervlakken", "Φverlies", Room.Phi_verlies.ToString(0) + " W");
				AddTableRow(Report, "vermogen voorverwarmer ventilatielucht", "Φvv", Room.Phi_vv.ToString(0) + " W");
				AddTableRow(Report, "warmteverlies leidingen/luchtkanalen", "Φleid", Room.Phi_leid.ToString(0) + " W");

				Report.LegeTabelRij();

				AddTableRow(Report, "transmissiewarmteverlies", "ΦT", Room.Phi_T.ToString(0) + " W");
				AddTableRow(Report, "warmteverlies t.g.v. buitenluchttoevoer", "ΦV", Room.Phi_V.ToString(0) + " W");
				AddTableRow(Report, "toeslag voor bedrijfsbeperking", "Φhu", Room.Phi_hu.ToString(0) + " W");
				AddTableRow(Report, "te installeren afgiftevermogen", "ΦHL", Room.Phi_HL.ToString(0) + " W");
			}

			// Applied after all rows are added and before SluitTabel.
			Report.MaakCelBold(0);
			Report.MaakCelBold(2);
			Report.MaakCelBold(3);

			Report.SluitTabel();

			Report.LegeRegel();
			// The parts table has eight columns. Each group row from AddPartsToTable and each
			// total row from AddPartsTotalToTabel fills exactly eight cells to match this header.
			Header = new List<string>();
			Header.Add("naam\n ");
			Header.Add("begrenzing\n ");
			Header.Add("HT\n" + "" + "[W/K]");
			Header.Add("A\n" + "" + "[m²]");
			Header.Add("Rc\n" + "" + "[m²·K/W]");
			Header.Add("U (∆U;TB)\n" + "" + "[W/m²·K]");
			Header.Add("f\n" + "" + "[-]");
			Header.Add("θa\n" + "" + "[°C]");
			Width = new List<int> { 0, 1, 1, 1, 1, 1, 1, 1 };
			Report.NieuweTabel("", Header, Width);

			// Groups by AdjacentTo in a fixed order, and outside air and Scherm share the first
			// group. Each group is followed by the room's precomputed total, so a total row is
			// written even when the group has no parts. Parts with any other AdjacentTo value are
			// not listed.
			var Parts = Room.EnvelopeParts.Where(x => x.AdjacentTo == BegrenzingTypeEnum.Buiten || x.AdjacentTo == BegrenzingTypeEnum.Scherm).ToList();
			AddPartsToTable(Report, Building, Parts);
			AddPartsTotalToTabel(Report, "ΦT;ie", Room.Phi_T_ie);

			Parts = Room.EnvelopeParts.Where(x => x.AdjacentTo == BegrenzingTypeEnum.Ruimte).ToList();
			AddPartsToTable(Report, Building, Parts);
			AddPartsTotalToTabel(Report, "ΦT;ia", Room.Phi_T_ia);

			Parts = Room.EnvelopeParts.Where(x => x.AdjacentTo == BegrenzingTypeEnum.OnverwarmdeRuimte).ToList();
			AddPartsToTable(Report, Building, Parts);
			AddPartsTotalToTabel(Report, "ΦT;iae", Room.Phi_T_iae);

			Parts = Room.EnvelopeParts.Where(x => x.AdjacentTo == BegrenzingTypeEnum.AangrenzendPand).ToList();
			AddPartsToTable(Report, Building, Parts);
			AddPartsTotalToTabel(Report, "ΦT;iaBE", Room.Phi_T_iaBE);

			// Bodem and Kruipruimte share this group. In AddPartsToTable only Bodem parts get the
			// building's equivalent U value.
			Parts = Room.EnvelopeParts.Where(x => x.AdjacentTo == BegrenzingTypeEnum.Bodem || x.AdjacentTo == BegrenzingTypeEnum.Kruipruimte).ToList();
			AddPartsToTable(Report, Building, Parts);
			AddPartsTotalToTabel(Report, "ΦT;ig", Room.Phi_T_ig);

			Report.SluitTabel();
		}

		/// <summary>
		/// Puts the symbol in the name column and the total in the HT column, under the per-part
		/// H_T values. The other six cells are blank.
		/// </summary>
		private static void AddPartsTotalToTabel(RegelgevingRapport Report, string Symbol, double Value)
		{
			Report.NieuweTabelRij(new List<string>() { Symbol, " ", Value.ToString(2), " ", " ", " ", " ", " "  });
			Report.MaakCelBold(0);
			Report.MaakCelBold(2);
		}

		/// <summary>
		/// Adds one row per part in list order. An empty list adds nothing.
		/// </summary>
		private static void AddPartsToTable(RegelgevingRapport Report, ISSO51Building Building, List<ISSO51EnvelopePart> Parts)
		{
			foreach (var Part in Parts)
			{
				string Beschrijving = Part.AdjacentTo.ToShortStringNL();
				string T = string.Empty;
				string u = Part.U.ToString(2);
				// For a neighbouring room or adjacent building, the adjacency text is replaced by
				// that room's name and θa by its T_i. This happens only when the id is not
				// Guid.Empty and is a key in Building.Rooms. Otherwise θa stays empty and the
				// short adjacency text remains.
				if (Part.AdjacentTo == BegrenzingTypeEnum.Ruimte || Part.AdjacentTo == BegrenzingTypeEnum.AangrenzendPand)
				{
					if (Part.AdjacentRoomId != Guid.Empty && Building.Rooms.ContainsKey(Part.AdjacentRoomId))
					{
						Beschrijving = Building.Rooms[Part.AdjacentRoomId].Name;
						T = Building.Rooms[Part.AdjacentRoomId].T_i.ToString(1);
					}
				}
				else if (Part.AdjacentTo == BegrenzingTypeEnum.Bodem)
				{
					// Ground-contact floors and walls show the building's equivalent U value
					// instead of the part's own U. Other part types keep Part.U.
					if (Part.PartType == EnvelopePartType.Vloer)
					{
						u = Building.U_equiv_floor.ToString(2);
					}
					else if (Part.PartType == EnvelopePartType.Wand)
					{
						u = Building.U_equiv_wall.ToString(2);
					}
				}

				// Rc is left blank when it is 0 or less. A positive thermal-bridge correction is
				// appended in brackets after U, so U 0.35 with ΔU 0.10 reads "0.35 (0.10) ".
				Report.NieuweTabelRij(new List<string>
				{
					Part.Name,
					Beschrijving,
					Part.H_T.ToString(3),
					Part.A.ToString(2),
					Part.Rc > 0 ? Part.Rc.ToString(2) : "",
					u + (Part.DU_TB.HasValue && Part.DU_TB.Value > 0.0 ? $" ({Part.DU_TB.Value.ToString(2)}) " : ""),
					Part.f.ToString(3),
					T
				});
			}
		}

		/// <summary>
		/// Writes the building totals table. Transmission, heat-use, additional-demand and gain
		/// totals are summed over every room in Building.Rooms, including rooms that are not inside
		/// and get no chapter. Ventilation loss and connection power are taken directly from the
		/// building.
		/// </summary>
		private void GenerateTableOverview(RegelgevingRapport Report)
		{
			var Header = new List<string>();
			Header.Add( "post"); Header.Add(" "); Header.Add("symbool"); Header.Add("waarde"); Header.Add(" ");
			var Width = new List<int> { 0, 0, 0, 0, 0 };
			Report.NieuweTabel("Benodigd aansluitvermogen", Header, Width);

			// ΣΦT is summed from the rooms' own Phi_T. It is not computed from the five sub-totals
			// below, so the rows need not add up.
			double Phi_T = Building.Rooms.Values.Sum(x => x.Phi_T);
			double Phi_T_ie = Building.Rooms.Values.Sum(x => x.Phi_T_ie);
			double Phi_T_ia = Building.Rooms.Values.Sum(x => x.Phi_T_ia);
			double Phi_T_iae = Building.Rooms.Values.Sum(x => x.Phi_T_iae);
			double Phi_T_iaBE = Building.Rooms.Values.Sum(x => x.Phi_T_iaBE);
			double Phi_T_ig = Building.Rooms.Values.Sum(x => x.Phi_T_ig);
			double Phi_V = Building.Phi_ven;
			double Phi_hu = Building.Rooms.Values.Sum(x => x.Phi_hu);
			double Phi_add = Building.Rooms.Values.Sum(x => x.Phi_add);
			double Phi_gain = Building.Rooms.Values.Sum(x => x.Phi_gain);

			// Sub-totals are indented by two leading spaces in the description cell.
			AddTableRow(Report, "Warmteverlies door transmissie",     "ΣΦT",     Phi_T.ToString(0) + " W");
			AddTableRow(Report, "  warmteverlies naar de buitenlucht"        , "ΣΦT,ie",   Phi_T_ie.ToString(0) + " W");
			AddTableRow(Report, "  warmteverlies naar verwarmde vertrekken"        , "ΣΦT,ia",   Phi_T_ia.ToString(0) + " W");
			AddTableRow(Report, "  warmteverlies naar onverwarmde ruimten"        , "ΣΦT,iae",   Phi_T_iae.ToString(0) + " W");
			AddTableRow(Report, "  warmteverlies naar aangrenzend pand"        , "ΣΦT,iaBE",   Phi_T_iaBE.ToString(0) + " W");
			AddTableRow(Report, "  warmteverlies naar de bodem"        , "ΣΦT,ig",   Phi_T_ig.ToString(0) + " W");
			Report.LegeTabelRij();

			AddTableRow(Report, "Warmteverlies door buitenluchttoetreding",     "ΦVen",     Phi_V.ToString(0) + " W");
			Report.LegeTabelRij();
			
			AddTableRow(Report, "Toeslag voor bedrijfsbeperking",     "ΣΦhu",     Phi_hu.ToString(0) + " W");
			Report.LegeTabelRij();

			AddTableRow(Report, "Gelijktijdig optredende additionele warmtevraag",     "ΣΦadd",     Phi_add.ToString(0) + " W");
			Report.LegeTabelRij();

			AddTableRow(Report, "Gelijktijdig optredende warmtewinsten",     "ΣΦgain",     Phi_gain.ToString(0) + " W");
			Report.LegeTabelRij();

			AddTableRow(Report, "Aansluitvermogen",     "Φsource",     Building.Phi_source.ToString(0) + " W");

			Report.MaakCelBold(0);
			Report.MaakCelBold(1);
			Report.MaakCelBold(2);
			Report.MaakCelBold(3);
			Report.SluitTabel();
		}

		/// <summary>
		/// Writes the building-properties table, with the building description as the first header
		/// cell.
		/// </summary>
		private void GenerateTableBuilding(RegelgevingRapport Report)
		{
			var Header = new List<string>();
			Header.Add(Building.Description); Header.Add(" "); Header.Add(" "); Header.Add(" "); Header.Add(" ");
			var Width = new List<int> { 0, 0, 0, 0, 0 };
			Report.NieuweTabel("Gebouweigenschappen", Header, Width);

			AddTableRow(Report, "Type", "", $"{Building.BuildingType} - {Building.BuildingSubType}");
			AddTableRow(Report, "Uitvoering", "", Building.BuildingImplementationType);
			AddTableRow(Report, "Bouwjaar", "", $"{Building.ConstructionYear}");
			// Optional rows are written only when the value is positive. A renovation year or
			// equivalent U value of 0 produces no row.
			if (Building.RenovationYear > 0)
			{
				AddTableRow(Report, "Renovatiejaar", "", $"{Building.RenovationYear}");
			}
			AddTableRow(Report, "Voldoet aan bouwbesluit", "", Building.CompliesWithRegulations.ToStringNL());
			if (Building.U_equiv_floor > 0.0)
				AddTableRow(Report, "Equivalente U-waarde vloer", "Uequiv", Building.U_equiv_floor.ToString(2));
			if (Building.U_equiv_wall > 0.0)
				AddTableRow(Report, "Equivalente U-waarde wanden", "Uequiv", Building.U_equiv_wall.ToString(2));
			
			// z is looked up from the facade infiltration setting through Tables.Table_4_3_z, and
			// the setting itself is shown in brackets.
			AddTableRow(Report, "Reductiefactor gevelinfiltratie", "z", Tables.Table_4_3_z(Building.FacadeInfiltration).ToString(1) + $" ({Building.FacadeInfiltration.ToStringNL()})");
			// A characteristic air permeability of 0 or less is shown as "-" instead of a number.
			AddTableRow(Report, "Luchtdoorlatendheid", "q;v10;kar", Building.q_v10_char > 0.0 ? $"{Building.q_v10_char.ToString(3)}" : "-");
			AddTableRow(Report, "Afmetingen", "L x B x H", $"{Building.Length.ToString(1)} m x {Building.Width.ToString(1)} m x {Building.Height.ToString(1)} m");
			AddTableRow(Report, "Volume", "V", $"{Building.Volume.ToString(0)} m³");

			AddTableRow(Report, "Thermische massa", "", Building.BuildingThermalMass.ToStringNL() );
			AddTableRow(Report, "Maximale afkoeling", "", $"{Building.MaximumTemperatureDrop.ToString(1)} K");
			AddTableRow(Report, "Zekerheidsklasse buren", "", Building.CertaintyClassNeighbours);
			AddTableRow(Report, "Ontwerpbuitentemperatuur", "θe", $"{Building.T_e.ToString(1)} °C");
			AddTableRow(Report, "Ontwerpbinnentemperatuur", "θi", $"{Building.DesignSetpointTemperature.ToString(1)} °C");
			AddTableRow(Report, "Correctiefactor lagere temperaturen", "∆θv", $"{Building.Delta_Theta_v.ToString(1)} K");
			AddTableRow(Report, "Warmteverlies ventilatie", "H;v;build", $"{Building.H_v_build.ToString(1)} W/K");

			Report.LegeTabelRij();
			Report.SluitTabel();
		}

		/// <summary>
		/// Builds a three-cell row of description, symbol and value and passes 0, 1 and the
		/// alignment flag on to NieuweTabelRij. No caller here sets RightAligned.
		/// </summary>
		private static void AddTableRow(RegelgevingRapport Report, string Description, string Symbol, string Value, bool RightAligned = false)
		{
			var Row = new List<string>();
			Row.Add(Description); Row.Add( Symbol); Row.Add(Value);
			Report.NieuweTabelRij(Row, 0, 1, RightAligned);
		}
	}
}
