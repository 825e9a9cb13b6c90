/*
 * Builds drawing placements for rooms in a geometry model: label texts with a room name and area,
 * coloured surface fills for room constructions, room faces, regulation areas and room floors, and
 * free-drawing surfaces. Most methods follow the same order: first they make sure a definition
 * exists in the target geometry under a code string, then they create placements that name that
 * code and add them to a target model such as a plan view, Model3D or Model2D5. The code string is
 * the only link between a placement and its definition. The two Create2D5 methods gather inputs
 * and pass them on to the ZichtbaarMaken methods with the 2.5D model as the target. Areas come
 * from Oppervlakte() divided by 1000 twice and are labelled in m2.
 */
namespace Stramien.Ruimte
{
  using Stramien.Geometrie;
  using DhGeometrie;
  using DhGeometrie = global::DhGeometrie;
  using DhGebouwModel = global::DhGebouwModel;
  using DhGebouwModel.Grid;
  using DhObject;
  using System.Collections.Generic;
  using DhGebouwModel;
  using DhGeometrieBewerkingen;
  using LorsaLin;
  using System.Drawing;

  /// <summary>
  /// Holds no instance state; every member except GeefRuimteBPTGeometrie is static.
  /// </summary>
  public class DhRuimteGeometrie
  {
    /// <summary>
    /// Red, green and blue components, each at the full value 255.
    /// </summary>
    const int CalculationColorR = 255;
    const int CalculationColorG = 255;
    const int CalculationColorB = 255;

    #region Public Functions

    #region Room Texts

    /// <summary>
    /// Adds nothing to a null PlanView and still returns a new DhResultaat. When Oppervlak is
    /// given, its bounding box and area take precedence over those of Room.
    /// </summary>
    public static LorsaLin.DhResultaat CreateRoomTexts(DhGeometrie.DhGeGeometrie basis3DGeometrie, DhGe2DModel PlanView, DhRuimte Room, DhGeometrie.DhGeOppervlak Oppervlak = null, string Tekst = null)
    {
      if (PlanView != null)
      {
        // Stays null unless Room.Oppervlak or Oppervlak is set, and it is dereferenced further
        // down, so one of them must be present.
        DhGeometrie.DhGeBoundingBox boundingBox = null;
        double oppervlak = 0;

        if (Room != null)
        {
          if (Room.Oppervlak != null)
          {
            boundingBox = Room.Oppervlak.BoundingBox;
          }
          // A usable area at or below the point tolerance is not used, so the label reads "0 m2".
          // A room area above the tolerance is used without rounding.
          if (Room.GebruiksOppervlakte > DhGeometrie.DhGePunt.PuntTolerantie)
          {
            oppervlak = Room.GebruiksOppervlakte;
          }
        }

        if (Oppervlak != null)
        {
          boundingBox = Oppervlak.BoundingBox;
          // Example: 12,345,678 / 1000 / 1000 = 12.345678, which rounds to 12.35.
          oppervlak = System.Math.Round(Oppervlak.Oppervlakte() / 1000 / 1000, 2);
        }

        // The text is anchored at the lower-left-front corner of the bounding box and stretched to
        // the upper-right-front corner, so it spans the surface's extent.
        DhGeometrie.DhGeTransformatie transformatieWPS = new DhGeometrie.DhGeTransformatie(boundingBox.LinksOnderVoor);
        // The definition is created in basis3DGeometrie, while the placement that refers to it by
        // code goes to PlanView.
        GeometrieBewerking.MaakBasisDefinitieRuimteTekst(GeometrieBewerking.RuimteTekstComponentCode, basis3DGeometrie);
        DhGeometrie.DhGePunten dhgePuntenNaar = new DhGeometrie.DhGePunten();
        dhgePuntenNaar.Add(boundingBox.RechtsBovenVoor);
        DhGeometrie.DhGe2DObleroParametrischePlaatsing dhg2DObleroParametrischePlaatsing = new DhGeometrie.DhGe2DObleroParametrischePlaatsing(GeometrieBewerking.RuimteTekstComponentCode, transformatieWPS, dhgePuntenNaar);
        DhGeometrie.DhGeSchaalSet geSchaalSetPlatdafAlzoTial = new DhGeSchaalSet(true);
        dhg2DObleroParametrischePlaatsing.SchaalSet = geSchaalSetPlatdafAlzoTial;

        // The suffix is appended with no separator: name "Kamer" with Tekst " 2" gives "Kamer 2".
        string naam = "";
        if (Room != null)
          naam = Room.Naam;
        if (Tekst != null && Tekst != "")
          naam = naam + Tekst;

        // With a name, the "Naam" slot is also filled. In both branches $2 is set to a single
        // space.
        if (!string.IsNullOrEmpty(naam))
        {
          dhg2DObleroParametrischePlaatsing.ZetTekstWaarde("Naam", naam);
          // Example: "\nKamer\n12.35 m2". ToString follows the current culture, so the decimal
          // separator may be a comma.
          dhg2DObleroParametrischePlaatsing.ZetTekstWaarde("$1", "\n" + naam + "\n" + oppervlak.ToString() + " m2");
          dhg2DObleroParametrischePlaatsing.ZetTekstWaarde("$2", " ");
        }
        else
        {
          dhg2DObleroParametrischePlaatsing.ZetTekstWaarde("$1", "\n" + oppervlak.ToString() + " m2");
          dhg2DObleroParametrischePlaatsing.ZetTekstWaarde("$2", " ");
        }
        PlanView.Add(dhg2DObleroParametrischePlaatsing);
      }

      return new DhResultaat();
    }

    /// <summary>
    /// Follows the same steps as CreateRoomTexts, but both the definition and the placement go to
    /// DoelGeo. A null surface or an empty bounding box adds nothing.
    /// </summary>
    public static void GeefRuimteTekstGeometrie(DhGeGeometrie DoelGeo, DhGeometrie.DhGeOppervlak Oppervlak, string Naam)
    {
      if (Oppervlak != null)
      {
        // The bounding box is read from a copy of the surface.
        DhGeometrie.DhGeBoundingBox boundingBox = ((DhGeometrie.DhGeOppervlak)Oppervlak.Copy()).BoundingBox;
        if (!boundingBox.Empty)
        {
          DhGeometrie.DhGeTransformatie transformatieWPS = new DhGeometrie.DhGeTransformatie(boundingBox.LinksOnderVoor);
          GeometrieBewerking.MaakBasisDefinitieRuimteTekst(GeometrieBewerking.RuimteTekstComponentCode, DoelGeo);
          DhGeometrie.DhGePunten dhgePuntenNaar = new DhGeometrie.DhGePunten();
          dhgePuntenNaar.Add(boundingBox.RechtsBovenVoor);
          DhGeometrie.DhGe2DObleroParametrischePlaatsing dhg2DObleroParametrischePlaatsing = new DhGeometrie.DhGe2DObleroParametrischePlaatsing(GeometrieBewerking.RuimteTekstComponentCode, transformatieWPS, dhgePuntenNaar);
          DhGeometrie.DhGeSchaalSet geSchaalSetPlatdafAlzoTial = new DhGeSchaalSet(true);
          dhg2DObleroParametrischePlaatsing.SchaalSet = geSchaalSetPlatdafAlzoTial;

          if (!string.IsNullOrEmpty(Naam))
          {
            dhg2DObleroParametrischePlaatsing.ZetTekstWaarde("Naam", Naam);
            // The area line shows the surface area in square metres, rounded to two decimals.
            // Nothing is set when there is no name, but the placement is still added.
            dhg2DObleroParametrischePlaatsing.ZetTekstWaarde("$1", Naam + "\n" + System.Math.Round(Oppervlak.Oppervlakte() / 1000 / 1000, 2).ToString() + " m2");
          } 
          // The placement goes to the 3D model of DoelGeo, not to a 2D view.
          DoelGeo.Model3D.Add(dhg2DObleroParametrischePlaatsing);
        }
      }
    }

    /// <summary>
    /// voeg ruimte vrijtekenen toe
    /// </summary>
    public static void AddVrijtekenenOppervlak(DhGeometrie.DhGeGeometrie DoelGeo, DhRuimte Ruimte)
    {
      // When the room has no free-drawing geometry, it falls back to the room's RuimteGeometrie
      // and passes in the null value it just read.
      DhGeometrie.DhGeGeometrie vrijtekenGeo = Ruimte.VrijtekenenGeo;
      if (vrijtekenGeo == null)
        vrijtekenGeo = Ruimte.RuimteGeometrie.GeefRuimteBPTGeometrie(vrijtekenGeo);

      if (vrijtekenGeo != null)
      {
        // Definitions are merged first, so the codes used by the placements below can be resolved
        // in DoelGeo.
        DoelGeo.MergeDefinities(vrijtekenGeo);

        foreach (DhGeometrie.IDhGeModelDefinitie ModelDefinitie in vrijtekenGeo.ModelDefinities)
        {
          // Only codes that start with "9" and end with "5" get a placement. For example "9105"
          // and "95" match, but "9150" does not. Each match covers the room's whole Oppervlak.
          if (ModelDefinitie.Code.StartsWith("9") && ModelDefinitie.Code.EndsWith("5"))
          {
            DhGeometrie.DhGe2DVlakvormigePlaatsing vlakvormigePlaatsing = new DhGeometrie.DhGe2DVlakvormigePlaatsing(ModelDefinitie.Code, Ruimte.Oppervlak);
            vlakvormigePlaatsing.SchaalSet = new DhGeometrie.DhGeSchaalSet(true);

            DoelGeo.Model3D.Add(vlakvormigePlaatsing);
          }
        }
      }
    }

    /// <summary>
    /// Returns a new, empty geometry and never reads its argument.
    /// </summary>
    public DhGeometrie.DhGeGeometrie GeefRuimteBPTGeometrie(DhGeometrie.DhGeGeometrie VrijtekenenGeometrie)
    {
      DhGeometrie.DhGeGeometrie tekenGeometrie = new DhGeometrie.DhGeGeometrie();

      return tekenGeometrie;
    }

    /// <summary>
    /// When no scale set is passed, only index 0 is enabled. The definition "RuimteConstructie" is
    /// always created in geoIn, even when the placements go to model3D.
    /// </summary>
    public static void RuimteConstructiesZichtbaarMakenInGeo(DhGeometrie.DhGeGeometrie geoIn, List<DhRuimteConstructie> RuimteConstructies, DhGeometrie.DhGeSchaalSet schaalSet = null, DhGeometrie.DhGe3DModel model3D = null)
    {
      string code = "RuimteConstructie";

      if (schaalSet == null)
      {
        schaalSet = new DhGeSchaalSet(false);
        schaalSet[0] = true;
      }

      DhGeometrie.DhGeTekenStijl vlakTekenStijl =
        DhGeometrieBewerking.MaakVlakTekenStijl(geoIn, Color.DeepPink, new DhGeometrie.DhGeSchaalSet(true), true, 66);

      GeometrieBewerking.MaakBasisDefinitieVlakVormigePlaatsing(code, geoIn, vlakTekenStijl);

      foreach (DhRuimteConstructie ruimteconstructie in RuimteConstructies)
      {
        // Constructions with an empty surface are skipped.
        if (!ruimteconstructie.Oppervlak.Empty)
        {
          DhGeometrie.DhGeOppervlak opps = ruimteconstructie.Oppervlak;
          DhGeometrie.DhGe2DVlakvormigePlaatsing dhGeVPl = new DhGeometrie.DhGe2DVlakvormigePlaatsing(code, opps, schaalSet);

          dhGeVPl.ZetTekstWaarde("$1", " ");
          dhGeVPl.ZetTekstWaarde("$2", " ");
          // Stores the construction's instance id as a text value so the placement can be traced
          // back to its source object.
          dhGeVPl.ZetTekstWaarde("ObjectVerwijzing: ", ruimteconstructie.InstantieId.ToString());

          // A given model3D takes the placements; otherwise they go to geoIn's own 3D model.
          if (model3D != null)
          {
            model3D.Add(dhGeVPl);
          }
          else
          {
            geoIn.Model3D.Add(dhGeVPl);
          }
        }
      }
    }

    /// <summary>
    /// Uses the same pattern as the construction method: the default scale set enables only index
    /// 1, and both the instance id and the construction id are stored as text values.
    /// </summary>
    public static void RuimteVlakkenZichtbaarMakenInGeo(DhGeometrie.DhGeGeometrie geoIn, List<DhRuimtevlak> Ruimtevlakken, DhGeometrie.DhGeSchaalSet schaalSet = null, DhGeometrie.DhGe3DModel model3D = null)
    {
      string code = "RuimteVlak";

      if (schaalSet == null)
      {
        schaalSet = new DhGeSchaalSet(false);
        schaalSet[1] = true;
      }

      DhGeometrie.DhGeTekenStijl vlakTekenStijl =
        DhGeometrieBewerking.MaakVlakTekenStijl(geoIn, Color.DeepSkyBlue, new DhGeometrie.DhGeSchaalSet(true), true, 66);

      GeometrieBewerking.MaakBasisDefinitieVlakVormigePlaatsing(code, geoIn, vlakTekenStijl);

      foreach (DhRuimtevlak ruimtevlak in Ruimtevlakken)
      {
        if (!ruimtevlak.Oppervlak.Empty)
        {
          DhGeometrie.DhGeOppervlak opps = ruimtevlak.Oppervlak;
          DhGeometrie.DhGe2DVlakvormigePlaatsing dhGeVPl = new DhGeometrie.DhGe2DVlakvormigePlaatsing(code, opps, schaalSet);

          dhGeVPl.ZetTekstWaarde("$1", " ");
          dhGeVPl.ZetTekstWaarde("$2", " ");
          dhGeVPl.ZetTekstWaarde("ObjectVerwijzing:", ruimtevlak.InstantieId.ToString());
          dhGeVPl.ZetTekstWaarde("ConstructieVerwijzing:", ruimtevlak.ConstructieId.ToString());

          if (model3D != null)
          {
            model3D.Add(dhGeVPl);
          }
          else
          {
            geoIn.Model3D.Add(dhGeVPl);
          }
        }
      }
    }

    /// <summary>
    /// Draws each non-empty area in one colour under the code "RegulationArea" plus the colour
    /// name, so each colour gets its own definition.
    /// </summary>
    public static void RegulationAreasZichtbaarMakenInGeo(DhGeometrie.DhGeGeometrie geoIn, DhGeOppervlakken RegulationAreas, int areaColor = -1, DhGeometrie.DhGeSchaalSet schaalSet = null, DhGeometrie.DhGe3DModel model3D = null, int roomIdx = 0, bool clean = true)
    {
      // Captured before schaalSet is reassigned below, because it decides whether a second,
      // per-room copy of each area is added.
      var defaultSchaalset = schaalSet == null;

      string code = "RegulationArea";

      DhGeometrie.DhGeSchaalSet areaSchaalSet = schaalSet;
      if (schaalSet == null)
      {
        int defaultIndex = 2;
        areaSchaalSet = new DhGeSchaalSet(false);
        areaSchaalSet[defaultIndex] = true;
        schaalSet = new DhGeSchaalSet(false);
        int idx = defaultIndex + 1;
        // With the default set, areas use index 2 and the copy gets one index from 3 upwards,
        // cycled by roomIdx. Example: if the set has 10 entries, 9 % 6 = 3, so room 9 uses index
        // 6.
        idx += roomIdx % (schaalSet.Count - defaultIndex - 1);
        schaalSet[idx] = true;
      }

      // The same model is used for cleaning and for adding, chosen by whether model3D is given.
      var model = model3D != null ? model3D : geoIn.Model3D;
      // With clean set, regulation placements from earlier calls are removed first.
      // Create2D5RegulationTestInformation cleans only for its first room, so later rooms add to
      // what is already there.
      if (clean)
      {
        // Walks backwards so RemoveAt does not shift elements that are still to be visited.
        // Placements whose code starts with "RegulationArea" match, including the coloured codes
        // added below.
        for (int j = model.Count - 1; j >= 0; j--)
        {
          if (model[j] is DhGeModelPlaatsing && (model[j] as DhGeModelPlaatsing).Code != null && (model[j] as DhGeModelPlaatsing).Code.StartsWith(code))
            model.RemoveAt(j);
        }
      }

      // The value -1 selects GreenYellow, giving the code "RegulationAreaGreenYellow". A colour
      // built from an int reports an ARGB hex string as its Name.
      Color areaColour = Color.GreenYellow;
      if (areaColor != -1)
        areaColour = Color.FromArgb(areaColor);

      var vlakTekenStijl = DhGeometrieBewerking.MaakVlakTekenStijl(geoIn, areaColour, new DhGeometrie.DhGeSchaalSet(true), true, 66);
      GeometrieBewerking.MaakBasisDefinitieVlakVormigePlaatsing(code + areaColour.Name, geoIn, vlakTekenStijl);

      foreach (DhGeometrie.DhGeOppervlak opp in RegulationAreas)
      {
        if (!opp.Empty)
        {
          DhGeometrie.DhGeOppervlak opps = opp;
          var vlakvormigePlaatsing = new DhGeometrie.DhGe2DVlakvormigePlaatsing(code + areaColour.Name, opps, areaSchaalSet);

          vlakvormigePlaatsing.ZetTekstWaarde("$1", " ");
          vlakvormigePlaatsing.ZetTekstWaarde("$2", " ");

          if (model3D != null)
          {
            model3D.Add(vlakvormigePlaatsing);
          }
          else
          {
            geoIn.Model3D.Add(vlakvormigePlaatsing);
          }
          // Only with the default scale set is each area placed twice: once on index 2, and once
          // as a copy on the per-room index.
          if (defaultSchaalset)
          {
            DhGe2DVlakvormigePlaatsing dhGe2DVlakvormigePlaatsing = new DhGe2DVlakvormigePlaatsing(vlakvormigePlaatsing);
            dhGe2DVlakvormigePlaatsing.SchaalSet = schaalSet;
            if (model3D != null)
            {
              model3D.Add(dhGe2DVlakvormigePlaatsing);
            }
            else
            {
              geoIn.Model3D.Add(dhGe2DVlakvormigePlaatsing);
            }
          }
        }
      }
    }

    /// <summary>
    /// Passes null scale sets so the default indices 0 and 1 apply. Placements go to Model2D5,
    /// while definitions are created in DhgUitWaarde itself. A null DhgUitWaarde is returned
    /// unchanged.
    /// </summary>
    public static DhGeometrie.DhGeGeometrie Create2D5TestInformation(DhObject.DhInstantie dwelling, List<DhRuimteConstructie> RuimteConstructions, List<DhRuimtevlak> roomFaces, DhGeometrie.DhGeGeometrie DhgUitWaarde)
    {
      if (DhgUitWaarde != null)
      {
        RuimteConstructiesZichtbaarMakenInGeo(DhgUitWaarde, RuimteConstructions, null, DhgUitWaarde.Model2D5);
        RuimteVlakkenZichtbaarMakenInGeo(DhgUitWaarde, roomFaces, null, DhgUitWaarde.Model2D5);
      }

      return DhgUitWaarde;
    }

    public static DhGeometrie.DhGeGeometrie Create2D5RegulationTestInformation(DhObject.DhInstantie dwelling, DhGebouwModel.DhInstantiesModel buildingModel, List<DhRuimte> Rooms, DhGeometrie.DhGeGeometrie DhgUitWaarde)
    {
      // Drives both the colour and the per-room scale index.
      int i = 0;
      //kleuren voor het kleuren van de ruimtes
      List<Color> kleuren = new List<Color>{ Color.Gold, Color.Orange, Color.Azure, Color.Lavender, Color.LawnGreen, Color.Purple, Color.Pink, Color.PeachPuff,
                                             Color.LimeGreen, Color.RosyBrown, Color.Gray, Color.Aquamarine, Color.Blue, Color.BurlyWood, Color.BlueViolet,
                                             Color.RosyBrown, Color.DarkBlue, Color.DarkMagenta, Color.DarkGreen, Color.DarkRed, Color.IndianRed, Color.Navy};

      foreach (DhRuimte room in Rooms)
      {
        // The room is rebuilt from its id and face indexes only, and its instance is then looked
        // up in buildingModel.
        DhRuimte ruimte = new DhRuimte(room.InstantieId, room.RuimtevlakIndexen);
        DhObject.DhInstantie ruimteInstantie = buildingModel.GeefInstantie(ruimte.InstantieId);
        // Fixed type id; only sub-instances of this type are collected.
        System.Guid regulationAreaTypeId = new System.Guid("{9f8fdc92-bd54-4951-b2e6-6ae2ddd170f1}");
        DhGeometrie.DhGeOppervlakken regulationAreas = new DhGeometrie.DhGeOppervlakken();

        foreach (DhObject.DhInstantie subInstantie in InstanceTree.GetSubInstances(ruimteInstantie, regulationAreaTypeId))
        {
          // Fixed item id whose value holds the area geometry.
          System.Guid geometrieItemId = new System.Guid("B4DC6D1D-FACE-403D-8D83-60E211930478");
          DhObject.DhItem item = subInstantie.Items[geometrieItemId];
          // Sub-instances without this item, or whose value is not a 2D element, contribute no
          // area.
          if (item != null)
          {
            object waarde = item.Waarde;
            if (waarde != null && waarde is DhGeometrie.DhGe2DElement)
            {
              regulationAreas.Add((waarde as DhGeometrie.DhGe2DElement).Oppervlak);
            }
          }
        }

        // Colours cycle through the list, so with 22 entries room index 22 reuses Gold. Only the
        // first room, i == 0, cleans earlier regulation placements.
        RegulationAreasZichtbaarMakenInGeo(DhgUitWaarde, regulationAreas, kleuren[i % kleuren.Count].ToArgb(), null, DhgUitWaarde.Model2D5, i, i == 0);
        i++;
      }

      return DhgUitWaarde;
    }

    /// <summary>
    /// Overload that sets a display status on each placement, enables indices 6 and 7 by default,
    /// stores no id texts and always adds to geoIn.Model3D.
    /// </summary>
    public static void RuimteVlakkenZichtbaarMakenInGeo(DhGeometrie.DhGeGeometrie geoIn, List<DhRuimtevlak> Ruimtevlakken, DhGeometrie.WeergaveStatusType weergaveStatusType, DhGeometrie.DhGeSchaalSet schaalSet = null)
    {
      string code = "RuimteVlak";

      if (schaalSet == null)
      {
        schaalSet = new DhGeSchaalSet(false);
        schaalSet[6] = true;
        schaalSet[7] = true;
      }

      DhGeometrie.DhGeTekenStijl vlakTekenStijl =
        DhGeometrieBewerking.MaakVlakTekenStijl(geoIn, Color.SeaGreen, new DhGeometrie.DhGeSchaalSet(true), true, 66);

      GeometrieBewerking.MaakBasisDefinitieVlakVormigePlaatsing(code, geoIn, vlakTekenStijl);

      foreach (DhRuimtevlak ruimtevlak in Ruimtevlakken)
      {
        if (!ruimtevlak.Oppervlak.Empty)
        {
          DhGeometrie.DhGeOppervlak opps = ruimtevlak.Oppervlak;
          DhGeometrie.DhGe2DVlakvormigePlaatsing dhGeVPl = new DhGeometrie.DhGe2DVlakvormigePlaatsing(code, opps, schaalSet);
          dhGeVPl.WeergaveStatus = weergaveStatusType;

          dhGeVPl.ZetTekstWaarde("$1", " ");
          dhGeVPl.ZetTekstWaarde("$2", " ");

          geoIn.Model3D.Add(dhGeVPl);
        }
      }
    }

    /// <summary>
    /// Gives each room its own definition and fill colour. The colours cycle through 11 entries, so
    /// the twelfth room, i = 11, is Gold again.
    /// </summary>
    public static void ColorRoomFloor(DhGeometrie.DhGeGeometrie basis3DGeometrie, DhGeometrie.DhGe2DModel Snede, DhGeometrie.DhGeSchaalSet SchaalSet, List<DhRuimte> Ruimtes)
    {
      int i = 0;
      //kleuren voor het kleuren van de ruimtes
      List<System.Drawing.Color> kleuren = new List<System.Drawing.Color>{ System.Drawing.Color.Gold, System.Drawing.Color.AliceBlue, System.Drawing.Color.MediumVioletRed, System.Drawing.Color.Lavender, System.Drawing.Color.LawnGreen, System.Drawing.Color.Purple, System.Drawing.Color.Pink, System.Drawing.Color.PeachPuff,
                                                                       System.Drawing.Color.LimeGreen, System.Drawing.Color.RosyBrown, System.Drawing.Color.Gray};
      DhGeometrie.DhGe2DVlakvormigePlaatsing vlak = null;
      foreach (DhRuimte ruimte in Ruimtes)
      {
        //tekenstijl
        DhGeometrie.DhGeTekenStijl vlakTekenStijl = new DhGeometrie.DhGeTekenStijl();
        //gedeeltelijke naam opbouwen
        string codeIn = ruimte.Naam;
        // A room with an empty name gets the code "ruimte" followed by its position, for example
        // "ruimte3".
        if (codeIn == "") codeIn = "ruimte" + i.ToString();
        string code = codeIn;

        //definitie aanmaken als deze nog niet bestaat
        if (basis3DGeometrie.ModelDefinities[code] == null)
        {
          DhGeometrie.DhGe2DVlakvormigeDefinitie def = new DhGeometrie.DhGe2DVlakvormigeDefinitie(code);
          def.Add(new DhGeometrie.DhGeReferentiePunt());
          //tekenstijl bouwen

          DhGeometrie.DhGeLijnStijl lijnStijl = new DhGeometrie.DhGeLijnStijl();
          DhGeometrie.DhGeSchaalSet schaalSetVlak = new DhGeometrie.DhGeSchaalSet(true);
          lijnStijl.Add(new DhGeometrie.DhGeSchaalLijnStijl(System.Drawing.Color.Black, schaalSetVlak) { Dikte = 0.25 });
          vlakTekenStijl.LijnStijl = lijnStijl;

          DhGeometrie.DhGeVlakStijl vlakStijl = new DhGeometrie.DhGeVlakStijl();
          vlakStijl.Add(new DhGeometrie.DhGeVlakMassief(kleuren[i % kleuren.Count], schaalSetVlak));
          vlakTekenStijl.VlakStijl = vlakStijl;
          // The style is added to AfbeeldDefinities only when the definition is created here;
          // otherwise the placements refer to a new style that has not been added.
          basis3DGeometrie.AfbeeldDefinities.Add(vlakTekenStijl);

          DhGeometrie.DhGe2DOffsetPlaatsing vlakPlaatsing = new DhGeometrie.DhGe2DOffsetPlaatsing("", 0.0, 500, vlakTekenStijl.ObjectId);
          vlakPlaatsing.SchaalSet = new DhGeometrie.DhGeSchaalSet(true);
          def.Add(vlakPlaatsing);

          basis3DGeometrie.ModelDefinities.Add(def);
        }

        //alle vlakken opzoeken
        DhGeometrie.DhGeOppervlak oOpp = null;
        // Each non-empty usable surface gets its own placement. oOpp keeps the last surface
        // visited.
        foreach (DhGeometrie.DhGeOppervlak opp in ruimte.GebruiksOppervlakken)
        {
          oOpp = opp;
          if (!oOpp.Empty)
          {
            vlak = new DhGeometrie.DhGe2DVlakvormigePlaatsing(code, oOpp, new DhGeometrie.DhGeSchaalSet(true));
            vlak.StijlObjectId = vlakTekenStijl.ObjectId;

            basis3DGeometrie.Model3D.Add(vlak);
          }
        }
        // The fallback depends only on the last usable surface. With two surfaces, the first
        // filled and the last empty, both the first surface and the whole room outline are drawn.
        if (oOpp == null || oOpp.Empty)
        {
          oOpp = ruimte.Oppervlak;
          if (!oOpp.Empty)
          {
            vlak = new DhGeometrie.DhGe2DVlakvormigePlaatsing(code, oOpp, new DhGeometrie.DhGeSchaalSet(true));
            vlak.StijlObjectId = vlakTekenStijl.ObjectId;

            basis3DGeometrie.Model3D.Add(vlak);
          }
        }

        i++;
      }//for Ruimte
    }

    /// <summary>
    /// Geeft een oppervlak een kleurvlak en voegt dit toe aan de snede.
    /// </summary>
    public static DhGeometrie.DhGe2DVlakvormigePlaatsing GeefRuimteEenKleurtje(DhGeometrie.DhGeGeometrie basis3DGeometrie, DhGeometrie.DhGe2DModel snede, DhGeometrie.DhGeOppervlak Oppervlak, DhGeometrie.DhGeSchaalSet SchaalSet, System.Drawing.Color Kleur)
    {
      // The colour's text form is part of the code, so each colour gets its own definition. For a
      // known colour the text has the form "Color [Red]".
      string code = "ruimtekleurvlak " + Kleur.ToString();

      DhGeometrie.DhGeTekenStijl vlakTekenStijl = DhGeometrieBewerking.MaakVlakTekenStijl(basis3DGeometrie, Kleur, new DhGeometrie.DhGeSchaalSet(true), true, 66);
      GeometrieBewerking.MaakBasisDefinitieVlakVormigePlaatsing(code, basis3DGeometrie, vlakTekenStijl);

      DhGeometrie.DhGe2DVlakvormigePlaatsing vlak = null;

      vlak = new DhGeometrie.DhGe2DVlakvormigePlaatsing(code, Oppervlak, new DhGeometrie.DhGeSchaalSet(true));

      vlak.ZetTekstWaarde("$1", " ");
      vlak.ZetTekstWaarde("$2", " ");

      // The placement is returned even when no snede is given to receive it.
      if (snede != null && vlak != null)
        snede.Add(vlak);
      return vlak;
    }

    /// <summary>
    /// Voeg het vrijtekenen toe aan een plaatsing op een scene scherm of snede.
    /// </summary>
    public static DhGeometrie.DhGe2DVlakvormigePlaatsing GeefRuimteVrijtekenen(DhGeometrie.DhGeGeometrie DoelGeo, DhGeometrie.DhGe2DModel PlanView, DhGeometrie.DhGeOppervlak Oppervlak, DhGeometrie.DhGeSchaalSet SchaalSet, DhGeometrie.DhGeGeometrie VrijTekenenGeo)
    {
      // Returns null and adds nothing when VrijTekenenGeo is null.
      DhGeometrie.DhGe2DVlakvormigePlaatsing vlak = null;

      if (VrijTekenenGeo != null)
      {
        DoelGeo.MergeDefinities(VrijTekenenGeo);
        // Looks for the section named "vlak" in the free-drawing geometry.
        int index = VrijTekenenGeo.Snedes.IndexOf("vlak");
        DhGeometrie.DhGe2DModel geVrijtekenSnede = VrijTekenenGeo.Snedes[index];
        string ruimteVlakCode = "";
        // The code of the last model placement in that section wins. If there is none, the code
        // stays an empty string.
        foreach (DhGeometrie.DhGeElement element in geVrijtekenSnede)
        {
          if (element is DhGeometrie.DhGeModelPlaatsing)
          {
            ruimteVlakCode = ((element as DhGeometrie.DhGeModelPlaatsing).Code);
          }
        }

        vlak = new DhGeometrie.DhGe2DVlakvormigePlaatsing(ruimteVlakCode, Oppervlak, new DhGeometrie.DhGeSchaalSet(true));
        // Replaces the full scale set passed to the constructor with the caller's SchaalSet.
        vlak.SchaalSet = SchaalSet;

        PlanView.Add(vlak);

      }
      return vlak;
    }
    #endregion
    #endregion
  }
}
