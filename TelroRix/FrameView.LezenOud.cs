/*
 * Rebuilds a window frame from stored project data in two passes over shared local lists. First it
 * pairs each stored fill with a grid cell by its location string. If those fills cannot be matched
 * one-to-one with cells, it places default fills everywhere and stops. Otherwise it collects each
 * location's profiles and places one frame profile per position-bound profile, recording in
 * alleKaders which placement borders which cell. Fills are placed last because each one looks up
 * its bordering profiles in alleKaders.
 */
using CYMELIA;
using LorsaLin;
using DorviNo;
using DhGebouwModel;
using DhGeometrie;
using DhGeometrieBewerkingen;
using TorleVel;
using DhObject;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using GalreLin;
using Common.Logging;


namespace TelroRix
{
    public partial class FrameView
    {
		#region Lees oud
		/// <summary>
		/// Returns true on success, including the default-fill path, and false when the catch block
		/// runs or a split fill finds no stolp profiles. Problems are logged to the session's error
		/// list.
		/// </summary>
		internal bool Lees_old(DhInstantie kozijn, DhInstantiesModel project, DhKozijnGrid grid)
		{
			try
			{
                // The session is fetched once; its active series, error log and view are used in
                // every later step.
                var sessie = DhKozijnSessieFactory.Huidig();
				List<DhInstantie> posGebonden = new List<DhInstantie>();
				List<DhInstantie> alleProfielen = new List<DhInstantie>();
				// Keyed by the ObjectId of a location's position-bound profile, with Guid.Empty
				// when the location has none; the value holds all that location's profiles in
				// stored order. A second location with the same key makes Add throw, and the outer
				// catch turns that into false.
				Dictionary<Guid, List<DhInstantie>> wisselprofielenLocatie = new Dictionary<Guid, List<DhInstantie>>();
				DhItem aantalKolommen = kozijn.Items[new Guid("34bfa864-468d-41d3-9a2e-ebe7581ce4da")];
				DhItem geplaatsteVullingen = kozijn.Items[new Guid("ffe421e7-eef9-4edb-8d01-7402acc4e4ec")];
				DhBasisGuidLijst vullings = null;
				// Holds the cells already given to a fill; it is also passed to LigtOpGridVlak, so
				// segment matching only sees those cells.
				var usedLocations = new List<FrameGridCell>();
				var vullingtegelocatie = new List<Tuple<DhInstantie, FrameGridCell>>();
				// Set when fills cannot be mapped one-to-one to cells; this triggers the
				// default-fill path below.
				var uniekeVullingTussenLocaties = false;

				if (geplaatsteVullingen != null)
				{
					var vullingen = geplaatsteVullingen as DhItemOpbouw;
					vullings = project.GeefInstantieSubInstanties(kozijn.ObjectId, DhDbKlasseEnum.Deelobject, vullingen.ObjectId);
					// With more fills than cells, the flag is set but the loop still runs, so each
					// fill's location gets traced.
					if (vullings.Count > grid.Vlakken.Count)
					{
						uniekeVullingTussenLocaties = true;
                        sessie.Errors.Trace($"** Error ==> aantal vullingen groter dan aantal gridvlakken!");
                    }
					for (var vi = 0; vi < vullings.Count; vi++)
					{
						var vullingInstantie = project.GeefInstantie(vullings[vi]);
						var locaties = string.Empty;
						var locVlaggetje = vullingInstantie.Items[new Guid("5b809369-9080-4cf8-bfbf-355516590940")];
						// A fill with no location value also sets the flag and is skipped.
						if (locVlaggetje.Waarde == null)
						{
							uniekeVullingTussenLocaties = true;
							sessie.Errors.Trace($"* Error info ==> vulling: {vullingInstantie} grid: {locaties} ");
							continue;
						}
						locaties = locVlaggetje.Waarde.ToString();
						if (uniekeVullingTussenLocaties)
						{
							sessie.Errors.Trace($"* Error info ==> vulling: {vullingInstantie} grid: {locaties} ");
						}
						// Find returns null when no cell has that location string. That null is
						// stored like a cell, so a second unmatched fill counts as a repeat and is
						// skipped.
						var vlakken = grid.Vlakken.Find(c => c.Locatie == locaties);
						if (usedLocations.Contains(vlakken))
						{
							sessie.Errors.Trace($"** Error ==> gridvlak { vlakken?.Indeling } kwam al eerder voor!");
							continue;
						}
						usedLocations.Add(vlakken);
						vullingtegelocatie.Add(Tuple.Create(vullingInstantie, vlakken));
					}
					// On this path the stored fills are dropped. Every grid cell gets the first
					// fixed fill of the active segment's series, turned fixed-inward, and the
					// method redraws and returns true without reading any profiles.
					if (uniekeVullingTussenLocaties)
					{
						var vulling = sessie.Kozijn.ActiefSegment.Serie.VullingVast[0];
						DhKozijnPlaatsRequests requestVullingen = new DhKozijnPlaatsRequests();
						foreach (var vlak in grid.Vlakken)
						{
							var subvulling = new DhKozijnVullingKeuzeItem(vulling, null, DhKozijnInbouwElementPlaatType.Halfsteens, null)
							{
								InbouwElement = null
							};
							requestVullingen.Add(new DhKozijnPlaatsRequest(subvulling, DhKozijnVullingDraaiRichtingEnum.VastBinnen, vlak));
						}
						sessie.Aanzicht.PlaatsVullingen(requestVullingen);
                        sessie.Errors.Trace($"Kozijn is op dit punt niet meer correct. Zou roze geschilderd moeten worden.");

						Herteken();
						return true;
					}
				}
				// The profile whose Soort relation points to this fixed deelobject id is the
				// position-bound one. It is added to posGebonden and its id keys the location's
				// list.
				if (aantalKolommen != null)
				{
					var aantalKolommensOpbouw = aantalKolommen as DhItemOpbouw;
					var locaties = project.GeefInstantieSubInstanties(kozijn.ObjectId, DhDbKlasseEnum.Deelobject, aantalKolommensOpbouw.ObjectId);
					for (var li = 0; li < locaties.Count; li++)
					{
						var locatie = project.GeefInstantie(locaties[li]);
						var locatieprofielOpbouw = locatie.Items[new Guid("95ebc212-7e4c-45f2-b8a1-37a9ad101268")] as DhItemOpbouw;
						if (locatieprofielOpbouw != null)
						{
							var idTuple = Guid.Empty;
							List<DhInstantie> lst = new List<DhInstantie>();
							var profielen = project.GeefInstantieSubInstanties(locatie.ObjectId, DhDbKlasseEnum.Deelobject, locatieprofielOpbouw.ObjectId);
							for (var i = 0; i < profielen.Count; i++)
							{
								var profiel = project.GeefInstantie(profielen[i]);
								var profielSoort = profiel.GeefItem("Soort") as DhItemDeelObject;
								var t = profielSoort.Model[profielSoort.Relatie[0]] as DhDeelObject;
								if (t.ObjectId == new Guid("893dc4ac-9ff2-4607-a0d4-d5c2b18895c9"))
								{
									posGebonden.Add(profiel);
									idTuple = profiel.ObjectId;
								}
								alleProfielen.Add(profiel);
								lst.Add(profiel);
								// The active series is taken from the first profile that refers to
								// a known series, and it is read once. Later steps look profiles
								// up in its Wisselprofielen and Kozijnprofielen.
								if (sessie.ActieveSerie == null)
								{
									var serielist = profiel.GeefDeelObjecten(DhDbKlasseEnum.DhKozijnSerie);
									if (serielist.Count > 0)
									{
										var x = sessie.KozijnSeries.Find(c => c.Id == serielist[0].ObjectId);
										if (x != null)
										{
											sessie.ActieveSerie = x;
											x.Lees();
										}
									}
								}
							}
							wisselprofielenLocatie.Add(idTuple, lst);
						}
					}
				}
				// The frame colour is applied only when the item holds a DhKleurverwijzing.
				var itemKleur = kozijn.Items["kleur"];
				if (itemKleur != null)
				{
					var waarde = itemKleur.Waarde;
					if (waarde != null)
					{
						var kleur = waarde as DhKleurverwijzing;
						if (kleur != null)
						{
							ProfielKleuren.KleurProfielen = kleur;
						}
					}
				}
				var alleWissels = new List<Tuple<DhInstantie, DhGeSegment, bool>>();
				var alleKaders = new List<Tuple<DhInstantie, FrameGridCell, DhKozijnProfielKaderPlaatsing>>();
				var firstSubSegs = new List<DhGePunt>();
				var serie = sessie.ActieveSerie;
				// Each position-bound profile yields one frame placement. A profile whose first
				// segment has the same midpoint as an earlier one is traced and skipped.
				foreach (var inst in posGebonden)
				{
					var pp = DhKozijnProfielPlaatsing.LeesLocatie(inst, project);
					var lijn = pp as DhGe1DElement;
					var wPL = lijn.Polylijn.Segmenten.First();
					var P1 = wPL.BeginPunt;
					var P2 = wPL.EindPunt;
					var midP = wPL.GeefTussenPunt();
					if (firstSubSegs.Contains(midP))
					{
						sessie.Errors.Trace($"==> p1 = ({P1.x},{P1.y},{P1.z}) p2= ({P2.x},{P2.y},{P2.z})");
						continue;
					}
					firstSubSegs.Add(midP);
					List<FrameGridCell> refVlakken = null;
					var isWissel = false;
					var uilijningKader = DhKozijnProfielUitlijningEnum.Binnen;
					CYMELIA.DataExtractor.BepaalGeometrie(inst);
					var VL_Mean = 0.0;
					// Fills refVlakken with the cells this segment borders and sets VL_Mean. A
					// null result skips the profile with an error.
					var locatie = LigtOpGridVlak(wPL, usedLocations, ref refVlakken, ref VL_Mean);
					if (locatie == null)
					{
						var error = new DhKozijnError(DhKozijnErrorEnum.Fout, "Lees kozijn", "Kan locatie segment niet vinden!");
						DhKozijnSessieFactory.Huidig().Errors.Add(error);
						continue;
					}
					// The location's list is split around the position-bound profile. For example,
					// [a, p, b, c] with p at index 1 gives wisselA [a] and wisselB [b, c], so
					// instWissA is a and instWissB is c. If p stands alone, both are p.
					var instantieWissels = wisselprofielenLocatie[inst.ObjectId];
					var posGbInst = instantieWissels.IndexOf(inst);
					var wisselA = new List<DhInstantie>();
					for (var li = 0; li < posGbInst; li++)
					{
						var item = instantieWissels[li];
						wisselA.Add(item);
					}
					var wisselB = new List<DhInstantie>();
					for (var li = posGbInst + 1; li < instantieWissels.Count; li++)
					{
						var item = instantieWissels[li];
						wisselB.Add(item);
					}
					var instWissA = wisselA.Count > 0 ? wisselA.First() : inst;
					var instWissB = wisselB.Count > 0 ? wisselB.Last() : inst;
					var lProfine = inst.Naam.ToLower();
					sessie.Errors.Trace($"==> {lProfine}, p1 = ({P1.x},{P1.y},{P1.z}) p2= ({P2.x},{P2.y},{P2.z})");
					var breedteKader = new DhGeometrie.DhGePolylijn(locatie).GeefStartRichting().HoekX();
					// Built in the order A changeover profiles, frame profile, B changeover
					// profiles, keeping only those that match the series. kaderIndex is -1 when
					// the frame profile has no match.
					var lstProfielen = new List<DhKozijnBasisProfiel>();
					for (var w = 0; w < wisselA.Count; w++)
					{
						var wis = serie.Wisselprofielen.Find(c => c.EqualsStructuur(wisselA[w]));
						{
							if (wis != null)
							{
								lstProfielen.Add(wis);
							}
						}
					}
					var kader = serie.Kozijnprofielen.Find(c => c.EqualsStructuur(inst));
					if (kader != null)
					{
						lstProfielen.Add(kader);
					}
					for (var w = 0; w < wisselB.Count; w++)
					{
						var wis = serie.Wisselprofielen.Find(c => c.EqualsStructuur(wisselB[w]));
						{
							if (wis != null)
							{
								lstProfielen.Add(wis);
							}
						}
					}
					var kaderIndex = lstProfielen.IndexOf(kader);
                    // This is the fill in the first bordered cell. If its name contains "buiten",
                    // pasvorm A gets the outside type; otherwise it gets the inside type.
                    var refKader = vullingtegelocatie.Find(c => { return c.Item2 == refVlakken[0]; });
					var hoogteProfielA = DhKozijnPasvorm.Maak(instWissA, new Guid("962bec73-54a5-4a74-94e2-bc8f717ea476"),
							  new Guid("a78451a3-ff04-48d9-8b48-78d4623df583"), new Guid("a9b884fb-13dc-404e-bb89-e02b426e1f13"),
							  new Guid("a1732679-042c-4396-8d27-2a7e83421083"), new Guid("a9a0a2ea-be7d-4e66-bb4c-1607e9c6d8c2"),
							  DhKozijnPasvormSoortEnum.Contra, DhKozijnPasvormEnum.ContraA);
					hoogteProfielA.VoegGlaszettingToe(new Guid("2dd7cf1f-37f8-4c1d-9add-adb187bca5a5"));
					if (refKader != null)
					{
						var uit = refKader.Item1.Naam.Contains("buiten") ? DhKozijnPasvormTypeEnum.Buiten : DhKozijnPasvormTypeEnum.Binnen;
						hoogteProfielA.Type = uit;
					}
					DhKozijnPasvorm hoogteProfielB = null;
					// Two bordered cells mean the profile sits between cells. It is centred and
					// gets a second pasvorm B for the other cell.
					if (refVlakken.Count == 2)
					{
						uilijningKader = DhKozijnProfielUitlijningEnum.Midden;
						isWissel = true;

						hoogteProfielB = DhKozijnPasvorm.Maak(instWissB, new Guid("b6dee696-7a00-4ecf-aad1-353dcab9810b"),
								new Guid("50072723-b093-442f-8252-3efb8bad40fb"), new Guid("1697ca24-491b-415b-b84e-704beee93993"),
								new Guid("f9b28039-d23a-46b3-90d5-91ef56f9d4b8"), new Guid("5e330ea9-d068-411c-9ccf-6ee64e871947"),
								DhKozijnPasvormSoortEnum.Contra, DhKozijnPasvormEnum.ContraB);
						hoogteProfielB.VoegGlaszettingToe(new Guid("629fbe8c-5a3d-4481-bf34-1ef6d787bdf0"));
						// If an earlier non-intermediate placement on the first cell has a pasvorm
						// A whose desired X and Y differ from A's, then A and B are swapped. The
						// types are then set again, B from the second cell's fill and A from the
						// first's.
						var refKaderLinks = alleKaders.Find(c => c.Item2 == refVlakken[0] && !c.Item3.IsTussenPlaatsing)?.Item3.ProfielSet.PasvormA;
						if (!(refKaderLinks?.Ygewenst == hoogteProfielA?.Ygewenst &&
							refKaderLinks?.Xgewenst == hoogteProfielA?.Xgewenst))
						{
							var tijdelijk = hoogteProfielA;
							hoogteProfielA = hoogteProfielB;
							hoogteProfielB = tijdelijk;
						}

						var refKaderRechts = vullingtegelocatie.Find(c => c.Item2 == refVlakken[1]);
						if (refKaderRechts != null)
						{
							var uit = refKaderRechts.Item1.Naam.Contains("buiten") ? DhKozijnPasvormTypeEnum.Buiten : DhKozijnPasvormTypeEnum.Binnen;
							hoogteProfielB.Type = uit;
						}
						if (refKader != null)
						{
							var uit = refKader.Item1.Naam.Contains("buiten") ? DhKozijnPasvormTypeEnum.Buiten : DhKozijnPasvormTypeEnum.Binnen;
							hoogteProfielA.Type = uit;
						}

					}
					else
					{
						// With one bordered cell, alignment is outside when VL_Mean is exactly 0
						// and inside otherwise.
						uilijningKader = VL_Mean == 0 ? DhKozijnProfielUitlijningEnum.Buiten : DhKozijnProfielUitlijningEnum.Binnen;
					}
					var kozijnWand = new DhKozijnProfielSetKader(lstProfielen, kaderIndex, hoogteProfielA, hoogteProfielB, breedteKader);
					// Candidate sets come from A's contra and, only for a profile between cells,
					// B's contra. DhKozijnProfielSet.Find picks the one matching kozijnWand, and
					// the placement is drawn in the first cell's drawing plane.
					List<DhKozijnProfielSetKader> lstProfielenKader = DhKozijnProfielSetKader.Maak(kozijnWand.PasvormA.Contra(), isWissel ? kozijnWand.PasvormB.Contra() : null, breedteKader, false);
					var profielKader = new DhKozijnProfielKaderPlaatsing(DhKozijnProfielSet.Find(kozijnWand, lstProfielenKader.Cast<DhKozijnProfielSet>().ToList()), lstProfielenKader, refVlakken[0].TekenVlak, locatie, new DhKozijnProfielUitlijning(uilijningKader), sessie.KleurSchema.TekenStijlAanzichtProfiel);
					// The placement is recorded in alleKaders once per bordered cell, so the fill
					// pass can find every profile around a cell.
					Profielen.Add(profielKader);
					ProfielVerlengden.Add(locatie, profielKader);
					alleWissels.Add(Tuple.Create(inst, locatie, isWissel));
					foreach (var ref1 in refVlakken)
					{
						alleKaders.Add(Tuple.Create(inst, ref1, profielKader));
					}
				}
				// Second pass: fills whose cell lookup returned null are skipped.
				foreach (var tupleKader in vullingtegelocatie)
				{
					var instVulling = tupleKader.Item1;
					var gridVlak = tupleKader.Item2;
					if (gridVlak == null) { continue; }
					var kadersInVlak = alleKaders.FindAll(c => c.Item2 == gridVlak);
					var lstVullingRandprofielen = new List<DhKozijnProfielPlaatsing>();
					var profielenKaders = kadersInVlak.Select(c => c.Item3).ToList();
					// The cell's border placements are ordered by SorteerKaderprofielen before the
					// fill placement is built from them.
					lstVullingRandprofielen = SorteerKaderprofielen(profielenKaders, gridVlak);
					var empt = DhKozijnVullingPlaatsing.MaakVullingPlaatsing(instVulling, project, gridVlak.TekenVlak, lstVullingRandprofielen);
					if (empt != null)
					{
						var vt = empt.mVerdeling.Width;
						var vz = empt.mVerdeling.Height;
						// Fixed fills are divided only when width or height is above 0. Other
						// fills get a stolp only when the division is exactly width 2 by height 1.
						if (empt is DhKozijnVullingVastPlaatsing)
						{
							if (vt > 0 || vz > 0)
							{
								empt.Verdeel(vt, vz);
							}
						}
						else if (vt == 2 && vz == 1)
						{
							List<DhKozijnProfielStolp> stolpProfielen = null;
							DhKozijnPasvorm PasvormB = null;
							DhKozijnVullingSponningTypeEnum spon = DhKozijnVullingSponningTypeEnum.Binnen;
							if (empt is DhKozijnVullingRekkendeRechthoekPlaatsing)
							{
								var vw = empt as DhKozijnVullingRekkendeRechthoekPlaatsing;
								// For a stretching rectangle, stolp profiles come from the series'
								// first door fill, and its left pasvorm is the one to match.
								stolpProfielen = DhKozijnSessieFactory.ActieveKozijnSessie.ActieveSerie.VullingVleugelDeur[0].StolpProfielen;
								PasvormB = vw.Rechthoek.PasvormLinks;
								spon = vw.SponningType;
							}
							else
							{
								var vw = empt.Vulling as DhKozijnVullingDraai;
								stolpProfielen = vw.StolpProfielen;
								PasvormB = vw.VleugelProfielen[0].PasvormB;
								spon = vw.SponningType;
							}
							// With no stolp profiles the whole read returns false, but profiles
							// and earlier fills already added stay in the view.
							if (stolpProfielen == null || stolpProfielen.Count <= 0)
							{
								var error = new DhKozijnError(DhKozijnErrorEnum.Melding, "Stolpplaatsing", "Serie heeft geen stolpprofielen.");
								sessie.Errors.Add(error);
								return false;
							}
							// The choice prefers a stolp whose rebate A pasvorm suits PasvormB,
							// then one on the fill's rebate side, then the first in the list.
							DhKozijnProfielStolp mtsStolp = stolpProfielen.Find(c => c.PasvormSponningA.VoldoetVoor(PasvormB));
							if (mtsStolp == null)
							{
								var sponZijde = spon == DhKozijnVullingSponningTypeEnum.Binnen ? DhKozijnPasvormTypeEnum.Binnen : DhKozijnPasvormTypeEnum.Buiten;
								mtsStolp = stolpProfielen.Find(c => c.PasvormSponningA.Type == sponZijde) ?? stolpProfielen[0];
							}

							var subVulling = new DhKozijnVullingKeuzeItem()
							{
								Verhouding = new System.Drawing.Size(1, 1),
								Verdeling = new FrameSize(vt, vz)
							};
							empt.Verdeel(vt, vz, mtsStolp, subVulling);
						}
						// For each edge profile, kader sets are built from the fill's pasvorm at
						// the segment's start-direction angle. The result is not kept here.
						foreach (var profielPlaats in empt.Relatie.BevatRandprofielen)
						{
							var routeKader = profielPlaats.Segment.GeefStartRichting();
							DhKozijnProfielSetKader.Maak(empt.Vulling.GeefPasvorm(routeKader.HoekX()), null, routeKader.HoekX(), false);
						}
						// The view is redrawn after each placed fill, not once at the end.
						Vullingen.Add(empt);
						Herteken();
					}
				}
				return true;
			}
			catch (Exception exc)
			{
                DhKozijnSessieFactory.Huidig().Errors.Exception(exc);
                return false;
			}
		}
		#endregion Lees oud
	}
}
