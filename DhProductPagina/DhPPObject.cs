using System.Xml;
using System.Runtime.InteropServices;

using LorsaLin;

namespace DhProductPagina
{
	/// <summary>
	/// Object voor deelobject
	/// </summary>
	[ClassInterfaceAttribute( ClassInterfaceType.None )]
    public class DhPPObject : DhBasisObjectenLijst
	{
		private const string mKlasseNaam = "DhProductPagina.DhPPObject";
		/// <summary>
		/// Default constructor
		/// </summary>
		public DhPPObject ()
		{
		}

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="Object">the PPObject</param>
        public DhPPObject(DhPPObject Object) : base(Object)
        {
            // Copied links must point back to this copy as their parent, not to the source list.
            ZetOuder();
        }

        public override IDhBasisObject Copy()
        {
            return new DhPPObject(this);
        }

        /// <summary>
		/// Get Element
		/// </summary>
		new public DhPPObjectKoppeling this[int Index]
		{ // []
			//getter
			get 
			{ 
				return base[Index] as DhPPObjectKoppeling;
			}

			//setter
			set 
			{ 
				base[Index] = value;
				// Parent is set after storing so the element is only marked as owned once it is in
				// the list.
				value.Ouder = this;
			}
		} // []

		/// <summary>
		/// Add an item to the collection
		/// </summary>
		new public void Add( DhPPObjectKoppeling obj )
		{
			base.Add( obj );
			obj.Ouder = this;
		}

		/// <summary>
		/// Insert an item into the collection
		/// </summary>
		new public void Insert( int Index, DhPPObjectKoppeling obj )
		{
			// Accepts an object link, the same element type that the rest of the list holds.
			base.Insert( Index, obj );
			obj.Ouder = this;
		}

public override void XmlWrite( System.Xml.XmlNode ParentNode )
		{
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
			int    Ver = DhXml.XmlReadVersion( XElem, 1, mKlasseNaam );
			// Parent links are not stored in XML, so they are restored after the base list is
			// read.
			if ( Ver >= 1 )
			{
				base.XmlRead( XElem.ChildNodes[0] );
                ZetOuder();
		    }
		} // XmlRead

        private void ZetOuder()
        {
            for (int i = 0; i < Count; i++)
                this[i].Ouder = this;
        }
    } // DhPPObject
} // DhProductPagina
