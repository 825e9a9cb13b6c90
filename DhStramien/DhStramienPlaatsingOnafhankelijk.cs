/*
 * Places a sub-grid model freely in space by one flat base plane (origin plus axes), without
 * reference to any parent grid points. Every position and axis property reads or writes that
 * plane. PlaatsModel moves the model by the plane's to-global transformation alone. The angle
 * exists only as the direction of the X axis about Z, shown in degrees. State round-trips through
 * XML (version 1, base data first, then a "Basisvlak" child) and through the colon string
 * "O:point:angle" that the string constructor parses back.
 */
using System;
using System.Xml;
using System.Runtime.CompilerServices;
using System.Text;
using LorsaLin;
using DhGeometrie;
using DhEval;
using DorviNo;
using DhDocument;

namespace DhStramien
{
    public class DhStramienPlaatsingOnafhankelijk :DhStramienPlaatsing
    {
        /// <summary>
        /// Apart from the base class, this plane is the only state. XmlRead replaces it with a new
        /// instance.
        /// </summary>
        private DhGeBasisVlakPlat mPlaatsing;
        private const string mKlasseNaam = "DhStramien.DhStramienPlaatsingOnafhankelijk";

        public DhStramienPlaatsingOnafhankelijk():base()
        {
            this.mPlaatsing = new DhGeBasisVlakPlat();
        }

        /// <summary>
        /// Builds its own plane from the source's plane rather than holding the source's plane
        /// object.
        /// </summary>
        public DhStramienPlaatsingOnafhankelijk(DhStramienPlaatsingOnafhankelijk Plaatsing)
        {
            this.mPlaatsing = new DhGeBasisVlakPlat(Plaatsing.mPlaatsing);
        }

        /// <summary>
        /// Only the start offset of the internal placement carries over, as the origin. Its grid
        /// points, end offset and orientation are not read, so the axes keep the new plane's
        /// defaults.
        /// </summary>
        public DhStramienPlaatsingOnafhankelijk(DhStramienPlaatsingInwendig Plaatsing)
        {
            this.mPlaatsing = new DhGeBasisVlakPlat();
            this.mPlaatsing.Oorsprong = Plaatsing.VanOffset;
        }

        /// <summary>
        /// The external placement's Hoek is the extra angle on top of its orientation. Only that
        /// value is applied here, and the orientation itself is not read.
        /// </summary>
        public DhStramienPlaatsingOnafhankelijk(DhStramienPlaatsingUitwendig Plaatsing)
        {
            this.mPlaatsing = new DhGeBasisVlakPlat();
            this.mPlaatsing.Oorsprong = Plaatsing.VanOffset;
            this.Hoek = Plaatsing.Hoek;
        }

        /// <summary>
        /// Field 0 is the "O" tag and is skipped. Field 1 is the origin, and field 2 is the angle
        /// in degrees, read with the standard culture. Input with fewer than three colon-separated
        /// fields throws on the array index.
        /// </summary>
        public DhStramienPlaatsingOnafhankelijk(string PlaatsingString)
        {
            string[] lSplit = PlaatsingString.Split(':');
            this.mPlaatsing = new DhGeBasisVlakPlat();
            this.mPlaatsing.Oorsprong = DhWaarde.WaardeFromString(eItemWaardeType.DhPunt, lSplit[1]) as DhGePunt;
            this.Hoek = (Double) DhWaarde.WaardeFromString(eItemWaardeType.DhDouble, lSplit[2], DhCultureInfo.Standaard);
        }

        public DhGePunt Oorsprong
        {
            get
            {
                return this.mPlaatsing.Oorsprong;
            }
            set
            {
                this.mPlaatsing.Oorsprong = value;
            }
        }

        public DhGeRichting XAs
        {
            get
            {
                return this.mPlaatsing.XAs;
            }
            set
            {
                this.mPlaatsing.XAs = value;
            }
        }

        public DhGeRichting YAs
        {
            get
            {
                return this.mPlaatsing.YAs;
            }
            set
            {
                this.mPlaatsing.YAs = value;
            }
        }

        /// <summary>
        /// Z maps onto the plane's normal, so setting ZAs changes the same value the plane uses as
        /// Normaal.
        /// </summary>
        public DhGeRichting ZAs
        {
            get
            {
                return this.mPlaatsing.Normaal;
            }
            set
            {
                this.mPlaatsing.Normaal = value;
            }
        }

        public DhGeTransformatie NaarGlobaal
        {
            get
            {
                return this.mPlaatsing.NaarGlobaal;
            }
        }

        /// <summary>
        /// The getter converts the X axis's angle to world X from radians to degrees. The setter
        /// rotates world X about Z and stores it as the new X axis, so 90 gives world Y and 0 gives
        /// world X.
        /// </summary>
        public Double Hoek
        {
            get
            {
                return DhGeRichting.RadNaarGrad(this.mPlaatsing.XAs.HoekX());
            }
            set
            {
                DhGeTransformatie lHoekTransformatie = new DhGeTransformatie();
                lHoekTransformatie.RoteerZ(DhGeRichting.GradNaarRad(value));
                this.mPlaatsing.XAs = lHoekTransformatie * DhGeRichting.XAs();
            }
        }
        
        /// <summary>
        /// XmlRead depends on this order: the base data becomes the first child, and "Basisvlak"
        /// follows it.
        /// </summary>
        public override void XmlWrite(XmlNode ParentNode)
        {
            XmlElement lNode = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(lNode, 1);
            base.XmlWrite(lNode);
            XmlElement lBasisVlakNode = DhXml.XmlCreateElement(lNode, "Basisvlak");
            this.mPlaatsing.XmlWrite(lBasisVlakNode);
        }

        /// <summary>
        /// The base part is read from the first child. "Basisvlak" is then fetched by child index 1
        /// into a fresh plane.
        /// </summary>
        public override void XmlRead(XmlNode Node)
        {
            XmlElement lElement = DhXml.XmlGetElement(Node);
            Int32 lVersie = DhXml.XmlReadVersion(lElement, 1, mKlasseNaam);
            base.XmlRead(lElement.FirstChild);
            if (lVersie >= 1)
            {
                XmlElement lBasisVlakNode = DhXml.XmlGetElement(lElement, 1, "Basisvlak", mKlasseNaam);
                this.mPlaatsing = new DhGeBasisVlakPlat();
                this.mPlaatsing.XmlRead(lBasisVlakNode.FirstChild);
            }
        }

        /// <summary>
        /// The grids and parameters are ignored, so placement is the same whatever the parent grid
        /// is.
        /// </summary>
        public override void PlaatsModel(DhStramienObject BovenliggendStramien, DhStramienObject OnderliggendStramien, DhStramienParameters PlaatsParameters, DhGe3DModel Model)
        {
            Model.Transformeer(this.mPlaatsing.NaarGlobaal);
        }

        /// <summary>
        /// The output has the "O:point:angle" form that the string constructor splits on ':'.
        /// </summary>
        public override String ToString()
        {
            StringBuilder lResultaat = new StringBuilder();
            lResultaat.Append("O:");
            lResultaat.Append(DhWaarde.WaardeToString(eItemWaardeType.DhPunt, this.mPlaatsing.Oorsprong));
            lResultaat.Append(":");
            lResultaat.Append(DhWaarde.WaardeToString(eItemWaardeType.DhDouble, this.Hoek));
            return lResultaat.ToString();
        }

    }
}
