using System;
using System.Collections.Generic;
using System.Diagnostics;
using DhGeometrie;

namespace TelroRix
{
    /// <summary>
    /// Glazing profile; adds a contra A fitting shape next to those of the base profile.
    /// </summary>
    [DebuggerDisplay("{Naam}")]
    public class DhKozijnProfielGlaszetting : DhKozijnProfiel
    {
        // BASIS PROPERTIES
        private const string mKlasseNaam = "TelroRix.DhKozijnProfielGlaszetting";
        private const int mKlasseVersie = 1;
        private DhKozijnPasvorm mPasvormContraA;

        #region Constructor/Destructor

        /// <summary>
        /// Same fitting shape as the project constructor below; keep both in step.
        /// </summary>
        public DhKozijnProfielGlaszetting(DhObject.DhInstantie instantie)
            : base(instantie)
        {
            // aanmaken extra pasvormen die bij frame horen (naast die van profiel)
            //Contra A
            this.mPasvormContraA = DhKozijnPasvorm.Maak(instantie,
                new Guid("1c85abc1-384f-49a6-b610-e425adaaf0f2"), new Guid("2763b76d-1e96-456e-b5c9-56429c54413c"),
                new Guid("7829e785-8e48-4d41-83c3-1cb3ad84ec6b"), new Guid("6b86c3ee-d107-4825-8372-a909128c0abc"),
                new Guid("75657338-2e09-414d-91e2-c864764b3c38"),
                DhKozijnPasvormSoortEnum.Contra, DhKozijnPasvormEnum.ContraA,
                this); 
        }
        internal DhKozijnProfielGlaszetting(DhObject.DhInstantie instantie, DhGebouwModel.DhInstantiesModel project)
            : base(instantie, project)
        {
            // aanmaken extra pasvormen die bij frame horen (naast die van profiel)
            //Contra A
            this.mPasvormContraA = DhKozijnPasvorm.Maak(instantie,
                new Guid("1c85abc1-384f-49a6-b610-e425adaaf0f2"), new Guid("2763b76d-1e96-456e-b5c9-56429c54413c"),
                new Guid("7829e785-8e48-4d41-83c3-1cb3ad84ec6b"), new Guid("6b86c3ee-d107-4825-8372-a909128c0abc"),
                new Guid("75657338-2e09-414d-91e2-c864764b3c38"),
                DhKozijnPasvormSoortEnum.Contra, DhKozijnPasvormEnum.ContraA,
                this); 
        }

        /// <summary>
        /// The XML path reads the contra A shape that was written; without one PasvormContraA
        /// stays null unless set elsewhere.
        /// </summary>
        public DhKozijnProfielGlaszetting(System.Xml.XmlNode parentNode)
        {
            this.XmlRead(parentNode);
        }

        /// <summary>
        /// kopieer-constructor
        /// </summary>
        private DhKozijnProfielGlaszetting(DhKozijnProfielGlaszetting bron, bool tijdelijk)
            : base(bron, tijdelijk)
        {
            // The copy owns its own contra A shape, so flipping the copy leaves the source
            // untouched.
            this.mPasvormContraA = bron.mPasvormContraA != null ? bron.mPasvormContraA.Copy(this) : null;
        }
        #endregion


        #region Glaszetting Properties
        public bool HeeftPasvormContraA
        {
            get
            {
                // True only when the shape exists, has a type other than Geen and has a non-empty
                // name.
                bool oResultaat = false;
                //buitenste constructie is wel aanwezig
                if (PasvormContraA != null)
                    if (PasvormContraA.Type != DhKozijnPasvormTypeEnum.Geen &&
                        !string.IsNullOrEmpty(PasvormContraA.Naam))
                        oResultaat = true;
                return oResultaat;
            }
        }

        /// <summary>
        /// pasvorm-object / object op de dwarsdoorsnede dat gemanipuleerd kan worden
        /// </summary>
        public DhKozijnPasvorm PasvormContraA
        {
            get { return mPasvormContraA; }
        }

        #endregion

        #region Copy
        public override DhKozijnBasisObject Copy()
        {
            return new DhKozijnProfielGlaszetting(this, false);
        }

        public override DhKozijnBasisObject Copy(bool tijdelijk)
        {
            return new DhKozijnProfielGlaszetting(this, tijdelijk);
        }
        #endregion

        #region Equals/GetHashCode
        public override bool Equals(object obj)
        {
            // A null contra A on this side skips the shape check, so the comparison falls back to
            // base fields.
            return (obj is DhKozijnProfielGlaszetting)
                && (this.PasvormContraA == null || this.PasvormContraA.EqualsVolledig((obj as DhKozijnProfielGlaszetting).PasvormContraA))
                && base.Equals(obj);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        #endregion

        #region Omkeren
        public override void Omkeren()
        {
            Omkeren(false);
        }
        /// <summary>
        /// Unlike the bead, there is no sponning A to flip here; only contra A and SpiegelX change.
        /// </summary>
        public override void Omkeren(bool blijvend)
        {
            if (PasvormContraA != null)
                PasvormContraA.Omkeren();

            if (blijvend)
                VerwijderOmkeerbaar();

            SpiegelX = !SpiegelX;
        }
        internal override void VerwijderOmkeerbaar()
        {
            if (PasvormContraA != null)
                PasvormContraA.VerwijderOmkeerbaar();
        }
        #endregion

        #region XmlRead/Write
        internal override void XmlWrite(System.Xml.XmlNode ParentNode)
        {
            System.Xml.XmlElement node = LorsaLin.DhXml.XmlCreateElement(ParentNode, DhKozijnProfielGlaszetting.mKlasseNaam);
            LorsaLin.DhXml.XmlWriteVersion(node, DhKozijnProfielGlaszetting.mKlasseVersie);
            // Contra A is written as the first child of the class element, before the base data.
            if (mPasvormContraA != null)
            {
                System.Xml.XmlElement oLatPasvormNode = LorsaLin.DhXml.XmlCreateElement(node, "PasvormContraA");
                mPasvormContraA.XmlWrite(oLatPasvormNode);
            }
            base.XmlWrite(node);
        }

        internal override void XmlRead(System.Xml.XmlNode ParentNode)
        {
            // Reads the contra A element, when present, and then the base data after it.
            System.Xml.XmlNode oBasisNode = ParentNode.FirstChild;
            if (oBasisNode != null && oBasisNode.Name == "PasvormContraA")
            {
                this.mPasvormContraA = new DhKozijnPasvorm(oBasisNode, this);
                oBasisNode = oBasisNode.NextSibling;
            }
            base.XmlRead(oBasisNode);
        }
        #endregion

        /// <summary>
        /// Zoekt in een lijst van glaszettingsprofielen naar een object dat gelijk is aan welke
        /// </summary>
        /// <param name="waarin">de lijst waarin gezocht moet worden</param>
        /// <param name="welke">het te zoeken glaszettingsprofiel</param>
        /// <returns>null of het gevonden glaszettingsprofiel</returns>
        public static DhKozijnProfielGlaszetting Find(List<DhKozijnProfielGlaszetting> waarin, DhKozijnProfielGlaszetting welke)
        {

            // EqualsStructuur is nodig omdat er daardoor in de lijsten gezocht wordt op Pasvorm in plaats van Pasvorm.Guid
            DhKozijnProfielGlaszetting oProfielGlaszetting = null;
            oProfielGlaszetting = waarin.Find(c =>
            {
                return c.EqualsStructuur(welke);
            });
            if (oProfielGlaszetting == null)
            {
                // Fallback: same glazing and desired Y within the point tolerance; depth is not
                // compared.
                oProfielGlaszetting = waarin.Find(c =>
                {
                    return c.PasvormContraA != null && welke.PasvormContraA != null
                    && c.PasvormContraA.Glaszetting == welke.PasvormContraA.Glaszetting
                    && DhKozijnExtensions.EqualsMetTolerantie(c.PasvormContraA.Ygewenst, welke.PasvormContraA.Ygewenst, DhGePunt.PuntTolerantie);
                });
            }

            return oProfielGlaszetting;
        }

        /// <summary>
        /// Zoekt in een lijst van glaszettingsprofielen naar een glaszettingsprofiel dat gelijk is aan welke
        /// </summary>
        /// <param name="waarin">de lijst waarin gezocht moet worden, kan niet null zijn</param>
        /// <param name="welke">het glaszettingsprofiel dat gezocht moet worden</param>
        /// <returns>null als het glaszettingsprofiel niet is gevonden of een glaszettingsprofiel uit de lijst als hij wel wordt gevonden</returns>
        public static DhKozijnProfielGlaszetting Find(List<DhKozijnProfielGlaszetting> waarin, DhObject.DhInstantie welke, DhGebouwModel.DhInstantiesModel project = null)
        {
            DhKozijnProfielGlaszetting gevonden = null;
            try
            {
                // Any failure while building or searching falls to the name and structure search
                // below.
                DhKozijnProfielGlaszetting cglaszetting = (project != null) ? new DhKozijnProfielGlaszetting(welke, project) : new DhKozijnProfielGlaszetting(welke);
                //Het eenvoudigste is eigenlijk wel Cglas omzetten naar Profielglaszetting en kijken of die gelijk is aan de huidige.
                //De dieptes hoeven niet gecheckt te worden, aangezien de Glaszetting en Y-waarde alle info volledig bepalen.
                gevonden = Find(waarin, cglaszetting);
            }

                // het is misschien een nieuwe doos
            catch
            {
                // Name match ignores case; a list item with a null name throws here, outside the
                // try.
                gevonden = waarin.Find(c =>
                {
                    return c.Naam.Equals(welke.Naam, StringComparison.InvariantCultureIgnoreCase);
                });

                if (gevonden == null)
                {
                    gevonden = waarin.Find(c =>
                    {
                        return c.EqualsStructuur(welke);
                    });

                }
            }
            return gevonden;
        }

        /// <summary>
        /// Zoekt in de stijlreeks naar een glaszettingsprofiel dat gelijk is aan welke
        /// </summary>
        /// <param name="welke">het glaszetting-object dat gezocht moet worden</param>
        /// <returns>null als het glaszettingsprofiel niet is gevonden of een glaszettingsprofiel uit de lijst als hij wel wordt gevonden</returns>
        public static DhKozijnProfielGlaszetting Find(DhObject.DhInstantie welke, DhGebouwModel.DhGebouwModel project = null)
        {
            // Searches the glazing profiles of the active series of the current session.
            return Find(DhKozijnSessieFactory.Huidig().ActieveSerie.Glaszettingsprofielen, welke, (DhGebouwModel.DhInstantiesModel)project);
        }

        /// <summary>
        /// Zoekt in de stijlreeks naar een glaszettingsprofiel dat gelijk is aan welke
        /// </summary>
        /// <param name="welke">het glaszettingsprofiel dat gezocht moet worden</param>
        /// <returns>null als het glaszettingsprofiel niet is gevonden of een glaszettingsprofiel uit de lijst als hij wel wordt gevonden</returns>
        public static DhKozijnProfielGlaszetting Find(DhKozijnProfielGlaszetting welke)
        {
            return Find(DhKozijnSessieFactory.Huidig().ActieveSerie.Glaszettingsprofielen, welke);
        }
    }
}
