/*
 * Turns a DhGeGeometrie into a list of named drawing geometries, and reads the drawing settings
 * that fill in their texts. MaakAlleTekeningen and MaakTekening walk the snedes. Each drawing area
 * is a placement with code vakCode. MaakTekeningen finds these through the recursive
 * ZoekTekeningElementen, clips the model to each one, adds the matching scaled placement with its
 * $-texts filled in, and yields one geometry per area. WijzigVolgordesElementen rebuilds a snede
 * in the order rest, maten, teksten. LaadInstellingen parses the settings file with the Sprache
 * parsers at the bottom, and its result is what MaakTekeningen uses to fill in the $-texts.
 */
using LorsaLin;
using DhGeometrie;
using DhGeometrieBewerkingen;
using TelroRix;
using Sprache;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace CylaZo.Geometrie {
  public class TekeningGenerator {
    /// <summary>
    /// Placement code that marks one drawing area. The same code is looked up among the model
    /// definitions to decide whether area-based drawings are possible at all.
    /// </summary>
    private const string vakCode = "-VAEE--9";

    /// <summary>
    /// Returns an empty list when a vakCode definition exists, no areas produce a drawing and
    /// inclusiefSnedes is false.
    /// </summary>
    public static List<Tuple<string, DhGeGeometrie>> MaakAlleTekeningen(DhGeGeometrie geom, IEnumerable<TekeningGegevens> tekeningGegevens, bool inclusiefSnedes = false) {
      var vakDef = geom.ModelDefinities.Any(def => def.Code == vakCode);
      var geometrien = new List<Tuple<string, DhGeGeometrie>>();

      if (vakDef) { 
        foreach(var snede in geom.Snedes) {
          // A snede with anything other than reference points and DhGe2DVormvastePlaatsing
          // elements is searched as it is. Because All is true on an empty sequence, a snede
          // holding only reference points takes the loop below, which then finds nothing.
          if (!snede.Except(snede.OfType<DhGeReferentiePunt>()).All(elem => elem is DhGe2DVormvastePlaatsing)) {
            geometrien.AddRange(MaakTekeningen(snede, geom, tekeningGegevens));
            continue;
          }

          foreach(var plaatsing in snede.OfType<DhGe2DVormvastePlaatsing>()) {
            var model = plaatsing.Splits();
            // The split model gets the placement's grandparent as its parent, the same as in
            // ZoekTekeningElementen.
            model.Parent = plaatsing.Parent.Parent;

            geometrien.AddRange(MaakTekeningen(model, geom, tekeningGegevens));
          }
        }
      }

      if (!vakDef || inclusiefSnedes) {
        // WijzigVolgordesElementen rewrites each snede in place, so it works on a copy and leaves
        // the caller's geometry unchanged.
        var nieuweGeom = geom.Copy() as DhGeGeometrie;
        foreach(var snede in nieuweGeom.Snedes) {
          WijzigVolgordesElementen(snede);
        }
        geometrien.Add(Tuple.Create("Volgorde aangepast", nieuweGeom));
      }

      return geometrien;
    }

    /// <summary>
    /// Only DhGe2DVormvasteDefinitie snedes and snedes of exactly type DhGe2DModel (not subclasses)
    /// are changed; any other snede is left as it is.
    /// </summary>
    public static void WijzigVolgordesElementen(DhGe2DModel snede) {        
      if (snede is DhGe2DVormvasteDefinitie ||
          snede.GetType() == typeof(DhGe2DModel)) { 
        var afh = snede.CopyElementloos() as DhGe2DModel;
        afh.Parent = snede.Parent;
        // This static flag is switched on only around the placement call and switched back off
        // right after it.
        DhGeModelPlaatsingInfo.PlaatsingInfoBijhouden = true;
        snede.PlaatsAfhankelijkeElementenPartieel(afh,
          (elem, plaatsing) => !(elem is DhGeModelPlaatsing),
          plaatsing => plaatsing.Code == "0000A3"); 
        DhGeModelPlaatsingInfo.PlaatsingInfoBijhouden = false;

        // 1. Teksten, 2. Maten, 3. Rest
        var teksten = afh.Where(elem => elem.Laag.Naam.Contains("Tekst")).ToList();
        var maten = afh.Where(elem => elem.Laag.Naam.Contains("Maat")).ToList();
        // Zero-dimensional elements, click points and control points land in none of the lists, so
        // they vanish from the snede.
        var rest = afh.Except(teksten).Except(maten).Where(elem => !(elem is DhGe0DElement) && !(elem is DhGeAanklikPunt) && !(elem is DhGeControlePunt)).ToList();

        // The snede is emptied and refilled from afh, so it ends up holding the placed-out
        // elements in the order rest, maten, teksten instead of its original content.
        snede.Clear();
        snede.AddRange(rest);
        snede.AddRange(maten);
        snede.AddRange(teksten);
      }
    }

    /// <summary>
    /// If a snede is named tekeningCode (case-insensitive), the result is a single copy holding
    /// only that snede, reordered and clipped for detail drawings. Otherwise drawings are looked up
    /// through areas whose $1 text equals tekeningCode.
    /// </summary>
    public static List<Tuple<string, DhGeGeometrie>> MaakTekening(DhGeGeometrie geom, string tekeningCode, IEnumerable<TekeningGegevens> tekeningGegevens) {
      var geometrien = new List<Tuple<string, DhGeGeometrie>>();

      if (geom.Snedes.Any(snede => snede.SnedeNaam.Equals(tekeningCode, StringComparison.InvariantCultureIgnoreCase))) {
        var nieuweGeom = geom.Copy() as DhGeGeometrie;
        
        // Verwijder overbodige snedes
        foreach (var snede in nieuweGeom.Snedes.Where(snede => !snede.SnedeNaam.Equals(tekeningCode, StringComparison.InvariantCultureIgnoreCase)).ToList()) {
          // ToList above takes a snapshot first, so removing from Snedes does not disturb the
          // enumeration.
          nieuweGeom.Snedes.RemoveAt(nieuweGeom.Snedes.IndexOf(snede));
        }
        // After the removal only snedes with the requested name remain; if several share the name,
        // only the first is reordered and used below.
        WijzigVolgordesElementen(nieuweGeom.Snedes[0]);

        if (tekeningCode.ToLowerInvariant().Contains("detail")) {
          // The cut-off outline is searched in the matching snede of the original geometry.
          var afsnijding = geom.Snedes.First(origSnede => origSnede.SnedeNaam.Equals(tekeningCode, StringComparison.InvariantCultureIgnoreCase)).OfType<DhGe2DVlakvormigePlaatsing>().FirstOrDefault(plaatsing => plaatsing.Code == "SMARK-T4" && plaatsing.TekstWaardes["Markering"].ToLowerInvariant() == "afsnijden");
          if (afsnijding != null) {
            // Dit is een detailtekening waarbij wordt afgesneden als geometrie te groot is
            var snede = nieuweGeom.Snedes[0].Copy() as DhGe2DModel;
            var opp = afsnijding.Oppervlak;
            var polyAfsnij = opp.BasisVlak.TransformeerNaarGlobaal(opp.Buitenkant);

            nieuweGeom.Snedes[0].Clear();
            // Texts and dimensions are kept unclipped. 1D and 2D elements are replaced by their
            // pieces inside the outline, and elements of any other kind are dropped.
            foreach(var elem in snede) {
              if (elem is DhGeTekstElement || elem is DhGeMaatElement)
              {
                nieuweGeom.Snedes[0].Add(elem);
                continue;
              }

              if (elem is DhGe1DElement) {
                // SnijEnSplits is also applied to the polygon, so each element gets its own copy
                // and the next element starts from the unsplit outline.
                var polyAfsnijCopy = polyAfsnij.Copy() as DhGePolygoon;
                (elem as DhGe1DElement).Polylijn.SnijEnSplits(polyAfsnijCopy);
                polyAfsnijCopy.SnijEnSplits((elem as DhGe1DElement).Polylijn);

                // Each piece of the polyline inside the outline becomes its own copy of the
                // element.
                foreach(var ls in (elem as DhGe1DElement).Polylijn.GeefDoorsnede(polyAfsnijCopy)) {
                  var newElem = elem.Copy() as DhGe1DElement;
                  newElem.Polylijn = ls;
                  nieuweGeom.Snedes[0].Add(newElem);
                }
                continue;
              }
              
              if (elem is DhGe2DElement) {
                // Each piece of the intersection between the element's surface and a copy of the
                // marker's surface becomes its own copy of the element.
                foreach (var oppDoor in DhGeOppervlak.BepaalDoorsnede(new DhGeOppervlakken().FromList(new[] { (elem as DhGe2DElement).Oppervlak, opp.Copy() as DhGeOppervlak }))) {
                  var newElem = elem.Copy() as DhGe2DElement;
                  newElem.Oppervlak = oppDoor;
                  nieuweGeom.Snedes[0].Add(newElem);
                }
              }
            }
          }
        }
        
        geometrien.Add(Tuple.Create("Volgorde aangepast", nieuweGeom));
      } else {
        // No snede has this name, so areas are searched the same way as in MaakAlleTekeningen,
        // limited to areas whose $1 text equals tekeningCode.
        foreach (var snede in geom.Snedes) {
          if (!snede.Except(snede.OfType<DhGeReferentiePunt>()).All(elem => elem is DhGe2DVormvastePlaatsing)) {
            geometrien.AddRange(MaakTekeningen(snede, geom, tekeningGegevens, tekeningCode));
            // The check is on the whole accumulated list, so results from an earlier
            // placement-only snede also stop the loop here.
            if (geometrien.Any()) {
              break; 
            }
            continue;
          }

          foreach(var plaatsing in snede.OfType<DhGe2DVormvastePlaatsing>()) {
            var model = plaatsing.Splits();
            model.Parent = plaatsing.Parent.Parent;

            geometrien.AddRange(MaakTekeningen(model, geom, tekeningGegevens, tekeningCode));
          }
        }
      }

      return geometrien;
    }

    /// <summary>
    /// Failure to read the grammar surfaces as Sprache's ParseException from Parse.
    /// </summary>
    public static List<TekeningGegevens> LaadInstellingen(string instellingenBestand) {
      if (!File.Exists(instellingenBestand)) {
        throw new DhException("Tekening-instellingbestand niet gevonden.");
      }

      var instellingenText = File.ReadAllText(instellingenBestand);
      var tekeningGegevens = Tekeningen().Parse(instellingenText).ToList();

      // TekeningNaam is already lower-cased by Tekening(), so "A1" and "a1" count as duplicates;
      // the message shows them upper-cased.
      var dubbeleTekeningen = tekeningGegevens.GroupBy(gegevens => gegevens.TekeningNaam).Where(groep => groep.Count() > 1).ToList();
      if (dubbeleTekeningen.Any()) {
        throw new DhException("De volgende tekeningnamen komen meer dan een keer voor in de instellingen: " + string.Join(", ", dubbeleTekeningen.Select(groep => groep.Key.ToUpper())));
      }
      return tekeningGegevens;
    }

    /// <summary>
    /// Lazily yields matching elements of type T at this level first, then descends depth-first
    /// into every model placement whose code has a definition. Each such placement is split and
    /// searched the same way.
    /// </summary>
    private static IEnumerable<T> ZoekTekeningElementen<T>(DhGeElementen model, DhGeGeometrie geom, Func<T, bool> predicate) {
      foreach (var element in model.OfType<T>().Where(element => predicate(element))) {
        yield return element;
      }
      
      foreach(var element in model.OfType<DhGeModelPlaatsing>().Where(plaatsing => geom.ModelDefinities[plaatsing.Code] != null)
                                                               .SelectMany(plaatsing => {
                                                                 var afh = plaatsing.Splits();
                                                                 afh.Parent = plaatsing.Parent.Parent;
                                                                 return ZoekTekeningElementen(afh, geom, predicate);
                                                               })) {
        yield return element;
      }
    }

    private static IEnumerable<Tuple<string, DhGeGeometrie>> MaakTekeningen(DhGeElementen model, DhGeGeometrie geom, IEnumerable<TekeningGegevens> tekeningGegevens, string alleenTekeningCode = null) {
      // The $1 filter is an exact, case-sensitive comparison, unlike the snede-name match in
      // MaakTekening.
      var vakken = ZoekTekeningElementen((DhGeElementen)model, (DhGeGeometrie)geom, (DhGe2DObleroParametrischePlaatsing plaatsing) => plaatsing.Code == vakCode).Where(vak => string.IsNullOrEmpty(alleenTekeningCode) || vak.TekstWaardes["$1"] == alleenTekeningCode).ToList();
      foreach (var vak in vakken) { 
        // Takes the first scaled placement that has the area's $1 value in any of $1 to $9. For
        // example, an area with $1 = "A1" matches a placement whose $3 is "A1".
        var schaalbarePlaatsing = ZoekTekeningElementen(model, geom, (DhGe2DSchaalbarePlaatsing plaatsing) => 
        {
          for (var i = 1; i < 10; ++i) {
            if (plaatsing.TekstWaardes != null && plaatsing.TekstWaardes["$" + i] == vak.TekstWaardes["$1"])
            { 
              return true;
            }
          }

          return false;
        }).FirstOrDefault();

        // Areas without a matching scaled placement produce no drawing.
        if (schaalbarePlaatsing != null) {
          // Every scaled placement in the shared model definitions whose TekstWaardes equal the
          // chosen one's is removed. This changes geom itself, so later lookups in the same
          // geometry no longer see them.
          foreach (var definitie in geom.ModelDefinities) {
            foreach (var plaatsing in (definitie as DhGeElementen).OfType<DhGe2DSchaalbarePlaatsing>().ToList()) {
              if (plaatsing.TekstWaardes != null && schaalbarePlaatsing.TekstWaardes.Equals(plaatsing.TekstWaardes)) {
                (definitie as DhGeElementen).Remove(plaatsing.ObjectId);
              }
            }
          }

          // The area's point and its first global control point are opposite corners. For example,
          // p1 (10,50) and p2 (40,20) give rng (10,20) and tot (40,50).
          var p1 = vak.Punt;
          var p2 = vak.GlobaleControlePunten[0];
          var rng = new DhGePunt(Math.Min(p1.x, p2.x), Math.Min(p1.y, p2.y), 0);
          var tot = new DhGePunt(Math.Max(p1.x, p2.x), Math.Max(p1.y, p2.y), 0);
          var newModel = model.CopyElementloos() as DhGe2DModel;
          newModel.Parent = geom.Snedes;
          model.PlaatsAfhankelijkeElementenPartieel(newModel,
                                                    (elem, plaatsing) => !(elem is DhGeModelPlaatsing),
                                                    plaatsing => !string.IsNullOrEmpty(plaatsing.Code) && plaatsing.Code == "0000A3");
          // Four cuts bound the rectangle from rng to tot on its four sides, keeping only the
          // content inside the drawing area.
          var newAlles = newModel.KapAf(new DhGeBasisVlakPlat(new DhGeRichting(0, -1, 0), rng))
                                 .KapAf(new DhGeBasisVlakPlat(new DhGeRichting(-1, 0, 0), rng))
                                 .KapAf(new DhGeBasisVlakPlat(new DhGeRichting(1, 0, 0), tot))
                                 .KapAf(new DhGeBasisVlakPlat(new DhGeRichting(0, 1, 0), tot));
          newModel.Clear();

          // 1. Teksten, 2. Maten, 3. Rest
          var alleTeksten = newAlles.Where(elem => elem.Laag.Naam.Contains("Tekst")).ToList();
          var alleMaten = newAlles.Where(elem => elem.Laag.Naam.Contains("Maat")).ToList();
          // 1D elements on neither a dimension nor a text layer get their own group, added between
          // the rest and the dimensions.
          var alleMaatObjecten = newAlles.OfType<DhGe1DElement>().Where(elem => !elem.Laag.Naam.Contains("Maat") && !elem.Laag.Naam.Contains("Tekst")).ToList();
          var alleRest = newAlles.Except(alleTeksten).Except(alleMaten).Except(alleMaatObjecten).Where(elem => !(elem is DhGe0DElement) && !(elem is DhGeAanklikPunt) && !(elem is DhGeControlePunt)).ToList();

          newModel.AddRange(alleRest);
          newModel.AddRange(alleMaatObjecten);
          newModel.AddRange(alleMaten);
          newModel.AddRange(alleTeksten);

          (newModel as DhGeElementen).MaakElementenOnafhankelijk();

          // The scaled placement is split into its own elements, which are added to the drawing
          // after the clipped content.
          var plEls = schaalbarePlaatsing.Splits();
          plEls.Parent = geom.Snedes;

          // Verwijder geparameteriseerde tekst
          foreach(var geparTekst in plEls.OfType<DhGeTekstElement>().ToList()) {
            plEls.Remove(geparTekst.ObjectId);
          }

          // Verwijder plantviews
          foreach (var geparBim in plEls.OfType<DhGeModelPlaatsing>().ToList()) {
            geparBim.PlaatsAfhankelijkeElementen();
            plEls.Remove(geparBim.ObjectId);
          }
          plEls.MaakElementenOnafhankelijk();

          // Each "$N[...]" in a text is replaced by the "standaard" setting for $N. A non-empty
          // value for this area's own drawing name overrides it, and a "voorrang" value overrides
          // both, even when empty. An empty result becomes a single space. For example, "Nr $2[x]"
          // with standaard $2 = "S" and an empty area value becomes "Nr S".
          foreach (var tekstElem in plEls.OfType<DhGeTekstElement>().Where(tekstElem => tekstElem.Tekst.Contains('$')).ToList()) {
            tekstElem.Tekst = Regex.Replace(tekstElem.Tekst, @"(\$\d+)\[[^\]]+\]", match =>
                                                                                     {
                                                                                       var key = match.Groups[1].Value;
                                                                                       var teksten = "";
                                                                                       var standaardGegevens = tekeningGegevens.FirstOrDefault(gegevens => gegevens.TekeningNaam == "standaard");
                                                                                       if (standaardGegevens != null && standaardGegevens.DollarTeksten.ContainsKey(key)) {
                                                                                         teksten = standaardGegevens.DollarTeksten[key];
                                                                                       }

                                                                                       // The area name is lower-cased because the parser
                                                                                       // stores drawing names in lower case.
                                                                                       var vakGegevens = tekeningGegevens.FirstOrDefault(gegevens => gegevens.TekeningNaam == vak.TekstWaardes["$1"].ToLower());
                                                                                       if (vakGegevens != null && vakGegevens.DollarTeksten.ContainsKey(key) && !string.IsNullOrEmpty(vakGegevens.DollarTeksten[key])) {
                                                                                         teksten = vakGegevens.DollarTeksten[key];
                                                                                       }

                                                                                       var voorrangGegevens = tekeningGegevens.FirstOrDefault(gegevens => gegevens.TekeningNaam == "voorrang");
                                                                                       if (voorrangGegevens != null && voorrangGegevens.DollarTeksten.ContainsKey(key)) {
                                                                                         teksten = voorrangGegevens.DollarTeksten[key];
                                                                                       }

                                                                                       if (string.IsNullOrEmpty(teksten)) {
                                                                                         teksten = " ";
                                                                                       }
                                                                                       return teksten;
                                                                                     });                                          
          }
          newModel.AddRange(plEls);

          // Applying the inverse of the placement's transformation to every element expresses the
          // drawing in the scaled placement's own coordinates.
          var inv = schaalbarePlaatsing.Transformatie.Inverteer();
          foreach (var bim in newModel) {
            bim.Transformeer(inv);
          }

          // The new geometry takes over the definition lists of geom and holds just the one built
          // snede. It is keyed by the area's $1 text in its original case.
          var newGeom = new DhGeGeometrie();
          newGeom.AfbeeldDefinities.AddRange(geom.AfbeeldDefinities);
          newGeom.ModelDefinities.AddRange(geom.ModelDefinities);
          newGeom.Snedes.Add(newModel);
          yield return Tuple.Create(vak.TekstWaardes["$1"], newGeom);
        }
      }
    }

    /// <summary>
    /// The file must start with a "//" comment line. After any number of "\r\n" breaks, each
    /// drawing follows with its own trailing breaks. Only "\r\n" is accepted as a line break
    /// between entries.
    /// </summary>
    private static Parser<IEnumerable<TekeningGegevens>> Tekeningen() {
      return Commentaar().FollowedBy(Parse.Many(Parse.String("\r\n"))).SelectMany(comments => Parse.Many(Tekening().FollowedBy(Parse.Many(Parse.String("\r\n")))), (string comments, IEnumerable<TekeningGegevens> tekeningen) => tekeningen);
    }

    private static Parser<TekeningGegevens> Tekening() {
      // A drawing is a trimmed, lower-cased name followed by any number of $-entries. ToDictionary
      // throws ArgumentException when one drawing repeats a $ key.
      return Tekst().SelectMany(naam => Parse.Many(DollarTekst()), (string naam, IEnumerable<KeyValuePair<string, string>> dollarTeksten) => {
        return new TekeningGegevens { TekeningNaam = naam.ToLower(), DollarTeksten = dollarTeksten.ToDictionary(kv => kv.Key, kv => kv.Value) };
      });
    }

    private static Parser<string> Commentaar() {
      // Everything after "//" up to the first CR or LF is the comment text.
      return Parse.String("//").SelectMany(commentStart => Parse.Text(Parse.Many(Parse.CharExcept(c => "\r\n".Contains(c), ""))), (commentStart, comment) => comment);
    }

    private static Parser<string> Tekst() {
      // Stops at '$' or a line break and may be empty. The trimming lets "Naam $1 = A $2 = B" read
      // as name "Naam" with $1 = "A" and $2 = "B".
      return Parse.Text(Parse.Many(Parse.CharExcept(new char[] { '$', '\r', '\n' }))).Select(text => text.Trim());
    }

    private static Parser<KeyValuePair<string, string>> DollarTekst() {
      // Exactly one whitespace character must come between the id and '=', so "$1 = A" parses. The
      // value is trimmed text up to the next '$' or line break.
      return DollarId().SelectMany(id => Parse.WhiteSpace, (id, ws) => new { id, ws })
                       .SelectMany(idWs => Parse.Char('='), (idWs, eq) => new { idWs, eq })
                       .SelectMany(idWsEq => Tekst(), (idWsEq, tekst) => new KeyValuePair<string, string>(idWsEq.idWs.id, tekst));
    }

    private static Parser<string> DollarId() {
      // A '$' followed by one or more digits, returned whole, for example "$12".
      return Parse.Char('$').SelectMany(dollar => Parse.Text(Parse.AtLeastOnce(Parse.Digit)), (dollar, nummer) => dollar + nummer);
    }
  }
}
