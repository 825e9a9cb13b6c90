using System.Collections.Generic;
using System.Xml;
using LorsaLin;
using DhGeometrie;

namespace DhStramien
{
	/// <summary>
	/// Base of the grid segments: a begin and an end location; the subclasses add their own
	/// defining points and compute the world segment.
	/// </summary>
	public abstract class DhStramienSegment : DhBasisObject
	{
		private DhStramienLokatie mBeginPunt;
		private DhStramienLokatie mEindPunt;
		private const string mKlasseNaam = "DhStramien.DhStramienSegment";
		private const double mTolerantie = 0.000001;

		protected DhStramienSegment()
		{
			mBeginPunt = new DhStramienLokatie();
			mEindPunt = new DhStramienLokatie();
		}

		protected DhStramienSegment(DhStramienSegment Object) : base(Object)
		{
			mBeginPunt = new DhStramienLokatie(Object.mBeginPunt);
			mEindPunt = new DhStramienLokatie(Object.mEindPunt);
		}

		protected DhStramienSegment(DhStramienLokatie Begin, DhStramienLokatie Eind)
		{
			mBeginPunt = Begin;
			mEindPunt = Eind;
		}

		public DhStramienLokatie BeginPunt
		{
			get { return mBeginPunt; }
			set { mBeginPunt = value; }
		}

		public DhStramienLokatie EindPunt
		{
			get { return mEindPunt; }
			set { mEindPunt = value; }
		}

		public abstract List<DhStramienLokatie> GeefBepalendePunten();

		public abstract DhGeSegment BerekenSegment(DhStramienObject Stramien, DhStramienParameters Parameters);

		/// <summary>
		/// Without a rule of its own a segment holds only its defining points.
		/// </summary>
		public virtual bool PuntOp(DhStramienLokatie Lokatie)
		{
			return GeefBepalendePunten().Exists(p => p.Punt.Equals(Lokatie.Punt));
		}

		/// <summary>
		/// Same kind of segment with the same defining points, in the same or the reverse order.
		/// </summary>
		public bool IsGelijkOfOmgedraaid(DhStramienSegment Ander)
		{
			List<DhStramienLokatie> Punten = GeefBepalendePunten();
			List<DhStramienLokatie> AnderePunten = Ander.GeefBepalendePunten();
			if (GetType() != Ander.GetType() || Punten.Count != AnderePunten.Count) return false;
			bool Gelijk = true;
			bool Omgedraaid = true;
			for (int i = 0; i < Punten.Count; i++)
			{
				Gelijk &= Punten[i].Equals(AnderePunten[i]);
				Omgedraaid &= Punten[i].Equals(AnderePunten[Punten.Count - 1 - i]);
			}
			return Gelijk || Omgedraaid;
		}

		/// <summary>
		/// True when the grid points of the other segment lie on the line through this segment and
		/// the two overlap over more than a point.
		/// </summary>
		public bool ValtSamenMet(DhStramienSegment Ander)
		{
			DhStramienPunt B = BeginPunt.Punt;
			double dx = EindPunt.Punt.x - B.x, dy = EindPunt.Punt.y - B.y, dz = EindPunt.Punt.z - B.z;
			double Lengte2 = dx * dx + dy * dy + dz * dz;
			if (Lengte2 == 0) return false;
			double[] t = new double[2];
			DhStramienPunt[] Punten = { Ander.BeginPunt.Punt, Ander.EindPunt.Punt };
			for (int i = 0; i < 2; i++)
			{
				double px = Punten[i].x - B.x, py = Punten[i].y - B.y, pz = Punten[i].z - B.z;
				double cx = py * dz - pz * dy, cy = pz * dx - px * dz, cz = px * dy - py * dx;
				if ((cx * cx + cy * cy + cz * cz) / Lengte2 > mTolerantie * mTolerantie) return false;
				t[i] = (px * dx + py * dy + pz * dz) / Lengte2;
			}
			return System.Math.Min(1, System.Math.Max(t[0], t[1])) - System.Math.Max(0, System.Math.Min(t[0], t[1])) > mTolerantie;
		}

		/// <summary>
		/// A grid segment with the coordinates of a geometric segment as grid points; an arc keeps
		/// its intermediate point.
		/// </summary>
		public static DhStramienSegment UitGeometrischSegment(DhGeSegment Segment)
		{
			if (Segment is DhGeBoogSegment Boog)
			{
				return new DhStramienBoogSegment(NaarLokatie(Boog.BeginPunt), NaarLokatie(Boog.TussenPunt), NaarLokatie(Boog.EindPunt));
			}
			return new DhStramienLijnSegment(NaarLokatie(Segment.BeginPunt), NaarLokatie(Segment.EindPunt));
		}

		private static DhStramienLokatie NaarLokatie(DhGePunt Punt)
		{
			return new DhStramienLokatie(new DhStramienPunt(Punt.x, Punt.y, Punt.z));
		}

		public override void XmlWrite(XmlNode ParentNode)
		{
			XmlElement Element = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
			DhXml.XmlWriteVersion(Element, 1);
			mBeginPunt.XmlWrite(DhXml.XmlCreateElement(Element, "BeginPunt"));
			mEindPunt.XmlWrite(DhXml.XmlCreateElement(Element, "EindPunt"));
		}

		public override void XmlRead(XmlNode Node)
		{
			XmlElement Element = DhXml.XmlGetElement(Node);
			if (DhXml.XmlReadVersion(Element, 1, mKlasseNaam) >= 1)
			{
				mBeginPunt = new DhStramienLokatie();
				mBeginPunt.XmlRead(DhXml.XmlGetElement(Element, "BeginPunt", mKlasseNaam).FirstChild);
				mEindPunt = new DhStramienLokatie();
				mEindPunt.XmlRead(DhXml.XmlGetElement(Element, "EindPunt", mKlasseNaam).FirstChild);
			}
		}
	}
}
