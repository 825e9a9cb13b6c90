/*
 * Replaces profile sets on frame placements along extension paths, describes the grid and infills
 * as coded text, and adds the opening polygon to a geometry model. The two replacement entry
 * points choose paths from ProfielVerlengden by method, walk the placements on each chosen path
 * and pass them to VerwerkProfielWijziging, which calls VervangProfielPlaatsing and collects the
 * replaced placements and changed infills. Each entry point calls Uitlijnen once, after all
 * replacements. GeefBasisGridBeschrijving and GeefBasisVullingBeschrijving produce the text values
 * that VoegGatToe writes onto the opening placement. A cut position change clears the cached
 * complete geometry, rebuilds it and raises MaakGeometrieCompleted.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Xml.Linq;

using LorsaLin;
using DhGeometrie;
using DhGeometrieBewerkingen;
using TorleVel;
using DhObject;
using DhOplosser;

namespace TelroRix
{
    public partial class FrameView
    {

        /// <summary>
        /// Four delegate types with one shared signature, sender plus
        /// DhKozijnMaakGeometrieEventArgs, one for each stage of building geometry: aborted,
        /// completed, failed and started.
        /// </summary>
        public delegate void MaakGeometrieAfgebrokenDelegate(object sender, DhKozijnMaakGeometrieEventArgs e);
        public delegate void MaakGeometrieCompletedDelegate(object sender, DhKozijnMaakGeometrieEventArgs e);
        public delegate void MaakGeometrieFailedDelegate(object sender, DhKozijnMaakGeometrieEventArgs e);

        public delegate void MaakGeometrieStartedDelegate(object sender, DhKozijnMaakGeometrieEventArgs e);

        /// <summary>
        /// Flags for which kinds of parts are applied. The constructor sets five of them to false;
        /// Roedes is not assigned there and keeps the default false of a bool, so all six start
        /// false.
        /// </summary>
        public class ToegepastOnderdelenOverzicht
        {
            public ToegepastOnderdelenOverzicht()
            {
                Roosters = false;
                Panelen = false;
                Vastglas = false;
                Ramen = false;
                Deuren = false;
            }

            public bool Roosters
            {
                get;
                set;
            }

            public bool Panelen
            {
                get;
                set;
            }

            public bool Roedes
            {
                get;
                set;
            }

            public bool Vastglas
            {
                get;
                set;
            }

            public bool Ramen
            {
                get;
                set;
            }

            public bool Deuren
            {
                get;
                set;
            }
        }

        /// <summary>
        /// Aligns frame profiles to the first selected edge by giving other placements a variant
        /// whose PasvormB matches that edge. The method decides which paths are affected: HeleRand
        /// takes every path, Verlengd only the edge's own path, and VerlengdRichting takes the
        /// edge's path plus every path whose first placement faces the opposite direction. The
        /// selection must contain at least one item, because the first item is read without a
        /// check.
        /// </summary>
        private void VerwerkKaderaansluiting(DhKozijnVervangMethodeKaderaansluiting methode, List<DhKozijnProfielKaderPlaatsing> selectie, out List<DhKozijnProfielPlaatsingVervanging> vervangen, out List<DhKozijnVullingPlaatsing> gewijzigdeVullingen)
        {
            DhKozijnProfielKaderPlaatsing bepalendeRand = selectie[0];
            vervangen = new List<DhKozijnProfielPlaatsingVervanging>();
            gewijzigdeVullingen = new List<DhKozijnVullingPlaatsing>();

            List<DhGeSegment> vervangenpaden = new List<DhGeSegment>();

            // Any other method value leaves vervangenpaden empty, so no profile is changed, but
            // Uitlijnen still runs.
            if (methode == DhKozijnVervangMethodeKaderaansluiting.HeleRand)
            {
                vervangenpaden = ProfielVerlengden.List();
            }
            else if (methode == DhKozijnVervangMethodeKaderaansluiting.VerlengdRichting)
            {
                DhGeSegment pad = ProfielVerlengden.Key(bepalendeRand);
                DhKozijnOrientatieEnum richting = ProfielVerlengden[pad][0].ToepassingRichting;
                // The list is still empty at this point, so this check always adds the path; the
                // Contains check in the loop then prevents the same path being added twice.
                if (!vervangenpaden.Contains(pad))
                {
                    vervangenpaden.Add(pad);
                }

                List<DhGeSegment> paden = ProfielVerlengden.List();
                for (int i = 0; i < paden.Count; i++)
                {
                    if (ProfielVerlengden[paden[i]][0].ToepassingRichting == richting.Tegenovergestelde() && !vervangenpaden.Contains(paden[i]))
                    {
                        vervangenpaden.Add(paden[i]);
                    }
                }
            }
            else if (methode == DhKozijnVervangMethodeKaderaansluiting.Verlengd)
            {
                DhGeSegment pad = ProfielVerlengden.Key(bepalendeRand);
                if (!vervangenpaden.Contains(pad))
                {
                    vervangenpaden.Add(pad);
                }
            }

            foreach (DhGeSegment pad in vervangenpaden)
            {
                // The loop below works on this copy, so changes made to the path's own list during
                // replacement do not affect which placements are visited.
                List<DhKozijnProfielPlaatsing> teWijzigenProfielen = new List<DhKozijnProfielPlaatsing>();

                foreach (DhKozijnProfielPlaatsing profiel in ProfielVerlengden[pad])
                {
                    teWijzigenProfielen.Add(profiel);
                }
                DhKozijnPasvorm selectieExtras = bepalendeRand.ProfielSet.PasvormB;
                foreach (DhKozijnProfielPlaatsing profiel in teWijzigenProfielen)
                {
                    // Placements that already share the deciding edge's PasvormB are left
                    // untouched.
                    if (!profiel.ProfielSet.PasvormB.EqualsUniek(selectieExtras))
                    {
                        List<DhKozijnProfielSet> gevondenprofielen = profiel.Varianten.FindAll((DhKozijnProfielSet c) => c.PasvormB.EqualsUniek(selectieExtras));
                        if (gevondenprofielen.Count == 0)
                        {
                            // A fallback for when no variant matches exactly: a variant is
                            // accepted when its PasvormB has the same Naam and Type.
                            gevondenprofielen = profiel.Varianten.FindAll((DhKozijnProfielSet c) => c.PasvormB.Naam == selectieExtras.Naam && c.PasvormB.Type == selectieExtras.Type);
                        }

                        if (gevondenprofielen.Count > 0)
                        {
                            // Narrows the candidates to those whose front view width is closest to
                            // the deciding edge. With an edge of 68 and candidates of 56, 68 and
                            // 80, only the 68 variant remains; candidates of 60 and 76 both differ
                            // by 8 and are both kept for the next filter.
                            double minDiff = gevondenprofielen.Select((DhKozijnProfielSet x) => Math.Abs(bepalendeRand.ProfielSet.AanzichtBreedte - x.AanzichtBreedte)).Min();
                            List<DhKozijnProfielSet> sameDiff = gevondenprofielen.FindAll((DhKozijnProfielSet c) => Math.Abs(bepalendeRand.ProfielSet.AanzichtBreedte - c.AanzichtBreedte) == minDiff);

                            // minDiff is taken from the same list, so at least one candidate
                            // always matches it and this branch always runs.
                            if (sameDiff.Count > 0)
                            {
                                gevondenprofielen = sameDiff;
                            }

                            // A tie is broken by keeping the variants whose
                            // HeeftAfwijkendeUitvoering equals the edge's; if none match, the
                            // earlier list is kept, and the first remaining entry wins by list
                            // order.
                            sameDiff = gevondenprofielen.FindAll(c => c.HeeftAfwijkendeUitvoering == bepalendeRand.ProfielSet.HeeftAfwijkendeUitvoering);
                            if (sameDiff.Count > 0)
                            {
                                gevondenprofielen = sameDiff;
                            }

                            if (gevondenprofielen.Count > 0)
                            {
                                DhKozijnProfielSet vervanger = gevondenprofielen[0];
                                // The chosen variant is passed as both profile and set. In
                                // VerwerkProfielWijziging a non-null set takes precedence, so the
                                // set branch is the one used.
                                DhKozijnProfielSet basisSet = vervanger;

                                List<DhKozijnProfielPlaatsingVervanging> pVervangingPlaatsingen;
                                List<DhKozijnVullingPlaatsing> pGewijzigdeVullingen;
                                VerwerkProfielWijziging(profiel as DhKozijnProfielKaderPlaatsing, basisSet, vervanger, out pVervangingPlaatsingen, out pGewijzigdeVullingen);
                                vervangen.AddRange(pVervangingPlaatsingen);
                                gewijzigdeVullingen.AddRange(pGewijzigdeVullingen);
                            }
                        }
                    }
                }
            }
            // Alignment runs once after every path is processed, not once per replaced placement.
            Uitlijnen();
        }

        /// <summary>
        /// Replaces the profiles on whole paths using a preferred profile set. Only frame
        /// placements in the selection count, and the HashSet makes each path appear once even when
        /// several selected profiles lie on it. Selectie, and any value not handled, leaves the set
        /// empty, so only Uitlijnen runs.
        /// </summary>
        private void VerwerkProfielWijzigingen(DhKozijnVervangMethodeProfiel methode, List<DhKozijnProfielPlaatsing> selectie, DhKozijnProfielSet voorkeur, out List<DhKozijnProfielPlaatsingVervanging> vervangen, out List<DhKozijnVullingPlaatsing> gewijzigdeVullingen)
        {
            vervangen = new List<DhKozijnProfielPlaatsingVervanging>();
            gewijzigdeVullingen = new List<DhKozijnVullingPlaatsing>();

            List<DhKozijnProfielKaderPlaatsing> selectieProfielen = selectie.OfType<DhKozijnProfielKaderPlaatsing>().ToList();

            HashSet<DhGeSegment> vervangenpaden = new HashSet<DhGeSegment> { };

            if (methode == DhKozijnVervangMethodeProfiel.HeleRand)
            {
                vervangenpaden = new HashSet<DhGeSegment>(ProfielVerlengden.List());
            }
            else if (methode == DhKozijnVervangMethodeProfiel.VerlengdRichting)
            {
                // For each selected profile, its own path is added together with every path whose
                // first placement faces the opposite direction of that path's first placement.
                foreach (DhKozijnProfielPlaatsing profiel in selectieProfielen)
                {
                    DhGeSegment pad = ProfielVerlengden.Key(profiel);
                    DhKozijnOrientatieEnum richting = ProfielVerlengden[pad][0].ToepassingRichting;
                    vervangenpaden.Add(pad);

                    List<DhGeSegment> paden = ProfielVerlengden.List();
                    for (int i = 0; i < paden.Count; i++)
                    {
                        if (ProfielVerlengden[paden[i]][0].ToepassingRichting == richting.Tegenovergestelde())
                        {
                            vervangenpaden.Add(paden[i]);
                        }
                    }
                }


            }
            else if (methode == DhKozijnVervangMethodeProfiel.Verlengd)
            {
                foreach (DhKozijnProfielPlaatsing profiel in selectieProfielen)
                {
                    DhGeSegment pad = ProfielVerlengden.Key(profiel);
                    vervangenpaden.Add(pad);
                }
            }
            else if (methode == DhKozijnVervangMethodeProfiel.Selectie)
            {
                vervangenpaden = new HashSet<DhGeSegment>();
            }

            foreach (DhGeSegment pad in vervangenpaden)
            {
                DhKozijnProfielSet basisProfiel = null;
                DhKozijnProfielSet basisSet = null;

                // BepaalBasisProfiel decides per path whether a replacement applies and what to
                // use; a path for which it returns false is skipped completely.
                if (BepaalBasisProfiel(pad, voorkeur, out basisProfiel, out basisSet))
                {
                    List<DhKozijnProfielPlaatsing> teWijzigenProfielen = new List<DhKozijnProfielPlaatsing>();

                    foreach (DhKozijnProfielPlaatsing profiel in ProfielVerlengden[pad])
                    {
                        teWijzigenProfielen.Add(profiel);
                    }

                    foreach (DhKozijnProfielPlaatsing profiel in teWijzigenProfielen)
                    {
                        List<DhKozijnProfielPlaatsingVervanging> pVervangingPlaatsingen;
                        List<DhKozijnVullingPlaatsing> pGewijzigdeVullingen;

                        VerwerkProfielWijziging(profiel as DhKozijnProfielKaderPlaatsing, basisProfiel, basisSet, out pVervangingPlaatsingen, out pGewijzigdeVullingen);
                        vervangen.AddRange(pVervangingPlaatsingen);
                        gewijzigdeVullingen.AddRange(pGewijzigdeVullingen);
                    }
                }
            }
            Uitlijnen();
        }

        /// <summary>
        /// Overload for callers that need only the changed infills; the list of replaced placements
        /// is discarded.
        /// </summary>
        private void VerwerkProfielWijziging(DhKozijnProfielKaderPlaatsing plaatsing, DhKozijnProfielSet basisProfiel, DhKozijnProfielSet basisSet, out List<DhKozijnVullingPlaatsing> gewijzigdeVullingen)
        {
            var profielVervangingen = new List<DhKozijnProfielPlaatsingVervanging>();
            VerwerkProfielWijziging(plaatsing, basisProfiel, basisSet, out profielVervangingen, out gewijzigdeVullingen);
        }

        /// <summary>
        /// Replaces one placement's profile set and returns what was replaced and which infills
        /// changed. A given set is used before a given profile; when both are null, or no variant
        /// matches the profile, both output lists stay empty. The time taken is written to the
        /// session trace in milliseconds.
        /// </summary>
        private void VerwerkProfielWijziging(DhKozijnProfielKaderPlaatsing plaatsing, DhKozijnProfielSet basisProfiel, DhKozijnProfielSet basisSet, out List<DhKozijnProfielPlaatsingVervanging> vervangen, out List<DhKozijnVullingPlaatsing> gewijzigdeVullingen)
        {
            DhKozijnSessieFactory.Huidig().Errors.Trace($"Verwerk profielwijziging {plaatsing.ToepassingOmschrijving} met profiel [{basisProfiel != null}] of set [{basisSet != null}].");
            DateTime start = DateTime.Now;
            vervangen = new List<DhKozijnProfielPlaatsingVervanging>();
            gewijzigdeVullingen = new List<DhKozijnVullingPlaatsing>();
            DhKozijnProfielSet vervanger = null;

            if (basisSet != null)
            {
                // The placement gets a copy of the set, not the shared set itself, with the
                // extension data of the placement's current set applied to it. The placement keeps
                // its variants and alignment, and its status passes through Verleng.
                DhKozijnProfielSet vervangingHetzelfde = basisSet.Copy(false);
                vervangingHetzelfde.UpdateVerlenging(plaatsing.ProfielSet);

                List<DhKozijnProfielPlaatsingVervanging> pVervangingPlaatsingen;
                List<DhKozijnVullingPlaatsing> pGewijzigdeVullingen = new List<DhKozijnVullingPlaatsing>();

                VervangProfielPlaatsing(plaatsing, vervangingHetzelfde, plaatsing.Varianten, plaatsing.Uitlijning, plaatsing.PlaatsingStatus.Verleng(), out pVervangingPlaatsingen, out pGewijzigdeVullingen);
                vervangen.AddRange(pVervangingPlaatsingen);
                gewijzigdeVullingen.AddRange(pGewijzigdeVullingen);
            }
            else if (basisProfiel != null)
            {
                // The variant whose base profile equals the requested one is chosen; the first
                // match in variant order wins.
                vervanger = plaatsing.Varianten.Find(c => c.BasisProfiel.Equals(basisProfiel.BasisProfiel));

                if (vervanger != null)
                {
                    List<DhKozijnProfielPlaatsingVervanging> pVervangingPlaatsingen;
                    List<DhKozijnVullingPlaatsing> pGewijzigdeVullingen = new List<DhKozijnVullingPlaatsing>();

                    VervangProfielPlaatsing(plaatsing, vervanger, plaatsing.Varianten, plaatsing.Uitlijning, plaatsing.PlaatsingStatus.Verleng(), out pVervangingPlaatsingen, out pGewijzigdeVullingen);
                    vervangen.AddRange(pVervangingPlaatsingen);
                    gewijzigdeVullingen.AddRange(pGewijzigdeVullingen);
                }
            }

            DhKozijnSessieFactory.Huidig().Errors.Trace($"Verwerk profielwijziging {plaatsing.ToepassingOmschrijving} in {((DateTime.Now - start).TotalMilliseconds).Afronden()} ms.");
        }

        /// <summary>
        /// Returns the layout string of the grid of the active segment of the current session's
        /// frame.
        /// </summary>
        public string GeefBasisGridBeschrijving()
        {
            return DhKozijnSessieFactory.Huidig().Kozijn.ActiefSegment.Grid.Indeling;
        }

        /// <summary>
        /// Builds one text entry per infill, keyed vulling0:, vulling1: and so on. A value has the
        /// form grid layout; type, shape and vent codes; movement; width x height; vent instance
        /// plus divisions. For example, an outward-rebated transparent fixed pane without a vent,
        /// 812.34 by 1500 clear, gives "UG-" as codes and "812.3x1500" as size.
        /// </summary>
        public DhStringMappings GeefBasisVullingBeschrijving()
        {
            DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();

            var mappings = new DhStringMappings();

            string vormString = "";
            string typeString = "";       // uitvoering
            string ventString = "";
            string verdelingString = "";
            string breedteString = "";
            string hoogteString = "";
            string roosString = "";

            // The code strings are declared outside the loop, so an infill that does not set a
            // part keeps the value from the previous infill. Division and vent id strings start
            // empty for every infill.
            int i = 0;
            foreach (DhKozijnVullingPlaatsing vulling in Vullingen)
            {
                // A failure on one infill is logged as an error and the loop continues; that
                // infill gets no entry.
                try
                {
                    verdelingString = "";
                    roosString = "";
                    // The format "0.#" keeps at most one decimal and drops a trailing zero: 812.34
                    // becomes "812.3" and 1500.0 becomes "1500".
                    breedteString = vulling.MaatInfo.DagBreedte.Value.ToString("0.#");
                    hoogteString = vulling.MaatInfo.DagHoogte.Value.ToString("0.#");

                    if (vulling is DhKozijnVullingVastPlaatsing vastplaatsing)
                    {
                        if (vastplaatsing.IsVerdeeld)
                        {
                            Size verdeling = vastplaatsing.mVerdeling;
                            // A division of 2 by 3 appends ";2:3". Fixed and turning infills that
                            // are divided set no type, shape or vent codes, so they reuse the
                            // codes of the infill before them.
                            verdelingString += string.Format(";{0}:{1}", verdeling.Width, verdeling.Height);
                        }
                        else
                        {
                            typeString = vastplaatsing.SponningType == DhKozijnVullingSponningTypeEnum.Buiten ? "U" : "I";
                            vormString = vastplaatsing.InbouwElement.IsDoorzichtig ? "G" : "P";
                            ventString = vastplaatsing.HeeftVentilatierooster ? "S" : "-";
                            // Ventilatierooster opties
                            if (ventString == "S" && vastplaatsing.Ventilatieroosters.Count > 0)
                            {
                                // Only the first vent grille is described, and only when the pane
                                // reports that it has one.
                                roosString = vastplaatsing.Ventilatieroosters[0].Ventilatierooster.Instantie.WriteWuidString();
                            }
                        }
                    }
                    else if (vulling is DhKozijnVullingDraaiPlaatsing draaiplaatsing)
                    {
                        if (draaiplaatsing.IsVerdeeld)
                        {
                            Size verdeling = draaiplaatsing.mVerdeling;
                            verdelingString += string.Format(";{0}:{1}", verdeling.Width, verdeling.Height);
                        }
                        else
                        {
                            typeString = draaiplaatsing.SponningType == DhKozijnVullingSponningTypeEnum.Buiten ? "U" : "I";
                            // R for a window and D for any other turning kind. The vent code is
                            // read from the inner fixed placement.
                            vormString = (draaiplaatsing.Vulling as DhKozijnVullingDraai).Soort == DhKozijnVullingDraaiSoortEnum.Raam ? "R" : "D";
                            ventString = (draaiplaatsing.InnerVullingPlaatsing as DhKozijnVullingVastPlaatsing).HeeftVentilatierooster ? "S" : "-";
                        }
                    }
                    else if (vulling is DhKozijnVullingRekkendeRechthoekPlaatsing rechthoekplaatsing)
                    {
                        if (rechthoekplaatsing.IsVerdeeld)
                        {
                            Size verdeling = rechthoekplaatsing.mVerdeling;
                            verdelingString += string.Format(";{0}:{1}", verdeling.Width, verdeling.Height);
                        }
                        if (rechthoekplaatsing.Rechthoek != null)
                        {
                            typeString = rechthoekplaatsing.SponningType == DhKozijnVullingSponningTypeEnum.Buiten ? "U" : "I";
                            // B for a door and X for any other kind. The vent code is always "-"
                            // here, and the instance string comes from the rectangle, not from a
                            // vent grille.
                            vormString = (rechthoekplaatsing.Vulling as DhKozijnVullingRekkendeRechthoek).Soort == DhKozijnVullingDraaiSoortEnum.Deur ? "B" : "X";
                            ventString = "-";
                            // Ventilatierooster opties
                            try
                            {
                                if (rechthoekplaatsing.Rechthoek.Instantie != null)
                                {
                                    roosString = rechthoekplaatsing.Rechthoek.Instantie.WriteWuidString();
                                }
                            }
                            catch (Exception) { roosString = "wuid?"; }
                        }
                    }
                    // A null grid face yields an empty first part, because string concatenation
                    // treats null as empty.
                    string value = (
                            vulling.GeefGridvlak()?.Indeling +
                            ";" + typeString + vormString + ventString + ";" + vulling.BewegingsKarakteristiek.ToString() + ";" +
                            breedteString + "x" + hoogteString + ";" +
                            roosString + verdelingString);

                    string key = $"vulling{i}:";
                    // The counter advances only after a value has been built, so an infill that
                    // throws leaves no gap in the key numbering.
                    ++i;

                    if (mappings.IndexOf(key) < 0)
                    {
                        mappings.Add(key, value);
                    }
                    else
                    {
                        mappings[key] = value;
                    }
                }
                catch (Exception ex)
                {
                    sessie.Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout,
                            "omschrijving", $"Fout: {ex}"));
                }
            }
            return mappings;
        }

        /// <summary>
        /// Adds the opening as a flat placement to both the 2.5D and the 3D model, with the grid
        /// and infill descriptions as text values and the overall width and height as parameters.
        /// The opening definition is added to the geometry even when no opening exists. Any
        /// exception is rethrown wrapped in DhKozijnException.
        /// </summary>
        private void VoegGatToe(DhGeGeometrie geo, DhGeTransformatie spiegel = null)
        {
            try
            {
                DhGe2DVlakvormigeDefinitie gatdef = this.MaakGatDefinitie();
                // The definition is looked up by its code and added only when missing, so repeated
                // calls do not add it twice.
                if (geo.ModelDefinities[gatdef.Code] == null)
                {
                    geo.ModelDefinities.Add(gatdef);
                }

                if (this.Gat == null)
                {
                    return;
                }

                DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();
                // The work is done on a copy, so mirroring never changes the opening held by this
                // view.
                DhGePolygoon gat = this.Gat.Copy() as DhGePolygoon;
                if (spiegel != null)
                {
                    DhGePunten punten = gat.PolylijnPunten;
                    spiegel.Transformeer(punten);
                    gat = new DhGePolygoon(punten);
                }

                // The polygon is placed on a flat base surface spanned by the X and Z directions.
                DhGeOppervlak oppervlak = new DhGeOppervlak(new DhGeBasisVlakPlat(DhGeRichting.XAs(), DhGeRichting.ZAs(), new DhGePunt()), gat);
                DhGe2DVlakvormigePlaatsing plaatsing = this.MaakGatPlaatsing(oppervlak);

                string gridStering = this.GeefBasisGridBeschrijving();
                plaatsing.ZetTekstWaarde("Grid", gridStering);

                // String volgorde van rijen: locatie;t;w;maat
                DhStringMappings vullings = this.GeefBasisVullingBeschrijving();
                foreach (DhStringMapping vulling in vullings)
                {
                    plaatsing.ZetTekstWaarde(vulling.Bron, vulling.Doel);
                }

                // The sizes come from the unmirrored opening; BreedteTotaal takes the bounding box
                // length and HoogteTotaal its height.
                DhGeBoundingBox bb = this.Gat.BoundingBox;
                double lengte = bb.Lengte;
                double hoogte = bb.Hoogte;

                DhGeParameter brdepar = new DhGeParameter("BreedteTotaal", LorsaLin.eItemWaardeType.DhDouble, lengte);
                DhGeParameter hghtepar = new DhGeParameter("HoogteTotaal", LorsaLin.eItemWaardeType.DhDouble, hoogte);
                geo.Parameters.Add(brdepar);
                geo.Parameters.Add(hghtepar);


                geo.Model2D5.Add(plaatsing);
                // The 3D model gets its own copy, so the two models do not share one placement
                // instance.
                geo.Model3D.Add(plaatsing.Copy() as DhGe2DVlakvormigePlaatsing);
            }
            catch (Exception ex)
            {
                throw new DhKozijnException("Kan gat niet toevoegen aan geometrie.", ex);
            }
        }

        /// <summary>
        /// Clears the cached total component and complete geometry so MaakGeometrieCompleet builds
        /// them afresh. Any exception is swallowed, so after a failed rebuild the cache can stay
        /// empty and no error reaches the caller.
        /// </summary>
        private void UpdateGeometrieCompleet()
        {
            try
            {
                mTotaalComponent = null;
                mGeometrieCompleet = null;

                this.MaakGeometrieCompleet();
            }
            catch
            { }
        }

        /// <summary>
        /// When a cut position changes, the complete geometry is rebuilt first, so subscribers to
        /// MaakGeometrieCompleted receive the edited 3D geometry only after the rebuild.
        /// </summary>
        private void mSnedenDoorsneden_SnedePositieVeranderd(object sender, DhKozijnSnedePositieVeranderdEventArgs e)
        {
            UpdateGeometrieCompleet();

            if (MaakGeometrieCompleted != null)
            {
                MaakGeometrieCompleted(this, new DhKozijnMaakGeometrieEventArgs(this.Geometrie3DBewerkt));
            }
        }

        /// <summary>
        /// Same flow as the section cut handler, for a cut position change in the floor plan.
        /// </summary>
        private void mSnedenPlattegrond_SnedePositieVeranderd(object sender, DhKozijnSnedePositieVeranderdEventArgs e)
        {
            UpdateGeometrieCompleet();

            if (MaakGeometrieCompleted != null)
            {
                MaakGeometrieCompleted(this, new DhKozijnMaakGeometrieEventArgs(this.Geometrie3DBewerkt));
            }
        }
    }
}
