using System;
using System.Diagnostics;
using System.Xml;
using LorsaLin;
using DhGeometrie;
using DhObject;

namespace TelroRix
{
    /// <summary>
    /// Profiel plaatsing info
    /// </summary>
    [DebuggerDisplay("Begin={OffsetBegin} | Eind={OffsetEind}")]
    public class DhKozijnProfielPlaatsingInfo
    {
        #region Field(s)

        /// <summary>
        /// Written as the element name by XmlWrite, so renaming it changes the stored XML.
        /// </summary>
        private const string mKlasseNaam = "TelroRix.DhKozijnProfielPlaatsingInfo";
        /// <summary>
        /// Written as the version attribute of the element; XmlRead does not read it back.
        /// </summary>
        private const int mKlasseVersie = 1;

        private DhGeSegment mSegment;
        private double mOffsetBegin;
        private double mOffsetEind;
        /// <summary>
        /// Set only by a constructor or XmlRead; there is no setter.
        /// </summary>
        private int mIndexPlaatsing;
        /// <summary>
        /// Not written to or read from XML and not copied by the copy constructor.
        /// </summary>
        private DhGeTransformatie mTrans;

        #endregion

        #region Constructor(s)

        /// <summary>
        /// Constructor met index plaatsing
        /// </summary>
        /// <param name="indexPlaatsing"></param>
        public DhKozijnProfielPlaatsingInfo(int indexPlaatsing)
        {
            mIndexPlaatsing = indexPlaatsing;
        }

        /// <summary>
        /// XML Read constructor
        /// </summary>
        /// <param name="ParentNode"></param>
        public DhKozijnProfielPlaatsingInfo(XmlNode ParentNode)
        {
            XmlRead(ParentNode);
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="bron"></param>
        private DhKozijnProfielPlaatsingInfo(DhKozijnProfielPlaatsingInfo bron)
        {
            // The segment is copied so the copy does not share it with the source; the
            // transformation is not carried over.
            mIndexPlaatsing = bron.mIndexPlaatsing;
            mOffsetBegin = bron.mOffsetBegin;
            mOffsetEind = bron.mOffsetEind;

            if (bron.mSegment != null)
            {
                mSegment = bron.mSegment.Copy() as DhGeSegment;
            }
        }

        #endregion

        #region Property(ies)

        /// <summary>
        /// Index plaatsing
        /// </summary>
        public int IndexPlaatsing
        {
            get { return mIndexPlaatsing; }
        }

        /// <summary>
        /// Offset Begin
        /// </summary>
        public double OffsetBegin
        {
            get { return mOffsetBegin; }
            private set { mOffsetBegin = value; }
        }

        /// <summary>
        /// Offset eind
        /// </summary>
        public double OffsetEind
        {
            get { return mOffsetEind; }
            private set { mOffsetEind = value; }
        }

        /// <summary>
        /// Inbouw Segment met offsets
        /// </summary>
        public DhGeSegment Segment
        {
            get { return mSegment; }
            set { mSegment = value; }
        }

        /// <summary>
        /// Profiel Transformatie
        /// </summary>
        public DhGeTransformatie Transformatie
        {
            get { return mTrans; }
            set { mTrans = value; }
        }

        #endregion

        #region Method(s)

        /// <summary>
        /// Berekent de offset voor de inbouw positie van dit profiel
        /// </summary>
        /// <param name="plaatsing">Plaatsing met het profiel met profiel segment</param>
        /// <param name="inbouwSegment">Inbouw segment waarop het profiel is geplaats</param>
        public void BepaalOffset(DhKozijnProfielPlaatsing plaatsing, DhGeSegment inbouwSegment)
        {
            // Works on a copy, so turning it round below leaves the placement's own segment
            // unchanged.
            DhGeSegment profielSegment = plaatsing.Segment.Copy() as DhGeSegment;
            // When the start directions differ, the profile segment is reversed so begin is
            // measured against begin and end against end.
            if (!profielSegment.GeefStartRichting().Equals(inbouwSegment.GeefStartRichting()))
            {
                profielSegment.DraaiOm();
            }

            // Stores a copy, so later changes to the passed mounting segment do not move this
            // info.
            Segment = inbouwSegment.Copy() as DhGeSegment;

            // Only the coordinate along the profile is measured: y for vertical profiles, x
            // otherwise. Example: profile y 100..2300 on a mounting segment y 0..2400 gives
            // OffsetBegin 100 and OffsetEind 100.
            if (plaatsing.IsVerticaal(true))
            {
                // Math.Abs makes offsets non-negative, so it no longer shows whether the profile
                // lies inside or past the segment end.
                OffsetBegin = Math.Abs(profielSegment.BeginPunt.y - inbouwSegment.BeginPunt.y);
                OffsetEind = Math.Abs(profielSegment.EindPunt.y - inbouwSegment.EindPunt.y);
            }
            else
            {
                OffsetBegin = Math.Abs(profielSegment.BeginPunt.x - inbouwSegment.BeginPunt.x);
                OffsetEind = Math.Abs(profielSegment.EindPunt.x - inbouwSegment.EindPunt.x);
            }
        }

        /// <summary>
        /// Maak en geef een kopie van dit object.
        /// </summary>
        /// <returns></returns>
        public DhKozijnProfielPlaatsingInfo Copy()
        {
            return new DhKozijnProfielPlaatsingInfo(this);
        }

        #endregion

        #region XML

        /// <summary>
        /// Lees de object data in vanuit een xml document
        /// </summary> 
        /// <param name="ParentNode">XML element waar object data uit gelezen moet worden</param>
        internal void XmlRead(XmlNode ParentNode)
        {
            // Attribute names must match those in XmlWrite.
            mOffsetBegin = DhXml.XmlReadDouble(ParentNode, "OffsetBegin", mKlasseNaam);
            mOffsetEind = DhXml.XmlReadDouble(ParentNode, "OffsetEind", mKlasseNaam);
            mIndexPlaatsing = DhXml.XmlReadInt(ParentNode, "Index", mKlasseNaam);
            // Reads the child that XmlWrite stores under the name "Segment".
            mSegment = FrameXml.XmlReadSegment(ParentNode, "Segment");
        }

        /// <summary>
        /// Schrijf waarden naar een xml document
        /// </summary>
        /// <param name="ParentNode">XML element die de aan te maken child nodes onder moet plakken</param>
        internal void XmlWrite(XmlNode ParentNode)
        {
            // The values go on a new child element under ParentNode, not on ParentNode itself.
            XmlElement e = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(e, mKlasseVersie);
            DhXml.XmlWriteAttribute(e, "OffsetBegin", OffsetBegin);
            DhXml.XmlWriteAttribute(e, "OffsetEind", OffsetEind);
            DhXml.XmlWriteAttribute(e, "Index", IndexPlaatsing);
            FrameXml.XmlWrite(e, mSegment, "Segment");
        }

        #endregion

    }
}
