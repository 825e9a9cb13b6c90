/*
 * A grid cell with an integer origin. Its default name comes from its coordinates, and its box is
 * the unit cube from Van. The XML form holds the origin, the name and only the name of the group.
 */
using System.Xml;
using LorsaLin;

namespace DhStramien
{
	/// <summary>
	/// A cell of the grid: the box from Van to Van + (1,1,1), in one cell group.
	/// </summary>
	public class DhStramienCel : DhBasisObject
	{
		private DhStramienPunt mVan;
		private string mNaam;
		private DhStramienCelGroep mGroep;

		public DhStramienCel()
		{
			mVan = new DhStramienPunt();
			mNaam = "";
			mGroep = null;
		}

		public DhStramienCel(int _VanX, int _VanY, int _VanZ)
		{
			mVan = new DhStramienPunt(_VanX, _VanY, _VanZ);
			// For example, (2,0,1) gives "C-2-0-1".
			mNaam = "C-" + _VanX + "-" + _VanY + "-" + _VanZ;
			mGroep = null;
		}

		public int VanX
		{
			// The cast is exact because the origin is only ever built from ints, in the
			// constructor and in XmlRead.
			get { return (int)mVan.x; }
		}

		public int VanY
		{
			get { return (int)mVan.y; }
		}

		public int VanZ
		{
			get { return (int)mVan.z; }
		}

		public DhStramienPunt Van
		{
			// This returns the stored point itself, so changing it moves the cell.
			get { return mVan; }
		}

		public DhStramienPunt Tot
		{
			// A new point on each call, so changing it leaves the cell unchanged.
			get { return new DhStramienPunt(mVan.x + 1, mVan.y + 1, mVan.z + 1); }
		}

		public string Naam
		{
			get { return mNaam; }
			set { mNaam = value; }
		}

		public DhStramienCelGroep Groep
		{
			get { return mGroep; }
			set { mGroep = value; }
		}

		public DhStramienBoundingBox BepaalStramienBoundingBox()
		{
			// For example, Van (2,0,1) gives x 2..3, y 0..1 and z 1..2.
			return new DhStramienBoundingBox(mVan, Tot);
		}

		/// <summary>
		/// Only the group name is written; the grid links the cell to its group object on reading.
		/// </summary>
		public override void XmlWrite(XmlNode ParentNode)
		{
			XmlElement node = DhXml.XmlCreateElement(ParentNode, "DhStramienCel");
			DhXml.XmlWriteVersion(node, 1);
			DhXml.XmlWriteAttribute(node, "VanX", VanX);
			DhXml.XmlWriteAttribute(node, "VanY", VanY);
			DhXml.XmlWriteAttribute(node, "VanZ", VanZ);
			DhXml.XmlWriteAttribute(node, "Naam", mNaam);
			// Both constructors leave mGroep null, so Groep must be set before writing.
			DhXml.XmlWriteAttribute(node, "CelGroep", mGroep.Naam);
		}

		public override void XmlRead(XmlNode Node)
		{
			XmlElement node = DhXml.XmlGetElement(Node);
			// Below version 1, the fields keep their constructed values.
			if (DhXml.XmlReadVersion(node, 1, "DhStramienCel") >= 1)
			{
				mVan = new DhStramienPunt(DhXml.XmlReadInt(node, "VanX", "DhStramienCel"), DhXml.XmlReadInt(node, "VanY", "DhStramienCel"), DhXml.XmlReadInt(node, "VanZ", "DhStramienCel"));
				mNaam = DhXml.XmlReadString(node, "Naam", "DhStramienCel");
				// This is a new group object made from the name alone, not the grid's own group.
				mGroep = new DhStramienCelGroep(DhXml.XmlReadString(node, "CelGroep", "DhStramienCel"));
			}
		}
	}
}
