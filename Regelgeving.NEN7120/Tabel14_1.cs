/*
 * Looks up a fixed factor from table values for a heating system and a heat-emitter type, in two
 * variants: n_em, which also depends on room height (below 8 versus 8 and up) and on T_em_avg (at
 * most 50 versus above), and n_em_bb, which ignores room height. Both read the table directly for
 * HT and BOILER_ALLEEN, and for LT_GAS or LT_WP when woningbouw is false or individueleBemetering
 * is true. For LT_GAS or LT_WP with woningbouw and no individual metering, they call themselves
 * with those flags flipped and subtract 0.1. Combinations with no entry throw
 * RegelgevingArgumentException with ONGELDIGE_TABEL_INDEX.
 */
using Regelgeving.NEN7120Data;

namespace Regelgeving.NEN7120
{
	public static class Tabel14_1
	{
		public static double n_em(VerwarmingssysteemEnum systeem, WarmteAfgifteEnum afgifte,
			bool individueleBemetering, double T_em_avg, double ruimtehoogte, bool woningbouw)
		{
			// With no system or no emitter, only room height matters: 1 below 8, otherwise 0.95.
			// The check runs first, so GEEN never reaches the switch below.
			if (systeem == VerwarmingssysteemEnum.GEEN || afgifte == WarmteAfgifteEnum.GEEN)
			{
				if (ruimtehoogte < 8)
					return 1;

				return 0.95;
			}
			// LT_GAS and LT_WP are admitted here only outside woningbouw or with individual
			// metering; the remaining LT case is handled by the adjusted lookup further down.
			if (systeem == VerwarmingssysteemEnum.HT || systeem == VerwarmingssysteemEnum.BOILER_ALLEEN
				|| (systeem == VerwarmingssysteemEnum.LT_GAS && !woningbouw) || (systeem == VerwarmingssysteemEnum.LT_GAS && individueleBemetering)
				|| (systeem == VerwarmingssysteemEnum.LT_WP && !woningbouw) || (systeem == VerwarmingssysteemEnum.LT_WP && individueleBemetering))
			{
				switch (afgifte)
				{
					case WarmteAfgifteEnum.DUBBELE_RADIATOR_CV_FOLIE_ENF:
					case WarmteAfgifteEnum.RADIATOR_LT:
						// Example: RADIATOR_LT with ruimtehoogte 3 and T_em_avg 55 gives 0.95,
						// while at ruimtehoogte 8 or more the result is 0.85 whatever the
						// temperature.
						if (ruimtehoogte < 8)
						{
							if (T_em_avg <= 50)
								return 1;

							return 0.95;
						}
						return 0.85;
					case WarmteAfgifteEnum.DUBBELE_RADIATOR_LT_FOLIE_ENF:
					case WarmteAfgifteEnum.PANEELRADIATOR_LT:
						if (ruimtehoogte < 8)
						{
							if (T_em_avg <= 50)
								return 0.95;
							return 0.9;
						}
						return 0.8;
					case WarmteAfgifteEnum.CONVECTOR:
					case WarmteAfgifteEnum.PLINTRADIATOR:
						if (ruimtehoogte < 8)
						{
							if (T_em_avg <= 50)
								return 0.95;
							return 0.9;
						}
						return 0.8;
					case WarmteAfgifteEnum.DUBBELE_RADIATOR_HOOGTEMPERATUUR_FOLIE_ENF:
					case WarmteAfgifteEnum.PANTRTHEERM:
						if (ruimtehoogte < 8)
						{
							if (T_em_avg <= 50)
								return 0.9;
							return 0.85;
						}
						return 0.75;
					case WarmteAfgifteEnum.KACHEL:
					case WarmteAfgifteEnum.DUBBELE_RADIATOR_HOOGTETEMPERATUUR:
					case WarmteAfgifteEnum.PANEELRADIATORHOOGTEMPERATUUR:
						if (ruimtehoogte < 8)
						{
							return 1;
						}
						return 0.95;
					case WarmteAfgifteEnum.VERSMUISVLOER:
					case WarmteAfgifteEnum.TEGELVERWARMING:
					case WarmteAfgifteEnum.VLOERVERWARMING:
						return 0.95;
					case WarmteAfgifteEnum.LUCHTVERWARMING_OGUNIE:
						if (ruimtehoogte < 8)
							return 0.95;
						return 0.85;

					// Any emitter value without a case here throws rather than falling back to a
					// default.
					default:
						throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);

				}
			}
			else if (woningbouw && !individueleBemetering && (systeem == VerwarmingssysteemEnum.LT_GAS
				|| systeem == VerwarmingssysteemEnum.LT_WP))
			{
				// Passing individueleBemetering true and woningbouw false forces the first branch,
				// so the recursion goes one level deep. Example: LT_GAS, RADIATOR_LT, ruimtehoogte
				// 3, T_em_avg 45 gives 1 from the table, minus 0.1 is 0.9.
				return n_em(systeem, afgifte, true, T_em_avg, ruimtehoogte, false) - 0.1;
			}
			else
			{
				// Reached for any system other than GEEN, HT, BOILER_ALLEEN, LT_GAS and LT_WP.
				throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
			}
		}

		/// <summary>
		/// Uses the same system branching as n_em but a table without a room-height dimension; GEEN
		/// for system or emitter gives 1.
		/// </summary>
		public static double n_em_bb(VerwarmingssysteemEnum systeem, WarmteAfgifteEnum afgifte,
			bool individueleBemetering, double T_em_avg, bool woningbouw)
		{
			if (systeem == VerwarmingssysteemEnum.GEEN || afgifte == WarmteAfgifteEnum.GEEN)
			{
				return 1;
			}
			if (systeem == VerwarmingssysteemEnum.HT || systeem == VerwarmingssysteemEnum.BOILER_ALLEEN
				|| (!woningbouw && (systeem == VerwarmingssysteemEnum.LT_GAS || systeem == VerwarmingssysteemEnum.LT_WP))
				|| (individueleBemetering && (systeem == VerwarmingssysteemEnum.LT_GAS || systeem == VerwarmingssysteemEnum.LT_WP)))
			{
				switch (afgifte)
				{
					case WarmteAfgifteEnum.DUBBELE_RADIATOR_CV_FOLIE_ENF:
					case WarmteAfgifteEnum.RADIATOR_LT:
						if (T_em_avg <= 50)
							return 1;

						return 0.95;
					case WarmteAfgifteEnum.DUBBELE_RADIATOR_LT_FOLIE_ENF:
					case WarmteAfgifteEnum.PANEELRADIATOR_LT:
					case WarmteAfgifteEnum.CONVECTOR:
					case WarmteAfgifteEnum.PLINTRADIATOR:
					case WarmteAfgifteEnum.DUBBELE_RADIATOR_HOOGTEMPERATUUR_FOLIE_ENF:
					case WarmteAfgifteEnum.PANTRTHEERM:
						if (T_em_avg <= 50)
							return 0.95;
						return 0.9;
					case WarmteAfgifteEnum.KACHEL:
					case WarmteAfgifteEnum.DUBBELE_RADIATOR_HOOGTETEMPERATUUR:
					case WarmteAfgifteEnum.PANEELRADIATORHOOGTEMPERATUUR:
					case WarmteAfgifteEnum.VERSMUISVLOER:
					case WarmteAfgifteEnum.TEGELVERWARMING:
					case WarmteAfgifteEnum.VLOERVERWARMING:
						return 1;
					case WarmteAfgifteEnum.LUCHTVERWARMING_OGUNIE:
						return 0.95;

					default:
						throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);

				}
			}
			else if (woningbouw && (systeem == VerwarmingssysteemEnum.LT_GAS || systeem == VerwarmingssysteemEnum.LT_WP))
			{
				// The first condition already takes LT systems with individual metering, so this
				// test always holds here; e.g. CONVECTOR at T_em_avg 60 gives 0.9 from the table,
				// minus 0.1 is 0.8.
				if (!individueleBemetering)
					return n_em_bb(systeem, afgifte, true, T_em_avg, false) - 0.1;
			}
			// Reached for systems outside the ones listed above.
			throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
		}
	}
}
