/*
 * Builds a grid (stramien) for a layout template from the rooms in the given room groups. It then
 * assigns grid cells to named groups, draws a face for each X construction and records 2D
 * placements. Maak drives the work. MaakStramienMetParameters turns the rooms' bounding-box edges
 * into sorted X and Y grid lines, merges or shifts close lines onto linear constructions, and
 * turns the spans into named parameters and expressions on a fresh DhStramienObject. Maak then
 * computes each room's box and calls GeefStramienCellen, which evaluates sizes, walks every cell,
 * draws through TekenConstructie and TekenAlsLijn, and appends placements. All steps share
 * IndelingStramien and its BasisStramien, and MaakStramienMetParameters must run first because
 * GeefStramienCellen reads the counts, sizes and constructions of the grid it builds.
 */
namespace Stramien.Indeling
{
    using DhGeometrie;
    using DhGeometrieBewerkingen;
    using DhGebouwModel;
    using FenteNia;
    using LantaLio;
    using DhStramien;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Keeps the grid state in IndelingStramien across the steps. Geo is passed by reference
    /// through the steps and collects parameters, draw styles and drawn faces.
    /// </summary>
    public class DhIndelingSjabloonStramien : DhIndelingDeelStramien
    {

        /// <summary>
        /// Filled by MaakStramienMetParameters with a copy of the grid parameters, taken after they
        /// are set from the template lengths and before they are set again from the actual lengths.
        /// Each run of Maak overwrites it.
        /// </summary>
        public DhStramienParameters SjabloonParameters;
        public DhStramienStub StramienStub = new DhStramienStub();
        /// <summary>
        /// Starts with a new DhIndelingStramien. Maak keeps this same object and replaces its
        /// BasisStramien.
        /// </summary>
        public DhIndelingSjabloonStramien() : base()
        {
            IndelingStramien = new DhIndelingStramien();
        }

        /// <summary>
        /// Reads through to the current BasisStramien, so after Maak it is the grid built from the
        /// rooms.
        /// </summary>
        public DhStramienObject Stramien
        {
            get
            {
                return IndelingStramien.BasisStramien;
            }
        }

        /// <summary>
        /// LengteX, LengteY and LengteZ feed the live grid parameters, and the three Sjabloon
        /// lengths feed the SjabloonParameters copy. Of the lengths, only LengteZ becomes a span
        /// directly. RuimteGroepen must hold at least one group.
        /// </summary>
        public void Maak(double LengteX, double LengteY, double LengteZ, List<DhIndelingsDeelRuimteGroep> RuimteGroepen, List<DhIndelingsDeelConstructie> WandenEnVloeren
                        , double LengteXSjabloon, double LengteYSjabloon, double LengteZSjabloon, ref DhGeGeometrie Geo)
        {
            // Stap 1: Bepaal stramien op basis van ruimte lengtes.
            IndelingStramien = MaakStramienMetParameters(LengteX, LengteY, LengteZ, RuimteGroepen, WandenEnVloeren, LengteXSjabloon, LengteYSjabloon, LengteZSjabloon, ref Geo);
            // The grid is named after the first group. An empty RuimteGroepen makes this list
            // indexer throw ArgumentOutOfRangeException.
            IndelingStramien.BasisStramien.Naam = RuimteGroepen[0].Naam;

            var StramienPlaatsing = IndelingStramien.BasisStramien.Plaatsing;

            // Stap 2: maak stramien en loop alle ruimtes per ruimte-groep af.
            foreach (DhIndelingsDeelRuimteGroep RuimteGroep in RuimteGroepen)
            {
                // Each room triggers a full GeefStramienCellen pass over the whole grid, so the
                // drawing and placement steps there repeat once per room.
                foreach (DhIndelingsDeelRuimte Ruimte in RuimteGroep.Ruimtes)
                {
                    // Stap 2.1: bepaal BB offset van ruimte in globaal sjabloon.
                    DhGeModelPlaatsing RuimtePlaatsingInSjabloon = Ruimte.RuimtePlaatsingInSjabloon;
                    // The copy gets the same Parent as the original container and then receives
                    // this room's placement. The bounding box computed next is therefore taken
                    // from the copy and not from the original container with its other elements.
                    DhGeElementen ruimteElementen = RuimtePlaatsingInSjabloon.Parent as DhGeElementen;
                    DhGeElementen ruimteElementenCopy = ruimteElementen.CopyElementloos() as DhGeElementen;
                    ruimteElementenCopy.Parent = ruimteElementen.Parent;
                    ruimteElementenCopy.Add(RuimtePlaatsingInSjabloon);
                    DhGeElementen ruimteElementenSchilCopy = ruimteElementenCopy;
                    DhGeBoundingBox BBObject = new DhGeBoundingBox();
                    if (ruimteElementenSchilCopy != null)
                        BBObject = ruimteElementenSchilCopy.GeefBoundingBox(false, false, false, new DhGeSchaalSet(true));

                    // Stap 2.2: ken cellen in ruimte toe aan de ruimte
                    GeefStramienCellen(Ruimte, BBObject, ref Geo);

                    // Stap 2.3: bepaal conditie ruimte cellen op basis van stramien BB variabele tijdens indeling.
                    for (int X = 0; X < IndelingStramien.BasisStramien.NX - 1; X++)
                    {
                        // NX, NY and NZ count grid lines, one more than the spans, so these loops
                        // visit each cell index once. For example, 4 X spans give NX 5 and X runs
                        // from 0 to 3.
                        for (int Y = 0; Y < IndelingStramien.BasisStramien.NY - 1; Y++)
                        {
                            for (int Z = 0; Z < IndelingStramien.BasisStramien.NZ - 1; Z++)
                            {
                                // Stap 2.3.1: Bepaal stramienBB voor iedere cel.
                                DhStramienBoundingBox StramienBB = IndelingStramien.BasisStramien.Cellen[X][Y][Z].BepaalStramienBoundingBox();
                                // Only the cell's X and Y extents are copied. Its Z range is given
                                // as 0 to 0, so any Z comparison inside Overlapt is made against
                                // that flat range.
                                DhGeBoundingBox BBRuimte = new DhGeBoundingBox(StramienBB.XMin, StramienBB.XMax, StramienBB.YMin, StramienBB.YMax, 0.0, 0.0);

                                // Stap 2.3.2: als ruimte in die cel doet, bewaar de boundingbox objecten van de ruimte per cel.
                                if (BBRuimte.Overlapt(BBObject))
                                {
                                    string m1 = Ruimte.Naam;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Derives the grid from the rooms in four passes: collect edge coordinates, sort them,
        /// adjust narrow gaps against linear constructions, then create parameters and expressions.
        /// It replaces BasisStramien on IndelingStramien and adds a parameter to Geo for every
        /// span.
        /// </summary>
        private DhIndelingStramien MaakStramienMetParameters(double LengteX, double LengteY, double LengteZ, List<DhIndelingsDeelRuimteGroep> RuimteGroepen, List<DhIndelingsDeelConstructie> WandenEnVloeren
                        , double LengteXSjabloon, double LengteYSjabloon, double LengteZSjabloon, ref DhGeGeometrie Geo)
        {
            // Stap 1: maak parameters
            IList<double> LijstXMaten = new List<double>();
            // Each entry is one span. A grid with n spans has n + 1 lines, and that count later
            // sets NX, NY and NZ.
            IList<double> LijstYMaten = new List<double>();
            IList<double> LijstZMaten = new List<double>();

            // Stap 2: sorteren van ruimtegroepen en bepalen ruimten die aan elkaar liggen.
            Dictionary<double, DhIndelingsDeelRuimte> LinksVoorDictionary = new Dictionary<double, DhIndelingsDeelRuimte>();
            // Keyed by coordinate, so each distinct X or Y edge value appears once, with the first
            // room that produced it as the value. Keys match only on exact double equality, so two
            // edges that differ by a rounding error become two separate lines.
            Dictionary<double, DhIndelingsDeelRuimte> RechtsAchterDictionary = new Dictionary<double, DhIndelingsDeelRuimte>();

            foreach (DhIndelingsDeelRuimteGroep dhIndelingsDeelRuimteGroep in RuimteGroepen)
            {
                foreach (DhIndelingsDeelRuimte ruimte in dhIndelingsDeelRuimteGroep.Ruimtes)
                {
                    // Stap 2.2: bepaal BB offset van ruimte in globaal sjabloon.
                    DhGeModelPlaatsing RuimtePlaatsingInSjabloon = ruimte.RuimtePlaatsingInSjabloon;
            
                    // Same single-room bounding box as in Maak, built on a copy of the container
                    // that holds only this room's placement.
                    DhGeElementen ruimteElementen = RuimtePlaatsingInSjabloon.Parent as DhGeElementen;
                    DhGeElementen ruimteElementenCopy = ruimteElementen.CopyElementloos() as DhGeElementen;
                    ruimteElementenCopy.Parent = ruimteElementen.Parent;
                    ruimteElementenCopy.Add(RuimtePlaatsingInSjabloon);
                    DhGeElementen ruimteElementenSchilCopy = ruimteElementenCopy;
                    DhGeBoundingBox BBObject = new DhGeBoundingBox();
                    if (ruimteElementenSchilCopy != null)
                        BBObject = ruimteElementenSchilCopy.GeefBoundingBox(false, false, false, new DhGeSchaalSet(true));

                    // Both the minimum corner (LinksOnderVoor) and the maximum corner
                    // (RechtsBovenVoor) X are added. For example, rooms spanning X 0 to 3000 and
                    // 3000 to 6000 give the keys 0, 3000 and 6000, and the shared 3000 is stored
                    // once.
                    if (!LinksVoorDictionary.ContainsKey(BBObject.LinksOnderVoor.x))
                    {
                        LinksVoorDictionary.Add(BBObject.LinksOnderVoor.x, ruimte);
                    }
                    if (!LinksVoorDictionary.ContainsKey(BBObject.RechtsBovenVoor.x))
                    {
                        LinksVoorDictionary.Add(BBObject.RechtsBovenVoor.x, ruimte);
                    }
                    // The same collection runs for Y, into a separate dictionary, so X and Y lines
                    // are built independently.
                    if (!RechtsAchterDictionary.ContainsKey(BBObject.LinksOnderVoor.y))
                    {
                        RechtsAchterDictionary.Add(BBObject.LinksOnderVoor.y, ruimte);
                    }
                    if (!RechtsAchterDictionary.ContainsKey(BBObject.RechtsBovenVoor.y))
                    {
                        RechtsAchterDictionary.Add(BBObject.RechtsBovenVoor.y, ruimte);
                    }
                }
            }

            // OrderBy sorts ascending, so consecutive entries are neighbouring grid lines and each
            // difference taken below is a non-negative span.
            List<KeyValuePair<double, DhIndelingsDeelRuimte>> LinksVoorSorted = LinksVoorDictionary.OrderBy(x => x.Key).ToList();
            List<KeyValuePair<double, DhIndelingsDeelRuimte>> RechtsAchtersorted = RechtsAchterDictionary.OrderBy(x => x.Key).ToList();

            // Stap 3: stramienlijnen bepalen EN stramienmaat berekenen in sjabloon EN stramienmaat er vanaf trekken.
            for (int i = 1; i < LinksVoorSorted.Count; i++)
            {
                // Only gaps under 800 are checked against the constructions. Wider gaps are added
                // to LijstXMaten unchanged.
                if (LinksVoorSorted[i].Key - LinksVoorSorted[i - 1].Key < 800)
                {
                    bool EentreffenX = false;
                    // The search stops at the first construction that sets EentreffenX. A
                    // construction that matches a key but fails the perpendicular test does not
                    // stop it.
                    for (int j = 0; j < WandenEnVloeren.Count && EentreffenX == false; j++)
                    {
                        DhIndelingsDeelConstructie constructie = WandenEnVloeren[j];

                        // A linear construction matches when either face equals one of the two
                        // keys exactly. The faces are its end X plus SchilOrigineelDiepteVan and
                        // its start X plus SchilOrigineelDieptetot.
                        if (constructie.IsLijnvormig == true && (constructie.PlaatsingsLijn.GeefEindPunt().x + constructie.SchilOrigineelDiepteVan == LinksVoorSorted[i].Key
                            || constructie.PlaatsingsLijn.GeefStartPunt().x + constructie.SchilOrigineelDieptetot == LinksVoorSorted[i].Key
                            || constructie.PlaatsingsLijn.GeefEindPunt().x + constructie.SchilOrigineelDiepteVan == LinksVoorSorted[i-1].Key
                            || constructie.PlaatsingsLijn.GeefStartPunt().x + constructie.SchilOrigineelDieptetot == LinksVoorSorted[i-1].Key))
                        {
                            // Only constructions whose start direction is perpendicular to the X
                            // axis adjust the X lines.
                            if (constructie.PlaatsingsLijn.GeefStartRichting().IsLoodrecht(DhGeRichting.XAs()))
                            {
                                // When faces land on both keys, the two lines collapse into one at
                                // the construction's start X, the later entry is removed, and i--
                                // makes the loop next compare the following entry with the merged
                                // line. For example, keys 3000 and 3100 with start X 3050,
                                // SchilOrigineelDieptetot -50, end X 3050 and
                                // SchilOrigineelDiepteVan 50 become one key 3050, and no span is
                                // added for that gap.
                                if ((constructie.PlaatsingsLijn.GeefEindPunt().x + constructie.SchilOrigineelDiepteVan == LinksVoorSorted[i].Key || constructie.PlaatsingsLijn.GeefStartPunt().x + constructie.SchilOrigineelDieptetot == LinksVoorSorted[i].Key)
                                    && (constructie.PlaatsingsLijn.GeefEindPunt().x + constructie.SchilOrigineelDiepteVan == LinksVoorSorted[i - 1].Key || constructie.PlaatsingsLijn.GeefStartPunt().x + constructie.SchilOrigineelDieptetot == LinksVoorSorted[i - 1].Key))
                                {
                                   DhIndelingsDeelRuimte ruimteVorige = LinksVoorSorted[i-1].Value;
                                   DhIndelingsDeelRuimte ruimteHuidige = LinksVoorSorted[i].Value;
                                   LinksVoorSorted[i-1] = new KeyValuePair<double, DhIndelingsDeelRuimte>(constructie.PlaatsingsLijn.GeefStartPunt().x, ruimteVorige);
                                   LinksVoorSorted[i] = new KeyValuePair<double, DhIndelingsDeelRuimte>(constructie.PlaatsingsLijn.GeefStartPunt().x, ruimteHuidige);
                                    LinksVoorSorted.RemoveAt(i);
                                    i--;
                                }
                                // The i > 0 guard covers a merge at the start of the list that
                                // dropped i to 0. When the later key is a face, that key moves to
                                // the construction's start X and the span from the previous key is
                                // recorded. For example, previous 3000, current 3100, end X 3050
                                // with SchilOrigineelDiepteVan 50 and start X 3050 shift the key
                                // to 3050 and add 50.
                                if (i > 0 && (constructie.PlaatsingsLijn.GeefEindPunt().x + constructie.SchilOrigineelDiepteVan == LinksVoorSorted[i].Key || constructie.PlaatsingsLijn.GeefStartPunt().x + constructie.SchilOrigineelDieptetot == LinksVoorSorted[i].Key))
                                {
                                    //Ga er vanuit dat de constructie tussen ruimte ligt en deze de ruimtes doet vergroten met nulpunt
                                    DhIndelingsDeelRuimte ruimte = LinksVoorSorted[i].Value;
                                    LinksVoorSorted[i] = new KeyValuePair<double, DhIndelingsDeelRuimte>(constructie.PlaatsingsLijn.GeefStartPunt().x, ruimte);
                                    LijstXMaten.Add(LinksVoorSorted[i].Key - LinksVoorSorted[i-1].Key);
                                }
                                // Same shift for the earlier key. The span is then recomputed from
                                // the shifted key to the current one.
                                if (i > 0 && (constructie.PlaatsingsLijn.GeefEindPunt().x + constructie.SchilOrigineelDiepteVan == LinksVoorSorted[i - 1].Key || constructie.PlaatsingsLijn.GeefStartPunt().x + constructie.SchilOrigineelDieptetot == LinksVoorSorted[i - 1].Key))
                                {
                                    //Ga er vanuit dat de constructie tussen ruimte ligt en deze de ruimtes doet vergroten met nulpunt
                                    DhIndelingsDeelRuimte ruimte = LinksVoorSorted[i - 1].Value;
                                    LinksVoorSorted[i - 1] = new KeyValuePair<double, DhIndelingsDeelRuimte>(constructie.PlaatsingsLijn.GeefStartPunt().x, ruimte);
                                    LijstXMaten.Add(LinksVoorSorted[i].Key - LinksVoorSorted[i-1].Key);
                                }
                                // This flag is set only inside the perpendicular branch. A matched
                                // construction running another way leaves the gap to the fallback
                                // below.
                                EentreffenX = true;
                            }
                        }
                    }
                    // No perpendicular construction touched either key, so the narrow gap is kept
                    // as an ordinary span.
                    if (EentreffenX == false)
                    {
                        LijstXMaten.Add(LinksVoorSorted[i].Key - LinksVoorSorted[i - 1].Key);
                    }
                }
                else
                {
                    LijstXMaten.Add(LinksVoorSorted[i].Key - LinksVoorSorted[i - 1].Key);
                }
            }

            // Mirrors the X pass on the Y keys, except that there is no perpendicular-direction
            // test. Here the first linear construction whose Y faces match a key ends the search.
            for (int i = 1; i < RechtsAchtersorted.Count; i++)
            {
                if (RechtsAchtersorted[i].Key - RechtsAchtersorted[i - 1].Key < 800)
                {
                    bool Eentreffen = false;
                    for (int j = 0; j < WandenEnVloeren.Count && Eentreffen == false; j++)
                    {
                        DhIndelingsDeelConstructie constructie = WandenEnVloeren[j];

                        // A construction is picked here by its Y faces; the tests below then
                        // compare Y values against these Y keys.
                        if (constructie.IsLijnvormig == true && (constructie.PlaatsingsLijn.GeefEindPunt().y + constructie.SchilOrigineelDiepteVan == RechtsAchtersorted[i].Key
                            || constructie.PlaatsingsLijn.GeefStartPunt().y + constructie.SchilOrigineelDieptetot == RechtsAchtersorted[i].Key
                            || constructie.PlaatsingsLijn.GeefEindPunt().y + constructie.SchilOrigineelDiepteVan == RechtsAchtersorted[i - 1].Key
                            || constructie.PlaatsingsLijn.GeefStartPunt().y + constructie.SchilOrigineelDieptetot == RechtsAchtersorted[i - 1].Key))
                        {
                            // A merge happens only when faces match both the later and the earlier
                            // key. Both entries then take the construction's start Y, the later
                            // entry is removed and i steps back.
                            if (constructie.PlaatsingsLijn.GeefEindPunt().y + constructie.SchilOrigineelDiepteVan == RechtsAchtersorted[i].Key || constructie.PlaatsingsLijn.GeefStartPunt().y + constructie.SchilOrigineelDieptetot == RechtsAchtersorted[i].Key)
                            {
                                if (constructie.PlaatsingsLijn.GeefEindPunt().y + constructie.SchilOrigineelDiepteVan == RechtsAchtersorted[i - 1].Key || constructie.PlaatsingsLijn.GeefStartPunt().y + constructie.SchilOrigineelDieptetot == RechtsAchtersorted[i - 1].Key)
                                {
                                    DhIndelingsDeelRuimte ruimteVorige = RechtsAchtersorted[i - 1].Value;
                                    DhIndelingsDeelRuimte ruimteHuidige = RechtsAchtersorted[i].Value;
                                    RechtsAchtersorted[i - 1] = new KeyValuePair<double, DhIndelingsDeelRuimte>(constructie.PlaatsingsLijn.GeefStartPunt().y, ruimteVorige);
                                    RechtsAchtersorted[i] = new KeyValuePair<double, DhIndelingsDeelRuimte>(constructie.PlaatsingsLijn.GeefStartPunt().y, ruimteVorige);
                                    RechtsAchtersorted.RemoveAt(i);
                                    i--;
                                }
                            } 
                            
                            // The later Y key moves to the construction's start Y, and the span
                            // from the previous key is recorded.
                            if (i > 0 && (constructie.PlaatsingsLijn.GeefEindPunt().y + constructie.SchilOrigineelDiepteVan == RechtsAchtersorted[i].Key || constructie.PlaatsingsLijn.GeefStartPunt().y + constructie.SchilOrigineelDieptetot == RechtsAchtersorted[i].Key))
                            {
                                //Ga er vanuit dat de constructie tussen ruimte ligt en deze de ruimtes doet vergroten met nulpunt
                                DhIndelingsDeelRuimte ruimte1 = RechtsAchtersorted[i].Value;
                                RechtsAchtersorted[i] = new KeyValuePair<double, DhIndelingsDeelRuimte>(constructie.PlaatsingsLijn.GeefStartPunt().y, ruimte1);
                                LijstYMaten.Add(RechtsAchtersorted[i].Key - RechtsAchtersorted[i - 1].Key);
                            }
                            // The earlier Y key moves to the construction's start Y, and the span
                            // is recomputed against the current key.
                            if (i > 0 && (constructie.PlaatsingsLijn.GeefEindPunt().y + constructie.SchilOrigineelDiepteVan == RechtsAchtersorted[i - 1].Key || constructie.PlaatsingsLijn.GeefStartPunt().y + constructie.SchilOrigineelDieptetot == RechtsAchtersorted[i - 1].Key))
                            {
                                //Ga er vanuit dat de constructie tussen ruimte ligt en deze de ruimtes doet vergroten met nulpunt
                                DhIndelingsDeelRuimte ruimte2 = RechtsAchtersorted[i - 1].Value;
                                RechtsAchtersorted[i - 1] = new KeyValuePair<double, DhIndelingsDeelRuimte>(constructie.PlaatsingsLijn.GeefStartPunt().y, ruimte2);
                                LijstYMaten.Add(RechtsAchtersorted[i].Key - RechtsAchtersorted[i - 1].Key);
                            }
                            // Set for any matched linear construction, whatever its direction.
                            Eentreffen = true;
                        }
                    }
                    // No construction matched either Y key, so the narrow gap stays as an ordinary
                    // span.
                    if (Eentreffen == false)
                    {
                        LijstYMaten.Add(RechtsAchtersorted[i].Key - RechtsAchtersorted[i - 1].Key);
                    }
                }
                else
                {
                    LijstYMaten.Add(RechtsAchtersorted[i].Key - RechtsAchtersorted[i - 1].Key);
                }
            }

            // Stap 4: maak een stramien helemaal opnieuw met alle parameters.
            LijstZMaten.Add(LengteZ);
            // Spans plus one gives the line count. For example, three X spans give nX 4 and three
            // cells along X. nZ is 2 here, because LijstZMaten holds only LengteZ.
            int nX = LijstXMaten.Count + 1;
            int nY = LijstYMaten.Count + 1;
            int nZ = LijstZMaten.Count + 1;

            // A new grid object replaces the previous BasisStramien. Cells, groups and parameters
            // from an earlier run are no longer reachable through IndelingStramien.
            IndelingStramien.BasisStramien = new DhStramienObject() { NX = nX, NY = nY, NZ = nZ };

            // Stap 5: maak template parameters.
            ZetStramienParameters(LengteXSjabloon, LengteYSjabloon, LengteZSjabloon);
            // The copy is taken between the two ZetStramienParameters calls. SjabloonParameters
            // therefore holds what Parameters contained after the template-length call, and the
            // grid continues with the actual lengths.
            SjabloonParameters = IndelingStramien.BasisStramien.Parameters.Copy() as DhStramienParameters;
            ZetStramienParameters(LengteX, LengteY, LengteZ);

            // Stap 6: bereken uitdrukkingen x, y, z.
            IList<string> MatenX = new List<string>();
            IList<string> MatenY = new List<string>();
            // The single Z size is driven by the plain Z base parameter name.
            IList<string> MatenZ = new string[] { DhStramienParameter.StandaardParameterLengteZ };

            // Span index 1 (jX) is the balancing span. Every other span gets its own parameter
            // name, the X base name plus its index. Span 1 gets the base name minus all of those,
            // so the spans always add up to the X length parameter. For example, three spans with
            // base name P give P0 and P2 here, and P-P0-P2 is then inserted at index 1.
            string m1 = DhStramienParameter.StandaardParameterLengteX;
            int jX = 1;
            for (int k = 0; k < LijstXMaten.Count; k++)
            {
                if (k != jX)
                {
                    string m2 = DhStramienParameter.StandaardParameterLengteX + k.ToString();
                    MatenX.Add(m2);
                    m1 += "-" + m2;
                }
            }
            // With one span, MatenX becomes P0 followed by P-P0, and only P0 is used below. With
            // no spans, Insert at index 1 on the empty list throws ArgumentOutOfRangeException, so
            // at least one X span is needed.
            MatenX.Insert(jX, m1);


            // Same construction for Y: span 1 becomes the Y base name minus every other Y span
            // parameter.
            string n1 = DhStramienParameter.StandaardParameterLengteY;
            int b1 = 1;
            for (int k = 0; k < LijstYMaten.Count; k++)
            {
                if (k != b1)
                {
                    string n2 = DhStramienParameter.StandaardParameterLengteY + k.ToString();
                    MatenY.Add(n2);
                    n1 += "-" + n2;
                }
            }
            // As for X, at least one Y span is needed, or this Insert throws.
            MatenY.Insert(b1, n1);

            for (int i = 0; i < LijstXMaten.Count; i++)
            {
                // Each span becomes a parameter, the base name plus its index, holding the
                // measured span, and it is added to both the grid and Geo. The grid's size entry
                // takes the expression, so span 1 follows the total length rather than its own
                // measured value.
                DhStramienParameter parX = new DhStramienParameter(DhStramienParameter.StandaardParameterLengteX + i.ToString()) { Waarde = LijstXMaten[i] };
                IndelingStramien.BasisStramien.Parameters.Add(parX);
                Geo.Parameters.Add(new DhGeParameter(parX.Naam, parX.WaardeType, parX.Waarde));
                IndelingStramien.BasisStramien.MatenX[i].Expressie = MatenX[i];
            }
            for (int i = 0; i < LijstYMaten.Count; i++)
            {
                DhStramienParameter parY = new DhStramienParameter(DhStramienParameter.StandaardParameterLengteY + i.ToString()) { Waarde = LijstYMaten[i] };
                IndelingStramien.BasisStramien.Parameters.Add(parY);
                Geo.Parameters.Add(new DhGeParameter(parY.Naam, parY.WaardeType, parY.Waarde));
                IndelingStramien.BasisStramien.MatenY[i].Expressie = MatenY[i];
            }
            for (int i = 0; i < LijstZMaten.Count; i++)
            {
                // One Z parameter, the Z base name plus 0, holds LengteZ and is registered in the
                // same two places.
                DhStramienParameter parZ = new DhStramienParameter(DhStramienParameter.StandaardParameterLengteZ + i.ToString()) { Waarde = LijstZMaten[i] };
                IndelingStramien.BasisStramien.Parameters.Add(parZ);
                Geo.Parameters.Add(new DhGeParameter(parZ.Naam, parZ.WaardeType, parZ.Waarde));
                IndelingStramien.BasisStramien.MatenZ[i].Expressie = MatenZ[i];
            }

            // Returns the same IndelingStramien object it updated, and Maak assigns it back.
            return IndelingStramien;
        }

        /// <summary>
        /// Walks every cell of the current grid. It draws a face for each X construction, tags
        /// cells and constructions by fixed index, groups the lowest floors, and appends one
        /// placement per matching cell group. The room's RuimteNaamInSjabloon labels every drawn
        /// face.
        /// </summary>
        private void GeefStramienCellen(DhIndelingsDeelRuimte Ruimte, DhGeBoundingBox BBObject, ref DhGeGeometrie Geo)
        {
            // Bereken de stramienconstructies met posities.
            IndelingStramien.BasisStramien.BerekenMaten(IndelingStramien.BasisStramien.Parameters);

            // Bereken de globale plaatsing van het stramien.
            DhGeTransformatie mtxPartitieWereld = IndelingStramien.BasisStramien.Plaatsing.NaarGlobaal;

            // Loop het stramien af in de X-richting
            double DikteX = 0.0;
            // DikteX, DikteY and DikteZ are running offsets, each the summed size of the spans
            // before the current cell along its axis. Together they give the cell's lower corner
            // in grid coordinates. DikteY restarts for each X column and DikteZ for each Y row.
            for (int X = 0; X < IndelingStramien.BasisStramien.NX - 1; X++)
            {
                // Loop het stramien af in de Y-richting.
                double DikteY = 0.0;
                for (int Y = 0; Y < IndelingStramien.BasisStramien.NY - 1; Y++)
                {
                    // Loop het stramien af in de Z-richting.
                    double DikteZ = 0.0;
                    for (int Z = 0; Z < IndelingStramien.BasisStramien.NZ - 1; Z++)
                    {
                        // Stap 3.1: Selecteer alle cellen van de constructies
                        DhStramienConstructie MetselwerkX = IndelingStramien.BasisStramien.ConstructiesX[X][Y][Z];
                        // A null entry means no X construction at this cell, and nothing is drawn
                        // or tagged then.
                        if (MetselwerkX != null)
                        {
                            // Stap 3.1.1: Bepaal rechthoekpunten in WG.
                            DhGePunten RechthoekPunten = new DhGePunten();
                            // The four corners lie in the plane x = DikteX and span the cell's Y
                            // width and Z height, which gives the cell's lower X side. For
                            // example, offsets (3000, 0, 0) with Y size 2400 and Z size 2600 give
                            // (3000,0,0), (3000,2400,0), (3000,2400,2600) and (3000,0,2600).
                            RechthoekPunten.Add(new DhGePunt(DikteX, DikteY, DikteZ));
                            RechthoekPunten.Add(new DhGePunt(DikteX, DikteY + IndelingStramien.BasisStramien.MatenY[Y].Waarde, DikteZ));
                            RechthoekPunten.Add(new DhGePunt(DikteX, DikteY + IndelingStramien.BasisStramien.MatenY[Y].Waarde, DikteZ + IndelingStramien.BasisStramien.MatenZ[Z].Waarde));
                            RechthoekPunten.Add(new DhGePunt(DikteX, DikteY, DikteZ + IndelingStramien.BasisStramien.MatenZ[Z].Waarde));
                            // The points are moved into world coordinates with the grid
                            // placement's NaarGlobaal, so the drawn face and BBConstructie are in
                            // global coordinates.
                            RechthoekPunten.Transformeer(mtxPartitieWereld);
                            DhGeBoundingBox BBConstructie = new DhGeBoundingBox(RechthoekPunten);

                            // Stap 3.1.2: Doe een testje en selecteer alle cellen van constructies.
                            if ((X == 0 || X == 1 || X == 2) && Y == 0 && Z == 0 || ((X == 0 || X == 1 || X == 2) && Y == 1 && Z == 0) || ((X == 0 || X == 1 || X == 2) && Y == 2 && Z == 0))
                            {
                                IndelingStramien.BasisStramien.ZetCelGroep(IndelingStramien.BasisStramien.Cellen[X][Y][Z], "Ruimte 3");
                            }
                            if (X == 0 && Y == 3 && Z == 0 || (X == 1 && Y == 3 && Z == 0) || (X == 2 && Y == 3  && Z == 0) )
                            {
                                IndelingStramien.BasisStramien.ZetCelGroep(IndelingStramien.BasisStramien.Cellen[X][Y][Z], "Ruimte 2");
                                IndelingStramien.BasisStramien.ConstructiesY[X][Y][Z].Naam = "YRuimteScheider R2-R3";
                            }
                            if (X == 3 && Y == 0 && Z == 0 || (X == 3 && Y == 1 && Z == 0) || (X == 3 && Y == 2 && Z == 0) )
                            {
                                IndelingStramien.BasisStramien.ZetCelGroep(IndelingStramien.BasisStramien.Cellen[X][Y][Z], "Ruimte 1");
                                IndelingStramien.BasisStramien.ConstructiesX[X][Y][Z].Naam = "XRuimteScheider R1-R3";
                            }
                            if (X==3&&Y==3&&Z==0)
                            {
                                IndelingStramien.BasisStramien.ZetCelGroep(IndelingStramien.BasisStramien.Cellen[X][Y][Z], "Ruimte 2");
                                IndelingStramien.BasisStramien.ConstructiesY[X][Y][Z].Naam = "YRuimteScheider R1-R2";
                            }
                            if (X == 4 && Y == 0 && Z == 0 || (X == 4 && Y == 1 && Z == 0) )
                            {
                                IndelingStramien.BasisStramien.ZetCelGroep(IndelingStramien.BasisStramien.Cellen[X][Y][Z], "Ruimte 1");
                            }
                            if (X == 4 && Y == 3 && Z == 0)
                            {
                                IndelingStramien.BasisStramien.ZetCelGroep(IndelingStramien.BasisStramien.Cellen[X][Y][Z], "Ruimte 1");
                                IndelingStramien.BasisStramien.ConstructiesX[X][Y][Z].Naam = "XRuimteScheider R1-R2";
                            }
                            if (X==0&&Y==2 &&Z==0)
                            {
                                IndelingStramien.BasisStramien.ZetCelGroep(IndelingStramien.BasisStramien.Cellen[X][Y][Z], "trap");
                            }
                            if (X==0&&Y==1&&Z==0)
                            {
                                IndelingStramien.BasisStramien.ZetCelGroep(IndelingStramien.BasisStramien.Cellen[X][Y][Z], "Ruimte 3");
                            }

                            if (X == 0 && Y == 1 && Z == 0)
                            {
                                IndelingStramien.BasisStramien.ZetCelGroep(IndelingStramien.BasisStramien.Cellen[X][Y][Z], "Meterkast");
                                IndelingStramien.BasisStramien.ConstructiesX[X][Y][Z].Naam = "meterkast";
                                DhStramienPlaatsingInwendig plaatsingsInwendigX = new DhStramienPlaatsingInwendig();
                                plaatsingsInwendigX.VanOffset = new DhGePunt (0,1100,0);
                                plaatsingsInwendigX.TotOffset = new DhGePunt(0, 1200, 0);
                            }

                            // Cells (0,0,0) and (1,0,0) were already given Ruimte 3 above. Here
                            // they get a second ZetCelGroep call for Toilet.
                            if (X == 0 && Y == 0 && Z == 0 || X == 1 && Y == 0 && Z == 0) // Toilet.
                            {
                                IndelingStramien.BasisStramien.ZetCelGroep(IndelingStramien.BasisStramien.Cellen[X][Y][Z], "Toilet");
                            }
                            if (X == 0 && Y == 1 && Z == 0 || X == 1 && Y == 1 && Z == 0) // Toilet rand.
                            {
                                IndelingStramien.BasisStramien.ConstructiesY[X][Y][Z].Naam = "YRuimteScheider Toilet";
                            }
                            if (X == 2 && Y == 0 && Z == 0) 
                            {
                                IndelingStramien.BasisStramien.ConstructiesX[X][Y][Z].Naam = "XRuimteScheider Toilet";
                            }

                            // Stap 3.1.4: teken de constructie.
                            TekenConstructie(Geo.Model3D, MetselwerkX, RechthoekPunten, ref Geo, Ruimte.RuimteNaamInSjabloon);
                        }

                        // Stap 3.2: dit zijn vloeren, let op 2D plaatsing toepassen in plaats van 3D
                        DhStramienConstructie Vloer = IndelingStramien.BasisStramien.ConstructiesZ[X][Y][Z];
                        // Only floors on the lowest level, Z == 0, join the vloer construction
                        // group.
                        if (Vloer != null)
                        {
                            if (Z == 0)
                                IndelingStramien.BasisStramien.ZetConstructieGroep(Vloer, "vloer");
                        }

                        // Stap 3.4: pas de dikte aan.
                        DikteZ += IndelingStramien.BasisStramien.MatenZ[Z].Waarde;
                    }

                    // pas de dikte aan.
                    DikteY += IndelingStramien.BasisStramien.MatenY[Y].Waarde;
                }

                // Stap 3.3: pas de dikte aan.
                if (X < IndelingStramien.BasisStramien.NX - 1)
                {
                    // Adds this column's X size after all its Y and Z cells are done, so the next
                    // column starts at the right offset.
                    DikteX += IndelingStramien.BasisStramien.MatenX[X].Waarde;
                }
            }

            // Stap 4: genereer stramien plaatsingen op basis van ruimten.
            foreach (DhStramienCelGroep CelGroep in IndelingStramien.BasisStramien.CelGroepen)
            {
                // Only groups whose lower-cased name contains ruimte or trap get a placement.
                // Toilet and Meterkast groups do not.
                if (CelGroep.Naam.ToLower().Contains("ruimte")||CelGroep.Naam.ToLower().Contains("trap"))
                {
                    List<DhStramienCel> CellenInGroep = IndelingStramien.BasisStramien.GeefGroepCellen(CelGroep);
                    List<DhStramienConstructie> Constructies = IndelingStramien.BasisStramien.GeefCellenConstructies(CellenInGroep);
                    // A box in grid coordinates over the constructions of all cells in the group.
                    // Its minimum and maximum corners become Van and Tot of the placement.
                    DhStramienBoundingBox CellenBB = IndelingStramien.BasisStramien.BepaalStramienBoundingBox(Constructies);

                    DhStramienPlaatsingInwendig plaatsingsInwendig = new DhStramienPlaatsingInwendig();
                    plaatsingsInwendig.Van = new DhStramienPunt(CellenBB.XMin, CellenBB.YMin, CellenBB.ZMin);
                    plaatsingsInwendig.Tot = new DhStramienPunt(CellenBB.XMax, CellenBB.YMax, CellenBB.ZMax);

                    DhGePunt vanGeometrieVector = new DhGePunt();
                    DhGePunt totGeometrieVector = new DhGePunt();
                    // Half of deltaStramien, 50, is the Y shift put into both offsets when a
                    // qualifying construction is found.
                    double deltaStramien = 100;

                    foreach (DhStramienConstructie constructie in Constructies)
                    {
                        // Any construction whose lower-cased name contains r qualifies, including
                        // the RuimteScheider names set above. For Normaal 0 or 1, both offsets
                        // become (0, -50, 0). With no match, both offsets stay at a default
                        // DhGePunt.
                        if (constructie.Naam.ToLower().Contains("r"))
                        {
                            if (constructie.Normaal == 0)
                            {
                                vanGeometrieVector = new DhGePunt(0, -deltaStramien/2, 0);
                                totGeometrieVector = new DhGePunt(vanGeometrieVector);
                            }
                            else if (constructie.Normaal == 1)
                            {
                                vanGeometrieVector = new DhGePunt(0, -deltaStramien / 2, 0);
                                totGeometrieVector = new DhGePunt(vanGeometrieVector);
                            }
                        }
                    }

                    // ruimte van en tot punt

                    plaatsingsInwendig.VanOffset = vanGeometrieVector;
                    plaatsingsInwendig.TotOffset = totGeometrieVector;


                    // The placement is appended, not replaced, so each call of this method adds
                    // another set of placements to Plaatsingen2D.
                    this.IndelingStramien.Plaatsingen2D.Add(plaatsingsInwendig);
                }
            }
        }

        /// <summary>
        /// Each call creates a new style, registers it in Geo.AfbeeldDefinities and draws the face
        /// with it, so Geo gets one style entry per drawn face.
        /// </summary>
        private void TekenConstructie(DhGeElementen Model, DhStramienConstructie Constructie, DhGePunten RechthoekPunten, ref DhGeGeometrie Geo, string Naam)
        {
            // Stap 4.4.3: bepaal de tekenstijl

            DhGeTekenStijl TekenStijl = BepaalConstructieTekenStijl(Constructie);
            Geo.AfbeeldDefinities.Add(TekenStijl);
            this.TekenAlsLijn(Model, TekenStijl, RechthoekPunten, Naam);
        }
        /// <summary>
        /// Builds a planar surface from the corner points in the order given, links it to the style
        /// through ObjectId and adds it to Model. The Naam text value is set only for a non-empty
        /// name.
        /// </summary>
        public void TekenAlsLijn(DhGeElementen Model, DhGeTekenStijl TekenStijl, DhGePunten RechthoekPunten, string Naam)
        {
            DhGeOppervlak Oppervlak = new DhGeOppervlak(new DhGePolygoon(RechthoekPunten));
            DhGe2DVlakvormigePlaatsing Vlak = new DhGe2DVlakvormigePlaatsing("SMARK-T4", Oppervlak, new DhGeSchaalSet(true));
            Vlak.StijlObjectId = TekenStijl.ObjectId;
            Vlak.MateriaalOverschrijven = false;
            Vlak.WeergaveStatus = WeergaveStatusType.Verplicht;
            if (!string.IsNullOrEmpty(Naam))
            {
                Vlak.ZetTekstWaarde("Naam", Naam);
            }
            Model.Add(Vlak);
        }

        private
        DhGeTekenStijl BepaalConstructieTekenStijl(DhStramienConstructie Constructie)
        {
            // A new style with one solid line style of thickness 0.13. The line style is added
            // before ZetKleuren runs, because ZetKleuren colours only the styles already in the
            // lists.
            DhGeTekenStijl tekenStijl = new DhGeTekenStijl();

            DhGeSchaalLijnStijl schaalLijn = new DhGeSchaalLijnStijl(new DhGeSchaalSet(true));
            schaalLijn.Dikte = 0.13;
            schaalLijn.LijnType = System.Drawing.Drawing2D.DashStyle.Solid;
            tekenStijl.LijnStijl.Add(schaalLijn);

            // Zeg de te gebruiken kleuren.
            ZetKleuren(tekenStijl, System.Drawing.Color.LimeGreen);

            return tekenStijl;
        }

        /// <summary>
        /// Sets the colour on every line style, and on surface styles only when they are
        /// DhGeVlakMassief. Other surface style kinds keep their colour.
        /// </summary>
        private void ZetKleuren(DhGeTekenStijl TekenStijl, System.Drawing.Color Kleur)
        {
            foreach (DhGeSchaalVlakStijl V in TekenStijl.VlakStijl)
            {
                if (V is DhGeVlakMassief) (V as DhGeVlakMassief).Kleur = Kleur;
            }
            foreach (DhGeSchaalLijnStijl L in TekenStijl.LijnStijl)
            {
                L.Kleur = Kleur;
            }
        }

        public void ToonStramien(ref DhGeGeometrie Geo)
        {

        }
    }
}
