using System;
using System.Xml;
using LorsaLin;
using DhGeometrie;
using DhObject;
using DhDocument;
using DhEval;

namespace DhStramien
{
    /// <summary>
    /// De overerfbare basis class DhStramienPlaatsing houdt functionaliteit die
    /// bijna alle subclasses gebruiken bij elkaar. 
    /// </summary>
    public class DhStramienPlaatsing
    {
        /// <summary>
        /// The numeric values of these members are written to XML and to strings, so their order
        /// must not change.
        /// </summary>
        public enum OrientatieEnumType
        {
            Voor,
            Links,
            Rechts,
            Achter,
            Ongedefinieerd
        } ;

        public DhStramienPlaatsing()
        {
        }

        #region XML.

        /// <summary>
        /// Schrijft het object naar de Xml-node ParentNode
        /// </summary>
        /// <param name="ParentNode">De ouder-node van het aan dit object bij horend xml-element</param>
        public virtual void XmlWrite(XmlNode ParentNode)
        {
            XmlElement E = DhXml.XmlCreateElement(ParentNode, mKlasseNaam); ;

            DhXml.XmlWriteVersion(E, 1);
        }

        /// <summary>
        /// Vult het object met de informatie uit de Xml-node Node
        /// </summary>
        /// <param name="Node">De node waarin wordt gezocht naar het xml-element behorende bij dit object</param>
        public virtual void XmlRead(XmlNode Node)
        {
            XmlElement E = DhXml.XmlGetElement(Node);
            int Versie;

            Versie = DhXml.XmlReadVersion(E, 1, mKlasseNaam);
        }
        #endregion

        /// <summary>
        /// Maakt een DhStramienPlaatsingOnafhankelijk aan op basis van deze
        /// plaatsingsinstructie.
        /// </summary>
        /// <returns>De gemaakte DhStramienPlaatsingOnafhankelijk</returns>
        public DhStramienPlaatsingOnafhankelijk NaarOnafhankelijk()
        {
            // When this object already is the requested kind, it is returned as it is and not
            // copied.
            if (this is DhStramienPlaatsingOnafhankelijk)
            {
                return (this as DhStramienPlaatsingOnafhankelijk);
            }
            if (this is DhStramienPlaatsingInwendig)
            {
                return new DhStramienPlaatsingOnafhankelijk(this as DhStramienPlaatsingInwendig);
            }
            if (this is DhStramienPlaatsingUitwendig)
            {
                return new DhStramienPlaatsingOnafhankelijk(this as DhStramienPlaatsingUitwendig);
            }
            // A kind that is not one of the three known ones gives null.
            return null;
        }

        /// <summary>
        /// Maakt een DhStramienPlaatsingUitwendig aan op basis van deze
        /// plaatsingsinstructie.
        /// </summary>
        /// <returns>De gemaakte DhStramienPlaatsingUitwendig</returns>
        public DhStramienPlaatsingUitwendig NaarUitwendig()
        {
            if (this is DhStramienPlaatsingOnafhankelijk)
            {
                return new DhStramienPlaatsingUitwendig(this as DhStramienPlaatsingOnafhankelijk);
            }
            if (this is DhStramienPlaatsingInwendig)
            {
                return new DhStramienPlaatsingUitwendig(this as DhStramienPlaatsingInwendig);
            }
            if (this is DhStramienPlaatsingUitwendig)
            {
                return (this as DhStramienPlaatsingUitwendig);
            }
            return null;
        }

        /// <summary>
        /// Maakt een DhStramienPlaatsingInwendig aan op basis van deze
        /// plaatsingsinstructie.
        /// </summary>
        /// <returns>De gemaakte DhStramienPlaatsingInwendig</returns>
        public DhStramienPlaatsingInwendig NaarInwendig()
        {
            if (this is DhStramienPlaatsingOnafhankelijk)
            {
                return new DhStramienPlaatsingInwendig(this as DhStramienPlaatsingOnafhankelijk);
            }
            if (this is DhStramienPlaatsingInwendig)
            {
                return (this as DhStramienPlaatsingInwendig);
            }
            if (this is DhStramienPlaatsingUitwendig)
            {
                return new DhStramienPlaatsingInwendig(this as DhStramienPlaatsingUitwendig);
            }
            return null;
        }
        #region Methoden.

        /// <summary>
        /// Plaatst datumstramien op een generatiemodel. De datumstramiens worden tot een boom
        /// samengesteld. 
        /// </summary>
        /// <param name="BovenliggendStramien"></param>
        /// <param name="OnderliggendStramien"></param>
        /// <param name="Model"></param>
        public virtual void PlaatsModel(DhStramienObject BovenliggendStramien, 
            DhStramienObject OnderliggendStramien, DhStramienParameters PlaatsParameters, DhGe3DModel Model)
        {
        }

        /// <summary>
        /// Vult de plaatsingsparameters in. De plaatsingsparameters worden
        /// opgegeven als DhStramienParameters.
        /// </summary>
        /// <param name="BovenliggendStramien">Het stramienobject van waaruit van tot wordt gerekend</param>
        /// <param name="Parameters">De opgegeven stramienparameters</param>
        public virtual void VulParametersIn(DhStramienObject BovenliggendStramien, DhStramienParameters Parameters)
        {
        }

        /// <summary>
        /// Maakt een plaatsingsinstructie aan op basis van een stringrepresentatie van
        /// de instructie.
        /// </summary>
        /// <param name="PlaatsingString">De string-representatie van de plaatsingsinstructie</param>
        /// <returns>De aangemaakte plaatsingsinstructie</returns>
        public static DhStramienPlaatsing MaakUitString(string PlaatsingString)
        {
            DhStramienPlaatsing Plaatsing = null;
            // The first character picks the kind; an unknown letter gives null and an empty string
            // throws.
            switch (PlaatsingString[0])
            {
                case 'O':
                    Plaatsing = new DhStramienPlaatsingOnafhankelijk(PlaatsingString);
                    break;
                case 'I':
                    Plaatsing = new DhStramienPlaatsingInwendig(PlaatsingString);
                    break;
                case 'U':
                    Plaatsing = new DhStramienPlaatsingUitwendig(PlaatsingString);
                    break;
            }
            return Plaatsing;
        }

        #region Protected hulpmethoden.
        /// <summary>
        /// Geeft de oriëntatie die bij een hoek past.
        /// </summary>
        /// <param name="Hoek">De hoek in het platte vlak van de gewenste oriëntatie.</param>
        /// <returns>De gewenste oriëntatie.</returns>
        protected static OrientatieEnumType HoekNaarOrientatie(double Hoek)
        {
            // The boundaries overlap, so exactly plus or minus a quarter turn counts as Voor
            // because that test comes first.
            if (-Math.PI / 4.0 <= Hoek && Hoek <= Math.PI / 4.0)
            {
                return OrientatieEnumType.Voor;
            }
            else if (Math.PI / 4.0 <= Hoek && Hoek <= 3.0 / 4.0 * Math.PI)
            {
                return OrientatieEnumType.Rechts;
            }
            else if (-3.0 / 4.0 * Math.PI <= Hoek && Hoek <= -Math.PI / 4.0)
            {
                return OrientatieEnumType.Links;
            }
            else
            {
                // Anything beyond three quarters of a turn either way, and also a NaN angle, ends
                // up here as Achter.
                return OrientatieEnumType.Achter;
            }
        }
        /// <summary>
        /// Geeft de hoek in het platte vlak die met de oriëntatie overeenkomt.
        /// </summary>
        /// <param name="Orientatie">De oriëntatie</param>
        /// <returns>De hoek in het platte vlak</returns>
        protected static double OrientatieNaarHoek(OrientatieEnumType Orientatie)
        {
            switch (Orientatie)
            {
                case OrientatieEnumType.Voor:
                    return 0.0;
                case OrientatieEnumType.Links:
                    return -Math.PI / 2.0;
                case OrientatieEnumType.Rechts:
                    return Math.PI / 2.0;
                case OrientatieEnumType.Achter:
                    return Math.PI;
            }
            // Reached only for a value outside the enum, which then is handled as Voor.
            return 0.0;
        }
        #endregion
        #endregion

        #region Datamembers.

        private const string mKlasseNaam = "DhStramien.DhStramienPlaatsing";

        #endregion
    }
}
