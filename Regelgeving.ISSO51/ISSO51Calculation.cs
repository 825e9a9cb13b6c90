/*
 * Computes a building's design heating load room by room and writes every intermediate result back
 * onto the shared Building, its rooms and their envelope parts. CalculateBuildingHeatingCapacity
 * drives the sequence: it syncs the building temperature correction, settles the outside
 * temperature, solves temperatures of unheated inside rooms, then runs per-room transmission,
 * outside-air and additional losses, an optional limited-operating-time addition, and the building
 * outside-air loss, and sums them into Phi_source. The order matters because later steps read
 * fields set by earlier ones: f factors read neighbour T_i, the building outside-air loss sums
 * Room.H_i, and heated-surface additions scale Room.Phi_HL.
 */
using Regelgeving.CommonData;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;

namespace Regelgeving.ISSO51 {
    public class ISSO51Calculation {
        /// <summary>
        /// Starts with a new, empty ISSO51Building so the calculation methods have a building to
        /// read and write.
        /// </summary>
        public ISSO51Calculation() {
            Building = new ISSO51Building();
        }

        /// <summary>
        /// Uses the supplied building directly; every result the methods compute is written onto
        /// it.
        /// </summary>
        public ISSO51Calculation(ISSO51Building BuildingSource) {
            Building = BuildingSource;
        }

        /// <summary>
        /// Shared state for all methods: inputs are read from it and results such as T_e, Phi_ven
        /// and Phi_source, plus per-room and per-part fields, are stored on it.
        /// </summary>
        public ISSO51Building Building { get; set; }

        /// <summary>
        /// Passing T_e fixes the outside temperature; leaving it null derives the design outside
        /// temperature from building mass, volume and specific heat loss.
        /// </summary>
        public double CalculateBuildingHeatingCapacity(double? T_e = null) {
            //1. Berekeningsbuitentemperatuur T_e
            double T_i = Building.DesignSetpointTemperature;
            // Theta_e0 is the fixed base outside temperature from Constants (-10); it also goes to
            // the additional-demand step below instead of the adjusted Building.T_e.
            double Theta_e0 = Constants.T_e_0;
            // This thermal-bridge surcharge is used only when deriving the design outside
            // temperature; room losses use each part's own DU_TB.
            double DU_TB = 0.1;

            //syncronise DT_v to current infiltration
            Building.Delta_Theta_v = DetermineBuildingTemperatureCorrection();

            // Delta_Theta_v must be stored before this point because the design temperature
            // calculation takes it as its DT argument.
            if(T_e == null) {
                Building.T_e = DetermineDesignOutsideTemperature(T_i, Theta_e0, Building.Delta_Theta_v, DU_TB);
            } else {
                Building.T_e = T_e.Value;
            }

            // Unheated inside rooms get T_i from a heat balance before any transmission is
            // computed, because f factors of neighbouring rooms read these T_i values. The balance
            // only uses neighbours that are heated, so the order in which unheated rooms are
            // solved does not change the result.
            foreach(ISSO51Room Room in Building.Rooms.Values.Where(x => x.IsInside && !x.IsHeated)) {
                Room.T_i = CalculateRoomTemperatureUsingHeatBalance(Room, Building.T_e, null);
            }

            //2. Door ventilatieverliezen berekende warmtebehoeften
            double Phi_T_total = 0;
            // Phi_add_total collects the additional demand per room; Phi_gain_total is subtracted
            // in the final sum.
            double Phi_add_total = 0;
            double Phi_gain_total = 0;
            // Each pass recomputes transmission and outside-air loss for the room, which also
            // stores Room.H_i, Phi_vent and Phi_V that later steps read.
            foreach(ISSO51Room Room in Building.Rooms.Values) {
                CalculateRoomHeatLossTransmission(Room, Building.T_e, 1);
                // Losses to unheated surrounding rooms (Phi_T_iaBE) only enter the total when the
                // building has an individual heating system.
                Phi_T_total += Room.Phi_T_ie + Room.Phi_T_ia + Room.Phi_T_iae + Room.Phi_T_ig;
                Phi_T_total += Building.IndividualHeatingSystem ? Room.Phi_T_iaBE : 0;

                CalculateRoomHeatLossOutsideAir(Room, Building.T_e, 1);
                // Phi_HL must be set before the next line, because the heated-surfaces addition is
                // a fraction of Room.Phi_HL. Room.Phi_hu here is whatever the room already holds,
                // since it is only recomputed further down.
                Room.Phi_HL = Formulas.Phi_HL_i(Room.Phi_T, Room.Phi_V, Room.Phi_hu, Room.Phi_gain);
                Phi_add_total += CalculateRoomAdditionalHeatingDemand(Room, Theta_e0);
            }

            double Phi_hu_hat_total = 0;
            // The limited-operating-time addition runs after the room loop because it reads each
            // room's Phi_T, Phi_V and Phi_vent from that loop.
            if(Building.CalculateAdditionLimitedOperatingTime) {
                Phi_hu_hat_total = CalculateRoomsAdditionLimitedOperatingTime(Building.T_e);
            }

            // Must follow the room loop: the building outside-air loss sums the Room.H_i values
            // that infiltration stored there.
            Building.Phi_ven = CalculateBuildingHeatLossOutsideAir(T_i, Building.T_e, Building.Delta_Theta_v, 1);

            //totaal
            Building.Phi_source = Phi_T_total + Building.Phi_ven + Phi_hu_hat_total + Phi_add_total - Phi_gain_total;
            return Building.Phi_source;
        }


        /// <summary>
        /// Looks up Table 2.2 with the heating type of the first living room (Unknown if there is
        /// none) and the area-weighted mean Rc of exterior parts with Rc above zero. Example: 10 m2
        /// at Rc 3 and 30 m2 at Rc 5 give (30 + 150) / 40 = 4.5.
        /// </summary>
        private double DetermineBuildingTemperatureCorrection() {
            double Delta_Theta_v = 0.0;

            RoomHeatingType roomHeatingType = RoomHeatingType.Unknown;
            var livingRoom = Building.Rooms.Values.FirstOrDefault(r => r.Type == RoomType.LivingRoom || r.Type == RoomType.LivingRoomKitchen);
            if(livingRoom != null) {
                roomHeatingType = livingRoom.HeatingType;
            }

            double sumExternalRcAreas = Building.Rooms.Values.SelectMany(r => r.EnvelopeParts.Where(x => x.AdjacentTo == BegrenzingTypeEnum.Exterior && x.Rc > 0)).Sum(x => x.A * x.Rc);
            double sumExternalAreas = Building.Rooms.Values.SelectMany(r => r.EnvelopeParts.Where(x => x.AdjacentTo == BegrenzingTypeEnum.Exterior && x.Rc > 0)).Sum(x => x.A);
            double ratio = 0;
            // With no qualifying exterior area the ratio stays 0 rather than dividing by zero.
            if(sumExternalAreas > 0) {
                ratio = sumExternalRcAreas / sumExternalAreas;
            }

            Delta_Theta_v = Tables.Table_2_2_DTv(roomHeatingType, ratio);
            return Delta_Theta_v;
        }



        /// <summary>
        /// Net need is the room heat loss minus the gain from CalculateRoomHeatGain, which returns
        /// 0, so the result equals the heat loss.
        /// </summary>
        public double CalculateRoomEnergyNeeds(ISSO51Room Room, double OutsideTemperature, double Period) {
            double Phi_HL = CalculateRoomHeatLoss(Room, OutsideTemperature, Period);
            double Phi_gain = CalculateRoomHeatGain();

            return Phi_HL - Phi_gain;

        }

        /// <summary>
        /// A room id that is missing or belongs to a room that is not inside yields 0 instead of an
        /// exception.
        /// </summary>
        public double CalculateRoomEnergyNeeds(System.Guid RoomId, double OutsideTemperature, double Period) {
            if(Building.Rooms.ContainsKey(RoomId) && Building.Rooms[RoomId].IsInside) {
                return CalculateRoomEnergyNeeds(Building.Rooms[RoomId], OutsideTemperature, Period);
            }
            return 0;
        }

        private static double CalculateRoomHeatGain() {
            double Phi_gain_vloer = 0;
            double Phi_gain_tap = 0;
            return Phi_gain_vloer + Phi_gain_tap;
        }

        /// <summary>
        /// Unlike the building loop, this sums Phi_T, Phi_V and the stored Phi_hu directly and
        /// overwrites Room.Phi_HL with that sum.
        /// </summary>
        public double CalculateRoomHeatLoss(ISSO51Room Room, double OutsideTemperature, double Period = 1) {
            double Phi_T = CalculateRoomHeatLossTransmission(Room, OutsideTemperature, Period);
            double Phi_v = CalculateRoomHeatLossOutsideAir(Room, OutsideTemperature, Period);

            Room.Phi_HL = Phi_T + Phi_v + Room.Phi_hu;
            return Room.Phi_HL;
        }

        /// <summary>
        /// Solves the steady-state balance T_i = sum(H * T_adjacent) / sum(H) over envelope parts,
        /// infiltration and ventilation. Example without air terms: H 5 to outside at -10 and H 10
        /// to a heated neighbour at 20 give (-50 + 200) / 15 = 10. If no term has a positive H the
        /// result is based on 0.
        /// </summary>
        public double CalculateRoomTemperatureUsingHeatBalance(ISSO51Room Room, double T_e, double? DU_TB_override = null) {
            double T_i = 0;
            double H_total = 0;
            double Phi_total = 0;

            foreach(ISSO51EnvelopePart EnvelopePart in Room.EnvelopeParts) {//heat losses to neighbouring rooms are calculated at the neighbour, see A.3.3
                // Thermal-bridge surcharge precedence: the override, then the part's own DU_TB,
                // else 0; c_z defaults to 1.
                double DU_TB = DU_TB_override != null ? DU_TB_override.Value : EnvelopePart.DU_TB != null ? EnvelopePart.DU_TB.Value : 0;
                double c_z = EnvelopePart.c_z != null ? EnvelopePart.c_z.Value : 1;

                double T_adj = 0;
                double DT1 = 0;
                double DT2 = 0;
                double DT3 = 0;
                switch(EnvelopePart.AdjacentTo) {
                    case BegrenzingTypeEnum.OutsideSpace:
                        T_adj = Constants.T_me;
                        break;
                    case BegrenzingTypeEnum.Exterior:
                    case BegrenzingTypeEnum.OutsideAir:
                        T_adj = T_e;
                        // Because && binds tighter than ||, this matches floors, ceilings at any
                        // inclination and roofs inclined at most 15 degrees; floors take Room.DT2,
                        // the others Room.DT1.
                        if(EnvelopePart.PartType == EnvelopePartType.Floor || (EnvelopePart.PartType == EnvelopePartType.Ceiling || EnvelopePart.PartType == EnvelopePartType.Roof && EnvelopePart.Inclination <= 15)) {
                            DT2 = EnvelopePart.PartType == EnvelopePartType.Floor ? Room.DT2 : (EnvelopePart.PartType == EnvelopePartType.Ceiling || EnvelopePart.PartType == EnvelopePartType.Roof && EnvelopePart.Inclination <= 15) ? Room.DT1 : 0;
                        }
                        break;
                    // Only heated neighbours contribute: T_adj is their T_i plus DT2/DT3
                    // corrections, so a neighbour that is missing or unheated leaves T_adj and the
                    // corrections at 0.
                    case BegrenzingTypeEnum.Inside:
                        // An AdjacentRoomId that is not in Rooms is skipped, as in the branch
                        // below.
                        if(EnvelopePart.AdjacentRoomId != Guid.Empty && Building.Rooms.ContainsKey(EnvelopePart.AdjacentRoomId) && Building.Rooms[EnvelopePart.AdjacentRoomId].IsHeated) {
                            T_adj = Building.Rooms[EnvelopePart.AdjacentRoomId].T_i;
                            DT2 = EnvelopePart.PartType == EnvelopePartType.Floor ? Room.DT2 : EnvelopePart.PartType == EnvelopePartType.Ceiling ? Room.DT1 : 0;
                            DT3 = EnvelopePart.PartType == EnvelopePartType.Floor ? Room.DT1 : EnvelopePart.PartType == EnvelopePartType.Ceiling ? Room.DT2 : 0;
                        }
                        break;
                    case BegrenzingTypeEnum.UnheatedExterior:
                    case BegrenzingTypeEnum.UnheatedExteriorCrawlspace:
                    case BegrenzingTypeEnum.UnheatedSurroundingRoom:
                        // Unheated boundary types only contribute when the linked room exists and
                        // is heated; then its T_i is used with DT2 only.
                        if(EnvelopePart.AdjacentRoomId != Guid.Empty && Building.Rooms.ContainsKey(EnvelopePart.AdjacentRoomId) && Building.Rooms[EnvelopePart.AdjacentRoomId].IsHeated) {
                            T_adj = Building.Rooms[EnvelopePart.AdjacentRoomId].T_i;
                            DT2 = EnvelopePart.PartType == EnvelopePartType.Floor ? Room.DT2 : EnvelopePart.PartType == EnvelopePartType.Ceiling ? Room.DT1 : 0;
                        }
                        break;
                    default:
                        break;
                }

                double H_part_i = 0;
                // Parts bordering an outside space use the building-wide equivalent U values with
                // f fixed at 1; parts there other than floors and walls keep H at 0.
                if(EnvelopePart.AdjacentTo == BegrenzingTypeEnum.OutsideSpace) {
                    if(EnvelopePart.PartType == EnvelopePartType.Floor) {
                        H_part_i += Formulas.H_T_ig(EnvelopePart.A, Building.U_equiv_floor, EnvelopePart.f_gw, 1);
                    } else if(EnvelopePart.PartType == EnvelopePartType.Wall) {
                        H_part_i += Formulas.H_T_ig(EnvelopePart.A, Building.U_equiv_wall, EnvelopePart.f_gw, 1);
                    }
                } else {//h_b,tr
                    H_part_i = c_z * EnvelopePart.A * (EnvelopePart.U + DU_TB);//f = 1
                }
                // Equivalent to H * (T_adj + DT2 + DT3), the part's weighted adjacent temperature.
                double Phi_part = H_part_i * DT2 + H_part_i * (T_adj + DT3);
                // A part whose term is exactly 0 is left out of H_total as well, so it does not
                // pull the mean towards 0; this also drops a real part whose adjacent temperature
                // sums to exactly 0.
                if(Phi_part != 0) {
                    H_total += H_part_i;
                    Phi_total += Phi_part;
                }
            }

            double DTv = Room.DTv;
            double T_v = T_e;
            double z = DetermineReductionFactor_z(Room);
            // Regulation-compliant buildings base infiltration on A_u, others on A_g; the derived
            // q_i is stored on the room as a side effect.
            double q_i = Building.CompliesWithRegulations ? Room.A_u : Room.A_g;
            Room.q_i = Formulas.q_i(Room.q_is, q_i);
            // Both air terms use f = 1 here, since the balance handles temperatures directly.
            double H_inf = Formulas.H_i(z, Room.q_i, 1);
            double H_vent = Formulas.H_v(Room.q_v, 1);
            // Inside or preheated supply air enters at Room.T_t instead of the outside
            // temperature.
            if(Room.VentilationAirType == RoomVentilationAirType.InsideAir || Room.VentilationAirType == RoomVentilationAirType.PreHeated) {
                T_v = Room.T_t;
            }

            // Balanced systems D and E count infiltration and ventilation together; rooms supplied
            // with inside air and A_u above 0 count only whichever term is larger; all others
            // count ventilation only.
            if(Room.VentilationSystemType == RoomVentilationSystemType.SystemD_CentrallyBalanced || Room.VentilationSystemType == RoomVentilationSystemType.SystemE_DecentrallyBalanced) {
                H_total += H_inf + H_vent;
                Phi_total += H_inf * DTv + H_inf * T_e;
                Phi_total += H_vent * DTv + H_vent * T_v;
            } else if(Room.VentilationAirType == RoomVentilationAirType.InsideAir && Room.A_u > 0) {
                if((H_inf * DTv + H_inf * T_e) > (H_vent * DTv + H_vent * T_v)) {
                    H_total += H_inf;
                    Phi_total += H_inf * DTv + H_inf * T_e;
                } else {
                    H_total += H_vent;
                    Phi_total += H_vent * DTv + H_vent * T_v;
                }
            } else {
                H_total += H_vent;
                Phi_total += H_vent * DTv + H_vent * T_v;
            }

            if(H_total > 0) {
                T_i = Phi_total / H_total;
            }
            return Extensions.Afronden1(T_i);
        }

        /// <summary>
        /// heat loss by transmission through envelop parts to adjacent spaces
        /// </summary>
        /// <param name="Room"></param>
        /// <param name="T_e"></param>
        /// <param name="Period"></param>
        /// <param name="T_i_override">override inside temperature, used for calculation T_s per room</param>
        /// <param name="DU_TB_override"></param>
        /// <returns></returns>
        public double CalculateRoomHeatLossTransmission(ISSO51Room Room, double T_e, double Period = 1, double? T_i_override = null, double? DU_TB_override = null) {
            // The override feeds both the f factors and the (T_i - T_e) difference; without it the
            // room's stored T_i is used.
            double T_i = T_i_override != null ? T_i_override.Value : Room.T_i;

            // Resetting the five sums first lets this method be called repeatedly without
            // accumulating.
            Room.Phi_T_ie = 0;
            Room.Phi_T_ia = 0;
            Room.Phi_T_iae = 0;
            Room.Phi_T_iaBE = 0;
            Room.Phi_T_ig = 0;

            foreach(ISSO51EnvelopePart EnvelopePart in Room.EnvelopeParts)//heat losses to neighbouring rooms are calculated at the neighbour, see A.3.3
            {
                double DU_TB = DU_TB_override != null ? DU_TB_override.Value : EnvelopePart.DU_TB != null ? EnvelopePart.DU_TB.Value : 0;
                double c_z = EnvelopePart.c_z != null ? EnvelopePart.c_z.Value : 1;

                // Each part's f and H_T are stored on the part, so later readers see the values
                // from the most recent call.
                EnvelopePart.f = CalculateFactor_f(EnvelopePart, Room, T_i, T_e);

                // For outside-space parts other than floors and walls, H_T is not assigned here
                // and the part's existing H_T is used.
                if(EnvelopePart.AdjacentTo == BegrenzingTypeEnum.OutsideSpace) {
                    if(EnvelopePart.PartType == EnvelopePartType.Floor) {
                        EnvelopePart.H_T = Formulas.H_T_ig(EnvelopePart.A, Building.U_equiv_floor, EnvelopePart.f_gw, EnvelopePart.f);
                    } else if(EnvelopePart.PartType == EnvelopePartType.Wall) {
                        EnvelopePart.H_T = Formulas.H_T_ig(EnvelopePart.A, Building.U_equiv_wall, EnvelopePart.f_gw, EnvelopePart.f);
                    }
                } else {//h_b,tr
                    EnvelopePart.H_T = c_z * EnvelopePart.A * (EnvelopePart.U + DU_TB) * EnvelopePart.f;
                }


                // Every category multiplies by (T_i - T_e); the f inside H_T turns that into the
                // real difference. Example: T_i 20, T_e -10, neighbour at 15, plain wall: f =
                // 5/30, so the loss is H * 5.
                switch(EnvelopePart.AdjacentTo) {
                    case BegrenzingTypeEnum.OutsideSpace:
                        Room.Phi_T_ig += EnvelopePart.H_T * (T_i - T_e) * Period;
                        break;
                    case BegrenzingTypeEnum.Exterior:
                    case BegrenzingTypeEnum.OutsideAir:
                        Room.Phi_T_ie += EnvelopePart.H_T * (T_i - T_e) * Period;
                        break;
                    case BegrenzingTypeEnum.Inside:
                        Room.Phi_T_ia += EnvelopePart.H_T * (T_i - T_e) * Period;
                        break;
                    case BegrenzingTypeEnum.UnheatedExterior:
                    case BegrenzingTypeEnum.UnheatedExteriorCrawlspace:
                        Room.Phi_T_iae += EnvelopePart.H_T * (T_i - T_e) * Period;
                        break;
                    case BegrenzingTypeEnum.UnheatedSurroundingRoom:
                        Room.Phi_T_iaBE += EnvelopePart.H_T * (T_i - T_e) * Period;
                        break;
                    default:
                        break;
                }
            }

            // Phi_T always includes Phi_T_iaBE; only the building total makes that term
            // conditional.
            Room.Phi_T = Room.Phi_T_ie + Room.Phi_T_ia + Room.Phi_T_iae + Room.Phi_T_iaBE + Room.Phi_T_ig;
            return Room.Phi_T;
        }

        /// <summary>
        /// The f_v factors scale the air heat losses to account for DTv and supply temperature;
        /// both stay 0 when T_i equals T_e. Example: T_i 20, DTv 2, T_e -10 gives f_v_i = 32/30,
        /// about 1.07.
        /// </summary>
        public double CalculateRoomHeatLossOutsideAir(ISSO51Room Room, double T_e, double Period = 1) {
            Room.f_v_i = 0;
            if((Room.T_i - T_e) != 0) {
                Room.f_v_i = (Room.T_i + Room.DTv - T_e) / (Room.T_i - T_e);
            }
            double Phi_i = CalculateRoomHeatLossInfiltration(Room, T_e, Room.f_v_i, Period);
            // With inside or preheated air, ventilation uses T_t: with T_t 18 in the example above
            // f_v_v = (20 + 2 - 18) / 30 = 4/30.
            if(Room.VentilationAirType == RoomVentilationAirType.InsideAir || Room.VentilationAirType == RoomVentilationAirType.PreHeated) {
                Room.f_v_v = 0;
                if((Room.T_i - T_e) != 0) {
                    Room.f_v_v = (Room.T_i + Room.DTv - Room.T_t) / (Room.T_i - T_e);
                }
            } else {
                Room.f_v_v = Room.f_v_i;
            }
            double Phi_v = CalculateRoomHeatLossVentilation(Room, T_e, Room.f_v_v, Period);
            Room.Phi_V = Phi_i + Phi_v;
            return Room.Phi_V;
        }

        /// <summary>
        /// Ventilation: 4.7.2 page 250
        /// </summary>
        private double CalculateRoomHeatLossVentilation(ISSO51Room Room, double T_e, double f_v, double Period) {
            //Step 3 "Balance Heat"
            double H_vent = Formulas.H_v(Room.q_v, f_v);
            // Room.Phi_vent is stored without the Period factor; the limited-operating-time step
            // subtracts half of it for systems B, D and E.
            Room.Phi_vent = Formulas.Phi(H_vent, Room.T_i, T_e);

            return Room.Phi_vent * Period;
        }

        //Infiltration: 4.7.1 page 250
        private double CalculateRoomHeatLossInfiltration(ISSO51Room Room, double T_e, double f_v, double Period) {

            // Stores z, q_i, H_i and Phi_i on the room; CalculateBuildingHeatLossOutsideAir later
            // sums these H_i values.
            Room.z = DetermineReductionFactor_z(Room);
            double q_i = Building.CompliesWithRegulations ? Room.A_u : Room.A_g;
            Room.q_i = Formulas.q_i(Room.q_is, q_i);
            Room.H_i = Formulas.H_i(Room.z, Room.q_i, f_v);
            Room.Phi_i = Formulas.Phi(Room.H_i, Room.T_i, T_e);

            return Room.Phi_i * Period;
        }

        /// <summary>
        /// P comes from Table 4.9. If exactly one room has a thermostat, that room gets P * A_g and
        /// its ratio to its own Phi_T + Phi_V is applied to every other room. Example: P 10, A_g 20
        /// gives 200; with losses 1000 the ratio is 0.2, so a room losing 500 gets 100. With no
        /// thermostat or several, each room gets P * A_g.
        /// </summary>
        private double CalculateRoomsAdditionLimitedOperatingTime(double T_e) {
            double Phi_hu_hat_total = 0;

            double P = Tables.Table_4_9_P(Building.MaximumTemperatureDrop, Building.BuildingThermalMass, 2);
            double Percentage = 0.0;
            ISSO51Room roomWithThermostat = null;
            bool oneThermostat = Building.Rooms.Values.Count(x => x.HasThermostat) == 1;
            if(oneThermostat) {
                roomWithThermostat = Building.Rooms.Values.First(x => x.HasThermostat);
                roomWithThermostat.Phi_op = P * roomWithThermostat.A_g;

                // A thermostat room with zero transmission plus outside-air loss leaves Percentage
                // at 0, so the other rooms get no operating-time addition.
                if(roomWithThermostat.Phi_T + roomWithThermostat.Phi_V != 0) {
                    Percentage = roomWithThermostat.Phi_op / (roomWithThermostat.Phi_T + roomWithThermostat.Phi_V);
                }
            }

            foreach(ISSO51Room Room in Building.Rooms.Values) {
                if(oneThermostat && !Room.Equals(roomWithThermostat)) {
                    Room.Phi_op = Percentage * (Room.Phi_T + Room.Phi_V);
                } else {
                    Room.Phi_op = P * Room.A_g;
                }

                double Phi_hu = 0;
                // Mechanical supply and balanced systems reduce the addition by half the
                // ventilation loss; the result is clamped at 0 so it never lowers the load.
                if(Room.VentilationSystemType == RoomVentilationSystemType.SystemB_MechanicalSupply || Room.VentilationSystemType == RoomVentilationSystemType.SystemD_CentrallyBalanced || Room.VentilationSystemType == RoomVentilationSystemType.SystemE_DecentrallyBalanced) {
                    Phi_hu = Room.Phi_op - 0.5 * Room.Phi_vent;
                } else {
                    Phi_hu = Room.Phi_op;
                }
                Room.Phi_hu = Math.Max(0, Phi_hu);
                Phi_hu_hat_total += Room.Phi_hu;
            }
            return Phi_hu_hat_total;
        }

        /// <summary>
        /// Only the heated-surfaces term can be non-zero: the pipe and preheating helpers both
        /// return 0.
        /// </summary>
        private double CalculateRoomAdditionalHeatingDemand(ISSO51Room Room, double T_e) {
            Room.Phi_verlies = CalculateRoomHeatLossHeatedSurfaces(Room);
            Room.Phi_vv = CalculateRoomHeatLossPreheating(Room, T_e);
            Room.Phi_leid = CalculateRoomHeatLossPipes(Room);
            Room.Phi_add = Room.Phi_verlies + Room.Phi_vv + Room.Phi_leid;
            return Room.Phi_add;
        }

        private double CalculateRoomHeatLossPipes(ISSO51Room Room) {
            //under floor heating pipes: see 4.9.2 page 258-259
            return 0;
        }

        private double CalculateRoomHeatLossPreheating(ISSO51Room room, double T_e) {
            return 0;
        }

        /// <summary>
        /// Splits the room's heated surfaces into three groups, each divided at Rc 3, and adds an
        /// area-weighted fraction of Room.Phi_HL per group. Example for the first group: 6 m2 below
        /// Rc 3 and 4 m2 at or above it with Phi_HL 1000 give 0.6 * 400 + 0.4 * 150 = 300.
        /// </summary>
        private double CalculateRoomHeatLossHeatedSurfaces(ISSO51Room Room) {
            //Low temperature heating page 259

            double A_Rc_lt3_ext = 0;
            double A_Rc_gte3_ext = 0;
            double A_Rc_lt3_ce = 0;
            double A_Rc_gte3_ce = 0;
            double A_Rc_lt3_ext_ou = 0;
            double A_Rc_gte3_ext_ou = 0;
            foreach(ISSO51EnvelopePart Part in Room.EnvelopeParts) {
                if(Part.IsHeatedSurface) {
                    switch(Part.AdjacentTo) {
                        // Parts facing an outside space or unheated exterior count regardless of
                        // part type.
                        case BegrenzingTypeEnum.OutsideSpace:
                        case BegrenzingTypeEnum.UnheatedExterior:
                            if(Part.Rc < 3) {
                                A_Rc_lt3_ext += Part.A;
                            } else {
                                A_Rc_gte3_ext += Part.A;
                            }
                            break;
                        // For exterior and unheated surrounding rooms only walls and roofs or
                        // ceilings are counted; floors there add nothing.
                        case BegrenzingTypeEnum.Exterior:
                        case BegrenzingTypeEnum.UnheatedSurroundingRoom:
                            if(Part.Rc < 3) {
                                if(Part.PartType == EnvelopePartType.Wall) {
                                    A_Rc_lt3_ce += Part.A;
                                } else if(Part.PartType == EnvelopePartType.Roof || Part.PartType == EnvelopePartType.Ceiling) {
                                    A_Rc_lt3_ext_ou += Part.A;
                                }
                            } else {
                                if(Part.PartType == EnvelopePartType.Wall) {
                                    A_Rc_gte3_ce += Part.A;
                                } else if(Part.PartType == EnvelopePartType.Roof || Part.PartType == EnvelopePartType.Ceiling) {
                                    A_Rc_gte3_ext_ou += Part.A;
                                }
                            }
                            break;
                        default:
                            break;
                    }
                }
            }

            double transmition_loss_a = 0;
            // Each group adds at most its upper fraction once, however large its area; empty
            // groups are skipped to avoid dividing by zero.
            if(A_Rc_lt3_ext + A_Rc_gte3_ext > 0) {
                transmition_loss_a += (A_Rc_lt3_ext / (A_Rc_lt3_ext + A_Rc_gte3_ext)) * (0.4 * Room.Phi_HL);
                transmition_loss_a += (A_Rc_gte3_ext / (A_Rc_lt3_ext + A_Rc_gte3_ext)) * (0.15 * Room.Phi_HL);
            }
            double transmition_loss_b = 0;
            if(A_Rc_lt3_ce + A_Rc_gte3_ce > 0) {
                transmition_loss_b += (A_Rc_lt3_ce / (A_Rc_lt3_ce + A_Rc_gte3_ce)) * (0.5 * Room.Phi_HL);
                transmition_loss_b += (A_Rc_gte3_ce / (A_Rc_lt3_ce + A_Rc_gte3_ce)) * (0.2 * Room.Phi_HL);
            }
            double transmition_loss_c = 0;
            if(A_Rc_lt3_ext_ou + A_Rc_gte3_ext_ou > 0) {
                transmition_loss_c += (A_Rc_lt3_ext_ou / (A_Rc_lt3_ext_ou + A_Rc_gte3_ext_ou)) * (0.5 * Room.Phi_HL);
                transmition_loss_c += (A_Rc_gte3_ext_ou / (A_Rc_lt3_ext_ou + A_Rc_gte3_ext_ou)) * (0.2 * Room.Phi_HL);
            }

            return transmition_loss_a + transmition_loss_b + transmition_loss_c;
        }

        /// <summary>
        /// Chains Table 2.3 mass factor and building volume into C_eff, divides into the specific
        /// heat loss via Formulas.tau, and turns the resulting temperature shift into the design
        /// outside temperature from the base value.
        /// </summary>
        private double DetermineDesignOutsideTemperature(double T_i, double T_e_0, double DT, double DU_TB) {

            double c_eff_0 = Tables.Table_2_3_c_eff(Building.BuildingThermalMass);
            double V = Building.Volume;
            double C_eff = Formulas.C_eff(c_eff_0, V);

            double H_b = CalculateBuildingSpecificHeatLoss(T_i, T_e_0, DT, DU_TB);

            double DT_e = Formulas.DT_e_t(Formulas.tau(C_eff, H_b));
            double T_e = Formulas.T_e(T_e_0, DT_e);

            return T_e;

        }

        /// <summary>
        /// Despite the Phi names, both parts are heat loss coefficients, so the sum is a
        /// coefficient that feeds the time constant.
        /// </summary>
        private double CalculateBuildingSpecificHeatLoss(double T_i, double T_e, double DT, double DU_TB) {
            double Phi_T_b = CalculateBuildingHeatLossTransmission(T_i, T_e, DT, DU_TB);
            double Phi_V_b = CalculateBuildingHeatLossVentilation(T_i, T_e, DT);
            return Phi_T_b + Phi_V_b;
        }

        /// <summary>
        /// Uses the building-level z from Table 4.3, applied on top of each room's H_i, which
        /// already contains the room's own z. Ventilation only counts rooms supplied with outside
        /// air: q_v 0.05 with f 1.1 gives H_v_build = 0.05 * 1200 * 1.1 = 66.
        /// </summary>
        private double CalculateBuildingHeatLossOutsideAir(double T_i, double T_e, double DT, double Period = 1) {
            double z = Tables.Table_4_3_z(Building.FacadeInfiltration);
            double f = Formulas.f(T_i, DT, T_e);
            double H_i_build = 0;
            double q_v_build = 0;
            foreach(ISSO51Room Room in Building.Rooms.Values) {
                // All rooms are summed here, not only inside rooms; H_i is whatever the last
                // infiltration calculation stored.
                H_i_build += Room.H_i;
                q_v_build += Room.VentilationAirType == RoomVentilationAirType.OutsideAir ? Room.q_v : 0;
            }

            Building.H_v_build = q_v_build * 1200 * f;

            return (z * H_i_build + Building.H_v_build) * (T_i - T_e);
        }

        private double CalculateBuildingHeatLossVentilation(double T_i, double T_e, double DT) {
            //ventilation verliesstroom q_v - Gebouw
            double z_klepspleet = 1;
            // Regulation compliance takes precedence over construction year: 0.5 when compliant,
            // otherwise 0.75 from 1992 on, else 1.
            if(Building.CompliesWithRegulations) {
                z_klepspleet = 0.5;
            } else if(Building.ConstructionYear >= 1992) {
                z_klepspleet = 0.75;
            }

            double q_v = Formulas.q_v(z_klepspleet, Building.Volume);
            double f = Formulas.f(T_i, DT, T_e);
            return Formulas.H_v(q_v, f);
        }

        /// <summary>
        /// Sums transmission coefficients over inside rooms only, one bucket per boundary type;
        /// parts facing Inside or UnheatedExterior add nothing.
        /// </summary>
        private double CalculateBuildingHeatLossTransmission(double T_i, double T_e, double DT, double DU_TB) {

            double H_T_b = 0;
            double H_T_b_ou = 0;
            double H_T_b_ue = 0;
            double H_T_b_be = 0;

            var partsWithoutCorrection = new List<EnvelopePartType>() { EnvelopePartType.Window, EnvelopePartType.Panel, EnvelopePartType.Frame, EnvelopePartType.Door };
            foreach(ISSO51Room Room in Building.Rooms.Values.Where(x => x.IsInside)) {
                foreach(ISSO51EnvelopePart Part in Room.EnvelopeParts) {

                    double f = CalculateFactor_f(Part, Room, T_i, T_e);

                    if(Part.AdjacentTo == BegrenzingTypeEnum.Exterior)//is also 'shared space'
                    {
                        // Exterior parts take the building-level f and the surcharge DU_TB, except
                        // windows, panels, frames and doors, which get no surcharge.
                        f = Formulas.f(T_i, DT, T_e);
                        double CorrectionValue = 0;
                        if(!partsWithoutCorrection.Contains(Part.PartType)) {
                            CorrectionValue = DU_TB;
                        }
                        H_T_b += Part.A * (Part.U + CorrectionValue) * f;

                    } else if(Part.AdjacentTo == BegrenzingTypeEnum.UnheatedSurroundingRoom) {
                        // Without a linked room an unheated surrounding room is taken at 10
                        // degrees for f_wall.
                        double T_s = 10;
                        if(Part.AdjacentRoomId != Guid.Empty && Building.Rooms.ContainsKey(Part.AdjacentRoomId)) {
                            T_s = Building.Rooms[Part.AdjacentRoomId].T_i;
                        }
                        f = Formulas.f_wall(T_i, T_s, T_e);
                        H_T_b_ue += Part.A * Part.U * f;

                    } else if(Part.AdjacentTo == BegrenzingTypeEnum.UnheatedExteriorCrawlspace) {
                        // Crawlspace parts only count when the linked room exists; f then comes
                        // from Table 2.4 by that room's type.
                        if(Part.AdjacentRoomId != Guid.Empty && Building.Rooms.ContainsKey(Part.AdjacentRoomId)) {
                            f = Tables.Table_2_4_f_k(Building.Rooms[Part.AdjacentRoomId].Type);
                            H_T_b_ou += Part.A * Part.U * f;
                        }
                    } else if(Part.AdjacentTo == BegrenzingTypeEnum.OutsideSpace) { //unheated space attached to outside wall
                                                                                    //Na Kozijnen is er een toeslag
                        double Rc_toeslag = Part.Rc >= 3.5 ? 0.18 : (Part.Rc >= 2.5 ? 0.3 : 0.5);
                        // Example: Rc 3 gives a surcharge of 0.3, so 10 m2 with f_gw 1 yields 1.45
                        // * 10 * 0.3 * 0.37 = 1.61.
                        H_T_b_be += 1.45 * Part.A * Rc_toeslag * Part.f_gw * 0.37;
                    }
                }
            }

            return H_T_b + H_T_b_ue + H_T_b_ou + H_T_b_be;
        }

        /// <summary>
        /// Returns 0.7 for a room with no exterior part, 1.0 when it has one, and 0.5 when a later
        /// exterior part faces opposite the first one.
        /// </summary>
        private static double DetermineReductionFactor_z(ISSO51Room Room) {
            //volgens NTA 8088 laag 2 v4.2 §5.6.4.3
            double rv_cor = 0.7;//standaard, conforming to NTA 8088:2018 - 2, 5.6.4.3, SP 85

            bool HasOutsideWall = false;
            bool HasOppositeWall = false;
            OrientatieEnum OrientationPart1 = OrientatieEnum.Unknown;

            foreach(ISSO51EnvelopePart Part in Room.EnvelopeParts)//also 'exterior shared' aka adjacent partition
            {
                if(Part.AdjacentTo == BegrenzingTypeEnum.Exterior) {
                    HasOutsideWall = true;

                    // Only the first known orientation is the reference: North, East, South gives
                    // 0.5, but North, East, West stays 1.0 because East and West are never
                    // compared. A first part with Unknown orientation leaves the reference
                    // Unknown, so the next part becomes it.
                    if(OrientationPart1 == OrientatieEnum.Unknown) {
                        OrientationPart1 = Part.Orientation;
                    } else if((OrientationPart1 == OrientatieEnum.North && Part.Orientation == OrientatieEnum.South) ||
                        (OrientationPart1 == OrientatieEnum.Northeast && Part.Orientation == OrientatieEnum.Southwest) ||
                        (OrientationPart1 == OrientatieEnum.Northwest && Part.Orientation == OrientatieEnum.Southeast) ||
                        (OrientationPart1 == OrientatieEnum.West && Part.Orientation == OrientatieEnum.East) ||

                        (OrientationPart1 == OrientatieEnum.South && Part.Orientation == OrientatieEnum.North) ||
                        (OrientationPart1 == OrientatieEnum.Southeast && Part.Orientation == OrientatieEnum.Northwest) ||
                        (OrientationPart1 == OrientatieEnum.Southwest && Part.Orientation == OrientatieEnum.Northeast) ||
                        (OrientationPart1 == OrientatieEnum.East && Part.Orientation == OrientatieEnum.West)) {
                        HasOppositeWall = true;
                    }

                }
            }

            if(HasOutsideWall) {
                rv_cor = 1.0;
                if(HasOppositeWall) {
                    rv_cor = 0.5;
                }
            }
            return rv_cor;
        }

        /// <summary>
        /// Returns the factor that turns (T_i - T_e) into the real temperature difference across
        /// the part; it is 0 whenever T_i equals T_e, which avoids dividing by zero.
        /// </summary>
        private double CalculateFactor_f(ISSO51EnvelopePart Part, ISSO51Room Room, double T_i, double T_e) {
            double f = 0;
            //f is not determined for 0 temperature values
            if((T_i - T_e) == 0) {
                return f;
            }

            switch(Part.AdjacentTo) {
                case BegrenzingTypeEnum.OutsideSpace:
                    double T_me = Constants.T_me;//can't get the DT1 for 'ouside spaces' because those are independed of any room
                    // Uses the winter mean T_me of 9: T_i 20, DT2 0, T_e -10 gives f = 11/30,
                    // about 0.37.
                    f = (T_i + Room.DT2 - T_me) / (T_i - T_e);
                    break;
                case BegrenzingTypeEnum.Exterior:
                case BegrenzingTypeEnum.OutsideAir:
                    f = 1;
                    // Same precedence as in the heat balance: floors, all ceilings, and roofs
                    // inclined at most 15 degrees get a vertical correction.
                    if(Part.PartType == EnvelopePartType.Floor || (Part.PartType == EnvelopePartType.Ceiling || Part.PartType == EnvelopePartType.Roof && Part.Inclination <= 15)) {
                        double correction_DT = Part.PartType == EnvelopePartType.Floor ? Room.DT2 : (Part.PartType == EnvelopePartType.Ceiling || Part.PartType == EnvelopePartType.Roof && Part.Inclination <= 15) ? Room.DT1 : 0;
                        f = (T_i + correction_DT - T_e) / (T_i - T_e);
                    }
                    break;
                case BegrenzingTypeEnum.Inside:
                    // Here the neighbour only needs to be inside, not heated; floors add Room.DT2
                    // and subtract the neighbour side Room.DT1, ceilings the reverse. Example: T_i
                    // 20, neighbour 16, wall, T_e -10 gives 4/30.
                    if(Part.AdjacentRoomId != Guid.Empty && Building.Rooms.ContainsKey(Part.AdjacentRoomId) && Building.Rooms[Part.AdjacentRoomId].IsInside) {
                        double T_s = Building.Rooms[Part.AdjacentRoomId].T_i;
                        double CorrectionDT2 = Part.PartType == EnvelopePartType.Floor ? Room.DT2 : (Part.PartType == EnvelopePartType.Ceiling ? Room.DT1 : 0);
                        double CorrectionDT3 = Part.PartType == EnvelopePartType.Floor ? Room.DT1 : (Part.PartType == EnvelopePartType.Ceiling ? Room.DT2 : 0);
                        f = (T_i + CorrectionDT2 - (T_s + CorrectionDT3)) / (T_i - T_e);
                    } else {
                        f = DetermineFactor_f_unheated(Part);
                    }
                    break;
                case BegrenzingTypeEnum.UnheatedExterior:
                case BegrenzingTypeEnum.UnheatedExteriorCrawlspace:
                case BegrenzingTypeEnum.UnheatedSurroundingRoom:
                    // Without a usable inside neighbour, f falls back to the table values for
                    // unheated spaces.
                    if(Part.AdjacentRoomId != Guid.Empty && Building.Rooms.ContainsKey(Part.AdjacentRoomId) && Building.Rooms[Part.AdjacentRoomId].IsInside) {
                        double T_s = Building.Rooms[Part.AdjacentRoomId].T_i;
                        double CorrectionDT2 = Part.PartType == EnvelopePartType.Floor ? Room.DT2 : (Part.PartType == EnvelopePartType.Ceiling ? Room.DT1 : 0);
                        f = (T_i + CorrectionDT2 - T_s) / (T_i - T_e);
                    } else {
                        f = DetermineFactor_f_unheated(Part);
                    }
                    break;
                default:
                    break;
            }

            return f;
        }

        /// <summary>
        /// Returns 1 unless the linked room exists and is unheated; then f follows from the room
        /// type, its vent surface or the parts of the unheated room.
        /// </summary>
        private double DetermineFactor_f_unheated(ISSO51EnvelopePart Part) {
            double f = 1d;
            //Determine f Factor
            if(Part.AdjacentRoomId != Guid.Empty && Building.Rooms.ContainsKey(Part.AdjacentRoomId) && !Building.Rooms[Part.AdjacentRoomId].IsHeated) {
                ISSO51Room adjacentRoom = Building.Rooms[Part.AdjacentRoomId];
                //See Table 2.4, f_k or Table 4.6, f
                if(adjacentRoom.Type == RoomType.Crawlspace) {
                    // Crawlspace thresholds: vent surface up to 0.001 gives 0.6, up to 0.0015
                    // gives 0.8, above that 1.0.
                    if(adjacentRoom.AirVentsSurface <= 0.001) {//0.1% van Aubereik
                        f = 0.6;
                    } else if(adjacentRoom.AirVentsSurface <= 0.0015) {//0.15% van Aubereik                        
                        f = 0.8;
                    } else {//0.2+% van Aberuik
                        f = 1.0;
                    }
                } else {//all other types of unheated room's
                    bool HasVentilatedWall = false;
                    bool HasVentilatedWallWithRc1orHigher = false;
                    bool HasFloorRcHigherOrEqualTo3 = false;

                    List<OrientatieEnum> VentilatedWallOrientations = new List<OrientatieEnum>();

                    // Scans the unheated room's parts: a roof sets HasVentilatedWall, a roof with
                    // Rc at least 1 sets the Rc flag, a door sets HasFloorRcHigherOrEqualTo3, and
                    // each distinct known orientation is counted.
                    foreach(ISSO51EnvelopePart EP in Building.Rooms[Part.AdjacentRoomId].EnvelopeParts) {
                        if(EP.PartType == EnvelopePartType.Roof) {
                            HasVentilatedWall = true;
                            if(EP.Rc >= 1) {
                                HasVentilatedWallWithRc1orHigher = true;
                            }
                        } else if(EP.PartType == EnvelopePartType.Door) {
                            HasFloorRcHigherOrEqualTo3 = true;
                        }

                        if(EP.Orientation != OrientatieEnum.Unknown && !VentilatedWallOrientations.Contains(EP.Orientation)) {
                            VentilatedWallOrientations.Add(EP.Orientation);
                        }
                    }

                    // Traffic spaces: freely ventilated gives 1.0, otherwise 0.0 with no oriented
                    // parts and 0.5 with any.
                    if(adjacentRoom.Type == RoomType.TrafficSpace) {
                        if(adjacentRoom.IsFreelyVentilated) {
                            f = 1.0;
                        } else {
                            if(VentilatedWallOrientations.Count == 0) {
                                f = 0.0;
                            } else {
                                f = 0.5;
                            }
                        }
                    } else {
                        // Other rooms with a roof: freely ventilated 1.0, else 0.7 when a roof has
                        // Rc at least 1, otherwise 0.9.
                        if(HasVentilatedWall) {
                            if(adjacentRoom.IsFreelyVentilated) {
                                f = 1.0;
                            } else {
                                if(HasVentilatedWallWithRc1orHigher)
                                    f = 0.7;
                                else
                                    f = 0.9;
                            }
                        } else {
                            // Rooms without a roof go by distinct orientations: none 0.0, one 0.4,
                            // two 0.5 or 0.6 with a door, three or more 0.8.
                            f = 0.0;
                            if(VentilatedWallOrientations.Count == 1) {
                                f = 0.4;
                            } else if(VentilatedWallOrientations.Count == 2) {
                                if(HasFloorRcHigherOrEqualTo3) {
                                    f = 0.6;
                                } else {
                                    f = 0.5;
                                }
                            } else if(VentilatedWallOrientations.Count >= 3) {
                                f = 0.8;
                            }
                        }
                    }
                }
            }
            return f;
        }
    }
}
