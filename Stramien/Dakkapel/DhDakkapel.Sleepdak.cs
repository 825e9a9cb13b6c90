/*
 * Builds dormer boards and front frame strips as closed outlines with a placement transform or a
 * thickness. The shed-roof and gable-roof methods each take a geometry and add boards derived from
 * the wall, roof-plane and board point sets held in fields such as m_PuntenWangLinks,
 * m_PuntenDakvlak and m_PuntenBoeiboordVoor. Both return the same geometry object they were given.
 * In the shed-roof method the side blocks store corner points that the front block reads, so the
 * left and right blocks must run before the front block. The front frame methods lay out a
 * rectangle between the side connections, either along y and then turned a quarter turn about Z,
 * or along x with no transform. A static helper offsets an edge sideways in plan and trims it
 * where it crosses another line.
 */
using DhDaken;
using DhGeometrie;
using DhGeometrieBewerkingen;
using TelroRix;
using DhObject;
using FenteNia;
using LantaLio;
using System;
using System.Linq;
using Stramien.Gevel;

namespace Stramien.Dakkapel
{
    public partial class DhDakkapel
    {
        /// <summary>
        /// Adds up to three boards to GeoIn for a shed roof: a left board when OverstekLinks is
        /// positive, a right one when OverstekRechts is positive, and a front board when
        /// OverstekVoor is positive. With no positive overhang the geometry comes back untouched.
        /// GeoBoeiboord is the same object as GeoIn, so the caller's geometry changes in place.
        /// </summary>
        DhGeGeometrie MaakBuitenzijdeOKDakvlaKSleepDak(DhGeGeometrie GeoIn)
        {
            DhGeGeometrie GeoBoeiboord = GeoIn;


            // d is the board thickness; it is subtracted, together with mAftimmerRuimte, from each
            // side overhang to get the board's x shift.
            double d = DakkapelDakFrame.BoeiboordDikte;

            // Outer-plane corners of the side boards. Each pair stays null unless its side block
            // runs, and the front block reads them.
            DhGePunt PuntXLin = null;
            DhGePunt PuntXLuit = null;

            DhGePunt PuntXRin = null;
            DhGePunt PuntXRuit = null;

            double mHoekXL = 0;
            if (DakkapelAlgemeen.OverstekLinks > 0)
            {
                // This y shift by the top connection's SchilDikte is added only to the LVB-based
                // corner, not to the LAB-based one.
                DhGePunt PuntUsrz = new DhGePunt(0, DakkapelGeveldeelFrame.Bovenaansluiting.SchilDikte, 0);

                // Wall points are mapped into the board frame by swapping x and y and negating z;
                // for example, LAB (1200, 300, 2500) becomes (300, 1200, -2500).
                DhGePunt PuntX1in = new DhGePunt(m_PuntenWangLinks.LAB.y,
                    m_PuntenWangLinks.LAB.x, -m_PuntenWangLinks.LAB.z);
                DhGePunt PuntX2in = new DhGePunt(m_PuntenWangLinks.LVB.y,
                    m_PuntenWangLinks.LVB.x, -m_PuntenWangLinks.LVB.z) + PuntUsrz;

                // The shift is negative x. With OverstekLinks 100, d 18 and mAftimmerRuimte 10,
                // the copied corners lie 72 to the left of the wall corners.
                DhGePunt PuntX5 = new DhGePunt(-(DakkapelAlgemeen.OverstekLinks - d - mAftimmerRuimte), 0, 0);
                PuntXLin = new DhGePunt(PuntX1in + PuntX5);
                PuntXLuit = new DhGePunt(PuntX2in + PuntX5);

                // The corners run along the inner edge, across, and back along the shifted copy,
                // which gives a quadrilateral without crossing sides.
                DhGePunten BoegPuntenX = new DhGePunten
                {
                    PuntX1in,
                    PuntX2in,
                    PuntXLuit,
                    PuntXLin
                };
                DhGePolylijn PolylijnBoeiboordX = new DhGePolylijn(BoegPuntenX);
                PolylijnBoeiboordX.Sluit();

                DhGePunt PuntXLeindint = new DhGePunt(-d / 2, -m_PuntenWangLinks.LAB.x - DakkapelGeveldeelFrame.Bovenaansluiting.SchilDikte, m_PuntenWangLinks.LAB.z + m_PuntenWangLinks.LVB.z - d);

                double mDy = PuntX1in.y - PuntX2in.y;
                // The tilt is the slope of the mapped wall edge, dz over dy. When mDy is zero the
                // division gives an infinity, so Atan returns ±π/2, or NaN if dz is zero too.
                mHoekXL = Math.Atan((PuntX1in.z - PuntX2in.z) / mDy);

                // Placement starts from a transformation built from a point offset by
                // rareVasteCorrectieWaarde in y. The quarter turns about Z and X, the tilt and the
                // move by -PuntX1in are then applied in this order. Rotations don't commute, so
                // reordering them changes where the board lands.
                DhGeTransformatie TransformPlaats = new DhGeTransformatie
                (
                    new DhGePunt(0, rareVasteCorrectieWaarde, 0)
                );

                TransformPlaats.RoteerZ(DhGeRichting.GradNaarRad(-90));
                TransformPlaats.RoteerX(DhGeRichting.GradNaarRad(90));
                TransformPlaats.RoteerX(mHoekXL);
                TransformPlaats.Verplaats(-PuntX1in);
                // The outline and its placement are passed to VoegBoeiboordToe, with GeoBoeiboord
                // as the target.
                VoegBoeiboordToe(GeoBoeiboord, PolylijnBoeiboordX, TransformPlaats);
            }

            if (DakkapelAlgemeen.OverstekRechts > 0)
            {
                DhGePunt PuntUsrz = new DhGePunt(0, DakkapelGeveldeelFrame.Bovenaansluiting.SchilDikte, 0);

                DhGePunt PuntX1Rin = new DhGePunt(m_PuntenWangRechts.LAB.y,
                    m_PuntenWangRechts.LAB.x, -m_PuntenWangRechts.LAB.z);
                DhGePunt PuntX2Rin = new DhGePunt(m_PuntenWangRechts.LVB.y,
                    m_PuntenWangRechts.LVB.x, -m_PuntenWangRechts.LVB.z) + PuntUsrz;

                // This mirrors the left shift in positive x. It uses BoeiboordDikte directly,
                // which is the same value as d.
                DhGePunt PuntX5 = new DhGePunt(DakkapelAlgemeen.OverstekRechts - DakkapelDakFrame.BoeiboordDikte - mAftimmerRuimte, 0, 0);
                PuntXRin = new DhGePunt(PuntX1Rin + PuntX5);
                PuntXRuit = new DhGePunt(PuntX2Rin + PuntX5);

                DhGePunten BoegPuntenX = new DhGePunten
                {
                    PuntX1Rin,
                    PuntX2Rin,
                    PuntXRuit,
                    PuntXRin
                };
                DhGePolylijn PolylijnBoeiboord = new DhGePolylijn(BoegPuntenX);
                PolylijnBoeiboord.Sluit();

                DhGePunt PuntXLeindint = new DhGePunt(-d / 2, -m_PuntenWangRechts.LAB.x - DakkapelGeveldeelFrame.Bovenaansluiting.SchilDikte, m_PuntenWangRechts.LAB.z + m_PuntenWangRechts.LVB.z - d);

                DhGeTransformatie TransformPlaats = new DhGeTransformatie
                    (new DhGePunt(0, rareVasteCorrectieWaarde, 0));

                TransformPlaats.RoteerZ(DhGeRichting.GradNaarRad(-90));
                // The X quarter turn is opposite to the left board's, so the outline faces the
                // other way.
                TransformPlaats.RoteerX(DhGeRichting.GradNaarRad(-90));
                // Tilt of the right board from the slope of the right wall edge between LAB and
                // LVB, computed the same way as for the left board.
                double mHoekXR = Math.Atan((PuntX1Rin.z - PuntX2Rin.z) / (PuntX1Rin.y - PuntX2Rin.y));
                TransformPlaats.RoteerX(mHoekXR);
                // Unlike the left board, the move combines X1's x with X2's negated z rather than
                // using the full -PuntX1in.
                TransformPlaats.Verplaats(new DhGePunt(PuntX1Rin.x, 0, -PuntX2Rin.z));
                VoegBoeiboordToe(GeoBoeiboord, PolylijnBoeiboord, TransformPlaats);
            }
            if (DakkapelAlgemeen.OverstekVoor > 0)
            {
                DhGePunt PuntUsrz = new DhGePunt(0, DakkapelGeveldeelFrame.Bovenaansluiting.SchilDikte, 0);

                DhGePunt PntLin;
                // The outer corner of the left board is used when it exists, so the front board
                // meets it. Otherwise the wall's LVB corner is used, mapped and shifted the same
                // way as in the side blocks.
                if (PuntXLuit != null)
                    PntLin = new DhGePunt(PuntXLuit);
                else
                    PntLin = new DhGePunt(m_PuntenWangLinks.LVB.y,
                       m_PuntenWangLinks.LVB.x, -m_PuntenWangLinks.LVB.z) + PuntUsrz;

                DhGePunt PntRin;
                if (PuntXRuit != null)
                    PntRin = new DhGePunt(PuntXRuit);
                else
                    PntRin = new DhGePunt(m_PuntenWangRechts.LVB.y,
                            m_PuntenWangRechts.LVB.x, -m_PuntenWangRechts.LVB.z) + PuntUsrz;
                // PuntXLuit and PuntXRuit are only set by the side overhang blocks, so PntLin and
                // PntRin (z negated like those points) are used here and in the second branch; the
                // first branch still needs both side overhangs.
                DhGeLijnSegment LijnUWL = new DhGeLijnSegment(new DhGePunt(0, PntLin.y, -PntLin.z), new DhGePunt(0, m_PuntenDakvlak.LVO.x, m_PuntenDakvlak.LVO.z));
                // aa1 is the front run: the YZ distance from the side corner to the roof plane's
                // LVO, plus MontageRuimte, minus mAftimmerRuimte. For example, 300 + 15 - 10 =
                // 305.
                double aa1 = LijnUWL.Lengte() + DakkapelDakFrame.MontageRuimte - mAftimmerRuimte;

                // There are two layouts. In the first, the board follows the side boards' plane by
                // extending them by aa1. In the second, it is drawn directly in world coordinates.
                if (DakkapelAlgemeen.BoeiboordLoodrechtOpDakVlak)
                {
                    DhGeLijnSegment SegBoeiboord = new DhGeLijnSegment(PuntXLin, PuntXLuit);
                    // Each side edge is lengthened by aa1 past the corner it ends on. The front
                    // outline then spans from the side boards' outer corners to these extended
                    // ends.
                    SegBoeiboord.Verleng(aa1);
                    DhGeLijnSegment SegBoeiboordRechts = new DhGeLijnSegment(PuntXRin, PuntXRuit);
                    SegBoeiboordRechts.Verleng(aa1);
                    DhGePunt PuntLMeyrr = new DhGePunt(PuntXLuit);
                    DhGePunt PuntLMeyrr2 = new DhGePunt(SegBoeiboord.EindPunt);
                    DhGePunt PuntRMeyrr = new DhGePunt(PuntXRuit);
                    DhGePunt PuntRMeyrr2 = new DhGePunt(SegBoeiboordRechts.EindPunt);

                    // The corners run left outer, left extended, right extended, right outer,
                    // forming a closed quadrilateral across the front.
                    DhGePunten BoegPuntenX = new DhGePunten
                    {
                        PuntLMeyrr,
                        PuntLMeyrr2,
                        PuntRMeyrr2,
                        PuntRMeyrr
                    };
                    DhGePolylijn PolylijnBoeiboord = new DhGePolylijn(BoegPuntenX);
                    PolylijnBoeiboord.Sluit();

                    DhGePunt PuntXLeindint = new DhGePunt(-d / 2, -aa1 - DakkapelGeveldeelFrame.Bovenaansluiting.SchilDikte + d, m_PuntenWangRechts.LVB.z - SegBoeiboord.EindPunt.z - d);

                    DhGeTransformatie TransformPlaats = new DhGeTransformatie
                    (
                        new DhGePunt(0, rareVasteCorrectieWaarde, 0)
                    );

                    // The front board reuses the left board's rotations and tilt mHoekXL, so it
                    // shares that orientation. The move uses the left x shift and PuntXLuit's
                    // negated z.
                    TransformPlaats.RoteerZ(DhGeRichting.GradNaarRad(-90));
                    TransformPlaats.RoteerX(DhGeRichting.GradNaarRad(90));
                    TransformPlaats.RoteerX(mHoekXL);
                    TransformPlaats.Verplaats(new DhGePunt(-(DakkapelAlgemeen.OverstekLinks - DakkapelDakFrame.BoeiboordDikte - mAftimmerRuimte), 0, -PuntXLuit.z));
                    VoegBoeiboordToe(GeoBoeiboord, PolylijnBoeiboord, TransformPlaats);


                }
                else
                {
                    // Boeiboord loodrecht op het GeveldeelFrame Dak hoek  van het gevelframe.
                    double mHoekVsc = (DhGeRichting.GradNaarRad(DakkapelAlgemeen.DakHelling));

                    double dBordHoog = DakkapelDakFrame.SchilDikte;

                    // The face corners are the side point, with y and z signs flipped back,
                    // lowered by the full board height, and the roof plane's LVO lowered by half
                    // of it. For example, a SchilDikte of 22 gives drops of 22 and 11.
                    DhGePunt Pnt1X = new DhGePunt(PntLin.x, -PntLin.y, -PntLin.z - dBordHoog);
                    DhGePunt Pnt2X = new DhGePunt(PntLin.x, -m_PuntenDakvlak.LVO.x, m_PuntenDakvlak.LVO.z - dBordHoog / 2);

                    DhGePunt Pnt1Xr = new DhGePunt(PntRin.x, -PntRin.y, -PntRin.z - dBordHoog);
                    DhGePunt Pnt2Xr = new DhGePunt(PntRin.x, -m_PuntenDakvlak.LVO.x, m_PuntenDakvlak.LVO.z - dBordHoog / 2);

                    DhGePunten PuntenX = new DhGePunten
                    {
                        Pnt1X,
                        Pnt2X,
                        Pnt2Xr,
                        Pnt1Xr
                    };

                    DhGePolylijn Bord = new DhGePolylijn(PuntenX);
                    Bord.Sluit();
                    // No transform is applied here. The placement carries thickness SchilDikte
                    // through HoogteInfo and is copied into GeoBoeiboord together with
                    // DakkapelDakFrame.Geometrie.
                    DhGeOppervlak VlakDakBord = new DhGeOppervlak(new DhGePolygoon(Bord));
                    DhGe2DVlakvormigePlaatsing VlakDakBordX = new DhGe2DVlakvormigePlaatsing
                        ("BoeiBoord", VlakDakBord, new DhGeSchaalSet(true))
                    {
                        HoogteInfo = new DhGeHoogteInfo(0, DakkapelDakFrame.SchilDikte)
                    };
                    Kopieer3DModelAlsVlakvormigePlaatsing(GeoBoeiboord, DakkapelDakFrame.Geometrie, VlakDakBordX, false);

                    // A second strip starts at the face's LVO edge and runs along y.
                    DhGePunt XZax = m_PuntenBoeiboordVoor.LB;
                    DhGePunten PuntenXZ = new DhGePunten();
                    // mHoek holds a length, not an angle: LB.x plus Pnt2X.y, minus mAftimmerRuimte
                    // and one and a half board thicknesses. For example, 500 + (-400) - 10 - 27 =
                    // 63 with d 18, so the strip reaches 63 toward negative y.
                    double mHoek = XZax.x + Pnt2X.y;
                    mHoek = mHoek - mAftimmerRuimte - d - d / 2;
                    DhGePunt PuntXZadd = new DhGePunt(0, -mHoek, 0);
                    PuntenXZ += Pnt2X;
                    PuntenXZ += Pnt2Xr;
                    // Pnt2X and Pnt2Xr share y (-LVO.x) and z, and both get the same offset. The
                    // outline is therefore a rectangle as wide as PntRin.x - PntLin.x.
                    PuntenXZ += Pnt2Xr + PuntXZadd;
                    PuntenXZ += Pnt2X + PuntXZadd;

                    DhGePolylijn Bordx = new DhGePolylijn(PuntenXZ);
                    Bordx.Sluit();
                    DhGeOppervlak Vlakxz = new DhGeOppervlak(
                        new DhGePolygoon(Bordx));

                    DhGe2DVlakvormigePlaatsing VlakxzX = new DhGe2DVlakvormigePlaatsing
                        ("BoeiBoord", Vlakxz, new DhGeSchaalSet(true))
                    {
                        HoogteInfo = new DhGeHoogteInfo(0, DakkapelDakFrame.SchilDikte)
                    };
                    Kopieer3DModelAlsVlakvormigePlaatsing(GeoBoeiboord, DakkapelDakFrame.Geometrie, VlakxzX, false);
                }
            }

            // Returns the input object, which now holds the added boards.
            return GeoBoeiboord;
        }

        /// <summary>
        /// Gable-roof version. It adds two front halves, split at the ridge point MO, and two side
        /// boards. None of these depend on an overhang test; the geometry returned is GeoIn itself.
        /// </summary>
        DhGeGeometrie MaakBuitenzijdeOKDakvlaKZadeldak(DhGeGeometrie GeoIn)
        {
            DhGeGeometrie GeoBoeiboord = GeoIn;

            double mDkc = DakkapelDakFrame.BoeiboordDikte;

            // Every board here is extruded in y by OverstekVoor, so a zero front overhang gives
            // outlines of no depth.
            DhGePunt PuntxXZa = new DhGePunt(0, DakkapelAlgemeen.OverstekVoor, 0);
            DhGePunt PntL = new DhGePunt(m_PuntenBoeiboordVoor.LO);
            DhGePunt PntM = new DhGePunt(m_PuntenBoeiboordVoor.MO);

            double mLxx = m_PuntenBoeiboordVoor.RB.x - m_PuntenBoeiboordVoor.MB.x;

            // This is the pitch of the right half of the front top edge, from MB to RB. For
            // example, MB.z 1000 and RB.z 700 over 600 in x give atan(0.5), about 26.6°. The left
            // half uses the same angle negated, so both halves share one pitch. A zero mLxx gives
            // ±π/2 or NaN.
            double mHoekVXZ = Math.Atan((m_PuntenBoeiboordVoor.MB.z - m_PuntenBoeiboordVoor.RB.z) / mLxx);

            DhGePunten PuntenXZ = new DhGePunten
            {
                PntL,
                PntM,
                PntM + PuntxXZa,
                PntL + PuntxXZa
            };
            DhGePolylijn BordxZ = new DhGePolylijn(PuntenXZ);
            BordxZ.Sluit();

            DhGeTransformatie TransformPlaatsXZ = new DhGeTransformatie
                        (
                        new DhGePunt(0, rareVasteCorrectieWaarde, 0)
                        );
            // A quarter turn about Y, then the pitch, then a move to PntL; the left half tilts by
            // -mHoekVXZ.
            TransformPlaatsXZ.RoteerY(DhGeRichting.GradNaarRad(-90));
            TransformPlaatsXZ.RoteerY(-mHoekVXZ);
            TransformPlaatsXZ.Verplaats(PntL);
            VoegBoeiboordToe(GeoBoeiboord, BordxZ, TransformPlaatsXZ);

            // PntL and PntM are reused for the right half, which runs from MO to RO and tilts by
            // +mHoekVXZ.
            PntM = new DhGePunt(m_PuntenBoeiboordVoor.RO);
            PntL = new DhGePunt(m_PuntenBoeiboordVoor.MO);

            // The list is cleared and refilled so each board gets its own outline.
            PuntenXZ.Clear();
            PuntenXZ += PntL;
            PuntenXZ += PntM;
            PuntenXZ += PntM + PuntxXZa;
            PuntenXZ += PntL + PuntxXZa;
            DhGePolylijn BordXA = new DhGePolylijn(PuntenXZ);
            BordXA.Sluit();

            TransformPlaatsXZ = new DhGeTransformatie
                        (
                        new DhGePunt(0, rareVasteCorrectieWaarde, 0)
                        );
            TransformPlaatsXZ.RoteerY(DhGeRichting.GradNaarRad(-90));
            TransformPlaatsXZ.RoteerY(mHoekVXZ);
            TransformPlaatsXZ.Verplaats(PntL);
            VoegBoeiboordToe(GeoBoeiboord, BordXA, TransformPlaatsXZ);

            // Left side board. Its front corner is LO moved forward by the overhang. Its back
            // corners come from the left wall's LAB and LVB, lowered and moved left by mDkc.
            PntL = new DhGePunt(m_PuntenBoeiboordVoor.LO + PuntxXZa);
            DhGePunt PuntxXZbdz = new DhGePunt(0, 0, -mDkc);
            DhGePunt Punt12XZ = new DhGePunt(m_PuntenBoeiboordLinks.LO);
            DhGePunt PuntXZbo = new DhGePunt(m_PuntenWangLinks.LAB + PuntxXZbdz);
            PuntXZbo.x = PuntXZbo.x - mDkc;
            DhGePunt PuntXZbr = new DhGePunt(m_PuntenWangLinks.LVB + PuntxXZbdz);
            PuntXZbr.x = PuntXZbr.x - mDkc;

            DhGePunt Puntx2 = new DhGePunt(mDkc, 0, 0);
            DhGePunt Puntxdh = new DhGePunt(0, 0, mDkc);
            PuntenXZ.Clear();
            PuntenXZ += PntL + Puntx2 + Puntxdh;
            PuntenXZ += Punt12XZ + Puntx2 + Puntxdh;

            // After z is zeroed, the last two corners get only +mDkc in x. This cancels the
            // earlier -mDkc, leaving them at the wall's x and mDkc lower. The first two corners
            // were summed while z was still mDkc.
            Puntx2.z = 0; //z-as
            PuntenXZ += PuntXZbo + Puntx2;
            PuntenXZ += PuntXZbr + Puntx2;
            DhGePolylijn Borda = new DhGePolylijn(PuntenXZ);
            Borda.Sluit();

            TransformPlaatsXZ = new DhGeTransformatie
                        (
                        new DhGePunt(0, rareVasteCorrectieWaarde, 0)
                        );
            TransformPlaatsXZ.RoteerY(DhGeRichting.GradNaarRad(-90));
            TransformPlaatsXZ.RoteerY(-mHoekVXZ);
            TransformPlaatsXZ.Verplaats(PntL);
            VoegBoeiboordToe(GeoBoeiboord, Borda, TransformPlaatsXZ);

            // XZ 2
            PntL = new DhGePunt(m_PuntenBoeiboordVoor.RO + PuntxXZa);
            // After PuntXZ2bx, the wall corners shift by -mDkc in x and -1.5 mDkc in z; for
            // example, mDkc 20 gives (-20, 0, -30). The front corners get the zero vector
            // PuntXZ2by, so they stay at RO plus the overhang and at the right board's LO.
            DhGePunt PuntxXZdz = new DhGePunt(-mDkc * 2, 0, -mDkc * 1.5);
            DhGePunt Punt12XZ2 = new DhGePunt(m_PuntenBoeiboordRechts.LO);
            DhGePunt PuntXZ2bo = new DhGePunt(m_PuntenWangRechts.LAB + PuntxXZdz);
            DhGePunt PuntXZ2br = new DhGePunt(m_PuntenWangRechts.LVB + PuntxXZdz);

            DhGePunt PuntXZ2bx = new DhGePunt(mDkc, 0, 0);
            DhGePunt PuntXZ2by = new DhGePunt(0, 0, 0);
            PuntenXZ.Clear();
            PuntenXZ += PntL + PuntXZ2by;
            PuntenXZ += Punt12XZ2 + PuntXZ2by;
            PuntenXZ += PuntXZ2bo + PuntXZ2bx;
            PuntenXZ += PuntXZ2br + PuntXZ2bx;
            DhGePolylijn BordxZB = new DhGePolylijn(PuntenXZ);
            BordxZB.Sluit();

            TransformPlaatsXZ = new DhGeTransformatie
                        (
                        new DhGePunt(0, rareVasteCorrectieWaarde, 0)
                        );
            // Tilted by +mHoekVXZ, like the right front half.
            TransformPlaatsXZ.RoteerY(DhGeRichting.GradNaarRad(-90));
            TransformPlaatsXZ.RoteerY(mHoekVXZ);
            TransformPlaatsXZ.Verplaats(PntL);
            VoegBoeiboordToe(GeoBoeiboord, BordxZB, TransformPlaatsXZ);
            return GeoBoeiboord;
        }

        /// <summary>
        /// Maak de boeiboord op basis van gesnede lijn.
        /// Bij S1453 maak de boeiboord als offset van de OK dakvlak. Tot uitstek van OK dakvlak.
        /// </summary>
        /// <param name="DakRand">Gesneden dak rand.</param>
        /// <param name="DakkapelDakRand">Lijn zelf, zonder snij info.</param>
        /// <param name="Offset">0 of offset.</param>
        /// <param name="Verleng">Dit is de uitsteklengte, wordt gebruikt bij schuin dakramen en verleent de OK Dak naar 90 graden uitsteek</param>
        /// <param name="LijnUit">Uit</param>
        static bool MaakOffsetLijnVoorBoeiboord(DhGeLijnSegment DakRand, DhGeLijnSegment DakkapelDakRand, double Offset, double Verleng, out DhGeLijnSegment LijnUit)
        {
            // Z crossed with the start direction gives a horizontal direction perpendicular to the
            // edge in plan, and the offset goes that way. For a start direction along +x, it is
            // +y.
            DhGeRichting EenORchtingPLsdDroean = DhGeRichting.ZAs();
            DhGeRichting RichtingLoodOrtho = DakkapelDakRand.GeefStartRichting();
            DhGeRichting RichtingLoodRuleDak = EenORchtingPLsdDroean.UitProduct(RichtingLoodOrtho);

            DhGeLijnSegment OffsetLijn = null;
            // An exact zero skips the offset and works on a copy, so the input edge is never
            // altered.
            if (Offset == 0)
            {
                OffsetLijn = new DhGeLijnSegment(DakkapelDakRand);
            }
            else
            {
                OffsetLijn = new DhGeLijnSegment(DakkapelDakRand.MaakOffset(RichtingLoodRuleDak,
                    Offset) as DhGeLijnSegment);
            }
            // SnijOneindig treats the lines as unbounded, so a crossing beyond either segment's
            // ends still counts. With no crossing, such as for parallel lines, the method returns
            // false and LijnUit is null.
            DhGePunten Snijvlak = new DhGePunten(OffsetLijn.SnijOneindig(DakRand));

            if (Snijvlak.Count < 1)
            {
                LijnUit = null;
                return false;
            }
            else
            {
                LijnUit = new DhGeLijnSegment();
                // Only the first intersection is used; the result runs from the offset line's
                // start to that point.
                DhGePunt EindPunt = Snijvlak[0];
                LijnUit.BeginPunt = OffsetLijn.BeginPunt;
                LijnUit.EindPunt = EindPunt;
                if (Verleng != 0)
                {
                    // Reversing first makes Verleng act at the begin side, so the intersection end
                    // stays fixed. The second DraaiOm restores the direction from begin to
                    // intersection.
                    LijnUit.DraaiOm();
                    LijnUit.Verleng(Verleng);
                    LijnUit.DraaiOm();
                }
            }
            return true;
        }

        /// <summary>
        /// Builds the bottom strip of the front frame between the side connections. When the bottom
        /// connection's LengteOfBreedte is zero it returns null before
        /// MaakBasisDefinitieVlakVormigVlak is called.
        /// </summary>
        DhGe2DVlakvormigePlaatsing MaakVoorFrameOnder(string Naam, DhGeGeometrie GeoIn, bool Transformeren)
        {

            if (DakkapelGeveldeelFrame.Onderaansluiting.LengteOfBreedte == 0)
            {
                return null;
            }

            MaakBasisDefinitieVlakVormigVlak(Naam, GeoIn, colFrame);

            DhGePunten Vlakken = new DhGePunten();

            // Each side reserves the larger of its wall thickness and its frame side connection,
            // and Pip is the width left over. For example, Breedte 2000 with left max(100, 80) and
            // right max(90, 120) gives Pip 1780.
            double BreedteLinks = System.Math.Max(DakkapelWandLinks.SchilDikte, DakkapelGeveldeelFrame.Aansluitinglinks.LengteOfBreedte);

            double BreedteRD = System.Math.Max(DakkapelWandRechts.SchilDikte, DakkapelGeveldeelFrame.Aansluitingrechts.LengteOfBreedte);

            double Pip = DakkapelAlgemeen.Breedte - BreedteRD - BreedteLinks;

            DhGePunt UitWijkdp = new DhGePunt(0, -DakkapelGeveldeelFrame.SchilDikte / 2, 0);

            DhGePunt PLB = null;
            DhGePunt pntAddV = null;
            DhGePunt PntApz = null;
            DhGePunt PntOnder1 = null;
            DhGePunt PntOnder2 = null;
            // With Transformeren the rectangle's width runs along y and is turned afterwards.
            // Otherwise the width runs along x, and the rectangle is built directly and lifted by
            // half the frame's SchilDikte in z.
            if (Transformeren == true)
            {
                PLB = new DhGePunt(0, BreedteLinks, 0);
                pntAddV = new DhGePunt(m_PuntenGevelFrame.LVO + PLB);

                // The strip's height in z is the bottom connection's LengteOfBreedte.
                PntApz = pntAddV + new DhGePunt(0, 0, DakkapelGeveldeelFrame.Onderaansluiting.LengteOfBreedte);

                PntOnder1 = PntApz + new DhGePunt(0, Pip, 0);
                PntOnder2 = pntAddV + new DhGePunt(0, Pip, 0);
            }
            else
            {
                PLB = new DhGePunt(BreedteLinks, 0, DakkapelGeveldeelFrame.SchilDikte / 2);
                pntAddV = new DhGePunt(m_PuntenGevelFrame.LVO + PLB);

                PntApz = pntAddV + new DhGePunt(0, 0, DakkapelGeveldeelFrame.Onderaansluiting.LengteOfBreedte);

                PntOnder1 = PntApz + new DhGePunt(Pip, 0, 0);
                PntOnder2 = pntAddV + new DhGePunt(Pip, 0, 0);
            }

            // The corners run base-left, top-left, top-right, base-right, tracing the rectangle
            // once around.
            Vlakken += pntAddV;
            Vlakken += PntApz;
            Vlakken += PntOnder1;
            Vlakken += PntOnder2;

            DhGePolylijn PLVlakOnder = new DhGePolylijn(Vlakken);
            PLVlakOnder.Sluit();
            DhGeOppervlak VlakOnder = new DhGeOppervlak(new DhGePolygoon(PLVlakOnder));

            DhGe2DVlakvormigePlaatsing Vlak = new DhGe2DVlakvormigePlaatsing(Naam, VlakOnder, new DhGeSchaalSet(true))
            {
                HoogteInfo = new DhGeHoogteInfo(0, DakkapelGeveldeelFrame.Onderaansluiting.SchilDikte)
            };
            if (Transformeren == true)
            {
                DhGeTransformatie TransformX = new DhGeTransformatie();
                // A -90° turn about Z around the origin maps (x, y) to (y, -x), so the y-based
                // width ends along +x. The strip is then raised by half the bottom connection's
                // thickness.
                TransformX.RoteerZ(DhGeRichting.GradNaarRad(-(90)), new DhGePunt());
                Vlak.Transformeer(TransformX);
                DhGeTransformatie Transform = new DhGeTransformatie();
                Transform.Verplaats(new DhGePunt(0, 0, DakkapelGeveldeelFrame.Onderaansluiting.SchilDikte / 2));
                Vlak.Transformeer(Transform);
            }
            return Vlak;
        }

        /// <summary>
        /// Top-strip counterpart of MaakVoorFrameOnder. It returns null when the top connection's
        /// LengteOfBreedte is zero.
        /// </summary>
        DhGe2DVlakvormigePlaatsing MaakVoorFrameBoven(string Naam, DhGeGeometrie GeoIn, bool Transformeren)
        {

            if (DakkapelGeveldeelFrame.Bovenaansluiting.LengteOfBreedte == 0)
            {
                return null;
            }

            MaakBasisDefinitieVlakVormigVlak(Naam, GeoIn, colFrame);

            DhGePunten Vlakken = new DhGePunten();

            double LeftSpace = System.Math.Max(DakkapelWandLinks.SchilDikte, DakkapelGeveldeelFrame.Aansluitinglinks.LengteOfBreedte);

            double mBrdR = System.Math.Max(DakkapelWandRechts.SchilDikte, DakkapelGeveldeelFrame.Aansluitingrechts.LengteOfBreedte);

            double Pip = DakkapelAlgemeen.Breedte - mBrdR - LeftSpace;

            DhGePunt PLB = null;
            DhGePunt PntD1 = null;
            DhGePunt PntD0 = null;
            DhGePunt PntD3 = null;
            DhGePunt PntD4 = null;
            if (Transformeren == true)
            {
                PLB = new DhGePunt(0, LeftSpace, 0);
                // In the turned layout, the base corner sits below LVB by the bottom connection's
                // LengteOfBreedte. Subtracting a negative z then moves PntD1 up by the top
                // connection's LengteOfBreedte.
                PntD0 = m_PuntenGevelFrame.LVB + new DhGePunt(0, LeftSpace, -DakkapelGeveldeelFrame.Onderaansluiting.LengteOfBreedte);
                PntD1 = PntD0 - new DhGePunt(0, 0, -DakkapelGeveldeelFrame.Bovenaansluiting.LengteOfBreedte);
                PntD3 = PntD1 + new DhGePunt(0, Pip, 0);
                PntD4 = PntD0 + new DhGePunt(0, Pip, 0);
            }
            else
            {
                DhGePunt PuntUsy = new DhGePunt(0, -DakkapelGeveldeelFrame.SchilDikte, 0);
                DhGePunt PuntU = new DhGePunt(0, 0, DakkapelGeveldeelFrame.Bovenaansluiting.SchilDikte / 2);
                PLB = new DhGePunt(LeftSpace, 0, 0);
                // The y terms cancel (+SchilDikte, then PuntUsy), so PntD0 is LVB moved LeftSpace
                // in x and up by half the top connection's SchilDikte. PntD1 then lies below it by
                // the top connection's LengteOfBreedte.
                PntD0 = m_PuntenGevelFrame.LVB + new DhGePunt(LeftSpace, DakkapelGeveldeelFrame.SchilDikte, 0) + PuntUsy + PuntU;
                PntD1 = PntD0 - new DhGePunt(0, 0, DakkapelGeveldeelFrame.Bovenaansluiting.LengteOfBreedte);
                PntD3 = PntD1 + new DhGePunt(Pip, 0, 0);
                PntD4 = PntD0 + new DhGePunt(Pip, 0, 0);
            }

            // The order D1, D0, D4, D3 walks the rectangle once around.
            Vlakken += PntD1;
            Vlakken += PntD0;
            Vlakken += PntD4;
            Vlakken += PntD3;

            DhGePolylijn PLVlakOnder = new DhGePolylijn(Vlakken);
            PLVlakOnder.Sluit();
            DhGeOppervlak VlakOnder = new DhGeOppervlak(new DhGePolygoon(PLVlakOnder));

            DhGe2DVlakvormigePlaatsing Vlak = new DhGe2DVlakvormigePlaatsing(Naam, VlakOnder, new DhGeSchaalSet(true))
            {
                HoogteInfo = new DhGeHoogteInfo(0, DakkapelGeveldeelFrame.Bovenaansluiting.SchilDikte)
            };
            if (Transformeren == true)
            {
                DhGeTransformatie TransformX = new DhGeTransformatie();
                TransformX.RoteerZ(DhGeRichting.GradNaarRad(-(90)), new DhGePunt());
                Vlak.Transformeer(TransformX);
                DhGeTransformatie Transform = new DhGeTransformatie();
                // After the quarter turn, the strip is moved by the top connection's SchilDikte in
                // both y and z.
                Transform.Verplaats(new DhGePunt(0, DakkapelGeveldeelFrame.Bovenaansluiting.SchilDikte, DakkapelGeveldeelFrame.Bovenaansluiting.SchilDikte));
                Vlak.Transformeer(Transform);
            }
            return Vlak;
        }
    }
}
