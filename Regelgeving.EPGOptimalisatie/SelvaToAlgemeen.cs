/*
 * Turns building-model data into the inputs of the energy-performance rules. It covers U-values
 * and surface resistances per NEN 1068 edition, the shading situation and its relative values, the
 * NEN 7120 shading factor F_sh_ob, the energy carrier and heating appliance type of a generator,
 * and a roof face for solar panels. All members are static and work on a DhGebouwModel or zone
 * objects passed in by the caller. The shading chain runs in order: GeefBeschaduwingSituatie reads
 * the situation and normalises the instance's stored properties,
 * BepaalRelatieveWaardesBeschaduwing reads the relative values, BepaalRelatieveWaardeBeschaduwing
 * picks the one that applies, and Bepaal_F_sh_ob or Bepaal_F_sh_ob_zon looks up the factor.
 * GeefBeschaduwingSituatie and BepaalOptimaleHellingEnOrientatie also change the data they are
 * given.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorsaLin;
using DorviNo;
using DhGebouwModel;
using DhGeometrie;
using Regelgeving.EzieData;
using Regelgeving.NEN1068;
using Regelgeving.NEN7120;
using Regelgeving.NEN7120Data;
using Regelgeving.NEN8088;

namespace Regelgeving.EPGOptimalisatie
{
    public static class SelvaToAlgemeen
    {
        #region Algemene gegevens in het EP gebouw

        /// <summary>
        /// Tolerance under which a reference height is treated as zero.
        /// </summary>
        private const double cTolerantie = 0.0000001;

        /// <summary>
        /// Computes the U-value of a construction from its Rc and the surface resistances. The 2012
        /// formula takes a list of layer resistances, so the single Rc is wrapped in a one-element
        /// list; the older formula takes Rc directly. Rsi and Rse can come from
        /// BepaalWarmteovergangsweerstanden called with the same NEN1068_2012 flag.
        /// </summary>
        public static double BepaalUWaardeConstructie(double Rc, double Rsi, double Rse, bool NEN1068_2012)
        {
            double UWaarde = 0.0;
            if (NEN1068_2012)
            {
                List<double> Rc_List = new List<double>();
                Rc_List.Add(Rc);
                UWaarde = NEN1068.Formules2012.U_T(Rsi, Rc_List, Rse);
            }
            else
            {
                UWaarde = NEN1068.Formules.U(Rc, Rsi, Rse);
            }
            return UWaarde;
        }

        /// <summary>
        /// Chooses the inner (Rsi) and outer (Rse) surface resistances from the NEN 1068 edition,
        /// the element kind, the slope and what the element borders on. In the 2012 rules floors
        /// are recognised through the model before the slope is tested, so a floor is handled as a
        /// floor whatever its Helling.
        /// </summary>
        public static void BepaalWarmteovergangsweerstanden(DhGebouwModel.DhGebouwModel GebouwModel, Guid BouwdeelId,
            BegrenzingTypeEnum Begrenzing, double Helling, bool NEN1068_2012, out double Rsi, out double Rse)
        {
            if (NEN1068_2012)
            {
                // Bepaal Rsi, Rse: volgens NEN 1068: 2012
                Rsi = 0.10; // Helling/Horizontaal
                Rse = 0.04; // Helling/Horizontaal
                // Floors get Rsi 0.17. Rse rises from 0.04 to 0.17 only when the floor borders
                // outside air, cold-facade outside air or ground. A floor bordering an unheated
                // space keeps 0.04.
                if (RegelgevingDataExtractor.IsVloer(GebouwModel, BouwdeelId) ||
                    RegelgevingDataExtractor.IsVerdiepingsvloer(GebouwModel, BouwdeelId) ||
                    RegelgevingDataExtractor.IsBeganeGrondvloer(GebouwModel, BouwdeelId))
                {
                    Rsi = 0.17;
                    Rse = 0.04;
                    if (Begrenzing == BegrenzingTypeEnum.naar_buiten || Begrenzing == BegrenzingTypeEnum.naar_buiten_koudegeveliseerd ||
                        Begrenzing == BegrenzingTypeEnum.naar_grond)
                    {
                        Rse = 0.17;
                    }
                }
                else if (Helling > 30.0 && Helling < 150.0)
                {
                    Rsi = 0.13;
                    Rse = 0.04;
                    if (Begrenzing == BegrenzingTypeEnum.naar_buiten || Begrenzing == BegrenzingTypeEnum.naar_buiten_koudegeveliseerd ||
                        Begrenzing == BegrenzingTypeEnum.naar_onverwarmd_gebouwdeel ||
                        Begrenzing == BegrenzingTypeEnum.naar_grond)
                    {
                        Rse = 0.13;
                    }
                }
                else
                {
                    // All remaining slopes get Rsi 0.10: 30 or less and 150 or more, with both
                    // endpoints included. Rse is 0.10 for the same boundaries as walls and 0.04
                    // otherwise.
                    Rsi = 0.1;
                    Rse = 0.04;
                    if (Begrenzing == BegrenzingTypeEnum.naar_buiten || Begrenzing == BegrenzingTypeEnum.naar_buiten_koudegeveliseerd ||
                        Begrenzing == BegrenzingTypeEnum.naar_onverwarmd_gebouwdeel ||
                        Begrenzing == BegrenzingTypeEnum.naar_grond)
                    {
                        Rse = 0.10;
                    }
                }
            }
            else
            {
                // Bepaal Rsi, Rse: volgens NEN 1068: 2008
                Rsi = 0.13;
                Rse = 0.13;
                // In the 2008 rules any slope up to and including 75 degrees gives 0.10/0.04
                // whatever the boundary. Steeper ones keep 0.13/0.13, except outside air or
                // ground, which give 0.13/0.04. This branch tests the buitenlucht and grond
                // members, not the naar_ members used in the 2012 branch.
                if (Helling <= 75.0)
                {
                    Rsi = 0.1;
                    Rse = 0.04;
                }
                else
                {
                    if (Begrenzing == BegrenzingTypeEnum.buitenlucht || Begrenzing == BegrenzingTypeEnum.grond)
                    {
                        Rsi = 0.13;
                        Rse = 0.04;
                    }
                }
            }
        }

        /// <summary>
        /// Reads the shading situation of an instance from its 'beschaduwing situatie' property and
        /// brings the instance's stored relative values into line with it. The one value the
        /// situation uses gets a default when it cannot be read, and the others are cleared by
        /// writing null. Any situation not handled explicitly, the undetermined one included,
        /// clears all four properties. The situation is returned for use in
        /// BepaalRelatieveWaardeBeschaduwing and the factor lookups.
        /// </summary>
        public static BeschaduwingSituatieEnum GeefBeschaduwingSituatie(DhGebouwModel.DhGebouwModel GebouwModel, Guid InstantieId)
        {
            BeschaduwingSituatieEnum BeschaduwingType = BeschaduwingSituatieEnum.BeschaduwingSituatieOnbepaald;

            string BeschaduwingType_s = string.Empty;
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, InstantieId, "beschaduwing situatie", out BeschaduwingType_s);

            // Dummy only receives values read to test whether a property is present; its value is
            // never used.
            double Dummy = 0;
            BeschaduwingType = NEN7120Data.Enumeratie.VanStringNaarBeschaduwingSituatie(BeschaduwingType_s);
            if (BeschaduwingType == BeschaduwingSituatieEnum.BelemmeringMetBeschaduwingsFactor)
            {
                // Obstruction with a shading factor uses only the relative obstruction height.
                // 0.360 is written only when no readable value exists, so a value already present
                // is kept.
                if (!RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, InstantieId, "relatieve hoogte belemmering", out Dummy))
                {
                    GebouwModel.WijzigInstantieEigenschapWaarde(InstantieId, "relatieve hoogte belemmering", 0.360);
                }
                GebouwModel.WijzigInstantieEigenschapWaarde(InstantieId, "relatieve hoogte overstek", null);
                GebouwModel.WijzigInstantieEigenschapWaarde(InstantieId, "relatieve breedte belemmering", null);
                GebouwModel.WijzigInstantieEigenschapWaarde(InstantieId, "zijbelemmering voor koeling", null);
            }
            else if (BeschaduwingType == BeschaduwingSituatieEnum.OverstekMetBeschaduwingsFactor)
            {
                // Overhang with a shading factor uses only the relative overhang height,
                // defaulting to 1.00 when none can be read.
                if (!RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, InstantieId, "relatieve hoogte overstek", out Dummy))
                {
                    GebouwModel.WijzigInstantieEigenschapWaarde(InstantieId, "relatieve hoogte overstek", 1.00);
                }
                GebouwModel.WijzigInstantieEigenschapWaarde(InstantieId, "relatieve hoogte belemmering", null);
                GebouwModel.WijzigInstantieEigenschapWaarde(InstantieId, "relatieve breedte belemmering", null);
                GebouwModel.WijzigInstantieEigenschapWaarde(InstantieId, "zijbelemmering voor koeling", null);
            }
            else if (BeschaduwingType == BeschaduwingSituatieEnum.OverstekMetScheidmuur || BeschaduwingType == BeschaduwingSituatieEnum.BelemmeringMetScheidmuur ||
                     BeschaduwingType == BeschaduwingSituatieEnum.OverstekOfBelemmeringMetScheidmuur)
            {
                // The three side-wall situations use the relative obstruction width, defaulting to
                // 3.73. They also keep the 'zijbelemmering voor koeling' flag, which is written as
                // false when it cannot be read. Both relative heights are cleared.
                if (!RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, InstantieId, "relatieve breedte belemmering", out Dummy))
                {
                    GebouwModel.WijzigInstantieEigenschapWaarde(InstantieId, "relatieve breedte belemmering", 3.73);
                }
                GebouwModel.WijzigInstantieEigenschapWaarde(InstantieId, "relatieve hoogte belemmering", null);
                GebouwModel.WijzigInstantieEigenschapWaarde(InstantieId, "relatieve hoogte overstek", null);
                bool VoorKoeling;
                if (!RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, InstantieId, "zijbelemmering voor koeling", out VoorKoeling))
                {
                    GebouwModel.WijzigInstantieEigenschapWaarde(InstantieId, "zijbelemmering voor koeling", false);
                }
            }
            else
            {
                // Every other situation uses no relative value, so all four properties are
                // cleared.
                GebouwModel.WijzigInstantieEigenschapWaarde(InstantieId, "relatieve hoogte belemmering", null);
                GebouwModel.WijzigInstantieEigenschapWaarde(InstantieId, "relatieve hoogte overstek", null);
                GebouwModel.WijzigInstantieEigenschapWaarde(InstantieId, "relatieve breedte belemmering", null);
                GebouwModel.WijzigInstantieEigenschapWaarde(InstantieId, "zijbelemmering voor koeling", null);
            }
            return BeschaduwingType;
        }

        /// <summary>
        /// Gives the relative obstruction height, overhang height and obstruction width, plus the
        /// cooling side-obstruction flag, for an element in a room. Defaults are set first, so
        /// every out value is defined on every return path. It returns false when the values come
        /// from the element's stored properties.
        /// </summary>
        public static bool BepaalRelatieveWaardesBeschaduwing(DhGebouwModel.DhGebouwModel GebouwModel, Guid RuimteId, Guid BouwdeelId,
            out double HoogteBelemmering, out double HoogteOverstek, out double BreedteBelemmering, out bool VoorKoeling)
        {
            double HellingsHoek = 90.0;
            double VloerHoogte = 0.0;
            // The three relative defaults are the same numbers GeefBeschaduwingSituatie writes
            // into the model when a value is missing.
            HoogteBelemmering = 0.360;
            HoogteOverstek = 1.0;
            BreedteBelemmering = 3.73;
            VoorKoeling = true;

            if (!RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, BouwdeelId, "hellingshoek", out HellingsHoek))
            {
                HellingsHoek = 90.0;
            }

            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, RuimteId, "vloerhoogte t.o.v. peil", out VloerHoogte);

            DhGeElement KozijnLokatie = null;
            DhGeElement KozijnGat = null;
            DhGeElement GlasVlakken = null;

            if (KozijnLokatie != null && KozijnGat != null && GlasVlakken != null)
            {
                double BorstweringsHoogte = 0.0;
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, BouwdeelId, "borstweringshoogte", out BorstweringsHoogte);

                DhGeTransformatie VerplaatsingTrafo = new DhGeTransformatie();
                if (KozijnLokatie.HoogteInfo == null)
                {
                    VerplaatsingTrafo.Verplaats(new DhGePunt(0.0, 0.0, BorstweringsHoogte + VloerHoogte));
                }
                else
                {
                    if (Math.Abs(KozijnLokatie.HoogteInfo.ReferentieHoogte) < cTolerantie)
                    {
                        VerplaatsingTrafo.Verplaats(new DhGePunt(0.0, 0.0, BorstweringsHoogte + VloerHoogte));
                    }
                    else
                    {
                        VerplaatsingTrafo.Verplaats(new DhGePunt(0.0, 0.0, BorstweringsHoogte));
                    }
                }
                KozijnLokatie.Transformeer(VerplaatsingTrafo);

                DhBasisGuidLijst BelemmeringenIdLijst = new DhBasisGuidLijst();
                DhBasisGuidLijst OverstekkenIdLijst = new DhBasisGuidLijst();
                RegelgevingDataExtractor.GeefBelemmeringenEnOverstekken(GebouwModel, RuimteId, out BelemmeringenIdLijst, out OverstekkenIdLijst);
                List<DhGeElement> Belemmeringen = RegelgevingDataExtractor.GeefBelemmeringenGeometrieLijst(GebouwModel, BelemmeringenIdLijst);
                List<DhGeElement> Overstekken = RegelgevingDataExtractor.GeefOverstekkenGeometrieLijst(GebouwModel, OverstekkenIdLijst);
                if (Belemmeringen.Count > 0 || Overstekken.Count > 0)
                {
                    RegelgevingKozijnBerekeningen KozijnBerekeningen = new RegelgevingKozijnBerekeningen();
                    KozijnBerekeningen.KozijnLokatie = KozijnLokatie;
                    KozijnBerekeningen.KozijnGat = KozijnGat;
                    KozijnBerekeningen.GlasVlakken = GlasVlakken;
                    KozijnBerekeningen.Belemmeringen = Belemmeringen;
                    KozijnBerekeningen.Overstekken = Overstekken;
                    KozijnBerekeningen.HellingsHoek = HellingsHoek;
                    KozijnBerekeningen.VloerHoogte = VloerHoogte;
                    KozijnBerekeningen.DoeKozijnBerekeningen();
                    HoogteBelemmering = KozijnBerekeningen.RelatieveBelemmeringsHoogte;
                    HoogteOverstek = KozijnBerekeningen.RelatieveOverstekHoogte;
                    BreedteBelemmering = KozijnBerekeningen.RelatieveBelemmeringsBreedte;
                }
                return true;
            }

            // Property path: each value that reads successfully replaces its default. The
            // obstruction width is tried under its normal key first and then under the alternative
            // key.
            double GelezenWaarde;
            if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, BouwdeelId, "relatieve breedte belemmering", out GelezenWaarde))
            {
                BreedteBelemmering = GelezenWaarde;
            }
            else if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, BouwdeelId, "realtieve breedte belemmering", out GelezenWaarde)) // !!!! alleen vanwege typfout in EDS !!!
            {
                BreedteBelemmering = GelezenWaarde;
            }
            if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, BouwdeelId, "relatieve hoogte belemmering", out GelezenWaarde))
            {
                HoogteBelemmering = GelezenWaarde;
            }
            if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, BouwdeelId, "relatieve hoogte overstek", out GelezenWaarde))
            {
                HoogteOverstek = GelezenWaarde;
            }
            // A cooling flag that cannot be read counts as true.
            if (!RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, BouwdeelId, "zijbelemmering voor koeling", out VoorKoeling))
            {
                VoorKoeling = true;
            }
            // false marks the values as read from stored properties rather than computed from
            // geometry.
            return false;
        }

        /// <summary>
        /// Picks which of the three relative values the shading situation uses, so the factor
        /// lookups get the right one. Overhang with a factor takes ho, obstruction with a factor
        /// takes hb, and the three side-wall situations take bb. Every other situation returns 0.0,
        /// and the F_sh_ob lookups for those situations do not read a relative value. Example:
        /// OverstekMetBeschaduwingsFactor with ho 1.0 gives 1.0.
        /// </summary>
        public static double BepaalRelatieveWaardeBeschaduwing(BeschaduwingSituatieEnum Beschaduwing, double hb, double ho, double bb)
        {
            double RelatieveWaarde = 0.0;
            if (Beschaduwing == BeschaduwingSituatieEnum.OverstekMetBeschaduwingsFactor)
            {
                RelatieveWaarde = ho;
            }
            else if (Beschaduwing == BeschaduwingSituatieEnum.BelemmeringMetBeschaduwingsFactor)
            {
                RelatieveWaarde = hb;
            }
            else if (Beschaduwing == BeschaduwingSituatieEnum.OverstekMetScheidmuur || Beschaduwing == BeschaduwingSituatieEnum.BelemmeringMetScheidmuur || Beschaduwing == BeschaduwingSituatieEnum.OverstekOfBelemmeringMetScheidmuur)
            {
                RelatieveWaarde = bb;
            }
            return RelatieveWaarde;
        }

        /// <summary>
        /// Looks up the shading factor F_sh_ob for a situation in the matching NEN 7120 table,
        /// using the cooling tables when Koude is set. RelatieveWaarde is meant to be the value
        /// BepaalRelatieveWaardeBeschaduwing picked for the same situation. Situations without a
        /// case, such as the undetermined one, return 1.0.
        /// </summary>
        public static double Bepaal_F_sh_ob(BeschaduwingSituatieEnum SituatieBeschaduwing, double Helling, OrientatieEnum Orientatie,
            double RelatieveWaarde, bool Koude)
        {
            double RetourWaarde = 1.0;
            OrientatieEnum BerekenOrientatie = Orientatie;
            // Below 15 degrees the table lookups use the ZDZO orientation whatever the real
            // orientation; Helling itself is still passed unchanged to the tables that take it.
            // Example: Helling 10 facing north is looked up as ZDZO.
            if (Helling < 15.0)
            {
                BerekenOrientatie = OrientatieEnum.ZDZO; 
            }

            switch (SituatieBeschaduwing)
            {
                // With no shading, the cooling case uses the fixed value of table 21.5, and the
                // other case looks up the value by slope and orientation.
                case BeschaduwingSituatieEnum.GeenBeschaduwing:
                    {
                        if (Koude)
                        {
                            RetourWaarde = NEN7120.Tabel21_5.F_sh_ob();
                        }
                        else
                        {
                            RetourWaarde = NEN7120.Tabel21_4.F_sh_ob(Helling, BerekenOrientatie);
                        }
                        break;
                    }
                // For cooling, obstruction with a factor gets the same fixed table 21.5 value as
                // no shading; otherwise the relative obstruction height selects the value in table
                // 21.7.
                case BeschaduwingSituatieEnum.BelemmeringMetBeschaduwingsFactor:
                    {
                        if (Koude)
                        {
                            RetourWaarde = NEN7120.Tabel21_5.F_sh_ob();
                        }
                        else
                        {
                            RetourWaarde = NEN7120.Tabel21_7.F_sh_ob(RelatieveWaarde, BerekenOrientatie);
                        }
                        break;
                    }
                // Overhang with a factor uses table 21.9 for cooling and table 21.8 otherwise,
                // both indexed by the relative overhang height.
                case BeschaduwingSituatieEnum.OverstekMetBeschaduwingsFactor:
                    {
                        if (Koude)
                        {
                            RetourWaarde = NEN7120.Tabel21_9.F_sh_ob(RelatieveWaarde, BerekenOrientatie);
                        }
                        else
                        {
                            RetourWaarde = NEN7120.Tabel21_8.F_sh_ob(RelatieveWaarde, BerekenOrientatie);
                        }
                        break;
                    }
                // The three side-wall cases share tables 21.10 and 21.11. The two flags say
                // whether an overhang and whether an obstruction is present: overhang only passes
                // (true, false), obstruction only (false, true), and both (true, true).
                case BeschaduwingSituatieEnum.OverstekMetScheidmuur:
                    {
                        if (Koude)
                        {
                            RetourWaarde = NEN7120.Tabel21_11.F_sh_ob(RelatieveWaarde, true, false, BerekenOrientatie);
                        }
                        else
                        {
                            RetourWaarde = NEN7120.Tabel21_10.F_sh_ob(RelatieveWaarde, true, false, BerekenOrientatie);
                        }
                        break;
                    }
                case BeschaduwingSituatieEnum.BelemmeringMetScheidmuur:
                    {
                        if (Koude)
                        {
                            RetourWaarde = NEN7120.Tabel21_11.F_sh_ob(RelatieveWaarde, false, true, BerekenOrientatie);
                        }
                        else
                        {
                            RetourWaarde = NEN7120.Tabel21_10.F_sh_ob(RelatieveWaarde, false, true, BerekenOrientatie);
                        }
                        break;
                    }
                case BeschaduwingSituatieEnum.OverstekOfBelemmeringMetScheidmuur:
                    {
                        if (Koude)
                        {
                            RetourWaarde = NEN7120.Tabel21_11.F_sh_ob(RelatieveWaarde, true, true, BerekenOrientatie);
                        }
                        else
                        {
                            RetourWaarde = NEN7120.Tabel21_10.F_sh_ob(RelatieveWaarde, true, true, BerekenOrientatie);
                        }
                        break;
                    }
                // A surface above acting as overhang depends on slope and orientation, not on a
                // relative value.
                case BeschaduwingSituatieEnum.OverstekVlakboven:
                    {
                        if (Koude)
                        {
                            RetourWaarde = NEN7120.Tabel21_14.F_sh_ob(Helling, BerekenOrientatie);
                        }
                        else
                        {
                            RetourWaarde = NEN7120.Tabel21_13.F_sh_ob(Helling, BerekenOrientatie);
                        }
                        break;
                    }
                // Overhang above plus obstruction: cooling again uses the fixed table 21.5 value,
                // and otherwise it uses the same table 21.13 lookup as overhang above alone.
                case BeschaduwingSituatieEnum.OverstekVlakBovenEnBelemmering:
                    {
                        if (Koude)
                        {
                            RetourWaarde = NEN7120.Tabel21_5.F_sh_ob();
                        }
                        else
                        {
                            RetourWaarde = NEN7120.Tabel21_13.F_sh_ob(Helling, BerekenOrientatie);
                        }
                        break;
                    }
            }
            return RetourWaarde;
        }

        /// <summary>
        /// Variant for an element (Onderdeel) whose slope the caller supplies. It returns false at
        /// once, keeping the defaults, when the instance is not an element or the slope lies
        /// outside 0 to 180 degrees. Otherwise it reads the three stored relative values and
        /// returns false. Unlike the room-based variant, it has no cooling flag and does not try
        /// the alternative width key.
        /// </summary>
        public static bool BepaalRelatieveWaardesBeschaduwing(DhGebouwModel.DhGebouwModel GebouwModel, Guid OnderdeelId, double Helling,
            out double HoogteBelemmering, out double HoogteOverstek, out double BreedteBelemmering)
        {
            HoogteBelemmering = 0.360;
            HoogteOverstek = 1.0;
            BreedteBelemmering = 3.73;

            if (GebouwModel.GeefInstantieType(OnderdeelId) != DhDbKlasseEnum.OnderdeelDk)
                return false;

            if (Helling < 0 || Helling > 180)
                return false;

            DhGeElement KozijnLokatie = null;
            DhGeElement KozijnGat = null;
            DhGeElement GlasVlakken = null;

            if (KozijnLokatie != null && KozijnGat != null && GlasVlakken != null)
            {
                DhBasisGuidLijst BelemmeringenIdLijst = new DhBasisGuidLijst();
                DhBasisGuidLijst OverstekkenIdLijst = new DhBasisGuidLijst();
                List<DhGeElement> Belemmeringen = RegelgevingDataExtractor.GeefBelemmeringenGeometrieLijst(GebouwModel, BelemmeringenIdLijst);
                List<DhGeElement> Overstekken = RegelgevingDataExtractor.GeefOverstekkenGeometrieLijst(GebouwModel, OverstekkenIdLijst);
                if (Belemmeringen.Count > 0 || Overstekken.Count > 0)
                {
                    RegelgevingKozijnBerekeningen KozijnBerekeningen = new RegelgevingKozijnBerekeningen();
                    KozijnBerekeningen.KozijnLokatie = KozijnLokatie;
                    KozijnBerekeningen.KozijnGat = KozijnGat;
                    KozijnBerekeningen.GlasVlakken = GlasVlakken;
                    KozijnBerekeningen.Belemmeringen = Belemmeringen;
                    KozijnBerekeningen.Overstekken = Overstekken;
                    KozijnBerekeningen.HellingsHoek = Helling;
                    KozijnBerekeningen.VloerHoogte = 0.0;
                    KozijnBerekeningen.DoeKozijnBerekeningen();
                    HoogteBelemmering = KozijnBerekeningen.RelatieveBelemmeringsHoogte;
                    HoogteOverstek = KozijnBerekeningen.RelatieveOverstekHoogte;
                    BreedteBelemmering = KozijnBerekeningen.RelatieveBelemmeringsBreedte;
                }
                return true;
            }

            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, OnderdeelId, "relatieve breedte belemmering", out BreedteBelemmering);
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, OnderdeelId, "relatieve hoogte belemmering", out HoogteBelemmering);
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, OnderdeelId, "relatieve hoogte overstek", out HoogteOverstek);
            return false;
        }

        /// <summary>
        /// Shading factor for the solar-gain calculation. Unlike Bepaal_F_sh_ob, it has no cooling
        /// variant and does not replace the orientation of flat faces. The two factor situations
        /// and the two surface-above situations all use table 21.15 by slope and orientation,
        /// ignoring RelatieveWaarde. Only the side-wall cases use RelatieveWaarde, with the same
        /// overhang/obstruction flag pairs as before. Situations without a case return 1.0.
        /// </summary>
        public static double Bepaal_F_sh_ob_zon(BeschaduwingSituatieEnum SituatieBeschaduwing, double Helling, OrientatieEnum Orientatie, double RelatieveWaarde)
        {
            double RetourWaarde = 1.0;
            switch (SituatieBeschaduwing)
            {
                case BeschaduwingSituatieEnum.GeenBeschaduwing:
                    {
                        RetourWaarde = NEN7120.Tabel21_6.F_sh_ob_an();
                        break;
                    }
                case BeschaduwingSituatieEnum.BelemmeringMetBeschaduwingsFactor:
                case BeschaduwingSituatieEnum.OverstekMetBeschaduwingsFactor:
                case BeschaduwingSituatieEnum.OverstekVlakboven:
                case BeschaduwingSituatieEnum.OverstekVlakBovenEnBelemmering:
                    {
                        RetourWaarde = NEN7120.Tabel21_15.F_sh_ob(Helling, Orientatie);
                        break;
                    }
                case BeschaduwingSituatieEnum.OverstekMetScheidmuur:
                    {
                        RetourWaarde = NEN7120.Tabel21_12.F_sh_ob(RelatieveWaarde, true, false, Orientatie);
                        break;
                    }
                case BeschaduwingSituatieEnum.BelemmeringMetScheidmuur:
                    {
                        RetourWaarde = NEN7120.Tabel21_12.F_sh_ob(RelatieveWaarde, false, true, Orientatie);
                        break;
                    }
                case BeschaduwingSituatieEnum.OverstekOfBelemmeringMetScheidmuur:
                    {
                        RetourWaarde = NEN7120.Tabel21_12.F_sh_ob(RelatieveWaarde, true, true, Orientatie);
                        break;
                    }
            }
            return RetourWaarde;
        }

        /// <summary>
        /// Gives the energy carrier of a generator. An external heat source always counts as heat,
        /// whatever its 'energiedrager' property says. Any other generator is mapped from the text
        /// of that property, and an unlisted text gives the undetermined carrier.
        /// </summary>
        public static EnergiedragerEnum BepaalEnergiedragerOpwekker(DhGebouwModel.DhGebouwModel GebouwModel, Guid _OpwekkerId)
        {
            if (IsExterneWarmtelevering(GebouwModel, _OpwekkerId))
            {
                return EnergiedragerEnum.warmte;
            }
            else
            {
                string EnergieDrager_s = "";
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, _OpwekkerId, "energiedrager", out EnergieDrager_s);
                return VanStringNaarEnergiedrager(EnergieDrager_s);
            }
        }

        /// <summary>
        /// Returns true only for an element instance whose type text contains 'externe warmtebron',
        /// compared in lower case so any capitalisation matches. Any other instance kind gives
        /// false without reading its parts. The other outputs of GeefOnderdeelDeelObjecten are not
        /// used.
        /// </summary>
        public static bool IsExterneWarmtelevering(DhGebouwModel.DhGebouwModel GebouwModel, Guid _OpwekkerId)
        {
            if (GebouwModel.GeefInstantieType(_OpwekkerId) == DhDbKlasseEnum.OnderdeelDk)
            {
                string OnderdeelType = "";
                string DeelObjectType = "";
                string Subsysteem = "";
                string OnderdeelSubType;
                string DeelObjectSubType = "";
                GebouwModel.GeefOnderdeelDeelObjecten(_OpwekkerId, out OnderdeelType, out DeelObjectType, out Subsysteem, out OnderdeelSubType, out DeelObjectSubType);
                return (OnderdeelType.ToLower().Contains("externe warmtebron"));
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Maps a property text to an energy carrier by exact, case-sensitive comparison; two
        /// different texts each map to olie and to hout. Example: 'biomassa' gives hout, while
        /// 'Gas' or any unlisted text gives EnergiedragerOnbepaald.
        /// </summary>
        public static EnergiedragerEnum VanStringNaarEnergiedrager(string EnergiedragerStr)
        {
            EnergiedragerEnum EnergieDrager = EnergiedragerEnum.EnergiedragerOnbepaald;
            if (EnergiedragerStr == "gas")
            {
                EnergieDrager = EnergiedragerEnum.gas;
            }
            else if (EnergiedragerStr == "elektrisch")
            {
                EnergieDrager = EnergiedragerEnum.elektriciteit;
            }
            else if (EnergiedragerStr == "olie" || EnergiedragerStr == "vloeibare brandstof")
            {
                EnergieDrager = EnergiedragerEnum.olie;
            }
            else if (EnergiedragerStr == "hout" || EnergiedragerStr == "biomassa")
            {
                EnergieDrager = EnergiedragerEnum.hout;
            }
            else if (EnergiedragerStr == "warmte")
            {
                EnergieDrager = EnergiedragerEnum.warmte;
            }
            else if (EnergiedragerStr == "koude")
            {
                EnergieDrager = EnergiedragerEnum.koude;
            }
            return EnergieDrager;
        }

        /// <summary>
        /// Classifies a generator as a heating appliance type from its element type, subsystem text
        /// and labels; Toestel stays undetermined when no rule matches. EnergieDrager is only
        /// consulted for heat pumps and can come from BepaalEnergiedragerOpwekker for the same
        /// generator.
        /// </summary>
        public static void BepaalToestelVerwarming(DhGebouwModel.DhGebouwModel GebouwModel, Guid OpwekkerId, EnergiedragerEnum EnergieDrager, out VerwarmingstoestelEnum Toestel)
        {
            Toestel = VerwarmingstoestelEnum.VerwarmingstoestelOnbepaald;

            string OnderdeelType = "";
            string DeelObjectType = "";
            string Subsysteem = "";
            string OnderdeelSubType = "";
            string DeelObjectSubType = "";
            GebouwModel.GeefOnderdeelDeelObjecten(OpwekkerId, out OnderdeelType, out DeelObjectType, out Subsysteem, out OnderdeelSubType, out DeelObjectSubType);
            // Boilers and air-heating units are sorted by subsystem text, and the order of the
            // substring tests matters. The 'hr elektra' test must come before the plain 'hr' test,
            // which those texts would also pass, and a text containing both 'hr' and 'vr' counts
            // as HR. Example: 'HR elektra-ketel' gives ElektrischeVerwarming, and 'HR-ketel' with
            // HR-label 107 gives HR_107_Ketel.
            if (OnderdeelType.ToLower() == "cv combiketel" || OnderdeelType.ToLower() == "cv ketel" || OnderdeelType.ToLower() == "luchtverwarmingsunit")
            {
                if (Subsysteem.ToLower().Contains("hr elektra-ketel") || Subsysteem.ToLower().Contains("hr elektra ketel"))
                {
                    Toestel = VerwarmingstoestelEnum.ElektrischeVerwarming;
                }
                else if (Subsysteem.ToLower().Contains("hr"))
                {
                    string HRLabel = "";
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, OpwekkerId, "HR-label", out HRLabel);
                    // Only the exact labels 107 and 104 select a specific HR class; any other or
                    // unreadable label gives the generic HR boiler.
                    if (HRLabel.ToLower() == "107")
                    {
                        Toestel = VerwarmingstoestelEnum.HR_107_Ketel;
                    }
                    else if (HRLabel.ToLower() == "104")
                    {
                        Toestel = VerwarmingstoestelEnum.HR_104_Ketel;
                    }
                    else
                    {
                        Toestel = VerwarmingstoestelEnum.HRKetel;
                    }
                }
                else if (Subsysteem.ToLower().Contains("vr"))
                {
                    Toestel = VerwarmingstoestelEnum.VRKetel;
                }
                else if (Subsysteem.ToLower().Contains("cr") || Subsysteem.ToLower().Contains("conventionele"))
                {
                    // 'cr' or 'conventionele' gives a conventional boiler. A subsystem that
                    // matches none of these tests leaves the type undetermined.
                    Toestel = VerwarmingstoestelEnum.CRKetel;
                }
            }
            else if (OnderdeelType.ToLower() == "warmtepomp" || OnderdeelType.ToLower() == "combiwarmtepomp")
            {
                // For heat pumps, a gas carrier means a gas heat pump; every other carrier, the
                // undetermined one included, gives an electric heat pump.
                if (EnergieDrager == EnergiedragerEnum.gas)
                {
                    Toestel = VerwarmingstoestelEnum.GasWarmtepomp;
                }
                else
                {
                    Toestel = VerwarmingstoestelEnum.ElektrischeWarmtepomp;
                }
            }
            else if (OnderdeelType.ToLower() == "warmwater toestel")
            {
                // For water heaters, a 'cw ketel' subsystem is HR_107 when the HRww-label flag
                // reads true and a generic HR boiler otherwise. Any other subsystem is treated as
                // a conventional boiler.
                if (Subsysteem.ToLower().Contains("cw ketel"))
                {
                    bool HRWWLabel = false;
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(GebouwModel, OpwekkerId, "HRww-label", out HRWWLabel);
                    if (HRWWLabel)
                    {
                        Toestel = VerwarmingstoestelEnum.HR_107_Ketel;
                    }
                    else
                    {
                        Toestel = VerwarmingstoestelEnum.HRKetel;
                    }
                }
                else
                {
                    Toestel = VerwarmingstoestelEnum.CRKetel;
                }
            }
        }
        #endregion

        /// <summary>
        /// Picks a roof face in the given zones for a solar panel area, returns its slope and
        /// orientation through the ref parameters, and reserves the needed area on that face. A
        /// face qualifies when its free area, Oppervlakte minus ReedsGebruikteOppervlakte, covers
        /// the need. The first qualifying flat face wins outright, replacing any sloped choice,
        /// gets slope 36 and orientation ZO_ZW, and ends the choice. Among sloped faces, a face
        /// replaces the current best when its orientation value is lower. When nothing qualifies,
        /// Helling and Orientatie keep the caller's values and no area is reserved.
        /// </summary>
        public static void  BepaalOptimaleHellingEnOrientatie(List<DhRekenZoneVast> RekenZones, double PaneelOppervlakte, ref double Helling, ref OrientatieEnum Orientatie)
        {
            // -1 and the undetermined orientation mark that no face has been chosen yet; they are
            // only copied out when one of the flags below is set.
            double BestBeschikbareHelling = -1;
            OptimaleOrientatieEnum BestBeschikbareOrientatie = OptimaleOrientatieEnum.OptimaleOrientatieOnbepaald;
            double OppervlakteNodig = 0.0;
            // LayoutVastgelegd means a flat face was taken and all later faces are skipped.
            // LayoutGevonden means a sloped candidate is held but may still be replaced.
            bool LayoutVastgelegd = false;
            bool LayoutGevonden = false;
            DhDakVlakVast GekozenDakvlak = null;
            double GekozenOppervlakteNodig = 0.0;

            foreach (DhRekenZoneVast RekenZone in RekenZones)
            {
                foreach (DhDakVlakVast DakVlak in RekenZone.DakVlakken)
                {
                    // Once a flat face is fixed, the loops keep running but skip every remaining
                    // face.
                    if (!LayoutVastgelegd)
                    {
                        OptimaleOrientatieEnum HuidigeOrientatie = NEN7120Data.Enumeratie.VanStringNaarOptimaleOrientatie(DakVlak.Orientatie.ToString());

                        bool PlatOfTegenVlak = Math.Abs(DakVlak.Helling) <= 5.0;
                        // Example: a panel area of 6 needs 6 on a sloped face and 2.50 * 6 / 1.50
                        // = 10 on a flat face.
                        OppervlakteNodig = PaneelOppervlakte;
                        if (PlatOfTegenVlak)
                        {
                            // Bij plat of tegenhangend dan meer oppervlakte tussen de panelen reserveren
                            OppervlakteNodig = ((2.50 * PaneelOppervlakte) / 1.50);
                        }
                        // controleer of het vlak voldoende beschikbare oppervlakte heeft
                        if ((DakVlak.Oppervlakte - DakVlak.ReedsGebruikteOppervlakte) >= OppervlakteNodig)
                        {
                            if (PlatOfTegenVlak)
                            {
                                BestBeschikbareHelling = 36.0;
                                BestBeschikbareOrientatie = OptimaleOrientatieEnum.ZO_ZW;
                                LayoutVastgelegd = true;
                                GekozenDakvlak = DakVlak;
                                GekozenOppervlakteNodig = OppervlakteNodig;
                            }
                            else if (HuidigeOrientatie != OptimaleOrientatieEnum.OptimaleOrientatieOnbepaald && DakVlak.Helling > 5.0 && DakVlak.Helling <= 90.0)
                            {
                                // A candidate replaces the current best only with a strictly lower
                                // value, so on a tie the earlier face stays. Only faces steeper
                                // than 5 and at most 90 degrees with a known orientation are
                                // compared.
                                if ((HuidigeOrientatie - BestBeschikbareOrientatie) < 0) // pak orientatie die het dichtst bij zuid gericht
                                {
                                    BestBeschikbareOrientatie = HuidigeOrientatie;
                                    BestBeschikbareHelling = DakVlak.Helling;
                                    LayoutGevonden = true;
                                    GekozenDakvlak = DakVlak;
                                    GekozenOppervlakteNodig = OppervlakteNodig;
                                }
                            }
                        }                        
                    }
                }
            }
            if(LayoutVastgelegd ||LayoutGevonden )
            {
                // Results are written only when a face was chosen. The chosen face's used area
                // grows by the reserved amount, so a later call with the same zones sees less free
                // area on that face.
                Helling = BestBeschikbareHelling;
                // The chosen optimal-orientation value is converted through its name into the
                // general orientation enum.
                Orientatie = Enumeratie.VanStringNaarOrientatie(BestBeschikbareOrientatie.ToString());
                GekozenDakvlak.ReedsGebruikteOppervlakte += GekozenOppervlakteNodig;
            }
        }
    }
}
