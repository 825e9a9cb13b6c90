/*
 * Builds solid plate elements for a knot-line part. Each builder copies a massive element from the
 * part's extrusion geometry and gives the copy a new extruded shape. That shape is either a
 * rectangular profile from maakPlaatMassief, a plane with its holes subtracted, or a given
 * profile. The builders without a length parameter transform the result and add it to
 * doelgeom.Model3D. The obsolete length-based builder returns a separate model instead. A missing
 * geometry or massive element makes a builder return null before doelgeom is touched.
 */
using LorsaLin;
using DhGeometrie;
using DhGeometrieBewerkingen;
using TelroRix;
using FenteNia;
using LantaLio;
using Stramien.Geometrie;
using System;
using DhObject;

namespace Stramien.Gevel {
    /// <summary>
    /// Plate part on top of the extrusion part; the massive element found in the extrusion geometry
    /// serves only as a template whose shape is replaced.
    /// </summary>
    public class DhKnoopLijnOnderdeelPlaat : DhKnoopLijnOnderdeelExtrusie {
        /// <summary>
        /// DhKnoopLijnOnderdeelSpouwAfdekker declares a constant with the same name, which hides
        /// this one in that class.
        /// </summary>
        public const string OpbouwItemNaam = "plaat";

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="instantie">XML-schema instantie</param>
        public DhKnoopLijnOnderdeelPlaat(DhInstantie instantie) : base(instantie) { }

        /// <summary>
        /// Berekent een geometrisch model van een extrusie ‰n voegt deze toe aan doelgeom
        /// </summary>
        /// <param name="doelgeom">Het doelmodel</param>
        /// <param name="lengte">De lengte in mm van de profielen.</param>
        /// <param name="trans">De transformatie</param>
        /// <returns>Het model van het geextrudeerde profiel.</returns>
        [Obsolete(@"GeefExtrusie(DhGeGeometrie doelgeom, double lengte, DhGeTransformatie trans) is deprecated, please use GeefExtrusie(DhGeGeometrie doelgeom, DhGeTransformatie trans ) instead.")]
        public override DhGeometrie.DhGeElementen GeefExtrusie(DhGeometrie.DhGeGeometrie doelgeom, double lengte, DhGeometrie.DhGeTransformatie trans) {
            // The plate goes into a new model, and only that model receives trans. doelgeom
            // receives the untransformed source massive element, not the plate.
            DhGeometrie.DhGeGeometrie platengeom = GeefExtrusieGeom(doelgeom, lengte);
            if (platengeom == null) { return null; }
            DhGeometrie.DhGe3DModel platenmodel = new DhGeometrie.DhGe3DModel();
            DhGeometrie.DhGeMassiefElement platenlatflens = GeometrieBewerking.GeefMassiefElementUitModel3D(platengeom, platengeom.Model3D) as DhGeometrie.DhGeMassiefElement;
            if (platenlatflens == null) {return null;} 
            // Rectangle of Dikte by Breedte extruded over lengte; here a Dikte of zero or less is
            // used as is.
            DhGeometrie.DhGeMassiefElement platenplaat = maakPlaatMassief(platenlatflens, Dikte, Breedte, lengte);
            platenmodel.Add(platenplaat);
            platenmodel.Transformeer(trans);
            doelgeom.Model3D.Add(platenlatflens); //copie staat in pakket.
            return platenmodel;
        }
        public virtual DhGeometrie.DhGeMassiefElement GeefExtrusieMassiefElement(DhGeometrie.DhGeGeometrie doelgeom, DhGeometrie.DhGeTransformatie trans) {
            // A Dikte of zero or less falls back to Hoogte, so Dikte 0 with Hoogte 12 gives a 12
            // thick plate; Breedte and Lengte are used unchanged.
            double dikte = Dikte;
            if (dikte <= 0) { dikte = Hoogte; }
            return GeefExtrusieMassiefElement2(doelgeom, dikte, Breedte, Lengte, trans);
        }
        /// <summary>
        /// dikte becomes the profile's X extent, hoogte its extent along negative Y and lengte the
        /// extrusion length, all through maakPlaatMassief.
        /// </summary>
        public DhGeometrie.DhGeMassiefElement GeefExtrusieMassiefElement2(DhGeometrie.DhGeGeometrie doelgeom, double dikte, double hoogte, double lengte, DhGeometrie.DhGeTransformatie trans) {
            DhGeometrie.DhGeGeometrie platengeom = GeefExtrusieGeom(doelgeom);
            if (platengeom == null) { return null; }
            DhGeometrie.DhGeMassiefElement platenlatflens = GeometrieBewerking.GeefMassiefElementUitModel3D(platengeom, platengeom.Model3D) as DhGeometrie.DhGeMassiefElement;
            if (platenlatflens == null) { return null; }
            DhGeometrie.DhGeMassiefElement platenplaat = maakPlaatMassief(platenlatflens, dikte, hoogte, lengte);
            // Only a built plate is transformed and added, so a null plate leaves doelgeom
            // unchanged.
            if (platenplaat != null) {
                platenplaat.Transformeer(trans);
                doelgeom.Model3D.Add(platenplaat);
            }
            return platenplaat;
        }
        /// <summary>
        /// Walks Model3D in order, splitting each model placement and recursing into its parts, and
        /// keeps the last massive element met. A later placement whose split holds none sets the
        /// result back to null, and an empty collection gives null.
        /// </summary>
        public static DhGeometrie.DhGeElement GeefMassiefElementUitModel3D(DhGeometrie.DhGeGeometrie ContainerVan, DhGeometrie.DhGeElementen Model3D) {
            DhGeometrie.DhGeElement mEerste = null;
            foreach (DhGeometrie.DhGeElement mElement in Model3D) {
                if (mElement is DhGeometrie.DhGeModelPlaatsing) {
                    DhGeometrie.DhGeElementen mSplits = (mElement as DhGeometrie.DhGeModelPlaatsing).Splits();
                    if (mSplits != null) { mEerste = GeefMassiefElementUitModel3D(ContainerVan, mSplits); }
                } else if (mElement is DhGeometrie.DhGeMassiefElement) {
                    mEerste = mElement as DhGeometrie.DhGeMassiefElement;
                }
            }
            return mEerste;
        }

        /// <summary>
        /// Berekent een geometrisch model van een extrusie in de plaat v‰n dit product, op basis van een 3D vlak
        /// </summary>
        /// <param name="doelgeom">de geometrie waar de extrusie in past</param>
        /// <param name="vlak">het 3D-vlak waar de extrusie uit opgebouwd is</param>
        /// <param name="hoogte">de hoogte dit profiel</param>
        /// <param name="trans">De transformatie</param>
        /// <returns>Het model met het geextrudeerde profiel.</returns>
        public DhGeometrie.DhGeMassiefElement GeefExtrusieMassiefElement(DhGeometrie.DhGeGeometrie doelgeom, DhGeometrie.DhGeOppervlak vlak, double hoogte, DhGeometrie.DhGeTransformatie trans) {
            // When IsOnderdeelObjectGeen is set, nothing is built or added.
            if (IsOnderdeelObjectGeen) { return null; }

            // Uses the part's own Geometrie, not GeefExtrusieGeom(doelgeom) as the other builders
            // do.
            DhGeometrie.DhGeGeometrie platengeom = Geometrie;
            if (platengeom == null) { return null; }
            DhGeometrie.DhGeMassiefElement platenlatflens = GeometrieBewerking.GeefMassiefElementUitModel3D(platengeom, platengeom.Model3D) as DhGeometrie.DhGeMassiefElement;
            if (platenlatflens == null) { return null; }

            DhGeometrie.DhGeRDFEngineConcept polygoonsplaat;
            // Works on a copy, so the template inside the part geometry keeps its shape.
            DhGeometrie.DhGeMassiefElement platenplaat = platenlatflens.Copy() as DhGeometrie.DhGeMassiefElement ;
            polygoonsplaat = new DhGeometrie.DhGeExtrudedPolygon(vlak.Buitenkant, hoogte, new DhGeometrie.DhGeTransformatie());
            foreach (DhGeometrie.DhGePolygoon gat in vlak.Gaten)
            {
                DhGeometrie.DhGeRDFEngineConcept gat1extr;
                gat1extr = new DhGeometrie.DhGeExtrudedPolygon(gat, hoogte, new DhGeometrie.DhGeTransformatie());
                // Each hole is extruded by the same height and subtracted from a copy of the
                // current shape, so two holes give (outer minus hole 1) minus hole 2.
                DhGeometrie.DhGeRDFEngineConcept res = new DhGeometrie.DhGeBooleanOperation(polygoonsplaat.Copy() as DhGeometrie.DhGeRDFEngineConcept, gat1extr, DhGeometrie.DhGeBooleanOperationType.Difference);
                if (res != null) { polygoonsplaat = res; }
            }                
            
            platenplaat.Vorm = polygoonsplaat;
            platenplaat.SchaalSet = new DhGeometrie.DhGeSchaalSet(true);
            // Transformed only after the shape is set, so trans moves the finished solid.
            platenplaat.Transformeer(trans);
            doelgeom.Model3D.Add(platenplaat);
            return platenplaat;
        }

        /// <summary>
        /// Berekent een geometrisch model van een extrusie in de plaat v‰n dit product, op basis van een profiel
        /// </summary>
        /// <param name="doelgeom">de geometrie waar de extrusie in past</param>
        /// <param name="profiel">het polygoon waarmee geextrudeerd wordt</param>
        /// <param name="trans">De transformatie</param>
        /// <returns>Het model met het geextrudeerde profiel.</returns>
        public virtual DhGeometrie.DhGeMassiefElement GeefExtrusieMassiefElement(DhGeometrie.DhGeGeometrie doelgeom, DhGeometrie.DhGePolygoon profiel, DhGeometrie.DhGeTransformatie trans) {
            DhGeometrie.DhGeGeometrie platengeom = GeefExtrusieGeom(doelgeom);
            if (platengeom == null) { return null; }
            DhGeometrie.DhGeMassiefElement platenlatflens = GeometrieBewerking.GeefMassiefElementUitModel3D(platengeom, platengeom.Model3D) as DhGeometrie.DhGeMassiefElement;
            if (platenlatflens == null) { return null; }

            DhGeometrie.DhGeMassiefElement platenplaat = platenlatflens.Copy() as DhGeometrie.DhGeMassiefElement;
            var mPrimitieveExtrusie2D = platenplaat.Vorm as DhGeometrie.DhGePrimitivesCollection;
            // Reuses the SketchPlane of the template's first primitive when its shape is a
            // primitives collection that starts with an extruded polygon; otherwise an identity
            // transformation is used.
            var transplaat = mPrimitieveExtrusie2D == null ? null : mPrimitieveExtrusie2D[0] as DhGeometrie.DhGeExtrudedPolygon;         
            var trs = transplaat == null ? new DhGeometrie.DhGeTransformatie() : transplaat.SketchPlane;
            // Extrudes by Dikte as stored, without the Hoogte fallback of the parameterless
            // builder.
            DhGeometrie.DhGeExtrudedPolygon extr = new DhGeometrie.DhGeExtrudedPolygon(profiel, Dikte, trs);

            platenplaat.HoogteInfo = new DhGeometrie.DhGeHoogteInfo();

            platenplaat.Vorm = extr;
            platenplaat.SchaalSet = new DhGeometrie.DhGeSchaalSet(true);
            // First offsets the plate by the profile's start point, then applies trans to the
            // offset plate.
            platenplaat.Transformeer(new DhGeometrie.DhGeTransformatie(profiel.GeefStartPunt()));
            platenplaat.Transformeer(trans);
            doelgeom.Model3D.Add(platenplaat);
            return platenplaat;
        }

        /// <summary>
        /// Berekent het geetxrudeerde polygon, met het juiste transformative
        /// </summary>
        /// <param name="massief">het massieve element dat als basis gekopieerd wordt</param>
        /// <param name="dikte">de dikte van de plaat</param>
        /// <param name="hoogte">de hoogte van de plaat</param>
        /// <param name="lengte">de lengte van dit profiel</param>
        /// <returns>Het model met het geextrudeerde profiel.</returns>
        public DhGeometrie.DhGeMassiefElement maakPlaatMassief(DhGeometrie.DhGeMassiefElement massief, double dikte, double hoogte, double lengte) {
            // Returns null for a null template; otherwise a copy whose shape is a dikte by hoogte
            // rectangle extruded over lengte.
            DhGeometrie.DhGeMassiefElement res = null;
            if (massief != null) {
                res = massief.Copy() as DhGeometrie.DhGeMassiefElement ;

                var mPrimitieveExtrusie2D = res.Vorm as DhGeometrie.DhGePrimitivesCollection;
                var transplaat = mPrimitieveExtrusie2D == null ? null : mPrimitieveExtrusie2D[0] as DhGeometrie.DhGeExtrudedPolygon;
                var trs = transplaat == null ? new DhGeometrie.DhGeTransformatie() : transplaat.SketchPlane;
                DhGeometrie.DhGeExtrudedPolygon platenplaat = new DhGeometrie.DhGeExtrudedPolygon(maakProfielPolygoon(dikte, hoogte), lengte, trs);
                // An extrusion that reaches below z 0 is shifted by -ZMin, so a ZMin of -18 gives
                // a shift of (0, 0, 18) and puts its bottom on z 0.
                if (platenplaat.BoundingBox.ZMin < 0) { platenplaat.Transformeer(new DhGeometrie.DhGeTransformatie(new DhGePunt(0, 0, - platenplaat.BoundingBox.ZMin))); }
                res.Vorm = platenplaat;
                res.SchaalSet = new DhGeometrie.DhGeSchaalSet(true);                
            }
            return res;
        }
        /// <summary>
        /// Closed rectangle in the XY plane; dikte 18 and breedte 100 give the corners (0,0),
        /// (0,-100), (18,-100) and (18,0).
        /// </summary>
        private DhGeometrie.DhGePolygoon maakProfielPolygoon(double dikte, double breedte) {
            DhGeometrie.DhGePunten punten = new DhGeometrie.DhGePunten();
            punten.Add(new DhGePunt(0, 0, 0));
            punten.Add(new DhGePunt(0, -breedte, 0));
            punten.Add(new DhGePunt(dikte, -breedte, 0));
            punten.Add(new DhGePunt(dikte, 0, 0));
            DhGeometrie.DhGePolygoon profiel = new DhGeometrie.DhGePolygoon(punten);
            profiel.Sluit();
            return profiel;
        }
    }
}
