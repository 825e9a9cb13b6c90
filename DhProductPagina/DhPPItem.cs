/*
 * Describes one entry shown on a product page, such as a banner or a news item, whose type decides
 * which file names and title it may carry. The setters check ItemType and throw a DhException for
 * fields the type does not allow. The Geef...Lokatie methods turn stored names into paths under
 * the folder of the owning DhPPItemSet, reached through Ouder. XmlWrite stores the type and only
 * the fields that type uses, and XmlRead handles older layouts by version number, setting ItemType
 * first so the guarded setters accept the values that follow.
 */
using System;
using System.IO;
using System.Xml;
using System.Runtime.InteropServices;

using LorsaLin;

namespace DhProductPagina
{
	//----------------------------------------------------------
	/// 
	/// Een item om in een HTML pagina te vertonen; dit kan een banner
	/// zijn of een memo
	///
	//----------------------------------------------------------
	[ClassInterfaceAttribute( ClassInterfaceType.None )]
    public class DhPPItem : DhBasisObject
	{
		private const string mKlasseNaam = "DhProductPagina.DhPPItem";

        /// <summary>
        /// Stored as its int value in the Type attribute, so existing numbers must not change;
        /// LogoMiddel and LogoKlein stay so old files still map, and DhPPItemSet drops them when
        /// reading its version 1.
        /// </summary>
        public enum DhPPItemType
        {
            Ongeldig = 0,
            Nieuws = 1,
            Banner = 2,
            LogoGroot = 3,
            [System.Obsolete("Wordt niet meer gebruikt")]
            LogoMiddel = 4,
            [System.Obsolete("Wordt niet meer gebruikt")]
            LogoKlein = 5,
            NieuwsKlein = 6,
            VragenPagina = 7,
            RegelgevingPagina = 8,
            RegelgevingHtml = 9,
        }

        private string m_Bestandsnaam;
        private string m_HTMLPlaatjeBestandsnaam;

        private string m_HTMLTitel;
        private string m_HTMLLeesMeerBestandsnaam;


        public string Bestandsnaam
        {
            get { return m_Bestandsnaam; }
            set
            {
                // Allowed for NieuwsKlein, LogoGroot, Nieuws, Banner, RegelgevingPagina and
                // RegelgevingHtml; Ongeldig, VragenPagina and the two old logo types throw
                // whatever the value, even null.
                if (ItemType != DhPPItemType.NieuwsKlein && ItemType != DhPPItemType.LogoGroot && ItemType != DhPPItemType.Nieuws && ItemType != DhPPItemType.Banner && ItemType != DhPPItemType.RegelgevingPagina && ItemType != DhPPItemType.RegelgevingHtml)
                    throw new DhException("Bestandsnaam kan alleen gezet worden voor banner of nieuws.");
                m_Bestandsnaam = value;
            }
        }


        public string HTMLPlaatjeBestandsnaam
        {
            get { return m_HTMLPlaatjeBestandsnaam; }
            set
            {
                if (ItemType != DhPPItemType.Nieuws)
                    throw new DhException("HTML plaatje bestandsnaam kan alleen gezet worden voor nieuws items.");
                m_HTMLPlaatjeBestandsnaam = value;
            }
        }

        public string HTMLLeesMeerBestandsnaam
        {
            get { return m_HTMLLeesMeerBestandsnaam; }
            set
            {
                // Allowed for Nieuws and NieuwsKlein only.
                if (ItemType != DhPPItemType.Nieuws && ItemType != DhPPItemType.NieuwsKlein)
                    throw new DhException("HTML plaatje bestandsnaam kan alleen gezet worden voor nieuws items.");
                m_HTMLLeesMeerBestandsnaam = value;
            }
        }

        public string HTMLTitel
        {
            get { return m_HTMLTitel; }
            set
            {
                // Allowed for Nieuws, NieuwsKlein and RegelgevingHtml.
                if (ItemType != DhPPItemType.Nieuws && ItemType != DhPPItemType.NieuwsKlein && ItemType != DhPPItemType.RegelgevingHtml)
                    throw new DhException("HTML titel kan alleen gezet worden voor nieuws items.");
                m_HTMLTitel = value;
            }
        }

        /// <summary>
        /// Only the typed constructor and XmlRead set this; an item from the default constructor
        /// stays Ongeldig, so every guarded setter throws on it until XmlRead assigns a type.
        /// </summary>
        private DhPPItemType mItemType;
        public DhPPItemType ItemType
        {
            get { return mItemType; }
            private set { mItemType = value; }
        }

        /// <summary>
        /// Geeft een mogelijke ingangsdatum aan; indien deze leeg is, is de banner altijd geldig
        /// </summary>
        public DateTime? GeldigVanaf { get; set; }
        /// <summary>
        /// Geeft een mogelijke einddatum aan; indien deze leeg is, is de banner altijd geldig
        /// </summary>
        public DateTime? GeldigTot { get; set; }

        public DateTime? PrioriteitVanaf { get; set; }

        public DateTime? PrioriteitTot { get; set; }

        /// <summary>
        /// Default constructor
        /// </summary>
        public DhPPItem()
        {
        }

        public DhPPItem(DhPPItemType type) : this()
        {
            ItemType = type;
        }

        /// <summary>
        /// Needs Ouder to be the owning DhPPItemSet, which its Add, Insert, indexer and ZetOuder
        /// set, and the cast is done before the empty-name check. An empty name or a type outside
        /// the checked list yields null.
        /// </summary>
        public string GeefBestandsSolsarenLokatie()
        {
            DhPPItemSet ps = (DhPPItemSet)Ouder;
            if (string.IsNullOrEmpty(Bestandsnaam))
                return null;

            // RegelgevingPagina files live in a shared Regelgeving folder under the base location,
            // not in the set's folder: a.htm gives Data\ProductPagina\Regelgeving\a.htm.
            if (ItemType == DhPPItemType.RegelgevingPagina)
                return Path.Combine(DhPPItemSet.GeefSolsarenProductPaginaBasisLokatie(), "Regelgeving", Bestandsnaam);

            if (ItemType != DhPPItemType.Nieuws && ItemType != DhPPItemType.NieuwsKlein && ItemType != DhPPItemType.Banner && ItemType != DhPPItemType.LogoGroot && ItemType != DhPPItemType.RegelgevingHtml)
                return null;

            // For a set named Zorg and the name a.png this gives Data\ProductPagina\Zorg\a.png.
            return Path.Combine(ps.GeefSolsarenProductPaginaLokatie(), Bestandsnaam);
        }

        /// <summary>
        /// NieuwsKlein passes this test, but its image name can only be set for Nieuws, so for
        /// NieuwsKlein the field stays null and null is returned; an empty name also gives null.
        /// </summary>
        public string GeefHTMLPlaatjeSolsarenLokatie()
        {
            if (ItemType != DhPPItemType.NieuwsKlein && ItemType != DhPPItemType.Nieuws)
                return null;
            if (string.IsNullOrEmpty(m_HTMLPlaatjeBestandsnaam))
                return null;
            return Path.Combine(((DhPPItemSet)Ouder).GeefSolsarenProductPaginaLokatie(), m_HTMLPlaatjeBestandsnaam);
        }

        public string GeefHTMLLeesMeerSolsarenLokatie()
        {
            if (ItemType != DhPPItemType.NieuwsKlein && ItemType != DhPPItemType.Nieuws)
                return null;
            if (string.IsNullOrEmpty(m_HTMLLeesMeerBestandsnaam))
                return null;
            return Path.Combine(((DhPPItemSet)Ouder).GeefSolsarenProductPaginaLokatie(), m_HTMLLeesMeerBestandsnaam);
        }


        /// <summary>
        /// Opslaan van item naar XML
        /// </summary>
        /// <param name="ParentNode">het XML element waarin wordt opgeslagen</param>
        public override void XmlWrite( System.Xml.XmlNode ParentNode )
		{
			System.Xml.XmlElement Elem = DhXml.XmlCreateElement( ParentNode, mKlasseNaam );
			// Version 6 is written; XmlRead treats versions 4 and above alike, so it reads 4, 5
			// and 6 the same way.
			DhXml.XmlWriteVersion( Elem, 6 );
			
			// Worden allen direct opgeslagen
			DhXml.XmlWriteAttribute( Elem, "Type", (int) ItemType );
            // The same type lists as the setters decide which attributes are written, so a
            // property a type cannot set is never stored for it.
            if( ItemType == DhPPItemType.Nieuws || ItemType == DhPPItemType.NieuwsKlein || ItemType == DhPPItemType.Banner || ItemType == DhPPItemType.LogoGroot   || ItemType == DhPPItemType.RegelgevingPagina || ItemType == DhPPItemType.RegelgevingHtml)
				DhXml.XmlWriteAttribute( Elem, "Bestand", Bestandsnaam );
            if ( ItemType == DhPPItemType.Nieuws )
                DhXml.XmlWriteAttribute(Elem, "HTMLPlaatjeBestandsnaam", HTMLPlaatjeBestandsnaam);

            if (ItemType == DhPPItemType.NieuwsKlein || ItemType == DhPPItemType.Nieuws || ItemType == DhPPItemType.RegelgevingHtml)
            {
                DhXml.XmlWriteAttribute(Elem, "HTMLTitel", HTMLTitel);
            }
           
            if (ItemType == DhPPItemType.NieuwsKlein || ItemType == DhPPItemType.Nieuws)
            {
                DhXml.XmlWriteAttribute(Elem, "HTMLBestandLeesMeer", HTMLLeesMeerBestandsnaam);
            }
            


            // All four dates are written on every item, each with its own presence flag, so an
            // unset date comes back as null.
            DhPPXmlDatum.XmlWriteDatum(Elem, "GeldigVanaf", GeldigVanaf);
            DhPPXmlDatum.XmlWriteDatum(Elem, "GeldigTot", GeldigTot);
            DhPPXmlDatum.XmlWriteDatum(Elem, "PrioriteitVanaf", PrioriteitVanaf);
            DhPPXmlDatum.XmlWriteDatum(Elem, "PrioriteitTot", PrioriteitTot);

            // The base data is written last as a child element, which XmlRead takes back as
            // ChildNodes[0] for version 4 and above.
            base.XmlWrite( Elem );
		} // XmlWrite

		/// <summary>
		/// Lezen van item vanuit XML
		/// </summary>
		/// <param name="Node">het XML element waaruit wordt geladen</param>
		public override void XmlRead( System.Xml.XmlNode Node )
		{
			XmlElement XElem = DhXml.XmlGetElement( Node );
			int    Ver = DhXml.XmlReadVersion( XElem, 6, mKlasseNaam );
			// Version 1 read Bestand before Type and kept it only for Nieuws and Banner; for any
			// other type the name is dropped.
			if ( Ver == 1 )
			{
				string bestand = DhXml.XmlReadString( XElem, "Bestand", mKlasseNaam );
				ItemType  = (DhPPItemType)DhXml.XmlReadInt( XElem, "Type", mKlasseNaam );
				if ( ItemType == DhPPItemType.Nieuws || ItemType == DhPPItemType.Banner )
					Bestandsnaam = bestand;
			} // if
            else if ( Ver >= 2 )
            {
                // Type must be read before the names below, because each setter throws unless
                // ItemType allows that field.
                ItemType = (DhPPItemType)DhXml.XmlReadInt( XElem, "Type", mKlasseNaam );
                if ( ItemType == DhPPItemType.Nieuws || ItemType == DhPPItemType.Banner || ItemType == DhPPItemType.NieuwsKlein || ItemType == DhPPItemType.RegelgevingPagina || ItemType ==  DhPPItemType.RegelgevingHtml)
                    Bestandsnaam = DhXml.XmlReadString( XElem, "Bestand", mKlasseNaam );
                // LogoGroot carries a file name only from version 4 on; an older LogoGroot keeps a
                // null name.
                if ( ItemType == DhPPItemType.LogoGroot && Ver >= 4 )
                    Bestandsnaam = DhXml.XmlReadString(XElem, "Bestand", mKlasseNaam);
                if ( ItemType == DhPPItemType.Nieuws )
                    HTMLPlaatjeBestandsnaam = DhXml.XmlReadString(XElem, "HTMLPlaatjeBestandsnaam", mKlasseNaam);

                if (ItemType == DhPPItemType.NieuwsKlein || ItemType == DhPPItemType.Nieuws || ItemType == DhPPItemType.RegelgevingHtml)
                {
                    HTMLTitel = DhXml.XmlReadString(XElem, "HTMLTitel", mKlasseNaam);
                    if ( Ver >= 4 )
                    {
                        if (ItemType == DhPPItemType.NieuwsKlein || ItemType == DhPPItemType.Nieuws)
                        {
                            HTMLLeesMeerBestandsnaam = DhXml.XmlReadString(XElem, "HTMLBestandLeesMeer", mKlasseNaam);
                        }
                    }
                }

            } // else if
            // Validity dates exist from version 3. Version 3 also held a Prioriteit number, which
            // is read and discarded, so only the two priority dates of version 4 and later are
            // kept.
            if ( Ver >= 3 )
            {
                GeldigVanaf = DhPPXmlDatum.XmlReadDatum(XElem, "GeldigVanaf", mKlasseNaam);
                GeldigTot = DhPPXmlDatum.XmlReadDatum(XElem, "GeldigTot", mKlasseNaam);
                if (Ver == 3) DhXml.XmlReadInt(XElem, "Prioriteit", mKlasseNaam);
            } // if
            if ( Ver >= 4 )
            {
                PrioriteitVanaf = DhPPXmlDatum.XmlReadDatum(XElem, "PrioriteitVanaf", mKlasseNaam);
                PrioriteitTot = DhPPXmlDatum.XmlReadDatum(XElem, "PrioriteitTot", mKlasseNaam);
                // The base data is read only from version 4; with older files the base state stays
                // as the constructor left it.
                base.XmlRead( XElem.ChildNodes[0] );
            } // if
		} // XmlRead
	} // DhPPItem class
} // DhProductPagina namespace
