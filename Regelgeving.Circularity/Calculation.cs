/*
 * Computes a circularity report for one building in the instance model and returns it both as a
 * Results object and as a JSON string. CalculateCircularityScore picks the building, refreshes its
 * window geometry, gathers storey, construction and installation parts through FindObjects, and
 * turns each part into a TheObject with products, weights, indicator values and a portal link.
 * Objects with a nonzero OCIt are sorted into seven TheSystem buckets by layer number. Each bucket
 * computes its own figures, and the building totals are weighted averages over the buckets.
 * BuildingModel must be set before any method here runs; the room-group helpers and the two
 * connection score lookups work apart from the main calculation.
 */
using System;
using System.Collections.Generic;
using LorsaLin;
using DorviNo;
using DhGebouwModel;
using DhGebouwModel.Grid;
using DhObject;
using GalreLin;
using TelroRix;
using Newtonsoft.Json;
using Regelgeving.Common;
using Regelgeving.CommonData;
using DhGeometrie;
using Common.Logging;
using System.Linq;
using DhShortWUID;

namespace Regelgeving.Circularity
{
    /// <summary>
    /// Holds the model and building id that the calculation reads; BuildingId is written back when
    /// the calculation has to find the building itself.
    /// </summary>
    public class Calculation
    {
        public Calculation()
        {
        }

        /// <summary>
        /// Must be assigned before CalculateCircularityScore, GetRoomIds or GetRoomNames, since
        /// each of them reads instances through it.
        /// </summary>
        public DhInstantiesModel BuildingModel { get; set; }
        /// <summary>
        /// When left as Guid.Empty, CalculateCircularityScore searches the dwellings for a building
        /// and stores the match here, so a later call reuses it without searching again.
        /// </summary>
        public Guid BuildingId { get; set; }

        /// <summary>
        /// Cut-off for disassembly potential: an object or product whose DP is at or above this
        /// value goes to the reusable list. Being a public static field, a change applies to every
        /// later calculation in the process.
        /// </summary>
        public static double DISASSEMBLY_THRESHOLD = 60; // DP

        /// <summary>
        /// Runs the whole calculation in one pass: gather parts, map each to a TheObject, bucket by
        /// layer, then aggregate. All three dictionaries are keyed by instance id and filled with
        /// Add, which throws ArgumentException when the same id is added twice.
        /// </summary>
        public Results CalculateCircularityScore()
        {
            // Runs before any BrandLayer.getLayer call below, which reads the layer from the NLSfB
            // property string.
            BrandLayer.loadCSV();
            string[] installationLayers = new[]{"IFCFLOWTREATMENTDEVICE"};
            
            // Objects with a nonzero OCIt; only these feed the layer buckets, NrObjects and the
            // weight and shadow cost totals.
            Dictionary<Guid, TheObject> objectDictionary = new Dictionary<Guid, TheObject>();
            // Objects whose OCIt is 0; they are returned in Results.NonMapped and left out of
            // every total.
            Dictionary<Guid, TheObject> nonMapped = new Dictionary<Guid, TheObject>();
            // Values are either TheObject or TheProduct, hence the object type; keys are the
            // instance id of the part or of the product.
            Dictionary<Guid, object> reusableParts = new Dictionary<Guid, object>();

            // Summed only from building parts whose soort is one of the two floor kinds, then
            // rounded to two decimals into Results.FloorArea.
            double floorArea = 0;
            if (this.BuildingId == Guid.Empty)  //Pak het bouwwerk uit het Dwelling met huisnummer 51
            {
                // Lists every instance of the building type, then looks one level down for the
                // Bouwwerk sub-instances of each.
                DhBasisGuidLijst lijst = new DhBasisGuidLijst();
                lijst.Add(DeelObjectIds.GebouwType);
                DhBasisGuidLijst dwellings = BuildingModel.GeefAlleInstanties(lijst);
                for (int i = 0; i < dwellings.Count; i++)
                {
                    DhBasisGuidLijst listBouwwerken = BuildingModel.GeefSubInstantieInstanties(dwellings[i], DhDbKlasseEnum.Bouwwerk);
                    // Only a dwelling with exactly one Bouwwerk is considered; a dwelling with
                    // none or several is skipped.
                    if (listBouwwerken.Count == 1)
                    {
                        DhInstantie homeAddress = BuildingModel.GeefInstantie(listBouwwerken[0]);
                        // The null-conditional and the as cast make a null value or a non-string
                        // value compare unequal instead of throwing. The loop does not stop at a
                        // match, so with several matching dwellings the last one wins.
                        if (homeAddress.Items["huisnummer"]?.Waarde as string == "51")
                        {
                            BuildingId = listBouwwerken[0];
                            this.BuildingId = listBouwwerken[0];
                        }
                    }
                }
            }
            // If no dwelling matched, BuildingId is still Guid.Empty here and is passed to
            // GeefInstantie as is.
            DhInstantie building = BuildingModel.GeefInstantie(this.BuildingId);      
            // Runs before FindObjects and before any area is measured, so the later steps read
            // window instances after VerzekerKozijnVanGeometrie has run on them.
            UpdateWindowGeometries(building);
           
            var links = building.GeefDeelObjecten(DhDbKlasseEnum.Koppeling);
            var finder = new FindObjects();
            // Supplies the building-level constructions, the storeys and the installations that
            // the loops below flatten into one list of parts.
            var objects = finder.FindCircularityObjects(building);
           
            // Add the objects from each individual floor, construction and space to a list
            List<BuildingObject> buildingparts = new List<BuildingObject>();
            
            // Starts with the building-level constructions; the storey loop appends each storey's
            // own constructions, so the construction loop covers both.
            List<BuildingConstruction> constructions = new List<BuildingConstruction>();
            constructions.AddRange(objects.Constructions);

            List<BuildingStorey> storeys = new List<BuildingStorey>(objects.Storeys);
            
            // Each storey stamps its own area on every object it holds before they are flattened,
            // because the Bouwdeel branch below copies buildingPart.Area into theObject.area.
            foreach (var storey in storeys)
            {
                constructions.AddRange(storey.ConstructionsInternal);
                double Area = CalculateArea(storey);
                storey.ObjectsInternal.ForEach(i => i.Area = Area);
                buildingparts.AddRange(storey.ObjectsInternal);

            }

            
            
            // Every object in a construction, whether building-level or storey-level, gets that
            // construction's net area in m².
            foreach (var construction in constructions)
            {
                double Area = CalculateArea(construction);
                construction.ObjectsInternal.ForEach(i => i.Area = Area);
                buildingparts.AddRange(construction.ObjectsInternal);

            }

            // Installations are added last and this method gives them no area.
            buildingparts.AddRange(objects.Installations);

            // Add the objects of each floor, construction and space as BuildingObject to the list

            foreach (var buildingPart in buildingparts)
            {
                // Each part is read back from the model by id, so a part id that FindObjects
                // returned more than once reaches the dictionaries twice.
                var objectId = buildingPart.ObjectId;
                DhInstantie instance = BuildingModel.GeefInstantie(objectId);
                
                // Instances carrying the AansluitingKozijn sub-object are skipped entirely: they
                // produce no TheObject and count in no total.
                if (!instance.GeefDeelObjectIds().Contains(ODSO.AansluitingKozijn))
                {
                    // The WUID string identifies the instance in the portal link built next.
                    var wuid = instance.WriteWuidString();

                    string bcblink = "https://building-portal.example/?WUID=" + wuid;
                    // A link longer than 1500 characters is replaced by one built from a shortened
                    // WUID returned by the short-id service, using the /s/ path. Exceptions from
                    // that service call are not caught here and end the calculation.
                    if ((bcblink).Length > 1500)
                    {
                        wuid = new ServiceWrapper(60, "https://shortid-service.example/WUIDService.svc").GeefShortWUID(wuid).ShortWUID;
                        bcblink = "https://building-portal.example/s/" + wuid;
                    }

                    // Built for every instance that was not skipped; an instance whose TypeNaam is
                    // neither Bouwdeel nor Onderdeel gets only naam, bcblink and an empty product
                    // list before being routed by its OCIt.
                    TheObject theObject = new TheObject
                    {
                        naam = BuildingModel.GeefInstantieNaam(objectId),
                        bcblink = bcblink,
                        products = new List<TheProduct>()
                    };

                    // Building parts: indicator values are rounded to two decimals, and the weight
                    // comes from the MRPI string or from area times weight per m².
                    if (instance.TypeNaam == "Bouwdeel")
                    {
                        // extract extra MRPI attributes from the mrpi string of the floor/construction/space
                        var mrpiAttributes = ExtractMRPIAttributes(Analysis.ReadPropertyString(BuildingModel, objectId, PropertyIds.BuildingPartMRPI, ""));
                        var weight2Area = Analysis.ReadPropertyDouble(BuildingModel, objectId,
                            PropertyIds.BuildingPartWeightPerM2, 0, true);
                        theObject.soort = BuildingModel.GeefBouwdeelDeelObjectNaam(objectId, DhDbKlasseEnum.BDSO);
                        theObject.layer = BrandLayer.getLayer(Analysis.ReadPropertyString(BuildingModel,
                            objectId, PropertyIds.BuildingPartNLSfB, ""));
                        // Area is copied only when a weight per m² is known; otherwise
                        // theObject.area is not assigned here and the area-based weight, shadow
                        // cost and product weights below use whatever value it holds.
                        if (weight2Area > 0)
                        {
                            theObject.area = buildingPart.Area;
                        }

                        theObject.OCIt = Math.Round(Analysis.ReadPropertyDouble(BuildingModel,
                            objectId, PropertyIds.BuildingPartOCIt, 0, true), 2);
                        theObject.OCIp = Math.Round(Analysis.ReadPropertyDouble(BuildingModel,
                            objectId,
                            PropertyIds.BuildingPartOCIp, 0,
                            true), 2);
                        theObject.DP = Math.Round(
                            Analysis.ReadPropertyDouble(BuildingModel,
                                objectId, PropertyIds.BuildingPartDP, 0,
                                true), 2);

                        // With a Schaduwkosten entry in the MRPI string, the value is multiplied
                        // by the area when the area is positive and taken as is otherwise; without
                        // the entry it is 0. Example: Schaduwkosten 1.5 and area 20 give 30.
                        theObject.schaduwkosten =
                            mrpiAttributes.ContainsKey("Schaduwkosten")
                                ? theObject.area > 0
                                    ? Math.Round(mrpiAttributes["Schaduwkosten"] * theObject.area, 2)
                                    : theObject.schaduwkosten = mrpiAttributes["Schaduwkosten"]
                                : 0;

                        // An MRPI Weight entry wins over the computed weight; otherwise an area of
                        // 20 m² at 35 kg per m² gives 700. This total later sets binnendeur
                        // product weights and the leftover weight for frame and roof parts.
                        theObject.totaalGewicht =
                            Math.Round(
                                mrpiAttributes.ContainsKey("Weight")
                                    ? mrpiAttributes["Weight"]
                                    : theObject.area * weight2Area, 2);

                        if (theObject.soort == "verdiepingsvloer" || theObject.soort == "begane grondvloer")
                        //sum of areas of the floors
                        {
                            floorArea += theObject.area;
                        }

                        // If the object meets the disassembly level threshold add it to the list of reusable parts/products
                        if (theObject.OCIt != 0 && theObject.DP >= DISASSEMBLY_THRESHOLD)
                        {
                            // A part that passes here is listed as a whole; the product loop below
                            // then adds none of its products to the reusable list.
                            reusableParts.Add(objectId, theObject);
                        }

                        // Calculate total weight of products
                        double totalWeightProducts = 0;

                        // Add the products in each space, construction or floor as TheProduct to the products list of each TheObject
                        var productIds = BuildingModel.GeefBouwdeelOnderdelen(objectId);
                        // Products without a nonzero MCI are dropped in this loop; only the kept
                        // ones add to totalWeightProducts, which the frame and roof step after the
                        // loop subtracts from the part weight.
                        foreach (var id in productIds)
                        {
                            if (!BuildingModel.GeefInstantieDeelObjectNaam(id, DhDbKlasseEnum.ODSO).Equals("geen"))
                            // only 'onderdelen' with a 'onderdeelsoort' are regarded as products
                            {
                                // MCI, PCI and DP of a product are stored unrounded, unlike the
                                // part values above.
                                TheProduct theProduct = new TheProduct
                                {
                                    naam = BuildingModel.GeefInstantieNaam(id),
                                    soort = BuildingModel.GeefInstantieDeelObjectNaam(id,
                                        DhDbKlasseEnum.ODSO),
                                    MCI = Analysis.ReadPropertyDouble(BuildingModel, id, PropertyIds.SubPartMCI, 0, true),
                                    PCI = Analysis.ReadPropertyDouble(BuildingModel, id, PropertyIds.SubPartPCI, 0, true),
                                    DP = Analysis.ReadPropertyDouble(BuildingModel, id, PropertyIds.SubPartDP, 0, true),
                                };
                                // Window frame parts weigh each product by the part's glazing
                                // area; every other part uses theObject.area. Example: 12 kg per
                                // m² times 1.8 m² of glazing gives 21.6.
                                if (BuildingModel.GeefInstantie(objectId).GeefDeelObjectIds().Contains(BDSO.Raamkozijn))
                                {
                                    theProduct.gewicht =
                                        Math.Round(Analysis.ReadPropertyDouble(BuildingModel, id, PropertyIds.SubPartWeightPerM2,0, true) 
                                                   * Analysis.ReadPropertyDouble(BuildingModel, objectId, PropertyIds.BuildingPartAreaGlazing, 0, true), 2);
                                }
                                else
                                {
                                    theProduct.gewicht =
                                        Math.Round(Analysis.ReadPropertyDouble(BuildingModel, id, PropertyIds.SubPartWeightPerM2, 0, true) 
                                                   * theObject.area, 2);

                                }
                                // A zero result, from a missing weight per m² or a zero area,
                                // falls back to the product's weight per piece.
                                if (theProduct.gewicht == 0)
                                {
                                    theProduct.gewicht = Analysis.ReadPropertyDouble(BuildingModel, id, PropertyIds.SubPartWeightPerPiece, 0, true);
                                }
                                // The four flow shares are read unrounded from the product's own
                                // properties, with 0 when a value is missing.
                                theProduct.inputRecycled = Analysis.ReadPropertyDouble(BuildingModel, id, PropertyIds.SubPartBronGerecycled, 0,
                                    true);
                                theProduct.inputReused = Analysis.ReadPropertyDouble(BuildingModel, id, PropertyIds.SubPartBronHergebruiken, 0,
                                    true);
                                theProduct.outputRecycled = Analysis.ReadPropertyDouble(BuildingModel, id, PropertyIds.SubPartAfvalGerecycled,
                                    0, true);
                                theProduct.outputReused = Analysis.ReadPropertyDouble(BuildingModel, id, PropertyIds.SubPartAfvalHergebruiken,
                                    0, true);

                                // A product whose name contains binnendeur gets 90% of the part's
                                // total weight, replacing every weight set above; a 40 kg part
                                // gives 36 kg. The match is case-sensitive.
                                if (theProduct.naam.Contains("binnendeur"))
                                {
                                    theProduct.gewicht = theObject.totaalGewicht * 0.9;
                                }


                                // Reuses the part's wuid variable; the same 1500-character
                                // shortening applies to each product link.
                                wuid = BuildingModel.GeefInstantie(id).WriteWuidString();
                                theProduct.bcblink = "https://building-portal.example/?WUID=" + wuid;
                                if ((theProduct.bcblink).Length > 1500)
                                {
                                    wuid = new ServiceWrapper(60, "https://shortid-service.example/WUIDService.svc").GeefShortWUID(wuid).ShortWUID;
                                    theProduct.bcblink = "https://building-portal.example/s/" + wuid;
                                }

                                // A product with MCI 0 is not listed, not weighed into
                                // totalWeightProducts and never reusable.
                                if (theProduct.MCI != 0)
                                //Each product that has a MCI is (part of) a circular urban mine
                                {
                                    theObject.products.Add(theProduct);

                                    totalWeightProducts += theProduct.gewicht;
                                    
                                    // If the object meets the disassembly level threshold add it to the list of reusable parts/products
                                    if (theProduct.DP >= DISASSEMBLY_THRESHOLD)
                                    {
                                        // Product entries are added only while the part id is not
                                        // a key in the reusable list, so a reusable part does not
                                        // also list its products.
                                        if(!reusableParts.ContainsKey(objectId))
                                            reusableParts.Add(id, theProduct);
                                    }
                                }
                            
                            }
                        }

                        // Assign the weight for unweighted products 
                        if (instance.GeefDeelObjectIds().Contains(BDSO.Raamkozijn)
                            || instance.GeefDeelObjectIds().Contains(BDSO.Deurkozijn)
                            || instance.GeefDeelObjectIds().Contains(BDSO.HellendDak)
                            || instance.GeefDeelObjectIds().Contains(BDSO.BinnendeurkozijnInmetsel))
                        {
                            // Leftover weight is the part weight minus the weights of its listed
                            // products, and each listed product still weighing 0 receives all of
                            // it. Example: part 100 kg with products of 30 kg and 0 kg gives the
                            // second product 70 kg.
                            double dweight = theObject.totaalGewicht - totalWeightProducts;
                            foreach (TheProduct prod in theObject.products)
                            {
                                if (prod.gewicht == 0)
                                {
                                    prod.gewicht = dweight;
                                }
                            }
                    
                        }
                    }

                    // Add each 'onderdeel' that meets the layer criterium as TheObject to the objectDictionary along with the products that it may contain
                    else if (instance.TypeNaam == "Onderdeel")
                    {
                        // Single components: values are taken unrounded, and the shadow cost is
                        // fixed at 0.
                        theObject.soort = BuildingModel.GeefInstantieDeelObjectNaam(objectId,
                            DhDbKlasseEnum.ODSO);
                        theObject.layer = BrandLayer.getLayer(
                            Analysis.ReadPropertyString(BuildingModel, objectId,
                                PropertyIds.SubPartNLSfB, ""));
                        theObject.OCIp = Analysis.ReadPropertyDouble(BuildingModel, objectId,
                            PropertyIds.SubPartPCI, 0, true);
                        theObject.OCIt = Analysis.ReadPropertyDouble(BuildingModel, objectId,
                            PropertyIds.SubPartMCI, 0, true);
                        theObject.DP = Analysis.ReadPropertyDouble(BuildingModel, objectId, PropertyIds.SubPartDP,
                            0, true);
                        theObject.schaduwkosten = 0;
                        double weightPerPiece = Analysis.ReadPropertyDouble(BuildingModel, objectId,
                            PropertyIds.SubPartWeightPerPiece, 0, true);
                        double weightPerM2 = Analysis.ReadPropertyDouble(BuildingModel, objectId,
                            PropertyIds.SubPartWeightPerM2, 0, true);
                        // The larger of weight per m² and weight per piece is used as the weight,
                        // with no area applied; values 12 and 8 give 12.
                        theObject.totaalGewicht = Math.Max(weightPerM2, weightPerPiece);

                        // The component is listed as its own single product, carrying the same
                        // name, weight and four flow shares.
                        TheProduct theProduct = new TheProduct
                        {
                            naam = theObject.naam,
                            gewicht = theObject.totaalGewicht,
                            inputRecycled = Analysis.ReadPropertyDouble(BuildingModel, objectId,
                                PropertyIds.SubPartBronGerecycled, 0, true),
                            inputReused = Analysis.ReadPropertyDouble(BuildingModel, objectId,
                                PropertyIds.SubPartBronHergebruiken, 0, true),
                            outputRecycled = Analysis.ReadPropertyDouble(BuildingModel, objectId,
                                PropertyIds.SubPartAfvalGerecycled, 0, true),
                            outputReused = Analysis.ReadPropertyDouble(BuildingModel, objectId,
                                PropertyIds.SubPartAfvalHergebruiken, 0, true)
                        };
                        theObject.products.Add(theProduct);

                        // Same rule as for building parts: a nonzero OCIt and a DP at or above the
                        // threshold make the component reusable.
                        if (theObject.OCIt != 0 && theObject.DP >= DISASSEMBLY_THRESHOLD)
                        {
                            reusableParts.Add(objectId, theObject);
                        }
                    }

                    // Add the object to the appropriate collection 'objectDictionary' or 'nonMapped' 
                    if (theObject.OCIt == 0)
                    {
                        // Objects with an OCIt of 0 are reported but left out of NrObjects, the
                        // layer buckets and every total.
                        nonMapped.Add(objectId, theObject);
                    }
                    else
                    {
                        objectDictionary.Add(objectId, theObject);
                    }
                }

                
                


            }

            // Calculate the circularity of each layer and sum the total weight, shadow cost and overall disassembly potential of the dwelling
            TheSystem system1 = new TheSystem(1), system2 = new TheSystem(2), system3 = new TheSystem(3),
                system4 = new TheSystem(4), system5 = new TheSystem(5), system6 = new TheSystem(6), system0 = new TheSystem(0);

            // Both totals are summed over objectDictionary only, so objects in nonMapped add
            // nothing to them.
            var totalWeight = 0.0;
            var totalShadowCost = 0.0;
            
            Results calc = new Results();
            // Counts only objects with a nonzero OCIt.
            calc.NrObjects = objectDictionary.Count;
            calc.FloorArea = Math.Round(floorArea, 2);

            foreach (var item in objectDictionary.Values)
            {
                totalWeight += item.totaalGewicht;
                totalShadowCost += item.schaduwkosten;

                item.calculateProductsDP();

                // Layers 1 to 6 go to their matching system; any other layer value goes to
                // system0.
                switch (item.layer)
                {
                    case 1:
                        system1.objects.Add(item);
                        break;
                    case 2:
                        system2.objects.Add(item);
                        break;
                    case 3:
                        system3.objects.Add(item);
                        break;
                    case 4:
                        system4.objects.Add(item);
                        break;
                    case 5:
                        system5.objects.Add(item);
                        break;
                    case 6:
                        system6.objects.Add(item);
                        break;
                    default:
                        system0.objects.Add(item);
                        break;
                }
            }

            // Each system is calculated only after all objects have been bucketed, and the
            // aggregates below read the DP, totaal, totaalGewicht, share and score values this
            // call leaves on each system.
            system1.calculateCirculariteit();
            system2.calculateCirculariteit();
            system3.calculateCirculariteit();
            system4.calculateCirculariteit();
            system5.calculateCirculariteit();
            system6.calculateCirculariteit();
            system0.calculateCirculariteit();

            // Assign BCI scores to the final results
            calc.Site = system1;
            calc.Structure = system2;
            calc.Skin = system3;
            calc.Services = system4;
            calc.SpacePlan = system5;
            calc.Stuff = system6;
            calc.Other = system0;

            calc.Schaduwkosten = Math.Round(totalShadowCost, 2);
            calc.TotalWeight = Math.Round(totalWeight, 2);
            // Overall DP is the average of the system DPs weighted by each system's totaal.
            // Example: DP 80 with totaal 2 and DP 50 with totaal 1 give 70.
            calc.OverallDP = Math.Round((system1.DP * system1.totaal + system2.DP * system2.totaal +
                                  system3.DP * system3.totaal +
                                  system4.DP * system4.totaal + system5.DP * system5.totaal +
                                  system6.DP * system6.totaal + system0.DP * system0.totaal) /
                                 (system1.totaal + system2.totaal + system3.totaal + system4.totaal + system5.totaal +
                                  system6.totaal + system0.totaal), 2);
            // The input and output shares and the overall scores are averages of the system values
            // weighted by each system's totaalGewicht. Example: 30% over 100 kg and 60% over 50 kg
            // give 40%.
            calc.InputRecycled = Math.Round((system1.totalInputRecycled * system1.totaalGewicht +
                                       system2.totalInputRecycled * system2.totaalGewicht +
                                       system3.totalInputRecycled * system3.totaalGewicht +
                                       system4.totalInputRecycled * system4.totaalGewicht +
                                       system5.totalInputRecycled * system5.totaalGewicht +
                                       system6.totalInputRecycled * system6.totaalGewicht +
                                       system0.totalInputRecycled * system0.totaalGewicht) /
                                      (system1.totaalGewicht + system2.totaalGewicht + system3.totaalGewicht +
                                       system4.totaalGewicht + system5.totaalGewicht + system6.totaalGewicht +
                                       system0.totaalGewicht), 2);
            calc.InputReused = Math.Round((system1.totalInputReuse * system1.totaalGewicht +
                                     system2.totalInputReuse * system2.totaalGewicht +
                                     system3.totalInputReuse * system3.totaalGewicht +
                                     system4.totalInputReuse * system4.totaalGewicht +
                                     system5.totalInputReuse * system5.totaalGewicht +
                                     system6.totalInputReuse * system6.totaalGewicht +
                                     system0.totalInputReuse * system0.totaalGewicht) /
                                    (system1.totaalGewicht + system2.totaalGewicht + system3.totaalGewicht +
                                     system4.totaalGewicht + system5.totaalGewicht + system6.totaalGewicht +
                                     system0.totaalGewicht), 2);
            // Virgin input is what remains of 100 after the recycled and reused shares; 40 and 25
            // leave 35.
            calc.InputVirgin = Math.Round(100 - calc.InputRecycled - calc.InputReused, 2);
            calc.OutputRecycled = Math.Round((system1.totalOutputRecycled * system1.totaalGewicht +
                                        system2.totalOutputRecycled * system2.totaalGewicht +
                                        system3.totalOutputRecycled * system3.totaalGewicht +
                                        system4.totalOutputRecycled * system4.totaalGewicht +
                                        system5.totalOutputRecycled * system5.totaalGewicht +
                                        system6.totalOutputRecycled * system6.totaalGewicht +
                                        system0.totalOutputRecycled * system0.totaalGewicht) /
                                       (system1.totaalGewicht + system2.totaalGewicht + system3.totaalGewicht +
                                        system4.totaalGewicht + system5.totaalGewicht + system6.totaalGewicht +
                                        system0.totaalGewicht), 2);
            // Same weighting by totaalGewicht, applied to each system's reused output share.
            calc.OutputReused = Math.Round((system1.totalOutputReuse * system1.totaalGewicht +
                                      system2.totalOutputReuse * system2.totaalGewicht +
                                      system3.totalOutputReuse * system3.totaalGewicht +
                                      system4.totalOutputReuse * system4.totaalGewicht +
                                      system5.totalOutputReuse * system5.totaalGewicht +
                                      system6.totalOutputReuse * system6.totaalGewicht +
                                      system0.totalOutputReuse * system0.totaalGewicht) /
                                     (system1.totaalGewicht + system2.totaalGewicht + system3.totaalGewicht +
                                      system4.totaalGewicht + system5.totaalGewicht + system6.totaalGewicht +
                                      system0.totaalGewicht), 2);
            // Landfill is what remains of 100 after the reused and recycled output shares.
            calc.OutputLandfill = Math.Round(100 - calc.OutputReused - calc.OutputRecycled, 2);

            // Overall MCI weights each system's MCI by its totaalGewicht.
            calc.OverallMCI = Math.Round((system1.MCI * system1.totaalGewicht + system2.MCI * system2.totaalGewicht +
                                    system3.MCI * system3.totaalGewicht +
                                    system4.MCI * system4.totaalGewicht + system5.MCI * system5.totaalGewicht +
                                    system6.MCI * system6.totaalGewicht + system0.MCI * system0.totaalGewicht) /
                                   (system1.totaalGewicht + system2.totaalGewicht + system3.totaalGewicht +
                                    system4.totaalGewicht + system5.totaalGewicht + system6.totaalGewicht +
                                    system0.totaalGewicht), 2);
            // BCI weights each system's SCI by its totaalGewicht, in the same way as the overall
            // MCI.
            calc.BCI = Math.Round((system1.SCI * system1.totaalGewicht + system2.SCI * system2.totaalGewicht +
                              system3.SCI * system3.totaalGewicht +
                              system4.SCI * system4.totaalGewicht + system5.SCI * system5.totaalGewicht +
                              system6.SCI * system6.totaalGewicht + system0.SCI * system0.totaalGewicht) /
                             (system1.totaalGewicht + system2.totaalGewicht + system3.totaalGewicht +
                              system4.totaalGewicht + system5.totaalGewicht + system6.totaalGewicht +
                              system0.totaalGewicht), 2);

            // Add TheObject's that do not belong to any layer and the TheObject/TheProducts that may be reused to the final results
            calc.NonMapped.AddRange(nonMapped.Values);
            // Holds a mix of TheObject and TheProduct values, in the order the dictionary yields
            // them.
            calc.Reusable.AddRange(reusableParts.Values);

            // Serialize the results to a JSON string and assign it to the JsonOutput property
            string strOutput;

            // The JSON is produced before JsonOutput is assigned, so it does not contain its own
            // text.
            strOutput = JsonConvert.SerializeObject(calc);
            calc.JsonOutput = strOutput;
            return calc;
        }

        /// <summary>
        /// Walks every facade, follows each opening to its filling and each filling to its window,
        /// drops openings without a filling or a window, and calls VerzekerKozijnVanGeometrie on
        /// each remaining window instance. The window list is built in full before any call runs.
        /// </summary>
        private static void UpdateWindowGeometries(DhInstantie dwelling)
        {
            foreach (var wall in dwelling.Typed<IBuilding>().Facades())
            {
                foreach (var window in wall.Openings().ToList()
                             .Select(o => o.Filling()).Where(f => f != null)
                             .Select(f => f.Window()).Where(f => f != null).Select(f => f.Instance).ToList())
                {
                    DhKozijn.VerzekerKozijnVanGeometrie(window);
                }
            }
        }

        /// <summary>
        /// Parses semicolon-separated key:value pairs after removing all spaces. Empty entries and
        /// entries without a colon are skipped, a value that does not parse becomes 0 with the
        /// current culture, only the text between the first and second colon is read, and a key
        /// repeated in the string makes Add throw. Example: Weight:120;Schaduwkosten:2.5 gives
        /// Weight 120 and Schaduwkosten 2.5 when the culture uses a dot.
        /// </summary>
        private Dictionary<string, double> ExtractMRPIAttributes(string mrpi)
        {
            var attributes = new Dictionary<string, double>();

            foreach (string attribute in mrpi.Replace(" ", string.Empty).Split(';'))
            {
                if (attribute != "")
                {
                    string[] attKeyValue = attribute.Split(':');
                    if (attKeyValue.Length > 1)
                    {
                        Double.TryParse(attKeyValue[1], out double val);
                        attributes.Add(attKeyValue[0], val);
                    }
                }
            }

            return attributes;
        }
        private double CalculateArea(BuildingConstruction bc)// this calculates the Area of a building part
        // in case of spaces/storeys we take the area of the roof constructions
        {
            // The net area is the construction's world surface minus the surfaces of its openings,
            // divided by 1000 twice and rounded to two decimals. Example: 12,000,000 minus
            // 2,000,000 gives 10.00.
            DhInstantie dhInstantie = BuildingModel.GeefInstantie(bc.ObjectId);
            List<DhInstantie> openings = dhInstantie.Typed<IConstruction>().Openings()
                .Select(opening => opening.Instance).ToList();
            double area =
                Math.Round(
                    (ConstructionGeometry.GetWorldSurface(dhInstantie).Oppervlakte() -
                     openings.Select(opening => ConstructionGeometry.GetWorldSurface(opening).Oppervlakte()).Sum()) /
                    1000 / 1000, 2);
            return area;
        }

        public DhBasisGuidLijst GetRoomIds(Guid RoomGroupId)
        // Get all the Ids of the roooms within a room group, using recursion over nested room groups
        {
            // The group's own rooms come first, then the rooms of each subgroup in depth-first
            // order.
            DhBasisGuidLijst IDs = new DhBasisGuidLijst();

            IDs.AddRange(BuildingModel.GeefRuimtegroepRuimtes(RoomGroupId));
            foreach (var B in BuildingModel.GeefRuimtegroepSubRuimtegroepen(RoomGroupId))
            {
                IDs.AddRange(GetRoomIds(B));
            }

            return IDs;
        }

        /// <summary>
        /// Adds one label per room group, the given group first and then its subgroups depth-first,
        /// to the caller's list, which is also returned. Only room group names are added; the rooms
        /// themselves are not listed.
        /// </summary>
        public List<string> GetRoomNames(Guid RoomGroupId, List<string> theList)
            // Get all the names of the roooms within a room group, using recursion over nested room groups
        {
            string room = "";
            // A name lookup that throws is ignored, so that group's label is just the prefix with
            // an empty name.
            try
            {
                room = BuildingModel.GeefInstantieNaam(RoomGroupId);
            }
            catch (Exception e)
            {
            }

            theList.Add("room group: " + room);
            foreach (var B in BuildingModel.GeefRuimtegroepSubRuimtegroepen(RoomGroupId))
            {
                GetRoomNames(B, theList);
            }

            return theList;
        }

        /// <summary>
        /// Maps a connection type text to a score from 0.1 to 1. Matching is exact and
        /// case-sensitive, and any unlisted or null text falls to the default score of 0.1.
        /// </summary>
        public double GetConnectionTypeScore(string bevestingType)
        {
            double score = 0;
            switch (bevestingType) //highest = 1 lowest = 0
            {
                case "Accessoire externe aansluiting of verbindingssysteem":
                {
                    score = 1;
                    break;
                }
                case "Directe verbinding met extra bevestigingsmiddelen":
                {
                    score = 0.8;
                    break;
                }
                case "Directe integrale verbinding met inzetstukken(pin)":
                {
                    score = 0.6;
                    break;
                }
                case "Directe integrale verbinding":
                {
                    score = 0.5;
                    break;
                }
                case "Accessoire interne verbinding":
                {
                    score = 0.4;
                    break;
                }
                case "Gevulde zachte chemische verbinding":
                {
                    score = 0.2;
                    break;
                }
                case "Gevulde harde chemische verbinding":
                {
                    score = 0.1;
                    break;
                }
                case "directe chemische verbinding":
                {
                    score = 0.1;
                    break;
                }
                default:
                    score = 0.1;
                    break;
            }

            return score;
        }

        /// <summary>
        /// Maps an accessibility text to a score from 0.1 to 1 in the same way: an exact,
        /// case-sensitive match, with 0.1 for onbereikbaar and for any unlisted or null text.
        /// </summary>
        public double GetConnectionAccessibilityScore(string bevestingType)
        {
            double score = 0;
            switch (bevestingType)
            {
                case "bereikbaar":
                {
                    score = 1;
                    break;
                }
                case "bereikbaar met hulp":
                {
                    score = 0.8;
                    break;
                }
                case "bereikbaar met hulp en herstelbare schade":
                {
                    score = 0.6;
                    break;
                }
                case "bereikbaar met hulp en schade":
                {
                    score = 0.4;
                    break;
                }
                case "onbereikbaar":
                {
                    score = 0.1;
                    break;
                }
                default:
                    score = 0.1;
                    break;
            }

            return score;
        }
    }
}
