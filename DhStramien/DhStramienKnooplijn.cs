/*
 * Represents a knot line, a unit segment that starts at a Stramien point Van and runs one step
 * along axis Richting (0 X, 1 Y, 2 Z). It can be built from a model building object or instance,
 * written back to it, removed from the model, compared by database id and saved to XML. If the
 * object is a DhInstantie, values are read and written on the instance itself. Otherwise they go
 * to its first DhKenmerk, with its first DhDeelObject passed alongside. Tot is computed each time
 * it is read and is never stored.
 */
using System;
using DhObject;
using LorsaLin;
using DorviNo;

namespace DhStramien
{
	public class DhStramienKnooplijn : DhBasisObject
	{
		private DhStramienPunt			mVan;
		private int						mRichting;
		private string					mNaam;
		private DhBouwObject			mBouwObject;
		private DhInstantie				mInstantie;
		private DhKenmerk				mKenmerk;

		/// <summary>
		/// Indexed by Richting to give the first character of the standard name, so Richting must
		/// be 0, 1 or 2 wherever that name is built.
		/// </summary>
		private const string mRichtingString = "XYZ";

		public DhStramienKnooplijn()
		{
			mVan = new DhStramienPunt();
			mRichting = 0;
			mNaam = "";
			mBouwObject = null;
			mInstantie = null;
			mKenmerk = null;
		}

		/// <summary>
		/// Example: Richting 1 and Van (2,0,5) give the name "Y-2-0-5".
		/// </summary>
		public DhStramienKnooplijn(int _Richting, int _VanX, int _VanY, int _VanZ)
		{
			mVan = new DhStramienPunt(_VanX, _VanY, _VanZ);
			mRichting = _Richting;
			mNaam = GeefStandaardNaam();
			mBouwObject = null;
			mInstantie = null;
			mKenmerk = null;
		}

		/// <summary>
		/// The [0] lookups need the object to have at least one DhKenmerk and one DhDeelObject.
		/// Each coordinate item and the direction item are read through ZekerItem with a default of
		/// 0.
		/// </summary>
		public DhStramienKnooplijn(DhBouwObject _DbObject)
		{
			if (_DbObject is DhInstantie)
			{
				mInstantie = (_DbObject as DhInstantie);
				mBouwObject = mInstantie.Model[mInstantie.BronVerwijzing] as DhBouwObject;
			}
			else
			{
				mBouwObject = _DbObject;
				mInstantie = null;
			}

			DhDbObjectenLijst l = _DbObject.GeefDeelObjecten(DhDbKlasseEnum.DhKenmerk);
			mKenmerk = l[0] as DhKenmerk;

			DhDbObject d = _DbObject.GeefDeelObjecten(DhDbKlasseEnum.DhDeelObject)[0] as DhDeelObject;

			DhDbObject	g;
			DhDbObject	h;
			// A plain building object is read through its DhKenmerk with the DhDeelObject
			// alongside; an instance is read on itself with no sub-object.
			if (mInstantie == null)
			{
				h = mKenmerk;
				g = d;
			}
			else
			{
				h = mInstantie;
				g = null;
			}

			int vanx = (int)DhStramienDb.ZekerItem(h, "vanx", eItemWaardeType.DhInt, 0, g).Waarde;
			int vany = (int)DhStramienDb.ZekerItem(h, "vany", eItemWaardeType.DhInt, 0, g).Waarde;
			int vanz = (int)DhStramienDb.ZekerItem(h, "vanz", eItemWaardeType.DhInt, 0, g).Waarde;
			mVan = new DhStramienPunt(vanx, vany, vanz);

			DhItem i = DhStramienDb.ZekerItem(h, "stramien richting", eItemWaardeType.DhInt, 0, g);
			mRichting = (int)i.Waarde;

			mNaam = mKenmerk.Naam;
		}

		public int Richting
		{
			get { return mRichting; }
		}

		public double VanX
		{
			get { return mVan.x; }
		}

		public double VanY
		{
			get { return mVan.y; }
		}

		public double VanZ
		{
			get { return mVan.z; }
		}

		public DhStramienPunt Van
		{
			get { return mVan; }
		}

		/// <summary>
		/// Example: Richting 2 and Van (1,1,1) give Tot (1,1,2). Any other Richting leaves Tot
		/// equal to Van.
		/// </summary>
		public DhStramienPunt Tot
		{
			get
			{
				int dx = 0, dy = 0, dz = 0;

				switch (mRichting)
				{
					case 0: dx = 1; break;
					case 1: dy = 1; break;
					case 2: dz = 1; break;
				}

				return new DhStramienPunt(mVan.x + dx, mVan.y + dy, mVan.z + dz);
			}
		}

		public string Naam
		{
			get { return mNaam; }
			set { mNaam = value; }
		}

		public DhBouwObject BouwObject
		{
			get { return mBouwObject; }
		}
		public DhInstantie Instantie
		{
			get { return mInstantie; }
		}
		public DhKenmerk Kenmerk
		{
			get { return mKenmerk; }
		}

		#region Xml lezen en schrijven

		const int LaatsteVersie = 1;

		public override void XmlWrite(System.Xml.XmlNode ParentNode)
		{
			System.Xml.XmlElement ThisElement = DhXml.XmlCreateElement(ParentNode, "DhStramienKnooplijn");
			DhXml.XmlWriteVersion(ThisElement, LaatsteVersie);
			DhXml.XmlWriteAttribute(ThisElement, "VanX", mVan.x);
			DhXml.XmlWriteAttribute(ThisElement, "VanY", mVan.y);
			DhXml.XmlWriteAttribute(ThisElement, "VanZ", mVan.z);
			DhXml.XmlWriteAttribute(ThisElement, "Richting", mRichting);
			DhXml.XmlWriteAttribute(ThisElement, "Naam", mNaam);
		}

		/// <summary>
		/// Reading from XML sets only the position, direction and name; the links to the model are
		/// left as they were.
		/// </summary>
		public override void XmlRead(System.Xml.XmlNode Node)
		{
			System.Xml.XmlElement ThisElement = DhXml.XmlGetElement(Node);
			int Versie = DhXml.XmlReadVersion(ThisElement, LaatsteVersie, "DhStramienKnooplijn");

			if (Versie >= 1)
			{
				mVan = new DhStramienPunt();
				mVan.x	 = DhXml.XmlReadInt(ThisElement, "VanX", "DhStramienKnooplijn");
				mVan.y   = DhXml.XmlReadInt(ThisElement, "VanY", "DhStramienKnooplijn");
				mVan.z   = DhXml.XmlReadInt(ThisElement, "VanZ", "DhStramienKnooplijn");
				mRichting = DhXml.XmlReadInt(ThisElement, "Richting", "DhStramienKnooplijn");
				mNaam = DhXml.XmlReadString(ThisElement, "Naam", "DhStramienKnooplijn");
			}
		}

		/// <summary>
		/// True for two lines on the same axis that share an end, so they form one straight run; a
		/// line is also in line with itself.
		/// </summary>
		public bool LigtInVerlengde(DhStramienKnooplijn Andere)
		{
			if (mRichting != Andere.mRichting) return false;
			if (mVan.Equals(Andere.mVan)) return true;
			if (mVan.Equals(Andere.Tot)) return true;
			if (Tot.Equals(Andere.mVan)) return true;
			if (Tot.Equals(Andere.Tot)) return true;
			return false;
		}

		/// <summary>
		/// Rebinds this line to the given object in the same way as the model constructor. It then
		/// writes the coordinates, the direction and the name, marking each item and the DhKenmerk
		/// DhGewijzigd.
		/// </summary>
		public void SchrijfNaarModel(DhBouwObject _DbObject)
		{
			if (_DbObject is DhInstantie)
			{
				mInstantie = (_DbObject as DhInstantie);
				mBouwObject = mInstantie.Model[mInstantie.BronVerwijzing] as DhBouwObject;
			}
			else
			{
				mBouwObject = _DbObject;
				mInstantie = null;
			}

			DhDbObjectenLijst l = _DbObject.GeefDeelObjecten(DhDbKlasseEnum.DhKenmerk);
			mKenmerk = l[0] as DhKenmerk;

			DhDbObject d = _DbObject.GeefDeelObjecten(DhDbKlasseEnum.DhDeelObject)[0] as DhDeelObject;

			DhDbObject	g;
			DhDbObject	h;

			if (mInstantie == null)
			{
				h = mKenmerk;
				g = d;
			}
			else
			{
				h = mInstantie;
				g = null;
			}

			DhItemEigenschap a = DhStramienDb.ZekerItem(h, "vanx", eItemWaardeType.DhInt, 0, g);
			a.Waarde = (int)mVan.x;
			a.WijzigStatus = eWijzigStatus.DhGewijzigd;

			DhItemEigenschap b = DhStramienDb.ZekerItem(h, "vany", eItemWaardeType.DhInt, 0, g);
			b.Waarde = (int)mVan.y;
			b.WijzigStatus = eWijzigStatus.DhGewijzigd;

			DhItemEigenschap c = DhStramienDb.ZekerItem(h, "vanz", eItemWaardeType.DhInt, 0, g);
			c.Waarde = (int)mVan.z;
			c.WijzigStatus = eWijzigStatus.DhGewijzigd;

			DhItemEigenschap i = DhStramienDb.ZekerItem(h, "stramien richting", eItemWaardeType.DhInt, 0, g);
			i.Waarde = mRichting;
			i.WijzigStatus = eWijzigStatus.DhGewijzigd;

			mKenmerk.Naam = Naam;
			mKenmerk.WijzigStatus = eWijzigStatus.DhGewijzigd;
		}

		/// <summary>
		/// For an instance, only the instance is removed. Otherwise the building object and the
		/// DhKenmerk are each removed, but only while they can still be found in their model by
		/// ObjectId.
		/// </summary>
		public void VerwijderUitModel()
		{
			if (mInstantie != null)
			{
				if (mInstantie.Model[mInstantie.ObjectId] != null)
				{
					mInstantie.Model.VerwijderObject(mInstantie.ObjectId);
				}
			}
			else
			{
				if (mBouwObject != null)
				{
					if (mBouwObject.Model[mBouwObject.ObjectId] != null)
					{
						mBouwObject.Model.VerwijderObject(mBouwObject.ObjectId);
					}
				}
				if (mKenmerk != null)
				{
					if (mKenmerk.Model[mKenmerk.ObjectId] != null)
					{
						mKenmerk.Model.VerwijderObject(mKenmerk.ObjectId);
					}
				}
			}
		}

		/// <summary>
		/// False when either line has no building object. Each side is compared by its instance's
		/// id when it has an instance, and otherwise by its building object's id.
		/// </summary>
		public bool EqualsIdsInDb(DhStramienKnooplijn	Knooplijn)
		{
			Guid	idThis;
			Guid	idOther;

			if ((this.mBouwObject == null) || (Knooplijn.mBouwObject == null)) return false;

			if (this.mInstantie != null)			idThis = this.mInstantie.ObjectId;
			else									idThis = this.mBouwObject.ObjectId;

			if (Knooplijn.mInstantie != null)		idOther = Knooplijn.mInstantie.ObjectId;
			else									idOther = Knooplijn.mBouwObject.ObjectId;

			return idThis.Equals(idOther);
		}
		#endregion

		#region Private functies

		private string GeefStandaardNaam()
		{
			return mRichtingString[mRichting] + "-" + mVan.x.ToString() + "-" + mVan.y.ToString() + "-" + mVan.z.ToString();
		}
		#endregion

	}
}
