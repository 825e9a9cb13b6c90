/*
 * Fills a simplified energy-label input record from an EPG calculation result and the project's
 * building data, and builds a code string in the shared field mCSJ_code. VulWoningKenmerken turns
 * numeric building type and subtype codes into dwelling enums and a build-year period, then
 * appends a "C_S_J" segment. VulIsolatieKenmerken walks every calculation zone, sorts glazing,
 * roofs, facades and floors into groups, and rates each group with a Bepaal method. It then
 * appends "_RL_RS_G_D_V" to the same field. The roof and floor rules read the subtype set by
 * VulWoningKenmerken, so that method must run first. VulNawGegevens copies address fields on its
 * own.
 */
using Regelgeving.NEN7120Data;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Regelgeving.NEN7120.Xml
{
    public static partial class XmlExport
    {
        /// <summary>
        /// Gathers building parts from every calculation zone listed under each climate zone. It
        /// classifies them, rates each class against the build year, and writes five ratings plus a
        /// summary flag into VEInvoer. Looking up RekenZones by id throws KeyNotFoundException when
        /// a climate zone refers to an id that is not in the dictionary. An id listed under two
        /// climate zones adds its parts twice, which changes the area-weighted averages.
        /// </summary>
        private static void VulIsolatieKenmerken(Vereenvoudigd_LabelInvoer VEInvoer, Dictionary<Guid, EPGRekenzone> RekenZones, EPGResultaatGebouw ResultaatGebouwEPG, int Bouwjaar)
        {
            var LeefGebiedDelen = new List<EPGDaglichtopening>();
            var SlaapGebiedDelen = new List<EPGDaglichtopening>();
            var GevelDelen = new List<EPGConstructie>();
            var DakDelen = new List<EPGConstructie>();
            var VloerDelen = new List<EPGVloer>();
            foreach (var Zone in ResultaatGebouwEPG.Klimatiseringszones)
            {
                foreach (var RekenZoneId in Zone.RekenzoneIds)
                {
                    foreach (var Daglichtopening in RekenZones[RekenZoneId].Daglichtopeningen)
                    {
                        // Room names are lowercased and matched by substring, and the tests run in
                        // order. A name that matches a living keyword goes to the living group
                        // only, even if it also contains "slaap". So "woonslaapkamer" counts as
                        // living and not as sleeping. Openings whose name matches no keyword are
                        // left out of both groups.
                        if (Daglichtopening.Ruimtenaam.ToLower().Contains("woon") || Daglichtopening.Ruimtenaam.ToLower().Contains("wonen") ||
                            Daglichtopening.Ruimtenaam.ToLower().Contains("keuken") || Daglichtopening.Ruimtenaam.ToLower().Contains("koken") ||
                            Daglichtopening.Ruimtenaam.ToLower().Contains("leef") || Daglichtopening.Ruimtenaam.ToLower().Contains("leven"))
                        {
                            LeefGebiedDelen.Add(Daglichtopening);
                        }
                        else if (Daglichtopening.Ruimtenaam.ToLower().Contains("slaap") || Daglichtopening.Ruimtenaam.ToLower().Contains("slapen"))
                        {
                            SlaapGebiedDelen.Add(Daglichtopening);
                        }
                        else if (Daglichtopening.Ruimtenaam.ToLower().Contains("verblijf"))
                        {
                            // A "verblijf" room is added to both groups, so its glazing area
                            // weighs in on both the living and the sleeping rating.
                            LeefGebiedDelen.Add(Daglichtopening);
                            SlaapGebiedDelen.Add(Daglichtopening);
                        }
                    }
                    // Every construction not flagged IsDak is treated as facade. Each one ends up
                    // in exactly one of the roof and facade groups.
                    foreach (var Constructie in RekenZones[RekenZoneId].Constructies)
                    {
                        if (Constructie.IsDak)
                        {
                            DakDelen.Add(Constructie);
                        }
                        else
                        {
                            GevelDelen.Add(Constructie);
                        }
                    }
                    // Floors are kept whole, since BepaalVloerIsolatietype needs both their middle
                    // and edge areas and their crawl-space values.
                    VloerDelen.AddRange(RekenZones[RekenZoneId].Vloeren);
                }
            }
            VEInvoer.Beglazing_Leefruimte = BepaalBeglazingtype(Bouwjaar, LeefGebiedDelen);
            VEInvoer.Beglazing_Slaapruimte = BepaalBeglazingtype(Bouwjaar, SlaapGebiedDelen);
            VEInvoer.Isolatie_Gevel = BepaalGevelIsolatietype(Bouwjaar, GevelDelen);
            // The roof and floor methods also take VEInvoer, because they return NotAvailable
            // early for some Woningsubtype values.
            VEInvoer.Isolatie_Dak = BepaalDakIsolatietype(VEInvoer, Bouwjaar, DakDelen);
            VEInvoer.Isolatie_Vloer = BepaalVloerIsolatietype(VEInvoer, Bouwjaar, VloerDelen);
            // True when at least one of the five ratings is at the top of its scale, that is
            // VeryGoed for glazing or ExtremelyGoed for facade, roof or floor.
            VEInvoer.Extreem_Goed_Geisoleerd = VEInvoer.Beglazing_Leefruimte == BeglazingEnum.VeryGoed || VEInvoer.Beglazing_Slaapruimte == BeglazingEnum.VeryGoed || VEInvoer.Isolatie_Gevel == NaisolatieEnum.ExtremelyGoed || VEInvoer.Isolatie_Dak == NaisolatieEnum.ExtremelyGoed || VEInvoer.Isolatie_Vloer == NaisolatieEnum.ExtremelyGoed;
            // Each number is the rating's Index() plus one, in the order living glazing, sleeping
            // glazing, facade, roof, floor. The segment starts with an underscore so it follows on
            // from the C_S_J segment that VulWoningKenmerken appends.
            mCSJ_code += string.Format("_RL{0}_RS{1}_G{2}_D{3}_V{4}", VEInvoer.Beglazing_Leefruimte.Index() + 1, VEInvoer.Beglazing_Slaapruimte.Index() + 1, VEInvoer.Isolatie_Gevel.Index() + 1, VEInvoer.Isolatie_Dak.Index() + 1, VEInvoer.Isolatie_Vloer.Index() + 1);
        }
        /// <summary>
        /// Rates floor insulation. The U-values of the parts are averaged by area, the mean is
        /// turned back into a resistance, and that resistance is compared with thresholds for the
        /// build-year band. Averaging U rather than R lets poorly insulated parts dominate. Take 50
        /// m² at Rc 0.2 (U = 1/0.54 = 1.852) and 50 m² at Rc 3.5 (U = 1/3.84 = 0.260). The mean U
        /// is 1.056, which gives R = 1/1.056 − 0.34 = 0.61 and not the simple mean of 1.85. For a
        /// 1960 build that passes 0.58, so the rating is Mediocre.
        /// </summary>
        private static NaisolatieEnum BepaalVloerIsolatietype(Vereenvoudigd_LabelInvoer VEInvoer, int Bouwjaar, List<EPGVloer> VloerDelen)
        {
            var Isolatietype = NaisolatieEnum.NotAvailable;
            // Middle dwellings and upper dwellings have no floor to rate, so they return
            // NotAvailable before any part is read. The check only applies when
            // WoningsubtypeSpecified is set.
            if (VEInvoer.WoningsubtypeSpecified)
            {
                if (VEInvoer.Woningsubtype == WoningsubtypeEnum.middenwoning_in_meergezinswoning || VEInvoer.Woningsubtype == WoningsubtypeEnum.bovenwoning || VEInvoer.Woningsubtype == WoningsubtypeEnum.bovenwoning_in_meergezinswoning)
                {
                    return Isolatietype;
                }
            }
            var Warmteweerstand_vloer = 0.0;
            var Oppervlakte_vloer = 0.0;
            foreach (var VloerDeel in VloerDelen)
            {
                var Rsi = 0.34;
                var R = VloerDeel.Rc;
                // The crawl-space Rc is added to the floor's own Rc only when both the crawl-space
                // area and its Rc are positive. A zero in either leaves just the floor Rc.
                if (VloerDeel.Kruipruimte_A_Vloer > 0 && VloerDeel.Kruipruimte_Rc_Vloer > 0)
                {
                    R = VloerDeel.Rc + VloerDeel.Kruipruimte_Rc_Vloer;
                }
                var U = 1 / (R + Rsi);
                // The sum of area × U, using the floor's middle area plus its edge area as its
                // full area.
                Warmteweerstand_vloer += ((VloerDeel.Amidden + VloerDeel.Arand) * U);
                Oppervlakte_vloer += VloerDeel.Amidden + VloerDeel.Arand;
            }
            var Gemiddelde_vloerconstructie = 0.0;
            if (Oppervlakte_vloer > 0)
            {
                Gemiddelde_vloerconstructie = Warmteweerstand_vloer / Oppervlakte_vloer;
            }
            // With no floors, or a total area of zero, the average stays 0. The rating then
            // remains NotAvailable because no resistance is computed.
            if (Gemiddelde_vloerconstructie > 0)
            {
                // Subtracts the same 0.34 surface resistance that was added to each part. This
                // puts the result on the Rc scale the thresholds use.
                var Warmteweerstand_vloer2 = (1 / Gemiddelde_vloerconstructie) - 0.34;
                // Floor bands end at 1945, 1964, 1974, 1982, 1991 and 2013. There is no 1987 split
                // as in the roof and facade methods, so 1983 to 1991 share one threshold of 1.9.
                // In the bands up to 1991, values below the band threshold give NotAvailable,
                // values up to 3.0 give Mediocre, and 3.0 or more gives ExtremelyGoed.
                if (Bouwjaar <= 1945)
                {
                    if (Warmteweerstand_vloer2 < 0.4)
                    {
                        Isolatietype = NaisolatieEnum.NotAvailable;
                    }
                    else if (Warmteweerstand_vloer2 < 3.0)
                    {
                        Isolatietype = NaisolatieEnum.Mediocre;
                    }
                    else
                    {
                        Isolatietype = NaisolatieEnum.ExtremelyGoed;
                    }
                }
                else if (Bouwjaar <= 1964)
                {
                    if (Warmteweerstand_vloer2 < 0.58)
                    {
                        Isolatietype = NaisolatieEnum.NotAvailable;
                    }
                    else if (Warmteweerstand_vloer2 < 3.0)
                    {
                        Isolatietype = NaisolatieEnum.Mediocre;
                    }
                    else
                    {
                        Isolatietype = NaisolatieEnum.ExtremelyGoed;
                    }
                }
                else if (Bouwjaar <= 1974)
                {
                    if (Warmteweerstand_vloer2 < 0.74)
                    {
                        Isolatietype = NaisolatieEnum.NotAvailable;
                    }
                    else if (Warmteweerstand_vloer2 < 3.0)
                    {
                        Isolatietype = NaisolatieEnum.Mediocre;
                    }
                    else
                    {
                        Isolatietype = NaisolatieEnum.ExtremelyGoed;
                    }
                }
                else if (Bouwjaar <= 1982)
                {
                    if (Warmteweerstand_vloer2 < 0.91)
                    {
                        Isolatietype = NaisolatieEnum.NotAvailable;
                    }
                    else if (Warmteweerstand_vloer2 < 3.0)
                    {
                        Isolatietype = NaisolatieEnum.Mediocre;
                    }
                    else
                    {
                        Isolatietype = NaisolatieEnum.ExtremelyGoed;
                    }
                }
                else if (Bouwjaar <= 1991)
                {
                    if (Warmteweerstand_vloer2 < 1.9)
                    {
                        Isolatietype = NaisolatieEnum.NotAvailable;
                    }
                    else if (Warmteweerstand_vloer2 < 3.0)
                    {
                        Isolatietype = NaisolatieEnum.Mediocre;
                    }
                    else
                    {
                        Isolatietype = NaisolatieEnum.ExtremelyGoed;
                    }
                }
                else if (Bouwjaar <= 2013)
                {
                    if (Warmteweerstand_vloer2 < 3.0)
                    {
                        Isolatietype = NaisolatieEnum.NotAvailable;
                    }
                    else
                    {
                        Isolatietype = NaisolatieEnum.ExtremelyGoed;
                    }
                }
                else
                {
                    // For build years after 2013 the floor rating is NotAvailable whatever the
                    // resistance.
                    Isolatietype = NaisolatieEnum.NotAvailable;
                }
            }
            return Isolatietype;
        }
        /// <summary>
        /// Rates roof insulation the same way as floors: an area-weighted mean U is turned back
        /// into a resistance and compared with build-year thresholds. The surface resistance here
        /// is 0.14, and there is no crawl-space term.
        /// </summary>
        private static NaisolatieEnum BepaalDakIsolatietype(Vereenvoudigd_LabelInvoer VEInvoer, int Bouwjaar, List<EPGConstructie> DakDelen)
        {
            var Isolatietype = NaisolatieEnum.NotAvailable;
            // Middle dwellings and lower dwellings have no roof of their own, so they return
            // NotAvailable early. This is the mirror of the floor method, which skips upper
            // dwellings instead.
            if (VEInvoer.WoningsubtypeSpecified)
            {
                if (VEInvoer.Woningsubtype == WoningsubtypeEnum.middenwoning_in_meergezinswoning || VEInvoer.Woningsubtype == WoningsubtypeEnum.benedenwoning_in_meergezinswoning || VEInvoer.Woningsubtype == WoningsubtypeEnum.benedenwoning)
                {
                    return Isolatietype;
                }
            }
            var Warmteweerstand_dak = 0.0;
            var Oppervlakte_dak = 0.0;
            foreach (var DakDeel in DakDelen)
            {
                var Rsi = 0.14;
                // Example: a roof part with Rc 2.86 gives U = 1/(2.86 + 0.14) = 0.333. A part with
                // only that value maps back to exactly 3.0, which counts as ExtremelyGoed because
                // the comparisons use strict less-than.
                var U = 1 / (DakDeel.Rc + Rsi);
                Warmteweerstand_dak += (DakDeel.A * U);
                Oppervlakte_dak += DakDeel.A;
            }
            var Gemiddeld_dak = 0.0;
            if (Oppervlakte_dak > 0)
            {
                Gemiddeld_dak = Warmteweerstand_dak / Oppervlakte_dak;
            }
            // With no roof area the mean stays 0 and the rating remains NotAvailable.
            if (Gemiddeld_dak > 0)
            {
                var Warmteweerstand_dak2 = (1 / Gemiddeld_dak) - 0.14;
                // Roof bands end at 1945, 1964, 1974, 1987, 1991 and 2013, with lower thresholds
                // 0.47, 0.6, 1.58, 1.9 and 2.25 below the common 3.0 ceiling. Example: an R of 1.7
                // in a 1970 build passes 1.58 and is Mediocre, while the same R in a 1980 build
                // falls short of 1.9 and is NotAvailable.
                if (Bouwjaar <= 1945)
                {
                    if (Warmteweerstand_dak2 < 0.47)
                    {
                        Isolatietype = NaisolatieEnum.NotAvailable;
                    }
                    else if (Warmteweerstand_dak2 < 3.0)
                    {
                        Isolatietype = NaisolatieEnum.Mediocre;
                    }
                    else
                    {
                        Isolatietype = NaisolatieEnum.ExtremelyGoed;
                    }
                }
                else if (Bouwjaar <= 1964)
                {
                    if (Warmteweerstand_dak2 < 0.6)
                    {
                        Isolatietype = NaisolatieEnum.NotAvailable;
                    }
                    else if (Warmteweerstand_dak2 < 3.0)
                    {
                        Isolatietype = NaisolatieEnum.Mediocre;
                    }
                    else
                    {
                        Isolatietype = NaisolatieEnum.ExtremelyGoed;
                    }
                }
                else if (Bouwjaar <= 1974)
                {
                    if (Warmteweerstand_dak2 < 1.58)
                    {
                        Isolatietype = NaisolatieEnum.NotAvailable;
                    }
                    else if (Warmteweerstand_dak2 < 3.0)
                    {
                        Isolatietype = NaisolatieEnum.Mediocre;
                    }
                    else
                    {
                        Isolatietype = NaisolatieEnum.ExtremelyGoed;
                    }
                }
                else if (Bouwjaar <= 1987)
                {
                    if (Warmteweerstand_dak2 < 1.9)
                    {
                        Isolatietype = NaisolatieEnum.NotAvailable;
                    }
                    else if (Warmteweerstand_dak2 < 3.0)
                    {
                        Isolatietype = NaisolatieEnum.Mediocre;
                    }
                    else
                    {
                        Isolatietype = NaisolatieEnum.ExtremelyGoed;
                    }
                }
                else if (Bouwjaar <= 1991)
                {
                    if (Warmteweerstand_dak2 < 2.25)
                    {
                        Isolatietype = NaisolatieEnum.NotAvailable;
                    }
                    else if (Warmteweerstand_dak2 < 3.0)
                    {
                        Isolatietype = NaisolatieEnum.Mediocre;
                    }
                    else
                    {
                        Isolatietype = NaisolatieEnum.ExtremelyGoed;
                    }
                }
                else if (Bouwjaar <= 2013)
                {
                    if (Warmteweerstand_dak2 < 3.0)
                    {
                        Isolatietype = NaisolatieEnum.NotAvailable;
                    }
                    else
                    {
                        Isolatietype = NaisolatieEnum.ExtremelyGoed;
                    }
                }
                else
                {
                    // For roofs built after 2013 the rating is always NotAvailable.
                    Isolatietype = NaisolatieEnum.NotAvailable;
                }
            }
            return Isolatietype;
        }
        /// <summary>
        /// Rates facade insulation over every non-roof construction. It uses an area-weighted mean
        /// U with a surface resistance of 0.17, and it has no dwelling-subtype exclusion. Example:
        /// 80 m² at Rc 2.53 (U = 0.370) and 20 m² of Rc 0.33 (U = 2.0) give a mean U of 0.696 and R
        /// = 1.27. For a 1980 build that is below 1.8, so the rating is NotAvailable.
        /// </summary>
        private static NaisolatieEnum BepaalGevelIsolatietype(int Bouwjaar, List<EPGConstructie> GevelDelen)
        {
            var Isolatietype = NaisolatieEnum.NotAvailable;
            var Warmteweerstand_gevel = 0.0;
            var Oppervlakte_gevel = 0.0;
            foreach (var GevelDeel in GevelDelen)
            {
                var rsi = 0.17;
                var R = GevelDeel.Rc;
                var U = 1 / (R + rsi);
                Warmteweerstand_gevel += (GevelDeel.A * U);
                Oppervlakte_gevel += GevelDeel.A;
            }
            var Gemiddelde_gevelconstructie = 0.0;
            if (Oppervlakte_gevel > 0)
            {
                Gemiddelde_gevelconstructie = Warmteweerstand_gevel / Oppervlakte_gevel;
            }
            // An empty facade list or zero total area leaves the mean at 0, so the method returns
            // NotAvailable.
            if (Gemiddelde_gevelconstructie > 0)
            {
                var Warmteweerstand_gevel2 = (1 / Gemiddelde_gevelconstructie) - 0.17;
                // Facade bands use the same year limits as roofs, with lower thresholds 0.44, 0.6,
                // 0.86, 1.8 and 2.25 and an upper limit of 3.0 for ExtremelyGoed.
                if (Bouwjaar <= 1945)
                {
                    if (Warmteweerstand_gevel2 < 0.44)
                    {
                        Isolatietype = NaisolatieEnum.NotAvailable;
                    }
                    else if (Warmteweerstand_gevel2 < 3.0)
                    {
                        Isolatietype = NaisolatieEnum.Mediocre;
                    }
                    else
                    {
                        Isolatietype = NaisolatieEnum.ExtremelyGoed;
                    }
                }
                else if (Bouwjaar <= 1964)
                {
                    if (Warmteweerstand_gevel2 < 0.6)
                    {
                        Isolatietype = NaisolatieEnum.NotAvailable;
                    }
                    else if (Warmteweerstand_gevel2 < 3.0)
                    {
                        Isolatietype = NaisolatieEnum.Mediocre;
                    }
                    else
                    {
                        Isolatietype = NaisolatieEnum.ExtremelyGoed;
                    }
                }
                else if (Bouwjaar <= 1974)
                {
                    if (Warmteweerstand_gevel2 < 0.86)
                    {
                        Isolatietype = NaisolatieEnum.NotAvailable;
                    }
                    else if (Warmteweerstand_gevel2 < 3.0)
                    {
                        Isolatietype = NaisolatieEnum.Mediocre;
                    }
                    else
                    {
                        Isolatietype = NaisolatieEnum.ExtremelyGoed;
                    }
                }
                else if (Bouwjaar <= 1987)
                {
                    if (Warmteweerstand_gevel2 < 1.8)
                    {
                        Isolatietype = NaisolatieEnum.NotAvailable;
                    }
                    else if (Warmteweerstand_gevel2 < 3.0)
                    {
                        Isolatietype = NaisolatieEnum.Mediocre;
                    }
                    else
                    {
                        Isolatietype = NaisolatieEnum.ExtremelyGoed;
                    }
                }
                else if (Bouwjaar <= 1991)
                {
                    if (Warmteweerstand_gevel2 < 2.25)
                    {
                        Isolatietype = NaisolatieEnum.NotAvailable;
                    }
                    else if (Warmteweerstand_gevel2 < 3.0)
                    {
                        Isolatietype = NaisolatieEnum.Mediocre;
                    }
                    else
                    {
                        Isolatietype = NaisolatieEnum.ExtremelyGoed;
                    }
                }
                else if (Bouwjaar <= 2013)
                {
                    if (Warmteweerstand_gevel2 < 3.0)
                    {
                        Isolatietype = NaisolatieEnum.NotAvailable;
                    }
                    else
                    {
                        Isolatietype = NaisolatieEnum.ExtremelyGoed;
                    }
                }
                else
                {
                    // For facades built after 2013 the rating is always NotAvailable.
                    Isolatietype = NaisolatieEnum.NotAvailable;
                }
            }
            return Isolatietype;
        }
        /// <summary>
        /// Maps the numeric GebouwType and GebouwSubtype codes onto the label's Woningtype and
        /// Woningsubtype, copies the build year, and appends the C_S_J code segment. Codes that no
        /// case matches leave the earlier enum values in VEInvoer unchanged.
        /// </summary>
        private static void VulWoningKenmerken(Vereenvoudigd_LabelInvoer VEInvoer, Regelgeving.RegelgevingGebouwGegevens GebouwGegevens)
        {
            switch (GebouwGegevens.GebouwType)
            {
                case 1:
                    VEInvoer.Woningtype = WoningtypeEnum.eengezinswoning;
                    VEInvoer.Woningsubtype = WoningsubtypeEnum.vrijstaand;
                    break;
                // For type 2, only subtype 10 (corner) and subtype 9 (mid-terrace) set anything.
                // Any other subtype leaves both enums as they were.
                case 2:
                    if (GebouwGegevens.GebouwSubtype == 10)
                    {
                        VEInvoer.Woningtype = WoningtypeEnum.hoekwoning;
                        VEInvoer.Woningsubtype = WoningsubtypeEnum.rijwoning;
                    }
                    else if (GebouwGegevens.GebouwSubtype == 9)
                    {
                        VEInvoer.Woningtype = WoningtypeEnum.tussenwoning;
                        VEInvoer.Woningsubtype = WoningsubtypeEnum.rijwoning;
                    }
                    break;
                case 3:
                    VEInvoer.Woningtype = WoningtypeEnum.meergezinswoning;
                    VEInvoer.Woningsubtype = WoningsubtypeEnum.portiekflat;
                    break;
                case 4:
                case 5:
                case 7:
                case 8:
                    VEInvoer.Woningtype = WoningtypeEnum.appartement;
                    break;
                case 6:
                    VEInvoer.Woningtype = WoningtypeEnum.woonboot;
                    break;
            }
            // The flag is set for every GebouwType, including types that matched no case. The roof
            // and floor methods then trust whatever Woningsubtype holds.
            VEInvoer.WoningsubtypeSpecified = true;
            // Types 1 to 3 set their subtype in the first switch. Every other type, including
            // unknown ones, takes its subtype from GebouwSubtype here. Subtypes 9 and 10 both map
            // to rijwoning.
            if (GebouwGegevens.GebouwType != 1 && GebouwGegevens.GebouwType != 2 && GebouwGegevens.GebouwType != 3)
            {
                switch (GebouwGegevens.GebouwSubtype)
                {
                    case 1:
                        VEInvoer.Woningsubtype = WoningsubtypeEnum.bovenwoning_in_meergezinswoning;
                        break;
                    case 2:
                        VEInvoer.Woningsubtype = WoningsubtypeEnum.galerijflat;
                        break;
                    case 3:
                        VEInvoer.Woningsubtype = WoningsubtypeEnum.benedenwoning;
                        break;
                    case 4:
                        VEInvoer.Woningsubtype = WoningsubtypeEnum.bovenwoning;
                        break;
                    case 5:
                        VEInvoer.Woningsubtype = WoningsubtypeEnum.middenwoning_in_meergezinswoning;
                        break;
                    case 6:
                        VEInvoer.Woningsubtype = WoningsubtypeEnum.benedenwoning_in_meergezinswoning;
                        break;
                    case 7:
                        VEInvoer.Woningsubtype = WoningsubtypeEnum.portiek_galerijflat;
                        break;
                    case 8:
                        VEInvoer.Woningsubtype = WoningsubtypeEnum.woonboot;
                        break;
                    case 9:
                        VEInvoer.Woningsubtype = WoningsubtypeEnum.rijwoning;
                        break;
                    case 10:
                        VEInvoer.Woningsubtype = WoningsubtypeEnum.rijwoning;
                        break;
                }
            }
            VEInvoer.Item = GebouwGegevens.Bouwjaar;

            // Convert.ToInt32 throws when the stored build year cannot be converted to an int, so
            // a malformed year stops the export here.
            var Bouwjaar = Convert.ToInt32(GebouwGegevens.Bouwjaar);
            // Every branch below assigns the period, so the starting value of 1 is always
            // replaced. The periods run from 1 (up to 1945) to 10 (after 2013). Example: 1978 is
            // above 1974 and at most 1982, so it gives period 4.
            var Bouwjaarperiode = 1;
            if (Bouwjaar <= 1945)
            {
                Bouwjaarperiode = 1;
            }
            else if (Bouwjaar <= 1964)
            {
                Bouwjaarperiode = 2;
            }
            else if (Bouwjaar <= 1974)
            {
                Bouwjaarperiode = 3;
            }
            else if (Bouwjaar <= 1982)
            {
                Bouwjaarperiode = 4;
            }
            else if (Bouwjaar <= 1987)
            {
                Bouwjaarperiode = 5;
            }
            else if (Bouwjaar <= 1991)
            {
                Bouwjaarperiode = 6;
            }
            else if (Bouwjaar <= 1999)
            {
                Bouwjaarperiode = 7;
            }
            else if (Bouwjaar <= 2005)
            {
                Bouwjaarperiode = 8;
            }
            else if (Bouwjaar <= 2013)
            {
                Bouwjaarperiode = 9;
            }
            else
            {
                Bouwjaarperiode = 10;
            }

            // The type is written as Index() + 1, but the subtype is written as Index() with no
            // offset, and the period is written as is. The string has no leading underscore, while
            // VulIsolatieKenmerken appends segments that start with one.
            mCSJ_code += string.Format("C{0}_S{1}_J{2}", VEInvoer.Woningtype.Index() + 1, VEInvoer.Woningsubtype.Index(), Bouwjaarperiode);
        }
        /// <summary>
        /// Rates a group of glazing by its area-weighted mean U-value. When the group has no
        /// glazing area, the result depends only on the build year: Mediocre from 2000 on,
        /// NotAvailable before that. Any positive area replaces that default with a rating from the
        /// thresholds.
        /// </summary>
        private static BeglazingEnum BepaalBeglazingtype(int Bouwjaar, List<EPGDaglichtopening> Daglichtopeningen)
        {
            var Beglazingtype = BeglazingEnum.NotAvailable;
            if (Bouwjaar >= 2000)
            {
                Beglazingtype = BeglazingEnum.Mediocre;
            }
            var Warmtedoorgangscoefficient_beglazing = 0.0;
            var Oppervlakte_beglazing = 0.0;
            foreach (var Daglichtopening in Daglichtopeningen)
            {
                Oppervlakte_beglazing += Daglichtopening.A_w;
                // Sums A_w × U so that large windows weigh more. Example: 6 m² at U 1.2 and 4 m²
                // at U 2.8 give 18.4 / 10 = 1.84, which is below 2.35 and so rates Good.
                Warmtedoorgangscoefficient_beglazing += Daglichtopening.A_w * Daglichtopening.U;
            }
            var Warmtedoorgangscoefficient_leefruimte = 5.0;
            if (Oppervlakte_beglazing > 0)
            {
                Warmtedoorgangscoefficient_leefruimte = Warmtedoorgangscoefficient_beglazing / Oppervlakte_beglazing;
                // Only the VeryGoed threshold is inclusive, so exactly 1.6 is VeryGoed, while
                // exactly 2.35 and 4.0 fall into the next lower rating.
                if (Warmtedoorgangscoefficient_leefruimte <= 1.6)
                {
                    Beglazingtype = BeglazingEnum.VeryGoed;
                }
                else if (Warmtedoorgangscoefficient_leefruimte < 2.35)
                {
                    Beglazingtype = BeglazingEnum.Good;
                }
                else if (Warmtedoorgangscoefficient_leefruimte < 4.0)
                {
                    Beglazingtype = BeglazingEnum.Mediocre;
                }
                else
                {
                    Beglazingtype = BeglazingEnum.NotAvailable;
                }
            }
            return Beglazingtype;
        }
        /// <summary>
        /// Copies the address fields for the label. The place name comes from the project itself
        /// and the rest from its GebouwGegevens: the street name goes into Adres and the
        /// house-number addition into Volgnr.
        /// </summary>
        private static void VulNawGegevens(Vereenvoudigd_LabelNAW NawData, RegelgevingProjectGegevens ProjectGegevens)
        {
            NawData.Plaatsnaam = ProjectGegevens.Plaats;
            NawData.Postcode = ProjectGegevens.GebouwGegevens.Postcode;
            NawData.Adres = ProjectGegevens.GebouwGegevens.Straatnaam;
            NawData.Huisnr = ProjectGegevens.GebouwGegevens.Huisnummer;
            NawData.Volgnr = ProjectGegevens.GebouwGegevens.Toevoeging;
        }
    }
}
