using System;
using System.Diagnostics;

namespace TelroRix
{
    /// <summary>
    /// Abstract base for frame profiles; adds a hole fitting shape next to the fitting shapes of
    /// the base profile.
    /// </summary>
    [DebuggerDisplay("{Naam}")]
    public abstract class DhKozijnProfielFrame : DhKozijnProfiel
    {
        // BASIS PROPERTIES
        private const string mKlasseNaam = "TelroRix.DhKozijnProfielFrame";
        private const int mKlasseVersie = 1;
        private DhKozijnPasvorm mPasvormGat;

        #region Constructor/Destructor

        protected DhKozijnProfielFrame()
        {
        }

        /// <summary>
        /// Each frame gets its own hole fitting shape, and sponning A also gets a glazing entry
        /// when the base profile created it.
        /// </summary>
        public DhKozijnProfielFrame(DhObject.DhInstantie instantie)
            : base(instantie)
        {
            // aanmaken extra pasvormen die bij frame horen (naast die van profiel)
            this.mPasvormGat = DhKozijnPasvorm.Maak(instantie,
                new Guid("4812f8fb-ac26-4270-9e41-4f13395838a8"), new Guid("3df37c05-c824-4c10-945d-38563f598259"),
                new Guid("4043a03b-be6f-4446-907e-8e41a075af01"), new Guid("a941c14a-0701-4ac2-89c3-07403dbd2d1b"),
                DhKozijnPasvormSoortEnum.Gat, DhKozijnPasvormEnum.Gat,
                this);
            // voor alle frames geldt dat pasvormSponningA ook een glaszetting gebruikt
            if (PasvormSponningA != null)
                PasvormSponningA.VoegGlaszettingToe(new Guid("2dd7cf1f-37f8-4c1d-9add-adb187bca5a5"));
        }

        /// <summary>
        /// The XML path does not create the hole fitting shape here, so PasvormGat stays null
        /// unless XmlRead or the base sets it.
        /// </summary>
        public DhKozijnProfielFrame(System.Xml.XmlNode parentNode)
        {
            this.XmlRead(parentNode);
        }

        /// <summary>
        /// kopieer-constructor
        /// </summary>
        protected DhKozijnProfielFrame(DhKozijnProfielFrame bron, bool tijdelijk)
            : base(bron, tijdelijk)
        {
            // The copy takes its own hole fitting shape owned by the new profile, so flipping the
            // copy never changes the source; a null source shape stays null.
            this.mPasvormGat = bron.mPasvormGat != null ? bron.mPasvormGat.Copy(this) : null;
        }
        #endregion


        #region Frame Properties

        /// <summary>
        /// Geeft aan of het geselecteerde profiel een gat pasvorm bevat (buizen bv. of latsoorten lat)
        /// </summary>
        public bool HeeftPasvormGat
        {
            get
            {
                // True only when the shape exists, has a type other than Geen and has a non-empty
                // name.
                bool oResultaat = false;
                if (this.PasvormGat != null)
                    if (this.PasvormGat.Type != DhKozijnPasvormTypeEnum.Geen &&
                        !string.IsNullOrEmpty(this.PasvormGat.Naam))
                        oResultaat = true;
                return oResultaat;
            }
        }

        /// <summary>
        /// pasvorm-object / object op de dwarsdoorsnede dat gemanipuleerd kan worden
        /// </summary>
        public DhKozijnPasvorm PasvormGat
        {
            get { return mPasvormGat; }
            protected set { mPasvormGat = value; }
        }
        #endregion

        #region Equals/GetHashCode
        public override bool Equals(object obj)
        {
            // A null PasvormGat on this side skips the shape check, so such a frame compares on
            // base fields only, even against a frame that does have a hole shape.
            return (obj is DhKozijnProfielFrame)
                && (this.PasvormGat == null || this.PasvormGat.EqualsVolledig((obj as DhKozijnProfielFrame).PasvormGat))
                && base.Equals(obj);
        }
        /// <summary>
        /// Kept equal to the base hash: equal frames must also be equal in the base, so the base
        /// hash stays consistent.
        /// </summary>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        #endregion

        #region XmlRead/Write
        internal override void XmlRead(System.Xml.XmlNode ParentNode)
        {
            // Reads the first child, which is the base profile element written inside this class
            // element; the hole shape itself is not read back.
            base.XmlRead(ParentNode.FirstChild);
        }

        internal override void XmlWrite(System.Xml.XmlNode ParentNode)
        {
            // The class element wraps the base data, so XmlRead must step one level down to find
            // it.
            System.Xml.XmlElement node = LorsaLin.DhXml.XmlCreateElement(ParentNode, DhKozijnProfielFrame.mKlasseNaam);
            LorsaLin.DhXml.XmlWriteVersion(node, DhKozijnProfielFrame.mKlasseVersie);
            base.XmlWrite(node);
        }
        #endregion

    }
}
