using System;
using System.Collections.Generic;
using DorviNo;
using DhGebouwModel.Grid;
using DhGeometrie;
using DhObject;
using DhStramien;
using GalreLin;
using Stramien.Gevel;
using Stramien.Indeling;
using Stramien.Ruimte;
using static System.Linq.Enumerable;

namespace Stramien.Gebouw
{
  public class DhGebouwRuimte
  {
    #region -------------------------  PUBLIC METHODEN  ----------------------
    public List<DhRuimteConstructie> GenereerRuimteUitConstructies(DhInstantie InstantieBoom, 
                                                                    List<DhRuimte> oldRooms, List<DhRuimtevlak> oldRoomFaces,
                                                                    List<DhRuimte> newRooms, List<DhRuimtevlak> newRoomFaces,
                                                                    List<DhRuimteConstructie> ChangedConstructions, DhGeGeometrie DhgUit = null)
    {
      List<DhRuimteConstructie> RuimteConstructies = GeefRuimteConstructies(InstantieBoom); //niet alleen vloeren omdat ook plafonds gemaakt moeten worden.

      
      // aanvullen van ruimteconstructies met wanden als er plafondhoogtes zijn aangemaakt die niet gelijk zijn aan de 
      // plafondhoogte.
      
      List<DhBinnenwandKnooplijn> BinnenwandPlafondKnooplijnen = new List<DhBinnenwandKnooplijn>();
      List<DhBinnenwandKnooplijn> BinnenwandGrondKnooplijnen = new List<DhBinnenwandKnooplijn>();

      // The interior walls must be stretched to their ceiling or roof before GenereerRuimtes runs,
      // because room generation reads the adjusted outlines of the same construction objects.
      ChangedConstructions.AddRange(PasBinnenwandenAan(RuimteConstructies, BinnenwandPlafondKnooplijnen, BinnenwandGrondKnooplijnen));
      
      DhRuimteGenerator Generator = new DhRuimteGenerator();
      double NodeTolerance = DhGePunt.PuntTolerantie;
      double RadTolerance = DhGeRichting.HoekTolerantie;
      
      // PuntTolerantie and HoekTolerantie are static, process-wide settings, and the originals are
      // saved just above. They are restored only on the normal path, so an exception in
      // GenereerRuimtes or Create2D5TestInformation leaves the looser values (1 and 0.001) in
      // place for every later caller.
      DhGePunt.PuntTolerantie = 1; //zetten waarden Naar SubStramien Allpanel input niveau. (tolerancees voor knooppunten mogen groter worden)
      DhGeRichting.HoekTolerantie = 0.001; 
     
      // Room generation runs with the loosened tolerances. The diagnostic output below also runs
      // before the reset, so both see the same point matching.
      Generator.GenereerRuimtes(oldRooms, oldRoomFaces, RuimteConstructies, newRooms, newRoomFaces);

      if (DhgUit != null)
      {
        DhRuimteGeometrie.Create2D5TestInformation(InstantieBoom, RuimteConstructies, newRoomFaces,DhgUit); //maak A1 lay-out, ruimteconstructie oppervlakvlakken
      }
      // reset de tolerantie waardes
      DhGePunt.PuntTolerantie = NodeTolerance;
      DhGeRichting.HoekTolerantie = RadTolerance;

      foreach (var room in newRooms)
      {
        if(room.Oppervlak !=null && !room.Oppervlak.Empty)
        {
          // The storey level is the z of the first point of the room's outer boundary, rounded to
          // the nearest whole unit, so 2799.6 becomes 2800. Rooms with a null or empty surface
          // keep the StoreyLevel they already had.
          room.StoreyLevel = Math.Round(room.Oppervlak.GlobaleBuitenkant.GeefStartPunt().z);
        }
      }

      return RuimteConstructies;
    }

    public List<DhRuimteConstructie> PasBinnenwandenAan(List<DhRuimteConstructie> RuimteConstructies, List<DhBinnenwandKnooplijn> BinnenwandPlafondKnooplijnen, List<DhBinnenwandKnooplijn> BinnenwandGrondKnooplijnen)
    {
      //Ruimtes worden vormgegegeven door gianten(plafonds,afdaken) en dragers(vloeren,funderingen). 
      //De omschrijving van deze giganten bestaat uit segmenten die aan elkaaar geplakt zijn (bdienen als knooppunten) voor alle mogelijke oppervlakken waarvoor een ruimte kan gebeuren.
      // Het bestaat het altijd uit losse vlakken.
      // Wanden bestaat uit een omtreksegmenten (Boven,onder,links,,rechts) een binnenzijde, imperfectie en buitenzijde
      // Ruimtes mogen de omschrijving hebben van punt naar punt. het is niet nodig dat de wanden bijvoorbeeld tot aan de buitenzijde van de muren lopen.

      List<DhRuimteConstructie> RuimteConstructieChanged = new List<DhRuimteConstructie>();
      
      // aanvullen van ruimteconstructies met wanden als er plafondhoogtes zijn aangemaakt 
      // die niet gelijk zijn aan de plafondhoogte.
      // Deze wanden moeten uit RuimgteGroep.Vloeren gehaald worden doordat de grensvlak met de plafond 
      // later wordt afgebroken tot alnleen het binnenopervlak. 
      // hierbij moet ook een niet zichtbare ruimte vormgeving worden meegegeven aan het plafond. (bijvoorbeeld aan het stramien van het plafond).

      DhRuimteGenerator Generator = new DhRuimteGenerator();
      //ruimte indelen stramiendelen aanmaken

      List<DhRuimteIndeling> Indelingen = Generator.FilterEnSorteerIndelingen(RuimteConstructies);
      double MaxOmtrek;
      List<DhRuimteDakvlak> AfdakVlakken = Generator.FilterDakvlakken(RuimteConstructies, Indelingen, out MaxOmtrek);

      foreach (DhRuimteConstructie RuimteConstructie in RuimteConstructies)
      {
        if (RuimteConstructie.IsBinnenwand == true)
        {
          List<DhRuimtePlafondSegment> PlafondSegmenten = new List<DhRuimtePlafondSegment>();

          //zoek indeling bij binnenwand
          int IndelingIndex = Indelingen.FindIndex(indeling => ((DhRuimteBovenBegrenzer)indeling).RuimteConstructie.InstantieId.Equals(RuimteConstructie.IndelingId));


          DhGePolygoon Omtrek = RuimteConstructie.Oppervlak.GlobaleBuitenkant; //omtrek kan inclusief gaten zijn (bijv. wanneer deze in een plafond met gatra zitten

          List<DhGeSegment> WandOmtrek = Indelingen[IndelingIndex].GeefGrondSegmenten(Omtrek);

          for (int i = 0; i < WandOmtrek.Count; i++)
          {
            DhGeSegment WandSegment = WandOmtrek[i];
            DhBinnenwandKnooplijn Knoop = new DhBinnenwandKnooplijn(); //binnenwand knooplijn wordt gebruikt om knopen toe te voegen aan het plafond, gat segement waarvan de begrenzing de vlakken ((bijv. wanden en gaten daarin) van parent/plafond geupdatet moeten worden!! 
            Knoop.BinnenwandId = RuimteConstructie.InstantieId;
            Knoop.ConstructieId = Indelingen[IndelingIndex].RuimteConstructie.InstantieId;  //parent item
            Knoop.KnoopSegment = WandSegment;
            BinnenwandGrondKnooplijnen.Add(Knoop);

            DhRuimteGrondSegment GrondSegment = new DhRuimteGrondSegment(WandSegment, RuimteConstructie);

            List<DhRuimtePlafondSprong> Plafondsprongen = new List<DhRuimtePlafondSprong>();
            
            //bepaal plafonhoogte
            List<DhRuimtePlafondSegment> PlafondSpecifiekeSegmenten = GrondSegment.BepaalPlafondSegmenten(MaxOmtrek, IndelingIndex, 0, i, Indelingen, AfdakVlakken, Plafondsprongen);
            PlafondSegmenten.AddRange(PlafondSpecifiekeSegmenten);

            foreach (DhRuimtePlafondSegment p in PlafondSpecifiekeSegmenten)
            {
              DhBinnenwandKnooplijn PK = new DhBinnenwandKnooplijn(); //binnenwand knooplijn wordt gebruikt om knopen toe te voegen aan het plafond, gat segement waarvan de begrenzing de vlakken ((bijv. wanden en gaten daarin) van parent/plafond geupdatet moeten worden!! 
              PK.BinnenwandId = RuimteConstructie.InstantieId;

              // A non-negative PlafondIndelingIndex means the segment lies under a layout ceiling.
              // Otherwise DakvlakIndex selects a roof face, and the junction's parent is that
              // roof.
              if(p.PlafondIndelingIndex >= 0)
              {
                PK.ConstructieId = Indelingen[p.PlafondIndelingIndex].RuimteConstructie.InstantieId;    //parent item
              }
              else
              {
                PK.ConstructieId = AfdakVlakken[p.DakvlakIndex].RuimteConstructie.InstantieId; //parent item
              }
              PK.KnoopSegment = p.Segment;
              BinnenwandPlafondKnooplijnen.Add(PK);
            }

          }
          // converteer wandprofiel naar segmenten en polygoon 
          // en 
          //pas Oppervlak.Buitenkant van wand aan met polygoon Dit noods knopen toevoegen aan segmenten en polygoon voor alle punten die er in Exu te vinden zijn

          DhGePolygoon DhgPolygoonWand = new DhGePolygoon();
          for (int i = 0; i < WandOmtrek.Count; i++)
          {
            DhgPolygoonWand.Add(WandOmtrek[i]);
          }

          //norm doortrekken wand tot aan plafond.
          DhGePunt LaatstePuntPlafond = PlafondSegmenten.Last().Segment.EindPunt;
          // This is a vertical closing edge from the end of the ground profile up to the last
          // ceiling point. It is added only when the two points differ, which avoids a zero-length
          // segment.
          if (!DhgPolygoonWand.GeefEindPunt().Equals(LaatstePuntPlafond))
          {
            DhgPolygoonWand.AddLijn(LaatstePuntPlafond);
          }
          
          for (int i = PlafondSegmenten.Count - 1; i >= 0; i--)
          {
            // The ceiling segments are reversed and walked from last to first. Together with the
            // ground segments this makes one closed loop: along the floor, up, back along the
            // ceiling, and down at Sluit.
            PlafondSegmenten[i].Segment.DraaiOm(); //plafond/grondvlak draait altijd in tegenwijzerzin

            // This fills any gap between consecutive ceiling pieces, such as a step in ceiling
            // height, with a connecting line so the polygon stays continuous.
            if (!DhgPolygoonWand.GeefEindPunt().Equals(PlafondSegmenten[i].Segment.BeginPunt))
            {
              DhgPolygoonWand.AddLijn(PlafondSegmenten[i].Segment.BeginPunt);
            }

            DhgPolygoonWand.Add(PlafondSegmenten[i].Segment);
          }
          DhgPolygoonWand.Sluit();




          // compatibiliteit met exu voor bovenbegrenzing worden de stramienknopen selectief doorgegegeven. 


          bool BuitenKantIsGelijk = true;

          // The new outline counts as equal to the existing one only with the same number of
          // segments and the same cyclic sequence, allowing a different starting segment. For
          // example, a wall [A,B,C,D] matches an outline [C,D,A,B].
          if (DhgPolygoonWand.Count == Omtrek.Count)
          {
            int CheckWandStart = 0;
            int CheckOmtrekStart = -1;
            // This searches the outline for a segment equal to the new polygon's first segment.
            // The bound uses the wall count, which equals Omtrek.Count inside this branch.
            while (CheckWandStart < DhgPolygoonWand.Count && CheckOmtrekStart == -1)
            {
              if (DhgPolygoonWand[0].BeginPunt.Equals(Omtrek[CheckWandStart].BeginPunt) && DhgPolygoonWand[0].EindPunt.Equals(Omtrek[CheckWandStart].EindPunt))
              {
                CheckOmtrekStart = CheckWandStart;
              }

              CheckWandStart++;
            }

            if (CheckOmtrekStart == -1)
            {
              BuitenKantIsGelijk = false;
            }

            int Segment = 0;

            // When no start was found, BuitenKantIsGelijk is already false, so the loop below
            // never indexes with -1.
            CheckWandStart = CheckOmtrekStart;
            while (BuitenKantIsGelijk == true && Segment < DhgPolygoonWand.Count)
            {
              if (!DhgPolygoonWand[Segment].BeginPunt.Equals(Omtrek[CheckWandStart].BeginPunt) || !DhgPolygoonWand[Segment].EindPunt.Equals(Omtrek[CheckWandStart].EindPunt))
              {
                BuitenKantIsGelijk = false;
              }
              else
              {
                Segment++;
                CheckWandStart++;
                // This wraps the outline index so the comparison can run past the end of Omtrek
                // and continue from its first segment.
                if (CheckWandStart >= Omtrek.Count)
                {
                  CheckWandStart = 0;
                }
              }
            }
          }
          else
          {
            BuitenKantIsGelijk = false;
          }

          if (BuitenKantIsGelijk == false)
          {
            // The polygon is built in world coordinates, so it is converted to the wall's local
            // plane before it is stored. Only walls whose outline actually changed are reported
            // back.
            RuimteConstructie.Oppervlak.Buitenkant = RuimteConstructie.Oppervlak.BasisVlak.TransformeerNaarLokaal(DhgPolygoonWand);
            RuimteConstructieChanged.Add(RuimteConstructie);
          }
        }
      }
      return RuimteConstructieChanged;
    }

    #endregion PUBLIC METHODEN
    #region --------------------------  PRIVATE METHODEN  ---------------------
    private List<DhRuimteConstructie> GeefRuimteConstructies(DhInstantie InstantieBoom, bool AlleenVloeren = false)
    {
      List<DhRuimteConstructie> RuimteConstructies = new List<DhRuimteConstructie>();

      DhStramienObject DhoStramien = ConstructionGeometry.GetGrid(InstantieBoom);
      // The totals are computed for their effect on the grid object. Both return values are
      // discarded.
      DhoStramien.GeefTotaalMaatX(new DhStramienParameters());
      DhoStramien.GeefTotaalMaatY(new DhStramienParameters());

      foreach (var Layout in InstantieBoom.Typed<IBuilding>().Layouts())
      {
        var Ds = DhConstructieDeelCreator.MaakConstructieDeel(Layout.Instance, true);

        // nodig voor aanpassingen plafonvlak. (GeefRuimteConstructies()), bij verwijderen vloeren  verdwijnen ze al!.
        var Transformatie = ConstructionGeometry.GetTopLevelConstructionTransformation(Layout.Instance, true);
        // Layout constructions get their top-level transformation, while facades, common walls and
        // roofs below pass null.
        RuimteConstructies.AddRange(Ds.GeefRuimteConstructies(Transformatie));
      }

      // Voeg wanden toe omdat  PlafondWandVloervlakkenControle 3Dvlakken vindt. (Voor achterkant ruimtevlakken)
      foreach (var facade in InstantieBoom.Typed<IBuilding>().Facades().ToList())
      {
        List<DhRuimteConstructie> RuimteWallConstructies = DhConstructieDeelCreator.MaakConstructieDeel(facade.Instance, true).GeefRuimteConstructies(null);
        RuimteConstructies.AddRange(RuimteWallConstructies);
      }

      foreach (var item in InstantieBoom.Typed<IBuilding>().CommonWalls().ToList())
      {
        List<DhRuimteConstructie> RuimteWallConstructies = DhConstructieDeelCreator.MaakConstructieDeel(item.Instance, true).GeefRuimteConstructies(null);
        RuimteConstructies.AddRange(RuimteWallConstructies);
      }

      // Voeg afdaken toe omdat  PlafondWandVloervlakkenControle 3Dvlakken vindt. (Voor achterkant ruimtevlakken)
      foreach (var GroupGuid in new Guid[] { StructureItem.BuildingRoofs })  //DD.P071 #4284
        {
          DhRelatie items = InstantieBoom.GeefOpbouwItems()[GroupGuid].Waarde as DhRelatie;

          // DD.P338 #5195 Op pos. 0 kan een ander item staan terwijl er wel degelijk daken onder staan
          // hierdoor worden daken overgeslagen waardoor schuine vlakken soms niet herkend worden, zie out 942 en 944
          if (items != null && items.Count > 0)
          {
            // Dit zijn allemaal afdak bouwdelen hieronder zal gefilterd worden op afdak vlakken.
            for (int j = 0; j < items.Count; j++)
            {
              DhInstantie roof = ((DhDbObject)InstantieBoom).Model[items[j]] as DhInstantie;
              if (roof != null)
              {
                // DD.P201 #4007
                string constructie_naam = roof.GeefEigenschapWaarde<string>(Property.ConstructionName);
                // DD.P388 #5413 Naast "afdak" kunnen afdaken ook beneden wel eens zijn aangeduid met kwalificatie "afdak-flat roof"
                // "afdak" ook kunnen worden aangeduid met kwalificatie "daklijsten"
                if (!constructie_naam.ToLower().Contains("afdak"))
                {
                  DhConstructieDeel Roof = DhConstructieDeelCreator.MaakConstructieDeel(roof, true);
                  List<DhRuimteConstructie> RuimteRoofConstructies = Roof.GeefRuimteConstructies(null);
                  RuimteConstructies.AddRange(RuimteRoofConstructies);  //mogelijk meerdere ruimteconstructies.

                  // Dormer openings are cut into the first room construction of this roof. When
                  // the roof produced none, hoofd is null and PlaatsGaten throws.
                  DhRuimteConstructie hoofd = RuimteRoofConstructies.FirstOrDefault();

                  // DD.P338 #5195
                  if ((object)Roof is DhDakVlak dakvlak0)
                  {
                    // DD.P059 #4020 We moeten hier ook rekening houden met mani¿re van aansluiten op het vlak in relatie tot de dakkapel (zie KO double cut bij document 80 object 1562)
                    foreach (DhConstructieDeelGatVulling Gatvulling in dakvlak0.GatVullingen.Where(x => x is DhConstructieDeelGatVullingDakKapel).ToList())
                    {
                      DhConstructieDeelGatVullingDakKapel Dakkapel = (DhConstructieDeelGatVullingDakKapel)Gatvulling;

                      DhGeOppervlak oppVlakVulling = ConstructionGeometry.GetWorldSurface(InstanceTree.GetAncestor(Dakkapel.Instantie, DhDbKlasseEnum.DhDbWand));

                      // Draai ruimtevlak gat zodanig dat Hoek[0] horizontaal is.(ruimte vlak gat is even groot als de constructiedeel gatvulling. bouwdeel kan ook gaten hebben)
                      DhGeTransformatie DhtDrHorizont = new DhGeTransformatie();
                      // This rotates by minus the slope so the dormer opening lies flat. The
                      // composed transform is rotate, then shift to the lower-left corner, then
                      // the building-part placement.
                      DhtDrHorizont.RoteerX(-DhGeRichting.GradNaarRad(Roof.Hellingshoek));

                      // Verplaats ruimtevlak gat zo dat de punt links onder op 0,00.
                      DhGeTransformatie DhtVerplRuimtevlak = new DhGeTransformatie(oppVlakVulling.BoundingBox.LinksOnderVoor);

                      // Pas bouwdeeltransformatie toe.
                      DhGeTransformatie BouwdeelTransformatie = ConstructionGeometry.GetTopLevelConstructionTransformation(Roof.Instantie, false);

                      DhGeTransformatie Transform = (DhtDrHorizont * DhtVerplRuimtevlak * BouwdeelTransformatie);

                      Stramien.Dakkapel.DhDakkapel DhDakkapel = new Stramien.Dakkapel.DhDakkapel();
                      DhGeOppervlak RuimteVlakVulling = null;
                      
                      DhDakkapel.GeefRuimteConstructies(Dakkapel.Instantie, RuimteConstructies, hoofd, Transform, out RuimteVlakVulling);

                      // Plaats gaten op basis van coordinaten in daklijst.
                      DhGeTransformatie Verpl = new DhGeTransformatie();
                      double Z = 0;
                      // The fill's x and z positions become the opening's x and y on the flattened
                      // roof plane, with z set to 0.
                      Verpl.Verplaats(new DhGePunt(((DhConstructieDeelVulling)Dakkapel).Positie.x, ((DhConstructieDeelVulling)Dakkapel).Positie.z, Z));
                      RuimteVlakVulling.Transformeer(Verpl);

                      DhGePolygonen Gaten = new DhGePolygonen();
                      Gaten.Add(RuimteVlakVulling.GlobaleBuitenkant);
                      // Each dormer adds its opening as a hole in the roof's main room surface.
                      // Several dormers give several holes.
                      hoofd.Oppervlak.PlaatsGaten(Gaten);
                    }
                  }
                }   
              }
            }
          }
        }

      return RuimteConstructies;
    }

    #endregion PRIVATE METHODEN
  }

  /// <summary>
  /// A DhBinnenwandKnooplijn records one segment where an interior wall meets a parent
  /// construction: the layout it stands on, or the ceiling or roof above it.
  /// </summary>
  public class DhBinnenwandKnooplijn
  {
    public Guid BinnenwandId;          //Guid van de binnenwand
    public Guid ConstructieId;             //Guid van de constructie waar de binnenwand op staat
    public DhGeSegment KnoopSegment;   //knoopsegment 
  }

}
