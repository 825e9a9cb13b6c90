/*
 * Holds the inputs and intermediate values for one calculation zone in private fields exposed
 * through plain get/set properties, with no logic beyond the constructor's defaults. The
 * constructor gives every collection an empty list and every array twelve zeroed slots. It sets
 * the system indices to -1 and the identifiers to Guid.Empty, so a fresh zone can be read without
 * null checks except for AOR. Lists and arrays are handed out by reference, so code that adds to
 * Constructies or writes into H_g changes the zone itself rather than a copy. RekenzoneMetId pairs
 * a zone with a Guid and is the element type of EPGResultaat.Rekenzones.
 */
using System;
using System.Collections.Generic;
using Regelgeving.NEN8088;

namespace Regelgeving.NEN7120Data
{
    /// <summary>
    /// An unfilled zone reports one dwelling unit, residential use, a closed ceiling, no concrete
    /// core activation, an empty serre and no AOR, because the constructor below chooses exactly
    /// those defaults.
    /// </summary>
    public class EPGRekenzone
    {
        /// <summary>
        /// Starts at 1.0 rather than 0, so a zone whose unit count is never set still counts as a
        /// single unit.
        /// </summary>
        private double mAantalWooneenheden;
        private bool mIsWoningbouw;

        // Vloeroppervlakte (hoofdstuk 7)
        private double mGebruiksoppervlakte;
        /// <summary>
        /// Kept separately from mGebruiksoppervlakte, and nothing in this class derives one from
        /// the other, so each must be set on its own.
        /// </summary>
        private double mGebruiksoppervlakteFuncties;
        private double mRuimtehoogte;

        // Leidinglengte voor tapwater (hoofdstuk 41)
        private double mLeidinglengteKeuken;
        private double mLeidinglengteBadkamer;

        // Debiet mechanische ventilatie (hoofdstuk 19 en 26)
        private double mVentilatiecapaciteit;

        // Interne warmteproductie (hoofdstuk 9)
        private double mInterneWarmteWoon;
        private double mInterneWarmteWoonWinter;

        // Correctiefactor zonwering (Tabel 29)
        private double mCorrectiefactorZonwering;

        // Gebruik warm water (Bijlage T)
        private double mGebruikWarmWater;

        // Constructies
        private List<EPGConstructie> mConstructies;

        // Daglichtopeningen
        private List<EPGDaglichtopening> mDaglichtopeningen;

        // Vloeren
        private List<EPGVloer> mVloeren;

        private EPGSerre mSerre;
        private EPGSerre mAOR;

        private GebruiksfunctieEnum mGebruiksfunctie;
        private Guid mWoonfunctieId;
        private String mWoningType;
        private String mWoningSubType;
        /// <summary>
        /// Together with the other two system indices, this starts at -1, a value no zero-based
        /// list position can take, so it marks that no system has been picked yet.
        /// </summary>
        private int mVerwarmingsysteemIndex;
        private int mTapwatersysteemIndex;
        private int mVentilatiesysteemIndex;
        private Guid mVentilatiesysteemId;
        private VentilatiesysteemEnum mVentilatiesysteem;
        private double mVentilatiesysteem_f_reg;
        private double mVentilatieRendementfactor;

        private double mH_D;
        /// <summary>
        /// The twelve-slot arrays mH_g, mH_U and mE_V are created once in the constructor and
        /// filled in place by callers.
        /// </summary>
        private double[] mH_g;
        private double[] mH_U;
        private double mH_A;

        private double mD_U_for;

        private double[] mE_V;

        private double mq_vInst;

        private String mNaam;
        private BouwtypeEnum mBouwtype;

        // Oppervlaktes
        private double mVerliesoppervlakte;

        // Massagerelateerde zaken
        private double mMassaVloer;
        private bool mBetonkernActivering;
        private bool mGeslotenPlafond;

        // Gemiddelde afstand tussen buitenpor en ruimtehoek
        private double mD;

        // Geometrische vormfactor
        private double mC;

        // Specifieke geveldebiet bij 10 Pa
        private double mq_v10_spec;

        // Geeft aan of de afwijkende q_v10_spec vanuit een blowerdoortest komt
        private bool mq_v10_spec_eigen;

        // Resultaten gebruiksfuncties
        private List<EPGResultaatGebruiksfunctie> mGebruiksfuncties;

        // Resultaten koudebruggen
        private List<EPGResultaatKoudebrug> mKoudebruggen;

        // Resultaten ruimten
        private List<EPGResultaatRuimte> mRuimtes;

        /// <summary>
        /// Every field is assigned explicitly, even where the value equals the C# default, so a new
        /// zone's full starting state can be read from this one method.
        /// </summary>
        public EPGRekenzone()
        {
            mAantalWooneenheden = 1.0;
            mIsWoningbouw = true;

            mGebruiksoppervlakte = 0.0;
            mGebruiksoppervlakteFuncties = 0.0;
            mRuimtehoogte = 0.0;

            mLeidinglengteKeuken = 0.0;
            mLeidinglengteBadkamer = 0.0;

            mVentilatiecapaciteit = 0.0;

            mInterneWarmteWoon = 0.0;
            mInterneWarmteWoonWinter = 0.0;

            // Starts at 1.0 rather than 0, unlike the other numeric inputs.
            mCorrectiefactorZonwering = 1.0;

            mGebruikWarmWater = 0.0;

            mConstructies = new List<EPGConstructie>();

            mDaglichtopeningen = new List<EPGDaglichtopening>();

            mVloeren = new List<EPGVloer>();

            // Serre and AOR share a type but not a default: Serre starts as an empty object, while
            // AOR starts null. Code reading AOR must handle null; Serre can only be null if a
            // caller assigns null through its setter.
            mSerre = new EPGSerre();
            mAOR = null;

            mGebruiksfunctie = GebruiksfunctieEnum.Onbekend;
            mWoonfunctieId = Guid.Empty;
            mWoningType = String.Empty;
            mWoningSubType = String.Empty;
            // -1 is the "nothing selected" value for all three system indices, so test for it
            // before using an index to look anything up.
            mVerwarmingsysteemIndex = -1;
            mTapwatersysteemIndex = -1;
            mVentilatiesysteemIndex = -1;
            // Guid.Empty does for the ventilation system id what -1 does for the indices.
            mVentilatiesysteemId = Guid.Empty;
            mVentilatiesysteem = VentilatiesysteemEnum.Onbekend;
            mVentilatiesysteem_f_reg = 0.0;
            mVentilatieRendementfactor = 0.0;

            mH_D = 0.0;
            // Each array gets twelve elements, all 0.0. The setters accept an array of any length,
            // so a loop that runs to 12 depends on callers keeping this size.
            mH_g = new double[12];
            mH_U = new double[12];
            mH_A = 0.0;

            mD_U_for = 0.0;

            mE_V = new double[12];

            mq_vInst = 0.0;

            mNaam = String.Empty;
            mBouwtype = BouwtypeEnum.Onbekend;

            mGebruiksoppervlakte = 0.0;
            mVerliesoppervlakte = 0.0;

            mMassaVloer = 0.0;
            mBetonkernActivering = false;
            // A new zone therefore has a closed ceiling and no concrete core activation until told
            // otherwise.
            mGeslotenPlafond = true;

            mD = 0.0;
            mC = 0.0;

            mq_v10_spec = 0.0;
            // Both start off, and the two are written independently. Setting q_v10_spec does not
            // raise the flag, so a caller with its own tested value has to set both.
            mq_v10_spec_eigen = false;

            mGebruiksfuncties = new List<EPGResultaatGebruiksfunctie>();
            mKoudebruggen = new List<EPGResultaatKoudebrug>();
            mRuimtes = new List<EPGResultaatRuimte>();
        }

        public double AantalWooneenheden
        {
            get { return mAantalWooneenheden; }
            set { mAantalWooneenheden = value; }
        }

        public bool IsWoningbouw
        {
            get { return mIsWoningbouw; }
            set { mIsWoningbouw = value; }
        }

        public double Gebruiksoppervlakte
        {
            get { return mGebruiksoppervlakte; }
            set { mGebruiksoppervlakte = value; }
        }

        public double GebruiksoppervlakteFuncties
        {
            get { return mGebruiksoppervlakteFuncties; }
            set { mGebruiksoppervlakteFuncties = value; }
        }

        public double Ruimtehoogte
        {
            get { return mRuimtehoogte; }
            set { mRuimtehoogte = value; }
        }

        public double LeidinglengteKeuken
        {
            get { return mLeidinglengteKeuken; }
            set { mLeidinglengteKeuken = value; }
        }

        public double LeidinglengteBadkamer
        {
            get { return mLeidinglengteBadkamer; }
            set { mLeidinglengteBadkamer = value; }
        }

        public double InterneWarmteWoning
        {
            get { return mInterneWarmteWoon; }
            set { mInterneWarmteWoon = value; }
        }

        public double InterneWarmteWoningWinter
        {
            get { return mInterneWarmteWoonWinter; }
            set { mInterneWarmteWoonWinter = value; }
        }

        public double Ventilatiecapaciteit
        {
            get { return mVentilatiecapaciteit; }
            set { mVentilatiecapaciteit = value; }
        }

        public double CorrectiefactorZonwering
        {
            get { return mCorrectiefactorZonwering; }
            set { mCorrectiefactorZonwering = value; }
        }

        public double GebruikWarmWater
        {
            get { return mGebruikWarmWater; }
            set { mGebruikWarmWater = value; }
        }

        /// <summary>
        /// Returns the live list, so adding an item here adds it to the zone. The setter swaps in
        /// the whole list without checking for null.
        /// </summary>
        public List<EPGConstructie> Constructies
        {
            get { return mConstructies; }
            set { mConstructies = value; }
        }

        public List<EPGDaglichtopening> Daglichtopeningen
        {
            get { return mDaglichtopeningen; }
            set { mDaglichtopeningen = value; }
        }

        public List<EPGVloer> Vloeren
        {
            get { return mVloeren; }
            set { mVloeren = value; }
        }

        public EPGSerre Serre
        {
            get { return mSerre; }
            set { mSerre = value; }
        }

        public EPGSerre AOR
        {
            get { return mAOR; }
            set { mAOR = value; }
        }

        public GebruiksfunctieEnum Gebruiksfunctie
        {
            get { return mGebruiksfunctie; }
            set { mGebruiksfunctie = value; }
        }

        public Guid WoonfunctieId
        {
            get { return mWoonfunctieId; }
            set { mWoonfunctieId = value; }
        }

        public String WoningType
        {
            get { return mWoningType; }
            set { mWoningType = value; }
        }

        public String WoningSubType
        {
            get { return mWoningSubType; }
            set { mWoningSubType = value; }
        }

        public int VerwarmingsysteemIndex
        {
            get { return mVerwarmingsysteemIndex; }
            set { mVerwarmingsysteemIndex = value; }
        }

        public int TapwatersysteemIndex
        {
            get { return mTapwatersysteemIndex; }
            set { mTapwatersysteemIndex = value; }
        }

        public int VentilatiesysteemIndex
        {
            get { return mVentilatiesysteemIndex; }
            set { mVentilatiesysteemIndex = value; }
        }

        public Guid VentilatiesysteemId
        {
            get { return mVentilatiesysteemId; }
            set { mVentilatiesysteemId = value; }
        }

        public VentilatiesysteemEnum Ventilatiesysteem
        {
            get { return mVentilatiesysteem; }
            set { mVentilatiesysteem = value; }
        }

        public double Ventilatiesysteem_f_reg
        {
            get { return mVentilatiesysteem_f_reg; }
            set { mVentilatiesysteem_f_reg = value; }
        }

        public double VentilatieRendementfactor
        {
            get { return mVentilatieRendementfactor; }
            set { mVentilatieRendementfactor = value; }
        }

        public double H_D
        {
            get { return mH_D; }
            set { mH_D = value; }
        }

        /// <summary>
        /// Hands out the array itself: writing H_g[i] updates the zone, and assigning a new array
        /// replaces the twelve-slot one with no length check.
        /// </summary>
        public double[] H_g
        {
            get { return mH_g; }
            set { mH_g = value; }
        }

        public double[] H_U
        {
            get { return mH_U; }
            set { mH_U = value; }
        }

        public double H_A
        {
            get { return mH_A; }
            set { mH_A = value; }
        }

        public double D_U_for
        {
            get { return mD_U_for; }
            set { mD_U_for = value; }
        }

        public double[] E_V
        {
            get { return mE_V; }
            set { mE_V = value; }
        }

        public double q_vInst
        {
            get { return mq_vInst; }
            set { mq_vInst = value; }
        }

        public String Naam
        {
            get { return mNaam; }
            set { mNaam = value; }
        }

        public BouwtypeEnum Bouwtype
        {
            get { return mBouwtype; }
            set { mBouwtype = value; }
        }

        public double Verliesoppervlakte
        {
            get { return mVerliesoppervlakte; }
            set { mVerliesoppervlakte = value; }
        }

        public double MassaVloer
        {
            get { return mMassaVloer; }
            set { mMassaVloer = value; }
        }

        public bool BetonkernActivering
        {
            get { return mBetonkernActivering; }
            set { mBetonkernActivering = value; }
        }

        public bool GeslotenPlafond
        {
            get { return mGeslotenPlafond; }
            set { mGeslotenPlafond = value; }
        }

        /// <summary>
        /// Exposes the field mD under the name D_m; C_m does the same for mC.
        /// </summary>
        public double D_m
        {
            get { return mD; }
            set { mD = value; }
        }

        public double C_m
        {
            get { return mC; }
            set { mC = value; }
        }

        public double q_v10_spec
        {
            get { return mq_v10_spec; }
            set { mq_v10_spec = value; }
        }

        public bool q_v10_spec_eigen
        {
            get { return mq_v10_spec_eigen; }
            set { mq_v10_spec_eigen = value; }
        }

        /// <summary>
        /// Like the other list properties, this shares the underlying list with the caller.
        /// Replacing it drops any items added before.
        /// </summary>
        public List<EPGResultaatGebruiksfunctie> Gebruiksfuncties
        {
            get { return mGebruiksfuncties; }
            set { mGebruiksfuncties = value; }
        }

        public List<EPGResultaatKoudebrug> Koudebruggen
        {
            get { return mKoudebruggen; }
            set { mKoudebruggen = value; }
        }

        public List<EPGResultaatRuimte> Ruimtes
        {
            get { return mRuimtes; }
            set { mRuimtes = value; }
        }
    }

    /// <summary>
    /// Links a zone to an identifier through auto-properties. No constructor is declared, so Id
    /// starts as Guid.Empty and RekenZone as null until both are assigned.
    /// </summary>
    public class RekenzoneMetId
    {
        public Guid Id { get; set; }
        public EPGRekenzone RekenZone { get; set; }
    }
}
