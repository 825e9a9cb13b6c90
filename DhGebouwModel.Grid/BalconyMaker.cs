/*
 * Places a balcony or canopy on a building by matching the edges of a grid polygon against each
 * façade that has a grid surface. The first edge found lying in a façade plane creates one shared
 * balcony construction, which later façades reuse: its grid, dimensions, contained instance and
 * the layout it joins to are set up only once. Each matching façade gets a joint and a rectangular
 * opening. Both test methods build example polygons and then run this same path.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DhGeometrie;
using DhGeometrieBewerkingen;
using DhInvoegen;
using DhObject;
using DhStramien;
using GalreLin;


namespace DhGebouwModel.Grid
{

	/// <summary>
	/// Stateless helper: all members are static and pass state only through parameters and locals.
	/// </summary>
	public class BalconyMaker
	{
		// maak een canopy (dakje) op de opgegeven balconyPolygon

		public static void AddBalconyOrCanopy ( DhInstantie balconyInstance
		                                      , DhStramienPolygoon balconyPolygon
		                                      , DhInstantie building
		                                      , DhInstantiesModel buildingModel
		                                      , DhModel searchModel
		                                      )
		{
			// A prefab holds a physical object and a free-form instance becomes a filling, so this
			// flag picks the structure slot and whether a grid placement is set.
			bool isBalcony = true ;
			if (balconyInstance.GeefDeelObjectIds().Contains(ODKM.VrijeVorm))
			{
				isBalcony = false ;
			}
			DhInstantie balcony = null ;
			DhInstantie levelAbovebalcony = null ;
			double thickness = 0 ;
			// The balcony, the layout above it and the thickness sit outside the loop, so the
			// construction made for one façade is reused by every later façade.
			foreach (DhInstantie aFaçade in building.Typed<IBuilding>().Facades().Instances())
			{
				var grid = aFaçade.GetGridSurface() ;
				if (grid != null) // gevel met een stramien: GRID
				{
					DhGePolygoon dhwgevelGrid = grid.StramienPolygoon2DhGePolygoon() ;
					foreach (DhStramienSegment segment in balconyPolygon.Segmenten)
					{
						DhGeBasisVlakPlat pln = dhwgevelGrid.GeefBasisVlak() ;

						// Endpoints are taken into the façade plane's local frame, where z is the
						// distance off the plane.
						DhGePunt p1 = pln.TransformeerNaarLokaal(RoofMaker.StramienPunt2DhGePunt(segment.BeginPunt.Punt)) ;
						DhGePunt p2 = pln.TransformeerNaarLokaal(RoofMaker.StramienPunt2DhGePunt(segment.EindPunt.Punt)) ;

						// Only a segment whose two ends both lie within 0.001 of the façade plane
						// counts as touching this façade.
						if (Fequal(p1.z, 0, 0.001) && Fequal(p2.z, 0, 0.001))
						{
							DhStramienObject buildingGrid = building.GetGrid() ;
							DhGePunt buildingPoint1 = buildingGrid.GeefStramienPuntLokatie(segment.BeginPunt.Punt);
							DhGePunt buildingPoint2 = buildingGrid.GeefStramienPuntLokatie(segment.EindPunt.Punt);
							double totalwidth = buildingGrid.MatenX.Select(measurement => measurement.Waarde).Sum() ;
							double totalheight = buildingGrid.MatenY.Select(measurement => measurement.Waarde).Sum() ;
							DhStramienObject geveltopGrid = aFaçade.GetGrid() ;
							buildingPoint1 = pln.TransformeerNaarLokaal(buildingPoint1) ;
							buildingPoint2 = pln.TransformeerNaarLokaal(buildingPoint2) ;
							// Both ends are projected onto the façade's own grid; equal
							// projections mean the segment has no horizontal extent on this
							// façade, so it is skipped.
							DhGePunt br1 = ConstructionGeometry.CalculateProjectedPointOnGrid(buildingPoint1, geveltopGrid) ;
							DhGePunt br2=   ConstructionGeometry.CalculateProjectedPointOnGrid(buildingPoint2, geveltopGrid) ;
							//  kijk of de baklon werkelijk op deze gevel ligt!!!!
							if (!br1.Equals(br2)) // horizontale ligging afwezig
							{
								//kanten van het gat in de gevel in stramienPunt2D
								DhGePunt gatBegin =  br1.x<br2.x?br2: br1;
								// A separate point object is built from the larger-x end, so cut2
								// and cut11 come from different points.
								var p = new DhGePunt(gatBegin.x, gatBegin.y, gatBegin.z);

								// For example, with br1.x = 300 and br2.x = 900, gatBegin is br2
								// at 900 and gatEinde is br1 at 300.
								DhGePunt gatEinde = br1.x < br2.x ? br1 : br2;
								//kanten van het gat in de gevel in stramienPunt3D
								DhStramienLokatie cut1 = GridConstructionCreator.SimpleGridLocation(gatEinde);
								DhStramienLokatie cut2 = GridConstructionCreator.SimpleGridLocation(p);

								// Only the first matching segment over all façades creates and
								// configures the construction.
								if (balcony == null)
								{
									
									// Canopy is NOG NIET bestaande; maak deze wel op basis van instantie balcony in de ontwerpmap
									balcony = DhInstanceCreator.InstantiateBalconyConstruction(buildingModel, searchModel, "Balkon");
									building.AddStructureItem(StructureItem.BuildingBalconies, balcony);
									//draai om 
									if (balconyPolygon.BerekenPolygoon(buildingGrid, new DhStramienParameters()).PolygonNormal().z < 0)
									{
										// The polygon is reversed when its normal points down, so
										// the stored surface always faces upward.
										balconyPolygon = balconyPolygon.DraaiOm() ;
									}
									balcony.SetGridSurface(balconyPolygon) ;
									// The thickness is read once and used later to lower the
									// bottom edge of each façade opening.
									thickness = balconyInstance.GeefEigenschapWaarde<double>(Property.PartThickness) ;
									if (isBalcony)
									{
										DhStramienLokatie expressieY = GridConstructionCreator.SimpleGridLocation(0, 1, 0);
										// The grid placement is set only for a prefab; a free-form
										// instance gets no placement.
										balconyInstance.SetGridPlacement(new DhStramien0DPlaatsing(expressieY, eReferentiePunt.LinksOnderVoor, 0));
									}

									// The bounding box length becomes the part width and its
									// height becomes the part depth, and both fill the single cell
									// of the 2×2×1 grid below.
									DhGeometrie.DhGeBoundingBox balconyDimensions = balconyPolygon.BerekenPolygoon(buildingGrid, new DhStramienParameters()).BoundingBox ;
									balconyInstance.ZetEigenschap(Property.PartWidth, balconyDimensions.Lengte);
									balconyInstance.ZetEigenschap(Property.PartDepth, balconyDimensions.Hoogte);
									// bereken een heel simpel stramien waarin de balkon een horizontale wand is
									var balGrid = new DhStramienObject()
										{ NX = 2, NY = 2, NZ = 1 } ;
									balGrid.MatenX[0] = new DhStramienMaat() { Waarde = balconyDimensions.Lengte } ;
									balGrid.MatenY[0] = new DhStramienMaat() { Waarde = balconyDimensions.Hoogte } ;
									GridConstructionCreator.FillGridProperties(balcony, balGrid, null) ;
									// A free-form instance goes in as a filling, a prefab as a
									// physical object.
									if (!isBalcony)
									{
										balcony.AddStructureItem(StructureItem.ConstructionFillings, balconyInstance) ;
									}
									else
									{
										balcony.AddStructureItem(StructureItem.ConstructionPhysicalObjects, balconyInstance) ;
									}

									// The level is looked up only once, together with the
									// construction, and is then reused for every façade's joint.
									levelAbovebalcony = FindLayoutOnThisLevel(building, buildingGrid, balconyPolygon) ;
								} // balcony == null

								//kanten van het gat in de gevel in stramienPunt3D
								DhStramienLokatie cut11 = GridConstructionCreator.SimpleGridLocation(p);
								DhStramienLokatie cut22 = GridConstructionCreator.SimpleGridLocation(gatEinde);
								// Every matching façade gets a joint, and the same joint is
								// registered on the balcony, the façade and the level above.
								DhInstantie joint = ConstructionGeometry.GetJointInstanceWithTheseCredentials(JointCredentials.BalconyWallFloorJoint, segment, building, buildingModel, searchModel);
								balcony.AddStructureItem(StructureItem.ConstructionJoints, joint) ;
								aFaçade.AddStructureItem(StructureItem.ConstructionJoints, joint) ;
								if (levelAbovebalcony != null)
								{
									levelAbovebalcony.AddStructureItem(StructureItem.ConstructionJoints, joint) ;
								}

								//sok de lucht in met een extra pnt
								cut11.ExpressieY = $"-{ (int)thickness }" ;
								// Both points are shifted down by the thickness, cut to a whole
								// number, so the opening spans the floor depth below the edge.
								cut22.ExpressieY = $"-{ (int)thickness }" ;

								// The order end, begin, lowered begin, lowered end walks round the
								// rectangle without crossing its own edges.
								var gridLocation = new List<DhStramienLokatie> { cut1, cut2, cut11, cut22 } ;
								var vp =  DhInstanceCreator.InstantiateVideGatConstruction(buildingModel, searchModel, "balkon");
								vp.SetGridSurface(new DhStramienPolygoon(gridLocation));
								aFaçade.AddStructureItem(StructureItem.ConstructionOpenings, vp);
								// Only the first matching segment is handled per façade; the outer
								// loop then moves on to the next façade.
								break;
							}
						}
					}
				} // end if grid != null
			}
		}

		/// <summary>
		/// Returns the first layout whose name does not contain "balkon" in any case, and whose
		/// top-level transformation's last column has a z within 1e-6 of the balcony polygon's
		/// lowest z. Returns null when no layout matches.
		/// </summary>
		private static DhInstantie FindLayoutOnThisLevel ( DhInstantie building
		                                                     , DhStramienObject buildingGrid
		                                                     , DhStramienPolygoon balconyPolygon
		                                                     )
		{
			List<DhInstantie> instancesList = new List<DhInstantie>() ;
			instancesList.AddRange(building.Typed<IBuilding>().Layouts().Instances()) ;
			double zbalcony = balconyPolygon.BerekenPolygoon(buildingGrid, new DhStramienParameters())
				.BoundingBox.ZMin ;
			foreach (DhInstantie layout in instancesList)
			{
				if (!layout.Naam.ToLower().Contains("balkon")
					&& Fequal(layout.GetTopLevelConstructionTransformation(false)
						.GeefKolommen()
						.Last().z, zbalcony))
				{
					return layout ;
				}
			}
			return null ;
		}
		
		/// <summary>
		/// Test: a prefab balcony on the top grid row, between grid positions 0.6 and 0.9 in x.
		/// </summary>
		public static void TestBalcony1(InstanceDefaults defaults, DhInstantie building , DhInstantiesModel buildingModel, DhModel searchModel)
		{
			
			DhInstantie balconyInstance = defaults.BalconyPrefab.CreateInstance( buildingModel, searchModel );
			
			DhStramienObject buildingGrid = building.GetGrid() ;
			int top = buildingGrid.NY - 1 ;
			DhStramienLokatie p1 = GridConstructionCreator
				.SimpleGridLocation(0.6, top,     1) ;
			DhStramienLokatie p2 = GridConstructionCreator
				.SimpleGridLocation(0.9, top,     1) ;
			DhStramienLokatie p3 = GridConstructionCreator
				.SimpleGridLocation(0.9, top,     1) ;
			DhStramienLokatie p4 = GridConstructionCreator
				.SimpleGridLocation(0.6,  top,     1) ;
			// Two corners get a Y expression of 1200, which gives the polygon its depth.
			p3.ExpressieY = "1200" ;
			p4.ExpressieY = "1200" ;
			// The corner order p2, p1, p4, p3 fixes the winding; AddBalconyOrCanopy reverses it if
			// the normal points down.
			DhStramienPolygoon balconyPolygonIn = new DhStramienPolygoon(new List<DhStramienLokatie>() { p2, p1, p4, p3 }) ;

			DhStramienPolygoon balconyPolygon =
				RoofMaker.CorrigeerPolygoonVoorNegatieveCoordindaten(balconyPolygonIn, buildingGrid) ;
			// The polygon is corrected for negative coordinates before use; TestBalcony2 passes
			// its polygon unchanged.
			AddBalconyOrCanopy(balconyInstance, balconyPolygon, building, buildingModel, searchModel);
		}

		public static void TestBalcony2(InstanceDefaults defaults, DhInstantie building, DhInstantiesModel buildingModel, DhModel searchModel)
		{
			// A free-form instance makes isBalcony false, so this test runs the canopy path.
			DhInstantie balconyInstance = defaults.BalconyFreeform.CreateInstance( buildingModel, searchModel );
			int top = 0;
			DhStramienLokatie p1 = GridConstructionCreator
				.SimpleGridLocation(0.3, top, 1);
			DhStramienLokatie p2 = GridConstructionCreator
				.SimpleGridLocation(0.9, top, 1);
			DhStramienLokatie p3 = GridConstructionCreator
				.SimpleGridLocation(0.9, top, 1);
			DhStramienLokatie p4 = GridConstructionCreator
				.SimpleGridLocation(0.3, top, 1);
			// The unequal offsets of -500 and -1000 make the outer edge slanted rather than
			// parallel to the grid line.
			p3.ExpressieY = "-500";
			p4.ExpressieY = "-1000";
			List<DhStramienLokatie> gridLocation = new List<DhStramienLokatie>() { p4, p1, p2, p3 };

			DhStramienPolygoon balconyPolygonIn = new DhStramienPolygoon(gridLocation);
			var buildingGrid = building.GetGrid();
			DhStramienPolygoon balconyPolygon = balconyPolygonIn;
			AddBalconyOrCanopy(balconyInstance, balconyPolygon, building, buildingModel, searchModel);
		}

		/// <summary>
		/// True when |i − j| ≤ fuzz; for example, Fequal(0.0005, 0, 0.001) is true and
		/// Fequal(0.002, 0, 0.001) is false.
		/// </summary>
		private static bool Fequal(double i, double j, double fuzz = 0.000001)
		{
			if (fuzz>= Math.Abs(i-j))
			{
				return true ;
			}
			return false ;

		}

	}
}
