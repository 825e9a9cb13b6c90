/*
 * Decides, for one intermediate piece placed beside a frame, whether it fits a requested shell and
 * frame-style insertion. BepaalStatus routes like the under-side variant, except that NBvT joins
 * Inmetsel and DeVries in the side-specific cavity check defined here. Other combinations go to
 * default statuses or to checks inherited from DhInvoegIntermediair. The cavity check compares y
 * values of insertion points and records whether the piece fits outside as it is or must be
 * shifted outward, bounded by the room available.
 */
using LorsaLin;
using DhGeometrie;
using TelroRix;

namespace DhInvoegen
{
	public class DhInvoegIntermediairZijkant : DhInvoegIntermediair
	{
		public DhInvoegIntermediairZijkant()
		{
		}

		/// <summary>
		/// Requested shell and style must both equal the stored ones, otherwise a
		/// default-constructed status is returned; enum values outside the listed cases throw
		/// DhException.
		/// </summary>
		public override DhInvoegStatus BepaalStatus(SchilTypeEnum _SchilType, DhKozijnStijlInvoegTypeEnum _KozijnStijlType, DhInvoegPunten InvoegPunten)
		{
			if (base.SchilType != _SchilType)
			{
				return new DhInvoegStatus();
			}
			if (base.KozijnStijlType != _KozijnStijlType)
			{
				return new DhInvoegStatus();
			}
			DhKozijnStijlInvoegTypeEnum kozijnStijlType = base.KozijnStijlType;
			switch (kozijnStijlType)
			{
			case DhKozijnStijlInvoegTypeEnum.StijlKoppel:
			case DhKozijnStijlInvoegTypeEnum.StijlVliesgevel:
			case DhKozijnStijlInvoegTypeEnum.StijlHoek:
			{
				return new DhInvoegStatus();
			}
			case DhKozijnStijlInvoegTypeEnum.StijlInmetsel:
			case DhKozijnStijlInvoegTypeEnum.StijlNBvT:
			case DhKozijnStijlInvoegTypeEnum.StijlDeVries:
			{
				SchilTypeEnum schilType = base.SchilType;
				switch (schilType)
				{
				case SchilTypeEnum.Overig:
				case SchilTypeEnum.VloerOfPlafondOfDak:
				case SchilTypeEnum.MetalStudBinnenwand:
				case SchilTypeEnum.HSBBinnenwand:
				case SchilTypeEnum.HSBBuitenwand:
				case SchilTypeEnum.GevelisolatieSysteem:
				{
					return new DhInvoegStatus();
				}
				case SchilTypeEnum.Spouw:
				case SchilTypeEnum.SpouwMetBuitenafwerking:
				{
					return this.BepaalStatusInmetselSpouwZijkant(InvoegPunten, base.SchilType);
				}
				case SchilTypeEnum.Mono:
				{
					return this.BepaalStatusMono(InvoegPunten, base.SchilType);
				}
				default:
				{
					throw new DhException("Onverwacht schiltype in BepaalStatus");
				}
				}
			}
			case DhKozijnStijlInvoegTypeEnum.StijlMontage:
			{
				SchilTypeEnum schilTypeEnum = base.SchilType;
				switch (schilTypeEnum)
				{
				case SchilTypeEnum.Overig:
				case SchilTypeEnum.VloerOfPlafondOfDak:
				case SchilTypeEnum.MetalStudBinnenwand:
				case SchilTypeEnum.HSBBinnenwand:
				case SchilTypeEnum.HSBBuitenwand:
				case SchilTypeEnum.GevelisolatieSysteem:
				{
					return new DhInvoegStatus();
				}
				case SchilTypeEnum.Spouw:
				case SchilTypeEnum.SpouwMetBuitenafwerking:
				{
					return this.BepaalStatusMontageSpouw(InvoegPunten, base.SchilType);
				}
				case SchilTypeEnum.Mono:
				{
					return this.BepaalStatusMono(InvoegPunten, base.SchilType);
				}
				default:
				{
					throw new DhException("Onverwacht schiltype in BepaalStatus");
				}
				}
			}
			case DhKozijnStijlInvoegTypeEnum.StijlOmklemmend:
			{
				SchilTypeEnum schilTypeEnum1 = base.SchilType;
				switch (schilTypeEnum1)
				{
				case SchilTypeEnum.Spouw:
				case SchilTypeEnum.SpouwMetBuitenafwerking:
				{
					return new DhInvoegStatus();
				}
				case SchilTypeEnum.Overig:
				case SchilTypeEnum.VloerOfPlafondOfDak:
				case SchilTypeEnum.MetalStudBinnenwand:
				case SchilTypeEnum.HSBBinnenwand:
				case SchilTypeEnum.HSBBuitenwand:
				case SchilTypeEnum.GevelisolatieSysteem:
				case SchilTypeEnum.Mono:
				{
					return this.BepaalStatusOmklemmend(InvoegPunten, base.SchilType);
				}
				default:
				{
					throw new DhException("Onverwacht schiltype in BepaalStatus");
				}
				}
			}
			case DhKozijnStijlInvoegTypeEnum.StijlZonderAanslag:
			{
				SchilTypeEnum schilType1 = base.SchilType;
				switch (schilType1)
				{
				case SchilTypeEnum.Spouw:
				case SchilTypeEnum.SpouwMetBuitenafwerking:
				{
					return this.BepaalStatusZonderAanslagSpouw(InvoegPunten, base.SchilType);
				}
				case SchilTypeEnum.Overig:
				case SchilTypeEnum.VloerOfPlafondOfDak:
				case SchilTypeEnum.MetalStudBinnenwand:
				case SchilTypeEnum.HSBBinnenwand:
				case SchilTypeEnum.HSBBuitenwand:
				case SchilTypeEnum.GevelisolatieSysteem:
				case SchilTypeEnum.Mono:
				{
					return this.BepaalStatusZonderAanslagOverig(InvoegPunten, base.SchilType);
				}
				default:
				{
					throw new DhException("Onverwacht schiltype in BepaalStatus");
				}
				}
			}
			default:
			{
				throw new DhException("Onverwacht kozijnstijltype in BepaalStatus");
			}
			}
		}

		/// <summary>
		/// Unlike the under-side check there is no step number, so the same rules apply to every
		/// instance. The change made by PasInvoegStatusAanVoorBinnenblad stays in the status even
		/// when the following AansluitingKozijn test returns early.
		/// </summary>
		private DhInvoegStatus BepaalStatusInmetselSpouwZijkant(DhInvoegPunten InvoegPunten, SchilTypeEnum SchilType)
		{
			DhInvoegStatus dhInvoegStatu = new DhInvoegStatus(this, SchilType);
			double y = InvoegPunten.GeefPunt(InvoegPuntType.BinnenkantBuitenblad).y;
			double y1 = InvoegPunten.GeefPunt(InvoegPuntType.BuitenkantBinnenblad).y;
			double y2 = InvoegPunten.GeefPunt(InvoegPuntType.PlaatsingKozijn).y;
			double y3 = InvoegPunten.GeefPunt(InvoegPuntType.AansluitingKozijn).y;
			InvoegPunten.GeefPunt(InvoegPuntType.BeginAftimmerlat);
			// -1 marks that no spouwlat limit applies; it is only passed on as a bound when
			// positive.
			double afstandVoorkantSpouwlatBuitenkantBinnenblad = -1;
			if (!double.IsNaN(base.AfstandVoorkantSpouwlatBuitenkantBinnenblad))
			{
				if (y1 - y < base.AfstandVoorkantSpouwlatBuitenkantBinnenblad + base.AfstandVoorkantSpouwlatBinnenkantBuitenblad)
				{
					return dhInvoegStatu;
				}
				// Room left in the cavity after both spouwlat distances, e.g. cavity 100 with
				// distances 30 and 20 leaves 50.
				afstandVoorkantSpouwlatBuitenkantBinnenblad = (y1 - y - base.AfstandVoorkantSpouwlatBuitenkantBinnenblad) - base.AfstandVoorkantSpouwlatBinnenkantBuitenblad;
			}
			// A cavity narrower than 45 (less tolerance) returns the bare status; 45 is also what
			// every later maximum subtracts from the cavity width.
			if (y1 - y < 45 - DhGePunt.PuntTolerantie)
			{
				return dhInvoegStatu;
			}
			this.PasInvoegStatusAanVoorBinnenblad(y1 - y3, y1 - y - 45, dhInvoegStatu);
			// AansluitingKozijn must be at least 20 (less tolerance) inward of the outer leaf's
			// inner face.
			if (y3 - y < 20 - DhGePunt.PuntTolerantie)
			{
				return dhInvoegStatu;
			}
			// The outer leaf must overlap the frame placement by 25; with less, the shortfall is
			// the required shift. Example: y=0 and PlaatsingKozijn y=−10 give overlap 10 and
			// shortfall 15, bounded by cavity width − 45, by AansluitingKozijn − y − 20 and, when
			// positive, by the spouwlat room.
			if (y - y2 >= 25 - DhGePunt.PuntTolerantie)
			{
				dhInvoegStatu.ZetPastBuiten();
			}
			else
			{
				dhInvoegStatu.ZetOmzetMoetBuiten(25 - (y - y2), y1 - y - 45);
				dhInvoegStatu.ZetOmzetMoetBuiten(25 - (y - y2), y3 - y - 20);
				if (afstandVoorkantSpouwlatBuitenkantBinnenblad > 0)
				{
					dhInvoegStatu.ZetOmzetMoetBuiten(25 - (y - y2), afstandVoorkantSpouwlatBuitenkantBinnenblad);
				}
			}
			// Set on both branches, so every status that gets this far carries the cavity width
			// less 45 as its total maximum.
			dhInvoegStatu.ZetTotaalMax(y1 - y - 45);
			return dhInvoegStatu;
		}
	}
}
