/*
 * Treats a layout as a floor surface that holds a store of conceptual constructions and a grid,
 * and turns that store into 3D geometry, plan views and room boundary surfaces. The constructor
 * fills the store and the geometry helper that the shell-placing methods cast and use. In the
 * geometry and plan-view methods, each construction part is given the store's node lines before it
 * is drawn. Those loops skip or handle floor-surface entries before the construction-part test,
 * because DhVloerVlak is itself a construction part. Static helpers, which need no layout object,
 * rebuild wall joints, add grid dimension carriers and convert between instance trees and grid
 * template geometry.
 */
using System;
using System.Collections.Generic;
using Stramien.Geometrie;
using Stramien.Ruimte;
using LorsaLin;
using DorviNo;
using DhGeometrie;
using DhGeometrieBewerkingen;
using DhObject;
using DhGebouwModel.Grid;
using DhStramien;
using GalreLin;
using System.Linq;

namespace Stramien.Indeling
{
    public class DhIndelingDeel : Gevel.DhVloerVlak
    {
        #region Private en protected members 
        /// <summary>
        /// Default name returned by Naam until a caller sets another value.
        /// </summary>
        protected string mNaam = "Indeling";
        #endregion
        #region Constructors
        /// <summary>
        /// The base constructor runs first. Initaliseer then creates the store and geometry helper.
        /// The grid reference is taken from the store last, so IndelingDeelStramien ends up as the
        /// store's grid rather than the empty grid Initaliseer made.
        /// </summary>
        public DhIndelingDeel(DhInstantie teLezenInstantieBoom): base(teLezenInstantieBoom)
        {
            Initaliseer(teLezenInstantieBoom);
            IndelingDeelStramien = IndelingMagazijn.IndelingStramien;
        }
        /// <summary>
        /// Collects the room boundary surfaces: first those of the base floor surface, then those
        /// of every interior facade part in the layout, then those of the cabinet walls. Each
        /// surface taken from an interior part is stamped with this layout's ObjectId.
        /// </summary>
        public override List<DhRuimteConstructie> GeefRuimteConstructies(DhGeTransformatie trans = null)
        {
            List<DhRuimteConstructie> resultaat = new List<DhRuimteConstructie>();

            resultaat.AddRange(base.GeefRuimteConstructies());

            
            // Maps each cabinet wall's lower-left world point to its instance;
            // GiveRoomConstructionsCabinet sorts these keys to find cabinets that continue one
            // another in a row. Dictionary.Add throws when a key already exists, so two cabinets
            // whose points compare equal under DhGePunt's equality make this method throw.
            var linkonderpunten = new Dictionary<DhGePunt, DhInstantie>();

            foreach (var val in IndelingMagazijn.ConceptueleConstructies)
            {
                // Interior facade parts are tested first, so an entry that is both an interior
                // part and a room-separating cabinet wall is handled only as an interior part.
                if(val.InterneConstructieVerwijzing is Gevel.DhBinnenGevelDeel)
                {
                    var binnenwand = val.InterneConstructieVerwijzing as Gevel.DhBinnenGevelDeel;
                    binnenwand.Instantie.Set(Property.ConstructionWorldSurface, null);
                    var result = binnenwand.GeefRuimteConstructies(trans);
                    foreach(var x in result)
                    {
                        x.IndelingId = base.Instantie.ObjectId;
                    }
                    resultaat.AddRange(result);
                }else
                if(val.Instantie.GeefEigenschapWaarde<bool>(Property.BuildingPartSeperatingRoom, includeLowerHierachie: true) && val.Instantie.GeefDeelObjectIds().Contains(BDOPB.Kastenwand))
                {
                    // Room-separating parts that contain a Kastenwand sub-object are treated as
                    // cabinet walls. Their faces are not taken from the part but built later by
                    // GiveRoomConstructionsCabinet from the bounding box and world placement.
                    var kastenwand = new Gevel.DhBinnenGevelDeel(val.Instantie);
                    kastenwand.Instantie.Set(Property.ConstructionWorldSurface, null);
                    DhGeTransformatie planTrans = ConstructionGeometry.GetWorldPlacement(val.Instantie);
                    DhGePunt basis = new DhGePunt();
                    planTrans.Transformeer(basis);

                    var doosXYZ = val.Instantie.GeefEigenschapWaarde<DhGeGeometrie>(Property.BuildingPartGeometry, includeLowerHierachie: true).Model3D.GeefAfbeeldModel().BoundingBox;
                    
                    // The front-lower-left corner of the part's local bounding box, moved by the
                    // world placement, becomes the key that positions the cabinet in plan.
                    var planLinksOnder = doosXYZ.LinksOnderVoor.Copy() as DhGePunt;
                    planTrans.Transformeer(planLinksOnder);

                    linkonderpunten.Add(planLinksOnder, val.Instantie);
                }
            }

            // Cabinet faces are appended last, after the faces of all interior parts.
            resultaat.AddRange(GiveRoomConstructionsCabinet(linkonderpunten, trans));

            return resultaat;    
        }

        #endregion
        /// <summary>
        /// Level of the storey, read from the store on every access.
        /// </summary>
        public double StoreyLevel
        {
            get { return IndelingMagazijn.StoreyLevel; }
        }

        /// <summary>
        /// Gross floor area, read from the store on every access.
        /// </summary>
        public DhGeOppervlak BrutoVloerOppervlak
        {
            get { return IndelingMagazijn.BrutoVloerOppervlak;}
        }

        /// <summary>
        /// Holds the conceptual constructions. It is set in the constructor and read by the
        /// instance methods that build geometry, plan views and room surfaces.
        /// </summary>
        public DhIndelingMagazijn IndelingMagazijn { get; set; }
        /// <summary>
        /// Grid of this layout; the constructor and MaakUitInstantieBoom set it to the store's
        /// grid.
        /// </summary>
        public DhIndelingStramien IndelingDeelStramien { get; set; }
        public string Naam
        {
            get { return mNaam;  }
            set { mNaam = value; }
        }
        #region Publieke methoden

        /// <summary>
        /// Refreshes IndelingDeelStramien from the store, then builds Geometrie and adjusts its
        /// display styles against this instance's model before returning it.
        /// </summary>
        public DhGeGeometrie MaakUitInstantieBoom()
        {
            IndelingDeelStramien = IndelingMagazijn.IndelingStramien;

            DhGeGeometrie geo = Geometrie();
            GeometrieBewerking.HackAfbeeldstijlenOpBCBManier(geo, base.Instantie.Model);
            return geo;
        }

        /// <summary>
        /// Produces template geometry in two steps. First the store's conceptual constructions are
        /// written to geometry. Then the grid found on IndelingBoom is set as the base of the
        /// store's grid, the grid is regenerated and its base grid is added to that same geometry.
        /// GenereerStramien runs only after BasisStramien is set.
        /// </summary>
        public DhGeGeometrie InstantieBoomNaarSjabloonGeo( DhGebouwModel.DhInstantiesModel buildingModel, DhModel searchModel, DhInstantie IndelingBoom)
        {
            DhGeGeometrie geo = null;
            
            geo = IndelingMagazijn.ConceptueleConstructiesNaarGeo(Wuid, buildingModel);

            DhIndelingStramien stramien = IndelingMagazijn.IndelingStramien;

            DhStramienObject geselecteerd = ConstructionGeometry.GetGrid(IndelingBoom);
            stramien.BasisStramien       = geselecteerd;
            stramien.GenereerStramien();
            geo = ConstructiesGeoTolk.BasisStramienNaarGeo(stramien.BasisStramien, geo);


            return geo;
        }

        /// <summary>
        /// Works in the opposite direction to InstantieBoomNaarSjabloonGeo. The grid is read back
        /// from template geometry, and a fresh store builds and returns a new instance tree for it
        /// in the given models; no existing layout object is involved.
        /// </summary>
        public static DhInstantie SjabloonGeoNaarInstantieBoom( DhGebouwModel.DhInstantiesModel buildingModel, DhModel searchModel, DhGeGeometrie StramienSjabloonGeometrie )
        {
            DhIndelingStramien IndelingStramien = new ConstructiesGeoTolk().BepaalStramienUitGeo(StramienSjabloonGeometrie) ;

            DhIndelingMagazijn IndelingMagazijn = new DhIndelingMagazijn();
            return IndelingMagazijn.MaakInstantieBoom( buildingModel, searchModel, IndelingStramien);
        }

        #region joints light innerwall innerwall
        /// <summary>
        /// Replaces joints where interior walls of the layout meet the dwelling's facades or common
        /// walls. For each pair whose world surfaces overlap in height and intersect, the nearest
        /// existing joint of the interior wall is deleted. That joint is of one of three kinds:
        /// interior–interior, interior–separating or facade–interior. A new joint is then created
        /// on its grid line, with common-wall or facade credentials depending on the other wall,
        /// and linked to both walls.
        /// </summary>
        public static void UpdateInnerwallOuterwallJoints(DhInstantie layoutInstantie, DhInstantie dwelling, DhGebouwModel.DhInstantiesModel buildingModel, DhModel searchModel)
        {
            //Get all facades and common walls of the dwelling
            var walls = dwelling.Typed<IBuilding>().Facades().Instances<IConstruction>().ToList();
            // Facades come first and common walls after; every one of them is tried against every
            // layout wall.
            walls.AddRange(dwelling.Typed<IBuilding>().CommonWalls().Instances<IConstruction>());

            //Get all walls
            var walls1 = layoutInstantie.Typed<ILayoutConstruction>().LayoutConstructions();

            //Are checking Innerwall with outerwall
            foreach (var wall1Instance in walls1.Instances<IConstruction>())
            {
                // Walls without a world surface cannot be intersected and are passed over.
                var wall1Geometry = ConstructionGeometry.GetWorldSurface(wall1Instance);
                if (wall1Geometry == null)
                    continue;
                var wall1BB = wall1Geometry.BoundingBox;

                //Find walls1 connection wall2
                foreach (var wall2Instance in walls)
                {             
                    var wall2Geometry = ConstructionGeometry.GetWorldSurface(wall2Instance);
                    if (wall2Geometry == null)
                        continue;
                    // Height test on the bounding boxes before intersecting. For example, an
                    // interior wall spanning z 0..2600 and a facade spanning 2700..5400 fail
                    // because 2600 < 2700. Ranges that only touch still pass.
                    var wall2BB = wall2Geometry.BoundingBox;
                    //Check z 
                    if (wall1BB.ZMin > wall2BB.ZMax || wall1BB.ZMax < wall2BB.ZMin)
                        continue;
                    

                    // An empty intersection means the walls do not meet and no joint is touched.
                    // Only the first intersection result is used below for measuring distances.
                    var wall1Soeciaal = wall2Geometry.Snij(wall1Geometry);
                    if (wall1Soeciaal.Count == 0)
                        continue;

                    // The three joint kinds are gathered in this order. OrderBy below is stable,
                    // so joints at equal distance keep this order and an interior–interior joint
                    // wins a tie.
                    List<DhInstantie> joints = wall1Instance.Typed<IConstruction>().Joints().Instances<IJoint>().ToList().FindAll(x => x.GeefDeelObjectIds().Contains(KNST.BinnenwandBinnenwand));
                    joints.AddRange(wall1Instance.Typed<IConstruction>().Joints().Instances<IJoint>().ToList().FindAll(x => x.GeefDeelObjectIds().Contains(KNST.Binnenwand_woningscheidendeWand)));
                    joints.AddRange(wall1Instance.Typed<IConstruction>().Joints().Instances<IJoint>().ToList().FindAll(x => x.GeefDeelObjectIds().Contains(KNST.Gevel_binnenwand)));

                    //Find the closest joint to the end zone
                    var allJoints = new List<Tuple<double, DhInstantie>>();
                    //Get Length of new joint
                    foreach (var instance in joints)
                    {
                        var wall1Part = ConstructionGeometry.GetWorldLine(instance);
                        int SegmentIndex = 0;
                        // Distance from the first intersection result to the midpoint of the
                        // joint's world line; the nearest joint is the one replaced.
                        var afstand = wall1Soeciaal.First().BepaalAfstand(wall1Part.GeefTussenPunt(), ref SegmentIndex);
                        allJoints.Add(Tuple.Create(afstand, instance));
                    }

                    // A wall with none of these joints keeps its joints and gets no new one for
                    // this pair.
                    if (allJoints.Count == 0)
                        continue;

                    allJoints = allJoints.OrderBy(tuple => tuple.Item1).ToList();


                    // The grid line is read before the joint tree is deleted, because the new
                    // joint is placed on that same line.
                    DhStramienSegment line = ConstructionGeometry.GetGridLine(allJoints.First().Item2);

                    // Removes the nearest joint's instance tree from the building model.
                    buildingModel.VerwijderInstantieBoom(allJoints.First().Item2.ObjectId, true);
                        

                    DhInstantie newJointObject = null;
                    // A wall2 carrying the Woningscheider sub-object gets common-wall credentials;
                    // any other facade or common wall gets facade credentials.
                    if (wall2Instance.GeefDeelObjectIds().Contains( CONST.Woningscheider))
                    {
                        newJointObject = ConstructionGeometry.GetJointInstanceWithTheseCredentials(JointCredentials.InteriorWallCommonWall, line, dwelling, buildingModel, searchModel);
                    }
                    else
                    {
                        newJointObject = ConstructionGeometry.GetJointInstanceWithTheseCredentials(JointCredentials.InteriorWallFacade, line, dwelling, buildingModel, searchModel);
                    }
                    
                    // Only a joint that exists is linked. It is linked to both walls, so the joint
                    // lists of both walls refer to the same new object.
                    if (newJointObject != null)
                    {

                        InstanceTree.AddStructureItem(wall1Instance, StructureItem.ConstructionJoints, newJointObject);
                        InstanceTree.AddStructureItem(wall2Instance, StructureItem.ConstructionJoints, newJointObject);
                    }                        
                }
            }
        }
        /// <summary>
        /// Runs the same pass as UpdateInnerwallOuterwallJoints, but between pairs of the layout's
        /// own walls and with wall-to-wall credentials. Each pair is visited in both orders, once
        /// with each wall as wall1. A replacement happens only when the nearest joint lies within
        /// the thickness of wall2's first filling.
        /// </summary>
        public static void UpdateInnerwallInnerwallJoints(DhInstantie layoutInstantie, DhInstantie dwelling, DhGebouwModel.DhInstantiesModel buildingModel, DhModel searchModel)
        {
            //Get all walls
            var walls1 = layoutInstantie.Typed<ILayoutConstruction>().LayoutConstructions().Instances<IConstruction>();

            //Are checking Innerwall with innerwall
            foreach (var wall1Instance in walls1)
            {
                // Walls without a world surface are skipped, both as wall1 and as wall2.
                var wall1Geometry = ConstructionGeometry.GetWorldSurface(wall1Instance);
                if (wall1Geometry == null)
                    continue;
                var wall1BB = wall1Geometry.BoundingBox;
                //Find walls1 connection wall2
                foreach (var wall2Instance in walls1)
                {
                    //Zijn verschillend
                    if (wall1Instance.ObjectId == wall2Instance.ObjectId)
                        continue;

                    var wall2Geometry = ConstructionGeometry.GetWorldSurface(wall2Instance);
                    if (wall2Geometry == null)
                        continue;

                    // Same height-overlap test as in the facade pass; touching ranges count as
                    // overlap.
                    var wall2BB = wall2Geometry.BoundingBox;
                    //Check z 
                    if (wall1BB.ZMin > wall2BB.ZMax || wall1BB.ZMax < wall2BB.ZMin)
                        continue;
                    

                    // The first intersection result is the reference for the joint distances
                    // below.
                    var wall1Soeciaal = wall2Geometry.Snij(wall1Geometry);
                    if (wall1Soeciaal.Count == 0)
                        continue;

                    List<DhInstantie> joints = wall1Instance.Typed<IConstruction>().Joints().Instances<IJoint>().ToList().FindAll(x => x.GeefDeelObjectIds().Contains(KNST.BinnenwandBinnenwand));
                    joints.AddRange(wall1Instance.Typed<IConstruction>().Joints().Instances<IJoint>().ToList().FindAll(x => x.GeefDeelObjectIds().Contains(KNST.Binnenwand_woningscheidendeWand)));
                    joints.AddRange(wall1Instance.Typed<IConstruction>().Joints().Instances<IJoint>().ToList().FindAll(x => x.GeefDeelObjectIds().Contains(KNST.Gevel_binnenwand)));

                    //Find the closest joint to the end zone
                    var allJoints = new List<Tuple<double, DhInstantie>>();
                    //Get Length of new joint
                    foreach (var instance in joints)
                    {
                        var wall1Part = ConstructionGeometry.GetWorldLine(instance);
                        int SegmentIndex = 0;
                        // Distance from the intersection to the joint midpoint, measured as in the
                        // facade pass.
                        var afstand = wall1Soeciaal.First().BepaalAfstand(wall1Part.GeefTussenPunt(), ref SegmentIndex);
                        allJoints.Add(Tuple.Create(afstand, instance));
                    }

                    if (allJoints.Count == 0)
                        continue;

                    allJoints = allJoints.OrderBy(tuple => tuple.Item1).ToList();

                    // Limit on how far the nearest joint may lie from the intersection. It stays
                    // 300 only when wall2 has no filling. A filling without a thickness value
                    // yields 0.0, and then only a joint at distance 0 or less passes. For example,
                    // with a thickness of 100, a nearest distance of 80 leads to a replacement and
                    // 120 skips the pair.
                    var afstandJoint = 300.0; //initiele waarde
                    var voegTestInstantie = wall2Instance.Typed<IConstruction>().Fillings().Instances<IBuildingPart>().ToList().FirstOrDefault();
                    if(voegTestInstantie != null)
                    {
                        afstandJoint = voegTestInstantie.GeefEigenschapWaarde<double>(Property.BuildingPartThickness, 0.0);
                    }
                    
                    // When the nearest joint is too far away, this pair is left unchanged and the
                    // next wall2 is tried.
                    if (allJoints.First().Item1 > afstandJoint)
                        continue;

                    // The grid line is taken before deletion, because the new joint is built on
                    // it.
                    DhStramienSegment line = ConstructionGeometry.GetGridLine(allJoints.First().Item2);
                    buildingModel.VerwijderInstantieBoom(allJoints.First().Item2.ObjectId, true);
                    DhInstantie newJointObject = null;
                    // As in the facade method, only a joint that was actually created is linked.
                    newJointObject = ConstructionGeometry.GetJointInstanceWithTheseCredentials(JointCredentials.InteriorWallWall, line, dwelling, buildingModel, searchModel);
                    if (newJointObject != null)
                    {
                        InstanceTree.AddStructureItem(wall1Instance, StructureItem.ConstructionJoints, newJointObject);
                        InstanceTree.AddStructureItem(wall2Instance, StructureItem.ConstructionJoints, newJointObject);
                    }
                }
            }
        }

        #endregion joints light
        #region maatvoering
        /// <summary>
        /// Adds dimension carriers for the grid on instantieBoom to PlanView. For each of the first
        /// NZ-1 levels it places a carrier in the middle of each X bay and each Y bay. Each is a
        /// linear carrier across the full grid plus an auxiliary line extended 200 beyond both
        /// ends. Finally two overall carriers span the bounding box of all constructions. Bay
        /// points are built in grid coordinates and moved to global ones with the grid placement.
        /// The returned DhResultaat is new, with nothing set on it here.
        /// </summary>
        public static DhResultaat CreateMaatDragers(DhInstantie instantieBoom, DhGe2DModel PlanView)
        {
            DhStramienObject basis = ConstructionGeometry.GetGrid(instantieBoom);
            DhGeTransformatie transformatieNaarGlobaalStelsel = basis.Plaatsing.NaarGlobaal;

            // Height of the current level in grid coordinates. It starts at 0 and grows by
            // MatenZ[k] after each level, so level k lies at the sum of the first k Z sizes.
            double VelTotHoogte = 0;

            // With NZ of 1 or less, no bay carriers are made; only the two overall carriers after
            // the loop remain.
            for (int k=0;k<basis.NZ-1;k++)
            {

                //x
                double yMin1 = 0;
                double yMax1 = basis.GeefTotaalMaatY(basis.Parameters);

                // The auxiliary X lines extend 200 past both Y ends of the grid. For a total Y of
                // 9000 they run from -200 to 9200.
                double yOffset1 = 200;
                double yMinMin1 = yMin1 - yOffset1;
                double yMaxMax1 = basis.GeefTotaalMaatY(basis.Parameters) + yOffset1;
               
                for (int i = 0; i < basis.NX - 1; i++)
                {
                    double waardeX = 0;

                    // The midpoint of bay i is the sum of the earlier bay sizes plus half of bay
                    // i. With MatenX 3600 and 5400, the midpoints are 1800 and 3600 + 2700 = 6300.
                    for (int j = 0; j < i; j++)
                        waardeX += basis.MatenX[j].Waarde;
                    
                    waardeX += basis.MatenX[i].Waarde / 2;
                    
                    //3D-maatdragers omzetten naar 2D
                    DhGePunten startPunten = new DhGePunten();

                    //Hoofdlijnen
                    startPunten.Add(new DhGePunt(waardeX, yMin1, VelTotHoogte));
                    startPunten.Add(new DhGePunt(waardeX, yMax1, VelTotHoogte));
                    startPunten.Transformeer(transformatieNaarGlobaalStelsel);
                    DhGeMaatDrager md = new DhGeMaatDrager(new DhGePolylijn(startPunten), DhGeMaatDragerBestemming.Midden, DhGeMaatDragerSoort.Lineair, new DhGeSchaalSet(schaalAfhankelijk: true));

                    PlanView.Add(md);

                    //Hulplijnen
                    DhGePunten startPunten1 = new DhGePunten();
                    startPunten1.Add(new DhGePunt(waardeX, yMinMin1, VelTotHoogte));
                    startPunten1.Add(new DhGePunt(waardeX, yMaxMax1, VelTotHoogte));
                    startPunten1.Transformeer(transformatieNaarGlobaalStelsel);
                    DhGeMaatDrager md1 = new DhGeMaatDrager(new DhGePolylijn(startPunten1), DhGeMaatDragerBestemming.Lijn, DhGeMaatDragerSoort.Hulplijn, new DhGeSchaalSet(schaalAfhankelijk: true));

                    PlanView.Add(md1);
                }

                //y
                double xMin = 0;
                double xMax = basis.GeefTotaalMaatX(basis.Parameters);

                double xOffset = 200;
                double xMinMin = xMin - xOffset;
                double xMaxMax = basis.GeefTotaalMaatX(basis.Parameters) + xOffset;

                for (int i=0;i<basis.NY-1;i++)
                {
                    double waardeY = 0;

                    for (int j = 0; j < i; j++)
                    {                        
                        waardeY += basis.MatenY[j].Waarde;
                    }
                    
                    waardeY += basis.MatenY[i].Waarde / 2;

                    //3D-maatdragers omzetten naar 2D
                    DhGePunten startPunten = new DhGePunten();
                    startPunten.Add(new DhGePunt(xMin, waardeY, VelTotHoogte));
                    startPunten.Add(new DhGePunt(xMax, waardeY, VelTotHoogte));
                    startPunten.Transformeer(transformatieNaarGlobaalStelsel);
                    DhGeMaatDrager md = new DhGeMaatDrager(new DhGePolylijn(startPunten), DhGeMaatDragerBestemming.Midden, DhGeMaatDragerSoort.Lineair, new DhGeSchaalSet(schaalAfhankelijk: true));

                    PlanView.Add(md);

                    DhGePunten startPunten2 = new DhGePunten();
                    startPunten2.Add(new DhGePunt(xMinMin, waardeY, VelTotHoogte));
                    startPunten2.Add(new DhGePunt(xMaxMax, waardeY, VelTotHoogte));
                    startPunten2.Transformeer(transformatieNaarGlobaalStelsel);
                    DhGeMaatDrager md2 = new DhGeMaatDrager(new DhGePolylijn(startPunten2), DhGeMaatDragerBestemming.LijnBuiten, DhGeMaatDragerSoort.Hulplijn, new DhGeSchaalSet(schaalAfhankelijk: true));

                    PlanView.Add(md2);
                }

                //Volgende verdieping
                if (k<(basis.NZ-1))
                    VelTotHoogte += basis.MatenZ[k].Waarde;
            }

            //Buitenmaatdragers opstarten:
            var start = basis.BepaalStramienBoundingBox(basis.AlleConstructies);
            // The minimum and maximum corners of the bounding box over all constructions are taken
            // as grid positions and converted to locations by the grid.
            var maatPunt = basis.GeefStramienPuntLokatie(new DhStramienPunt(start.XMin, start.YMin, start.ZMin));
            var eindPunt = basis.GeefStramienPuntLokatie(new DhStramienPunt(start.XMax, start.YMax, start.ZMax));

            // The horizontal carrier runs from the minimum corner along x to the maximum x, and
            // the vertical one runs along y to the maximum y. Both keep the minimum corner's other
            // coordinate and its z.
            var hor = new DhGeMaatDrager(new DhGePolylijn(new DhGePunt(maatPunt.x,maatPunt.y,maatPunt.z), new DhGePunt(eindPunt.x, maatPunt.y, maatPunt.z)), DhGeMaatDragerBestemming.BuitenBuiten, DhGeMaatDragerSoort.Horizontale, new DhGeSchaalSet(schaalAfhankelijk: true));
            var ver = new DhGeMaatDrager(new DhGePolylijn(new DhGePunt(maatPunt.x, maatPunt.y, maatPunt.z), new DhGePunt(maatPunt.x, eindPunt.y, maatPunt.z)), DhGeMaatDragerBestemming.BuitenBuitenVerder, DhGeMaatDragerSoort.Horizontale, new DhGeSchaalSet(schaalAfhankelijk: true));

            PlanView.Add(hor);
            PlanView.Add(ver);
            return new DhResultaat();
        }
        #endregion maatvoering

        /// <summary>
        /// Builds the plan view of this layout at cuttingPlane. First, the floor surface's own plan
        /// view, made by the base class on the copy, is copied element by element into the
        /// plan-view model named naam. Each construction part is then drawn from its placed shell
        /// and added as wall plan geometry. Each placed instance that is not a layer is cut in a
        /// top view at the cutting height and copied into the same model. All additions go to the
        /// copy, which is returned.
        /// </summary>
        public override DhGeGeometrie CreatePlanView(DhGeGeometrie basis3DGeometrie, double cuttingPlane, double actualHeight, string naam)
        {
            var Dak3DGeometrie = basis3DGeometrie.Copy() as DhGeGeometrie;
            var DakPlanView = GridConstructionCreator.FindOrCreatePlanView(base.CreatePlanView(Dak3DGeometrie, cuttingPlane, actualHeight, naam), naam);

            // The plan-view model named naam in the working geometry; every 2D element below is
            // added to it.
            DhGe2DModel ruimteGevelModel = GridConstructionCreator.FindOrCreatePlanView(Dak3DGeometrie, naam); 

            foreach (DhGeElement element in DakPlanView)
            {
                var nieuwElement = element.Copy() as DhGeElement;
                ruimteGevelModel.Add(nieuwElement);
            }

            // The floor-surface test must stay before the construction-part test. DhVloerVlak is
            // assignable to DhConstructieDeel, as the assignment in
            // CreatePlanViewHoofdMaterialisatie shows, so swapping the tests would draw floor
            // surfaces as walls.
            foreach (var conc in IndelingMagazijn.ConceptueleConstructies)
            {
                // niet de geometrie van het ruimteplafond maar van de wandonderdelen die erboven uitsteken ophalen.
                if (conc.InterneConstructieVerwijzing is Gevel.DhVloerVlak)
                {
                    continue;
                }

                //verwijs naar geometrie van dadeldeel, 

                if (conc.InterneConstructieVerwijzing is Gevel.DhConstructieDeel)
                {
                    Gevel.DhConstructieDeel DhConstructie = conc.InterneConstructieVerwijzing as Gevel.DhConstructieDeel;
                    // Node lines are set from the store before Geometrie is called on the part;
                    // each drawing method here keeps this order.
                    DhConstructie.Knooplijnen = IndelingMagazijn.Knooplijnen;
                    var ConstructieGeometry = DhConstructie.Geometrie();
                    // Starts empty and is filled by PlaatsSchilGeometrie for this entry. The part
                    // then turns it into its own plan view, which is added to the working geometry
                    // under the part's instance.
                    DhGeGeometrie WallGeometry = new DhGeGeometrie();
                    (mConstructieDeelGeometrie as DhIndelingDeelGeometrie).PlaatsSchilGeometrie(conc, ConstructieGeometry, ref WallGeometry); // alleen plaatsingen
                    //WallGeometry contains all materials info.


                    ConstructieGeometry = DhConstructie.CreatePlanView(WallGeometry, cuttingPlane, actualHeight, naam);
                    // Move geometry to ruimteGevelModel MoveGeometry
                    GridConstructionCreator.AddPlanViewWallGeometry(Dak3DGeometrie, DhConstructie.Instantie, ConstructieGeometry);
                }
                //Als het een plaatsing is
                else if (conc.InterneConstructieVerwijzing is DhInstantie && (conc.InterneConstructieVerwijzing as DhInstantie).Klasse != DhDbKlasseEnum.Laag)
                {
                    // De loskoppeling is subgroep. Kun je gewoon overnemen
                    DhGeGeometrie geometrie3D = GeometrieBewerking.BepaalGeometrie(conc.InterneConstructieVerwijzing as DhInstantie);
                    // In the placement branch, the instance's own 3D geometry supplies the
                    // definitions and the conceptual entry's transformation positions it.
                    DhGeTransformatie transformatie = conc.PlaatsingsTransformatie;
                    DhGeGeometrie plaatsingGeometrie = new DhGeGeometrie();
                    // Definitions are merged into both the temporary placement geometry, which is
                    // cut below, and the returned working geometry, so both hold the definitions
                    // of geometrie3D.
                    plaatsingGeometrie.MergeDefinities(geometrie3D);
                    Dak3DGeometrie.MergeDefinities(geometrie3D);

                    // Zoek VormvastePlaatsingmodel
                    string codeVanModel = "";
                    // A model code is used only when the instance's 3D model consists of a single
                    // DhGeModelPlaatsing; in every other case codeVanModel stays empty and no
                    // shape-fixed placement is added.
                    DhGeElementen modelWithOutMat = geometrie3D.Model3D.Copy() as DhGeElementen;
                    if (modelWithOutMat.Count == 1 && modelWithOutMat[0] is DhGeModelPlaatsing)
                    {
                        codeVanModel = (modelWithOutMat[0] as DhGeModelPlaatsing).Code;
                    }

                    if (codeVanModel != "")
                    {
                        // Places the model code at the entry's transformation with scale-dependent
                        // settings; the object reference stored on it ties the element back to its
                        // conceptual entry.
                        var vormvastePlaatsing = new DhGe3DVormvastePlaatsing(codeVanModel, transformatie, new DhGeSchaalSet(schaalAfhankelijk: true));
                        // Nodig voor diagnose
                        vormvastePlaatsing.ZetTekstWaarde(DhGeCadCode.ObjectVerwijzingCode, conc.ObjectVerwijzing);
                        plaatsingGeometrie.Model3D.Add(vormvastePlaatsing);
                    }

                    // Top-view section of the placement geometry at cuttingPlane, with the
                    // bounding-box check switched off. The section model is named naam and turned
                    // into plan-view form before its elements are copied.
                    Dh3DNaar2DAanzichtConverter aanzichtConverter = new Dh3DNaar2DAanzichtConverter(plaatsingGeometrie)
                    {
                        CheckOpBoundingBox = false,
                        IsDoorsnedeAanzicht = true
                    };
                    aanzichtConverter.ZetAanzichtRichting(SnedeType.BovenAanzicht);
                    aanzichtConverter.SnedeHoogte = cuttingPlane;
                    var planModel = aanzichtConverter.CreateSnedeModel(naam);
                    // Records actualHeight as the storey level on the plan-view model;
                    // double.ToString uses the current culture's number format.
                    ruimteGevelModel.ZetInfo(DhGeCadCode.StoreyLevel, actualHeight.ToString());
                    aanzichtConverter.CreatePlanView(planModel, true);
                    // clone tbv basismodel
                    foreach (DhGeElement element in planModel)
                    {
                        var nieuwElement = element.Copy() as DhGeElement;
                        ruimteGevelModel.Add(nieuwElement);
                    }
                }
            }
            // Returns the working copy, not basis3DGeometrie.
            return Dak3DGeometrie;
        }
        /// <summary>
        /// Plan view for the main materialisation. Unlike CreatePlanView, this method draws
        /// floor-surface entries: it builds a DhVloerVlak from each entry's instance and copies
        /// that surface's base plan view into the model named naam. A second pass draws
        /// construction parts from Create3DGeometryHoofdMaterialisatie. Placed instances are not
        /// drawn here.
        /// </summary>
        public DhGeGeometrie CreatePlanViewHoofdMaterialisatie(DhGeGeometrie basis3DGeometrie, double cuttingPlane, double actualHeight, string naam)
        {
            var Dak3DGeometrie = basis3DGeometrie.Copy() as DhGeGeometrie;
            var DakPlanView = GridConstructionCreator.FindOrCreatePlanView(Dak3DGeometrie, naam);

            foreach (var conc in IndelingMagazijn.ConceptueleConstructies)
            {
                if (conc.InterneConstructieVerwijzing is Gevel.DhVloerVlak)
                {
                    // A new floor surface is built from the conceptual instance rather than taken
                    // from the stored reference; its node lines come from the store.
                    Gevel.DhConstructieDeel DhConstructie = new Gevel.DhVloerVlak(conc.ConceptueleConstructieInstantie);
                    DhConstructie.Knooplijnen = IndelingMagazijn.Knooplijnen;
                    var ruimteBasis = DhConstructie.Geometrie();
                    // base.CreatePlanView is the floor-surface version, applied here to each
                    // entry's geometry rather than to this layout's own geometry.
                    foreach (DhGeElement element in GridConstructionCreator.FindOrCreatePlanView(base.CreatePlanView(ruimteBasis, cuttingPlane, actualHeight, naam), naam))
                    {
                        var nieuwElement = element.Copy() as DhGeElement;
                        DakPlanView.Add(nieuwElement);
                    }
                }
            }

            // Second pass over the same store; floor surfaces are skipped because the first pass
            // already drew them.
            foreach (var conc in IndelingMagazijn.ConceptueleConstructies)
            {
                // niet de geometrie van het ruimteplafond maar van de wandonderdelen die erboven uitsteken ophalen.
                if (conc.InterneConstructieVerwijzing is Gevel.DhVloerVlak)
                {
                    continue;
                }

                //verwijs naar geometrie van dadeldeel, 

                if (conc.InterneConstructieVerwijzing is Gevel.DhConstructieDeel)
                {

                    Gevel.DhConstructieDeel DhConstructie = conc.InterneConstructieVerwijzing as Gevel.DhConstructieDeel;
                    DhConstructie.Knooplijnen = IndelingMagazijn.Knooplijnen;
                    var ConstructieGeometry = DhConstructie.Create3DGeometryHoofdMaterialisatie();
                    DhGeGeometrie WallGeometry = new DhGeGeometrie();
                    (mConstructieDeelGeometrie as DhIndelingDeelGeometrie).PlaatsSchilGeometrie(conc, ConstructieGeometry, ref WallGeometry); // alleen plaatsingen
                    //WallGeometry contains all materials info.


                    ConstructieGeometry = DhConstructie.CreatePlanView(WallGeometry, cuttingPlane, actualHeight, naam);
                    // Move geometry to ruimteGevelModel MoveGeometry
                    GridConstructionCreator.AddPlanViewWallGeometry(Dak3DGeometrie, DhConstructie.Instantie, ConstructieGeometry);

                }
            }
            return Dak3DGeometrie;
        }

        /// <summary>
        /// Assembles the 3D geometry, starting with the floor surface from the base class. For each
        /// construction part, its stored source geometry is placed as a shell into the same
        /// geometry. For each placed instance that is not a layer, MaakLossePlaatsingen is called
        /// on the whole geometry. Floor-surface entries are skipped before the construction-part
        /// test, because a DhVloerVlak also counts as a construction part.
        /// </summary>
        public override DhGeGeometrie Geometrie()
        {
            var geo = new DhGeGeometrie();
            geo = base.Geometrie();

            // een standaard de basisruimte: de basisruimte met rekenhoogte

            // wandschillen plaatsen
            foreach (var conc in IndelingMagazijn.ConceptueleConstructies)
            {
                // niet de geometrie van het ruimteplafond maar van de wandonderdelen die erboven uitsteken ophalen.
                if (conc.InterneConstructieVerwijzing is Gevel.DhVloerVlak)
                {
                    continue;
                }

                        // verwijs naar geometrie van dadeldeel, 
                        if (conc.InterneConstructieVerwijzing is Gevel.DhConstructieDeel)
                        {
                            Gevel.DhConstructieDeel DhConstructie = conc.InterneConstructieVerwijzing as Gevel.DhConstructieDeel;
                            DhConstructie.Knooplijnen = IndelingMagazijn.Knooplijnen;
                            // The wall shell comes from the instance's ConstructionSourceGeometry
                            // property, searched in lower hierarchy levels too, not from the
                            // part's Geometrie method.
                            var wall = DhConstructie.Instantie.GeefEigenschapWaarde<DhGeGeometrie>(Property.ConstructionSourceGeometry, includeLowerHierachie: true);
                            (mConstructieDeelGeometrie as DhIndelingDeelGeometrie).PlaatsSchilGeometrie(conc, wall, ref geo); // alleen plaatsingen
                        }
                        //Als het een plaatsing is
                        else if (conc.InterneConstructieVerwijzing is DhInstantie &&  (conc.InterneConstructieVerwijzing as DhInstantie).Klasse != DhDbKlasseEnum.Laag)
                        {
                            // De loskoppeling is subgroep. Kun je gewoon overnemen
                            mConstructieDeelGeometrie.MaakLossePlaatsingen(geo);
                        }
            }
            return geo;
        }
        /// <summary>
        /// Works like Geometrie, but each construction part supplies
        /// Create3DGeometryHoofdMaterialisatie instead of its stored source geometry, and placed
        /// instances are not added.
        /// </summary>
        public DhGeGeometrie GeometrieHoofdMaterialisatie()
        {
            var geo = new DhGeGeometrie();
            geo = base.Geometrie();

            // een standaard de basisruimte: de basisruimte met rekenhoogte

            // wandschillen plaatsen
            foreach (var conc in IndelingMagazijn.ConceptueleConstructies)
            {
                // niet de geometrie van het ruimteplafond maar van de wandonderdelen die erboven uitsteken ophalen.
                if (conc.InterneConstructieVerwijzing is Gevel.DhVloerVlak)
                {
                    continue;
                }

                // verwijs naar geometrie van dadeldeel, 
                if (conc.InterneConstructieVerwijzing is Gevel.DhConstructieDeel)
                {
                    Gevel.DhConstructieDeel DhConstructie = conc.InterneConstructieVerwijzing as Gevel.DhConstructieDeel;
                    DhConstructie.Knooplijnen = IndelingMagazijn.Knooplijnen;
                    var wall = DhConstructie.Create3DGeometryHoofdMaterialisatie();
                    (mConstructieDeelGeometrie as DhIndelingDeelGeometrie).PlaatsSchilGeometrie(conc, wall, ref geo); // alleen plaatsingen
                }
            }
            return geo;
        }
        #endregion
        #region Private methoden

        /// <summary>
        /// Sets up the state the other methods depend on. It creates the geometry helper bound to
        /// this layout, which the shell methods cast to DhIndelingDeelGeometrie. It also creates
        /// the store, read from the instance tree with a reference to this layout. The grid created
        /// here is replaced by the constructor right afterwards.
        /// </summary>
        private void Initaliseer(DhInstantie teLezenInstantie)
        {
            
            mConstructieDeelGeometrie = new DhIndelingDeelGeometrie(this);
            IndelingMagazijn = new DhIndelingMagazijn(teLezenInstantie, this);

            
            IndelingDeelStramien = new DhIndelingStramien();
            
        }

        /// <summary>
        /// Builds vertical faces, all 2600 high, for each cabinet wall in plan order: by x, then by
        /// y, of the lower-left point. Each cabinet gets a front face along the placement's x
        /// column and a start side face along the y column. It also gets a back face offset by the
        /// depth, plus an end face only when it is the last cabinet of a row. Length and depth come
        /// from the local bounding box. Every face is a closed polygon marked kastwand with the
        /// cabinet's id and this layout's id.
        /// </summary>
        private List<DhRuimteConstructie> GiveRoomConstructionsCabinet( Dictionary<DhGePunt, DhInstantie> linkonderpunten, DhGeTransformatie trans)
        {
            var result = new List<DhRuimteConstructie>();
            // A deferred query: every Count() and ElementAt call runs the sort again. The order
            // stays the same each time because the dictionary is not changed here.
            var ordered = linkonderpunten.OrderBy(p => p.Key.x).ThenBy(p => p.Key.y) ;
            for (int i = 0; i < ordered.Count(); i++)
            {
                var juistpunt = ordered.ElementAt(i);
                DhGeTransformatie planTrans = ConstructionGeometry.GetWorldPlacement(juistpunt.Value);
                // The first and second columns of the world placement give the cabinet's length
                // and depth directions in plan.
                var xas = planTrans.GeefKolommen()[0];
                var yas = planTrans.GeefKolommen()[1];

                
                double thicknessCab = juistpunt.Value.GeefEigenschapWaarde<double>(Property.BuildingPartThickness, 0.0); 
                double DistanceCab = juistpunt.Value.GeefEigenschapWaarde<double>(Property.BuildingPartLength, 0.0);                                
                // Fixed face height, the same for every cabinet whatever its geometry.
                int CabHeight = 2600;

                var doosXYZ = juistpunt.Value.GeefEigenschapWaarde<DhGeGeometrie>(Property.BuildingPartGeometry, includeLowerHierachie: true).Model3D.GeefAfbeeldModel().BoundingBox;
                // The bounding-box length and height replace the values read from the properties
                // just above. The box's Hoogte serves as the depth measured along the y column.
                DistanceCab = doosXYZ.Lengte;
                thicknessCab = doosXYZ.Hoogte;


                // nu de punten in 
                DhGePunt juist = juistpunt.Key;
                bool isLast = true;
                // If the next cabinet's point lies on this cabinet's front line, the two form a
                // row. The length is then cut to the distance to the next point, and no end face
                // is made, so the next cabinet's start face closes the gap. Example: a cabinet at
                // (0,0,0) with x column (1,0,0) and length 1200, followed by one at (800,0,0),
                // gets length 800 and no end face. If the next one is at (1500,0,0) instead, the
                // cabinet keeps 1200 and gets an end face.
                if (((i+1) < ordered.Count()))
                {
                    DhGePunt volgende = ordered.ElementAt(i + 1).Key.Copy() as DhGePunt;
                    if (new DhGeLijnSegment(new DhGePunt(juist.x, juist.y, juist.z), new DhGePunt(juist.x + DistanceCab * xas.x, juist.y + DistanceCab * xas.y, juist.z)).PuntOp(volgende))
                    {
                        DistanceCab = new DhGeLijnSegment(new DhGePunt(juist.x, juist.y, juist.z), volgende).Lengte();
                        isLast = false;
                    }
                }                

                // Front face: the bottom edge runs from juist along the length direction, then the
                // outline goes up 2600 and back. The first point is repeated at the end to close
                // the polygon.
                DhGePunten basis = new DhGePunten();
                basis.Add(new DhGePunt(juist));
                basis.Add(new DhGePunt(juist.x + DistanceCab * xas.x, juist.y + DistanceCab * xas.y, juist.z));
                basis.Add(new DhGePunt(juist.x + DistanceCab * xas.x, juist.y + DistanceCab * xas.y, juist.z + CabHeight));
                basis.Add(new DhGePunt(juist.x, juist.y, juist.z + CabHeight));
                basis.Add(juist);

                DhGePolygoon basisSurface = new DhGePolygoon(basis);
                // The faces are built in world coordinates and then moved by trans. With a null
                // trans they stay as built, as the wall surfaces do.
                if (trans != null)
                    basisSurface.Transformeer(trans);
                var basisresult = new DhRuimteConstructie();
                basisresult.Type = DhRuimteConstructie.ConstructieType.kastwand;
                basisresult.InstantieId = juistpunt.Value.ObjectId;
                basisresult.Oppervlak = new DhGeOppervlak(basisSurface);
                basisresult.IndelingId = Instantie.ObjectId;
                result.Add(basisresult);

                
                // Start side face, spanning the depth along the y column from juist.
                DhGePunten vaste1 = new DhGePunten();
                vaste1.Add(new DhGePunt(juist));
                vaste1.Add(new DhGePunt(juist.x + thicknessCab * yas.x, juist.y + thicknessCab * yas.y, juist.z));
                vaste1.Add(new DhGePunt(juist.x + thicknessCab * yas.x, juist.y + thicknessCab * yas.y, juist.z + CabHeight));
                vaste1.Add(new DhGePunt(juist.x, juist.y, juist.z + CabHeight));
                vaste1.Add(juist);

                DhGePolygoon vaste1Surface = new DhGePolygoon(vaste1);
                if (trans != null)
                    vaste1Surface.Transformeer(trans);
                var vaste1result = new DhRuimteConstructie();
                vaste1result.Type = DhRuimteConstructie.ConstructieType.kastwand;
                vaste1result.InstantieId = juistpunt.Value.ObjectId;
                vaste1result.Oppervlak = new DhGeOppervlak(vaste1Surface);
                vaste1result.IndelingId = Instantie.ObjectId;
                
                result.Add(vaste1result);

                // End side face at the far end, made only when no cabinet continues the row.
                if (isLast)
                {
                    DhGePunten vasteEind1 = new DhGePunten();
                    vasteEind1.Add(new DhGePunt(juist.x + DistanceCab * xas.x, juist.y + DistanceCab * xas.y, juist.z));
                    vasteEind1.Add(new DhGePunt(juist.x + DistanceCab * xas.x + thicknessCab * yas.x, juist.y + DistanceCab * xas.y + thicknessCab * yas.y, juist.z));
                    vasteEind1.Add(new DhGePunt(juist.x + DistanceCab * xas.x + thicknessCab * yas.x, juist.y + DistanceCab * xas.y + thicknessCab * yas.y, juist.z + CabHeight));
                    vasteEind1.Add(new DhGePunt(juist.x + DistanceCab * xas.x, juist.y + DistanceCab * xas.y, juist.z + CabHeight));
                    vasteEind1.Add(new DhGePunt(juist.x + DistanceCab * xas.x, juist.y + DistanceCab * xas.y, juist.z));

                    DhGePolygoon vasteEind1Surface = new DhGePolygoon(vasteEind1);
                    if (trans != null)
                        vasteEind1Surface.Transformeer(trans);
                    var vasteEind1result = new DhRuimteConstructie();
                    vasteEind1result.Type = DhRuimteConstructie.ConstructieType.kastwand;
                    vasteEind1result.InstantieId = juistpunt.Value.ObjectId;
                    vasteEind1result.Oppervlak  = new DhGeOppervlak(vasteEind1Surface);
                    vasteEind1result.IndelingId = Instantie.ObjectId;
                    result.Add(vasteEind1result);
                }

                // Back face, parallel to the front and shifted by the depth along the y column.
                DhGePunten vaste2 = new DhGePunten();
                vaste2.Add(new DhGePunt(juist.x + thicknessCab * yas.x, juist.y + thicknessCab * yas.y, juist.z));
                vaste2.Add(new DhGePunt(juist.x + DistanceCab * xas.x + thicknessCab * yas.x, juist.y + DistanceCab * xas.y + thicknessCab * yas.y, juist.z));
                vaste2.Add(new DhGePunt(juist.x + DistanceCab * xas.x + thicknessCab * yas.x, juist.y + DistanceCab * xas.y + thicknessCab * yas.y, juist.z + CabHeight));
                vaste2.Add(new DhGePunt(juist.x + thicknessCab * yas.x, juist.y + thicknessCab * yas.y, juist.z + CabHeight));
                vaste2.Add(new DhGePunt(juist.x + thicknessCab * yas.x, juist.y + thicknessCab * yas.y, juist.z));

                DhGePolygoon vaste2Surface = new DhGePolygoon(vaste2);
                if (trans != null)
                    vaste2Surface.Transformeer(trans);
                var vaste2result = new DhRuimteConstructie();
                vaste2result.Type = DhRuimteConstructie.ConstructieType.kastwand;
                vaste2result.InstantieId = juistpunt.Value.ObjectId;
                vaste2result.Oppervlak = new DhGeOppervlak(vaste2Surface);
                vaste2result.IndelingId = Instantie.ObjectId;
                result.Add(vaste2result);
            }
            // Faces for each cabinet are appended in the order front, start, end (only for the
            // last of a row), back.
            return result;
        }
        #endregion
    }
}
