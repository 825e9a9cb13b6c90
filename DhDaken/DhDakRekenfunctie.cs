/*
 * Computes a roof from a ground outline and per-side settings, then exposes the result as faces,
 * solids, a clipping volume and labelled node lines. Each side of the outline becomes a chain of
 * planes, an outer overhang plane followed by one or more slope planes linked through mNext.
 * CalculateFaces traces the lines where neighbouring chains meet and merges those edge lists as
 * they close. Bereken is the entry point: it resets cached results and calls CalculateRoof, which
 * builds the top faces, optionally rescales heights to a maximum ridge height and builds again,
 * then derives the bottom faces by copying the top planes shifted back by their thickness. The
 * face, edge and DhDakVlak lists are shared state written there and read by the properties, so
 * Model3D, AfknipVolume, BasisVlakken and the KnoopLijnen properties depend on Bereken having run
 * first. DakObject.Randen must line up by index with the outline's segments, which the constructor
 * taking a ground surface sets up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DhGeometrie;

namespace DhDaken
{
    ///<Summary>
    /// Deze klasse bevat de rekenfunctionaliteit voor het opvragen van de parameters voor een dak.
    ///</Summary>

    public class DhDakRekenfunctie
    {
        /// <summary>
        /// Oppervlak stays null with this constructor, so Bereken returns false until a ground
        /// surface is assigned; Randen is used as it is on the DakObject, and a ridge limit of 0
        /// with the flag off means no height rescaling.
        /// </summary>
        public DhDakRekenfunctie(DhDakObject dakObject)
        {
            mMaxNokHoogte = 0;
            bMaxNokHoogteSet = false;
            OverstekNegeren = false;
            DakObject = dakObject;
        }
        /// <summary>
        /// When true, createFaces passes an overhang of 0 for every side instead of the side's own
        /// overhang or the roof default; gutter height and slopes are still applied.
        /// </summary>
        public bool OverstekNegeren { get; set; }
        /// <summary>
        /// Sign of the ground outline orientation from TekenRichting, set at the start of
        /// CalculateFaces: +1, -1, or 0 for zero signed area. MaakVlakkenVoorZijde multiplies each
        /// side direction by it and intersectWith receives it. In CalculateRoof createFaces runs
        /// before CalculateFaces, so the first createFaces of a run uses the value left by an
        /// earlier run, initially 1.
        /// </summary>
        public int mTekDir = 1;
        /// <summary>
        /// Builds one fresh voetlijn per outline segment, carries the settings of each preset rand
        /// over to the fresh one it IsGelijkAan, and then replaces Randen with the fresh list.
        /// Presets that match no segment are dropped, so afterwards Randen[i] always corresponds to
        /// segment i of the outline. The ridge limit starts at -1 with the flag off, so no limit
        /// applies until ZetMaximaleNokhoogte or Bereken turns it on.
        /// </summary>
        public DhDakRekenfunctie(DhDakObject dakObject, DhGeOppervlak grondVlak)
        {
            mMaxNokHoogte = -1;
            bMaxNokHoogteSet = false;
            OverstekNegeren = false;
            DakObject = dakObject;
            Oppervlak = grondVlak;
            // MaakRoofSiteData calls DraaiOm on the outline when its Tekenrichting is -1 before
            // reading segments, so side numbers follow the outline after that reversal.
            var oLijst = MaakRoofSiteData(grondVlak);
            // Vooraf gezette randen alleen overnemen als de vorm overeenkomt
            if (DakObject.Randen != null && DakObject.Randen.Count > 0)
            {
                foreach (var voorafGezet in DakObject.Randen)
                {
                    // Only the first matching fresh rand receives the copy; the null-conditional
                    // call skips presets that match none.
                    var site = oLijst.Where(d => d.IsGelijkAan(voorafGezet)).FirstOrDefault();
                    site?.KopieerVan(voorafGezet);
                }
            }
            DakObject.Randen = oLijst;
        }

        public DhDakObject DakObject { get; private set; }

        public double HoogteFactor { get; set; }

        public DhGeOppervlak Oppervlak { get; set; }

        /// <summary>
        /// Zero switches the limit off; any other value, negatives included, switches it on, after
        /// which CalculateRoof rescales the slopes so the measured ridge height becomes h. Bereken
        /// overrides this with DakObject.NokHoogte when that is set.
        /// </summary>
        public void ZetMaximaleNokhoogte(double h)
        {
            mMaxNokHoogte = h;
            if (mMaxNokHoogte != 0)
            {
                bMaxNokHoogteSet = true;
            }
            else
            {
                bMaxNokHoogteSet = false;
            }
        }
        // Hulpfunctie voor offset-commando
        public bool Offset(int zijdeNummer, double offsetAfstand)
        {
            // Eerst nakijken of deze zijde bestaat
            if (DakObject.Randen.Where(d => d.ZijdeNummer == zijdeNummer).Count() == 0)
            {
                // Returns false without changing anything when no rand carries this side number.
                return false;
            }

            // Controleren of het grondvlak er is
            if (Oppervlak == null)
            {
                // Offset needs the ground surface from the second constructor or a later
                // assignment; without it nothing is moved.
                return false;
            }

            // Controleren of het grondvlak en de zijde er is
            if (Oppervlak.Buitenkant.Segmenten[zijdeNummer] == null)
            {
                return false;
            }

            // Only used for its Count: the offset list gets one entry per element of the outline,
            // all 0 except the chosen side.
            var grondvlakNew = Oppervlak.Buitenkant;

            // Maak offset vlakken
            List<double> ofslist = new List<double>();
            for (int i = 0; i < grondvlakNew.Count; i++)
            {
                ofslist.Add(0);
            }
            // Example: a rectangle with four sides, side 2 and offset 500 gives [0, 0, 500, 0], so
            // only side 2 gets a nonzero distance passed to MaakOffset.
            ofslist[zijdeNummer] = offsetAfstand;
            // The outline is replaced by a new polygon built from MaakOffset along the Z axis; the
            // rands below are then rewritten from this new outline.
            Oppervlak.Buitenkant = new DhGePolygoon(Oppervlak.Buitenkant.MaakOffset(DhGeRichting.ZAs(), ofslist));
            var nieuweBuitenkant = Oppervlak.Buitenkant;

            // De randen van het dakobject bijwerken met de nieuwe zijden
            for (int i = 0; i < nieuweBuitenkant.Segmenten.Count; i++)
            {
                // Randen is indexed by segment position, so this relies on the new outline having
                // as many segments as Randen, in the same order. Side numbers, slopes and other
                // settings on each rand are kept; only end points, and for arcs the bulge, are
                // rewritten.
                DhGeSegment dgeSegment = nieuweBuitenkant.Segmenten[i];

                if (dgeSegment is DhGeLijnSegment)
                {
                    // Straight segment: only the begin and end points are copied to the rand.
                    DhGeLijnSegment dgeLijnsegment = dgeSegment as DhGeLijnSegment;

                    DakObject.Randen[i].BeginPunt = dgeLijnsegment.BeginPunt;
                    DakObject.Randen[i].EindPunt = dgeLijnsegment.EindPunt;
                }
                else
                {
                    // Arc segment: end points are copied and the bulge is recomputed from the
                    // arc's middle point with arcBulge2, the same way MaakRoofSiteData derives it.
                    DhGeBoogSegment dgeBoogsegment = dgeSegment as DhGeBoogSegment;
                    DakObject.Randen[i].BeginPunt = dgeBoogsegment.BeginPunt;
                    DakObject.Randen[i].EindPunt = dgeBoogsegment.EindPunt;

                    // Vlakboog in bulge omzetten
                    double bulge = DhDakUtils.arcBulge2(DakObject.Randen[i].BeginPunt, DakObject.Randen[i].EindPunt,
                                          dgeBoogsegment.MiddelPunt);
                    DakObject.Randen[i].Bulge = bulge;
                }
            }

            // True means the outline and rands were updated; the roof itself is not recalculated
            // until Bereken is called again.
            return true;
        }

        /// <summary>
        /// Validates the inputs, rebuilds all result lists and runs CalculateRoof. Returns true
        /// only when at least one visible, normal bottom face with three or more points was
        /// produced; the same value is kept for BerekeningGelukt.
        /// </summary>
        public bool Bereken()
        {
            // Clearing the cached clipping volume and 3D model forces AfknipVolume and Model3D to
            // rebuild from this calculation instead of returning results from an earlier one.
            mGelukt = false;
            mAfknipVolume = null;
            mModel3D = null;

            if (DakObject == null)
            {
                // Each early return leaves mGelukt false and the result lists from the previous
                // run untouched.
                return false;
            }
            if (Oppervlak == null)
            {
                return false;
            }
            if (DakObject.Randen == null)
            {
                return false;
            }
            if (Oppervlak.Buitenkant.Count == 0)
            {
                return false;
            }

            // A ridge height stored on the DakObject overrides one set earlier with
            // ZetMaximaleNokhoogte; when the DakObject has none, the earlier value stays in
            // effect.
            if (DakObject.NokHoogteGezet())
            {
                ZetMaximaleNokhoogte(DakObject.NokHoogte.Value);
            }

            // New list instances each run, so a caller still holding a list from Dakvlakken or
            // DakvlakkenBoven keeps the old results, and CalculateRoof can append without
            // duplicates.
            mResultaatVlakken = new List<DhDakVlak>();
            m3DVlakkenOnder = new List<DhDakVlak>();
            m3DVlakkenBoven = new List<DhDakVlak>();
            m3DVlakkenOnderHidden = new List<DhDakVlak>();
            m3DVlakkenBovenHidden = new List<DhDakVlak>();
            m3DWandvlakBuiten = new List<DhDakVlak>();
            m3DWandvlakBinnen = new List<DhDakVlak>();

            CalculateRoof();

            // Success is judged on the visible bottom faces; the visible top faces then each get
            // MakeBottomLeftPointStartPoint so their point order starts at the corner that method
            // picks.
            if (mResultaatVlakken.Count > 0)
            {
                foreach (DhDakVlak vlak in DakvlakkenBoven)
                {
                    vlak.MakeBottomLeftPointStartPoint();
                }
                mGelukt = true;
            }

            return mGelukt;
        }

        /// <summary>
        /// Lazily builds and caches the volume above the roof: one prism per visible top face,
        /// clipped by that face's plane, united with the roof solids from Model3D into a single
        /// element. The cache lives until the next Bereken; before the first Bereken the face lists
        /// are null.
        /// </summary>
        public List<DhGeMassiefElement> AfknipVolume
        {
            get
            {
                if (mAfknipVolume == null)
                {
                    DhGeBasisVlakPlat basisvlak = new DhGeBasisVlakPlat(DhGeRichting.ZAs(), new DhGePunt(0, 0, 0));
                    List<DhGeMassiefElement> resultaat = new List<DhGeMassiefElement>();

                    // The box used for clipping is a square of ±100000 in x and y, extruded 100000
                    // upward from a base moved to z = 1000.
                    int lengteBreedte = 100000;

                    DhGeTransformatie transformatieBegin = new DhGeTransformatie();
                    DhGeRichting richtingHoog = DhGeRichting.ZAs();
                    // The rotation goes from the Z axis to the same Z axis; the translation of
                    // werkPunt along Z then places the box base at z = 1000.
                    transformatieBegin.RoteerRelatief(DhGeRichting.ZAs(), richtingHoog);
                    int werkPunt = 1000;
                    transformatieBegin.Verplaats(richtingHoog * werkPunt);

                    List<DhGePunt> afknipPolygonPunten = new List<DhGePunt>();
                    afknipPolygonPunten.Add(new DhGePunt(-lengteBreedte, -lengteBreedte, 0));
                    afknipPolygonPunten.Add(new DhGePunt(lengteBreedte, -lengteBreedte, 0));
                    afknipPolygonPunten.Add(new DhGePunt(lengteBreedte, lengteBreedte, 0));
                    afknipPolygonPunten.Add(new DhGePunt(-lengteBreedte, lengteBreedte, 0));
                    DhGePolygoon afknipPolygon = new DhGePolygoon(afknipPolygonPunten);

                    DhGeExtrudedPolygon bolletje = new DhGeExtrudedPolygon(afknipPolygon, lengteBreedte, transformatieBegin);

                    // Prism height is the largest BoundingBox.Diepte among the visible top faces
                    // plus 300. Example: faces with Diepte 2500 and 3100 give prisms 3400 high.
                    double maxhoogte = 0;
                    foreach (DhDakVlak vlak in m3DVlakkenBoven)
                    {
                        if (vlak.Oppervlak.BoundingBox.Diepte > maxhoogte)
                        {
                            maxhoogte = vlak.Oppervlak.BoundingBox.Diepte;
                        }
                    }
                    maxhoogte += 300;

                    foreach (DhDakVlak vlak in m3DVlakkenBoven)
                    {
                        // The face outline is taken to global coordinates, projected along Z onto
                        // the z = 0 plane and extruded, giving a vertical prism under the face's
                        // footprint.
                        DhGePolygoon bovenkant = new DhGePolygoon(vlak.Oppervlak.Buitenkant);
                        bovenkant = vlak.Oppervlak.BasisVlak.TransformeerNaarGlobaal(bovenkant);

                        DhGePolygoon neerwaarts = bovenkant.Projecteer(basisvlak, DhGeRichting.ZAs());
                        DhGeExtrudedPolygon neerwaarts3D = new DhGeExtrudedPolygon(neerwaarts, maxhoogte);

                        // Start met het vlak in de oorsprong
                        DhGeTransformatie transformatie = new DhGeTransformatie();
                        // The prism is moved so its start point is at the origin, which places it
                        // inside the ±100000 footprint of the box during the clip wherever the
                        // roof lies; the inverse below moves it back.
                        transformatie.Verplaats(-neerwaarts.GeefStartPunt());
                        neerwaarts3D.Transformeer(transformatie);

                        // Dit is het basis object
                        DhGeMassiefElement afknipObject = new DhGeMassiefElement(new DhGeSchaalSet(true));
                        afknipObject.Vorm = neerwaarts3D;
                        afknipObject.AfbeeldenIn3D = true;

                        DhGeRDFEngineConcept werkres = null;
                        DhGeMassiefElement uitvoerElement = null;
                        // The clip gets a copy of the prism, the reversed face normal and the
                        // large box, so afknipObject.Vorm itself is not changed by the operation.
                        werkres = new DhGeClippingOperation(0, -new DhGeRichting(vlak.Normaal), false,
                            afknipObject.Vorm.Copy() as DhGeRDFEngineConcept, bolletje);
                        if (werkres != null)
                        {
                            uitvoerElement = new DhGeMassiefElement(afknipObject, afknipObject.AfbeeldInfo);
                            uitvoerElement.HoogteInfo = null;
                            uitvoerElement.Vorm = werkres;
                        }
                        else
                        {
                            uitvoerElement = afknipObject;
                        }

                        // Transformeer nu eerst terug naar de oorsprong van het dakobject en dan v.w.b. hoogtes
                        uitvoerElement.Transformeer(transformatie.Inverteer());
                        DhGeTransformatie transf = new DhGeTransformatie();
                        transf.Verplaats(new DhGePunt(0, 0, vlak.Oppervlak.BoundingBox.ZMin));
                        uitvoerElement.Transformeer(transf);

                        resultaat.Add(uitvoerElement);
                    }

                    // Reading Model3D builds the roof solids if they are not cached yet; copies
                    // are added so the union below does not alter the cached Model3D elements.
                    foreach (var element in this.Model3D)
                    {
                        // Ook de 3D elementen van het dak zelf toevoegen
                        DhGeMassiefElement element3d = element as DhGeMassiefElement;
                        if (element3d != null)
                        {
                            resultaat.Add(element3d.Copy() as DhGeMassiefElement);
                        }
                    }

                    // The union folds from the left, ((e0 ∪ e1) ∪ e2) and so on, then the list is
                    // replaced by one element that takes the display info of the first entry. When
                    // there are no faces and no solids an empty list is cached.
                    if (resultaat.Count != 0)
                    {
                        // Alle elementen verenigen tot een volume
                        var mergeVorm = resultaat[0].Vorm;
                        for (int cnt = 1; cnt < resultaat.Count; cnt++)
                        {
                            var element = resultaat[cnt].Vorm;

                            var mergeObject = new DhGeBooleanOperation(mergeVorm, element,
                              DhGeBooleanOperationType.union);
                            if (mergeObject != null)
                            {
                                mergeVorm = mergeObject;
                            }

                        }
                        // Dan hebben we hier het uitvoervolume
                        var uitvoer = new DhGeMassiefElement(resultaat[0], resultaat[0].AfbeeldInfo);
                        uitvoer.HoogteInfo = null;
                        uitvoer.Vorm = mergeVorm;

                        resultaat.Clear();
                        resultaat.Add(uitvoer);
                    }
                    mAfknipVolume = resultaat;
                }

                return mAfknipVolume;
            }
        }

        /// <summary>
        /// Builds a new collection on every read, with one new surface per visible bottom face in
        /// mResultaatVlakken; it is null before the first Bereken.
        /// </summary>
        public DhGeOppervlakken BasisVlakken
        {
            get
            {
                var resultaat = new DhGeOppervlakken();
                foreach (var vlak in mResultaatVlakken)
                {
                    resultaat.Add(new DhGeOppervlak(vlak.Oppervlak));
                }
                return resultaat;
            }
        }

        /// <summary>
        /// Returns the visible bottom faces (m3DVlakkenOnder), the same faces that are counted for
        /// success in Bereken.
        /// </summary>
        public List<DhDakVlak> Dakvlakken
        {
            get
            {
                return m3DVlakkenOnder;
            }
        }

        /// <summary>
        /// Visible top faces; Model3D pairs them by index with Dakvlakken.
        /// </summary>
        public List<DhDakVlak> DakvlakkenBoven
        {
            get
            {
                return m3DVlakkenBoven;
            }
        }

        /// <summary>
        /// Top faces that were not added as visible: the overhang planes and slope steps marked
        /// invisible, each with at least three points.
        /// </summary>
        public List<DhDakVlak> DakvlakkenBovenHidden
        {
            get
            {
                return m3DVlakkenBovenHidden;
            }
        }
        public List<DhDakVlak> DakvlakkenOnderHidden
        {
            get
            {
                return m3DVlakkenOnderHidden;
            }
        }

        /// <summary>
        /// Head of each top face chain, which is the overhang plane of a side; the slope faces of
        /// that side follow through mNext.
        /// </summary>
        public List<CRoofVlak> TopFaces
        {
            get
            {
                return mTopFaces;
            }
            private set
            {
            }
        }

        /// <summary>
        /// Finished edge lists of the top faces as produced by CalculateFaces; each list holds its
        /// kepers in mKepers and marks its closing keper with mSnKeper.
        /// </summary>
        public List<DhKeperLijst> TopEdges
        {
            get
            {
                return mTopEdges;
            }
            private set
            {
            }
        }

        /// <summary>
        /// Bottom chains created by CopyVlakkenVoorZijde from the top chains, one per entry in
        /// TopFaces and in the same order.
        /// </summary>
        public List<CRoofVlak> BottomFaces
        {
            get
            {
                return mBottomFaces;
            }
            private set
            {
            }
        }

        public List<DhKeperLijst> BottomEdges
        {
            get
            {
                return mBottomEdges;
            }
            private set
            {
            }
        }

        /// <summary>
        /// Lazily builds one solid per visible face by blending the bottom outline into the top
        /// outline over the roof package thickness, and caches the result until the next Bereken.
        /// </summary>
        public DhGeElementen Model3D
        {
            get
            {
                if (mModel3D == null)
                {
                    var resultaat = new DhGe3DModel();

                    // Controle op lege vlakken
                    if ((m3DVlakkenOnder.Count == 0) || (m3DVlakkenBoven.Count == 0))
                    {
                        // This empty result is not cached, so a later read tries again.
                        return resultaat;
                    }

                    // Bottom and top faces are paired by index; both lists are filled in
                    // CalculateRoof by walking the chains in the same order with the same
                    // visibility test, which keeps entry cnt in both lists on the same face.
                    for (int cnt = 0; cnt < m3DVlakkenOnder.Count; cnt++)
                    {
                        // Dit zijn de twee basisvlakken, boven en onder
                        DhGeOppervlak o3D = m3DVlakkenOnder[cnt].Oppervlak;
                        DhGeOppervlak o3DBoven = m3DVlakkenBoven[cnt].Oppervlak;

                        DhGePolygoon p3D = o3D.Buitenkant;
                        DhGePolygoon p3DBoven = o3DBoven.Buitenkant;

                        //controleer polygonen en draai om wanneer nodig.
                        if (p3DBoven.Tekenrichting() < 0) p3DBoven.DraaiOm();
                        if (p3D.Tekenrichting() < 0) p3D.DraaiOm();

                        DhGeBasisVlakPlat basisvlak = o3D.BasisVlak as DhGeBasisVlakPlat;
                        DhGeBasisVlakPlat basisvlakboven = o3DBoven.BasisVlak as DhGeBasisVlakPlat;

                        // The top origin expressed in the bottom face's local frame, with z
                        // dropped, gives the sideways shift of the top outline; the height of the
                        // blend comes from DikteDakPakket instead.
                        DhGePunt bovenoffset_punt = basisvlak.TransformeerNaarLokaal(basisvlakboven.Oorsprong);
                        bovenoffset_punt.z = 0;

                        DhGeBlend blend = new DhGeBlend(p3D, p3DBoven, DakObject.DikteDakPakket, new DhGeTransformatie(),
                            new DhGeTransformatie(bovenoffset_punt), new DhGeTransformatie());
                        // The blend is built in the bottom face's local frame and then moved to
                        // global coordinates with that frame's NaarGlobaal transformation.
                        blend.Transformeer(basisvlak.NaarGlobaal);

                        // Gemaakt vlak toevoegen aan de collectie
                        DhGeMassiefElement dachvlak = new DhGeMassiefElement()
                        {
                            Vorm = blend, SchaalSet = new DhGeSchaalSet(true)
                        };
                        // Info toevoegen, het nummer van de zijde
                        dachvlak.ZetInfo("ZijdeNr", m3DVlakkenOnder[cnt].Zijde.ToString());

                        resultaat.Add(dachvlak);
                    }
                    mModel3D = resultaat;
                }

                return mModel3D;
            }
        }

        /// <summary>
        /// Geeft de knooplijnen van de bovenvlakken
        /// </summary>
        public DhGeElementen KnoopLijnen
        {
            // Collects informational lines for the top faces in two passes: horizontal closing
            // edges of slope faces, then every drawn keper, each labelled under the InfoString key
            // with a category and the numbers of the two faces it separates.
            get
            {
                var resultaat = new DhGe3DModel();
                string infoString = "";

                foreach (CRoofVlak cVlak in mTopFaces)
                {
                    // Sides marked as gable produce no face-based lines here; kepers bordering
                    // them are still handled in the second pass.
                    if (DakObject.Randen[cVlak.mZijde].Kopgevel)
                    {
                        // Geen bijhorende randen
                        continue;
                    }
                    CRoofVlak vlak = cVlak;
                    do
                    {
                        if (vlak.mType == CRoofVlak.faceTypes.Normaal
                            && vlak.mIsVisible)
                        {
                            // Inside a do-while, continue jumps to the while test, so the face
                            // must be advanced first or the same face would be tested forever.
                            if (vlak.mPoints.Count < 3)
                            {
                                vlak = vlak.mNext;
                                continue;
                            }
                            // Line from the last point back to the first point, the closing edge
                            // of the face polygon; it is only emitted when that edge is
                            // horizontal.
                            DhGePunt pInit1 = vlak.mPoints.First();
                            DhGePunt pInit2 = vlak.mPoints.Last();

                            DhGeRichting knooplijn = new DhGeRichting(pInit1, pInit2);

                            if (DhDakUtils.isNoklijnHorizontal(knooplijn))
                            {
                                DhGeLijnSegment d3DSegment = new DhGeLijnSegment(pInit1, pInit2);

                                DhGe2DLijnvormigePlaatsing schuine =
                                    new DhGe2DLijnvormigePlaatsing("knooplijn", new DhGePolylijn(d3DSegment),
                                        new DhGeSchaalSet(true));
                                schuine.WeergaveStatus = WeergaveStatusType.Informatief;

                                resultaat.Add(schuine);

                                // Goot when the face directly before this one in its chain is the
                                // overhang plane, so this is the foot of the lowest slope;
                                // otherwise the edge is a break between two slopes of the same
                                // side and becomes Tussen Gording.
                                if ((vlak.mPrev != null) && (vlak.mPrev.mType == CRoofVlak.faceTypes.OverStek))
                                {
                                    infoString = InfoStringGoot;
                                }
                                else
                                {
                                    infoString = InfoStringTussenGording;
                                }

                                schuine.ZetTekstWaarde(InfoString, infoString);

                                // The previous face number is null for a chain head; chain heads
                                // are overhang planes and are filtered out above, so this is
                                // normally set.
                                schuine.ZetTekstWaarde("VlakNrPrev", vlak.mPrev?.mFaceNo.ToString());
                                schuine.ZetTekstWaarde("VlakNrNext", vlak.mFaceNo.ToString());
                            }
                        }
                        vlak = vlak.mNext;
                    } while (vlak != null);
                }

                foreach (var keperLijst in mTopEdges)
                {
                    foreach (DhKeperSegment keper in keperLijst.mKepers)
                    {
                        DhGeRichting normaal1 = keper.mVlakPrev.Normaal;
                        DhGeRichting normaal2 = keper.mVlakNext.Normaal;

                        // A keper is drawn only when at least one neighbouring face is visible,
                        // and never between two overhang planes.
                        if (keper.mVlakPrev.mIsVisible || keper.mVlakNext.mIsVisible)
                        {
                            if ((keper.mVlakPrev.mType == CRoofVlak.faceTypes.OverStek)
                                && (keper.mVlakNext.mType == CRoofVlak.faceTypes.OverStek))
                            {
                                // Geen lijn
                                continue;
                            }

                            DhGeLijnSegment c = new DhGeLijnSegment(keper.mStartPoint, keper.mIntersect);
                            DhGe2DLijnvormigePlaatsing schuine =
                                new DhGe2DLijnvormigePlaatsing("knooplijn", new DhGePolylijn(c),
                                    new DhGeSchaalSet(true));
                            schuine.WeergaveStatus = WeergaveStatusType.Informatief;

                            resultaat.Add(schuine);

                            // Both faces normal: a horizontal keper is Dakrand lessenaar when
                            // either face is vertical, otherwise Nok; a sloped keper is Hoek, Kil
                            // or Tussen keper by its convexity.
                            bool isNoklijn = DhDakUtils.isNoklijnHorizontal(keper.mDir);

                            if ((keper.mVlakPrev.mType == CRoofVlak.faceTypes.Normaal)
                                && (keper.mVlakNext.mType == CRoofVlak.faceTypes.Normaal))
                            {
                                if (isNoklijn)
                                {
                                    infoString = ((DhDakUtils.isAlmostZero(normaal1.z)) ||
                                                  (DhDakUtils.isAlmostZero(normaal2.z)))
                                        ? InfoStringDakrandLessenaar
                                        : InfoStringNok;
                                }
                                else // geen noklijn
                                {
                                    if (keper.mConCave == DhDakObject.VlakHoek.CONVEX) // convex - hoekkeper
                                    {
                                        infoString = InfoStringHoekKeper;
                                    }
                                    else if (keper.mConCave == DhDakObject.VlakHoek.CONCAVE) // concave - kilkeper
                                    {
                                        infoString = InfoStringKilKeper;
                                    }
                                    else // vlakke keper
                                    {
                                        infoString = InfoStringTussenKeper;
                                    }
                                }
                            }
                            else
                            {
                                // With an overhang or other non-normal face, a label is set only
                                // when one of the faces is vertical: a horizontal keper at ridge
                                // height is Dakrand lessenaar, a convex one Gootlijn, any other
                                // Loodlijn; a sloped keper is Dakrand.
                                if ((DhDakUtils.isAlmostZero(normaal1.z)) || (DhDakUtils.isAlmostZero(normaal2.z)))
                                {
                                    if (isNoklijn)
                                    {
                                        // NokHoogte walks every top face on each call, so this
                                        // comparison rescans the whole roof for every keper that
                                        // reaches it.
                                        if (DhDakUtils.isAlmostEqual(keper.mStartPoint.z, NokHoogte()))
                                        {
                                            infoString = InfoStringDakrandLessenaar;
                                        }
                                        else if (keper.mConCave == DhDakObject.VlakHoek.CONVEX) // gootlijn
                                        {
                                            infoString = InfoStringGoot;
                                        }
                                        else // loodlijn
                                        {
                                            infoString = InfoStringLood;
                                        }
                                    }
                                    else // geen noklijn
                                    {
                                        infoString = InfoStringDakrand;
                                    }
                                }
                            }

                            schuine.ZetTekstWaarde(InfoString, infoString);
                            schuine.ZetTekstWaarde("VlakNrPrev", keper.mVlakPrev.mFaceNo.ToString());
                            schuine.ZetTekstWaarde("VlakNrNext", keper.mVlakNext.mFaceNo.ToString());

                            // einde bij laatste keper
                            if (keper == keperLijst.mSnKeper)
                            {
                                break;
                            }
                        } // zichtbaar vlak
                    }
                }

                return resultaat;
            }
        }


        /// <summary>
        /// Same two passes as KnoopLijnen, applied to the bottom faces and edges. For two normal
        /// faces, a keper whose direction has no vertical part is labelled Nok whether convex or
        /// concave, and mixed pairs test the keper direction instead of calling
        /// isNoklijnHorizontal.
        /// </summary>
        public DhGeElementen KnoopLijnenOnder
        {
            get
            {
                var resultaat = new DhGe3DModel();
                string infoString = "";

                foreach (CRoofVlak cVlak in mBottomFaces)
                {
                    if (DakObject.Randen[cVlak.mZijde].Kopgevel)
                    {
                        // Geen bijhorende randen
                        continue;
                    }
                    CRoofVlak vlak = cVlak;
                    do
                    {
                        if (vlak.mType == CRoofVlak.faceTypes.Normaal
                            && vlak.mIsVisible)
                        {
                            if (vlak.mPoints.Count < 3)
                            {
                                vlak = vlak.mNext;
                                continue;
                            }
                            DhGePunt pInit1 = vlak.mPoints.First();
                            DhGePunt pInit2 = vlak.mPoints.Last();

                            DhGeRichting knooplijn = new DhGeRichting(pInit1, pInit2);

                            if (DhDakUtils.isNoklijnHorizontal(knooplijn))
                            {
                                DhGeLijnSegment d3DSegment = new DhGeLijnSegment(pInit1, pInit2);

                                DhGe2DLijnvormigePlaatsing schuine =
                                    new DhGe2DLijnvormigePlaatsing("knooplijn", new DhGePolylijn(d3DSegment),
                                        new DhGeSchaalSet(true));
                                schuine.WeergaveStatus = WeergaveStatusType.Informatief;

                                resultaat.Add(schuine);

                                if ((vlak.mPrev != null) && (vlak.mPrev.mType == CRoofVlak.faceTypes.OverStek))
                                {
                                    infoString = InfoStringGoot;
                                }
                                else
                                {
                                    infoString = InfoStringTussenGording;
                                }

                                schuine.ZetTekstWaarde(InfoString, infoString);

                                schuine.ZetTekstWaarde("VlakNrPrev", vlak.mPrev?.mFaceNo.ToString());
                                schuine.ZetTekstWaarde("VlakNrNext", vlak.mFaceNo.ToString());
                            }
                        }
                        vlak = vlak.mNext;
                    } while (vlak != null);
                }

                DebugPrintKeperLijst(mBottomEdges);
                foreach (var keperLijst in mBottomEdges)
                {
                    foreach (DhKeperSegment keper in keperLijst.mKepers)
                    {
                        DhGeRichting normaal1 = keper.mVlakPrev.Normaal;
                        DhGeRichting normaal2 = keper.mVlakNext.Normaal;

                        if (keper.mVlakPrev.mIsVisible || keper.mVlakNext.mIsVisible)
                        {
                            if ((keper.mVlakPrev.mType == CRoofVlak.faceTypes.OverStek)
                                && (keper.mVlakNext.mType == CRoofVlak.faceTypes.OverStek))
                            {
                                // Geen lijn
                                continue;
                            }

                            DhGeLijnSegment c = new DhGeLijnSegment(keper.mStartPoint, keper.mIntersect);
                            DhGe2DLijnvormigePlaatsing schuine =
                                new DhGe2DLijnvormigePlaatsing("knooplijn", new DhGePolylijn(c),
                                    new DhGeSchaalSet(true));
                            schuine.WeergaveStatus = WeergaveStatusType.Informatief;

                            resultaat.Add(schuine);

                            if ((keper.mVlakPrev.mType == CRoofVlak.faceTypes.Normaal)
                                && (keper.mVlakNext.mType == CRoofVlak.faceTypes.Normaal))
                            {
                                // Example: a horizontal convex keper between two slopes gives Nok;
                                // a rising convex keper gives Hoek keper and a rising concave one
                                // Kil Keper.
                                if (keper.mConCave == DhDakObject.VlakHoek.CONVEX) // convex - hoekkeper
                                {
                                    infoString = DhDakUtils.isAlmostZero(keper.mDir.z)
                                        ? InfoStringNok
                                        : InfoStringHoekKeper;
                                }
                                else if (keper.mConCave == DhDakObject.VlakHoek.CONCAVE) // concave - kilkeper
                                {
                                    infoString = DhDakUtils.isAlmostZero(keper.mDir.z)
                                        ? InfoStringNok
                                        : InfoStringKilKeper;
                                }
                                else // vlakke keper
                                {
                                    infoString = InfoStringTussenKeper;
                                }
                            }
                            else
                            {
                                if ((DhDakUtils.isAlmostZero(normaal1.z)) || (DhDakUtils.isAlmostZero(normaal2.z)))
                                {
                                    if (DhDakUtils.isAlmostZero(keper.mDir.z))
                                    {
                                        // Comparison is with the ridge height measured on the top
                                        // faces, not on the bottom faces.
                                        if (DhDakUtils.isAlmostEqual(keper.mStartPoint.z, NokHoogte()))
                                        {
                                            infoString = InfoStringDakrandLessenaar;
                                        }
                                        else if (keper.mConCave == DhDakObject.VlakHoek.CONVEX) // gootlijn
                                        {
                                            infoString = InfoStringGoot;
                                        }
                                        else // loodlijn
                                        {
                                            infoString = InfoStringLood;
                                        }
                                    }
                                    else // geen noklijn
                                    {
                                        infoString = InfoStringDakrand;
                                    }
                                }
                            }


                            schuine.ZetTekstWaarde(InfoString, infoString);
                            schuine.ZetTekstWaarde("VlakNrPrev", keper.mVlakPrev?.mFaceNo.ToString());
                            schuine.ZetTekstWaarde("VlakNrNext", keper.mVlakNext?.mFaceNo.ToString());

                            // einde bij laatste keper
                            if (keper == keperLijst.mSnKeper)
                            {
                                break;
                            }
                        } // zichtbaar vlak
                    }
                }

                return resultaat;
            }
        }

        /// <summary>
        /// Linear search through every face of every chain for the first face with this face
        /// number; returns null when none has it. Each entry of vlakken must be non-null, because
        /// the loop reads it before testing.
        /// </summary>
        public CRoofVlak GeefVlak(List<CRoofVlak> vlakken, int vlakNr)
        {
            foreach (var vlak in vlakken)
            {
                CRoofVlak werkvlak = vlak;
                do
                {
                    if (werkvlak.mFaceNo == vlakNr)
                    {
                        return werkvlak;
                    }
                    werkvlak = werkvlak.mNext;
                }
                while (werkvlak != null);
            }
            return null;
        }

        // Hulpmethode voor het verdelen van pannen langs een lijn en het resultaat tonen op een tekening.
        // offsetMin geeft de minimale afstand tussen pannen aan in mm.
        // offsetMax geeft de maximale afstand tussen pannen aan in mm.
        // offsetVert geeft de vertikale offset aan in mm.
        // offsetBegin geeft de offset van het begin aan in mm.
        // offsetEind geeft de offset van het einde aan in mm.
        // rotatie geeft de rotatie aan in graden.
        public void PannenVerdeler(DhGe2DModel snede1, DhGe2DModel snedePan, DhGeLijnSegment lijn, DhGeRichting legRichting,
            double offsetMin, double offsetMax, double offsetVert = 0.0, double offsetBegin = 0.0,
            double offsetEind = 0.0, double rotatie = 0)
        {
            // The line is reversed with DraaiOm when its direction points to negative y, so later
            // steps can assume y >= 0; begin and end points are read after this.
            DhGeRichting richting = lijn.GeefStartRichting();
            if (richting.y < 0) // Richting keren
            {
                lijn.DraaiOm();
                richting = lijn.GeefStartRichting();
            }

            richting = richting.Genormaliseerd();
            DhGePunt pBegin = lijn.BeginPunt;
            DhGePunt pEind = lijn.EindPunt;

            // De hoek tov. de horizontaal
            double hoekRadiaal = Math.Atan2(Math.Abs(richting.y), Math.Abs(richting.x));

            // Pannen rotatie
            double rotatieRadiaal = rotatie * Math.PI / 180.0;

            // Bereken de lengte
            double lengte = lijn.Lengte() - offsetBegin - offsetEind;

            // Tel de pannen en bereken de afstand
            double afstand = 0.0;

            // The pan count starts from the middle spacing and tries i - 1, i and i + 1 pans,
            // taking the first whose spacing falls within [offsetMin, offsetMax]. Example: length
            // 3000, range 280–320: middle 300 gives i = 10; 9 pans give 333, too wide; 10 pans
            // give 300, accepted.
            double offsetMed = (offsetMin + offsetMax) / 2.0;
            int i = (int) (lengte / offsetMed);
            int aantalPannen = 0;
            for (int cnt = i - 1; cnt <= i + 1; cnt++)
            {
                // A count of 0 is skipped because integer division by zero throws; it comes up
                // when the length is under twice the middle spacing. Example: length 400, middle
                // 300 gives i = 1, so counts 0, 1, 2 are tried.
                if (cnt != 0)
                {
                    // The cast binds to lengte alone, so this is integer division and the spacing
                    // is truncated. Example: length 3000.7 with 9 pans gives 333, not 333.4.
                    int afstand1 = (int) lengte / cnt;

                    if ((afstand1 >= offsetMin) && (afstand1 <= offsetMax))
                    {
                        afstand = afstand1;
                        aantalPannen = cnt;
                        break;
                    }
                }
            }

            // Indien buiten bereik, begrenzen
            if (afstand < offsetMin)
            {
                afstand = offsetMin;
                aantalPannen = (int) (lengte / offsetMin);
            }

            if (afstand > offsetMax)
            {
                afstand = offsetMax;
                aantalPannen = (int) (lengte / offsetMax);
            }

            // The first element of snedePan is the template; each placement is a new
            // DhGe2DVormvastePlaatsing built from it, so the template itself is not moved.
            var pan = snedePan[0] as DhGe2DVormvastePlaatsing;
            // Vertikale verplaatsing
            DhGeRichting dRS = richting.UitProduct(DhGeRichting.ZAs()) * offsetVert;
            if (dRS.y < 0)
            {
                dRS *= -1;
            }

            // When the laying direction agrees with the line, pans are placed from the begin point
            // forward; otherwise they are placed from the end point backward.
            if (richting.InProduct(legRichting) > 0)
            {
                for (int i1 = 0; i1 < aantalPannen; i1++)
                {
                    DhGePunt startPunt = pBegin + richting * (afstand * i1 + offsetBegin) + dRS;

                    DhGeTransformatie transformatie = new DhGeTransformatie();
                    // Order of steps: the pan's own rotation first, then for leftward lines a
                    // mirror in Y with a negative slope angle, otherwise a positive slope angle,
                    // and the translation last so the rotations happen about the origin.
                    transformatie.Roteer(DhGeRichting.ZAs(), -rotatieRadiaal);

                    if (richting.x < 0)
                    {
                        transformatie.SpiegelY(0);
                        transformatie.Roteer(DhGeRichting.ZAs(), -hoekRadiaal);
                    }
                    else
                    {
                        transformatie.Roteer(DhGeRichting.ZAs(), hoekRadiaal);
                    }

                    transformatie.Verplaats(startPunt);

                    DhGe2DVormvastePlaatsing panCopy = new DhGe2DVormvastePlaatsing(pan);
                    panCopy.Transformeer(transformatie);

                    snede1.Add(panCopy);
                }
            }
            else
            {
                for (int i1 = aantalPannen; i1 >= 0; i1--)
                {
                    // Positions are measured back from the end point. Example: 3 pans, spacing
                    // 300, offsetEind 50: i1 = 3, 2, 1, 0 place copies 950, 650, 350 and 50 before
                    // the end.
                    DhGePunt startPunt = pEind - richting * (afstand * i1 + offsetEind) + dRS;

                    DhGeTransformatie transformatie = new DhGeTransformatie();
                    transformatie.Roteer(DhGeRichting.ZAs(), -rotatieRadiaal);

                    if (richting.x < 0)
                    {
                        transformatie.SpiegelY(0);
                        transformatie.Roteer(DhGeRichting.ZAs(), -hoekRadiaal);
                    }
                    else
                    {
                        transformatie.Roteer(DhGeRichting.ZAs(), hoekRadiaal);
                    }

                    transformatie.Verplaats(startPunt);

                    DhGe2DVormvastePlaatsing panCopy = new DhGe2DVormvastePlaatsing(pan);
                    panCopy.Transformeer(transformatie);

                    snede1.Add(panCopy);
                }
            }
        }

        // Returns true if the roof was calculated and areas correctly calculated
        public bool BerekeningGelukt
        {
            get
            {
                return mGelukt;
            }
        }

        /// <summary>
        /// Highest mMaxZvalue over every face of every top chain; it starts at kleinGetal, so the
        /// result is never below that value, and an empty mTopFaces returns kleinGetal.
        /// </summary>
        private double NokHoogte()
        {
            double h = DhDakUtils.kleinGetal;
            foreach (var p in mTopFaces)
            {
                h = Math.Max(h, p.mMaxZvalue);
                CRoofVlak vlak = p.mNext;
                while (vlak != null)
                {
                    h = Math.Max(h, vlak.mMaxZvalue);
                    vlak = vlak.mNext;
                }
            }
            return(h);
        }
        /// <summary>
        /// Clears the face and edge lists, builds the top chains and their edges, optionally
        /// repeats that with a ridge scale factor, derives the bottom chains from the top ones, and
        /// turns every chain face with at least three points into a DhDakVlak. The DhDakVlak lists
        /// are filled but not reset here; Bereken creates them empty beforehand and they are null
        /// before the first Bereken.
        /// </summary>
        public void CalculateRoof()
        {
            mBottomFaces.Clear();
            mBottomEdges.Clear();
            mTopFaces.Clear();
            mTopEdges.Clear();

            // NokFactor goes back to 1 so the first pass measures the unscaled ridge height;
            // createFaces reads it per side.
            DakObject.NokFactor = 1;
            DakObject.AanpassingNokhoogte = DhDakObject.NokHoogteFlags.Geen;

            createFaces(mTopFaces, true, DakObject);
            CalculateFaces(mTopFaces, mTopEdges, true, DakObject);
            if (bMaxNokHoogteSet)
            {
                DakObject.AanpassingNokhoogte = DhDakObject.NokHoogteFlags.Verschalen;

                var gemetenNokHoogte = NokHoogte();
                // Example: a limit of 3000 and a measured ridge of 4000 give a factor of 0.75; the
                // second pass multiplies the rise of every slope step by it in
                // MaakVlakkenVoorZijde, except for sides with LaatIntact, which keep factor 1.
                DakObject.NokFactor = mMaxNokHoogte / gemetenNokHoogte;
                mTopFaces.Clear();
                mTopEdges.Clear();

                createFaces(mTopFaces, true, DakObject);
                CalculateFaces(mTopFaces, mTopEdges, true, DakObject);

                // Bottom chains are always copied from the final top chains, so in the rescaled
                // case they follow the second, scaled pass.
                CopyVlakkenVoorZijde(mTopFaces, mBottomFaces, false);
                CalculateFaces(mBottomFaces, mBottomEdges, false, DakObject);
            }
            else
            {
                CopyVlakkenVoorZijde(mTopFaces, mBottomFaces, false);
                CalculateFaces(mBottomFaces, mBottomEdges, false, DakObject);
            }

            // Every bottom chain face with at least three points becomes a DhDakVlak; visible
            // normal faces go to both mResultaatVlakken and m3DVlakkenOnder, all others to the
            // hidden list.
            foreach (var r in mBottomFaces)
            {
                var dakV = r;
                do
                {
                    if (dakV.mPoints.Count >= 3)
                    {
                        DhGePolygoon p = new DhGePolygoon(dakV.mPoints);
                        p.Sluit();
                        DhGeOppervlak buitenkant = new DhGeOppervlak(p);

                        // Overhang comes from the face's own rand when set, otherwise from the
                        // roof default; Zijde is taken from the chain head, which has the same
                        // side number as every face in its chain.
                        DhDakVlak nieuwDakVlak = new DhDakVlak()
                        {
                            Punten = dakV.mPoints,
                            Knooplijnen = GeefKnooplijnen(dakV, mBottomEdges),
                            KopGevel = false,
                            Overstek = DakObject.Randen[dakV.mZijde].OverstekGezet() ? DakObject.Randen[dakV.mZijde].Overstek.Value : DakObject.Overstek,
                            Oppervlak = buitenkant,
                            Zijde = r.mZijde,
                            Normaal = (buitenkant.BasisVlak as DhGeBasisVlakPlat).Normaal,
                            InputData = new List<DhRoofSegmentInputData>()
                        };

                        var dakvlak = nieuwDakVlak;

                        if ((dakV.mType == CRoofVlak.faceTypes.Normaal) && (dakV.mIsVisible))
                        {
                            // Every visible face receives the input data of all rands that had
                            // user input, not only that of its own side.
                            var dd = DakObject.Randen.Where(x => x.InputData.WasUserInput != DhRoofInputData.LijnData.geen)
                                .Select(y => y.InputData).ToList();
                            if (dd != null)
                            {
                                dakvlak.InputData.AddRange(dd);
                            }

                            mResultaatVlakken.Add(dakvlak);
                            m3DVlakkenOnder.Add(dakvlak);
                        }
                        else
                        {
                            m3DVlakkenOnderHidden.Add(dakvlak);
                        }
                    }

                    dakV = dakV.mNext;
                } while ((dakV != null));
            }

            // Same conversion for the top chains, except that visible faces are added only to
            // m3DVlakkenBoven, so success in Bereken depends on the bottom faces alone.
            foreach (CRoofVlak vlak in mTopFaces)
            {
                var dakV = vlak;

                do
                {
                    if (dakV.mPoints.Count >= 3)
                    {
                        DhGePolygoon p = new DhGePolygoon(dakV.mPoints);
                        p.Sluit();
                        DhGeOppervlak buitenkant = new DhGeOppervlak(p);

                        DhDakVlak nieuwDakVlak = new DhDakVlak()
                        {
                            Punten = dakV.mPoints,
                            Knooplijnen = GeefKnooplijnen(dakV, mTopEdges),
                            KopGevel = false,
                            Overstek = DakObject.Randen[dakV.mZijde].OverstekGezet() ? DakObject.Randen[dakV.mZijde].Overstek.Value : DakObject.Overstek,
                            Oppervlak = buitenkant,
                            Zijde = vlak.mZijde,
                            Normaal = (buitenkant.BasisVlak as DhGeBasisVlakPlat).Normaal,
                            InputData = new List<DhRoofSegmentInputData>()
                        };
                        var dakvlak = nieuwDakVlak;

                        if ((dakV.mType == CRoofVlak.faceTypes.Normaal) && (dakV.mIsVisible))
                        {
                            var dd = DakObject.Randen.Where(x => x.InputData.WasUserInput != DhRoofInputData.LijnData.geen)
                                .Select(y => y.InputData).ToList();
                            if (dd != null)
                            {
                                dakvlak.InputData.AddRange(dd);
                            }

                            m3DVlakkenBoven.Add(dakvlak);
                        }
                        else
                        {
                            m3DVlakkenBovenHidden.Add(dakvlak);
                        }

                    }

                    dakV = dakV.mNext;
                } while ((dakV != null));
            }
        }
        /// <summary>
        /// Returns one label per polygon edge of the face, found by matching each edge to a keper
        /// by its end points in either direction and classifying it with keperinfo. It returns null
        /// for faces with fewer than three points and for chain heads, which have no previous face.
        /// </summary>
        private List<string> GeefKnooplijnen(
            CRoofVlak vlak, List<DhKeperLijst> allekepers)
        {
            List<string> resultaten = new List<string>();

            // All kepers of all edge lists are flattened once so each edge lookup only scans the
            // kepers that touch this face.
            List<DhKeperSegment> segments = allekepers.SelectMany(c => c.mKepers).ToList();

            if (vlak.mPoints.Count < 3)
            {
                return null;
            }

            if (vlak.mPrev == null)
            {
                return null;
            }

            // Alle kepers die aan dit vlak grenzen
            List<DhKeperSegment> sideLijst = segments.Where(c => c.mVlakPrev == vlak || c.mVlakNext == vlak).ToList();

            for (int j = 0; j < vlak.mPoints.Count; j++)
            {
                // Collect the points of the edge
                DhGePunt pt1 = vlak.mPoints[j];
                // The modulo wraps the last edge back to the first point. Example: with 4 points,
                // j = 3 pairs point 3 with point 0.
                DhGePunt pt2 = vlak.mPoints[(j + 1) % vlak.mPoints.Count];

                // Repeated consecutive points are skipped, so the list can hold fewer labels than
                // the face has points.
                if (pt1.Equals(pt2))
                {
                    continue;
                }
                DhGeRichting keperRichting = new DhGeRichting(pt1, pt2);
                bool iswanneer = false;

                DhKeperSegment side = sideLijst.FirstOrDefault(c =>
                    (c.mStartPoint.Equals(pt1) && c.mIntersect.Equals(pt2))
                    || (c.mStartPoint.Equals(pt2) && c.mIntersect.Equals(pt1)));
                // Geen keper gevonden: een keper tussen de aangrenzende vlakken aanmaken
                if (side == null)
                {
                    // With no matching keper, the closing edge is taken to lie between the
                    // previous face and this one, and any other edge between this face and the
                    // next one; both are created as convex.
                    if (j == (vlak.mPoints.Count - 1))
                    {
                        side = new DhKeperSegment(pt1, keperRichting, vlak.mPrev, vlak,
                            DhDakObject.VlakHoek.CONVEX);
                    }
                    else
                    {
                        if (vlak.mNext == null)
                        {
                            // Without a next face there is no neighbour to pair with, so that edge
                            // gets no label.
                            continue;
                        }

                        side = new DhKeperSegment(pt1, keperRichting, vlak, vlak.mNext, DhDakObject.VlakHoek.CONVEX);
                    }

                    iswanneer = true;
                }
                // Created kepers are passed with zelfdeZijde true, which routes horizontal edges
                // that are neither flat nor vertical to the same-side tests in keperinfo.
                string extraInfo = keperinfo(side, vlak, iswanneer);
                resultaten.Add(extraInfo);
            }
            return (resultaten);
        }
        private List<string> GeefKnooplijnen_org(
            CRoofVlak vlak, List<DhKeperLijst> allekepers)
        {
            List<string> resultaten = new List<string>();

            List<DhKeperSegment> segments = allekepers.SelectMany(c => c.mKepers).ToList();

            if (vlak.mPoints.Count < 3)
            {
                return null;
            }

            DhGeRichting p1d = vlak.mVlak.Normaal;
            DhGeRichting p2d = vlak.mPrev.mVlak.Normaal;
            DhGeRichting depth = DakObject.Randen[vlak.mZijde].gootDir.Genormaliseerd();

            DhGeRichting up = p2d.UitProduct(p1d);
            bool isPlatDak = depth.InProduct(up) > 0;

            DhGeRichting xProduct = depth.UitProduct(DhGeRichting.ZAs());
            double rad4 = xProduct.InProduct(p1d);

            double rad5 = DhGeRichting.ZAs().InProduct(p1d);

            double ang = Math.Cos(DhDakUtils.g2r(4));
            double sinAng = Math.Sin(DhDakUtils.g2r(4));

            List<DhKeperSegment> sideLijst = segments.Where(c => c.mVlakPrev == vlak || c.mVlakNext == vlak).ToList();

            for (int j = 0; j < vlak.mPoints.Count; j++)
            {
                var pt1 = vlak.mPoints[j];
                var pt2 = vlak.mPoints[(j + 1) % vlak.mPoints.Count];

                DhKeperSegment side = sideLijst.FirstOrDefault(c =>
                    (c.mStartPoint.Equals(pt1) && c.mIntersect.Equals(pt2))
                    || (c.mStartPoint.Equals(pt2) && c.mIntersect.Equals(pt1)));

                if (side != null)
                {
                    string extraInfo = keperinfo(side, vlak, false);
                    resultaten.Add(extraInfo);
                    side.mInfo = extraInfo;
                }
                else
                {
                    DhGeRichting keperRichting = new DhGeRichting(pt1, pt2);

                    if (DhDakUtils.isAlmostZero(p2d.z))
                    {
                        if (rad4 < -sinAng)
                        {
                            resultaten.Add(InfoStringDakrandLessenaar);
                        }
                        else if (rad5 > ang)
                        {
                            resultaten.Add(InfoStringGoot);
                        }
                        else
                        {
                            resultaten.Add(InfoStringDakrandPlat);
                        }
                    }

                    if (!DhDakUtils.isAlmostZero(p1d.z))
                    {
                        if (rad4 < -sinAng)
                        {
                            resultaten.Add(InfoStringNok);
                        }
                        else if (rad5 < ang)
                        {
                            resultaten.Add(InfoStringDakrandLessenaar);
                        }
                        else if (p1d.Equals(p2d))
                        {
                            resultaten.Add(InfoStringHulpKeper);
                        }
                        else if (isPlatDak)
                        {
                            resultaten.Add(InfoStringMansarde);
                        }
                        else
                        {
                            resultaten.Add(InfoStringMansardeInwendig);
                        }
                    }

                    side = new DhKeperSegment(pt1, keperRichting, vlak, vlak.mNext, DhDakObject.VlakHoek.CONVEX);
                    side.mInfo = InfoStringMansardeInwendig;
                }
            }

            return (resultaten);
        }
        /// <summary>
        /// Classifies a keper from the normals of its two faces, the gutter direction of vlak's
        /// side and the keper direction, returning one of the InfoString labels. Hulp keper is
        /// returned when both faces are invisible, both are overhang planes, or their normals are
        /// equal.
        /// </summary>
        private string keperinfo(DhKeperSegment keper, CRoofVlak vlak, bool zelfdeZijde)
        {
            string infoString = "?";

            if (!keper.mVlakPrev.mIsVisible && !keper.mVlakNext.mIsVisible)
            {
                return InfoStringHulpKeper;
            }
            if ((keper.mVlakPrev.mType == CRoofVlak.faceTypes.OverStek)
                && (keper.mVlakNext.mType == CRoofVlak.faceTypes.OverStek))
            {
                return InfoStringHulpKeper;
            }

            CRoofVlak vl1 = keper.mVlakPrev;
            CRoofVlak vlN = keper.mVlakNext;

            DhGeRichting normaal1 = vl1.Normaal;
            DhGeRichting normaal2 = vlN.Normaal;

            // The gutter direction belongs to the side of the face passed in, not necessarily to
            // the sides of the keper's own faces.
            DhGeRichting ridgeVKijkHoek = DakObject.Randen[vlak.mZijde].gootDir.Genormaliseerd();

            DhGeRichting p1d = normaal1.UitProduct(ridgeVKijkHoek);
            DhGeRichting p2d = normaal2.UitProduct(ridgeVKijkHoek);
            double dotProduct = normaal1.InProduct(normaal2);

            // Gelijke vlakken
            if (normaal1.Equals(normaal2))
            {
                return InfoStringHulpKeper;
            }

            // Threshold of 4 degrees: cos ≈ 0.9976 and sin ≈ 0.0698.
            double ang = Math.Cos(DhGeRichting.GradNaarRad(4));
            double sinAng = Math.Sin(DhGeRichting.GradNaarRad(4));

            if (DhDakUtils.isNoklijnHorizontal(keper.mDir))
            {
                // Een van de vlakken (bijna) plat
                bool nmlWaarde = (normaal1.InProduct(DhGeRichting.ZAs()) > ang)
                                 || (normaal2.InProduct(DhGeRichting.ZAs()) > ang);

                // Dakrand
                bool isDakrand = ((DhDakUtils.isAlmostZero(normaal1.z)
                                   || (DhDakUtils.isAlmostZero(normaal2.z))));

                if (nmlWaarde)
                {
                    // Flat with a vertical neighbour gives Dakrand plat; when both p1d.z and p2d.z
                    // are below sin 4° it is Hulp keper; otherwise the face with the smaller p1d.z
                    // decides between Dakrand plat voet and Dakrand plat nok.
                    if (isDakrand)
                    {
                        infoString = InfoStringDakrandPlat;
                    }
                    else if ((p1d.z < sinAng) && (p2d.z < sinAng))
                    {
                        infoString = InfoStringHulpKeper;
                    }
                    else if (p1d.z < p2d.z)
                    {
                        infoString = InfoStringDakplatVoet;
                    }
                    else
                    {
                        infoString = InfoStringDakplatNok;
                    }
                }
                else if (isDakrand)
                {
                    // A vertical face on a horizontal keper: normals pointing the same way (dot >
                    // 0) give Gootlijn, opposite ones give Dakrand lessenaar.
                    if (dotProduct > 0)
                    {
                        infoString = InfoStringGoot;
                    }
                    else
                    {
                        infoString = InfoStringDakrandLessenaar;
                    }
                }
                else if (!zelfdeZijde)
                {
                    if (nmlWaarde)
                    {
                        infoString = InfoStringDakplatNok;
                    }
                    else if ((vl1.mHoek < 0) && (vlN.mHoek < 0))
                    {
                        // Kepers between different sides are classified by the signs of the two
                        // face angles: both negative give Goot inwendig, both positive Nok, and
                        // mixed signs the literal "Error".
                        infoString = InfoStringGootInwendig;
                    }
                    else if ((vl1.mHoek > 0) && (vlN.mHoek > 0))
                    {
                        infoString = InfoStringNok;
                    }
                    else
                    {
                        infoString = "Error";
                    }
                }
                else
                {
                    // For faces on the same side, opposite signs of p1d.z and p2d.z give Nok;
                    // otherwise a larger p1d.z gives Mansarde and a smaller or equal one Mansarde
                    // Inwendig.
                    if (((p1d.z > 0) && (p2d.z < 0)) || ((p2d.z > 0) && (p1d.z < 0)))
                        infoString = InfoStringNok;
                    else if (((p1d.z < 0) && (p2d.z > 0)) || ((p2d.z < 0) && (p1d.z > 0)))
                        infoString = InfoStringGoot;
                    else if (p1d.z > p2d.z)
                    {
                        infoString = InfoStringMansarde;
                    }
                    else
                    {
                        infoString = InfoStringMansardeInwendig;
                    }
                }
            }
            else
            {
                // Geen noklijn
                if ((keper.mVlakPrev.mType == CRoofVlak.faceTypes.Normaal)
                    && (keper.mVlakNext.mType == CRoofVlak.faceTypes.Normaal))
                {
                    DhDakObject.VlakHoek cleanp = keper.mConCave;
                    // For a keper running downward the convexity is read the other way: any value
                    // other than CONVEX, a flat one included, becomes CONVEX, and CONVEX becomes
                    // CONCAVE.
                    if (keper.mDir.z < 0)
                    {
                        cleanp = (cleanp != DhDakObject.VlakHoek.CONVEX)
                            ? DhDakObject.VlakHoek.CONVEX
                            : DhDakObject.VlakHoek.CONCAVE;
                    }
                    if (cleanp == DhDakObject.VlakHoek.CONVEX) // convex - hoekkeper
                        infoString = InfoStringHoekKeper;
                    else if (cleanp == DhDakObject.VlakHoek.CONCAVE) // concave - kilkeper
                        infoString = InfoStringKilKeper;
                    else // vlakke keper
                        infoString = InfoStringTussenGording;
                }
                else
                {
                    infoString = InfoStringDakrand;
                }
            }

            return (infoString);
        }
        private string keperinfo_org(DhKeperSegment keper)
        {
            string infoString = "?";

            if (!keper.mVlakPrev.mIsVisible && !keper.mVlakNext.mIsVisible)
            {
                return("Hulp");
            }
            if ((keper.mVlakPrev.mType == CRoofVlak.faceTypes.OverStek)
                && (keper.mVlakNext.mType == CRoofVlak.faceTypes.OverStek))
            {
                return("Hulp");
            }

            double ang = Math.Cos(DhDakUtils.g2r(4));

            DhGeRichting normaal1 = keper.mVlakPrev.mVlak.Normaal;
            DhGeRichting normaal2 = keper.mVlakNext.mVlak.Normaal;

            if ((keper.mVlakPrev.mType == CRoofVlak.faceTypes.Normaal)
                && (keper.mVlakNext.mType == CRoofVlak.faceTypes.Normaal))
            {
                if (DhDakUtils.isAlmostZero(keper.mDir.z))
                {
                    bool wmfl = ((DhDakUtils.isAlmostZero(normaal1.z))
                                 || (DhDakUtils.isAlmostZero(normaal2.z)));

                    bool nmlWaarde = (normaal1.InProduct(DhGeRichting.ZAs()) > ang)
                                     || (normaal2.InProduct(DhGeRichting.ZAs()) > ang);

                    bool nul = ((DhDakUtils.isAlmostZero(normaal1.z))
                                || (DhDakUtils.isAlmostZero(normaal2.z)));

                    if (keper.mConCave == DhDakObject.VlakHoek.CONVEX) // convex - hoekkeper
                    {
                        if (nmlWaarde)
                            infoString = InfoStringDakrandPlat;
                        else if (wmfl && nul)
                            infoString = InfoStringDakrandLessenaar;
                        else
                            infoString = InfoStringNok;
                    }
                    else if (keper.mConCave == DhDakObject.VlakHoek.CONCAVE) // concave - kilkeper
                        infoString = InfoStringTussenKeper;
                    else // vlakke keper
                        infoString = InfoStringLood;
                }
                else
                {
                    if (keper.mConCave == DhDakObject.VlakHoek.CONVEX) // convex - hoekkeper
                        infoString = InfoStringHoekKeper;
                    else if (keper.mConCave == DhDakObject.VlakHoek.CONCAVE) // concave - kilkeper
                        infoString = InfoStringKilKeper;
                    else // vlakke keper
                        infoString = InfoStringTussenGording;
                }
            }
            else
            {
                if ((normaal1.z == 0) || (normaal2.z == 0))
                {
                    if (DhDakUtils.isAlmostZero(keper.mDir.z))
                    {
                        if (DhDakUtils.isAlmostEqual(keper.mStartPoint.z, NokHoogte()))
                        {
                            infoString = InfoStringDakrandLessenaar;
                        }
                        else if (keper.mConCave == DhDakObject.VlakHoek.CONVEX) // gootlijn
                        {
                            bool ninProd = (normaal1.InProduct(normaal2) < 0);

                            bool nul = ((DhDakUtils.isAlmostZero(normaal1.z))
                                        || (DhDakUtils.isAlmostZero(normaal2.z)));

                            if ((normaal1.InProduct(DhGeRichting.ZAs()) > ang)
                                || (normaal2.InProduct(DhGeRichting.ZAs()) > ang))
                                infoString = InfoStringDakrandPlat;
                            else if (nul && ninProd)
                                infoString = InfoStringDakrandLessenaar;
                            else
                                infoString = InfoStringGoot;
                        }
                        else // loodlijn
                        {
                            infoString = InfoStringLood;
                        }
                    }
                    else // geen noklijn
                    {
                        infoString = InfoStringDakrand;
                    }
                }
            }

            return (infoString);
        }


        /// <summary>
        /// Builds the plane chains for every side into vlakken: one chain for a straight side,
        /// several for an arc side. Returns false when too many sides have zero length, and true
        /// otherwise.
        /// </summary>
        public bool createFaces(List<CRoofVlak> vlakken, bool bBovenVlak, DhDakObject dakObject)
        {
            DhDakVoetlijn dakObjectRand = null;

            DhGePunt pz1;
            DhGePunt pz2;

            DhGeRichting dir;

            double hgt = 0;
            int faceNr = 0;
            double nokFactor = dakObject.NokFactor;

            const int STEPS_PER_FACE = 12;
            int edgesNo = 0;
            int nulZijden = 0;

            for (int i = 0; i < DakObject.Randen.Count; i++)
            {
                dakObjectRand = DakObject.Randen[i];

                // Sides with LaatIntact keep a scale factor of 1, so a ridge height limit does not
                // change their slopes.
                nokFactor = dakObjectRand.LaatIntact ? 1.0 : dakObject.NokFactor;

                // Punten van de voetlijn
                pz1 = new DhGePunt(dakObjectRand.BeginPunt.x, dakObjectRand.BeginPunt.y, hgt);
                pz2 = new DhGePunt(dakObjectRand.EindPunt.x, dakObjectRand.EindPunt.y, hgt);

                // Richting van de zijde
                dir = new DhGeRichting(pz2 - pz1);
                // Zero-length sides are skipped while more than three remaining sides would be
                // left. Example: 5 rands with three degenerate ones: the first two are skipped (5
                // - 0 and 5 - 1 exceed 3), the third finds 5 - 2 = 3 and the method returns false.
                if (DhDakUtils.isAlmostZero(dir.Lengte()))
                {
                    // Zijde zonder lengte overslaan zolang er genoeg zijden overblijven
                    if ((DakObject.Randen.Count - nulZijden) > 3)
                    {
                        nulZijden++;
                        continue;
                    }

                    return false;
                }

                double dakRandHoogte = 0;
                double overstek = 0;

                // The overhang comes from the rand when it has one set, otherwise from the roof
                // default; OverstekNegeren forces 0.
                if (OverstekNegeren == false)
                {
                    overstek = dakObjectRand.OverstekGezet() ? dakObjectRand.Overstek.Value : DakObject.Overstek;
                }

                dakRandHoogte = dakObjectRand.GoothoogteGezet() ? dakObjectRand.GootHoogte.Value : DakObject.GootHoogte;

                if (DhDakUtils.isAlmostZero(dakObjectRand.Bulge))
                {
                    // A straight side gets one chain starting at its begin point and running along
                    // the side direction.
                    MaakVlakkenVoorZijde(vlakken, bBovenVlak, ref faceNr, i, pz1, dir,
                        dakObjectRand, dakRandHoogte, nokFactor, overstek);
                }
                else
                {
                    // The arc's included angle is 4·atan(bulge). Example: bulge 1 gives θ = π, a
                    // half circle.
                    DhGePunt centerPt = DhDakUtils.arcMP(pz1, pz2, dakObjectRand.Bulge);

                    double theta;
                    theta = Math.Atan(dakObjectRand.Bulge) * 4;
                    int steps = dakObjectRand.mAantal;
                    // With mAantal 1 the step count is estimated from the angle and stored back as
                    // half the even edge count. Example: θ = π gives (int)(π·12 / 2π)·2 = 12 edges
                    // and mAantal 6.
                    if (steps == 1)
                    {
                        // one face per slope - use best estimate, make it even number
                        steps = STEPS_PER_FACE;
                        edgesNo = (int) ((Math.Abs(theta) * steps) / (2 * Math.PI)) * 2;
                        dakObjectRand.mAantal = edgesNo / 2;
                    }
                    else
                    {
                        edgesNo = steps * 2;
                    }

                    DhGeSegment segment = new DhGeBoogSegment(pz1, centerPt, pz2);

                    var transPt = ((DhGeBoogSegment) segment).MiddelPunt;

                    // Each point from SplitsInLijnen gets its own chain, directed along the
                    // tangent (Z crossed with the radius), so one arc side contributes several
                    // chains that all carry side number i.
                    foreach (var pz3 in segment.SplitsInLijnen(STEPS_PER_FACE, 0.001))
                    {
                        DhGeRichting radiaalV = new DhGeRichting(pz3 - transPt);
                        DhGeRichting tangentiaalV = DhGeRichting.ZAs().UitProduct(radiaalV);

                        MaakVlakkenVoorZijde(vlakken, bBovenVlak, ref faceNr, i, pz3, tangentiaalV,
                            dakObjectRand,
                            dakRandHoogte, nokFactor, overstek);
                    }
                }
            }

            return (true);
        }

        /// <summary>
        /// Traces the kepers of the roof. First it builds an edge list for every pair of
        /// neighbouring chains; then it repeatedly intersects neighbouring lists, takes the lowest
        /// point where two or more lists meet, closes those lists into keperLijstGereed and starts
        /// a new list from that point between the faces on either side. It stops when lists run
        /// out, no meeting point is found or the iteration cap is hit, and moves any lists still
        /// open into keperLijstGereed.
        /// </summary>
        public bool CalculateFaces(List<CRoofVlak> vlakken, List<DhKeperLijst> keperLijstGereed,
            bool bBovenVlak, DhDakObject dakObject)
        {
            DhKeperLijst edgeLijst = null;
            DhKeperLijst edgeLijstPower = null;
            DhKeperLijst edgeLijstVolgend = null;

            DhKeperSegment keper = null;

            // vorige keper van de iteratie
            DhKeperSegment bevorderSide = null;

            DhDakObject.VlakHoek ccTyp = DhDakObject.VlakHoek.CONVEX;
            int index = 0;
            int selecteerIndex;
            int dd;
            int nrZijde = 0;
            // The starting height comes from the public field mElevation, which this code does not
            // set; it is also the first reference height for picking meeting points.
            double elevation = mElevation;
            double schaalFactor = dakObject.NokFactor;
            double gootHoogte = dakObject.GootHoogte;
            DhGeRichting blokadeRichting = null;
            DhGeRichting splitRichting2 = null;
            DhGeRichting dir = null;
            DhGeRichting splitRichting = null;
            DhGePunt pz1 = null;
            DhGePunt splitPunt = null;
            CRoofVlak pvl = null;
            CRoofVlak vl = null;
            CRoofVlak vlakPrev, vlakNext, vlakMidden;
            int edgeLF = 0;
            DhGePunt snijPunt = null;
            double maxZ;
            int teEngForce;

            DhGePolygoon grondPolygoon = new DhGePolygoon(DakObject.Randen.Select(c => c.BeginPunt).ToList());
            // The ground outline is built from the begin points of the rands, so arcs count only
            // by their end points in this orientation test.
            mTekDir = TekenRichting(grondPolygoon.PolylijnPunten);

            // Alle zijden zijn kopgevels: de eerste zijde als plat dak opbouwen
            if (DakObject.Randen.Count(c => c.Kopgevel) == DakObject.Randen.Count)
            {
                // When every side is a gable, the first side is turned into a plain side with the
                // flat roof style and its chain is added to vlakken; the Kopgevel flag on that
                // rand stays false afterwards.
                DhDakVoetlijn kopGevelLijn = DakObject.Randen[0];
                kopGevelLijn.mVorm = DakObject.PlatdakStijl();
                pz1 = new DhGePunt(kopGevelLijn.BeginPunt.x, kopGevelLijn.BeginPunt.y, elevation);
                blokadeRichting = new DhGeRichting(new DhGePunt(kopGevelLijn.EindPunt.x, kopGevelLijn.EindPunt.y, elevation) - pz1);
                kopGevelLijn.Kopgevel = false;
                MaakVlakkenVoorZijde(vlakken, bBovenVlak, ref index, nrZijde, pz1, blokadeRichting, kopGevelLijn,
                    gootHoogte, schaalFactor);
            }

            edgeLF = 0;
            // The global point and angle tolerances are tightened to 0.001 for the tracing and
            // restored after the loop; every comparison elsewhere that uses these statics sees the
            // tight values while this runs.
            double pntTol = DhGePunt.PuntTolerantie;
            double rotTol = DhGeRichting.HoekTolerantie;
            DhGePunt.PuntTolerantie = 0.001;
            DhGeRichting.HoekTolerantie = 0.001;
            List<DhKeperLijst> edgeH = new List<DhKeperLijst>();

            // Starting with the last chain makes the first pair (last, first), so the pairs close
            // around the outline.
            pvl = vlakken.Last();

            int cnt = vlakken.Count;

            DhGeRichting ComparedToNormal = new DhGeRichting(0, 0, -1);

            // Kepers tussen alle opeenvolgende vlakken bepalen
            for (int j = 0; j < cnt; j++)
            {
                vl = vlakken[j];
                // The sum of the two head normals is passed to MaakKeperlijst as its blokade
                // direction for intersectWith.
                ComparedToNormal = pvl.mVlak.Normaal + vl.mVlak.Normaal;

                ccTyp = DhDakObject.VlakHoek.CONCAVE;

                keper = MaakKeperlijst(out edgeLijst, keper, out ccTyp,
                    ref dir,
                    pvl, vl,
                    edgeH, ComparedToNormal);
                pvl = vl;
            }

            double actSeeHgt = elevation;
            // Iteration cap of three times the number of edge lists plus chains. Example: 4 lists
            // and 8 chains allow 36 passes.
            teEngForce = (edgeH.Count + vlakken.Count) * 3;
            int iteratie = 0;
            while (edgeH.Count > 0)
            {
                if (iteratie > teEngForce)
                {
                    break;
                }

                // Every list is reset, then intersected with its predecessor around the ring:
                // (last, 0), (0, 1), and so on.
                edgeH.ForEach(c => c.Reset());
                edgeLijstPower = edgeH.Last();

                foreach (var edgeRestList in edgeH)
                {
                    edgeLijstPower.IntersectWith(edgeRestList, false);
                    edgeLijstPower = edgeRestList;
                }

                DebugPrintsnijpunt(edgeH, "Snijpunten net berekend");

                // Zoek het laagste snijpunt dat met de volgende keperlijst gedeeld wordt
                selecteerIndex = -1;
                // maxZ starts huge and drops to each accepted height, so the lowest closing point
                // that the following list also reaches wins, within a 0.01 margin. Example:
                // candidates at 2400 and 2398 give 2400 first, then 2398 is rejected because it is
                // not at least 0.01 below... only points at least 0.01 lower replace the current
                // choice.
                maxZ = DhDakUtils.grootGetal;
                for (int bb = 0; bb < edgeH.Count; bb++)
                {
                    edgeLijstPower = edgeH[bb];
                    if ((edgeLijstPower.mSnKeper != null)
                        && (edgeLijstPower.mSnKeper.mIntersect.z <= maxZ - 0.01))
                    {
                        edgeLijstVolgend = edgeH[(bb + 1) % edgeH.Count];
                        if (edgeLijstVolgend.mSnKeper != null
                            && edgeLijstPower.mSnKeper.mIntersect.Equals(edgeLijstVolgend.mSnKeper.mIntersect)
                            && Math.Abs(edgeLijstPower.mSnKeper.mIntersect.z - actSeeHgt) < Math.Abs(maxZ + 0.01 - actSeeHgt))
                        {
                            edgeLF = bb;
                            maxZ = edgeLijstPower.mSnKeper.mIntersect.z;
                            selecteerIndex = 1;
                        }
                    }
                }

                // The chosen height becomes the reference for the next round's distance test.
                actSeeHgt = maxZ;

                if (selecteerIndex == -1)
                {
                    // No pair of neighbouring lists shares a closing point, so tracing stops and
                    // the remaining lists are moved out after the loop.
                    break;
                }

                DebugPrintKeperLijst(edgeH, "Na berekening snijpunten (na snijpunt berekening)");
                edgeLijstPower = edgeH[edgeLF];
                pz1 = edgeLijstPower.mSnKeper.mIntersect;

                edgeLijstVolgend = edgeLijstPower;
                // Lists at edgeLF are closed and moved to keperLijstGereed as long as the
                // following list closes at the same point; afterwards slot edgeLF holds the last
                // list meeting there, edgeLijstVolgend.
                while (edgeH.Count > 0)
                {
                    edgeLijst = edgeH[(edgeLF + 1) % edgeH.Count];
                    if ((edgeLijst.mSnKeper == null)
                        || !pz1.Equals(edgeLijst.mSnKeper.mIntersect))
                    {
                        break;
                    }

                    edgeLijstVolgend = edgeLijst;
                    edgeLijst = edgeH[edgeLF];
                    edgeLijst.gereed(bTekenDebug);
                    keperLijstGereed.Add(edgeLijst);
                    edgeH.Remove(edgeLijst);
                    // When the removal reaches the end of the list the slot wraps to 0.
                    if (edgeLF == edgeH.Count)
                    {
                        edgeLF = 0;
                    }
                }

                if (edgeH.Count == 0)
                {
                    break;
                }

                // After wrapping, lists at the end of edgeH that also close at pz1 are part of the
                // same meeting and are closed too; edgeLijstPower becomes the earliest of them.
                if (edgeLF == 0)
                {
                    while (edgeH.Count > 0)
                    {
                        edgeLijst = edgeH.Last();
                        if ((edgeLijst.mSnKeper == null)
                            || !pz1.Equals(edgeLijst.mSnKeper.mIntersect))
                        {
                            break;
                        }

                        edgeLijstPower = edgeLijst;
                        edgeLijst.gereed(bTekenDebug);
                        keperLijstGereed.Add(edgeLijst);
                        edgeH.Remove(edgeLijst);
                    }
                    if (edgeH.Count == 0)
                    {
                        break;
                    }
                }

                // The last list of the meeting is closed here as well; its slot is overwritten
                // with the new list started below.
                edgeLijstVolgend.gereed(bTekenDebug);
                keperLijstGereed.Add(edgeLijstVolgend);

                // The new keper runs between the face before the first meeting list and the face
                // after the last one; the middle face ends at pz1.
                vlakPrev = edgeLijstPower.mSnKeper.mVlakPrev;
                vlakNext = edgeLijstVolgend.mSnKeper.mVlakNext;
                vlakMidden = edgeLijstPower.mSnKeper.mVlakNext;

                // Richting bepalen van het vlak dat tussen de twee kepers verdwijnt
                if (vlakMidden.mType == CRoofVlak.faceTypes.Overlap)
                {
                    // When the middle face only overlaps, its direction is taken from the
                    // neighbour whose normal differs from it; with other types the overlapping
                    // neighbours and the keper directions decide.
                    if (vlakPrev.mVlak.Normaal == vlakMidden.mVlak.Normaal)
                    {
                        blokadeRichting = vlakNext.mVlak.Normaal;
                    }
                    else if (vlakNext.mVlak.Normaal == vlakMidden.mVlak.Normaal)
                    {
                        blokadeRichting = vlakPrev.mVlak.Normaal;
                    }
                }
                else
                {
                    blokadeRichting = vlakMidden.mVlak.Normaal;

                    if (vlakPrev.mType == CRoofVlak.faceTypes.Overlap
                        && vlakNext.mType == CRoofVlak.faceTypes.Overlap)
                    {
                        blokadeRichting = edgeLijstPower.mSnKeper.mDir.UitProduct(edgeLijstVolgend.mSnKeper.mDir);
                    }
                    else if (vlakPrev.mType == CRoofVlak.faceTypes.Overlap)
                    {
                        if (vlakPrev.mVlak.Normaal == vlakMidden.mVlak.Normaal)
                        {
                            blokadeRichting = edgeLijstVolgend.mSnKeper.mDir;
                        }
                    }
                    else if (vlakNext.mType == CRoofVlak.faceTypes.Overlap
                             && vlakNext.mVlak.Normaal == vlakMidden.mVlak.Normaal)
                    {
                        blokadeRichting = edgeLijstPower.mSnKeper.mDir;
                    }
                }

                dd = 0;
                bevorderSide = null;
                do
                {
                    // Each step moves both sides one face up their chains when a next face exists;
                    // a chain that has ended keeps its last face.
                    if (vlakPrev.mNext != null)
                    {
                        vlakPrev = vlakPrev.mNext;
                    }

                    if (vlakNext.mNext != null)
                    {
                        vlakNext = vlakNext.mNext;
                    }

                    switch (vlakPrev.intersectWith(vlakNext, ref dir, ref ccTyp, mTekDir, blokadeRichting, ref snijPunt))
                    {
                        case CRoofVlak.interSect.Snijlijn:
                        {
                            splitRichting = dir;

                            // When splitting reaches the end of either chain and both faces are
                            // normal, the keper direction is reversed and its convexity swapped.
                            if (vlakPrev.split(vlakNext, ref splitRichting, ref splitRichting2, ref splitPunt))
                            {
                                if (vlakPrev.mNext == null
                                    || vlakNext.mNext == null)
                                {
                                    if (vlakNext.mType == CRoofVlak.faceTypes.Normaal
                                        && vlakPrev.mType == CRoofVlak.faceTypes.Normaal)
                                    {
                                        dir = -dir;
                                        if (ccTyp == DhDakObject.VlakHoek.CONVEX)
                                            ccTyp = DhDakObject.VlakHoek.CONCAVE;
                                        else if (ccTyp == DhDakObject.VlakHoek.CONCAVE)
                                            ccTyp = DhDakObject.VlakHoek.CONVEX;
                                    }
                                }
                            }

                            // Next to a vertical face closed by a single vertical keper, the
                            // direction is turned toward the start of the neighbouring list.
                            dir = controleerRichtingPlat(edgeLijstPower, edgeLijstVolgend, dir, pz1, vlakPrev, vlakNext,
                                edgeH);
                            keper = new DhKeperSegment(pz1, dir, vlakPrev, vlakNext, ccTyp);
                            // Later kepers start at the intersection of the previous one; the
                            // first starts at the meeting point and replaces the list in slot
                            // edgeLF.
                            if (bevorderSide != null)
                            {
                                DhKeperSegment prev = edgeLijst.mKepers.Last();
                                keper.mStartPoint = prev.mIntersect;
                                edgeLijst.mKepers.Add(keper);
                            }
                            else
                            {
                                DhGePunt p = edgeH[edgeLF].mSnKeper.mIntersect;
                                keper.mStartPoint = p;
                                edgeLijst = new DhKeperLijst(keper);
                                edgeH[edgeLF] = edgeLijst;
                            }

                            // With bFlatRoof set, a concave keper next to a vertical face that has
                            // a further face in its chain reverses the blokade direction for the
                            // next step.
                            if (bFlatRoof && keper.mConCave == DhDakObject.VlakHoek.CONCAVE)
                            {
                                if (vlakPrev.mNext != null && DhDakUtils.isAlmostZero(vlakPrev.mVlak.Normaal.z))
                                {
                                    blokadeRichting = -blokadeRichting;
                                }
                                else if (vlakNext.mNext != null && DhDakUtils.isAlmostZero(vlakNext.mVlak.Normaal.z))
                                {
                                    blokadeRichting = -blokadeRichting;
                                }
                            }

                            // vlakWissel moves vlakPrev and vlakNext on; a result of 0 ends this
                            // chain of kepers.
                            dd = keper.vlakWissel(ref vlakPrev, ref vlakNext);
                            pz1 = keper.mIntersect;
                            bevorderSide = keper;
                            break;
                        }
                        // Parallel planes or a failed intersection end the chain of kepers.
                        case CRoofVlak.interSect.Parallel:
                            dd = 0; // einde
                            break;
                        case CRoofVlak.interSect.Fout:
                            dd = 0;
                            break;
                    }
                } while (dd != 0);

                iteratie++;
                // With three lists left, tracing ends only when all three close at one point;
                // otherwise the loop runs again. With two left they are intersected once more so
                // their closing kepers are set, and then tracing ends.
                if ((edgeH.Count > 0) && (edgeH.Count <= 3))
                {
                    if (edgeH.Count == 3)
                    {
                        edgeH.ForEach(c => c.Reset());
                        edgeLijstPower = edgeH.Last();
                        foreach (var edgeRestList in edgeH)
                        {
                            edgeLijstPower.IntersectWith(edgeRestList, false);
                            edgeLijstPower = edgeRestList;
                        }

                        DhGePunt intrTest = edgeH[0].mSnKeper?.mIntersect;
                        DhGePunt intrTestG = edgeH[1].mSnKeper?.mIntersect;
                        DhGePunt intrTestB = edgeH[2].mSnKeper?.mIntersect;
                        if (intrTest == null || intrTestG == null || intrTestB == null
                            || !intrTest.Equals(intrTestG) || !intrTestG.Equals(intrTestB))
                        {
                            continue;
                        }

                        break;
                    }

                    if (edgeH.Count == 2)
                    {
                        edgeH.ForEach(c => c.Reset());
                        edgeLijstPower = edgeH.Last();
                        foreach (var edgeRestList in edgeH)
                        {
                            edgeLijstPower.IntersectWith(edgeRestList, false);
                            edgeLijstPower = edgeRestList;
                        }
                    }

                    break;
                }
            }

            // The tolerances are restored only here, after the loop ends.
            DhGePunt.PuntTolerantie = pntTol;
            DhGeRichting.HoekTolerantie = rotTol;

            // Kopieer alle resterende kepers naar de gereed lijst
            while (edgeH.Count > 0)
            {
                edgeLijst = edgeH.Last();
                edgeLijst.gereed(bTekenDebug);
                keperLijstGereed.Add(edgeLijst);
                edgeH.RemoveAt(edgeH.Count - 1);
            }

            // Every chain face with at least three points is passed to checkPoints; this pass is
            // repeated once for each entry in vlakken.
            for (int i = 0; i < vlakken.Count; i++)
            {
                foreach (var snRoofVlak in vlakken)
                {
                    var fc1 = snRoofVlak;
                    while (fc1 != null)
                    {
                        if (!(fc1.mPoints.Count < 3)) {
                            fc1.checkPoints();
                        }

                        fc1 = fc1.mNext;
                    }
                }
            }

            return (true);
        }

        /// <summary>
        /// Signed area test: sums x1·y2 - x2·y1 over consecutive points. Example: square (0,0),
        /// (1,0), (1,1), (0,1) gives 0 + 0 + 1 + 1 = 2, sign +1 for counterclockwise order.
        /// </summary>
        private int TekenRichting(DhGePunten punten)
        {
            DhGePunt vorige = punten.Last;
            double som = 0;
            for (int i = 0; i < punten.Count; i++)
            {
                double kruisProduct = vorige.x * punten[i].y - punten[i].x * vorige.y;
                som += kruisProduct;
                vorige = punten[i];
            }
            return Math.Sign(som);
        }

        /// <summary>
        /// Next to a vertical face whose edge list holds one vertical keper, the direction is
        /// reversed if it points away from the start point of the list that opens next to that
        /// face; the test is done for the previous and the next face separately.
        /// </summary>
        private DhGeRichting controleerRichtingPlat(DhKeperLijst klP, DhKeperLijst klN, DhGeRichting dir, DhGePunt p1,
            CRoofVlak vvp, CRoofVlak vvn, List<DhKeperLijst> arKeperLijst)
        {
            if (DhDakUtils.isAlmostZero(vvp.Normaal.z) && klP.mKepers.Count() == 1
                && DhDakUtils.isParallelTo(klP.mKepers[0].mDir, DhGeRichting.ZAs()))
            {
                DhGePunt startPunt = arKeperLijst.FirstOrDefault(c => c.mKepers.First().mVlakNext == vvp).mKepers[0].mStartPoint;
                DhGeRichting richting = new DhGeRichting(p1, startPunt);
                if (richting.InProduct(dir) < 0)
                {
                    dir = -dir;
                }
            }

            if (DhDakUtils.isAlmostZero(vvn.Normaal.z) && klN.mKepers.Count() == 1
                && DhDakUtils.isParallelTo(klN.mKepers[0].mDir, DhGeRichting.ZAs()))
            {
                DhGePunt startPunt = arKeperLijst.FirstOrDefault(c => c.mKepers.First().mVlakPrev == vvn).mKepers[0].mStartPoint;
                DhGeRichting richting = new DhGeRichting(p1, startPunt);
                if (richting.InProduct(dir) < 0)
                {
                    dir = -dir;
                }
            }

            return dir;
        }

        private static void DebugPrintVlakData(List<CRoofVlak> vlakken)
        {
        }

        private void DebugPrintVlakkenOverzicht(List<CRoofVlak> vlakken)
        {
        }

        // Bepaalt de kepers tussen twee aangrenzende zijden
        private DhKeperSegment MaakKeperlijst(out DhKeperLijst kl, DhKeperSegment keper, out DhDakObject.VlakHoek concave,
            ref DhGeRichting dir,
            CRoofVlak vlakP, CRoofVlak vlakN, List<DhKeperLijst> arKeperLijst,
            DhGeRichting blokadeVlak)
        {
            // Walks the two chains of neighbouring sides upward in step: it intersects the current
            // faces into a keper, then moves on whichever side's next face the keper hits lower,
            // or both on a tie. It stops when either chain ends and returns the last keper it
            // made.
            kl = null;
            CRoofVlak vlakPV = vlakP;
            CRoofVlak vlakNV = vlakN;
            DhGePunt rawPoint = null;
            concave = DhDakObject.VlakHoek.CONCAVE;

            do
            {
                switch (vlakPV.intersectWith(vlakNV, ref dir, ref concave, mTekDir, blokadeVlak, ref rawPoint))
                {
                    case CRoofVlak.interSect.Snijlijn:
                        keper = new DhKeperSegment(rawPoint, dir, vlakPV, vlakNV, concave);
                        if (kl != null)
                        {
                            DhKeperSegment prev = kl.mKepers.Last();
                            keper.mStartPoint = prev.mIntersect;
                            kl.mKepers.Add(keper);
                        }
                        else
                        {
                            // The first keper's start is moved 6000 back along its direction so it
                            // begins well outside the roof edge before the list is created and
                            // added to arKeperLijst.
                            keper.mStartPoint -= keper.mDir * 6000;
                            kl = new DhKeperLijst(keper);
                            arKeperLijst.Add(kl);
                        }
                        break;
                    case CRoofVlak.interSect.Fout:
                        break;
                    case CRoofVlak.interSect.Parallel:
                        break;
                }

                // Zoek waar de keper de volgende vlakken aan beide zijden snijdt
                DhGePunt pLeft = keper.mStartPoint + keper.mDir * DhDakUtils.grootGetal;
                DhGePunt pRight = pLeft;
                DhGeLijnSegment lineScan = new DhGeLijnSegment(keper.mStartPoint, keper.mIntersect);
                if ((vlakNV.mNext != null))
                {
                    DhGePunten interSections = lineScan.Snij(vlakNV.mNext.mVlak);
                    if (interSections.Count == 1)
                    {
                        pLeft = interSections[0];
                    }
                }

                if ((vlakPV.mNext != null))
                {
                    DhGePunten interSections = lineScan.Snij(vlakPV.mNext.mVlak);
                    if (interSections.Count == 1)
                    {
                        pRight = interSections[0];
                    }
                }

                // Example: hits at z 2000 on both sides are a tie, so both chains advance and the
                // keper ends at the right-hand hit.
                if ((pLeft.z < pRight.z) || DhDakUtils.isAlmostEqual(pLeft.z, pRight.z))
                {
                    keper.mIntersect = pLeft;
                    vlakNV = vlakNV.mNext;
                }

                if ((pLeft.z > pRight.z) || DhDakUtils.isAlmostEqual(pLeft.z, pRight.z))
                {
                    keper.mIntersect = pRight;
                    vlakPV = vlakPV.mNext;
                }
            } while ((vlakPV != null) && (vlakNV != null));


            return (keper);
        }

        private static void DebugPrintKeperLijst(List<DhKeperLijst> arKeperLijst, string opmerking = "")
        {
        }

        private static void DebugPrintsnijpunt(List<DhKeperLijst> arKeperLijst, string opmerking = "")
        {
            for (int i = 0; i < arKeperLijst.Count; i++)
            {
                DhKeperLijst edg = arKeperLijst[i];
                DhGePunt p1Del = edg.mKepers[0].mStartPoint;
                if (edg.mSnKeper != null)
                {
                    DhKeperSegment edgsn = edg.mSnKeper;
                    var abac = edgsn.mIntersect;
                }
                else
                {
                    DhKeperSegment edd = edg.mKepers[0];
                }
            }
        }

        /// <summary>
        /// Adds one chain for a side starting at p1: the overhang plane first, then one plane per
        /// slope step with a distinct slope. For the top pass the slopes are raised by the package
        /// thickness and the overhang plane is pushed out by an edge shift that depends on the roof
        /// edge type.
        /// </summary>
        private void MaakVlakkenVoorZijde(List<CRoofVlak> vlakken, bool bBovenVlak, ref int nrVlak, int nrZijde,
            DhGePunt p1,
            DhGeRichting dir, DhDakVoetlijn sideData, double dakGootHoogte, double schaalFactor,
            double? overstek = null)
        {
            CRoofVlak pvl = null;

            // The side direction is oriented by the outline's orientation sign and normalised
            // before any plane is built from it.
            dir = (dir * mTekDir).Genormaliseerd();

            DhGeBasisVlakPlat vlak = null;
            double overhang = 0;

            // Slope priority is the side's angle, then the roof angle, then the first style step's
            // own angle.
            double slopeAngle = sideData.HoekGezet() ? sideData.Hoek.Value
                : (DakObject.HoekGezet() ? DakObject.Hoek.Value : sideData.mVorm[0].mAng);
            double rand = DakObject.DikteDakPakket;
            if (sideData.DakdikteGezet())
            {
                rand = sideData.DikteDakPakket.Value;
            }

            // The thickness, from the side when set and otherwise from the roof, is written into
            // the first style step so the later steps and the copy read the same value.
            sideData.mVorm[0].DikteDakPakket = rand;

            double dakHgt = dakGootHoogte;
            if (sideData.GoothoogteGezet())
            {
                dakHgt = sideData.GootHoogte.Value;
            }

            // A slope above 90 degrees marks the side as a gable and builds a single plane tilted
            // at that angle, starting at gutter height.
            if (slopeAngle > (Math.PI / 2))
            {
                sideData.Kopgevel = true;
                double valX = 1000 * Math.Cos(slopeAngle);
                double valY = 1000 * Math.Sin(slopeAngle) * schaalFactor;
                DhGeRichting normal = new DhGeRichting(valX * -dir.y, valX * dir.x, valY);
                vlak = new DhGeBasisVlakPlat(dir.UitProduct(normal).Genormaliseerd(),
                    p1 + new DhGeRichting(0, 0, dakHgt));
            }
            else
            {
                // Otherwise the first plane is vertical through the side line and moved outward by
                // the overhang.
                vlak = new DhGeBasisVlakPlat(dir.UitProduct(DhGeRichting.ZAs()), p1);

                // Het verticale overstekvlak naar buiten verschuiven
                overhang = overstek.HasValue ? overstek.Value : sideData.Overstek.Value;
                DhDakUtils.translateBy(vlak, overhang);
            }

            // Chain head is always an overhang-type face; gables end the chain here, so their face
            // has no slope faces after it.
            pvl = new CRoofVlak(vlak, nrZijde, dakHgt, overhang, CRoofVlak.faceTypes.OverStek)
            {
                mFaceNo = nrVlak++,
                mZijde = nrZijde,
                mPrev = null,
                mNext = null,
                mHoek = sideData.mVorm[0].mAng
            };

            CRoofVlak vlak2 = pvl;
            vlakken.Add(pvl);
            CRoofVlak pvl2 = null;

            // Kopgevels
            if (sideData.Kopgevel)
            {
                return;
            }

            sideData.mVorm[0].DikteDakPakket = rand;

            // first slope. Further ones are relative
            DhGeRichting verschuiving = vlak.Normaal * overhang + new DhGeRichting(0, 0, dakHgt);

            foreach (var voorwTest in sideData.mVorm)
            {
                slopeAngle = voorwTest.mAng;

                if (DakObject.HoekGezet())
                {
                    slopeAngle = DakObject.Hoek.Value;
                }
                if (sideData.HoekGezet())
                {
                    slopeAngle = sideData.Hoek.Value;
                }

                // Example: step length 1000 at 45 degrees with factor 1 and direction (1, 0, 0)
                // gives (0, 707, 707), a plane normal of about (0, -0.707, 0.707), and the next
                // step starting 707 further in and 707 higher; factor 0.75 lowers the rise to 530.
                double valX = voorwTest.mLen * Math.Cos(slopeAngle);
                double valY = voorwTest.mLen * Math.Sin(slopeAngle) * schaalFactor;
                DhGeRichting normal = new DhGeRichting(valX * -dir.y, valX * dir.x, valY);

                vlak = new DhGeBasisVlakPlat(dir.UitProduct(normal).Genormaliseerd(), p1 + verschuiving);

                // Only visible, non-vertical slopes are raised by the package thickness, and only
                // in the top pass when the package is not reversed.
                if (voorwTest.mIsZichtbaar && !DhDakUtils.isAlmostZero(vlak.Normaal.z))
                {
                    if (bBovenVlak && !DakObject.DakpakketOmkeren)
                    {
                        // alleen het bovenste vlak ophogen
                        DhDakUtils.translateBy(vlak, voorwTest.DikteDakPakket);
                    }
                }

                verschuiving += normal;
                // A step with the same slope as the previous face adds no face; it only moves the
                // start of the next step, so a chain can hold fewer faces than the style has
                // steps.
                if (!DhDakUtils.isParallelTo(vlak2.mVlak.Normaal, vlak.Normaal))
                {
                    pvl2 = new CRoofVlak(vlak, nrZijde, dakHgt, 0, CRoofVlak.faceTypes.Normaal)
                    {
                        mFaceNo = nrVlak++,
                        mZijde = nrZijde,
                        mIsVisible = voorwTest.mIsZichtbaar,
                        mDikte =
                            (voorwTest.mIsZichtbaar ||
                             voorwTest.mAng < (Math.PI / 2))
                                ? voorwTest.DikteDakPakket
                                : 0,
                        mVormStijlId = voorwTest.mVormStijlId,
                        mMateriaalId = voorwTest.mMateriaalId,
                        mPrev = vlak2,
                        mHoek = voorwTest.mAng
                    };
                    vlak2.mNext = pvl2;
                    vlak2 = pvl2;
                }
            }

            // The edge shift for the overhang plane is only computed in the top pass and needs at
            // least one slope face after it.
            if (bBovenVlak)
            {
                CRoofVlak vlak3 = pvl.mNext;
                if (vlak3 == null)
                {
                    return;
                }

                DhGeRichting normaal2 = vlak3.mVlak.Normaal;
                double dikte = vlak3.mDikte;
                DhDakObject.Dakrand dakObj = DakObject.DakvlakRand;
                if (sideData.Kopgevel)
                {
                    dakObj = DhDakObject.Dakrand.Vertikaal;
                }
                else if (sideData.DakRand == DhDakObject.Dakrand.Goedweer ||
                         sideData.DakRand != DhDakObject.Dakrand.Onbepaald)
                {
                    dakObj = sideData.DakRand;
                }

                double schuif = 0;
                // wrover is the horizontal part of the first slope normal. Example: at 45 degrees
                // with a thickness of 300, Horizontaal gives 300 / 0.707 ≈ 424, Haaks 0.707 · 300
                // ≈ 212, and Vertikaal 0.
                double wrover = Math.Sqrt(1 - normaal2.z * normaal2.z);

                switch (dakObj)
                {
                    case DhDakObject.Dakrand.Horizontaal:
                        if (wrover >= 0.001)
                        {
                            schuif = dikte / wrover;
                        }

                        break;
                    case DhDakObject.Dakrand.Vertikaal:
                        break;
                    case DhDakObject.Dakrand.Haaks:
                    default:
                        schuif = wrover * dikte;
                        break;
                }

                if (!DakObject.DakpakketOmkeren)
                {
                    DhDakUtils.translateBy(pvl.mVlak, schuif);
                }

                // The shift is stored as thickness even when a reversed package skips the move, so
                // CopyVlakkenVoorZijde still shifts the bottom copy by minus this value.
                pvl.mDikte = schuif;
            }
        }

        /// <summary>
        /// Copies every chain face by face and moves each copied plane by the face's thickness:
        /// forward for the top pass when the package is not reversed, backward otherwise. The
        /// copies are linked through mNext in the same order as the originals.
        /// </summary>
        private void CopyVlakkenVoorZijde(List<CRoofVlak> vlakken, List<CRoofVlak> vlakkenCopy, bool bBovenVlak)
        {
            double schuif = 0;

            foreach (var snVlakken in vlakken)
            {
                CRoofVlak detailGevel = snVlakken;
                CRoofVlak detailTheluur = new CRoofVlak(detailGevel);
                schuif = bBovenVlak && !DakObject.DakpakketOmkeren
                    ? detailGevel.mDikte
                    : -detailGevel.mDikte;

                DhDakUtils.translateBy(detailTheluur.mVlak, schuif);
                vlakkenCopy.Add(detailTheluur);
                while (detailGevel.mNext != null)
                {
                    detailGevel = detailGevel.mNext;
                    CRoofVlak snVlak = new CRoofVlak(detailGevel);
                    schuif = bBovenVlak && !DakObject.DakpakketOmkeren
                        ? detailGevel.mDikte
                        : -detailGevel.mDikte;
                    DhDakUtils.translateBy(snVlak.mVlak, schuif);
                    detailTheluur.mNext = snVlak;
                    detailTheluur = detailTheluur.mNext;
                }
            }
        }

        /// <summary>
        /// Turns the outline into one rand per segment, numbered from 0 in segment order, after
        /// calling DraaiOm when the outline's Tekenrichting is -1. Straight segments get bulge 0
        /// and arcs a bulge from their middle point; mAantal 1 makes createFaces estimate the arc
        /// step count, and the style is picked by DakStijl.
        /// </summary>
        private List<DhDakVoetlijn> MaakRoofSiteData(DhGeOppervlak opp)
        {
            int cnt = 0;
            List<DhDakVoetlijn> lst = new List<DhDakVoetlijn>();

            if (opp.Buitenkant.Tekenrichting() == -1)
            {
                opp.Buitenkant.DraaiOm();
            }

            foreach (DhGeSegment ds in opp.Buitenkant.Segmenten)
            {
                DhDakVoetlijn sd;
                sd = new DhDakVoetlijn();
                sd.ZijdeNummer = cnt;

                if (ds is DhGeLijnSegment)
                {
                    DhGeLijnSegment dl = ds as DhGeLijnSegment;
                    sd.BeginPunt = dl.BeginPunt;
                    sd.EindPunt = dl.EindPunt;
                    sd.Bulge = 0;
                }
                else
                {
                    DhGeBoogSegment db = ds as DhGeBoogSegment;
                    sd.BeginPunt = db.BeginPunt;
                    sd.EindPunt = db.EindPunt;

                    // Vlakboog in bulge omzetten
                    double bulge = DhDakUtils.arcBulge2(sd.BeginPunt, sd.EindPunt, db.MiddelPunt);
                    sd.Bulge = bulge;
                }

                sd.mAantal = 1;

                // Only Standaard and Mansarde set a style here; other values leave mVorm as the
                // new rand has it.
                switch (sd.DakStijl)
                {
                    case DhDakObject.DakStijlType.Standaard:
                        sd.mVorm = DakObject.VlakStijl();
                        break;
                    case DhDakObject.DakStijlType.Mansarde:
                        sd.mVorm = DakObject.MansardeStijl();
                        break;
                }

                lst.Add(sd);
                cnt++;
            }

            return (lst);
        }

        #region Initieel

        /// <summary>
        /// Result of the last Bereken, exposed through BerekeningGelukt.
        /// </summary>
        private bool mGelukt;

        public double mMaxHoogte;
        public double mMinHoogte;
        public int mMaxSulution;
        public int iVlak;
        public DhDakZijdeStijl mMansarde;
        public double mDikte;
        /// <summary>
        /// Starting height for tracing in CalculateFaces.
        /// </summary>
        public double mElevation;
        public double mFactor;
        /// <summary>
        /// Enables the blokade reversal for concave kepers next to vertical faces in
        /// CalculateFaces.
        /// </summary>
        public bool bFlatRoof;
        /// <summary>
        /// Set only through ZetMaximaleNokhoogte; when true, CalculateRoof runs the second,
        /// rescaled top pass.
        /// </summary>
        public bool bMaxNokHoogteSet;
        /// <summary>
        /// Passed to gereed whenever an edge list is closed.
        /// </summary>
        public bool bTekenDebug;
        public DhDakObject.NokHoogteFlags nokHoogteBerekeningFlag;
        public List<DhDakVoetlijn> sideInfo;

        /// <summary>
        /// Key under which every node line stores its category label; the constants below are the
        /// values it can take.
        /// </summary>
        public const string InfoString = "DakKnoopLijn";
        public const string InfoStringNok = "Nok";
        public const string InfoStringLood = "Loodlijn";
        public const string InfoStringGoot = "Gootlijn";
        public const string InfoStringTussenKeper = "Tussen keper";
        public const string InfoStringMansarde = "Mansarde";
        public const string InfoStringMansardeInwendig = "Mansarde Inwendig";
        public const string InfoStringHulpKeper = "Hulp keper";
        public const string InfoStringHoekKeper = "Hoek keper";
        public const string InfoStringKilKeper = "Kil Keper";
        public const string InfoStringTussenGording = "Tussen Gording";
        public const string InfoStringDakrandPlat = "Dakrand plat";
        public const string InfoStringDakrand = "Dakrand";
        public const string InfoStringDakrandLessenaar = "Dakrand lessenaar";
        public const string InfoStringDakplatNok = "Dakrand plat nok";
        public const string InfoStringDakplatVoet = "Dakrand plat voet";
        public const string InfoStringGootInwendig = "Goot inwendig";

        /// <summary>
        /// Target ridge height used as the numerator of NokFactor; 0 switches the limit off.
        /// </summary>
        public double mMaxNokHoogte = -1;

        /// <summary>
        /// Chain heads of the top and bottom faces, cleared and refilled by CalculateRoof.
        /// </summary>
        public List<CRoofVlak> mTopFaces = new List<CRoofVlak>();
        public List<CRoofVlak> mBottomFaces = new List<CRoofVlak>();

        /// <summary>
        /// Finished edge lists for the top and bottom faces, filled by CalculateFaces.
        /// </summary>
        public List<DhKeperLijst> mTopEdges = new List<DhKeperLijst>();
        public List<DhKeperLijst> mBottomEdges = new List<DhKeperLijst>();
        /// <summary>
        /// Visible bottom faces counted for success in Bereken and used by BasisVlakken.
        /// </summary>
        private List<DhDakVlak> mResultaatVlakken;
        private List<DhDakVlak> m3DVlakkenOnder;
        private List<DhDakVlak> m3DVlakkenBoven;
        private List<DhDakVlak> m3DVlakkenOnderHidden;
        private List<DhDakVlak> m3DVlakkenBovenHidden;
        /// <summary>
        /// Caches for AfknipVolume and Model3D; null forces a rebuild, which Bereken triggers.
        /// </summary>
        private List<DhGeMassiefElement> mAfknipVolume;
        private DhGeElementen mModel3D;
        public List<CRoofVlak> mWand = new List<CRoofVlak>();
        private List<DhDakVlak> m3DWandvlakBuiten;
        private List<DhDakVlak> m3DWandvlakBinnen;

        #endregion
    }
}
