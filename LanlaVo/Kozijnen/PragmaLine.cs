/*
 * Models a planar segment that is either straight or a circular arc, given by start, end and
 * center, and answers geometric queries on it: point containment, box and distance tests,
 * intersections and parallel checks. Most tests use only X and Y, and intersection points are
 * built with Z set to zero. For arcs, the arc's middle point comes from ZenneZo.Utils (ArcBulge2,
 * then ArcMP). Which side of the chord that point lies on decides which part of the full circle
 * belongs to the arc. Strict isParallelTo builds on containsPoint, and the arc-line branches of
 * IntersectWith build on pointToLineDistance for the point nearest the circle's center.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Autodesk.Revit.DB;

using Utils = DhRevitCommon.Utils;

namespace LanlaVo.Kozijnen
{
    public class PragmaLine
    {
        private XYZ mStartPoint;
        private XYZ mEndPoint;
        private XYZ mCenterPoint;
        /// <summary>
        /// When false, mCenterPoint is not read by any query, even if a center was set earlier.
        /// </summary>
        private bool mIsCurve;

        /// <summary>
        /// Leaves all three points null, so setStartPoint and setEndPoint must run before any
        /// query.
        /// </summary>
        public PragmaLine()
        {
            mIsCurve = false;
        }

        public PragmaLine(XYZ start, XYZ end)
        {
            mStartPoint = start;
            mEndPoint = end;
            mIsCurve = false;
        }

        public PragmaLine(XYZ start, XYZ end, XYZ center)
        {
            mStartPoint = start;
            mEndPoint = end;
            mCenterPoint = center;
            mIsCurve = true;
        }

        public PragmaLine( PragmaLine lin )
        {
            mStartPoint = lin.mStartPoint;
            mEndPoint = lin.mEndPoint;
            mCenterPoint = lin.mCenterPoint;
            mIsCurve = lin.mIsCurve;
        }

        public XYZ startPoint()
        {
            return mStartPoint;
        }

        public XYZ endPoint()
        {
            return mEndPoint;
        }

        public bool isCurve()
        {
            return mIsCurve;
        }

        public XYZ centerPoint()
        {
            return mCenterPoint;
        }

        public void setStartPoint( XYZ start )
        {
            mStartPoint = start;
        }

        public void setEndPoint( XYZ end )
        {
            mEndPoint = end;
        }

        /// <summary>
        /// The old center stays in mCenterPoint but is no longer read.
        /// </summary>
        public void setStraight()
        {
            mIsCurve = false;
        }

        public void setCurved( XYZ center )
        {
            mCenterPoint = center;
            mIsCurve = true;
        }

        /// <summary>
        /// Swaps only start and end; mCenterPoint is left as it is.
        /// </summary>
        public void invert()
        {
            XYZ lBuf = mStartPoint;
            mStartPoint = mEndPoint;
            mEndPoint = lBuf;
        }

        /// <summary>
        /// For a straight segment this is the chord midpoint, e.g. (0,0) and (4,2) give (2,1). For
        /// an arc, the ArcBulge2 value is passed to ArcMP to get the point on the arc.
        /// </summary>
        public XYZ MiddelPuntOpBoog()
        {
            if ( !mIsCurve )
                return (mStartPoint + mEndPoint) / 2.0;

            double lBulge = ZenneZo.Utils.ArcBulge2( mStartPoint, mEndPoint, mCenterPoint );

            return ZenneZo.Utils.ArcMP( mStartPoint, mEndPoint, lBulge );
        }

        /// <summary>
        /// Zero for a straight segment; otherwise the ArcBulge2 value for the current start, end
        /// and center.
        /// </summary>
        public double bulge()
        {
            if ( !mIsCurve )
                return 0.0;

            return ZenneZo.Utils.ArcBulge2( mStartPoint, mEndPoint, mCenterPoint );
        }

        /// <summary>
        /// Distances use an absolute tolerance of 0.000001, and the straight direction test uses
        /// 0.0001. For arcs, the point must first lie on the circle and then on the arc's side of
        /// the chord.
        /// </summary>
        public bool containsPoint( XYZ pnt )
        {
            if ( mIsCurve )
            {
                double threshold = 0.000001;
                double lRadius1, lRadius2, lAlpha;

                XYZ lXpos = new XYZ( 1, 0, 0 );

                //lines lRadius must be identical
                lRadius1 = mCenterPoint.DistanceTo( mStartPoint );
                lRadius2 = mCenterPoint.DistanceTo( pnt );
                // The radius is taken from the start point; a point whose distance to the center
                // differs by more than the threshold is off the circle.
                if ( Math.Abs( lRadius1 - lRadius2 ) > threshold )
                    return false;

                // A circle point lies on the arc when it is on the same side of the chord from
                // start to end as the arc's middle point; the end points lie on the chord itself.
                XYZ lChord = mEndPoint - mStartPoint;
                XYZ lMid = MiddelPuntOpBoog() - mStartPoint;
                XYZ lDiff = pnt - mStartPoint;
                // lRadius1 is reused here as the 2D cross product of chord and arc middle point,
                // not as a radius; only its sign is compared.
                lRadius1 = lChord.X * lMid.Y - lChord.Y * lMid.X;
                lAlpha = lChord.X * lDiff.Y - lChord.Y * lDiff.X;

                // A point within tolerance of the chord line passes, so both arc end points are
                // accepted.
                if ( Math.Abs( lAlpha ) < threshold || Math.Sign( lAlpha ) == Math.Sign( lRadius1 ) )
                    return true;
            }
            else
            {
                //let op: begin en eindpunt van de lijn moeten oplopend zijn in x of in y-richting
                double threshold = 0.000001;

                // End points are accepted first, which also keeps Normalize below away from
                // zero-length vectors when pnt equals start or end.
                if ( pnt.DistanceTo( mStartPoint ) < threshold || pnt.DistanceTo( mEndPoint ) < threshold )
                    return true;

                double lDot;
                double lDist;

                //bepaal een dot product tussen eerste lijn en nieuw punt
                XYZ lNormalA = (pnt - mStartPoint);
                lNormalA = lNormalA.Normalize();
                XYZ lNormalB = (mEndPoint - pnt);
                lNormalB = lNormalB.Normalize();

                // The absolute value makes this a collinearity test only: a point past either end
                // also gives 1, and the ratio and rebuild checks below reject those.
                lDot = Math.Abs( lNormalA.DotProduct( lNormalB ) );
                if ( Math.Abs( lDot - 1.0 ) > 0.0001 )
                    return false;

                //2) Gebruik van (A+tV)-P .V = 0
                lNormalA = (pnt - mStartPoint);
                lNormalB = (mEndPoint - mStartPoint);

                // A segment shorter than the threshold counts as containing any point that passed
                // the direction test.
                lDist = lNormalB.GetLength();

                //nulpunt op de lijn
                if ( Math.Abs( lDist ) < threshold )
                    return true;

                // This is a ratio of lengths, so it is never negative. With start (0,0) and end
                // (4,0), point (1,0) gives 0.25 and rebuilds to (1,0). Point (-1,0) also gives
                // 0.25 and rebuilds to (1,0), which is 2 away, so the rebuild check rejects it.
                lDot = lNormalA.GetLength() / lDist;

                //buiten punten
                if ( lDot < 0 || lDot > 1 )
                    return false;

                if ( (lNormalB * lDot + mStartPoint).DistanceTo( pnt ) > threshold )
                    return false;

                return true;
            }

            return false;
        }

        /// <summary>
        /// Sign products test whether the point lies between the end points on each axis, whichever
        /// end is larger. Start (0,0), end (4,2) and point (1,1) give (-1)(-3)=3 and (-1)(-1)=1, so
        /// the point is accepted. Only the Y product gets the small negative tolerance; the X
        /// product must be zero or more.
        /// </summary>
        public bool pointInBox( XYZ testPt )
        {
            double tolerance = -0.000001;

            return ((startPoint().X - testPt.X) * (testPt.X - endPoint().X) >= 0)
                    && (startPoint().Y - testPt.Y) * (testPt.Y - endPoint().Y) >= tolerance;
        }

        /// <summary>
        /// Projects pt onto the segment using X and Y only, clamps the parameter t to the ends,
        /// returns the nearest point in sp, and measures the distance with DistanceTo, which
        /// includes Z.
        /// </summary>
        public double pointToLineDistance( XYZ pt, out XYZ sp )
        {
            XYZ s = startPoint();
            XYZ e = endPoint();

            XYZ p = pt - s;
            XYZ lineDirection = e - s;

            // The exact zero check avoids dividing by zero in t; a segment whose ends differ only
            // in Z counts as a point.
            if ( lineDirection.X == 0 && lineDirection.Y == 0 )
            {
                // line_segment is a point, not a line            
                sp = s;
                return pt.DistanceTo( s );
            }

            // Example: s (0,0), e (4,0) and pt (2,3) give t = 8/16 = 0.5, sp (2,0) and distance 3.
            // Point (-2,1) gives t = -0.5, so sp = s and the distance is √5.
            double t = (p.X * lineDirection.X + p.Y * lineDirection.Y) /
                    (lineDirection.X * lineDirection.X + lineDirection.Y * lineDirection.Y);

            if ( t < 0 )
            {
                // closest point is possibly point s
                sp = s;
            }
            else if ( t > 1 )
            {
                // closest point is point e
                sp = e;
            }
            else
            {
                // closest point on line segment            
                sp = s + lineDirection.Multiply( t );
            }

            return pt.DistanceTo( sp );
        }

        /// <summary>
        /// 2D cross product with Z ignored: positive when p2 turns counter-clockwise from p1, zero
        /// when they are parallel.
        /// </summary>
        public double det2D( XYZ p1, XYZ p2 )
        {
            return p1.X * p2.Y - p1.Y * p2.X;
        }

        /// <summary>
        /// Appends crossings to punten and reports success; the branch depends on which of the two
        /// is an arc. In the arc branches the result is punten.Count() &gt; 0, so points already in
        /// the list before the call also make it true.
        /// </summary>
        public bool IntersectWith( PragmaLine lijn, ref List<XYZ> punten )
        {
            double tolerance = -0.000001;

            if ( !mIsCurve && !lijn.mIsCurve )
            {
                XYZ lSa = startPoint();
                XYZ lEa = endPoint();

                XYZ lSb = lijn.startPoint();
                XYZ lEb = lijn.endPoint();

                XYZ lDa = lSa - lEa;
                XYZ lDb = lSb - lEb;

                double lDt = det2D( lDa, lDb );

                // Only exactly parallel or collinear lines stop here; overlapping collinear
                // segments yield no point.
                if ( lDt == 0.0 )
                    return false;

                double lXy = det2D( lSa, lEa );
                double lWz = det2D( lSb, lEb );

                // Line-line crossing from the two-point form. For A (0,0)→(2,2) and B (0,2)→(2,0):
                // lDa (-2,-2), lDb (-2,2), lDt -8, lXy 0 and lWz -4 give (1,1).
                XYZ lIntersect = new XYZ(
                        (lXy * lDb.X - lDa.X * lWz) / lDt,
                        (lXy * lDb.Y - lDa.Y * lWz) / lDt,
                        0 );

                // The point lies on both infinite lines, so lying inside both segments' boxes puts
                // it on both segments. The small negative tolerance keeps crossings at end points
                // despite rounding.
                if ( ((lSa.X - lIntersect.X) * (lIntersect.X - lEa.X) >= tolerance)
                        && ((lSa.Y - lIntersect.Y) * (lIntersect.Y - lEa.Y) >= tolerance)
                        && ((lSb.X - lIntersect.X) * (lIntersect.X - lEb.X) >= tolerance)
                        && ((lSb.Y - lIntersect.Y) * (lIntersect.Y - lEb.Y) >= tolerance) )
                {
                    punten.Add( lIntersect );
                    return true;
                }
            }
            else if ( mIsCurve && !lijn.mIsCurve )
            {
                XYZ lSa = lijn.mStartPoint;
                XYZ lEa = lijn.mEndPoint;
                XYZ lDa = mEndPoint - mStartPoint;

                double lBulge = ZenneZo.Utils.ArcBulge2( mStartPoint, mEndPoint, mCenterPoint );
                XYZ lMid = ZenneZo.Utils.ArcMP( mStartPoint, mEndPoint, lBulge ) - mStartPoint;

                // Side of the chord on which the arc's middle lies; a candidate belongs to the arc
                // only if its own cross product has the same sign.
                int lSign = Math.Sign( lDa.X * lMid.Y - lDa.Y * lMid.X );

                XYZ lDirDist;

                // lDirDist is the point on the segment nearest the center, clamped to its ends;
                // lDistCircle is the radius measured from the arc's start.
                double lDistLine = lijn.pointToLineDistance( centerPoint(), out lDirDist );
                double lDistCircle = startPoint().DistanceTo( centerPoint() );

                if ( lDistLine > lDistCircle + 0.000001 )
                    return false;

                // The distance is clearly inside the radius, so there are two candidate crossings;
                // within 0.000001 of the radius it is treated as a tangent below.
                if ( lDistLine < lDistCircle - 0.000001 )
                {
                    //lijn snijdt boog net op 2 plaatsen
                    double lDist = Math.Sqrt( (lDistCircle * lDistCircle) - (lDistLine * lDistLine) );
                    // The step from the foot point goes along the line to reach the circle
                    // crossings.
                    XYZ lDist2 = (lEa - lSa).Normalize().Multiply( lDist );

                    // Example: center (0,0), radius 2 and line (-3,1)→(3,1) give foot (0,1), step
                    // √3 ≈ 1.732 and candidates (±1.732, 1).
                    XYZ lIntersectPoint1 = lDirDist + lDist2;
                    XYZ lIntersectPoint2 = lDirDist - lDist2;

                    XYZ ldiff = lIntersectPoint1 - mStartPoint;

                    // Each candidate is kept only if it lies in the line's box and on the arc's
                    // side of the chord, so zero, one or both may be added.
                    if ( ((lSa.X - lIntersectPoint1.X) * (lIntersectPoint1.X - lEa.X) >= tolerance)
                            && ((lSa.Y - lIntersectPoint1.Y) * (lIntersectPoint1.Y - lEa.Y) >= tolerance)
                            && (Math.Sign( lDa.X * ldiff.Y - lDa.Y * ldiff.X ) == lSign) )
                        punten.Add( lIntersectPoint1 );

                    ldiff = lIntersectPoint2 - mStartPoint;

                    if ( ((lSa.X - lIntersectPoint2.X) * (lIntersectPoint2.X - lEa.X) >= tolerance)
                            && ((lSa.Y - lIntersectPoint2.Y) * (lIntersectPoint2.Y - lEa.Y) >= tolerance)
                            && (Math.Sign( lDa.X * ldiff.Y - lDa.Y * ldiff.X ) == lSign) )
                        punten.Add( lIntersectPoint2 );
                }
                else
                {
                    //lijn snijdt boog precies in 1 punt
                    XYZ lTangent = lDirDist - mStartPoint;

                    if ( ((lSa.X - lDirDist.X) * (lDirDist.X - lEa.X) >= tolerance)
                            && ((lSa.Y - lDirDist.Y) * (lDirDist.Y - lEa.Y) >= tolerance)
                            && (Math.Sign( lDa.X * lTangent.Y - lDa.Y * lTangent.X ) == lSign) )
                        punten.Add( lDirDist );
                }

                return punten.Count() > 0;
            }
            else if ( !mIsCurve && lijn.mIsCurve )
            {
                // Mirrors the branch above, with this as the straight segment and lijn as the arc,
                // so the chord, side and radius come from lijn.
                XYZ lSa = mStartPoint;
                XYZ lEa = mEndPoint;
                XYZ lDa = lijn.mEndPoint - lijn.mStartPoint;

                double lBulge = ZenneZo.Utils.ArcBulge2( lijn.mStartPoint, lijn.mEndPoint, lijn.mCenterPoint );
                XYZ lMid = ZenneZo.Utils.ArcMP( lijn.mStartPoint, lijn.mEndPoint, lBulge ) - lijn.mStartPoint;

                int lSign = Math.Sign( lDa.X * lMid.Y - lDa.Y * lMid.X );

                XYZ lDirDist;

                double lDistLine = pointToLineDistance( lijn.centerPoint(), out lDirDist );
                double lDistCircle = lijn.startPoint().DistanceTo( lijn.centerPoint() );

                if ( lDistLine > lDistCircle + 0.000001 )
                    return false;
                else if ( lDistLine < lDistCircle - 0.000001 )
                {
                    //lijn snijdt boog net op 2 plaatsen
                    double circDist = Math.Sqrt( (lDistCircle * lDistCircle) - (lDistLine * lDistLine) );
                    XYZ lDist2 = (lEa - lSa).Normalize().Multiply( circDist );

                    XYZ lIntersectPoint1 = lDirDist + lDist2;
                    XYZ lIntersectPoint2 = lDirDist - lDist2;
                    XYZ ldiff = lIntersectPoint1 - lijn.mStartPoint;

                    if ( ((lSa.X - lIntersectPoint1.X) * (lIntersectPoint1.X - lEa.X) >= tolerance)
                            && ((lSa.Y - lIntersectPoint1.Y) * (lIntersectPoint1.Y - lEa.Y) >= tolerance)
                            && (Math.Sign( lDa.X * ldiff.Y - lDa.Y * ldiff.X ) == lSign) )
                        punten.Add( lIntersectPoint1 );

                    ldiff = lIntersectPoint2 - lijn.mStartPoint;

                    if ( ((lSa.X - lIntersectPoint2.X) * (lIntersectPoint2.X - lEa.X) >= tolerance)
                            && ((lSa.Y - lIntersectPoint2.Y) * (lIntersectPoint2.Y - lEa.Y) >= tolerance)
                            && (Math.Sign( lDa.X * ldiff.Y - lDa.Y * ldiff.X ) == lSign) )
                        punten.Add( lIntersectPoint2 );
                }
                else
                {
                    //lijn snijdt boog precies in 1 punt
                    XYZ lTangent = lDirDist - lijn.mStartPoint;

                    if ( ((lSa.X - lDirDist.X) * (lDirDist.X - lEa.X) >= tolerance)
                            && ((lSa.Y - lDirDist.Y) * (lDirDist.Y - lEa.Y) >= tolerance)
                            && (Math.Sign( lDa.X * lTangent.Y - lDa.Y * lTangent.X ) == lSign) )
                        punten.Add( lDirDist );
                }

                return punten.Count() > 0;
            }
            else if ( mIsCurve && lijn.mIsCurve )
            {
                //bepalen straal van beide bogen, als straal gelijk is aan 0 dan zijn bogen gelijk
                //bepalen afstand centerPoint, als gelijk aan straal bogen dan is er exact 1 snijpunt
                //als afstand centerpoints groter dan sommaat stralen, dan geen snijpunten
                XYZ lCa = lijn.centerPoint();
                // Vector from the other center to this center; lX is measured from this center
                // toward the other, hence the subtraction in lPuntX and lPuntY.
                XYZ lIntersect = centerPoint() - lCa;
                double lDist = lIntersect.GetLength();
                double lRadiusA = startPoint().DistanceTo( centerPoint() );
                double lRadiusB = lijn.startPoint().DistanceTo( lijn.centerPoint() );

                if ( lDist > lRadiusA + lRadiusB )
                    return false;

                // One circle lies inside the other without touching.
                if ( lDist < Math.Abs( lRadiusA - lRadiusB ) )
                    return false;

                // Identical circles have no finite crossing set. Concentric circles with different
                // radii were already rejected above, so lDist is nonzero in the divisions below.
                if ( lDist == 0.0 && lRadiusA == lRadiusB )
                    return false;

                // Example: centers (0,0) and (8,0) with radii 5 and 5 give lIntersect (-8,0),
                // lDist 8, lX 4, lY 3 and base point (4,0). The points are (4,3), then (4,-3).
                double lX = ((lRadiusA * lRadiusA) - (lRadiusB * lRadiusB) + (lDist * lDist)) / (2 * lDist);

                // Max(0, …) keeps rounding near tangency from passing a negative value to Sqrt.
                double lY = Math.Sqrt( Math.Max( 0.0, (lRadiusA * lRadiusA) - (lX * lX) ) );

                double lPuntX = mCenterPoint.X - lX * lIntersect.X / lDist;
                double lPuntY = mCenterPoint.Y - lX * lIntersect.Y / lDist;

                // These are crossings of the full circles; this branch does not test whether they
                // fall within either arc's extent.
                punten.Add( new XYZ(
                        lPuntX + lY * lIntersect.Y / lDist,
                        lPuntY - lY * lIntersect.X / lDist,
                        0.0 ) );

                // Only exact outer tangency stops at one point; inner tangency adds the same point
                // twice.
                if ( lDist == (lRadiusA + lRadiusB) )
                    return true;

                punten.Add( new XYZ(
                        lPuntX - lY * lIntersect.Y / lDist,
                        lPuntY + lY * lIntersect.X / lDist,
                        0.0 ) );

                return true;
            }

            return false;
        }

        /// <summary>
        /// A straight segment never matches an arc. Arcs match when concentric and of equal radius,
        /// each within 0.01. Straight segments match when the absolute dot of their unit directions
        /// is within 0.0001 of 1, so opposite directions count. With strict, the two must also
        /// share a stretch.
        /// </summary>
        public bool isParallelTo( PragmaLine lin, bool strict )
        {
            bool isPar = false;

            if ( lin.mIsCurve != mIsCurve )
                return isPar;

            if ( lin.mIsCurve )
            {
                //bepaling parallistieit op basis van middelpunt en straal
                if ( lin.mCenterPoint.DistanceTo( mCenterPoint ) < 0.01 )
                    isPar = true;

                double radiusA = mCenterPoint.DistanceTo( mStartPoint );
                double radiusB = lin.mCenterPoint.DistanceTo( lin.mStartPoint );

                // Both conditions must hold: a radius mismatch clears an earlier center match.
                if ( Math.Abs( radiusA - radiusB ) > 0.01 )
                    isPar = false;
            }
            else
            {
                XYZ lNormalA = (lin.mEndPoint - lin.mStartPoint).Normalize();
                XYZ lNormalB = mEndPoint - mStartPoint;

                lNormalB = lNormalB.Normalize();

                double lDot = Math.Abs( lNormalA.DotProduct( lNormalB ) );

                if ( Math.Abs( 1.0 - lDot ) < 0.0001 )
                    isPar = true;
            }

            if ( strict )
            {
                if ( isPar )
                {
                    bool start2A = false;
                    bool end2A = false;

                    bool start1B = false;
                    bool end1B = false;

                    // Example: this (0,0)→(10,0) and lin (8,0)→(20,0). This segment contains lin's
                    // start, and lin contains this segment's end. Those two points are 2 apart, so
                    // the result is true. With lin (10,0)→(20,0) the shared point is 0 apart, so
                    // touching end to end gives false.
                    isPar = false;

                    start2A = containsPoint( lin.mStartPoint );
                    end2A = containsPoint( lin.mEndPoint );

                    start1B = lin.containsPoint( mStartPoint );
                    end1B = lin.containsPoint( mEndPoint );

                    // Both ends of either segment inside the other means full overlap, and no end
                    // inside the other means they lie apart. The later cases handle one end of
                    // each lying inside the other, and need those two ends to be more than 1
                    // apart.
                    if ( (start2A && end2A != false) || (start1B && end1B != false) )
                        isPar = true;
                    else if ( !start2A && !end2A && !start1B && !end1B )
                        isPar = false;
                    else if ( start2A && start1B != false )
                        isPar = lin.mStartPoint.DistanceTo( mStartPoint ) > 1;
                    else if ( start2A && end1B != false )
                        isPar = lin.mStartPoint.DistanceTo( mEndPoint ) > 1;
                    else if ( end2A && start1B != false )
                        isPar = lin.mEndPoint.DistanceTo( mStartPoint ) > 1;
                    else if ( end2A && end1B != false )
                        isPar = lin.mEndPoint.DistanceTo( mEndPoint ) > 1;
                    else
                        isPar = false;
                }
            }

            return isPar;
        }

    }
}
