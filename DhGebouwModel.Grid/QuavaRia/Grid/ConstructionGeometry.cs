/*
 * Converts construction instances between grid-relative descriptions, stored as XML strings in
 * instance properties, and world-space geometry. Grid polygons, placements and joint lines are
 * evaluated against the grid of the instance found by GetGridParent. Snap methods then pin single
 * coordinates of the result to other instances' world geometry, and the setters write XML back and
 * flag the property as changed. The reverse direction walks the cumulative measurement lists to
 * turn world points into fractional grid indices, keeping offsets below zero or past the last grid
 * line as expression strings. Joint lookup matches existing joints by credentials and grid line,
 * may split an overlapping joint into two instances, and creates a new joint when nothing matches.
 * Ground-plate and tree geometry, plan-view cut heights and rounded positional hash strings are
 * also derived here.
 */
using LorsaLin;
using DorviNo;
using DhEval;
using DhGeometrie;
using DhGeometrieBewerkingen;
using DhInvoegen;
using DhObject;
using DhStramien;
using GalreLin;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Common.Logging;

namespace DhGebouwModel.Grid {
    /// <summary>
    /// Holds only static members and no fields, so every call works purely on the instances, grids
    /// and models passed in.
    /// </summary>
    public class ConstructionGeometry {
        /// <summary>
        /// Prefers a world surface already stored in ConstructionWorldSurface. When nothing usable
        /// is stored, Wall and Opening instances take their grid parent's surface, and every other
        /// instance evaluates its grid polygon against the parent grid and then applies the
        /// polygon's snap methods.
        /// </summary>
        public static DhGeOppervlak GetWorldSurface(DhInstantie instance) {
            var result = new DhGeOppervlak();

            if (instance.Items[Property.ConstructionWorldSurface] != null) {
                var xml = instance.GeefEigenschapWaarde<string>(Property.ConstructionWorldSurface, null, true, true);
                // Only text that begins with the DhGeOppervlak element name, compared
                // case-insensitively, is parsed; any other content leaves result empty and falls
                // through to the computed surface.
                if (xml != null && xml.StartsWith("<DhGeOppervlak", StringComparison.InvariantCultureIgnoreCase)) {
                    var xmlDocument = new XmlDocument();
                    xmlDocument.LoadXml(xml);
                    // The surface content sits one level below the DhGeOppervlak wrapper element,
                    // so XmlRead receives the wrapper's first child rather than the wrapper
                    // itself.
                    var element = DhXml.XmlGetElement(xmlDocument.FirstChild);
                    result.XmlRead(element.FirstChild);
                }
            }

            // Also reached when the property exists but holds null, other text, or XML that yields
            // an empty surface.
            if (result.Empty) {
                if (instance.Klasse == DhDbKlasseEnum.Wall || instance.Klasse == DhDbKlasseEnum.Opening) {
                    // Walls and openings carry no grid polygon of their own, so the lookup
                    // recurses to the instance chosen by GetGridParent and returns that surface
                    // unchanged.
                    return GetWorldSurface(GetGridParent(instance));
                }
                // GetParentGrid throws when no grid parent is found, so a construction without a
                // parent fails here rather than producing an empty surface.
                var parent = GetParentGrid(instance);
                var polygon = GetGridSurface(instance);
                // The grid polygon is evaluated with default DhStramienParameters, and
                // PolygonToSurface turns the world polygon into a plane plus an outline in that
                // plane's local coordinates.
                result = PolygonToSurface(polygon.BerekenPolygoon(parent, new DhStramienParameters()));
                var instanceModel = instance.Model.InstantiesModel as DhInstantiesModel;
                // Snaps run after the plain evaluation, so each one replaces a single coordinate
                // of an already computed surface.
                result = ExecuteGridMethods(polygon, result, instanceModel);
            }
            return result;
        }

        /// <summary>
        /// Builds a plane through the polygon's start point with its averaged normal and projects
        /// the polygon onto it. It then moves the plane origin to the lower-left-front corner of
        /// the projected outline's local bounding box and returns the outline expressed in that
        /// moved plane. Both planes pass through EnsureYAxisIsPointedUpwards, so their local axes
        /// follow the same orientation rule.
        /// </summary>
        public static DhGeOppervlak PolygonToSurface(DhGePolygoon polygon) {
            var irregularPlane = EnsureYAxisIsPointedUpwards(new DhGeBasisVlakPlat(PolygonNormal(polygon), polygon.GeefStartPunt()));
            var projectedPolygon = polygon.Projecteer(irregularPlane);
            // The bounding box is taken in local plane coordinates, so LinksOnderVoor is the
            // minimum corner within the plane and not in world axes.
            var boundingBox = ((DhGePolylijn)irregularPlane.TransformeerNaarLokaal(projectedPolygon)).BoundingBox;
            var origin = boundingBox.LinksOnderVoor;
            var globalOrigin = irregularPlane.TransformeerNaarGlobaal(origin);
            // The normal is recomputed from the projected polygon, whose points all lie in one
            // plane, so the final plane matches the flattened outline even when the input polygon
            // was slightly non-planar.
            var normalizedPlane = EnsureYAxisIsPointedUpwards(new DhGeBasisVlakPlat(PolygonNormal(projectedPolygon), globalOrigin));
            return new DhGeOppervlak(normalizedPlane, normalizedPlane.TransformeerNaarLokaal(polygon.Projecteer(normalizedPlane)));
        }

        /// <summary>
        /// Sums the cross products of consecutive vertices taken as position vectors. For a closed
        /// point list this sum is twice the enclosed area times the unit normal, so the direction
        /// follows the winding order. Example: (0,0,0),(1,0,0),(1,1,0),(0,1,0),(0,0,0) gives 0 +
        /// (0,0,1) + (0,0,1) + 0 = (0,0,2), which normalises to (0,0,1).
        /// </summary>
        public static DhGeRichting PolygonNormal(DhGePolygoon polygon) {
            // Zip pairs each point with its successor, so n points give n-1 products; with fewer
            // than two points the sequence is empty and Aggregate without a seed throws.
            var result = polygon.PolylijnPunten.Zip(polygon.PolylijnPunten.Skip(1), (v1, v2) => {
                return new DhGeRichting(v1).UitProduct(new DhGeRichting(v2));
            }).Aggregate((n1, n2) => n1 + n2);
            // Normalising after summing lets larger polygons dominate only in magnitude; the
            // returned direction has unit length either way.
            result.Normaliseer();
            return result;
        }

        /// <summary>
        /// Serialises the surface with XmlWrite under a DhGeOppervlak element, which is the form
        /// GetWorldSurface accepts, and stores it through ZetEigenschap. Instances without the
        /// ConstructionWorldSurface entry are rejected with a DhException.
        /// </summary>
        public static void SetWorldSurface(DhInstantie instance, DhGeOppervlak oppervlak) {
            if (instance.Items[Property.ConstructionWorldSurface] == null)
                throw new DhException("Deze instantie is geen constructie");

            var document = new XmlDocument();
            var node = DhXml.XmlCreateElement(document, "DhGeOppervlak");
            oppervlak.XmlWrite(node);
            instance.ZetEigenschap(Property.ConstructionWorldSurface, document.InnerXml);
        }

        /// <summary>
        /// Reads the ConstructionGridPolygon XML into a new grid polygon; the property entry must
        /// exist. XmlValue gives null for a missing value or unparseable XML, and that null is
        /// handed to XmlRead as is.
        /// </summary>
        public static DhStramienPolygoon GetGridSurface(DhInstantie instance) {
            if (instance.Items[Property.ConstructionGridPolygon] == null)
                throw new DhException("Deze instantie heeft geen strmaienpolygoon-eigenschap");
            var xmlDocument = XmlValue(instance, Property.ConstructionGridPolygon);
            var polygon = new DhStramienPolygoon();
            polygon.XmlRead(xmlDocument);
            return polygon;
        }

        /// <summary>
        /// Writes the serialised polygon straight into the item's Waarde and marks it DhGewijzigd
        /// itself, so the change status is set here rather than by a property setter.
        /// </summary>
        public static void SetGridSurface(DhInstantie instance, DhStramienPolygoon polygon) {
            if (instance.Items[Property.ConstructionGridPolygon] == null)
                throw new DhException("Deze instantie is geen constructie");

            instance.Items[Property.ConstructionGridPolygon].Waarde = polygon.XmlWriteString();
            instance.Items[Property.ConstructionGridPolygon].WijzigStatus = eWijzigStatus.DhGewijzigd;
        }

        /// <summary>
        /// Evaluates the placement's AangrijpingsPunt in the parent grid, applies that point's snap
        /// methods, and builds a transformation that rotates by HoekZ and moves to the snapped
        /// location. Origin and the snap helpers transform the point (0,0,0) with this result to
        /// obtain the placement's world position.
        /// </summary>
        public static DhGeTransformatie GetWorldPlacement(DhInstantie instance) {
            var instanceModel = instance.Model.InstantiesModel as DhInstantiesModel;
            var parent = GetParentGrid(instance);
            var placement = GetGridPlacement(instance);
            var originalGlobalLocation = placement.AangrijpingsPunt.BerekenLokatie(parent, new DhStramienParameters());
            var globalLocation = ExecuteGridMethods(placement.AangrijpingsPunt, originalGlobalLocation, instanceModel);

            // Only the standard reference point is accepted. The check runs after the location is
            // computed, so snap evaluation still happens before a non-standard placement throws.
            if (placement.ReferentiePunt != eReferentiePunt.Standaard) {
                throw new DhException("Momenteel worden alleen nog standaard-referentiepunten ondersteund");
            }
            var angleZ = placement.HoekZ;
            var result = new DhGeTransformatie();
            result.RoteerZ(angleZ);
            result.Verplaats(globalLocation);
            return result;
        }

        /// <summary>
        /// The property id comes from Property.GridLocation for this particular instance, so
        /// different instances may keep their placement in different properties. Returns null when
        /// the value is missing or is not valid XML.
        /// </summary>
        public static DhStramien0DPlaatsing GetGridPlacement(DhInstantie instance) {
            var xmlDocument = XmlValue(instance, Property.GridLocation(instance));
            if (xmlDocument == null) { return null; }
            var placement = new DhStramien0DPlaatsing();
            placement.XmlRead(xmlDocument);
            return placement;
        }

        /// <summary>
        /// A null placement stores a null value through the null-conditional call, which clears the
        /// location while still flagging the item as changed.
        /// </summary>
        public static void SetGridPlacement(DhInstantie instance, DhStramien0DPlaatsing placement) {
            var gridLocationPropId = Property.GridLocation(instance);
            if (instance.Items[gridLocationPropId] == null)
                throw new DhException("Instantie heeft geen eigenschap stramienlocatie");
            instance.Items[gridLocationPropId].Waarde = placement?.XmlWriteString();
            instance.Items[gridLocationPropId].WijzigStatus = eWijzigStatus.DhGewijzigd;
        }

        /// <summary>
        /// Evaluates the joint's grid line in the grid of its grid parent and then applies snap
        /// methods per end point. Null is returned when the parent has no Nx value, because GetGrid
        /// then gives null; a missing parent makes GetParentGrid throw instead.
        /// </summary>
        public static DhGeSegment GetWorldLine(DhInstantie instance) {
            var grid = GetParentGrid(instance);
            if (grid is null) { return null; }
            var segment = GetGridLine(instance);
            DhGeSegment result = segment.BerekenSegment(grid, new DhStramienParameters());
            DhInstantiesModel instanceModel = instance.Model.InstantiesModel as DhInstantiesModel;
            return ExecuteGridMethods(segment, result, instanceModel);
        }

        /// <summary>
        /// Same evaluation as the single-argument overload, but against the grid of an explicitly
        /// given instance, which skips the parent lookup and has no null check on the grid.
        /// </summary>
        public static DhGeSegment GetWorldLine(DhInstantie instance, DhInstantie forThisParent) {
            var grid = GetGrid(forThisParent);
            var segment = GetGridLine(instance);
            DhGeSegment result = segment.BerekenSegment(grid, new DhStramienParameters());
            DhInstantiesModel instanceModel = instance.Model.InstantiesModel as DhInstantiesModel;
            return ExecuteGridMethods(segment, result, instanceModel);
        }

        /// <summary>
        /// For a KL instance the grid parent is derived from its related CON instances, leaving out
        /// those whose part ids contain CONSO.RekenConstructie. If they all share one grid parent,
        /// that one is used; otherwise a parent that is itself one of those constructions wins;
        /// otherwise the first parent of class CON. With no such constructions, all three tests
        /// fail and null is returned. Every other class takes the first related instance of class
        /// CON, then GEB, then Level.
        /// </summary>
        public static DhInstantie GetGridParent(DhInstantie instance) {
            var instanceModel = instance.Model.InstantiesModel as DhInstantiesModel;
            if (instance.Klasse == DhDbKlasseEnum.KL) {
                var childInstances = instanceModel.GeefSubInstantieInstanties(instance.ObjectId, DhDbKlasseEnum.CON, Guid.Empty).Cast<Guid>().Select(instanceModel.GeefInstantie).Where(candidate => !(candidate.GeefDeelObjectIds()).Contains(CONSO.RekenConstructie)).ToList();
                // Every candidate construction must resolve to a grid parent; a single unresolved
                // one aborts the whole lookup with an exception.
                if (childInstances.Any(construction => GetGridParent(construction) == null))
                    throw new DhException("Constructions should have a parent");
                // Distinct uses default equality on the resolved parents, so one distinct value
                // means all constructions agree. Each GetGridParent call recurses, and the same
                // parents are recomputed in this and the following steps.
                if (childInstances.Select(GetGridParent).Distinct().Count() == 1) {
                    return GetGridParent(childInstances.First());
                }
                // Passing childInstances.Contains as the predicate selects a parent that is one of
                // the filtered constructions, so a nested construction is preferred over an outer
                // one.
                var candidateA = childInstances.Select(GetGridParent).FirstOrDefault(childInstances.Contains);
                if (candidateA != null) {
                    return candidateA;
                }
                // Can return null when no resolved parent has class CON.
                return childInstances.Select(GetGridParent).FirstOrDefault(p => p.Klasse == DhDbKlasseEnum.CON);
            }
            // The order of this array is the priority: a CON relation beats GEB, and GEB beats
            // Level.
            var klassen = new[] { DhDbKlasseEnum.CON, DhDbKlasseEnum.GEB, DhDbKlasseEnum.Level };
            foreach (var klasse in klassen) {
                var list = instanceModel.GeefSubInstantieInstanties(instance.ObjectId, klasse, Guid.Empty).Cast<Guid>().Select(instanceModel.GeefInstantie).Where(candidate => !(candidate.GeefDeelObjectIds()).Contains(CONSO.RekenConstructie)).ToList();
                if (list.Count > 0) {
                    // The instance is fetched again by its ObjectId, so the returned object is
                    // whatever the model gives for that id.
                    return instanceModel.GeefInstantie(list[0].ObjectId);
                }
            }
            return null;
        }

        /// <summary>
        /// Finds joints in allJoints whose BronVerwijzing equals credentials.BouwObject, whose part
        /// ids contain all four credential guids, and whose grid line matches gridLine. With
        /// matchPoints set, only identical or reversed lines count. Without it, collinear
        /// overlapping lines count too, and a joint that partly overlaps may be split into two
        /// instances. Found ids are appended to allJoints. When nothing matches, a new joint is
        /// created on gridLine, so a non-empty list is returned unless an argument is null.
        /// </summary>
        public static System.Collections.Generic.List<DhInstantie> GetJointInstanceWithTheseCredentials(JointCredentials credentials, DhStramienSegment gridLine, DhBasisGuidLijst allJoints, DhInstantiesModel instanceModel, DhModel searchModel, bool matchPoints = true) {
            var resultList = new System.Collections.Generic.List<DhInstantie>();
            if (gridLine is null || credentials is null || instanceModel is null || allJoints is null) { return null; }

            foreach (var instanceId in allJoints) {
                var instance = instanceModel.GeefInstantie(instanceId);
                if (instance is null) { continue; }
                var items = instance.GeefDeelObjectIds();
                var expectedBouwObject = instance.BronVerwijzing;
                // Joints from a different source object are skipped before any part-id or geometry
                // work is done.
                if (!(credentials.BouwObject == expectedBouwObject)) { continue; }
                var mismatch = false;
                var idSoortType = credentials.SoortType;
                var idSoort = credentials.Soort;
                // All four ids must be present among the instance's part ids; one missing id
                // rejects the candidate.
                foreach (var cond in new Guid[] { idSoortType, idSoort, credentials.Opbouw, credentials.Kenmerk }) {
                    if (!items.Contains(cond)) {
                        mismatch = true;
                        break;
                    }
                }
                if (mismatch) { continue; }
                var instanceGridLine = GetGridLine(instance);
                if (instanceGridLine is null) { continue; }
                // Exact mode never splits or copies anything: a candidate is either identical or
                // reversed, or it is ignored.
                if (matchPoints == true) {
                    if (gridLine.IsGelijkOfOmgedraaid(instanceGridLine) == true) {
                        resultList.Add(instance);
                    }
                    continue;
                }
                // Overlap mode first requires the lines to coincide; ValtSamenMet returning false
                // rejects non-collinear or non-overlapping candidates.
                if (gridLine.ValtSamenMet(instanceGridLine) == false) {
                    continue;
                }
                if (gridLine.IsGelijkOfOmgedraaid(instanceGridLine) == true) {
                    resultList.Add(instance);
                    continue;
                }

                // Plain geometric copies of both lines are used to compare lengths and to find
                // which end points of the shorter line lie on the longer one.
                var workGrid = MakeStandardLine(gridLine);
                var instanceStandard = MakeStandardLine(instanceGridLine);
                var relevantPoints = new DhGePunten();

                /*
                              INSTANCEsssssss
                     3 .-------------------------------. 4
                                     . X
                          . 1                     2 .

                    1 = workGrid.BeginPunt
                    2 = workGrid.EindPunt
                    3 = instanceStandard.BeginPunt
                    4 = instanceStandard.EindPunt
                    ^ find point
                */


                // if (instanceStandard is superset of workGrid) then
                //      pick the workGrid points         <----
                // if (workGrid is superset of instance) then
                //      pick the instanceStandard points

                if (workGrid.Lengte() < instanceStandard.Lengte()) {
                    // A fresh line is built for each Splits test, so whatever Splits does to the
                    // line it is called on never reaches instanceStandard, which is split for real
                    // further down. A non-null result is taken to mean the point lies on the line
                    // and cuts it.
                    if (MakeStandardLine(instanceGridLine).Splits(workGrid.BeginPunt) != null) {
                        relevantPoints.Add(workGrid.BeginPunt);
                    }
                    if (MakeStandardLine(instanceGridLine).Splits(workGrid.EindPunt) != null) {
                        relevantPoints.Add(workGrid.EindPunt);
                    }
                } else {
                    // When gridLine is not shorter, the roles swap: the candidate's end points are
                    // tested against gridLine.
                    if (MakeStandardLine(gridLine).Splits(instanceStandard.BeginPunt) != null) {
                        relevantPoints.Add(instanceStandard.BeginPunt);
                    }
                    if (MakeStandardLine(gridLine).Splits(instanceStandard.EindPunt) != null) {
                        relevantPoints.Add(instanceStandard.EindPunt);
                    }
                }

                if (relevantPoints.Count == 1) {
                    var relevantPart = instanceStandard.Splits(relevantPoints.FirstOrDefault()) as DhGeLijnSegment;
                    if (relevantPart != null) {
                        // The whole instance tree is copied so the second half of the joint gets
                        // its own instance with the same data.
                        var copiedInstance = instanceModel.KopieerInstantieBoom(instance);
                        var partA = MakeGridSegment(relevantPart);
                        var partB = MakeGridSegment(instanceStandard);
                        // partA comes from the Splits result and partB from instanceStandard after
                        // that call. The part that equals gridLine in either direction goes to the
                        // copy and the other stays on the existing instance, so the copy is the
                        // one returned for this request.
                        SetGridLine(instance, gridLine.IsGelijkOfOmgedraaid(partA) ? partB : partA);
                        SetGridLine(copiedInstance, gridLine.IsGelijkOfOmgedraaid(partA) ? partA : partB);
                        // The copy is registered under ConstructionJoints of every parent of the
                        // existing joint, so later GetAllJoints walks find it.
                        foreach (var parent in InstanceTree.GetParents(instance)) { InstanceTree.AddStructureItem(parent, StructureItem.ConstructionJoints, copiedInstance); };
                        resultList.Add(copiedInstance);
                    }
                    // When Splits yields no line segment, the candidate is neither split nor added
                    // to the result.
                    continue;
                }
                resultList.Add(instance);
            }

            // Ids of found joints, including new copies, are appended to the caller's allJoints
            // list, so later searches with the same list see them.
            if (resultList.Count != 0) {
                for (int i = 0; i < resultList.Count; i++) {
                    if (!allJoints.Contains(resultList[i].ObjectId)) { allJoints.Add(resultList[i].ObjectId); }
                }
                return resultList;
            }

            // No match: a new joint is instantiated from the credentials, placed on gridLine and
            // recorded in allJoints.
            var jointInstance = DhInstanceCreator.InstantiateJoint(credentials, instanceModel, searchModel);
            SetGridLine(jointInstance, gridLine);
            allJoints.Add(jointInstance.ObjectId);
            resultList.Add(jointInstance);
            return resultList;
        }

        /// <summary>
        /// Builds a plain geometric line from the Punt coordinates of the two end locations as they
        /// are stored, without evaluating them against a grid or applying snaps.
        /// </summary>
        private static DhGeLijnSegment MakeStandardLine(DhStramienSegment invoer) {
            return new DhGeLijnSegment(new DhGePunt(invoer.BeginPunt.Punt.x, invoer.BeginPunt.Punt.y, invoer.BeginPunt.Punt.z), new DhGePunt(invoer.EindPunt.Punt.x, invoer.EindPunt.Punt.y, invoer.EindPunt.Punt.z));
        }

        /// <summary>
        /// Inverse of MakeStandardLine: wraps plain coordinates as grid points in new locations, so
        /// the resulting segment carries no expressions or snap methods.
        /// </summary>
        private static DhStramienLijnSegment MakeGridSegment(DhGeLijnSegment invoer) {
            return new DhStramienLijnSegment(new DhStramienLokatie(new DhStramienPunt(invoer.BeginPunt.x, invoer.BeginPunt.y, invoer.BeginPunt.z)), new DhStramienLokatie(new DhStramienPunt(invoer.EindPunt.x, invoer.EindPunt.y, invoer.EindPunt.z)));
        }

        /// <summary>
        /// Collects joint ids reachable from the given instance through GetAllJoints and runs the
        /// list search in exact-match mode. The first joint found, or the one newly created, is
        /// returned. New ids are appended only to the locally collected list.
        /// </summary>
        public static DhInstantie GetJointInstanceWithTheseCredentials(JointCredentials credentials, DhStramienSegment gridLine, DhInstantie buildingInstance, DhInstantiesModel instanceModel, DhModel searchModel) {
            var resultList = new List<DhInstantie>();
            if (gridLine is null || credentials is null || instanceModel is null || buildingInstance is null) { return null; }

            var allJoints = GetAllJoints(new HashSet<Guid>(), buildingInstance);
            return GetJointInstanceWithTheseCredentials(credentials, gridLine, allJoints, instanceModel, searchModel).FirstOrDefault();
        }

        /// <summary>
        /// Compares the instance's grid line with the line of every joint returned by
        /// GeefAlleKnopen, skipping the instance itself. Only identical or reversed lines are
        /// returned; no overlap or splitting logic applies here.
        /// </summary>
        public static List<DhInstantie> GetJointInstancesAlongGridLine(DhInstantie instance) {
            var result = new List<DhInstantie>();
            var basisGridLine = GetGridLine(instance);
            if (basisGridLine is null) { return result; }
            var instanceModel = instance.Model.InstantiesModel as DhInstantiesModel;
            var jointInstanceIds = instanceModel.GeefAlleKnopen();
            foreach (var id in jointInstanceIds) {
                if (id == instance.ObjectId) { continue; }
                var otherInstance = instanceModel.GeefInstantie(id);
                var otherGridLine = GetGridLine(otherInstance);
                if (otherGridLine is null) { continue; }
                if (basisGridLine.IsGelijkOfOmgedraaid(otherGridLine) == true) {
                    result.Add(otherInstance);
                    continue;
                }
            }
            return result;
        }

        /// <summary>
        /// Always returns a new segment filled by XmlRead from the JointGridLine value. XmlValue
        /// gives null for a missing or unparseable value, and that null is handed to XmlRead
        /// unchanged.
        /// </summary>
        public static DhStramienSegment GetGridLine(DhInstantie instance) {
            var xmlDocument = XmlValue(instance, Property.JointGridLine);
            var line = new DhStramienLijnSegment();
            line.XmlRead(xmlDocument);
            return line;
        }

        /// <summary>
        /// Requires the JointGridLine entry, then writes the serialised line straight into Waarde
        /// and marks it DhGewijzigd.
        /// </summary>
        public static void SetGridLine(DhInstantie instance, DhStramienSegment line) {
            if (instance.Items[Property.JointGridLine] == null)
                throw new DhException("Deze instantie is geen knooplijn");
            instance.Items[Property.JointGridLine].Waarde = line.XmlWriteString();
            instance.Items[Property.JointGridLine].WijzigStatus = eWijzigStatus.DhGewijzigd;
        }

        /// <summary>
        /// Rebuilds a grid from line counts and semicolon-separated spacing lists; N lines give N-1
        /// spacings per axis. Example: Nx = 3 and MeasurementsX "3600;5400" give MatenX[0] = 3600
        /// and MatenX[1] = 5400, a total width of 9000.
        /// </summary>
        public static DhStramienObject GetGrid(DhInstantie instance) {
            // Only a missing or null Nx value yields null; Ny and Nz are read without checks and
            // are unboxed straight to int.
            if (instance.Items[Property.Nx(instance)]?.Waarde == null) { return null; }
            int countX = (int)instance.Items[Property.Nx(instance)].Waarde;
            int countY = (int)instance.Items[Property.Ny(instance)].Waarde;
            int countZ = (int)instance.Items[Property.Nz(instance)].Waarde;

            var result = new DhStramienObject();
            result.NX = countX;
            result.NY = countY;
            result.NZ = countZ;
            var measurementsStringX = instance.Items[Property.MeasurementsX(instance)].Waarde as string;
            // int.Parse throws on text that is not an integer. Entries beyond N-1 are ignored, and
            // too few entries make the list indexer throw.
            List<int> measurementsX = measurementsStringX.Split(';').Select(int.Parse).ToList();
            for (int i = 0; i < result.NX - 1; i++) {
                result.MatenX[i] = new DhStramienMaat { Waarde = measurementsX[i] };
            }

            var measurementsStringY = instance.Items[Property.MeasurementsY(instance)].Waarde as string;
            List<int> measurementsY = measurementsStringY.Split(';').Select(int.Parse).ToList();
            for (int i = 0; i < result.NY - 1; i++) {
                result.MatenY[i] = new DhStramienMaat { Waarde = measurementsY[i] };
            }

            // Z spacings are read only when there are at least two Z lines; otherwise MatenZ keeps
            // whatever the new grid object starts with.
            if (countZ > 1) {
                var measurementsStringZ = instance.Items[Property.MeasurementsZ(instance)].Waarde as string;
                List<int> measurementsZ = measurementsStringZ.Split(';').Select(int.Parse).ToList();
                for (int i = 0; i < result.NZ - 1; i++) {
                    result.MatenZ[i] = new DhStramienMaat { Waarde = measurementsZ[i] };
                }
            }


            return result;
        }

        ///<summary>
        ///Aanmaak van baseplate geometrie
        ///</summary>
        ///<param name="dwelling">Gebouw-instantie uit het instantiemodel</param>
        public static DhGeGeometrie BaseplateGeometry(DhInstantie dwelling) {
            // Builds a grass-covered soil slab around the dwelling's grid footprint plus two tree
            // elements behind it. The footprint width and length are the sums of the X and Y
            // spacings of the dwelling's grid, and all elements are lowered by gridHeight.
            var result = new DhGeGeometrie();

            var groundStyle = MakeTextureStyle("Grondplaat - Gras", @"Data\Afbeeldstijlen\afbeeldingen\gras-1.jpg", @"Data\Afbeeldstijlen\afbeeldingen\Gras-1500mm-NORMAL.jpg", 1500);
            var soilStyle = MakeTextureStyle("Grondplaat - Aarde", @"Data\Afbeeldstijlen\afbeeldingen\kurk(1).jpg", @"Data\Afbeeldstijlen\afbeeldingen\tuinaarde-300mm-NORMAL.jpg", 300);
            // Both styles are added to result before any element uses them, so
            // ZetStijlObjectIdsUitDef below can resolve their definitions from result.
            result.AfbeeldDefinities.Add(groundStyle);
            result.AfbeeldDefinities.Add(soilStyle);

            var grid = GetGrid(dwelling);
            var gridWidth = grid.MatenX.Sum(measure => measure.Waarde);
            var gridLength = grid.MatenY.Sum(measure => measure.Waarde);

            // waarde variabelen
            const double margin = 3000d;
            // margin extends the slab 3000 in front (negative y), marginTree extends it 6000
            // behind the grid where the trees stand, and overhang widens it 200 on each side in x.
            const double marginTree = 6000d;
            const double overhang = 200d;
            const double groundSoilThickness = 350d;
            const double soilGrassThickness = 50d;
            // Every element is shifted by this value, so the ground surface ends up 100 below z =
            // 0.
            double gridHeight = -100d; // overriding L - de hoogte van de constructiegrids

            // 2 baseplates
            var polyline = new DhGePolygoon(new DhGePunt[] {
                new DhGePunt(-overhang             , -margin             , 0),
                new DhGePunt(gridWidth + overhang  , -margin             , 0),
                new DhGePunt(gridWidth + overhang  , gridLength + marginTree , 0),
                new DhGePunt(-overhang             , gridLength + marginTree , 0)
                });
            // Example: width 9000 and length 12000 give a slab outline from x = -200 to 9200 and y
            // = -3000 to 18000.
            var greenShape = new DhGeExtrudedPolygon(polyline, soilGrassThickness);
            var greenfield = new DhGeMassiefElement {
                Vorm = greenShape,
                SchaalSet = new DhGeSchaalSet(true),
                StijlDefObjectId = groundStyle.ObjectId
            };
            // The grass slab moves down by its 50 thickness plus 100, to z = -150, so an upward
            // extrusion of 50 ends at the ground level of -100.
            greenfield.Transformeer(new DhGeTransformatie(new DhGePunt(0, 0, -soilGrassThickness + gridHeight)));
            greenfield.ZetStijlObjectIdsUitDef(result, new DhGeInvalshoek(DimensieType.Dimensie3D, KijkwijzeType.Aanzicht));
            result.Model3D.Add(greenfield);

            var soilShape = new DhGeExtrudedPolygon(polyline, groundSoilThickness);
            var soil = new DhGeMassiefElement {
                Vorm = soilShape,
                SchaalSet = new DhGeSchaalSet(true),
                StijlDefObjectId = soilStyle.ObjectId
            };
            // The soil moves down by 50 + 350 + 100 to z = -500, so its 350 thickness ends at
            // -150, directly under the grass layer.
            soil.Transformeer(new DhGeTransformatie(new DhGePunt(0, 0, -(soilGrassThickness + groundSoilThickness) + gridHeight)));
            soil.ZetStijlObjectIdsUitDef(result, new DhGeInvalshoek(DimensieType.Dimensie3D, KijkwijzeType.Aanzicht));
            result.Model3D.Add(soil);


            // Both trees are 5000 wide with three textured planes each; they differ in height
            // (3500 and 4500) and in texture.
            var bushGeometrieA = TreeGeometry(5000, 3500, 3, @"Data\Texturen\groen-bomen-013-A-1024px-4000mm-(transparantOO)-BITMAP.png", @"Data\Texturen\groen-bomen-013-B-1024px-4000mm-(transparantOO)-BITMAP.png");
            var bushGeometrieB = TreeGeometry(5000, 4500, 3, @"Data\Texturen\groen-bomen-011-A-1024px-6000mm-(transparantOO)-BITMAP.png", @"Data\Texturen\groen-bomen-011-B-1024px-6000mm-(transparantOO)-BITMAP.png");

            var bushGeometries = new[] { bushGeometrieA, bushGeometrieB };

            //Vult de definities cq styles aan met de bush geometrieën
            foreach (var bushGeometrie in bushGeometries) {
                // The tree definitions are merged into result so the style ids carried by the
                // copied tree elements resolve in the combined geometry.
                result.ModelDefinities.Merge(bushGeometrie.ModelDefinities);
                result.AfbeeldDefinities.Merge(bushGeometrie.AfbeeldDefinities);
            }

            //Plaatst de bomen tegenover de constructie
            foreach (var bushTransform in new[] { Tuple.Create(0, new DhGePunt(gridWidth * 1 / 4d, gridLength + marginTree * 3 / 4d, 0)),
                                                  Tuple.Create(1, new DhGePunt(gridWidth * 3 / 4d, gridLength + marginTree * 2 / 3d, 0))}) {
                var bush = bushGeometries[bushTransform.Item1];
                var bushTranslation = new DhGeTransformatie(bushTransform.Item2);
                // The translation is extended with the same -100 z offset used for the slabs, so
                // the trees stand on the ground surface.
                bushTranslation.Verplaats(new DhGePunt(0, 0, gridHeight));
                foreach (var plantPart in bush.Model3D) {
                    // Each element is copied before it is transformed, so the tree geometries
                    // built above keep their elements in place.
                    var geometry = plantPart.Copy() as DhGeElement;
                    result.Model3D.Add(geometry);
                    geometry.Transformeer(bushTranslation);
                }
            }


            return result;

        }

        /// <summary>
        /// Builds a billboard-style plant from one to four upright textured rectangles rotated
        /// about the local z axis and sharing the centre line x = 0. Texture A is used for
        /// even-numbered planes and texture B for odd ones; with no B file, A is used for all of
        /// them.
        /// </summary>
        public static DhGeGeometrie TreeGeometry(double Breedte, double Hoogte, int AantalVlakken, string BitmapBestandsnaamA, string BitmapBestandsnaamB, DhGeSchaalSet SchaalSet = null, string LaagNaam = "NLSfb 90.Standaard") {

            //Controle aangeleverde parameters
            if (Breedte < 1 || Hoogte < 1) { throw new ArgumentException("Aangeleverde dimensies zijn ongeldig."); }
            if (AantalVlakken < 1 || AantalVlakken > 4) { throw new ArgumentException("Aangeleverde vlakken ligt buiten bereik."); }

            var transparantOO = "transparantOO";
            // File A must be non-blank and contain the marker string held in transparantOO; file B
            // may be null but, when given, must pass the same check.
            if (string.IsNullOrWhiteSpace(BitmapBestandsnaamA) || !BitmapBestandsnaamA.Contains(transparantOO)) { throw new ArgumentException("Aangeleverde bestandsnaam A is ongeldig."); }
            if (BitmapBestandsnaamB != null) { if (string.IsNullOrWhiteSpace(BitmapBestandsnaamB) || !BitmapBestandsnaamB.Contains(transparantOO)) { throw new ArgumentException("Aangeleverde bestandsnaam B is ongeldig."); } }
            if (SchaalSet is null) { SchaalSet = new DhGeSchaalSet(true); };

            var geometry = new DhGeGeometrie();
            var afbeeldDefinities = geometry.AfbeeldDefinities;
            var model3D = geometry.Model3D;

            //Maak besturingsobject voor hun, stijlen
            var tekenStijl1 = new DhGeTekenStijl();
            // The texture's scale factors equal the rectangle's width and height.
            var vlakTexture = new DhGeVlakTexture(SchaalSet)
            {
                BestandsNaam = BitmapBestandsnaamA,
                SchaalFactorX = Breedte,
                SchaalFactorY = Hoogte,
                WeerschijnFactor = 0
            };
            tekenStijl1.VlakStijl.Add(vlakTexture);
            afbeeldDefinities.Add(tekenStijl1);

            //Maak oneven vlakken aan
            DhGeTekenStijl tekenStijl2 = null;
            if (AantalVlakken > 1 && BitmapBestandsnaamB != null) {
                tekenStijl2 = new DhGeTekenStijl();
                // Style B gets a copied texture with only the file name replaced, so both styles
                // share scale and reflection settings while keeping separate texture objects.
                vlakTexture = vlakTexture.Copy() as DhGeVlakTexture;
                vlakTexture.BestandsNaam = BitmapBestandsnaamB;
                tekenStijl2.VlakStijl.Add(vlakTexture);
                afbeeldDefinities.Add(tekenStijl2);
            }
            else if (AantalVlakken > 1) { tekenStijl2 = tekenStijl1; }

            //Maak een polygon/vlak die kan worden gebruikt om de bush te gebruiken
            var punten = new DhGePunten();
            punten.Add(new DhGePunt(0, 0, 0));
            punten.Add(new DhGePunt(Breedte, 0, 0));
            punten.Add(new DhGePunt(Breedte, Hoogte, 0));
            punten.Add(new DhGePunt(0, Hoogte, 0));
            // The first point is repeated at the end, closing the rectangle outline explicitly.
            punten.Add(new DhGePunt(0, 0, 0));
            var polygon = new DhGePolygoon(punten);

            // The plane is spanned by world x and world z, so the width runs along x and the
            // height stands vertically.
            var bush1 = new DhGe2DElement(new DhGeOppervlak(new DhGeBasisVlakPlat(new DhGeRichting(1, 0, 0), new DhGeRichting(0, 0, 1), new DhGePunt(0, 0, 0)), polygon), SchaalSet)
            {
                Laag = new DhGeLaag(LaagNaam)
            };

            var transform = new DhGeTransformatie();
            // Shifting by half the width centres each rectangle on the vertical axis through the
            // origin before any rotation.
            transform.Verplaats(new DhGePunt(-0.5 * Breedte, 0, 0));
            if (AantalVlakken == 1) // Alleen 1 vlak, plaats deze
            {
                bush1.StijlObjectId = tekenStijl1.ObjectId;
                bush1.Transformeer(transform);
                model3D.Add(bush1);
            }
            else // Er zijn meerdere vlakken nodig, maak / hergebruik extra vlakken
            {
                // After every copy the shared transform is rotated by a further (1 + 1/n)·π, so
                // copy i carries i rotation steps. For n = 3 the step is 240°, giving 0°, 240° and
                // 480° (= 120°); for n = 2 the 270° step puts the planes at right angles; for n =
                // 4 the 225° step gives plane orientations 45° apart.
                double aangrijpingsHoek = (1 + 1d / AantalVlakken) * Math.PI;
                for (var i = 0; i < AantalVlakken; i++) {
                    var geometry2 = bush1.Copy() as DhGe2DElement;
                    geometry2.StijlObjectId = ((i % 2) == 0) ? tekenStijl1.ObjectId : tekenStijl2.ObjectId;
                    geometry2.Transformeer(transform);
                    model3D.Add(geometry2);
                    transform.RoteerZ(aangrijpingsHoek);
                }
            }

            return geometry;
        }


        /// <summary>
        /// Starts from the local-to-global transformation of the instance's world surface plane.
        /// When the outline reaches below x = 0 by more than the point tolerance, the plane with
        /// the reversed normal and the same origin is used instead. For facades both are replaced
        /// by a pure z rotation plus the plane origin.
        /// </summary>
        public static DhGeTransformatie GetTopLevelConstructionTransformation(DhInstantie instance, bool isFacade) {
            var worldSurface = GetWorldSurface(instance);
            var irregularPlane = worldSurface.BasisVlak as DhGeBasisVlakPlat;
            var trafoWorldSurface = irregularPlane.NaarGlobaal;
            var result = trafoWorldSurface;
            var minX = ((DhGePolylijn)worldSurface.Buitenkant).BoundingBox.XMin;
            if (minX < 0 && Math.Abs(minX) > DhGePunt.PuntTolerantie) {
                var plane = new DhGeBasisVlakPlat(-irregularPlane.Normaal, irregularPlane.Oorsprong);
                result = plane.NaarGlobaal;
            }
            if (isFacade) {
                var newResult = new DhGeTransformatie();
                // The angle is the direction of the plane's local x axis projected onto the world
                // xy plane. Example: a first column of (0, 1, …) gives atan2(1, 0) = π/2.
                var angleZ = Math.Atan2(trafoWorldSurface.GeefVeld(1, 0), trafoWorldSurface.GeefVeld(0, 0));
                newResult.RoteerZ(angleZ);
                // Column 3 of the matrix holds the translation, which is the plane origin in world
                // coordinates.
                newResult.Verplaats(trafoWorldSurface.GeefKolommen()[3]);
                result = newResult;
            }
            return result;
        }

        /// <summary>
        /// Creates one plan-view request per layout in the building's BuildingLayouts relation.
        /// Each request runs from the z of that layout's top-level transformation up to 1500 above
        /// it and is keyed by the upper height as text. Example: origin z 2800 gives key "4300" and
        /// a request (2800, 4300, name). Two layouts at the same height produce the same key, and
        /// Dictionary.Add throws.
        /// </summary>
        public static Dictionary<string, DhGeometrieBewerkingen.Dh3DNaar2D5Converter.PlanViewVerzoek> GetAllPlanviewLevels(DhInstantie building) {
            var result = new Dictionary<string, DhGeometrieBewerkingen.Dh3DNaar2D5Converter.PlanViewVerzoek>();

            var layouts = building.Items[StructureItem.BuildingLayouts]?.Waarde as DhRelatie;
            if (layouts == null) return result;

            var layoutsWithOffset = new List<Tuple<DhInstantie, double>>();
            var offsets = new List<double>();
            for (int i = 0; i < layouts.Count; i++) {
                var layout = building.Model[layouts[i]] as DhInstantie;
                // Relation entries that do not resolve to an instance are skipped.
                if (layout == null) continue;
                var trafo = GetTopLevelConstructionTransformation(layout, false);
                // The last column of the transformation is its translation, so its z value is the
                // layout's base height.
                var origin = trafo.GeefKolommen().Last();

                var height = origin.z;
                var heightPlusOffset = height + 1500;
                var name = layout.GeefEigenschapWaarde<string>(Property.ConstructionName, null, true, true);
                result.Add(heightPlusOffset.ToString(), new DhGeometrieBewerkingen.Dh3DNaar2D5Converter.PlanViewVerzoek(height, heightPlusOffset, name));
            }
            return result;
        }

        /// <summary>
        /// Maps each segment's begin point to fractional X and Y grid indices with z = 0. One
        /// location is produced per segment, so the number of locations equals the number of
        /// segments.
        /// </summary>
        public static DhStramienPolygoon CalculateProjectedPolygoon(DhGePolygoon pline, DhStramienObject grid) {
            var stramienLokaties = new List<DhStramienLokatie>();
            foreach (var segment in pline.Segmenten) {
                var stramienLokatie = new DhStramienLokatie(RoofMaker.DhGePunt2StramienPunt(CalculateProjectedPointOnGrid(segment.BeginPunt, grid)));
                stramienLokaties.Add(stramienLokatie);

            }

            return new DhStramienPolygoon(stramienLokaties);
        }

        /// <summary>
        /// Performs the computed branch of GetWorldSurface with an explicitly given grid and model:
        /// evaluate the grid polygon, turn it into a surface, then apply its snap methods.
        /// </summary>
        public static DhGeOppervlak CalculatePolygoon(DhStramienPolygoon gridSurface, DhStramienObject grid, DhInstantiesModel buildingModel) {
            var result = PolygonToSurface(gridSurface.BerekenPolygoon(grid, new DhStramienParameters()));
            result = ExecuteGridMethods(gridSurface, result, buildingModel);
            return result;
        }

        /// <summary>
        /// Converts each segment's begin point to a grid location. Negative coordinates are first
        /// set to 0 and kept as expression text. Example: x = -250 gives X index 0 with ExpressieX
        /// "-250". An expression set here overrides any overshoot expression that
        /// WorldPointToGridPoint2 produced for that axis.
        /// </summary>
        public static DhStramienPolygoon WorldPolygoonToGrid(DhGePolygoon pline, DhStramienObject grid) {
            var stramienLokaties = new List<DhStramienLokatie>();
            foreach (var segment in pline.Segmenten) {
                var punt = segment.BeginPunt;
                string methodeX = "";
                string methodeY = "";
                string methodeZ = "";
                // The coordinate is set to 0 on the point object obtained from BeginPunt, after
                // its old value has been saved as text.
                if (punt.x < 0) { methodeX = punt.x.ToString(); punt.x = 0; };
                if (punt.y < 0) { methodeY = punt.y.ToString(); punt.y = 0; };
                if (punt.z < 0) { methodeZ = punt.z.ToString(); punt.z = 0; };
                var stramienLokatie = WorldPointToGridPoint2(punt, grid);

                if (!string.IsNullOrEmpty(methodeX)) { stramienLokatie.ExpressieX = methodeX; }
                if (!string.IsNullOrEmpty(methodeY)) { stramienLokatie.ExpressieY = methodeY; }
                if (!string.IsNullOrEmpty(methodeZ)) { stramienLokatie.ExpressieZ = methodeZ; }
                stramienLokaties.Add(stramienLokatie);
            }

            return new DhStramienPolygoon(stramienLokaties);
        }

        /// <summary>
        /// Applies the same clamp-and-expression conversion as WorldPolygoonToGrid to a segment's
        /// two end points and builds a grid segment from the first and last resulting locations.
        /// </summary>
        public static DhStramienSegment WorldLineSegmentToGrid(DhGeSegment seg, DhStramienObject grid) {
            var stramienLokaties = new List<DhStramienLokatie>();
            var punten = new DhGePunten();
            punten.Add(seg.BeginPunt);
            punten.Add(seg.EindPunt);
            foreach (var punt in punten) {

                string methodeX = "";
                string methodeY = "";
                string methodeZ = "";
                if (punt.x < 0) { methodeX = punt.x.ToString(); punt.x = 0; };
                if (punt.y < 0) { methodeY = punt.y.ToString(); punt.y = 0; };
                if (punt.z < 0) { methodeZ = punt.z.ToString(); punt.z = 0; };
                var stramienLokatie = WorldPointToGridPoint2(punt, grid);

                if (!string.IsNullOrEmpty(methodeX)) { stramienLokatie.ExpressieX = methodeX; }
                if (!string.IsNullOrEmpty(methodeY)) { stramienLokatie.ExpressieY = methodeY; }
                if (!string.IsNullOrEmpty(methodeZ)) { stramienLokatie.ExpressieZ = methodeZ; }
                stramienLokaties.Add(stramienLokatie);
            }

            return new DhStramienLijnSegment(stramienLokaties.FirstOrDefault(), stramienLokaties.LastOrDefault());

        }

        public static DhGePunt CalculateProjectedPointOnGrid(DhGePunt point, DhStramienObject grid) {
            int xpl = 0, ypl = 0;
            double xPos = 0, yPos = 0;
            for (; xpl < grid.MatenX.Count; xpl++) {
                if ((grid.MatenX[xpl].Waarde + xPos) > point.x) { break; }
                xPos += grid.MatenX[xpl].Waarde;
            }
            for (; ypl < grid.MatenY.Count; ypl++) {
                if ((grid.MatenY[ypl].Waarde + yPos) > point.y) { break; }
                yPos += grid.MatenY[ypl].Waarde;

            }
            double projectedx = xpl;
            // Past the last line the index equals the spacing count with no fraction added, so any
            // overshoot is lost.
            if (xpl < grid.MatenX.Count) {
                double diff = ((point.x - xPos) / grid.MatenX[xpl].Waarde);
                projectedx += diff;
            }
            double projectedy = ypl;
            if (ypl < grid.MatenY.Count) {
                double diff = ((point.y - yPos) / grid.MatenY[ypl].Waarde);
                projectedy += diff;
            }

            return new DhGePunt(projectedx, projectedy, 0);
        }

        /// <summary>
        /// Performs the same bay walk as CalculateProjectedPointOnGrid, but includes Z. Positions
        /// past the last grid line collapse onto the last index, and negative positions give
        /// negative fractions in the first bay.
        /// </summary>
        public static DhGePunt WorldPointToGridPoint(DhGePunt point, DhStramienObject grid) {
            // xpl position number of X measurement
            // ypl position number of Y measurement
            // zpl position number of Z measurement

            // xpos position on X axis
            // ypos position on Y axis
            // zpos position on Z axis
            int xpl = 0, ypl = 0, zpl = 0;
            double xpos = 0, ypos = 0, zpos = 0;

            // increase xpl and xpos until we exceed X world point
            for (; xpl < grid.MatenX.Count; xpl++) {
                if ((grid.MatenX[xpl].Waarde + xpos) > point.x) { break; }
                xpos += grid.MatenX[xpl].Waarde;
            }
            // increase ypl and ypos until we exceed Y world point
            for (; ypl < grid.MatenY.Count; ypl++) {
                if ((grid.MatenY[ypl].Waarde + ypos) > point.y) { break; }
                ypos += grid.MatenY[ypl].Waarde;
            }
            // increase zpl and zpos until we exceed Z world point
            for (; zpl < grid.MatenZ.Count; zpl++) {
                if ((grid.MatenZ[zpl].Waarde + zpos) > point.z) { break; }
                zpos += grid.MatenZ[zpl].Waarde;
            }

            // since X, Y, Z are exceeded we have points in our grid
            double pointx = xpl;
            //calculate distance left of the x point
            if (xpl < grid.MatenX.Count) {
                double diff = ((point.x - xpos) / grid.MatenX[xpl].Waarde);
                pointx += diff;
            }
            double pointy = ypl;
            //calculate distance infront of the y point
            if (ypl < grid.MatenY.Count) {
                double diff = ((point.y - ypos) / grid.MatenY[ypl].Waarde);
                pointy += diff;
            }
            double pointz = zpl;
            //calculate z value
            if (zpl < grid.MatenZ.Count) {
                double diff = ((point.z - zpos) / grid.MatenZ[zpl].Waarde);
                pointz += diff;
            }
            return new DhGePunt(pointx, pointy, pointz);
        }

        /// <summary>
        /// Performs the same walk as WorldPointToGridPoint, but keeps the distance past the last
        /// line of an axis as expression text instead of discarding it. Example: spacings 3600 and
        /// 5400 with x = 9500 give X index 2 and ExpressieX "500". An axis without spacings always
        /// takes this path, so a coordinate of 0 there yields the text "0".
        /// </summary>
        public static DhStramienLokatie WorldPointToGridPoint2(DhGePunt point, DhStramienObject grid) {
            int xpl = 0, ypl = 0, zpl = 0;
            double xpos = 0, ypos = 0, zpos = 0;
            for (; xpl < grid.MatenX.Count; xpl++) {
                if ((grid.MatenX[xpl].Waarde + xpos) > point.x) { break; }
                xpos += grid.MatenX[xpl].Waarde;
            }
            for (; ypl < grid.MatenY.Count; ypl++) {
                if ((grid.MatenY[ypl].Waarde + ypos) > point.y) { break; }
                ypos += grid.MatenY[ypl].Waarde;
            }
            for (; zpl < grid.MatenZ.Count; zpl++) {
                if ((grid.MatenZ[zpl].Waarde + zpos) > point.z) { break; }
                zpos += grid.MatenZ[zpl].Waarde;
            }
            string methodeX = "";
            string methodeY = "";
            string methodeZ = "";
            double pointx = xpl;
            if (xpl < grid.MatenX.Count) {
                double diff = ((point.x - xpos) / grid.MatenX[xpl].Waarde);
                pointx += diff;
            } else { methodeX = (point.x - xpos).ToString(); };
            double pointy = ypl;
            if (ypl < grid.MatenY.Count) {
                double diff = ((point.y - ypos) / grid.MatenY[ypl].Waarde);
                pointy += diff;
            } else { methodeY = (point.y - ypos).ToString(); };
            double pointz = zpl;
            if (zpl < grid.MatenZ.Count) {
                double diff = ((point.z - zpos) / grid.MatenZ[zpl].Waarde);
                pointz += diff;
            } else { methodeZ = (point.z - zpos).ToString(); };
            // The fractional indices go through RoofMaker.DhGePunt2StramienPunt, and the overshoot
            // texts are attached afterwards only for axes that produced one.
            var result = new DhStramienLokatie(RoofMaker.DhGePunt2StramienPunt(new DhGePunt(pointx, pointy, pointz)));
            if (!string.IsNullOrEmpty(methodeX)) { result.ExpressieX = methodeX; }
            if (!string.IsNullOrEmpty(methodeY)) { result.ExpressieY = methodeY; }
            if (!string.IsNullOrEmpty(methodeZ)) { result.ExpressieZ = methodeZ; }
            return result;
        }

        /// <summary>
        /// Produces a rounded position string for an instance: a GEB instance returns its
        /// BuildingName, and otherwise the text is "1 (x, y, z)". The position is used as found
        /// when the instance itself carries the geometry and its parent is GEB; otherwise the point
        /// is combined with the local-to-global transformation of the world surface of the top
        /// construction. Null is returned when no position is found.
        /// </summary>
        public static string GeometricHash(DhInstantie instance) {
            (DhGePunt worldLocation, DhInstantie worldInstance) = Origin(instance);
            if (worldLocation == null) { return null; }
            if (worldInstance.Klasse == DhDbKlasseEnum.GEB)
                return InstanceExtensions.Get<string>(worldInstance, Property.BuildingName);

            // layout is fixed at 1, so every returned string starts with "1 ".
            var layout = 1;
            if (InstanceTree.GetParent(worldInstance).Klasse == DhDbKlasseEnum.GEB && ReferenceEquals(instance, worldInstance)) {
                return $"{layout} {Hash(worldLocation)}";
            }
            var relative = worldLocation * (ConstructionGeometry.GetWorldSurface(InstanceTree.GetTopConstruction(instance)).BasisVlak as DhGeBasisVlakPlat).NaarGlobaal;

            return $"{layout} {Hash(relative)}";
        }

        /// <summary>
        /// Rounds each coordinate with Math.Round, which rounds halves to even by default. Example:
        /// (1234.6, -0.4, 2999.5) gives "(1235, 0, 3000)".
        /// </summary>
        private static string Hash(DhGePunt point) {
            return $"({(int)Math.Round(point.x)}, {(int)Math.Round(point.y)}, {(int)Math.Round(point.z)})";
        }

        /// <summary>
        /// Finds a reference point by trying, in order, a grid polygon (the LinksOnderVoor corner
        /// of the world surface's bounding box), a grid placement (the transformed origin) and a
        /// joint line (the world line's begin point). With none of these, it walks up InstanceTree
        /// parents. Reaching a GEB parent returns a null point with that parent; reaching the top
        /// returns (null, null).
        /// </summary>
        private static (DhGePunt, DhInstantie) Origin(DhInstantie instance) {
            // switch on true with case guards tests the conditions top to bottom, so the first
            // property found decides the kind even when an instance carries several.
            switch (true) {
                case var grid when (!string.IsNullOrEmpty(instance.GeefEigenschapWaarde<string>(Property.ConstructionGridPolygon, null, true, true))):
                    return (GetWorldSurface(instance).BoundingBox.LinksOnderVoor, instance);
                case var placement when (GetGridPlacement(instance) != null):
                    return (GetWorldPlacement(instance) * new DhGePunt(), instance);
                case var jointGrid when (!string.IsNullOrEmpty(instance.GeefEigenschapWaarde<string>(Property.JointGridLine, null, true, true))):
                    return (GetWorldLine(instance).BeginPunt, instance);
            }

            var parentInstance = InstanceTree.GetParent(instance);
            if (parentInstance == null)
                return (null, null);
            if (parentInstance.Klasse == DhDbKlasseEnum.GEB)
                return (null, parentInstance);
            return Origin(parentInstance);
        }

        /// <summary>
        /// Checks whether the surface's y-axis is pointed in the upwards direction.
        /// </summary>
        private static DhGeBasisVlakPlat EnsureYAxisIsPointedUpwards(DhGeBasisVlakPlat surface) {
            // The changes are made to the object returned by surface.Copy(), not to surface
            // itself.
            var result = surface.Copy() as DhGeBasisVlakPlat;
            // When the x axis tilts out of the horizontal by more than HoekTolerantie, the y axis
            // value is assigned to XAs.
            if (Math.Abs(result.XAs.z) > DhGeRichting.HoekTolerantie) {
                result.XAs = result.YAs;
            }
            // A y axis pointing downward beyond tolerance is answered by negating XAs.
            if (result.YAs.z < -DhGeRichting.HoekTolerantie) {
                result.XAs = - result.XAs;
            }
            return result;
        }

        /// <summary>
        /// Collects joint ids by walking the instance's structure items recursively. Ids in a
        /// ConstructionJoints relation are collected but not entered; ids in any other relation are
        /// entered as child instances. processedInstances is shared across the whole walk, so each
        /// id is handled at most once and cycles stop, and an id first met as an ordinary child is
        /// not collected again later as a joint.
        /// </summary>
        private static DhBasisGuidLijst GetAllJoints(HashSet<Guid> processedInstances, DhInstantie instance) {
            var result = new DhBasisGuidLijst();

            foreach (DhItemOpbouw opbouw in instance.GeefOpbouwItems()) {
                // Structure items without a relation contribute nothing.
                if (opbouw.Relatie == null) continue;
                if (opbouw.ObjectId == StructureItem.ConstructionJoints) {
                    for (int i = 0; i < opbouw.Relatie.Count; i++) {
                        var id = opbouw.Relatie[i];
                        if (!processedInstances.Contains(id)) {
                            result.Add(opbouw.Relatie[i]);
                        }
                        processedInstances.Add(id);
                    }
                    continue;
                }

                for (int i = 0; i < opbouw.Relatie.Count; i++) {
                    var id = opbouw.Relatie[i];
                    if (processedInstances.Contains(id)) { continue; }
                    processedInstances.Add(id);
                    var child = instance.Model[id] as DhInstantie;
                    result.AddRange(GetAllJoints(processedInstances, child));
                }
            }

            return result;

        }

        /// <summary>
        /// Wraps one texture with diffuse and normal maps, both scale factors set to sizeInMm, into
        /// a named display-style definition. Its 2D dimension flag is switched off, so only the
        /// remaining dimensions use it.
        /// </summary>
        private static DhGeAfbeeldstijlDefinitie MakeTextureStyle(string name, string diffuseMap, string normalMap, int sizeInMm) {
            var subStyle = new DhGeDefinities();
            var styleGround = new DhGeTekenStijl();
            styleGround.VlakStijl = new DhGeVlakStijl();
            styleGround.VlakStijl.Add(new DhGeVlakTexture(new DhGeSchaalSet(true)) {
                BestandsNaam = diffuseMap,
                NormalMap = normalMap,
                SchaalFactorX = sizeInMm,
                SchaalFactorY = sizeInMm
            });
            var styleGroundDef = new DhGeTekenStijlDefinitie { TekenStijl = styleGround };
            styleGroundDef.AfbeeldInfoSet.DimensieSet[DimensieType.Dimensie2D] = false;
            subStyle.Add(styleGroundDef);
            var compositeStyle = new DhGeAfbeeldstijlDefinitie(name, subStyle);
            return compositeStyle;
        }

        /// <summary>
        /// Throws when GetGridParent finds nothing; GetGrid can still return null when the parent
        /// has no Nx value.
        /// </summary>
        static DhStramienObject GetParentGrid(DhInstantie instance) {
            var parent = GetGridParent(instance);
            if (parent == null)
                throw new DhException("Kan ouder-object niet vinden");

            return GetGrid(parent);
        }

        /// <summary>
        /// Returns null when the property is missing, holds something other than a string, or holds
        /// text that LoadXml rejects; any parse exception is swallowed and turned into that null.
        /// </summary>
        private static XmlDocument XmlValue(DhInstantie instance, Guid propertyId) {
            var xml = instance.Items[propertyId]?.Waarde as string;
            if (xml == null)
                return null;

            var xmlDocument = new XmlDocument();
            try {
                xmlDocument.LoadXml(xml);
            } catch {
                return null;
            }

            return xmlDocument;
        }

        /// <summary>
        /// Works on a copy of the point and applies the X, Y and Z methods in that order, each
        /// writing only its own axis (index 0, 1 or 2). The unchanged worldLocation is passed along
        /// as the reference for projections, so a later axis does not see an earlier axis's result.
        /// </summary>
        private static DhGePunt ExecuteGridMethods(DhStramienLokatie gridLocation, DhGePunt worldLocation, DhInstantiesModel InstantiesModel) {
            DhGePunt Verplaatst = worldLocation.Copy() as DhGePunt;
            if (gridLocation.MethodeX != null) { ExecuteGridMethod(gridLocation.MethodeX, 0, worldLocation, Verplaatst, InstantiesModel); };
            if (gridLocation.MethodeY != null) { ExecuteGridMethod(gridLocation.MethodeY, 1, worldLocation, Verplaatst, InstantiesModel); };
            if (gridLocation.MethodeZ != null) { ExecuteGridMethod(gridLocation.MethodeZ, 2, worldLocation, Verplaatst, InstantiesModel); };
            return Verplaatst;
        }

        /// <summary>
        /// For every defining grid point, index i addresses the matching point of the copied
        /// segment through ZetCoordinaat. Every snap projects from the unchanged input segment.
        /// </summary>
        private static DhGeSegment ExecuteGridMethods(DhStramienSegment gridLine, DhGeSegment Segment, DhInstantiesModel InstantiesModel) {
            DhGeSegment Verplaatst = Segment.Copy() as DhGeSegment;
            var gridPoints = gridLine.GeefBepalendePunten();
            for (int i = 0; i < gridPoints.Count; i++) {
                if (gridPoints[i].MethodeX != null) { ExecuteGridMethod(gridPoints[i].MethodeX, i, 0, Segment, Verplaatst, InstantiesModel); };
                if (gridPoints[i].MethodeY != null) { ExecuteGridMethod(gridPoints[i].MethodeY, i, 1, Segment, Verplaatst, InstantiesModel); };
                if (gridPoints[i].MethodeZ != null) { ExecuteGridMethod(gridPoints[i].MethodeZ, i, 2, Segment, Verplaatst, InstantiesModel); };
            }
            return Verplaatst;
        }

        /// <summary>
        /// Runs point-by-point over the polygon's Lokaties, using each index as the vertex index
        /// for ZetGlobaleCoordinaat on the copied surface; snaps read from the unchanged input
        /// surface.
        /// </summary>
        private static DhGeOppervlak ExecuteGridMethods(DhStramienPolygoon gridPolygon, DhGeOppervlak Oppervlak, DhInstantiesModel InstantiesModel) {
            DhGeOppervlak Verplaatst = Oppervlak.Copy() as DhGeOppervlak;
            var gridPoints = gridPolygon.Lokaties;
            for (int i = 0; i < gridPoints.Count; i++) {
                if (gridPoints[i].MethodeX != null) { ExecuteGridMethod(gridPoints[i].MethodeX, i, 0, Oppervlak, Verplaatst, InstantiesModel); };
                if (gridPoints[i].MethodeY != null) { ExecuteGridMethod(gridPoints[i].MethodeY, i, 1, Oppervlak, Verplaatst, InstantiesModel); };
                if (gridPoints[i].MethodeZ != null) { ExecuteGridMethod(gridPoints[i].MethodeZ, i, 2, Oppervlak, Verplaatst, InstantiesModel); };
            }
            return Verplaatst;
        }

        /// <summary>
        /// Only DhStramienMethodeSnap is handled; any other method type leaves the point unchanged.
        /// </summary>
        private static void ExecuteGridMethod(DhStramienMethode Methode, int CoordinateIndex, DhGePunt Original, DhGePunt Location, DhInstantiesModel InstantiesModel) {
            switch (Methode) {
                case DhStramienMethodeSnap Snap: ExecuteGridMethodSnap(Snap, CoordinateIndex, Original, Location, InstantiesModel); break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Same dispatch for segments, passing on the end-point index; non-snap methods change
        /// nothing.
        /// </summary>
        private static void ExecuteGridMethod(DhStramienMethode Methode, int PuntIndex, int CoordinateIndex, DhGeSegment Original, DhGeSegment Segment, DhInstantiesModel InstantiesModel) {
            switch (Methode) {
                case DhStramienMethodeSnap Snap: ExecuteGridMethodSnap(Snap, PuntIndex, CoordinateIndex, Original, Segment, InstantiesModel); break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Same dispatch for surfaces, passing on the vertex index; non-snap methods change
        /// nothing.
        /// </summary>
        private static void ExecuteGridMethod(DhStramienMethode Methode, int PuntIndex, int CoordinateIndex, DhGeOppervlak Original, DhGeOppervlak Surface, DhInstantiesModel InstantiesModel) {
            switch (Methode) {
                case DhStramienMethodeSnap Snap: ExecuteGridMethodSnap(Snap, PuntIndex, CoordinateIndex, Original, Surface, InstantiesModel); break;
                default:
                    break;
            }
        }



        /// <summary>
        /// The kind of target is decided by which of its XML properties parses, in this order:
        /// placement, joint line, grid polygon. For a placement the coordinate is copied from the
        /// placement's world origin; for a joint line from the Original point projected onto the
        /// target's world line; for a grid polygon from its projection onto the target surface's
        /// plane. Example: Location (1000, 2000, 0) snapped in z to a placement at (0, 0, 3000)
        /// becomes (1000, 2000, 3000). A missing target leaves Location unchanged.
        /// </summary>
        private static void ExecuteGridMethodSnap(DhStramienMethodeSnap Snap, int CoordinateIndex, DhGePunt Original, DhGePunt Location, DhInstantiesModel InstantiesModel) // What to do when snapping to a point
        {
            DhInstantie instantie = InstantiesModel.GeefInstantie(Snap.InstantieId);
            if (instantie is null) { return; }
            if (XmlValue(instantie, Property.GridLocation(instantie)) is not null) {
                // The target's own world geometry is computed through the public getters, which
                // apply the target's own snap methods first.
                DhGeTransformatie NaarGlobaal = ConstructionGeometry.GetWorldPlacement(instantie);
                DhGePunt pnt = new DhGePunt();
                NaarGlobaal.Transformeer(pnt);
                Location[CoordinateIndex] = pnt[CoordinateIndex];
                return;
            }
            if (XmlValue(instantie, Property.JointGridLine) is not null) {
                DhGePunt LokaalPunt = ConstructionGeometry.GetWorldLine(instantie).Projecteer(Original);
                Location[CoordinateIndex] = LokaalPunt[CoordinateIndex];
                return;
            }
            if (XmlValue(instantie, Property.ConstructionGridPolygon) is not null) {
                DhGePunt LokaalPunt = ConstructionGeometry.GetWorldSurface(instantie).BasisVlak.Projecteer(Original);
                Location[CoordinateIndex] = LokaalPunt[CoordinateIndex];
                return;
            }
        }

        /// <summary>
        /// For segments, a placement target copies the placement origin's coordinate into the
        /// chosen end point. A joint-line target uses the first point that SnijOneindig returns for
        /// the target's world line and the Original segment. A grid-polygon target uses the first
        /// point that SnijOneindig returns for the Original segment and the target surface's plane.
        /// </summary>
        private static void ExecuteGridMethodSnap(DhStramienMethodeSnap Snap, int PuntIndex, int CoordinateIndex, DhGeSegment Original, DhGeSegment Segment, DhInstantiesModel InstantiesModel) // What to do when snapping to a point
        {
            DhInstantie instantie = InstantiesModel.GeefInstantie(Snap.InstantieId);
            if (instantie is null) { return; }
            if (XmlValue(instantie, Property.GridLocation(instantie)) is not null) {
                DhGeTransformatie NaarGlobaal = ConstructionGeometry.GetWorldPlacement(instantie);
                DhGePunt pnt = new DhGePunt();
                NaarGlobaal.Transformeer(pnt);
                Segment.ZetCoordinaat(PuntIndex, CoordinateIndex, pnt[CoordinateIndex]);
                return;
            }
            if (XmlValue(instantie, Property.JointGridLine) is not null) {
                DhGePunten LokaalPunten = ConstructionGeometry.GetWorldLine(instantie).SnijOneindig(Original);
                // No intersection leaves the coordinate unchanged. Because of the else-if, a
                // target with a joint line never reaches the polygon branch, even when this
                // intersection is empty.
                if (LokaalPunten.Count > 0) {
                    Segment.ZetCoordinaat(PuntIndex, CoordinateIndex, LokaalPunten[0][CoordinateIndex]);
                    return;
                }
            }
            else if (XmlValue(instantie, Property.ConstructionGridPolygon) is not null) {
                var surface = ConstructionGeometry.GetWorldSurface(instantie);
                var LokaalPunten = Original.SnijOneindig(surface.BasisVlak);
                if (LokaalPunten.Count > 0) {
                    Segment.ZetCoordinaat(PuntIndex, CoordinateIndex, LokaalPunten[0][CoordinateIndex]);
                }
            }

        }
        /// <summary>
        /// For surfaces, a placement target copies the origin coordinate into the vertex at
        /// PuntIndex, and a joint-line target uses the first point that SnijOneindig returns for
        /// the target's world line and the Original plane. A grid-polygon target intersects the two
        /// planes with Snij, takes the vertex at PuntIndex of the Original outline in global
        /// coordinates, and projects it onto the first intersection result.
        /// </summary>
        private static void ExecuteGridMethodSnap(DhStramienMethodeSnap Snap, int PuntIndex, int CoordinateIndex, DhGeOppervlak Original, DhGeOppervlak Surface, DhInstantiesModel InstantiesModel) // What to do when snapping to a point
        {
            DhInstantie instantie = InstantiesModel.GeefInstantie(Snap.InstantieId);
            if (instantie is null) { return; }
            if (XmlValue(instantie, Property.GridLocation(instantie)) is not null) {
                DhGeTransformatie NaarGlobaal = ConstructionGeometry.GetWorldPlacement(instantie);
                DhGePunt pnt = new DhGePunt();
                NaarGlobaal.Transformeer(pnt);
                Surface.ZetGlobaleCoordinaat(PuntIndex, CoordinateIndex, pnt[CoordinateIndex]);
                return;
            }
            if (XmlValue(instantie, Property.JointGridLine) is not null) {
                DhGePunten LokaalPunten = ConstructionGeometry.GetWorldLine(instantie).SnijOneindig(Original.BasisVlak);
                if (LokaalPunten.Count > 0) {
                    Surface.ZetGlobaleCoordinaat(PuntIndex, CoordinateIndex, LokaalPunten[0][CoordinateIndex]);
                    return;
                }
            }
            else if (XmlValue(instantie, Property.ConstructionGridPolygon) is not null) {
                var surface = ConstructionGeometry.GetWorldSurface(instantie);
                var LokaalPunten = surface.BasisVlak.Snij(Original.BasisVlak);
                if (LokaalPunten.Count > 0) {
                    // PuntIndex comes from the grid polygon's Lokaties, so this lookup depends on
                    // the outline points and the grid locations sharing one index order.
                    var localPoint = (Original.Buitenkant as DhGePolylijn).PolylijnPunten[PuntIndex];
                    var globalPoint = Original.BasisVlak.TransformeerNaarGlobaal(localPoint);
                    var projected2dPoint = LokaalPunten[0].Projecteer(globalPoint);
                    Surface.ZetGlobaleCoordinaat(PuntIndex, CoordinateIndex, projected2dPoint[CoordinateIndex]);
                }
            }

        }
    }
}
