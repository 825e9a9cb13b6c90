/*
 * Places a batch of fill requests on the frame view as one undoable history action, then resizes
 * and rescales the fills that were affected. Each request goes through PlaatsVulling, which yields
 * the new placement plus the fills in the same segment it may have changed; these are gathered,
 * deduplicated by ObjectId and rescaled once all requests are handled. A placement with a size
 * constraint has its grid cell reshaped to the constraint's minimum. After that the segment grid,
 * the size info of every fill and the plan and section views are refreshed. Every path through the
 * method ends the history action, either as failed or as succeeded.
 */
using DhGeometrie;
using DhGeometrieBewerkingen;
using DhOplosser;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace TelroRix
{
    public partial class FrameView
    {
        /// <summary>
        /// Plaats een verzameling vullingen
        /// </summary>
        /// <param name="vullingplaatsingen"></param>
        /// <param name="plaatsverzoeken"></param>
        /// <param name="negeerMisluktePlaatsingen">Stopt niet bij een mislukte plaatsing, maar gaat door met plaatsen.</param>
        /// <returns>True als er ten minste één plaatsing is gelukt</returns>
        public bool PlaatsVullingen(DhKozijnPlaatsRequests plaatsverzoeken, out List<DhKozijnVullingPlaatsing> vullingplaatsingen, bool negeerMisluktePlaatsingen = false)
        {
            AnnuleerGeometrieBerekeningen();

            vullingplaatsingen = new List<DhKozijnVullingPlaatsing>();
            // The session is fetched outside the try block so that the catch can still end the
            // history action as failed.
            DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
            try
            {
                // Everything up to EindActieGelukt or EindActieMislukt forms one undoable action.
                // An early return on a failed placement ends it as failed.
                sessie.Geschiedenis.BeginActie("Plaatsvulling(en)");
                // Counts failed requests; comparing it with the request count later decides
                // whether at least one placement succeeded.
                var aantalFouten = 0;
                var gewijzigdeVullingen = new List<DhKozijnVullingPlaatsing>();

                var vanHie = new List<DhKozijnVullingPlaatsing>();
                DhKozijnVullingPlaatsing vullingplaatsing = null;
                foreach (var plaatsverzoek in plaatsverzoeken)
                {
                    vullingplaatsing = null;
                    vanHie = new List<DhKozijnVullingPlaatsing>();
                    // PlaatsVulling returns the new placement and, in vanHie, the fills in the
                    // same segment whose positions may have changed.
                    if (PlaatsVulling(plaatsverzoek.Vulling, plaatsverzoek.Gridvlak, out vullingplaatsing, out vanHie)) // plaats de vulling
                    {
                        gewijzigdeVullingen.AddRange(vanHie); // alle kozijnnen in hetzelfde segment met geplaatste vulling kunnen gewijzigd zijn
                        vullingplaatsing.BewegingsKarakteristiek = plaatsverzoek.Richting;

                        if (plaatsverzoek.Verdeling != null)
                        {
                            // The division's width and height are converted to integers and
                            // applied with the request's own fill.
                            vullingplaatsing.Verdeel(Convert.ToInt32(plaatsverzoek.Verdeling.Breedte), Convert.ToInt32(plaatsverzoek.Verdeling.Hoogte), plaatsverzoek.Vulling);
                        }
                        vullingplaatsingen.Add(vullingplaatsing); //nieuwe plaatsing
                        continue;
                    }
                    else
                    {
                        aantalFouten++;
                        // When failures are not ignored, the first one ends the whole action as
                        // failed, and placements made earlier in this call belong to that failed
                        // action.
                        if (negeerMisluktePlaatsingen == false)
                        {
                            sessie.Geschiedenis.EindActieMislukt();
                            return false;
                        }
                        else
                        {
                            continue;
                        }
                    }
                }
                // For example, 2 failures out of 3 requests still continues here, while 3 out of 3
                // falls through to the failed ending.
                if (aantalFouten < plaatsverzoeken.Count)
                {
                    // This walks backwards and removes an entry while its ObjectId still occurs
                    // more than once, so the first occurrence survives; ids A, B, A, A become A,
                    // B.
                    for (int i = gewijzigdeVullingen.Count - 1; i >= 0; i--)
                    {
                        if (gewijzigdeVullingen.Count(c => c.ObjectId == gewijzigdeVullingen[i].ObjectId) > 1)
                        {
                            gewijzigdeVullingen.RemoveAt(i);
                        }
                    }
                    foreach (var vullingPlaatsing in vullingplaatsingen)
                    {
                        if (vullingPlaatsing.HeeftMaatBeperking)
                        {
                            DhKozijnVullingRekkendeRechthoekPlaatsing decoratief = (object)vullingPlaatsing as DhKozijnVullingRekkendeRechthoekPlaatsing;
                            // Only placements that are not decorative stretching rectangles get
                            // their grid cell reshaped to the minimum size.
                            if (decoratief == null) // de vulling is geen "decoratief" rekkende rechthoek (deurkarakteristiek kan wel rekken)
                            {
                                double oudeBreedteContour;
                                double oudeHoogteContour;
                                vullingPlaatsing.MaatInfo.BerekenContourMaat(vullingPlaatsing, out oudeBreedteContour, out oudeHoogteContour);
                                DhKozijnOpMaatMaakInfo oudeMaatinfo = vullingPlaatsing.MaatInfo.Copy();
                                double breedte = (double)vullingPlaatsing.BreedteBeperking.GeefMinimum();
                                double hoogte = (double)vullingPlaatsing.HoogteBeperking.GeefMinimum();

                                oudeMaatinfo.ZetWaardes(breedte, hoogte);

                                DhGeBoundingBox bounding = ((DhGePolylijn)vullingPlaatsing.Buitenkant).BoundingBox;

                                // The cell keeps the margin between the outline's bounding box and
                                // the contour. With a bounding length of 1000, an old contour
                                // width of 900 and a minimum width of 600, the cell width becomes
                                // 600 + 100 = 700.
                                vullingPlaatsing.GeefGridvlak().PasVlakAan(breedte + (bounding.Lengte - oudeBreedteContour), hoogte + (bounding.Hoogte - oudeHoogteContour), null, null);
                                vullingPlaatsing.ZetMaatInfo(oudeMaatinfo); //om de nieuw verzochte maten op te slaan
                                // The contour is measured again after the cell changed, and that
                                // result becomes the display width and height of the copied size
                                // info.
                                vullingPlaatsing.MaatInfo.BerekenContourMaat(vullingPlaatsing, out oudeBreedteContour, out oudeHoogteContour);

                                oudeMaatinfo.DisplayBreedte = new double?(oudeBreedteContour);
                                oudeMaatinfo.DisplayHoogte = new double?(oudeHoogteContour);
                                VerwerkMaatwijzigingen();

                            }
                        }

                        // Placements in the session's current view are added here so that
                        // Verschaal also runs on the new placements, not only on the neighbours
                        // that PlaatsVulling reported.
                        if (sessie.Aanzicht.Vullingen.Contains(vullingPlaatsing))
                        {
                            gewijzigdeVullingen.Add(vullingPlaatsing);
                        }
                    }

                    foreach (var vullingenInSegment in gewijzigdeVullingen)
                    {
                        vullingenInSegment.Verschaal();
                    }
                    //Met het toevoegen van een vulling kunnen alle geplaatste vullingen in hetzelfde segment gewijzigde standen krijgen

                    //Omdat de Maatbeperkingen gewijzigde posities krijgen, worden de hoogtes van de 
                    //boordhout en de hoogte van Grid.RechterRechthoeken aangepast:
                    DhKozijnSegment segment = DhKozijnSessieFactory.Huidig().Kozijn.ActiefSegment;

                    // The grid processes the size constraints again, because their positions may
                    // have changed after the rescaling.
                    segment.Grid.VerwerkMaatBeperkingen(null, null);
                    segment.Aanzicht.Vullingen.ForEach(v => v.BepaalMaatinfo());
                    Plattegronden.BepaalZichtbaarBereik();
                    Doorsneden.BepaalZichtbaarBereik();

                    sessie.Geschiedenis.EindActieGelukt();
                    return true;
                }
                else if (plaatsverzoeken.Count() == 0 && aantalFouten == 0)
                {
                    // Only an empty request list reaches this message; when every request failed,
                    // the action is simply ended as failed below.
                    ToonMeldingSelecteerEerstEenGridVlak();
                }
                sessie.Geschiedenis.EindActieMislukt();
            }
            catch (Exception ex)
            {
                // Any exception ends the action as failed, and the method then returns false.
                sessie.Geschiedenis.EindActieMislukt();
                ex.ToString();
            }
            return false;
        }

        /// <summary>
        /// Called only when no placement requests were given.
        /// </summary>
        private void ToonMeldingSelecteerEerstEenGridVlak()
        {
        }
    }
}
