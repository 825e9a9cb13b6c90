/*
 * Pulls the parts of a CAD template geometry that a layout needs: room markers, walls and floors
 * with their window frames, and stair markers. The parts are collected into lists, and a layout
 * grid is built from them. AnalyseerSjabloonDhgVoorAanmakenIndelingStramien runs the room, shell
 * and stair scans in that order on the same geometry, then measures its bounding box. Wall and
 * floor placements and window frames are flagged with a "Verwijderen" text value rather than
 * removed, so the stored Model3D indexes stay valid. AnalyseerDhgVoorTrapBestaand, by contrast,
 * removes matched stairs from Model3D itself.
 */
using LorsaLin;
using DhDocument;
using DhGeometrie;
using DhGeometrieBewerkingen;
using FenteNia;
using GalreLin;
using Stramien.Gevel;
using Stramien.Ruimte;
using System;
using System.Collections.Generic;

namespace Stramien.Indeling
{
	public class DhIndelingDeelSjabloonBestaand
	{
		public DhIndelingDeelSjabloonBestaand()
		{
		}

		#region Analyseer Sjabloon CAD bestand
		/// <summary>
		/// WandenEnVloeren must already be a list, because the shell scan adds to it. The bounding
		/// box is taken after the scans. Flagged walls and floors are still in Model3D at that
		/// point, so they count toward the template's measured size. That size goes to Maak next to
		/// the requested LengteX/Y/Z.
		/// </summary>
		public DhIndelingSjabloonStramien AnalyseerSjabloonDhgVoorAanmakenIndelingStramien(string Naam, double LengteX, double LengteY, double LengteZ,
			ref DhGeGeometrie SjabloonGeo, ref List<DhIndelingsDeelConstructie> WandenEnVloeren, ref List<DhIndelingsDeelRuimteGroep> RuimteGroepen,
			ref List<DhIndelingsDeelInrichting> InrichtingLijst)
		{
			if (InrichtingLijst == null)
			{
				InrichtingLijst = new List<DhIndelingsDeelInrichting>();
			}

			RuimteGroepen = this.AnalyseerDhgVoorRuimteGroepen(Naam, ref SjabloonGeo);
			this.AnalyseerDhgVoorSchillenEnKozijnen(ref SjabloonGeo, ref WandenEnVloeren);
			InrichtingLijst = this.AnalyseerDhgVoorTrap(ref SjabloonGeo);

			var bb = SjabloonGeo.GeefBoundingBox(false, false, false, new DhGeSchaalSet(true));
			var StramienLengteX = bb.Lengte;
			var StramienLengteY = bb.Diepte;
			var StramienLengteZ = bb.Hoogte;

			var IndelingStramien = new DhIndelingSjabloonStramien();
			IndelingStramien.Maak(LengteX, LengteY, LengteZ, RuimteGroepen, WandenEnVloeren,
				StramienLengteX, StramienLengteY, StramienLengteZ, ref SjabloonGeo);

			return IndelingStramien;
		}

		/// <summary>
		/// Walks Model3D backwards so each Remove only shifts entries that have already been
		/// visited. Every placement whose text contains "trap" is removed, but each match
		/// overwrites s_trap. The result is therefore the match with the lowest index, or null when
		/// there is none.
		/// </summary>
		public DhIndelingsDeelInrichting AnalyseerDhgVoorTrapBestaand(ref DhGeGeometrie GeoIn)
		{
			var s_trap = ((DhIndelingsDeelInrichting)null);
			for (int i = GeoIn.Model3D.Count - 1; i >= 0; i--)
			{
				var e = GeoIn.Model3D[i];
				if (e is DhGeModelPlaatsing)
				{
					var mdef = ((DhGeModelPlaatsing)e).ZoekModelDefinitie();
					var g = mdef?.Code;
					if (mdef != null)
					{
						// The description is looked up in order: definition reference code,
						// definition "Omschrijving", placement reference code, placement
						// "Omschrijving". The first non-empty one wins.
						var s1 = mdef.GeefInfo(DhGeCadCode.ObjectVerwijzingCode);
						if (string.IsNullOrEmpty(s1))
						{
							s1 = mdef.GeefInfo("Omschrijving");
						}

						if (string.IsNullOrEmpty(s1))
						{
							s1 = ((DhGeModelPlaatsing)e).GeefTekstWaarde(DhGeCadCode.ObjectVerwijzingCode);
						}

						if (string.IsNullOrEmpty(s1))
						{
							s1 = ((DhGeModelPlaatsing)e).GeefTekstWaarde("Omschrijving");
						}

						s1 = s1.ToLower();

						if (s1.Contains("trap"))
						{
							s_trap = new DhIndelingsDeelInrichting { OrigineelCadCode = g };

							var s_vast = g.Substring(7, 1);

							if (mdef is DhGe3DVormvasteDefinitie)
							{
								s_trap.OrigineelPlaatsing = e as DhGe3DVormvastePlaatsing;
							}

							try
							{
								// i is the index the placement had before it is removed here.
								s_trap.Model3DIndex = i;
							}
							catch (Exception)
							{

							}
							GeoIn.Model3D.Remove(e);
						}
					}
				}
			}

			return s_trap;
		}

		/// <summary>
		/// Fills WandenEnVloeren from line- and area-shaped placements whose description mentions
		/// schil, wand or vloer. It then links window-frame ("koz") placements to linear walls.
		/// </summary>
		public void AnalyseerDhgVoorSchillenEnKozijnen(ref DhGeGeometrie GeoIn, ref List<DhIndelingsDeelConstructie> WandenEnVloeren)
		{
			var s_kozijnen = new List<DhIndelingsDeelKozijn>();
			//Scan Model 3D voor technieken
			for (int i = 0; i < GeoIn.Model3D.Count; i++)
			{
				var e = GeoIn.Model3D[i];
				if (e is DhGeModelPlaatsing)
				{
					var es = e as DhGeModelPlaatsing;
					var mdef = es.ZoekModelDefinitie();
					var g = mdef?.Code;
					if (mdef != null)
					{
						var s1 = mdef.GeefInfo(DhGeCadCode.ObjectVerwijzingCode);
						if (string.IsNullOrEmpty(s1))
						{
							s1 = mdef.GeefInfo("Omschrijving");
						}

						if (string.IsNullOrEmpty(s1))
						{
							s1 = ((DhGeModelPlaatsing)e).GeefTekstWaarde(DhGeCadCode.ObjectVerwijzingCode);
						}

						if (string.IsNullOrEmpty(s1))
						{
							s1 = ((DhGeModelPlaatsing)e).GeefTekstWaarde("Omschrijving");
						}

						s1 = s1.ToLower();
						if (s1.Contains("schil") || s1.Contains("wand") || s1.Contains("vloer"))
						{
							if (mdef is DhGe2DLijnvormigeDefinitie || mdef is DhGe2DVlakvormigeDefinitie)
							{
								var p = new DhIndelingsDeelConstructie();
								p.SchilOrigineelCadCode = g;
								p.SchilOrigineelLaag = es.Laag;
								// The eighth character of the model code selects the shell type,
								// so the code must be at least eight characters long.
								var s_vast = g.Substring(7, 1);

								p.SchilType = DhGeCadCode.GeefSchillenTypeBijProjectieTypeCode(s_vast);

								//Bepaal grondstof, dikte, en van/tot diepte obv grondstof en schil-definitie
								var s = new DhGeEnkelvoudigeSchil();
								// The first character of the code is replaced by "0" before the
								// material part is read.
								s.CadCode_Grondstof = ("0" + g.Substring(1)).GrondstofCadCodePart();
								if (mdef is DhGe2DLijnvormigeDefinitie)
								{
									p.IsLijnvormig = true;
									p.PlaatsingsLijn = ((DhGe2DLijnvormigePlaatsing)e).GlobalePolylijn;
									// For line placements the thickness and depth range come from
									// the definition. For area placements the thickness is the
									// element height.
									s.Dikte = ((DhGe2DLijnvormigeDefinitie)mdef).VoorspelDikte(out p.SchilOrigineelDiepteVan, out p.SchilOrigineelDieptetot);
								}
								else
								{
									p.IsLijnvormig = false;
									p.PlaatsingsPolygoon = ((DhGe2DVlakvormigePlaatsing)e).GlobaalOppervlak.Buitenkant;
									s.Dikte = ((DhGe2DVlakvormigePlaatsing)e).HoogteInfo.ElementHoogte;
								}
								// Anything not mentioning "vloer" counts as a wall. That includes
								// matches on "schil" alone.
								if (!s1.Contains("vloer"))
								{
									s.IsWand = true;
								}

								s.GrondstofId = Guid.Empty;
								s.OffsetType = DhGeEnkelvoudigeSchil.OffsetTypeEnum.VoorOfOnder;
								s.PlaatsLaag = ((DhGeModelPlaatsing)e).Laag.Naam;
								s.Wuid = g.WuidPart();
								var afbeelddefinitie = GeoIn.AfbeeldDefinities[e.StijlDefObjectId] as DhGeAfbeeldstijlDefinitie;
								s.AfbeeldDefinitieMetStempel = afbeelddefinitie;

								// If MaakSchil throws, the entry is left out of WandenEnVloeren.
								// The placement is still flagged for removal below.
								try
								{
									s.MaakSchil();
									p.Schil = s;
									p.Model3DIndex = i;
									p.SchilOrigineelHoogteInfo = es.HoogteInfo;
									WandenEnVloeren.Add(p);
								}
								catch (Exception)
								{

								}
								(e as DhGeModelPlaatsing).ZetTekstWaarde("Verwijderen", "true");
							}
						}
						else if (s1.Contains("koz"))
						{
							var k = new DhIndelingsDeelKozijn();
							k.OrigineelCadCode = g;
							k.Model3DIndex = i;
							k.OrigineelPlaatsing = es;
							es.ZetTekstWaarde("Verwijderen", "true");
							s_kozijnen.Add(k);
						}
					}
				}
			}

			//Kozijnen koppelen aan eventuele gevel
			foreach (var p in WandenEnVloeren)
			{
				// Only linear walls get frames. A frame is added to every wall whose line gives
				// PuntOp >= 0 for the frame's insertion point, so one frame can end up on several
				// walls.
				if (p.Schil.IsWand && p.IsLijnvormig)
				{
					foreach (var k in s_kozijnen)
					{
						if (p.PlaatsingsLijn.PuntOp(k.OrigineelPlaatsing.Punt) >= 0)
						{
							p.Kozijnen.Add(k);
						}
					}
				}
			}
		}

		/// <summary>
		/// Always returns a list with exactly one group named Naam. The group may have no rooms.
		/// </summary>
		public List<DhIndelingsDeelRuimteGroep> AnalyseerDhgVoorRuimteGroepen(string Naam, ref DhGeGeometrie GeoIn)
		{
			var ruimtegroepen = new List<DhIndelingsDeelRuimteGroep>();

			var ruimtegroep = new DhIndelingsDeelRuimteGroep();
			ruimtegroep.Naam = Naam;

			var ms = GeoIn.Model3D.GeefModelPlaatsingenMetCode("SMARK-T4");
			string tekst = "ruimte";
			foreach (var m in ms)
			{
				// A SMARK-T4 placement becomes a room only when its first text value has source
				// "markering" and a target that starts with "ruimte" or contains "trap" or
				// "toilet", checked case-insensitively.
				if (string.IsNullOrEmpty(tekst) ||!(m.TekstWaardes.Count > 0 && m.TekstWaardes[0].Bron.ToLower() == "markering" &&
					 (m.TekstWaardes[0].Doel.ToLower().StartsWith(tekst.ToLower()) || m.TekstWaardes[0].Doel.ToLower().Contains("trap") || m.TekstWaardes[0].Doel.ToLower().Contains("toilet"))))
				{
					continue;
				}

				var indelingsDeelRuimte = new DhIndelingsDeelRuimte();
				indelingsDeelRuimte.RuimteNaamInSjabloon = m.TekstWaardes[0].Doel;
				indelingsDeelRuimte.RuimtePlaatsingInSjabloon = m;
				ruimtegroep.Ruimtes.Add(indelingsDeelRuimte);
			}

			ruimtegroepen.Add(ruimtegroep);

			return ruimtegroepen;
		}

		/// <summary>
		/// Unlike the room scan, this checks only whether the first text target contains "trap".
		/// The source is not checked, and nothing is removed from Model3D.
		/// </summary>
		public List<DhIndelingsDeelInrichting> AnalyseerDhgVoorTrap(ref DhGeGeometrie GeoIn)
		{
			var trappen = new List<DhIndelingsDeelInrichting>();

			var ms = GeoIn.Model3D.GeefModelPlaatsingenMetCode("SMARK-T4");
			string tekst = "trap";
			foreach (var m in ms)
			{
				if (string.IsNullOrEmpty(tekst) || !(m.TekstWaardes.Count > 0 && m.TekstWaardes[0].Doel.ToLower().Contains("trap")))
				{
					continue;
				}

				var indelingsDeelInrichting = new DhIndelingsDeelInrichting();
				indelingsDeelInrichting.OrigineelPlaatsing = m;
				trappen.Add(indelingsDeelInrichting);
			}

			return trappen;
		}

		#endregion

	}

}
