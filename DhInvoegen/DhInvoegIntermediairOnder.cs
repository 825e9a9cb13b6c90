/*
 * Decides, for one intermediate piece placed under a frame, whether and how it fits a given wall
 * shell and frame-style insertion. BepaalStatus first requires the requested shell and style to
 * equal the ones stored on this intermediair. It then routes by style and shell to one of three
 * outcomes: a default status, the under-side cavity check in this file, or the shared checks
 * inherited from DhInvoegIntermediair. The cavity check reads five insertion points by their y
 * value and uses StapNummer to pick which one of four step-specific outward adjustments it may
 * record.
 */
using LorsaLin;
using DhGeometrie;
using TelroRix;
using System;

namespace DhInvoegen
{
	public class DhInvoegIntermediairOnder : DhInvoegIntermediair
	{
		/// <summary>
		/// Selects which of the four branches in BepaalStatusInmetselSpouwOnder may record an
		/// outward range; the default 0 matches none of them, so such an instance never records
		/// one.
		/// </summary>
		private int mStapNummer;

		private int mDorpelType;

		public int DorpelType
		{
			get
			{
				return this.mDorpelType;
			}
			set
			{
				this.mDorpelType = value;
			}
		}

		public int StapNummer
		{
			get
			{
				return this.mStapNummer;
			}
			set
			{
				this.mStapNummer = value;
			}
		}

		public DhInvoegIntermediairOnder()
		{
			this.mStapNummer = 0;
			this.mDorpelType = 0;
		}

		/// <summary>
		/// The base copy constructor runs first for the inherited state, then the step number and
		/// sill type are copied.
		/// </summary>
		public DhInvoegIntermediairOnder(DhInvoegIntermediairOnder IntermediairOnder) : base(IntermediairOnder)
		{
			this.mStapNummer = IntermediairOnder.StapNummer;
			this.mDorpelType = IntermediairOnder.DorpelType;
		}

		/// <summary>
		/// Only an exact match of both stored types goes further; any mismatch yields a
		/// default-constructed status. Style or shell values outside the listed cases throw
		/// DhException rather than returning a status.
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
			// Inmetsel and DeVries share the under-side cavity check defined below, while NBvT
			// goes to the inherited BepaalStatusInmetselSpouw instead.
			case DhKozijnStijlInvoegTypeEnum.StijlInmetsel:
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
					return this.BepaalStatusInmetselSpouwOnder(InvoegPunten, base.SchilType);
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
			case DhKozijnStijlInvoegTypeEnum.StijlNBvT:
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
					return this.BepaalStatusInmetselSpouw(InvoegPunten, base.SchilType);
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
				SchilTypeEnum schilTypeEnum1 = base.SchilType;
				switch (schilTypeEnum1)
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
			// Omklemmend is the reverse of the other styles: cavity shells are turned away and
			// every other listed shell, Mono included, gets the clamping check.
			case DhKozijnStijlInvoegTypeEnum.StijlOmklemmend:
			{
				SchilTypeEnum schilTypeEnum2 = base.SchilType;
				switch (schilTypeEnum2)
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
		/// Each early return hands back a status built with this intermediair and shell but without
		/// ZetPastBinnen or ZetTotaalMax applied. The branch chain takes the first condition that
		/// holds and acts only if StapNummer matches that branch, so later branches are never tried
		/// for another step.
		/// </summary>
		private DhInvoegStatus BepaalStatusInmetselSpouwOnder(DhInvoegPunten InvoegPunten, SchilTypeEnum SchilType)
		{
			DhInvoegStatus dhInvoegStatu = new DhInvoegStatus(this, SchilType);
			double y = InvoegPunten.GeefPunt(InvoegPuntType.BinnenkantBuitenblad).y;
			double y1 = InvoegPunten.GeefPunt(InvoegPuntType.BuitenkantBinnenblad).y;
			double y2 = InvoegPunten.GeefPunt(InvoegPuntType.PlaatsingKozijn).y;
			double y3 = InvoegPunten.GeefPunt(InvoegPuntType.AansluitingKozijn).y;
			double num = InvoegPunten.GeefPunt(InvoegPuntType.BeginAftimmerlat).y;
			// When the spouwlat distance to the inner leaf is set (not NaN), the cavity must be at
			// least as wide as the sum of both spouwlat distances; with NaN this width test is
			// skipped.
			if (!double.IsNaN(base.AfstandVoorkantSpouwlatBuitenkantBinnenblad) && y1 - y < base.AfstandVoorkantSpouwlatBuitenkantBinnenblad + base.AfstandVoorkantSpouwlatBinnenkantBuitenblad)
			{
				return dhInvoegStatu;
			}
			// BeginAftimmerlat must lie at least 32 (less tolerance) from the inner face of the
			// outer leaf, on either side, because the distance is taken as an absolute value.
			if (Math.Abs(num - y) < 32 - DhGePunt.PuntTolerantie)
			{
				return dhInvoegStatu;
			}
			// Needs at least 50 between the frame placement and the outer face of the inner leaf.
			if (y1 - y2 < 50)
			{
				return dhInvoegStatu;
			}
			// Example: BinnenkantBuitenblad y=0, BuitenkantBinnenblad y=100, PlaatsingKozijn y=20,
			// AansluitingKozijn y=25 and BeginAftimmerlat y=40 pass the checks above (40 ≥ 32, 80
			// ≥ 50); 25 ≤ 32 selects this branch, and only with StapNummer 1 is an outward range
			// recorded, from the spouwlat distance to 40 − 20 = 20.
			if (y3 - y <= 32 + DhGePunt.PuntTolerantie)
			{
				if (this.mStapNummer == 1)
				{
					dhInvoegStatu.ZetOmzetMagBuiten(y + base.AfstandVoorkantSpouwlatBinnenkantBuitenblad, num - 20);
				}
			}
			else if (y1 - num >= 27 + DhGePunt.PuntTolerantie)
			{
				if (this.mStapNummer == 2)
				{
					dhInvoegStatu.ZetOmzetMagBuiten(y2 + 30, y3 - 20);
				}
			}
			else if (y3 - y1 <= DhGePunt.PuntTolerantie)
			{
				if (this.mStapNummer == 3)
				{
					dhInvoegStatu.ZetOmzetMagBuiten(y2 + 30, y3 - 22);
				}
			}
			else if (y1 - y2 >= 65 - DhGePunt.PuntTolerantie && this.mStapNummer == 4)
			{
				dhInvoegStatu.ZetOmzetMagBuiten(y2 + 30, y3 - 22);
			}
			// Reached by every path that passed the three checks, whether or not a step branch
			// recorded anything; the total maximum is the cavity width less 45, so 55 in the
			// example above.
			dhInvoegStatu.ZetPastBinnen();
			dhInvoegStatu.ZetTotaalMax(y1 - y - 45);
			return dhInvoegStatu;
		}
	}
}
