namespace TelroRix
{
    using LorsaLin;
    using TelroRix;
    using DhObject;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Xml;

    /// <summary>
    /// Vertegenwoordigt het profiel van een stolp
    /// </summary>
    [DebuggerDisplay("{Naam}")]
    public class DhKozijnProfielStolp : DhKozijnProfiel
    {
        #region Private Data Members

        /// <summary>
        /// Written as the XML element name for this profile, so renaming it changes the element
        /// that saved files contain.
        /// </summary>
        private const string mKlasseNaam = "TelroRix.DhKozijnProfielStolp";
        /// <summary>
        /// Written alongside the element by XmlWriteVersion; raise it only together with a matching
        /// change in the XML format.
        /// </summary>
        private const int mKlasseVersie = 1;
        private DhKozijnPasvorm mPasvormSponningB;

        #endregion Private Data Members

        #region Contructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DhKozijnProfielStolp" /> class.
        /// Maakt een nieuw object aan van het type DhKozijnProfielStolp.
        /// </summary>
        /// <param name="instantie">De instantie.</param>
        public DhKozijnProfielStolp(DhInstantie instantie)
            : base(instantie)
        {
            // SponningB is built here from the instance; the copy constructor copies it and the
            // XmlNode constructor reads the one that was written.
            mPasvormSponningB = DhKozijnPasvorm.Maak(instantie,
                new Guid("b6dee696-7a00-4ecf-aad1-353dcab9810b"), 
                new Guid("50072723-b093-442f-8252-3efb8bad40fb"),
                new Guid("1697ca24-491b-415b-b84e-704beee93993"),
                new Guid("f9b28039-d23a-46b3-90d5-91ef56f9d4b8"),
                new Guid("5e330ea9-d068-411c-9ccf-6ee64e871947"),
            DhKozijnPasvormSoortEnum.Sponning, DhKozijnPasvormEnum.SponningB, this);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DhKozijnProfielStolp" /> class.
        /// Maakt een nieuw object aan van het type DhKozijnProfielStolp.
        /// </summary>
        /// <param name="ParentNode">Het ouder element.</param>
        public DhKozijnProfielStolp(XmlNode ParentNode)
        {
            // No base constructor taking the node is chained, so every field not filled by XmlRead
            // keeps its default, as mPasvormSponningB does when none was written.
            XmlRead(ParentNode);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DhKozijnProfielStolp" /> class.
        /// Maakt een nieuw object aan van het type DhKozijnProfielStolp.
        /// </summary>
        protected DhKozijnProfielStolp()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DhKozijnProfielStolp" /> class.
        /// Maakt een nieuw object aan van het type DhKozijnProfielStolp.
        /// </summary>
        /// <param name="bron">bron object</param>
        /// <param name="tijdelijk">tijdelijk</param>
        protected DhKozijnProfielStolp(DhKozijnProfielStolp bron, bool tijdelijk = false)
            : base(bron, tijdelijk)
        {
            // The fitting is copied with this object as its new owner rather than shared, so
            // flipping the copy leaves the source unchanged.
            mPasvormSponningB = bron.mPasvormSponningB != null ? bron.mPasvormSponningB.Copy(this) : null;
        }

        #endregion Contructors

        #region Public Properties

        /// <summary>       
        /// Haalt op of er een pasvorm toegewezen is.
        /// </summary>
        /// <value>
        /// <c>true</c> if [heeft pasvorm]; otherwise, <c>false</c>.
        /// </value> 
        public bool HeeftPasvormSponningB
        {
            get
            {
                bool heeft = false;
                // A fitting counts as present only when it exists, is not of the Aanhechting type
                // and has a non-empty name; an empty or null name means not assigned.
                if (PasvormSponningB != null && (PasvormSponningB.Pasvorm != DhKozijnPasvormEnum.Aanhechting) && !string.IsNullOrEmpty(PasvormSponningB.Naam))
                {
                    heeft = true;
                }
                return heeft;
            }
        }

        /// <summary>
        /// Haalt de PasvormSponningB op.
        /// </summary>
        /// <value>De waarde van PasvormSponningB.</value>
        public DhKozijnPasvorm PasvormSponningB { get { return mPasvormSponningB; } }

        #endregion Public Properties

        #region Public Methods

        /// <summary>
        /// <para>Haalt een (deel ge-initialiseerde) kopie op van het huidige object.</para>
        /// Het gekloonde object moet voorzien worden van een nieuw <see cref="Guid"/>, tenzij het een tijdelijk object betreft!
        /// </summary>
        /// <returns>Een kopie</returns>
        public override DhKozijnBasisObject Copy()
        {
            return new DhKozijnProfielStolp(this);
        }

        /// <summary>
        /// <para>Haalt een (deel ge-initialiseerde) kopie op van het huidige object.</para>
        /// Het gekloonde object moet voorzien worden van een nieuw <see cref="Guid"/>, tenzij het een tijdelijk object betreft!
        /// </summary>
        /// <param name="tijdelijk">Het nieuw te kopieren object is <c>true</c> een tijdelijk object of <c>false</c> een niet tijdelijk object.</param> 
        /// <returns>Een kopie.</returns>
        public override DhKozijnBasisObject Copy(bool tijdelijk)
        {
            return new DhKozijnProfielStolp(this, tijdelijk);
        }

        /// <summary>
        /// Bepaalt of het opgegeven object gelijk is aan het huidige object.
        /// </summary>
        /// <param name="obj">Het object waarmee het huidige object vergelekn wordt.</param>
        /// <returns>
        /// <c>true</c> als het opgegeven object gelijk is aan het huidige object; anders, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            // A null SponningB on this object skips the fitting comparison, so equality is not
            // symmetric when only one side has a null fitting; the base comparison always runs
            // last.
            return (obj is DhKozijnProfielStolp &&
                (PasvormSponningB == null || PasvormSponningB.EqualsVolledig((obj as DhKozijnProfielStolp).PasvormSponningB)) &&
                base.Equals(obj));
        }

        /// <summary>
        /// Dient als hashfunctie.
        /// </summary>
        /// <returns>
        /// Een hashcode voor het huidige object.
        /// </returns>
        public override int GetHashCode()
        {
            // Only the base hash is used, which stays consistent with Equals because objects that
            // are equal here are also equal in the base.
            return base.GetHashCode();
        }

        /// <summary>
        /// Omkeren van het profiel.
        /// </summary>
        public override void Omkeren()
        {
            // A plain flip is not permanent here, so the fittings keep their reversible state.
            Omkeren(false);
        }

        /// <summary>
        /// Omkeren van het profiel met de mogelijkheid om deze blijvend om te keren.
        /// </summary>
        /// <param name="blijvend">Of het omkeren blijvend is.</param>
        public override void Omkeren(bool blijvend)
        {
            // Omkeer alle pasvormen
            if (PasvormSponningA != null)
            {
                // Both sponning fittings are flipped before SpiegelX is set so that the shapes and
                // the mirrored profile side agree.
                PasvormSponningA.Omkeren();
            }
            if (PasvormSponningB != null)
            {
                PasvormSponningB.Omkeren();
            }

            if (blijvend)
            {
                // Applied after flipping, so the fittings stay in their flipped orientation and
                // cannot be turned back.
                VerwijderOmkeerbaar();
            }

            // Om de profielkant om te keren hoeven we alleen een spiegelX uit te voeren
            SpiegelX = true;
        }

        /// <summary>
        /// Controleert of de gegevens van een profiel compleet zijn en of er op basis van deze
        /// gegevens een profiel gegenereerd kan worden om de opgegeven gegevens.
        /// </summary>
        /// <param name="ontbreken">lijst met ontbrekende onderdelen.</param>
        /// <returns>Onderdelen ontbreken?</returns>
        internal override bool OntbrekendePasvormen(out List<string> ontbreken)
        {
            int pasvormenCount = 0;
            // Always a new list, so callers get an empty list rather than null when nothing is
            // missing.
            ontbreken = new List<string>();

            #region Profielpasvormen
            if (!HeeftPasvormSponningA)
            {
                ontbreken.Add("Sponning A");
            }
            else
            {
                pasvormenCount++;
            }
            if (!HeeftPasvormSponningB)
            {
                ontbreken.Add("Sponning B");
            }
            else
            {
                pasvormenCount++;
            } 
            #endregion Profielpasvormen 

            // Both sponning A and sponning B are required; the result is true when either one is
            // missing.
            return pasvormenCount != 2;
        }

        /// <summary>
        /// Internal, om te voorkomen dat een profiel dichtgezet kan worden.
        /// </summary>
        internal override void VerwijderOmkeerbaar()
        {
            // Each fitting is checked for null because a profile read from XML may lack SponningB.
            if (PasvormSponningA != null)
            {
                PasvormSponningA.VerwijderOmkeerbaar();
            }
            if (PasvormSponningB != null)
            {
                PasvormSponningB.VerwijderOmkeerbaar();
            }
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
            // The version goes on the class element before any child, so readers can check it
            // first.
            DhXml.XmlWriteVersion(Node, mKlasseVersie);

            // The child element is written only when the fitting exists, so a missing fitting
            // leaves no element rather than an empty one.
            if (mPasvormSponningB != null)
            {
                XmlElement ChildNode = DhXml.XmlCreateElement(Node, "PasvormSponningB");
                mPasvormSponningB.XmlWrite(ChildNode);
            }

            // Base data goes inside this class's element, nested after the SponningB child.
            base.XmlWrite(Node);
        }
        #endregion Public Methods
    }
}
