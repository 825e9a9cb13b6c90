using DhGeometrie;
using DhGebouwModel.Grid;
using Stramien.Ruimte;
using LantaLio;
using Stramien.Gevel;
using System.Collections.Generic;
using System;
using System.Linq;
using GalreLin;
using Stramien.Geometrie;
using LorsaLin;

namespace Stramien.Indeling.NEN2580
{
  /// <summary>
  /// Base for the floor-area categories. Holds the room store it was built with; the parameterless
  /// constructor leaves it null, so members that read RuimteMagazijn need the other constructor.
  /// </summary>
  public class DhOppervlakNEN2580
  {
    public DhOppervlakNEN2580(DhRuimteMagazijn ruimteMagazijn)
    {
      this.mRuimteMagazijn = ruimteMagazijn;
    }
    public DhOppervlakNEN2580()
    {
      this.mRuimteMagazijn = null;
    }

    public DhRuimteMagazijn RuimteMagazijn
    {
      get { return this.mRuimteMagazijn; }
    }

    /// <summary>
    /// Offset table keyed by measured height above the floor, with one offset per room face in face
    /// order.
    /// </summary>
    public Dictionary<double, List<double>> OffsetsConstructiesBVO
    {
      get { return mOffsetsConstructiesBVO; }
      set { mOffsetsConstructiesBVO = value; }
    }

    public Dictionary<double, List<double>> OffsetsConstructies
    {
      get { return mOffsetsConstructies; }
      set { mOffsetsConstructies = value; }
    }

    /// <summary>
    /// BerekenOppervlakken
    /// </summary>
    /// <param name="InstantieBoom"></param>
    /// <returns></returns>
    public bool BerekenOppervlakken(DhObject.DhInstantie InstantieBoom, DhGebouwModel.DhInstantiesModel buildingModel, DhObject.DhModel searchModel, bool Update, List<DhRuimte> Rooms, List<DhRuimtevlak> RoomFaces)
    {
      // The result only passes Update back through. None of the calculations below change it.
      bool result = Update;
      // Heights in model units above the storey level. The offset lists are keyed by these values,
      // so the lookups by key 0 further on need 0.0 to be in this list.
      List<double> GemetenHoogtesVanafVloer = new List<double> { 0.0, 1500 };
      #region // Brutovloeroppvakken
      DhBrutoVloeroppervlak brutoVloeroppervlak = new DhBrutoVloeroppervlak(RuimteMagazijn);
      bool VrijtekenenRooms = false;
      foreach (DhRuimte ruimte in RuimteMagazijn.BVORuimteLijst)
      {
        // The flag is fixed at false, so this body never runs and the loop has no effect.
        if (VrijtekenenRooms)
        {
          List<DhRuimtevlak> roomRoomFaces = new List<DhRuimtevlak>();
          brutoVloeroppervlak.GiveRoomConstructionsAndOffsetsBVO(InstantieBoom, ruimte, RuimteMagazijn.BVORuimteVlakkenLijst, brutoVloeroppervlak.OffsetsConstructiesBVO, GemetenHoogtesVanafVloer, roomRoomFaces);
          // Deze methode is enkel voor brutovloeroppervlakken. 
        }

      }
      // Verdeel de keuze voor het Bouwobject over de kamer. Bepaal het oppervlak dat de kamer in beslag neemt op een vaste hoogte. DIt
      // geld voor iedere kamer.
      brutoVloeroppervlak.CalculateAreaForRooms(InstantieBoom, buildingModel, searchModel, RuimteMagazijn.BVORuimteLijst, RuimteMagazijn.BVORuimteVlakkenLijst);
      #endregion
      #region // Netto vloeroppervlakken
      DhNettoVloeroppervlak nettoVlOpp = new DhNettoVloeroppervlak();
      bool VrijtekenenRooms2 = false;
      foreach (DhRuimte ruimte in Rooms)
      {
        if (VrijtekenenRooms2)
        {
          List<DhRuimtevlak> roomRoomFaces = new List<DhRuimtevlak>();
          nettoVlOpp.GiveRoomConstructionsAndOffsets(InstantieBoom, ruimte, RoomFaces, nettoVlOpp.OffsetsConstructies, GemetenHoogtesVanafVloer, roomRoomFaces);
          // Deze methode is voor zowel brutovloeroppvakken alsmede voor de nettovlo.
        }

      }
      // Verdeel de keuze voor het Bouwobject over de kamer. Bepaal het oppervlak dat de kamer in beslag neemt op een vaste hoogte. DIt
      // geld voor iedere kamer.
      nettoVlOpp.CalculateAreaForRooms(InstantieBoom, buildingModel, searchModel, Rooms, RoomFaces);
      #endregion

      #region // Nominaal vloer oppervlakken

      DhGebruiksOppervlak bruOpp = new DhGebruiksOppervlak(RuimteMagazijn);
      // Deze methode geeft de voetstappenruimte en geeft een ruimte die nodig is om zich in de ruimte te bewegen. Het geeft meubilair
      //weer die langs de wand staan. In het verleden werd dit als overdimensionering aangeduid.
      bruOpp.CalculateAreaForRooms(InstantieBoom, buildingModel, searchModel, Rooms, RoomFaces);

      // This instance reads RuimteMagazijn, which is why it gets the store and not the
      // parameterless constructor.
      DhVerliesOppervlak verliesOpp = new DhVerliesOppervlak(RuimteMagazijn);
      // Deze methode pakt de buitenkant van de binnenschil en het oppervlak dat de kamer omsluit doorsnijdt deze ruimte.
      // Dit is dan het oppervlak voor warmteverliesberekeningen, hierbij wordt wanden niet als verliesoppervlak gezien.
      verliesOpp.CalculateAreaForRooms(InstantieBoom, buildingModel, searchModel);

      DhVerhuurbaarVO verhVO = new DhVerhuurbaarVO(RuimteMagazijn);
      // Deze methode pakt het oppervlak vloeroppervlak en trekt de open ruimten en bouwconst. af.
      verhVO.CalculateAreaForRooms(InstantieBoom, buildingModel, searchModel, Rooms, RoomFaces);

      DhVloeroppervlak vloOpp = new DhVloeroppervlak(RuimteMagazijn);
      // Deze methode pakt het oppervlak vloeroppervlak en trekt de open ruimten en bouwconst. af.
      vloOpp.CalculateAreaForRooms(InstantieBoom, buildingModel, searchModel, Rooms, RoomFaces);


      #endregion
      #region Vloeroppervlakken
      // Per kamer wordt het oppervlak op de vloerhoogte van de kamer gekozen.
      foreach (DhRuimte ruimte in Rooms)
      {
        List<DhRuimtevlak> roomRoomFaces = new List<DhRuimtevlak>();
        Dictionary<double, List<double>> offsetsConstructies = new Dictionary<double, List<double>>();
        // The offsets dictionary is filled again for each room, so offsets from one room do not
        // carry over to the next.
        GiveRoomConstructionsAndOffsets(InstantieBoom, ruimte, RoomFaces, offsetsConstructies, GemetenHoogtesVanafVloer, roomRoomFaces);
        #region // Bepaal vlak bij hoogte
        // Cleared first so that a repeat run replaces the room's floor areas and does not add to
        // them.
        ruimte.VloerOppervlakken.Clear();
        // offsetsConstructies[0] is the list for height 0.0. It has one entry per face of
        // ruimte.RoomFaces, so the indexes line up with the faces passed beside it.
        DhGeometrie.DhGeOppervlak oppervlak = ruimte.OppervlakOpHoogte(ruimte.RoomFaces, offsetsConstructies[0], ruimte.StoreyLevel); // Geen offset dus.
        if (oppervlak != null)
        {
          ruimte.VloerOppervlakken.AddRange(AreaForRoom(InstantieBoom, ruimte, oppervlak));
        }
        #endregion
      }
      #endregion
      #region // Kopieer afhankelijk van vorm naar vloeroppervlakken
      // Cleared first, so each call replaces BouwbesluitOppervlakken with the current floor areas.
      foreach (DhRuimte ruimte in Rooms)
      {
        ruimte.BouwbesluitOppervlakken.Clear();
        ruimte.BouwbesluitOppervlakken.AddRange(ruimte.VloerOppervlakken);
      }   
      #endregion
      return result;
    }

    /// <summary>
    /// Recomputes VloerOppervlakken for each given room from the faces in
    /// RuimteMagazijn.RuimteVlakkenLijst. The RoomFaces argument and Layouts are not used here.
    /// </summary>
    public virtual void CalculateAreaForRooms(DhObject.DhInstantie InstantieBoom, DhGebouwModel.DhInstantiesModel buildingModel, DhObject.DhModel searchModel, List<DhRuimte> Rooms, List<DhRuimtevlak> RoomFaces)
    {
      List<double> GemetenHoogtesVanafVloer = new List<double> { 0.0, 1500 };
      IEnumerable<ITypedInstance<ILayoutConstruction>> Layouts = InstantieBoom.Typed<IBuilding>().Layouts();
      foreach (DhRuimte ruimte in Rooms)
      {
        List<DhRuimtevlak> roomRoomFaces = new List<DhRuimtevlak>();
        Dictionary<double, List<double>> offsetsConstructies = new Dictionary<double, List<double>>();
        GiveRoomConstructionsAndOffsets(InstantieBoom, ruimte, RuimteMagazijn.RuimteVlakkenLijst, offsetsConstructies, GemetenHoogtesVanafVloer, roomRoomFaces);
        #region // Bepaal vlak bij hoogte
        ruimte.VloerOppervlakken.Clear();
        // The OppervlakOpHoogte call takes the offsets measured at the floor (key 0) and cuts at
        // the storey level itself.
        DhGeometrie.DhGeOppervlak oppervlak = ruimte.OppervlakOpHoogte(ruimte.RoomFaces, offsetsConstructies[0], ruimte.StoreyLevel); // Geen offset dus.
        if (oppervlak != null)
        {
          ruimte.VloerOppervlakken.AddRange(AreaForRoom(InstantieBoom, ruimte, oppervlak));
        }
        #endregion
      }

    }
    /// <summary>
    /// Base version: returns the given surface unchanged as the only entry, or an empty set when
    /// layout is null. Subclasses override this to cut holes.
    /// </summary>
    public virtual DhGeometrie.DhGeOppervlakken AreaForRoom(DhObject.DhInstantie layout, DhRuimte ruimte, DhGeOppervlak BinnenOppervlak)
    {
      DhGeometrie.DhGeOppervlakken result = new DhGeometrie.DhGeOppervlakken();
      List<double> GemetenHoogtesVanafVloer = new List<double>();
      GemetenHoogtesVanafVloer.Add(0.0); GemetenHoogtesVanafVloer.Add(1500);

      if (layout != null)
      {
        result.Add(BinnenOppervlak);
      }
      return result;
    }

    /// <summary>
    /// GiveRoomConstructionsAndOffsets
    /// </summary>
    /// <param name="ruimte"></param>
    /// <param name="OffsetsConstructies"></param>
    /// <param name="GemetenHoogtesVanafVloer"></param>
    /// <param name="Ruimtevlakken"></param>
    /// <param name="Eisen"></param>
    /// Doel van deze methode is het vinden van constructies die het bouwdeeloppervlak omsluiten en deze offsets opslaan in offsetlijsten.
    /// 1. Pak de constructies waarvan hun vlakken gelijk zijn aan de kamervlakken.
    public virtual void GiveRoomConstructionsAndOffsets(DhObject.DhInstantie InstantieBoom, DhRuimte ruimte, List<DhRuimtevlak> Ruimtevlakken,
      Dictionary<double, List<double>> OffsetsConstructies, List<double> GemetenHoogtesVanafVloer, List<DhRuimtevlak> roomFaces, Dictionary<Guid, Tuple<Guid, DhWaarde>> Eisen = null)
    {
      // A null dictionary skips all offset work. The loop over the faces still runs, but does
      // nothing.
      bool WijzigConstructies = OffsetsConstructies != null;
      #region // Maak gemetenhoogte Offset clean
      if (WijzigConstructies)
      {
        // The dictionary is rebuilt with one empty list for each height. A duplicate height in
        // GemetenHoogtesVanafVloer makes Add throw.
        OffsetsConstructies.Clear();
        foreach (double GemetenHoogteVanafVloer in GemetenHoogtesVanafVloer)
        {
          OffsetsConstructies.Add(GemetenHoogteVanafVloer, new List<double>());
        }
      }
      #endregion
      // Iterates ruimte.RoomFaces and not the Ruimtevlakken parameter. Each face adds one entry,
      // so the list length always equals the face count.
      foreach (DhRuimtevlak roomFacet in ruimte.RoomFaces)
      {
        if (WijzigConstructies)
        {
          // Voeg een leeg object toe met de op dat punt gemeten hoogten.
          foreach (KeyValuePair<double, List<double>> key in OffsetsConstructies)
          {
            // A default of 0.0 is added first, so faces without a construction or shell package
            // still take up their slot and keep later indexes aligned.
            key.Value.Add(0.0);
          }
        }

        if (WijzigConstructies)
        {
          DhObject.DhInstantie vlakConstructie = InstantieBoom.Model[roomFacet.ConstructieId] as DhObject.DhInstantie;
          if (vlakConstructie != null)
          {
            DhConstructieDeel constructieOnderdeel = null;
            // Bepaal voor ieder vlak in de ruimte het daarbijhorende constructieonderdeel
            constructieOnderdeel = DhConstructieDeelCreator.MaakConstructieDeel(vlakConstructie, true);
            if (constructieOnderdeel != null)
            {
              // Na het vinden van een constructieonderdeel protoniveau, moeten de gemeten hoogten worden verlegd.
              foreach (double GemetenHoogteVanafVloer in GemetenHoogtesVanafVloer)
              {
                // Without Eisen every construction gets a shell offset. With Eisen, constructions
                // that contain CONST.Binnenwand take the zero-offset branch.
                if (Eisen == null || (Eisen != null && !((DhObject.DhBouwObject)vlakConstructie).GeefDeelObjectIds().Contains(CONST.Binnenwand)))
                {
                  #region // Kijk of er een buitengevel een poging wordt ondernomen een buitengevel in een kamer te zien, bzw op basis van welke kamergrens hij gemaakt wordt.
                  bool ExteriorWallBoundingRoomBoundary = false;
                  DhSchilPakketOpbouw schilpakket = constructieOnderdeel.ZoekPakketOpbouw();
                  if (schilpakket != null)
                  {
                    if (constructieOnderdeel is DhBuitenGevelDeel)
                    {
                      #region // Bepaal of de room boundary op basis van de exterior wall boundary ligt.
                      DhGeometrie.DhGeOppervlak kamerloopOppervlak = ruimte.Oppervlak.Copy() as DhGeometrie.DhGeOppervlak;
                      DhGeometrie.DhGeOppervlak buitenGevel = constructieOnderdeel.Oppervlak.Copy() as DhGeometrie.DhGeOppervlak;
                      foreach (DhGeometrie.DhGePolylijn polyLjnen in kamerloopOppervlak.Snij(buitenGevel))
                      {
                        foreach (DhGeometrie.DhGeSegment segment in polyLjnen.Segmenten)
                        {
                          // Horizontal plane at the storey level, used to flatten the intersection
                          // segments before testing them against the room outline.
                          DhGeometrie.DhGeBasisVlakPlat basisvlak = new DhGeometrie.DhGeBasisVlakPlat(DhGeometrie.DhGeRichting.XAs(), DhGeometrie.DhGeRichting.YAs(), new DhGeometrie.DhGePunt(0, 0, ruimte.StoreyLevel));
                          DhGeometrie.DhGePolylijn segmentproj = segment.Projecteer(basisvlak);
                          DhGeometrie.DhGeRichting segmentProjRichting = segmentproj.GeefStartRichting();
                          DhGeometrie.DhGePunt midden = segmentproj.Projecteer(kamerloopOppervlak.BoundingBox.Midden);

                          // Only segments whose projected room-centre point lies on or inside the
                          // outer boundary are tested. PuntOp returning at least 0 is taken here
                          // to mean that.
                          if (kamerloopOppervlak.GlobaleBuitenkant.PuntOp(midden) >= 0)
                          {
                            DhGeometrie.DhGeTransformatie geTran = new DhGeometrie.DhGeTransformatie();
                            DhGeometrie.DhGeRichting normaal = ((DhGeometrie.DhGeBasisVlakPlat)constructieOnderdeel.Oppervlak.BasisVlak).Normaal;
                            normaal.Normaliseer();
                            // Moves the point 100 units along the facade normal. If it then lies
                            // in the room, the normal points inward and the room is bounded by the
                            // facade's outer face.
                            DhGeometrie.DhGePunt vertaling = new DhGeometrie.DhGePunt(100 * normaal.x, 100 * normaal.y, 100 * normaal.z);
                            geTran.VerplaatsRelatief(midden, new DhGeometrie.DhGePunt(midden.x + vertaling.x, midden.y + vertaling.y, midden.z + vertaling.z));
                            geTran.Transformeer(midden);
                            // This is overwritten for each segment, so the last segment that was
                            // tested decides the outcome.
                            ExteriorWallBoundingRoomBoundary = ruimte.Oppervlak.PuntOp(midden);
                          }
                        }
                      }
                      #endregion
                    }
                    double offset = schilpakket.AfstandUitlijningTotBinnenkant();
                    if (ExteriorWallBoundingRoomBoundary)
                    {
                      offset = schilpakket.AfstandUitlijningTotBuitenkant();
                    }
                    // Only the magnitude of the distance is kept. The sign comes from the
                    // outline's drawing direction, so the offset points inward for both clockwise
                    // and counter-clockwise outlines.
                    offset = (offset < 0) ? -offset : offset;
                    if (ruimte.Oppervlak.Buitenkant.Tekenrichting() < 0)
                    {
                      // Depending on at which side you measure.
                      offset = -offset;
                    }
                    // Writes the last slot, which is the one added for the current face above.
                    OffsetsConstructies[GemetenHoogteVanafVloer][OffsetsConstructies[GemetenHoogteVanafVloer].Count - 1] = offset;
                  }
                  #endregion
                }
                else
                {
                  // Hiermee worden BinnenOppervlakken bepaald.
                  OffsetsConstructies[GemetenHoogteVanafVloer][OffsetsConstructies[GemetenHoogteVanafVloer].Count - 1] = 0;
                }
              }
            }
          }
        }
      }
    }

    #region // Private members and functions.
    /// <summary>
    /// The offset properties are initialised empty and never null. DhNettoVloeroppervlak relies on
    /// this when it calls Clear without checking.
    /// </summary>
    private DhRuimteMagazijn mRuimteMagazijn;
    private Dictionary<double, List<double>> mOffsetsConstructiesBVO = new Dictionary<double, List<double>>();
    private Dictionary<double, List<double>> mOffsetsConstructies = new Dictionary<double, List<double>>();
    #endregion
  }
}
