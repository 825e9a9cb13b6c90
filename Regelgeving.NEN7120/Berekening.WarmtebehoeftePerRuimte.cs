/*
 * Computes the monthly heat need of one rekenzone by going through its rooms, in two variants.
 * Each variant returns the zone total, limited to zero or more. When ResultaatBewaren is set, each
 * also adds monthly totals into mResultaat.Verwarming. Both fill per-room EPGResultaatRuimte
 * records in Rekenzones[RekenzoneId].Ruimtes. The first variant hands the room losses to two
 * ISSO51Calculation objects, one on the high-setpoint building model and one on the low-setpoint
 * model. The second variant builds transmission, infiltration and ventilation losses itself from
 * the building model's constructions, with the helper methods at the end of the class. A call for
 * month 1 rebuilds a zone's room list, and later months update records by name, so each zone must
 * be run from month 1 onward.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DorviNo;
using LorsaLin;
using Regelgeving.Common;
using Regelgeving.NEN7120Data;
using Regelgeving.ISSO51;
using Regelgeving.NEN8088;
using Regelgeving.CommonData;
using Regelgeving.Ventilatie;
using Regelgeving.NEN1068;
using Regelgeving.Rapportage;
using GalreLin;
using DhGebouwModel;

namespace Regelgeving.NEN7120
{
    public partial class Berekening
    {
        #region private methodes
        /// <summary>
        /// Bepaal de warmtebehoefte per rekenzone per maand.
        /// </summary>
        /// <param name="SysteemId">The systeem id.</param>
        /// <param name="SysteemNr">Het systeemnummer van het te berekenen systeem in het gebouwmodel.</param>
        /// <param name="RekenzoneId">The rekenzone id.</param>
        /// <param name="Maand">The maand.</param>
        private double BepaalWarmtebehoeftePerRuimte(Guid SysteemId, int SysteemNr, Guid RekenzoneId, int Maand, bool ResultaatBewaren)
        {
            //Bepaal het totaal warmtebehoefte van de rekenzone
            double Q_H_nd = 0d;
            // Internal and solar gains are summed apart from Q_H_nd so they can be stored as
            // separate monthly totals, while Q_H_nd itself becomes a net figure.
            double Q_H_int = 0d;
            double Q_H_sol = 0d;

            // T_e is the table's average outdoor temperature for the month, and t is the table's
            // time value for the month, used below to turn gain rates into monthly amounts.
            double T_e = Tabel21_1.T_e_avg(Maand);
            double t = Tabel21_1.t(Maand);

            // By default the whole day runs at the high setpoint and there is no low period.
            double t_hoog = 24;
            double t_laag = 0;

            double nachtverlaging;
            // The night setback in hours is used only when the property can be read and lies
            // strictly between 0 and 24. For example, 8 gives t_hoog 16 and t_laag 8. Otherwise
            // the 24/0 default stays.
            if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(this.Gebouwmodel, RekenzoneId, "nachtverlaging thermostaat", out nachtverlaging) && nachtverlaging > 0 && nachtverlaging < 24)
            {
                t_hoog = 24 - nachtverlaging;
                t_laag = nachtverlaging;
            }

            // The month's time is split in proportion to the day split, so the two parts always
            // add up to the table value. With t = 744 and 8 hours setback: t_hoog_maand = 744 *
            // 16/24 = 496 and t_laag_maand = 248.
            double t_hoog_maand = Tabel21_1.t(Maand) * (t_hoog / 24.0);
            double t_laag_maand = Tabel21_1.t(Maand) * (t_laag / 24.0);

            // Each calculation wraps its own ISSO51 building object: the hoog model for the normal
            // setpoint and the laag model for the setback period.
            ISSO51.ISSO51Calculation ProgrammaHoog = new ISSO51.ISSO51Calculation(this.mISSO51GebouwHoog);
            ISSO51.ISSO51Calculation ProgrammaLaag = new ISSO51.ISSO51Calculation(this.mISSO51GebouwLaag);

            //Bepaal temperatuur naastgelegen ruimten
            foreach (ISSO51.ISSO51Room ISSORuimte in this.mISSO51GebouwHoog.Rooms.Values.Where(x => x.IsInside == true && x.IsHeated == false))
            {
                // Unheated inside rooms of the high model get a temperature from a heat balance at
                // T_e. This runs before the per-room energy needs below, which work on the same
                // building object and its stored T_i values.
                ISSORuimte.T_i = ProgrammaHoog.CalculateRoomTemperatureUsingHeatBalance(ISSORuimte, T_e, null);
            }

            //Bepaal temperatuurverdeling tussen hoog en laag bouwdeel
            if (this.mISSO51GebouwLaag.MaximumTemperatureDrop > 0)
            {
                // Every heated inside room of the low model is lowered by a fixed 2 degrees from
                // its current T_i.
                foreach (ISSO51.ISSO51Room ISSORuimte in this.mISSO51GebouwLaag.Rooms.Values.Where(x => x.IsInside == true && x.IsHeated == true))
                {
                    ISSORuimte.T_i -= 2;
                }
                // Unheated rooms are recalculated after the heated rooms have been lowered, so
                // their heat balance sees the reduced neighbour temperatures.
                foreach (ISSO51.ISSO51Room ISSORuimte in this.mISSO51GebouwLaag.Rooms.Values.Where(x => x.IsInside == true && x.IsHeated == false))
                {
                    ISSORuimte.T_i = ProgrammaLaag.CalculateRoomTemperatureUsingHeatBalance(ISSORuimte, T_e, null);
                }
            }
            // Zone totals are built from every room that GeefRekenzoneRuimtes returns for this
            // zone.
            foreach (Guid RuimteId in GeefRekenzoneRuimtes(RekenzoneId, true))
            {
                //Bepaal het aandeel van de ruimte in de gebruiksoppervlakte
                double Fractie_Ag = 0;
                // Fractie_Ag is the room's share of the zone's usable floor area. For example, 20
                // m² in a 100 m² zone gives 0.2. It stays 0 when either area is missing or zero,
                // which also avoids dividing by zero and removes the room's internal gains.
                double A_Ruimte;
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(this.Gebouwmodel, RuimteId, "vloeroppervlakte", out A_Ruimte);
                if (A_Ruimte > 0 && Rekenzones[RekenzoneId].Gebruiksoppervlakte > 0)
                {
                    Fractie_Ag = A_Ruimte / Rekenzones[RekenzoneId].Gebruiksoppervlakte;
                }

                // The same room id is run through both models with their part of the month's time,
                // and the two results together form the room's gross need before gains.
                double Q_H_nd_ruimte_hoog = ProgrammaHoog.CalculateRoomEnergyNeeds(RuimteId, T_e, t_hoog_maand);
                double Q_H_nd_ruimte_laag = ProgrammaLaag.CalculateRoomEnergyNeeds(RuimteId, T_e, t_laag_maand);

                Q_H_nd += Q_H_nd_ruimte_hoog + Q_H_nd_ruimte_laag;

                //Bepaal de interne warmtewinst van de ruimte alleen als het een woningbouw betreft
                double Q_int_ruimte = 0;
                // Internal gains are applied only in residential zones. Other zones keep 0 and
                // pass true as the fifth argument of Bereken_Som_F_sol.
                bool IsWoningbouw = this.Rekenzones[RekenzoneId].IsWoningbouw;
                if (IsWoningbouw)
                {
                    Q_int_ruimte = this.Rekenzones[RekenzoneId].InterneWarmteWoning * Fractie_Ag;
                    //Interne warmte toevoegen voor Jan, Feb en December
                    if (Maand == 1 || Maand == 2 || Maand == 12)
                    {
                        // In January, February and December the winter surplus is added on top of
                        // the base internal heat, both scaled by the same floor share.
                        Q_int_ruimte += this.Rekenzones[RekenzoneId].InterneWarmteWoningWinter * Fractie_Ag;
                    }
                }

                // The room's internal heat is converted with the month's time value t through
                // Formules.Q_int.
                double Phi_int_ruimte = Formules.Q_int(Q_int_ruimte, t);

                //Zonlast
                double CorrectionFactor = Rekenzones[RekenzoneId].CorrectiefactorZonwering;
                // Only the openings and constructions that belong to this room are passed on to
                // the solar calculation.
                List<EPGDaglichtopening> Daglichtopeningen = this.Rekenzones[RekenzoneId].Daglichtopeningen.Where(x => x.RuimteId == RuimteId).ToList();
                List<EPGConstructie> Constructies = this.Rekenzones[RekenzoneId].Constructies.Where(x => x.RuimteId == RuimteId).ToList();

                // The solar sum for the month is multiplied by t to give the room's monthly solar
                // gain.
                double Phi_sol_ruimte = this.Bereken_Som_F_sol(Daglichtopeningen, Constructies, Maand, false, !IsWoningbouw, false, 0, CorrectionFactor, false) * t;

                // The room's gains are taken off the running zone total room by room. The total
                // can dip below zero along the way, because the zero limit is applied only after
                // all rooms.
                double Q_sol_ruimte = Phi_sol_ruimte + Phi_int_ruimte;

                //Nu pas extern (excl QH_nd) corrigeren met gratis warmtewinsten per ruimte
                Q_H_nd -= Q_sol_ruimte;//Zonnewarmte en interne warmtewinst

                // These report totals collect gains without any limit, even when the gains exceed
                // the losses.
                Q_H_int += Phi_int_ruimte;
                Q_H_sol += Phi_sol_ruimte;
            }

            //Warmtebehoefte kan niet negatief worden
            if (Q_H_nd < 0)
            {
                // Only the zone total is held at zero or more. The returned value and the stored
                // Q_H_nd both use this limited figure.
                Q_H_nd = 0;
            }
            //Per maand per rekenzone het resultaat bewarden
            if (ResultaatBewaren)
            {
                // Month 1 to 12 maps to array index 0 to 11.
                int MaandIndex = Maand - 1;

                // Values are added with += rather than assigned, so repeated calls for the same
                // month add up in mResultaat.
                mResultaat.Verwarming.Q_H_nd[MaandIndex] += Q_H_nd;
                // Transmission and ventilation are summed as Phi_T and Phi_V over all rooms of
                // both building models, as the ISSO51 calculations left them.
                mResultaat.Verwarming.Q_H_tr[MaandIndex] += ProgrammaHoog.Building.Rooms.Values.Sum(x => x.Phi_T) + ProgrammaLaag.Building.Rooms.Values.Sum(x => x.Phi_T);
                mResultaat.Verwarming.Q_H_ve[MaandIndex] += ProgrammaHoog.Building.Rooms.Values.Sum(x => x.Phi_V) + ProgrammaLaag.Building.Rooms.Values.Sum(x => x.Phi_V);
                mResultaat.Verwarming.Q_H_int[MaandIndex] += Q_H_int;
                mResultaat.Verwarming.Q_H_sol[MaandIndex] += Q_H_sol;

                // The first month starts a fresh room list for the zone. Later months find the
                // records created then and fill in their month slot.
                if (MaandIndex == 0)
                {
                    Rekenzones[RekenzoneId].Ruimtes = new List<EPGResultaatRuimte>();
                }

                foreach (ISSO51.ISSO51Room Ruimte in this.mISSO51GebouwHoog.Rooms.Values)//Rekenzone is alleen gekoppeld aan hoog gebouw dus voor de snelheid hoef je alleen hoog te hebben. 
                {
                    //Sla alleen de ruimtes op waarvoor warmtebehoefte is uitgerekend. Indien de warmtebehoefte op kengetal wordt uitgerekend ontbreekt een aantal zaken en willen we deze niet overschrijven
                    if (Ruimte.Phi_HL > 0)
                    {
                        EPGResultaatRuimte EpgRuimte = new EPGResultaatRuimte();
                        // Records are matched by room name: an existing record is updated, and
                        // otherwise the new one is appended. Rooms sharing a name therefore write
                        // into one record.
                        if (Rekenzones[RekenzoneId].Ruimtes.Exists(x => x.Naam == Ruimte.Name))
                        {
                            EpgRuimte = Rekenzones[RekenzoneId].Ruimtes.First(x => x.Naam == Ruimte.Name);
                        }
                        else 
                        {
                            Rekenzones[RekenzoneId].Ruimtes.Add(EpgRuimte); 
                        }
                        EpgRuimte.Naam = Ruimte.Name;
                        EpgRuimte.Ag = Ruimte.A_g;
                        EpgRuimte.Ti_hoog = Ruimte.T_i;
                        // The low temperature is taken from the high model's
                        // MaximumTemperatureDrop. For example, T_i 20 with a drop of 3 gives
                        // Ti_laag 17.
                        EpgRuimte.Ti_laag = Ruimte.T_i - mISSO51GebouwHoog.MaximumTemperatureDrop;
                        EpgRuimte.Q_T[MaandIndex] = Ruimte.Phi_T;
                        EpgRuimte.H_T[MaandIndex] = Ruimte.EnvelopeParts.Sum(x => x.H_T);
                        EpgRuimte.Q_V[MaandIndex] = Ruimte.Phi_V;
                        EpgRuimte.Q_gain[MaandIndex] = Ruimte.Phi_gain;
                        // The split transmission fields, z and fv are not computed by this variant
                        // and are stored as 0.
                        EpgRuimte.Phi_T_hoog[MaandIndex] = 0;
                        EpgRuimte.Phi_T_laag[MaandIndex] = 0;
                        EpgRuimte.Phi_i[MaandIndex] = Ruimte.Phi_i;
                        EpgRuimte.qi = Ruimte.q_is;
                        EpgRuimte.z = 0;
                        EpgRuimte.Phi_vent[MaandIndex] = Ruimte.Phi_vent;
                        EpgRuimte.qv = Ruimte.q_v;
                        EpgRuimte.fv = 0;
                        // Partition data is written only at month index 4, so each record built
                        // since the month-1 reset receives one set of partitions.
                        if (MaandIndex == 4)
                        {
                            //Scheidingsconstructies opslaan in de ruimte
                            foreach (var envelopePart in Ruimte.EnvelopeParts)
                            {
                                //Bepaal de aangrenzende ruimte temperaatuur
                                double Ta = -273;
                                // Ta stays at -273 when the partition has no adjacent room, or
                                // when that room is not in the high model. Otherwise it takes the
                                // neighbour's current T_i.
                                if (envelopePart.AdjacentRoomId != Guid.Empty && this.mISSO51GebouwHoog.Rooms.ContainsKey(envelopePart.AdjacentRoomId))
                                {
                                    Ta = this.mISSO51GebouwHoog.Rooms[envelopePart.AdjacentRoomId].T_i;
                                }

                                EPGResultaatRuimteScheiding EpgRuimteScheiding = new EPGResultaatRuimteScheiding();
                                EpgRuimteScheiding.Naam = envelopePart.Name;
                                EpgRuimteScheiding.A = envelopePart.A;
                                EpgRuimteScheiding.U = envelopePart.U;
                                EpgRuimteScheiding.f = envelopePart.f;
                                // This variant does not fill the partition's inside and outside
                                // temperatures and leaves them at 0.
                                EpgRuimteScheiding.Ti = 0;
                                EpgRuimteScheiding.Te = 0;
                                EpgRuimteScheiding.Ta = Ta;
                                EpgRuimteScheiding.HT = envelopePart.H_T;
                                EpgRuimte.Scheidingsconstructies.Add(EpgRuimteScheiding);
                            }
                        }
                    }
                }
            }
            return Q_H_nd;
        }

        /// <summary>
        /// Bepaal de warmtebehoefte van de te verwarmen ruimtes per rekenzone per maand.
        /// </summary>
        /// <param name="SysteemId">The systeem id.</param>
        /// <param name="SysteemNr">Het systeemnummer van het te berekenen systeem in het gebouwmodel.</param>
        /// <param name="RekenzoneId">The rekenzone id.</param>
        /// <param name="Maand">The maand.</param>        
        private double BepaalWarmtebehoeftePerRuimtePoC(Guid SysteemId, int SysteemNr, Guid RekenzoneId, int Maand, bool ResultaatBewaren)
        {
            //Bepaal het totaal warmtebehoefte van de rekenzone
            double Q_H_nd = 0;
            // Transmission and ventilation totals are built here from the room calculations,
            // instead of being read back from an ISSO51 model.
            double Q_H_tr = 0;
            double Q_H_ve = 0;
            double Q_H_int = 0;
            double Q_H_sol = 0;

            int MaandIndex = Maand - 1;

            // Zones whose name ends in "-10" are calculated at a fixed outdoor temperature of -10.
            // All other zones use the table's monthly average.
            double T_e = -10;
            if (!Rekenzones[RekenzoneId].Naam.EndsWith("-10"))
            {
                T_e = Tabel21_1.T_e_avg(Maand);
            }

            double t_hoog = 24;
            double t_laag = 0;

            double nachtverlaging;
            // The setback hours follow the same rule as in the first variant: they are used only
            // when they lie strictly between 0 and 24.
            if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(this.Gebouwmodel, RekenzoneId, "nachtverlaging thermostaat", out nachtverlaging) && nachtverlaging > 0 && nachtverlaging < 24)
            {
                t_hoog = 24 - nachtverlaging;
                t_laag = nachtverlaging;
            }

            double t_hoog_maand = Tabel21_1.t(Maand) * (t_hoog / 24.0);
            double t_laag_maand = Tabel21_1.t(Maand) * (t_laag / 24.0);

            // Unlike the first variant, the room list is reset at month 1 whether or not
            // ResultaatBewaren is set.
            if (MaandIndex == 0)
            {
                Rekenzones[RekenzoneId].Ruimtes = new List<EPGResultaatRuimte>();
            }

            foreach (Guid RuimteId in GeefRekenzoneRuimtes(RekenzoneId, true))
            {
                // Records are keyed by the room's instance name. The same name is later used to
                // find living rooms for internal gains.
                string RuimteNaam = RegelgevingDataExtractor.GeefInstantieNaam(this.Gebouwmodel, RuimteId);

                EPGResultaatRuimte EpgRuimte = new EPGResultaatRuimte();
                if (Rekenzones[RekenzoneId].Ruimtes.Exists(x => x.Naam == RuimteNaam))
                {
                    EpgRuimte = Rekenzones[RekenzoneId].Ruimtes.First(x => x.Naam == RuimteNaam);
                }
                else
                {
                    Rekenzones[RekenzoneId].Ruimtes.Add(EpgRuimte);
                }

                double A_Ruimte;
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(this.Gebouwmodel, RuimteId, "vloeroppervlakte", out A_Ruimte);

                EpgRuimte.Naam = RuimteNaam;
                // Name and area are written for every room. Unheated rooms get a record with only
                // these two fields filled.
                EpgRuimte.Ag = A_Ruimte;

                // Heating is judged from the room's name suffix through IsRuimteVerwarmd.
                if (IsRuimteVerwarmd(RuimteId))//Alleen de ruimtes hoeven te worden uitgerekend die verwarmd worden
                {
                    //Bepaal het aandeel van de ruimte in de gebruiksoppervlakte
                    double Fractie_Ag = 0;
                    if (A_Ruimte > 0 && Rekenzones[RekenzoneId].Gebruiksoppervlakte > 0)
                    {
                        Fractie_Ag = A_Ruimte / Rekenzones[RekenzoneId].Gebruiksoppervlakte;
                    }

                    //Het warmteverlies van de ruimte:
                    //1 -= Transmissieverliezen door glas
                    //2 -= Transmissieverliezen door opake constructie
                    //3 -= Transmissieverliezen door vloerconstructies
                    //4 -= luchtinfiltratieverlies
                    //5 -= ventilatieverlies
                    double Phi_tr = 0;
                    // H_tr collects A * U * f over all counted partition parts, in W/K terms.
                    // Phi_tr is that value applied to the temperature differences and the month's
                    // time.
                    double H_tr = 0;

                    //Bepaal de temperaturen voor de ruimte
                    double Temp_Ti_hoog = BepaalRuimteTemperatuur(RuimteId);
                    // The setback temperature is always 2 degrees below the room's high
                    // temperature.
                    double Temp_Ti_laag = Temp_Ti_hoog - 2;

                    // Openings and constructions from all of the room's partitions are gathered
                    // here and used later for the solar gain.
                    List<EPGDaglichtopening> EpgDaglichtopeningen = new List<EPGDaglichtopening>();
                    List<EPGConstructie> EpgConstructies = new List<EPGConstructie>();

                    //Constructies verzamelen en warmteverliezen berekenen
                    foreach (Guid ConstructieId in ((DhGebouwModel.DhInstantiesModel)this.Gebouwmodel).GeefRuimteConstructies(RuimteId))
                    {
                        // Only constructions the extractor marks as calculation constructions are
                        // counted.
                        if (RegelgevingDataExtractor.IsRekenconstructie(this.Gebouwmodel, ConstructieId))
                        {
                            double _A = 0;
                            double _U = 0;
                            int _N = 0;
                            double _f = 0;
                            double _f_wind = 0;

                            // A construction with an unknown boundary type is left out of both the
                            // losses and the solar input.
                            BegrenzingTypeEnum Begrenzing = RegelgevingDataExtractor.BepaalBegrenzing(this.Gebouwmodel, RuimteId, ConstructieId);
                            if (Begrenzing != BegrenzingTypeEnum.Onbekend)//Alleen de scheidingsconstructies gebruiken waarvan de begrenzing bekend is
                            {
                                double Uitwendig_H_T = 0;
                                double A_deel = 0;
                                double U_deel = 0;
                                double f_deel = 0;

                                // For partitions to outside air, 0.1 is added to U of openings,
                                // construction parts and roofs. Floors are counted without it.
                                double deltaU_dak = 0.0;
                                if (Begrenzing == BegrenzingTypeEnum.BuitenLucht)
                                {
                                    deltaU_dak = 0.1;
                                }
                                Guid AangrenzendeRuimteId = RegelgevingDataExtractor.GeefAangrenzendeRuimte(this.Gebouwmodel, RuimteId, ConstructieId);
                                // Ta is the neighbour room's temperature. Bepaal_f uses it to
                                // weigh the partition and it is stored with the partition record.
                                double Temp_Ta = BepaalRuimteTemperatuur(AangrenzendeRuimteId);

                                List<EPGDaglichtopening> ConstructieDaglichtopeningen = new List<EPGDaglichtopening>();
                                List<EPGConstructie> ConstructieDelen = new List<EPGConstructie>();
                                List<EPGConstructie> EpgDaken = new List<EPGConstructie>();
                                List<EPGVloer> EpgVloeren = new List<EPGVloer>();

                                double VloerUmidden = 0.0;

                                // VerzamelGegevensConstructie fills the four lists by ref.
                                // Openings and parts are also copied into the room-wide lists for
                                // the solar calculation.
                                VerzamelGegevensConstructie(RuimteId, ConstructieId, Begrenzing, ref ConstructieDaglichtopeningen, ref ConstructieDelen, ref EpgDaken, ref EpgVloeren, ref VloerUmidden);
                                EpgDaglichtopeningen.AddRange(ConstructieDaglichtopeningen);
                                EpgConstructies.AddRange(ConstructieDelen);

                                //Bij een aangrenzende onverwarmde ruimte geldt de b-factor van de onverwarmde ruimte
                                bool f_onverwarmd = (Begrenzing == BegrenzingTypeEnum.Scheidingsconstructie_ruimte && !IsRuimteVerwarmd(AangrenzendeRuimteId));
                                if (f_onverwarmd)
                                {
                                    f_deel = Bepaal_f_onverwarmd(AangrenzendeRuimteId);
                                }

                                foreach (EPGDaglichtopening Opening in ConstructieDaglichtopeningen)
                                {
                                    // Openings are passed to Bepaal_f with _f and _f_wind both 0.
                                    _f = 0;
                                    _f_wind = 0;

                                    A_deel = Opening.A_w;
                                    U_deel = Opening.U;
                                    if (!f_onverwarmd)
                                    {
                                        f_deel = Bepaal_f(Temp_Ti_hoog, T_e, Temp_Ta, _f, _f_wind, Begrenzing, false, false);
                                    }
                                    // Example: a 2 m² window with U 1.6 to outside air and f 1
                                    // adds 2 * (1.6 + 0.1) * 1 = 3.4 W/K.
                                    Uitwendig_H_T += A_deel * (U_deel + deltaU_dak) * f_deel;
                                    _A += A_deel;
                                    _U += U_deel;
                                    _N += 1;
                                }

                                foreach (EPGConstructie Constructie in ConstructieDelen)
                                {
                                    A_deel = Constructie.A;
                                    U_deel = Constructie.U;

                                    // Parts sloped between 15 and 165 degrees, not bordering
                                    // water, get f 1 directly. All other parts call Bepaal_f with
                                    // _f 3, or 0 for water, and the IsDak flag. Both paths set
                                    // f_deel even when the neighbour is unheated.
                                    if (Begrenzing != BegrenzingTypeEnum.BuitenWater && Constructie.Helling > 15 && Constructie.Helling < 165)
                                    {
                                        f_deel = 1;
                                    }
                                    else
                                    {
                                        _f = 3;
                                        _f_wind = 0;
                                        if (Begrenzing == BegrenzingTypeEnum.BuitenWater)
                                        {
                                            _f = 0;
                                        }

                                        f_deel = Bepaal_f(Temp_Ti_hoog, T_e, Temp_Ta, _f, _f_wind, Begrenzing, false, Constructie.IsDak);
                                    }

                                    Uitwendig_H_T += A_deel * (U_deel + deltaU_dak) * f_deel;
                                    _A += A_deel;
                                    _U += U_deel;
                                    _N += 1;
                                }

                                // Roof parts follow the same pattern as openings: _f and _f_wind
                                // are 0, and an unheated neighbour's factor is kept.
                                foreach (EPGConstructie Dak in EpgDaken)
                                {
                                    _f = 0;
                                    _f_wind = 0;

                                    A_deel = Dak.A;
                                    U_deel = Dak.U;
                                    if (!f_onverwarmd)
                                    {
                                        f_deel = Bepaal_f(Temp_Ti_hoog, T_e, Temp_Ta, _f, _f_wind, Begrenzing, false, false);
                                    }
                                    Uitwendig_H_T += A_deel * (U_deel + deltaU_dak) * f_deel;
                                    _A += A_deel;
                                    _U += U_deel;
                                    _N += 1;
                                }

                                // Floors are counted with their middle zone area and U value. Each
                                // floor starts with _f 3 and _f_wind 0.
                                foreach (EPGVloer EstricheVloer in EpgVloeren)
                                {
                                    _f = 3;
                                    _f_wind = 0;

                                    A_deel = EstricheVloer.Amidden;
                                    U_deel = EstricheVloer.Umidden;

                                    if (Begrenzing == BegrenzingTypeEnum.BuitenGrond)
                                    {
                                        // Floors on the ground use a fixed adjacent temperature of
                                        // 9. They call Bepaal_f with the floor flag set, and their
                                        // contribution is 1.45 * A * U * b * f. Example: A 50, U
                                        // 0.3, b 1, f 0.5 gives 10.875 W/K.
                                        Temp_Ta = 9;
                                        double b = 1;
                                        _f_deel_placeholder_guard:;
                                        f_deel = Bepaal_f(Temp_Ti_hoog, T_e, Temp_Ta, _f, _f_wind, Begrenzing, true, false);
                                        //Perimeterfactor berekenen.
                                        double Perimeterfactor = 0;
                                        double Perimeterlengte = EstricheVloer.Perimeters.Sum(x => x.Lengte);
                                        if (Perimeterlengte > 0)
                                        {
                                            Perimeterfactor = (2 * EstricheVloer.Amidden) / Perimeterlengte;
                                            if (Perimeterfactor < 2)
                                            {
                                                Perimeterfactor = 2;
                                            }
                                            if (Perimeterfactor > 50)
                                            {
                                                Perimeterfactor = 50;
                                            }
                                        }
                                        double U = U_deel;

                                        Uitwendig_H_T += 1.45 * (A_deel * U * b * f_deel);

                                        _A += A_deel;
                                        _U += U_deel;
                                        _N += 1;
                                    }
                                    else
                                    {
                                        //Alleen vergelijken indien nog niet bepaald.
                                        if (!f_onverwarmd)
                                        {
                                            // When the room's floor lies higher than the
                                            // neighbour's, Bepaal_f gets _f 0 and _f_wind 3.
                                            // Otherwise the loop's starting values 3 and 0 stay.
                                            if (BepaalVloerHoogte(RuimteId) > BepaalVloerHoogte(AangrenzendeRuimteId))
                                            {
                                                _f = 0;
                                                _f_wind = 3;
                                            }
                                            f_deel = Bepaal_f(Temp_Ti_hoog, T_e, Temp_Ta, _f, _f_wind, Begrenzing, true, false);
                                        }
                                        Uitwendig_H_T += A_deel * U_deel * f_deel;
                                        _A += A_deel;
                                        _U += U_deel;
                                        _N += 1;
                                    }
                                }

                                // The partition's contribution is added to the room's H_tr for
                                // every month.
                                H_tr += Uitwendig_H_T;
                                // The partition record is written only at month 1. f, Ta and
                                // U_deel there are the values of the last part handled.
                                if (MaandIndex == 0)
                                {
                                    EPGResultaatRuimteScheiding EpgRuimteScheiding = new EPGResultaatRuimteScheiding();
                                    EpgRuimteScheiding.Naam = RegelgevingDataExtractor.GeefInstantieNaam(this.Gebouwmodel, ConstructieId);
                                    EpgRuimteScheiding.A = _A;
                                    // U is the plain average over all counted parts. For example,
                                    // parts with U 1.6 and 0.3 give 0.95 whatever their areas.
                                    // With no parts it falls back to U_deel.
                                    EpgRuimteScheiding.U = _N > 0 ? _U / _N : U_deel;
                                    EpgRuimteScheiding.f = f_deel;
                                    EpgRuimteScheiding.Ti = Temp_Ti_hoog;
                                    EpgRuimteScheiding.Te = T_e;
                                    EpgRuimteScheiding.Ta = Temp_Ta;
                                    EpgRuimteScheiding.HT = Uitwendig_H_T;
                                    EpgRuimte.Scheidingsconstructies.Add(EpgRuimteScheiding);
                                }
                            }
                        }
                    }

                    // Example: H_tr 50, Ti 20 and Te 5 give Q_T_hoog 750 and Q_T_laag 650. These
                    // are then multiplied by their share of the month's time.
                    var Q_T_hoog = H_tr * (Temp_Ti_hoog - T_e);
                    var Q_T_laag = H_tr * (Temp_Ti_laag - T_e);

                    //Vermenigdvuldig met het aantal uren in de maand
                    Phi_tr = Q_T_hoog * t_hoog_maand;
                    Phi_tr += Q_T_laag * (t_laag_maand);

                    //Infiltratie
                    double Q_ve = 0;
                    double Phi_i = 0;
                    double Phi_vent = 0;
                    // z is 0.7 when no construction borders outside air. It becomes 1 when at
                    // least one does, and 0.5 when an opposite orientation is also found.
                    double z = 0.7;
                    bool ISSO51_meerder_bouwlagen = false;
                    bool ISSO51_top_bouwlaag = false;
                    OrientatieEnum ISSO51Orientatie = OrientatieEnum.Onbekend;

                    //Z-factor bepalen aan de hand van de orientaties van de constructies grenzend aan de buitenlucht
                    foreach (Guid ConstructieId in ((DhGebouwModel.DhInstantiesModel)this.Gebouwmodel).GeefRuimteConstructies(RuimteId))
                    {
                        if (RegelgevingDataExtractor.IsRekenconstructie(this.Gebouwmodel, ConstructieId) && RegelgevingDataExtractor.BepaalBegrenzing(this.Gebouwmodel, RuimteId, ConstructieId) == BegrenzingTypeEnum.BuitenLucht)
                        {
                            ISSO51_meerder_bouwlagen = true;
                            OrientatieEnum ConstructieOrientatie = GeefOrientatie(ConstructieId);

                            // The first outside-air orientation found is kept. Each later
                            // orientation is only checked for being directly opposite to that
                            // first one.
                            if (ISSO51Orientatie == OrientatieEnum.Onbekend)
                            {
                                ISSO51Orientatie = ConstructieOrientatie;
                            }
                            else if (ISSO51Orientatie == OrientatieEnum.N && ConstructieOrientatie == OrientatieEnum.Z
                                || ISSO51Orientatie == OrientatieEnum.NO && ConstructieOrientatie == OrientatieEnum.ZW
                                || ISSO51Orientatie == OrientatieEnum.O && ConstructieOrientatie == OrientatieEnum.W
                                || ISSO51Orientatie == OrientatieEnum.ZO && ConstructieOrientatie == OrientatieEnum.NW
                                || ISSO51Orientatie == OrientatieEnum.Z && ConstructieOrientatie == OrientatieEnum.N
                                || ISSO51Orientatie == OrientatieEnum.ZW && ConstructieOrientatie == OrientatieEnum.NO
                                || ISSO51Orientatie == OrientatieEnum.W && ConstructieOrientatie == OrientatieEnum.O
                                || ISSO51Orientatie == OrientatieEnum.NW && ConstructieOrientatie == OrientatieEnum.ZO)
                            {
                                ISSO51_top_bouwlaag = true;
                            }
                        }
                    }
                    if (ISSO51_meerder_bouwlagen)
                    {
                        z = 1;
                        if (ISSO51_top_bouwlaag)
                        {
                            z = 0.5;
                        }
                    }

                    // The zone's infiltration flow is scaled by the room's floor share.
                    double _qv = BepaalLuchtVolumestroomInfiltratie(RekenzoneId, Fractie_Ag);

                    //Temperatuurcorrectie
                    double T_corr = 0;

                    // With T_corr 0 this ratio equals 1 for infiltration.
                    double f_v = (Temp_Ti_hoog + T_corr - T_e) / (Temp_Ti_hoog - T_e);
                    // H_v_inf = z * qv * 1.2 * f_v. Multiplied by each temperature difference and
                    // period, it gives the infiltration loss Phi_i.
                    double H_v_inf = z * _qv * 1.2 * f_v;
                    double Phi_v_inf_hoog = H_v_inf * (Temp_Ti_hoog - T_e);
                    double Phi_v_inf_laag = H_v_inf * (Temp_Ti_laag - T_e);
                    Phi_i = Phi_v_inf_hoog * t_hoog_maand;
                    Phi_i += Phi_v_inf_laag * t_laag_maand;

                    //Ventilatieverlies
                    bool InvoerVentilatiemiddelentabel;
                    // The ventilation flow is determined per room from its area and the zone's use
                    // function. The out flag tells whether ventilation-means table input was
                    // found.
                    double _v = this.BepaalLuchtVolumestroomVentilatie(RuimteId, A_Ruimte, this.Rekenzones[RekenzoneId].Gebruiksfunctie, out InvoerVentilatiemiddelentabel);

                    // Without table input, f_v is recalculated with a supply temperature of 18.
                    // Example: Ti 20 and Te 5 give (20 - 18) / (20 - 5) ≈ 0.133. This reduced
                    // value is also the fv stored on the record.
                    if (!InvoerVentilatiemiddelentabel)
                    {
                        double A2 = 18;
                        f_v = (Temp_Ti_hoog + T_corr - A2) / (Temp_Ti_hoog - T_e);
                    }

                    double H_v_vent = _v * 1.2 * f_v;
                    double Phi_v_vent_hoog = H_v_vent * (Temp_Ti_hoog - T_e);
                    double Phi_v_vent_laag = H_v_vent * (Temp_Ti_laag - T_e);
                    Phi_vent = Phi_v_vent_hoog * t_hoog_maand;
                    Phi_vent += Phi_v_vent_laag * t_laag_maand;

                    // The room's air loss is the larger of infiltration and ventilation, not their
                    // sum. For example, 300 and 450 give 450.
                    Q_ve += Math.Max(Phi_i, Phi_vent);

                    //Zonnewarmtewinsten
                    double CorrectionFactorZonwering = Rekenzones[RekenzoneId].CorrectiefactorZonwering;
                    // The solar sum uses all of the room's collected openings and constructions,
                    // multiplied by the total of the two time parts, which equals the table's t
                    // for the month.
                    double Phi_sol_ruimte = this.Bereken_Som_F_sol(EpgDaglichtopeningen, EpgConstructies, Maand, false, false, false, 0, CorrectionFactorZonwering, false) * (t_hoog_maand + t_laag_maand);
                    //Interne warmtewinsten
                    double Phi_int_ruimte = 0;

                    //Bepaal de interne warmtewinst van de ruimte
                    if (RuimteNaam.ToLower().Contains("woonkamer"))
                    {
                        Phi_int_ruimte = this.Rekenzones[RekenzoneId].InterneWarmteWoning * (t_hoog_maand + t_laag_maand);
                    }

                    // The room's net need can be negative when its gains exceed its losses. It is
                    // added to the zone total as it is.
                    double Q_sol_ruimte = Phi_sol_ruimte + Phi_int_ruimte;

                    //Nu pas extern (excl QH_nd) corrigeren met gratis warmtewinsten per ruimte
                    double Q_H_nd_ruimte = Phi_tr + Q_ve - Q_sol_ruimte;//Zonnewarmte en interne warmtewinst

                    //Optellen bij de totalen ter informatie
                    Q_H_sol += Phi_sol_ruimte;
                    Q_H_int += Phi_int_ruimte;
                    Q_H_tr += Phi_tr;
                    Q_H_ve += Q_ve;
                    Q_H_nd += Q_H_nd_ruimte;

                    // Per-room results are written for every month, even when ResultaatBewaren is
                    // false.
                    EpgRuimte.Ti_hoog = Temp_Ti_hoog;
                    EpgRuimte.Ti_laag = Temp_Ti_laag;
                    EpgRuimte.Q_T[MaandIndex] = Phi_tr;
                    EpgRuimte.H_T[MaandIndex] = H_tr;
                    EpgRuimte.Q_V[MaandIndex] = Q_ve;
                    EpgRuimte.Q_gain[MaandIndex] = Q_sol_ruimte;

                    EpgRuimte.Phi_T_hoog[MaandIndex] = Q_T_hoog;
                    EpgRuimte.Phi_T_laag[MaandIndex] = Q_T_laag;
                    EpgRuimte.Phi_i[MaandIndex] = Phi_i;
                    EpgRuimte.qi = _qv;
                    EpgRuimte.z = z;
                    EpgRuimte.Phi_vent[MaandIndex] = Phi_vent;
                    EpgRuimte.qv = _v;
                    EpgRuimte.fv = f_v;
                }
            }

            //Warmtebehoefte kan niet negatief worden
            if (Q_H_nd < 0)
            {
                Q_H_nd = 0;
            }

            //Per rekenzone het resultaat bewaren
            if (ResultaatBewaren)
            {
                // As in the first variant, monthly totals are added with += so repeated calls for
                // the same month add up.
                mResultaat.Verwarming.Q_H_nd[MaandIndex] += Q_H_nd;
                mResultaat.Verwarming.Q_H_tr[MaandIndex] += Q_H_tr;
                mResultaat.Verwarming.Q_H_ve[MaandIndex] += Q_H_ve;
                mResultaat.Verwarming.Q_H_int[MaandIndex] += Q_H_int;
                mResultaat.Verwarming.Q_H_sol[MaandIndex] += Q_H_sol;
                // These fields are not computed here. Adding 0 leaves their stored sums unchanged,
                // while the night and weekend reduction values are overwritten with 0.
                mResultaat.Verwarming.n_H_gn[MaandIndex] += 0;
                mResultaat.Verwarming.H_H_tr[MaandIndex] += 0;
                mResultaat.Verwarming.H_H_tr_adj[MaandIndex] += 0;
                mResultaat.Verwarming.H_H_ve_adj[MaandIndex] += 0;
                mResultaat.Verwarming.a_H_red_night = 0;
                mResultaat.Verwarming.a_H_red_wknd = 0;
            }

            return Q_H_nd;
        }

        /// <summary>
        /// Gives a factor for an unheated neighbour room, based on that room's own constructions.
        /// With an outside-air roof it is 0.7 when insulated moderately or well, and 0.9 otherwise.
        /// Without a roof it depends on the count of distinct outside-air orientations: 1 gives
        /// 0.4, 2 gives 0.6 with a door or 0.5 without, 3 or more gives 0.8, and none gives 0.
        /// </summary>
        private double Bepaal_f_onverwarmd(Guid AangrenzendeRuimteId)
        {
            double f_onverwarmd = 1;

            List<EPGDaglichtopening> EpgDaglichtopeningen = new List<EPGDaglichtopening>();
            List<EPGConstructie> EpgConstructies = new List<EPGConstructie>();
            List<EPGConstructie> EpgDaken = new List<EPGConstructie>();
            List<EPGVloer> EpgVloeren = new List<EPGVloer>();

            #region Berekening van b_onverwarmd

            //Eerst de gegevens van alle constructies van de aangrenzende ruimte verzamelen
            foreach (Guid ConstructieId in ((DhGebouwModel.DhInstantiesModel)this.Gebouwmodel).GeefRuimteConstructies(AangrenzendeRuimteId))
            {
                if (RegelgevingDataExtractor.IsRekenconstructie(this.Gebouwmodel, ConstructieId))
                {
                    BegrenzingTypeEnum Begrenzing = RegelgevingDataExtractor.BepaalBegrenzing(this.Gebouwmodel, AangrenzendeRuimteId, ConstructieId);
                    if (Begrenzing != BegrenzingTypeEnum.Onbekend)
                    {
                        double VloerUmidden = 0;
                        // The lists collect data for every known-boundary construction of the
                        // neighbour. Only the construction list is examined below.
                        VerzamelGegevensConstructie(AangrenzendeRuimteId, ConstructieId, Begrenzing, ref EpgDaglichtopeningen, ref EpgConstructies, ref EpgDaken, ref EpgVloeren, ref VloerUmidden);
                    }
                }
            }
            //Hieronder wordt gekeken naar de dakconstructie
            bool HeeftDakConstructie = false;
            bool HeeftIsolatieInDakconstructie = false;
            // A door is detected from any collected construction of type "Deur", whatever its
            // boundary.
            bool HeeftDeur = EpgConstructies.Exists(x => x.ConstructieType == "Deur");
            List<OrientatieEnum> EpgOrientaties = new List<OrientatieEnum>();
            // Orientations and roofs are counted only for constructions bordering outside air, and
            // each orientation is counted once.
            foreach (EPGConstructie EpgConstructie in EpgConstructies)
            {
                if (EpgConstructie.Begrenzing == BegrenzingTypeEnum.BuitenLucht)
                {
                    //Oriëntatieklasse verzamelen
                    if (!EpgOrientaties.Contains(EpgConstructie.Orientatie))
                    {
                        EpgOrientaties.Add(EpgConstructie.Orientatie);
                    }
                    if (EpgConstructie.IsDak)
                    {
                        HeeftDakConstructie = true;
                        if ((EpgConstructie.IsolatieAanwezig == IsolatieAanwezigEnum.Matig_geisoleerd) || (EpgConstructie.IsolatieAanwezig == IsolatieAanwezigEnum.Goed_geisoleerd))
                        {
                            HeeftIsolatieInDakconstructie = true;
                        }
                    }
                }
            }

            //Bij 1 of meerdere orientatieklasse(s) geldt een andere b-factor
            int AantalOrientatieklassen = EpgOrientaties.Count;
            if (HeeftDakConstructie)
            {
                if (HeeftIsolatieInDakconstructie)
                {
                    f_onverwarmd = 0.7;
                }
                else
                {
                    f_onverwarmd = 0.9;
                }
            }
            else  //Dakconstructie is niet aangetroffen
            {
                // Without a roof, the factor starts at 0 and keeps that value when no outside-air
                // orientation was found.
                f_onverwarmd = 0;

                if (AantalOrientatieklassen == 1)
                {
                    f_onverwarmd = 0.4;
                }
                else if (AantalOrientatieklassen == 2)
                {
                    if (HeeftDeur == true)
                    {
                        f_onverwarmd = 0.6;
                    }
                    else
                    {
                        f_onverwarmd = 0.5;
                    }
                }
                else if (AantalOrientatieklassen >= 3)
                {
                    f_onverwarmd = 0.8;
                }
            }
            #endregion

            return f_onverwarmd;
        }

        /// <summary>
        /// A room counts as heated unless its instance name ends with " - ov".
        /// </summary>
        private bool IsRuimteVerwarmd(Guid RuimteId)
        {
            return !RegelgevingDataExtractor.GeefInstantieNaam(this.Gebouwmodel, RuimteId).EndsWith(" - ov");
        }

        /// <summary>
        /// Returns the distance written by GeefAfstandInMeter. It is used only to compare the floor
        /// levels of two rooms.
        /// </summary>
        private double BepaalVloerHoogte(Guid RuimteId)
        {
            double afstandVloerPeil = 0.0;
            RegelgevingDataExtractor.GeefAfstandInMeter(this.Gebouwmodel, RuimteId, "vloerhoogte t.o.v. peil", out afstandVloerPeil);
            return afstandVloerPeil;
        }

        /// <summary>
        /// Returns the zone's infiltration flow times the room's floor share. For example, 0.05
        /// with a share of 0.2 gives 0.01.
        /// </summary>
        private double BepaalLuchtVolumestroomInfiltratie(Guid RekenzoneId, double fractie_Ag)
        {
            bool InvoerVentilatiemiddelentabel;
            int ToegekendeVersie = mVersie8088;
            // mVersie8088 is set to -1 only while Bereken_q_ve_inf runs, and the assigned version
            // is restored right after the call.
            mVersie8088 = -1;//Niet gebruiken, dan kun je niet omgaan met het aanleveren van systeemvariant voor ventilatie in alle rekenzones
            double value = Bereken_q_ve_inf(RekenzoneId, this.Rekenzones[RekenzoneId].Ventilatiesysteem, out InvoerVentilatiemiddelentabel);
            mVersie8088 = ToegekendeVersie;
            return value * fractie_Ag;
        }
        #endregion
    }
}
