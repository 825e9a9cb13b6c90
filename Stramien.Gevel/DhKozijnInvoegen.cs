/*
 * Turns frame (kozijn) instances placed on surfaces into gap-filling records, then puts those
 * records' 3D geometry into a facade or roof container geometry. AnalyseerBuitenKozijnMetFrame and
 * AnalyseerVoorDakkapel each build one record, holding a position, a surface, a category, an
 * object id and an optional frame part. Before placing, the caller sets SchilVulling and fills
 * GatVullingen. ZetKozijnenInGevel3D first tries the insertion-based routine and runs the
 * hole-only routine if that throws. Both routines copy each filling's geometry, shift it by a
 * depth correction taken from the package build-up, merge it into the container, and then remove
 * the "gatCode" and "SMARKPNT" placements.
 */
using System;
using System.Linq;
using LorsaLin;
using DhGeometrie;
using DhObject;
using DorviNo;
using DhInvoegen;
using DhInvoegen;
using DhInvoegen;
using TelroRix;
using DhGebouwModel;
using LantaLio;
using Stramien.Ruimte;
using GalreLin;
using System.Collections.Generic;
using DhGeometrieBewerkingen;
using DhGebouwModel.Grid;

namespace Stramien.Gevel
{
  /// <summary>
  /// Holds the state that both placement routines read: the shell filling that supplies the plane
  /// and origin, and the ordered list of gap fillings to place.
  /// </summary>
  public class DhKozijnInvoegen
  {

    #region Private Member Variables

    /// <summary>
    /// Must be set before either placement routine runs, because its Oppervlak supplies the plane
    /// normal (cast to a flat base plane). On the insertion path for outer walls it also supplies
    /// the bounding-box corner that is added to each position.
    /// </summary>
    public DhConstructieDeelSchilVulling SchilVulling;
    /// <summary>
    /// Both placement loops walk this list in index order, so each filling's definitions are merged
    /// into the container after those of the entries before it.
    /// </summary>
    private List<DhConstructieDeelGatVulling> mGatVullingen;
    private DhGeGeometrie mContainerFrame;
    #endregion

    #region Properties

    public List<DhConstructieDeelGatVulling> GatVullingen
    {
      get { return mGatVullingen; }
      set { mGatVullingen = value; }
    }

    public DhGeGeometrie ContainerFrame
    {
      get
      {
        if (mContainerFrame == null)
        {
          GeefFrameGeometrie();
        }
        return mContainerFrame;
      }
      set { mContainerFrame = value; }
    }

    #endregion
    #region Constructors

    public DhKozijnInvoegen()
    {
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Anchors the record at the start point of the surface's outer contour in global coordinates.
    /// When the frame carries a neggemaat property, that value is subtracted from z. For example, a
    /// start point z of 1200 with a neggemaat of 70 gives 1130.
    /// </summary>
    public DhConstructieDeelGatVulling AnalyseerBuitenKozijnMetFrame(DhInstantie kozijn, DhInstantie frame, DhGeOppervlak posOppervlak,
      bool isDeur, string NaamInSjabloon, DhInstantie ConstructieInstantie)
    {
      DhConstructieDeelGatVulling resultaat = new DhConstructieDeelGatVulling();
      // The outer boundary is cast to a polyline, so a surface whose boundary is another curve
      // type fails here.
      DhGePunt pos = ((DhGePolylijn)posOppervlak.BasisVlak.TransformeerNaarGlobaal(posOppervlak.Buitenkant)).GeefStartPunt();
      // With no frame, or when the item is not a DhItemEigenschap, neggemaat is null and the
      // height is left unchanged.
      DhItemEigenschap neggemaat = frame == null ? null : ((DhDbObject)frame).Items[DhInvoegMagazijn.EigenschapIdNeggemaat] as DhItemEigenschap;

      if (neggemaat != null)
      {
        bool isGoed = false;
        // Uses Waarde when it is set and DefaultWaarde otherwise.
        pos.z -= DhWaarde.ObjectToDouble(((DhItem)neggemaat).Waarde != null ? ((DhItem)neggemaat).Waarde : ((DhItem)neggemaat).DefaultWaarde, out isGoed);
      }

      // Width and height are filled from the contour's bounding box only when still unset, so
      // sizes already entered on the kozijn are kept.
      if (((DhDbObject)kozijn).Items["breedte"].Waarde == null)
      {
        ((DhDbObject)kozijn).Items["breedte"].Waarde = ((DhGePolylijn)posOppervlak.Buitenkant).BoundingBox.Lengte;
      }

      if (((DhDbObject)kozijn).Items["hoogte"].Waarde == null)
      {
        ((DhDbObject)kozijn).Items["hoogte"].Waarde = ((DhGePolylijn)posOppervlak.Buitenkant).BoundingBox.Hoogte;
      }

      // A frame part is created only when a frame is given. It pairs the kozijn with the shell
      // part found by VanKozijnNaarSchil, which is null when the instance tree does not match
      // one-to-one.
      if (frame != null)
      {
        DhConstructieDeelGatFrame deelGatFrame = new DhConstructieDeelGatFrame();
        deelGatFrame.ZetSchilEnKozijn(VanKozijnNaarSchil(kozijn), kozijn);
        deelGatFrame.ZetFrame(frame);
        resultaat.Frame = deelGatFrame;
      }

      // Non-door fillings keep whatever Categorie the record is created with.
      if (isDeur)
      {
        resultaat.Categorie = "Deur";
      }



      resultaat.Instantie = kozijn;
      // y and z are swapped, so global (500, 0, 1130) is stored as (500, 1130, 0). The second
      // coordinate therefore carries the adjusted height, and the third carries the global y. The
      // placement routines depend on this order.
      resultaat.Positie = new DhGePunt(pos.x, pos.z, pos.y);
      resultaat.Oppervlak = posOppervlak;
      // The object id as text later becomes the modelCode under which the geometry is placed in
      // the container.
      resultaat.ObjectVerwijzing = ((DhBasisObject)kozijn).ObjectId.ToString();
      resultaat.NaamInSjabloon = NaamInSjabloon;
      resultaat.ConstructieInstantie = ConstructieInstantie;

      return resultaat;
    }

    /// <summary>
    /// Builds a dormer record in the same way as the wall variant, with three differences. It
    /// returns null when there is no surface, it adds the neggemaat instead of subtracting it, and
    /// it creates the dormer subtype with category "dakkapel".
    /// </summary>
    public DhConstructieDeelGatVulling AnalyseerVoorDakkapel(
      DhInstantie kozijn, DhInstantie frame, DhGeOppervlak posOppervlak, string NaamInSjabloon, DhInstantie ConstructieInstantie)
    {
      DhConstructieDeelGatVulling gatvulling = null;
      if (posOppervlak == null)
      {
        return null;
      }

      DhGePunt pos = ((DhGePolylijn)posOppervlak.BasisVlak.TransformeerNaarGlobaal(posOppervlak.Buitenkant)).GeefStartPunt();
      DhItemEigenschap neggemaat = frame == null ? null : ((DhDbObject)frame).Items[DhInvoegMagazijn.EigenschapIdNeggemaat] as DhItemEigenschap;

      if (neggemaat != null)
      {
        bool isGoed = false;
        // The opposite sign from the wall variant: a start z of 1200 with a neggemaat of 70
        // becomes 1270.
        pos.z += DhWaarde.ObjectToDouble(((DhItem)neggemaat).Waarde != null ? ((DhItem)neggemaat).Waarde : ((DhItem)neggemaat).DefaultWaarde, out isGoed);
      }

      if (((DhDbObject)kozijn).Items["breedte"].Waarde == null)
      {
        ((DhDbObject)kozijn).Items["breedte"].Waarde = ((DhGePolylijn)posOppervlak.Buitenkant).BoundingBox.Lengte;
      }

      if (((DhDbObject)kozijn).Items["hoogte"].Waarde == null)
      {
        ((DhDbObject)kozijn).Items["hoogte"].Waarde = ((DhGePolylijn)posOppervlak.Buitenkant).BoundingBox.Hoogte;
      }

      // Both placement loops test for this subtype with `is`. They then rotate the filling by the
      // roof pitch and skip CorrigeerModel3DVoor1Plaatsing for it.
      gatvulling = new DhConstructieDeelGatVullingDakKapel();
      if (frame != null)
      {
        DhConstructieDeelGatFrame deelGatFrame = new DhConstructieDeelGatFrame();
        deelGatFrame.ZetSchilEnKozijn(VanKozijnNaarSchil(kozijn), kozijn);
        deelGatFrame.ZetFrame(frame);
        gatvulling.Frame = deelGatFrame;
      }

      gatvulling.Categorie = "dakkapel";
      gatvulling.Instantie = kozijn;
      gatvulling.Positie = new DhGePunt(pos.x, pos.z, pos.y);
      gatvulling.Oppervlak = posOppervlak;
      gatvulling.ObjectVerwijzing = ((DhBasisObject)kozijn).ObjectId.ToString();
      gatvulling.NaamInSjabloon = NaamInSjabloon;
      gatvulling.ConstructieInstantie = ConstructieInstantie;

      return gatvulling;
    }

    /// <summary>
    /// Creates a fresh container with DrieD and Symbool sections and places every gap filling into
    /// it.
    /// </summary>
    public DhGeGeometrie ZetKozijnenInGevel3D(DhSchilPakketOpbouw PakketOpbouw, double GevelDeelHoek, bool IsDakVlak, bool IsBinnenGevel)
    {
      DhGeGeometrie resultaat = new DhGeGeometrie();

      // Sections are added only when missing, so a section the constructor may already create is
      // not duplicated.
      if (resultaat.Snedes.IndexOf(SnedeType.DrieD) == -1)
        resultaat.Snedes.Add(new DhGe2DModel(SnedeType.DrieD));

      if (resultaat.Snedes.IndexOf(SnedeType.Symbool) == -1)
        resultaat.Snedes.Add(new DhGe2DModel(SnedeType.Symbool));

      bool result = false;

      // The bare catch turns any exception from the insertion routine into a switch to the
      // hole-only routine. Because the assignment is skipped when it throws, the fallback receives
      // the same container object.
      try
      {
        resultaat = ZetKozijnenInGevel3DViaInvoeging(resultaat, PakketOpbouw, IsDakVlak,IsBinnenGevel, GevelDeelHoek);
        result = true;
      }
      catch
      {
        result = false;
      }

      if (!result)
      {
        resultaat = ZetKozijnenInGevel3DViaAlleenGat(resultaat, PakketOpbouw, GevelDeelHoek, IsDakVlak);
      }





      resultaat.Copy();

      return resultaat;
    }



    /// <summary>
    /// Hole-only placement. The depth correction comes from the package build-up: for walls it is
    /// measured to the outer face of the outer leaf, and for roofs to the outer face of the roof
    /// finish. Each filling's geometry copy is then shifted by that correction and merged into
    /// ContainerNaar, which is also the return value.
    /// </summary>
    public DhGeGeometrie ZetKozijnenInGevel3DViaAlleenGat(DhGeGeometrie ContainerNaar, DhSchilPakketOpbouw PakketOpbouw,
      double GevelDeelHoek, bool IsDakVlak)
    {
      DhGeGeometrie resultaat = null;

      // The normal is wrapped in a new DhGeRichting, and the wall rotation below is applied to
      // that object.
      DhGeRichting normaalGevelVlak = new DhGeRichting((((DhGeOppervlak)SchilVulling.Oppervlak.Copy()).BasisVlak as DhGeBasisVlakPlat).Normaal);

      if (!IsDakVlak)
      {
        DhGeTransformatie txRot = new DhGeTransformatie();
        // For walls the normal is turned 90° about X. The sign of its y afterwards decides which
        // side the wall correction is measured from.
        txRot.RoteerX(DhGeRichting.GradNaarRad(90.0));
        txRot.Transformeer(normaalGevelVlak);
      }

      // Stays 0 when there is no package build-up, so fillings are then placed with no depth
      // shift.
      double positieGevelPlaat = 0.0;

      if (PakketOpbouw != null)
      {
        if (!IsDakVlak)
        {
          positieGevelPlaat = positieGevelPlaat + PakketOpbouw.UitLijningCorrectie(DhSchilPakketOpbouw.eUitlijningSchil.BuitenkantBuitenblad, normaalGevelVlak.y < 0.0);
        }
        else
        {
          positieGevelPlaat = positieGevelPlaat + PakketOpbouw.UitLijningCorrectie(DhSchilPakketOpbouw.eUitlijningSchil.BuitenkantDakAfwerking, true);
        }
      }

      string modelCode = "";

      #region Gevulde gaten CoreBatch
      for (int i = 0; i < GatVullingen.Count; i++)
      {
        DhConstructieDeelGatVulling deelGatVulling = GatVullingen[i];
        // Fillings without geometry are skipped. Only a copy is transformed, so the filling's own
        // geometry stays untouched.
        resultaat = deelGatVulling.Geometrie == null ? null : (deelGatVulling.Geometrie.Copy() as DhGeGeometrie);

        DhGePunt positieKozijn = deelGatVulling.Positie;
        if (resultaat != null)
        {
          modelCode = deelGatVulling.ObjectVerwijzing;
          if (modelCode == null) modelCode = "";

          bool IsDakkapelGat = deelGatVulling is DhConstructieDeelGatVullingDakKapel;
          string resultNaam = "";
          if (!IsDakkapelGat)
          {
            // Non-dormer geometry is corrected for a single placement, which also yields the name
            // passed on with the sections.
            resultaat = DhGePlaatsOfVervangGeometrie.CorrigeerModel3DVoor1Plaatsing(resultaat, ContainerNaar, out resultNaam);
          }

          if (IsDakkapelGat)
          {
            DhGeTransformatie dakkapelTransform = new DhGeTransformatie();
            // Dormers are rotated about X by minus the pitch; a GevelDeelHoek of 45 gives −π/4
            // rad.
            dakkapelTransform.RoteerX(-DhGeRichting.GradNaarRad(GevelDeelHoek));
            resultaat.Model3D.Transformeer(dakkapelTransform);
          }

          DhGeTransformatie trans = new DhGeTransformatie();
          double uitlegLijnCorrectie = positieGevelPlaat;

          if (IsDakVlak)
          {
            // Roof case: the stored (x, height, globalY) becomes (x, globalY, correction). For
            // example, (500, 1130, 300) with a correction of 120 gives (500, 300, 120).
            positieKozijn = new DhGePunt(positieKozijn.x, positieKozijn.z, uitlegLijnCorrectie);
          }
          else
          {
            // Wall case: y becomes the stored height minus the correction. (500, 1130, 300) with a
            // correction of 120 gives (500, 1010, 300).
            positieKozijn = new DhGePunt(positieKozijn.x, -(uitlegLijnCorrectie - positieKozijn.y), positieKozijn.z);
          }
          trans = new DhGeTransformatie(positieKozijn);
          resultaat.Transformeer(trans);

          double definitieX = 0.0;
          double definitieY = 0.0;
          double definitieZ = 0.0;

          // Definitions are merged before the placement is added, so the placement can refer to
          // them in the container.
          ContainerNaar.MergeDefinities(resultaat);

          // The definition offsets are all zero; the object id is passed as the placement code.
          DhGePlaatsOfVervangGeometrie.PlaatsOfVervangGeometrie(resultaat.Model3D, definitieX, definitieY, definitieZ, "", ContainerNaar.Model3D, modelCode);

          PlaatsDeSnedes(ContainerNaar, resultaat, resultNaam);
        }
      }

      // After the loop, the "gatCode" and "SMARKPNT" placements are removed, and elements on layer
      // "0.7" are hidden in 3D across every model definition.
      ContainerNaar.VerwijderModelPlaatsingen("gatCode", "", "");

      ContainerNaar.VerwijderModelPlaatsingen("SMARKPNT", "", "");
      foreach (IDhGeModelDefinitie gevelT in ContainerNaar.ModelDefinities)
      {
        foreach (DhGeElement cmp25 in gevelT.Elementen)
        {
          if (cmp25.Laag.Naam == "0.7")
            cmp25.AfbeeldenIn3D = false;
        }
      }

      #endregion

      return ContainerNaar;
    }

    /// <summary>
    /// Insertion placement. Loggia and balcony fillings are skipped. For outer walls, the position
    /// is taken from the shell's bounding-box corner and the neggemaat. For kozijn-category
    /// fillings, the frame geometry is added as a separate piece.
    /// </summary>
    public DhGeGeometrie ZetKozijnenInGevel3DViaInvoeging(DhGeGeometrie ContainerNaar, DhSchilPakketOpbouw PakketOpbouw,
      bool IsDakVlak, bool IsBinnenGevel, double GevelDeelHoek)
    {
      double definitieX = 0.0;
      double definitieY = 0.0;
      double definitieZ = 0.0;


      // Sections are ensured on the passed container as well, since callers may pass one that
      // lacks them.
      if (ContainerNaar.Snedes.IndexOf(SnedeType.DrieD) == -1) ContainerNaar.Snedes.Add(new DhGe2DModel(SnedeType.DrieD));
      if (ContainerNaar.Snedes.IndexOf(SnedeType.Symbool) == -1) ContainerNaar.Snedes.Add(new DhGe2DModel(SnedeType.Symbool));


      DhGeRichting normaalGevelVlak = new DhGeRichting((((DhGeOppervlak)SchilVulling.Oppervlak.Copy()).BasisVlak as DhGeBasisVlakPlat).Normaal);

      if (!IsDakVlak)
      {
        DhGeTransformatie txRot = new DhGeTransformatie();
        txRot.RoteerX(DhGeRichting.GradNaarRad(90.0));
        txRot.Transformeer(normaalGevelVlak);
      }

      double positieGevelPlaat = 0.0;

      // Walls get the outer-leaf correction subtracted, with a fixed side flag of true. Inner
      // walls keep 0, and roofs start from 0 and add their correction per filling.
      if (!IsDakVlak)
      {
        if (IsBinnenGevel)
        {
          positieGevelPlaat = 0;
        }
        else if (PakketOpbouw != null)
        {
          positieGevelPlaat = positieGevelPlaat - PakketOpbouw.UitLijningCorrectie(DhSchilPakketOpbouw.eUitlijningSchil.BuitenkantBuitenblad, true);
        }
      }


      string modelCode = "";


      #region Gevulde gaten CoreBatch
      for (int i = 0; i < GatVullingen.Count; i++)
      {
        DhConstructieDeelGatVulling deelGatVulling = GatVullingen[i];
        if(!(deelGatVulling is DhConstructieDeelGatVullingLoggia) && !(deelGatVulling is DhConstructieDeelGatVullingBalkon))
        {
          try
          {
            // Makes sure the kozijn instance has geometry before it is read. Any exception is
            // discarded, so one failing frame does not stop the loop.
            DhKozijn.VerzekerKozijnVanGeometrie(deelGatVulling.Instantie, false);
          }
          catch (Exception)
          {
          }
          // A filling that still has no geometry is skipped with continue.
          DhGeGeometrie geometrie = deelGatVulling.Geometrie;
          if(geometrie == null)
          {
            if (deelGatVulling.ConstructieInstantie.Typed<IConstruction>().Fillings().Any())
            {
              try
              {
                throw new DhException("Kozijn levert geen geometrie op");
              }
              catch
              {

              }
            }
            continue;
          }
          DhGeGeometrie resultaat = geometrie.Copy() as DhGeGeometrie;

          DhGePunt positieKozijn = deelGatVulling.Positie;

          modelCode = deelGatVulling.ObjectVerwijzing;
          if (modelCode == null) modelCode = "";
          bool IsDakkapelGat = deelGatVulling is DhConstructieDeelGatVullingDakKapel;

          bool isDakDoorvoer = deelGatVulling is DhConstructieDeelGatVullingDakdoorvoer;

          string resultNaam = "";
          // Dormer geometry is not corrected for single placement, so resultNaam stays empty for
          // it.
          if (!IsDakkapelGat)
          {
            resultaat = DhGePlaatsOfVervangGeometrie.CorrigeerModel3DVoor1Plaatsing(resultaat, ContainerNaar, out resultNaam);
          }

          // Dormers and roof penetrations are both rotated by minus the pitch.
          if (IsDakkapelGat || isDakDoorvoer)
          {
            DhGeTransformatie dakkapelTransform = new DhGeTransformatie();
            dakkapelTransform.RoteerX(-DhGeRichting.GradNaarRad(GevelDeelHoek));
            resultaat.Model3D.Transformeer(dakkapelTransform);
          }

          double uitlegLijnCorrectie = positieGevelPlaat;

          if (IsDakVlak)
          {
            // Roof windows are measured to the outer face of the outer leaf; other roof fillings
            // are measured to the outer face of the roof finish.
            if (deelGatVulling.IsDakRaam())
            {
              uitlegLijnCorrectie = uitlegLijnCorrectie + PakketOpbouw.UitLijningCorrectie(DhSchilPakketOpbouw.eUitlijningSchil.BuitenkantBuitenblad, true);
            }
            else if (PakketOpbouw != null)
            {
              uitlegLijnCorrectie = uitlegLijnCorrectie + PakketOpbouw.UitLijningCorrectie(DhSchilPakketOpbouw.eUitlijningSchil.BuitenkantDakAfwerking, true);
            }

            if (isDakDoorvoer)
            {
              var dakdoorvoerGat = deelGatVulling as DhConstructieDeelGatVullingDakdoorvoer;
              // A penetration on the ridge is lifted by tan(pitch) × correction thickness + 1.
              // With a pitch of 45° and a correction of 100, z rises by 101, and the swap below
              // then moves that value into y.
              if(dakdoorvoerGat.IsOnRoofRidge && PakketOpbouw != null)
              {
                var correctieDik = PakketOpbouw.UitLijningCorrectie(dakdoorvoerGat.UitlijnCorrectie(), true);
                var hoogte = Math.Tan(DhGeRichting.GradNaarRad(GevelDeelHoek)) * correctieDik;

                positieKozijn = new DhGePunt(positieKozijn.x, positieKozijn.y, positieKozijn.z + hoogte + 1);
              }
            }
            // The same swap as in the hole-only routine: (x, globalY, correction).
            positieKozijn = new DhGePunt(positieKozijn.x, positieKozijn.z, uitlegLijnCorrectie);
          }
          else if (IsBinnenGevel)
          {
            // Inner walls take y from positieGevelPlaat, which is 0 here, so the stored height
            // coordinate is dropped.
            positieKozijn = new DhGePunt(positieKozijn.x, positieGevelPlaat, positieKozijn.z);
          }
          else
          {
            // Outer walls use neggemaat 70 unless a frame supplies its own. y becomes
            // −AfstandUitlijningTotBuitenkant + nmw. With a distance of 250, a stored (500, 1130,
            // 300) and a corner (1000, 0) gives (1500, −180, 300).
            var deelMiddelPunt = SchilVulling.Oppervlak.BoundingBox.LinksOnderVoor;
            double nmw = 70;
            // Frame aanwezig... alleen dan van toepassing
            if (deelGatVulling.Frame != null)
            {
              nmw = deelGatVulling.Frame.Invoeging.NeggeMaat;
            }
            var nmwptY = -PakketOpbouw.AfstandUitlijningTotBuitenkant() + nmw;


            positieKozijn = new DhGePunt(positieKozijn.x + deelMiddelPunt.x, nmwptY, positieKozijn.z + deelMiddelPunt.y);
          }
          DhGeTransformatie trans = new DhGeTransformatie(positieKozijn);
          resultaat.Transformeer(trans);

          ContainerNaar.MergeDefinities(resultaat);


          DhGePlaatsOfVervangGeometrie.PlaatsOfVervangGeometrie(resultaat.Model3D, definitieX, definitieY, definitieZ, "", ContainerNaar.Model3D, modelCode);

          // Frame plaatsen
          if (deelGatVulling.Categorie.ToLower() == "kozijn" && deelGatVulling.Frame != null)
          {
            var frameGeometrie = deelGatVulling.Frame.GeefGeometrie();
            if (frameGeometrie != null)
            {
              DhGeTransformatie trans2 = new DhGeTransformatie();
              var posi = positieKozijn.Copy() as DhGePunt;
              // The frame sits NeggeMaat further back in y than the kozijn: a kozijn at y −180
              // with a NeggeMaat of 70 puts the frame at −250.
              posi.y -= deelGatVulling.Frame.Invoeging.NeggeMaat;
              trans2.Verplaats(posi);
              frameGeometrie.Transformeer(trans2);

              if (frameGeometrie != null)
              {
                ContainerNaar.MergeDefinities(frameGeometrie);
                ContainerNaar.Model3D.AddRange(frameGeometrie.Model3D);
              }
            }
          }


          PlaatsDeSnedes(ContainerNaar, resultaat, resultNaam);
        }
      }

      // The same clean-up as in the hole-only routine, run once after all fillings.
      ContainerNaar.VerwijderModelPlaatsingen("gatCode", "", "");
      ContainerNaar.VerwijderModelPlaatsingen("SMARKPNT", "", "");
      foreach (IDhGeModelDefinitie gevelT in ContainerNaar.ModelDefinities)
      {
        foreach (DhGeElement cmp25 in gevelT.Elementen)
        {
          if (cmp25.Laag.Naam == "0.7")
            cmp25.AfbeeldenIn3D = false;
        }
      }

      #endregion

      return ContainerNaar;
    }

    public DhGeGeometrie GeefFrameGeometrie()
    {

      return null;
    }


    /// <summary>
    /// Returns the planar placements with the hole-definition code that are found directly in
    /// testModel. If there are none, it checks the definition of each 3D form-fixed placement in
    /// turn and stops at the first that yields any. The result is empty when nothing matches.
    /// </summary>
    public List<DhGeElement> GeefGeNesteGatDefinities(DhGe3DVormvasteDefinitie testModel, DhGeGeometrie Container)
    {
      List<DhGeElement> gatdef = new List<DhGeElement>();

      gatdef = testModel.Where(x => x is DhGe2DVlakvormigePlaatsing && ((DhGeModelPlaatsing)(x as DhGe2DVlakvormigePlaatsing)).Code == DhGeCadCode.GatDefinitieCode).ToList();
      if (gatdef.Count == 0)
      {
        foreach (DhGe3DVormvastePlaatsing vormvast3DPlaatsing in testModel.Where(x => x is DhGe3DVormvastePlaatsing))
        {
          // The placement's code is used as the key into the container's model definitions, and
          // the entry is cast with `as`.
          gatdef = (Container.ModelDefinities[vormvast3DPlaatsing.Code] as DhGe3DVormvasteDefinitie).Where(x => x is DhGe2DVlakvormigePlaatsing && ((DhGeModelPlaatsing)(x as DhGe2DVlakvormigePlaatsing)).Code == DhGeCadCode.GatDefinitieCode).ToList();
          if (gatdef.Count > 0)
          {
            break;
          }
        }
      }
      return gatdef;
    }

    public DhGeGeometrie PlaatsDeSnedes(DhGeGeometrie ContainerNaar, DhGeGeometrie ContainerVan, string modelCode)
    {
      return ContainerNaar;
    }

    /// <summary>
    /// Walks from the kozijn to its opening, that opening's filling, the filling's opening, and
    /// then that opening's construction part. Each step must find exactly one instance, otherwise
    /// null is returned. The last step uses GeefInstantieSubInstanties rather than
    /// GeefSubInstantieInstanties.
    /// </summary>
    private DhInstantie VanKozijnNaarSchil(DhInstantie Kozijn)
    {
      DhInstantie resultaat = null;
      DhInstantiesModel instantiesModel = ((DhDbObject)Kozijn).Model.InstantiesModel as DhInstantiesModel;

      DhBasisGuidLijst schillen = instantiesModel.GeefSubInstantieInstanties(((DhBasisObject)Kozijn).ObjectId, DorviNo.DhDbKlasseEnum.ConstructionGat, StructureItem.OpeningFilling);
      if (schillen.Count == 1)
      {
        DhBasisGuidLijst schil = instantiesModel.GeefSubInstantieInstanties(schillen[0], DorviNo.DhDbKlasseEnum.ConstructionVulling, StructureItem.ConstructionFillings);
        if (schil.Count == 1)
        {
          DhBasisGuidLijst gat = instantiesModel.GeefSubInstantieInstanties(schil[0], DorviNo.DhDbKlasseEnum.ConstructionVulling, StructureItem.ConstructionOpenings);
          if (gat.Count == 1)
          {
            DhBasisGuidLijst schils = instantiesModel.GeefInstantieSubInstanties(gat[0], DorviNo.DhDbKlasseEnum.ConstructionDeel, StructureItem.ConstructionFillings);
            if (schils.Count == 1)
            {
              return instantiesModel.GeefInstantie(schils[0]);
            }
          }
        }
      }
      return resultaat;
    }
    #endregion
  }
}
