/*
 * Computes the corner points of a box-shaped structure set on a sloping roof plane: its side
 * walls, front frame and window opening, the faces and ridge of a pitched roof on top, the boards
 * along its edges, and the opening it cuts in the underlying roof.
 * BerekenAlleBenodigdePuntenVoorZadeldak fills the wall, frame and gutter-height points first. It
 * then calls BepaalExtrapPuntenZadeldak, which reads those gutter points, has a roof calculator
 * generate the faces and derives the remaining points from them. Results go into the m_Punten
 * fields shared by the partial class, and the early returns leave m_PuntenZadelDak.Dakvlakken
 * null, which the caller checks.
 */
using Stramien.Dakkapel;
using DhDaken;
using DhGeometrie;
using System;
using System.Windows;

namespace Stramien.Dakkapel
{
  public partial class DhDakkapel
  {
    /// <summary>
    /// Fills the wall, gable frame, window frame and gutter-height points; a fresh PuntenZadelDak
    /// replaces the previous one on every call.
    /// </summary>
    private void BerekenAlleBenodigdePuntenVoorZadeldak()
    {
      this.m_PuntenZadelDak = new DhDakkapel.PuntenZadelDak();
      double hellingY = Math.Cos(DhGeRichting.GradNaarRad(this.DakkapelAlgemeen.DakHelling)) * 1000.0;
      double hellingZ = Math.Sin(DhGeRichting.GradNaarRad(this.DakkapelAlgemeen.DakHelling)) * 1000.0;
      DhGeRichting dhGeRichting = new DhGeRichting(0.0, hellingY, hellingZ);
      DhGeLijnSegment dhGeLijnSegment = new DhGeLijnSegment(new DhGePunt(), dhGeRichting);
      double gootHoogte = this.DakkapelAlgemeen.GootHoogte;
      this.m_PuntenWangLinks.LVO = new DhGePunt(0.0, 0.0, 0.0);
      this.m_PuntenWangLinks.LVB = new DhGePunt(0.0, 0.0, gootHoogte);
      DhGeLijnSegment yas = new DhGeLijnSegment(new DhGePunt(0.0, 0.0, gootHoogte), DhGeRichting.YAs());
      // Intersecting the infinite slope line with a horizontal Y line at gutter height gives the
      // point where the roof surface reaches that height, y = gootHoogte / tan(DakHelling); with
      // gootHoogte 1000 at 45 degrees, LAB is (0, 1000, 1000).
      DhGePunt point1 = new DhGePunten(dhGeLijnSegment.SnijOneindig((DhGeSegment) yas))[0];
      this.m_PuntenWangLinks.LAB = point1;
      // Right wall points are the left ones shifted by Breedte along X.
      DhGePunt dhGePunt1 = new DhGePunt(this.DakkapelAlgemeen.Breedte, 0.0, 0.0);
      this.m_PuntenWangRechts.LVO = new DhGePunt(dhGePunt1);
      this.m_PuntenWangRechts.LAB = new DhGePunt(this.m_PuntenWangLinks.LAB + dhGePunt1);
      this.m_PuntenWangRechts.LVB = new DhGePunt(this.m_PuntenWangLinks.LVB + dhGePunt1);
      // Gable frame points sit in front of the wall corners, pushed to negative Y by each side's
      // connection thickness, at the wall heights.
      this.m_PuntenGevelFrame.LVO = new DhGePunt(this.m_PuntenWangLinks.LVO.x, -this.DakkapelGeveldeelFrame.Aansluitinglinks.SchilDikte, this.m_PuntenWangLinks.LVO.z);
      this.m_PuntenGevelFrame.RVO = new DhGePunt(this.m_PuntenWangRechts.LVO.x, -this.DakkapelGeveldeelFrame.Aansluitingrechts.SchilDikte, this.m_PuntenWangRechts.LVO.z);
      this.m_PuntenGevelFrame.LVB = new DhGePunt(this.m_PuntenWangLinks.LVB.x, -this.DakkapelGeveldeelFrame.Aansluitinglinks.SchilDikte, this.m_PuntenWangLinks.LVB.z);
      this.m_PuntenGevelFrame.RVB = new DhGePunt(this.m_PuntenWangRechts.LVB.x, -this.DakkapelGeveldeelFrame.Aansluitingrechts.SchilDikte, this.m_PuntenWangRechts.LVB.z);
      // The window frame inset per side is the larger of wall thickness and frame connection
      // width; with Breedte 2000 and insets 100 and 120 the width is 1780. The height is the wall
      // top height minus the top and bottom connection widths.
      double kozijnInsprongLinks = Math.Max(this.DakkapelWandLinks.SchilDikte, this.DakkapelGeveldeelFrame.Aansluitinglinks.LengteOfBreedte);
      double kozijnBreedte = this.DakkapelAlgemeen.Breedte - kozijnInsprongLinks - Math.Max(this.DakkapelWandRechts.SchilDikte, this.DakkapelGeveldeelFrame.Aansluitingrechts.LengteOfBreedte);
      double kozijnHoogte = this.m_PuntenWangLinks.LVB.z - this.DakkapelGeveldeelFrame.Bovenaansluiting.LengteOfBreedte - this.DakkapelGeveldeelFrame.Onderaansluiting.LengteOfBreedte;
      // LO starts from the gable frame's lower left corner, so the window frame takes over its
      // negative Y offset, raised by the bottom connection.
      this.m_PuntenKozijn.LO = new DhGePunt(this.m_PuntenGevelFrame.LVO + new DhGePunt(kozijnInsprongLinks, 0.0, this.DakkapelGeveldeelFrame.Onderaansluiting.LengteOfBreedte));
      this.m_PuntenKozijn.RO = new DhGePunt(this.m_PuntenKozijn.LO + new DhGePunt(kozijnBreedte, 0.0, 0.0));
      this.m_PuntenKozijn.LB = new DhGePunt(this.m_PuntenKozijn.LO + new DhGePunt(0.0, 0.0, kozijnHoogte));
      this.m_PuntenKozijn.RB = new DhGePunt(this.m_PuntenKozijn.RO + new DhGePunt(0.0, 0.0, kozijnHoogte));
      // BepaalExtrapPuntenZadeldak reads these four gutter-height corners, so they must be set
      // before the call.
      this.m_PuntenZadelDak.LAOpGootHoogte = new DhGePunt(this.m_PuntenWangLinks.LAB);
      this.m_PuntenZadelDak.RAOpGootHoogte = new DhGePunt(this.m_PuntenWangRechts.LAB);
      this.m_PuntenZadelDak.RVOpGootHoogte = new DhGePunt(this.m_PuntenWangRechts.LVB);
      this.m_PuntenZadelDak.LVOpGootHoogte = new DhGePunt(this.m_PuntenWangLinks.LVB);
      this.BepaalExtrapPuntenZadeldak();
      // Dakvlakken is only filled when the roof calculation succeeded and the face counts matched;
      // otherwise nothing more is done.
      if (this.m_PuntenZadelDak.Dakvlakken == null || this.m_PuntenZadelDak.Dakvlakken.Count == 0)
        return;
      DhGeOppervlak dakvlak1 = this.m_PuntenZadelDak.Dakvlakken[0];
      DhGePolygoon buitenkant = dakvlak1.Buitenkant;
      DhGePolygoon globaleBuitenkant = dakvlak1.GlobaleBuitenkant;
    }

    /// <summary>
    /// Builds a roof object from the four gutter-height corners with one edge per side and lets
    /// DhDakRekenfunctie compute the faces with the ridge capped at DakkapelAlgemeen.Hoogte. From
    /// the resulting faces that look toward negative Y it derives the front, left and right board
    /// points, then the ridge points and the opening in the main roof.
    /// </summary>
    private void BepaalExtrapPuntenZadeldak()
    {
      double hellingY = Math.Cos(DhGeRichting.GradNaarRad(this.DakkapelAlgemeen.DakHelling)) * 1000.0;
      double hellingZ = Math.Sin(DhGeRichting.GradNaarRad(this.DakkapelAlgemeen.DakHelling)) * 1000.0;
      DhGeRichting dhGeRichting = new DhGeRichting(0.0, hellingY, hellingZ);
      // The same slope line as in the caller; used below to find where the side boards meet the
      // main roof.
      DhGeLijnSegment dhGeLijnSegment1 = new DhGeLijnSegment(new DhGePunt(), dhGeRichting);
      DhDakObject dakObject = new DhDakObject()
      {
        Overstek = 0.0,
        NokHoogte = new double?(0.0)
      };
      // Corner order LA, RA, RV, LV; after closing and DraaiOm, the segment order decides which
      // edge gets which zijdeNummer below.
      DhGePolylijn dhGePolylijn = new DhGePolylijn(new DhGePunten()
      {
        this.m_PuntenZadelDak.LAOpGootHoogte,
        this.m_PuntenZadelDak.RAOpGootHoogte,
        this.m_PuntenZadelDak.RVOpGootHoogte,
        this.m_PuntenZadelDak.LVOpGootHoogte
      });
      dhGePolylijn.Sluit();
      dhGePolylijn.DraaiOm();
      DhGeOppervlak dhGeOppervlak1 = new DhGeOppervlak(new DhGePolygoon(dhGePolylijn));
      DhGePolygoon dhGePolygoon1 = new DhGePolygoon(dhGePolylijn);
      double hoek = 0.0;
      double lengte = 0.0;
      double pakketDikte = 0.0;
      bool kopgevel = false;
      int zijdeNummer = 0;
      dakObject.DikteDakPakket = pakketDikte;
      double dakboeiHeight = 0.0;
      double overstek = 0.0;
      foreach (DhGeSegment segment1 in dhGePolygoon1.Segmenten)
      {
        // Values are reset per edge so a setting from one edge does not carry over; edges 1 and 3
        // keep dakboeiHeight and overstek at 0.
        pakketDikte = this.DakkapelDakvlakLinks.SchilDikte;
        dakboeiHeight = 0.0;
        overstek = 0.0;
        kopgevel = false;
        DhDakObject.Dakrand dakrand = DhDakObject.Dakrand.Haaks;
        DhGeSegment dhGeSegment = segment1.Copy() as DhGeSegment;
        DhGePunt beginPunt = dhGeSegment.BeginPunt;
        DhGePunt eindPunt = dhGeSegment.EindPunt;
        DhGeRichting dhGeRichting1 = dhGeSegment.GeefStartRichting().Genormaliseerd();
        bool mIsZichtbaar = true;
        // zijdeNummer is the edge index, and it picks each edge's role. The two sides are pitched at 30
        // degrees, carry the roof package thickness and are visible.
        if (zijdeNummer == 0 || zijdeNummer == 2)
        {
          lengte = 1000.0;
          overstek = 0.0;
          hoek = DhGeRichting.GradNaarRad(30.0);
          mIsZichtbaar = true;
          // Raises the gutter of these edges by the package thickness measured vertically: with
          // pakketDikte 150 and no overhang, 150 / cos 30° ≈ 173.2.
          dakboeiHeight = pakketDikte / Math.Cos(hoek) - overstek * Math.Tan(hoek);
          dakrand = DhDakObject.Dakrand.Haaks;
        }
        else if (zijdeNummer == 1)
        {
          // Edge 1 is a vertical gable end at 90 degrees, without package and not visible.
          hoek = DhGeRichting.GradNaarRad(90.0);
          lengte = 1000.0;
          overstek = 0.0;
          pakketDikte = 0.0;
          kopgevel = true;
          mIsZichtbaar = false;
        }
        else if (zijdeNummer == 3)
        {
          lengte = 1000.0;
          double dakHelling = this.DakkapelAlgemeen.DakHelling;
          // Edge 3 follows the main roof at 180 minus DakHelling, e.g. 135 degrees for a 45 degree
          // roof, and is marked LaatIntact below.
          hoek = DhGeRichting.GradNaarRad(180.0 - dakHelling);
          pakketDikte = 0.0;
          kopgevel = false;
          mIsZichtbaar = false;
        }
        DhDakZijdeStijl dhDakZijdeStijl = new DhDakZijdeStijl()
        {
          mAng = hoek,
          mLen = lengte,
          mIsZichtbaar = mIsZichtbaar,
          DikteDakPakket = pakketDikte,
          VlakNummer = zijdeNummer
        };
        System.Collections.Generic.List<DhDakZijdeStijl> mVorm = new System.Collections.Generic.List<DhDakZijdeStijl>();
        mVorm.Add(dhDakZijdeStijl);
        // Each edge becomes a gutter-type foot line with a single style; GootHoogte adds that
        // edge's dakboeiHeight to the common gutter height.
        DhDakVoetlijn dhDakVoetlijn = new DhDakVoetlijn()
        {
          ZijdeNummer = zijdeNummer,
          BeginPunt = beginPunt,
          EindPunt = eindPunt,
          Bulge = 0.0,
          mAantal = 1,
          InputData = new DhRoofSegmentInputData(dhGeSegment, 0.0, DhRoofInputData.LijnData.goot, ""),
          GootHoogte = new double?(m_PuntenZadelDak.LVOpGootHoogte.z + dakboeiHeight),
          Overstek = new double?(overstek),
          DikteDakPakket = new double?(pakketDikte),
          Kopgevel = kopgevel,
          mVorm = mVorm,
          Hoek = new double?(hoek),
          DakRand = dakrand
        };
        if (zijdeNummer == 3)
          dhDakVoetlijn.LaatIntact = true;
        // Randen is filled in zijdeNummer order, so an edge's index in Randen equals its
        // zijdeNummer.
        dakObject.Randen.Add(dhDakVoetlijn);
        ++zijdeNummer;
      }
      dakObject.mGrondvlakDak = new DhGePolygoon(dhGePolylijn);
      DhGePunt dhGePunt1 = (dhGeOppervlak1.BasisVlak as DhGeBasisVlakPlat).Oorsprong;
      DhGePunt dhGePunt2 = new DhGePunt(0.0, 0.0, dhGePunt1.z) - dhGePunt1;
      DhDakRekenfunctie dakRekenfunctie = new DhDakRekenfunctie(dakObject)
      {
        Oppervlak = dhGeOppervlak1
      };
      // The ridge is capped at the overall height, and NokHoogte is set to the same value before
      // Bereken runs.
      dakRekenfunctie.ZetMaximaleNokhoogte(this.DakkapelAlgemeen.Hoogte);
      dakObject.NokHoogte = new double?(this.DakkapelAlgemeen.Hoogte);
      dakRekenfunctie.Bereken();
      // On failure Dakvlakken stays null and the caller stops.
      if (!dakRekenfunctie.BerekeningGelukt)
        return;
      DhGeTransformatie dhGeTransformatie1 = new DhGeTransformatie(dhGePunt2);
      System.Collections.Generic.List<DhDakVlak> dakvlakkenBoven1 = dakRekenfunctie.DakvlakkenBoven;
      System.Collections.Generic.List<DhDakVlak> dakvlakken = dakRekenfunctie.Dakvlakken;
      System.Collections.Generic.List<DhDakVlak> dakvlakkenBovenHidden = dakRekenfunctie.DakvlakkenBovenHidden;
      System.Collections.Generic.List<DhDakVlak> dakvlakkenOnderHidden = dakRekenfunctie.DakvlakkenOnderHidden;
      // From the hidden upper and lower faces, picks the first whose normal equals (0, -1, 0), the
      // face looking toward negative Y, where the gable frame sits.
      DhDakVlak dkVlk1 = System.Linq.Enumerable.FirstOrDefault<DhDakVlak>((System.Collections.Generic.IEnumerable<DhDakVlak>) dakvlakkenBovenHidden, (Func<DhDakVlak, bool>) (c => c.Normaal.Equals(new DhGeRichting(0.0, -1.0, 0.0))));
      DhDakVlak dkVlk2 = System.Linq.Enumerable.FirstOrDefault<DhDakVlak>((System.Collections.Generic.IEnumerable<DhDakVlak>) dakvlakkenOnderHidden, (Func<DhDakVlak, bool>) (c => c.Normaal.Equals(new DhGeRichting(0.0, -1.0, 0.0))));
      DhGePolygoon globaleBuitenkant1 = dkVlk1.Oppervlak.GlobaleBuitenkant;
      DhGePolygoon globaleBuitenkant2 = dkVlk2.Oppervlak.GlobaleBuitenkant;
      // Its first sloping outline edge gives the slope angle: a horizontal run of 1000 with a rise
      // of 577.35 yields randHelling 30 degrees. BepaalPolyRandDakvlak keeps only edges with an x
      // component, so randHorizontaal is not zero.
      System.Collections.Generic.List<DhGeSegment> dhGeSegmentList1 = this.BepaalPolyRandDakvlak(dkVlk1);
      double randHorizontaal = Math.Abs(dhGeSegmentList1[0].BeginPunt.x - dhGeSegmentList1[0].EindPunt.x);
      double randHelling = DhGeRichting.RadNaarGrad(Math.Atan(Math.Abs(dhGeSegmentList1[0].BeginPunt.z - dhGeSegmentList1[0].EindPunt.z) / randHorizontaal));
      System.Collections.Generic.List<DhGeSegment> dhGeSegmentList2 = this.BepaalPolyRandDakvlak(dkVlk2);
      double dakFrameSchilDikte = this.DakkapelDakFrame.SchilDikte;
      // Joins the start points of the second sloping edge of the upper face and of the lower face.
      DhGeLijnSegment first = new DhGeLijnSegment(new DhGePunt(dhGeSegmentList1[1].BeginPunt), new DhGePunt(dhGeSegmentList2[1].BeginPunt));
      double cosRandHelling = Math.Cos(DhGeRichting.GradNaarRad(randHelling));
      DhGeLijnSegment lSegment1;
      // Dividing by cos(randHelling) turns a horizontal distance, frame thickness plus right
      // overhang, into the matching length along an edge at that slope: 118 / cos 30° ≈ 136.3. The
      // upper edge is offset by the tile layer thickness, the lower one by 30.
      MaakOffsetLijnVoorBoeiboord(first, dhGeSegmentList1[0] as DhGeLijnSegment, this.mDiktePannenLaag, (dakFrameSchilDikte + this.DakkapelAlgemeen.OverstekRechts) / cosRandHelling, out lSegment1);
      DhGeLijnSegment lSegment2;
      MaakOffsetLijnVoorBoeiboord(first, dhGeSegmentList2[0] as DhGeLijnSegment, 30.0, (dakFrameSchilDikte + this.DakkapelAlgemeen.OverstekRechts) / cosRandHelling, out lSegment2);
      // Moves the board lines forward in -Y by frame thickness plus front overhang.
      DhGeTransformatie dhGeTransformatie2 = new DhGeTransformatie(new DhGePunt(0.0, -dakFrameSchilDikte - this.DakkapelAlgemeen.OverstekVoor, 0.0));
      lSegment1.Transformeer(dhGeTransformatie2);
      lSegment2.Transformeer(dhGeTransformatie2);
      this.m_PuntenBoeiboordVoor.MB = new DhGePunt(lSegment1.EindPunt);
      this.m_PuntenBoeiboordVoor.RB = new DhGePunt(lSegment1.BeginPunt);
      this.m_PuntenBoeiboordVoor.RO = new DhGePunt(lSegment2.BeginPunt);
      this.m_PuntenBoeiboordVoor.MO = new DhGePunt(lSegment2.EindPunt);
      // The left edges are reversed before the offset and the results reversed back before
      // EindPunt is read; their extension uses twice the frame thickness plus the left overhang.
      DhGeLijnSegment dhGeLijnSegment2 = new DhGeLijnSegment(dhGeSegmentList1[1] as DhGeLijnSegment);
      dhGeLijnSegment2.DraaiOm();
      DhGeLijnSegment lSegment3;
      MaakOffsetLijnVoorBoeiboord(first, dhGeLijnSegment2, this.mDiktePannenLaag, (2.0 * dakFrameSchilDikte + this.DakkapelAlgemeen.OverstekLinks) / cosRandHelling, out lSegment3);
      lSegment3.DraaiOm();
      DhGeLijnSegment dhGeLijnSegment3 = new DhGeLijnSegment(dhGeSegmentList2[1] as DhGeLijnSegment);
      dhGeLijnSegment3.DraaiOm();
      DhGeLijnSegment lSegment4;
      MaakOffsetLijnVoorBoeiboord(first, dhGeLijnSegment3, 30.0, (2.0 * dakFrameSchilDikte + this.DakkapelAlgemeen.OverstekLinks) / cosRandHelling, out lSegment4);
      lSegment4.DraaiOm();
      lSegment3.Transformeer(dhGeTransformatie2);
      lSegment4.Transformeer(dhGeTransformatie2);
      this.m_PuntenBoeiboordVoor.LB = new DhGePunt(lSegment3.EindPunt);
      this.m_PuntenBoeiboordVoor.LO = new DhGePunt(lSegment4.EindPunt);
      // For the left board, horizontal Y lines at the heights of LB and LO are intersected with
      // the main roof slope line, giving the depth at which the roof reaches each height (2000 for
      // height 2000 at 45 degrees). The side points copy the front ones moved back by the frame
      // thickness, and the rear ones take that depth so the board runs back to the roof.
      DhGePunt dhGePunt3 = new DhGePunt(0.0, 0.0, this.m_PuntenBoeiboordVoor.LB.z);
      DhGePunt dhGePunt4 = new DhGePunt(0.0, 0.0, this.m_PuntenBoeiboordVoor.LO.z);
      DhGeLijnSegment dhGeLijnSegment4 = new DhGeLijnSegment(dhGePunt3, DhGeRichting.YAs());
      DhGeLijnSegment dhGeLijnSegment5 = new DhGeLijnSegment(dhGePunt4, DhGeRichting.YAs());
      DhGePunten dhGePunten1 = new DhGePunten(dhGeLijnSegment1.SnijOneindig((DhGeSegment) dhGeLijnSegment4));
      DhGePunt dhGePunt5 = new DhGePunt(0.0, dakFrameSchilDikte, 0.0);
      DhGePunten dhGePunten2 = new DhGePunten(dhGeLijnSegment1.SnijOneindig((DhGeSegment) dhGeLijnSegment5));
      this.m_PuntenBoeiboordLinks.RB = new DhGePunt(this.m_PuntenBoeiboordVoor.LB + dhGePunt5);
      this.m_PuntenBoeiboordLinks.RO = new DhGePunt(this.m_PuntenBoeiboordVoor.LO + dhGePunt5);
      this.m_PuntenBoeiboordLinks.LB = new DhGePunt(this.m_PuntenBoeiboordVoor.LB + dhGePunt5);
      this.m_PuntenBoeiboordLinks.LB.y = dhGePunten1[0].y;
      this.m_PuntenBoeiboordLinks.LO = new DhGePunt(this.m_PuntenBoeiboordVoor.LO + dhGePunt5);
      this.m_PuntenBoeiboordLinks.LO.y = dhGePunten2[0].y;
      // The same construction for the right board, from RB and RO.
      DhGePunt dhGePunt6 = new DhGePunt(0.0, 0.0, this.m_PuntenBoeiboordVoor.RB.z);
      DhGePunt dhGePunt7 = new DhGePunt(0.0, 0.0, this.m_PuntenBoeiboordVoor.RO.z);
      DhGeLijnSegment dhGeLijnSegment6 = new DhGeLijnSegment(dhGePunt6, DhGeRichting.YAs());
      DhGeLijnSegment dhGeLijnSegment7 = new DhGeLijnSegment(dhGePunt7, DhGeRichting.YAs());
      DhGePunten dhGePunten3 = new DhGePunten(dhGeLijnSegment1.SnijOneindig((DhGeSegment) dhGeLijnSegment6));
      DhGePunten dhGePunten4 = new DhGePunten(dhGeLijnSegment1.SnijOneindig((DhGeSegment) dhGeLijnSegment7));
      this.m_PuntenBoeiboordRechts.RB = new DhGePunt(this.m_PuntenBoeiboordVoor.RB + dhGePunt5);
      this.m_PuntenBoeiboordRechts.RO = new DhGePunt(this.m_PuntenBoeiboordVoor.RO + dhGePunt5);
      this.m_PuntenBoeiboordRechts.LB = new DhGePunt(this.m_PuntenBoeiboordVoor.RB + dhGePunt5);
      this.m_PuntenBoeiboordRechts.LB.y = dhGePunten3[0].y;
      this.m_PuntenBoeiboordRechts.LO = new DhGePunt(this.m_PuntenBoeiboordVoor.RO + dhGePunt5);
      this.m_PuntenBoeiboordRechts.LO.y = dhGePunten4[0].y;
      if (dakvlakkenBoven1.Count == 0 || dakvlakken.Count == 0)
        return;
      // Upper and lower face counts must agree; on a mismatch the counts are shown in a message
      // box and Dakvlakken stays null.
      if (dakvlakkenBoven1.Count != dakvlakken.Count)
      {
        System.Windows.Forms.MessageBox.Show(string.Format("Error: Aantal contour punten:  onder = {0}, boven = {1}", (object) dakvlakken.Count, (object) dakvlakkenBoven1.Count));
      }
      else
      {
        var model3d = dakRekenfunctie.Model3D;
        // Stores upper and lower faces alternately, upper 0, lower 0, upper 1, lower 1, which
        // needs at least two faces in each list.
        this.m_PuntenZadelDak.Dakvlakken = new DhGeOppervlakken();
        this.m_PuntenZadelDak.Dakvlakken.Add(new DhGeOppervlak(dakvlakkenBoven1[0].Oppervlak));
        this.m_PuntenZadelDak.Dakvlakken.Add(new DhGeOppervlak(dakvlakken[0].Oppervlak));
        this.m_PuntenZadelDak.Dakvlakken.Add(new DhGeOppervlak(dakvlakkenBoven1[1].Oppervlak));
        this.m_PuntenZadelDak.Dakvlakken.Add(new DhGeOppervlak(dakvlakken[1].Oppervlak));
        for (int index = 0; index < dakvlakken.Count; ++index)
        {
          if (index != 1)
          {
            double dikteDakPakket = dakObject.Randen[dakvlakken[index].Zijde].DikteDakPakket.Value;
            DhGeOppervlak oppervlak1 = dakvlakken[index].Oppervlak;
            DhGeOppervlak oppervlak2 = dakvlakkenBoven1[index].Oppervlak;
            DhGePolygoon buitenkant = oppervlak1.Buitenkant;
            // Only face 0 supplies the ridge: outline points 1 and 2 of its lower face give the
            // underside ridge front and back, and those of its upper face give the top ridge.
            if (index == 0)
            {
              DhGePolygoon globaleBuitenkantOnder = dakvlakken[index].Oppervlak.GlobaleBuitenkant;
              this.m_PuntenZadelDak.NokOnderzijdeVoor = new DhGePunt(globaleBuitenkantOnder.PolylijnPunten[1]);
              this.m_PuntenZadelDak.NokOnderzijdeAchter = new DhGePunt(globaleBuitenkantOnder.PolylijnPunten[2]);
              DhGePolygoon globaleBuitenkantBoven = dakvlakkenBoven1[index].Oppervlak.GlobaleBuitenkant;
              this.m_PuntenZadelDak.NokBovenzijdeVoor = new DhGePunt(globaleBuitenkantBoven.PolylijnPunten[1]);
              this.m_PuntenZadelDak.NokBovenzijdeAchter = new DhGePunt(globaleBuitenkantBoven.PolylijnPunten[2]);
            }
          }
        }
        // The opening in the main roof starts inside the left wall by its thickness. AO and AB are
        // moved back by LAB.y, the depth at which the slope reaches gutter height, and ABM is the
        // back point of the ridge underside. BreedteGat is the width between the walls, e.g. 2000
        // - 100 - 100 = 1800.
        DhGePunt dhGePunt8 = new DhGePunt(0.0, this.m_PuntenWangLinks.LAB.y, 0.0);
        this.m_PuntenGatDefinitie.VO = new DhGePunt(this.m_PuntenWangLinks.LVO + new DhGePunt(this.DakkapelWandLinks.SchilDikte, 0.0, 0.0));
        this.m_PuntenGatDefinitie.VB = new DhGePunt(this.m_PuntenWangLinks.LVB + new DhGePunt(this.DakkapelWandLinks.SchilDikte, 0.0, 0.0));
        this.m_PuntenGatDefinitie.AO = new DhGePunt(this.m_PuntenGatDefinitie.VO + dhGePunt8);
        this.m_PuntenGatDefinitie.AB = new DhGePunt(this.m_PuntenGatDefinitie.VO.x, this.m_PuntenGatDefinitie.VB.y + dhGePunt8.y, this.m_PuntenWangLinks.LAB.z);
        this.m_PuntenGatDefinitie.ABM = new DhGePunt(this.m_PuntenZadelDak.NokOnderzijdeAchter);
        this.m_PuntenGatDefinitie.BreedteGat = this.DakkapelAlgemeen.Breedte - this.DakkapelWandLinks.SchilDikte - this.DakkapelWandRechts.SchilDikte;
      }
    }

    /// <summary>
    /// Returns copies of the face's global outline segments whose start direction has a z and an x
    /// component of at least 0.001 in magnitude, the sloping edges, in outline order; horizontal
    /// and vertical edges are dropped.
    /// </summary>
    private System.Collections.Generic.List<DhGeSegment> BepaalPolyRandDakvlak(DhDakVlak DkVlk)
    {
      DhGePolygoon globaleBuitenkant = DkVlk.Oppervlak.GlobaleBuitenkant;
      System.Collections.Generic.List<DhGeSegment> dhGeSegmentList = new System.Collections.Generic.List<DhGeSegment>();
      foreach (DhGeSegment dhGeSegment in globaleBuitenkant.Segmenten)
      {
        DhGePunt dhGePunt = dhGeSegment.GeefStartRichting() as DhGePunt;
        if (Math.Abs(dhGePunt.z) >= 0.001 && (Math.Abs(dhGePunt.x) >= 0.001 || Math.Abs(dhGePunt.x) >= 0.001))
          dhGeSegmentList.Add(dhGeSegment.Copy() as DhGeSegment);
      }
      return dhGeSegmentList;
    }
  }
}
