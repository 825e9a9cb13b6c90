/*
 * Models a glazing-bar profile that carries a second rebate fit, B, next to the rebate A kept by
 * the base profile. The instance constructor builds B and attaches a glazing to each rebate that
 * exists; the copy constructors carry B over, and the XML constructor gets B back only when the
 * stored data holds it. XmlWrite puts the optional PasvormSponningB element before the base data,
 * and XmlRead reads them in that order. The static Maak returns one profile, or, when the profile
 * has variable fits, one per pair of panel build-ups whose ranges overlap after mirroring.
 */
using System;
using System.Collections.Generic;
using CYMELIA;
using LorsaLin;
using DorviNo;
using DhDbData;
using DhDbData.MemoryDb;
using DhGeometrie;
using DhObject;
using DhOplosser;
using System.Xml;
using static DhDbData.DhDbZoekApi;

namespace TelroRix
{
    public class DhKozijnProfielGlasroede : DhKozijnProfiel
    {
        #region private data
        private const string mKlasseNaam = "TelroRix.DhKozijnProfielGlasroede";
        private const int mKlasseVersie = 1;

        /// <summary>
        /// Rebate B of this profile. It is null after the XML constructor when no PasvormSponningB
        /// element was stored, and in a copy of a profile without B, so every use tests for null
        /// first.
        /// </summary>
        private DhKozijnPasvorm mPasvormSponningB;

        #endregion

        #region constructor
        #region private

        private DhKozijnProfielGlasroede(DhInstantie instantie)
            : base(instantie)
        {
            // B is assigned before the glazing step below, because that step reaches it through
            // PasvormSponningB, which would still be null otherwise.
            mPasvormSponningB = DhKozijnPasvorm.Maak(instantie, new Guid("B6DEE696-7A00-4ecf-AAD1-353DCAB9810B"), new Guid("50072723-B093-442F-8252-3EFB8BAD40FB"), new Guid("1697CA24-491B-415B-B84E-704BEEE93993"), new Guid("F9B28039-D23A-46B3-90D5-91EF56F9D4B8"), new Guid("5E330EA9-D068-411C-9CCF-6EE64E871947"), DhKozijnPasvormSoortEnum.Sponning, DhKozijnPasvormEnum.SponningB, this);
            // Voeg glaszettingen toe aan sponningen
            if (PasvormSponningA != null) PasvormSponningA.VoegGlaszettingToe(new Guid("2DD7CF1F-37F8-4c1d-9ADD-ADB187BCA5A5"));
            if (PasvormSponningB != null) PasvormSponningB.VoegGlaszettingToe(new Guid("629FBE8C-5A3D-4481-BF34-1EF6D787BDF0"));

        }
        private DhKozijnProfielGlasroede(DhKozijnProfielGlasroede bron, bool tijdelijk = false)
            : base(bron, tijdelijk)
        {
            // B comes from the source B's Copy with the new profile as argument; a source without
            // B gives a copy without B.
            mPasvormSponningB = bron.PasvormSponningB != null ? bron.PasvormSponningB.Copy(this) : null;
        }


        #endregion



        /// <summary>
        /// The B creation and glazing steps of the instance constructor do not run here; the
        /// profile holds only what XmlRead restores.
        /// </summary>
        public DhKozijnProfielGlasroede(XmlNode parentNode) 
        {
            // Reads everything through XmlRead, which restores rebate B when it was written and
            // then the base part.
            XmlRead(parentNode);
        }
        #endregion

        #region properties

        /// <summary>
        /// True only when B exists, its Type is not Geen and its Naam is not empty; for example, a
        /// B of Type Geen counts as absent even with a name. OntbrekendePasvormen relies on this
        /// test.
        /// </summary>
        public bool HeeftPasvormSponningB
        {
            get
            {
                bool retval = false;
                if (PasvormSponningB != null &&
                    PasvormSponningB.Type != DhKozijnPasvormTypeEnum.Geen &&
                    !string.IsNullOrEmpty(PasvormSponningB.Naam))
                {
                    retval = true;
                }
                return retval;
            }
        }

        public DhKozijnPasvorm PasvormSponningB
        {
            get { return mPasvormSponningB; }
        }
        #endregion

        #region public Omkeren,Plaatsen,VulIn,SluitAlaan,Hardleeg

        public override DhKozijnBasisObject Copy()
        {
            return new DhKozijnProfielGlasroede(this);
        }

        public override DhKozijnBasisObject Copy(bool tijdelijk)
        {
            return new DhKozijnProfielGlasroede(this, tijdelijk);
        }
        #endregion

        #region overrides

        #region Equals,GetHashCode

        /// <summary>
        /// Needs the same type, then B, then the base part. B is compared with EqualsVolledig only
        /// when this profile has one; when this B is null, the other's B is not looked at.
        /// </summary>
        public override bool Equals(object obj)
        {
            return ((obj is DhKozijnProfielGlasroede) && 
                (PasvormSponningB == null || PasvormSponningB.EqualsVolledig((obj as DhKozijnProfielGlasroede).PasvormSponningB)) &&
                base.Equals(obj));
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
        /// Flips each rebate that exists and toggles SpiegelX, so two calls leave SpiegelX as it
        /// was. With blijvend, VerwijderOmkeerbaar runs on the rebates after they are flipped.
        /// </summary>
        public override void Omkeren(bool blijvend)
        {
            if (PasvormSponningA != null) PasvormSponningA.Omkeren();
            if (PasvormSponningB != null) PasvormSponningB.Omkeren();
            if (blijvend) VerwijderOmkeerbaar();
            SpiegelX = !SpiegelX;
        }

        /// <summary>
        /// Collects the rebates that fail their Heeft test and returns true when at least one is
        /// missing. For example, A present and B missing gives the list "Sponning B", actief 1 and
        /// true; with both present the list stays empty and the result is false.
        /// </summary>
        internal override bool OntbrekendePasvormen(out List<string> ontbreken)
        {
            int actief = 0;

            ontbreken = new List<string>();
            if (!HeeftPasvormSponningA) ontbreken.Add("Sponning A"); else actief++;
            if (!HeeftPasvormSponningB) ontbreken.Add("Sponning B"); else actief++;

            return !(actief == 2);
        }
        internal override void VerwijderOmkeerbaar()
        {
            if (PasvormSponningA != null) PasvormSponningA.VerwijderOmkeerbaar();
            if (PasvormSponningB != null) PasvormSponningB.VerwijderOmkeerbaar();
        }

        #endregion

        #region XmlWrite,XmlRead

        internal override void XmlWrite(XmlNode ParentNode)
        {
            // create klassenode
            XmlElement klasseNode = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);

            DhXml.XmlWriteVersion(klasseNode, mKlasseVersie);

            // write member B
            if (mPasvormSponningB != null)
            {
                XmlElement node = DhXml.XmlCreateElement(klasseNode, "PasvormSponningB");
                mPasvormSponningB.XmlWrite(node);
            }

            base.XmlWrite(klasseNode);

        }
        internal override void XmlRead(XmlNode ParentNode)
        {
            // Reads the "PasvormSponningB" element, when rebate B was written, and hands the
            // base data after it to the base.
            XmlNode basisNode = ParentNode.FirstChild;
            // The first child counts as B only by its name. When no such element is there, that
            // child goes to the base and B is not assigned, so it stays null after the XML
            // constructor.
            if (basisNode != null && basisNode.Name == "PasvormSponningB")
            {
                mPasvormSponningB = new DhKozijnPasvorm(basisNode, this);
                basisNode = basisNode.NextSibling;
            }
            base.XmlRead(basisNode);
        }
        #endregion
        #endregion

        #region static methoden Maak

        public static List<DhKozijnProfielGlasroede> Maak(DhInstantie instantie)
        {
            List<DhKozijnProfielGlasroede> retval = new List<DhKozijnProfielGlasroede>();

            DhKozijnProfielGlasroede vg = new DhKozijnProfielGlasroede(instantie);

            // Without variable fits, the single profile built above is the result. With them, that
            // profile is not returned; each overlapping pair below yields a new one instead.
            if (vg.HeeftVariabelePasvormen)
            {
                Guid bo_paneel_opbouw = new Guid("6befc592-b498-49e7-b7f1-34e1b5c07c7d");
                Guid bo_paneel_opbouw_draai = Guid.Empty;
                Guid do_bereik_bet = new Guid("f51cf47f-942b-4c80-bb1d-e0a0b1528128");
                List<DhKozijnFlexHelftBoDoInfo> bo_paneel_opbouw_info = DhKozijnBasisObject.GeefOpbouwDoIds(instantie, bo_paneel_opbouw);
                List<DhKozijnFlexHelftBoDoInfo> bo_paneel_opbouw_draai_info = DhKozijnBasisObject.GeefOpbouwDoIds(instantie, bo_paneel_opbouw_draai);

                for (int i = 0; i < bo_paneel_opbouw_info.Count; i++)
                {

                    DhInstantie instantie_paneel_B = InstantieManager.MaakInstantie(Zoektocht.Model, bo_paneel_opbouw_info[i].BoId, bo_paneel_opbouw_info[i].DoIds, DhKozijnSessieFactory.Huidig().KozijnModel);
                    DhItem instantie_paneel_B_bereik = ((DhDbObject)instantie_paneel_B).Items[do_bereik_bet];
                    for (int j = 0; j < bo_paneel_opbouw_draai_info.Count; j++)
                    {

                        // Panel A is the passed instance itself, so its two build-up relations are
                        // rewritten for each overlapping pair just before that pair's profile is
                        // made.
                        DhInstantie instantie_paneel_A = instantie;

                        DhInstantie instantie_paneel_A_draai = InstantieManager.MaakInstantie(Zoektocht.Model, bo_paneel_opbouw_draai_info[j].BoId, bo_paneel_opbouw_draai_info[j].DoIds, DhKozijnSessieFactory.Huidig().KozijnModel);
                        DhItem instantie_paneel_A_draai_bereik = ((DhDbObject)instantie_paneel_A_draai).Items[do_bereik_bet];
                        // The turned A range is mirrored before it is intersected with the B
                        // range. A pair is kept only when BepaalDoorsnede returns an overlap; with
                        // 2 B entries and 3 turned entries, six pairs are tested.
                        DhBereik spiegel = DhKozijnBasisObject.SpiegelBereik(instantie_paneel_A_draai_bereik.Waarde as DhBereik);
                        if (((DhBereik)instantie_paneel_B_bereik.Waarde).BepaalDoorsnede(spiegel) != null)
                        {

                            DhItemOpbouw item_paneel_bereik_opbouw_A = (((DhDbObject)instantie_paneel_A).Items[bo_paneel_opbouw] as DhItemOpbouw);
                            DhItemOpbouw item_paneel_bereik_opbouw_A_draai = (((DhDbObject)instantie_paneel_A).Items[bo_paneel_opbouw_draai] as DhItemOpbouw);
                            DhRelatie relatie_paneel_bereik_opbouw_A = new DhRelatie();
                            relatie_paneel_bereik_opbouw_A.Add(instantie_paneel_B.ObjectId);
                            item_paneel_bereik_opbouw_A.Relatie = relatie_paneel_bereik_opbouw_A;
                            DhRelatie relatie_paneel_bereik_opbouw_A_draai = new DhRelatie();
                            relatie_paneel_bereik_opbouw_A_draai.Add(instantie_paneel_A_draai.ObjectId);
                            item_paneel_bereik_opbouw_A_draai.Relatie = relatie_paneel_bereik_opbouw_A_draai;
                            // The profile is made after the relations are set, so it is built from
                            // this pair's links. The list ends with one profile per overlapping
                            // pair, or is empty when none overlap.
                            DhKozijnProfielGlasroede vga = new DhKozijnProfielGlasroede(instantie_paneel_A);
                            retval.Add(vga);
                        }
                    }
                }
            }
            else
            {
                retval.Add(vg);
            }
            return retval;
        }

        #endregion
    }
}
