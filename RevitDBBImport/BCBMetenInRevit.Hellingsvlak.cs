/*
 * Works out roof geometry for Revit elements in this partial class. GeefAsPlatteVlak finds which
 * coordinate plane a point list lies in. VerplaatstPuntVolgensHellingshoek tilts a point by the
 * class's Hellingshoek angle about the axis chosen by KantelAs, and uses the same plane codes: 3
 * horizontal, 2 constant Y, 1 constant X. PolygoonGeometrie extracts a closed outline polygon from
 * a footprint roof's solids.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using DhGeometrie;
using ZenneZo;
using DhRevitDBBCommon;

namespace RevitDBBImport {

    public partial class BCBMetenInRevit {

        /// <summary>
        /// Returns 3 when every consecutive pair of points shares Z within 0.001, else 2 for shared
        /// Y, else 1 for shared X. Null, fewer than three points or no shared axis also give 3, and
        /// Z is tested first, so a list sharing both Z and Y is reported as horizontal.
        /// </summary>
        private int GeefAsPlatteVlak(List<XYZ> Points) {

            int retVal = 3;
            // Counters start at 1 because only the n-1 consecutive pairs are compared, so a
            // counter equals Points.Count exactly when every pair matched.
            var dX = 1;
            var dY = 1;
            var dZ = 1;

            if (Points != null && Points.Count > 2) {

                XYZ previousPoint = null;
                foreach (XYZ Point in Points) {

                    if (previousPoint is null) {

                        previousPoint = Point;
                    }
                    else {

                        if (Math.Abs(Point.Z - previousPoint.Z) < 0.001) {

                            dZ++;
                        }

                        if (Math.Abs(Point.Y - previousPoint.Y) < 0.001) {

                            dY++;
                        }

                        if (Math.Abs(Point.X - previousPoint.X) < 0.001) {

                            dX++;
                        }

                    }

                }

                if  ( dZ == Points.Count) {

                    retVal = 3;
                }

                else if (dY == Points.Count) {
                    retVal = 2;
                }

                else if (dX == Points.Count) {
                    retVal = 1;
                }


            }
            return retVal;
          }


        private XYZ VerplaatstPuntVolgensHellingshoek(XYZ punt, XYZ origin, int Plattevlak) {
            XYZ puntNieuw = punt;

            if (puntNieuw == null) {
                return puntNieuw;
            }

            if (Math.Abs(Hellingshoek) <= 0.01) {
                return puntNieuw;
            }

            XYZ puntNieuwGekanteld = punt;

            XYZ puntNieuwGekanteld2D = punt;
            // Swapping the plane's constant axis into Z lets both tilt branches treat the point as
            // lying in a horizontal plane; for Plattevlak 2, (1,5,2) becomes (1,2,5). Each swap is
            // its own inverse, which is why the same swap is applied again at the end.
            if (Plattevlak == 2) {

                puntNieuwGekanteld2D = new XYZ(punt.X, punt.Z, punt.Y);
            }
            else if (Plattevlak==1) {

                puntNieuwGekanteld2D = new XYZ(punt.Z, punt.Y, punt.X);
            }

            puntNieuwGekanteld = puntNieuwGekanteld2D;

            // KantelAs values 0 and 1 tilt about the X axis and 2 and 3 about Y, with 1 and 3
            // reversing the angle's sign. Any other value leaves the point swapped and swapped
            // back, so unchanged.
            int AFcontext = KantelAs;

            if (AFcontext == 0 || AFcontext == 1) {

 
                //Kantelas = x
                //Verplaatsing = y,z

                double hellingshoek = Hellingshoek;
                

                if (AFcontext==1) {

                    hellingshoek = -hellingshoek;

                }

                // Worked example: Hellingshoek 45, KantelAs 0, Y 10 and origin Y 0 give diff 10.
                // Divided by cos 0.7071 that is 14.142, and times sin 0.7071 it adds 10 to Z, so
                // the height grows by diff times the tangent of the angle.
                double diff = puntNieuwGekanteld2D.Y - origin.Y;
                
                
                hellingshoek = Utils.DToR(hellingshoek);

                double hoek = Math.Cos(hellingshoek);

                hoek = Math.Abs(hoek); // ook hellingshoeken >90 moeten correct gebruikt kunnen worden

                // Near 90 degrees |cos| falls to 0.01 or below and the division would blow up, so
                // the point stays as it is; a distance under 0.001 from the origin also gets no
                // shift.
                if (hoek > 0.01 && Math.Abs(diff) > 0.001) {
                    diff = diff / hoek;

                    var sinusHellingshoek = Math.Sin(hellingshoek);

                    var diffZnieuw = diff * sinusHellingshoek;
                    var NieuwY = puntNieuwGekanteld2D.Y;
                    var NieuwZ = puntNieuwGekanteld2D.Z + diffZnieuw;

                    puntNieuwGekanteld = new XYZ(puntNieuwGekanteld2D.X, NieuwY, NieuwZ);
                }


            }

            else if (AFcontext == 2 || AFcontext == 3) {
                //Kantelas = y

                double hellingshoek = Hellingshoek;
                double diff = puntNieuwGekanteld2D.X - origin.X;

                if (AFcontext == 3) {

                    hellingshoek = -hellingshoek;

                }

                hellingshoek = Utils.DToR(hellingshoek);

                double hoek = Math.Cos(hellingshoek);

                hoek = Math.Abs(hoek); // ook hellingshoeken >90 moeten correct gebruikt kunnen worden

                if (hoek > 0.01 && Math.Abs(diff) > 0.001) {

                    diff = diff / hoek;

                    var sinusHellingshoek = Math.Sin(hellingshoek);

                    var diffZnieuw = diff * sinusHellingshoek;
                    var NieuwX = puntNieuwGekanteld2D.X;
                    // Here the shift is subtracted, so for the same positive angle the slope runs
                    // opposite to the one in the X-axis tilt branch.
                    var NieuwZ = puntNieuwGekanteld2D.Z - diffZnieuw;

                    puntNieuwGekanteld = new XYZ(NieuwX, puntNieuwGekanteld2D.Y, NieuwZ);
                }

            }



            puntNieuw = puntNieuwGekanteld;

            if (Plattevlak == 2) {

                puntNieuw = new XYZ(puntNieuwGekanteld.X, puntNieuwGekanteld.Z, puntNieuwGekanteld.Y);
            }
            else if (Plattevlak==1) {

                puntNieuw = new XYZ(puntNieuwGekanteld.Z, puntNieuwGekanteld.Y, puntNieuwGekanteld.X);
            }



            return puntNieuw;
        }



        /// <summary>
        /// Returns an empty polygon unless the element is a FootPrintRoof; otherwise it returns the
        /// last closed loop found among the roof's edges, or an empty polygon if none closes.
        /// </summary>
        public DhGePolygoon PolygoonGeometrie(Autodesk.Revit.DB.Element element) {
            var retVal = new DhGePolygoon();


            if (element is Autodesk.Revit.DB.RoofBase roof) {

                if (element is Autodesk.Revit.DB.FootPrintRoof footPrintRoof) {
                    var RoofSlopeParameter = roof.LookupParameter("Slope");
                    if (RoofSlopeParameter != null && RoofSlopeParameter.HasValue) {
                        var roofRadsSlope = RoofSlopeParameter.AsDouble();
                        var roofSlope = Utils.RToD(roofRadsSlope);
                    }
                    var options = new Options() { ComputeReferences = true, DetailLevel = ViewDetailLevel.Fine, IncludeNonVisibleObjects = false };
                    var geometryObjectsEnum = roof.get_Geometry(options);


                    // Only solids at the top level of the geometry are used; geometry nested
                    // inside instances is not collected here.
                    var solids = geometryObjectsEnum.Cast<GeometryObject>().OfType<Solid>();


                    // Every edge of every loop on every face becomes a curve oriented along its
                    // face, so the loops from all faces arrive one after another in a single
                    // sequence.
                    var curves = solids.SelectMany(solid => solid.Faces.Cast<Face>())
                                   .SelectMany(face => face.EdgeLoops.Cast<EdgeArray>()
                                   .SelectMany(edgeArr => {
                                       var curveList = new List<Curve>();
                                       foreach (Edge edge in edgeArr) {
                                           curveList.Add(edge.AsCurveFollowingFace(face));
                                       }
                                       return curveList;
                                   }));

                    var polygoon = new DhGePolygoon();

                    foreach (var curve in curves) {

                        var segment = DhGeometrieHelpers.CreateSegment(curve);
                        if (segment != null) {


                            // A segment is appended only if it continues from the current end. If
                            // it instead ends at the polygon's start, the partial chain is thrown
                            // away, and a segment matching neither is skipped.
                            if (polygoon.Count == 0 || segment.BeginPunt.Equals(polygoon.Last.EindPunt)) {


                                polygoon.Add(segment);

                            }
                            else if (polygoon.Count > 0 && polygoon.GeefStartPunt().Equals(segment.EindPunt)) {

                                polygoon = new DhGePolygoon();

                            }

                            // Each closed chain replaces the earlier result, so the last closed
                            // loop in edge order wins.
                            if (polygoon.IsGesloten()) {
                                retVal = polygoon;
                                polygoon = new DhGePolygoon();
                            }


                        }
                    }

                }


            }

            return retVal;
        }


    }
}
