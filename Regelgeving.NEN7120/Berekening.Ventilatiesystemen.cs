using System;
using System.Collections.Generic;
using System.Linq;
using CYMELIA;
using DBBCommon;
using LorsaLin;
using Regelgeving;
using Regelgeving.CommonData;
using Regelgeving.Common;
using Regelgeving.EzieData;
using Regelgeving.ISSO51;
using Regelgeving.Rapportage;
using Regelgeving.Rekenmotor.ISSO51;
using Regelgeving.NEN8088;
using Regelgeving.NEN7120Data;
using Regelgeving.NEN1068;

namespace Regelgeving.NEN7120
{
	public partial class Berekening
	{
		#region Ventilatiesystemen, -regelsystemen, -technieken en ventilator vermogen
		/// <summary>
		/// Returns Geen only for an empty id. Any other id always yields a system type, falling
		/// back to a combined system when nothing else matches.
		/// </summary>
		private VentilatiesysteemEnum BepaalSysteemVentilatie(Guid SysteemId)
		{
			VentilatiesysteemEnum Systeem = VentilatiesysteemEnum.Geen;
			if (SysteemId != Guid.Empty)
			{
				string sSoort = "";
				string sBSB = "";
				string sVentilatiesysteem = "";
				string sRelatieDecentraal = "";
				string sDeelObjectType = "";

				mGebouwmodel.GeefBouwdeelDeelObjecten(SysteemId, out sSoort, out sBSB, out sVentilatiesysteem, out sRelatieDecentraal, out sDeelObjectType);

				// The stored system label takes priority. The linked parts are only inspected when
				// the label matches none of the five known texts, compared case-insensitively.
				if (sVentilatiesysteem.ToLower() == "nat. toevoer, nat. afvoer")
				{
					Systeem = VentilatiesysteemEnum.NatuurlijkeToevoerNatuurlijkeAfvoer;
				}
				else if (sVentilatiesysteem.ToLower() == "nat. toevoer, mech. afvoer")
				{
					Systeem = VentilatiesysteemEnum.NatuurlijkeToevoerMechanischeAfvoer;
				}
				else if (sVentilatiesysteem.ToLower() == "mech. toevoer, nat. afvoer")
				{
					Systeem = VentilatiesysteemEnum.MechanischeToevoerNatuurlijkeAfvoer;
				}
				else if (sVentilatiesysteem.ToLower() == "mech. toevoer, mech. afvoer")
				{
					Systeem = VentilatiesysteemEnum.MechanischeToevoerMechanischeAfvoer;
				}
				else if (sVentilatiesysteem.ToLower() == "gecombineerd systeem")
				{
					Systeem = VentilatiesysteemEnum.GecombineerdSysteem;
				}
				else
				{
					bool bNatToe = HeeftOnderdeel(SysteemId, cRelatieVentilatieNatToe);
					bool bMechToe = HeeftOnderdeel(SysteemId, cRelatieVentilatieMechToeDec) || HeeftOnderdeel(SysteemId, cRelatieVentilatieMechToeCent);
					bool bNatAf = HeeftOnderdeel(SysteemId, cRelatieVentilatieNatAf);
					bool bMechAf = HeeftOnderdeel(SysteemId, cRelatieVentilatieMechAfDec) || HeeftOnderdeel(SysteemId, cRelatieVentilatieMechAfCent);
					bool bMechWTWCentraal = HeeftOnderdeel(SysteemId, cRelatieWTWCentraal);
					bool bMechWTWDecentraal = HeeftOnderdeel(SysteemId, cRelatieWTWDecentraal);

					// The order of these checks decides the outcome when several part kinds are
					// present. For example, a system with natural supply plus both natural and
					// mechanical exhaust is classified as natural supply with natural exhaust.
					if (bNatToe && bNatAf)
					{
						Systeem = VentilatiesysteemEnum.NatuurlijkeToevoerNatuurlijkeAfvoer;
					}
					else if (bNatToe && bMechAf)
					{
						Systeem = VentilatiesysteemEnum.NatuurlijkeToevoerMechanischeAfvoer;
					}
					else if (bMechToe && bNatAf)
					{
						Systeem = VentilatiesysteemEnum.MechanischeToevoerNatuurlijkeAfvoer;
					}
					else if (bMechToe && bMechAf && bMechWTWDecentraal)
					{
						Systeem = VentilatiesysteemEnum.GecombineerdSysteem;
					}
					else if (bMechToe && bMechAf || bMechWTWCentraal)
					{
						Systeem = VentilatiesysteemEnum.MechanischeToevoerMechanischeAfvoer;
					}
					else
					{
						Systeem = VentilatiesysteemEnum.GecombineerdSysteem;
					}
				}
			}

			return Systeem;
		}
		
		/// <summary>
		/// Fills SysteemResult for the report when it is not null. The return value reports whether
		/// a system type was found, whether or not SysteemResult is given.
		/// </summary>
		private bool BepaalSysteemVentilatie(Guid SysteemId, bool Utiliteit, EPGResultaatVentilatieSysteem SysteemResult)
		{
			// An empty id returns before SysteemResult is touched, so the result object stays
			// unfilled.
			if (SysteemId == Guid.Empty) return (false);
			
			VentilatiesysteemEnum Systeem;
			VentilatieregelsysteemEnum RegelingToevoer;
			VentilatieregelsysteemEnum RegelingAfvoer;
			double Bypassaandeel = 0;
			double WTWRendement = 0;
			double Drukverschil = 0;
			bool IsCentraal = true;
			bool Zonering = false;
			BepaalSysteemVentilatie(SysteemId, out Systeem, out RegelingToevoer, out RegelingAfvoer, out Drukverschil, out Zonering);
			DhBasisGuidLijst WTWIds = new DhBasisGuidLijst();
			// Heat recovery is only looked up for the two system types that have mechanical supply
			// and exhaust. For the others, WTWIds stays empty and no heat-recovery units are
			// reported.
			if ((Systeem == VentilatiesysteemEnum.MechanischeToevoerMechanischeAfvoer) || (Systeem == VentilatiesysteemEnum.GecombineerdSysteem))
			{
				WTWIds = BepaalEigenschappenWTW(SysteemId, out Bypassaandeel, out WTWRendement, out IsCentraal);
			}

			if (SysteemResult != null)
			{
				bool Gelijkwaardigheid = false;
				bool f_reg_forfaitair;
				string Sturing = string.Empty;
				string Uitvoering = string.Empty;
				double f_reg = 0;
				double f_reg_waarde = 0;

				f_reg_waarde = Bepaal_f_reg(SysteemId, Utiliteit, out f_reg_forfaitair);

				RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, SysteemId, "bediening", out Sturing);
				RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, SysteemId, "uitvoering", out Uitvoering);
				RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, SysteemId, "gelijkwaardigheidsverklaring", out Gelijkwaardigheid);
				RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, SysteemId, "f_reg", out f_reg);

				// Certificates are only collected when the equivalence declaration is set on the
				// system.
				if (Gelijkwaardigheid)
				{
					VerzamelCertificaten(SysteemId);
				}

				SysteemResult.SysteemId = SysteemId;
				SysteemResult.Index = mSystemen.IndexOf(SysteemId);
				// Naam ophalen uit tabel Instanties. Deze naam is de displayname en afwijkend van de instantienaam
				SysteemResult.Naam = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, SysteemId);
				SysteemResult.Type = Systeem;
				SysteemResult.Toevoer = RegelingToevoer;
				SysteemResult.Afvoer = RegelingAfvoer;
				SysteemResult.Sturing = Sturing;
				SysteemResult.Uitvoering = Uitvoering;
				SysteemResult.Drukverschil = Drukverschil;
				SysteemResult.Zonering = Zonering;
				SysteemResult.Gelijkwaardigheid = Gelijkwaardigheid;
				SysteemResult.f_reg = f_reg_waarde;
				SysteemResult.f_reg_forfaitair = f_reg_forfaitair;

				Guid buizenstelselId = Guid.Empty;
				DhBasisGuidLijst warmteopwekkers;
				if (RegelgevingDataExtractor.BepaalSysteemIdsVentilatie(Gebouwmodel, SysteemId, out buizenstelselId, out warmteopwekkers))
				{
					if (buizenstelselId != Guid.Empty)
					{
						string distributieType = string.Empty;
						string distributieLuchtdichtheidsklasse = string.Empty;
						RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, buizenstelselId, "type", out distributieType);
						RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, buizenstelselId, "luchtdichtheidsklasse", out distributieLuchtdichtheidsklasse);
						LuchtdichtheidsklasseEnum distributieLuchtdichtheidsklasseB = LuchtdichtheidsklasseEnum.EisMaximaal;
						// A natural-supply, natural-exhaust system always reports EisMaximaal,
						// whatever air-tightness class is stored on the duct system.
						if (Systeem != VentilatiesysteemEnum.NatuurlijkeToevoerNatuurlijkeAfvoer)
						{
							distributieLuchtdichtheidsklasseB = VanStringNaarLuchtdichtheidsklasse(distributieLuchtdichtheidsklasse);
						}

						EPGResultaatVentilatieDistributie systeemDistributie = new EPGResultaatVentilatieDistributie();
						systeemDistributie.Naam = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, buizenstelselId);
						systeemDistributie.Type = distributieType;
						systeemDistributie.Luchtdichtheidsklasse = distributieLuchtdichtheidsklasseB;

						SysteemResult.Distributiesystemen.Add(systeemDistributie);
					}

					// Each linked heat generator is reported as a flue channel. It is always
					// reported as fully sealed, together with its appliance type and fuel.
					for (int lx = 0; lx < warmteopwekkers.Count; lx += 1)
					{
						string luchtkanaalType = string.Empty;
						RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, warmteopwekkers[lx], "rookgaskanaal", out luchtkanaalType);
						BrandstofEnum Brandstof = BrandstofEnum.Niet;
						VerbrandingstoestelEnum Verbrandingstoestel = BepaalVerbrandingstoestel(Gebouwmodel, warmteopwekkers[lx], out Brandstof);

						EPGResultaatVentilatieDistributie systeemDistributie = new EPGResultaatVentilatieDistributie();
						systeemDistributie.Naam = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, warmteopwekkers[lx]);
						systeemDistributie.Type = luchtkanaalType;
						systeemDistributie.Luchtdichtheidsklasse = LuchtdichtheidsklasseEnum.Vollediggedicht;
						systeemDistributie.Verbrandingstoestel = Verbrandingstoestel;
						systeemDistributie.Brandstof = Brandstof;

						SysteemResult.Distributiesystemen.Add(systeemDistributie);
					}
				}
				
				for (int i = 0; i < WTWIds.Count; i += 1)
				{
					string WTWNaam = "";
					string WTWType = "";
					string DissipatieType = "";
					string DissipatieToegepast = "";
					string Diversen = "";
					Gebouwmodel.GeefOnderdeelDeelObjecten(WTWIds[i], out WTWNaam, out WTWType, out DissipatieType, out DissipatieToegepast, out Diversen);
					
					EPGResultaatVentilatieWTW WTW = new EPGResultaatVentilatieWTW();
					WTW.Naam = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, WTWIds[i]);
					WTW.Type = DissipatieType;
					// A non-empty miscellaneous text is appended to the dissipation type. For
					// example, "X" plus "Y" gives "X, Y".
					if (!string.IsNullOrWhiteSpace(Diversen))
					{
						WTW.Type += ", " + Diversen;
					}
					// Every unit gets the same bypass share, efficiency and dissipation flag, all
					// taken from the first unit found.
					WTW.Bypassaandeel = Bypassaandeel;
					WTW.Rendement = WTWRendement;
					WTW.DissipatieInbegrepen = IsCentraal;
					
					SysteemResult.WTWUnits.Add(WTW);
				}
				
				List<double> ventSystemen = new List<double>();
				List<EPGResultaatVentilatieVoorziening> ventilatieVoorzieningen = new List<EPGResultaatVentilatieVoorziening>();
				List<double> ventRoosters = new List<double>();
				// The list is passed in, so any entries added by this call come before the vent
				// grilles added below.
				BepaalVentilatorVermogens(SysteemId, Guid.Empty, out ventSystemen, out ventRoosters, ventilatieVoorzieningen, null);

				DhBasisGuidLijst ventilatieroosters = BepaalVentilatieroosterIds(SysteemId);
				for (int i = 0; i < ventilatieroosters.Count; i += 1)
				{
					// toevoer/afvoer ventilatieroosters tellen mee met het aantal roosters en verdeling over ruimtes is bekend
					EPGResultaatVentilatieVoorziening vent = new EPGResultaatVentilatieVoorziening();
					vent.Naam = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, ventilatieroosters[i]);
					vent.IsVentilator = false;
					RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, ventilatieroosters[i], "besturing", out vent.Regeling);

					ventilatieVoorzieningen.Add(vent);
				}
				
				SysteemResult.Voorzieningen.AddRange(ventilatieVoorzieningen);
			}
			
			// Onbekend is never assigned by the overload that sets these values. The result
			// therefore depends only on whether a system type was found.
			return (Systeem != VentilatiesysteemEnum.Geen) && (RegelingToevoer != VentilatieregelsysteemEnum.Onbekend) && (RegelingAfvoer != VentilatieregelsysteemEnum.Onbekend);
		}
		
		/// <summary>
		/// Returns the heat-recovery units of the system. When both a decentral and a central
		/// relation exist, the central one wins because it is read last. If the first unit has
		/// sub-units under the heat-recovery relation, those sub-units are returned instead of the
		/// unit itself.
		/// </summary>
		private DhBasisGuidLijst BepaalEigenschappenWTW(Guid SysteemId, out double Bypassaandeel, out double WTWRendement, out bool DissipatieInbegrepen)
		{
			Bypassaandeel = 0;
			WTWRendement = 0;
			DissipatieInbegrepen = true;
			DhBasisGuidLijst WTWIds = new DhBasisGuidLijst();
			DhBasisGuidLijst WTWIdsCentraal = new DhBasisGuidLijst();
			DhBasisGuidLijst WTWIdsDecentraal = new DhBasisGuidLijst();
			
			if (SysteemId != Guid.Empty)
			{
				if (HeeftRelatie(SysteemId, cRelatieWTWDecentraal))
				{
					WTWIdsDecentraal = this.mGebouwmodel.GeefBouwdeelOnderdelen(SysteemId, cRelatieWTWDecentraal);
					if (WTWIdsDecentraal.Count > 0)
					{
						if (HeeftRelatie(WTWIdsDecentraal[0], cRelatieWTW))
						{
							WTWIds = mGebouwmodel.GeefOnderdeelSubOnderdelen(WTWIdsDecentraal[0], cRelatieWTW);
						}
						else
						{
							WTWIds = WTWIdsDecentraal;
						}
					}
				}
				if (HeeftRelatie(SysteemId, cRelatieWTWCentraal))
				{
					WTWIdsCentraal = this.mGebouwmodel.GeefBouwdeelOnderdelen(SysteemId, cRelatieWTWCentraal);
					if (WTWIdsCentraal.Count > 0)
					{
						if (HeeftRelatie(WTWIdsCentraal[0], cRelatieWTW))
						{
							WTWIds = mGebouwmodel.GeefOnderdeelSubOnderdelen(WTWIdsCentraal[0], cRelatieWTW);
						}
						else
						{
							WTWIds = WTWIdsCentraal;
						}
					}
				}
			}

			if (WTWIds.Count > 0)
			{
				WTWRendement = 0.8;
				RegelgevingDataExtractor.GeefRendement(Gebouwmodel, WTWIds[0], "rendement", out WTWRendement);
				if (!mBestaandeBouw)
				{
					RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, WTWIds[0], "rendement incl. dissipatie", out DissipatieInbegrepen);
				}
			}

			// The bypass share also prefers the central unit. Existing buildings always get a
			// bypass share of 1.
			if (WTWIdsCentraal.Count > 0)
			{
				if (mBestaandeBouw)
				{
					Bypassaandeel = 1;
				}
				else
				{
					RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, WTWIdsCentraal[0], "bypassaandeel", out Bypassaandeel);
				}
			}
			else if (WTWIdsDecentraal.Count > 0)
			{
				if (mBestaandeBouw)
				{
					Bypassaandeel = 1;
				}
				else
				{
					// Only for a decentral unit does a missing bypass share fall back to 1.
					if (!RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, WTWIdsDecentraal[0], "bypassaandeel", out Bypassaandeel))
					{ 
						Bypassaandeel = 1; 
					} 
				}
			}

			return WTWIds;
		}
		
		/// <summary>
		/// Derives the supply and exhaust control, the pressure difference and zoning from the
		/// "bediening" text. A text that matches no branch leaves both controls at Geen, the
		/// pressure difference at 0 and zoning off.
		/// </summary>
		private bool BepaalSysteemVentilatie(Guid SysteemId, out VentilatiesysteemEnum Systeem, out VentilatieregelsysteemEnum RegelingToevoer, out VentilatieregelsysteemEnum RegelingAfvoer, out double Drukverschil, out bool Zonering)
		{
			Systeem = BepaalSysteemVentilatie(SysteemId);
			RegelingToevoer = VentilatieregelsysteemEnum.Geen;
			RegelingAfvoer = VentilatieregelsysteemEnum.Geen;
			Drukverschil = 0;
			Zonering = false;

			if (SysteemId == Guid.Empty) return (false);

			string Bediening;
			RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, SysteemId, "bediening", out Bediening);

			// Plain manual operation counts as no control, the same as "geen".
			if (Bediening.ToLower() == "geen" || Bediening.ToLower() == "handmatig")
			{
				RegelingToevoer = VentilatieregelsysteemEnum.Geen;
				RegelingAfvoer = VentilatieregelsysteemEnum.Geen;
			}
			else if (Bediening.ToLower().Contains("winddruksturing toevoer"))
			{
				RegelingToevoer = VentilatieregelsysteemEnum.Winddrukgestuurd;
				RegelingAfvoer = VentilatieregelsysteemEnum.Geen;
				// "<= 10" must be tested before "<= 1", because a text containing "<= 10" also
				// contains "<= 1". These comparisons use the original text, not the lower-cased
				// one.
				if (Bediening.Contains("<= 10") || Bediening.Contains("=< 10"))
				{
					Drukverschil = 10;
				}
				else if (Bediening.Contains("<= 5") || Bediening.Contains("=< 5"))
				{
					Drukverschil = 5;
				}
				else if (Bediening.Contains("<= 1") || Bediening.Contains("=< 1"))
				{
					Drukverschil = 1;
				}
			}
			else if (Bediening.ToLower() == "co2-sturing" || Bediening.ToLower() == "c02-sturing")
			{
				// CO2 control is placed on the side that depends on the system type. Fully
				// mechanical systems put it on the exhaust, combined systems on both sides, and
				// all others on the supply only.
				if (Systeem == VentilatiesysteemEnum.MechanischeToevoerMechanischeAfvoer)
				{
					// NAT 2012
					RegelingToevoer = VentilatieregelsysteemEnum.Geen;
					RegelingAfvoer = VentilatieregelsysteemEnum.VentilatieGedragGebruik;
				}
				else if (Systeem == VentilatiesysteemEnum.GecombineerdSysteem)
				{
					// NAT 2012
					RegelingToevoer = VentilatieregelsysteemEnum.VentilatieGedragGebruik;
					RegelingAfvoer = VentilatieregelsysteemEnum.VentilatieGedragGebruik;
				}
				else
				{
					RegelingToevoer = VentilatieregelsysteemEnum.VentilatieGedragGebruik;
					RegelingAfvoer = VentilatieregelsysteemEnum.Geen;
				}
			}
			else if (Bediening.ToLower() == "tijdsturing toe- en afvoer")
			{
				RegelingToevoer = VentilatieregelsysteemEnum.Tijdgestuurd;
				RegelingAfvoer = VentilatieregelsysteemEnum.Tijdgestuurd;
			}
			else if (Bediening.ToLower() == "tijdsturing")
			{
				// For single-sided mechanical systems, time control only applies to the mechanical
				// side.
				if (Systeem == VentilatiesysteemEnum.MechanischeToevoerNatuurlijkeAfvoer)
				{
					RegelingToevoer = VentilatieregelsysteemEnum.Tijdgestuurd;
					RegelingAfvoer = VentilatieregelsysteemEnum.Geen;
				}
				else if (Systeem == VentilatiesysteemEnum.NatuurlijkeToevoerMechanischeAfvoer)
				{
					RegelingToevoer = VentilatieregelsysteemEnum.Geen;
					RegelingAfvoer = VentilatieregelsysteemEnum.Tijdgestuurd;
				}
				else
				{
					RegelingToevoer = VentilatieregelsysteemEnum.Tijdgestuurd;
					RegelingAfvoer = VentilatieregelsysteemEnum.Tijdgestuurd;
				}
			}
			else if (Bediening.ToLower() == "winddruk(toevoer)sturing met tijdsturing afvoer")
			{
				RegelingToevoer = VentilatieregelsysteemEnum.Winddrukgestuurd;
				RegelingAfvoer = VentilatieregelsysteemEnum.Tijdgestuurd;
			}
			else if (Bediening.ToLower() == "winddruk(toevoer)sturing met co2-sturing afvoer per vr")
			{
				// NAT2012, per verblijfsruimte
				RegelingToevoer = VentilatieregelsysteemEnum.Winddrukgestuurd;
				RegelingAfvoer = VentilatieregelsysteemEnum.VentilatieGedragAanwezigheid;
			}
			else if (Bediening.ToLower() == "winddruk(toevoer)sturing met co2-sturing afvoer")
			{
				RegelingToevoer = VentilatieregelsysteemEnum.Winddrukgestuurd;
				RegelingAfvoer = VentilatieregelsysteemEnum.VentilatieGedragGebruik;
			}
			else if (Bediening.ToLower() == "tijdsturing (2 of meer zones)")
			{
				RegelingToevoer = VentilatieregelsysteemEnum.Tijdgestuurd;
				RegelingAfvoer = VentilatieregelsysteemEnum.Tijdgestuurd;
				Zonering = true;
			}
			else if (Bediening.ToLower() == "co2-sturing (2 of meer zones)" || Bediening.ToLower() == "c02-sturing (2 of meer zones)")
			{
				// NAT 2012
				RegelingToevoer = VentilatieregelsysteemEnum.VentilatieGedragGebruik;
				RegelingAfvoer = VentilatieregelsysteemEnum.VentilatieGedragGebruik;
				Zonering = true;
			}

			return (Systeem != VentilatiesysteemEnum.Geen) && (RegelingToevoer != VentilatieregelsysteemEnum.Onbekend) && (RegelingAfvoer != VentilatieregelsysteemEnum.Onbekend);
		}
		
		/// <summary>
		/// Returns the first ventilation system found, walking climate zones, installation rooms
		/// and installation constructions in model order. Returns Guid.Empty when none is found.
		/// </summary>
		private Guid GeefVentilatiesysteem(Guid RekenzoneId)
		{
			Guid SysteemId = Guid.Empty;

			DhBasisGuidLijst subrze = this.mGebouwmodel.GeefSubRuimtegroepRuimtegroepen(RekenzoneId);
			for (int i = 0; i < subrze.Count; i++)
			{
				if (RegelgevingDataExtractor.IsKlimatiseringszone(Gebouwmodel, subrze[i]))
				{
					DhBasisGuidLijst verblijfsruimtes = this.mGebouwmodel.GeefRuimtegroepRuimtes(subrze[i]);
					for (int j = 0; j < verblijfsruimtes.Count; j++)
					{
						if (GebouwModelDataExtractor.IsInstallatieRuimte(Gebouwmodel, verblijfsruimtes[j]))
						{
							DhBasisGuidLijst constructies = this.mGebouwmodel.GeefRuimteConstructies(verblijfsruimtes[j]);
							for (int k = 0; k < constructies.Count; k++)
							{
								if (GebouwModelDataExtractor.IsInstallatieConstructie(Gebouwmodel, constructies[k]))
								{
									DhBasisGuidLijst bouwdelen = GebouwModelDataExtractor.GeefRuimteConstructieGatKnooplijnBouwdelen(mGebouwmodel, constructies[k], false);
									for (int l = 0; l < bouwdelen.Count; l++)
									{
										if (RegelgevingDataExtractor.IsVentilatiesysteem(Gebouwmodel, bouwdelen[l]))
										{
											return bouwdelen[l];
										}
									}
								}
							}
						}
					}
				}
			}

			return SysteemId;
		}
		
		/// <summary>
		/// Passing Guid.Empty makes the overload derive the climate zone from the heating system's
		/// own construction.
		/// </summary>
		private Guid GeefKoelsysteemBijVerwarming(Guid VerwarmingsysteemId)
		{
			return this.GeefKoelsysteemBijVerwarming(VerwarmingsysteemId, Guid.Empty);
		}
		
		private Guid GeefVerwarmingsysteemBijKoeling(Guid KoelsysteemId)
		{
			return this.GeefVerwarmingsysteemBijKoeling(KoelsysteemId, Guid.Empty);
		}
		
		private Guid GeefKoelsysteemBijVerwarming(Guid VerwarmingsysteemId, Guid RekenzoneId)
		{
			Guid KoelsysteemId = Guid.Empty;
			DhBasisGuidLijst instantieIds = new DhBasisGuidLijst();
			// Without a calculation zone, the climate zone is derived from the system itself. With
			// a calculation zone, it must contain exactly one climate zone, otherwise no cooling
			// system is found.
			if (RekenzoneId == Guid.Empty)
			{
				Guid KlimatiseringszoneId = GeefKlimatiseringszone(VerwarmingsysteemId);
				if (KlimatiseringszoneId != Guid.Empty)
				{
					instantieIds = RegelgevingDataExtractor.GeefSystemen(Gebouwmodel, KlimatiseringszoneId);
				}
			}
			else
			{
				DhBasisGuidLijst Klimatiseringszoneids = mGebouwmodel.GeefSubRuimtegroepRuimtegroepen(RekenzoneId);
				if (Klimatiseringszoneids.Count == 1)
				{
					instantieIds = RegelgevingDataExtractor.GeefSystemen(Gebouwmodel, Klimatiseringszoneids[0]);
				}
			}
			// The first cooling system in the zone's system list is returned. Guid.Empty is
			// returned when there is none.
			for (int i = 0; i < instantieIds.Count; i++)
			{
				ModelOpbouw modelopbouw = new ModelOpbouw(mGebouwmodel);

				if (modelopbouw.IsKoelsysteem(instantieIds[i]))
				{
					return instantieIds[i];
				}
			}
			return KoelsysteemId;
		}

		private Guid GeefVerwarmingsysteemBijKoeling(Guid KoelsysteemId, Guid RekenzoneId)
		{
			Guid VerwarmingsysteemId = Guid.Empty;
			DhBasisGuidLijst instantieIds = new DhBasisGuidLijst();
			if (RekenzoneId == Guid.Empty)
			{
				Guid KlimatiseringszoneId = GeefKlimatiseringszone(KoelsysteemId);
				if (KlimatiseringszoneId != Guid.Empty)
				{
					instantieIds = RegelgevingDataExtractor.GeefSystemen(Gebouwmodel, KlimatiseringszoneId);
				}
			}
			else
			{
				// This needs exactly one climate zone, just as the cooling lookup does. With more
				// than one, Guid.Empty is returned.
				DhBasisGuidLijst Klimatiseringszoneids = mGebouwmodel.GeefSubRuimtegroepRuimtegroepen(RekenzoneId);
				if (Klimatiseringszoneids.Count == 1)
				{
					instantieIds = RegelgevingDataExtractor.GeefSystemen(Gebouwmodel, Klimatiseringszoneids[0]);
				}
			}

			for (int i = 0; i < instantieIds.Count; i++)
			{
				ModelOpbouw modelopbouw = new ModelOpbouw(mGebouwmodel);

				if (modelopbouw.IsVerwarmingssysteem(instantieIds[i]))
				{
					return instantieIds[i];
				}
			}
			return VerwarmingsysteemId;
		}
		
		/// <summary>
		/// Each step must give exactly one result: one construction, one room, one room group, and
		/// that group must be a climate zone. Anything else gives Guid.Empty.
		/// </summary>
		private Guid GeefKlimatiseringszone(Guid SysteemId)
		{
			Guid KlimatiseringszoneId = Guid.Empty;

			DhBasisGuidLijst bdsids = this.mGebouwmodel.GeefBouwdeelConstructies(SysteemId);
			if (bdsids.Count == 1)
			{
				DhBasisGuidLijst ruimtes = this.mGebouwmodel.GeefConstructieRuimtes(bdsids[0]);
				if (ruimtes.Count == 1)
				{
					DhBasisGuidLijst klimatiseringszones = this.mGebouwmodel.GeefRuimteRuimtegroepen(ruimtes[0]);
					if (klimatiseringszones.Count == 1)
					{
						if (RegelgevingDataExtractor.IsKlimatiseringszone(Gebouwmodel, klimatiseringszones[0]))
						{
							KlimatiseringszoneId = klimatiseringszones[0];
						}
					}
				}
			}

			return KlimatiseringszoneId;
		}
		
		/// <summary>
		/// Collects generators of heating and tap-water systems in every climate zone of the
		/// calculation zone. The list is not deduplicated, so a generator shared by several systems
		/// can appear more than once.
		/// </summary>
		private DhBasisGuidLijst GeefOpwekkers(Guid RekenzoneId)
		{
			DhBasisGuidLijst opwekkerIds = new DhBasisGuidLijst();

			DhBasisGuidLijst subrze = this.mGebouwmodel.GeefSubRuimtegroepRuimtegroepen(RekenzoneId);
			for (int i = 0; i < subrze.Count; i++)
			{
				if (RegelgevingDataExtractor.IsKlimatiseringszone(Gebouwmodel, subrze[i]))
				{
					DhBasisGuidLijst verblijfsruimtes = this.mGebouwmodel.GeefRuimtegroepRuimtes(subrze[i]);
					for (int j = 0; j < verblijfsruimtes.Count; j++)
					{
						if (GebouwModelDataExtractor.IsInstallatieRuimte(Gebouwmodel, verblijfsruimtes[j]))
						{
							DhBasisGuidLijst constructies = this.mGebouwmodel.GeefRuimteConstructies(verblijfsruimtes[j]);
							for (int k = 0; k < constructies.Count; k++)
							{
								if (GebouwModelDataExtractor.IsInstallatieConstructie(Gebouwmodel, constructies[k]))
								{
									DhBasisGuidLijst bouwdelen = GebouwModelDataExtractor.GeefRuimteConstructieGatKnooplijnBouwdelen(mGebouwmodel, constructies[k], false);
									for (int l = 0; l < bouwdelen.Count; l++)
									{
										if (RegelgevingDataExtractor.IsVerwarmingssysteem(Gebouwmodel, bouwdelen[l]) || RegelgevingDataExtractor.IsTapwatersysteem(Gebouwmodel, bouwdelen[l]))
										{
											// Hybrid systems use the heating-generator lookup for
											// both flag values, while other systems use the
											// general generator lookup. Empty results are skipped
											// in both cases.
											if (IsHybrideSysteem(bouwdelen[l]))
											{
												Guid verwarmingsopwekker = GeefOpwekkerVerwarming(bouwdelen[l], true);
												if (verwarmingsopwekker != Guid.Empty)
												{
													opwekkerIds.Add(verwarmingsopwekker);
												}
												verwarmingsopwekker = GeefOpwekkerVerwarming(bouwdelen[l], false);
												if (verwarmingsopwekker != Guid.Empty)
												{
													opwekkerIds.Add(verwarmingsopwekker);
												}
											}
											else
											{
												Guid opwekker = GeefOpwekker(bouwdelen[l], true);
												if (opwekker != Guid.Empty)
												{
													opwekkerIds.Add(opwekker);
												}
												opwekker = GeefOpwekker(bouwdelen[l], false);
												if (opwekker != Guid.Empty)
												{
													opwekkerIds.Add(opwekker);
												}
											}
										}
									}
								}
							}
						}
					}
				}
			}

			return opwekkerIds;
		}
		
		#endregion
		
		#region Algemene functies
		
		/// <summary>
		/// The relation name is checked first, before any sub-instances are queried. A null or
		/// empty result counts as no relation.
		/// </summary>
		private bool HeeftRelatie(Guid InstantieId, string RelatieNaam)
		{
			List<string> instantieRelaties = this.mGebouwmodel.GeefInstantieRelatieNamen(InstantieId);
			if (instantieRelaties.Contains(RelatieNaam))
			{
				DhBasisGuidLijst instantieIds = Gebouwmodel.GeefInstantieSubInstanties(InstantieId, DorviNo.DhDbKlasseEnum.Object, RelatieNaam);
				if (instantieIds != null)
				{
					return instantieIds.Count > 0;
				}
			}
			return false;
		}

		/// <summary>
		/// True only when every requested relation exists and has at least one sub-instance. With
		/// an empty Relaties list, the result is true only if the instance has any relation at all.
		/// </summary>
		private bool HeeftRelaties(Guid InstantieId, List<string> Relaties)
		{
			List<string> instantieRelaties = this.mGebouwmodel.GeefInstantieRelatieNamen(InstantieId);
			bool RelatiesExist = instantieRelaties.Count > 0;
			foreach (string RelatieNaam in Relaties)
			{
				bool relatieExist = instantieRelaties.Contains(RelatieNaam);

				if (relatieExist)
				{
					DhBasisGuidLijst instantieIds = Gebouwmodel.GeefInstantieSubInstanties(InstantieId, DorviNo.DhDbKlasseEnum.Object, RelatieNaam);
					if (instantieIds == null || instantieIds.Count <= 0)
					{
						RelatiesExist = false;
					}
				}

				RelatiesExist = RelatiesExist && relatieExist;
			}
			return RelatiesExist;
		}

		/// <summary>
		/// True when the relation exists and yields at least one part. Parts are only requested
		/// after the relation check succeeds.
		/// </summary>
		private bool HeeftOnderdeel(Guid BouwdeelId, string RelatieNaam)
		{
			DhBasisGuidLijst OnderdeelIds = new DhBasisGuidLijst();
			if (this.HeeftRelatie(BouwdeelId, RelatieNaam))
			{
				OnderdeelIds = this.mGebouwmodel.GeefBouwdeelOnderdelen(BouwdeelId, RelatieNaam);
			}
			return (OnderdeelIds.Count > 0);
		}

		private bool HeeftPompregeling(Guid OnderdeelId)
		{
			bool pompregeling = false;
			RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OnderdeelId, "regeling pomp", out pompregeling);
			return pompregeling;
		}

		#endregion
	}
}
