/*
 * Computes, for each window in a dwelling's facades and roofs, solid boxes for the side
 * obstructions and overhangs around it. It then writes those boxes into the building model as
 * obstruction and overhang instances. Update gathers wall shell layers and openings into one
 * building frame. It describes each opening with an OOWindowPosition, passes it to the two
 * generators and reconciles the results with the instances already linked to the window's
 * construction. When the static Geometrie is set, walls, windows, obstructions and overhangs are
 * also added to it in distinct colours for inspection.
 */
using DhGeometrie;
using LorsaLin;
using DhObject;
using DhGebouwModel;
using DhGebouwModel.Grid;
using System.Linq;
using GalreLin;
using System;
using System.Collections.Generic;
using System.Drawing;
using Stramien.Gevel;
using Stramien.Indeling;
using Stramien.Geometrie;

namespace Stramien.Gebouw
{
	#region DhBelemmeringOverstek
	public class DhBelemmeringOverstek
	{
		#region Constanten
		/// <summary>
		/// Size used as the depth of the two side fins built by GenerateWindowObstructions and of
		/// the overhang plate built by GenerateWindowOverhangs.
		/// </summary>
		private static double mArbitraryWidth = 100;
		#endregion

		/// <summary>
		/// Optional drawing target shared by all calls; the Draw methods only run while it is
		/// non-null.
		/// </summary>
		private static DhGeGeometrie mGeometrie = null;

		public static DhGeGeometrie Geometrie
		{
			set { mGeometrie = value; }
			get { return mGeometrie; }
		}

		/// <summary>
		/// Rebuilds the obstruction and overhang instances of every qualifying opening of Dwelling;
		/// buildingModel receives the location changes and new or removed instances, and
		/// searchModel is passed on when new instances are created.
		/// </summary>
		public static void Update(DhInstantie Dwelling, DhGebouwModel.DhInstantiesModel buildingModel, DhObject.DhModel searchModel)
		{
			var context = DhUpdateContext.Top();
			// Only an active update context can switch this off; without a context the update
			// always runs.
			if (context != null && !context.CreateBelemmeringAndOverstek) return;

			IEnumerable<ITypedInstance<IConstruction>> allConstructions = Dwelling.Typed<IBuilding>().Facades();
            List<DhConstructieDeel> constructions = new List<DhConstructieDeel>();
			foreach (ITypedInstance<IConstruction> construction in allConstructions.ToList())
			{
                DhConstructieDeel constructionDeel = DhConstructieDeelCreator.MaakConstructieDeel(construction.Instance, true);
                constructions.Add(constructionDeel);
			}

			// Roofs are added to the same list as facades, so their layers also count as walls and
			// their openings as windows.
			foreach (ITypedInstance<IRoofConstruction> roof in Dwelling.Typed<IBuilding>().Roofs().ToList())
			{
                DhConstructieDeel constructionDeel = DhConstructieDeelCreator.MaakConstructieDeel(roof.Instance, true);
                constructions.Add(constructionDeel);
            }

			List<DhGe2DElement> outsideWalls = new List<DhGe2DElement>();
			var windows = new List<(DhGe2DElement PositionInBuilding, DhInstantie ConstructionInstance)>();

			foreach (DhConstructieDeel constructionDeel in constructions)
			{
				constructionDeel.CorrigeerVormAanDeHandVanKnooplijnen();
				// Facade parts get a quarter-turn rotation about X before the construction's
				// transform, combined as objectToStandardTransform * local; roof parts use the
				// construction transform alone.
				DhGeTransformatie local = ConstructionGeometry.GetTopLevelConstructionTransformation(constructionDeel.Instantie, constructionDeel is DhBuitenGevelDeel);
				var objectToStandardTransform = new DhGeTransformatie();
				if (constructionDeel is DhBuitenGevelDeel)
				{
					objectToStandardTransform.RoteerX(Math.PI / 2);
				}

                var constructionWallJoineryLayers = constructionDeel.SchilVullingen;

                DhGeHoogteInfo hoogteInfo = null;
                foreach (var wallJoineryLayer in constructionWallJoineryLayers)
				{
					double dikte = wallJoineryLayer.SchilDikte;
					// Height info is built from SchilUitlijning − SchilDikte and SchilDikte; for
					// example, alignment 300 and thickness 100 give 200 and 100. hoogteInfo keeps
					// the last layer's value for the opening loop below.
					hoogteInfo = new DhGeHoogteInfo(wallJoineryLayer.SchilUitlijning - dikte, dikte);
					DhGe2DElement wallLayerLocation = new DhGe2DElement(wallJoineryLayer.Oppervlak.Copy() as DhGeOppervlak);
					wallLayerLocation.HoogteInfo = new DhGeHoogteInfo(hoogteInfo);
					wallLayerLocation.Transformeer(objectToStandardTransform * local);
					outsideWalls.Add(wallLayerLocation);
				}

                foreach (var constructionObject in constructionDeel.GatVullingen)
				{
					string type = constructionObject.Categorie;
					// Openings of these categories get no obstructions or overhangs; all other
					// categories are treated as windows.
					if (type == "loggia" ||
						type == "trapgat" ||
						type == "balkon" ||
						type == "dakdoorvoer" ||
						type == "dakkapel")
					{
					}
					else
					{
						DhGe2DElement gatVullingLocation = new DhGe2DElement(constructionObject.Oppervlak.Copy() as DhGeOppervlak);
						gatVullingLocation.Transformeer(objectToStandardTransform * local);
						// The opening takes the height info of the last shell layer of the same
						// part, so it gets that layer's depth.
						gatVullingLocation.HoogteInfo = new DhGeHoogteInfo(hoogteInfo);
						windows.Add((gatVullingLocation, constructionObject.ConstructieInstantie));
					}

				}
			}

			if (mGeometrie != null)
			{
				DrawOutsideWalls(outsideWalls);
			}
			// This loop only builds transforms and stores nothing.
			foreach (DhConstructieDeel constructionDeel in constructions)
			{
				var objectToStandardTransform = new DhGeTransformatie();
				if (constructionDeel is DhBuitenGevelDeel)
				{
					objectToStandardTransform.Spiegel(DhGeRichting.YAs());
					objectToStandardTransform.RoteerX(-Math.PI / 2);
				}
				DhGeTransformatie local = ConstructionGeometry.GetTopLevelConstructionTransformation(constructionDeel.Instantie, constructionDeel is DhBuitenGevelDeel);
			}

			foreach (var window in windows)
			{
				if (mGeometrie != null)
				{
					DrawWindow(window.PositionInBuilding, window.ConstructionInstance.ObjectId);
				}
				OOWindowPosition position = new OOWindowPosition(window.PositionInBuilding);
				// Existing instances are reused by index, so the generated boxes overwrite earlier
				// ones in list order.
				List<ITypedInstance<IObstructionPhenomenon>> existingObstructions = window.ConstructionInstance.Typed<IConstruction>().Obstructions();
				DhGeElementen obstructions = GenerateWindowObstructions(position, outsideWalls);
				if (mGeometrie != null)
				{
					DrawObstructions(obstructions, window.ConstructionInstance.ObjectId);
				}

				// Reconciles by position; for example, 2 new boxes and 3 existing instances move
				// the first two and delete the third, while 3 new boxes and 1 existing moves one
				// and creates two.
				for (int i = 0; i < obstructions.Count; ++i)
				{
					if (i < existingObstructions.Count)
					{
						buildingModel.WijzigInstantieLokatie(existingObstructions[i].Instance.ObjectId, obstructions[i]);
					}
					else
					{
						DhInstantie obstructionInstance = DhInstanceCreator.InstantiateObstruction(buildingModel, searchModel);
						InstanceTree.AddStructureItem(window.ConstructionInstance, StructureItem.ConstructionObstructions, obstructionInstance);
						buildingModel.WijzigInstantieLokatie(obstructionInstance.ObjectId, obstructions[i]);
					}
				}
                for (int i = obstructions.Count; i < existingObstructions.Count; ++i)
                {
                    // Each surplus instance is unlinked from the window's construction before it
                    // is deleted.
                    buildingModel.OntkoppelInstantie(existingObstructions[i].Instance.ObjectId, StructureItem.ConstructionObstructions, window.ConstructionInstance.ObjectId);
                    buildingModel.VerwijderInstantie(existingObstructions[i].Instance.ObjectId);
                }

                List<ITypedInstance<IOverhangPhenomenon>> existingOverhangs = window.ConstructionInstance.Typed<IConstruction>().Overhangs();
                // Overhangs follow the same reuse, create and delete pattern as the obstructions
                // above.
                DhGeElementen overhangs = GenerateWindowOverhangs(position, outsideWalls);
                if (mGeometrie != null)
                {
                    DrawOverhangs(overhangs, window.ConstructionInstance.ObjectId);
                }
                for (int i = 0; i < overhangs.Count; ++i)
                {
                    if (i < existingOverhangs.Count)
                    {
                        buildingModel.WijzigInstantieLokatie(existingOverhangs[i].Instance.ObjectId, overhangs[i]);
                    }
                    else
                    {
                        DhInstantie overhangInstance = DhInstanceCreator.InstantiateOverhang(buildingModel, searchModel);
                        InstanceTree.AddStructureItem(window.ConstructionInstance, StructureItem.ConstructionOverhangs, overhangInstance);
                        buildingModel.WijzigInstantieLokatie(overhangInstance.ObjectId, overhangs[i]);
                    }
                }
                for (int i = overhangs.Count; i < existingOverhangs.Count; ++i)
                {
                    buildingModel.OntkoppelInstantie(existingOverhangs[i].Instance.ObjectId, StructureItem.ConstructionOverhangs, window.ConstructionInstance.ObjectId);
                    buildingModel.VerwijderInstantie(existingOverhangs[i].Instance.ObjectId);
                }
            }
		}

		/// <summary>
		/// Builds, in the window's standard frame, two fixed-depth side fins at the opening's
		/// x-extremes plus extruded pieces of the walls that remain after five plane cuts. The
		/// result is returned in building coordinates.
		/// </summary>
		private static DhGeElementen GenerateWindowObstructions(OOWindowPosition WindowPosition, List<DhGe2DElement> OutsideWalls)
		{
			DhGeElementen obstructions = new DhGe3DModel();
			// Openings without a horizontal normal component get an empty set, so Update removes
			// all of their existing obstructions.
			if (WindowPosition.IsHorizontal) return obstructions;

			var walls = new DhGe3DModel();

			// Walls are copied before transforming so the shared OutsideWalls list stays in
			// building coordinates for the next window.
			foreach (var ow in OutsideWalls)
			{
				DhGe2DElement dup = ow.Copy() as DhGe2DElement;
				dup.Transformeer(WindowPosition.TransToStandard);
				walls.Add(dup);
			}

			// The right fin starts at ROV, runs mArbitraryWidth along +X and spans the opening's
			// height and depth edges; the left fin mirrors it from LOV along −X.
			DhGe3DElement obstruction1 = new DhGe3DElement(WindowPosition.ROV, mArbitraryWidth * DhGeRichting.XAs(), new DhGeRichting(WindowPosition.ROV, WindowPosition.RBV), new DhGeRichting(WindowPosition.ROV, WindowPosition.ROA));
			obstructions.Add(obstruction1);
			DhGe3DElement obstruction2 = new DhGe3DElement(WindowPosition.LOV, -mArbitraryWidth * DhGeRichting.XAs(), new DhGeRichting(WindowPosition.LOV, WindowPosition.LBV), new DhGeRichting(WindowPosition.LOV, WindowPosition.LOA));
			obstructions.Add(obstruction2);

			// The walls are cut in sequence by horizontal planes through RBA and RBV, a plane
			// facing −Y through RBV, and two vertical planes through LOV and ROV. The last two are
			// built from the horizontal projections of the opening's diagonals.
			DhGeBasisVlakPlat bvPlat1 = new DhGeBasisVlakPlat(DhGeRichting.ZAs(), WindowPosition.RBA);
			DhGeElementen walls1 = walls.KapAf(bvPlat1);

			DhGeBasisVlakPlat bvPlat2 = new DhGeBasisVlakPlat(-DhGeRichting.ZAs(), WindowPosition.RBV);
			DhGeElementen walls2 = walls1.KapAf(bvPlat2);

			DhGeBasisVlakPlat bvPlat3 = new DhGeBasisVlakPlat(-DhGeRichting.YAs(), WindowPosition.RBV);
			DhGeElementen walls3 = walls2.KapAf(bvPlat3);

			DhGeBasisVlakPlat bvPlat4 = new DhGeBasisVlakPlat(new DhGeRichting(WindowPosition.LOV, WindowPosition.RBV) { z = 0 }, DhGeRichting.ZAs(), WindowPosition.LOV);
			DhGeElementen walls4 = walls3.KapAf(bvPlat4);
			var richtingVlak5 = new DhGeRichting(WindowPosition.ROV, WindowPosition.LBV);
			richtingVlak5.z = 0;
			DhGeBasisVlakPlat bvPlat5 = new DhGeBasisVlakPlat(-richtingVlak5, DhGeRichting.ZAs(), WindowPosition.ROV);
			foreach (DhGe2DElement ow in walls4.KapAf(bvPlat5))
			{
				// Each remaining wall piece is extruded with its own layer height info, and only
				// the first extrusion result is kept.
				var espw = ow.MaakExtrusie(ow.HoogteInfo.ReferentieHoogte, ow.HoogteInfo.ElementHoogte);
				obstructions.Add(espw[0]);
			}

			// The fin corners are already in the standard frame, so a single transform takes fins
			// and wall pieces back to building coordinates.
			obstructions.Transformeer(WindowPosition.TransFromStandard);
			return obstructions;
		}

		/// <summary>
		/// Builds one plate over the opening's top edge and extruded wall pieces left after five
		/// plane cuts, all in the window's standard frame, then returns them in building
		/// coordinates; horizontal openings get none.
		/// </summary>
		private static DhGeElementen GenerateWindowOverhangs(OOWindowPosition WindowPosition, List<DhGe2DElement> OutsideWalls)
		{
			DhGeElementen overhangs = new DhGe3DModel();
			if (WindowPosition.IsHorizontal) return overhangs;

			var walls = new DhGe3DModel();

			foreach (var ow in OutsideWalls)
			{
				DhGe2DElement dup = ow.Copy() as DhGe2DElement;
				dup.Transformeer(WindowPosition.TransToStandard);
				walls.Add(dup);
			}

			// The plate depth direction is the normalized ROV→ROA edge scaled to mArbitraryWidth;
			// for example, an edge of length 0.3 becomes a vector of length 100.
			var buitenRichting = new DhGeRichting(WindowPosition.ROV, WindowPosition.ROA);
			buitenRichting.Normaliseer();
			DhGeRichting normaal = mArbitraryWidth * buitenRichting;
			DhGe3DElement overhang1 = new DhGe3DElement(WindowPosition.ROA, new DhGeRichting(WindowPosition.ROA, WindowPosition.LOA), new DhGeRichting(WindowPosition.ROA, WindowPosition.RBA), normaal);
			overhangs.Add(overhang1);
			// Cut planes are set at RBA facing down, at LBV and RBV bounding x, at RBV facing −Y,
			// and through LOV along the opening's left edge.
			DhGeBasisVlakPlat bvPlat1 = new DhGeBasisVlakPlat(-DhGeRichting.ZAs(), WindowPosition.RBA);
			DhGeElementen walls1 = walls.KapAf(bvPlat1);
			DhGeBasisVlakPlat bvPlat2 = new DhGeBasisVlakPlat(-DhGeRichting.XAs(), WindowPosition.LBV);
			DhGeElementen walls2 = walls1.KapAf(bvPlat2);
			DhGeBasisVlakPlat bvPlat3 = new DhGeBasisVlakPlat(DhGeRichting.XAs(), WindowPosition.RBV);
			DhGeElementen walls3 = walls2.KapAf(bvPlat3);
			DhGeBasisVlakPlat bvPlat4 = new DhGeBasisVlakPlat(-DhGeRichting.YAs(), WindowPosition.RBV);
			DhGeElementen walls4 = walls3.KapAf(bvPlat4);
			DhGeBasisVlakPlat bvPlat5 = new DhGeBasisVlakPlat(-new DhGeRichting(WindowPosition.LOV, WindowPosition.LBV), DhGeRichting.XAs(), WindowPosition.LOV);
			foreach (DhGe2DElement ow in walls4.KapAf(bvPlat5))
			{
				var espw = ow.MaakExtrusie(ow.HoogteInfo.ReferentieHoogte, ow.HoogteInfo.ElementHoogte);
				overhangs.Add(espw[0]);
			}

			overhangs.Transformeer(WindowPosition.TransFromStandard);
			return overhangs;
		}

		/// <summary>
		/// Gives all walls one new yellow style and a fixed scale set, then adds the same element
		/// objects to the drawing model.
		/// </summary>
		private static void DrawOutsideWalls(List<DhGe2DElement> OutsideWalls)
		{
			DhGeSchaalSet ss = new DhGeSchaalSet(false);
			ss[0] = true;
			ss[1] = true;
			ss[4] = true;
			ss[5] = true;
			// Toevoegen van tekenstijl:
			DhGeTekenStijl tekenStijl = new DhGeTekenStijl();
			tekenStijl.VlakStijl = new DhGeVlakStijl();
			tekenStijl.VlakStijl.Add(new DhGeVlakMassief(Color.Yellow, new DhGeSchaalSet(true)));
			mGeometrie.AfbeeldDefinities.Add(tekenStijl);
			foreach (var ow in OutsideWalls)
			{
				ow.SchaalSet = ss;
				ow.StijlObjectId = tekenStijl.ObjectId;
			}

			mGeometrie.Model3D.AddRange(OutsideWalls);
		}

		/// <summary>
		/// Cached across calls so the blue window style is added to the drawing's definitions only
		/// once.
		/// </summary>
		private static DhGeTekenStijl mWindowTekenStijl = null;

		private static void DrawWindow(DhGeElement Window, Guid KoppelId)
		{
			if (mWindowTekenStijl == null)
			{
				mWindowTekenStijl = new DhGeTekenStijl();
				mWindowTekenStijl.VlakStijl = new DhGeVlakStijl();
				mWindowTekenStijl.VlakStijl.Add(new DhGeVlakMassief(Color.Blue, new DhGeSchaalSet(true)));
				mGeometrie.AfbeeldDefinities.Add(mWindowTekenStijl);
			}

			// KoppelId ties the drawn shape to the window's construction instance.
			Window.KoppelId = new DhGeObjectId(KoppelId);
			Window.StijlObjectId = mWindowTekenStijl.ObjectId;
			var SchaalSet = new DhGeSchaalSet(false);
			SchaalSet[0] = SchaalSet[2] = SchaalSet[4] = SchaalSet[6] = true;
			Window.SchaalSet = SchaalSet;
			mGeometrie.Model3D.Add(Window);
		}

		/// <summary>
		/// Each call adds a new red style definition; DrawOverhangs does the same with green.
		/// </summary>
		private static void DrawObstructions(DhGeElementen Obstructions, Guid KoppelId)
		{
			DhGeSchaalSet ss = new DhGeSchaalSet(false);
			ss[0] = true; ss[3] = true; ss[5] = true; ss[6] = true;
			DhGeTekenStijl tekenStijl = new DhGeTekenStijl();
			tekenStijl.VlakStijl = new DhGeVlakStijl();
			tekenStijl.VlakStijl.Add(new DhGeVlakMassief(Color.Red, new DhGeSchaalSet(true)));
			mGeometrie.AfbeeldDefinities.Add(tekenStijl);

			foreach (var obstruction in Obstructions)
			{
				obstruction.KoppelId = new DhGeObjectId(KoppelId);
				obstruction.SchaalSet = ss;
				obstruction.StijlObjectId = tekenStijl.ObjectId;
			}

			mGeometrie.Model3D.AddRange(Obstructions);
		}

		private static void DrawOverhangs(DhGeElementen Overhangs, Guid KoppelId)
		{
			DhGeSchaalSet ss = new DhGeSchaalSet(false);
			ss[0] = true; ss[3] = true; ss[5] = true; ss[6] = true;
			DhGeTekenStijl tekenStijl = new DhGeTekenStijl();
			tekenStijl.VlakStijl = new DhGeVlakStijl();
			tekenStijl.VlakStijl.Add(new DhGeVlakMassief(Color.Green, new DhGeSchaalSet(true)));
			mGeometrie.AfbeeldDefinities.Add(tekenStijl);

			foreach (var overhang in Overhangs)
			{
				overhang.KoppelId = new DhGeObjectId(KoppelId);
				overhang.SchaalSet = ss;
				overhang.StijlObjectId = tekenStijl.ObjectId;
			}

			mGeometrie.Model3D.AddRange(Overhangs);
		}
	}
	#endregion

	#region OOWindowPosition
	/// <summary>
	/// Eight corner points of the opening's box in the window's standard frame, plus the transforms
	/// into and out of that frame.
	/// </summary>
	class OOWindowPosition
	{
		public DhGePunt LOV;
		public DhGePunt ROV;
		public DhGePunt LBV;
		public DhGePunt RBV;
		public DhGePunt LOA;
		public DhGePunt ROA;
		public DhGePunt LBA;
		public DhGePunt RBA;

		public DhGeTransformatie TransFromStandard;
		public DhGeTransformatie TransToStandard;

		/// <summary>
		/// Set when the opening's normal has no horizontal component; the points and transforms are
		/// then left unset.
		/// </summary>
		public bool IsHorizontal;

		public OOWindowPosition(DhGe2DElement Window)
		{
			IsHorizontal = false;

			// The frame origin is the outline's start point in global coordinates, moved along the
			// plane normal by ReferentieHoogte.
			DhGePunt OmhuldendVoorPunt = ((DhGePolylijn)Window.Oppervlak.Buitenkant).GeefStartPunt();
			OmhuldendVoorPunt = Window.Oppervlak.BasisVlak.TransformeerNaarGlobaal(OmhuldendVoorPunt);

			DhGeRichting NormaalRichting = Window.Oppervlak.BasisVlak.GeefNormaal(OmhuldendVoorPunt).Copy() as DhGeRichting;
			OmhuldendVoorPunt += Window.HoogteInfo.ReferentieHoogte * NormaalRichting;
			NormaalRichting.z = 0;
			// Removing z and comparing the squared length against the angle tolerance squared
			// detects flat openings such as roof windows.
			if (NormaalRichting.Lengte2() < DhGeRichting.HoekTolerantie2)
			{
				IsHorizontal = true;
				return;
			}

			NormaalRichting.Normaliseer();
			DhGeRichting SpiegelInvVerklaringsRichting = NormaalRichting.UitProduct(DhGeRichting.ZAs());

			// The frame axes are the horizontal normal crossed with Z, the horizontal normal
			// itself, and Z; TransToStandard is its inverse.
			TransFromStandard = new DhGeTransformatie(SpiegelInvVerklaringsRichting, NormaalRichting, DhGeRichting.ZAs(), OmhuldendVoorPunt);
			TransToStandard = TransFromStandard.Inverteer();

			DhGe2DElement S_Opening = Window.Copy() as DhGe2DElement;
			S_Opening.Transformeer(TransToStandard);

			double VoorZMin = Window.HoogteInfo.ReferentieHoogte;
			double VoorZMax = Window.HoogteInfo.ReferentieHoogte + Window.HoogteInfo.ElementHoogte;
			DhGePolylijn Openingspol = ((DhGePolylijn)S_Opening.Oppervlak.Buitenkant);
			// The box corners are the outline's bounding box in the plane, raised along the
			// plane's local z to ReferentieHoogte and to ReferentieHoogte + ElementHoogte.
			DhGeBoundingBox Opening = new DhGeBoundingBox(Openingspol.PolylijnPunten);

			DhGePunt V01 = Opening.LinksOnderVoor + new DhGePunt(0, 0, VoorZMin);
			DhGePunt V02 = Opening.LinksOnderVoor + new DhGePunt(0, 0, VoorZMax);
			DhGePunt V03 = Opening.RechtsOnderVoor + new DhGePunt(0, 0, VoorZMin);
			DhGePunt V04 = Opening.RechtsOnderVoor + new DhGePunt(0, 0, VoorZMax);
			DhGePunt V05 = Opening.LinksBovenVoor + new DhGePunt(0, 0, VoorZMin);
			DhGePunt V06 = Opening.LinksBovenVoor + new DhGePunt(0, 0, VoorZMax);
			DhGePunt V07 = Opening.RechtsBovenVoor + new DhGePunt(0, 0, VoorZMin);
			DhGePunt V08 = Opening.RechtsBovenVoor + new DhGePunt(0, 0, VoorZMax);

			// The corners are mapped out of the plane's local coordinates into the standard frame;
			// the pairing of V points to names is then checked by the swaps below.
			LOV = S_Opening.Oppervlak.BasisVlak.TransformeerNaarGlobaal(V01);
			LOA = S_Opening.Oppervlak.BasisVlak.TransformeerNaarGlobaal(V05);
			ROV = S_Opening.Oppervlak.BasisVlak.TransformeerNaarGlobaal(V03);
			ROA = S_Opening.Oppervlak.BasisVlak.TransformeerNaarGlobaal(V07);
			LBV = S_Opening.Oppervlak.BasisVlak.TransformeerNaarGlobaal(V02);
			LBA = S_Opening.Oppervlak.BasisVlak.TransformeerNaarGlobaal(V06);
			RBV = S_Opening.Oppervlak.BasisVlak.TransformeerNaarGlobaal(V04);
			RBA = S_Opening.Oppervlak.BasisVlak.TransformeerNaarGlobaal(V08);

			// Each swap exchanges two whole faces, so afterwards LOV has x no greater than ROV, y
			// no greater than LBV and z no greater than LOA, and the box stays consistent.
			if (LOV.x > ROV.x)
			{
				DhGePunt mem;

				mem = LOV; LOV = ROV; ROV = mem;
				mem = LOA; LOA = ROA; ROA = mem;
				mem = LBV; LBV = RBV; RBV = mem;
				mem = LBA; LBA = RBA; RBA = mem;
			}
			if (LOV.y > LBV.y)
			{
				DhGePunt mem;

				mem = LOV; LOV = LBV; LBV = mem;
				mem = LOA; LOA = LBA; LBA = mem;
				mem = ROV; ROV = RBV; RBV = mem;
				mem = ROA; ROA = RBA; RBA = mem;
			}
			if (LOV.z > LOA.z)
			{
				DhGePunt mem;

				mem = LOV; LOV = LOA; LOA = mem;
				mem = LBV; LBV = LBA; LBA = mem;
				mem = ROV; ROV = ROA; ROA = mem;
				mem = RBV; RBV = RBA; RBA = mem;
			}
		}
	}
	#endregion
}
