/*
 * Holds the fixed building-physics values of one construction surface in a building model and
 * derives its thermal transmittance and shading factors from them. A caller creates an instance,
 * which starts with neutral defaults, and then calls one of the Initialiseer overloads, all of
 * which end in the ten-argument one. That overload reads Rc, slope and surface resistances from
 * the model and either takes U as given or computes it. It also gets the relative shading values
 * through BepaalRelatieveWaardesBeschaduwing and passes them twice to Bepaal_F_sh_ob, once for the
 * heat factor and once for the cold factor. Most values are read-only afterwards; U, Rc and the
 * option index can still be changed, but nothing is recomputed when they are.
 */
using System;
using System.Collections.Generic;
using Regelgeving;
using NEN = Regelgeving.NEN7120;

using DhGebouwModel;
using LorsaLin;
using DhGeometrie;
using DorviNo;

using Regelgeving.NEN1068;
using Regelgeving.NEN7120Data;
using Regelgeving.NEN7120;

namespace Regelgeving.EPGOptimalisatie
{
    public class DhConstructieVast
    {
        #region Fields

        /// <summary>
        /// Tolerance for treating a frame's reference height as zero.
        /// </summary>
        private const double cTolerantie = 0.0000001;

        private double mOppervlakte;
        private double mU;
        private double mRc;
        private double mRsi;
        private double mRse;
        /// <summary>
        /// Slope angle of the surface; 90 until Initialiseer reads it, and the values 0, 180 and
        /// anything below 15 change how shading factors are looked up.
        /// </summary>
        private double mHelling;
        private OrientatieEnum mOrientatie;
        private BeschaduwingSituatieEnum mSituatieBeschaduwing;
        private double mRelatieveWaardeBeschaduwing;
        /// <summary>
        /// Heat-case shading factor; stays 1.0 unless Initialiseer computes it.
        /// </summary>
        private double mBeschaduwingsfactorWarmte;
        /// <summary>
        /// Cold-case shading factor; stays 1.0 unless Initialiseer computes it.
        /// </summary>
        private double mBeschaduwingsfactorKoude;
        private bool mBeschaduwingVoorKoeling;

        private BegrenzingTypeEnum mBegrenzing;
        private double mFractieTransparant;
        private string mNaam;

        /// <summary>
        /// Starts at -1 and only changes through the setter; nothing in this class reads it.
        /// </summary>
        private int mOptieTypeIndex;

        #endregion

        #region Constructor

        /// <summary>
        /// Sets defaults so that an uninitialised instance reports zero area and U, a slope of 90,
        /// undetermined enums, shading factors of 1.0 and an empty name.
        /// </summary>
        public DhConstructieVast()
        {
            mOppervlakte = 0.0;
            mU = 0.0;
            mRc = 0.0;
            mRsi = 0.0;
            mRse = 0.0;
            mHelling = 90.0;
            mOrientatie = OrientatieEnum.NietBepaald;
            mSituatieBeschaduwing = BeschaduwingSituatieEnum.NietBepaald;
            mRelatieveWaardeBeschaduwing = 0.0;
            mBeschaduwingsfactorWarmte = 1.0;
            mBeschaduwingsfactorKoude = 1.0;
            mBeschaduwingVoorKoeling = true;

            mBegrenzing = BegrenzingTypeEnum.NietBepaald;
            mFractieTransparant = 0.0;
            mNaam = String.Empty;

            mOptieTypeIndex = -1;
        }

        #endregion

        #region Properties

        public double Oppervlakte
        {
            get { return mOppervlakte; }
        }

        public double U
        {
            get { return mU; }
            // Overwrites U directly without checking it against Rc or the surface resistances.
            set { mU = value; }
        }

        public double Rc
        {
            get { return mRc; }
            // Changing Rc here does not recompute U; BerekenUWaarde has to be called with the new
            // value for that.
            set { mRc = value; }
        }

        public double Rsi
        {
            get { return mRsi; }
        }

        public double Rse
        {
            get { return mRse; }
        }

        public double Helling
        {
            get { return mHelling; }
        }

        public OrientatieEnum Orientatie
        {
            get { return mOrientatie; }
        }

        public BeschaduwingSituatieEnum SituatieBeschaduwing
        {
            get { return mSituatieBeschaduwing; }
        }

        public double RelatieveWaardeBeschaduwing
        {
            get { return mRelatieveWaardeBeschaduwing; }
        }

        public double BeschaduwingsfactorWarmte
        {
            get { return mBeschaduwingsfactorWarmte; }
        }

        public double BeschaduwingsfactorKoude
        {
            get { return mBeschaduwingsfactorKoude; }
        }

        public bool BeschaduwingVoorKoeling
        {
            // Taken from the model in BepaalRelatieveWaardesBeschaduwing, and true when the model
            // gives no value.
            get { return mBeschaduwingVoorKoeling; }
        }

        public BegrenzingTypeEnum Begrenzing
        {
            get { return mBegrenzing; }
        }

        public double FractieTransparant
        {
            get { return mFractieTransparant; }
        }

        public string Naam
        {
            get { return mNaam; }
        }

        public int OptieTypeIndex
        {
            get { return mOptieTypeIndex; }
            set { mOptieTypeIndex = value; } 
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Same as the full overload with an empty construction name, so the stored name becomes "
        /// - " followed by the instance name.
        /// </summary>
        public void Initialiseer( DhGebouwModel.DhGebouwModel GebouwModel, Guid RuimteId, Guid BouwdeelId, BegrenzingTypeEnum _Begrenzing, double _Oppervlakte, OrientatieEnum _Orientatie, double _FractieTransparant, double UWaarde, int Normversie)
        {
            Initialiseer(GebouwModel, RuimteId, BouwdeelId, _Begrenzing, _Oppervlakte, _Orientatie, _FractieTransparant, "", UWaarde, Normversie);
        }


        /// <summary>
        /// Passes a U value of 0.0, which makes the full overload compute U from Rc.
        /// </summary>
        public void Initialiseer(DhGebouwModel.DhGebouwModel GebouwModel, Guid RuimteId, Guid BouwdeelId, BegrenzingTypeEnum _Begrenzing, double _Oppervlakte, OrientatieEnum _Orientatie, double _FractieTransparant, string ConstructieNaam, int Normversie)
        {
            Initialiseer(GebouwModel, RuimteId, BouwdeelId, _Begrenzing, _Oppervlakte, _Orientatie, _FractieTransparant, ConstructieNaam, 0.0, Normversie);
        }

        /// <summary>
        /// Fills every field from the model and the arguments; steps are ordered so that each value
        /// exists before the step that reads it.
        /// </summary>
        public void Initialiseer(DhGebouwModel.DhGebouwModel GebouwModel, Guid RuimteId, Guid BouwdeelId, BegrenzingTypeEnum _Begrenzing, double _Oppervlakte, OrientatieEnum _Orientatie, double _FractieTransparant, string ConstructieNaam, double UWaarde, int Normversie)
        {

            // Any positive norm version selects the 2012 formulas for both the surface resistances
            // and BerekenUWaarde; zero or a negative version selects the older ones.
            bool NBM1 = Normversie > 0;

            this.mBegrenzing = _Begrenzing;

            // The shading situation is read first because it later decides how the relative values
            // combine and which tables Bepaal_F_sh_ob uses.
            this.mSituatieBeschaduwing = SelvaToAlgemeen.GeefBeschaduwingSituatie(GebouwModel, BouwdeelId);

            double HoogteBelemmering = 0.0;
            double HoogteOverstek = 0.0;
            double BreedteBelemmering = 0.0;
            bool VoorKoeling = true;

            // The boolean result is ignored here; the out values hold either their defaults or
            // values read from the model.
            BepaalRelatieveWaardesBeschaduwing( GebouwModel, RuimteId, BouwdeelId, out HoogteBelemmering, out HoogteOverstek, out BreedteBelemmering, out VoorKoeling);

            // Rc and slope are read before the resistances because the resistance lookup takes the
            // slope, and the U calculation needs Rc.
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, BouwdeelId, "Rc-waarde", out mRc);
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, BouwdeelId, "hellingshoek", out mHelling);

            // Must run before the U calculation, since BerekenUWaarde reads Rsi and Rse through
            // the properties and would otherwise see 0.0.
            SelvaToAlgemeen.BepaalWarmteovergangsweerstanden(GebouwModel, BouwdeelId, mBegrenzing, mHelling, NBM1, out mRsi, out mRse);

            // Only a U above zero is taken as given; 0.0 or a negative value means U is computed.
            // For example, UWaarde 0.0 with Rc 3.5 gives U = BerekenUWaarde(3.5, NBM1).
            if (UWaarde > 0.0 )
            {
                mU = UWaarde;
            }
            else
            {
                mU = BerekenUWaarde(mRc, NBM1);
            }

            // The obstruction height, overhang height and obstruction width are combined into one
            // relative value, chosen by the shading situation.
            this.mRelatieveWaardeBeschaduwing = SelvaToAlgemeen.BepaalRelatieveWaardeBeschaduwing(mSituatieBeschaduwing, HoogteBelemmering, HoogteOverstek, BreedteBelemmering);

            this.mBeschaduwingVoorKoeling = VoorKoeling;
            
            this.mOppervlakte = _Oppervlakte;
            this.mOrientatie = _Orientatie;
            this.mFractieTransparant = _FractieTransparant;
            
            // F_sh_ob bepalen

            if (!(this.mHelling > 0.0 && this.mHelling < 180.0) || this.Orientatie != OrientatieEnum.NietBepaald)
            {
                // Factors are computed only when the slope is not strictly between 0 and 180, or
                // when an orientation is set. A tilted surface without orientation keeps its
                // earlier factors: 1.0 on a fresh instance, or the results of a previous
                // Initialiseer call. Example: slope 0 with NietBepaald gets factors, but slope 90
                // with NietBepaald does not.
                mBeschaduwingsfactorWarmte = this.Bepaal_F_sh_ob
                    (this.mSituatieBeschaduwing
                    , this.mHelling
                    , this.mOrientatie
                    , this.mRelatieveWaardeBeschaduwing
                    , false);

                // The same lookup with Koude true gives the cold-case factor from the cold tables.
                mBeschaduwingsfactorKoude = this.Bepaal_F_sh_ob
                    (this.mSituatieBeschaduwing
                    , this.mHelling
                    , this.mOrientatie
                    , this.mRelatieveWaardeBeschaduwing
                    , true);
            }

            string InstantieNaam = RegelgevingDataExtractor.GeefInstantieNaam(GebouwModel, BouwdeelId);
            // The name always contains the separator, even when ConstructieNaam is empty.
            mNaam = ConstructieNaam + " - " + InstantieNaam;
        }

        /// <summary>
        /// Only stores Rc; U keeps its old value.
        /// </summary>
        public void ZetRCWaarde(double RCWaarde)
        {
            this.mRc = RCWaarde;
        }

        /// <summary>
        /// Uses the Rc passed in rather than mRc, together with the current Rsi and Rse, so
        /// Initialiseer must already have set those resistances.
        /// </summary>
        public double BerekenUWaarde(double RCWaarde, bool NEN1068_2012)
        {
            double UWaarde = 0.0;

            if (NEN1068_2012)
            {
                // The 2012 formula takes a list of resistances; the whole Rc goes in as a single
                // entry. Only this branch passes its result through AfrondenNaarBoven2.
                List<double> UWaardes = new List<double>();
                UWaardes.Add(RCWaarde);
                UWaarde = Formules2012.U_T(this.Rsi, UWaardes, Rse).AfrondenNaarBoven2();
            }
            else
            {
                // The older formula takes Rc, Rsi and Rse directly and leaves the result
                // unrounded.
                UWaarde = NEN1068.Formules.U(RCWaarde, this.Rsi, this.Rse);
            }

            return UWaarde;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Fills the three relative shading values and the cooling flag. Each starts at a default
        /// and is replaced only when the model supplies a value, so a missing property leaves its
        /// default. Returns true from the geometry branch and false from the property branch.
        /// </summary>
        private bool BepaalRelatieveWaardesBeschaduwing(DhGebouwModel.DhGebouwModel GebouwModel, Guid RuimteId, Guid BouwdeelId, out double HoogteBelemmering, out double HoogteOverstek, out double BreedteBelemmering, out bool VoorKoeling)
        {
            double HellingsHoek = 90.0;   
            double VloerHoogte = 0.0;

            HoogteBelemmering = 0.36;
            HoogteOverstek = 1.0;
            BreedteBelemmering = 3.73;

            VoorKoeling = true;

            // A slope that cannot be read falls back to 90.
            if (!RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde
                (GebouwModel, BouwdeelId, "hellingshoek", out HellingsHoek))
            {
                HellingsHoek = 90.0;
            }

            // Floor height is read from the space, not from the building part.
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, RuimteId, "vloerhoogte t.o.v. peil", out VloerHoogte);

            DhGeElement KozijnLokatie = null;
            DhGeElement KozijnGat = null;
            DhGeElement GlasVlakken = null;

            if (KozijnLokatie != null && KozijnGat != null && GlasVlakken != null)
            {
                double BorstweringshoogteI = 0.0;
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, BouwdeelId, "borstweringshoogte", out BorstweringshoogteI);
                DhGeTransformatie Transformatie = new DhGeTransformatie();

                if (KozijnLokatie.HoogteInfo == null)
                {
                    Transformatie.Verplaats(new DhGePunt(0.0, 0.0, BorstweringshoogteI + VloerHoogte));
                }
                else if (Math.Abs(KozijnLokatie.HoogteInfo.ReferentieHoogte) < cTolerantie)
                {
                    Transformatie.Verplaats(new DhGePunt(0.0, 0.0, BorstweringshoogteI + VloerHoogte));
                }
                else
                {
                    Transformatie.Verplaats(new DhGePunt(0.0, 0.0, BorstweringshoogteI));
                }

                KozijnLokatie.Transformeer(Transformatie);

                DhBasisGuidLijst BelemmeringenGuidLijst = new DhBasisGuidLijst();
                DhBasisGuidLijst OverstektkenGuidLijst = new DhBasisGuidLijst();

                RegelgevingDataExtractor.GeefBelemmeringenEnOverstekken(GebouwModel, RuimteId, out BelemmeringenGuidLijst, out OverstektkenGuidLijst);

                List<DhGeElement> BelemmeringenLijst = RegelgevingDataExtractor.GeefBelemmeringenGeometrieLijst(GebouwModel, BelemmeringenGuidLijst);
                List<DhGeElement> OverstekkenLijst = RegelgevingDataExtractor.GeefOverstekkenGeometrieLijst(GebouwModel, OverstektkenGuidLijst);

                if (BelemmeringenLijst.Count > 0 || OverstekkenLijst.Count > 0)
                {
                    RegelgevingKozijnBerekeningen KozijnBerekeningen = new RegelgevingKozijnBerekeningen();

                    KozijnBerekeningen.KozijnLokatie = KozijnLokatie;
                    KozijnBerekeningen.KozijnGat = KozijnGat;
                    KozijnBerekeningen.GlasVlakken = GlasVlakken;
                    KozijnBerekeningen.Belemmeringen = BelemmeringenLijst;
                    KozijnBerekeningen.Overstekken = OverstekkenLijst;

                    KozijnBerekeningen.HellingsHoek = HellingsHoek;
                    KozijnBerekeningen.VloerHoogte = VloerHoogte;

                    KozijnBerekeningen.DoeKozijnBerekeningen();

                    HoogteBelemmering = KozijnBerekeningen.RelatieveBelemmeringsHoogte;
                    HoogteOverstek = KozijnBerekeningen.RelatieveOverstekHoogte;
                    BreedteBelemmering = KozijnBerekeningen.RelatieveBelemmeringsBreedte;
                }

                return true;
            }
            else
            {
                // If the first property name gives no value, a second spelling of the key is
                // tried. A value that cannot be read keeps its starting value.
                double GelezenWaarde;
                if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(
                    GebouwModel, BouwdeelId, "relatieve breedte belemmering", out GelezenWaarde)
                    || RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(
                        GebouwModel, BouwdeelId, "realtieve breedte belemmering", out GelezenWaarde))
                {
                    BreedteBelemmering = GelezenWaarde;
                }

                // Each value is read on its own, so one can come from the model while another
                // keeps its default.
                if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(
                    GebouwModel, BouwdeelId, "relatieve hoogte belemmering", out GelezenWaarde))
                    HoogteBelemmering = GelezenWaarde;
                if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(
                    GebouwModel, BouwdeelId, "relatieve hoogte overstek", out GelezenWaarde))
                    HoogteOverstek = GelezenWaarde;

                // A failed read sets the flag back to true explicitly, so the out value of a
                // failed read is never relied on.
                if (!RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, BouwdeelId, "zijbelemmering voor koeling", out VoorKoeling))
                {
                    VoorKoeling = true;
                }
            }

            return false;
        }

        /// <summary>
        /// Picks the table for the shading situation, using the cold tables when Koude is true and
        /// the heat tables otherwise, and returns 1.0 for any situation the switch does not list.
        /// </summary>
        private double Bepaal_F_sh_ob( BeschaduwingSituatieEnum SituatieBeschaduwing, double Helling, OrientatieEnum Orientatie, double RelatieveWaarde, bool Koude )
        {

            double F_sh_ob = 1.0;
            OrientatieEnum BepaalOrientatie = Orientatie;

            // Surfaces flatter than 15 are looked up as if they faced north. For example, slope 10
            // facing south uses the north entries.
            if (Helling < 15.0)
            {
                BepaalOrientatie = OrientatieEnum.Noord;
            }

            switch (SituatieBeschaduwing)
            {
                case BeschaduwingSituatieEnum.GeenBeschaduwing:
                    if (Koude)
                    {
                        // The cold case without shading uses a table lookup that takes no
                        // arguments.
                        F_sh_ob = Tabel21_5.F_sh_ob();
                    }
                    else
                    {
                        F_sh_ob = Tabel21_4.F_sh_ob(Helling, BepaalOrientatie);  
                    }
                    break;
                case BeschaduwingSituatieEnum.BI_Overstek:
                    if (Koude)
                    {
                        F_sh_ob = Tabel21_5.F_sh_ob();
                    }
                    else
                    {
                        // For an overhang, only the heat case depends on the relative value and
                        // orientation.
                        F_sh_ob = Tabel21_7.F_sh_ob(RelatieveWaarde, BepaalOrientatie);
                    }
                    break;
                case BeschaduwingSituatieEnum.BI_Belemmering:
                    if (Koude)
                    {
                        // A front obstruction uses the relative value in both cases, each with its
                        // own table.
                        F_sh_ob = Tabel21_9.F_sh_ob(RelatieveWaarde, BepaalOrientatie);
                    }
                    else
                    {
                        F_sh_ob = Tabel21_8.F_sh_ob(RelatieveWaarde, BepaalOrientatie);
                    }
                    break;
                // For side obstructions, the two flags mark the left and right sides; this case
                // passes left only.
                case BeschaduwingSituatieEnum.BI_BelemmeringenLinkerzijkant:
                    if (Koude)
                    {
                        F_sh_ob = Tabel21_11.F_sh_ob(RelatieveWaarde, true, false, BepaalOrientatie);
                    }
                    else
                    {
                        F_sh_ob = Tabel21_10.F_sh_ob(RelatieveWaarde, true, false, BepaalOrientatie);
                    }
                    break;
                case BeschaduwingSituatieEnum.BI_BelemmeringenRechterzijkant:
                    if (Koude)
                    {
                        // Right side only: the flags are false, true.
                        F_sh_ob = Tabel21_11.F_sh_ob(RelatieveWaarde, false, true, BepaalOrientatie);
                    }
                    else
                    {
                        F_sh_ob = Tabel21_10.F_sh_ob(RelatieveWaarde, false, true, BepaalOrientatie);
                    }
                    break;
                case BeschaduwingSituatieEnum.BI_BelemmeringenBeideKanten:
                    if (Koude)
                    {
                        // Obstructions on both sides set both flags.
                        F_sh_ob = Tabel21_11.F_sh_ob(RelatieveWaarde, true, true, BepaalOrientatie);
                    }
                    else
                    {
                        F_sh_ob = Tabel21_10.F_sh_ob(RelatieveWaarde, true, true, BepaalOrientatie);
                    }
                    break;
                case BeschaduwingSituatieEnum.DubbeleBeschaduwingsconstructie:
                    // A double shading construction is looked up by slope and orientation, not by
                    // the relative value.
                    if (Koude)
                    {
                        F_sh_ob = Tabel21_14.F_sh_ob(Helling, BepaalOrientatie);
                    }
                    else
                    {
                        F_sh_ob = Tabel21_13.F_sh_ob( Helling, BepaalOrientatie);
                    }
                    break;
                case BeschaduwingSituatieEnum.RolluikKierdicht:
                    // A tight roller shutter shares the cold table of the unshaded case and the
                    // heat table of the double shading construction.
                    if (Koude)
                    {
                        F_sh_ob = Tabel21_5.F_sh_ob();
                    }
                    else
                    {
                        F_sh_ob = Tabel21_13.F_sh_ob(Helling, BepaalOrientatie);
                    }
                    break;
            }

            return F_sh_ob;
        }

        #endregion
    }

}
