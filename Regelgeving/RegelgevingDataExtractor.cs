/*
 * Answers questions about a building model (DhInstantiesModel) for rule checks. It reads property
 * values with unit conversion, walks the hierarchy of space groups, rooms, constructions,
 * bouwdelen and onderdelen, and classifies instances by the descriptive deel-object strings
 * (soort, type, pattern, kenmerk) the model returns for them. Most classifiers follow one pattern:
 * check the instance class (RU, RUG, BD, OD and others), fetch the strings, then pass them to a
 * private predicate that compares lowercased text. Traversal methods combine these predicates to
 * filter id lists, and the BepaalSysteemIds methods resolve an installation system into generator,
 * distribution and emission parts. The class holds only constant relation names and keeps no state
 * between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CYMELIA;
using DhGeometrie;
using DhGebouwModel;
using Regelgeving;
using DhObject;
using LorsaLin;
using DorviNo;
using GalreLin;
using DhGebouwModel.Grid;
using DhBerichtenService;

namespace Regelgeving
{
    /// <summary>
    /// Definitie generieke extractie methoden
    /// </summary>
    public static class RegelgevingDataExtractor
    {
        #region PRIVATE CONSTANTS

        /// <summary>
        /// These strings are relation names as they appear in the model. HeeftRelatie matches them
        /// with List.Contains, which is exact and case-sensitive, so any change in case, comma or
        /// spacing means the relation is no longer found and the dependent lookups silently return
        /// Guid.Empty. The plain opwekker pair is used for ordinary systems, and the hybrid set
        /// below is used instead once IsHybrideSysteem has recognised the system.
        /// </summary>
        private const string cRelatieOpwekkerPreferent = "opwekkingstoestel, preferent";
        private const string cRelatieOpwekkerNietPreferent = "additioneel toestel";
        /// <summary>
        /// Three of the hybrid names (preferent verwarmen, additioneel verwarmen and preferent
        /// tapwater) must all be present, each with at least one sub-instance, before
        /// IsHybrideSysteem treats a klimaatsysteem as hybrid. The koelen name below is only used
        /// to fetch a cooling generator and is not part of that test.
        /// </summary>
        private const string cRelatieHybrideOpwekkerPreferent = "opwekkingstoestel preferent, verwarmen";
        private const string cRelatieHybrideOpwekkerNietPreferent = "additioneel toestel, verwarmen";
        private const string cRelatieHybrideOpwekkerTapwater = "opwekkingstoestel preferent, tapwater";
        private const string cRelatieHybrideOpwekkerKoeling = "opwekkingstoestel preferent, koelen";
        /// <summary>
        /// The generic afgifte and distributie names serve systems that are not klimaatsystemen.
        /// Klimaatsystemen keep these parts under the per-purpose variants that follow, and the
        /// BepaalSysteemIds methods pick between the two sets with IsKlimaatsysteem.
        /// </summary>
        private const string cRelatieAfgifte = "afgiftesysteem";
        private const string cRelatieAfgifteVerwarming = "afgiftesysteem verwarming";
        private const string cRelatieAfgifteTapwater = "afgiftesysteem warmtapwater";
        private const string cRelatieAfgifteKoeling = "afgiftesysteem koeling";
        private const string cRelatieDistributie = "distributiesysteem";
        private const string cRelatieDistributieVerwarming = "distributiesysteem verwarming";
        private const string cRelatieDistributieTapwater = "distributiesysteem warmtapwater";
        private const string cRelatieDistributieKoeling = "distributiesysteem koeling";
        /// <summary>
        /// Besides serving as a relation name, this string is compared with the lowercased soort of
        /// an onderdeel in both IsDistributiesysteemVentilatie and
        /// IsDistributiesysteemRookgasafvoer. It must therefore stay fully lowercase, or neither
        /// test can ever hold.
        /// </summary>
        private const string cRelatieDistributieVentilatie = "distributiesysteem ventilatie";
        /// <summary>
        /// This string also has two roles. It is the relation name that BepaalCirculatiePompIds
        /// reads pumps from, and it is the substring that IsHoofdcirculatiepomp and
        /// IsAanvullendeCirculatiepomp look for in the lowercased opbouw of a pump.
        /// </summary>
        private const string cRelatieCirculatiepomp = "circulatiepomp";
        private const string cRelatieZonneEnergieSysteem = "zonne-energiesysteem";

        #endregion

        #region PUBLIC METHODS

        /// <summary>
        /// Haal veilig een waarde op van de gevraagde eigenschap
        /// </summary>
        public static Boolean GeefVeiligeEigenschapwaarde(DhInstantiesModel gebouwmodel, Guid ObjectId,
            string Eigenschap, out string Waarde, RegelgevingValidatie Opmerkingen = null)
        {
            // Returns true only when the model yields a non-null string. The last two arguments in
            // the call below are the same two flags that GeefAfstandInMeter passes as DefaultMag
            // and ForfaitairMag, so default and forfaitair values are both accepted here. On
            // failure Waarde is the empty string and, when Opmerkingen is given, one Fout item
            // naming the property and the object is appended.
            Boolean result = false;
            Waarde = "";

            string ruweWaarde = gebouwmodel.GeefInstantieEigenschapWaarde<string>(ObjectId, Eigenschap, null, true, true);

            if (ruweWaarde != null)
            {
                Waarde = ruweWaarde;
                result = true;
            }
            else
            {
                // Passing null for Opmerkingen makes the lookup silent. Many callers in this class
                // do that and rely only on the return value, so a missing property there leaves no
                // trace in the validation report.
                if (Opmerkingen != null)
                {
                    RegelgevingValidatieItem Opmerking = new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout,
                        "Object heeft geen " + Eigenschap,
                        "Algemeen", "Eigenschap", ObjectId);
                    Opmerkingen.Items.Add(Opmerking);
                }
            }

            return result;
        }

        /// <summary>
        /// Haal veilig een waarde op van de gevraagde eigenschap
        /// </summary>
        public static Boolean GeefVeiligeEigenschapwaarde(DhInstantiesModel gebouwmodel, Guid ObjectId,
            string Eigenschap, out double Waarde, RegelgevingValidatie Opmerkingen = null)
        {
            // Same contract as the string overload, but a missing value arrives as a null double?.
            // On failure Waarde is 0, which callers can only tell apart from a stored zero through
            // the return value.
            Boolean result = false;
            Waarde = 0;

            double? ruweWaarde = gebouwmodel.GeefInstantieEigenschapWaarde<double?>(ObjectId, Eigenschap, null, true, true);
            
            if(ruweWaarde.HasValue)
            {
                Waarde = (double)ruweWaarde;
                result = true;
            }
            else
            {
                if (Opmerkingen != null)
                {
                    // The double overload words its message differently from the other overloads.
                    // It says the value cannot be determined rather than that the object lacks the
                    // property, because a property can exist and still have no value.
                    RegelgevingValidatieItem Opmerking = new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout,
                        "De waarde van eigenschap '" + Eigenschap + "' kan niet bepaald worden",
                        "Algemeen", "Eigenschap", ObjectId);
                    Opmerkingen.Items.Add(Opmerking);
                }
            }

            return result;
        }

        /// <summary>
        /// Haal veilig een waarde op van de gevraagde eigenschap
        /// </summary>
        public static Boolean GeefVeiligeEigenschapwaarde(DhInstantiesModel gebouwmodel, Guid ObjectId,
            string Eigenschap, out int Waarde, RegelgevingValidatie Opmerkingen = null)
        {
            // Integer variant. On failure Waarde is 0, and the Fout item uses the same 'Object
            // heeft geen' message as the string and Boolean overloads.
            Boolean result = false;
            Waarde = 0;

            int? ruweWaarde = gebouwmodel.GeefInstantieEigenschapWaarde<int?>(ObjectId, Eigenschap, null, true, true);

            if (ruweWaarde.HasValue)
            {
                Waarde = ruweWaarde.Value;
                result = true;
            }
            else
            {
                if (Opmerkingen != null)
                {
                    RegelgevingValidatieItem Opmerking = new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout,
                        "Object heeft geen " + Eigenschap,
                        "Algemeen", "Eigenschap", ObjectId);
                    Opmerkingen.Items.Add(Opmerking);
                }
            }

            return result;
        }

        /// <summary>
        /// Haal veilig een waarde op van de gevraagde eigenschap
        /// </summary>
        public static Boolean GeefVeiligeEigenschapwaarde(DhInstantiesModel gebouwmodel, Guid ObjectId,
            string Eigenschap, out Boolean Waarde, RegelgevingValidatie Opmerkingen = null)
        {
            // Waarde is forced to false before the lookup. Any value a caller assigns to its
            // variable before the call is therefore overwritten, and a missing property always
            // reads as false, never as the caller's intended default. Several callers in this
            // class initialise to true and are affected by this.
            Boolean result = false;
            Waarde = false;

            Boolean? ruweWaarde = gebouwmodel.GeefInstantieEigenschapWaarde<Boolean?>(ObjectId, Eigenschap, null, true, true);

            if (ruweWaarde.HasValue)
            {
                Waarde = (Boolean)ruweWaarde;
                result = true;
            }
            else
            {
                if (Opmerkingen != null)
                {
                    RegelgevingValidatieItem Opmerking = new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout,
                        "Object heeft geen " + Eigenschap,
                        "Algemeen", "Eigenschap", ObjectId);
                    Opmerkingen.Items.Add(Opmerking);
                }
            }

            return result;
        }

        /// <summary>
        /// Haal veilig een waarde op van de gevraagde eigenschap
        /// </summary>
        public static Boolean GeefVeiligeEigenschapwaarde(DhInstantiesModel gebouwmodel,
            Guid ObjectId, Guid ItemId, out string Waarde, RegelgevingValidatie Opmerkingen)
        {
            // Identifies the property by item id instead of by name. Opmerkingen has no default in
            // this overload and must be passed explicitly, although null is still allowed. The
            // failure message shows the id through Guid.ToString.
            Boolean result = false;
            Waarde = "";

            string ruweWaarde = gebouwmodel.GeefInstantieEigenschapWaarde<string>(ObjectId, ItemId, null, true, true);

            if (ruweWaarde != null)
            {
                Waarde = ruweWaarde;
                result = true;
            }
            else
            {
                if (Opmerkingen != null)
                {
                    RegelgevingValidatieItem Opmerking = new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout,
                        "Eigenschap " + ItemId.ToString() + " niet gevonden",
                        "Algemeen", "Eigenschap", ObjectId);
                    Opmerkingen.Items.Add(Opmerking);
                }
            }

            return result;
        }


        /// <summary>
        /// Haal veilig een waarde op van de gevraagde eigenschap
        /// </summary>
        public static Boolean GeefVeiligeEigenschapwaarde(DhInstantiesModel gebouwmodel,
            Guid ObjectId, Guid ItemId, out double Waarde, RegelgevingValidatie Opmerkingen)
        {
            // Double variant keyed by item id. On failure Waarde is 0, and the message again names
            // the id rather than a property name.
            Boolean result = false;
            Waarde = 0;

            double? ruweWaarde = gebouwmodel.GeefInstantieEigenschapWaarde<double?>(ObjectId, ItemId, null, true, true);

            if (ruweWaarde.HasValue)
            {
                Waarde = (double)ruweWaarde;
                result = true;
            }
            else
            {
                if (Opmerkingen != null)
                {
                    RegelgevingValidatieItem Opmerking = new RegelgevingValidatieItem(ValidatieResultaatEnum.Fout,
                        "Eigenschap " + ItemId.ToString() + " niet gevonden",
                        "Algemeen", "Eigenschap", ObjectId);
                    Opmerkingen.Items.Add(Opmerking);
                }
            }

            return result;
        }

        /// <summary>
        /// Haal de naam van het object op.
        /// Heeft het object een eigenschap 'naam', dan wordt die waarde geretourneerd,
        /// anders de naam van de instantie uit het gebouwmodel.
        /// </summary>
        public static string GeefInstantieNaam(DhInstantiesModel gebouwmodel, Guid InstantieId)
        {
            // A 'naam' property takes precedence. When it is missing, the string overload resets
            // result to the empty string and the model's own instance name replaces it. No
            // Opmerkingen are passed, so an absent name property is never reported.
            string result = string.Empty;

            if (!RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(gebouwmodel, InstantieId, "naam", out result, null))
            {
                result = gebouwmodel.GeefInstantieNaam(InstantieId);
            }

            return result;
        }

        /// <summary>
        /// Haal de lengte van een element in meter uit een element
        /// </summary>
        public static Boolean GeefLengteInMeter(DhInstantiesModel gebouwmodel, Guid ObjectId, out double Lengte,
            RegelgevingValidatie Opmerkingen = null)
        {
            // Lengths always come from the property 'lengte', with both default and forfaitair
            // values allowed. Only 'mm' and 'm' units lead to a true result.
            return GeefAfstandInMeter(gebouwmodel, ObjectId, "lengte", true, true, out Lengte, Opmerkingen);
        }

        /// <summary>
        /// Haal de afstand van een element in meter uit een element
        /// </summary>
        public static Boolean GeefAfstandInMeter(DhInstantiesModel gebouwmodel, Guid ObjectId, string Eigenschap, out double Lengte,
            RegelgevingValidatie Opmerkingen = null)
        {
            // Shorthand that allows default and forfaitair values. Use the six-argument overload
            // to forbid them, as BepaalVentilatieCapaciteit does.
            return GeefAfstandInMeter(gebouwmodel, ObjectId, Eigenschap, true, true, out Lengte, Opmerkingen);
        }

        /// <summary>
        /// Haal de afstand van een element in meter uit een element
        /// </summary>
        public static Boolean GeefAfstandInMeter(DhInstantiesModel gebouwmodel, Guid ObjectId, string Eigenschap,
            Boolean ForfaitairMag, Boolean DefaultMag, out double Lengte, RegelgevingValidatie Opmerkingen)
        {
            // The property item is fetched first because its 'Eenheid' info decides the
            // conversion. Without the item the method returns false with Lengte 0, and the value
            // itself is then never read.
            Boolean result = false;
            Lengte = 0;

            DhItem eigenschap = gebouwmodel.GeefInstantieEigenschap(ObjectId, Eigenschap);
            if (eigenschap != null)
            {
                double? ruweWaarde = gebouwmodel.GeefInstantieEigenschapWaarde<double?>(ObjectId, Eigenschap, null, DefaultMag, ForfaitairMag);

                if (ruweWaarde.HasValue)
                {
                    Lengte = System.Convert.ToDouble(DhWaarde.WaardeToString(eItemWaardeType.DhDouble, ruweWaarde));
                    string eenheid = eigenschap.GeefInfo("Eenheid");
                    // Example: 2400 with Eenheid 'mm' becomes 2.4 and the method returns true.
                    // With Eenheid 'm' the 2400 is kept as it is.
                    if (eenheid == "mm")
                    {
                        Lengte = Lengte / 1000;
                    }

                    // Only 'mm' and 'm' count as success. For any other unit, or no unit, Lengte
                    // keeps the unconverted number but the result is false, so callers must check
                    // the return value before using Lengte.
                    if (eenheid == "mm" || eenheid == "m")
                    {
                        result = true;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Haal het vermogen van een element in Watt uit een element
        /// </summary>
        public static Boolean GeefVermogenInWatt(DhInstantiesModel gebouwmodel, Guid ObjectId, string Eigenschap, out double Vermogen,
            RegelgevingValidatie Opmerkingen = null)
        {
            // Mirrors GeefAfstandInMeter for power. The property item supplies the unit, default
            // and forfaitair values are allowed, and Vermogen stays 0 when either the item or its
            // value is missing.
            Boolean result = false;
            Vermogen = 0;

            DhItem eigenschap = gebouwmodel.GeefInstantieEigenschap(ObjectId, Eigenschap);
            if (eigenschap != null)
            {
                double? ruweWaarde = gebouwmodel.GeefInstantieEigenschapWaarde<double?>(ObjectId, Eigenschap, null, true, true);

                if (ruweWaarde.HasValue)
                {
                    Vermogen = System.Convert.ToDouble(DhWaarde.WaardeToString(eItemWaardeType.DhDouble, ruweWaarde));
                    string eenheid = eigenschap.GeefInfo("Eenheid");
                    // Example: 3.5 with Eenheid 'kW' becomes 3500 W. A value in 'W' is kept as is.
                    if (eenheid == "kW")
                    {
                        Vermogen = Vermogen*1000;
                    }

                    // Only 'kW' and 'W' count as success. Any other unit leaves the raw number in
                    // Vermogen together with a false result.
                    if (eenheid == "kW" || eenheid == "W")
                    {
                        result = true;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Haal een rendement van een element op (retourneert een waarde tussen 0 en 1)
        /// </summary>
        public static Boolean GeefRendement(DhInstantiesModel gebouwmodel, Guid ObjectId, string Eigenschap, out double Rendement,
            RegelgevingValidatie Opmerkingen = null)
        {
            // Unlike the length and power readers, any unit is accepted. The value is returned as
            // stored, and only a '%' unit is scaled.
            Boolean result = false;
            Rendement = 0;

            DhItem eigenschap = gebouwmodel.GeefInstantieEigenschap(ObjectId, Eigenschap);
            if (eigenschap != null)
            {
                double? ruweWaarde = gebouwmodel.GeefInstantieEigenschapWaarde<double?>(ObjectId, Eigenschap, null, true, true);

                if (ruweWaarde.HasValue)
                {
                    Rendement = (double) ruweWaarde;
                    // Example: 92 with Eenheid '%' gives 0.92. A stored 0.92 without a unit is
                    // returned unchanged, so whether the result lies in the 0..1 range depends on
                    // how the property is stored.
                    if (eigenschap.GeefInfo("Eenheid") == "%")
                    {
                        Rendement = Rendement/100;
                    }

                    // Success only means that a value exists. No range check is made, so 150 with
                    // no unit is returned as 150 with true.
                    result = true;
                }
            }

            return result;
        }

        public static Boolean GeefBouwbesluitOppervlakte(DhInstantiesModel gebouwmodel, Guid InstantieId, out double Oppervlakte,
            RegelgevingValidatie Opmerkingen = null)
        {
            // Rooms (RU) and space groups (RUG) only read the stored 'bouwbesluit oppervlakte'.
            // Constructions (CON) try stored values first and then fall back to geometry. Any
            // other instance type returns false with Oppervlakte 0.
            Oppervlakte = 0;
            Boolean result = false;

            switch (gebouwmodel.GeefInstantieType(InstantieId))
            {
                case DhDbKlasseEnum.RU:
                case DhDbKlasseEnum.RUG:
                    result = RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(gebouwmodel, InstantieId, "bouwbesluit oppervlakte", out Oppervlakte, Opmerkingen);
                    break;
                case DhDbKlasseEnum.CON:
                    result = RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(gebouwmodel, InstantieId, "bouwbesluit oppervlakte", out Oppervlakte, Opmerkingen);
                    // Falls back to the generic 'oppervlakte' property. When Opmerkingen is given,
                    // each failed lookup appends its own Fout item, and those items stay even if a
                    // later fallback succeeds.
                    if (!result)
                    {
                        result = RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(gebouwmodel, InstantieId, "oppervlakte", out Oppervlakte, Opmerkingen);
                    }

                    if (!result)
                    {
                        // Geometry is only computed in a Stramien model, where
                        // ConstructionGeometry can give the construction's world surface. In other
                        // model types a construction without stored area returns false.
                        if (gebouwmodel.ModelType == InstantiesModelType.Stramien)
                        {
                            DhInstantie instantie = gebouwmodel.GeefInstantie(InstantieId);

                            DhGeOppervlak opp = ConstructionGeometry.GetWorldSurface(instantie);

                            // Every opening of the construction is added to the surface's Gaten,
                            // using the outer boundary (GlobaleBuitenkant) of the opening's own
                            // world surface, before the area is taken.
                            foreach (ITypedInstance<IOpeningConstruction> gat in instantie.Typed<IConstruction>().Openings())
                            {
                                opp.Gaten.Add(new DhGePolygoon(ConstructionGeometry.GetWorldSurface(gat.Instance).GlobaleBuitenkant));
                            }

                            // Geometry is in mm², so dividing by 1000 twice gives m². Example: a
                            // wall of 3000 mm by 2500 mm without openings gives 7,500,000 mm²,
                            // which is 7.5 m². This branch always reports success.
                            Oppervlakte = opp.Oppervlakte()/1000/1000;//m2 ipv mm2
                            result = true;
                        }
                    }
                    break;
            }
   
            return result;
        }

        /// <summary>
        /// Bepaalt of het object de gevraagde relatie bevat
        /// </summary>
        public static Boolean HeeftRelatie(DhInstantiesModel gebouwmodel, Guid InstantieId, string RelatieNaam)
        {
            // Only checks that the relation name exists on the instance, using exact and
            // case-sensitive List.Contains. It does not check whether the relation holds any
            // instances; HeeftRelatieObject does that.
            List<string> relaties = gebouwmodel.GeefInstantieRelatieNamen(InstantieId);

            return relaties.Contains(RelatieNaam);
        }

        /// <summary>
        /// Bepaalt of het object de gevraagde relatie bevat en of hierin een object beschikbaar is
        /// </summary>
        public static Boolean HeeftRelatieObject(DhInstantiesModel gebouwmodel, Guid InstantieId, string RelatieNaam)
        {
            // Two conditions must hold: the relation name must exist, and its sub-instances,
            // queried with the default class value, must number at least one. A null list from the
            // model counts as none and gives false.
            List<string> relaties = gebouwmodel.GeefInstantieRelatieNamen(InstantieId);

            if (relaties.Contains(RelatieNaam))
            {
                DhBasisGuidLijst ids = gebouwmodel.GeefInstantieSubInstanties(InstantieId, default(DhDbKlasseEnum), RelatieNaam);

                if(ids != null)
                {
                    return ids.Count > 0;
                }
            }
            return false;
        }

        public static Boolean HeeftRelaties(DhInstantiesModel gebouwmodel, Guid InstantieId, List<string> Relaties)
        {
            // Starts true only if the instance has at least one relation. Each requested name must
            // then exist and hold at least one sub-instance, and all names must pass. With an
            // empty Relaties list the result just says whether the instance has any relations.
            // Example: relations A with two items and B with none, and request {A, B}: A passes, B
            // exists but is empty, so the result is false.
            List<string> relaties = gebouwmodel.GeefInstantieRelatieNamen(InstantieId);
            Boolean result = relaties.Count > 0;

            foreach(string s in Relaties)
            {
                Boolean subRelatie = relaties.Contains(s);
                if(subRelatie)
                {
                    // De sub-sub-relatie moet zijn bevraagd
                    DhBasisGuidLijst ids = gebouwmodel.GeefInstantieSubInstanties(InstantieId, default(DhDbKlasseEnum), s);

                    if(ids == null || ids.Count == 0)
                    {
                        result = false;
                    }
                }
    
                // Once false, the result cannot become true again, because it is combined with &=
                // and never reset. The loop still queries every remaining name, which costs one
                // model call per present name.
                result &= subRelatie;
            }
            return result;
        }

        /// <summary>
        /// Bepaalt of het object onderdelen bevat
        /// </summary>
        public static Boolean HeeftOnderdeel(DhInstantiesModel gebouwmodel, Guid BouwdeelId, string RelatieNaam)
        {
            // The empty list is the answer when the relation is missing or empty.
            // GeefBouwdeelOnderdelen is only called after HeeftRelatieObject has confirmed that
            // the relation holds something.
            DhBasisGuidLijst ids = new DhBasisGuidLijst();
            if (RegelgevingDataExtractor.HeeftRelatieObject(gebouwmodel, BouwdeelId, RelatieNaam))
            {
                ids = gebouwmodel.GeefBouwdeelOnderdelen(BouwdeelId, RelatieNaam);
            }
            return ids.Count > 0;
        }

        public static GebruiksfunctieEnum BepaalGebruiksfunctie(DhInstantiesModel gebouwmodel, Guid FunctieId)
        {
            string objectSoort;
            string objectSoortType;
            string objectPatroon;
            string objectKenmerk;

            // Only the soort and soort type of the space group drive the mapping to
            // GebruiksfunctieEnum. Pattern and kenmerk are fetched but not passed on.
            gebouwmodel.GeefRuimtegroepDeelObjecten(FunctieId, out objectSoort, out objectSoortType,
                out objectPatroon, out objectKenmerk);

            return Enumeratie.VanDigiHuisNaarGebruiksfunctie(objectSoort, objectSoortType);
        }

        public static Dictionary<string, Guid> GeefGebruikteInstantiesGebouw(DhInstantiesModel gebouwmodel, bool negeerDubbele)
        {
            // Finds the instances of the building type, and builds the name-to-id dictionary only
            // when there is exactly one. With no building or with several buildings the dictionary
            // is returned empty.
            DhBasisGuidLijst types = new DhBasisGuidLijst();
            types.Add(DeelObjectIds.GebouwType);
            DhBasisGuidLijst gebouwen = gebouwmodel.GeefAlleInstanties(types);

            Dictionary<string, Guid> instanties = new Dictionary<string, Guid>();
            if (gebouwen.Count == 1)
            {
                // negeerDubbele is passed through to MaakInstantieDictionary, together with two
                // fixed true flags whose meaning is defined by the model.
                gebouwmodel.MaakInstantieDictionary(gebouwen[0], ref instanties, negeerDubbele, true, true);
            }

            return instanties;
        }

        public static void VervangInstanties(DhInstantiesModel gebouwmodel, string OudeNaam, string NieuweNaam, bool negeerDubbele)
        {
            // OudeNaam is resolved in the dictionary of instances used by the single building, and
            // NieuweNaam in the model-wide name dictionary. Both lookups use the Dictionary
            // indexer, which throws KeyNotFoundException when a name is absent. That includes
            // OudeNaam whenever the model does not have exactly one building, since the first
            // dictionary is then empty.
            Dictionary<string, List<Guid>> instanties = gebouwmodel.MaakInstantieDictionary();
            Guid ouderwetsId = RegelgevingDataExtractor.GeefGebruikteInstantiesGebouw(gebouwmodel, negeerDubbele)[OudeNaam];
            List<Guid> moderneId = instanties[NieuweNaam];

            // The replacement only happens when the new name maps to exactly one instance. With
            // several candidates the model is left unchanged and no error is raised.
            if (moderneId.Count == 1)
            {
                gebouwmodel.VervangInstantie(ouderwetsId, moderneId[0]);
            }
        }


        /// <summary>
        /// Definitie method tbv berekenen gebruiksfuncties
        /// </summary>
        public static List<GebruiksfunctieEnum> GeefGebruikteFuncties(DhInstantiesModel gebouwmodel)
        {
            // Each Gebruiksfunctie instance is mapped to its enum value. Each enum value is kept
            // once, in the order it is first met, so two woonfuncties in one model give a single
            // entry.
            List<GebruiksfunctieEnum> result = new List<GebruiksfunctieEnum>();

            DhBasisGuidLijst types = new DhBasisGuidLijst();
            types.Add(DeelObjectIds.Gebruiksfunctie);
            DhBasisGuidLijst functies = gebouwmodel.GeefAlleInstanties(types);
            for (int i = 0; i < functies.Count; i++)
            {
                GebruiksfunctieEnum telfunctie = RegelgevingDataExtractor.BepaalGebruiksfunctie(gebouwmodel, functies[i]);
                if (!result.Contains(telfunctie))
                {
                    result.Add(telfunctie);
                }
            }
            return result;
        }

        /// <summary>
        /// Definitie method tbv berekenen gebruiksfuncties
        /// </summary>
        public static DhBasisGuidLijst GeefGebruiksfuncties(DhInstantiesModel gebouwmodel)
        {
            // Model-wide variant: it returns every instance of the Gebruiksfunctie type without
            // checking which building it belongs to. The empty list created first is replaced by
            // the model's result.
            DhBasisGuidLijst result = new DhBasisGuidLijst();

            DhBasisGuidLijst types = new DhBasisGuidLijst();
            types.Add(DeelObjectIds.Gebruiksfunctie);
            result = gebouwmodel.GeefAlleInstanties(types);
            return result;
        }

        /// <summary>
        /// Definitie method tbv berekenen gebruiksfuncties
        /// </summary>
        public static DhBasisGuidLijst GeefGebruiksfuncties(DhInstantiesModel gebouwmodel, Guid GebouwId)
        {
            DhBasisGuidLijst result = new DhBasisGuidLijst();

            // Walks exactly two levels below the building: first the sub-groups for which IsGBO
            // holds, then their sub-groups that are usage functions. Functions placed directly
            // under the building, or deeper than two levels, are not found.
            DhBasisGuidLijst rgids = gebouwmodel.GeefRuimtegroepSubRuimtegroepen(GebouwId);
            foreach (Guid rgid in rgids)
            {
                if (RegelgevingDataExtractor.IsGBO(gebouwmodel, rgid))
                {
                    DhBasisGuidLijst rgiveles = gebouwmodel.GeefRuimtegroepSubRuimtegroepen(rgid);
                    foreach (Guid rgive in rgiveles)
                    {
                        if (RegelgevingDataExtractor.IsGebruiksfunctie(gebouwmodel, rgive))
                        {
                            result.Add(rgive);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Definitie method voor het opzoeken van verblijfsgebieden bij een gebruiksfunctie
        /// </summary>
        public static DhBasisGuidLijst GeefVerblijfsgebieden(DhInstantiesModel gebouwmodel, Guid FunctieId)
        {
            DhBasisGuidLijst result = new DhBasisGuidLijst();

            // Looks only one level down. It keeps the direct sub-groups of the function that are
            // verblijfsgebieden, in model order.
            DhBasisGuidLijst rgids = gebouwmodel.GeefRuimtegroepSubRuimtegroepen(FunctieId);
            for (int i = 0; i < rgids.Count; i++)
            {
                if (RegelgevingDataExtractor.IsVerblijfsgebied(gebouwmodel, rgids[i]))
                {
                    result.Add(rgids[i]);
                }
            }
            return result;
        }

        public static DhBasisGuidLijst GeefGebieden(DhInstantiesModel gebouwmodel, Guid FunctieId)
        {
            DhBasisGuidLijst result = new DhBasisGuidLijst();

            DhBasisGuidLijst rgids = gebouwmodel.GeefRuimtegroepSubRuimtegroepen(FunctieId);
            for (int i = 0; i < rgids.Count; i++)
            {
                // Includes verblijfsgebieden, functiegebieden and restgebieden in the order they
                // appear among the direct sub-groups. A group matching several tests is still
                // added once, because the three conditions are combined with ||.
                if (RegelgevingDataExtractor.IsVerblijfsgebied(gebouwmodel, rgids[i]) ||
                    RegelgevingDataExtractor.IsFunctiegebied(gebouwmodel, rgids[i]) ||
                    RegelgevingDataExtractor.IsRestgebied(gebouwmodel, rgids[i]))
                {
                    result.Add(rgids[i]);
                }
            }
            return result;
        }

        /// <summary>
        /// Definitie method voor het opzoeken van verblijfsruimtes bij een verblijfsgebied
        /// </summary>
        public static DhBasisGuidLijst GeefVerblijfsruimtes(DhInstantiesModel gebouwmodel, Guid GebiedId)
        {
            DhBasisGuidLijst result = new DhBasisGuidLijst();

            // Takes the rooms held directly by the area group and keeps those that the CYMELIA
            // extractor recognises as verblijfsruimte.
            DhBasisGuidLijst ruids = gebouwmodel.GeefRuimtegroepRuimtes(GebiedId);
            for (int i = 0; i < ruids.Count; i++)
            {
                if (RegelgevingDataExtractor.IsVerblijfsruimte(gebouwmodel, ruids[i]))
                {
                    result.Add(ruids[i]);
                }
            }
            return result;
        }

        public static DhBasisGuidLijst GeefRekenzoneRuimtes(DhInstantiesModel gebouwmodel, Guid RekenzoneId)
        {
            DhBasisGuidLijst result = new DhBasisGuidLijst();

            // Descends three levels: the rekenzone's sub-groups, their sub-groups, and the rooms
            // of those. Rooms held directly by the rekenzone or by its first-level sub-groups are
            // not visited.
            DhBasisGuidLijst klimatiseringszones = gebouwmodel.GeefRuimtegroepSubRuimtegroepen(RekenzoneId);
            foreach (Guid zoneId in klimatiseringszones)
            {
                DhBasisGuidLijst rgids = gebouwmodel.GeefRuimtegroepSubRuimtegroepen(zoneId);
                foreach (Guid rgId in rgids)
                {
                    DhBasisGuidLijst ruids = gebouwmodel.GeefRuimtegroepRuimtes(rgId);
                    foreach (Guid ruId in ruids)
                    {
                        Boolean binnen = true;
                        Boolean verwarmd = true;

                        // The Boolean reader resets its out value to false when a property is
                        // missing, so the true initialisers above have no effect. A room with
                        // neither 'binnen' nor 'verwarmd' is treated as neither indoors nor
                        // heated.
                        RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(gebouwmodel, ruId, "binnen", out binnen, null);
                        RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(gebouwmodel, ruId, "verwarmd", out verwarmd, null);

                        // A room counts when it is indoors or heated and is not a crawl space.
                        // Example: binnen false with verwarmd true is included; a kruipruimte is
                        // excluded even when both flags are true.
                        if (
                            (binnen || verwarmd) &&
                            !RegelgevingDataExtractor.IsKruipruimte(gebouwmodel, ruId)
                            )
                        {
                            result.Add(ruId);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Definitie method tbv bepalen de relatie type
        /// </summary>
        public static BegrenzingTypeEnum BepaalBegrenzing(DhInstantiesModel gebouwmodel, Guid RuimteId, Guid ConstructieId)
        {
            // Classifies what lies on the other side of ConstructieId as seen from RuimteId, by
            // looking at the other rooms that share the construction. With one room or none the
            // answer stays Onbekend.
            BegrenzingTypeEnum result = BegrenzingTypeEnum.Onbekend;

            DhBasisGuidLijst ruids = gebouwmodel.GeefConstructieRuimtes(ConstructieId);

            if (ruids.Count > 1) // Er zijn relaties anders kan dit niet bepaald worden.
            {
                for (int i = 0; i < ruids.Count; i++)
                {
                    Guid gereedschapsId = ruids[i];
                    // Every room other than RuimteId is classified. The first classification sets
                    // the answer, and every later neighbour must confirm it under the rule applied
                    // further down.
                    if (gereedschapsId != RuimteId)
                    {
                        BegrenzingTypeEnum bt = BegrenzingTypeEnum.Onbekend;

                        // Order matters: the checks run from top to bottom and the first match
                        // wins. An aansluitend terrein or buitenruimte therefore counts as
                        // BuitenLucht, and the balkon test is only reached when none of the
                        // earlier kinds apply.
                        if (RegelgevingDataExtractor.IsAansluitendTerrein(gebouwmodel, gereedschapsId) ||
                            RegelgevingDataExtractor.IsBuitenLucht(gebouwmodel, gereedschapsId) ||
                            RegelgevingDataExtractor.IsBuitenruimte(gebouwmodel, gereedschapsId)
                            )
                        {
                            bt = BegrenzingTypeEnum.BuitenLucht;
                        }
                        else if (RegelgevingDataExtractor.IsBuitenBodem(gebouwmodel, gereedschapsId))
                        {
                            bt = BegrenzingTypeEnum.BuitenGrond;
                        }
                        else if (RegelgevingDataExtractor.IsBuitenWater(gebouwmodel, gereedschapsId))
                        {
                            bt = BegrenzingTypeEnum.BuitenWater;
                        }
                        else if (RegelgevingDataExtractor.IsKruipruimte(gebouwmodel, gereedschapsId))
                        {
                            bt = BegrenzingTypeEnum.Kruipruimte;
                        }
                        else if (RegelgevingDataExtractor.IsOnverwarmdeSerre(gebouwmodel, gereedschapsId))
                        {
                            bt = BegrenzingTypeEnum.AOS;
                        }
                        else if (
                            RegelgevingDataExtractor.IsOnverwarmdeRuimte(gebouwmodel, gereedschapsId) ||
                            RegelgevingDataExtractor.IsOnverwarmdeZolder(gebouwmodel, gereedschapsId)
                            )
                        {
                            bt = BegrenzingTypeEnum.AOR;
                        }
                        else if (CYMELIA.GebouwModelDataExtractor.IsSterkGeventileerdeSerre(gebouwmodel, gereedschapsId))
                        {
                            // A strongly ventilated serre is recognised by the CYMELIA extractor
                            // directly, with no wrapper in this class.
                            bt = BegrenzingTypeEnum.SterkGeventileerd;
                        }
                        else if (RegelgevingDataExtractor.IsBalkon(gebouwmodel, gereedschapsId))
                        {
                            // The balkon case reads the properties of RuimteId, not those of the
                            // balcony. Because the Boolean reader returns false for missing
                            // properties, the outcome is AOS only when RuimteId has binnen true
                            // and verwarmd false. Every other combination, including missing
                            // properties, gives BuitenLucht.
                            Boolean binnen = true;
                            Boolean verwarmd = true;
                            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(gebouwmodel, RuimteId, "binnen", out binnen, null);
                            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(gebouwmodel, RuimteId, "verwarmd", out verwarmd, null);

                            if(binnen && !verwarmd)
                            {
                                if(verwarmd)
                                {
                                    bt = BegrenzingTypeEnum.Binnen;
                                }
                                else
                                {
                                    bt = BegrenzingTypeEnum.AOS;
                                }
                            }
                            else
                            {
                                bt = BegrenzingTypeEnum.BuitenLucht;
                            }
                        }
                        else if (RegelgevingDataExtractor.IsBuren(gebouwmodel, gereedschapsId))
                        {
                            bt = BegrenzingTypeEnum.Buren;
                        }
                        else if (gereedschapsId != Guid.Empty)
                        {
                            // Alle andere
                            bt = BegrenzingTypeEnum.Binnen;
                        }

                        // While the answer is still Onbekend, bt is taken as it is. An empty id,
                        // which matches no test and leaves bt Onbekend, therefore does not end the
                        // loop, and the next neighbour can still set the answer. Any other
                        // non-empty id that matched nothing was classed as Binnen.
                        if (result == BegrenzingTypeEnum.Onbekend)
                        {
                            result = bt;
                        }
                        else
                        {
                            // A later neighbour keeps the answer only when it is the same type and
                            // that type is outdoor (ground, air or water). Example: outside air
                            // twice gives BuitenLucht. Two inner rooms (Binnen, Binnen) give
                            // Onbekend, and so do outside air plus outside ground.
                            if (bt != result || ((bt != BegrenzingTypeEnum.BuitenGrond) && (bt != BegrenzingTypeEnum.BuitenLucht) && (bt != BegrenzingTypeEnum.BuitenWater)))
                            {
                                // Verschillende relaties gevonden.
                                result = BegrenzingTypeEnum.Onbekend;
                                //	d.m.v. break de for-lus verlaten.
                                break;
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Definitie method tbv bepalen onverwarmde zolder die grenst aan de opgegeven ruimte en constructie
        /// </summary>
        public static Guid GeefOnverwarmdeZolder(DhInstantiesModel gebouwmodel, Guid RuimteId, Guid ConstructieId)
        {
            // Returns the neighbour across the construction only when it is an onverwarmde zolder.
            // Otherwise, including when the construction has no single neighbour, the result is
            // Guid.Empty.
            Guid Ruimte = GeefAangrenzendeRuimte(gebouwmodel, RuimteId, ConstructieId);
            if (Ruimte != Guid.Empty && RegelgevingDataExtractor.IsOnverwarmdeZolder(gebouwmodel, Ruimte))
            {
                return Ruimte;
            }
            return Guid.Empty;
        }

        /// <summary>
        /// Haal de ruimte op die aansluit bij de opgegeven ruimte en die de opgegeven constructie deelt
        /// </summary>
        public static Guid GeefAangrenzendeRuimte(DhInstantiesModel gebouwmodel, Guid RuimteId, Guid ConstructieId)
        {
            Guid AangrenzendeRuimte = Guid.Empty;

            // A neighbour is only defined when exactly two rooms share the construction. With one
            // room, or with three or more, the result is Guid.Empty.
            DhBasisGuidLijst ruids = gebouwmodel.GeefConstructieRuimtes(ConstructieId);
            if (ruids.Count == 2)
            {
                AangrenzendeRuimte = ruids[0];
                // Returns whichever of the two rooms is not RuimteId. If RuimteId is not among
                // them at all, the first room is returned.
                if (AangrenzendeRuimte == RuimteId)
                {
                    AangrenzendeRuimte = ruids[1];
                }
            }
            return AangrenzendeRuimte;
        }

        /// <summary>
        /// Haal alle ruimtes op die aansluiten bij de opgegeven ruimte 
        /// </summary>
        public static DhBasisGuidLijst GeefAangrenzendeRuimtes(DhInstantiesModel gebouwmodel, Guid RuimteId)
        {
            DhBasisGuidLijst AangrenzendeRuimtes = new DhBasisGuidLijst();

            // Collects every room that shares any construction with RuimteId. Each room is listed
            // once, RuimteId itself is left out, and the order follows first appearance over the
            // constructions.
            DhBasisGuidLijst CstIds = gebouwmodel.GeefRuimteConstructies(RuimteId);
            for (int i = 0; i < CstIds.Count; i++)
            {
                DhBasisGuidLijst RmIds = gebouwmodel.GeefConstructieRuimtes(CstIds[i]);
                for (int j = 0; j < RmIds.Count; j++)
                {
                    if (RmIds[j] != RuimteId && !AangrenzendeRuimtes.Contains(RmIds[j]))
                    {
                        AangrenzendeRuimtes.Add(RmIds[j]);
                    }
                }
            }
            return AangrenzendeRuimtes;
        }

        /// <summary>
        /// Haal alle buitenruimtes op die aansluiten bij de opgegeven ruimte 
        /// </summary>
        public static DhBasisGuidLijst GeefAangrenzendeBuitenRuimtes(DhInstantiesModel gebouwmodel, Guid RuimteId)
        {
            DhBasisGuidLijst BuitenRuimtes = new DhBasisGuidLijst();

            // Keeps only the outdoor pseudo-rooms among the neighbours, that is soort 'buiten'
            // with type bodem, lucht, water or aansluitend terrein.
            DhBasisGuidLijst RmIds = GeefAangrenzendeRuimtes(gebouwmodel, RuimteId);
            for (int i = 0; i < RmIds.Count; i++)
            {
                if (RegelgevingDataExtractor.IsBuiten(gebouwmodel, RmIds[i]))
                {
                    BuitenRuimtes.Add(RmIds[i]);
                }
            }
            return BuitenRuimtes;
        }

        /// <summary>
        /// Haal de buitenruimte op van de opgegeven constructie
        /// </summary>
        public static Guid GeefBuitenRuimte(DhInstantiesModel gebouwmodel, Guid ConstructieOfBouwdeelId)
        {
            Guid Buitenruimte = Guid.Empty;
            DhBasisGuidLijst RmIds = new DhBasisGuidLijst();

            // Accepts either a bouwdeel (BD), whose constructions' rooms are gathered, or a
            // construction (CON). For any other instance type the list stays empty and Guid.Empty
            // is returned.
            if (gebouwmodel.GeefInstantieType(ConstructieOfBouwdeelId) == DhDbKlasseEnum.BD)
            {
                DhBasisGuidLijst Cids = gebouwmodel.GeefBouwdeelConstructies(ConstructieOfBouwdeelId);
                for (int j = 0; j < Cids.Count; j++)
                {
                    // Rooms are appended without removing duplicates. Only the first outdoor room
                    // matters below, so the duplicates have no effect on the result.
                    RmIds.AddRange(gebouwmodel.GeefConstructieRuimtes(Cids[j]));
                }
            }
            else if (gebouwmodel.GeefInstantieType(ConstructieOfBouwdeelId) == DhDbKlasseEnum.CON)
            {
                RmIds = gebouwmodel.GeefConstructieRuimtes(ConstructieOfBouwdeelId);
            }

            for (int i = 0; i < RmIds.Count; i++)
            {
                // The first outdoor room in list order is returned and the search stops. Any later
                // outdoor rooms are ignored.
                if (RegelgevingDataExtractor.IsBuiten(gebouwmodel, RmIds[i]))
                {
                    Buitenruimte = RmIds[i];
                    break;
                }
            }
            return Buitenruimte;
        }

        /// <summary>
        /// Haal de kozijnen uit de opgegeven ruimte
        /// </summary>
        public static DhBasisGuidLijst GeefKozijnen(DhInstantiesModel gebouwmodel, Guid RuimteId)
        {
            DhBasisGuidLijst result = new DhBasisGuidLijst();

            // Gathers the bouwdelen linked through the room's openings and knooplijnen, then adds
            // those of each of the room's constructions, skipping ids already present.
            var bouwdelen = CYMELIA.GebouwModelDataExtractor.GeefRuimteConstructieGatKnooplijnBouwdelen(gebouwmodel, RuimteId, false);
            var cstIds = gebouwmodel.GeefRuimteConstructies(RuimteId);
            for (Int32 i = 0; i < cstIds.Count; i++)
            {
                var knIds = CYMELIA.GebouwModelDataExtractor.GeefRuimteConstructieGatKnooplijnBouwdelen(gebouwmodel, cstIds[i], false);
                foreach (Guid knId in knIds)
                    if (!bouwdelen.Contains(knId))
                        bouwdelen.Add(knId);
            }

            for (int i = 0; i < bouwdelen.Count; i++)
            {
                // Only the bouwdelen that the CYMELIA extractor recognises as kozijn are returned,
                // in collection order.
                if (RegelgevingDataExtractor.IsKozijn(gebouwmodel, bouwdelen[i]))
                {
                    result.Add(bouwdelen[i]);
                }
            }

            return result;
        }

        /// <summary>
        /// Haal de buitenkozijnen uit de opgegeven ruimte
        /// </summary>
        public static DhBasisGuidLijst GeefBuitenKozijnen(DhInstantiesModel gebouwmodel, Guid RuimteId)
        {
            DhBasisGuidLijst result = new DhBasisGuidLijst();
            
            // Only constructions whose BepaalBegrenzing result is BuitenLucht or AOS contribute
            // frames. BepaalBegrenzing is evaluated per construction. Frames are not deduplicated
            // across constructions.
            var cstIds = gebouwmodel.GeefRuimteConstructies(RuimteId);
            foreach (Guid cstId in cstIds)
            {
                BegrenzingTypeEnum begrenzing = BepaalBegrenzing(gebouwmodel, RuimteId, cstId);

                if (begrenzing == BegrenzingTypeEnum.BuitenLucht || begrenzing == BegrenzingTypeEnum.AOS)
                {
                    var knIds = CYMELIA.GebouwModelDataExtractor.GeefRuimteConstructieGatKnooplijnBouwdelen(gebouwmodel, cstId, false);
                    foreach (Guid knId in knIds)
                    {
                        if (RegelgevingDataExtractor.IsKozijn(gebouwmodel, knId))
                        {
                            result.Add(knId);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Methode tbv het bepalen van de ventilatiecapaciteit van een ventilatievoorziening
        /// </summary>
        public static Double BepaalVentilatieCapaciteit(DhInstantiesModel Gebouwmodel, Guid OnderdeelId)
        {
            // Prefers the total 'ventilatiecapaciteit'. When it is missing (read as 0) or not
            // positive, the capacity is computed as 'ventilatiecapaciteit per m' times the length
            // in metres.
            Double Capaciteit = 0;
            Double CapaciteitPerMeter = 0;
            Double Lengte = 0;

            Boolean b1 = RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OnderdeelId, "ventilatiecapaciteit", out Capaciteit,
                null);
            Boolean b2 = RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(Gebouwmodel, OnderdeelId, "ventilatiecapaciteit per m", out CapaciteitPerMeter,
                null);
            // The length is read without default or forfaitair values, and an 'mm' length is
            // converted to metres. A missing per-metre value or length makes the product 0.
            Boolean b3 = RegelgevingDataExtractor.GeefAfstandInMeter(Gebouwmodel, OnderdeelId, "lengte",false, false,  out Lengte, null);
            // Example: no total, 15 per metre and a length of 1200 mm give 15 × 1.2 = 18. A
            // negative total is also replaced by the product.
            if (Capaciteit <= 0)
            {
                Capaciteit = CapaciteitPerMeter*Lengte;
            }

            return Capaciteit;
        }

        /// <summary>
        /// Haal de ventilatieopeningen / -roosters op uit een ruimte
        /// </summary>
        public static DhBasisGuidLijst GeefVentilatieRoosters(DhInstantiesModel Gebouwmodel, Guid RuimteId)
        {
            DhBasisGuidLijst result = new DhBasisGuidLijst();

            // Combines two sources: grilles in bouwdelen of constructions that border outside air,
            // and air supply parts attached to the room itself. An id reachable both ways is
            // listed twice.
            foreach (Guid CstId in Gebouwmodel.GeefRuimteConstructies(RuimteId))
            {
                if (RegelgevingDataExtractor.BepaalBegrenzing(Gebouwmodel, RuimteId, CstId) == BegrenzingTypeEnum.BuitenLucht)
                {
                    DhBasisGuidLijst bdids = CYMELIA.GebouwModelDataExtractor.GeefRuimteConstructieGatKnooplijnBouwdelen(Gebouwmodel,CstId, false);
                    foreach (Guid bdid in bdids)
                    {
                        result.AddRange(GeefVentilatieRoostersBijBouwdeel(Gebouwmodel, bdid));
                    }
                }
            }

            DhBasisGuidLijst LuchtvoorzieningIds = Gebouwmodel.GeefRuimteOnderdelen(RuimteId);
            for (int i = 0; i < LuchtvoorzieningIds.Count; i++)
            {
                // A room part counts only if it is an air supply provision and its capacity,
                // computed by BepaalVentilatieCapaciteit, is positive.
                if (RegelgevingDataExtractor.IsVoorzieningLuchtverversing(Gebouwmodel, LuchtvoorzieningIds[i]) && RegelgevingDataExtractor.BepaalVentilatieCapaciteit(Gebouwmodel, LuchtvoorzieningIds[i]) > 0)
                {
                    result.Add(LuchtvoorzieningIds[i]);
                }
            }
            return result;
        }

        /// <summary>
        /// Haal de ventilatieopeningen / -roosters op uit een bouwdeel
        /// </summary>
        public static DhBasisGuidLijst GeefVentilatieRoostersBijBouwdeel(DhInstantiesModel Gebouwmodel, Guid BouwdeelId)
        {
            DhBasisGuidLijst result = new DhBasisGuidLijst();
            DhBasisGuidLijst LuchtvoorzieningIds = new DhBasisGuidLijst();

            // For a kozijn-class instance, the parts of every bouwdeel in the frame group are
            // gathered. For any other instance, the bouwdeel's own parts are used.
            if (Gebouwmodel.GeefInstantieType(BouwdeelId) == DhDbKlasseEnum.Kozijn)
            {
                foreach (Guid BdId in Gebouwmodel.GeefBouwdeelgroepBouwdelen(BouwdeelId))
                {
                    LuchtvoorzieningIds.AddRange(Gebouwmodel.GeefBouwdeelOnderdelen(BdId));
                }
            }
            else
            {
                LuchtvoorzieningIds = Gebouwmodel.GeefBouwdeelOnderdelen(BouwdeelId);
            }

            for (int i = 0; i < LuchtvoorzieningIds.Count; i++)
            {
                if (RegelgevingDataExtractor.IsVoorzieningLuchtverversing(Gebouwmodel, LuchtvoorzieningIds[i]) && RegelgevingDataExtractor.BepaalVentilatieCapaciteit(Gebouwmodel, LuchtvoorzieningIds[i]) > 0)
                {
                    result.Add(LuchtvoorzieningIds[i]);
                }
            }

            // Als BouwdeelId een kozijn is dan kijken we of vullingen ventilatievoorzieningen bevatten
            if (CYMELIA.GebouwModelDataExtractor.IsBCBKozijn(Gebouwmodel, BouwdeelId))
            {
                // Nested fills are searched recursively by BepaalRoostersBijVulling, starting from
                // the frame's 'vullingen' relation.
                foreach (Guid vulId in Gebouwmodel.GeefBouwdeelOnderdelen(BouwdeelId, "vullingen"))
                {
                    result.AddRange(RegelgevingDataExtractor.BepaalRoostersBijVulling(Gebouwmodel, vulId));
                }
            }
            else // Ook voor andere soorten onderdelen kan een ventilatie-opening bestaan
            {
                // For other bouwdelen, every relation whose name contains 'ventilatie', in any
                // case, is searched for OD parts that pass the same filter. LuchtvoorzieningIds is
                // reused for this after its first use above, and parts found both here and above
                // are listed twice.
                foreach (string s in Gebouwmodel.GeefInstantieRelatieNamen(BouwdeelId))
                {
                    if (s.ToLower().Contains("ventilatie"))
                    {
                        LuchtvoorzieningIds = Gebouwmodel.GeefInstantieSubInstanties(BouwdeelId, DhDbKlasseEnum.OD, s);
                        for (int i = 0; i < LuchtvoorzieningIds.Count; i++)
                        {
                            if (RegelgevingDataExtractor.IsVoorzieningLuchtverversing(Gebouwmodel, LuchtvoorzieningIds[i]) && RegelgevingDataExtractor.BepaalVentilatieCapaciteit(Gebouwmodel, LuchtvoorzieningIds[i]) > 0)
                            {
                                result.Add(LuchtvoorzieningIds[i]);
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Methode om ventilatieopeningen bij vullingen op te sporen
        /// </summary>
        public static DhBasisGuidLijst BepaalRoostersBijVulling(DhInstantiesModel Gebouwmodel, Guid VullingId)
        {
            DhBasisGuidLijst result = new DhBasisGuidLijst();

            // A fill keeps its grilles in the 'roosters' relation. They need the same air supply
            // classification and positive capacity as grilles found elsewhere.
            if (RegelgevingDataExtractor.HeeftRelatie(Gebouwmodel, VullingId, "roosters"))
            {
                DhBasisGuidLijst LuchtvoorzieningIds = Gebouwmodel.GeefInstantieSubInstanties(VullingId,
                    DhDbKlasseEnum.OD, "roosters");
                for (int i = 0; i < LuchtvoorzieningIds.Count; i++)
                {
                    if (RegelgevingDataExtractor.IsVoorzieningLuchtverversing(Gebouwmodel, LuchtvoorzieningIds[i]) && RegelgevingDataExtractor.BepaalVentilatieCapaciteit(Gebouwmodel, LuchtvoorzieningIds[i]) > 0)
                    {
                        result.Add(LuchtvoorzieningIds[i]);
                    }
                }
            }

            if (RegelgevingDataExtractor.HeeftRelatie(Gebouwmodel, VullingId, "vullingen"))
            {
                // Recursieve aanroep voor sub-vullingen
                DhBasisGuidLijst vullingIds = Gebouwmodel.GeefInstantieSubInstanties(VullingId, DhDbKlasseEnum.OD, "vullingen");
                // Recursion depth follows the nesting of 'vullingen' and ends at fills without
                // that relation. Results of all depths are appended to one flat list.
                foreach (Guid vulId in vullingIds)
                {
                    result.AddRange(RegelgevingDataExtractor.BepaalRoostersBijVulling(Gebouwmodel, vulId));
                }
            }

            return result;
        }

        /// <summary>
        /// Haal de belemmeringen en overstekken op bij een kozijn, ruimte of constructie
        /// </summary>
        public static Boolean GeefBelemmeringenEnOverstekken(DhInstantiesModel gebouwmodel, Guid InstantieId,
            out DhBasisGuidLijst Belemmeringen, out DhBasisGuidLijst Overstekken)
        {
            // Both out lists are always created, so callers get empty lists rather than null when
            // nothing is found.
            Belemmeringen = new DhBasisGuidLijst();
            Overstekken = new DhBasisGuidLijst();

            DhBasisGuidLijst ids = new DhBasisGuidLijst();

            // For a kozijn, the Object-class sub-instances of each construction the frame belongs
            // to are the candidates.
            if (CYMELIA.GebouwModelDataExtractor.IsKozijn(gebouwmodel, InstantieId))
            {
                foreach (Guid cid in gebouwmodel.GeefBouwdeelConstructies(InstantieId))
                {
                    ids.AddRange(gebouwmodel.GeefInstantieSubInstanties(cid, DhDbKlasseEnum.Object));
                }
            }
            else if(gebouwmodel.ModelType == default(InstantiesModelType) && gebouwmodel.GeefInstantieType(InstantieId) == DhDbKlasseEnum.RU)
            {
                // In a model of the default model type, a room's own Object sub-instances are the
                // candidates. This test must stay before the next branch, which also matches
                // rooms.
                ids = gebouwmodel.GeefInstantieSubInstanties(InstantieId, DhDbKlasseEnum.Object);
            }
            else if (gebouwmodel.GeefInstantieType(InstantieId) == DhDbKlasseEnum.RU)
            {
                // In other model types, the room's constructions are walked to their openings, and
                // obstructions and overhangs are read from the opening's own relations. They go
                // straight into the out lists without the IsBelemmering and IsOverstek tests,
                // because ids stays empty in this branch.
                foreach (var cstId in gebouwmodel.GeefRuimteConstructies(InstantieId))
                {
                    foreach(var openingId in gebouwmodel.GeefInstantieSubInstanties(cstId, DhDbKlasseEnum.CON, StructureItem.ConstructionOpenings))
                    {
                        var belemmeringIds = gebouwmodel.GeefInstantieSubInstanties(openingId, DhDbKlasseEnum.Object, StructureItem.ConstructionObstructions);
                        Belemmeringen.AddRange(belemmeringIds);

                        var overstekIds = gebouwmodel.GeefInstantieSubInstanties(openingId, DhDbKlasseEnum.Object, StructureItem.ConstructionOverhangs);
                        Overstekken.AddRange(overstekIds);
                    }
                }   // foreach csts
            }
            else if (gebouwmodel.GeefInstantieType(InstantieId) == DhDbKlasseEnum.CON)
            {
                // For a construction, its own Object sub-instances are the candidates.
                ids = gebouwmodel.GeefInstantieSubInstanties(InstantieId, DhDbKlasseEnum.Object);
            }

            for (int i = 0; i < ids.Count; i++)
            {
                // Each candidate is tested for both kinds independently, so one instance can land
                // in both lists.
                if (RegelgevingDataExtractor.IsBelemmering(gebouwmodel, ids[i]))
                {
                    Belemmeringen.Add(ids[i]);
                }

                if (RegelgevingDataExtractor.IsOverstek(gebouwmodel, ids[i]))
                {
                    Overstekken.Add(ids[i]);
                }
            }

            // True when either list holds at least one id.
            return (Belemmeringen.Count > 0 || Overstekken.Count > 0);
        }

        /// <summary>
        /// Haal de glasvlakken op uit een kozijn
        /// </summary>
        public static DhBasisGuidLijst GeefGlasvlakken(DhInstantiesModel gebouwmodel, Guid KozijnId)
        {
            // The list of faulty frame history that the CYMELIA call fills is discarded.
            List<string> FouteKozijnHistorie = new List<string>();
            return CYMELIA.GebouwModelDataExtractor.GeefGlasvlakken(gebouwmodel, KozijnId, out FouteKozijnHistorie);
        }

        /// <summary>
        /// Haal alle gebouwen op uit het model
        /// </summary>
        public static DhBasisGuidLijst GeefGebouwen(DhInstantiesModel gebouwmodel)
        {
            DhBasisGuidLijst result = new DhBasisGuidLijst();

            // Candidate type ids come from the global 'gebouw' deel-object list. When that list is
            // empty the model is not queried, and every instance found is then checked once more
            // with IsGebouw.
            DhBasisGuidLijst gebouwIds = DhBouwbesluitGlobaal.GeefDeelObjectIds("gebouw");
            if (gebouwIds.Count > 0)
            {
                DhBasisGuidLijst ids = gebouwmodel.GeefAlleInstanties(gebouwIds);
                for (int i = 0; i < ids.Count; i++)
                {
                    if (RegelgevingDataExtractor.IsGebouw(gebouwmodel, ids[i]))
                    {
                        result.Add(ids[i]);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Definitie method voor het opzoeken van klimatiseringszones bij een gebouw
        /// </summary>
        public static DhBasisGuidLijst GeefKlimatiseringszones(DhInstantiesModel gebouwmodel, Guid GBOId)
        {
            DhBasisGuidLijst result = new DhBasisGuidLijst();
            // Zones can sit directly under the GBO group or one level deeper under an
            // energiegebouw. Both are collected, in traversal order.
            DhBasisGuidLijst rgids = gebouwmodel.GeefRuimtegroepSubRuimtegroepen(GBOId);
            for (int i = 0; i < rgids.Count; i++)
            {
                // An energiegebouw group is not itself tested as a zone; only its children are.
                if (CYMELIA.GebouwModelDataExtractor.IsEnergiegebouw(gebouwmodel, rgids[i]))
                {
                    DhBasisGuidLijst rgiveles = gebouwmodel.GeefRuimtegroepSubRuimtegroepen(rgids[i]);

                    for (int j = 0; j < rgiveles.Count; j++)
                    {
                        if (RegelgevingDataExtractor.IsKlimatiseringszone(gebouwmodel, rgiveles[j]))
                        {
                            result.Add(rgiveles[j]);
                        }
                    }
                }
                else if (RegelgevingDataExtractor.IsKlimatiseringszone(gebouwmodel, rgids[i]))
                {
                    result.Add(rgids[i]);
                }
            }
            return result;
        }

        /// <summary>
        /// Definitie method voor het opzoeken van installatiebouwdelen bij een rekenzone
        /// </summary>
        private static DhBasisGuidLijst GeefInstallatieBouwdelen(DhInstantiesModel gebouwmodel, Guid RekenzoneId)
        {
            DhBasisGuidLijst result = new DhBasisGuidLijst();
            // Starts from GeefSubRuimtegroepRuimtegroepen, a different model call from the
            // GeefRuimtegroepSubRuimtegroepen used elsewhere. Only groups that are
            // klimatiseringszones are followed, then their installation rooms, those rooms'
            // installation constructions, and the bouwdelen attached to those constructions.
            DhBasisGuidLijst rgids = gebouwmodel.GeefSubRuimtegroepRuimtegroepen(RekenzoneId);
            for (int i = 0; i < rgids.Count; i++)
            {
                if (RegelgevingDataExtractor.IsKlimatiseringszone(gebouwmodel, rgids[i]))
                {
                    DhBasisGuidLijst rids = gebouwmodel.GeefRuimtegroepRuimtes(rgids[i]);
                    for (int j = 0; j < rids.Count; j++)
                    {
                        if (CYMELIA.GebouwModelDataExtractor.IsInstallatieRuimte(gebouwmodel, rids[j]))
                        {
                            DhBasisGuidLijst cids = gebouwmodel.GeefRuimteConstructies(rids[j]);
                            for (int k = 0; k < cids.Count; k++)
                            {
                                if (CYMELIA.GebouwModelDataExtractor.IsInstallatieConstructie(gebouwmodel, cids[k]))
                                {
                                    // Results are appended without deduplication, so a bouwdeel
                                    // reachable through several constructions appears several
                                    // times.
                                    result.AddRange(CYMELIA.GebouwModelDataExtractor.GeefRuimteConstructieGatKnooplijnBouwdelen(gebouwmodel, cids[k], false));
                                }
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Methode om systemen op te sporen gekoppeld aan een klimatiseringszone
        /// </summary>
        public static DhBasisGuidLijst GeefSystemen(DhInstantiesModel gebouwmodel, Guid KlimatiseringszoneId)
        {
            DhBasisGuidLijst result = new DhBasisGuidLijst();
            // Same walk as GeefInstallatieBouwdelen, but starting at one klimatiseringszone:
            // installation rooms, their installation constructions, then the attached bouwdelen.
            DhBasisGuidLijst rids = gebouwmodel.GeefRuimtegroepRuimtes(KlimatiseringszoneId);
            for (int i = 0; i < rids.Count; i++)
            {
                if (CYMELIA.GebouwModelDataExtractor.IsInstallatieRuimte(gebouwmodel, rids[i]))
                {
                    DhBasisGuidLijst cids = gebouwmodel.GeefRuimteConstructies(rids[i]);
                    for (int j = 0; j < cids.Count; j++)
                    {
                        if (CYMELIA.GebouwModelDataExtractor.IsInstallatieConstructie(gebouwmodel, cids[j]))
                        {
                            DhBasisGuidLijst bdids = CYMELIA.GebouwModelDataExtractor.GeefRuimteConstructieGatKnooplijnBouwdelen(gebouwmodel, cids[j], false);
                            if(bdids.Count > 0)
                            {
                                result.AddRange(bdids);
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Haal Ventilatiesysteem op die gekoppeld is aan de rekenzone
        /// </summary>
        public static Guid GeefVentilatiesysteem(DhInstantiesModel gebouwmodel, Guid RekenzoneId)
        {
            // Returns the first bouwdeel in traversal order that passes IsVentilatiesysteem, or
            // Guid.Empty. IsVentilatiesysteem also accepts klimaatsystemen of kind energieconcept,
            // eigen combinatie or zelf invullen, so the heating and tap water lookups can return
            // the same bouwdeel.
            Guid result = Guid.Empty;

            foreach (Guid bdId in GeefInstallatieBouwdelen(gebouwmodel, RekenzoneId))
            {
                if (RegelgevingDataExtractor.IsVentilatiesysteem(gebouwmodel, bdId))
                {
                    result = bdId;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Haal Verwarmingssysteem op die gekoppeld is aan de rekenzone
        /// </summary>
        public static Guid GeefVerwarmingsysteem(DhInstantiesModel gebouwmodel, Guid RekenzoneId)
        {
            // First heating system in traversal order, or Guid.Empty when no bouwdeel qualifies.
            Guid result = Guid.Empty;

            foreach (Guid bdId in GeefInstallatieBouwdelen(gebouwmodel, RekenzoneId))
            {
                if (RegelgevingDataExtractor.IsVerwarmingssysteem(gebouwmodel, bdId))
                {
                    result = bdId;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Haal TapwaterSysteem op die gekoppeld is aan de rekenzone
        /// </summary>
        public static Guid GeefTapwatersysteem(DhInstantiesModel gebouwmodel, Guid RekenzoneId)
        {
            // First tap water system in traversal order, or Guid.Empty.
            Guid result = Guid.Empty;

            foreach (Guid bdId in GeefInstallatieBouwdelen(gebouwmodel, RekenzoneId))
            {
                if (RegelgevingDataExtractor.IsTapwatersysteem(gebouwmodel, bdId))
                {
                    result = bdId;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Methode tbv het vinden van alle bouwdelen die een PV-systeem bevatten
        /// </summary>
        public static DhBasisGuidLijst GeefPVsystemen(DhInstantiesModel gebouwmodel, Guid RekenzoneId)
        {
            // Unlike the single-system lookups, every matching bouwdeel is collected, and
            // duplicates coming from GeefInstallatieBouwdelen are kept.
            DhBasisGuidLijst result = new DhBasisGuidLijst();

            foreach (Guid bdId in GeefInstallatieBouwdelen(gebouwmodel, RekenzoneId))
            {
                if (RegelgevingDataExtractor.IsPVsysteem(gebouwmodel, bdId))
                {
                    result.Add(bdId);
                }
            }

            return result;
        }

        /// <summary>
        /// Haal de opwekker systeem op bij een systeem
        /// </summary>
        public static Boolean BepaalSysteemIdsVerwarming(DhInstantiesModel gebouwmodel, Guid SysteemId, out Guid PreferentId,
            out Guid NietPreferentId, out Guid DistributieId, out Guid AfgifteId)
        {
            // All four outputs start as Guid.Empty, so every exit path leaves them defined. An
            // empty system id returns false at once.
            PreferentId = Guid.Empty;
            NietPreferentId = Guid.Empty;
            DistributieId = Guid.Empty;
            AfgifteId = Guid.Empty;

            if (SysteemId == Guid.Empty)
            {
                return false;
            }

            // Hybrid systems name their heating generators through the hybrid relations, ordinary
            // systems through the plain preferent and additional relations.
            if (RegelgevingDataExtractor.IsHybrideSysteem(gebouwmodel, SysteemId))
            {
                PreferentId = RegelgevingDataExtractor.GeefHybrideOpwekkerVerwarming(gebouwmodel, SysteemId, true);
                NietPreferentId = RegelgevingDataExtractor.GeefHybrideOpwekkerVerwarming(gebouwmodel, SysteemId, false);
            }
            else
            {
                PreferentId = RegelgevingDataExtractor.GeefOpwekker(gebouwmodel, SysteemId, true);
                NietPreferentId = RegelgevingDataExtractor.GeefOpwekker(gebouwmodel, SysteemId, false);
            }

            // Klimaatsystemen keep distribution and emission under heating-specific relations,
            // while other systems use the generic names.
            if (RegelgevingDataExtractor.IsKlimaatsysteem(gebouwmodel, SysteemId))
            {
                DistributieId = RegelgevingDataExtractor.GeefSysteemOnderdeel(gebouwmodel, SysteemId, cRelatieDistributieVerwarming);
                AfgifteId = RegelgevingDataExtractor.GeefSysteemOnderdeel(gebouwmodel, SysteemId, cRelatieAfgifteVerwarming);
            }
            else
            {
                DistributieId = RegelgevingDataExtractor.GeefSysteemOnderdeel(gebouwmodel, SysteemId, cRelatieDistributie);
                AfgifteId = RegelgevingDataExtractor.GeefSysteemOnderdeel(gebouwmodel, SysteemId, cRelatieAfgifte);
            }

            // Success needs a preferred generator, a distribution and an emission part; the
            // non-preferred generator is optional. Each part is found only when its relation holds
            // exactly one onderdeel (see GeefSysteemOnderdeel), so a relation with two emission
            // systems makes the whole call fail.
            return (PreferentId != Guid.Empty && DistributieId != Guid.Empty && AfgifteId != Guid.Empty);
        }

        /// <summary>
        /// Haal de opwekker systeem op bij een systeem
        /// </summary>
        public static Boolean BepaalSysteemIdsKoeling(DhInstantiesModel gebouwmodel, Guid SysteemId, out Guid PreferentId,
            out Guid NietPreferentId, out Guid DistributieId, out Guid AfgifteId)
        {
            PreferentId = Guid.Empty;
            NietPreferentId = Guid.Empty;
            DistributieId = Guid.Empty;
            AfgifteId = Guid.Empty;

            if (SysteemId == Guid.Empty)
            {
                return false;
            }

            // For hybrid systems only a preferent cooling generator is read, so NietPreferentId
            // stays empty.
            if (RegelgevingDataExtractor.IsHybrideSysteem(gebouwmodel, SysteemId))
            {
                PreferentId = RegelgevingDataExtractor.GeefHybrideOpwekkerKoeling(gebouwmodel, SysteemId, true);
                NietPreferentId = Guid.Empty;
            }
            else
            {
                PreferentId = RegelgevingDataExtractor.GeefOpwekker(gebouwmodel, SysteemId, true);
                NietPreferentId = RegelgevingDataExtractor.GeefOpwekker(gebouwmodel, SysteemId, false);
            }

            if (RegelgevingDataExtractor.IsKlimaatsysteem(gebouwmodel, SysteemId))
            {
                // Klimaatsystemen use the cooling-specific distribution and emission relations.
                DistributieId = RegelgevingDataExtractor.GeefSysteemOnderdeel(gebouwmodel, SysteemId, cRelatieDistributieKoeling);
                AfgifteId = RegelgevingDataExtractor.GeefSysteemOnderdeel(gebouwmodel, SysteemId, cRelatieAfgifteKoeling);
            }
            else
            {
                DistributieId = RegelgevingDataExtractor.GeefSysteemOnderdeel(gebouwmodel, SysteemId, cRelatieDistributie);
                AfgifteId = RegelgevingDataExtractor.GeefSysteemOnderdeel(gebouwmodel, SysteemId, cRelatieAfgifte);
            }

            // Same success rule as for heating: preferred generator, distribution and emission
            // must all be found.
            return (PreferentId != Guid.Empty && DistributieId != Guid.Empty && AfgifteId != Guid.Empty);
        }

        /// <summary>
        /// Haal de opwekker systeem op bij een systeem
        /// </summary>
        public static Boolean BepaalSysteemIdsTapwater(DhInstantiesModel gebouwmodel, Guid SysteemId, out Guid PreferentId,
            out Guid NietPreferentId, out Guid DistributieId, out Guid AfgifteId)
        {
            PreferentId = Guid.Empty;
            NietPreferentId = Guid.Empty;
            DistributieId = Guid.Empty;
            AfgifteId = Guid.Empty;

            if (SysteemId == Guid.Empty)
            {
                return false;
            }

            // A hybrid system gives only a preferent tap water generator, so NietPreferentId stays
            // empty.
            if (RegelgevingDataExtractor.IsHybrideSysteem(gebouwmodel, SysteemId))
            {
                PreferentId = RegelgevingDataExtractor.GeefHybrideOpwekkerTapwater(gebouwmodel, SysteemId, true);
                NietPreferentId = Guid.Empty;
            }
            else
            {
                PreferentId = RegelgevingDataExtractor.GeefOpwekker(gebouwmodel, SysteemId, true);
                NietPreferentId = RegelgevingDataExtractor.GeefOpwekker(gebouwmodel, SysteemId, false);
            }

            if (RegelgevingDataExtractor.IsKlimaatsysteem(gebouwmodel, SysteemId))
            {
                // For klimaatsystemen, tap water uses the warmtapwater distribution and emission
                // relations.
                DistributieId = RegelgevingDataExtractor.GeefSysteemOnderdeel(gebouwmodel, SysteemId, cRelatieDistributieTapwater);
                AfgifteId = RegelgevingDataExtractor.GeefSysteemOnderdeel(gebouwmodel, SysteemId, cRelatieAfgifteTapwater);
            }
            else
            {
                DistributieId = RegelgevingDataExtractor.GeefSysteemOnderdeel(gebouwmodel, SysteemId, cRelatieDistributie);
                AfgifteId = RegelgevingDataExtractor.GeefSysteemOnderdeel(gebouwmodel, SysteemId, cRelatieAfgifte);
            }

            return (PreferentId != Guid.Empty && DistributieId != Guid.Empty && AfgifteId != Guid.Empty);
        }

        /// <summary>
        /// Haal de distributiesysteem ventilatie op bij een systeem
        /// </summary>
        public static Boolean BepaalSysteemIdsVentilatie(DhInstantiesModel gebouwmodel, Guid SysteemId, out Guid DistributieId,
            out DhBasisGuidLijst RookgasIds)
        {
            DistributieId = Guid.Empty;
            RookgasIds = new DhBasisGuidLijst();
            // Klimaatsystemen hold their ventilation distribution under 'distributiesysteem
            // ventilatie', other systems under the generic 'distributiesysteem'.
            string relatie = RegelgevingDataExtractor.cRelatieDistributie;

            if (RegelgevingDataExtractor.IsKlimaatsysteem(gebouwmodel, SysteemId))
            {
                relatie = RegelgevingDataExtractor.cRelatieDistributieVentilatie;
            }

            if (RegelgevingDataExtractor.HeeftRelatie(gebouwmodel, SysteemId, relatie))
            {
                DhBasisGuidLijst Ids = new DhBasisGuidLijst();

                DhBasisGuidLijst OnderdeelIds = gebouwmodel.GeefBouwdeelOnderdelen(SysteemId, relatie);
                for (int i = 0; i < OnderdeelIds.Count; i++)
                {
                    // Each onderdeel is sorted as ventilation distribution or flue gas discharge.
                    // Onderdelen that are neither are ignored, and the two tests cannot both hold
                    // for one onderdeel.
                    if (RegelgevingDataExtractor.IsDistributiesysteemVentilatie(gebouwmodel, OnderdeelIds[i]))
                    {
                        Ids.Add(OnderdeelIds[i]);
                    }
                    else if (RegelgevingDataExtractor.IsDistributiesysteemRookgasafvoer(gebouwmodel, OnderdeelIds[i]))
                    {
                        RookgasIds.Add(OnderdeelIds[i]);
                    }
                }

                // A distribution id is returned only when exactly one ventilation distribution is
                // present. With two or more, DistributieId stays empty, although the flue gas ids
                // are still returned.
                if (Ids.Count == 1)
                {
                    DistributieId = Ids[0];
                }
            }

            // True when a single ventilation distribution or at least one flue gas discharge was
            // found.
            return (DistributieId != Guid.Empty || RookgasIds.Count > 0);
        }

        /// <summary>
        /// Haal de circulatiepompen op uit het distributiesysteem
        /// </summary>
        public static void BepaalCirculatiePompIds(DhInstantiesModel gebouwmodel, Guid DistributieId, out Guid HoofdPompId,
            out Guid AanvullendePompId)
        {
            HoofdPompId = Guid.Empty;
            AanvullendePompId = Guid.Empty;

            // Pumps are the sub-parts of the distribution under the 'circulatiepomp' relation.
            // When several qualify as main or as additional pump, the last one in the list wins,
            // and both outputs stay empty when none qualifies.
            DhBasisGuidLijst ids = gebouwmodel.GeefOnderdeelSubOnderdelen(DistributieId, cRelatieCirculatiepomp);

            for (int i = 0; i < ids.Count; i++)
            {
                if(RegelgevingDataExtractor.IsHoofdcirculatiepomp(gebouwmodel, ids[i]))
                {
                    HoofdPompId = ids[i];
                }
                else if(RegelgevingDataExtractor.IsAanvullendeCirculatiepomp(gebouwmodel, ids[i]))
                {
                    AanvullendePompId = ids[i];
                }
            }
        }

        internal static Boolean IsHoofdcirculatiepomp(DhInstantiesModel gebouwmodel, Guid OnderdeelId)
        {
            // Only OD onderdelen qualify. All three substring tests must hold on the lowercased
            // strings: soort contains 'pomp', opbouw contains 'circulatiepomp' and kenmerk
            // contains 'hoofdcirculatiepomp'.
            if (gebouwmodel.GeefInstantieType(OnderdeelId) == DhDbKlasseEnum.OD)
            {
                string soort;
                string soortType;
                string opbouw;
                string merkserie;
                string kenmerk;

                gebouwmodel.GeefOnderdeelDeelObjecten(OnderdeelId, out soort, out soortType, out opbouw, out merkserie,
                    out kenmerk);

                return soort.ToLower().Contains("pomp") && opbouw.ToLower().Contains(cRelatieCirculatiepomp) &&
                       kenmerk.ToLower().Contains("hoofdcirculatiepomp");
            }
            return false;
        }

        internal static Boolean IsAanvullendeCirculatiepomp(DhInstantiesModel gebouwmodel, Guid OnderdeelId)
        {
            // Same test as for the main pump, except that kenmerk must contain 'aanvullende pomp'.
            if (gebouwmodel.GeefInstantieType(OnderdeelId) == DhDbKlasseEnum.OD)
            {
                string soort;
                string soortType;
                string opbouw;
                string merkserie;
                string kenmerk;

                gebouwmodel.GeefOnderdeelDeelObjecten(OnderdeelId, out soort, out soortType, out opbouw, out merkserie,
                    out kenmerk);

                return soort.ToLower().Contains("pomp") && opbouw.ToLower().Contains(cRelatieCirculatiepomp) &&
                       kenmerk.ToLower().Contains("aanvullende pomp");
            }
            return false;
        }

        private static Guid GeefOpwekker(DhInstantiesModel gebouwmodel, Guid SysteemId, Boolean Preferent)
        {
            // Picks the preferent or the additional generator relation and returns its single
            // onderdeel through GeefSysteemOnderdeel.
            string relatieNaam = cRelatieOpwekkerNietPreferent;
            if (Preferent)
            {
                relatieNaam = cRelatieOpwekkerPreferent;
            }

            return RegelgevingDataExtractor.GeefSysteemOnderdeel(gebouwmodel, SysteemId, relatieNaam);
        }

        private static Guid GeefHybrideOpwekkerVerwarming(DhInstantiesModel gebouwmodel, Guid SysteemId, Boolean Preferent)
        {
            // Hybrid heating version; both the preferent and the additional generator are
            // supported.
            string relatieNaam = cRelatieHybrideOpwekkerNietPreferent;
            if (Preferent)
            {
                relatieNaam = cRelatieHybrideOpwekkerPreferent;
            }

            return RegelgevingDataExtractor.GeefSysteemOnderdeel(gebouwmodel, SysteemId, relatieNaam);
        }

        private static Guid GeefHybrideOpwekkerTapwater(DhInstantiesModel gebouwmodel, Guid SysteemId, Boolean Preferent)
        {
            // Niet de niet-preferente variant aanroepen, wordt niet ondersteund)
            if (Preferent)
            {
                // The tap water generator is the single onderdeel of the preferent tap water
                // relation.
                return RegelgevingDataExtractor.GeefSysteemOnderdeel(gebouwmodel, SysteemId, cRelatieHybrideOpwekkerTapwater);
            }

            return Guid.Empty;
        }

        private static Guid GeefHybrideOpwekkerKoeling(DhInstantiesModel gebouwmodel, Guid SysteemId, Boolean Preferent)
        {
            // Niet de niet-preferente variant aanroepen, wordt niet ondersteund)
            if (Preferent)
            {
                // The cooling generator is the single onderdeel of the preferent koelen relation.
                return RegelgevingDataExtractor.GeefSysteemOnderdeel(gebouwmodel, SysteemId, cRelatieHybrideOpwekkerKoeling);
            }

            return Guid.Empty;
        }

        private static Guid GeefSysteemOnderdeel(DhInstantiesModel gebouwmodel, Guid SysteemId, string RelatieNaam)
        {
            // Returns an onderdeel only when the relation exists and holds exactly one. Zero or
            // several give Guid.Empty, which the BepaalSysteemIds methods treat as not found.
            if (RegelgevingDataExtractor.HeeftRelatie(gebouwmodel, SysteemId, RelatieNaam))
            {
                DhBasisGuidLijst OnderdeelIds = gebouwmodel.GeefBouwdeelOnderdelen(SysteemId, RelatieNaam);
                if (OnderdeelIds.Count == 1)
                {
                    return OnderdeelIds[0];
                }
            }

            return Guid.Empty;
        }

        internal static Boolean IsHybrideSysteem(DhInstantiesModel gebouwmodel, Guid BouwdeelId)
        {
            // A hybrid system is a BD whose lowercased soort is exactly 'klimaatsysteem' and which
            // has all three listed hybrid relations, each with at least one sub-instance.
            if (gebouwmodel.GeefInstantieType(BouwdeelId) == DhDbKlasseEnum.BD)
            {
                string soort;
                string soortType;
                string opbouw;
                string merkserie;
                string kenmerk;

                gebouwmodel.GeefBouwdeelDeelObjecten(BouwdeelId, out soort, out soortType, out opbouw, out merkserie,
                    out kenmerk);

                if (soort.ToLower() == "klimaatsysteem")
                {
                    List<string> relaties = new List<string>();
                    relaties.Add(RegelgevingDataExtractor.cRelatieHybrideOpwekkerPreferent);
                    relaties.Add(RegelgevingDataExtractor.cRelatieHybrideOpwekkerNietPreferent);
                    relaties.Add(RegelgevingDataExtractor.cRelatieHybrideOpwekkerTapwater);

                    return RegelgevingDataExtractor.HeeftRelaties(gebouwmodel, BouwdeelId, relaties);
                }
            }
            return false;
        }

        private static Boolean IsDistributiesysteemVentilatie(DhInstantiesModel gebouwmodel, Guid OnderdeelId)
        {
            string soort;
            string soortType;
            string opbouw;
            string merkserie;
            string kenmerk;

            // The opbouw value is fetched, but the private overload receives soort, soort type,
            // merkserie and kenmerk; only soort and kenmerk are compared.
            gebouwmodel.GeefOnderdeelDeelObjecten(OnderdeelId, out soort, out soortType, out opbouw, out merkserie,
                out kenmerk);

            return RegelgevingDataExtractor.IsDistributiesysteemVentilatie(soort, soortType, merkserie, kenmerk);
        }

        private static Boolean IsDistributiesysteemVentilatie(string Soort, string Patroon, string MerkSerie, string Kenmerk)
        {
            // Soort must equal 'distributiesysteem ventilatie' and kenmerk must be one of four
            // purposes. 'rookgasafvoer' is handled by the separate flue gas test, so the two tests
            // never both hold.
            return Soort.ToLower() == RegelgevingDataExtractor.cRelatieDistributieVentilatie &&
                (Kenmerk.ToLower() == "voor ventilatie" ||
                Kenmerk.ToLower() == "voor verwarmen" ||
                Kenmerk.ToLower() == "voor koelen" ||
                Kenmerk.ToLower() == "voor verwarmen en koelen");
        }

        /// <summary>
        /// Unlike most public classifiers here, this one does not check the instance class before
        /// reading the onderdeel deel-objects.
        /// </summary>
        public static Boolean IsDistributiesysteemRookgasafvoer(DhInstantiesModel gebouwmodel, Guid OnderdeelId)
        {
            string soort;
            string soortType;
            string opbouw;
            string merkserie;
            string kenmerk;

            gebouwmodel.GeefOnderdeelDeelObjecten(OnderdeelId, out soort, out soortType, out opbouw, out merkserie,
                out kenmerk);

            return RegelgevingDataExtractor.IsDistributiesysteemRookgasafvoer(soort, soortType, merkserie, kenmerk);
        }

        private static Boolean IsDistributiesysteemRookgasafvoer(string Soort, string Patroon, string MerkSerie, string Kenmerk)
        {
            // Same soort as the ventilation test; the two are told apart only by kenmerk
            // 'rookgasafvoer'.
            return Soort.ToLower() == RegelgevingDataExtractor.cRelatieDistributieVentilatie &&
                Kenmerk.ToLower() == "rookgasafvoer";
        }

        private static Boolean IsSysteemCollectief(DhInstantiesModel gebouwmodel, Guid SysteemId)
        {
            // default is individueel systeem
            bool result = true;

            // The Boolean reader sets result to false when 'individueel systeem' is missing,
            // replacing the true initialiser, so a system without that property is reported as
            // collective. An explicit true gives false.
            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(gebouwmodel, SysteemId, "individueel systeem", out result, null);

            return !result;
        }

        public static Boolean IsKlimaatsysteem(DhInstantiesModel gebouwmodel, Guid BouwdeelId)
        {
            if (gebouwmodel.GeefInstantieType(BouwdeelId) == DhDbKlasseEnum.BD)
            {
                string soort;
                string soortType;
                string opbouw;
                string merkserie;
                string kenmerk;

                gebouwmodel.GeefBouwdeelDeelObjecten(BouwdeelId, out soort, out soortType, out opbouw, out merkserie,
                    out kenmerk);

                // Substring test, so any soort containing 'klimaatsysteem' matches.
                // IsHybrideSysteem instead needs the exact value.
                return soort.ToLower().Contains("klimaatsysteem");
            }
            return false;
        }

        /// <summary>
        /// Definitie method tbv het bepalen of het bouwdeel een specifiek klimaatsysteem bevat
        /// </summary>
        public static Boolean IsKlimaatsysteemVerwarming(DhInstantiesModel Gebouwmodel, Guid BouwdeelId)
        {
            return IsSpecifiekSysteem(Gebouwmodel, BouwdeelId, "klimaatsysteem", "verwarming");
        }

        /// <summary>
        /// Definitie method tbv het bepalen of het bouwdeel een specifiek klimaatsysteem bevat
        /// </summary>
        public static Boolean IsKlimaatsysteemKoeling(DhInstantiesModel Gebouwmodel, Guid BouwdeelId)
        {
            return IsSpecifiekSysteem(Gebouwmodel, BouwdeelId, "klimaatsysteem", "koeling");
        }

        /// <summary>
        /// Definitie method tbv het bepalen of het bouwdeel een specifiek klimaatsysteem bevat
        /// </summary>
        public static Boolean IsKlimaatsysteemTapwater(DhInstantiesModel Gebouwmodel, Guid BouwdeelId)
        {
            return IsSpecifiekSysteem(Gebouwmodel, BouwdeelId, "klimaatsysteem", "tapwater");
        }

        private static Boolean IsSpecifiekSysteem(DhInstantiesModel gebouwmodel, Guid BouwdeelId, string Soort, string Opbouw)
        {
            // Compares deel-object names exactly and case-sensitively, unlike most classifiers
            // here, which lowercase first. Example: a BDSO name 'Klimaatsysteem' does not match
            // 'klimaatsysteem'.
            return
                (
                gebouwmodel.GeefInstantieType(BouwdeelId) == DhDbKlasseEnum.BD &&
                (
                gebouwmodel.GeefInstantieDeelObjectNaam(BouwdeelId, DhDbKlasseEnum.BDSO) == Soort &&
                gebouwmodel.GeefInstantieDeelObjectNaam(BouwdeelId, DhDbKlasseEnum.BDOPB) == Opbouw
                )
                );
        }

        public static Boolean IsVentilatiesysteem(DhInstantiesModel gebouwmodel, Guid BouwdeelId)
        {
            if (gebouwmodel.GeefInstantieType(BouwdeelId) == DhDbKlasseEnum.BD)
            {
                string soort;
                string soortType;
                string opbouw;
                string merkserie;
                string kenmerk;

                gebouwmodel.GeefBouwdeelDeelObjecten(BouwdeelId, out soort, out soortType, out opbouw, out merkserie,
                    out kenmerk);

                // Matches a dedicated ventilation system, or a klimaatsysteem whose opbouw
                // mentions ventilatie or is one of the open kinds energieconcept, eigen combinatie
                // or zelf invullen. The open kinds also satisfy the heating, cooling and tap water
                // tests below.
                return (soort.ToLower().Contains("ventilatiesysteem") ||
                    (
                    soort.ToLower().Contains("klimaatsysteem") &&
                    (
                    opbouw.ToLower().Contains("ventilatie") ||
                    opbouw.ToLower().Contains("energieconcept") ||
                    opbouw.ToLower().Contains("eigen combinatie") ||
                    opbouw.ToLower().Contains("zelf invullen")
                    )));
            }
            return false;
        }

        public static Boolean IsKlimaatsysteemZelfInvullen(DhInstantiesModel gebouwmodel, Guid BouwdeelId)
        {
            if (gebouwmodel.GeefInstantieType(BouwdeelId) == DhDbKlasseEnum.BD)
            {
                string soort;
                string soortType;
                string opbouw;
                string merkserie;
                string kenmerk;

                gebouwmodel.GeefBouwdeelDeelObjecten(BouwdeelId, out soort, out soortType, out opbouw, out merkserie,
                    out kenmerk);

                // The open kinds alone, without the purpose-specific opbouw values.
                return (soort.ToLower().Contains("klimaatsysteem") &&
                (
                opbouw.ToLower().Contains("energieconcept") ||
                opbouw.ToLower().Contains("eigen combinatie") ||
                opbouw.ToLower().Contains("zelf invullen")
                ));
            }
            return false;
        }

        public static Boolean IsVerwarmingssysteem(DhInstantiesModel gebouwmodel, Guid BouwdeelId)
        {
            if (gebouwmodel.GeefInstantieType(BouwdeelId) == DhDbKlasseEnum.BD)
            {
                string soort;
                string soortType;
                string opbouw;
                string merkserie;
                string kenmerk;

                gebouwmodel.GeefBouwdeelDeelObjecten(BouwdeelId, out soort, out soortType, out opbouw, out merkserie,
                    out kenmerk);

                // Same structure as IsVentilatiesysteem, with soort 'verwarmingssysteem' and
                // opbouw 'verwarming'.
                return (soort.ToLower().Contains("verwarmingssysteem") ||
                    (
                    soort.ToLower().Contains("klimaatsysteem") &&
                    (
                    opbouw.ToLower().Contains("verwarming") ||
                    opbouw.ToLower().Contains("energieconcept") ||
                    opbouw.ToLower().Contains("eigen combinatie") ||
                    opbouw.ToLower().Contains("zelf invullen")
                    )));
            }
            return false;
        }

        public static Boolean IsKoelsysteem(DhInstantiesModel gebouwmodel, Guid BouwdeelId)
        {
            if (gebouwmodel.GeefInstantieType(BouwdeelId) == DhDbKlasseEnum.BD)
            {
                string soort;
                string soortType;
                string opbouw;
                string merkserie;
                string kenmerk;

                gebouwmodel.GeefBouwdeelDeelObjecten(BouwdeelId, out soort, out soortType, out opbouw, out merkserie,
                    out kenmerk);

                // Same structure with soort 'koelsysteem' and opbouw 'koeling'.
                return (soort.ToLower().Contains("koelsysteem") ||
                    (
                    soort.ToLower().Contains("klimaatsysteem") &&
                    (
                    opbouw.ToLower().Contains("koeling") ||
                    opbouw.ToLower().Contains("energieconcept") ||
                    opbouw.ToLower().Contains("eigen combinatie") ||
                    opbouw.ToLower().Contains("zelf invullen")
                    )));
            }
            return false;
        }

        public static Boolean IsTapwatersysteem(DhInstantiesModel gebouwmodel, Guid BouwdeelId)
        {
            if (gebouwmodel.GeefInstantieType(BouwdeelId) == DhDbKlasseEnum.BD)
            {
                string soort;
                string soortType;
                string opbouw;
                string merkserie;
                string kenmerk;

                gebouwmodel.GeefBouwdeelDeelObjecten(BouwdeelId, out soort, out soortType, out opbouw, out merkserie,
                    out kenmerk);

                // Dedicated systems must contain 'warmtapwatersysteem'; klimaatsystemen qualify
                // with opbouw 'tapwater' or an open kind.
                return (soort.ToLower().Contains("warmtapwatersysteem") ||
                    (
                    soort.ToLower().Contains("klimaatsysteem") &&
                    (
                    opbouw.ToLower().Contains("tapwater") ||
                    opbouw.ToLower().Contains("energieconcept") ||
                    opbouw.ToLower().Contains("eigen combinatie") ||
                    opbouw.ToLower().Contains("zelf invullen")
                    )));
            }
            return false;
        }

        public static Boolean HeeftLuchtbehandelingskast(DhInstantiesModel gebouwmodel, Guid BouwdeelId)
        {
            if (gebouwmodel.GeefInstantieType(BouwdeelId) == DhDbKlasseEnum.BD)
            {
                string soort;
                string soortType;
                string opbouw;
                string merkserie;
                string kenmerk;

                gebouwmodel.GeefBouwdeelDeelObjecten(BouwdeelId, out soort, out soortType, out opbouw, out merkserie,
                    out kenmerk);

                // Looks only at kenmerk. Either the full word or the abbreviation 'lbk' anywhere
                // in it counts.
                return ((kenmerk.ToLower().Contains("luchtbehandelingskast")) ||
                    (kenmerk.ToLower().Contains("lbk")));
            }
            return false;
        }

        /// <summary>
        /// Definitie method tbv het bepalen of het onderdeel een afleverset bevat
        /// </summary>
        public static Boolean HeeftAfleverset(DhInstantiesModel gebouwmodel, Guid OnderdeelId)
        {
            if (gebouwmodel.GeefInstantieType(OnderdeelId) == DhDbKlasseEnum.OD)
            {
                string soort;
                string soortType;
                string opbouw;
                string merkserie;
                string kenmerk;

                gebouwmodel.GeefOnderdeelDeelObjecten(OnderdeelId, out soort, out soortType, out opbouw, out merkserie,
                    out kenmerk);

                // An OD onderdeel whose soort contains 'distributiesysteem tapwater' and whose
                // opbouw mentions an afleverset.
                return ((soort.ToLower().Contains("distributiesysteem tapwater")) &&
                    (opbouw.ToLower().Contains("afleverset")));
            }
            return false;
        }

        /// <summary>
        /// Definitie method tbv het bepalen of het onderdeel circulatieleidingen bevat
        /// </summary>
        public static Boolean HeeftCirculatieleidingen(DhInstantiesModel gebouwmodel, Guid OnderdeelId)
        {
            if (gebouwmodel.GeefInstantieType(OnderdeelId) == DhDbKlasseEnum.OD)
            {
                string soort;
                string soortType;
                string opbouw;
                string merkserie;
                string kenmerk;

                gebouwmodel.GeefOnderdeelDeelObjecten(OnderdeelId, out soort, out soortType, out opbouw, out merkserie,
                    out kenmerk);

                // Same soort test, with opbouw 'met terreinleidingen' or 'gescheiden circulerend'.
                return ((soort.ToLower().Contains("distributiesysteem tapwater")) &&
                    ((opbouw.ToLower().Contains("met terreinleidingen")) || (opbouw.ToLower().Contains("gescheiden circulerend"))));
            }
            return false;
        }

        public static Boolean HeeftZonneEnergieSysteemVoorTapwater(DhInstantiesModel gebouwmodel, Guid BouwdeelId)
        {
            // Only the first onderdeel in the zonne-energiesysteem relation is classified; further
            // onderdelen are not looked at.
            if (gebouwmodel.GeefInstantieType(BouwdeelId) == DhDbKlasseEnum.BD &&
                RegelgevingDataExtractor.HeeftRelatie(gebouwmodel, BouwdeelId, RegelgevingDataExtractor.cRelatieZonneEnergieSysteem))
            {
                DhBasisGuidLijst ids = gebouwmodel.GeefBouwdeelOnderdelen(BouwdeelId,
                    RegelgevingDataExtractor.cRelatieZonneEnergieSysteem);
                if (ids.Count > 0)
                {
                    string soort;
                    string soortType;
                    string patroon;
                    string merkSerie;
                    string kenmerk;

                    gebouwmodel.GeefOnderdeelDeelObjecten(ids[0], out soort, out soortType, out patroon, out merkSerie,
                        out kenmerk);

                    // Soort must be a zonneboiler or PVT system and the pattern must mention tap
                    // water. The pattern 'voor verwarming en warmtapwater' contains neither
                    // phrase, so a combined system does not count here.
                    return ((soort.ToLower().Contains("zonneboiler") || soort.ToLower().Contains("pvt systeem")) &&
                        (patroon.ToLower().Contains("voor tapwater") || patroon.ToLower().Contains("voor warmtapwater")));
                }
            }

            return false;
        }

        public static Boolean HeeftZonneEnergieSysteemVoorVerwarmenEnTapwater(DhInstantiesModel gebouwmodel, Guid BouwdeelId)
        {
            if (gebouwmodel.GeefInstantieType(BouwdeelId) == DhDbKlasseEnum.BD &&
                RegelgevingDataExtractor.HeeftRelatie(gebouwmodel, BouwdeelId, RegelgevingDataExtractor.cRelatieZonneEnergieSysteem))
            {
                DhBasisGuidLijst ids = gebouwmodel.GeefBouwdeelOnderdelen(BouwdeelId,
                    RegelgevingDataExtractor.cRelatieZonneEnergieSysteem);
                if (ids.Count > 0)
                {
                    string soort;
                    string soortType;
                    string patroon;
                    string merkSerie;
                    string kenmerk;

                    gebouwmodel.GeefOnderdeelDeelObjecten(ids[0], out soort, out soortType, out patroon, out merkSerie,
                        out kenmerk);

                    // Combined heating and tap water systems need exactly this phrase somewhere in
                    // the pattern.
                    return (
                        (soort.ToLower().Contains("zonneboiler") || soort.ToLower().Contains("pvt systeem")) &&
                        patroon.ToLower().Contains("voor verwarming en warmtapwater")
                        );
                }
            }

            return false;
        }

        public static Boolean HeeftZonneEnergieSysteemVoorVerwarmen(DhInstantiesModel gebouwmodel, Guid BouwdeelId)
        {
            if (gebouwmodel.GeefInstantieType(BouwdeelId) == DhDbKlasseEnum.BD &&
                RegelgevingDataExtractor.HeeftRelatie(gebouwmodel, BouwdeelId, RegelgevingDataExtractor.cRelatieZonneEnergieSysteem))
            {
                DhBasisGuidLijst ids = gebouwmodel.GeefBouwdeelOnderdelen(BouwdeelId,
                    RegelgevingDataExtractor.cRelatieZonneEnergieSysteem);
                if (ids.Count > 0)
                {
                    string soort;
                    string soortType;
                    string patroon;
                    string merkSerie;
                    string kenmerk;

                    gebouwmodel.GeefOnderdeelDeelObjecten(ids[0], out soort, out soortType, out patroon, out merkSerie,
                        out kenmerk);

                    // Substring test: the combined pattern 'voor verwarming en warmtapwater' also
                    // contains 'voor verwarming', so a combined system makes this test true as
                    // well as the combined one.
                    return (
                        (soort.ToLower().Contains("zonneboiler") || soort.ToLower().Contains("pvt systeem")) &&
                        patroon.ToLower().Contains("voor verwarming")
                        );
                }
            }

            return false;
        }

        /// <summary>
        /// Definitie method tbv het bepalen of het bouwdeel een pv-systeem bevat
        /// </summary>
        public static Boolean IsPVsysteem(DhInstantiesModel gebouwmodel, Guid BouwdeelId)
        {
            if (gebouwmodel.GeefInstantieType(BouwdeelId) == DhDbKlasseEnum.BD)
            {
                string soort;
                string soortType;
                string opbouw;
                string merkserie;
                string kenmerk;

                gebouwmodel.GeefBouwdeelDeelObjecten(BouwdeelId, out soort, out soortType, out opbouw, out merkserie,
                    out kenmerk);

                // A BD whose lowercased soort contains 'pv systeem'.
                return soort.ToLower().Contains("pv systeem");
            }
            return false;
        }

        /// <summary>
        /// Definitie method tbv het bepalen of het onderdeel een PVT-systeem bevat
        /// </summary>
        public static Boolean IsPVTsysteem(DhInstantiesModel gebouwmodel, Guid OnderdeelId)
        {
            if (gebouwmodel.GeefInstantieType(OnderdeelId) == DhDbKlasseEnum.OD)
            {
                string soort;
                string soortType;
                string patroon;
                string merkSerie;
                string kenmerk;

                gebouwmodel.GeefOnderdeelDeelObjecten(OnderdeelId, out soort, out soortType, out patroon, out merkSerie,
                    out kenmerk);

                // Checked on OD onderdelen rather than bouwdelen, by a soort containing 'pvt
                // systeem'.
                return soort.ToLower().Contains("pvt systeem");
            }
            return false;
        }

        /// <summary>
        /// Definitie method tbv het bepalen of het onderdeel een warmtepompboiler
        /// </summary>
        public static Boolean IsWarmtepompboiler(DhInstantiesModel gebouwmodel, Guid OnderdeelId)
        {
            if (gebouwmodel.GeefInstantieType(OnderdeelId) == DhDbKlasseEnum.OD)
            {
                string soort;
                string soortType;
                string patroon;
                string merkSerie;
                string kenmerk;

                gebouwmodel.GeefOnderdeelDeelObjecten(OnderdeelId, out soort, out soortType, out patroon, out merkSerie,
                    out kenmerk);

                // Decided by the pattern, not by the soort.
                return patroon.ToLower().Contains("warmtepompboiler");
            }
            return false;
        }

        /// <summary>
        /// Definitie method tbv het bepalen of het onderdeel een boosterwarmtepomp bevat
        /// </summary>
        public static Boolean IsBoosterwarmtepomp(DhInstantiesModel gebouwmodel, Guid OnderdeelId)
        {
            // Guid.Empty returns false before the model is queried, so an unset id such as an
            // empty NietPreferentId can be passed in.
            if (OnderdeelId != Guid.Empty && gebouwmodel.GeefInstantieType(OnderdeelId) == DhDbKlasseEnum.OD)
            {
                string soort;
                string soortType;
                string patroon;
                string merkSerie;
                string kenmerk;

                gebouwmodel.GeefOnderdeelDeelObjecten(OnderdeelId, out soort, out soortType, out patroon, out merkSerie,
                    out kenmerk);

                return patroon.ToLower().Contains("boosterwarmtepomp");
            }
            return false;
        }
        public static String GeefInstantieAanduiding(DhInstantiesModel gebouwmodel, Guid instantieId)
        {
            string naam = null;

            Guid namePropId = Guid.Empty;
            DhBouwbesluitEigenschapType instantieNaamType;
            // The 'Naam' property type is looked up by case-insensitive enum parsing and turned
            // into an item id for the instance's class. When the parse fails or no id exists, the
            // plain 'naam' property is read instead.
            if (Enum.TryParse<DhBouwbesluitEigenschapType>("Naam", true, out instantieNaamType))
            {
                namePropId = DhBouwbesluitGlobaal.GeefItemId(gebouwmodel.GeefInstantieType(instantieId),
                    instantieNaamType);
            }

            if (namePropId != Guid.Empty)
            {
                // Read without default or forfaitair values, so only an explicitly entered name
                // counts.
                naam = gebouwmodel.GeefInstantieEigenschapWaarde<string>(instantieId, namePropId, null, false, false);
            }
            else
            {
                DhItem eigenschap = gebouwmodel.GeefInstantieEigenschap(instantieId, "naam");
                if (eigenschap != null)
                    naam = (string) eigenschap.Waarde;
            }

            string result = String.Empty;
            // A null, empty or whitespace name falls back to the model's instance name. Otherwise
            // the name is formatted by DhWaarde.WaardeToString as a string value.
            if (String.IsNullOrWhiteSpace(naam))
                result = gebouwmodel.GeefInstantieNaam(instantieId);
            else
                result = DhWaarde.WaardeToString(eItemWaardeType.DhString, naam);

            return result;
        }

        #endregion

        #region API-METHODEN

        /// <summary>
        /// API Definitie method tbv het bepalen of het instantie type een verblijfsgebied bevat
        /// </summary>
        public static Boolean IsVerblijfsgebied(DhInstantiesModel gebouwmodel, Guid VerblijfsgebiedId)
        {
            // Delegates to the CYMELIA extractor; the wrappers in this region add no test of their
            // own unless their body shows one.
            return CYMELIA.GebouwModelDataExtractor.IsVerblijfsgebied(gebouwmodel, VerblijfsgebiedId);
        }

        /// <summary>
        /// API Definitie method tbv het bepalen of het instantie type een restgebied bevat
        /// </summary>
        public static Boolean IsRestgebied(DhInstantiesModel gebouwmodel, Guid GebiedId)
        {
            return CYMELIA.GebouwModelDataExtractor.IsRestgebied(gebouwmodel, GebiedId);
        }

        /// <summary>
        /// API Definitie method tbv het bepalen of het instance type een verblijfsruimte bevat
        /// </summary>
        public static Boolean IsVerblijfsruimte(DhInstantiesModel gebouwmodel, Guid VerblijfsruimteId)
        {
            return CYMELIA.GebouwModelDataExtractor.IsVerblijfsruimte(gebouwmodel, VerblijfsruimteId);
        }

        /// <summary>
        /// API Definitie method tbv het bepalen of het instance type een verblijfsruimte bedruimte bevat
        /// </summary>
        public static Boolean IsVerblijfsruimteBedruimte(DhInstantiesModel gebouwmodel, Guid VerblijfsruimteId)
        {
            return CYMELIA.GebouwModelDataExtractor.IsVerblijfsruimteBedruimte(gebouwmodel, VerblijfsruimteId);
        }

        /// <summary>
        /// API Definitie method tbv het bepalen of het instance type een verblijfsruimte cel bevat
        /// </summary>
        public static Boolean IsVerblijfsruimteCel(DhInstantiesModel gebouwmodel, Guid VerblijfsruimteId)
        {
            return CYMELIA.GebouwModelDataExtractor.IsVerblijfsruimteCel(gebouwmodel, VerblijfsruimteId);
        }

        public static Boolean IsVerblijfsruimteLogiesverblijf(DhInstantiesModel gebouwmodel, Guid VerblijfsruimteId)
        {
            return CYMELIA.GebouwModelDataExtractor.IsVerblijfsruimteLogiesverblijf(gebouwmodel, VerblijfsruimteId);
        }

        /// <summary>
        /// API Definitie method tbv het bepalen of het instance type een verblijfsruimte met kook bevat
        /// </summary>
        public static Boolean IsVerblijfsruimteMetKook(DhInstantiesModel gebouwmodel, Guid VerblijfsruimteId)
        {
            Boolean result = false;

            // True only for a verblijfsruimte whose Boolean 'opstelplaats voor kooktoestel' is set
            // to true. A missing property counts as false.
            if (RegelgevingDataExtractor.IsVerblijfsruimte(gebouwmodel, VerblijfsruimteId))
            {
                Boolean opstelplaats = false;
                if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(gebouwmodel, VerblijfsruimteId,
                    "opstelplaats voor kooktoestel", out opstelplaats, null))
                {
                    result = opstelplaats;
                }
            }

            return result;
        }

        /// <summary>
        /// API Definitie method tbv het bepalen of het instance type een onbenoemde ruimte bevat
        /// </summary>
        public static Boolean IsOnbenoemdeRuimte(DhInstantiesModel gebouwmodel, Guid RuimteId)
        {
            return CYMELIA.GebouwModelDataExtractor.IsOnbenoemdeRuimte(gebouwmodel, RuimteId);
        }

        /// <summary>
        /// API Definitie method tbv het bepalen of het instance type een toiletruimte bevat
        /// </summary>
        public static Boolean IsToiletruimte(DhInstantiesModel gebouwmodel, Guid RuimteId)
        {
            // Uses the four-argument string overload, so a 'badruimte met toilet' also counts as a
            // toilet room.
            if (gebouwmodel.GeefInstantieType(RuimteId) == DhDbKlasseEnum.RU)
            {
                string soort;
                string soortType;
                string patroon;
                string kenmerk;

                gebouwmodel.GeefRuimteDeelObjecten(RuimteId, out soort, out soortType, out patroon, out kenmerk);

                return RegelgevingDataExtractor.IsToiletruimte(soort, soortType, patroon, kenmerk);
            }
            return false;
        }

        /// <summary>
        /// API Definitie method tbv het bepalen of het instance type lucht-buitenbuitengeluid bevat
        /// </summary>
        public static Boolean IsLuchtBuitenBuitengeluid(DhInstantiesModel gebouwmodel, Guid RuimteId)
        {
            // A room of soort 'buiten' and type 'lucht', the same condition as IsBuitenLucht.
            if (gebouwmodel.GeefInstantieType(RuimteId) == DhDbKlasseEnum.RU)
            {
                string soort;
                string soortType;
                string patroon;
                string kenmerk;

                gebouwmodel.GeefRuimteDeelObjecten(RuimteId, out soort, out soortType, out patroon, out kenmerk);

                return RegelgevingDataExtractor.IsLuchtBuitenBuitengeluid(soort, soortType, patroon, kenmerk);
            }
            return false;
        }

        /// <summary>
        /// API Definitie method tbv het bepalen of het instance type een badruimte bevat
        /// </summary>
        public static Boolean IsBadruimte(DhInstantiesModel gebouwmodel, Guid RuimteId)
        {
            // Either the plain bathroom test or the bathroom-with-toilet test of the CYMELIA
            // extractor is enough.
            return CYMELIA.GebouwModelDataExtractor.IsBadruimte(gebouwmodel, RuimteId) || CYMELIA.GebouwModelDataExtractor.IsBadruimteMetToilet(gebouwmodel, RuimteId);
        }

        /// <summary>
        /// API Definitie method tbv het bepalen of het instance type een Kozijn bevat
        /// </summary>
        public static Boolean IsKozijn(DhInstantiesModel gebouwmodel, Guid KozijnId)
        {
            return CYMELIA.GebouwModelDataExtractor.IsKozijn(gebouwmodel, KozijnId);
        }

        /// <summary>
        /// API Definitie method tbv het bepalen of het instance type een binnendeurkozijn bevat
        /// </summary>
        public static Boolean IsBinnendeurKozijn(DhInstantiesModel gebouwmodel, Guid KozijnId)
        {
            return CYMELIA.GebouwModelDataExtractor.IsBinnendeurKozijn(gebouwmodel, KozijnId);
        }

        /// <summary>
        /// API Definitie method tbv het bepalen of het instance type een brandslanghaspel bevat
        /// </summary>
        public static Boolean IsBrandslanghaspel(DhInstantiesModel gebouwmodel, Guid OnderdeelId)
        {
            // Only the soort, which must be exactly 'brandslanghaspel' after lowercasing, decides
            // the result.
            if (gebouwmodel.GeefInstantieType(OnderdeelId) == DhDbKlasseEnum.OD)
            {
                string soort;
                string soortType;
                string opbouw;
                string kenmerk;
                string definitiefase;

                gebouwmodel.GeefOnderdeelDeelObjecten(OnderdeelId, out soort, out soortType, out opbouw, out kenmerk, out definitiefase);

                return RegelgevingDataExtractor.IsBrandslanghaspel(soort, soortType, kenmerk, definitiefase);
            }
            return false;
        }

        /// <summary>
        /// API Definitie method tbv het bepalen of het instance type een overstek bevat
        /// </summary>
        public static Boolean IsOverstek(DhInstantiesModel gebouwmodel, Guid OverstekId)
        {
            return CYMELIA.GebouwModelDataExtractor.IsOverstek(gebouwmodel, OverstekId);
        }

        /// <summary>
        /// API Definitie method tbv het bepalen of het instance type een belemmering bevat
        /// </summary>
        public static Boolean IsBelemmering(DhInstantiesModel gebouwmodel, Guid BelemmeringId)
        {
            return CYMELIA.GebouwModelDataExtractor.IsBelemmering(gebouwmodel, BelemmeringId);
        }

        /// <summary>
        /// API Definitie method tbv het bepalen of het instance type een Schil bevat
        /// </summary>
        public static Boolean IsSchil(DhInstantiesModel gebouwmodel, Guid SchilId)
        {
            return CYMELIA.GebouwModelDataExtractor.IsSchil(gebouwmodel, SchilId);
        }

        /// <summary>
        /// API Definitie method tbv het bepalen of het instance type een wand bevat
        /// </summary>
        public static Boolean IsWand(DhInstantiesModel gebouwmodel, Guid WandId)
        {
            return CYMELIA.GebouwModelDataExtractor.IsWand(gebouwmodel, WandId);
        }

        /// <summary>
        /// API Definitie method tbv het bepalen of het instance type een binnenwand bevat
        /// </summary>
        public static Boolean IsBinnenwand(DhInstantiesModel gebouwmodel, Guid WandId)
        {
            // A BD whose lowercased soort is exactly 'binnenwand'; the other deel-object strings
            // are passed along but not compared.
            if (gebouwmodel.GeefInstantieType(WandId) == DhDbKlasseEnum.BD)
            {
                string soort;
                string soortType;
                string patroon;
                string merkSerie;
                string kenmerk;

                gebouwmodel.GeefBouwdeelDeelObjecten(WandId, out soort, out soortType, out patroon, out merkSerie, out kenmerk);

                return RegelgevingDataExtractor.IsBinnenwand(soort, soortType, merkSerie, kenmerk);
            }
            return false;
        }

        /// <summary>
        /// API Definitie method tbv het bepalen of het instance type een buitenwand bevat
        /// </summary>
        public static Boolean IsBuitenwand(DhInstantiesModel gebouwmodel, Guid WandId)
        {
            return CYMELIA.GebouwModelDataExtractor.IsBuitenwand(gebouwmodel, WandId);
        }

        /// <summary>
        /// API Definitie method tbv het bepalen of het instance type een kelderwand bevat
        /// </summary>
        public static Boolean IsKelderwand(DhInstantiesModel gebouwmodel, Guid WandId)
        {
            // Exact soort 'kelderwand' on a BD.
            if (gebouwmodel.GeefInstantieType(WandId) == DhDbKlasseEnum.BD)
            {
                string soort;
                string soortType;
                string opbouw;
                string merkserie;
                string kenmerk;

                gebouwmodel.GeefBouwdeelDeelObjecten(WandId, out soort, out soortType, out opbouw, out merkserie, out kenmerk);

                return RegelgevingDataExtractor.IsKelderwand(soort, soortType, merkserie, kenmerk);
            }
            return false;
        }

        /// <summary>
        /// API Definitie method tbv het bepalen of het instance type een keldervloer bevat
        /// </summary>
        public static Boolean IsKeldervloer(DhInstantiesModel gebouwmodel, Guid VloerId)
        {
            // Exact soort 'keldervloer' on a BD.
            if (gebouwmodel.GeefInstantieType(VloerId) == DhDbKlasseEnum.BD)
            {
                string soort;
                string soortType;
                string opbouw;
                string merkserie;
                string kenmerk;

                gebouwmodel.GeefBouwdeelDeelObjecten(VloerId, out soort, out soortType, out opbouw, out merkserie, out kenmerk);

                return RegelgevingDataExtractor.IsKeldervloer(soort, soortType, merkserie, kenmerk);
            }
            return false;
        }

        /// <summary>
        /// API Definitie method tbv het bepalen of het instance type een kruipruimtewand bevat
        /// </summary>
        public static Boolean IsKruipruimtewand(DhInstantiesModel gebouwmodel, Guid WandId)
        {
            // Exact soort 'kruipruimte wand', written with a space.
            if (gebouwmodel.GeefInstantieType(WandId) == DhDbKlasseEnum.BD)
            {
                string soort;
                string soortType;
                string opbouw;
                string merkserie;
                string kenmerk;

                gebouwmodel.GeefBouwdeelDeelObjecten(WandId, out soort, out soortType, out opbouw, out merkserie, out kenmerk);

                return RegelgevingDataExtractor.IsKruipruimtewand(soort, soortType, merkserie, kenmerk);
            }
            return false;
        }

        /// <summary>
        /// API Definitie method tbv het bepalen of het instance type een kruipruimtevloer bevat
        /// </summary>
        public static Boolean IsKruipruimtevloer(DhInstantiesModel gebouwmodel, Guid VloerId)
        {
            // Exact soort 'kruipruimte vloer', written with a space.
            if (gebouwmodel.GeefInstantieType(VloerId) == DhDbKlasseEnum.BD)
            {
                string soort;
                string soortType;
                string opbouw;
                string merkserie;
                string kenmerk;

                gebouwmodel.GeefBouwdeelDeelObjecten(VloerId, out soort, out soortType, out opbouw, out merkserie, out kenmerk);

                return RegelgevingDataExtractor.IsKruipruimtevloer(soort, soortType, merkserie, kenmerk);
            }
            return false;
        }

        /// <summary>
        /// API Definitie method tbv het bepalen of het instance type een vloer bevat
        /// </summary>
        public static Boolean IsVloer(DhInstantiesModel gebouwmodel, Guid VloerId)
        {
            return CYMELIA.GebouwModelDataExtractor.IsVloer(gebouwmodel, VloerId);
        }

        /// <summary>
        /// Definitie method tbv het bepalen of het instance type een Verdiepingsvloer bevat
        /// </summary>
        public static Boolean IsVerdiepingsvloer(DhInstantiesModel gebouwmodel, Guid VloerId)
        {
            return CYMELIA.GebouwModelDataExtractor.IsVerdiepingsvloer(gebouwmodel, VloerId);
        }

        /// <summary>
        /// Definitie method tbv het bepalen of het instance type een Begane Grond Vloer bevat
        /// </summary>
        public static Boolean IsBeganeGrondvloer(DhInstantiesModel gebouwmodel, Guid VloerId)
        {
            return CYMELIA.GebouwModelDataExtractor.IsBeganeGrondvloer(gebouwmodel, VloerId);
        }

        /// <summary>
        /// Definitie method tbv het bepalen of het onderdeel een knoop langs de perimeter van de vloer is
        /// </summary>
        public static Boolean IsPerimeterVloer(DhInstantiesModel gebouwmodel, Guid OnderdeelId)
        {
            // A knoop onderdeel with one of the two foundation junction opbouwen.
            // IsLineaireKoudebrug accepts exactly the other knoop onderdelen, so every knoop falls
            // into one of the two groups.
            if (gebouwmodel.GeefInstantieType(OnderdeelId) == DhDbKlasseEnum.OD)
            {
                string soort;
                string soortType;
                string opbouw;
                string merkserie;
                string kenmerk;

                gebouwmodel.GeefOnderdeelDeelObjecten(OnderdeelId, out soort, out soortType, out opbouw, out merkserie, out kenmerk);

                return (soort.ToLower() == "knoop" &&
                    (opbouw.ToLower() == "fundering - begane grondvloer" ||
                    opbouw.ToLower() == "fundering - gevel"));
            }
            return false;
        }

        /// <summary>
        /// Definitie method tbv het bepalen of het onderdeel een lineaire koudebrug is
        /// </summary>
        public static Boolean IsLineaireKoudebrug(DhInstantiesModel gebouwmodel, Guid OnderdeelId)
        {
            if (gebouwmodel.GeefInstantieType(OnderdeelId) == DhDbKlasseEnum.OD)
            {
                string soort;
                string soortType;
                string opbouw;
                string merkserie;
                string kenmerk;

                gebouwmodel.GeefOnderdeelDeelObjecten(OnderdeelId, out soort, out soortType, out opbouw, out merkserie, out kenmerk);

                // Complement of IsPerimeterVloer among knoop onderdelen: a knoop whose opbouw is
                // neither foundation junction.
                return (
                    soort.ToLower() == "knoop" &&
                    (opbouw.ToLower() != "fundering - begane grondvloer" &&
                    opbouw.ToLower() != "fundering - gevel"));
            }
            return false;
        }

        /// <summary>
        /// API Definitie method tbv het bepalen of het instance type een Dak bevat
        /// </summary>
        public static Boolean IsDak(DhInstantiesModel gebouwmodel, Guid DakId)
        {
            return CYMELIA.GebouwModelDataExtractor.IsDak(gebouwmodel, DakId);
        }

        /// <summary>
        /// API Definitie method tbv het bepalen of het instance type een raam bevat
        /// </summary>
        public static Boolean IsRaam(DhInstantiesModel gebouwmodel, Guid OnderdeelId)
        {
            // The string test accepts soort 'raam' or kenmerk 'raam'.
            if (gebouwmodel.GeefInstantieType(OnderdeelId) == DhDbKlasseEnum.OD)
            {
                string soort;
                string soortType;
                string opbouw;
                string merkserie;
                string kenmerk;

                gebouwmodel.GeefOnderdeelDeelObjecten(OnderdeelId, out soort, out soortType, out opbouw,
                    out merkserie, out kenmerk);

                return RegelgevingDataExtractor.IsRaam(soort, soortType, merkserie, kenmerk);
            }
            return false;
        }

        /// <summary>
        /// API Definitie method tbv het bepalen of het instance type een paneel bevat
        /// </summary>
        public static Boolean IsPaneel(DhInstantiesModel gebouwmodel, Guid OnderdeelId)
        {
            if (gebouwmodel.GeefInstantieType(OnderdeelId) == DhDbKlasseEnum.OD)
            {
                string soort;
                string soortType;
                string opbouw;
                string merkserie;
                string kenmerk;

                gebouwmodel.GeefOnderdeelDeelObjecten(OnderdeelId, out soort, out soortType, out opbouw,
                    out merkserie, out kenmerk);

                return RegelgevingDataExtractor.IsPaneel(soort, soortType, merkserie, kenmerk);
            }
            return false;
        }

        /// <summary>
        /// API Definitie method tbv het bepalen of het instance type een paneelverdeling bevat
        /// </summary>
        public static Boolean IsPaneelverdeling(DhInstantiesModel gebouwmodel, Guid OnderdeelId)
        {
            if (gebouwmodel.GeefInstantieType(OnderdeelId) == DhDbKlasseEnum.OD)
            {
                string soort;
                string soortType;
                string opbouw;
                string merkserie;
                string kenmerk;

                gebouwmodel.GeefOnderdeelDeelObjecten(OnderdeelId, out soort, out soortType, out opbouw,
                    out merkserie, out kenmerk);

                // Decided by the opbouw alone, which must be exactly 'paneelverdeling'.
                return (opbouw.ToLower() == "paneelverdeling");
            }
            return false;
        }

        /// <summary>
        /// API Definitie method tbv het bepalen of het instance type een deur bevat
        /// </summary>
        public static Boolean IsDeur(DhInstantiesModel gebouwmodel, Guid OnderdeelId)
        {
            // Soort containing 'deur', or a kozijnvulling whose kenmerk contains 'deur'.
            if (gebouwmodel.GeefInstantieType(OnderdeelId) == DhDbKlasseEnum.OD)
            {
                string soort;
                string soortType;
                string opbouw;
                string merkserie;
                string kenmerk;

                gebouwmodel.GeefOnderdeelDeelObjecten(OnderdeelId, out soort, out soortType, out opbouw, out merkserie, out kenmerk);

                return RegelgevingDataExtractor.IsDeur(soort, soortType, merkserie, kenmerk);
            }
            return false;
        }

        /// <summary>
        /// API Definitie method tbv het bepalen of het instance type een isolatie bevat
        /// </summary>
        public static Boolean IsIsolatie(DhInstantiesModel gebouwmodel, Guid OnderdeelId)
        {
            if (gebouwmodel.GeefInstantieType(OnderdeelId) == DhDbKlasseEnum.OD)
            {
                string soort;
                string soortType;
                string opbouw;
                string merkserie;
                string kenmerk;

                gebouwmodel.GeefOnderdeelDeelObjecten(OnderdeelId, out soort, out soortType, out opbouw, out merkserie, out kenmerk);

                return RegelgevingDataExtractor.IsIsolatie(soort, soortType, merkserie, kenmerk);
            }
            return false;
        }

        /// <summary>
        /// API Definitie method tbv het bepalen of het instance type een luchtspouw bevat
        /// </summary>
        public static Boolean IsLuchtspouw(DhInstantiesModel gebouwmodel, Guid OnderdeelId)
        {
            if (gebouwmodel.GeefInstantieType(OnderdeelId) == DhDbKlasseEnum.OD)
            {
                string soort;
                string soortType;
                string opbouw;
                string merkserie;
                string kenmerk;

                gebouwmodel.GeefOnderdeelDeelObjecten(OnderdeelId, out soort, out soortType, out opbouw, out merkserie, out kenmerk);

                return RegelgevingDataExtractor.IsLuchtspouw(soort, soortType, merkserie, kenmerk);
            }
            return false;
        }

        /// <summary>
        /// API Definitie method tbv het bepalen of het instance type een kozijnprofiel bevat
        /// </summary>
        public static Boolean IsKozijnprofiel(DhInstantiesModel gebouwmodel, Guid OnderdeelId)
        {
            // Soort 'kozijnprofiel' or 'kozijn profielserie'.
            if (gebouwmodel.GeefInstantieType(OnderdeelId) == DhDbKlasseEnum.OD)
            {
                string soort;
                string soortType;
                string opbouw;
                string merkserie;
                string kenmerk;

                gebouwmodel.GeefOnderdeelDeelObjecten(OnderdeelId, out soort, out soortType, out opbouw, out merkserie, out kenmerk);

                return RegelgevingDataExtractor.IsKozijnprofiel(soort, soortType, merkserie, kenmerk);
            }
            return false;
        }

        /// <summary>
        /// API Definitie method tbv het bepalen of het instance type een glasvlak bevat
        /// </summary>
        public static Boolean IsGlasvlak(DhInstantiesModel gebouwmodel, Guid OnderdeelId)
        {
            Boolean result = false;
            if (gebouwmodel.GeefInstantieType(OnderdeelId) == DhDbKlasseEnum.OD)
            {
                string soort;
                string soortType;
                string opbouw;
                string merkserie;
                string kenmerk;

                gebouwmodel.GeefOnderdeelDeelObjecten(OnderdeelId, out soort, out soortType, out opbouw, out merkserie, out kenmerk);

                // The soort test is broad (raam, anything with glas, beglazing or deur), so a
                // positive 'LTA waarde' is required as well. A missing value or 0 gives false.
                if (RegelgevingDataExtractor.IsGlasvlak(soort, soortType, merkserie, kenmerk))
                {
                    Double waarde = 0;
                    if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(gebouwmodel, OnderdeelId, "LTA waarde",
                        out waarde, null))
                    {
                        result = (waarde > 0);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// API Definitie method tbv het bepalen of het instance type een lichtkoepel bevat
        /// </summary>
        public static Boolean IsLichtKoepel(DhInstantiesModel gebouwmodel, Guid OnderdeelId)
        {
            Boolean result = false;
            if (gebouwmodel.GeefInstantieType(OnderdeelId) == DhDbKlasseEnum.OD)
            {
                string soort;
                string soortType;
                string opbouw;
                string merkserie;
                string kenmerk;

                gebouwmodel.GeefOnderdeelDeelObjecten(OnderdeelId, out soort, out soortType, out opbouw, out merkserie, out kenmerk);

                // Substring test on the soort.
                if (soort.ToLower().Contains("lichtkoepel"))
                {
                    result = true;
                }
            }
            return result;
        }

        /// <summary>
        /// API Definitie method tbv het bepalen of het instance type een dakraam bevat
        /// </summary>
        public static Boolean IsDakraam(DhInstantiesModel gebouwmodel, Guid OnderdeelId)
        {
            Boolean result = false;

            // The soort starts empty, so an instance that is neither an onderdeel (OD) nor a bouwdeel (BD)
            // returns false.
            string soort = "";
            string soortType;
            string opbouw;
            string merkserie;
            string kenmerk;
            if (gebouwmodel.GeefInstantieType(OnderdeelId) == DhDbKlasseEnum.OD)
            {
                gebouwmodel.GeefOnderdeelDeelObjecten(OnderdeelId, out soort, out soortType, out opbouw, out merkserie, out kenmerk);
            }
            else if (gebouwmodel.GeefInstantieType(OnderdeelId) == DhDbKlasseEnum.BD)
            {
                gebouwmodel.GeefBouwdeelDeelObjecten(OnderdeelId, out soort, out soortType, out opbouw, out merkserie, out kenmerk);
            }

            if (soort.ToLower().Contains("raam"))
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// API Definitie method tbv het bepalen of het instance type een enkel glas bevat
        /// </summary>
        public static Boolean IsEnkelGlas(DhInstantiesModel gebouwmodel, Guid OnderdeelId)
        {
            // Decided by the pattern 'enkel glas', not by the soort.
            if (gebouwmodel.GeefInstantieType(OnderdeelId) == DhDbKlasseEnum.OD)
            {
                string soort;
                string soortType;
                string opbouw;
                string merkserie;
                string kenmerk;

                gebouwmodel.GeefOnderdeelDeelObjecten(OnderdeelId, out soort, out soortType, out opbouw, out merkserie, out kenmerk);

                return RegelgevingDataExtractor.IsEnkelGlas(soort, soortType, merkserie, kenmerk);
            }
            return false;
        }

        /// <summary>
        /// API Definitie method tbv het bepalen of het instance type een afzuigkap bevat
        /// </summary>
        public static Boolean IsAfzuigkap(DhInstantiesModel gebouwmodel, Guid OnderdeelId)
        {
            if (gebouwmodel.GeefInstantieType(OnderdeelId) == DhDbKlasseEnum.OD)
            {
                string soort;
                string soortType;
                string opbouw;
                string merkserie;
                string kenmerk;

                gebouwmodel.GeefOnderdeelDeelObjecten(OnderdeelId, out soort, out soortType, out opbouw, out merkserie, out kenmerk);

                // Soort containing 'afzuigkap'.
                return (soort.ToLower().Contains("afzuigkap"));
            }
            return false;
        }

        /// <summary>
        /// Definitie method tbv het bepalen of het instance type een afvoerventilator bevat
        /// </summary>
        public static Boolean IsAfvoerVentilator(DhInstantiesModel gebouwmodel, Guid OnderdeelId)
        {
            if (gebouwmodel.GeefInstantieType(OnderdeelId) == DhDbKlasseEnum.OD)
            {
                string soort;
                string soortType;
                string opbouw;
                string merkserie;
                string kenmerk;

                gebouwmodel.GeefOnderdeelDeelObjecten(OnderdeelId, out soort, out soortType, out opbouw, out merkserie, out kenmerk);

                // Soort must contain 'ventilator afvoer' in that word order.
                return (soort.ToLower().Contains("ventilator afvoer"));
            }
            return false;
        }

        /// <summary>
        /// Definitie method tbv het bepalen of het instance type een suskast of rooster bevat
        /// </summary>
        public static Boolean IsSuskastOfRooster(DhInstantiesModel gebouwmodel, Guid OnderdeelId)
        {
            if (gebouwmodel.GeefInstantieType(OnderdeelId) == DhDbKlasseEnum.OD)
            {
                string soort;
                string soortType;
                string opbouw;
                string merkserie;
                string kenmerk;

                gebouwmodel.GeefOnderdeelDeelObjecten(OnderdeelId, out soort, out soortType, out opbouw, out merkserie, out kenmerk);

                // Combines the ventilation grille list (ventilatie-, brand-, deur-, kozijn- and
                // muurrooster) with suskast. Overdruk- and raamrooster are not in that list,
                // though IsVoorzieningLuchtverversing accepts them.
                return RegelgevingDataExtractor.IsSuskastOfRooster(soort, soortType, merkserie, kenmerk);
            }
            return false;
        }

        /// <summary>
        /// API Definitie method tbv het bepalen of het instance type een suskast bevat
        /// </summary>
        public static Boolean IsSuskast(DhInstantiesModel gebouwmodel, Guid OnderdeelId)
        {
            if (gebouwmodel.GeefInstantieType(OnderdeelId) == DhDbKlasseEnum.OD)
            {
                string soort;
                string soortType;
                string opbouw;
                string merkserie;
                string kenmerk;

                gebouwmodel.GeefOnderdeelDeelObjecten(OnderdeelId, out soort, out soortType, out opbouw, out merkserie, out kenmerk);

                return RegelgevingDataExtractor.IsSuskast(soort, soortType, merkserie, kenmerk);
            }
            return false;
        }

        /// <summary>
        /// API Definitie method tbv het bepalen of het instance type een zelfregelend rooster bevat
        /// </summary>
        public static Boolean IsZelfregelendRooster(DhInstantiesModel gebouwmodel, Guid OnderdeelId)
        {
            if (gebouwmodel.GeefInstantieType(OnderdeelId) == DhDbKlasseEnum.OD)
            {
                // Only the Boolean property 'zelfregelend' decides; a missing property gives
                // false.
                Boolean resultaat = false;
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(gebouwmodel, OnderdeelId, "zelfregelend", out resultaat, null);
                return resultaat;
            }
            return false;
        }

        /// <summary>
        /// API Definitie method tbv het bepalen of het instance type een kier, naad of beglazingsrand bevat
        /// </summary>
        public static Boolean IsKierNaadOfRand(DhInstantiesModel gebouwmodel, Guid OnderdeelId)
        {
            if (gebouwmodel.GeefInstantieType(OnderdeelId) == DhDbKlasseEnum.OD)
            {
                string soort;
                string soortType;
                string opbouw;
                string merkserie;
                string kenmerk;

                gebouwmodel.GeefOnderdeelDeelObjecten(OnderdeelId, out soort, out soortType, out opbouw, out merkserie, out kenmerk);

                // The string test compares the soort exactly, without lowercasing, against 'kier',
                // 'naad' and 'beglazingsrand'.
                return RegelgevingDataExtractor.IsKierNaadOfRand(soort, soortType, merkserie, kenmerk);
            }
            return false;
        }

        /// <summary>
        /// API Definitie method tbv het bepalen of het instance type een voorziening luchtverversing bevat
        /// </summary>
        public static Boolean IsVoorzieningLuchtverversing(DhInstantiesModel gebouwmodel, Guid OnderdeelId)
        {
            if (gebouwmodel.GeefInstantieType(OnderdeelId) == DhDbKlasseEnum.OD)
            {
                string soort;
                string soortType;
                string opbouw;
                string merkserie;
                string kenmerk;

                gebouwmodel.GeefOnderdeelDeelObjecten(OnderdeelId, out soort, out soortType, out opbouw, out merkserie, out kenmerk);

                // Accepts any soort containing 'ventilatie', 'suskast' or one of several grille
                // words.
                return RegelgevingDataExtractor.IsVoorzieningLuchtverversing(soort, soortType, merkserie, kenmerk);
            }
            return false;
        }

        /// <summary>
        /// API Definitie method tbv het bepalen of het instance type een spuivoorziening bevat
        /// </summary>
        public static Boolean IsSpuivoorziening(DhInstantiesModel gebouwmodel, Guid OnderdeelId)
        {
            if (gebouwmodel.GeefInstantieType(OnderdeelId) == DhDbKlasseEnum.OD)
            {
                Double hoek = 0;
                Double oppervlak = 0;
                // The angle is only read when an 'oppervlakte' value exists, and the result is
                // hoek > 0, so an area alone is not enough. Example: oppervlakte 0.5 with hoek 30
                // gives true; without oppervlakte the result is false whatever the angle.
                if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(gebouwmodel, OnderdeelId, "oppervlakte",
                    out oppervlak, null))
                {
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(gebouwmodel, OnderdeelId, "hoek",
                        out hoek, null);
                }
                return (hoek > 0);
            }
            return false;
        }

        /// <summary>
        /// API Definitie method tbv het bepalen of het instance type een verlichting bevat
        /// </summary>
        public static Boolean IsVerlichting(DhInstantiesModel gebouwmodel, Guid OnderdeelId)
        {
            if (gebouwmodel.GeefInstantieType(OnderdeelId) == DhDbKlasseEnum.OD)
            {
                string soort;
                string soortType;
                string opbouw;
                string merkSerie;
                string kenmerk;

                gebouwmodel.GeefOnderdeelDeelObjecten(OnderdeelId, out soort, out soortType, out opbouw, out merkSerie, out kenmerk);

                // Exact match of the lowercased soort against a fixed list of lighting names.
                return RegelgevingDataExtractor.IsVerlichting(soort, soortType, merkSerie, kenmerk);
            }
            return false;
        }

        /// <summary>
        /// API Definitie method tbv het bepalen slaapgebied
        /// </summary>
        public static Boolean IsBedgebied(DhInstantiesModel gebouwmodel, Guid RuimtegroepId)
        {
            Boolean result = false;
            // A verblijfsgebied counts when any of its verblijfsruimtes is a bedruimte. The loop
            // checks all rooms even after a match.
            if (RegelgevingDataExtractor.IsVerblijfsgebied(gebouwmodel, RuimtegroepId))
            {
                DhBasisGuidLijst ruimtes = RegelgevingDataExtractor.GeefVerblijfsruimtes(gebouwmodel, RuimtegroepId);
                for (int r = 0; r < ruimtes.Count; r++)
                {
                    if (RegelgevingDataExtractor.IsVerblijfsruimteBedruimte(gebouwmodel, ruimtes[r]))
                    {
                        result = true;
                    }
                }
            }
            return result;
        }

        public static Boolean IsGebruiksfunctie(DhInstantiesModel gebouwmodel, Guid RuimtegroepId)
        {
            return CYMELIA.GebouwModelDataExtractor.IsGebruiksfunctie(gebouwmodel, RuimtegroepId);
        }

        /// <summary>
        /// Definitie method tbv het bepalen of het instance type een energieprestatiegroep bevat
        /// </summary>
        public static Boolean IsEnergiePrestatieGroep(DhInstantiesModel gebouwmodel, Guid RuimtegroepId)
        {
            // Any RUG with soort 'energieprestatiegroep', so rekenzones, verlichtingszones,
            // klimatiseringszones and onverwarmde zones all pass this broader test.
            if (gebouwmodel.GeefInstantieType(RuimtegroepId) == DhDbKlasseEnum.RUG)
            {
                string soort;
                string soortType;
                string patroon;
                string kenmerk;

                gebouwmodel.GeefRuimtegroepDeelObjecten(RuimtegroepId, out soort, out soortType, out patroon, out kenmerk);

                return RegelgevingDataExtractor.IsEnergiePrestatieGroep(soort, soortType, kenmerk);
            }
            return false;
        }

        /// <summary>
        /// Definitie method tbv het bepalen of het instance type een rekenzone bevat
        /// </summary>
        public static Boolean IsRekenzone(DhInstantiesModel gebouwmodel, Guid RuimtegroepId)
        {
            // An energieprestatiegroep whose soort type is 'rekenzone'.
            if (gebouwmodel.GeefInstantieType(RuimtegroepId) == DhDbKlasseEnum.RUG)
            {
                string soort;
                string soortType;
                string patroon;
                string kenmerk;

                gebouwmodel.GeefRuimtegroepDeelObjecten(RuimtegroepId, out soort, out soortType, out patroon, out kenmerk);

                return RegelgevingDataExtractor.IsRekenzone(soort, soortType, kenmerk);
            }
            return false;
        }

        /// <summary>
        /// Definitie method tbv het bepalen of het instance type een verlichtingszone bevat
        /// </summary>
        public static Boolean IsVerlichtingszone(DhInstantiesModel gebouwmodel, Guid RuimtegroepId)
        {
            if (gebouwmodel.GeefInstantieType(RuimtegroepId) == DhDbKlasseEnum.RUG)
            {
                string soort;
                string soortType;
                string patroon;
                string kenmerk;

                gebouwmodel.GeefRuimtegroepDeelObjecten(RuimtegroepId, out soort, out soortType, out patroon, out kenmerk);

                return RegelgevingDataExtractor.IsVerlichtingszone(soort, soortType, kenmerk);
            }
            return false;
        }

        /// <summary>
        /// Definitie method tbv het bepalen of het instance type een klimatiseringszone bevat
        /// </summary>
        public static Boolean IsKlimatiseringszone(DhInstantiesModel gebouwmodel, Guid RuimtegroepId)
        {
            // An energieprestatiegroep whose soort type is 'klimatiseringszone'.
            if (gebouwmodel.GeefInstantieType(RuimtegroepId) == DhDbKlasseEnum.RUG)
            {
                string soort;
                string soortType;
                string patroon;
                string kenmerk;

                gebouwmodel.GeefRuimtegroepDeelObjecten(RuimtegroepId, out soort, out soortType, out patroon, out kenmerk);

                return RegelgevingDataExtractor.IsKlimatiseringszone(soort, soortType, kenmerk);
            }
            return false;
        }

        /// <summary>
        /// Definitie method tbv het bepalen of het instance type een onverwarmde zone bevat
        /// </summary>
        public static Boolean IsOnverwarmdeZone(DhInstantiesModel gebouwmodel, Guid RuimtegroepId)
        {
            if (gebouwmodel.GeefInstantieType(RuimtegroepId) == DhDbKlasseEnum.RUG)
            {
                string soort;
                string soortType;
                string patroon;
                string kenmerk;

                gebouwmodel.GeefRuimtegroepDeelObjecten(RuimtegroepId, out soort, out soortType, out patroon, out kenmerk);

                return RegelgevingDataExtractor.IsOnverwarmdeZone(soort, soortType, kenmerk);
            }
            return false;
        }

        /// <summary>
        /// API Definitie method tbv het bepalen of het instance type een brandcompartiment bevat
        /// </summary>
        public static Boolean IsBrandcompartiment(DhInstantiesModel gebouwmodel, Guid RuimtegroepId)
        {
            return CYMELIA.GebouwModelDataExtractor.IsBrandcompartiment(gebouwmodel, RuimtegroepId);
        }

        /// <summary>
        /// API Definitie method tbv het bepalen of het instance type een subbrandcompartiment bevat
        /// </summary>
        public static Boolean IsSubBrandcompartiment(DhInstantiesModel gebouwmodel, Guid RuimtegroepId)
        {
            return CYMELIA.GebouwModelDataExtractor.IsSubBrandcompartiment(gebouwmodel, RuimtegroepId);
        }

        /// <summary>
        /// API Definitie method tbv het bepalen of het instance type een beschermd subbrandcompartiment bevat
        /// </summary>
        public static Boolean IsBeschermdSubBrandcompartiment(DhInstantiesModel gebouwmodel, Guid RuimtegroepId)
        {
            return CYMELIA.GebouwModelDataExtractor.IsBeschermdSubBrandcompartiment(gebouwmodel, RuimtegroepId);
        }

        public static Boolean IsVluchtrouteSubBrandcompartiment(DhInstantiesModel gebouwmodel, Guid RuimtegroepId)
        {
            // Exact soort 'vluchtroute binnen subbrandcompartiment' on a RUG.
            if (gebouwmodel.GeefInstantieType(RuimtegroepId) == DhDbKlasseEnum.RUG)
            {
                string soort;
                string soortType;
                string patroon;
                string kenmerk;

                gebouwmodel.GeefRuimtegroepDeelObjecten(RuimtegroepId, out soort, out soortType, out patroon, out kenmerk);

                return (IsVluchtrouteSubBrandcompartiment(soort, soortType, kenmerk));
            }
            return false;
        }

        /// <summary>
        /// API Definitie method tbv het bepalen of het instance type vluchtroute bevat
        /// </summary>
        public static Boolean IsVluchtroute(DhInstantiesModel gebouwmodel, Guid RuimtegroepId)
        {
            return CYMELIA.GebouwModelDataExtractor.IsVluchtroute(gebouwmodel, RuimtegroepId);
        }

        /// <summary>
        /// Definitie method tbv het bepalen of het instance type een loopafstand bevat
        /// </summary>
        public static Boolean IsLoopafstandGecorrigeerd(DhInstantiesModel gebouwmodel, Guid RuimtegroepId)
        {
            // Soort 'loopafstand' with type 'gecorrigeerd'; IsLoopafstandWerkelijk takes the
            // 'werkelijk' type instead.
            if (gebouwmodel.GeefInstantieType(RuimtegroepId) == DhDbKlasseEnum.RUG)
            {
                string soort;
                string soortType;
                string patroon;
                string kenmerk;

                gebouwmodel.GeefRuimtegroepDeelObjecten(RuimtegroepId, out soort, out soortType, out patroon, out kenmerk);

                return RegelgevingDataExtractor.IsLoopafstandGecorrigeerd(soort, soortType, kenmerk);
            }
            return false;
        }

        /// <summary>
        /// Definitie method tbv het bepalen of het instance type een loopafstand bevat
        /// </summary>
        public static Boolean IsLoopafstandWerkelijk(DhInstantiesModel gebouwmodel, Guid RuimtegroepId)
        {
            if (gebouwmodel.GeefInstantieType(RuimtegroepId) == DhDbKlasseEnum.RUG)
            {
                string soort;
                string soortType;
                string patroon;
                string kenmerk;

                gebouwmodel.GeefRuimtegroepDeelObjecten(RuimtegroepId, out soort, out soortType, out patroon, out kenmerk);

                return RegelgevingDataExtractor.IsLoopafstandWerkelijk(soort, soortType, kenmerk);
            }
            return false;
        }

        /// <summary>
        /// Definitie method tbv het bepalen of het instance type een gemeenschappelijke functie bevat
        /// </summary>
        public static Boolean IsGemeenschappelijkeFunctie(DhInstantiesModel gebouwmodel, Guid RuimtegroepId)
        {
            if (gebouwmodel.GeefInstantieType(RuimtegroepId) == DhDbKlasseEnum.RUG)
            {
                string soort;
                string soortType;
                string patroon;
                string kenmerk;

                gebouwmodel.GeefRuimtegroepDeelObjecten(RuimtegroepId, out soort, out soortType, out patroon, out kenmerk);

                return RegelgevingDataExtractor.IsGemeenschappelijkeFunctie(soort, soortType, kenmerk);
            }
            return false;
        }

        /// <summary>
        /// Definitie method tbv het bepalen of het instance type een woonfunctie voor particulier eigendom bevat
        /// </summary>
        public static Boolean IsWoonfunctieVoorParticulierEigendom(DhInstantiesModel gebouwmodel, Guid RuimtegroepId)
        {
            // Woonfunctie of type 'voor particulier eigendom'.
            if (gebouwmodel.GeefInstantieType(RuimtegroepId) == DhDbKlasseEnum.RUG)
            {
                string soort;
                string soortType;
                string patroon;
                string kenmerk;

                gebouwmodel.GeefRuimtegroepDeelObjecten(RuimtegroepId, out soort, out soortType, out patroon, out kenmerk);

                return IsWoonfunctieVoorParticulierEigendom(soort, soortType, kenmerk);
            }
            return false;
        }

        /// <summary>
        /// Definitie method tbv het bepalen of het instance type een woonfunctie voor studenten bevat
        /// </summary>
        public static Boolean IsWoonfunctieVoorStudenten(DhInstantiesModel gebouwmodel, Guid RuimtegroepId)
        {
            if (gebouwmodel.GeefInstantieType(RuimtegroepId) == DhDbKlasseEnum.RUG)
            {
                string soort;
                string soortType;
                string patroon;
                string kenmerk;

                gebouwmodel.GeefRuimtegroepDeelObjecten(RuimtegroepId, out soort, out soortType, out patroon, out kenmerk);

                return IsWoonfunctieVoorStudenten(soort, soortType, kenmerk);
            }
            return false;
        }

        /// <summary>
        /// Definitie method tbv het bepalen of het instance type een woonfunctie voor zorg bevat
        /// </summary>
        public static Boolean IsWoonfunctieVoorZorg(DhInstantiesModel gebouwmodel, Guid RuimtegroepId)
        {
            if (gebouwmodel.GeefInstantieType(RuimtegroepId) == DhDbKlasseEnum.RUG)
            {
                string soort;
                string soortType;
                string patroon;
                string kenmerk;

                gebouwmodel.GeefRuimtegroepDeelObjecten(RuimtegroepId, out soort, out soortType, out patroon, out kenmerk);

                return IsWoonfunctieVoorZorg(soort, soortType, kenmerk);
            }
            return false;
        }

        public static Boolean IsWoonfunctieVoorKamerGewijzeVerhuur(DhInstantiesModel gebouwmodel, Guid RuimtegroepId)
        {
            if (gebouwmodel.GeefInstantieType(RuimtegroepId) == DhDbKlasseEnum.RUG)
            {
                string soort;
                string soortType;
                string patroon;
                string kenmerk;

                gebouwmodel.GeefRuimtegroepDeelObjecten(RuimtegroepId, out soort, out soortType, out patroon, out kenmerk);

                return IsWoonfunctieVoorKamerGewijzeVerhuur(soort, soortType, kenmerk);
            }
            return false;
        }
        /// <summary>
        /// API Definitie method tbv het bepalen of het instance type een Woonfunctie bevat
        /// </summary>
        public static Boolean IsWoonfunctie(DhInstantiesModel gebouwmodel, Guid gebruiksfunctieId)
        {
            return CYMELIA.GebouwModelDataExtractor.IsWoonfunctie(gebouwmodel, gebruiksfunctieId);
        }

        private static Boolean IsWoonfunctie(string soort, string type, string kenmerk)
        {
            // The type is trimmed first and an empty type is accepted, so a woonfunctie without
            // subtype matches. 'voor studenten' and 'voor particulier eigendom' are not in this
            // list.
            type = type.Trim();
            return soort.ToLower() == "woonfunctie" && (type.ToLower() == "" ||
                type.ToLower() == "niet gelegen in een woongebouw" ||
                type.ToLower() == "gelegen in een woongebouw" ||
                type.ToLower() == "van een woonwagen" ||
                type.ToLower() == "voor zorg" ||
                type.ToLower() == "voor kamergewijze verhuur");
        }

        private static Boolean IsWoonfunctieVanEenWoonwagen(string soort, string type, string kenmerk)
        {
            // Here the type is not trimmed, so surrounding spaces make the comparison fail.
            return soort.ToLower() == "woonfunctie" &&
                type.ToLower() == "van een woonwagen";
        }

        public static Boolean IsWoonfunctieVanEenWoonwagen(DhInstantiesModel gebouwmodel, Guid gebruiksfunctieId)
        {
            if (gebouwmodel.GeefInstantieType(gebruiksfunctieId) == DhDbKlasseEnum.RUG)
            {
                string soort;
                string soortType;
                string patroon;
                string kenmerk;

                gebouwmodel.GeefRuimtegroepDeelObjecten(gebruiksfunctieId, out soort, out soortType, out patroon, out kenmerk);

                return IsWoonfunctieVanEenWoonwagen(soort, soortType, kenmerk);
            }
            return false;
        }

        public static Boolean IsWoonfunctieGelegenInWoongebouw(DhInstantiesModel gebouwmodel, Guid gebruiksfunctieId)
        {
            if (gebouwmodel.GeefInstantieType(gebruiksfunctieId) == DhDbKlasseEnum.RUG)
            {
                string soort;
                string soortType;
                string patroon;
                string kenmerk;

                gebouwmodel.GeefRuimtegroepDeelObjecten(gebruiksfunctieId, out soort, out soortType, out patroon, out kenmerk);

                // The soort type must be exactly 'gelegen in een woongebouw'.
                return (
                    soort.ToLower() == "woonfunctie" &&
                    soortType.ToLower() == "gelegen in een woongebouw"
                    );
            }

            return false;
        }

        public static Boolean IsLogiesfunctie(DhInstantiesModel gebouwmodel, Guid gebruiksfunctieId)
        {
            if (gebouwmodel.GeefInstantieType(gebruiksfunctieId) == DhDbKlasseEnum.RUG)
            {
                string soort;
                string soortType;
                string patroon;
                string kenmerk;

                gebouwmodel.GeefRuimtegroepDeelObjecten(gebruiksfunctieId, out soort, out soortType, out patroon, out kenmerk);

                // Any RUG of soort 'logiesfunctie', whatever its type.
                return soort.ToLower() == "logiesfunctie";
            }
            return false;
        }

        public static Boolean IsLogiesfunctieGelegenInLogiesGebouw(DhInstantiesModel gebouwmodel, Guid gebruiksfunctieId)
        {
            if (gebouwmodel.GeefInstantieType(gebruiksfunctieId) == DhDbKlasseEnum.RUG)
            {
                string soort;
                string soortType;
                string patroon;
                string kenmerk;

                gebouwmodel.GeefRuimtegroepDeelObjecten(gebruiksfunctieId, out soort, out soortType, out patroon, out kenmerk);

                // Type 'gelegen in logiesgebouw', written without 'een'.
                return (soort.ToLower() == "logiesfunctie" && soortType.ToLower() == "gelegen in logiesgebouw");
            }
            return false;
        }

        public static Boolean IsBijeenkomstfunctie(DhInstantiesModel gebouwmodel, Guid gebruiksfunctieId)
        {
            return CYMELIA.GebouwModelDataExtractor.IsBijeenkomstfunctie(gebouwmodel, gebruiksfunctieId);
        }

        public static Boolean IsBijeenkomstfunctieVoorAlcoholgebruik(DhInstantiesModel gebouwmodel, Guid gebruiksfunctieId)
        {
            if (gebouwmodel.GeefInstantieType(gebruiksfunctieId) == DhDbKlasseEnum.RUG)
            {
                string soort;
                string soortType;
                string patroon;
                string kenmerk;

                gebouwmodel.GeefRuimtegroepDeelObjecten(gebruiksfunctieId, out soort, out soortType, out patroon, out kenmerk);

                // Type 'voor alcohol gebruik', written with a space between the words.
                return (soort.ToLower() == "bijeenkomstfunctie" && soortType.ToLower() == "voor alcohol gebruik");
            }
            return false;
        }

        public static Boolean IsKantoorfunctie(DhInstantiesModel gebouwmodel, Guid gebruiksfunctieId)
        {
            if (gebouwmodel.GeefInstantieType(gebruiksfunctieId) == DhDbKlasseEnum.RUG)
            {
                string soort;
                string soortType;
                string patroon;
                string kenmerk;

                gebouwmodel.GeefRuimtegroepDeelObjecten(gebruiksfunctieId, out soort, out soortType, out patroon, out kenmerk);

                return soort.ToLower() == "kantoorfunctie";
            }
            return false;
        }

        public static Boolean IsOnderwijsfunctie(DhInstantiesModel gebouwmodel, Guid gebruiksfunctieId)
        {
            return CYMELIA.GebouwModelDataExtractor.IsOnderwijsfunctie(gebouwmodel, gebruiksfunctieId);
        }

        public static Boolean IsSportfunctie(DhInstantiesModel gebouwmodel, Guid gebruiksfunctieId)
        {
            if (gebouwmodel.GeefInstantieType(gebruiksfunctieId) == DhDbKlasseEnum.RUG)
            {
                string soort;
                string soortType;
                string patroon;
                string kenmerk;

                gebouwmodel.GeefRuimtegroepDeelObjecten(gebruiksfunctieId, out soort, out soortType, out patroon, out kenmerk);

                return soort.ToLower() == "sportfunctie";
            }
            return false;
        }

        public static Boolean IsWinkelfunctie(DhInstantiesModel gebouwmodel, Guid gebruiksfunctieId)
        {
            if (gebouwmodel.GeefInstantieType(gebruiksfunctieId) == DhDbKlasseEnum.RUG)
            {
                string soort;
                string soortType;
                string patroon;
                string kenmerk;

                gebouwmodel.GeefRuimtegroepDeelObjecten(gebruiksfunctieId, out soort, out soortType, out patroon, out kenmerk);

                return soort.ToLower() == "winkelfunctie";
            }
            return false;
        }

        public static Boolean IsCelfunctie(DhInstantiesModel gebouwmodel, Guid gebruiksfunctieId)
        {
            return CYMELIA.GebouwModelDataExtractor.IsCelfunctie(gebouwmodel, gebruiksfunctieId);
        }

        public static Boolean IsCelfunctieGelegenInCellenGebouw(DhInstantiesModel gebouwmodel, Guid gebruiksfunctieId)
        {
            return CYMELIA.GebouwModelDataExtractor.IsCelfunctieGelegenInCellenGebouw(gebouwmodel, gebruiksfunctieId);
        }

        public static Boolean IsGezondheidszorgfunctie(DhInstantiesModel gebouwmodel, Guid gebruiksfunctieId)
        {
            return CYMELIA.GebouwModelDataExtractor.IsGezondheidszorgfunctie(gebouwmodel, gebruiksfunctieId);
        }

        public static Boolean IsGezondheidszorgfunctieMetBedgebied(DhInstantiesModel gebouwmodel, Guid gebruiksfunctieId)
        {
            return CYMELIA.GebouwModelDataExtractor.IsGezondheidszorgfunctieMetBedgebied(gebouwmodel, gebruiksfunctieId);
        }

        /// <summary>
        /// Unlike IsBedgebied, this does not check that the group is a verblijfsgebied, and it
        /// returns at the first bedruimte.
        /// </summary>
        public static Boolean HeeftVerblijfsruimteBedruimte(DhInstantiesModel gebouwmodel, Guid RuimtegroepId)
        {
            DhBasisGuidLijst HulpVrIds = RegelgevingDataExtractor.GeefVerblijfsruimtes(gebouwmodel, RuimtegroepId);
            for (int j = 0; j < HulpVrIds.Count; j++)
            {
                if (RegelgevingDataExtractor.IsVerblijfsruimteBedruimte(gebouwmodel, HulpVrIds[j]))
                {
                    return true;
                }
            }
            return false;
        }

        public static Boolean IsBijeenkomstfunctieKinderopvangMetBed(DhInstantiesModel gebouwmodel, Guid RuimtegroepId)
        {
            if (gebouwmodel.GeefInstantieType(RuimtegroepId) == DhDbKlasseEnum.RUG)
            {
                string soort;
                string soortType;
                string Patroon;
                string kenmerk;

                gebouwmodel.GeefRuimtegroepDeelObjecten(RuimtegroepId, out soort, out soortType, out Patroon, out kenmerk);
                // Both 'voor kinderopvang' and 'met bedgebied' must appear somewhere in the soort
                // type.
                return RegelgevingDataExtractor.IsBijeenkomstfunctieKinderopvangMetBed(soort, soortType, kenmerk);
            }
            return false;
        }

        public static Boolean IsBijeenkomstfunctieKinderopvang(DhInstantiesModel gebouwmodel, Guid RuimtegroepId)
        {
            return CYMELIA.GebouwModelDataExtractor.IsBijeenkomstfunctieKinderopvang(gebouwmodel, RuimtegroepId);
        }

        public static Boolean IsFunctiegebied(DhInstantiesModel gebouwmodel, Guid RuimtegroepId)
        {
            if (gebouwmodel.GeefInstantieType(RuimtegroepId) == DhDbKlasseEnum.RUG)
            {
                string soort;
                string soortType;
                string Patroon;
                string kenmerk;

                gebouwmodel.GeefRuimtegroepDeelObjecten(RuimtegroepId, out soort, out soortType, out Patroon,
                    out kenmerk);

                // Soort 'bouwbesluitgebied' with type 'functiegebied'.
                return RegelgevingDataExtractor.IsFunctiegebied(soort, soortType, kenmerk);
            }

            return false;
        }

        public static Boolean IsFunctieruimte(DhInstantiesModel gebouwmodel, Guid RuimteId)
        {
            if (gebouwmodel.GeefInstantieType(RuimteId) == DhDbKlasseEnum.RU)
            {
                string soort;
                string soortType;
                string Patroon;
                string kenmerk;

                gebouwmodel.GeefRuimteDeelObjecten(RuimteId, out soort, out soortType, out Patroon, out kenmerk);

                // Four-argument overload; only soort 'functieruimte' matters.
                return RegelgevingDataExtractor.IsFunctieruimte(soort, soortType, Patroon, kenmerk);
            }
            return false;
        }

        public static Boolean IsRuimte(DhInstantiesModel gebouwmodel, Guid RuimteId)
        {
            return CYMELIA.GebouwModelDataExtractor.IsRuimte(gebouwmodel, RuimteId);
        }

        public static Boolean IsMeterruimte(DhInstantiesModel gebouwmodel, Guid RuimteId)
        {
            if (gebouwmodel.GeefInstantieType(RuimteId) == DhDbKlasseEnum.RU)
            {
                String soort;
                String soortType;
                String Patroon;
                String kenmerk;

                gebouwmodel.GeefRuimteDeelObjecten(RuimteId, out soort, out soortType, out Patroon, out kenmerk);

                // Technische ruimte of type 'meterruimte'.
                return RegelgevingDataExtractor.IsMeterruimte(soort, soortType, kenmerk);
            }
            return false;
        }

        public static Boolean IsTechnischeRuimte(DhInstantiesModel gebouwmodel, Guid RuimteId)
        {
            if (gebouwmodel.GeefInstantieType(RuimteId) == DhDbKlasseEnum.RU)
            {
                string soort;
                string soortType;
                string Patroon;
                string kenmerk;

                gebouwmodel.GeefRuimteDeelObjecten(RuimteId, out soort, out soortType, out Patroon, out kenmerk);

                // Any technische ruimte, whatever its type, including meterruimtes.
                return RegelgevingDataExtractor.IsTechnischeRuimte(soort, soortType, kenmerk);

            }
            return false;
        }

        public static Boolean IsVerkeersruimte(DhInstantiesModel gebouwmodel, Guid RuimteId)
        {
            if (gebouwmodel.GeefInstantieType(RuimteId) == DhDbKlasseEnum.RU)
            {
                string soort;
                string soortType;
                string Patroon;
                string kenmerk;

                gebouwmodel.GeefRuimteDeelObjecten(RuimteId, out soort, out soortType, out Patroon, out kenmerk);

                // Any room of soort 'verkeersruimte'.
                return RegelgevingDataExtractor.IsVerkeersruimte(soort, soortType, kenmerk);
            }
            return false;
        }

        public static Boolean IsBeslotenVerkeersruimte(DhInstantiesModel gebouwmodel, Guid RuimteId)
        {
            if (gebouwmodel.GeefInstantieType(RuimteId) == DhDbKlasseEnum.RU &&
                RegelgevingDataExtractor.IsVerkeersruimte(gebouwmodel, RuimteId))
            {
                // An explicit 'binnen' property decides and overrides the kenmerk. Only when it is
                // missing does the kenmerk 'besloten' decide.
                Boolean binnen = true;
                if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(gebouwmodel, RuimteId, "binnen", out binnen, null))
                {
                    return binnen;
                }

                String soort;
                String soortType;
                String patroon;
                String kenmerk;

                gebouwmodel.GeefRuimteDeelObjecten(RuimteId, out soort, out soortType, out patroon, out kenmerk);

                return RegelgevingDataExtractor.IsBeslotenVerkeersruimte(soort, soortType, kenmerk);
            }
            return false;
        }

        public static Boolean IsNietBeslotenVerkeersruimte(DhInstantiesModel gebouwmodel, Guid RuimteId)
        {
            if (gebouwmodel.GeefInstantieType(RuimteId) == DhDbKlasseEnum.RU &&
                RegelgevingDataExtractor.IsVerkeersruimte(gebouwmodel, RuimteId))
            {
                Boolean binnen = true;
                // Mirror of the besloten case: an explicit binnen gives its negation, otherwise
                // kenmerk 'niet besloten' decides. A room with neither binnen nor a matching
                // kenmerk is neither besloten nor niet besloten.
                if (RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(gebouwmodel, RuimteId, "binnen", out binnen, null))
                {
                    return !binnen;
                }

                String soort;
                String soortType;
                String patroon;
                String kenmerk;

                gebouwmodel.GeefRuimteDeelObjecten(RuimteId, out soort, out soortType, out patroon, out kenmerk);

                return RegelgevingDataExtractor.IsNietBeslotenVerkeersruimte(soort, soortType, kenmerk);

            }
            return false;
        }

        public static Boolean IsTrappenhuis(DhInstantiesModel gebouwmodel, Guid RuimteId)
        {
            if (gebouwmodel.GeefInstantieType(RuimteId) == DhDbKlasseEnum.RU)
            {
                string soort;
                string soortType;
                string patroon;
                string kenmerk;

                gebouwmodel.GeefRuimteDeelObjecten(RuimteId, out soort, out soortType, out patroon, out kenmerk);

                // Verkeersruimte of type 'trappenhuis'.
                return RegelgevingDataExtractor.IsTrappenhuis(soort, soortType, kenmerk);
            }
            return false;
        }

        public static Boolean IsBuitenruimte(DhInstantiesModel gebouwmodel, Guid RuimteId)
        {
            if (gebouwmodel.GeefInstantieType(RuimteId) == DhDbKlasseEnum.RU)
            {
                string soort;
                string soortType;
                string patroon;
                string kenmerk;

                gebouwmodel.GeefRuimteDeelObjecten(RuimteId, out soort, out soortType, out patroon, out kenmerk);

                // Soort 'overige ruimte' or 'buitenruimte' with type 'buitenruimte'. This is a
                // room kind, distinct from the 'buiten' pseudo-rooms of IsBuiten.
                return RegelgevingDataExtractor.IsBuitenruimte(soort, soortType, kenmerk);
            }
            return false;
        }

        public static Boolean IsBuiten(DhInstantiesModel gebouwmodel, Guid RuimteId)
        {
            if (gebouwmodel.GeefInstantieType(RuimteId) == DhDbKlasseEnum.RU)
            {
                string soort;
                string soortType;
                string patroon;
                string kenmerk;

                gebouwmodel.GeefRuimteDeelObjecten(RuimteId, out soort, out soortType, out patroon, out kenmerk);

                // Soort 'buiten' with type bodem, lucht, water or aansluitend terrein. These are
                // the outdoor counterparts that BepaalBegrenzing and GeefBuitenRuimte look for.
                return RegelgevingDataExtractor.IsBuiten(soort, soortType, kenmerk);
            }
            return false;
        }

        public static Boolean IsBuitenLucht(DhInstantiesModel gebouwmodel, Guid RuimteId)
        {
            if (gebouwmodel.GeefInstantieType(RuimteId) == DhDbKlasseEnum.RU)
            {
                string soort;
                string soortType;
                string patroon;
                string kenmerk;

                gebouwmodel.GeefRuimteDeelObjecten(RuimteId, out soort, out soortType, out patroon, out kenmerk);

                return RegelgevingDataExtractor.IsBuitenLucht(soort, soortType, kenmerk);
            }
            return false;
        }

        public static Boolean IsBuitenBodem(DhInstantiesModel gebouwmodel, Guid RuimteId)
        {
            if (gebouwmodel.GeefInstantieType(RuimteId) == DhDbKlasseEnum.RU)
            {
                string soort;
                string soortType;
                string patroon;
                string kenmerk;

                gebouwmodel.GeefRuimteDeelObjecten(RuimteId, out soort, out soortType, out patroon, out kenmerk);

                return RegelgevingDataExtractor.IsBuitenBodem(soort, soortType, kenmerk);
            }
            return false;
        }

        public static Boolean IsBuitenWater(DhInstantiesModel gebouwmodel, Guid RuimteId)
        {
            if (gebouwmodel.GeefInstantieType(RuimteId) == DhDbKlasseEnum.RU)
            {
                string soort;
                string soortType;
                string patroon;
                string kenmerk;

                gebouwmodel.GeefRuimteDeelObjecten(RuimteId, out soort, out soortType, out patroon, out kenmerk);

                return RegelgevingDataExtractor.IsBuitenWater(soort, soortType, kenmerk);
            }
            return false;
        }

        public static Boolean IsAansluitendTerrein(DhInstantiesModel gebouwmodel, Guid RuimteId)
        {
            if (gebouwmodel.GeefInstantieType(RuimteId) == DhDbKlasseEnum.RU)
            {
                string soort;
                string soortType;
                string patroon;
                string kenmerk;

                gebouwmodel.GeefRuimteDeelObjecten(RuimteId, out soort, out soortType, out patroon, out kenmerk);

                return RegelgevingDataExtractor.IsAansluitendTerrein(soort, soortType, kenmerk);
            }
            return false;
        }

        public static Boolean IsOverigeruimte(DhInstantiesModel gebouwmodel, Guid RuimteId)
        {
            if (gebouwmodel.GeefInstantieType(RuimteId) == DhDbKlasseEnum.RU)
            {
                string soort;
                string soortType;
                string patroon;
                string kenmerk;

                gebouwmodel.GeefRuimteDeelObjecten(RuimteId, out soort, out soortType, out patroon, out kenmerk);

                // Any 'overige ruimte', so kruipruimtes, balkons, onverwarmde zolders and serres
                // of that soort pass too.
                return RegelgevingDataExtractor.IsOverigeruimte(soort, soortType, kenmerk);
            }
            return false;
        }

        public static Boolean IsBalkon(DhInstantiesModel gebouwmodel, Guid RuimteId)
        {
            if (gebouwmodel.GeefInstantieType(RuimteId) == DhDbKlasseEnum.RU)
            {
                string soort;
                string soortType;
                string patroon;
                string kenmerk;

                gebouwmodel.GeefRuimteDeelObjecten(RuimteId, out soort, out soortType, out patroon, out kenmerk);

                return RegelgevingDataExtractor.IsBalkon(soort, soortType, kenmerk);
            }
            return false;
        }

        public static Boolean IsKruipruimte(DhInstantiesModel gebouwmodel, Guid RuimteId)
        {
            if (gebouwmodel.GeefInstantieType(RuimteId) == DhDbKlasseEnum.RU)
            {
                string soort;
                string soortType;
                string patroon;
                string kenmerk;

                gebouwmodel.GeefRuimteDeelObjecten(RuimteId, out soort, out soortType, out patroon, out kenmerk);

                // Overige ruimte of type 'kruipruimte'.
                return RegelgevingDataExtractor.IsKruipruimte(soort, soortType, kenmerk);
            }
            return false;
        }

        public static Boolean IsOnverwarmdeSerre(DhInstantiesModel gebouwmodel, Guid RuimteId)
        {
            if (gebouwmodel.GeefInstantieType(RuimteId) == DhDbKlasseEnum.RU)
            {
                string soort;
                string soortType;
                string patroon;
                string kenmerk;

                gebouwmodel.GeefRuimteDeelObjecten(RuimteId, out soort, out soortType, out patroon, out kenmerk);

                // Two forms count: an energieprestatie ruimte of type 'aangrenzend onverwarmde
                // serre', or an overige ruimte of type 'serre'.
                return RegelgevingDataExtractor.IsOnverwarmdeSerre(soort, soortType, kenmerk);
            }
            return false;
        }

        public static Boolean IsOnverwarmdeRuimte(DhInstantiesModel gebouwmodel, Guid RuimteId)
        {
            if (gebouwmodel.GeefInstantieType(RuimteId) == DhDbKlasseEnum.RU)
            {
                string soort;
                string soortType;
                string patroon;
                string kenmerk;

                gebouwmodel.GeefRuimteDeelObjecten(RuimteId, out soort, out soortType, out patroon, out kenmerk);

                return RegelgevingDataExtractor.IsOnverwarmdeRuimte(soort, soortType, kenmerk);
            }
            return false;
        }

        public static Boolean IsOnverwarmdeZolder(DhInstantiesModel gebouwmodel, Guid RuimteId)
        {
            if (gebouwmodel.GeefInstantieType(RuimteId) == DhDbKlasseEnum.RU)
            {
                string soort;
                string soortType;
                string patroon;
                string kenmerk;

                gebouwmodel.GeefRuimteDeelObjecten(RuimteId, out soort, out soortType, out patroon, out kenmerk);

                return RegelgevingDataExtractor.IsOnverwarmdeZolder(soort, soortType, kenmerk);
            }
            return false;
        }

        public static Boolean IsBuren(DhInstantiesModel gebouwmodel, Guid RuimteId)
        {
            if (gebouwmodel.GeefInstantieType(RuimteId) == DhDbKlasseEnum.RU)
            {
                string soort;
                string soortType;
                string patroon;
                string kenmerk;

                gebouwmodel.GeefRuimteDeelObjecten(RuimteId, out soort, out soortType, out patroon, out kenmerk);

                // Any binnenruimte of type 'buren'; IsBurenBoven further requires kenmerk
                // 'bovenburen'.
                return RegelgevingDataExtractor.IsBuren(soort, soortType, kenmerk);
            }
            return false;
        }

        public static Boolean IsBurenBoven(DhInstantiesModel gebouwmodel, Guid RuimteId)
        {
            if (gebouwmodel.GeefInstantieType(RuimteId) == DhDbKlasseEnum.RU)
            {
                string soort;
                string soortType;
                string patroon;
                string kenmerk;

                gebouwmodel.GeefRuimteDeelObjecten(RuimteId, out soort, out soortType, out patroon, out kenmerk);

                return RegelgevingDataExtractor.IsBurenBoven(soort, soortType, kenmerk);
            }
            return false;
        }

        public static Boolean IsBergruimte(DhInstantiesModel gebouwmodel, Guid RuimteId)
        {
            return CYMELIA.GebouwModelDataExtractor.IsBergruimte(gebouwmodel, RuimteId);
        }

        public static Boolean IsBuitenberging(DhInstantiesModel gebouwmodel, Guid RuimteId)
        {
            return CYMELIA.GebouwModelDataExtractor.IsBuitenberging(gebouwmodel, RuimteId);
        }

        public static Boolean IsGebouw(DhInstantiesModel gebouwmodel, Guid instantieId)
        {
            return CYMELIA.GebouwModelDataExtractor.IsGebouw(gebouwmodel, instantieId);
        }

        public static Boolean IsWoongebouw(DhInstantiesModel gebouwmodel, Guid instantieId)
        {
            if (gebouwmodel.GeefInstantieType(instantieId) == DhDbKlasseEnum.RUG)
            {
                string soort;
                string soortType;
                string kenmerk;
                string patroon;

                gebouwmodel.GeefRuimtegroepDeelObjecten(instantieId, out soort, out soortType, out patroon, out kenmerk);

                // Soort 'bouwwerk' with trimmed type 'woongebouw'.
                return RegelgevingDataExtractor.IsWoongebouw(soort, soortType, kenmerk);
            }
            return false;
        }

        public static Boolean IsCombinatiegebouw(DhInstantiesModel gebouwmodel, Guid instantieId)
        {
            if (gebouwmodel.GeefInstantieType(instantieId) == DhDbKlasseEnum.RUG)
            {
                string soort;
                string soortType;
                string kenmerk;
                string patroon;

                gebouwmodel.GeefRuimtegroepDeelObjecten(instantieId, out soort, out soortType, out patroon, out kenmerk);

                return RegelgevingDataExtractor.IsCombinatiegebouw(soort, soortType, kenmerk);
            }
            return false;
        }

        public static Boolean IsGBO(DhInstantiesModel gebouwmodel, Guid instantieId)
        {
            if (gebouwmodel.GeefInstantieType(instantieId) == DhDbKlasseEnum.RUG)
            {
                string soort;
                string soortType;
                string kenmerk;
                string patroon;

                gebouwmodel.GeefRuimtegroepDeelObjecten(instantieId, out soort, out soortType, out patroon, out kenmerk);

                // Soort 'oppervlakte nen 2580' with an empty or matching type. An empty type also
                // satisfies IsBVO, so such a group passes both tests.
                return RegelgevingDataExtractor.IsGBO(soort, soortType, kenmerk);
            }
            return false;
        }

        public static Boolean IsBVO(DhInstantiesModel gebouwmodel, Guid instantieId)
        {
            if (gebouwmodel.GeefInstantieType(instantieId) == DhDbKlasseEnum.RUG)
            {
                string soort;
                string soortType;
                string kenmerk;
                string patroon;

                gebouwmodel.GeefRuimtegroepDeelObjecten(instantieId, out soort, out soortType, out patroon, out kenmerk);

                return RegelgevingDataExtractor.IsBVO(soort, soortType, kenmerk);
            }
            return false;
        }

        /// <summary>
        /// Definitie method tbv het bepalen of het instance type een omgeving bevat
        /// </summary>
        public static Boolean IsOmgeving(DhInstantiesModel gebouwmodel, Guid instantieId)
        {
            return CYMELIA.GebouwModelDataExtractor.IsOmgeving(gebouwmodel, instantieId);
        }

        public static Boolean IsRekenconstructie(DhInstantiesModel gebouwmodel, Guid instantieId)
        {
            return CYMELIA.GebouwModelDataExtractor.IsRekenconstructie(gebouwmodel, instantieId);
        }
        public static Boolean IsAktiviteitWonen(DhInstantiesModel gebouwmodel, Guid instantieId)
        {
            if (gebouwmodel.GeefInstantieType(instantieId) == DhDbKlasseEnum.Aktiviteit)
            {
                string soort;
                string kenmerk;

                gebouwmodel.GeefAktiviteitDeelObjecten(instantieId, out soort, out kenmerk);

                // Activities carry only soort and kenmerk; the soort must be exactly 'wonen'.
                return RegelgevingDataExtractor.IsAktiviteitWonen(soort, kenmerk);
            }
            return false;
        }

        public static Boolean IsAktiviteitAfmelden(DhInstantiesModel gebouwmodel, Guid instantieId)
        {
            if (gebouwmodel.GeefInstantieType(instantieId) == DhDbKlasseEnum.Aktiviteit)
            {
                string soort;
                string kenmerk;

                gebouwmodel.GeefAktiviteitDeelObjecten(instantieId, out soort, out kenmerk);

                // Any activity whose soort contains 'afmelden'.
                return RegelgevingDataExtractor.IsAktiviteitAfmelden(soort, kenmerk);
            }
            return false;
        }

        public static Boolean IsSenior(DhInstantiesModel gebouwmodel, Guid instantieId)
        {
            if (gebouwmodel.GeefInstantieType(instantieId) == DhDbKlasseEnum.Persoon)
            {
                string naam;
                string discipline;
                string kenmerk;

                gebouwmodel.GeefPersoonDeelObjecten(instantieId, out naam, out discipline, out kenmerk);

                // Persons are classified by a substring of their naam deel-object; discipline and
                // kenmerk play no part.
                return RegelgevingDataExtractor.IsSenior(naam, discipline, kenmerk);
            }
            return false;
        }


        public static Boolean IsVolwassene(DhInstantiesModel gebouwmodel, Guid instantieId)
        {
            if (gebouwmodel.GeefInstantieType(instantieId) == DhDbKlasseEnum.Persoon)
            {
                string naam;
                string discipline;
                string kenmerk;

                gebouwmodel.GeefPersoonDeelObjecten(instantieId, out naam, out discipline, out kenmerk);

                return RegelgevingDataExtractor.IsVolwassene(naam, discipline, kenmerk);
            }
            return false;
        }

        public static Boolean IsJongere(DhInstantiesModel gebouwmodel, Guid instantieId)
        {
            if (gebouwmodel.GeefInstantieType(instantieId) == DhDbKlasseEnum.Persoon)
            {
                string naam;
                string discipline;
                string kenmerk;

                gebouwmodel.GeefPersoonDeelObjecten(instantieId, out naam, out discipline, out kenmerk);

                return RegelgevingDataExtractor.IsJongere(naam, discipline, kenmerk);
            }
            return false;
        }

        public static Boolean IsKind(DhInstantiesModel gebouwmodel, Guid instantieId)
        {
            if (gebouwmodel.GeefInstantieType(instantieId) == DhDbKlasseEnum.Persoon)
            {
                string naam;
                string discipline;
                string kenmerk;

                gebouwmodel.GeefPersoonDeelObjecten(instantieId, out naam, out discipline, out kenmerk);

                // Substring 'kind' in the naam deel-object.
                return RegelgevingDataExtractor.IsKind(naam, discipline, kenmerk);
            }
            return false;
        }

        public static DhGe1DElement GeefInstantiePositie(DhInstantiesModel gebouwmodel, Guid instantieId)
        {
            DhGe1DElement positie = null;

            // Location measurement data is XML. Nothing is parsed when it is null or empty, and
            // the result is then null.
            String metData = gebouwmodel.GeefInstantieLokatieMeetData(instantieId);
            if (metData != null && metData.Length > 0)
            {
                // Item2 of the deserialised tuple holds the position items. Each item's first
                // measurement is taken with First(), so every item is expected to hold at least
                // one.
                foreach (OptelItem optelItem in OptelItemSerializer.DeserializeGeometrieEnPositieVanXML(metData).Item2)
                {
                    DhMeetwaarde mw = optelItem.Items.First();
                    if (mw != null && mw.Inhoud != null && mw.Inhoud.Container != null)
                    {
                        DhGeGeometrie geo = mw.Inhoud.Container;
                        if (geo.Model2D5.Count > 0)
                        {
                            var geoElementen = geo.Model2D5;
                            for (int j = 0; j < geoElementen.Count; j++)
                            {
                                // Every 1D element in every item overwrites positie, so the last
                                // one found is returned; null when there is none.
                                if (geoElementen[j] is DhGe1DElement)
                                {
                                    positie = geoElementen[j] as DhGe1DElement;
                                }
                            }
                        }
                    }
                }
            }
            return positie;
        }

        public static DhGeElement GeefKozijnPositieGeometrie(DhInstantiesModel gebouwmodel, Guid KozijnId)
        {
            // A frame's position is the 1D element found in its location measurement data.
            return GeefInstantiePositie(gebouwmodel, KozijnId);
        }

        public static DhGeElement GeefKozijnGatGeometrie(DhInstantiesModel gebouwmodel, Guid KozijnId)
        {
            // The opening geometry is the instance location exactly as the model stores it.
            return gebouwmodel.GeefInstantieLokatie(KozijnId);
        }

        public static DhGeElement GeefKozijnGlasvlakGeometrie(DhInstantiesModel gebouwmodel, Guid KozijnId)
        {
            // Collects glass surfaces into the outer side of a new 3D element.
            DhGe3DElement GlasVlak = new DhGe3DElement();
            string MeetFlexData = gebouwmodel.GeefInstantieLokatieMeetData(KozijnId);
            DhInstantie kozijn = gebouwmodel.GeefInstantie(KozijnId);
            DhGeOppervlakken geOppervlakken = new DhGeOppervlakken();


            // SOLRADEX frames get their glass areas from the frame's own measurement data. Other frames
            // collect them from the glazing, window and door build-up.
            if (IsSOLRADEXKozijn(gebouwmodel, KozijnId))
            {
                List<OptelItem> geDataLijst = CYMELIA.OptelItemSerializer.DeserializeGeometrieEnPositieVanXML(MeetFlexData).Item1.ToList();
                geOppervlakken = CYMELIA.Diversen.MeetUtils.KozijnGlasvlakken(kozijn, geDataLijst);
            }
            else
            {
                // The build-up item 'beglazing' is tried first, and 'glas' only when there is
                // none.
                DhInstantie beglazing = GeefOpbouwInstantie(kozijn, "beglazing");
                if (beglazing == null)
                {
                    beglazing = GeefOpbouwInstantie(kozijn, "glas");
                }

                if (beglazing != null)
                {
                    string beglazingMeetData = gebouwmodel.GeefInstantieLokatieMeetData(beglazing.ObjectId);
                    geOppervlakken.AddRange(GeefOppervlakken(beglazingMeetData));
                }

                DhInstantie raam = GeefOpbouwInstantie(kozijn, "raam");
                if (raam != null)
                {
                    // Window and door surfaces come from the measurement data stored on their
                    // 'daglichtoppervlakte' property, not from their location.
                    DhItemEigenschap daglicht = raam.Items["daglichtoppervlakte"] as DhItemEigenschap;
                    if (daglicht != null)
                    {
                        string daglichtMeetData = daglicht.MeetFlexData;
                        geOppervlakken.AddRange(GeefOppervlakken(daglichtMeetData));
                    }
                }

                DhInstantie deur = GeefOpbouwInstantie(kozijn, "deur");
                if (deur != null)
                {
                    DhItemEigenschap daglicht = deur.Items["daglichtoppervlakte"] as DhItemEigenschap;
                    if (daglicht != null)
                    {
                        string daglichtMeetData = daglicht.MeetFlexData;
                        geOppervlakken.AddRange(GeefOppervlakken(daglichtMeetData));
                    }
                }
            }

            GlasVlak.Buitenkant.Oppervlakken.AddRange(geOppervlakken);
            // Returns null rather than an empty element when no surface was found.
            return GlasVlak.Buitenkant.Oppervlakken.Count > 0 ? GlasVlak : null;
        }

        private static DhInstantie GeefOpbouwInstantie(DhInstantie instantie, String opbouwNaam)
        {
            DhInstantie instantieKozijn = null;

            // Scans the build-up items for the first DhItemOpbouw with exactly this name whose
            // relation holds at least one id, then resolves the first related id in the instance's
            // model. The loop stops once an instance is found; a related id that is not a
            // DhInstantie lets the search continue.
            DhItemLijst items = instantie.GeefOpbouwItems();
            for (int i = 0; instantieKozijn == null && i < items.Count; i++)
            {
                DhItemOpbouw itemOpbouw = items[i] as DhItemOpbouw;
                if (itemOpbouw != null && itemOpbouw.Naam == opbouwNaam)
                {
                    DhRelatie relatie = itemOpbouw.Waarde as DhRelatie;
                    if (relatie != null && relatie.Count > 0)
                    {
                        instantieKozijn = instantie.Model[relatie[0]] as DhInstantie;
                    }
                }
            }

            return instantieKozijn;
        }

        private static DhGeOppervlakken GeefOppervlakken(DhInstantiesModel gebouwmodel, Guid instantieId)
        {
            DhGeOppervlakken geOppervlakken = new DhGeOppervlakken();

            // Only a 3D location contributes, through its outer surfaces; any other geometry gives
            // an empty list.
            DhGeElement geElement = gebouwmodel.GeefInstantieLokatie(instantieId);
            if (geElement is DhGe3DElement)
            {
                DhGe3DElement geOppervlak3D = geElement as DhGe3DElement;
                if (geOppervlak3D.Buitenkant.Oppervlakken.Count > 0)
                {
                    geOppervlakken.AddRange(geOppervlak3D.Buitenkant.Oppervlakken);
                }
            }
            return geOppervlakken;
        }

        private static DhGeOppervlakken GeefOppervlakken(String meetFlexData)
        {
            DhGeOppervlakken geOppervlakken = new DhGeOppervlakken();

            if (!String.IsNullOrEmpty(meetFlexData))
            {
                // Item1 of the deserialised tuple holds the geometry items.
                List<OptelItem> geDataLijst = CYMELIA.OptelItemSerializer.DeserializeGeometrieEnPositieVanXML(meetFlexData).Item1.ToList();
                foreach (OptelItem optelItem in geDataLijst)
                {
                    // Only the first measurement of each item and the first element of its
                    // Model2D5 are used. A 2D element adds its surface, a 3D element adds its
                    // outer surfaces, and other element kinds are skipped.
                    if (optelItem.Items[0].Inhoud != null)
                    {
                        DhGeElement geDaglicht = optelItem.Items[0].Inhoud.Container.Model2D5[0];
                        if (geDaglicht is DhGe2DElement)
                        {
                            DhGe2DElement dhGe2DElement = geDaglicht as DhGe2DElement;
                            geOppervlakken.Add(dhGe2DElement.Oppervlak);
                        }
                        else if (geDaglicht is DhGe3DElement)
                        {
                            DhGe3DElement geOppervlak3D = geDaglicht as DhGe3DElement;
                            if (geOppervlak3D.Buitenkant.Oppervlakken.Count > 0)
                            {
                                geOppervlakken.AddRange(geOppervlak3D.Buitenkant.Oppervlakken);
                            }
                        }
                    }
                }
            }
            return geOppervlakken;
        }

        /// <summary>
        /// Definitie method tbv het opsporen van SOLRADEX kozijnen
        /// </summary>
        public static Boolean IsSOLRADEXKozijn(DhInstantiesModel gebouwmodel, Guid KozijnId)
        {
            // Delegates SOLRADEX frame detection to the CYMELIA extractor.
            return CYMELIA.GebouwModelDataExtractor.IsSOLRADEXKozijn(gebouwmodel, KozijnId);
        }

        public static Boolean IsAbstractKozijn(DhInstantiesModel gebouwmodel, Guid KozijnId)
        {
            return CYMELIA.GebouwModelDataExtractor.IsAbstractKozijn(gebouwmodel, KozijnId);
        }

        /// <summary>
        /// Haal de lijst met belemmeringen op in geometrie formaat. Dit zijn 3D elementen
        /// </summary>
        public static List<DhGeElement> GeefBelemmeringenGeometrieLijst(DhInstantiesModel gebouwmodel,
            DhBasisGuidLijst BelemmeringIds)
        {
            List<DhGeElement> belemmeringen = new List<DhGeElement>();

            // Ids without a location, or with a location that is not 3D, are skipped. The result
            // can therefore be shorter than the input, and its positions do not line up with the
            // input ids.
            for (int i = 0; i < BelemmeringIds.Count; i++)
            {
                DhGeElement element = gebouwmodel.GeefInstantieLokatie(BelemmeringIds[i]);
                if (element != null)
                {
                    if (element is DhGe3DElement)
                    {
                        belemmeringen.Add(element);
                    }
                }
            }
            return belemmeringen;
        }

        /// <summary>
        /// Haal de lijst met overstekken op in geometrie formaat. Dit zijn 3D elementen
        /// </summary>
        public static List<DhGeElement> GeefOverstekkenGeometrieLijst(DhInstantiesModel gebouwmodel,
            DhBasisGuidLijst OverstekIds)
        {
            List<DhGeElement> Overstekken = new List<DhGeElement>();

            // Same filter as for obstructions: only 3D locations are kept.
            for (int i = 0; i < OverstekIds.Count; i++)
            {
                DhGeElement Overstek = gebouwmodel.GeefInstantieLokatie(OverstekIds[i]);
                if (Overstek != null)
                {
                    if (Overstek is DhGe3DElement)
                    {
                        Overstekken.Add(Overstek);
                    }
                }
            }
            return Overstekken;
        }

        #endregion //API-methodes

        #region PRIVATE METHODES

        private static Boolean IsRestgebied(String soort, String type, String kenmerk)
        {
            // The private string tests below lowercase the model text and usually compare it by
            // exact equality with lowercase literals. The kenmerk parameter is often present only
            // to keep the signatures alike.
            return soort.ToLower() == "bouwbesluitgebied" && type.ToLower() == "restgebied";
        }

        private static Boolean IsToiletruimte(String soort, String type, String kenmerk)
        {
            // Three-argument toilet test; a 'badruimte met toilet' counts both here and in
            // IsBadruimte.
            return soort.ToLower() == "sanitaire ruimte" && (
                type.ToLower() == "toiletruimte" ||
                type.ToLower() == "badruimte met toilet");
        }

        private static Boolean IsBadruimte(String soort, String type, String kenmerk)
        {
            return soort.ToLower() == "sanitaire ruimte" && (
                type.ToLower() == "badruimte" ||
                type.ToLower() == "badruimte met toilet");
        }

        private static Boolean IsMeterruimte(String soort, String type, String kenmerk)
        {
            // Technische ruimte of type 'meterruimte'.
            return soort.ToLower() == "technische ruimte" && type.ToLower() == "meterruimte";
        }

        private static Boolean IsTechnischeRuimte(String soort, String type, String kenmerk)
        {
            return soort.ToLower() == "technische ruimte";
        }

        private static Boolean IsVerkeersruimte(String soort, String type, String kenmerk)
        {
            return soort.ToLower() == "verkeersruimte";
        }

        private static Boolean IsBeslotenVerkeersruimte(String soort, String type, String kenmerk)
        {
            return soort.ToLower() == "verkeersruimte" &&
                kenmerk.ToLower() == "besloten";
        }

        private static Boolean IsNietBeslotenVerkeersruimte(String soort, String type, String kenmerk)
        {
            return soort.ToLower() == "verkeersruimte" &&
                kenmerk.ToLower() == "niet besloten";
        }

        private static Boolean IsTrappenhuis(String soort, String type, String kenmerk)
        {
            return soort.ToLower() == "verkeersruimte" &&
                type.ToLower() == "trappenhuis";
        }

        private static Boolean IsBuitenruimte(String soort, String type, String kenmerk)
        {
            // Either soort form, combined with type 'buitenruimte'.
            return (soort.ToLower() == "overige ruimte" || soort.ToLower() == "buitenruimte")
                && type.ToLower() == "buitenruimte";
        }

        private static Boolean IsBuiten(String soort, String type, String kenmerk)
        {
            // The four outdoor types that IsBuiten accepts.
            return soort.ToLower() == "buiten" &&
                (type.ToLower() == "bodem" ||
                type.ToLower() == "lucht" ||
                type.ToLower() == "water" ||
                type.ToLower() == "aansluitend terrein");
        }

        private static Boolean IsBuitenLucht(String soort, String type, String kenmerk)
        {
            return soort.ToLower() == "buiten" &&
                type.ToLower() == "lucht";
        }

        private static Boolean IsBuitenBodem(String soort, String type, String kenmerk)
        {
            return soort.ToLower() == "buiten" &&
                type.ToLower() == "bodem";
        }

        private static Boolean IsBuitenWater(String soort, String type, String kenmerk)
        {
            return soort.ToLower() == "buiten" &&
                type.ToLower() == "water";
        }

        private static Boolean IsAansluitendTerrein(String soort, String type, String kenmerk)
        {
            return soort.ToLower() == "buiten" &&
                type.ToLower() == "aansluitend terrein";
        }

        private static Boolean IsOverigeruimte(String soort, String type, String kenmerk)
        {
            return soort.ToLower() == "overige ruimte";
        }

        private static Boolean IsKruipruimte(String soort, String type, String kenmerk)
        {
            return soort.ToLower() == "overige ruimte" && type.ToLower() == "kruipruimte";
        }

        private static Boolean IsBalkon(String soort, String type, String kenmerk)
        {
            return soort.ToLower() == "overige ruimte" && type.ToLower() == "balkon";
        }

        private static Boolean IsOnverwarmdeSerre(String soort, String type, String kenmerk)
        {
            // Serre in either of the two soorten described on the public wrapper.
            return (soort.ToLower() == "energieprestatie ruimte" && type.ToLower() == "aangrenzend onverwarmde serre")
                || (soort.ToLower() == "overige ruimte" && type.ToLower() == "serre");
        }

        private static Boolean IsOnverwarmdeRuimte(String soort, String type, String kenmerk)
        {
            return (soort.ToLower() == "energieprestatie ruimte" && type.ToLower() == "aangrenzend onverwarmde ruimte");
        }

        private static Boolean IsOnverwarmdeZolder(String soort, String type, String kenmerk)
        {
            return soort.ToLower() == "overige ruimte" && type.ToLower() == "onverwarmde zolder";
        }

        private static Boolean IsBuren(String soort, String type, String kenmerk)
        {
            return soort.ToLower() == "binnenruimte" &&  type.ToLower() == "buren";
        }

        private static Boolean IsBurenBoven(String soort, String type, String kenmerk)
        {
            // Buren restricted to kenmerk 'bovenburen'.
            return soort.ToLower() == "binnenruimte" && type.ToLower() == "buren" && kenmerk.ToLower() == "bovenburen";
        }

        private static Boolean IsVerblijfsgebied(String Soort, String Type, String Opbouw, String Kenmerk)
        {
            return (Soort.ToLower() == "bouwbesluitgebied" && Type.ToLower() == "verblijfsgebied");
        }

        private static Boolean IsFunctieruimte(String Soort, String Type, String Opbouw, String Kenmerk)
        {
            return (Soort.ToLower() == "functieruimte");
        }

        private static Boolean IsVerblijfsruimte(String Soort, String Type, String Opbouw, String Kenmerk)
        {
            return (Soort.ToLower() == "verblijfsruimte");
        }

        private static Boolean IsToiletruimte(String Soort, String Type, String Opbouw, String Kenmerk)
        {
            return Soort.ToLower() == "sanitaire ruimte" &&
                (Type.ToLower() == "toiletruimte" ||
                 Type.ToLower() == "badruimte met toilet");
        }

        private static Boolean IsLuchtBuitenBuitengeluid(String Soort, String Type, String Opbouw, String Kenmerk)
        {
            return Soort.ToLower() == "buiten" &&
                Type.ToLower() == "lucht";
        }

        private static Boolean IsBrandslanghaspel(String Soort, String Patroon, String MerkSerie, String Kenmerk)
        {
            return (Soort.ToLower() == "brandslanghaspel");
        }

        private static Boolean IsBinnenwand(String Soort, String Patroon, String MerkSerie, String Kenmerk)
        {
            return (Soort.ToLower() == "binnenwand");
        }

        private static Boolean IsBuitenwand(String Soort, String Patroon, String MerkSerie, String Kenmerk)
        {
            return (Soort.ToLower() == "buitenwand");
        }

        private static Boolean IsKelderwand(String Soort, String Patroon, String MerkSerie, String Kenmerk)
        {
            return (Soort.ToLower() == "kelderwand");
        }

        private static Boolean IsKeldervloer(String Soort, String Patroon, String MerkSerie, String Kenmerk)
        {
            return (Soort.ToLower() == "keldervloer");
        }

        private static Boolean IsKruipruimtewand(String Soort, String Patroon, String MerkSerie, String Kenmerk)
        {
            return (Soort.ToLower() == "kruipruimte wand");
        }

        private static Boolean IsKruipruimtevloer(String Soort, String Patroon, String MerkSerie, String Kenmerk)
        {
            return (Soort.ToLower() == "kruipruimte vloer");
        }

        private static Boolean IsDak(String Soort, String Patroon, String MerkSerie, String Kenmerk)
        {
            return (Soort.ToLower() == "dak");
        }

        private static Boolean IsRaam(String Soort, String Patroon, String MerkSerie, String Kenmerk)
        {
            // Soort or kenmerk exactly 'raam'.
            return (Soort.ToLower() == "raam" || Kenmerk.ToLower() == "raam");
        }

        private static Boolean IsPaneel(String Soort, String Patroon, String MerkSerie, String Kenmerk)
        {
            return (Soort.ToLower() == "paneel");
        }

        private static Boolean IsDeur(String Soort, String Patroon, String MerkSerie, String Kenmerk)
        {
            // Substring test, so compound soorten containing 'deur' also match.
            return (Soort.ToLower().Contains("deur")) || (Soort.ToLower().Contains("kozijnvulling") && Kenmerk.ToLower().Contains("deur"));
        }

        private static Boolean IsIsolatie(String Soort, String Patroon, String MerkSerie, String Kenmerk)
        {
            return (Soort.ToLower() == "isolatie");
        }

        private static Boolean IsLuchtspouw(String Soort, String Patroon, String MerkSerie, String Kenmerk)
        {
            return (Soort.ToLower() == "luchtspouw");
        }

        private static Boolean IsKozijnprofiel(String Soort, String Patroon, String MerkSerie, String Kenmerk)
        {
            return (Soort.ToLower() == "kozijnprofiel" || Soort.ToLower() == "kozijn profielserie");
        }

        private static Boolean IsGlasvlak(String Soort, String Patroon, String MerkSerie, String Kenmerk)
        {
            // Broad substring test; the public IsGlasvlak adds the positive LTA value check.
            return (Soort.ToLower() == "raam" ||
                Soort.ToLower().Contains("glas") ||
                Soort.ToLower().Contains("beglazing") ||
                Soort.ToLower().Contains("deur"));
        }

        private static Boolean IsEnkelGlas(String Soort, String Patroon, String MerkSerie, String Kenmerk)
        {
            return (Patroon.ToLower() == "enkel glas");
        }

        private static Boolean IsSuskastOfRooster(String Soort, String Patroon, String MerkSerie, String Kenmerk)
        {
            return RegelgevingDataExtractor.IsVentilatierooster(Soort, Patroon, MerkSerie, Kenmerk) ||
                    RegelgevingDataExtractor.IsSuskast(Soort, Patroon, MerkSerie, Kenmerk);
        }

        private static Boolean IsVentilatierooster(String Soort, String Patroon, String MerkSerie, String Kenmerk)
        {
            // The grille words that count as a ventilation grille.
            return (Soort.ToLower().Contains("ventilatierooster") ||
                        Soort.ToLower().Contains("brandrooster") ||
                        Soort.ToLower().Contains("deurrooster") ||
                        Soort.ToLower().Contains("kozijnrooster") ||
                        Soort.ToLower().Contains("muurrooster"));
        }

        private static Boolean IsSuskast(String Soort, String Patroon, String MerkSerie, String Kenmerk)
        {
            return (Soort.ToLower().Contains("suskast"));
        }

        private static Boolean IsKierNaadOfRand(String Soort, String Patroon, String MerkSerie, String Kenmerk)
        {
            // Exact and case-sensitive comparison, unlike the other tests here.
            return Soort == "kier" ||
                   Soort == "naad" ||
                   Soort == "beglazingsrand";
        }

        private static Boolean IsVoorzieningLuchtverversing(String Soort, String Patroon, String MerkSerie, String Kenmerk)
        {
            // Substring list for air supply provisions, broader than IsVentilatierooster.
            return (Soort.ToLower().Contains("suskast") ||
                        Soort.ToLower().Contains("ventilatie") ||
                        Soort.ToLower().Contains("brandrooster") ||
                        Soort.ToLower().Contains("deurrooster") ||
                        Soort.ToLower().Contains("overdrukrooster") ||
                        Soort.ToLower().Contains("raamrooster") ||
                        Soort.ToLower().Contains("kozijnrooster") ||
                        Soort.ToLower().Contains("muurrooster"));
        }

        private static Boolean IsVerlichting(String Soort, String Patroon, String MerkSerie, String Kenmerk)
        {
            // Exact match against a fixed list of lamp names.
            return (Soort.ToLower() == "verlichting"
                || Soort.ToLower() == "armatuur"
                || Soort.ToLower() == "downlight"
                || Soort.ToLower() == "hanglamp"
                || Soort.ToLower() == "inbouwspot"
                || Soort.ToLower() == "lamp"
                || Soort.ToLower() == "schijnwerper"
                || Soort.ToLower() == "spot"
                || Soort.ToLower() == "staande lamp"
                || Soort.ToLower() == "tl-lamp"
                || Soort.ToLower() == "plafondlamp"
                || Soort.ToLower() == "wandlamp"
                || Soort.ToLower() == "buitenlamp");
        }

        private static Boolean IsCompressiekoelmachine(String soort, String patroon, String opbouw, String merkserie,
            String kenmerk)
        {
            // Used by both IsApparaat and IsAirco.
            return soort.ToLower() == "compressiekoelmachine";
        }

        private static Boolean IsElektrischeKachel(String soort, String patroon, String opbouw, String merkserie,
            String kenmerk)
        {
            return soort.ToLower() == "elektrische radiator";
        }

        private static Boolean IsZwembad(String soort, String patroon, String opbouw, String merkserie,
            String kenmerk)
        {
            return soort.ToLower() == "zwembad";
        }

        private static Boolean IsZonnebank(String soort, String patroon, String opbouw, String merkserie,
            String kenmerk)
        {
            return soort.ToLower() == "zonnebank";
        }

        private static Boolean IsWaterbed(String soort, String patroon, String opbouw, String merkserie,
            String kenmerk)
        {
            return soort.ToLower() == "waterbed";
        }

        private static Boolean IsSauna(String soort, String patroon, String opbouw, String merkserie,
            String kenmerk)
        {
            return soort.ToLower() == "sauna";
        }

        private static Boolean IsAquarium(String soort, String patroon, String opbouw, String merkserie,
            String kenmerk)
        {
            return soort.ToLower() == "aquarium";
        }

        private static Boolean IsGebruiksfunctie(String Soort, String SoortType, String Kenmerk)
        {
            // Twelve usage function soorten are accepted, each by exact lowercase match.
            return (Soort.ToLower() == "bijeenkomstfunctie" ||
                Soort.ToLower() == "celfunctie" ||
                Soort.ToLower() == "gemeenschappelijke functie" ||
                Soort.ToLower() == "gezondheidszorgfunctie" ||
                Soort.ToLower() == "industriefunctie" ||
                Soort.ToLower() == "kantoorfunctie" ||
                Soort.ToLower() == "logiesfunctie" ||
                Soort.ToLower() == "onderwijsfunctie" ||
                Soort.ToLower() == "overige gebruiksfunctie" ||
                Soort.ToLower() == "sportfunctie" ||
                Soort.ToLower() == "winkelfunctie" ||
                Soort.ToLower() == "woonfunctie");
        }

        private static Boolean IsEnergiePrestatieGroep(String Soort, String SoortType, String Kenmerk)
        {
            return Soort.ToLower() == "energieprestatiegroep";
        }

        private static Boolean IsRekenzone(String Soort, String SoortType, String Kenmerk)
        {
            // Energieprestatiegroep with soort type 'rekenzone'.
            return Soort.ToLower() == "energieprestatiegroep" && SoortType.ToLower() == "rekenzone";
        }

        private static Boolean IsVerlichtingszone(String Soort, String SoortType, String Kenmerk)
        {
            return Soort.ToLower() == "energieprestatiegroep" && SoortType.ToLower() == "verlichtingszone";
        }

        private static Boolean IsKlimatiseringszone(String Soort, String SoortType, String Kenmerk)
        {
            return Soort.ToLower() == "energieprestatiegroep" && SoortType.ToLower() == "klimatiseringszone";
        }

        private static Boolean IsOnverwarmdeZone(String Soort, String SoortType, String Kenmerk)
        {
            return Soort.ToLower() == "energieprestatiegroep" && SoortType.ToLower() == "onverwarmde zone";
        }

        private static Boolean IsSubBrandcompartiment(String Soort, String SoortType, String Kenmerk)
        {
            return (Soort.ToLower() == "subbrandcompartiment");
        }

        private static Boolean IsBeschermdSubBrandcompartiment(String Soort, String SoortType, String Kenmerk)
        {
            return (Soort.ToLower() == "beschermd subbrandcompartiment");
        }

        private static Boolean IsVluchtrouteSubBrandcompartiment(String Soort, String SoortType, String Kenmerk)
        {
            return (Soort.ToLower() == "vluchtroute binnen subbrandcompartiment");
        }

        private static Boolean IsLoopafstandGecorrigeerd(String Soort, String SoortType, String Kenmerk)
        {
            return Soort.ToLower() == "loopafstand" && SoortType.ToLower() == "gecorrigeerd";
        }

        private static Boolean IsLoopafstandWerkelijk(String Soort, String SoortType, String Kenmerk)
        {
            return Soort.ToLower() == "loopafstand" && SoortType.ToLower() == "werkelijk";
        }

        private static Boolean IsGemeenschappelijkeFunctie(String Soort, String SoortType, String Kenmerk)
        {
            return Soort.ToLower() == "gemeenschappelijke functie";
        }

        private static Boolean IsWoonfunctieVoorParticulierEigendom(String Soort, String SoortType, String Kenmerk)
        {
            return Soort.ToLower() == "woonfunctie" && SoortType.ToLower() == "voor particulier eigendom";
        }

        private static Boolean IsWoonfunctieVoorStudenten(String Soort, String SoortType, String Kenmerk)
        {
            return Soort.ToLower() == "woonfunctie" && SoortType.ToLower() == "voor studenten";
        }

        private static Boolean IsWoonfunctieVoorZorg(String Soort, String SoortType, String Kenmerk)
        {
            return Soort.ToLower() == "woonfunctie" && SoortType.ToLower() == "voor zorg";
        }

        private static Boolean IsWoonfunctieVoorKamerGewijzeVerhuur(String Soort, String SoortType, String Kenmerk)
        {
            return Soort.ToLower() == "woonfunctie" && SoortType.ToLower() == "voor kamergewijze verhuur";
        }

        private static Boolean IsBijeenkomstfunctieKinderopvangMetBed(String Soort, String SoortType, String Kenmerk)
        {
            // Both substrings must be present in the soort type.
            return Soort.ToLower() == "bijeenkomstfunctie" &&
                SoortType.ToLower().Contains("voor kinderopvang") &&
                SoortType.ToLower().Contains("met bedgebied");
        }

        private static Boolean IsBijeenkomstfunctieKinderopvang(String Soort, String SoortType, String Kenmerk)
        {
            return Soort.ToLower() == "bijeenkomstfunctie" && SoortType.ToLower().Contains("voor kinderopvang");
        }

        private static Boolean IsFunctiegebied(String Soort, String SoortType, String Kenmerk)
        {
            return Soort.ToLower() == "bouwbesluitgebied" &&
                SoortType.ToLower() == "functiegebied";
        }

        private static Boolean IsRuimte(String Soort, String SoortType, String Kenmerk)
        {
            // Six room soorten are accepted, each by exact lowercase match.
            return Soort.ToLower() == "verblijfsruimte" ||
                Soort.ToLower() == "technische ruimte" ||
                Soort.ToLower() == "verkeersruimte" ||
                Soort.ToLower() == "sanitaire ruimte" ||
                Soort.ToLower() == "functieruimte" ||
                Soort.ToLower() == "overige ruimte";
        }

        private static Boolean IsWoongebouw(String soort, String type, String kenmerk)
        {
            // Type is trimmed before comparing with 'woongebouw'.
            type = type.Trim();
            return soort.ToLower() == "bouwwerk" && (type.ToLower() == "woongebouw");
        }

        private static Boolean IsCombinatiegebouw(String soort, String type, String kenmerk)
        {
            type = type.Trim();
            return soort.ToLower() == "bouwwerk" && (type.ToLower() == "utiliteitsgebouw met wonen");
        }

        private static Boolean IsGBO(String soort, String type, String kenmerk)
        {
            type = type.Trim();
            // Empty type or 'gebruiksoppervlakte nen 2580'.
            return soort.ToLower() == "oppervlakte nen 2580" && (type.ToLower() == "" || type.ToLower() == "gebruiksoppervlakte nen 2580");
        }

        private static Boolean IsBVO(String soort, String type, String kenmerk)
        {
            type = type.Trim();
            // Empty type or 'bruto vloeroppervlakte nen 2580'.
            return soort.ToLower() == "oppervlakte nen 2580" && (type.ToLower() == "" || type.ToLower() == "bruto vloeroppervlakte nen 2580");
        }

        private static Boolean IsAktiviteitWonen(String soort, String kenmerk)
        {
            // Exact soort 'wonen'.
            return soort.ToLower() == "wonen";
        }

        private static Boolean IsAktiviteitAfmelden(String soort, String kenmerk)
        {
            return soort.ToLower().Contains("afmelden");
        }

        private static Boolean IsSenior(String naam, String discipline, String kenmerk)
        {
            // Substring test on the person's name deel-object.
            return naam.ToLower().Contains("senior");
        }

        private static Boolean IsVolwassene(String naam, String discipline, String kenmerk)
        {
            return naam.ToLower().Contains("volwassene");
        }

        private static Boolean IsJongere(String naam, String discipline, String kenmerk)
        {
            return naam.ToLower().Contains("jongere");
        }

        private static Boolean IsKind(String naam, String discipline, String kenmerk)
        {
            return naam.ToLower().Contains("kind");
        }

        #endregion

        #region Methodes tbv veilig bepalen (bestaan) categorie/apparaat/object

        public static Boolean IsApparaat(DhInstantiesModel gebouwmodel, Guid InstantieId)
    {
        // Onderdelen die geen Apparaat zijn kunnen geen Apparaat bevatten, dus redundant om deze eerst te testen.
        Boolean result = false;

        // Exact soort list for appliances, plus the compressiekoelmachine test. Only OD onderdelen
        // qualify.
        if (gebouwmodel.GeefInstantieType(InstantieId) == DhDbKlasseEnum.OD)
        {
            string soort;
            string soortType;
            string Patroon;
            string MerkSerie;
            string Kenmerk;

            gebouwmodel.GeefOnderdeelDeelObjecten(InstantieId, out soort, out soortType, out Patroon, out MerkSerie, out Kenmerk);

            result =
                (
                soort.ToLower() == "fornuis" ||
                soort.ToLower() == "oven" ||
                soort.ToLower() == "wasmachine" ||
                soort.ToLower() == "wasdroger" ||
                soort.ToLower() == "vaatwasser" ||
                soort.ToLower() == "koelkast" ||
                soort.ToLower() == "vriezer" ||
                soort.ToLower() == "vries/koelkast" ||
                soort.ToLower() == "televisie" ||
                soort.ToLower() == "computer" ||
                soort.ToLower() == "zonnebank" ||
                soort.ToLower() == "whirlpool" ||
                soort.ToLower() == "sauna" ||
                soort.ToLower() == "zwembad" ||
                soort.ToLower() == "hobby" ||
                soort.ToLower() == "aquarium" ||
                soort.ToLower() == "waterbed" ||
                soort.ToLower() == "elektrische radiator" ||
                soort.ToLower() == "apparatuur divers" ||
                RegelgevingDataExtractor.IsCompressiekoelmachine(soort, soortType, Patroon, MerkSerie, Kenmerk)
                );
        }

        return result;
    }

        public static Boolean IsWasApparaat(DhInstantiesModel gebouwmodel, Guid InstantieId)
        {
            Boolean result = false;

            // Washing-type appliances: wasmachine, wasdroger or vaatwasser. The same list as
            // IsWekelijksApparaat.
            if (gebouwmodel.GeefInstantieType(InstantieId) == DhDbKlasseEnum.OD)
            {
                string soort;
                string soortType;
                string Patroon;
                string MerkSerie;
                string Kenmerk;

                gebouwmodel.GeefOnderdeelDeelObjecten(InstantieId, out soort, out soortType, out Patroon, out MerkSerie, out Kenmerk);

                result =
                    (
                    soort.ToLower() == "wasmachine" ||
                    soort.ToLower() == "wasdroger" ||
                    soort.ToLower() == "vaatwasser"
                    );
            }

            return result;
        }

        public static Boolean IsVaatwasser(DhInstantiesModel gebouwmodel, Guid InstantieId)
        {
            // Onderdelen die geen Apparaat zijn kunnen geen Apparaat bevatten, dus redundant om deze eerst te testen.
            Boolean result = false;

            // Exact soort 'vaatwasser'.
            if (gebouwmodel.GeefInstantieType(InstantieId) == DhDbKlasseEnum.OD)
            {
                string soort;
                string soortType;
                string Patroon;
                string MerkSerie;
                string Kenmerk;

                gebouwmodel.GeefOnderdeelDeelObjecten(InstantieId, out soort, out soortType, out Patroon, out MerkSerie, out Kenmerk);

                result =
                    (
                    soort.ToLower() == "vaatwasser"
                    );
            }
            return result;
        }

        public static Boolean IsWasmachine(DhInstantiesModel gebouwmodel, Guid InstantieId)
        {
            // Onderdelen die geen Apparaat zijn kunnen geen Apparaat bevatten, dus redundant om deze eerst te testen.
            Boolean result = false;

            if (gebouwmodel.GeefInstantieType(InstantieId) == DhDbKlasseEnum.OD)
            {
                string soort;
                string soortType;
                string Patroon;
                string MerkSerie;
                string Kenmerk;

                gebouwmodel.GeefOnderdeelDeelObjecten(InstantieId, out soort, out soortType, out Patroon, out MerkSerie, out Kenmerk);

                result =
                    (
                    soort.ToLower() == "wasmachine"
                    );
            }
            return result;
        }

        public static Boolean IsWasdroger(DhInstantiesModel gebouwmodel, Guid InstantieId)
        {
            // Onderdelen die geen Apparaat zijn kunnen geen Apparaat bevatten, dus redundant om deze eerst te testen.
            Boolean result = false;

            if (gebouwmodel.GeefInstantieType(InstantieId) == DhDbKlasseEnum.OD)
            {
                string soort;
                string soortType;
                string Patroon;
                string MerkSerie;
                string Kenmerk;

                gebouwmodel.GeefOnderdeelDeelObjecten(InstantieId, out soort, out soortType, out Patroon, out MerkSerie, out Kenmerk);

                result =
                    (
                    soort.ToLower() == "wasdroger"
                    );
            }
            return result;
        }

        public static Boolean IsKoelApparaat(DhInstantiesModel gebouwmodel, Guid InstantieId)
        {
            // Onderdelen die geen Apparaat zijn kunnen geen Apparaat bevatten, dus redundant om deze eerst te testen.
            Boolean result = false;

            if (gebouwmodel.GeefInstantieType(InstantieId) == DhDbKlasseEnum.OD)
            {
                string soort;
                string soortType;
                string Patroon;
                string MerkSerie;
                string Kenmerk;

                gebouwmodel.GeefOnderdeelDeelObjecten(InstantieId, out soort, out soortType, out Patroon, out MerkSerie, out Kenmerk);

                // Koelkast, vriezer or 'koel vries combinatie'.
                result =
                    (
                    soort.ToLower() == "koelkast" ||
                    soort.ToLower() == "vriezer" ||
                    soort.ToLower() == "koel vries combinatie"
                    );
            }
            return result;
        }

        public static Boolean IsKookApparaat(DhInstantiesModel gebouwmodel, Guid InstantieId)
        {
            // Onderdelen die geen Apparaat zijn kunnen geen Apparaat bevatten, dus redundant om deze eerst te testen.
            Boolean result = false;

            if (gebouwmodel.GeefInstantieType(InstantieId) == DhDbKlasseEnum.OD)
            {
                string soort;
                string soortType;
                string Patroon;
                string MerkSerie;
                string Kenmerk;

                gebouwmodel.GeefOnderdeelDeelObjecten(InstantieId, out soort, out soortType, out Patroon, out MerkSerie, out Kenmerk);

                result =
                    (
                    soort.ToLower() == "fornuis" ||
                    soort.ToLower() == "oven"
                    );
            }
            return result;
        }

        public static Boolean IsElektrischeKookplaat(DhInstantiesModel gebouwmodel, Guid InstantieId)
        {
            // Onderdelen die geen Apparaat zijn kunnen geen Apparaat bevatten, dus redundant om deze eerst te testen.
            Boolean result = false;

            if (gebouwmodel.GeefInstantieType(InstantieId) == DhDbKlasseEnum.OD)
            {
                string soort;
                string soortType;
                string Patroon;
                string MerkSerie;
                string Kenmerk;

                gebouwmodel.GeefOnderdeelDeelObjecten(InstantieId, out soort, out soortType, out Patroon, out MerkSerie, out Kenmerk);

                // A fornuis counts as electric when its pattern mentions 'elektrisch' or
                // 'keramisch'. Inductie has its own test, and a pattern holding both words would
                // match both.
                result =
                    (
                    soort.ToLower() == "fornuis" &&
                    (Patroon.ToLower().Contains("elektrisch") ||
                    Patroon.ToLower().Contains("keramisch"))
                    );
            }
            return result;
        }

        public static Boolean IsInductieKookplaat(DhInstantiesModel gebouwmodel, Guid InstantieId)
        {
            // Onderdelen die geen Apparaat zijn kunnen geen Apparaat bevatten, dus redundant om deze eerst te testen.
            Boolean result = false;

            if (gebouwmodel.GeefInstantieType(InstantieId) == DhDbKlasseEnum.OD)
            {
                string soort;
                string soortType;
                string Patroon;
                string MerkSerie;
                string Kenmerk;

                gebouwmodel.GeefOnderdeelDeelObjecten(InstantieId, out soort, out soortType, out Patroon, out MerkSerie, out Kenmerk);

                result =
                    (
                    soort.ToLower() == "fornuis" &&
                    Patroon.ToLower().Contains("inductie")
                    );
            }
            return result;
        }

        public static Boolean IsGasKookplaat(DhInstantiesModel gebouwmodel, Guid InstantieId)
        {
            // Onderdelen die geen Apparaat zijn kunnen geen Apparaat bevatten, dus redundant om deze eerst te testen.
            Boolean result = false;

            if (gebouwmodel.GeefInstantieType(InstantieId) == DhDbKlasseEnum.OD)
            {
                string soort;
                string soortType;
                string Patroon;
                string MerkSerie;
                string Kenmerk;

                gebouwmodel.GeefOnderdeelDeelObjecten(InstantieId, out soort, out soortType, out Patroon, out MerkSerie, out Kenmerk);

                // Substring 'gas' on the pattern of a fornuis.
                result =
                    (
                    soort.ToLower() == "fornuis" &&
                    Patroon.ToLower().Contains("gas")
                    );
            }
            return result;
        }

        public static Boolean IsElektrischeOven(DhInstantiesModel gebouwmodel, Guid InstantieId)
        {
            // Onderdelen die geen Apparaat zijn kunnen geen Apparaat bevatten, dus redundant om deze eerst te testen.
            Boolean result = false;

            if (gebouwmodel.GeefInstantieType(InstantieId) == DhDbKlasseEnum.OD)
            {
                string soort;
                string soortType;
                string Patroon;
                string MerkSerie;
                string Kenmerk;

                gebouwmodel.GeefOnderdeelDeelObjecten(InstantieId, out soort, out soortType, out Patroon, out MerkSerie, out Kenmerk);

                // An oven whose pattern contains 'elektrisch' or is exactly 'combi'.
                result =
                    (
                    soort.ToLower() == "oven" &&
                    (
                    Patroon.ToLower().Contains("elektrisch") ||
                    Patroon.ToLower() == "combi"
                    )
                );
            }
            return result;
        }

        public static Boolean IsGasoven(DhInstantiesModel gebouwmodel, Guid InstantieId)
        {
            // Onderdelen die geen Apparaat zijn kunnen geen Apparaat bevatten, dus redundant om deze eerst te testen.
            Boolean result = false;

            if (gebouwmodel.GeefInstantieType(InstantieId) == DhDbKlasseEnum.OD)
            {
                string soort;
                string soortType;
                string Patroon;
                string MerkSerie;
                string Kenmerk;

                gebouwmodel.GeefOnderdeelDeelObjecten(InstantieId, out soort, out soortType, out Patroon, out MerkSerie, out Kenmerk);

                result =
                    (
                    soort.ToLower() == "oven" &&
                    Patroon.ToLower().Contains("gas")
                    );
            }
            return result;
        }

        public static Boolean IsTelevisie(DhInstantiesModel gebouwmodel, Guid InstantieId)
        {
            // Onderdelen die geen Apparaat zijn kunnen geen Apparaat bevatten, dus redundant om deze eerst te testen.
            Boolean result = false;

            if (gebouwmodel.GeefInstantieType(InstantieId) == DhDbKlasseEnum.OD)
            {
                string soort;
                string soortType;
                string Patroon;
                string MerkSerie;
                string Kenmerk;

                gebouwmodel.GeefOnderdeelDeelObjecten(InstantieId, out soort, out soortType, out Patroon, out MerkSerie, out Kenmerk);

                result =
                    (
                    soort.ToLower() == "televisie"
                    );
            }
            return result;
        }

        public static Boolean IsLaptop(DhInstantiesModel gebouwmodel, Guid InstantieId)
        {
            // Onderdelen die geen Apparaat zijn kunnen geen Apparaat bevatten, dus redundant om deze eerst te testen.
            Boolean result = false;

            if (gebouwmodel.GeefInstantieType(InstantieId) == DhDbKlasseEnum.OD)
            {
                string soort;
                string soortType;
                string Patroon;
                string MerkSerie;
                string Kenmerk;

                gebouwmodel.GeefOnderdeelDeelObjecten(InstantieId, out soort, out soortType, out Patroon, out MerkSerie, out Kenmerk);

                // Laptops are told apart by pattern, desktops by kenmerk.
                result =
                    (
                    soort.ToLower() == "computer" && Patroon.ToLower().Contains("laptop")
                    );
            }
            return result;
        }

        public static Boolean IsDesktopModern(DhInstantiesModel gebouwmodel, Guid InstantieId)
        {
            // Onderdelen die geen Apparaat zijn kunnen geen Apparaat bevatten, dus redundant om deze eerst te testen.
            Boolean result = false;

            if (gebouwmodel.GeefInstantieType(InstantieId) == DhDbKlasseEnum.OD)
            {
                string soort;
                string soortType;
                string Patroon;
                string MerkSerie;
                string Kenmerk;

                gebouwmodel.GeefOnderdeelDeelObjecten(InstantieId, out soort, out soortType, out Patroon, out MerkSerie, out Kenmerk);

                // Kenmerk containing 'moderne desktop'.
                result =
                    (
                    soort.ToLower() == "computer" && Kenmerk.ToLower().Contains("moderne desktop")
                    );
            }
            return result;
        }

        public static Boolean IsDesktopOud(DhInstantiesModel gebouwmodel, Guid InstantieId)
        {
            // Onderdelen die geen Apparaat zijn kunnen geen Apparaat bevatten, dus redundant om deze eerst te testen.
            Boolean result = false;

            if (gebouwmodel.GeefInstantieType(InstantieId) == DhDbKlasseEnum.OD)
            {
                string soort;
                string soortType;
                string Patroon;
                string MerkSerie;
                string Kenmerk;

                gebouwmodel.GeefOnderdeelDeelObjecten(InstantieId, out soort, out soortType, out Patroon, out MerkSerie, out Kenmerk);

                result =
                    (
                    soort.ToLower() == "computer" && (Kenmerk.ToLower().Contains("oude desktop"))
                    );
            }
            return result;
        }

        public static Boolean IsContinuApparaat(DhInstantiesModel gebouwmodel, Guid InstantieId)
        {
            // Onderdelen die geen Apparaat zijn kunnen geen Apparaat bevatten, dus redundant om deze eerst te testen.
            Boolean result = false;

            if (gebouwmodel.GeefInstantieType(InstantieId) == DhDbKlasseEnum.OD)
            {
                string soort;
                string soortType;
                string Patroon;
                string MerkSerie;
                string Kenmerk;

                gebouwmodel.GeefOnderdeelDeelObjecten(InstantieId, out soort, out soortType, out Patroon, out MerkSerie, out Kenmerk);

                // Same list as IsKoelApparaat.
                result =
                    (
                    soort.ToLower() == "koelkast" ||
                    soort.ToLower() == "vriezer" ||
                    soort.ToLower() == "koel vries combinatie"
                    );
            }
            return result;
        }

        public static Boolean IsDagelijksApparaat(DhInstantiesModel gebouwmodel, Guid InstantieId)
        {
            // Onderdelen die geen Apparaat zijn kunnen geen Apparaat bevatten, dus redundant om deze eerst te testen.
            Boolean result = false;

            if (gebouwmodel.GeefInstantieType(InstantieId) == DhDbKlasseEnum.OD)
            {
                string soort;
                string soortType;
                string Patroon;
                string MerkSerie;
                string Kenmerk;

                gebouwmodel.GeefOnderdeelDeelObjecten(InstantieId, out soort, out soortType, out Patroon, out MerkSerie, out Kenmerk);

                // Fornuis, oven, televisie or computer.
                result =
                    (
                    soort.ToLower() == "fornuis" ||
                    soort.ToLower() == "oven" ||
                    soort.ToLower() == "televisie" ||
                    soort.ToLower() == "computer"
                    );
            }
            return result;
        }

        public static Boolean IsWekelijksApparaat(DhInstantiesModel gebouwmodel, Guid InstantieId)
        {
            // Onderdelen die geen Apparaat zijn kunnen geen Apparaat bevatten, dus redundant om deze eerst te testen.
            Boolean result = false;

            if (gebouwmodel.GeefInstantieType(InstantieId) == DhDbKlasseEnum.OD)
            {
                string soort;
                string soortType;
                string Patroon;
                string MerkSerie;
                string Kenmerk;

                gebouwmodel.GeefOnderdeelDeelObjecten(InstantieId, out soort, out soortType, out Patroon, out MerkSerie, out Kenmerk);

                // Same list as IsWasApparaat.
                result =
                    (
                    soort.ToLower() == "wasmachine" ||
                    soort.ToLower() == "wasdroger" ||
                    soort.ToLower() == "vaatwasser"
                    );
            }
            return result;
        }

        public static Boolean IsJaarlijksApparaat(DhInstantiesModel gebouwmodel, Guid InstantieId)
        {
            // Onderdelen die geen Apparaat zijn kunnen geen Apparaat bevatten, dus redundant om deze eerst te testen.
            Boolean result = false;

            if (gebouwmodel.GeefInstantieType(InstantieId) == DhDbKlasseEnum.OD)
            {
                string soort;
                string soortType;
                string Patroon;
                string MerkSerie;
                string Kenmerk;

                gebouwmodel.GeefOnderdeelDeelObjecten(InstantieId, out soort, out soortType, out Patroon, out MerkSerie, out Kenmerk);

                // The device must be one of the listed kinds and must also carry a 'jaarlijks
                // gebruik' property. Only the property's presence is checked, not its value.
                // Waterbed and aquarium are not in this list.
                if (
                    RegelgevingDataExtractor.IsZonnebank(soort, soortType, Patroon, MerkSerie, Kenmerk) ||
                    RegelgevingDataExtractor.IsSauna(soort, soortType, Patroon, MerkSerie, Kenmerk) ||
                    RegelgevingDataExtractor.IsZwembad(soort, soortType, Patroon, MerkSerie, Kenmerk) ||
                    RegelgevingDataExtractor.IsElektrischeKachel(soort, soortType, Patroon, MerkSerie, Kenmerk) ||
                    soort.ToLower() == "whirlpool" ||
                    soort.ToLower() == "hobby" ||
                    soort.ToLower() == "apparatuur divers"
                    )
                {
                    if (gebouwmodel.GeefInstantieEigenschap(InstantieId, "jaarlijks gebruik") != null)
                    {
                        return true;
                    }
                }
            }
            return result;
        }

        public static Boolean IsAirco(DhInstantiesModel gebouwmodel, Guid InstantieId)
        {
            // Onderdelen die geen Apparaat zijn kunnen geen Apparaat bevatten, dus redundant om deze eerst te testen.
            Boolean result = false;

            if (gebouwmodel.GeefInstantieType(InstantieId) == DhDbKlasseEnum.OD)
            {
                string soort;
                string soortType;
                string Patroon;
                string MerkSerie;
                string Kenmerk;

                gebouwmodel.GeefOnderdeelDeelObjecten(InstantieId, out soort, out soortType, out Patroon, out MerkSerie, out Kenmerk);

                // Air conditioning is recognised as a compressiekoelmachine.
                result = RegelgevingDataExtractor.IsCompressiekoelmachine(soort, soortType, Patroon, MerkSerie, Kenmerk);
            }
            return result;
        }

        public static Boolean IsElektrischeKachel(DhInstantiesModel gebouwmodel, Guid InstantieId)
        {
            // Onderdelen die geen Apparaat zijn kunnen geen Apparaat bevatten, dus redundant om deze eerst te testen.
            Boolean result = false;

            if (gebouwmodel.GeefInstantieType(InstantieId) == DhDbKlasseEnum.OD)
            {
                string soort;
                string soortType;
                string Patroon;
                string MerkSerie;
                string Kenmerk;

                gebouwmodel.GeefOnderdeelDeelObjecten(InstantieId, out soort, out soortType, out Patroon, out MerkSerie, out Kenmerk);

                // Soort 'elektrische radiator', through the shared string test.
                result = RegelgevingDataExtractor.IsElektrischeKachel(soort, soortType, Patroon, MerkSerie, Kenmerk);
            }
            return result;
        }

        public static Boolean IsZwembad(DhInstantiesModel gebouwmodel, Guid InstantieId)
        {
            // Onderdelen die geen Apparaat zijn kunnen geen Apparaat bevatten, dus redundant om deze eerst te testen.
            Boolean result = false;

            if (gebouwmodel.GeefInstantieType(InstantieId) == DhDbKlasseEnum.OD)
            {
                string soort;
                string soortType;
                string Patroon;
                string MerkSerie;
                string Kenmerk;

                gebouwmodel.GeefOnderdeelDeelObjecten(InstantieId, out soort, out soortType, out Patroon, out MerkSerie, out Kenmerk);

                result = RegelgevingDataExtractor.IsZwembad(soort, soortType, Patroon, MerkSerie, Kenmerk);
            }
            return result;
        }

        public static Boolean IsWaterbed(DhInstantiesModel gebouwmodel, Guid InstantieId)
        {
            // Onderdelen die geen Apparaat zijn kunnen geen Apparaat bevatten, dus redundant om deze eerst te testen.
            Boolean result = false;

            if (gebouwmodel.GeefInstantieType(InstantieId) == DhDbKlasseEnum.OD)
            {
                string soort;
                string soortType;
                string Patroon;
                string MerkSerie;
                string Kenmerk;

                gebouwmodel.GeefOnderdeelDeelObjecten(InstantieId, out soort, out soortType, out Patroon, out MerkSerie, out Kenmerk);

                result = RegelgevingDataExtractor.IsWaterbed(soort, soortType, Patroon, MerkSerie, Kenmerk);
            }
            return result;
        }

        public static Boolean IsSauna(DhInstantiesModel gebouwmodel, Guid InstantieId)
        {
            // Onderdelen die geen Apparaat zijn kunnen geen Apparaat bevatten, dus redundant om deze eerst te testen.
            Boolean result = false;

            if (gebouwmodel.GeefInstantieType(InstantieId) == DhDbKlasseEnum.OD)
            {
                string soort;
                string soortType;
                string Patroon;
                string MerkSerie;
                string Kenmerk;

                gebouwmodel.GeefOnderdeelDeelObjecten(InstantieId, out soort, out soortType, out Patroon, out MerkSerie, out Kenmerk);

                result = RegelgevingDataExtractor.IsSauna(soort, soortType, Patroon, MerkSerie, Kenmerk);
            }
            return result;
        }

        public static Boolean IsZonnebank(DhInstantiesModel gebouwmodel, Guid InstantieId)
        {
            // Onderdelen die geen Apparaat zijn kunnen geen Apparaat bevatten, dus redundant om deze eerst te testen.
            Boolean result = false;

            if (gebouwmodel.GeefInstantieType(InstantieId) == DhDbKlasseEnum.OD)
            {
                string soort;
                string soortType;
                string Patroon;
                string MerkSerie;
                string Kenmerk;

                gebouwmodel.GeefOnderdeelDeelObjecten(InstantieId, out soort, out soortType, out Patroon, out MerkSerie, out Kenmerk);

                result = RegelgevingDataExtractor.IsZonnebank(soort, soortType, Patroon, MerkSerie, Kenmerk);
            }
            return result;
        }

        public static Boolean IsAquarium(DhInstantiesModel gebouwmodel, Guid InstantieId)
        {
            // Onderdelen die geen Apparaat zijn kunnen geen Apparaat bevatten, dus redundant om deze eerst te testen.
            Boolean result = false;

            if (gebouwmodel.GeefInstantieType(InstantieId) == DhDbKlasseEnum.OD)
            {
                string soort;
                string soortType;
                string Patroon;
                string MerkSerie;
                string Kenmerk;

                gebouwmodel.GeefOnderdeelDeelObjecten(InstantieId, out soort, out soortType, out Patroon, out MerkSerie, out Kenmerk);

                result = RegelgevingDataExtractor.IsAquarium(soort, soortType, Patroon, MerkSerie, Kenmerk);
            }
            return result;
        }

        public static Boolean IsBad(DhInstantiesModel gebouwmodel, Guid InstantieId)
        {
            // Onderdelen die geen Apparaat zijn kunnen geen Apparaat bevatten, dus redundant om deze eerst te testen.
            Boolean result = false;

            if (gebouwmodel.GeefInstantieType(InstantieId) == DhDbKlasseEnum.OD)
            {
                string soort;
                string soortType;
                string Patroon;
                string MerkSerie;
                string Kenmerk;

                gebouwmodel.GeefOnderdeelDeelObjecten(InstantieId, out soort, out soortType, out Patroon, out MerkSerie, out Kenmerk);

                // Exact soort 'bad'.
                result =
                       soort.ToLower() == "bad";

            }
            return result;
        }

        public static Boolean IsBadkuip(DhInstantiesModel gebouwmodel, Guid InstantieId)
        {
            Boolean result = false;
            // Bath tubs and shower trays are Materiaal instances. They are read with the materiaal
            // deel-object call, whose out order is soort, soort type, alias, merkserie, pattern.
            if (gebouwmodel.GeefInstantieType(InstantieId) == DhDbKlasseEnum.Materiaal)
            {
                string Soort;
                string SoortType;
                string MerkSerie;
                string Alias;
                string Patroon;

                gebouwmodel.GeefMateriaalDeelObjecten(InstantieId, out Soort, out SoortType, out Alias, out MerkSerie, out Patroon);

                // Soort containing 'badkuip'.
                result = Soort.ToLower().Contains("badkuip") ;
            }

            return result;
        }

        public static Boolean IsDouche(DhInstantiesModel gebouwmodel, Guid InstantieId)
        {
            // Onderdelen die geen Apparaat zijn kunnen geen Apparaat bevatten, dus redundant om deze eerst te testen.
            Boolean result = false;

            if (gebouwmodel.GeefInstantieType(InstantieId) == DhDbKlasseEnum.OD)
            {
                string soort;
                string soortType;
                string Patroon;
                string MerkSerie;
                string Kenmerk;

                gebouwmodel.GeefOnderdeelDeelObjecten(InstantieId, out soort, out soortType, out Patroon, out MerkSerie, out Kenmerk);

                result =
                       soort.ToLower() == "douche";

            }
            return result;
        }

        public static Boolean IsDouchebak(DhInstantiesModel gebouwmodel, Guid InstantieId)
        {
            Boolean result = false;
            if (gebouwmodel.GeefInstantieType(InstantieId) == DhDbKlasseEnum.Materiaal)
            {
                string Soort;
                string SoortType;
                string MerkSerie;
                string Alias;
                string Patroon;

                gebouwmodel.GeefMateriaalDeelObjecten(InstantieId, out Soort, out SoortType, out Alias, out MerkSerie, out Patroon);

                // Soort containing 'douchebak'.
                result = Soort.ToLower().Contains("douchebak");
            }

            return result;
        }

        public static Boolean IsToiletcombinatie(DhInstantiesModel gebouwmodel, Guid InstantieId)
        {
            // Onderdelen die geen Apparaat zijn kunnen geen Apparaat bevatten, dus redundant om deze eerst te testen.
            Boolean result = false;

            if (gebouwmodel.GeefInstantieType(InstantieId) == DhDbKlasseEnum.OD)
            {
                string soort;
                string soortType;
                string Patroon;
                string MerkSerie;
                string Kenmerk;

                gebouwmodel.GeefOnderdeelDeelObjecten(InstantieId, out soort, out soortType, out Patroon, out MerkSerie, out Kenmerk);

                // Soort containing 'toilet combinatie'.
                result = soort.ToLower().Contains("toilet combinatie");

            }
            return result;
        }

        public static Boolean IsLichtschakelaar(DhInstantiesModel gebouwmodel, Guid InstantieId)
        {
            // Onderdelen die geen Apparaat zijn kunnen geen Apparaat bevatten, dus redundant om deze eerst te testen.
            Boolean result = false;

            if (gebouwmodel.GeefInstantieType(InstantieId) == DhDbKlasseEnum.OD)
            {
                string soort;
                string soortType;
                string Patroon;
                string MerkSerie;
                string Kenmerk;

                gebouwmodel.GeefOnderdeelDeelObjecten(InstantieId, out soort, out soortType, out Patroon, out MerkSerie, out Kenmerk);

                // Any soort containing 'schakelaar' counts.
                result = soort.ToLower().Contains("schakelaar");

            }
            return result;
        }

        public static Boolean IsDimmer(DhInstantiesModel gebouwmodel, Guid InstantieId)
        {
            // Onderdelen die geen Apparaat zijn kunnen geen Apparaat bevatten, dus redundant om deze eerst te testen.
            Boolean result = false;

            if (gebouwmodel.GeefInstantieType(InstantieId) == DhDbKlasseEnum.OD)
            {
                string soort;
                string soortType;
                string Patroon;
                string MerkSerie;
                string Kenmerk;

                gebouwmodel.GeefOnderdeelDeelObjecten(InstantieId, out soort, out soortType, out Patroon, out MerkSerie, out Kenmerk);

                result = soort.ToLower().Contains("dimmer");

            }
            return result;
        }

        public static Boolean IsCOmelder(DhInstantiesModel gebouwmodel, Guid InstantieId)
        {
            // Onderdelen die geen Apparaat zijn kunnen geen Apparaat bevatten, dus redundant om deze eerst te testen.
            Boolean result = false;

            if (gebouwmodel.GeefInstantieType(InstantieId) == DhDbKlasseEnum.OD)
            {
                string soort;
                string soortType;
                string Patroon;
                string MerkSerie;
                string Kenmerk;

                gebouwmodel.GeefOnderdeelDeelObjecten(InstantieId, out soort, out soortType, out Patroon, out MerkSerie, out Kenmerk);

                // Soort containing 'co melder'.
                result = soort.ToLower().Contains("co melder");

            }
            return result;
        }

        public static Boolean IsVochtregelaar(DhInstantiesModel gebouwmodel, Guid InstantieId)
        {
            // Onderdelen die geen Apparaat zijn kunnen geen Apparaat bevatten, dus redundant om deze eerst te testen.
            Boolean result = false;

            if (gebouwmodel.GeefInstantieType(InstantieId) == DhDbKlasseEnum.OD)
            {
                string soort;
                string soortType;
                string Patroon;
                string MerkSerie;
                string Kenmerk;

                gebouwmodel.GeefOnderdeelDeelObjecten(InstantieId, out soort, out soortType, out Patroon, out MerkSerie, out Kenmerk);

                // Either a humidifier or a dehumidifier soort counts.
                result = soort.ToLower().Contains("bevochtiger") || soort.ToLower().Contains("ontvochtiger");

            }
            return result;
        }

        public static Boolean IsRuimtethermostaat(DhInstantiesModel gebouwmodel, Guid InstantieId)
        {
            Boolean result = false;

            if (gebouwmodel.GeefInstantieType(InstantieId) == DhDbKlasseEnum.OD)
            {
                string soort;
                string soortType;
                string Patroon;
                string MerkSerie;
                string Kenmerk;

                gebouwmodel.GeefOnderdeelDeelObjecten(InstantieId, out soort, out soortType, out Patroon, out MerkSerie, out Kenmerk);

                // Includes programmable thermostats; IsRuimtethermostaatProgrammeerbaar also needs
                // 'programmeerbaar' in the soort type.
                result = soort.ToLower().Contains("ruimtethermostaat");

            }
            return result;
        }

        public static Boolean IsRuimtethermostaatProgrammeerbaar(DhInstantiesModel gebouwmodel, Guid InstantieId)
        {
            Boolean result = false;

            if (gebouwmodel.GeefInstantieType(InstantieId) == DhDbKlasseEnum.OD)
            {
                string soort;
                string soortType;
                string Patroon;
                string MerkSerie;
                string Kenmerk;

                gebouwmodel.GeefOnderdeelDeelObjecten(InstantieId, out soort, out soortType, out Patroon, out MerkSerie, out Kenmerk);

                // Both the soort and the soort type substring must hold.
                result = soort.ToLower().Contains("ruimtethermostaat") && soortType.ToLower().Contains("programmeerbaar");

            }
            return result;
        }

        #endregion
    }
}
