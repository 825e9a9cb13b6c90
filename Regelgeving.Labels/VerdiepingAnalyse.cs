/*
 * Decides whether rooms of the dwelling lie on the same floor as a reference room type by
 * comparing floor heights. The constructor reads one height per room into mVloerhoogtes; both
 * IsGelijkvloers overloads look heights up there, through GeefHoogte for room types, and accept a
 * difference up to mTolerantie.
 */
using Common.Logging;
using DhGebouwModel;
using DhGeometrie;
using System;
using System.Collections.Generic;
using System.Linq;
using DhObject;
using LorsaLin;

namespace Regelgeving.Labels
{
	public class VerdiepingAnalyse
	{
		public VerdiepingAnalyse(DhInstantiesModel model)
		{
			mVloerhoogtes = new Dictionary<DhInstantie, double>();
			mTolerantie = 500.0;
			mModel = model;
			mWoonfunctie = AnalyseCommon.GeefWoonFunctie(model);

			if (mWoonfunctie == null)
			{
				m_Logger.Error("Probleem bij verdieping-analyse: geen woonfunctie gevonden");
				// mVloerhoogtes stays empty, so lookups by room type log an error and
				// IsGelijkvloers by type returns false.
				return;
			}

			var ruimtes = model.GeefRuimtegroepSubRuimtegroepen(mWoonfunctie.ObjectId)
				.Cast<Guid>()
				.SelectMany(ruimteGroepId => model.GeefRuimtegroepRuimtes(ruimteGroepId).Cast<Guid>())
				.Select(model.GeefInstantie)
                .ToList();

			var nietUniekeRuimtes = ruimtes
				.GroupBy(ruimte => ruimte)
				.Where(group => group.Count() > 1)
                .Select(group => group.First()).ToList();

            // ToDictionary below would throw on a duplicate key, so duplicates are reported first,
            // by name, in a DhException.
            if (nietUniekeRuimtes.Any())
            {
		   throw new DhException(
				"De volgende ruimtes komen in meerdere ruimtegroepen voor, waardoor een verdiepingsanalyse niet mogelijk is: "
                 + string.Join(", ", nietUniekeRuimtes.Select(ruimte => ruimte.Items["naam"].Waarde)));
			}

		 mVloerhoogtes = ruimtes.ToDictionary(ruimte => ruimte, VloerHoogteTovPeil);
		}

		/// <summary>
		/// The reference height is picked first and then the room-type height nearest to it, so a
		/// type with several rooms compares its closest one. A missing type gives a null difference
		/// and so false.
		/// </summary>
		public bool IsGelijkvloers(RuimteType ruimteType, RuimteType tenOpzichtVan = RuimteType.Hal)
		{
			var sleutelVerdieping = GeefHoogte(tenOpzichtVan);
			var ruimteVerdieping = GeefHoogte(ruimteType, sleutelVerdieping);
			double? verschil = ruimteVerdieping - sleutelVerdieping;

			if (!verschil.HasValue)
			{
				return false;
			}

			return Math.Abs(verschil.Value) <= mTolerantie;
		}

		public bool IsGelijkvloers(DhInstantie ruimte, RuimteType tenOpzichtVan = RuimteType.Hal)
		{
			double? sleutelVerdieping = GeefHoogte(tenOpzichtVan);
			// ruimte must be one of the collected rooms; otherwise the indexer throws
			// KeyNotFoundException.
			var ruimteVerdieping = mVloerhoogtes[ruimte];
			double? verschil = ruimteVerdieping - sleutelVerdieping;

			if (!verschil.HasValue)
			{
				return false;
			}

			// Example: hall at 0 and room at 450 gives |450| <= 500, so true; a room at 2800 gives
			// false.
			return Math.Abs(verschil.Value) <= mTolerantie;
		}

		/// <summary>
		/// Geef de hoogte van het opgegeven ruimtetype. Als er meerdere ruimtes in dat ruimtetype
		/// zitten dan wordt de hoogte gekozen die het dichst in de buurt van de voorkeursverdieping
		/// ligt.
		/// </summary>
		private double? GeefHoogte(RuimteType ruimteType, double? voorkeursVerdieping = null)
		{
			// Without a preference GetValueOrDefault uses 0, so the height nearest 0 wins; with a
			// preference of 2800, heights 0 and 2700 pick 2700.
			var hoogtes = mVloerhoogtes
				.Where(kv => AnalyseCommon.IsRuimteType(ruimteType, kv.Key))
				.OrderBy(kv => Math.Abs(kv.Value - voorkeursVerdieping.GetValueOrDefault())).ToList();

			if (!hoogtes.Any())
			{
				m_Logger.Error("Ruimte van type " + Enum.GetName(typeof(RuimteType), ruimteType) + " niet gevonden bij verdiepingsanalyse");
				return null;
			}

			return hoogtes.First().Value;
		}

		private double VloerHoogteTovPeil(DhInstantie ruimte)
		{
			// Without the height item the bottom of the room's 3D bounding box is used, or 0 when
			// there is none; a null item value also gives 0.
			if (ruimte.Items["vloerhoogte t.o.v. peil"] == null)
			{
				return (mModel.GeefInstantieLokatie(ruimte.ObjectId) as DhGe3DElement)?.BoundingBox?.ZMin ?? 0.0;
			}

			return (double)(ruimte.Items["vloerhoogte t.o.v. peil"].Waarde ?? 0.0);
		}

		private static ILog m_Logger = LogManager.GetLogger<VerdiepingAnalyse>();

		private DhInstantiesModel mModel;

		private Dictionary<DhInstantie, double> mVloerhoogtes;

		private DhInstantie mWoonfunctie;

		private double mTolerantie;
	}
}
