namespace TelroRix
{
    using LorsaLin;
    using DhObject;
    using System.Diagnostics;
    using System.Linq;
    using System.Xml;
    using System;

    /// <summary>
    /// Vertegenwoordigt het profielTocht
    /// </summary> 
    [DebuggerDisplay("{Naam}")]
    public class DhKozijnProfielTocht : DhKozijnProfiel
    {
        #region Private Data Members

        /// <summary>
        /// Written as the XML element name for this profile; changing it changes the element name
        /// in saved files.
        /// </summary>
        private const string mKlasseNaam = "TelroRix.DhKozijnProfielTocht";
        private const int mKlasseVersie = 1;
        private DhKozijnPasvorm mPasvormSponningB;
        private DhKozijnTochtPunt mTochtPunt;

        #endregion Private Data Members

        #region Contructors
        /// <summary>
        /// Initializes a new instance of the <see cref="DhKozijnProfielTocht" /> class.
        /// Maakt een nieuw object aan van het type DhKozijnProfielTocht.
        /// </summary>
        /// <param name="instantie">De instantie.</param>
        public DhKozijnProfielTocht(DhInstantie instantie)
            : base(instantie)
        {
            // Built with the same identifiers as the SponningB of the sash and double-door
            // profiles, so the three profile kinds share this fitting definition.
            mPasvormSponningB = DhKozijnPasvorm.Maak(instantie,
                new Guid("b6dee696-7a00-4ecf-aad1-353dcab9810b"),
                new Guid("50072723-b093-442f-8252-3efb8bad40fb"),
                 new Guid("1697ca24-491b-415b-b84e-704beee93993"),
                new Guid("f9b28039-d23a-46b3-90d5-91ef56f9d4b8"),
                new Guid("5e330ea9-d068-411c-9ccf-6ee64e871947"),
            DhKozijnPasvormSoortEnum.Sponning, DhKozijnPasvormEnum.SponningB, this);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DhKozijnProfielTocht" /> class.
        /// Maakt een nieuw object aan van het type DhKozijnProfielTocht.
        /// </summary>
        /// <param name="ParentNode">Het ouder element.</param>
        public DhKozijnProfielTocht(XmlNode ParentNode)
        {
            // XmlRead restores the SponningB that was written; a profile read from XML has no
            // cached tochtpunt.
            XmlRead(ParentNode);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DhKozijnProfielTocht" /> class.
        /// Maakt een nieuw object aan van het type DhKozijnProfielTocht.
        /// </summary>
        /// <param name="bron">bron object</param>
        /// <param name="tijdelijk">tijdelijk</param>
        private DhKozijnProfielTocht(DhKozijnProfielTocht bron, bool tijdelijk = false)
            : base(bron, tijdelijk)
        {
            // mTochtPunt is not copied, so a copy works out its tochtpunt again on first access.
            mPasvormSponningB = bron.mPasvormSponningB != null ? bron.mPasvormSponningB.Copy(this) : null;
        }

        #endregion Contructors

        #region Public Properties

        /// <summary>
        /// Haalt de PasvormSponningB op.
        /// </summary>
        /// <value>De waarde van PasvormSponningB.</value>
        public DhKozijnPasvorm PasvormSponningB
        {
            get { return mPasvormSponningB; }
        }

        /// <summary>
        /// Haalt op wat het tochtpunt is.
        /// </summary>
        public DhKozijnTochtPunt Tochtpunt
        {
            get
            {
                if (mTochtPunt == null)
                {
                    // Cached on first access and never reset afterwards; when no placement points
                    // exist it stays null and the lookup is repeated on every access.
                    mTochtPunt = GeefTochtplaatsingPunten().FirstOrDefault();
                }
                return mTochtPunt;
            }
        }
        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// <para>Haalt een (deel ge-initialiseerde) kopie op van het huidige object.</para>
        /// Het gekloonde object moet voorzien worden van een nieuw <see cref="Guid"/>, tenzij het een tijdelijk object betreft!
        /// </summary>
        /// <returns>Een kopie</returns>
        public override DhKozijnBasisObject Copy()
        {
            return new DhKozijnProfielTocht(this);
        }

        /// <summary>
        /// <para>Haalt een (deel ge-initialiseerde) kopie op van het huidige object.</para>
        /// Het gekloonde object moet voorzien worden van een nieuw <see cref="Guid"/>, tenzij het een tijdelijk object betreft!
        /// </summary>
        /// <param name="tijdelijk">Het nieuw te kopieren object is <c>true</c> een tijdelijk object of <c>false</c> een niet tijdelijk object.</param> 
        /// <returns>Een kopie.</returns>
        public override DhKozijnBasisObject Copy(bool tijdelijk)
        {
            return new DhKozijnProfielTocht(this, tijdelijk);
        }

        /// <summary>
        /// Omkeren van het profiel.
        /// </summary>
        public override void Omkeren()
        {
            // The plain flip passes true, but this overload ignores the flag, so both forms behave
            // the same.
            Omkeren(true);
        }

        /// <summary>
        /// Omkeren van het profiel met de mogelijkheid om deze blijvend om te keren.
        /// </summary> 
        public override void Omkeren(bool blijvend)
        {
            // Omkeer de profielzijde door SpiegelX te vervangen door het omgekeerde
            SpiegelX = !SpiegelX;
        }

        /// <summary>
        /// InterneXmlInport
        /// </summary>
        /// <param name="ParentNode">Het ouder element.</param>
        internal override void XmlRead(XmlNode ParentNode)
        {
            // Reads the PasvormSponningB child, when XmlWrite wrote one, and then the base data
            // after it.
            XmlNode basisNode = ParentNode.FirstChild;
            if (basisNode != null && basisNode.Name == "PasvormSponningB")
            {
                mPasvormSponningB = new DhKozijnPasvorm(basisNode, this);
                basisNode = basisNode.NextSibling;
            }
            base.XmlRead(basisNode);
        }

        /// <summary>
        /// Interne XmlWrite.
        /// </summary>
        /// <param name="ParentNode">Het ouder element.</param>
        internal override void XmlWrite(XmlNode ParentNode)
        {
            // Write XmlNameSpace
            XmlElement Node = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(Node, mKlasseVersie);

            // Written only when present; a profile read from XML without this child has a null
            // fitting and so writes no child element.
            if (mPasvormSponningB != null)
            {
                XmlElement ChildNode = DhXml.XmlCreateElement(Node, "PasvormSponningB");
                mPasvormSponningB.XmlWrite(ChildNode);
            }
            base.XmlWrite(Node);
        }
        #endregion Public Methods
    }
}
