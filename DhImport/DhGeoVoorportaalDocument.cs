/*
 * Document type that wraps DhBasisDocument with its own version marker; DhCompGeometrie uses it to
 * save itself. Binary and XML output put version 1 in front of the base content. Reading checks
 * that version and then hands the rest back to the base class.
 */
using System.Runtime.InteropServices;
using System.Xml;

using LorsaLin;
using DhDocument;

using System.IO;

namespace DhImport
{
	[ComVisible(false)]
    public class DhGeoVoorportaalDocument : DhBasisDocument
	{
		#region Declaratie
		private const string mKlasseNaam = "DhImport.DhGeoVoorportaalDocument";
		#endregion


		public DhGeoVoorportaalDocument()
		{
		}
		public DhGeoVoorportaalDocument(DhGeoVoorportaalDocument Doc)
			: base(Doc)
		{
		}


		/// <summary>
		/// Builds a document from a base-class context copy by taking over its ObjectId and
		/// context. ContextCopy uses it so that it returns this type instead of the base type.
		/// </summary>
		private DhGeoVoorportaalDocument(DhBasisDocument Doc)
			: base()
		{
			ObjectId = Doc.ObjectId;
			base.ContextReplace(Doc);
		}

		public override IDhBasisObject Copy()
		{
			return new DhGeoVoorportaalDocument(this);
		}

		public override IDhBasisObject ContextCopy()
		{
            return new DhGeoVoorportaalDocument(base.ContextCopy() as DhBasisDocument);
		}


		public override void Write(System.IO.BinaryWriter Bestand)
		{
			int mVersieNummer = 1;
			Bestand.Write(mVersieNummer);
			base.Write(Bestand);
		}


		/// <summary>
		/// The integer version must come first, matching Write. Any value other than 1 raises
		/// DhException before the base content is read.
		/// </summary>
		public override void Read(System.IO.BinaryReader Bestand)
		{
            int mVersieNummer = Bestand.ReadInt32();

			if (mVersieNummer < 1 || mVersieNummer > 1)
				throw new DhException("Illegaal versienummer bij lezen van DhGeoVoorportaalDocument");
			if (mVersieNummer >= 1)
				base.Read(Bestand);
		}

		public override void XmlWrite(System.Xml.XmlNode ParentNode)
		{	
			XmlElement Node = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);			
			DhXml.XmlWriteVersion(Node, 1);
			base.XmlWrite(Node);
		}

		/// <summary>
		/// Takes the first child node of the versioned element as the base content, so nothing may
		/// come ahead of it. XmlLezen follows the same layout for what XmlOpslaan writes.
		/// </summary>
		public override void XmlRead(System.Xml.XmlNode Node)
		{
			XmlElement cNode = DhXml.XmlGetElement(Node);

			if (DhXml.XmlReadVersion(cNode, 1, mKlasseNaam) >= 1) 
			{
				base.XmlRead(cNode.ChildNodes[0]);
			}
		}

		public override void XmlOpslaan(XmlNode ParentNode)
		{
			XmlElement Node = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
			DhXml.XmlWriteVersion(Node, 1);
			base.XmlOpslaan(Node);
		}

		public override void XmlLezen(XmlNode Node)
		{
			XmlElement cNode = DhXml.XmlGetElement(Node);

			if (DhXml.XmlReadVersion(cNode, 1, mKlasseNaam) >= 1) 
			{
				base.XmlLezen(cNode.ChildNodes[0]);
			}
		}
	}
}
