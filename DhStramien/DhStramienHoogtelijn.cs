/*
 * Holds a line between two Stramien points together with a 3D offset and a height, and saves and
 * reads these values as attributes of one versioned XML element.
 */
using LorsaLin;
using DhGeometrie;
using DhObject;
using DorviNo;

namespace DhStramien
{
	public class DhStramienHoogtelijn
	{
		private DhStramienPunt			mVan;
		private DhStramienPunt			mTot;
		private DhGePunt				mOffset;
		private double					mHoogte;

		/// <summary>
		/// Every value starts at its default, so a line read from a version-0 element keeps these
		/// defaults.
		/// </summary>
		public DhStramienHoogtelijn()
		{
			mVan	= new DhStramienPunt();
			mTot	= new DhStramienPunt();
			mOffset	= new DhGePunt();
			mHoogte = 0;
		}

		public DhStramienPunt Van
		{
			get { return mVan; }			
			set { mVan = value; }			
		}

		public DhStramienPunt Tot
		{
			get { return mTot; }	
			set { mTot = value; }			
		}

		public DhGePunt Offset
		{
			get { return mOffset; }
			set { mOffset = value; }
		}

		public double Hoogte
		{
			get { return mHoogte;  }
			set { mHoogte = value; }
		}

		#region Xml lezen en schrijven

		const int LaatsteVersie = 1;

		public void XmlWrite(System.Xml.XmlNode ParentNode)
		{
			System.Xml.XmlElement ThisElement = DhXml.XmlCreateElement(ParentNode, "DhStramienHoogtelijn");
			DhXml.XmlWriteVersion(ThisElement, LaatsteVersie);
			DhXml.XmlWriteAttribute(ThisElement, "VanX", mVan.x);
			DhXml.XmlWriteAttribute(ThisElement, "VanY", mVan.y);
			DhXml.XmlWriteAttribute(ThisElement, "VanZ", mVan.z);
			DhXml.XmlWriteAttribute(ThisElement, "TotX", mTot.x);
			DhXml.XmlWriteAttribute(ThisElement, "TotY", mTot.y);
			DhXml.XmlWriteAttribute(ThisElement, "TotZ", mTot.z);
			DhXml.XmlWriteAttribute(ThisElement, "OffsetX", mOffset.x);
			DhXml.XmlWriteAttribute(ThisElement, "OffsetY", mOffset.y);
			DhXml.XmlWriteAttribute(ThisElement, "OffsetZ", mOffset.z);
			DhXml.XmlWriteAttribute(ThisElement, "Hoogte", mHoogte);
		}

		/// <summary>
		/// Van, Tot and Offset are replaced by new objects, so references obtained before the read
		/// keep the old values.
		/// </summary>
		public void XmlRead(System.Xml.XmlNode Node)
		{
			System.Xml.XmlElement ThisElement = DhXml.XmlGetElement(Node);
			int Versie = DhXml.XmlReadVersion(ThisElement, LaatsteVersie, "DhStramienHoogtelijn");

			if (Versie >= 1)
			{
				mVan = new DhStramienPunt();
				// The point coordinates are read as integers, while the offset and the height are
				// read as doubles.
				mVan.x = DhXml.XmlReadInt(ThisElement, "VanX", "DhStramienHoogtelijn");
				mVan.y = DhXml.XmlReadInt(ThisElement, "VanY", "DhStramienHoogtelijn");
				mVan.z = DhXml.XmlReadInt(ThisElement, "VanZ", "DhStramienHoogtelijn");
				mTot = new DhStramienPunt();
				mTot.x = DhXml.XmlReadInt(ThisElement, "TotX", "DhStramienHoogtelijn");
				mTot.y = DhXml.XmlReadInt(ThisElement, "TotY", "DhStramienHoogtelijn");
				mTot.z = DhXml.XmlReadInt(ThisElement, "TotZ", "DhStramienHoogtelijn");
				mOffset = new DhGePunt();
				mOffset.x = DhXml.XmlReadDouble(ThisElement, "OffsetX", "DhStramienHoogtelijn");
				mOffset.y = DhXml.XmlReadDouble(ThisElement, "OffsetY", "DhStramienHoogtelijn");
				mOffset.z = DhXml.XmlReadDouble(ThisElement, "OffsetZ", "DhStramienHoogtelijn");
				mHoogte = DhXml.XmlReadDouble(ThisElement, "Hoogte", "DhStramienHoogtelijn");
			}
		}
		#endregion
	}
}
