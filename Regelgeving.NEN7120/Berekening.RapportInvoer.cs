/*
 * Turns the NEN 7120 calculation results into report tables by writing rows into a
 * RegelgevingRapport. Every table follows the same call order: NieuweTabel with a list of headers,
 * any number of NieuweTabelRij calls, then SluitTabel. The envelope tables walk climate zones by
 * name, look up each zone's calculation zones in mRekenzones, and list their constructions,
 * daylight openings, floors, shading and linear thermal bridges. The heating part reads
 * mResultaat.Verwarming and writes tables for systems, generators, distribution, emission and
 * auxiliary energy, or one three-column table per system. The flag mNEN1068_2012 decides which
 * thermal-bridge columns exist, so header and row builders must agree on it.
 */
namespace Regelgeving.NEN7120
{
    #region Using-verwijzingen

    using DorviNo;
    using DhGebouwModel;
    using Regelgeving.EzieData;
    using Regelgeving.ISSO51;
    using Regelgeving.NEN1068;
    using Regelgeving.NEN7120Data;
    using Regelgeving.NEN8088;
    using Regelgeving.Rapportage;
    using Regelgeving.Ventilatie;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Xml.Serialization;

    #endregion Using-verwijzingen

    public partial class Berekening
    {
        #region Methods

        #region Input NEN7120

        /// <summary>
        /// Writes two rows for one daylight opening: a label row with name and lowercased type,
        /// then an eleven-cell value row whose first cell is empty so values sit beside the label.
        /// Position matters: cell 2 is area, 3 is a dash where a construction shows Rc, 4 is U and
        /// 5 is g, which matches the cell layout of MaakTabelRijConstructie and MaakTabelRijVloer.
        /// </summary>
        private static void MaakTabelRijDaglichtopening(RegelgevingRapport Rapport, EPGDaglichtopening Opening)
        {
            Rapport.NieuweTabelRij($"  {Opening.Naam} - {Opening.OpeningType.ToLower()}");

            List<string> RijWaarden = new List<string>();
            RijWaarden.Add("");
            string Orientatie = Opening.Orientatie.ToString().ToLower();
            // Only the two ground boundary types get their enum name added under the orientation,
            // on a second line in the same cell.
            if (Opening.Begrenzing == BegrenzingTypeEnum.Grond_Grens || Opening.Begrenzing == BegrenzingTypeEnum.Grond_Onverwarmd)
            {
                Orientatie = Orientatie + "\n" + Opening.Begrenzing.ToString();
            }
            RijWaarden.Add(Orientatie);
            // Glass area comes first, with the window area A_w in parentheses on the next line of
            // the same cell.
            RijWaarden.Add(Opening.A_gl.ToString(2) + "\n(" + Opening.A_w.ToString(2) + ")");
            RijWaarden.Add("-");
            // Cell holds the total U, then "(U_gl/U_fr)" on a new line; a frame value of zero or
            // less shows as a dash. Example: U=1.4, U_gl=1.1, U_fr=0 gives the total U, then the
            // U_gl value and a dash inside parentheses.
            RijWaarden.Add(Opening.U.ToString(2) + "\n(" + Opening.U_gl.ToString(2) + "/" + (Opening.U_fr > 0 ? Opening.U_fr.ToString(2) : "-") + ")");
            RijWaarden.Add(Opening.g_gl.ToString(2));
            RijWaarden.Add(Opening.Helling.ToString(0));
            RijWaarden.Add(Opening.SituatieBeschaduwing.ToStringNL().ToLower());
            RijWaarden.Add(Opening.BeschaduwingsfactorWarmte.ToString(2));
            RijWaarden.Add(Opening.BeschaduwingsfactorKoude.ToString(2));
            RijWaarden.Add(Opening.Zonwering.ToStringNL());
            Rapport.NieuweTabelRij(RijWaarden);
        }

        /// <summary>
        /// Writes a label row and an eleven-cell value row for an opaque construction, using the
        /// same cell positions as a daylight opening so both share one table. Cell 5, the g-value
        /// position, is a dash and the last cell is empty because constructions have no sun
        /// protection.
        /// </summary>
        private static void MaakTabelRijConstructie(RegelgevingRapport Rapport, EPGConstructie Constructie)
        {
            Rapport.NieuweTabelRij($"  {Constructie.Naam} - {Constructie.ConstructieType.ToLower()}");

            List<string> RijWaarden = new List<string>();
            RijWaarden.Add("");

            string Beschrijving = "";
            // A slope of exactly 0 leaves orientation out, so a horizontal part shows no compass
            // direction and the cell may stay empty.
            if (Constructie.Helling != 0)
            {
                Beschrijving = Constructie.Orientatie.ToString().ToLower();
            }
            if (Constructie.Begrenzing == BegrenzingTypeEnum.Grond_Grens || Constructie.Begrenzing == BegrenzingTypeEnum.Grond_Onverwarmd)
            {
                // The newline is added only when an orientation is already present, so a flat part
                // bordering the ground shows just the boundary name with no leading blank line.
                if (!string.IsNullOrWhiteSpace(Beschrijving))
                {
                    Beschrijving += "\n";
                }
                Beschrijving += Constructie.Begrenzing.ToString();
            }
            RijWaarden.Add(Beschrijving);

            RijWaarden.Add(Constructie.A.ToString(2));
            // When no Rc is known but a U-value is, the Rc cell shows a dash instead of a zero or
            // negative number; with Rc 0 and U 0 the zero Rc is still printed.
            if (Constructie.Rc <= 0 && Constructie.U > 0)
            {
                RijWaarden.Add("-");
            }
            else
            {
                RijWaarden.Add(Constructie.Rc.ToString(2));
            }
            RijWaarden.Add(Constructie.U.ToString(2));
            RijWaarden.Add("-");
            RijWaarden.Add(Constructie.Helling.ToString(0));
            RijWaarden.Add(Constructie.SituatieBeschaduwing.ToStringNL().ToLower());
            RijWaarden.Add(Constructie.BeschaduwingsfactorWarmte.ToString(2));
            RijWaarden.Add(Constructie.BeschaduwingsfactorKoude.ToString(2));
            RijWaarden.Add("");
            Rapport.NieuweTabelRij(RijWaarden);
        }

        /// <summary>
        /// Writes a label row and an eleven-cell row for a floor, keeping the same first five
        /// positions (empty, boundary, area, Rc, U) and padding the last six with empty strings so
        /// the row width matches the other element rows.
        /// </summary>
        private static void MaakTabelRijVloer(RegelgevingRapport Rapport, EPGVloer Vloer)
        {
            Rapport.NieuweTabelRij($"  {Vloer.Naam} - vloer");

            List<string> RijWaarden = new List<string>();
            RijWaarden.Add("");
            RijWaarden.Add(Vloer.Begrenzing.ToShortStringNL());
            // Area is the sum of the middle and edge parts; for example Amidden 30 and Arand 10
            // give 40. The U cell shows only Umidden.
            RijWaarden.Add((Vloer.Amidden + Vloer.Arand).ToString(2));
            RijWaarden.Add(Vloer.Rc.ToString(2));
            RijWaarden.Add(Vloer.Umidden.ToString(2));
            RijWaarden.Add("");
            RijWaarden.Add("");
            RijWaarden.Add("");
            RijWaarden.Add("");
            RijWaarden.Add("");
            RijWaarden.Add("");
            Rapport.NieuweTabelRij(RijWaarden);
        }

        /// <summary>
        /// Builds the shading table with eight columns: name, orientation, slope, three
        /// relative-size columns and the heat and cold reduction factors. Only constructions and
        /// openings whose shading situation is one of the five obstruction cases are listed,
        /// grouped under a bold zone name row.
        /// </summary>
        private void MaakTabelBelemmeringen(RegelgevingRapport Rapport, List<EPGResultaatKlimatiseringszone> Klimatiseringszones)
        {
            var TabelKop = new List<string>();
            TabelKop.Add("\nnaam\n ");
            TabelKop.Add("\noriëntatie\n ");
            TabelKop.Add("\nhelling\n[°]");
            TabelKop.Add("rel. hoogte\noverstek\n[m]");
            TabelKop.Add("rel. hoogte\nbelemmering\n[m]");
            TabelKop.Add("rel. breedte\nbelemmering\n[m]");
            TabelKop.Add("beschaduwings-\nreductiefactor\nwarmte");
            TabelKop.Add("beschaduwings-\nreductiefactor\nkoude");
            Rapport.NieuweTabel("Beschaduwing", TabelKop);

            // Climate zones are sorted by name; calculation zones inside a climate zone keep the
            // order of RekenzoneIds.
            foreach (EPGResultaatKlimatiseringszone Klimatiseringszone in Klimatiseringszones.OrderBy(x => x.Naam))
            {
                foreach (Guid Rekenzone in Klimatiseringszone.RekenzoneIds)
                {
                    EPGRekenzone Z = mRekenzones[Rekenzone];
                    // Rows are collected first so the zone name row is written only if the zone
                    // has at least one listed element.
                    List<List<string>> ZoneConstructies = new List<List<string>>(); //lijst met opgemaakte constructies in huidige zone
                    foreach (EPGConstructie C in Z.Constructies)
                    {
                        if (C.SituatieBeschaduwing == BeschaduwingSituatieEnum.BelemmeringGevel
                        || C.SituatieBeschaduwing == BeschaduwingSituatieEnum.BelemmeringDaklicht
                        || C.SituatieBeschaduwing == BeschaduwingSituatieEnum.BelemmeringDakraam
                        || C.SituatieBeschaduwing == BeschaduwingSituatieEnum.BelemmeringUitstekendeWand
                        || C.SituatieBeschaduwing == BeschaduwingSituatieEnum.BelemmeringZijwand)
                        {
                            List<string> RijWaarden = new List<string>();
                            RijWaarden.Add("  " + C.Naam);
                            RijWaarden.Add(C.Orientatie.ToString().ToLower());
                            RijWaarden.Add(C.Helling.ToString(0));
                            // The single RelatieveWaardeBeschaduwing value goes into one of three
                            // columns by situation: facade obstruction into overhang height,
                            // skylight into obstruction height, and roof window, protruding wall
                            // or side wall into obstruction width; the other two cells stay blank.
                            if (C.SituatieBeschaduwing == BeschaduwingSituatieEnum.BelemmeringGevel)
                            {
                                RijWaarden.Add(C.RelatieveWaardeBeschaduwing.ToString(2));
                                RijWaarden.Add(" ");
                                RijWaarden.Add(" ");
                            }
                            else if (C.SituatieBeschaduwing == BeschaduwingSituatieEnum.BelemmeringDaklicht)
                            {
                                RijWaarden.Add(" ");
                                RijWaarden.Add(C.RelatieveWaardeBeschaduwing.ToString(2));
                                RijWaarden.Add(" ");
                            }
                            else if (C.SituatieBeschaduwing == BeschaduwingSituatieEnum.BelemmeringDakraam
                            || C.SituatieBeschaduwing == BeschaduwingSituatieEnum.BelemmeringUitstekendeWand
                            || C.SituatieBeschaduwing == BeschaduwingSituatieEnum.BelemmeringZijwand)
                            {
                                RijWaarden.Add(" ");
                                RijWaarden.Add(" ");
                                RijWaarden.Add(C.RelatieveWaardeBeschaduwing.ToString(2));
                            }
                            else
                            {
                                RijWaarden.Add(" ");
                                RijWaarden.Add(" ");
                                RijWaarden.Add(" ");
                            }
                            RijWaarden.Add(C.BeschaduwingsfactorWarmte.ToString(2));
                            RijWaarden.Add(C.BeschaduwingsfactorKoude.ToString(2));
                            ZoneConstructies.Add(RijWaarden);
                        }
                    }
                    // Daylight openings are handled the same way as constructions and appended
                    // after them, so within a zone all constructions come before all openings.
                    foreach (EPGDaglichtopening D in Z.Daglichtopeningen)
                    {
                        if (D.SituatieBeschaduwing == BeschaduwingSituatieEnum.BelemmeringGevel
                        || D.SituatieBeschaduwing == BeschaduwingSituatieEnum.BelemmeringDaklicht
                        || D.SituatieBeschaduwing == BeschaduwingSituatieEnum.BelemmeringDakraam
                        || D.SituatieBeschaduwing == BeschaduwingSituatieEnum.BelemmeringUitstekendeWand
                        || D.SituatieBeschaduwing == BeschaduwingSituatieEnum.BelemmeringZijwand)
                        {
                            List<string> RijWaarden = new List<string>();
                            RijWaarden.Add("  " + D.Naam);
                            RijWaarden.Add(D.Orientatie.ToString().ToLower());
                            RijWaarden.Add(D.Helling.ToString(0));
                            if (D.SituatieBeschaduwing == BeschaduwingSituatieEnum.BelemmeringGevel)
                            {
                                RijWaarden.Add(D.RelatieveWaardeBeschaduwing.ToString(2));
                                RijWaarden.Add(" ");
                                RijWaarden.Add(" ");
                            }
                            else if (D.SituatieBeschaduwing == BeschaduwingSituatieEnum.BelemmeringDaklicht)
                            {
                                RijWaarden.Add(" ");
                                RijWaarden.Add(D.RelatieveWaardeBeschaduwing.ToString(2));
                                RijWaarden.Add(" ");
                            }
                            else if (D.SituatieBeschaduwing == BeschaduwingSituatieEnum.BelemmeringDakraam
                            || D.SituatieBeschaduwing == BeschaduwingSituatieEnum.BelemmeringUitstekendeWand
                            || D.SituatieBeschaduwing == BeschaduwingSituatieEnum.BelemmeringZijwand)
                            {
                                RijWaarden.Add(" ");
                                RijWaarden.Add(" ");
                                RijWaarden.Add(D.RelatieveWaardeBeschaduwing.ToString(2));
                            }
                            else
                            {
                                RijWaarden.Add(" ");
                                RijWaarden.Add(" ");
                                RijWaarden.Add(" ");
                            }
                            RijWaarden.Add(D.BeschaduwingsfactorWarmte.ToString(2));
                            RijWaarden.Add(D.BeschaduwingsfactorKoude.ToString(2));
                            ZoneConstructies.Add(RijWaarden);
                        }
                    }
                    // MaakCelBold(0) is called right after the name row is added, with cell index
                    // 0.
                    if (ZoneConstructies.Count > 0)
                    {
                        Rapport.NieuweTabelRij($"{Z.Naam}");
                        Rapport.MaakCelBold(0);
                        foreach (List<string> CV in ZoneConstructies)
                        {
                            Rapport.NieuweTabelRij(CV);
                        }
                    }
                }
            }
            Rapport.SluitTabel();
        }

        /// <summary>
        /// Builds the linear thermal bridge table. Per zone it lists the zone's own thermal
        /// bridges, then the floor perimeters, then, when AOR is set, separating bridges and the
        /// bridges of the adjacent unheated zone under an extra bold label row.
        /// </summary>
        private void MaakTabelKoudebruggen(RegelgevingRapport Rapport, List<EPGResultaatKlimatiseringszone> Klimatiseringszones)
        {
            var TabelKop = new List<string>();
            TabelKop.Add("naam\n ");
            TabelKop.Add("bron\n ");
            TabelKop.Add("25% toeslag\n ");
            TabelKop.Add("lengte\n[m]");
            TabelKop.Add("Ψ\n[W/(m∙K)]");
            // Under NEN 1068:2012 the table has five columns plus ε; otherwise two extra columns
            // Ψgr and Ψe follow Ψ. Every row writer in this class checks the same flag so its cell
            // count matches this header.
            if (!mNEN1068_2012)
            {
                TabelKop.Add("Ψgr\n[W/(m∙K)]");
                TabelKop.Add("Ψe\n[W/(m∙K)]");
            }
            TabelKop.Add("ε\n[m²/m]");
            Rapport.NieuweTabel("Lineaire koudebruggen", TabelKop);

            foreach (EPGResultaatKlimatiseringszone Klimatiseringszone in Klimatiseringszones.OrderBy(x => x.Naam))
            {
                foreach (Guid Rekenzone in Klimatiseringszone.RekenzoneIds)
                {
                    EPGRekenzone Z = mRekenzones[Rekenzone];
                    // A zone name row is written when the zone has bridges or floors; a zone with
                    // floors but no perimeters still gets the name row.
                    if (Z.Koudebruggen.Count > 0 || Z.Vloeren.Count > 0)
                    {
                        Rapport.NieuweTabelRij($"{Z.Naam}");
                        Rapport.MaakCelBold(0);
                    }

                    foreach (EPGResultaatKoudebrug Koudebrug in Z.Koudebruggen)
                    {
                        MaakTabelRijKoudebrug(Rapport, Koudebrug);
                    }

                    foreach (EPGVloer Vloer in Z.Vloeren)
                    {
                        // Each perimeter of a floor becomes its own row; the floor's ε is repeated
                        // on every perimeter row of that floor.
                        foreach (EPGPerimeter Perimeter in Vloer.Perimeters)
                        {
                            List<string> RijWaarden = new List<string>();
                            RijWaarden.Add(Perimeter.Naam);
                            RijWaarden.Add(Perimeter.Bron);
                            RijWaarden.Add(Perimeter.ForfaitaireToeslag.ToStringNL().ToLower());
                            RijWaarden.Add(Perimeter.Lengte.ToString(2));
                            // In the 2012 layout Psi_e goes in the single Ψ column. In the other
                            // layout the Ψ cell stays blank and Psi_gr and Psi_e fill their own
                            // columns, all at precision 3.
                            if (mNEN1068_2012)
                            {
                                RijWaarden.Add(Perimeter.Psi_e.ToString(3));
                            }
                            else
                            {
                                RijWaarden.Add(" "); //onbekend
                                RijWaarden.Add(Perimeter.Psi_gr.ToString(3));
                                RijWaarden.Add(Perimeter.Psi_e.ToString(3));
                            }
                            // ε is printed only when it differs from zero, so a negative value is
                            // still shown while exactly 0 leaves the cell blank.
                            if (Math.Abs(Vloer.Epsilon) > 0)
                            {
                                RijWaarden.Add(Vloer.Epsilon.ToString(4));
                            }
                            else
                            {
                                RijWaarden.Add(" ");
                            }
                            Rapport.NieuweTabelRij(RijWaarden);
                        }
                    }

                    if (Z.AOR != null) //zou niet moeten
                    {
                        //Scheidingskoudebruggen
                        foreach (EPGResultaatKoudebrug Koudebrug in Z.AOR.ScheidingKoudebruggen)
                        {
                            MaakTabelRijKoudebrug(Rapport, Koudebrug);
                        }

                        // This label row comes after the separating bridges, so those appear under
                        // the heated zone name and only the adjacent unheated zone's bridges
                        // appear under this label.
                        Rapport.NieuweTabelRij("Onverwarmde zone");
                        Rapport.MaakCelBold(0);
                        //Referentie aangrenzende onverwarmde zone
                        foreach (EPGResultaatKoudebrug Koudebrug in Z.AOR.Koudebruggen)
                        {
                            MaakTabelRijKoudebrug(Rapport, Koudebrug);
                        }
                    }
                }
            }
            Rapport.SluitTabel();
        }

        /// <summary>
        /// Writes one row for a thermal bridge object: Psi goes in the Ψ column, the Ψgr and Ψe
        /// cells are blank when that layout is active, and ε is always blank.
        /// </summary>
        private void MaakTabelRijKoudebrug(RegelgevingRapport Rapport, EPGResultaatKoudebrug Koudebrug)
        {
            List<string> RijWaarden = new List<string>();
            RijWaarden.Add(Koudebrug.Naam);
            RijWaarden.Add(Koudebrug.Bron);
            RijWaarden.Add(Koudebrug.ForfaitaireToeslag.ToStringNL().ToLower());
            RijWaarden.Add(Koudebrug.Lengte.ToString(2));
            RijWaarden.Add(Koudebrug.Psi.ToString(3));
            if (!mNEN1068_2012)
            {
                RijWaarden.Add(" ");
                RijWaarden.Add(" ");
            }
            RijWaarden.Add(" ");
            Rapport.NieuweTabelRij(RijWaarden);
        }

        /// <summary>
        /// Writes up to five heating tables from mResultaat.Verwarming: systems, generators,
        /// distribution systems, emission systems and, when any factor is set, auxiliary energy.
        /// Each table opens and closes before the next one starts, since one open table at a time
        /// is assumed.
        /// </summary>
        private void MaakRapportVerwarmingssysteem(RegelgevingRapport Rapport)
        {
            // Total renewable heat over all entries of Q_H_ren decides whether the solar
            // contribution column is shown in the system table.
            double qren = mResultaat.Verwarming.Q_H_ren.Sum();

            var TabelKop = new List<string>();
            TabelKop.Add(" \nnaam");
            TabelKop.Add("individueel\nsysteem");
            TabelKop.Add("energie-\nfractie");
            TabelKop.Add("aantal\ntoestellen");
            TabelKop.Add("warmte-\ntransport");
            TabelKop.Add("\nopwekker"); //workaround voor uitlijning met distributie en afgifte
            TabelKop.Add("distributie\nsysteem");
            TabelKop.Add("afgifte\nsysteem");
            // This check and the one when rows are filled must stay identical, or rows would get
            // one cell more or fewer than the header.
            if (qren > 0)
            {
                TabelKop.Add("zonbijdrage\nQ;H;ren [MJ]");
            }
            Rapport.NieuweTabel("Verwarming - systemen", TabelKop);

            foreach (EPGResultaatVerwarmingSysteem S in mResultaat.Verwarming.Systemen)
            {
                List<string> RijWaarden = new List<string>();
                RijWaarden.Add(S.Naam);
                RijWaarden.Add(S.Individueel.ToStringNL().ToLower());
                RijWaarden.Add(S.Energiefractie.ToString(3));
                RijWaarden.Add(S.Opwekkers.Count.ToString());
                RijWaarden.Add(S.Transport.ToStringNL());

                // Generator, distribution and emission names are joined with newlines so one
                // system stays one row regardless of how many parts it has.
                string OpwekkersLijst = string.Empty;
                foreach (EPGResultaatVerwarmingOpwekker Opwekker in S.Opwekkers)
                {
                    if (OpwekkersLijst != string.Empty)
                    {
                        OpwekkersLijst += "\n";
                    }
                    OpwekkersLijst += Opwekker.Naam;
                }
                RijWaarden.Add(OpwekkersLijst);

                string DistLijst = string.Empty;
                foreach (EPGResultaatVerwarmingDistributie D in S.Distributiesystemen)
                {
                    if (DistLijst != string.Empty)
                    {
                        DistLijst += "\n";
                    }
                    DistLijst += D.Naam;
                    // A distribution's execution is added after a comma only when it is not an
                    // empty string. Example: "vloer" with "geïsoleerd" and "leiding" with "" give
                    // "vloer, geïsoleerd" and "leiding" on two lines.
                    if (D.Uitvoering != string.Empty)
                    {
                        DistLijst = DistLijst + ", " + D.Uitvoering;
                    }
                }
                RijWaarden.Add(DistLijst);

                string AfgLijst = string.Empty;
                foreach (EPGResultaatVerwarmingAfgifte A in S.Afgiftesystemen)
                {
                    if (AfgLijst != string.Empty)
                    {
                        AfgLijst += "\n";
                    }
                    AfgLijst += A.Naam;
                }
                RijWaarden.Add(AfgLijst);
                if (qren > 0)
                {
                    // Precision 0 is used for the per-system renewable amount.
                    RijWaarden.Add(S.Q_ren_an.ToString(0));
                }
                Rapport.NieuweTabelRij(RijWaarden);
            }
            Rapport.SluitTabel();

            //Opwekkers
            TabelKop = new List<string>();
            TabelKop.Add("\nnaam\n ");
            TabelKop.Add("\ntype\n ");
            TabelKop.Add("aanvoer\ntemperatuur\n[°C]");
            TabelKop.Add("binnen\nEPC schil\n ");
            TabelKop.Add("\nenergiedrager\n ");
            TabelKop.Add("opwekkings-\nrendement\n ");
            TabelKop.Add("eigen\nwaarde\n ");
            TabelKop.Add("additioneel\ntoestel\n ");
            TabelKop.Add("gelijkwaardig-\nheidsverklaring\n ");
            Rapport.NieuweTabel("Verwarming - opwekkers", TabelKop);

            // Generators of all systems go into one flat table, in system order then generator
            // order, with no system name column.
            foreach (EPGResultaatVerwarmingSysteem S in mResultaat.Verwarming.Systemen)
            {
                foreach (EPGResultaatVerwarmingOpwekker O in S.Opwekkers)
                {
                    List<string> OpwekReeks = new List<string>();
                    OpwekReeks.Add(O.Naam);
                    OpwekReeks.Add(O.Type);
                    OpwekReeks.Add(O.Aanvoertemperatuur);
                    // A missing BinnenEPCschil value is shown as "quatano" instead of being formatted.
                    OpwekReeks.Add(!O.BinnenEPCschil.HasValue ? "quatano" : O.BinnenEPCschil.ToStringNL().ToLower());
                    OpwekReeks.Add(O.Energiedrager.ToStringNL().ToLower());
                    OpwekReeks.Add(O.Opwekkingsrendement.ToString(3));
                    OpwekReeks.Add(O.EigenWaarde.ToStringNL());
                    OpwekReeks.Add(O.AdditioneelToestel.ToStringNL().ToLower());
                    OpwekReeks.Add(O.Gelijkwaardigheidsverklaring.ToStringNL().ToLower());

                    Rapport.NieuweTabelRij(OpwekReeks);
                }
            }
            Rapport.SluitTabel();

            TabelKop = new List<string>();
            TabelKop.Add("\nnaam");
            TabelKop.Add("\nuitvoering");
            TabelKop.Add("intern distributie\nrendement");
            TabelKop.Add("extern distributie\nrendement");
            TabelKop.Add("distributie\nrendement");
            TabelKop.Add("Q;H;dis;nren\n[MJ]");
            Rapport.NieuweTabel("Verwarming - distributiesysteem", TabelKop);

            foreach (EPGResultaatVerwarmingSysteem S in mResultaat.Verwarming.Systemen)
            {
                foreach (EPGResultaatVerwarmingDistributie D in S.Distributiesystemen)
                {
                    List<string> DistReeks = new List<string>();
                    DistReeks.Add(D.Naam);
                    DistReeks.Add(D.Uitvoering);
                    DistReeks.Add(D.RendementIntern.ToString(3));
                    DistReeks.Add(D.RendementExtern.ToString(3));
                    DistReeks.Add(D.Rendement.ToString(3));
                    // The non-renewable distribution energy belongs to the system, not the
                    // distribution entry, so a system with two distribution systems shows the same
                    // value on both rows.
                    DistReeks.Add(S.Q_dis_nren_an.ToString(0));
                    Rapport.NieuweTabelRij(DistReeks);
                }
            }
            Rapport.SluitTabel();

            //Afgiftesystemen
            TabelKop = new List<string>();
            TabelKop.Add("\nnaam");
            TabelKop.Add("\ntype");
            TabelKop.Add("ruimte\nhoogte");
            TabelKop.Add("afgifte\nrendement");
            TabelKop.Add("eigen\nwaarde");
            Rapport.NieuweTabel("Verwarming - afgiftesystemen", TabelKop);

            foreach (EPGResultaatVerwarmingSysteem S in mResultaat.Verwarming.Systemen)
            {
                foreach (EPGResultaatVerwarmingAfgifte A in S.Afgiftesystemen)
                {
                    List<string> TempList = new List<string>();
                    TempList.Add(A.Naam);
                    TempList.Add(A.Type);
                    // Room height is reported only as a band: 7.99 gives "tot 8m", and 8 or more
                    // gives "8m of meer".
                    if (A.Ruimtehoogte < 8)
                    {
                        TempList.Add("tot 8m");
                    }
                    else
                    {
                        TempList.Add("8m of meer");
                    }
                    TempList.Add(A.Afgifterendement.ToString(3));
                    TempList.Add(A.EigenWaarde.ToStringNL());
                    Rapport.NieuweTabelRij(TempList);
                }
            }
            Rapport.SluitTabel();

            //Hulpenergie
            bool HulpenergieAanwezig = false;
            // Looks for any auxiliary energy entry with a positive A, B or C factor; only then is
            // the table written.
            foreach (EPGResultaatVerwarmingSysteem S in mResultaat.Verwarming.Systemen)
            {
                foreach (EPGResultaatVerwarmingHulpenergie H in S.HulpenergieOpwekkers)
                {
                    if (H.A > 0 || H.B > 0 || H.C > 0)
                    {
                        HulpenergieAanwezig = true;
                    }
                }
            }
            if (HulpenergieAanwezig)
            {
                TabelKop = new List<string>();
                TabelKop.Add("opwekker\n ");
                TabelKop.Add("A-factor\n ");
                TabelKop.Add("B-factor\n ");
                TabelKop.Add("C-factor\n ");
                TabelKop.Add("B;nom\n[kW]");
                TabelKop.Add("E;H\n[MJ]");
                TabelKop.Add("f;P;del\n");
                TabelKop.Add("W;H;aux\n[MJ]");
                Rapport.NieuweTabel("Verwarming - hulpenergie volgens bijlage C", TabelKop);

                foreach (EPGResultaatVerwarmingSysteem S in mResultaat.Verwarming.Systemen)
                {
                    foreach (EPGResultaatVerwarmingHulpenergie H in S.HulpenergieOpwekkers)
                    {
                        // Rows use a different test than the check above: only entries whose
                        // W_H_aux_gen total is above zero are listed, so an entry with factors but
                        // zero energy is left out.
                        if (H.W_H_aux_gen.Sum() > 0)
                        {
                            List<string> RijWaarden = new List<string>();
                            RijWaarden.Add(H.Opwekker);
                            RijWaarden.Add(H.A.ToString(3));
                            // The B-factor is printed at precision 6, unlike the other factors at
                            // precision 3.
                            RijWaarden.Add(H.B.ToString(6));
                            RijWaarden.Add(H.C.ToString(3));
                            RijWaarden.Add(H.B_nom.ToString(2));
                            RijWaarden.Add(H.E_H.ToString(0));
                            RijWaarden.Add(H.f_P_del.ToString(2));
                            // The same sum is computed again for display; it is the yearly total
                            // across all entries of W_H_aux_gen.
                            RijWaarden.Add(H.W_H_aux_gen.Sum().ToString(0));
                            Rapport.NieuweTabelRij(RijWaarden);
                        }
                    }
                }
                Rapport.SluitTabel();
            }
        }

        /// <summary>
        /// Adds one left-aligned row of three cells: description, value and remark. All callers
        /// here pass a single space as the remark.
        /// </summary>
        private void VoegTabelRijToe(RegelgevingRapport Rapport, string Omschrijving, string Waarde, string Opmerking)
        {
            List<string> RowList = new List<string>();
            RowList.Add(Omschrijving);
            RowList.Add(Waarde);
            RowList.Add(Opmerking);
            Rapport.NieuweTabelRijLinks(RowList);
        }

        /// <summary>
        /// Alternative layout of the heating data: one three-column table per heating system,
        /// titled with the system name, listing properties as description and value rows.
        /// Generators, distribution systems, emission systems and auxiliary energy entries each
        /// follow as blocks that start with an empty spacer row and a bold name row.
        /// </summary>
        private void MaakRapportVerwarmingNieuweStijl(RegelgevingRapport Rapport)
        {
            foreach (EPGResultaatVerwarmingSysteem S in mResultaat.Verwarming.Systemen)
            {
                // The table is opened per system and closed at the end of the same loop pass, so
                // each system gets a separate table.
                Rapport.NieuweTabel(" ", S.Naam, 3);
                VoegTabelRijToe(Rapport, "individueel systeem", S.Individueel.ToStringNL().ToLower(), " ");
                VoegTabelRijToe(Rapport, "energiefractie preferent", S.Energiefractie.ToString(3), " ");
                VoegTabelRijToe(Rapport, "warmtetransport", S.Transport.ToStringNL(), " ");
                VoegTabelRijToe(Rapport, "individueel systeem", S.Individueel.ToStringNL().ToLower(), " ");
                foreach (EPGResultaatVerwarmingOpwekker O in S.Opwekkers)
                {
                    // A row of spaces separates the blocks, since there is no other visual break
                    // inside one table.
                    VoegTabelRijToe(Rapport, " ", " ", " ");
                    VoegTabelRijToe(Rapport, O.Naam, " ", " ");
                    // MaakCelBold(0) is called right after the name row, with cell index 0.
                    Rapport.MaakCelBold(0);
                    VoegTabelRijToe(Rapport, "type", O.Type, " ");
                    VoegTabelRijToe(Rapport, "aanvoertemperatuur", O.Aanvoertemperatuur, " ");
                    // Uses the same text for a missing BinnenEPCschil value as the generator
                    // table, so both layouts read alike.
                    VoegTabelRijToe(Rapport, "binnen EPC schil", !O.BinnenEPCschil.HasValue ? "quatano" : O.BinnenEPCschil.ToStringNL().ToLower(), " ");
                    VoegTabelRijToe(Rapport, "energiedrager", O.Energiedrager.ToStringNL().ToLower(), " ");
                    VoegTabelRijToe(Rapport, "opwekkingsrendement", O.Opwekkingsrendement.ToString(3), " ");
                    VoegTabelRijToe(Rapport, "eigen waarde", O.EigenWaarde.ToStringNL(), " ");
                    VoegTabelRijToe(Rapport, cRelatieOpwekkerNietPreferent, O.AdditioneelToestel.ToStringNL().ToLower(), " ");
                    VoegTabelRijToe(Rapport, "gelijkwaardigheidsverklaring", O.Gelijkwaardigheidsverklaring.ToStringNL().ToLower(), " ");
                }
                foreach (EPGResultaatVerwarmingDistributie D in S.Distributiesystemen)
                {
                    VoegTabelRijToe(Rapport, " ", " ", " ");
                    VoegTabelRijToe(Rapport, D.Naam, " ", " ");
                    Rapport.MaakCelBold(0);
                    VoegTabelRijToe(Rapport, "uitvoering", D.Uitvoering, " ");
                    VoegTabelRijToe(Rapport, "intern distributierendement", D.RendementIntern.ToString(3), " ");
                    VoegTabelRijToe(Rapport, "extern distributierendement", D.RendementExtern.ToString(3), " ");
                    VoegTabelRijToe(Rapport, "distributierendement", D.Rendement.ToString(3), " ");
                }
                foreach (EPGResultaatVerwarmingAfgifte A in S.Afgiftesystemen)
                {
                    VoegTabelRijToe(Rapport, " ", " ", " ");
                    VoegTabelRijToe(Rapport, A.Naam, " ", " ");
                    Rapport.MaakCelBold(0);
                    VoegTabelRijToe(Rapport, "type", A.Type, " ");
                    // Same 8 m band as the emission table.
                    if (A.Ruimtehoogte < 8)
                    {
                        VoegTabelRijToe(Rapport, "ruimtehoogte", "tot 8m", " ");
                    }
                    else
                    {
                        VoegTabelRijToe(Rapport, "ruimtehoogte", "8m of meer", " ");
                    }
                    VoegTabelRijToe(Rapport, "afgifterendement", A.Afgifterendement.ToString(3), " ");
                    VoegTabelRijToe(Rapport, "eigen waarde", A.EigenWaarde.ToStringNL(), " ");
                }
                // As in the auxiliary energy table, only entries with a positive W_H_aux_gen total
                // are shown; no check on the A, B or C factors is made here.
                foreach (EPGResultaatVerwarmingHulpenergie H in S.HulpenergieOpwekkers)
                {
                    if (H.W_H_aux_gen.Sum() > 0)
                    {
                        VoegTabelRijToe(Rapport, " ", " ", " ");
                        VoegTabelRijToe(Rapport, H.Opwekker, " ", " ");
                        Rapport.MaakCelBold(0);
                        VoegTabelRijToe(Rapport, "A-factor", H.A.ToString(3), " ");
                        VoegTabelRijToe(Rapport, "B-factor", H.B.ToString(6), " ");
                        VoegTabelRijToe(Rapport, "C-factor", H.C.ToString(3), " ");
                        VoegTabelRijToe(Rapport, "B;nom [kW]", H.B_nom.ToString(2), " ");
                        VoegTabelRijToe(Rapport, "E;H [MJ]", H.E_H.ToString(0), " ");
                        VoegTabelRijToe(Rapport, "f;P;del", H.f_P_del.ToString(2), " ");
                        VoegTabelRijToe(Rapport, "W;H;aux [MJ]", H.W_H_aux_gen.Sum().ToString(0), " ");
                    }
                }
                Rapport.SluitTabel();
            }
        }

        #endregion Input NEN7120
        #endregion Methods
    }
}
