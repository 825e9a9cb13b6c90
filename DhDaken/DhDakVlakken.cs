/*
 * Trims and orders the outlines of roof faces. DhDakVlak holds one face as a surface with a label
 * per outline edge, and can rotate that outline so its bottom-left corner comes first. CRoofVlak
 * holds a face as a flat plane plus a point list. Its other members intersect it with a
 * neighbouring face to get a dividing line and a convex/concave/same-plane verdict, cut its points
 * back along a roof edge to account for the roof thickness, and remove duplicate points. mPoints
 * is edited in place through mPos, and mNext/mPrev link faces to their neighbours.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using LorsaLin;
using DhGebouwModel;
using DhGeometrie;
using DhObject;

namespace DhDaken
{
    public class DhDakVlak
    {
        public DhGePunten Punten { get; set; }
        public double Hoek { get; set; }
        public DhGeRichting Normaal { get; set; }
        public double Overstek { get; set; }
        public bool KopGevel { get; set; }
        public DhGeOppervlak Oppervlak { get; set; }
        public int Zijde { get; set; }
        public double DikteDakPakket { get; set; }
        /// <summary>
        /// Knooplijnen is matched to Oppervlak.Buitenkant.Segmenten by index: entry i labels
        /// segment i, and DebugVlak and MakeBottomLeftPointStartPoint both rely on the two lists
        /// having equal length and order.
        /// </summary>
        public List<DhRoofSegmentInputData> InputData { get; set; }
        public List<String> Knooplijnen { get; set; }

        public void Transformeer(DhGeTransformatie trans)
        {
            // A null or standard transformation leaves the face untouched. Otherwise the surface
            // and the loose points are each transformed in place, where present.
            if (trans == null) return;
            if (trans.IsStandaard) return;

            if (Oppervlak != null) Oppervlak.Transformeer(trans);
            if (Punten != null) Punten.Transformeer(trans);
        }

        public string DebugVlak()
        {
            var res = "";
            // When the label list and the segment list differ in length, nothing is written and
            // the empty string comes back. Each line shows the label and the segment ends with
            // coordinates cast to int, which truncates toward zero, so 12.7 becomes 12 and -3.9
            // becomes -3.
            if (Oppervlak.Buitenkant.Segmenten.Count == Knooplijnen.Count)
            {
                for (var i = 0; i < Oppervlak.Buitenkant.Segmenten.Count; i++)
                {
                    var segment = Oppervlak.Buitenkant.Segmenten[i];
                    var bp = String.Format("({0},{1},{2})", (int) segment.BeginPunt.x, (int) segment.BeginPunt.y, (int) segment.BeginPunt.z);
                    var ep = String.Format("({0},{1},{2})", (int) segment.EindPunt.x, (int) segment.EindPunt.y, (int) segment.EindPunt.z);
                    var text = String.Format("\n{0} : {1} => {2}", Knooplijnen[i], bp, ep);
                    res += text;
                }
            }

            return res;
        }

        public void MakeBottomLeftPointStartPoint()
        {
            // Zorg ervoor dat roofplane in grondvlak kijkt
            var copyVlak = Oppervlak.BasisVlak.Copy() as DhGeBasisVlakPlat;
            // Flipping the X axis when the plane's Y axis points down mirrors the local frame, so
            // the outline is read from the side facing the ground plane.
            if (copyVlak.YAs.z < 0) copyVlak.XAs = -copyVlak.XAs;
            
            // kopie in lokaal systeem omdat dan z = 0 is
            var cpg = copyVlak.TransformeerNaarLokaal(Oppervlak.BasisVlak.TransformeerNaarGlobaal(Oppervlak.Buitenkant)) as DhGePolygoon;

            // linksonder is het punt met de kleinste waardes van x,y
            var oraw = cpg.PolylijnPunten.OrderBy(p => p.x).ThenBy(p => p.y).First();
            
            // is het de beginpunt, niets te doen
            var lbi = cpg.PolylijnPunten.IndexOf(oraw);
            // Index 0 already being the bottom-left point means the outline and labels stay as
            // they are.
            if (lbi == 0) return;
            
            // anders, roteer
            var newpolylignrs = new DhGePolylijn();
            // Segments and labels are rotated by the same amount so each label stays with its
            // segment. For example, with four segments and lbi = 2, the new order is 2, 3, 0, 1
            // for both lists.
            var newlines = new List<String>();
            
            // eerste punten na lbi
            foreach (var nieuwsegm in cpg.Segmenten.Skip(lbi).Concat(cpg.Segmenten.Take(lbi)))
                newpolylignrs.Add(nieuwsegm);
            
            // zelfde voor de lijnen
            foreach (var lij in Knooplijnen.Skip(lbi).Concat(Knooplijnen.Take(lbi)))
                newlines.Add(lij);
            
            // en klaar is Kees
            Oppervlak = new DhGeOppervlak(copyVlak, new DhGePolygoon(newpolylignrs));
            // The new surface is built on the possibly mirrored copy of the base plane, so the
            // local frame also changes, not only the start point.
            Knooplijnen = newlines;
        }
    }
    
    /// <summary>
    /// A roof face as an infinite flat plane (mVlak) plus a bounded point list (mPoints). mPos is
    /// the insertion cursor used by addPoint, and mPrev/mNext point to neighbouring faces.
    /// </summary>
    public class CRoofVlak
    {
        /// <summary>
        /// vlakke bovenkant m.a.w. het vlak van het dakvlak
        /// </summary>
        public DhGeBasisVlakPlat mVlak;
        public int mZijde;
        public DhGePunten mPoints = new DhGePunten();
        public int mFaceNo;
        public double mHoogte;
        public double mOverstek;
        public double mLengte;
        public double mDikte;
        public double mHoek;
        public faceTypes mType;
        public CRoofVlak mNext;
        public CRoofVlak mPrev;
        public int mPos;
        /// <summary>
        /// mMaxZvalue and mMinZvalue are seeded from DhDakUtils.kleinGetal and grootGetal, not from
        /// point data. mMinZvalue is lowered by addPoint and appendPoint, and mMaxZvalue is set
        /// from the points in checkPoints.
        /// </summary>
        public double mMaxZvalue;
        public double mMinZvalue;
        public bool mIsVisible;
        public int? mVormStijlId;
        public int? mMateriaalId;
        public int mSol;

        public CRoofVlak(DhGeBasisVlakPlat vlak, int zijde, double hoogte = 0, double overstek = 0, faceTypes typ = faceTypes.Normaal)
        {
            mVlak = vlak;
            mZijde = zijde;
            mHoogte = hoogte;
            mDikte = 0;
            mOverstek = overstek;
            mType = typ;
            mNext = null;
            mPrev = null;
            mPos = 0;
            mMaxZvalue = DhDakUtils.kleinGetal;
            mMinZvalue = DhDakUtils.grootGetal;
            mIsVisible = true;
            mFaceNo = -1;
            mHoek = 0;
        }

        /// <summary>
        /// Unlike the other constructor, this one leaves mVlak null and sets mHoek to pi instead of
        /// 0.
        /// </summary>
        public CRoofVlak()
        {
            mZijde = -1;
            mHoogte = 0;
            mOverstek = 0;
            mDikte = 0;
            mType = faceTypes.Normaal;
            mNext = null;
            mPrev = null;
            mPos = 0;
            mMaxZvalue = DhDakUtils.kleinGetal;
            mMinZvalue = DhDakUtils.grootGetal;
            mIsVisible = true;
            mFaceNo = -1;
            mHoek = Math.PI;
        }

        /// <summary>
        /// The plane is copied, but the points are not: mPoints starts empty, and mPos and the z
        /// extremes are reset. mNext and mPrev keep pointing at the same neighbour objects as the
        /// source.
        /// </summary>
        public CRoofVlak(CRoofVlak rv)
        {
            mVlak = rv.mVlak.Copy() as DhGeBasisVlakPlat;
            mZijde = rv.mZijde;
            mHoogte = rv.mHoogte;
            mDikte = rv.mDikte;
            mOverstek = rv.mOverstek;
            mType = rv.mType;
            mNext = rv.mNext;
            mPrev = rv.mPrev;
            mPos = 0;
            mMaxZvalue = DhDakUtils.kleinGetal;
            mMinZvalue = DhDakUtils.grootGetal;
            mFaceNo = rv.mFaceNo;
            mIsVisible = rv.mIsVisible;
            mFaceNo = rv.mFaceNo;
            mHoek = rv.mHoek;
        }

        /// <summary>
        /// Linear search by DhGePunt.Equals. It returns the index of the first matching point, or
        /// -1.
        /// </summary>
        public int findPoint(DhGePunt pt)
        {
            for (var i = 0; i < mPoints.Count; i++)
            {
                if (mPoints[i].Equals(pt))
                    return i;
            }

            return -1;
        }


        /// <summary>
        /// Without h360 the result is the angle between the plane normal and +Z. With h360, the
        /// angle is mirrored to 2π minus angle when the sum of the plane's two in-plane axes points
        /// downward, so the result can exceed π.
        /// </summary>
        public double angle(bool h360)
        {
            // the angle is between  pi and 0
            var angle = mVlak.Normaal.Hoek(new DhGeRichting(0, 0, 1));

            /// test for angles > 180 degrees
            if (h360)
            {
                DhGeRichting xAs = null, yAs = null;
                DhGePunt p = null;
                DhDakUtils.getCoordSystem(mVlak, ref p, ref xAs, ref yAs);

                var somStraal = xAs + yAs;
                if (somStraal.z < 0) angle = 2 * Math.PI - angle;
            }

            return angle;
        }

        /// <summary>
        /// Test of 2 vlakken gelijk zijn
        /// </summary>
        /// <param name="vlak"></param>
        /// <returns></returns>
        public bool Equals(CRoofVlak vlak)
        {
            // Both faces must have equal normals before the plane offsets are compared.
            if (!mVlak.Normaal.Equals(vlak.mVlak.Normaal))
                return false;

            // The distance along the normal to the origin tells parallel planes apart; the
            // normal must be equal and the distances must agree within the point tolerance.
            var dist1 = mVlak.Normaal.InProduct(mVlak.Oorsprong);
            var dist2 = vlak.mVlak.Normaal.InProduct(vlak.mVlak.Oorsprong);
            if (Math.Abs(dist1 - dist2) <= DhGePunt.PuntTolerantie)
                return true;

            return false;
        }

        /// <summary>
        /// Geeft de normaal op het vlak
        /// </summary>
        public DhGeRichting Normaal
        {
            get { return mVlak.Normaal; }
        }


        /// <summary>
        /// Needs at least three points to make a surface. The kleur and region arguments do not
        /// affect the result.
        /// </summary>
        public bool teken3D(int kleur, bool region)
        {
            /// er moeten min. 3 punten zijn anders geen surface
            if (mPoints.Count < 3)
                return false;

            return true;
        }
        

        /// <summary>
        /// Met deze methode kunnen randtypes worden bepaald
        /// </summary>
        /// <param name="vlak">doelvlak</param>
        /// <param name="randtype">type bron op bestemming</param>
        /// <param name="ps">dimensie loodrecht op vlak 1</param>
        /// <param name="pe">dimensie evenwijdig aan vlak 1</param>
        /// <param name="boven">  //compenseer de dikte zodat de pannen op de helling komen te liggen</param>
        /// <returns></returns>
        public bool dakRandCorrectie(CRoofVlak vlak, DhDakObject.Dakrand randtype, 
            DhGePunt ps, DhGePunt pe, bool boven)
        {
            DhGePunt p = null;
            DhGeRichting xAs = null, yAs = null;

            DhDakUtils.getCoordSystem(mVlak, ref p, ref xAs, ref yAs);
            // The origin from getCoordSystem is replaced by ps, so the cutting plane passes
            // through the edge start point. Only xAs is used below.
            p = ps; /// oorsprongpunt;
            var angle = this.angle(true);

            /// controleer of het vlak verticaal is
            if (DhDakUtils.isAlmostZero(angle))
                return false;

            var add = 0.0;

            DhGeBasisVlakPlat y;

            // For a horizontal edge the cut plane is horizontal. Its offset is the thickness
            // divided by the negated cosine when the cosine is positive: mDikte 0.1 at 60° gives
            // -0.2. For a square edge the plane contains xAs and the face normal, and the offset
            // is thickness times tangent: 0.1 at 45° gives 0.1. Any other edge type returns false.
            if (randtype == DhDakObject.Dakrand.Horizontaal)
            {
                /// bovenbouw
                y = new DhGeBasisVlakPlat(new DhGeRichting(0, 0, 1), p);
                if (Math.Cos(angle) > 0)
                    add = mDikte / -Math.Cos(angle);
            }
            else if (randtype == DhDakObject.Dakrand.Haaks)
            {
                /// bovenbouw
                y = new DhGeBasisVlakPlat(p, (DhGePunt)xAs, (DhGePunt)mVlak.Normaal);
                add = mDikte * Math.Tan(angle);
            }
            else
                return false;

            // boven decides the side of the shift. Without it, the offset is negated before the
            // cut plane is moved by DhDakUtils.translateBy.
            if (!boven)
                add = -add;

            DhDakUtils.translateBy(y, add);

            int a, b;
            // When the other face lies on a different side, the edge ps-pe must be found as
            // neighbours in mPoints, wrapping from last to first. When both faces share a side,
            // the closing edge (last point to first point) is used.
            if (vlak.mZijde != mZijde)
            {
                b = findPoint(ps);
                if (b == -1) return false;
                a = b;

                // The edge ps-pe must be a neighbour pair in mPoints, the last and first point
                // counting as neighbours; if pe comes before ps, b steps back, so a follows b
                // around the face.
                if (pe.Equals(mPoints[(b + 1) % mPoints.Count]))
                    a = (b + 1) % mPoints.Count;
                else if (pe.Equals(mPoints[(b + mPoints.Count - 1) % mPoints.Count]))
                    b = (b + mPoints.Count - 1) % mPoints.Count;
                else
                    return false;
            }
            else
            {
                /// krijg het index punt
                b = mPoints.Count - 1;
                a = 0;
            }

            // krijg de splitsingspunten
            var pbelow = new DhGeLijnSegment(mPoints[b], mPoints[(b + mPoints.Count - 1) % mPoints.Count]);
            var pup = new DhGeLijnSegment(mPoints[a], mPoints[(a + 1) % mPoints.Count]);

            // If the lower edge heads against the other face's normal, corners are trimmed. A
            // single intersection with the cut plane moves corner b onto it. Otherwise b is
            // removed and the search steps back, shifting a down when it sat after b, until an
            // intersection is found or the indices run out of range.
            if (pbelow.GeefStartRichting().InProduct((DhGePunt)vlak.mVlak.Normaal) < 0)
            {
                do
                {
                    var store = pbelow.Snij(y);
                    if (store.Count == 1)
                    {
                        // new bottom de beste manier
                        mPoints[b] = store[0];
                        break;
                    }
                    /// delete het punt
                    mPoints.RemoveAt(b);
                    --b;
                    if (b < a)
                        --a;
                    if (b < 0 || b >= mPoints.Count) break;
                    if (b - 1 < 0 || b - 1 >= mPoints.Count) break;
                    pbelow = new DhGeLijnSegment(mPoints[b], mPoints[b - 1]);
                } while (true);
            }
            else
            {
                // On the other side, the lower edge is intersected once. Corner b moves only when
                // there is exactly one hit.
                pbelow = new DhGeLijnSegment(mPoints[b], mPoints[(b + mPoints.Count - 1) % mPoints.Count]);
                var store = pbelow.Snij(y);
                if (store.Count == 1)
                    mPoints[b] = store[0];
            }

            // The same trimming applies to the upper edge. After a removal at a, the next point
            // slides into index a, so a stays put while the edge is rebuilt to a+1.
            if (pup.GeefStartRichting().InProduct((DhGePunt)vlak.mVlak.Normaal) < 0)
            {
                do
                {
                    var pstore = pup.Snij(y);
                    if (pstore.Count == 1)
                    {
                        // new top
                        mPoints[a] = pstore[0];
                        break;
                    }

                    /// delete het punt
                    mPoints.RemoveAt(a);
                    if (a < 0 || a >= mPoints.Count) break;
                    if (a + 1 < 0 || a + 1 >= mPoints.Count) break;
                    pup = new DhGeLijnSegment(mPoints[a], mPoints[a + 1]);
                } while (true);
            }
            else
            {
                pup = new DhGeLijnSegment(mPoints[a], mPoints[(a + 1) % mPoints.Count]);
                var pstore = pup.Snij(y);
                // Here any hit is accepted, and the first one is used.
                if (pstore.Count > 0)
                    mPoints[a] = pstore[0];
            }

            return true;
        }

        public bool split(CRoofVlak vlak, 
            ref DhGeRichting dir, ref DhGeRichting sum,
            ref DhGePunt pt)
        {
            DhGePunt xaveppt = null;
            DhGePunt yaveppt = null;

            DhGeRichting ax_n1 = null;
            DhGeRichting ax_n2 = null;
            DhGeRichting nx_yv_n1 = null;
            DhGeRichting nx_yv_n2 = null;

            // Overlap faces never take part in a split.
            if (mType == faceTypes.Overlap) return false;
            if (vlak.mType == faceTypes.Overlap) return false;

            DhDakUtils.getCoordSystem(mVlak, ref xaveppt, ref ax_n1, ref nx_yv_n1);
            DhDakUtils.getCoordSystem(vlak.mVlak, ref yaveppt, ref ax_n2, ref nx_yv_n2);

            // controle of de 3 normaal vlakken elkaar snijden
            if (DhDakUtils.isCodirectionalTo((DhGePunt)ax_n1, (DhGePunt)ax_n2))
            {
                if (!DhDakUtils.isCodirectionalTo((DhGePunt)nx_yv_n1, (DhGePunt)nx_yv_n2))
                {
                    dir = nx_yv_n2.UitProduct(nx_yv_n1);
                    sum = -(nx_yv_n1 + nx_yv_n2);
                    pt = yaveppt;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Always appends at the end and ignores mPos. Only the minimum z is updated.
        /// </summary>
        public bool appendPoint(DhGePunt pt)
        {
            mMinZvalue = Math.Min(mMinZvalue, pt.z);
            mPoints.Add(pt);
            return true;
        }

        /// <summary>
        /// voeg een punt toe
        /// </summary>
        /// <param name="pt"></param>
        /// <param name="inc"></param>
        /// <returns></returns>
        public bool addPoint(DhGePunt pt, bool inc)
        {
            mMinZvalue = Math.Min(mMinZvalue, pt.z);

            // A point equal to the one at the cursor is rejected and false is returned. The new
            // point is inserted before mPos, and inc advances the cursor past it, so successive
            // calls keep their order.
            if (mPoints.Count != 0 && mPos < mPoints.Count)
            {
                if (mPoints[mPos].Equals(pt)) return false; // equal point
            }

            mPoints.Insert(mPos, pt);
            if (inc)
                ++mPos;

            return true;
        }

        /// <summary>
        /// verwijder dubbele punten
        /// </summary>
        /// <returns></returns>
        public bool checkPoints()
        {
            var doubleFound = new DhGePunten();
            var size = mPoints.Count;
            if (mPoints.Count > 1)
            {
                // Comparison starts from the last point, so the list is treated as closed. For A,
                // B, B, C, the second B is found equal to its predecessor and one B is removed,
                // and a closing point equal to the first is caught the same way.
                var p = mPoints.Last();
                foreach (var c in mPoints)
                {
                    if (p.Equals(c)) doubleFound.Add(c);
                    p = c;
                }

                foreach (var c in doubleFound)
                    mPoints.Remove(c);
            }

            /// maximale z-waarde bepalen
            mMaxZvalue = mPoints.Count > 0 ? mPoints.Max(c => c.z) : mMaxZvalue;

            /// een vlak kan minimaal uit 3 punten bestaan
            if (mPoints.Count < 3)
                mPoints.Clear();

            // Returns false whenever the count changed, either through removed duplicates or
            // through clearing, and true when nothing was changed.
            if (size != mPoints.Count) return false;

            return true;
        }

        public interSect intersectWith(
            CRoofVlak vlak, 
            ref DhGeRichting dir, 
            ref DhDakObject.VlakHoek concave,
            int tekDir,
            DhGeRichting blockVlak,
            ref DhGePunt pt)
        {
            // The global point and angle tolerances are saved and tightened to 0.001 for the plane
            // intersection. Both are restored before either return path below, so other code sees
            // the old values again.
            double potha = DhGePunt.PuntTolerantie;
            double hotha = DhGeRichting.HoekTolerantie;

            DhGePunt.PuntTolerantie = 0.001;
            DhGeRichting.HoekTolerantie = 0.001;

            var snijlijn = mVlak.SnijOneindig(vlak.mVlak);
            if (snijlijn != null)
            {

                // vector van kruislijn
                dir = snijlijn.GeefEindRichting() * tekDir;
                dir.Normaliseer();

                // startpunt kruislijn
                pt = snijlijn.BeginPunt;

                // controle op convex/concave
                double blockdistance = blockVlak.InProduct((DhGePunt)dir);
                if (DhDakUtils.isAlmostZero(blockdistance))
                {
                    blockdistance = new DhGeRichting(0, 0, -blockVlak.z).InProduct((DhGePunt)dir);
                    if (DhDakUtils.isAlmostZero(blockdistance)
                        && DhDakUtils.isCodirectionalTo((DhGePunt)dir, (DhGePunt)new DhGeRichting(0, 0, -1)))
                    {
                        // omkeren vector
                        dir = -dir;
                        concave = DhDakObject.VlakHoek.CONCAVE;
                    }
                }
                else if (blockdistance < -0.000001)
                {
                    concave = DhDakObject.VlakHoek.CONVEX;
                }
                else if (blockdistance > 0.000001)
                {
                    // When either face is horizontal, no concave mark is set. dir is replaced by
                    // the previous face's normal, and this face's mPrev wins when both faces have
                    // one.
                    if (DhDakUtils.isParallelTo(vlak.Normaal, DhGeRichting.ZAs()) ||
                        DhDakUtils.isParallelTo(Normaal, DhGeRichting.ZAs()))
                    {
                        if (vlak.mPrev != null)
                            dir = vlak.mPrev.Normaal;
                        if (mPrev != null)
                            dir = mPrev.Normaal;
                    }
                    else
                    {
                        // omkeren vector
                        dir = -dir;
                        // concave punt
                        concave = DhDakObject.VlakHoek.CONCAVE;
                    }
                }
                DhGePunt.PuntTolerantie = potha;
                DhGeRichting.HoekTolerantie = hotha;

                return interSect.Snijlijn;
            }

            DhGePunt.PuntTolerantie = potha;
            DhGeRichting.HoekTolerantie = hotha;


            // er is geen snijlijn
            // controleer of de vlakken coplanair zijn
            DhGePunt p1 = null;
            // Without a finite intersection line, coplanar faces count as the same plane, with dir
            // set to this plane's second axis and pt to its origin.
            if (DhDakUtils.isCoplanarTo(mVlak, vlak.mVlak))
            {
                DhGePunt p2 = null;
                DhGeRichting xAs = null, zAs = null, xAs1 = null, zAs1 = null;
                DhDakUtils.getCoordSystem(mVlak, ref p1, ref xAs, ref zAs);
                DhDakUtils.getCoordSystem(vlak.mVlak, ref p2, ref xAs1, ref zAs1);

                concave = DhDakObject.VlakHoek.SAMEPLANE;
                dir = zAs;
                pt = p1;

                return interSect.Snijlijn;
            }

            /// controleer of ze parallel zijn
            if (DhDakUtils.isParallelTo(mVlak, vlak.mVlak))
            {
                /// snijden in oneindig
                dir = DhDakUtils.YVec(mVlak);
                pt = p1;
                return interSect.Parallel;
            }

            /// het vlak ligt in dezelfde richting
            dir = new DhGeRichting();
            return interSect.Fout;
        }


        public DhDakObject.VlakHoek hoekType(CRoofVlak vlak, DhGeRichting dir)
        {
            // Equal normals give SAMEPLANE whatever dir is.
            if (this.Normaal.Equals(vlak.Normaal))
                return DhDakObject.VlakHoek.SAMEPLANE;

            DhGeRichting nc = Normaal.UitProduct(dir);
            DhGeRichting nv = vlak.Normaal.UitProduct(dir);
            // np is the cross product of the two normals, each first crossed with dir. When np
            // points against dir the corner is CONCAVE, and otherwise it is CONVEX.
            DhGeRichting np = nc.UitProduct(nv);

            if (dir.InProduct((DhGePunt)np) < 0)
                return DhDakObject.VlakHoek.CONCAVE;

            return DhDakObject.VlakHoek.CONVEX;
        }

        public enum faceTypes
        {
            Normaal = 0,
            OverStek = 1,
            Overlap = 2,
            DakRand = 3,
            Splitvlak = 4,  //!< Vlak waarop gesplit is.
            Sprong = 5
        };

        /// <summary>
        /// Parallel has the value 3, and no member has the value 2.
        /// </summary>
        public enum interSect
        {
            Fout = 0,
            Snijlijn = 1,
            Parallel = 3
        }

        public enum oplossing
        {
            basis = 0,
            plat = 32,
            split1 = 64,
            split2 = 128
        }
    }
}
