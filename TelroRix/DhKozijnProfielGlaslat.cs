using System;
using System.Collections.Generic;
using System.Diagnostics;
using DhGeometrie;

namespace TelroRix
{
    /// <summary>
    /// Glazing bead profile; adds a contra B fitting shape, a depth range and a cached
    /// glazing-profile flag.
    /// </summary>
    [DebuggerDisplay("{Naam}")]
    public class DhKozijnProfielGlaslat : DhKozijnProfiel
    {
        // BASIS PROPERTIES
        private const string mKlasseNaam = "TelroRix.DhKozijnProfielGlaslat";
        private const int mKlasseVersie = 1;
        private DhKozijnPasvorm mPasvormContraB;
        private bool? mHeeftGlaszettingprofiel;

        #region Constructor/Destructor

        /// <summary>
        /// Same fitting shapes as the project constructor below; keep both in step when the guids
        /// or kinds change.
        /// </summary>
        public DhKozijnProfielGlaslat(DhObject.DhInstantie instantie)
            : base(instantie)
        {
            // aanmaken extra pasvormen die bij frame horen (naast die van profiel)
            //Contra B
            this.mPasvormContraB = DhKozijnPasvorm.Maak(instantie,
                new Guid("d5b34af9-d0d5-4f9b-890e-11bdb9e868ed"), new Guid("5bdc8910-64d8-4c0e-bb59-19c1e945a745"),
                new Guid("d016ead1-4c1b-44c8-aefc-21da59038b1a"), new Guid("de4093a7-2a58-4381-b62c-1060716c67cf"),
                new Guid("f911399f-5758-48ce-b94b-d82daca5aca1"),
                DhKozijnPasvormSoortEnum.Contra, DhKozijnPasvormEnum.ContraB,
                this);
            // voor alle glaslatten geldt dat pasvormSponningA ook glaszettingen gebruikt
            if (PasvormSponningA != null)
                PasvormSponningA.VoegGlaszettingToe(new Guid("2dd7cf1f-37f8-4c1d-9add-adb187bca5a5"));
        }

        /// <summary>
        /// The XML path reads the contra B shape that was written; without one PasvormContraB is
        /// null until something else sets it.
        /// </summary>
        public DhKozijnProfielGlaslat(System.Xml.XmlNode ParentNode)
            :base()
        {
            this.XmlRead(ParentNode);
        }
        
        internal DhKozijnProfielGlaslat(DhObject.DhInstantie instantie, DhGebouwModel.DhInstantiesModel project)
            : base(instantie, project)
        {
            // aanmaken extra pasvormen die bij frame horen (naast die van profiel)
            //Contra B
            this.mPasvormContraB = DhKozijnPasvorm.Maak(instantie,
                new Guid("d5b34af9-d0d5-4f9b-890e-11bdb9e868ed"), new Guid("5bdc8910-64d8-4c0e-bb59-19c1e945a745"),
                new Guid("d016ead1-4c1b-44c8-aefc-21da59038b1a"), new Guid("de4093a7-2a58-4381-b62c-1060716c67cf"),
                new Guid("f911399f-5758-48ce-b94b-d82daca5aca1"),
                DhKozijnPasvormSoortEnum.Contra, DhKozijnPasvormEnum.ContraB,
                this); 
            // voor alle glaslatten geldt dat pasvormSponningA ook glaszettingen gebruikt
            if (PasvormSponningA != null)
                PasvormSponningA.VoegGlaszettingToe(new Guid("2dd7cf1f-37f8-4c1d-9add-adb187bca5a5"));
        }

        /// <summary>
        /// kopieer-constructor
        /// </summary>
        private DhKozijnProfielGlaslat(DhKozijnProfielGlaslat bron, bool tijdelijk = false)
            : base(bron, tijdelijk)
        {
            // The copy owns its own contra B shape, so flipping the copy leaves the source
            // untouched.
            this.mPasvormContraB = bron.mPasvormContraB != null ? bron.mPasvormContraB.Copy(this) : null;
        }
        #endregion


        #region Glaslat properties
        public LorsaLin.DhBereik DiepteBereik
        {
            get
            {
                // Null when the instance has no such item or the item has no building range.
                DhObject.DhItem Item = Instantie.Items[new Guid("75bbde95-1bf2-4408-95f9-32b73c27471b")];
                if (Item != null && Item.HeeftBouwkundigBereik)
                    return Item.BouwkundigBereik;
                else
                    return null;
            }
        }

        public bool HeeftDiepteBereik
        {
            get
            {
                // Same lookup as DiepteBereik; true exactly when DiepteBereik would be non-null.
                DhObject.DhItem Item = Instantie.Items[new Guid("75bbde95-1bf2-4408-95f9-32b73c27471b")];
                if (Item != null && Item.HeeftBouwkundigBereik)
                    return true;

                return false;
            }
        }

        /// <summary>
        /// Geeft aan of de glaslat boven gekoppeld is aan een glaszettingsprofiel
        /// </summary>
        public bool HeeftGlaszettingsprofiel
        {
            get
            {
                // Read once and cached; later changes to the item are not seen by this profile.
                if (!mHeeftGlaszettingprofiel.HasValue)
                {
                    bool heeft = false;
                    // A missing item counts as false; a present item must hold a bool or the cast
                    // throws.
                    DhObject.DhItem Item = Instantie.GeefItem(new Guid("e7f0a6b1-875c-4b5f-abf4-1d721367faf5"));
                    if (Item != null)
                        heeft = (bool)Item.Waarde;
                    mHeeftGlaszettingprofiel = heeft;
                }
                return this.mHeeftGlaszettingprofiel.Value;
            }
        }

        /// <summary>
        /// Geeft aan of een latsoort een negatieve sponningswaarde is
        /// </summary>
        public bool HeeftNegatieveSponning
        {
            get
            {
                // A negative depth marks a negative sponning; ZetDiepte always stores the absolute
                // value, so only other writers can make this true.
                return this.Diepte < 0;
            }
        }

        /// <summary>
        /// Geeft aan of het geselecteerde profiel een pasvorm bevat
        /// bv een profiel met of zonder latvoeting of profielen met of zonder glasbeklemming
        /// </summary>
        public bool HeeftPasvormContraB
        {
            get
            {
                // True only when the shape exists, has a type other than Geen and has a non-empty
                // name.
                bool oResultaat = false;
                //buitenste constructie is wel aanwezig
                if (PasvormContraB != null)
                    if (PasvormContraB.Type != DhKozijnPasvormTypeEnum.Geen &&
                        !string.IsNullOrEmpty(PasvormContraB.Naam))
                        oResultaat = true;
                return oResultaat;
            }
        }

        /// <summary>
        /// pasvorm-object / object op de dwarsdoorsnede dat gemanipuleerd kan worden
        /// </summary>
        public DhKozijnPasvorm PasvormContraB
        {
            get { return mPasvormContraB; }
        }

        /// <summary>
        /// Geeft de Y-waarde van de contra waar (het glaspakket tegenaan gaat) een bereik terug.
        /// 
        /// Als de ygewenst geen bereik heeft, krijgje het geheel ygewenst terug als bereiklijst
        /// </summary>
        public LorsaLin.DhBereik PasvormY
        {
            get
            {
                // Uses the strictest range when there is one; otherwise wraps the single desired Y
                // in a new range, for example Ygewenst 12 gives a range whose one list holds just
                // 12.
                if (PasvormContraB.Y.StrengsteBereik != null)
                    return PasvormContraB.Y.StrengsteBereik;
                else
                {
                    LorsaLin.DhBereik oBereik = new LorsaLin.DhBereik();
                    LorsaLin.DhBereikLijst oBereikLijst = new LorsaLin.DhBereikLijst();
                    oBereikLijst.Waarden.Add(this.PasvormContraB.Ygewenst);
                    oBereik.Add(oBereikLijst);
                    return oBereik;
                }
            }
        }
        #endregion

        #region Copy
        public override DhKozijnBasisObject Copy()
        {
            return new DhKozijnProfielGlaslat(this, false);
        }

        public override DhKozijnBasisObject Copy(bool tijdelijk)
        {
            return new DhKozijnProfielGlaslat(this, tijdelijk);
        }
        #endregion

        #region Equals/GetHashCode
        public override bool Equals(object obj)
        {
            // A null contra B on this side skips the shape check, so the comparison falls back to
            // base fields.
            return (obj is DhKozijnProfielGlaslat)
                && (this.PasvormContraB == null || this.PasvormContraB.EqualsVolledig((obj as DhKozijnProfielGlaslat).PasvormContraB))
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
        /// Flips both fitting shapes and toggles SpiegelX, so calling this twice without blijvend
        /// restores the mirror state.
        /// </summary>
        public override void Omkeren(bool blijvend)
        {
            if (PasvormContraB != null)
                PasvormContraB.Omkeren();
            if (PasvormSponningA != null)
                PasvormSponningA.Omkeren();

            // With blijvend the flippable data is removed after the flip, so the flip cannot be
            // undone by flipping again.
            if (blijvend)
                VerwijderOmkeerbaar();

            SpiegelX = !SpiegelX;
        }

        internal override bool OntbrekendePasvormen(out List<string> ontbreken)
        {
            // Only contra B is checked; the result is true when it is missing, with its name in
            // the list.
            int aantal = 0;
            ontbreken = new List<string>();

            if (!HeeftPasvormContraB)
            {
                ontbreken.Add("Contra B");
            }
            else
            {
                aantal++;
            }
            return aantal != 1;
        }

        internal override void VerwijderOmkeerbaar()
        {
            if (PasvormContraB != null)
                PasvormContraB.VerwijderOmkeerbaar();
            if (PasvormSponningA != null)
                PasvormSponningA.VerwijderOmkeerbaar();
        }
        #endregion

        #region XmlRead/Write
        internal override void XmlWrite(System.Xml.XmlNode ParentNode)
        {
            System.Xml.XmlElement node = LorsaLin.DhXml.XmlCreateElement(ParentNode, DhKozijnProfielGlaslat.mKlasseNaam);
            LorsaLin.DhXml.XmlWriteVersion(node, DhKozijnProfielGlaslat.mKlasseVersie);
            // Contra B is written as the first child of the class element, before the base data.
            if (mPasvormContraB != null)
            {
                System.Xml.XmlElement oLatPasvormNode = LorsaLin.DhXml.XmlCreateElement(node, "PasvormContraB");
                mPasvormContraB.XmlWrite(oLatPasvormNode);
            }
            base.XmlWrite(node);
        }

        internal override void XmlRead(System.Xml.XmlNode ParentNode)
        {
            // Reads the contra B element, when present, and then the base data after it.
            System.Xml.XmlNode oBasisNode = ParentNode.FirstChild;
            if (oBasisNode != null && oBasisNode.Name == "PasvormContraB")
            {
                this.mPasvormContraB = new DhKozijnPasvorm(oBasisNode, this);
                oBasisNode = oBasisNode.NextSibling;
            }
            base.XmlRead(oBasisNode);
        }
        #endregion

        #region Methodes
        public void ZetDiepte(double waarde)
        {
            // Depth is always stored positive, then pushed to the instance and the geometry is
            // rebuilt; this order makes the rebuild use the new value.
            Diepte = Math.Abs(waarde);
            DhKozijnExtensions.WaardeDoorgeven(Instantie);
            this.GeometrieOpnieuw();
        } 
        #endregion

        /// <summary>
        /// Zoekt in een lijst van glaslatten naar een object dat gelijk is aan welke
        /// </summary>
        /// <param name="waarin">de lijst waarin gezocht moet worden</param>
        /// <param name="welke">de te zoeken glaslat</param>
        /// <returns>null of de gevonden glaslat</returns>
        public static DhKozijnProfielGlaslat Find(List<DhKozijnProfielGlaslat> waarin, DhKozijnProfielGlaslat welke)
        {

            // EqualsStructuur is nodig omdat er daardoor in de lijsten gezocht wordt op Pasvorm in plaats van Pasvorm.Guid
            DhKozijnProfielGlaslat oProfielGlaslat = null;
            // First pass matches on structure; the second pass runs only when that finds nothing.
            oProfielGlaslat = waarin.Find(c =>
            {
                return c.EqualsStructuur(welke);
            });
            if (oProfielGlaslat == null)
            {
                // Fallback: same unique contra B and a depth within the point tolerance. A list
                // item without contra B is skipped.
                oProfielGlaslat = waarin.Find(c =>
                {
                    return c.PasvormContraB != null && c.PasvormContraB.EqualsUniek(welke.PasvormContraB)
                    && DhKozijnExtensions.EqualsMetTolerantie(c.Diepte, welke.Diepte, DhGePunt.PuntTolerantie);
                });
            }

            return oProfielGlaslat;
        }

        /// <summary>
        /// Zoekt in een lijst van glaslatten naar een glaslat die gelijk is aan welke
        /// </summary>
        /// <param name="waarin">de lijst waarin gezocht moet worden, kan niet null zijn</param>
        /// <param name="welke">de glaslat die gezocht moet worden</param>
        /// <returns>null als de glaslat niet is gevonden of een glaslat uit de lijst als hij wel wordt gevonden</returns>
        public static DhKozijnProfielGlaslat Find(List<DhKozijnProfielGlaslat> waarin, DhObject.DhInstantie welke, DhGebouwModel.DhInstantiesModel project = null)
        {
            // Builds a temporary bead from the instance to compare; any failure while building or
            // searching falls to the name and structure search below.
            DhKozijnProfielGlaslat gevonden = null;
                try
                {
                    DhKozijnProfielGlaslat Cglas;
                    if (project != null)
                        Cglas = new DhKozijnProfielGlaslat(welke, project);
                    else
                        Cglas = new DhKozijnProfielGlaslat(welke);
                    //Het eenvoudigste is eigenlijk wel Cglas omzetten naar Profielglaslat en kijken of die gelijk is aan de huidige.
                    gevonden = Find(waarin, Cglas);
                }

                // het is misschien een nieuwe doos
                catch
                {
                    // Name match ignores case; a list item with a null name throws here, outside
                    // the try.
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
        /// Zoekt in de stijlreeks naar een glaslat die gelijk is aan welke
        /// </summary>
        /// <param name="welke">de glaslat die gezocht moet worden</param>
        /// <returns>null als de glaslat niet is gevonden of een glaslat uit de lijst als hij wel wordt gevonden</returns>
        public static DhKozijnProfielGlaslat Find(DhObject.DhInstantie welke, DhGebouwModel.DhGebouwModel project = null)
        {
            // Searches the glazing beads of the active series of the current session.
            return Find(DhKozijnSessieFactory.Huidig().ActieveSerie.Glaslatten, welke, (DhGebouwModel.DhInstantiesModel)project);
        }

        /// <summary>
        /// Zoekt in de stijlreeks naar een glaslat die gelijk is aan welke
        /// </summary>
        /// <param name="welke">de glaslat die gezocht moet worden</param>
        /// <returns>null als de glaslat niet is gevonden of een glaslat uit de lijst als hij wel wordt gevonden</returns>
        public static DhKozijnProfielGlaslat Find(DhKozijnProfielGlaslat welke)
        {
            return Find(DhKozijnSessieFactory.Huidig().ActieveSerie.Glaslatten, welke);
        }
    }
}
