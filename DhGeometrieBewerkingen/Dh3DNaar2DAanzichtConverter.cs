/*
 * Converts a 3D model into a 2D view drawing. ZetAanzichtRichting picks one of four side views or
 * a downward section and builds the naarVlak mapping. VerwerkModel then pushes an empty 2D model
 * on a stack, sends each element by type to a VerwerkElement overload, and sorts the result by
 * depth. Most overloads ask GeefModelDefinitieBasisVanKijkRichting for a view definition, whose
 * code is the source code with characters rewritten; when none exists they project or copy the
 * geometry through naarVlak. Every output goes through VoegToeAanModel, which appends to the model
 * on top of the stack and records a depth in a parallel list. CreatePlanView is a separate path
 * that cuts the model at SnedeHoogte; log lines are gathered and ToonLog writes them to a file.
 */
using LorsaLin;
using DhGeometrie;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;

namespace DhGeometrieBewerkingen
{
  /// <summary>
  /// Holds the view state (naarVlak, kijkRichting, projectieVlak and the section flags) shared by
  /// all processing methods. ZetAanzichtRichting must be called before VerwerkModel, because
  /// VerwerkModel returns null while kijkRichting is still null.
  /// </summary>
  public class Dh3DNaar2DAanzichtConverter
  {
    /// <summary>
    /// Sets the defaults: a section range from SnedeVlak 0 up to SnedeHoogte 800, with bounding-box
    /// filtering on. It registers a drawing style in the target geometry and hands that style, with
    /// the code "okevlak", to MaakBasisDefinitieVlakvormig. The massive-element and extrusion paths
    /// later use that code as their fallback surface code.
    /// </summary>
    public Dh3DNaar2DAanzichtConverter(DhGeGeometrie geom)
    {
      SnedeNaam = "Snede";
      NieuweGeometrie = geom;

      // The same literal is repeated in VerwerkExtrusies and in the massive-element overload, so
      // all three must stay equal.
      string oneindigKleinVlak = "okevlak";
      IsSnedeNaarOnder = false;
      IsDoorsnedeAanzicht = false;
      CheckOpBoundingBox  = true;
      SnedeVlak = 0;
      SnedeHoogte = 800;
      // The style gets a black line of thickness 0.25 and a white solid fill, each with a scale
      // set built with true.
      var b = new DhGeSchaalLijnStijl(Color.Black, new DhGeSchaalSet(true))
      {
        Dikte = 0.25
      };
      var lijnStijl = new DhGeLijnStijl();
      lijnStijl.Add(b);
      DhGeTekenStijl stijl = new DhGeTekenStijl();

      stijl.LijnStijl = lijnStijl;

      var vlakStijl = new DhGeVlakStijl();
      vlakStijl.Add(new DhGeVlakMassief(Color.White, new DhGeSchaalSet(true)));
      stijl.VlakStijl = vlakStijl;
      
      // The style is stored under a freshly generated id, and the indexer lookup guards against
      // adding a second definition with the same id.
      Guid id = Guid.NewGuid();
      stijl.ObjectId = id;
      if (stijl != null && geom.AfbeeldDefinities[id] == null)
        geom.AfbeeldDefinities.Add(stijl);


      DhGeometrieBewerking.MaakBasisDefinitieVlakvormig(oneindigKleinVlak, NieuweGeometrie, stijl);


      // HuidigModel and DoelDieptes read the last stack entry, so they only work after a
      // PushModel.
      mModelStack = new List<DoelModelEnDiepteElement>();
      mLogging = new List<string>();
    }

    DhGeGeometrie NieuweGeometrie { get; set; }
    /// <summary>
    /// Maps world coordinates into the drawing plane of the chosen view. Points, surfaces, copies
    /// and bounding boxes all pass through it before they reach the output model.
    /// </summary>
    DhGeTransformatie naarVlak { get; set; }
    /// <summary>
    /// Direction of sight. It is compared with placement directions and surface normals to pick
    /// view definitions and to skip faces seen edge-on.
    /// </summary>
    DhGeRichting kijkRichting { get; set; }
    /// <summary>
    /// Plane through the origin, used by the surface and parameter-point overloads as the
    /// projection target.
    /// </summary>
    DhGeBasisVlakPlat projectieVlak { get; set; }

    /// <summary>
    /// 
    /// Als IsSnedeNaarOnder gezet wordt, 
    /// dan wordt bij de rendering ook een snede gemaakt
    /// 
    /// </summary>
    bool IsSnedeNaarOnder { get; set; }
    /// <summary>
    /// 
    /// De hoogte van een snede tentoonstelling
    /// 
    /// </summary>
    public double SnedeHoogte { get; set; }
    /// <summary>
    /// 
    /// De onderkant waarmee gesnede wordt, bij een snede
    /// 
    /// </summary>
    public double SnedeVlak { get; set; }
    /// <summary>
    /// 
    /// Check de elementen op de bounding box op de zs
    /// 
    /// </summary>
    public bool CheckOpBoundingBox { get; set; }

    /// <summary>
    /// Used in log headers, and as the suffix of definitions generated in section mode, for example
    /// "K12_snede naar onder".
    /// </summary>
    string SnedeNaam { get; set; }
    /// <summary>
    /// When set, VerwerkElementen clips elements against SnedeVlak in view space, and
    /// CreatePlanView asks DhGeSnede for SnedeEnAanzicht instead of Snede.
    /// </summary>
    public bool IsDoorsnedeAanzicht { get; set; }

    /// <summary>
    /// Reset for every element in VerwerkElementen. When true, VoegToeAanModel records depth 0,
    /// long codes get '6' instead of '7' at index 7, and massive elements try '5' at index 7.
    /// </summary>
    bool IsElementDoorsneden { get; set; }
    
    /// <summary>
    /// 
    /// Zet de aanzichtrichting op n van +xs, -xs, +ys, -ys
    /// 
    /// </summary>
    /// <param name="aanzichtRichting">
    /// Kijk tegen de projectie vlak aan
    /// </param>
    /// <returns></returns>
    public bool ZetAanzichtRichting(SnedeType aanzichtRichting)
    {
      // Default that is kept when the switch returns false, so kijkRichting is never null after
      // this call.
      kijkRichting = new DhGeRichting(0, -1, 0);

      naarVlak = new DhGeTransformatie();
      projectieVlak = new DhGeBasisVlakPlat();

      DhGeRichting roteerAssen = new DhGeRichting(1, 0, 0.0);
      double rx = 0;

      switch (aanzichtRichting)
      {
        //    vlak
        //    j

        // 
        // -> i
        case SnedeType.VoorAanzicht:
          // Front view: plane with normal +Y through the origin, looking along +Y. Its clipping
          // plane is SnedeVlak -2000, in the view space that naarVlak produces.
          projectieVlak = new DhGeBasisVlakPlat(DhGeRichting.YAs(), new DhGePunt(0, 0, 0));
          roteerAssen = new DhGeRichting(1, 0, 0.0);
          kijkRichting = new DhGeRichting(0, 1.0, 0.0);
          SnedeNaam = "vooraanzicht";
          IsSnedeNaarOnder = false;
          // Front and left views clip at -2000, back and right views at +2000. The value only
          // matters when IsDoorsnedeAanzicht is set.
          SnedeVlak = -2000;
          break;
        case SnedeType.AchterAanzicht:
          projectieVlak = new DhGeBasisVlakPlat(-DhGeRichting.YAs(), new DhGePunt(0, 0, 0));
          roteerAssen = new DhGeRichting(-1, 0, 0.0);
          // The back view adds a half turn about Z to the common -π/2 tilt. The left and right
          // views use ±π/2 instead.
          rx = -Math.PI ;
          kijkRichting = new DhGeRichting(0, -1.0, 0.0);
          SnedeNaam = "achteraanzicht";
          IsSnedeNaarOnder = false;
          SnedeVlak = 2000;
          break;
        case SnedeType.LinkerAanzicht:
          // 
          // vlak -> i
          //     j

          projectieVlak = new DhGeBasisVlakPlat(DhGeRichting.XAs(), new DhGePunt(0, 0, 0));
          roteerAssen = new DhGeRichting(0, -1.0, 0.0);
          rx = Math.PI / 2;
          kijkRichting = new DhGeRichting(1.0, 0, 0.0);
          SnedeNaam = "linkeraanzicht";
          IsSnedeNaarOnder = false;
          SnedeVlak = -2000;
          break;
        case SnedeType.RechterAanzicht:
          //  j
          //  vlak
          // <- i

          projectieVlak = new DhGeBasisVlakPlat(-DhGeRichting.XAs(), new DhGePunt(0, 0, 0));
          roteerAssen = new DhGeRichting(0, 1.0, 0.0);
          rx = -Math.PI / 2;
          kijkRichting = new DhGeRichting(-1, 0, 0.0);
          SnedeNaam = "rechteraanzicht";
          IsSnedeNaarOnder = false;
          SnedeVlak = 2000;
          break;
        // Looks straight down (0,0,-1) onto a plane with normal -Z. SnedeVlak is not changed here,
        // so it keeps whatever value it had before, 0 after construction.
        case SnedeType.SnedeNaarOnder:
          SnedeNaam = "snede naar onder";
          projectieVlak = new DhGeBasisVlakPlat(-DhGeRichting.ZAs(), new DhGePunt(0, 0, 0));
          roteerAssen = new DhGeRichting(1, 0, 0.0);
          rx = 0;
          kijkRichting = new DhGeRichting(0, 0, -1);

          // This flag switches the element overloads to their section branches and keeps naarVlak
          // free of the view rotations below.
          IsSnedeNaarOnder = true;
          break;
        case SnedeType.BovenAanzicht:
          // j wijst naar +zs
          // 0,y
          // -> i
          SnedeNaam = "bovenaanzicht";
          // Only the name is set, and the call reports failure.
          return false;
        case SnedeType.OnderAanzicht:
          // j wijst naar +ys
          // 0,y
          // -> -i
          SnedeNaam = "onderaanzicht";
          return false;
        default:
          return false;
      }
      // Skipped for the downward section, so naarVlak stays as constructed in that mode.
      if (!IsSnedeNaarOnder)
      {
        naarVlak.Roteer(roteerAssen, -Math.PI / 2, new DhGePunt(0, 0, 0));
        var rotZ = new DhGeTransformatie();
        rotZ.Roteer(DhGeRichting.ZAs(), rx, new DhGePunt(0, 0, 0));
        naarVlak = naarVlak * rotZ;
      }

      return true;
    }

    /// <summary>
    /// Places a 2D fixed placement. When a view definition exists, a new placement of that code is
    /// put at the source point, raised by ReferentieHoogte when HoogteInfo is present and mapped
    /// through naarVlak. When none exists, the missing code is logged and a copy transformed by
    /// naarVlak is added under its own code. The method returns false only for null input.
    /// </summary>
    bool VerwerkElement(DhGe2DVormvastePlaatsing vvpl)
    {
      if (vvpl == null)
        return false;

      LogBeginVerwerken(vvpl);


      IDhGeModelDefinitie organiek = null;
      string gewensteCode = "";
      bool spiegelX = false;
      organiek = GeefModelDefinitieBasisVanKijkRichting(vvpl, out gewensteCode, out spiegelX);

      // Er is een 2D definitie voor de kijkrichting
      if (organiek != null)
      {
        // The new placement gets a pure translation to the mapped point. Rotation of the source is
        // not carried over; only mirroring is applied later.
        DhGeTransformatie transform = new DhGeTransformatie();
        DhGePunt orgPunt = vvpl.Punt;
        var hi = vvpl.HoogteInfo;
        var refHoogte = 0.0;
        if (hi != null)
        {
          refHoogte = hi.ReferentieHoogte;
          orgPunt.z += refHoogte;
        }
        naarVlak.Transformeer(orgPunt);
        transform.Verplaats(orgPunt);

        // A view definition of any other kind still returns true but adds nothing.
        if (organiek is DhGe2DVormvasteDefinitie)
        {
          DhGe2DVormvastePlaatsing nieuwElement = new DhGe2DVormvastePlaatsing(organiek.Code, transform, vvpl.SchaalSet);

          nieuwElement.Laag = vvpl.Laag;
          CorrigeeerVoorSpiegeling(vvpl, nieuwElement, spiegelX);
          nieuwElement.IsRechtsDraaiend = vvpl.IsRechtsDraaiend;

          ZetTekstWaardesOver(vvpl, nieuwElement);

          VoegToeAanModel(nieuwElement, vvpl.BoundingBox, organiek.Code);
        }

        return true;
      }
      else
      {
        LogNietVerwerkbaar(gewensteCode);
        // The temporary 3D model gets the same parent as Model3D, and the copy is added to it
        // before it goes to the output model.
        DhGe3DModel model = new DhGe3DModel();
        model.Parent = NieuweGeometrie.Model3D.Parent;

        DhGe2DVormvastePlaatsing vvplCopy = (DhGe2DVormvastePlaatsing)vvpl.Copy();
        vvplCopy.Transformeer(naarVlak);

        model.Add(vvplCopy);

        ZetTekstWaardesOver(vvpl, vvplCopy);

        VoegToeAanModel(vvplCopy, vvpl.BoundingBox, vvplCopy.Code);
        return true;
      }
    }
    /// <summary>
    /// Handles a 3D fixed placement in four ways. A 2D fixed view definition becomes a placement
    /// moved to the mapped source origin. A line-shaped view definition becomes a line along the
    /// placement height. With no definition in section mode, a per-component section definition is
    /// generated and placed. With no definition in a side view, a copy is mapped through naarVlak.
    /// </summary>
    bool VerwerkElement(DhGe3DVormvastePlaatsing vvpl)
    {
      if (vvpl == null)
        return false;

      LogBeginVerwerken(vvpl);

      IDhGeModelDefinitie organiek = null;
      string gewensteCode = "";
      bool spiegelX = false;
      organiek = GeefModelDefinitieBasisVanKijkRichting(vvpl, out gewensteCode, out spiegelX);


      if (organiek != null)
      {
        DhGeTransformatie transform = new DhGeTransformatie();
        // In section mode naarVlak has no rotation, so the source transformation is reused
        // directly. For side views the new placement starts from a new transformation, and its
        // position is corrected below by comparing origins.
        if (!IsSnedeNaarOnder)
        {
          DhGePunt orgPunt = vvpl.Punt;
          var hi = vvpl.HoogteInfo;
          var refHoogte = 0.0;
          if (hi != null)
          {
            refHoogte = hi.ReferentieHoogte;
            orgPunt.z += refHoogte;
          }

          naarVlak.Transformeer(orgPunt);
        }
        else
        {
          transform = vvpl.Transformatie;
        }

        if (organiek is DhGe2DVormvasteDefinitie)
        {
          DhGe2DVormvastePlaatsing nieuwElement = new DhGe2DVormvastePlaatsing(organiek.Code, transform, vvpl.SchaalSet);

          nieuwElement.Laag = vvpl.Laag;

          CorrigeeerVoorSpiegeling(vvpl, nieuwElement, spiegelX);
          DhGePunt oorsprong = vvpl.GeefOorsprong();

          DhGePunt compPunt = nieuwElement.GeefOorsprong();
          // If the new placement's origin differs from the source origin, the source origin is
          // copied, mapped through naarVlak and applied as a translation.
          if (oorsprong != compPunt)
          {
            DhGePunt copyPunt = new DhGePunt(oorsprong);

            naarVlak.Transformeer(copyPunt);
            var tr = new DhGeTransformatie(copyPunt);
            nieuwElement.Transformeer(tr);
          }

          nieuwElement.IsRechtsDraaiend = vvpl.IsRechtsDraaiend;

          // The depth comes from the box of the placed dependent elements rather than from the
          // placement's own box.
          var bounds = DisplayBoundingBox(vvpl);
          ZetTekstWaardesOver(vvpl, nieuwElement);
          VoegToeAanModel(nieuwElement, bounds, organiek.Code);
        }
        else if (organiek is DhGe2DLijnvormigeDefinitie)
        {
          // The line-shaped result is added inside that helper, which adds nothing when HoogteInfo
          // is missing.
          Maak2DLijnvormigePlaatsingUit3Dplaatsing(organiek.Code, vvpl);
          return true;
        }

        return true;
      }
      else
      {
        // Er is geen 2DDefinitie beschikbaar die gedefinieerd is naar de gekozen projectie richting.

        if (IsSnedeNaarOnder)
        {
          // Placements whose code has no definition at all are skipped, yet counted as handled.
          if (NieuweGeometrie.ModelDefinities[vvpl.Code] == null)
          {
            // Niet bestaande componenten overslaan
            return true;
          }

          DhGe3DModel model = new DhGe3DModel();
          model.Parent = NieuweGeometrie.Model3D.Parent;

          // Only the model placements among the split parts are collected and processed
          // recursively below.
          foreach (var item in vvpl.Splits().Where(d => d is DhGeModelPlaatsing))
          {
            model.Add(item as DhGe0DElement);
          }

          // For example, code "K12" with SnedeNaam "snede naar onder" gives "K12_snede naar
          // onder".
          var code = vvpl.Code + "_" + SnedeNaam;

       
          // The definition is generated only on first use, so later placements of the same
          // component reuse it and only add a placement.
          if (!BestaatDefinitie(code))
          {
            DhGe2DModel definitieModel = new DhGe2DVormvasteDefinitie(code);

            // Pushing makes every VoegToeAanModel call in the recursive VerwerkElementen land in
            // definitieModel. PopModel then restores the outer model, so push and pop must stay
            // paired.
            PushModel(definitieModel);
            DoelDieptes.Add(0);
            VerwerkElementen(model);
            var dummy = new List<double>();
            definitieModel = PopModel(out dummy);                   

            // We zijn niet geinteresseerd in de transformaties
            // die worden terug gedraaid door naarVlak, of op de hoogte
            // daarom gebruiken we de transformatie van vvpl ( de bron plaatsing)
            // en draaien we die terug. 
            definitieModel.Transformeer(vvpl.Transformatie.Inverteer());

            // After the inverse transformation the definition holds the component in its own local
            // coordinates, so placing it with the source transformation puts it back where it
            // belongs.
            NieuweGeometrie.ModelDefinities.Add(definitieModel as DhGe2DVormvasteDefinitie);
          }

          Maak2DVormvastePlaatsingUit3Dplaatsing(code, vvpl);
          return true;
        }
        else
        {
          LogNietVerwerkbaar(gewensteCode);
          DhGe3DModel model = new DhGe3DModel();
          model.Parent = NieuweGeometrie.Model3D.Parent;

          DhGeModelPlaatsing vvplCopy = (DhGeModelPlaatsing)vvpl.Copy();
          vvplCopy.Transformeer(naarVlak);

          model.Add(vvplCopy);
          ZetTekstWaardesOver(vvpl, vvplCopy);
          VoegToeAanModel(vvplCopy, vvpl.Punt, vvplCopy.Code);
        }
      }

      return true;
    }

    /// <summary>
    /// Mirrors the placement in X about its own point when spiegelX is set. Otherwise the placement
    /// is left unchanged.
    /// </summary>
    private void CorrigeeerVoorSpiegeling(DhGe3DVormvastePlaatsing vvpl, DhGeModelPlaatsing plaatsing, bool spiegelX)
    {
      var tr = new DhGeTransformatie(vvpl.Transformatie);
      CorrigeeerVoorSpiegeling(tr, plaatsing, spiegelX);
    }
    private void CorrigeeerVoorSpiegeling(DhGe2DVormvastePlaatsing vvpl, DhGeModelPlaatsing plaatsing, bool spiegelX)
    {
      var tr = vvpl.Transformatie;
      CorrigeeerVoorSpiegeling(tr, plaatsing, spiegelX);
    }

    /// <summary>
    /// The mirror is a scale of -1 along X centred on plaatsing.Punt, so the placement keeps its
    /// position while its shape flips.
    /// </summary>
    private void CorrigeeerVoorSpiegeling(DhGeTransformatie trOrg, DhGeModelPlaatsing plaatsing, bool spiegelX)
    {
      var trFinal = new DhGeTransformatie();

      if (spiegelX)
      {
        trFinal.SchaalX(-1, plaatsing.Punt);
        plaatsing.Transformeer(trFinal);
      }
    }

    /// <summary>
    /// Filters each element against the active section settings, then sends it to exactly one
    /// overload: the first type in the cast chain that matches. Unlisted types only produce an
    /// error log line.
    /// </summary>
    void VerwerkElementen(DhGeElementen elementen)
    {
      foreach (DhGeElement element in elementen)
      {
        IsElementDoorsneden = false;

        if (IsSnedeNaarOnder)
        {
          // In section mode, a model placement's box is replaced by the box of the elements
          // PlaatsAfhankelijkeElementen generates into a temporary model with the same parent.
          var bb = element.BoundingBox;

          if (element is DhGeModelPlaatsing) 
          {
            DhGeElementen newElements;
            if (element.Parent is DhGe2DModel)
            {
              newElements = new DhGe2DModel();
              newElements.Parent = element.Parent;

            } else
            {
              newElements = new DhGe3DModel();
              newElements.Parent = element.Parent;
            }

            (element as DhGeModelPlaatsing).PlaatsAfhankelijkeElementen(newElements);

            bb = newElements.BoundingBox;
          }

          // This filter is controlled by the public CheckOpBoundingBox.
          if (CheckOpBoundingBox && (bb.ZMin > SnedeHoogte || bb.ZMax < SnedeVlak))
            continue;
        }

        // Clipping in view space against SnedeVlak. An element above the plane (ZMin > SnedeVlak)
        // is skipped. One crossing it is marked as cut. One wholly below is kept but marked as not
        // cut.
        if (IsDoorsnedeAanzicht)
        {
          // A box with no length and no depth is replaced by the display box of the placed
          // elements.
          var bb = new DhGeBoundingBox(element.BoundingBox);

          if(bb.Lengte ==0 && bb.Lengte ==0 && bb.Diepte == 0)
          {
            bb = DisplayBoundingBox(element);
          }

          // Example for the front view with SnedeVlak -2000: a mapped box from -2500 to -1500
          // crosses the plane and is marked as cut, while one from -1900 to -1000 is skipped.
          bb = bb.Transformeer(naarVlak);

          if(bb.ZMax < SnedeVlak)
          {
            if (IsDoorsnedeAanzicht)
            {
              // Dan moeten kaarsrechte lijnen met lengte 0
              // nog weergegeven worden
              // Die hebben dan misschien ook niet de verwachte bounding box.
              IsElementDoorsneden = false;
            }
            else
              continue;
          }
          else if (bb.ZMin > SnedeVlak )
            continue;
          else
            IsElementDoorsneden = true;


        }

        // Each cast yields null for non-matching types, so only one variable is non-null for the
        // chain below to test.
        DhGe2DVormvastePlaatsing vvpl2D = element as DhGe2DVormvastePlaatsing;
        DhGe3DVormvastePlaatsing vvpl = element as DhGe3DVormvastePlaatsing;
        DhGe2DLijnvormigePlaatsing lvpl = element as DhGe2DLijnvormigePlaatsing;
        DhGeMassiefElement me = element as DhGeMassiefElement;
        DhGe2DObleroParametrischePlaatsing app = element as DhGe2DObleroParametrischePlaatsing;
        DhGe2DVlakvormigePlaatsing vp = element as DhGe2DVlakvormigePlaatsing;
        DhGeParameterRekPunt pParam = element as DhGeParameterRekPunt;
        DhGeReferentiePunt refPunt = element as DhGeReferentiePunt;
        DhGeAanklikPunt anklikPunt = element as DhGeAanklikPunt;
        DhGeMaatElement maat = element as DhGeMaatElement;

        if (vvpl2D != null) // DhGe2DVormvastePlaatsing is subtype of DhGe3DVormvastePlaatsing
          VerwerkElement(vvpl2D);
        else if (me != null)
          VerwerkElement(me);
        else if (app != null)
          VerwerkElement(app);
        else if (vp != null)
          VerwerkElement(vp);
        else if (pParam != null)
          VerwerkElement(pParam);
        else if (lvpl != null)
          VerwerkElement(lvpl);
        else if (vvpl != null)
          VerwerkElement(vvpl);
        else if (refPunt != null)
          VerwerkElement(refPunt);
        else if (anklikPunt != null)
          VerwerkElement(anklikPunt);
        else if (maat != null)
          VerwerkElement(maat);
        else if (element is DhGeMaatDrager)
          VerwerkElement(element as DhGeMaatDrager);
        else
        {
          LogError(string.Format("Element {0} niet verwerkt ", element.TypeNaam));
        }
      }
    }

    /// <summary>
    /// 
    /// Geeft een plan om een ruimte in te delen van een model.
    /// het model wordt opgeslagen in de geometrie.snedes
    /// collectie.
    /// </summary>
    /// <param name="planName">
    /// De naam van het plan
    /// </param>
    /// <returns></returns>
    public DhGe2DModel CreateSnedeModel(string planName)
    {
      DhGe2DModel newView = new DhGe2DModel(SnedeType.SnedeNaarOnder);
      newView.SnedeNaam = planName;
      NieuweGeometrie.Snedes.Add(newView);
      return newView;
    }

    /// <summary>
    /// 
    /// Deze methode kijkt naar alle 3D vormvaste plaatsingen die er in het model
    /// zit. Deze definities worden gebruikt om te checken welke elementen er in
    /// de plattegrond (newView) moeten worden aangegeven
    /// 
    /// Vervolgens wordt er uitgezocht welke definities uit het model op de 
    /// plattegrond worden gezet.
    /// 
    /// </summary>
    /// <param name="newView">
    /// </param>
    public void CreatePlanView(DhGe2DModel newView, bool processMassieveElementen = true)
    {

      DhGeBasisVlakPlat snede = new DhGeBasisVlakPlat(new DhGeRichting(0, 0, 1), new DhGePunt(0, 0, SnedeHoogte));

      var opties = DhGeSnede.DoorsnedeOpties.Snede;

      if(IsDoorsnedeAanzicht)
      {
        opties = DhGeSnede.DoorsnedeOpties.SnedeEnAanzicht;
      }

      if (processMassieveElementen)
      {
        var model = DhGeSnede.Doorsnede(NieuweGeometrie.Model3D, snede, new DhGeSchaalSet(true), opties, true);
        newView.AddRange(model);
      }

      var vvpls = NieuweGeometrie.Model3D.OfType<DhGe3DVormvastePlaatsing>();
      foreach (var vvpl in vvpls)
      {
        try
        {
          // Example with SnedeHoogte 800: a box from 0 to 700 is skipped, one from 900 to 1000 is
          // skipped, and one from 0 to 2400 is kept. A box touching exactly 800 is kept.
          if (CheckOpBoundingBox)
          {
            var bounds = DisplayBoundingBox(vvpl);

            if (bounds.ZMax < SnedeHoogte)
              continue;
            if (bounds.ZMin > SnedeHoogte)
              continue;
          }

          // The global transformation is passed through Schakel3DUit before it is used as the
          // outer transformation of the plan placement.
          var copy = vvpl.GlobaleTransformatie;
          copy.Schakel3DUit();

          newView.AddRange(ProcessForPlanView(vvpl, copy));
        }
        catch (DhException)
        {
        }
      }
    }

    /// <summary>
    /// Works down through nested definitions until a view-specific definition is found. Every
    /// nested placement gets its own transformation combined with the outer transformation trans.
    /// </summary>
    DhGeElementen ProcessForPlanView(DhGe3DVormvastePlaatsing bronPlaatsing, DhGeTransformatie trans)
    {
      DhGe2DModel gekeken2D = new DhGe2DModel();

      IDhGeModelDefinitie organiek = null;
      string gewensteCode = "";
      bool spiegelX = false;
      organiek = GeefModelDefinitieBasisVanKijkRichting(bronPlaatsing, out gewensteCode, out spiegelX);
      if (organiek != null)
      {
        // Uses gewensteCode, which becomes the alternative 'P' code when that fallback was the one
        // found.
        DhGe2DVormvastePlaatsing nieuwElement = new DhGe2DVormvastePlaatsing(gewensteCode, trans, bronPlaatsing.SchaalSet);
        nieuwElement.Laag = bronPlaatsing.Laag;
        ZetTekstWaardesOver(bronPlaatsing, nieuwElement);
        gekeken2D.Add(nieuwElement);
        return gekeken2D;
      }
      else
      {
        DhGe3DModelDefinitie model = NieuweGeometrie.ModelDefinities[bronPlaatsing.Code] as DhGe3DModelDefinitie;

        if (model != null)
        {
          var vvpls = model.OfType<DhGe3DVormvastePlaatsing>();

          foreach (var vvpl in vvpls)
          {
            // Each nested placement's transformation is multiplied with the accumulated outer one,
            // so deeper levels compose all enclosing transformations.
            var nested = vvpl.Transformatie * trans;
            nested.Schakel3DUit();
            gekeken2D.AddRange(ProcessForPlanView(vvpl, nested));
          }
        }
      }

      return gekeken2D;
    }


    /// <summary>
    /// Pushes a fresh named model, processes all elements into it, and sorts it by depth. In
    /// section mode it also cuts the input at SnedeHoogte and adds the cut geometry with an empty
    /// code. It returns null when no view direction was set.
    /// </summary>
    public DhGe2DModel VerwerkModel(DhGeElementen elementen)
    {
      LogScheiding();
      LogInfo(string.Format("Begin verwerken {0}", SnedeNaam));
      if (kijkRichting == null)
      {
        LogError("Geen kijkrichting mee geven bij VerwerkModel");
        return null;
      }

      LogInfo(string.Format("Kijk richting {0}", kijkRichting.BoomViewerInfo));
      LogScheiding();
      DhGe2DModel model = new DhGe2DModel();
      model.SnedeNaam = SnedeNaam;
      PushModel(model);
      VerwerkElementen(elementen);

      if (IsSnedeNaarOnder)
      {
        DhGeBasisVlakPlat snede = new DhGeBasisVlakPlat(new DhGeRichting(0, 0, 1), new DhGePunt(0, 0, SnedeHoogte));
        // The cut requires the input collection to be a DhGe3DModel. The resulting elements are
        // added with their own boxes.
        var newModel = DhGeSnede.Doorsnede(elementen as DhGe3DModel, snede, new DhGeSchaalSet(true), DhGeSnede.DoorsnedeOpties.Snede, negeerUitgesloten: false);
      
        foreach (var element in newModel)
        {
          VoegToeAanModel(element, element.BoundingBox, "");
        }
      }

      // Sorting relies on DoelDieptes holding exactly one depth per element of HuidigModel, in the
      // same order.
      SorteerOpZDiepte();

      return model;
    }

    /// <summary>
    /// Returns the sign of (fwd × targetDir) · up. For fwd X, targetDir Y and up Z, the cross
    /// product is Z and the result is 1; swapping fwd and targetDir gives -1; parallel vectors give
    /// 0.
    /// </summary>
    private static double AngleDir(DhGeRichting fwd, DhGeRichting targetDir, DhGeRichting up)
    {
      var dot = DhGeRichting.InProduct(DhGeRichting.UitProduct(fwd, targetDir), up);
      if (dot > 0.0f)
        return 1;
      else if (dot < 0)
        return -1;
      return 0;
    }


    /// <summary>
    /// 
    /// Kijkt of in de model definities in de kijk richting een aanzicht
    /// op een negatief assenstelsel bestaat. 
    /// 
    /// Zo niet een aanzicht op een positief assenstelsel.
    /// 
    /// Zo niet op een negatief assenstelsel
    /// 
    /// Zo niet op een positief assenstelsel.
    /// 
    /// </summary>
    /// <param name="vvpl"></param>
    /// <returns></returns>
    private IDhGeModelDefinitie GeefModelDefinitieBasisVanKijkRichting(DhGeModelPlaatsing vvpl, out string gewensteCode, out bool spiegelX)
    {
      gewensteCode = "";
      spiegelX = false;
      IDhGeModelDefinitie organiek = null;
      if (vvpl == null)
        return organiek;

      

      DhGeModelPlaatsing bron = vvpl;

      string bronCode = vvpl.Code;

      // An empty code yields null with an empty gewensteCode.
      if (string.IsNullOrEmpty(bronCode))
        return organiek;

      // A code starting with "az" is
      // redirected to its first nested 3D placement, but only when that placement's code starts
      // with '>'.
      if (bronCode.Length >= 2 && bronCode.Substring(0, 2).ToLower() == "az")
      {
        var azDefinitie = NieuweGeometrie.ModelDefinities[bronCode];
        var az = azDefinitie == null ? null : azDefinitie.Elementen.Where(x => x is DhGe3DVormvastePlaatsing).FirstOrDefault() as DhGe3DVormvastePlaatsing;
        if(az != null)
        {
          if (az.Code[0] == '>')
          {
            bronCode = az.Code;
            bron = az;
          }
        }
      }

      // The hole definition is used unchanged in every view.
      if (bronCode == DhGeCadCode.GatDefinitieCode)
      {
        gewensteCode = DhGeCadCode.GatDefinitieCode;
        return NieuweGeometrie.ModelDefinities[DhGeCadCode.GatDefinitieCode];
      }

      char[] gewensteCodeChars = bronCode.ToCharArray();
      string alternatieveCode = null;

      bool isRechtsBoven = bronCode[0] == '+';
      bool isRechts = bronCode[0] == '=';
      bool isBoven = bronCode[0] == '>';
      bool isHorizontaal = bronCode[0] == '#';
      bool isLinks = bronCode[0] == '<';

      // The placement direction is the X axis carried through the source location transformation.
      // For '>' and '<' codes the placement's PlaatsRichting is used instead.
      DhGeRichting plaatsingsRichting = DhGeRichting.XAs();

      var plaatsingTr = bron.GeefLokatieTransformatie();
      plaatsingTr.Transformeer(plaatsingsRichting);
      
      if(isBoven || isLinks)
      {
        plaatsingsRichting = vvpl.PlaatsRichting;
      }


      plaatsingsRichting.Normaliseer();

      // Special case
      if (IsSnedeNaarOnder)
      {
        if (isRechtsBoven || isRechts || isBoven  || isHorizontaal || isLinks)
        {
          if (bronCode.Length >= 2)
          {
            gewensteCodeChars[1] = 'M';

            if (IsSnedeNaarOnder)
              gewensteCodeChars[1] = 'O';
          }

          if (isBoven)
            gewensteCodeChars[1] = 'H';

          if (isLinks)
            gewensteCodeChars[1] = 'H';

        }
        else if (bronCode.Length >= 8)
        {
          if (bronCode.Length > 8)
          {
            if (bronCode[8] == '|')
              gewensteCodeChars[7] = '6';
            else
              gewensteCodeChars = string.Empty.ToArray();
          }
          else
          {
            gewensteCodeChars[6] = 'G';
            if (IsSnedeNaarOnder)
              gewensteCodeChars[6] = 'H';
          }
        }
        else
        {
          gewensteCodeChars = string.Empty.ToArray();
        }
      }
      // orthogonaal
      else if (plaatsingsRichting.IsLoodrecht(kijkRichting))
      {
        var inprod = DhGeRichting.InProduct(plaatsingsRichting, kijkRichting);
        // Only the sign from AngleDir decides the branches below.
        inprod = AngleDir(plaatsingsRichting, kijkRichting, DhGeRichting.ZAs());
        //
        // x
        //      < 
        // y
        if (isRechtsBoven || isRechts || isBoven || isHorizontaal || isLinks)
        {
          if (bronCode.Length >= 2)
          {
            // For '<' and '>' codes a positive sign gives '6' and any other sign gives '7', with
            // no mirroring.
            if (isLinks)
            {
              if (inprod > 0)
              {
                gewensteCodeChars[1] = '6';
              }
              else
              {
                gewensteCodeChars[1] = '7';
              }
            }
            else if (isBoven)
            {
              if (inprod > 0)
              {
                gewensteCodeChars[1] = '6';
              }
              else
              {
                gewensteCodeChars[1] = '7';
              }
            }
            else if (inprod > 0)
            {
              gewensteCodeChars[1] = 'I';
              if (NieuweGeometrie.ModelDefinities[new string(gewensteCodeChars)] == null)
              {
                gewensteCodeChars[1] = 'L';
                spiegelX = true;
              }
            }
            //
            //      <
            else
            {
              gewensteCodeChars[1] = 'L';
              if (NieuweGeometrie.ModelDefinities[new string(gewensteCodeChars)] == null)
              {
                gewensteCodeChars[1] = 'I';
                spiegelX = true;
              }
            }
          }
        }
        else if (bronCode.Length >= 8)
        {
          // Long codes with '|' at index 8 get '6' at index 7 when cut and '7' otherwise. Longer
          // codes without '|' stay unchanged. Codes of exactly 8 characters get 'G' at index 6.
          if (bronCode.Length > 8)
          {
            if (bronCode[8] == '|')
            {
              if (IsElementDoorsneden)
                gewensteCodeChars[7] = '6';
              else
                gewensteCodeChars[7] = '7';
            }
          }
          else
          {
            gewensteCodeChars[6] = 'G';
          }
        }
      }
      // Parallel
      else if (plaatsingsRichting.IsParallel(kijkRichting))
      {
        if (isRechtsBoven || isRechts || isBoven || isHorizontaal || isLinks)
        {
          if (bronCode.Length >= 2)
          {
            if (isLinks)
            {
              gewensteCodeChars[1] = 'N';
            }
            else if (isBoven)
            {
              gewensteCodeChars[1] = 'N';
            }
            else
            {
              // Hiervoor moet je letter P voor 8DP1-+ ofzo
              gewensteCodeChars[1] = 'P';
              alternatieveCode = new string(gewensteCodeChars);
              //naming convention W- => Wanden van achter naar voren gekeken of
              //W+ wand van voren naar achteren gekeken
              if (plaatsingsRichting.Equals(kijkRichting))
              {
                gewensteCodeChars[1] = 'J';
                // bestaat niet?
                if (NieuweGeometrie.ModelDefinities[new string(gewensteCodeChars)] == null)
                {
                  gewensteCodeChars[1] = 'K';
                  spiegelX = true;
                }
              }
              else
              {
                gewensteCodeChars[1] = 'K';
                // bestaat niet?
                if (NieuweGeometrie.ModelDefinities[new string(gewensteCodeChars)] == null)
                {
                  gewensteCodeChars[1] = 'J';
                  spiegelX = true;
                }
              }
            }
          }
        }
        else if (bronCode.Length >= 8)
        {
          // Here index 7 becomes '6' or '7' for every code longer than 8, without checking for
          // '|'. Codes of exactly 8 characters get 'V' at index 6.
          if (bronCode.Length > 8)
          {
            if (IsElementDoorsneden)
              gewensteCodeChars[7] = '6';
            else
              gewensteCodeChars[7] = '7';
          }
          else
          {
            gewensteCodeChars[6] = 'V';
          }
        }
      }

      // A direction that is neither perpendicular nor parallel, outside section mode, leaves the
      // code unchanged, so the source code itself is looked up.
      bronCode = new string(gewensteCodeChars);
      gewensteCode = bronCode;
      organiek = NieuweGeometrie.ModelDefinities[bronCode];

      if (organiek == null)
      {
        // The recorded 'P' form is tried last and is used without mirroring, which is why spiegelX
        // is cleared.
        if (!string.IsNullOrEmpty(alternatieveCode))
        {
          organiek = NieuweGeometrie.ModelDefinities[alternatieveCode];

          if (organiek != null)
          {
            gewensteCode = alternatieveCode;
            spiegelX = false;
            return organiek;
          }
        }

        return null;
      }

      return organiek;
    }

    /// <summary>
    /// Measures a line-shaped definition by placing it along a dummy polyline from (0,0,0) to
    /// (100,0,0) and returning the box of the elements it generates. Returns null when the code is
    /// not a line-shaped definition.
    /// </summary>
    DhGeBoundingBox GeefBoundingBoxLijnvormigePlaatsing(string Code, DhGeObject ParentObject)
    {
      DhGe2DLijnvormigeDefinitie definitie = NieuweGeometrie.ModelDefinities[Code] as DhGe2DLijnvormigeDefinitie;

      if (definitie == null)
        return null;

      var computePlaatsing = new DhGe2DModel() { Parent = ParentObject };
      var splits = computePlaatsing;
      var pl = new DhGePolylijn(new DhGePunt(0, 0, 0), new DhGePunt(100, 0, 0));
      var dummyPlaatsing = new DhGe2DLijnvormigePlaatsing(definitie.Code, pl, new DhGeSchaalSet(true)) { Parent = ParentObject };

      dummyPlaatsing.PlaatsAfhankelijkeElementen(splits);
      return splits.BoundingBox;
    }

    /// <summary>
    /// Same idea for a surface-shaped definition, placed on a dummy 100 by 100 square outline.
    /// </summary>
    DhGeBoundingBox GeefBoundingBoxVlakvormigePlaatsing(string Code, DhGeObject ParentObject)
    {
      DhGe2DVlakvormigeDefinitie Definitie = NieuweGeometrie.ModelDefinities[Code] as DhGe2DVlakvormigeDefinitie;

      if (Definitie == null)
        return null;

      var computePlaatsing = new DhGe2DModel() { Parent = ParentObject };
      var splits = computePlaatsing;


      DhGePolylijn polylijn = new DhGePolylijn();
      DhGePunten omtrek = new DhGePunten();
      //Eerste punt: linksonder (whd = 0,0)	 
      omtrek.Add(new DhGePunt(0, 0, 0));
      //Tweede punt: linksboven (whd = 0, hoogte)
      omtrek.Add(new DhGePunt(0, 100, 0));
      //Derde punt: rechtsboven (whd = breedte, hoogte)
      omtrek.Add(new DhGePunt(100, 100, 0));
      //Vierde punt: rechtsonder (whd = breedte,0)
      omtrek.Add(new DhGePunt(100, 0, 0));
      polylijn.Add(omtrek);

      DhGeOppervlak grondvlak = new DhGeOppervlak(new DhGePolygoon(polylijn));
      var dummyPlaatsing = new DhGe2DVlakvormigePlaatsing(Definitie.Code, grondvlak, new DhGeSchaalSet(true)) { Parent = ParentObject };

      dummyPlaatsing.PlaatsAfhankelijkeElementen(splits);
      return splits.BoundingBox;
    }

    void SorteerOpZDiepte()
    {
      HuidigModel.Sort(DoelDieptes);
    }

    /// <summary>
    /// Every item must be a DhGe3DExtrusie, since the cast below is unconditional. Only its flat
    /// faces are mapped through naarVlak and added as "okevlak" surface placements at the depth of
    /// vp.Punt.
    /// </summary>
    void VerwerkExtrusies(IEnumerable<DhGeElement> resultaatVanVlakkePlaatsing, DhGeModelPlaatsing vp)
    {
      if (resultaatVanVlakkePlaatsing == null)
        return;

      string oneindigKleinVlak = "okevlak";

      foreach (var item in resultaatVanVlakkePlaatsing)
      {
        DhGe3DExtrusie ext = ((DhGe3DExtrusie)item);
        var splits = ext.SplitsInVlakken(0, 0);
        foreach (DhGeOppervlak subOppervlak in splits)
        {
          if (subOppervlak.BasisVlak is DhGeBasisVlakPlat)
          {
            subOppervlak.Transformeer(naarVlak);

            DhGe2DVlakvormigePlaatsing nieuwElement = new DhGe2DVlakvormigePlaatsing(oneindigKleinVlak, subOppervlak, vp.SchaalSet);

            nieuwElement.Laag = vp.Laag;

            ZetTekstWaardesOver(vp, nieuwElement);

            VoegToeAanModel(nieuwElement, vp.Punt, oneindigKleinVlak);
          }
        }
      }
    }

    /// <summary>
    /// Codes containing "smark-t4", in any letter case, are skipped. A flat surface seen edge-on
    /// whose view definition is line-shaped becomes a line along its projected edge. Otherwise the
    /// surface is projected onto projectieVlak along kijkRichting and re-added as a surface or, for
    /// a line-shaped definition of the same code, a line. When neither applies, the desired code is
    /// logged as missing.
    /// </summary>
    void VerwerkElement(DhGe2DVlakvormigePlaatsing vp)
    {
      LogBeginVerwerken(vp);

      if (vp.Code.ToLower().Contains("smark-t4"))
      {
        LogInfo("Element bevat smark-t4, overgeslagen. ");
        return;
      }

      string gewensteCode = "";
      bool spiegelX = false;

      IDhGeModelDefinitie organiek = null;
      DhGeBasisVlakPlat basisvlak = vp.GlobaalOppervlak.BasisVlak as DhGeBasisVlakPlat;
      // The edge-on test: a plane whose normal is perpendicular to the line of sight is seen as a
      // line.
      if (basisvlak != null && basisvlak.Normaal.IsLoodrecht(kijkRichting))
      {
        organiek = GeefModelDefinitieBasisVanKijkRichting(vp, out gewensteCode, out spiegelX);

        if (organiek != null)
        {
          DhGePunt orgPunt = new DhGePunt(basisvlak.Oorsprong);
          naarVlak.Transformeer(orgPunt);

          // The projected edge is moved to global coordinates first and then mapped through
          // naarVlak.
          var subd = vp.Oppervlak.Projecteer(new DhGeBasisVlakPlat(kijkRichting, new DhGePunt(0, 0, 0)));
          if (subd != null
            && subd is DhGePolylijn
            && organiek as DhGe2DLijnvormigeDefinitie != null
            )
          {
            (subd as DhGePolylijn).Transformeer(vp.NaarGlobaal);
            (subd as DhGePolylijn).Transformeer(naarVlak);


            DhGeElement nieuwElement = new DhGe2DLijnvormigePlaatsing(organiek.Code, subd as DhGePolylijn, vp.SchaalSet);

            try
            {
              var bp = GeefBoundingBoxVlakvormigePlaatsing(vp.Code, vp.Parent);
              var bl = GeefBoundingBoxLijnvormigePlaatsing(organiek.Code, vp.Parent);

              if (bl != null && bp != null)
              {
                // Aligns the line with the surface. With a surface sample box ZMin of 10 and a
                // line sample box YMin of -5, the offset is (0,0,15) before mapping. Any exception
                // while measuring leaves the line unshifted.
                DhGePunt nw = new DhGePunt(0, 0, bp.ZMin - bl.YMin);

                naarVlak.Transformeer(nw);
                nieuwElement.Transformeer(new DhGeTransformatie(nw));

              }
            }
            catch
            {

            }

            nieuwElement.Laag = vp.Laag;

            VoegToeAanModel(nieuwElement, vp.Punt, organiek.Code);
            return;
          }
        }
      }

      // The fallback projection is kept only when it yields a surface, or a polyline for a code
      // whose definition is line-shaped.
      var subdGekeken = vp.Oppervlak.Projecteer(projectieVlak, kijkRichting);

      if (subdGekeken is DhGeOppervlak)
      {
        DhGeOppervlak gekekenOp = subdGekeken as DhGeOppervlak;
        gekekenOp.Transformeer(vp.NaarGlobaal);
        gekekenOp.Transformeer(naarVlak);
        DhGe2DVlakvormigePlaatsing nieuwElement = new DhGe2DVlakvormigePlaatsing(vp.Code, gekekenOp, vp.SchaalSet);

        ZetTekstWaardesOver(vp, nieuwElement);

        VoegToeAanModel(nieuwElement, vp.Punt, vp.Code);
        return;
      }
      else if(subdGekeken is DhGePolylijn && NieuweGeometrie.ModelDefinities[vp.Code] is DhGe2DLijnvormigeDefinitie)
      {
        DhGe2DLijnvormigePlaatsing nieuwElement = new DhGe2DLijnvormigePlaatsing(vp.Code, subdGekeken as DhGePolylijn, vp.SchaalSet);
        nieuwElement.Transformeer(vp.NaarGlobaal);
        nieuwElement.Transformeer(naarVlak);

        ZetTekstWaardesOver(vp, nieuwElement);

        VoegToeAanModel(nieuwElement, vp.Punt, vp.Code);
        return;
      }

      LogNietVerwerkbaar(gewensteCode);
    }

    /// <summary>
    /// Projects a parameter point onto projectieVlak. It keeps only the first result, and only when
    /// that result is again a parameter point, then maps it through naarVlak.
    /// </summary>
    void VerwerkElement(DhGeParameterRekPunt pParam)
    {
      LogInfo(string.Format("Start {0} ", pParam.TypeNaam));
      var gekeken = pParam.Projecteer(projectieVlak);
      if (gekeken.Count > 0)
      {
        if (gekeken.First() as DhGeParameterRekPunt != null)
        {
          DhGeElement nieuwElement = gekeken.First() as DhGeParameterRekPunt;
          nieuwElement.Transformeer(naarVlak);

          VoegToeAanModel(nieuwElement, pParam.BoundingBox, "");
        }
      }
    }

    /// <summary>
    /// Adds a copy of a dimension carrier, moved down by its origin z so the origin lies at z 0; an
    /// origin at z 300 gives a shift of -300. The copy is not mapped through naarVlak, and its
    /// depth uses the original box.
    /// </summary>
    void VerwerkElement(DhGeMaatDrager drager)
    {
      LogInfo(string.Format("Start {0} ", drager.TypeNaam));

      DhGeMaatDrager copy = drager.Copy() as DhGeMaatDrager;

      var intTr = new DhGeTransformatie(new DhGePunt(0, 0, 
        -copy.GeefOorsprong().z));
     
      copy.Transformeer(intTr);

      VoegToeAanModel(copy, drager.BoundingBox, "");
    }

    /// <summary>
    /// Click points, reference points and dimension elements produce no output, which also keeps
    /// them out of the error log in VerwerkElementen.
    /// </summary>
    void VerwerkElement(DhGeAanklikPunt punt)
    {
    }

    void VerwerkElement(DhGeReferentiePunt punt)
    {
    }

    void VerwerkElement(DhGeMaatElement maat)
    {
    }


    /// <summary>
    /// Codes containing "smark-t3" are skipped. The copy is mapped through naarVlak, takes the view
    /// definition's code, and is mirrored when the source placement was mirrored. It is then
    /// shifted so its sample-box YMin matches the source definition's. Without a view definition
    /// nothing is added.
    /// </summary>
    void VerwerkElement(DhGe2DLijnvormigePlaatsing lvpl)
    {
      string gegevenCode = lvpl.Code;
      LogBeginVerwerken(lvpl);

      if (gegevenCode.ToLower().Contains("smark-t3"))
      {
        LogInfo("Element bevat smark-t3, overgeslagen. ");
        return;
      }

      IDhGeModelDefinitie organiek = null;
      string gewensteCode = "";
      bool spiegelX = false;
      organiek = GeefModelDefinitieBasisVanKijkRichting(lvpl, out gewensteCode, out spiegelX);
      //voorbeeld 8DP1 wordt voor voor aanzicht 8DJ1 of 8DK1
      //                    voor achter aanzicht 8DJ1
      //                    voor linker aanzicht 8DN1
      //                    voor rechter aanzicht 8DN1


      DhGe2DLijnvormigePlaatsing nieuwElement = (DhGe2DLijnvormigePlaatsing)lvpl.Copy();
      nieuwElement.Transformeer(naarVlak);

      nieuwElement.Laag = lvpl.Laag;

      if (organiek != null)
      {
        nieuwElement.Code = organiek.Code;

        if (lvpl.PlaatsingIsGespiegeld)
        {
          var tr = new DhGeTransformatie();
          tr.SchaalX(-1, nieuwElement.Punt);
          nieuwElement.Transformeer(tr);
        }

        try
        {
          var bl = GeefBoundingBoxLijnvormigePlaatsing(lvpl.Code, lvpl.Parent);
          var br = GeefBoundingBoxLijnvormigePlaatsing(organiek.Code, lvpl.Parent);

          if (br != null && bl != null)
          {
            // The offset is -(bl.YMin - br.YMin). For source YMin -10 and view YMin -4 this gives
            // (0,6,0), which is mapped through naarVlak before use. An exception while measuring
            // leaves the line unshifted.
            DhGePunt nw = new DhGePunt(0, -(bl.YMin - br.YMin), 0);

            naarVlak.Transformeer(nw);
            nieuwElement.Transformeer(new DhGeTransformatie(nw));

          }
        }
        catch
        {

        }

        var bb = DisplayBoundingBox(lvpl);

        ZetTekstWaardesOver(lvpl, nieuwElement);

        VoegToeAanModel(nieuwElement, bb, nieuwElement.Code);
      }
      else
      {
        LogNietVerwerkbaar(gewensteCode);
      }
    }

    /// <summary>
    /// Copies the parametric placement, maps it through naarVlak, mirrors it in X about its point
    /// when the source was mirrored, and adds it under its own code.
    /// </summary>
    void VerwerkElement(DhGe2DObleroParametrischePlaatsing app)
    {
      LogBeginVerwerken(app);

      DhGe2DObleroParametrischePlaatsing nieuwElement = (DhGe2DObleroParametrischePlaatsing)app.Copy();
      nieuwElement.Transformeer(naarVlak);

      nieuwElement.Laag = app.Laag;

      if (app.PlaatsingIsGespiegeld)
      {
        var tr = new DhGeTransformatie();
        tr.SchaalX(-1, nieuwElement.Punt);
        nieuwElement.Transformeer(tr);
      }
      ZetTekstWaardesOver(app, nieuwElement);

      VoegToeAanModel(nieuwElement, app.BoundingBox, nieuwElement.Code);
    }


    /// <summary>
    /// Turns the outer faces of a massive element into surface placements. The code comes from the
    /// "Code" info, or else from a variant of a placement code in ModelPlaatsingStack. Faces that
    /// are not flat, or that are seen edge-on, are skipped.
    /// </summary>
    void VerwerkElement(DhGeMassiefElement me)
    {
      // Projecties van materialen moeten op dit moment nog worden genegeerd
      // deze geven anders naar boven gekeken teveel lijnen.
      // of buiten een bepaald bereik raken van de geometrie 
      // De ondersteuning (en analyse) voor materialen is niet afgerond.
      if (IsSnedeNaarOnder && negeerMassiefElementBijSnedeNaarOnder)
      {
        return;
      }

      LogInfo(string.Format("Start {0} ", me.TypeNaam));

      string oneindigKleinVlak = "okevlak";

      // A non-empty "Code" info skips the search below and leaves the fallback "okevlak" in place.
      string bronCode = me.GeefInfo("Code");

      if (string.IsNullOrEmpty(bronCode))
      {
        if (me.ModelPlaatsingStack != null)
        {
          foreach (var mPlaatsing in me.ModelPlaatsingStack)
          {
            bronCode = mPlaatsing.Code;

            // Only codes of 8 or more characters starting with '0' are tried. "0ABCDEF9" gives
            // "0ABCDEF1" and then "0ABCDEF2", or "0ABCDEF5" for both when the element is cut. The
            // first existing one wins.
            if (bronCode.Length >= 8)
            {
              char[] gewensteCodeChars = bronCode.ToCharArray();

              if (gewensteCodeChars[0] == '0')
              {
                gewensteCodeChars[7] = '1';

                if (IsElementDoorsneden)
                  gewensteCodeChars[7] = '5';

                bronCode = new string(gewensteCodeChars);
                if (NieuweGeometrie.ModelDefinities[bronCode] != null)
                {
                  oneindigKleinVlak = bronCode;
                  break;
                }

                gewensteCodeChars[7] = '2';

                if (IsElementDoorsneden)
                  gewensteCodeChars[7] = '5';


                bronCode = new string(gewensteCodeChars);
                if (BestaatDefinitie(bronCode))
                {
                  oneindigKleinVlak = bronCode;
                  break;
                }
              }
            }
          }
        }
      }

      var buitenVlak = me.GeefBuitenkantAlsOppervlakken();
      foreach (var item in buitenVlak)
      {

        if (item.BasisVlak is DhGeBasisVlakPlat)
        {
          DhGeBasisVlakPlat bp = item.BasisVlak as DhGeBasisVlakPlat;
          // A face whose normal is perpendicular to the line of sight projects to a line, so it is
          // not drawn as a surface.
          if (bp.Normaal.IsLoodrecht(kijkRichting))
            continue;

          var subOppervlak = item;

          subOppervlak.Transformeer(naarVlak);

          DhGe2DVlakvormigePlaatsing nieuwElement = new DhGe2DVlakvormigePlaatsing(oneindigKleinVlak, subOppervlak, me.SchaalSet);


          nieuwElement.Laag = me.Laag;

          ZetTekstWaardesOver(me, nieuwElement);

          VoegToeAanModel(nieuwElement, me.BoundingBox, oneindigKleinVlak);
        }
      }
    }

    /// <summary>
    /// Gives the target a copy of the source's text values, so later edits don't affect both. Null
    /// arguments, or a source without text values, leave the target unchanged.
    /// </summary>
    public static void ZetTekstWaardesOver(DhGeModelPlaatsing bron, DhGeModelPlaatsing doel)
    {
      if (bron == null)
        return;

      if (doel == null)
        return;

      if (bron.TekstWaardes != null)
        doel.TekstWaardes = bron.TekstWaardes.Copy() as DhStringMappings;
    }
    /// <summary>
    /// For massive elements the Info mappings act as the text values.
    /// </summary>
    public static void ZetTekstWaardesOver(DhGeMassiefElement bron, DhGeModelPlaatsing doel)
    {
      if (bron == null)
        return;

      if (doel == null)
        return;

      if (bron.Info != null)
        doel.TekstWaardes = bron.Info.Copy() as DhStringMappings;
    }

    /// <summary>
    /// Appends the element to the model on top of the stack and records its depth in the parallel
    /// list: the view-space ZMax of the box, or 0 for a cut element. SorteerOpZDiepte orders the
    /// model by these values.
    /// </summary>
    void VoegToeAanModel(DhGeElement nieuwElement, DhGeBoundingBox boundingBox, string nieuweCode)
    {
      var bounds = boundingBox.Transformeer(naarVlak);

      HuidigModel.Add(nieuwElement);
      DoelDieptes.Add(IsElementDoorsneden ? 0 : bounds.ZMax);

      LogEindeVerwerken(nieuwElement, nieuweCode);
    }

    void VoegToeAanModel(DhGeElement nieuwElement, DhGePunt punt, string nieuweCode)
    {
      // A box collapsed to one point gives a depth equal to that point's mapped z.
      var boundingBox = new DhGeBoundingBox(punt, punt);
      VoegToeAanModel(nieuwElement, boundingBox, nieuweCode);
    }

    DhGe2DModel HuidigModel
    {
      // Last() on an empty stack throws, so every caller must run after PushModel.
      get { return mModelStack.Last().HuidigModel; }
    }
    List<double> DoelDieptes
    {
      get { return mModelStack.Last().DoelDieptes; }
    }

    /// <summary>
    /// 
    /// Op de modelstack wordt de huidig actieve tekening gezet
    /// Hiermee kan van niveau gewisseld worden.
    /// 
    /// </summary>
    /// <param name="model"></param>
    void PushModel(DhGe2DModel model)
    {
      mModelStack.Add(new DoelModelEnDiepteElement() { HuidigModel = model, DoelDieptes = new List<double>() });
    }
    /// <summary>
    /// 
    /// Zet de model stack terug naar de vorige status na het toevoegen van het eerdere model.
    /// </summary>
    DhGe2DModel PopModel(out List<double> dieptes)
    {
      DhGe2DModel ret = mModelStack.Last().HuidigModel;
      dieptes = mModelStack.Last().DoelDieptes;
      mModelStack.Remove(mModelStack.Last());
      return ret;
    }

    /// <summary>
    /// Entries pair a target model with its depth list. The stack depth also sets the log
    /// indentation.
    /// </summary>
    List<DoelModelEnDiepteElement> mModelStack;

    /// <summary>
    /// Returns the box of the elements a placement generates through PlaatsAfhankelijkeElementen,
    /// in a temporary model of the matching dimension parented to the element's grandparent.
    /// Non-placements get an empty box.
    /// </summary>
    DhGeBoundingBox DisplayBoundingBox(DhGeElement element)
    {
      if (!(element is DhGeModelPlaatsing))
      {
        return new DhGeBoundingBox();
      }

      DhGeElementen newElements;
      if (element.Parent is DhGe2DModel)
      {
        newElements = new DhGe2DModel();
        newElements.Parent = element.Parent.Parent;
      }
      else
      {
        newElements = new DhGe3DModel();
        newElements.Parent = element.Parent.Parent;
      }

      (element as DhGeModelPlaatsing).PlaatsAfhankelijkeElementen(newElements);

      return newElements.BoundingBox;
    }

    bool BestaatDefinitie(string codeVanComponent)
    {
      return NieuweGeometrie.ModelDefinities[codeVanComponent] != null;
    }

    /// <summary>
    /// Called only from the section branch, where naarVlak has no rotation, so the source
    /// transformation is used unchanged.
    /// </summary>
    void Maak2DVormvastePlaatsingUit3Dplaatsing(string code, DhGe3DVormvastePlaatsing bronPlaatsing)
    {

      DhGe2DVormvastePlaatsing nieuwElement = new DhGe2DVormvastePlaatsing(code, bronPlaatsing.Transformatie, bronPlaatsing.SchaalSet);

      nieuwElement.Laag = bronPlaatsing.Laag;

      var boundingBox = DisplayBoundingBox(bronPlaatsing);

      ZetTekstWaardesOver(bronPlaatsing, nieuwElement);

      VoegToeAanModel(nieuwElement, boundingBox, code);
    }

    /// <summary>
    /// Draws a line-shaped definition as a polyline along X from ReferentieHoogte to ElementHoogte;
    /// for example 0 to 2600 gives a 2600-long line. The line is moved to the mapped source point
    /// and mirrored when the source was mirrored. Without HoogteInfo nothing is added.
    /// </summary>
    void Maak2DLijnvormigePlaatsingUit3Dplaatsing(string code, DhGe3DVormvastePlaatsing bronPlaatsing)
    {
      var boundingBox = DisplayBoundingBox(bronPlaatsing);

      var definitie = NieuweGeometrie.ModelDefinities[bronPlaatsing.Code];

      definitie.GeefInfo("Parameter ExtrusieX");
      definitie.GeefInfo("Parameter ExtrusieY");
      definitie.GeefInfo("Parameter ExtrusieZ");

      if (bronPlaatsing.HoogteInfo == null)
      {
        return;
      }

      var orgZ = bronPlaatsing.HoogteInfo.ReferentieHoogte;
      var finZ = bronPlaatsing.HoogteInfo.ElementHoogte;
      DhGePolylijn polylijn = new DhGePolylijn();

      polylijn.AddLijn(new DhGePunt(orgZ, 0, 0), new DhGePunt(finZ, 0, 0));


      DhGeTransformatie tr = new DhGeTransformatie();
      DhGePunt cor = bronPlaatsing.Punt;
      naarVlak.Transformeer(cor);
      tr.Verplaats(cor);
      polylijn.Transformeer(tr);
      DhGe2DLijnvormigePlaatsing nieuwElement = new DhGe2DLijnvormigePlaatsing(code, polylijn, bronPlaatsing.SchaalSet);

      if (bronPlaatsing.PlaatsingIsGespiegeld)
      {
        var tr2 = new DhGeTransformatie();
        tr2.SchaalX(-1, nieuwElement.Punt);
        nieuwElement.Transformeer(tr2);
      }
      nieuwElement.Laag = bronPlaatsing.Laag;
      ZetTekstWaardesOver(bronPlaatsing, nieuwElement);

      VoegToeAanModel(nieuwElement, boundingBox, code);
    }
    #region - - - - - - Logging - - - - - -
    /// <summary>
    /// Each stack level beyond the first adds four spaces, so a stack of three entries indents by
    /// eight; with an empty stack there is no indent.
    /// </summary>
    public void Log(string log)
    {
      if (mLogging == null)
        return;


      string logCode = "";

      for (int i = 0; i < mModelStack.Count - 1; i++)
      {
        logCode += "    ";
      }

      logCode += log;
      mLogging.Add(logCode);
    }
    public void LogError(string log)
    {
      Log("ERROR: " + log);
    }
    public void LogInfo(string log)
    {
      Log("INFO: " + log);
    }
    /// <summary>
    /// Keeps the first 35 characters; for example, a 50-character code is cut to 35.
    /// </summary>
    static string Truncate(string source)
    {

      if (source.Length > TruncateAt)
      {
        source = source.Substring(0, TruncateAt);
      }

      return source;
    }

    static int TruncateAt { get { return 35; } }
    void LogBeginVerwerken(DhGeModelPlaatsing pl)
    {
      LogInfo(string.Format("Start {0} {1}... ", pl.TypeNaam, Truncate(pl.Code)));
    }
    void LogEindeVerwerken(DhGeElement pl, string plCode)
    {
      LogInfo(string.Format("Einde {0} {1}... ", pl.TypeNaam, Truncate(plCode)));
    }

    void LogScheiding()
    {
      this.Log("----------------------------------------------------------------------------------------------");
    }
    void LogNietVerwerkbaar(string code)
    {
      LogError(string.Format("Kan {0} niet vinden.", code));
    }

    /// <summary>
    /// Joins all log lines with CRLF, writes them to a fixed text file, and passes that file to
    /// Process.Start.
    /// </summary>
    public void ToonLog()
    {
      if (mLogging == null)
        return;

      string toLog = "";

      foreach (string log in mLogging)
      {
        toLog += log;
        toLog += "\r\n";
      }

      File.WriteAllText("C:\\test.txt", toLog);
      Process.Start("C:\\test.txt");
    }
    #endregion

    /// <summary>
    /// Collects every log line for ToonLog.
    /// </summary>
    List<string> mLogging;
    private bool checkOpBoundingBox;
    /// <summary>
    /// While true, massive elements are skipped in downward sections.
    /// </summary>
    private bool negeerMassiefElementBijSnedeNaarOnder = true;
  }
}
