/*
 * Models one side of an insertion: an optional side intermediate, an optional aftimmerlat, and
 * shift settings for the outer and inner leaf. BepaalBasisOplossingsPunten starts from the base
 * points and either widens the hole by the gap margin (AlleenGat) or applies the shift distances
 * and takes points from the intermediate, moved by the local-X part of AansluitingKozijn.
 * BepaalOplossingsPunten builds on that result and decides Verjonging.IsNodig, which
 * VoegGeometrieToe reads afterwards. So the points must be determined before geometry is added,
 * and geometry goes in as intermediate, lath, then verjonging.
 */
namespace DhInvoegen
{
	public class DhInvoegZijkant : DhInvoegKant
	{
		//Eigenschappen van het intermediair wat aan deze kant kan aanpluiten
		private DhInvoegIntermediairZijkant mIntermediairZijkant;
		//Eigenschappen van de aftimmerlat binnen bij verhogen in de spouw
		private double mOverlapAftimmerlatBinnenblad;
		//Omzettingseigenschappen		
		private bool mOmzettenMag;
		/// <summary>
		/// An inner-leaf shift needs both this flag and a positive mOmzetAfstandBinnen.
		/// </summary>
		private bool mOmzettenMagBinnen;
		private double mOmzetAfstand;								// Additionele afstandsverandering bij omzetten buitenblad
		private double mOmzetAfstandBinnen;							// Additionele afstandsverandering bij omzetten binnenblad
		private DhInvoegOmzetting mOmzettingBuitenblad;
		private DhInvoegOmzetting mOmzettingBinnenblad;
		private DhInvoegAftimmerlat mAftimmerlat;

		public DhInvoegZijkant()
		{
			mIntermediairZijkant = null;
			mOmzettingBinnenblad = null;
			mOmzettingBuitenblad = null;
			mAftimmerlat = null;
		}

		public DhInvoegIntermediairZijkant IntermediairZijkant
		{
			get
			{
				return mIntermediairZijkant;
			}
			set
			{
				mIntermediairZijkant = value;
			}
		}

		/// <summary>
		/// Exposes the side intermediate to base-class code, so it is the same object that
		/// IntermediairZijkant sets.
		/// </summary>
		public override DhInvoegIntermediair Intermediair
		{
			get
			{
				return mIntermediairZijkant;
			}
		}

		public double OverlapAftimmerlatBinnenblad
		{
			get
			{
				return mOverlapAftimmerlatBinnenblad;
			}
			set
			{
				mOverlapAftimmerlatBinnenblad = value;
			}
		}

		public bool OmzettenMag
		{
			get
			{
				return mOmzettenMag;
			}
			set
			{
				mOmzettenMag = value;
			}
		}

		public double OmzetAfstand
		{
			get
			{
				return mOmzetAfstand;
			}
			set
			{
				mOmzetAfstand = value;
			}
		}

		public bool OmzettenMagBinnen
		{
			get
			{
				return mOmzettenMagBinnen;
			}
			set
			{
				mOmzettenMagBinnen = value;
			}
		}

		public double OmzetAfstandBinnen
		{
			get
			{
				return mOmzetAfstandBinnen;
			}
			set
			{
				mOmzetAfstandBinnen = value;
			}
		}

		public DhInvoegOmzetting OmzettingBuitenblad
		{
			get
			{
				return mOmzettingBuitenblad;
			}
		}

		public DhInvoegOmzetting OmzettingBinnenblad
		{
			get
			{
				return mOmzettingBinnenblad;
			}
		}

		public DhInvoegAftimmerlat Aftimmerlat
		{
			get
			{
				return mAftimmerlat;
			}
			set
			{
				mAftimmerlat = value;
			}
		}

		/// <summary>
		/// Built anew on each read from the local system's Normaal, YAs and negated XAs.
		/// </summary>
		public override DhGeometrie.DhGeTransformatie InvoegObjectTrans
		{
			get
			{
				return new DhGeometrie.DhGeTransformatie((DhGeometrie.DhGePunt)(InvoegPunten.LokaalStelsel.Normaal),
					(DhGeometrie.DhGePunt)(InvoegPunten.LokaalStelsel.YAs), (DhGeometrie.DhGePunt)(-(InvoegPunten.LokaalStelsel.XAs)),
					new DhGeometrie.DhGePunt());
			}
		}

		/// <summary>
		/// Suitability is judged on the base points, the shell type and the frame style type.
		/// </summary>
		public override System.Collections.Generic.List<DhInvoegStatus> GeefGeschikteIntermediairs(DhInvoeging Invoeging)
		{
			var punten = BepaalBasisPunten(Invoeging);
			return DhInvoegMagazijn.GeefGeschikteIntermediairsZijkant(Invoeging.Schil.SchilType, KozijnStijlType, punten);
		}

		public override DhInvoegPunten BepaalBasisOplossingsPunten(DhInvoeging Invoeging)
		{
			var punten = BepaalBasisPunten(Invoeging);
			var richting = punten.LokaalStelsel.XAs;

			// Hole only: each point is pulled back by GeefGatMarge along local X, e.g. margin 10
			// with axis (1,0,0) moves x 50 to 40. BinnenkantBuitenblad must exist; the other two
			// are optional.
			if (Oplossing == OplossingsType.AlleenGat)
			{
				var p = punten.GeefPunt(InvoegPuntType.BinnenkantBuitenblad);
				p -= (DhGeometrie.DhGePunt)(GeefGatMarge() * richting);
				punten.ZetPunt(InvoegPuntType.BinnenkantBuitenblad, p);

				p = punten.GeefPunt(InvoegPuntType.BuitenkantBinnenblad);
				if (p != null)
				{
					p -= (DhGeometrie.DhGePunt)(GeefGatMarge() * richting);
					punten.ZetPunt(InvoegPuntType.BuitenkantBinnenblad, p);
				}

				p = punten.GeefPunt(InvoegPuntType.EindIsolatie);
				if (p != null)
				{
					p -= (DhGeometrie.DhGePunt)(GeefGatMarge() * richting);
					punten.ZetPunt(InvoegPuntType.EindIsolatie, p);
				}
			}
			else
			{
				// Opgelegde verplaatsing bij omzetten
				if (mOmzettenMag && mOmzetAfstand > 0)
				{
					// A y shift applied only when shifting is allowed and the distance is
					// positive, e.g. y 100 with distance 30 becomes 130; it is done before the
					// intermediate points below so their y is taken from the shifted value.
					var p = punten.GeefPunt(InvoegPuntType.BinnenkantBuitenblad);
					p.y = p.y + mOmzetAfstand;
					punten.ZetPunt(InvoegPuntType.BinnenkantBuitenblad, p);
				}

				if (mOmzettenMagBinnen && mOmzetAfstandBinnen > 0)
				{
					var p = punten.GeefPunt(InvoegPuntType.BuitenkantBinnenblad);
					p.y = p.y + mOmzetAfstandBinnen;
					punten.ZetPunt(InvoegPuntType.BuitenkantBinnenblad, p);
				}

				var oAansluiting = punten.GeefPunt(InvoegPuntType.AansluitingKozijn);
				// p1 is the local-X part of AansluitingKozijn, e.g. axis (1,0,0) and connection
				// (25, 40, 0) give (25, 0, 0); intermediate points are moved by it onto this
				// frame's connection.
				DhGeometrie.DhGePunt p1 = (richting.InProduct(oAansluiting) * richting);
				if (mIntermediairZijkant != null)
				{
					var p = mIntermediairZijkant.InvoegPunten.GeefPunt(InvoegPuntType.BinnenkantBuitenblad);
					if (p != null)
					{
						var oBinnen = punten.GeefPunt(InvoegPuntType.BinnenkantBuitenblad);
						var p2 = p + p1;
						// The intermediate supplies x and z, while y stays this side's own,
						// possibly shifted, value.
						p2.y = oBinnen.y;
						punten.ZetPunt(InvoegPuntType.BinnenkantBuitenblad, p2);
					}
				}

				if (mIntermediairZijkant != null)
				{
					var pIntermediair = mIntermediairZijkant.InvoegPunten.GeefPunt(InvoegPuntType.BuitenkantBinnenblad);
					if (pIntermediair != null)
					{
						var pInvoeg = punten.GeefPunt(InvoegPuntType.BuitenkantBinnenblad);
						// With no own point, the intermediate point plus p1 is used whole, y
						// included.
						if (pInvoeg == null)
						{
							punten.ZetPunt(InvoegPuntType.BuitenkantBinnenblad, pIntermediair + p1);
						}
						else
						{
							var p2 = pIntermediair + p1;
							p2.y = pInvoeg.y;
							punten.ZetPunt(InvoegPuntType.BuitenkantBinnenblad, p2);
						}
					}
				}

				if (mIntermediairZijkant != null)
				{
					var pIntermediair = mIntermediairZijkant.InvoegPunten.GeefPunt(InvoegPuntType.EindIsolatie);
					if (pIntermediair != null)
					{
						var pInvoeg = punten.GeefPunt(InvoegPuntType.EindIsolatie);
						if (pInvoeg == null)
						{
							punten.ZetPunt(InvoegPuntType.EindIsolatie, pIntermediair + p1);
						}
						else
						{
							var p2 = pIntermediair + p1;
							p2.y = pInvoeg.y;
							punten.ZetPunt(InvoegPuntType.EindIsolatie, p2);
						}
					}
				}

				if (mIntermediairZijkant != null && Aftimmerlat != null)
				{
					var pIntermediair =
						mIntermediairZijkant.InvoegPunten.GeefPunt(InvoegPuntType.EindAftimmerlat);
					// Only the presence of the intermediate's EindAftimmerlat is checked. The
					// value is BuitenkantBinnenblad minus the overlap along X and minus the lath
					// width in y, e.g. (0,120,0), overlap 15, width 20 gives (-15,100,0).
					if (pIntermediair != null)
					{
						double afmAftimmerlatBreedte = mAftimmerlat.Breedte;
						var pInvoeg =
							punten.GeefPunt(InvoegPuntType.BuitenkantBinnenblad) -
							(DhGeometrie.DhGePunt)(mOverlapAftimmerlatBinnenblad * richting) +
							new DhGeometrie.DhGePunt(0, -afmAftimmerlatBreedte, 0);
						var bb = punten.GeefPunt(InvoegPuntType.BeginAftimmerlat);
						// The y is raised to BeginAftimmerlat when it falls below it by more than
						// the tolerance, e.g. 100 against 110 becomes 110.
						if (pInvoeg.y < bb.y - DhGeometrie.DhGePunt.PuntTolerantie)
						{
							pInvoeg.y = bb.y;
						}
						punten.ZetPunt(InvoegPuntType.EindAftimmerlat, pInvoeg);
					}
				}
			}
			return punten;
		}

		public override DhInvoegPunten BepaalOplossingsPunten(DhInvoeging Invoeging)
		{
			// Extends the base result, so every shift and intermediate point from
			// BepaalBasisOplossingsPunten is already in punten.
			var punten = BepaalBasisOplossingsPunten(Invoeging);
			var richting = punten.LokaalStelsel.XAs;
			var oAansluiting = punten.GeefPunt(InvoegPuntType.AansluitingKozijn);
			DhGeometrie.DhGePunt p = (richting.InProduct(oAansluiting) * richting);
			if (Oplossing != OplossingsType.AlleenGat)
			{
				if (mIntermediairZijkant != null)
				{
					var pIntermediair =
						mIntermediairZijkant.InvoegPunten.GeefPunt(InvoegPuntType.VoorkantSpouwlat);
					if (pIntermediair != null)
					{
						var pBasis = punten.GeefPunt(InvoegPuntType.ReferentievlakKozijn);
						var p2 = pIntermediair + p;
						// The y is set from ReferentievlakKozijn plus the distance given by the
						// insertion, not from the intermediate.
						p2.y = Invoeging.AfstandVoorkantSpouwlatTotReferentieVlakKozijn + pBasis.y;
						punten.ZetPunt(InvoegPuntType.VoorkantSpouwlat, p2);
					}
				}

				if (KozijnStijlType == TelroRix.DhKozijnStijlInvoegTypeEnum.StijlPainse)
				{
					var oPlaatsing = punten.GeefPunt(InvoegPuntType.PlaatsingKozijn);
					var oBinnen = punten.GeefPunt(InvoegPuntType.BinnenkantBuitenblad);
					// For StijlPainse the frame placement must lie at least 10 beyond
					// BinnenkantBuitenblad along X, e.g. placement x 50 and inner x 45 differ by
					// 5, so inner x becomes 40. The point is written back in either case.
					if (richting.InProduct(oPlaatsing - oBinnen) < 10 - DhGeometrie.DhGePunt.PuntTolerantie)
					{
						oBinnen.x = oPlaatsing.x - ((DhGeometrie.DhGePunt)(10 * richting)).x;
					}
					punten.ZetPunt(InvoegPuntType.BinnenkantBuitenblad, oBinnen);
				}

				if (mIntermediairZijkant != null &&
				    mIntermediairZijkant.InvoegPunten.GeefPunt(InvoegPuntType.EindIsolatie) != null)
				{
					var pBasis = punten.GeefPunt(InvoegPuntType.EindIsolatie);
					// The intermediate may move EindIsolatie using the full set of points.
					pBasis = mIntermediairZijkant.VoorspelPlaatsPunt(pBasis, punten);
					punten.ZetPunt(InvoegPuntType.EindIsolatie, pBasis);
				}

				// Reset on every call, so only the checks below in this call can set it.
				Verjonging.IsNodig = false;
				var eind = punten.GeefPunt(InvoegPuntType.EindIsolatie);
				if (eind != null)
				{
					var pBasis = punten.GeefPunt(InvoegPuntType.VoorkantSpouwlat);
					if (pBasis != null && mIntermediairZijkant != null)
					{
						var intermediairAfstand =
							mIntermediairZijkant.AfstandVoorkantSpouwlatBinnenkantBuitenblad;
						// Tests the cavity over the intermediate distance either side of the
						// spouwlat front, e.g. y 80 and distance 30 checks 50 to 110; if the shell
						// hinders it, EindIsolatie moves 100 along X.
						if (Invoeging.Schil.HindertSpouw(pBasis.y - intermediairAfstand,
							    pBasis.y + intermediairAfstand))
						{
							eind += (DhGeometrie.DhGePunt)(100 * richting);
							Verjonging.IsNodig = true;
							punten.ZetPunt(InvoegPuntType.EindIsolatie, eind);
						}
					}

					if (mOmzettenMag && mOmzetAfstand > 0 && Invoeging.Schil.HindertSpouw(0, mOmzetAfstand + 20))
					{
						var dikte = Invoeging.Schil.GeefBuitenbladDikte();
						var oBinnen = punten.GeefPunt(InvoegPuntType.BinnenkantBuitenblad);
						// Caps EindIsolatie x at -(outer leaf thickness - X of
						// BinnenkantBuitenblad + 20), e.g. thickness 100 and X 90 give -30, so x
						// -10 becomes -30; the cap only ever lowers x.
						var afm = dikte - richting.InProduct(oBinnen) + 20;
						if (eind.x > -afm)
						{
							eind.x = -afm;
							Verjonging.IsNodig = true;
							punten.ZetPunt(InvoegPuntType.EindIsolatie, eind);
						}
					}
					var dhw = Invoeging.Schil.GeefBinnenbladDikte();
					var dht = Invoeging.Schil.Dikte;
					// The hindrance check covers the inner leaf's thickness at the back of the
					// shell, and x is capped at -(inner leaf thickness - X of
					// BuitenkantBinnenblad).
					if (mOmzettenMagBinnen && mOmzetAfstandBinnen > 0 &&
					    Invoeging.Schil.HindertSpouw(dht - dhw, dht))
					{
						var oBinnen = punten.GeefPunt(InvoegPuntType.BuitenkantBinnenblad);
						var afm = dhw - richting.InProduct(oBinnen);
						if (eind.x > -afm)
						{
							eind.x = -afm;
							Verjonging.IsNodig = true;
							punten.ZetPunt(InvoegPuntType.EindIsolatie, eind);
						}
					}
				}
			}
			return punten;
		}

		public override void VoegGeometrieToe(DhGeometrie.DhGeGeometrie Container, DhInvoeging Invoeging,
			DhInvoegPunten OplossingPunten)
		{
			// Hole-only sides add no geometry.
			if (Oplossing == OplossingsType.AlleenGat)
			{
				return;
			}
			if (mIntermediairZijkant != null)
			{
				mIntermediairZijkant.VoegGeometrieToe(Container, this, OplossingPunten, ExtrusieSegment);
			}
			// The lath gets this side so it can use its knoop line and extrusion segment.
			if (Aftimmerlat != null)
			{
				Aftimmerlat.VoegGeometrieToe(Container, this, OplossingPunten, ExtrusieSegment);
			}
			// Allemaal na de invoeging en intermediairen zodat verjonging een eventuele omzetting kan meepakken
			if (Verjonging != null && Verjonging.IsNodig)
			{
				Verjonging.VoegGeometrieToe(Container, Invoeging.Schil, OplossingPunten);
			}
		}

		/// <summary>
		/// Reading of the side's properties from the connection instance is left to
		/// DhInvoegMagazijn.
		/// </summary>
		public override void LeesKant(DhObject.DhInstantie Aansluiting)
		{
			DhInvoegMagazijn.LeesInvoegZijkant(this, Aansluiting);
		}
	}
}
