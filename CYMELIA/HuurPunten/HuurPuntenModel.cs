/*
 * Models the answers to a rental-points questionnaire and turns them into points: dwelling type,
 * main rooms, other rooms and outdoor space. Each section class follows the same pattern. The
 * caller fills in its nullable answer properties, and BerekenPunten then resets and recomputes
 * TotaalAantalPunten from those answers alone. MaakSleutel turns the set answers into "Key=Value"
 * strings for the cache, and VulVanuitCache reads them back by matching the key prefix
 * case-insensitively. Computed fields such as Punten, Strafpunten and the totals are never written
 * to the cache, so BerekenPunten has to run again after a restore.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CYMELIA.HuurPunten
{
    #region Keuken
    /// <summary>
    /// Holds the data for one kitchen item: its points, a checkbox name, a tiled area, and integer
    /// values for the label and tile field. It has no behaviour of its own.
    /// </summary>
    public class KeukenPuntenInfo
    {
        public double Punten;
        public string CheckboxNaam;
        public int InvuldLabelNaam;
        public double TegelsM2;
        public int TegelVeldNaam;
    }
    #endregion

    #region Sanitair
    /// <summary>
    /// Has the kitchen item's fields plus an item count and a flag for whether the fixture is
    /// countable. It has no behaviour of its own.
    /// </summary>
    public class SanitairInfoPunten
    {
        public int Aantal;
        public double Punten;
        public string CheckboxNaam;
        public int InvuldLabelNaam;
        public double TegelsM2;
        public int TegelVeldNaam;
        public bool TelbareVoorziening;
    }
    #endregion

    #region voor storage in de cache

    /// <summary>
    /// Attaches one string to a code element, set once in the constructor and readable only through
    /// Value. There is no AttributeUsage declaration, so the framework defaults for valid targets
    /// and multiplicity apply.
    /// </summary>
    public class StringValueAttribute : Attribute
    {
        private string _value;

        public StringValueAttribute(string value)
        {
            _value = value;
        }

        public string Value
        {
            get { return _value; }
        }
    }

    #endregion

    #region Publiek: deze klassen worden op de service endpoints gebruikt. Ze zijn in een apart pakket iov de service beschikbaar gemaakt.

    /// <summary>
    /// Holds the filler's role and contact details. Vraag always returns the same fixed question
    /// text, and no points are computed from this section.
    /// </summary>
    public class HuurPuntenUwGegevens
    {
        private const string cVraagOmschrijving = "Wie vult het formulier in?";

        public string Vraag { get {return cVraagOmschrijving;} }
        public HuurPuntenInvullerEnum Indiener { get; set; }
        public string Naam { get; set; }
        public string Telefoonnummer { get; set; }
        public string MobielTelefoonnummer { get; set; }
        public string Straat { get; set; }
        public string Huisnummer { get; set; }
        public string Postcode { get; set; }
        public string Woonplaats { get; set; }
    }

    /// <summary>
    /// Scores the dwelling type. The points depend only on SoortSubWoning plus an optional lift
    /// bonus; SoortWoningType is stored and cached but not read by BerekenPunten.
    /// </summary>
    public class HuurPuntenSoortWoning : IHuurpunten
    {
        private const string cVraagOmschrijving = "Wat voor soort woning is het?";

        /// <summary>
        /// Main type names in display order. Each one matches the first segment of one entry in the
        /// sub-type table below, which is how GeefSubWoning finds its sub-types.
        /// </summary>
        public static readonly string[] cAlleMogelijkeSoortWoningNamen = "Eengezinswoning;Meergezinswoning;Duplexwoning".Split(';');
        /// <summary>
        /// Each entry has the form "Main|sub|sub|...": the main type name, then the sub-type names
        /// shown for it. The sub-type names are display text and differ from the enum member names,
        /// for example "Begane grond" versus Beganegrond.
        /// </summary>
        static readonly string[] cAlleMogelijkeSoortSubWoningNamen = 
        {
            "Eengezinswoning|Vrijstaand|Hoekwoning|Tussenwoning|Eindwoning",
            "Meergezinswoning|Begane grond|1e met lift|2e of hoger met lift|1e zonder lift|2e zonder lift|3e zonder lift",
            "Duplexwoning|Benedenwoning|Bovenwoning"
        };
        
        public string Vraag { get { return cVraagOmschrijving; } }
        public HuurPuntenSoortWoningEnum? SoortWoningType { get; set; }
        public HuurPuntenSoortSubWoningEnum? SoortSubWoning { get; set; }
        public bool? ExtraPuntenLift { get; set; }
        public double TotaalAantalPunten { get; set; }

        /// <summary>
        /// Returns the sub-type names listed after the matching main type. For example,
        /// "duplexwoning" gives ["Benedenwoning", "Bovenwoning"]. An unknown name gives null rather
        /// than an empty array.
        /// </summary>
        public static string[] GeefSubWoning(string soortWoning)
        {
            string[] uitkomst = null;
            foreach (var item in cAlleMogelijkeSoortSubWoningNamen)
            {
                var namen = item.Split('|');
                // The comparison is case-insensitive because both sides go through ToLower. A null
                // soortWoning throws here, as soon as the loop reaches its first entry.
                if (namen != null && namen.GetLength(0) > 0 && namen[0].ToLower() == soortWoning.ToLower())
                {
                    // The result is one shorter than the split, because index 0 (the main type
                    // name itself) is skipped while the rest are copied.
                    uitkomst = new string[namen.GetLength(0) - 1];
                    for (int i = 1; i <= namen.GetUpperBound(0); i++)
                    {
                        uitkomst[i - 1] = namen[i];
                    }
                    break;
                }
            }
            return uitkomst;
        }

        /// <summary>
        /// Fixed points per sub-type: detached 17, end and terraced 12, corner 15, and flats
        /// dropping from 6 on the ground floor to 0 on the third floor without a lift. A null or
        /// unlisted sub-type scores 0. The lift bonus is added afterwards, so a terraced house with
        /// ExtraPuntenLift true scores 12 + 2 = 14.
        /// </summary>
        public void BerekenPunten(HuurPuntenModel model)
        {
            TotaalAantalPunten = 0;
            if (SoortSubWoning != null)
            {
                switch (SoortSubWoning)
                {
                    case HuurPuntenSoortSubWoningEnum.Vrijstaand:
                        TotaalAantalPunten = 17;
                        break;
                    case HuurPuntenSoortSubWoningEnum.Hoekwoning:
                        TotaalAantalPunten = 15;
                        break;
                    case HuurPuntenSoortSubWoningEnum.Tussenwoning:
                        TotaalAantalPunten = 12;
                        break;
                    case HuurPuntenSoortSubWoningEnum.Eindwoning:
                        TotaalAantalPunten = 12;
                        break;
                    case HuurPuntenSoortSubWoningEnum.Beganegrond:
                        TotaalAantalPunten = 6;
                        break;
                    case HuurPuntenSoortSubWoningEnum.EersteMetLift:
                        TotaalAantalPunten = 5;
                        break;
                    case HuurPuntenSoortSubWoningEnum.TweedeOfHogerMetLift:
                        TotaalAantalPunten = 4;
                        break;
                    case HuurPuntenSoortSubWoningEnum.EersteZonderLift:
                        TotaalAantalPunten = 3;
                        break;
                    case HuurPuntenSoortSubWoningEnum.TweedeZonderLift:
                        TotaalAantalPunten = 1;
                        break;
                    case HuurPuntenSoortSubWoningEnum.DerdeZonderLift:
                        TotaalAantalPunten = 0;
                        break;
                    case HuurPuntenSoortSubWoningEnum.Benedenwoning:
                        TotaalAantalPunten = 4;
                        break;
                    case HuurPuntenSoortSubWoningEnum.Bovenwoning:
                        TotaalAantalPunten = 1;
                        break;
                    default:
                        break;
                }
            }
            // Only an explicit true adds the 2 points. Null and false leave the total unchanged,
            // even when the sub-type is null.
            if (ExtraPuntenLift.HasValue)
            {
                if (ExtraPuntenLift.Value)
                {
                    TotaalAantalPunten = TotaalAantalPunten + 2;
                }
            }
        }

        /// <summary>
        /// Derives both the type and the sub-type from a free-text description by case-insensitive
        /// substring tests. The first match wins, so "vrijstaande hoekwoning" becomes Vrijstaand.
        /// "meerlaags" always maps to a ground-floor flat. Null, empty or unmatched text leaves
        /// both properties as they were.
        /// </summary>
        public void ZetSoortWoning(string Uitvoering)
        {
            if (!string.IsNullOrEmpty(Uitvoering))
            {
                if (Uitvoering.ToLower().Contains("meerlaags"))
                {
                    this.SoortWoningType = HuurPuntenSoortWoningEnum.Meergezinswoning;
                    this.SoortSubWoning = HuurPuntenSoortSubWoningEnum.Beganegrond;
                }
                else if (Uitvoering.ToLower().Contains("vrijstaand"))
                {
                    this.SoortWoningType = HuurPuntenSoortWoningEnum.Eengezinswoning;
                    this.SoortSubWoning = HuurPuntenSoortSubWoningEnum.Vrijstaand;
                }
                else if (Uitvoering.ToLower().Contains("hoek"))
                {
                    this.SoortWoningType = HuurPuntenSoortWoningEnum.Eengezinswoning;
                    this.SoortSubWoning = HuurPuntenSoortSubWoningEnum.Hoekwoning;
                }
                else if (Uitvoering.ToLower().Contains("tussen"))
                {
                    this.SoortWoningType = HuurPuntenSoortWoningEnum.Eengezinswoning;
                    this.SoortSubWoning = HuurPuntenSoortSubWoningEnum.Tussenwoning;
                }
                else if (Uitvoering.ToLower().Contains("eind"))
                {
                    this.SoortWoningType = HuurPuntenSoortWoningEnum.Eengezinswoning;
                    this.SoortSubWoning = HuurPuntenSoortSubWoningEnum.Eindwoning;
                }
            }
        }

        /// <summary>
        /// Writes only the answers that have a value. Enums are written by member name and the bool
        /// as True or False, which is the form that Enum.TryParse and bool.TryParse read back in
        /// VulVanuitCache.
        /// </summary>
        public List<string> MaakSleutel()
        {
            List<string> keys = new List<string>();
            if (this.SoortWoningType.HasValue)
            {
                keys.Add(string.Format("SoortWoningType={0}", this.SoortWoningType.Value));
            }
            if (this.SoortSubWoning.HasValue)
            {
                keys.Add(string.Format("SoortSubWoning={0}", this.SoortSubWoning.Value));
            }
            if (this.ExtraPuntenLift.HasValue)
            {
                keys.Add(string.Format("ExtraPuntenLift={0}", this.ExtraPuntenLift.Value));
            }

            return keys;
        }

        public void VulVanuitCache(List<string> HuurPuntenCachedData)
        {
            // The match is a case-insensitive prefix on the key. Only the first matching entry is
            // used. Its value is parsed as an enum name, and otherwise goes through
            // ZetSoortWoning's substring rules.
            List<string> val = HuurPuntenCachedData.Where(s => s.ToLower().StartsWith("soortwoningtype")).ToList();
            string value;
            if (val.Count > 0)
            {
                // Every matching entry must contain '=', or indexing [1] throws. Only the text
                // between the first and second '=' is used.
                value = val[0].Split('=')[1];
                HuurPuntenSoortWoningEnum soort;
                if (Enum.TryParse(value, true, out soort))
                    SoortWoningType = soort;
                else
                    ZetSoortWoning(value);
            }

            // An unparseable sub-type value is ignored, unlike the main type, which falls back to
            // text matching. A missing key leaves the current value as it was.
            val = HuurPuntenCachedData.Where(s => s.ToLower().StartsWith("soortsubwoning")).ToList();
            HuurPuntenSoortSubWoningEnum subSoort;
            if (val.Count > 0 && Enum.TryParse(val[0].Split('=')[1], true, out subSoort))
            {
                SoortSubWoning = subSoort;
            }

            // bool.TryParse ignores case, so both True and true are accepted. Any other text
            // leaves ExtraPuntenLift unchanged.
            val = HuurPuntenCachedData.Where(s => s.ToLower().StartsWith("extrapuntenlift")).ToList();
            bool bval;
            if (val.Count > 0 && bool.TryParse(val[0].Split('=')[1], out bval))
            {
                ExtraPuntenLift = bval;
            }
        }
    }


    /// <summary>
    /// One room entry, used by both room sections. The caller supplies Naam, Oppervlakte and
    /// Verwarmd. BerekenPunten writes Punten, and the other-rooms section also writes Strafpunten
    /// for attics. AantalKasten is not read by any calculation here.
    /// </summary>
    public class HuurPuntenVertrekOverigeRuimte
    {
        public string Naam { get; set; }
        public double? Oppervlakte { get; set; }
        public bool? Verwarmd { get; set; }
        public double Punten { get; set; }
        /// <summary>
        /// Straffactor van 0 tot 5 punten voor schuine ruimtes
        /// </summary>
        public double Strafpunten { get; set; }
        public int AantalKasten { get; set; }
    }

    /// <summary>
    /// Scores the main rooms at one point per m² of rounded area, minus each room's penalty.
    /// Vertrekken must be set before BerekenPunten, MaakSleutel or VulVanuitCache is called.
    /// </summary>
    public class HuurPuntenVertrekken : IHuurpunten
    {
        private const string cAlleMogelijkeVertrekNamen = "Woonkamer;Keuken;Badkamer/Doucheruimte;Slaapkamer;2e slaapkamer;3e slaapkamer;4e slaapkamer;Overige vertrekken";
        private const string cVraagOmschrijving = "Wat is de oppervlakte van de vertrekken?";

        /// <summary>
        /// Splits the constant on every access, so each call returns a new array that the caller
        /// may change freely.
        /// </summary>
        public static string[] MogelijkeVertrekken { get { return cAlleMogelijkeVertrekNamen.Split(';'); } }
        public string Vraag { get { return cVraagOmschrijving; } }
        public List<HuurPuntenVertrekOverigeRuimte> Vertrekken { get; set; }
        public double SomOppervlakten { get; private set; }
        public double TotaalAantalPunten { get; set; }

        /// <summary>
        /// Rooms without an area are skipped entirely. Example: 12.345 m² with no penalty and 20 m²
        /// with a penalty of 1 give 12.35 + 19 = 31.35 points, rounded to 31, and an area sum of
        /// 32.35, rounded to 32.
        /// </summary>
        public void BerekenPunten(HuurPuntenModel model)
        {
            TotaalAantalPunten = 0;
            // Vertrekken must not be null. When the list is empty, TotaalAantalPunten and
            // SomOppervlakten stay 0.
            SomOppervlakten = 0;
            if (Vertrekken.Count > 0)
            {
                double somOppervlakten = 0;
                foreach (HuurPuntenVertrekOverigeRuimte vertrek in Vertrekken)
                {
                    if (vertrek.Oppervlakte.HasValue)
                    {
                        // Rounding to two decimals first keeps the points and the area sum on the
                        // same rounded value.
                        double altijdPunten = Math.Round(vertrek.Oppervlakte.Value, 2);
                        somOppervlakten = somOppervlakten + altijdPunten;
                        // A penalty larger than the area gives a negative result, which is clamped
                        // to 0 just below. Example: 3 m² with a penalty of 5 gives -2. The area
                        // sum then grows by 3 and another 2, and the room scores 0.
                        vertrek.Punten = Math.Round(altijdPunten - vertrek.Strafpunten, 2);
                        if (vertrek.Punten < 0)
                        {
                            // Hier wordt eigenlijk $altijdPunten - vertrek.Punten opgeteld, maar dat is het zelfde als (1) $altijdPunten met 0 optellen,
                            // en (2) het afgekapte gedeelte aftrekken van somOppervlakten.
                            somOppervlakten = somOppervlakten - vertrek.Punten;
                            vertrek.Punten = 0;
                        }
                        TotaalAantalPunten += vertrek.Punten;
                    }
                }
                // Math.Round without a mode rounds halves to the nearest even number, so 32.5
                // becomes 32 and 33.5 becomes 34.
                SomOppervlakten = Math.Round(somOppervlakten, 0);
                TotaalAantalPunten = Math.Round(TotaalAantalPunten,0);
            }
        }

        /// <summary>
        /// Writes one "Vertrek=Naam|area|heated" string per room that has an area, in list order. A
        /// null Verwarmd leaves the third field empty. The area uses the current culture's number
        /// format, and double.TryParse reads it back with that same culture.
        /// </summary>
        public List<string> MaakSleutel()
        {
            List<string> keys = new List<string>();

            if (this.Vertrekken.Count > 0)
            {
                for (int i = 0; i < Vertrekken.Count; i++)
                {
                    HuurPuntenVertrekOverigeRuimte item = Vertrekken[i];
                    if (item.Oppervlakte.HasValue)
                    {
                        // Naam must not contain '|' or '='. Either character would shift or cut
                        // the fields when the string is split again.
                        keys.Add(string.Format("Vertrek={0}|{1}|{2}", item.Naam, item.Oppervlakte.Value, item.Verwarmd));
                    }
                }
            }

            return keys;
        }

        /// <summary>
        /// Rebuilds Vertrekken from the cached "vertrek=" entries. When there are none, the current
        /// list is kept unchanged. Restored rooms have no penalty and no points until BerekenPunten
        /// runs.
        /// </summary>
        internal void VulVanuitCache(List<string> HuurPuntenCachedData)
        {
            List<string> val = HuurPuntenCachedData.Where(s => s.ToLower().StartsWith("vertrek=")).ToList();
            if (val.Count > 0)
            {
                // The list is cleared only once at least one cached room exists, so a cache
                // without rooms does not erase rooms entered by hand.
                this.Vertrekken.Clear();
                SomOppervlakten = 0;
                foreach (var item in val)
                {
                    // Fields are the name, the area and the heated flag. A missing or unparseable
                    // field leaves that property null.
                    string[] fields = item.Split('=')[1].Split('|');
                    if (fields.GetLength(0) > 0)
                    {
                        string naam = fields[0];
                        HuurPuntenVertrekOverigeRuimte ovr = new HuurPuntenVertrekOverigeRuimte();
                        ovr.Naam = naam;
                        // The room is added before its area is parsed. An entry with a bad area
                        // therefore still appears, with a null Oppervlakte, and BerekenPunten
                        // skips it.
                        Vertrekken.Add(ovr);
                        if (fields.GetLength(0) > 1)
                        {
                            double def;
                            if (double.TryParse(fields[1], out def))
                            {
                                ovr.Oppervlakte = def;
                            }
                            bool verwarmd;
                            if (fields.GetLength(0) > 2 && bool.TryParse(fields[2], out verwarmd))
                            {
                                ovr.Verwarmd = verwarmd;
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Scores other rooms at 0.75 points per m². Rooms under 2 m² are ignored. Rooms whose name
    /// contains "zolder" (attics) get special penalty handling that depends on
    /// VasteTrapNaarZolderAanwezig.
    /// </summary>
    public class HuurPuntenOverigeVertrekken : IHuurpunten
    {
        private const string cAlleMogelijkeOverigeRuimtes = "Kelder;Bijkeuken;Wasruimte;Bergruimte/schuur;Ingebouwde kasten groter dan 2 m²";
        private const double cPuntenPerM2 = 0.75;
        private const string cVraagOmschrijving = "Wat is de oppervlakte van de overige ruimtes?";

        public static string[] MogelijkeOverigeRuimtes { get { return cAlleMogelijkeOverigeRuimtes.Split(';'); } }
        public string Vraag { get { return cVraagOmschrijving; } }
        
        /*Uitzondering voor zolders met een vaste trap naar zolder:
        a. als de vaste trap naar zolder aanwezig is de eerste 5 m2 onbegrensd punten toekennen
        b. De eerste 5 m2 zijn vrij of worden gewoon gerekend 3de verdieping
        c. Daarna de eventuele schuine zolders aan de hand van de oppervlakte 0,75 punt per m2 toekennen.
        geen onbegrensde strafpunten voor hele kleine ruimtes bovenop de eerste 5m2*/
        public bool? VasteTrapNaarZolderAanwezig { get; set; }
        public List<HuurPuntenVertrekOverigeRuimte> OverigeRuimtes { get; set; }
        public double SomOppervlakten { get; private set; }
        public double TotaalAantalPunten { get; set; }

        /// <summary>
        /// Splits the rooms into attics and the rest, adds up the counted areas and the lost points
        /// through VerrekenOverigVertrek, and then scores the rounded area sum less the lost
        /// points. OverigeRuimtes must not be null, and every Naam must be non-null.
        /// </summary>
        public void BerekenPunten(HuurPuntenModel model)
        {
            TotaalAantalPunten = 0;
            double somMinPunten = 0;
            SomOppervlakten = 0;
            if (OverigeRuimtes.Count > 0)
            {
                double somOppervlakten = 0;

                // eerst de zolders, want die zijn speciaal
                IEnumerable<HuurPuntenVertrekOverigeRuimte> zolders = OverigeRuimtes.Where(x => x.Naam.ToLower().Contains("zolder"));

                // A null answer counts as "no fixed stair", so the attic penalty applies.
                bool utv = VasteTrapNaarZolderAanwezig.HasValue ? VasteTrapNaarZolderAanwezig.Value : false;
                if (!utv)
                {
                    // Eerste 5m2 van alle zolders krijgt 5 strafpunten 
                    double strafpuntenOver = 5.0;
                    // A budget of 5 penalty points is handed out over the attics in list order.
                    // Each attic takes at most 0.75 × its area. Example: attics of 4 m² and 6 m²
                    // get penalties of 3 and then 2, which uses up the budget, so they score 0 and
                    // 2.5 points.
                    foreach (var ovr in zolders) 
                    {
                        if (ovr.Oppervlakte.HasValue)
                        {
                            // This check uses the unrounded area, while VerrekenOverigVertrek
                            // applies its own 2 m² test to the area rounded to two decimals.
                            if (ovr.Oppervlakte.Value >= 2)
                            {
                                double op = cPuntenPerM2 * ovr.Oppervlakte.Value;
                                ovr.Strafpunten = Math.Min(strafpuntenOver, op);
                                strafpuntenOver -= ovr.Strafpunten;
                                VerrekenOverigVertrek(ovr, ref somOppervlakten, ref somMinPunten);
                            }
                        }
                    }

                }
                else
                {
                    // bekende uitzondering geen strafpunten
                    foreach (var ovr in zolders)
                    {
                        // Resetting to 0 clears any penalty left over from an earlier run without
                        // a stair.
                        ovr.Strafpunten = 0;
                    }
                }
                // Attics were already counted in the first loop when there is no stair, so they
                // are skipped here. With a stair, every room, attics included, is counted here
                // once. A non-attic room keeps whatever Strafpunten the caller set.
                foreach (HuurPuntenVertrekOverigeRuimte ovr in OverigeRuimtes)
                {
                    if (utv || (!ovr.Naam.ToLower().Contains("zolder")))
                    {
                        VerrekenOverigVertrek(ovr, ref somOppervlakten, ref somMinPunten);
                    }
                }
                // Only areas of 2 m² or more, as counted by VerrekenOverigVertrek, end up in this
                // sum.
                SomOppervlakten = Math.Round(somOppervlakten, 0);
            }
            // This line sits outside the Count check. When OverigeRuimtes is empty,
            // SomOppervlakten has been reset to 0 above. The net result is
            // 0.75 points per m² of the rounded summed area, minus somMinPunten. Example: rooms of
            // 4 m² and 6 m² with no penalty give round(10) * 0.75 - 0 = 7.5.
            TotaalAantalPunten = TotaalAantalPunten + (SomOppervlakten * cPuntenPerM2) - somMinPunten;  // somMinPunten is het aantal verloren punten na het aftrekken van $cPuntenPerM2 per m2.
        }

        /// <summary>
        /// Adds one room of at least 2 m² (after rounding to two decimals) to the running area sum
        /// and the running lost points, and stores the room's own Punten as 0.75 × area minus its
        /// penalty, rounded to two decimals. Rooms without an area or smaller than 2 m² leave
        /// everything unchanged, including Punten.
        /// </summary>
        private static void VerrekenOverigVertrek(HuurPuntenVertrekOverigeRuimte HuurPuntenVertrek, ref double somOppervlakten, ref double somMinpunten)
        {
            if (HuurPuntenVertrek.Oppervlakte.HasValue)
            {
                double oppervlakte = Math.Round(HuurPuntenVertrek.Oppervlakte.Value, 2);
                // Example: an area of 1.996 rounds to 2.00 and counts, while 1.994 rounds to 1.99
                // and is ignored.
                if (oppervlakte >= 2)
                {
                    // alleen ruimtes groter dan twee vierkante meter tellen mee. 
                    somOppervlakten = somOppervlakten + oppervlakte;
                    HuurPuntenVertrek.Punten = Math.Round((oppervlakte * cPuntenPerM2) - HuurPuntenVertrek.Strafpunten, 2);
                    if (HuurPuntenVertrek.Punten < 0)
                    {
                        // When the penalty exceeds the room's value, the room's full value of 0.75
                        // × area is counted as lost, the excess penalty is added to the area sum,
                        // and the room's own points are clamped to 0.
                        somMinpunten = somMinpunten + (oppervlakte * cPuntenPerM2);
                        somOppervlakten = somOppervlakten - HuurPuntenVertrek.Punten;
                        HuurPuntenVertrek.Punten = 0;
                    }
                    else
                    {
                        // In the normal case exactly the penalty is lost. Example: 4 m² with a
                        // penalty of 3 adds 4 to the area, 3 to the lost points and 0 to Punten.
                        somMinpunten = somMinpunten + HuurPuntenVertrek.Strafpunten;
                    }
                }
            }
        }

        /// <summary>
        /// Uses the same "Naam|area|heated" layout as the main rooms, under the "OverigeRuimte="
        /// key. The attic stair answer and the penalties are not written.
        /// </summary>
        public List<string> MaakSleutel()
        {
            List<string> keys = new List<string>();

            if (this.OverigeRuimtes.Count > 0)
            {
                for (int i = 0; i < this.OverigeRuimtes.Count; i++)
                {
                    HuurPuntenVertrekOverigeRuimte item = OverigeRuimtes[i];
                    if (item.Oppervlakte.HasValue)
                    {
                        keys.Add(string.Format("OverigeRuimte={0}|{1}|{2}", item.Naam, item.Oppervlakte.Value, item.Verwarmd));
                    }
                }
            }

            return keys;
        }

        /// <summary>
        /// Mirrors the main-room restore. The list is replaced only when at least one
        /// "overigeruimte=" entry exists, and entries with a bad area come back with a null
        /// Oppervlakte.
        /// </summary>
        internal void VulVanuitCache(List<string> HuurPuntenCachedData)
        {
            List<string> val = HuurPuntenCachedData.Where(s => s.ToLower().StartsWith("overigeruimte=")).ToList();
            if (val.Count > 0)
            {
                this.OverigeRuimtes.Clear();
                SomOppervlakten = 0;
                foreach (var item in val)
                {
                    string[] fields = item.Split('=')[1].Split('|');
                    if (fields.GetLength(0) > 0)
                    {
                        string naam = fields[0];
                        HuurPuntenVertrekOverigeRuimte ovr = new HuurPuntenVertrekOverigeRuimte();
                        ovr.Naam = naam;
                        OverigeRuimtes.Add(ovr);
                        if (fields.GetLength(0) > 1)
                        {
                            double def;
                            if (double.TryParse(fields[1], out def))
                            {
                                ovr.Oppervlakte = def;
                            }
                            bool verwarmd;
                            if (fields.GetLength(0) > 2 && bool.TryParse(fields[2], out verwarmd))
                            {
                                ovr.Verwarmd = verwarmd;
                            }
                        }
                    }
                }
            }
        }

    }

    /// <summary>
    /// Scores private and shared outdoor space in bands, divides the shared score over the
    /// dwellings, then adds a carport bonus, subtracts a penalty for having no outdoor space, and
    /// applies a cap.
    /// </summary>
    public class HuurPuntenBuitenruimte : IHuurpunten
    {
        private const string cVraagOmschrijving1 = "Beschikt de woning over een privébuitenruimte, zoals een tuin, balkon, terras of plaatsje? De ruimte onder een carport telt niet mee als privébuitenruimte.";
        private const string cVraagOmschrijving2 = "Beschikt de woning over een gemeenschappelijke buitenruimte? Gemeenschappelijke buitenruimte: buitenruimte bij een woongebouw, waar alleen de bewoners gebruik van mogen maken (bijvoorbeeld een binnentuin).";
        private const string cVraagOmschrijving3 = "Heeft de woning een carport?";
        private const string cVraagOmschrijving4 = "Heeft de woning geen enkele buitenruimte?";

        public string Vraag1 { get { return cVraagOmschrijving1; } }
        public string Vraag2 { get { return cVraagOmschrijving2; } }
        public string Vraag3 { get { return cVraagOmschrijving3; } }
        public string Vraag4 { get { return cVraagOmschrijving4; } }

        /// <summary>
        /// The private area is matched against bands of 25; zero, negative or null scores nothing.
        /// </summary>
        public double? PriveBuitenruimte { get; set; }

        public double? GemeenschappelijkeBuitenruimte { get; set; }

        /// <summary>
        /// The number of dwellings that share the shared outdoor space. Only values above 1 divide
        /// its points.
        /// </summary>
        public int? AantalWoningen { get; set; }

        public bool? HeeftCarport { get; set; }

        public bool? HeeftGeenEnkeleBuitenruimte { get; set; }

        public double TotaalAantalPunten { get; set; }

        public double AantalPuntenGemeenschappelijkeBuitenruimte { get; set; }

        public double GedeeldAantalPuntenGemeenschappelijkeBuitenruimte { get; set; }

        public int PriveBuitenRuimtePunten { get; set; }

        public int PriveBuitenRuimteSelectie { get; set; }

        public void BerekenPunten(HuurPuntenModel model)
        {
            TotaalAantalPunten = 0;
            PriveBuitenRuimtePunten=0;
            // Each band of 25 adds 2 points, up to 14 below 175, and 175 or more gives 15.
            // Example: 60 gives 6 points with selection 3. PriveBuitenRuimteSelectie is the band
            // number, from 1 to 8.
            if (PriveBuitenruimte != null && PriveBuitenruimte > 0)
            {
                if (PriveBuitenruimte < 25)
                {
                    PriveBuitenRuimtePunten = 2;
                    PriveBuitenRuimteSelectie = 1;
                }
                else if (PriveBuitenruimte < 50)
                {
                    PriveBuitenRuimtePunten = 4;
                    PriveBuitenRuimteSelectie = 2;
                }
                else if (PriveBuitenruimte < 75)
                {
                    PriveBuitenRuimtePunten = 6;
                    PriveBuitenRuimteSelectie = 3;
                }
                else if (PriveBuitenruimte < 100)
                {
                    PriveBuitenRuimtePunten = 8;
                    PriveBuitenRuimteSelectie = 4;
                }
                else if (PriveBuitenruimte < 125)
                {
                    PriveBuitenRuimtePunten = 10;
                    PriveBuitenRuimteSelectie = 5;
                }
                else if (PriveBuitenruimte < 150)
                {
                    PriveBuitenRuimtePunten = 12;
                    PriveBuitenRuimteSelectie = 6;
                }
                else if (PriveBuitenruimte < 175)
                {
                    PriveBuitenRuimtePunten = 14;
                    PriveBuitenRuimteSelectie = 7;
                }
                else // (PriveBuitenruimte >= 175)
                {
                    PriveBuitenRuimtePunten = 15;
                    PriveBuitenRuimteSelectie = 8;
                }
            }
            // Private points are added even when they are 0, which keeps the running total at 0
            // before the shared space is scored.
            TotaalAantalPunten = TotaalAantalPunten + PriveBuitenRuimtePunten;

            AantalPuntenGemeenschappelijkeBuitenruimte = 0;
            // The shared area uses the same bands as the private area. A null value skips both the
            // banding and the division, and adds nothing to the total.
            if (GemeenschappelijkeBuitenruimte != null)
            {
                if (GemeenschappelijkeBuitenruimte > 0)
                {
                    if (GemeenschappelijkeBuitenruimte < 25)
                    {
                        AantalPuntenGemeenschappelijkeBuitenruimte = 2;
                    }
                    else if (GemeenschappelijkeBuitenruimte < 50)
                    {
                        AantalPuntenGemeenschappelijkeBuitenruimte = 4;
                    }
                    else if (GemeenschappelijkeBuitenruimte < 75)
                    {
                        AantalPuntenGemeenschappelijkeBuitenruimte = 6;
                    }
                    else if (GemeenschappelijkeBuitenruimte < 100)
                    {
                        AantalPuntenGemeenschappelijkeBuitenruimte = 8;
                    }
                    else if (GemeenschappelijkeBuitenruimte < 125)
                    {
                        AantalPuntenGemeenschappelijkeBuitenruimte = 10;
                    }
                    else if (GemeenschappelijkeBuitenruimte < 150)
                    {
                        AantalPuntenGemeenschappelijkeBuitenruimte = 12;
                    }
                    else if (GemeenschappelijkeBuitenruimte < 175)
                    {
                        AantalPuntenGemeenschappelijkeBuitenruimte = 14;
                    }
                    else // (GemeenschappelijkeBuitenruimte >= 175)
                    {
                        AantalPuntenGemeenschappelijkeBuitenruimte = 15;
                    }
                }

                // Without a divisor above 1, the full shared score is used as the dwelling's
                // share.
                GedeeldAantalPuntenGemeenschappelijkeBuitenruimte = AantalPuntenGemeenschappelijkeBuitenruimte;
                if (AantalWoningen != null && AantalWoningen > 1)
                {
                    // The division is done in double, and the result is rounded half to even.
                    // Example: 8 points over 3 dwellings gives 2.67, which becomes 3, while 10
                    // points over 4 gives 2.5, which becomes 2.
                    GedeeldAantalPuntenGemeenschappelijkeBuitenruimte = Math.Round(AantalPuntenGemeenschappelijkeBuitenruimte / AantalWoningen.Value);
                }
                TotaalAantalPunten = TotaalAantalPunten + GedeeldAantalPuntenGemeenschappelijkeBuitenruimte;
            }

            // The carport bonus, the penalty for no outdoor space and both caps are applied
            // whether or not GemeenschappelijkeBuitenruimte has a value.
            if (HeeftCarport.HasValue)
            {
                if (HeeftCarport.Value)
                {
                    // Only an explicit true adds the 2 carport points.
                    this.TotaalAantalPunten += 2;
                }
            }
            if (HeeftGeenEnkeleBuitenruimte.HasValue)
            {
                if (HeeftGeenEnkeleBuitenruimte.Value)
                {
                    // The penalty is applied before the caps and has no lower bound, so with no
                    // other points the total becomes -5.
                    this.TotaalAantalPunten -= 5;
                }
            }

            // The cap of 15 applies when HeeftCarport is false or null.
            if (TotaalAantalPunten > 15) //Niet tellen met carport
            {
                // Example: a private score of 15 and a shared score of 15 give 30, which is cut to
                // 15 without a carport.
                if (HeeftCarport != true)
                {
                    this.TotaalAantalPunten = 15;
                }
            }

            // With a carport the cap is 17 instead of 15. For example, 15 + 15 + 2 = 32 becomes
            // 17.
            if (TotaalAantalPunten > 17) //Wel tellen met carport
            {
                if (HeeftCarport.HasValue)
                {
                    if (HeeftCarport.Value)
                    {
                        this.TotaalAantalPunten = 17;
                    }
                }
            }
        }

        /// <summary>
        /// Writes the five raw answers under a "Buitenruimte." prefix, so the keys stay apart from
        /// other sections. The band results and totals are not written.
        /// </summary>
        public List<string> MaakSleutel()
        {
            List<string> keys = new List<string>();
            if (this.PriveBuitenruimte.HasValue)
            {
                keys.Add(string.Format("Buitenruimte.PriveBuitenruimte={0}", this.PriveBuitenruimte.Value));
            }
            if (this.GemeenschappelijkeBuitenruimte.HasValue)
            {
                keys.Add(string.Format("Buitenruimte.GemeenschappelijkeBuitenruimte={0}", this.GemeenschappelijkeBuitenruimte.Value));
            }
            if (this.AantalWoningen.HasValue)
            {
                keys.Add(string.Format("Buitenruimte.AantalWoningen={0}", this.AantalWoningen.Value));
            }
            if (this.HeeftCarport.HasValue)
            {
                keys.Add(string.Format("Buitenruimte.HeeftCarport={0}", this.HeeftCarport.Value));
            }
            if (this.HeeftGeenEnkeleBuitenruimte.HasValue)
            {
                keys.Add(string.Format("Buitenruimte.HeeftGeenEnkeleBuitenruimte={0}", this.HeeftGeenEnkeleBuitenruimte.Value));
            }
            return keys;
        }

        /// <summary>
        /// Each key is restored only if it is present and parses. Otherwise the current value
        /// stays.
        /// </summary>
        internal void VulVanuitCache(List<string> HuurPuntenCachedData)
        {
            // All Buitenruimte keys written by MaakSleutel are restored from the cache here.
            List<string> val = HuurPuntenCachedData.Where(s => s.ToLower().StartsWith("buitenruimte.privebuitenruimte")).ToList();
            double bval;
            // The value must be numeric text in the current culture. That matches how
            // string.Format wrote it, since it also used the current culture.
            if (val.Count > 0 && double.TryParse(val[0].Split('=')[1], out bval))
            {
                this.PriveBuitenruimte = bval;
            }

            val = HuurPuntenCachedData.Where(s => s.ToLower().StartsWith("buitenruimte.gemeenschappelijkebuitenruimte")).ToList();
            if (val.Count > 0 && double.TryParse(val[0].Split('=')[1], out bval))
            {
                this.GemeenschappelijkeBuitenruimte = bval;
            }

            val = HuurPuntenCachedData.Where(s => s.ToLower().StartsWith("buitenruimte.aantalwoningen")).ToList();
            int ival;
            if (val.Count > 0 && int.TryParse(val[0].Split('=')[1], out ival))
            {
                this.AantalWoningen = ival;
            }

            val = HuurPuntenCachedData.Where(s => s.ToLower().StartsWith("buitenruimte.heeftcarport")).ToList();
            bool boolval;
            if (val.Count > 0 && bool.TryParse(val[0].Split('=')[1], out boolval))
            {
                this.HeeftCarport = boolval;
            }

            val = HuurPuntenCachedData.Where(s => s.ToLower().StartsWith("buitenruimte.heeftgeenenkelebuitenruimte")).ToList();
            if (val.Count > 0 && bool.TryParse(val[0].Split('=')[1], out boolval))
            {
                this.HeeftGeenEnkeleBuitenruimte = boolval;
            }
        }

    }

    #endregion
}
