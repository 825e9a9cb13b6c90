/*
 * Extension methods for the geometry classes that move segments to the XY plane, trim or extend
 * segments against other segments or polygons, add line placements to 2D and 3D models, copy
 * sections and the 2.5D model between geometry containers, and place text and dimension elements.
 * The polygon trimming overloads all end in the private InkortenVerlengen with out parameters,
 * which computes new endpoints under a temporary point tolerance and keeps the segment's original
 * direction. Exceptions raised while drawing lines or trimming against segments are caught and
 * added to the current session's error list instead of being rethrown.
 */
using System;
using System.Linq;
using System.Collections.Generic;

using TorleVel;
using DhGeometrie;
using DhOplosser;
using System.Drawing;
using DhObject;

namespace TelroRix
{
    /// <summary>
    /// Extensions voor de geometrie klassen (de deelpunten klassen zelf kunnen geen extensions hebben...)
    /// </summary>
    public static class DhGeometrieExtensions
    {
        /// <summary>
        /// Haal snede naar beneden (teken in XY vlak)
        /// </summary>
        /// <param name="segment"></param>
        /// <returns></returns>
        public static DhGeSegment MaakKozijnContour(this DhGeSegment segment)
        {
            // The translation is the negated z of the begin point, so the begin point lands at z
            // 0; for example a begin z of 1200 gives an offset of (0, 0, -1200). Every point
            // shifts by the same amount, so other points reach z 0 only if they share that z.
            var transformatieDownToXY = new DhGeTransformatie(new DhGePunt(0, 0, -segment.BeginPunt.z));
            // The transformation is applied to the result of Copy and not to the passed segment,
            // which keeps its original height.
            DhGeSegment contour = segment.Copy() as DhGeSegment;
            contour.Transformeer(transformatieDownToXY);
            return contour;
        }

        /// <summary>
        /// Removes every placement for which IsDraaiLijn is true; a null model is left alone and
        /// nothing happens.
        /// </summary>
        public static void VerwijderDraaiRichtingen(this DhGe2DModel Snede)
        {
            int ix = 0;
            if (Snede != null)
            {
                for (; ix < Snede.Count; ix++)
                {
                    DhGeModelPlaatsing mp = Snede[ix] as DhGeModelPlaatsing;
                    if (mp != null && DhKozijnGeometrieHelper.IsDraaiLijn(mp))
                    {
                        // After RemoveAt the next element moves down into index ix, so ix-- makes
                        // the loop's ix++ visit that index again; for example, lines at 3 and 4:
                        // removing 3 sets ix to 2, the loop goes to 3, which now holds the former
                        // 4, and it is removed as well.
                        Snede.RemoveAt(ix--);
                    }
                }
            }
        }

        public static void HackAfbeeldstijlenOpBCBManier(this DhGeGeometrie ContainerVan, DhModel model)
        {
            // BCB doet bij het afbeelden:
            //		- collectie afbeeldstijlen verzamelen
            //		- aan alle model definities in container afbeeldstijlen toewijzen
            var invalsHoek = new DhGeInvalshoek(DimensieType.Dimensie2D, KijkwijzeType.Aanzicht);
            // Display definitions are set for the elements of each model definition first, then
            // for the 3D model, all with the same 2D view angle.
            foreach (IDhGeModelDefinitie md in ContainerVan.ModelDefinities)
            {
                DhAfbeeldDefinitieBeheerder.BepaalAfbeeldDefinities(md.Elementen, ContainerVan, invalsHoek, model);
            }
            DhAfbeeldDefinitieBeheerder.BepaalAfbeeldDefinities(ContainerVan.Model3D, ContainerVan, invalsHoek, model);
        }



        /// <summary>
        /// Adds one line placement to the section: doorgetrokken selects the outer geometry,
        /// otherwise the inner one. A null section does nothing, and any exception is logged under
        /// "Draairichting" in the current session and not rethrown.
        /// </summary>
        public static void TekenLijn(this DhGe2DModel snede, DhGeGeometrie containerIn, bool doorgetrokken, DhGePolylijn polyLijn, string laagNaam)
        {
            if (snede == null)
                return;

            try
            {
                DhGeGeometrie addGeo = null;
                if (doorgetrokken)
                    addGeo = DhKozijnGeometrieHelper.GeefDraaiLijnBuiten();
                if (!doorgetrokken)
                    addGeo = DhKozijnGeometrieHelper.GeefDraaiLijnBinnen();

                // Only the first model definition is looked at; if it is not a 2D line definition,
                // nothing is merged or added.
                DhGe2DLijnvormigeDefinitie gDef = addGeo.ModelDefinities.OfType<IDhGeModelDefinitie>().
                    FirstOrDefault() as DhGe2DLijnvormigeDefinitie;

                if (gDef != null)
                {
                    // Definitions are merged into containerIn only when a usable definition was
                    // found, just before the placement that uses it is made.
                    containerIn.MergeDefinities(addGeo);
                    DhGe2DLijnvormigePlaatsing plaatsing = gDef.MaakPlaatsing() as DhGe2DLijnvormigePlaatsing;
                    plaatsing.Laag.Naam = laagNaam;
                    // The placement gets the result of Copy, not the caller's polyline instance.
                    plaatsing.Polylijn = polyLijn.Copy() as DhGePolylijn;
                    snede.Add(plaatsing);
                }
            }
            catch (Exception e)
            {
                DhKozijnSessieFactory.Huidig().Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, "Draairichting", e.Message));
            }
        }
        /// <summary>
        /// Adds two placements of the same polyline to the 3D model, one shifted to binnenZ and one
        /// to buitenZ; naarBuiten decides which line geometry goes to which depth. A null or empty
        /// polyline returns before anything is added.
        /// </summary>
        public static void TekenLijn(this DhGe3DModel model3D, bool naarBuiten, DhGeGeometrie containerIn, DhGePolylijn polyLijn, double binnenZ, double buitenZ)
        {
            try
            {

                if (polyLijn == null || polyLijn.Count == 0)
                    return;
                if (naarBuiten)
                    DhKozijnGeometrieHelper.GeefDraaiLijnBuiten();
                if (!naarBuiten)
                    DhKozijnGeometrieHelper.GeefDraaiLijnBinnen();

                // Default pairing for naarBuiten: the inner geometry at binnenZ and the outer at
                // buitenZ; the branch below swaps them.
                DhGeGeometrie teTekenen = DhKozijnGeometrieHelper.GeefDraaiLijnBinnen();
                DhGeGeometrie teTekenenAndere = DhKozijnGeometrieHelper.GeefDraaiLijnBuiten();

                if (!naarBuiten)
                {
                    teTekenen = DhKozijnGeometrieHelper.GeefDraaiLijnBuiten();
                    teTekenenAndere = DhKozijnGeometrieHelper.GeefDraaiLijnBinnen();
                }

                // draairichting invoegen (indien van toepassing)
                DhGe2DLijnvormigeDefinitie gDef = teTekenen.ModelDefinities.OfType<IDhGeModelDefinitie>().
                    FirstOrDefault() as DhGe2DLijnvormigeDefinitie;

                if (gDef != null)
                {
                    // definities overhalen en plaatsing maken en toevoegen

                    containerIn.MergeDefinities(teTekenen);
                    var tekening = gDef.MaakPlaatsing() as DhGe2DLijnvormigePlaatsing;
                    tekening.Laag = new DhGeLaag();
                    tekening.Laag.Naam = "0.7";
                    tekening.Polylijn = polyLijn.Copy() as DhGePolylijn;
                    // The polyline is turned a quarter turn (0.5 π) about the X axis and then
                    // shifted along Y by binnenZ, so the depth is expressed along Y; for example
                    // binnenZ 50 gives a shift of (0, 50, 0).
                    DhGeTransformatie tr = new DhGeTransformatie();
                    tr.RoteerX(0.5 * Math.PI);
                    DhGePunt pt = new DhGePunt(0, binnenZ, 0);
                    tr.Verplaats(pt);
                    tekening.Transformeer(tr);
                    tekening.HoogteInfo = new DhGeHoogteInfo(0, 0);
                    model3D.Add(tekening);

                }

                // draairichting invoegen (indien van toepassing)
                DhGe2DLijnvormigeDefinitie gDefAndere = teTekenenAndere.ModelDefinities.OfType<IDhGeModelDefinitie>().
                    FirstOrDefault() as DhGe2DLijnvormigeDefinitie;

                if (gDefAndere != null)
                {
                    // definities overhalen en plaatsing maken en toevoegen

                    containerIn.MergeDefinities(teTekenenAndere);
                    // Same steps as the first placement, but with the other geometry and a shift
                    // along Y of buitenZ instead of binnenZ.
                    var tekening = gDefAndere.MaakPlaatsing() as DhGe2DLijnvormigePlaatsing;
                    tekening.Laag = new DhGeLaag();
                    tekening.Laag.Naam = "0.7";
                    tekening.Polylijn = polyLijn.Copy() as DhGePolylijn;
                    DhGeTransformatie tr = new DhGeTransformatie();
                    tr.RoteerX(0.5 * Math.PI);
                    DhGePunt pt = new DhGePunt(0, buitenZ, 0);
                    tr.Verplaats(pt);
                    tekening.Transformeer(tr);
                    tekening.HoogteInfo = new DhGeHoogteInfo(0, 0);
                    model3D.Add(tekening);
                }
            }
            catch (Exception e)
            {
                DhKozijnSessieFactory.Huidig().Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, "Draairichting", e.Message));
            }
        }

        public static void Inkorten(this DhGeSegment segment, DhGePolygoon polygoon)
        {
            // Without a polygon the segment stays as it is.
            if (polygoon == null)
                return;

            // Passes magVerlengen false, so either end may be trimmed to the polygon but neither
            // end may be extended.
            segment.Inkorten(polygoon, false);
        }

        // Alleen samen met float tolerantie override gebruiken, dit is een harde intersect.
        public static void Inkorten(this DhGeSegment segment, DhGeSegment snij)
        {
            // Null input, or a segment cut with itself, leaves the segment untouched.
            if (segment == null || snij == null || segment == snij)
                return;

            // The 0.001 tolerance is in force only inside this using block, which covers the
            // intersection and the endpoint updates.
            using (var tolerantie = new DhGePuntTolerantieOverride(0.001))
            {
                var algebraischeSnede = segment.Snij(snij);
                for (int i = 0; i < algebraischeSnede.Count; i++)
                {
                    DhGePunt snijp = algebraischeSnede[i];
                    // Each intersection point replaces whichever endpoint is nearer to it, with
                    // ties going to the end point; only x and y are overwritten, so the endpoint
                    // keeps its z. With several points they are applied in order, and later points
                    // are compared against endpoints already moved.
                    if (segment.BeginPunt.Afstand(snijp) < segment.EindPunt.Afstand(snijp))
                    {
                        segment.BeginPunt.x = snijp.x;
                        segment.BeginPunt.y = snijp.y;
                    }
                    else
                    {
                        segment.EindPunt.x = snijp.x;
                        segment.EindPunt.y = snijp.y;
                    }
                }
            }
        }

        /// <summary>
        /// magVerlengen applies to both ends, while trimming is always allowed at both ends.
        /// </summary>
        public static void Inkorten(this DhGeSegment segment, DhGePolygoon polygoon, bool magVerlengen)
        {
            segment.InkortenVerlengen(polygoon, magVerlengen, magVerlengen, true, true);
        }

        /// <summary>
        /// The worker hands back the original endpoint for any end it does not change, so both
        /// endpoints are always reassigned.
        /// </summary>
        public static void InkortenVerlengen(this DhGeSegment segment, DhGePolygoon polygoon, bool magVerlengenBegin, bool magVerlengenEind, bool magInkortenBegin, bool magInkortenEind)
        {
            DhGePunt begin;
            DhGePunt eind;
            InkortenVerlengen(segment, polygoon, magVerlengenBegin, magVerlengenEind, magInkortenBegin, magInkortenEind, out begin, out eind);
            segment.BeginPunt = begin;
            segment.EindPunt = eind;
        }
        /// <summary>
        /// Intersects with the infinite line of snij and moves the nearer endpoint of s to the
        /// chosen point; with allebei, the opposite end of snij (its end for s's begin, its begin
        /// for s's end) moves there too, so both segments meet at one point.
        /// </summary>
        public static void InkortenVerlengen(this DhGeSegment s, DhGeSegment snij, bool allebei)
        {
            if (s == null || snij == null)
                return;

            // The override keeps DhGePunt.PuntTolerantie as its first value and passes 0.001 as
            // its second, for the duration of the using block.
            using (var tol = new DhGePuntTolerantieOverride(DhGePunt.PuntTolerantie, 0.001))
            {
                try
                {
                    DhGePunten s1 = s.SnijOneindig(snij);
                    if (s1.Count > 0)
                    {
                        // om te voorkomen dat de lijnstuk weghakt, als begin en eindpunt ergens in de muur liggen, 
                        // nemen we nu alleen de horizontaalpunt/verticaalpunt van de snijpunten.
                        var pt = s1.First();
                        // Starting at double.MaxValue makes the first candidate always win over
                        // the start value.
                        double checkut = double.MaxValue;
                        foreach (DhGePunt x in s1)
                        {
                            double afstbegin = s.BeginPunt.Afstand(x);
                            // A point equal to an endpoint is not a candidate for that endpoint
                            // but can still win for the other one; if every point is skipped, pt
                            // stays the first intersection.
                            if (!s.BeginPunt.Equals(x))
                                if (afstbegin < checkut)
                                {
                                    pt = x;
                                    checkut = afstbegin;
                                }
                            double afsteind = s.EindPunt.Afstand(x);
                            if (!s.EindPunt.Equals(x))
                                if (afsteind < checkut)
                                {
                                    pt = x;
                                    checkut = afsteind;
                                }
                        }
                        var ab = s.BeginPunt.Afstand(pt);
                        var ae = s.EindPunt.Afstand(pt);
                        // Example: s from (0,0) to (100,0) and pt at (105,0) gives ab 105 and ae
                        // 5, so EindPunt moves to pt and s grows by 5; equal distances also go to
                        // the end.
                        if (ab < ae)
                        {
                            s.BeginPunt = pt;
                            if (allebei)
                                snij.EindPunt = pt;
                        }
                        else
                        {
                            s.EindPunt = pt;
                            if (allebei)
                                snij.BeginPunt = pt;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The error records the segment and is added to the session list; it is not
                    // rethrown.
                    var e = new DhKozijnError(DhKozijnErrorEnum.Fout, "Runtime", ex.Message, "InkortenVerlengen", "DhGeometrieExtensions", s);
                    DhKozijnSessieFactory.Huidig().Errors.Add(e);
                }
            }
        }


        /// <summary>
        /// Snijd de muur op zijn zelf als vorige en volgende niet null zijn.
        /// </summary>
        /// <param name="s"></param>
        /// <param name="vorige"></param>
        /// <param name="volgende"></param>
        /// <returns></returns>
        public static int InkortenVerlengen(this DhGeSegment s, DhGeSegment vorige, DhGeSegment volgende)
        {
            // Counts the neighbours that gave an intersection, so the result is 0, 1 or 2; any
            // null argument returns 0 without changes.
            int aantalSnijdingen = 0;

            if (s == null || vorige == null || volgende == null)
                return 0;

            // Tolerance 1 here, much coarser than the 0.001 and 0.1 used by the other trimming
            // methods.
            using (var tol = new DhGePuntTolerantieOverride(1))
            {
                try
                {
                    {
                        // The previous segment only determines the begin point, which moves to the
                        // intersection nearest to it.
                        DhGePunten bv = s.SnijOneindig(vorige);
                        if (bv.Count > 0)
                        {
                            aantalSnijdingen++;
                            var pt = bv.First();
                            double checkut = double.MaxValue;
                            foreach (DhGePunt x in bv)
                            {
                                double afstbegin = s.BeginPunt.Afstand(x);
                                // Unlike the two-segment overload, a point equal to the begin
                                // point is not skipped, so an intersection already at the begin
                                // keeps it there.
                                if (afstbegin < checkut)
                                {
                                    pt = x;
                                    checkut = afstbegin;
                                }
                            }
                            s.BeginPunt = pt;
                        }
                    }
                    {
                        // The next segment only determines the end point, chosen as the
                        // intersection nearest to the current end.
                        DhGePunten ev = s.SnijOneindig(volgende);
                        if (ev.Count > 0)
                        {
                            aantalSnijdingen++;
                            var pt = ev.First();
                            double checkut = double.MaxValue;
                            foreach (DhGePunt x in ev)
                            {
                                double afsteind = s.EindPunt.Afstand(x);
                                if (afsteind < checkut)
                                {
                                    pt = x;
                                    checkut = afsteind;
                                }
                            }
                            s.EindPunt = pt;
                        }
                    }
                }
                catch (Exception ex)
                {
                    var e = new DhKozijnError(DhKozijnErrorEnum.Fout, "Runtime", ex.Message, "InkortenVerlengen", "DhGeometrieExtensions", s);
                    DhKozijnSessieFactory.Huidig().Errors.Add(e);
                }
            }
            // After an exception, the count reflects only the intersections found before it.
            return aantalSnijdingen;
        }

        public static void Verlengen(this DhGeSegment segment, DhGePolygoon polygoon, bool magInkorten)
        {
            // Extension is always allowed at both ends; trimming only when magInkorten is true.
            segment.InkortenVerlengen(polygoon, true, true, magInkorten, magInkorten);
        }


        /// <summary>
        /// Moves the begin point forward along the start direction by verschilBegin and the end
        /// point back along the end direction by verschilEind; for a straight (0,0)–(100,0), values
        /// 10 and 5 give (10,0)–(95,0), and negative values extend instead.
        /// </summary>
        public static void Inkorten(this DhGeSegment segment, double verschilBegin, double verschilEind)
        {

            // vooraan
            var richting = segment.GeefStartRichting();
            // Normalising makes the shift exactly verschilBegin long, whatever the length of the
            // direction vector.
            richting.Normaliseer();
            richting *= verschilBegin;
            var beginpunt = segment.BeginPunt + richting;

            // achteraan
            var achterRichting = segment.GeefEindRichting();
            achterRichting.Normaliseer();
            // The end direction points along the segment, so a positive verschilEind must move
            // against it to shorten.
            achterRichting *= -verschilEind; // let op, negatief van verschuiving 
            var eindPunt = segment.EindPunt + achterRichting;

            // opslaan
            segment.BeginPunt = beginpunt;
            // Both points are stored only after both directions are computed, so the end direction
            // comes from the unchanged segment.
            segment.EindPunt = eindPunt;
        }

        /// <summary>
        /// Adds modellen[i] for every index into a new list, so LINQ can be used on the models.
        /// </summary>
        public static List<DhGe2DModel> ToList(this DhGe2DModellen modellen)
        {
            List<DhGe2DModel> model2DList = new List<DhGe2DModel>();
            for (int i = 0; i < modellen.Count; i++)
            {
                model2DList.Add(modellen[i]);
            }
            return model2DList;
        }

        public static void Modellen2DEn3DToevoegen(this DhGeGeometrie GeoUitvoer, DhGeGeometrie geoContainer)
        {
            foreach (DhGe2DModel snede in geoContainer.Snedes.ToList())
            {
                // Names are compared after ToLower, so "Snede A" and "snede a" match; only the
                // first match is used.
                DhGe2DModel SnedeUitvoer = GeoUitvoer.Snedes.ToList().Where(c => c.SnedeNaam.ToLower() == snede.SnedeNaam.ToLower()).FirstOrDefault();
                // Whether the section is new must be captured before SnedeUitvoer is replaced by
                // the elementless copy.
                var flag = (SnedeUitvoer == null);
                SnedeUitvoer = SnedeUitvoer == null ? snede.CopyElementloos() as DhGe2DModel : SnedeUitvoer;
                for (int i = 0; i < snede.Count; i++)
                {
                    // Kopieer ook alle elementen.
                    SnedeUitvoer.Add(snede[i].Copy() as DhGeElement);
                }
                // A new section is added to the output only after it has been filled with the
                // element copies.
                if (flag)
                {
                    GeoUitvoer.Snedes.Add(SnedeUitvoer);
                }
            }

            // 2d5 gedeelte
            // houdt nu alleen rekening met 1 model.
            GeoUitvoer.Model2D5 = GeoUitvoer.Model2D5 == null ? geoContainer.Model2D5.CopyElementloos() as DhGe3DModel : GeoUitvoer.Model2D5;
            // Element copies are appended, so existing 2.5D elements in GeoUitvoer stay and come
            // first.
            for (int i = 0; i < geoContainer.Model2D5.Count; i++)
            {
                GeoUitvoer.Model2D5.Add(geoContainer.Model2D5[i].Copy() as DhGeElement);
            }
        }


        /// <summary>
        /// Kopieer de modellen van een geometrie container als elementloze clone.
        /// </summary>
        public static void CopieerModellenElementLoos(this DhGeGeometrie CodeContainer, DhGeGeometrie ContainerVan)
        {
            // Model2D5 is replaced, but sections are appended, so sections already in
            // CodeContainer stay and a second call adds each section again.
            CodeContainer.Model2D5 = ContainerVan.Model2D5.CopyElementloos() as DhGe3DModel;
            for (int i = 0; i < ContainerVan.Snedes.Count; i++)
            {
                CodeContainer.Snedes.Add(ContainerVan.Snedes[i].CopyElementloos() as DhGe2DModel);
            }
        }

        /// <summary>
        /// Wraps the layer name in a new DhGeLaag and adds the text with no linked id.
        /// </summary>
        public static DhGeTekstElement PlaatsTekst(this DhGe2DModel Snede, string tekst, DhGePunt punt, string laag, DhGeSchaalSet schaalset, bool rechtsuitlijnen)
        {
            var laagOb = new DhGeLaag(laag);
            return Snede.PlaatsTekst(tekst, punt, laagOb, schaalset, rechtsuitlijnen);
        }

        public static DhGeTekstElement PlaatsTekst(this DhGe2DModel Snede, string tekst, DhGePunt punt,
            DhGeLaag laag, DhGeSchaalSet schaalset, bool rechtsuitlijnen)
        {
            // Ordinary text is linked to Guid.Empty; PlaatsMerkTekst passes ID_MERK_TEKST instead.
            return Snede.PlaatsTekst(tekst, punt, laag, schaalset, rechtsuitlijnen, Guid.Empty);
        }

        private static DhGeTekstElement PlaatsTekst(this DhGe2DModel Snede, string tekst, DhGePunt punt,
            DhGeLaag laag, DhGeSchaalSet schaalset, bool rechtsuitlijnen, Guid koppelId)
        {
            // Null or empty text becomes a single space; other text is trimmed, so whitespace-only
            // text ends up empty rather than a space.
            if (string.IsNullOrEmpty(tekst))
            {
                tekst = " ";
            }
            else
            {
                tekst = tekst.Trim();
            }

            var tekstElement = new DhGeTekstElement(tekst, punt);
            tekstElement.KoppelId = new DhGeObjectId(koppelId);

            if (rechtsuitlijnen)
                tekstElement.HorizontaleUitlijning = DhGeHorizontaleUitlijning.Rechts;

            tekstElement.TekstStijl.FontNaam = "Arial";
            // Converts 80 points to millimetres: 80 / 72 × 25.4 ≈ 28.22 mm, the same point-to-mm
            // conversion used in TekenMaatLijn.
            tekstElement.TekstStijl.HoogteInMm = 80.0 / 72 * 25.4;
            tekstElement.TekstStijl.AchtergrondWissen = true;
            tekstElement.Laag = laag;

            // Default Model. De laag aanpassen naar de juiste laag als DhGe2DModel.SnedeVlak = Bovenaanzicht
            if (DhGe2DModel.BasisVlakNaarSnede(Snede.SnedeVlak) == SnedeType.BovenAanzicht && laag.Naam == "117.3")
            {
                var nieuweLaag = "117.4";
                tekstElement.Laag = new DhGeLaag(nieuweLaag);
            }
            tekstElement.SchaalSet = schaalset;
            tekstElement.WeergaveStatus = WeergaveStatusType.Informatief;

            // Text of exactly two space-separated parts whose first part parses as a Guid becomes
            // Verplicht instead of Informatief; the single-space default splits into two empty
            // parts, which do not parse, so it stays Informatief.
            var vieropee = tekst.Split(' ');

            Guid result;
            if (vieropee.Length == 2 && Guid.TryParse(vieropee.FirstOrDefault(), out result))
            {
                // Dangerous, modificatie!
                tekstElement.WeergaveStatus = WeergaveStatusType.Verplicht;
            }

            // Text is appended to the end of the section, while dimension lines are inserted at
            // the front.
            Snede.Add(tekstElement);
            return tekstElement;
        }

        public static DhGeTekstElement PlaatsMerkTekst(this DhGe2DModel Snede, string merk, DhGePunt punt,
            DhGeLaag laag, DhGeSchaalSet schaalset, bool rechtsuitlijnen = false)
        {
            // Same as ordinary text, except the element is linked to ID_MERK_TEKST; alignment is
            // left unless asked otherwise.
            return Snede.PlaatsTekst(merk, punt, laag, schaalset, rechtsuitlijnen, DhKozijnGeometrieHelper.ID_MERK_TEKST);
        }

        public static DhGeMaatElement TekenMaatLijn(this DhGe2DModel Snede, List<DhGePunt> Punten, DhGeRichting Richting, DhGeRichting Normaal, string laag, DhGeSchaalSet schaalset)
        {
            DhGePunten punten = new DhGePunten();
            foreach (DhGePunt x in Punten)
            {
                punten.Add(x);
            }
            // A 12-point Arial font gives a text height of 12 × 25.4 / 72 ≈ 4.23 mm in the
            // overload below.
            Font lettertype = new Font("Arial", 12);
            return Snede.TekenMaatLijn(punten, Richting, Normaal, lettertype, new DhGeLaag(laag), schaalset);
        }

        public static DhGeMaatElement TekenMaatLijn(this DhGe2DModel Snede, DhGePunten Punten, DhGeRichting Richting, DhGeRichting Normaal, Font lettertype, DhGeLaag laag, DhGeSchaalSet schaalset)
        {
            // Fewer than two points, or a context that disables dimensions, returns null with
            // nothing added, so callers must allow null.
            if (Punten.Count < 2)
                return null;

            // We maken null omdat dimensie niet wordt aangemaakt.
            var context = DhKozijnModuleContext.Top();
            // Without a context, dimensions are created.
            if (context != null && !context.CreateDimensions)
                return null;

            // The first point is passed to the constructor along with the direction and normal,
            // then every point, the first included, is added in order.
            DhGeMaatElement maatLijn = new DhGeMaatElement(Punten[0], Richting, Normaal);
            for (int ix = 0; ix < Punten.Count; ix++)
            {
                maatLijn.Add(Punten[ix]);
            }

            DhGeSchaalLijnStijl schaallijnStijl = new DhGeSchaalLijnStijl();
            schaallijnStijl.Kleur = Color.FromArgb(255, 0, 0, 128);
            schaallijnStijl.Dikte = 0.13;
            schaallijnStijl.SchaalSet = schaalset;
            maatLijn.Laag = laag;
            // The dimension line gets a copy of the style with a colour of 255, 0, 0, 128 passed
            // to FromArgb, thickness 0.13 and the scale set.
            var maatlijnStijl = schaallijnStijl.Copy() as DhGeSchaalLijnStijl;
            maatLijn.MaatlijnStijl.Add(maatlijnStijl);
            maatLijn.TekstStijl.FontNaam = lettertype.Name;
            // Example: the 12-point font gives 12 × 25.4 / 72 ≈ 4.23 mm.
            maatLijn.TekstStijl.HoogteInMm = lettertype.SizeInPoints * (25.4 / 72); // 72 = DPI standaard.
            maatLijn.TekstStijl.RegelAfstand = 1.0;
            maatLijn.Laag = laag;

            maatLijn.SchaalSet = schaalset;
            maatLijn.WeergaveStatus = WeergaveStatusType.Informatief;
            // Inserting at index 0 shifts every existing element of the section up by one
            // position.
            Snede.Insert(0, maatLijn); // lager plaatsen anders aanhef 
            return maatLijn;
        }


        // Intern
        private static void InkortenVerlengen(DhGeSegment segment, DhGePolygoon polygoon,
            bool magVerlengenBegin, bool magVerlengenEind, bool magInkortenBegin, bool magInkortenEind,
            out DhGePunt begin, out DhGePunt eind)
        {
            // Null serves as the "no new point" marker; any end still null at the end falls back
            // to the original endpoint.
            begin = null;
            eind = null;

            // We willen de draairichting behouden.
            DhGeRichting oudeRichting = segment.GeefStartRichting(); 

            // Without a polygon both original endpoints are returned unchanged.
            if (polygoon == null)
            {
                begin = segment.BeginPunt;
                eind = segment.EindPunt;
                return;
            }

            // The z shift is applied to the result of Copy, not to the caller's polygon.
            DhGePolygoon g = polygoon.Copy() as DhGePolygoon;
            // The height comes from the begin point of the polygon's first element only; for
            // example polygon z 0 and segment z 300 gives verschilZ -300, and the polygon is
            // shifted up by 300.
            double verschilZ = g[0].BeginPunt.z - segment.BeginPunt.z;
            if (verschilZ != 0)
            {
                // Polygoon is @ 0.
                DhGeTransformatie tr = new DhGeTransformatie();
                DhGePunt ptS = new DhGePunt(0, 0, -verschilZ);
                tr.Verplaats(ptS);
                g.Transformeer(tr);
            }

            // 0,1 tolerantie. Als later de tolerantie verandert, moet dit opnieuw gekeken worden.
            using (var t = new DhGePuntTolerantieOverride(0.1))
            {
                // Intersections of the polygon with the segment's infinite line, computed under a
                // 0.1 tolerance that lasts only for this block.
                var snijpunten = g.SnijOneindig(segment);
                // With two intersections, the smallest of the four endpoint distances decides the
                // pairing. Example: segment (0,0)–(100,0), points (-5,0) and (90,0): distances 5,
                // 90, 105, 10; the minimum 5 is afstb0, so begin is point 0 and end is point 1.
                if (snijpunten.Count == 2) // beide langs?
                {
                    // In plaats van een null van verticaal en horizontaal te controleren, controleren we
                    // het snijpunt met de te laagste afstand.
                    List<double> lijstAfstanden = new List<double>();
                    double afstb0 = segment.BeginPunt.Afstand(snijpunten[0]);
                    lijstAfstanden.Add(afstb0);

                    double afstb1 = segment.BeginPunt.Afstand(snijpunten[1]);
                    lijstAfstanden.Add(afstb1);

                    double afste0 = segment.EindPunt.Afstand(snijpunten[0]);
                    lijstAfstanden.Add(afste0);

                    double afste1 = segment.EindPunt.Afstand(snijpunten[1]);
                    lijstAfstanden.Add(afste1);

                    double minimumTolerantie = 0.1;

                    double minimumAfstand = lijstAfstanden.Min();
                    // The first branch is tested first, so if the minimum matches within 0.1 in
                    // both branches, point 0 becomes the begin.
                    if (minimumAfstand.EqualsMetTolerantie(afstb0, minimumTolerantie) ||
                        minimumAfstand.EqualsMetTolerantie(afste1, minimumTolerantie))
                    {
                        begin = snijpunten[0];
                        eind = snijpunten[1];
                    }
                    else if (minimumAfstand.EqualsMetTolerantie(afstb1, minimumTolerantie) ||
                        minimumAfstand.EqualsMetTolerantie(afste0, minimumTolerantie))
                    {
                        begin = snijpunten[1];
                        eind = snijpunten[0];
                    }
                }
                else if (snijpunten.Count > 0)
                {
                    // een vertikaal
                    double afstb = segment.BeginPunt.Afstand(snijpunten[0]);
                    double afste = segment.EindPunt.Afstand(snijpunten[0]);

                    // With a single intersection, only the nearer endpoint moves; equal distances
                    // move the end.
                    if (afstb < afste)
                        begin = snijpunten[0];
                    else
                        eind = snijpunten[0];
                }

                // A point on the existing segment means trimming and is governed by
                // magInkortenBegin, and a point off it means extension and is governed by
                // magVerlengenBegin; a point that is not allowed becomes null.
                if(begin != null)
                {
                    if(segment.PuntOp(begin))
                    {
                        if (!magInkortenBegin)
                            begin = null;
                    }
                    else
                    {
                        if (!magVerlengenBegin)
                        {
                            begin = null;
                        }
                    }
                }                
                // Same rule for the end, using magInkortenEind and magVerlengenEind.
                if (eind != null)
                {
                    if (segment.PuntOp(eind))
                    {
                        if (!magInkortenEind)
                            eind = null;
                    }
                    else
                    {
                        if (!magVerlengenEind)
                        {
                            eind = null;
                        }
                    }
                }
                   

                // anders origineel
                if (begin == null)
                    begin = segment.BeginPunt;
                // An end with no allowed new point keeps its original position.
                if (eind == null)
                    eind = segment.EindPunt;

                // If the new begin-to-end direction points against the original start direction
                // (negative dot product), the points are swapped so the segment keeps its
                // orientation, for example when the pairing put the begin near the original end.
                var richting = new DhGeRichting(begin, eind);
                if (richting.InProduct(oudeRichting) < 0.0)
                {
                    // We moeten de draairichting aanpassen.
                    var tmp = begin;
                    begin = eind;
                    eind = tmp;
                }
                
            }
        }
    }
}
