using System.Collections.Generic;
using System.Linq;
using DhGebouwModel.Grid;
using Stramien.Geometrie;
using Stramien.Gevel;
using Stramien.Ruimte;
using LantaLio;

namespace Stramien.Indeling.NEN2580
{
  /// <summary>
  /// Zoek de constructies verlies oppervlaktes, deze bevindt zich aan de buitenkant van de binnenschil en wordt aan de binnenkant van de schil doorsneden.
  /// Alleen de buitenkant van de binnenschil wordt als verliesoppervlak aangehouden.
  /// </summary>
  public class DhVerliesOppervlak: DhOppervlakNEN2580
  {
    /// <summary>
    /// Loss areas take the shell surfaces each construction reports and cut stairwell openings out
    /// of the room surface.
    /// </summary>
    public DhVerliesOppervlak(DhRuimteMagazijn dhRuimteMagazijn) : base(dhRuimteMagazijn)
    {
    }

    /// <summary>
    /// AreaForRoom
    /// </summary>
    /// Doel: BInnenOppervlak alleen de buitenkant van de binnenschil pakken en aan de binnenkant van de binnenschil doorsnijden.
    /// <param name="layout"></param>
    /// <param name="ruimte"></param>
    /// <param name="BinnenOppervlak"></param>
    /// <returns></returns>
    public override DhGeometrie.DhGeOppervlakken AreaForRoom(DhObject.DhInstantie layout, DhRuimte ruimte, DhGeometrie.DhGeOppervlak BinnenOppervlak)
    {
        DhGeometrie.DhGeOppervlakken result = new DhGeometrie.DhGeOppervlakken();
        // layout is dereferenced here, before the null check below, so a null layout throws and
        // does not return an empty set.
        IEnumerable<DhObject.DhInstantie> constructies = layout.GetSubInstances(GalreLin.StructureItem.ConstructionPhysicalObjects);
        IEnumerable<DhObject.DhInstantie> Openings = layout.GetSubInstances(GalreLin.StructureItem.ConstructionOpenings).Where(j => ((DhObject.DhBouwObject)j).GeefDeelObjectIds().Contains(GalreLin.CONST.Trapgat));
        // Openings larger than 4 m², with surfaces in mm² (divided by 1,000,000). For example,
        // 2000 × 2500 mm is 5 m² and is counted. This set is not used further on.
        IEnumerable<DhObject.DhInstantie> GrotereOpeningen = Openings.Where(j => j.GetWorldSurface().Oppervlakte() / 1000000 > 4);
        DhGeometrie.DhGeOppervlak layoutOppervlak = layout.GetWorldSurface();
        List<double> GemetenHoogtesVanafVloer = new List<double>();
        // Eisen: Trek als eerste van alles de openingen af.
        GemetenHoogtesVanafVloer.Add(0.0); GemetenHoogtesVanafVloer.Add(1500); // Om zwevende trappen te respecteren. Let op de binnenkant!
        # region Trek openingen af

        if (layout != null)
        {      
          foreach (DhObject.DhInstantie constructie in Openings)
          {
            DhGeometrie.DhGeOppervlak constructieOpp = constructie.GetWorldSurface();
            double test2 = constructieOpp.Oppervlakte() / 1000000;
            // Projects the opening onto the floor plane so it can be compared with the room
            // outline in 2D.
            constructieOpp.Projecteer(BinnenOppervlak.BasisVlak as DhGeometrie.DhGeBasisVlakPlat);
            DhGeometrie.DhGePolygoon constructieVloer = constructieOpp.GlobaleBuitenkant.Copy() as DhGeometrie.DhGePolygoon;
            bool ConstructieOverlapt = false;
            // An opening that lies wholly inside the room becomes a hole as it is. Otherwise only
            // the first piece of the overlap is used, so any further overlapping pieces are
            // dropped.
            if (constructieVloer.IsIngeslotenDoor(BinnenOppervlak.GlobaleBuitenkant, true))
            {
              ConstructieOverlapt = true;
            }
            else
            {
              DhGeometrie.DhGePolygoon delen = constructieVloer.Copy() as DhGeometrie.DhGePolygoon;
              // Both outlines are split at their mutual crossings before the intersection, so
              // GeefDoorsnede works on matching edge pieces.
              delen.SnijEnSplits(BinnenOppervlak.GlobaleBuitenkant as DhGeometrie.DhGePolylijn);
              DhGeometrie.DhGePolygoon vloer = BinnenOppervlak.GlobaleBuitenkant.Copy() as DhGeometrie.DhGePolygoon;
              vloer.SnijEnSplits(constructieVloer as DhGeometrie.DhGePolylijn);
              DhGeometrie.DhGePolygonen doorsneden = vloer.GeefDoorsnede(delen);

              if (doorsneden.Count > 0)
              {
                constructieVloer = doorsneden.FirstOrDefault();
                ConstructieOverlapt = true;
              }
            }
            if (ConstructieOverlapt)
            {
              DhGeometrie.DhGePolygonen gaten = new DhGeometrie.DhGePolygonen();
              // PlaatsGaten expects local plane coordinates, so the world polygon is transformed
              // first. BinnenOppervlak is changed in place.
              DhGeometrie.DhGePolygoon mogelijkGat = BinnenOppervlak.BasisVlak.TransformeerNaarLokaal(constructieVloer);
              gaten.Add(mogelijkGat);
              BinnenOppervlak.PlaatsGaten(gaten);
            }
          }
          result.Add(BinnenOppervlak);
        }
      
      #endregion

        return result;
    }

    /// <summary>
    /// CalculateAreaForRooms
    /// </summary>
    /// <param name="InstantieBoom"></param>
    /// <param name="buildingModel"></param>
    /// <param name="searchModel"></param>
    /// <param name="Rooms"></param>
    /// Doelstelling: Gebruik UVO en bouw gedeelte en het kerngedeelte om de span, oppervlakken van buitenschil te bepalen en terug te kopieren naar
    /// het model.
    public virtual void CalculateAreaForRooms(DhObject.DhInstantie InstantieBoom, DhGebouwModel.DhInstantiesModel buildingModel, DhObject.DhModel searchModel, List<DhRuimte> Rooms = null)
    {
      List<double> GemetenHoogtesVanafVloer = new List<double> { 0.0, 1500 };
      IEnumerable<ITypedInstance<ILayoutConstruction>> Layouts = InstantieBoom.Typed<IBuilding>().Layouts();
      foreach (ITypedInstance<ILayoutConstruction> plattegrondInstantie in Layouts)
      {
        DhIndelingDeel indelingDeel = new DhIndelingDeel(plattegrondInstantie.Instance);
        foreach (DhRuimte ruimte in indelingDeel.IndelingMagazijn.Rooms)
        {
          DhGeometrie.DhGeOppervlakken verliesOppervlakken = new DhGeometrie.DhGeOppervlakken();
          List<DhRuimtevlak> roomFaces = new List<DhRuimtevlak>();
          Dictionary<double, List<double>> offsetsConstructies = new Dictionary<double, List<double>>();
          Dictionary<System.Guid, System.Tuple<System.Guid,LorsaLin.DhWaarde>> Eisen = new Dictionary<System.Guid, System.Tuple<System.Guid, LorsaLin.DhWaarde>>();
          // Face data still comes from RuimteMagazijn.RuimteVlakkenLijst, so a store is needed
          // even though the rooms come from each layout.
          GiVeConstructionsAndverliesOppervlakken(InstantieBoom, ruimte, RuimteMagazijn.RuimteVlakkenLijst, offsetsConstructies, GemetenHoogtesVanafVloer, verliesOppervlakken);

          #region Kopieer telkens de ruimtevlakoppervlakken voor buitenvlakken in de volgende lijst.
          foreach (DhGeometrie.DhGeOppervlak verliesOpp in verliesOppervlakken)
          {
            if (verliesOpp != null)
            {
              ruimte.VerliesOppervlakken.Add(verliesOpp);
            }
          }
          #endregion
        }
      }
    }
    #region // Private members and functions.
    private void GiVeConstructionsAndverliesOppervlakken(DhObject.DhInstantie InstantieBoom, DhRuimte ruimte, List<DhRuimtevlak> Ruimtevlakken,
      Dictionary<double, List<double>> OffsetsConstructies, List<double> GemetenHoogtesVanafVloer, DhGeometrie.DhGeOppervlakken VerliesOppervlakken)
    {
      bool WijzigConstructies = OffsetsConstructies != null;

      #region // Clean offsetconstructies
      if (WijzigConstructies)
      {
        OffsetsConstructies.Clear();
        foreach (double GemetenHoogteVanafVloer in GemetenHoogtesVanafVloer)
        {
          OffsetsConstructies.Add(GemetenHoogteVanafVloer, new List<double>());
        }
      }
      #endregion
      foreach (DhRuimtevlak roomFacet in ruimte.RoomFaces)
      {
        if (WijzigConstructies)
        {
          // Voeg een leeg object toe met de op dat punt gemeten hoogten.
          foreach (KeyValuePair<double, List<double>> key in OffsetsConstructies)
          {
            key.Value.Add(0.0);
          }
        }

        if (WijzigConstructies)
        {
          DhObject.DhInstantie vlakConstructie = InstantieBoom.Model[roomFacet.ConstructieId] as DhObject.DhInstantie;
          if (vlakConstructie != null)
          {
            DhConstructieDeel constructieOnderdeel = null;
            // Bepaal voor ieder vlak in de ruimte welke constructieonderdelen het oppervlak raken
            constructieOnderdeel = DhConstructieDeelCreator.MaakConstructieDeel(vlakConstructie, true);
            if (constructieOnderdeel != null)
            {
              // Na het vinden van een constructieonderdeel protoniveau, moeten de gemeten hoogten worden verlegd.
              foreach (double GemetenHoogteVanafVloer in GemetenHoogtesVanafVloer)
              {
                DhSchilPakketOpbouw schilpakket = constructieOnderdeel.ZoekPakketOpbouw();
                // This runs once for each measured height, so with two heights each construction
                // adds its loss surfaces twice.
                constructieOnderdeel.GeefVerliesOppervlakken(VerliesOppervlakken, null); // Ingevuld met basisvlak
                if (schilpakket != null )
                {
                  double offset = schilpakket.AfstandUitlijningTotBinnenkant();
                  // Here the offset is the negated aligned distance without the direction check,
                  // which differs from the base class.
                  OffsetsConstructies[GemetenHoogteVanafVloer][OffsetsConstructies[GemetenHoogteVanafVloer].Count - 1] = -offset;
                }
                
              }
            }
          }
        }
      }
    }
    #endregion
  }
}
