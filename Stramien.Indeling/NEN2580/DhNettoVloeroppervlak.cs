/*
 * Computes each room's net floor area. CalculateAreaForRooms first rebuilds the shared
 * OffsetsConstructies dictionary for the room and cuts the room's outline at storey level plus
 * 1500. AreaForRoom then punches the footprint of each stair whose placed corner lies inside the
 * room into that surface as holes. The result is stored on the room, together with geometry read
 * from a newly instantiated net-area object.
 */
using DhGebouwModel.Grid;
using DhGeometrie;
using GalreLin;
using Stramien.Geometrie;
using Stramien.Gevel;
using Stramien.Ruimte;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Stramien.Indeling.NEN2580
{
  /// <summary>
  /// Zoek de constructies die de nettovloeroppervlaktemp per afdeling omsluiten en sla deze op. Dit gebied omvat een hoeveelheid stamoppervlakte waarbij de traphelling, wanden, etcetera niet zijn inbegrepen.
  /// </summary>
  public class DhNettoVloeroppervlak: DhOppervlakNEN2580
  {
    public DhNettoVloeroppervlak()
    {
    }


    /// <summary>
    /// CalculateAreaForRooms
    /// </summary>
    /// <param name="InstantieBoom"></param>
    /// <param name="buildingModel"></param>
    /// <param name="searchModel"></param>
    /// <param name="Rooms"></param>
    /// <param name="RoomFaces"></param>
    /// Doelstelling: Bepaal het nettogedeelte van de ruimtes en kopier dit terug naar het model.
    public override void CalculateAreaForRooms(DhObject.DhInstantie InstantieBoom, DhGebouwModel.DhInstantiesModel buildingModel, DhObject.DhModel searchModel, List<DhRuimte> Rooms, List<DhRuimtevlak> RoomFaces)
    {
      IEnumerable<ITypedInstance<ILayoutConstruction>> Layouts = InstantieBoom.Typed<IBuilding>().Layouts();
      foreach (DhRuimte ruimte in Rooms)
      {
        List<double> GemetenHoogtesVanafVloer = new List<double> { 0.0, 1500 };
        bool VrijtekenenNettoVloer = OffsetsConstructies == null || OffsetsConstructies.Count <= 0;
        List<DhRuimtevlak> roomRoomFaces = new List<DhRuimtevlak>();
        // The base method clears this dictionary again and refills it with one list per measured
        // height (0.0 and 1500), holding one offset per room face.
        OffsetsConstructies.Clear();
        GiveRoomConstructionsAndOffsets(InstantieBoom, ruimte, roomRoomFaces, OffsetsConstructies, GemetenHoogtesVanafVloer, roomRoomFaces);
        #region // Bepaal vlak bij hoogte
        ruimte.NettoVloerOppervlakken.Clear();
        // Key 0 selects the offsets measured at floor level, while the cut itself is taken 1500
        // above StoreyLevel.
        DhGeometrie.DhGeOppervlak oppervlak = ruimte.OppervlakOpHoogte(ruimte.RoomFaces, OffsetsConstructies[0], ruimte.StoreyLevel + 1500);
        if (oppervlak != null)
        {
          DhObject.DhInstantie layout = InstantieBoom.Model[ruimte.InstantieId] as DhObject.DhInstantie;
          if (layout != null)
          {

            // AreaForRoom adds holes to oppervlak in place, so this surface and the stored one are
            // the same object.
            ruimte.NettoVloerOppervlakken.AddRange(AreaForRoom(layout, ruimte, oppervlak));

            DhObject.DhInstantie NVOReken = GalreLin.DhInstanceCreator.InstantiateNetArea(buildingModel, searchModel, null);

            // NVOVrijtekenenGeo is overwritten for every room that reaches this point.
            ruimte.NVOVrijtekenenGeo = NVOReken.GeefEigenschapWaarde<DhGeometrie.DhGeGeometrie>
              (GalreLin.Property.RoomGroupGeometry);
          }
        }
        #endregion

      }
    }

    /// <summary>
    /// AreaForRoom
    /// </summary>
    /// <param name="layout"></param>
    /// <param name="ruimte"></param>
    /// <param name="BinnenOppervlak"></param>
    /// <returns></returns>
    /// Pak de trappen binnen de ruimte en trek deze af van het BinnenOppervlak.
    public override DhGeOppervlakken AreaForRoom(DhObject.DhInstantie layout, DhRuimte ruimte, DhGeometrie.DhGeOppervlak BinnenOppervlak)
    {
      DhGeometrie.DhGeOppervlakken result = new DhGeometrie.DhGeOppervlakken();
      # region Trek trappen af

      foreach (DhObject.DhInstantie constructie in layout.GetSubInstances(GalreLin.StructureItem.ConstructionPhysicalObjects))
      {

        // Only constructions whose sub-object ids include a stair are subtracted.
        if (((DhObject.DhBouwObject)constructie).GeefDeelObjectIds().Contains(GalreLin.BDSO.Trap))
        {
          // Eerst alleen de trappen binnen de ruimtes locaties bepalen.
          DhGeometrie.DhGeTransformatie wereldTran = DhGebouwModel.Grid.ConstructionGeometry.GetWorldPlacement(constructie);
          DhGeometrie.DhGePunt hoekjeVanTrap = new DhGeometrie.DhGePunt();
          // The default point is mapped through the world placement to give the stair's reference
          // corner, so the containment test uses that single point and not the full outline.
          wereldTran.Transformeer(hoekjeVanTrap);

          if (ruimte.Oppervlak.PuntOp(hoekjeVanTrap))
          {
            // This writes a value onto the stair construction itself, so the change persists on
            // the model after the calculation.
            constructie.ZetEigenschap("rekenen_getal_1", (double)1500);

            DhGeometrie.DhGeGeometrie vorm = constructie.GeefEigenschapWaarde<DhGeometrie.DhGeGeometrie>("geometrie 1")
              .Copy() as DhGeometrie.DhGeGeometrie;


            // Holes are only taken when the geometry has exactly one 3D element holding a
            // primitives collection; any other shape subtracts nothing.
            DhGeometrie.DhGePrimitivesCollection extruded = vorm.Model3D.Count == 1 ? (vorm.Model3D[0] as DhGeometrie.DhGeMassiefElement
            )?.Vorm as DhGeometrie.DhGePrimitivesCollection : null;

            if (extruded != null)
            {
              for (int i = 0; i < extruded.Count; i++)
              {
                DhGeometrie.DhGeExtrudedPolygon extrudedPolygoon = extruded[i].Copy() as DhGeometrie.DhGeExtrudedPolygon;
                if (extrudedPolygoon == null)
                {
                  continue;
                }
                DhGeometrie.DhGePolygoon profiel = extrudedPolygoon.Profiel;
                profiel.Transformeer(wereldTran);
                DhGeometrie.DhGePolygonen gaten = new DhGeometrie.DhGePolygonen();
                // Each profile is moved first to world coordinates, then into the surface's local
                // plane, because PlaatsGaten expects local polygons.
                DhGeometrie.DhGePolygoon mogelijkGat = BinnenOppervlak.BasisVlak.TransformeerNaarLokaal(profiel);
                gaten.Add(mogelijkGat);
                BinnenOppervlak.PlaatsGaten(gaten);
              }
            }
          }
        }
      }
      // The result always holds exactly one surface, the mutated BinnenOppervlak, even when no
      // stair was found.
      result.Add(BinnenOppervlak);
      #endregion
      return result;

    }
    #region Private members 
    /// <summary>
    /// This field is separate from the base class field of the same name; the OffsetsConstructies
    /// property used above reads the base field.
    /// </summary>
    Dictionary<double, List<double>> mOffsetsConstructies = new Dictionary<double, List<double>>();
    #endregion
  }
}
