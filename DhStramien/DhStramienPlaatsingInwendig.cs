using System;
using System.Linq;
using System.Text;
using System.Xml;
using LorsaLin;
using DhGeometrie;
using DhObject;
using DhDocument;
using DhEval;

namespace DhStramien
{
    /// <summary>
    /// Met de DhStramienPlaatsingInwendig kan een bouwvlak, muur of element
    /// worden geplaatst ten opzichte van een datumstramien. De plaatsing wordt vastgelegd met 
    /// twee datumstramienpunten en offsets. De punten bepalen de plaatsing.
    /// </summary>
    public class DhStramienPlaatsingInwendig : DhStramienPlaatsing
    {
        #region Constructoren.
        public DhStramienPlaatsingInwendig()
        {
            // By default the placement runs from the grid point at the origin to the point one
            // step along x, facing forward.
            mVan = new DhStramienPunt();
            mTot = new DhStramienPunt(1.0, 0, 0);
            mVanOffset = new DhGePunt();
            mTotOffset = new DhGePunt();
            mOrientatie = OrientatieEnumType.Voor;
        }

        /// <summary>
        /// Copypaste constructor
        /// </summary>
        /// <param name="Plaatsing">De te kopieren plaatstingsinstructie</param>
        public DhStramienPlaatsingInwendig(DhStramienPlaatsingInwendig Plaatsing)
        {
            // The points and offsets are taken over by reference, so changing one of them on the
            // copy also changes it on the source.
            this.mVan = Plaatsing.Van;
            this.mTot = Plaatsing.Tot;
            this.mVanOffset = Plaatsing.VanOffset;
            this.mTotOffset = Plaatsing.TotOffset;
            this.mOrientatie = Plaatsing.Orientatie;
            this.mNaam = Plaatsing.Naam; 
            this.mCategorie = Plaatsing.mCategorie;
            this.mWuid = Plaatsing.mWuid;
            this.mObjectId = Plaatsing.mObjectId;
            this.mHoekZ = Plaatsing.HoekZ;
        }

        /// <summary>
        /// Constructor op basis van een plaatsingsinstructie
        /// </summary>
        /// <param name="Plaatsing">De instructie waarop 
        /// deze plaatsingsinstructie is gebaseerd</param>
        public DhStramienPlaatsingInwendig(DhStramienPlaatsingUitwendig Plaatsing)
        {
            // Only points, offsets and orientation come across from an outside placement; name,
            // category and the other fields keep their class defaults.
            this.mVan = Plaatsing.Van;
            this.mTot = Plaatsing.Tot;
            this.mVanOffset = Plaatsing.VanOffset;
            this.mTotOffset = Plaatsing.TotOffset;
            this.mOrientatie = Plaatsing.Orientatie;
        }

        /// <summary>
        /// Constructor op basis van een plaatsingsinstructie
        /// </summary>
        /// <param name="Plaatsing">De instructie waarop 
        /// deze plaatsingsinstructie is gebaseerd</param>
        public DhStramienPlaatsingInwendig(DhStramienPlaatsingOnafhankelijk Plaatsing)
        {
            this.mVan = new DhStramienPunt();
            this.mTot = new DhStramienPunt(1.0, 0, 0);
            // An independent placement keeps only its origin, as the start offset, and its x-axis
            // direction, as the orientation; the grid points take the default values.
            this.mVanOffset = Plaatsing.Oorsprong;
            this.mTotOffset = new DhGePunt();
            double Hoek = Plaatsing.XAs.HoekX();
            mOrientatie = HoekNaarOrientatie(Hoek); 
        }

        /// <summary>
        /// Constructor op basis van een stringrepresentatie van een plaatsingsinstructie
        /// </summary>
        /// <param name="PlaatsingString">De stringrepresentatie</param>
        public DhStramienPlaatsingInwendig(string PlaatsingString)
        {
            // Expects the format written by ToString: field 0 is the type letter, then start
            // point, start offset, end point, end offset and orientation.
            string[] Velden = PlaatsingString.Split(':');
            mVan = new DhStramienPunt(Velden[1]);
            mVanOffset = DhWaarde.WaardeFromString(eItemWaardeType.DhPunt, Velden[2])
                as DhGePunt;
            mTot = new DhStramienPunt(Velden[3]);
            mTotOffset = DhWaarde.WaardeFromString(eItemWaardeType.DhPunt, Velden[4])
                as DhGePunt;
            int Min = (int)DhWaarde.WaardeFromString(eItemWaardeType.DhInt, Velden[5]);
            mOrientatie = (OrientatieEnumType)Min;
        }
        #endregion

        #region Properties.

        /// <summary>
        /// Het datumstramienpunt van waaruit wordt gerekend met de offset aan de linkerkant
        /// of de positie waar het bouwvlak, muur of element wordt geplaatst.
        /// </summary>
        public DhStramienPunt Van
        {
            get
            {
                return mVan;
            }
            set
            {
                mVan = value;
            }
        }
        /// <summary>
        /// Het datumstramienpunt van waaruit wordt gerekend met de offset aan de rechterkant
        /// of waar wordt gerekend vanaf de plaats waarop het bouwvlak, muur of element wordt
        /// geplaatst.
        /// </summary>
        public DhStramienPunt Tot
        {
            get
            {
                return mTot;
            }
            set
            {
                mTot = value;
            }
        }
        /// <summary>
        /// De offset voor het datumstramienpunt van waaruit moet worden gerekend.
        /// </summary>
        public DhGePunt VanOffset
        {
            get
            {
                return mVanOffset;
            }
            set
            {
                mVanOffset = value;
            }
        }

        /// <summary>
        /// De offset voor het datumstramienpunt tot waarop moet worden gerekend.
        /// </summary>
        public DhGePunt TotOffset
        {
            get
            {
                return mTotOffset;
            }
            set
            {
                mTotOffset = value;
            }
        }

        /// <summary>
        /// Geeft aan in welke richting het bouwvlak moet worden geplaatst:
        /// vooruit, naar links of naar rechts
        /// </summary>
        public OrientatieEnumType Orientatie
        {
            get
            {
                return mOrientatie;
            }
            set
            {
                mOrientatie = value;
            }
        }

        /// <summary>
        /// Property om de naam van het model te kunnen zetten.
		/// <remarks>Vanwege achterwaartse compatibiliteit heeft DhStramienPlaatsingInwendig
		/// een Naam property.</remarks>
        /// </summary>
        public string Naam
        {
            get
            {
                return mNaam;
            }
            set
            {
                mNaam = value;
            }
        }

        /// <summary>
        /// De categorie van de objecten die met deze plaatsingsinstructie wordt geplaatst.
        /// </summary>
        public string VullingCategorie
        {
            get
            {
                return mCategorie;
            }
            set
            {
                mCategorie = value;
            }
        }

        /// <summary>
        /// De Wuid van de vulling in het model om te bewerken.
        /// </summary>
        public string Wuid
        {
            get
            {
                return mWuid;
            }
            set
            {
                mWuid = value;
            }
        }

        /// <summary>
        /// De ObjectId van de vulling in het model om te bewerken.
        /// </summary>
        public string ObjectId
        {
            get
            {
                return mObjectId;
            }
            set
            {
                mObjectId = value;
            }
        }

        /// <summary>
        /// Een draai om de verticale as waarmee vanuit de hoofdrichting bij van en
        /// tot verticale draaingen gemaakt kunnen worden.
        /// </summary>
        public double HoekZ
        {
            get
            {
                return mHoekZ;
            }
            set
            {
                mHoekZ = value;
            }
        }
        #endregion

        #region XML.

        /// <summary>
        /// Schrijft het object naar de Xml-node ParentNode
        /// </summary>
        /// <param name="ParentNode">De ouder-node van het aan dit object bij horend xml-element</param>
        public override void XmlWrite(XmlNode ParentNode)
        {
            XmlElement E = DhXml.XmlCreateElement(ParentNode, mKlasseNaam); ;

            DhXml.XmlWriteVersion(E, 2);
            base.XmlWrite(E);

            // The grid point coordinates are written as attributes and read back as integers in
            // XmlRead.
            DhXml.XmlWriteAttribute(E, "VanX", mVan.x);
            DhXml.XmlWriteAttribute(E, "VanY", mVan.y);
            DhXml.XmlWriteAttribute(E, "VanZ", mVan.z);

            DhXml.XmlWriteAttribute(E, "TotX", mTot.x);
            DhXml.XmlWriteAttribute(E, "TotY", mTot.y);
            DhXml.XmlWriteAttribute(E, "TotZ", mTot.z);

            DhXml.XmlWriteAttribute(E, "Orientatie", (int)mOrientatie);

            XmlElement XmlVanOffset = DhXml.XmlCreateElement(E, "VanOffset");
            mVanOffset.XmlWrite(XmlVanOffset);
            XmlElement XmlTotOffset = DhXml.XmlCreateElement(E, "TotOffset");
            mTotOffset.XmlWrite(XmlTotOffset);
           
        }

        /// <summary>
        /// Vult het object met de informatie uit de Xml-node Node
        /// </summary>
        /// <param name="Node">De node waarin wordt gezocht naar het xml-element behorende bij dit object</param>
        public override void XmlRead(XmlNode Node)
        {
            XmlElement E = DhXml.XmlGetElement(Node);
            int Versie;

            Versie = DhXml.XmlReadVersion(E, 2, mKlasseNaam);
            base.XmlRead(E.FirstChild);

            if (Versie >= 1)
            {
                mVan = new DhStramienPunt();
                mVan.x = DhXml.XmlReadInt(E, "VanX", mKlasseNaam);
                mVan.y = DhXml.XmlReadInt(E, "VanY", mKlasseNaam);
                mVan.z = DhXml.XmlReadInt(E, "VanZ", mKlasseNaam);

                mTot = new DhStramienPunt();
                mTot.x = DhXml.XmlReadInt(E, "TotX", mKlasseNaam);
                mTot.y = DhXml.XmlReadInt(E, "TotY", mKlasseNaam);
                mTot.z = DhXml.XmlReadInt(E, "TotZ", mKlasseNaam);

                // The offset elements are looked up at child positions 1 and 2, after the base
                // element at position 0, so the order of writing must stay the same.
                XmlElement XmlVanOffset = DhXml.XmlGetElement(E, 1, "VanOffset", mKlasseNaam);
                mVanOffset = new DhGePunt();
                mVanOffset.XmlRead(XmlVanOffset.FirstChild);
                XmlElement XmlTotOffset = DhXml.XmlGetElement(E, 2, "TotOffset", mKlasseNaam);
                mTotOffset = new DhGePunt();
                mTotOffset.XmlRead(XmlTotOffset.FirstChild);
            }
            // Version 1 files hold no orientation and are read as Voor.
            if (Versie >= 2)
            {
                mOrientatie = (OrientatieEnumType)DhXml.XmlReadInt(E, "Orientatie", mKlasseNaam);
            }
            else
            {
                mOrientatie = OrientatieEnumType.Voor;
            }
            
        }
        #endregion

        #region Methoden.

        /// <summary>
        /// Plaatst datumstramien op een generatiemodel. De datumstramiens worden tot een boom
        /// samengesteld. 
        /// </summary>
        /// <param name="BovenliggendStramien"></param>
        /// <param name="OnderliggendStramien"></param>
        /// <param name="Model"></param>
        public override void PlaatsModel(DhStramienObject BovenliggendStramien, 
            DhStramienObject OnderliggendStramien, DhStramienParameters PlaatsParameters, DhGe3DModel Model)
        {
            // Het datumstramien is plaatsbaar in een ander datumstramien. Dan moet het
            // bovenliggende stramien opgehaald worden. Vervolgens volgt een van-tot plaatsing 
            // van het onderliggende stramien.
 
            DhGeTransformatie Trafo = new DhGeTransformatie();
            // The model is first turned to face the orientation and then moved, so the rotation
            // happens around the local origin.
            double Hoek = OrientatieNaarHoek(mOrientatie);
            Trafo.RoteerZ(Hoek);

            DhGePunt VanPunt =
                 BovenliggendStramien.GeefStramienPuntLokatie(mVan) + mVanOffset;
            DhGePunt TotPunt =
                BovenliggendStramien.GeefStramienPuntLokatie(mTot) + mTotOffset;

            // The move point is the corner of the box between both points that matches the
            // orientation, e.g. Voor with start (0,0) and end (4,3) gives (0,0) and Achter gives
            // (4,3).
            DhGePunt VerplaatsPunt = new DhGePunt();
            switch (mOrientatie)
            {
                case DhStramienPlaatsing.OrientatieEnumType.Voor:
                    VerplaatsPunt.x = Math.Min(VanPunt.x, TotPunt.x);
                    VerplaatsPunt.y = Math.Min(VanPunt.y, TotPunt.y);
                    break;
                case DhStramienPlaatsing.OrientatieEnumType.Achter:
                    VerplaatsPunt.x = Math.Max(VanPunt.x, TotPunt.x);
                    VerplaatsPunt.y = Math.Max(VanPunt.y, TotPunt.y);
                    break;
                case DhStramienPlaatsing.OrientatieEnumType.Links:
                    VerplaatsPunt.x = Math.Min(VanPunt.x, TotPunt.x);
                    VerplaatsPunt.y = Math.Max(VanPunt.y, TotPunt.y);
                    break;
                case DhStramienPlaatsing.OrientatieEnumType.Rechts:
                    VerplaatsPunt.x = Math.Max(VanPunt.x, TotPunt.x);
                    VerplaatsPunt.y = Math.Min(VanPunt.y, TotPunt.y);
                    break;
            }
            // Height always starts at the lower of the two points, whatever the orientation.
            VerplaatsPunt.z = Math.Min(VanPunt.z, TotPunt.z);
            Trafo.Verplaats(VerplaatsPunt);
            // The local placement is combined with the parent grid transform, so the model ends up
            // in global coordinates.
            Trafo *= BovenliggendStramien.Plaatsing.NaarGlobaal;
            Model.Transformeer(Trafo);
        }

        /// <summary>
        /// Vult de plaatsingsparameters in. De plaatsingsparameters worden
        /// opgegeven als DhStramienParameters.
        /// </summary>
        /// <param name="BovenliggendStramien">Het stramienobject van waaruit van tot wordt gerekend</param>
        /// <param name="Parameters">De opgegeven stramienparameters</param>
        public override void VulParametersIn(DhStramienObject BovenliggendStramien, DhStramienParameters Parameters)
        {
            DhGePunt VanPunt =
                 BovenliggendStramien.GeefStramienPuntLokatie(mVan) + mVanOffset;
            DhGePunt TotPunt =
                BovenliggendStramien.GeefStramienPuntLokatie(mTot) + mTotOffset;
            double LengteX = -1;
            double LengteY = -1;
            double LengteZ = -1;

            switch (mOrientatie)
            {
                case DhStramienPlaatsing.OrientatieEnumType.Voor:
                case OrientatieEnumType.Achter:
                    LengteX = Math.Abs(TotPunt.x - VanPunt.x);
                    LengteY = Math.Abs(TotPunt.y - VanPunt.y);
                    break;
                case DhStramienPlaatsing.OrientatieEnumType.Links:
                case OrientatieEnumType.Rechts:
                    // For Links and Rechts the model is turned a quarter turn, so the x distance
                    // becomes LengteY and the y distance LengteX; a span of 4 along x and 3 along
                    // y gives X 3 and Y 4.
                    LengteY = Math.Abs(TotPunt.x - VanPunt.x);
                    LengteX = Math.Abs(TotPunt.y - VanPunt.y);
                    break;
            }
            LengteZ = Math.Abs(TotPunt.z - VanPunt.z);

            DhStramienParameter Param = Parameters[DhStramienParameter.StandaardParameterLengteX];
            if (Param == null)
            {
                Param = new DhStramienParameter(DhStramienParameter.StandaardParameterLengteX, LengteX);
                Parameters.Add(Param);
            }
            else
            {
                Param.Waarde = LengteX;
                // The expression is cleared so the length computed from the placement is not
                // replaced by an old expression.
                Param.Expressie = "";
            }
            // The length is fixed by the placement, so it is marked as not changeable.
            Param.Wijzigbaar = false;

            Param = Parameters[DhStramienParameter.StandaardParameterLengteY];
            if (Param == null)
            {
                Param = new DhStramienParameter(DhStramienParameter.StandaardParameterLengteY, LengteY);
                Parameters.Add(Param);
            }
            else
            {
                Param.Waarde = LengteY;
                Param.Expressie = "";
            }
            Param.Wijzigbaar = false;

            Param = Parameters[DhStramienParameter.StandaardParameterLengteZ];
            if (Param == null)
            {
                Param = new DhStramienParameter(DhStramienParameter.StandaardParameterLengteZ, LengteZ);
                Parameters.Add(Param);
            }
            else
            {
                Param.Waarde = LengteZ;
                Param.Expressie = "";
            }
            Param.Wijzigbaar = false;
        }

        /// <summary>
        /// Maakt een stringrepresentatie aan van de plaatsinginstructie bruikbaar in een DhItemEigenschap
        /// van een DhDbObject.
        /// </summary>
        /// <returns>De string-representatie</returns>
        public override string ToString()
        {
            StringBuilder Tekst = new StringBuilder();
            // The leading "I" is the letter MaakUitString uses to choose this placement kind.
            Tekst.Append("I:");
            Tekst.Append(mVan.ToString());
            Tekst.Append(":");
            Tekst.Append(DhWaarde.WaardeToString(eItemWaardeType.DhPunt, mVanOffset));
            Tekst.Append(":");
            Tekst.Append(mTot.ToString());
            Tekst.Append(":");
            Tekst.Append(DhWaarde.WaardeToString(eItemWaardeType.DhPunt, mTotOffset));
            Tekst.Append(":");
            Tekst.Append(DhWaarde.WaardeToString(eItemWaardeType.DhInt, (int)mOrientatie));
            // The name follows as a field of its own, which the string constructor does not read
            // back.
            Tekst.Append(":" + mNaam);
            return Tekst.ToString();
        }
        #endregion

        #region Datamembers.

        private DhStramienPunt mVan;
        private DhGePunt mVanOffset;
        private DhStramienPunt mTot;
        private DhGePunt mTotOffset;
        private OrientatieEnumType mOrientatie;
        private string mNaam = "binnenwand";
        private string mCategorie = "BinnenWanden";
        private string mWuid = "";
        private string mObjectId = "";
        private double mHoekZ = 0.0;
        private const string mKlasseNaam = "DhStramien.DhStramienPlaatsingInwendig";

        #endregion
    }
}
