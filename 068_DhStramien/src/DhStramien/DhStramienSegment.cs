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
