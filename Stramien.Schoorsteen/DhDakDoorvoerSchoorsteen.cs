/*
 * Builds the 3D geometry for a chimney that passes through a roof, starting from an instance whose
 * build-up items point to related instances. The constructor runs Analyseer, which walks those
 * items and matches each item's object id to pick one of three frame classes, a chimney body
 * (DhSchoorsteen_gemetseld or DhSchoorsteen_doorvoer) or a construction instance. MaakGeometrie
 * sizes the frame from the body's width and depth and the roof slope, adds frame and body to one
 * target, and then shifts the result. Geometrie builds on MaakGeometrie: it tags the elements with
 * the instance id, clips a shared chimney on one side, and makes sure a transparency section
 * exists.
 */
using Stramien.Geometrie;
using Stramien.Gevel;

using LorsaLin;
using DhGeometrie;
using DhObject;
using FenteNia;
using GalreLin;

using System;
using System.Linq;

namespace Stramien.Schoorsteen
{
    internal class DhDakDoorvoerSchoorsteen
    {
        /// <summary>
        /// Analyseer runs here, so Frame and Doorvoer are already set, or still null, before any
        /// geometry is requested.
        /// </summary>
        public DhDakDoorvoerSchoorsteen(DhInstantie instantie)
        {
            this.mInstantie = instantie;
            Analyseer();
        }

        #region eigenschappen
        public DhInstantie Instantie => mInstantie;
        #endregion eigenschappen

        #region methoden
        protected bool Analyseer()
        {
            // Only the first related id of each build-up item is used. Items with no relation, or
            // whose related object is not a DhInstantie, are skipped. If several items hit the
            // same case, the later one overwrites the field.
            foreach (DhItemOpbouw item in Instantie.GeefOpbouwItems())
            {
                if (item.Relatie != null && item.Relatie.Count > 0)
                {
                    DhInstantie instantie = Instantie.Model[item.Relatie[0]] as DhInstantie;
                    if (instantie != null)
                    {
                        DhBasisGuidLijst aIds = null;
                        switch (item.ObjectId.ToString())
                        {
                            case "6cf8c613-0480-4dcd-81c5-e48d5d2b5758":
                                aIds = instantie.GeefDeelObjectIds();
                                // SchoorsteenOpNokMidden is tested first, so an instance carrying
                                // both ridge parts gets the OpNokMidden frame. The in-roof-plane
                                // frame is the fallback when neither part is present.
                                if (aIds.Contains(ODOPB.SchoorsteenOpNokMidden))
                                {
                                    mFrame = new DhSchoorsteenFrameOpNokMidden(instantie);
                                }
                                else if (aIds.Contains(ODOPB.SchoorsteenOpNokKopgevel))
                                {
                                    mFrame = new DhSchoorsteenFrameOpNokKopgevel(instantie);
                                }
                                else
                                {
                                    mFrame = new DhSchoorsteenFrameInDakVlak(instantie);
                                }
                                break;
                            case "8663d6f8-f28d-4107-bdea-65f823d2225f":
                                // The masonry body is chosen when the related instance's part ids
                                // contain GemetseldeSchoorsteen; in every other case the doorvoer
                                // body is used.
                                if (instantie.GeefDeelObjectIds().Contains(ODOPB.GemetseldeSchoorsteen))
                                {
                                    mDoorvoer = new DhSchoorsteen_gemetseld(instantie);
                                    break;
                                }
                                mDoorvoer = new DhSchoorsteen_doorvoer(instantie);
                                break;
                            case "95bc42d3-3161-4dcc-855b-f0f091340234":
                                mConstructie = instantie;
                                break;
                        }
                    }
                }
            }
            return true;
        }

        public double DakHoek
        {
            // The inclination is read in degrees, with 35 passed as the fallback argument, and
            // converted to radians; for example 35° gives about 0.611 rad.
            get { return DhGeRichting.GradNaarRad(Instantie.GeefEigenschapWaarde(Property.BuildingPartInclination, 35.0, true, true)); }
        }

        public DhSchoorsteen Doorvoer => mDoorvoer;

        public DhSchoorsteenFrame Frame => mFrame;

        protected DhGeGeometrie MaakGeometrie(DhGeGeometrie doelGeometrie)
        {
            // Without a body, a 350 by 500 footprint is used both to size the frame and for the
            // final shift.
            double breedte = ((Doorvoer != null) ? Doorvoer.Breedte : 350.0);
            double diepte = ((Doorvoer != null) ? Doorvoer.Diepte : 500.0);
            double plaatsingsCorrectie = 0.0;
            if (Frame != null)
            {
                // The frame's slope, width and depth must be set before Frame.MaakGeometrie, and
                // the height correction is read only after the frame has been built.
                Frame.HellingHoek = DakHoek;
                Frame.Breedte = breedte;
                Frame.Diepte = diepte;
                Frame.MaakGeometrie(doelGeometrie);
                plaatsingsCorrectie = Frame.PlaatsingsHoogteCorrectie();
            }
            if (Doorvoer != null)
            {
                Doorvoer.MaakGeometrie(doelGeometrie);
            }
            // The combined model is moved back by half the width and half the depth and down by
            // the frame's correction. For example, 350 by 500 with a correction of 120 moves it by
            // (-175, -250, -120).
            doelGeometrie.Model3D.Transformeer(new DhGeTransformatie(new DhGePunt(-breedte / 2.0, -diepte / 2.0, -plaatsingsCorrectie)));
            return doelGeometrie;
        }

        public DhGeGeometrie Geometrie
        {
            get
            {
                // Every read of this property builds the geometry from scratch, so repeated reads
                // return separate objects.
                DhGeGeometrie brongeometrie = new DhGeGeometrie();
                brongeometrie = MaakGeometrie(brongeometrie);
                brongeometrie.Model3D.MaakElementenOnafhankelijk();
                string gevelId = Instantie.ObjectId.ToString();
                // Only solid elements and model placements are tagged; each one gets the
                // instance's ObjectId string under the object reference code.
                var elementen = from x in brongeometrie.Model3D
                                where (x is DhGeMassiefElement || x is DhGeModelPlaatsing)
                                select x;
                foreach (DhGeElement element in elementen)
                {
                    if (element is DhGeModelPlaatsing)
                    {
                        (element as DhGeModelPlaatsing).ZetTekstWaarde(DhGeCadCode.ObjectVerwijzingCode, gevelId);
                    }
                    else if (element is DhGeMassiefElement)
                    {
                        (element as DhGeMassiefElement).ZetInfo(DhGeCadCode.ObjectVerwijzingCode, gevelId);
                        // Clipping happens only when a body exists, its PartSharedChimney property
                        // is true, and a frame exists.
                        if ((Doorvoer != null)&&(Doorvoer.Instantie.GeefEigenschapWaarde(Property.PartSharedChimney, false, true, true))&&(Frame != null))
                        {
                            DhGeMassiefElement massiefelement = element as DhGeMassiefElement;
                            // The clip plane sits 1 inside half the body width. For example, a
                            // width of 400 gives 199: a left connection clips at -199 toward -x,
                            // and a right connection clips at +199 toward +x. Left is tested
                            // first, so it wins if both sides are present.
                            double helft = (Doorvoer.Breedte / 2.0) - 1.0;
                            DhBasisGuidLijst aIds = Frame.Instantie.GeefDeelObjectIds();
                            DhGeRDFEngineConcept bewerking = null;
                            if(aIds.Contains(ODKM.AansluitingLinks_mandelig_) || (aIds.Contains(ODKM.SchoorsteenOpNokKopgevelLinks)))
                            {
                                bewerking = new DhGeClippingOperation(-helft, new DhGeRichting(-1.0, 0.0, 0.0), false, (massiefelement.Vorm as DhGeRDFEngineConcept).Copy() as DhGeRDFEngineConcept, new DhGeExtrudedPolygon());
                            }
                            else if (aIds.Contains(ODKM.AansluitingRechts_mandelig_) || (aIds.Contains(ODKM.SchoorsteenOpNokKopgevelRechts)))
                            {
                                bewerking = new DhGeClippingOperation(helft, new DhGeRichting(1.0, 0.0, 0.0), false, (massiefelement.Vorm as DhGeRDFEngineConcept).Copy() as DhGeRDFEngineConcept, new DhGeExtrudedPolygon());
                            }
                            // When neither side matches, the element keeps its original shape.
                            if (bewerking != null)
                            {
                                massiefelement.Vorm = bewerking as DhGeRDFEngineConcept;
                            }
                        }
                    }
                }
                GeometrieBewerking.HackAfbeeldstijlenOpBCBManier(brongeometrie, Instantie.Model);
                // A transparency section is added only when none exists, so callers can rely on
                // one being present.
                if (brongeometrie.Snedes[SnedeType.SnedeTransparantence] == null)
                {
                    DhGe2DModel hatch = new DhGe2DModel(SnedeType.SnedeTransparantence);
                    brongeometrie.Snedes.Add(hatch);
                }
                return brongeometrie;
            }
        }
        #endregion methoden

        #region member variabelen
        private readonly DhInstantie mInstantie;
        private DhSchoorsteenFrame mFrame;
        private DhSchoorsteen mDoorvoer;
        private DhInstantie mConstructie;
        #endregion member variabelen
    }
}
