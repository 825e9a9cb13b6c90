/*
 * Holds one product-page item set: an ordered list of DhPPItem entries, a validity window, a name
 * that picks its folder under Data\ProductPagina, and a separate DhPPObject list of links to
 * object ids. Add, Insert, the indexer and ZetOuder point each item's Ouder back at the set, which
 * the items need to build their paths. XmlWrite stores the items as the first child element and
 * the links as the second, and XmlRead takes them back by those positions.
 */
using System;
using System.Linq;
using System.IO;
using System.Xml;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;

using LorsaLin;

namespace DhProductPagina
{
	/// <summary>
	/// Item Set voor product pagina's
	/// </summary>
	[ClassInterfaceAttribute( ClassInterfaceType.None )]
	public class DhPPItemSet : DhBasisObjectenLijst
	{
        public DateTime? GeldigVanaf { get; set; }
        public DateTime? GeldigTot { get; set; }

        private DhPPObject m_GekoppeldeDeelObjecten = new DhPPObject();

		private string m_ItemSetNaam = "";

        public string ItemSetNaam
        {
            get { return m_ItemSetNaam; }
            set
            {
                if (value != m_ItemSetNaam)
                {
                    m_ItemSetNaam = value;
                }
            }
        }
		
		private const string mKlasseNaam = "DhProductPagina.DhPPItemSet";
        
        /// <summary>
        /// Default constructor
        /// </summary>
        public DhPPItemSet ()
        {
        }

        public DhPPItemSet(string setnaam) : this()
        {
            m_ItemSetNaam = setnaam;
        }

        /// <summary>
        /// Copy constructor.
        /// </summary>
        /// <param name="Object">the PPItemSet</param>
        public DhPPItemSet(DhPPItemSet Object) : base(Object)
        {
            m_ItemSetNaam = Object.m_ItemSetNaam;
            GeldigVanaf = Object.GeldigVanaf;
            GeldigTot = Object.GeldigTot;
            // Links are recreated as new DhPPObjectKoppeling objects that carry only the ObjectId.
            foreach (DhPPObjectKoppeling koppeling in Object.GeefObjectKoppelingen())
                VoegtoeDeelObjectKoppeling(koppeling.ObjectId);
            // Points the copied items at this copy instead of at the source set.
            ZetOuder();
        }

        public override IDhBasisObject Copy()
        {
            return new DhPPItemSet(this);
        }

		/// <summary>
		/// Get Element
		/// </summary>
		new public DhPPItem this[int Index]
		{ // []
			//getter
			get 
			{ 
				return base[Index] as DhPPItem;
			}

			//setter
			set 
			{ 
				base[Index] = value;
				value.Ouder = this;
			}
		} // []

		/// <summary>
		/// Add an item to the collection
		/// </summary>
		new public void Add( DhPPItem obj )
		{
			base.Add( obj );
			obj.Ouder = this;
		}

		/// <summary>
		/// Insert an item into the collection
		/// </summary>
		new public void Insert( int Index, DhPPItem obj )
		{
			base.Insert( Index, obj );
			obj.Ouder = this;
		}
		
		/// <summary>
		/// Opslaan van de item set
		/// </summary>
		/// <param name="ParentNode">Ouder XML Node waarin opgeslagen wordt.</param>
		public override void XmlWrite( System.Xml.XmlNode ParentNode )
		{
			System.Xml.XmlElement Elem = DhXml.XmlCreateElement( ParentNode, mKlasseNaam );
			DhXml.XmlWriteVersion( Elem, 3 );
            DhPPXmlDatum.XmlWriteDatum(Elem, "GeldigVanaf", GeldigVanaf);
            DhPPXmlDatum.XmlWriteDatum(Elem, "GeldigTot", GeldigTot);
            // SetNaam is written, but XmlRead does not read it back; loaders set ItemSetNaam
            // themselves after reading.
            DhXml.XmlWriteAttribute(Elem, "SetNaam", m_ItemSetNaam);
            base.XmlWrite( Elem );
			// Written after the item list, matching the order XmlRead relies on: items at
			// ChildNodes[0], links at ChildNodes[1].
			m_GekoppeldeDeelObjecten.XmlWrite(Elem);
		} // XmlWrite

		/// <summary>
		/// Laden van de item set
		/// </summary>
		/// <param name="Node">XML Node waaruit de item set geladen moet worden</param>
		public override void XmlRead( System.Xml.XmlNode Node )
		{
			XmlElement XElem = DhXml.XmlGetElement( Node );
			int    Ver = DhXml.XmlReadVersion( XElem, 3, mKlasseNaam );
			if ( Ver >= 1 )
			{
                GeldigVanaf = DhPPXmlDatum.XmlReadDatum(XElem, "GeldigVanaf", mKlasseNaam);
                GeldigTot = DhPPXmlDatum.XmlReadDatum(XElem, "GeldigTot", mKlasseNaam);
                base.XmlRead( XElem.ChildNodes[0] );
                // Items just read get their Ouder set before the version 1 clean-up and before any
                // path lookup.
                ZetOuder();
                if (Ver == 1)
                {
                    // Runs backwards so RemoveAt does not shift items not yet visited: removing
                    // index 3 of 5 leaves indexes 0 to 2 in place for the next steps.
                    for (int i = Count - 1; i >= 0; i--)
                    {
                        DhPPItem item = this[i];
                        if (item.ItemType == DhPPItem.DhPPItemType.LogoKlein || item.ItemType == DhPPItem.DhPPItemType.LogoMiddel)
                            RemoveAt(i);
                    }
                }
            }

            // Versions 1 and 2 have no link list, so such a set reads back with no object links.
            if (Ver >= 3)
            {
                XmlNode Elem = XElem.ChildNodes[1];
                m_GekoppeldeDeelObjecten.XmlRead(Elem);
            }

        } // XmlRead

        private void ZetOuder()
        {
            for (int i = 0; i < Count; i++)
                this[i].Ouder = this;
        }

        public static string GeefSolsarenProductPaginaBasisLokatie()
        {
            // A relative path with a Windows separator, the same for every set.
            return "Data\\ProductPagina";
        }

        public string GeefSolsarenProductPaginaLokatie()
        {
            return Path.Combine(GeefSolsarenProductPaginaBasisLokatie(), ItemSetNaam);
        }

        /// <summary>
        /// No duplicate check: the same id can be linked more than once.
        /// </summary>
        public void VoegtoeDeelObjectKoppeling(Guid objectid)
        {
            DhPPObjectKoppeling obj = new DhPPObjectKoppeling();
            obj.ObjectId = objectid;
            m_GekoppeldeDeelObjecten.Add(obj);
        }

        /// <summary>
        /// Removes only the first link with this id and does nothing when none matches, so an id
        /// added twice needs two calls.
        /// </summary>
        public void VerwijderDeelObjectKoppeling(Guid objectid)
        {
            for (int i = 0; i < m_GekoppeldeDeelObjecten.Count; i++)
            {
                if (m_GekoppeldeDeelObjecten[i].ObjectId == objectid)
                {
                    m_GekoppeldeDeelObjecten.RemoveAt(i);
                    return;
                }
            }
        }
        public IEnumerable<DhPPObjectKoppeling> GeefObjectKoppelingen()
        {
            // OfType keeps only the object links.
            return m_GekoppeldeDeelObjecten.OfType<DhPPObjectKoppeling>();
        }
    } // DhPPItemSet class
} // DhProductPagina namespace
