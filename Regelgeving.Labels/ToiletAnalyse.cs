/*
 * Answers three yes/no questions about the dwelling's toilet rooms that are level with the hall:
 * whether the room part named toilet sits on a short side, whether the access door sits on a long
 * side, and whether that door swings inward. Each public method filters the rooms collected in the
 * constructor and applies a geometric test to the room's floor face.
 */
using Common.Logging;
using LorsaLin;
using DorviNo;
using DhGeometrie;
using DhGebouwModel;
using DhObject;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Regelgeving.Labels
{
	public class ToiletAnalyse
	{
		public ToiletAnalyse(DhInstantiesModel model)
		{
			mModel = model;
			mWoonfunctie = AnalyseCommon.GeefWoonFunctie(model);
			// Built first; its constructor throws DhException when a room sits in more than one
			// room group.
			mVerdiepingAnalyse = new VerdiepingAnalyse(model);

			if (mWoonfunctie == null)
			{
				m_Logger.Error("Probleem bij toilet-analyse: geen woonfunctie gevonden");
				// With no woonfunctie the room list is empty, so all three public methods return
				// false.
				mRuimtes = new List<DhInstantie>();
				return;
			}

			mRuimtes = model.GeefRuimtegroepSubRuimtegroepen(mWoonfunctie.ObjectId)
				.Cast<Guid>()
				.SelectMany(ruimteGroepId => model.GeefRuimtegroepRuimtes(ruimteGroepId).Cast<Guid>())
				.Select(model.GeefInstantie)
				.ToList();
		}

		/// <summary>
		/// True when any level toilet room has "badruimte" or "badkamer" in its name or passes the
		/// geometric test; false when there is no such room.
		/// </summary>
		public bool ZitToiletpotAanKorteZijde()
		{
			return GelijkVloerseToiletRuimtes().Any(ruimte => {

				string naam = ruimte.Items["naam"].Waarde as string ?? "";
				naam = naam.ToLowerInvariant();

				return naam.Contains("badruimte") || naam.Contains("badkamer") || ZitToiletpotAanKorteZijde(ruimte);
			});
		}

		public bool ZitDeurAanLangeZijde()
		{
			return GelijkVloerseToiletRuimtes().Any(ruimte => {

				string naam = ruimte.Items["naam"].Waarde as string ?? "";
				naam = naam.ToLowerInvariant();

				return naam.Contains("badruimte") || naam.Contains("badkamer") || ZitDeurAanLangeZijde(ruimte);
			});
		}

		public bool DraaitDeurNaarBinnen()
		{
			return GelijkVloerseToiletRuimtes().Any(ruimte => {

				string naam = ruimte.Items["naam"].Waarde as string ?? "";
				naam = naam.ToLowerInvariant();

				// Rooms with those names are excluded here instead of passing automatically as in
				// the two methods above.
				return !naam.Contains("badruimte") && !naam.Contains("badkamer") && DraaitDeurNaarBinnen(ruimte);
			});
		}


		/// <summary>
		/// Maps the local point (450, 0, 450) of the door's first outer surface to global
		/// coordinates, projects it onto each floor face of the room and reports inward when it
		/// lands on any of them. A missing door counts as inward.
		/// </summary>
		private bool DraaitDeurNaarBinnen(DhInstantie ruimte)
		{
			var deur = GeefRuimteToegangsdeur(ruimte);

			if (deur == null)
			{
				m_Logger.Error("Kan geen toegengsdeur vinden voor het toilet bij het berkenen van de zorgpunten");
				return true;
			}

			var deurOppervlak = (mModel.GeefInstantieLokatie(deur.ObjectId) as DhGe3DElement).Buitenkant.Oppervlakken.First();

			return AnalyseCommon.GeefGrondvlakken(mModel.GeefInstantieLokatie(ruimte.ObjectId) as DhGe3DElement).Any(grondvlak => {

				var punt = grondvlak.BasisVlak.Projecteer(
					deurOppervlak.BasisVlak.TransformeerNaarGlobaal(new DhGePunt(450.0, 0.0, 450.0)));

				return grondvlak.PuntOp(punt);
			});
		}

		/// <summary>
		/// Returns the room's construction whose Bouwdeel sub-instance has a BDSO part name
		/// containing "binnendeurkozijn"; the anonymous pair keeps the construction id so the
		/// construction, not the Bouwdeel, is returned. Null when none matches.
		/// </summary>
		private DhInstantie GeefRuimteToegangsdeur(DhInstantie ruimte)
		{
			return mModel
				.GeefRuimteConstructies(ruimte.ObjectId).Cast<Guid>()
				.SelectMany(
					constructieId => mModel.GeefInstantieSubInstanties(constructieId, DhDbKlasseEnum.Bouwdeel).Cast<Guid>(),
					(constructieId, bouwdeelId) => new { constructieId, bouwdeelId })
				.Where(a => mModel.GeefBouwdeelDeelObjectNaam(a.bouwdeelId, DhDbKlasseEnum.BDSO).Contains("binnendeurkozijn"))
				.Select(a => mModel.GeefInstantie(a.constructieId))
				.FirstOrDefault();
		}
		/// <summary>
		/// Lazily re-evaluated on each call: the name contains "toilet" in any case and
		/// VerdiepingAnalyse puts the room level with the hall.
		/// </summary>
		private IEnumerable<DhInstantie> GelijkVloerseToiletRuimtes()
		{
			return mRuimtes.Where(ruimte => {

				var naam = ruimte.Items["naam"].Waarde as string ?? "";

				return naam.ToLowerInvariant().Contains("toilet")
					&& mVerdiepingAnalyse.IsGelijkvloers(ruimte, RuimteType.Hal);
			});
		}

		private bool ZitToiletpotAanKorteZijde(DhInstantie ruimte)
		{
			var toilet = mModel
				.GeefRuimteOnderdelen(ruimte.ObjectId).Cast<Guid>()
				.Select(mModel.GeefInstantie)
				.FirstOrDefault(instantie => {

					// The "naam" item wins; the instance's Naam is the fallback.
					var naam = instantie.Items["naam"]?.Waarde as string ?? instantie.Naam;

					return naam.ToLowerInvariant().Contains("toilet");
			});

			if (toilet == null)
			{
				return false;
			}

			var grondvlak = AnalyseCommon.GeefGrondvlakken(mModel.GeefInstantieLokatie(ruimte.ObjectId) as DhGe3DElement).FirstOrDefault();

			if (grondvlak == null || !AnalyseCommon.IsRechthoek(grondvlak.Buitenkant))
			{
				return false;
			}

			if (AnalyseCommon.IsRechthoek(grondvlak.Buitenkant))
			{
				var toiletPunt = grondvlak.BasisVlak.Projecteer(mModel.GeefInstantieLokatie(toilet.ObjectId).BoundingBox.Midden);

				// The outline side nearest the toilet's bounding-box centre counts as short when
				// no side is shorter than it by more than the point tolerance. Example: in a 1000
				// by 2000 rectangle a nearest side of 1000 gives true, one of 2000 gives false.
				var toiletSegment = (grondvlak.BasisVlak.TransformeerNaarGlobaal(grondvlak.Buitenkant) as DhGePolylijn).Segmenten
					.OrderBy(segment => segment.BepaalAfstand(toiletPunt))
					.First();

				return !((grondvlak.Buitenkant as DhGePolylijn).Segmenten
					.Any(segment => segment.Lengte() < toiletSegment.Lengte() - DhGePunt.PuntTolerantie));
			}

			throw new DhException("Niet-rechthoekige ruimtes worden nog niet ondersteund door de toilet-analyse");
		}

		private bool ZitDeurAanLangeZijde(DhInstantie ruimte)
		{
			// No access door gives false here, while the inward-swing test treats it as true.
			var deur = GeefRuimteToegangsdeur(ruimte);

			if (deur == null)
			{
				return false;
			}

			var grondvlak = AnalyseCommon.GeefGrondvlakken(mModel.GeefInstantieLokatie(ruimte.ObjectId) as DhGe3DElement).FirstOrDefault();

			if (grondvlak == null || !AnalyseCommon.IsRechthoek(grondvlak.Buitenkant))
			{
				return false;
			}

			if (AnalyseCommon.IsRechthoek(grondvlak.Buitenkant))
			{
				var deurPunt = grondvlak.BasisVlak.Projecteer(mModel.GeefInstantieLokatie(deur.ObjectId).BoundingBox.Midden);

				// Same nearest-side choice as the toilet test, but true when some side is shorter,
				// so a square room gives false.
				var toiletSegment = (grondvlak.BasisVlak.TransformeerNaarGlobaal(grondvlak.Buitenkant) as DhGePolylijn).Segmenten
					.OrderBy(segment => segment.BepaalAfstand(deurPunt))
					.FirstOrDefault();

				return ((grondvlak.Buitenkant as DhGePolylijn).Segmenten
					.Any(segment => segment.Lengte() < toiletSegment.Lengte() - DhGePunt.PuntTolerantie));
			}

			throw new DhException("Niet-rechthoekige ruimtes worden nog niet ondersteund door de toilet-analyse");
		}

		private static ILog m_Logger = LogManager.GetLogger<ToiletAnalyse>();

		private DhInstantiesModel mModel;

		private VerdiepingAnalyse mVerdiepingAnalyse;

		private DhInstantie mWoonfunctie;

		private List<DhInstantie> mRuimtes;
	}
}
