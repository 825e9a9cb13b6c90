/*
 * Builds the combined output geometry for a building instance. It first assembles a 3D model from
 * the building's layouts, facades, common walls, roofs, balconies and joints, then adds 2D plan
 * views and coloured area overlays. VoerUitStramienEvent is the recipe-runtime entry: it reads the
 * instance variable, calls VoerUitStramien and writes the result to the output variable.
 * VoerUitStramien produces the 3D part and hands it to Create2DAndAnnotation. That method calls
 * Create2D for per-storey plan views of layouts, walls, roofs and balconies, then
 * Create2DRuimtesEnOppervlakken, whose passes run through Create2DGeometrie and
 * OppervlakkenAndAnnotationGeometry. The top DhKozijnModuleContext decides which stages run; with
 * no context every stage runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using LorsaLin;
using DorviNo;
using DhGebouwModel;
using DhGebouwModel.Grid;
using DhGeometrie;
using DhGeometrieBewerkingen;
using TelroRix;
using DhObject;
using FenteNia;
using GalreLin;
using Stramien.Geometrie;
using Stramien.Gevel;
using Stramien.Indeling;
using Stramien.Ruimte;

namespace Stramien.Gebouw
{
    /// <summary>
    /// Holds a building instance and its layouts as storey layers ordered from the lowest layout
    /// up; Create2D builds one only to match those layers against plan view levels.
    /// </summary>
    public class DhGebouw
    {
        /// <summary>
        /// The building instance passed to the constructor; read only through the private Instantie
        /// property.
        /// </summary>
        private DhInstantie mInstantie;
        /// <summary>
        /// One DhBuildingLayer per non-null layout, in ascending order of the layout's top height;
        /// filled once in the constructor and exposed by BuildingLayers.
        /// </summary>
        private List<DhBuildingLayer> mBuildingLayers;
        /// <summary>
        /// Reads the layouts under StructureItem.BuildingLayouts and turns each into a layer
        /// carrying its position in the sorted list, a storey level and the layout's object id.
        /// </summary>
        public DhGebouw(DhInstantie instantie)
        {
            mInstantie = instantie;
            mBuildingLayers = new List<DhBuildingLayer>();
            // Sorting by the ZMax of each layout's world-surface bounding box puts the lowest
            // layout first, so layouts with tops at 6000, 0 and 3000 become layers 0, 1 and 2 in
            // the order 0, 3000, 6000.
            var layouts = InstanceTree.GetSubInstances(instantie, StructureItem.BuildingLayouts).OrderBy(layout => ConstructionGeometry.GetWorldSurface(layout).BoundingBox.ZMax).ToList();
            for (var i = 0; i < layouts.Count; i++)
			{
                var layout = layouts[i];
                // A null entry is skipped but i still advances, so layer indices can have gaps;
                // for the list [A, null, B] the layers get indices 0 and 2.
                if (layout != null)
                {
					// The storey level is the z of the last column of the layout's top-level
					// transformation, not the bounding-box height used for sorting; Create2D
					// compares it for exact equality with plan view reference heights.
					var levelPoint = ConstructionGeometry.GetTopLevelConstructionTransformation(layout, false).GeefKolommen().Last();
					var newLayer = new DhBuildingLayer(i, levelPoint.z, layout.ObjectId);
					mBuildingLayers.Add(newLayer);
                }
			}
		}

        private DhInstantie Instantie => mInstantie;

        public DhGeGeometrie Geometrie => null;

        public List<DhBuildingLayer> BuildingLayers => mBuildingLayers;

		/// <summary>
		/// Reads the instance variable, builds the geometry and stores it in the DhgUit variable;
		/// returns false with a failure result and message when the output variable is missing or
		/// rejects the value.
		/// </summary>
		internal static bool VoerUitStramienEvent(DhReRuntimeRecept RuntimeData)
        {
            DhGeGeometrie DhgUitWaarde = null;
            // The as-cast yields null when the variable holds something other than a DhInstantie,
            // and VoerUitStramien then returns the null it was given.
            var Instantie = RuntimeData.Variabelen.GeefWaarde(DhReOperatieGebouw.Instantie) as DhInstantie;
            DhgUitWaarde = VoerUitStramien(DhgUitWaarde, Instantie);
            var _dhgUit = RuntimeData.Variabelen[DhReOperatieGebouw.DhgUit];
            // The output variable is looked up only after the geometry is built, so a missing
            // variable is reported after a full build.
            if (_dhgUit == null)
            {
                RuntimeData.Resultaat = new DhResultaat { Resultaat = false, Melding = DhReOperatieGebouw.DhgUit + " variabele bestaat niet bij Gebouw operatie" };
                // Every exit path pops the stack trace with the current result, on failure and on
                // success alike.
                DhStackTrace.Pop(RuntimeData.Resultaat);
                return false;
            }

            // ControleerEnZetWaarde both checks compatibility and assigns; a false return leads to
            // the failure result below.
            if (!_dhgUit.ControleerEnZetWaarde(DhgUitWaarde))
            {
                RuntimeData.Resultaat = new DhResultaat { Resultaat = false, Melding = "Variabele " + _dhgUit.Naam + " krijgt een niet-compatibele waarde" };
                DhStackTrace.Pop(RuntimeData.Resultaat);
                return false;
            }
            
            // On success RuntimeData.Resultaat keeps whatever value it had before this method ran.
            DhStackTrace.Pop(RuntimeData.Resultaat);
            return true;
        }

        /// <summary>
        /// Builds the full geometry of a dwelling: the 3D model from its parts, then 2D plan views
        /// and area overlays, each stage switched on or off by the top DhKozijnModuleContext.
        /// Returns the incoming DhgUitWaarde unchanged when dwelling is null.
        /// </summary>
        public static DhGeGeometrie VoerUitStramien(DhGeGeometrie DhgUitWaarde, DhInstantie dwelling)
        {
            if (dwelling != null)
            {
                // The DhCacheUserContext is disposed when this block ends, after both the 3D and
                // the 2D stage.
                using (new DhCacheUserContext())
                {
                    var dwellingGeometry = new DhGeGeometrie();
                    // With no module context on top, every stage below runs: 3D, sections and
                    // views, and dimensions.
                    var kozijnModuleContext = DhKozijnModuleContext.Top();
                    if (kozijnModuleContext == null || kozijnModuleContext.Create3D)
                    {
                        // The dwelling is updated before its parts are read, so the part lists and
                        // source geometries below come from the updated model.
                        DwellingSanitizer.UpdateDwelling(dwelling, dwelling.Model.InstantiesModel as DhInstantiesModel, dwelling.Model, dwellingGeometry);

                        // Parts are added in a fixed order: layouts, facades, common walls, roofs,
                        // balconies and finally joints; each part's ConstructionSourceGeometry is
                        // placed into dwellingGeometry by GridConstructionCreator.
                        var buildingLayers = dwelling.Typed<IBuilding>().Layouts().Instances();

                        foreach (var structureItem in buildingLayers)
                        {
                            var geom = new DhGeGeometrie();
                            if (kozijnModuleContext == null || kozijnModuleContext.Create3D)
                            {
                                geom = structureItem.GeefEigenschapWaarde<DhGeGeometrie>(Property.ConstructionSourceGeometry);
                                GridConstructionCreator.AddConstructionGeometry(dwellingGeometry, structureItem, geom, null, false);
                            }
                        }

                        var facades = dwelling.Typed<IBuilding>().Facades().Instances();

                        foreach (var structureItem in facades)
                        {
                            DhGeGeometrie geom = new DhGeGeometrie();
                            if (kozijnModuleContext == null || kozijnModuleContext.Create3D)
                            {
                                geom = structureItem.GeefEigenschapWaarde<DhGeGeometrie>(Property.ConstructionSourceGeometry);
                                // Facades and common walls pass true as the last argument, while
                                // layouts, roofs and balconies pass false; keep this flag per part
                                // type when adding parts.
                                GridConstructionCreator.AddConstructionGeometry(dwellingGeometry, structureItem, geom, null, true);
                            }
                        }

                        var facadeRooms = dwelling.Typed<IBuilding>().CommonWalls().Instances();

                        foreach (var structureItem in facadeRooms)
                        {
                            DhGeGeometrie geom = new DhGeGeometrie();
                            if (kozijnModuleContext == null || kozijnModuleContext.Create3D)
                            {
                                geom = structureItem.GeefEigenschapWaarde<DhGeGeometrie>(Property.ConstructionSourceGeometry);
                                GridConstructionCreator.AddConstructionGeometry(dwellingGeometry, structureItem, geom, null, true);
                            }
                        }

                        var roofs = dwelling.Typed<IBuilding>().Roofs().Instances();

                        foreach (var structureItem in roofs)
                        {
                            DhGeGeometrie geom = new DhGeGeometrie();
                            if (kozijnModuleContext == null || kozijnModuleContext.Create3D)
                            {
                                geom = structureItem.GeefEigenschapWaarde<DhGeGeometrie>(Property.ConstructionSourceGeometry);
                                GridConstructionCreator.AddConstructionGeometry(dwellingGeometry, structureItem, geom, null, false);
                            }
                        }

                        var balconyRooms = dwelling.Typed<IBuilding>().Balconies().Instances();

                        foreach (var structureItem in balconyRooms)
                        {
                            var geom = new DhGeGeometrie();
                            geom = structureItem.GeefEigenschapWaarde<DhGeGeometrie>(Property.ConstructionSourceGeometry);
                            GridConstructionCreator.AddConstructionGeometry(dwellingGeometry, structureItem, geom, null, false);
                        }

                        // Joints are added last, once all part geometry is already in
                        // dwellingGeometry.
                        GridConstructionCreator.AddJointGeometries(dwelling, dwelling.Model.InstantiesModel as DhInstantiesModel, dwellingGeometry);
                    } // draw basic sketch shapes on the 3d model

                    // The 2D stage also runs when only dimensions are requested; if the 3D stage
                    // was skipped it then starts from an empty dwellingGeometry.
                    if (kozijnModuleContext == null || kozijnModuleContext.CreateSectionsAndViews || kozijnModuleContext.CreateDimensions )
                    {

                        // Create2DAndAnnotation returns a different geometry object, so the
                        // variable is reassigned rather than filled.
                        dwellingGeometry = Create2DAndAnnotation(dwelling, dwellingGeometry);

                    }
                    DhgUitWaarde = dwellingGeometry; // got a geometry, assign it to the output variable
                }
            }

            return DhgUitWaarde;
        }

        /// <summary>
        /// Adds 2D plan views to a copy of dwellingGeometry: layout floor plans per storey, and the
        /// cuts of facades, common walls, roofs and balconies at each plan view level. Returns null
        /// when the module context disables sections and views.
        /// </summary>
        public static DhGeGeometrie Create2D(DhGebouwModel.Grid.TypedInstance<IBuilding> dwelling, DhGeGeometrie dwellingGeometry)
        {
            // The input is copied so dwellingGeometry itself is not altered; every plan view goes
            // into output.
            DhGeGeometrie output = dwellingGeometry.Copy() as DhGeGeometrie;
            var kozijnModuleContext = DhKozijnModuleContext.Top();

            // bepaal de doorsnedes-planviews
            var instanceIds = new List<Guid>() { StructureItem.BuildingFacades, StructureItem.BuildingCommonWalls, StructureItem.BuildingRoofs, StructureItem.BuildingBalconies };
            // Plan view requests keyed by name, each with a cut height (SnijvlakHoogte), a
            // reference height and a name; they are read through ElementAt, which enumerates the
            // dictionary for each index.
            Dictionary<string, Dh3DNaar2D5Converter.PlanViewVerzoek> snedenVanLayouts = ConstructionGeometry.GetAllPlanviewLevels(dwelling.Instance);
                        
            // Callers must handle the null; Create2DAndAnnotation checks the same flag before
            // using the result.
            if (kozijnModuleContext != null && !kozijnModuleContext.CreateSectionsAndViews)
            {
                return null;
            }
            
            // This DhGebouw is built only to obtain the storey layers of the dwelling.
            DhGebouw gebouw = new DhGebouw(dwelling.Instance);
            for (var i = 0; i < gebouw.mBuildingLayers.Count; i++)
            {
			    for (var j = 0; j < snedenVanLayouts.Count; j++)
			    {
				    // A layout is drawn in a plan view only when its storey level equals the
				    // view's reference height exactly; a layer at 3000 matches a view with
				    // ReferentieHoogte 3000, while one at 2999.9 matches no view and is not drawn.
				    if (gebouw.mBuildingLayers[i].StoreyLevel == snedenVanLayouts.ElementAt(j).Value.ReferentieHoogte)
				    {// lijst met gebouwlayers en verdiepingsect ion departments matchen.
					    var layout = dwelling.Instance.Model[gebouw.mBuildingLayers[i].LayoutId] as DhInstantie;
					    // The layout department's geometry is copied and first placed into a fresh
					    // geo2d through AddConstructionGeometry, so the plan view is cut from the
					    // placed layout rather than from its local geometry.
					    DhIndelingDeel layoutDepartment = DhConstructieDeelCreator.MaakConstructieDeel(layout, true) as DhIndelingDeel;
					    DhGeGeometrie deelGeo = (layoutDepartment.Geometrie().Copy() as DhGeGeometrie);
					     var geo2d = new DhGeGeometrie();
                        GridConstructionCreator.AddConstructionGeometry(geo2d, layout, deelGeo, null, false);
                        var deepGeometry = layoutDepartment.CreatePlanView(geo2d, snedenVanLayouts.ElementAt(j).Value.SnijvlakHoogte, snedenVanLayouts.ElementAt(j).Value.ReferentieHoogte, snedenVanLayouts.ElementAt(j).Value.Naam);
                        // The result is stored under the plan view's name, which Create2DGeometrie
                        // later matches against SnedeNaambasis to find its base drawing.
                        GridConstructionCreator.AddPlanViewLayoutGeometry(output, layout, deepGeometry, snedenVanLayouts.ElementAt(j).Value.Naam);
				    }
			    }
            }

            // Each relation lists the object ids of one part type; a missing item, or a value that
            // is not a DhRelatie, is skipped.
            foreach (var instanceId in instanceIds)
            {
                DhRelatie relatie = dwelling.Instance.Items[instanceId]?.Waarde as DhRelatie;

                if (relatie != null)
                {
                    for (var i = 0; i < relatie.Count; i++)
                    {
                        var instance = dwelling.Instance.Model[relatie[i]] as DhInstantie;
                        if (instanceId == StructureItem.BuildingFacades || instanceId == StructureItem.BuildingCommonWalls)
                        {
                            // doorsnedes
                            if (kozijnModuleContext == null || kozijnModuleContext.CreateSectionsAndViews)
                            {
                                // Facades and common walls are both built as DhBuitenGevelDeel and
                                // cut at all plan view levels in a single CreatePlanViews call.
                                DhConstructieDeel prefab = DhConstructieDeelCreator.MaakConstructieDeel(instance, true) as DhBuitenGevelDeel;
                                var facadeGeometrieDieptes = prefab.CreatePlanViews(instance, snedenVanLayouts);
                                GridConstructionCreator.AddPlanViewWallGeometry(output, instance, facadeGeometrieDieptes);
                            }
                        }
                        else if (instanceId == StructureItem.BuildingRoofs)
                        { // elevation plans of roofs
							if (kozijnModuleContext == null || kozijnModuleContext.CreateSectionsAndViews)
							{
								// The roof transformation is computed once, but the roof part is
								// rebuilt and its geometry copied for each plan view, so every cut
								// starts from unchanged geometry.
								var roofTlt = ConstructionGeometry.GetTopLevelConstructionTransformation(instance, false);
								for (var j = 0; j < snedenVanLayouts.Count; j++)
								{
									var deepGeometry = (DhConstructieDeelCreator.MaakConstructieDeel(instance, true) as DhDakVlak).Geometrie();
									 var roofPlanView = DhDakVlak.CreateRoofPlanViewsFromGeometrie(instance, deepGeometry.Copy() as DhGeGeometrie, snedenVanLayouts.ElementAt(j).Value.SnijvlakHoogte, roofTlt, snedenVanLayouts.ElementAt(j).Value.Naam);
									GridConstructionCreator.AddPlanViewRoofGeometry(output, instance, roofPlanView, null);
								}
							}
                        }
                        else if (instanceId == StructureItem.BuildingBalconies)
                        { // Balcony plans
                            // A balcony uses the z of its own transformation as the reference
                            // height for every plan view, not the view's ReferentieHoogte.
                            var referentieHoogte = ConstructionGeometry.GetTopLevelConstructionTransformation(instance, false).GeefKolommen().Last().z;
                            var dwellingSketch = new DhGeGeometrie();
                            var geom = instance.GeefEigenschapWaarde<DhGeGeometrie>(Property.ConstructionSourceGeometry);
                            // The balcony sketch is placed once with the private
                            // AddConstructionGeometry and copied for each cut, so the sketch stays
                            // intact across views.
                            AddConstructionGeometry(dwellingSketch, instance, geom, false);

                            for (var j = 0; j < snedenVanLayouts.Count; j++)
                            {
                                var deepGeometry = DhConstructieDeelCreator.MaakConstructieDeel(instance, true).CreatePlanView( dwellingSketch.Copy() as DhGeGeometrie, snedenVanLayouts.ElementAt(j).Value.SnijvlakHoogte, referentieHoogte, snedenVanLayouts.ElementAt(j).Value.Naam);
                                GridConstructionCreator.AddPlanViewLayoutGeometry(output, instance, deepGeometry);
                            }                           
                        }
				    }
                }
            }
            return output;
        }
        
        /// <summary>
        /// Analyses the rooms, builds plan views with Create2D and adds area overlays to a copy of
        /// them. When sections and views are disabled, it returns the given DhgUitWaarde, or an
        /// empty geometry when that is null.
        /// </summary>
        public static DhGeGeometrie Create2DAndAnnotation( DhInstantie dwelling, DhGeGeometrie DhgUitWaarde, List<DhRuimte> newRooms = null)
        {
            var RuimteManager = new DhRuimteManager();
            // The room manager fills the room lists (BVORuimteLijst, RuimteLijst) that
            // Create2DRuimtesEnOppervlakken reads.
            RuimteManager.AnalyseerInstantieBoom(dwelling);
            
            var output = DhgUitWaarde ?? new DhGeGeometrie();

            DhGeGeometrie dwellingGeometry = DhGebouw.Create2D(dwelling.Typed<IBuilding>(), DhgUitWaarde);

            var kozijnModuleContext = DhKozijnModuleContext.Top();
            // This is the same flag Create2D checks, so inside this branch its result is not null.
            if (kozijnModuleContext == null || kozijnModuleContext.CreateSectionsAndViews)
            {
                // dwellingGeometry keeps only the plan views, and Create2DGeometrie searches it
                // for base views by SnedeNaambasis; the overlays are added to the copy.
                output = dwellingGeometry.Copy() as DhGeGeometrie; // get a copy of the dwellingGeometry

                DhGebouw.Create2DRuimtesEnOppervlakken(dwelling, RuimteManager, dwellingGeometry, output); // create RuimteManager oppervlakken en ruimtetexts
            }
            return output;
        }

        /// <summary>
        /// Adds seven overlay passes per plan view level to DhgUitWaarde: gross floor area, room
        /// colours, net floor area, usable area, rentable area, Bouwbesluit area and freely drawn
        /// rooms.
        /// </summary>
        public static void Create2DRuimtesEnOppervlakken(DhInstantie Dwelling, DhRuimteManager ruimteManager, DhGeGeometrie Geom2D, DhGeGeometrie DhgUitWaarde)
        {
            Dictionary<string, Dh3DNaar2D5Converter.PlanViewVerzoek> snedenVanLayouts = ConstructionGeometry.GetAllPlanviewLevels(Dwelling);
            // One visualization per plan view level is created once and then mutated by each pass
            // below; any field a pass does not set keeps its value from the earlier passes.
            List<GeometrieVisualization2D> geometrieVisualizations2D = new List<GeometrieVisualization2D>();

			#region bruto-vloer-oppervlak 
            for (var i = 0; i < snedenVanLayouts.Count; i++)
            {
                // Transparantie and SchaalSet are set only here and so apply to every later pass;
                // SnedeNaam is the base name plus a pass suffix, so a view named V1 yields V1BVO,
                // V1RuimteKleurtjes, V1NVO, V1Gebruiks, V1Verhuurbaar, V1Bouwbesluit and
                // V1RuimteVrijTekenen.
                var geometrieVisualization = new GeometrieVisualization2D
                {
                    Level = snedenVanLayouts.ElementAt(i).Value.ReferentieHoogte,
                    SnedeNaambasis = snedenVanLayouts.ElementAt(i).Value.Naam,
                    SnedeNaam = snedenVanLayouts.ElementAt(i).Value.Naam + "BVO",
                    SchaalSet = new DhGeSchaalSet(true),
                    TypeGeometrie = GeometrieVisualization2D.GeometrieType.Kleur,
                    Kleur = Color.Blue,
                    Transparantie = 66,
                    TypeVanOpvragen = GeometrieVisualization2D.OpvraagType.BrutoVloerOppervlak,
                };

                geometrieVisualizations2D.Add(geometrieVisualization);
            }

            // This pass is the only one that uses BVORuimteLijst; all later passes use
            // RuimteLijst.
            var BvoGeometrie = Create2DGeometrie(Dwelling, Geom2D, ruimteManager.BVORuimteLijst, geometrieVisualizations2D);
            // Each pass merges the definitions and then appends its plan views to the output.
            DhgUitWaarde.MergeDefinities(BvoGeometrie);
            DhgUitWaarde.Snedes.AddRange(BvoGeometrie.Snedes);
            #endregion

            #region Ruimte overzicht

            foreach (var geometrieVisualization2D in geometrieVisualizations2D)
            {
                geometrieVisualization2D.TypeVanOpvragen = GeometrieVisualization2D.OpvraagType.Ruimtes;
                geometrieVisualization2D.TypeGeometrie = GeometrieVisualization2D.GeometrieType.Kleur;
                geometrieVisualization2D.Kleur = Color.Red;
                geometrieVisualization2D.SnedeNaam = geometrieVisualization2D.SnedeNaambasis + "RuimteKleurtjes";
            }

            var RoomsGeometrie = Create2DGeometrie(Dwelling, Geom2D, ruimteManager.RuimteLijst, geometrieVisualizations2D);
            DhgUitWaarde.MergeDefinities(RoomsGeometrie);
            DhgUitWaarde.Snedes.AddRange(RoomsGeometrie.Snedes);

            #endregion

			#region NVO Ruimtes

			foreach (var geometrieVisualization2D in geometrieVisualizations2D)
            {
                geometrieVisualization2D.TypeVanOpvragen = GeometrieVisualization2D.OpvraagType.NettoVloerOppervlak;
                geometrieVisualization2D.TypeGeometrie = GeometrieVisualization2D.GeometrieType.Kleur;
                geometrieVisualization2D.Kleur = Color.Yellow;
                geometrieVisualization2D.SnedeNaam = geometrieVisualization2D.SnedeNaambasis + "NVO";
            }

            var NVOGeometrie = Create2DGeometrie(Dwelling, Geom2D, ruimteManager.RuimteLijst, geometrieVisualizations2D);
            DhgUitWaarde.MergeDefinities(NVOGeometrie);
            DhgUitWaarde.Snedes.AddRange(NVOGeometrie.Snedes);

			#endregion

			#region gebruiks-vloer-oppervlak

			foreach (var geometrieVisualization2D in geometrieVisualizations2D)
            {
                geometrieVisualization2D.TypeVanOpvragen = GeometrieVisualization2D.OpvraagType.GebruiksOppervlak;
                geometrieVisualization2D.TypeGeometrie = GeometrieVisualization2D.GeometrieType.Kleur;
                geometrieVisualization2D.Kleur = Color.LightBlue;
                geometrieVisualization2D.SnedeNaam = geometrieVisualization2D.SnedeNaambasis + "Gebruiks";
            }

            var GUpGeometrie = Create2DGeometrie(Dwelling, Geom2D, ruimteManager.RuimteLijst, geometrieVisualizations2D);
            DhgUitWaarde.MergeDefinities(GUpGeometrie);
            DhgUitWaarde.Snedes.AddRange(GUpGeometrie.Snedes);

			#endregion

			#region verhuurbaar-vloer-oppervlak

			foreach (var geometrieVisualization2D in geometrieVisualizations2D)
            {
                // The rentable and Bouwbesluit passes do not set TypeGeometrie and inherit Kleur
                // from the pass before; the VrijTekenen pass must stay last, or these passes would
                // draw freely instead of in colour.
                geometrieVisualization2D.TypeVanOpvragen = GeometrieVisualization2D.OpvraagType.VerhuurbaarVloerOppervlak;
                geometrieVisualization2D.Kleur = Color.DarkBlue;
                geometrieVisualization2D.SnedeNaam = geometrieVisualization2D.SnedeNaambasis + "Verhuurbaar";
            }

            var VerhuurbaarGeometrie = Create2DGeometrie(Dwelling, Geom2D, ruimteManager.RuimteLijst, geometrieVisualizations2D);
            DhgUitWaarde.MergeDefinities(VerhuurbaarGeometrie);
            DhgUitWaarde.Snedes.AddRange(VerhuurbaarGeometrie.Snedes);

			#endregion

			#region Bouwbesluit 

			foreach (var geometrieVisualization2D in geometrieVisualizations2D)
            {
                geometrieVisualization2D.TypeVanOpvragen = GeometrieVisualization2D.OpvraagType.BouwbesluitOppervlak;
                geometrieVisualization2D.Kleur = Color.Brown;
                geometrieVisualization2D.SnedeNaam = geometrieVisualization2D.SnedeNaambasis + "Bouwbesluit";
            }

            var BBGeometrie = Create2DGeometrie(Dwelling, Geom2D, ruimteManager.RuimteLijst, geometrieVisualizations2D);
            DhgUitWaarde.MergeDefinities(BBGeometrie);
            DhgUitWaarde.Snedes.AddRange(BBGeometrie.Snedes);

			#endregion

			#region Ruimte vrij tekenen

			foreach (var geometrieVisualization2D in geometrieVisualizations2D)
            {
                geometrieVisualization2D.TypeVanOpvragen = GeometrieVisualization2D.OpvraagType.Ruimtes;
                geometrieVisualization2D.TypeGeometrie = GeometrieVisualization2D.GeometrieType.VrijTekenen;
                geometrieVisualization2D.Kleur = Color.Red;
                geometrieVisualization2D.SnedeNaam = geometrieVisualization2D.SnedeNaambasis + "RuimteVrijTekenen";
            }

            var RoomVrijTekenenGeometrie = Create2DGeometrie(Dwelling, Geom2D, ruimteManager.RuimteLijst, geometrieVisualizations2D);
            DhgUitWaarde.MergeDefinities(RoomVrijTekenenGeometrie);
            DhgUitWaarde.Snedes.AddRange(RoomVrijTekenenGeometrie.Snedes);

            #endregion

        }

        /// <summary>
        /// Builds a new geometry with one plan view per visualization, named by its SnedeNaam and
        /// tagged with its storey level, then fills it with room drawings or area overlays; only
        /// definitions are taken from GeoIn.
        /// </summary>
        public static DhGeGeometrie Create2DGeometrie(DhInstantie dwelling, DhGeGeometrie GeoIn, List<DhRuimte> Rooms, List<GeometrieVisualization2D> geometrieVisualizations2D)
        {
            var output = new DhGeGeometrie();
            output.MergeDefinities(GeoIn);
            for (var i = 0; i < geometrieVisualizations2D.Count; i++)
            {
                var geometrieVisualization2D = geometrieVisualizations2D[i];
                // haal een sn ede op of maak hem aan
                var PlanTekening = GridConstructionCreator.FindOrCreatePlanView(output, geometrieVisualization2D.SnedeNaam);
                // Level is written as text with double.ToString, which uses the current culture.
                PlanTekening.ZetInfo(DhGeCadCode.StoreyLevel, geometrieVisualization2D.Level.ToString());
               
                // A new plan view is seeded with copies of the elements of the base view named
                // SnedeNaambasis, minus dimension elements, so the overlay lies on the floor plan
                // without dimensions; without a base view it stays empty.
                if (PlanTekening.Count == 0 && PlanTekening.Count == 0)
                {
                    var Plan3 = GeoIn.Snedes.Where(x => x.SnedeNaam == geometrieVisualization2D.SnedeNaambasis).FirstOrDefault();
                    if (Plan3 != null)
                    {
                        foreach (var el3 in Plan3)
                        {
                            if (!(el3 is DhGeMaatElement))
                            {
                                DhGeElement el = el3.Copy() as DhGeElement;
                                PlanTekening.Add(el);
                            }
                        }
                    }
                } // verdiepingentekening waar nog geen bijbehorende SnedeNaam Is gevonden.

                // Room passes go to DhRuimteManager.PlanViewRooms; every other query type goes to
                // OppervlakkenAndAnnotationGeometry.
                if (geometrieVisualization2D.TypeVanOpvragen == GeometrieVisualization2D.OpvraagType.Ruimtes)
                {
                    DhRuimteManager.PlanViewRooms(dwelling, output, PlanTekening, geometrieVisualization2D.Level, Rooms, geometrieVisualization2D);
                }
                else
                {
                    OppervlakkenAndAnnotationGeometry(dwelling, output, Rooms, PlanTekening, geometrieVisualization2D.Level, geometrieVisualization2D);
                }

            }

            return output;

        }
        
        /// <summary>
        /// For each room on the given storey, picks an area by query type and draws it, either in
        /// colour with room texts or as a freely drawn placement; for usable area it draws the
        /// union of all the rooms' usable areas instead.
        /// </summary>
        public static void OppervlakkenAndAnnotationGeometry(DhInstantie dwelling, DhGeGeometrie DoelGeo, List<DhRuimte> Rooms, DhGe2DModel PlanView, double StoreyLevel, GeometrieVisualization2D geometrieVisualization)
        {
            DhGeOppervlakken Visuals = new DhGeOppervlakken();
            DhGeGeometrie VrijTekenenGeo = null;

            foreach (var ruimte in Rooms)
            {
                // Exact double comparison: only rooms whose StoreyLevel equals the plan view level
                // are drawn.
                if (ruimte.StoreyLevel == StoreyLevel)
                {
                    DhGeOppervlak vloer = null;

                    switch (geometrieVisualization.TypeVanOpvragen)
                    {
                        case GeometrieVisualization2D.OpvraagType.NettoVloerOppervlak:
                            {
                                // The list cases take the first entry and fall back to the room's
                                // Oppervlak when the list is empty; rentable area has no fallback,
                                // so a room without one is skipped.
                                vloer = ruimte.NettoVloerOppervlakken.Count > 0 ? ruimte.NettoVloerOppervlakken[0] : ruimte.Oppervlak;
                                VrijTekenenGeo = ruimte.NVOVrijtekenenGeo;
                            }

                            break;
                        case GeometrieVisualization2D.OpvraagType.BrutoVloerOppervlak:
                            {
                                vloer = ruimte.BrutoVloerOppervlak;
                                VrijTekenenGeo = ruimte.BVOVrijtekenenGeo;
                            }
                            break;
                        case GeometrieVisualization2D.OpvraagType.GebruiksOppervlak:
                            {
                                // Usable area is collected instead of assigned, so vloer stays
                                // null and nothing is drawn per room; it is drawn after the loop.
                                Visuals.Add(ruimte.GebruiksOppervlakken.Count > 0 ? ruimte.GebruiksOppervlakken[0] : ruimte.Oppervlak);
                                VrijTekenenGeo = ruimte.VrijtekenenGeo;
                            }
                            break;
                        case GeometrieVisualization2D.OpvraagType.VerhuurbaarVloerOppervlak:
                            {
                                vloer = ruimte.VerhuurbaarVloerOppervlakken.Count > 0 ? ruimte.VerhuurbaarVloerOppervlakken[0] : null;
                                VrijTekenenGeo = ruimte.VrijtekenenGeo;
                            }
                            break;
                        case GeometrieVisualization2D.OpvraagType.VloerOppervlak:
                            {
                                vloer = ruimte.VloerOppervlakken.Count > 0 ? ruimte.VloerOppervlakken[0] : ruimte.Oppervlak;
                                VrijTekenenGeo = ruimte.VrijtekenenGeo;
                            }
                            break;
                        case GeometrieVisualization2D.OpvraagType.BouwbesluitOppervlak:
                            {
                                vloer = ruimte.BouwbesluitOppervlakken.Count > 0 ? ruimte.BouwbesluitOppervlakken[0] : ruimte.Oppervlak;
                                VrijTekenenGeo = ruimte.VrijtekenenGeo;
                            }
                            break;
                        default:
                            {
                                vloer = ruimte.Oppervlak;
                                VrijTekenenGeo = ruimte.VrijtekenenGeo;
                            }
                            break;
                    }

                    // Null or empty areas are skipped.
                    if (vloer != null && !vloer.Empty)
                    {
                        switch (geometrieVisualization.TypeGeometrie)
                        {
                            case GeometrieVisualization2D.GeometrieType.VrijTekenen:
                                AddVrijTekenenOppervlak(DoelGeo, PlanView, vloer, VrijTekenenGeo, geometrieVisualization);
                                break;

                            case GeometrieVisualization2D.GeometrieType.Kleur:
                                GeometrieVisualization2D.VisualizeArea(DoelGeo, PlanView, vloer, geometrieVisualization);
                                DhRuimteGeometrie.CreateRoomTexts(DoelGeo, PlanView, ruimte, vloer);
                                break;
                        }
                    }
                }
            }
            // The collected usable areas are united, and the result is drawn only when it forms
            // exactly one area; two disconnected groups, or no rooms, draw nothing for this
            // storey.
            if (geometrieVisualization.TypeVanOpvragen == GeometrieVisualization2D.OpvraagType.GebruiksOppervlak)
            {
                var merged = DhGeOppervlak.BepaalVereniging(Visuals);
                if (merged.Count == 1)
                {
                    switch (geometrieVisualization.TypeGeometrie)
                    {
                        case GeometrieVisualization2D.GeometrieType.VrijTekenen:
                            // VrijTekenenGeo here holds the value from the last room on this
                            // storey that the loop visited.
                            AddVrijTekenenOppervlak(DoelGeo, PlanView, merged[0], VrijTekenenGeo, geometrieVisualization);
                            break;
                        case GeometrieVisualization2D.GeometrieType.Kleur:
                            GeometrieVisualization2D.VisualizeArea(DoelGeo, PlanView, merged[0], geometrieVisualization);
                            // The text is created with a null room, because the merged area
                            // belongs to no single room.
                            DhRuimteGeometrie.CreateRoomTexts(DoelGeo, PlanView,null, merged[0]);
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Places a free-drawing symbol over Area: the symbol's definitions are merged into DoelGeo
        /// and a planar placement with the symbol's code is added to the plan view. Does nothing
        /// when VrijTekenenGeo is null.
        /// </summary>
        private static void AddVrijTekenenOppervlak(DhGeGeometrie DoelGeo, DhGe2DModel snede, DhGeOppervlak Area, DhGeGeometrie VrijTekenenGeo, GeometrieVisualization geometrieVisualization)
        {
            if (VrijTekenenGeo != null)
            {
                DoelGeo.MergeDefinities(VrijTekenenGeo);

                // The symbol is taken from the plan view named "vlak" in VrijTekenenGeo.
                var i = VrijTekenenGeo.Snedes.IndexOf("vlak");
                var SnedeVlak = VrijTekenenGeo.Snedes[i]; // haal plantekening op
                string code = "";
                // When there are several model placements, the code of the last one is used.
                foreach (var el in SnedeVlak)
                {
                    if (el is DhGeModelPlaatsing)
                    {
                        code = (el as DhGeModelPlaatsing).Code;
                    }
                }
                
                DhGe2DVlakvormigePlaatsing vrijTekenenVlak = new DhGe2DVlakvormigePlaatsing(code, Area);
                // The placement takes its scale set from the visualization, which
                // Create2DRuimtesEnOppervlakken sets once for all passes.
                vrijTekenenVlak.SchaalSet = geometrieVisualization.SchaalSet;

                snede.Add(vrijTekenenVlak);

            }

        }

        /// <summary>
        /// Draws the dwelling's base grid with BasisStramienNaarGeo and returns the geometry that
        /// call produces.
        /// </summary>
        static DhGeGeometrie AddGridLines(DhGeGeometrie dwellingGeometry, DhInstantie dwelling)
        {
            dwellingGeometry = Stramien.Geometrie.ConstructiesGeoTolk.BasisStramienNaarGeo(ConstructionGeometry.GetGrid(dwelling), dwellingGeometry);

            return dwellingGeometry;
        }

        /// <summary>
        /// Appends to allJoints each joint instance referenced by the ConstructionJoints build-up
        /// items of instance. Ids that do not resolve to a DhInstantie, or that are already in the
        /// list, are skipped; only instance's own items are read.
        /// </summary>
        private static void GetAllConstructionJoints(DhInstantie instance, List<DhInstantie> allJoints)
        {
            foreach (DhItemOpbouw item in instance.GeefOpbouwItems())
            {
                if (item.ObjectId == StructureItem.ConstructionJoints && item.Relatie != null)
                {
                    for (var i = 0; i < item.Relatie.Count; i++)
                    {
                        var jointInstance = instance.Model[item.Relatie[i]] as DhInstantie;

                        if (jointInstance != null && !allJoints.Contains(jointInstance))
                        {
                            allJoints.Add(jointInstance);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Places geom into dwellingGeometry at the part's top-level position: definitions are
        /// merged, and a copy of the 3D model is transformed and appended, leaving geom as it was.
        /// Returns without change if any argument is null.
        /// </summary>
        private static void AddConstructionGeometry(DhGeGeometrie dwellingGeometry, DhInstantie structureItem, DhGeGeometrie geom, bool isFacade)
        {
            if (geom == null)
            {
                return;
            }

            if (structureItem == null)
            {
                return;
            }

            if (dwellingGeometry == null)
            {
                return;
            }

            dwellingGeometry.ModelDefinities.Merge(geom.ModelDefinities);

            // merge in the geometry part definitions
            dwellingGeometry.AfbeeldDefinities.Merge(geom.AfbeeldDefinities);
            var copy = geom.Model3D.Copy() as DhGe3DModel;

            // isFacade selects the transformation variant; Create2D passes false for balconies.
            var transformation = ConstructionGeometry.GetTopLevelConstructionTransformation(structureItem, isFacade);

            foreach (var element in copy)
            {
                // Only the copy is transformed, so geom keeps its local coordinates and can be
                // placed again.
                element.Transformeer(transformation);
            }

            dwellingGeometry.Model3D.AddRange(copy);
        }

    }

}
