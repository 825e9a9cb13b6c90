/*
 * Places a stretchable rectangle filling (DhKozijnRekkendeRechthoek) inside a frame opening
 * bounded by edge profiles, and derives its 2D, schematic, 3D and section geometry from the
 * rectangle's own geometry. Geometrie builds and caches the 2D cuts. AanzichtSchematisch,
 * Geometrie3D and GeefSnede all start from that cache, and Herteken clears it after the rectangle
 * changes. Verdeel can split the placement into two virtual inner placements separated by a stolp
 * profile. Once split, the schematic view, the 3D geometry, scaling and saving are handed to those
 * inner placements. Verschaal sizes the undivided rectangle from the rebate measure minus its
 * clearances, then redraws. Lees and OpslaanIn read and write the placement as an instance tree in
 * a project model, and XmlRead and XmlWrite serialise it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Xml;
using LorsaLin;
using DorviNo;
using DhDbData;
using DhGebouwModel;
using DhGeometrie;
using TorleVel;
using DhObject;

namespace TelroRix
{
    /// <summary>
    /// A filling placement whose content is one stretchable rectangle, or two mirrored halves once
    /// divided; it has no profile placements of its own except the stolp profile created by
    /// Verdeel.
    /// </summary>
    public class DhKozijnVullingRekkendeRechthoekPlaatsing : DhKozijnVullingPlaatsing
    {
        /// <summary>
        /// Written by XmlWrite as the XML element name that wraps the base class data.
        /// </summary>
        private const string mKlasseNaam = "TelroRix.DhKozijnVullingRekkendeRechthoekPlaatsing";
        /// <summary>
        /// Version number written next to the class name in XmlWrite.
        /// </summary>
        private const int mKlasseVersie = 1;

        /// <summary>
        /// Lazily built 2D geometry from the Geometrie getter; Herteken resets it to null so the
        /// next read rebuilds from the current rectangle.
        /// </summary>
        private DhGeGeometrie mGeometrie;
        /// <summary>
        /// Working copy of the filling's rectangle. Verschaal resizes this copy, so the filling
        /// definition keeps its own dimensions.
        /// </summary>
        private DhKozijnRekkendeRechthoek mRechthoek;
        /// <summary>
        /// Sum of the glass face areas found during the last non-divided AanzichtSchematisch
        /// rebuild; it stays 0 before the first build and for a divided placement.
        /// </summary>
        private double mDaglichtOppervlak;
        /// <summary>
        /// Stolp profile placement that Verdeel creates between the two halves; the divided
        /// branches of AanzichtSchematisch and Verschaal dereference it.
        /// </summary>
        private DhKozijnProfielPlaatsing mStolpprofiel;
        /// <summary>
        /// Stays -1 until Verschaal on an undivided placement stores the net rectangle width.
        /// </summary>
        private double mBreedte = -1;
        /// <summary>
        /// Stays -1 until Verschaal on an undivided placement stores the net rectangle height.
        /// </summary>
        private double mHoogte = -1;
        /// <summary>
        /// Candidate stolp profiles taken from the active series in Verdeel; KanVerdelen is true
        /// only while this list is non-empty.
        /// </summary>
        private List<DhKozijnProfielStolp> mStolpProfielen = new List<DhKozijnProfielStolp>();
        /// <summary>
        /// Elements emitted into the schematic view during the last rebuild; the list is cleared at
        /// the start of each non-divided rebuild.
        /// </summary>
        private List<DhGeElement> mTekenElementen = new List<DhGeElement>();
        /// <summary>
        /// Outlines of the glass faces whose areas make up mDaglichtOppervlak; the list is replaced
        /// at each rebuild so old faces are not kept.
        /// </summary>
        private List<DhGePolygoon> mDaglichtVlakken = new List<DhGePolygoon>();

        /// <summary>
        /// Builds a placement from a filling definition, passing null as the base's second
        /// argument. Width and height limits are copied only when the definition's rectangle
        /// provides them; otherwise the base's limits stay.
        /// </summary>
        public DhKozijnVullingRekkendeRechthoekPlaatsing(DhKozijnVullingRekkendeRechthoek vulling,
                                                         DhGe2DElement basisvlak,
                                                         List<DhKozijnProfielPlaatsing> randprofielen)
            : base(vulling, null, basisvlak, randprofielen) {
            if (vulling.RekkendeRechthoek.BreedteMaten != null) {
                BreedteBeperking = vulling.RekkendeRechthoek.BreedteMaten;
            }

            if (vulling.RekkendeRechthoek.HoogteMaten != null) {
                HoogteBeperking = vulling.RekkendeRechthoek.HoogteMaten;
            }

            // New placements always start with the session's closed-filling drawing style.
            Tekenstijl = DhKozijnSessieFactory.Huidig().KleurSchema.TekenStijlAanzichtVullingDicht;
        }

        /// <summary>
        /// All state comes from XmlRead, which reads only the base class part and resets the
        /// drawing style.
        /// </summary>
        public DhKozijnVullingRekkendeRechthoekPlaatsing(XmlNode ParentNode) {
            XmlRead(ParentNode);
        }

        /// <summary>
        /// Used by Copy. The rectangle is copied, so each half created in Verdeel can be resized on
        /// its own by Verschaal. The stolp profile list and the stolp placement are assigned by
        /// reference and so are shared with the source.
        /// </summary>
        private DhKozijnVullingRekkendeRechthoekPlaatsing(DhKozijnVullingRekkendeRechthoekPlaatsing bron)
            : base(bron) {
            Rechthoek = bron.Rechthoek.Copy() as DhKozijnRekkendeRechthoek;
            Geometrie = bron.Geometrie;
            Tekenstijl = bron.Tekenstijl;
            StolpProfielen = bron.StolpProfielen;
            Stolpprofiel = bron.Stolpprofiel;
        }

        /// <summary>
        /// Builds a placement from a stored instance through Lees. Lees reports problems in the
        /// session error list and returns false rather than throwing, so a failed read still yields
        /// an object.
        /// </summary>
        internal DhKozijnVullingRekkendeRechthoekPlaatsing(DhInstantie instantie,
                                                           DhInstantiesModel project,
                                                           DhGe2DElement basisvlak,
                                                           List<DhKozijnProfielPlaatsing> randprofielen,
                                                           DhKozijnVulling vullingDef = null) {
            Lees(instantie, project, basisvlak, randprofielen, vullingDef);
        }

        /// <summary>
        /// The schematic elevation is cached in the base property and rebuilt only while that
        /// property is null. Herteken clears it. A divided placement combines its halves' schematic
        /// symbols with the stolp symbol. An undivided one turns the symbol cut of Geometrie into
        /// styled faces and lines, then moves the result to the rebate's lower-left corner.
        /// </summary>
        public override DhGeGeometrie AanzichtSchematisch {
            get {
                if (base.AanzichtSchematisch != null) {
                    return base.AanzichtSchematisch;
                }

                var sessie = DhKozijnSessieFactory.Huidig();

                // The daylight sum and face list are reset on each rebuild so areas are not
                // counted twice; the divided branch adds nothing, so the area stays 0 there.
                mDaglichtOppervlak = 0;
                mDaglichtVlakken   = new List<DhGePolygoon>();

                var geometrie = new DhGeGeometrie();
                var sneedef   = new DhGe2DModel(SnedeType.Symbool);
                geometrie.Snedes.Add(sneedef);

                if (IsVerdeeld) {
                    for (var i = 0; i < InnerVullingPlaatsingen.Count; i++) {
                        var innerPlaatsing = InnerVullingPlaatsingen[i];

                        // Drawing definitions are merged first so that every style referenced by
                        // the inner elements also exists in the combined geometry.
                        geometrie.AfbeeldDefinities.Merge(innerPlaatsing.AanzichtSchematisch.AfbeeldDefinities);

                        // Each inner placement is of this same class, so its schematic view has
                        // its single Symbool cut at index 0.
                        DhGeElementen elementen = ((DhGeElementen)innerPlaatsing.AanzichtSchematisch.Snedes[0]).GeefAfbeeldModel();
                        // The second half is mirrored about a vertical axis through the centre of
                        // its own outer outline, so the two symbols face each other while its
                        // position stays in place.
                        if (i == 1) {
                            var bb       = ((DhGePolylijn)innerPlaatsing.TekenvlakBuitenkant).BoundingBox;
                            var spiegel  = new DhGeTransformatie();
                            var midden   = bb.Midden;

                            spiegel.SpiegelY(0, midden);

                            elementen.Transformeer(spiegel);
                        }

                        sneedef.AddRange(elementen);
                    }

                    // The stolp symbol is added after both halves. mStolpprofiel must therefore
                    // have been set by Verdeel before a divided view is requested.
                    geometrie.AfbeeldDefinities.Merge(mStolpprofiel.AanzichtSchematisch.AfbeeldDefinities);

                    sneedef.AddRange(((DhGeElementen)mStolpprofiel.AanzichtSchematisch.Snedes[0]).GeefAfbeeldModel());
                }
                else {
                    // Every emitted element is tagged with this placement's ObjectId through
                    // KoppelId.
                    var koppelId  = new DhGeObjectId(ObjectId);
                    // The work is done on a copy of the cached Geometrie, so the translations
                    // below leave the cache untouched.
                    var schematisch = this.Geometrie.Copy() as DhGeGeometrie;

                    try {
                        // Any exception inside this block is caught below. Whatever was added to
                        // sneedef before the exception is kept, and the generic face fallback runs
                        // only if nothing was added.
                        if (schematisch.Snedes[SnedeType.Symbool] != null) {
                            var symboolmodel = ((DhGeElementen)schematisch.Snedes[SnedeType.Symbool]).GeefAfbeeldModel() as DhGe2DModel;

                            var glastekenstijl = sessie.KleurSchema.TekenStijlAanzichtVullingDicht;
                            var speciaalTekenstijl = sessie.KleurSchema.TekenStijlAanzichtVullingTransparant;

                            geometrie.AfbeeldDefinities.Add(glastekenstijl);
                            geometrie.AfbeeldDefinities.Add(speciaalTekenstijl);

                            mTekenElementen.Clear();

                            // Faces become styled faces, lines keep their own style, and other
                            // element kinds are not copied into the view.
                            for (var i = 0; i < symboolmodel.Count; i++) {
                                if (symboolmodel[i] is DhGe2DElement) {
                                    var element = symboolmodel[i] as DhGe2DElement;      // Zou een vlak moeten zijn

                                    // The material is looked up by the element's material id;
                                    // faces whose material is not found are left out of the view.
                                    var materiaal = CYMELIA.Zoektocht.Model[symboolmodel[i].MateriaalId.Id];
                                    if (materiaal != null) {
                                        var standaarttekenstijl     = glastekenstijl;
                                        var speciaaltekenstijlToepassen = false;

                                        // The test is a case-insensitive substring match. A
                                        // material named "Isolatieglas" lowercases to
                                        // "isolatieglas", contains "glas", and gets the
                                        // transparent style; any other material gets the closed
                                        // style.
                                        if (materiaal.Naam.ToLower().Contains("glas")) {
                                            standaarttekenstijl         = speciaalTekenstijl;
                                            speciaaltekenstijlToepassen = true;
                                        }

                                        var vlakplaatsingOorsprong = this.TekenVlak.GeefOorsprong();
                                        var c = new DhGePunt();
                                        var b = element.Oppervlak.Buitenkant;
                                        // The face's outer outline is translated by the origin of
                                        // its flat base plane, so an outline stored relative to
                                        // that plane ends up in the geometry's common coordinates
                                        // before a new face is made from it.
                                        var crossing = new DhGeTransformatie();
                                        crossing.Verplaats(((element.Oppervlak.BasisVlak as DhGeBasisVlakPlat).Oorsprong + c) );
                                        b.Transformeer(crossing);

                                        var nieuwVlak = DhKozijnGeometrieHelper.MaakVlak(b, standaarttekenstijl);
                                        nieuwVlak.KoppelId = koppelId;

                                        sneedef.Add(nieuwVlak);
                                        mTekenElementen.Add(nieuwVlak);

                                        // Only glass faces count toward daylight. For example, two
                                        // glass outlines of 800 × 1200 give 960000 each, so
                                        // mDaglichtOppervlak ends at 1920000.
                                        if (speciaaltekenstijlToepassen) {
                                            mDaglichtOppervlak += b.Oppervlakte();

                                            mDaglichtVlakken.Add(b);
                                        }
                                    }
                                }
                                else if (symboolmodel[i] is DhGe1DElement) {
                                    var symboolmodellijn = symboolmodel[i] as DhGe1DElement;

                                    // A line keeps the drawing style it has in Geometrie. Lines
                                    // whose style id is not found there are skipped.
                                    var definitie = this.Geometrie.AfbeeldDefinities[symboolmodellijn.StijlObjectId];
                                    if (definitie != null) {
                                        //controleer of elementstijl al aanwezig is.
                                        if (geometrie.AfbeeldDefinities[definitie.ObjectId] == null) {
                                            geometrie.AfbeeldDefinities.Add(definitie);
                                        }

                                        //plaats kopie van het element symbool in de schematische geometrie
                                        var nieuwElement = symboolmodel[i].Copy() as DhGe1DElement;
                                        nieuwElement.KoppelId = koppelId;
                                        sneedef.Add(nieuwElement);
                                        mTekenElementen.Add(nieuwElement);
                                    }
                                }
                            }

                            // The rebate outline supplies the anchor for the whole schematic view.
                            var dagmaat    = GeefSponningMaat();
                            var bb          = ((DhGePolylijn)dagmaat).BoundingBox;

                            // The y and z of the corner are swapped to turn a 3D corner into an
                            // elevation offset. A corner at (100, 0, 50) gives a translation of
                            // (100, 50, 0).
                            var tr    = new DhGePunt {
                                x = bb.LinksOnderVoor.x,
                                y = bb.LinksOnderVoor.z,
                                z = bb.LinksOnderVoor.y
                            };

                            var transformatie = new DhGeTransformatie(tr);

                            geometrie.Transformeer(transformatie);
                        }
                    }
                    catch (Exception ex) { }

                    // No element was produced, for example when there is no symbol cut or no
                    // material matched. The placement's own drawing face is then shown with the
                    // placement's style, so the view is never empty.
                    if (sneedef.Count == 0) {
                        //geen specifieke stijl aangetroffen, voeg een standaard stijl toe en een generiek vlak
                        if (!geometrie.AfbeeldDefinities.Contains(Tekenstijl)) {
                            geometrie.AfbeeldDefinities.Add(Tekenstijl);
                        }

                        //plaats kopie van het element symbool in de schematische geometrie
                        var nieuwTekenVlak = TekenVlak.Copy() as DhGe2DElement;
                        nieuwTekenVlak.KoppelId = koppelId;
                        nieuwTekenVlak.StijlObjectId = Tekenstijl.ObjectId;
                        sneedef.Add(nieuwTekenVlak);
                    }
                }
                // The result is cached in the base until Herteken clears mAanzichtSchematisch.
                base.AanzichtSchematisch = geometrie;

                return base.AanzichtSchematisch;
            }
        }

        /// <summary>
        /// Only the setter is overridden and it only forwards to the base; the getter is inherited
        /// unchanged.
        /// </summary>
        public override DhKozijnVullingDraaiRichtingEnum BewegingsKarakteristiek {
            set {
                base.BewegingsKarakteristiek = value;
            }
        }

        /// <summary>
        /// Net rectangle width set by Verschaal: the rebate width minus the hinge-side and
        /// closing-side clearances. It stays -1 on a divided placement.
        /// </summary>
        public double Breedte {
            get { return mBreedte; }
          protected  set { mBreedte = value; }
        }

        /// <summary>
        /// Set by Verdeel from the active series, possibly to null; copies made afterwards share
        /// the same list.
        /// </summary>
        public List<DhKozijnProfielStolp> StolpProfielen {
            get { return mStolpProfielen; }
            private set { mStolpProfielen = value; }
        }

        /// <summary>
        /// Returns the value computed by the last AanzichtSchematisch rebuild, so it reads 0 until
        /// the schematic view has been built.
        /// </summary>
        public override double DaglichtOppervlak {
            get { return mDaglichtOppervlak; }
        }

        /// <summary>
        /// Builds the 2D geometry once from the rectangle's geometry: a left cut, a right cut and a
        /// symbol cut, each as a nested placement with the rectangle's CAD sequence number, plus
        /// copies of its 2.5D and 3D models. The result is cached until Herteken.
        /// </summary>
        public override DhGeGeometrie Geometrie {
            get {
                if (mGeometrie == null) {
                    var geometrie = new DhGeGeometrie();

                    var snede2D   = new DhGe2DModel(SnedeType.SnedeNaarLinks);
                    var snedeDag  = new DhGe2DModel(SnedeType.SnedeNaarRechts);
                    var sneedef   = new DhGe2DModel(SnedeType.Symbool);

                    geometrie.Snedes.Add(snede2D);
                    geometrie.Snedes.Add(snedeDag);
                    geometrie.Snedes.Add(sneedef);

                    var spiegel = new DhGeTransformatie();
                    // Without SpiegelX the transformation stays empty and the call below leaves
                    // the geometry as it is.
                    if (Rechthoek.SpiegelX) {
                        spiegel.SpiegelZ(0);
                    }

                    // The three calls differ only in the cut type, so all three cuts share the
                    // same nesting and sequence number.
                    DhKozijnGeometrieHelper.MaakGenestePlaatsing2D(geometrie, Rechthoek.Geometrie, SnedeType.SnedeNaarLinks,
                                                                   null, null, Rechthoek.CadcodeVolgnummer);
                    DhKozijnGeometrieHelper.MaakGenestePlaatsing2D(geometrie, Rechthoek.Geometrie, SnedeType.SnedeNaarRechts,
                                                                   null, null, Rechthoek.CadcodeVolgnummer);
                    DhKozijnGeometrieHelper.MaakGenestePlaatsing2D(geometrie, Rechthoek.Geometrie, SnedeType.Symbool,
                                                                   null, null, Rechthoek.CadcodeVolgnummer);
                    geometrie.Model2D5 = Rechthoek.Geometrie.Model2D5.Copy() as DhGe3DModel;
                    geometrie.Model3D  = Rechthoek.Geometrie.Model3D.Copy() as DhGe3DModel;

                    // Only the copies are mirrored. The rectangle's own geometry comes from the
                    // shared geometry cache and is left as it is, so every build starts from the
                    // same unmirrored source.
                    geometrie.Transformeer(spiegel);

                    mGeometrie = geometrie;
                }

                return mGeometrie;
            }
        }

        /// <summary>
        /// Built only for an undivided placement and cached in mGeometrie3D. It copies Geometrie,
        /// moves it to the rebate corner on the hinge side plus the clearances, and shifts it in
        /// depth to the front of the frame edge profile. For a divided placement it returns
        /// whatever mGeometrie3D already holds.
        /// </summary>
        public override DhGeGeometrie Geometrie3D {
            get {
                if (mGeometrie3D == null && !IsVerdeeld) {
                    var geo = this.Geometrie.Copy() as DhGeGeometrie;

                    // GeefSponningMaat supplies the rebate outline whose bounding-box corners
                    // serve as start points.
                    var dag = GeefSponningMaat() as DhGePolygoon;
                    var boundingBoxDag = ((DhGePolylijn)dag).BoundingBox;

                    DhGeTransformatie transformatieVolgas = new DhGeTransformatie();

                    DhGePunt dagmaat = ((DhGePolylijn)dag).BoundingBox.LinksOnderVoor;

                    // The clearances here are read from the filling definition's rectangle, not
                    // from the working copy held in Rechthoek.
                    DhKozijnRekkendeRechthoek rekkendeRechthoek = (this.Vulling as DhKozijnVullingRekkendeRechthoek).RekkendeRechthoek;

                    // For these movements the start point is the lower-left corner, moved inward
                    // by the hinge clearance in x and by the free-side clearance in y. A corner at
                    // (0, 0) with clearances 3 and 2 becomes (3, 2).
                    if ((BewegingsKarakteristiek == DhKozijnVullingDraaiRichtingEnum.DraaiBinnenRechts ||
                         BewegingsKarakteristiek == DhKozijnVullingDraaiRichtingEnum.DraaiBinnenRechtsVal ||
                         BewegingsKarakteristiek == DhKozijnVullingDraaiRichtingEnum.DraaiBuitenLinks ||
                         BewegingsKarakteristiek == DhKozijnVullingDraaiRichtingEnum.DraaiBuitenLinksUitzet ||
                         BewegingsKarakteristiek == DhKozijnVullingDraaiRichtingEnum.SchuifBinnenRechts ||
                         BewegingsKarakteristiek == DhKozijnVullingDraaiRichtingEnum.SchuifBuitenRechts)) {
                        dagmaat.x += rekkendeRechthoek.StelruimteHangzijde;
                        dagmaat.y += rekkendeRechthoek.StelruimteVrijezijde;
                    }
                    else if (BewegingsKarakteristiek == DhKozijnVullingDraaiRichtingEnum.DraaiBinnenLinks ||
                             BewegingsKarakteristiek == DhKozijnVullingDraaiRichtingEnum.DraaiBinnenLinksVal ||
                             BewegingsKarakteristiek == DhKozijnVullingDraaiRichtingEnum.DraaiBuitenRechts ||
                             BewegingsKarakteristiek == DhKozijnVullingDraaiRichtingEnum.DraaiBuitenRechtsUitzet ||
                             BewegingsKarakteristiek == DhKozijnVullingDraaiRichtingEnum.SchuifBinnenLinks ||
                             BewegingsKarakteristiek == DhKozijnVullingDraaiRichtingEnum.SchuifBuitenLinks) {
                        // For these movements the start point is the lower-right corner, moved
                        // back by the hinge clearance, and the geometry is mirrored so its hinge
                        // side matches. A right corner at x = 900 with a hinge clearance of 3
                        // gives x = 897.
                        dagmaat = boundingBoxDag.RechtsOnderVoor;
                        dagmaat.x -= rekkendeRechthoek.StelruimteHangzijde;
                        dagmaat.y += rekkendeRechthoek.StelruimteVrijezijde;

                        //spiegel in X richting (y as)
                        transformatieVolgas.SpiegelY(0);
                    }

                    var spX = Rechthoek.SpiegelX;
                    var spY = Rechthoek.SpiegelY;

                    var tr = new DhGeTransformatie();

                    // The start point is measured in the elevation plane. It is turned a quarter
                    // turn about X before it is used as the translation of the 3D geometry.
                    tr.RoteerX(Math.PI / 2);
                    dagmaat = dagmaat * tr;

                    transformatieVolgas.Verplaats(dagmaat);
                    geo.Transformeer(transformatieVolgas);

                    // The first frame (kader) edge profile running left or right gives the depth
                    // reference. Without one the method throws, because the front position cannot
                    // be derived.
                    DhKozijnProfielPlaatsing stolp = this.Relatie.BevatRandprofielen.Find(delegate(DhKozijnProfielPlaatsing c) {
                        return c is DhKozijnProfielKaderPlaatsing
                            && (c.Richting == DhKozijnOrientatieEnum.Links ||
                                c.Richting == DhKozijnOrientatieEnum.Rechts);
                    });
                    if (stolp == null) {
                        throw new DhKozijnException("Kan voorkant van rekkende rechthoek niet bepalen omdat het randprofiel niet gevonden werd.");
                    }

                    var yPositie     = stolp.ProfielSet.PasvormA.Ankerpunt.z;
                    // For a profile placed between two fields, the parallel rebate segment is
                    // compared with the profile's own direction. A dot product of the unit
                    // directions below -0.9 means they run almost opposite (more than about 154°),
                    // so the anchor of fit B is used instead of fit A.
                    if (stolp.IsTussenPlaatsing) {
                        DhGeSegment tussenSegment    = DhKozijnGeometrieHelper.BepaalParallelSegment(stolp.Segment, ((DhGePolylijn)dag).Segmenten);
                        var        relatievePositie = tussenSegment.GeefStartRichting().Genormaliseerd().InProduct((DhGePunt)stolp.Segment.GeefStartRichting().Genormaliseerd());

                        if (relatievePositie < -0.9) {
                            yPositie     = stolp.ProfielSet.PasvormB.Ankerpunt.z;
                        }
                    }

                    var yVerplaatsing = 0.00;
                    var boundingBoxDraairichting = Rechthoek.PasvormLinks.Plaatsing as DhGeBoundingBox;

                    // For an inner rebate the depth of the left fit's lower-right front corner is
                    // added to the anchor depth; otherwise the depth of its upper-right front
                    // corner is subtracted. With an anchor of 20 and a corner depth of 12 this
                    // gives 32 or 8.
                    if (SponningType == DhKozijnVullingSponningTypeEnum.Binnen) {
                        var voorzijde = Math.Abs(boundingBoxDraairichting.RechtsOnderVoor.y);
                        yVerplaatsing = yPositie + voorzijde;
                    }
                    else {
                        var voorzijde = Math.Abs(boundingBoxDraairichting.RechtsBovenVoor.y);
                        yVerplaatsing = yPositie - voorzijde;
                    }

                    DhGeTransformatie transformatieVolgasverplaatsing = new DhGeTransformatie();
                    transformatieVolgasverplaatsing.Verplaats(new DhGePunt(0.00, yVerplaatsing, 0.00));

                    // The depth shift is applied as a separate translation after the in-plane
                    // placement above.
                    geo.Transformeer(transformatieVolgasverplaatsing);

                    mGeometrie3D = geo;
                }

                return mGeometrie3D;
            }
        }

        /// <summary>
        /// Rebuilt on every call, not cached. A divided placement first sets itself as the parent
        /// of each half, then merges the halves' results. An undivided one takes the 3D model when
        /// it has elements and otherwise the 2.5D model, then applies profile colours.
        /// </summary>
        public override DhGeGeometrie Geometrie3DBewerkt {
            get {
                var geometrie = new DhGeGeometrie();

                if (IsVerdeeld) {
                    var geometrieLijst = new List<DhGeGeometrie>();

                    foreach (var innerVullingsPlaatsing in this.InnerVullingPlaatsingen) {
                        innerVullingsPlaatsing.VullingOuder = this;
                        var geo                             = innerVullingsPlaatsing.Geometrie3DBewerkt;
                        geometrieLijst.Add(geo);
                    }
                    geometrie = DhKozijnGeometrieHelper.GeometrieSamenVoegen(geometrieLijst);
                }
                else {
                    var sessie = DhKozijnSessieFactory.Huidig();
                    var rechthoek = this.Vulling as DhKozijnVullingRekkendeRechthoek;
                    // The colour steps run in a fixed order: ZetHulsKleurKlaar, then
                    // PasKleurToeOp, then ResetHulsKleur. This resets the session colour state
                    // again after this rectangle has been coloured.
                    sessie.Aanzicht.ProfielKleuren.ZetHulsKleurKlaar(rechthoek);
                    geometrie.Model2D5 = Geometrie3D.Model3D.Count > 0 ? Geometrie3D.Model3D : Geometrie3D.Model2D5;
                    geometrie.MergeDefinities(Geometrie3D);
                    sessie.Aanzicht.ProfielKleuren.PasKleurToeOp(geometrie.Model2D5, geometrie, rechthoek);
                    sessie.Aanzicht.ProfielKleuren.ResetHulsKleur();
                }

                return geometrie;
            }
        }

        public double Hoogte {
            get { return mHoogte; }
            protected set { mHoogte = value; }
        }

        /// <summary>
        /// True only while stolp profiles are known. The list starts empty and is filled, or set to
        /// null, by Verdeel.
        /// </summary>
        public override bool KanVerdelen {
            get {
                return mStolpProfielen != null && mStolpProfielen.Count > 0;
            }
        }

        /// <summary>
        /// A new list holding only this placement's own ObjectId is returned on each call.
        /// </summary>
        public override DhGeObjectIds ObjectIds {
            get {
                DhGeObjectIds lijst = new DhGeObjectIds();
                lijst.Add(new DhGeObjectId(ObjectId));
                return lijst;
            }
        }

        /// <summary>
        /// On first read, the working copy is created from the filling's rectangle. The cast throws
        /// if Vulling is of another filling type. The setter replaces the copy outright.
        /// </summary>
        public DhKozijnRekkendeRechthoek Rechthoek {
            get {
                if (mRechthoek == null)
                    mRechthoek =
                        ((DhKozijnVullingRekkendeRechthoek) Vulling).RekkendeRechthoek.Copy() as
                            DhKozijnRekkendeRechthoek;
                return mRechthoek;
            }
            set { mRechthoek = value; }
        }

        public override DhKozijnVullingSponningTypeEnum SponningType {
            get {
                // This is a bitwise flag test. Only the left fit's type decides, and any type
                // without the Binnen bit counts as Buiten.
                if ((Rechthoek.PasvormLinks.Type & DhKozijnPasvormTypeEnum.Binnen) == DhKozijnPasvormTypeEnum.Binnen) {
                    return DhKozijnVullingSponningTypeEnum.Binnen;
                }

                return DhKozijnVullingSponningTypeEnum.Buiten;
            }
        }

        public DhKozijnProfielPlaatsing Stolpprofiel {
          get { return mStolpprofiel; }
          set { mStolpprofiel = value; }
        }

        /// <summary>
        /// Builds the display name as "Raam " or "Deur ", then the filling's rebate name, then a
        /// movement suffix, and passes the result through EersteHoofdletter. A door with
        /// DraaiBinnenLinks and rebate name "A" gives "Deur A linksdraaiend" before that call.
        /// OpslaanIn uses it as the instance name.
        /// </summary>
        public override string ToepassingOmschrijving {
            get {
                var rechthoek = (this.Vulling as DhKozijnVullingRekkendeRechthoek);
                var naam      = "Raam ";
                if (rechthoek.Soort == DhKozijnVullingDraaiSoortEnum.Deur) {
                    naam = "Deur ";
                }

                naam += this.Vulling.SponningNaam;

                var richting = "";
                switch (this.BewegingsKarakteristiek) {
                    case DhKozijnVullingDraaiRichtingEnum.DraaiBuitenLinks:
                        richting = " linksdraaiend";
                        break;
                    case DhKozijnVullingDraaiRichtingEnum.DraaiBuitenRechts:
                        richting = " rechtsdraaiend";
                        break;
                    case DhKozijnVullingDraaiRichtingEnum.DraaiBuitenUitzet:
                        richting = " uitzet";
                        break;
                    case DhKozijnVullingDraaiRichtingEnum.DraaiBinnenLinks:
                        richting = " linksdraaiend";
                        break;
                    case DhKozijnVullingDraaiRichtingEnum.DraaiBinnenRechts:
                        richting = " rechtsdraaiend";
                        break;
                    case DhKozijnVullingDraaiRichtingEnum.DraaiBinnenRechtsVal:
                        richting = " rechtsdraaiend val";
                        break;
                    case DhKozijnVullingDraaiRichtingEnum.DraaiBinnenLinksVal:
                        richting = " linksdraaiend val";
                        break;
                    case DhKozijnVullingDraaiRichtingEnum.DraaiBinnenVal:
                        richting = " val";
                        break;
                    case DhKozijnVullingDraaiRichtingEnum.DraaiBuitenRechtsUitzet:
                        richting = " rechtsdraaiend uitzet";
                        break;
                    case DhKozijnVullingDraaiRichtingEnum.DraaiBuitenLinksUitzet:
                        richting = " linksdraaiend uitzet";
                        break;
                    case DhKozijnVullingDraaiRichtingEnum.DraaiBuitenUitzetZak:
                        richting = " uitzet zak";
                        break;
                    case DhKozijnVullingDraaiRichtingEnum.SchuifBinnenLinks:
                        richting = " schuif binnen links";
                        break;
                    case DhKozijnVullingDraaiRichtingEnum.SchuifBinnenRechts:
                        richting = " schuif binnen rechts";
                        break;
                    case DhKozijnVullingDraaiRichtingEnum.SchuifBuitenLinks:
                        richting = " schuif buiten links";
                        break;
                    case DhKozijnVullingDraaiRichtingEnum.SchuifBuitenRechts:
                        richting = " schuif buiten rechts";
                        break;
                    case DhKozijnVullingDraaiRichtingEnum.DraaiBuitenDubbel:
                        richting = " dubbel";
                        break;
                    case DhKozijnVullingDraaiRichtingEnum.DraaiBinnenDubbel:
                        richting = " dubbel";
                        break;
                    // Movements not listed here add no suffix, so the name ends with the rebate
                    // name.
                    default:
                    break;
                }

                naam += richting;

                return naam.EersteHoofdletter();
            }
        }

        /// <summary>
        /// Only forwards to the base class; the result is unchanged.
        /// </summary>
        public override bool BepaalMaximaleVerdeling(out int horizontaal, out int verticaal) {
            return base.BepaalMaximaleVerdeling(out horizontaal, out verticaal);
        }

        /// <summary>
        /// Creates a copy through the private copy constructor, with its own rectangle copy.
        /// </summary>
        public override DhKozijnPlaatsing Copy() {
            return new DhKozijnVullingRekkendeRechthoekPlaatsing(this);
        }

        /// <summary>
        /// Only the working rectangle is returned; the stolp profile and inner placements are not
        /// included.
        /// </summary>
        public override List<DhKozijnBasisObject> GeefAllePlaatsingen() {
            var lijst = new List<DhKozijnBasisObject>();
            lijst.Add(Rechthoek);
            return lijst;
        }

        /// <summary>
        /// Starts at the lower-left of the drawing face. Its size comes from the bounding-box
        /// length of the right cut and the height of the left cut, and the corner is moved back by
        /// the left and bottom fit depths. Each edge is then offset along the Z axis by a clearance
        /// or fit position chosen by its direction. Missing cuts give a logged error and a fixed
        /// 1000 × 2000 polygon; missing fits give a logged error and the dagmaat.
        /// </summary>
        public override DhGePolygoon GeefContourmaat() {
            var loc  = ((DhGe2DElement) TekenVlak).BoundingBox.LinksOnderVoor;
            var sponningSegmentKlein = this.Geometrie.Snedes[SnedeType.SnedeNaarRechts];
            var sponningSegmentGroot = this.Geometrie.Snedes[SnedeType.SnedeNaarLinks];

            if (sponningSegmentGroot == null || sponningSegmentKlein == null) {
                DhKozijnSessieFactory.Huidig()
                                     .Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, "Rekkende rechthoek",
                                     string.Format(
                                         "Kan countourmaat niet bepalen omdat benodigde snedes niet aanwezig zijn bij {0}.",
                                         Rechthoek.RechthoekNaam)));
                return DhKozijnGeometrieHelper.MaakPolygoon(loc, 1000, 2000);
            }

            var pasvormLinks   = Rechthoek.PasvormLinks.Plaatsing;
            var pasvormRechts  = Rechthoek.PasvormRechts.Plaatsing;
            var offset         = new DhGeRichting();

            var stelruimteN = Rechthoek.StelruimteVrijezijde;
            var stelruimteO = Rechthoek.StelruimteVrijezijde;

            if (pasvormLinks == null || pasvormRechts == null) {
                DhKozijnSessieFactory.Huidig()
                                     .Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Fout, "Rekkende rechthoek",
                                     "Sponning niet gevonden van rekkende rechthoek. Kan contourmaat niet bepalen."));
                return GeefDagmaat();
            }
            else {
                // The offsets for upward and downward edges come from the x of the left fit's
                // lower-left corner and of the right fit's lower-right corner.
                stelruimteN = pasvormLinks.LinksOnderVoor.x;
                stelruimteO = pasvormRechts.RechtsOnderVoor.x;

                offset = new DhGeRichting(-Rechthoek.PasvormLinks.Plaatsing.Diepte,
                                          -Rechthoek.PasvormOnder.Plaatsing.Diepte, 0);
            }

            var stelruimteZ = Rechthoek.StelruimteVrijezijde;

            double lengteSegment = DhKozijnGeometrieHelper.BepaalBoundingBox(Geometrie, SnedeType.SnedeNaarRechts).Lengte;
            double hoogteSegment = DhKozijnGeometrieHelper.BepaalBoundingBox(Geometrie, SnedeType.SnedeNaarLinks).Hoogte;

            DhGePolygoon contourmaat =
                DhKozijnGeometrieHelper.MaakPolygoon(loc + offset, lengteSegment, hoogteSegment);

            DhGeSegment newSegment                       = null;
            List<DhGeSegment>  segmentListKlein = new List<DhGeSegment>();

            // For a unit direction in the XY plane the larger of |x| and |y| is at least 0.707, so
            // one of the four tests above 0.7 (about 45.6°) matches for each edge. Edges running
            // along ±x use the free-side clearance.
            foreach (DhGeSegment la in contourmaat.Segmenten) {
                DhGeRichting vectorRichting = la.GeefStartRichting().Genormaliseerd();
                if (vectorRichting.InProduct((new DhGeRichting(1, 0, 0))) > 0.7) {
                    newSegment = la.MaakOffset(DhGeRichting.ZAs(), stelruimteZ);
                }
                else if (vectorRichting.InProduct(new DhGeRichting(-1, 0, 0)) > 0.7) {
                    newSegment = la.MaakOffset(DhGeRichting.ZAs(), stelruimteZ);
                }
                else if (vectorRichting.InProduct(new DhGeRichting(0, 1, 0)) > 0.7) {
                    newSegment = la.MaakOffset(DhGeRichting.ZAs(), stelruimteN);
                }
                else if (vectorRichting.InProduct(new DhGeRichting(0, -1, 0)) > 0.7) {
                    newSegment = la.MaakOffset(DhGeRichting.ZAs(), stelruimteO);
                }
                segmentListKlein.Add(newSegment);
            }

            // The offset segments are joined again into a closed contour polygon.
            return DhKozijnGeometrieHelper.MaakPolygoon2(segmentListKlein, false);
        }

        /// <summary>
        /// The rectangle is the innermost element of this filling.
        /// </summary>
        public override DhKozijnBasisObject GeefDiepsteVullingElement() {
            return Rechthoek;
        }

        /// <summary>
        /// The angle of the segment's end direction picks the fit from the filling definition.
        /// </summary>
        public override DhKozijnPasvorm GeefPasvorm(DhGeSegment segment) {
            var loc  = segment.GeefEindRichting().HoekX();
            return Vulling.GeefPasvorm(loc);
        }

        /// <summary>
        /// A divided placement reports only its stolp profile; an undivided one returns an empty
        /// list.
        /// </summary>
        public override List<DhKozijnProfielPlaatsing> GeefAlleProfielen() {
            List<DhKozijnProfielPlaatsing> lijst = new List<DhKozijnProfielPlaatsing>();
            if (IsVerdeeld){
                lijst.Add(Stolpprofiel);
            }
            return lijst;
        }

        /// <summary>
        /// Same result as GeefAlleProfielen: the stolp profile only when divided.
        /// </summary>
        public override List<DhKozijnProfielPlaatsing> GeefProfielen() {
            List<DhKozijnProfielPlaatsing> lijst = new List<DhKozijnProfielPlaatsing>();
            if (IsVerdeeld) {
                lijst.Add(Stolpprofiel);
            }
            return lijst;
        }

        /// <summary>
        /// A divided placement returns null and leaves sections to its halves. Otherwise a copy of
        /// the section line is moved to the contour's depth and intersected with it. Without
        /// intersections the result is null. With intersections, a copy of Geometrie3D is returned,
        /// and the section bounds are stored for horizontal or vertical sections.
        /// </summary>
        public override DhGeGeometrie GeefSnede(DhGePolylijn snedelijn) {
            if (IsVerdeeld) {
                return null;
            }
            var contourmaat     = (GeefContourmaat() as DhGePolylijn);
            var contourPositie  = contourmaat.PolylijnPunten[0].z;
            var snedePositie    = snedelijn.PolylijnPunten[0].z;
            // The shift is the contour depth minus the line depth. A contour at z = 0 and a line
            // at z = -500 give a shift of +500.
            var zAs             = contourPositie - snedePositie;

            var transformatie = new DhGeTransformatie();
            transformatie.Verplaats(new DhGePunt(0, 0, zAs));
            var snede = snedelijn.Copy() as DhGePolylijn;
            snede.Transformeer(transformatie);

            var snijpunten = contourmaat.Snij(snede);
            if (snijpunten.Count > 0) {

                var geoplatte        = Geometrie3D.Copy() as DhGeGeometrie;
                var richting         = snedelijn.GeefStartRichting();

                richting.Normaliseer();

                // A start direction with positive x beyond the point tolerance counts as a
                // horizontal section: the right-cut bounds are stored and the movement direction
                // is drawn. Every other direction stores the left-cut bounds.
                if (richting.x > DhGePunt.PuntTolerantie) {
                    mSnedeBoundsHorEigen = DhKozijnGeometrieHelper.BepaalBoundingBox(geoplatte, SnedeType.SnedeNaarRechts);

                    mSnedeBoundsHor = mSnedeBoundsHorEigen;

                    TekenDraairichting(geoplatte);
                }
                else {
                    mSnedeBoundsVerEigen = DhKozijnGeometrieHelper.BepaalBoundingBox(geoplatte, SnedeType.SnedeNaarLinks);

                    mSnedeBoundsVer = mSnedeBoundsVerEigen;
                }

                return geoplatte;
            }
            return null;
        }

        /// <summary>
        /// Always false, since this filling has no profile placements to match.
        /// </summary>
        public override bool HeeftProfielPlaatsing(DhKozijnProfielPlaatsing profiel) {
            return false;
        }

        /// <summary>
        /// The rectangle redraws first and the base second. The local geometry caches are cleared
        /// last, so the next read rebuilds from the updated rectangle.
        /// </summary>
        public override void Herteken() {
            Rechthoek.Herteken();
            base.Herteken();
            mGeometrie = null;
            mAanzichtSchematisch = null;
        }

        /// <summary>
        /// The location is a face made from the placement's outer outline; OpslaanIn stores it for
        /// the new instances.
        /// </summary>
        public override DhGeElement ModelLocatie() {
            return new DhGe2DElement(new DhGeOppervlak(this.Buitenkant));
        }

        /// <summary>
        /// Collects the rectangle sub-instances under the build item with a fixed id. A rectangle
        /// built from the first one becomes the filling, the outline is made from the edge
        /// profiles, and the relation is registered. Any exception is logged and gives false. An
        /// empty sub-instance list, for example, makes lijst[0] throw.
        /// </summary>
        public override bool Lees(DhInstantie vulling, DhInstantiesModel project, DhGe2DElement basisvlak,
                                  List<DhKozijnProfielPlaatsing> randprofielen, DhKozijnVulling vullingDef = null) {
            var sessie = DhKozijnSessieFactory.Huidig();
            try {
                var lijst        = new List<DhInstantie>();
                var items        = vulling.GeefItem(new Guid("2d97487d-ce1a-4a83-9a51-e884797bddcf")) as DhItemOpbouw;
                DhBasisGuidLijst guidLijst = project.GeefInstantieSubInstanties(vulling.ObjectId, DhDbKlasseEnum.DhKozijnRekkendeRechthoek, items.ObjectId);
                for (var i = 0; i < guidLijst.Count; i++) {
                    DhInstantie instant = project.GeefInstantie(guidLijst[i]);
                    lijst.Add(instant);
                }

                var rekkendeRechthoek = new DhKozijnRekkendeRechthoek(lijst[0]);
                Vulling   = new DhKozijnVullingRekkendeRechthoek(rekkendeRechthoek);
                Basisvlak = basisvlak;
                MaakBuitenkant(randprofielen);
                Tekenstijl = sessie.KleurSchema.TekenStijlAanzichtVullingDicht;
                
                sessie.Aanzicht.Relaties.Add(this, randprofielen);
                // A second rectangle sub-instance marks the placement as divided into two columns
                // and one row, matching the split made by Verdeel.
                if (lijst.Count > 1) {
                    mVerdeling = new Size(2, 1);
                }

                var kleur = vulling.Items["kleur"];
                if (kleur != null) {
                    var defaultWaarde = kleur.DefaultWaarde;
                    object objWaarde = kleur.Waarde;
                    var kleurWaarde = objWaarde as DhKleurverwijzing;

                    if (kleurWaarde != null) {
                        if (this.Vulling is DhKozijnVullingRekkendeRechthoek) {
                            // The stored colour is taken only while the session has no door colour
                            // yet, so the first placement read sets it and later ones do not
                            // overwrite it.
                            if (sessie.Aanzicht.ProfielKleuren.KleurDeur == null) {
                                sessie.Aanzicht.ProfielKleuren.KleurDeur = kleurWaarde;
                            }
                        }
                    }
                }

                return true;
            }
            catch (Exception ex) {
                DhKozijnSessieFactory.Huidig().Errors.Exception(ex);
                return false;
            }
        }

        /// <summary>
        /// Saves this placement as a new instance tree under the parent through the given build
        /// relation. A template is created first if there is none, picked by whether the filling is
        /// a window. The rectangle's instance is then copied under the template's build item,
        /// followed by the inner placements, the colours and the base properties.
        /// </summary>
        public override bool OpslaanIn(DhInstantiesModel project, DhItemOpbouw opbouwrelatie, DhInstantie ouder) {
            var sessie = DhKozijnSessieFactory.Huidig();
            if (this.Instantie == null) {
                var idString = "af9da621-c680-4536-8e9d-72222f18b9c3";
                if ((Vulling as DhKozijnVullingRekkendeRechthoek).Soort == DhKozijnVullingDraaiSoortEnum.Raam) {
                    idString = "84a3c41f-38b4-4d19-9a1b-ee579a90cf20";
                }
                Instantie = DhKozijnInstantieManager.MaakInstantieVullingZonderFrame(idString);
            }

            // The instance is renamed to the current ToepassingOmschrijving before its tree is
            // copied, so the copy carries the name.
            Instantie.WijzigNaam(ToepassingOmschrijving);
            DhInstantie rootInstant = project.KopieerInstantieBoom(Instantie);

            project.WijzigInstantieLokatie(rootInstant.ObjectId, ModelLocatie());
            rootInstant.WijzigStatus = eWijzigStatus.DhNieuw;


            project.KoppelInstantie(rootInstant.ObjectId, opbouwrelatie.ObjectId, ouder.ObjectId);

            DhItemOpbouw itemOpbouw = null;
            foreach (DhItemOpbouw item in rootInstant.GeefOpbouwItems()) {
                // This is the same build item id that Lees reads from, so saved rectangles are
                // found again on reading. The template must contain it, because the rectangle is
                // linked under it below.
                if (item.ObjectId == new Guid("2d97487d-ce1a-4a83-9a51-e884797bddcf")) {
                    itemOpbouw = item;
                }
            }

            DhInstantie rekkendeRechthoekInstantie = project.KopieerInstantieBoom(Rechthoek.Instantie);


            project.WijzigInstantieLokatie(rekkendeRechthoekInstantie.ObjectId, this.ModelLocatie());
            rekkendeRechthoekInstantie.WijzigStatus = eWijzigStatus.DhNieuw;


            project.KoppelInstantie(rekkendeRechthoekInstantie.ObjectId, itemOpbouw.ObjectId, rootInstant.ObjectId);

            // Each half of a divided placement is saved under the same build item. Otherwise the
            // single inner placement is saved when present, and a failure there makes the whole
            // save return false.
            if (IsVerdeeld) {
                foreach (var innerVullingPlaatsing in InnerVullingPlaatsingen) {
                    innerVullingPlaatsing.OpslaanIn(project, itemOpbouw, rootInstant);
                }
            }
            else {
                if (InnerVullingPlaatsing != null) {
                    if (!InnerVullingPlaatsing.OpslaanIn(project, itemOpbouw, rootInstant)) {
                        return false;
                    }
                }
            }
            var draai = this.Vulling as DhKozijnVullingDraai;
            if (draai != null) {
                sessie.Aanzicht.ProfielKleuren.OpslaanIn(rootInstant, draai);
            }
            // The door colour is saved for every stretchable-rectangle filling, whatever its
            // Soort.
            if (this.Vulling is DhKozijnVullingRekkendeRechthoek) {
                sessie.Aanzicht.ProfielKleuren.OpslaanIn(rootInstant, DhKozijnVullingDraaiSoortEnum.Deur);
            }
            base.OpslaanEigenschappen(rootInstant);
            return true;
        }

        /// <summary>
        /// Takes the stolp profiles of the first door-leaf filling in the active series. With none,
        /// it logs a notice (Melding) and returns false. Otherwise it divides using the first
        /// profile.
        /// </summary>
        internal override bool Verdeel(int horizontaal, int verticaal, DhKozijnVullingKeuzeItem vulling = null) {
             var stolpen   = DhKozijnSessieFactory.ActieveKozijnSessie.ActieveSerie.VullingVleugelDeur;
             StolpProfielen   = ((stolpen.Count > 0) ? stolpen[0].StolpProfielen : null);

            if (StolpProfielen == null || StolpProfielen.Count <= 0) {
                DhKozijnSessieFactory.Huidig()
                                         .Errors.Add(new DhKozijnError(DhKozijnErrorEnum.Melding, "Rekkende rechthoek",
                                                                           string.Format("Er is geen stolpprofiel aanwezig voor {0}.",
                                                                                             Rechthoek.RechthoekNaam)));
                return false;
            }

            return Verdeel(horizontaal, verticaal, (DhKozijnProfiel) StolpProfielen[0]);
        }

        /// <summary>
        /// Stores the requested counts in mVerdeling and places a centred stolp profile on a
        /// vertical line through the middle of the dagmaat, shortened to it. The base plane's
        /// bounding box is split at half its length, and each part becomes a virtual copy of this
        /// placement with this as its parent. Each copy's movement is set as one of a pair, then
        /// the copies are scaled and everything is redrawn.
        /// </summary>
        internal override bool Verdeel(int horizontaal, int verticaal, DhKozijnProfiel verdeelprofiel, DhKozijnVullingKeuzeItem vulling = null) {
            mVerdeling = new Size(horizontaal, verticaal);

            var sessie = DhKozijnSessieFactory.Huidig();
            var zijde  = DhKozijnOrientatieEnum.Geen;
            DhGePolygoon ondermaat = GeefDagmaat();                      

            var bbBasisvlak = Basisvlak.BoundingBox;
                          
            DhKozijnProfielStolp profielen = (verdeelprofiel as DhKozijnProfielStolp);
            var stolp      = new DhKozijnProfielSetStolp(profielen);
            var varianten  = DhKozijnProfielSetStolp.MaakVarianten(StolpProfielen);
            var randprofielen = this.Relatie.BevatRandprofielen;
            DhKozijnProfielStolpPlaatsing nieuweProfielen = null;

            var midden = ondermaat.BoundingBox.Midden;
            var top    = new DhGeRichting(midden.x, bbBasisvlak.RechtsBovenVoor.y, bbBasisvlak.RechtsBovenVoor.z);
            var onder  = new DhGeRichting(midden.x, bbBasisvlak.LinksOnderVoor.y,  bbBasisvlak.LinksOnderVoor.z);
            var verdeelSegment = new DhGeLijnSegment(top, onder);            
            var lstPolygonen = DhKozijnGeometrieHelper.splitsVlakken(bbBasisvlak.Lengte / 2, bbBasisvlak, 0);

            var segment = new DhGeLijnSegment(top, onder);            
            segment.Inkorten(ondermaat);

            // The stolp placement is marked as a between-placement. Geometrie3D of the halves then
            // compares its direction with the rebate edge to choose fit A or B.
            nieuweProfielen = new DhKozijnProfielStolpPlaatsing(stolp, varianten, TekenVlak, segment, sessie.KleurSchema.TekenStijlAanzichtProfielStolp);
            nieuweProfielen.Uitlijning = new DhKozijnProfielUitlijning(DhKozijnProfielUitlijningEnum.Midden);
            nieuweProfielen.IsTussenPlaatsing = true;            
            mStolpprofiel = nieuweProfielen;

            sessie.Aanzicht.Relaties.Add(mStolpprofiel, this);

                       
            int count = 0;

            foreach (DhGePolygoon vlak in lstPolygonen) {
                var kozijn   = Copy() as DhKozijnVullingRekkendeRechthoekPlaatsing;
                kozijn.IsVirtueel     = true;
                kozijn.VullingOuder   = this;

                DhGePolygoon polygonwereldcoordinaten = Basisvlak.Oppervlak.BasisVlak.TransformeerNaarGlobaal(vlak);                
                DhGe2DElement nieuwVlak = DhKozijnGeometrieHelper.MaakVlak(polygonwereldcoordinaten, Tekenstijl);

                kozijn.Basisvlak = nieuwVlak;

                List<DhKozijnProfielPlaatsing> rndprofielen = new List<DhKozijnProfielPlaatsing>();

                // Each edge of a half takes the existing edge profile that lies on the same
                // carrier line with its midpoint closer than 60. An edge whose midpoint is 30 away
                // matches, one 75 away does not and gets the new stolp profile.
                for (int i = 0; i < polygonwereldcoordinaten.Count; i++) {
                    DhGeSegment rnd = polygonwereldcoordinaten[i];

                    DhKozijnProfielPlaatsing profielAangetroffen =
                            randprofielen.Find(delegate(DhKozijnProfielPlaatsing c) {
                                                 return c.Segment.ZelfdeDrager(rnd) &&
                                                        c.Segment.BepaalAfstand(rnd.GeefTussenPunt()) < 60;
                                             });

                    if (profielAangetroffen == null) {
                        profielAangetroffen = nieuweProfielen;
                    }

                    rndprofielen.Add(profielAangetroffen);
                }

                InnerVullingPlaatsingen.Add(kozijn);
                sessie.Aanzicht.Relaties.Add(kozijn, rndprofielen, this);

                count++;
            }

            // The halves get opposite hands of the same movement type. DraaiBinnenLinks or
            // DraaiBinnenRechts gives the first half DraaiBinnenRechts and the second
            // DraaiBinnenLinks. Movements not listed here fall back to an outward pair.
            switch (this.BewegingsKarakteristiek) {
                case DhKozijnVullingDraaiRichtingEnum.DraaiBinnenLinks:
                case DhKozijnVullingDraaiRichtingEnum.DraaiBinnenRechts:
                    InnerVullingPlaatsingen[0].BewegingsKarakteristiek =
                        DhKozijnVullingDraaiRichtingEnum.DraaiBinnenRechts;
                    InnerVullingPlaatsingen[1].BewegingsKarakteristiek =
                        DhKozijnVullingDraaiRichtingEnum.DraaiBinnenLinks;
                    break;
                case DhKozijnVullingDraaiRichtingEnum.DraaiBuitenLinks:
                case DhKozijnVullingDraaiRichtingEnum.DraaiBuitenRechts:
                    InnerVullingPlaatsingen[0].BewegingsKarakteristiek =
                        DhKozijnVullingDraaiRichtingEnum.DraaiBuitenLinks;
                    InnerVullingPlaatsingen[1].BewegingsKarakteristiek =
                        DhKozijnVullingDraaiRichtingEnum.DraaiBuitenRechts;
                    break;
                    case DhKozijnVullingDraaiRichtingEnum.DraaiBinnenRechtsVal:
                    case DhKozijnVullingDraaiRichtingEnum.DraaiBinnenLinksVal:
                    InnerVullingPlaatsingen[0].BewegingsKarakteristiek =
                        DhKozijnVullingDraaiRichtingEnum.DraaiBinnenRechtsVal;
                    InnerVullingPlaatsingen[1].BewegingsKarakteristiek =
                        DhKozijnVullingDraaiRichtingEnum.DraaiBinnenLinksVal;
                    break;
                case DhKozijnVullingDraaiRichtingEnum.DraaiBuitenRechtsUitzet:
                case DhKozijnVullingDraaiRichtingEnum.DraaiBuitenLinksUitzet:
                    InnerVullingPlaatsingen[0].BewegingsKarakteristiek =
                        DhKozijnVullingDraaiRichtingEnum.DraaiBuitenLinksUitzet;
                    InnerVullingPlaatsingen[1].BewegingsKarakteristiek =
                        DhKozijnVullingDraaiRichtingEnum.DraaiBuitenRechtsUitzet;
                    break;
                default:
                    InnerVullingPlaatsingen[0].BewegingsKarakteristiek =
                        DhKozijnVullingDraaiRichtingEnum.DraaiBuitenLinks;
                    InnerVullingPlaatsingen[1].BewegingsKarakteristiek =
                        DhKozijnVullingDraaiRichtingEnum.DraaiBuitenRechts;
                    break;
            }

            // Scaling runs only after both halves exist and have their movement, and this
            // placement redraws after that.
            foreach (var innerVullingsPlaatsing in InnerVullingPlaatsingen) {
                innerVullingsPlaatsing.Verschaal();
            }
            Herteken();
            return true;
        }

        /// <summary>
        /// Base scaling runs first. A divided placement rescales the stolp profile along the middle
        /// line of the base plane and rebuilds each half's face from the same half-length split
        /// that Verdeel used, matched by index. An undivided placement sets the rectangle to the
        /// rebate size minus its clearances.
        /// </summary>
        public override void Verschaal() {
            base.Verschaal();

            if (this.IsVerdeeld) {
                var randprofielen      = this.Relatie.BevatRandprofielen;

                DhGePolygoon contourmaatVlak;
                DhKozijnGeometrieHelper.MaakVlakDagmaat(
                    this.Basisvlak, randprofielen, out contourmaatVlak);

                var contourVlak          = this.Basisvlak.Oppervlak.BasisVlak.TransformeerNaarGlobaal(contourmaatVlak);

                var bbBasisvlak          = this.Basisvlak.BoundingBox;

                var top                  = GeefDagmaat().BoundingBox.Midden;
                var onder                = new DhGeRichting(top.x, bbBasisvlak.LinksOnderVoor.y, bbBasisvlak.LinksOnderVoor.z);
                top                      = new DhGeRichting(top.x, bbBasisvlak.RechtsBovenVoor.y, bbBasisvlak.RechtsBovenVoor.z);
                var verdeelSegment       = new DhGeLijnSegment(onder, top);
                var lstPolygonen         = DhKozijnGeometrieHelper.splitsVlakken(bbBasisvlak.Lengte / 2, bbBasisvlak, 0);
                // The stolp profile is rescaled before the segment is shortened to the contour.
                this.mStolpprofiel.Verschaal(this.Basisvlak, verdeelSegment);
                verdeelSegment.Inkorten(contourVlak);

                for (int i = 0; i < lstPolygonen.Count; i++) {
                    var        plaatsVlak   = this.Basisvlak.Oppervlak.BasisVlak.TransformeerNaarGlobaal(lstPolygonen[i]);
                    var        tekenVlak    = DhKozijnGeometrieHelper.MaakVlak(plaatsVlak, this.Tekenstijl);
                    var        plaatsing    = this.InnerVullingPlaatsingen[i];
                    plaatsing.Verschaal(tekenVlak);
                }
            }
            else {
                var ontBlad = GeefSponningMaat();
                // Without a rebate outline the method returns before Herteken, so the rectangle
                // keeps its size and caches.
                if (ontBlad == null) {
                        return;
                }

                var ontBladWidth  = ((DhGePolylijn) ontBlad).BoundingBox.Lengte;
                var ontBladHeight = ((DhGePolylijn) ontBlad).BoundingBox.Hoogte;

                ontBladWidth  -= Rechthoek.StelruimteHangzijde;
                ontBladWidth  -= Rechthoek.StelruimteSluitzijde;
                // A rebate of 930 × 2115 with hinge clearance 3, closing clearance 4 and free-side
                // clearance 3 gives a rectangle of 923 × 2109.
                ontBladHeight -= 2*Rechthoek.StelruimteVrijezijde;

                mBreedte = ontBladWidth;
                mHoogte  = ontBladHeight;

                Rechthoek.ZetBreedte(ontBladWidth);
                Rechthoek.ZetHoogte(ontBladHeight);
            }

            Herteken();
        }

        /// <summary>
        /// Always throws, since there are no profile placements on this filling to replace.
        /// </summary>
        internal override bool VervangPlaatsing(DhGeSegment segment,
                                                DhKozijnProfielSet nieuwprofiel,
                                                List<DhKozijnProfielSet> nieuweVarianten,
                                                DhKozijnPlaatsingStatusEnum plaatsStatus,
                                                DhKozijnVervangMethodeProfiel methode,
            
                                                out List<DhKozijnProfielPlaatsingVervanging> nieuwePlaatsingen,
                                                out List<DhKozijnProfielPlaatsing> overslaan)
        {
            throw new DhKozijnException("Een rekkende rechthoek heeft geen profielplaatsingen. Kan " +
                                        "dus ook geen profielen vervangen.");
        }

        /// <summary>
        /// Always throws, for the same reason as the segment-based overload.
        /// </summary>
        internal override bool VervangPlaatsing(DhKozijnProfielPlaatsing oudeplaatsing,
                                                DhKozijnProfielSet nieuwprofiel,
                                                List<DhKozijnProfielSet> nieuweVarianten,
                                                DhKozijnPlaatsingStatusEnum plaatsStatus,
                                                DhKozijnVervangMethodeProfiel methode,
            
                                                out List<DhKozijnProfielPlaatsingVervanging> nieuwePlaatsingen,
                                                out List<DhKozijnProfielPlaatsing> overslaan)
        {
            throw new DhKozijnException("Een rekkende rechthoek heeft geen profielplaatsingen. Kan " +
                                        "dus ook geen profielen vervangen.");
        }

        /// <summary>
        /// Reads the base class part from its own child node. It then resets the drawing style to
        /// the closed-filling style and applies it to the drawing face, so the style is not taken
        /// from the file.
        /// </summary>
        internal override void XmlRead(XmlNode ParentNode) {
            base.XmlRead(ParentNode.SelectSingleNode("TelroRix.DhKozijnVullingPlaatsing"));
            Tekenstijl = DhKozijnSessieFactory.Huidig().KleurSchema.TekenStijlAanzichtVullingDicht;
            TekenVlak.StijlObjectId = Tekenstijl.ObjectId;
        }

        /// <summary>
        /// Writes a node named after this class with its version, and the base writes its data
        /// inside that node; XmlRead is expected to be given this node.
        /// </summary>
        internal override void XmlWrite(XmlNode ParentNode) {
            XmlElement node = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);
            DhXml.XmlWriteVersion(node, mKlasseVersie);

            base.XmlWrite(node);
        }

        /// <summary>
        /// Forwards only the edge profiles and the element type, with no preferred profile, to the
        /// overload below.
        /// </summary>
        protected override void MaakPlaatsing(List<DhKozijnProfielPlaatsing> randprofielen,
                                              DhKozijnInbouwElementPlaatType inbouwElementType = DhKozijnInbouwElementPlaatType.Onbekend,
                                              double? inbouwElementDikte = null,
                                              DhKozijnInbouwElementPlaat inbouwElement=null)
        {
            MaakPlaatsing(randprofielen, null, inbouwElementType);
        }

        /// <summary>
        /// Passes the edge profiles, the preference and the element type on to the base class.
        /// </summary>
        protected override void MaakPlaatsing(List<DhKozijnProfielPlaatsing> randprofielen,
                                              DhKozijnProfielSet voorkeur,
                                              DhKozijnInbouwElementPlaatType inbouwElementType=DhKozijnInbouwElementPlaatType.Onbekend,
                                              double? inbouwElementDikte = null,
                                              DhKozijnInbouwElementPlaat inbouwElement=null)
        {
            base.MaakPlaatsing(randprofielen, voorkeur, inbouwElementType);
        }
    }
}
