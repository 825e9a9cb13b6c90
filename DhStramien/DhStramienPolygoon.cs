using System.Collections.Generic;
using System.Linq;
using System.Xml;
using LorsaLin;
using DhGeometrie;

namespace DhStramien
{
	/// <summary>
	/// A closed outline of grid locations. Segment i runs from location i to the next one, the
	/// last back to the first.
	/// </summary>
	public class DhStramienPolygoon : DhBasisObject
	{
		private List<DhStramienLokatie> mLokaties;
		private const string mKlasseNaam = "DhStramien.DhStramienPolygoon";

		public DhStramienPolygoon()
		{
			mLokaties = new List<DhStramienLokatie>();
		}

		public DhStramienPolygoon(List<DhStramienLokatie> Lokaties)
		{
			mLokaties = new List<DhStramienLokatie>(Lokaties);
		}

		/// <summary>
		/// The rectangle with Van and Tot as opposite corners: horizontal when both lie at the same
		/// height, else upright from the line Van-Tot in plan.
		/// </summary>
		public DhStramienPolygoon(DhStramienLokatie Van, DhStramienLokatie Tot)
		{
			bool Horizontaal = Van.Punt.z == Tot.Punt.z && Van.Offset.z == Tot.Offset.z && Van.ExpressieZ == Tot.ExpressieZ;
			DhStramienLokatie Hoek1 = new DhStramienLokatie(Van);
			DhStramienLokatie Hoek3 = new DhStramienLokatie(Van);
			Hoek1.VervangCoordinaat(0, Tot);
			if (Horizontaal)
			{
				Hoek3.VervangCoordinaat(1, Tot);
			}
			else
			{
				Hoek1.VervangCoordinaat(1, Tot);
				Hoek3.VervangCoordinaat(2, Tot);
			}
			mLokaties = new List<DhStramienLokatie> { Van, Hoek1, Tot, Hoek3 };
		}

		public List<DhStramienLokatie> Lokaties
		{
			get { return mLokaties; }
		}

		public int Count
		{
			get { return mLokaties.Count; }
		}

		public DhStramienSegment this[int Index]
		{
			get { return new DhStramienLijnSegment(mLokaties[Index], mLokaties[(Index + 1) % mLokaties.Count]); }
		}

		public List<DhStramienSegment> Segmenten
		{
			get { return Enumerable.Range(0, mLokaties.Count).Select(i => this[i]).ToList(); }
		}

		public void ZetMethode(int Index, int Richting, DhStramienMethode Methode)
		{
			switch (Richting)
			{
				case 0: mLokaties[Index].MethodeX = Methode; break;
				case 1: mLokaties[Index].MethodeY = Methode; break;
				case 2: mLokaties[Index].MethodeZ = Methode; break;
				default: throw new DhException("ik vind drie dimensies al moeilijk genoeg");
			}
		}

		public DhStramienPolygoon DraaiOm()
		{
			List<DhStramienLokatie> Omgedraaid = new List<DhStramienLokatie>(mLokaties);
			Omgedraaid.Reverse();
			return new DhStramienPolygoon(Omgedraaid);
		}

		/// <summary>
		/// True when both ends of the segment lie on one side of this outline.
		/// </summary>
		public bool SegmentOp(DhStramienSegment Segment)
		{
			return Segmenten.Any(s => s.PuntOp(Segment.BeginPunt) && s.PuntOp(Segment.EindPunt));
		}

		public DhStramienBoundingBox BerekenBoundingBox()
		{
			DhStramienBoundingBox BB = new DhStramienBoundingBox();
			foreach (DhStramienLokatie Lokatie in mLokaties) BB.Verenig(Lokatie.Punt);
			return BB;
		}

		/// <summary>
		/// The closed world polygon of the locations in the grid with the given parameters.
		/// </summary>
		public DhGePolygoon BerekenPolygoon(DhStramienObject Stramien, DhStramienParameters Parameters)
		{
			DhGePunten Punten = new DhGePunten();
			foreach (DhStramienLokatie Lokatie in mLokaties) Punten.Add(Lokatie.BerekenLokatie(Stramien, Parameters));
			DhGePolygoon Polygoon = new DhGePolygoon(Punten);
			Polygoon.Sluit();
			return Polygoon;
		}

		public override IDhBasisObject Copy()
		{
			return new DhStramienPolygoon(mLokaties.Select(l => new DhStramienLokatie(l)).ToList());
		}

		public override void XmlWrite(XmlNode ParentNode)
		{
			XmlElement Element = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
			DhXml.XmlWriteVersion(Element, 1);
			foreach (DhStramienLokatie Lokatie in mLokaties) Lokatie.XmlWrite(Element);
		}

		public override void XmlRead(XmlNode Node)
		{
			XmlElement Element = DhXml.XmlGetElement(Node);
			mLokaties = new List<DhStramienLokatie>();
			if (DhXml.XmlReadVersion(Element, 1, mKlasseNaam) >= 1)
			{
				foreach (XmlNode LokatieNode in Element.ChildNodes)
				{
					DhStramienLokatie Lokatie = new DhStramienLokatie();
					Lokatie.XmlRead(LokatieNode);
					mLokaties.Add(Lokatie);
				}
			}
		}
	}
}
