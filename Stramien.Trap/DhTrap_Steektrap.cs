/*
 * Builds the complete model of a stair whose kind comes from the instance name: a straight flight,
 * or one with one, two or three turns. MaakGeometrie first settles the riser count and the going.
 * It then builds a walk line of straight and arc segments for that kind and offsets it into two
 * stringer lines. The walk line is divided into tread front lines, from which treads, risers, a
 * landing tread, unrolled stringer pieces, handrails and posts at the arcs are built into
 * ContainerNaar. The stairwell opening, the space and five section views are made last, because
 * they are taken from the finished 3D model. The going is written back to Aantrede and, for most
 * turning kinds, the walk length to TotaalAantreden.
 */
#region namespaces

using DhGeometrie;
using TorleVel;
using DhObject;
using GalreLin;
using System;
using System.Collections.Generic;
using System.Drawing.Drawing2D;
using System.Linq;

#endregion namespaces

namespace Stramien.Trap
{

    /// <summary>
    /// Steektrap specifieke class
    /// </summary>
    internal class DhTrap_Steektrap : DhTrap
    {


        /// <summary>
        /// Constructor voor DataTaps
        /// </summary>
        public DhTrap_Steektrap(DhObject.DhInstantie instantie) : base(instantie)
        {
            // The stair's own analysis runs only when the base class analysis succeeds. The Wuid
            // string below is stored in either case.
            if (base.Analyseer())
            {
                Analyseer();
            }

            mWuid = instantie.WriteWuidString();
        }


        /// <summary>
        /// Procesobject en geometrie analyseren
        /// </summary>
        private bool Analyseer()
        {
            // No stair-specific checks are made, so analysis never fails at this level.
            return true;
        }


        /// <summary>
        /// Geometrie genereren
        /// </summary>
        /// <param name="ContainerNaar">Geometrie waaraan resultaten worden toegewezen en waarna ze worden teruggegeven</param>
        /// <returns>Resultaat van aanroep</returns>
        public override DhGeometrie.DhGeGeometrie MaakGeometrie(DhGeometrie.DhGeGeometrie ContainerNaar)
        {
            // Working copy of the inherited going. The riser loop overwrites it for the straight
            // kind, and most turning branches overwrite it too; it is written back to Aantrede,
            // rounded, after the branches.
            double aantrede = Aantrede;
            // Fixed handrail height, handed to every MaakLeuning call and used to lift the bottom
            // section plane above the stair.
            double leuningHoogte = 900;
            string draairichting = Draairichting;
            // These switches are all set to true, so handrails are built whenever their parts
            // exist.
            bool binnenBoomTonen = true;
            bool buitenBoomTonen = true;
            bool binnenLeuningTonen = true;
            bool buitenLeuningTonen = true;

            // Falls back to 1500 when the property is missing. It sets the height of the space
            // added at the end, and the run at which the top view's walk line is cut.
            double Opgang = Instantie.GeefEigenschapWaarde<double?>(gu_Rekenen_getal_1, null) ?? 1500;
            // True only for a strictly positive value, and a missing property counts as 0. It is
            // passed to verwijderBoogSegmenten for one of the two stringer lines; which one
            // depends on draairichting.
            bool inbouw = (Instantie.GeefEigenschapWaarde<double?>(gu_Rekenen_getal_2, null) ?? 0) > 0;

            // The kind is found in the lower-cased instance name, and the first matching phrase
            // wins. A name containing both "rechte steektrap" and "met onderkwart" is built
            // straight, and a name matching none of the phrases also falls back to straight.
            string naam = Instantie.Naam.ToLower();
            string soorttrap = "rechte steektrap";

            if (naam.Contains("rechte steektrap"))
            {
                soorttrap = "rechte steektrap";
            }
            else if (naam.Contains("met onderkwart"))
            {
                soorttrap = "met onderkwart";
            }
            else if (naam.Contains("met bovenkwart"))
            {
                soorttrap = "met bovenkwart";
            }
            else if (naam.Contains("met dubbelkwart u model"))
            {
                soorttrap = "met dubbelkwart u model";
            }
            else if (naam.Contains("met dubbelkwart s model"))
            {
                soorttrap = "met dubbelkwart s model";
            }
            else if (naam.Contains("met dubbelkwart halfslag"))
            {
                soorttrap = "met dubbelkwart halfslag";
            }
            else if (naam.Contains("met driekwart"))
            {
                soorttrap = "met driekwart";
            }
            else
            {
                soorttrap = "rechte steektrap";
            }

            // treden is the riser count and aantREDE the number of goings between risers, e.g. 14
            // risers give 13 goings. aantREDE is fixed here even though the loop below may raise
            // treden.
            int treden = AantalOptreden;
            int aantREDE = treden - 1;

            // Without an explicit Lengte, the run comes from the going, e.g. 230 x 13 = 2990.
            // aantPAAL then caps how many goings the loop may reach: (2990 - WelMaat 20) / 150 =
            // 19.8, truncated to 19.
            double lengte = Lengte != 0 ? Lengte : aantrede * aantREDE;
            int aantPAAL = (int)((lengte - WelMaat) / 150);


            // Example: Hoogte 2800 over 14 risers gives 200. The loop below may replace this with
            // a value rounded to one decimal.
            double optrede = Hoogte / treden; //we bepalen de hoogte van 1 trede

            // Risers are built only when the riser part exists and has a positive thickness. The
            // same thickness also enters the run that places the space's cut line near the end.
            bool hasBordesPlaten = false;
            double bordesPlaatDikte = 0;
            if (iStootbord != null)
            {
                bordesPlaatDikte = iStootbord.GeefEigenschapWaarde<double?>(GalreLin.Property.PartThickness, null) ?? 0;
                hasBordesPlaten = bordesPlaatDikte > 0;
            }

            // A missing tread thickness becomes 0. The landing depth and the stringer thickness
            // are read without a fallback.
            double tredeDikte = iTrede.GeefEigenschapWaarde<double?>(GalreLin.Property.PartThickness, null) ?? 0;
            // Landing depth. It is taken off the run in the riser loop, sets the depth of the
            // landing tread, and lengthens stringers and the stairwell outline by welTredeDp - 15.
            double welTredeDp = iWeltrede.GeefEigenschapWaarde<double>(GalreLin.Property.PartDepth);
            // Stringer thickness. It is subtracted from each stringer line's distance to the walk
            // line, and it is the extrusion depth of the stringer pieces.
            double boomBreedte = iBoom.GeefEigenschapWaarde<double>(GalreLin.Property.PartThickness);


            // Both values fall back to 20 when the stringer part lacks the property. In the
            // stringer loops they set how far the upper and lower edges lie from the nosing
            // profile, and trapleuningBreedte also enters the space calculation.
            double trapleuningHoogte = iBoom.GeefEigenschapWaarde<double?>(new Guid("0bf40868-5c3f-466e-8b2d-4e5745d47624"), null) ?? 20;
            double trapleuningBreedte = iBoom.GeefEigenschapWaarde<double?>(new Guid("0bf40868-5c3f-466e-8b2d-4e5745d47624"), null) ?? 20;

            double hoekMinVoor30 = DhGeRichting.GradNaarRad(30);
            double hoekMinAchter30 = DhGeRichting.GradNaarRad(-30);
            int jk = 0;
            List<DhGeLijnSegment> tredeVoor = new List<DhGeLijnSegment>();

            DhGe2DLijnvormigeDefinitie bijl = new DhGe2DLijnvormigeDefinitie("-L0.18Stre000000000");

            if (bijl.PlaatsLaag == null) { bijl.PlaatsLaag = new DhGeLaag(); }
            bijl.PlaatsLaag.Naam = "NLSfb 00.Symbool"; // Symboollaag.

            // Plan-view styles: solid black for the walk line and its arrow, dashed grey for the
            // tread front lines. They are added to the container before any element refers to
            // their ObjectId.
            DhGeTekenStijl TredeVoorlijn = new DhGeTekenStijl()
            {
                LijnStijl = new DhGeLijnStijl() { new DhGeSchaalLijnStijl(System.Drawing.Color.Black, new DhGeSchaalSet(true) { }) { Dikte = 0.25 } }
            };

            DhGeTekenStijl leuningSnedeLijn = new DhGeTekenStijl()
            {
                LijnStijl = new DhGeLijnStijl() { new DhGeSchaalLijnStijl(System.Drawing.Color.Gray, new DhGeSchaalSet(true) { }) { Dikte = 0.25, LijnType = DashStyle.Dash } }
            };

            ContainerNaar.AfbeeldDefinities.Add(TredeVoorlijn);
            ContainerNaar.AfbeeldDefinities.Add(leuningSnedeLijn);

            // The loop raises the riser count one step at a time while 2 x riser + going moves
            // closer to 635 and the goings stay within aantPAAL. Example: 14 risers of 200 with
            // going 230 give 630. With lengte 2990 and landing depth 250, 15 risers give 186.7 and
            // (2990 - 250) / 14 = 195.7, a sum of 569.1. That is further from 635, so 14 stays.
            int condition = 1;
            double inboutotaal = 2 * optrede + aantrede;
            while (

                    condition == 1
                   )
            {
                // Candidate values are rounded to one decimal. A candidate's going comes from the
                // run minus the landing depth, not from the current going.
                double treden1 = treden + 1;
                double optrede1 = Math.Round(Hoogte / treden1, 1);
                double aantrede1 = Math.Round((lengte - welTredeDp) / (treden1 - 1), 1);

                double inrijtotaal = 2 * optrede1 + aantrede1;

                // Both conditions must hold for a candidate to be kept. The first rejected
                // candidate ends the loop, so the count only grows and no count beyond a rejected
                // one is tried.
                if (Math.Abs(inrijtotaal - 635) < Math.Abs(inboutotaal - 635) &&
                    treden1 - 1 <= aantPAAL)
                {
                    treden = (int)treden1;
                    optrede = optrede1;
                    aantrede = aantrede1;
                    inboutotaal = inrijtotaal;
                }
                else
                {
                    condition = 0;
                }
            }

            double totaalBreedte = Breedte - boomBreedte - boomBreedte;

            // materiaalId is overwritten with each part's material just before that part is built,
            // and mov is recreated for each group of parts.
            DhGeTransformatie mov = null;
            DhGeObjectId materiaalId = null;

            // omg points down the Z axis. Offsets with -omg and with omg put the binnen and buiten
            // stringer lines on opposite sides of the walk line.
            DhGeRichting omg = new DhGeRichting(0, 0, -1);
            // Default walk-line position. It is kept by the two-arc, three-arc and halfslag kinds
            // when the lower corner angle is exactly 0, because their placement branches then do
            // not run.
            var posLooplijn = Breedte * 0.5 - LooplijnOffset;
            DhGePolylijn pl1 = new DhGePolylijn();

            // Each branch below gives these slots its own meaning, and the slots a branch does not
            // set stay 0.
            DhGeSegment Segment1 = null;
            DhGeSegment Segment2 = null;
            DhGeSegment Segment3 = null;
            DhGeSegment Segment4 = null;
            DhGeSegment Segment5 = null;
            DhGeSegment Segment6 = null;
            DhGeSegment Segment7 = null;

            double Ls1 = 0;
            double Ls2 = 0;
            double Ls3 = 0;
            double Ls4 = 0;
            double Ls5 = 0;
            double Ls6 = 0;
            double Ls7 = 0;

            // Both stringer lines come from offsetting the walk line pl1. Every kind branch sets
            // both before the tread block that follows the branches.
            DhGePolylijn trapboomBinnen = new DhGePolylijn();
            DhGePolylijn trapboomBuiten = new DhGePolylijn();
            DhGeRichting looprichting = DhGeRichting.YAs();

            DhGePunten ptBpnt = new DhGePunten();
            DhGePunten ptVpnt = new DhGePunten();

            DhGeAfbeeldstijlDefinitie uit3d = null;
            // The colour applies only when the instance has a kleur value holding a connected,
            // non-empty colour reference. The 3D stamp of the tread's style definition then takes
            // that colour, either by updating the existing stamp or by adding a new one, and the
            // definition is registered in the container.
            object kleurWaarde = Instantie.Items["kleur"]?.Waarde;

            if (kleurWaarde != null)
            {
                materiaalId = GeefmateriaalId(iTrede, ContainerNaar);
                uit3d = DhAfbeeldDefinitieBeheerder.BepaalAfbeeldDefinitie(materiaalId.Id, iTrede.Model);

                if (kleurWaarde is TorleVel.DhKleurverwijzing dkv
                    && !dkv.IsEmptyOrDisconnected())
                {
                    if (uit3d.Stempel3D != null)
                    {
                        uit3d.Stempel3D.Kleur = dkv.Kleur.RGBA;
                    }
                    else
                    {
                        DhGeAfbeeldStempel3D stempel3D = new DhGeAfbeeldStempel3D();
                        stempel3D.Kleur = dkv.Kleur.RGBA;
                        uit3d.Stempel(stempel3D);
                    }

                    ContainerNaar.AfbeeldDefinities.Add(uit3d);
                }
            }

            // The tread material and style definition are looked up again in every case. The
            // Contains check keeps the same definition object from being added a second time.
            materiaalId = GeefmateriaalId(iTrede, ContainerNaar);

            DhGeAfbeeldstijlDefinitie uit3d2 = DhAfbeeldDefinitieBeheerder.BepaalAfbeeldDefinitie(materiaalId.Id, iTrede.Model);
            if (!ContainerNaar.AfbeeldDefinities.Contains(uit3d2))
            {
                ContainerNaar.AfbeeldDefinities.Add(uit3d2);
            }

            if (soorttrap == "rechte steektrap2")
            {
                if (jk == 0)
                {
                    jk = aantREDE;
                }

                double lengte0 = jk * aantrede;

                DhGePunt pnt0 = new DhGePunt(posLooplijn, 0, 0);

                Ls1 = aantrede * aantREDE;

                Segment1 = MaakLijn(pnt0, new DhGeRichting(0, 1, 0), Ls1);

                pl1.Clear();
                pl1.Add(Segment1);
                DhGeSegment LijnTx1_rand = new DhGeLijnSegment(new DhGePunt(0, 0, 0), new DhGePunt(1000, 0, 0));
                DhGeTransformatie tr1_lijnRand = new DhGeTransformatie();
                tr1_lijnRand.RoteerZ(hoekMinVoor30, new DhGePunt(posLooplijn, 0, 0));
                LijnTx1_rand.Transformeer(tr1_lijnRand);
                DhGeSegment LijnTx2_rand = new DhGeLijnSegment(new DhGePunt(0, 0, 0), new DhGePunt(1000, 0, 0));
                DhGeTransformatie tr2_lijnRand = new DhGeTransformatie();
                tr2_lijnRand.RoteerZ(hoekMinAchter30, new DhGePunt(posLooplijn, 0, 0));
                tr2_lijnRand.Verplaats(new DhGePunt(0, lengte0, 0));
                LijnTx2_rand.Transformeer(tr2_lijnRand);

                DhGeSegment LijnTx1_looplijn1 = new DhGeLijnSegment(new DhGePunt(boomBreedte, 0, 0), new DhGePunt(boomBreedte, 1000, 0));
                DhGeSegment LijnTx1_looplijn2 = LijnTx1_looplijn1.MaakOffset(omg, totaalBreedte);

                DhGePunten PntenLijnTx_Looplijn1 = LijnTx1_looplijn1.SnijOneindig(LijnTx1_rand);
                DhGePunten PntenLijnTx_Looplijn2 = LijnTx1_looplijn1.SnijOneindig(LijnTx2_rand);
                DhGePunten PntenLijnTx_Looplijn3 = LijnTx1_looplijn2.SnijOneindig(LijnTx1_rand);
                DhGePunten PntenLijnTx_Looplijn4 = LijnTx1_looplijn2.SnijOneindig(LijnTx2_rand);

                LijnTx1_looplijn1.BeginPunt = PntenLijnTx_Looplijn1[0];
                LijnTx1_looplijn1.EindPunt = PntenLijnTx_Looplijn2[0];

                LijnTx1_looplijn2.BeginPunt = PntenLijnTx_Looplijn3[0];
                LijnTx1_looplijn2.EindPunt = PntenLijnTx_Looplijn4[0];

                DhGePunten x1 = divideByNumber(LijnTx1_looplijn1, jk);
                DhGePunten x2 = divideByNumber(LijnTx1_looplijn2, jk);

                ptBpnt = new DhGePunten();
                ptVpnt = new DhGePunten();
                mov = new DhGeTransformatie(new DhGePunt(0, 0, optrede));

                for (int i = 0; i < jk; i++)
                {
                    DhGePunt p1d = x1[i];
                    DhGePunt p2d = x2[i];
                    Segment1 = new DhGeLijnSegment(x1[i + 1], x2[i + 1]);
                    Segment2 = Segment1.MaakOffset(new DhGeRichting(0, 0, 1), WelMaat);
                    DhGePunt p3d = LijnTx1_looplijn1.SnijOneindig(Segment2)[0];
                    DhGePunt p4d = LijnTx1_looplijn2.SnijOneindig(Segment2)[0];
                    ptBpnt.Add(p3d);
                    ptVpnt.Add(p4d);

                    DhGePunten pnl4D = new DhGePunten();
                    pnl4D.Add(p1d);
                    pnl4D.Add(p3d);

                    pnl4D.Add(p4d);
                    pnl4D.Add(p2d);

                    DhGePolygoon pl3D = new DhGePolygoon(pnl4D); pl3D.Sluit();

                    DhGeMassiefElement tr3D = maakExtrusie3D(pl3D, -tredeDikte, mov, materiaalId, iTrede, "trede");
                    BewerkTrede(tr3D);
                    tr3D.ZetStijlObjectIds(uit3d2, new DhGeInvalshoek(DimensieType.Dimensie3D, KijkwijzeType.Aanzicht), ContainerNaar);
                    ContainerNaar.Model3D.Add(tr3D);

                    DhGe2DVlakvormigePlaatsing Sntrede2 = new DhGe2DVlakvormigePlaatsing("0H-----2", new DhGeOppervlak(new DhGeBasisVlakPlat(), pl3D), new DhGeSchaalSet(true));
                    Sntrede2.HoogteInfo = new DhGeHoogteInfo(0, tredeDikte);
                    Sntrede2.StijlDefObjectId = uit3d.ObjectId;
                    Sntrede2.MateriaalId = materiaalId;
                    Sntrede2.MateriaalOverschrijven = true;
                    Sntrede2.Laag = new DhGeLaag("NLSfb 00.Standaard");

                    Sntrede2.Transformeer(mov);
                    Sntrede2.ZetStijlObjectIds(uit3d2, new DhGeInvalshoek(DimensieType.Dimensie3D, KijkwijzeType.Aanzicht), ContainerNaar);
                    ContainerNaar.Model2D5.Add(Sntrede2);

                    mov.Verplaats(new DhGePunt(0, 0, optrede));

                }

                DhGePunt laatstePunt1 = x1.Last();
                DhGePunt laatstePunt2 = x2.Last();

                for (int i = 0; i < treden - jk - 1; i++)
                {
                    Segment1 = new DhGeLijnSegment(laatstePunt1, laatstePunt2);
                    Segment1 = Segment1.MaakOffset(new DhGeRichting(0, 0, 1), (i + 1) * aantrede);


                    DhGePunt p1d = LijnTx1_looplijn1.SnijOneindig(Segment1)[0];
                    DhGePunt p2d = LijnTx1_looplijn2.SnijOneindig(Segment1)[0];
                    Segment2 = Segment1.MaakOffset(new DhGeRichting(0, 0, 1), WelMaat + aantrede);
                    DhGePunt p3d = LijnTx1_looplijn1.SnijOneindig(Segment2)[0];
                    DhGePunt p4d = LijnTx1_looplijn2.SnijOneindig(Segment2)[0];
                    x1.Add(p1d);
                    x2.Add(p2d);
                    ptBpnt.Add(p3d);
                    ptVpnt.Add(p4d);
                    DhGePunten pnl4D = new DhGePunten();
                    pnl4D.Add(p1d); pnl4D.Add(p3d); pnl4D.Add(p4d); pnl4D.Add(p2d);
                    DhGePolygoon pl3D = new DhGePolygoon(pnl4D); pl3D.Sluit();
                    DhGeMassiefElement tr3D = maakExtrusie3D(pl3D, -TredeDikte, mov, materiaalId, iTrede, "trede");

                    BewerkTrede(tr3D);
                    tr3D.ZetStijlObjectIds(uit3d2, new DhGeInvalshoek(DimensieType.Dimensie3D, KijkwijzeType.Aanzicht), ContainerNaar);
                    ContainerNaar.Model3D.Add(tr3D);
                    DhGeElement tr2D5 = maakExtrusie2D5(pl3D, TredeDikte, mov, materiaalId, iTrede, "trede");

                    ContainerNaar.Model2D5.Add(tr2D5);
                    mov.Verplaats(new DhGePunt(0, 0, optrede));
                }

                // weltrede
                materiaalId = GeefmateriaalId(iWeltrede, ContainerNaar);
                DhGeLijnSegment LijnTx1 = new DhGeLijnSegment(new DhGePunt(0, 0, 0), new DhGePunt(0, 1000, 0));
                DhGeSegment s1 = LijnTx1.MaakOffset(omg, Breedte);
                DhGeSegment s2 = LijnTx2_rand;
                DhGeSegment s3 = LijnTx2_rand.MaakOffset(DhGeRichting.ZAs(), welTredeDp);
                DhGePunt sn1 = LijnTx1.SnijOneindig(s2)[0];
                DhGePunt sn2 = LijnTx1.SnijOneindig(s3)[0];
                DhGePunt sn3 = s1.SnijOneindig(s3)[0];
                DhGePunt sn4 = s1.SnijOneindig(s2)[0];

                DhGePunten pliW = new DhGePunten();
                pliW.Add(sn1);
                pliW.Add(sn2);
                pliW.Add(sn3);
                pliW.Add(sn4);

                DhGePolygoon plw3D = new DhGePolygoon(pliW);

                plw3D.Sluit();

                DhGeMassiefElement wel3D = maakExtrusie3D(plw3D, -TredeDikte, mov, materiaalId, iWeltrede, "weltrede");
                BewerkTrede(wel3D);
                wel3D.ZetStijlObjectIds(uit3d2, new DhGeInvalshoek(DimensieType.Dimensie3D, KijkwijzeType.Aanzicht), ContainerNaar);
                ContainerNaar.Model3D.Add(wel3D);

                if (iStootbord != null && hasBordesPlaten)
                {
                    //stootborden
                    materiaalId = GeefmateriaalId(iStootbord, ContainerNaar);
                    mov = new DhGeTransformatie(new DhGePunt(0, 0, 0));
                    double bordesPlaatDikte2 = optrede - TredeDikte;

                    for (int i = 0; i < x1.Count; i++)
                    {
                        Segment1 = new DhGeLijnSegment(x1[i], x2[i]);
                        Segment2 = Segment1.MaakOffset(new DhGeRichting(0, 0, 1), WelMaat);
                        Segment3 = Segment1.MaakOffset(new DhGeRichting(0, 0, 1), WelMaat + bordesPlaatDikte);
                        int bn;
                        DhGePunt pB1 = Geefsnijpunt2(trapboomBinnen, Segment2, out bn);
                        DhGePunt pB2 = Geefsnijpunt2(trapboomBinnen, Segment3, out bn);
                        int bn2;
                        DhGePunt pV2 = Geefsnijpunt2(trapboomBuiten, Segment3, out bn2);
                        DhGePunt pV1 = Geefsnijpunt2(trapboomBuiten, Segment2, out bn2);

                        tredeVoor.Add(new DhGeLijnSegment(pB1, pV2));

                        DhGePunten pnVb1 = new DhGePunten();
                        pnVb1.Add(pB1); pnVb1.Add(pB2); pnVb1.Add(pV2); pnVb1.Add(pV1);

                        DhGePolygoon pl3D_BPlankje = new DhGePolygoon(pnVb1); pl3D_BPlankje.Sluit();

                        DhGeMassiefElement stb3D_vb = maakExtrusie3D(pl3D_BPlankje, bordesPlaatDikte2, mov, materiaalId, iStootbord, "stootbord");
                        BewerkStootbord(stb3D_vb);
                        stb3D_vb.ZetStijlObjectIds(uit3d2, new DhGeInvalshoek(DimensieType.Dimensie3D, KijkwijzeType.Aanzicht), ContainerNaar);
                        ContainerNaar.Model3D.Add(stb3D_vb);
                        DhGeElement stb2D5_vb = maakExtrusie2D5(pl3D_BPlankje, bordesPlaatDikte2, mov, materiaalId, iStootbord, "stootbord");
                        stb2D5_vb.ZetStijlObjectIds(uit3d2, new DhGeInvalshoek(DimensieType.Dimensie3D, KijkwijzeType.Aanzicht), ContainerNaar);
                        ContainerNaar.Model2D5.Add(stb2D5_vb);
                        mov.Verplaats(new DhGePunt(0, 0, optrede));

                        if (i == 0)
                        {
                            bordesPlaatDikte2 = optrede;
                            mov.Verplaats(new DhGePunt(0, 0, -TredeDikte));
                        }
                    }
                }

                // trapbomen en leuningen
                DhGeRichting richtingLooplijn = LijnTx1_looplijn1.GeefStartRichting().Genormaliseerd();
                DhGeRichting normaalZ = DhGeRichting.ZAs();
                DhGeRichting normaalY = richtingLooplijn.UitProduct(normaalZ);
                DhGePunten boomPunten = new DhGePunten();
                DhGePunten boomPuntenOnder = new DhGePunten();

                for (int i = 0; i < x1.Count - 1; i++)
                {
                    double hoogte = optrede * (i + 1);
                    boomPunten.Add(new DhGePunt(x1[i].y, hoogte, 0));
                    boomPuntenOnder.Add(new DhGePunt(ptBpnt[i].y, hoogte - TredeDikte, 0));
                }
                boomPunten.Add(new DhGePunt(x1[x1.Count - 1].y, Hoogte, 0));

                DhGeTransformatie leuningTrans = new DhGeTransformatie(richtingLooplijn, normaalZ, normaalY, LijnTx1_looplijn1.BeginPunt);

                if (binnenBoomTonen)
                {
                    MaakTrapBoom(ContainerNaar, boomPunten, boomPuntenOnder, 0, welTredeDp);
                }

                if (binnenLeuningTonen && iBinnenLeuning != null)
                {
                    MaakLeuning(ContainerNaar, boomPunten, leuningTrans, iBinnenLeuning, leuningHoogte, true, false);
                }

                boomPunten = new DhGePunten();
                boomPuntenOnder = new DhGePunten();

                for (int i = 0; i < x2.Count - 1; i++)
                {
                    double hoogte = optrede * (i + 1);
                    boomPunten.Add(new DhGePunt(x2[i].y, hoogte, 0));
                    boomPuntenOnder.Add(new DhGePunt(ptVpnt[i].y, hoogte - TredeDikte, 0));
                }
                boomPunten.Add(new DhGePunt(x2[x2.Count - 1].y, Hoogte, 0));

                if (buitenBoomTonen)
                {
                    MaakTrapBoom(ContainerNaar, boomPunten, boomPuntenOnder, Breedte - boomBreedte, welTredeDp);
                }

                leuningTrans = new DhGeTransformatie(richtingLooplijn, normaalZ, normaalY, LijnTx1_looplijn2.BeginPunt);

                if (buitenLeuningTonen && iBuitenLeuning != null)
                {
                    MaakLeuning(ContainerNaar, boomPunten, leuningTrans, iBuitenLeuning, leuningHoogte, true, false);
                }
            }
            else if (soorttrap == "rechte steektrap")
            {
                // A missing turning direction defaults to left. Any direction string containing an
                // r, in any case, counts as right, here and in every later test.
                if (draairichting == null)
                    draairichting = "l";
                // For right the walk line sits at half the width minus LooplijnOffset, otherwise
                // plus it, e.g. Breedte 900 and offset 100 give 350 or 550. The walking direction
                // is +Y in both cases.
                if (draairichting.IndexOf("r", StringComparison.InvariantCultureIgnoreCase) >= 0)
                {

                    posLooplijn = Breedte * 0.5 - LooplijnOffset;
                    looprichting = new DhGeRichting(0, 1, 0);
                }
                else
                {
                    posLooplijn = Breedte * 0.5 + LooplijnOffset;
                    looprichting = new DhGeRichting(0, 1, 0);
                }

                // A positive Inbouwlengte fixes the flight length; otherwise it is goings times
                // going, e.g. 13 x 230 = 2990.
                if (Inbouwlengte > 0)
                    Ls1 = Inbouwlengte;
                else
                    Ls1 = aantrede * aantREDE;
                DhGePunt pnt0 = new DhGePunt(posLooplijn, 0, 0);
                Segment1 = MaakLijn(pnt0, looprichting, Ls1);

                pl1.Clear();
                pl1.Add(Segment1);

                // Each stringer line lies at the distance from the walk line to its side of the
                // stair, minus the stringer thickness. With Breedte 900, the walk line at 350 and
                // a stringer of 40, that is 310 on one side and 510 on the other.
                trapboomBinnen = pl1.MaakOffset(-omg, posLooplijn - boomBreedte);
                trapboomBuiten = pl1.MaakOffset(omg, Breedte - posLooplijn - boomBreedte);
            }
            else if (soorttrap == "met onderkwart")
            {
                if (draairichting == null)//pas toe bij de wizard
                    draairichting = "l";
                double cwid = Breedte - 300;//offset muur
                double posbin = 0;
                double posbuit = 0;

                // The lower corner angle is made negative for right turns and positive otherwise,
                // so from here on its sign alone decides the turning side.
                double hkA = DhGeRichting.GradNaarRad(HoekOnderkwart);

                if (draairichting.IndexOf("r", StringComparison.InvariantCultureIgnoreCase) >= 0)
                {
                    if (hkA > 0)
                    {
                        hkA = hkA * -1;
                    }
                }
                else
                {
                    if (hkA < 0)
                    {
                        hkA = hkA * -1;
                    }
                }

                // For a positive angle the walk line is measured from the other edge. posLooplijn
                // = LooplijnOffset - Breedte/2 is negative, and the arc radius cwid is Breedte +
                // posLooplijn. Example: Breedte 900 and offset 100 give -350 and radius 550.
                // posbin and posbuit are the distances to the two stair edges, here 550 and 350.
                if (hkA > 0)
                {
                    posLooplijn = LooplijnOffset - Breedte * 0.5;
                    cwid = Math.Abs(Breedte + posLooplijn);
                    posbin = cwid;
                    posbuit = Breedte - cwid;
                    looprichting = new DhGeRichting(0, 1, 0);
                }
                else
                {
                    // Mirror case: the same input gives posLooplijn 350 and radius |900 - 350| =
                    // 550, with posbin 350 and posbuit 550.
                    posLooplijn = Breedte * 0.5 - LooplijnOffset;
                    cwid = Math.Abs(Breedte - posLooplijn);
                    posbin = Breedte - cwid;
                    posbuit = cwid;
                    looprichting = new DhGeRichting(0, 1, 0);
                }


                // The straight before the turn is LengteOnder minus tan(angle/2) x (Breedte +
                // Stelruimte), or 1 when that is not positive. Example: 90 degrees, Breedte 900
                // and Stelruimte 10 give a corner term of 910, so LengteOnder 1200 leaves 290.
                if (LengteOnder > (Math.Abs(Math.Tan(hkA * 0.5) * (Breedte + Stelruimte))))
                    Ls1 = LengteOnder - Math.Abs(Math.Tan(hkA * 0.5) * (Breedte + Stelruimte));
                else
                    Ls1 = 1;

                // With a landing, the turn adds only 1 to the walk length. Otherwise it adds the
                // arc length, angle times radius, e.g. pi/2 x 550 = about 864.
                if (iBordes != null)
                {
                    Ls3 = 1;
                }
                else
                {
                    Ls3 = Math.Abs(hkA * cwid);
                }


                // An Inbouwlengte above 5 sets the straight after the turn to that length minus
                // the corner term, or to the corner term itself when the length is too short.
                // Otherwise this straight takes what remains of goings x going after Ls1 and Ls3.
                if (Inbouwlengte > 5)
                {
                    if (Inbouwlengte > Math.Abs(Math.Tan(hkA * 0.5) * (Breedte + Stelruimte)))
                        Ls2 = Inbouwlengte - Math.Abs(Math.Tan(hkA * 0.5) * (Breedte + Stelruimte));
                    else
                        Ls2 = Math.Abs(Math.Tan(hkA * 0.5) * (Breedte + Stelruimte));
                }
                else
                { Ls2 = aantREDE * aantrede - Ls1 - Ls3; }


                // The going is recomputed so the summed walk length divides evenly over the
                // goings, e.g. 290 + 864 + 1836 = 2990 over 13 gives 230. The sum is also stored
                // in TotaalAantreden.
                double factor_bh = Ls1 + Ls3 + Ls2;
                aantrede = factor_bh / aantREDE;
                TotaalAantreden = factor_bh;


                // The walk line is straight Ls1 from the start, then an arc of radius cwid and
                // angle hkA continuing from it, then straight Ls2 continuing from the arc.
                DhGePunt pnt0 = new DhGePunt(posLooplijn, 0, 0);
                Segment1 = MaakLijn(pnt0, looprichting, Ls1);
                Segment2 = MaakBoog(Segment1, cwid, hkA);
                Segment3 = MaakLijn(Segment2, Ls2);

                pl1.Clear();
                pl1.Add(Segment1);
                pl1.Add(Segment2);
                pl1.Add(Segment3);

                trapboomBinnen = pl1.MaakOffset(-omg, posbin - boomBreedte);
                trapboomBuiten = pl1.MaakOffset(omg, posbuit - boomBreedte);
            }
            else if (soorttrap == "met bovenkwart")
            {
                if (draairichting == null)//pas toe bij de wizard
                    draairichting = "l";
                double cwid = Breedte - 300;//offset muur
                double posbin = 0;
                double posbuit = 0;

                // Same sign rule and walk-line placement as the lower quarter, applied to the
                // upper corner angle.
                double hkA = DhGeRichting.GradNaarRad(HoekBovenkwart);

                if (draairichting.IndexOf("r", StringComparison.InvariantCultureIgnoreCase) >= 0)
                {
                    if (hkA > 0)
                    {
                        hkA = hkA * -1;
                    }
                }
                else
                {
                    if (hkA < 0)
                    {
                        hkA = hkA * -1;
                    }
                }

                if (hkA > 0)
                {
                    posLooplijn = LooplijnOffset - Breedte * 0.5;
                    cwid = Math.Abs(Breedte + posLooplijn);
                    posbin = cwid;
                    posbuit = Breedte - cwid;
                    looprichting = new DhGeRichting(0, 1, 0);
                }
                else
                {
                    posLooplijn = Breedte * 0.5 - LooplijnOffset;
                    cwid = Math.Abs(Breedte - posLooplijn);
                    posbin = Breedte - cwid;
                    posbuit = cwid;
                    looprichting = new DhGeRichting(0, 1, 0);
                }

                // Ratio of the larger of radius and walk-line position to the width. It is used
                // only to scale Ls2 when the built-in length is too short for the corner.
                var factor_ld = factor(Breedte, cwid, posLooplijn);

                // Here Ls3 is the straight after the turn, taken from LengteBoven minus the corner
                // term. Ls1 is the arc length, set to 0 with a landing, where the lower-quarter
                // branch uses 1.
                if (LengteBoven > (Math.Abs(Math.Tan(hkA * 0.5) * (Breedte + Stelruimte))))
                    Ls3 = LengteBoven - Math.Abs(Math.Tan(hkA * 0.5) * (Breedte + Stelruimte));
                else
                    Ls3 = 1;

                if (iBordes != null)
                {
                    Ls1 = 0;
                }
                else
                {
                    Ls1 = Math.Abs(hkA * cwid);
                }

                // Same built-in length rule as the lower quarter, except that in the short case
                // the corner term is multiplied by factor_ld.
                if (Inbouwlengte > 5)
                {
                    if (Inbouwlengte > Math.Abs(Math.Tan(hkA * 0.5) * (Breedte + Stelruimte)))
                        Ls2 = Inbouwlengte - Math.Abs(Math.Tan(hkA * 0.5) * (Breedte + Stelruimte));
                    else
                        Ls2 = Math.Abs(Math.Tan(hkA * 0.5) * (Breedte + Stelruimte)) * factor_ld;
                }
                else
                { Ls2 = aantREDE * aantrede - Ls1 - Ls3; }

                // The going and TotaalAantreden come from the summed parts, as in the
                // lower-quarter branch.
                double factor_bh = Ls1 + Ls3 + Ls2;
                aantrede = factor_bh / aantREDE;

                TotaalAantreden = factor_bh;


                // The flight starts with the straight Ls2, turns at the top and ends with Ls3. The
                // arc and the last straight each start from the previous segment's end point and
                // end direction.
                DhGePunt pnt0 = new DhGePunt(posLooplijn, 0, 0);
                Segment1 = MaakLijn(pnt0, looprichting, Ls2);
                Segment2 = MaakBoog(Segment1.EindPunt, Segment1.GeefEindRichting(), cwid, hkA);
                Segment3 = MaakLijn(Segment2.EindPunt, Segment2.GeefEindRichting(), Ls3);

                pl1.Clear();
                pl1.Add(Segment1);
                pl1.Add(Segment2);
                pl1.Add(Segment3);

                trapboomBinnen = pl1.MaakOffset(-omg, posbin - boomBreedte);
                trapboomBuiten = pl1.MaakOffset(omg, posbuit - boomBreedte);
            }
            else if (soorttrap == "met dubbelkwart u model")
            {
                if (draairichting == null)//pas toe bij de wizard
                    draairichting = "l";
                double cwid = Breedte - 300;//offset muur
                double posbin = 0;
                double posbuit = 0;

                // Both corner angles get the same sign, so both arcs turn the same way.
                double hkA = DhGeRichting.GradNaarRad(HoekOnderkwart);
                double hkB = DhGeRichting.GradNaarRad(HoekBovenkwart);

                if (draairichting.IndexOf("r", StringComparison.InvariantCultureIgnoreCase) >= 0)
                {
                    if (hkA > 0)
                    {
                        hkA = hkA * -1;
                    }

                    if (hkB > 0)
                    {
                        hkB = hkB * -1;
                    }

                }
                else
                {
                    if (hkA < 0)
                    {
                        hkA = hkA * -1;
                    }

                    if (hkB < 0)
                    {
                        hkB = hkB * -1;
                    }


                }

                // Walk-line placement follows the lower angle's sign. When that angle is exactly
                // 0, neither branch runs, so posLooplijn and cwid keep their initial values and
                // posbin and posbuit stay 0.
                if (hkA > 0)
                {
                    posLooplijn = -Breedte * 0.5 + LooplijnOffset;
                    cwid = Math.Abs(Breedte + posLooplijn);
                    posbin = cwid;
                    posbuit = Breedte - cwid;
                    looprichting = new DhGeRichting(0, 1, 0);
                }
                else if (hkA < 0)
                {
                    posLooplijn = Breedte * 0.5 - LooplijnOffset;
                    cwid = Math.Abs(Breedte - posLooplijn);
                    posbin = Breedte - cwid;
                    posbuit = cwid;
                    looprichting = new DhGeRichting(0, 1, 0);
                }
                // Corner terms tan(angle/2) x (Breedte + Stelruimte) of the lower and the upper
                // turn. With both at 90 degrees and Breedte + Stelruimte = 910, each is 910.
                double Y = Math.Abs(Math.Tan(hkA * 0.5) * (Breedte + Stelruimte));
                double Z = Math.Abs(Math.Tan(hkB * 0.5) * (Breedte + Stelruimte));

                // Arc lengths of the two turns, each angle times radius, or 1 each when a landing
                // takes their place.
                if (iBordes != null)
                {
                    Ls3 = 1;
                    Ls5 = 1;
                }
                else
                {
                    Ls3 = Math.Abs(hkA * cwid);
                    Ls5 = Math.Abs(hkB * cwid);
                }

                // The bottom and top straights come from LengteOnder and LengteBoven minus their
                // own corner terms, with 1 when the result would not be positive.
                if (LengteOnder > Y)
                    Ls1 = LengteOnder - Y;
                else
                    Ls1 = 1;

                if (LengteBoven > Z)
                    Ls6 = LengteBoven - Z;
                else
                    Ls6 = 1;

                // The middle straight is the built-in length minus both corner terms when the
                // length exceeds them. Otherwise it is what remains of goings x going after the
                // other four parts.
                if (Inbouwlengte > Z + Y)
                    Ls4 = Inbouwlengte - Z - Y;
                else
                    Ls4 = aantREDE * aantrede - Ls1 - Ls3 - Ls5 - Ls6;

                // Ls2 is not set in this branch, so it is not part of this sum.
                double factor_bh = Ls1 + Ls3 + Ls4 + Ls5 + Ls6;
                aantrede = factor_bh / aantREDE;

                TotaalAantreden = factor_bh;


                // Five segments, each continuing from the one before: straight Ls1, arc hkA,
                // straight Ls4, arc hkB, straight Ls6.
                DhGePunt pnt0 = new DhGePunt(posLooplijn, 0, 0);
                Segment1 = MaakLijn(pnt0, looprichting, Ls1);
                Segment2 = MaakBoog(Segment1, cwid, hkA);
                Segment3 = MaakLijn(Segment2, Ls4);
                Segment4 = MaakBoog(Segment3, cwid, hkB);
                Segment5 = MaakLijn(Segment4, Ls6);
                pl1.Clear();
                pl1.Add(Segment1);
                pl1.Add(Segment2);
                pl1.Add(Segment3);
                pl1.Add(Segment4);
                pl1.Add(Segment5);
                trapboomBinnen = pl1.MaakOffset(-omg, posbin - boomBreedte);
                trapboomBuiten = pl1.MaakOffset(omg, posbuit - boomBreedte);
            }

            else if (soorttrap == "met driekwart")
            {
                if (draairichting == null)
                    draairichting = "l";
                double cwid = Breedte - 300;//offset muur
                double posbin = 0;
                double posbuit = 0;

                // As in the U model, both angles get the same sign from draairichting.
                double hkA = DhGeRichting.GradNaarRad(HoekOnderkwart);
                double hkB = DhGeRichting.GradNaarRad(HoekBovenkwart);

                if (draairichting.IndexOf("r", StringComparison.InvariantCultureIgnoreCase) >= 0)
                {
                    if (hkA > 0)
                    {
                        hkA = hkA * -1;
                    }

                    if (hkB > 0)
                    {
                        hkB = hkB * -1;
                    }

                }
                else
                {
                    if (hkA < 0)
                    {
                        hkA = hkA * -1;
                    }

                    if (hkB < 0)
                    {
                        hkB = hkB * -1;
                    }


                }

                if (hkA > 0)
                {
                    posLooplijn = -Breedte * 0.5 + LooplijnOffset;
                    cwid = Math.Abs(Breedte + posLooplijn);
                    posbin = cwid;
                    posbuit = Breedte - cwid;
                    looprichting = new DhGeRichting(0, 1, 0);
                }
                else if (hkA < 0)
                {
                    posLooplijn = Breedte * 0.5 - LooplijnOffset;
                    cwid = Math.Abs(Breedte - posLooplijn);
                    posbin = Breedte - cwid;
                    posbuit = cwid;
                    looprichting = new DhGeRichting(0, 1, 0);
                }

                // X and Y are the corner terms of the lower and the upper turn, built as in the
                // other turning kinds.
                double X = Math.Abs(Math.Tan(hkA * 0.5) * (Breedte + Stelruimte));
                double Y = Math.Abs(Math.Tan(hkB * 0.5) * (Breedte + Stelruimte));

                if (iBordes != null)
                {
                    Ls3 = 1;
                    Ls5 = 1;
                }
                else
                {
                    Ls3 = Math.Abs(hkA * cwid);
                    Ls5 = Math.Abs(hkB * cwid);
                }

                if (LengteOnder > X)
                    Ls1 = LengteOnder - X;
                else
                    Ls1 = 1;

                if (LengteBoven > Y)
                    Ls6 = LengteBoven - Y;
                else
                    Ls6 = 1;

                // The middle straight uses Inbouwlengte and the last straight Ls7 uses
                // Inbouwbreedte, each reduced by both corner terms. The fallbacks take what
                // remains of goings x going, and Ls2 is still 0 in this branch.
                if (Inbouwlengte > Y + X)
                    Ls4 = Inbouwlengte - Y - X;
                else
                    Ls4 = aantREDE * aantrede - Ls1 - Ls3 - Ls5 - Ls6;

                if (Inbouwbreedte > Y + X)
                    Ls7 = Inbouwbreedte - Y - X;
                else
                    Ls7 = aantREDE * aantrede - Ls1 - Ls4 - Ls3 - Ls5 - Ls6 - Ls2;


                // The parts are summed to set the going and TotaalAantreden, as in the other
                // turning kinds.
                double factor_bh = Ls1 + Ls3 + Ls4 + Ls5 + Ls6 + Ls7 + Ls2;
                aantrede = factor_bh / aantREDE;

                TotaalAantreden = factor_bh;


                // The start point of this type has the walking-line position on X, as in the other types.
                DhGePunt pnt0 = new DhGePunt(posLooplijn, 0, 0);
                // Three arcs: hkA after the first straight, then hkB twice. Each segment follows
                // the previous one, and Ls7 is the last straight.
                Segment1 = MaakLijn(pnt0, looprichting, Ls1);
                Segment2 = MaakBoog(Segment1, cwid, hkA);
                Segment3 = MaakLijn(Segment2, Ls4);
                Segment4 = MaakBoog(Segment3, cwid, hkB);
                Segment5 = MaakLijn(Segment4, Ls6);
                Segment6 = MaakBoog(Segment5, cwid, hkB);
                Segment7 = MaakLijn(Segment6, Ls7);

                pl1.Clear();
                pl1.Add(Segment1);
                pl1.Add(Segment2);
                pl1.Add(Segment3);
                pl1.Add(Segment4);
                pl1.Add(Segment5);
                pl1.Add(Segment6);
                pl1.Add(Segment7);

                trapboomBinnen = pl1.MaakOffset(-omg, posbin - boomBreedte);
                trapboomBuiten = pl1.MaakOffset(omg, posbuit - boomBreedte);


            }

            else if (soorttrap == "met dubbelkwart halfslag")
            {
                if (draairichting == null)
                    draairichting = "l";
                double cwid = Breedte - 300;//offset muur
                double posbin = 0;
                double posbuit = 0;

                double hkA = DhGeRichting.GradNaarRad(HoekOnderkwart);
                double hkB = DhGeRichting.GradNaarRad(HoekBovenkwart);

                if (draairichting.IndexOf("r", StringComparison.InvariantCultureIgnoreCase) >= 0)
                {
                    if (hkA > 0)
                    {
                        hkA = hkA * -1;
                    }

                    if (hkB > 0)
                    {
                        hkB = hkB * -1;
                    }

                }
                else
                {
                    if (hkA < 0)
                    {
                        hkA = hkA * -1;
                    }

                    if (hkB < 0)
                    {
                        hkB = hkB * -1;
                    }


                }

                if (hkA > 0)
                {
                    posLooplijn = -Breedte * 0.5 + LooplijnOffset;
                    cwid = Math.Abs(Breedte + posLooplijn);
                    posbin = cwid;
                    posbuit = Breedte - cwid;
                    looprichting = new DhGeRichting(0, 1, 0);
                }
                else if (hkA < 0)
                {
                    posLooplijn = Breedte * 0.5 - LooplijnOffset;
                    cwid = Math.Abs(Breedte - posLooplijn);
                    posbin = Breedte - cwid;
                    posbuit = cwid;
                    looprichting = new DhGeRichting(0, 1, 0);
                }

                // The two corner angles are merged into one arc. With 90 degrees each, the turn is
                // pi radians, and its length is pi times the radius unless a landing sets it to 1.
                double halfslag = hkA + hkB;

                double X = Math.Abs(Math.Tan(hkA * 0.5) * (Breedte + Stelruimte));
                double Y = Math.Abs(Math.Tan(hkB * 0.5) * (Breedte + Stelruimte));


                if (iBordes != null)
                    Ls3 = 1;
                else
                    Ls3 = Math.Abs(halfslag * cwid);

                // The top straight comes from LengteBoven minus its corner term, or else from half
                // of what remains after the arc. The bottom straight uses LengteOnder the same
                // way, or else copies the top straight.
                if (LengteBoven > Y)
                {
                    Ls2 = LengteBoven - Y;
                }
                else
                {
                    Ls2 = (aantREDE * aantrede - Ls3) * 0.5;
                }

                if (LengteOnder > X)
                {
                    Ls1 = LengteOnder - X;
                }
                else
                {
                    Ls1 = Ls2;
                }

                double factor_bh = Ls1 + Ls3 + Ls2;
                aantrede = factor_bh / aantREDE;

                TotaalAantreden = factor_bh;

                // Straight Ls1, a single arc of angle halfslag, then straight Ls2.
                DhGePunt pnt0 = new DhGePunt(posLooplijn, 0, 0);
                Segment1 = MaakLijn(pnt0, looprichting, Ls1);
                Segment2 = MaakBoog(Segment1, cwid, halfslag);
                Segment3 = MaakLijn(Segment2, Ls2);
                pl1.Clear();
                pl1.Add(Segment1);
                pl1.Add(Segment2);
                pl1.Add(Segment3);

                trapboomBinnen = pl1.MaakOffset(-omg, posbin - boomBreedte);
                trapboomBuiten = pl1.MaakOffset(omg, posbuit - boomBreedte);

            }

            else if (soorttrap == "met dubbelkwart s model")
            {
                if (draairichting == null)//pas toe bij de wizard
                    draairichting = "l";
                double cwid = Breedte - 300;//offset muur
                double posbin = 0;
                double posbuit = 0;

                // This branch changes the signs of the inherited HoekOnderkwart and HoekBovenkwart
                // themselves, so the stored angles change. Right turns make the lower angle
                // negative and the upper positive, left turns the reverse, so the two arcs turn
                // opposite ways.
                if (draairichting.IndexOf("r", StringComparison.InvariantCultureIgnoreCase) >= 0)
                {
                    if (HoekOnderkwart > 0)
                    {
                        HoekOnderkwart = HoekOnderkwart * -1;
                    }

                    if (HoekBovenkwart < 0)
                    {
                        HoekBovenkwart = HoekBovenkwart * -1;
                    }
                }
                else
                {
                    if (HoekOnderkwart < 0)
                    {
                        HoekOnderkwart = HoekOnderkwart * -1;
                    }

                    if (HoekBovenkwart > 0)
                    {
                        HoekBovenkwart = HoekBovenkwart * -1;
                    }
                }

                // Walk-line placement follows the sign of the lower angle, as in the other kinds.
                // The inner checks apply the opposite-sign rule to the upper angle once more.
                if (HoekOnderkwart > 0)
                {
                    posLooplijn = -Breedte * 0.5 + LooplijnOffset;
                    cwid = Math.Abs(Breedte + posLooplijn);
                    posbin = cwid;
                    posbuit = Breedte - cwid;
                    looprichting = new DhGeRichting(0, 1, 0);
                    if (HoekBovenkwart > 0)
                    {
                        HoekBovenkwart = HoekBovenkwart * -1;
                    }
                }
                else if (HoekOnderkwart < 0)
                {
                    posLooplijn = Breedte * 0.5 - LooplijnOffset;
                    cwid = Math.Abs(Breedte - posLooplijn);
                    posbin = Breedte - cwid;
                    posbuit = cwid;
                    looprichting = new DhGeRichting(0, 1, 0);
                    if (HoekBovenkwart < 0)
                    {
                        HoekBovenkwart = HoekBovenkwart * -1;
                    }
                }

                var hkA = DhGeRichting.GradNaarRad(HoekOnderkwart);
                var hkB = DhGeRichting.GradNaarRad(HoekBovenkwart);

                if (iBordes != null)
                {
                    Ls3 = 1;// In geval van bordes rekening 0 mm onderkwart
                    Ls5 = 1;// In geval van bordes rekening 0 mm bovenkwart
                }
                else
                {
                    // Without a landing, the arc lengths use the walk-line position instead of the
                    // radius, e.g. pi/2 x |350| = about 550.
                    Ls3 = Math.Abs((hkA) * posLooplijn);
                    Ls5 = Math.Abs((hkB) * posLooplijn);
                }

                // The middle straight is fixed at 1500, and the remaining walk length is split
                // equally over the first and last straights. Example: 13 x 230 = 2990 minus two
                // arcs of 550 and 1500 leaves 390, so 195 each. This branch does not recompute
                // aantrede or TotaalAantreden.
                Ls4 = 1500;
                Ls2 = (aantREDE * aantrede - Ls3 - Ls4 - Ls5) * 0.5;
                Ls6 = Ls2;


                DhGePunt pnt0 = new DhGePunt(posLooplijn, 0, 0);
                Segment1 = MaakLijn(pnt0, looprichting, Ls2);
                Segment2 = MaakBoog(Segment1, cwid, hkA);
                Segment3 = MaakLijn(Segment2, Ls4);
                Segment4 = MaakBoog(Segment3, cwid, hkB);
                Segment5 = MaakLijn(Segment4, Ls6);
                pl1.Clear();
                pl1.Add(Segment1);
                pl1.Add(Segment2);
                pl1.Add(Segment3);
                pl1.Add(Segment4);
                pl1.Add(Segment5);

                trapboomBinnen = pl1.MaakOffset(-omg, posbin - boomBreedte);
                trapboomBuiten = pl1.MaakOffset(omg, posbuit - boomBreedte);
            }
            // The going goes back to the instance rounded to two decimals. For the straight kind
            // it is the riser loop's result; for the turning kinds it is mostly the walk length
            // divided over the goings.
            Aantrede = Math.Round(aantrede, 2);

            if (soorttrap != "rechte steektrap2")
            {
                // Front lines of all treads. Each runs from its buiten-stringer point (BeginPunt)
                // to its binnen-stringer point (EindPunt), and the stringer passes below rely on
                // that order.
                List<DhGeLijnSegment> tredeVoor2 = new List<DhGeLijnSegment>();
                if (iBordes != null)
                {
                    // With a landing, the landing variant removes the arcs from both stringer
                    // lines, and verdeelBordes divides the walk line. A dividing line is kept only
                    // when it meets both stringer lines, so the list can be shorter than the
                    // number of goings.
                    List<bool> isLinkerBoog;
                    trapboomBinnen = verwijderBoogSegmentenVBordes(trapboomBinnen, out isLinkerBoog);
                    List<bool> isLinkerBoog2;
                    trapboomBuiten = verwijderBoogSegmentenVBordes(trapboomBuiten, out isLinkerBoog2);
                    var loopLijnen = verdeelBordes(pl1, aantREDE);
                    foreach (var lijn in loopLijnen)
                    {
                        int bn;
                        DhGePunt p1 = Geefsnijpunt2(trapboomBinnen, lijn, out bn);
                        int bn2;
                        DhGePunt p2 = Geefsnijpunt2(trapboomBuiten, lijn, out bn2);

                        if (p2 != null && p1 != null)
                        {
                            tredeVoor2.Add(new DhGeLijnSegment(p2, p1));
                        }
                    }
                }
                else
                {
                    // Without a landing, the inbouw flag goes to the binnen line for right turns
                    // and to the buiten line otherwise; the other line gets false.
                    if (draairichting.IndexOf("r", StringComparison.InvariantCultureIgnoreCase) >= 0)
                    {
                        trapboomBinnen = verwijderBoogSegmenten(trapboomBinnen, inbouw);
                        trapboomBuiten = verwijderBoogSegmenten(trapboomBuiten, false);
                    }
                    else
                    {
                        trapboomBinnen = verwijderBoogSegmenten(trapboomBinnen, false);
                        trapboomBuiten = verwijderBoogSegmenten(trapboomBuiten, inbouw);
                    }
                    // The walk line is divided perpendicularly. As above, a dividing line becomes
                    // a front line only when it crosses both stringer lines.
                    var loopLijnen = verdeelLoodrecht(pl1, aantREDE, 0, 0, 0);

                    foreach (var lijn in loopLijnen)
                    {
                        int bn;
                        DhGePunt p1 = Geefsnijpunt2(trapboomBinnen, lijn, out bn);
                        int bn2;
                        DhGePunt p2 = Geefsnijpunt2(trapboomBuiten, lijn, out bn2);

                        if (p2 != null && p1 != null)
                        {
                            tredeVoor2.Add(new DhGeLijnSegment(p2, p1));
                        }


                    }
                }

                // The first tread is placed at optrede - TredeDikte, e.g. 185 - 40 = 145, one
                // tread thickness below the first riser height.
                materiaalId = GeefmateriaalId(iTrede, ContainerNaar);

                mov = new DhGeTransformatie(new DhGePunt(0, 0, optrede - TredeDikte));

                // jk is still 0 here, so one tread is tried per going.
                if (jk == 0)
                {
                    jk = aantREDE;
                }

                // Tread i spans from front line i to the far edge made from front line i + 1. The
                // last front line has no successor, so it is skipped here and is used for the
                // landing tread instead.
                for (int i = 0; i < jk; i++)
                {
                    if (i + 1 >= tredeVoor2.Count)
                    {
                        continue;
                    }

                    DhGeLijnSegment Lijntrede_voor1 = tredeVoor2[i];
                    DhGeLijnSegment Lijntrede_voor2 = tredeVoor2[i + 1];
                    // The far edge is the next front line offset by WelMaat with normal -Z, the
                    // same offset the risers use for their face.
                    DhGeSegment Lijntrede_boven = Lijntrede_voor2.MaakOffset(new DhGeRichting(0, 0, -1), WelMaat);
                    int bn;
                    // When a front line misses a stringer line, that end of the line itself is
                    // used. bn to bn4 receive the indices of the stringer segments that were hit,
                    // and they drive the corner walk below.
                    DhGePunt p1 = Geefsnijpunt2(trapboomBinnen, Lijntrede_voor1, out bn);

                    if (p1 == null) p1 = Lijntrede_voor1.EindPunt;

                    int bn2;
                    DhGePunt p2 = Geefsnijpunt2(trapboomBuiten, Lijntrede_voor1, out bn2);
                    if (p2 == null) p2 = Lijntrede_voor1.BeginPunt;

                    int bn3;
                    DhGePunt p3 = Geefsnijpunt2(trapboomBinnen, Lijntrede_boven, out bn3);
                    if (p3 == null) p3 = Lijntrede_boven.EindPunt;

                    int bn4;
                    DhGePunt p4 = Geefsnijpunt2(trapboomBuiten, Lijntrede_boven, out bn4);
                    if (p4 == null) p4 = Lijntrede_boven.BeginPunt;

                    ptBpnt.Add(p3);
                    ptVpnt.Add(p4);



                    // The outline runs p1, the binnen stringer's corners between the segments hit
                    // at the front and at the far edge, p3, p4, the buiten stringer's corners
                    // walked backwards, then p2. Treads in a turn therefore follow the bends of
                    // both stringers. A corner is added only where two consecutive segments give
                    // exactly one intersection point.
                    DhGePunten pntenPolyLijn = new DhGePunten();

                    pntenPolyLijn.Add(p1);



                    DhGeSegment psn = trapboomBinnen[bn];
                    for (int j = bn + 1; j <= bn3; j++)
                    {
                        DhGeSegment binnenSeg = trapboomBinnen[j];
                        DhGePunten pt2 = psn.SnijOneindig(binnenSeg);
                        if (pt2.Count == 1)
                        {
                            pntenPolyLijn.Add(pt2[0]);
                        }

                        psn = binnenSeg;
                    }
                    pntenPolyLijn.Add(p3);

                    pntenPolyLijn.Add(p4);
                    DhGeSegment pb2Sn = trapboomBuiten[bn4];

                    for (int j = bn4 - 1; j >= bn2; j--)
                    {
                        DhGeSegment buitenSeg = trapboomBuiten[j];
                        DhGePunten pt2 = pb2Sn.SnijOneindig(buitenSeg);
                        if (pt2.Count == 1)
                        {
                            pntenPolyLijn.Add(pt2[0]);
                        }

                        pb2Sn = buitenSeg;
                    }

                    pntenPolyLijn.Add(p2);

                    DhGePolygoon pl3D1 = new DhGePolygoon(pntenPolyLijn); pl3D1.Sluit();

                    // Each tread is added as a 3D solid and as a 2.5D element with the same
                    // outline, thickness and placement. mov is then raised by one riser height.
                    DhGeMassiefElement tr3D1 = maakExtrusie3D(pl3D1, TredeDikte, mov, materiaalId, iTrede, "trede");
                    BewerkTrede(tr3D1);
                    ContainerNaar.Model3D.Add(tr3D1);

                    DhGeElement tr2D5 = maakExtrusie2D5(pl3D1, TredeDikte, mov, materiaalId, iTrede, "trede");
                    ContainerNaar.Model2D5.Add(tr2D5);

                    mov.Verplaats(new DhGePunt(0, 0, optrede));
                }

                // The first riser is optrede - TredeDikte high and runs from floor level to the
                // underside of the first tread; all later risers are a full optrede. Example with
                // 185 and 40: the first spans 0 to 145. mov then moves up 185 and back 40 to 145,
                // so the second spans 145 to 330, the underside of the second tread.
                if (iStootbord != null && hasBordesPlaten)
                {
                    materiaalId = GeefmateriaalId(iStootbord, ContainerNaar);
                    mov = new DhGeTransformatie(new DhGePunt(0, 0, 0));
                    double bPlaatDikte = optrede - TredeDikte;

                    for (int i = 0; i < tredeVoor2.Count; i++)
                    {
                        // The riser face lies between the front line offset by WelMaat and by
                        // WelMaat plus the riser thickness. Its corners on the nearer line come
                        // from the stringer lines, and each is projected onto the further line.
                        DhGeLijnSegment Lijntrede_voor1 = tredeVoor2[i];
                        DhGeSegment Lijntrede_voor2 = Lijntrede_voor1.MaakOffset(new DhGeRichting(0, 0, -1), WelMaat);
                        DhGeSegment Lijntrede_voor3 = Lijntrede_voor1.MaakOffset(new DhGeRichting(0, 0, -1), WelMaat + bordesPlaatDikte);
                        int q = 0;
                        DhGePunt ptVpnt1 = Geefsnijpunt2(trapboomBinnen, Lijntrede_voor2, out q);

                        if (ptVpnt1 == null) { ptVpnt1 = Lijntrede_voor2.BeginPunt; }

                        DhGePunt ptVpnt2 = Lijntrede_voor3.Projecteer(ptVpnt1);

                        DhGePunt ptBpnt1 = Geefsnijpunt2(trapboomBuiten, Lijntrede_voor2, out q);
                        if (ptBpnt1 == null) { ptBpnt1 = Lijntrede_voor1.EindPunt; }
                        DhGePunt ptBpnt2 = Lijntrede_voor3.Projecteer(ptBpnt1);

                        // One plan line is collected per riser for the dashed front lines in the
                        // bottom and top views. Without risers the list stays empty and no dashed
                        // lines are drawn.
                        tredeVoor.Add(new DhGeLijnSegment(ptVpnt1, ptBpnt1));
                        DhGePunten pB = new DhGePunten();
                        pB.Add(ptVpnt1); pB.Add(ptVpnt2); pB.Add(ptBpnt2); pB.Add(ptBpnt1);
                        DhGePolygoon pl3D_BPlankje = new DhGePolygoon(pB); pl3D_BPlankje.Sluit();
                        DhGeMassiefElement stb3D_n = maakExtrusie3D(pl3D_BPlankje, bPlaatDikte, mov, materiaalId, iStootbord, "stootbord");
                        BewerkStootbord(stb3D_n);
                        ContainerNaar.Model3D.Add(stb3D_n);
                        DhGeElement stb2D5_n = maakExtrusie2D5(pl3D_BPlankje, bPlaatDikte, mov, materiaalId, iStootbord, "stootbord");
                        ContainerNaar.Model2D5.Add(stb2D5_n);

                        mov.Verplaats(new DhGePunt(0, 0, optrede));
                        if (i == 0)
                        {
                            bPlaatDikte = optrede;
                            mov.Verplaats(new DhGePunt(0, 0, -TredeDikte));
                        }
                    }
                }
                // Weltrede
                MaakWeltrede(ContainerNaar, welTredeDp, mov, omg, tredeVoor2);


                List<DhGePolygoon> knipLijnenLinks = new List<DhGePolygoon>();
                List<DhGePolygoon> knipLijnenRechts = new List<DhGePolygoon>();
                List<DhGeTransformatie> movssLinks = new List<DhGeTransformatie>();
                List<DhGeTransformatie> movssRechts = new List<DhGeTransformatie>();
                List<Tuple<DhGeSegment, DhGePunten>> puntenTupels = new List<Tuple<DhGeSegment, DhGePunten>>();
                // dd and totalLength carry across segments. dd numbers every nosing point on this
                // stringer from the bottom, and totalLength is the unrolled distance to the
                // current segment's start.
                int dd = 0;
                double totalLength = 0;
                DhGePunten looplijnPunten = new DhGePunten();
                // First pass over the buiten stringer. Each segment gets a frame with X along the
                // segment and Y along world Z. Every front-line start point lying on the segment
                // is mapped into that frame and raised by one more riser height, so local Y
                // becomes height.
                for (int i = 0; i < trapboomBuiten.Segmenten.Count; i++)
                {
                    var segment = trapboomBuiten.Segmenten[i];
                    var richtingVorigSegment = segment.GeefStartRichting().Genormaliseerd();

                    DhGeRichting Normaal3 = DhGeRichting.ZAs();
                    DhGeRichting Normaal4 = richtingVorigSegment.UitProduct(Normaal3);
                    DhGeTransformatie kpA = new DhGeTransformatie(richtingVorigSegment, Normaal3, Normaal4, segment.BeginPunt).Inverteer();


                    DhGePunt ptB2 = null;
                    DhGePunten newPts = new DhGePunten();

                    for (int j = 0; j < tredeVoor2.Count; j++)
                    {
                        var curTrede = tredeVoor2[j];

                        var ptBegin = curTrede.BeginPunt;
                        if (segment.PuntOp(ptBegin))
                        {
                            // Example: with optrede 185, the third nosing point found on this
                            // stringer gets height 555.
                            double hoogte = optrede * (dd + 1);
                            ptB2 = ptBegin * kpA + new DhGeRichting(0, hoogte, 0);

                            newPts.Add(ptB2);
                            // Adding totalLength unrolls the stringer into one profile. A point
                            // 100 into the second segment, after a first segment of 1200, sits at
                            // X 1300.
                            looplijnPunten.Add(ptB2 + new DhGePunt(totalLength, 0, 0));

                            dd++;
                        }
                    }

                    totalLength += segment.Lengte();
                    puntenTupels.Add(new Tuple<DhGeSegment, DhGePunten>(segment, newPts));
                }

                totalLength = 0;
                // Second pass: one stringer piece per segment, each drawn in its own frame and
                // later placed with kpXY.
                for (int i = 0; i < puntenTupels.Count; i++)
                {
                    Tuple<DhGeSegment, DhGePunten> tupple = puntenTupels[i];
                    DhGeSegment segment = tupple.Item1;
                    DhGePunten ptnen = tupple.Item2;
                    var richtingVorigSegment = segment.GeefStartRichting().Genormaliseerd();
                    DhGeRichting Normaal3 = DhGeRichting.ZAs();
                    DhGeRichting Normaal4 = richtingVorigSegment.UitProduct(Normaal3);
                    var kpXY = new DhGeTransformatie(richtingVorigSegment, Normaal3, Normaal4, segment.BeginPunt);
                    DhGeTransformatie kpXY_Inv = kpXY.Inverteer();

                    // The segment's ends in local coordinates, whose X plus totalLength gives
                    // their position in the unrolled profile.
                    DhGePunt ptB1 = segment.BeginPunt * kpXY_Inv;
                    DhGePunt ptE1 = segment.EindPunt * kpXY_Inv;
                    double hoogteBegin = 0;
                    double hoogteEind = 0;
                    // The heights at the segment ends are read from the unrolled profile: with
                    // GeefLaagstePunt when there is a landing, and with Interpoleer otherwise.
                    if (iBordes != null)
                    {
                        hoogteBegin = GeefLaagstePunt(ptB1.x + totalLength, looplijnPunten);
                        hoogteEind = GeefLaagstePunt(ptE1.x + totalLength, looplijnPunten);
                    }
                    else
                    {
                        hoogteBegin = Interpoleer(ptB1.x + totalLength, looplijnPunten);
                        hoogteEind = Interpoleer(ptE1.x + totalLength, looplijnPunten);
                    }

                    DhGePunt ptB2 = ptB1 + new DhGeRichting(0, hoogteBegin, 0);
                    DhGePunt ptE2 = ptE1 + new DhGeRichting(0, hoogteEind, 0);

                    // A segment end is added only when the nearest nosing point is more than 0.1
                    // away from it. With a landing, the added start point is also moved 100 back
                    // along X. A segment without nosing points gets just its two ends.
                    if (ptnen.Count > 0)
                    {
                        if (Math.Abs(ptnen.First().x - ptB1.x) > .1)
                        {
                            // update hoogte punt links
                            if (iBordes != null)
                            {
                                double hoogteBegin2 = GeefLaagstePunt(ptB1.x + totalLength, looplijnPunten);
                                ptB2 = ptB1 + new DhGeRichting(-100, hoogteBegin2, 0);
                            }

                            ptnen.Insert(0, ptB2); // toevoegen
                        }

                        if (Math.Abs(ptnen.Last().x - ptE1.x) > .1)
                        {
                            ptnen.Add(ptE2); // toevoegen
                        }
                    }
                    else
                    {
                        ptnen.Add(ptB2);
                        ptnen.Add(ptE2);
                    }

                    // rechts

                    DhGeTransformatie rechtsTans = new DhGeTransformatie(new DhGeRichting(0, -optrede * 1.5, 0));
                    // The lower edge is built from the profile moved down by 1.5 risers, e.g.
                    // 277.5 for optrede 185, and reversed so the outline can close.
                    var binnenPuntenRechts = (ptnen.Copy() as DhGePunten);
                    binnenPuntenRechts.Transformeer(rechtsTans);
                    DhGePolylijn looplijnLinks = new DhGePolylijn(ptnen);
                    DhGePolylijn LooplijnRechts = new DhGePolylijn(binnenPuntenRechts);
                    LooplijnRechts.DraaiOm();

                    var xStart = ptnen.First().x;
                    var xEind = ptnen.Last();
                    // Cut lines in the local frame: the floor at Y 0, a vertical trapleuningHoogte
                    // before the first point, and a vertical welTredeDp - 15 past the last point.
                    DhGeLijnSegment beginmarge = new DhGeLijnSegment(new DhGePunt(-100, 0, 0), new DhGePunt(1000, 0, 0));
                    DhGeLijnSegment losliggendeMarge = new DhGeLijnSegment(new DhGePunt(-trapleuningHoogte + xStart, 0, 0), new DhGePunt(-trapleuningHoogte + xStart, 100, 0));
                    DhGeLijnSegment eindmarge = new DhGeLijnSegment(new DhGePunt(xEind.x + welTredeDp - 15, 0, 0), new DhGePunt(xEind.x + welTredeDp - 15, Hoogte, 0));

                    DhGePolylijn knipLijnLinks = new DhGePolylijn(binnenPuntenRechts).MaakOffset(-DhGeRichting.ZAs(), 21); //knip lijnen

                    if (i == 0)
                    {
                        inkortenVerlengenBegin(knipLijnLinks, beginmarge);
                    }

                    if (i == puntenTupels.Count - 1)
                    {
                        inkortenVerlengenEind(knipLijnLinks, eindmarge);
                    }

                    DhGePolygoon knipPolyRechts2 = maakKnipPoly(Hoogte, knipLijnLinks);



                    DhGeTransformatie movssRight = new DhGeTransformatie(kpXY);
                    var af = DhGeRichting.ZAs() * boomBreedte * kpXY;
                    movssRight.Verplaats(af);

                    movssRechts.Add(movssRight);

                    knipLijnenRechts.Add(knipPolyRechts2);



                    // The upper edge is offset trapleuningHoogte from the nosing profile. After
                    // the first piece, its points are held at or after the piece's start X, so the
                    // edge does not reach back into the previous piece.
                    DhGePolylijn knipLijnRechts = looplijnLinks.MaakOffset(DhGeRichting.ZAs(), trapleuningHoogte);

                    if (i > 0)
                    {
                        var left = looplijnLinks.GeefStartPunt().x;

                        for (int j = 0; j < knipLijnRechts.PolylijnPunten.Count; j++)
                        {
                            if (knipLijnRechts.PolylijnPunten[j].x < left)
                            {
                                knipLijnRechts.PolylijnPunten[j].x = left;
                            }
                        }
                    }
                    // The lower edge is offset trapleuningBreedte from the lowered, reversed
                    // profile.
                    DhGePolylijn knipLijn2Rechts = LooplijnRechts.MaakOffset(DhGeRichting.ZAs(), trapleuningBreedte);

                    DhGePolygoon linkerBoom = new DhGePolygoon();

                    DhGeLijnSegment Plafond1 = new DhGeLijnSegment(new DhGePunt(0, Hoogte, 0), new DhGePunt(1000, Hoogte, 0));
                    DhGePunt knipPunt = null;
                    DhGePunt knipPunt2 = null;
                    DhGePunt knipPunt3 = null;
                    DhGePunt knipPunt4 = null;
                    // The first piece gets a start face from the floor up to the upper edge, along
                    // the vertical before the first nosing point.
                    if (i == 0)
                    {
                        knipPunt = Geefsnijpunt(losliggendeMarge, beginmarge);
                        knipPunt2 = inkortenVerlengenBegin(knipLijnRechts, losliggendeMarge);
                        linkerBoom.AddLijn(knipPunt, knipPunt2);
                    }

                    // The last piece's upper edge ends at the ceiling line Y = Hoogte, and its
                    // lower edge starts at the vertical past the landing, no higher than Hoogte -
                    // optrede. Other pieces end at a vertical through their last nosing point. For
                    // the buiten stringer, that joint face is shifted boomBreedte further along X
                    // before the corners are projected onto it.
                    if (i == puntenTupels.Count - 1)
                    {
                        knipPunt = inkortenVerlengenEind(knipLijnRechts, Plafond1);
                        linkerBoom.Add(knipLijnRechts);

                        knipPunt2 = Geefsnijpunt(Plafond1, eindmarge);
                        knipPunt3 = inkortenVerlengenBegin(knipLijn2Rechts, eindmarge);
                        if (knipPunt3.y > Hoogte - optrede)
                        {
                            knipPunt3.y = Hoogte - optrede;
                            DhGePunten pnten = knipLijn2Rechts.PolylijnPunten;
                            pnten[0] = knipPunt3;
                            knipLijn2Rechts = new DhGePolylijn(pnten);
                        }

                        linkerBoom.AddLijn(knipPunt, knipPunt2);
                        linkerBoom.AddLijn(knipPunt2, knipPunt3);
                    }
                    else
                    {
                        knipPunt = ptnen.Last();
                        eindmarge = new DhGeLijnSegment(knipPunt, knipPunt + new DhGePunt(0, 1000, 0));
                        knipPunt = inkortenVerlengenEind(knipLijnRechts, eindmarge);
                        knipPunt2 = inkortenVerlengenBegin(knipLijn2Rechts, eindmarge);

                        linkerBoom.Add(knipLijnRechts);
                        DhGeTransformatie ab_00 = new DhGeTransformatie(new DhGePunt(boomBreedte, 0, 0));
                        eindmarge.Transformeer(ab_00);
                        knipPunt3 = eindmarge.Projecteer(knipPunt);
                        knipPunt4 = eindmarge.Projecteer(knipPunt2);
                        linkerBoom.AddLijn(knipPunt, knipPunt3);
                        linkerBoom.AddLijn(knipPunt3, knipPunt4);
                        linkerBoom.AddLijn(knipPunt4, knipPunt2);
                    }

                    // The lower edge ends at the floor on the first piece, or at a vertical
                    // through the first nosing point on later pieces. Repeated consecutive points
                    // are then removed before extrusion.
                    if (i == 0)
                    {
                        knipPunt = inkortenVerlengenEind(knipLijn2Rechts, beginmarge);
                    }
                    else
                    {
                        knipPunt = ptnen[0];
                        losliggendeMarge = new DhGeLijnSegment(knipPunt, knipPunt + new DhGePunt(0, 1000, 0));
                        knipPunt2 = inkortenVerlengenEind(knipLijn2Rechts, losliggendeMarge);
                    }

                    linkerBoom.Add(knipLijn2Rechts);
                    linkerBoom = VerwijderDubbelePunten(linkerBoom);
                    materiaalId = GeefmateriaalId(iBoom, ContainerNaar);
                    // Buiten pieces are extruded by +boomBreedte in the segment frame and binnen
                    // pieces by -boomBreedte, so the two stringers grow in opposite directions.
                    DhGeMassiefElement boomL3D = maakExtrusie3D(linkerBoom, boomBreedte, kpXY, materiaalId, iBoom, "boom");
                    BewerkBoom(boomL3D);
                    ContainerNaar.Model3D.Add(boomL3D);
                    DhGeElement boomL2D5 = maakExtrusie2D5(linkerBoom, boomBreedte, kpXY, materiaalId, iBoom, "boom");
                    ContainerNaar.Model2D5.Add(boomL2D5);



                    // The buiten handrail follows this piece's nosing points and is placed with
                    // this piece's frame.
                    if (buitenLeuningTonen && iBuitenLeuning != null)
                        MaakLeuning(ContainerNaar, ptnen, kpXY, iBuitenLeuning, leuningHoogte, true, false);

                    totalLength += segment.Lengte();
                }
                // Reset before the binnen stringer, so dd counts risers from the bottom again and
                // the profile is unrolled anew.
                puntenTupels.Clear();
                dd = 0;
                totalLength = 0;
                looplijnPunten = new DhGePunten();
                for (int i = 0; i < trapboomBinnen.Segmenten.Count; i++)
                {
                    var segment = trapboomBinnen.Segmenten[i];
                    var richtingVorigSegment = segment.GeefStartRichting().Genormaliseerd();

                    DhGeRichting Normaal3 = DhGeRichting.ZAs();
                    DhGeRichting Normaal4 = richtingVorigSegment.UitProduct(Normaal3);
                    DhGeTransformatie kpA = new DhGeTransformatie(richtingVorigSegment, Normaal3, Normaal4, segment.BeginPunt).Inverteer();


                    DhGePunt ptB2 = null;
                    DhGePunten newPts = new DhGePunten();

                    for (int j = 0; j < tredeVoor2.Count; j++)
                    {
                        var curTrede = tredeVoor2[j];

                        // The binnen stringer uses each front line's end point, which lies on the
                        // binnen line.
                        var ptEind = curTrede.EindPunt;
                        if (segment.PuntOp(ptEind))
                        {
                            double hoogte = optrede * (dd + 1);
                            ptB2 = ptEind * kpA + new DhGeRichting(0, hoogte, 0);

                            newPts.Add(ptB2);
                            looplijnPunten.Add(ptB2 + new DhGePunt(totalLength, 0, 0));

                            dd++;
                        }
                    }

                    totalLength += segment.Lengte();
                    puntenTupels.Add(new Tuple<DhGeSegment, DhGePunten>(segment, newPts));
                }
                totalLength = 0;
                for (int i = 0; i < puntenTupels.Count; i++)
                {
                    Tuple<DhGeSegment, DhGePunten> tupple = puntenTupels[i];
                    DhGeSegment segment = tupple.Item1;
                    DhGePunten ptnen = tupple.Item2;
                    // Unlike the buiten pass, segments without any nosing point are skipped, so no
                    // binnen stringer piece is built for them.
                    if (ptnen.Count == 0)
                        continue;
                    var richtingVorigSegment = segment.GeefStartRichting().Genormaliseerd();
                    DhGeRichting Normaal3 = DhGeRichting.ZAs();
                    DhGeRichting Normaal4 = richtingVorigSegment.UitProduct(Normaal3);
                    var kpXY = new DhGeTransformatie(richtingVorigSegment, Normaal3, Normaal4, segment.BeginPunt);
                    DhGeTransformatie kpXY_Inv = kpXY.Inverteer();

                    DhGePunt ptB1 = segment.BeginPunt * kpXY_Inv;
                    DhGePunt ptE1 = segment.EindPunt * kpXY_Inv;
                    double hoogteBegin = 0;
                    double hoogteEind = 0;
                    if (iBordes != null)
                    {
                        hoogteBegin = GeefLaagstePunt(ptB1.x + totalLength, looplijnPunten);
                        hoogteEind = GeefLaagstePunt(ptE1.x + totalLength, looplijnPunten);
                    }
                    else
                    {
                        hoogteBegin = Interpoleer(ptB1.x + totalLength, looplijnPunten);
                        hoogteEind = Interpoleer(ptE1.x + totalLength, looplijnPunten);
                    }

                    DhGePunt ptB2 = ptB1 + new DhGeRichting(0, hoogteBegin, 0);
                    DhGePunt ptE2 = ptE1 + new DhGeRichting(0, hoogteEind, 0);

                    if (ptnen.Count > 0)
                    {
                        if (Math.Abs(ptnen.First().x - ptB1.x) > .1)
                        {
                            // update hoogte punt links
                            if (iBordes != null)
                            {
                                double hoogteBegin2 = GeefLaagstePunt(ptB1.x + totalLength, looplijnPunten);
                                ptB2 = ptB1 + new DhGeRichting(-100, hoogteBegin2, 0);
                            }

                            ptnen.Insert(0, ptB2); // toevoegen
                        }

                        if (Math.Abs(ptnen.Last().x - ptE1.x) > .1)
                        {
                            ptnen.Add(ptE2); // toevoegen
                        }
                    }
                    else
                    {
                        ptnen.Add(ptB2);
                        ptnen.Add(ptE2);
                    }

                    // rechts

                    DhGeTransformatie rechtsTans = new DhGeTransformatie(new DhGeRichting(0, -optrede * 1.5, 0));
                    var binnenPuntenRechts = (ptnen.Copy() as DhGePunten);
                    binnenPuntenRechts.Transformeer(rechtsTans);
                    DhGePolylijn looplijnLinks = new DhGePolylijn(ptnen);
                    DhGePolylijn LooplijnRechts = new DhGePolylijn(binnenPuntenRechts);
                    LooplijnRechts.DraaiOm();

                    var xStart = ptnen.First().x;
                    var xEind = ptnen.Last();
                    DhGeLijnSegment beginmarge = new DhGeLijnSegment(new DhGePunt(-100, 0, 0), new DhGePunt(1000, 0, 0));
                    DhGeLijnSegment losliggendeMarge = new DhGeLijnSegment(new DhGePunt(-trapleuningHoogte + xStart, 0, 0), new DhGePunt(-trapleuningHoogte + xStart, 100, 0));
                    DhGeLijnSegment eindmarge = new DhGeLijnSegment(new DhGePunt(xEind.x + welTredeDp - 15, 0, 0), new DhGePunt(xEind.x + welTredeDp - 15, Hoogte, 0));

                    DhGePolylijn knipLijnLinks = new DhGePolylijn(binnenPuntenRechts).MaakOffset(-DhGeRichting.ZAs(), 21); //knip lijnen

                    if (i == 0)
                    {
                        inkortenVerlengenBegin(knipLijnLinks, beginmarge);
                    }

                    if (i == puntenTupels.Count - 1)
                    {
                        inkortenVerlengenEind(knipLijnLinks, eindmarge);
                    }

                    DhGePolygoon knipPolyRechts2 = maakKnipPoly(Hoogte, knipLijnLinks);



                    DhGeTransformatie movssRight = new DhGeTransformatie(kpXY);
                    DhGeRichting vv = DhGeRichting.ZAs() * -boomBreedte * kpXY;
                    movssRight.Verplaats(vv);

                    movssLinks.Add(movssRight);
                    knipLijnenLinks.Add(knipPolyRechts2);



                    DhGePolylijn knipLijnRechts = looplijnLinks.MaakOffset(DhGeRichting.ZAs(), trapleuningHoogte);

                    if (i > 0)
                    {
                        var left = looplijnLinks.GeefStartPunt().x;

                        for (int j = 0; j < knipLijnRechts.PolylijnPunten.Count; j++)
                        {
                            if (knipLijnRechts.PolylijnPunten[j].x < left)
                            {
                                knipLijnRechts.PolylijnPunten[j].x = left;
                            }
                        }
                    }
                    DhGePolylijn knipLijn2Rechts = LooplijnRechts.MaakOffset(DhGeRichting.ZAs(), trapleuningBreedte);

                    DhGePolygoon linkerBoom = new DhGePolygoon();

                    DhGeLijnSegment Plafond1 = new DhGeLijnSegment(new DhGePunt(0, Hoogte, 0), new DhGePunt(1000, Hoogte, 0));
                    DhGePunt knipPunt = null;
                    DhGePunt knipPunt2 = null;
                    DhGePunt knipPunt3 = null;
                    DhGePunt knipPunt4 = null;
                    if (i == 0)
                    {
                        knipPunt = Geefsnijpunt(losliggendeMarge, beginmarge);
                        knipPunt2 = inkortenVerlengenBegin(knipLijnRechts, losliggendeMarge);
                        linkerBoom.AddLijn(knipPunt, knipPunt2);
                    }

                    if (i == puntenTupels.Count - 1)
                    {
                        // The binnen last piece rebuilds its end vertical from its own last nosing
                        // point. For middle pieces its joint face gets a zero move, unlike the
                        // buiten side.
                        knipPunt = ptnen.Last();
                        eindmarge = new DhGeLijnSegment(new DhGePunt(knipPunt.x + welTredeDp - 15, 0, 0), new DhGePunt(knipPunt.x + welTredeDp - 15, Hoogte, 0));
                        knipPunt = inkortenVerlengenEind(knipLijnRechts, Plafond1);
                        linkerBoom.Add(knipLijnRechts);

                        knipPunt2 = Geefsnijpunt(Plafond1, eindmarge);
                        knipPunt3 = inkortenVerlengenBegin(knipLijn2Rechts, eindmarge);
                        if (knipPunt3.y > Hoogte - optrede)
                        {
                            knipPunt3.y = Hoogte - optrede;
                            DhGePunten pnten = knipLijn2Rechts.PolylijnPunten;
                            pnten[0] = knipPunt3;
                            knipLijn2Rechts = new DhGePolylijn(pnten);
                        }

                        linkerBoom.AddLijn(knipPunt, knipPunt2);
                        linkerBoom.AddLijn(knipPunt2, knipPunt3);
                    }
                    else
                    {
                        knipPunt = ptnen.Last();

                        eindmarge = new DhGeLijnSegment(knipPunt, knipPunt + new DhGePunt(0, 1000, 0));
                        knipPunt = inkortenVerlengenEind(knipLijnRechts, eindmarge);
                        knipPunt2 = inkortenVerlengenBegin(knipLijn2Rechts, eindmarge);

                        linkerBoom.Add(knipLijnRechts);
                        DhGeTransformatie ab_00 = new DhGeTransformatie(new DhGePunt(0, 0, 0));
                        eindmarge.Transformeer(ab_00);
                        knipPunt3 = eindmarge.Projecteer(knipPunt);
                        knipPunt4 = eindmarge.Projecteer(knipPunt2);
                        linkerBoom.AddLijn(knipPunt, knipPunt3);
                        linkerBoom.AddLijn(knipPunt3, knipPunt4);
                        linkerBoom.AddLijn(knipPunt4, knipPunt2);
                    }

                    if (i == 0)
                    {
                        knipPunt = inkortenVerlengenEind(knipLijn2Rechts, beginmarge);
                    }
                    else
                    {
                        knipPunt = ptnen[0];
                        losliggendeMarge = new DhGeLijnSegment(knipPunt, knipPunt + new DhGePunt(0, 1000, 0));
                        knipPunt2 = inkortenVerlengenEind(knipLijn2Rechts, losliggendeMarge);
                    }

                    linkerBoom.Add(knipLijn2Rechts);
                    linkerBoom = VerwijderDubbelePunten(linkerBoom);

                    DhGeMassiefElement boomR3D = maakExtrusie3D(linkerBoom, -boomBreedte, kpXY, materiaalId, iBoom, "boom");
                    BewerkBoom(boomR3D);
                    ContainerNaar.Model3D.Add(boomR3D);
                    DhGeElement boomR2D5 = maakExtrusie2D5(linkerBoom, -boomBreedte, kpXY, materiaalId, iBoom, "boom");
                    ContainerNaar.Model2D5.Add(boomR2D5);
                    // The binnen handrail is built with rechts false, so its profile is extruded
                    // the other way.
                    if (binnenLeuningTonen && iBinnenLeuning != null)
                        MaakLeuning(ContainerNaar, ptnen, kpXY, iBinnenLeuning, leuningHoogte, false, false);

                    totalLength += segment.Lengte();

                }

                // Posts are made at each arc of the walk line when a post part exists. A depth or
                // width below 1 becomes 114 or 67. A height between 0 and 5 turns posts off, a
                // height from 5 up to Hoogte is used as is, and any other height becomes the full
                // stair height.
                bool steektrapSpilVisible = true;

                if (iSpil != null && steektrapSpilVisible)
                {
                    double spilDiepte = iSpil.GeefEigenschapWaarde<double>(GalreLin.Property.PartDepth);
                    if (spilDiepte < 1) { spilDiepte = 114; }
                    double spilBreedte = iSpil.GeefEigenschapWaarde<double>(GalreLin.Property.PartWidth);
                    if (spilBreedte < 1) { spilBreedte = 67; }
                    double spilHoogte = iSpil.GeefEigenschapWaarde<double>(GalreLin.Property.PartHeight);

                    bool heeftSpil = true;

                    if (spilHoogte > 0 && spilHoogte < 5) { heeftSpil = false; }

                    double spilH = spilHoogte > 0 && spilHoogte < Hoogte ? spilHoogte : Hoogte;



                    if (heeftSpil)
                    {


                        // ptn trails one segment behind, so each post is turned by the X angle of
                        // the start direction of the segment before its arc.
                        DhGeRichting ptn = pl1[0].GeefStartRichting();
                        foreach (var seg in pl1.Segmenten)
                        {
                            DhGeBoogSegment boog = seg as DhGeBoogSegment;
                            if (boog != null)
                            {
                                materiaalId = GeefmateriaalId(iSpil, ContainerNaar);
                                // The post is a rectangle centred on the origin, e.g. 67 by 114
                                // spans X -33.5 to 33.5 and Y -57 to 57. It is moved to the arc
                                // centre, shifted half a stringer thickness along X, then rotated
                                // about that centre.
                                DhGePunt pnt56 = new DhGePunt(spilBreedte * -0.5, spilDiepte * -0.5, 0);
                                DhGePunten kpn = new DhGePunten();
                                kpn.Add(pnt56);
                                kpn.Add(pnt56 + new DhGePunt(0, spilDiepte, 0));
                                kpn.Add(pnt56 + new DhGePunt(spilBreedte, spilDiepte, 0));
                                kpn.Add(pnt56 + new DhGePunt(spilBreedte, 0, 0));
                                DhGePolygoon ppol56 = new DhGePolygoon(kpn);
                                ppol56.Sluit();
                                mov = new DhGeTransformatie(boog.MiddelPunt);
                                mov.Verplaats(new DhGePunt(boomBreedte * 0.5, 0, 0));
                                mov.RoteerZ(ptn.HoekX(), boog.MiddelPunt);
                                // Each post is extruded spilH as both a 3D and a 2.5D element.
                                DhGeMassiefElement spil3D = maakExtrusie3D(ppol56, spilH, mov, materiaalId, iSpil, "spil");
                                BewerkSpil(spil3D);
                                ContainerNaar.Model3D.Add(spil3D);
                                DhGeElement spil2D5 = maakExtrusie2D5(ppol56, spilH, mov, materiaalId, iSpil, "spil");
                                ContainerNaar.Model2D5.Add(spil2D5);
                            }
                            ptn = seg.GeefStartRichting();
                        }
                    }
                }
            }

            // Default stairwell outline: both stringer lines offset by stringer thickness plus
            // Stelruimte, lengthened by welTredeDp - 15, and joined end to end into a closed
            // polygon.
            DhGePolygoon looplijnpoly = new DhGePolygoon();
            DhGePolylijn looplijnEindLeft = trapboomBinnen.MaakOffset(DhGeRichting.ZAs(), boomBreedte + Stelruimte);
            DhGePolylijn looplijnEindRight = trapboomBuiten.MaakOffset(-DhGeRichting.ZAs(), boomBreedte + Stelruimte);
            looplijnEindLeft.Verleng(welTredeDp - 15);
            looplijnEindRight.Verleng(welTredeDp - 15);
            looplijnEindRight.DraaiOm();
            looplijnpoly.Add(looplijnEindLeft);
            looplijnpoly.AddLijn(looplijnEindLeft.GeefEindPunt(), looplijnEindRight.GeefStartPunt());
            looplijnpoly.Add(looplijnEindRight);
            looplijnpoly.Sluit();

            if (iTrapgat != null)
            {
                // Missing hole properties count as 0. That skips both shaped options, so the
                // default outline is used.
                double dikteTrapgat = iTrapgat.GeefEigenschapWaarde<double?>(gu_gatDikte, null) ?? 0;
                double breedteTrapgat = iTrapgat.GeefEigenschapWaarde<double?>(gu_gatBreedte, null) ?? 0;
                double lengteTrapgat = iTrapgat.GeefEigenschapWaarde<double?>(gu_gatLengte, null) ?? 0;


                // Separate offset lines for the hole, built like the default outline so that
                // outline stays unchanged.
                var looplijnEindLeftGat = trapboomBinnen.MaakOffset(DhGeRichting.ZAs(), boomBreedte + Stelruimte);
                var looplijnEindRightGat = trapboomBuiten.MaakOffset(-DhGeRichting.ZAs(), boomBreedte + Stelruimte);
                looplijnEindLeftGat.Verleng(welTredeDp - 15);
                looplijnEindRightGat.Verleng(welTredeDp - 15);


                // With length and width above 5, the opening becomes a rectangle of those sizes.
                // It is anchored at the end of one offset line, the binnen one for right turns and
                // the buiten one otherwise.
                if (lengteTrapgat > 5 && breedteTrapgat > 5)
                {
                    DhGePunt p1;
                    DhGePunt p2;
                    DhGePunt p3;
                    DhGePunt p4;
                    DhGeRichting r1;
                    DhGeRichting r2;



                    if (draairichting != null && draairichting.IndexOf("r", StringComparison.InvariantCultureIgnoreCase) >= 0)
                    {
                        // r1 points from p1 to the end of the other line. r2 is r1 crossed with Z,
                        // or with -Z for left turns. p2, p3 and p4 then follow from the width
                        // along r1 and the length along r2.
                        p1 = looplijnEindLeftGat.GeefEindPunt();
                        r1 = new DhGeRichting(p1, looplijnEindRightGat.GeefEindPunt()).Genormaliseerd();
                        r2 = r1.UitProduct(DhGeRichting.ZAs());
                    }
                    else
                    {
                        p1 = looplijnEindRightGat.GeefEindPunt();
                        r1 = new DhGeRichting(p1, looplijnEindLeftGat.GeefEindPunt()).Genormaliseerd();
                        r2 = r1.UitProduct(-DhGeRichting.ZAs());
                    }

                    p2 = p1 + r1 * breedteTrapgat;
                    p3 = p2 + r2 * lengteTrapgat;
                    p4 = p1 + r2 * lengteTrapgat;

                    DhGePunten kpn = new DhGePunten();
                    kpn.Add(p1);
                    kpn.Add(p2);
                    kpn.Add(p3);
                    kpn.Add(p4);

                    DhGePolygoon ppol56 = new DhGePolygoon(kpn);
                    ppol56.Sluit();

                    looplijnpoly = ppol56;
                }
                else if (dikteTrapgat > 5)
                {
                    // With only a thickness above 5, a height is turned into a run by the slope:
                    // (Hoogte - 2300 - thickness) x going / riser. Example: 2800, 200, 230 and 185
                    // give 300 x 230 / 185 = about 373.
                    double LHng = (Hoogte - 2300 - dikteTrapgat) * aantrede / optrede;
                    double hghtC = 0;

                    // If that run falls inside an arc, it is pulled back to the arc's start minus
                    // Stelruimte. Example: a first straight of 290 followed by an arc turns 373
                    // into 290 - Stelruimte. It stays unchanged when it falls in a straight or
                    // beyond the walk line.
                    foreach (DhGeSegment s in pl1.Segmenten)
                    {
                        double hghtD = hghtC + s.Lengte();
                        if (hghtD < LHng)
                        {
                            hghtC = hghtD;
                        }
                        else
                        {
                            if (s is DhGeBoogSegment)
                            {
                                LHng = hghtC - Stelruimte;//tot de boog met marge
                                break;
                            }
                            break;
                        }
                    }

                    // The first dividing line at that run is used, or a horizontal line at that Y
                    // when the division gives none.
                    var lijnx1 = iBordes == null ? verdeelLoodrecht(pl1, LHng) : verdeelBordes(pl1, LHng);
                    var lijnx = lijnx1.Count > 0
                        ? lijnx1.First()
                        : new DhGeLijnSegment(new DhGePunt(0, LHng, 0), new DhGePunt(1000, LHng, 0));

                    // The right line is reversed so that its start lies at the far end.
                    looplijnEindRightGat.DraaiOm();
                    // The cut points are measured along that line from its start: half the width
                    // plus Stelruimte, shifted by LooplijnOffset with a sign set by the turning
                    // direction. For a right turn with Breedte 900, Stelruimte 10 and offset 100,
                    // that is 360 back and 560 forward.
                    double posTap = Breedte * 0.5 + Stelruimte;

                    double richting = (draairichting != null && draairichting.IndexOf("r", StringComparison.InvariantCultureIgnoreCase) >= 0) ? -1 : 1;

                    double p7tap = posTap + LooplijnOffset * richting;
                    double p8tap = posTap - LooplijnOffset * richting;

                    DhGeRichting lrR = lijnx.GeefStartRichting().Genormaliseerd();

                    DhGePunt ptBv3 = lijnx.BeginPunt - lrR * p7tap;
                    DhGePunt ptVv3 = lijnx.BeginPunt + lrR * p8tap;

                    if (ptBv3 != null && ptVv3 != null)
                    {
                        // Each edge is split at its cut point, and the whole edge is used when the
                        // split returns null. The opening is then rebuilt from the left part, a
                        // joining line and the right edge.
                        var looplijnEindLeftTap = looplijnEindLeftGat.Splits(ptBv3);
                        if (looplijnEindLeftTap == null) looplijnEindLeftTap = looplijnEindLeftGat;

                        var looplijnEindRightTap = looplijnEindRightGat.Splits(ptVv3);
                        if (looplijnEindRightTap == null) looplijnEindRightTap = looplijnEindRightGat;

                        if (looplijnEindLeftTap != null && looplijnEindRightTap != null)
                        {
                            var looplijnpolyHelling = new DhGePolygoon();
                            looplijnpolyHelling.Add(looplijnEindLeftTap);
                            looplijnpolyHelling.AddLijn(looplijnEindLeftTap.GeefEindPunt(), looplijnEindRightGat.GeefStartPunt());
                            looplijnpolyHelling.Add(looplijnEindRightGat);
                            looplijnpolyHelling.Sluit();

                            looplijnpoly = looplijnpolyHelling;
                        }
                    }
                }
            }
            // The chosen outline, default or shaped, is added to the container as the opening.
            VoegGatToe(ContainerNaar, looplijnpoly);


            // dihLoop and opg turn the height Opgang into a run along the walk line. Example:
            // riser 185, going 230, WelMaat 20, no riser plate, trapleuningBreedte 20. Then
            // dihLoop = 185/230 x 20 + 20 = 36.1 and opg = 1536.1 x 230 / 185 = about 1910.
            double dihLoop = (optrede / aantrede * (WelMaat + bordesPlaatDikte) + trapleuningBreedte);

            double opg = (Opgang + dihLoop) * aantrede / optrede;

            // The first dividing line at that run becomes opgangLijn, or a horizontal line at Y =
            // Opgang when none is found.
            var looplijnDelen = iBordes == null ? verdeelLoodrecht(pl1, opg) : verdeelBordes(pl1, opg);
            DhGeLijnSegment opgangLijn = looplijnDelen.Count > 0
                ? looplijnDelen.First()
                : new DhGeLijnSegment(new DhGePunt(0, Opgang, 0), new DhGePunt(1000, Opgang, 0));

            // The space outline runs along the binnen edge offset by the stringer thickness,
            // crosses to the piece split off the reversed buiten edge at the cut line, and closes.
            // It is built, and the space added, only when the cut line meets both edges.
            DhGePolylijn ruimteRandLinks = trapboomBinnen.MaakOffset(DhGeRichting.ZAs(), boomBreedte);
            DhGePolylijn ruimteRandRechts = trapboomBuiten.MaakOffset(-DhGeRichting.ZAs(), boomBreedte);

            ruimteRandRechts.DraaiOm();


            DhGePunt ptLf = Geefsnijpunt2(ruimteRandLinks, opgangLijn, out _);
            DhGePunt ptRf = Geefsnijpunt2(ruimteRandRechts, opgangLijn, out _);

            bool ptLf_OK = ptLf != null;
            bool ptRf_OK = ptRf != null;

            DhGePolygoon kbn = new DhGePolygoon();

            if (ptLf_OK && ptRf_OK)
            {
                ruimteRandLinks.Splits(ptLf);
                DhGePolylijn vkPa064 = ruimteRandRechts.Splits(ptRf);
                kbn.Add(ruimteRandLinks);

                kbn.AddLijn(ruimteRandLinks.GeefEindPunt(), vkPa064.GeefStartPunt());


                kbn.Add(vkPa064);

                kbn.Sluit();
            }


            DhGePunt basisPt = new DhGePunt();

            // Sneden aanmaken
            DhGeBoundingBox bb1c2 = ContainerNaar.Model3D.BoundingBox;

            // Section planes are placed from the bounding box of Model3D, so every 3D part must be
            // added before this point.
            SnedeType zichtR_bz = SnedeType.LinkerAanzicht;

            // The left view plane lies 1000 before the model's lowest Y and faces -Y.
            DhGeBasisVlakPlat bvP_bz = new DhGeBasisVlakPlat(new DhGeRichting(0, -1, 0), basisPt + new DhGePunt(0, bb1c2.YMin - 1000, 0));

            DhGe2DModel Sn2 = MaakSnede(ContainerNaar.Model3D, bvP_bz, zichtR_bz, "MA");


            if (Sn2 != null)
            {
                ContainerNaar.Snedes.Add(Sn2);
            }

            SnedeType zichtO_en = SnedeType.OnderAanzicht;

            // The bottom view plane lies above the stair at Hoogte + leuningHoogte + 100, e.g.
            // 2800 + 900 + 100 = 3800. The opening's corners are added to it as snap points.
            DhGeBasisVlakPlat bvP_en = new DhGeBasisVlakPlat(new DhGeRichting(0, 0, 1), basisPt + new DhGePunt(0, 0, Hoogte + leuningHoogte + 100));

            DhGe2DModel snOnder = MaakSnede(ContainerNaar.Model3D, bvP_en, zichtO_en, "MA");

            DhGeSchaalSet schaal_S1 = new DhGeSchaalSet(true);

            DhGePunten kn = looplijnpoly.PolylijnPunten;

            for (int i = 0; i < kn.Count; i++)
            {
                DhGeAanklikPunt pkt = new DhGeAanklikPunt(kn[i], schaal_S1);

                snOnder.Add(pkt);
            }

            if (snOnder != null)
            {
                ContainerNaar.Snedes.Add(snOnder);
            }

            // The full walk line, plus an arrow at its end turned to the last segment's end
            // direction.
            DhGe1DElement storyLineElement2 = new DhGe1DElement(pl1);

            // Zero height info, a full scale set and layer 0.7 match the arrow's settings in
            // LooplijnPijlPunt.
            storyLineElement2.HoogteInfo = new DhGeHoogteInfo(0, 0);

            storyLineElement2.StijlObjectId = TredeVoorlijn.ObjectId;

            storyLineElement2.SchaalSet = new DhGeSchaalSet(true);
            storyLineElement2.Laag = new DhGeLaag("0.7");

            snOnder.Add(storyLineElement2);

            double hoek = pl1.Segmenten.Last().GeefEindRichting().HoekX();
            DhGePunt b1 = pl1.GeefEindPunt();
            DhGe1DElement pijlOnder = LooplijnPijlPunt(TredeVoorlijn, hoek, b1);

            snOnder.Add(pijlOnder);

            // Dashed front lines, one per riser built, added to the bottom view.
            foreach (DhGeSegment lp in tredeVoor)
            {
                DhGe1DElement storyLineElement3 = new DhGe1DElement(new DhGePolylijn(lp));

                storyLineElement3.HoogteInfo = new DhGeHoogteInfo(0, 0);

                storyLineElement3.StijlObjectId = leuningSnedeLijn.ObjectId;

                storyLineElement3.SchaalSet = new DhGeSchaalSet(true);

                snOnder.Add(storyLineElement3);

            }

            SnedeType zichtO_bb44 = SnedeType.AchterAanzicht;

            // The back and right view planes lie 100 beyond the model's lowest and highest X.
            DhGeBasisVlakPlat bvP_bb444 = new DhGeBasisVlakPlat(new DhGeRichting(-1, 0, 0), basisPt + new DhGePunt(bb1c2.XMin - 100, 0, 0));

            DhGe2DModel SnB44444 = MaakSnede(ContainerNaar.Model3D, bvP_bb444, zichtO_bb44, "MA");


            if (SnB44444 != null)
            {
                ContainerNaar.Snedes.Add(SnB44444);
            }

            SnedeType zichtO_bb = SnedeType.RechterAanzicht;

            DhGeBasisVlakPlat bvP_bb = new DhGeBasisVlakPlat(new DhGeRichting(1, 0, 0), basisPt + new DhGePunt(bb1c2.XMax + 100, 0, 0));

            DhGe2DModel SnB44 = MaakSnede(ContainerNaar.Model3D, bvP_bb, zichtO_bb, "MA");


            if (SnB44 != null)
            {
                ContainerNaar.Snedes.Add(SnB44);
            }

            SnedeType zichtO_cb = SnedeType.BovenAanzicht;

            // The top view cuts at height 1500. It shows the opening's snap points, the walk line
            // up to opgangLijn with its arrow, and the front lines up to that height.
            DhGeBasisVlakPlat bvP_cb = new DhGeBasisVlakPlat(new DhGeRichting(0, 0, 1), basisPt + new DhGePunt(0, 0, 1500));

            DhGe2DModel SnBoven = MaakSnede(ContainerNaar.Model3D, bvP_cb, zichtO_cb, "MA");

            if (SnBoven != null)
            {
                DhGeSchaalSet schaal_S3 = new DhGeSchaalSet(true);
                DhGePunten kn3 = looplijnpoly.PolylijnPunten;

                for (int i = 0; i < kn3.Count; i++)
                {
                    DhGeAanklikPunt pkt3 = new DhGeAanklikPunt(kn3[i], schaal_S3);

                    SnBoven.Add(pkt3);
                }

                ContainerNaar.Snedes.Add(SnBoven);

                // The walk line is copied, so pl1 stays whole in the bottom view when the copy is
                // split.
                DhGePolylijn onderLp1 = pl1.Copy() as DhGePolylijn;

                DhGePunt pt = Geefsnijpunt2(onderLp1, opgangLijn, out int ix);

                if (pt != null)
                    onderLp1.Splits(pt);

                DhGe1DElement bovenLooplijnElement = new DhGe1DElement(onderLp1);

                bovenLooplijnElement.HoogteInfo = new DhGeHoogteInfo(0, 0);

                bovenLooplijnElement.StijlObjectId = TredeVoorlijn.ObjectId;

                bovenLooplijnElement.SchaalSet = new DhGeSchaalSet(true);

                SnBoven.Add(bovenLooplijnElement);

                double hoekBoven = onderLp1.Segmenten.Last().GeefEindRichting().HoekX();
                DhGePunt eindBoven = onderLp1.GeefEindPunt();

                DhGe1DElement Th101 = LooplijnPijlPunt(TredeVoorlijn, hoekBoven, eindBoven);

                SnBoven.Add(Th101);


                for (int i = 0; i < tredeVoor.Count; i++)
                {
                    DhGeSegment tredeLijn = tredeVoor[i];

                    if (i * optrede > 1500)
                    {
                        break;
                    }

                    DhGe1DElement tredeLijnElement = new DhGe1DElement(new DhGePolylijn(tredeLijn));

                    tredeLijnElement.HoogteInfo = new DhGeHoogteInfo(0, 0);

                    tredeLijnElement.StijlObjectId = leuningSnedeLijn.ObjectId;

                    tredeLijnElement.SchaalSet = new DhGeSchaalSet(true);

                    SnBoven.Add(tredeLijnElement);

                }
            }

            // The space is half of Opgang high, and its name includes Opgang, e.g. Ruimte<1500.
            if (ptLf_OK && ptRf_OK)
            {
                VoegRuimteToe(gu_geometrie_1, kbn, Opgang * 0.5, string.Format("Ruimte<{0}", Opgang), null);
            }

            maakvormvast(ContainerNaar);
            return ContainerNaar;
        }

        /// <summary>
        /// Builds the landing tread as a strip from the last front line to that line offset
        /// welDiepte along zas, extruded TredeDikte at the mov passed in. The landing's height
        /// therefore depends on how far the caller has raised that transform. An empty tredeVoor
        /// makes Last() throw.
        /// </summary>
        private void MaakWeltrede(DhGeGeometrie ContainerNaar, double welDiepte, DhGeTransformatie mov, DhGeRichting zas, List<DhGeLijnSegment> tredeVoor)
        {
            DhGeObjectId materiaalId = this.GeefmateriaalId(this.iWeltrede, ContainerNaar);
            var seg1 = tredeVoor.Last();

            DhGeSegment segBoog = seg1.MaakOffset(zas, welDiepte);
            DhGePunten pnl4D = new DhGePunten();
            pnl4D.Add(seg1.BeginPunt); pnl4D.Add(seg1.EindPunt); pnl4D.Add(segBoog.EindPunt); pnl4D.Add(segBoog.BeginPunt);
            DhGePolygoon pl3D = new DhGePolygoon(pnl4D); pl3D.Sluit();

            DhGeMassiefElement wel3D = maakExtrusie3D(pl3D, this.TredeDikte, mov, materiaalId, this.iWeltrede, "weltrede");
            this.BewerkTrede(wel3D);
            ContainerNaar.Model3D.Add(wel3D);
            DhGeElement wel2D5 = this.maakExtrusie2D5(pl3D, this.TredeDikte, mov, materiaalId, this.iWeltrede, "weltrede");
            ContainerNaar.Model2D5.Add(wel2D5);
        }

        /// <summary>
        /// Rebuilds the polygon keeping a point only when it differs from the last kept point, then
        /// closes it. Example: A, A, B, B, A becomes A, B, A.
        /// </summary>
        private DhGePolygoon VerwijderDubbelePunten(DhGePolygoon polygon)
        {
            DhGePunt prev = polygon.PolylijnPunten[0];
            DhGePunten pnts = new DhGePunten
            {
                prev
            };
            for (int i = 1; i < polygon.PolylijnPunten.Count; ++i)
            {
                DhGePunt next = polygon.PolylijnPunten[i];
                if (!prev.Equals(next))
                {
                    pnts.Add(next);
                    prev = next;
                }
            }

            var result = new DhGePolygoon(pnts);
            result.Sluit();


            return result;
        }

        private DhGePolygoon VerwijdernulSegmenten(DhGePolygoon polygon)
        {

            DhGePolygoon result = new DhGePolygoon();
            for (int i = 1; i < polygon.Segmenten.Count; ++i)
            {
                var seg = polygon.Segmenten[i];
                if (seg.Lengte() >= 0.000001) // kijken of 0 kan., maar heeft soms wel invloed.
                    result.Add(seg);
            }

            result.Sluit();

            return result;

        }

        private static DhGePolygoon VerwijderDubbelePunten(
            DhGePunten pts)
        {

            DhGePunt prev = pts[0];
            DhGePunten pnts = new DhGePunten
            {
                prev
            };
            for (int i = 1; i < pts.Count; ++i)
            {
                DhGePunt next = pts[i];
                if (!prev.Equals(next))
                {
                    pnts.Add(next);
                    prev = next;
                }
            }
            var r = new DhGePolygoon(pnts);
            r.Sluit();


            return r;

        }

        /// <summary>
        /// Absolute ratio of the larger of radius and walk-line position to the width. Math.Max
        /// compares signed values, so radius 550, position -350 and width 900 give 550 / 900 =
        /// about 0.61.
        /// </summary>
        private static double factor(double breedte, double rad, double poslooplijn)
        {
            return Math.Abs(Math.Max(rad, poslooplijn) / breedte);
        }

        private static void MaakKnipVolume1(DhGeGeometrie ContainerNaar, List<DhGePolygoon> knipLijnenLinks, List<DhGePolygoon> knipLijnenRechts, List<DhGeTransformatie> transKnipL, List<DhGeTransformatie> transKnipR)
        {
            DhGeMassiefElement MassiefElement2 = null;

            if (knipLijnenLinks.Count == knipLijnenRechts.Count)
            {
                for (int i = 0; i < knipLijnenLinks.Count; i++)
                {
                    DhGePolygoon kL = knipLijnenLinks[i];
                    DhGePolygoon kR = knipLijnenRechts[i];

                    DhGePunt startpnt = kL.GeefStartPunt();
                    DhGePunt hRichting = kR.GeefStartPunt() - startpnt;

                    DhGeTransformatie kpL = new DhGeTransformatie(startpnt) * transKnipL[i];
                    DhGePunt l1 = transKnipL[i].GeefKolommen()[3];
                    DhGePunt l2 = transKnipR[i].GeefKolommen()[3];
                    DhGePunt hkl = l1 - l2;
                    string snam = "knipvolume";

                    DhGeBlend Knipvol2 = new DhGeBlend(kL, kR, hkl.y, kpL, new DhGeTransformatie(new DhGePunt(hkl.x + hRichting.x, 0, 0)), new DhGeTransformatie());

                    MassiefElement2 = new DhGeMassiefElement()
                    {
                        Vorm = Knipvol2
                    };
                    MassiefElement2.MateriaalOverschrijven = true;
                    MassiefElement2.SchaalSet = new DhGeSchaalSet(true);
                    MassiefElement2.Laag = new DhGeLaag(snam);

                    if (snam != null)
                    {
                        MassiefElement2.ZetInfo("trap", snam);
                    }
                    ContainerNaar.Model3D.Add(MassiefElement2);

                }
            }
        }

        private static void MaakKnipVolume(DhGeGeometrie ContainerNaar, List<DhGePolygoon> knipLijnenLinks, List<DhGePolygoon> knipLijnenRechts, List<DhGeTransformatie> transKnipL, List<DhGeTransformatie> transKnipR)
        {
            DhGeMassiefElement MassiefElement2 = null;

            int a1 = knipLijnenLinks.Count;
            int a2 = knipLijnenRechts.Count;
            int aantal = Math.Min(a1, a2);
            int a = 0;

            for (int i = 0; i < aantal; i++)
            {
                DhGePolygoon kL = knipLijnenLinks[i];
                DhGeTransformatie kpL = transKnipL[i];

                var posL = kpL.GeefKolommen();

                for (int j = a; j < knipLijnenRechts.Count; j++)
                {
                    var posR = transKnipR[j].GeefKolommen();
                    if (posL[0].Equals(posR[0]) && posL[1].Equals(posR[1]) && posL[2].Equals(posR[2]) && knipLijnenRechts[j].Segmenten.Count != 4)
                    {

                        a = j;
                        break;
                    }



                }

                string snam = "knipvolume";

                DhGePolygoon kR = knipLijnenRechts[a];
                DhGeTransformatie kpR = transKnipR[a];
                DhGePunt startpnt = kL.GeefStartPunt();
                DhGePunt startpnt2 = kR.GeefStartPunt();
                DhGePunt l1 = startpnt * kpL;
                DhGePunt l2 = startpnt2 * kpR;

                var rtchtU = DhGeRichting.XAs() * kpL;
                var rtchtH = DhGeRichting.ZAs() * kpL;
                DhGeRichting m = new DhGeRichting(l2 - l1);

                var bU = rtchtU.InProduct(m);
                var bW = rtchtH.InProduct(m);

                var kp = new DhGeTransformatie(startpnt) * kpL;



                DhGeBlend Knipvol2 = new DhGeBlend(kL, kR, Math.Abs(bW), kp, new DhGeTransformatie(new DhGePunt(bU, 0, 0)), new DhGeTransformatie());

                MassiefElement2 = new DhGeMassiefElement()
                {
                    Vorm = Knipvol2
                };
                MassiefElement2.MateriaalOverschrijven = true;
                MassiefElement2.SchaalSet = new DhGeSchaalSet(true);
                MassiefElement2.Laag = new DhGeLaag(snam);

                if (snam != null)
                {
                    MassiefElement2.ZetInfo("trap", snam);
                }
                ContainerNaar.Model3D.Add(MassiefElement2);

                ++a;

            }
        }

        /// <summary>
        /// Closes a cut line upward: from its end vertically to Y = hoogte, across at that height
        /// to above its start, then down to the start.
        /// </summary>
        private DhGePolygoon maakKnipPoly(double hoogte, DhGePolylijn knipwanden)
        {
            DhGePunt startpunt = knipwanden.GeefStartPunt();
            DhGePunt eindpunt = knipwanden.GeefEindPunt();
            DhGePunt startpuntP = new DhGePunt(startpunt.x, hoogte, 0);
            DhGePunt eindpuntP = new DhGePunt(eindpunt.x, hoogte, 0);
            DhGePolygoon knipPoly = new DhGePolygoon();
            knipPoly.Add(knipwanden);
            knipPoly.Add(new DhGeLijnSegment(eindpunt, eindpuntP));
            knipPoly.Add(new DhGeLijnSegment(eindpuntP, startpuntP));
            knipPoly.Add(new DhGeLijnSegment(startpuntP, startpunt));
            knipPoly.Sluit();
            return knipPoly;
        }

        /// <summary>
        /// Arrow head as a closed triangle with its tip at the origin and its back corners 150
        /// behind and 60 to each side. It is rotated by rotHoek and moved to punt, so the tip lands
        /// on punt pointing along the given angle.
        /// </summary>
        private DhGe1DElement LooplijnPijlPunt(DhGeTekenStijl tekenStijl, double rotHoek, DhGePunt punt)
        {
            DhGePunten pnts = new DhGePunten();
            pnts.Add(new DhGePunt(0, 0, 0));
            pnts.Add(new DhGePunt(-150, 60, 0));
            pnts.Add(new DhGePunt(-150, -60, 0));
            pnts.Add(new DhGePunt(0, 0, 0));
            DhGe1DElement el1 = new DhGe1DElement(new DhGePolylijn(new DhGePolylijn(pnts)));
            el1.HoogteInfo = new DhGeHoogteInfo(0, 0);
            el1.StijlObjectId = tekenStijl.ObjectId;
            el1.SchaalSet = new DhGeSchaalSet(true);
            el1.Laag = new DhGeLaag("0.7");

            DhGeTransformatie trans = new DhGeTransformatie();
            trans.RoteerZ(rotHoek); trans.Verplaats(punt);

            el1.Transformeer(trans);
            return el1;
        }

        /// <summary>
        /// Moves the start of the polyline's first segment to where it crosses lijn, which shortens
        /// or lengthens it. The segment is removed and reinserted to apply the change. Returns that
        /// point, or null with the polyline unchanged when no crossing is found.
        /// </summary>
        private DhGePunt inkortenVerlengenBegin(DhGePolylijn plba, DhGeLijnSegment lijn)
        {
            DhGeSegment begin123 = plba.Segmenten.First();
            DhGePunt pntB1 = Geefsnijpunt(begin123, lijn);

            if (pntB1 != null)
            {
                plba.Remove(0);
                begin123.BeginPunt = pntB1;
                plba.Insert(0, begin123);
            }

            return pntB1;
        }

        /// <summary>
        /// Moves the end of the last segment to where the whole polyline crosses lijn, raising a
        /// negative Y to 0 so the point never drops below floor level. Returns null, changing
        /// nothing, when there is no crossing.
        /// </summary>
        private DhGePunt inkortenVerlengenEind(DhGePolylijn plba, DhGeLijnSegment lijn)
        {
            DhGePunt pntB1 = Geefsnijpunt(plba, lijn);

            if (pntB1 == null)
            {
                return null;
            }

            if (pntB1.y < 0)
            {
                pntB1.y = 0;
            }

            DhGeSegment pl = plba.Segmenten.Last();

            plba.RemoveLast();
            pl.EindPunt = pntB1;
            plba.Add(pl);

            return pntB1;
        }

        private DhGePunt inkortenVerlengenEind2(DhGePolylijn plbv, DhGePolygoon pboom, DhGeLijnSegment lijnAchter)
        {

            DhGePunt pntV1 = Geefsnijpunt(plbv, lijnAchter);

            DhGeSegment plpv = pboom.Segmenten.Last();

            pboom.Segmenten.Remove(plpv);
            plpv.EindPunt = pntV1;

            pboom.Add(plpv);

            return pntV1;
        }


        #region BewerkModellen

        /// <summary>
        /// wijzigingen aanbrengen in boommodel voor zichtbaarheid
        /// </summary>
        private void BewerkBoom(DhGeMassiefElement boom3D)
        {
            // Tags the element under the key trap with its kind. Each Bewerk method below does the
            // same with its own value.
            boom3D.ZetInfo("trap", "boom");
        }

        /// <summary>
        /// wijzigingen aanbrengen in leuningmodel voor zichtbaarheid
        /// </summary>
        private void BewerkLeuning(DhGeMassiefElement leuning3D)
        {
            leuning3D.ZetInfo("trap", "Leuning");
        }

        /// <summary>
        /// wijzigingen aanbrengen in tredemodel voor zichtbaarheid
        /// </summary>
        private void BewerkTrede(DhGeMassiefElement trede3D)
        {
            trede3D.ZetInfo("trap", "trede");
        }

        /// <summary>
        /// wijzigingen aanbrengen in weltredemodel voor zichtbaarheid
        /// </summary>
        private void BewerkWelTrede(DhGeMassiefElement wel3D)
        {
            wel3D.ZetInfo("trap", "weltrede");
        }

        /// <summary>
        /// wijzigingen aanbrengen in stootbordmodel voor zichtbaarheid
        /// </summary>
        private void BewerkStootbord(DhGeMassiefElement stootbord3D)
        {
            stootbord3D.ZetInfo("trap", "stootbord");
        }

        /// <summary>
        /// wijzigingen aanbrengen in spilmodel voor zichtbaarheid
        /// </summary>
        private void BewerkSpil(DhGeMassiefElement spil3D)
        {
            spil3D.ZetInfo("trap", "spil");
        }

        #endregion BewerkModellen

        protected void MaakLeuning(DhGeGeometrie ContainerNaar, DhGePunten ptb, DhGeTransformatie mov, DhInstantie inst, double hoogte, bool rechts = true, bool spijlen = false)
        {
            // rechts sets the extrusion sign: +thickness for true, -thickness for false. A missing
            // part thickness becomes 0.
            double richting = rechts ? 1 : -1;
            DhGeObjectId materiaalIdBT = this.GeefmateriaalId(inst, ContainerNaar);
            var materialThickness = inst.GeefEigenschapWaarde<double>(GalreLin.Property.PartThickness, 0);

            DhGePunt epnt = new DhGePunt(0, 0, 0);

            double ltl2 = materialThickness;
            double wdl2 = materialThickness * 2;
            DhGePunten plLt4 = new DhGePunten
            {
                epnt,
                epnt + new DhGePunt(0, wdl2, 0),
                epnt + new DhGePunt(ltl2, wdl2, 0),
                epnt + new DhGePunt(ltl2, 0, 0)
            };

            new DhGePolygoon(plLt4).Sluit();

            // The transform is moved hoogte along Z before extrusion, so the rail sits that far
            // above the points.
            mov.Verplaats(new DhGePunt(0, 0, hoogte));
            DhGePolylijn looplL = new DhGePolylijn(ptb);
            // The upper edge is the point line offset by twice the thickness, reversed and joined
            // to the lower line to close a band, e.g. 40 high for a thickness of 20.
            DhGePolylijn linkLijnBl = looplL.MaakOffset(DhGeRichting.ZAs(), wdl2);
            linkLijnBl.DraaiOm();
            DhGePolygoon pboom = new DhGePolygoon();
            pboom.Add(looplL);
            pboom.AddLijn(looplL.GeefEindPunt(), linkLijnBl.GeefStartPunt());
            pboom.Add(linkLijnBl);
            pboom.Sluit();
            DhGeMassiefElement lbj3D = maakExtrusie3D(pboom, ltl2 * richting, mov, materiaalIdBT, inst, "leuning");
            BewerkLeuning(lbj3D);
            ContainerNaar.Model3D.Add(lbj3D);

            //spijlen
            if (spijlen)
            {
                double spijlwidth = 20;
                double spijldepth = 20;

                mov.Verplaats(new DhGePunt((materialThickness - spijldepth) * 0.5 * (richting), 0, 0));
                for (int j = 0; j < ptb.Count; j++)
                {
                    var pnt = ptb[j];
                    DhGeLijnSegment spijlwegb = new DhGeLijnSegment(
                        pnt,
                        pnt + new DhGePunt(0, -hoogte - wdl2, 0));
                    DhGeSegment spijlwegb1 = spijlwegb.MaakOffset(new DhGeRichting(0, 0, 1), spijlwidth * 0.5);
                    DhGeSegment spijlwegb2 = spijlwegb.MaakOffset(new DhGeRichting(0, 0, 1), spijlwidth * -0.5);
                    spijlwegb2.DraaiOm();
                    DhGePolygoon spijlpl3D = new DhGePolygoon();
                    spijlpl3D.Add(spijlwegb1);
                    spijlpl3D.AddLijn(spijlwegb1.EindPunt, spijlwegb2.BeginPunt);
                    spijlpl3D.Add(spijlwegb2);
                    spijlpl3D.Sluit();

                    DhGeMassiefElement spijl3D = maakExtrusie3D(spijlpl3D, 20, mov, materiaalIdBT, inst, "spijl");


                    BewerkLeuning(spijl3D);
                    ContainerNaar.Model3D.Add(spijl3D);
                    DhGeElement spijl2D5 = maakExtrusie2D5(spijlpl3D, 20, mov, materiaalIdBT, inst, "spijl");
                    ContainerNaar.Model2D5.Add(spijl2D5);
                }
            }
        }

        /// <summary>
        /// In deze methode wordt de boom gemaakt.
        /// Ptb linkerlijn punten
        /// Pto rechterlijn punten
        /// </summary>
        protected void MaakTrapBoom(
            DhGeGeometrie ContainerNaar,
            DhGePunten ptb,
            DhGePunten pto,
            double offset,
            double welDiepte)
        {
            // ptb holds the upper points and pto the lower points of one stringer, in a frame with
            // X along the run and Y up. Both property reads fall back to 20 and set the offsets of
            // the top and bottom edges.
            double thick = iBoom.GeefEigenschapWaarde<double>(GalreLin.Property.PartThickness);
            double al = iBoom.GeefEigenschapWaarde<double?>(new Guid("0bf40868-5c3f-466e-8b2d-4e5745d47624"), null) ?? 20;
            double dif = iBoom.GeefEigenschapWaarde<double?>(new Guid("0bf40868-5c3f-466e-8b2d-4e5745d47624"), null) ?? 20;
            DhGeObjectId materiaalIdBT = this.GeefmateriaalId(iBoom, ContainerNaar);

            DhGePolylijn linkerLijn = new DhGePolylijn(ptb);
            DhGePolylijn rechterLijn = new DhGePolylijn(pto);

            DhGePolylijn linkLijnBoven =
                linkerLijn.MaakOffset
                (DhGeRichting.ZAs()
                , al);

            DhGePunt startLinkerLijn = linkerLijn.GeefStartPunt();
            // Offset points before the first point's X are moved to it, so the top edge does not
            // reach back past the first nosing.
            for (int i = 0; i < linkLijnBoven.PolylijnPunten.Count; i++)
            {
                DhGePunt pop = linkLijnBoven.PolylijnPunten[i];

                if (pop.x < startLinkerLijn.x)
                {
                    pop.x = startLinkerLijn.x;
                }
            }

            // The lower line is reversed so the outline can run forward along the top and back
            // along the bottom.
            rechterLijn.DraaiOm();

            DhGePolylijn recLijnBoven = rechterLijn.MaakOffset(DhGeRichting.ZAs(), dif);
            double start1 = ptb.First().x;
            double eind1 = ptb.Last().x;
            // Cut lines: a vertical al before the first point, the floor at Y 0, the ceiling at Y
            // Hoogte, and a vertical welDiepte - 15 past the last point.
            var beginVerticaal = new DhGeLijnSegment(new DhGePunt(-al + start1, 0, 0), new DhGePunt(-al + start1, 100, 0));
            var mLb2 = new DhGeLijnSegment(new DhGePunt(-100, 0, 0), new DhGePunt(1000, 0, 0));

            var bL2 = new DhGeLijnSegment(
                                          new DhGePunt(0, Hoogte, 0),
                                          new DhGePunt(1000, Hoogte, 0));
            var bR2 = new DhGeLijnSegment(
                                          new DhGePunt(eind1 + welDiepte - 15, 0, 0),
                                          new DhGePunt(eind1 + welDiepte - 15, Hoogte, 0));

            // When cutting the whole offset line yields no point, only its first segment is cut
            // instead.
            var ptSB1 = linkLijnBoven.SnijOneindig(beginVerticaal);
            if (ptSB1.Count == 0)
            {
                ptSB1 = linkLijnBoven.Segmenten[0].SnijOneindig(beginVerticaal);
            }

            var ptsB2 = linkLijnBoven.SnijOneindig(bL2);

            if (ptsB2.Count == 0)
            {
                ptsB2 = linkLijnBoven.Segmenten[0].SnijOneindig(bL2);
            }


            var ptEi1 = recLijnBoven.SnijOneindig(bR2);
            if (ptEi1.Count == 0)
            {
                ptEi1 = recLijnBoven.Segmenten[0].SnijOneindig(bR2);
            }

            var ptEe = recLijnBoven.SnijOneindig(mLb2);

            if (ptEe.Count == 0)
            {
                ptEe = recLijnBoven.Segmenten[0].SnijOneindig(mLb2);
            }

            var pntenbB2 = bL2.SnijOneindig(bR2);
            var ptBb2 = beginVerticaal.SnijOneindig(mLb2)[0];

            var ptBt2 = ptSB1[0];
            var ptVb2 = ptsB2[0];
            var ptVt2 = ptEi1[0];
            var ptEb2 = pntenbB2[0];
            var ptEt2 = ptEe[0];


            // Outline order: floor corner at the start, the start cut on the top edge, the top
            // edge, the ceiling cut, the ceiling-end corner, the end cut on the bottom edge, the
            // bottom edge, and the floor cut of the bottom edge.
            var plg2 = new DhGePunten();
            plg2.Add(ptBb2);
            plg2.Add(ptBt2);

            plg2.AddRange(linkLijnBoven.PolylijnPunten);

            plg2.Add(ptVb2);
            plg2.Add(ptEb2);
            plg2.Add(ptVt2);
            plg2.AddRange(recLijnBoven.PolylijnPunten);
            plg2.Add(ptEt2);


            DhGePolylijn pl0_1 = new DhGePolylijn(plg2);

            pl0_1.Sluit();
            DhGePolygoon pboom = new DhGePolygoon(pl0_1);

            // Stands the profile upright with a quarter turn about X and then about Z, and moves
            // it by offset along X to its side of the stair.
            DhGeTransformatie mov9 = new DhGeTransformatie();

            mov9.RoteerX(Math.PI * 0.5);
            mov9.RoteerZ(Math.PI * 0.5);
            mov9.Verplaats(new DhGePunt(offset, 0, 0));

            // boom
            DhGeMassiefElement boom3D = maakExtrusie3D(pboom, thick, mov9, materiaalIdBT, iBoom, "boom");
            BewerkBoom(boom3D);
            ContainerNaar.Model3D.Add(boom3D);

            DhGeElement boom2D5 = maakExtrusie2D5(pboom, thick, mov9, materiaalIdBT, iBoom, null);
            ContainerNaar.Model2D5.Add(boom2D5);
        }
    }
}
