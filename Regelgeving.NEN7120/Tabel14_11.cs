/*
 * Returns a fixed factor n_gen by nested lookup on system, appliance and flags, with no state and
 * no calls to other code. BOILER_ALLEEN picks one of four sub-tables by hoofdverwarming and
 * binnenBegrenzingEPC, where LT raises some entries. LT_GAS and LT_WP share one table that depends
 * on LT, HT ignores every flag, and GEEN looks only at afvoerVerbrandingsgassen. Any system or
 * appliance without a case throws RegelgevingArgumentException with ONGELDIGE_TABEL_INDEX.
 */
using Regelgeving.NEN7120Data;

namespace Regelgeving.NEN7120
{
	public static class Tabel14_11
	{
		public static double n_gen(VerwarmingssysteemEnum systeem, VerwarmingstoestelEnum toestel,
			bool hoofdverwarming, bool binnenBegrenzingEPC, bool afvoerVerbrandingsgassen, bool LT)
		{
			// Every path in each case ends in return or throw, which C# needs because a case may
			// not fall through into the next one.
			switch (systeem)
			{
				case VerwarmingssysteemEnum.BOILER_ALLEEN:
					// Example: main heating within binnenBegrenzingEPC, CON with LT gives 0.925;
					// the same appliance outside binnenBegrenzingEPC gives 0.875.
					if (hoofdverwarming)
					{
						if (binnenBegrenzingEPC)
						{
							switch (toestel)
							{
								case VerwarmingstoestelEnum.HR0:
									return 0.75;
								case VerwarmingstoestelEnum.HR1:
									return 0.8;
								case VerwarmingstoestelEnum.CON:
									if (LT)
										return 0.925;
									return 0.9;
								case VerwarmingstoestelEnum.HR3:
									if (LT)
										return 0.95;
									return 0.925;
								case VerwarmingstoestelEnum.HR4:
									if (LT)
										return 0.975;
									return 0.95;
								default:
									throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
							}
						}
						else
						{
							switch (toestel)
							{
								case VerwarmingstoestelEnum.HR0:
									return 0.7;
								case VerwarmingstoestelEnum.HR1:
									return 0.75;
								case VerwarmingstoestelEnum.CON:
									if (LT)
										return 0.875;
									return 0.85;
								case VerwarmingstoestelEnum.HR3:
									if (LT)
										return 0.9;
									return 0.875;
								case VerwarmingstoestelEnum.HR4:
									if (LT)
										return 0.925;
									return 0.9;
								default:
									throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
							}
						}
					}
					else
					{
						// Without hoofdverwarming, CON ignores LT, and with LT false both HR3 and
						// HR4 drop to CON's value (0.9 inside, 0.85 outside).
						if (binnenBegrenzingEPC)
						{
							switch (toestel)
							{
								case VerwarmingstoestelEnum.HR0:
									return 0.75;
								case VerwarmingstoestelEnum.HR1:
									return 0.8;
								case VerwarmingstoestelEnum.CON:
									return 0.9;
								case VerwarmingstoestelEnum.HR3:
									if (LT)
										return 0.925;
									return 0.9;
								case VerwarmingstoestelEnum.HR4:
									if (LT)
										return 0.95;
									return 0.9;
								default:
									throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
							}
						}
						else
						{
							switch (toestel)
							{
								case VerwarmingstoestelEnum.HR0:
									return 0.7;
								case VerwarmingstoestelEnum.HR1:
									return 0.75;
								case VerwarmingstoestelEnum.CON:
									return 0.85;
								case VerwarmingstoestelEnum.HR3:
									if (LT)
										return 0.875;
									return 0.85;
								case VerwarmingstoestelEnum.HR4:
									if (LT)
										return 0.9;
									return 0.85;
								default:
									throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
							}
						}
					}

				// Gives the same values as the BOILER_ALLEEN main-heating table outside
				// binnenBegrenzingEPC, and ignores hoofdverwarming and binnenBegrenzingEPC.
				case VerwarmingssysteemEnum.LT_GAS:
				case VerwarmingssysteemEnum.LT_WP:
					switch (toestel)
					{
						case VerwarmingstoestelEnum.HR0:
							return 0.7;
						case VerwarmingstoestelEnum.HR1:
							return 0.75;
						case VerwarmingstoestelEnum.CON:
							if (LT)
								return 0.875;
							return 0.85;
						case VerwarmingstoestelEnum.HR3:
							if (LT)
								return 0.9;
							return 0.875;
						case VerwarmingstoestelEnum.HR4:
							if (LT)
								return 0.925;
							return 0.9;
						default:
							throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
					}
				// The appliance is not examined here, so any toestel value, even one that other
				// branches reject, yields 0.65 or 0.1.
				case VerwarmingssysteemEnum.GEEN:
					if (afvoerVerbrandingsgassen)
						return 0.65;
					return 0.1;
				// Matches the BOILER_ALLEEN main-heating values within binnenBegrenzingEPC with LT
				// false, whatever the flags are.
				case VerwarmingssysteemEnum.HT:
					switch (toestel)
					{
						case VerwarmingstoestelEnum.HR0:
							return 0.75;
						case VerwarmingstoestelEnum.HR1:
							return 0.8;
						case VerwarmingstoestelEnum.CON:
							return 0.9;
						case VerwarmingstoestelEnum.HR3:
							return 0.925;
						case VerwarmingstoestelEnum.HR4:
							return 0.95;
						default:
							throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
					}
				// Any other system value throws.
				default:
					throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
			}
		}
	}
}
