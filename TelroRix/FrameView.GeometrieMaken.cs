/*
 * Builds the frame's drawing geometry, either by computing each view on its own background worker
 * or by computing them one after another on the calling thread, and then merges the results into
 * one combined geometry. Both paths end by clearing mGeometrieAanHetMaken and calling
 * MaakGeometrieCompleet. That method copies every available section, view, 3D and 2.5D model into
 * a new DhGeGeometrie, turns each one into a fixed definition with a single placement, and caches
 * the result in mGeometrieCompleet. Progress is reported through MaakGeometrieStarted,
 * MaakGeometrieCompleted and MaakGeometrieFailed, while mAchtergrondThreads counts the workers
 * still running. The remaining helpers place draft profiles, draw hinge lines and add
 * insertion-point markers to a frame geometry.
 */
using DhBerichtenService;
using DhGebouwModel;
using DhGeometrie;
using DhGeometrieBewerkingen;
using DhObject;
using DhOplosser;
using Dh2DViewer;
using Dh3DViewer;
using FenleRex;
using GalreLin;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading;
using DorviNo;


namespace TelroRix
{
    public partial class FrameView
    {
        #region Methodes


        // ==============================================

        private void MaakGeometrieCompleet()
        {
            try
            {
                // The guard makes the build run at most once per cached result. Nothing happens
                // while a build is in progress or once mGeometrieCompleet is set, so a rebuild
                // needs mGeometrieCompleet cleared and mGeometrieAanHetMaken false beforehand,
                // which is why both build paths reset the flag before calling this.
                if (mGeometrieCompleet == null && !mGeometrieAanHetMaken)
                {
                    // The session is fetched once and used for every cadcode requested below, so
                    // all definitions of this build come from the same frame.
                    DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();

                    DhGeGeometrie geo = new DhGeGeometrie();

                    // Each present view adds a copy of its 2D model and merges its definitions.
                    // Sections land in Snedes in the order plan, front view, back view, vertical
                    // section, and the loop further down walks them in that order. Presence is
                    // tested on the backing field, while the model is read through the property.
                    if (mPlattegrond != null)
                    {
                        geo.Snedes.Add(SnedeHorizontaal.Model.Copy() as DhGe2DModel);
                        geo.MergeDefinities(SnedeHorizontaal.Geometrie);
                    }
                    if (mVooraanzicht != null)
                    {
                        geo.Snedes.Add(mVooraanzicht.Model.Copy() as DhGe2DModel);
                        geo.MergeDefinities(mVooraanzicht.Geometrie);
                    }
                    if (mAchteraanzicht != null)
                    {
                        geo.Snedes.Add(mAchteraanzicht.Model.Copy() as DhGe2DModel);
                        geo.MergeDefinities(mAchteraanzicht.Geometrie);
                    }
                    if (mDoorsnede != null)
                    {
                        geo.Snedes.Add(SnedeVerticaal.Model.Copy() as DhGe2DModel);
                        geo.MergeDefinities(SnedeVerticaal.Geometrie);
                    }
                    // The 3D and 2.5D models go into their own slots, Model3D and Model2D5, rather
                    // than into Snedes, so the section loop below does not touch them.
                    if (mGeometrie3DBewerkt != null)
                    {
                        geo.Model3D = mGeometrie3DBewerkt.Model.Copy() as DhGe3DModel;
                        geo.MergeDefinities(mGeometrie3DBewerkt.Geometrie);
                    }

                    if (mGeometrie2D5 != null)
                    {
                        geo.Model2D5 = mGeometrie2D5.Model.Copy() as DhGe3DModel;
                        geo.MergeDefinities(mGeometrie2D5.Geometrie);
                    }

                    // T starts as the identity transform. It is the single transform later applied
                    // to the 2.5D and 3D definitions and to every section except the one excluded
                    // by name.
                    DhGeTransformatie T = new DhGeTransformatie();

                    // spiegel kozijn op de draairichting van de bovenstdaande vullingen
                    // roteren voor het toevoegen van het gat
                    if (Gat != null && Gespiegeld)
                    {
                        // The mirror centre lies at half the opening's bounding-box length, so a
                        // length of 1200 gives a centre at x = 600.
                        DhGePunt PMidden = new DhGePunt(Gat.BoundingBox.Lengte / 2, 0, 0);
                        T.SpiegelY(0,PMidden);
                    }
                    // VoegGatToe receives T only when Gespiegeld is set and null otherwise. When
                    // Gespiegeld is set but Gat is null, it still receives T, which then is still
                    // the identity.
                    VoegGatToe(geo, (Gespiegeld) ? T : null);

                    //vormvaste renderdata maken
                    string DefinitieGuid = Guid.NewGuid().ToString().Replace("-", "");
                    // A single dashless GUID is shared by every BepaalCadcode call in this build,
                    // so the 2.5D, 3D and section codes all derive from the same key.
                    DhGe3DVormvasteDefinitie model = DhKozijnGeometrieHelper.MaakVormvast3Dmodel(geo.Model2D5, sessie.Kozijn.BepaalCadcode(SnedeType.Verzamelblad, DefinitieGuid));

                    // The mirror is applied to the fixed definition itself, so every placement
                    // made from it below already shows the mirrored shape.
                    model.Transformeer(T);

                    //verander cadcode komt nu overeen met andere render definities
                    model.Code = model.Code.Substring(0, 1) + "z" + model.Code.Substring(2);

                    // The Substring step above replaces the second character of the code with z
                    // and keeps the rest, so "ab12" becomes "az12". This requires a code of at
                    // least two characters. The definition is registered under the changed code.
                    geo.ModelDefinities.Add(model);

                    // Model2D5 is emptied and then holds exactly one placement of the fixed
                    // definition, so it refers to the definition instead of carrying the original
                    // elements.
                    geo.Model2D5.Clear();
                    DhGeModelPlaatsing mp = (DhGeModelPlaatsing)model.MaakPlaatsing();
                    geo.Model2D5.Add(mp);

                    //3D

                    model = DhKozijnGeometrieHelper.MaakVormvast3Dmodel(geo.Model3D, sessie.Kozijn.BepaalCadcode(SnedeType.Verzamelblad, DefinitieGuid));
                    // The 3D definition gets the same mirror but, unlike the 2.5D one, keeps the
                    // code exactly as BepaalCadcode returned it.
                    model.Transformeer(T);

                    geo.ModelDefinities.Add(model);

                    // The 3D model is reduced in the same way to a single placement of its fixed
                    // definition.
                    geo.Model3D.Clear();
                    DhGeModelPlaatsing mp3d = (DhGeModelPlaatsing)model.MaakPlaatsing();
                    geo.Model3D.Add(mp3d);

                    //vormvaste renderdata maken van de snedes
                    for (int i = 0; i < geo.Snedes.Count; i++)
                    {
                        // The name is read before the entry is replaced at the end of this
                        // iteration, because the name check below depends on it.
                        string naam = geo.Snedes[i].SnedeNaam;
                        // The section type is derived from the section's plane, and it chooses
                        // both the conversion in MaakVormvasteSnede and the cadcode, so each
                        // section's code differs by type while sharing the build GUID.
                        SnedeType snedeType = DhGe2DModel.BasisVlakNaarSnede(geo.Snedes[i].SnedeVlak);
                        DhGe2DVormvasteDefinitie snede
                            = DhKozijnGeometrieHelper.MaakVormvasteSnede(geo.Snedes[i],
                                snedeType,
                                sessie.Kozijn.BepaalCadcode(snedeType, DefinitieGuid));
                        // Only the section named "snede naar rechts" keeps its own orientation.
                        // Every other section gets the same mirror as the 2.5D and 3D models,
                        // because mirroring this one would reverse its hinge direction.
                        if (naam != "snede naar rechts") //snede naar rechts wordt niet gespiegeld i.v.m. draairichting
                        {
                            snede.Transformeer(T);
                        }
                        // Section definitions are added in the same order as Snedes, after the
                        // 2.5D and 3D definitions.
                        geo.ModelDefinities.Add(snede);

                        // The entry is replaced by index with an element-less copy of itself that
                        // holds one placement of its definition, so the order of Snedes stays
                        // unchanged for the insertion at index 0 below.
                        DhGe2DModel md = geo.Snedes[i].CopyElementloos() as DhGe2DModel;
                        DhGeModelPlaatsing mp2 = (DhGeModelPlaatsing)snede.MaakPlaatsing();
                        md.Add(mp2);

                        geo.Snedes[i] = md;
                    }

                    //bepaal BoundingBox van bovenliggende onderdelen
                    DhGeBoundingBox BBKader = null;
                    // The box is gathered only when the current floor plan exists. It unites every
                    // profile placement's box with every infill's own horizontal-section box, and
                    // it stays null otherwise, which skips the centring step below.
                    if (Plattegronden[Plattegronden.Huidige] != null)
                    {
                        // Bepaal BB onderliggende profielen
                        var enigeProfielPlaatsingBuitenKozijn = Plattegronden[Plattegronden.Huidige].Profielen.Find(p => p.ToepassingRichting == DhKozijnOrientatieEnum.Links);
                        BBKader = new DhGeBoundingBox();
                        foreach (DhKozijnProfielPlaatsing kpp in Plattegronden[Plattegronden.Huidige].Profielen)
                        {
                            BBKader.Verenig(kpp.BoundingBox);
                        }

                        // Bepaal BB onderliggende vulling
                        foreach (DhKozijnVullingPlaatsing kvp in Plattegronden[Plattegronden.Huidige].Vullingen)
                        {
                            BBKader.Verenig(kvp.BoundingBoxSnedeHorizontaalEigen);
                        }
                    }

                    // MaakTotaalComponent gets the geometry, the mirror and the shared GUID, and
                    // its outcome is read back through mTotaalComponent right after.
                    MaakTotaalComponent(geo, T, DefinitieGuid);

                    if (mTotaalComponent != null)
                    {
                        geo.MergeDefinities(mTotaalComponent.Geometrie);
                        // The overall component, or an empty detail section named "verzamelblad",
                        // is always placed at index 0. The event below looks up
                        // Snedes[SnedeType.SnedeNaarAchter], so a detail section must always exist.
                        geo.Snedes.Insert(0, mTotaalComponent.Model.Copy() as DhGe2DModel);

                    }
                    else
                    {
                        // The fallback section's plane is derived from SnedeNaarAchter, so the
                        // type-based lookup when the event is raised finds it.
                        DhGe2DModel detailModel = new DhGe2DModel(DhGe2DModel.SnedeNaarBasisVlak(SnedeType.SnedeNaarAchter));
                        detailModel.SnedeNaam = "verzamelblad";
                        geo.Snedes.Insert(0, detailModel);
                    }

                    //totaalComponent met vullingen en profielen horizontaal centreren
                    if (!sessie.Kozijn.IsBuitenkozijn && BBKader != null)
                    {
                        // Centring moves the middle of the frame box to Y = 0. For YMin -20 and
                        // YMax 80 the middle is 30, and translating by (0, -30, 0) leaves the box
                        // at -50 to 50. This applies only to frames that are not outer frames and
                        // only when the box was gathered.
                        double midden = (BBKader.YMin + BBKader.YMax) / 2;
                        DhGeTransformatie transformatie = new DhGeTransformatie(new DhGePunt(0, -midden, 0));
                        geo.Transformeer(transformatie);
                        
                    }

                    // The result is cached only after every step has succeeded, so a failure
                    // anywhere leaves mGeometrieCompleet null and a later call starts over.
                    mGeometrieCompleet = geo;

                    if (MaakGeometrieCompleted != null)
                    {
                        // Listeners receive the whole combined geometry together with its detail
                        // section, looked up by type.
                        MaakGeometrieCompleted(this, new DhKozijnMaakGeometrieEventArgs(new DhKozijnGeometrie(mGeometrieCompleet, mGeometrieCompleet.Snedes[SnedeType.SnedeNaarAchter], DhKozijnGeoModelEnum.Verzamel)));
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure is rethrown as DhKozijnException with the original exception kept as
                // the inner one.
                throw new DhKozijnException("Kan geometriecompleet niet samenstellen.", ex);
            }
        }

        /// <summary>
        /// Each line-shaped placement in the section is replaced by a parametric definition that
        /// holds a copy of the line and is stretched between two corners of the line's bounding
        /// box. A placement of that definition is then added to the section on the
        /// Draairichtingen2D layer.
        /// </summary>
        private static void vervangDraailijnen(DhGeGeometrie geo, DhGe2DModel snede)
        {
            // ToList takes a snapshot because the loop removes and adds elements of the section,
            // which would disturb a live enumeration.
            List<DhGe2DLijnvormigePlaatsing> draailijnen = snede.OfType<DhGe2DLijnvormigePlaatsing>().ToList();

            for (int i = 0; i < draailijnen.Count; i++)
            {

                // The copy is taken before the original is removed by ObjectId, so the line's
                // geometry survives inside the new definition.
                DhGe2DLijnvormigePlaatsing d = draailijnen[i].Copy() as DhGe2DLijnvormigePlaatsing;

                snede.Remove(draailijnen[i].ObjectId);

                // The two opposite bounding-box corners become the definition's control points and
                // are passed again to the placement.
                DhGeBoundingBox bb = d.Polylijn.BoundingBox;
                DhGePunt c0 = bb.LinksOnderVoor;
                DhGePunt c1 = bb.RechtsBovenVoor;

                // The name is "draai" plus the loop index plus a fresh GUID, for example "draai0"
                // followed by a GUID, so it is unique per line and per call.
                string definitieNaam = string.Format("draai{0}", i) + Guid.NewGuid().ToString();
                DhGe2DObleroParametrischeDefinitie pd = new DhGe2DObleroParametrischeDefinitie(definitieNaam);
                pd.VoegControlePuntToe(c0);
                pd.VoegControlePuntToe(c1);
                pd.Add(d);
                geo.ModelDefinities.Add(pd);

                DhGePunten controlePunten = new DhGePunten { c0, c1 };

                // The placement uses the identity transform and the same two control points, with
                // SchaalSet(true), on the Draairichtingen2D layer.
                DhGe2DObleroParametrischePlaatsing pp = new DhGe2DObleroParametrischePlaatsing(definitieNaam, new DhGeTransformatie(), controlePunten);
                pp.SchaalSet = new DhGeSchaalSet(true);
                pp.Laag.Naam = "Draairichtingen2D";
                snede.Add(pp);
            }
        }

        private static void vervangDraailijnen3D(DhGeGeometrie geo, DhGe3DModel snede)
        {
            List<DhGe2DLijnvormigePlaatsing> draailijnen = snede.OfType<DhGe2DLijnvormigePlaatsing>().ToList();
        }

        // ==============================================

        private void MaakGeometrieMultiThread()
        {
            //haal DhKozijnSessie op zodat alle achtergrondthreads de juiste meer thread safe kunnen gebruiken
            //mogelijk dat kozijn al aangepast wordt in het gui terwijl de kozijngeometrie nog bezig is.
            DhKozijnSessie sessie = DhKozijnSessieFactory.Huidig();

            //controle voor overflow naar singlethreaded
            if (DhKozijnSessieFactory.Huidig().MaximumThreads >= 2)
            {
                // The workers start only when the session allows at least two threads; with fewer,
                // this method starts nothing. Each worker's start time is captured here and
                // reported by its completion handler when tracing is on.
                var DEBUG_SNEDE_HOR = DateTime.Now;

                // Every worker follows the same pattern. DoWork names its thread and computes one
                // view with the session captured above. The completion handler removes the worker
                // and its label, traces its timing, raises Completed on success or logs the error
                // and raises Failed, and, when it is the last worker left, finishes the build.
                BackgroundWorker bgwSnedenHor = new BackgroundWorker() {WorkerSupportsCancellation=true };
                bgwSnedenHor.DoWork += ((sender, args) =>
                {
                    // BackgroundWorker runs on pool threads that can be reused, and in .NET
                    // Framework a thread's name can be set only once. The null check avoids an
                    // exception on a reused thread, which then keeps its earlier name.
                    if (Thread.CurrentThread.Name == null) Thread.CurrentThread.Name = "Horizontale snede";
                    BepaalOfUpdateHorizontaleSnede(sessie);
                });
                bgwSnedenHor.RunWorkerCompleted += ((sender, args) =>
                {
                    // RunWorkerCompleted is raised through the SynchronizationContext that was
                    // current at RunWorkerAsync, so when the workers are started from a UI thread,
                    // these handlers run there one at a time.
                    mAchtergrondThreads.Remove(bgwSnedenHor);
                    mAchtergrondTheadsGeometrieOmschrijving.Remove("Plattegrond");

                    if (DhKozijnSessieFactory.Huidig().Trace)
                    {
                        DhKozijnSessieFactory.Huidig().Errors.Trace(string.Format("Plattegrond berekend in {0} ms.", (DateTime.Now - DEBUG_SNEDE_HOR).TotalMilliseconds));
                    }
                    // Only a run without an error and without cancellation counts as success;
                    // anything else goes to the error log and the Failed event.
                    if (args.Error == null && !args.Cancelled)
                    {
                        if (MaakGeometrieCompleted != null)
                        {
                            MaakGeometrieCompleted(this, new DhKozijnMaakGeometrieEventArgs(this.SnedeHorizontaal));
                        }
                    }
                    else
                    {
                        DhKozijnSessieFactory.Huidig().Errors.Exception(args.Error);
                        if (this.MaakGeometrieFailed != null)
                        {
                            MaakGeometrieFailed(this, new DhKozijnMaakGeometrieEventArgs(DhKozijnGeoModelEnum.Plattegrond));
                        }
                    }
                    // Whichever worker completes last sees a count of zero. The flag is cleared
                    // before MaakGeometrieCompleet because that method does nothing while the flag
                    // is set.
                    if (mAchtergrondThreads.Count == 0)
                    {
                        if (DhKozijnSessieFactory.Huidig().Trace)
                        {
                            DhKozijnSessieFactory.Huidig().Errors.Trace(string.Format("Geometrie berekend in {0} ms.", (DateTime.Now - DhKozijnSessieFactory.Huidig().DebugTraceTimeStart).TotalMilliseconds));
                        }


                        mGeometrieAanHetMaken = false;
                        MaakGeometrieCompleet();
                    }
                });
                // The worker is registered before RunWorkerAsync, so its own completion handler
                // always finds it in the list.
                mAchtergrondThreads.Add(bgwSnedenHor);
                mAchtergrondTheadsGeometrieOmschrijving.Add("Plattegrond");

                bgwSnedenHor.RunWorkerAsync();
                // Started is raised after the worker has been launched.
                if (MaakGeometrieStarted != null)
                {
                    MaakGeometrieStarted(this, new DhKozijnMaakGeometrieEventArgs(DhKozijnGeoModelEnum.Plattegrond));
                }

                var DEBUG_SNEDE_VER = DateTime.Now;
                // The vertical section follows the same pattern under the label Doorsnede and
                // reports SnedeVerticaal on success.
                BackgroundWorker bgwSnedenVer = new BackgroundWorker() { WorkerSupportsCancellation = true };
                bgwSnedenVer.DoWork += ((sender, args) =>
                {
                    if (Thread.CurrentThread.Name == null) Thread.CurrentThread.Name = "Verticale snede";
                    BepaalOfUpdateVerticaleSnedes(sessie);
                });
                bgwSnedenVer.RunWorkerCompleted += ((sender, args) =>
                {
                    mAchtergrondThreads.Remove(bgwSnedenVer);
                    mAchtergrondTheadsGeometrieOmschrijving.Remove("Doorsnede");
                    if (DhKozijnSessieFactory.Huidig().Trace)
                    {
                        DhKozijnSessieFactory.Huidig().Errors.Trace(string.Format("Doorsnede berekend in {0} ms.", (DateTime.Now - DEBUG_SNEDE_VER).TotalMilliseconds));
                    }

                    if (args.Error == null && !args.Cancelled)
                    {
                        if (MaakGeometrieCompleted != null)
                        {
                            MaakGeometrieCompleted(this, new DhKozijnMaakGeometrieEventArgs(this.SnedeVerticaal));
                        }
                    }
                    else
                    {
                        DhKozijnSessieFactory.Huidig().Errors.Exception(args.Error);
                        if (this.MaakGeometrieFailed != null)
                        {
                            MaakGeometrieFailed(this, new DhKozijnMaakGeometrieEventArgs(DhKozijnGeoModelEnum.Doorsnede));
                        }
                    }
                    if (mAchtergrondThreads.Count == 0)
                    {

                        if (DhKozijnSessieFactory.Huidig().Trace)
                        {
                            DhKozijnSessieFactory.Huidig().Errors.Trace(string.Format("Geometrie berekend in {0} ms.", (DateTime.Now - DhKozijnSessieFactory.Huidig().DebugTraceTimeStart).TotalMilliseconds));
                        }

                        mGeometrieAanHetMaken = false;
                        MaakGeometrieCompleet();
                    }

                });
                mAchtergrondThreads.Add(bgwSnedenVer);
                mAchtergrondTheadsGeometrieOmschrijving.Add("Doorsnede");

                bgwSnedenVer.RunWorkerAsync();
                if (MaakGeometrieStarted != null)
                {
                    MaakGeometrieStarted(this, new DhKozijnMaakGeometrieEventArgs(DhKozijnGeoModelEnum.Doorsnede));
                }

                var DEBUG_AANZ_ACHTER = DateTime.Now;
                // The back view follows the same pattern under the label Achteraanzicht.
                BackgroundWorker bgwAchter = new BackgroundWorker() { WorkerSupportsCancellation = true };
                bgwAchter.DoWork += ((sender, args) =>
                {
                    if (Thread.CurrentThread.Name == null) Thread.CurrentThread.Name = "Achteraanzicht";
                    BepaalAchterAanzichtIndienNietAanwezig(sessie);
                });
                bgwAchter.RunWorkerCompleted += ((sender, args) =>
                {
                    mAchtergrondThreads.Remove(bgwAchter);
                    mAchtergrondTheadsGeometrieOmschrijving.Remove("Achteraanzicht");
                    if (DhKozijnSessieFactory.Huidig().Trace)
                    {
                        DhKozijnSessieFactory.Huidig().Errors.Trace(string.Format("Achteraanzicht berekend in {0} ms.", (DateTime.Now - DEBUG_AANZ_ACHTER).TotalMilliseconds));
                    }
                    if (args.Error == null && !args.Cancelled)
                    {
                        if (MaakGeometrieCompleted != null)
                        {
                            MaakGeometrieCompleted(this, new DhKozijnMaakGeometrieEventArgs(Achteraanzicht));
                        }
                    }
                    else
                    {
                        DhKozijnSessieFactory.Huidig().Errors.Exception(args.Error);
                        if (this.MaakGeometrieFailed != null)
                        {
                            MaakGeometrieFailed(this, new DhKozijnMaakGeometrieEventArgs(DhKozijnGeoModelEnum.Achteraanzicht));
                        }
                    }
                    if (mAchtergrondThreads.Count == 0)
                    {
                        if (DhKozijnSessieFactory.Huidig().Trace)
                        {
                            DhKozijnSessieFactory.Huidig().Errors.Trace(string.Format("Geometrie berekend in {0} ms.", (DateTime.Now - DhKozijnSessieFactory.Huidig().DebugTraceTimeStart).TotalMilliseconds));
                        }

                        mGeometrieAanHetMaken = false;
                        MaakGeometrieCompleet();
                    }

                });

                mAchtergrondThreads.Add(bgwAchter);
                mAchtergrondTheadsGeometrieOmschrijving.Add("Achteraanzicht");

                bgwAchter.RunWorkerAsync();
                if (MaakGeometrieStarted != null)
                {
                    MaakGeometrieStarted(this, new DhKozijnMaakGeometrieEventArgs(DhKozijnGeoModelEnum.Achteraanzicht));
                }

                var DEBUG_AANZ_VOOR = DateTime.Now;
                // The front view follows the same pattern under the label Vooraanzicht.
                BackgroundWorker bgwVoor = new BackgroundWorker() { WorkerSupportsCancellation = true };
                bgwVoor.DoWork += ((sender, args) =>
                {
                    if (Thread.CurrentThread.Name == null) Thread.CurrentThread.Name = "Vooraanzicht";
                    BepaalVoorAanzichtIndienNietAanwezig(sessie);
                });
                bgwVoor.RunWorkerCompleted += ((sender, args) =>
                {
                    mAchtergrondThreads.Remove(bgwVoor);
                    mAchtergrondTheadsGeometrieOmschrijving.Remove("Vooraanzicht");
                    if (DhKozijnSessieFactory.Huidig().Trace)
                    {
                        DhKozijnSessieFactory.Huidig().Errors.Trace(string.Format("Vooraanzicht berekend in {0} ms.", (DateTime.Now - DEBUG_AANZ_VOOR).TotalMilliseconds));
                    }
                    if (args.Error == null && !args.Cancelled)
                    {
                        if (MaakGeometrieCompleted != null)
                        {
                            MaakGeometrieCompleted(this, new DhKozijnMaakGeometrieEventArgs(Vooraanzicht));
                        }
                    }
                    else
                    {
                        DhKozijnSessieFactory.Huidig().Errors.Exception(args.Error);
                        if (this.MaakGeometrieFailed != null)
                        {
                            MaakGeometrieFailed(this, new DhKozijnMaakGeometrieEventArgs(DhKozijnGeoModelEnum.Vooraanzicht));
                        }
                    }
                    if (mAchtergrondThreads.Count == 0)
                    {
                        if (DhKozijnSessieFactory.Huidig().Trace)
                        {
                            DhKozijnSessieFactory.Huidig().Errors.Trace(
                                    string.Format("Geometrie berekend in {0} ms.", (DateTime.Now - DhKozijnSessieFactory.Huidig().DebugTraceTimeStart).TotalMilliseconds)
                                );
                        }

                        mGeometrieAanHetMaken = false;
                        MaakGeometrieCompleet();
                    }
                });
                mAchtergrondThreads.Add(bgwVoor);
                mAchtergrondTheadsGeometrieOmschrijving.Add("Vooraanzicht");

                bgwVoor.RunWorkerAsync();
                if (MaakGeometrieStarted != null)
                {
                    MaakGeometrieStarted(this, new DhKozijnMaakGeometrieEventArgs(DhKozijnGeoModelEnum.Vooraanzicht));
                }

                var DEBUG_3D = DateTime.Now;
                // The 2.5D worker is counted in mAchtergrondThreads but gets no label and raises
                // no Started event. Its completion still takes part in the last-worker check, so
                // it can be the one that finishes the build.
                BackgroundWorker bgw3Dbewerkt = new BackgroundWorker() { WorkerSupportsCancellation = true };
                bgw3Dbewerkt.DoWork += ((sender, args) =>
                {
                    if (Thread.CurrentThread.Name == null) Thread.CurrentThread.Name = "2D5 model";
                    // This logs the time since the session's trace start at the moment the worker
                    // begins, before the 2.5D geometry is computed.
                    DhKozijnSessieFactory.Huidig().Errors.Trace(string.Format("Geometrie berekend in {0} ms.", (DateTime.Now - DhKozijnSessieFactory.Huidig().DebugTraceTimeStart).TotalMilliseconds));

                    BepaalGeometrie2D5IndienNietAanwezig(sessie);
                });
                bgw3Dbewerkt.RunWorkerCompleted += ((sender, args) =>
                {
                    mAchtergrondThreads.Remove(bgw3Dbewerkt);
                    if (DhKozijnSessieFactory.Huidig().Trace)
                    {
                        DhKozijnSessieFactory.Huidig().Errors.Trace(string.Format("2D5 berekend in {0} ms.", (DateTime.Now - DEBUG_3D).TotalMilliseconds));
                    }
                    if (args.Error == null && !args.Cancelled)
                    {
                        if (MaakGeometrieCompleted != null)
                        {
                            MaakGeometrieCompleted(this, new DhKozijnMaakGeometrieEventArgs(Geometrie2D5));
                        }
                    }
                    else
                    {
                        DhKozijnSessieFactory.Huidig().Errors.Exception(args.Error);
                        if (this.MaakGeometrieFailed != null)
                        {
                            MaakGeometrieFailed(this, new DhKozijnMaakGeometrieEventArgs(this.Geometrie2D5));
                        }
                    }
                    if (mAchtergrondThreads.Count == 0)
                    {
                        if (DhKozijnSessieFactory.Huidig().Trace)
                        {
                            DhKozijnSessieFactory.Huidig().Errors.Trace(string.Format("Geometrie berekend in {0} ms.", (DateTime.Now - DhKozijnSessieFactory.Huidig().DebugTraceTimeStart).TotalMilliseconds));
                        }

                        mGeometrieAanHetMaken = false;
                        MaakGeometrieCompleet();
                    }
                });
                mAchtergrondThreads.Add(bgw3Dbewerkt);

                bgw3Dbewerkt.RunWorkerAsync();
            }
        }

        /// <summary>
        /// The same five results are computed on the calling thread in a fixed order: back view,
        /// front view, plan section, vertical section and 2.5D. Null is passed instead of a
        /// session. Nothing here catches exceptions, so a failure propagates to the caller.
        /// </summary>
        private void MaakGeometrieSingleThread()
        {
            // The flag is set first so that MaakGeometrieCompleet stays inactive until every view
            // exists.
            mGeometrieAanHetMaken = true;
            if (MaakGeometrieStarted != null)
            {
                MaakGeometrieStarted(this, new DhKozijnMaakGeometrieEventArgs(DhKozijnGeoModelEnum.Achteraanzicht));
            }


            // Completed is raised only when the computed view is not null, and this path has no
            // Failed event.
            BepaalAchterAanzichtIndienNietAanwezig(null);
            if (Achteraanzicht != null)
            {
                if (MaakGeometrieCompleted != null)
                {
                    MaakGeometrieCompleted(this, new DhKozijnMaakGeometrieEventArgs(Achteraanzicht));
                }
            }


            MaakGeometrieStarted?.Invoke(this, new DhKozijnMaakGeometrieEventArgs(DhKozijnGeoModelEnum.Vooraanzicht));


            BepaalVoorAanzichtIndienNietAanwezig(null);
            if (Vooraanzicht != null)
            {
                if (MaakGeometrieCompleted != null)
                {
                    MaakGeometrieCompleted(this, new DhKozijnMaakGeometrieEventArgs(Vooraanzicht));
                }
            }


            if (MaakGeometrieStarted != null)
            {
                MaakGeometrieStarted(this, new DhKozijnMaakGeometrieEventArgs(DhKozijnGeoModelEnum.Plattegrond));
            }

            BepaalOfUpdateHorizontaleSnede(null);
            if (SnedeHorizontaal != null)
            {
                if (MaakGeometrieCompleted != null)
                {
                    MaakGeometrieCompleted(this, new DhKozijnMaakGeometrieEventArgs(SnedeHorizontaal));
                }
            }


            MaakGeometrieStarted?.Invoke(this, new DhKozijnMaakGeometrieEventArgs(DhKozijnGeoModelEnum.Doorsnede));


            BepaalOfUpdateVerticaleSnedes(null);
            if (SnedeVerticaal != null)
            {
                if (MaakGeometrieCompleted != null)
                {
                    MaakGeometrieCompleted(this, new DhKozijnMaakGeometrieEventArgs(SnedeVerticaal));
                }
            }


            // The 2.5D step raises neither Started nor Completed on this path.
            BepaalGeometrie2D5IndienNietAanwezig(null);



            if (DhKozijnSessieFactory.Huidig().Trace)
            {
                DhKozijnSessieFactory.Huidig().Errors.Trace(string.Format("Geometrie berekend in {0} ms.", (DateTime.Now - DhKozijnSessieFactory.Huidig().DebugTraceTimeStart).TotalMilliseconds));
            }


            // The flag must be cleared before the call, because MaakGeometrieCompleet does nothing
            // while the flag is set.
            mGeometrieAanHetMaken = false;
            MaakGeometrieCompleet();
        }

        /// <summary>
        /// The handler acts only while a build is in progress. In that case it unsubscribes itself
        /// from the static cache event before starting the real work, so each subscription triggers
        /// that work at most once. When no build is in progress it stays subscribed.
        /// </summary>
        private void OptimaliseerGeometrieCompleted(object sender, DhKozijnOptimaliseerGeometrieEventArgs e)
        {
            if (mGeometrieAanHetMaken)
            {
                DhKozijnGeometrieCache.OptimaliseerGeometrieCompleted -= OptimaliseerGeometrieCompleted;
                MaakGeometrieEchteWerk();
            }
        }

        private void PlaatsTochtprofielen()
        {
            // Only one level of division is followed: the inner infills of a divided infill are
            // handled directly, without checking whether they are divided themselves.
            foreach (DhKozijnVullingPlaatsing plaatsing in this.Vullingen)
            {
                if (plaatsing.IsVerdeeld)
                {
                    foreach (DhKozijnVullingPlaatsing binnenVulling in plaatsing.InnerVullingPlaatsingen)
                    {
                        PlaatsTochtprofielen(binnenVulling);
                    }
                }
                else
                {
                    PlaatsTochtprofielen(plaatsing);
                }
            }
        }

        //hier wordt de PlaatsTochtprofielen() van alle geplaatste tochtprofielen in de plaatsing aangeruppen.
        private static void PlaatsTochtprofielen(DhKozijnVullingPlaatsing plaatsing)
        {
            //tochtprofielen plaatsen
            plaatsing.PlaatsTochtprofielen();//toegevoegd i.v.m. draaiprofielen hoeken veld en arceringen.

            //dit algoritme mag alleen gebruikt worden wanneer alle tochtprofielen al geplaatst zijn
            plaatsing.Tochtprofielen.ForEach(delegate (DhKozijnProfielTochtPlaatsing tochtProfiel)
            {
                // Every profile of each draft-profile set is forced to regenerate its geometry.
                // This runs after plaatsing.PlaatsTochtprofielen above, so the sets are complete
                // when it runs.
                tochtProfiel.ProfielSet.Profielen.ForEach(delegate (DhKozijnBasisProfiel geometrie)
                {
                    geometrie.ForceerGeometrie();
                });
            });
        }

        private void TekenDraaiRichtingen3D(DhKozijnGeometrie kozijngeometrie)
        {
            // showBB is overwritten for each infill, so each hinge line is bounded by its own
            // infill's 2.5D box.
            DhGeBoundingBox showBB = null;
            //teken draaiRichtingen
            foreach (DhKozijnVullingPlaatsing plaatsing in this.Vullingen)
            {
                // The outer-frame flag is taken from the outer placement and is also used for its
                // inner infills.
                bool isBuitenKozijn = (plaatsing.SponningType == DhKozijnVullingSponningTypeEnum.Buiten);

                if (plaatsing.IsVerdeeld) //meerdere vullingen
                {
                    foreach (DhKozijnVullingPlaatsing binnenVulling in plaatsing.InnerVullingPlaatsingen)
                    {
                        // The line limits reach one unit beyond the infill's 2.5D box, so YMin 0
                        // and YMax 2100 give 2101 and -1.
                        showBB = (binnenVulling.Geometrie3DBewerkt.Model2D5).BoundingBox;
                        DhKozijnDraaiRichtingen.AanzichtDraaiLijnTekenen3D(
                            isBuitenKozijn,
                            kozijngeometrie.Geometrie,
                            binnenVulling.DraaiLijnAanzicht,
                            showBB.YMax + 1,
                            showBB.YMin - 1
                            );
                    }
                }
                else// 1 vulling 
                {
                    showBB = (plaatsing.Geometrie3DBewerkt.Model2D5).BoundingBox;
                    DhKozijnDraaiRichtingen.AanzichtDraaiLijnTekenen3D(
                        isBuitenKozijn,
                        kozijngeometrie.Geometrie,
                        plaatsing.DraaiLijnAanzicht,
                        showBB.YMax + 1,
                        showBB.YMin - 1
                        );
                }
            }
            // The 2.5D view is refreshed once, after all hinge lines have been drawn.
            kozijngeometrie.Ververs2D5();
        }

        private void TekenInvoegPunten3D(DhKozijnGeometrie KozijnGeometrie)
        {
            // A quarter turn about X (π/2) is applied to a copy of each profile's 3D segment
            // before the insertion points are measured against it.
            DhGeTransformatie T = new DhGeTransformatie();
            T.RoteerX(Math.PI / 2);

            foreach (DhKozijnProfielKaderPlaatsing plaatsingen in mProfielen)
            {
                DhGeSegment segment = plaatsingen.GeefSegment3D(true).Copy() as DhGeSegment;
                segment.Transformeer(T);
                // Only insertion points of type Bladmaal produce a marker; all other types are
                // skipped.
                var invoegpunten = plaatsingen.GeefInvoegpunten();

                foreach (DhKozijnInvoegPunt invoegpunt in invoegpunten)
                {
                    if (invoegpunt.Type == DhKozijnInvoegPuntTypeEnum.Bladmaal)
                    {
                        // The definition is looked up by the point's code. When it is absent, an
                        // empty fixed definition is added under that code, so later points with
                        // the same code reuse it.
                        DhGe2DModelDefinitie pd = KozijnGeometrie.Geometrie.ModelDefinities[invoegpunt.Code] as DhGe2DModelDefinitie;
                        if (pd == null)
                        {
                            pd = new DhGe2DVormvasteDefinitie(invoegpunt.Code);
                            KozijnGeometrie.Geometrie.ModelDefinities.Add(pd);
                        }
                        DhGeModelPlaatsing mp = pd.MaakPlaatsing() as DhGeModelPlaatsing;
                        // The marker is hidden in 2D, 3D and 2.5D, placed on layer "3" and uses
                        // SchaalSet(false).
                        mp.SchaalSet = new DhGeSchaalSet(false);
                        mp.AfbeeldenIn2D = false;
                        mp.AfbeeldenIn3D = false;
                        mp.AfbeeldenIn2D5 = false;
                        mp.Laag = new DhGeLaag("3");
                        DhGeTransformatie T1 = new DhGeTransformatie();
                        // The shift is Punt + loodOfset − offset. With Punt (10, 5, 0), offset
                        // (10, 0, 0) and loodOfset (50, 0, 0), the marker lands at (50, 5, 0).
                        DhGePunt offset = segment.Projecteer(invoegpunt.Punt); 
                        DhGePunt loodOfset = segment.GeefTussenPunt();
                        T1.Verplaats(invoegpunt.Punt + loodOfset - offset);
                        mp.Transformeer(T1); 
                        // Markers are added to KozijnGeometrie.Model, and the 2.5D view is
                        // refreshed once after all profiles have been processed.
                        KozijnGeometrie.Model.Add(mp); //toeveogen aan het nieuwe model dat getransformeerd wordt
                    }
                }
            }
            KozijnGeometrie.Ververs2D5();
        }

        #endregion
    }
}
