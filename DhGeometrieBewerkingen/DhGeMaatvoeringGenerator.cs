/*
 * Generates dimension elements (maatvoering) for a floor-plan model at one scale, and can also
 * produce preview geometry that shows the dimension carriers. GenereerMaatvoering filters and
 * copies the usable carriers and sorts the model's elements by layer-name prefix into grid, facade
 * and inner-wall lists. Then, for each side from Boven to Links, it collects tagged point series
 * from GenereerHoofdmaten, GenereerSnedematen and GenereerBinnenmaten. Each series carries a
 * MaatpuntenInfo whose Rang selects its row; series equal to a later one are dropped, and the rest
 * become copies of the layout's templates stacked outward from a margin box. Carriers without a
 * side produce separate inner dimensions per room span. The private helpers build and straighten
 * the facade line and find where carrier traces cross wall outlines.
 */
using LorsaLin;
using DhGeometrie;
using DhGeometrieBewerkingen;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Runtime.InteropServices;

namespace DhGeometrieBewerkingen
{
   /// <summary>
   /// .NET methodes voor Het automatische genereren van maatvoeringen.
   /// </summary>
   [ComVisible(false)]
   public static class DhGeMaatvoeringGenerator
   {
      #region Constanten met betrekking tot laaggebruik

      /// <summary>
      /// De gehele of de eerste deelstring van de stramienlaagnaam.
      /// </summary>
      private const string cLaagNaamStramien = "NLSfb EA";
      /// <summary>
      /// De gehele of de eerste deelstring van de standaard buitenwandlaagnaam.
      /// </summary>
      private const string cLaagNaamBuitenwanden = "NLSfb 21";
      /// <summary>
      /// De gehele of de eerste deelstring van de standaard binnenwandlaagnaam.
      /// </summary>
      private const string cLaagNaamBinnenwanden = "NLSfb 22";
      /// <summary>
      /// De gehele of de eerste deelstring van de standaard hoofddraagconstructielaagnaam.
      /// </summary>
      private const string cLaagNaamHoofddraagconstructies = "NLSfb 28";

      #endregion

      #region Publieke methodes

      /// <summary>
      /// Genereert de maatvoering gehorend bij het opgegeven model. 
      /// </summary>
      /// <remarks>
      /// Alleen elementen op de opgegeven schaal worden gebruikt. De maatlijnspatiëring wordt bepaald door het aantal rijen
      /// maatvoering. De maatvoering maakt gebruik van de laagnamen "NLSfb EA" (voor
      /// het stramien), "NLSfb 21" (voor de gevels), "NLSfb 22" (voor de binnenwanden) en "NLSfb 28" 
      /// (voor de hoofddraagconstructies). Bestaat een resultaatreeks met dezelfde punten als een eerdere gat-, stramien- of gevelmaat,
      /// dan wordt de overtollige reeks niet toegevoegd.
      /// </remarks>
      /// <param name="Model">De geometrische gegevens, opgeslagen in een verzameling <see cref="DhGeElement"/>-objecten.</param>
      /// <param name="Schaal">De schaal waarvoor de maatvoering gegenereerd wordt.</param>
      /// <param name="Welke">De maatvoering soorten die aangemaakt moeten worden.</param>
      /// <returns>
      /// Eén verzameling <see cref="DhGeMaatElement"/>-objecten voor maat- en/of waterpasvoering.
      /// </returns>
      public static Collection<DhGeMaatElement> GenereerMaatvoering(ICollection<DhGeElement> Model, 
         int Schaal, DhGeMaatvoeringTypen Welke)
      {
         // Uses a freshly constructed DhGeMaatvoeringOpmaak, so margins, row spacing, templates
         // and the total-dimension enlargement come from that type's defaults.
         return GenereerMaatvoering(Model, Schaal, Welke, new DhGeMaatvoeringOpmaak());
      }

      /// <summary>
      /// Genereert de maatvoering gehorend bij het opgegeven model. 
      /// </summary>
      /// <remarks>
      /// Alleen elementen op de opgegeven schaal worden gebruikt. De maatlijnspatiëring wordt bepaald door het aantal rijen
      /// maatvoering. De maatvoering maakt gebruik van de laagnamen "NLSfb EA" (voor
      /// het stramien), "NLSfb 21" (voor de gevels), "NLSfb 22" (voor de binnenwanden) en "NLSfb 28" 
      /// (voor de hoofddraagconstructies). Bestaat een resultaatreeks met dezelfde punten als een eerdere gat-, stramien- of gevelmaat,
      /// dan wordt de overtollige reeks niet toegevoegd.
      /// </remarks>
      /// <param name="Model">De geometrische gegevens, opgeslagen in een verzameling <see cref="DhGeElement"/>-objecten.</param>
      /// <param name="Schaal">De schaal waarvoor de maatvoering gegenereerd wordt.</param>
      /// <param name="Welke">De maatvoering soorten die aangemaakt moeten worden.</param>
      /// <param name="Opmaak">De opmaak van de maatvoering.</param>
      /// <returns>
      /// Eén verzameling <see cref="DhGeMaatElement"/>-objecten voor maat- en/of waterpasvoering.
      /// </returns>
      public static Collection<DhGeMaatElement> GenereerMaatvoering(ICollection<DhGeElement> Model, int Schaal, 
         DhGeMaatvoeringTypen Welke, DhGeMaatvoeringOpmaak Opmaak)
      {
         // The result collection is created first, so every early exit below returns an empty,
         // non-null collection.
         Collection<DhGeMaatElement> Maatvoering = new Collection<DhGeMaatElement>();
         if (Welke == DhGeMaatvoeringTypen.Geen)
            return Maatvoering;

         // Controleer of alle maatdragers aanwezig zijn.
         IEnumerable<DhGeMaatDrager> MaatDragers = Model.OfType<DhGeMaatDrager>();
         // Only carriers that are valid and switched on for the requested scale take part; the
         // others are ignored rather than reported.
         MaatDragers = MaatDragers.Where(MD => MD.IsValide && MD.SchaalSet[Schaal]);
         // Copies are taken and the query is materialised with ToList, so VerplaatsNaarXYVlak
         // below changes these same copies and not the model's carriers; without ToList every
         // later enumeration would re-run Copy and lose the move.
         MaatDragers = (from MD in MaatDragers select MD.Copy() as DhGeMaatDrager).ToList();
         // With no usable carrier nothing can be dimensioned, so an empty collection is returned
         // even when the model holds walls.
         if (MaatDragers.Count() == 0)
            return Maatvoering;

         // Verplaats de MaatDragers naar het XY-vlak.
         foreach (DhGeMaatDrager MD1 in MaatDragers)
            MD1.VerplaatsNaarXYVlak();

         #region Onderverdeling naar Laagtype.
         // Neem de data van de verschillende laagsoorten in aparte listjes op.
         List<DhGe1DElement> StramienModel = new List<DhGe1DElement>();
         List<DhGe2DElement> BuitenwandModel = new List<DhGe2DElement>();
         List<DhGe2DElement> BinnenwandModel = new List<DhGe2DElement>();

         // Classification reads the original model, not the carrier copies. Each element lands in
         // at most one list: the first matching prefix wins, and an element on a matching layer
         // but of the wrong dimensional type is skipped.
         foreach (DhGeElement Elem in Model)
         {
            if (!Elem.SchaalSet[Schaal])
               continue;

            string LaagNaam = Elem.Laag.Naam;

            // StartsWith with OrdinalIgnoreCase means any layer whose name merely begins with the
            // prefix, in any letter case, matches; walls on NLSfb 28 layers join the facade list.
            if (LaagNaam.StartsWith(cLaagNaamStramien, StringComparison.OrdinalIgnoreCase) &&
               Elem is DhGe1DElement)
               StramienModel.Add(Elem as DhGe1DElement);
            else if ((LaagNaam.StartsWith(cLaagNaamBuitenwanden, StringComparison.OrdinalIgnoreCase) ||
                      LaagNaam.StartsWith(cLaagNaamHoofddraagconstructies, StringComparison.OrdinalIgnoreCase)) &&
                     Elem is DhGe2DElement)
               BuitenwandModel.Add(Elem as DhGe2DElement);
            else if (LaagNaam.StartsWith(cLaagNaamBinnenwanden, StringComparison.OrdinalIgnoreCase) && Elem is DhGe2DElement)
               BinnenwandModel.Add(Elem as DhGe2DElement);
         }
         #endregion

         #region Bepaal Bounding Box MaatlijnMarge
         // The margin box is the reference from which every external dimension row is offset; it
         // starts empty and is grown by Verenig with each selected bounding box.
         DhGeBoundingBox MaatlijnMargeBasisBox = new DhGeBoundingBox();
         switch (Opmaak.MaatlijnMargeBasis)
         {
            case DhGeMaatvoeringOpmaak.MaatlijnMargeBasisType.AlsModel:
               // AlsModel takes every element on this scale whatever its layer, AlsGebouw only the
               // facade list, and AlsMaatdragers the carrier copies already moved to the XY plane.
               Model.Where(Elem => Elem.SchaalSet[Schaal]).ToList()
                  .ForEach(Elem => MaatlijnMargeBasisBox.Verenig(Elem.GeefBoundingBox(Schaal)));
               break;
            case DhGeMaatvoeringOpmaak.MaatlijnMargeBasisType.AlsGebouw:
               BuitenwandModel.Where(Elem => Elem.SchaalSet[Schaal]).ToList()
                  .ForEach(Elem => MaatlijnMargeBasisBox.Verenig(Elem.GeefBoundingBox(Schaal)));
               break;
            case DhGeMaatvoeringOpmaak.MaatlijnMargeBasisType.AlsMaatdragers:
               MaatDragers.ToList().ForEach(MD => MaatlijnMargeBasisBox.Verenig(MD.Polylijn.BoundingBox));
               break;
            default:
               // An unknown enum value stops generation with a DhException before any dimension is
               // produced.
               throw new DhException("Ongeldige waarde voor MaatlijnMargeBasis aangetroffen.");
         }
         #endregion
         // One scale set with only the requested scale enabled; the same instance is assigned to
         // every generated dimension element.
         var SchaalSetVoorMaatvoering = new DhGeSchaalSet(false);
         SchaalSetVoorMaatvoering[Schaal] = true;

         #region Per maatdragerbestemming de hoofdmaten bepalen en verwerken
         // Steps through the enum values numerically from Boven to Links, so each side is handled
         // independently with its own rows, ranks and margin point; carriers with Onbepaald are
         // taken after this loop.
         for (DhGeMaatDragerBestemming Bestem = DhGeMaatDragerBestemming.Boven; Bestem <= DhGeMaatDragerBestemming.Links; Bestem++)
         {
            #region Genereer uitwendige maatvoering voor de betreffende maatdragerbestemming
            List<DhGePuntenTagged> MaatlijnReeksen = new List<DhGePuntenTagged>();
            // AantalRangen counts the rows on this side; each series receives the current count as
            // its Rang, so ranks run 0, 1, 2… in the order hoofdmaten, snedematen, binnenmaten.
            var AantalRangen = 0U;

            // Hoofdmaten.
            if (Welke.HasFlag(DhGeMaatvoeringTypen.Totaalmaat) || Welke.HasFlag(DhGeMaatvoeringTypen.Beukmaat) || 
               Welke.HasFlag(DhGeMaatvoeringTypen.Stramienmaat) || Welke.HasFlag(DhGeMaatvoeringTypen.Gatmaat))
            {
               // Only HoofdmaatTrace carriers of the current side are passed, which lets
               // GenereerHoofdmaten take the side from the first carrier.
               List<DhGeMaatDrager> HoofdmaatDragers = MaatDragers.Where(MD => MD.Soort == DhGeMaatDragerSoort.HoofdmaatTrace &&
                  MD.Bestemming == Bestem).ToList();
               if (HoofdmaatDragers.Count > 0)
               {
                  var Hoofdmaten = GenereerHoofdmaten(HoofdmaatDragers, StramienModel, BuitenwandModel, Welke);
                  // Ranks follow the returned list order: total, beuk, stramien, gat, for those
                  // that survived the duplicate checks.
                  Hoofdmaten.ForEach(Punten => (Punten.Tag as MaatpuntenInfo).Rang = AantalRangen++);
                  MaatlijnReeksen.AddRange(Hoofdmaten);
               }
            }

            // Snedematen.
            if (Welke.HasFlag(DhGeMaatvoeringTypen.Snedemaat))
            {
               List<DhGeMaatDrager> Snededragers = MaatDragers.Where(MD => MD.Soort == DhGeMaatDragerSoort.SnedemaatTrace &&
                  MD.Bestemming == Bestem).ToList();
               if (Snededragers.Count > 0)
               {
                  // Each section carrier contributes at most one series holding all of its wall
                  // boundaries.
                  var Snedematen = GenereerSnedematen(Snededragers, BuitenwandModel, BinnenwandModel);
                  Snedematen.ForEach(Punten => (Punten.Tag as MaatpuntenInfo).Rang = AantalRangen++);
                  MaatlijnReeksen.AddRange(Snedematen);
               }
            }

            // Binnenmaten.
            if (Welke.HasFlag(DhGeMaatvoeringTypen.Binnenmaat))
            {
               List<DhGeMaatDrager> Binnendragers = MaatDragers.Where(MD => MD.Soort == DhGeMaatDragerSoort.BinnenmaatTrace &&
                  MD.Bestemming == Bestem).ToList();
               if (Binnendragers.Count > 0)
               {
                  // Each inner pair of boundary points becomes its own row.
                  List<DhGePuntenTagged> Binnenmaten = GenereerBinnenmaten(Binnendragers, BuitenwandModel, BinnenwandModel);
                  // Grouping by carrier keeps one carrier's pairs on consecutive ranks; GroupBy
                  // keeps first-appearance order, and GenereerBinnenmaten emits each carrier's
                  // pairs together, so the ranks follow the list order.
                  foreach (List<DhGePuntenTagged> Doorsnijdingspunten in from Punt in Binnenmaten
                                                                         group Punt by (Punt.Tag as MaatpuntenInfo).MaatdragerID into Groep
                                                                         select Groep.ToList())
                     Doorsnijdingspunten.ForEach(Punten => (Punten.Tag as MaatpuntenInfo).Rang = AantalRangen++);
                  MaatlijnReeksen.AddRange(Binnenmaten);
               }
            }

            // Verwerk de punten tot de maatlijnen.
            if (MaatlijnReeksen.Count > 0)
            {
               // Top uses the box's left-top corner and dimensions along X, right uses the
               // right-bottom corner along Y, and bottom and left both use the left-bottom corner.
               DhGePunt UitwendigeMaatlijn = null;
               DhGeRichting LangsUitwendigeMaatlijn = null;
               switch (Bestem)
               {
                  case DhGeMaatDragerBestemming.Boven:
                     UitwendigeMaatlijn = MaatlijnMargeBasisBox.LinksBovenAchter;
                     LangsUitwendigeMaatlijn = DhGeRichting.XAs();
                     break;
                  case DhGeMaatDragerBestemming.Rechts:
                     UitwendigeMaatlijn = MaatlijnMargeBasisBox.RechtsOnderAchter;
                     LangsUitwendigeMaatlijn = DhGeRichting.YAs();
                     break;
                  case DhGeMaatDragerBestemming.Onder:
                     UitwendigeMaatlijn = MaatlijnMargeBasisBox.LinksOnderAchter;
                     LangsUitwendigeMaatlijn = DhGeRichting.XAs();
                     break;
                  case DhGeMaatDragerBestemming.Links:
                     UitwendigeMaatlijn = MaatlijnMargeBasisBox.LinksOnderAchter;
                     LangsUitwendigeMaatlijn = DhGeRichting.YAs();
                     break;
               }

               // Verplaats het maatlijnpunt naar het XY-vlak.
               UitwendigeMaatlijn.z = 0;

               // The direction perpendicular to the side returned by BestemmingNaarLoodrecht; the
               // margin and the row spacing are both added along it.
               DhGeRichting NaarUitwendigeMaatlijn = DhGeMaatDrager.BestemmingNaarLoodrecht(Bestem);

               // The array snapshot holds the same series objects as the list, so transforming
               // through it moves the list's series too. It also keeps stable indices while the
               // list shrinks in the removal loop below.
               DhGePuntenTagged[] MaatlijnReeksenArray = new DhGePuntenTagged[MaatlijnReeksen.Count];
               MaatlijnReeksen.CopyTo(MaatlijnReeksenArray);
               foreach (DhGePuntenTagged PuntenReeks in MaatlijnReeksenArray)
               {
                  // Each series is offset by minus its first point's coordinate across the
                  // dimension line, so series that differ only in their distance from the line
                  // compare equal below. Example along X: a series starting at y 4200 gets the
                  // offset (0, -4200, 0).
                  if (LangsUitwendigeMaatlijn.IsParallel(DhGeRichting.XAs()))
                  {
                     // We gebruiken de y-waarde, omdat de y-richting loodrecht staat op de maatlijn.
                     DhGeTransformatie Transformatie = new DhGeTransformatie(new DhGePunt(0, -PuntenReeks[0].y, 0));
                     PuntenReeks.Transformeer(Transformatie);
                  }
                  else if (LangsUitwendigeMaatlijn.IsParallel(DhGeRichting.YAs()))
                  {
                     // We gebruiken de x-waarde, omdat de x-richting loodrecht staat op de maatlijn.
                     DhGeTransformatie Transformatie = new DhGeTransformatie(new DhGePunt(-PuntenReeks[0].x, 0, 0));
                     PuntenReeks.Transformeer(Transformatie);
                  }
               }

               // Verwijder maatlijnreeksen die gelijk zijn aan een latere reeks.
               for (int i = MaatlijnReeksen.Count - 1; i >= 0; i--)
               {
                  // For every series i, each earlier series j equal to it is removed from the
                  // list, so the later series (the larger Rang) survives.
                  for (int j = i - 1; j >= 0; j--)
                  {
                     // K is the current list position of series j, found by reference because
                     // earlier removals shift indices; -1 means j is already gone, which prevents
                     // removing it twice.
                     int K = MaatlijnReeksen.FindIndex(R => ReferenceEquals(R, MaatlijnReeksenArray[j]));
                     if (K >= 0 && MaatlijnReeksenArray[j].Equals(MaatlijnReeksenArray[i]))
                     {
                        // Every series after the removed one moves up one rank and AantalRangen
                        // drops, so ranks stay contiguous from 0. Example: ranks 0, 1, 2 with
                        // series 0 equal to series 2 leave ranks 0, 1 and AantalRangen 2.
                        for (int L = K + 1; L < MaatlijnReeksen.Count; L++)
                           (MaatlijnReeksen[L].Tag as MaatpuntenInfo).Rang--;
                        MaatlijnReeksen.RemoveAt(K);
                        AantalRangen--;
                     }
                  }
               }

               // Verwerk de punten tot maatlijnen.
               UitwendigeMaatlijn += Opmaak.GeefMaatlijnMarge(Bestem) * NaarUitwendigeMaatlijn;
               // By this point the base point has been pushed out by this side's margin; each
               // remaining series becomes a copy of the external template.
               foreach (DhGePuntenTagged Punten in MaatlijnReeksen)
               {
                  MaatpuntenInfo Info = Punten.Tag as MaatpuntenInfo;
                  DhGeMaatElement Maat = (Opmaak.SjabloonUitwendigeMaten as DhGeObject).Copy() as DhGeMaatElement;
                  // Rows are stacked outward in reverse rank order. With AantalRangen 3, rank 0
                  // lies two spacings beyond the margin point and rank 2 lies on it, so the total
                  // dimension ends up outermost.
                  Maat.BasisVlak.Oorsprong = UitwendigeMaatlijn + (AantalRangen - 1 - Info.Rang) * Opmaak.MaatlijnSpatiering * NaarUitwendigeMaatlijn;
                  Maat.MaatRichting = LangsUitwendigeMaatlijn;
                  Maat.AddRange(Punten);
                  Maat.SchaalSet = SchaalSetVoorMaatvoering;
                  // Each dimension gets a new layer object named from the series tag, such as the
                  // carrier layer plus " hoofdmaat".
                  Maat.Laag = new DhGeLaag(Info.LaagNaam);
                  // Only total dimensions have their text height multiplied by
                  // TotaalmaatVergroting.
                  if (Info.MaatvoeringType == DhGeMaatvoeringTypen.Totaalmaat)
                     Maat.TekstStijl.HoogteInMm *= Opmaak.TotaalmaatVergroting;
                  Maatvoering.Add(Maat);
               }
            }
            #endregion
         }
         #endregion

         #region Genereer binnenmaatvoering
         // Inner room dimensions come only from BinnenmaatTrace carriers whose side is Onbepaald;
         // carriers that have a side were already drawn as external rows above.
         if (Welke.HasFlag(DhGeMaatvoeringTypen.Binnenmaat))
         {
            List<DhGeMaatDrager> Ruimtedragers = MaatDragers.Where(MD => MD.Soort == DhGeMaatDragerSoort.BinnenmaatTrace &&
               MD.Bestemming == DhGeMaatDragerBestemming.Onbepaald).ToList();
            if (Ruimtedragers.Count > 0)
            {
               foreach (DhGePuntenTagged Ruimtegrenzen in GenereerBinnenmaten(Ruimtedragers, BuitenwandModel, BinnenwandModel))
               {
                  MaatpuntenInfo Info = Ruimtegrenzen.Tag as MaatpuntenInfo;
                  DhGeMaatElement Maat = (Opmaak.SjabloonInwendigeMaten as DhGeObject).Copy() as DhGeMaatElement;
                  // Inner dimensions are not stacked. Each lies on its own boundary pair, starting
                  // at the first point and measuring toward the second, and uses the internal
                  // template.
                  Maat.BasisVlak.Oorsprong = Ruimtegrenzen[0];
                  Maat.MaatRichting = new DhGeRichting(Ruimtegrenzen[0], Ruimtegrenzen[1]);
                  Maat.AddRange(Ruimtegrenzen);
                  Maat.SchaalSet = SchaalSetVoorMaatvoering;
                  Maat.Laag = new DhGeLaag(Info.LaagNaam);
                  Maatvoering.Add(Maat);
               }
            }
         }
         #endregion

         return Maatvoering;
      }

      /// <summary>
      /// Produceert geometrische data op basis van het opgegeven model, dat op het beeldscherm gebruikt kan worden
      /// om de maatvoeringgenerator voor dit model te simuleren.
      /// </summary>
      /// <param name="Model">De geometrische gegevens, opgeslagen in een verzameling <see cref="DhGeElement"/>-objecten.</param>
      /// <param name="Elementen">De verzameling <see cref="DhGeElement"/>-objecten met de brondata.</param>
      /// <param name="Tekenstijlen">De verzameling <see cref="DhGeTekenStijl"/>-objecten met de brondata.</param>
      public static void PreviewMaatvoeringBrondata(ICollection<DhGeElement> Model, out Collection<DhGeElement> Elementen, out Collection<DhGeTekenStijl> Tekenstijlen)
      {
         // Both outputs are created before any early exit, so callers always receive non-null
         // collections.
         Elementen = new Collection<DhGeElement>();
         Tekenstijlen = new Collection<DhGeTekenStijl>();

         // Controleer of alle maatdragers aanwezig zijn.
         IEnumerable<DhGeMaatDrager> MaatDragers = Model.OfType<DhGeMaatDrager>();
         // Unlike GenereerMaatvoering, carriers are not filtered on validity or scale here;
         // invalid ones are still shown, with a marker in their text.
         if (MaatDragers.Count() == 0)
            return;

         // Maatdrager stijl: gestreepte lijn.
         DhGeTekenStijl Ts = new DhGeTekenStijl();
         // A single dashed style of thickness 0.25, built on a DhGeSchaalSet(true), is shared by
         // every carrier line through StijlObjectId.
         DhGeSchaalLijnStijl Ls = new DhGeSchaalLijnStijl(new DhGeSchaalSet(true));
         Ls.Dikte = 0.25;
         Ls.LijnType = DashStyle.Dash;
         Ts.LijnStijl.Add(Ls);

         foreach (DhGeMaatDrager MD in MaatDragers)
         {
            // Carriers without a polyline or with no segments are skipped, because the label needs
            // a start point and a start direction.
            if (MD.Polylijn == null || MD.Polylijn.Count == 0)
               continue;

            // Geef de maatdragerlijn weer.
            DhGe1DElement Drag = new DhGe1DElement(MD.Polylijn);
            Drag.StijlObjectId = Ts.ObjectId;

            // Tekst met type, soort en bestemming van de maatdrager.
            string TekstInfoMaatDrager = MD.TypeNaam + ": " + MD.Soort.ToString("G");
            // The arrow shows the side. Onbepaald carriers are labelled as inner, and any other
            // value as an unknown side.
            switch (MD.Bestemming)
            {
               case DhGeMaatDragerBestemming.Boven:
                  TekstInfoMaatDrager += " ↑";
                  break;
               case DhGeMaatDragerBestemming.Rechts:
                  TekstInfoMaatDrager += " →";
                  break;
               case DhGeMaatDragerBestemming.Onder:
                  TekstInfoMaatDrager += " ↓";
                  break;
               case DhGeMaatDragerBestemming.Links:
                  TekstInfoMaatDrager += " ←";
                  break;
               case DhGeMaatDragerBestemming.Onbepaald:
                  TekstInfoMaatDrager += ", inw.";
                  break;
               default:
                  TekstInfoMaatDrager += ", bestemming onbep.";
                  break;
            }
            TekstInfoMaatDrager += MD.IsValide ? string.Empty : " (niet valide)";

            double TekstHoogte = 20;
            // The text runs along the carrier's normalised start direction. NaarBuitenMaatdrager
            // is that direction turned a quarter turn counterclockwise in XY; for example, (1,0,0)
            // gives (0,1,0). The label sits TekstHoogte units from the start point on that side.
            DhGeRichting LoodrechtOpMaatdrager = MD.Polylijn.GeefStartRichting().Genormaliseerd();
            DhGeRichting NaarBuitenMaatdrager = new DhGeRichting(-LoodrechtOpMaatdrager.y, LoodrechtOpMaatdrager.x, 0);
            // The text's up direction is the cross product of the two directions, so it is
            // perpendicular to both.
            DhGeRichting Bovenkantrichting = DhGeRichting.UitProduct(LoodrechtOpMaatdrager, NaarBuitenMaatdrager);
            DhGePunt TekstplaatsingsPunt = MD.Polylijn.GeefStartPunt() + TekstHoogte * NaarBuitenMaatdrager;
            DhGeTekstElement Tekst = new DhGeTekstElement(TekstInfoMaatDrager, TekstplaatsingsPunt, LoodrechtOpMaatdrager, Bovenkantrichting);
            Tekst.TekstStijl.FontNaam = "Arial";
            Tekst.TekstStijl.HoogteInMm = TekstHoogte;

            // Geef de maatdrager weer op dezelfde schalen en laag als de maatdrager zelf.
            DhGeSchaalSet SchaalVerspreiding = MD.SchaalSet.Copy() as DhGeSchaalSet;
            Drag.SchaalSet = SchaalVerspreiding;
            Tekst.SchaalSet = SchaalVerspreiding;
            DhGeLaag Lg = MD.Laag.Copy() as DhGeLaag;
            Drag.Laag = Lg;
            Tekst.Laag = Lg;

            // Laat het geheel in model geselecteerd zijn.
            Drag.WeergaveStatus = WeergaveStatusType.Markering;
            Tekst.WeergaveStatus = WeergaveStatusType.Markering;

            Elementen.Add(Drag);
            Elementen.Add(Tekst);
         }

         // The style is returned only when at least one element refers to it.
         if (Elementen.Count > 0)
            Tekenstijlen.Add(Ts);
      }
      #endregion

      #region Hulpmethodes
      /// <summary>
      /// A point series with an untyped Tag. Every series that reaches the output here has a
      /// MaatpuntenInfo in its Tag, and the casts in GenereerMaatvoering rely on that.
      /// </summary>
      class DhGePuntenTagged : DhGePunten
      {
         private object mTag = null;
         public object Tag { get { return mTag; } set { mTag = value; } }
         public DhGePuntenTagged()
            : base()
         {}
         public DhGePuntenTagged(List<DhGePunt> Punten)
            : base()
         { AddRange(Punten); }
         public DhGePuntenTagged(DhGePunt Eerste, DhGePunt Tweede)
            : base()
         { Add(Eerste); Add(Tweede); }
         public DhGePuntenTagged(object Tag)
            : base()
         { mTag = Tag; }
      }

      /// <summary>
      /// Per-series metadata: the dimension kind, the layer name for the output element, the
      /// producing carrier's id (null for main dimensions) and the row rank assigned by
      /// GenereerMaatvoering.
      /// </summary>
      class MaatpuntenInfo
      {
         public DhGeMaatvoeringTypen MaatvoeringType;
         public string LaagNaam;
         public DhGeObjectId MaatdragerID;
         /// <summary>
         /// Unsigned rank; it is set after generation and decremented when an earlier duplicate
         /// series is removed.
         /// </summary>
         public uint Rang;

         public MaatpuntenInfo(DhGeMaatvoeringTypen MaatvoeringType, string LaagNaam)
            : this(MaatvoeringType, LaagNaam, null)
         {}

         public MaatpuntenInfo(DhGeMaatvoeringTypen MaatvoeringType, string LaagNaam, DhGeObjectId MaatdragerID)
         {
            this.MaatvoeringType = MaatvoeringType;
            this.LaagNaam = LaagNaam;
            this.MaatdragerID = MaatdragerID;
         }
      }

      /// <summary>
      /// Equality comparer for points, used by Distinct, Except and GroupBy in this class.
      /// </summary>
      class DhGePuntEqualityComparer : EqualityComparer<DhGePunt>
      {
         public override bool Equals(DhGePunt x, DhGePunt y)
         {
            // Two nulls are equal and a single null never equals a point; otherwise
            // DhGePunt.Equals decides.
            if (x == null && y == null)
               return true;
            if ((x == null) != (y == null))
               return false;
            return x.Equals(y);
         }

         /// <summary>
         /// Every point gets hash 0, so hashing operations put all points in one bucket and compare
         /// each pair through Equals. Matching therefore follows Equals alone, at a cost that grows
         /// quadratically with the number of points.
         /// </summary>
         public override int GetHashCode(DhGePunt obj)
         { return 0; }
      }
      #endregion

      /// <summary>
      /// Builds the main external series for one side, in this order: total, beuk (facade corners),
      /// stramien (facade corners plus grid crossings) and gat (facade corners plus opening edges).
      /// Any series whose point set equals one already produced is skipped.
      /// </summary>
      private static List<DhGePuntenTagged> GenereerHoofdmaten(List<DhGeMaatDrager> HoofdmaatDragers, 
         List<DhGe1DElement> StramienModel, List<DhGe2DElement> BuitenwandModel, 
         DhGeMaatvoeringTypen Welke)
      {
         List<DhGePuntenTagged> Maatlijnreeksen = new List<DhGePuntenTagged>();
         // Returns an empty list when none of the four main kinds is requested or when there are
         // no carriers.
         if (!Welke.HasFlag(DhGeMaatvoeringTypen.Totaalmaat) && !Welke.HasFlag(DhGeMaatvoeringTypen.Beukmaat) && 
            !Welke.HasFlag(DhGeMaatvoeringTypen.Stramienmaat) && !Welke.HasFlag(DhGeMaatvoeringTypen.Gatmaat))
            return Maatlijnreeksen;

         if (HoofdmaatDragers.Count == 0)
            return Maatlijnreeksen;

         // All carriers are taken to share the first one's side; the caller passes only carriers
         // of a single side.
         DhGeMaatDragerBestemming UitwendigeMaatDragerBestemming = HoofdmaatDragers.First().Bestemming;
         DhGeRichting NaarMaatlijn = DhGeMaatDrager.BestemmingNaarLoodrecht(UitwendigeMaatDragerBestemming);
         DhGeRichting LangsMaatlijn = DhGeMaatDrager.BestemmingNaarRichting(UitwendigeMaatDragerBestemming);

         #region Bepaal de hulpmaatlijnreeks
         List<DhGePunt> Hoekpunten;
         // Hoekpunten receives the facade line's corners, which later form the base points of
         // every main series.
         var Gevellijn = BepaalGevellijn(HoofdmaatDragers, NaarMaatlijn, LangsMaatlijn, out Hoekpunten);
         var GevellijnBB = Gevellijn.BoundingBox;
         var GatPunten = new List<Tuple<DhGePunt, DhGe2DElement>>();

         // Controleer hoe de vlakken op elkaar aansluiten.
         IEnumerable<DhGe2DElement> Relevant = BuitenwandModel.Where(Elem => Elem.BoundingBox.Overlapt(GevellijnBB));
         foreach (DhGe2DElement Elem in Relevant)
         {
            // The wall's outer outline is brought into global coordinates and cleaned before its
            // segment end points are used as wall corners.
            DhGePolylijn Wand = (DhGePolylijn)Elem.Oppervlak.BasisVlak.TransformeerNaarGlobaal(Elem.Oppervlak.Buitenkant);
            Wand.Opschonen();
            var Wandhoeken = Wand.Segmenten.Select(Segm => Segm.EindPunt).ToList();
            foreach (var Wandhoek in Wandhoeken)
            {
               // Corners outside the facade box, or already among the facade corners, are ignored;
               // PuntOp gives the index of the facade segment the corner lies on, or -1.
               if (!GevellijnBB.PuntIn(Wandhoek) || Hoekpunten.Contains(Wandhoek))
                  continue;

               int I = Gevellijn.PuntOp(Wandhoek);
               if (I == -1)
                  continue;

               var Segm = Gevellijn[I];
               // A corner on a straight facade segment perpendicular to the dimension direction
               // would add no position along the line, so it is skipped.
               if (Segm is DhGeLijnSegment && Segm.GeefStartRichting().IsLoodrecht(LangsMaatlijn))
                  continue;

               // Corners are paired: the first sighting is stored with its wall, and a second
               // sighting removes it. Where two walls of one material meet, the shared corner
               // cancels out; with different MateriaalId values it becomes a facade corner.
               // Corners left unpaired remain as opening edges.
               int HoekpuntIndex = GatPunten.FindIndex(Vondst => Vondst.Item1.Equals(Wandhoek));
               if (HoekpuntIndex != -1)
               {
                  if (GatPunten[HoekpuntIndex].Item2.MateriaalId != Elem.MateriaalId)
                     Hoekpunten.Add(Wandhoek);
                  GatPunten.RemoveAt(HoekpuntIndex);
               }
               else
                  GatPunten.Add(new Tuple<DhGePunt, DhGe2DElement>(Wandhoek, Elem));
            }
         }
         #endregion

         #region Genereer Gat-maatlijnen en hulpmaatlijn Stramienmaat
         // Opening corners are taken only when gat dimensions are requested; otherwise Gathoeken
         // stays empty.
         List<DhGePunt> Gathoeken = new List<DhGePunt>();
         // Gatmaten.
         if (Welke.HasFlag(DhGeMaatvoeringTypen.Gatmaat))
            Gathoeken.AddRange(GatPunten.Select(Vondst => Vondst.Item1));

         // Stramienmaten.
         List<DhGePunt> Raaklijnen = new List<DhGePunt>();
         if (Welke.HasFlag(DhGeMaatvoeringTypen.Stramienmaat))
         {
            foreach (DhGe1DElement StramienLijnenreeks in StramienModel)
            {
               DhGePolylijn Stramienlijn = StramienLijnenreeks.Polylijn.Copy() as DhGePolylijn;
               Stramienlijn.Opschonen();

               // Only grid lines that, after cleaning, are one straight segment perpendicular to
               // the dimension direction are used.
               if (Stramienlijn.Count > 1 || Stramienlijn.BevatBoogSegmenten() ||
                  !Stramienlijn.GeefStartRichting().IsLoodrecht(LangsMaatlijn))
                  continue;

               // The grid segment is intersected as an infinite line with the facade. With several
               // hits, the one furthest along NaarMaatlijn is kept; for example, hits at
               // projections 100 and 350 keep 350.
               DhGePunten Snijpunten = Gevellijn.SnijOneindig(Stramienlijn[0]);
               if (Snijpunten.Count == 1)
                  Raaklijnen.Add(Snijpunten[0]);
               else if (Snijpunten.Count > 1)
               {
                  DhGePunt Raakpunt = Snijpunten.OrderByDescending(Punt => NaarMaatlijn.InProduct(Punt)).First();
                  Raaklijnen.Add(Raakpunt);
               }
            }
            // Duplicate crossings, and crossings that coincide with facade corners, are removed,
            // so each grid position appears once and no corner is counted twice.
            Raaklijnen = Raaklijnen.Distinct(new DhGePuntEqualityComparer()).ToList();
            Raaklijnen = Raaklijnen.Except(Hoekpunten, new DhGePuntEqualityComparer()).ToList();
         }
         #endregion

         #region Genereer Totaalmaat en Gevelmaat
         // Corners are projected onto the dimension axis and grouped by that projection; of
         // corners sharing a position, only the one furthest along NaarMaatlijn is kept. Example
         // along X: corners (0,0) and (0,300) project to the same point, and only one of them
         // remains.
         var GevelProjecties = (from Punt in Hoekpunten
                                select new { Punt, ProjOpMaatlijn = new DhGePunt((LangsMaatlijn.InProduct(Punt) * LangsMaatlijn)), 
                                   AfstandVanMaatlijn = NaarMaatlijn.InProduct(Punt) })
                               .GroupBy(Groep => Groep.ProjOpMaatlijn, new DhGePuntEqualityComparer())
                               .Select(Groep => Groep.OrderByDescending(a => a.AfstandVanMaatlijn).First())
                               .Select(a => a.Punt).ToList();
         // Sorting along the axis lets the total dimension run from the first kept corner to the
         // last.
         var LangsPunten = GevelProjecties.OrderBy(Punt => LangsMaatlijn.InProduct(Punt)).ToList();

         // Bepaal titeling van generatieresultaat.
         string LaagNaamHoofdmaat = BepaalLaagnaam(HoofdmaatDragers) + " hoofdmaat";

         if (Welke.HasFlag(DhGeMaatvoeringTypen.Totaalmaat))
         {
            var TotaalReeks = new DhGePuntenTagged();
            // LangsPunten always has at least the facade start point, so First and Last have a
            // value.
            TotaalReeks.Add(LangsPunten.First());
            TotaalReeks.Add(LangsPunten.Last());
            TotaalReeks.Tag = new MaatpuntenInfo(DhGeMaatvoeringTypen.Totaalmaat, LaagNaamHoofdmaat);
            Maatlijnreeksen.Add(TotaalReeks);
         }

         // When the facade has only its two end corners, the beuk set equals the total and is not
         // added.
         if (Welke.HasFlag(DhGeMaatvoeringTypen.Beukmaat))
         {
            var GevelReeks = new DhGePuntenTagged(GevelProjecties);
            if (!IsDuplicaat(GevelReeks, Maatlijnreeksen))
            {
               GevelReeks.Tag = new MaatpuntenInfo(DhGeMaatvoeringTypen.Beukmaat, LaagNaamHoofdmaat);
               Maatlijnreeksen.Add(GevelReeks);
            }
         }

         if (Welke.HasFlag(DhGeMaatvoeringTypen.Stramienmaat))
         {
            // Stramien points are the facade corners followed by the grid crossings; they are not
            // sorted here.
            var StramienReeks = new DhGePuntenTagged();
            StramienReeks.AddRange(GevelProjecties);
            StramienReeks.AddRange(Raaklijnen);
            if (!IsDuplicaat(StramienReeks, Maatlijnreeksen))
            {
               StramienReeks.Tag = new MaatpuntenInfo(DhGeMaatvoeringTypen.Stramienmaat, LaagNaamHoofdmaat);
               Maatlijnreeksen.Add(StramienReeks);
            }
         }

         if (Welke.HasFlag(DhGeMaatvoeringTypen.Gatmaat))
         {
            // Gat points are the facade corners followed by the unpaired opening corners.
            var GatReeks = new DhGePuntenTagged();
            GatReeks.AddRange(GevelProjecties);
            GatReeks.AddRange(Gathoeken);
            if (!IsDuplicaat(GatReeks, Maatlijnreeksen))
            {
               GatReeks.Tag = new MaatpuntenInfo(DhGeMaatvoeringTypen.Gatmaat, LaagNaamHoofdmaat);
               Maatlijnreeksen.Add(GatReeks);
            }
         }
         #endregion

         return Maatlijnreeksen;
      }

      /// <summary>
      /// Joins the side's carrier polylines into one facade line running along the dimension
      /// direction. It then splits arcs at their extreme points, straightens any part that runs
      /// backward, and returns the corners through GevellijnHoeken.
      /// </summary>
      private static DhGePolylijn BepaalGevellijn(List<DhGeMaatDrager> HoofdmaatDragers, DhGeRichting NaarMaatlijn, DhGeRichting LangsMaatlijn, out List<DhGePunt> GevellijnHoeken)
      {
         // MeestSignificanteAs 0 is read as the X axis; every coordinate test below then uses x,
         // otherwise y.
         bool IsMaatlijnLangsXAs = LangsMaatlijn.MeestSignificanteAs == 0;
         DhGePolylijn Gevellijn = null;

         // Bepaal de gevellijn.
         if (HoofdmaatDragers.Count == 1)
         {
            Gevellijn = HoofdmaatDragers[0].Polylijn.Copy() as DhGePolylijn;
            ValideerEnCorrigeerGevellijnDeel(Gevellijn, IsMaatlijnLangsXAs);
         }
         else
         {
            var PolylijnBoundingBoxen = HoofdmaatDragers.Select(MD => MD.Polylijn.BoundingBox).ToList();
            // After sorting by their minimum along the axis, consecutive boxes must touch within
            // PuntTolerantie: the max of one must equal the min of the next, so carriers may
            // neither overlap nor leave a gap. Example: 0–4000 and 4000–9000 pass; 0–4000 and
            // 4100–9000 throw.
            PolylijnBoundingBoxen = PolylijnBoundingBoxen.OrderBy(BB => IsMaatlijnLangsXAs ? BB.XMin : BB.YMin).ToList();
            for (int I = 0; I < PolylijnBoundingBoxen.Count - 1; I++)
            {
               var LangsMaxEen = PolylijnBoundingBoxen[I];
               var LangsMaxEenWaarde = IsMaatlijnLangsXAs ? LangsMaxEen.XMax : LangsMaxEen.YMax;
               var LangsMinterlijk = PolylijnBoundingBoxen[I + 1];
               var LangsMinterlijkWaarde = IsMaatlijnLangsXAs ? LangsMinterlijk.XMin : LangsMinterlijk.YMin;
               if (Math.Abs(LangsMaxEenWaarde - LangsMinterlijkWaarde) > DhGePunt.PuntTolerantie)
                  throw new DhException("Polylijnen van de gevellijn sluiten niet aan.");
            }

            // The carriers are sorted the same way, so each part follows its neighbour.
            HoofdmaatDragers = HoofdmaatDragers.OrderBy(MD =>
            {
               var MDBB = MD.Polylijn.BoundingBox;
               return IsMaatlijnLangsXAs ? MDBB.XMin : MDBB.YMin;
            }).ToList();

            DhGePolylijnen GevellijnDelen = new DhGePolylijnen();
            for (int I = 0; I < HoofdmaatDragers.Count; I++)
            {
               DhGePolylijn Polylijn = HoofdmaatDragers[I].Polylijn.Copy() as DhGePolylijn;
               ValideerEnCorrigeerGevellijnDeel(Polylijn, IsMaatlijnLangsXAs);
               GevellijnDelen.Add(Polylijn);
            }

            Gevellijn = new DhGePolylijn(GevellijnDelen[0]);
            // Parts are appended in order. When a part does not start where the previous one
            // ended, for example at a different depth, a straight segment bridges the two ends.
            for (int I = 1; I < GevellijnDelen.Count; I++)
            {
               DhGePunt EindVorigeDeel = Gevellijn.GeefEindPunt();
               DhGePolylijn DeelI = GevellijnDelen[I];
               DhGePunt StartHuidigeDeel = DeelI.GeefStartPunt();
               if (!EindVorigeDeel.Equals(StartHuidigeDeel))
               {
                  DhGeLijnSegment TraagVerband = new DhGeLijnSegment(EindVorigeDeel, StartHuidigeDeel);
                  Gevellijn.Add(TraagVerband);
               }
               Gevellijn.Add(DeelI);
            }
         }
         Gevellijn.Opschonen();

         // After cleaning, the line is reversed if its start-to-end direction points against
         // LangsMaatlijn, so it always progresses along the dimension direction.
         DhGeRichting StartEindRichting = new DhGeRichting(Gevellijn.GeefStartPunt(), Gevellijn.GeefEindPunt());
         // Draai de gevellijn om als deze tegen de maatlijnrichting in loopt.
         if (LangsMaatlijn.InProduct(StartEindRichting) < 0)
            Gevellijn.DraaiOm();

         // Splits boogsegmenten.
         DhGePunten BogenMiddenPunten = new DhGePunten();
         // For each arc or ellipse segment, the centre is kept as a relevant point and the segment
         // is split where a line through the centre, parallel to the dimension direction, meets
         // it; for a circular arc these are its extreme points along the axis.
         if (Gevellijn.BevatBoogSegmenten())
         {
            foreach (DhGeSegment Segm in Gevellijn.Segmenten.Where(Segment => Segment is DhGeBoogSegment || Segment is DhGeEllipsSegment))
            {
               DhGePunt BoogMidPunt = Segm is DhGeBoogSegment ? (Segm as DhGeBoogSegment).MiddelPunt : (Segm as DhGeEllipsSegment).MiddelPunt;
               BogenMiddenPunten.Add(BoogMidPunt);

               // Lijn door het boogmiddelpunt, evenwijdig aan de maatlijn.
               DhGeLijnSegment Raaklijn = new DhGeLijnSegment(BoogMidPunt, LangsMaatlijn);

               foreach (DhGePunt RaakPunt in Segm.Snij(Raaklijn))
                  Gevellijn.SplitsSegment(RaakPunt);
            }
         }

         // Corrigeer een zelfbedekkende gevellijn.
         if (IsZelfbedekkend(Gevellijn, LangsMaatlijn))
            Gevellijn = CorrigeerZelfbedekkend(Gevellijn, LangsMaatlijn);

         // Verzamel hierna gevelhoekpunten + eventuele boogmiddelpunten.
         List<DhGePunt> RelevantePunten = new List<DhGePunt>();
         // Corners are the start point plus every segment end, followed by arc centres; Distinct
         // removes coincident points, and the start point keeps the list from ever being empty.
         RelevantePunten.Add(Gevellijn.GeefStartPunt());
         Gevellijn.Segmenten.ForEach(Segm => RelevantePunten.Add(Segm.EindPunt));
         RelevantePunten.AddRange(BogenMiddenPunten);
         RelevantePunten = RelevantePunten.Distinct(new DhGePuntEqualityComparer()).ToList();

         GevellijnHoeken = RelevantePunten;

         return Gevellijn;
      }

      /// <summary>
      /// Checks that one carrier polyline has a non-zero width along the axis and starts and ends
      /// at opposite extremes of its box, and reverses it when it starts at the far end. Example
      /// along X: box x 0–5000 with start 5000 and end 0 is reversed; a start at 2000 throws.
      /// </summary>
      private static void ValideerEnCorrigeerGevellijnDeel(DhGePolylijn GevellijnDeel, bool IsMaatlijnLangsXAs)
      {
         // Voer validatie uit op de gevellijn en corrigeer eventueel de oriëntatie van de polylijn.
         var PolylijnBB = GevellijnDeel.BoundingBox;
         var UiterstLinks = IsMaatlijnLangsXAs ? PolylijnBB.XMin : PolylijnBB.YMin;
         var UiterstRechts = IsMaatlijnLangsXAs ? PolylijnBB.XMax : PolylijnBB.YMax;
         // A zero width along the axis means the part is perpendicular to the dimension line.
         if (ZijnCoorGelijk(UiterstLinks, UiterstRechts))
            throw new DhException("Een polylijn van de gevellijn staat loodrecht op de maatlijn.");

         // De polylijn moet op de uitersten van de bounding box beginnen en eindigen. 
         // Hou bij de vergelijkingen rekening met de afstand waarbinnen punten samenvallen.
         var PolylijnStart = GevellijnDeel.GeefStartPunt();
         var PolylijnEind = GevellijnDeel.GeefEindPunt();

         var StartPunt = IsMaatlijnLangsXAs ? PolylijnStart.x : PolylijnStart.y;
         var EindPunt = IsMaatlijnLangsXAs ? PolylijnEind.x : PolylijnEind.y;

         var IsStartInLinkseHoek = ZijnCoorGelijk(StartPunt, UiterstLinks);
         var IsStartInRechtseHoek = ZijnCoorGelijk(StartPunt, UiterstRechts);

         var IsEindInLinkseHoek = ZijnCoorGelijk(EindPunt, UiterstLinks);
         var IsEindInRechtseHoek = ZijnCoorGelijk(EindPunt, UiterstRechts);

         if ((!IsStartInLinkseHoek && !IsStartInRechtseHoek) ||
            (!IsEindInLinkseHoek && !IsEindInRechtseHoek))
            throw new DhException("Polylijnuiteinden liggen niet op de uitersten van de bounding box.");

         if ((IsStartInLinkseHoek && IsEindInLinkseHoek) ||
            (IsStartInRechtseHoek && IsEindInRechtseHoek))
            throw new DhException("Polylijnuiteinden liggen op hetzelfde uiterste van de bounding box.");

         // Draai het segment om als het verkeerd om loopt. 
         if (IsStartInRechtseHoek)
            GevellijnDeel.DraaiOm();
      }

      /// <summary>
      /// Produces one series per section carrier, holding the points where its trace crosses outer
      /// and inner walls, tagged with the carrier layer plus " snede" and the carrier id.
      /// </summary>
      private static List<DhGePuntenTagged> GenereerSnedematen(List<DhGeMaatDrager> SnedemaatDragers, 
         List<DhGe2DElement> BuitenwandModel, List<DhGe2DElement> BinnenwandModel)
      {
         List<DhGePuntenTagged> Maatlijnreeksen = new List<DhGePuntenTagged>();
         if (SnedemaatDragers.Count == 0)
            return Maatlijnreeksen;

         // The dimension direction comes from the first carrier's side, which the caller makes
         // equal for all carriers.
         DhGeRichting LangsMaatlijn = DhGeMaatDrager.BestemmingNaarRichting(SnedemaatDragers.First().Bestemming);
         List<DhGe2DElement> WandModel = BuitenwandModel.Concat(BinnenwandModel).ToList();

         foreach (DhGeMaatDrager SnedeMaatDrager in SnedemaatDragers)
         {
            List<DhGePunt> Wandgrenzen = BepaalWandgrenzen(SnedeMaatDrager, LangsMaatlijn, WandModel, false);
            // Carriers that cross no wall produce no series.
            if (Wandgrenzen != null && Wandgrenzen.Count > 0)
            {
               var Reeks = new DhGePuntenTagged(Wandgrenzen);
               Reeks.Tag = new MaatpuntenInfo(DhGeMaatvoeringTypen.Snedemaat, SnedeMaatDrager.Laag.Naam + " snede", (SnedeMaatDrager as DhGeElement).ObjectId);
               Maatlijnreeksen.Add(Reeks);
            }
         }
         return Maatlijnreeksen;
      }

      /// <summary>
      /// Produces two-point series for the room spans found along each inner carrier. With side
      /// Onbepaald there is no dimension direction, and BepaalWandgrenzen tests segments against
      /// both axes instead.
      /// </summary>
      private static List<DhGePuntenTagged> GenereerBinnenmaten(List<DhGeMaatDrager> BinnenmaatDragers, List<DhGe2DElement> BuitenwandModel, List<DhGe2DElement> BinnenwandModel)
      {
         List<DhGePuntenTagged> Maatlijnreeksen = new List<DhGePuntenTagged>();
         if (BinnenmaatDragers.Count == 0)
            return Maatlijnreeksen;

         DhGeMaatDragerBestemming BinnenmaatDragerBestemming = BinnenmaatDragers.First().Bestemming;
         var LangsMaatlijn = BinnenmaatDragerBestemming == DhGeMaatDragerBestemming.Onbepaald ? null : DhGeMaatDrager.BestemmingNaarRichting(BinnenmaatDragerBestemming);
         List<DhGe2DElement> WandModel = BuitenwandModel.Concat(BinnenwandModel).ToList();

         foreach (DhGeMaatDrager BinnenmaatDrager in BinnenmaatDragers)
         {
            List<DhGePunt> Wandgrenzen = BepaalWandgrenzen(BinnenmaatDrager, LangsMaatlijn, WandModel, true);
            if (Wandgrenzen != null && Wandgrenzen.Count > 0)
            {
               // In room mode BepaalWandgrenzen only ever adds points in pairs, so I + 1 stays in
               // range; each pair becomes its own series.
               for (int I = 0; I < Wandgrenzen.Count; I += 2)
               {
                  var Reeks = new DhGePuntenTagged(Wandgrenzen[I], Wandgrenzen[I + 1]);
                  Reeks.Tag = new MaatpuntenInfo(DhGeMaatvoeringTypen.Binnenmaat, BinnenmaatDrager.Laag.Naam + " binnen", (BinnenmaatDrager as DhGeElement).ObjectId);
                  Maatlijnreeksen.Add(Reeks);
               }
            }
         }
         return Maatlijnreeksen;
      }

      /// <summary>
      /// Finds where a carrier trace crosses wall outlines. Section mode returns the crossings
      /// sorted along the trace, dropping wall-sized pairs with no wall between them. Room mode
      /// returns pairs of points around wider gaps that have no wall at their midpoint.
      /// </summary>
      private static List<DhGePunt> BepaalWandgrenzen(DhGeMaatDrager DoorsnijdingMaatDrager, 
         DhGeRichting LangsMaatlijn, List<DhGe2DElement> WandModel, bool BepaalRuimten)
      {
         // Splits de maatdragerpolylijn op bij de segmenten die niet evenwijdig aan de maatlijn lopen.
         DhGePolylijnen DoorsnijdingsPolylijnen = new DhGePolylijnen();
         DhGePolylijn DoorsnijdingsDeel = DoorsnijdingMaatDrager.Polylijn.Copy() as DhGePolylijn;
         // Straight segments that fail the parallel test are cut out: the trace is split after
         // such a segment, RemoveLast drops that segment, the non-empty front piece is kept and
         // scanning continues on the rest. Any arc in the trace stops generation with a
         // DhException.
         foreach (DhGeSegment Segm in DoorsnijdingsDeel.Segmenten)
         {
            if (Segm is DhGeLijnSegment)
            {
               // Bepaal de richting van het segment en controleer de splitsingsconditie.
               bool IsDoorsnijdingOK = false;
               var SegmentRichting = Segm.GeefStartRichting();
               if (LangsMaatlijn != null)
                  IsDoorsnijdingOK = !SegmentRichting.IsParallel(LangsMaatlijn);
               else
                  IsDoorsnijdingOK = !SegmentRichting.IsParallel(DhGeRichting.XAs()) && !SegmentRichting.IsParallel(DhGeRichting.YAs());

               if (IsDoorsnijdingOK)
               {
                  // Voer de splitsing uit.
                  var Overschot = DoorsnijdingsDeel.Splits(Segm.EindPunt);
                  DoorsnijdingsDeel.RemoveLast();
                  if (DoorsnijdingsDeel.Count > 0)
                     DoorsnijdingsPolylijnen.Add(DoorsnijdingsDeel);
                  DoorsnijdingsDeel = Overschot;
               }
            }
            else
               throw new DhException("Polylijn van doorsnijdingtracé bevat een boog.");
         }
         if (DoorsnijdingsDeel != null)
            DoorsnijdingsPolylijnen.Add(DoorsnijdingsDeel);

         // Controleer voor elke lijn in het doorsnijdingstracé op welke vlakken ze uitkomt.
         List<DhGe2DElement> Relevant = new List<DhGe2DElement>();
         List<DhGePunt> Wandgrenzen = new List<DhGePunt>();
         foreach (DhGePolylijn DoorsnijdingsPolylijn in DoorsnijdingsPolylijnen)
         {
            DhGeBoundingBox DoorsnijPolylijnBB = DoorsnijdingsPolylijn.BoundingBox;
            // Only walls whose box overlaps the piece's box are intersected; walls that are hit
            // are remembered in Relevant for the midpoint tests below.
            var BesnijdbareWanden = WandModel.Where(Elem => Elem.BoundingBox.Overlapt(DoorsnijPolylijnBB));
            foreach (DhGe2DElement Elem in BesnijdbareWanden)
            {
               DhGePolylijn Wand = Elem.Oppervlak.BasisVlak.TransformeerNaarGlobaal(Elem.Oppervlak.Buitenkant) as DhGePolylijn;
               Wand.Opschonen();
               // Only perpendicular segment crossings count, so a trace piece running along a wall
               // face adds no points.
               var Snijpunten = SnijLoodrecht(DoorsnijdingsPolylijn, Wand);
               if (Snijpunten.Count > 0)
               {
                  Wandgrenzen.AddRange(Snijpunten);
                  Relevant.Add(Elem);
               }
            }
         }

         // Verwijder gedupliceerde wandgrenzen: deze ontstaan bij de hoekpunten.
         var Ontwateringsmarkeringen = Wandgrenzen.GroupBy(Punt => Punt, new DhGePuntEqualityComparer())
            .Where(Groep => Groep.Count() > 1).Select(Groep => Groep.Key);
         // Every point that occurs more than once is removed entirely, not reduced to one copy;
         // where two wall outlines share a corner on the trace, both crossings there disappear.
         Wandgrenzen = Wandgrenzen.Except(Ontwateringsmarkeringen, new DhGePuntEqualityComparer()).ToList();

         // We moeten paren punten-op-wanden samenstellen. Eerst moeten we daarvoor de punten sorteren langs de maatdrager.
         Wandgrenzen = Wandgrenzen.OrderBy(Punt => DoorsnijdingMaatDrager.Polylijn.Lengte(Punt)).ToList();

         // Identificeer ruimten en ruimtegrenzen.
         List<DhGePunt> Winkelen = !BepaalRuimten ? null : new List<DhGePunt>();

         // Bound on Afstand2 that separates a wall-sized pair of crossings from a room-sized one
         // in the test below.
         double MaximaleWanddikte = 10 * 1000;
         for (var I = 0; I < Wandgrenzen.Count - 1;)
         {
            var Oost = Wandgrenzen[I];
            var West = Wandgrenzen[I + 1];
            var IsMuur = Oost.Afstand2(West) < MaximaleWanddikte;
            if (IsMuur != BepaalRuimten)
            {
               // Bepaal of op het middelpunt tussen Oost en West een wand staat.
               var Midden = 0.5 * (Oost + West);
               // Relevant may hold a wall more than once; the test only asks whether any relevant
               // wall's surface contains the midpoint.
               if (Relevant.Where(Elem => Elem.BoundingBox.PuntIn(Midden)).Where(Elem => Elem.Oppervlak.PuntOp(Midden)).Count() == 0)
               {
                  // Smalle tussenruimte zonder wand: de grenzen vervallen.
                  if (IsMuur)
                  {
                     Wandgrenzen.RemoveRange(I, 2);
                     continue;
                  }
                  // De tussengelegen ruimte moet meegenomen worden voor binnenmaatvoering.
                  else if (BepaalRuimten)
                  {
                     Winkelen.Add(Oost);
                     Winkelen.Add(West);
                     I += 2;
                     continue;
                  }
               }
            }
            I++;
         }

         if (!BepaalRuimten)
            return Wandgrenzen;
         else
            return Winkelen;
      }

      /// <summary>
      /// Two coordinates count as equal when they differ by strictly less than
      /// DhGePunt.PuntTolerantie.
      /// </summary>
      private static bool ZijnCoorGelijk(double CoorA, double CoorB)
      {
         return Math.Abs(CoorA - CoorB) < DhGePunt.PuntTolerantie;
      }

      /// <summary>
      /// Collects the single crossing point of each segment of Ene with each straight segment of
      /// Andere perpendicular to it. Arcs in Andere, results that are not exactly one point, and
      /// points already in the list are skipped.
      /// </summary>
      private static List<DhGePunt> SnijLoodrecht(DhGePolylijn Ene, DhGePolylijn Andere)
      {
         // Test alle mogelijke combinaties segmenten die een loodrechte richting hebben.
         List<DhGePunt> Doorsnijdpunten = new List<DhGePunt>();
         for (int IEne = 0; IEne < Ene.Count; IEne++)
         {
            var SegmEne = Ene[IEne];
            var SegmEneRichting = SegmEne.GeefStartRichting();
            for (int IAndere = 0; IAndere < Andere.Count; IAndere++)
            {
               var SegmAndere = Andere[IAndere];
               if (!(SegmAndere is DhGeLijnSegment))
                  continue;
               var SegmAndereRichting = SegmAndere.GeefStartRichting();
               if (DhGeRichting.IsLoodrecht(SegmEneRichting, SegmAndereRichting))
               {
                  var SnijPuntenEneAndere = SegmEne.Snij(SegmAndere);
                  if (SnijPuntenEneAndere.Count == 1 && Doorsnijdpunten.IndexOf(SnijPuntenEneAndere[0]) == -1)
                     Doorsnijdpunten.Add(SnijPuntenEneAndere[0]);
               }
            }
         }
         return Doorsnijdpunten;
      }

      /// <summary>
      /// Reports whether the polyline has segments whose begin-to-end directions project onto
      /// Projectielijn with opposite signs, ignoring segments nearly perpendicular to it. Example
      /// with X: segments going +x, then +y, then -x give signs 1 and -1, so true.
      /// </summary>
      private static bool IsZelfbedekkend(DhGePolylijn Polylijn, DhGeRichting Projectielijn)
      {
         if (Polylijn.Count == 1 && !Polylijn.BevatBoogSegmenten())
            return false;

         Projectielijn = Projectielijn.Genormaliseerd();
         int EersteTeken = 0;
         foreach (DhGeSegment Segm in Polylijn.Segmenten)
         {
            var SegmentRichting = new DhGeRichting(Segm.BeginPunt, Segm.EindPunt).Genormaliseerd();
            double Projectie = SegmentRichting.InProduct(Projectielijn);
            if (Math.Abs(Projectie) < DhGeRichting.HoekTolerantie)
               continue;

            int Teken = Math.Sign(Projectie);
            if (EersteTeken == 0)
               EersteTeken = Teken;
            else if (EersteTeken != Teken)
               return true;
         }
         return false;
      }

      /// <summary>
      /// Removes one backward stretch per call and recurses until no segment runs against
      /// Projectielijn; the result is cleaned once, at the outermost level.
      /// </summary>
      private static DhGePolylijn CorrigeerZelfbedekkend(DhGePolylijn Polylijn, DhGeRichting Projectielijn, int RecursieNiveau = 0)
      {
         // Maak een te manipuleren kopie.
         DhGePolylijn Kopie = Polylijn.Copy() as DhGePolylijn;

         // Zoek het eerste segment dat tegen de projectierichting in loopt.
         Projectielijn = Projectielijn.Genormaliseerd();
         // NaarProjectielijn is Projectielijn turned a quarter turn counterclockwise in XY, so X
         // gives Y; the helper line through the kink runs along it.
         DhGeRichting NaarProjectielijn = new DhGeRichting(-Projectielijn.y, Projectielijn.x, Projectielijn.z);
         var Segmenten = Kopie.Segmenten;
         int TerugIndex = -1;

         for (int I = 0; I < Segmenten.Count; I++)
         {
            var Segment = Segmenten[I];
            var SegmentRichting = new DhGeRichting(Segment.BeginPunt, Segment.EindPunt);
            if (Projectielijn.IsLoodrecht(SegmentRichting))
               continue;

            // The first segment with a negative chord projection is the backward one; if there is
            // none, the recursion ends and returns the copy.
            if (Projectielijn.InProduct(SegmentRichting) < 0)
            {
               TerugIndex = I;
               break;
            }
         }
         if (TerugIndex == -1)
            return Kopie;
         // A backward first or last segment would leave no kink on one of its sides, so it is
         // rejected.
         if (TerugIndex == 0 || TerugIndex == Segmenten.Count - 1)
            throw new DhException("Polylijn begint en eindigt niet op de uitersten van de bounding box.");

         DhGeSegment TerugSegment = Segmenten[TerugIndex];
         var StartRichting = TerugSegment.GeefStartRichting();
         var VorigeEindRichting = Segmenten[TerugIndex - 1].GeefEindRichting();
         // The turn from the previous segment into the backward one decides where the cut happens:
         // at the backward segment's begin point (turn 1) or at its end point (turn -1). A turn
         // within tolerance is retried using the chord direction.
         int RelatieveHoek = BepaalRelatieveHoek(VorigeEindRichting, StartRichting);

         // Geen eenduidige hoek: gebruik de richting van begin- naar eindpunt.
         if (RelatieveHoek == 0)
         {
            StartRichting = new DhGeRichting(TerugSegment.BeginPunt, TerugSegment.EindPunt);
            RelatieveHoek = BepaalRelatieveHoek(VorigeEindRichting, StartRichting);
         }

         DhGePunt Klif = null;
         DhGePunt Punt = null;
         DhGePunt Andere = null;

         // Bepaal aan welke kant van het segment het knikpunt ligt.
         if (RelatieveHoek == 1)
         {
            Klif = TerugSegment.BeginPunt;
            Punt = Klif;
         }
         else if (RelatieveHoek == -1)
         {
            Klif = TerugSegment.EindPunt;
            Andere = Klif;
         }
         else
            throw new DhException("Onverwachte relatieve hoek tussen segmenten aangetroffen.");

         // Hulpsegment.
         DhGeLijnSegment Hulpsegment = new DhGeLijnSegment(Klif, NaarProjectielijn);

         // Zoek het dichtstbijzijnde snijpunt achter het knikpunt.
         DhGePunt Overstekpunt = Kopie.SnijOneindig(Hulpsegment).Select(Snijpunt =>
         {
            // For each crossing of the helper line with the whole copy, the signed offset from the
            // kink along NaarProjectielijn is computed. The nearest crossing on the negative side,
            // other than the kink itself, is taken, and First throws if there is none.
            DhGeRichting NaarSnijpunt = new DhGeRichting(Klif, Snijpunt);
            double Afstand = NaarProjectielijn.InProduct(NaarSnijpunt);
            return new { Snijpunt, SnijpuntAfstand = Afstand };
         })
         .Where(a => !a.Snijpunt.Equals(Klif) && a.SnijpuntAfstand < 0)
         .OrderByDescending(a => a.SnijpuntAfstand).First().Snijpunt;

         // Splits de polylijn op samen met aanvullend benodigd snijpunt.
         if (Punt == null)
            Punt = Overstekpunt;
         else
            Andere = Overstekpunt;
         // The copy is cut at Andere keeping the rest, cut again at Punt, joined to Andere by one
         // straight line, and followed by the rest. The stretch between Punt and Andere is thus
         // replaced by one segment along NaarProjectielijn.
         DhGePolylijn Restant = Kopie.Splits(Andere);
         Kopie.Splits(Punt);
         Kopie.AddLijn(Andere);
         Kopie.Add(Restant);

         // The recursion level only controls whether Opschonen runs on the final result.
         var Correctie = CorrigeerZelfbedekkend(Kopie, Projectielijn, RecursieNiveau + 1);
         if (RecursieNiveau == 0)
            Correctie.Opschonen();
         return Correctie;
      }

      /// <summary>
      /// Classifies Vector relative to Basis in XY: 1 when it leans toward Basis turned a quarter
      /// clockwise, -1 for the other side, 0 within HoekTolerantie. Example: Basis (1,0,0) gives
      /// (0,-1,0); Vector (0,-1,0) returns 1 and (0,1,0) returns -1.
      /// </summary>
      private static int BepaalRelatieveHoek(DhGeRichting Basis, DhGeRichting Vector)
      {
         Basis = Basis.Genormaliseerd();
         Vector = Vector.Genormaliseerd();

         DhGeRichting LoodrechtOpBasis = new DhGeRichting(Basis.y, -Basis.x, Basis.z);
         double InProduct = LoodrechtOpBasis.InProduct(Vector);
         if (InProduct > DhGeRichting.HoekTolerantie)
            return 1;
         if (InProduct < -DhGeRichting.HoekTolerantie)
            return -1;
         return 0;
      }

      /// <summary>
      /// True when any existing series passes EqualSet against Test; this keeps main series with
      /// the same points as an earlier one out of the result.
      /// </summary>
      private static bool IsDuplicaat(DhGePunten Test, List<DhGePuntenTagged> Reeksen)
      {
         foreach (DhGePuntenTagged Reeks in Reeksen)
            if (Reeks.EqualSet(Test))
               return true;
         return false;
      }

      /// <summary>
      /// Returns the layer name used most among the carriers: an empty string for none, the only
      /// name for one. Ties go to the name that appears first, because grouping keeps
      /// first-appearance order and the descending sort is stable. Example: A, B, B gives B; A, B
      /// gives A.
      /// </summary>
      private static string BepaalLaagnaam(IEnumerable<DhGeMaatDrager> MaatDragers)
      {
         if (MaatDragers.Count() == 0)
            return string.Empty;
         if (MaatDragers.Count() == 1)
            return MaatDragers.First().Laag.Naam;

         // Pak de meest voorkomende laagnaam.
         var LaagNamen = MaatDragers.Select(MD => MD.Laag.Naam);
         if (LaagNamen.Distinct().Count() > 1)
            LaagNamen = (from LN in LaagNamen
                         group LN by LN into Groep
                         orderby Groep.Count() descending
                         select Groep.Key).ToList();
         return LaagNamen.First();
      }
   }
}
