/*
 * Works out the heat-loss inputs for the EPG calculation: floor heat-loss coefficients for ground
 * contact and crawl spaces, U-values, surface resistances, orientation, shading values and linear
 * cold bridges, all read from the building model. VerzamelConstructieGegevens builds one
 * construction record by chaining the shading helpers, BepaalWarmteovergangsweerstanden and
 * BepaalUWaardeConstructie. VerzamelGegevensKoudebruggen walks rooms, then their constructions,
 * then the building parts in them, using GeefRekenzoneRuimtes and VerzamelGegevensKoudebrug. Three
 * shared flags on the partial class steer most choices: mNEN1068_2012 selects the formula set and
 * fixed values, mUitgebreid selects the detailed or the flat-rate route, and mVersie7120 controls
 * rounding.
 */
using LorsaLin;
using DorviNo;
using DhGebouwModel;
using System;
using System.Collections.Generic;
using System.Linq;
using DhObject;
using Regelgeving;
using Regelgeving.NEN7120Data;
using Regelgeving.EzieData;
using Regelgeving.ISSO51;
using Regelgeving.NEN8088;
using Regelgeving.NEN1068;
namespace Regelgeving.NEN7120
{
    /// <summary>
    /// Voert rekenmodellen uit die bij de EPG van toepassing zijn volgens NEN 7120/A.1:2014.
    /// </summary>
    public partial class Berekening
    {
        #region Warmteverlies

        /// <summary>
        /// Bepaal informatie over de aanwezigheid van isolatie in een constructie.
        /// 
        /// Eerst worden de bouwdeelonderdelen van het bouwdeel opgehaald.
        /// Daarna worden alle mogelijke instanties uit de instantierelaties opgehaald die bij het bouwdeel kunnen voorkomen.
        /// </summary>
        /// <param name="BouwdeelId"></param>
        /// <param name="IsolatieDikte"></param>
        /// <param name="Luchtspouw"></param>
        /// <returns>Wat is de aanwezigheid van isolatie (wel = 1, niet = 0, onbekend = -1).</returns>
        private IsolatieAanwezigEnum BepaalAanwezigheidIsolatie(Guid BouwdeelId, out double IsolatieDikte, out Boolean Luchtspouw)
        {
            // Onbekend only survives when the building part has no sub-parts at all.
            IsolatieAanwezigEnum IsolatieAanwezig = IsolatieAanwezigEnum.Onbekend;
            IsolatieDikte = 0;
            Luchtspouw = false;

            DhBasisGuidLijst OnderdelenLijst = new DhBasisGuidLijst();
            OnderdelenLijst = mGebouwmodel.GeefBouwdeelOnderdelen(BouwdeelId);

            // Sub-parts reached through each named instance relation are added as well, so
            // isolation stored on related instances is also checked.
            foreach (string RelatieNaam in mGebouwmodel.GeefInstantieRelatieNamen(BouwdeelId))
            {
                OnderdelenLijst.AddRange(mGebouwmodel.GeefInstantieSubInstanties(BouwdeelId, DhDbKlasseEnum.BouwdeelOnderdeel, RelatieNaam));
            }

            if (OnderdelenLijst.Count > 0)
            {
                // Once there is at least one sub-part, the default becomes Nee, and only an
                // isolation layer thick enough lifts it to Ja.
                IsolatieAanwezig = IsolatieAanwezigEnum.Nee;
                foreach (Guid OnderdeelId in OnderdelenLijst)
                {
                    // Each sub-part is checked as either isolation or an air cavity. The thickness
                    // reported is the one from the last isolation part visited, while a Ja found
                    // earlier is never reset.
                    if (RegelgevingDataExtractor.IsIsolatie(Gebouwmodel, OnderdeelId))
                    {
                        RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OnderdeelId, "dikte", out IsolatieDikte);
                        // Only a "dikte" value above 1.1 counts as present isolation. For example,
                        // a value of 1.0 falls to the else branch and is reported as thickness 0.
                        if (IsolatieDikte > 0.0 + 1.1)
                        {
                            IsolatieAanwezig = IsolatieAanwezigEnum.Ja;
                        }
                        else
                        {
                            IsolatieDikte = 0;
                        }
                    }
                    else if (RegelgevingDataExtractor.IsLuchtspouw(Gebouwmodel, OnderdeelId))
                    {
                        // The air-cavity flag is set separately from the isolation status, so a
                        // construction can report both.
                        Luchtspouw = true;
                    }
                }
            }

            return IsolatieAanwezig;
        }

        /// <summary>
        /// Bepaal een aangepaste vloeroppervlakte door van buitenmaten de interne oppervlakte te bepalen.
        /// </summary>
        /// <param name="A_ext">Buitenmaten vloeroppervlakte</param>
        /// <returns></returns>
        private Double VanBuitenmatenNaarBinnenmaten(Double A_ext)
        {
            // Subtracts 0.6 times the square root of the external area. For example, A_ext = 100
            // gives 100 - 0.6 * 10 = 94.
            return A_ext - 0.6 * Math.Sqrt(A_ext);
        }

        /// <summary>
        /// Bepaal de warmteverlies coefficienten voor een vloer.
        /// </summary>
        /// <param name="D_U_for">Dikte van het bovenste slijtlaag van de begane grondvloer in m.</param>
        /// <param name="Vloer"></param>
        private void BepaalWarmteverliescoefficientenVloer(Double D_U_for, EPGVloer Vloer)
        {
            // These are parallel lists: index i in both refers to the same perimeter segment, and
            // the H_g formulas rely on that pairing.
            List<Double> perimeterlijst = new List<double>();
            List<Double> psilijst = new List<double>();

            foreach (EPGPerimeter Perimeter in Vloer.Perimeters)
            {
                perimeterlijst.Add(Perimeter.Lengte);
                psilijst.Add(Perimeter.Psi_e);
            }

            // Without any perimeter length, B_f cannot be formed, so the method returns before
            // touching the floor. Uvl_gr, H_g, H_pi and H_pe then keep whatever values they had.
            if (perimeterlijst.Sum() <= 0)
            {
                return;
            }

            // The characteristic floor dimension B_f comes from the floor area and the total
            // perimeter length, and it is reused by every formula below.
            double B_f = Formules2012.B_f(Vloer.Amidden, perimeterlijst.Sum());

            double z = 0;
            // z is the depth below ground level and stays 0 for floors at or above ground. For
            // example, HoogteTovMaaiveld = -0.8 gives z = 0.8.
            if (Vloer.HoogteTovMaaiveld < 0)
            {
                z = -Vloer.HoogteTovMaaiveld;
            }

            double f_gw = 2.0;
            double U_fl = 0;
            // For floors that are not above a crawl space, this ground-contact U-value is the
            // final floor U (see the else branch).
            double U_fl_temp = Formules2012.U_f(f_gw, B_f, Vloer.d_f_eq, z);

            #region Berekening beganegrondvloer
            double U_bw = 0;
            double U_g = 0;
            double U_x = 0;
            double U_x_V = 0;
            if (Vloer.Begrenzing == BegrenzingTypeEnum.Kruipruimte)
            {
                // z is reused here as the crawl-space depth. The below-ground H_pe call later only
                // runs for non-crawl-space floors, so this override never reaches it.
                z = Vloer.Kruipruimte_z_Vloer;
                double U_bf = Formules2012.U_f(f_gw, B_f, Vloer.d_bf_eq, z);

                double A_f = Vloer.Kruipruimte_A_Vloer;

                // Without an equivalent thickness for crawl-space walls in the ground, U_bw stays
                // 0, so U_g only reflects the crawl-space floor, and an informational remark is
                // logged.
                if (Vloer.Kruipruimte_d_bw_eq > 0)
                {
                    U_bw = Formules2012.U_bw(f_gw, Vloer.Kruipruimte_z_Vloer, Vloer.Kruipruimte_d_bw_eq, Vloer.d_bf_eq);
                }
                else
                {
                    mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Informatie, "Geen kruipruimtewanden grenzend aan grond aanwezig",
                        GeefEpgNaam(true), "Warmteverlies vloer", null, " ", " "));
                }

                double A_w = Vloer.Kruipruimte_A_WandGrond;
                U_g = Formules2012.U_g(U_bf, A_w, U_bw, A_f);

                // These fixed surface resistances are used only for the crawl-space wall that
                // faces outside air, whose U-value then feeds the transmission part U_x_T.
                double Rsi_w = 0.13;
                double Rse_w = 0.04;
                double U_w = BepaalUWaardeConstructie(Vloer.Kruipruimte_Rc_WandLucht, Rsi_w, Rse_w);
                double U_x_T = Formules2012.U_x_T(Vloer.Kruipruimte_A_WandLucht, perimeterlijst.Sum(), U_w, B_f);

                // U_x combines transmission through the crawl-space walls to air (U_x_T) and the
                // ventilation part (U_x_V), which depends on the floor's Epsilon and B_f.
                U_x_V = Formules2012.U_x_V(Vloer.Epsilon, 5.0, 0.05, B_f);

                U_x = Formules2012.U_x(U_x_T, U_x_V);

                List<Double> Rs = new List<Double>();
                Rs.Add(Vloer.Rc);
                // U_fl_temp is replaced by the floor's own U-value from Rc, Rsi and Rse. The
                // crawl-space H_pi and H_pe below then use that value rather than the
                // ground-contact one.
                U_fl_temp = Formules2012.U_T(Vloer.Rsi, Rs, Vloer.Rse);

                // The resulting floor U combines the floor's own U with the crawl-space ground
                // path U_g and the air path U_x.
                U_fl = Formules2012.U_fl(U_fl_temp, U_g, U_x);
            }
            else
            {
                U_fl = U_fl_temp;
            }
            #endregion

            // The three H values are reset first, so a floor bounded by outside air ends with all
            // of them at 0 and only Uvl_gr set.
            Vloer.Uvl_gr = U_fl;
            Vloer.H_g = 0;
            Vloer.H_pi = 0;
            Vloer.H_pe = 0;

            // Beganegrondvloer
            if (Vloer.Begrenzing != BegrenzingTypeEnum.Buitenlucht)
            {
                #region Warmteverliescoefficient ontvangende laag
                // The detailed route passes every perimeter length with its own psi. The flat-rate
                // route only passes the total perimeter, plus D_U_for for floors below ground.
                if (mUitgebreid)
                {
                    if (Vloer.HoogteTovMaaiveld < 0)
                    {
                        // For floors below ground level, the wall area in contact with the ground
                        // and its U-value are added to the ground heat loss.
                        Vloer.H_g = Formules2012.H_g(Vloer.Amidden, U_fl, perimeterlijst, psilijst, Vloer.A_WandGrond, Vloer.U_WandGrond);
                    }
                    else
                    {
                        Vloer.H_g = Formules2012.H_g(Vloer.Amidden, U_fl, perimeterlijst, psilijst);
                    }
                }
                else
                {
                    if (Vloer.HoogteTovMaaiveld < 0)
                    {
                        Vloer.H_g = Formules2012.H_g_for(Vloer.Amidden, U_fl, perimeterlijst.Sum(), Vloer.A_WandGrond, Vloer.U_WandGrond, D_U_for);
                    }
                    else
                    {
                        Vloer.H_g = Formules2012.H_g_for(Vloer.Amidden, U_fl, perimeterlijst.Sum());
                    }
                }
                #endregion

                #region Warmteverliescoefficient aangrenzende buitenlucht
                double h = 3.0;
                if (Vloer.Begrenzing == BegrenzingTypeEnum.Kruipruimte)
                {
                    // Above a crawl space, the periodic coefficients use the crawl-space floor
                    // thickness, the floor's own U-value and U_x instead of wall data.
                    double d_f = Vloer.d_bf_eq;
                    Vloer.H_pi = Formules2012.H_pi(Vloer.Amidden, U_fl_temp, f_gw, h, U_x);
                    Vloer.H_pe = Formules2012.H_pe(U_fl_temp, perimeterlijst.Sum(), f_gw, h, d_f, U_x, Vloer.Amidden);
                }
                else
                {
                    double d_f = Vloer.d_f_eq;
                    double d_bw = Vloer.d_bw_eq;
                    if (Vloer.HoogteTovMaaiveld < 0)
                    {
                        // For floors below ground level, the periodic coefficients also take the
                        // ground-contact wall area, the wall thickness and the depth z.
                        double A_w = Vloer.A_WandGrond;
                        Vloer.H_pi = Formules2012.H_pi(Vloer.Amidden, f_gw, d_f, h, A_w, d_bw);
                        Vloer.H_pe = Formules2012.H_pe(perimeterlijst.Sum(), f_gw, z, h, d_bw, d_f);
                    }
                    else
                    {
                        Vloer.H_pi = Formules2012.H_pi(Vloer.Amidden, f_gw, d_f, h);
                        Vloer.H_pe = Formules2012.H_pe(perimeterlijst.Sum(), f_gw, d_f, h);
                    }
                }
                #endregion
            }
        }

        /// <summary>
        /// Bepaal oriëntatie voor een constructie.
        /// </summary>
        /// <param name="ConstructieId"></param>
        /// <returns></returns>
        private OrientatieEnum BepaalOrientatie(Guid ConstructieId)
        {
            OrientatieEnum Orientatie = OrientatieEnum.Onbekend;
            // The local angle of the construction is turned by the building's north direction and
            // a further 90 degrees before it is matched to a compass sector.
            double Noordrichting = 90;
            double Hoeklokaal = 0;

            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, GebouwId, "noordrichting", out Noordrichting);
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, ConstructieId, "hoek lokaal", out Hoeklokaal);
            // Example: "hoek lokaal" 200 and "noordrichting" 0 give 200 - 0 - 90 = 110, which
            // falls in (67.5, 112.5] and yields West.
            Hoeklokaal = Hoeklokaal - Noordrichting - 90;

            // These two loops bring any angle into the range [0, 360). For example, -180 becomes
            // 180, which yields Zuid.
            while (Hoeklokaal < 0)
            {
                Hoeklokaal = Hoeklokaal + 360;
            }
            while (Hoeklokaal >= 360)
            {
                Hoeklokaal = Hoeklokaal - 360;
            }

            // Each sector is 45 degrees wide and centred on a multiple of 45, with the upper bound
            // inclusive. Noord covers the wrap-around range (337.5, 360) and [0, 22.5].
            if (Hoeklokaal > 360 - 22.5 || Hoeklokaal <= 22.5)
            {
                Orientatie = OrientatieEnum.Noord;
            }
            else if (Hoeklokaal > 22.5 && Hoeklokaal <= 67.5)
            {
                Orientatie = OrientatieEnum.NoordWest;
            }
            else if (Hoeklokaal > 67.5 && Hoeklokaal <= 112.5)
            {
                Orientatie = OrientatieEnum.West;
            }
            else if (Hoeklokaal > 112.5 && Hoeklokaal <= 157.5)
            {
                Orientatie = OrientatieEnum.ZuidWest;
            }
            else if (Hoeklokaal > 157.5 && Hoeklokaal <= 202.5)
            {
                Orientatie = OrientatieEnum.Zuid;
            }
            else if (Hoeklokaal > 202.5 && Hoeklokaal <= 247.5)
            {
                Orientatie = OrientatieEnum.ZuidOost;
            }
            else if (Hoeklokaal > 247.5 && Hoeklokaal <= 292.5)
            {
                Orientatie = OrientatieEnum.Oost;
            }
            else if (Hoeklokaal > 292.5 && Hoeklokaal <= (360.0 - 22.5))
            {
                Orientatie = OrientatieEnum.NoordOost;
            }

            return Orientatie;
        }

        /// <summary>
        /// Geeft de orientatie van een bepaalde instantie.
        /// </summary>
        /// <param name="InstantieId"></param>
        /// <returns></returns>
        private OrientatieEnum GeefOrientatie(Guid InstantieId)
        {
            string Orientatie = string.Empty;
            // Unlike BepaalOrientatie, this reads a stored orientation text from the instance and
            // lets Enumeratie map it to the enum, with no angle arithmetic.
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, InstantieId, "oriëntatie", out Orientatie);
            return Enumeratie.VanStringNaarOrientatie(Orientatie);
        }

        /// <summary>
        /// Vergaar de koudebrugdebrugvariabelen voor een rekenzone, ruimte of een rekenconstructie.
        /// </summary>
        /// <param name="RekenzoneId"></param>
        /// <param name="RuimteId"></param>
        /// <param name="l"></param>
        /// <param name="psi"></param>
        /// <returns></returns>
        private List<EPGResultaatKoudebrug> VerzamelGegevensKoudebruggen(Guid RekenzoneId, Guid RuimteId, out List<Double> l, out List<Double> psi)
        {
            // The returned list and the l and psi lists are filled together, so index i in each
            // refers to the same cold bridge.
            List<EPGResultaatKoudebrug> koudebruglijst = new List<EPGResultaatKoudebrug>();

            l = new List<double>();
            psi = new List<double>();

            // There are three modes. With both ids set, only that room is searched and boundaries
            // are also checked from the neighbouring side. With only a calculation zone, all its
            // rooms are searched. With only a room, that room alone is searched and it is flagged
            // when unheated.
            Boolean RuimteHeeftRuimteScheidendeConstructies = (RekenzoneId != Guid.Empty) && (RuimteId != Guid.Empty);

            Boolean IsOnverwarmdeSerreVanRuimte = false;
            Boolean IsOnverwarmdeRuimteVanRuimte = false;

            DhBasisGuidLijst RuimteLijst = new DhBasisGuidLijst();
            if (RuimteHeeftRuimteScheidendeConstructies)
            {
                RuimteLijst.Add(RuimteId);
            }
            else
            {
                if ((RekenzoneId != Guid.Empty) && (RegelgevingDataExtractor.IsRekenzone(Gebouwmodel, RekenzoneId)))
                {
                    // GeefRekenzoneRuimtes is called with its default filter, so only indoor or
                    // heated rooms contribute; crawl spaces and unheated rooms or sunspaces are
                    // left out.
                    RuimteLijst = GeefRekenzoneRuimtes(RekenzoneId);
                }
                else if (RuimteId != Guid.Empty)
                {
                    IsOnverwarmdeSerreVanRuimte = RegelgevingDataExtractor.IsOnverwarmdeSerre(Gebouwmodel, RuimteId);
                    IsOnverwarmdeRuimteVanRuimte = RegelgevingDataExtractor.IsOnverwarmdeRuimte(Gebouwmodel, RuimteId);
                    RuimteLijst.Add(RuimteId);
                }
            }

            for (Int32 i = 0; i < RuimteLijst.Count; i++)
            {
                DhBasisGuidLijst ConstructielijstA = new DhBasisGuidLijst();
                ConstructielijstA = mGebouwmodel.GeefRuimteConstructies(RuimteLijst[i]);
                for (Int32 j = 0; j < ConstructielijstA.Count; j++)
                {
                    Guid Id = ConstructielijstA[j];
                    BegrenzingTypeEnum Begrenzing = RegelgevingDataExtractor.BepaalBegrenzing(Gebouwmodel, RuimteLijst[i], Id);

                    // When the boundary seen from this room is Onbekend, it is taken from the
                    // adjacent room across the same construction instead.
                    if (RuimteHeeftRuimteScheidendeConstructies && Begrenzing == BegrenzingTypeEnum.Onbekend)
                    {
                        Guid AangrenzendeRuimteId = RegelgevingDataExtractor.GeefAangrenzendeRuimte(Gebouwmodel, RuimteLijst[i], Id);
                        if (AangrenzendeRuimteId != Guid.Empty)
                        {
                            Begrenzing = RegelgevingDataExtractor.BepaalBegrenzing(Gebouwmodel, AangrenzendeRuimteId, Id);
                        }
                    }

                    // Only calculation constructions are searched. Their opening and joint-line
                    // building parts are gathered, and a building-part group is expanded into the
                    // sub-parts of all its members.
                    if (RegelgevingDataExtractor.IsRekenconstructie(Gebouwmodel, Id))
                    {
                        DhBasisGuidLijst Lijstboutengathet = new DhBasisGuidLijst();
                        Lijstboutengathet = CYMELIA.GebouwModelDataExtractor.GeefRuimteConstructieGatKnooplijnBouwdelen(mGebouwmodel, Id, false);
                        for (Int32 k = 0; k < Lijstboutengathet.Count; k++)
                        {
                            Guid iid = Lijstboutengathet[k];
                            DhBasisGuidLijst lijstfinal = new DhBasisGuidLijst();
                            if (mGebouwmodel.GeefInstantieType(iid) == DhDbKlasseEnum.BouwdeelGroep)
                            {

                                foreach (Guid BIIId in mGebouwmodel.GeefBouwdeelgroepBouwdelen(iid))
                                {
                                    lijstfinal.AddRange(mGebouwmodel.GeefBouwdeelOnderdelen(BIIId));
                                }
                            }
                            else
                            {
                                lijstfinal = mGebouwmodel.GeefBouwdeelOnderdelen(iid);
                            }


                            for (Int32 l2 = 0; l2 < lijstfinal.Count; l2++)
                            {
                                ModelOpbouw opbouw = new ModelOpbouw(mGebouwmodel);
                                // Cold bridges are only gathered on the detailed route. Otherwise
                                // the room loop still runs, but all three lists come back empty.
                                if (mUitgebreid)
                                {
                                    // Lineaire betonnen kolommen in opgaande wanden ProefonderdeelTestmodel1BC1
                                    if ((RuimteHeeftRuimteScheidendeConstructies) &&
                                        ((Begrenzing == BegrenzingTypeEnum.Onverwarmd) || (Begrenzing == BegrenzingTypeEnum.BuitenGrond)) ||
                                        ((!IsOnverwarmdeSerreVanRuimte) && (!RuimteHeeftRuimteScheidendeConstructies) && (Begrenzing != BegrenzingTypeEnum.BuitenGrond) &&
                                        (!IsOnverwarmdeRuimteVanRuimte) && (!RuimteHeeftRuimteScheidendeConstructies) && (Begrenzing != BegrenzingTypeEnum.Onverwarmd)) ||
                                        ((IsOnverwarmdeSerreVanRuimte || IsOnverwarmdeRuimteVanRuimte) && (Begrenzing != BegrenzingTypeEnum.Onbekend)))
                                    {
                                        // The condition above reads as three alternatives. First,
                                        // in room-separating mode with an Onverwarmd or
                                        // BuitenGrond boundary. Second, for an ordinary room
                                        // outside that mode whose boundary is neither. Third, for
                                        // an unheated sunspace or unheated room with a known
                                        // boundary.
                                        if (opbouw.IsLineaireKoudebrug(lijstfinal[l2]))
                                        {
                                            // These are collected as non-floor bridges, so no
                                            // ground psi or fixed floor values apply.
                                            EPGResultaatKoudebrug koudebrug = VerzamelGegevensKoudebrug(lijstfinal[l2], false);
                                            l.Add(koudebrug.Lengte);
                                            psi.Add(koudebrug.Psi);
                                            koudebruglijst.Add(koudebrug);
                                        }
                                    }
                                }
                            }


                        }
                    }

                }
            }

            return koudebruglijst;
        }

        /// <summary>
        /// Verzamel alle gegevens behorende bij bepaalde shapegegevens.
        /// </summary>
        /// <param name="OnderdeelId"></param>
        /// <param name="IsVloer"></param>
        private EPGResultaatKoudebrug VerzamelGegevensKoudebrug(Guid OnderdeelId, Boolean IsVloer)
        {
            bool ForfaitaireToeslag = false;
            double Lengte = 0;
            double Psi = 0;
            double PsiGr = 0;
            string Bron = String.Empty;
            string Naam = String.Empty;

            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OnderdeelId, "naam", out Naam);
            // When the part has no "naam" of its own, the name of its joint-line sub-object is
            // used.
            if (Naam == String.Empty)
            {
                Naam = Gebouwmodel.GeefOnderdeelDeelObjectNaam(OnderdeelId, DhDbKlasseEnum.ShapeKnooplijn);
            }
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OnderdeelId, "type", out Bron);

            // The surcharge flag is read from "25% toeslag" and, only when that read fails, from
            // "25% toeslag psi-waarde".
            if (!RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OnderdeelId, "25% toeslag", out ForfaitaireToeslag))
            {
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OnderdeelId, "25% toeslag psi-waarde", out ForfaitaireToeslag);
            }

            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OnderdeelId, "lineaire warmtedoorgangscoëfficiënt", out Psi);
            // The length is converted to metres by the extractor, so Lengte times Psi gives a
            // heat-loss coefficient per bridge.
            RegelgevingDataExtractor.GeefLengteInMeter(Gebouwmodel, OnderdeelId, out Lengte);
            // Psi is looked up in order of priority: "psi-waarde reken", then "psi-waarde", then
            // "lineaire warmtedoorgangscoëfficiënt". The value from the last call made is the one
            // kept.
            if (!RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OnderdeelId, "psi-waarde reken", out Psi))
            {
                if (!RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OnderdeelId, "psi-waarde", out Psi))
                {
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OnderdeelId, "lineaire warmtedoorgangscoëfficiënt", out Psi);
                }
            }

            if (IsVloer)
            {
                if (mUitgebreid)
                {
                    // On the detailed route, the ground psi for floor perimeters follows the same
                    // fallback chain: "psi-waarde grond reken", then "psi-waarde grond", then the
                    // second coefficient.
                    if (!RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OnderdeelId, "psi-waarde grond reken", out PsiGr))
                    {
                        if (!RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OnderdeelId, "psi-waarde grond", out PsiGr))
                        {
                            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OnderdeelId, "lineaire warmtedoorgangscoëfficiënt 2", out PsiGr);
                        }
                    }
                }
                else
                {
                    // On the flat-rate route, fixed psi values depending on the formula set
                    // replace whatever was read from the model, including the Psi found above.
                    if (mNEN1068_2012)
                    {
                        Psi = 0.5;
                        PsiGr = 0.0;
                    }
                    else
                    {
                        Psi = 0.9;
                        PsiGr = -0.1;
                    }
                }
            }

            // IsPerimeter mirrors IsVloer, so callers can tell floor-perimeter bridges from the
            // others.
            return new EPGResultaatKoudebrug() { Naam = Naam, Bron = Bron, Lengte = Lengte, Psi = Psi, PsiGr = PsiGr, IsPerimeter = IsVloer, ForfaitaireToeslag = ForfaitaireToeslag };
        }

        /// <summary>
        /// Haal van een bepaalde rekenzone alle ruimtes (binnen) op door subruimtegroepen van de rekenzonegroep te doorlopen.
        /// </summary>
        /// <param name="RekenzoneId"></param>
        /// <returns></returns>
        private DhBasisGuidLijst GeefRekenzoneRuimtes(Guid RekenzoneId, bool AlleenBinnenOfVerwarmd = true)
        {
            DhBasisGuidLijst RuimteLijst = new DhBasisGuidLijst();
            // Rooms are two group levels down: zone, then zone groups, then their sub-groups, then
            // rooms. They are appended in traversal order without a duplicate check.
            foreach (Guid Rekenzonegroep in mGebouwmodel.GeefRuimtegroepSubRuimtegroepen(RekenzoneId))
            {
                foreach (Guid RuimteScheidendeRekenzoneConstructieGroep in mGebouwmodel.GeefRuimtegroepSubRuimtegroepen(Rekenzonegroep))
                {
                    DhBasisGuidLijst Lijst = new DhBasisGuidLijst();
                    Lijst = mGebouwmodel.GeefRuimtegroepRuimtes(RuimteScheidendeRekenzoneConstructieGroep);
                    foreach (Guid RuimschikID in Lijst)
                    {
                        // controleer of cond, verw, onverwSerre
                        Boolean binnenverwarmd = true;
                        // With the filter off, every room is kept. With it on, a room needs
                        // "binnen" or "verwarmd" to be true, and must not be a crawl space, an
                        // unheated room or an unheated sunspace.
                        if (AlleenBinnenOfVerwarmd)
                        {
                            binnenverwarmd = false;
                            Boolean cond = true;
                            Boolean verw = true;
                            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, RuimschikID, "binnen", out cond);
                            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, RuimschikID, "verwarmd", out verw);

                            if ((cond || verw) && (!RegelgevingDataExtractor.IsKruipruimte(Gebouwmodel, RuimschikID)) && (!RegelgevingDataExtractor.IsOnverwarmdeRuimte(Gebouwmodel, RuimschikID)) && (!RegelgevingDataExtractor.IsOnverwarmdeSerre(Gebouwmodel, RuimschikID)))
                            {
                                binnenverwarmd = true;
                            }
                        }
                        if (binnenverwarmd)
                        {
                            RuimteLijst.Add(RuimschikID);
                        }
                    }

                }
            }
            return RuimteLijst;
        }

        /// <summary>
        /// Verzamel alle eigenschappen voor een constructie.
        /// </summary>
        /// <param name="RuimteId"></param>
        /// <param name="BouwdeelId"></param>
        /// <param name="Begrenzing"></param>
        /// <param name="Constructie"></param>
        private void VerzamelConstructieGegevens(Guid RuimteId, Guid BouwdeelId, BegrenzingTypeEnum Begrenzing, out EPGConstructie Constructie)
        {
            string Naam = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, BouwdeelId);

            BeschaduwingSituatieEnum Beschaduwing = GeefBeschaduwingSituatie(BouwdeelId);
            double NA = 0;
            double BA = 0;
            double HA = 0;
            Boolean BeschaduwingVoorKoeling = true;

            // The three relative shading values and the cooling flag are worked out here. Which
            // one is kept depends on the shading situation in BepaalRelatieveWaardeBeschaduwing.
            BepaalRelatieveWaardesBeschaduwing(RuimteId, BouwdeelId, out NA, out BA, out HA, out BeschaduwingVoorKoeling);

            double Rc = 0;
            double Helling = 0;
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, BouwdeelId, "Rc-waarde", out Rc);
            // In a grid model, the slope is read from the grid parent of the building part rather
            // than from the part itself.
            if (mGebouwmodel.ModelType == DhObject.InstantiesModelType.Grid)
            {
                DhInstantie parent = DhGebouwModel.Grid.ConstructionGeometry.GetGridParent(mGebouwmodel.GeefInstantie(BouwdeelId));
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, parent.ObjectId, "hellingshoek", out Helling);
            }
            else
            {
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, BouwdeelId, "hellingshoek", out Helling);
            }

            double Rsi;
            double Rse;
            // Rsi and Rse depend on the slope and the boundary, so the slope must be known before
            // this call. U then follows from Rc and these resistances.
            BepaalWarmteovergangsweerstanden(BouwdeelId, Begrenzing, Helling, out Rsi, out Rse);

            Constructie = new EPGConstructie();
            Constructie.Naam = Naam;
            Constructie.Rc = Rc;
            Constructie.Rsi = Rsi;
            Constructie.Rse = Rse;
            Constructie.Helling = Helling;
            Constructie.U = BepaalUWaardeConstructie(Rc, Rsi, Rse);
            Constructie.SituatieBeschaduwing = Beschaduwing;
            // The arguments are positional: NA goes to hb, BA to ho and HA to bb. So Onbeschaduwd
            // yields BA, HorizontaleBelemmering yields NA, and the other three situations yield
            // HA.
            Constructie.RelatieveWaardeBeschaduwing = BepaalRelatieveWaardeBeschaduwing(Beschaduwing, NA, BA, HA);
            Constructie.BeschaduwingVoorKoeling = BeschaduwingVoorKoeling;
        }

        /// <summary>
        /// Bepaal U-warde met correctiefactor.
        /// </summary>
        /// <param name="Rc"></param>
        /// <param name="Rsi"></param>
        /// <param name="Rse"></param>
        /// <returns></returns>
        private double BepaalUWaardeConstructie(Double Rc, Double Rsi, Double Rse)
        {
            double U = 0;
            // Under the 2012 formula set, U is the total transmission value for a single layer Rc
            // between Rsi and Rse. Otherwise the NEN1068 formula is used directly.
            if (mNEN1068_2012)
            {
                List<Double> RList = new List<Double>();
                RList.Add(Rc);

                U = Formules2012.U_T(Rsi, RList, Rse);
                // From version 1 of the 7120 setting onward, the U-value is rounded up to two
                // decimals with cTolerantie applied.
                if (mVersie7120 >= 1)
                {
                    U = U.AfrondenNaarBovenMetTolerantie(2, cTolerantie);
                }
            }
            else
            {
                U = NEN1068.Formules.U(Rc, Rsi, Rse);
            }
            return U;
        }

        /// <summary>
        /// Bepaal Rsi en Rse waarde.
        /// </summary>
        /// <param name="BouwdeelId"></param>
        /// <param name="Begrenzing"></param>
        /// <param name="Helling"></param>
        /// <param name="Rsi"></param>
        /// <param name="Rse"></param>
        private void BepaalWarmteovergangsweerstanden(Guid BouwdeelId, BegrenzingTypeEnum Begrenzing, Double Helling, out Double Rsi, out Double Rse)
        {
            // Every branch assigns both outputs before returning, so callers always receive
            // values. Under the 2012 set, floor-type parts and other parts follow separate tables.
            if (mNEN1068_2012)
            {
                Rsi = 0.10;
                Rse = 0.04;
                if (RegelgevingDataExtractor.IsVloer(Gebouwmodel, BouwdeelId) ||
                    RegelgevingDataExtractor.IsVerdiepingsvloer(Gebouwmodel, BouwdeelId) ||
                    RegelgevingDataExtractor.IsBeganeGrondvloer(Gebouwmodel, BouwdeelId))
                {
                    // Floors default to 0.17 and 0.04. Against Onverwarmd, Onbekend, BuitenGrond
                    // or a temporary exterior climate, a slope of at most 30 gives 0.10 and 0.10,
                    // and a steeper slope gives 0.17 and 0.17.
                    Rsi = 0.17;
                    Rse = 0.04;
                    if ((Begrenzing == BegrenzingTypeEnum.Onverwarmd) || (Begrenzing == BegrenzingTypeEnum.Onbekend) || (Begrenzing == BegrenzingTypeEnum.BuitenGrond) || (Begrenzing == BegrenzingTypeEnum.ExterieurWaarbijTijdelijkBinnenklimaatWordtGerealiseerd))
                    {
                        if ((Helling <= 30.0))
                        {
                            Rsi = 0.10;
                            Rse = 0.10;
                            return;
                        }
                        else
                        {
                            Rse = 0.17;
                            return;
                        }
                    }
                    else if (Begrenzing == BegrenzingTypeEnum.Kruipruimte)
                    {
                        // Floors above a crawl space get 0.17 on both sides. Any other boundary,
                        // such as Buitenlucht, keeps 0.17 and 0.04.
                        Rse = 0.17;
                        return;
                    }
                }
                else
                {
                    // Other parts with a slope of at most 30 or at least 150 get 0.10 and 0.04.
                    // Rse rises to 0.10 against the non-outdoor boundaries listed, crawl space
                    // included.
                    if ((Helling <= 30.0) || (Helling >= 150.0))
                    {
                        Rsi = 0.10;
                        Rse = 0.04;
                        if ((Begrenzing == BegrenzingTypeEnum.Onverwarmd) || (Begrenzing == BegrenzingTypeEnum.Onbekend) || (Begrenzing == BegrenzingTypeEnum.BuitenGrond) || (Begrenzing == BegrenzingTypeEnum.ExterieurWaarbijTijdelijkBinnenklimaatWordtGerealiseerd) || (Begrenzing == BegrenzingTypeEnum.Kruipruimte))
                        {
                            Rse = 0.10;
                            return;
                        }
                    }
                    else
                    {
                        // Slopes between 30 and 150 get 0.13 and 0.04, with Rse 0.13 against those
                        // boundaries. For example, a wall at 90 degrees next to an unheated space
                        // gets 0.13 and 0.13.
                        Rsi = 0.13;
                        Rse = 0.04;
                        if ((Begrenzing == BegrenzingTypeEnum.Onverwarmd) || (Begrenzing == BegrenzingTypeEnum.Onbekend) || (Begrenzing == BegrenzingTypeEnum.BuitenGrond) || (Begrenzing == BegrenzingTypeEnum.ExterieurWaarbijTijdelijkBinnenklimaatWordtGerealiseerd) || (Begrenzing == BegrenzingTypeEnum.Kruipruimte))
                        {
                            Rse = 0.13;
                            return;
                        }
                    }
                }
            }
            else
            {
                // Under the older set, only the slope and the boundary count. A slope of at most
                // 75 always gives 0.10 and 0.04. Steeper parts get 0.13 and 0.04 against outside
                // air or a maintained exterior climate, and 0.13 and 0.13 otherwise.
                Rsi = 0.13;
                Rse = 0.13;
                if (Helling <= 75.0)
                {
                    Rsi = 0.10;
                    Rse = 0.04;
                    return;
                }
                else if ((Begrenzing == BegrenzingTypeEnum.Buitenlucht) || (Begrenzing == BegrenzingTypeEnum.ExterieurWaarbijBinnenklimaatWordtGehandhaafd))
                {
                    Rsi = 0.13;
                    Rse = 0.04;
                }
            }
        }

        /// <summary>
        /// Bepaal relatieve waarde beschaduwing.
        /// </summary>
        /// <param name="Beschaduwing"></param>
        /// <param name="hb"></param>
        /// <param name="ho"></param>
        /// <param name="bb"></param>
        /// <returns></returns>
        private double BepaalRelatieveWaardeBeschaduwing(BeschaduwingSituatieEnum Beschaduwing, double hb, double ho, double bb)
        {
            // Any shading situation not listed falls through and returns 0.
            double RelatieveWaardeBeschaduwing = 0;
            if (Beschaduwing == BeschaduwingSituatieEnum.Onbeschaduwd)
            {
                RelatieveWaardeBeschaduwing = ho;
            }
            else if (Beschaduwing == BeschaduwingSituatieEnum.HorizontaleBelemmering)
            {
                RelatieveWaardeBeschaduwing = hb;
            }
            else if (Beschaduwing == BeschaduwingSituatieEnum.VerticaleBelemmering ||
                Beschaduwing == BeschaduwingSituatieEnum.Overstek ||
                Beschaduwing == BeschaduwingSituatieEnum.Zijbelemmering)
            {
                RelatieveWaardeBeschaduwing = bb;
            }
            return RelatieveWaardeBeschaduwing;
        }
        #endregion
    }
}
