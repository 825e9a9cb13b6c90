using System.Xml;
using System.Runtime.InteropServices;

using LorsaLin;

namespace DhProductPagina
{
	/// <summary>
	/// Object Koppeling deelobject item set
	/// </summary>
	[ClassInterfaceAttribute( ClassInterfaceType.None )]
    public class DhPPObjectKoppeling : DhBasisObject
	{
		private const string mKlasseNaam = "DhProductPagina.DhPPObjectKoppeling";

        /// <summary>
        /// Default constructor
        /// </summary>
        public DhPPObjectKoppeling ()
        {
        }

		/// <summary>
		/// XML schrijven
		/// </summary>
		/// <param name="ParentNode"></param>
		public override void XmlWrite( System.Xml.XmlNode ParentNode )
		{
			// Element carries the class name and version 1; XmlRead expects the base object data
			// as the first child.
			System.Xml.XmlElement Elem = DhXml.XmlCreateElement( ParentNode, mKlasseNaam );
			DhXml.XmlWriteVersion( Elem, 1 );
			base.XmlWrite( Elem );
		} // XmlWrite

		/// <summary>
		/// XML lezen
		/// </summary>
		/// <param name="Node"></param>
		public override void XmlRead( System.Xml.XmlNode Node )
		{
			XmlElement XElem = DhXml.XmlGetElement( Node );
			// Version is read to validate the element against the class name; its value does not
			// change how the data is read.
			int    Ver = DhXml.XmlReadVersion( XElem, 1, mKlasseNaam );
			base.XmlRead( Node.FirstChild );
		} // XmlRead
	} // DhPPObjectKoppeling
} // DhProductPagina
