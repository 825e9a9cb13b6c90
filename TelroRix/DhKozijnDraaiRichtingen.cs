/*
 * Builds and draws the opening-direction symbol for a window or door infill inside its bounding
 * box. TekenDraaiRichting chooses the path by section type. For a front view or a leftward
 * section, BerekenDraaiLijn fills an empty polyline with points taken from the box corners and
 * edge midpoints, and AanzichtDraaiLijnTekenen then draws it with a flag that is opposite for the
 * inward and outward kinds. Every other section type goes to Plattegrond, which computes and draws
 * the plan-view symbol in one pass: angled legs for windows, or an arc and a line for doors in the
 * four plain swing kinds. Spiegel swaps left and right kinds, and AanzichtDraaiLijnTekenen3D hands
 * a ready polyline to the container's Model2D5.
 */
using DhGeometrie;
using System;
using System.Linq;


namespace TelroRix
{
    /// <summary>
    /// Klasse die draairichtingen van vullingen (deuren of ramen) kan tekenen
    /// </summary>
    public class DhKozijnDraaiRichtingen
    {
        /// <summary>
        /// De methode die de draairichting van een vulling tekent
        /// </summary>
        /// <param name="type"></param>
        /// <param name="containerIn"></param>
        /// <param name="Snede"></param>
        /// <param name="bounds"></param>
        /// <param name="richting"></param>
        /// <param name="deur">Is dit een draairichting van een deur? Een draairichting van een deur is namelijk anders getekend</param>
        public static void TekenDraaiRichting(SnedeType type, DhGeGeometrie containerIn, DhGe2DModel Snede, DhGeBoundingBox bounds, DhKozijnVullingDraaiRichtingEnum richting, bool deur = false)
        {
            // A fresh polyline for each call. BerekenDraaiLijn expects it empty and only appends
            // to it, while Plattegrond fills it, draws it and clears it between legs.
            DhGePolylijn draaiLijn = new DhGePolylijn();
            // Front views and leftward sections share one elevation symbol, and the deur flag is
            // ignored on this path.
            if (type == SnedeType.VoorAanzicht || type == SnedeType.SnedeNaarLinks)
            {
                BerekenDraaiLijn(type, bounds, richting, draaiLijn);
                AanzichtDraaiLijnTekenen(type, containerIn, Snede, richting, draaiLijn);
            }
            else
            {
                // Any other section type is drawn as plan view, where the drawing happens inside
                // Plattegrond and deur selects the door arc for the four plain swing kinds.
                Plattegrond(containerIn, Snede, bounds, richting, draaiLijn, deur);
            }
        }

        /// <summary>
        /// De draaiRichting() methode (met parameter riching) berekent een polylijn (de draairichting) en tekent deze.
        /// Dit hoeft niet per se gebeuren: het tekenen kan ook worden overgelaten aan andere methoden.
        /// Daarvoor is BerekenDraaiLijn() beschikbaar: deze methode berekent de polylijn van de draairichting, die de andere tekenmethoden
        /// kunnen gebruiken.
        /// </summary>
        /// <param name="type"></param>
        /// <param name="bounds"></param>
        /// <param name="richting"></param>
        /// <param name="draaiLijn">Doorgegeven lege draailijn</param>
        public static void BerekenDraaiLijn(SnedeType type, DhGeBoundingBox bounds, DhKozijnVullingDraaiRichtingEnum richting, DhGePolylijn draaiLijn)
        {
            // Repeats the caller's type test so the method can be called on its own. For any other
            // section type draaiLijn is left untouched and stays empty.
            if (type == SnedeType.VoorAanzicht || type == SnedeType.SnedeNaarLinks)
            {
                // pijlk is one eighth of the box length and sets the slide arrow's offsets: the
                // stem sits at pijlk from the edge and the tip at 3 * pijlk. Example: Lengte 800
                // gives pijlk 100, so the stem is 100 and the tip 300 from the edge.
                double pijlk = bounds.Lengte / 8;
                // hh is the y halfway up the left edge, so the slide arrow is centred vertically
                // on the box.
                double hh = Midden(bounds.LinksBovenVoor, bounds.LinksOnderVoor).y;
                // z is taken from the bottom-left front corner so every arrow point lies in the
                // box's front plane.
                double z = bounds.LinksOnderVoor.z;


                // ly holds the x of the edge a slide arrow starts from and is set only in the
                // slide cases.
                double ly = 0;

                // Swing kinds build V shapes between corners and edge midpoints, and slide kinds
                // build an arrow. Fixed kinds add nothing, and a kind not listed here, such as
                // NietVanToepassing, also leaves the polyline empty.
                switch (richting)
                {
                    // Open V from bottom-left to the middle of the right edge and back to
                    // top-left, so the tip lies on the right edge.
                    case DhKozijnVullingDraaiRichtingEnum.DraaiBuitenLinks:
                        draaiLijn.AddLijn(bounds.LinksOnderVoor, Midden(bounds.RechtsOnderVoor, bounds.RechtsBovenVoor));
                        draaiLijn.AddOrExtend(bounds.LinksBovenVoor);
                        break;
                    // Mirror of the previous case, with the tip in the middle of the left edge.
                    case DhKozijnVullingDraaiRichtingEnum.DraaiBuitenRechts:
                        draaiLijn.AddLijn(bounds.RechtsOnderVoor, Midden(bounds.LinksOnderVoor, bounds.LinksBovenVoor));
                        draaiLijn.AddOrExtend(bounds.RechtsBovenVoor);
                        break;
                    // V from top-left down to the middle of the bottom edge and back up to
                    // top-right.
                    case DhKozijnVullingDraaiRichtingEnum.DraaiBuitenUitzet:
                        draaiLijn.AddLijn(bounds.LinksBovenVoor, Midden(bounds.LinksOnderVoor, bounds.RechtsOnderVoor));
                        draaiLijn.AddOrExtend(bounds.RechtsBovenVoor);
                        break;
                    case DhKozijnVullingDraaiRichtingEnum.DraaiBuitenUitzetZak:
                        // Closed triangle whose horizontal side lies a quarter of the height below
                        // the top edge, with its apex at the middle of the bottom edge. Example:
                        // with the top at y 1000 and the bottom at y 0, the side runs at y 750 and
                        // the apex is at y 0.
                        draaiLijn.AddLijn(Midden(bounds.LinksBovenVoor, (Midden(bounds.LinksBovenVoor, bounds.LinksOnderVoor))), Midden(bounds.RechtsBovenVoor, (Midden(bounds.RechtsBovenVoor, bounds.RechtsOnderVoor))));
                        draaiLijn.AddOrExtend(Midden(bounds.RechtsOnderVoor, bounds.LinksOnderVoor));
                        draaiLijn.AddOrExtend(Midden(bounds.LinksBovenVoor, (Midden(bounds.LinksBovenVoor, bounds.LinksOnderVoor))));
                        break;
                    case DhKozijnVullingDraaiRichtingEnum.DraaiBuitenLinksUitzet:
                        // Two V shapes in one polyline. The first has its tip on the right edge,
                        // as in DraaiBuitenLinks; the second runs from top-left down to the bottom
                        // middle and up to top-right, as in DraaiBuitenUitzet.
                        draaiLijn.AddLijn(bounds.LinksOnderVoor, Midden(bounds.RechtsOnderVoor, bounds.RechtsBovenVoor));
                        draaiLijn.AddOrExtend(bounds.LinksBovenVoor);
                        draaiLijn.AddOrExtend(Midden(bounds.LinksOnderVoor, bounds.RechtsOnderVoor));
                        draaiLijn.AddOrExtend(bounds.RechtsBovenVoor);
                        break;
                    case DhKozijnVullingDraaiRichtingEnum.DraaiBuitenRechtsUitzet:
                        // Mirror of the previous case: a V with its tip on the left edge, then the
                        // bottom V, the two joined at the top-right corner.
                        draaiLijn.AddLijn(bounds.RechtsOnderVoor, Midden(bounds.LinksOnderVoor, bounds.LinksBovenVoor));
                        draaiLijn.AddOrExtend(bounds.RechtsBovenVoor);
                        draaiLijn.AddOrExtend(Midden(bounds.LinksOnderVoor, bounds.RechtsOnderVoor));
                        draaiLijn.AddOrExtend(bounds.LinksBovenVoor);
                        break;
                    case DhKozijnVullingDraaiRichtingEnum.DraaiBinnenRechts:
                        // Same points as DraaiBuitenLinks. The two kinds differ only in the flag
                        // that AanzichtDraaiLijnTekenen passes when drawing.
                        draaiLijn.AddLijn(bounds.LinksOnderVoor, Midden(bounds.RechtsOnderVoor, bounds.RechtsBovenVoor));
                        draaiLijn.AddOrExtend(bounds.LinksBovenVoor);
                        break;
                    case DhKozijnVullingDraaiRichtingEnum.DraaiBinnenLinks:
                        // Same points as DraaiBuitenRechts, and likewise told apart only when
                        // drawn.
                        draaiLijn.AddLijn(bounds.RechtsOnderVoor, Midden(bounds.LinksOnderVoor, bounds.LinksBovenVoor));
                        draaiLijn.AddOrExtend(bounds.RechtsBovenVoor);
                        break;
                    case DhKozijnVullingDraaiRichtingEnum.DraaiBinnenLinksVal:
                        // Two V shapes. The first runs from bottom-left to the top middle and down
                        // to bottom-right; the second continues to the middle of the left edge and
                        // up to top-right.
                        draaiLijn.AddLijn(bounds.LinksOnderVoor, Midden(bounds.LinksBovenVoor, bounds.RechtsBovenVoor));
                        draaiLijn.AddOrExtend(bounds.RechtsOnderVoor);
                        draaiLijn.AddOrExtend(Midden(bounds.LinksOnderVoor, bounds.LinksBovenVoor));
                        draaiLijn.AddOrExtend(bounds.RechtsBovenVoor);
                        break;
                    case DhKozijnVullingDraaiRichtingEnum.DraaiBinnenRechtsVal:
                        // Two V shapes. The first runs from top-left to the middle of the right
                        // edge and on to bottom-left; the second continues to the top middle and
                        // down to bottom-right.
                        draaiLijn.AddLijn(bounds.LinksBovenVoor, Midden(bounds.RechtsBovenVoor, bounds.RechtsOnderVoor));
                        draaiLijn.AddOrExtend(bounds.LinksOnderVoor);
                        draaiLijn.AddOrExtend(Midden(bounds.LinksBovenVoor, bounds.RechtsBovenVoor));
                        draaiLijn.AddOrExtend(bounds.RechtsOnderVoor);
                        break;
                    case DhKozijnVullingDraaiRichtingEnum.DraaiBinnenVal:
                        // A single V with its tip at the middle of the top edge.
                        draaiLijn.AddLijn(bounds.LinksOnderVoor, Midden(bounds.RechtsBovenVoor, bounds.LinksBovenVoor));
                        draaiLijn.AddOrExtend(bounds.RechtsOnderVoor);
                        break;
                    // Arrow pointing to +x from the left edge: an 80-high stem at pijlk ending on
                    // the mid line, a shaft to 3 * pijlk, and a closed head 120 deep and 120 wide.
                    // Example: left x 0, hh 500 and pijlk 100 give a stem from (100,420) to
                    // (100,500), a shaft to (300,500) and head corners at (180,560) and (180,440).
                    case DhKozijnVullingDraaiRichtingEnum.SchuifBinnenLinks:
                        {
                            ly = bounds.LinksOnderVoor.x;
                            // Pijlpunt
                            draaiLijn.AddLijn(new DhGePunt(ly + pijlk, hh - 80, z), new DhGePunt(ly + pijlk, hh, z));

                            draaiLijn.AddOrExtend(new DhGePunt(ly + (3 * pijlk), hh, z));
                            // The back corners of the head lie 120 behind the tip and 60 to either
                            // side of the mid line. The point after them returns to the tip, which
                            // closes the triangle.
                            draaiLijn.AddOrExtend(new DhGePunt(ly + (3 * pijlk) - 120, hh + 60, z));
                            draaiLijn.AddOrExtend(new DhGePunt(ly + (3 * pijlk) - 120, hh - 60, z));
                            draaiLijn.AddOrExtend(new DhGePunt(ly + (3 * pijlk), hh, z));
                        }
                        break;
                    case DhKozijnVullingDraaiRichtingEnum.SchuifBinnenRechts:
                        {
                            // Mirror of SchuifBinnenLinks, measured from the right edge, so the
                            // arrow points toward -x.
                            ly = bounds.RechtsOnderVoor.x;
                            draaiLijn.AddLijn(new DhGePunt(ly - pijlk, hh - 80, z), new DhGePunt(ly - pijlk, hh, z));

                            draaiLijn.AddOrExtend(new DhGePunt(ly - (3 * pijlk), hh, z));
                            draaiLijn.AddOrExtend(new DhGePunt(ly - (3 * pijlk) + 120, hh + 60, z));
                            draaiLijn.AddOrExtend(new DhGePunt(ly - (3 * pijlk) + 120, hh - 60, z));
                            draaiLijn.AddOrExtend(new DhGePunt(ly - (3 * pijlk), hh, z));
                        }
                        break;
                    case DhKozijnVullingDraaiRichtingEnum.SchuifBuitenLinks:
                        {
                            // Same geometry as SchuifBinnenLinks. Inward and outward are told
                            // apart only by the drawing flag.
                            ly = bounds.LinksOnderVoor.x;
                            draaiLijn.AddLijn(new DhGePunt(ly + pijlk, hh - 80, z), new DhGePunt(ly + pijlk, hh, z));

                            draaiLijn.AddOrExtend(new DhGePunt(ly + (3 * pijlk), hh, z));
                            draaiLijn.AddOrExtend(new DhGePunt(ly + (3 * pijlk) - 120, hh + 60, z));
                            draaiLijn.AddOrExtend(new DhGePunt(ly + (3 * pijlk) - 120, hh - 60, z));
                            draaiLijn.AddOrExtend(new DhGePunt(ly + (3 * pijlk), hh, z));
                        }
                        break;
                    case DhKozijnVullingDraaiRichtingEnum.SchuifBuitenRechts:
                        {
                            // Same geometry as SchuifBinnenRechts.
                            ly = bounds.RechtsOnderVoor.x;
                            draaiLijn.AddLijn(new DhGePunt(ly - pijlk, hh - 80, z), new DhGePunt(ly - pijlk, hh, z));

                            draaiLijn.AddOrExtend(new DhGePunt(ly - (3 * pijlk), hh, z));
                            draaiLijn.AddOrExtend(new DhGePunt(ly - (3 * pijlk) + 120, hh + 60, z));
                            draaiLijn.AddOrExtend(new DhGePunt(ly - (3 * pijlk) + 120, hh - 60, z));
                            draaiLijn.AddOrExtend(new DhGePunt(ly - (3 * pijlk), hh, z));
                        }
                        break;
                    // Fixed infills get no symbol and leave the polyline empty.
                    case DhKozijnVullingDraaiRichtingEnum.VastBinnen:
                    case DhKozijnVullingDraaiRichtingEnum.VastBuiten:
                        break;
                }
            }
        }

        /// <summary>
        /// Spiegel de draairichting van een vulling
        /// </summary>
        /// <param name="draairichting"></param>
        /// <returns></returns>
        public static DhKozijnVullingDraaiRichtingEnum Spiegel(DhKozijnVullingDraaiRichtingEnum draairichting)
        {
            // Swaps each left kind with its right counterpart, so applying the method twice
            // returns the input. DraaiBuitenUitzet, DraaiBuitenUitzetZak, DraaiBinnenVal, the
            // fixed kinds and any other unlisted kind fall to the default and come back unchanged.
            switch (draairichting)
            {
                case DhKozijnVullingDraaiRichtingEnum.DraaiBuitenLinks: return DhKozijnVullingDraaiRichtingEnum.DraaiBuitenRechts;
                case DhKozijnVullingDraaiRichtingEnum.DraaiBuitenRechts: return DhKozijnVullingDraaiRichtingEnum.DraaiBuitenLinks;
                case DhKozijnVullingDraaiRichtingEnum.DraaiBuitenLinksUitzet: return DhKozijnVullingDraaiRichtingEnum.DraaiBuitenRechtsUitzet;
                case DhKozijnVullingDraaiRichtingEnum.DraaiBuitenRechtsUitzet: return DhKozijnVullingDraaiRichtingEnum.DraaiBuitenLinksUitzet;
                case DhKozijnVullingDraaiRichtingEnum.DraaiBinnenRechts: return DhKozijnVullingDraaiRichtingEnum.DraaiBinnenLinks;
                case DhKozijnVullingDraaiRichtingEnum.DraaiBinnenLinks: return DhKozijnVullingDraaiRichtingEnum.DraaiBinnenRechts;
                case DhKozijnVullingDraaiRichtingEnum.DraaiBinnenLinksVal: return DhKozijnVullingDraaiRichtingEnum.DraaiBinnenRechtsVal;
                case DhKozijnVullingDraaiRichtingEnum.DraaiBinnenRechtsVal: return DhKozijnVullingDraaiRichtingEnum.DraaiBinnenLinksVal;
                case DhKozijnVullingDraaiRichtingEnum.SchuifBinnenLinks: return DhKozijnVullingDraaiRichtingEnum.SchuifBinnenRechts;
                case DhKozijnVullingDraaiRichtingEnum.SchuifBinnenRechts: return DhKozijnVullingDraaiRichtingEnum.SchuifBinnenLinks;
                case DhKozijnVullingDraaiRichtingEnum.SchuifBuitenLinks: return DhKozijnVullingDraaiRichtingEnum.SchuifBuitenRechts;
                case DhKozijnVullingDraaiRichtingEnum.SchuifBuitenRechts: return DhKozijnVullingDraaiRichtingEnum.SchuifBuitenLinks;
                default: return draairichting;
            }
        }

        /// <summary>
        /// Draailijn tekenen in aanzicht en doorsnede
        /// </summary>
        /// <param name="type"></param>
        /// <param name="containerIn"></param>
        /// <param name="Snede"></param>
        /// <param name="richting"></param>
        /// <param name="draaiLijn"></param>
        public static void AanzichtDraaiLijnTekenen(SnedeType type, DhGeGeometrie containerIn, DhGeElementen Snede, DhKozijnVullingDraaiRichtingEnum richting, DhGePolylijn draaiLijn)
        {
            // Code string passed with every drawn line. Plattegrond uses the same value.
            const string code = "NLSfb 00.Symbool";

            // aanzicht is true only for a front view. For SnedeNaarLinks it is false, which swaps
            // the flag that the inward and outward groups below receive.
            bool aanzicht = (type == SnedeType.VoorAanzicht);

            // Outward kinds draw with aanzicht and inward kinds with its negation. In a front
            // view, outward is therefore drawn with true and inward with false, and a leftward
            // section reverses both. Fixed kinds and unlisted kinds draw nothing.
            switch (richting)
            {
                // Snede must be a DhGe2DModel. For any other type the as cast yields null and the
                // call throws a NullReferenceException.
                case DhKozijnVullingDraaiRichtingEnum.DraaiBuitenLinks:
                case DhKozijnVullingDraaiRichtingEnum.DraaiBuitenRechts:
                case DhKozijnVullingDraaiRichtingEnum.DraaiBuitenUitzet:
                case DhKozijnVullingDraaiRichtingEnum.DraaiBuitenRechtsUitzet:
                case DhKozijnVullingDraaiRichtingEnum.DraaiBuitenLinksUitzet:
                case DhKozijnVullingDraaiRichtingEnum.DraaiBuitenUitzetZak:
                case DhKozijnVullingDraaiRichtingEnum.SchuifBuitenRechts:
                case DhKozijnVullingDraaiRichtingEnum.SchuifBuitenLinks:
                    (Snede as DhGe2DModel).TekenLijn(containerIn, aanzicht, draaiLijn, code);
                    break;
                // Inward group: the same drawing call with the flag inverted.
                case DhKozijnVullingDraaiRichtingEnum.DraaiBinnenLinks:
                case DhKozijnVullingDraaiRichtingEnum.DraaiBinnenRechts:
                case DhKozijnVullingDraaiRichtingEnum.DraaiBinnenRechtsVal:
                case DhKozijnVullingDraaiRichtingEnum.DraaiBinnenLinksVal:
                case DhKozijnVullingDraaiRichtingEnum.DraaiBinnenVal:
                case DhKozijnVullingDraaiRichtingEnum.SchuifBinnenRechts:
                case DhKozijnVullingDraaiRichtingEnum.SchuifBinnenLinks:
                    (Snede as DhGe2DModel).TekenLijn(containerIn, !aanzicht, draaiLijn, code);
                    break;

                case DhKozijnVullingDraaiRichtingEnum.VastBinnen:
                case DhKozijnVullingDraaiRichtingEnum.VastBuiten:
                    break;
            }
        }

        /// <summary>
        /// Draailijn tekenen in 3D
        /// </summary>
        /// <param name="naarBuiten"></param>
        /// <param name="containerIn"></param>
        /// <param name="draaiLijn"></param>
        /// <param name="binnenZ"></param>
        /// <param name="buitenZ"></param>
        public static void AanzichtDraaiLijnTekenen3D(bool naarBuiten, DhGeGeometrie containerIn, DhGePolylijn draaiLijn, double binnenZ, double buitenZ)
        {
            // No points are computed here; the caller supplies the polyline, the direction flag
            // and the inner and outer z values, and all are passed on unchanged.
            containerIn.Model2D5.TekenLijn(naarBuiten, containerIn, draaiLijn, binnenZ, buitenZ);
        }

        /// <summary>
        /// Computes and draws the plan-view symbol in one pass, so draaiLijn is filled, drawn and
        /// cleared for each leg rather than returned. Swing kinds draw legs at fixed angles from
        /// the box corners, door swings draw an arc with a closing line, and slide kinds draw an
        /// arrow.
        /// </summary>
        private static void Plattegrond(DhGeGeometrie containerIn, DhGe2DModel Snede, DhGeBoundingBox bounds, DhKozijnVullingDraaiRichtingEnum richting, DhGePolylijn draaiLijn, bool deur = false)
        {
            const string code = "NLSfb 00.Symbool";
            // Every leg angle below is a multiple of this 15-degree step. For example, 23 * 15 =
            // 345 degrees and 17 * 15 = 255 degrees.
            const double graad = 0.2617993877991494; //Een hoek van 15 graden in radialen

            double hoek1;
            double hoek2;
            // ligging is the box width along x and sets the leg lengths. An empty box keeps it at
            // 0, which gives zero-length legs.
            var ligging = 0.0;
            if (!bounds.Empty)
            {
                ligging = bounds.RechtsOnderVoor.x - bounds.LinksOnderVoor.x;
            }
            DhGePolylijn polylijn = null;
            DhGePunt een = null;
            DhGePunt twee = null;
            var ly = 0d;
            // pijlk, hh and z serve the slide arrows as in BerekenDraaiLijn. The swing cases also
            // reuse hh to hold the y of each leg's end point.
            double pijlk = bounds.Lengte / 8;
            double hh = Midden(bounds.LinksBovenVoor, bounds.LinksOnderVoor).y;
            double z = bounds.LinksOnderVoor.z;
            switch (richting)
            {
                case DhKozijnVullingDraaiRichtingEnum.DraaiBuitenLinks:
                    // Door variant: middelpunt lies one width w from een straight along -y, the
                    // same distance that separates een and twee. Example: een (0,0) and twee
                    // (900,0) give middelpunt (0,-900). The arc uses -ZAs as its axis, and a line
                    // to een follows.
                    if (deur) // Volgens de nieuwe tekenwijze
                    {
                        een = bounds.LinksOnderVoor;
                        twee = bounds.RechtsOnderVoor;
                        //De coordinaat van het middelpunt van de cirkelboog dat de ruimte voorstelt
                        DhGePunt middelpunt = new DhGePunt(een.x, een.y - (twee.x - een.x), 0);
                        draaiLijn.AddBoog(twee, middelpunt, een, -DhGeometrie.DhGeRichting.ZAs());
                        draaiLijn.AddLijn(een); //Voeg de omlijning van de pvc paneel toe
                        Snede.TekenLijn(containerIn, true, draaiLijn, code);
                    }
                    else
                    {
                        // Window variant: a full-width leg from the bottom-left corner at 345
                        // degrees and a shorter leg of width / pi from the bottom-right corner at
                        // 255 degrees, both pointing below the box.
                        hoek1 = graad * 23;
                        hoek2 = graad * 17;

                        // Tekenen eerste deel
                        een = bounds.LinksOnderVoor;
                        // Example with width 1000: cos 345 = 0.966 and sin 345 = -0.259, so the
                        // first leg ends 966 to the right of and 259 below the bottom-left corner.
                        ly = een.x + (ligging * Math.Cos(hoek1));
                        hh = een.y + (ligging * Math.Sin(hoek1));
                        twee = new DhGePunt(ly, hh, 0);
                        draaiLijn.AddLijn(een, twee);
                        Snede.TekenLijn(containerIn, true, draaiLijn, code);

                        // The same polyline is reused, so it is emptied before the second leg.
                        // Without this, the second leg would be appended to the first.
                        draaiLijn.Clear();

                        // Tekenen tweede deel
                        een = bounds.RechtsOnderVoor;
                        // The second leg is width / pi long, about 318 for width 1000. At 255
                        // degrees it ends about 82 to the left of and 308 below the bottom-right
                        // corner.
                        ly = een.x + (ligging / Math.PI * Math.Cos(hoek2));
                        hh = een.y + (ligging / Math.PI * Math.Sin(hoek2));
                        twee = new DhGePunt(ly, hh, 0);
                        draaiLijn.AddLijn(een, twee);
                        Snede.TekenLijn(containerIn, true, draaiLijn, code);
                    }

                    break;

                // Mirror of DraaiBuitenLinks: a door arc about +Z from the right corner, or window
                // legs at 195 degrees from bottom-right (full width) and 285 degrees from
                // bottom-left (width / pi).
                case DhKozijnVullingDraaiRichtingEnum.DraaiBuitenRechts:
                    if (deur) // Volgens de nieuwe tekenwijze
                    {
                        een = bounds.RechtsOnderVoor;
                        twee = bounds.LinksOnderVoor;
                        //De coordinaat van het middelpunt van de cirkelboog dat de ruimte voorstelt
                        DhGePunt middelpunt = new DhGePunt(een.x, een.y - (een.x - twee.x), 0);
                        draaiLijn.AddBoog(twee, middelpunt, een, DhGeometrie.DhGeRichting.ZAs());
                        draaiLijn.AddLijn(een); //Voeg de omlijning van de pvc paneel toe
                        Snede.TekenLijn(containerIn, true, draaiLijn, code);
                    }
                    else
                    {
                        hoek1 = graad * 13;
                        hoek2 = graad * 19;

                        // Tekenen eerste deel
                        een = bounds.RechtsOnderVoor;
                        // Example with width 1000: at 195 degrees the first leg ends about 966 to
                        // the left of and 259 below the bottom-right corner.
                        ly = een.x + (ligging * Math.Cos(hoek1));
                        hh = een.y + (ligging * Math.Sin(hoek1));
                        twee = new DhGePunt(ly, hh, 0);
                        draaiLijn.AddLijn(een, twee);
                        Snede.TekenLijn(containerIn, true, draaiLijn, code);

                        draaiLijn.Clear();

                        // Tekenen tweede deel
                        een = bounds.LinksOnderVoor;
                        // At 285 degrees with width 1000, the second leg ends about 82 to the
                        // right of and 308 below the bottom-left corner.
                        ly = een.x + (ligging / Math.PI * Math.Cos(hoek2));
                        hh = een.y + (ligging / Math.PI * Math.Sin(hoek2));
                        twee = new DhGePunt(ly, hh, 0);
                        draaiLijn.AddLijn(een, twee);
                        Snede.TekenLijn(containerIn, true, draaiLijn, code);
                    }
                    break;


                // Both legs are full width, at 345 degrees from bottom-left and 195 degrees from
                // bottom-right, so they meet below the middle of the box. Example: width 1000 puts
                // the crossing 500 across and about 134 below the bottom edge (500 * tan 15).
                case DhKozijnVullingDraaiRichtingEnum.DraaiBuitenUitzet:
                    hoek1 = graad * 23;
                    hoek2 = graad * 13;

                    // Tekenen eerste deel
                    een = bounds.LinksOnderVoor;
                    ly = een.x + (ligging * Math.Cos(hoek1));
                    hh = een.y + (ligging * Math.Sin(hoek1));
                    twee = new DhGePunt(ly, hh, 0);
                    draaiLijn.AddLijn(een, twee);

                    // The first leg is copied out because draaiLijn is cleared and reused for the
                    // second leg. The copy is what gets intersected and drawn.
                    polylijn = draaiLijn.Copy() as DhGePolylijn;
                    draaiLijn.Clear();

                    // Tekenen tweede deel
                    een = bounds.RechtsOnderVoor;
                    ly = een.x + (ligging * Math.Cos(hoek2));
                    hh = een.y + (ligging * Math.Sin(hoek2));
                    twee = new DhGePunt(ly, hh, 0);
                    draaiLijn.AddLijn(een, twee);

                    // If the two legs do not cross, for example with zero width, nothing is
                    // drawn.
                    var snijpunten = polylijn.Snij(draaiLijn);
                    if (!snijpunten.Any())
                        break;
                    var snijpunt = snijpunten[0];
                    // polylijn is first split against the still-whole second leg, then draaiLijn
                    // is split against the split first leg. RemoveLast then drops the final piece
                    // of each before both are drawn.
                    polylijn.SnijEnSplits(draaiLijn);
                    draaiLijn.SnijEnSplits(polylijn);

                    polylijn.RemoveLast();
                    draaiLijn.RemoveLast();
                    Snede.TekenLijn(containerIn, true, polylijn, code);
                    Snede.TekenLijn(containerIn, true, draaiLijn, code);
                    break;




                // Inward swings start from the top corners at angles with a positive sine, so the
                // symbol lies above the box. The door arc turns about +Z, with middelpunt one
                // width along +y from een.
                case DhKozijnVullingDraaiRichtingEnum.DraaiBinnenRechts:
                    if (deur) // Volgens de nieuwe tekenwijze
                    {
                        een = bounds.LinksBovenVoor;
                        twee = bounds.RechtsBovenVoor;
                        // Example: een (0,0) and twee (900,0) give middelpunt (0,900).
                        DhGePunt middelpunt = new DhGePunt(een.x, een.y + (twee.x - een.x), 0);
                        draaiLijn.AddBoog(twee, middelpunt, een, DhGeometrie.DhGeRichting.ZAs());
                        draaiLijn.AddLijn(een); //De lijn die de sluitrichting van deur/paneel aangeeft
                        Snede.TekenLijn(containerIn, true, draaiLijn, code);
                    }
                    else
                    {
                        // Window legs: full width from top-left at 15 degrees, and width / pi from
                        // top-right at 105 degrees. Example with width 1000: the first ends about
                        // (+966, +259) and the second about (-82, +308) from its corner.
                        hoek1 = graad * 1;
                        hoek2 = graad * 7;

                        // Tekenen eerste deel
                        een = bounds.LinksBovenVoor;
                        ly = een.x + (ligging * Math.Cos(hoek1));
                        hh = een.y + (ligging * Math.Sin(hoek1));
                        twee = new DhGePunt(ly, hh, 0);
                        draaiLijn.AddLijn(een, twee);
                        Snede.TekenLijn(containerIn, true, draaiLijn, code);

                        draaiLijn.Clear();

                        // Tekenen tweede deel
                        een = bounds.RechtsBovenVoor;
                        ly = een.x + (ligging / Math.PI * Math.Cos(hoek2));
                        hh = een.y + (ligging / Math.PI * Math.Sin(hoek2));
                        twee = new DhGePunt(ly, hh, 0);
                        draaiLijn.AddLijn(een, twee);
                        Snede.TekenLijn(containerIn, true, draaiLijn, code);
                    }
                    break;

                // Mirror of DraaiBinnenRechts: the door arc turns about -Z, and the window legs
                // run at 165 degrees from top-right (full width) and 75 degrees from top-left
                // (width / pi).
                case DhKozijnVullingDraaiRichtingEnum.DraaiBinnenLinks:
                    if (deur) // Volgens de nieuwe tekenwijze
                    {
                        een = bounds.RechtsBovenVoor;
                        twee = bounds.LinksBovenVoor;
                        DhGePunt middelpunt = new DhGePunt(een.x, een.y + (een.x - twee.x), 0);
                        draaiLijn.AddBoog(twee, middelpunt, een, -DhGeometrie.DhGeRichting.ZAs());
                        draaiLijn.AddLijn(een); //De lijn die de sluitrichting van deur/paneel aangeeft
                        Snede.TekenLijn(containerIn, true, draaiLijn, code);
                    }
                    else
                    {
                        hoek1 = graad * 11;
                        hoek2 = graad * 5;

                        // Tekenen eerste deel
                        een = bounds.RechtsBovenVoor;
                        ly = een.x + (ligging * Math.Cos(hoek1));
                        hh = een.y + (ligging * Math.Sin(hoek1));
                        twee = new DhGePunt(ly, hh, 0);
                        draaiLijn.AddLijn(een, twee);
                        Snede.TekenLijn(containerIn, true, draaiLijn, code);

                        draaiLijn.Clear();

                        // Tekenen tweede deel
                        een = bounds.LinksBovenVoor;
                        ly = een.x + (ligging / Math.PI * Math.Cos(hoek2));
                        hh = een.y + (ligging / Math.PI * Math.Sin(hoek2));
                        twee = new DhGePunt(ly, hh, 0);
                        draaiLijn.AddLijn(een, twee);
                        Snede.TekenLijn(containerIn, true, draaiLijn, code);
                    }
                    break;
                // All three kinds start from the same full-width legs, at 15 degrees from top-left
                // and 165 degrees from top-right, which meet above the middle of the box (about
                // 134 up for width 1000). They differ only in which legs are trimmed at the
                // crossing.
                case DhKozijnVullingDraaiRichtingEnum.DraaiBinnenRechtsVal:
                case DhKozijnVullingDraaiRichtingEnum.DraaiBinnenLinksVal:
                case DhKozijnVullingDraaiRichtingEnum.DraaiBinnenVal:
                    hoek1 = graad * 1;
                    hoek2 = graad * 11;

                    // Tekenen eerste deel
                    een = bounds.LinksBovenVoor;
                    ly = een.x + (ligging * Math.Cos(hoek1));
                    hh = een.y + (ligging * Math.Sin(hoek1));
                    twee = new DhGePunt(ly, hh, 0);
                    draaiLijn.AddLijn(een, twee);
                    polylijn = draaiLijn.Copy() as DhGePolylijn;
                    draaiLijn.Clear();
                    // Tekenen tweede deel
                    een = bounds.RechtsBovenVoor;
                    ly = een.x + (ligging * Math.Cos(hoek2));
                    hh = een.y + (ligging * Math.Sin(hoek2));
                    twee = new DhGePunt(ly, hh, 0);
                    draaiLijn.AddLijn(een, twee);

                    var valSnijpunten = polylijn.Snij(draaiLijn);
                    if (!valSnijpunten.Any())
                        break;
                    var valSnijpunt = valSnijpunten[0];
                    // DraaiBinnenLinksVal trims only the left leg, DraaiBinnenRechtsVal only the
                    // right leg, and DraaiBinnenVal both. A leg that is not trimmed is drawn at
                    // full length, past the crossing.
                    if (richting == DhKozijnVullingDraaiRichtingEnum.DraaiBinnenLinksVal)
                    {
                        polylijn.SnijEnSplits(draaiLijn);
                        polylijn.RemoveLast();
                    }
                    else if (richting == DhKozijnVullingDraaiRichtingEnum.DraaiBinnenRechtsVal)
                    {
                        draaiLijn.SnijEnSplits(polylijn);
                        draaiLijn.RemoveLast();
                    }
                    else if (richting == DhKozijnVullingDraaiRichtingEnum.DraaiBinnenVal)
                    {
                        polylijn.SnijEnSplits(draaiLijn);
                        draaiLijn.SnijEnSplits(polylijn);
                        polylijn.RemoveLast();
                        draaiLijn.RemoveLast();
                    }
                    Snede.TekenLijn(containerIn, true, polylijn, code);
                    Snede.TekenLijn(containerIn, true, draaiLijn, code);
                    break;



                // Plan-view slide arrow, drawn 140 above the vertical middle with a head 100 deep
                // and 80 wide. Example: left x 0, hh 500 and pijlk 100 give a shaft at y 640 from
                // x 100 to 300, with head corners at (200,680) and (200,600).
                case DhKozijnVullingDraaiRichtingEnum.SchuifBinnenLinks:
                    {
                        ly = bounds.LinksOnderVoor.x;
                        hh = hh + 140;
                        // Pijlpunt
                        draaiLijn.AddLijn(new DhGePunt(ly + pijlk, hh, z), new DhGePunt(ly + pijlk, hh, z));

                        draaiLijn.AddOrExtend(new DhGePunt(ly + (3 * pijlk), hh, z));
                        draaiLijn.AddOrExtend(new DhGePunt(ly + (3 * pijlk) - 100, hh + 40, z));
                        draaiLijn.AddOrExtend(new DhGePunt(ly + (3 * pijlk) - 100, hh - 40, z));
                        draaiLijn.AddOrExtend(new DhGePunt(ly + (3 * pijlk), hh, z));
                        Snede.TekenLijn(containerIn, true, draaiLijn, code);
                    }
                    break;
                case DhKozijnVullingDraaiRichtingEnum.SchuifBinnenRechts:
                    {
                        // Mirror of SchuifBinnenLinks from the right edge, at the same 140 offset.
                        ly = bounds.RechtsOnderVoor.x;
                        hh = hh + 140;
                        draaiLijn.AddLijn(new DhGePunt(ly - pijlk, hh, z), new DhGePunt(ly - pijlk, hh, z));

                        draaiLijn.AddOrExtend(new DhGePunt(ly - (3 * pijlk), hh, z));
                        draaiLijn.AddOrExtend(new DhGePunt(ly - (3 * pijlk) + 100, hh + 40, z));
                        draaiLijn.AddOrExtend(new DhGePunt(ly - (3 * pijlk) + 100, hh - 40, z));
                        draaiLijn.AddOrExtend(new DhGePunt(ly - (3 * pijlk), hh, z));
                        Snede.TekenLijn(containerIn, true, draaiLijn, code);
                    }
                    break;
                case DhKozijnVullingDraaiRichtingEnum.SchuifBuitenLinks:
                    {
                        ly = bounds.LinksOnderVoor.x;
                        hh = hh + 140;
                        draaiLijn.AddLijn(new DhGePunt(ly + pijlk, hh, z), new DhGePunt(ly + pijlk, hh, z));

                        draaiLijn.AddOrExtend(new DhGePunt(ly + (3 * pijlk), hh, z));
                        draaiLijn.AddOrExtend(new DhGePunt(ly + (3 * pijlk) - 100, hh + 40, z));
                        draaiLijn.AddOrExtend(new DhGePunt(ly + (3 * pijlk) - 100, hh - 40, z));
                        draaiLijn.AddOrExtend(new DhGePunt(ly + (3 * pijlk), hh, z));
                        Snede.TekenLijn(containerIn, true, draaiLijn, code);
                    }
                    break;
                case DhKozijnVullingDraaiRichtingEnum.SchuifBuitenRechts:
                    {
                        ly = bounds.RechtsOnderVoor.x;
                        // Here the arrow sits 100 below the vertical middle, whereas the other
                        // three slide kinds place it 140 above.
                        hh = hh - 100;
                        draaiLijn.AddLijn(new DhGePunt(ly - pijlk, hh, z), new DhGePunt(ly - pijlk, hh, z));

                        draaiLijn.AddOrExtend(new DhGePunt(ly - (3 * pijlk), hh, z));
                        draaiLijn.AddOrExtend(new DhGePunt(ly - (3 * pijlk) + 100, hh + 40, z));
                        draaiLijn.AddOrExtend(new DhGePunt(ly - (3 * pijlk) + 100, hh - 40, z));
                        draaiLijn.AddOrExtend(new DhGePunt(ly - (3 * pijlk), hh, z));
                        Snede.TekenLijn(containerIn, true, draaiLijn, code);
                    }
                    break;
                // No symbol is drawn for fixed infills or when no direction applies.
                case DhKozijnVullingDraaiRichtingEnum.VastBinnen:
                case DhKozijnVullingDraaiRichtingEnum.VastBuiten:
                case DhKozijnVullingDraaiRichtingEnum.NietVanToepassing:
                    break;
            }
        }

        /// <summary>
        /// Component-wise midpoint of two points, including z. Example: (0,0,0) and (800,1000,0)
        /// give (400,500,0).
        /// </summary>
        private static DhGePunt Midden(DhGePunt p1, DhGePunt p2)
        {
            return new DhGePunt((p1.x + p2.x) / 2, (p1.y + p2.y) / 2, (p1.z + p2.z) / 2);
        }
    }
}
