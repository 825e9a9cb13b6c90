/*
 * Builds the tap-water, cooling and heating sections of the survey form as bordered tables. Each
 * answer is a choice text made by MaakKeuzeTekst from a flag and a label, with the flag derived
 * from an EPG result. MaakTabellenTapwater adds one chapter per tap-water system, at most two; the
 * heating and cooling builders only return their tables. Every builder sizes its table for a fixed
 * row count, sets zero cell spacing, borders and row heights, and writes a heading row. It then
 * fills rows through a running row index, using RowSpan to merge a question label over its option
 * rows.
 */
using LorsaLin;
using AlbeNia;
using Regelgeving.Common;
using Regelgeving.NEN7120Data;
using Regelgeving.NEN8088;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Regelgeving.NEN7120
{
    public partial class Opnameformulier
    {
        #region Eigenschappen

        /// <summary>
        /// Maakt de rapportage tabel voor de warmte tapwater gegevens.
        /// </summary>
        TabelElement MaakTabelTapwater(int SysteemNr, EPGResultaatTapwaterSysteem TapSysteem, int AantalSystemen)
        {
            // Seven rows: one heading, two for the generator location and four for the
            // installation type. System 1 adds two rows for the number of systems, giving nine.
            int nrRijen = 7;

            if (SysteemNr == 1)
                nrRijen = 9;

            TabelElement tabel = new TabelElement(nrRijen, 2);
            tabel.CelSpacing = new Eenheid(0, EenheidTypeEnum.Millimeter);
            tabel.Randen.Alle = cTabelRandLijn;
            tabel.Kolommen[0].Breedte = new Eenheid(70, EenheidTypeEnum.Millimeter);

            foreach (TabelRijKolomElement kolom in tabel.Kolommen)
                kolom.Randen.Rechts = cTabelRandLijn;
            foreach (TabelRijElement rij in tabel.Rijen)
                rij.Hoogte = cEnkeleRijHoogte;

            // The preferred generator may be null; in that case warmteDerden below stays false.
            EPGResultaatTapwaterOpwekker preferenteOpwekker = Hulpfuncties.BepaalPreferenteOpwekkerTapwater(TapSysteem);
            EPGResultaatTapwaterOpwekker additioneleOpwekker = Hulpfuncties.BepaalAdditioneleOpwekkerTapwater(TapSysteem);

            int rijIdx = 0;

            {
                // The first system gets the general section title, and later systems get a
                // numbered title such as "Warmtapwater systeem 2".
                TekstElement tekst = new TekstElement(SysteemNr == 1 ? "Tapwaterverwarming" : string.Format("Warmtapwater systeem {0}", SysteemNr), cFontKop3);
                MaakTabelRij(tabel, rijIdx, tekst);
            }

            if (SysteemNr == 1)
            {
                MaakTabelRij(tabel, ++rijIdx, "Aantal warm tapwatersystemen", 
                    MaakKeuzeTekst(AantalSystemen == 1, "Één"));
                // Merges the label cell down over the "Twee" row that follows, so the empty label
                // written there is covered.
                tabel.Cellen[rijIdx, 0].RowSpan = 2;
                MaakTabelRij(tabel, ++rijIdx, "", 
                    MaakKeuzeTekst(AantalSystemen == 2, "Twee"));
            }

            // Exactly one of the two location rows is checked, because they use voorHeleWoning and
            // its negation.
            bool voorHeleWoning = Hulpfuncties.IsTapwaterSysteemVoorHeleWoning(TapSysteem);
            bool warmteDerden = false;
            if (preferenteOpwekker != null)
                warmteDerden = preferenteOpwekker.Energiedrager == EnergiedragerEnum.Warmte;

            MaakTabelRij(tabel, ++rijIdx, string.Format("Warm tapwater opwekker systeem {0}", SysteemNr), 
                MaakKeuzeTekst(voorHeleWoning, "Voor badkamer/hele woning"));
            tabel.Cellen[rijIdx, 0].RowSpan = 2;
            MaakTabelRij(tabel, ++rijIdx, "", 
                MaakKeuzeTekst(!voorHeleWoning, "Voor keuken"));

            // An individual system counts as a complete appliance with zero or one generator and
            // as a composite appliance with more than one. For example, Individueel with two
            // generators checks only "Individueel samengesteld toestel".
            MaakTabelRij(tabel, ++rijIdx, "Type installatie", 
                MaakKeuzeTekst(TapSysteem.Individueel && !(TapSysteem.Opwekkers.Count > 1), "Individueel compleet toestel"));
            // The label spans the four installation-type rows written next.
            tabel.Cellen[rijIdx, 0].RowSpan = 4;
            MaakTabelRij(tabel, ++rijIdx, "", 
                MaakKeuzeTekst(TapSysteem.Individueel && (TapSysteem.Opwekkers.Count > 1), "Individueel samengesteld toestel"));
            // "Collectief" requires a non-individual system whose preferred generator does not
            // deliver heat from third parties. "Warmtelevering derden" depends only on that
            // generator's energy carrier.
            MaakTabelRij(tabel, ++rijIdx, "", 
                MaakKeuzeTekst(!TapSysteem.Individueel && !warmteDerden, "Collectief"));
            MaakTabelRij(tabel, ++rijIdx, "", 
                MaakKeuzeTekst(warmteDerden, "Warmtelevering derden"));

            return tabel;
        }

        /// <summary>
        /// Adds one chapter to the form for each of the first two tap-water systems; with no
        /// systems, nothing is added.
        /// </summary>
        void MaakTabellenTapwater(Document Formulier, EPGResultaat ResultaatEpg)
        {
            // The capped count is also passed on as the number of systems. With three systems it
            // is 2, so "Twee" is checked.
            int sysChecked = Math.Min(2, ResultaatEpg.Tapwater.Systemen.Count);
            for (int i = 0; i < sysChecked; i++)
            {
                EPGResultaatTapwaterSysteem Systeem = ResultaatEpg.Tapwater.Systemen[i];

                HoofdstukElement hfdst = new HoofdstukElement();
                hfdst.PaginaInstelling = cPaginaInstellingen;


                // The table is given the 1-based system number, so the first system triggers the
                // extra rows about the number of systems.
                hfdst.Elementen.Add(MaakTabelTapwater(i + 1, Systeem, sysChecked));
                // Two empty lines separate each table from the next inside the chapter.
                hfdst.Elementen.Add(LeegElement.LegeRegel);
                hfdst.Elementen.Add(LeegElement.LegeRegel);
                hfdst.Elementen.Add(MaakTabelTapwaterOpwekker(Systeem));
                hfdst.Elementen.Add(LeegElement.LegeRegel);
                hfdst.Elementen.Add(LeegElement.LegeRegel);
                hfdst.Elementen.Add(MaakTabelTapwaterDistributie(Systeem));

                // Each chapter gets its own page settings, so every system starts as a separate
                // chapter of the form.
                Formulier.Elementen.Add(hfdst);
            }
        }

        /// <summary>
        /// Writes the cooling section with fixed answers that do not depend on any result data.
        /// "Nee" is checked for cooling and every other option is left unchecked.
        /// </summary>
        TabelElement MaakTabelKoeling()
        {
            // Seven rows fit the heading plus three questions with two option rows each.
            TabelElement tabel = new TabelElement(7, 2);
            tabel.CelSpacing = new Eenheid(0, EenheidTypeEnum.Millimeter);
            tabel.Randen.Alle = cTabelRandLijn;
            tabel.Kolommen[0].Breedte = new Eenheid(70, EenheidTypeEnum.Millimeter);

            foreach (TabelRijKolomElement kolom in tabel.Kolommen)
                kolom.Randen.Rechts = cTabelRandLijn;
            foreach (TabelRijElement rij in tabel.Rijen)
                rij.Hoogte = cEnkeleRijHoogte;
            // Row 4 gets double height. With two rows per question it holds the second generator
            // option, which has the long ground-cooling text.
            tabel.Rijen[4].Hoogte = cDubbeleRijHoogte;

            int rijIdx = 0;

            {
                TekstElement tekst = new TekstElement("Koeling", cFontKop3);
                MaakTabelRij(tabel, rijIdx, tekst);
            }

            MaakTabelKeuzeRij(tabel, ref rijIdx, "Wordt de woning gekoeld?", 
                MaakKeuzeTekst(false, "Ja"),
                MaakKeuzeTekst(true, "Nee"));
            MaakTabelKeuzeRij(tabel, ref rijIdx, "Koudeopwekker", 
                MaakKeuzeTekst(false, "Compressiekoelmachine (elektrisch)"),
                MaakKeuzeTekst(false, "Bodemkoeling (alleen mogelijk indien er een warmtepomp voor ruimteverwarming aanwezig is)"));
            MaakTabelKeuzeRij(tabel, ref rijIdx, "Koelmachine ook voor ruimteverwarming?", 
                MaakKeuzeTekst(false, "Ja"),
                MaakKeuzeTekst(false, "Nee"));

            return tabel;
        }

        /// <summary>
        /// The option flags are only filled when there is exactly one heating system, its type is
        /// not Geen and it has exactly one emission system. Otherwise every emission option stays
        /// unchecked.
        /// </summary>
        TabelElement MaakTabelVerwarmingAfgifte(EPGResultaat ResultaatEpg)
        {
            EPGResultaatVerwarmingSysteem vwSysteem = null;
            bool radiator = false;
            bool vloerVerwarming = false;
            bool luchtVerwarming = false;
            bool individueleRegeling = false;

            if (ResultaatEpg.Verwarming.Systemen.Count == 1)
            {
                vwSysteem = ResultaatEpg.Verwarming.Systemen[0];

                if (vwSysteem.SysteemType != VerwarmingssysteemEnum.Geen && vwSysteem.Afgiftesystemen.Count == 1)
                {
                    EPGResultaatVerwarmingAfgifte afgifte = vwSysteem.Afgiftesystemen[0];

                    // Several emission types can be listed, so more than one option may end up
                    // checked. Types not named in the switch set no flag.
                    foreach (WarmteAfgifteEnum type in afgifte.AfgifteTypes)
                    {
                        switch (type)
                        {
                            case WarmteAfgifteEnum.Natteleidingenplafond:
                            case WarmteAfgifteEnum.Natteleidingenvloer:
                            case WarmteAfgifteEnum.Natteleidingenwand:
                            case WarmteAfgifteEnum.Natteleidingenwand_luchtspouw:
                            case WarmteAfgifteEnum.Natteleidingenwand_metalenafschot:
                            case WarmteAfgifteEnum.Natteleidingenwand_niet_luchtspouw:
                                vloerVerwarming = true;
                                break;
                            case WarmteAfgifteEnum.AKOPlafond:
                            case WarmteAfgifteEnum.NatteElementenPlafond:
                            case WarmteAfgifteEnum.NatteElementenVloer:
                            case WarmteAfgifteEnum.Radiator_convector:
                            case WarmteAfgifteEnum.lage_temperatuur_radiatoren:
                            case WarmteAfgifteEnum.comfortconvector:
                            case WarmteAfgifteEnum.convectorunit:
                            case WarmteAfgifteEnum.warmwaterradiator:
                            case WarmteAfgifteEnum.hoogwaardige_warmwaterradiator:
                                radiator = true;
                                break;
                            case WarmteAfgifteEnum.Luchtverwarming:
                                luchtVerwarming = true;
                                break;
                        }
                    }

                    individueleRegeling = afgifte.IndividueleRegeling;
                }
            }

            // Six rows: one heading, three emission options and two control options.
            TabelElement tabel = new TabelElement(6, 2);
            tabel.CelSpacing = new Eenheid(0, EenheidTypeEnum.Millimeter);
            tabel.Randen.Alle = cTabelRandLijn;
            tabel.Kolommen[0].Breedte = new Eenheid(70, EenheidTypeEnum.Millimeter);

            foreach (TabelRijKolomElement kolom in tabel.Kolommen)
                kolom.Randen.Rechts = cTabelRandLijn;
            foreach (TabelRijElement rij in tabel.Rijen)
                rij.Hoogte = cEnkeleRijHoogte;

            int rijIdx = 0;

            {
                TekstElement tekst = new TekstElement("Afgiftesysteem en regeling", cFontKop3);
                MaakTabelRij(tabel, rijIdx, tekst);
            }

            MaakTabelRij(tabel, ++rijIdx, "Afgiftesysteem", 
                MaakKeuzeTekst(radiator, "Radiatoren"));
            tabel.Cellen[rijIdx, 0].RowSpan = 3;
            MaakTabelRij(tabel, ++rijIdx, "", 
                MaakKeuzeTekst(vloerVerwarming, "Vloerverwarming/wandverwarming"));
            MaakTabelRij(tabel, ++rijIdx, "", 
                MaakKeuzeTekst(luchtVerwarming, "Luchtverwarming"));
            // Both control rows stay unchecked when there is no single system or its type is Geen.
            // A single system with several emission systems keeps individueleRegeling false, so
            // "Niet geregeld" is checked.
            MaakTabelRij(tabel, ++rijIdx, "Regeling warmte-afgifte", 
                MaakKeuzeTekst(vwSysteem != null && vwSysteem.SysteemType != VerwarmingssysteemEnum.Geen && individueleRegeling, "Geregeld"));
            tabel.Cellen[rijIdx, 0].RowSpan = 2;
            MaakTabelRij(tabel, ++rijIdx, "", 
                MaakKeuzeTekst(vwSysteem != null && vwSysteem.SysteemType != VerwarmingssysteemEnum.Geen && !individueleRegeling, "Niet geregeld"));

            return tabel;
        }

        /// <summary>
        /// Derives the distribution answers from the single distribution system of a single heating
        /// system. Name and execution are compared in lower case against fixed Dutch texts, and any
        /// text that matches nothing leaves the defaults false.
        /// </summary>
        TabelElement MaakTabelVerwarmingDistributie(EPGResultaat ResultaatEpg)
        {
            bool verdelers = false;
            bool verdelersGeisoleerd = false;
            bool incidenteelNietVerwarm = false; // Zijn er leidingen en/of kanalen onverwarmde ruimten/buiten gebouw
            bool incidenteelImperfections = false; // Indien ja, zijn deze volledig geïsoleerd
            bool inblaas = false;
            bool inblaasGevel = false;
            bool extraPomp = false;
            bool extraPompPompregeling = false;

            if (ResultaatEpg.Verwarming.Systemen.Count == 1)
            {
                if (ResultaatEpg.Verwarming.Systemen[0].Distributiesystemen.Count == 1)
                {
                    EPGResultaatVerwarmingDistributie distr = ResultaatEpg.Verwarming.Systemen[0].Distributiesystemen[0];

                    string distrNaam = distr.Naam.ToLower();
                    string distrUitvoering = distr.Uitvoering.ToLower();

                    if (distrNaam == "leidingen langs gevels")
                    {
                        verdelers = false;
                    }
                    else if (distrNaam == "ongeïsoleerde verdeler/verzamelaar")
                    {
                        verdelers = true;
                        verdelersGeisoleerd = false;
                    }
                    else if (distrNaam == "verdeler/verzamelaar")
                    {
                        verdelers = true;
                        verdelersGeisoleerd = true;
                    }
                    else if (distrNaam == "centrale inblaas")
                    {
                        inblaas = true;
                        inblaasGevel = false;
                    }
                    else if (distrNaam == "gevel inblaas")
                    {
                        inblaas = false;
                        inblaasGevel = true;
                        // For facade supply this sets the insulation answer from the execution,
                        // but the execution checks below can overwrite it.
                        if (distrUitvoering == "geïsoleerde luchtkanalen")
                        {
                            incidenteelImperfections = true;
                        }
                        else
                        {
                            incidenteelImperfections = false;
                        }
                    }

                    // The "ongeïsoleerde leidingen" test must come before "geïsoleerde leidingen"
                    // because the second text is contained in the first. For example,
                    // "ongeïsoleerde leidingen" matches the first Contains and answers "Nee" to
                    // insulation; reversing the order would answer "Ja".
                    if (distrUitvoering == "leidingen in verwarmde ruimte")
                    {
                        // alles is uit
                        incidenteelNietVerwarm = false;
                    }
                    else if (distrUitvoering.Contains("ongeïsoleerde leidingen"))
                    {
                        incidenteelNietVerwarm = true;
                        incidenteelImperfections = false;
                    }
                    else if (distrUitvoering.Contains("geïsoleerde leidingen") || distrUitvoering.Contains("luchtkanalen"))
                    {
                        incidenteelNietVerwarm = true;
                        incidenteelImperfections = true;
                    }
                }
            }

            // The 18 rows are one heading, eleven for the five questions (one per option, the
            // insulation question having three), three for pump power and three for the extra
            // pump. Column 4 is narrow because it only holds the unit "W".
            TabelElement tabel = new TabelElement(18, 5);
            tabel.CelSpacing = new Eenheid(0, EenheidTypeEnum.Millimeter);
            tabel.Randen.Alle = cTabelRandLijn;
            tabel.Kolommen[0].Breedte = new Eenheid(63, EenheidTypeEnum.Millimeter);
            tabel.Kolommen[2].Breedte = new Eenheid(25, EenheidTypeEnum.Millimeter);
            tabel.Kolommen[3].Breedte = new Eenheid(25, EenheidTypeEnum.Millimeter);
            tabel.Kolommen[4].Breedte = new Eenheid(7, EenheidTypeEnum.Millimeter);

            foreach (TabelRijKolomElement kolom in tabel.Kolommen)
                kolom.Randen.Rechts = cTabelRandLijn;
            foreach (TabelRijElement rij in tabel.Rijen)
                rij.Hoogte = cEnkeleRijHoogte;

            // Styles per column for rows built from a list of strings: label columns get the
            // header style and value columns the standard style.
            List<TabelCelStijl> stijlen = new List<TabelCelStijl> { cCelStijlHeader, cCelStijlStandaard,
                cCelStijlHeader, cCelStijlStandaard, cCelStijlHeader
            };

            int rijIdx = 0;

            {
                TekstElement tekst = new TekstElement("Distributie", cFontKop3);
                MaakTabelRij(tabel, rijIdx, tekst);
            }

            MaakTabelKeuzeRij(tabel, ref rijIdx, "Zijn er verdelers/verzamelaars t.b.v. distributie van warmte?", MaakKeuzeTekst(verdelers, "Ja"), MaakKeuzeTekst(!verdelers, "Nee"));
            MaakTabelKeuzeRij(tabel, ref rijIdx, "Indien er verdelers/verzamelaars aanwezig zijn, zijn deze volledig geïsoleerd?", MaakKeuzeTekst(verdelers & verdelersGeisoleerd, "Ja"), MaakKeuzeTekst(verdelers && !verdelersGeisoleerd, "Nee"));
            MaakTabelKeuzeRij(tabel, ref rijIdx, "Zijn er leidingen en/of kanalen in onverwarmde ruimten of buiten het gebouw (op eigen perceel)?", MaakKeuzeTekst(incidenteelNietVerwarm, "Ja"), MaakKeuzeTekst(!incidenteelNietVerwarm, "Nee"));
            // "N.v.t." is checked when there are no pipes or ducts outside the heated zone. In
            // that case the Ja and Nee rows are both unchecked, because each requires
            // incidenteelNietVerwarm.
            MaakTabelKeuzeRij(tabel, ref rijIdx, "Indien leidingen, kanalen in onverwarmde ruimten of buiten gebouw aanwezig zijn, zijn deze volledig geïsoleerd?", MaakKeuzeTekst(incidenteelNietVerwarm & incidenteelImperfections, "Ja"), MaakKeuzeTekst(incidenteelNietVerwarm && !incidenteelImperfections, "Nee"), MaakKeuzeTekst(!incidenteelNietVerwarm, "N.v.t."));
            MaakTabelKeuzeRij(tabel, ref rijIdx, "Inblaasrichting (in geval van luchtverwarming)", MaakKeuzeTekst(inblaas, "Kernzijdig"), MaakKeuzeTekst(inblaasGevel, "Gevelzijdig"));

            // Pump power is always reported as the flat-rate value; the declared-power option is
            // written unchecked with empty fields.
            MaakTabelRij(tabel, ++rijIdx, "Pompvermogen [W]", MaakKeuzeTekst(true, "Forfaitair"));
            tabel.Cellen[rijIdx, 0].RowSpan = 3;
            MaakTabelRij(tabel, ++rijIdx, new List<string> { "", MaakKeuzeTekst(false,"Via gecontroleerde verklaring"), "Vermogen", "", "W" }, stijlen);
            // The declaration option spans its own row and the following "Nr. verklaring" row, so
            // the value and number fields sit beside one choice.
            tabel.Cellen[rijIdx, 1].RowSpan = 2;
            MaakTabelRij(tabel, ++rijIdx, new List<string> { "", "", "Nr. verklaring", "" }, stijlen);

            // extraPomp and extraPompPompregeling are never set true above, so of these three rows
            // only "Nee" ends up checked.
            MaakTabelRij(tabel, ++rijIdx, "Extra pomp (in geval van vloer/wandverwarming of warmtepomp)", MaakKeuzeTekst(extraPomp, "Ja"), MaakKeuzeTekst(extraPomp & extraPompPompregeling, "Pompregeling"));
            tabel.Cellen[rijIdx, 0].RowSpan = 3;
            // "Ja" spans two rows so that the two pump-control options can sit beside it in column
            // 2.
            tabel.Cellen[rijIdx, 1].RowSpan = 2;
            MaakTabelRij(tabel, ++rijIdx, "", "", MaakKeuzeTekst(extraPomp && !extraPompPompregeling, "Geen pompregeling"));
            MaakTabelRij(tabel, ++rijIdx, "", MaakKeuzeTekst(!extraPomp, "Nee"));

            return tabel;
        }

        /// <summary>
        /// The location is read from the first generator of the first heating system only. It stays
        /// null when either list is empty, and then neither location row is checked.
        /// </summary>
        TabelElement MaakTabelVerwarmingToestelPlaats(EPGResultaat ResultaatEpg)
        {
            bool? toestelBinnenEPC = null;

            if (ResultaatEpg.Verwarming.Systemen.Count > 0 &&
                ResultaatEpg.Verwarming.Systemen[0].Opwekkers.Count > 0)
                toestelBinnenEPC = ResultaatEpg.Verwarming.Systemen[0].Opwekkers[0].BinnenEPCschil;

            // Three rows: the heading and the two location options. Only column 0 gets a right
            // border here.
            TabelElement tabel = new TabelElement(3, 2);
            tabel.CelSpacing = new Eenheid(0, EenheidTypeEnum.Millimeter);
            tabel.Randen.Alle = cTabelRandLijn;
            tabel.Kolommen[0].Breedte = new Eenheid(50, EenheidTypeEnum.Millimeter);

            tabel.Kolommen[0].Randen.Rechts = cTabelRandLijn;

            foreach (var rij in tabel.Rijen)
                rij.Hoogte = cEnkeleRijHoogte;

            int rijIdx = 0;

            {
                TekstElement tekst = new TekstElement("Collectief en warmtelevering derden", cFontKop3);
                MaakTabelRij(tabel, rijIdx, tekst);
            }

            MaakTabelRij(tabel, ++rijIdx, "Plaats toestel", MaakKeuzeTekst(toestelBinnenEPC != null && toestelBinnenEPC.Value, "Binnen de thermische schil"));
            tabel.Cellen[rijIdx, 0].RowSpan = 2;
            MaakTabelRij(tabel, ++rijIdx, "", MaakKeuzeTekst(toestelBinnenEPC != null && !toestelBinnenEPC.Value, "Buiten de thermische schil"));

            return tabel;
        }
        #endregion
    }
}
