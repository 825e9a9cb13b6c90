/*
 * Converts a 2D5 geometry model into solid 3D elements. Model2D5Naar3D first copies wall
 * placements that carry a lowercase 'z' code into Model3D. It then calls MaakCsgBoom, which turns
 * each Model2D5 element into a solid-modelling concept through CreateConcept and groups these
 * concepts by material, scale set and variable-height flag. CreateConcept builds extruded
 * polygons, boolean unions and differences, or blends for extrusions and pyramid roofs. It relies
 * on ZelfkruisendSplitsOp (with VoegSamen and HeeftDubbelePunten) to split outlines that touch
 * themselves into separate closed pieces. Finally, each grouped element visible in a requested
 * scale is switched off for the scales to hide and appended to Model3D.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using DhGeometrie;
using DhDaken;
namespace DhGeometrieBewerkingen
{
  /// <summary>
  /// Converteert 2D5 modellen naar 3D
  /// </summary>
  public class Dh2D5Naar3DConverter
  {
    /// <summary>
    /// The class has no fields, so an instance holds no state and every method works only on its
    /// arguments.
    /// </summary>
    public Dh2D5Naar3DConverter()
    {
    }

    /// <summary>
    /// Reads geometrie.Model2D5 and appends results to geometrie.Model3D; Schalen are scale indices
    /// used for the visibility test, and UitTeZettenSchalen are scale indices cleared on every
    /// element that passes that test.
    /// </summary>
    public void Model2D5Naar3D(DhGeGeometrie geometrie, int[] Schalen, int[] UitTeZettenSchalen)
    {
      DhGe3DModel NieuweModel3D = geometrie.Model2D5;
      IEnumerable<DhGeMassiefElement> NieuweMassieveElementen = null;

      #region de 3D wanden uit het 2D model kopieren naar het 3D model

      // Selects the vormvaste placements whose code differs from the empty string; a null code
      // also passes this test and is filtered out by the length check below.
      List<DhGeElement> wall3DCodeDefinition = geometrie.Model2D5.Where(c => c is DhGe3DVormvastePlaatsing && ((DhGeModelPlaatsing)(c as DhGe3DVormvastePlaatsing)).Code != "").ToList();

      if (wall3DCodeDefinition.Count() > 0)
      {
        foreach (DhGe3DVormvastePlaatsing wall3DCodeDefinition2 in wall3DCodeDefinition)
        {
          string wallSplitCode = ((DhGeModelPlaatsing)wall3DCodeDefinition2).Code;
          // At least three characters are needed, so a code such as "Az" is ignored; for "Wz12"
          // the kern code becomes "WZ12".
          if (!string.IsNullOrEmpty(wallSplitCode) && wallSplitCode.Length > 2)
          {
            if (wallSplitCode[1] == 'z')
            {
              string kernCode = wallSplitCode.Substring(0, 1) + "Z" + wallSplitCode.Substring(2);
              IDhGeModelDefinitie md = geometrie.ModelDefinities[kernCode];

              // A copy is used so that the original placement stays in the 2D5 model unchanged,
              // while the copy with the uppercase code is shown only in 3D.
              DhGe3DVormvastePlaatsing wall3DKopie = wall3DCodeDefinition2.Copy() as DhGe3DVormvastePlaatsing;
              ((DhGeModelPlaatsing)wall3DKopie).Code = kernCode;
              wall3DKopie.AfbeeldenIn2D5 = false;
              wall3DKopie.AfbeeldenIn3D = true;
              geometrie.Model3D.Add(wall3DKopie);
            }
          }
        }
      }
      #endregion

      //Alle modelelementen omzetten naar massieve DhGe3DExtrusie-objecten, waarbij elementen met dezelfde schaal worden samengevoegd in een DhGePrimitivesCollection
      NieuweMassieveElementen = MaakCsgBoom(geometrie, null, 0);

      if (NieuweMassieveElementen != null)
      {
        foreach (DhGeMassiefElement Element in NieuweMassieveElementen)
        {
          // Only grouped elements visible in at least one of the given scales are kept; the scales
          // to hide are then set to false on that element's own SchaalSet before it is added.
          if (ElementInAbstractie(Element, Schalen))
          {
            for (int i = 0; i < UitTeZettenSchalen.Length; i++)
            {
              Element.SchaalSet[UitTeZettenSchalen[i]] = false;
            }

            geometrie.Model3D.Add(Element);
          }
        }

      }
    }
    /// <summary>
    /// Builds one DhGeMassiefElement per distinct key of material id, scale set and variable-height
    /// flag, each holding a DhGePrimitivesCollection of all concepts with that key. The key is a
    /// Tuple, so grouping depends on the Equals of DhGeObjectId and DhGeSchaalSet.
    /// </summary>
    public IEnumerable<DhGeMassiefElement> MaakCsgBoom(DhGeGeometrie container, DhGeRDFEngineConcept treeTop, int position)
    {
      DhGe3DModel NieuweModel3D = container.Model2D5;

      Dictionary<Tuple<DhGeObjectId, DhGeSchaalSet, bool>, DhGeMassiefElement> NieuweMassieveElementen = new Dictionary<Tuple<DhGeObjectId, DhGeSchaalSet, bool>, DhGeMassiefElement>();

      #region alle elementen omzetten naar extrusies

      // Element dat aangeeft op welke laag de het Element moet komen. Deze wordt gebruikt toegevoegd in de ModelLaag.
      DhGeAfbeeldInfo lAfbeeldInfo = new DhGeAfbeeldInfo();
      // This one view-info value, set to Aanzicht, is handed to every grouped element created in
      // this call.
      lAfbeeldInfo.Kijkwijze = KijkwijzeType.Aanzicht;

      for (int i = 0; i < NieuweModel3D.Count; i++)
      {
        // The variable-height flag of this element is also used as the key for all sub-elements it
        // expands into below.
        DhGeElement nieuwElement = NieuweModel3D[i];
        // get variable height parameter
        Boolean lHoogteVariableWaarde = nieuwElement.HoogteInfo != null && nieuwElement.HoogteInfo.ElementHoogteVariabel == true;

        #region Losse elementen omzetten naar extrusies
        // Elements that are not placements, and 2D elements without HoogteInfo or with a height of
        // zero or less, are converted directly. Placements with SMARK or DhGatDefinitie in their
        // code are skipped. Every other placement, and every 2D element with positive height, is
        // expanded first.
        if (!(nieuwElement is DhGeModelPlaatsing) && !((nieuwElement is DhGe2DElement) && nieuwElement.HoogteInfo != null && nieuwElement.HoogteInfo.ElementHoogte > 0))
        {
          var key1 = new Tuple<DhGeObjectId, DhGeSchaalSet, bool>(nieuwElement.MateriaalId, nieuwElement.SchaalSet, lHoogteVariableWaarde);
          // CreateConcept may return null for unsupported shapes; VoegconceptToe then adds nothing
          // and creates no group for this key.
          DhGeRDFEngineConcept lRdfEngineConcept = CreateConcept(nieuwElement);

          // Voeg concept toe aan modellenListe
          VoegconceptToe(ref NieuweMassieveElementen, key1, lRdfEngineConcept, nieuwElement.MateriaalOverschrijven, lAfbeeldInfo, nieuwElement.StijlDefObjectId, nieuwElement.StijlObjectId);
        }
        // de SMARKs en 'Gatmodellen (voor de oude kozijn code in 2D5 (hoort bij de DhGatdefinitie uit dh2dgatenbasis) bevatten code die niet gebruikt mag worden in de 3D visualisatie.
        else if (nieuwElement is DhGeModelPlaatsing && ((DhGeModelPlaatsing)nieuwElement).Code.Contains("SMARK"))
        { }
        else if (nieuwElement is DhGeModelPlaatsing && ((DhGeModelPlaatsing)nieuwElement).Code.Contains("DhGatDefinitie"))
        { }
        #endregion
        #region plaatsingen en 2D-profielen met hoogte omzetten naar extrusies
        else
        {
          // A copy of the container receives a model that holds only this element; the element's
          // own model is then expanded by GeefAfbeeldModel into displayable elements.
          DhGeGeometrie lGeometrie = (container as DhGeGeometrie).Copy() as DhGeGeometrie;
          DhGe3DModel lTem3DModel = new DhGe3DModel();
          lTem3DModel.Add(nieuwElement);
          lGeometrie.Model2D5 = lTem3DModel;


          DhGe3DModel model3D = lTem3DModel.GeefAfbeeldModel() as DhGe3DModel;
          for (int j = 0; j < model3D.Count; j++)
          {
            DhGeElement lNieuwElement = model3D[j];

            // The key takes its material and scale set from the expanded sub-element but its
            // height flag from the original element.
            var key = new Tuple<DhGeObjectId, DhGeSchaalSet, bool>(lNieuwElement.MateriaalId, lNieuwElement.SchaalSet, lHoogteVariableWaarde);

            DhGeRDFEngineConcept lRdfEngineConcept = CreateConcept(lNieuwElement);

            // The type of Element (DhGe3DExtrusie, DhGePiramide, DhGePrimitivesCollection (wanneer het element al in modelonderdelen was gesplits bijvoorbeeld door GatVoeger))
            VoegconceptToe(ref NieuweMassieveElementen, key, lRdfEngineConcept, lNieuwElement.MateriaalOverschrijven, lAfbeeldInfo, lNieuwElement.StijlDefObjectId, lNieuwElement.StijlObjectId);
          }
        }
        #endregion
      }
      #endregion
      // The values of the dictionary are returned; this is an empty sequence when no element
      // produced a concept.
      return NieuweMassieveElementen.Values;
    }
    /// <summary>
    /// Controleert of er 2P-sneden in een geometrie aanwezig zijn
    /// </summary>
    /// <param name="Geometrie">Geometrie waarin de sneden zitten</param>
    /// <returns>Geeft terug of er minimaal 1 2P-snede is</returns>
    public static Boolean Heeft2PSnede(DhGeGeometrie Geometrie)
    {
      for (int i = 0; i < Geometrie.Snedes.Count; i++)
      {
        // Returns at the first matching cut; an empty Snedes list yields false.
        if (Geometrie.Snedes[i] is DhGe2DObleroParametrischeDefinitie)
          return true;
      }

      return false;
    }

    #region private functions

    /// <summary>
    /// The first concept for a key creates the group and fixes its material override, view info and
    /// style ids; later concepts with the same key are only added to the collection, so their own
    /// override flag and style ids are not applied.
    /// </summary>
    private void VoegconceptToe(ref Dictionary<Tuple<DhGeObjectId, DhGeSchaalSet, bool>, DhGeMassiefElement> NieuweMassieveElementen, Tuple<DhGeObjectId, DhGeSchaalSet, bool> MateriaalSchaalEnHoogteVariabel, DhGeRDFEngineConcept rdfConcept, Boolean MateriaalOverschrijven, DhGeAfbeeldInfo AfbeeldInfo, Guid StijlDefObjectId, Guid StijlObjectId)
    {
      if (rdfConcept != null)
      {
        // Dictionary met DhGeMassiefElementen 
        if (!NieuweMassieveElementen.ContainsKey(MateriaalSchaalEnHoogteVariabel))
        {
          NieuweMassieveElementen[MateriaalSchaalEnHoogteVariabel] = new DhGeMassiefElement(MateriaalSchaalEnHoogteVariabel.Item2);
          NieuweMassieveElementen[MateriaalSchaalEnHoogteVariabel].Vorm = new DhGePrimitivesCollection();
          NieuweMassieveElementen[MateriaalSchaalEnHoogteVariabel].MateriaalId = MateriaalSchaalEnHoogteVariabel.Item1;
          NieuweMassieveElementen[MateriaalSchaalEnHoogteVariabel].MateriaalOverschrijven = MateriaalOverschrijven;
          NieuweMassieveElementen[MateriaalSchaalEnHoogteVariabel].AfbeeldInfo = AfbeeldInfo;
          NieuweMassieveElementen[MateriaalSchaalEnHoogteVariabel].StijlObjectId = StijlObjectId;
          NieuweMassieveElementen[MateriaalSchaalEnHoogteVariabel].StijlDefObjectId = StijlDefObjectId;
          // Groups with variable height get the one-argument DhGeHoogteInfo constructor, and
          // fixed-height groups get the two-argument one, both with zero values.
          NieuweMassieveElementen[MateriaalSchaalEnHoogteVariabel].HoogteInfo = MateriaalSchaalEnHoogteVariabel.Item3 == true ? new DhGeHoogteInfo(0) : new DhGeHoogteInfo(0, 0);
        }

        (NieuweMassieveElementen[MateriaalSchaalEnHoogteVariabel].Vorm as DhGePrimitivesCollection).Add(rdfConcept, true);
      }
    }
    /// <summary>
    /// Returns true as soon as any listed scale index is set on the element; an empty Schalen array
    /// yields false, so nothing is added to Model3D.
    /// </summary>
    private static bool ElementInAbstractie(DhGeElement Element, int[] Schalen)
    {
      // Alleen afbeelden als het element zichtbaar is in een van de abstracties
      for (int i = 0; i < Schalen.Length; i++)
      {
        if (Element.SchaalSet[Schalen[i]])
        {
          return true;
        }
      }

      return false;
    }
    /// <summary>
    /// Returns a concept for extrusions with a two-point path, for 2P pyramids with variable height
    /// and vertical edges, and for all 3P pyramids. An element whose exact type is DhGe3DElement,
    /// and every other element, yields null.
    /// </summary>
    private DhGeRDFEngineConcept CreateConcept(DhGeElement element)
    {
      DhGeRDFEngineConcept rdfConcept = null;

      if (element is DhGe3DExtrusie)
      {
        DhGe3DExtrusie extrusieElement = element as DhGe3DExtrusie;
        // Extrusions whose path does not have exactly two points yield null.
        if (extrusieElement.Pad.PolylijnPunten.Count == 2)
        {
          // richting van de extrusie
          DhGeRichting richting = new DhGeRichting(extrusieElement.Pad.PolylijnPunten[0], extrusieElement.Pad.PolylijnPunten[1]);
          // The extrusion height is the distance between the two path points; for example, (0,0,0)
          // to (0,0,2700) gives 2700.
          double hoogte = richting.Lengte();
          // Placement is taken from the flat base plane of the first face; the cast requires that
          // base plane to be a DhGeBasisVlakPlat.
          DhGeTransformatie transformatie = ((DhGeBasisVlakPlat)extrusieElement.Buitenkant.Oppervlakken[0].BasisVlak).NaarGlobaal;
          DhGeTransformatie mirrorXTransformatie = new DhGeTransformatie(
              new DhGePunt(-1, 0, 0),
              new DhGePunt(0, 1, 0),
              new DhGePunt(0, 0, 1),
            new DhGePunt(0, 0, 0)
            );
          // For a mirroring placement, the outline and holes of the element itself (not a copy)
          // are mirrored in local x. The placement is then rebuilt from the inverse x-mirror times
          // the first three columns, with the fourth column as translation.
          if (transformatie.IsSpiegeling())
          {
            DhGePunten transKolommen = transformatie.GeefKolommen();
            DhGeTransformatie mirrorYTransformatie = new DhGeTransformatie(
              transKolommen[0],
              transKolommen[1],
              transKolommen[2],
              new DhGePunt(0, 0, 0)
              );
            extrusieElement.Buitenkant.Oppervlakken[0].Buitenkant.Transformeer(mirrorXTransformatie);
            extrusieElement.Buitenkant.Oppervlakken[0].Gaten.Transformeer(mirrorXTransformatie);
            transformatie = mirrorXTransformatie.Inverteer() * mirrorYTransformatie;
            transformatie.Verplaats(transKolommen[3]);
          }

          // The outline is sampled into points, and fewer than four points yields no concept.
          DhGePunten profielPunten = extrusieElement.Buitenkant.Oppervlakken[0].Buitenkant.SplitsInLijnen(36, 0.05);
          if (profielPunten.Count < 4)
          {
            return null;
          }
          // The splitter inserts and removes points in profielPunten itself, so the count compared
          // below is the count after splitting.
          DhGePolylijnen nieuweProfielLijnen = ZelfkruisendSplitsOp(profielPunten);
          if (nieuweProfielLijnen.Count == 0)
          {
            return null;
          }
          else
          {
            Boolean isMeerdereExtrusieblokken = false;
            DhGeRDFEngineConcept booleanPart1 = null;

            // If there is one piece with exactly one point fewer than the sampled list, the
            // outline did not touch itself; the original polygon is copied and extruded. For
            // example, a square sampled as 5 points with the start repeated returns one 4-point
            // piece.
            if (nieuweProfielLijnen.Count == 1 && nieuweProfielLijnen[0].PolylijnPunten.Count == profielPunten.Count - 1)
            {
              booleanPart1 = new DhGeExtrudedPolygon(extrusieElement.Buitenkant.Oppervlakken[0].Buitenkant.Copy() as DhGePolygoon, hoogte);
            }
            else
            {
              isMeerdereExtrusieblokken = true;
              booleanPart1 = new DhGeExtrudedPolygon(nieuweProfielLijnen[0].PolylijnPunten, hoogte);
            }

            if (isMeerdereExtrusieblokken)
            {
              //Er zijn meerdere extrudies ipv 1, deze moeten opgeteld worden, anders creeert het een gat
              for (int j = 1; j < nieuweProfielLijnen.Count; j++)
              {
                DhGeExtrudedPolygon part2 = new DhGeExtrudedPolygon(nieuweProfielLijnen[j].PolylijnPunten, hoogte);
                // Pieces are unioned in order, as ((p0 ∪ p1) ∪ p2) and so on, so that separate
                // lobes form one solid instead of leaving gaps.
                booleanPart1 = new DhGeBooleanOperation(booleanPart1, part2, DhGeBooleanOperationType.union);
              }
            }


            // kijken of ik gaten heb in de buitenkant
            if (extrusieElement.Buitenkant.Oppervlakken[0].Gaten.Count > 0)
            {
              // Each hole is sampled and split the same way as the outline. Holes with fewer than
              // four points are skipped. All remaining hole solids are collected and subtracted
              // once from the body.
              DhGePrimitivesCollection gaten = new DhGePrimitivesCollection();
              for (int j = 0; j < extrusieElement.Buitenkant.Oppervlakken[0].Gaten.Count; j++)
              {
                DhGePolygoon gat = extrusieElement.Buitenkant.Oppervlakken[0].Gaten[j];
                DhGePunten gativePunten = gat.SplitsInLijnen(36, 0.05);

                if (gativePunten.Count >= 4)
                {
                  DhGePolylijnen gativelijnen = ZelfkruisendSplitsOp(gativePunten);
                  if (gativelijnen.Count == 1 && (gativelijnen[0].PolylijnPunten.Count == (gativePunten.Count - 1)))
                  {
                    DhGeExtrudedPolygon gativemodel = new DhGeExtrudedPolygon(gat.Copy() as DhGePolygoon, richting.Lengte());
                    gaten.Add(gativemodel, true);
                  }
                  else if (gativelijnen.Count >= 1)
                  {
                    //Er zijn meerdere extrudies ipv 1, deze moeten opgeteld worden, anders creeert het een gat
                    for (int g = 0; g < gativelijnen.Count; g++)
                    {
                      DhGeExtrudedPolygon gativemodel = new DhGeExtrudedPolygon(gativelijnen[g].PolylijnPunten, richting.Lengte());
                      gaten.Add(gativemodel, true);
                    }
                  }
                }
              }
              // If no hole produced a solid, the body is used without a difference operation.
              if (gaten.Count > 0)
              {
                rdfConcept = new DhGeBooleanOperation(booleanPart1, gaten, DhGeBooleanOperationType.difference);
              }
              else
              {
                rdfConcept = booleanPart1;
              }
            }
            else
            {
              // geen gaten, dan hele lijn toevoegen
              rdfConcept = booleanPart1;
            }
          }
          // Every concept gets the placement, but only a plain extruded polygon also gets it as
          // SketchPlane; boolean results carry only Transformatie.
          rdfConcept.Transformatie = transformatie;
          if (rdfConcept is DhGeExtrudedPolygon)
          {
            (rdfConcept as DhGeExtrudedPolygon).SketchPlane = transformatie;
          }
        }
      }
      else if (element.GetType() == typeof(DhGe3DElement))
      {  // rek element of ander basis element
      }
      else if (element is DhGe2DPiramide)
      {
        // 2P daken
        DhGe2DPiramide ke = element as DhGe2DPiramide;
        // Handled only when the height is variable and both top corners equal the bottom corners;
        // otherwise the result is null. The rectangle spans the two bottom corners at
        // ReferentieHoogte and is extruded 1000. For example, corners (0,0) and (4000,3000) at
        // 2600 give (0,0),(4000,0),(4000,3000),(0,3000) at z 2600.
        if (ke.HoogteInfo.ElementHoogteVariabel && ke.Punt1Onder.Equals(ke.Punt1Boven) && ke.Punt2Onder.Equals(ke.Punt2Boven))
        {
          DhGePunten punten = new DhGePunten();
          punten.Add(new DhGePunt(ke.Punt1Onder.x, ke.Punt1Onder.y, ke.HoogteInfo.ReferentieHoogte));
          punten.Add(new DhGePunt(ke.Punt2Onder.x, ke.Punt1Onder.y, ke.HoogteInfo.ReferentieHoogte));
          punten.Add(new DhGePunt(ke.Punt2Onder.x, ke.Punt2Onder.y, ke.HoogteInfo.ReferentieHoogte));
          punten.Add(new DhGePunt(ke.Punt1Onder.x, ke.Punt2Onder.y, ke.HoogteInfo.ReferentieHoogte));
          rdfConcept = new DhGeExtrudedPolygon(punten, 1000, ke.LokaalStelsel.NaarGlobaal);
        }
      }
      else if (element is DhGe3DPiramide)
      {
        // 3P daken
        DhGe3DPiramide ke3 = element as DhGe3DPiramide;
        // Bottom corners are put at z 0 and top corners at ElementHoogte; the reference height is
        // applied afterwards through toeGlobaalTrans.
        DhGePunt p1o = new DhGePunt(ke3.Punt1Onder.x, ke3.Punt1Onder.y, 0);
        DhGePunt p2o = new DhGePunt(ke3.Punt2Onder.x, ke3.Punt2Onder.y, 0);
        DhGePunt p1b = new DhGePunt(ke3.Punt1Boven.x, ke3.Punt1Boven.y, ke3.HoogteInfo.ElementHoogte);
        DhGePunt p2b = new DhGePunt(ke3.Punt2Boven.x, ke3.Punt2Boven.y, ke3.HoogteInfo.ElementHoogte);
        DhGeTransformatie toeGlobaalTrans = new DhGeTransformatie((DhGePunt)DhGeRichting.XAs(),
         (DhGePunt)DhGeRichting.YAs(), (DhGePunt)DhGeRichting.ZAs(), new DhGePunt(0, 0, ke3.HoogteInfo.ReferentieHoogte));

        // If the bottom or top rectangle has zero width or depth within PuntTolerantie, a blend is
        // not used. Instead, a box covering both rectangles is built and triangular wedges are cut
        // from it on each sloping side.
        if (Math.Abs(p1o.x - p2o.x) < DhGePunt.PuntTolerantie || Math.Abs(p1o.y - p2o.y) < DhGePunt.PuntTolerantie
          || Math.Abs(p1b.x - p2b.x) < DhGePunt.PuntTolerantie || Math.Abs(p1b.y - p2b.y) < DhGePunt.PuntTolerantie)
        {
          //bovenkant pol
          DhGePunten punten = new DhGePunten();
          punten.Add(p1o);
          punten.Add(new DhGePunt(p2o.x, p1o.y, p1o.z));
          punten.Add(new DhGePunt(p2o));
          punten.Add(new DhGePunt(p1o.x, p2o.y, p1o.z));

          // Top corners are projected to the bottom z, so the bounding box of l1 is the 2D
          // footprint covering both rectangles.
          punten.Add(new DhGePunt(p1b.x, p1b.y, p1o.z));
          punten.Add(new DhGePunt(p2b.x, p1b.y, p1o.z));
          punten.Add(new DhGePunt(p2b.x, p2b.y, p1o.z));
          punten.Add(new DhGePunt(p1b.x, p2b.y, p1o.z));
          DhGePolygoon l1 = new DhGePolygoon(punten);
          //onderkant pol
          DhGePunten punten2 = new DhGePunten();
          punten2.Add(l1.BoundingBox.LinksOnderVoor);
          punten2.Add(l1.BoundingBox.RechtsOnderVoor);
          punten2.Add(l1.BoundingBox.RechtsBovenVoor);
          punten2.Add(l1.BoundingBox.LinksBovenVoor);
          punten2.Add(l1.BoundingBox.LinksOnderVoor);

          // The box is the footprint extruded by the full element height.
          DhGeExtrudedPolygon lb = new DhGeExtrudedPolygon(new DhGePolygoon(punten2), ke3.HoogteInfo.ElementHoogte);

          DhGePrimitivesCollection koker = new DhGePrimitivesCollection();
          //voorkant
          if (Math.Abs(p1o.y - p1b.y) > DhGePunt.PuntTolerantie)
          {

            DhGeTransformatie transform1 = new DhGeTransformatie((DhGePunt)DhGeRichting.YAs(), (DhGePunt)DhGeRichting.ZAs(), (DhGePunt)DhGeRichting.XAs(), new DhGePunt(l1.BoundingBox.LinksOnderVoor.x, 0, 0));

            DhGePunten b11 = new DhGePunten();
            b11.Add(new DhGePunt(p1o.y, p1o.z, 0));
            // The third corner is chosen so that the triangle covers the part of the box outside
            // the sloped face: at the bottom if the top overhangs outward, and at the top if the
            // face slopes inward.
            if (p1o.y > p1b.y)
            {
              b11.Add(new DhGePunt(p1b.y, p1o.z, 0));
            }
            else
            {
              b11.Add(new DhGePunt(p1o.y, p1b.z, 0));
            }
            b11.Add(new DhGePunt(p1b.y, p1b.z, 0));
            b11.Add(new DhGePunt(p1o.y, p1o.z, 0));

            // The local axes map to world Y, Z and X, starting at the box's left x, and the
            // extrusion runs the full box length.
            koker.Add(new DhGeExtrudedPolygon(new DhGePolygoon(b11), l1.BoundingBox.Lengte, transform1));
          }
          //bovenkanten
          if (Math.Abs(p2o.x - p2b.x) > DhGePunt.PuntTolerantie)
          {
            // The local axes for this side are X, Z and -Y, and the extrusion length is the
            // negated box Hoogte.
            DhGeTransformatie transform1 = new DhGeTransformatie((DhGePunt)DhGeRichting.XAs(), (DhGePunt)DhGeRichting.ZAs(), (DhGePunt)(-DhGeRichting.YAs()), new DhGePunt(0, l1.BoundingBox.LinksOnderVoor.y, 0));

            DhGePunten b11 = new DhGePunten();
            b11.Add(new DhGePunt(p2o.x, p2o.z, 0));
            if (p2o.x < p2b.x)
            {
              b11.Add(new DhGePunt(p2b.x, p2o.z, 0));
            }
            else
            {
              b11.Add(new DhGePunt(p2o.x, p2b.z, 0));
            }
            b11.Add(new DhGePunt(p2b.x, p2b.z, 0));
            b11.Add(new DhGePunt(p2o.x, p2o.z, 0));

            koker.Add(new DhGeExtrudedPolygon(new DhGePolygoon(b11), -l1.BoundingBox.Hoogte, transform1));
          }
          //achterkant
          if (Math.Abs(p2o.y - p2b.y) > DhGePunt.PuntTolerantie)
          {
            // The back wedge uses the same axes as the front wedge but starts at the x of the
            // box's LinksBovenVoor corner.
            DhGeTransformatie transform1 = new DhGeTransformatie((DhGePunt)DhGeRichting.YAs(), (DhGePunt)DhGeRichting.ZAs(), (DhGePunt)DhGeRichting.XAs(), new DhGePunt(l1.BoundingBox.LinksBovenVoor.x, 0, 0));
            DhGePunten b11 = new DhGePunten();
            b11.Add(new DhGePunt(p2o.y, p2o.z, 0));
            if (p2o.y < p2b.y)
            {
              b11.Add(new DhGePunt(p2b.y, p2o.z, 0));
            }
            else
            {
              b11.Add(new DhGePunt(p2o.y, p2b.z, 0));
            }
            b11.Add(new DhGePunt(p2b.y, p2b.z, 0));
            b11.Add(new DhGePunt(p2o.y, p2o.z, 0));

            koker.Add(new DhGeExtrudedPolygon(new DhGePolygoon(b11), l1.BoundingBox.Lengte, transform1));
          }
          if (Math.Abs(p1o.x - p1b.x) > DhGePunt.PuntTolerantie)
          {
            // The local x axis points along world -X, so the x coordinates below are negated to
            // stay consistent with it.
            DhGeTransformatie transform1 = new DhGeTransformatie((DhGePunt)(-DhGeRichting.XAs()), (DhGePunt)DhGeRichting.ZAs(), (DhGePunt)DhGeRichting.YAs(), new DhGePunt(0, l1.BoundingBox.LinksOnderVoor.y, 0));

            DhGePunten b11 = new DhGePunten();
            b11.Add(new DhGePunt(-p1o.x, p1o.z, 0));
            if (p1o.x > p1b.x)
            {
              b11.Add(new DhGePunt(-p1b.x, p1o.z, 0));
            }
            else
            {
              b11.Add(new DhGePunt(-p1o.x, p1b.z, 0));
            }
            b11.Add(new DhGePunt(-p1b.x, p1b.z, 0));
            b11.Add(new DhGePunt(-p1o.x, p1o.z, 0));

            koker.Add(new DhGeExtrudedPolygon(new DhGePolygoon(b11), l1.BoundingBox.Hoogte, transform1));
          }

          // The box minus all wedges; with no sloping side, the collection is empty.
          rdfConcept = new DhGeBooleanOperation(lb, koker, DhGeBooleanOperationType.difference);
        }
        else
        {
          // Exact double equality is used here, not PuntTolerantie: identical top and bottom
          // corners give a straight extrusion, and otherwise a blend joins the bottom rectangle to
          // the top rectangle.
          if (p1o.x.Equals(p1b.x) && p1o.y.Equals(p1b.y) && p2o.x.Equals(p2b.x) && p2o.y.Equals(p2b.y))
          {
            DhGePunten punt3D = new DhGePunten();
            punt3D.Add(p1o);
            punt3D.Add(new DhGePunt(p2o.x, p1o.y, p1o.z));
            punt3D.Add(new DhGePunt(p2o));
            punt3D.Add(new DhGePunt(p1o.x, p2o.y, p1o.z));
            punt3D.Add(p1o);
            rdfConcept = new DhGeExtrudedPolygon(new DhGePolygoon(punt3D), ke3.HoogteInfo.ElementHoogte);
          }
          else
          {
            DhGePunten punt3DOnder = new DhGePunten();
            punt3DOnder.Add(p1o);
            punt3DOnder.Add(new DhGePunt(p2o.x, p1o.y, p1o.z));
            punt3DOnder.Add(new DhGePunt(p2o));
            punt3DOnder.Add(new DhGePunt(p1o.x, p2o.y, p1o.z));
            punt3DOnder.Add(p1o);
            DhGePolygoon onder = new DhGePolygoon(punt3DOnder);

            DhGePunten punt3DBoven = new DhGePunten();
            punt3DBoven.Add(p1b);
            punt3DBoven.Add(new DhGePunt(p2b.x, p1b.y, p1b.z));
            punt3DBoven.Add(new DhGePunt(p2b));
            punt3DBoven.Add(new DhGePunt(p1b.x, p2b.y, p1b.z));
            punt3DBoven.Add(p1b);
            DhGePolygoon boven = new DhGePolygoon(punt3DBoven);

            rdfConcept = new DhGeBlend(onder, boven, ke3.HoogteInfo.ElementHoogte);
          }
        }
        // The local coordinate system is applied after the upward shift by ReferentieHoogte.
        rdfConcept.Transformatie = ke3.LokaalStelsel.NaarGlobaal * toeGlobaalTrans;
        if (rdfConcept is DhGeExtrudedPolygon)
        {
          (rdfConcept as DhGeExtrudedPolygon).SketchPlane = rdfConcept.Transformatie;
        }
      }
      return rdfConcept;
    }
    /// <summary>
    /// Recursively subtracts the holes of the extrusion, starting at GatIndex, from BoomTop and
    /// returns the result once GatIndex reaches the hole count. Call it with 0 to process all
    /// holes; the recursion depth grows with the number of holes, and the path needs at least two
    /// points.
    /// </summary>
    private DhGeBooleanOperation VoegGatenToe(DhGeBooleanOperation BoomTop, int GatIndex, DhGe3DExtrusie OrigineleExtrusie)
    {
      DhGePolygonen gaten = OrigineleExtrusie.Buitenkant.Oppervlakken[0].Gaten;

      if (GatIndex == gaten.Count)
      {
        return BoomTop;
      }

      DhGeRichting richting = new DhGeRichting(OrigineleExtrusie.Pad.PolylijnPunten[0], OrigineleExtrusie.Pad.PolylijnPunten[1]);

      DhGePolygoon gat = gaten[GatIndex];
      DhGePunten gativePunten = gat.SplitsInLijnen(64, 0.05);

      // A hole with fewer than four sampled points is written to the console and skipped.
      if (gativePunten.Count < 4)
      {
        Console.Write("Extrusiegat van een lijn: ");
        return VoegGatenToe(BoomTop, ++GatIndex, OrigineleExtrusie);
      } 

      DhGePolylijnen gativelijnen = ZelfkruisendSplitsOp(gativePunten);

      // The hole pieces are reversed when the base plane is right-turning.
      if (OrigineleExtrusie.Basis.BasisVlak.IsRechtsDraaiend)
      {
        // direction of points of mask
        for (int i = 0; i < gativelijnen.Count; i++)
        {
          gativelijnen[i].PolylijnPunten.DraaiVolgordeOm();
        }
      }


      for (int j = 0; j < gativelijnen.Count; j++)
      {
        DhGeExtrudedPolygon gativemodel = new DhGeExtrudedPolygon(gativelijnen[j].PolylijnPunten, richting.Lengte());
        // Each piece is subtracted in turn, so the tree deepens by one difference per piece.
        BoomTop = new DhGeBooleanOperation(BoomTop, gativemodel, DhGeBooleanOperationType.difference);
      }
      return VoegGatenToe(BoomTop, ++GatIndex, OrigineleExtrusie);
    }
    /// <summary>
    /// Splits a sampled outline into closed pieces wherever a point lies on, or coincides with the
    /// start of, a later segment. It modifies the passed list in place by inserting and removing
    /// points. For example, a square A,B,C,D,A touches nothing, so all points collect into one
    /// piece that becomes A,B,C,D at the end.
    /// </summary>
    private DhGePolylijnen ZelfkruisendSplitsOp(DhGePunten buitenkant)
    {
      DhGePolylijnen lijnstukken = new DhGePolylijnen();

      DhGePunten lijnstuk = new DhGePunten();
      List<int> teRemoveLijstjes = new List<int>();


      // Set after a point is inserted so that the current point, already in the piece, is not
      // added twice when the loop revisits it.
      Boolean newPointStuk = false;

      for (int p = 0; p < buitenkant.Count; p++)
      {
        DhGePunt lPunt = buitenkant[p];

        if (!newPointStuk)
        {
          lijnstuk.Add(lPunt);
        }
        else
        {
          newPointStuk = false;
        }

        // The last point is never a segment start, and a point equal to a segment's end point does
        // not count as a touch.
        for (int q = p + 1; q < buitenkant.Count - 1; q++)
        {
          DhGePunt lqPunt = buitenkant[q];
          DhGeLijnSegment lSegment = new DhGeLijnSegment(lqPunt, buitenkant[q + 1]);

          // A point marked by an earlier match also counts as a touch, which closes the piece
          // again when the loop reaches it.
          if ((lSegment.PuntOp(lPunt) || lPunt.Equals(lqPunt)) && lSegment.EindPunt.Equals(lPunt) == false
            || teRemoveLijstjes.Contains(p))
          {
            // er mogen geen snijpunten op het lijnstuk zelf tellen. Kan alleen aan het begin of eind zitten;
            if (lSegment.PuntOp(lPunt) && lSegment.EindPunt.Equals(lPunt) == false && lSegment.BeginPunt.Equals(lPunt) == false)
            {
              // als er tussen twee punten een snijpunt ligt dan tussenvoegen en die
              buitenkant.Insert(q + 1, lPunt);
              // Revisits the same point so that the inserted copy is found at the start of segment
              // q+1 on the next pass.
              p--;
              newPointStuk = true;
              break; // make new segment
            }
            else if (!teRemoveLijstjes.Contains(p))
            {
              // The index of the later touching point is stored so that the piece can be closed
              // there.
              teRemoveLijstjes.Add(q);
            }

            // als dit een 8 tal is bijv dan kunnen we de laatste userdatapoint schrappen anders krijg je een driehoek
            if ((q - p) == 2)
            {
              // Only two indices apart means a short back-and-forth spike; both points are removed
              // instead of forming a degenerate triangle.
              buitenkant.RemoveAt(q);
              buitenkant.RemoveAt(q - 1);
              teRemoveLijstjes.Remove(q);
              break;
            }

            // A closed piece of four or more points drops its repeated end; otherwise it is joined
            // to a matching earlier piece or added as is. The new piece then starts at the touch
            // point.
            if (lijnstuk.Count > 2)
            {
              if (lijnstuk[0].Equals(lijnstuk[lijnstuk.Count - 1]) && lijnstuk.Count > 3)
              {
                lijnstuk.RemoveLast();
                lijnstukken.Add(new DhGePolylijn(lijnstuk));
              }
              else
              {
                if (!VoegSamen(ref lijnstukken, new DhGePolylijn(lijnstuk)))
                {
                  lijnstukken.Add(new DhGePolylijn(lijnstuk));
                }
              }
            }
            lijnstuk = new DhGePunten();
            lijnstuk.Add(lPunt);

            break;
          }
        }

        // Near the end of the list, a piece that ends at a marked point is flushed the same way,
        // so that it is not merged with the remainder.
        if (p + 2 >= buitenkant.Count && teRemoveLijstjes.Contains(p) && lijnstuk.Count > 2)
        {
          if (lijnstuk[0].Equals(lijnstuk[lijnstuk.Count - 1]))
          {
            lijnstuk.RemoveLast();
            lijnstukken.Add(new DhGePolylijn(lijnstuk));
          }
          else
          {
            if (!VoegSamen(ref lijnstukken, new DhGePolylijn(lijnstuk)))
            {
              lijnstukken.Add(new DhGePolylijn(lijnstuk));
            }
          }
          lijnstuk = new DhGePunten();
        }
      }

      // The remaining piece is merged if it fits an earlier piece; otherwise it is kept only if it
      // is closed, with its repeated end dropped, and open leftovers are discarded.
      if (lijnstuk.Count > 2)
      {
        if (!VoegSamen(ref lijnstukken, new DhGePolylijn(lijnstuk)))
        {
          if (lijnstuk[0].Equals(lijnstuk[lijnstuk.Count - 1]))
          {
            lijnstuk.RemoveLast();
            lijnstukken.Add(new DhGePolylijn(lijnstuk));
          }
        }
      }

      // Pieces of fewer than three points are removed, as are three-point pieces that repeat a
      // point, such as A,B,A; the index steps back after each removal.
      for (int i = 0; i < lijnstukken.Count; i++)
      {
        DhGePolylijn lijn = lijnstukken[i];
        if (lijn.PolylijnPunten.Count < 3)
        {
          lijnstukken.RemoveAt(i);
          i--;
        }
        else if (lijn.PolylijnPunten.Count == 3 && HeeftDubbelePunten(lijn.PolylijnPunten))
        {   // 3 punten laten zien begin en eindpunt hetzelfde, als die in elkaar overgaan en de rest ook een lijn vormt wordt dat
          // gezien als een strakke lijn
          lijnstukken.RemoveAt(i);
          i--;
        }
      }
      return lijnstukken;
    }
    /// <summary>
    /// Finds the first piece whose start equals the new piece's end and whose end equals its start.
    /// It adds the new piece there, drops the now-doubled last point and returns true; if there is
    /// no such piece, it returns false so the caller adds the piece separately.
    /// </summary>
    private Boolean VoegSamen(ref DhGePolylijnen polylijnen, DhGePolylijn lijnstuk)
    {
      Boolean result = false;
      for (int i = 0; i < polylijnen.Count; i++)
      {
        if (polylijnen[i].GeefStartPunt().Equals(lijnstuk.GeefEindPunt()) && polylijnen[i].GeefEindPunt().Equals(lijnstuk.GeefStartPunt()))
        {
          polylijnen[i].Add(lijnstuk);

          //dubbele punten weer wegsmijten
          polylijnen[i].RemoveLast();

          result = true;

          break;
        }
      }
      return result;
    }
    /// <summary>
    /// Compares every point with all earlier ones using Equals and stops at the first repeat; an
    /// empty or single-point list yields false.
    /// </summary>
    private Boolean HeeftDubbelePunten(DhGePunten points)
    {
      List<DhGePunt> found = new List<DhGePunt>();

      for (int i = 0; i < points.Count; i++)
      {
        DhGePunt point = points[i];

        foreach (DhGePunt pointItem in found)
        {
          if (pointItem.Equals(point))
            return true;
        }

        found.Add(point);
      }
      return false;
    }
    #endregion
  }
}
