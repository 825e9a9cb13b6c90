/*
 * Part with item name "goot" that reads its dimensions from named instance values. It builds its
 * extrusion either from a related instance whose name contains "gootprofiel" or from its own
 * geometry. Both GeefExtrusie overrides merge definitions into the target, use the first
 * placement's model definition to record a vertical offset and a width, transform the model, split
 * each placement and add the pieces to the target. The offset and width are held in fields shared
 * by GeefExtrusie and the lazy BepaalVerplaatsing, which the two correction properties trigger.
 */
using System;
using System.Linq;

using LorsaLin;
using DhGeometrie;
using DhObject;
using Stramien.Geometrie;

namespace Stramien.Gevel
{
    public class DhKnoopLijnOnderdeelGoot : DhKnoopLijnOnderdeelExtrusie
    {
        public DhKnoopLijnOnderdeelGoot(DhInstantie instantie)
            : base(instantie)
        {
        }

        public const string OpbouwItemNaam = "goot";

        /// <summary>
        /// Reading either property runs BepaalVerplaatsing; once the values are computed, or when
        /// IsOnderdeelObjectGeen holds, it returns at once and the property returns the current
        /// value, initially 0.
        /// </summary>
        public double OffsetVerticaalNaCorrectie
        {
            get
            {
                BepaalVerplaatsing();
                return mOffsetVerticalCor;
            }
        }
        public double BreedteNaCorrectie
        {
            get
            {
                BepaalVerplaatsing();
                return mBreedteCor;
            }
        }

        /// <summary>
        /// Corrected values shared by GeefExtrusie and BepaalVerplaatsing; both stay 0 until a
        /// model definition containing a 2D line placement is found.
        /// </summary>
        private double mOffsetVerticalCor = 0d;
        private double mBreedteCor = 0d;
        /// <summary>
        /// Only the parameterless BepaalVerplaatsing sets this flag; GeefExtrusie updates the
        /// values without setting it, so a later property read can still overwrite the offset.
        /// </summary>
        private bool mVerplaatsingCorrectieBerekend = false;

        /// <summary>
        /// Both hoogte properties pass Hoogte as the fallback to leesDoubleWaarde, while the other
        /// three dimensions pass 0.
        /// </summary>
        public double HoogteVoorzijde
        {
            get
            {
                return leesDoubleWaarde("hoogte voorzijde", this.Hoogte);
            }
        }
        public double HoogteAchterzijde
        {
            get
            {
                return leesDoubleWaarde("hoogte achterzijde", this.Hoogte);
            }
        }
        public double BinnenBreedte
        {
            get
            {
                return leesDoubleWaarde("binnenbreedte", 0);
            }
        }
        public double LijfDikte
        {
            get
            {
                return leesDoubleWaarde("lijfdikte", 0);
            }
        }
        public double KraalMaat
        {
            get
            {
                return leesDoubleWaarde("kraalmaat", 0);
            }
        }

        [Obsolete("zetLengte(double breedte) is deprecated, please use ZetLengte(double waarde) instead.", false)]
        public override DhGeGeometrie zetLengte(double lengte)
        {
            // Stores the length, then searches the build-up items' relations for the first
            // instance whose lowercased name contains "gootprofiel". It sets that instance's
            // length and returns a copy of its computed geometry with display styles adjusted.
            // Without such a relation it returns its own Geometrie after the same adjustment.
            ZetEigenschap("lengte", lengte);
            foreach (DhItemOpbouw oio in this.GeefOpbouwItems())
            {
                if (oio.Relatie != null)
                {
                    for (int i = 0; i < oio.Relatie.Count; i++)
                    {
                        // Each related entry must be a DhInstantie with a name, and a matching one
                        // must have a "lengte" item, because neither is checked.
                        DhInstantie gootprofiel = this.Model[oio.Relatie[i]] as DhInstantie;
                        if (gootprofiel.Naam.ToLower().Contains("gootprofiel") == true)
                        {
                            gootprofiel.Items["lengte"].Waarde = lengte;
                            DhGeGeometrie extrusie = GeometrieBewerking.BepaalGeometrie(gootprofiel).Copy() as DhGeGeometrie;
                            if (extrusie != null)
                            {
                                GeometrieBewerking.HackAfbeeldstijlenOpBCBManier(extrusie, Model);
                            }
                            // Returning inside the loop means only the first matching profile is
                            // used.
                            return extrusie;
                        }
                    }
                }
            }
            DhGeGeometrie model3d = this.Geometrie;
            if (model3d != null)
            {
                GeometrieBewerking.HackAfbeeldstijlenOpBCBManier(model3d, Model);
            }
            return model3d;
        }

        public override void ZetLengte(double waarde)
        {
            // Unlike zetLengte, this sets the length on every matching gootprofiel relation and
            // returns no geometry.
            ZetEigenschap("lengte", waarde);
            foreach (DhItemOpbouw oio in this.GeefOpbouwItems())
            {
                if (oio.Relatie != null)
                {
                    for (int i = 0; i < oio.Relatie.Count; i++)
                    {
                        DhInstantie gootprofiel = this.Model[oio.Relatie[i]] as DhInstantie;
                        if (gootprofiel.Naam.ToLower().Contains("gootprofiel") == true)
                        {
                            gootprofiel.Items["lengte"].Waarde = waarde;
                        }
                    }
                }
            }
        }

        [Obsolete("GeefExtrusie(DhGeGeometrie doelgeom, double lengte,  DhGeTransformatie trans) is deprecated, please use GeefExtrusie(DhGeGeometrie doelgeom, DhGeTransformatie trans ) instead.", false)]
        public override DhGeElementen GeefExtrusie(DhGeGeometrie doelgeom, double lengte, DhGeTransformatie trans)
        {
            DhGeElementen uitvoerModel = null;
            // This override calls zetLengte directly instead of GeefExtrusieGeom, so no
            // ResetGeometrie happens here.
            DhGeGeometrie extrusieGeom = this.zetLengte(lengte);
            if (extrusieGeom != null)
            {
                doelgeom.MergeDefinities(extrusieGeom);
                // Unlike the base class, no copy is taken here before Transformeer is applied
                // below.
                uitvoerModel = extrusieGeom.Model3D;
                // The model's first element must be a DhGe3DVormvastePlaatsing; its Code selects
                // the model definition that is read for the offset and width.
                DhGe3DModelDefinitie modelDef = extrusieGeom.ModelDefinities[(uitvoerModel[0] as DhGe3DVormvastePlaatsing).Code] as DhGe3DModelDefinitie;
                if (modelDef != null)
                {
                    BepaalVerplaatsing(modelDef, ref mOffsetVerticalCor, ref mBreedteCor);
                }
            }
            if (uitvoerModel != null)
            {
                uitvoerModel.Transformeer(trans);
                // Each placement is replaced by the pieces from Splits; elements of any other type
                // are left out of the returned and added model.
                DhGe3DModel gesplitstuitvoerModel = new DhGe3DModel();
                foreach (DhGe3DVormvastePlaatsing e3D in uitvoerModel.OfType<DhGe3DVormvastePlaatsing>().ToList())
                {
                    gesplitstuitvoerModel.AddRange(e3D.Splits());
                }
                uitvoerModel = gesplitstuitvoerModel;
                doelgeom.Model3D.AddRange(uitvoerModel);
            }
            return uitvoerModel;
        }

        public override DhGeElementen GeefExtrusie(DhGeGeometrie doelgeom, DhGeTransformatie trans)
        {
            DhGeElementen uitvoerModel = null;
            DhGeGeometrie extrusieGeom = this.Geometrie;
            if (extrusieGeom != null)
            {
                doelgeom.MergeDefinities(extrusieGeom);
                // As in the deprecated overload, the model is used without copying, and the
                // transform and split steps below are the same.
                uitvoerModel = extrusieGeom.Model3D;
                DhGe3DModelDefinitie modelDef = extrusieGeom.ModelDefinities[(uitvoerModel[0] as DhGe3DVormvastePlaatsing).Code] as DhGe3DModelDefinitie;
                if (modelDef != null)
                {
                    BepaalVerplaatsing(modelDef, ref mOffsetVerticalCor, ref mBreedteCor);
                }
            }
            if (uitvoerModel != null)
            {
                uitvoerModel.Transformeer(trans);
                DhGe3DModel gesplitstuitvoerModel = new DhGe3DModel();
                foreach (DhGe3DVormvastePlaatsing e3D in uitvoerModel.OfType<DhGe3DVormvastePlaatsing>().ToList())
                {
                    gesplitstuitvoerModel.AddRange(e3D.Splits());
                }
                uitvoerModel = gesplitstuitvoerModel;
                doelgeom.Model3D.AddRange(uitvoerModel);
            }
            return uitvoerModel;
        }

        /// <summary>
        /// Takes the first 2D line placement in the definition: its point's x becomes the vertical
        /// offset, and its polyline's bounding-box length becomes the width only while the width is
        /// still 0. Returns false and leaves both values alone when the definition or the line is
        /// missing. Example: x 12 and box length 150 give offset 12 and width 150; a later call
        /// with x 15 sets offset 15, but the width stays 150.
        /// </summary>
        private bool BepaalVerplaatsing(DhGe3DModelDefinitie modelDef, ref double OffsetVerticaal, ref double breedte)
        {
            if (modelDef == null)
            {
                return false;
            }
            DhGe2DLijnvormigePlaatsing TroughLine = modelDef.FirstOrDefault(c => c is DhGe2DLijnvormigePlaatsing) as DhGe2DLijnvormigePlaatsing;
            if (TroughLine == null)
            {
                return false;
            }
            OffsetVerticaal = TroughLine.Punt.x;
            if (breedte == 0)
            {
                breedte = TroughLine.Polylijn.BoundingBox.Lengte;
            }
            return true;
        }

        /// <summary>
        /// Returns without setting the flag when IsOnderdeelObjectGeen holds, so that check repeats
        /// on every read. Otherwise the flag is set even when no definition was found, so the
        /// computation is not retried.
        /// </summary>
        public void BepaalVerplaatsing()
        {
            if (mVerplaatsingCorrectieBerekend)
            {
                return;
            }
            if (IsOnderdeelObjectGeen)
            {
                return;
            }
            // Requires a non-null Geometrie whose Model3D has at least one element, with a
            // DhGe3DVormvastePlaatsing first.
            DhGe3DModel uitvoerModel = this.Geometrie.Model3D;
            DhGe3DModelDefinitie modelDef = this.Geometrie.ModelDefinities[(uitvoerModel[0] as DhGe3DVormvastePlaatsing).Code] as DhGe3DModelDefinitie;
            if (modelDef != null)
            {
                BepaalVerplaatsing(modelDef, ref mOffsetVerticalCor, ref mBreedteCor);
            }
            mVerplaatsingCorrectieBerekend = true;
        }
    }
}
