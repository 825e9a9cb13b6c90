/*
 * Places a sub-grid relative to a parent grid along a span between two grid points, Van and Tot.
 * Each point is shifted by its own offset. An orientation quarter and an extra angle in degrees
 * set the direction. PlaatsModel turns these into a rotation about Z plus a base corner, then
 * chains the result with the parent's placement to global. The corner depends on the parent's view
 * type at Van and on the orientation. VulParametersIn resolves Van and Tot the same way, measures
 * the span and fixes the sub-grid's length parameters from it, so the two methods must stay in
 * step. State round-trips through XML (version 2) and through the colon string
 * "U:van:vanOffset:tot:totOffset:orientation:angle". The constructors also convert the other
 * placement kinds into this one.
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
	public class DhStramienPlaatsingUitwendig :DhStramienPlaatsing
    {
        /// <summary>
        /// Van and Tot are grid points of the parent grid. PlaatsModel and VulParametersIn turn
        /// them into coordinates through the parent grid.
        /// </summary>
        private DhStramienPunt mVan;
        /// <summary>
        /// Added to the location of Van after it is resolved, so the span can start off the grid
        /// lines.
        /// </summary>
        private DhGePunt mVanOffset;
        private DhStramienPunt mTot;
        private DhGePunt mTotOffset;
        /// <summary>
        /// Picks the quarter turn that PlaatsModel converts to radians through OrientatieNaarHoek.
        /// It also chooses which base corner is taken and which length parameter receives a
        /// horizontal span.
        /// </summary>
        private OrientatieEnumType mOrientatie;
        /// <summary>
        /// Extra rotation in degrees on top of the orientation quarter. It is converted to radians
        /// only when placing.
        /// </summary>
        private Double mHoek;
        private const string mKlasseNaam = "DhStramien.DhStramienPlaatsingUitwendig";

        /// <summary>
        /// The default span runs from a default grid point to (1,0,1), with zero offsets,
        /// orientation Voor and no extra angle.
        /// </summary>
        public DhStramienPlaatsingUitwendig():base()
        {
            this.mVan = new DhStramienPunt();
            this.mTot = new DhStramienPunt(1, 0, 1);
            this.mVanOffset = new DhGePunt();
            this.mTotOffset = new DhGePunt();
            this.mOrientatie = OrientatieEnumType.Voor;
            this.mHoek = 0;
        }

        /// <summary>
        /// Takes every field from the source through its public properties.
        /// </summary>
        public DhStramienPlaatsingUitwendig(DhStramienPlaatsingUitwendig Plaatsing)
        {
            this.mVan = Plaatsing.Van;
            this.mTot = Plaatsing.Tot;
            this.mVanOffset = Plaatsing.VanOffset;
            this.mTotOffset = Plaatsing.TotOffset;
            this.mOrientatie = Plaatsing.Orientatie;
            this.mHoek = Plaatsing.Hoek;
        }

        /// <summary>
        /// Takes the span, offsets and orientation of the internal placement. The extra angle
        /// starts at 0.
        /// </summary>
        public DhStramienPlaatsingUitwendig(DhStramienPlaatsingInwendig Plaatsing)
        {
            this.mVan = Plaatsing.Van;
            this.mTot = Plaatsing.Tot;
            this.mVanOffset = Plaatsing.VanOffset;
            this.mTotOffset = Plaatsing.TotOffset;
            this.mOrientatie = Plaatsing.Orientatie;
            this.mHoek = 0;
        }

        /// <summary>
        /// The independent placement has no grid points, so the span becomes a default point to
        /// (1,0,0) and its origin becomes the Van offset. The X axis angle is split into an
        /// orientation quarter and a remainder. If HoekNaarOrientatie yields an orientation whose
        /// angle is A radians, mHoek becomes the degrees of (angle - A). PlaatsModel later adds A
        /// back.
        /// </summary>
        public DhStramienPlaatsingUitwendig(DhStramienPlaatsingOnafhankelijk Plaatsing)
        {
            this.mVan = new DhStramienPunt();
            this.mTot = new DhStramienPunt(1, 0, 0);
            this.mVanOffset = Plaatsing.Oorsprong;
            this.mTotOffset = new DhGePunt();
            Double lHoek = Plaatsing.XAs.HoekX();
            this.mOrientatie = DhStramienPlaatsing.HoekNaarOrientatie(lHoek);
            Double lOrientatieHoek = DhStramienPlaatsing.OrientatieNaarHoek(this.mOrientatie);
            this.mHoek = DhGeRichting.RadNaarGrad(lHoek - lOrientatieHoek);
        }

        /// <summary>
        /// Field 0 is the "U" tag and is skipped, and fields 1 to 6 follow ToString's order. The
        /// orientation integer is cast straight to the enum, so any number is kept as it stands.
        /// Input with fewer than seven fields throws on the array index.
        /// </summary>
        public DhStramienPlaatsingUitwendig(string PlaatsingString)
        {
            string[] lSplit = PlaatsingString.Split(':');
            this.mVan = new DhStramienPunt(lSplit[1]);
            this.mVanOffset = DhWaarde.WaardeFromString(eItemWaardeType.DhPunt, lSplit[2]) as DhGePunt;
            this.mTot = new DhStramienPunt(lSplit[3]);
            this.mTotOffset = DhWaarde.WaardeFromString(eItemWaardeType.DhPunt, lSplit[4]) as DhGePunt;
            Int32 lOrientatie = (Int32)DhWaarde.WaardeFromString(eItemWaardeType.DhInt, lSplit[5]);
            this.mOrientatie = (OrientatieEnumType)lOrientatie;
            this.mHoek = (Double)DhWaarde.WaardeFromString(eItemWaardeType.DhDouble, lSplit[6], DhCultureInfo.Standaard);
        }
     
        public DhStramienPunt Van
        {
            get
            {
                return mVan;
            }
            set
            {
                this.mVan = value;
            }
        }

        public DhStramienPunt Tot
        {
            get
            {
                return mTot;
            }
            set
            {
                this.mTot = value;
            }
        }
        
        public DhGePunt VanOffset
        {
            get
            {
                return mVanOffset;
            }
            set
            {
                this.mVanOffset = value;
            }
        }

        public DhGePunt TotOffset
        {
            get
            {
                return mTotOffset;
            }
            set
            {
                this.mTotOffset = value;
            }
        }

        public Double Hoek
        {
            get
            {
                return this.mHoek;
            }
            set
            {
                this.mHoek = value;
            }
        }

        public OrientatieEnumType Orientatie
        {
            get
            {
                return this.mOrientatie;
            }
            set
            {
                this.mOrientatie = value;
            }
        }

        /// <summary>
        /// Version 2 added the Orientatie attribute. Grid points go in as integer attributes, and
        /// the two offsets follow the base data as child elements.
        /// </summary>
        public override void XmlWrite(XmlNode ParentNode)
        {
            XmlElement lNode = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(lNode, 2);
            base.XmlWrite(lNode);
            DhXml.XmlWriteAttribute(lNode, "VanX", this.Van.x);
            DhXml.XmlWriteAttribute(lNode, "VanY", this.Van.y);
            DhXml.XmlWriteAttribute(lNode, "VanZ", this.Van.z);
            DhXml.XmlWriteAttribute(lNode, "TotX", this.Tot.x);
            DhXml.XmlWriteAttribute(lNode, "TotY", this.Tot.y);
            DhXml.XmlWriteAttribute(lNode, "TotZ", this.Tot.z);
            Int32 lOrientatie = (Int32)mOrientatie;
            DhXml.XmlWriteAttribute(lNode, "Orientatie", lOrientatie);
            DhXml.XmlWriteAttribute(lNode, "Hoek", mHoek);
            XmlElement lVanOffsetNode = DhXml.XmlCreateElement(lNode, "VanOffset");
            this.mVanOffset.XmlWrite(lVanOffsetNode);
            XmlElement lTotOffsetNode = DhXml.XmlCreateElement(lNode, "TotOffset");
            this.mTotOffset.XmlWrite(lTotOffsetNode);
        }

        /// <summary>
        /// The version argument 2 is the highest this reader handles. The base data is read from
        /// the first child. VanOffset and TotOffset are fetched by child indexes 1 and 2, so they
        /// rely on XmlWrite's order.
        /// </summary>
        public override void XmlRead(XmlNode Node)
        {
            XmlElement lElement = DhXml.XmlGetElement(Node);
            Int32 lVersie = DhXml.XmlReadVersion(lElement, 2, mKlasseNaam);
            base.XmlRead(lElement.FirstChild);
            if (lVersie >= 1)
            {
                this.mVan = new DhStramienPunt();
                this.mVan.x = DhXml.XmlReadInt(lElement, "VanX", mKlasseNaam);
                this.mVan.y = DhXml.XmlReadInt(lElement, "VanY", mKlasseNaam);
                this.mVan.z = DhXml.XmlReadInt(lElement, "VanZ", mKlasseNaam);
                this.mTot = new DhStramienPunt();
                this.mTot.x = DhXml.XmlReadInt(lElement, "TotX", mKlasseNaam);
                this.mTot.y = DhXml.XmlReadInt(lElement, "TotY", mKlasseNaam);
                this.mTot.z = DhXml.XmlReadInt(lElement, "TotZ", mKlasseNaam);
                this.mHoek = DhXml.XmlReadDouble(lElement, "Hoek", mKlasseNaam);
                XmlElement lVanOffsetNode = DhXml.XmlGetElement(lElement, 1, "VanOffset", mKlasseNaam);
                this.mVanOffset = new DhGePunt();
                this.mVanOffset.XmlRead(lVanOffsetNode.FirstChild);
                XmlElement lTotOffsetNode = DhXml.XmlGetElement(lElement, 2, "TotOffset", mKlasseNaam);
                this.mTotOffset = new DhGePunt();
                this.mTotOffset.XmlRead(lTotOffsetNode.FirstChild);
            }
            // Files written as version 1 carry no Orientatie attribute, so they load as Voor,
            // which matches the default constructor.
            if (lVersie >= 2)
            {
                Int32 lOrientatie = DhXml.XmlReadInt(lElement, "Orientatie", mKlasseNaam);
                this.mOrientatie = (OrientatieEnumType)lOrientatie;
            }
            else
            {
                this.mOrientatie = OrientatieEnumType.Voor;
            }
        }

        /// <summary>
        /// The rotation angle is the orientation quarter in radians plus mHoek converted from
        /// degrees, so mHoek 30 adds π/6. The base corner is then chosen from the parent's view
        /// type at Van and from the orientation. Some cases shift the corner by the sub-grid's
        /// total size along one axis so that the sub-grid lies inside the span.
        /// </summary>
        public override void PlaatsModel(DhStramienObject BovenliggendStramien, DhStramienObject OnderliggendStramien, DhStramienParameters PlaatsParameters, DhGe3DModel Model)
        {
            DhGeTransformatie lTransformatie = new DhGeTransformatie();

            Double lRichtingHoek = DhStramienPlaatsing.OrientatieNaarHoek(this.mOrientatie);
            Double lHoek = lRichtingHoek + DhGeRichting.GradNaarRad(this.mHoek);
            lTransformatie.RoteerZ(lHoek);

            // BepaalNormaal yields an axis index from the two grid points. The parent needs it,
            // together with Van, to report the view type.
            Int32 lNormaal = this.mVan.BepaalNormaal(this.mTot);
            DhGePunt lVan = BovenliggendStramien.GeefStramienPuntLokatie(this.mVan) + this.mVanOffset;
            DhGePunt lTot = BovenliggendStramien.GeefStramienPuntLokatie(this.mTot) + this.mTotOffset;
            DhGePunt lPos = new DhGePunt();
            SnedeType lSnedeType = BovenliggendStramien.GeefAanzicht(lNormaal, this.mVan);
            // A view type outside the six cases below leaves lPos as the point built by new
            // DhGePunt().
            switch (lSnedeType)
            {
                case SnedeType.LinkerAanzicht :
                    // Every branch takes the lower z of the two points as base. For
                    // LinkerAanzicht, Voor with span x 2..6 and total size X 3 gives x = 2 - 3 =
                    // -1.
                    lPos.z = Math.Min(lVan.z, lTot.z);
                    switch (this.mOrientatie)
                    {
                        case OrientatieEnumType.Voor :
                             lPos.x = Math.Min(lVan.x, lTot.x) - OnderliggendStramien.GeefTotaalMaatX(PlaatsParameters);
                             lPos.y = Math.Min(lVan.y, lTot.y);
                            break;
                        case OrientatieEnumType.Achter :
                             lPos.x = Math.Min(lVan.x, lTot.x);
                             lPos.y = Math.Max(lVan.y, lTot.y);
                            break;
                        case OrientatieEnumType.Links :
                             lPos.x = Math.Min(lVan.x, lTot.x) - OnderliggendStramien.GeefTotaalMaatX(PlaatsParameters);
                             lPos.y = Math.Max(lVan.y, lTot.y);
                            break;
                        case OrientatieEnumType.Rechts :
                             lPos.x = Math.Min(lVan.x, lTot.x);
                             lPos.y = Math.Min(lVan.y, lTot.y);
                            break;
                    }
                    break;
              // This mirrors LinkerAanzicht: Achter and Rechts add the total size X instead of
              // subtracting it. With a span of x 2..6 and total size X 3, Achter gives x = 2 + 3 =
              // 5.
              case SnedeType.RechterAanzicht:
                    lPos.z = Math.Min(lVan.z, lTot.z);
                    switch (this.mOrientatie)
                    {
                        case OrientatieEnumType.Voor :
                            lPos.x = Math.Min(lVan.x, lTot.x);
                            lPos.y = Math.Min(lVan.y, lTot.y);
                            break;
                        case OrientatieEnumType.Achter :
                            lPos.x = Math.Min(lVan.x, lTot.x) + OnderliggendStramien.GeefTotaalMaatX(PlaatsParameters);
                            lPos.y = Math.Max(lVan.y, lTot.y);
                            break;
                        case OrientatieEnumType.Links :
                            lPos.x = Math.Min(lVan.x, lTot.x);
                            lPos.y = Math.Max(lVan.y, lTot.y);
                            break;
                        case OrientatieEnumType.Rechts :
                            lPos.x = Math.Min(lVan.x, lTot.x) + OnderliggendStramien.GeefTotaalMaatX(PlaatsParameters);
                            lPos.y = Math.Min(lVan.y, lTot.y);
                            break;
                    }
                    break;
                // Voor and Rechts pull y back by the total size Y, and Achter and Rechts start
                // from the larger x. With y 1..5 and total size Y 2, Voor gives y = 1 - 2 = -1.
                case SnedeType.VoorAanzicht :
                    lPos.z = Math.Min(lVan.z, lTot.z);
                    switch (this.mOrientatie)
                    {
                        case OrientatieEnumType.Voor:
                            lPos.x = Math.Min(lVan.x, lTot.x);
                            lPos.y = Math.Min(lVan.y, lTot.y) - OnderliggendStramien.GeefTotaalMaatY(PlaatsParameters);
                            break;
                        case OrientatieEnumType.Achter :
                            lPos.x = Math.Max(lVan.x, lTot.x);
                            lPos.y = Math.Min(lVan.y, lTot.y);
                            break;
                        case OrientatieEnumType.Links :
                            lPos.x = Math.Min(lVan.x, lTot.x);
                            lPos.y = Math.Min(lVan.y, lTot.y);
                            break;
                        case OrientatieEnumType.Rechts :
                            lPos.x = Math.Max(lVan.x, lTot.x);
                            lPos.y = Math.Min(lVan.y, lTot.y) - OnderliggendStramien.GeefTotaalMaatY(PlaatsParameters);
                            break;
                    }
                    break;
                // Achter and Links push y forward by the total size Y. Setting z again inside the
                // cases gives the same value as the line above.
                case SnedeType.AchterAanzicht:
                    lPos.z = Math.Min(lVan.z, lTot.z);
                    switch (this.mOrientatie)
                    {
                        case OrientatieEnumType.Voor :
                            lPos.x = Math.Min(lVan.x, lTot.x);
                            lPos.y = Math.Min(lVan.y, lTot.y);
                            lPos.z = Math.Min(lVan.z, lTot.z);
                            break;
                        case OrientatieEnumType.Achter :
                            lPos.x = Math.Max(lVan.x, lTot.x);
                            lPos.y = Math.Min(lVan.y, lTot.y) + OnderliggendStramien.GeefTotaalMaatY(PlaatsParameters);
                            lPos.z = Math.Min(lVan.z, lTot.z);
                            break;
                        case OrientatieEnumType.Links :
                            lPos.x = Math.Min(lVan.x, lTot.x);
                            lPos.y = Math.Min(lVan.y, lTot.y) + OnderliggendStramien.GeefTotaalMaatY(PlaatsParameters);
                            lPos.z = Math.Min(lVan.z, lTot.z);
                            break;
                        case OrientatieEnumType.Rechts :
                            lPos.x = Math.Max(lVan.x, lTot.x);
                            lPos.y = Math.Min(lVan.y, lTot.y);
                            break;
                    }
                    break;
                // OnderAanzicht and BovenAanzicht share the x/y rules. Only OnderAanzicht lowers z by the total size Z,
                // so the sub-grid hangs below the span.
                case SnedeType.OnderAanzicht :
                case SnedeType.BovenAanzicht :
                    switch (this.mOrientatie)
                    {
                        case OrientatieEnumType.Voor :
                            lPos.x = Math.Min(lVan.x, lTot.x);
                            lPos.y = Math.Min(lVan.y, lTot.y);
                            break;
                        case OrientatieEnumType.Achter :
                            // Achter shifts both axes back. With x 2..6, y 0..4 and total sizes X
                            // 3 and Y 1, the corner is (-1, -1).
                            lPos.x = Math.Min(lVan.x, lTot.x) - OnderliggendStramien.GeefTotaalMaatX(PlaatsParameters);
                            lPos.y = Math.Min(lVan.y, lTot.y) - OnderliggendStramien.GeefTotaalMaatY(PlaatsParameters);
                            break;
                        case OrientatieEnumType.Links :
                            lPos.x = Math.Min(lVan.x, lTot.x);
                            lPos.y = Math.Min(lVan.y, lTot.y) - OnderliggendStramien.GeefTotaalMaatY(PlaatsParameters);
                            break;
                        case OrientatieEnumType.Rechts :
                            lPos.x = Math.Min(lVan.x, lTot.x) - OnderliggendStramien.GeefTotaalMaatX(PlaatsParameters);
                            lPos.y = Math.Min(lVan.y, lTot.y);
                            break;
                    }
                    if (lSnedeType == SnedeType.OnderAanzicht)
                    {
                        lPos.z = Math.Min(lVan.z, lTot.z) - OnderliggendStramien.GeefTotaalMaatZ(PlaatsParameters);
                    }
                    else
                    {
                        lPos.z = Math.Min(lVan.z, lTot.z);
                    }
                    break;
            }
            // The translation is composed into the same transformation after the rotation. The
            // parent's NaarGlobaal is applied last, so the model ends up in global coordinates.
            lTransformatie.Verplaats(lPos);
            lTransformatie = lTransformatie * BovenliggendStramien.Plaatsing.NaarGlobaal;
            Model.Transformeer(lTransformatie);
        }

        /// <summary>
        /// Indien er geen parameter variant LengteX, LengteY of LengteZ aanwezig is wordt deze aangemaakt. 
        /// Positieve parameters en onwijzigbaar
        /// </summary>
        public override void VulParametersIn(DhStramienObject BovenliggendStramien, DhStramienParameters Parameters)
        {
            // Van and Tot are resolved exactly as in PlaatsModel. The lengths start at -1, so an
            // axis this method does not measure leaves its parameter alone. A zero span, where
            // both points share a coordinate, also leaves it alone because the tests below need a
            // length above 0. Links and Rechts swap which parameter receives the horizontal span.
            // For example, normal 1 with Links and x from 2 to 6 gives LengteY = 4 and no LengteX.
            // A normal other than 0, 1 or 2 sets nothing.
            Int32 lNormaal = this.mVan.BepaalNormaal(this.mTot);
            DhGePunt lVan = BovenliggendStramien.GeefStramienPuntLokatie(this.mVan) + this.mVanOffset;
            DhGePunt lTot = BovenliggendStramien.GeefStramienPuntLokatie(this.mTot) + this.mTotOffset;
            Double lLengteX = -1;
            Double lLengteY = -1;
            Double lLengteZ = -1;
            switch (lNormaal)
            {
                case 0:
                    if (this.mOrientatie == OrientatieEnumType.Voor || this.mOrientatie == OrientatieEnumType.Achter)
                    {
                        lLengteY = Math.Abs(lTot.y - lVan.y);
                        lLengteZ = Math.Abs(lTot.z - lVan.z);
                    }
                    else
                    {
                        // With normal 0 the horizontal span lies along y. For Links and Rechts it
                        // is stored as LengteX.
                        lLengteX = Math.Abs(lTot.y - lVan.y);
                        lLengteZ = Math.Abs(lTot.z - lVan.z);
                    }
                    break;
                case 1:
                    if (this.mOrientatie == OrientatieEnumType.Voor || this.mOrientatie == OrientatieEnumType.Achter)
                    {
                        lLengteX = Math.Abs(lTot.x - lVan.x);
                        lLengteZ = Math.Abs(lTot.z - lVan.z);
                    }
                    else
                    {
                        lLengteY = Math.Abs(lTot.x - lVan.x);
                        lLengteZ = Math.Abs(lTot.z - lVan.z);
                    }
                    break;
                case 2:
                    if (this.mOrientatie == OrientatieEnumType.Voor || this.mOrientatie == OrientatieEnumType.Achter)
                    {
                        lLengteX = Math.Abs(lTot.x - lVan.x);
                        lLengteY = Math.Abs(lTot.y - lVan.y);
                    }
                    else
                    {
                        // For a sideways orientation in the horizontal plane, the x span feeds
                        // LengteY and the y span feeds LengteX.
                        lLengteY = Math.Abs(lTot.x - lVan.x);
                        lLengteX = Math.Abs(lTot.y - lVan.y);
                    }
                    break;
            }
            // An existing parameter gets the measured value and an empty expression, so only the
            // measured value remains. A missing one is created with that value. Either way it is
            // then locked against change.
            if (lLengteX > 0)
            {
                DhStramienParameter lParameter = Parameters[DhStramienParameter.StandaardParameterLengteX];
                if (lParameter == null)
                {
                    lParameter = new DhStramienParameter(DhStramienParameter.StandaardParameterLengteX, lLengteX);
                    Parameters.Add(lParameter);
                }
                else
                {
                    lParameter.Waarde = lLengteX;
                    lParameter.Expressie = "";
                }
                lParameter.Wijzigbaar = false;
            }
            if (lLengteY > 0)
            {
                DhStramienParameter lParameter = Parameters[DhStramienParameter.StandaardParameterLengteY];
                if (lParameter == null)
                {
                    lParameter = new DhStramienParameter(DhStramienParameter.StandaardParameterLengteY, lLengteY);
                    Parameters.Add(lParameter);
                }
                else
                {
                    lParameter.Waarde = lLengteY;
                    lParameter.Expressie = "";
                }
                lParameter.Wijzigbaar = false;
            }
            if (lLengteZ > 0)
            {
                DhStramienParameter lParameter = Parameters[DhStramienParameter.StandaardParameterLengteZ];
                if (lParameter == null)
                {
                    lParameter = new DhStramienParameter(DhStramienParameter.StandaardParameterLengteZ, lLengteZ);
                    Parameters.Add(lParameter);
                }
                else
                {
                    lParameter.Waarde = lLengteZ;
                    lParameter.Expressie = "";
                }
                lParameter.Wijzigbaar = false;
            }
        }

        /// <summary>
        /// The output has the form the string constructor parses, with the orientation written as
        /// its integer value.
        /// </summary>
        public override String ToString()
        {
            StringBuilder lResultaat = new StringBuilder();
            lResultaat.Append("U:");
            lResultaat.Append(this.mVan.ToString());
            lResultaat.Append(":");
            lResultaat.Append(DhWaarde.WaardeToString(eItemWaardeType.DhPunt, this.mVanOffset));
            lResultaat.Append(":");
            lResultaat.Append(this.mTot.ToString());
            lResultaat.Append(":");
            lResultaat.Append(DhWaarde.WaardeToString(eItemWaardeType.DhPunt, this.mTotOffset));
            lResultaat.Append(":");
            Int32 lOrientatie = (Int32)mOrientatie;
            lResultaat.Append(DhWaarde.WaardeToString(eItemWaardeType.DhInt, lOrientatie));
            lResultaat.Append(":");
            lResultaat.Append(DhWaarde.WaardeToString(eItemWaardeType.DhDouble, this.mHoek));
            return lResultaat.ToString();
        }
    }
}
