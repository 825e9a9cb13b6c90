/*
 * Derives heating generation efficiencies and CHP conversion factors for heating and cooling
 * generators from building-model properties, and assembles the building report structure. The
 * heating path first reads a stored efficiency. If that is not positive, it falls back to table
 * lookups chosen by system, device, heat source and build status; otherwise it rounds the stored
 * value and records that an equivalence statement is needed. Each path writes its inputs and
 * outcome into the result object it is given and adds validation items to mOpmerkingen, labelled
 * with the name from GeefEpgNaam. mBestaandeBouw switches several choices between existing and new
 * build, and VerzamelGegevensRapport expects mRekenzones to hold an entry for every rekenzone it
 * visits.
 */
namespace Regelgeving.NEN7120
{
	using LorsaLin;
	using DhGebouwModel;
	using DhGebouwModel.Grid;
	using DhObject;
	using AlbeNia;
	using Regelgeving.CommonData;
	using Regelgeving.ISSO51.Data;
	using Regelgeving.NEN1068;
	using Regelgeving.NEN7120Data;
	using Regelgeving.NEN8088;
	using Regelgeving.Rapportage;
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using CYMELIA;

	public partial class Berekening
    {
        /// <summary>
        /// Chooses the CHP electrical and thermal conversion factors for a heating generator from
        /// its build period, HR label, temperature level and power class, and copies the inputs and
        /// factors into the heating result when one is given.
        /// </summary>
        private void BepaalOmzettingsgetallen(Guid OpwekkerId, EPGResultaatVerwarmingOpwekker OpwekkerResult,
            out double e_chp_el, out double e_chp_th)
        {
            // Both factors start at zero and stay zero when neither table branch applies, so a
            // zero thermal factor is how callers detect an undetermined value.
            e_chp_el = 0;
            e_chp_th = 0;

            string bouwjaarString = string.Empty;
            string temperatuurString = string.Empty;
            string hrSterren = string.Empty;
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OpwekkerId, "bouwjaar WKK", out bouwjaarString);
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OpwekkerId, "temperatuurniveau", out temperatuurString);
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OpwekkerId, "HR-label", out hrSterren);
            // hr is only true for the exact value "HRe", and ht is true when the temperature level
            // reads "LT"; any other or missing text makes them false.
            bool hr = hrSterren == "HRe";
            bool ht = temperatuurString == "LT";

            double elektrisch_vermogen_wkk = BepaalElektrischVermogenWKK(OpwekkerId);

            // Post-2006 units use the newer tables, and so does existing build when power is below
            // 2.0. Example: existing build, class "<= 2 kW" gives 1.9, so the na2006 tables are
            // used even without the "na 2006" build year.
            if (bouwjaarString == "na 2006" || (mBestaandeBouw && elektrisch_vermogen_wkk < 2.0))
            {
                e_chp_el = Tabel14_17.e_chp_el_na2006(elektrisch_vermogen_wkk, hr);
                e_chp_th = Tabel14_17.e_chp_th_na2006(elektrisch_vermogen_wkk, hr, ht);
            }
            else
            {
                // The power never equals exactly 2.0 (see BepaalElektrischVermogenWKK), so this
                // means any class but "<= 2 kW". Example: "<= 2 kW", build year not "na 2006", new
                // build gives 1.9, neither branch runs, and both factors stay 0; the heating
                // caller then reports an error.
                if (elektrisch_vermogen_wkk > 2.0)
                {
                    e_chp_el = Tabel14_17.e_chp_el_tot2006(elektrisch_vermogen_wkk);
                    e_chp_th = Tabel14_17.e_chp_th_tot2006(elektrisch_vermogen_wkk);
                }
            }
            // The factors are returned through the out parameters even when there is no result
            // object to fill.
            if (OpwekkerResult != null)
            {
                OpwekkerResult.ElektrVermogenWKK = elektrisch_vermogen_wkk;
                OpwekkerResult.HReLabel = hr;
                OpwekkerResult.BouwjaarWKKNa2006 = (bouwjaarString == "na 2006");
                OpwekkerResult.eHchpTh = e_chp_th;
                OpwekkerResult.eHchpEl = e_chp_el;
            }
        }

        /// <summary>
        /// Cooling counterpart of BepaalOmzettingsgetallen: it uses the same branch rules but
        /// writes to the cooling fields eCchpTh and eCchpEl.
        /// </summary>
        private void BepaalOmzettingsgetallenKoeling(Guid OpwekkerId, EPGResultaatKoelingOpwekker OpwekkerResult,
            out double e_chp_el, out double e_chp_th)
        {
            e_chp_el = 0;
            e_chp_th = 0;

            string bouwjaarString = string.Empty;
            string temperatuurString = string.Empty;
            string hrSterren = string.Empty;
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OpwekkerId, "bouwjaar WKK", out bouwjaarString);
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OpwekkerId, "temperatuurniveau", out temperatuurString);
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OpwekkerId, "HR-label", out hrSterren);
            bool hr = hrSterren == "HRe";
            // ht is fixed to false here, so the temperature level read above never reaches the
            // thermal table.
            bool ht = false;

            double elektrisch_vermogen_wkk = BepaalElektrischVermogenWKK(OpwekkerId);

            if (bouwjaarString == "na 2006" || (mBestaandeBouw && elektrisch_vermogen_wkk < 2.0))
            {
                e_chp_el = Tabel14_17.e_chp_el_na2006(elektrisch_vermogen_wkk, hr);
                e_chp_th = Tabel14_17.e_chp_th_na2006(elektrisch_vermogen_wkk, hr, ht);
            }
            else
            {
                if (elektrisch_vermogen_wkk > 2.0)
                {
                    e_chp_el = Tabel14_17.e_chp_el_tot2006(elektrisch_vermogen_wkk);
                    e_chp_th = Tabel14_17.e_chp_th_tot2006(elektrisch_vermogen_wkk);
                }
            }

            // Unlike the heating variant, the result is written without a null check, so callers
            // must pass a result object.
            OpwekkerResult.ElektrVermogenWKK = elektrisch_vermogen_wkk;
            OpwekkerResult.HReLabel = hr;
            OpwekkerResult.BouwjaarWKKNa2006 = (bouwjaarString == "na 2006");
            OpwekkerResult.eCchpTh = e_chp_th;
            OpwekkerResult.eCchpEl = e_chp_el;
        }

        /// <summary>
        /// Turns the "uitvoering" text into a representative electrical power just below the upper
        /// bound of its class, which the CHP table lookups use as input.
        /// </summary>
        private double BepaalElektrischVermogenWKK(Guid PreferentId)
        {
            double elektrisch_vermogen_wkk = 0;

            string uitvoering = string.Empty;
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, PreferentId, "uitvoering", out uitvoering);

            // Classes are tested from the smallest bound up. Text matching none of them, including
            // an empty value, gets 1001, just above the largest named bound. Example: "<= 500 kW"
            // gives 499.
            if (uitvoering.Contains("<= 2 kW"))
            {
                elektrisch_vermogen_wkk = 1.9;
            }
            else if (uitvoering.Contains("<= 200 kW"))
            {
                elektrisch_vermogen_wkk = 199;
            }
            else if (uitvoering.Contains("<= 500 kW"))
            {
                elektrisch_vermogen_wkk = 499;
            }
            else if (uitvoering.Contains("<= 1000 kW"))
            {
                elektrisch_vermogen_wkk = 999;
            }
            else
            {
                elektrisch_vermogen_wkk = 1001;
            }
            return elektrisch_vermogen_wkk;
        }

        /// <summary>
        /// Reads the auxiliary-energy factors A, B and C and the nominal value Bnom. It returns
        /// true only when all four were found and are strictly positive.
        /// </summary>
        private bool GeefOpwekkerHulpenergieEigenschappen(Guid PreferentId, out double A, out double B, out double C, out double Bnom)
        {
            A = 0.0;
            B = 0.0;
            C = 0.0;
            Bnom = 0.0;

            // && stops at the first property that cannot be read, so factors after it are never
            // fetched and keep their 0.0; the result is then false.
            if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, PreferentId, "A-factor", out A)
                && RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, PreferentId, "B-factor", out B)
                && RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, PreferentId, "C-factor", out C))
            {
                // "Bnom" is preferred. "nominaal vermogen" is only tried when "Bnom" cannot be
                // read, and a Bnom that is read but not positive does not trigger the fallback.
                if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, PreferentId, "Bnom", out Bnom))
                {
                    return (A > 0 && B > 0 && C > 0 && Bnom > 0);
                }
                else
                {
                    if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, PreferentId, "nominaal vermogen", out Bnom))
                    {
                        return (A > 0 && B > 0 && C > 0 && Bnom > 0);
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Determines the heating generation efficiency n_gen for one generator. External heat
        /// delivery uses a stored value or 1.0; otherwise a non-positive stored value leads to
        /// table lookups, and a positive one is rounded and treated as a declared own value. All
        /// descriptive result fields are filled at the end, whichever path was taken.
        /// </summary>
        private double BepaalOpwekkingsrendementVerwarming(Guid OpwekkerId, Guid PreferentId, VerwarmingssysteemEnum Systeem, bool Woningbouw, EPGResultaatVerwarmingOpwekker ResultaatOpwekker)
        {
            double n_gen = 0;

            bool isBinnenEPCschil = true;
            VerwarmingstoestelEnum toestel = VerwarmingstoestelEnum.Onbekend;
            BepaalToestelVerwarming(OpwekkerId, out toestel);

            string energieDrager = "";
            string temperatuurNiveau = "";
            // When the shell flag cannot be read, the generator counts as inside the EPC boundary.
            if (!RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OpwekkerId, "binnen epc begrenzing", out isBinnenEPCschil))
            {
                isBinnenEPCschil = true;
            }
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OpwekkerId, "temperatuurniveau", out temperatuurNiveau);
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OpwekkerId, "energiedrager", out energieDrager);
            EnergiedragerEnum energiesoort = VanStringNaarEnergiedrager(energieDrager);

            // The "reken" property takes precedence; the plain property is only read when the
            // first cannot be obtained.
            if (!RegelgevingDataExtractor.GeefRendement(Gebouwmodel, OpwekkerId, "opwekkingsrendement verwarming reken", out n_gen))
            {
                RegelgevingDataExtractor.GeefRendement(Gebouwmodel, OpwekkerId, "opwekkingsrendement verwarming", out n_gen);
            }

            WarmtepompTypeEnum warmtebron = WarmtepompTypeEnum.Onbekend;

            // External heat delivery never counts as an own value and skips both the table path
            // and the equivalence-statement notice.
            if (IsExterneWarmtelevering(OpwekkerId))
            {
                ResultaatOpwekker.EigenWaarde = false;

                // Two fallbacks apply in turn: the generic "opwekkingsrendement" property, and if
                // that is still not positive, 1.0.
                if (n_gen <= 0)
                {
                    RegelgevingDataExtractor.GeefRendement(Gebouwmodel, OpwekkerId, "opwekkingsrendement", out n_gen);
                }

                if (n_gen <= 0)
                {
                    n_gen = 1.0;
                }
                // Inside/outside the EPC shell does not apply to external delivery, so the flag is
                // cleared rather than set.
                ResultaatOpwekker.BinnenEPCschil = null;
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OpwekkerId, "type", out ResultaatOpwekker.Type);
                // The carrier is forced to heat, so the result reports Warmte whatever the
                // "energiedrager" property says.
                energieDrager = "warmte";
                energiesoort = EnergiedragerEnum.Warmte;
            }
            else
            {
                // A value of zero or below means no usable stored efficiency, so one is derived
                // from the tables below.
                if (n_gen <= 0)
                {
                    ResultaatOpwekker.Type = toestel.ToStringNL();
                    // An unknown system adds an error item and leaves n_gen at its non-positive
                    // value.
                    if (Systeem == VerwarmingssysteemEnum.Onbekend)
                    {
                        var opmerking = "Onbekend type verwarmingssysteem";
                        var opmerkingItem = new RegelgevingValidatieItem(
                            ValidatieResultaatEnum.Fout,
                            opmerking,
                            GeefEpgNaam(),
                            "Opwekkingsrendement verwarming",
                            OpwekkerId,
                            " ",
                            " ");
                        mOpmerkingen.Items.Add(opmerkingItem);
                    }
                    else if (toestel == VerwarmingstoestelEnum.Onbekend)
                    {
                        // With no known device, only these system/carrier combinations get a
                        // value. A local system with any other carrier keeps the non-positive
                        // n_gen and does not add an error item.
                        if (Systeem == VerwarmingssysteemEnum.Luchtverwarming && energiesoort == EnergiedragerEnum.Elektriciteit) // ISSO69
                        {
                            ResultaatOpwekker.Type = "luchtverwarming";
                            n_gen = 1.0;
                        }
                        else if (Systeem == VerwarmingssysteemEnum.Lokaal)
                        {
                            if (energiesoort == EnergiedragerEnum.Aardgastransportgebonden)
                            {
                                ResultaatOpwekker.Type = "lokale gasverwarming";
                                n_gen = 0.65; // Zie ISSO 69a
                            }
                            else if (energiesoort == EnergiedragerEnum.Elektriciteit)
                            {
                                ResultaatOpwekker.Type = "lokale elektrische verwarming";
                                n_gen = 1.0; // Volgens ISSO 69c Table 15-12 is dit 0.98 
                            }
                            else if (energiesoort == EnergiedragerEnum.Biomassa || energiesoort == EnergiedragerEnum.Hout)
                            {
                                // Biomass and wood efficiencies depend on the bio device type and
                                // the EPC-shell flag.
                                BioToestelTypeEnum bioType = BepaalBioToestelType(OpwekkerId);
                                n_gen = Tabel14_18.n_gen(bioType, isBinnenEPCschil);
                            }
                        }
                        else
                        {
                            // Any other system without a known device is reported as an error, and
                            // n_gen keeps its non-positive value.
                            var opmerking = "Onbekend type opwekkingstoestel";
                            var opmerkingItem = new RegelgevingValidatieItem(
                                ValidatieResultaatEnum.Fout,
                                opmerking,
                                GeefEpgNaam(),
                                "Opwekkingsrendement verwarming",
                                OpwekkerId,
                                " ",
                                " ");
                            mOpmerkingen.Items.Add(opmerkingItem);
                        }
                    }
                    else
                    {
                        // The heat-pump branch depends on the heat source and supply temperature;
                        // the other branch handles boilers and similar generators.
                        ModelOpbouw opbouw = new ModelOpbouw(mGebouwmodel);
                        if (opbouw.IsWarmtepomp(OpwekkerId))
                        {
                            string warmtebronString = "";
                            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OpwekkerId, "warmtebron", out warmtebronString);
                            // Source and supply temperature are converted from the property text.
                            // The source is also stored in the result at the end of the method.
                            warmtebron = warmtebronString.VanStringNaarWarmtepomptype();
                            OntwerpaanvoertemperatuurEnum aanvoertemp = temperatuurNiveau.VanStringNaarOntwerpaanvoertemperatuur();

                            // For residential buildings only outdoor air, soil and water sources
                            // reach a table; any other source leaves n_gen unchanged.
                            if (Woningbouw)
                            {
                                if (warmtebron == WarmtepompTypeEnum.Buitenlucht || warmtebron == WarmtepompTypeEnum.Bodem || warmtebron == WarmtepompTypeEnum.WaterAlsBron)
                                {
                                    //woningbouw
                                    bool warmtepompkeur_certificaat = false;
                                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OpwekkerId, "warmtepompkeur certificaat", out warmtepompkeur_certificaat);
                                    // lambdaGen is passed as 1.0 to the new-build table; the
                                    // existing-build variant takes no such factor.
                                    double lambdaGen = 1.0;

                                    if (mBestaandeBouw)
                                    {
                                        n_gen = Tabel14_13.n_gen_nv(Systeem, toestel, warmtebron, warmtepompkeur_certificaat, aanvoertemp);
                                    }
                                    else
                                    {
                                        n_gen = Tabel14_13.n_gen(Systeem, toestel, warmtebron, warmtepompkeur_certificaat, aanvoertemp, lambdaGen);
                                    }

                                    ResultaatOpwekker.Warmtepompkeur = warmtepompkeur_certificaat;
                                }
                            }
                            else //utiliteit
                            {
                                if (warmtebron != WarmtepompTypeEnum.Onbekend)
                                {
                                    bool isElektrisch = false;
                                    string aandrijving = ""; // bekend per augustus 2017 om onderscheid te maken tussen elektrisch en gas aangedreven warmtepomp
                                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OpwekkerId, "aandrijving", out aandrijving);
                                    // Drive type is compared case-insensitively; anything other
                                    // than "elektrisch", including empty, counts as not electric.
                                    if (aandrijving.ToLower() == "elektrisch")
                                    {
                                        isElektrisch = true;
                                    }


                                    // Non-residential buildings use Tabel14_16 for any known
                                    // source, split by electric or non-electric drive and supply
                                    // temperature.
                                    n_gen = Tabel14_16.n_gen(isElektrisch, warmtebron, aanvoertemp);
                                }
                            }

                            // A negative table result is reported as a supply temperature that
                            // does not apply to the chosen heat pump, and n_gen is set to 0.0 so
                            // no negative value is carried on.
                            if (n_gen < 0)
                            {
                                var opmerking = "De ontwerpaanvoertemperatuur van de gekozen warmtepomp is niet van toepassing";
                                var opmerkingItem = new RegelgevingValidatieItem(
                                    ValidatieResultaatEnum.Fout,
                                    opmerking,
                                    GeefEpgNaam(),
                                    "Opwekkingsrendement verwarming",
                                    OpwekkerId,
                                    " ",
                                    " ");
                                mOpmerkingen.Items.Add(opmerkingItem);
                                n_gen = 0.0;
                            }
                        }
                        else //WarmteOpwekker
                        {
                            // isHR defaults to true. It is only cleared when a preferent generator
                            // exists and is a heat pump or an HR elektra ketel.
                            bool isHR = true;
                            if (PreferentId != Guid.Empty)
                            {
                                if (opbouw.IsWarmtepomp(PreferentId) || opbouw.IsHRElektraKetel(PreferentId))
                                {
                                    isHR = false; // Is volgens 7120 al afgedekt, maar geeft toch nog fouten waardoor dit handmatig wordt opgelost
                                }
                            }
                            // For existing build the flue-gas property is not read, so the default
                            // of having flue-gas discharge always applies there.
                            bool afvoer = true; //default: met afvoer verbrandingsgassen
                            if (!mBestaandeBouw)
                            {
                                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OpwekkerId, "met afvoerverbrandingsgassen", out afvoer);
                            }

                            // ht is true when the temperature level reads "LT", as in
                            // BepaalOmzettingsgetallen.
                            bool ht = (temperatuurNiveau == "LT");

                            // An HR elektra ketel takes its efficiency from the CHP thermal
                            // conversion factor instead of Tabel14_11; as a side effect, the CHP
                            // fields of the result are filled.
                            if (opbouw.IsHRElektraKetel(OpwekkerId))
                            {
                                double e_chp_th = 0.0;
                                double e_chp_el = 0.0;

                                BepaalOmzettingsgetallen(OpwekkerId, ResultaatOpwekker, out e_chp_el, out e_chp_th);
                                // A zero factor means no table branch applied (for example a "<= 2
                                // kW" unit in new build without the post-2006 build year). It is
                                // reported as an error, and n_gen keeps its non-positive value.
                                if (e_chp_th > 0)
                                {
                                    n_gen = e_chp_th;
                                }
                                else
                                {
                                    var opmerking = "Het opwekkingsrendement van de HR elektra ketel kan niet bepaald worden";
                                    var opmerkingItem = new RegelgevingValidatieItem(
                                        ValidatieResultaatEnum.Fout,
                                        opmerking,
                                        GeefEpgNaam(),
                                        "Opwekkingsrendement verwarming",
                                        OpwekkerId,
                                        " ",
                                        " ");
                                    mOpmerkingen.Items.Add(opmerkingItem);
                                }
                            }
                            else
                            {
                                // All other generators are looked up by system, device, HR status,
                                // shell position, flue-gas discharge and temperature level.
                                n_gen = Tabel14_11.n_gen(Systeem, toestel, isHR, isBinnenEPCschil, afvoer, ht);
                            }
                        }
                    }
                    // Every table-derived outcome, including error cases, is marked as not an own
                    // value.
                    ResultaatOpwekker.BinnenEPCschil = isBinnenEPCschil;
                    ResultaatOpwekker.EigenWaarde = false;
                }
                else
                {
                    // A stored value is rounded in steps of 0.05 for electricity and 0.025 for
                    // every other carrier. cTolerantie is added first and passed along to the
                    // rounding helper.
                    if (energiesoort == EnergiedragerEnum.Elektriciteit) //0.05 basis
                        n_gen = ((n_gen + cTolerantie).AfrondenOpVeelVoudNaarOnder(0.05, cTolerantie));
                    else //0.025 basis
                        n_gen = ((n_gen + cTolerantie).AfrondenOpVeelVoudNaarOnder(0.025, cTolerantie));

                    // A positive stored value is treated as a declared own value, so an
                    // information item carrying the rounded n_gen with three decimals is added.
                    ResultaatOpwekker.EigenWaarde = true;

                    var opmerking = "Voor onderbouwing van het opwekkingsrendement verwarming is een gelijkwaardigheidsverklaring nodig";
                    var opmerkingItem = new RegelgevingValidatieItem(
                        ValidatieResultaatEnum.Informatie,
                        opmerking,
                        GeefEpgNaam(),
                        "Opwekkingsrendement verwarming",
                        OpwekkerId,
                        " ",
                        n_gen.ToString(3));
                    mOpmerkingen.Items.Add(opmerkingItem);
                    // The instance's report files are gathered so the declared value can be
                    // supported in the report.
                    VerzamelCertificaten(OpwekkerId);
                }
            }

            // These fields are filled on every path. Aanvoertemperatuur keeps the raw text, not
            // the converted enum.
            ResultaatOpwekker.Naam = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, OpwekkerId);
            ResultaatOpwekker.ToestelType = toestel;
            ResultaatOpwekker.Aanvoertemperatuur = temperatuurNiveau;
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OpwekkerId, "gelijkwaardigheidsverklaring", out ResultaatOpwekker.Gelijkwaardigheidsverklaring);
            ResultaatOpwekker.Opwekkingsrendement = n_gen;
            ResultaatOpwekker.Energiedrager = energiesoort;
            ResultaatOpwekker.Waakvlam = HeeftWaakvlam(OpwekkerId);
            ResultaatOpwekker.WarmtepompBron = warmtebron;

            return n_gen;
        }

        /// <summary>
        /// Reads the stored efficiency of the preferent generator in a hybrid setup and always
        /// treats it as a declared own value, with no table fallback. For a zone area of zero or
        /// less it returns 0 and leaves the result object untouched.
        /// </summary>
        private double BepaalOpwekkingsrendementVerwarmingHybride(Guid PreferentId, double Ag_zone, EPGResultaatVerwarmingOpwekker ResultaatOpwekker)
        {
            double n_gen = 0;
            if (Ag_zone > 0) //Dan gelden ook hybride regels!
            {
                string energieDrager = "";
                string temperatuurNiveau = "";
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, PreferentId, "temperatuurniveau", out temperatuurNiveau);
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, PreferentId, "energiedrager", out energieDrager);
                EnergiedragerEnum energiesoort = VanStringNaarEnergiedrager(energieDrager);

                // The same two-step lookup as the single-generator path; whatever comes back is
                // used, even when it is not positive.
                if (!RegelgevingDataExtractor.GeefRendement(Gebouwmodel, PreferentId, "opwekkingsrendement verwarming reken", out n_gen))
                {
                    RegelgevingDataExtractor.GeefRendement(Gebouwmodel, PreferentId, "opwekkingsrendement verwarming", out n_gen);
                }

                // The same rounding steps as for stored values in
                // BepaalOpwekkingsrendementVerwarming: 0.05 for electricity, 0.025 otherwise.
                if (energiesoort == EnergiedragerEnum.Elektriciteit) //0.05 basis
                    n_gen = ((n_gen + cTolerantie).AfrondenOpVeelVoudNaarOnder(0.05, cTolerantie));
                else //0.025 basis
                    n_gen = ((n_gen + cTolerantie).AfrondenOpVeelVoudNaarOnder(0.025, cTolerantie));

                var opmerking = "Voor onderbouwing van het opwekkingsrendement verwarming is een gelijkwaardigheidsverklaring nodig";
                var opmerkingItem = new RegelgevingValidatieItem(
                    ValidatieResultaatEnum.Informatie,
                    opmerking,
                    GeefEpgNaam(),
                    "Opwekkingsrendement verwarming",
                    PreferentId,
                    " ",
                    n_gen.ToString(3));
                mOpmerkingen.Items.Add(opmerkingItem);
                VerzamelCertificaten(PreferentId);

                VerwarmingstoestelEnum toestel = VerwarmingstoestelEnum.Onbekend;
                BepaalToestelVerwarming(PreferentId, out toestel);
                string bronNaam = "";
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, PreferentId, "warmtebron", out bronNaam);
                WarmtepompTypeEnum warmtebron = bronNaam.VanStringNaarWarmtepomptype();

                // Unlike the single-generator path, this path does not set BinnenEPCschil or
                // Waakvlam on the result.
                ResultaatOpwekker.EigenWaarde = true;
                ResultaatOpwekker.Naam = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, PreferentId);
                ResultaatOpwekker.ToestelType = toestel;
                ResultaatOpwekker.WarmtepompBron = warmtebron;
                ResultaatOpwekker.Aanvoertemperatuur = temperatuurNiveau;
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, PreferentId, "gelijkwaardigheidsverklaring", out ResultaatOpwekker.Gelijkwaardigheidsverklaring);
                ResultaatOpwekker.Opwekkingsrendement = n_gen;
                ResultaatOpwekker.Energiedrager = energiesoort;
            }
            return n_gen;
        }

        /// <summary>
        /// Builds the report tree building → climate zones → calculation zones and installations
        /// from the model and the rekenzone data already in mRekenzones. Calculation zones are not
        /// copied: their shared objects are updated in place and only their ids are listed per
        /// climate zone.
        /// </summary>
        public EPGResultaatGebouw VerzamelGegevensRapport()
        {
            EPGResultaatGebouw resultaatGebouw = new EPGResultaatGebouw();

            DhBasisGuidLijst gebouwInstanties = new DhBasisGuidLijst();
            // A set GebouwId limits the report to that building; otherwise every instance of the
            // building type in the model is used.
            if (GebouwId != Guid.Empty)
            {
                gebouwInstanties.Add(GebouwId);
            }
            else
            {
                DhBasisGuidLijst gebouwTypes = new DhBasisGuidLijst();
                gebouwTypes.Add(DeelObjectIds.GebouwType);
                gebouwInstanties = Gebouwmodel.GeefAlleInstanties(gebouwTypes);
            }

            foreach (Guid gebouwId in gebouwInstanties)
            {
                List<EPGResultaatKlimatiseringszone> resultaatKlimatiseringszones = new List<EPGResultaatKlimatiseringszone>();

                // All buildings write into the single resultaatGebouw, so its fields and zone list
                // come from the last building in the loop.
                resultaatGebouw.Naam = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, gebouwId);
                RegelgevingDataExtractor.GeefAfstandInMeter(Gebouwmodel, gebouwId, "lengte", out resultaatGebouw.Lengte);
                RegelgevingDataExtractor.GeefAfstandInMeter(Gebouwmodel, gebouwId, "breedte", out resultaatGebouw.Breedte);
                RegelgevingDataExtractor.GeefAfstandInMeter(Gebouwmodel, gebouwId, "hoogte", out resultaatGebouw.Hoogte);
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, gebouwId, "uitvoering", out resultaatGebouw.Uitvoering);
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, gebouwId, "bouwjaar", out resultaatGebouw.Bouwjaar);
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, gebouwId, "renovatiejaar", out resultaatGebouw.Renovatiejaar);

                double tempQv10 = 0.0;
                double qv10SpecEis = tempQv10;
                double qv10specBBL = tempQv10;
                // renovatiejaar starts at cInstallatieJaar and may be changed by
                // VerzamelGebouwGegevens. RenovatiejaarMag records whether the resulting year
                // matches the stored renovation year.
                int renovatiejaar = cInstallatieJaar;
                VerzamelGebouwGegevens(gebouwId, ref resultaatGebouw.Woningtype, ref resultaatGebouw.Verdieping
                    , ref resultaatGebouw.Geveltype, ref resultaatGebouw.Daktype
                    , ref qv10SpecEis, ref qv10specBBL, ref tempQv10, ref renovatiejaar);
                resultaatGebouw.RenovatiejaarMag = (renovatiejaar == resultaatGebouw.Renovatiejaar);

                // Only space groups recognised by IsGBO are searched for climate zones, and only
                // ids confirmed as climate zones become report entries.
                foreach (Guid ruimteGroepId in Gebouwmodel.GeefRuimtegroepSubRuimtegroepen(gebouwId))
                {
                    if (RegelgevingDataExtractor.IsGBO(Gebouwmodel, ruimteGroepId))
                    {
                        List<Guid> klimzoneIds = RegelgevingDataExtractor.GeefKlimatiseringszones(Gebouwmodel, ruimteGroepId);
                        foreach (Guid klimZoneId in klimzoneIds)
                        {
                            if (RegelgevingDataExtractor.IsKlimatiseringszone(Gebouwmodel, klimZoneId))
                            {
                                bool klimzoneWoningbouw = true;
                                EPGResultaatKlimatiseringszone klimResultaat = new EPGResultaatKlimatiseringszone();
                                klimResultaat.Naam = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, klimZoneId);
                                klimResultaat.Gebruiksoppervlakte = Bepaal_A_g_zone(klimZoneId);
                                // Sub-groups of a climate zone are only handled when IsRekenzone
                                // accepts them.
                                List<Guid> rekenzoneIds = Gebouwmodel.GeefRuimtegroepSubRuimtegroepen(klimZoneId);
                                foreach (Guid rekenzoneId in rekenzoneIds)
                                {
                                    if (RegelgevingDataExtractor.IsRekenzone(Gebouwmodel, rekenzoneId))
                                    {
                                        // The rekenzone object is taken from mRekenzones and
                                        // updated in place, so its name and q_v10 values are also
                                        // visible to other users of that object.
                                        EPGRekenzone rekenzone = mRekenzones[rekenzoneId];
                                        klimzoneWoningbouw &= rekenzone.IsWoningbouw;
                                        rekenzone.Naam = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, rekenzoneId);
                                        // The return value is stored as the zone's own q_v10_spec;
                                        // the out value qvSpecHG becomes q_v10_spec.
                                        double qv10spec_BG = Bepaal_q_v10_spec(rekenzoneId, resultaatGebouw.Woningtype
                                            , resultaatGebouw.Daktype, resultaatGebouw.Verdieping, renovatiejaar, out double qvSpecHG, null);
                                        rekenzone.q_v10_spec_eigen = qv10spec_BG;
                                        rekenzone.q_v10_spec = qvSpecHG;

                                        List<double> koudebruggenoppervlakken = new List<double>();
                                        List<double> koudebruggenPsi = new List<double>();
                                        // The thermal-bridge area and psi lists are filled as out
                                        // values but only the returned collection is kept on the
                                        // zone.
                                        rekenzone.Koudebruggen = VerzamelGegevensKoudebruggen(rekenzoneId, Guid.Empty
                                            , out koudebruggenoppervlakken, out koudebruggenPsi);

                                        DhBasisGuidLijst gebruiksFuncties = GeefRekenzoneGebruiksfuncties(rekenzoneId);
                                        for (int gf = 0; gf < gebruiksFuncties.Count; gf++)
                                        {
                                            EPGResultaatGebruiksfunctie resultaatgebruiksfunctie = new EPGResultaatGebruiksfunctie();
                                            resultaatgebruiksfunctie.Type = Gebouwmodel.GeefInstantieEigenschapWaarde<string>(gebruiksFuncties[gf], "type", null);
                                            resultaatgebruiksfunctie.Subtype = Gebouwmodel.GeefInstantieEigenschapWaarde<string>(gebruiksFuncties[gf], "subtype", null);
                                            resultaatgebruiksfunctie.Naam = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, gebruiksFuncties[gf]);
                                            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, gebruiksFuncties[gf], "gebruiksoppervlakte", out resultaatgebruiksfunctie.Gebruiksoppervlakte);
                                            // The floor area read from the property is rounded by
                                            // AfrondenOpp before it is stored.
                                            resultaatgebruiksfunctie.Gebruiksoppervlakte = resultaatgebruiksfunctie.Gebruiksoppervlakte.AfrondenOpp();
                                            resultaatgebruiksfunctie.Gebruiksfunctie = BepaalGebruiksfunctie(gebruiksFuncties[gf]);
                                            // For the WaterDan function the inclusive area is set
                                            // to -1 instead of being calculated.
                                            if (resultaatgebruiksfunctie.Gebruiksfunctie == GebruiksfunctieEnum.WaterDan)
                                            {
                                                resultaatgebruiksfunctie.GebruiksoppervlakteIncl = -1;
                                            }
                                            else
                                            {
                                                resultaatgebruiksfunctie.GebruiksoppervlakteIncl = BepaalGebruiksfunctieOppervlakte(gebruiksFuncties[gf]);
                                            }
                                            resultaatgebruiksfunctie.Verliesoppervlakte = Bereken_Als_usi(gebruiksFuncties[gf]);
                                            rekenzone.Gebruiksfuncties.Add(resultaatgebruiksfunctie);
                                        }
                                        // The climate zone only stores the ids of its calculation
                                        // zones; the objects themselves stay in mRekenzones.
                                        klimResultaat.RekenzoneIds.Add(rekenzoneId);
                                    }
                                }
                                // Each system gets a comma-separated type label. Example: a system
                                // that is both heating and tap water gets "verwarming, tapwater".
                                List<Guid> systeemIds = RegelgevingDataExtractor.GeefSystemen(Gebouwmodel, klimZoneId);
                                foreach (Guid systeemId in systeemIds)
                                {
                                    ModelOpbouw opbouw = new ModelOpbouw(mGebouwmodel);
                                    string naam = RegelgevingDataExtractor.GeefInstantieNaam(Gebouwmodel, systeemId);
                                    bool isVerwarmingsSysteem = opbouw.IsVerwarmingssysteem(systeemId);
                                    bool isKoelingsSysteem = opbouw.IsKoelsysteem(systeemId);
                                    bool isTapwatersysteem = opbouw.IsTapwatersysteem(systeemId);
                                    bool isVentilatieSysteem = opbouw.IsVentilatiesysteem(systeemId);
                                    string typeSysteem = string.Empty;
                                    if (isVerwarmingsSysteem)
                                    {
                                        typeSysteem = "verwarming";
                                    }
                                    if (isKoelingsSysteem)
                                    {
                                        if (typeSysteem != string.Empty) { typeSysteem += ", "; }
                                        typeSysteem += "koeling";
                                    }
                                    if (isTapwatersysteem)
                                    {
                                        if (typeSysteem != string.Empty) { typeSysteem += ", "; }
                                        typeSysteem += "tapwater";
                                    }
                                    if (isVentilatieSysteem)
                                    {
                                        if (typeSysteem != string.Empty) { typeSysteem += ", "; }
                                        typeSysteem += "ventilatie";
                                    }
                                    // Systems matching none of the four kinds get an empty label
                                    // and are left out of the installations list.
                                    if (typeSysteem != string.Empty)
                                    {
                                        EPGResultaatInstallatie installatie = new EPGResultaatInstallatie();
                                        installatie.Naam = naam;
                                        installatie.Type = typeSysteem;
                                        klimResultaat.Installaties.Add(installatie);
                                    }
                                }
                                resultaatKlimatiseringszones.Add(klimResultaat);
                            }
                        }
                    }
                }
                // The zone list is built anew for each building and replaces the previous one on
                // the shared result.
                resultaatGebouw.Klimatiseringszones = resultaatKlimatiseringszones;
            }
            return resultaatGebouw;
        }

        /// <summary>
        /// Appends the report files of an instance to mCertificaten; when that list is null,
        /// nothing is collected.
        /// </summary>
        private void VerzamelCertificaten(Guid InstantieId)
        {
            if (mCertificaten != null)
            {
                mCertificaten.AddRange(Gebouwmodel.GeefRapportBestanden(InstantieId));
            }
        }

        /// <summary>
        /// Gives the regulation name used in validation items. Existing build chooses between the
        /// short and long name; new build picks by mVersie7120, and versions other than 0 and 1
        /// keep "ongeldige epg-versie".
        /// </summary>
        private string GeefEpgNaam(bool KorteVersie = true)
        {
            string epg = "ongeldige epg-versie";
            if (mBestaandeBouw)
            {
                if (KorteVersie)
                    epg = NADERVOORSCHRIFTNAAM;
                else
                    epg = BESTAANDEBOUWNAAM;
            }
            else
            {
                switch (mVersie7120)
                {
                    case 0: epg = EPGNAAM; break;
                    case 1: epg = NEN7120C5NAAM; break;
                }
            }

            return epg;
        }

        /// <summary>
        /// Gives the version text. Existing build always returns "6.1"; new build maps version 0 to
        /// "4.0.0", 1 to "6.1" and any other value to "6.1.1", so the initial "-" is always
        /// replaced.
        /// </summary>
        private string GeefEpgVersie()
        {
            string epg = "-";
            if (mBestaandeBouw)
                epg = "6.1";
            else
            {
                switch (mVersie7120)
                {
                    case 0: epg = "4.0.0"; break;
                    case 1: epg = "6.1"; break;
                    default:
                        epg = "6.1.1"; break;
                }
            }
            return epg;
        }
    }
}
