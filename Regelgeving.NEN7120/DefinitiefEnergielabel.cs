/*
 * Works out a dwelling's energy label in two ways: a provisional class looked up from the three
 * codes C (dwelling type), S (subtype) and J (build-year class), and a definitive class computed
 * on a template dwelling. For the definitive label, BepaalDefinitiefEnergieLabel reads C, S and J
 * from the user's building model. It condenses the glazing, insulation and installations into
 * further integer codes. It loads a template model, writes the tabulated dimensions, Rc and U
 * values and the matching installation systems into it, and runs Berekening for an energy index.
 * That index becomes a label number and then a letter from A to G, or "Z" when no class can be
 * derived. The full code string is kept in the instance so GeefKenmerkenDefinitiefEnergieLabel can
 * later turn it into readable rows.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using CYMELIA;
using LorsaLin;
using DhGebouwModel;
using DhObject;
using Regelgeving.CommonData;

namespace Regelgeving.NEN7120
{
    public class DefinitiefEnergielabel
    {
        /// <summary>
        /// Underscore-separated code string such as "C3_S1_J4_RL2_RS2_G1_D1_V1_H2_T2_L2_Z0_P0".
        /// Only the model-based BepaalDefinitiefEnergieLabel sets it, and
        /// GeefKenmerkenDefinitiefEnergieLabel reads it, so that method only reports something
        /// after a successful model-based call on the same instance.
        /// </summary>
        private string mCSJcodering;
        /// <summary>
        /// Static, so the setting is shared by every instance and applies to every later template
        /// load in LeesStandaardWoning.
        /// </summary>
        private static bool ms_ReadOnlyGebouwmodellen = true;
        
        // combinaties systeem en onderdelen
        private const string cRelVentNatToe          = "natuurlijke luchttoevoer";
        /// <summary>
        /// Relation names passed to GebouwModelDataExtractor.HeeftOnderdeel in
        /// BepaalSysteemVentilatie, used when the ventilation system's aantalBouwdelenType matches
        /// none of the four known combinations.
        /// </summary>
        private const string cRelVentNatAf           = "natuurlijke luchtafvoer";
        private const string cRelVentMechToeCent     = "mechanische luchttoevoer";
        private const string cRelVentMechAfCent      = "mechanische luchtafvoer";
        private const string cRelVentMechToeDec      = "decentrale mechanische luchttoevoer";
        private const string cRelVentMechAfDec       = "decentrale mechanische luchtafvoer";
        /// <summary>
        /// Relation name used both to attach the solar water heater system to the heating system
        /// and to find PVT parts under a tapwater system.
        /// </summary>
        private const string cRelZonneEnergieSysteem = "zonne-energiesysteem";
        /// <summary>
        /// The singular name is the sub-part relation under a PVT system. The plural name is the
        /// part relation under a PV system, whose panels are both summed and resized.
        /// </summary>
        private const string cRelPaneel   = "paneel";
        private const string cRelPanelen  = "panelen";

        /// <summary>
        /// Starts with an empty code so GeefKenmerkenDefinitiefEnergieLabel returns no rows until a
        /// definitive label has been computed.
        /// </summary>
        public DefinitiefEnergielabel()
        {
            mCSJcodering = string.Empty;
        }



        //#####################################################################
        /// <summary>
        /// Flag geeft aan of de gebouwmodellen als read-only uit de database gelezen worden.
        /// </summary>
        public static bool ReadOnlyGebouwmodellen
        {
            // Read by LeesStandaardWoning when it opens each template model.
            get { return ms_ReadOnlyGebouwmodellen; }
            set { ms_ReadOnlyGebouwmodellen = value; }
        }



        //#####################################################################
        /// <summary>
        /// De CSJ_code zoals die gebruikt is bij het opstellen dan het definitief label.
        /// </summary>
        public string CSJ_Codering
        {
            // Read-only from outside. The value is replaced on each model-based definitive label
            // call that finds a building in the template model.
            get { return mCSJcodering; }
        }



        //#####################################################################
        /// <summary>
        /// Lees de kenmerken van de standaardwoning met het gevraagde CSJcode in, uit het csv-bestand.
        /// </summary>
        public Dictionary<string, double> LeesAfmetingen(string Bestandsnaam, int C, int S, int J)
        {
            // On a missing file, a missing header, or no row for the requested C, S and J, an
            // empty dictionary comes back. VerwerkAfmetingenEnIsolatiewaardes then rejects it
            // because it holds fewer than 10 entries.
            Dictionary<string, double> dict = new Dictionary<string, double>();
            if (File.Exists(Bestandsnaam))
            {
                List<string> tel = new List<string>();
                List<string> kol = new List<string>();

                using (StreamReader reader = new StreamReader(Bestandsnaam))
                {
                    string lijn;
                    while ((lijn = reader.ReadLine()) != null)
                    {
                        // Any line holding a '#' anywhere is skipped entirely, not just from the
                        // '#' onwards.
                        if (lijn.IndexOf('#') < 0)
                        {
                            string[] delen = lijn.Split(';');
                            // Only lines with exactly 28 semicolon-separated fields count. Columns
                            // 9 to 27 give the 19 property values, and columns 1 to 3 give C, S
                            // and J.
                            if (delen.Count() == 28)
                            {
                                // bekijk of het een headerregel is, er wordt dan geen integer uit te parsen zijn
                                int temp;
                                // The first 28-field line whose first field is not an integer
                                // becomes the header. It supplies the 19 property names that later
                                // serve as dictionary keys.
                                if (tel.Count <= 0 && !int.TryParse(delen[0], out temp))
                                {
                                    for (int i = 9; i < 28; i++)
                                    {
                                        tel.Add(delen[i]);
                                    }
                                }
                                else if (kol.Count <= 0 && C == Convert.ToInt32(delen[1]) && S == Convert.ToInt32(delen[2]) && J == Convert.ToInt32(delen[3]))
                                {
                                    for (int i = 9; i < 28; i++)
                                    {
                                        kol.Add(delen[i]);
                                    }
                                }
                            }
                        }
                    }
                }

                // Names and values are paired by position, which needs both a header and a data
                // row. If only one of them was found the counts differ and nothing is added.
                if (tel.Count == kol.Count)
                {
                    for (int i = 0; i < tel.Count; i++)
                    {
                        double d = 0.0;
                        // Parsing uses the current culture, so the decimal separator in the file
                        // must match it. Values that do not parse are left out instead of being
                        // stored as zero.
                        if (double.TryParse(kol[i], out d))
                        {
                            // With a duplicate column name in the header, the later column's value
                            // overwrites the earlier one.
                            if (dict.ContainsKey(tel[i]))
                                dict[tel[i]] = d;
                            else
                                dict.Add(tel[i], d);
                        }
                    }
                }
            }
            return dict;
        }



        //#####################################################################
        /// <summary>
        /// Bereken op basis van het gebouwmodel de CSJ_code en het definitief energielabel volgens het energielabel protocol.
        /// </summary>
        public string BepaalDefinitiefEnergieLabel(DhGebouwModel.DhGebouwModel GebouwModel, Guid GebouwId, string ModellenPad)
        {
            // "Z" is returned when the building codes cannot be determined, the template cannot be
            // read, the template has no building, or the calculation throws.
            string energieklasse = "Z";

            // An empty id means "use the first building in the model", found by type in the same
            // way as for the template.
            if (GebouwId == Guid.Empty)
                GebouwId = GeefEersteGebouwId(GebouwModel);

            int C, S, J;
            // C, S and J must be valid before anything else happens, because C chooses the
            // template file and all three choose the dimension row in the CSV.
            if (BepaalCoderingGebouw(GebouwModel, GebouwId, out C, out S, out J))
            {
                bool result = true;
                // The template is a separate model. All changes below go into it, never into the
                // user's GebouwModel, which is only read.
                DhGebouwModel.DhGebouwModel gebouwmodel = LeesStandaardWoning(ModellenPad, C);
                if (gebouwmodel != null)
                {
                    try
                    {
                        Guid id = GeefEersteGebouwId(gebouwmodel);
                        // A template without a building instance leaves the label "Z" and the
                        // stored code unchanged, but the finally block still closes the template.
                        if (!id.Equals(Guid.Empty))
                        {
                            int RL, RS, G, D, V;
                            // The out values are assigned even when this returns false. In that
                            // case the template keeps its own dimensions and Rc values, while the
                            // zeros still end up in the code string.
                            if (BepaalCoderingIsolatie(GebouwModel, GebouwId, J, out RL, out RS, out G, out D, out V))
                                result &= VerwerkAfmetingenEnIsolatiewaardes(gebouwmodel, id, ModellenPad, C, S, J, RL, RS, G, D, V);

                            int H, T, L, Z;
                            double P;
                            // The isolation codes are passed on because BepaalSysteemVentilatie
                            // uses them to decide whether heat recovery applies. Installations are
                            // only written when H, T and L are all in range.
                            if (BepaalCoderingInstallaties(GebouwModel, GebouwId, C, RL, RS, G, D, V, J, out H, out T, out L, out Z, out P))
                                result &= VerwerkInstallaties(gebouwmodel, id, ModellenPad, H, T, L, Z, P);
                            

                            // The code is built from whatever values the coding steps produced,
                            // including zeros from failed steps. P is written with at most one
                            // decimal, e.g. 12.34 gives "P12.3" and 0 gives "P0". OntleedCSJ_code
                            // reads the same layout back.
                            mCSJcodering = string.Format(CultureInfo.InvariantCulture, 
                                                         "C{0}_S{1}_J{2}_RL{3}_RS{4}_G{5}_D{6}_V{7}_H{8}_T{9}_L{10}_Z{11}_P{12:#0.#}", 
                                                         C, S, J, RL, RS, G, D, V, H, T, L, Z, P);

                            RegelgevingValidatie validatie;
                            // The calculation always runs on the template model and its building
                            // id, not on the user's model.
                            Berekening berekening = new Berekening() { Gebouwmodel=gebouwmodel, GebouwId=id, NEN1068_2012=true, Versie7120=1, Versie8088=1};
                            double ei = berekening.BerekenEnergieIndex(false, false, false, null, out validatie);
                            // The label number is 7·EI+2. For example EI 1.25 gives 10.75, which
                            // GeefLabelKlasse turns into "B".
                            double elg = BerekenEnergieLabelGetal(ei);
                            energieklasse = GeefLabelKlasse(elg);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Any exception during coding or calculation is reported through
                        // Trace.Fail and the method returns the label found so far, normally "Z".
                        Trace.Fail("Berekenen definitief energielabel mislukt", ex.Message);
                    }
                    finally
                    {
                        // The template is closed whether or not the calculation succeeded.
                        // LeesStandaardWoning hands ownership of the opened model to this method.
                        gebouwmodel.Sluit();
                    }
                }
            }

            return energieklasse;
        }



        //#####################################################################
        /// <summary>
        /// Bereken het definitief energielabel op basis van de opgegeven CSJ_code.
        /// </summary>
        public string BepaalDefinitiefEnergieLabel(string CSJ_code, string ModellenPad)
        {
            // Rebuilds the same template model from a stored code instead of from a user model.
            // This lets a code produced by the model-based overload be recalculated on its own.
            Berekening berekening = new Berekening();
            RegelgevingValidatie validatie;

            int C, S, J, RL, RS, G, D, V, H, T, L, Z;
            double P;
            // Missing segments stay 0. VerwerkAfmetingenEnIsolatiewaardes and VerwerkInstallaties
            // then do less or nothing, and the template's own values are used for those parts.
            OntleedCSJ_code(CSJ_code, out C, out S, out J, out RL, out RS, out G, out D, out V, out H, out T, out L, out Z, out P);

            bool result = true;
            // This overload has no try/finally, so an exception from here on propagates to the
            // caller and the template model is not closed.
            DhGebouwModel.DhGebouwModel gebouwmodel = LeesStandaardWoning(ModellenPad, C);
            Guid id = GeefEersteGebouwId(gebouwmodel);
            // Both steps return a bool that is collected into result, but the label is calculated
            // regardless of result.
            result &= VerwerkAfmetingenEnIsolatiewaardes(gebouwmodel, id, ModellenPad, C, S, J, RL, RS, G, D, V);
            result &= VerwerkInstallaties(gebouwmodel, id, ModellenPad, H, T, L, Z, P);
            
            berekening.Gebouwmodel = gebouwmodel;
            berekening.GebouwId = id;
            berekening.NEN1068_2012 = true;
            berekening.Versie7120 = 1;
            berekening.Versie8088 = 1;
            double ei = berekening.BerekenEnergieIndex(false, false, false, null, out validatie);
            double elg = BerekenEnergieLabelGetal(ei);
            string energieklasse = GeefLabelKlasse(elg);

            // The template is closed only after the energy index has been computed from it.
            gebouwmodel.Sluit();

            return energieklasse;
        }



        //#####################################################################
        /// <summary>
        /// Zet de CSJ_code om naar kenmerken (leesbare variant van BepaalDefinitiefEnergielabel(Model, Pad) ).
        /// </summary>
        public void GeefKenmerkenDefinitiefEnergieLabel(DhGebouwModel.DhGebouwModel GebouwModel, Guid GebouwId, 
                                                        out List<Tuple<string, string, string, string>> Kenmerken)
        {
            // Each tuple holds the code letter, a label, a description and an optional value with
            // its unit. The list is always created, so callers never get null.
            Kenmerken = new List<Tuple<string, string, string, string>>();
            // The rows come from mCSJcodering stored by the last model-based definitive call, not
            // from the GebouwModel and GebouwId passed in.
            if (!string.IsNullOrWhiteSpace(mCSJcodering))
            {
                int C, S, J, RL, RS, G, D, V, H, T, L, Z;
                double P;
                OntleedCSJ_code(mCSJcodering, out C, out S, out J, out RL, out RS, out G, out D, out V, out H, out T, out L, out Z, out P);

                Kenmerken.Add(new Tuple<string, string, string, string>("C", "Woning type", GeefWoningTypeTekst(C), ""));
                Kenmerken.Add(new Tuple<string, string, string, string>("S", "Woning subtype", BepaalWoningSubType(S), ""));
                Kenmerken.Add(new Tuple<string, string, string, string>("J", "Bouwjaarperiode", BepaalBouwjaarKlasseTekst(J), ""));
                // Glazing rows show the forfaitary U value of the glass type, for example RL 3
                // gives 1.8 W/m²∙K. This is the same value VerwerkAfmetingenEnIsolatiewaardes
                // writes into the template.
                Kenmerken.Add(new Tuple<string, string, string, string>("RL", "Glas woonruimte", BepaalGlasTypeTekst(RL), BepaalGlasU(RL).ToString(2) + " W/m²∙K"));
                Kenmerken.Add(new Tuple<string, string, string, string>("RS", "Glas slaapruimte", BepaalGlasTypeTekst(RS), BepaalGlasU(RS).ToString(2) + " W/m²∙K"));
                // The Rc values depend on both the build-year class and the insulation state. For
                // example J 4 with G 2 shows 2.3, the same value written into the template's outer
                // walls.
                Kenmerken.Add(new Tuple<string, string, string, string>("G", "Gevelisolatie", BepaalIsolatieTekst(G), BepaalGevelRc(J, G).ToString(2) + " m²∙K/W"));
                Kenmerken.Add(new Tuple<string, string, string, string>("D", "Dakisolatie", BepaalIsolatieTekst(D), BepaalDakRc(J, D).ToString(2) + " m²∙K/W"));
                Kenmerken.Add(new Tuple<string, string, string, string>("V", "Vloerisolatie", BepaalIsolatieTekst(V), BepaalVloerRc(J, V).ToString(2) + " m²∙K/W"));
                Kenmerken.Add(new Tuple<string, string, string, string>("H", "Verwarming", BepaalToestelVerwarmingTekst(H), ""));
                Kenmerken.Add(new Tuple<string, string, string, string>("T", "Aparte warmtapwater voorziening", BepaalToestelTapwaterTekst(T), ""));
                Kenmerken.Add(new Tuple<string, string, string, string>("L", "Ventilatie", BepaalSysteemVentilatieTekst(L), ""));
                // Any Z other than 0 is reported as present, while VerwerkInstallaties only adds
                // the solar water heater for Z equal to 1.
                Kenmerken.Add(new Tuple<string, string, string, string>("Z", "Zonne-energie: zonneboiler", (Z==0) ? "geen" : "aanwezig", ""));
                // A PV area of zero or less is shown as "geen". Otherwise the summed panel area is
                // shown in m².
                Kenmerken.Add(new Tuple<string, string, string, string>("P", "Zonne-energie: pv-panelen", (P<=0.0) ? "geen" : P.ToString(1) + " m²", ""));
            }
        }



        //#####################################################################
        /// <summary>
        /// Geef woning type omschrijving.
        /// </summary>
        private string GeefWoningTypeTekst(int C)
        {
            // Codes outside 1 to 6 give an empty description.
            string wt = string.Empty;
            switch (C)
            {
                case 1: wt = "vrijstaande woning"; break;
                case 2: wt = "2-onder-1-kap woning"; break;
                case 3: wt = "hoekwoning"; break;
                case 4: wt = "rijwoning tussen"; break;
                case 5: wt = "appartement met 1 woonlaag"; break;
                case 6: wt = "appartement met meerdere woonlagen"; break;
            }
            return wt;
        }



        //#####################################################################
        /// <summary>
        /// Bepaal op basis van het gebouwmodel het voorlopig energielabel volgens het energielabel-protocol.
        /// </summary>
        public string BepaalVoorlopigEnergieLabel(DhGebouwModel.DhGebouwModel GebouwModel, Guid GebouwId)
        {
            string energieklasse = "Z";

            // An empty id again means the first building found in the model.
            if (GebouwId == Guid.Empty)
                GebouwId = GeefEersteGebouwId(GebouwModel);

            int C, S, J;
            if (BepaalCoderingGebouw(GebouwModel, GebouwId, out C, out S, out J))
            {
                // The provisional label only needs C, S and J. Glazing, insulation and
                // installations play no part.
                return BepaalVoorlopigEnergieLabel(C, S, J);
            }

            return energieklasse;
        }



        //#####################################################################
        /// <summary>
        /// Lees de CSJ_code van het gebouwmodel en genereer het voorlopig energielabel.
        /// </summary>
        public string BepaalVoorlopigEnergieLabel(string CSJ_code)
        {
            string energieklasse = "Z";
            int C = 0;
            int S = 0;
            int J = 0;
            // Only the C, S and J segments are read, and any other segment such as RL or H is
            // ignored. An empty segment, as in "C1__S0", makes the index of the first character
            // throw. A non-numeric value makes Convert.ToInt32 throw.
            string[] delen = CSJ_code.Split('_');
            foreach (string deel in delen)
            {
                char rubriek = deel.ToUpper()[0];
                switch (rubriek)
                {
                    // A repeated letter overwrites the earlier value, so "C1_C4" ends with C 4.
                    case 'C': C = Convert.ToInt32(deel.Remove(0, 1)); break;
                    case 'S': S = Convert.ToInt32(deel.Remove(0, 1)); break;
                    case 'J': J = Convert.ToInt32(deel.Remove(0, 1)); break;
                }
            }

            // S 0 is inside this range, because detached houses are coded with subtype 0.
            if (C >= 1 && C <= 6 && S >= 0 && S <= 10 && J >= 1 && J <= 10)
            {
                return BepaalVoorlopigEnergieLabel(C, S, J);
            }
            return energieklasse;
        }



        //#####################################################################
        /// <summary>
        /// Bereken het voorlopig energielabel op basis van C, S en J
        /// </summary>
        public string BepaalVoorlopigEnergieLabel(int C, int S, int J)
        {
            string energieklasse = "Z";

            #region Energielabel van voorlopig label  (zie ENERGIELABEL PROTOCOL 7120_v2022(2500).xlsx)
            // The table is keyed first on J and then on C. S is only looked at for C 5 and 6,
            // where the position of the apartment matters. Combinations that match no case, such
            // as C 5 with S 1 in J 1, keep "Z".
            switch (J)
            {
                case 1:
                    switch (C)
                    {
                        // For J 1 every ground-bound dwelling type except C 4 is "G", so for
                        // example C 1 with J 1 gives "G" whatever S is.
                        case 1: case 2: case 3: case 5: energieklasse = "G"; break;
                        case 4: energieklasse = "F"; break;
                        // For C 6 in J 1, S 1 and S 2 are not listed and give "Z".
                        case 6:
                            switch (S)
                            {
                                case 0: case 5: case 6: energieklasse = "F"; break; // C6 - J1 - S0, S5, S6
                                case 3: case 4: energieklasse = "D"; break;         // C6 - J1 - S3, S4
                                case 7: case 8: energieklasse = "E"; break;         // C6 - J1 - S7, S8
                                case 9: case 10: energieklasse = "G"; break;        // C6 - J1 - S9, S10
                            }
                            break;
                    }
                    break;

                case 2:
                    switch (C)
                    {
                        case 1: case 2: case 3: energieklasse = "F"; break;
                        case 4: energieklasse = "E"; break;
                        case 5:
                            switch (S)
                            {
                                case 0: case 3: case 7: case 8: energieklasse = "E"; break; // C5 - J2 - S0, S3, S7, S8
                                case 4: energieklasse = "D"; break;                         // C5 - J2 - S4
                                case 5: case 9: energieklasse = "G"; break;                 // C5 - J2 - S5, S9
                                case 6: case 10: energieklasse = "F"; break;                // C5 - J2 - S6, S10
                            }
                            break;
                        case 6:
                            switch (S)
                            {
                                case 3: case 4: case 7: case 8: energieklasse = "D"; break; // C6 - J2 - S3, S4, S7, S8
                                case 0: case 5: case 6: case 9: case 10: energieklasse = "E"; break;// C6 - J2 - S0, S5, S6, S9, S10
                            }
                            break;
                    }
                    break;

                case 3:
                    switch (C)
                    {
                        case 1: case 2: case 3: energieklasse = "D"; break;
                        case 4: case 6: energieklasse = "C"; break;
                        case 5:
                            switch (S)
                            {
                                case 0: case 3: case 4: case 6: energieklasse = "E"; break; // C5 - J3 - S0, S3, S4, S6
                                case 5: case 7: case 8: case 9: case 10: energieklasse = "F"; break;// C5 - J3 - S5, S7, S8, S9, S10
                            }
                            break;
                    }
                    break;

                case 4:
                    switch (C)
                    {
                        case 1: case 2: case 3: case 4: energieklasse = "C"; break;
                        case 5:
                            switch (S)
                            {
                                case 0: case 3: case 4: energieklasse = "B"; break;                         // C5 - J4 - S0, S3, S4
                                case 5: case 6: case 7: case 8: case 9: case 10: energieklasse = "C"; break;// C5 - J4 - S5, S6, S7, S8, S9, S10
                            }
                            break;
                        case 6:
                            switch (S)
                            {
                                case 0: case 3: case 4: case 5: case 6: case 7: case 8: case 9: energieklasse = "B"; break;// C6 - J4 - S0, S3, S4, S5, S6, S7, S8, S9
                                case 10: energieklasse = "C"; break;                                                       // C6 - J4 - S10
                            }
                            break;
                    }
                    break;

                case 5:
                    // Every dwelling type and subtype built in J 5 gets "C".
                    energieklasse = "C";
                    break;

                case 6:
                    switch (C)
                    {
                        case 1: energieklasse = "B"; break;
                        case 2: case 3: case 4: case 5: energieklasse = "C"; break;
                        case 6:
                            switch (S)
                            {
                                case 0: case 3: case 4: case 5: case 7: case 8: case 10: energieklasse = "C"; break; // C6 - J6 - S0, S3, S4, S5, S7, S8, S10
                                case 6: case 9: energieklasse = "B"; break;                                         // C6 - J6 - S6, S9
                            }
                            break;
                    }
                    break;

                case 7:
                    switch (C)
                    {
                        case 1: case 2: case 3: case 4: energieklasse = "B"; break;
                        case 5:
                            switch (S)
                            {
                                case 0: case 3: energieklasse = "C"; break;                                         // C5 - J7 - S0, S3
                                case 4: case 5: case 6: case 7: case 8: case 9: case 10: energieklasse = "B"; break;// C5 - J7 - S4, S5, S6, S7, S8, S9, S10
                            }
                            break;
                        case 6:
                            switch (S)
                            {
                                case 3: energieklasse = "B"; break;                                                 // C6 - J7 - S3
                                case 0: case 4: case 5: case 6: case 7: case 8: case 9: case 10: energieklasse = "A"; break;// C6 - J7 - S0, S4, S5, S6, S7, S8, S9, S10
                            }
                            break;
                    }
                    break;

                case 8:
                    switch (C)
                    {
                        case 1: case 2: case 3: energieklasse = "B"; break;
                        case 4: case 6: energieklasse = "A"; break;
                        case 5:
                            switch (S)
                            {
                                case 0: case 3: case 4: case 5: case 7: case 8: case 9: case 10: energieklasse = "B"; break; // C5 - J8 - S0, S3, S4, S5, S7, S8, S9, S10
                                case 6: energieklasse = "A"; break;                                                                         // C5 - J8 - S6
                            }
                            break;
                    }
                    break;

                // J 9 and J 10 always give "A", whatever C and S are.
                case 9: case 10:
                    energieklasse = "A";
                    break;
            }
            #endregion

            return energieklasse;
        }



        //#####################################################################
        /// <summary>
        /// Geef de bouwjaar klasse gegeven het bouwjaar.
        /// </summary>
        public static int BepaalBouwjaarKlasse(int Bouwjaar)
        {
            // The ten classes cover consecutive year ranges with inclusive upper bounds. For
            // example 1974 gives 3, 1975 gives 4, and any year after 2013 gives 10. Any year up to
            // 1945, including zero or negative values, gives 1.
            int J = 0;

            if (Bouwjaar <= 1945)
                J = 1;
            else if (Bouwjaar <= 1964)
                J = 2;
            else if (Bouwjaar <= 1974)
                J = 3;
            else if (Bouwjaar <= 1982)
                J = 4;
            else if (Bouwjaar <= 1987)
                J = 5;
            else if (Bouwjaar <= 1991)
                J = 6;
            else if (Bouwjaar <= 1999)
                J = 7;
            else if (Bouwjaar <= 2005)
                J = 8;
            else if (Bouwjaar <= 2013)
                J = 9;
            else
                J = 10;

            return J;
        }



        //#####################################################################
        /// <summary>
        /// Geef bouwjaarklasse omschrijving.
        /// </summary>
        private string BepaalBouwjaarKlasseTekst(int J)
        {
            // Classes outside 1 to 10 give "onbekend". The texts match the year bounds used in
            // BepaalBouwjaarKlasse.
            string jk = "onbekend";
            switch (J)
            {
                case 1: jk = "t/m 1945"; break;
                case 2: jk = "1946 t/m 1964"; break;
                case 3: jk = "1965 t/m 1974"; break;
                case 4: jk = "1975 t/m 1982"; break;
                case 5: jk = "1983 t/m 1987"; break;
                case 6: jk = "1988 t/m 1991"; break;
                case 7: jk = "1992 t/m 1999"; break;
                case 8: jk = "2000 t/m 2005"; break;
                case 9: jk = "2006 t/m 2013"; break;
                case 10: jk = "2014 t/m heden"; break;
            }
            return jk;
        }





        //#####################################################################
        /// <summary>
        /// Geef de Rc waarde van de vloerisolatie (RcVloer) op basis van de bouwjaarklasse J, en V de status van de grondvloerisolatie
        /// </summary>
        public static double BepaalVloerRc(int J, int V)
        {
            // The default equals the J 1 value for state 1. An unknown V therefore gives 0.15, and
            // so does an unknown J within states 1 and 2.
            double Rc = 0.15;
            // V 1 gives the typical Rc for the build-year class, V 2 a higher post-insulated
            // value, and V 3 a fixed 3.5 whatever J is. For example J 4 gives 0.52 for V 1 and 1.3
            // for V 2.
            switch (V)
            {
                case 1:
                    switch (J)
                    {
                        case 1: Rc = 0.15; break;   // J1 - V1
                        case 2: Rc = 0.33; break;   // J2 - V1
                        case 3: Rc = 0.17; break;   // J3 - V1
                        case 4: Rc = 0.52; break;   // J4 - V1
                        case 5: case 6: Rc = 1.3; break; // J5, J6 - V1
                        case 7: case 8: case 9: Rc = 2.5; break; // J7, J8, J9 - V1
                        case 10: Rc = 3.5; break;   // J10 - V1
                    }
                    break;

                case 2:
                    switch (J)
                    {
                        case 1: Rc = 0.65; break;   // J1 - V2
                        case 2: Rc = 0.83; break;   // J2 - V2
                        case 3: case 4: Rc = 1.3; break; // J3, J4 - V2
                        case 5: case 6: case 7: case 8: case 9: Rc = 2.5; break; // J5, J6, J7, J8, J9 - V2
                        case 10: Rc = 3.5; break;   // J10 - V2
                    }
                    break;

                case 3:
                    Rc = 3.5;
                    break;
            }
            return Rc;
        }



        //#####################################################################
        /// <summary>
        /// Geef de Rc waarde van de dakisolatie (RcDak) op basis van de bouwjaarklasse J, en D de status van de dakisolatie
        /// </summary>
        public static double BepaalDakRc(int J, int D)
        {
            // Same layout as BepaalVloerRc, with 0.22 as the default for unknown codes. For
            // example J 3 gives 0.86 for D 1 and 2.3 for D 2.
            double Rc = 0.22;
            switch (D)
            {
                case 1:
                    switch (J)
                    {
                        case 1: Rc = 0.22; break;   // J1 - D1
                        case 2: Rc = 0.35; break;   // J2 - D1
                        case 3: Rc = 0.86; break;   // J3 - D1
                        case 4: case 5: Rc = 1.3; break; // J4, J5 - D1
                        case 6: Rc = 2.0; break;    // J6 - D1
                        case 7: case 8: case 9: Rc = 2.5; break; // J7, J8, J9 - D1
                        case 10: Rc = 3.5; break;   // J10 - D1
                    }
                    break;

                case 2:
                    switch (J)
                    {
                        case 1: Rc = 0.72; break;   // J1 - D2
                        case 2: Rc = 0.85; break;   // J2 - D2
                        case 3: Rc = 2.3; break;    // J3 - D2
                        case 4: case 5: case 6: case 7: case 8: case 9: Rc = 2.5; break; // J4, J5, J6, J7, J8, J9 - D2
                        case 10: Rc = 3.5; break;   // J10 - D2
                    }
                    break;

                case 3:
                    Rc = 3.5;
                    break;
            }
            return Rc;
        }




        //#####################################################################
        /// <summary>
        /// Geef de Rc waarde van de gevelisolatie (RcGevel) op basis van de bouwjaarklasse J, en G de status van de gevelisolatie
        /// </summary>
        public static double BepaalGevelRc(int J, int G)
        {
            // Same layout as the floor and roof tables, with 0.19 as the default. For example J 6
            // gives 2.0 for G 1 and 2.5 for G 2.
            double Rc = 0.19;
            switch (G)
            {
                case 1:
                    switch (J)
                    {
                        case 1: Rc = 0.19; break;   // J1 - G1
                        case 2: Rc = 0.35; break;   // J2 - G1
                        case 3: Rc = 0.43; break;   // J3 - G1
                        case 4: case 5: Rc = 1.3; break; // J4, J5 - G1
                        case 6: Rc = 2.0; break;    // J6 - G1
                        case 7: case 8: case 9: Rc = 2.5; break; // J7, J8, J9 - G1
                        case 10: Rc = 3.5; break;   // J10 - G1
                    }
                    break;

                case 2:
                    switch (J)
                    {
                        case 1: Rc = 0.69; break;   // J1 - G2
                        case 2: Rc = 0.85; break;   // J2 - G2
                        case 3: Rc = 1.3; break;    // J3 - G2
                        case 4: case 5: Rc = 2.3; break; // J4, J5 - G2
                        case 6: case 7: case 8: case 9: Rc = 2.5; break; // J6, J7, J8, J9 - G2
                        case 10: Rc = 3.5; break;   // J10 - G2
                    }
                    break;

                case 3:
                    Rc = 3.5;
                    break;
            }
            return Rc;
        }



        //#####################################################################
        /// <summary>
        /// Geef de Rc waarde van een paneel in de gevel op basis van de bouwjaarklasse J, en G de status van de gevelisolatie
        /// </summary>
        public static double BepaalPaneelRc(int J, int G)
        {
            // Only J 1 and J 2 have panel-specific values. For J 3 to 10 and for G 3 the wall
            // value from BepaalGevelRc is used. An unknown G gives 0.04.
            double Rc = 0.04;

            switch (G)
            {
                case 1:
                    switch (J)
                    {
                        case 1: Rc = 0.04; break;   // J1 - G1
                        case 2: Rc = 0.23; break;   // J2 - G1
                        case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                            // For example J 4 with G 1 gives 1.3, the wall Rc for that
                            // combination.
                            Rc = BepaalGevelRc(J, G); // J3 - J10 - G1
                            break;
                    }
                    break;

                case 2:
                    switch (J)
                    {
                        case 1: Rc = 0.54; break;   // J1 - G2
                        case 2: Rc = 0.73; break;   // J2 - G2
                        case 3: case 4: case 5: case 6: case 7: case 8: case 9: case 10:
                            Rc = BepaalGevelRc(J, G); // J3 - J10 - G2
                            break;
                    }
                    break;

                case 3:
                    Rc = BepaalGevelRc(J, G); // G3
                    break;
            }

            return Rc;
        }



        //#####################################################################
        /// <summary>
        /// Geef de forfaitaire glas U-waarde op basis van de bouwjaarklasse.
        /// </summary>
        public static double BepaalForfaitairGlasU(int J)
        {
            // The initial value is always overwritten. J up to 7 gives the single-glass U of 5.1,
            // and higher classes give the double-glass U of 2.9.
            double U = 5.1;
            if (J <= 7)
                U = BepaalGlasU(1);
            else
                U = BepaalGlasU(2);
            return U;
        }



        //#####################################################################
        /// <summary>
        /// Geef de forfaitaire U-waarde van een deur.
        /// </summary>
        public static double BepaalForfaitairDeurU(int J)
        {
            // The result is 3.4 for every J. This is the same constant
            // VerwerkAfmetingenEnIsolatiewaardes writes for doors.
            return 3.4;
        }



        //#####################################################################
        /// <summary>
        /// Splits de opgegeven CSJ code.
        /// </summary>
        private static void OntleedCSJ_code(string CSJ_code, out int C, out int S, out int J, out int RL, out int RS, out int G,
            out int D, out int V, out int H, out int T, out int L, out int Z, out double P)
        {
            // Everything is zeroed first, so a segment missing from the code leaves its value at 0
            // instead of an earlier value.
            C = 0; S = 0; J = 0; RL = 0; RS = 0; G = 0; D = 0; V = 0; H = 0; T = 0; L = 0; Z = 0; P = 0.0;
            string[] delen = CSJ_code.Split('_');
            foreach (string deel in delen)
            {
                // The first letter chooses the field. Unknown letters are skipped, and repeated
                // letters overwrite, so the last occurrence wins.
                char rubriek = deel.ToUpper()[0];
                switch (rubriek)
                {
                    case 'C': C = Convert.ToInt32(deel.Remove(0, 1)); break;
                    case 'S': S = Convert.ToInt32(deel.Remove(0, 1)); break;
                    case 'J': J = Convert.ToInt32(deel.Remove(0, 1)); break;
                    // R is the only two-letter prefix. The second letter must be L or S, otherwise
                    // the segment is ignored. A bare "R" segment makes the second-character index
                    // throw.
                    case 'R':
                        if (deel.ToUpper()[1]=='L')
                            RL = Convert.ToInt32(deel.Remove(0, 2));
                        else if (deel.ToUpper()[1]=='S')
                            RS = Convert.ToInt32(deel.Remove(0, 2));
                        break;
                    case 'G': G = Convert.ToInt32(deel.Remove(0, 1)); break;
                    case 'D': D = Convert.ToInt32(deel.Remove(0, 1)); break;
                    case 'V': V = Convert.ToInt32(deel.Remove(0, 1)); break;
                    case 'H': H = Convert.ToInt32(deel.Remove(0, 1)); break;
                    case 'T': T = Convert.ToInt32(deel.Remove(0, 1)); break;
                    case 'L': L = Convert.ToInt32(deel.Remove(0, 1)); break;
                    case 'Z': Z = Convert.ToInt32(deel.Remove(0, 1)); break;
                    // P is the only decimal segment. It is parsed with the invariant culture to
                    // match the format used when building the code.
                    case 'P': P = Convert.ToDouble(deel.Remove(0, 1), CultureInfo.InvariantCulture); break;
                }
            }
        }



        //#####################################################################
        /// <summary>
        /// Voeg de systeem WUID's toe aan het gebouwmodel
        /// </summary>
        private bool VerwerkInstallaties(DhGebouwModel.DhGebouwModel GebouwModel, Guid GebouwId, string ModellenPad, int H, int T, int L, int Z, double P)
        {
            bool result = false;
            string wuidH = string.Empty;
            string wuidT = string.Empty;
            string wuidL = string.Empty;
            string wuidZ = string.Empty;
            string wuidP = string.Empty;

            // Heating and tapwater files are only chosen when both codes are in range. An H
            // without a valid T, or the reverse, adds neither.
            if (H >= 1 && H <= 7 && T >= 1 && T <= 8)
            {
                // A geyser (T 6) or an electric boiler (T 8) is a separate device with its own
                // file. For example H 2 with T 8 loads "H2.binwuid" and "T8.binwuid". Any other T
                // is combined with the heating, so H 2 with T 2 loads one file, "H2T2.binwuid".
                if (T == 6 || T == 8)
                {
                    wuidH = string.Format("H{0}.binwuid", H);
                    wuidT = string.Format("T{0}.binwuid", T);
                }
                else
                {
                    wuidH = string.Format("H{0}T{1}.binwuid", H, T);
                }
            }
            if (L >= 1 && L <= 5)
            {
                wuidL = string.Format("L{0}.binwuid", L);
            }
            // Only Z equal to exactly 1 loads the solar water heater. Any positive P loads a
            // single PV system whose panels are sized further on.
            if (Z == 1)
            {
                wuidZ = "Z1.binwuid";
            }
            if (P > 0.0)
            {
                wuidP = "P1.binwuid";
            }

            DhInstantie systeemH = null;
            DhInstantie systeemT = null;
            DhInstantie systeemL = null;
            DhInstantie systeemZ = null;
            DhInstantie systeemP = null;

            if (!string.IsNullOrWhiteSpace(wuidH))
            {
                // GeefInstallatieSysteem can return null, for example when reading the file
                // throws. Every later use therefore checks for null and for an empty ObjectId.
                systeemH = GeefInstallatieSysteem(GebouwModel, ModellenPad, wuidH);
            }
            if (!string.IsNullOrWhiteSpace(wuidT))
            {
                systeemT = GeefInstallatieSysteem(GebouwModel, ModellenPad, wuidT);
            }
            if (!string.IsNullOrWhiteSpace(wuidL))
            {
                systeemL = GeefInstallatieSysteem(GebouwModel, ModellenPad, wuidL);
            }
            if (!string.IsNullOrWhiteSpace(wuidZ))
            {
                systeemZ = GeefInstallatieSysteem(GebouwModel, ModellenPad, wuidZ);
            }
            if (!string.IsNullOrWhiteSpace(wuidP))
            {
                systeemP = GeefInstallatieSysteem(GebouwModel, ModellenPad, wuidP);
            }

            // koppel het systeem aan de installatieruimte
            foreach (Guid zoneId in GebouwModelDataExtractor.GeefGebouwKlimatiseringszones(GebouwModel, GebouwId))
            {
                foreach (Guid ruimteId in GebouwModel.GeefRuimtegroepRuimtes(zoneId))
                {
                    if (GebouwModelDataExtractor.IsInstallatieRuimte(GebouwModel, ruimteId))
                    {
                        foreach (Guid constructieId in GebouwModel.GeefRuimteConstructies(ruimteId))
                        {
                            if (GebouwModelDataExtractor.IsInstallatieConstructie(GebouwModel, constructieId))
                            {
                                if (systeemH != null && systeemH.ObjectId != Guid.Empty)
                                {
                                    GebouwModel.KoppelBouwdeel(systeemH.ObjectId, constructieId);
                                    // The solar water heater is attached as a part of the heating
                                    // system under the "zonne-energiesysteem" relation. Without a
                                    // loaded heating system it stays unattached.
                                    if (systeemZ != null && systeemZ.ObjectId != Guid.Empty)
                                    {
                                        GebouwModel.KoppelOnderdeel(systeemZ.ObjectId, cRelZonneEnergieSysteem, systeemH.ObjectId);
                                    }
                                }
                                if (systeemT != null && systeemT.ObjectId != Guid.Empty)
                                {
                                    GebouwModel.KoppelBouwdeel(systeemT.ObjectId, constructieId);
                                }
                                if (systeemL != null && systeemL.ObjectId != Guid.Empty)
                                {
                                    GebouwModel.KoppelBouwdeel(systeemL.ObjectId, constructieId);
                                }
                                if (systeemP != null && systeemP.ObjectId != Guid.Empty)
                                {
                                    GebouwModel.KoppelBouwdeel(systeemP.ObjectId, constructieId);
                                    foreach (Guid panelenId in GebouwModel.GeefBouwdeelOnderdelen(systeemP.ObjectId, cRelPanelen))
                                    {
                                        // Each panel is set to 1000 wide and P·1000 long, so width
                                        // times length in millimetres is P square metres. For
                                        // example P 12.5 gives a length of 12500. With several
                                        // panel parts, each one gets the full area.
                                        GebouwModel.WijzigInstantieEigenschapWaarde(panelenId, "breedte", 1000.0);
                                        GebouwModel.WijzigInstantieEigenschapWaarde(panelenId, "lengte", P*1000.0);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }



        //#####################################################################
        /// <summary>
        /// Verwerk de constructie afmetingen en weerstanden na opbouw van het model.
        /// </summary>
        private bool VerwerkAfmetingenEnIsolatiewaardes(DhGebouwModel.DhGebouwModel GebouwModel, Guid GebouwId, string ModellenPad,
            int C, int S, int J, int RL, int RS, int G, int D, int V)
        {
            bool result = true;
            // The CSV with the standard dimensions is expected in the same folder as the template
            // models.
            string fileString = Path.Combine(ModellenPad, "woninggegevens.csv");

            // lees de kenmerken uit het csv-bestand
            Dictionary<string, double> afmetingen_kenmerken = LeesAfmetingen(fileString, C, S, J);
            // At least 10 parsed properties are needed. Otherwise nothing in the template is
            // changed and false is returned.
            if (afmetingen_kenmerken.Count < 10)
                return false;

            // The building gets a representative year for its class, such as 1979 for J 4, so the
            // template falls back into the same class when it is read again.
            int bouwjaar = BepaalBouwjaar(J);
            string woningType = BepaalWoningType(C);
            string woningSubType = BepaalWoningSubType(S);
            double glasU_deur = 3.4; // forfaitaire U-waarde deur
            double glasU_ruimteType1 = BepaalGlasU(RL);
            double glasU_ruimteType2 = BepaalGlasU(RS);
            double rc_gevel = BepaalGevelRc(J, G);
            double rc_dak = BepaalDakRc(J, D);
            double rc_vloer = BepaalVloerRc(J, V);

            // Each property write returns a bool that is combined into result, so a single failed
            // write makes the whole method return false while the other writes still go ahead.
            result &= GebouwModel.WijzigInstantieEigenschapWaarde(GebouwId, "bouwjaar", bouwjaar);

            // 1-onder 1-kap woningen en rijwoningen, uitvoering is hoekligging, tussenligging of vrijstaand
            if (C >= 1 && C <= 4) 
            {
                result &= GebouwModel.WijzigInstantieEigenschapWaarde(GebouwId, "uitvoering", woningType);
            }

            foreach (Guid zoneId in GebouwModelDataExtractor.GeefGebouwRekenzones(GebouwModel, GebouwId))
            {
                // Both the zone and its residential functions get the floor area "Ag" from the
                // CSV. The dictionary indexer throws a KeyNotFoundException when the file has no
                // such column.
                result &= GebouwModel.WijzigInstantieEigenschapWaarde(zoneId, "gebruiksoppervlakte", afmetingen_kenmerken["Ag"]);

                foreach (Guid ruimteGroepId in GebouwModel.GeefRuimtegroepSubRuimtegroepen(zoneId))
                {
                    if (GebouwModelDataExtractor.IsWoonfunctie(GebouwModel, ruimteGroepId))
                    {
                        // voor appartementen en maisonettes
                        if (C >= 5 && C <= 6)
                        {
                            result &= GebouwModel.WijzigInstantieEigenschapWaarde(ruimteGroepId, "type", woningType);
                            result &= GebouwModel.WijzigInstantieEigenschapWaarde(ruimteGroepId, "subtype", woningSubType);
                        }
                        result &= GebouwModel.WijzigInstantieEigenschapWaarde(ruimteGroepId, "gebruiksoppervlakte", afmetingen_kenmerken["Ag"]);
                    }
                }

                foreach (Guid ruimteId in GebouwModelDataExtractor.GeefRekenzoneRuimtes(GebouwModel, zoneId, true, true))
                {
                    string ruimteNaam = GebouwModelDataExtractor.GeefInstantieNaam(GebouwModel, ruimteId);
                    foreach (Guid constructieId in GebouwModel.GeefRuimteConstructies(ruimteId))
                    {
                        string constructieNaam = GebouwModelDataExtractor.GeefInstantieNaam(GebouwModel, constructieId);

                        // The CSV column for a construction is the part of its name before the
                        // first '-', trimmed. For example "X - glas" looks up "X". Constructions
                        // whose key is not in the CSV are left untouched.
                        string item = constructieNaam.Split('-')[0].Trim();
                        if (afmetingen_kenmerken.ContainsKey(item))
                        {
                            double a = afmetingen_kenmerken[item];
                            // The tabulated area goes onto the construction. Each of its parts
                            // then gets the Rc or U value that matches its kind.
                            result &= GebouwModel.WijzigInstantieEigenschapWaarde(constructieId, "bouwbesluit oppervlakte", a);

                            foreach (Guid bouwdeelId in GebouwModel.GeefRuimteConstructieGatKnooplijnBouwdelen(constructieId))
                            {
                                if (GebouwModelDataExtractor.IsBuitenwand(GebouwModel, bouwdeelId))
                                {
                                    result &= GebouwModel.WijzigInstantieEigenschapWaarde(bouwdeelId, "Rc-waarde", rc_gevel);
                                }
                                else if (GebouwModelDataExtractor.IsDak(GebouwModel, bouwdeelId))
                                {
                                    result &= GebouwModel.WijzigInstantieEigenschapWaarde(bouwdeelId, "Rc-waarde", rc_dak);
                                }
                                else if (GebouwModelDataExtractor.IsBeganeGrondvloer(GebouwModel, bouwdeelId))
                                {
                                    result &= GebouwModel.WijzigInstantieEigenschapWaarde(bouwdeelId, "Rc-waarde", rc_vloer);
                                    foreach (Guid onderdeelId in GebouwModel.GeefBouwdeelOnderdelen(bouwdeelId))
                                    {
                                        if (GebouwModelDataExtractor.IsPerimeterVloer(GebouwModel, onderdeelId))
                                        {
                                            // The perimeter length comes from the "perimeter 1"
                                            // column, and the indexer throws if that column is
                                            // missing. Unlike the other writes, this one is not
                                            // combined into result.
                                            GebouwModel.WijzigInstantieEigenschapWaarde(onderdeelId, "lengte", afmetingen_kenmerken["perimeter 1"]);
                                        }
                                    }
                                    continue;
                                }
                                else if (GebouwModelDataExtractor.IsKozijn(GebouwModel, bouwdeelId))
                                {
                                    // Window frames are split by the construction name. Names
                                    // containing "glas" are glazing and names containing "deur"
                                    // are doors. Frames matching neither keep their template
                                    // values.
                                    if (constructieNaam.ToLower().Contains("glas"))
                                    {
                                        DhBasisGuidLijst lijst = GebouwModel.GeefBouwdeelOnderdelen(bouwdeelId, "raam");
                                        if (lijst.Count > 0)
                                        {
                                            // The daylight area is set on the first window part
                                            // only and is not combined into result.
                                            GebouwModel.WijzigInstantieEigenschapWaarde((Guid)lijst[0], "daglichtoppervlakte", a);
                                        }

                                        // Glazing in rooms that are neither living nor sleeping
                                        // rooms by name keeps its template U value. A name that
                                        // matches both counts as a living room, because that check
                                        // comes first.
                                        if (IsLeefruimte(ruimteNaam))
                                        {
                                            result &= GebouwModel.WijzigInstantieEigenschapWaarde(bouwdeelId, "U-waarde", glasU_ruimteType1);
                                        }
                                        else if (IsSlaapruimte(ruimteNaam))
                                        {
                                            result &= GebouwModel.WijzigInstantieEigenschapWaarde(bouwdeelId, "U-waarde", glasU_ruimteType2);
                                        }
                                    }
                                    else if (constructieNaam.ToLower().Contains("deur"))
                                    {
                                        DhBasisGuidLijst lijst = GebouwModel.GeefBouwdeelOnderdelen(bouwdeelId, "deur");
                                        if (lijst.Count > 0)
                                        {
                                            // The door gets the construction's tabulated area and
                                            // the fixed door U of 3.4, matching
                                            // BepaalForfaitairDeurU.
                                            result &= GebouwModel.WijzigInstantieEigenschapWaarde((Guid)lijst[0], "oppervlakte", a);
                                            result &= GebouwModel.WijzigInstantieEigenschapWaarde((Guid)lijst[0], "U-waarde", glasU_deur);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }



        //#####################################################################
        /// <summary>
        /// Bepaal de coderingsonderdelen van de installaties als rubriek H, T, L, Z en P
        /// </summary>
        private bool BepaalCoderingInstallaties(DhGebouwModel.DhGebouwModel GebouwModel, Guid GebouwId, int C, int RL, int RS, int G, int D, int V, int J,
            out int H, out int T, out int L, out int Z, out double P)
        {
            // All codes start at 0, so a zone without a matching system leaves that code at 0.
            // That makes the return value false for H, T or L.
            H = 0; T = 0; L = 0; Z = 0; P = 0.0;
            foreach (Guid zoneId in GebouwModelDataExtractor.GeefGebouwKlimatiseringszones(GebouwModel, GebouwId))
            {
                foreach (Guid systeemId in GebouwModelDataExtractor.GeefSystemen(GebouwModel, zoneId))
                {
                    // When several systems of one kind exist, the last one visited decides the
                    // code.
                    if (GebouwModelDataExtractor.IsVerwarmingssysteem(GebouwModel, systeemId))
                    {
                        H = BepaalToestelVerwarming(GebouwModel, systeemId, C);
                    }
                    if (GebouwModelDataExtractor.IsTapwatersysteem(GebouwModel, systeemId))
                    {
                        // T starts from the H found so far. A tapwater system visited before the
                        // heating system therefore falls back to 0 unless its device is recognised
                        // as an electric boiler or a gas geyser.
                        T = BepaalToestelTapwater(GebouwModel, systeemId, H);
                        if (GebouwModelDataExtractor.HeeftZonneEnergieSysteemVoorTapwater(GebouwModel, systeemId))
                        {
                            Z = 1;
                        }
                    }
                    if (GebouwModelDataExtractor.IsVentilatiesysteem(GebouwModel, systeemId))
                    {
                        L = BepaalSysteemVentilatie(GebouwModel, systeemId, J, RL, RS, G, D, V);
                    }
                    if (GebouwModelDataExtractor.IsPVsysteem(GebouwModel, systeemId))
                    {
                        // PV areas of all PV systems in all climate zones are added together.
                        P = P + BepaalOppervlaktePV(GebouwModel, systeemId);
                    }
                }
            }

            // Z and P are optional and do not affect the result. L only fails when no ventilation
            // system was found, because BepaalSysteemVentilatie always returns 1 to 5.
            return H >= 1 && H <= 7 && T >= 1 && T <= 8 && L >= 1 && L <= 5;
        }



        //#####################################################################
        /// <summary>
        /// Bepaal het oppervlakte van PV panelen / PVT panelen
        /// </summary>
        private double BepaalOppervlaktePV(DhGebouwModel.DhGebouwModel GebouwModel, Guid SysteemId)
        {
            DhBasisGuidLijst panelenId = new DhBasisGuidLijst();

            // opwekker PV gaat direct met paneel(en)
            if (GebouwModelDataExtractor.IsPVsysteem(GebouwModel, SysteemId))
            {
                // A PV system carries its panels directly under the plural panel relation.
                panelenId.AddRange(GebouwModel.GeefBouwdeelOnderdelen(SysteemId, cRelPanelen));
            }

            // opwekker voor tapwater betreft PVT en gaat met ZEsysteem(tapwater)
            if (GebouwModelDataExtractor.IsTapwatersysteem(GebouwModel, SysteemId) && GebouwModelDataExtractor.HeeftRelatie(GebouwModel, SysteemId, cRelZonneEnergieSysteem))
            {
                // A tapwater system can carry a solar energy system. When that system is PVT with
                // a panel relation, its panels also count towards the PV area.
                foreach (Guid zeId in GebouwModel.GeefBouwdeelOnderdelen(SysteemId, cRelZonneEnergieSysteem))
                {
                    if (GebouwModelDataExtractor.IsPVTsysteem(GebouwModel, zeId) && GebouwModelDataExtractor.HeeftRelatie(GebouwModel, zeId, cRelPaneel))
                    {
                        panelenId.AddRange(GebouwModel.GeefOnderdeelSubOnderdelen(zeId, cRelPaneel));
                    }
                }
            }

            double oppervlaktePV = 0.0;
            foreach (Guid panId in panelenId)
            {
                // Panels without an aperture area add 0.
                oppervlaktePV += GebouwModel.GeefInstantieEigenschapWaarde<double>(panId, "apertuuroppervlakte", 0.0, false, false);
            }

            return oppervlaktePV;
        }



        //#####################################################################
        /// <summary>
        /// Bepaal het catalogusitem van het ventilatiesysteem
        /// </summary>
        private int BepaalSysteemVentilatie(DhGebouwModel.DhGebouwModel GebouwModel, Guid SysteemId, int J, int RL, int RS, int G, int D, int V)
        {
            int L = 0;
            // Heat recovery is assumed when any glazing is triple (code 4), any isolation code is
            // 3, or the dwelling is from the newest class.
            bool heeftWtW = (RL == 4 || RS == 4 || G == 3 || D == 3 || V == 3 || J == 10);

            bool heeftToevoer = false;
            bool heeftCentral = false;
            bool heeftDecentral = false;
            bool heeftAfvoer = false;
            string optieType;
            string productType;
            string aantalBouwdelenType;
            string uitvoering;
            string fabrikant;
            GebouwModel.GeefBouwdeelDeelObjecten(SysteemId, out optieType, out productType, out aantalBouwdelenType, out uitvoering, out fabrikant);
            // The type text is compared in lower case. Each known combination sets one supply flag
            // and one exhaust flag. Natural supply sets heeftToevoer and mechanical supply sets
            // heeftCentral. Natural exhaust sets heeftAfvoer and mechanical exhaust sets
            // heeftDecentral.
            if (aantalBouwdelenType.ToLower() == "nat. toevoer, nat. afvoer")
            {
                heeftToevoer = true;
                heeftAfvoer = true;
            }
            else if (aantalBouwdelenType.ToLower() == "nat. toevoer, mech. afvoer")
            {
                heeftToevoer = true;
                heeftDecentral = true;
            }
            else if (aantalBouwdelenType.ToLower() == "mech. toevoer, nat. afvoer")
            {
                heeftCentral = true;
                heeftAfvoer = true;
            }
            else if (aantalBouwdelenType.ToLower() == "mech. toevoer, mech. afvoer")
            {
                heeftCentral = true;
                heeftDecentral = true;
            }
            else
            {
                // For an unrecognised type text the flags come from the parts present on the
                // system. Either a central or a decentral mechanical supply counts as mechanical
                // supply, and likewise for exhaust.
                heeftToevoer = GebouwModelDataExtractor.HeeftOnderdeel(GebouwModel, SysteemId, cRelVentNatToe);
                heeftCentral = GebouwModelDataExtractor.HeeftOnderdeel(GebouwModel, SysteemId, cRelVentMechToeDec) || GebouwModelDataExtractor.HeeftOnderdeel(GebouwModel, SysteemId, cRelVentMechToeCent);
                heeftAfvoer = GebouwModelDataExtractor.HeeftOnderdeel(GebouwModel, SysteemId, cRelVentNatAf);
                heeftDecentral = GebouwModelDataExtractor.HeeftOnderdeel(GebouwModel, SysteemId, cRelVentMechAfDec) || GebouwModelDataExtractor.HeeftOnderdeel(GebouwModel, SysteemId, cRelVentMechAfCent);
            }
            

            // Every branch assigns a value from 1 to 5, so the result is never 0. For J 9 and J 10
            // the outcome is the same with or without heat recovery: balanced ventilation gives 5
            // and anything else gives 4.
            if (heeftWtW)
            {
                // For J up to 7 with heat recovery, natural supply and exhaust give 1, fully
                // mechanical gives 5, and any mixed system gives 2.
                if (J <= 7)
                {
                    if (heeftToevoer && heeftAfvoer)
                    {
                        L = 1; // natuurlijke ventilatie
                    }
                    else if (heeftCentral && heeftDecentral)
                    {
                        L = 5; // gebalanceerde ventilatie met gelijkstroom ventilator
                    }
                    else
                    {
                        L = 2; // mechanische afzuiging met wisselstroom ventilator
                    }
                }
                else if (J == 8)
                {
                    // For J 8 with heat recovery, fully mechanical gives 5 and everything else
                    // gives 2, natural ventilation included.
                    if (heeftCentral && heeftDecentral)
                    {
                        L = 5; // gebalanceerde ventilatie met gelijkstroom ventilator
                    }
                    else
                    {
                        L = 2; // mechanische afzuiging met wisselstroom ventilator
                    }
                }
                else if (heeftCentral && heeftDecentral)
                {
                    L = 5; // gebalanceerde ventilatie met gelijkstroom ventilator
                }
                else
                {
                    L = 4; // mechanische afzuiging met gelijkstroom ventilator
                }
            }
            else // geen WtW
            {
                // For J up to 7 without heat recovery, a balanced mechanical system is also coded
                // 2, because only natural ventilation is set apart.
                if (J <= 7)
                {
                    if (heeftToevoer && heeftAfvoer)
                    {
                        L = 1; // natuurlijke ventilatie
                    }
                    else
                    {
                        L = 2; // mechanische afzuiging met wisselstroom ventilator
                    }
                }
                else if (J == 8)
                {
                    // J 8 is the only class where balanced ventilation without heat recovery is
                    // coded 3.
                    if (heeftCentral && heeftDecentral)
                    {
                        L = 3; // gebalanceerde ventilatie met wisselstroom ventilator
                    }
                    else
                    {
                        L = 2; // mechanische afzuiging met wisselstroom ventilator
                    }
                }
                else if (heeftCentral && heeftDecentral)
                {
                    L = 5; // gebalanceerde ventilatie met gelijkstroom ventilator
                }
                else
                {
                    L = 4; // mechanische afzuiging met gelijkstroom ventilator
                }
            }

            return L;
        }



        //#####################################################################
        /// <summary>
        /// Geef systeemtype omschrijving
        /// </summary>
        private string BepaalSysteemVentilatieTekst(int L)
        {
            // Codes outside 1 to 5 give "onbekend".
            string l = "onbekend";
            switch (L)
            {
                case 1: l = "natuurlijke ventilatie"; break;
                case 2: l = "mechanische afzuiging met wisselstroomventilator"; break;
                case 3: l = "gebalanceerde ventilatie met wisselstroomventilator"; break;
                case 4: l = "mechanische afzuiging met gelijkstroomventilator"; break;
                case 5: l = "gebalanceerde ventilatie met gelijkstroomventilator"; break;
            }
            return l;
        }



        //#####################################################################
        /// <summary>
        /// Bepaal het catalogusitem van het Tapwater combi of opslagsysteem
        /// </summary>
        private int BepaalToestelTapwater(DhGebouwModel.DhGebouwModel GebouwModel, Guid SysteemId, int H)
        {
            // T defaults to the heating code, which means tapwater comes from the same device.
            // Only a separate hot-water device overrides this with 8 for an electric boiler or 6
            // for a gas geyser.
            int T = H;

            Guid toestelId = GebouwModelDataExtractor.BepaalOpwekkerTapwater(GebouwModel, SysteemId);
            if (toestelId != Guid.Empty)
            {
                string optieType;
                string productType;
                string aantalBouwdelenType;
                string uitvoering;
                string fabrikant;
                GebouwModel.GeefOnderdeelDeelObjecten(toestelId, out optieType, out productType, out aantalBouwdelenType, out uitvoering, out fabrikant);

                // Both texts are compared in lower case. A hot-water device whose type text
                // mentions neither keeps the heating code.
                if (optieType.ToLower() == "warmwater toestel")
                {
                    if (aantalBouwdelenType.ToLower().Contains("elektroboiler"))
                    {
                        T = 8; // elektrische boiler
                    }
                    else if (aantalBouwdelenType.ToLower().Contains("gasgeiser"))
                    {
                        T = 6; // geiser
                    }
                }
            }

            return T;
        }



        //#####################################################################
        /// <summary>
        /// Geef tapwater systeemtype omschrijving
        /// </summary>
        private string BepaalToestelTapwaterTekst(int T)
        {
            // Codes 1 to 5 and 7 share their meaning with the heating codes, because combined
            // devices take T from H.
            string t = "onbekend";
            switch (T)
            {
                case 1: t = "individuele CV-ketel, installatiejaar voor 1998"; break;
                case 2: t = "individuele CV-ketel, installatiejaar in of na 1998"; break;
                case 3: t = "gemeenschappelijke CV-ketel, installatiejaar voor 1998"; break;
                case 4: t = "gemeenschappelijke CV-ketel, installatiejaar in of na 1998"; break;
                case 5: t = "stadsverwarming"; break;
                case 6: t = "geiser"; break;
                case 7: t = "warmtepomp bron geen ventilatieretourlucht"; break;
                case 8: t = "elektrische boiler"; break;
            }
            return t;
        }



        //#####################################################################
        /// <summary>
        /// Bepaal het catalogusitem van het verwarmingstoestel
        /// </summary>
        private int BepaalToestelVerwarming(DhGebouwModel.DhGebouwModel GebouwModel, Guid SysteemId, int C)
        {
            int toestelType = 0;

            // District heating gives 5 without looking at the generator.
            if (GebouwModelDataExtractor.IsStadsVerwarming(GebouwModel, SysteemId))
            {
                toestelType = 5;
            }
            else
            {
                Guid id = GebouwModelDataExtractor.BepaalOpwekkerVerwarming(GebouwModel, SysteemId);
                bool collectief = GebouwModelDataExtractor.IsSysteemCollectief(GebouwModel, SysteemId);
                bool appartementWoning = (C == 5 || C == 6);

                string optieType;
                string productType;
                string aantalBouwdelenType;
                string uitvoering;
                string fabrikant;
                GebouwModel.GeefOnderdeelDeelObjecten(id, out optieType, out productType, out aantalBouwdelenType, out uitvoering, out fabrikant);

                // Boilers and air heaters are graded by their type text. A text containing "hr" is
                // checked first and gives 2, or 4 when collective in an apartment or maisonette.
                // "vr", "cr" or "conventionele" give 1, or 3 in the same case. A boiler with none
                // of these stays 0.
                if (optieType.ToLower() == "cv combiketel" || optieType.ToLower() == "cv ketel" || optieType.ToLower() == "luchtverwarmingsunit")
                {
                    if (aantalBouwdelenType.ToLower().Contains("hr"))
                    {
                        if (collectief && appartementWoning)
                        {
                            toestelType = 4;
                        }
                        else
                        {
                            toestelType = 2;
                        }
                    }
                    else if (aantalBouwdelenType.ToLower().Contains("vr") || aantalBouwdelenType.ToLower().Contains("cr") || aantalBouwdelenType.ToLower().Contains("conventionele"))
                    {
                        if (collectief && appartementWoning)
                        {
                            toestelType = 3;
                        }
                        else
                        {
                            toestelType = 1;
                        }
                    }
                }
                else if (optieType.ToLower().Contains("warmtepomp"))
                {
                    toestelType = 7;
                }
                else if (optieType.ToLower() == "lokale verwarmer")
                {
                    toestelType = 6;
                }
            }
            return toestelType;
        }



        //#####################################################################
        /// <summary>
        /// Geef verwarmingssysteemtype omschrijving
        /// </summary>
        private string BepaalToestelVerwarmingTekst(int H)
        {
            // Codes outside 1 to 7 give "onbekend".
            string h = "onbekend";
            switch (H)
            {
                case 1: h = "individuele CV-ketel, installatiejaar voor 1998"; break;
                case 2: h = "individuele CV-ketel, installatiejaar in of na 1998"; break;
                case 3: h = "gemeenschappelijke CV-ketel, installatiejaar voor 1998"; break;
                case 4: h = "gemeenschappelijke CV-ketel, installatiejaar in of na 1998"; break;
                case 5: h = "stadsverwarming"; break;
                case 6: h = "gaskachels"; break;
                case 7: h = "warmtepomp"; break;
            }
            return h;
        }



        //#####################################################################
        /// <summary>
        /// Bepaal de coderingsonderdelen voor Glasoppervlakten, de Bouwbesluit en Rc-waarden van de constructies
        /// </summary>
        private bool BepaalCoderingIsolatie(DhGebouwModel.DhGebouwModel GebouwModel, Guid GebouwId, int J,
            out int RL, out int RS, out int G, out int D, out int V)
        {
            RL = 0;
            RS = 0;
            G = 0;
            D = 0;
            V = 0;

            // Areas and values are kept in pairs of parallel lists, one pair per category. Glazing
            // is split into living and sleeping rooms. Floors use glasArray3 with vloerArray,
            // roofs dakArray with dakUWaarde, and walls gevelArray with gevelUWaarde. The roof and
            // wall "UWaarde" lists actually hold Rc values.
            List<double> glasArray1 = new List<double>();
            List<double> glasArray2 = new List<double>();
            List<double> glasArray3 = new List<double>();
            List<double> glasUWaarde1 = new List<double>();
            List<double> glasUWaarde2 = new List<double>();
            List<double> dakArray = new List<double>();
            List<double> gevelArray = new List<double>();
            List<double> vloerArray = new List<double>();
            List<double> dakUWaarde = new List<double>();
            List<double> gevelUWaarde = new List<double>();

            foreach (Guid zoneId in GebouwModelDataExtractor.GeefGebouwRekenzones(GebouwModel, GebouwId))
            {
                foreach (Guid ruimteId in GebouwModelDataExtractor.GeefRekenzoneRuimtes(GebouwModel, zoneId, true, true))
                {
                    foreach (Guid constructieId in GebouwModel.GeefRuimteConstructies(ruimteId))
                    {
                        // Only outer calculation constructions with a positive building-code area
                        // take part. Every part of a construction is weighted with that
                        // construction's full area.
                        if (!GebouwModelDataExtractor.IsRekenconstructie(GebouwModel, constructieId))
                            continue;
                        if (GebouwModelDataExtractor.IsBinnenConstructie(GebouwModel, constructieId))
                            continue;

                        double bouwbesluit; // m²
                        GebouwModelDataExtractor.GeefBouwbesluitOppervlakte(GebouwModel, constructieId, out bouwbesluit);
                        if (bouwbesluit <= 0.0)
                            continue;

                        foreach (Guid bouwdeelId in GebouwModel.GeefRuimteConstructieGatKnooplijnBouwdelen(constructieId))
                        {
                            if (GebouwModelDataExtractor.IsKozijn(GebouwModel, bouwdeelId))
                            {
                                // A window frame without a U value is skipped, and so is one in a
                                // room that is neither a living nor a sleeping room by name.
                                double? uWaarde = GebouwModel.GeefInstantieEigenschapWaarde<double?>(bouwdeelId, "U-waarde", null);
                                if (!uWaarde.HasValue)
                                   continue; 

                                string ruimteNaam = GebouwModelDataExtractor.GeefInstantieNaam(GebouwModel, ruimteId);
                                if (IsLeefruimte(ruimteNaam))
                                {
                                    glasArray1.Add(bouwbesluit);
                                    glasUWaarde1.Add(uWaarde.Value);
                                }
                                else if (IsSlaapruimte(ruimteNaam))
                                {
                                    glasArray2.Add(bouwbesluit);
                                    glasUWaarde2.Add(uWaarde.Value);
                                }
                            }
                            else
                            {
                                double? rc = GebouwModel.GeefInstantieEigenschapWaarde<double?>(bouwdeelId, "Rc-waarde", null);
                                if (!rc.HasValue)
                                    continue;

                                // Ground, generic and storey floors are all treated as floor. A
                                // part matching no category is ignored.
                                if (GebouwModelDataExtractor.IsBeganeGrondvloer(GebouwModel, bouwdeelId) || GebouwModelDataExtractor.IsVloer(GebouwModel,bouwdeelId) || GebouwModelDataExtractor.IsVerdiepingsvloer(GebouwModel,bouwdeelId))
                                {
                                    glasArray3.Add(bouwbesluit);
                                    vloerArray.Add(rc.Value);
                                }
                                else if (GebouwModelDataExtractor.IsDak(GebouwModel, bouwdeelId))
                                {
                                    dakArray.Add(bouwbesluit);
                                    dakUWaarde.Add(rc.Value);
                                }
                                else if (GebouwModelDataExtractor.IsBuitenwand(GebouwModel, bouwdeelId) || GebouwModelDataExtractor.IsWand(GebouwModel, bouwdeelId))
                                {
                                    gevelArray.Add(bouwbesluit);
                                    gevelUWaarde.Add(rc.Value);
                                }
                            }
                        }                        
                    }
                }
            }

            // BepaalGlasType never returns 0. With no glazing it falls back to the forfaitary type
            // for J, so RL and RS are always within 1 to 4.
            RL = BepaalGlasType(J, glasArray1, glasUWaarde1);
            RS = BepaalGlasType(J, glasArray2, glasUWaarde2);
            G = BepaalGevelIsolatie(J, gevelArray, gevelUWaarde);
            D = BepaalDakIsolatie(J, dakArray, dakUWaarde);
            V = BepaalVloerIsolatie(J, glasArray3, vloerArray);

            // de kenmerkcodes mogen niet 0 zijn
            if (RL >= 1 && RL <= 4 && RS >= 1 && RS <= 4 && G >= 1 && G <= 3)
            {
                // A wall code is required. Roof and floor codes may be 0 only when the model has
                // no roof or floor area at all, for example an apartment between other floors.
                if ((dakArray.Sum() <= 0.0 || (D >= 1 && D <= 3)) && (glasArray3.Sum() <= 0.0 || (V >= 1 && V <= 3)))
                    return true;
            }

            return false;
        }



        //#####################################################################
        /// <summary>
        /// Bepaal de codering van de gebouwcodes C, S, J (zie ENERGIELABEL PROTOCOL 7120_v2022(2500).xlsx)
        /// </summary>
        private bool BepaalCoderingGebouw(DhGebouwModel.DhGebouwModel GebouwModel, Guid GebouwId, 
            out int C, out int S, out int J)
        {
            C = 0;
            S = 0;
            J = 0;

            // bouwjaarklasse
            int? bouwjaar = GebouwModel.GeefInstantieEigenschapWaarde<int?>(GebouwId, "bouwjaar", null);
            if (bouwjaar.HasValue)
            {
                J = BepaalBouwjaarKlasse(bouwjaar.Value);
            }

            string uitvoering = GebouwModel.GeefInstantieEigenschapWaarde<string>(GebouwId, "uitvoering", "");

            // "meerlaags" is matched exactly as written, while the other uitvoering texts are
            // matched in lower case.
            if (uitvoering.Contains("meerlaags"))
            {
                // appartement of maisonette
                DhBasisGuidLijst lijst = GebouwModelDataExtractor.GeefGebouwGebruiksfuncties(GebouwModel, GebouwId);
                // Apartments are only coded when the building has exactly one use function. With
                // more functions, C stays 0 and the result is false.
                if (lijst.Count == 1)
                {
                    C = 5; // appartement

                    Guid fId = lijst[0];
                    string type = GebouwModel.GeefInstantieEigenschapWaarde<string>(fId, "type", "");
                    string sub = GebouwModel.GeefInstantieEigenschapWaarde<string>(fId, "subtype", "");
                    if (type.ToLower().Contains("maisonette"))
                    {
                        C = 6;
                    }

                    // The order matters because "tussen dak" is also part of "tussen dak vloer",
                    // and "hoek dak" is part of "hoek dak vloer". The longer texts must be tested
                    // first so S 6 and S 10 can be reached.
                    if (sub.ToLower().Contains("tussen midden"))
                    {
                        S = 3;
                    }
                    else if (sub.ToLower().Contains("tussen vloer"))
                    {
                        S = 4;
                    }
                    else if (sub.ToLower().Contains("tussen dak vloer"))
                    {
                        S = 6;
                    }
                    else if (sub.ToLower().Contains("tussen dak"))
                    {
                        S = 5;
                    }
                    else if (sub.ToLower().Contains("hoek midden"))
                    {
                        S = 7;
                    }
                    else if (sub.ToLower().Contains("hoek vloer"))
                    {
                        S = 8;
                    }
                    else if (sub.ToLower().Contains("hoek dak vloer"))
                    {
                        S = 10;
                    }
                    else if (sub.ToLower().Contains("hoek dak"))
                    {
                        S = 9;
                    }
                    else if (C == 5)
                    {
                        // overig appartement
                        S = 3;
                    }
                    else if (C == 6)
                    {
                        // overige maisonette
                        S = 5;
                    }
                }
            }
            else if (uitvoering.ToLower().Contains("tussenligging"))
            {
                // rijwoning tussen
                C = 4;
                // Ground-bound dwellings are coded here only as C 4 with S 2, C 3 with S 1, or C 1
                // with S 0.
                S = 2;
            }
            else if (uitvoering.ToLower().Contains("hoekligging"))
            {
                // hoekwoning
                C = 3;
                S = 1;
            }
            else if (uitvoering.ToLower().Contains("vrijstaand"))
            {
                // vrijstaande 
                C = 1;
                S = 0;
            }

            // S 0 is accepted here because detached houses are coded S 0.
            // BepaalVoorlopigEnergieLabel(string) accepts S 0 as well.
            return C >= 1 && C <= 6 && S >= 0 && S <= 10 && J >= 1 && J <= 10;
        }



        //#####################################################################
        /// <summary>
        /// Geef het Id van het eerste gebouw in een gebouwmodel
        /// </summary>
        private Guid GeefEersteGebouwId(DhGebouwModel.DhGebouwModel GebouwModel)
        {
            // Looks up all instances of the building type and takes the first one returned. An
            // empty Guid means the model has no building.
            DhBasisGuidLijst gebouwTypeId = new DhBasisGuidLijst();
            gebouwTypeId.Add(DeelObjectIds.GebouwType);
            DhBasisGuidLijst gebouwenId = GebouwModel.GeefAlleInstanties(gebouwTypeId);
            if (gebouwenId.Count > 0)
                return gebouwenId[0];

            return Guid.Empty;
        }



        //#####################################################################
        /// <summary>
        /// Lees het templatemodel van de standaardwoning uit de modellenmap
        /// </summary>
        private DhGebouwModel.DhGebouwModel LeesStandaardWoning(string ModellenPad, int C)
        {
            // C 1 to 4 use the ground-bound template. All other codes, including invalid ones, use
            // the apartment template.
            string ezieGebouwModel = System.IO.Path.Combine(ModellenPad, "appartement.hdh");
            if (C >= 1 && C <= 4)
            {
                ezieGebouwModel = System.IO.Path.Combine(ModellenPad, "grondgebonden woning.hdh");
            }

            DhGebouwModelInfo gebouwModelInfo = new DhGebouwModelInfo(ezieGebouwModel, CYMELIA.Zoektocht.DBProjectID);
            // Opened read-only or not according to the static ReadOnlyGebouwmodellen flag. The
            // caller must close the returned model with Sluit.
            gebouwModelInfo.Open(Zoektocht.Model, ReadOnlyGebouwmodellen);

            return gebouwModelInfo.GebouwModel;
        }



        //#####################################################################
        /// <summary>
        /// Bereken het energielabelgetal gegeven de energie-index van de woning
        /// </summary>
        private double BerekenEnergieLabelGetal(double EI)
        {
            // Linear mapping: EI 1.0 gives 9.0 and EI 2.0 gives 16.0.
            return 7.0*EI + 2.0;
        }



        //#####################################################################
        /// <summary>
        /// Bepaal het bouwjaar waarvan de bouwjaarklasse de waarde is die wordt aangeleverd
        /// </summary>
        private int BepaalBouwjaar(int J)
        {
            // Returns a year inside each class, so BepaalBouwjaarKlasse(BepaalBouwjaar(J)) gives
            // back J for J 1 to 10. An unknown J gives 1900, which falls in class 1.
            int bouwjaar = 1900;

            switch (J)
            {
                case 1: bouwjaar = 1930; break;
                case 2: bouwjaar = 1955; break;
                case 3: bouwjaar = 1970; break;
                case 4: bouwjaar = 1979; break;
                case 5: bouwjaar = 1985; break;
                case 6: bouwjaar = 1989; break;
                case 7: bouwjaar = 1995; break;
                case 8: bouwjaar = 2003; break;
                case 9: bouwjaar = 2010; break;
                case 10: bouwjaar = 2014; break;
            }

            return bouwjaar;
        }



        //#####################################################################
        /// <summary>
        /// Bepaal de vloerisolatiewaarde aan de hand van de bouwjaarklasse, de oppervlaktes en bijbehorende Rc-waarden
        /// </summary>
        private int BepaalVloerIsolatie(int J, List<double> A, List<double> Rc)
        {
            int V = 0;

            double boeg_totaal = 0;
            double A_totaal = 0;
            // When the two lists differ in length, no totals are built and the code stays 0.
            if (A.Count == Rc.Count)
            {
                for (int i = 0; i < A.Count; i++)
                {
                    // Each Rc becomes a U value with 0.34 m²∙K/W of surface resistance added. The
                    // area-weighted mean U is then turned back into one Rc. For example a single
                    // floor with Rc 0.6 in J 2 is at or above 0.58, so V is 2.
                    double Uv = 1.0/(Rc[i] + 0.34);
                    boeg_totaal += A[i]*Uv;
                    A_totaal += A[i];
                }
            }

            // gemiddelde U-waarde
            double Uv_totaal = 0;
            if (A_totaal > 0) 
            {
                Uv_totaal = boeg_totaal/A_totaal;
            }
            
            // gemiddelde Rc
            if (Uv_totaal > 0)
            {
                double Rc_totaal = 1/Uv_totaal - 0.34;
                // Thresholds rise with the build-year class. J 7 to 9 have no post-insulation
                // state, and J 10 always gives 1 once any floor area exists.
                if (J <= 1)
                {
                    if (Rc_totaal < 0.4)
                        V = 1;
                    else if (Rc_totaal < 3.0)
                        V = 2;
                    else
                        V = 3;
                }
                else if (J <= 2)
                {
                    if (Rc_totaal < 0.58)
                        V = 1;
                    else if (Rc_totaal < 3.0)
                        V = 2;
                    else
                        V = 3;
                }
                else if (J <= 3)
                {
                    if (Rc_totaal < 0.74)
                        V = 1;
                    else if (Rc_totaal < 3.0)
                        V = 2;
                    else
                        V = 3;
                }
                else if (J <= 4)
                {
                    if (Rc_totaal < 0.91)
                        V = 1;
                    else if (Rc_totaal < 3.0)
                        V = 2;
                    else
                        V = 3;
                }
                else if (J <= 6)
                {
                    if (Rc_totaal < 1.9)
                        V = 1;
                    else if (Rc_totaal < 3.0)
                        V = 2;
                    else
                        V = 3;
                }
                else if (J <= 9)
                {
                    if (Rc_totaal < 3.0)
                        V = 1;
                    else
                        V = 3;
                }
                else // J 10
                {
                    V = 1;
                }
            }

            return V;
        }



        //#####################################################################
        /// <summary>
        /// Bepaal de dakisolatiewaarde aan de hand van de bouwjaarklasse, de oppervlaktes en bijbehorende Rc-waarden
        /// </summary>
        private int BepaalDakIsolatie(int J, List<double> A, List<double> Rc)
        {
            int D = 0;

            double boeg_totaal = 0;
            double A_totaal = 0;
            if (A.Count == Rc.Count)
            {
                for (int i = 0; i < A.Count; i++)
                {
                    // Same averaging as for floors, with 0.14 surface resistance. For example one
                    // 20 m² roof with Rc 1.0 in J 4 averages back to 1.0, which is below 1.9, so D
                    // is 1.
                    double Uv = 1.0/(Rc[i] + 0.14);
                    boeg_totaal += A[i]*Uv;
                    A_totaal += A[i];
                }
            }

            // gemiddelde U-waarde
            double Uv_totaal = 0;
            if (A_totaal > 0) 
            {
                Uv_totaal = boeg_totaal/A_totaal;
            }
            
            // gemiddelde Rc
            if (Uv_totaal > 0)
            {
                double Rc_totaal = 1/Uv_totaal - 0.14;
                // J 7 to 9 can only give 1 or 3, and J 10 always gives 1.
                if (J <= 1)
                {
                    if (Rc_totaal < 0.47)
                        D = 1;
                    else if (Rc_totaal < 3.0)
                        D = 2;
                    else
                        D = 3;
                }
                else if (J <= 2)
                {
                    if (Rc_totaal < 0.6)
                        D = 1;
                    else if (Rc_totaal < 3.0)
                        D = 2;
                    else
                        D = 3;
                }
                else if (J <= 3)
                {
                    if (Rc_totaal < 1.58)
                        D = 1;
                    else if (Rc_totaal < 3.0)
                        D = 2;
                    else
                        D = 3;
                }
                else if (J <= 5)
                {
                    if (Rc_totaal < 1.9)
                        D = 1;
                    else if (Rc_totaal < 3.0)
                        D = 2;
                    else
                        D = 3;
                }
                else if (J <= 6)
                {
                    if (Rc_totaal < 2.25)
                        D = 1;
                    else if (Rc_totaal < 3.0)
                        D = 2;
                    else
                        D = 3;
                }
                else if (J <= 9)
                {
                    if (Rc_totaal < 3.0)
                        D = 1;
                    else
                        D = 3;
                }
                else // J == 10
                {
                    D = 1;
                }
            }

            return D;
        }



        //#####################################################################
        /// <summary>
        /// Bepaal de gevelisolatiewaarde aan de hand van de bouwjaarklasse, de oppervlaktes en bijbehorende Rc-waarden
        /// </summary>
        private int BepaalGevelIsolatie(int J, List<double> A, List<double> Rc)
        {
            int G = 0;

            double boeg_totaal = 0;
            double A_totaal = 0;
            if (A.Count == Rc.Count)
            {
                for (int i = 0; i < A.Count; i++)
                {
                    // Same averaging with 0.17 surface resistance. For example 10 m² at Rc 0.5 and
                    // 10 m² at Rc 2.5 give U values 1.49 and 0.37, mean 0.93 and Rc 0.90. In J 3
                    // that is at or above 0.86, so G is 2.
                    double Uv = 1.0/(Rc[i] + 0.17);
                    boeg_totaal += A[i]*Uv;
                    A_totaal += A[i];
                }
            }

            // gemiddelde U-waarde
            double Uv_totaal = 0;
            if (A_totaal > 0)
            {
                Uv_totaal = boeg_totaal/A_totaal;
            }
            
            // gemiddelde Rc
            if (Uv_totaal > 0)
            {
                double Rc_totaal = 1/Uv_totaal - 0.17;
                // As with roofs, J 7 to 9 skip the post-insulation state and J 10 always gives 1
                // when any wall area exists.
                if (J <= 1)
                {
                    if (Rc_totaal < 0.44)
                        G = 1;
                    else if (Rc_totaal < 3.0)
                        G = 2;
                    else
                        G = 3;
                }
                else if (J <= 2)
                {
                    if (Rc_totaal < 0.6)
                        G = 1;
                    else if (Rc_totaal < 3.0)
                        G = 2;
                    else
                        G = 3;
                }
                else if (J <= 3)
                {
                    if (Rc_totaal < 0.86)
                        G = 1;
                    else if (Rc_totaal < 3.0)
                        G = 2;
                    else
                        G = 3;
                }
                else if (J <= 5)
                {
                    if (Rc_totaal < 1.8)
                        G = 1;
                    else if (Rc_totaal < 3.0)
                        G = 2;
                    else
                        G = 3;
                }
                else if (J <= 6)
                {
                    if (Rc_totaal < 2.25)
                        G = 1;
                    else if (Rc_totaal < 3.0)
                        G = 2;
                    else
                        G = 3;
                }
                else if (J <= 9)
                {
                    if (Rc_totaal < 3.0)
                        G = 1;
                    else
                        G = 3;
                }
                else // J == 10
                {
                    G = 1;
                }
            }

            return G;
        }



        //#####################################################################
        /// <summary>
        /// Geef isolatietype omschrijving.
        /// </summary>
        private string BepaalIsolatieTekst(int G)
        {
            // Used for wall, roof and floor codes alike. Codes outside 1 to 3 give "onbekend".
            string g = "onbekend";
            switch (G)
            {
                case 1: g = "geen na-isolatie"; break;
                case 2: g = "na-isolatie"; break;
                case 3: g = "extreem goede isolatie"; break;
            }
            return g;
        }



        //#####################################################################
        /// <summary>
        /// Bepaal het glastype aan de hand van de bouwjaarklasse J, de oppervlaktes A en bijbehorende U-waarden
        /// </summary>
        private int BepaalGlasType(int J, List<double> A, List<double> U)
        {
            // forfaitair
            int R = 1;
            // Without usable glazing the type follows the build year: single glass up to J 5 and
            // double glass from J 6.
            if (J >= 6)
                R = 2;

            double A_totaal = A.Sum();
            double boeg_totaal = 0.0;
            // When the lists differ in length the weighted sum stays 0 and the fallback type is
            // kept.
            if (A.Count == U.Count)
            {
                for (int i = 0; i < A.Count; i++)
                {
                    boeg_totaal += A[i]*U[i];
                }
            }

            // gemiddelde U-waarde
            if (boeg_totaal > 0)
            {
                // Area-weighted mean U. For example 3 m² at 2.9 and 1 m² at 1.4 give 10.1/4 =
                // 2.53, which gives R 2. The bounds put each forfaitary U from BepaalGlasU back in
                // its own type, for example 1.8 gives R 3.
                double glas_gemiddelde_u = boeg_totaal/A_totaal;

                if (glas_gemiddelde_u <= 1.6)
                    R = 4;
                else if (glas_gemiddelde_u <= 2.35)
                    R = 3;
                else if (glas_gemiddelde_u <= 4.0)
                    R = 2;
                else
                    R = 1;
            }

            return R;
        }



        //#####################################################################
        /// <summary>
        /// Geef glastype omschrijving.
        /// </summary>
        private string BepaalGlasTypeTekst(int R)
        {
            // Codes outside 1 to 4 give "onbekend".
            string r = "onbekend";
            switch (R)
            {
                case 1: r = "enkel glas"; break;
                case 2: r = "dubbel glas"; break;
                case 3: r = "HR glas"; break;
                case 4: r = "drievoudig glas"; break;
            }
            return r;
        }



        //#####################################################################
        /// <summary>
        /// Geef forfaitaire glas U (W/m²K) op basis van type glas.
        /// </summary>
        private static double BepaalGlasU(int GlasType)
        {
            // Types 1 and 2 give 5.1 and 2.9 W/m²∙K, types 3 and 4 give 1.8 and 1.4. Any other
            // type falls back to the single-glass value 5.1.
            double glasU = 5.1;
            switch (GlasType)
            {
                case 1:
                    glasU = 5.1; 
                    break;
                case 2:
                    glasU = 2.9;
                    break;
                case 3:
                    glasU = 1.8;
                    break;
                case 4:
                    glasU = 1.4;
                    break;
            }
            return glasU;
        }



        //#####################################################################
        /// <summary>
        /// Bepaal de waarde veld ebs_woningsubtype
        /// </summary>
        private string BepaalWoningSubType(int S)
        {
            // S 0 to 2 belong to ground-bound dwellings and give an empty text. The other texts
            // are the ones BepaalCoderingGebouw recognises, so writing them into a model and
            // reading it again gives the same S.
            string temp = string.Empty;
            switch (S)
            {
                case 3: temp = "tussen midden"; break;
                case 4: temp = "tussen vloer"; break;
                case 5: temp = "tussen dak"; break;
                case 6: temp = "tussen dak vloer"; break;
                case 7: temp = "hoek midden"; break;
                case 8: temp = "hoek vloer"; break;
                case 9: temp = "hoek dak"; break;
                case 10: temp = "hoek dak vloer"; break;
            }
            return temp;
        }



        //#####################################################################
        /// <summary>
        /// Bepaal de waarde voor veld ebs_woningtype
        /// </summary>
        private string BepaalWoningType(int C)
        {
            // C 2 and C 3 share the same text, so a model coded from it reads back as C 3. The
            // text for C 5 does not contain "maisonette", so it reads back as an apartment.
            string temp = string.Empty;
            switch (C)
            {
                case 1: temp = "vrijstaand hellend dak"; break;
                case 2: temp = "hoekligging hellend dak"; break;
                case 3: temp = "hoekligging hellend dak"; break;
                case 4: temp = "tussenligging hellend dak"; break;
                case 5: temp = "overige"; break;
                case 6: temp = "maisonette"; break;
            }
            return temp;
        }



        //#####################################################################
        /// <summary>
        /// Bepaal of de ruimte een slaapruimte is op basis van de ruimtenaam
        /// </summary>
        private static bool IsSlaapruimte(string Ruimtenaam)
        {
            // Plain lower-case substring test, so any room name containing "slaap" or "slapen"
            // counts.
            return Ruimtenaam.ToLower().Contains("slaap") || Ruimtenaam.ToLower().Contains("slapen");
        }



        //#####################################################################
        private static bool IsLeefruimte(string Ruimtenaam)
        {
            // Substring test in lower case on living, kitchen and general living-space words.
            // Callers test this before IsSlaapruimte, so a name matching both counts as a living
            // room.
            return Ruimtenaam.ToLower().Contains("woon") 
                || Ruimtenaam.ToLower().Contains("wonen") 
                || Ruimtenaam.ToLower().Contains("keuken") 
                || Ruimtenaam.ToLower().Contains("koken") 
                || Ruimtenaam.ToLower().Contains("leef") 
                || Ruimtenaam.ToLower().Contains("leven");
        }



        //#####################################################################
        /// <summary>
        /// Geef de energielabelklasse terug op basis van de ELG.
        /// </summary>
        private string GeefLabelKlasse(double ELG)
        {
            // Upper bounds are inclusive. For example 11.8 is still "B" and 11.81 is "C". Anything
            // above 20.9 stays "G", and any value up to 10.6, negative ones included, is "A".
            string energieklasse = "G";

            #region Energielabel
            if (ELG <= 10.600)
                energieklasse = "A";
            else if (ELG <= 11.800)
                energieklasse = "B";
            else if (ELG <= 14.600)
                energieklasse = "C";
            else if (ELG <= 16.700)
                energieklasse = "D";
            else if (ELG <= 18.800)
                energieklasse = "E";
            else if (ELG <= 20.900)
                energieklasse = "F";
            #endregion

            return energieklasse;
        }



        //#####################################################################
        private DhInstantie GeefInstallatieSysteem(DhInstantiesModel InstantiesModel, string ModellenPad, string Naam)
        {
            DhInstantie systeem = null;

            // The system file is looked up by name in the models folder, for example "L2.binwuid".
            string wuidString = Path.Combine(ModellenPad, Naam);
            try
            {
                // Repair is only tried when VoegWuidToe returns a non-empty list and the file
                // exists. The file's bytes are turned into a string and passed to
                // HerstelIncompleteInstantie together with the instance just added.
                if (InstantiesModel.VoegWuidToe(wuidString, out systeem).Count != 0)
                {
                    if (File.Exists(wuidString))
                    {
                        string s = DhWaarde.WuidCompactNaarString(File.ReadAllBytes(wuidString));
                        ZoekController zoekController = new ZoekController();

                        // controleer dat het systeem bestaat, herstel het systeem indien nodig met de uitvoering die in de opdracht is opgeslagen
                        DhInstantie hersteldSysteem = new WuidInstantieerder().HerstelIncompleteInstantie(systeem, s, InstantiesModel, zoekController);
                        // The repaired instance replaces the added one only when repair returns an
                        // instance. Otherwise the instance from VoegWuidToe is kept.
                        if (hersteldSysteem != null)
                            systeem = hersteldSysteem;
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure is reported through Trace.Fail and the instance assigned so far,
                // possibly null, is returned. VerwerkInstallaties checks for that before
                // attaching.
                Trace.Fail("Lezen van WUID mislukt.", ex.Message);
            }

            return systeem;
        }
    }
}
