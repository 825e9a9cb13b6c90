using System;
using System.Runtime.InteropServices;
using System.Xml;

namespace LorsaLin
{
	/// <summary>
	/// Hoe een overschrijding van het bereik van een kategorie teruggekoppeld wordt.
	/// </summary>
	[Guid("2D2D9E1B-1DBD-4570-96D4-E631B0DBE4DA"), ClassInterface(ClassInterfaceType.None)]
	public class DhBereikOptie : DhBasisObject
	{
		#region constructors

		public DhBereikOptie()
		{
			mKategorie = eBereikKategorie.DhVoldoetNiet;
			mTerugkoppeling = eBereikTerugkoppeling.DhWeigeren;
		}

		#endregion

		#region properties

		/// <summary>
		/// De kategorie waar deze optie voor geldt.
		/// </summary>
		public eBereikKategorie Kategorie
		{
			get
			{
				return(mKategorie);
			}
			set
			{
				mKategorie = value;
			}
		}

		/// <summary>
		/// De terugkoppeling bij een waarde buiten het bereik van die kategorie.
		/// </summary>
		public eBereikTerugkoppeling Terugkoppeling
		{
			get
			{
				return(mTerugkoppeling);
			}
			set
			{
				mTerugkoppeling = value;
			}
		}

		#endregion

		#region IDhBasisObject-XML

		/// <summary>
		/// The element carries the class name, so the list reads it back through DhRegistratie;
		/// the base class data is the first child.
		/// </summary>
		public override void XmlWrite(XmlNode ParentNode)
		{
			XmlElement node = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
			DhXml.XmlWriteVersion(node, 1);
			base.XmlWrite(node);
			DhXml.XmlWriteAttribute(node, "Kategorie", (int)mKategorie);
			DhXml.XmlWriteAttribute(node, "Terugkoppeling", (int)mTerugkoppeling);
		}

		public override void XmlRead(XmlNode Node)
		{
			XmlElement element = DhXml.XmlGetElement(Node);
			if(DhXml.XmlReadVersion(element, 1, mKlasseNaam) >= 1)
			{
				base.XmlRead(element.ChildNodes[0]);
				mKategorie = (eBereikKategorie)DhXml.XmlReadInt(element, "Kategorie", mKlasseNaam);
				mTerugkoppeling = (eBereikTerugkoppeling)DhXml.XmlReadInt(element, "Terugkoppeling", mKlasseNaam);
			}
		}

		#endregion

		#region private

		private static string mKlasseNaam = "LorsaLin.DhBereikOptie";

		private eBereikKategorie mKategorie;
		private eBereikTerugkoppeling mTerugkoppeling;

		#endregion
	}
}
