
/*
 * Static lookup tables turn a room's heating type, thermal mass, room type, ventilation system,
 * building description or numeric input into a design coefficient for a heat-loss calculation.
 * Each method is a self-contained lookup that shares no state and needs no call order, so callers
 * can use any of them directly. Most lookups switch on an enum or test numeric bands from smallest
 * to largest, where the first band that fits wins. The string-based lookups lower-case the text
 * and test for substrings in a fixed order, so the order of the checks decides the result. Only
 * the infiltration lookup calls out, handing a bracket of table points to
 * Formules.InterpoleerLineair.
 */
using System;
using System.Linq;

namespace Regelgeving.ISSO51
{
    /// <summary>
    /// Every member is static and returns a value without changing anything, so the class can be
    /// called from anywhere in the calculation.
    /// </summary>
    public static class Tables
    {
        #region 2.2 Transmissie verliezen door de vloer

        public static double Table_2_2_DT1(RoomHeatingType HeatingType)
        {
            // An enum value not listed here gets 4 from the default branch, the same as Local.
            switch (HeatingType)
            {
                case RoomHeatingType.Local:
                    return 4;
                case RoomHeatingType.RadiatorHT:
                case RoomHeatingType.Ceiling:
                case RoomHeatingType.FloorAndRadiatorHT:
                    return 3;
                case RoomHeatingType.RadiatorLT:
                case RoomHeatingType.Wall:
                case RoomHeatingType.FloorAndRadiatorLT:
                    return 2;
                case RoomHeatingType.Base:
                case RoomHeatingType.FloorAndWall:
                    return 1;
                case RoomHeatingType.Floor:
                case RoomHeatingType.ConcreteCoreActivation:
                    return 0;
                case RoomHeatingType.FanDrivenRadiator:
                    return 0.5;
                default:
                    return 4;
            }
        }

        /// <summary>
        /// Tabel 2.2 gekozen ontwerptemperatuurverschillen (DT) bij verwarming met een radiator boven de vloer
        /// </summary>
        public static double Table_2_2_DT2(RoomHeatingType HeatingType)
        {
            // Values not listed get -1, which is the same result as the radiator and local group.
            switch (HeatingType)
            {
                case RoomHeatingType.Local:
                case RoomHeatingType.RadiatorHT:
                case RoomHeatingType.RadiatorLT:
                case RoomHeatingType.Wall:
                case RoomHeatingType.Base:
                    return -1;
                case RoomHeatingType.Ceiling:
                case RoomHeatingType.FloorAndRadiatorHT:
                case RoomHeatingType.FloorAndRadiatorLT:
                case RoomHeatingType.Floor:
                case RoomHeatingType.FloorAndWall:
                case RoomHeatingType.ConcreteCoreActivation:
                case RoomHeatingType.FanDrivenRadiator:
                    return 0;
                default:
                    return -1;
            }
        }

        /// <summary>
        /// Tabel 2.2 gekozen ontwerptemperatuurverschillen (DT) bij verwarming met een radiator boven de vloer
        /// </summary>
        public static double Table_2_2_DTv(RoomHeatingType HeatingType, double Rc)
        {
            // Only the wall, floor and core-activation group depends on Rc, and the rest give 0.
            switch (HeatingType)
            {
                case RoomHeatingType.Local:
                case RoomHeatingType.RadiatorHT:
                case RoomHeatingType.RadiatorLT:
                case RoomHeatingType.Ceiling:
                case RoomHeatingType.Base:
                case RoomHeatingType.FloorAndRadiatorHT:
                case RoomHeatingType.FanDrivenRadiator:
                    return 0;
                case RoomHeatingType.Wall:
                case RoomHeatingType.FloorAndRadiatorLT:
                case RoomHeatingType.Floor:
                case RoomHeatingType.FloorAndWall:
                case RoomHeatingType.ConcreteCoreActivation:
                    // The test is strictly less than, so Rc = 3.5 already gives -0.5 and Rc = 3.49
                    // gives -1.
                    return Rc < 3.5 ? -1 : -0.5;
                default:
                    return 0;
            }
        }
        #endregion

        #region 2.3 Bouwkundige detaillering
        /// <summary>
        /// Tabel -: Keuze van de effectieve soortelijke warmtecapaciteit op basis van de aanwezige beoogde warmteopberging
        /// </summary>
        public static double Table_2_3_c_eff(ThermalMassType ThermalMass)
        {

            // A thermal mass value outside Light, Medium and Heavy gives 0, which zeroes any
            // product built from this capacity.
            switch (ThermalMass)
            {
                case ThermalMassType.Light:
                    return 15;
                case ThermalMassType.Medium:
                    return 50;
                case ThermalMassType.Heavy:
                    return 75;
                default:
                    return 0;
            }
        }
        #endregion

        #region 2.4 Correctiefactor rekening houdend met verschillen in omgevingstemperatuur
        /// <summary>
        /// Tabel 2.4 Correctiefactor rekening houdend met verschillen in omgevingstemperatuur
        /// </summary>
        public static double Table_2_4_f_k(RoomType Room)
        {
            // Only Basement, TrafficSpace, Conservatory, Crawlspace and StorageRoom get a non-zero
            // factor.
            switch (Room)
            {
                case RoomType.Basement:
                    return 0.5;
                case RoomType.TrafficSpace:
                case RoomType.Conservatory:
                case RoomType.Crawlspace:
                    return 0.8;
                case RoomType.StorageRoom:
                    return 1;
                case RoomType.LivingRoom:
                case RoomType.Bedroom:
                case RoomType.Kitchen:
                case RoomType.Toilet:
                case RoomType.ToiletRoom:
                case RoomType.Bathroom:
                // The listed heated rooms share this default, so they and any unlisted room type
                // all get 0.
                default:
                    return 0;
            }
        }
        #endregion

        #region 2.7 Opwarmtoeslag voor warmteopwekkers met accumulatievermogen

        /// <summary>
        /// Tabel 2.7 Opwarmtoeslag voor warmteopwekkers met accumulatievermogen
        /// </summary>
        public static double Table_2_7_c_z(string CertaintyClass, int AdjacentDwellings)
        {
            // ToLower makes "B" and "b" equivalent, and a null class string throws before any case
            // is tested.
            switch (CertaintyClass.ToLower())
            {
                case "a":
                    return 1;
                case "b":
                    // Only 1 and 3 are matched exactly here, so 2, 0 or any larger count all fall
                    // through to 0.5.
                    if (AdjacentDwellings == 1) return 1;
                    else if (AdjacentDwellings == 3) return 0.66;
                    else return 0.5;
                case "c":
                    // Counts are checked as 1, 2 and 3 in turn; for example, 4 or 0 neighbours
                    // give 0.25.
                    if (AdjacentDwellings == 1) return 1;
                    else if (AdjacentDwellings == 2) return 0.5;
                    else if (AdjacentDwellings == 3) return 0.33;
                    else return 0.25;
                case "d":
                    return 0;
            }

            // Reached only when the lowered class is not a, b, c or d, so an unknown class is
            // treated like class a.
            return 1;
        }

        #endregion

        #region 4.3 Luchtdichtheid gebouwschil
        /// <summary>
        /// Tabel 4.3 Invloed gevelconfiguratie op de infiltratiecoëfficiënt
        /// </summary>
        public static double Table_4_3_z(FacadeInfiltrationType FacadeInfiltration)
        {
            // An unknown facade configuration gets the same 1 as NonOpposingFacades.
            switch (FacadeInfiltration)
            {
                case FacadeInfiltrationType.TwoOpposingFacades:
                    return 0.5;
                case FacadeInfiltrationType.NonOpposingFacades:
                    return 1;
                case FacadeInfiltrationType.Other:
                    return 0.7;
                default:
                    return 1;
            }
        }
        #endregion

        #region 4.4 Systeemspecifiek infiltratievermogen
        /// <summary>
        /// The method finds the table row for the ventilation system, then either takes a fixed end
        /// value or stores the two surrounding points (qv1, qis1) and (qv2, qis2) for the call at
        /// the end. For example, qv_10_kar = 0.4 under SystemA with Indoors and GrillesPresent both
        /// false selects the bracket 0.3 to 0.5 with values 0.00008 and 0.00010.
        /// </summary>
        public static double Table_4_4_qis(double qv_10_kar, RoomVentilationSystemType VentilationType, Boolean Indoors, Boolean GrillesPresent)
        {
            //Gemakshalve worden Q_v_10,kar waardes uit de tabel gehaald m.b.v. interpolatie
            double qis = 0;
            double qis2 = 0, qis1 = 0, qv1 = 0, qv2 = 0;



            // Systems A, B and C share one row, and that row only fills values when Indoors and
            // GrillesPresent are both false.
            if (VentilationType == RoomVentilationSystemType.SystemA_Natural || VentilationType == RoomVentilationSystemType.SystemB_MechanicalSupply || VentilationType == RoomVentilationSystemType.SystemC_MechanicalDrain)
            {
                // When either flag is true, qis and the bracket all stay 0, and those zeros are
                // what reach the call below.
                if (!Indoors && !GrillesPresent)
                {
                    // Values at or below 0.3 are clamped to the first table value, and values
                    // above 2 are clamped to the last value in the final else.
                    if (qv_10_kar <= 0.3) //Gebruikt R3
                        qis = 0.00008;
                    else if (qv_10_kar <= 0.5)//Gebruikt R
                    {
                        qis1 = 0.00008;
                        qis2 = 0.00010;
                        qv1 = 0.3;
                        qv2 = 0.5;
                    }
                    else if (qv_10_kar <= 1)//Gebruikt R
                    {
                        qis1 = 0.00010;
                        qis2 = 0.00017;
                        qv1 = 0.5;
                        qv2 = 1;
                    }
                    else if (qv_10_kar <= 1.5)
                    {
                        qis1 = 0.00017;
                        qis2 = 0.00026;
                        qv1 = 1;
                        qv2 = 1.5;
                    }
                    else if (2 >= qv_10_kar)
                    {
                        qis1 = 0.00026;
                        qis2 = 0.00039;
                        qv1 = 1.5;
                        qv2 = 2;
                    }
                    else
                    {
                        qis = 0.00039;
                    }
                }
            }
            else if (VentilationType == RoomVentilationSystemType.SystemD_CentrallyBalanced)
            {
                // Because SystemD is caught here, its row ends at 0.5, and any larger value is
                // clamped to 0.00012.
                if (qv_10_kar <= 0.3)//Gebruikt R3 (0.3)
                    qis = 0.00010;
                else if (qv_10_kar <= 0.5)//Gebruikt R (0.3, 0.5)
                {
                    qis1 = 0.00010;
                    qis2 = 0.00012;
                    qv1 = 0.3;
                    qv2 = 0.5;
                }
                else
                    qis = 0.00012;
            }
            else if (VentilationType == RoomVentilationSystemType.SystemD_CentrallyBalanced || VentilationType == RoomVentilationSystemType.SystemE_DecentrallyBalanced)
            {
                // This branch is the one that SystemE reaches, and its row runs up to 1 before
                // clamping at 0.00019.
                if (qv_10_kar <= 0.3)//Gebruikt R3 (0.3)
                    qis = 0.00010;
                else if (qv_10_kar <= 0.5)//Gebruikt R (0.3, 0.5)
                {
                    qis1 = 0.00010;
                    qis2 = 0.00012;
                    qv1 = 0.3;
                    qv2 = 0.5;
                }
                else if (qv_10_kar <= 1)//Gebruikt R (0.5, 1)
                {
                    qis1 = 0.00012;
                    qis2 = 0.00019;
                    qv1 = 0.5;
                    qv2 = 1;
                }
                else
                    qis = 0.00019;
            }
            // A fixed table value is always positive, so only the bracketed cases and the all-zero
            // cases reach the call.
            if (qis <= 0)
                qis = Formules.InterpoleerLineair(qv_10_kar, qv1, qv2, qis1, qis2);
            return qis;

        }
        #endregion

        #region 4.6 Infiltratiefactor op jaarbasis
        /// <summary>
        /// Tabel 4.6 Infiltratiefactor op jaarbasis
        /// </summary>
        public static double Table_4_6_f_inf(RoomVentilationSystemType VentilationType)
        {
            // An unlisted ventilation system gets 0, which removes infiltration from any product
            // this factor feeds.
            switch (VentilationType)
            {
                case RoomVentilationSystemType.SystemA_Natural:
                    return 0.8;
                case RoomVentilationSystemType.SystemB_MechanicalSupply:
                    return 0.85;
                case RoomVentilationSystemType.SystemC_MechanicalDrain:
                    return 1;
                case RoomVentilationSystemType.SystemD_CentrallyBalanced:
                    return 1.15;
                case RoomVentilationSystemType.SystemE_DecentrallyBalanced:
                    return 1.08;
                default:
                    return 0;
            }
        }
        #endregion

        #region 4.7 Specifiek luchtlek van een gebouw in situaties waarbij deze minder dan 100 Wm2K/W bedraagt
        /// <summary>
        /// Het specifieke luchtlek van het gebouw zelf wordt bepaald o.a. op basis van het bouwjaar
        /// </summary>
        internal static double Table_4_7_q_i_spec(ISSO51Building Building)
        {
            // This starting value is replaced on every path below.
            double v_woning = 1.00;

            // When CompliesWithRegulations is set, the renovation year replaces the construction
            // year for all the period thresholds.
            int construction_cute = Building.ConstructionYear;
            if (Building.CompliesWithRegulations) construction_cute = Building.RenovationYear;

            // Each branch maps the year into three periods: before 1970, 1970 to 1979, and 1980
            // onward. For example, 1975 picks the middle value. Because the multilayer test comes
            // first, a description that contains both "meerlaags" and "hellend" uses the
            // multilayer values.
            if (Building.BuildingImplementationType.ToLower().Contains("meerlaags"))
            {
                // These subtype comparisons use exact, case-sensitive equality, unlike the lowered
                // Contains tests on the implementation type, so "Tussen midden" falls to the final
                // else.
                if (Building.BuildingSubType == "tussen midden" || Building.BuildingSubType == "tussen vloer")
                {
                    v_woning = construction_cute < 1970 ? 0.0022 :
                        construction_cute < 1980 ? 0.0014 :
                            0.0010;
                }
                else if (Building.BuildingSubType == "hoek vloer" || Building.BuildingSubType == "hoek midden")
                {
                    v_woning = construction_cute < 1970 ? 0.0028 :
                        construction_cute < 1980 ? 0.0018 :
                            0.0012;
                }
                else if (Building.BuildingSubType == "tussen dak")
                {
                    v_woning = construction_cute < 1970 ? 0.0026 :
                        construction_cute < 1980 ? 0.0017 :
                            0.0011;
                }
                else
                {
                    v_woning = construction_cute < 1970 ? 0.0030 :
                        construction_cute < 1980 ? 0.0020 :
                            0.0013;
                }
            }
            else if (Building.BuildingImplementationType.ToLower().Contains("half plat") || Building.BuildingImplementationType.ToLower().Contains("hellend"))
            {
                // "tussen" is tested before "vrijstaand", so a description that contains both gets
                // the terraced values.
                if (Building.BuildingImplementationType.ToLower().Contains("tussen"))
                {
                    v_woning = construction_cute < 1970 ? 0.0043 :
                        construction_cute < 1980 ? 0.0028 :
                            0.0019;
                }
                else if (Building.BuildingImplementationType.ToLower().Contains("vrijstaand") && Building.BuildingImplementationType.ToLower().Contains("hellend dak"))
                {
                    // This branch needs both "vrijstaand" and "hellend dak", so a detached
                    // half-flat roof falls to the else, where the values are 0.0052, 0.0034 and
                    // 0.0023.
                    v_woning = construction_cute < 1970 ? 0.0060 :
                        construction_cute < 1980 ? 0.0039 :
                            0.0027;
                }
                else
                {
                    v_woning = construction_cute < 1970 ? 0.0052 :
                        construction_cute < 1980 ? 0.0034 :
                            0.0023;
                }
            }
            else
            {
                // These are descriptions that mention neither "meerlaags", "half plat" nor
                // "hellend", and the same "tussen" before "vrijstaand" order applies.
                if (Building.BuildingImplementationType.ToLower().Contains("tussen"))
                {
                    v_woning = construction_cute < 1970 ? 0.0030 :
                        construction_cute < 1980 ? 0.0020 :
                            0.0013;
                }
                else if (Building.BuildingImplementationType.ToLower().Contains("vrijstaand"))
                {
                    v_woning = construction_cute < 1970 ? 0.0042 :
                        construction_cute < 1980 ? 0.0027 :
                            0.0019;
                }
                else
                {
                    v_woning = construction_cute < 1970 ? 0.0036 :
                        construction_cute < 1980 ? 0.0024 :
                            0.0016;
                }
            }
            return v_woning;
        }
        #endregion

        #region 4.8 Ventilatie eisen per ruimte
        /// <summary>
        /// Only the four listed room types have a requirement; every other type gives 0.
        /// </summary>
        public static double Table_4_8_qv_req(RoomType type)
        {
            switch (type)
            {
                case RoomType.LivingRoom:
                case RoomType.Bedroom:
                case RoomType.Kitchen:
                case RoomType.LivingRoomKitchen:
                    return 0.9;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Bathroom needs twice the living-room value and the kitchen types need three times it,
        /// while unlisted rooms give 0.
        /// </summary>
        public static double Table_4_8_qv_min(RoomType type)
        {
            switch (type)
            {
                case RoomType.LivingRoom:
                case RoomType.Bedroom:
                case RoomType.ToiletRoom:
                    return 7;
                case RoomType.Bathroom:
                    return 14;
                case RoomType.LivingRoomKitchen:
                case RoomType.Kitchen:
                    return 21;
                default:
                    return 0;
            }
        }
        #endregion

        #region 4.9 Vermogensreductie ten behoeve van nachtverlaging
        /// <summary>
        /// Tabel 4.9 Vereist vermogen
        /// </summary>
        public static double Table_4_9_P(double Reduction, ThermalMassType BuildingMass, double HeatUpTime)
        {
            // 53 is the result whenever HeatUpTime is above 4 or Reduction is above 3, because no
            // band then assigns p.
            double p = 53;
            // Heat-up bands are 0.5, 1, 2, 3 and 4, and the first band that fits wins. Inside each
            // band, Reduction is tested against 1, 1.5, 2, 2.5 and 3. For example, HeatUpTime 1.5
            // and Reduction 1.2 land in the 2 band and the 1.5 row, giving 17 for Heavy and 10
            // otherwise. Zero or negative inputs fall into the first bands.
            if (HeatUpTime <= 0.5)
            {
                if (Reduction <= 1)
                {
                    // Only Heavy takes the higher value, so Medium, Light and any other mass share
                    // the lighter column.
                    p = BuildingMass == ThermalMassType.Heavy ? 18 : 14;
                }
                else if (Reduction <= 1.5)
                {
                    p = BuildingMass == ThermalMassType.Heavy ? 27 : 22;
                }
                else if (Reduction <= 2)
                {
                    p = BuildingMass == ThermalMassType.Heavy ? 35 : 29;
                }
                else if (Reduction <= 2.5)
                {
                    p = BuildingMass == ThermalMassType.Heavy ? 44 : 37;
                }
                else if (Reduction <= 3)
                {
                    p = BuildingMass == ThermalMassType.Heavy ? 53 : 44;
                }
            }
            else if (HeatUpTime <= 1)
            {
                if (Reduction <= 1)
                {
                    p = BuildingMass == ThermalMassType.Heavy ? 14 : 10;
                }
                else if (Reduction <= 1.5)
                {
                    p = BuildingMass == ThermalMassType.Heavy ? 21 : 16;
                }
                else if (Reduction <= 2)
                {
                    p = BuildingMass == ThermalMassType.Heavy ? 28 : 21;
                }
                else if (Reduction <= 2.5)
                {
                    p = BuildingMass == ThermalMassType.Heavy ? 36 : 27;
                }
                else if (Reduction <= 3)
                {
                    p = BuildingMass == ThermalMassType.Heavy ? 43 : 32;
                }

            }
            else if (HeatUpTime <= 2)
            {
                if (Reduction <= 1)
                {
                    p = BuildingMass == ThermalMassType.Heavy ? 11 : 7;
                }
                else if (Reduction <= 1.5)
                {
                    p = BuildingMass == ThermalMassType.Heavy ? 17 : 10;
                }
                else if (Reduction <= 2)
                {
                    p = BuildingMass == ThermalMassType.Heavy ? 22 : 13;
                }
                else if (Reduction <= 2.5)
                {
                    p = BuildingMass == ThermalMassType.Heavy ? 28 : 17;
                }
                else if (Reduction <= 3)
                {
                    p = BuildingMass == ThermalMassType.Heavy ? 33 : 21;
                }

            }
            else if (HeatUpTime <= 3)
            {
                if (Reduction <= 1)
                {
                    p = BuildingMass == ThermalMassType.Heavy ? 10 : 5;
                }
                else if (Reduction <= 1.5)
                {
                    p = BuildingMass == ThermalMassType.Heavy ? 15 : 8;
                }
                else if (Reduction <= 2)
                {
                    p = BuildingMass == ThermalMassType.Heavy ? 19 : 10;
                }
                else if (Reduction <= 2.5)
                {
                    p = BuildingMass == ThermalMassType.Heavy ? 23 : 13;
                }
                else if (Reduction <= 3)
                {
                    p = BuildingMass == ThermalMassType.Heavy ? 27 : 15;
                }

            }
            else if (HeatUpTime <= 4)
            {
                if (Reduction <= 1)
                {
                    p = BuildingMass == ThermalMassType.Heavy ? 9 : 4;
                }
                else if (Reduction <= 1.5)
                {
                    p = BuildingMass == ThermalMassType.Heavy ? 13 : 6;
                }
                else if (Reduction <= 2)
                {
                    p = BuildingMass == ThermalMassType.Heavy ? 17 : 8;
                }
                else if (Reduction <= 2.5)
                {
                    p = BuildingMass == ThermalMassType.Heavy ? 21 : 11;
                }
                else if (Reduction <= 3)
                {
                    p = BuildingMass == ThermalMassType.Heavy ? 25 : 13;
                }
            }
            // The bands are not interpolated, so a Reduction of 1.01 already uses the 1.5 row.
            return p;
        }

        #endregion

        #region NTA8800
        /// <summary>
        /// Bouwperiode van de woning. Na het jaar 2000, f_y=0.7 
        /// </summary>
        internal static double NTA8800_11_13_f_y(int ConstructionYear)
        {
            // Each threshold is strictly less than, so 1995 gives 1.5, 2000 gives 1.0, and 2010 or
            // later gives 0.7.
            return ConstructionYear < 1970 ? 3.0
                : ConstructionYear < 1980 ? 2.5
                : ConstructionYear < 1990 ? 2.0
                : ConstructionYear < 2000 ? 1.5
                : ConstructionYear < 2010 ? 1.0
                : 0.7;
        }

        /// <summary>
        /// The text is matched case-insensitively by substring, and the multilayer test is checked
        /// first.
        /// </summary>
        public static double NTA8800_11_14_q_v10_spec_reken(string Implementation)
        {
            double inf = 1;
            // "half plat" also contains "plat", so it gives 0.7, while only descriptions with
            // "deels plat" are excluded from that value.
            if (Implementation.ToLower().Contains("meerlaags"))
                inf = 0.5;
            else if (Implementation.ToLower().Contains("plat") && !Implementation.ToLower().Contains("deels plat"))
                inf = 0.7;
            return inf;
        }


        /// <summary>
        /// Geniet voorkeur over informatie over het algemeen type
        /// </summary>
        public static double NTA8800_11_14_f_type(string SubType, string Implementation)
        {
            // For non-multilayer dwellings, only the implementation text is read and SubType is
            // ignored. "tussen" or "rij" is checked before "hoek" or "2onder1", so the first match
            // decides. For example, a detached dwelling without "deels plat" gets 1.4.
            if (!Implementation.ToLower().Contains("meerlaags"))
            {
                if (Implementation.ToLower().Contains("tussen") || Implementation.ToLower().Contains("rij")) return 1;
                if (Implementation.ToLower().Contains("hoek") || Implementation.ToLower().Contains("2onder1")) return 1.2;
                if (Implementation.ToLower().Contains("vrijstaand") && Implementation.ToLower().Contains("deels plat")) return 1.2;
                return 1.4;
            }
            else
            {
                // For multilayer dwellings, only SubType decides, with "vloer" tested before
                // "midden" and before "dak". Inside each group, "tussen" is tested before "hoek".
                // For example, "hoek dak" gives 1.4 and "dak" alone gives 1.3.
                if (SubType.ToLower().Contains("vloer"))
                {
                    if (SubType.ToLower().Contains("tussen"))
                        return 1;
                    else if (SubType.ToLower().Contains("hoek"))
                        return 1.3;
                    else
                        return 1.1;
                }
                else if (SubType.ToLower().Contains("midden"))
                {
                    if (SubType.ToLower().Contains("tussen"))
                        return 1;
                    else if (SubType.ToLower().Contains("hoek"))
                        return 1.3;
                    else
                        return 1.2;
                }
                else if (SubType.ToLower().Contains("dak"))
                {
                    if (SubType.ToLower().Contains("tussen"))
                        return 1.2;
                    else if (SubType.ToLower().Contains("hoek"))
                        return 1.4;
                    else
                        return 1.3;
                }
            }
            // Reached only for a multilayer dwelling whose subtype contains none of "vloer",
            // "midden" or "dak".
            return 1.2;
        }

        #endregion



    }
}
