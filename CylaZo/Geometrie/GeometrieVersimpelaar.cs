/*
 * Reduces a DhGeGeometrie to what one viewpoint (Invalshoek) should show. An instance holds a list
 * of viewpoints and resolves one by name; the static overload does the work on a copy of the
 * geometry. It first filters the element lists inside every model definition, then drops
 * definitions that hold only a reference point along with their placements, then filters or clears
 * Model2D5, Model3D and the Snedes depending on the viewpoint. Finally it removes definitions no
 * longer reached from the remaining placements. Per element, Versimpel decides from the NLSfb
 * layer name, the scale flags and the element height.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Common.Logging;
using LorsaLin;
using DhGeometrie;
using CylaZo.BlokDefinitie;
using Sprache;

namespace CylaZo.Geometrie
{
    public class GeometrieVersimpelaar
    {
        /// <summary>
        /// Logger voor dit object
        /// </summary>
        private static ILog m_Logger = LogManager.GetLogger<GeometrieVersimpelaar>();

        /// <summary>
        /// Holds the caller's list as given, without copying it, so later changes to that list are
        /// seen by name lookups; UpdateInvalshoeken swaps the reference.
        /// </summary>
        private List<Invalshoek> mInvalshoeken;
        public List<Invalshoek> Invalshoeken => mInvalshoeken;

        /// <summary>
        /// Builds a fresh list on every access with a "2D" and a "3D" definition without layers;
        /// each flag array has DhGeSchaalSet.MaxAantal entries with only the first true, e.g.
        /// [true,false,false,false] when MaxAantal is 4.
        /// </summary>
        public static List<Invalshoek> DefaultInvalshoeken => new[]
        {
            new Invalshoek(new InvalshoekDefinitie("2D", Enumerable.Repeat(false, DhGeSchaalSet.MaxAantal - 1).Prepend(true).ToArray(), new List<InvalshoekLaag>()), 1),
            new Invalshoek(new InvalshoekDefinitie("3D", Enumerable.Repeat(false, DhGeSchaalSet.MaxAantal - 1).Prepend(true).ToArray(), new List<InvalshoekLaag>()), 1)
        }.ToList();

        public GeometrieVersimpelaar(List<Invalshoek> invalshoeken)
        {
            mInvalshoeken = invalshoeken;
        }

        /// <summary>
        /// Geeft een versimpelde geometrie die alleen de gegeven <paramref name="invalshoekNaam">invalshoek</paramref> bevat.
        /// </summary>
        public DhGeGeometrie VersimpelGeometrie(DhGeGeometrie geometrie, string invalshoekNaam, bool pasSchaalOverridesToe, bool behoud2DEn3D = false, bool bewaarModelDefinities = false)
        {
            // The name match is case-insensitive under the invariant culture, and the first match
            // wins when names repeat.
            var invalshoek = mInvalshoeken.FirstOrDefault(definitie => definitie.Naam.Equals(invalshoekNaam, StringComparison.InvariantCultureIgnoreCase));
            if (invalshoek == null)
            {
                // An unknown name yields null instead of a geometry, so callers can check
                // BevatInvalshoekDefinitie first.
                return null;
            }

            return VersimpelGeometrie(geometrie, invalshoek, pasSchaalOverridesToe, behoud2DEn3D, bewaarModelDefinities);
        }

        /// <summary>
        /// Geeft een versimpelde geometrie die alleen de gegeven <paramref name="invalshoek"/> bevat.
        /// </summary>
        public static DhGeGeometrie VersimpelGeometrie(DhGeGeometrie geometrie, Invalshoek invalshoek, bool pasSchaalOverridesToe, bool behoud2DEn3D = false, bool bewaarModelDefinities = false)
        {
            //kopieer de originele geometrie
            DhGeGeometrie copy = geometrie.Copy() as DhGeGeometrie;

            // verwijder de elementen die niet bij deze invalshoek horen
            foreach (var def in copy.ModelDefinities)
            {
                // The 3D height filter runs inside 3D vormvaste definitions and inside every
                // definition when the viewpoint is 3D. The useless list is still empty here
                // because it is computed only after this pass.
                Versimpel(def.Elementen, invalshoek, new string[0], pasSchaalOverridesToe, def is DhGe3DVormvasteDefinitie || invalshoek.Definitie.Is3DInvalshoek);
            }

            //verwijder modeldefinities die niets anders bevatten dan een referentiepunt
            var nuttelozeDefinities = copy.ModelDefinities.Where(IsNuttelozeDefinitie).Select(def => def.Code).ToList();
            // The useless set is taken after the first pass, so a definition can become useless
            // because its other elements were just filtered away. Placements are collected with
            // ToList before removal by ObjectId, because removing while enumerating Elementen
            // would break the enumeration.
            foreach (var def in copy.ModelDefinities)
            {
                var nuttelozePlaatsingen = def.Elementen.OfType<DhGeModelPlaatsing>().Where(plaatsing => nuttelozeDefinities.Contains(plaatsing.Code)).ToList();
                foreach (var plaatsing in nuttelozePlaatsingen)
                {
                    def.Elementen.Remove(plaatsing.ObjectId);
                }
            }
            // Definitions are removed only after every placement of them is gone, so no remaining
            // placement points at a missing code.
            foreach(var code in nuttelozeDefinities)
            {
                copy.ModelDefinities.Remove(code);
            }

            // verwijder elementen in de layout die niet bij deze invalshoek horen
            if (invalshoek.Definitie.Naam == "3D Uittrekstaat")
            {
                // This name is tested before Is3DInvalshoek, so the "3D Uittrekstaat" viewpoint
                // keeps filtered sections whatever behoud2DEn3D says; Model2D5 is filtered without
                // the height filter and Model3D with it.
                Versimpel(copy.Model2D5, invalshoek, nuttelozeDefinities, pasSchaalOverridesToe, false);
                Versimpel(copy.Model3D, invalshoek, nuttelozeDefinities, pasSchaalOverridesToe, true);
                foreach (var snede in copy.Snedes)
                {
                    Versimpel(snede, invalshoek, nuttelozeDefinities, pasSchaalOverridesToe, false);
                }
            }
            else if (invalshoek.Definitie.Is3DInvalshoek)
            {
                Versimpel(copy.Model2D5, invalshoek, nuttelozeDefinities, pasSchaalOverridesToe, false);
                Versimpel(copy.Model3D, invalshoek, nuttelozeDefinities, pasSchaalOverridesToe, true);
                foreach (var snede in copy.Snedes)
                {
                    if (behoud2DEn3D)
                    {
                        Versimpel(snede, invalshoek, nuttelozeDefinities, pasSchaalOverridesToe, false);
                    }
                    else
                    {
                        // Without behoud2DEn3D a 3D viewpoint empties every section instead of
                        // filtering it.
                        snede.Clear();
                    }
                }
            }
            else
            {
                // For a 2D viewpoint both models are emptied unless behoud2DEn3D is set; in that
                // case Model2D5 stays as it is and only Model3D and the sections are filtered, all
                // without the height filter.
                if (!behoud2DEn3D)
                {
                    copy.Model2D5.Clear();
                    copy.Model3D.Clear();
                }

                Versimpel(copy.Model3D, invalshoek, nuttelozeDefinities, pasSchaalOverridesToe, false);
                foreach (var snede in copy.Snedes)
                {
                    Versimpel(snede, invalshoek, nuttelozeDefinities, pasSchaalOverridesToe, false);
                }
            }

            // verwijder modeldefinities die in het overbliggende model niet meer worden gebruikt
            if (!bewaarModelDefinities)
            {
                // Model2D5 always counts as in use; Model3D counts for 3D viewpoints or when both
                // are kept, and the sections count for 2D viewpoints or when both are kept. The
                // non-short-circuit | gives the same result as || on these bools.
                var gebruikteDefinities = GebruikteModelDefinities(copy.Model2D5, copy.ModelDefinities).ToList();
                if (invalshoek.Definitie.Is3DInvalshoek | behoud2DEn3D)
                {
                    gebruikteDefinities.AddRange(GebruikteModelDefinities(copy.Model3D, copy.ModelDefinities));
                }

                if (!invalshoek.Definitie.Is3DInvalshoek | behoud2DEn3D)
                {
                    gebruikteDefinities.AddRange(copy.Snedes.SelectMany(snede => GebruikteModelDefinities(snede, copy.ModelDefinities)));
                }

                // Nested definitions can be reached from several placements, so duplicates are
                // removed before the lookup.
                gebruikteDefinities = gebruikteDefinities.Distinct().ToList();
                // The unused definitions are copied with ToList before removal so the collection
                // is not changed while it is enumerated.
                foreach (var def in copy.ModelDefinities.Where(def => !gebruikteDefinities.Contains(def.Code)).ToList())
                {
                    copy.ModelDefinities.Remove(def);
                }
            }

            return copy;
        }

        /// <summary>
        /// Example: [ReferentiePunt, InvoegPunt] without WUID counts one relevant element, and that
        /// element comes first, so it is useless. [InvoegPunt, ReferentiePunt] fails the First()
        /// test and is kept. An empty definition counts zero, and First() is then never reached.
        /// </summary>
        private static bool IsNuttelozeDefinitie(IDhGeModelDefinitie def)
        {
            // definitie met alleen referentiepunt en zonder WUID
            // => tekening wordt nergens gebruikt

            // maar: Gat-definities altijd bewaren
            // => opbouw Uittrekstaat wordt hier afgeleid

            return def.Elementen.Count(elem => !(elem is DhGeInvoegPunt) && !(elem is DhGeAanklikPunt)) == 1 && def.Elementen.First() is DhGeReferentiePunt && string.IsNullOrEmpty(def.Elementen.GeefInfo("WUID")) && def.Code != DhGeCadCode.GatDefinitieCode;
        }

        /// <summary>
        /// Lazily walks placements depth-first into nested definitions and yields every code
        /// reached, including repeats. Each code is yielded before its existence is checked, so the
        /// caller receives it even when a DhException follows for a missing definition.
        /// </summary>
        private static IEnumerable<string> GebruikteModelDefinities(DhGeElementen elementen, DhGeModelDefinities definities)
        {
            foreach (var plaatsing in elementen.OfType<DhGeModelPlaatsing>())
            {
                if (!string.IsNullOrEmpty(plaatsing.Code))
                {
                    yield return plaatsing.Code;
                    if (definities[plaatsing.Code] == null)
                    {
                        throw new DhException(string.Format("Kan modeldefinitie {0} niet vinden", plaatsing.Code));
                    }
                    foreach (var code in GebruikteModelDefinities(definities[plaatsing.Code].Elementen, definities))
                    {
                        yield return code;
                    }
                }
            }
        }

        /// <summary>
        /// Removes in place the elements that the viewpoint does not show. With alleen3DElementen
        /// it also drops flat elements.
        /// </summary>
        private static void Versimpel(DhGeElementen elementen, Invalshoek invalshoek, IEnumerable<string> nuttelozeDefinities, bool pasSchaalOverridesToe, bool alleen3DElementen = false)
        {
            // After RemoveAt the index steps back so the element that shifted into slot j is not
            // skipped, e.g. removing at j=2 makes j=1, and the loop then checks the former element
            // 3 at index 2.
            for (int j = 0; j < elementen.Count; j++)
            {
                /*--- Controleer of het element niet bij de gegeven layout hoort ---*/ 

                Match laagmatch = Regex.Match(elementen[j].Laag.Naam, "NLSfb (.+)");
                // Group 1 is the text after "NLSfb ", e.g. "ZB.Standaard". A layer without that
                // prefix does not match and counts as visible on the viewpoint layers.
                bool isZichtbaarOpInvalshoekLaag = true;
                if (laagmatch.Success)
                {
                    string laagnaam = laagmatch.Groups[1].Value;
                    isZichtbaarOpInvalshoekLaag = invalshoek.Definitie.IsLaagZichtbaar(laagnaam);
                }
                // Both exempt branches keep the element untouched, without a scale override. The
                // second keeps insertion points in any viewpoint whose name lacks "3D",
                // case-sensitive.
                if (elementen[j] is DhGeTekstElement && elementen[j].Laag.Naam == "NLSfb ZB.Standaard" && invalshoek.Definitie.Naam == "3D Uittrekstaat")
                {
                    //langs deze route verdwijnt de labeltekst, die nodig is op de uittrekstaat
                }
                else if (elementen[j] is DhGeInvoegPunt && !invalshoek.Definitie.Naam.Contains("3D"))
                {
                }
                else
                {
                    // The override changes the element's own SchaalSet on the copy before the
                    // visibility test, so IsZichtbaarOpSchaal then only reads the flag at
                    // SchaalIndex.
                    if (pasSchaalOverridesToe)
                    {
                        PasSchaalOverridesToe(elementen[j], invalshoek);
                    }
                    var element = elementen[j];
                    var isZichtbaarOpSchaal = IsZichtbaarOpSchaal(element, invalshoek, pasSchaalOverridesToe);
                    // When the layer did not match, group 1 is empty and this is false.
                    bool isStandaardSpecifiekGeoCode = laagmatch.Groups[1].Value.Contains("82.StandaardSpecifiek") || laagmatch.Groups[1].Value.Contains("90.StandaardSpecifiek");
                    var isNuttelozeDefinitie = elementen[j] is DhGeModelPlaatsing && nuttelozeDefinities.Contains((elementen[j] as DhGeModelPlaatsing).Code);
                    // Control points are never removed by this method, whatever their layer or
                    // scale.
                    var isControlePunt = elementen[j] is DhGeControlePunt;
                    // Only inside a definition whose code starts with "STRAM": a text of one
                    // capital letter or a number of one or more digits (e.g. "B", "7", "07", "12"),
                    // counts as a tractie number and survives the 3D height filter.
                    var isTractieNummer = ((elementen as DhGe2DModelDefinitie)?.Code ?? (elementen as DhGe3DModelDefinitie)?.Code)?.StartsWith("STRAM") == true && element is DhGeTekstElement
                          && Regex.IsMatch((element as DhGeTekstElement).Tekst, @"^([A-Z]|\d+)$");


                    /*--- Controleer gevonden zaken en verwijder het element indien nodig ---*/
                    
                    if (!isControlePunt) //Controlepunten moeten alleen zichtbaar zijn tijdens de productie van een woning
                    {
                        // Removed when the layer or scale hides it, or when it places a useless
                        // definition. In height-filter mode it is also removed when flat and
                        // neither a StandaardSpecifiek layer element nor a tractie number.
                        if ((!isZichtbaarOpInvalshoekLaag || !isZichtbaarOpSchaal) || isNuttelozeDefinitie || (alleen3DElementen && (!isStandaardSpecifiekGeoCode && !isTractieNummer && HeeftGeenElementHoogte(elementen, j))))
                        {
                            elementen.RemoveAt(j);
                            j--;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Without applied overrides, a layer number of 0 or an empty layer name uses every layer's
        /// override target. If the element is set at any target, its own flag decides, otherwise it
        /// is visible. A numbered layer is visible when its own flag or the flag at its override
        /// target is set; other layers use only the own flag.
        /// </summary>
        private static bool IsZichtbaarOpSchaal(DhGeElement element, Invalshoek invalshoek, bool pasSchaalOverridesToe)
        {
            var laag = GeefElementLaag(element);
            if (pasSchaalOverridesToe == false)
            {
                if (laag.Item1 == 0 || element.Laag.Naam == "")
                {
                    var invalshoekLagen = invalshoek.Definitie.Lagen.Where(invalshoekLaag => invalshoekLaag.SchaalOverrides.ContainsKey(invalshoek.SchaalIndex)).Select( invalshoekLaag => invalshoekLaag.SchaalOverrides[invalshoek.SchaalIndex]).ToList();
                    if (invalshoekLagen.Any(schaalIndex => element.SchaalSet[schaalIndex]))
                    {
                        return element.SchaalSet[invalshoek.SchaalIndex];
                    }

                    return true;
                }
                else if (laag.Item1 != null)
                {  
                    // First throws InvalidOperationException when the viewpoint has no layer with
                    // this Nummer. Example: SchaalIndex 2, override {2→0}, SchaalSet
                    // [true,false,false] is visible through index 0.
                    var invalshoekLaag = invalshoek.Definitie.Lagen.First(l => l.Nummer == laag.Item1);
                    return element.SchaalSet[invalshoek.SchaalIndex] || (invalshoekLaag.SchaalOverrides.ContainsKey(invalshoek.SchaalIndex) && element.SchaalSet[invalshoekLaag.SchaalOverrides[invalshoek.SchaalIndex]]);
                }
            }
            return element.SchaalSet[invalshoek.SchaalIndex];
        }

        /// <summary>
        /// Copies the flag at the layer's override target index into SchaalIndex, e.g. override
        /// {2→0} with SchaalSet [true,false,false] becomes [true,false,true]. Elements on layers
        /// without a number are left alone.
        /// </summary>
        private static void PasSchaalOverridesToe(DhGeElement element, Invalshoek invalshoek)
        {
            var laag = GeefElementLaag(element);
            if (laag.Item1 == null)
            {
                return;
            }

            // Looks the layer up by Nummer, like the visibility check; a layer without a
            // viewpoint entry gets no override.
            var invalshoekLaag = invalshoek.Definitie.Lagen.FirstOrDefault(l => l.Nummer == laag.Item1);
            if (invalshoekLaag != null && invalshoekLaag.SchaalOverrides.ContainsKey(invalshoek.SchaalIndex))
            {
                element.SchaalSet[invalshoek.SchaalIndex] = element.SchaalSet[invalshoekLaag.SchaalOverrides[invalshoek.SchaalIndex]];
            }
        }

        /// <summary>
        /// The text after "NLSfb " goes to the Sprache parser, whose Parse throws ParseException on
        /// text it rejects. A name that starts with "NLSfb" but lacks the space is passed whole.
        /// Non-NLSfb layers give two nulls.
        /// </summary>
        private static Tuple<int?, int?> GeefElementLaag(DhGeElement element)
        {
            return !element.Laag.Naam.StartsWith("NLSfb") ? Tuple.Create((int?)null, (int?)null) : InvalshoekParser.DhGeometrieLaag.Parse(Regex.Replace(element.Laag.Naam, "^NLSfb ", ""));
        }

        private static bool HeeftGeenElementHoogte(DhGeElementen elementen, int i)
        {
            // True only with height info below PuntTolerantie, none of the excluded types and a
            // bounding-box height other than exactly zero. Elements without HoogteInfo or with a
            // zero-height box are kept.
            return elementen[i].HoogteInfo != null && elementen[i].HoogteInfo.ElementHoogte < DhGePunt.PuntTolerantie && 
                   !(elementen[i] is DhGeParameterPunt) && 
                   !(elementen[i] is DhGe2DVormvastePlaatsing) && 
                   !(elementen[i] is DhGe3DVormvastePlaatsing) && !(elementen[i] is DhGeMassiefElement) && !(elementen[i].BoundingBox.Hoogte == 0);
        }

        /// <summary>
        /// Selects the 3D viewpoints when hoeken3D is true and the 2D ones otherwise.
        /// </summary>
        public List<Invalshoek> GeefInvalshoeken(bool hoeken3D)
        {
            return mInvalshoeken.Where(invalshoek => invalshoek.Definitie.Is3DInvalshoek == hoeken3D).ToList();
        }

        public bool BevatInvalshoekDefinitie(string invalshoekNaam)
        {
            // Uses the same case-insensitive comparison as the name lookup, so true means
            // VersimpelGeometrie by this name will not return null.
            return mInvalshoeken.Any(definitie => definitie.Naam.Equals(invalshoekNaam, StringComparison.InvariantCultureIgnoreCase));
        }

        internal void UpdateInvalshoeken(List<Invalshoek> invalshoeken)
        {
            // Replaces the list reference without copying it, and later lookups and
            // GeefInvalshoeken use the new list.
            mInvalshoeken = invalshoeken;
        }
    }
}
