/*
 * Holds the set size and measurement status of one grid column or row. An entry is made from a
 * size, read from an XML node, or duplicated with Copy. XmlWrite stores both values as attributes
 * of a new element named after the class, together with a version, and XmlRead turns the stored
 * integer back into the status enum.
 */
using System;
using System.Xml;
using LorsaLin;

namespace TelroRix
{
    /// <summary>
    /// De kolomrijinformatie in een kozijn of in een occurrence. Dit is
    /// de informatie "voorbij" het berekende deel, dus het berekende gedeelte
    /// laat deze informatie bij hernieuwen onveranderd. In dit geval bevat dit
    /// object de afmeting die is ingesteld en de status. 
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("{Afmeting} | {MaatStatus}")]
    public class DhKozijnGridKolomRij
    {
        #region NAME AND VERSION

        /// <summary>
        /// Serves as the element name in XmlWrite and is passed to each read call in XmlRead.
        /// </summary>
        private const string mKlasseNaam = "TelroRix.DhKozijnGridKolomRij";
        private const int mKlasseVersie = 1;

        #endregion NAME AND VERSION

        #region FIELDS

        private double mAfmeting;
        /// <summary>
        /// Starts at Geen, so an entry made from only a size has no status until one is set.
        /// </summary>
        private DhKozijnMaatstatusEnum mMaatStatus = DhKozijnMaatstatusEnum.Geen;

        #endregion FIELDS

        #region CONSTRUCTORS

        internal DhKozijnGridKolomRij(double afmeting)
        {
            mAfmeting = afmeting;
        }

        internal DhKozijnGridKolomRij(XmlNode node)
        {
            XmlRead(node);
        }

        /// <summary>
        /// Backs Copy; both fields are value types, so the copy can be changed without affecting
        /// its source.
        /// </summary>
        private DhKozijnGridKolomRij(DhKozijnGridKolomRij bron)
        {
            mAfmeting = bron.mAfmeting;
            mMaatStatus = bron.mMaatStatus;
        }

        #endregion CONSTRUCTORS

        #region PROPERTIES

        public double Afmeting
        {
            get
            {
                return mAfmeting;
            }
            set
            {
                mAfmeting = value;
            }
        }

        public DhKozijnMaatstatusEnum MaatStatus
        {
            get
            {
                return mMaatStatus;
            }
            set
            {
                mMaatStatus = value;
            }
        }

        #endregion PROPERTIES

        #region METHODS

        internal DhKozijnGridKolomRij Copy()
        {
            return new DhKozijnGridKolomRij(this);
        }

        internal void XmlWrite(XmlNode ParentNode)
        {
            XmlElement node = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(node, mKlasseVersie);

            DhXml.XmlWriteAttribute(node, "Afmeting", this.Afmeting);
            // The status is stored as the integer from Index(), and XmlRead casts that integer
            // back to the enum, so both sides must use the same numbering.
            DhXml.XmlWriteAttribute(node, "MaatStatus", this.MaatStatus.Index());
        }

        internal void XmlRead(XmlNode ParentNode)
        {
            mAfmeting = DhXml.XmlReadDouble(ParentNode, "Afmeting", mKlasseNaam);
            mMaatStatus = (DhKozijnMaatstatusEnum)DhXml.XmlReadInt(ParentNode, "MaatStatus", mKlasseNaam);
        }

        #endregion METHODS
    }
}
