/*
 * Manages the rooms of a building model: it reads rooms from an instance tree into a
 * DhRuimteMagazijn, regenerates rooms and room faces from the constructions, and writes them back
 * as room, room-face and calculation-construction instances that are linked to room groups and
 * boundary conditions. UpdateRooms drives the main path: it analyses the tree, snapshots and
 * clears the room lists, generates new rooms, then calls UpdateInstantieBoom (geometry, deletions,
 * names, room instances, NEN2580 areas) and finally UpdateRegulationInstanceTree (room groups,
 * window and material splits, area totals). The list properties return the magazijn's own lists,
 * so every step reads and writes the same shared state. The Guid lists and the three total fields
 * are filled as side effects of the regulation step. Static helpers draw rooms into 2D plan views,
 * generate dimension lines per cutting plane and derive wall line positions for measurements.
 */
using Common.Logging;
using LorsaLin;
using DhGebouwModel;
using DhGebouwModel.Grid;
using DhGeometrie;
using DhGeometrieBewerkingen;
using DhObject;
using FenteNia;
using LantaLio;
using DhStramien;
using GalreLin;
using Stramien.Geometrie;
using Stramien.Gevel;
using Stramien.Indeling;
using Stramien.Indeling.NEN2580;
using Stramien.Ruimte;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;

namespace Stramien.Gebouw
{
    /// <summary>
    /// Dit is de ruimte-manager
    /// </summary>
    public class DhRuimteManager
    {
        #region private Attributen

        private static ILog m_Logger = LogManager.GetLogger<DhRuimteManager>();

        /// <summary>
        /// Holds the room, room-face and BVO lists; most list properties below read straight
        /// through to it, so replacing it through the setter changes what they return.
        /// </summary>
        private DhRuimteMagazijn mRuimteMagazijn;

        /// <summary>
        /// Filled by appending the result of GenereerRuimteUitConstructies in UpdateRooms and
        /// MaakUitInstantieBoom; neither method clears it first, so repeated calls add to what
        /// earlier calls left here.
        /// </summary>
        private List<DhRuimteConstructie> mRuimteConstructions = new List<DhRuimteConstructie>();

        /// <summary>
        /// Passed to GenereerRuimteUitConstructies to be filled; UpdateInstantieBoom then writes
        /// the surface of each entry back to its construction instance in the building model.
        /// </summary>
        private List<DhRuimteConstructie> mAangepasteConstructies = new List<DhRuimteConstructie>();

        /// <summary>
        /// Lijst met ruimtegroepenvoorkomens van het type gebruikersoppervlakkige
        /// </summary>
        private DhBasisGuidLijst mGebruikersOppervlakInstantieIds = new DhBasisGuidLijst();

        /// <summary>
        /// Sub room groups of the first usage-area group, appended in UpdateRegulationInstanceTree;
        /// the first entry is taken as the residential function group.
        /// </summary>
        private DhBasisGuidLijst mResidentialFunctionIds = new DhBasisGuidLijst();

        /// <summary>
        /// Ids of the verblijfsgebied groups met while scanning the residential function groups;
        /// appended on every call and not cleared.
        /// </summary>
        private DhBasisGuidLijst mUsageAreaIds = new DhBasisGuidLijst();

        /// <summary>
        /// Ids of the restgebied groups met in the same scan as UsageAreaIds; also appended on
        /// every call and not cleared.
        /// </summary>
        private DhBasisGuidLijst mMiscAreaIds = new DhBasisGuidLijst();

        #endregion private Attributen

        /// <summary>
        /// Reset to zero and summed from the GebruiksOppervlakte of Verblijf rooms in
        /// UpdateRegulationInstanceTree, then written to the verblijfsgebied group.
        /// </summary>
        public double TotalUsageArea; // m2, totaal bruikbaar oppervlak Gbo [02.01.10]

        public double TotalMiscArea; // m2, totaal aantal m² bij Gbo [02.02.22]

        /// <summary>
        /// Set in UpdateRegulationInstanceTree as TotalUsageArea plus TotalMiscArea and written to
        /// both the energy calculation zone and the residential function group.
        /// </summary>
        public double TotalAreaUsage; // m2, totaal aantal m² bruikbaar oppervlak en restgebied(berekeningsgebied) [02.02.40][02.02.60]

        #region Properties

        /// <summary>
        /// Setting a new magazijn redirects RuimteLijst, BVORuimteLijst and the face lists, but
        /// RuimteConstructions and AangepasteConstructions stay with this manager.
        /// </summary>
        public DhRuimteMagazijn RuimteMagazijn
        {
            get { return mRuimteMagazijn; }
            set { mRuimteMagazijn = value; }
        }

        /// <summary>
        /// Returns the live list, not a copy; callers that add or clear change the manager's state.
        /// </summary>
        public List<DhRuimteConstructie> RuimteConstructions
        {
            get { return mRuimteConstructions; }
        }

        /// <summary>
        /// The magazijn's live list: UpdateRooms clears it and GenereerRuimteUitConstructies
        /// refills it, so a reference taken before an update sees the new rooms afterwards.
        /// </summary>
        public List<DhRuimte> RuimteLijst
        {
            get { return mRuimteMagazijn.RuimteLijst; }
        }

        public List<DhRuimte> BVORuimteLijst
        {
            get { return mRuimteMagazijn.BVORuimteLijst; }
        }

        public List<DhRuimtevlak> RuimteVlakkenLijst
        {
            get { return mRuimteMagazijn.RuimteVlakkenLijst; }
        }

        /// <summary>
        /// The same list object that UpdateRooms and MaakUitInstantieBoom hand to the room
        /// generator, and that UpdateInstantieBoom reads back.
        /// </summary>
        public List<DhRuimteConstructie> AangepasteConstructions
        {
            get { return mAangepasteConstructies; }
        }

        public List<DhRuimtevlak> BVORuimtevlakkenLijst
        {
            get { return mRuimteMagazijn.BVORuimteVlakkenLijst; }
        }

        /// <summary>
        /// Appended with the building's room groups on each UpdateRegulationInstanceTree call; the
        /// method uses only the first entry, so earlier calls' ids stay in front.
        /// </summary>
        public DhBasisGuidLijst GebruikersOppervlakInstantieIds
        {
            get { return mGebruikersOppervlakInstantieIds; }
            private set { mGebruikersOppervlakInstantieIds = value; }
        }

        public DhBasisGuidLijst ResidentialFunctionIds
        {
            get { return mResidentialFunctionIds; }

            private set { mResidentialFunctionIds = value; }
        }

        public DhBasisGuidLijst UsageAreaIds
        {
            get { return mUsageAreaIds; }
            private set { mUsageAreaIds = value; }
        }

        public DhBasisGuidLijst MiscAreaIds
        {
            get { return mMiscAreaIds; }
            private set { mMiscAreaIds = value; }
        }

        #endregion Properties

        #region Constructor

        /// <summary>
        /// CONSTRUCTOR
        /// </summary>
        public DhRuimteManager()
        {
            // Every collection starts empty; the lists are filled only by the update and analyse
            // methods.
            mRuimteMagazijn = new DhRuimteMagazijn();
            mRuimteConstructions = new List<DhRuimteConstructie>();
            mGebruikersOppervlakInstantieIds = new DhBasisGuidLijst();
            mUsageAreaIds = new DhBasisGuidLijst();
            mResidentialFunctionIds = new DhBasisGuidLijst();
            mMiscAreaIds = new DhBasisGuidLijst();
            mAangepasteConstructies = new List<DhRuimteConstructie>();
        }

        /// <summary>
        /// CONSTRUCTOR
        /// </summary>
        public DhRuimteManager(DhInstantie teLezenInstantieBoom)
        {
            mRuimteMagazijn = new DhRuimteMagazijn();
            mRuimteConstructions = new List<DhRuimteConstructie>();
            mGebruikersOppervlakInstantieIds = new DhBasisGuidLijst();
            mUsageAreaIds = new DhBasisGuidLijst();
            mResidentialFunctionIds = new DhBasisGuidLijst();
            mMiscAreaIds = new DhBasisGuidLijst();
            mAangepasteConstructies = new List<DhRuimteConstructie>();

            // Unlike the parameterless constructor, the magazijn is filled from the given tree at
            // once, so the list properties are usable right after construction.
            RuimteMagazijn.AnalyseerInstantieBoom(teLezenInstantieBoom);
        }

        #endregion Constructor

        #region Public Methods

        /// <summary>
        /// Runs the full room update in a fixed order: analyse the tree, keep the old rooms and
        /// faces, clear the lists, generate new rooms from the constructions, link them into the
        /// instance tree, then rebuild the regulation room groups. The regulation step needs the
        /// instance ids that UpdateInstantieBoom stores on the new rooms and faces, so it must come
        /// last.
        /// </summary>
        public void UpdateRooms(DhInstantie instantieBoom,
            DhInstantiesModel buildingModel,
            DhModel searchModel,
            DhGeGeometrie DhgUit = null)
        {
            // Passed on as the UpdateRooms flag, so room names are refreshed and BVO faces are
            // linked during this update.
            var checker = true;
            var UpdateRuimteVlakkenLijst = true;

            // Snapshots of the previous rooms and faces; they let the generator reuse earlier
            // rooms and let UpdateInstantieBoom delete instances of rooms that no longer exist.
            List<DhRuimte> OldRooms = new List<DhRuimte>();
            List<DhRuimtevlak> OldRoomFaces = new List<DhRuimtevlak>();

            // Point comparisons use a tolerance of 1.0 while rooms are analysed, generated and
            // linked; the override ends with the block, so UpdateRegulationInstanceTree runs with
            // the normal tolerance.
            using (new DhGePuntTolerantieOverride(1.0))
            {
                // ruimten analyseren
                RuimteMagazijn.AnalyseerInstantieBoom(instantieBoom);
                // onthoud oude ruimtes en ruimtevlakken
                OldRooms.AddRange(RuimteMagazijn.RuimteLijst);
                // The snapshot must be taken before these Clear calls, because RuimteLijst is the
                // same list object that is being emptied.
                RuimteMagazijn.BVORuimteLijst.Clear();
                RuimteMagazijn.RuimteLijst.Clear();

                // Same snapshot-then-clear order for the faces; the BVO face list is cleared
                // without a snapshot, so its old content is not kept.
                OldRoomFaces.AddRange(RuimteMagazijn.RuimteVlakkenLijst);
                RuimteMagazijn.BVORuimteVlakkenLijst.Clear();
                RuimteMagazijn.RuimteVlakkenLijst.Clear();

                // De ruimten beschrijven
                DhGebouwRuimte aGebouwRuimte = new DhGebouwRuimte();
                // The generator fills RuimteLijst, RuimteVlakkenLijst and AangepasteConstructions
                // in place and returns the room constructions, which are appended to
                // RuimteConstructions.
                RuimteConstructions.AddRange(aGebouwRuimte.GenereerRuimteUitConstructies(
                    instantieBoom, OldRooms, OldRoomFaces, RuimteLijst, RuimteVlakkenLijst, AangepasteConstructions, DhgUit));

                // De ruimten aan het gebouw koppelen
                UpdateInstantieBoom(instantieBoom,
                                    buildingModel,
                                    searchModel,
                                    checker,
                                    UpdateRuimteVlakkenLijst,
                                    OldRooms,
                                    OldRoomFaces,
                                    RuimteLijst,
                                    RuimteVlakkenLijst,
                                    DhgUit);
            }
            // Receives the freshly generated lists, whose InstantieId values UpdateInstantieBoom
            // has just set or created.
            UpdateRegulationInstanceTree(instantieBoom,
                                         buildingModel,
                                         searchModel,
                                         checker,
                                         RuimteLijst,
                                         RuimteVlakkenLijst,
                                         DhgUit);
        }

        /// <summary>
        /// Hiermee worden de ruimten van het gebouw (instantieboom) in het ruimtemagazijn ingelezen.
        /// </summary>
        public DhResultaat AnalyseerInstantieBoom(DhInstantie instantieBoom)
        {
            // Only reads the tree into the magazijn; the result is always a new default
            // DhResultaat, so it carries no information about what was found.
            RuimteMagazijn.AnalyseerInstantieBoom(instantieBoom);

            return new DhResultaat();
        }

        /// <summary>
        /// Draws the rooms of the layout at StoreyLevel into PlanView, either as coloured fills or
        /// as free-drawing geometry, with a room text for each drawn surface. Nothing is drawn when
        /// PlanView is null. The colour of each room is picked from a fixed list of eleven colours,
        /// starting at an index derived from the storey level and moving one step per room.
        /// </summary>
        public static void PlanViewRooms(DhInstantie dwelling,
                                         DhGeGeometrie Geom,
                                         DhGe2DModel PlanView,
                                         double StoreyLevel,
                                         List<DhRuimte> RuimteLijst,
                                         GeometrieVisualization2D geometrieVisualization2D)
        {
            // The integer part of the storey level seeds the colour index; j is incremented once
            // per room, so rooms on the same storey get consecutive colours from the list.
            int j = (int)StoreyLevel;

            var colorList = new List<Color>();
            colorList.Add(Color.Gold);
            colorList.Add(Color.Orange);
            colorList.Add(Color.Azure);
            colorList.Add(Color.Lavender);
            colorList.Add(Color.LawnGreen);
            colorList.Add(Color.Purple);
            colorList.Add(Color.Pink);
            colorList.Add(Color.PeachPuff);
            colorList.Add(Color.LimeGreen);
            colorList.Add(Color.RosyBrown);
            colorList.Add(Color.Gray);

            // When several layouts lie at this storey level, the loop keeps the last match.
            if (PlanView is not null)
            {
                var layouts = dwelling.Typed<IBuilding>().Layouts();
                ITypedInstance<ILayoutConstruction> layout = null;
                foreach (var aLayout in layouts!)
                {
                    // The layout's level is the z of the last column of its top-level construction
                    // transformation, compared with StoreyLevel within DhGePunt.PuntTolerantie.
                    if (Math.Abs((aLayout?.Instance).GetTopLevelConstructionTransformation(false).GeefKolommen().Last().z - StoreyLevel) < DhGePunt.PuntTolerantie)
                        layout = aLayout;
                }

                // loop door de constructie om de ruimten te vinden
                foreach (var aSpace in layout!.Rooms())
                {
                    // A fresh DhRuimte is built from each room instance of the layout, so this
                    // drawing does not read the magazijn's room lists.
                    DhRuimte ruimte = new DhRuimte(aSpace?.Instance, StoreyLevel);

                    //teken alleen de ruimtes op de juiste hoogte
                    foreach (DhGeOppervlak opp in ruimte.VloerOppervlakken)
                    {
                        // An empty floor surface falls back to the room's whole Oppervlak, which
                        // is drawn only when that is not empty either.
                        if (!opp.Empty)
                        {
                            if (geometrieVisualization2D.TypeGeometrie != GeometrieVisualization2D.GeometrieType.VrijTekenen)
                            {
                                // The double modulo keeps the index in 0..10 for negative levels
                                // too: j = -2800 gives -2800 % 11 = -6, then (-6 + 11) % 11 = 5,
                                // which selects Purple.
                                DhRuimteGeometrie.GeefRuimteEenKleurtje(Geom, PlanView, opp, geometrieVisualization2D.SchaalSet, colorList[((j % colorList.Count) + colorList.Count) % colorList.Count]);
                                DhRuimteGeometrie.CreateRoomTexts(Geom, PlanView, ruimte, opp);
                            }
                            else
                            {
                                DhRuimteGeometrie.GeefRuimteVrijtekenen(Geom, PlanView, opp, geometrieVisualization2D.SchaalSet, ruimte.VrijtekenenGeo);
                                DhRuimteGeometrie.CreateRoomTexts(Geom, PlanView, ruimte, opp);
                            }
                        }
                        else
                        {
                            // Same two drawing modes as above, applied to the room's overall
                            // surface instead of the empty floor surface.
                            if (!ruimte.Oppervlak.Empty)
                            {
                                if (geometrieVisualization2D.TypeGeometrie != GeometrieVisualization2D.GeometrieType.VrijTekenen)
                                {
                                    DhRuimteGeometrie.GeefRuimteEenKleurtje(Geom, PlanView, ruimte.Oppervlak, geometrieVisualization2D.SchaalSet, colorList[((j % colorList.Count) + colorList.Count) % colorList.Count]);
                                    DhRuimteGeometrie.CreateRoomTexts(Geom, PlanView, ruimte, ruimte.Oppervlak);
                                }
                                else
                                {
                                    DhRuimteGeometrie.GeefRuimteVrijtekenen(Geom, PlanView, ruimte.Oppervlak, geometrieVisualization2D.SchaalSet, ruimte.VrijtekenenGeo);
                                    DhRuimteGeometrie.CreateRoomTexts(Geom, PlanView, ruimte, ruimte.Oppervlak);
                                }
                            }
                        }
                    }
                    // Moves to the next colour for the next room.
                    j++;
                }
            }
        }

        /// <summary>
        /// Create Dimensions
        /// </summary>
        public static Collection<DhGeMaatElement> DimensionGeneration(DhInstantie dwelling, DhGeGeometrie DhgUit, Dictionary<string, Dh3DNaar2D5Converter.PlanViewVerzoek> cuttingPlanes)
        {
            // Builds a combined geometry of the dwelling: layout geometry and plan views per
            // cutting plane, plan views of facades and common walls, roof plan views per cutting
            // plane. It then generates main dimensions in each plan view and copies them into the
            // matching plan view of DhgUit.
            DhGeGeometrie dwellingGeometrie = new DhGeGeometrie();
            Collection<DhGeMaatElement> layoutMeasurement = new Collection<DhGeMaatElement>();
            DhGebouwRuimte aGebouwRuimte = new DhGebouwRuimte();

            // DhGebouw supplies the building layers whose StoreyLevel is matched against the
            // cutting planes.
            DhGebouw dhGebouw = new DhGebouw(dwelling);

            for (int i = 0; i < cuttingPlanes.Count; i++)
            {
                for (int j = 0; j < dhGebouw.BuildingLayers.Count; j++)
                {
                    // The match is an exact equality of doubles, not a tolerance check, so a layer
                    // whose level differs by any rounding from the plane's ReferentieHoogte gets
                    // no layout geometry.
                    if (dhGebouw.BuildingLayers[j].StoreyLevel == cuttingPlanes.ElementAt(i).Value.ReferentieHoogte)
                    {
                        // The layer's LayoutId is looked up in the dwelling's model and turned
                        // into a DhIndelingDeel; its main materialisation gives the layout
                        // geometry that is added before the plan view is cut.
                        DhInstantie instantie = dwelling.Model[dhGebouw.BuildingLayers[j].LayoutId] as DhInstantie;
                        DhIndelingDeel dhIndelingDeel = DhConstructieDeelCreator.MaakConstructieDeel(instantie) as DhIndelingDeel;
                        DhGeGeometrie dhGeGeometrie = dhIndelingDeel!.GeometrieHoofdMaterialisatie();
                        GridConstructionCreator.AddConstructionGeometry(dwellingGeometrie, instantie!, dhGeGeometrie, null, false);
                        // The plan view is cut from a copy of the combined geometry, so the cut
                        // does not alter dwellingGeometrie itself.
                        DhGeGeometrie dhGeGeometriePlanView = dhIndelingDeel.CreatePlanViewHoofdMaterialisatie((dwellingGeometrie.Copy() as DhGeGeometrie)!, cuttingPlanes.ElementAt(i).Value.SnijvlakHoogte, cuttingPlanes.ElementAt(i).Value.ReferentieHoogte, cuttingPlanes.ElementAt(i).Value.Naam);
                        DhGe2DModel dhGe2DModel = GridConstructionCreator.FindOrCreatePlanView(dwellingGeometrie, cuttingPlanes.ElementAt(i).Value.Naam);
                        DhIndelingDeel.CreateMaatDragers(instantie, dhGe2DModel);
                        GridConstructionCreator.AddPlanViewLayoutGeometry(dwellingGeometrie, instantie!, dhGeGeometriePlanView, cuttingPlanes.ElementAt(i).Value.Naam);
                    }
                }
            }

            // The four structure items whose related constructions are added to the plan views;
            // balconies are listed but match none of the branches below.
            List<Guid> buildingItems = new List<Guid>();

            buildingItems.Add(StructureItem.BuildingFacades);
            buildingItems.Add(StructureItem.BuildingCommonWalls);
            buildingItems.Add(StructureItem.BuildingRoofs);
            buildingItems.Add(StructureItem.BuildingBalconies);

            foreach (Guid buildingPart in buildingItems)
            {
                // The item value is a relation of instance ids; items that are missing or not a
                // relation are skipped.
                DhRelatie? facades = dwelling.Items[buildingPart]?.Waarde as DhRelatie;

                if (facades is not null)
                {
                    for (int i = 0; i < facades.Count; i++)
                    {
                        DhInstantie facade = dwelling.Model[facades[i]] as DhInstantie;
                        // Facades and common walls are both handled as outer wall parts and give
                        // one plan-view geometry covering all cutting planes.
                        if (buildingPart == StructureItem.BuildingFacades || buildingPart == StructureItem.BuildingCommonWalls)
                        {
                            var wall = DhConstructieDeelCreator.MaakConstructieDeel(facade) as DhBuitenGevelDeel;
                            DhGeGeometrie dhGeGeometrieOpenGevel = wall!.CreatePlanViewsKaal(facade!, cuttingPlanes);
                            GridConstructionCreator.AddPlanViewWallGeometry(dwellingGeometrie, facade!, dhGeGeometrieOpenGevel);
                        }
                        else if (buildingPart == StructureItem.BuildingRoofs)
                        {
                            // Roofs are handled per cutting plane, each time rebuilding the roof
                            // part and cutting a copy of its 3D main materialisation at the
                            // plane's SnijvlakHoogte with this transformation.
                            DhGeTransformatie constructionInverseTransformation = facade!.GetTopLevelConstructionTransformation(false);
                            for (int j = 0; j < cuttingPlanes.Count; j++)
                            {
                                var dakVlak = DhConstructieDeelCreator.MaakConstructieDeel(facade) as DhDakVlak;
                                DhGeGeometrie dakGeometrie = dakVlak!.Create3DGeometryHoofdMaterialisatie();
                                DhGeGeometrie dhGeGeometrieOpenGevel = DhDakVlak.CreateRoofPlanViewsFromGeometrie(facade, (dakGeometrie.Copy() as DhGeGeometrie)!, cuttingPlanes.ElementAt(j).Value.SnijvlakHoogte, constructionInverseTransformation, cuttingPlanes.ElementAt(j).Value.Naam);
                                GridConstructionCreator.AddPlanViewRoofGeometry(dwellingGeometrie, facade, dhGeGeometrieOpenGevel, null);
                            }
                        }
                    }
                }
            }
            // Dimensioning runs only after all layouts, walls and roofs have been added, so each
            // plan view is measured with its complete content.
            for (int i = 0; i < cuttingPlanes.Count; i++)
            {
                DhGe2DModel dhGe2DModel = GridConstructionCreator.FindOrCreatePlanView(dwellingGeometrie, cuttingPlanes.ElementAt(i).Value.Naam);
                // Each pass overwrites layoutMeasurement; the collection also goes into both the
                // combined plan view and the DhgUit plan view with the same name.
                layoutMeasurement = DhGeMaatvoeringGenerator.GenereerMaatvoering(dhGe2DModel, 5, DhGeMaatvoeringTypen.Hoofdmaten);
                dhGe2DModel.AddRange(layoutMeasurement);
                GridConstructionCreator.FindOrCreatePlanView(DhgUit, cuttingPlanes.ElementAt(i).Value.Naam).AddRange(layoutMeasurement);
            }

            // Returns the dimensions of the last cutting plane only; with an empty dictionary it
            // returns the empty collection created at the start.
            return layoutMeasurement;
        }

        public static void CreateMeasurements(TypedInstance<IBuilding> dwelling, ITypedInstance<ILayoutConstruction> layout)
        {
        }

        /// <summary>
        /// Find the measurements in a layout 
        /// </summary>
        /// <param name="dwelling">the building</param>
        /// <param name="layout">the layout</param>
        /// <returns>the measurements with a position</returns>
        private static (List<int> positionsX, List<int> positionsY) LayoutMeasurements(TypedInstance<IBuilding> dwelling, ITypedInstance<ILayoutConstruction> layout)
        {
            // Cuts the walls at a horizontal plane 1500 above the lowest Z of the layout's world
            // surface, then collects inner and outer edge lines of both the building walls and the
            // layout's own constructions, rounds their point coordinates to whole numbers per
            // axis, sorts them without duplicates, drops joint centres and makes the positions
            // relative to the layout origin.
            double cuttingPlaneZ =
                layout.Instance!.GetWorldSurface().BoundingBox!.ZMin + 1500;

            // find lines of the walls
            List<DhGePolylijn> axisLines =
                dwelling.Walls()
                        .SelectMany(wall =>
                                    {
                                        // Each wall gives either two lines, its inside and outside
                                        // edge projected onto the flat base plane, or none when
                                        // the cut plane misses it.
                                        var wallCompositionHelper = new DhBuitenGevelDeel(wall.Instance);

                                        (DhGePolylijn? insideLine, DhGePolylijn? outsideLine) =
                                            ConstructionEdges(
                                                                wall.Instance!.GetWorldSurface(),
                                                                wallCompositionHelper.ZoekPakketOpbouw(),
                                                                cuttingPlaneZ);

                                        // A wall that the plane does not intersect gives no centre
                                        // line and so contributes nothing.
                                        if (insideLine is null || outsideLine is null)
                                            return Array.Empty<DhGePolylijn>();

                                        return new[]
                                               {
                                                   insideLine.Projecteer(new DhGeBasisVlakPlat()),
                                                   outsideLine.Projecteer(new DhGeBasisVlakPlat())
                                               };
                                    })
                        .Where(e => e is not null)
                        .ToList();

            // find lines of the layout using the chalk surface
            List<DhGePolylijn> lineSegments =
                layout.LayoutConstructions()
                      .SelectMany(wall =>
                                  {
                                      // Layout constructions are read through DhBinnenGevelDeel,
                                      // so their package build-up supplies the edge offsets
                                      // instead of the outer-wall one.
                                      var wallCompositionHelper = new DhBinnenGevelDeel(wall.Instance);

                                      (DhGePolylijn? insideLine, DhGePolylijn? outsideLine) =
                                          ConstructionEdges(
                                                            wall.Instance!.GetWorldSurface(),
                                                            wallCompositionHelper.ZoekPakketOpbouw(),
                                                            cuttingPlaneZ);

                                      if (insideLine is null || outsideLine is null)
                                          return Array.Empty<DhGePolylijn>();

                                      return new[]
                                             {
                                                 insideLine.Projecteer(new DhGeBasisVlakPlat()),
                                                 outsideLine.Projecteer(new DhGeBasisVlakPlat()),
                                             };
                                  })
                      .Where(e => e is not null)
                      .ToList();

            // all lines combined
            List<DhGePolylijn> allLines =
                axisLines
                   .Concat(lineSegments)
                   .ToList();

            // on the x axis
            var measurementX =
                allLines
                   .SelectMany(line =>
                                   line.PolylijnPunten.Select(point =>
                                                                  (int)Math.Round(point.x)))
                   .Distinct()
                   .OrderBy(x => x)
                   .ToList();

            // on the y axis
            var measurementY =
                allLines
                   .SelectMany(line =>
                                   line.PolylijnPunten.Select(point =>
                                                                  (int)Math.Round(point.y)))
                   .Distinct()
                   .OrderBy(y => y)
                   .ToList();

            // Removal runs on the sorted distinct lists; each axis is thinned on its own.
            var positionX = RemoveJointCenters(measurementX);
            var positionY = RemoveJointCenters(measurementY);

            // The origin is the layout's top-level transformation applied to the default point,
            // which gives the layout's placement in world coordinates.
            var origin = layout.Instance.GetTopLevelConstructionTransformation(false) * new DhGePunt();

            // The origin is truncated to int before subtracting, e.g. 12000 - (int)3500.7 = 8500.
            var positionsX = positionX.Select(o => o - (int)origin.x).ToList();
            var positionsY = positionY.Select(o => o - (int)origin.y).ToList();

            return (positionsX ?? new List<int>(), positionsY ?? new List<int>());
        }

        private static List<int> RemoveJointCenters(List<int> offsets)
        {
            // Works on a copy so the caller's list stays unchanged. Expects sorted input; the
            // first and last values are never removed.
            var offsetsNoJoints = offsets.ToList();

            // Remove the wall joints
            // We assume that no wall has a width greater than 200mm, if it does it is not detected to be removed.
            int measurementWidth = 200;
            // A value is removed when both its gap to the previous and to the next value are below
            // 200. Example: [0, 100, 250, 300, 400] first drops 100 (gaps 100 and 150), then 300
            // (gaps 50 and 100), giving [0, 250, 400].
            int index = 1;
            // The index only advances when nothing is removed, so after a removal the new
            // neighbour at the same index is checked again against the shifted list.
            while (index < offsetsNoJoints.Count - 1)
                if (offsetsNoJoints[index] - offsetsNoJoints[index - 1] < measurementWidth &&
                    offsetsNoJoints[index + 1] - offsetsNoJoints[index] < measurementWidth)
                    offsetsNoJoints.RemoveAt(index);
                else
                    index++;

            return offsetsNoJoints;
        }

        /// <summary>
        /// Returns the inside and outside edges of a construction at the given height by offsetting
        /// its centre line; both are null when the surface is not cut.
        /// </summary>
        private static (DhGePolylijn? insideLine, DhGePolylijn? outsideLine) ConstructionEdges(
            DhGeOppervlak constructionSurface,
            DhSchilPakketOpbouw constructionComposition,
            double cuttingPlaneZ)
        {
            DhGePolylijn? centreLine = ConstructionLine(constructionSurface, cuttingPlaneZ);

            if (centreLine is null)
                return (null, null);

            // The alignment distances are negated before offsetting, so both edges are placed
            // relative to the centre line's orientation as set by ConstructionLine.
            double offsetInside = -constructionComposition.AfstandUitlijningTotBinnenkant();
            double offsetOutside = -constructionComposition.AfstandUitlijningTotBuitenkant();

            // Offsets are made around the Z axis, i.e. within the horizontal cut plane.
            var insideLine = centreLine.MaakOffset(DhGeRichting.ZAs(), offsetInside);
            var outSideLine = centreLine.MaakOffset(DhGeRichting.ZAs(), offsetOutside);
            return (insideLine, outSideLine);
        }

        /// <summary>
        /// Cuts the surface with a horizontal plane at cuttingPlaneZ and returns the first
        /// resulting polyline, oriented so that the surface normal lies counter-clockwise of its
        /// start direction; null when the cut yields nothing.
        /// </summary>
        private static DhGePolylijn? ConstructionLine(DhGeOppervlak constructionSurface, double cuttingPlaneZ)
        {
            // The plane has the Z axis as normal and passes through (0, 0, cuttingPlaneZ), so it
            // is horizontal at that height.
            DhGeBasisVlakPlat layoutSnijVlak = new DhGeBasisVlakPlat(DhGeRichting.ZAs(), new DhGePunt(0, 0, cuttingPlaneZ));

            DhGePolylijnen constructionLines = constructionSurface.Snij(layoutSnijVlak);

            // Only the first polyline of the cut is used; further pieces of the same surface are
            // ignored.
            if (constructionLines.Count > 0)
            {
                DhGePolylijn centerLine = constructionLines[0];

                // Casts the surface's base plane to a flat plane, so this step expects a planar
                // construction surface. An angle above π means the normal lies clockwise of the
                // direction, and reversing the line flips that.
                if (AngleCcw(
                         centerLine.GeefStartRichting(),
                         (constructionSurface.BasisVlak as DhGeBasisVlakPlat)!.Normaal) > Math.PI)
                    centerLine.DraaiOm();

                return centerLine;
            }

            return null;
        }

        /// <summary>
        /// Returns the counter-clockwise angle in [0, 2π) from one direction to another, using only
        /// x and y. Example: from (1,0) to (0,1) gives atan2(1, 0) = π/2; from (0,1) to (1,0) gives
        /// atan2(-1, 0) = -π/2, shifted to 3π/2.
        /// </summary>
        private static double AngleCcw(DhGeRichting from, DhGeRichting to)
        {
            double twopi = 2 * Math.PI;
            // The first argument is the z of the 2D cross product (sine part) and the second the
            // dot product (cosine part), so the sign tells the turning direction.
            double angle = Math.Atan2(from.x * to.y - from.y * to.x, from.x * to.x + from.y * to.y);

            // Atan2 returns values in (-π, π]; adding 2π to negative ones maps them into [0, 2π).
            if (angle < 0)
                angle += twopi;

            return angle;
        }

        #endregion Public Methods

        /// <summary>
        /// Draws the usage surfaces of the BVO rooms at StoreyLevel into PlanView with an empty
        /// colour and a room text; it reads the manager's BVORuimteLijst, not the passed list.
        /// </summary>
        public void PlanViewBVO(DhGeGeometrie Geom,
            DhGe2DModel PlanView,
            double StoreyLevel,
            List<DhRuimte> RuimteLijst)
        {
            DhGeSchaalSet schaalSet = new DhGeSchaalSet();

            // BVO-ruimtes gebruikersoppervlak
            if (PlanView != null)
            {
                foreach (DhRuimte ruimte in BVORuimteLijst)
                {
                    // A BVO room's level is the z of the start point of its surface's global outer
                    // boundary, compared within DhGePunt.PuntTolerantie.
                    if (Math.Abs(ruimte.Oppervlak.GlobaleBuitenkant.GeefStartPunt().z - StoreyLevel) < DhGePunt.PuntTolerantie)
                    {
                        // An empty usage surface falls back to the room's whole surface, drawn
                        // only when that is not empty.
                        foreach (DhGeOppervlak opp in ruimte.GebruiksOppervlakken)
                        {
                            if (!opp.Empty)
                            {
                                DhRuimteGeometrie.GeefRuimteEenKleurtje(Geom, PlanView, opp, schaalSet, Color.Empty);
                                DhRuimteGeometrie.CreateRoomTexts(Geom, PlanView, ruimte, opp);
                            }
                            else
                            {
                                if (!ruimte.Oppervlak.Empty)
                                {
                                    DhRuimteGeometrie.GeefRuimteEenKleurtje(Geom, PlanView, ruimte.Oppervlak, schaalSet, Color.Empty);
                                    DhRuimteGeometrie.CreateRoomTexts(Geom, PlanView, ruimte, ruimte.Oppervlak);
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Regenerates rooms from the tree and returns a new geometry with the room floors coloured
        /// in. It clears and refills RuimteLijst and RuimteVlakkenLijst but, unlike UpdateRooms,
        /// does not analyse the tree or touch the BVO lists and the instance model.
        /// </summary>
        public DhGeGeometrie MaakUitInstantieBoom(DhInstantie instantieBoom)
        {
            DhGeGeometrie Uit = new DhGeGeometrie();

            // The old rooms and faces are copied before clearing so the generator can still match
            // new rooms against them.
            List<DhRuimte> OldRuimteLijst = new List<DhRuimte>();
            OldRuimteLijst.AddRange(RuimteMagazijn.RuimteLijst);
            RuimteMagazijn.RuimteLijst.Clear();

            List<DhRuimtevlak> OldRuimteVlakkenLijst = new List<DhRuimtevlak>();
            OldRuimteVlakkenLijst.AddRange(RuimteMagazijn.RuimteVlakkenLijst);
            RuimteMagazijn.RuimteVlakkenLijst.Clear();

            // De ruimten beschrijven
            DhGebouwRuimte aGebouwRuimte = new DhGebouwRuimte();
            // Same generator call as in UpdateRooms but without an output geometry; its results
            // are appended to RuimteConstructions.
            RuimteConstructions.AddRange(aGebouwRuimte.GenereerRuimteUitConstructies(
                instantieBoom, OldRuimteLijst, OldRuimteVlakkenLijst, RuimteLijst, RuimteVlakkenLijst, AangepasteConstructions));

            // The plan view and scale set exist only for this call; the room-text flag is switched
            // on before colouring.
            DhGe2DModel PlanView = new DhGe2DModel();
            DhGeSchaalSet schaalSet = new DhGeSchaalSet();
            schaalSet[DhGeSchaalSet.cRuimteTekst] = true;

            DhRuimteGeometrie.ColorRoomFloor(Uit, PlanView, schaalSet, RuimteLijst);

            return Uit;
        }

        /// <summary>
        /// Writes the generated rooms into the instance model in a fixed order: push adjusted
        /// construction surfaces back, remove old room-face instances, create instances for new
        /// faces, delete rooms that disappeared, rename, create or refresh room instances, then
        /// compute NEN2580 areas and set area properties. The area step must follow
        /// UpdateRoomInstantieBoom because it needs the room instance ids set there.
        /// </summary>
        public void UpdateInstantieBoom(DhInstantie instantieBoom,
                    DhInstantiesModel buildingModel,
                    DhModel searchModel,
                    bool UpdateRooms,
                    bool UpdateRuimteVlakkenLijst,
                    List<DhRuimte> oldRooms,
                    List<DhRuimtevlak> oldRoomFaces,
                    List<DhRuimte> newRooms,
                    List<DhRuimtevlak> newRoomFaces,
                    DhGeGeometrie? DhgUit = null)
        {
            // aanpassingen van constructies doorvoeren in constructies
            foreach (var Constructie in AangepasteConstructions)
            {
                // The surface is copied so the transform below does not change the
                // RuimteConstructie's own surface.
                var Opp = Constructie.Oppervlak.Copy() as DhGeOppervlak;

                // Constructions whose instance no longer exists or whose name contains "loggia" in
                // any letter case are left untouched.
                if (buildingModel.BestaatInstantie(Constructie.InstantieId) && !buildingModel.GeefInstantie(Constructie.InstantieId)!.Naam.ToLower().Contains("loggia"))
                {
                    DhInstantie roomFaceLayout = buildingModel.GeefInstantie(Constructie.IndelingId);
                    DhInstantie roomFaceConstruction = buildingModel.GeefInstantie(Constructie.InstantieId);

                    // het raster van de indeling opvragen
                    var grid = roomFaceLayout!.GetGrid();

                    // het rasteroppervlak van de constructie opvragen
                    roomFaceConstruction!.GetGridSurface();

                    // The inverse of the layout's top-level transformation brings the world-space
                    // surface back into the layout's local space before it is stored.
                    DhGeTransformatie Transformatie = roomFaceLayout.GetTopLevelConstructionTransformation(true).Inverteer();

                    // Opp is non-null only if Copy returns a DhGeOppervlak; the null-forgiving
                    // operator assumes that.
                    Opp!.Transformeer(Transformatie);

                    ConstructionGeometry.SetWorldSurface(roomFaceConstruction, Opp);
                }
            }

            // alle instanties die niet meer bestaan verwijderen, afhankelijke instanties worden daardoor opgeruimd
            if (UpdateRuimteVlakkenLijst)
            {
                // Only faces whose instance still exists in the tree are deleted; others keep
                // their id.
                for (int i = 0; i < oldRoomFaces.Count; i++)
                {
                    DhRuimtevlak roomInArea = oldRoomFaces[i];
                    DhInstantie? roomFaceCalculationConstruction = instantieBoom.Model[roomInArea.InstantieId] as DhInstantie;

                    if (roomFaceCalculationConstruction is not null)
                    {
                        // After deletion the face's InstantieId is reset to Guid.Empty so the next
                        // loop can recognise and recreate it.
                        buildingModel.VerwijderInstantie(roomInArea.InstantieId);
                        roomInArea.InstantieId = Guid.Empty;
                    }
                }
            }

            // koppel de ruimtevlakken van ruimten
            for (int j = 0; j < newRoomFaces.Count; j++)
            {
                // A new face gets an instance only when it has none in the tree yet but its
                // construction does exist there.
                DhRuimtevlak roomInArea = newRoomFaces[j];
                DhInstantie? roomFaceCalculationConstruction = instantieBoom.Model[roomInArea.InstantieId] as DhInstantie;
                DhInstantie? constructionInstance = instantieBoom.Model[roomInArea.ConstructieId] as DhInstantie;

                if (roomFaceCalculationConstruction is null && constructionInstance is not null)
                {
                    // The display name is built from the construction's name before the loop below
                    // may move constructionInstance up to an ancestor.
                    string roomFaceName = "Vlak van " + constructionInstance.Naam;
                    DhBasisGuidLijst parts = constructionInstance.GeefDeelObjectIds();
                    DhInstantie? part = constructionInstance;
                    if (part is not null)
                    {
                        // A construction that is not a vertical plane, roof construction or layout
                        // principle is treated as a building part: its id is kept on the face and
                        // its first parent is inspected.
                        if (!parts.Contains(CONSO.VerticaalVlak) && !parts.Contains(CONSO.Dakconstructie) && !parts.Contains(CONSO.Indelingsprincipe))
                        {
                            // This id is later used by UpdateRegulationInstanceTree as the filling
                            // linked to the face's calculation constructions.
                            roomInArea.BuildingPartInstantieId = constructionInstance.ObjectId;
                            part = constructionInstance.GetParents().ToList().FirstOrDefault();
                            // Only when that first parent is a dormer does the code climb further;
                            // otherwise the face stays on the original construction.
                            if (part is not null && part.GeefDeelObjectIds().Contains(BDGSO.Dakkapel))
                            {
                                // Climbs through first parents until it reaches a vertical plane,
                                // roof construction or layout principle, or runs out of parents;
                                // the face is then added under that ancestor.
                                do
                                {
                                    part = constructionInstance.GetParents().ToList().FirstOrDefault();
                                    if (part is not null)
                                    {
                                        constructionInstance = part;
                                        parts = constructionInstance.GeefDeelObjectIds();
                                    }
                                } while (part is not null && (!parts.Contains(CONSO.VerticaalVlak) && !parts.Contains(CONSO.Dakconstructie) && !parts.Contains(CONSO.Indelingsprincipe)));
                            }
                        }

                    }
                    // The face instance is created under the construction found above with the
                    // face surface, and both ids are written back onto the DhRuimtevlak.
                    roomFaceCalculationConstruction = GridConstructionCreator.AddRoomFace(constructionInstance, buildingModel, searchModel, roomInArea.Oppervlak, roomFaceName);
                    roomInArea.InstantieId = roomFaceCalculationConstruction!.ObjectId;
                    roomInArea.ConstructieId = constructionInstance.ObjectId;
                }
            }

            // alle instanties die niet meer bestaan verwijderen, afhankelijke instanties worden daardoor opgeruimd
            for (int j = oldRooms.Count() - 1; j >= 0; j--)
            {
                // A room is kept when any new room has the same InstantieId; otherwise its
                // instance is deleted. The outer loop runs backwards over the old rooms and
                // compares each with all new rooms.
                bool bestaat = false;
                for (int i = 0; i < newRooms.Count; i++)
                {
                    if (newRooms[i].InstantieId == oldRooms[j].InstantieId)
                        bestaat = true;
                }
                if (!bestaat)
                    buildingModel.VerwijderInstantie(oldRooms[j].InstantieId);
            }

            // UpdateRuimtenNaam
            if (UpdateRooms)
                UpdateRoomName(instantieBoom, newRooms, buildingModel);

            // Creates missing room instances and links faces; it sets room.InstantieId, which the
            // area step below reads.
            UpdateRoomInstantieBoom(instantieBoom, buildingModel, searchModel, UpdateRooms, newRooms, newRoomFaces);

            // Without an update context on the stack, areas are always computed; with one, only
            // when its CreateRooms flag is set.
            var context = DhUpdateContext.Top();
            if (context is null || context.CreateRooms)
            {
                // Deze moet na de UpdateRoomInstantieBoom() worden uitgevoerd
                DhOppervlakNEN2580 aOppervlakNEN2580 = new DhOppervlakNEN2580(RuimteMagazijn);

                // The NEN2580 calculation's result replaces the UpdateRooms flag, so it decides
                // whether the BVO faces below are linked.
                UpdateRooms = aOppervlakNEN2580.BerekenOppervlakken(instantieBoom,
                buildingModel,
                searchModel,
                UpdateRooms,
                newRooms,
                newRoomFaces);

                // zet alle eigenschappen voor de areas(ruimtes) in het model
                foreach (var ruimte in newRooms)
                {
                    // Each new room is expected to have an instance by now; the null-forgiving
                    // operator assumes UpdateRoomInstantieBoom created it.
                    DhInstantie? roomCalculation = buildingModel.GeefInstantie(ruimte.InstantieId);
                    DhRuimteMagazijn.ZetEigenschappenAreas(ruimte, roomCalculation!, buildingModel);
                }

                //koppel de algemene oppervlakken
                if (UpdateRooms)
                {

                    // Only BVO faces whose construction is a layout principle are updated; their
                    // location becomes the surface of a BVO room on the same storey.
                    for (int i = 0; i < BVORuimtevlakkenLijst.Count; i++)
                    {
                        DhRuimtevlak roomInArea = BVORuimtevlakkenLijst[i];
                        DhInstantie? roomFaceCalculationConstruction = instantieBoom.Model[roomInArea.ConstructieId] as DhInstantie;
                        if (roomFaceCalculationConstruction is not null && roomFaceCalculationConstruction.GeefDeelObjectIds().Contains(CONST.PrincipePlattegrond))
                        {
                            var grid = roomFaceCalculationConstruction.GetGrid();
                            DhGeTransformatie Transformatie = roomFaceCalculationConstruction.GetTopLevelConstructionTransformation(false);
                            // The storey level is the z of the last column of the construction's
                            // top-level transformation.
                            var storeyLevel = Transformatie.GeefKolommen().Last().z;

                            foreach (var ruimte in BVORuimteLijst)
                            {
                                // The levels are compared with exact equality; when several BVO
                                // rooms share that level, each call replaces the location and the
                                // last room's surface remains.
                                if (ruimte.StoreyLevel == storeyLevel)
                                {
                                    buildingModel.WijzigInstantieLokatie(roomFaceCalculationConstruction.ObjectId,
                                        new DhGe2DElement(ruimte.Oppervlak, new DhGeSchaalSet(true)));
                                }
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// For every layout and every room at that layout's level, finds or creates the room
        /// instance, sets its type and properties, adds newly created rooms to the layout, links
        /// the room faces listed in RuimtevlakIndexen that are not yet attached, and refreshes
        /// room.RoomFaces. Returns the tree it was given.
        /// </summary>
        [SuppressMessage("Style", "IDE0060:Remove unused parameter")]
        public DhInstantie UpdateRoomInstantieBoom(DhInstantie instantieBoom,
            DhInstantiesModel buildingModel,
            DhModel searchModel,
            bool UpdateRooms,
            List<DhRuimte> newRooms,
            List<DhRuimtevlak> newRoomFaces)
        {
            var context = DhUpdateContext.Top();

            var output = instantieBoom.GetSubInstances(StructureItem.ConstructionOpenings).Where(j =>
               {
                   return j.GeefDeelObjectIds().Contains(CONST.Trapgat);
               });

            // Rooms are matched to layouts by storey level; a room is processed for every layout
            // at its level, but only created the first time.
            IEnumerable<DhInstantie> layouts = instantieBoom.GetSubInstances(StructureItem.BuildingLayouts);
            DhGeOppervlakken bvoBovenlaagBasis = new DhGeOppervlakken();

            // alle instanties maken  
            foreach (DhInstantie dwellingLayout in layouts)
            {
                dwellingLayout.GetGrid();
                // pak de plaatsingen van losse objecten
                #pragma warning disable IDE0059
                                  var looseObjectInstanties = dwellingLayout.GetSubInstances(StructureItem.ConstructionPhysicalObjects);
#pragma warning restore IDE0059

                // The layout's storey level is the z of the last column of its top-level
                // transformation.
                double storeyLevel = dwellingLayout.GetTopLevelConstructionTransformation(false).GeefKolommen().Last().z;
                foreach (var room in newRooms)
                {
                    if (room.Oppervlak is not null)
                    {
                        // de ruimte is op minstens 1 layout geplaatst
                        bool creeerdeRuimte = false;
                        // Rooms whose StoreyLevel differs from the layout's by PuntTolerantie or
                        // more are skipped for this layout.
                        if (Math.Abs(room.StoreyLevel - storeyLevel) < DhGePunt.PuntTolerantie)
                        {
                            var roomCalculation = buildingModel.GeefInstantie(room.InstantieId);
                            DhRuimteMagazijn.RuimteType ruimteType = room.RuimteType;

                            // bepaal het ruimtetype aan de hand van een bestaande ruimte instantie
                            DhRuimteMagazijn.RuimteType bepaaldRuimteType = ruimteType;
                            // When the room already has an instance, the type stored on that
                            // instance overrides the type computed for the room.
                            if (roomCalculation is not null)
                                bepaaldRuimteType = DhRuimteMagazijn.BepaalRuimteType(roomCalculation);

                            if (bepaaldRuimteType != ruimteType)
                            {
                                room.RuimteType = bepaaldRuimteType;
                                ruimteType = room.RuimteType;
                            }

                            // de ruimte instantie bestaat ggf al, dit is o.a. een pré indien het een aanpassing betreft
                            DhInstantie? ruimteInstantie = roomCalculation;

                            // A room without an existing instance gets a new one, and only such
                            // new rooms are attached to the layout below.
                            if (ruimteInstantie is null)
                            {
                                ruimteInstantie = DhRuimteMagazijn.MaakRuimteInstantie(buildingModel, searchModel, room, ruimteType);
                                creeerdeRuimte = true;
                            }

                            // als we een ruimte instantie hebben dan vullen we de laatste attributen en koppelen we deze aan het systeem
                            if (ruimteInstantie is not null)
                            {
                                room.InstantieId = ruimteInstantie.ObjectId;
                                room.RuimteType = ruimteType;
                                // eigenschappen van de ruimte vullen
                                DhRuimteMagazijn.ZetEigenschappenRuimte(room, ruimteInstantie, buildingModel);

                                // Existing rooms are assumed to be attached already, so adding
                                // them again is avoided.
                                if (creeerdeRuimte)
                                    dwellingLayout!.AddStructureItem(StructureItem.ConstructionRooms, ruimteInstantie);

                                // loop door alle ruimtevlakken die bij de ruimte horen en voeg ze toe aan de ruimte
                                List<DhInstantie> roomFaceCalculations = ruimteInstantie.Typed<IRoom>().RoomFaces().Instances();

                                // A face index belongs to the room when it appears in
                                // RuimtevlakIndexen; the index refers to a position in
                                // newRoomFaces.
                                for (int i = 0; i < newRoomFaces.Count; i++)
                                {
                                    // The room's current faces are compared by ObjectId with the
                                    // face's InstantieId so that a face is never attached twice.
                                    if (room.RuimtevlakIndexen.Contains(i))
                                    {
                                        // check of deze constructie al bij de aan de ruimte bekend is
                                        bool bekend = false;
                                        foreach (var roomFaceCalculation in roomFaceCalculations)
                                        {
                                            if (roomFaceCalculation.ObjectId == newRoomFaces[i].InstantieId)
                                                bekend = true;
                                        }
                                        // zo niet, toevoegen.
                                        if (!bekend)
                                        {
                                            var faceCalculation = buildingModel.GeefInstantie(newRoomFaces[i].InstantieId);
                                            ruimteInstantie.AddStructureItem(StructureItem.RoomFaces, faceCalculation!);
                                        }
                                    }
                                }
                                // Re-reads the faces from the instance so the DhRuimte reflects
                                // the links just made.
                                room.RoomFaces = DhRuimte.GetRoomFaces(ruimteInstantie);
                            }
                        }
                    }
                }
            }
            return instantieBoom;
        }

        /// <summary>
        /// Rebuilds the regulation side of the model: finds or creates the verblijfsgebied and
        /// restgebied groups, splits room faces into calculation constructions for window and
        /// material fillings, links rooms and calculation constructions to groups and boundary
        /// conditions, and writes the area totals. It returns early, with totals at zero, when the
        /// building has no room groups or the first group has no sub groups.
        /// </summary>
        public void UpdateRegulationInstanceTree(DhInstantie dwelling,
                                 DhInstantiesModel buildingModel,
                                 DhModel searchModel,
                                 bool UpdateRooms,
                                 List<DhRuimte> newRooms,
                                 List<DhRuimtevlak> newRoomFaces,
                                 DhGeGeometrie? DhgUit = null)
        {
            // Totals restart at zero on each call, so they reflect only the rooms linked in this
            // call.
            TotalUsageArea = 0.0;
            TotalMiscArea = 0.0;

            // The room loop runs once per layout, so with two layouts every Verblijf room's usage
            // surfaces are added twice to its storey entry.
            List<DhRuimte> OldRuimteLijst = new List<DhRuimte>();
            IEnumerable<DhInstantie> dwellingLayouts = dwelling.GetSubInstances(StructureItem.BuildingLayouts);
            var bvoBovenlaagBasis = new Dictionary<int, DhGeOppervlakken>();

            var context = DhUpdateContext.Top();
            if (context is null || context.CreateRooms)
            {
                foreach (var dwellingLayout in dwellingLayouts)
                {
                    foreach (var ruimte in RuimteLijst)
                    {
                        int bouwlaag = ruimte.Bouwlaag;

                        OldRuimteLijst.Add(ruimte);

                        // Only Verblijf rooms contribute to the per-storey collection of usage
                        // surfaces; empty or null surfaces are skipped.
                        if (ruimte.RuimteType == DhRuimteMagazijn.RuimteType.Verblijf)
                        {
                            if (!bvoBovenlaagBasis.ContainsKey(ruimte.Bouwlaag))
                                bvoBovenlaagBasis.Add(ruimte.Bouwlaag, new DhGeOppervlakken());

                            foreach (var gbo in ruimte.GebruiksOppervlakken)
                            {
                                if (gbo is not null && !gbo.Empty)
                                {
                                    bvoBovenlaagBasis[ruimte.Bouwlaag].Add(gbo);
                                }
                            }
                        }
                    }
                }
            }

            //deel bvoBovenlaagBasis in overlappen en niet overlappen
            var verenigdeRuimten = new List<DhRuimte>();
            foreach (var bouwlaag in bvoBovenlaagBasis.Keys)
            {
                // The union per storey merges overlapping usage surfaces; each non-empty part
                // becomes a DhRuimte carrying that storey number.
                DhGeOppervlakken verenigdeOppervlakken = DhGeOppervlak.BepaalVereniging(bvoBovenlaagBasis[bouwlaag]);

                var naam = 1;
                foreach (var ruimte in verenigdeOppervlakken)
                {
                    if (ruimte is not null && !ruimte.Empty)
                    {
                        DhRuimte r = new DhRuimte();
                        r.Oppervlak = ruimte;
                        r.Naam = bouwlaag.ToString() + "." + naam.ToString();
                        r.Bouwlaag = bouwlaag;
                        verenigdeRuimten.Add(r);
                    }
                }
            }
            // 02.01.10 Gebruiksoppervlakte Gbo BVO

            var residentialAreaIds = buildingModel.GeefGebouwRuimtegroepen(dwelling.ObjectId);
            // Appends to a field that is never cleared, so after several calls the first entry is
            // still the one found in the first call.
            mGebruikersOppervlakInstantieIds.AddRange(residentialAreaIds);
            // No room group means nothing can be linked, so the method stops before any model
            // change.
            if (GebruikersOppervlakInstantieIds.Count == 0)
                return;
            // The first room group is taken as the usage area, and its first sub group as the
            // residential function group.
            var gebruikersOppervlak = dwelling.Model[GebruikersOppervlakInstantieIds[0]];
            var residentialFunctionIds = buildingModel.GeefRuimtegroepSubRuimtegroepen(gebruikersOppervlak.ObjectId);
            ResidentialFunctionIds.AddRange(residentialFunctionIds);
            if (ResidentialFunctionIds.Count == 0)
                return;
            var woonFunctieRuimtegroepInstance = dwelling.Model[ResidentialFunctionIds[0]];

            // Takes the first calculation zone across all climate zones of the energy building;
            // the total usage area is written to it at the end.
            var energieRuimtegroep = dwelling.Typed<IBuilding>().BuildingRoomGroup().UsageArea().EnergyBuilding().ClimateZones().SelectMany((climateZone) =>
                        climateZone.CalculationZones()).FirstOrDefault();
            var onverwarmdeRuimtegroep = dwelling.Typed<IBuilding>().BuildingRoomGroup().UsageArea().UnheatedZone();
            DhInstantie? verblijfsFunctieRuimteGroep = null;
            DhInstantie? restgebiedFunctieRuimteGroep = null;
            // als het gebruiksoppervlak wel bekend is
            if (ResidentialFunctionIds.Count > 0)
            {
                // zoek de rest van de plaatsingen: het verblijfsoppervlak
                DhBasisGuidLijst subRuimteGroepInstanties = buildingModel.GeefRuimtegroepSubRuimtegroepen(woonFunctieRuimtegroepInstance.ObjectId);

                string vName = "verblijfsgebied";
                string rName = "restgebied";

                // Scans the residential function's sub groups for Woonfunctie groups and, inside
                // those, for verblijfsgebied and restgebied groups.
                foreach (Guid instId in subRuimteGroepInstanties)
                {
                    var inst = dwelling.Model[instId] as DhInstantie;
                    // The last Woonfunctie group found becomes the group that new verblijfsgebied
                    // and restgebied groups are linked to and that gets the total area.
                    if (inst!.GeefDeelObjectIds().Contains(RUGSO.Woonfunctie))
                    {
                        woonFunctieRuimtegroepInstance = inst;
                        DhBasisGuidLijst funcRuimteInstanties = buildingModel.GeefRuimtegroepSubRuimtegroepen(inst.ObjectId);

                        foreach (Guid funcRuimteId in funcRuimteInstanties)
                        {
                            var funcRuimteInst = dwelling.Model[funcRuimteId] as DhInstantie;

                            // Every verblijfsgebied group is recorded in UsageAreaIds, but it is
                            // selected only if its naam item exists and has no value or equals
                            // "verblijfsgebied" ignoring case; the last such group wins.
                            if (funcRuimteInst!.GeefDeelObjectIds().Contains(RUGST.Verblijfsgebied))
                            {
                                var name = vName;

                                UsageAreaIds.Add(funcRuimteId);

                                if (funcRuimteInst!.Items["naam"] is not null
                                    && (funcRuimteInst!.Items["naam"].Waarde is null || ((funcRuimteInst!.Items["naam"].Waarde) as string)!.ToLower() == name))
                                    verblijfsFunctieRuimteGroep = funcRuimteInst;
                            }
                            else if (funcRuimteInst!.GeefDeelObjectIds().Contains(RUGST.Restgebied))
                            {
                                var name = rName;
                                // Restgebied groups follow the same rule with the name
                                // "restgebied" and are recorded in MiscAreaIds.
                                MiscAreaIds.Add(funcRuimteId);

                                if (funcRuimteInst!.Items["naam"] is not null)
                                {
                                    if (funcRuimteInst!.Items["naam"].Waarde is null || ((funcRuimteInst!.Items["naam"].Waarde) as string)!.ToLower() == name)
                                        restgebiedFunctieRuimteGroep = funcRuimteInst;
                                }
                            }
                        }
                    }
                }

                // indien er geen verblijfsgebied is, maak een nieuwe instantie aan en koppel deze aan de woonfunctie
                if (verblijfsFunctieRuimteGroep is null)
                {
                    // A missing verblijfsgebied group is created, named when it has a naam item,
                    // given an empty 0D location and linked under the Woonfunctie group.
                    verblijfsFunctieRuimteGroep = DhInstanceCreator.InstantiateResidentialArea(buildingModel, searchModel);
                    if (verblijfsFunctieRuimteGroep!.Items["naam"] is not null)
                        verblijfsFunctieRuimteGroep.ZetEigenschap("naam", vName);

                    // The 0D element gives the group a location without geometry.
                    buildingModel.WijzigInstantieLokatie(verblijfsFunctieRuimteGroep.ObjectId, new DhGe0DElement());

                    if (woonFunctieRuimtegroepInstance is not null)
                        buildingModel.KoppelInstantie(verblijfsFunctieRuimteGroep.ObjectId, woonFunctieRuimtegroepInstance.ObjectId);
                }

                // indien er geen restgebied is, maak een nieuwe instantie aan en koppel deze aan de woonfunctie
                if (restgebiedFunctieRuimteGroep is null)
                {
                    // The restgebied group is created the same way and also linked under the
                    // Woonfunctie group.
                    restgebiedFunctieRuimteGroep = DhInstanceCreator.InstantiateMiscArea(buildingModel, searchModel);
                    if (restgebiedFunctieRuimteGroep!.Items["naam"] is not null)
                        restgebiedFunctieRuimteGroep.ZetEigenschap("naam", rName);

                    buildingModel.WijzigInstantieLokatie(restgebiedFunctieRuimteGroep.ObjectId, new DhGe0DElement());

                    if (restgebiedFunctieRuimteGroep is not null)
                        buildingModel.KoppelInstantie(restgebiedFunctieRuimteGroep.ObjectId, woonFunctieRuimtegroepInstance.ObjectId);
                }
            }

            // Maps each window filling id to its calculation construction id, its construction id
            // and its world-space surface; it is filled once here and shared by all room faces.
            var ruimteAanrakendOppervlak = new Dictionary<Guid, (Guid roomId, Guid constructionId, DhGeOppervlak surface)>();
            CollectWindowsCalculations(dwelling, buildingModel, searchModel, newRoomFaces, ruimteAanrakendOppervlak);

            DhGeOppervlakken purenTeTrekkenRuimteVlakken = new DhGeOppervlakken();

            List<DhRuimtevlak> newOldCalculationLijst = new List<DhRuimtevlak>();
            var roomfaceDependentCalculationAreas = new Dictionary<Guid, List<Guid>>();

            // koppel de ruimtevlakken van ruimten
            foreach (var roomInArea in newRoomFaces)
            {
                // For each new face: split off parts covered by non-main-material fillings, cut
                // out matching windows, then create one calculation construction per remaining
                // piece.
                var içRoomFaceConstruction = buildingModel.GeefInstantie(roomInArea.ConstructieId);
                var windows = new Dictionary<Guid, DhGeOppervlak>();

                // een ruimtevlak heeft op exact dezelfde locatie en dezelfde maat een kozijn.
                var dependentCalculationIds = new List<Guid>();

                // Parts covered by other materials get their own calculation constructions, whose
                // ids go into dependentCalculationIds.
                var surfaceAfterMatchingWindows = SplitRoomFaceAndCollectWindowsAndCreateCalculationConstructions
                                 (buildingModel,
                                 searchModel,
                                 içRoomFaceConstruction,
                                 roomInArea.Oppervlak,
                                 dependentCalculationIds,
                                 ruimteAanrakendOppervlak,
                                 windows);
                // Windows of the same construction that overlap a remaining piece are cut out and
                // recorded in windows by their calculation id.
                surfaceAfterMatchingWindows = FindMatchingWindowsAndModifyRoomFaceSurfaces(içRoomFaceConstruction,
                                                               surfaceAfterMatchingWindows,
                                                               ruimteAanrakendOppervlak,
                                                               windows);

                // Window calculation ids are added to the dependents so they are later linked to
                // the room and given the face's inclination and angle.
                if (windows.Count > 0)
                {
                    foreach (var key in windows.Keys)
                    {
                        if (!dependentCalculationIds.Any(calculationId => calculationId == key))
                        {
                            dependentCalculationIds.AddRange(windows.Keys.ToList());
                        }
                    }
                }

                foreach (var oppervlak in surfaceAfterMatchingWindows)
                {
                    // Every piece gets the construction's name followed by the face instance id.
                    var name = içRoomFaceConstruction!.Naam + " " + roomInArea.InstantieId.ToString();
                    var fillingObjectId = Guid.Empty;

                    // The filling is the building part recorded for the face in
                    // UpdateInstantieBoom; without one, the construction's first filling is used,
                    // and with neither the calculation construction gets no filling.
                    if (roomInArea.BuildingPartInstantieId != Guid.Empty)
                    {
                        fillingObjectId = roomInArea.BuildingPartInstantieId;
                    }
                    else
                    {
                        // find associated filling of the inner wall
                        var firstFilling = içRoomFaceConstruction.Typed<IConstruction>().Fillings().Instances().ToList().FirstOrDefault();

                        if (firstFilling is not null)
                        {
                            fillingObjectId = firstFilling.ObjectId;
                        }
                    }

                    // Creates the calculation construction with the piece's surface and area and
                    // the face's inclination and local angle.
                    var DanO = CreateCalculationConstruction(name, oppervlak, fillingObjectId, içRoomFaceConstruction, buildingModel, searchModel);

                    // The DhRuimtevlak stores the calculation id as InstantieId and the room
                    // face's instance id as ConstructieId; the per-room lookup below matches on
                    // that ConstructieId.
                    var nieuwruimtevlak = new DhRuimtevlak(DanO.ObjectId, roomInArea.InstantieId, oppervlak);
                    newOldCalculationLijst.Add(nieuwruimtevlak);
                }

                // Dependents are keyed by the room face instance id; Add throws if two entries of
                // newRoomFaces share that id.
                if (dependentCalculationIds.Count > 0)
                {
                    roomfaceDependentCalculationAreas.Add(roomInArea.InstantieId, dependentCalculationIds);
                }
            }

            // alle instanties van het gebouwmodel
            var allConstructions = buildingModel.GeefAlleInstanties().Cast<Guid>().Select(buildingModel.GeefInstantie).ToList();

            // Class RU instances supply the air, ground and neighbour boundary conditions, class
            // RUG instances the own and adjacent property groups.
            var mandatoryBoundaryConditions = allConstructions.Where(instance =>
            {
                return instance.Klasse == DorviNo.DhDbKlasseEnum.RU;
            }).ToList();

            var relatedBoundaryConditionCalculations = allConstructions.Where(instance =>
            {
                return instance.Klasse == DorviNo.DhDbKlasseEnum.RUG;
            }).ToList();

            // First throws when no matching instance exists, so the model must contain
            // own-property and adjacent-property groups and the air and ground conditions; the
            // left and right neighbours are optional.
            var ownProperty = relatedBoundaryConditionCalculations.First(rugr => rugr.GeefDeelObjectIds().Contains(RUGSO.OmgevingEigenPerceel));
            var adjacentProperty = relatedBoundaryConditionCalculations.First(rugr => rugr.GeefDeelObjectIds().Contains(RUGSO.OmgevingBuitenPerceel));
            var adjacentLayouts = mandatoryBoundaryConditions.First(da =>
                        da.GeefDeelObjectIds().Contains(RUST.Lucht));
            var adjacentGround = mandatoryBoundaryConditions.First(da =>
                        da.GeefDeelObjectIds().Contains(RUST.Bodem));
            var adjacentLeftConstruction = mandatoryBoundaryConditions.FirstOrDefault(r =>
                    r.GeefDeelObjectIds().Contains(RUKM.BurenLinks));
            var adjacentRightConstruction = mandatoryBoundaryConditions.FirstOrDefault(r =>
                        r.GeefDeelObjectIds().Contains(RUKM.BurenRechts));

            foreach (var ruimte in newRooms)
            {

                // Each new room must have an instance here; its existing boundary-condition
                // parents are unlinked so links from an earlier run do not remain.
                var roomInstance = buildingModel.GeefInstantie(ruimte.InstantieId);

                // koppel de ruimtes aan de ruimtegroepen.

                var existingParents = roomInstance.GetParents().Where(p => p.Klasse ==
            DorviNo.DhDbKlasseEnum.GrensvoorwaardenRekenconstructie).ToList();

                foreach (var parent in existingParents)
                {
                    buildingModel.OntkoppelInstantie(ruimte.InstantieId, parent.ObjectId);
                }


                //koppel aan het gebouw
                if (ruimte.RuimteType == DhRuimteMagazijn.RuimteType.Verblijf)
                {
                    // koppel de ruimte aan het model
                    buildingModel.KoppelInstantie(ruimte.InstantieId, verblijfsFunctieRuimteGroep!.ObjectId);
                    // Verblijf rooms go to the verblijfsgebied group and add their usage area to
                    // TotalUsageArea.
                    TotalUsageArea += ruimte.GebruiksOppervlakte;
                }
                else
                {
                    // Rooms of type Geen that are marked as adjacent unheated rooms go to the
                    // unheated zone and add to no total.
                    if (ruimte.RuimteType == DhRuimteMagazijn.RuimteType.Geen
                    && roomInstance.GeefDeelObjectIds().Contains(RUST.AangrenzendOnverwarmdeRuimte))
                    {
                        buildingModel.KoppelInstantie(ruimte.InstantieId, onverwarmdeRuimtegroep!.Instance!.ObjectId);
                    }
                    else
                    {
                        // Relies on the enum order: types strictly between Verblijf and Geen go to
                        // the restgebied group and add to TotalMiscArea; other rooms are linked to
                        // no group.
                        if (ruimte.RuimteType > DhRuimteMagazijn.RuimteType.Verblijf
                         && ruimte.RuimteType < DhRuimteMagazijn.RuimteType.Geen)
                        {
                            buildingModel.KoppelInstantie(ruimte.InstantieId, restgebiedFunctieRuimteGroep!.ObjectId);
                            TotalMiscArea += ruimte.GebruiksOppervlakte;
                        }
                    }
                }

                // verwijder de bestaande ruimtevlakmodellen van de ruimte
                var roomFaceId = new Guid("{9f8fdc92-bd54-4951-b2e6-6ae2ddd170f1}");
                // Existing sub-instances under this fixed structure item id are deleted, walking
                // backwards by index.
                var existingRoomFaces = roomInstance.GetSubInstances(roomFaceId);

                for (var i = existingRoomFaces.Count() - 1; i >= 0; i--)
                {
                    buildingModel.VerwijderInstantie(existingRoomFaces.ElementAt(i).ObjectId);
                }

                var newRoomFacess = roomInstance.Typed<IRoom>().RoomFaces();

                // Walks the room's face indices into newRoomFaces and links the calculation
                // constructions made from each face.
                foreach (var nonPartFaceIndex in ruimte.RuimtevlakIndexen)
                {
                    var roomFace = newRoomFaces[nonPartFaceIndex];
                    var içRoomFaceConstructionId = roomFace.ConstructieId;
                    var içRoomFaceConstruction = buildingModel.GeefInstantie(içRoomFaceConstructionId);

                    // zoek de berekeningsconstructies die bij dit ruimtevlak horen
                    var newCalculationIds = newOldCalculationLijst.Where(roomFaceCalculation =>
                            roomFaceCalculation.ConstructieId == roomFace.InstantieId).Select(r => r.InstantieId).ToList();

                    // Each calculation construction is linked to the room and to every boundary
                    // condition that the face's construction already relates to anywhere in the
                    // model.
                    foreach (var calculationId in newCalculationIds)
                    {
                        buildingModel.KoppelInstantie(calculationId, ruimte.InstantieId);

                        if (adjacentGround is not null
                            && buildingModel.HebbenInstantiesErgensRelatie(
                                içRoomFaceConstruction.ObjectId, adjacentGround.ObjectId))
                        {
                            buildingModel.KoppelInstantie(calculationId, adjacentGround.ObjectId);
                        }

                        if (adjacentLeftConstruction is not null
                            && buildingModel.HebbenInstantiesErgensRelatie(
                                içRoomFaceConstruction!.ObjectId, adjacentLeftConstruction.ObjectId))
                        {
                            buildingModel.KoppelInstantie(calculationId,
                                    adjacentLeftConstruction.ObjectId);
                        }

                        if (adjacentRightConstruction is not null
                            && buildingModel.HebbenInstantiesErgensRelatie(
                                içRoomFaceConstruction!.ObjectId, adjacentRightConstruction.ObjectId))
                        {
                            buildingModel.KoppelInstantie(calculationId,
                                    adjacentRightConstruction.ObjectId);
                        }

                        if (adjacentLayouts is not null
                            && buildingModel.HebbenInstantiesErgensRelatie(
                                içRoomFaceConstruction.ObjectId, adjacentLayouts.ObjectId))
                        {
                            buildingModel.KoppelInstantie(calculationId, adjacentLayouts.ObjectId);
                        }
                    }

                    // berekeningsoppervlakken die over decompositie erbij zijn gekomen
                    foreach (var dependents in roomfaceDependentCalculationAreas)
                    {
                        // Dependents of this face, such as window and material calculations, get
                        // the face's own inclination and local angle, are linked to the room, and
                        // to the air condition when the construction relates to it.
                        if (dependents.Key == roomFace.InstantieId)
                        {
                            foreach (var dependent in dependents.Value)
                            {
                                // Values are copied only when the construction has its own value,
                                // not an inherited one.
                                if (içRoomFaceConstruction!.Items[Property.ConstructionInclination] is not null
                                    && içRoomFaceConstruction!.Items[Property.ConstructionInclination].HeeftEigenWaarde)
                                {
                                    double teken = içRoomFaceConstruction.GeefEigenschapWaarde<double>(Property.ConstructionInclination);
                                    buildingModel.WijzigInstantieEigenschapWaarde(dependent, Property.ConstructionInclination, teken);
                                }
                                if (içRoomFaceConstruction!.Items[Property.ConstructionLocalAngle] is not null
                                    && içRoomFaceConstruction!.Items[Property.ConstructionLocalAngle].HeeftEigenWaarde)
                                {
                                    double teken = içRoomFaceConstruction.GeefEigenschapWaarde<double>(Property.ConstructionLocalAngle);
                                    buildingModel.WijzigInstantieEigenschapWaarde(dependent, Property.ConstructionLocalAngle, teken);
                                }
                                buildingModel.KoppelInstantie(dependent, ruimte.InstantieId);
                                if (adjacentLayouts is not null
                                                && buildingModel.HebbenInstantiesErgensRelatie(
                                                içRoomFaceConstruction!.ObjectId, adjacentLayouts.ObjectId))
                                {
                                    buildingModel.KoppelInstantie(dependent, adjacentLayouts.ObjectId);
                                }
                            }
                        }
                    }
                }
            }

            // 02.01.10 Bruikbaar Oppervlak Gbo (het gebruiksoppervlak exclusief allerlei ruimtes)
            buildingModel.WijzigInstantieEigenschapWaarde(verblijfsFunctieRuimteGroep!.ObjectId, Property.RoomGroupUsageArea, TotalUsageArea);

            // 02.02.22 Gbo wat niet tot het gebruiksoppervlak behoort
            buildingModel.WijzigInstantieEigenschapWaarde(restgebiedFunctieRuimteGroep!.ObjectId, Property.RoomGroupUsageArea, TotalMiscArea);

            // 02.02.40 totaal van gebruiksoppervlak en restgebied
            TotalAreaUsage = TotalUsageArea + TotalMiscArea;

            // The combined total of usage area and restgebied is written to the first calculation
            // zone of the energy building.
            buildingModel.WijzigInstantieEigenschapWaarde(energieRuimtegroep.Instance.ObjectId, Property.RoomGroupUsageArea, TotalAreaUsage);

            // 02.02.60 totaal van gebruiksoppervlak en restgebied
            buildingModel.WijzigInstantieEigenschapWaarde(woonFunctieRuimtegroepInstance.ObjectId, Property.RoomGroupUsageArea, TotalAreaUsage);

            // The 2D5 regulation test information is only generated when an output geometry is
            // given.
            if (DhgUit is not null)
            {
                DhRuimteGeometrie.Create2D5RegulationTestInformation(dwelling, buildingModel, newRooms, DhgUit);
            }
        }

        #region Private Methods

        /// <summary>
        /// Creates a calculation construction with the given name, copies the construction's own
        /// inclination and local angle when present, links the filling when given, places the
        /// surface as its 2D location and stores its area.
        /// </summary>
        private static DhInstantie CreateCalculationConstruction(string name, DhGeOppervlak surface, Guid fillingBuildingObjectId, DhInstantie? roomFaceConstruction, DhInstantiesModel buildingModel, DhModel searchModel)
        {
            DhInstantie DanO = DhInstanceCreator.InstantiateCalculationConstruction(buildingModel, searchModel);
            buildingModel.WijzigInstantieNaam(DanO.ObjectId, name);

            if (roomFaceConstruction is not null)
            {
                if (roomFaceConstruction.Items[Property.ConstructionInclination] is not null
                        && roomFaceConstruction.Items[Property.ConstructionInclination].HeeftEigenWaarde)
                {
                    double teken = roomFaceConstruction.GeefEigenschapWaarde<double>(Property.ConstructionInclination);
                    buildingModel.WijzigInstantieEigenschapWaarde(DanO.ObjectId, Property.ConstructionInclination, teken);
                }
                if (roomFaceConstruction.Items[Property.ConstructionLocalAngle] is not null
                        && roomFaceConstruction.Items[Property.ConstructionLocalAngle].HeeftEigenWaarde)
                {
                    double teken = roomFaceConstruction.GeefEigenschapWaarde<double>(Property.ConstructionLocalAngle);
                    buildingModel.WijzigInstantieEigenschapWaarde(DanO.ObjectId, Property.ConstructionLocalAngle, teken);
                }
            }

            // Guid.Empty means no filling, and no link is made.
            if (fillingBuildingObjectId != Guid.Empty)
            {
                buildingModel.KoppelInstantie(fillingBuildingObjectId, DanO.ObjectId);
            }
            // zet de geometrie van het vlak in het nieuwe systeem
            buildingModel.WijzigInstantieLokatie(DanO.ObjectId, new DhGe2DElement(surface));
            // The surface area is divided by 1000 twice; a 3000 by 2500 face of 7,500,000 gives
            // 7.5.
            buildingModel.WijzigInstantieEigenschapWaarde(DanO.ObjectId, Property.ConstructionBuildingRegulationArea, surface.Oppervlakte() / 1000.0 / 1000.0);
            return DanO;
        }

        /// <summary>
        /// Returns each layout with its storey level, sorted from lowest to highest level; null
        /// when the tree has no layout relation.
        /// </summary>
        public List<Tuple<DhInstantie, double>> DetermineLayoutsAndLevels(DhInstantie instantieBoom)
        {
            var layoutRelaties = instantieBoom.Items[StructureItem.BuildingLayouts]?.Waarde as DhRelatie;
            List<Tuple<DhInstantie, double>> retVal = new List<Tuple<DhInstantie, double>>();
            List<double> storeyLevels = new List<double>();
            if (layoutRelaties is null)
            {
                return null;
            }
            // bepaal de onderliggende niveaus
            for (int i = 0; i < layoutRelaties.Count; i++)
            {
                DhInstantie? tilleTekening = instantieBoom.Model[layoutRelaties[i]] as DhInstantie;
                if (tilleTekening is not null)
                {
                    // The level is the z of the last column of the layout's top-level
                    // transformation; ids that do not resolve to an instance are skipped.
                    double niveau = tilleTekening.GetTopLevelConstructionTransformation(false).GeefKolommen().Last().z;
                    retVal.Add(Tuple.Create(tilleTekening, niveau));
                    storeyLevels.Add(niveau);
                }
            }
            // Sorting by position in the sorted level list orders by level: levels [2800, 0,
            // -2800] give the order -2800, 0, 2800; equal levels keep their original order because
            // OrderBy is stable.
            storeyLevels.Sort();
            retVal = retVal.OrderBy(d => storeyLevels.IndexOf(d.Item2)).ToList();
            return retVal;
        }

        /// <summary>
        /// Builds geometry for the given rooms, or for the magazijn's room list when null: text,
        /// free-drawing surface and instruction labels per non-empty usage surface, then coloured
        /// room floors.
        /// </summary>
        public DhGeGeometrie RoomGeometry(List<DhRuimte>? Ruimtes = null)
        {
            DhGeGeometrie objects = new DhGeGeometrie();
            if (Ruimtes is null)
                Ruimtes = RuimteMagazijn.RuimteLijst;

            // Voeg de ruimtes toe aan de geografie
            foreach (DhRuimte ruimte in Ruimtes)
            {
                foreach (DhGeOppervlak opp in ruimte.GebruiksOppervlakken)
                {
                    // Null and empty usage surfaces add nothing.
                    if (opp is not null && !opp.Empty)
                    {
                        DhRuimteGeometrie.GeefRuimteTekstGeometrie(objects, opp, ruimte.Naam);
                        DhRuimteGeometrie.AddVrijtekenenOppervlak(objects, ruimte);

                        // Falls back to the BPT geometry of the room when it has no free-drawing
                        // geometry; if that is also null no labels are placed.
                        DhGeGeometrie Vrijtekenen = ruimte.VrijtekenenGeo;
                        if (Vrijtekenen is null)
                            Vrijtekenen = ruimte.RuimteGeometrie.GeefRuimteBPTGeometrie(Vrijtekenen);

                        if (Vrijtekenen is not null)
                        {
                            // Indien er een vrijtekenen model is hiervoor een te koppelen model zoeken en merge de definities.
                            objects.MergeDefinities(Vrijtekenen);

                            foreach (var definition in Vrijtekenen.ModelDefinities)
                            {
                                // For each such definition a planar placement is added for every
                                // usage surface of the room, with a scale set built with true.
                                if (definition.Code.StartsWith("9") && definition.Code.EndsWith("5")) // Instructielabel
                                {
                                    foreach (var gbo_opp in ruimte.GebruiksOppervlakken)
                                    {
                                        DhGe2DVlakvormigePlaatsing DzaakObject = new DhGe2DVlakvormigePlaatsing(definition.Code, gbo_opp);
                                        DzaakObject.SchaalSet = new DhGeSchaalSet(true);
                                        objects.Model3D.Add(DzaakObject);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Voeg de ruimtes toe aan een nieuw model
            DhGeSchaalSet schaalSet = new DhGeSchaalSet();
            schaalSet[DhGeSchaalSet.cVertrek] = true;
            DhRuimteGeometrie.ColorRoomFloor(objects, null, schaalSet, Ruimtes);

            return objects;
        }

        [SuppressMessage("Style", "IDE0060:Remove unused parameter")]
        public DhRuimteMagazijn.RuimteType BepaalRuimteType(DhInstantie InstantieBoom, DhRuimte Ruimte,
                                                            IEnumerable<DhInstantie> LossePlaatsingen, IEnumerable<DhInstantie> TrapGaten,
                                                            ref string DefaultRuimteNaam, int BouwLaag)
        {
            return DhRuimteMagazijn.RuimteType.Verblijf;
        }

        /// <summary>
        /// Reverses the polyline when the z of the cross product of its normalised start direction
        /// and buiten is positive. Example: direction (1,0,0) and buiten (0,1,0) give z = 1, so the
        /// line is reversed to (-1,0,0), after which z = -1.
        /// </summary>
        private DhGePolylijn CorrigeerVoorRichtingEnBuiten(DhGePolylijn pl, DhGeRichting buiten)
        {
            if (pl.GeefStartRichting().Genormaliseerd().UitProduct(buiten).z > 0)
            {
                pl.DraaiOm();
            }

            return pl;
        }

        /// <summary>
        /// Names the rooms per layout in ascending level order. An existing instance name is
        /// adopted unless it starts with "ruimte "; rooms still without a name get "ruimte
        /// {bouwlaag}.{i}". Returns a failure result when the tree has no layout relation.
        /// </summary>
        private DhResultaat UpdateRoomName(DhInstantie instantieBoom, List<DhRuimte> newRooms, DhInstantiesModel buildingModel)
        {
            // The sorted order makes the lowest layout storey 0, the next 1, and so on.
            var layoutsLevelPairs = DetermineLayoutsAndLevels(instantieBoom);
            if (layoutsLevelPairs is null)
            {
                return new DhResultaat(false);
            }

            int bouwLaag = 0;
            foreach (var item in layoutsLevelPairs)
            {
                DhInstantie dwellingLayout = item.Item1;
                var layoutGrid = dwellingLayout.GetGrid();
                if (dwellingLayout is not null)
                {
                    double niveau = dwellingLayout.GetTopLevelConstructionTransformation(false).GeefKolommen().Last().z;

                    int i = 0;
                    foreach (DhRuimte RKamerag in newRooms)
                    {
                        // A room belongs to this layout when the start point of its global outer
                        // boundary is at the layout's level within tolerance.
                        if (RKamerag.Oppervlak is not null &&
                            Math.Abs(RKamerag.Oppervlak.GlobaleBuitenkant.GeefStartPunt().z - niveau) < DhGePunt.PuntTolerantie)
                        {
                            // Generated default names are not copied back, so a room named by an
                            // earlier run can be renamed if its Naam is empty.
                            if (RKamerag.InstantieId != Guid.Empty)
                            {
                                var nam = buildingModel.GeefInstantie(RKamerag.InstantieId)!.Items["naam"].Waarde as string;
                                if (!nam!.StartsWith("ruimte "))
                                {
                                    RKamerag.Naam = nam;
                                }
                            }

                            // default name of the room
                            if (RKamerag.Naam == "")
                            {
                                // Only defaulted rooms get Bouwlaag and StoreyLevel set here. The
                                // counter i counts defaulted rooms per layout: the third unnamed
                                // room on the second layout becomes "ruimte 1.2".
                                RKamerag.Bouwlaag = bouwLaag;
                                RKamerag.StoreyLevel = niveau;
                                RKamerag.Naam = "ruimte " + RKamerag.Bouwlaag.ToString() + "." + i.ToString();
                                i++;
                            }
                        }
                    }
                }
                // Advances per layout, even when the layout is skipped.
                bouwLaag++;
            }
            return new DhResultaat();
        }

        /// <summary>
        /// Splits a copy of the room face by each filling of the construction that is not the main
        /// materialisation. Parts covered by a filling, minus matching windows, become calculation
        /// constructions whose ids are added to materialAlternatives; the uncovered parts are
        /// returned.
        /// </summary>
        private static DhGeOppervlakken SplitRoomFaceAndCollectWindowsAndCreateCalculationConstructions(
                                       DhInstantiesModel buildingModel,
                                       DhModel searchModel,
                                       DhInstantie Construction,
                                       DhGeOppervlak RoomFace,
                                       List<Guid> materialAlternatives,


                                       Dictionary<Guid, (Guid roomId, Guid constructionId, DhGeOppervlak surface)> ConstructionWindowCalculationAreas,
                                       Dictionary<Guid, DhGeOppervlak> windows)
        {
            var RoomFaceSubdivisions = new DhGeOppervlakken();
            DhGeOppervlakken windowFaceSubdivisions = new DhGeOppervlakken();

            // A copy is split, so the caller's room face surface stays unchanged.
            RoomFaceSubdivisions.Add(RoomFace.Copy() as DhGeOppervlak);
            Stramien.Gevel.DhConstructieDeel construction = DhConstructieDeelCreator.MaakConstructieDeel(Construction);
            foreach (Stramien.Gevel.DhConstructieDeelSchilVulling comp in construction.SchilVullingen)
            {
                if (!(comp.HoofdMaterialisatie))
                {
                    // The filling's surface is copied and moved to world space with the
                    // construction's top-level transformation, the same space as the room face.
                    DhGeOppervlak surface = (comp.Oppervlak.Copy()) as DhGeOppervlak;
                    DhGeTransformatie transformation = construction.Instantie!.GetTopLevelConstructionTransformation(false);
                    surface.Transformeer(transformation);
                    // Iterates over a snapshot because the list is changed inside the loop.
                    foreach (DhGeOppervlak subsurface in RoomFaceSubdivisions.ToList())
                    {
                        // SnijEnSplits changes subsurface in place before it is decomposed against
                        // the filling surface.
                        subsurface.SnijEnSplits(surface);
                        DhGeOppervlakken intersectingLeftOver = new DhGeOppervlakken();
                        DhGeOppervlakken outLeftOver = new DhGeOppervlakken();
                        DhGeOppervlakken differenceLeftOver = new DhGeOppervlakken();
                        // Ontleed fills the intersecting, outside and difference parts; only the
                        // first two are used.
                        subsurface.Ontleed(surface, intersectingLeftOver, outLeftOver, differenceLeftOver);
                        if (intersectingLeftOver.Count != 0)
                        {
                            // The part is removed only when it became empty; the outside parts are
                            // added either way, so a non-empty part can stay in the list next to
                            // its outside parts.
                            if (subsurface.Empty)
                                RoomFaceSubdivisions.Remove(subsurface);

                            RoomFaceSubdivisions.AddRange(outLeftOver);
                            Guid fillingId = comp.Instantie!.ObjectId;
                            // Windows that overlap a covered part are cut out first and recorded
                            // in windows, so they are not counted as material area.
                            intersectingLeftOver = FindMatchingWindowsAndModifyRoomFaceSurfaces(Construction,
                                           intersectingLeftOver, ConstructionWindowCalculationAreas, windows);
                            foreach (DhGeOppervlak oppervlak in intersectingLeftOver)
                            {
                                // The name combines the fixed text, the filling id and the
                                // construction name, or an empty string when there is none.
                                DhInstantie filler = CreateCalculationConstruction("Reken alternatief materiaal " + fillingId.ToString() + " in " + (construction?.Instantie?.Naam ?? ""), oppervlak, fillingId, Construction, buildingModel, searchModel);

                                windowFaceSubdivisions.Add(oppervlak);
                                materialAlternatives.Add(filler.ObjectId);
                            }
                        }
                    }
                }
            }
            return RoomFaceSubdivisions;
        }

        /// <summary>
        /// Creates a calculation construction for every window filling of the facades, roofs and
        /// layout constructions, and records it in the map by filling id with the construction id
        /// and the world-space surface.
        /// </summary>
        private static void CollectWindowsCalculations(DhInstantie Dwelling,
                                                DhInstantiesModel buildingModel,
                                                DhModel searchModel,
                                                List<DhRuimtevlak> newRoomFaces,
                                                Dictionary<Guid, (Guid roomId, Guid constructionId, DhGeOppervlak surface)> ConstructionWindowCalculationAreas)
        {
            // verzameling van gevels
            var facades = Dwelling.Typed<IBuilding>().Facades();

            // Facades, roofs and layout constructions are gathered into one list so the window
            // pass below treats them alike.
            List<Stramien.Gevel.DhConstructieDeel> cDeels = new List<Stramien.Gevel.DhConstructieDeel>();

            foreach (var facade in facades.ToList())
            {
                // deze gevel
                Stramien.Gevel.DhConstructieDeel construction = DhConstructieDeelCreator.MaakConstructieDeel(facade.Instance);
                cDeels.Add(construction);
            }

            // verzameling van daken
            var roofs = Dwelling.Typed<IBuilding>().Roofs();

            foreach (var roof in roofs.ToList())
            {
                // deze dakconstructie
                Stramien.Gevel.DhConstructieDeel construction = DhConstructieDeelCreator.MaakConstructieDeel(roof.Instance);
                cDeels.Add(construction);
            }

            // verzameling van alle constructies op indelingen
            var layouts = Dwelling.Typed<IBuilding>().Layouts();

            foreach (var layout in layouts)
            {
                // deze indeling
                var constructionsOnLayout = layout.LayoutConstructions();

                foreach (var constructionOnLayout in constructionsOnLayout)
                {
                    Stramien.Gevel.DhConstructieDeel construction = DhConstructieDeelCreator.MaakConstructieDeel(constructionOnLayout.Instance);
                    cDeels.Add(construction);
                }
            }

            // door alle constructies
            foreach (var construction in cDeels)
            {
                bool constructies = false;

                // The construction's shape is corrected from its node lines before its fillings
                // are read.
                construction.CorrigeerVormAanDeHandVanKnooplijnen();
                foreach (DhConstructieDeelGatVulling Gatvulling in construction.GatVullingen)
                {
                    // Loggia, dormer and balcony fillings are left out; all other hole fillings
                    // count as windows.
                    if (!(Gatvulling is DhConstructieDeelGatVullingLoggia) && !(Gatvulling is DhConstructieDeelGatVullingDakKapel) && !(Gatvulling is DhConstructieDeelGatVullingBalkon))
                    {
                        // The surface is copied and moved to world space, so the filling's own
                        // surface stays in local coordinates.
                        DhGeOppervlak oppervlak = (Gatvulling.Oppervlak.Copy()) as DhGeOppervlak;
                        DhGeTransformatie transformation = construction.Instantie!.GetTopLevelConstructionTransformation(false);

                        oppervlak!.Transformeer(transformation);

                        Guid fillingId = Gatvulling.Instantie!.ObjectId;
                        // The filling's instance name is used when the model has it, otherwise the
                        // fixed text "Kozijn".
                        string? fillingName = buildingModel.GeefInstantie(fillingId)?.Naam;

                        if (fillingName is null)
                            fillingName = "Kozijn";

                        DhInstantie filler = CreateCalculationConstruction(fillingName.Trim() + " " + fillingId.ToString() + " " + construction?.Instantie?.Naam, oppervlak, fillingId, null, buildingModel, searchModel);
                        // Add throws if the same filling id is met twice across the constructions.
                        ConstructionWindowCalculationAreas.Add(fillingId, (filler.ObjectId,
                                                                        construction!.Instantie!.ObjectId,
                                                                        oppervlak));
                        constructies = true;
                    }
                }
            }
        }

        /// <summary>
        /// Aangezien sommige oppervlakken in modellen op precies dezelfde plaats met dezelfde grootte al bestaan hoeven deze niet nogmaals toegevoegd te worden dit beperkt het speelveld.
        /// </summary>
        private static DhGeOppervlakken FindMatchingWindowsAndModifyRoomFaceSurfaces(DhInstantie Construction,
                                                                                     DhGeOppervlakken RoomFaceSubdivisions,

                                                                                     Dictionary<Guid, (Guid roomId, Guid constructionId, DhGeOppervlak surface)> ConstructionWindowCalculationAreas,
                                                                                     Dictionary<Guid, DhGeOppervlak> kozijnen)
        {
            // Works on copies of the subdivisions, so the caller's surfaces stay unchanged while
            // being cut against windows.
            DhGeOppervlakken leftOvers = new DhGeOppervlakken();
            leftOvers.AddRange(RoomFaceSubdivisions.Select(surface => surface.Copy() as DhGeOppervlak));
            foreach (var window in ConstructionWindowCalculationAreas)
            {
                // Only windows whose construction is this construction are tried.
                if (window.Value.constructionId == Construction.ObjectId)
                {
                    var windowSurface = window.Value.surface.Copy() as DhGeOppervlak;
                    // Tries the window against the pieces until one overlaps; that piece is
                    // replaced by its difference with the window.
                    foreach (var ruimteVlak in leftOvers)
                    {
                        ruimteVlak!.SnijEnSplits(windowSurface!);

                        var versie = new DhGeOppervlakken();
                        versie.Add(ruimteVlak!.Copy() as DhGeOppervlak);
                        versie.Add(windowSurface!.Copy() as DhGeOppervlak);
                        // The overlap test uses copies, so neither the piece nor the window is
                        // changed by it.
                        if (DhGeOppervlak.BepaalDoorsnede(versie).Any())
                        {
                            // The piece is swapped for the remaining parts; the break right after
                            // it is what keeps the changed list from being enumerated further.
                            var diff = ruimteVlak!.GeefVerschil(windowSurface!);
                            leftOvers.Remove(ruimteVlak);
                            leftOvers.AddRange(diff);
                            // Keyed by the tuple's roomId, which CollectWindowsCalculations fills
                            // with the window's calculation construction id; Add throws if that
                            // key is already in the dictionary.
                            kozijnen.Add(window.Value.roomId, window.Value.surface);
                            // match found
                            break;
                        }
                    }
                }
            }
            return leftOvers;
        }

        /// <summary>
        /// Deze code hoort niet thuis in ruimtemanager
        /// </summary>
        private static DhGePunt CalculateProjectedPointOnGrid(DhGePunt point, DhStramienObject grid)
        {
            // bepaal de positie op de as
            int xIndex = 0;
            int yIndex = 0;
            double xLocation = 0;
            double yLocation = 0;
            // Converts a point to grid coordinates: the integer part is the index of the grid
            // interval containing it, the fraction the position within it. Example: MatenX [3000,
            // 4000] and x = 5000 stops at index 1 with xLocation 3000, giving 1 + 2000 / 4000 =
            // 1.5.
            for (;
                 xIndex < grid.MatenX.Count;
                 xIndex++)
            {
                if (grid.MatenX[xIndex].Waarde + xLocation > point.x)
                {
                    break;
                }
                xLocation += grid.MatenX[xIndex].Waarde;
            }

            for (;
                 yIndex < grid.MatenY.Count;
                 yIndex++)
            {
                if (grid.MatenY[yIndex].Waarde + yLocation > point.y)
                {
                    break;
                }
                yLocation += grid.MatenY[yIndex].Waarde;
            }
            // aftrekken van de afstand tot de assen
            double xLoc = xIndex;
            // A point beyond the last interval gets the count of intervals with no fraction added.
            if (xIndex < grid.MatenX.Count)
            {
                double xTemp = (point.x - xLocation) / grid.MatenX[xIndex].Waarde;
                xLoc += xTemp;
            }

            double yLoc = yIndex;
            if (yIndex < grid.MatenY.Count)
            {
                double yTemp = (point.y - yLocation) / grid.MatenY[yIndex].Waarde;
                yLoc += yTemp;
            }

            return new DhGePunt(xLoc, yLoc);
        }

        private bool IsBuitenRuimte(DhInstantie InstantieBoom, DhRuimte Room, List<DhRuimtevlak> RoomFaces)
        {
            // Room check
            bool isBuitenRuimte = false;
            int calculation = 0;

            foreach (int newRoomFace in Room.RuimtevlakIndexen)
            {
                DhRuimtevlak roomFaceCalculation = RoomFaces[newRoomFace];

                // construction off the room
                DhInstantie? roomFaceCalculationConstruction = InstantieBoom.Model[roomFaceCalculation.ConstructieId] as DhInstantie;

                // alleen gevels
                if (roomFaceCalculationConstruction is not null && roomFaceCalculationConstruction.GeefDeelObjectIds().Contains(CONST.Gevel))
                {
                    // deze gevel
                    Stramien.Gevel.DhConstructieDeel? gevel = DhConstructieDeelCreator.MaakConstructieDeel(roomFaceCalculationConstruction!);

                    if (gevel is not null)
                    {
                        // is het een buitengevel
                        if (gevel is DhBuitenGevelDeel)
                        {
                            calculation++;
                        }
                    }
                }
            }

            return isBuitenRuimte;
        }
        #endregion Private Methods
    }
}
