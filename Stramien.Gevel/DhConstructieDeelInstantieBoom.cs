/*
 * Builds and reads instance trees for construction parts laid out on a grid. The static side
 * starts at MaakGevelBoom, which creates a floor, roof, interior wall or facade layout instance
 * from a DhGevelDeelStramien. It picks one main 2D placement as the construction filling and tags
 * its VullingCategorie with "HoofdMaterialisatie", so that Verwerk2DPlaatsingen skips it when it
 * turns the other 2D placements into openings. Verwerk0DPlaatsingen then adds chimneys and loose
 * parts. The instance side runs the opposite way: the constructor reads the slope and calls
 * Analyseer, which walks the part's instance and fills the shell, opening, loose-placement and
 * joint-line lists of the DhConstructieDeel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LorsaLin;
using DhDaken;
using DorviNo;
using DhGebouwModel;
using DhGebouwModel.Grid;
using DhGeometrie;
using DhInvoegen;
using DhObject;
using DhStramien;
using GalreLin;
using ConstructiesGeoTolk = Stramien.Geometrie.ConstructiesGeoTolk;

namespace Stramien.Gevel

{
	/// <summary>
	/// Each instance analyses one DhConstructieDeel once, in its constructor, and keeps the slope
	/// and surface found. The static members work without an instance and only build instance
	/// trees.
	/// </summary>
	public class DhConstructieDeelInstantieBoom
	{
		private DhConstructieDeel mConstructieDeel;
		/// <summary>
		/// Analyseer sets this only when the part's instance has a grid parent and its class is
		/// DhOpening. Otherwise it stays null unless a caller assigns it through Oppervlak.
		/// </summary>
		private DhGeOppervlak mOppervlak;
		/// <summary>
		/// Starts from the instance's "hellingshoek" property, or 0.0 when that is absent.
		/// AnalyseerBuitenKozijnMetFrame turns a 0 into 45 the first time it meets a dormer and
		/// writes the value into that dormer.
		/// </summary>
		private double mHellingshoek;

		/// <summary>
		/// Leaves every field empty and runs no analysis, so such an object has no part to work on.
		/// </summary>
		private DhConstructieDeelInstantieBoom() {
			mConstructieDeel = null;
			mHellingshoek = 0.0;
			mOppervlak = null;
		}

		public DhConstructieDeelInstantieBoom(DhConstructieDeel _ConstructieDeel) {
			mConstructieDeel = _ConstructieDeel;
			mHellingshoek = 0;
			// The default of 0.0 applies when the instance has no "hellingshoek" value, and this
			// assignment replaces the 0 set just above.
			mHellingshoek = _ConstructieDeel.Instantie.GeefEigenschapWaarde("hellingshoek", 0.0);
			mOppervlak = null;
			// Analyseer runs inside a DhGePuntTolerantieOverride(0.05) object, which is disposed
			// when Analyseer returns or throws.
			using (new DhGePuntTolerantieOverride(0.05))
			{
				Analyseer();
			}
		}
		
		/// <summary>
		/// Read-only from outside, but analysis of a dormer can change it from 0 to 45 while the
		/// constructor is still running.
		/// </summary>
		public double Hellingshoek { get => mHellingshoek; }

		/// <summary>
		/// The setter lets a caller replace the surface that Analyseer found, or supply one when
		/// Analyseer left it null.
		/// </summary>
		public DhGeOppervlak Oppervlak {
			get => mOppervlak;
			set => mOppervlak = value;
		}

		/// <summary>
		/// Creates the layout instance, attaches one main filling, optionally copies position
		/// properties from a construction it replaces, and then inserts 2D placements before 0D
		/// ones. The kind is chosen in the order IsVloer, IsDak, IsBinnenMuur, else facade, so a
		/// part flagged both floor and roof is built as a floor.
		/// </summary>
		public static DhInstantie MaakGevelBoom(DhInstantiesModel buildingModel, DhModel searchModel,
			DhInstantie buildingInstance, DhGevelDeelStramien GevelDeelStra, DhInstantie oldToReplaceConstruction = null) {
			DhIndelingStramien stramienIndelingStramien = GevelDeelStra.Stramien;
			DhInstantie instantieVanGeneratedLayout = null;
			DhInstantie constructie = null;
			// Each branch below repeats the same three steps: create a layout of its kind, find
			// the main placement, and instantiate its Wuid or a default part.
			if (GevelDeelStra.IsVloer)
			{
				instantieVanGeneratedLayout = DhInstanceCreator.InstantiateFloorConstruction(buildingModel,
					searchModel, "Vloer");
				// Copies the base grid into the new layout, so later grid surfaces and placements
				// are read against that grid.
				instantieVanGeneratedLayout.FillGridProperties(stramienIndelingStramien.BasisStramien);

				// Floor placements are matched with Contains, so any category holding "vloer"
				// counts. The query is deferred, so Count() and the foreach below each run the
				// filter again.
				var alleVloerPlaatsingen = stramienIndelingStramien.Plaatsingen2D.Where(plaatsing => plaatsing.VullingCategorie.ToLower().Contains("vloer"));

				// The same predicate as the list above, so this is the first floor placement. It
				// stays the choice when only one floor placement exists or none of them lies on
				// the grid's bounding box.
				var hoofdVloerPlaatsing = stramienIndelingStramien.Plaatsingen2D.FirstOrDefault(plaatsing => plaatsing.VullingCategorie.ToLower().Contains("vloer"));

				// Picks the grid boundary placement if possible, else picks first vloer placement
				if (alleVloerPlaatsingen.Count() > 1)
				{
					// Bounding box of every construction in the base grid. Its two corners give
					// the only x and y values a main placement may use.
					var boundingBoxVanStramien = stramienIndelingStramien.BasisStramien.BepaalStramienBoundingBox(
						stramienIndelingStramien.BasisStramien.AlleConstructies);
					var stramienPunt1 = new DhStramienPunt(boundingBoxVanStramien.XMin, boundingBoxVanStramien.YMin, 0);
					var stramienPunt2 = new DhStramienPunt(boundingBoxVanStramien.XMax, boundingBoxVanStramien.YMax, 0);

					foreach (var plaatsing in alleVloerPlaatsingen)
					{
						// Exact double equality, and each coordinate only has to equal one of the
						// two corner values. With a box from (0,0) to (10,5), both Van (0,0) to
						// Tot (10,5) and Van (0,5) to Tot (10,0) qualify. There is no break, so
						// the last match wins.
						if ((plaatsing.Van.x == stramienPunt1.x || plaatsing.Van.x == stramienPunt2.x) &&
							   (plaatsing.Van.y == stramienPunt1.y || plaatsing.Van.y == stramienPunt2.y) &&
							   (plaatsing.Tot.x == stramienPunt1.x || plaatsing.Tot.x == stramienPunt2.x) &&
							   (plaatsing.Tot.y == stramienPunt1.y || plaatsing.Tot.y == stramienPunt2.y))
						{
							hoofdVloerPlaatsing = plaatsing;
						}
					}
				}
				// When no floor placement exists at all, nothing is tagged and the default floor
				// is used.
				if (hoofdVloerPlaatsing != null)
				{
					// Changes the placement in the shared stramien itself. Verwerk2DPlaatsingen
					// skips any category that contains "hoofdmaterialisatie" in lower case, so
					// this one becomes the layout's filling instead of a separate opening. Calling
					// this again on the same stramien appends the tag a second time.
					hoofdVloerPlaatsing.VullingCategorie += "HoofdMaterialisatie";
				}
				// A missing placement or an empty Wuid both fall back to the built-in default
				// floor.
				constructie = string.IsNullOrEmpty(hoofdVloerPlaatsing?.Wuid) ?
					MaakDefaultVloer(buildingModel) : InstantiateBuildingPart(buildingModel, hoofdVloerPlaatsing.Wuid);
			}
			else if (GevelDeelStra.IsDak)
			{
				instantieVanGeneratedLayout =
					DhInstanceCreator.InstantiateRoofConstruction(buildingModel, searchModel, "Dak");
				instantieVanGeneratedLayout.FillGridProperties(stramienIndelingStramien.BasisStramien);

				// Unlike the floor case, roof categories must equal "schil dak" or "dak" exactly,
				// ignoring case. For example, "Dak" matches but "dak links" does not.
				var alleDakPlaatsingen = stramienIndelingStramien.Plaatsingen2D.Where(plaatsing => plaatsing.VullingCategorie.ToLower() == "schil dak" ||
																				plaatsing.VullingCategorie.ToLower() == "dak");

				// The first roof placement stays the main one unless the bounding-box test below
				// finds a placement on the grid corners.
				var hoofdDakPlaatsing = alleDakPlaatsingen.FirstOrDefault();

				// Picks the grid boundary placement if possible, else picks first dak placement
				if (alleDakPlaatsingen.Count() > 1)
				{
					var boundingBoxVanStramien = stramienIndelingStramien.BasisStramien.BepaalStramienBoundingBox(
						stramienIndelingStramien.BasisStramien.AlleConstructies);
					var stramienPunt1 = new DhStramienPunt(boundingBoxVanStramien.XMin, boundingBoxVanStramien.YMin, 0);
					var stramienPunt2 = new DhStramienPunt(boundingBoxVanStramien.XMax, boundingBoxVanStramien.YMax, 0);

					foreach (var plaatsing in alleDakPlaatsingen)
					{
						if ((plaatsing.Van.x == stramienPunt1.x || plaatsing.Van.x == stramienPunt2.x) &&
							   (plaatsing.Van.y == stramienPunt1.y || plaatsing.Van.y == stramienPunt2.y) &&
							   (plaatsing.Tot.x == stramienPunt1.x || plaatsing.Tot.x == stramienPunt2.x) &&
							   (plaatsing.Tot.y == stramienPunt1.y || plaatsing.Tot.y == stramienPunt2.y))
						{
							hoofdDakPlaatsing = plaatsing;
						}
					}
				}
				if (hoofdDakPlaatsing != null)
				{
					hoofdDakPlaatsing.VullingCategorie += "HoofdMaterialisatie";
				}
				// The default roof plane gets a 45-degree inclination through MaakDefaultDakVlak.
				constructie = string.IsNullOrEmpty(hoofdDakPlaatsing?.Wuid) ? MaakDefaultDakVlak(buildingModel, searchModel, 45) : InstantiateBuildingPart(buildingModel, hoofdDakPlaatsing.Wuid);
			}
			else if (GevelDeelStra.IsBinnenMuur)
			{
				instantieVanGeneratedLayout = DhInstanceCreator.InstantiateInteriorWallConstruction(buildingModel,
					searchModel, "Binnenwand");
				instantieVanGeneratedLayout.FillGridProperties(stramienIndelingStramien.BasisStramien);

				// Interior wall placements need a category that equals "schil" or "wand" exactly,
				// ignoring case.
				var alleInwendigeMuurPlaatsingen = stramienIndelingStramien.Plaatsingen2D.Where(plaatsing => plaatsing.VullingCategorie.ToLower() == "schil" || 
																						  plaatsing.VullingCategorie.ToLower() == "wand");

				// Any casing of "schil" is accepted here for the first pick, as in the list
				// above.
				var hoofdInwendigePlaatsing = stramienIndelingStramien.Plaatsingen2D.FirstOrDefault(plaatsing => plaatsing.VullingCategorie.ToLower() == "schil" ||
																				 plaatsing.VullingCategorie.ToLower() == "wand");

				// Picks the grid boundary placement if possible, else picks first wand placement 
				if (alleInwendigeMuurPlaatsingen.Count() > 1)
				{
					var boundingBoxVanStramien = stramienIndelingStramien.BasisStramien.BepaalStramienBoundingBox(
						stramienIndelingStramien.BasisStramien.AlleConstructies);
					var stramienPunt1 = new DhStramienPunt(boundingBoxVanStramien.XMin, boundingBoxVanStramien.YMin, 0);
					var stramienPunt2 = new DhStramienPunt(boundingBoxVanStramien.XMax, boundingBoxVanStramien.YMax, 0);

					foreach (var plaatsing in alleInwendigeMuurPlaatsingen)
					{
						if ((plaatsing.Van.x == stramienPunt1.x || plaatsing.Van.x == stramienPunt2.x) &&
							   (plaatsing.Van.y == stramienPunt1.y || plaatsing.Van.y == stramienPunt2.y) &&
							   (plaatsing.Tot.x == stramienPunt1.x || plaatsing.Tot.x == stramienPunt2.x) &&
							   (plaatsing.Tot.y == stramienPunt1.y || plaatsing.Tot.y == stramienPunt2.y))
						{
							hoofdInwendigePlaatsing = plaatsing;
						}
					}
				}
				if (hoofdInwendigePlaatsing != null)
				{
					hoofdInwendigePlaatsing.VullingCategorie += "HoofdMaterialisatie";
				}
				// An empty or missing Wuid uses the built-in interior wall part.
				constructie = string.IsNullOrEmpty(hoofdInwendigePlaatsing?.Wuid)
																	? MaakDefaultBinnenMuur(buildingModel) : InstantiateBuildingPart(buildingModel, hoofdInwendigePlaatsing.Wuid);
			}
			else
			{
				// Every part that is not a floor, roof or interior wall is built as a facade,
				// using the same exact "schil" or "wand" test as interior walls.
				instantieVanGeneratedLayout = DhInstanceCreator.InstantiateFacadeConstruction(buildingModel,
					searchModel, "Gevel");
				instantieVanGeneratedLayout.FillGridProperties(stramienIndelingStramien.BasisStramien);
				var alleBuitenMuurPlaatsingen = stramienIndelingStramien.Plaatsingen2D.Where(plaatsing => plaatsing.VullingCategorie.ToLower() == "schil" || 
																										  plaatsing.VullingCategorie.ToLower() == "wand");

				var hoofdMuurPlaatsing = stramienIndelingStramien.Plaatsingen2D.FirstOrDefault(plaatsing => plaatsing.VullingCategorie.ToLower() == "schil" ||
																				 plaatsing.VullingCategorie.ToLower() == "wand");

				// Picks the grid boundary placement if possible, else picks first wand placement 
				if (alleBuitenMuurPlaatsingen.Count() > 1)
				{
					var boundingBoxVanStramien = stramienIndelingStramien.BasisStramien.BepaalStramienBoundingBox(
						stramienIndelingStramien.BasisStramien.AlleConstructies);
					var stramienPunt1 = new DhStramienPunt(boundingBoxVanStramien.XMin, boundingBoxVanStramien.YMin, 0);
					var stramienPunt2 = new DhStramienPunt(boundingBoxVanStramien.XMax, boundingBoxVanStramien.YMax, 0);

					foreach (var plaatsing in alleBuitenMuurPlaatsingen)
					{
						if ((plaatsing.Van.x == stramienPunt1.x || plaatsing.Van.x == stramienPunt2.x) &&
							   (plaatsing.Van.y == stramienPunt1.y || plaatsing.Van.y == stramienPunt2.y) &&
							   (plaatsing.Tot.x == stramienPunt1.x || plaatsing.Tot.x == stramienPunt2.x) &&
							   (plaatsing.Tot.y == stramienPunt1.y || plaatsing.Tot.y == stramienPunt2.y))
						{
							hoofdMuurPlaatsing = plaatsing;
						}
					}
				}
				if (hoofdMuurPlaatsing != null)
				{
					hoofdMuurPlaatsing.VullingCategorie += "HoofdMaterialisatie";
				}
				// A facade without a usable main Wuid gets the built-in exterior wall part.
				constructie = string.IsNullOrEmpty(hoofdMuurPlaatsing?.Wuid)
																	? MaakDefaultBuitenMuur(buildingModel) : InstantiateBuildingPart(buildingModel, hoofdMuurPlaatsing.Wuid);
			}
			// The main filling is attached before the 2D placements are processed. The solar panel
			// branch of Verwerk2DPlaatsingen looks for this first ConstructionFillings entry.
			instantieVanGeneratedLayout.AddStructureItem(
				StructureItem.ConstructionFillings, constructie);
			// When one construction replaces another, the new layout takes over the old one's
			// alignment, inclination, orientation, local angle and alignment offset, so it stays
			// in the same position.
			if (oldToReplaceConstruction != null)
			{
				var propsToCopy = new List<Guid>
				{
					Property.ConstructionAlignment,
					Property.ConstructionInclination,
					Property.ConstructionOrientation,
					Property.ConstructionLocalAngle,
					Property.ConstructionAlignmentOffset,
				};
				foreach (var keyVal in propsToCopy) //Copy object position
				{
					// A property is copied only when the old instance has that item and the item
					// holds a value. The new layout is indexed without a null check.
					if (oldToReplaceConstruction.Items[keyVal] != null && oldToReplaceConstruction.Items[keyVal].Waarde != null)
					{
						instantieVanGeneratedLayout.Items[keyVal].Waarde = oldToReplaceConstruction.Items[keyVal].Waarde;
						// The copied value is marked DhGewijzigd.
						instantieVanGeneratedLayout.Items[keyVal].WijzigStatus = LorsaLin.eWijzigStatus.DhGewijzigd;
					}
				}
			}

			//Invoegen 2D
			Verwerk2DPlaatsingen(buildingInstance, buildingModel, searchModel, GevelDeelStra,
				stramienIndelingStramien, instantieVanGeneratedLayout);

			//Invoegen 0D 
			Verwerk0DPlaatsingen(buildingModel, searchModel,
				stramienIndelingStramien, instantieVanGeneratedLayout);
			// The caller receives the layout instance. The main filling, openings, joints and 0D
			// objects are already attached to it through structure items.
			return instantieVanGeneratedLayout;
		}

		/// <summary>
		/// Makes a DhConstructieDeel from the tree to get its placement geometry, then converts
		/// that geometry with the tree's own grid through ConstructiesGeoTolk.BasisStramienNaarGeo.
		/// </summary>
		public static DhGeGeometrie InstantieBoomNaarSjabloonGeo(DhInstantiesModel buildingModel, DhModel searchModel, DhInstantie GevelBoom, bool IsDak)
		{
			var gs = new DhIndelingStramien();
			var grid = GevelBoom.GetGrid();
			var stramienSjabloonGeometrie = DhConstructieDeel.MaakConstructieDeel(GevelBoom, true).StramienPlaatsingenGeo;

			stramienSjabloonGeometrie = ConstructiesGeoTolk.BasisStramienNaarGeo(grid, stramienSjabloonGeometrie);
			return stramienSjabloonGeometrie;
		}

		/// <summary>
		/// Does the reverse of InstantieBoomNaarSjabloonGeo. It derives a stramien from template
		/// geometry, sets the three kind flags, and builds a fresh tree with no construction to
		/// replace. The flags are checked in MaakGevelBoom's order, so IsVloer wins over IsDakVlak.
		/// </summary>
		public static DhInstantie SjabloonGeoNaarInstantieBoom(DhInstantiesModel buildingModel,
			DhInstantie buildingInstance, DhModel searchModel, DhGeGeometrie StramienSjabloonGeometrie, bool IsBinnenMuur, bool IsDakVlak, bool IsVloer)
		{
			var Stramien = new ConstructiesGeoTolk().BepaalStramienUitGeo(StramienSjabloonGeometrie);
			var GevelDeelStra = new DhGevelDeelStramien(Stramien);
			GevelDeelStra.IsBinnenMuur = IsBinnenMuur;
			GevelDeelStra.IsVloer = IsVloer;
			GevelDeelStra.IsDak = IsDakVlak;

			var GevelBoom = DhConstructieDeelInstantieBoom.MaakGevelBoom(buildingModel, searchModel, buildingInstance, GevelDeelStra);
			return GevelBoom;
		}

		/// <summary>
		/// Each 0D placement becomes either a roof chimney opening or a loose physical object on
		/// the layout.
		/// </summary>
		private static void Verwerk0DPlaatsingen(DhInstantiesModel buildingModel, DhModel searchModel,
					DhIndelingStramien IndelingStramien, DhInstantie layout)
		{
			foreach (var plaatsing0D in IndelingStramien.Plaatsingen0D)
			{
				// A placement whose category contains "dakdoorvoer" wraps its instantiated Wuid in
				// a new chimney construction, sized from the part's gland.
				if (IsDakdoorvoerPlaatsing(plaatsing0D))
				{
					var opening0DInstantie = DhInstanceCreator.InstantiateRoofChimneyConstruction(buildingModel, searchModel, "Schoorsteen");
					// A 100 by 100 rectangle from Van plus VanOffset, used as is when the
					// instantiated part has no BuildingPartChimneyGland sub-instance.
					DhStramienPolygoon polygon = new DhStramienPolygoon(
							new DhStramienLokatie(plaatsing0D.Van, plaatsing0D.VanOffset),
							new DhStramienLokatie(plaatsing0D.Van, new DhGePunt(plaatsing0D.VanOffset + new DhGePunt(100, 100, 0))));

					var opening = GridConstructionCreator.InstantiateWuid(plaatsing0D.Wuid, buildingModel);
					var schoorsteenOving = opening.GetSubInstances(StructureItem.BuildingPartChimneyGland).FirstOrDefault();

					if (schoorsteenOving != null)
					{
						// A width below 1 is treated as missing and replaced by the diameter. With
						// width 0 and diameter 150, the rectangle is 150 wide.
						var breedte = schoorsteenOving.GeefEigenschapWaarde(Property.PartWidth, 0.0);
						if (breedte < 1)
						{
							breedte = schoorsteenOving.GeefEigenschapWaarde(Property.PartDiameter, 0.0);
						}
						// Depth uses the same below-1 fallback to the diameter, so a round gland
						// gives a square of diameter by diameter.
						var dieptel = schoorsteenOving.GeefEigenschapWaarde(Property.PartDepth, 0.0);
						if (dieptel < 1)
						{
							dieptel = schoorsteenOving.GeefEigenschapWaarde(Property.PartDiameter, 0.0);
						}
						polygon = new DhStramienPolygoon(
							new DhStramienLokatie(plaatsing0D.Van, plaatsing0D.VanOffset),
							new DhStramienLokatie(plaatsing0D.Van, new DhGePunt(plaatsing0D.VanOffset + new DhGePunt(breedte, dieptel, 0))));
					}

					opening0DInstantie.SetGridSurface(polygon);
					opening0DInstantie.AddStructureItem(StructureItem.ConstructionFillings, opening);
					// The chimney is attached as an opening of the layout, not as a physical
					// object.
					layout.AddStructureItem(StructureItem.ConstructionOpenings, opening0DInstantie);
				}
				else
				{
					// Other 0D placements are always instantiated first. Their deel object ids
					// decide whether they become a chimney or stay a loose object.
					var wuid = plaatsing0D.Wuid;
					var kozijndeel0D = GridConstructionCreator.InstantiateWuid(wuid, buildingModel);
					// A part carrying ODOPB.GemetseldeSchoorsteen is wrapped in a default brick
					// chimney, and the part itself takes the place of that chimney's gland.
					if (kozijndeel0D.GeefDeelObjectIds().Contains(ODOPB.GemetseldeSchoorsteen))
					{
						var opening0DInstantie = DhInstanceCreator.InstantiateRoofChimneyConstruction(buildingModel, searchModel, "Schoorsteen");
						var opening = DhInstanceCreator.InstantiateBrickChimneyDefault(buildingModel, searchModel);
						// This 100 by 100 rectangle is always replaced further down in this
						// branch, before SetGridSurface is called.
						DhStramienPolygoon polygon = new DhStramienPolygoon(
							new DhStramienLokatie(plaatsing0D.Van, plaatsing0D.VanOffset),
							new DhStramienLokatie(plaatsing0D.Van, new DhGePunt(plaatsing0D.VanOffset + new DhGePunt(100, 100, 0))));

						opening0DInstantie.AddStructureItem(StructureItem.ConstructionFillings, opening);
						layout.AddStructureItem(StructureItem.ConstructionOpenings, opening0DInstantie);

						var chimneyGland = opening.GetSubInstances(StructureItem.BuildingPartChimneyGland).FirstOrDefault();
						if (chimneyGland != null)
						{
							// Removes the gland that came with the default brick chimney, so the
							// placed part can be linked in its place.
							buildingModel.OntkoppelInstantie(chimneyGland.ObjectId, StructureItem.BuildingPartChimneyGland, opening.ObjectId);
						}

						// The rectangle below is sized from the placed part and not from the
						// removed default gland, using the same below-1 fallback to the diameter.
						buildingModel.KoppelInstantie(kozijndeel0D.ObjectId, StructureItem.BuildingPartChimneyGland, opening.ObjectId);
						var breedte = kozijndeel0D.GeefEigenschapWaarde(Property.PartWidth, 0.0);
						if (breedte < 1)
						{
							breedte = kozijndeel0D.GeefEigenschapWaarde(Property.PartDiameter, 0.0);
						}
						var dieptel = kozijndeel0D.GeefEigenschapWaarde(Property.PartDepth, 0.0);
						if (dieptel < 1)
						{
							dieptel = kozijndeel0D.GeefEigenschapWaarde(Property.PartDiameter, 0.0);
						}
						polygon = new DhStramienPolygoon(
							new DhStramienLokatie(plaatsing0D.Van, plaatsing0D.VanOffset),
							new DhStramienLokatie(plaatsing0D.Van, new DhGePunt(plaatsing0D.VanOffset + new DhGePunt(breedte, dieptel, 0))));
						opening0DInstantie.SetGridSurface(polygon);
					}
					else
					{
						// Loose parts are positioned by their LinksOnderVoor corner at Van plus
						// VanOffset, rotated by HoekZ.
						kozijndeel0D.SetGridPlacement(new DhStramien0DPlaatsing(
							new DhStramienLokatie(plaatsing0D.Van, plaatsing0D.VanOffset), eReferentiePunt.LinksOnderVoor, plaatsing0D.HoekZ));
						layout.AddStructureItem(StructureItem.ConstructionPhysicalObjects, kozijndeel0D);
					}
				}
			}
		}

		/// <summary>
		/// Turns each 2D placement into an opening on the layout. The first predicate that matches
		/// in this order wins: facade, floor, door, window, skylight, dormer, loggia gap, solar
		/// layout. A category such as "wanddeur" therefore goes to the facade branch, because it
		/// contains "wand".
		/// </summary>
		private static void Verwerk2DPlaatsingen(DhInstantie buildingInstance, DhInstantiesModel buildingModel, DhModel searchModel,
									 DhGevelDeelStramien GevelDeelStra, DhIndelingStramien IndelingStramien, DhInstantie layout)
		{
			foreach (var plaatsing in IndelingStramien.Plaatsingen2D)
			{
				if (IsGevelPlaatsing(plaatsing))
				{
					// The main placement tagged by MaakGevelBoom is already the layout's filling,
					// so it is skipped here.
					if (!plaatsing.VullingCategorie.ToLower().Contains("hoofdmaterialisatie"))
					{
						// Wall or shell placements other than the main one become their own facade
						// construction within the grid rectangle from Van to Tot, without offsets.
						var opening = DhInstanceCreator.InstantiateFacadeConstruction(buildingModel, searchModel, plaatsing.Naam);
						var polygon = new DhStramienPolygoon(new DhStramienLokatie(plaatsing.Van), new DhStramienLokatie(plaatsing.Tot));
						opening.SetGridSurface(polygon);

						var facade = string.IsNullOrEmpty(plaatsing.Wuid) ?
							MaakDefaultBuitenMuur(buildingModel) : InstantiateBuildingPart(buildingModel, plaatsing.Wuid);

						opening.AddStructureItem(StructureItem.ConstructionFillings, facade);

						// The alignment is filled in only when the new opening has the item but no
						// value. The layout's alignment is inherited, or "buitenkant binnenblad"
						// when the layout has none.
						var constructionAlignment = opening.Items[Property.ConstructionAlignment] as DhItemEigenschap;
						if (constructionAlignment != null && constructionAlignment.Waarde == null)
						{
							var constructionAlignmentValue = layout.GeefEigenschapWaarde<string>(Property.ConstructionAlignment, null);
							if (string.IsNullOrEmpty(constructionAlignmentValue)) constructionAlignmentValue = "buitenkant binnenblad";
							buildingModel.WijzigInstantieEigenschapWaarde(opening.ObjectId, Property.ConstructionAlignment, constructionAlignmentValue);
						}

						layout.AddStructureItem(StructureItem.ConstructionOpenings, opening);
					}
				}
				else if (IsVloerPlaatsing(plaatsing))
				{
					if (!plaatsing.VullingCategorie.ToLower().Contains("hoofdmaterialisatie"))
					{
						// Secondary floor areas become separate floor constructions within their
						// grid rectangle.
						var opening = DhInstanceCreator.InstantiateFloorConstruction(buildingModel, searchModel, plaatsing.Naam);
						var polygon = new DhStramienPolygoon(new DhStramienLokatie(plaatsing.Van), new DhStramienLokatie(plaatsing.Tot));
						opening.SetGridSurface(polygon);

						// A floor placement without a Wuid gets the default floor
						// construction.
						var floor = string.IsNullOrEmpty(plaatsing.Wuid) ? MaakDefaultVloer(buildingModel) : InstantiateBuildingPart(buildingModel, plaatsing.Wuid);

						opening.AddStructureItem(StructureItem.ConstructionFillings, floor);
						layout.AddStructureItem(StructureItem.ConstructionOpenings, opening);
					}
				}
				else if (IsDeurPlaatsing(plaatsing))
				{
					// Doors are built as window constructions with a fixed name. Without a Wuid,
					// they get a door-capable part group made of an interior door filling and a
					// frame.
					var doorOpening = DhInstanceCreator.InstantiateWindowConstruction(buildingModel, searchModel, "Binnenwand - deur 1");
					var polygon = new DhStramienPolygoon(
							new DhStramienLokatie(plaatsing.Van), new DhStramienLokatie(plaatsing.Tot));
					doorOpening.SetGridSurface(polygon);

					DhInstantie windowConstruction = null;

					if (string.IsNullOrEmpty(plaatsing.Wuid))
					{
						windowConstruction = DhInstanceCreator.InstantiateOpeningWithDoorBuildingPartGroup(buildingModel, searchModel);
						var doorFilling = InstantiateInteriorDoorBuildingPart(buildingModel);
						var doorFrame = InstantiateFrameBuildingPart(buildingModel);
						// The default door frame's negge dimension is set to 0.0.
						doorFrame.Items[DhInvoegMagazijn.EigenschapIdNeggemaat].Waarde = 0.0;

						windowConstruction.AddStructureItem(StructureItem.OpeningFilling, doorFilling);
						windowConstruction.AddStructureItem(StructureItem.OpeningFrame, doorFrame);
					}
					else
					{
						windowConstruction = GridConstructionCreator.InstantiateWuid(plaatsing.Wuid, buildingModel);
					}
					doorOpening.AddStructureItem(StructureItem.ConstructionFillings, windowConstruction);
					layout.AddStructureItem(StructureItem.ConstructionOpenings, doorOpening);
					// Joints are made from the same polygon used for the opening surface.
					AddJoints(polygon, layout, doorOpening, windowConstruction, buildingModel, searchModel);
				}
				else if (IsRaamPlaatsing(plaatsing, GevelDeelStra.IsDak))
				{
					DhInstantie windowOpening = null;
					// On a roof the opening is a roof window construction, and elsewhere a facade
					// window construction.
					if (GevelDeelStra.IsDak)
					{
						windowOpening = DhInstanceCreator.InstantiateRoofWindowConstruction(buildingModel, searchModel, "Dakvlak - dakraam 1");
					}
					else
					{
						windowOpening = DhInstanceCreator.InstantiateWindowConstruction(buildingModel, searchModel, "Gevel - raam 1");
					}
					DhInstantie windowConstruction = null;

					if (string.IsNullOrEmpty(plaatsing.Wuid))
					{
						windowConstruction = DhInstanceCreator.InstantiateOpeningWithoutDoorBuildingPartGroup(buildingModel, searchModel);
						var windowFilling = InstantiateWindowBuildingPart(buildingModel);
						var windowFrame = InstantiateFrameBuildingPart(buildingModel);

						windowConstruction.AddStructureItem(StructureItem.OpeningFilling, windowFilling);
						windowConstruction.AddStructureItem(StructureItem.OpeningFrame, windowFrame);
					}
					else
					{
						windowConstruction = GridConstructionCreator.InstantiateWuid(plaatsing.Wuid, buildingModel);
					}
					windowOpening.AddStructureItem(StructureItem.ConstructionFillings, windowConstruction);
					layout.AddStructureItem(StructureItem.ConstructionOpenings, windowOpening);
					DhStramienPolygoon polygon = null;
					// On a roof, the polygon size comes from the window's width and height instead
					// of Tot. With VanOffset (200,300), width 1000 and height 1200, the far corner
					// is Van plus (1200,1500).
					if (GevelDeelStra.IsDak)
					{
						var window = windowConstruction.Typed<IOpening>().Window().Instance;
						var openingWidth = window.Get<double>(Property.BuildingPartWidth);
						var openingLength = window.Get<double>(Property.BuildingPartHeight);

						polygon = new DhStramienPolygoon(
							new DhStramienLokatie(plaatsing.Van, plaatsing.VanOffset),
							new DhStramienLokatie(plaatsing.Van, plaatsing.VanOffset + new DhGePunt(openingWidth, openingLength, 0)));
					}
					else
					{
						// On facades the rectangle runs from Van plus VanOffset to Tot plus
						// TotOffset.
						polygon = new DhStramienPolygoon(
										new DhStramienLokatie(plaatsing.Van, plaatsing.VanOffset), new DhStramienLokatie(plaatsing.Tot, plaatsing.TotOffset));
					}
					windowOpening.SetGridSurface(polygon);
					AddJoints(polygon, layout, windowOpening, windowConstruction, buildingModel, searchModel);
				}
				else if (IsSkylightPlaatsing(plaatsing, GevelDeelStra.IsDak))
				{
					// Same construction as the roof case of the window branch, but always uses Tot
					// and TotOffset for the rectangle.
					var window = DhInstanceCreator.InstantiateRoofWindowConstruction(buildingModel, searchModel, "Dakvlak - dakraam 1");
					var polygon = new DhStramienPolygoon(
									new DhStramienLokatie(plaatsing.Van, plaatsing.VanOffset), new DhStramienLokatie(plaatsing.Tot, plaatsing.TotOffset));
					window.SetGridSurface(polygon);
					DhInstantie windowConstruction = null;

					if (string.IsNullOrEmpty(plaatsing.Wuid))
					{
						windowConstruction = DhInstanceCreator.InstantiateOpeningWithoutDoorBuildingPartGroup(buildingModel, searchModel);
						var windowFilling = InstantiateWindowBuildingPart(buildingModel);
						var windowFrame = InstantiateFrameBuildingPart(buildingModel);

						windowConstruction.AddStructureItem(StructureItem.OpeningFilling, windowFilling);
						windowConstruction.AddStructureItem(StructureItem.OpeningFrame, windowFrame);
					}
					else
					{
						windowConstruction = GridConstructionCreator.InstantiateWuid(plaatsing.Wuid, buildingModel);
					}
					window.AddStructureItem(StructureItem.ConstructionFillings, windowConstruction);
					layout.AddStructureItem(StructureItem.ConstructionOpenings, window);
					AddJoints(polygon, layout, window, windowConstruction, buildingModel, searchModel);
				}
				else if (IsDakkapelPlaatsing(plaatsing))
				{
					// Dormers get a surface and a filling but no joints.
					var dormer = DhInstanceCreator.InstantiateDormerConstruction(buildingModel, searchModel, "Dakvlak - dakkapel 1");
					var polygon = new DhStramienPolygoon(
								new DhStramienLokatie(plaatsing.Van, plaatsing.VanOffset), new DhStramienLokatie(plaatsing.Tot, plaatsing.TotOffset));
					dormer.SetGridSurface(polygon);
					DhInstantie dormerConstruction = null;

					if (string.IsNullOrEmpty(plaatsing.Wuid))
					{
						dormerConstruction = DhInstanceCreator.InstantiateOpeningWithoutDoorBuildingPartGroup(buildingModel, searchModel);
						var dormerInside = DhInstanceCreator.InstantiateDormerBuildingPartGroup(buildingModel, searchModel);
						var dormerFrame = InstantiateFrameBuildingPart(buildingModel);

						dormerConstruction.AddStructureItem(StructureItem.OpeningFilling, dormerInside);
						dormerConstruction.AddStructureItem(StructureItem.OpeningFrame, dormerFrame);
					}
					else
					{
						var buildingPart = GridConstructionCreator.InstantiateWuid(plaatsing.Wuid, buildingModel);
						// A Wuid part that already carries BDGSO.KozijnCompleet is used whole. Any
						// other part is wrapped as the filling of a new group with a default
						// frame.
						if (buildingPart.GeefDeelObjectIds().Contains(BDGSO.KozijnCompleet))
						{
							// Construction version - (with frame and filling)
							dormerConstruction = buildingPart;
						}
						else
						{
							// Building-part version - (just a window)
							dormerConstruction = DhInstanceCreator.InstantiateOpeningWithoutDoorBuildingPartGroup(buildingModel, searchModel);
							var dormerFrame = InstantiateFrameBuildingPart(buildingModel);

							dormerConstruction.AddStructureItem(StructureItem.OpeningFilling, buildingPart);
							dormerConstruction.AddStructureItem(StructureItem.OpeningFrame, dormerFrame);
						}
					}
					dormer.AddStructureItem(StructureItem.ConstructionFillings, dormerConstruction);
					layout.AddStructureItem(StructureItem.ConstructionOpenings, dormer);
				}
				else if (IsGatLoggiaPlaatsing(plaatsing))
				{
					// A loggia gap is only an opening with a surface. It has no filling and no
					// joints.
					var balcony = DhInstanceCreator.InstantiateLoggiaGatConstruction(buildingModel, searchModel, "loggia");
					var polygon = new DhStramienPolygoon(
								new DhStramienLokatie(plaatsing.Van, plaatsing.VanOffset), new DhStramienLokatie(plaatsing.Tot, plaatsing.TotOffset));
					balcony.SetGridSurface(polygon);

					layout.AddStructureItem(StructureItem.ConstructionOpenings, balcony);
				}
				else if (!IsDakdoorvoerPlaatsing(plaatsing) && IsSolarPanelLayoutPlaatsing(plaatsing, GevelDeelStra.IsDak))
				{
					DhInstantie solarPanelPartPanel = null;
					if (string.IsNullOrEmpty(plaatsing.Wuid))
					{
						solarPanelPartPanel = DhInstanceCreator.InstantiateOpeningWithoutDoorBuildingPartGroup(buildingModel, searchModel);
					}
					else
					{
						solarPanelPartPanel = GridConstructionCreator.InstantiateWuid(plaatsing.Wuid, buildingModel);
					}
					var polygon = new DhStramienPolygoon(
								new DhStramienLokatie(plaatsing.Van, plaatsing.VanOffset), new DhStramienLokatie(plaatsing.Tot, plaatsing.TotOffset));

					// Only the first filling is considered, and it is left alone when it already
					// has a SolarPanels sub-instance.
					var affectedConstruction = layout.GetSubInstances(StructureItem.ConstructionFillings).FirstOrDefault();
					if (affectedConstruction != null && affectedConstruction.GetSubInstances(StructureItem.SolarPanels).FirstOrDefault() == null)
					{
						//Some constructions already have a part panel. Those shouldn't be changed

						DhInstantie bpgContainingSolar = null;
						DhInstantie partPanelToReplace = null;
						// An inclination above 0 selects the pitched roof group with panels. An
						// inclination of 0 or a missing value selects the flat roof group.
						if (layout.GeefEigenschapWaarde(Property.ConstructionInclination, 0.0) > 0.0)
						{
							var solarPanelGroup = DhInstanceCreator.InstantiateRoofBuildingPartGroupWithSolarPanels(buildingModel, searchModel);
							bpgContainingSolar = solarPanelGroup;
						}
						else
						{
							var solarPanelGroup = DhInstanceCreator.InstantiateFlatRoofWithSolarpanelsBuildingPartGroup(buildingModel, searchModel);
							bpgContainingSolar = solarPanelGroup;
						}

						//Unlink the old construction filling
						buildingModel.OntkoppelInstantie(affectedConstruction.ObjectId, StructureItem.ConstructionFillings, layout.ObjectId);
						buildingModel.KoppelInstantie(bpgContainingSolar.ObjectId, StructureItem.ConstructionFillings, layout.ObjectId);

						DhInstantie newPartPanelToReplace = null;
						// The deel object ids of the instantiated part select a PVT, solar
						// collector or plain PV layout part. A part with no Wuid lands in the PV
						// case.
						if (solarPanelPartPanel != null)
						{
							var triedBpWuid = solarPanelPartPanel.GeefDeelObjectIds();
							if (triedBpWuid.Contains(ODSO.PVTPaneel))
							{
								newPartPanelToReplace = DhInstanceCreator.InstantiatePVTSystemPanelLayoutPart(buildingModel, searchModel);
							}
							else if (triedBpWuid.Contains(ODSO.Zonnecollector))
							{
								newPartPanelToReplace = DhInstanceCreator.InstantiateSolarCollectorSystemPanelLayoutPart(buildingModel, searchModel);
							}
							else
							{
								newPartPanelToReplace = DhInstanceCreator.InstantiatePVSystemPanelLayoutPart(buildingModel, searchModel);
							}
						}


						//Unlink the old solar panel
						partPanelToReplace = bpgContainingSolar.GetSubInstances(StructureItem.SolarPanels).FirstOrDefault();
						if (partPanelToReplace != null)
						{
							buildingModel.OntkoppelInstantie(partPanelToReplace.ObjectId,
								StructureItem.SolarPanels, bpgContainingSolar.ObjectId);
						}

						//link the new one
						buildingModel.KoppelInstantie(newPartPanelToReplace.ObjectId,
							StructureItem.SolarPanels, bpgContainingSolar.ObjectId);

						//Unlink the old composition
						var bpgOldComposition = bpgContainingSolar.GetSubInstances(StructureItem.Composition).FirstOrDefault();
						if (bpgOldComposition != null)
						{
							buildingModel.OntkoppelInstantie(bpgOldComposition.ObjectId,
								StructureItem.Composition, bpgContainingSolar.ObjectId);
						}

						//link the new one
						buildingModel.KoppelInstantie(affectedConstruction.ObjectId, StructureItem.Composition, bpgContainingSolar.ObjectId);
						// Inside the chosen layout part, the default part panel is replaced by the
						// instantiated Wuid part.
						var existingPartPanel = newPartPanelToReplace.GetSubInstances(StructureItem.PartPanel).FirstOrDefault();
						//Unlink the old solar panel
						if (existingPartPanel != null)
						{
							buildingModel.OntkoppelInstantie(existingPartPanel.ObjectId,
								StructureItem.PartPanel, newPartPanelToReplace.ObjectId);
						}

						//link the new one
						buildingModel.KoppelInstantie(solarPanelPartPanel.ObjectId,
							StructureItem.PartPanel, newPartPanelToReplace.ObjectId);

						// On a flat roof group, a negative pitch, which includes the -1 default
						// for a missing value, gets DhZonnePanelen.StandaardHoekPaneelOpPlatDak.
						// The local angle is reset to 0 and a frame is placed under the panels.
						if (bpgContainingSolar.GeefDeelObjectIds().Contains(BDGKM.PlatMetPanelen))
						{
							if (solarPanelPartPanel.GeefEigenschapWaarde(Property.PartPitch, -1.0) < 0.0)
							{
								buildingModel.WijzigInstantieEigenschapWaarde(solarPanelPartPanel.ObjectId,
									Property.PartPitch,
									DhZonnePanelen.StandaardHoekPaneelOpPlatDak);
							}
							buildingModel.WijzigInstantieEigenschapWaarde(solarPanelPartPanel.ObjectId, Property.PartLocalAngle, 0.0);

							DhZonnePanelen.PlaatsFrameOnderPaneelVoorPlatDak(newPartPanelToReplace,
								buildingModel, searchModel);
						}

						if (newPartPanelToReplace != null)
						{
							// The panel location is the placement rectangle computed on the
							// layout's own grid.
							var indeling = layout.GetGrid();
							DhZonnePanelen.SchrijfPanelenLocatie(new DhGeOppervlak(polygon.BerekenPolygoon(indeling, new DhStramienParameters())), newPartPanelToReplace);
						}

						// When dormer connect to pv system, then connect to new panels
						DhDakVlak.ConnectPVSystemToPanels(layout, null, buildingInstance, buildingModel, searchModel);
					}
				}
			}
		}

		/// <summary>
		/// Adds one joint per polygon segment and links it to both the host construction and the
		/// opening. Vertical segments get a side joint. Others get a top or bottom joint depending
		/// on the segment's x direction relative to the polygon's drawing direction.
		/// </summary>
		private static void AddJoints(DhStramienPolygoon openingPolygon, DhInstantie construction, DhInstantie openingConstruction,
			DhInstantie window, DhInstantiesModel buildingModel, DhModel searchModel)
		{
			// Create gridObject
			var dhPunten = openingPolygon.Segmenten.Select(segment => segment.BeginPunt.Punt).ToList();
			var dhPuntX = Math.Ceiling(dhPunten.Max(p => p.x));
			var dhPuntY = Math.Ceiling(dhPunten.Max(p => p.y));
			DhStramienObject grid = new DhStramienObject
			{
				NX = (int)dhPuntX + 1,
				NY = (int)dhPuntY + 1,
			};
			DhInstantie kozijnOntkoppelingLijnVanConstructie = null;

			foreach (var segment in openingPolygon.Segmenten)
			{
				var dx = Math.Abs(segment.BeginPunt.Punt.x - segment.EindPunt.Punt.x);
				// Recomputed for each segment from the same polygon and grid.
				var direction = openingPolygon.BerekenPolygoon(grid, new DhStramienParameters()).Tekenrichting();

				// A segment whose x change is within DhGePunt.PuntTolerantie counts as vertical.
				if (dx < DhGePunt.PuntTolerantie)
				{
					kozijnOntkoppelingLijnVanConstructie = DhInstanceCreator.InstantiateWindowSideJoint(buildingModel, searchModel, null);
					construction.AddStructureItem(StructureItem.ConstructionJoints, kozijnOntkoppelingLijnVanConstructie);
					openingConstruction.AddStructureItem(StructureItem.ConstructionJoints, kozijnOntkoppelingLijnVanConstructie);
				}
				else if (direction * (segment.EindPunt.Punt.x - segment.BeginPunt.Punt.x) >= 0)
				{
					kozijnOntkoppelingLijnVanConstructie = DhInstanceCreator.InstantiateWindowTopJoint(buildingModel, searchModel, null);
					construction.AddStructureItem(StructureItem.ConstructionJoints, kozijnOntkoppelingLijnVanConstructie);
					openingConstruction.AddStructureItem(StructureItem.ConstructionJoints, kozijnOntkoppelingLijnVanConstructie);
				}
				else
				{
					kozijnOntkoppelingLijnVanConstructie = DhInstanceCreator.InstantiateWindowBottomJoint(buildingModel, searchModel, null);
					construction.AddStructureItem(StructureItem.ConstructionJoints, kozijnOntkoppelingLijnVanConstructie);
					openingConstruction.AddStructureItem(StructureItem.ConstructionJoints, kozijnOntkoppelingLijnVanConstructie);
				}

				// Each joint is given its own segment as its grid line.
				kozijnOntkoppelingLijnVanConstructie.SetGridLine(segment);
			}
		}

		/// <summary>
		/// Instantiates a Wuid and sets its inclination to 90 when it has that item. It then calls
		/// KoppelInstantie for every instance listed in each opbouw item's Relatie, with the result
		/// as the other argument.
		/// </summary>
		public static DhInstantie InstantiateBuildingPart(DhInstantiesModel buildingModel, string buildingPartWuid)
		{
			var result = GridConstructionCreator.InstantiateWuid(buildingPartWuid, buildingModel);
			if (result.Items[Property.ConstructionInclination] != null)
			{
				result.Items[Property.ConstructionInclination].Waarde = 90.0;
			}
			foreach (var opbouwItem in result.GeefOpbouwItems().Cast<DhItemOpbouw>())
			{
				int i = 0;
				// When Relatie is null, the lifted comparison i < null is false, so that item is
				// skipped.
				while (i < opbouwItem.Relatie?.Count)
				{
					var instantie = buildingModel.GeefInstantie(opbouwItem.Relatie[i]);
					buildingModel.KoppelInstantie(
						instantie.ObjectId, result.ObjectId);
					i++;
				}
			}
			return result;
		}

		/// <summary>
		/// The interior wall default is a fixed Wuid that goes through InstantiateBuildingPart, so
		/// it also gets inclination 90.
		/// </summary>
		private static DhInstantie MaakDefaultBinnenMuur(DhInstantiesModel buildingModel)
		{
			var defaultWuid = "AgAAAEhqHfMFAAAAm7EBAAVuFwEApRgBAIUbAQDbrgEAtrIBAAMA8AUBAQAAAAEAAADXBQEBAAAAAgAAAOUFAQEAAAAEAAAA1E8AAAVIvAAAcD4AAEWRAAASvQAAFD8BAAAAkfEAAAULBgEAdQ8BALtzAAClsgEAQQIAAAEAEAABAQAAAAMAAADRSAAABXFwAABkMAAAxqcAAKOtAADv2AAAAADUTwAABUi8AABwPgAARZEAABK9AAAUPwEAAAA)";
			return InstantiateBuildingPart(buildingModel, defaultWuid);
		}

		/// <summary>
		/// Same path as the interior wall default, with the exterior wall Wuid.
		/// </summary>
		private static DhInstantie MaakDefaultBuitenMuur(DhInstantiesModel buildingModel)
		{
			var defaultWuid = "AgAAAHvY51UMAAAAqmECAAXtowAAaRABAIUbAQD8sAEAqWECAAYAjgUBAQAAAAEAAACLBQEBAAAAAwAAAFMDAQEAAAAEAAAA7wgBAQAAAAYAAAAMAQEBAAAACQAAAJkCAQEAAAAKAAAAE7ABAAULBgEAjUsBALNTAQAYsQEAuLEBAAEAdwIBAQAAAAIAAAC3UwEABXO5AABkMAAAxqcAAKOtAADp2AAAAADUTwAABUi8AABwPgAARZEAABK9AAAUPwEAAABZ-AAABXv1AAB1DwEAs1MBADuIAAB-egEAAgAbCAIEBHdhbmQQAAEBAAAABQAAAB1XAAAFJIEAAGQwAADGpwAAo60AAJqqAQAAAKB7AQAFiJYAAKN5AQC7cwAAO4gAAAl9AQACAIEAAQEAAAAHAAAAngQBAQAAAAgAAADUTwAABUi8AABwPgAARZEAABK9AAAUPwEAAADUegEABXi5AACwGwIAKH0BAKOtAAChfgEAAADUTwAABUi8AABwPgAARZEAABK9AAAUPwEAAAATsAEABQsGAQCNSwEAs1MBABixAQCSgAEAAwC3CgIBAXcCAQEAAAALAAAAmwkCBAhGaW5pc2ggMbdTAQAFc7kAAGQwAADGpwAAo60AAOnYAAAAAA))";
			return InstantiateBuildingPart(buildingModel, defaultWuid);
		}
		/// <summary>
		/// Public, because other code can create the default floor. It gets the same 90 inclination
		/// as every InstantiateBuildingPart result.
		/// </summary>
		public static DhInstantie MaakDefaultVloer(DhInstantiesModel buildingModel)
		{
			var defaultWuid = "AgAAACvMoBoLAAAAqxYBAAVo-wAAjmsCAIUbAQCXxgAAExcBAAYA5AUBAQAAAAEAAADfBQEBAAAAAwAAAO0FAQEAAAAEAAAA6gkBAQAAAAYAAAC6BQEBAAAABwAAAIgEAQEAAAAJAAAAPBMAAAX8wwAA-lAAAFhBAAA7iAAAtdUBAAEAEAABAQAAAAIAAADwCgIABRJqAABkMAAAU0cAAKOtAADvCgIAAADUTwAABUi8AABwPgAARZEAABK9AAAUPwEAAAAfFgEABaCoAQAsnwEAu3MAADuIAACdGgEAAQAQAAEBAAAABQAAAPoaAQAFUhoAAGQwAADGpwAAo60AAB1zAQAAANRPAAAFSLwAAHA-AABFkQAAEr0AABQ_AQAAADQZAQAF4xcBAHUPAQC7cwAAO4gAAAIWAQABABAAAQEAAAAIAAAAuTwAAAX2tgAAZDAAAManAACjrQAA6dgAAAAAA68BAAU8xwAAO38BALtzAACQsQEA17MBAAEAEAABAQAAAAoAAAChZAAABeQAAQBkMAAAxqcAAKOtAADp2AAAAAA)";
			return InstantiateBuildingPart(buildingModel, defaultWuid);
		}
		/// <summary>
		/// The angle argument overwrites the 90 set by InstantiateBuildingPart. MaakGevelBoom
		/// passes 45.
		/// </summary>
		private static DhInstantie MaakDefaultDakVlak(DhInstantiesModel buildingModel, DhModel searchModel, double angle)
		{
			var defaultWuid = "AgAAAKLceKcPAAAA32sCAAXmMgAAwVgCAIUbAQCXxgAACVoCAAUAygwBAQAAAAEAAADUCwEBAAAAAgAAANYLAQEAAAAEAAAA1wsBAQAAAAoAAADJDAEBAAAADgAAANRPAAAFSLwAAHA-AABFkQAAEr0AABQ_AQAAAH9QAgAFI7kAAODNAQBTIAIAgFACAG5QAgABABgKAQEAAAADAAAA_04CAAVWkAAAhlIAACHXAAA2TwIAdU8CAAAAYhgCAAV7MAAAOAMCALNTAQA7iAAAZBgCAAEAiQQBAQAAAAUAAADHYwAABX9AAQDDPAEAijUBADuIAACpUgEABAAqAAEBAAAABgAAALIAAQEAAAAHAAAADQABAQAAAAgAAAC5AgEBAAAACQAAAJFYAAAFabkAAGQwAADGpwAAo60AAL8lAAAAAJFYAAAFabkAAGQwAADGpwAAo60AAL8lAAAAALCDAAAFllUAAGQwAADGpwAAo60AAOnYAAAAAJFYAAAFabkAAGQwAADGpwAAo60AAL8lAAAAAAxaAgAFXCMAAFt5AQC7cwAAO4gAAA5aAgACAKgFAQEAAAALAAAA4AgBAQAAAA0AAABZ-AAABXv1AAB1DwEAs1MBADuIAABNhAAAAwAJCwIDAAAAAADAUkDrAQILG0RoS2xldXJlbi5EaEtsZXVydmVyd2lqemluZwEAAAAkZDZiNDFiNTItODM5Mi00MTczLWI5NzYtYzViNGNjOWRkM2IxEAABAQAAAAwAAAAdVwAABSSBAABkMAAAxqcAAKOtAACaqgEAAAAVPwAABbv4AACE-AAA7SwAAIRGAQBFeQAAAACDgAAABQK3AADTeAEA7SwAAKOtAABxnAAAAAA)";
			var result = InstantiateBuildingPart(buildingModel, defaultWuid);
			// Indexed without a null check, unlike InstantiateBuildingPart, which tests the item
			// first.
			result.Items[Property.ConstructionInclination].Waarde = angle;
			return result;
		}

		/// <summary>
		/// Default interior door filling, used only in the door branch when a placement has no
		/// Wuid.
		/// </summary>
		private static DhInstantie InstantiateInteriorDoorBuildingPart(DhInstantiesModel buildingModel)
		{
			return GridConstructionCreator.InstantiateWuid("AgAAADnVyGIFAAAAg44AAAUuiAAAznIBAHQGAABJ3wAAkA0CAAIARQABAQAAAAEAAABoCAEBAAAAAwAAAMXGAQAFH-cAABkQAQC7cwAAO4gAAMzGAQAEAFsBAgMAAAAAAABEQJQCAgMAAAAAAIagQEwCAQEAAAACAAAALAICAwAAAAAAIIJAkVgAAAVpuQAAZDAAAManAACjrQAAvyUAAAAAIRsBAAVC6AAAnAkBALtzAAA7iAAAQP4AAAIANgECAwAAAAAAgFlAjQEBAQAAAAQAAAAxGQEABWm5AADFKgAA7SwAAKOtAAA3FwEAAAA)", buildingModel);
		}
		/// <summary>
		/// Default frame, used for doors, windows, skylights and dormers built without a complete
		/// Wuid construction.
		/// </summary>
		public static DhInstantie InstantiateFrameBuildingPart(DhInstantiesModel buildingModel)
		{
			return GridConstructionCreator.InstantiateWuid("AgAAAKMpqwIBAAAApWkCAAWkaQIAlWkCAHQGAACXxgAAkmkCAAAA", buildingModel);
		}

		/// <summary>
		/// Substring test that ignores case, so "schil dak" also counts as a wall placement. A
		/// roof's non-main "schil dak" placements therefore become facade constructions in
		/// Verwerk2DPlaatsingen.
		/// </summary>
		public static bool IsGevelPlaatsing(DhStramienPlaatsingInwendig Plaatsing)
		{
			if (Plaatsing.VullingCategorie.ToLower().Contains("wand") ||
				Plaatsing.VullingCategorie.ToLower().Contains("schil"))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Tests a prefix, unlike the other predicates, so "opening raam" matches but "raamopening"
		/// does not.
		/// </summary>
		public static bool IsOpeningPlaatsing(DhStramienPlaatsingInwendig Plaatsing)
		{
			if (Plaatsing.VullingCategorie.ToLower().StartsWith("opening"))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Any category containing "vloer", ignoring case. Wall categories are tested before this
		/// one in Verwerk2DPlaatsingen.
		/// </summary>
		public static bool IsVloerPlaatsing(DhStramienPlaatsingInwendig Plaatsing)
		{
			if (Plaatsing.VullingCategorie.ToLower().Contains("vloer"))
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// Any category containing "deur". It is reached only when the category contains neither
		/// "wand", "schil" nor "vloer".
		/// </summary>
		private static bool IsDeurPlaatsing(DhStramienPlaatsingInwendig Plaatsing)
		{
			if (Plaatsing.VullingCategorie.ToLower().Contains("deur"))
			{
				return true;
			}
			return false;
		}
		/// <summary>
		/// Matches "raam" or "koz" anywhere in the category, ignoring case, for roofs and facades
		/// alike.
		/// </summary>
		private static bool IsRaamPlaatsing(DhStramienPlaatsingInwendig Plaatsing, bool IsDak)
		{
			if (Plaatsing.VullingCategorie.ToLower().Contains("raam") || Plaatsing.VullingCategorie.ToLower().Contains("koz"))
			{
				return true;
			}
			return false;
		}
			
		/// <summary>
		/// Uses the same substrings as IsRaamPlaatsing, but returns true only for roofs.
		/// </summary>
		private static bool IsSkylightPlaatsing(DhStramienPlaatsingInwendig Plaatsing, bool IsDak)
		{
			if (IsDak && (Plaatsing.VullingCategorie.ToLower().Contains("raam") || Plaatsing.VullingCategorie.ToLower().Contains("koz")))
			{
				return true;
			}

			return false;
		}
		/// <summary>
		/// True only on a roof whose category contains "zonnepaneelverdeler".
		/// </summary>
		private static bool IsSolarPanelLayoutPlaatsing(DhStramienPlaatsingInwendig Plaatsing, bool IsDak)
		{
			var condition = IsDak && Plaatsing.VullingCategorie.ToLower().Contains("zonnepaneelverdeler");
			return condition;
		}
		private static bool IsDakkapelPlaatsing(DhStramienPlaatsingInwendig Plaatsing)
		{
			return Plaatsing.VullingCategorie.ToLower().Contains("dakkapel");
		}
		
		/// <summary>
		/// Also used by Verwerk0DPlaatsingen, where a match makes the 0D placement a chimney
		/// opening.
		/// </summary>
		private static bool IsDakdoorvoerPlaatsing(DhStramienPlaatsingInwendig Plaatsing)
		{
			return Plaatsing.VullingCategorie.ToLower().Contains("dakdoorvoer");
		}
		/// <summary>
		/// Matches "loggiagat", so a plain "loggia" category does not count.
		/// </summary>
		private static bool IsGatLoggiaPlaatsing(DhStramienPlaatsingInwendig Plaatsing)
		{
			if (Plaatsing.VullingCategorie.ToLower().Contains("loggiagat"))
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// Default window filling, used for windows and skylights without a Wuid.
		/// </summary>
		private static DhInstantie InstantiateWindowBuildingPart(DhInstantiesModel buildingModel)
		{
			return GridConstructionCreator.InstantiateWuid("AgAAAErjDagIAAAAvzoCAAVEAgEA1ToCAHQGAACXxgAAwzoCAAIALgUBAQAAAAEAAABMBQEBAAAAAwAAAIZBAQAF_k0BAKhDAQC7cwAAKiEBAA1AAQABAI0BAQEAAAACAAAAkVgAAAVpuQAAZDAAAManAACjrQAAvyUAAAAAmScAAAVrTAEAdUIAALtzAAA7iAAAgYgAAAQAggcBAQAAAAQAAACoBQEBAAAABQAAAJoGAQEAAAAGAAAAWAcBAQAAAAcAAAB45AAABd3cAABkMAAAxqcAAKOtAADp2AAAAADgjwEABSOBAABkMAAAxqcAAKOtAADp2AAAAABGKwEABUUOAQBmLgEAu3MAADuIAAB4LwEAAAB45AAABd3cAABkMAAAxqcAAKOtAADp2AAAAAA)", buildingModel);
		}

		/// <summary>
		/// Reads the part's instance back into the DhConstructieDeel lists. Fillings go to
		/// AnalyseerSchil, openings to AnalyseerSchil or AnalyseerBuitenKozijnMetFrame, physical
		/// objects to VerwerkLossePlaatsing and joints to the knoop-line handlers. It returns true
		/// when it completes.
		/// </summary>
		private bool Analyseer()
		{
			foreach (DhItemOpbouw opgbObject in mConstructieDeel.Instantie.GeefOpbouwItems())
			{
				if (opgbObject.ObjectId == StructureItem.ConstructionFillings)
				{
					if (opgbObject.Relatie != null)
					{
						for (int i = 0; i < opgbObject.Relatie.Count; i++)
						{
							// Each related id is looked up in the instance's model.
							var inst = mConstructieDeel.Instantie.Model[opgbObject.Relatie[i]] as DhInstantie;
							string OppNaam = "";
							// A filling without a "naam" value is recorded under the part's
							// StandaardNaam.
							var naamItem = inst.Items["naam"];
							if (naamItem != null && naamItem.Waarde != null)
							{
								OppNaam = naamItem.Waarde as string;
							}
							else
							{
								OppNaam = mConstructieDeel.StandaardNaam;
							}
							// Fillings are analysed only when both the filling and the part are
							// attached, the filling to a parent and the part to a grid parent.
							if (inst.GetParent() != null && mConstructieDeel.Instantie.GetGridParent() != null)
							{
								try
								{
									// The world surface is shifted so that its bounding box's
									// lower-left-front corner becomes the origin. A corner at
									// (500,0,2700) moves everything by (-500,0,-2700).
									var shellSurface = mConstructieDeel.Instantie.GetWorldSurface();
									var hoekPos = shellSurface.BoundingBox.LinksOnderVoor;
									shellSurface.Transformeer(new DhGeTransformatie(-hoekPos));

									var hoofdMateriaal = true;
									// A filling whose deel objects include a DhBouwSpecificatie is
									// a part group, so its composition is analysed instead of the
									// group itself.
									if (inst.GeefDeelObjecten().Cast<DhDbObject>().Any(deelObj => deelObj.Klasse == DhDbKlasseEnum.DhBouwSpecificatie))
									{
										var schilInstantie = DhInstanceCreator.GetCompositionFromBuildingPartGroup(inst);
										AnalyseerSchil(schilInstantie, shellSurface, OppNaam, hoofdMateriaal, mConstructieDeel.Instantie);
									}
									else
									{
										AnalyseerSchil(inst, shellSurface, OppNaam, hoofdMateriaal, mConstructieDeel.Instantie);
									}
								}
								catch (Exception)
								//Note: Most possible because of 'empty' wallsegments near openings without designcompositions.
								{
								}
							}
						}
					}
				}
				else if (opgbObject.ObjectId == StructureItem.ConstructionOpenings)
				{
					if (opgbObject.Relatie != null)
					{
						for (int i = 0; i < opgbObject.Relatie.Count; i++)
						{
							// Every opening is expected to have a "naam" value. Its ToString is
							// used both for the name matches below and as the template name.
							var opening = mConstructieDeel.Instantie.Model[opgbObject.Relatie[i]] as DhInstantie; //Buiten Kozijn deel onderdeel
							var naam = opening.Items["naam"].Waarde.ToString();
							foreach (DhItemOpbouw opgbObject2 in opening.GeefOpbouwItems())
							{
								if (opgbObject2.ObjectId == StructureItem.ConstructionFillings)
								{
									if (opgbObject2.Relatie != null)
									{
										for (int j = 0; j < opgbObject2.Relatie.Count; j++)
										{
											var instKozijn = mConstructieDeel.Instantie.Model[opgbObject2.Relatie[j]] as DhInstantie;
											// LagenStapelen fillings are treated as secondary
											// shells on the opening's world surface.
											// Window-with-frame and roof penetration fillings go
											// to AnalyseerBuitenKozijnMetFrame.
											if (instKozijn.GeefDeelObjectIds().Contains(BDPAT.LagenStapelen))
											{
												string OppNaam = opening.Items["naam"].Waarde as string;
												var hoofdMateriaal = false;
												var posOppervlak = (opening).GetWorldSurface();
												AnalyseerSchil(instKozijn, posOppervlak, OppNaam, hoofdMateriaal, opening);
											}
											else if (instKozijn.GeefDeelObjectIds().Contains(BDGOPB.BuitenKozijnMetFrame))
											{
												DhInstantie instWindow = instKozijn.Typed<IOpening>().Window()?.Instance;
												DhInstantie instFrame = instKozijn.Typed<IOpening>().Frame()?.Instance;
												string OppNaam = opening.Items["naam"].Waarde as string;
												var posOppervlak = (opening).GetWorldSurface();
												// An opening counts as a door when any segment of
												// its grid surface starts or ends exactly at y 0.0.
												var isDeur = opening.GetGridSurface().Segmenten.Any(segment =>
													segment.BeginPunt.Punt.y == 0.0 || segment.EindPunt.Punt.y == 0.0);

												AnalyseerBuitenKozijnMetFrame(instWindow,
													instFrame,
													posOppervlak,
													isDeur,
													OppNaam,
													opening);
											}
											else if (instKozijn.GeefDeelObjectIds().Contains(BDOPB.DakdoorvoerMetFrame))
											{
												// A roof penetration is passed as the window itself,
												// without a frame.
												DhInstantie instWindow = instKozijn;
												DhInstantie instFrame = null;
												string OppNaam = opening.Items["naam"].Waarde as string;
												var posOppervlak = (opening).GetWorldSurface();
												var isDeur = opening.GetGridSurface().Segmenten.Any(segment =>
													segment.BeginPunt.Punt.y == 0.0 || segment.EindPunt.Punt.y == 0.0);

												AnalyseerBuitenKozijnMetFrame(instWindow,
													instFrame,
													posOppervlak,
													isDeur,
													OppNaam,
													opening);
											}
										}
									}
									else
									{
										// An opening with no filling relations is classified by
										// name: "trapgat", then "balkon", then "loggia". Any other
										// name is ignored.
										if (naam.ToLower().Contains("trapgat"))
										{
											var posOppervlak = (opening).GetWorldSurface();
											AnalyseerBuitenKozijnMetFrame(null,
												null,
												posOppervlak,
												false,
												naam,
												opening);
										}
										else if (naam.ToLower().Contains("balkon"))
										{
											var posOppervlak = (opening).GetWorldSurface();
											AnalyseerBuitenKozijnMetFrame(null,
												null,
												posOppervlak,
												false,
												naam,
												opening);
										}
										else if (naam.ToLower().Contains("loggia"))
										{
											var posOppervlak = (opening).GetWorldSurface();
											AnalyseerBuitenKozijnMetFrame(null,
												null,
												posOppervlak,
												false,
												naam,
												opening);
										}
									}
								}
							}
						}
					}
				}
				else if (opgbObject.ObjectId == StructureItem.ConstructionPhysicalObjects)
				{
					if (opgbObject.Relatie != null)
					{
						for (int i = 0; i < opgbObject.Relatie.Count; i++)
						{
							try
							{
								// A physical object whose lookup or world placement throws is
								// skipped, and the others are still processed.
								var instLos = mConstructieDeel.Instantie.Model[opgbObject.Relatie[i]] as DhInstantie;
								var placement = instLos.GetWorldPlacement();
								VerwerkLossePlaatsing(instLos, placement);
							}
							catch (Exception)
							{
							}
						}
					}
				}
				else if (opgbObject.ObjectId == StructureItem.ConstructionJoints)
				{
					if (opgbObject.Relatie != null)
					{
						for (int i = 0; i < opgbObject.Relatie.Count; i++)
						{
							var instLos = mConstructieDeel.Instantie.Model[opgbObject.Relatie[i]] as DhInstantie;
							if (instLos != null)
							{
								var segment = instLos.GetWorldLine();
								if (segment != null)
								{
									var isKozijnAansluitlijn = false;
									// A deel object KNSO.KnoopWandKozijn marks a wall-frame joint,
									// which is recorded with the part's own instance and its
									// "lengte" offset. Any other joint uses the joint instance and
									// its overhang.
									foreach (DhDbObject deelObject in instLos.GeefDeelObjecten())
									{
										if (deelObject.ObjectId == KNSO.KnoopWandKozijn)
										{
											isKozijnAansluitlijn = true;
											break;
										}
									}
									if (!isKozijnAansluitlijn)
									{
										VerwerkLosseKnoopLijn(instLos, segment as DhGeLijnSegment);
									}
									else
									{
										VerwerkWandKozijnKnoopLijn(mConstructieDeel.Instantie, segment as DhGeLijnSegment);
									}
								}
							}
						}
					}
				}
			}

			// Only an opening part with a grid parent gets a surface. For all other parts
			// Oppervlak stays as it was.
			if (mConstructieDeel.Instantie.GetGridParent() != null && mConstructieDeel.Instantie.Klasse == DhDbKlasseEnum.DhOpening)
			{
				mOppervlak = mConstructieDeel.Instantie.GetWorldSurface();
			}

			return true;
		}

		/// <summary>
		/// Dispatches every related instance of every opbouw item of a part group. LagenStapelen
		/// goes to AnalyseerSchil with hoofdMateriaal false, whatever the argument. A window with
		/// frame goes to AnalyseerBuitenKozijnMetFrame as a non-door. Any other instance is
		/// skipped.
		/// </summary>
		public void AnalyseerVullingBDG(DhInstantie vullingBDG, DhGeOppervlak posOppervlak, string Naam, bool hoofdMateriaal, DhInstantie ConstructieInstantie)
		{
			foreach (DhItemOpbouw opgbObject in vullingBDG.GeefOpbouwItems())
			{
				if (opgbObject.Relatie != null)
				{
					for (int i = 0; i < opgbObject.Relatie.Count; i++)
					{
						var vulling = mConstructieDeel.Instantie.Model[opgbObject.Relatie[i]] as DhInstantie;
						switch (true)
						{
							case true when vulling.GeefDeelObjectIds().Contains(BDPAT.LagenStapelen):
								{
									AnalyseerSchil(vulling, posOppervlak, Naam, false, ConstructieInstantie);
									break;
								}
							case true when vulling.GeefDeelObjectIds().Contains(BDGOPB.BuitenKozijnMetFrame):
								{
									DhInstantie window = vulling.Typed<IOpening>().Window()?.Instance;
									DhInstantie frame = vulling.Typed<IOpening>().Frame()?.Instance;
									var isDeur = false;

									AnalyseerBuitenKozijnMetFrame(window, frame, posOppervlak, isDeur, Naam, ConstructieInstantie);

									break;
								}
						};
					}
				}
			}
		}

		/// <summary>
		/// Records one SchilVulling for a shell on the given surface. A null shell adds nothing.
		/// </summary>
		public void AnalyseerSchil(DhInstantie schil, DhGeOppervlak posOppervlak, string Naam, bool hoofdMateriaal, DhInstantie ConstructieInstantie)
		{
			if (schil == null) return;
			DhConstructieDeelSchilVulling sv = new DhConstructieDeelSchilVulling
			{
				Instantie = schil,
				HoofdMaterialisatie = hoofdMateriaal,
			};
			
			// A surface whose plane is not horizontal is moved so that its plane origin is at
			// zero, and its X axis is rotated onto the global X axis. Transformeer is called on
			// posOppervlak itself, the same object stored in sv.Oppervlak below.
			if (!(posOppervlak.BasisVlak as DhGeBasisVlakPlat).Normaal.IsParallel(DhGeRichting.ZAs()))
			{
				
				var transformatie = new DhGeTransformatie();
				transformatie.Verplaats(-(posOppervlak.BasisVlak as DhGeBasisVlakPlat).Oorsprong);
				transformatie.RoteerRelatief((posOppervlak.BasisVlak as DhGeBasisVlakPlat).XAs, DhGeRichting.XAs());
				posOppervlak.Transformeer(transformatie);
			}
			
			sv.Oppervlak = posOppervlak;
			sv.ObjectVerwijzing = schil.ObjectId.ToString();
			sv.Instantie = schil;
			sv.NaamInSjabloon = Naam;
			sv.ConstructieInstantie = ConstructieInstantie;
			
			// Shells of a roof plane are categorised as "schil dak". Other parts leave the
			// category as DhConstructieDeelSchilVulling sets it.
			if (mConstructieDeel is DhDakVlak)
			{
				sv.Categorie = "schil dak";
			}
			// The thickness and placement point are read here and again after the floor-only
			// geometry request below. The later values are stored, and any difference between the
			// two reads is printed.
			var schilDikteSchil = schil.GeefEigenschapWaarde(Property.BuildingPartThickness, 0.0);
			var schilUitlijningSchil = schil.GeefEigenschapWaarde(Property.BuildingPartPlacementPoint, 0.0);

			if (mConstructieDeel is DhVloerVlak)
			{
				using (new DhGePuntTolerantieOverride(0.05))
				{
					try
					{
						// For floors, the geometry property is requested under a 0.05 tolerance
						// and its result is discarded. A DhException here is ignored.
						schil.GeefEigenschapWaarde<DhGeGeometrie>(Property.BuildingPartGeometry, null);
					}
					catch (DhException)
					{}
				}
			}
			var schilDikte = sv.SchilDikte = schil.GeefEigenschapWaarde(Property.BuildingPartThickness, 0.0);
			var schilUitlijning = sv.SchilUitlijning = schil.GeefEigenschapWaarde(Property.BuildingPartPlacementPoint, 0.0);

			if (!schilDikteSchil.Equals(schilDikte))
			{
				Console.WriteLine($"Schil dikte {schil.Naam} niet gelijk");
			}

			if (!schilUitlijningSchil.Equals(schilUitlijning))
			{
				Console.WriteLine($"Schil uitlijning {schil.Naam} niet gelijk");
			}
			// Each call adds one entry. Analysing the same shell twice adds it twice.
			mConstructieDeel.SchilVullingen.Add(sv);
		}

		/// <summary>
		/// Classifies an opening filling into a DhConstructieDeelGatVulling, checking in this
		/// order: dormer, window with frame, loggia, stair hole, balcony, roof penetration. It then
		/// links the new entry to an earlier one with the same Wuid and appends it. A null surface
		/// adds nothing.
		/// </summary>
		public void AnalyseerBuitenKozijnMetFrame(DhInstantie kozijn, DhInstantie frame, DhGeOppervlak posOppervlak, bool isDeur, string NaamInSjabloon, DhInstantie ConstructieInstantie)
		{
			DhConstructieDeelGatVulling openingVulling = null;
			if (posOppervlak == null)
			{
				return;
			}
			// The dormer test needs a non-empty part name, so a dormer known only by its template
			// name falls through to the later checks.
			if (kozijn != null && HetIsEenDakkapel(kozijn.Naam, NaamInSjabloon))
			{
				if (kozijn.Items["hellingshoek"] != null)
				{
					// A slope of 0 becomes 45 for dormers. The new value is kept in mHellingshoek
					// and is used for later dormers of this part too.
					if (mHellingshoek == 0)
					{
						mHellingshoek = 45;
					}
					kozijn.Items["hellingshoek"].Waarde = mHellingshoek;
				}
				openingVulling = mConstructieDeel.KozijnInvoegen.AnalyseerVoorDakkapel(kozijn, frame, posOppervlak, NaamInSjabloon, ConstructieInstantie);
			}
			else if (kozijn != null && frame != null)
			{
				openingVulling = mConstructieDeel.KozijnInvoegen.AnalyseerBuitenKozijnMetFrame(kozijn, frame, posOppervlak, isDeur, NaamInSjabloon, ConstructieInstantie);
			}
			else if (HetIsEenLoggia(kozijn != null ? kozijn.Naam : "", NaamInSjabloon))
			{
				// A loggia gets no ObjectVerwijzing, so it can never become a geometry source for
				// a later opening.
				openingVulling = new DhConstructieDeelGatVullingLoggia
				{
					Oppervlak = posOppervlak,
					Categorie = NaamInSjabloon,
				};
				var startpunt = (posOppervlak.BasisVlak.TransformeerNaarGlobaal(posOppervlak.Buitenkant) as DhGePolylijn).GeefStartPunt();
				// The y and z of the start point are swapped. A global start point (100,200,300)
				// is stored as (100,300,200).
				openingVulling.Positie = new DhGePunt(startpunt.x, startpunt.z, startpunt.y);
				openingVulling.ConstructieInstantie = ConstructieInstantie;
			}
			else if (HetIsEenTrapgat(kozijn != null ? kozijn.Naam : "", NaamInSjabloon))
			{
				openingVulling = new DhConstructieDeelGatVulling
				{
					ObjectVerwijzing = kozijn != null ? kozijn.ObjectId.ToString() : "",
					Oppervlak = posOppervlak,
					Categorie = NaamInSjabloon,
				};
				var startpunt = (posOppervlak.BasisVlak.TransformeerNaarGlobaal(posOppervlak.Buitenkant) as DhGePolylijn).GeefStartPunt();
				openingVulling.Positie = new DhGePunt(startpunt.x, startpunt.z, startpunt.y);
				openingVulling.ConstructieInstantie = ConstructieInstantie;
				openingVulling.NaamInSjabloon = NaamInSjabloon;
				// A stair hole's template name gets the current count as a suffix when entries
				// already exist. With two entries, "trapgat" becomes "trapgat_2".
				if (mConstructieDeel.GatVullingen.Count > 0)
				{
					openingVulling.NaamInSjabloon = NaamInSjabloon + "_" + mConstructieDeel.GatVullingen.Count;
				}
			}
			else if (HetIsEenBalkon(kozijn != null ? kozijn.Naam : "", NaamInSjabloon))
			{
				openingVulling = new DhConstructieDeelGatVullingBalkon
				{
					ObjectVerwijzing = kozijn != null ? kozijn.ObjectId.ToString() : "",
					Oppervlak = posOppervlak,
					Categorie = NaamInSjabloon,
				};
				var startpunt = (posOppervlak.BasisVlak.TransformeerNaarGlobaal(posOppervlak.Buitenkant) as DhGePolylijn).GeefStartPunt();
				openingVulling.Positie = new DhGePunt(startpunt.x, startpunt.z, startpunt.y);
				openingVulling.ConstructieInstantie = ConstructieInstantie;
			}
			else if (HetIsEenDakdoorvoerMetFrame(kozijn))
			{
				openingVulling = new DhConstructieDeelGatVullingDakdoorvoer
				{
					ObjectVerwijzing = kozijn != null ? kozijn.ObjectId.ToString() : "",
					Instantie = kozijn,
					Oppervlak = posOppervlak,
				};
				var startpunt = (posOppervlak.BasisVlak.TransformeerNaarGlobaal(posOppervlak.Buitenkant) as DhGePolylijn).GeefStartPunt();
				(openingVulling as DhConstructieDeelGatVullingDakdoorvoer).Positie = new DhGePunt(startpunt.x, startpunt.z, startpunt.y);
				openingVulling.ConstructieInstantie = ConstructieInstantie;
				(openingVulling as DhConstructieDeelGatVullingDakdoorvoer).UitlijningPositieOpNok();
			}
			if (openingVulling != null)
			{
				// Every entry with a non-empty reference is built from a non-null kozijn, so the
				// model is read from kozijn. An empty reference compares as "".
				var openingObj = string.IsNullOrEmpty(openingVulling.ObjectVerwijzing)
					? "" : (kozijn.Model.InstantiesModel as DhInstantiesModel)
					.GeefInstantie(new Guid(openingVulling.ObjectVerwijzing)).WriteWuidString();
				foreach (var FacFieldVulling in mConstructieDeel.GatVullingen)
				{
					var openingObj1 = string.IsNullOrEmpty(FacFieldVulling.ObjectVerwijzing)
					? "" : (ConstructieInstantie.Model.InstantiesModel as DhInstantiesModel)
					.GeefInstantie(new Guid(FacFieldVulling.ObjectVerwijzing)).WriteWuidString();
					// Matching on the Wuid string makes the last earlier entry with an equal Wuid
					// the geometry supplier. Two entries without a reference both give "", so they
					// match as well.
					if (openingObj1 == openingObj)
					{
						openingVulling.GeometrieLeverancier = FacFieldVulling;
					}
				}
				mConstructieDeel.GatVullingen.Add(openingVulling);
			}
		}

		/// <summary>
		/// The position is the origin point multiplied by the world placement, which is the
		/// placement's translation.
		/// </summary>
		private void VerwerkLossePlaatsing(DhInstantie element, DhGeTransformatie transformatie)
		{
			DhConstructieDeelLossePlaatsing lp = new DhConstructieDeelLossePlaatsing(transformatie);
			lp.Instantie = element;
			lp.Positie = new DhGePunt() * transformatie;
			lp.ObjectVerwijzing = element.ObjectId.ToString();
			mConstructieDeel.LossePlaatsingen.Add(lp);
		}
		/// <summary>
		/// The pline is left unset when the segment is null. The offset comes from JointOverhang,
		/// using its value or, when that is null, its default.
		/// </summary>
		private void VerwerkLosseKnoopLijn(DhInstantie element, DhGeLijnSegment posOppervlak)
		{
			var lp = new DhConstructieDeelKnoopLijnPlaatsing
			{
				Instantie = element,
				ObjectVerwijzing = element.ObjectId.ToString()
			};
			if (posOppervlak != null)
			{
				lp.pline = new DhGePolylijn(posOppervlak);
			}
			var offsetItem = element.Items[Property.JointOverhang];
			if (offsetItem != null)
			{
				lp.Offset = DhWaarde.ObjectToDouble(offsetItem.Waarde ?? offsetItem.DefaultWaarde, out _);
			}

			mConstructieDeel.Knooplijnen.Add(lp);
		}

		/// <summary>
		/// Same as VerwerkLosseKnoopLijn, except that the offset is read from the element's
		/// "lengte" item.
		/// </summary>
		private void VerwerkWandKozijnKnoopLijn(DhInstantie element, DhGeLijnSegment posOppervlak)
		{
			var lp = new DhConstructieDeelKnoopLijnPlaatsing
			{
				Instantie = element,
				ObjectVerwijzing = element.ObjectId.ToString()
			};
			if (posOppervlak != null)
			{
				lp.pline = new DhGePolylijn(posOppervlak);
			}
			var offsetItem = element.Items["lengte"];
			if (offsetItem != null)
			{
				bool onzuiver;
				lp.Offset = DhWaarde.ObjectToDouble((offsetItem.Waarde != null) ? offsetItem.Waarde : offsetItem.DefaultWaarde, out onzuiver);
			}
			mConstructieDeel.Knooplijnen.Add(lp);
		}

		/// <summary>
		/// Needs a non-empty Naam. Once that holds, either Naam or NaamInSjabloon containing
		/// "dakkapel" counts.
		/// </summary>
		private bool HetIsEenDakkapel(string Naam, string NaamInSjabloon)
		{
			var isDakkapel = false;
			if (!string.IsNullOrEmpty(Naam))
			{
				if ((Naam.ToLower().Contains("dakkapel")) || NaamInSjabloon.ToLower().Contains("dakkapel"))
				{
					isDakkapel = true;
				}
			}
			return isDakkapel;
		}
		/// <summary>
		/// Calls ToLower on both names once either one is non-empty.
		/// </summary>
		private bool HetIsEenLoggia(string Naam, string NaamInSjabloon)
		{
			var isDakkapel = false;
			if (!string.IsNullOrEmpty(Naam) || !string.IsNullOrEmpty(NaamInSjabloon))
			{
				if ((Naam.ToLower().Contains("loggia")) || NaamInSjabloon.ToLower().Contains("loggia"))
				{
					isDakkapel = true;
				}
			}
			return isDakkapel;
		}
		/// <summary>
		/// Matches "trapgat" in either name, ignoring case, under the same non-empty rule as the
		/// loggia test.
		/// </summary>
		private bool HetIsEenTrapgat(string Naam, string NaamInSjabloon)
		{
			var isDakkapel = false;
			if (!string.IsNullOrEmpty(Naam) || !string.IsNullOrEmpty(NaamInSjabloon))
			{
				if ((Naam.ToLower().Contains("trapgat")) || NaamInSjabloon.ToLower().Contains("trapgat"))
				{
					isDakkapel = true;
				}
			}
			return isDakkapel;
		}

		/// <summary>
		/// Matches "balkon" in either name, ignoring case. It is tested only after the loggia and
		/// stair hole checks fail.
		/// </summary>
		private bool HetIsEenBalkon(string Naam, string NaamInSjabloon)
		{
			var isDakkapel = false;
			if (!string.IsNullOrEmpty(Naam) || !string.IsNullOrEmpty(NaamInSjabloon))
			{
				if ((Naam.ToLower().Contains("balkon")) || NaamInSjabloon.ToLower().Contains("balkon"))
				{
					isDakkapel = true;
				}
			}
			return isDakkapel;
		}

		/// <summary>
		/// False for a null instance. Otherwise true only when its deel object ids include
		/// BDOPB.DakdoorvoerMetFrame.
		/// </summary>
		private bool HetIsEenDakdoorvoerMetFrame(DhInstantie instantie)
		{
			if (instantie == null)
			{
				return false;
			}
			if ((instantie).GeefDeelObjectIds().Contains(BDOPB.DakdoorvoerMetFrame))
			{
				return true;
			}
			return false;
		}
	}
}
