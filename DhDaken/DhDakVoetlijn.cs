/*
 * Holds the settings of one roof eave edge between BeginPunt and EindPunt. Each user-settable
 * value (height, overhang, angle, eave type, package thickness) pairs a stored field with a bit in
 * sideFlag that records whether it was set. The nullable setters set or clear that bit, and the
 * Gezet methods test it. KopieerVan uses those tests to copy only explicitly set values from
 * another edge. XmlWrite and XmlRead persist nine attributes, including the raw flag word, so a
 * reload restores which values count as set.
 */
using LorsaLin;
using DhGebouwModel;
using DhGeometrie;
using System.Collections.Generic;
using System.Xml;

namespace DhDaken
{
    public class DhDakVoetlijn : DhBasisObject
    {
        #region data

        /// <summary>
        /// A bit is on only while the matching property was last assigned a non-null value, or
        /// LaatIntact was set true. Example: assigning Hoek and then Overstek gives 0x01 | 0x02 =
        /// 3, which XmlWrite stores as Vlaggen = 3.
        /// </summary>
        Flags sideFlag;                     // flags set by user
        double goothoogte;                  // set by user
        double overstek;                    // set by user
        double dakhoek;                     // set by user

        double dakdikte;                    // set by user
        bool kopgevel;                      // set by user
        int dakstijl;                       // set by user
        /// <summary>
        /// KopieerVan replaces this list with a new one but fills it with the same DhDakZijdeStijl
        /// instances as the source, so changing an element through one edge also changes it for the
        /// other.
        /// </summary>
        public List<DhDakZijdeStijl> mVorm = new List<DhDakZijdeStijl>();            // building block of dak object
        DhDakObject.DakvoetType goottype;   // set by user


        double mBulge;
        int zijdeNummer;
        private DhGePunt mFromPoint, mToPoint;
        public int mAantal;

        private DhDakObject.Dakrand mDakrand;

        public DhZonnepaneelVlakVerdeling zonPaneelData;

        #endregion data

        #region public property methods

        /// <summary>
        /// Hoogte van de goot
        /// </summary>
        public double? GootHoogte // opgelegd
        {
            // Returns the stored number even when the goothoogte bit is clear, so the result is
            // never null; callers check GoothoogteGezet to know whether the value was really set.
            get { return goothoogte; }

            // Null only clears the flag and keeps the previous number. Example: after assigning
            // 2700 and then null, the getter still yields 2700, but GoothoogteGezet returns false.
            set
            {
                if (value != null)
                {
                    sideFlag |= Flags.goothoogte;
                    goothoogte = (double)value;
                }
                else
                    sideFlag &= ~Flags.goothoogte;

            }

        }

        /// <summary>
        /// Overstek aan de kant van de goot
        /// </summary>
        public double? Overstek // opgelegd
        {
            get { return overstek; }

            set
            {
                if (value != null)
                {
                    sideFlag |= Flags.overstek;
                    overstek = (double)value;
                }
                else
                    sideFlag &= ~Flags.overstek;
            }
        }

        /// <summary>
        /// Set the hoek of the incoming side for use in calculations.
        /// </summary>
        public double? Hoek
        {
            get { return dakhoek; }
            set
            {
                if (value != null)
                {
                    sideFlag |= Flags.hoek;
                    dakhoek = (double)value;
                }
                else
                    sideFlag &= ~Flags.hoek;
            }
        }

        /// <summary>
        /// Set the type of the goot.
        /// </summary>
        public DhDakObject.DakvoetType? Goottype
        {
            get { return goottype; }
            set
            {
                if (value != null)
                {
                    sideFlag |= Flags.goottype;
                    goottype = (DhDakObject.DakvoetType)value;
                }
                else
                    sideFlag &= ~Flags.goottype;
            }
        }

        /// <summary>
        /// Set the dikte of the roof package for use in calculations.
        /// </summary>
        public double? DikteDakPakket
        {
            get { return dakdikte; }
            set
            {
                if (value != null)
                {
                    sideFlag |= (Flags.dakdikte);
                    dakdikte = (double)value;
                }
                else
                    sideFlag &= ~(Flags.dakdikte);
            }
        }

        /// <summary>
        /// Zijde intact laten
        /// </summary>
        public bool LaatIntact
        {
            // LaatIntact has no field of its own and lives only in the laatIntact bit, so it is
            // saved and restored through the Vlaggen attribute.
            get { return ((sideFlag & Flags.laatIntact) == Flags.laatIntact); }
            set
            {
                if (value == true)
                    sideFlag |= Flags.laatIntact;
                else
                    sideFlag &= ~Flags.laatIntact;
            }
        }

        /// <summary>
        /// Kopgevel and DakStijl are plain values without a flag bit, so there is no Gezet test for
        /// them.
        /// </summary>
        public bool Kopgevel
        {
            get { return kopgevel; }
            set
            {
                kopgevel = value;
            }
        }

        public int DakStijl
        {
            get { return dakstijl; }
            set
            {
                dakstijl = value;
            }
        }


        public bool HoekGezet()
        {
            return ((sideFlag & Flags.hoek) == Flags.hoek);
        }

        /// <summary>
        /// Builds a new direction from BeginPunt to EindPunt on every read. Swapping the two points
        /// reverses it, and both points must be assigned before reading.
        /// </summary>
        public DhGeRichting gootDir
        {
            get { return new DhGeRichting(BeginPunt, EindPunt); }
        }
        public bool OverstekGezet()
        {
            return ((sideFlag & Flags.overstek) == Flags.overstek);
        }
        public bool GoothoogteGezet()
        {
            return ((sideFlag & Flags.goothoogte) == Flags.goothoogte);
        }
        public bool GoottypeGezet()
        {
            return ((sideFlag & Flags.goottype) == Flags.goottype);
        }
        public bool DakdikteGezet()
        {
            return ((sideFlag & Flags.dakdikte) == Flags.dakdikte);
        }

        public int ZijdeNummer
        {
            get { return zijdeNummer; }
            set { zijdeNummer = value; }
        }

        public DhGePunt BeginPunt
        {
            get { return mFromPoint; }
            set { mFromPoint = value; }
        }

        public DhGePunt EindPunt
        {
            get { return mToPoint; }
            set { mToPoint = value; }
        }

        public DhDakObject.Dakrand DakRand
        {
            get { return mDakrand; }
            set { mDakrand = value; }
        }

        public double Bulge
        {
            get { return mBulge; }
            set { mBulge = value; }
        }
        public DhRoofSegmentInputData InputData { get; set; }
        #endregion public property methods

        #region Xml methods
        /// <summary>
        /// Writes version 1 with nine attributes; each attribute name must match the name that
        /// XmlRead looks up.
        /// </summary>
        public override void XmlWrite(XmlNode ParentNode)
        {
            XmlElement Attr = DhXml.XmlCreateElement(ParentNode, "DhDakVoetlijn");

            DhXml.XmlWriteVersion(Attr, 1);
            DhXml.XmlWriteAttribute(Attr, "Goothoogte", goothoogte);
            DhXml.XmlWriteAttribute(Attr, "Goottype", (int)goottype);
            DhXml.XmlWriteAttribute(Attr, "Overstek", overstek);
            DhXml.XmlWriteAttribute(Attr, "Dakhoek", dakhoek);
            DhXml.XmlWriteAttribute(Attr, "Kopgevel", kopgevel);
            // The raw flag word is stored so that the Gezet state survives a save and reload.
            // Enums are written as their int values and cast back on read.
            DhXml.XmlWriteAttribute(Attr, "Vlaggen", (int)sideFlag);
            DhXml.XmlWriteAttribute(Attr, "Dakrand", (int)mDakrand);
            DhXml.XmlWriteAttribute(Attr, "Dakstijl", dakstijl);
            DhXml.XmlWriteAttribute(Attr, "Dakdikte", dakdikte);
        }

        public override void XmlRead(XmlNode Node)
        {
            XmlElement Attr = DhXml.XmlGetElement(Node);

            // The fields are read only when the stored version is at least 1; otherwise they keep
            // their current values.
            int ver = DhXml.XmlReadVersion(Attr, 1, "DhDakVoetlijn");

            if (ver >= 1)
            {
                goothoogte = DhXml.XmlReadDouble(Attr, "Goothoogte", "DhDakVoetlijn");
                goottype = (DhDakObject.DakvoetType)DhXml.XmlReadInt(Attr, "Goottype", "DhDakVoetlijn");
                overstek = DhXml.XmlReadDouble(Attr, "Overstek", "DhDakVoetlijn");
                dakhoek = DhXml.XmlReadDouble(Attr, "Dakhoek", "DhDakVoetlijn");
                kopgevel = DhXml.XmlReadBool(Attr, "Kopgevel", "DhDakVoetlijn");
                // The flags are assigned directly rather than through the nullable setters, so the
                // flags from the file replace the current ones as a whole.
                sideFlag = (Flags)DhXml.XmlReadInt(Attr, "Vlaggen", "DhDakVoetlijn");
                mDakrand = (DhDakObject.Dakrand)DhXml.XmlReadInt(Attr, "Dakrand", "DhDakVoetlijn");
                dakstijl = DhXml.XmlReadInt(Attr, "Dakstijl", "DhDakVoetlijn");
                dakdikte = DhXml.XmlReadDouble(Attr, "Dakdikte", "DhDakVoetlijn");
            }

        }
        #endregion Xml methods

        #region flags
        /// <summary>
        /// Each member is a distinct bit, so several can be combined in sideFlag; geen is the state
        /// with no bits set.
        /// </summary>
        enum Flags
        {
            geen = 0,
            hoek = 0x01,
            overstek = 0x02,
            goottype = 0x04,
            goothoogte = 0x08,
            dakdikte = 0x10,
            laatIntact = 0x20,

        }
        #endregion flags

        /// <summary>
        /// True als begin- en eindpunt composanten precies gelijk zijn
        /// </summary>
        /// <param name="andereObject"></param>
        /// <returns></returns>
        public bool IsGelijkAan(DhDakVoetlijn andereObject)
        {
            // Each of this edge's endpoints must equal one of the other edge's endpoints, so an
            // edge A→B matches both A→B and B→A. Calling Equals throws if mFromPoint, mToPoint or
            // andereObject is null.
            if ((this.mFromPoint.Equals(andereObject.mFromPoint)) || (this.mFromPoint.Equals(andereObject.mToPoint)))
            {
                if ((this.mToPoint.Equals(andereObject.mFromPoint)) || (this.mToPoint.Equals(andereObject.mToPoint)))
                {
                    return true;
                }
            }
            return false;
        }

        public void KopieerVan(DhDakVoetlijn andereObject)
        {
            // Only values flagged as set on the source are copied, and they go through the
            // setters, so the matching bits get set here too. Values unset on the source leave
            // this edge's own values and flags untouched.
            if (andereObject.DakdikteGezet()) this.DikteDakPakket = andereObject.DikteDakPakket;
            if (andereObject.HoekGezet()) this.Hoek = andereObject.Hoek;
            if (andereObject.GoottypeGezet()) this.Goottype = andereObject.Goottype;
            if (andereObject.GoothoogteGezet()) this.GootHoogte = andereObject.GootHoogte;
            if (andereObject.OverstekGezet()) this.Overstek = andereObject.Overstek;
            // An empty source list keeps this edge's own mVorm rather than clearing it.
            if (andereObject.mVorm.Count != 0)
            {
                this.mVorm = new List<DhDakZijdeStijl>();
                foreach (var s in andereObject.mVorm)
                {
                    this.mVorm.Add(s);
                }
            }
            this.DakStijl = andereObject.DakStijl;
            this.Kopgevel = andereObject.Kopgevel;

        }
    }
}
