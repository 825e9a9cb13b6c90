/*
 * Checks a building model's gebruiksfuncties against area, room-count, storage and outdoor-space
 * rules, and can write the findings as a report. VoldoetGebieden drives one run. It first stores
 * the common function's toilet and bath totals. The verblijfsgebied pass then creates one
 * GebruiksfunctieInfo per function in the shared GebiedenResultaat. The toilet, bath,
 * buitenberging and buitenruimte passes that follow look those entries up by Id and append rows
 * and tests to them. Every pass reads property values through Gebouwmodel and the extractor
 * helpers and adds Rapportage, Warning or Error items to one RegelgevingValidatie.
 * MaakRapportGebieden finally turns the collected tree into up to four tables.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorsaLin;
using DorviNo;
using DhGebouwModel;
using DhObject;
using Regelgeving.Rapportage;
using CYMELIA;

namespace Regelgeving.Gebieden
{
    /// <summary>
    /// Holds the model under test and a result tree that lives as long as the instance. The
    /// instance can run VoldoetGebieden more than once: each call clears the function list and
    /// recomputes the common-function fields. The room and test lists of each entry are rebuilt
    /// inside the toilet pass.
    /// </summary>
    public class Berekening
    {
        #region Fields

        /// <summary>
        /// Passed as the second text argument by the one-dimensional ToevoegenVanMeldigen overload.
        /// The two-dimensional overload passes the section label in that position instead.
        /// </summary>
        private const string GEBIEDENTOETSNAAM      = "Gebieden-toets";
        /// <summary>
        /// Section labels for the validation items. They group items by sub-part, from 41 up to 47,
        /// and every check picks the label of the rule it tests. The 42 label is also used for the
        /// bath count items, next to the 43 label on the per-bath area items.
        /// </summary>
        private const string GEBIEDENONDERDEEL41    = "BB 2012 hoofdstuk 4, afdeling 4.1";
        private const string GEBIEDENONDERDEEL42    = "BB 2012 hoofdstuk 4, afdeling 4.2";
        private const string GEBIEDENONDERDEEL43    = "BB 2012 hoofdstuk 4, afdeling 4.3";
        private const string GEBIEDENONDERDEEL44    = "BB 2012 hoofdstuk 4, afdeling 4.4";
        private const string GEBIEDENONDERDEEL45    = "BB 2012 hoofdstuk 4, afdeling 4.5";
        private const string GEBIEDENONDERDEEL46    = "BB 2012 hoofdstuk 4, afdeling 4.6";
        private const string GEBIEDENONDERDEEL47    = "BB 2012 hoofdstuk 4, afdeling 4.7";
        /// <summary>
        /// Backing field for GebiedenResultaat. It stays null until the property getter first runs,
        /// and it is never reset afterwards, so later runs reuse the same object.
        /// </summary>
        private GebiedenResultaat         mGebiedenResultaat;
        /// <summary>
        /// Chapter title that MaakRapportGebieden passes to NieuwHoofdstuk before writing any
        /// table.
        /// </summary>
        private const string cBerekeningNaam = "Gebieden";
        #endregion

        #region Constructors
        /// <summary>
        /// Leaves Gebouwmodel unset. A caller must assign a model before VoldoetGebieden, which
        /// throws a DhException while the model is null.
        /// </summary>
        public Berekening()
        {
            Gebouwmodel = null;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Model that every check and helper reads. Only VoldoetGebieden tests it for null.
        /// IsBepalend, GeefRelevanteEigenschappen and the private helpers use it directly.
        /// </summary>
        public DhGebouwModel.DhGebouwModel Gebouwmodel { get; set; }

        /// <summary>
        /// Creates the result object on first access and returns the same instance afterwards, so
        /// all passes and the report in one run read and write one shared tree.
        /// </summary>
        internal GebiedenResultaat GebiedenResultaat
        {
            get
            {
                if (mGebiedenResultaat == null)
                {
                    mGebiedenResultaat = new GebiedenResultaat();
                }
                return mGebiedenResultaat;
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Runs the full check and returns true unless the validation object ends up with entries
        /// in Fouten. The out parameter is a new RegelgevingValidatie on every call, so earlier
        /// results are never mixed in. The passes must keep this order: the first gives the common
        /// totals, the second creates the per-function entries, and the toilet pass resets the
        /// lists the later passes append to.
        /// </summary>
        public bool VoldoetGebieden(RegelgevingRapport Rapport, out RegelgevingValidatie ValidatieResultaten)
        {
            if (Gebouwmodel == null)
            {
                throw new DhException("Er is nog geen gebouwmodel geopend");
            }

            var hoofdstukResultaat = true;

            // A fresh validation object is created on every call, while GebiedenResultaat lives on
            // the instance. Its function list is cleared here, so a second call on the same
            // instance starts from an empty set of entries.
            ValidatieResultaten = new RegelgevingValidatie();
            GebiedenResultaat.Gebruiksfuncties.Clear();

            //afdeling 4.1
            BepaalGemeenschappelijkeHoeveelheden();
            // The same filtered list of functions drives every pass below. The per-function
            // lookups by Id in the later passes rely on each id here having been added by the
            // verblijfsgebied pass. With an empty list, that pass reports one Error and the other
            // passes do nothing.
            var gebruiksfunctieIds = GeefGebruiksfuncties();
            // Must come first among the checks. It adds the GebruiksfunctieInfo entries that the
            // toilet, bath, buitenberging and buitenruimte passes fetch with FirstOrDefault and
            // then use without a null check.
            VoldoenVerblijfsgebiedenVerblijfsruimten(gebruiksfunctieIds, ValidatieResultaten);

            //afdeling 4.2
            VoldoetAantalAanwezigheidToiletruimten(gebruiksfunctieIds, ValidatieResultaten);

            //afdeling 4.3
            VoldoetAantalAanwezigheidBadruimten(gebruiksfunctieIds, ValidatieResultaten);

            //afdeling 4.4
            if (IsToegankelijkheidssectorVerplicht(gebruiksfunctieIds, ValidatieResultaten))
            {
                // Reached only when at least one function crossed its threshold in
                // IsToegankelijkheidssectorVerplicht. That method only decides, and adds no items
                // of its own.
                VoldoetAanwezigheidToegankelijkheidssector(gebruiksfunctieIds, ValidatieResultaten);
                VoldoetBereikbaarheidToegankelijkheidssector(ValidatieResultaten);
            }

            //afdeling 4.5
            VoldoetBuitenberging(gebruiksfunctieIds, ValidatieResultaten);

            //afdeling 4.6
            VoldoetBuitenruimte(gebruiksfunctieIds, ValidatieResultaten);

            // The boolean result depends only on Fouten.Count. Items added as Warning or
            // Rapportage do not set hoofdstukResultaat themselves.
            if (ValidatieResultaten.Fouten.Count > 0)
            {
                hoofdstukResultaat = false;
            }

            // The report is optional. A null Rapport still runs every check and fills
            // ValidatieResultaten; only the table output is skipped.
            if (Rapport != null)
            {
                MaakRapportGebieden(ValidatieResultaten, Rapport);
            }

            return hoofdstukResultaat;
        }

        /// <summary>
        /// Finds the common function among the filtered functions. It sums the toilets and baths
        /// over that function's restgebieden into GebiedenResultaat. If several common functions
        /// exist, each one found overwrites the id and both counts, so the last in list order wins.
        /// For example, two restgebieden holding 1 and 2 toilets store 3. A room that
        /// GeefToiletruimten accepts as a badruimte met toilet is also counted by GeefBadruimten
        /// whenever IsBadruimte holds for it.
        /// </summary>
        private void BepaalGemeenschappelijkeHoeveelheden()
        {
            // Cleared first so that a common function found in an earlier run does not survive
            // into a model that no longer has one. The two counts are only overwritten when a
            // common function is found.
            GebiedenResultaat.GemeenschappelijkFunctieAanwezig = false;
            GebiedenResultaat.GemeenschappelijkFunctieId = Guid.Empty;

            var gebruiksfunctieIds = GeefGebruiksfuncties();
            for (var i = 0; i < gebruiksfunctieIds.Count; i++)
            {
                //eerst aantal toiletruimten gemeenschappelijk functie bepalen
                if (RegelgevingDataExtractor.IsGemeenschappelijkeFunctie(Gebouwmodel, gebruiksfunctieIds[i]))
                {
                    GebiedenResultaat.GemeenschappelijkFunctieAanwezig = true;
                    GebiedenResultaat.GemeenschappelijkFunctieId = gebruiksfunctieIds[i];

                    var aantalToiletruimten = 0;
                    var aantalBadruimten = 0;

                    var restgebieden = GeefRestgebieden(gebruiksfunctieIds[i]);
                    for (var j = 0; j < restgebieden.Count; j++)
                    {
                        aantalToiletruimten += GeefToiletruimten(restgebieden[j]).Count;
                        aantalBadruimten += GeefBadruimten(restgebieden[j]).Count;
                    }

                    GebiedenResultaat.AantalGemeenschappelijkeToiletruimten = aantalToiletruimten;
                    GebiedenResultaat.AantalGemeenschappelijkeBadruimten = aantalBadruimten;
                }
            }
        }

        /// <summary>
        /// Returns true when the instance is any kind these checks read: gebruiksfunctie,
        /// verblijfsgebied, verblijfsruimte, toilet, bath, buitenruimte, bergruimte or
        /// buitenberging. The else-if chain stops at the first match, so the result equals an OR of
        /// all the tests. Any other instance, including an unknown id, gives false.
        /// </summary>
        public bool IsBepalend(Guid InstantieId)
        {
            var bepalend = false;
            if (RegelgevingDataExtractor.IsGebruiksfunctie(Gebouwmodel, InstantieId))
            {
                bepalend = true;
            }
            else if (RegelgevingDataExtractor.IsVerblijfsgebied(Gebouwmodel, InstantieId))
            {
                bepalend = true;
            }
            else if (RegelgevingDataExtractor.IsVerblijfsruimte(Gebouwmodel, InstantieId))
            {
                bepalend = true;
            }
            else if (RegelgevingDataExtractor.IsToiletruimte(Gebouwmodel, InstantieId))
            {
                bepalend = true;
            }
            else if (RegelgevingDataExtractor.IsBadruimte(Gebouwmodel, InstantieId))
            {
                bepalend = true;
            }
            else if (RegelgevingDataExtractor.IsBuitenruimte(Gebouwmodel, InstantieId))
            {
                bepalend = true;
            }
            else if (RegelgevingDataExtractor.IsBergruimte(Gebouwmodel, InstantieId)
                || RegelgevingDataExtractor.IsBuitenberging(Gebouwmodel, InstantieId))
            {
                bepalend = true;
            }

            return bepalend;
        }
        #endregion

        #region IRapportage Members

        /// <summary>
        /// Builds the list of property labels shown for an instance, in two independent stages. The
        /// first stage adds labels for a GBO or a gebruiksfunctie. The second adds the area label
        /// for verblijfsgebied, verblijfsruimte, buitenruimte and storage kinds. Toilet and bath
        /// rooms return early with whatever the first stage added, so an instance that matches both
        /// stages can carry labels from each.
        /// </summary>
        public virtual List<string> GeefRelevanteEigenschappen(Guid InstantieId)
        {
            List<string> Eigenschappen = new List<string>();
            if (RegelgevingDataExtractor.IsGBO(Gebouwmodel, InstantieId))
            {
                Eigenschappen.Add("vloeroppervlakte");
            }
            else if (RegelgevingDataExtractor.IsGebruiksfunctie(Gebouwmodel, InstantieId))
            {
                Eigenschappen.Add("gebruiksoppervlakte");
                Eigenschappen.Add("aantal personen");
            }

            if (RegelgevingDataExtractor.IsVerblijfsgebied(Gebouwmodel, InstantieId))
            {
                Eigenschappen.Add("bouwbesluit oppervlakte");
            }
            else if (RegelgevingDataExtractor.IsVerblijfsruimte(Gebouwmodel, InstantieId))
            {
                Eigenschappen.Add("bouwbesluit oppervlakte");
            }
            else if (RegelgevingDataExtractor.IsToiletruimte(Gebouwmodel, InstantieId))
            {
                return Eigenschappen;
            }
            else if (RegelgevingDataExtractor.IsBadruimte(Gebouwmodel, InstantieId))
            {
                return Eigenschappen;
            }
            else if (RegelgevingDataExtractor.IsBuitenruimte(Gebouwmodel, InstantieId))
            {
                Eigenschappen.Add("bouwbesluit oppervlakte");
            }
            else if (RegelgevingDataExtractor.IsBergruimte(Gebouwmodel, InstantieId)
                || RegelgevingDataExtractor.IsBuitenberging(Gebouwmodel, InstantieId))
            {
                Eigenschappen.Add("bouwbesluit oppervlakte");
            }

            return Eigenschappen;
        }
        public void BepaalAlleenEisenAanHetGebouwmodel(RegelgevingValidatie Resultaten)
        {

        }

        #endregion

        /// <summary>
        /// Writes the chapter, then up to four tables over the functions sorted by Naam: the area
        /// inventory, the verblijfsgebieden with the 55% total, the other rooms, and the other
        /// tests. Each table opens with NieuweTabel and closes with SluitTabel followed by an empty
        /// line. With no functions, only the chapter heading, an empty line and an optional
        /// ExtraMelding text line are written.
        /// </summary>
        private void MaakRapportGebieden(RegelgevingValidatie ValidatieResultaten, RegelgevingRapport Rapport)
        {
            Rapport.NieuwHoofdstuk(cBerekeningNaam);
            Rapport.LegeRegel();
            // Sorted copy used by all four tables. GebiedenResultaat.Gebruiksfuncties itself keeps
            // the insertion order of the verblijfsgebied pass.
            var functies = GebiedenResultaat.Gebruiksfuncties.OrderBy(g => g.Naam).ToList();

            if (functies.Count > 0)
            {
                var kolomtitels = new List<string>();
                kolomtitels.Add("Omschrijving gebruiksfunctie");
                kolomtitels.Add("Gebruiksoppervlakte [m2]");
                kolomtitels.Add("Gebruiksoppervlakte incl. gemeenschappelijk [m2]");
                kolomtitels.Add("Aantal personen");

                Rapport.NieuweTabel("Inventarisatie van de gebruiksfuncties", kolomtitels);

                // Both totals run over every function, common ones included. A common function
                // adds its GO and also its GOIncl, which the verblijfsgebied pass never assigns
                // for it.
                double totaalGO = 0;
                double totaalGOIncl = 0;

                foreach (var gefunctie in functies)
                {
                    totaalGO += gefunctie.GO;
                    totaalGOIncl += gefunctie.GOIncl;

                    var rij = new List<string>();
                    rij.Add(gefunctie.Naam);
                    // A common function shows only its own gebruiksoppervlakte. The incl.-common
                    // column and the persons column get a dash.
                    if (RegelgevingDataExtractor.IsGemeenschappelijkeFunctie(Gebouwmodel, gefunctie.Id))
                    {
                        // F2 formats with two decimals in the current culture, so 12.3 appears as
                        // 12.30, with the culture's decimal separator.
                        rij.Add(String.Format("{0:F2}", gefunctie.GO));
                        rij.Add("-");
                        rij.Add("-");
                    }
                    else
                    {
                        rij.Add(String.Format("{0:F2}", gefunctie.GO));
                        rij.Add(String.Format("{0:F2}", gefunctie.GOIncl));
                        // Woonfunctie rows hide the persons count behind a dash. AantalPersonen is
                        // still stored on the entry, but the table does not show it.
                        if (RegelgevingDataExtractor.IsWoonfunctie(Gebouwmodel, gefunctie.Id))
                        {
                            rij.Add("-");
                        }
                        else
                        {
                            rij.Add(String.Format("{0}", gefunctie.AantalPersonen));
                        }
                    }

                    Rapport.NieuweTabelRij(rij);
                }
                // An empty row separates the per-function rows from the totals row.
                Rapport.LegeTabelRij();

                var totaalRij = new List<string>();
                // The totals row has four cells to match the four headers. The persons column is
                // left as a single space because persons are not summed.
                totaalRij.Add("Totaal:");
                totaalRij.Add(String.Format("{0:F2}", totaalGO));
                totaalRij.Add(String.Format("{0:F2}", totaalGOIncl));
                totaalRij.Add(" ");
                Rapport.NieuweTabelRij(totaalRij);

                Rapport.SluitTabel();
                Rapport.LegeRegel();
            }

            // Second table. For each function it writes a name row, then one row per
            // verblijfsgebied sorted by name with its own indented rows per verblijfsruimte, then
            // a 55% total row and an empty row.
            if (functies.Count > 0)
            {
                var kolomtitels = new List<string>();
                kolomtitels.Add("Omschrijving verblijfsgebied");
                kolomtitels.Add("Omschrijving verblijfsruimte");
                kolomtitels.Add("Oppervlakte eis [m2]");
                kolomtitels.Add("Oppervlakte gehaald [m2]");
                kolomtitels.Add("Conclusie");
                Rapport.NieuweTabel("Inventarisatie van de verblijfsgebieden en verblijfsruimten", kolomtitels);
                Rapport.LegeTabelRij();

                foreach (var gefunctie in functies)
                {
                    var rij = new List<string>();

                    Rapport.NieuweTabelRij(gefunctie.Naam);

                    Rapport.MaakCelBold(0);

                    foreach (GebiedInfo vg in gefunctie.Verblijfsgebieden.OrderBy(vg => vg.Naam))
                    {
                        rij = new List<string>();

                        rij.Add(vg.Naam);
                        rij.Add("");
                        // A zero OppervlakteEis marks a gebied whose function type has no
                        // per-gebied area rule, or a woonfunctie voor particulier eigendom, where
                        // the pass sets it to 0. Such a gebied shows n.v.t. with empty area and
                        // verdict cells.
                        if (vg.OppervlakteEis > 0.0)
                        {
                            rij.Add(String.Format("{0:F2}", vg.OppervlakteEis));
                            rij.Add(String.Format("{0:F2}", vg.Oppervlakte));
                            rij.Add(String.Format("{0}", vg.Voldoet ? "Voldoet" : "Voldoet niet"));
                        }
                        else
                        {
                            rij.Add("n.v.t.");
                            rij.Add("");
                            rij.Add("");
                        }

                        Rapport.NieuweTabelRij(rij);

                        // Room rows always show n.v.t. as the requirement. The OppervlakteEis and
                        // Oppervlakte stored on each RuimteInfo are not printed in this table.
                        foreach (RuimteInfo vr in vg.Verblijfsruimten.OrderBy(vr => vr.Naam))
                        {
                            rij = new List<string>();

                            rij.Add("");
                            rij.Add(vr.Naam);
                            rij.Add("n.v.t.");
                            rij.Add("");
                            rij.Add("");

                            Rapport.NieuweTabelRij(rij);
                        }
                    }

                    Rapport.LegeTabelRij();

                    var totaalRij = new List<string>();
                    // The label wording follows whether any common function exists in the model.
                    // Voldoet55ProcentEisGO uses the same flag, combined with not being a
                    // woonfunctie, to choose GOIncl over GO.
                    if (GebiedenResultaat.GemeenschappelijkFunctieAanwezig)
                    {
                        totaalRij.Add("Totaal aan verblijfsgebied oppervlakte (55% gebruiksoppervlakte incl. gemeenschappelijk):");
                    }
                    else
                    {
                        totaalRij.Add("Totaal aan verblijfsgebied oppervlakte (55% gebruiksoppervlakte):");
                    }
                    totaalRij.Add("");
                    // The minimum is 0 for functions that skip the 55% check and for studenten and
                    // particulier woonfuncties, which get 0 from Voldoet55ProcentEisGO. It is also
                    // 0 when GO is 0. All of these show n.v.t. instead of a verdict.
                    if (gefunctie.Minimum55ProcentGOEis > 0.0)
                    {
                        totaalRij.Add(String.Format("{0:F2}", gefunctie.Minimum55ProcentGOEis));
                        totaalRij.Add(String.Format("{0:F2}", gefunctie.Gehaald55ProcentGO));
                        totaalRij.Add(gefunctie.VoldoetGO55 ? "Voldoet" : "Voldoet niet");
                    }
                    else
                    {
                        totaalRij.Add("n.v.t.");
                        totaalRij.Add("");
                        totaalRij.Add("");
                    }

                    Rapport.NieuweTabelRij(totaalRij);
                    Rapport.LegeTabelRij();
                }

                Rapport.SluitTabel();
                Rapport.LegeRegel();
            }

            // Third table. It lists every RuimteInfo that the toilet, bath, buitenberging and
            // buitenruimte passes appended to OverigeRuimten, sorted by name inside each function.
            if (functies.Count > 0)
            {
                var kolomtitels = new List<string>();
                kolomtitels.Add("Omschrijving ruimte");
                kolomtitels.Add("Type ruimte");
                kolomtitels.Add("Eis");
                kolomtitels.Add("Aanwezig");
                kolomtitels.Add("Conclusie");
                Rapport.NieuweTabel("Inventarisatie van de overige ruimten", kolomtitels);
                Rapport.LegeTabelRij();

                foreach (var gefunctie in functies)
                {
                    var rij = new List<string>();

                    Rapport.NieuweTabelRij(gefunctie.Naam);
                    Rapport.MaakCelBold(0);

                    foreach (RuimteInfo r in gefunctie.OverigeRuimten.OrderBy(r => r.Naam))
                    {
                        rij = new List<string>();

                        rij.Add(r.Naam);
                        rij.Add(r.Type);
                        // Requirement and measured values are only shown for the five room kinds
                        // tested here. Any other room gets n.v.t. and empty values but still shows
                        // a verdict.
                        if (RegelgevingDataExtractor.IsToiletruimte(Gebouwmodel, r.Id)
                            || RegelgevingDataExtractor.IsBadruimte(Gebouwmodel, r.Id)
                            || RegelgevingDataExtractor.IsBuitenruimte(Gebouwmodel, r.Id)
                            || RegelgevingDataExtractor.IsBergruimte(Gebouwmodel, r.Id)
                            || RegelgevingDataExtractor.IsBuitenberging(Gebouwmodel, r.Id))
                        {
                            // When both dimensions were set by a requirement helper, the cell
                            // shows width by depth and their product. For example, an integrally
                            // accessible bath with toilet shows 2.2 by 2.2 and the product.
                            if (r.OppervlakteBreedteEis > 0.0 && r.OppervlakteDiepteEis > 0.0)
                            {
                                rij.Add(String.Format("({0} x {1}) {2} m2", r.OppervlakteBreedteEis, r.OppervlakteDiepteEis, r.OppervlakteEis));
                                rij.Add(String.Format("{0} m2", r.Oppervlakte));
                            }
                            else if (r.OppervlakteEis > 0.0)
                            {
                                rij.Add(String.Format("{0} m2", r.OppervlakteEis));
                                rij.Add(String.Format("{0} m2", r.Oppervlakte));
                            }
                            else
                            {
                                rij.Add(String.Format("n.v.t.", r.OppervlakteEis));
                                rij.Add(String.Format("", r.Oppervlakte));
                            }
                        }
                        else
                        {
                            rij.Add(String.Format("n.v.t.", r.OppervlakteEis));
                            rij.Add(String.Format("", r.Oppervlakte));
                        }

                        // The verdict column is filled from Voldoet for every room, even when no
                        // requirement applied. Every room starts with Voldoet true.
                        rij.Add(String.Format("{0}", r.Voldoet ? "Voldoet" : "Voldoet niet"));
                        Rapport.NieuweTabelRij(rij);
                    }
                }

                Rapport.SluitTabel();
                Rapport.LegeRegel();
            }

            // Fourth table. It shows the ToetsInfo entries in the order the passes added them: the
            // toilet count first, then the bath count, the buitenberging count and any
            // buitenruimte tests.
            if (functies.Count > 0)
            {
                var kolomtitels = new List<string>();
                kolomtitels.Add("Toetsing");
                kolomtitels.Add("Opmerking");
                kolomtitels.Add("Eis");
                kolomtitels.Add("Gehaald");
                kolomtitels.Add("Conclusie");
                Rapport.NieuweTabel("Diverse bouwbesluit toetsingen", kolomtitels);
                Rapport.LegeTabelRij();

                foreach (var gefunctie in functies)
                {
                    var rij = new List<string>();

                    Rapport.NieuweTabelRij(gefunctie.Naam);
                    Rapport.MaakCelBold(0);

                    foreach (ToetsInfo diverseToets in gefunctie.DiverseToetsen)
                    {
                        rij = new List<string>();

                        rij.Add(diverseToets.Naam);
                        rij.Add(diverseToets.Opmerking);

                        // An empty Eis or the text "0" means no count applies. For example, a
                        // toilet requirement of 0 for a type without a rule is rendered as n.v.t.
                        // with empty cells.
                        if (!string.IsNullOrEmpty(diverseToets.Eis) && diverseToets.Eis != "0")
                        {
                            rij.Add(diverseToets.Eis);
                            rij.Add(diverseToets.Gehaald);
                            rij.Add(String.Format("{0}", diverseToets.Voldoet ? "Voldoet" : "Voldoet niet"));
                        }
                        else
                        {
                            rij.Add("n.v.t.");
                            rij.Add("");
                            rij.Add("");
                        }

                        Rapport.NieuweTabelRij(rij);
                    }
                }

                Rapport.SluitTabel();
                Rapport.LegeRegel();
            }

            if (GebiedenResultaat.ExtraMelding != "")
            {
                Rapport.TekstRegel(GebiedenResultaat.ExtraMelding);
            }
        }

        /// <summary>
        /// Builds a row of aantalKolommen empty strings and adds it to the current table. A count
        /// of 0 adds a row with no cells.
        /// </summary>
        private void VoegLegeTabelRijToe(RegelgevingRapport Rapport, int aantalKolommen)
        {
            var rij = new List<string>();
            for (var i = 0; i < aantalKolommen; i++)
            {
                rij.Add("");
            }
            Rapport.NieuweTabelRij(rij);
        }

        /// <summary>
        /// Each row pairs a rule text with the object kind or kinds it concerns, separated by a
        /// semicolon when there are several. ToevoegenVanMeldigen turns every row with non-empty
        /// text into a Rapportage item, labelled 41 for the first table and 47 for the single
        /// kitchen rule.
        /// </summary>
        private void VoegAlleBouwbesluitEisen41Toe(RegelgevingValidatie Resultaten)
        {
            // String.Format with only a format string returns the text unchanged, since none of
            // these texts contains braces.
            var meldingen = new string[,]{
                {String.Format("een verblijfsruimte ligt in een verblijfsgebied"), "Verblijfsruimte"},
                {String.Format("totaal bouwbesluit oppervlakte verblijfsgebied is minimaal 55% van het GO"), "Verblijfsgebied"},
                {String.Format("niet-gemeenschappelijk verblijfsgebied is minimaal 18 m2"), "Verblijfsgebied"},
                {String.Format("minimaal één verblijfsruimte aanwezig met bouwbesluit oppervlakte >= 11 m2 en breedte >= 3000 mm"), "Woonfunctie"},
                {String.Format("Een verblijfsgebied is vanaf de toegang van die woonfunctie bereikbaar zonder het betreden van een toiletruimte, badruimte of technische ruimte"), "Verblijfsgebied"},
                {String.Format("bouwbesluit oppervlakte verblijfsgebied is minimaal 5 m2"), "Verblijfsgebied"},
                {String.Format("breedte verblijfsgebied en verblijfsruimte is minimaal 1800 mm"), "Verblijfsgebied;Verblijfsruimte"},
                {String.Format("hoogte verblijfsgebied is minimaal 2600 mm"), "Verblijfsgebied"},
                {String.Format("bijeenkomstfunctie voor alcoholgebruik: minimaal 1 verblijfsgebied met opstelplaats aanrecht"), "bijeenkomstfunctie"},
                {String.Format("celfunctie: bouwbesluit oppervlakte verblijfsgebied is minimaal 4 m2"), "celfunctie"},
                {String.Format("celfunctie: hoogte verblijfsgebied is minimaal 2500 mm"), "celfunctie"},
                {String.Format("logiesfunctie: bouwbesluit oppervlakte verblijfsgebied is minimaal 4 m2"), "logiesfunctie"},
                {String.Format("logiesfunctie: breedte verblijfsgebied is minimaal 1500 mm"), "logiesfunctie"},
                {String.Format("logiesfunctie niet gelegen in een logiesgebouw: hoogte verblijfsgebied is minimaal 2100 mm"), "Logiesfunctie_gelegen_in_een_logiesgebouw"}                
            };
            ToevoegenVanMeldigen(meldingen, GEBIEDENONDERDEEL41, Resultaten);

            meldingen = new string[,]{
                {String.Format("minimaal één verblijfsgebied met opstelplaats aanrecht en kooktoestel"), "Woonfunctie"}
            };
            ToevoegenVanMeldigen(meldingen, GEBIEDENONDERDEEL47, Resultaten);
        }

        /// <summary>
        /// Runs the 4.1 checks per function. It creates each GebruiksfunctieInfo and fills GO,
        /// GOIncl and persons. For the types listed below, it checks the 55% rule and the gebied
        /// and room areas, widths and heights. Woonfuncties also get the totals and kitchen checks.
        /// Afterwards, verblijfsruimten that were not reached through any processed verblijfsgebied
        /// are scanned for a missing verblijfsgebied.
        /// </summary>
        private void VoldoenVerblijfsgebiedenVerblijfsruimten(DhBasisGuidLijst gebruiksfunctieIds, RegelgevingValidatie ValidatieResultaten)
        {
            // Declared once for the whole method and reassigned only in the woonfunctie and
            // alcohol branches. A value set while handling one function is therefore still in
            // place when the next function passes paragraaf with its items.
            string paragraaf = "4.1";

            // An empty function list yields one Error. It is attached to the first building found,
            // or to Guid.Empty when there is none. The loop below then does nothing, but the scan
            // for rooms outside a verblijfsgebied still runs.
            if (gebruiksfunctieIds.Count <= 0)
            {
                DhBasisGuidLijst GebouwIds = RegelgevingDataExtractor.GeefGebouwen(Gebouwmodel);
                Guid GebouwId = Guid.Empty;
                if (GebouwIds.Count > 0)
                {
                    GebouwId = GebouwIds[0];
                }
                ValidatieResultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Error, "Geen gebruiksfuncties gevonden in het model", GEBIEDENONDERDEEL41, GEBIEDENONDERDEEL41, GebouwId, " ", " "));
            }

            // Collects every verblijfsruimte reached through some verblijfsgebied, across all
            // functions. The Contains test keeps a room that sits in two gebieden from being
            // listed twice. After the loop, the list is subtracted from all rooms.
            var alleReedsBezochteVerblijfsruimten = new List<Guid>();

            for (var i = 0; i < gebruiksfunctieIds.Count; i++)
            {
                var gebruiksfunctieId = gebruiksfunctieIds[i];
                var verblijfsgebiedIds = GeefVerblijfsgebieden(gebruiksfunctieId);
                var instantieAanduiding = RegelgevingDataExtractor.GeefInstantieAanduiding(Gebouwmodel, gebruiksfunctieId);

                // VoldoetGO55 starts as true, so a function that never reaches the 55% check is
                // treated as passing it.
                GebruiksfunctieInfo gebruiksfunctieInfo = new GebruiksfunctieInfo()
                {
                    Id = gebruiksfunctieId,
                    Naam = instantieAanduiding,
                    VoldoetGO55 = true,
                    Verblijfsgebieden = new List<GebiedInfo>()
                };
                // Added before the persons lookup because GeefAantalPersonenGebruiksfunctie
                // searches this list by Id to read Naam when it warns about a missing value.
                GebiedenResultaat.Gebruiksfuncties.Add(gebruiksfunctieInfo);

                gebruiksfunctieInfo.AantalPersonen = GeefAantalPersonenGebruiksfunctie(gebruiksfunctieId, ValidatieResultaten, true);
                // A common function gets only GO. GOIncl keeps the value it was created with, and
                // the report prints dashes for it.
                if (RegelgevingDataExtractor.IsGemeenschappelijkeFunctie(Gebouwmodel, gebruiksfunctieId))
                {
                    gebruiksfunctieInfo.GO = GeefGebruiksfunctieGO(gebruiksfunctieId, ValidatieResultaten);
                }
                else
                {
                    gebruiksfunctieInfo.GO = GeefGebruiksfunctieGO(gebruiksfunctieId, ValidatieResultaten);
                    gebruiksfunctieInfo.GOIncl = GeefGebruiksfunctieGOIncl(gebruiksfunctieId, ValidatieResultaten);
                }

                //alleen voor deze gebouwfuncties geldt de 55% eis
                bool pasOpMet55 = false;
                // Only these function types get the area, width, height and kitchen checks. Any
                // other type, such as a common function, keeps just its entry, GO and persons. Its
                // rooms are then not marked as visited and go through the scan at the end.
                if (RegelgevingDataExtractor.IsWoonfunctie(Gebouwmodel, gebruiksfunctieId)
                    || RegelgevingDataExtractor.IsBijeenkomstfunctie(Gebouwmodel, gebruiksfunctieId)
                    || RegelgevingDataExtractor.IsGezondheidszorgfunctie(Gebouwmodel, gebruiksfunctieId)
                    || RegelgevingDataExtractor.IsCelfunctie(Gebouwmodel, gebruiksfunctieId)
                    || RegelgevingDataExtractor.IsKantoorfunctie(Gebouwmodel, gebruiksfunctieId)
                    || RegelgevingDataExtractor.IsOnderwijsfunctie(Gebouwmodel, gebruiksfunctieId)
                    || RegelgevingDataExtractor.IsSportfunctie(Gebouwmodel, gebruiksfunctieId)
                    || RegelgevingDataExtractor.IsWinkelfunctie(Gebouwmodel, gebruiksfunctieId)
                    || RegelgevingDataExtractor.IsLogiesfunctie(Gebouwmodel, gebruiksfunctieId)
                   )

                {
                   pasOpMet55 = true;
                }

                if (pasOpMet55)
                {
                    double minimum55ProcentGOEis;
                    double gehaald55ProcentGO;

                    // Stores the computed minimum and the achieved total on the entry for the
                    // second report table. The Error item, if any, is added inside the call.
                    gebruiksfunctieInfo.VoldoetGO55 = Voldoet55ProcentEisGO(gebruiksfunctieId, gebruiksfunctieInfo, instantieAanduiding, verblijfsgebiedIds, ValidatieResultaten, out minimum55ProcentGOEis, out gehaald55ProcentGO);
                    gebruiksfunctieInfo.Minimum55ProcentGOEis = minimum55ProcentGOEis;
                    gebruiksfunctieInfo.Gehaald55ProcentGO = gehaald55ProcentGO;

                    //verblijfsgebied eisen
                    string gebruiksfunctietype = "";
                    string gebruiksfunctiesubtype = "";
                    string disciplinetype = "";
                    string disciplinesubtype = "";
                    // Reads the type and subtype strings of the function, which select the gebied
                    // width and height requirements. The room requirements below read them again
                    // by id.
                    Gebouwmodel.GeefRuimtegroepDeelObjecten(gebruiksfunctieId, out gebruiksfunctietype, out gebruiksfunctiesubtype, out disciplinetype, out disciplinesubtype);

                    double bouwbesluitBreedteEisVG = VerblijfsgebiedBouwbesluitBreedteEis(gebruiksfunctietype, gebruiksfunctiesubtype);
                    double bouwbesluitHoogteEisVG = VerblijfsgebiedBouwbesluitHoogteEis(gebruiksfunctietype, gebruiksfunctiesubtype);
                    double bouwbesluitOppEisVR = VerblijfsruimteBouwbesluitOppervlakteEis(gebruiksfunctieId);
                    double breedteEisVR = VerblijfsruimteBreedteEis(gebruiksfunctieId);

                    bool isAanrechtVerblijfsgebied = false;
                    bool isAanrechtVerblijfsruimte = false;
                    // Each of these counters is only incremented while its flag is still false, so
                    // it ends at 0 or 1. It counts the first matching gebied, not all of them.
                    int aantalVerblijfsgebiedenMetKooktoestelAanrecht = 0;
                    int aantalVerblijfsgebiedenMetAanrecht = 0;
                    int aantalVerblijfsruimtenMetBreedteEis = 0;
                    bool isVerblijfsruimteMetBreedteEis = false;
                    double somBouwbesluitOppVGEenVR = 0;
                    // Defaults for a regular woonfunctie are a total gebied area of 18 m2 and a
                    // largest room of 11 m2. Studenten lower only the total, to 15. Particulier
                    // eigendom lowers the total to 10 and the room to 7.5 and sets the per-gebied
                    // minimum to 0, which also suppresses the per-gebied Rapportage item.
                    double somBouwbesluitOppEisVG = 18d;
                    double minimaleOppEisVR = 11d;
                    // The per-gebied minimum comes from the raw type string; the switch does not
                    // lower its case. A woonfunctie gives 5, a celfunctie 4, and an unlisted type
                    // 0.
                    double bouwbesluitOppEisVG = VerblijfsgebiedBouwbesluitOppervlakteEis(gebruiksfunctietype);
                    if (RegelgevingDataExtractor.IsWoonfunctieVoorStudenten(Gebouwmodel, gebruiksfunctieId))
                    {
                        somBouwbesluitOppEisVG = 15;
                    }
                    else if (RegelgevingDataExtractor.IsWoonfunctieVoorParticulierEigendom(Gebouwmodel, gebruiksfunctieId))
                    {
                        somBouwbesluitOppEisVG = 10;
                        minimaleOppEisVR = 7.5;
                        bouwbesluitOppEisVG = 0;
                    }
                    // Largest room area seen across all gebieden of this function. It is passed as
                    // the achieved value in the Error when no room meets the room minimum.
                    double bouwbesluitOppMaxVR = 0;
                    for (var j = 0; j < verblijfsgebiedIds.Count; j++)
                    {
                        var verblijfsgebiedId = verblijfsgebiedIds[j];
                        var gebiedInfo = new GebiedInfo()
                        {
                            Id = verblijfsgebiedId,
                            Naam = RegelgevingDataExtractor.GeefInstantieAanduiding(Gebouwmodel, verblijfsgebiedId),
                            Verblijfsruimten = new List<RuimteInfo>()
                        };
                        // Accumulates the AantalPersonen values of the rooms in this gebied. After
                        // the room loop it is compared with the AantalPersonen read from the
                        // gebied itself, which defaults to 0 when unset.
                        int bruikbareOppervlakteGebied = 0;
                        Guid bruikbareOppervlakteGebiedProperty = DhBouwbesluitGlobaal.GeefItemId(DhDbKlasseEnum.Ruimtegroep, DhBouwbesluitEigenschapType.AantalPersonen);
                        int aantalPersonenGebied = Gebouwmodel.GeefInstantieEigenschapWaarde<int>(verblijfsgebiedId,
                               bruikbareOppervlakteGebiedProperty, 0, false, false);

                        gebruiksfunctieInfo.Verblijfsgebieden.Add(gebiedInfo);

                        var verblijfsruimteIds = GeefVerblijfsruimten(verblijfsgebiedId);
                        // A gebied without rooms gets a Warning but is still checked for area,
                        // width and height below.
                        if (verblijfsruimteIds.Count <= 0)
                        {
                            ValidatieResultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Warning, String.Format("Verblijfsgebied bevat geen verblijfsruimten"), GEBIEDENONDERDEEL41, gebiedInfo.Naam ,verblijfsgebiedId, " ", " ", instantieAanduiding));
                        }

                        // Checked only until the first gebied with both kitchen places is found.
                        // Later gebieden are not evaluated for it.
                        if (!isAanrechtVerblijfsgebied)
                        {
                            // IsVerblijfsgebiedAanrechtKooktoestel also looks at the gebied's
                            // rooms, so flags set on a room inside the gebied count.
                            isAanrechtVerblijfsgebied = IsVerblijfsgebiedAanrechtKooktoestel(verblijfsgebiedId, verblijfsruimteIds);
                            if (isAanrechtVerblijfsgebied)
                            {
                                aantalVerblijfsgebiedenMetKooktoestelAanrecht++;
                            }
                        }

                        if (!isAanrechtVerblijfsruimte)
                        {
                            // Separate from the kitchen check above: any aanrecht in the gebied or
                            // its rooms sets this flag. Only the alcohol branch reads it.
                            isAanrechtVerblijfsruimte = IsVerblijfsgebiedAanrecht(verblijfsgebiedId, verblijfsruimteIds);
                            if (isAanrechtVerblijfsruimte)
                            {
                                aantalVerblijfsgebiedenMetAanrecht++;
                            }
                        }

                        double bouwbesluitOppervlakte = 0;
                        // Compares the gebied area with the per-gebied minimum and sets
                        // gebiedInfo.Voldoet. The out value is 0 when the area is missing, and a
                        // Warning is added in that case.
                        VoldoetAanBouwbesluitOppervlakteEis(verblijfsgebiedId, gebiedInfo, instantieAanduiding, bouwbesluitOppEisVG, ValidatieResultaten, out bouwbesluitOppervlakte);
                        gebiedInfo.Oppervlakte = bouwbesluitOppervlakte;
                        gebiedInfo.OppervlakteEis = bouwbesluitOppEisVG;

                        // The Rapportage item is only written when a minimum exists, so
                        // particulier woonfuncties and types mapped to 0 have no per-gebied area
                        // line.
                        if (bouwbesluitOppEisVG > 0)
                        {
                            RegelgevingValidatieItem item =  new RegelgevingValidatieItem(ValidatieResultaatEnum.Rapportage, String.Format("Bouwbesluit oppervlakte verblijfsgebied is minimaal {0} m2", bouwbesluitOppEisVG), GEBIEDENONDERDEEL41, String.Format("{0}", gebiedInfo.Naam), verblijfsgebiedId, bouwbesluitOppEisVG, bouwbesluitOppervlakte, instantieAanduiding);
                            ValidatieResultaten.Items.Add(item);
                        }
                        // Sums the gebied areas for the woonfunctie total. A gebied without an
                        // area adds 0. For example, areas 6 and 8 give 14, which falls short of
                        // the studenten total of 15.
                        somBouwbesluitOppVGEenVR = somBouwbesluitOppVGEenVR + bouwbesluitOppervlakte;

                        //breedte verblijfsgebied                   
                        VoldoetAanBreedteEis(verblijfsgebiedId, gebiedInfo, instantieAanduiding, bouwbesluitBreedteEisVG, ValidatieResultaten);

                        //hoogte verblijfsgebied                  
                        VoldoetAanHoogteEis(verblijfsgebiedId, gebiedInfo, instantieAanduiding, bouwbesluitHoogteEisVG, ValidatieResultaten);
                   
                        // Every room of the gebied is recorded as visited, turned into a
                        // RuimteInfo and checked for area against the function's room minimum.
                        for (var k = 0; k < verblijfsruimteIds.Count; k++)
                        {
                            var verblijfsruimteId = verblijfsruimteIds[k];
                            if (!alleReedsBezochteVerblijfsruimten.Contains(verblijfsruimteId))
                            {
                                alleReedsBezochteVerblijfsruimten.Add(verblijfsruimteId);
                            }

                            var ruimteInfo = new RuimteInfo()
                            {
                                Id = verblijfsruimteId,
                                Naam = RegelgevingDataExtractor.GeefInstantieAanduiding(Gebouwmodel, verblijfsruimteId)
                            };

                            // Switches the property id to the room-class AantalPersonen before
                            // reading each room's value, with a default of 0.
                            bruikbareOppervlakteGebiedProperty = DhBouwbesluitGlobaal.GeefItemId(DhDbKlasseEnum.Ruimte, DhBouwbesluitEigenschapType.AantalPersonen);
                            bruikbareOppervlakteGebied = bruikbareOppervlakteGebied + Gebouwmodel.GeefInstantieEigenschapWaarde<int>(verblijfsruimteId,
                                   bruikbareOppervlakteGebiedProperty, 0, false, false);

                            gebiedInfo.Verblijfsruimten.Add(ruimteInfo);

                            double bouwbesluitOppervlakteVR;

                            bool isAanrechtVerblijfsruimteMetBreedteEis;
                            // Returns the room's area and whether it reaches the room minimum.
                            // With a minimum of 0, as for every non-woonfunctie type, any
                            // verblijfsruimte reaches it.
                            VerwerkVerblijfsruimte(verblijfsruimteId, ruimteInfo, instantieAanduiding, bouwbesluitOppEisVR, breedteEisVR, ValidatieResultaten, out bouwbesluitOppervlakteVR, out isAanrechtVerblijfsruimteMetBreedteEis);

                            ruimteInfo.Oppervlakte = bouwbesluitOppervlakteVR;
                            ruimteInfo.OppervlakteEis = bouwbesluitOppEisVR;

                            if (bouwbesluitOppervlakteVR > bouwbesluitOppMaxVR)
                            {
                                // Tracks the largest room area. Rooms with no area read as 0 and
                                // cannot raise it.
                                bouwbesluitOppMaxVR = bouwbesluitOppervlakteVR;
                            }

                            // A room that reaches the area minimum sets the flag and adds to the
                            // count reported as 'Minimaal 1 verblijfsruimte'. Width is not part of
                            // this test.
                            if (isAanrechtVerblijfsruimteMetBreedteEis)
                            {
                                isVerblijfsruimteMetBreedteEis = isAanrechtVerblijfsruimteMetBreedteEis;
                                aantalVerblijfsruimtenMetBreedteEis++;
                            }

                            // Rooms are always marked as passing. Their report row shows n.v.t.,
                            // and problems only surface as Warning items.
                            ruimteInfo.Voldoet = true;
                        }
                        // Warns when the rooms hold more persons than the gebied declares. For
                        // example, rooms with 2 and 3 persons in a gebied declaring 4 give 5
                        // against 4. A gebied left at 0 warns as soon as any room has a person.
                        if (bruikbareOppervlakteGebied > aantalPersonenGebied)
                        {
                            ValidatieResultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Warning,
                                String.Format("Som van {0} personen in de verblijfsruimten is groter dan ingevuld bij het verblijfsgebied {1}", bruikbareOppervlakteGebied, aantalPersonenGebied),
                                GEBIEDENONDERDEEL41, " ", verblijfsgebiedId,
                                    (double)aantalPersonenGebied, (double)bruikbareOppervlakteGebied, instantieAanduiding));
                        
                        }
                    }

                    // Woonfuncties get the totals, kitchen and largest-room checks, which run
                    // after all their gebieden have been summed.
                    if (RegelgevingDataExtractor.IsWoonfunctie(Gebouwmodel, gebruiksfunctieId) )
                    {
                        // Converts the room width requirement from millimetres for display in
                        // metres: 3000 becomes 3 and 2400 becomes 2.4.
                        double breedteIn100mm = (double)breedteEisVR / 1000;

                        // Particulier eigendom switches the label to 4.5 before the largest-room
                        // Error below uses it.
                        if (RegelgevingDataExtractor.IsWoonfunctieVoorParticulierEigendom(Gebouwmodel, gebruiksfunctieId)){
                            paragraaf = "4.5";
                        }
                        ValidatieResultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Rapportage, String.Format("Som van verblijfsgebieden is minimaal {0} m2", somBouwbesluitOppEisVG), GEBIEDENONDERDEEL41, " ", gebruiksfunctieId, somBouwbesluitOppEisVG, somBouwbesluitOppVGEenVR, instantieAanduiding));
                        // The achieved value is 0 or 1 because the counter stops after the first
                        // gebied with both kitchen places.
                        ValidatieResultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Rapportage, String.Format("Minimaal 1 verblijfsgebied met opstelplaats aanrecht en kooktoestel"), GEBIEDENONDERDEEL41, " ", gebruiksfunctieId, (double)1, (double)aantalVerblijfsgebiedenMetKooktoestelAanrecht, instantieAanduiding));
                        // Particulier woonfuncties also get the fixed minimum sizes for the
                        // aanrecht and kooktoestel places, once as Warning and once as Rapportage.
                        // A height line that carries its own label 4.7 follows.
                        if (RegelgevingDataExtractor.IsWoonfunctieVoorParticulierEigendom(Gebouwmodel, gebruiksfunctieId))
                        {
                            ValidatieResultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Warning, String.Format("Een opstelplaats voor een aanrecht heeft een vloeroppervlakte van tenminste 0,7 x 0,4m"), GEBIEDENONDERDEEL41, " ", gebruiksfunctieId, " ", " ", instantieAanduiding));
                            ValidatieResultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Warning, String.Format("Een opstelplaats voor een kooktoestel heeft een vloeroppervlakte van tenminste 0,4 x 0,4m"), GEBIEDENONDERDEEL41, " ", gebruiksfunctieId, " ", " ", instantieAanduiding));
                            ValidatieResultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Rapportage, String.Format("Een opstelplaats voor een aanrecht heeft een vloeroppervlakte van tenminste 0,7 x 0,4m"), GEBIEDENONDERDEEL41, " ", gebruiksfunctieId, " ", " ", instantieAanduiding));
                            ValidatieResultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Rapportage, String.Format("Een opstelplaats voor een kooktoestel heeft een vloeroppervlakte van tenminste 0,4 x 0,4m"), GEBIEDENONDERDEEL41, " ", gebruiksfunctieId, " ", " ", instantieAanduiding));
                            ValidatieResultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Rapportage, String.Format("Een verblijfsgebied en een verblijfsruimte hebben boven de vloer een hoogte van ten minste 2,1m"), GEBIEDENONDERDEEL41, " ", gebruiksfunctieId, " ", " ", instantieAanduiding, "4.7"));
                        }

                        ValidatieResultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Rapportage, String.Format("Minimaal 1 verblijfsruimte aanwezig met vloeroppervlakte >= {0} m2 (breedte >= {1} m)", minimaleOppEisVR, breedteIn100mm), GEBIEDENONDERDEEL41, " ", gebruiksfunctieId, (double)1, (double)aantalVerblijfsruimtenMetBreedteEis, instantieAanduiding));

                        // For example, a regular woonfunctie with gebieden of 10 and 7 m2 sums to
                        // 17 against 18 and gets this Error.
                        if (somBouwbesluitOppVGEenVR < somBouwbesluitOppEisVG)
                        {
                            var msg = String.Format("Som van verblijfsgebieden moet minimaal {0} m2 zijn", somBouwbesluitOppEisVG);
                            ValidatieResultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Error, msg, GEBIEDENONDERDEEL41, " ", gebruiksfunctieId, " ", " ", instantieAanduiding));
                        }

                        // No room reached the area minimum. This adds an Error, with the largest
                        // room area as the achieved value, and a separate width Warning.
                        if (!isVerblijfsruimteMetBreedteEis)
                        {
                            var msg = String.Format("Minimaal 1 verblijfsruimte aanwezig met vloeroppervlakte >= {0} m2 (breedte >= {1} m)", minimaleOppEisVR, breedteIn100mm);
                            ValidatieResultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Error, msg, GEBIEDENONDERDEEL41, " ", gebruiksfunctieId, minimaleOppEisVR, bouwbesluitOppMaxVR, instantieAanduiding, paragraaf));
                            msg = String.Format("Geen verblijfsruimte aanwezig met breedte >= {0} m", breedteIn100mm);
                            ValidatieResultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Warning, msg, GEBIEDENONDERDEEL41, " ", gebruiksfunctieId, " ", " ", instantieAanduiding));
                        }
                        // The kitchen Error uses 4.42 for particulier eigendom and 4.38 otherwise.
                        // The value then stays in paragraaf for later functions.
                        if (RegelgevingDataExtractor.IsWoonfunctieVoorParticulierEigendom(Gebouwmodel, gebruiksfunctieId))
                        {
                            paragraaf = "4.42";
                        }
                        else
                        {
                            paragraaf = "4.38";
                        }
                        if (!isAanrechtVerblijfsgebied)
                        {
                            var msg = String.Format("Geen verblijfsgebied met opstelplaats voor aanrecht en kooktoestel aanwezig");
                            ValidatieResultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Error, msg, GEBIEDENONDERDEEL41, " ", gebruiksfunctieId, " ", " ", instantieAanduiding, paragraaf));
                        }
                    }

                    // Applies to any function of the types above that the extractor marks as a
                    // bijeenkomstfunctie voor alcoholgebruik. It needs only an aanrecht, not a
                    // kooktoestel.
                    var isBijeentkomstfunctieVoorAlcholgebruik = RegelgevingDataExtractor.IsBijeenkomstfunctieVoorAlcoholgebruik(Gebouwmodel, gebruiksfunctieId);
                    if (isBijeentkomstfunctieVoorAlcholgebruik)
                    {
                        paragraaf = "4.38";
                        ValidatieResultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Rapportage, String.Format("Minimaal 1 verblijfsgebied met opstelplaats aanrecht"), GEBIEDENONDERDEEL41, " ", gebruiksfunctieId, (double)1, (double)aantalVerblijfsgebiedenMetAanrecht, instantieAanduiding));

                        // Uses the aanrecht-only flag. It is true when any gebied of this function
                        // has an aanrecht place on the gebied or one of its rooms.
                        if (!isAanrechtVerblijfsruimte)
                        {
                            var msg = String.Format("Geen verblijfsgebied met opstelplaats voor aanrecht aanwezig");
                            ValidatieResultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Error, msg, GEBIEDENONDERDEEL41, " ", gebruiksfunctieId, (double)1, (double)aantalVerblijfsgebiedenMetAanrecht, instantieAanduiding, paragraaf));
                        }
                    }
                }
            }

            //verblijfsruimten die niet in een verblijfsgebied liggen
            var alleVerblijfsruimten = Gebouwmodel.GeefAlleRuimtes();

            //verwijder alle in verblijfsgebieden gevonden verblijfsruimten
            foreach (var verblijfsruimteId in alleReedsBezochteVerblijfsruimten)
            {
                // Removes the visited rooms from the list returned by GeefAlleRuimtes. The loop
                // below then sees rooms of filtered-out functions, rooms of functions outside the
                // type list, and rooms that no processed gebied contains.
                if (alleVerblijfsruimten.Contains(verblijfsruimteId))
                {
                    alleVerblijfsruimten.Remove(verblijfsruimteId);
                }
            }

            for (var i = 0; i < alleVerblijfsruimten.Count; i++)
            {
                // Only room kinds the model extractor accepts as verblijfsruimte are examined.
                // Other rooms left in the list are skipped silently.
                if (GebouwModelDataExtractor.IsVerblijfsruimte(Gebouwmodel, alleVerblijfsruimten[i]))
                {
                    // A warning is only possible when the room has sub-instances of class
                    // Ruimtegroep and none of them is a verblijfsgebied. A room with no such
                    // sub-instances is skipped without a message.
                    var verblijfsgebiedenInVerblijfsruimten = Gebouwmodel.GeefSubInstantieInstanties(alleVerblijfsruimten[i], DhDbKlasseEnum.Ruimtegroep);
                    if (verblijfsgebiedenInVerblijfsruimten.Count > 0)
                    {
                        var gevondenVerblijfsgebied = false;
                        foreach (var verblijfsgebiedId in verblijfsgebiedenInVerblijfsruimten)
                        {
                            if (GebouwModelDataExtractor.IsVerblijfsgebied(Gebouwmodel, verblijfsgebiedId))
                            {
                                gevondenVerblijfsgebied = true;
                                break;
                            }
                        }

                        if (!gevondenVerblijfsgebied)
                        {
                            var ruimteNaam = RegelgevingDataExtractor.GeefInstantieAanduiding(Gebouwmodel, alleVerblijfsruimten[i]);
                            var tekstUitvoer = String.Format("De verblijfsruimte '{0}' ligt niet in een verblijfsgebied", ruimteNaam);
                            // This Warning carries no section label. It names the room both in the
                            // text and as the instance description.
                            ValidatieResultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Warning, tekstUitvoer, " ", " ", alleVerblijfsruimten[i], " ", " ", ruimteNaam));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reads the room's area and reports whether it reaches bouwbesluitOppEisVR, with equality
        /// counting: 11.0 against 11 passes. It then checks that at least one of the room's
        /// ruimtegroepen is a verblijfsgebied and warns otherwise. For an id that is not a
        /// verblijfsruimte, both outputs stay 0 and false and nothing is added. breedteEisVR is
        /// taken as a parameter, but the area alone decides minstens1VR.
        /// </summary>
        private void VerwerkVerblijfsruimte(
            Guid verblijfsruimteId,
            RuimteInfo ruimteInfo,
            string instantieAanduiding,
            double bouwbesluitOppEisVR,
            double breedteEisVR,
            RegelgevingValidatie Resultaten,
            out double oppervlakte,
            out bool minstens1VR)
        {
            minstens1VR = false;
            oppervlakte = 0;
           
            if (IsVerblijfsruimte(verblijfsruimteId))
            {
                // bouwbesluit oppervlakte
                oppervlakte = GeefBouwbesluitOppervlakteRuimte(verblijfsruimteId);
                if (oppervlakte >= bouwbesluitOppEisVR)
                {
                    minstens1VR = true;
                }

                bool verblijfsruimteLigtInGroepGebieden = false;

                DhBasisGuidLijst groepen = Gebouwmodel.GeefRuimteRuimtegroepen(verblijfsruimteId);
                // The loop runs over all groups without stopping early; the flag only goes from
                // false to true, so the result is the same as stopping at the first
                // verblijfsgebied.
                for (var j = 0; j < groepen.Count; j++)
                {
                    if (IsVerblijfsgebied(groepen[j]))
                    {
                        verblijfsruimteLigtInGroepGebieden = true;
                    }
                    
                }

                if (!verblijfsruimteLigtInGroepGebieden)
                {
                    Resultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Warning, "Verblijfsruimte ligt niet in een verblijfsgebied", GEBIEDENONDERDEEL41, String.Format("{0}", ruimteInfo.Naam), verblijfsruimteId, " ", " ", instantieAanduiding));
                }
            }
        }

        /// <summary>
        /// Both tables are labelled 42. Rows whose second column is empty are still added, because
        /// ToevoegenVanMeldigen only skips rows whose first column is empty.
        /// </summary>
        private void VoegAlleBouwbesluitEisen42Toe(RegelgevingValidatie Resultaten)
        {
            var meldingen = new string[,]{
                {String.Format("woonfunctie: minimaal één toiletruimte is verplicht"), "woonfunctie"},
                {String.Format("woonfunctie: op een toiletruimte zijn niet meer dan 5 wooneenheden aangewezen"), "woonfunctie"},
                {String.Format("bijeenkomstfunctie voor kinderopvang: 1 toilet verplicht als er niet meer dan 15 personen zjn aangewezen op de toiletruimte"), "bijeenkomstfunctie voor kinderopvang"},
                {String.Format("bijeenkomstfunctie voor kinderopvang: minimaal 2 toiletten verplicht als er meer dan 15 personen zjn aangewezen op de toiletruimte"), "bijeenkomstfunctie voor kinderopvang"},
                {String.Format("bijeenkomstfunctie voor kinderopvang: per toiletruimte niet meer dan 30 personen aangewezen"), "Bijeenkomstfunctie voor kinderopvang"},
                {String.Format("andere bijeenkomstfunctie: toiletruimte is niet rechtstreeks bereikbaar vanuit een verblijfsgebied"), ""},
                {String.Format("andere bijeenkomstfunctie: 1 toilet verplicht als er niet meer dan 15 personen zjn aangewezen op de toiletruimte"), ""},
                {String.Format("andere bijeenkomstfunctie: minimaal 2 toiletten verplicht als er meer dan 15 personen zjn aangewezen op de toiletruimte"), ""},
                {String.Format("winkelfunctie: minimaal 1 toiletruimte verplicht"), "winkelfunctie"}
            };
            ToevoegenVanMeldigen(meldingen, GEBIEDENONDERDEEL42, Resultaten);

            meldingen = new string[,]{
                {String.Format("toiletruimte niet gelegen in een logiesfunctie: vrije hoogte bouwbesluit oppervlakte >= 2300 mm"), ""}
            };
            ToevoegenVanMeldigen(meldingen, GEBIEDENONDERDEEL42, Resultaten);
        }

        /// <summary>
        /// Bath rules split over two tables, both labelled 43: the celfunctie placement rule, then
        /// the area, width and height rules.
        /// </summary>
        private void VoegAlleBouwbesluitEisen43Toe(RegelgevingValidatie Resultaten)
        {
            var meldingen = new string[,]{
                {String.Format("celfunctie: een badruimte mag in een cel (verblijfsruimte) liggen"), "celfunctie"}
            };
            ToevoegenVanMeldigen(meldingen, GEBIEDENONDERDEEL43, Resultaten);

            meldingen = new string[,]{
                {String.Format("niet integraal toegankelijke badruimte met toilet in een woonfunctie of celfunctie: bouwbesluit oppervlakte >= 2,2 * 2,2 meter"), ""},
                {String.Format("niet integraal toegankelijke badruimte met toilet in een woonfunctie of celfunctie: breedte >= 900 mm"), ""},
                {String.Format("niet integraal toegankelijke badruimte in een woonfunctie of celfunctie: bouwbesluit oppervlakte >= 1,6 * 1,6 meter"), ""},
                {String.Format("niet integraal toegankelijke badruimte in een woonfunctie of celfunctie: breedte >= 800 mm"), ""},
                {String.Format("badruimte voor een logiesfunctie (niet gelegen in een logiesgebouw) of woonwagen: vrije hoogte bouwbesluit oppervlakte >= 2,1 meter"), ""},
                {String.Format("badruimte in een andere gebruiksfunctie: vrije hoogte bouwbesluit oppervlakte >= 2,3 meter"), ""}
            };
            ToevoegenVanMeldigen(meldingen, GEBIEDENONDERDEEL43, Resultaten);
        }

        /// <summary>
        /// For each function with a bath requirement above 0, counts the baths in its restgebieden
        /// plus the common-function baths. Every bath found gets a RuimteInfo row and area, width
        /// and height checks. A count test, a Rapportage line and an Error when short are added. It
        /// depends on the toilet pass having created OverigeRuimten and DiverseToetsen on each
        /// entry.
        /// </summary>
        private void VoldoetAantalAanwezigheidBadruimten(DhBasisGuidLijst gebruiksfunctieIds, RegelgevingValidatie Resultaten)
        {
            string paragraaf = "4.17";

            for (var i = 0; i < gebruiksfunctieIds.Count; i++)
            {
                var gebruiksfunctieId = gebruiksfunctieIds[i];
                var instantieAanduiding = RegelgevingDataExtractor.GeefInstantieAanduiding(Gebouwmodel, gebruiksfunctieId);
                // The entry exists for every id here, because the same filtered list made the
                // verblijfsgebied pass add one per function.
                GebruiksfunctieInfo gebruiksfunctieInfo = GebiedenResultaat.Gebruiksfuncties.Where(functie => functie.Id == gebruiksfunctieId).FirstOrDefault();

                //aantallen eis
                var aantalBadruimtenEis = BadruimteAantallenEis(gebruiksfunctieId);

                // aantal gemeenschappelijk
                int aantalBadruimten = GebiedenResultaat.AantalGemeenschappelijkeBadruimten;

                //melding van eisen aantal badruimten
                paragraaf = "4.19";
                // A requirement of 0 skips the function entirely: no rows, no test, no items.
                // Otherwise the count starts from the common baths for every function, the common
                // one included. For example, one common bath plus no own bath already meets a
                // requirement of 1.
                if (aantalBadruimtenEis > 0)
                {
                    var restgebiedenIds = GeefRestgebieden(gebruiksfunctieId);
                    for (var j = 0; j < restgebiedenIds.Count; j++)
                    {
                        var badruimteIds = GeefBadruimten(restgebiedenIds[j]);
                        aantalBadruimten = aantalBadruimten + badruimteIds.Count;
                        for (var k = 0; k < badruimteIds.Count; k++)
                        {
                            var badruimteId = badruimteIds[k];

                            string gebruiksfunctietype = "";
                            string gebruiksfunctiesubtype = "";
                            string disciplinetype = "";
                            string disciplinesubtype = "";

                            // Only the subtype is used. It becomes the Type column of the room
                            // row, and the requirement helpers read it again to tell a bath with
                            // toilet apart.
                            Gebouwmodel.GeefRuimteDeelObjecten(badruimteId, out gebruiksfunctietype, out gebruiksfunctiesubtype,out disciplinetype, out disciplinesubtype);

                            RuimteInfo ruimteInfo = new RuimteInfo()
                            {
                                Id = badruimteId,
                                Type = String.Format("{0}", gebruiksfunctiesubtype),
                                Naam = RegelgevingDataExtractor.GeefInstantieAanduiding(Gebouwmodel, badruimteId),
                                Voldoet = true
                            };
                            gebruiksfunctieInfo.OverigeRuimten.Add(ruimteInfo);
                            
                            //eisen bouwbesluit oppervlakte eisen
                            var oppervlakte = GeefBouwbesluitOppervlakteRuimte(badruimteId);
                            var breedte = GeefBreedteRuimte(badruimteId);
                            var hoogte = GeefHoogteRuimte(badruimteId);

                            // Each helper returns 0 when no rule applies. The area helper also
                            // stores the width and depth it used on ruimteInfo for the third
                            // report table.
                            var bouwbesluitOppEis = BadruimteBouwbesluitOppEis(badruimteId, gebruiksfunctieId, ruimteInfo);
                            var bouwbesluitBreedteEis = BadruimteBouwbesluitBreedteEis(badruimteId, gebruiksfunctieId);
                            var bouwbesluitHoogteEis = BadruimteBouwbesluitHoogteEis(badruimteId, gebruiksfunctieId);

                            ruimteInfo.OppervlakteEis = bouwbesluitOppEis;
                            ruimteInfo.Oppervlakte = oppervlakte;

                            // The Rapportage line is written for every bath, even when the
                            // requirement is 0, so the report always shows the measured area.
                            Resultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Rapportage, String.Format("Bouwbesluit oppervlakte van badruimte moet minstens {0} m2 zijn", bouwbesluitOppEis), GEBIEDENONDERDEEL43, String.Format("{0}", ruimteInfo.Naam), badruimteId, bouwbesluitOppEis, oppervlakte, instantieAanduiding, paragraaf));
                            // Only the area decides the bath's verdict. Width and height
                            // shortfalls below add Warnings but leave Voldoet true.
                            if (oppervlakte < bouwbesluitOppEis)
                            {
                                ruimteInfo.Voldoet = false;
                                Resultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Error, String.Format("Bouwbesluit oppervlakte {0} m2 van badruimte is niet voldoende, moet minstens {1} m2 zijn", oppervlakte, bouwbesluitOppEis), GEBIEDENONDERDEEL43, String.Format("{0}", ruimteInfo.Naam), badruimteId, bouwbesluitOppEis, oppervlakte, instantieAanduiding, paragraaf));
                            }

                            // Both measures come back in millimetres after the unit conversion.
                            // With a requirement of 0, a measure of 0 or more never triggers the
                            // warning.
                            if (breedte < bouwbesluitBreedteEis)
                            {
                                Resultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Warning, String.Format("De breedte van een badruimte moet minimaal {0} mm ", bouwbesluitBreedteEis), GEBIEDENONDERDEEL43, String.Format("{0}", ruimteInfo.Naam), badruimteId, " ", " ", instantieAanduiding, paragraaf));
                            }
                            if (hoogte < bouwbesluitHoogteEis)
                            {
                                Resultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Warning, String.Format("De hoogte van een badruimte moet minimaal {0} mm", bouwbesluitHoogteEis), GEBIEDENONDERDEEL43, String.Format("{0}", ruimteInfo.Naam), badruimteId, " ", " ", instantieAanduiding, paragraaf));
                            }
                        }
                    }
                    // The count items that follow use label 4.18 and section 42, unlike the
                    // per-bath items above, which use section 43 and 4.19.
                    paragraaf = "4.18";

                    var toets = new ToetsInfo()
                    {
                        Naam = String.Format("Aantal badruimten"),
                        Opmerking = "-",
                        Eis = String.Format("{0}", aantalBadruimtenEis),
                        Gehaald = String.Format("{0}", aantalBadruimten),
                        Voldoet = true
                    };
                    gebruiksfunctieInfo.DiverseToetsen.Add(toets);

                    // Only the wording differs between one and several required baths. The
                    // required and achieved numbers are passed the same way in both.
                    if (aantalBadruimtenEis == 1)
                    {
                        Resultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Rapportage, String.Format("Minimaal {0} badruimte is verplicht", aantalBadruimtenEis), GEBIEDENONDERDEEL42, " ", gebruiksfunctieId, (double)aantalBadruimtenEis, (double)aantalBadruimten, instantieAanduiding, paragraaf));
                    }
                    else
                    {
                        Resultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Rapportage, String.Format("Minimaal {0} badruimten zijn verplicht", aantalBadruimtenEis), GEBIEDENONDERDEEL42, " ", gebruiksfunctieId, (double)aantalBadruimtenEis, (double)aantalBadruimten, instantieAanduiding, paragraaf));
                    }
                    // The test object was already added to DiverseToetsen, so setting Voldoet to
                    // false here still reaches the report.
                    if (aantalBadruimten < aantalBadruimtenEis)
                    {
                        toets.Voldoet = false;
                        Resultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Error, String.Format("Het aantal van {0} badruimte(n) is niet voldoende, moet minstens {1} zijn", aantalBadruimten, aantalBadruimtenEis), GEBIEDENONDERDEEL42, " ", gebruiksfunctieId, (double)aantalBadruimtenEis, (double)aantalBadruimten, instantieAanduiding, paragraaf));
                    }
                }
            }
        }

        /// <summary>
        /// For each function, counts its toilets, adding the common toilets unless the function is
        /// common or a woonfunctie. Every toilet except a bath with toilet is listed with height
        /// and area checks. A count test and Rapportage items, plus function-specific notes, are
        /// written, and an Error is added when the count falls short.
        /// </summary>
        private void VoldoetAantalAanwezigheidToiletruimten(DhBasisGuidLijst gebruiksfunctieIds, RegelgevingValidatie validatieResultaten)
        {
            string paragraaf = "4.8";

            for (var i = 0; i < gebruiksfunctieIds.Count; i++)
            {
                var gebruiksfunctieId = gebruiksfunctieIds[i];
                var isParticulierEigendom = RegelgevingDataExtractor.IsWoonfunctieVoorParticulierEigendom(Gebouwmodel, gebruiksfunctieId);
                var instantieAanduiding = RegelgevingDataExtractor.GeefInstantieAanduiding(Gebouwmodel, gebruiksfunctieId);
                GebruiksfunctieInfo gebruiksfunctieInfo = GebiedenResultaat.Gebruiksfuncties.Where(functie => functie.Id == gebruiksfunctieId).FirstOrDefault();
                // Fresh lists are created here. This pass runs before the bath, buitenberging and
                // buitenruimte passes, which append to the same lists, so running it later would
                // drop their entries.
                gebruiksfunctieInfo.OverigeRuimten = new List<RuimteInfo>();
                gebruiksfunctieInfo.DiverseToetsen = new List<ToetsInfo>();

                //aantallen eis
                var aantalToiletruimten = ToiletruimteAantallenEis(gebruiksfunctieId);

                // aantal gemeenschappelijk
                int gehaaldAantalToiletruimten = 0;
                // Common toilets count for every other non-woonfunctie. For example, a
                // kantoorfunctie with 2 common toilets and 1 of its own reaches 3.
                if (!RegelgevingDataExtractor.IsGemeenschappelijkeFunctie(Gebouwmodel, gebruiksfunctieId) && !RegelgevingDataExtractor.IsWoonfunctie(Gebouwmodel, gebruiksfunctieId))
                {
                    gehaaldAantalToiletruimten = GebiedenResultaat.AantalGemeenschappelijkeToiletruimten;
                }
                
                //melding van eisen aantal toiletruimten
                if (isParticulierEigendom)
                {
                    // Label for the per-toilet items, chosen again for each function before the
                    // room loop.
                    paragraaf = "4.16";
                }
                else 
                {
                    paragraaf = "4.11";
                }
                DhBasisGuidLijst restgebiedenIds = GeefRestgebieden(gebruiksfunctieId);
                for (var j = 0; j < restgebiedenIds.Count; j++)
                {
                    var toiletruimteIds = GeefToiletruimten(restgebiedenIds[j]);
                    // The count includes every room that GeefToiletruimten accepts, including a
                    // bath with toilet, even though such rooms get no row or check in this loop.
                    gehaaldAantalToiletruimten = gehaaldAantalToiletruimten + toiletruimteIds.Count;
                    for (var k = 0; k < toiletruimteIds.Count; k++)
                    {
                        var toiletruimteId = toiletruimteIds[k];
                        
                        // A bath with toilet is counted but not listed here. It gets its row and
                        // checks in the bath pass when IsBadruimte also holds for it.
                        if (!IsBadruimteMetToilet(toiletruimteId))
                        {
                            string gebruiksfunctietype = "";
                            string gebruiksfunctiesubtype = "";
                            string disciplinetype = "";
                            string disciplinesubtype = "";

                            Gebouwmodel.GeefRuimteDeelObjecten(toiletruimteId, out gebruiksfunctietype, out gebruiksfunctiesubtype, out disciplinetype, out disciplinesubtype);

                            RuimteInfo ruimteInfo = new RuimteInfo()
                            {
                                Id = toiletruimteId,
                                Type = String.Format("{0}", gebruiksfunctiesubtype),
                                Naam = RegelgevingDataExtractor.GeefInstantieAanduiding(Gebouwmodel, toiletruimteId),
                                Voldoet = true
                            };
                            gebruiksfunctieInfo.OverigeRuimten.Add(ruimteInfo);

                            //eisen bouwbesluit oppervlakte eisen
                            var hoogteToiletruimte = GeefHoogteRuimte(toiletruimteId);
                            // Height requirement in millimetres per function: 2000 for particulier
                            // eigendom, 2100 for certain logies and woonwagen functions, 2300
                            // otherwise.
                            var hoogteToiletruimteEis = ToiletruimteHoogteEis(gebruiksfunctieId);

                            // A low toilet only adds a Warning, and the room's verdict stays true.
                            if (hoogteToiletruimte < hoogteToiletruimteEis)
                            {
                                validatieResultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Warning, String.Format("De hoogte van een toiletruimte moet minimaal {0} mm zijn", hoogteToiletruimteEis), GEBIEDENONDERDEEL42, String.Format("{0}", ruimteInfo.Naam), toiletruimteId, " ", " ", instantieAanduiding, paragraaf));
                            }

                            var oppervlakte = GeefBouwbesluitOppervlakteRuimte(toiletruimteId);
                            // Also sets the width and depth on ruimteInfo, which the third table
                            // uses to print the dimensions.
                            var toiletruimteOppEis = ToiletruimteBouwbesluitOppEis(toiletruimteId, gebruiksfunctieId, ruimteInfo);
                            ruimteInfo.OppervlakteEis = toiletruimteOppEis;
                            ruimteInfo.Oppervlakte = oppervlakte;
                            // The requirement text differs for particulier eigendom, which has a
                            // minimum width but no fixed depth. Other functions show a fixed width
                            // by depth.
                            string eis = string.Empty;
                            if (isParticulierEigendom)
                            {
                                eis = String.Format("{0} m2 (breedte >= 0,6m)", toiletruimteOppEis);
                            }
                            else
                            {
                                eis = String.Format("{0} m2 (0,9m x 1,2m)", toiletruimteOppEis);
                            }
                            validatieResultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Rapportage, String.Format("Bouwbesluitoppervlakte van een toiletruimte moet minstens {0} zijn", eis), GEBIEDENONDERDEEL42, String.Format("{0}", ruimteInfo.Naam), toiletruimteId, toiletruimteOppEis, oppervlakte, instantieAanduiding, paragraaf));

                            // An area below the requirement fails the room. With a requirement of
                            // 0, as for an accessible toilet in an excluded woonfunctie type, no
                            // area can fail.
                            if (oppervlakte < toiletruimteOppEis)
                            {
                                ruimteInfo.Voldoet = false;
                                validatieResultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Error, String.Format("Bouwbesluitoppervlakte {0} m2 van toiletruimte is niet voldoende, moet minstens {1} zijn", oppervlakte, eis), GEBIEDENONDERDEEL42, String.Format("{0}", ruimteInfo.Naam), toiletruimteId, toiletruimteOppEis, oppervlakte, instantieAanduiding, paragraaf));
                            }
                        }
                    }
                }

                if (isParticulierEigendom)
                {
                    // Label for the count items, chosen again for each function.
                    paragraaf = "4.14";
                }
                else 
                {
                    paragraaf = "4.9";
                }

                // The test is added to DiverseToetsen only after the function-specific items
                // below, and its verdict is changed afterwards when the count falls short.
                var toets = new ToetsInfo()
                {
                    Naam = String.Format("Aantal toiletruimten"),
                    Opmerking = "-",
                    Eis = String.Format("{0}", aantalToiletruimten),
                    Gehaald = String.Format("{0}", gehaaldAantalToiletruimten),
                    Voldoet = true
                };
                if (aantalToiletruimten == 1)
                {
                    validatieResultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Rapportage, String.Format("Minimaal {0} toiletruimte is verplicht", aantalToiletruimten), GEBIEDENONDERDEEL42, " ", gebruiksfunctieId, (double)aantalToiletruimten, (double)gehaaldAantalToiletruimten, instantieAanduiding, paragraaf));
                }
                else
                {
                    validatieResultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Rapportage, String.Format("Minimaal {0} toiletruimten zijn verplicht", aantalToiletruimten), GEBIEDENONDERDEEL42, " ", gebruiksfunctieId, (double)aantalToiletruimten, (double)gehaaldAantalToiletruimten, instantieAanduiding, paragraaf));
                }

                //En rekening houden met de invloed van de specifieke gebouwfunctie
                if (RegelgevingDataExtractor.IsWoonfunctie(Gebouwmodel, gebruiksfunctieId) && !RegelgevingDataExtractor.IsWoonfunctieVoorParticulierEigendom(Gebouwmodel, gebruiksfunctieId)  )
                {
                    // Only woonfuncties that are not particulier eigendom get this warning.
                    validatieResultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Warning, String.Format("Op een toiletruimte zijn niet meer dan 5 wooneenheden aangewezen"), GEBIEDENONDERDEEL42, " ", gebruiksfunctieId, " ", " ", instantieAanduiding, paragraaf));
                }

                // Only the first matching branch adds its note. The alcohol branch switches the
                // label to 4.10, which then also labels that function's shortfall Error below.
                if (RegelgevingDataExtractor.IsBijeenkomstfunctieKinderopvang(Gebouwmodel, gebruiksfunctieId) ||
                    RegelgevingDataExtractor.IsCelfunctie(Gebouwmodel, gebruiksfunctieId) ||
                    RegelgevingDataExtractor.IsGezondheidszorgfunctie(Gebouwmodel, gebruiksfunctieId) ||
                    RegelgevingDataExtractor.IsKantoorfunctie(Gebouwmodel, gebruiksfunctieId) ||
                    RegelgevingDataExtractor.IsOnderwijsfunctie(Gebouwmodel, gebruiksfunctieId))
                {
                    validatieResultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Rapportage, String.Format("Per toiletruimte niet meer dan 30 personen aangewezen"), GEBIEDENONDERDEEL42, " ", gebruiksfunctieId, " ", " ", instantieAanduiding, paragraaf));
                }
                else if (RegelgevingDataExtractor.IsBijeenkomstfunctieVoorAlcoholgebruik(Gebouwmodel, gebruiksfunctieId))
                {
                    paragraaf = "4.10";
                    validatieResultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Rapportage, String.Format("Toiletruimte is niet rechtstreeks bereikbaar vanuit een verblijfsgebied"), GEBIEDENONDERDEEL42, " ", gebruiksfunctieId, " ", " ", instantieAanduiding, paragraaf));
                }
                else if (RegelgevingDataExtractor.IsLogiesfunctie(Gebouwmodel, gebruiksfunctieId))
                {
                    validatieResultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Rapportage, String.Format("Op een toiletruimte zijn niet meer dan 6 logiesverblijven aangewezen"), GEBIEDENONDERDEEL42, " ", gebruiksfunctieId, " ", " ", instantieAanduiding, paragraaf));
                }

                gebruiksfunctieInfo.DiverseToetsen.Add(toets);

                // For example, a requirement of 2 with 1 toilet found fails the test and adds an
                // Error that carries both numbers.
                if (gehaaldAantalToiletruimten < aantalToiletruimten)
                {
                    toets.Voldoet = false;
                    validatieResultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Error, String.Format("Het aantal van {0} toiletruimte(n) is niet voldoende, moet minstens {1} zijn", gehaaldAantalToiletruimten, aantalToiletruimten), GEBIEDENONDERDEEL42, " ", gebruiksfunctieId, (double)aantalToiletruimten, (double)gehaaldAantalToiletruimten, instantieAanduiding, paragraaf));
                }
            }
        }

        /// <summary>
        /// Single accessibility rule, labelled 44 and passed through the two-dimensional
        /// ToevoegenVanMeldigen.
        /// </summary>
        private void VoegAlleBouwbesluitEisen44Toe(RegelgevingValidatie Resultaten)
        {
            var meldingen = new string[,]{
                {String.Format("woonfunctie gelegen in een woongebouw: toegankelijkheidssector verplicht als de hoogste vloer van één van de verblijfsgebieden > 12,5 m + meetniveau"), "woonfunctie gelegen in een woongebouw"}
            };
            ToevoegenVanMeldigen(meldingen, GEBIEDENONDERDEEL44, Resultaten);
        }

        /// <summary>
        /// Returns true when any function crosses its threshold. A woonfunctie in a woongebouw uses
        /// its highest gebied floor against 12.5 plus the meetniveau. A zorg woonfunctie needs GO
        /// above 500, an alcohol bijeenkomstfunctie above 150, and any other function that is not
        /// light industry, overige or a bouwwerk geen gebouw zijnde needs above 400. For example, a
        /// winkelfunctie with GO 420 makes it true.
        /// </summary>
        private bool IsToegankelijkheidssectorVerplicht(DhBasisGuidLijst gebruiksfunctieIds, RegelgevingValidatie Resultaten)
        {
            bool toegankkelheidssectorIsVerplicht = false;

            //bepaal meetniveau
            double meetNiveau = 0;
            DhBasisGuidLijst gebouwIds = RegelgevingDataExtractor.GeefGebouwen(Gebouwmodel);
            Guid gebouwId = Guid.Empty;
            if (gebouwIds.Count > 0)
            {
                // Only the first building in the list sets the meetniveau. Without any building,
                // it stays 0.
                gebouwId = gebouwIds[0];
            }

            if (gebouwId != Guid.Empty)
            {
                meetNiveau = GeefMeetNivo(gebouwId);
            }

            for (var i = 0; i < gebruiksfunctieIds.Count; i++)
            {
                var gebruiksfunctieId = gebruiksfunctieIds[i];

                // Passing null keeps GeefGebruiksfunctieGO from repeating its missing-value
                // warning. A missing GO reads as 0 and never crosses a threshold.
                var oppervlakteGebruiksfunctie = GeefGebruiksfunctieGO(gebruiksfunctieId, null);

                if (RegelgevingDataExtractor.IsWoonfunctieGelegenInWoongebouw(Gebouwmodel, gebruiksfunctieId))
                {
                    //voldoet door verblijfsgebieden
                    if (BepaalHoogsteVloerVerblijfsgebieden(gebruiksfunctieId) > (12.5 + meetNiveau))
                    {
                        toegankkelheidssectorIsVerplicht = true;
                    }

                }
                else if (RegelgevingDataExtractor.IsWoonfunctieVoorZorg(Gebouwmodel, gebruiksfunctieId))
                {
                    if ((oppervlakteGebruiksfunctie > 500))
                    {
                        toegankkelheidssectorIsVerplicht = true;
                    }
                }
                else if (RegelgevingDataExtractor.IsBijeenkomstfunctieVoorAlcoholgebruik(Gebouwmodel, gebruiksfunctieId))
                {
                    if ((oppervlakteGebruiksfunctie > 150))
                    {
                        toegankkelheidssectorIsVerplicht = true;
                    }
                }
                else if (!IsLichteIndustiefunctie(gebruiksfunctieId) && !IsOverigegebruiksfunctie(gebruiksfunctieId) && !IsBouwwerkGeenGebouwZijnde(gebruiksfunctieId))
                {
                    if ((oppervlakteGebruiksfunctie > 400))
                    {
                        toegankkelheidssectorIsVerplicht = true;
                    }
                }
            }

            return toegankkelheidssectorIsVerplicht;
        }

        private void VoldoetAanwezigheidToegankelijkheidssector(DhBasisGuidLijst gebruiksfunctieIds,
            RegelgevingValidatie Resultaten)
        {
            for (var i = 0; i < gebruiksfunctieIds.Count; i++)
            {
                var gebruiksfunctieId = gebruiksfunctieIds[i];
                //verplicht bepalen
                if (RegelgevingDataExtractor.IsWoonfunctie(Gebouwmodel, gebruiksfunctieId))
                {
                    if (RegelgevingDataExtractor.IsWoonfunctieVoorZorg(Gebouwmodel, gebruiksfunctieId))
                    {
                        //Voldoet door obv Afdeling 5.2 (toegankelijkheid)
                    }
                }
                else
                {
                    if (!RegelgevingDataExtractor.IsWoonfunctieVoorZorg(Gebouwmodel, gebruiksfunctieId))
                        if (!RegelgevingDataExtractor.IsBijeenkomstfunctieVoorAlcoholgebruik(Gebouwmodel, gebruiksfunctieId))
                    {
                        //Voldoet door obv Afdeling 5.2 (toegankelijkheid)
                    }
                }
            }
        }

        private void VoldoetBereikbaarheidToegankelijkheidssector(RegelgevingValidatie Resultaten)
        {
           

        }

        private void VoegAlleBouwbesluitEisen45Toe(RegelgevingValidatie Resultaten)
        {
            var meldingen = new string[,]{
                {String.Format("woonfunctie waarvan de gebruiksoppervlakte van de wooneenheden <= 50 m2: bergruimte mag gemeenschappelijk zijn"), "woonfunctie"},
                {String.Format("bouwbesluit oppervlakte gemeenschappelijke bergruimte >= 1,5 x aantal wooneenheden"), "woonfunctie"},
                {String.Format("bouwbesluit oppervlakte niet-gemeenschappelijke bergruimte >= 5m 2"), "woonfunctie"},
                {String.Format("breedte niet-gemeenschappelijke bergruimte >= 1800 mm"), "woonfunctie"},
                {String.Format("vrije hoogte niet-gemeenschappelijke bergruimte >= 2300 mm"), "woonfunctie"},
                {String.Format("woonfunctie waarvan de gebruiksoppervlakte van de wooneenheden > 50 m2: niet gemeenschappelijke bergruimte is verplicht"), "woonfunctie"},
                {String.Format("bouwbesluit oppervlakte >= 5 m2"), "woonfunctie"},
                {String.Format("breedte >= 1800 mm"), "woonfunctie"},
                {String.Format("vrije hoogte >= 2300 mm"), "woonfunctie"}
                
            };
            // Storage rules labelled 45, passed through the two-dimensional ToevoegenVanMeldigen.
            ToevoegenVanMeldigen(meldingen, GEBIEDENONDERDEEL45, Resultaten);
        }

        /// <summary>
        /// Checks storage only for woonfuncties that are not particulier eigendom, studenten or
        /// zorg. It requires at least one berging in the function's restgebieden and validates each
        /// berging against the area, width and height rules. The size rule depends on the sum of GO
        /// over the woonfuncties, which is computed once for the whole model.
        /// </summary>
        private void VoldoetBuitenberging(DhBasisGuidLijst gebruiksfunctieIds, RegelgevingValidatie resultaten)
        {
            string paragraaf = "4.30";

            if (gebruiksfunctieIds.Count == 0)
            {
                return;
            }
            // The sum covers every non-particulier woonfunctie, including the studenten and zorg
            // ones that this loop skips.
            double somGOAlleWoonfuncties = GeefSomGOAlleWoonfuncties(gebruiksfunctieIds);

            for (var i = 0; i < gebruiksfunctieIds.Count; i++)
            {
                var gebruiksfunctieId = gebruiksfunctieIds[i];
                if (RegelgevingDataExtractor.IsWoonfunctie(Gebouwmodel, gebruiksfunctieId) &&
                    !RegelgevingDataExtractor.IsWoonfunctieVoorParticulierEigendom(Gebouwmodel, gebruiksfunctieId) &&
                    !RegelgevingDataExtractor.IsWoonfunctieVoorStudenten(Gebouwmodel, gebruiksfunctieId)&&
                    !RegelgevingDataExtractor.IsWoonfunctieVoorZorg(Gebouwmodel, gebruiksfunctieId))
                {
                    var instantieAanduiding = RegelgevingDataExtractor.GeefInstantieAanduiding(Gebouwmodel, gebruiksfunctieId);
                    GebruiksfunctieInfo gebruiksfunctieInfo = GebiedenResultaat.Gebruiksfuncties.Where(functie => functie.Id == gebruiksfunctieId).FirstOrDefault();
                    // Collects both bergruimte and buitenberging kinds from all restgebieden of
                    // the function, concatenated per restgebied.
                    DhBasisGuidLijst bergruimtenIds = GeefBuitenbergingen(GeefRestgebieden(gebruiksfunctieId));
                    paragraaf = "4.30";
                    // The Rapportage line always requires 1 and reports the number found,
                    // including when none is found.
                    resultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Rapportage, String.Format("Buitenberging is verplicht"), GEBIEDENONDERDEEL45, " ", gebruiksfunctieId, (double)1, (double)bergruimtenIds.Count, instantieAanduiding, paragraaf));
                    // With no berging, the test is recorded as failed with 0 found and an Error is
                    // added. No room rows are created.
                    if (bergruimtenIds.Count == 0)
                    {
                        var bergruimteToets = new ToetsInfo()
                        {
                            Naam = String.Format("Aantal buitenbergingen"),
                            Opmerking = "-",
                            Eis = String.Format("{0}", 1),
                            Gehaald = String.Format("0"),
                            Voldoet = false
                        };
                        gebruiksfunctieInfo.DiverseToetsen.Add(bergruimteToets);
                        paragraaf = "4.30";
                        resultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Error, String.Format("Geen buitenberging aanwezig"), GEBIEDENONDERDEEL45, " ", gebruiksfunctieId, " ", " ", instantieAanduiding, paragraaf));
                    }
                    else
                    {
                        var bergruimteToets = new ToetsInfo()
                        {
                            Naam = String.Format("Aantal buitenbergingen"),
                            Opmerking = "-",
                            Eis = String.Format("{0}", 1),
                            Gehaald = String.Format("{0}", bergruimtenIds.Count),
                            Voldoet = true
                        };
                        gebruiksfunctieInfo.DiverseToetsen.Add(bergruimteToets);

                        //vrijheid beperking
                        if (RegelgevingDataExtractor.IsWoonfunctieVoorStudenten(Gebouwmodel, gebruiksfunctieId) ||
                            RegelgevingDataExtractor.IsWoonfunctieVoorZorg(Gebouwmodel, gebruiksfunctieId))
                        {
                            //geen bergruimte eisen
                        }
                        else
                        {
                            for (var j = 0; j < bergruimtenIds.Count; j++)
                            {
                                var bergruimteId = bergruimtenIds[j];
                                string gebruiksfunctietype = "";
                                string gebruiksfunctiesubtype = "";
                                string disciplinetype = "";
                                string disciplinesubtype = "";

                                Gebouwmodel.GeefRuimteDeelObjecten(bergruimteId, out gebruiksfunctietype, out gebruiksfunctiesubtype, out disciplinetype, out disciplinesubtype);

                                RuimteInfo ruimteInfo = new RuimteInfo()
                                {
                                    Id = bergruimteId,
                                    Type = String.Format("{0}", gebruiksfunctiesubtype),
                                    Naam = RegelgevingDataExtractor.GeefInstantieAanduiding(Gebouwmodel, bergruimteId),
                                    Voldoet = true
                                };
                                gebruiksfunctieInfo.OverigeRuimten.Add(ruimteInfo);

                                double bouwbesluitOpp = GeefBouwbesluitOppervlakteRuimte(bergruimteId);

                                // The model-wide GO sum, not the function's own GO, chooses
                                // between the shared and the private storage rules.
                                ValideerBuitenberging(resultaten, somGOAlleWoonfuncties, instantieAanduiding, bergruimteId, bouwbesluitOpp, ruimteInfo, gebruiksfunctieInfo);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sums GO over woonfuncties that are not particulier eigendom. A function without a GO
        /// adds 0 without a warning. For example, woonfuncties of 30 and 25 m2 give 55, which is
        /// above the limit of 50 used by the storage and outdoor checks.
        /// </summary>
        private double GeefSomGOAlleWoonfuncties(DhBasisGuidLijst gebruiksfunctieIds)
        {
            double result = 0;
            for (var i = 0; i < gebruiksfunctieIds.Count; i++)
            {
                var gebruiksfunctieId = gebruiksfunctieIds[i];
                if (RegelgevingDataExtractor.IsWoonfunctie(Gebouwmodel, gebruiksfunctieId) &&
                    !RegelgevingDataExtractor.IsWoonfunctieVoorParticulierEigendom(Gebouwmodel, gebruiksfunctieId))
                {
                    var oppervlakteGebruiksfunctie = GeefGebruiksfunctieGO(gebruiksfunctieId, null);
                    result = result + oppervlakteGebruiksfunctie;
                }
            }

            return result;
        }

        /// <summary>
        /// Validates one berging against the model-wide GO sum. Above 50 m2, a shared berging draws
        /// a Warning and every berging needs at least 5 m2. At or below 50, a Warning states that
        /// sharing is allowed; a shared berging needs 1.5 m2 per wooneenheid, a private one 5 m2.
        /// Width and height are always checked against 1800 and 2300 mm.
        /// </summary>
        private void ValideerBuitenberging(RegelgevingValidatie resultaten, double somGOAlleWooneenheden, string instantieAanduiding, Guid bergruimteId, double bouwbesluitOpp, RuimteInfo bergruimteInfo, GebruiksfunctieInfo gebruiksfunctieInfo)
        {
            string paragraaf = "4.30";

            double maxOppGroot = 50;

            if (somGOAlleWooneenheden > maxOppGroot)
            {
                // Above the limit, a shared berging only adds a Warning under 4.31. Its area is
                // still judged against 5 m2, and the items after it keep the 4.31 label.
                if (IsRuimteGezamenlijk(bergruimteId))
                {
                    paragraaf = "4.31";
                    resultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Warning, String.Format("Niet-gezamenlijke afsluitbare buitenberging is verplicht als de som van GO's > {0} m2, de som is {1} m2", maxOppGroot, somGOAlleWooneenheden), GEBIEDENONDERDEEL45, String.Format("{0}", bergruimteInfo.Naam), bergruimteId, " ", " ", instantieAanduiding, paragraaf));
                }
                double eisMinOpp = 5;
                resultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Rapportage, String.Format("Bouwbesluit oppervlakte buitenberging >= {0}m2", eisMinOpp), GEBIEDENONDERDEEL45, String.Format("{0}", bergruimteInfo.Naam), bergruimteId, eisMinOpp, bouwbesluitOpp, instantieAanduiding, paragraaf));
                bergruimteInfo.OppervlakteEis = eisMinOpp;
                bergruimteInfo.Oppervlakte = bouwbesluitOpp;
                if (bouwbesluitOpp < eisMinOpp)
                {
                    bergruimteInfo.Voldoet = false;
                    resultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Error, String.Format("Bouwbesluit oppervlakte buitenberging van {0} m2 is te klein, moet minstens {1} m2 zijn", bouwbesluitOpp, eisMinOpp), GEBIEDENONDERDEEL45, String.Format("{0}", bergruimteInfo.Naam), bergruimteId, eisMinOpp, bouwbesluitOpp, instantieAanduiding, paragraaf));
                }
            }
            else
            {
                paragraaf = "4.31";

                resultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Warning, String.Format("Buitenberging mag gezamenlijk zijn indien GO <= 50m2"), GEBIEDENONDERDEEL45, String.Format("{0}", bergruimteInfo.Naam), bergruimteId, " ", " ", instantieAanduiding, paragraaf));
                double eisMinOpp = 5;
                if (IsRuimteGezamenlijk(bergruimteId))
                {
                    // For example, 4 wooneenheden require 6 m2. A function without a wooneenheden
                    // value reads as 0, giving a requirement of 0 that any area meets.
                    eisMinOpp = 1.5*GeefAantalWooneenhedenGebruiksfunctie(gebruiksfunctieInfo.Id);
                    paragraaf = "4.31";
                    resultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Rapportage, String.Format("Bouwbesluit oppervlakte gezamenlijke buitenberging >= 1,5m2 x aantal wooneenheden"), GEBIEDENONDERDEEL45, String.Format("{0}", bergruimteInfo.Naam), bergruimteId, eisMinOpp, bouwbesluitOpp, instantieAanduiding, paragraaf));
                }
                else
                {
                    paragraaf = "4.31";
                    resultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Rapportage, String.Format("Bouwbesluit oppervlakte buitenberging >= {0}m2", eisMinOpp), GEBIEDENONDERDEEL45, String.Format("{0}", bergruimteInfo.Naam), bergruimteId, eisMinOpp, bouwbesluitOpp, instantieAanduiding, paragraaf));
                }

                bool oppOk = true;
                // The requirement and the measured area are stored before the comparison, so the
                // report shows them whether or not the berging fails.
                bergruimteInfo.OppervlakteEis = eisMinOpp;
                bergruimteInfo.Oppervlakte = bouwbesluitOpp;
                if (bouwbesluitOpp < eisMinOpp)
                {
                    bergruimteInfo.Voldoet = false;
                    oppOk = false;
                }
                if (!oppOk)
                {
                    paragraaf = "4.31";
                    // The Error wording follows the same shared or private split as the Rapportage
                    // line above it.
                    if (IsRuimteGezamenlijk(bergruimteId))
                    {
                        resultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Error, String.Format("Bouwbesluit oppervlakte gezamenlijke buitenberging >= 1,5m2 x aantal wooneenheden"), GEBIEDENONDERDEEL45, String.Format("{0}", bergruimteInfo.Naam), bergruimteId, eisMinOpp, bouwbesluitOpp, instantieAanduiding, paragraaf));
                    }
                    else
                    {
                        resultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Error, String.Format("Bouwbesluit oppervlakte buitenberging van {0} m2 is te klein, moet minstens {1} m2 zijn", bouwbesluitOpp, eisMinOpp), GEBIEDENONDERDEEL45, String.Format("{0}", bergruimteInfo.Naam), bergruimteId, eisMinOpp, bouwbesluitOpp, instantieAanduiding, paragraaf));
                    }
                }
            }

            // Width and height come back in millimetres after the unit conversion. A missing value
            // reads as 0 and always draws these Warnings.
            double minBreedte = 1800.0;
            if (GeefBreedteRuimte(bergruimteId) < minBreedte)
            {
                resultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Warning, String.Format("De breedte van een buitenberging moet minimaal {0} mm", minBreedte), GEBIEDENONDERDEEL45, String.Format("{0}", bergruimteInfo.Naam), bergruimteId, " ", " ", instantieAanduiding));
            }

            double minHoogte = 2300.0;
            if (GeefHoogteRuimte(bergruimteId) < minHoogte)
            {
                resultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Warning, String.Format("De hoogte van een buitenberging moet minimaal {0} mm", minHoogte), GEBIEDENONDERDEEL45, String.Format("{0}", bergruimteInfo.Naam), bergruimteId, " ", " ", instantieAanduiding));
            }
        }

        private void VoegAlleBouwbesluitEisen46Toe(RegelgevingValidatie Resultaten)
        {
            var meldingen = new string[,]{
                {String.Format("woonfunctie waarvan de bouwbesluitoppervlakte van de wooneenheden <= 40 m2: buitenruimte mag gemeenschappelijk zijn"), "woonfunctie"},
                {String.Format("bouwbesluit oppervlakte gemeenschappelijke buitenruimte >= 1 m2 x aantal wooneenheden"), "woonfunctie"},
                {String.Format("bouwbesluit oppervlakte gemeenschappelijke buitenruimte >= 4 m2"), "woonfunctie"},
                {String.Format("breedte gemeenschappelijke buitenruimte >= 1800 mm"), "woonfunctie"},
                {String.Format("buitenruimte is rechtstreeks bereikbaar vanuit de woning of via gemeenschappelijke ruimten"), "woonfunctie"},
                {String.Format("woonfunctie waarvan de gebruiksoppervlakte van de wooneenheden > 40 m2: niet gemeenschappelijke buitenruimte is verplicht"), "woonfunctie"},
                {String.Format("bouwbesluit oppervlakte >= 4 m2"), "woonfunctie"},
                {String.Format("buitenruimte is rechtstreeks bereikbaar vanuit de woning (vanuit een verblijfsgebied)"), "woonfunctie"},
                {String.Format("breedte >= 1300 mm"), "woonfunctie"}
                
            };
            // Outdoor-space rules labelled 46, passed through the two-dimensional
            // ToevoegenVanMeldigen.
            ToevoegenVanMeldigen(meldingen, GEBIEDENONDERDEEL46, Resultaten);
        }

        /// <summary>
        /// Checks outdoor space for the same woonfuncties as the storage pass. At least one
        /// buitenruimte must exist in the function's restgebieden, and each one is validated
        /// against the model-wide GO sum in ValideerBuitenruimte.
        /// </summary>
        private void VoldoetBuitenruimte(DhBasisGuidLijst gebruiksfunctieIds, RegelgevingValidatie resultaten)
        {
            string paragraaf = "4.34";

            if (gebruiksfunctieIds.Count == 0)
            {
                return;
            }
            double somGOAlleWoonfuncties = GeefSomGOAlleWoonfuncties(gebruiksfunctieIds);

            for (var i = 0; i < gebruiksfunctieIds.Count; i++)
            {
                var woonfunctieId = gebruiksfunctieIds[i];
                if (RegelgevingDataExtractor.IsWoonfunctie(Gebouwmodel, woonfunctieId) &&
                    !RegelgevingDataExtractor.IsWoonfunctieVoorParticulierEigendom(Gebouwmodel, woonfunctieId) &&
                    !RegelgevingDataExtractor.IsWoonfunctieVoorStudenten(Gebouwmodel, woonfunctieId) && 
                    !RegelgevingDataExtractor.IsWoonfunctieVoorZorg(Gebouwmodel, woonfunctieId))
                {
                    var instantieAanduiding = RegelgevingDataExtractor.GeefInstantieAanduiding(Gebouwmodel, woonfunctieId);
                    GebruiksfunctieInfo gebruiksfunctieInfo = GebiedenResultaat.Gebruiksfuncties.Where(functie => functie.Id == woonfunctieId).FirstOrDefault();
                    DhBasisGuidLijst buitenruimteIds = GeefBuitenruimten(GeefRestgebieden(woonfunctieId));
                    paragraaf = "4.34";

                    resultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Rapportage, String.Format("Buitenruimte is verplicht"), GEBIEDENONDERDEEL46, " ", woonfunctieId, (double)1, (double)buitenruimteIds.Count, instantieAanduiding, paragraaf));
                    // With no buitenruimte, the test is recorded as failed with 0 found and an
                    // Error is added, without room rows.
                    if (buitenruimteIds.Count == 0)
                    {
                        var buitenruimteToets = new ToetsInfo()
                        {
                            Naam = String.Format("Aantal buitenruimten"),
                            Opmerking = "-",
                            Eis = String.Format("{0}", 1),
                            Gehaald = String.Format("0"),
                            Voldoet = false
                        };
                        gebruiksfunctieInfo.DiverseToetsen.Add(buitenruimteToets);
                        resultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Error, String.Format("Geen buitenruimte aanwezig"), GEBIEDENONDERDEEL46, " ", woonfunctieId, " ", " ", instantieAanduiding, paragraaf));
                    }
                    else
                    {
                        var buitenruimteToets = new ToetsInfo()
                        {
                            Naam = String.Format("Aantal buitenruimten"),
                            Opmerking = "-",
                            Eis = String.Format("{0}", 1),
                            Gehaald = String.Format("{0}", buitenruimteIds.Count),
                            Voldoet = true
                        };
                        gebruiksfunctieInfo.DiverseToetsen.Add(buitenruimteToets);

                        for (var j = 0; j < buitenruimteIds.Count; j++)
                        {
                            var buitenruimteId = buitenruimteIds[j];

                            string gebruiksfunctietype = "";
                            string gebruiksfunctiesubtype = "";
                            string disciplinetype = "";
                            string disciplinesubtype = "";

                            Gebouwmodel.GeefRuimteDeelObjecten(buitenruimteId, out gebruiksfunctietype, out gebruiksfunctiesubtype, out disciplinetype, out disciplinesubtype);

                            RuimteInfo ruimteInfo = new RuimteInfo()
                            {
                                Id = buitenruimteId,
                                Type = String.Format("{0}", gebruiksfunctiesubtype),
                                Naam = RegelgevingDataExtractor.GeefInstantieAanduiding(Gebouwmodel, buitenruimteId),
                                Voldoet = true
                            };
                            gebruiksfunctieInfo.OverigeRuimten.Add(ruimteInfo);

                            double bouwbesluitOpp = GeefBouwbesluitOppervlakteRuimte(buitenruimteId);

                            ValideerBuitenruimte(resultaten, instantieAanduiding, somGOAlleWoonfuncties, bouwbesluitOpp, buitenruimteId, ruimteInfo, gebruiksfunctieInfo);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Validates one buitenruimte. At or below 50 m2 total GO, a shared one needs 1 m2 per
        /// wooneenheid and a private one 4 m2; the minimum width is 1300 mm when shared and 1500 mm
        /// otherwise. Above 50, a shared one always fails, with a test and an Error, and the area
        /// rule is 4 m2 with a width of 1500 mm.
        /// </summary>
        private void ValideerBuitenruimte(RegelgevingValidatie resultaten, string instantieAanduiding, double somGOAlleWoonfuncties, double bouwbesluitOpp, Guid buitenruimteId, RuimteInfo buitenruimteInfo, GebruiksfunctieInfo gebruiksfunctieInfo)
        {
            string paragraaf = "4.35";
            if (somGOAlleWoonfuncties <= 50)
            {
                resultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Warning, String.Format("Buitenruimte mag gezamenlijk zijn indien indien GO <= 50m2"), GEBIEDENONDERDEEL45, String.Format("{0}", buitenruimteInfo.Naam), buitenruimteId, " ", " ", instantieAanduiding, paragraaf));
                if (IsRuimteGezamenlijk(buitenruimteId))
                {
                    var aantalWE = GeefAantalWooneenhedenGebruiksfunctie(gebruiksfunctieInfo.Id);
                    // The requirement equals the number of wooneenheden in m2. For example, 6
                    // wooneenheden require 6 m2, and a missing count requires 0.
                    double eis55 = aantalWE;

                    resultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Rapportage, String.Format("Bouwbesluit oppervlakte gezamenlijke buitenruimte >= 1m2 x aantal wooneenheden ({0})", aantalWE), GEBIEDENONDERDEEL46, String.Format("{0}", buitenruimteInfo.Naam), buitenruimteId, eis55, bouwbesluitOpp, instantieAanduiding, paragraaf));

                    buitenruimteInfo.Oppervlakte = bouwbesluitOpp;
                    buitenruimteInfo.OppervlakteEis = eis55;
                    if (bouwbesluitOpp < eis55)
                    {
                        buitenruimteInfo.Voldoet = false;
                        resultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Error, String.Format("Bouwbesluit oppervlakte gezamenlijke buitenruimte >= 1m2 x aantal wooneenheden ({0})", aantalWE), GEBIEDENONDERDEEL46, String.Format("Buitenruimte"), buitenruimteId, eis55, bouwbesluitOpp, instantieAanduiding, paragraaf));

                    }
                }
                else
                {
                    double eis55 = 4;
                    resultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Rapportage, String.Format("Bouwbesluit oppervlakte buitenruimte >= {0} m2", eis55), GEBIEDENONDERDEEL46, String.Format("{0}", buitenruimteInfo.Naam), buitenruimteId, eis55, bouwbesluitOpp, instantieAanduiding, paragraaf));

                    buitenruimteInfo.Oppervlakte = bouwbesluitOpp;
                    buitenruimteInfo.OppervlakteEis = eis55;
                    if (bouwbesluitOpp < eis55)
                    {
                        buitenruimteInfo.Voldoet = false;
                        resultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Error, String.Format("Bouwbesluit oppervlakte niet gezamenlijke buitenruimte van {0} m2 is te klein, moet minstens {1} m2 zijn", bouwbesluitOpp, eis55), GEBIEDENONDERDEEL46, String.Format("{0}", buitenruimteInfo.Naam), buitenruimteId, eis55, bouwbesluitOpp, instantieAanduiding, paragraaf));

                    }
                }
                
                // Reachability cannot be measured from the model, so it is always reported as a
                // Warning for the user to verify.
                resultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Warning, String.Format("Buitenruimte is rechtstreeks bereikbaar vanuit de woning of via gezamenlijke ruimten"), GEBIEDENONDERDEEL46, String.Format("{0}", buitenruimteInfo.Naam), buitenruimteId, " ", " ", instantieAanduiding, paragraaf));

                double breedte = GeefBreedteRuimte(buitenruimteId);
                double minBreedte = 1500;

                if (IsRuimteGezamenlijk(buitenruimteId))
                {
                    minBreedte = 1300;
                }

                if (breedte < minBreedte)
                {
                    resultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Warning, String.Format("De breedte van een buitenruimte moet minimaal {0} mm", minBreedte), GEBIEDENONDERDEEL46, String.Format("{0}", buitenruimteInfo.Naam), buitenruimteId, " ", " ", instantieAanduiding, paragraaf));
                }
            }
            else
            {
                // A shared buitenruimte fails as soon as the total exceeds 50 m2, whatever its
                // area. The area check below can still add its own Error.
                if (IsRuimteGezamenlijk(buitenruimteId))
                {
                    var toets = new ToetsInfo()
                    {
                        Naam = String.Format("Niet-gezamenlijke buitenruimte van {0} is verplicht", instantieAanduiding),
                        Opmerking = "-",
                        Eis = String.Format("{0}", 1),
                        Gehaald = String.Format("nee"),
                        Voldoet = false
                    };
                    gebruiksfunctieInfo.DiverseToetsen.Add(toets);
                    buitenruimteInfo.Voldoet = false;
                    resultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Error, String.Format("Niet-gezamenlijke buitenruimte is verplicht"), GEBIEDENONDERDEEL46, " ", buitenruimteId, " ", " ", instantieAanduiding, paragraaf));
                }
                double eis55 = 4;

                resultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Rapportage, String.Format("Bouwbesluit oppervlakte buitenruimte >= {0} m2", eis55), GEBIEDENONDERDEEL46, String.Format("{0}", buitenruimteInfo.Naam), buitenruimteId, eis55, bouwbesluitOpp, instantieAanduiding, paragraaf));
                
                resultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Warning, String.Format("Buitenruimte is rechtstreeks bereikbaar vanuit de woning (vanuit een verblijfsgebied)"), GEBIEDENONDERDEEL46, String.Format("{0}", buitenruimteInfo.Naam), buitenruimteId, " ", " ", instantieAanduiding, paragraaf));

                buitenruimteInfo.Oppervlakte = bouwbesluitOpp;
                buitenruimteInfo.OppervlakteEis = eis55;
                if (bouwbesluitOpp < eis55)
                {
                    buitenruimteInfo.Voldoet = false;
                    resultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Error, String.Format("Bouwbesluit oppervlakte niet-gezamenlijke buitenruimte van {0} m2 is te klein, moet minstens {1} m2 zijn", bouwbesluitOpp, eis55), GEBIEDENONDERDEEL46, String.Format("{0}", buitenruimteInfo.Naam), buitenruimteId, eis55, bouwbesluitOpp, instantieAanduiding, paragraaf));
                }

                double breedte = GeefBreedteRuimte(buitenruimteId);
                double minBreedte = 1500;
                if (breedte < minBreedte)
                {
                    resultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Warning, String.Format("De breedte van een buitenruimte moet minimaal {0} mm", minBreedte), GEBIEDENONDERDEEL46, String.Format("{0}", buitenruimteInfo.Naam), buitenruimteId, " ", " ", instantieAanduiding, paragraaf));
                }
            }
        }

        /// <summary>
        /// Reads the function's gebruiksoppervlakte as a nullable value. A missing value yields 0
        /// and, only when Resultaten is not null, a Warning. The verblijfsgebied pass passes its
        /// results, so each function warns once. The threshold and sum helpers pass null and stay
        /// silent.
        /// </summary>
        private double GeefGebruiksfunctieGO(Guid gebruiksfunctieId, RegelgevingValidatie Resultaten)
        {
            double gebruiksfunctieGO = 0;

            Nullable<double> maybeGO = Gebouwmodel.GeefInstantieEigenschapWaarde<Nullable<double>>(gebruiksfunctieId,
                DhBouwbesluitGlobaal.GeefItemId(DhDbKlasseEnum.Ruimtegroep, DhBouwbesluitEigenschapType.Gebruiksoppervlakte), null, false, false);

            if (maybeGO != null)
            {
                gebruiksfunctieGO = maybeGO.Value;
            }
            else if (Resultaten != null)
            {
                var instantieAanduiding = RegelgevingDataExtractor.GeefInstantieAanduiding(Gebouwmodel, gebruiksfunctieId);
                Resultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Warning, String.Format("Gebruiksoppervlakte bij de gebruiksfunctie is niet ingevuld of kan niet bepaald worden"), GEBIEDENONDERDEEL41, " ", gebruiksfunctieId, " ", " ", instantieAanduiding));
            }

            return gebruiksfunctieGO;
        }

        /// <summary>
        /// Reads the GO including common area with 0 as default. Unlike GO, a missing value never
        /// produces a warning.
        /// </summary>
        private double GeefGebruiksfunctieGOIncl(Guid gebruiksfunctieId, RegelgevingValidatie Resultaten)
        {
            double result = Gebouwmodel.GeefInstantieEigenschapWaarde<double>(gebruiksfunctieId,
                DhBouwbesluitGlobaal.GeefItemId(DhDbKlasseEnum.Ruimtegroep, DhBouwbesluitEigenschapType.GebruiksoppervlakteGemeenschappelijkeFunctie), 0, false, false);

            return result;
        }

        /// <summary>
        /// Room area read from the room-class property, with 0 when it is missing. Every area
        /// comparison treats that 0 as a real measurement.
        /// </summary>
        private double GeefBouwbesluitOppervlakteRuimte(Guid verblijfsruimteId)
        {
            Guid itemId = DhBouwbesluitGlobaal.GeefItemId(DhDbKlasseEnum.Ruimte, DhBouwbesluitEigenschapType.BouwbesluitOppervlakte);
            double oppervlakteVerblijfsruimte = Gebouwmodel.GeefInstantieEigenschapWaarde<double>(verblijfsruimteId, itemId, 0, false, false);

            return oppervlakteVerblijfsruimte;
        }

        private double GeefBreedteRuimte(Guid verblijfsruimteId)
        {
            double breedte = 0;
            var breedteEigenschapId = DhBouwbesluitGlobaal.GeefItemId(DhDbKlasseEnum.Ruimte, DhBouwbesluitEigenschapType.Breedte);
            DhItem breedteOmg = Gebouwmodel.GeefInstantieEigenschap(verblijfsruimteId, breedteEigenschapId);
            if (breedteOmg != null)
            {
                object breedteWaarde = breedteOmg.Waarde;
                if (breedteWaarde != null)
                {
                    breedte = Convert.ToDouble(DhWaarde.WaardeToString(eItemWaardeType.DhDouble, breedteWaarde));
                    if (breedteOmg.GeefInfo("Eenheid") == "m")
                    {
                        breedte *= 1000;
                    }
                }
            }

            return breedte;
        }

        /// <summary>
        /// Same conversion as GeefBreedteRuimte for the height property: metres are multiplied by
        /// 1000, and a missing value returns 0.
        /// </summary>
        private double GeefHoogteRuimte(Guid verblijfsruimteId)
        {
            double hoogte = 0;
            var hoogteEigenschapId = DhBouwbesluitGlobaal.GeefItemId(DhDbKlasseEnum.Ruimte, DhBouwbesluitEigenschapType.Hoogte);
            DhItem hoogteOmg = Gebouwmodel.GeefInstantieEigenschap(verblijfsruimteId, hoogteEigenschapId);
            if (hoogteOmg != null)
            {
                object hoogteWaarde = hoogteOmg.Waarde;
                if (hoogteWaarde != null)
                {
                    hoogte = Convert.ToDouble(DhWaarde.WaardeToString(eItemWaardeType.DhDouble, hoogteWaarde));
                    if (hoogteOmg.GeefInfo("Eenheid") == "m")
                    {
                        hoogte *= 1000;
                    }
                }
            }

            return hoogte;
        }

        /// <summary>
        /// Returns the flag as text, starting from bool.FalseString. Callers compare the lowercased
        /// text with "true", so only a stored true value passes, and a missing value counts as
        /// false.
        /// </summary>
        private string GeefGemeenschappelijkVerblijfsgebied(Guid verblijfsgebiedId)
        {
            string gemeenschappelijkVerblijfsgebied = bool.FalseString;
            Guid itemId = DhBouwbesluitGlobaal.GeefItemId(DhDbKlasseEnum.Ruimtegroep, DhBouwbesluitEigenschapType.Gemeenschappelijk);

            var gemv = Gebouwmodel.GeefInstantieEigenschapWaarde<Nullable<bool>>(verblijfsgebiedId, itemId, null, false, false);
            if (gemv != null)
            {
                gemeenschappelijkVerblijfsgebied = DhWaarde.WaardeToString(eItemWaardeType.DhBool, gemv);
            }
            return gemeenschappelijkVerblijfsgebied;
        }

        private string GeefGemeenschappelijkVerblijfsruimte(Guid verblijfsruimteId)
        {
            string gemeenschappelijkeVerblijfsruimte = bool.FalseString;
            Guid itemId = DhBouwbesluitGlobaal.GeefItemId(DhDbKlasseEnum.Ruimte, DhBouwbesluitEigenschapType.Gemeenschappelijk);

            var gemv = Gebouwmodel.GeefInstantieEigenschapWaarde<Nullable<bool>>(verblijfsruimteId, itemId, null, false, false);
            if (gemv != null)
            { 
                gemeenschappelijkeVerblijfsruimte = DhWaarde.WaardeToString(eItemWaardeType.DhBool, gemv); 
            }

            return gemeenschappelijkeVerblijfsruimte; 
        }

        /// <summary>
        /// Looks the flag up by the property name "gezamenlijk" rather than by an item id.
        /// IsRuimteGezamenlijk compares the lowercased text with "true".
        /// </summary>
        private string GeefEigenschapGezamenlijkRuimte(Guid ruimteId)
        {
            string eigenschapGezamenlijkRuimte = bool.FalseString;

            var eigenschap = Gebouwmodel.GeefInstantieEigenschapWaarde<Nullable<bool>>(ruimteId, "gezamenlijk", null, false, false);
            if (eigenschap != null)
            { 
                eigenschapGezamenlijkRuimte = DhWaarde.WaardeToString(eItemWaardeType.DhBool, eigenschap); 
            }

            return eigenschapGezamenlijkRuimte;
        }

        /// <summary>
        /// Kitchen-place flags are read in four variants, for a gebied or a room and for
        /// kooktoestel or aanrecht. Each returns the flag as text, with bool.FalseString when the
        /// value is missing.
        /// </summary>
        private string GeefOpstelplaatsVoorKooktoestelVerblijfsgebied(Guid verblijfsgebiedId)
        {
            string result = bool.FalseString;
            Guid itemId = DhBouwbesluitGlobaal.GeefItemId(DhDbKlasseEnum.Ruimtegroep,
                DhBouwbesluitEigenschapType.OpstelplaatsKooktoestel);

            var opstelplaatsKooktoestel = Gebouwmodel.GeefInstantieEigenschapWaarde<Nullable<bool>>(verblijfsgebiedId, itemId, null, false, false);
            if (opstelplaatsKooktoestel != null)
            {
                result = DhWaarde.WaardeToString(eItemWaardeType.DhBool, opstelplaatsKooktoestel);
            }

            return result;
        }

        private string GeefOpstelplaatsVoorAanrechtVerblijfsgebied(Guid verblijfsgebiedId)
        {
            string result = bool.FalseString;
            Guid itemId = DhBouwbesluitGlobaal.GeefItemId(DhDbKlasseEnum.Ruimtegroep, DhBouwbesluitEigenschapType.OpstelplaatsAanrecht);

            var opstelplaatsAanrecht = Gebouwmodel.GeefInstantieEigenschapWaarde<Nullable<bool>>(verblijfsgebiedId, itemId, null, false, false);
            if (opstelplaatsAanrecht != null)
            {
                result = DhWaarde.WaardeToString(eItemWaardeType.DhBool, opstelplaatsAanrecht);
            }

            return result;
        }

        private string GeefOpstelplaatsVoorKooktoestelVerblijfsruimte(Guid verblijfsgebiedId)
        {
            string result = bool.FalseString;

            Guid itemId = DhBouwbesluitGlobaal.GeefItemId(DhDbKlasseEnum.Ruimte,
                DhBouwbesluitEigenschapType.OpstelplaatsKooktoestel);

            var opstelplaatsKooktoestel = Gebouwmodel.GeefInstantieEigenschapWaarde<Nullable<bool>>(verblijfsgebiedId, itemId, null, false, false);
            if (opstelplaatsKooktoestel != null)
            {
                result = DhWaarde.WaardeToString(eItemWaardeType.DhBool, opstelplaatsKooktoestel);
            }

            return result;
        }

        private string GeefOpstelplaatsVoorAanrechtVerblijfsruimte(Guid verblijfsgebiedId)
        {
            string result = bool.FalseString;
            Guid itemId = DhBouwbesluitGlobaal.GeefItemId(DhDbKlasseEnum.Ruimte, DhBouwbesluitEigenschapType.OpstelplaatsAanrecht);

            var opstelplaatsAanrecht = Gebouwmodel.GeefInstantieEigenschapWaarde<Nullable<bool>>(verblijfsgebiedId, itemId, null, false, false);
            if (opstelplaatsAanrecht != null)
            {
                result = DhWaarde.WaardeToString(eItemWaardeType.DhBool, opstelplaatsAanrecht);
            }

            return result;
        }

        /// <summary>
        /// Returns the persons count, or 0 when it is not set. A Warning is only added when
        /// toonWaarschuwing is true and the function is neither a woonfunctie nor common.
        /// ToiletruimteAantallenEis calls with false and null results, so it never reaches the
        /// warning path.
        /// </summary>
        private int GeefAantalPersonenGebruiksfunctie(Guid gebruiksfunctieId, RegelgevingValidatie ValidatieResultaten, bool toonWaarschuwing)
        {
            int aantalPersonen = 0;
            var aantalPersonenEigenschapId = DhBouwbesluitGlobaal.GeefItemId(DhDbKlasseEnum.Ruimtegroep,
                DhBouwbesluitEigenschapType.AantalPersonen);

            Nullable<int> waarde = Gebouwmodel.GeefInstantieEigenschapWaarde<Nullable<int>>(gebruiksfunctieId,
                aantalPersonenEigenschapId, null, false, false);
            if (waarde != null)
            {
                aantalPersonen = Convert.ToInt32(waarde);
            }
            else if (toonWaarschuwing)
            {
                // The entry lookup needs the function to be in Gebruiksfuncties already. The
                // verblijfsgebied pass adds it just before calling here.
                var gebruiksInfo = GebiedenResultaat.Gebruiksfuncties.Where(functie => functie.Id == gebruiksfunctieId).FirstOrDefault();

                if (!RegelgevingDataExtractor.IsWoonfunctie(Gebouwmodel, gebruiksfunctieId) &&
                    !RegelgevingDataExtractor.IsGemeenschappelijkeFunctie(Gebouwmodel, gebruiksfunctieId))
                {
                    ValidatieResultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Warning, "Aantal personen is nog niet ingevuld", GEBIEDENONDERDEEL41, " ", gebruiksfunctieId, " ", " ", gebruiksInfo.Naam));
                }
            }

            return aantalPersonen;
        }

        /// <summary>
        /// Wooneenheden count read with 0 as default. The shared-berging and shared-buitenruimte
        /// requirements and the woonfunctie toilet count scale with it.
        /// </summary>
        private int GeefAantalWooneenhedenGebruiksfunctie(Guid gebruiksfunctieId)
        {
            var aantalPersonenEigenschapId = DhBouwbesluitGlobaal.GeefItemId(DhDbKlasseEnum.Ruimtegroep,
                DhBouwbesluitEigenschapType.AantalWooneenheden);

            var aantal = Gebouwmodel.GeefInstantieEigenschapWaarde<int>(gebruiksfunctieId, aantalPersonenEigenschapId, 0, false, false);
    
            return aantal;
        }

        private double GeefMeetNivo(Guid gebouwObjectId)
        {
            double result = 0;
            var eigenschapId = DhBouwbesluitGlobaal.GeefItemId(DhDbKlasseEnum.Ruimtegroep, DhBouwbesluitEigenschapType.Meetniveau);

            DhItem omgMn = Gebouwmodel.GeefInstantieEigenschap(gebouwObjectId, eigenschapId);
            if (omgMn != null)
            {
                object waarde = omgMn.Waarde;
                if (waarde != null)
                {
                    result = Convert.ToDouble(waarde);
                    if (omgMn.GeefInfo("Eenheid") == "m")
                    {
                        result *= 1000;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Highest floor level of a gebied, taken as the maximum over its verblijfsruimten. The
        /// maximum starts at 0, so a gebied without rooms, or with only negative floor levels such
        /// as -3000 and -500, returns 0.
        /// </summary>
        private double GeefVloerHoogteTovMeetnivoVG(Guid verblijfsgebiedId)
        {
            double hoogte = 0.0;
            DhBasisGuidLijst verblijfsruimteIds = GeefVerblijfsruimten(verblijfsgebiedId);

            for (int i = 0; i < verblijfsruimteIds.Count; i++)
            {
                double hoogteVR = GeefVloerHoogteTovMeetnivoVR(verblijfsruimteIds[i]);
                if (hoogteVR > hoogte)
                {
                    hoogte = hoogteVR;
                }
            }

            return hoogte;
        }

        /// <summary>
        /// Looks the property up by its literal name. Metres are converted to millimetres, and a
        /// missing value returns 0.
        /// </summary>
        private double GeefVloerHoogteTovMeetnivoVR(Guid verblijfsruimteId)
        {
            double hoogte = 0.0;

            var omghn = Gebouwmodel.GeefInstantieEigenschap(verblijfsruimteId, "vloerhoogte t.o.v. meetniveau");
            if (omghn != null)
            {
                object waarde = omghn.Waarde;
                if (waarde != null)
                {
                    hoogte = Convert.ToDouble(DhWaarde.WaardeToString(eItemWaardeType.DhDouble, waarde));
                    if (omghn.GeefInfo("Eenheid") == "m")
                    {
                        hoogte *= 1000;
                    }
                }
            }

            return hoogte;
        }

        /// <summary>
        /// Highest floor over all verblijfsgebieden of a function, starting from 0. Only the
        /// woongebouw case of IsToegankelijkheidssectorVerplicht reads it.
        /// </summary>
        private double BepaalHoogsteVloerVerblijfsgebieden(Guid gebruiksfunctieId)
        {
            DhBasisGuidLijst verblijfsgebiedenIds = GeefVerblijfsgebieden(gebruiksfunctieId);

            double hoogsteVloer = 0.0;

            for (var i = 0; i < verblijfsgebiedenIds.Count; i++)
            {
                var verblijfsgebiedId = verblijfsgebiedenIds[i];

                double hoogteVerblijfsgebied = GeefVloerHoogteTovMeetnivoVG(verblijfsgebiedId);
                if (hoogteVerblijfsgebied > hoogsteVloer)
                {
                    hoogsteVloer = hoogteVerblijfsgebied;
                }
            }

            return hoogsteVloer;
        }

        /// <summary>
        /// Sums the gebied-class area over the given gebieden, with 0 for each missing value. It
        /// gives the achieved total for the 55% rule.
        /// </summary>
        private double BepaalSomBouwbesluitOppervlakteVG(DhBasisGuidLijst verblijfsgebiedenIds)
        {
            var itemId = DhBouwbesluitGlobaal.GeefItemId(DhDbKlasseEnum.Ruimtegroep,
                DhBouwbesluitEigenschapType.BouwbesluitOppervlakte);

            var somBouwbesluitOppVG = 0.0;
            for (var i = 0; i < verblijfsgebiedenIds.Count; i++)
            {
                somBouwbesluitOppVG += Gebouwmodel.GeefInstantieEigenschapWaarde<double>(verblijfsgebiedenIds[i], itemId, 0, false, false);
            }

            return somBouwbesluitOppVG;
        }

        /// <summary>
        /// Reads the accessibility-sector flag by name as text. IsIntegraalToegankelijk accepts it
        /// only when it lowercases to "true", so a missing flag means not integrally accessible.
        /// </summary>
        private string GeefIntegraalToegankelijk(Guid ruimteId)
        {
            string integraalToeganlijk = bool.FalseString;
            
            var instantie = Gebouwmodel.GeefInstantieEigenschapWaarde<Nullable<bool>>(ruimteId, "gelegen in toegankelijkheidssector", null, false, false);
            if (instantie != null)
            { 
                integraalToeganlijk = DhWaarde.WaardeToString(eItemWaardeType.DhBool, instantie); 
            }

            return integraalToeganlijk;
        }

        private bool IsIntegraalToegankelijk(Guid badruimteId)
        {
            if (GeefIntegraalToegankelijk(badruimteId).ToLower() == "true")
                return true;

            return false;
        }

        private DhBasisGuidLijst GeefGebruiksfuncties()
        {
            var gebruiksfunctieIds = RegelgevingDataExtractor.GeefGebruiksfuncties(Gebouwmodel);

            // verwijder de gebruiksfuncties zonder ruimtegroepen en de instanties die geen gebruiksfunctie zijn
            for (var i = gebruiksfunctieIds.Count - 1; i >= 0; i--)
            {
                // Walking from the end lets RemoveAt drop an entry without shifting indices still
                // to be visited. A function needs at least one sub-instance of class Ruimtegroep,
                // and must pass the gebruiksfunctie test, to stay in the list.
                var verblijfsgebiedenIds = Gebouwmodel.GeefSubInstantieInstanties(gebruiksfunctieIds[i], DhDbKlasseEnum.Ruimtegroep);
                if ( verblijfsgebiedenIds.Count == 0)
                {
                    gebruiksfunctieIds.RemoveAt(i);
                    continue;
                }

                if (!RegelgevingDataExtractor.IsGebruiksfunctie(Gebouwmodel, gebruiksfunctieIds[i]))
                {
                    gebruiksfunctieIds.RemoveAt(i);
                    continue;
                }

             }

            return gebruiksfunctieIds;
        }

        /// <summary>
        /// Direct sub-ruimtegroepen of the function that the model extractor accepts as
        /// verblijfsgebied, in model order.
        /// </summary>
        private DhBasisGuidLijst GeefVerblijfsgebieden(Guid gebruiksfunctieId)
        {
            var result = new DhBasisGuidLijst();

            var subGroepen = Gebouwmodel.GeefRuimtegroepSubRuimtegroepen(gebruiksfunctieId);

            for (var i = 0; i < subGroepen.Count; i++)
            {
                if (IsVerblijfsgebied(subGroepen[i]))
                {
                    result.Add(subGroepen[i]);
                }
            }

            return result;
        }

        /// <summary>
        /// Direct sub-ruimtegroepen of the function that are restgebieden. Toilets, baths,
        /// bergingen and buitenruimten are only searched inside these.
        /// </summary>
        private DhBasisGuidLijst GeefRestgebieden(Guid gebruiksfunctieId)
        {
            var result = new DhBasisGuidLijst();

            var subGroepen = Gebouwmodel.GeefRuimtegroepSubRuimtegroepen(gebruiksfunctieId);

            for (var i = 0; i < subGroepen.Count; i++)
            {
                if (RegelgevingDataExtractor.IsRestgebied(Gebouwmodel, subGroepen[i]))
                {
                    result.Add(subGroepen[i]);
                }
            }

            return result;
        }

        /// <summary>
        /// Rooms of one ruimtegroep that pass the verblijfsruimte test, in model order.
        /// </summary>
        private DhBasisGuidLijst GeefVerblijfsruimten(Guid verblijfsgebiedenId)
        {
            DhBasisGuidLijst result = new DhBasisGuidLijst();

            DhBasisGuidLijst ruimteIds = Gebouwmodel.GeefRuimtegroepRuimtes(verblijfsgebiedenId);

            for (var i = 0; i < ruimteIds.Count; i++)
            {
                if (IsVerblijfsruimte(ruimteIds[i]))
                {
                    result.Add(ruimteIds[i]);
                }
            }

            return result;
        }

        /// <summary>
        /// Rooms of one restgebied that are either a bergruimte or a buitenberging, so both kinds
        /// count toward the buitenberging requirement.
        /// </summary>
        private DhBasisGuidLijst GeefBuitenbergingen(Guid restgebiedenId)
        {
            DhBasisGuidLijst result = new DhBasisGuidLijst();

            DhBasisGuidLijst bergruimteIds = Gebouwmodel.GeefRuimtegroepRuimtes(restgebiedenId);
            for (var i = 0; i < bergruimteIds.Count; i++)
            {
                if (RegelgevingDataExtractor.IsBergruimte(Gebouwmodel, bergruimteIds[i])
                    || RegelgevingDataExtractor.IsBuitenberging(Gebouwmodel, bergruimteIds[i]))
                {
                    result.Add(bergruimteIds[i]);
                }
            }

            return result;
        }

        /// <summary>
        /// Concatenates the verblijfsruimten of several gebieden. A room in two gebieden appears
        /// twice.
        /// </summary>
        private DhBasisGuidLijst GeefVerblijfsruimten(DhBasisGuidLijst verblijfsgebiedenIds)
        {
            DhBasisGuidLijst result = new DhBasisGuidLijst();
            for (var i = 0; i < verblijfsgebiedenIds.Count; i++)
            {
                result.AddRange(GeefVerblijfsruimten(verblijfsgebiedenIds[i]));
            }

            return result;
        }

        /// <summary>
        /// Concatenates the bergingen of several restgebieden, keeping duplicates, so the count
        /// compared with the requirement of 1 is the list length.
        /// </summary>
        private DhBasisGuidLijst GeefBuitenbergingen(DhBasisGuidLijst restgebiedenIds)
        {
            DhBasisGuidLijst result = new DhBasisGuidLijst();
            for (var i = 0; i < restgebiedenIds.Count; i++)
            {
                result.AddRange(GeefBuitenbergingen(restgebiedenIds[i]));
            }

            return result;
        }

        private DhBasisGuidLijst GeefBuitenruimten(DhBasisGuidLijst restgebiedenIds)
        {
            DhBasisGuidLijst result = new DhBasisGuidLijst();
            for (var i = 0; i < restgebiedenIds.Count; i++)
            {
                result.AddRange(GeefBuitenruimten(restgebiedenIds[i]));
            }

            return result;
        }

        /// <summary>
        /// Rooms of one restgebied that pass the buitenruimte test.
        /// </summary>
        private DhBasisGuidLijst GeefBuitenruimten(Guid restgebiedenId)
        {
            DhBasisGuidLijst result = new DhBasisGuidLijst();

            DhBasisGuidLijst ruimteIds = Gebouwmodel.GeefRuimtegroepRuimtes(restgebiedenId);
            for (var i = 0; i < ruimteIds.Count; i++)
            {
                if (RegelgevingDataExtractor.IsBuitenruimte(Gebouwmodel, ruimteIds[i]))
                {
                    result.Add(ruimteIds[i]);
                }
            }

            return result;
        }

        /// <summary>
        /// Rooms of one restgebied that are a toilet or a bath with toilet. The toilet pass counts
        /// both but checks only the plain toilets.
        /// </summary>
        private DhBasisGuidLijst GeefToiletruimten(Guid restgebiedenId)
        {
            DhBasisGuidLijst result = new DhBasisGuidLijst();

            DhBasisGuidLijst ruimteIds = Gebouwmodel.GeefRuimtegroepRuimtes(restgebiedenId);
            for (var i = 0; i < ruimteIds.Count; i++)
            {
                if (IsToiletruimte(ruimteIds[i]) 
                    || IsBadruimteMetToilet(ruimteIds[i]))
                {
                    result.Add(ruimteIds[i]);
                }
            }

            return result;
        }

        /// <summary>
        /// Rooms of one restgebied that pass the bath test. Unlike GeefToiletruimten, no combined
        /// kind is added here.
        /// </summary>
        private DhBasisGuidLijst GeefBadruimten(Guid restgebiedenId)
        {
            DhBasisGuidLijst result = new DhBasisGuidLijst();

            DhBasisGuidLijst ruimteIds = Gebouwmodel.GeefRuimtegroepRuimtes(restgebiedenId);
            for (var i = 0; i < ruimteIds.Count; i++)
            {
                if (RegelgevingDataExtractor.IsBadruimte(Gebouwmodel, ruimteIds[i]))
                {
                    result.Add(ruimteIds[i]);
                }
            }

            return result;
        }
        /// <summary>
        /// Returns true unless the summed gebied area is below 55% of the base GO. The base is
        /// GOIncl when any common function exists and the function is not a woonfunctie; otherwise
        /// it is GO. For example, GO 120 gives 66, and GOIncl 130 gives 71.5. Studenten and
        /// particulier woonfuncties skip the comparison and return true with a minimum of 0.
        /// </summary>
        private bool Voldoet55ProcentEisGO(Guid gebruiksfunctieId, GebruiksfunctieInfo gebruiksfunctieInfo, string instantieAanduiding, DhBasisGuidLijst verblijfsgebiedenIds, RegelgevingValidatie Resultaten, out double minimum55ProcentGOEis, out double gehaald55ProcentGOEis)
        {
            minimum55ProcentGOEis = 0.0;
            bool result = true;
            string paragraaf = "4.2";

            // The achieved total is computed for every caller, so even skipped functions report
            // their summed gebied area.
            gehaald55ProcentGOEis = BepaalSomBouwbesluitOppervlakteVG(verblijfsgebiedenIds);

            double GO = 0;
            if (!RegelgevingDataExtractor.IsWoonfunctieVoorStudenten(Gebouwmodel, gebruiksfunctieId) && !RegelgevingDataExtractor.IsWoonfunctieVoorParticulierEigendom(Gebouwmodel, gebruiksfunctieId))
            {
                if (GebiedenResultaat.GemeenschappelijkFunctieAanwezig && !RegelgevingDataExtractor.IsWoonfunctie(Gebouwmodel, gebruiksfunctieId))
                {
                    GO = gebruiksfunctieInfo.GOIncl;
                }
                else
                {
                    GO = gebruiksfunctieInfo.GO;
                }
                minimum55ProcentGOEis = GO * 55 / 100;

                if (GebiedenResultaat.GemeenschappelijkFunctieAanwezig && !RegelgevingDataExtractor.IsWoonfunctie(Gebouwmodel, gebruiksfunctieId))
                {
                    Resultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Rapportage, String.Format("Totaal bouwbesluit oppervlakte verblijfsgebied is minimaal 55% van het GO incl. gemeenschappelijk"), GEBIEDENONDERDEEL41, " ", gebruiksfunctieId, minimum55ProcentGOEis, gehaald55ProcentGOEis, instantieAanduiding, paragraaf));
                }
               else
                {
                    Resultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Rapportage, String.Format("Totaal bouwbesluit oppervlakte verblijfsgebied is minimaal 55% van het GO"), GEBIEDENONDERDEEL41, String.Format(""), gebruiksfunctieId, minimum55ProcentGOEis, gehaald55ProcentGOEis, instantieAanduiding, paragraaf));
              }
                if (gehaald55ProcentGOEis < minimum55ProcentGOEis)
                {
                    result = false;
                        Resultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Error, String.Format("Het totaal van {0:F2} m2 aan bouwbesluit oppervlakte van de verblijfsgebieden is niet voldoende, moet minstens {1:F2} m2 zijn", gehaald55ProcentGOEis, minimum55ProcentGOEis), GEBIEDENONDERDEEL41, " ", gebruiksfunctieId, minimum55ProcentGOEis, gehaald55ProcentGOEis, instantieAanduiding, paragraaf));

                }
            }

            return result;
        }

        /// <summary>
        /// Warns when the gebied width is below breedteEis. The value is compared as stored,
        /// without unit conversion. When no item id exists, the property is looked up by the name
        /// "breedte". A missing value warns only if that named property exists on the gebied.
        /// </summary>
        private void VoldoetAanBreedteEis(Guid verblijfsgebiedenId, GebiedInfo gebiedInfo, string instantieAanduiding, double breedteEis, RegelgevingValidatie Resultaten)
        {
            Nullable<double> breedte;
            breedte = null;
            Guid itemId = DhBouwbesluitGlobaal.GeefItemId(DhDbKlasseEnum.Ruimtegroep, DhBouwbesluitEigenschapType.Breedte);
            if (itemId != Guid.Empty)
            {
                breedte = Gebouwmodel.GeefInstantieEigenschapWaarde<Nullable<double>>(verblijfsgebiedenId, itemId, null, false, false);
            }
            else
            {
                breedte = Gebouwmodel.GeefInstantieEigenschapWaarde<Nullable<double>>(verblijfsgebiedenId, "breedte", null, false, false);
            }

            if (breedte != null)
            {
                double breedteWaarde = breedte.Value;
                if (breedteWaarde < breedteEis)
                {
                    Resultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Warning, String.Format("Breedte van {0} mm is niet voldoende, moet minstens {1} mm zijn", breedteWaarde, breedteEis), GEBIEDENONDERDEEL41, String.Format("{0}", gebiedInfo.Naam), verblijfsgebiedenId, " ", " ", instantieAanduiding));
                }
            }
            else
            {
                if (Gebouwmodel.GeefInstantieEigenschap(verblijfsgebiedenId, "breedte") != null)
                {
                    Resultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Warning, String.Format("De breedte van een verblijfsgebied moet minimaal {0} mm zijn", breedteEis), GEBIEDENONDERDEEL41, String.Format("{0}", gebiedInfo.Naam), verblijfsgebiedenId, " ", " ", instantieAanduiding));
                }
            }
        }

        /// <summary>
        /// Reads the gebied area into the out value and resets gebiedInfo.Voldoet to true. An area
        /// below the requirement fails the gebied with an Error. A missing area leaves the out
        /// value at 0, keeps Voldoet true and adds a Warning instead.
        /// </summary>
        private void VoldoetAanBouwbesluitOppervlakteEis(Guid verblijfsgebiedenId, GebiedInfo gebiedInfo, string instantieAanduiding, double bouwbesluitOppervlakteEis, RegelgevingValidatie Resultaten, out double bouwbesluitOppervlakte)
        {
            string paragraaf = "4.3";

            bouwbesluitOppervlakte = 0.0;
            gebiedInfo.Voldoet = true;
            var itemId = DhBouwbesluitGlobaal.GeefItemId(DhDbKlasseEnum.Ruimtegroep, DhBouwbesluitEigenschapType.BouwbesluitOppervlakte);

            var opp = Gebouwmodel.GeefInstantieEigenschapWaarde<Nullable<double>>(verblijfsgebiedenId, itemId, null, false, false);
            if (opp != null)
            {
                bouwbesluitOppervlakte = opp.Value;
                if (bouwbesluitOppervlakte < bouwbesluitOppervlakteEis)
                {
                    gebiedInfo.Voldoet = false;
                    Resultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Error, String.Format("Bouwbesluit oppervlakte van {0} m2 is te klein, moet minstens {1} m2 zijn", bouwbesluitOppervlakte, bouwbesluitOppervlakteEis), GEBIEDENONDERDEEL41, String.Format("{0}", gebiedInfo.Naam), verblijfsgebiedenId, bouwbesluitOppervlakte, bouwbesluitOppervlakteEis, instantieAanduiding, paragraaf));
                }
            }
            else
            {
                Resultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Warning, String.Format("Bouwbesluit oppervlakte verblijfsgebied moet minimaal {0} m2 zijn", bouwbesluitOppervlakteEis), GEBIEDENONDERDEEL41, String.Format("{0}", gebiedInfo.Naam), verblijfsgebiedenId, " ", " ", instantieAanduiding, paragraaf));
            }
        }

        /// <summary>
        /// Same pattern as VoldoetAanBreedteEis for the height: Warnings only, no unit conversion,
        /// and the named "hoogte" property as fallback.
        /// </summary>
        private void VoldoetAanHoogteEis(Guid verblijfsgebiedenId, GebiedInfo gebiedInfo, string instantieAanduiding, double hoogteEis, RegelgevingValidatie Resultaten)
        {
            Nullable<double> hoogte;

            Guid itemId = DhBouwbesluitGlobaal.GeefItemId(DhDbKlasseEnum.Ruimtegroep, DhBouwbesluitEigenschapType.Hoogte);
            if (itemId != Guid.Empty)
            {
                hoogte = Gebouwmodel.GeefInstantieEigenschapWaarde<Nullable<double>>(verblijfsgebiedenId, itemId, null, false, false);
            }
            else
            {
                hoogte = Gebouwmodel.GeefInstantieEigenschapWaarde<Nullable<double>>(verblijfsgebiedenId, "hoogte", null, false, false);
            }

            if (hoogte != null)
            {
                if (hoogte.Value < hoogteEis)
                {
                    Resultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Warning, String.Format("Hoogte van {0} mm is te laag, moet minstens {1} mm zijn", hoogte, hoogteEis), GEBIEDENONDERDEEL41, String.Format("{0}", gebiedInfo.Naam), verblijfsgebiedenId, " ", " ", instantieAanduiding));
                }
            }
            else
            {
                if (Gebouwmodel.GeefInstantieEigenschap(verblijfsgebiedenId, "hoogte") != null)
                {
                    Resultaten.Items.Add(new RegelgevingValidatieItem(ValidatieResultaatEnum.Warning, String.Format("De hoogte van een verblijfsgebied moet minimaal {0} mm zijn", hoogteEis), GEBIEDENONDERDEEL41, String.Format("{0}", gebiedInfo.Naam), verblijfsgebiedenId, " ", " ", instantieAanduiding));
                }
            }
        }

        /// <summary>
        /// These thin wrappers bind Gebouwmodel to the extractor calls. IsVerblijfsgebied,
        /// IsLichteIndustiefunctie, IsOverigegebruiksfunctie, IsBouwwerkGeenGebouwZijnde and
        /// IsBadruimteMetToilet use GebouwModelDataExtractor; the rest use
        /// RegelgevingDataExtractor.
        /// </summary>
        private bool IsBuitenruimte(Guid ruimteId)
        {
            return RegelgevingDataExtractor.IsBuitenruimte(Gebouwmodel, ruimteId);
        }

        private bool IsBergruimte(Guid ruimteId)
        {
            return RegelgevingDataExtractor.IsBergruimte(Gebouwmodel, ruimteId);
        }

        private bool IsBuitenberging(Guid ruimteId)
        {
            return RegelgevingDataExtractor.IsBuitenberging(Gebouwmodel, ruimteId);
        }

        private bool IsLichteIndustiefunctie(Guid gebruiksfunctieId)
        {
            return GebouwModelDataExtractor.IsLichteIndustiefunctie(Gebouwmodel, gebruiksfunctieId);
        }

        private bool IsOverigegebruiksfunctie(Guid gebruiksfunctieId)
        {
            return GebouwModelDataExtractor.IsOverigegebruiksfunctie(Gebouwmodel, gebruiksfunctieId);
        }

        private bool IsBouwwerkGeenGebouwZijnde(Guid gebruiksfunctieId)
        {
            return GebouwModelDataExtractor.IsBouwwerkGeenGebouwZijnde(Gebouwmodel, gebruiksfunctieId);
        }

        /// <summary>
        /// If the gebied itself has a kooktoestel place, an aanrecht is also required, either on
        /// the gebied or on one of its rooms. Otherwise a single room with a kooktoestel place is
        /// enough, and aanrecht is not checked on that path.
        /// </summary>
        private bool IsVerblijfsgebiedAanrechtKooktoestel(Guid verblijfsgebiedId, DhBasisGuidLijst verblijfsruimteIds)
        {
            if (GeefOpstelplaatsVoorKooktoestelVerblijfsgebied(verblijfsgebiedId).ToLower() == "true")
            {
                return IsVerblijfsgebiedAanrecht(verblijfsgebiedId, verblijfsruimteIds);
            }
            else
            {
                var result = false;

                // The loop stops at the first room with the flag set, because the condition tests
                // result before each step.
                for (var i = 0; !result && i < verblijfsruimteIds.Count; i++)
                {
                    if (GeefOpstelplaatsVoorKooktoestelVerblijfsruimte(verblijfsruimteIds[i]).ToLower() == "true")
                    {
                        result = true;
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// True when the gebied or any of the given rooms has an aanrecht place. With an empty room
        /// list, only the gebied flag decides.
        /// </summary>
        private bool IsVerblijfsgebiedAanrecht(Guid verblijfsgebiedId, DhBasisGuidLijst verblijfsruimteIds)
        { 
            if (GeefOpstelplaatsVoorAanrechtVerblijfsgebied(verblijfsgebiedId).ToLower() == "true")
            {
                return true;
            }
            else
            {
                var result = false;

                for (var i = 0; !result && i < verblijfsruimteIds.Count; i++)
                {
                    if (GeefOpstelplaatsVoorAanrechtVerblijfsruimte(verblijfsruimteIds[i]).ToLower() == "true")
                    {
                        result = true;
                    }
                }

                return result;
            }
        }


        private bool IsVerblijfsgebied(Guid verblijfsgebiedId)
        {
            return GebouwModelDataExtractor.IsVerblijfsgebied(Gebouwmodel, verblijfsgebiedId);

        }

        private bool IsRestgebied(Guid restgebiedId)
        {
            return RegelgevingDataExtractor.IsRestgebied(Gebouwmodel, restgebiedId);

        }

        /// <summary>
        /// True only when the stored flag lowercases to "true"; a missing flag gives false.
        /// </summary>
        private bool IsVerblijfsgebiedGemeenschappelijk(Guid verblijfsgebiedId)
        {
            if (GeefGemeenschappelijkVerblijfsgebied(verblijfsgebiedId).ToLower() == "true")
                return true;

            return false;
        }

        /// <summary>
        /// True only for rooms whose "gezamenlijk" flag is stored as true. A missing flag treats
        /// the room as private, so it gets the private storage and outdoor rules.
        /// </summary>
        private bool IsRuimteGezamenlijk(Guid verblijfsruimteId)
        {
            if (GeefEigenschapGezamenlijkRuimte(verblijfsruimteId).ToLower() == "true")
            {
                return true;
            }

            return false;
        }

        private bool IsVerblijfsruimte(Guid verblijfsruimteId)
        {
            return RegelgevingDataExtractor.IsVerblijfsruimte(Gebouwmodel, verblijfsruimteId);
        }

        private bool IsToiletruimte(Guid ruimteId)
        {
            return RegelgevingDataExtractor.IsToiletruimte(Gebouwmodel, ruimteId);
        }

        private bool IsBadruimte(Guid ruimteId)
        {
            return RegelgevingDataExtractor.IsBadruimte(Gebouwmodel, ruimteId);
        }

        private bool IsBadruimteMetToilet(Guid ruimteId)
        {
            return GebouwModelDataExtractor.IsBadruimteMetToilet(Gebouwmodel, ruimteId);
        }

        /// <summary>
        /// Per-gebied area minimum in m2, taken from the type string as given, without lowering its
        /// case. Celfunctie and logiesfunctie give 4. The other listed building types give 5.
        /// Listed non-building types and any unlisted or differently cased string give 0.
        /// </summary>
        private double VerblijfsgebiedBouwbesluitOppervlakteEis(string soort)
        {
            switch (soort)
            {
                case "bouwwerk geen gebouw zijnde":
                case "industriefunctie":
                case "gemeenschappelijke functie":
                case "overige gebruiksfunctie":
                    return 0;

                case "celfunctie":
                case "logiesfunctie":
                    return 4;

                case "bijeenkomstfunctie":
                case "gezondheidszorgfunctie":
                case "kantoorfunctie":
                case "onderwijsfunctie":
                case "sportfunctie":
                case "winkelfunctie":
                case "woonfunctie":
                    return 5;

                default:
                    return 0;
            }
        }

        /// <summary>
        /// Gebied width minimum in millimetres: 1800 by default, 1500 for logiesfunctie, and 0 for
        /// a particulier woonfunctie, which turns the width check off. The subtype is lowercased
        /// before comparing, so it must not be null for a woonfunctie.
        /// </summary>
        private double VerblijfsgebiedBouwbesluitBreedteEis(string soort, string type)
        {
            //'Breedte van een verblijfsgebied minimaal 1,8 m, inclusief minimale verblijfsruimte bij een logiesgebouw'
            var eis = 1800.0;

            switch (soort)
            {
                case "woonfunctie":
                    if (type.ToLower() == "voor particulier eigendom")
                    {
                        eis = 0.0;
                    }
                    break;
                case "logiesfunctie":
                    eis = 1500;
                    break;
            }

            return eis;
        }

        /// <summary>
        /// Gebied height minimum in millimetres: 2600 by default, 2100 for a particulier
        /// woonfunctie, 2200 for studenten, 2500 for celfunctie, and 2100 for a logiesfunctie whose
        /// subtype is not 'gelegen in logiesgebouw'.
        /// </summary>
        private double VerblijfsgebiedBouwbesluitHoogteEis(string soort, string type)
        {
            // eis = hoogte verblijfsgebied
            var eis = 2600.0;
            switch (soort)
            {
                case "woonfunctie":
                    if (type.ToLower() == "voor particulier eigendom")
                    {
                        eis = 2100.0;
                    }
                    else if (type.ToLower() == "voor studenten")
                    {
                        eis = 2200.0;
                    }
                    break;
                case "celfunctie":              
                    eis = 2500.0;
                    break;
                case "logiesfunctie":
                    if (type.ToLower() != "gelegen in logiesgebouw")
                    {
                        eis = 2100.0;
                    }
                    break;
            }

            return eis;
        }

        /// <summary>
        /// Room area minimum in m2. Only woonfuncties get one, 7.5 for particulier eigendom and 11
        /// otherwise; every other type, listed or not, gives 0. Both strings are lowercased first.
        /// </summary>
        private double VerblijfsruimteBouwbesluitOppervlakteEis(Guid gebruiksfunctieId)
        {
            double eis = 0;

            string gebruiksfunctietype = "";
            string gebruiksfunctiesubtype = "";
            string disciplinetype = "";
            string disciplinesubtype = "";

            Gebouwmodel.GeefRuimtegroepDeelObjecten(gebruiksfunctieId, out gebruiksfunctietype, out gebruiksfunctiesubtype, out disciplinetype, out disciplinesubtype);

            switch (gebruiksfunctietype.ToLower())
            {
                case "woonfunctie":
                    if (gebruiksfunctiesubtype.ToLower() == "voor particulier eigendom")
                    {
                        eis = 7.5;
                    }
                    else
                    {
                        eis = 11;
                    }
                    break;
                case "celfunctie":
                case "logiesfunctie":
                case "bijeenkomstfunctie":
                case "gezondheidszorgfunctie":
                case "kantoorfunctie":
                case "onderwijsfunctie":
                case "sportfunctie":
                case "winkelfunctie":
                case "bouwwerk geen gebouw zijnde":
                case "gemeenschappelijke functie":
                case "industriefunctie":
                case "overige gebruiksfunctie":
                default:
                    break;
            }

            return eis;
        }

        /// <summary>
        /// Room width requirement in millimetres: 2400 for a particulier woonfunctie, 3000 for
        /// other woonfuncties, 0 for everything else. It only feeds the message text and the width
        /// Warning.
        /// </summary>
        private double VerblijfsruimteBreedteEis(Guid gebruiksfunctieId)
        {
            double eis = 0;

            string gebruiksfunctietype = "";
            string gebruiksfunctiesubtype = "";
            string disciplinetype = "";
            string disciplinesubtype = "";

            Gebouwmodel.GeefRuimtegroepDeelObjecten(gebruiksfunctieId, out gebruiksfunctietype, out gebruiksfunctiesubtype, out disciplinetype, out disciplinesubtype);

            switch (gebruiksfunctietype.ToLower())
            {
                case "woonfunctie":
                    if (gebruiksfunctiesubtype.ToLower() == "voor particulier eigendom")
                    {
                        eis = 2400;
                    }
                    else
                    {
                        eis = 3000;
                    }
                    break;
                case "celfunctie":
                case "logiesfunctie":
                case "bijeenkomstfunctie":
                case "gezondheidszorgfunctie":
                case "kantoorfunctie":
                case "onderwijsfunctie":
                case "sportfunctie":
                case "winkelfunctie":
                case "bouwwerk geen gebouw zijnde":
                case "gemeenschappelijke functie":
                case "industriefunctie":
                case "overige gebruiksfunctie":
                default:
                    break;
            }

            return eis;
        }

        /// <summary>
        /// Required toilet count per function type. The type string is matched as given, without
        /// lowering its case. Persons are read without warnings, and wooneenheden default to 0.
        /// Unlisted types, and industriefuncties with a non-blank subtype, require 0 toilets.
        /// </summary>
        private int ToiletruimteAantallenEis(Guid gebruiksfunctieId)
        {
            int eis = 0;

            string gebruiksfunctietype = "";
            string gebruiksfunctiesubtype = "";
            string disciplinetype = "";
            string disciplinesubtype = "";

            Gebouwmodel.GeefRuimtegroepDeelObjecten(gebruiksfunctieId, out gebruiksfunctietype, out gebruiksfunctiesubtype, out disciplinetype, out disciplinesubtype);
            var aantalPersonen = GeefAantalPersonenGebruiksfunctie(gebruiksfunctieId, null, false);
            var aantalWooneenheden = GeefAantalWooneenhedenGebruiksfunctie(gebruiksfunctieId);
            switch (gebruiksfunctietype)
            {
                case "woonfunctie":
                    eis = 1;
                    // One toilet per started group of five wooneenheden. For example, 12
                    // wooneenheden give the ceiling of 2.4, which is 3; up to 5 give 1.
                    if (aantalWooneenheden > 5)
                    {
                        eis = (int)Math.Ceiling((double)aantalWooneenheden / 5.0);
                    }
                    break;
                case "bijeenkomstfunctie":
                    // Up to 15 persons, including a missing count read as 0, need 1 toilet; more
                    // need 2.
                    if (aantalPersonen <= 15)
                    {
                        eis = 1;
                    }
                    else if (aantalPersonen > 15)
                    {
                        eis = 2;
                    }
                    if (aantalPersonen > 30)
                    {
                        // Only kinderopvang grows past 2: one toilet plus one per started 30 above
                        // the first 30. For example, 45 persons give the ceiling of 1.5, which is
                        // 2, and 61 persons give the ceiling of about 2.03, which is 3. Other
                        // bijeenkomstfuncties stay at 2.
                        if (RegelgevingDataExtractor.IsBijeenkomstfunctieKinderopvang(Gebouwmodel, gebruiksfunctieId))
                        {
                            eis = (int)Math.Ceiling(1 + ((double)aantalPersonen - 30.0) / 30.0);
                        }
                    }
                    break; ;
                case "celfunctie":
                case "gezondheidszorgfunctie":
                case "kantoorfunctie":
                case "onderwijsfunctie":
                    if (aantalPersonen <= 15)
                    {
                        eis = 1;
                    }
                    else if (aantalPersonen > 15)
                    {
                        eis = 2;
                    }
                    if (aantalPersonen > 30)
                    {
                        // The same growth as kinderopvang. For example, 60 persons give exactly 2
                        // and 90 give 3.
                        eis = (int)Math.Ceiling(1 + ((double)aantalPersonen - 30.0) / 30.0);
                    }
                    break;

                case "industriefunctie":
                    // Only an industriefunctie with an empty or whitespace subtype gets a count.
                    // Any other subtype leaves the requirement at 0.
                    if (gebruiksfunctiesubtype.ToLower().Trim() == "")
                    {
                        if (aantalPersonen <= 15)
                        {
                            eis = 1;
                        }
                        else if (aantalPersonen > 15)
                        {
                            eis = 2;
                        }
                    }
                    break;
                case "logiesfunctie":
                    eis = 1;
                    break;
                case "sportfunctie":
                    if (aantalPersonen <= 15)
                    {
                        eis = 1;
                    }
                    else if (aantalPersonen > 15)
                    {
                        eis = 2;
                    }
                    break;
                case "winkelfunctie":
                    eis = 1;
                    break;
            }

            return eis;
        }

        /// <summary>
        /// &amp;&amp; binds tighter than ||, so 2100 applies to a logiesfunctie outside a
        /// logiesgebouw, and separately to any woonwagen. Particulier eigendom is tested first and
        /// gives 2000. Every other function gives 2300.
        /// </summary>
        private double ToiletruimteHoogteEis(Guid gebruiksfunctieId)
        {
            double eis = 0.0;

            if (RegelgevingDataExtractor.IsWoonfunctieVoorParticulierEigendom(Gebouwmodel, gebruiksfunctieId))
            {
                eis = 2000;
            }
            else if (!RegelgevingDataExtractor.IsLogiesfunctieGelegenInLogiesGebouw(Gebouwmodel, gebruiksfunctieId)
                && RegelgevingDataExtractor.IsLogiesfunctie(Gebouwmodel, gebruiksfunctieId)
                || RegelgevingDataExtractor.IsWoonfunctieVanEenWoonwagen(Gebouwmodel, gebruiksfunctieId))
            {
                eis = 2100;
            }
            else
            {
                eis = 2300;
            }
            return eis;
        }

        /// <summary>
        /// One bath is required for non-particulier woonfuncties, gezondheidszorg with bedgebied,
        /// logies and cel functions. Every other function gets 0, which makes the bath pass skip
        /// it.
        /// </summary>
        private int BadruimteAantallenEis(Guid gebruiksfunctieId)
        {
            int eis = 0;

            if ((RegelgevingDataExtractor.IsWoonfunctie(Gebouwmodel, gebruiksfunctieId) && !RegelgevingDataExtractor.IsWoonfunctieVoorParticulierEigendom(Gebouwmodel, gebruiksfunctieId)) ||
                RegelgevingDataExtractor.IsGezondheidszorgfunctieMetBedgebied(Gebouwmodel, gebruiksfunctieId) ||
                RegelgevingDataExtractor.IsLogiesfunctie(Gebouwmodel, gebruiksfunctieId) ||
                RegelgevingDataExtractor.IsCelfunctie(Gebouwmodel, gebruiksfunctieId) ||
                RegelgevingDataExtractor.IsCelfunctieGelegenInCellenGebouw(Gebouwmodel, gebruiksfunctieId))
            {

                eis = 1;
            }
            else
            {
                // aantallen eis niet in bouwbesluit
            }
            return eis;
        }

        /// <summary>
        /// An integrally accessible bath needs 2.2 by 2.2 when it has a toilet, otherwise 1.6 by
        /// 1.8, and both dimensions are stored on badruimteInfo. A non-accessible bath in a
        /// non-particulier woonfunctie or celfunctie gets a flat 2.2 or 1.6 with no dimensions.
        /// Anything else requires 0.
        /// </summary>
        private double BadruimteBouwbesluitOppEis(Guid badruimteId, Guid gebruiksfunctieId, RuimteInfo badruimteInfo)
        {
            double eisBO = 0;

            badruimteInfo.OppervlakteBreedteEis = 0;
            badruimteInfo.OppervlakteDiepteEis = 0;

            string gebruiksfunctietype = "";
            string gebruiksfunctiesubtype = "";
            string disciplinetype = "";
            string disciplinesubtype = "";
            Gebouwmodel.GeefRuimteDeelObjecten(badruimteId, out gebruiksfunctietype, out gebruiksfunctiesubtype, out disciplinetype, out disciplinesubtype);
            if (IsIntegraalToegankelijk(badruimteId))
            {
                if (gebruiksfunctiesubtype.ToLower() == "badruimte met toilet")
                {
                    badruimteInfo.OppervlakteBreedteEis = 2.2;
                    badruimteInfo.OppervlakteDiepteEis = 2.2;
                    eisBO = badruimteInfo.OppervlakteBreedteEis * badruimteInfo.OppervlakteDiepteEis;
                }
                else
                {
                    badruimteInfo.OppervlakteBreedteEis = 1.6;
                    badruimteInfo.OppervlakteDiepteEis = 1.8;
                    eisBO = badruimteInfo.OppervlakteBreedteEis * badruimteInfo.OppervlakteDiepteEis;
                }
            }
            else if ((RegelgevingDataExtractor.IsWoonfunctie(Gebouwmodel, gebruiksfunctieId) && !RegelgevingDataExtractor.IsWoonfunctieVoorParticulierEigendom(Gebouwmodel, gebruiksfunctieId)) ||
                RegelgevingDataExtractor.IsCelfunctie(Gebouwmodel, gebruiksfunctieId))
            {
                if (gebruiksfunctiesubtype.ToLower() == "badruimte met toilet")
                {
                    eisBO = 2.2;
                }
                else
                {
                    eisBO = 1.6;
                }
            }

            return eisBO;
        }

        /// <summary>
        /// An integrally accessible toilet needs 1.65 by 2.2, except in the excluded woonfunctie
        /// and kinderopvang types, where it requires 0. A particulier toilet needs 0.64 with a
        /// width of 0.6 and no depth. Every other toilet needs 0.9 by 1.2.
        /// </summary>
        private double ToiletruimteBouwbesluitOppEis(Guid toiletruimteId, Guid gebruiksfunctieId, RuimteInfo toiletruimteInfo)
        {
            double eisBO = 0;

            toiletruimteInfo.OppervlakteBreedteEis = 0;
            toiletruimteInfo.OppervlakteDiepteEis = 0;

            string gebruiksfunctietype = "";
            string gebruiksfunctiesubtype = "";

            string disciplinetype = "";
            string disciplinesubtype = "";
            Gebouwmodel.GeefRuimteDeelObjecten(toiletruimteId, out gebruiksfunctietype, out gebruiksfunctiesubtype, out disciplinetype, out disciplinesubtype);

            if (IsIntegraalToegankelijk(toiletruimteId))
            {
                if (!RegelgevingDataExtractor.IsWoonfunctieVanEenWoonwagen(Gebouwmodel, gebruiksfunctieId)
                    && !RegelgevingDataExtractor.IsWoonfunctieGelegenInWoongebouw(Gebouwmodel, gebruiksfunctieId)
                    && !RegelgevingDataExtractor.IsWoonfunctieVoorKamerGewijzeVerhuur(Gebouwmodel, gebruiksfunctieId)
                    && !RegelgevingDataExtractor.IsBijeenkomstfunctieKinderopvang(Gebouwmodel, gebruiksfunctieId))
                {
                    toiletruimteInfo.OppervlakteBreedteEis = 1.65;
                    toiletruimteInfo.OppervlakteDiepteEis = 2.2;
                    eisBO = toiletruimteInfo.OppervlakteBreedteEis * toiletruimteInfo.OppervlakteDiepteEis;
                }
            }
            else if (RegelgevingDataExtractor.IsWoonfunctieVoorParticulierEigendom(Gebouwmodel, gebruiksfunctieId))
            {
                toiletruimteInfo.OppervlakteBreedteEis = 0.6;
                eisBO = 0.64;
            }
            else
            {
                toiletruimteInfo.OppervlakteBreedteEis = 0.9;
                toiletruimteInfo.OppervlakteDiepteEis = 1.2;
                eisBO = toiletruimteInfo.OppervlakteBreedteEis * toiletruimteInfo.OppervlakteDiepteEis;
            }
            return eisBO;
        }

        /// <summary>
        /// Bath width requirement in millimetres. Only non-accessible baths in a non-particulier
        /// woonfunctie or celfunctie get one: 900 with a toilet and 800 without. All others get 0,
        /// which never warns.
        /// </summary>
        private double BadruimteBouwbesluitBreedteEis(Guid badruimteId, Guid gebruiksfunctieId)
        {
            double eis = 0;

            string gebruiksfunctietype = "";
            string gebruiksfunctiesubtype = "";

            string disciplinetype = "";
            string disciplinesubtype = "";
            Gebouwmodel.GeefRuimteDeelObjecten(badruimteId, out gebruiksfunctietype, out gebruiksfunctiesubtype, out disciplinetype, out disciplinesubtype);
            
            if (!IsIntegraalToegankelijk(badruimteId))
            {
                if ((RegelgevingDataExtractor.IsWoonfunctie(Gebouwmodel, gebruiksfunctieId) && !RegelgevingDataExtractor.IsWoonfunctieVoorParticulierEigendom(Gebouwmodel, gebruiksfunctieId)) ||
                    RegelgevingDataExtractor.IsCelfunctie(Gebouwmodel, gebruiksfunctieId))
                {
                    if (gebruiksfunctiesubtype.ToLower() == "badruimte met toilet")
                    {
                        eis = 900;
                    }
                    else
                    {
                        eis = 800;
                    }
                }
            }

            return eis;
        }

        /// <summary>
        /// Bath height requirement in millimetres: 2100 for logies outside a logiesgebouw, for
        /// non-particulier woonfuncties and for woonwagens, and 2300 otherwise. A particulier
        /// woonfunctie therefore gets 2300.
        /// </summary>
        private double BadruimteBouwbesluitHoogteEis(Guid badruimteId, Guid gebruiksfunctieId)
        {
            double eisH = 0;

            string gebruiksfunctietype = "";
            string gebruiksfunctiesubtype = "";
            string disciplinetype = "";
            string disciplinesubtype = "";

            Gebouwmodel.GeefRuimteDeelObjecten(badruimteId, out gebruiksfunctietype, out gebruiksfunctiesubtype, out disciplinetype, out disciplinesubtype);
            if (((RegelgevingDataExtractor.IsLogiesfunctie(Gebouwmodel, gebruiksfunctieId) && !RegelgevingDataExtractor.IsLogiesfunctieGelegenInLogiesGebouw(Gebouwmodel, gebruiksfunctieId)) ||
                (RegelgevingDataExtractor.IsWoonfunctie(Gebouwmodel, gebruiksfunctieId) && !RegelgevingDataExtractor.IsWoonfunctieVoorParticulierEigendom(Gebouwmodel, gebruiksfunctieId)) ||
                RegelgevingDataExtractor.IsWoonfunctieVanEenWoonwagen(Gebouwmodel, gebruiksfunctieId)))
            {
                eisH = 2100;
            }
            else
            {
                eisH = 2300;
            }
            return eisH;
        }

        /// <summary>
        /// Maps a GebruiksfunctieEnum value to a gebied area of 0, 4 or 5. Any value not listed
        /// throws RegelgevingArgumentException with the table-index code.
        /// </summary>
        private double VerblijfsgebiedGOEis(GebruiksfunctieEnum usi)
        {
            switch (usi)
            {
                case GebruiksfunctieEnum.OverigeGebruiksfunctie:
                    return 0;

                case GebruiksfunctieEnum.Celfunctie:
                case GebruiksfunctieEnum.LogiesfunctieLogiesgebouw: case GebruiksfunctieEnum.LogiesfunctieNietLogiesgebouw:
                case GebruiksfunctieEnum.Winkelfunctie:
                    return 4;
                case GebruiksfunctieEnum.BijeenkomstVoorKinderopvang: case GebruiksfunctieEnum.BijeenkomstOverig:
                case GebruiksfunctieEnum.GezondheidszorgMetBedgebied: case GebruiksfunctieEnum.GezondheidszorgAndersDanMetBedgebied:
                case GebruiksfunctieEnum.Kantoorfunctie:
                case GebruiksfunctieEnum.Onderwijsfunctie:
                case GebruiksfunctieEnum.SportfunctieMatigVerwarmd: case GebruiksfunctieEnum.SportfunctieAndersDanMatigVerwarmd: case GebruiksfunctieEnum.SportfunctieZwembad:

                case GebruiksfunctieEnum.Woonfunctie:
                case GebruiksfunctieEnum.Industriefunctie:
                case GebruiksfunctieEnum.Gemeenschappelijk:
                case GebruiksfunctieEnum.WoonfunctieWoonwagen:
                    return 5;
                default:
                    throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
            }
        }

        #region 1 meldingen en validatie items

        /// <summary>
        /// Turns each string into a Rapportage item that carries the fixed toets name and the given
        /// section label, with Guid.Empty as the instance.
        /// </summary>
        private static void ToevoegenVanMeldigen(string[] meldingen, string onderdeel, RegelgevingValidatie Resultaten)
        {
            foreach (string item in meldingen)
            {
                RegelgevingValidatieItem waarschuwing = new RegelgevingValidatieItem(ValidatieResultaatEnum.Rapportage, item, GEBIEDENTOETSNAAM, onderdeel, Guid.Empty);
                Resultaten.Items.Add(waarschuwing);
            }
        }

        /// <summary>
        /// Walks the rows of a two-column table and skips rows whose first column is empty. Each
        /// remaining row becomes a Rapportage item with the rule text, the section label and the
        /// second column passed twice. Rows with an empty second column are still added.
        /// </summary>
        private static void ToevoegenVanMeldigen(string[,] meldingen, string onderdeel, RegelgevingValidatie Resultaten)
        {
            for (int i = 0; i < meldingen.GetLength(0); i++)
            {
                if (meldingen[i, 0].ToString().Length > 0)
                {
                    RegelgevingValidatieItem item = null;
                    if (meldingen[i, 1].ToString().Length == 0)
                    {
                        item = new RegelgevingValidatieItem(ValidatieResultaatEnum.Rapportage, meldingen[i, 0].ToString(), onderdeel, meldingen[i, 1].ToString(), meldingen[i, 1].ToString());
                    }
                    else
                    {
                        item = new RegelgevingValidatieItem(ValidatieResultaatEnum.Rapportage, meldingen[i, 0].ToString(), onderdeel, meldingen[i, 1].ToString(), meldingen[i, 1].ToString());
                    }

                    Resultaten.Items.Add(item);
                }
            }
        }

        #endregion
    }
}
