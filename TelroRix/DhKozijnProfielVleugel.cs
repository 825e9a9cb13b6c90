namespace TelroRix
{
    using CYMELIA;
    using LorsaLin;
    using DhObject;
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.Linq;
    using System.Xml;

    /// <summary>
    /// Vertegenwoordigt het profielVleugel
    /// </summary> 
    [DebuggerDisplay("{Naam}")]
    public class DhKozijnProfielVleugel : DhKozijnProfiel
    {
        #region Private Data Members

        /// <summary>
        /// Written as the XML element name; XmlRead reads the Soort attribute under this same name.
        /// </summary>
        private const string mKlasseNaam = "TelroRix.DhKozijnProfielVleugel";
        private const int mKlasseVersie = 1;
        private DhKozijnPasvorm mPasvormContraB;
        private DhKozijnPasvorm mPasvormSponningB;
        private DhKozijnVullingDraaiSoortEnum mSoort;
        #endregion Private Data Members

        #region Contructors

        /// <summary>
        /// Initializes a new instance of the <see cref="DhKozijnProfielVleugel" /> class.
        /// Maakt een nieuw object aan van het type DhKozijnProfielVleugel.
        /// </summary>
        /// <param name="ParentNode">Het ouder element.</param>
        public DhKozijnProfielVleugel(XmlNode ParentNode)
        {
            // The constructor taking an instance is private, so outside this class new sash
            // profiles are created only through Maak or from XML.
            XmlRead(ParentNode);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DhKozijnProfielVleugel" /> class.
        /// Maakt een nieuw object aan van het type DhKozijnProfielVleugel.
        /// </summary>
        /// <param name="instantie">De instantie.</param>
        private DhKozijnProfielVleugel(DhInstantie instantie)
            : base(instantie)
        {
            // ContraB is created before SponningB, and both are created after the base constructor
            // has set up SponningA.
            mPasvormContraB = DhKozijnPasvorm.Maak(instantie,
                 new Guid("d5b34af9-d0d5-4f9b-890e-11bdb9e868ed"),
                 new Guid("5bdc8910-64d8-4c0e-bb59-19c1e945a745"),
                new Guid("d016ead1-4c1b-44c8-aefc-21da59038b1a"),
                new Guid("de4093a7-2a58-4381-b62c-1060716c67cf"),
                new Guid("f911399f-5758-48ce-b94b-d82daca5aca1"), 
                  DhKozijnPasvormSoortEnum.Contra, DhKozijnPasvormEnum.ContraB, this);

            // SponningA comes from the base and may be null, so the glazing is added only when it
            // exists.
            if (PasvormSponningA != null)
            {
                // Voor het profieltype vleugel wordt aan pasvorm A ook een inkorting gekoppeld.
                PasvormSponningA.VoegGlaszettingToe(new Guid("2dd7cf1f-37f8-4c1d-9add-adb187bca5a5"));
            }

            mPasvormSponningB = DhKozijnPasvorm.Maak(instantie,
                new Guid("b6dee696-7a00-4ecf-aad1-353dcab9810b"),
                new Guid("50072723-b093-442f-8252-3efb8bad40fb"),
                 new Guid("1697ca24-491b-415b-b84e-704beee93993"),
                new Guid("f9b28039-d23a-46b3-90d5-91ef56f9d4b8"),
                new Guid("5e330ea9-d068-411c-9ccf-6ee64e871947"),
            DhKozijnPasvormSoortEnum.Sponning, DhKozijnPasvormEnum.SponningB, this);
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DhKozijnProfielVleugel" /> class.
        /// Maakt een nieuw object aan van het type DhKozijnProfielVleugel.
        /// </summary>
        /// <param name="bron">bron object</param>
        /// <param name="tijdelijk">tijdelijk</param>
        private DhKozijnProfielVleugel(DhKozijnProfielVleugel bron, bool tijdelijk)
            : base(bron, tijdelijk)
        {
            // Both fittings are copied with this object as their owner, and mSoort is copied as
            // well, so variants keep their sash kind.
            mPasvormContraB = bron.mPasvormContraB.Copy(this);
            mPasvormSponningB = bron.mPasvormSponningB.Copy(this);
            mSoort = bron.mSoort;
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
                if (PasvormSponningB != null && (PasvormSponningB.Pasvorm != DhKozijnPasvormEnum.Aanhechting) && !string.IsNullOrEmpty(PasvormSponningB.Naam))
                {
                    heeft = true;
                }
                return heeft;
            }
        }

        /// <summary> 
        /// Haalt op of er een pasvorm toegewezen is.
        /// </summary>
        /// <value>
        /// <c>true</c> if [heeft pasvorm]; otherwise, <c>false</c>.
        /// </value>
        public bool HeeftPasvormContraB
        {
            get
            {
                bool heeft = false;
                // Same presence rule as SponningB: the fitting must exist, must not be Aanhechting
                // and must have a non-empty name.
                if (PasvormContraB != null && (PasvormContraB.Pasvorm != DhKozijnPasvormEnum.Aanhechting) && !string.IsNullOrEmpty(PasvormContraB.Naam))
                {
                    heeft = true;
                }
                return heeft;
            }
        }

        /// <summary>
        /// Haalt op of dit een DeurVleugel-profiel is.
        /// </summary>
        /// <value><c>true</c> als dit een DeurVleugel-profiel is, anders <c>false</c>.</value>
        public bool IsDeurVleugel
        {
            // Tests bit 1 of the sash kind, so a value with both bit 0 and bit 1 set counts as
            // both a door sash and a window sash.
            get { return (1 << 1) == ((int)mSoort & (1 << 1)); }
        }

        /// <summary>
        /// Geeft aan of dit profiel een RaamVleugel-profiel is.
        /// </summary>
        public bool IsRaamVleugel
        {
            // Tests bit 0 of the sash kind, independently of IsDeurVleugel.
            get { return (1 << 0) == ((int)mSoort & (1 << 0)); }
        }

        /// <summary>
        /// Haalt de PasvormContraB op.
        /// </summary>
        /// <value>De waarde van PasvormContraB.</value>
        public DhKozijnPasvorm PasvormContraB
        {
            get { return mPasvormContraB; }
        }

        /// <summary>
        /// Haalt de PasvormSponningB op.
        /// </summary>
        /// <value>De waarde van PasvormSponningB.</value>
        public DhKozijnPasvorm PasvormSponningB
        {
            get { return mPasvormSponningB; }
        }

        /// <summary>
        /// Haalt op of zet de StelruimteHangzijde.
        /// </summary>
        /// <value>De waarde van StelruimteHangzijde.</value>
        public double StelruimteHangzijde
        {
            get
            {
                double waarde = 0.0;
                // The value is taken from Waarde, falls back to DefaultWaarde, and is 0.0 when the
                // item is missing or both are null; the cast throws if the stored object is not a
                // boxed double.
                var item = Instantie.Items[new Guid("585ee3aa-6865-4715-a057-a324d8149d8e")];
                if (item != null)
                {
                    if (item.Waarde != null)
                    {
                        waarde = (double)item.Waarde;
                    }
                    else if (item.DefaultWaarde != null)
                    {
                        waarde = (double)item.DefaultWaarde;
                    }
                }
                return waarde;
            }
        }

        /// <summary>
        /// Haalt op of zet de StelruimteSluitzijde.
        /// </summary>
        /// <value>De waarde van StelruimteSluitzijde.</value>
        public double StelruimteSluitzijde
        {
            get
            {
                double waarde = 0.0;
                // Same fallback order as StelruimteHangzijde: Waarde, then DefaultWaarde, then
                // 0.0.
                var item = Instantie.Items[new Guid("9ab0243a-5b17-410e-b94b-46c873f6b941")];
                if (item != null)
                {
                    if (item.Waarde != null)
                    {
                        waarde = (double)item.Waarde;
                    }
                    else if (item.DefaultWaarde != null)
                    {
                        waarde = (double)item.DefaultWaarde;
                    }
                }
                return waarde;
            }
        }

        /// <summary>
        /// Haalt op of zet de StelruimteVrijezijde.
        /// </summary>
        /// <value>De waarde van StelruimteVrijezijde.</value>
        public double StelruimteVrijezijde
        {
            get
            {
                double waarde = 0.0;
                // Same fallback order: Waarde, then DefaultWaarde, then 0.0.
                var item = Instantie.Items[new Guid("45de4c25-ce32-4c1c-bc44-25f0e623b955")];
                if (item != null)
                {
                    if (item.Waarde != null)
                    {
                        waarde = (double)item.Waarde;
                    }
                    else if (item.DefaultWaarde != null)
                    {
                        waarde = (double)item.DefaultWaarde;
                    }
                }
                return waarde;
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
            // Not temporary, so the caller must give the copy a new Guid as the summary requires.
            return new DhKozijnProfielVleugel(this, false);
        }

        /// <summary>
        /// <para>Haalt een (deel ge-initialiseerde) kopie op van het huidige object.</para>
        /// Het gekloonde object moet voorzien worden van een nieuw <see cref="Guid"/>, tenzij het een tijdelijk object betreft!
        /// </summary> 
        /// <param name="tijdelijk">Het nieuw te kopieren object is <c>true</c> een tijdelijk object of <c>false</c> een niet tijdelijk object.</param> 
        /// <returns>Een kopie.</returns>
        public override DhKozijnBasisObject Copy(bool tijdelijk)
        {
            return new DhKozijnProfielVleugel(this, tijdelijk);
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
            if (obj is DhKozijnProfielVleugel)
            {
                // A null fitting on this object skips its comparison; the type check runs first,
                // so the casts cannot return null.
                if (PasvormSponningB == null || PasvormSponningB.EqualsVolledig((obj as DhKozijnProfielVleugel).PasvormSponningB))
                {
                    if (PasvormContraB == null || PasvormContraB.EqualsVolledig((obj as DhKozijnProfielVleugel).PasvormContraB))
                    {
                        return base.Equals(obj);
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Dient als hashfunctie.
        /// </summary>
        /// <returns>
        /// Een hashcode voor het huidige object.
        /// </returns>
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        /// <summary>
        /// Omkeren van het profiel met de mogelijkheid om deze blijvend om te keren.
        /// </summary>
        /// <param name="blijvend">Of het omkeren blijvend is.</param>
        public override void Omkeren(bool blijvend = false)
        {
            // Omkeer alle pasvormen
            if (PasvormContraB != null)
            {
                // All three fittings are flipped before SpiegelX is set, so the shapes match the
                // mirrored side.
                PasvormContraB.Omkeren();
            }
            if (PasvormSponningA != null)
            {
                PasvormSponningA.Omkeren();
            }
            if (PasvormSponningB != null)
            {
                PasvormSponningB.Omkeren();
            }

            if (blijvend)
            {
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
            ontbreken = new List<string>();

            #region Profielpasvormen

            // ContraB or SponningB can fill the same slot, so only one of the two is needed and
            // having both still counts once; with sponning A the required count is 2.
            if (!HeeftPasvormContraB)
            {
                if (!HeeftPasvormSponningB)
                {
                    ontbreken.Add("Contra B/Sponning B");
                }
                else
                {
                    pasvormenCount++;
                }
            }
            else
            {
                pasvormenCount++;
            }
            if (!HeeftPasvormSponningA)
            {
                ontbreken.Add("Sponning A");
            }
            else
            {
                pasvormenCount++;
            } 
            #endregion Profielpasvormen

            // True when the B side or sponning A is missing; the ontbreken list names the missing
            // fittings.
            return pasvormenCount != 2;
        }

        /// <summary>
        /// Internal, om te voorkomen dat een profiel dichtgezet kan worden.
        /// </summary>
        internal override void VerwijderOmkeerbaar()
        {
            if (PasvormContraB != null)
            {
                PasvormContraB.VerwijderOmkeerbaar();
            }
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
            // Soort is read from this element, but the base reads from its first child, so the
            // base element must stay the first child written.
            mSoort = (DhKozijnVullingDraaiSoortEnum)DhXml.XmlReadInt(ParentNode, "Soort", mKlasseNaam);
            // Throws if ParentNode has no children; the base data must be the first child of this
            // element.
            base.XmlRead(ParentNode.FirstChild);
        }

        /// <summary>
        /// Interne Xmlschrijfatie.
        /// </summary>
        /// <param name="ParentNode">Het ouder element.</param>
        internal override void XmlWrite(XmlNode ParentNode)
        {
            // Write XmlNameSpace
            XmlElement Node = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(Node, mKlasseVersie);

            // Write Properties and Fields
            DhXml.XmlWriteAttribute(Node, "Soort", mSoort.Index());
            base.XmlWrite(Node);
        }


        /// <summary>
        /// Maak de varianten van het vleugelprofiel, afhankelijk van het aantal 
        /// pasvormvarianten en het types van de pasvormen.
        /// </summary>
        /// <param name="instantie">Het profiel dat gevarieerd moet worden.</param>
        /// <param name="soort">De soort van de vleugel.</param>
        /// <returns>Een lijst met profielen</returns>
        public static List<DhKozijnProfielVleugel> Maak(DhInstantie instantie, DhKozijnVullingDraaiSoortEnum soort)
        {
            List<DhKozijnProfielVleugel> lijst = new List<DhKozijnProfielVleugel>();
            // This first profile is used only to decide which branch to take; in the variable
            // branch it is never added to the list.
            DhKozijnProfielVleugel profiel = new DhKozijnProfielVleugel(instantie);
            profiel.mSoort = soort;

            if (profiel.HeeftVariabelePasvormen)
            {
                #region Uitwerken variabele pasvormen

                Guid opbouwo3rId = new Guid("6befc592-b498-49e7-b7f1-34e1b5c07c7d");
                Guid opbouwo4rId = new Guid("676cf6e2-022c-4b6b-8f3f-2828ce2d3758");
                Guid opbouwo10rId = new Guid("f9fef330-d859-492f-8d33-2455ff9024e9");

                // Variants form a cross product: each O3R option is paired with each O4R option,
                // while only the first O10R option is used.
                List<DhKozijnFlexHelftBoDoInfo> lo3rIds = GeefOpbouwDoIds(instantie, opbouwo3rId);
                List<DhKozijnFlexHelftBoDoInfo> lo4rIds = GeefOpbouwDoIds(instantie, opbouwo4rId);
                List<DhKozijnFlexHelftBoDoInfo> lo10rIds = GeefOpbouwDoIds(instantie, opbouwo10rId);

                for (int j = 0; j < lo3rIds.Count; j++)
                {
                    // The source and both O3R items depend only on j, so the outer loop works them
                    // out once for every inner O4R pass.
                    Guid parentBronO3R = BepaalBronOpbouwDO(instantie, opbouwo3rId);
                    // This call passes an extra Guid.Empty that the O4R and O10R calls do not
                    // pass, so these calls take different overloads or argument positions.
                    DhInstantie instO3R = InstantieManager.MaakInstantie(Zoektocht.Model, lo3rIds[j].BoId, lo3rIds[j].DoIds, Guid.Empty, DhKozijnSessieFactory.Huidig().KozijnModel, null, null, parentBronO3R, opbouwo3rId);
                    var itemBereikO3R = instO3R.Items[new Guid("f51cf47f-942b-4c80-bb1d-e0a0b1528128")];

                    for (int i = 0; i < lo4rIds.Count; i++)
                    {
                        bool voegToe = true;
                        DhBereik bereik = null;
                        Guid parentBronO4R = BepaalBronOpbouwDO(instantie, opbouwo4rId);
                        DhInstantie instO4R = InstantieManager.MaakInstantie(Zoektocht.Model, lo4rIds[i].BoId, lo4rIds[i].DoIds, DhKozijnSessieFactory.Huidig().KozijnModel, null, null, parentBronO4R, opbouwo4rId);
                        var itemBereikO4R = instO4R.Items[new Guid("f51cf47f-942b-4c80-bb1d-e0a0b1528128")];

                        // Controleer of deze DO's elkaar uitsluiten
                        if (itemBereikO3R != null && itemBereikO4R != null)
                        {
                            // When both options have a structural range, the pair is kept only if
                            // the two ranges overlap; for example 500–1200 and 800–1500 give
                            // 800–1200.
                            if (itemBereikO3R.BouwkundigBereik != null && itemBereikO4R.BouwkundigBereik != null)
                            {// Als de beide items een bereik bevatten
                                bereik = ((DhBereik)itemBereikO3R.BouwkundigBereik).BepaalDoorsnede(itemBereikO4R.BouwkundigBereik as DhBereik);
                                if (!bereik.IsGeldig())
                                {   // indien niet geldig; loop niet door.
                                    voegToe = false;
                                }
                            }
                            else if (itemBereikO3R.BouwkundigBereik != null)
                            {// Als alleen het o3r item een bouwkundigbereik heeft.
                                // When only one side has a range it is copied, so later changes to
                                // the variant do not change the option's item.
                                bereik = itemBereikO3R.BouwkundigBereik.Copy() as DhBereik;
                            }
                            else if (itemBereikO4R.BouwkundigBereik != null)
                            {// Anders als het o4r item een bouwkundigbereik heeft.
                                bereik = itemBereikO4R.BouwkundigBereik.Copy() as DhBereik;
                            }
                        }
                        DhInstantie instO10R = null;
                        // Without any O10R option no variant can be made, so every pair is
                        // skipped.
                        if (lo10rIds.Count == 0)
                        {
                            voegToe = false;
                        }
                        else
                        {
                            Guid parentBronO10R = BepaalBronOpbouwDO(instantie, opbouwo10rId);
                            instO10R = InstantieManager.MaakInstantie(Zoektocht.Model, lo10rIds[0].BoId, lo10rIds[0].DoIds, DhKozijnSessieFactory.Huidig().KozijnModel, null, null, parentBronO10R, opbouwo10rId);
                        }

                        if (voegToe)
                        {
                            // minimale profielafmetingen weer overnemen
                            double? minBreedte;
                            double? minHoogte;
                            // The minimum sizes come from the O3R and O4R pair and limit the O10R
                            // minimum glass sizes below.
                            BepaalMinimaleProfielAfmetingen(instO3R, instO4R, out minBreedte, out minHoogte);

                            DhItemOpbouw optBo3R = instantie.Items[opbouwo3rId] as DhItemOpbouw;
                            DhItemOpbouw optBo4R = instantie.Items[opbouwo4rId] as DhItemOpbouw;
                            DhItemOpbouw optBo10R = instantie.Items[opbouwo10rId] as DhItemOpbouw;

                            // Relaties toewijzen
                            DhRelatie relatieO3R = new DhRelatie();
                            relatieO3R.Add(instO3R.ObjectId);
                            // Linking the options on the source instance comes before
                            // WaardeDoorgeven and before the variant is built, so the new profile
                            // picks up this pair's values.
                            optBo3R.Relatie = relatieO3R;

                            DhRelatie relatieO4R = new DhRelatie();
                            relatieO4R.Add(instO4R.ObjectId);
                            optBo4R.Relatie = relatieO4R;

                            // Knijp de bereiken van de minimale breedten en hoogten door het opbouwbereik van deze items
                            // O10R.GlasBreedteMin
                            double glasbreedteMin = double.MinValue;
                            DhItem o10RGlasbreedteMin = instO10R.Items[new Guid("932dcb4c-d92e-4646-bb11-ded909a3c4e2")];
                            if (o10RGlasbreedteMin != null && o10RGlasbreedteMin.BouwkundigBereik != null)
                            {
                                // Narrowed from below by the minimum width; the default is then
                                // moved into the new range.
                                o10RGlasbreedteMin.BouwkundigBereik = o10RGlasbreedteMin.BouwkundigBereik.Knijp(minBreedte, null);
                                // TryParse failure leaves glasbreedteMin at 0; a null
                                // DefaultWaarde throws here.
                                double.TryParse(o10RGlasbreedteMin.DefaultWaarde.ToString(), out glasbreedteMin);
                                glasbreedteMin = BepaalDefault(glasbreedteMin, o10RGlasbreedteMin.BouwkundigBereik, o10RGlasbreedteMin.CourantBereik);
                                o10RGlasbreedteMin.DefaultWaarde = glasbreedteMin;
                            }
                            // O10R.GlashoogteMin
                            double glashoogteMin = double.MinValue;
                            DhItem o10RGlashoogteMin = instO10R.Items[new Guid("2a8371f5-6450-4fa0-a208-feb20c55fec1")];
                            if (o10RGlashoogteMin != null && o10RGlashoogteMin.BouwkundigBereik != null)
                            {
                                // Same narrowing as the width, using the minimum height.
                                o10RGlashoogteMin.BouwkundigBereik = o10RGlashoogteMin.BouwkundigBereik.Knijp(minHoogte, null);
                                double.TryParse(o10RGlashoogteMin.DefaultWaarde.ToString(), out glashoogteMin);
                                glashoogteMin = BepaalDefault(glashoogteMin, o10RGlashoogteMin.BouwkundigBereik, o10RGlashoogteMin.CourantBereik);
                                o10RGlashoogteMin.DefaultWaarde = glashoogteMin;
                            }

                            DhRelatie relatieO10R = new DhRelatie();
                            relatieO10R.Add(instO10R.ObjectId);
                            // This link is set on each pass, so the source instance's O10R
                            // relation always matches the current pair.
                            optBo10R.Relatie = relatieO10R;
                        }

                        if (voegToe)
                        {
                            // waarden doorgeven
                            DhKozijnExtensions.WaardeDoorgeven(instantie);

                            #region Defineer het nieuwe profieltype

                            // initialiseer het nieuwe profiel
                            DhKozijnProfielVleugel p = new DhKozijnProfielVleugel(instantie);
                            p.mSoort = soort;

                            // Als er een bereik is berekend zet deze dan bij de pasvormaanzichten Links en rechts; overnemen deze instelling
                            DhItem itemBereik = p.Instantie.Items[new Guid("ed7e57dd-925a-425e-af3d-79d8d8dc9fb3")];
                            // The overlap found above goes onto the view-range item; without a
                            // range the item keeps its own bereik.
                            if (bereik != null)
                            {
                                itemBereik.BouwkundigBereik = bereik;
                            }

                            // SponningA Onder/Boven
                            BereikEnWaardeOvernemen(instO3R, p.Instantie, "d9e2a05a-1682-45f3-92b1-5f1acbccc5f5", "a9b884fb-13dc-404e-bb89-e02b426e1f13");
                            // SponningA Links/Rechts
                            BereikEnWaardeOvernemen(instO3R, p.Instantie, "22f351e5-72f1-443c-9688-098b1ae438b9", "a1732679-042c-4396-8d27-2a7e83421083");
                            // ContraB Onder/Boven
                            BereikEnWaardeOvernemen(instO4R, p.Instantie, "6eda571b-909c-4faf-b8e6-9f05978144da", "d016ead1-4c1b-44c8-aefc-21da59038b1a");
                            // ContraB Links/Rechts
                            BereikEnWaardeOvernemen(instO4R, p.Instantie, "050373cb-ed70-47e6-ade7-f4777be18e16", "de4093a7-2a58-4381-b62c-1060716c67cf");

                            // O10R.GlasbreedteMin
                            BereikEnWaardeOvernemen(instO10R, p.Instantie, "932dcb4c-d92e-4646-bb11-ded909a3c4e2", "cab72e60-2f18-4622-8e7e-85728c15a306");
                            // O10R.GlashoogteMin
                            BereikEnWaardeOvernemen(instO10R, p.Instantie, "2a8371f5-6450-4fa0-a208-feb20c55fec1", "75bbde95-1bf2-4408-95f9-32b73c27471b");

                            // waarden actualiseren
                            DhKozijnExtensions.WaardeDoorgeven(p.Instantie);

                            // De naam een beschrijving toepassen
                            p.BepaalNaamVariabeleAfmetingen();

                            #endregion Defineer het nieuwe profieltype
                            lijst.Add(p);
                        }
                    }
                }
                #endregion Uitwerken variabele pasvormen
            }
            else
            {
                // A reversible ContraB yields two fixed variants, one as it is and one flipped,
                // instead of the reversible profile itself.
                if (profiel.PasvormContraB.IsOmkeerbaar)
                {
                    // The copies are not temporary, so they need new Guids as the Copy summary
                    // requires.
                    DhKozijnProfielVleugel omgekeerdProfiel = profiel.Copy() as DhKozijnProfielVleugel;
                    omgekeerdProfiel.VerwijderOmkeerbaar();
                    lijst.Add(omgekeerdProfiel);

                    DhKozijnProfielVleugel p1 = profiel.Copy() as DhKozijnProfielVleugel;
                    // Flipped permanently, so this variant can no longer be turned back.
                    p1.Omkeren(true);
                    lijst.Add(p1);
                }
                else
                {
                    lijst.Add(profiel);
                }
            }

            // Empty when no pair of options gives a valid overlap or when there is no O10R option.
            return lijst;
        }
        #endregion Public Methods
    }
}
