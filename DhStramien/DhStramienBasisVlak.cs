using DhGeometrie;

namespace DhStramien
{
	/// <summary>
	/// The grid plane a construction lies in: its normal (0 = X, 1 = Y, 2 = Z) and the grid
	/// coordinate along that normal. Two constructions on the same plane give equal planes.
	/// </summary>
	public class DhStramienBasisVlak
	{
		private int mNormaal;
		private double mHoogte;

		public DhStramienBasisVlak(int _Normaal, DhStramienPunt Punt)
		{
			mNormaal = _Normaal;
			switch (_Normaal)
			{
				case 0: mHoogte = Punt.x; break;
				case 1: mHoogte = Punt.y; break;
				default: mHoogte = Punt.z; break;
			}
		}

		public int Normaal
		{
			get { return mNormaal; }
		}

		public double Hoogte
		{
			get { return mHoogte; }
		}

		public override bool Equals(object Ander)
		{
			DhStramienBasisVlak AnderVlak = Ander as DhStramienBasisVlak;
			return AnderVlak != null && AnderVlak.mNormaal == mNormaal && AnderVlak.mHoogte == mHoogte;
		}

		public override int GetHashCode()
		{
			return mNormaal.GetHashCode() ^ mHoogte.GetHashCode();
		}

		/// <summary>
		/// The plane in world coordinates, with its origin at the grid origin projected on the plane.
		/// Local x and y follow the grid axes: Y and Z for normal X, X and Z for normal Y, X and Y
		/// for normal Z.
		/// </summary>
		public DhGeBasisVlakPlat NaarGeometrie(DhStramienObject Stramien)
		{
			DhStramienPunt Punt = new DhStramienPunt();
			switch (mNormaal)
			{
				case 0:
					Punt.x = mHoogte;
					return new DhGeBasisVlakPlat(new DhGeRichting(0, 1, 0), new DhGeRichting(0, 0, 1), Stramien.GeefStramienPuntLokatie(Punt));
				case 1:
					Punt.y = mHoogte;
					return new DhGeBasisVlakPlat(new DhGeRichting(1, 0, 0), new DhGeRichting(0, 0, 1), Stramien.GeefStramienPuntLokatie(Punt));
				default:
					Punt.z = mHoogte;
					return new DhGeBasisVlakPlat(new DhGeRichting(1, 0, 0), new DhGeRichting(0, 1, 0), Stramien.GeefStramienPuntLokatie(Punt));
			}
		}
	}
}
