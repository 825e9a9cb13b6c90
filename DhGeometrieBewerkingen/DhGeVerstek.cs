using System;
using System.Collections.Generic;
using System.Linq;
using DhGeometrie;
using LorsaLin;

namespace DhGeometrieBewerkingen
{
    public class DhGeVerstek
    {
        /// <summary>
        /// De geometrie wordt schuin afgeknipt.
        /// Als vlak null is worden alleen de zelfsnijdende profielen gesplitst.
        /// </summary>
        /// <param name="geometrie"></param>
        /// <param name="vlak"></param>
        public static DhGe3DModel SchuinAf(DhGe3DModel geometrie, DhGeBasisVlakPlat vlak)
        {
            DhGe3DModel model = null;
            // A model that holds placements is first expanded into the model it displays, so its
            // solids can be reached below.
            if (geometrie.AsEnumerable().OfType<DhGeModelPlaatsing>().Any())
            {
                model = ((DhGeElementen)geometrie).GeefAfbeeldModel() as DhGe3DModel;
            }
            else
            {
                model = geometrie;
            }

            foreach (DhGeExtrudedPolygon extrusie in model.AsEnumerable().OfType<DhGeMassiefElement>().SelectMany(massief =>
            {
                var extrusies = new List<DhGeExtrudedPolygon>();
                DhGeMassiefElement.VerzamelExtrusies(massief.Vorm, ref extrusies);
                return extrusies;
            }))
            {

                // An empty result leaves the extrusion as it is.
                DhGePolygonen polys = extrusie.Profiel.SplitsZelfSnijdend();
                if (polys.Count < 1)
                {
                    continue;
                }

                var resultaatExtrusies = new List<DhGeRDFEngineConcept>();


                //Werk de polygonen af van groot naar klein. Dit voorkomt dat de uiteindelijke operaties niet goed goed eindigen.
                List<DhGeExtrudedPolygon> resterendeExtrusies = polys.OrderByDescending(poly => poly.Oppervlakte()).Select(poly =>
                {
                    DhGeExtrudedPolygon kopie = extrusie.Copy() as DhGeExtrudedPolygon;
                    kopie.Profiel = poly;
                    return kopie;
                }).ToList();

                while (resterendeExtrusies.Any())
                {

                    //Het buitenste polygoon
                    DhGeExtrudedPolygon buitenkant = resterendeExtrusies.First();
                    resterendeExtrusies.Remove(buitenkant);

                    //De polygonen die binnen dit buitenpolygoon liggen verzamelen
                    List<DhGeExtrudedPolygon> binnenkant = resterendeExtrusies.Where(ext => ext.Profiel.LigtBinnen(buitenkant.Profiel)).ToList();

                    if (!binnenkant.Any())
                    {
                        resultaatExtrusies.Add(buitenkant); //Dit polygoon is op zich al de uiteindelijk extrusie
                        continue; //Doorgaan met het volgende buitenste polygoon
                    }

                    foreach (var ext in binnenkant)
                    {
                        resterendeExtrusies.Remove(ext);
                    }

                    DhGeBooleanOperation boolean = new DhGeBooleanOperation();
                    boolean.Type = DhGeBooleanOperationType.difference;
                    boolean.EersteElement = buitenkant;
                    if (binnenkant.Count == 1) //Slechts één binnenkant in het polygoon, nemen we deze
                    {
                        boolean.TweedeElement = binnenkant.First();
                    }
                    else //We hebben een samengesteld polygoon. De binnengelegen polygonen vormen samen één geheel
                    {
                        var collectie = new DhGePrimitivesCollection();
                        foreach (var ext in binnenkant)
                        {
                            collectie.Add(ext, true);
                        }

                        boolean.TweedeElement = collectie;
                    }

                    resultaatExtrusies.Add(boolean);
                }


                //Oude extrusie verwijderen
                if (extrusie.Parent is DhGePrimitivesCollection)
                {
                    DhGePrimitivesCollection collectie = extrusie.Parent as DhGePrimitivesCollection;
                    //De extrusie uit de collectie halen
                    for (int i = 0; i < collectie.Count; i++)
                    {
                        if (collectie[i] == extrusie)
                        {
                            collectie.RemoveAt(i);
                            break;
                        }
                    }

                    //De nieuwe extrusies toevoegen
                    foreach (var ext in resultaatExtrusies)
                    {
                        collectie.Add(ext, true);
                    }

                }
                else //De collectie is er nog niet, maken en toevoegen
                {

                    var operation = extrusie.Parent as DhGeBooleanOperation;

                    var collectie = new DhGePrimitivesCollection();
                    //De nieuwe extrusies toevoegen
                    foreach (var ext in resultaatExtrusies)
                    {
                        collectie.Add(ext, true);
                    }


                    if (operation != null && operation.EersteElement == extrusie)
                    {
                        operation.EersteElement = collectie;
                    }
                    else if (operation != null)
                    {
                        operation.TweedeElement = collectie;
                    }
                }


            }


            if (vlak == null)
            {
                return model;
            }
            //Het polygoon om de balken doorheen af te zaagen
            DhGeExtrudedPolygon schaarPolygon = new DhGeExtrudedPolygon(new DhGePolygoon(new[] { new DhGePunt(-300, -300, 0), new DhGePunt(300, -300, 0), new DhGePunt(300, 300, 0), new DhGePunt(-300, 300, 0) }), 600, vlak.NaarGlobaal);
            schaarPolygon.SketchPlane = vlak.NaarGlobaal;

            DhGe3DModel reactie = new DhGe3DModel();
            foreach (DhGeMassiefElement massief in model.AsEnumerable().OfType<DhGeMassiefElement>().ToList())
            {
                var element = new DhGeMassiefElement(massief, massief.AfbeeldInfo);
                // HoogteInfo is cleared because the new Vorm already contains the cut.
                element.HoogteInfo = null;
                element.Vorm = new DhGePrimitivesCollection();
                (element.Vorm as DhGePrimitivesCollection).Add(new DhGeBooleanOperation(massief.Vorm, schaarPolygon, DhGeBooleanOperationType.difference), true);
                reactie.Add(element);
            }

            return reactie;


        }

        /// <summary>
        /// Probeert de geometrie 1 of meer 2D lijnvormige of vormvaste plaatsingen schuin af te zagen als het 2.5D standaarden heeft.
        /// </summary>
        /// <param name="geometrie"></param>
        /// <param name="vlak"></param>
        public static void SchuinAf2D5(DhGe3DModel geometrie, DhGeBasisVlakPlat vlak)
        {
            var ongeveerGelijk = new Func<double, double, bool>((a, b) => Math.Abs(a - b) < DhGePunt.PuntTolerantie);
            DhGe3DModel model = new DhGe3DModel(geometrie.ModelType);

            //Voorlopig alleen opties met 1 plaatsing:

            var lijnPlaatsing = geometrie.AsEnumerable().OfType<DhGe2DLijnvormigePlaatsing>().FirstOrDefault();
            // Only the first line placement is trimmed and the method returns; a surface placement
            // in the same model is then left alone.
            if (lijnPlaatsing != null)
            {
                lijnPlaatsing.KapAf(vlak);
                return;
            }

            //Aan 2DVlakvormige plaatsingen moeten we een aantal extra voorwaarden stellen, omdat (1) veelal een plaatsingsposities 
            //met schaalniveaus worden ingesteld en (2) de vorm van al die posities niet helemaal in elkaar hoeft over te lopen
            //Als laatste vergt ook het herdefinieren van de plaatsingsafhankelijke elementen voldoende efficientie, 
            //Dit legt dus natuurlijk een extra voorwaarde op de standaarden
            var vlakPlaatsing = geometrie.AsEnumerable().OfType<DhGe2DVormvastePlaatsing>().FirstOrDefault();
            if (vlakPlaatsing == null)
            {
                return;
            }

            double hoogte = vlakPlaatsing.HoogteInfo.ElementHoogte;
            // The Parent cast assumes the model hangs under a DhGeGeometrie; if not, the lookup
            // throws.
            var definitie = (geometrie.Parent as DhGeGeometrie).ModelDefinities[vlakPlaatsing.Code];

            var afhankelijkeFormaten = definitie.Elementen.AsEnumerable().OfType<DhGe2DVlakvormigePlaatsing>().Where(plaatsing =>
            {
                var blok = new DhGe3DModel(geometrie.ModelType);
                plaatsing.PlaatsAfhankelijkeElementen(blok);
                var extrusie = blok.AsEnumerable().OfType<DhGe3DExtrusie>().FirstOrDefault();
                if (extrusie == null)
                {
                    return false;
                }

                DhGePolygoon buitenkant = extrusie.Basis.Buitenkant;
                if (buitenkant.Count != 4)
                {
                    return false;
                }

                //We checken dat in ieder polypunt één coordinaat gelijk blijft en de andere verschilt, afwisselend vanuit het vorige punt
                List<DhGePunt> punten = buitenkant.PolylijnPunten.AsEnumerable().ToList();
                // Checks each side after the first: it must change exactly one coordinate, and not
                // the same one as the side before. The first pair uses exact ==, the rest use the
                // tolerance. Only punten 2 and 3 are checked against their previous point, so the
                // side closing the shape back to punt 0 is never checked.
                bool vorigeXGelijk = punten[0].x == punten[1].x;
                bool vorigeYGelijk = punten[0].y == punten[1].y;
                bool rechthoekig = true;
                for (int index = 2; index < punten.Count; index++)
                {
                    bool xGelijk = ongeveerGelijk(punten[index].x, punten[index - 1].x);
                    bool yGelijk = ongeveerGelijk(punten[index].y, punten[index - 1].y);
                    if (xGelijk == yGelijk || xGelijk == vorigeXGelijk || yGelijk == vorigeYGelijk)
                    {
                        rechthoekig = false;
                        break;
                    }

                    vorigeXGelijk = xGelijk;
                    vorigeYGelijk = yGelijk;
                }

                return rechthoekig;
            }).ToList().Select(plaatsing =>
            {
                // Het schaalniveau
                for (int index = 0; index < plaatsing.SchaalSet.Count; index++)
                {
                    if (plaatsing.SchaalSet[index])
                    {
                        return new { plaatsing, index };
                    }
                }

                // 16 is used when no level is set; with Min it only wins if no placement has a
                // level set.
                return new { plaatsing, index = 16 };
            });

            if (!afhankelijkeFormaten.Any())
            {
                return;
            }

            // Only placements on the lowest set scale level become line positions, and each one is
            // set visible on that level only.
            var minimumSchaalNiveau = afhankelijkeFormaten.Min(t => t.index);
            var resultaat = afhankelijkeFormaten.Where(t => t.index == minimumSchaalNiveau).Select(t => t.plaatsing).SelectMany(plaatsing =>
            {
                var blok = new DhGe3DModel(geometrie.ModelType);
                plaatsing.PlaatsAfhankelijkeElementen(blok);
                return blok.AsEnumerable().OfType<DhGe3DExtrusie>().Select(extrusie => new { extrusie.Basis.Buitenkant, extrusie.StijlObjectId, plaatsing });
            }).ToList();


            //Als we hier zijn, hebben we vlakvormigen plaatsingen die allemaal passen binnen de afhankelijk formaten.
            //Maak hieruit een tweede definitie

            var lijnDefinitie = new DhGe2DLijnvormigeDefinitie { Code = (definitie.Code.Substring(0, 7) + "I"), HeeftHoekoplossingen = true, Inkortbaar = true };

            //Voegt alle posities toe aan de nieuwe definitie en maakt een nieuwe plaatsing aan
            foreach (var t in resultaat)
            {

                //Het punt linksonder...
                DhGePunt links = t.Buitenkant.PolylijnPunten[0];

                // Uses points 0 and 2 of the outline for the y range. Example: corners
                // (10,0),(40,0),(40,25),(10,25) give the range 0 to 25 and the point (0, 0, -10).
                DhGe2DOffsetPlaatsing p = new DhGe2DOffsetPlaatsing(t.plaatsing.Code, links.y, t.Buitenkant.PolylijnPunten[2].y, t.StijlObjectId);
                p.Punt = new DhGePunt(0, links.y, -links.x);
                p.SchaalSet = new DhGeSchaalSet();
                p.SchaalSet[minimumSchaalNiveau] = true;

                p.Code = (geometrie.Parent as DhGeGeometrie).ModelDefinities[t.plaatsing.Code].Code;
                p.HoogteInfo = new DhGeHoogteInfo();
                lijnDefinitie.Add(p);
            }

            (geometrie.Parent as DhGeGeometrie).ModelDefinities.Add(lijnDefinitie);

            // Line runs from the placement point along PlaatsRichting for the element height, so
            // trimming by vlak happens along that length.
            DhGe2DLijnvormigePlaatsing nieuwePlaatsing = new DhGe2DLijnvormigePlaatsing(lijnDefinitie.Code, new DhGePolylijn(new[] { vlakPlaatsing.Punt, vlakPlaatsing.Punt + (DhGePunt)(vlakPlaatsing.PlaatsRichting * hoogte) }));
            nieuwePlaatsing.KapAf(vlak);
            // The old surface placement is removed only after the new line placement is trimmed,
            // so the model never holds both.
            geometrie.Remove(vlakPlaatsing.ObjectId);
            geometrie.Add(nieuwePlaatsing);
        }

        public static DhGe3DModel Schuinaf(DhGe3DModel geometrie, DhGeBasisVlakPlat vlak1, DhGeBasisVlakPlat vlak2)
        {
            // Cuts first with vlak1, then the result with vlak2; a null plane only splits the
            // profiles.
            return SchuinAf(SchuinAf(geometrie, vlak1), vlak2);
        }

        public static DhGe3DModel VoegSamen(List<DhGe3DModel> geometrie)
        {
            DhGe3DModel reactie = new DhGe3DModel(DhGe3DModelType.ModelType3D);

            //De sleutel bestaat uit de object viewer info van de schaalSet en het materiaal.
            var dict = new Dictionary<KeyValuePair<string, Guid>, DhGeMassiefElement>();
            
            //Alle massiefelementen in het model overlopen.

            foreach (DhGe3DModel model in geometrie)
            {
                for (int i = 0; i < model.Count; i++)
                {
                    if (!(model[i] is DhGeMassiefElement element))
                    {
                        continue;
                    }
                    // Solids with the same scale set info and the same material are united into
                    // one element.
                    KeyValuePair<string, Guid> key = new KeyValuePair<string, Guid>(element.SchaalSet.BoomViewerInfo, element.MateriaalId.Id);

                    if (!dict.ContainsKey(key))
                    {
                        // The first solid of a key supplies the copied properties; later ones only
                        // add their shape.
                        dict[key] = new DhGeMassiefElement(element, element.AfbeeldInfo) { Vorm = new DhGePrimitivesCollection() ,HoogteInfo = null};
                    }
                    ((DhGePrimitivesCollection)dict[key].Vorm).Add(element.Vorm, true);
                }
            }

            foreach (var element in dict.Values)
            {
                var bool1 = new DhGeBooleanOperation(element.Vorm, null, DhGeBooleanOperationType.union);
                DhGePrimitivesCollection primitivesCollection = new DhGePrimitivesCollection();
                primitivesCollection.Add(bool1, true);
                element.Vorm = primitivesCollection;
                reactie.Add(element);

            }

            return reactie;
        }

        public static DhGe3DModel ZaagAf(DhGe3DModel bron, List<DhGe3DModel> afTeZagen)
        {
            //Verzamel alle geometrie die niet moet worden afgezaagd
            DhGe3DModel reactie = new DhGe3DModel();

            reactie.AddRange(bron.Where(ele => !(ele is DhGeMassiefElement)));

            var resultaten = new List<DhGeMassiefElement>();
            // Each solid gets one new solid per group of scale levels with identical cutters. A
            // visible level with no cutters still gets a Verschil operation with an empty second
            // element.
            foreach (DhGeMassiefElement massiefTeAfTeZagen in bron.Where(ele => ele is DhGeMassiefElement))
            {
                //Loop over alle schaalniveaus waarop het geometrie zichtbaar is.
                Dictionary<int, List<DhGeRDFEngineConcept>> dict = new Dictionary<int, List<DhGeRDFEngineConcept>>();

                // Only the levels where the solid is visible become keys; a level missing here
                // never receives cutters.
                for (int i = 0; i < DhGeSchaalSet.MaxAantal; i++)
                {
                    if (massiefTeAfTeZagen.SchaalSet[i])
                    {
                        dict.Add(i, new List<DhGeRDFEngineConcept>());
                    }
                }

                foreach (DhGeMassiefElement massiefAfTeZagen in afTeZagen.SelectMany(model => model.Where(ele => ele is DhGeMassiefElement)))
                {
                    // Skips cutters that share no scale level with the solid, so they never enter
                    // any level's list.
                    if (massiefTeAfTeZagen.SchaalSet.And(massiefAfTeZagen.SchaalSet).AllFalse)
                    {
                        continue;
                    }

                    //O man toch...
                    for (int j = 0; j < dict.Count; j++)
                    {
                        var schaalSet = massiefAfTeZagen.SchaalSet;
                        var item = dict.ElementAt(j);
                        // A cutter's primitives are added only to the levels that both solids
                        // share. Vorm is cast to DhGePrimitivesCollection, so the loop expects
                        // that type there.
                        if (schaalSet[item.Key])
                        {
                            foreach (DhGeRDFEngineConcept element in massiefAfTeZagen.Vorm as DhGePrimitivesCollection)
                            {
                                item = dict.ElementAt(j);
                                item.Value.Add(element);
                            }

                        }

                    }
                }

                //Het nieuwe gecreeerde massiefelement
                while(dict.Count > 0)
                {
                    var afTeZagenVormen = new DhGePrimitivesCollection();
                    KeyValuePair<int, List<DhGeRDFEngineConcept>> item = dict.ElementAt(0);
                    var lijst = item.Value;
                    foreach (DhGeRDFEngineConcept primitief in lijst)
                    {
                        DhGeRDFEngineConcept copy = primitief.Copy() as DhGeRDFEngineConcept;
                        // Parent's Transformatie is folded in now: the copy still refers to the
                        // original parent, and once it is placed in a new collection that
                        // transform would otherwise be lost.
                        copy.Transformatie *= (primitief.Parent as DhGeRDFEngineConcept).Transformatie; //Het noodzakelijk deze te bepalen en niet te laten bepalen, omdat de referenties naar de parent naar de originele er in is opgenomen.
                        if (copy is DhGeExtrudedPolygon)
                        {
                            (copy as DhGeExtrudedPolygon).SketchPlane *= (primitief.Parent as DhGeRDFEngineConcept).Transformatie; //Het noodzakelijk deze te bepalen en niet te laten bepalen, omdat de referenties naar de parent naar de originele er in is opgenomen.    
                        }
                        
                        afTeZagenVormen.Add(copy,false); //Wordt nooit gekopieerd, reeds gekopieerd.
                    }

                    var nieuwMassief = new DhGeMassiefElement(massiefTeAfTeZagen, true);

                    nieuwMassief.Vorm = new DhGeBooleanOperation((massiefTeAfTeZagen.Vorm as DhGeRDFEngineConcept).Copy() as DhGeRDFEngineConcept, afTeZagenVormen, DhGeBooleanOperationType.difference); //Opgeteld wordt gedaan op het niveau van het onderliggende primitief. Hierdoor is het mogelijk dat de vorm is opgebouwd uit 1 primitief (waardoor de collectie wegvalt) of uit een operatie (waardoor de collectie blijft bestaan).
                    nieuwMassief.SchaalSet = new DhGeSchaalSet(false);
                    nieuwMassief.SchaalSet[dict.ElementAt(0).Key] = true;

                    // Walks backwards down to index 1, so removing a matched scale level does not
                    // shift entries still to be visited; entry 0 is the current group and is
                    // removed after the loop.
                    for (var i = dict.Count - 1; i > 0; i--) 
                    {
                        var items = dict.ElementAt(i);
                        var niveauLijst = items.Value;
                        
                        //alleen de schaalniveau's laten aansluiten die exact dezelfde geometrie bevatten
                        if (lijst.Count == niveauLijst.Count &&
                            !lijst.Except(niveauLijst).Any())
                        {
                            nieuwMassief.SchaalSet[items.Key] = true;
                            dict.Remove(items.Key);
                        }
                    }

                    // Looked up again by position, not with item.Key; this is still the same first
                    // entry, because the loop above never removes index 0.
                    dict.Remove(dict.ElementAt(0).Key);

                    reactie.Add(nieuwMassief);
                } 

            }
                
            

           

            return reactie;
        }

    }
}
