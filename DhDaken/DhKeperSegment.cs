/*
 * Models chains of straight segments, each running from a start point along a direction between a
 * previous and a next face, and finds where two chains first cross. A segment's end point starts
 * grootGetal out; vlakWissel clips it at the nearest neighbouring face and records which neighbour
 * did so in the mEdgeType bit mask. DhKeperLijst compares two chains with IntersectWith or
 * IntersectWithVlak, cutting both at the first crossing and keeping the cumulative length and the
 * segment hit, and gereed then gives the faces the points of each segment up to that one. The
 * static point and angle tolerances are tightened during these searches and restored before
 * returning.
 */
using DhGeometrie;

using System;
using System.Collections.Generic;
using System.Linq;

namespace DhDaken {
/// <summary>
/// Segments are walked in list order. mLengte is the cumulative chain length of the last accepted
/// crossing, which a later crossing may exceed by at most kleinGetal, and mSnKeper is the segment
/// that crossing lies on.
/// </summary>
public class DhKeperLijst {
	public List<DhKeperSegment>	mKepers	= new List<DhKeperSegment>();
	public double				mLengte;
	public DhKeperSegment		mSnKeper;

	/// <summary>
	/// The given segment, null by default, becomes the first entry; mLengte starts at grootGetal so
	/// any nearer crossing is accepted.
	/// </summary>
	public DhKeperLijst(DhKeperSegment keper = null) {
		mKepers.Add(keper);
		mSnKeper	= null;
		mLengte		= DhDakUtils.grootGetal;
		}

	/// <summary>
	/// Reopens the chain for a new search: the length limit goes to twice grootGetal, above the
	/// constructor's value, and the last segment is stretched far out along its direction again.
	/// </summary>
	public void Reset() {
		mSnKeper		= null;
		mLengte			= DhDakUtils.grootGetal*2.0;
		mKepers.Last().makelong();
		}

	/// <summary>
	/// Returns at the first crossing found, so segment order decides the result. The tolerances are
	/// tightened for the loop and put back on both exits.
	/// </summary>
	public bool IntersectWithVlak(DhKeperLijst kp) {
		double lenA = 0.0, lenB = 0.0;
		DhGeLijnSegment lineZ, lineX;
		DhGePunt pu = null;
		double tol = DhGePunt.PuntTolerantie;
		double tol2 = DhGeRichting.HoekTolerantie;
		DhGePunt.PuntTolerantie = 1.0E-3;
		DhGeRichting.HoekTolerantie = 1.0E-3;
		foreach (DhKeperSegment k in mKepers) {
			// Zero-length segments are skipped and add nothing to lenA.
			if (!k.mStartPoint.Equals(k.mIntersect)) {
				lineZ = new DhGeLijnSegment(k.mStartPoint, k.mIntersect);
				lenB = 0.0;
				foreach (var kk in kp.mKepers) {
					if (!kk.mStartPoint.Equals(kk.mIntersect)) {
						// The probe is the line from k's start along its direction, cut against
						// the plane of kk's next face rather than against kk itself; lz then
						// admits only crossings within k's current extent.
						DhGeLijnSegment lx = new DhGeLijnSegment(k.mStartPoint, k.mDir);
						lineX = new DhGeLijnSegment(kk.mStartPoint, kk.mIntersect);
						DhGeLijnSegment lz = new DhGeLijnSegment(k.mStartPoint, k.mIntersect);

						DhGePunten sn = lx.Snij(kk.mVlakNext.mVlak);
						pu = sn.Count == 1 ? sn[0] : null;
						if (pu != null && lz.PuntOp(pu)) {
							// With bit 128 on k, a crossing at k's own start ends the scan of kp
							// for this k, so lenA still gets k's full length and the next k is
							// tried; with bit 128 on kk the same case only skips kk, without
							// adding its length to lenB.
							if (((k.mEdgeType & 128) != 0) && k.mStartPoint.Equals(pu)) {
								break;
								}
							if (((kk.mEdgeType & 128) != 0) && kk.mStartPoint.Equals(pu)) {
								continue;
								}
							// lenA and lenB are path lengths from each chain's start: full lengths
							// of earlier segments plus the distance to pu. Example: k is the
							// second segment, the first was 4 long and pu lies 1.5 from k's start,
							// so lenA is 5.5.
							lenA += k.mStartPoint.Afstand(pu);
							lenB += kk.mStartPoint.Afstand(pu);
							// Each chain is cut separately, so one can be shortened while the
							// other keeps its end; the method still reports a crossing either way.
							if (lenA < mLengte + DhDakUtils.kleinGetal) {
								k.mIntersect = pu;
								mSnKeper = k;
								mLengte = lenA;
								}
							if (lenB < kp.mLengte + DhDakUtils.kleinGetal) {
								kk.mIntersect = pu;
								kp.mSnKeper = kk;
								kp.mLengte = lenB;
								}
							DhGePunt.PuntTolerantie = tol;
							DhGeRichting.HoekTolerantie = tol2;
							return true;
							}
						lenB += lineX.Lengte();
						}
					}
				lenA += lineZ.Lengte();
				}
			}
		DhGePunt.PuntTolerantie = tol;
		DhGeRichting.HoekTolerantie = tol2;
		return false;
		}

	private void Teken3D(DhGeElementen Model, DhGeTekenStijl TekenStijl) {
		foreach (var kr in mKepers) {
			DhGeLijnSegment kl = new DhGeLijnSegment(kr.mStartPoint, kr.mIntersect);
			}
		}

	/// <summary>
	/// Same search as IntersectWithVlak but segment against segment, with oneindig choosing
	/// SnijOneindig for unbounded lines. In a chain of more than one segment the first segment
	/// takes no part and its length is not counted in lenA or lenB.
	/// </summary>
	public bool IntersectWith(DhKeperLijst kp, bool oneindig = false) {
		DhGeLijnSegment lineZ, lineX;
		var tol = DhGePunt.PuntTolerantie;
		var tol2 = DhGeRichting.HoekTolerantie;
		DhGePunt.PuntTolerantie = 1.0E-3;
		DhGeRichting.HoekTolerantie = 1.0E-3;

		double lenA = 0.0;
		DhGePunt pu;
		foreach (DhKeperSegment k in mKepers) {
			if (mKepers.Count <= 1 || k != mKepers[0]) {
				DhGePunt ip = k.mIntersect.Copy() as DhGePunt;
				// The last segment is lengthened a further grootGetal past its stored end so
				// crossings beyond it are found; a middle segment of zero length is skipped.
				if (k == mKepers.Last()) {
					ip += (DhGePunt)(k.mDir * DhDakUtils.grootGetal);
					}
				else {
					if (k.mStartPoint.Equals(ip)) {
						continue;
						}
					}
				DhGePunt p = k.mStartPoint.Copy() as DhGePunt;
				// Only this chain's lone segment is also stretched backwards from its start, by
				// mDir itself when that direction is level (z almost zero) and by grootGetal
				// otherwise; kp's segments always begin at their own start points.
				if (mKepers.Count == 1) {
					if (DhDakUtils.isAlmostZero(((DhGePunt)mKepers[0].mDir).z)) {
						p -= (DhGePunt)k.mDir;
						}
					else {
						p -= (DhGePunt)(k.mDir * DhDakUtils.grootGetal);
						}
					}
				lineZ = new DhGeLijnSegment(p, ip);
				double lenB = 0.0;
				foreach (var kk in kp.mKepers) {
					if (kp.mKepers.Count <= 1 || kk != kp.mKepers[0]) {
						DhGePunt ip2 = kk.mIntersect.Copy() as DhGePunt;
						if (kk == kp.mKepers.Last()) {
							ip2 += (DhGePunt)(kk.mDir * DhDakUtils.grootGetal);
							}
						else {
							if (kk.mStartPoint.Equals(ip2)) {
								continue;
								}
							}
						lineX = new DhGeLijnSegment(kk.mStartPoint.Copy() as DhGePunt, ip2);
						DhGePunten pnts = oneindig ? lineZ.SnijOneindig(lineX) : lineZ.Snij(lineX);
						if (pnts.Count == 1) {
							pu = pnts[0];
							// An exception in the bit-128 checks is caught and ignored, and the
							// crossing is then taken as if neither check applied.
							try {
								if (((k.mEdgeType & 128) != 0) && k.mStartPoint.Equals(pu)) {
									break;
									}
								if (((kk.mEdgeType & 128) != 0) && kk.mStartPoint.Equals(pu)) {
									continue;
									}
								}

							catch (Exception ex) {
								ex.ToString();
								}
							lenA += k.mStartPoint.Afstand(pu);
							lenB += kk.mStartPoint.Afstand(pu);
							if (lenA < mLengte + DhDakUtils.kleinGetal) {
								k.mIntersect = pu;
								mLengte = lenA;
								mSnKeper = k;
								}
							if (lenB < kp.mLengte + DhDakUtils.kleinGetal) {
								kk.mIntersect = pu;
								kp.mLengte = lenB;
								kp.mSnKeper = kk;
								}
							DhGePunt.PuntTolerantie = tol;
							DhGeRichting.HoekTolerantie = tol2;
							return true;
							}
						// Earlier segments add their stored start-to-end distance, not the
						// lengthened line used for the test.
						lenB += kk.mStartPoint.Afstand(kk.mIntersect);
						}
					}
				lenA += k.mStartPoint.Afstand(k.mIntersect);
				}
			}
		DhGePunt.PuntTolerantie = tol;
		DhGeRichting.HoekTolerantie = tol2;
		return false;
		}

	/// <summary>
	/// Passes the points of each segment, in order, to its faces up to and including mSnKeper;
	/// later segments are left out, and nothing happens when no crossing has set mSnKeper.
	/// </summary>
	public void gereed(bool debug) {
		if (mSnKeper == null) {
			return;
			}
		foreach (var k in mKepers) {
			k.gereed(debug);
			if (k == mSnKeper) {
				return;
				}
			}
		}
	} //Keperlijst

/// <summary>
/// mEdgeType is a bit mask: vlakWissel sets 1, 2, 4 or 8 for the neighbour face that ends the
/// segment, and DhKeperLijst reads bit 128 to refuse crossings at the start point.
/// </summary>
public class DhKeperSegment {
	public DhGePunt				mStartPoint;
	public DhGePunt				mIntersect;
	public DhGeRichting			mDir;
	public CRoofVlak			mVlakPrev;
	public CRoofVlak			mVlakNext;
	public string				mInfo;
	public DhDakObject.VlakHoek	mConCave;
	public int					mEdgeType;

	public DhKeperSegment() {
		mStartPoint		= null;
		mIntersect		= null;
		mDir			= null;
		mConCave		= DhDakObject.VlakHoek.CONVEX;
		mVlakPrev		= null;
		mVlakNext		= null;
		mEdgeType		= 0;
		}

	/// <summary>
	/// The end point starts grootGetal out along dir, so the segment is effectively open until
	/// clipped; mEdgeType keeps its default 0.
	/// </summary>
	public DhKeperSegment(DhGePunt sp, DhGeRichting dir, CRoofVlak prev, CRoofVlak next, DhDakObject.VlakHoek CONCAVE = DhDakObject.VlakHoek.CONVEX) {
		mStartPoint		= sp;
		mIntersect		= sp + (DhGePunt)(dir * DhDakUtils.grootGetal);
		mDir			= dir;
		mVlakPrev		= prev;
		mVlakNext		= next;
		mConCave		= CONCAVE;
		}

	/// <summary>
	/// Copies references, so the copy shares its points, direction and faces with sg.
	/// </summary>
	public DhKeperSegment(DhKeperSegment sg) {
		mStartPoint		= sg.mStartPoint;
		mIntersect		= sg.mIntersect;
		mDir			= sg.mDir;
		mVlakPrev		= sg.mVlakPrev;
		mVlakNext		= sg.mVlakNext;
		mConCave		= sg.mConCave;
		mEdgeType		= sg.mEdgeType;
		}

	/// <summary>
	/// MemberwiseClone is shallow, giving the same sharing as the copy constructor.
	/// </summary>
	public DhKeperSegment Clone() {
		return (DhKeperSegment) this.MemberwiseClone();
		}

	public void makelong() {
		mIntersect = mStartPoint+(DhGePunt)(mDir * DhDakUtils.grootGetal);
		}

	public bool hasLength() {
		return !DhDakUtils.isAlmostZero(Lengte);
		}

	public double Lengte {
		get {
			return mStartPoint.Afstand(mIntersect);
			}
		}

	/// <summary>
	/// Segments of almost zero length add nothing; the previous face receives both points with the
	/// flag true, the next face with false.
	/// </summary>
	public void gereed(bool debug) {
		if (!hasLength()) {
			return;
			}
		mVlakPrev.addPoint(mStartPoint, true);
		mVlakPrev.addPoint(mIntersect, true);
		mVlakNext.addPoint(mStartPoint, false);
		mVlakNext.addPoint(mIntersect, false);
		}

	/// <summary>
	/// Cuts the current segment by the plane of the next face's next neighbour (startp) and of the
	/// previous face's next neighbour (startn); the lower crossing by z becomes the end point and
	/// the matching ref face moves on. Example: startp.z 2.0 and startn.z 3.5 give the end at
	/// startp and advance vvn only. With almost equal z both branches run, leaving the end at
	/// startn and advancing both. Returns the number of single crossings found, 0 to 2.
	/// </summary>
	public int vlakWissel(ref CRoofVlak vvp, ref CRoofVlak vvn) {
		// Both candidates begin at the far point, so a side with no single crossing stays
		// grootGetal out along mDir.
		DhGePunt startp = mStartPoint + (DhGePunt)(mDir * DhDakUtils.grootGetal);
		DhGePunt startn = startp;
		CRoofVlak vp = mVlakPrev;
		CRoofVlak vn = mVlakNext;

		DhGeLijnSegment lineZ = new DhGeLijnSegment(mStartPoint, mIntersect);
	
		DhGePunten pntsP = new DhGePunten();
		DhGePunten pntsN = new DhGePunten();

		if (vn.mNext != null) {
			pntsP = lineZ.Snij(vn.mNext.mVlak);
			if (pntsP.Count == 1) {
				startp = pntsP[0];
				}
			}

		if (vp.mNext != null) {
			pntsN = lineZ.Snij(vp.mNext.mVlak);
			if (pntsN.Count == 1) {
				startn = pntsN[0];
				}
			}

		if (vn.mNext != null) {
			if (startp.z < startn.z || DhDakUtils.isAlmostEqual(startp.z, startn.z)) {
				mIntersect	= startp;
				vvn		= vn.mNext;
				}
			}

		if (vp.mNext != null) {
			if (startp.z > startn.z || DhDakUtils.isAlmostEqual(startp.z, startn.z)) {
				mIntersect	= startn;
				vvp		= vp.mNext;
				}
			}
		return pntsP.Count + pntsN.Count;
		}

	/// <summary>
	/// Recomputes the end point from scratch and returns the direction to continue in. The line
	/// from the start along mDir is tested against the previous face's next, the next face's next,
	/// the previous face's previous and the next face's previous neighbour; a nearer hit replaces
	/// the end and sets edge type 1, 2, 4 or 8.
	/// </summary>
	public DhGeRichting vlakWissel(CRoofVlak vvp, CRoofVlak vvn) {
		double tol = DhGePunt.PuntTolerantie;
		double tol2 = DhGeRichting.HoekTolerantie;
		DhGePunt.PuntTolerantie = 1.0E-3;
		DhGeRichting.HoekTolerantie = 1.0E-3;
		DhGeRichting rd = new DhGeRichting(0.0, 0.0, 0.0);
		DhGeRichting ra = new DhGeRichting(0.0, 0.0, 0.0);

		DhGeLijnSegment line = new DhGeLijnSegment(mStartPoint, mDir);
		DhGePunt pintsd = new DhGePunt(0.0, 0.0, 0.0);
		DhGePunt pintsa = new DhGePunt(0.0, 0.0, 0.0);
		DhGePunt pd = new DhGePunt(0.0, 0.0, 0.0);
		DhGeRichting rdn = new DhGeRichting(0.0, 0.0, 0.0);
		DhGeRichting rdy = new DhGeRichting(0.0, 0.0, 0.0);

		mEdgeType	= 0;
		mIntersect	= mStartPoint + (DhGePunt)(mDir * DhDakUtils.grootGetal);

		if (mVlakPrev.mNext != null) {
			bool ok = false;
			// For a face parallel to its neighbour, unless it is an OverStek face, the line is cut
			// against a plane built from the neighbour's origin and first axis and this face's
			// normal instead of the neighbour's own plane.
			if ((mVlakPrev.mType != CRoofVlak.faceTypes.OverStek) && DhDakUtils.isParallelTo(mVlakPrev.mVlak, mVlakPrev.mNext.mVlak)) {
				DhDakUtils.getCoordSystem(mVlakPrev.mNext.mVlak, ref pd, ref rdn, ref rdy);
				DhGeBasisVlak bpd = new DhGeBasisVlakPlat(pd, (DhGePunt)rdn, (DhGePunt)mVlakPrev.mVlak.Normaal);
				var pnts = line.Snij(bpd);
				if (pnts.Count == 1 && line.PuntOp(pnts[0]) && !mStartPoint.Equals(pintsd)) {
					ok = true;
					pintsd = pnts[0];
					}
				}
			else {
				var pnts = line.Snij(mVlakPrev.mNext.mVlak);
				// A neighbour plane that already contains the start point is refused, so the
				// segment cannot end where it begins.
				if (pnts.Count == 1 && line.PuntOp(pnts[0]) && !mVlakPrev.mNext.mVlak.PuntOp(mStartPoint)) {
					ok = true;
					pintsd = pnts[0];
					}
				}
			if (ok) {
				mIntersect = pintsd;
				mEdgeType = 1;
				}
			}

		if (mVlakNext.mNext != null) {
			bool ok = false;
			if ((mVlakNext.mType != CRoofVlak.faceTypes.OverStek) && DhDakUtils.isParallelTo(mVlakNext.mVlak, mVlakNext.mNext.mVlak)) {
				DhDakUtils.getCoordSystem(mVlakNext.mNext.mVlak, ref pd, ref rdn, ref rdy);
				DhGeBasisVlak bpd = new DhGeBasisVlakPlat(pd, (DhGePunt)rdn, (DhGePunt)mVlakNext.mVlak.Normaal);
				var pnts = line.Snij(bpd);
				if (pnts.Count == 1 && line.PuntOp(pnts[0]) && !mStartPoint.Equals(pintsa)) {
					ok = true;
					pintsa = pnts[0];
					}
				}
			else {
				var pnts = line.Snij(mVlakNext.mNext.mVlak);
				if (pnts.Count == 1 && line.PuntOp(pnts[0]) && !mVlakNext.mNext.mVlak.PuntOp(mStartPoint)) {
					ok = true;
					pintsa = pnts[0];
					}
				}
			if (ok) {
				// A hit at the same point as the first check adds bit 2 to give 3; otherwise only
				// a nearer hit wins. Example: check one at distance 5, this one at 3, so the end
				// moves here and the type becomes 2.
				if (pintsd.Equals(pintsa)) {
					mEdgeType |= 2;
					}
				else {
					if (mStartPoint.Afstand(pintsa) < mStartPoint.Afstand(mIntersect)) {
						mIntersect = pintsa;
						mEdgeType = 2;
						}
					}
				}
			}

		if (mVlakPrev.mPrev != null && mVlakPrev.mPrev != null && mVlakPrev.mPrev.mType != CRoofVlak.faceTypes.OverStek) {
			bool ok = false;
			if (DhDakUtils.isCodirectionalTo((DhGePunt)mVlakPrev.mVlak.Normaal, (DhGePunt)mVlakPrev.mPrev.mVlak.Normaal)) {
				DhDakUtils.getCoordSystem(mVlakPrev.mVlak, ref pd, ref rdn, ref rdy);
				DhGeBasisVlak bpd = new DhGeBasisVlakPlat(pd, (DhGePunt)rdn, (DhGePunt)mVlakPrev.mVlak.Normaal);
				var pnts = line.Snij(bpd);
				if (pnts.Count == 1 && line.PuntOp(pnts[0]) && !mStartPoint.Equals(pintsd)) {
					ok = true;
					pintsd = pnts[0];
					}
				}
			else {
				var pnts = line.Snij(mVlakPrev.mPrev.mVlak);
				if (pnts.Count == 1 && line.PuntOp(pnts[0]) && !mVlakPrev.mPrev.mVlak.PuntOp(mStartPoint)) {
					ok = true;
					pintsd = pnts[0];
					}
				}
			if (ok && mStartPoint.Afstand(pintsd) < mStartPoint.Afstand(mIntersect)) {
				mIntersect = pintsd;
				mEdgeType = 4;
				}
			}

		if (mVlakNext.mPrev != null && mVlakNext.mPrev.mType != CRoofVlak.faceTypes.OverStek) {
			bool ok = false;
			if (DhDakUtils.isCodirectionalTo((DhGePunt)mVlakNext.mVlak.Normaal, (DhGePunt)mVlakNext.mPrev.mVlak.Normaal)) {
				DhDakUtils.getCoordSystem(mVlakNext.mVlak, ref pd, ref rdn, ref rdy);
				DhGeBasisVlak bpd = new DhGeBasisVlakPlat(pd, (DhGePunt)rdn, (DhGePunt)mVlakNext.mVlak.Normaal);
				var pnts = line.Snij(bpd);
				// Like the other three checks, PuntOp keeps the crossing within the line's
				// extent.
				if (pnts.Count == 1 && line.PuntOp(pnts[0]) && !mStartPoint.Equals(pintsa)) {
					ok = true;
					pintsa = pnts[0];
					}
				}
			else {
				var pnts = line.Snij(mVlakNext.mPrev.mVlak);
				if (pnts.Count == 1 && line.PuntOp(pnts[0]) && !mVlakNext.mPrev.mVlak.PuntOp(mStartPoint)) {
					ok = true;
					pintsa = pnts[0];
					}
				}
			if (ok) {
				// A shared point with an earlier type-4 hit gives 12.
				if (pintsd.Equals(pintsa) && (mEdgeType & 4) == 4) {
					mEdgeType |= 8;
					}
				else {
					if (mStartPoint.Afstand(pintsa) < mStartPoint.Afstand(mIntersect)) {
						mIntersect = pintsa;
						mEdgeType = 8;
						}
					}
				}
			}

		// Stays null when no neighbour was hit; the end point then remains grootGetal out.
		DhGeRichting ret = null;

		// Each set bit yields the edge line between a side face and the neighbour that ended the
		// segment, as the cross product of their normals; a later bit overwrites rd or ra from an
		// earlier one.
		if (mEdgeType > 0) {
			if ((mEdgeType & 1) == 1) {
				rd = mVlakPrev.mVlak.Normaal.UitProduct(mVlakPrev.mNext.mVlak.Normaal);
				vvp = mVlakPrev.mNext;
				}
			if ((mEdgeType & 2) == 2) {
				ra = mVlakNext.mVlak.Normaal.UitProduct(mVlakNext.mNext.mVlak.Normaal);
				vvn = mVlakNext.mNext;
				}
			if ((mEdgeType & 4) == 4) {
				rd = mVlakPrev.mVlak.Normaal.UitProduct(mVlakPrev.mPrev.mVlak.Normaal);
				vvp = mVlakPrev.mPrev;
				}
			if ((mEdgeType & 8) == 8) {
				ra = mVlakNext.mVlak.Normaal.UitProduct(mVlakNext.mPrev.mVlak.Normaal);
				vvn = mVlakNext.mPrev;
				}
			// An unset side leaves its vector zero and adds nothing. If the sum has exactly zero
			// length, the reverse of mDir is used, and a SAMEPLANE segment always gets the
			// reverse; CONCAVE and CONVEX keep the sum.
			ret = mDir.UitProduct(rd) + mDir.UitProduct(ra);
			if (0.0 == ret.Lengte()) {
				ret = -mDir;
				}
			var ch = this.mConCave;
			switch (ch) {
			case DhDakObject.VlakHoek.CONCAVE:
				break;
			case DhDakObject.VlakHoek.SAMEPLANE:
				ret = -mDir;
				break;
				}
			}

		DhGePunt.PuntTolerantie = tol;
		DhGeRichting.HoekTolerantie = tol2;
		return ret;
		}

	/// <summary>
	/// Reports the stored edge-type mask without recomputing it.
	/// </summary>
	public int vlakWissel() {
		return mEdgeType;
		}
	} // KeperSegment
} // namespace
