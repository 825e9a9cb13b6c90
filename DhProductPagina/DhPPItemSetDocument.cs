/*
 * Wraps item-set content in a versioned document for binary and XML storage. Each write method
 * puts a version number, always 1, in front of or around the base document's data. Each read
 * method checks that number before handing the rest, or the first child element, to the base
 * class. Copy goes through the public copy constructor, while ContextCopy wraps the base context
 * copy through the private constructor so the result keeps this type.
 */
using System.IO;
using System.Xml;

using LorsaLin;
using DhDocument;

namespace DhProductPagina
{
	/// <summary>
	/// Item Set Document
	/// </summary>
	public class DhPPItemSetDocument : DhBasisDocument
	{
		private const string mKlasseNaam = "DhProductPagina.DhPPItemSetDocument";

        /// <summary>
        /// Default constructor
        /// </summary>
        public DhPPItemSetDocument ()
        {
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="Doc">Een DhPPItemSetDocument</param>
        public DhPPItemSetDocument(DhPPItemSetDocument Doc) : base(Doc)
        {
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="Doc">Een DhBasisDocument</param>
        private DhPPItemSetDocument(DhBasisDocument Doc)
        {
            // Takes over the ObjectId and context of the base copy; this constructor copies
            // nothing else.
            ObjectId = Doc.ObjectId;
            ContextReplace(Doc);
        }

        public override IDhBasisObject Copy()
        {
            return new DhPPItemSetDocument(this);
        }

        public override IDhBasisObject ContextCopy()
        {
            return new DhPPItemSetDocument(base.ContextCopy() as DhBasisDocument);
        }

        public override void Write(BinaryWriter Bestand)
        {
            int Ver = 1;
            // The version goes before the base data, and Read expects exactly this order.
            Bestand.Write(Ver);

            base.Write(Bestand);
        }

        public override void Read(BinaryReader Bestand)
        {
            int Ver = Bestand.ReadInt32();
            // Only version 1 is accepted; any other number throws a DhException before any base
            // data is read.
            if (Ver < 1 || Ver > 1)
                throw new DhException("Illegaal versienummer bij lezen van DhPPItemSetDocument");
            if (Ver >= 1)
                base.Read(Bestand);
        }

        public override void XmlWrite(XmlNode ParentNode)
        {
            XmlElement Elem = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(Elem, 1);

            base.XmlWrite(Elem);
    }

		public override void XmlRead( System.Xml.XmlNode Node )
		{
			XmlElement XElem = DhXml.XmlGetElement( Node );
			int    Ver = DhXml.XmlReadVersion( XElem, 1, mKlasseNaam );
			if ( Ver >= 1 )
			{
                base.XmlRead(XElem.ChildNodes[0]);

            }
		} // XmlRead

        public override void XmlOpslaan(System.Xml.XmlNode ParentNode)
        {
            XmlElement Elem = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(Elem, 1);
            base.XmlOpslaan(Elem);
        }

        public override void XmlLezen(System.Xml.XmlNode Node)
        {
            XmlElement XElem = DhXml.XmlGetElement(Node);

            int Ver = DhXml.XmlReadVersion(XElem, 1, mKlasseNaam);
            // The base content is the first child element of the wrapper element that XmlOpslaan
            // creates.
            if (Ver >= 1) 
                base.XmlLezen(XElem.ChildNodes[0]);
        }

        /// <summary>
        /// Opslaan van item set document
        /// </summary>
        /// <returns>Resultaat van de opslag actie</returns>
        public override LorsaLin.DhResultaat Opslaan()
        {
            // Saving is left to the base document, and its result is returned unchanged.
            DhResultaat result = base.Opslaan();
            var Doc = Inhoud as DhPPItemSet;
            return result;
        } // Opslaan

    } // DhPPItemSetDocument
} // DhProductPagina
