/*
 * Wraps a construction that bounds a space from above and answers geometric questions about its
 * outline. WandelOverPlafond chooses which way round the construction's outer outline to walk
 * between two points. DhRuimteDakvlak adds a bounding box and LigtBoven, which tests whether the
 * construction lies above a given surface. IsGebruiktAlsPlafond is only stored here.
 */
using System.Collections.Generic;
using System.Linq;
using DhGeometrie;

namespace Stramien.Ruimte
{
	public class DhRuimteBovenBegrenzer
	{
		private DhRuimteConstructie mRuimteConstructie;
		private bool mIsGebruiktAlsPlafond;

		public DhRuimteBovenBegrenzer()
		{
			mRuimteConstructie = null;
			mIsGebruiktAlsPlafond = false;
		}
		public DhRuimteBovenBegrenzer(DhRuimteConstructie _RuimteConstructie)
		{
			mRuimteConstructie = _RuimteConstructie;
			mIsGebruiktAlsPlafond = false;
		}

		public DhRuimteConstructie RuimteConstructie
		{
			get
			{
				return mRuimteConstructie;
			}
		}
		public bool IsGebruiktAlsPlafond
		{
			get
			{
				return mIsGebruiktAlsPlafond;
			}
			set
			{
				mIsGebruiktAlsPlafond = value;
			}
		}
		/// <summary>
		/// Geef de meetlijn die rand de plafond ruimtebegrenzer volgt als oriëntatie van kant van gevel overeenkomt met KijkRichting
		/// </summary>
		public List<DhGeSegment> WandelOverPlafond(DhGePunt Van, DhGePunt Tot, DhGePunt MisPunt, DhGeOppervlak ProjectieOppervlak)
		{
			DhGePolygoon omtrekPlafond = mRuimteConstructie.Oppervlak.GlobaleBuitenkant;
			double vanPositie = ((DhGePolylijn)omtrekPlafond).Lengte(Van);
			double totPositie = ((DhGePolylijn)omtrekPlafond).Lengte(Tot);
			double misPositie = ((DhGePolylijn)omtrekPlafond).Lengte(MisPunt);
			// Positions are lengths along the outline, and a value below minus the tolerance means
			// the point is not on it; then the straight segment Van–Tot is returned instead of a
			// walk.
			if ((vanPositie < -DhGeRichting.HoekTolerantie) || (totPositie < -DhGeRichting.HoekTolerantie) || (misPositie < -DhGeRichting.HoekTolerantie))
			{
				return new List<DhGeSegment>() { new DhGeLijnSegment(Van, Tot) };
			}

			// Cutting between the two positions in both directions gives the two candidate paths
			// from Van to Tot.
			DhGePolylijn wandelOmtrekPositief = omtrekPlafond.Fragmenteer(1, vanPositie, totPositie);
			DhGePolylijn wandelOmtrekNegatief = omtrekPlafond.Fragmenteer(-1, vanPositie, totPositie);

			// Each path counts its points whose projection onto the base plane of
			// ProjectieOppervlak falls outside that surface, and the lower count wins: for
			// example, 2 outside on the positive path against 0 on the negative path returns the
			// negative path.
			int positief = 0;
			int negatief = 0;
			foreach (var wandelPunt in wandelOmtrekPositief.PolylijnPunten)
			{
				DhGePunt projectatie = ProjectieOppervlak.BasisVlak.Projecteer(wandelPunt);
				if (!ProjectieOppervlak.PuntOp(projectatie))
				{
					positief += 1;
				}
			}
			foreach (var wandelPunt in wandelOmtrekNegatief.PolylijnPunten)
			{
				DhGePunt projectatie = ProjectieOppervlak.BasisVlak.Projecteer(wandelPunt);
				if (!ProjectieOppervlak.PuntOp(projectatie))
				{
					negatief += 1;
				}
			}
			// On a tie MisPunt decides, and the path that contains it is rejected.
			if (positief == negatief)
			{
				if (wandelOmtrekPositief.PuntOp(MisPunt) >= 0)
				{
					return wandelOmtrekNegatief.Segmenten.ToList();
				}
				else
				{
					return wandelOmtrekPositief.Segmenten.ToList();
				}
			}
			else if (positief < negatief)
			{
				return wandelOmtrekPositief.Segmenten.ToList();
			}
			else
			{
				return wandelOmtrekNegatief.Segmenten.ToList();
			}
		}
	}
	public class DhRuimteDakvlak : DhRuimteBovenBegrenzer
	{
		private DhGeBoundingBox mBoundingBox;

		public DhRuimteDakvlak()
		{
			mBoundingBox = new DhGeBoundingBox();
		}
		public DhRuimteDakvlak(DhRuimteConstructie _RuimteConstructie) : base(_RuimteConstructie)
		{
			mBoundingBox = _RuimteConstructie.Oppervlak.BoundingBox;
		}

		public DhGeBoundingBox BoundingBox
		{
			get
			{
				return mBoundingBox;
			}
		}

		public bool LigtBoven(DhGeOppervlak Oppervlak, DhGeBoundingBox BBoxOppervlak)
		{
			//Eerst willen we quick uitsluiten waar geen plafond boven oppervlak lliggen kan, aan de hand van boundingsboxes
			if (mBoundingBox.XMin >= BBoxOppervlak.XMax) return false;
			if (mBoundingBox.XMax <= BBoxOppervlak.XMin) return false;
			if (mBoundingBox.YMin >= BBoxOppervlak.YMax) return false;
			if (mBoundingBox.YMax <= BBoxOppervlak.YMin) return false;
			if (mBoundingBox.ZMin >= BBoxOppervlak.ZMax) return false;
			// Only outline points that are not on the roof surface itself are tested, and the
			// first one that yields a roof point decides the result.
			foreach (var buitenpunt in ((DhGePolylijn)Oppervlak.GlobaleBuitenkant).PolylijnPunten)
			{
				if (!RuimteConstructie.Oppervlak.PuntOp(buitenpunt))
				{
					DhGePunt plafondPunt = null;
					// For a flat box the roof point is the vertical projection at ZMin, kept only
					// if it lies on the roof surface; otherwise a vertical line over the box's Z
					// range is intersected with the surface and the first hit is used.
					if (mBoundingBox.Diepte < DhGePunt.PuntTolerantie)
					{
						plafondPunt = new DhGePunt(buitenpunt.x, buitenpunt.y, mBoundingBox.ZMin);
						if (!RuimteConstructie.Oppervlak.PuntOp(plafondPunt))
						{
							plafondPunt = null;
						}
					}
					else
					{

						DhGePunt lichtPunt = new DhGePunt(buitenpunt.x, buitenpunt.y, mBoundingBox.ZMin);
						DhGePunt donkerPunt = new DhGePunt(buitenpunt.x, buitenpunt.y, mBoundingBox.ZMax);
						DhGePolylijn lichtstraal = new DhGePolylijn(lichtPunt, donkerPunt);
						DhGePunten snijPunten = RuimteConstructie.Oppervlak.Snij(lichtstraal);
						if (snijPunten.Count > 0)
						{
							plafondPunt = snijPunten[0];
						}
					}
					if ((object)plafondPunt != null)
					{
						// The result is true only when the roof point is strictly higher; if no
						// outline point yields a roof point, the method returns false.
						if (plafondPunt.z > buitenpunt.z)
						{
							return true;
						}
						else
						{
							return false;
						}
					}
				}
			}
			return false;
		}
	}
}
