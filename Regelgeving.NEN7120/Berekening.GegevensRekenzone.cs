/*
 * Gathers, for one calculation zone, the data the later energy calculation needs: outer and inner
 * constructions, daylight openings, floors with their perimeters, ventilation capacity, averaged
 * tap pipe lengths, the tallest heated room height, and the data of an adjoining unheated sunspace
 * and an adjoining unheated room. VerzamelGegevensRekenzone walks the zone's rooms, decides each
 * construction's boundary type and passes the construction to VerzamelGegevensConstructie, which
 * breaks it into parts and appends one record per part to the lists it is given by ref. The caller
 * owns those lists and the ventilation total; the helper only appends to them. After the room loop
 * the zone method averages the pipe lengths, hangs the perimeters on the first floor and fills the
 * zone-wide fields. Under NEN 1068:2012 or the EZI data structure it then derives D_U_for and
 * computes each floor's loss coefficients from it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYMELIA;
using LorsaLin;
using DhGebouwModel;
using DhObject;
using Regelgeving.NEN1068;
using Regelgeving.NEN7120Data;
using static Regelgeving.NEN7120.NEN7120_Algemeen;
using DhGebouwModel.Grid;
namespace Regelgeving.NEN7120
{
    public partial class Berekening
    {
        /// <summary>
        /// Deze deelmethode verzamelt alles wat er aan informatie is voor de betreffende rekenzone
        /// </summary>
        private void VerzamelGegevensRekenzone(Guid RekenzoneId, out EPGRekenzone RekenzoneInfo)
        {

            // The out parameter is built from scratch, so nothing from an earlier zone carries
            // over; every field not set below keeps the default of a new EPGRekenzone.
            RekenzoneInfo = new EPGRekenzone();

            // These lists collect records from every room of the zone. They are passed by ref to
            // VerzamelGegevensConstructie, which only appends to them, so records from all rooms
            // end up side by side in one list.
            List<EPGDaglichtopening> daglichtopeningen = new List<EPGDaglichtopening>();
            List<EPGConstructie> constructies = new List<EPGConstructie>();                 // Hiermee worden de transmissie verliezen berekend van de constructies van deze rekenzone
            List<EPGConstructie> binnenconstructies = new List<EPGConstructie>();
            List<EPGVloer> vloeren = new List<EPGVloer>();
            List<EPGPerimeter> perimeters = new List<EPGPerimeter>();

            // Also receives the capacity of openings in the separation between this zone and an
            // adjoining sunspace; the sunspace's own openings use a separate local total.
            double dVentilatiecapaciteit = 0;                                    // Optellen van de ventilatiecapaciteit van opening met eigen ventiliatie voorziening
            // Sum of positive pipe lengths per room kind; together with the counters below it
            // gives an average at the end.
            double dLeidinglengteKeuken = 0;
            double dLeidinglengteBadkamer = 0;
            // Holds the largest height found over the heated rooms only, not a mean.
            double dRuimtehoogte = 0;

            int iKeukenCount = 0;
            int iBadkamerCount = 0;

            foreach (Guid ruimteId in this.GeefRekenzoneRuimtes(RekenzoneId, true))
            {
                #region Installaties
                // Tap points are counted for every room of the zone, including unheated rooms,
                // because this loop runs before the heated-room check.
                foreach (Guid ruimteInstallatieID in Gebouwmodel.GeefRuimteOnderdelen(ruimteId))
                {
                    #region Verzamelen afgiftepunten

                    if (GebouwModelDataExtractor.IsTappunt(Gebouwmodel, ruimteInstallatieID))
                    {
                        double dLengteOpwekking = 0;
                        // A missing or non-positive length is left out of both the sum and the
                        // count, so it cannot pull the average down.
                        RegelgevingDataExtractor.GeefAfstandInMeter(Gebouwmodel, ruimteInstallatieID, "lengte tot opwekking", out dLengteOpwekking);

                        if (dLengteOpwekking > 0)
                        {
                            // The bathroom test comes first, so a room that is both a bathroom and
                            // a living space with cooking counts only as a bathroom. Example:
                            // bathroom taps of 4 m and 6 m give a sum of 10 m over 2 taps, which
                            // averages to 5 m.
                            if (GebouwModelDataExtractor.IsBadruimte(Gebouwmodel, ruimteId))
                            {
                                dLeidinglengteBadkamer += dLengteOpwekking;
                                iBadkamerCount++;
                            }
                            else if (RegelgevingDataExtractor.IsVerblijfsruimteMetKook(Gebouwmodel, ruimteId))
                            {
                                dLeidinglengteKeuken += dLengteOpwekking;
                                iKeukenCount++;
                            }
                        }
                    }
                    #endregion
                }
                #endregion

                // Unheated rooms inside the zone add no height, no constructions and no
                // adjoining-room data.
                if (!RegelgevingDataExtractor.IsOnverwarmdeRuimte(Gebouwmodel, ruimteId))
                {
                    double hoogte = 0;
                    RegelgevingDataExtractor.GeefAfstandInMeter(Gebouwmodel, ruimteId, "hoogte", out hoogte);
                    // Example: rooms 2.6 m and 3.1 m high leave 3.1 m.
                    if (hoogte > dRuimtehoogte)
                    {
                        dRuimtehoogte = hoogte;
                    }

                    DhBasisGuidLijst ruimteConstructies = mGebouwmodel.GeefRuimteConstructies(ruimteId);
                    for (int cI = 0; cI < ruimteConstructies.Count; cI++)
                    {
                        Guid gebouwdeelID = ruimteConstructies[cI];
                        // Only constructions marked as calculation constructions are classified;
                        // every other construction of the room is ignored.
                        if (RegelgevingDataExtractor.IsRekenconstructie(Gebouwmodel, gebouwdeelID))
                        {
                            BegrenzingTypeEnum begrenzing;
                            // The boundary is judged from this room's side of the construction, so
                            // one wall can give different types for different rooms.
                            begrenzing = RegelgevingDataExtractor.BepaalBegrenzing(Gebouwmodel, ruimteId, gebouwdeelID);

                            // In extended mode, separations with other parties or with the manager
                            // are still collected, but their perimeters do not enter the zone's
                            // perimeter list.
                            if (mUitgebreid && (begrenzing == BegrenzingTypeEnum.ScheidingAndere || begrenzing == BegrenzingTypeEnum.ScheidingBeheerder))
                            {
                                // Deze constructies wel verzamelen, maar zonder perimeterbepaling
                                VerzamelGegevensConstructie(ruimteId, gebouwdeelID, begrenzing, ref daglichtopeningen, ref constructies, ref binnenconstructies, ref vloeren, ref dVentilatiecapaciteit);
                            }
                            else
                            {
                                // Constructions with no boundary, a sunspace boundary or an
                                // unknown boundary add nothing here. When extended mode is on, a
                                // sunspace next to the zone is handled through the adjoining-room
                                // pass below.
                                switch (begrenzing)
                                {
                                    case BegrenzingTypeEnum.Geen:
                                    case BegrenzingTypeEnum.Serre:
                                    case BegrenzingTypeEnum.Onbekend:
                                        break;
                                    default:
                                        VerzamelGegevensConstructie(ruimteId, gebouwdeelID, begrenzing, ref daglichtopeningen, ref constructies, ref binnenconstructies, ref vloeren, ref dVentilatiecapaciteit);
                                        // Perimeters go into one zone-wide list, which is attached
                                        // to the first floor after all rooms are done.
                                        BepaalPerimetersConstructie(gebouwdeelID, ref perimeters);
                                        break;
                                }
                            }
                        }
                    }

                    #region Verzamelen informatie over serre's en daglichtopeningen tussenfuncties

                    // Het verzamelen van de informatie over de aangrenzende serre's en onverwarmde
                    // tussenfuncties, deel daglichtopening
                    if (mUitgebreid)
                    {
                        // Adjoining rooms are looked at only in extended mode; in the basic mode
                        // the Serre and AOR fields keep their defaults.
                        DhBasisGuidLijst aangrenzend = RegelgevingDataExtractor.GeefAangrenzendeRuimtes(Gebouwmodel, ruimteId);
                        for (int r = 0; r < aangrenzend.Count; r++)
                        {
                            // Aangrenzende onverwarmde serre
                            if (RegelgevingDataExtractor.IsOnverwarmdeSerre(Gebouwmodel, aangrenzend[r]))
                            {
                                // Two sets of lists are kept. The first holds the separation
                                // between sunspace and zone, which the sunspace sees as boundary
                                // Geen. The second holds the sunspace's own other constructions.
                                List<EPGDaglichtopening> serre_daglichtopeningen = new List<EPGDaglichtopening>();
                                List<EPGConstructie> serre_constructies = new List<EPGConstructie>();
                                List<EPGConstructie> serre_binnenconstructies = new List<EPGConstructie>();
                                List<EPGPerimeter> serre_perimeters = new List<EPGPerimeter>();

                                // Constructies van de serre zelf
                                List<EPGDaglichtopening> serre_daglichtopeningen_binnen = new List<EPGDaglichtopening>();
                                List<EPGConstructie> serre_constructies_binnen = new List<EPGConstructie>();
                                List<EPGConstructie> serre_binnenconstructies_binnen = new List<EPGConstructie>();
                                List<EPGVloer> serre_vloeren_binnen = new List<EPGVloer>();


                                // The sunspace's constructions are classified from the sunspace's
                                // side, using aangrenzend[r] as the room.
                                DhBasisGuidLijst serreconstructies = mGebouwmodel.GeefRuimteConstructies(aangrenzend[r]);

                                for (int cI = 0; cI < serreconstructies.Count; cI++)
                                {
                                    Guid gebouwdeelID = serreconstructies[cI];
                                    if (RegelgevingDataExtractor.IsRekenconstructie(Gebouwmodel, gebouwdeelID))
                                    {
                                        BegrenzingTypeEnum begrenzing;
                                        begrenzing = RegelgevingDataExtractor.BepaalBegrenzing(Gebouwmodel, aangrenzend[r], gebouwdeelID);

                                        switch (begrenzing)
                                        {
                                            case BegrenzingTypeEnum.Serre:
                                            case BegrenzingTypeEnum.Onbekend:
                                                break;

                                            // From the sunspace's side, Geen marks the
                                            // construction it shares with the zone. Its floors go
                                            // to a list created here for each construction and do
                                            // not reach RekenzoneInfo.
                                            case BegrenzingTypeEnum.Geen:
                                                // Scheidingsconstructie tussen serre en rekenzone
                                                List<EPGVloer> serre_vloeren = new List<EPGVloer>();
                                                // The zone's own ventilation total is passed here,
                                                // so openings in the separation add to the zone's
                                                // capacity.
                                                VerzamelGegevensConstructie(aangrenzend[r], gebouwdeelID, begrenzing, ref serre_daglichtopeningen, ref serre_constructies, ref serre_binnenconstructies, ref serre_vloeren, ref dVentilatiecapaciteit);
                                                BepaalPerimetersConstructie(gebouwdeelID, ref serre_perimeters);
                                                break;

                                            default:
                                                // A local total that starts at zero for each
                                                // construction, so the sunspace's outer openings do
                                                // not change the zone's ventilation capacity.
                                                double serre_dVentilatiecapaciteitLokaal = 0;

                                                VerzamelGegevensConstructie(aangrenzend[r], gebouwdeelID, begrenzing, ref serre_daglichtopeningen_binnen, ref serre_constructies_binnen, ref serre_binnenconstructies_binnen, ref serre_vloeren_binnen, ref serre_dVentilatiecapaciteitLokaal);

                                                break;
                                        }
                                    }
                                }

                                double serre_hellingshoek = 0;
                                string serre_orientatie = string.Empty;
                                double serre_fractieTransparant = 0;
                                // Mean tilt, orientation and transparent fraction are read from
                                // the sunspace room itself, not from its constructions.
                                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, aangrenzend[r], "gem. hellingshoek", out serre_hellingshoek);
                                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, aangrenzend[r], "gem. orientatie", out serre_orientatie);
                                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, aangrenzend[r], "fractie transparant oppervlak", out serre_fractieTransparant);

                                // Oppervlakte van de scheiding tussen serre en rekenzone
                                double dAScheiding = 0;
                                // The separation area is the opening area A_w plus the closed
                                // construction area A. Example: a 3 m² opening and a 9 m² wall
                                // give 12 m².
                                foreach (EPGDaglichtopening serreOpening in serre_daglichtopeningen)
                                {
                                    dAScheiding += serreOpening.A_w;
                                }
                                foreach (EPGConstructie serreConstructie in serre_constructies)
                                {
                                    dAScheiding += serreConstructie.A;
                                }

                                double dAls = 0;
                                // Bereken_Als_usi is summed over every use function linked to the
                                // zone to get the zone's reference area.
                                DhBasisGuidLijst gebruiksfuncties = GeefRekenzoneGebruiksfuncties(RekenzoneId);
                                for (int g = 0; g < gebruiksfuncties.Count; g++)
                                {
                                    dAls += Bereken_Als_usi(gebruiksfuncties[g], true, null);
                                }

                                // The ratio is set only when the reference area is positive, which
                                // avoids dividing by zero. Example: 12 m² of separation over 60 m²
                                // gives 0.2; with 0 m² the field keeps its previous value.
                                if (dAls > 0)
                                    RekenzoneInfo.Serre.AandeelInfiltratie = dAScheiding / dAls;

                                // RekenzoneInfo.Serre is not created here, so its fields are
                                // written onto the existing object. If several adjoining sunspaces
                                // are found, the last one processed decides these fields.
                                RekenzoneInfo.Serre.GemiddeldeHellingshoek = serre_hellingshoek;
                                RekenzoneInfo.Serre.GemiddeldeOrientatie = Enumeratie.VanStringNaarOrientatie(serre_orientatie);
                                RekenzoneInfo.Serre.FractieTransparant = serre_fractieTransparant;
                                RekenzoneInfo.Serre.ScheidingConstructies = serre_constructies;
                                RekenzoneInfo.Serre.ScheidingDaglichtopeningen = serre_daglichtopeningen;
                                RekenzoneInfo.Serre.ScheidingPerimeters = serre_perimeters;
                                RekenzoneInfo.Serre.Constructies = serre_constructies_binnen;
                                RekenzoneInfo.Serre.Daglichtopeningen = serre_daglichtopeningen_binnen;
                                RekenzoneInfo.Serre.Vloeren = serre_vloeren_binnen;
                                // Stores the sunspace room id with the data, so later steps can
                                // tell which room it describes.
                                RekenzoneInfo.Serre.RuimteId = aangrenzend[r];
                            }
                            // Aangrenzende onverwarmde ruimte
                            else if (RegelgevingDataExtractor.IsOnverwarmdeRuimte(Gebouwmodel, aangrenzend[r]))
                            {
                                List<EPGDaglichtopening> aor_daglichtopeningen = new List<EPGDaglichtopening>();
                                List<EPGConstructie> aor_constructies = new List<EPGConstructie>();
                                List<EPGConstructie> aor_binnenconstructies = new List<EPGConstructie>();
                                List<EPGDaglichtopening> aor_daglichtopeningen_binnen = new List<EPGDaglichtopening>();
                                List<EPGConstructie> aor_constructies_binnen = new List<EPGConstructie>();
                                List<EPGConstructie> aor_binnenconstructies_binnen = new List<EPGConstructie>();

                                // Same split as for the sunspace: Geen marks the separation with
                                // the zone, and any other collected boundary belongs to the room's
                                // own shell.
                                DhBasisGuidLijst aorconstructies = mGebouwmodel.GeefRuimteConstructies(aangrenzend[r]);

                                for (int cI = 0; cI < aorconstructies.Count; cI++)
                                {
                                    Guid gebouwdeelID = aorconstructies[cI];
                                    if (RegelgevingDataExtractor.IsRekenconstructie(Gebouwmodel, gebouwdeelID))
                                    {
                                        BegrenzingTypeEnum begrenzing;
                                        begrenzing = RegelgevingDataExtractor.BepaalBegrenzing(Gebouwmodel, aangrenzend[r], gebouwdeelID);
                                        // The floor list and the ventilation total are fresh for
                                        // each construction, so nothing from this room reaches the
                                        // zone's floors or capacity.
                                        List<EPGVloer> aor_vloeren = new List<EPGVloer>();
                                        double aor_dVentilatiecapaciteit = 0;

                                        switch (begrenzing)
                                        {
                                            case BegrenzingTypeEnum.Serre:
                                            case BegrenzingTypeEnum.Onbekend:
                                                break;

                                            case BegrenzingTypeEnum.Geen:
                                                VerzamelGegevensConstructie(aangrenzend[r], gebouwdeelID, begrenzing, ref aor_daglichtopeningen, ref aor_constructies, ref aor_binnenconstructies, ref aor_vloeren, ref aor_dVentilatiecapaciteit);
                                                break;

                                            default:
                                                VerzamelGegevensConstructie(aangrenzend[r], gebouwdeelID, begrenzing, ref aor_daglichtopeningen_binnen, ref aor_constructies_binnen, ref aor_binnenconstructies_binnen, ref aor_vloeren, ref aor_dVentilatiecapaciteit);
                                                break;
                                        }
                                    }
                                }

                                List<double> koudebrugLijst1;
                                List<double> koudebrugLijst2;
                                // A new EPGSerre is created for each adjoining unheated room, so
                                // with several such rooms only the last one remains.
                                RekenzoneInfo.AOR = new EPGSerre();
                                RekenzoneInfo.AOR.ScheidingConstructies = aor_constructies;
                                RekenzoneInfo.AOR.ScheidingDaglichtopeningen = aor_daglichtopeningen;
                                // Thermal bridges of the separation are gathered with the zone id.
                                // The room's own thermal bridges, two lines down, use Guid.Empty
                                // in its place. Both calls reuse the same out lists, and their
                                // contents are not stored.
                                RekenzoneInfo.AOR.ScheidingKoudebruggen = VerzamelGegevensKoudebruggen(RekenzoneId, aangrenzend[r], out koudebrugLijst1, out koudebrugLijst2);
                                RekenzoneInfo.AOR.Constructies = aor_constructies_binnen;
                                RekenzoneInfo.AOR.Daglichtopeningen = aor_daglichtopeningen_binnen;
                                RekenzoneInfo.AOR.Koudebruggen = VerzamelGegevensKoudebruggen(Guid.Empty, aangrenzend[r], out koudebrugLijst1, out koudebrugLijst2);
                                // The room id is stored with the AOR data, as it is for the
                                // sunspace.
                                RekenzoneInfo.AOR.RuimteId = aangrenzend[r];
                            }
                        }
                    }

                    #endregion
                }


            }
            #region Afronden
            // Als er meer dan 1 keuken en/of badruimte was dan het gemiddelde nemen
            if (iBadkamerCount > 0)
                RekenzoneInfo.LeidinglengteBadkamer = dLeidinglengteBadkamer / iBadkamerCount;

            // Example: kitchen taps at 8 m and 12 m give 20 / 2 = 10 m. With no kitchen tap the
            // field keeps its default.
            if (iKeukenCount > 0)
                RekenzoneInfo.LeidinglengteKeuken = dLeidinglengteKeuken / iKeukenCount;


            // All perimeters of the zone go to the first floor only. With no floors they are not
            // attached anywhere.
            if (perimeters.Count > 0)
                if (vloeren.Count > 0)
                    vloeren[0].Perimeters.AddRange(perimeters);



            // WoningId is Guid.Empty before the call, and the type and subtype below are read only
            // when the call leaves it as a real id.
            Guid WoningId = Guid.Empty;  // Eerst als EMPTY
            int aantalEenheden = 0;
            RekenzoneInfo.Naam = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, RekenzoneId);

            RekenzoneInfo.IsWoningbouw = this.IsRekenzoneWoonfunctie(RekenzoneId, out WoningId, out aantalEenheden);
            RekenzoneInfo.WoonfunctieId = WoningId;
            RekenzoneInfo.AantalWooneenheden = aantalEenheden;

            // The zone total and the per-function floor areas are stored separately.
            RekenzoneInfo.Gebruiksoppervlakte = Bepaal_A_g_zone(RekenzoneId);
            RekenzoneInfo.GebruiksoppervlakteFuncties = Bepaal_A_g_zone_functies(RekenzoneId);

            // This call must come first, because it fills RekenzoneInfo.D_m, which the next line
            // uses together with the floor area to give C_m.
            BepaalInterneWarmtecapaciteit(RekenzoneId, ref RekenzoneInfo);
            RekenzoneInfo.C_m = Formules.C_m(RekenzoneInfo.D_m, RekenzoneInfo.Gebruiksoppervlakte);

            if (WoningId != Guid.Empty)
            {
                // Type and subtype are read as strings with an empty-string default.
                string WoningType = Gebouwmodel.GeefInstantieEigenschapWaarde<string>(WoningId, "type", "", false, false);
                string WoningSubType = Gebouwmodel.GeefInstantieEigenschapWaarde<string>(WoningId, "subtype", "", false, false);
                RekenzoneInfo.WoningType = WoningType;
                RekenzoneInfo.WoningSubType = WoningSubType;
            }

            #endregion

            // Stays 0 when neither NEN 1068:2012 nor the EZI structure applies, in extended mode,
            // and when the summed area below is zero; the floors then get this 0.
            double d_U_for = 0;

            // The date in the comment below is kept as given.
            if (mNEN1068_2012 || mEzieMix) //NEN 1068:2012 en EZI datastructuur
            {
                // 11-01-2019 berekening moest ook naar default NEN 1068:2012 zonder BASIS of UITGEBREID
                if (!mUitgebreid)
                {
                    // Matching lists of areas and U-values, index by index, which
                    // Formules2012.D_U_for combines.
                    List<double> AVloeren = new List<double>();
                    List<double> UwVloeren = new List<double>();

                    foreach (EPGConstructie constr in constructies)
                    {
                        if (mUitgebreid && constr.Begrenzing == BegrenzingTypeEnum.ScheidingAndere)
                            continue;

                        // Every construction type except "Paneel" and "Deur" counts, so "Dak" and
                        // "Gevel" records from VerzamelGegevensConstructie are included.
                        if (constr.ConstructieType != "Paneel" && constr.ConstructieType != "Deur")
                        {
                            AVloeren.Add(constr.A);

                            // From version 1 on, U-values are rounded up to two decimals using
                            // cTolerantie; before that they are used as they are.
                            if (mVersie7120 < 1)
                                UwVloeren.Add(constr.U);
                            else
                                UwVloeren.Add(constr.U.AfrondenNaarBovenMetTolerantie(2, cTolerantie));
                        }
                    }

                    foreach (EPGVloer vloer in vloeren)
                    {
                        // Below-ground wall data of a floor take precedence; the middle-part
                        // values count only when those are missing and the floor is a separation
                        // with the manager.
                        if (vloer.A_WandGrond > 0 && vloer.U_WandGrond > 0)
                        {
                            AVloeren.Add(vloer.A_WandGrond);

                            if (mVersie7120 < 1)
                                UwVloeren.Add(vloer.U_WandGrond);
                            else
                                UwVloeren.Add(vloer.U_WandGrond.AfrondenNaarBovenMetTolerantie(2, cTolerantie));
                        }
                        else if (vloer.Begrenzing == BegrenzingTypeEnum.ScheidingBeheerder && vloer.Amidden > 0 && vloer.Umidden > 0)
                        {
                            AVloeren.Add(vloer.Amidden);
                            // The middle-part U-value is added as it is, without the
                            // version-dependent rounding used above.
                            UwVloeren.Add(vloer.Umidden);
                        }
                    }
                    // The sum is checked so Formules2012.D_U_for is never called with a zero total
                    // area.
                    if (AVloeren.Sum() > 0)
                        d_U_for = Formules2012.D_U_for(AVloeren, UwVloeren);

                }

                // De gemiddelde verliescoëfficient van de vloeren
                foreach (EPGVloer vloer in vloeren)
                {
                    // Runs for every floor in both modes, after d_U_for is final; in extended mode
                    // it always receives 0.
                    BepaalWarmteverliescoefficientenVloer(d_U_for, vloer);
                }
            }

            // Stored whether or not it was computed, so 0 means not determined or no area.
            RekenzoneInfo.D_U_for = d_U_for;

            // Op deze plaatsten de gebruiksfunctie vaststellen
            RekenzoneInfo.Gebruiksfunctie = this.GeefRekenzoneGebruiksfunctie(RekenzoneId);

            // Only these lists go onto the zone; binnenconstructies is filled during the room loop
            // but is not part of this assignment.
            RekenzoneInfo.Constructies = constructies;
            RekenzoneInfo.Daglichtopeningen = daglichtopeningen;
            RekenzoneInfo.Vloeren = vloeren;

            // The largest heated room height and the total ventilation capacity, including the
            // sunspace separation openings, are written last.
            RekenzoneInfo.Ruimtehoogte = dRuimtehoogte;
            RekenzoneInfo.Ventilatiecapaciteit = dVentilatiecapaciteit;
        }

        /// <summary>
        /// Breaks one construction of a room into its parts and files each part by kind: a frame
        /// yields a daylight opening plus its opaque pieces, a floor yields an EPGVloer with
        /// ground-loss inputs, a roof or wall yields an outer EPGConstructie, and an internal wall
        /// yields an inner EPGConstructie. Every record gets the given boundary and the
        /// construction's transparent fraction. The ref lists and the ventilation total are only
        /// appended to or added to.
        /// </summary>
        private void VerzamelGegevensConstructie(Guid RuimteId, Guid ConstructieId, BegrenzingTypeEnum Begrenzing, ref List<EPGDaglichtopening> Daglichtopeningen, ref List<EPGConstructie> Constructies, ref List<EPGConstructie> BinnenConstructies, ref List<EPGVloer> Vloeren, ref double Ventilatiecapaciteit)
        {
            // One area for the whole construction, shared by all its parts. It is the area used
            // for floors, roofs, walls, internal walls and non-ERP frames.
            double dBouwbesluitOppervlakteConstructie = 0;
            string constructienaam = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, ConstructieId);
            RegelgevingDataExtractor.GeefBouwbesluitOppervlakte(Gebouwmodel, ConstructieId, out dBouwbesluitOppervlakteConstructie);

            // Orientation is taken once per construction and given to every part.
            OrientatieEnum orientatie = GeefOrientatie(ConstructieId);
            double fractie_transparant = 0;
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, ConstructieId, "fractie transparant oppervlak", out fractie_transparant);

            DhBasisGuidLijst bouwdelen = GebouwModelDataExtractor.GeefRuimteConstructieGatKnooplijnBouwdelen(mGebouwmodel, ConstructieId, false);
            for (int i = 0; i < bouwdelen.Count; i++)
            {
                // The kind checks run in a fixed order: frame, then floor, then roof or wall, then
                // internal wall. A part that matches more than one kind is filed under the first
                // match, and a part matching none adds nothing.
                Guid bouwdeelID = bouwdelen[i];

                // Doel: in rekenzone alle daglichtopeningen en constructies die zowel gat of alleen opgebouwd uit knopen en lijnen

                if (GebouwModelDataExtractor.IsKozijn(Gebouwmodel, bouwdeelID))
                {
                    #region Daglichtopeningen

                    EPGDaglichtopening einfo = new EPGDaglichtopening();
                    List<EPGConstructie> kozijn_constructies = new List<EPGConstructie>();

                    if (GebouwModelDataExtractor.IsBCBKozijn(this.Gebouwmodel, bouwdeelID))
                    {
                        // Three sources for the frame's reference area. A BCB frame is passed
                        // none. In an ERP model it is the area of the grid parent's grid parent.
                        // Otherwise it is the construction's area.
                        VerzamelBCBKozijnGegevens(RuimteId, bouwdeelID, out einfo, out kozijn_constructies, ref Ventilatiecapaciteit);
                    }
                    else if (this.mGebouwmodel.ModelType == InstantiesModelType.ERP)
                    {
                        // Oppervlakte van het bovenliggende grid-element, omgerekend van mm² naar m²
                        double gridOppervlakte = ConstructionGeometry.GetWorldSurface(ConstructionGeometry.GetGridParent(ConstructionGeometry.GetGridParent(mGebouwmodel.GeefInstantie(bouwdeelID)))).Oppervlakte() / 1000d / 1000d;
                        // Example of the unit step: 2,400,000 mm² divided by 1000 twice gives 2.4
                        // m².
                        VerzamelKozijnGegevens(RuimteId, bouwdeelID, gridOppervlakte, out einfo, out kozijn_constructies, ref Ventilatiecapaciteit);
                    }
                    else
                    {
                        VerzamelKozijnGegevens(RuimteId, bouwdeelID, dBouwbesluitOppervlakteConstructie, out einfo, out kozijn_constructies, ref Ventilatiecapaciteit);
                    }
                    einfo.RuimteId = RuimteId;
                    einfo.Ruimtenaam = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, RuimteId);
                    // Boundary, orientation, shading and transparent fraction are set unless the
                    // opening is tilted strictly between 0 and 180 degrees with no orientation.
                    // Example: tilt 90 with Geen_ID skips this block, so those fields keep what
                    // VerzamelKozijnGegevens gave; tilt 0 always enters it.
                    if (!(einfo.Helling > 0 && einfo.Helling < 180 && orientatie == OrientatieEnum.Geen_ID))
                    {
                        einfo.Begrenzing = Begrenzing;
                        einfo.Orientatie = orientatie;
                        einfo.BeschaduwingsfactorWarmte = Bepaal_F_sh_ob(einfo.SituatieBeschaduwing, einfo.Helling, einfo.Orientatie, einfo.RelatieveWaardeBeschaduwing, false);
                        einfo.BeschaduwingsfactorKoude = Bepaal_F_sh_ob(einfo.SituatieBeschaduwing, einfo.Helling, einfo.Orientatie, einfo.RelatieveWaardeBeschaduwing, true);
                        einfo.FractieTransparant = fractie_transparant;
                    }

                    // Als een daglichtopening voorkomt met een transparante oppervlakte dan deze opnemen in lijst
                    if (einfo.A_w > 0)
                        Daglichtopeningen.Add(einfo);

                    // Maar de constructies t.b.v. transmissieverlies naar warmteverliesberekening brengen
                    foreach (EPGConstructie cinfo in kozijn_constructies)
                    {
                        // Opaque pieces with zero area are dropped. The rest take the opening's
                        // shading factors, even when the opening skipped the shading step above.
                        if (cinfo.A > 0)
                        {
                            cinfo.Begrenzing = Begrenzing;
                            cinfo.Orientatie = orientatie;
                            cinfo.BeschaduwingsfactorWarmte = einfo.BeschaduwingsfactorWarmte;
                            cinfo.BeschaduwingsfactorKoude = einfo.BeschaduwingsfactorKoude;
                            cinfo.FractieTransparant = fractie_transparant;
                            cinfo.RuimteId = RuimteId;
                            Constructies.Add(cinfo);
                        }
                    }

                    #endregion
                }
                else if (RegelgevingDataExtractor.IsBeganeGrondvloer(Gebouwmodel, bouwdeelID) ||
                 RegelgevingDataExtractor.IsVloer(Gebouwmodel, bouwdeelID) ||
                 RegelgevingDataExtractor.IsVerdiepingsvloer(Gebouwmodel, bouwdeelID) ||
                 RegelgevingDataExtractor.IsKeldervloer(Gebouwmodel, bouwdeelID))
                {
                    #region Vloeren en/of perimeters

                    // Read from the room, not the floor, and used below to decide whether the
                    // floor lies below ground.
                    double hoogteTovMaaiveld = 0;
                    RegelgevingDataExtractor.GeefAfstandInMeter(Gebouwmodel, RuimteId, "vloerhoogte t.o.v. meetniveau", out hoogteTovMaaiveld);

                    /* Bepaling van de boven en aangrenzende wanden voor
                    * de bepaling van de bodem- en wandverlies van de vloer
                    * en twee invoergegevens t.b.v. NEN1068:2012 */

                    double d_bw_max = 0;
                    // Taken from the wall with the highest U-value, not from the thickest wall.
                    double d_bw_eq = 0;
                    double dAUitbreidingWandGrond = 0;
                    // A fixed value passed as-is to every NEN 1068:2012 formula in this block.
                    double dWGC_Coefficient_woning = 2;
                    double U_BW_max = 0;

                    // Scans every construction of the room, not only the current one, to find the
                    // walls standing on this floor.
                    DhBasisGuidLijst constructies2 = Gebouwmodel.GeefRuimteConstructies(RuimteId);
                    foreach (Guid constructie2 in constructies2)
                    {
                        DhBasisGuidLijst wanden = GebouwModelDataExtractor.GeefRuimteConstructieGatKnooplijnBouwdelen(Gebouwmodel, constructie2, false);
                        foreach (Guid wand in wanden)
                        {
                            if (RegelgevingDataExtractor.IsBuitenwand(Gebouwmodel, wand) ||
                                RegelgevingDataExtractor.IsWand(Gebouwmodel, wand) ||
                                RegelgevingDataExtractor.IsKelderwand(Gebouwmodel, wand))
                            {
                                double wand_dikte = 0;
                                // For existing buildings the thickness is fixed at 0.3 m instead
                                // of being read from the wall.
                                if (mBestaandeBouw)
                                    wand_dikte = 0.3;
                                else
                                    RegelgevingDataExtractor.GeefAfstandInMeter(Gebouwmodel, wand, "dikte", out wand_dikte);

                                if (wand_dikte > d_bw_max)
                                    d_bw_max = wand_dikte;

                                // The boundary is judged for the wall's whole construction. Only
                                // constructions that bound outside air add area and can set
                                // U_BW_max.
                                BegrenzingTypeEnum wand_begrenzing = RegelgevingDataExtractor.BepaalBegrenzing(Gebouwmodel, RuimteId, constructie2);
                                if (wand_begrenzing == BegrenzingTypeEnum.BuitenLucht)
                                {
                                    double wand_opp;
                                    RegelgevingDataExtractor.GeefBouwbesluitOppervlakte(Gebouwmodel, constructie2, out wand_opp);
                                    double wand_Rc;
                                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, wand, "Rc-waarde", out wand_Rc);

                                    double hoek_wand;
                                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, wand, "hellingshoek", out hoek_wand);

                                    double wand_Rsi = 0.13;
                                    double wand_Rse = 0.04;
                                    BepaalWarmteovergangsweerstanden(wand, wand_begrenzing, hoek_wand, out wand_Rsi, out wand_Rse);
                                    // The U-value comes from Rc and the surface resistances, which
                                    // are set for this wall's boundary and tilt.
                                    double uWaarde_wand = BepaalUWaardeConstructie(wand_Rc, wand_Rsi, wand_Rse);

                                    // Opsommen totaal oppervlakte wanden aangrenzend grond in gehele ruimte (variabel en constant)
                                    dAUitbreidingWandGrond += wand_opp;

                                    // Het maximale uwaardeverlies van de wanden
                                    if (uWaarde_wand > U_BW_max)
                                    {
                                        // Example: walls with U 0.4 and then 0.6 leave U_BW_max at
                                        // 0.6, and d_bw_eq comes from the 0.6 wall.
                                        U_BW_max = uWaarde_wand;
                                        d_bw_eq = Formules2012.d_bw_eq(dWGC_Coefficient_woning, wand_Rsi, wand_Rc, wand_Rse);
                                    }
                                }
                            }
                        }
                    }   // Vloeren    

                    // Opzoeken van de aangrenzende ruimte
                    Guid aangrenzenderuimteId = Guid.Empty;
                    // The adjoining room is looked up only for an unheated-room boundary; in every
                    // other case Guid.Empty is passed on.
                    if (Begrenzing == BegrenzingTypeEnum.OnverwarmdeRuimte)
                    {
                        aangrenzenderuimteId = RegelgevingDataExtractor.GeefAangrenzendeRuimte(Gebouwmodel, RuimteId, ConstructieId);
                    }
                    #endregion

                    // A floor with zero construction area produces no record at all.
                    if (dBouwbesluitOppervlakteConstructie > 0)
                    {
                        EPGVloer vinfo = new EPGVloer();
                        this.VerzamelVloerGegevens(bouwdeelID, aangrenzenderuimteId, Begrenzing, dBouwbesluitOppervlakteConstructie, out vinfo);

                        double dIsolatieDikte;
                        bool bLuchtspouw;
                        vinfo.IsolatieAanwezig = BepaalAanwezigheidIsolatie(bouwdeelID, out dIsolatieDikte, out bLuchtspouw);
                        vinfo.IsolatieDikte = dIsolatieDikte;
                        vinfo.Luchtspouw = bLuchtspouw;
                        vinfo.d_bw = d_bw_max;
                        vinfo.d_bw_eq = d_bw_eq;
                        // Uses the Rsi, Rc and Rse that VerzamelVloerGegevens just filled, so it
                        // must follow that call.
                        vinfo.d_f_eq = Regelgeving.NEN1068.Formules2012.d_bf_eq(d_bw_max, dWGC_Coefficient_woning, vinfo.Rsi, vinfo.Rc, vinfo.Rse);

                        // The floor's own name is prefixed with the construction name.
                        vinfo.Naam = constructienaam + " - " + vinfo.Naam;
                        vinfo.Begrenzing = Begrenzing;
                        vinfo.FractieTransparant = fractie_transparant;
                        vinfo.HoogteTovMaaiveld = hoogteTovMaaiveld;

                        // Only floors below the measuring level get ground-wall data. Example: a
                        // height of -1.2 m gives a wall depth of 1.2 m for U_bw.
                        if (vinfo.HoogteTovMaaiveld < 0)
                        {
                            vinfo.A_WandGrond = dAUitbreidingWandGrond;
                            double hoogteWand = Math.Abs(vinfo.HoogteTovMaaiveld);
                            vinfo.U_WandGrond = Regelgeving.NEN1068.Formules2012.U_bw(dWGC_Coefficient_woning, hoogteWand, d_bw_eq, vinfo.d_f_eq);
                            // Without a qualifying wall the area or U is not positive. An error
                            // note is added, but the floor is still stored, and the zone's D_U_for
                            // step then skips its wall-ground values.
                            if (vinfo.A_WandGrond <= 0 || vinfo.U_WandGrond <= 0)
                            {
                                this.mOpmerkingen.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout, "Geen buitenwand(en) grenzend aan grond gevonden", GeefEpgNaam(true), "Warmteverlies vloer", bouwdeelID, " ", " "));
                            }
                        }

                        vinfo.RuimteId = RuimteId;
                        // Each floor record carries the room id before it is stored.
                        Vloeren.Add(vinfo);
                    }
                }
                else if (RegelgevingDataExtractor.IsDak(Gebouwmodel, bouwdeelID) ||
                         RegelgevingDataExtractor.IsBuitenwand(Gebouwmodel, bouwdeelID) ||
                         RegelgevingDataExtractor.IsWand(Gebouwmodel, bouwdeelID) ||
                         RegelgevingDataExtractor.IsKelderwand(Gebouwmodel, bouwdeelID))
                {
                    #region Constructies (dak of gevels)

                    EPGConstructie cinfo = new EPGConstructie();
                    this.VerzamelConstructieGegevens(RuimteId, bouwdeelID, Begrenzing, out cinfo);

                    double dIsolatieDikte;
                    bool bLuchtspouw;
                    cinfo.IsolatieAanwezig = BepaalAanwezigheidIsolatie(bouwdeelID, out dIsolatieDikte, out bLuchtspouw);
                    cinfo.IsolatieDikte = dIsolatieDikte;
                    cinfo.Luchtspouw = bLuchtspouw;
                    // As with floors, the part's own name is prefixed with the construction name.
                    cinfo.Naam = constructienaam + " - " + cinfo.Naam;
                    cinfo.Begrenzing = Begrenzing;
                    cinfo.FractieTransparant = fractie_transparant;
                    // With area conversion switched on, walls get the area converted from outer to
                    // inner dimensions; roofs always keep the construction area.
                    if (mOppervlakteOmrekenen && !RegelgevingDataExtractor.IsDak(Gebouwmodel, bouwdeelID))
                    {
                        cinfo.A = VanBuitenmatenNaarBinnenmaten(dBouwbesluitOppervlakteConstructie);
                    }
                    else
                    {
                        cinfo.A = dBouwbesluitOppervlakteConstructie;
                    }
                    cinfo.Orientatie = orientatie;
                    // These type strings matter: the D_U_for sum in VerzamelGegevensRekenzone
                    // includes "Dak" and "Gevel" records.
                    if (RegelgevingDataExtractor.IsDak(Gebouwmodel, bouwdeelID))
                    {
                        cinfo.IsDak = true;
                        cinfo.ConstructieType = "Dak";
                    }
                    else
                    {
                        cinfo.IsDak = false;
                        cinfo.ConstructieType = "Gevel";
                    }

                    // Same rule as for openings, but only the shading factors depend on it;
                    // boundary and orientation were set above in every case.
                    if (!(cinfo.Helling > 0 && cinfo.Helling < 180 && orientatie == OrientatieEnum.Geen_ID))
                    {
                        cinfo.BeschaduwingsfactorWarmte = Bepaal_F_sh_ob(cinfo.SituatieBeschaduwing, cinfo.Helling, cinfo.Orientatie, cinfo.RelatieveWaardeBeschaduwing, false);
                        cinfo.BeschaduwingsfactorKoude = Bepaal_F_sh_ob(cinfo.SituatieBeschaduwing, cinfo.Helling, cinfo.Orientatie, cinfo.RelatieveWaardeBeschaduwing, true);
                    }

                    cinfo.RuimteId = RuimteId;
                    Constructies.Add(cinfo);
                    #endregion
                }
                else if (RegelgevingDataExtractor.IsBinnenwand(Gebouwmodel, bouwdeelID))
                {
                    #region Constructies (binnenwand)

                    // Internal walls get no insulation data, orientation or shading. Their area is
                    // the construction area, never converted, and they go to the inner list.
                    EPGConstructie cinfo = new EPGConstructie();
                    this.VerzamelConstructieGegevens(RuimteId, bouwdeelID, Begrenzing, out cinfo);
                    cinfo.Naam = constructienaam + " - " + cinfo.Naam;
                    cinfo.Begrenzing = Begrenzing;
                    cinfo.FractieTransparant = fractie_transparant;
                    cinfo.A = dBouwbesluitOppervlakteConstructie;
                    BinnenConstructies.Add(cinfo);
                    #endregion
                }
            }
        }
    }
}
