/*
 * Builds two outputs from the state of Berekening: a detailed heat-loss report written into a
 * RegelgevingRapport, and a plain-text overview of building-model instances grouped by kind. The
 * report method walks Rekenzones and their rooms three times, once per table. Every table follows
 * the same call order on the report: NieuweTabel with a header list, one NieuweTabelRij per row,
 * then SluitTabel. The overview method reads every instance from the building model and sorts each
 * into one of nine string lists through a fixed chain of checks. It then sorts the lists and
 * writes them as sections to a file.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DBBCommon;
using LorsaLin;
using DorviNo;
using DhGebouwModel;

using Regelgeving;
using Regelgeving.Common;
using Regelgeving.Rapportage;
using Regelgeving.NEN7120Data;

namespace Regelgeving.NEN7120
{
    public partial class Berekening
    {
        #region Berekeningen maken

        /// <summary>
        /// Creëert uitgebreid warmteverlies rapport
        /// </summary>
        private void MaakUitgebreidRapportWarmteverlies(RegelgevingRapport Rapport)
        {
            // Warmteverlies per ruimte
            List<string> aKop = new List<string>();

            // Six header cells. Every row added to this table below also carries exactly six
            // entries, so a column added here needs a matching entry in both the room row and the
            // construction row.
            aKop.Add("naam\n ");
            aKop.Add("H;T\n[W/K]");
            aKop.Add("oppervlakte\n[m²]");
            aKop.Add("U\n[m²]");
            aKop.Add("f\n[m²]");
            aKop.Add("θ;a\n[°C]");

            Rapport.NieuweTabel("Warmteverlies per ruimte", aKop);

            foreach (EPGRekenzone rekenzone in Rekenzones.Values)
            {
                // Rooms with Ag of zero or less are left out here and in the two later tables, so
                // all three tables list the same rooms in the same zone order.
                foreach (
                    EPGResultaatRuimte ruimte in rekenzone.Ruimtes
                    .Where(x => x.Ag > 0)
                )
                {
                    List<string> aTabelRegel = new List<string>();

                    // Room heading row: only the name and area are filled. The other cells stay
                    // empty so that the room's constructions listed below line up under it.
                    aTabelRegel.Add(ruimte.Naam);
                    aTabelRegel.Add("");
                    aTabelRegel.Add(ruimte.Ag.ToString(2));
                    aTabelRegel.Add("");
                    aTabelRegel.Add("");
                    aTabelRegel.Add("");

                    Rapport.NieuweTabelRij(aTabelRegel);
                    // Bolding is done after NieuweTabelRij, with cell indexes 0 to 2 matching the
                    // name, blank and area entries of the row just added.
                    Rapport.MaakCelBold(0);
                    Rapport.MaakCelBold(1);
                    Rapport.MaakCelBold(2);

                    foreach (
                        EPGResultaatRuimteScheiding scheiding in ruimte.Scheidingsconstructies
                    )
                    {
                        aTabelRegel = new List<string>();

                        // One row per separation construction of the room. f gets a ToString
                        // argument of 4, where the other values get 2.
                        aTabelRegel.Add(scheiding.Naam);
                        aTabelRegel.Add(scheiding.HT.ToString(2));
                        aTabelRegel.Add(scheiding.A.ToString(2));
                        aTabelRegel.Add(scheiding.U.ToString(2));
                        aTabelRegel.Add(scheiding.f.ToString(4));
                        // A Ta at or below -100 is shown as an empty cell instead of a number. For
                        // example, Ta = -200 gives "", while Ta = 12.5 is formatted with argument
                        // 1.
                        aTabelRegel.Add(scheiding.Ta > -100 ? scheiding.Ta.ToString(1) : "");
                        Rapport.NieuweTabelRij(aTabelRegel);
                    }
                    // An empty row after each room's constructions separates one room block from
                    // the next.
                    Rapport.LegeTabelRij();
                }
            }

            Rapport.SluitTabel();

            // warmteverlies per ruimte buitenlucht
            aKop = new List<string>();

            // A fresh list is built rather than clearing the old one, so the list already passed
            // to the previous NieuweTabel call is left unchanged. There are nine columns, matched
            // by the nine entries of each room row below.
            aKop.Add("naam\n ");
            aKop.Add("oppervlakte\n[m²]");
            aKop.Add("Φ;V\n[W]");
            aKop.Add("Φ;i\n[W]");
            aKop.Add("q;i\n[dm3/s]");
            aKop.Add("z\n ");
            aKop.Add("Φ;vent\n[W]");
            aKop.Add("q;v\n[dm3/s]");
            aKop.Add("f;v\n ");

            Rapport.NieuweTabel("Warmteverlies buitenlucht", aKop);

            foreach (EPGRekenzone rekenzone in Rekenzones.Values)
            {
                foreach (
                    EPGResultaatRuimte ruimte in rekenzone.Ruimtes
                    .Where(x => x.Ag > 0)
                )
                {
                    List<string> aTabelRegel = new List<string>();

                    aTabelRegel.Add(ruimte.Naam);
                    aTabelRegel.Add(ruimte.Ag.ToString(2));
                    // Q_V, Phi_i and Phi_vent are per-month collections, and each is summed here
                    // with LINQ Sum into one figure; an empty collection sums to 0. qi, z, qv and
                    // fv are single values per room.
                    aTabelRegel.Add(ruimte.Q_V.Sum().ToString(2));
                    aTabelRegel.Add(ruimte.Phi_i.Sum().ToString(2));
                    aTabelRegel.Add(ruimte.qi.ToString(4));
                    aTabelRegel.Add(ruimte.z.ToString(1));
                    aTabelRegel.Add(ruimte.Phi_vent.Sum().ToString(2));
                    aTabelRegel.Add(ruimte.qv.ToString(4));
                    aTabelRegel.Add(ruimte.fv.ToString(4));

                    Rapport.NieuweTabelRij(aTabelRegel);
                }
            }
            Rapport.SluitTabel();


            // Maandelijks warmteverlies per ruimte
            foreach (EPGRekenzone rekenzone in Rekenzones.Values)
            {
                foreach (
                    EPGResultaatRuimte ruimte in
                    rekenzone.Ruimtes.Where(x => x.Ag > 0)
                )
                {
                    // Each room gets its own table, so the header list is rebuilt inside the loop
                    // and the table title carries the room name.
                    aKop = new List<string>();

                    aKop.Add("maand");
                    aKop.Add("Q;T\n[MJ]");
                    aKop.Add("Q;V\n[MJ]");
                    aKop.Add("Q;i\n[MJ]");
                    aKop.Add("Q;vent\n[MJ]");
                    aKop.Add("Φ;T;hoog\n[W]");
                    aKop.Add("Φ;T;laag\n[W]");
                    aKop.Add("H;T\n[W/K]");

                    Rapport.NieuweTabel("Warmteverlies " + ruimte.Naam, aKop);

                    // Maandelijks warmteverlies
                    for (int m = 0; m < 12; m++)
                    {
                        // m runs from 0 to 11 and indexes cEPGMaand and all seven monthly series
                        // of the room. Each of them must hold at least twelve entries, or the
                        // indexer throws.
                        List<string> aMaandelijks = new List<string>();

                        aMaandelijks.Add(cEPGMaand[m]);
                        aMaandelijks.Add(ruimte.Q_T[m].ToString(2));
                        aMaandelijks.Add(ruimte.Q_V[m].ToString(2));
                        aMaandelijks.Add(ruimte.Phi_i[m].ToString(2));
                        aMaandelijks.Add(ruimte.Phi_vent[m].ToString(2));
                        aMaandelijks.Add(ruimte.Phi_T_hoog[m].ToString(2));
                        aMaandelijks.Add(ruimte.Phi_T_laag[m].ToString(2));
                        aMaandelijks.Add(ruimte.H_T[m].ToString(2));

                        Rapport.NieuweTabelRij(aMaandelijks);
                    }
                    // The table is closed per room, so the report gets one monthly table for every
                    // room with Ag above zero.
                    Rapport.SluitTabel();
                }
            }
        }

        /// <summary>
        /// Genereert bestand met overzicht van de object-ids per soort
        /// </summary>
        private void GenereerObjectOverzichtRalviTia()
        {
            // Nine buckets, one per output section. An instance lands in at most one of them,
            // because the checks below form a single else-if chain.
            List<string> aInstallatie = new List<string>();
            List<string> aRuimte = new List<string>();
            List<string> aConstructie = new List<string>();
            List<string> aDaken = new List<string>();
            List<string> aVloeren = new List<string>();
            List<string> aKozijnen = new List<string>();
            List<string> aAktiviteiten = new List<string>();
            List<string> aPersonen = new List<string>();
            List<string> aApparaten = new List<string>();

            DhBasisGuidLijst instanties = mGebouwmodel.GeefAlleInstanties();

            for (int i = 0; i < instanties.Count; i++)
            {
                // A new ModelOpbouw is made for each instance. It is used only for the
                // IsLineaireKoudebrug, IsPerimeterVloer, IsInstallatie, IsZonneboiler and
                // IsDoucheWTW checks.
                ModelOpbouw modelOpbouw = new ModelOpbouw(this.Gebouwmodel);

                string aanduiding = RegelgevingDataExtractor.GeefInstantieAanduiding(this.Gebouwmodel, instanties[i]);
                DhDbKlasseEnum klasse = this.Gebouwmodel.GeefInstantieType(instanties[i]);

                // Line format is class, label, instance id, source id, then every part-object id.
                // For example, an instance with two part objects gives "DhConstruction: <label> -
                // <id> | <bronId> | <deelId1> | <deelId2>".
                string aanduidingEnObjectIds = klasse.ToString() + ": " + aanduiding + " - " + instanties[i].ToString()
                    + " | " + this.Gebouwmodel.GeefInstantieBronId(instanties[i]).ToString();

                foreach (Guid objectId in this.Gebouwmodel.GeefInstantieDeelObjectIds(instanties[i]))
                {
                    aanduidingEnObjectIds += " | " + objectId.ToString();
                }

                // Rooms, calculation zones and usage functions are tested first, so an instance
                // that would also match a later test is still listed under Ruimtes.
                if (RegelgevingDataExtractor.IsRuimte(this.Gebouwmodel, instanties[i]) || RegelgevingDataExtractor.IsRekenzone(Gebouwmodel, instanties[i]) || RegelgevingDataExtractor.IsGebruiksfunctie(this.Gebouwmodel, instanties[i]))
                {
                    aRuimte.Add(aanduidingEnObjectIds);
                }
                else if (RegelgevingDataExtractor.IsRekenconstructie(this.Gebouwmodel, instanties[i]))
                {
                    // Label tests run in the order kozijn, dak, vloer on the lowercased label, and
                    // the first match wins. A label such as "Dakvloer" becomes "dakvloer",
                    // contains "dak" and goes to Daken, not Vloeren.
                    if (aanduiding.ToLower().Contains("kozijn"))
                    {
                        aKozijnen.Add(aanduidingEnObjectIds);
                    }
                    else if (aanduiding.ToLower().Contains("dak"))
                    {
                        aDaken.Add(aanduidingEnObjectIds);
                    }
                    else if (aanduiding.ToLower().Contains("vloer"))
                    {
                        aVloeren.Add(aanduidingEnObjectIds);
                    }
                    else
                    {
                        aConstructie.Add(aanduidingEnObjectIds);
                    }
                }
                else if (modelOpbouw.IsLineaireKoudebrug(instanties[i]))
                {
                    // Instances for which IsLineaireKoudebrug holds are written in the Kozijnen
                    // section.
                    aKozijnen.Add(aanduidingEnObjectIds);
                }
                else if (modelOpbouw.IsPerimeterVloer(instanties[i]))
                {
                    aVloeren.Add(aanduidingEnObjectIds);
                }
                else if (CYMELIA.GebouwModelDataExtractor.IsInstallatieConstructie(this.Gebouwmodel, instanties[i]))
                {
                    // Four separate checks all feed aInstallatie. They are tried in this order,
                    // and only after the room, rekenconstructie, koudebrug and perimeter checks
                    // have all failed.
                    aInstallatie.Add(aanduidingEnObjectIds);
                }
                else if (modelOpbouw.IsInstallatie(instanties[i]))
                { 
                    aInstallatie.Add(aanduidingEnObjectIds);
                }

                else if (modelOpbouw.IsZonneboiler(instanties[i]))
                {
                    aInstallatie.Add(aanduidingEnObjectIds);
                }

                else if (modelOpbouw.IsDoucheWTW(instanties[i]))
                {
                    aInstallatie.Add(aanduidingEnObjectIds);
                }

                else if (klasse == DhDbKlasseEnum.DhConstruction)
                {
                    // DhConstruction instances not caught by IsRekenconstructie get the same
                    // kozijn/dak/vloer label split as above.
                    if (aanduiding.ToLower().Contains("kozijn"))
                    {
                        aKozijnen.Add(aanduidingEnObjectIds);
                    }
                    else if (aanduiding.ToLower().Contains("dak"))
                    {
                        aDaken.Add(aanduidingEnObjectIds);
                    }
                    else if (aanduiding.ToLower().Contains("vloer"))
                    {
                        aVloeren.Add(aanduidingEnObjectIds);
                    }
                    else
                    {
                        aConstructie.Add(aanduidingEnObjectIds);
                    }
                }

                else if (RegelgevingDataExtractor.IsApparaat(this.Gebouwmodel, instanties[i]) || RegelgevingDataExtractor.IsVerlichting(this.Gebouwmodel, instanties[i]))
                {
                    // Apparaat and Verlichting both go to Apparaten. This test comes after the
                    // DhConstruction class test, so a DhConstruction instance never reaches it.
                    aApparaten.Add(aanduidingEnObjectIds);
                }
                else if (klasse == DhDbKlasseEnum.DhActivity)
                {
                    aAktiviteiten.Add(aanduidingEnObjectIds);
                }
                else if (klasse == DhDbKlasseEnum.DhOccupancy)
                {
                    aPersonen.Add(aanduidingEnObjectIds);
                }
                else if (klasse == DhDbKlasseEnum.DhElement)
                {
                    // A DhElement whose label matches none of these three tests is added to no
                    // list and never appears in the file. The same holds for a SetElement for
                    // which neither IsBadkuip nor IsDouchebak holds, and for any class that is not
                    // tested at all.
                    if (aanduiding.ToLower().Contains("glas") || aanduiding.ToLower().Contains("beglazing"))
                    {
                        aKozijnen.Add(aanduidingEnObjectIds);
                    }
                    else if (aanduiding.ToLower().Contains("compressiekoelmachine"))
                    {
                        aInstallatie.Add(aanduidingEnObjectIds);
                    }
                    else if (RegelgevingDataExtractor.IsToiletcombinatie(Gebouwmodel, instanties[i]))
                    {
                        aApparaten.Add(aanduidingEnObjectIds);
                    }
                }
                else if (klasse == DhDbKlasseEnum.SetElement)
                {
                    if (RegelgevingDataExtractor.IsBadkuip(Gebouwmodel, instanties[i]) || RegelgevingDataExtractor.IsDouchebak(Gebouwmodel, instanties[i]))
                    {
                        aApparaten.Add(aanduidingEnObjectIds);
                    }
                }
            }

            // Sorting uses the default string comparer. Since every line starts with the class
            // name, entries end up grouped by class and then ordered by label within each section.
            aInstallatie.Sort();
            aRuimte.Sort();
            aConstructie.Sort();
            aDaken.Sort();
            aVloeren.Sort();
            aKozijnen.Sort();
            aAktiviteiten.Sort();
            aPersonen.Sort();
            aApparaten.Sort();

            System.IO.StreamWriter writer;

            // FileMode.Create replaces an existing file of that name. The folder itself must
            // already exist, since FileStream does not create directories.
            writer = new System.IO.StreamWriter(new System.IO.FileStream("E:\\temp\\ralvitia\\objectids.txt", System.IO.FileMode.Create));
            // Sections are written in a fixed order that differs from the order in which the lists
            // are declared. Each section is a "===" heading, then its lines, then a blank line,
            // except after the last section.
            writer.WriteLine("=== Installatiesystemen");
            foreach (string text in aInstallatie)
            {
                writer.WriteLine(text);
            }
            writer.WriteLine();
            writer.WriteLine("=== Ruimtes");
            foreach (string text in aRuimte)
            {
                writer.WriteLine(text);
            }
            writer.WriteLine();
            writer.WriteLine("=== Vloeren");
            foreach (string text in aVloeren)
            {
                writer.WriteLine(text);
            }
            writer.WriteLine();
            writer.WriteLine("=== Daken");
            foreach (string text in aDaken)
            {
                writer.WriteLine(text);
            }
            writer.WriteLine();
            // The Wanden section holds aConstructie, which means every construction whose label
            // matched none of kozijn, dak or vloer.
            writer.WriteLine("=== Wanden");
            foreach (string text in aConstructie)
            {
                writer.WriteLine(text);
            }
            writer.WriteLine();
            writer.WriteLine("=== Kozijnen");
            foreach (string text in aKozijnen)
            {
                writer.WriteLine(text);
            }
            writer.WriteLine();
            writer.WriteLine("=== Aktiviteiten");
            foreach (string text in aAktiviteiten)
            {
                writer.WriteLine(text);
            }
            writer.WriteLine();
            writer.WriteLine("=== Personen");
            foreach (string text in aPersonen)
            {
                writer.WriteLine(text);
            }
            writer.WriteLine();
            writer.WriteLine("=== Apparaten");
            foreach (string text in aApparaten)
            {
                writer.WriteLine(text);
            }
            // Close flushes the buffered text to the file and releases it. Until then, the file
            // may be incomplete.
            writer.Close();
        }

        #endregion
    }
}
