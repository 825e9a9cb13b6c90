/*
 * Decides which instances of a building model matter for the ventilation rules, and which of their
 * properties those rules read. IsBepalend treats toilets and bathrooms as decisive. It judges
 * outer frames and outer shells by whether any room above them is a verblijfsruimte. For anything
 * else it falls back on whether GeefRelevanteEigenschappen yields any property name. Both methods
 * query the inherited Gebouwmodel, which the constructors set.
 */
namespace Regelgeving.Ventilatie
{
    using CYMELIA;
    using Regelgeving;
    using LorsaLin;
    using DhGebouwModel;
    using System;
    using C = Regelgeving.Ventilatie.Constanten;
    using System.Collections.Generic;
    using Regelgeving.Ventilatie;

    public class ModelOpbouw : Regelgeving.ModelOpbouw
    {
        public ModelOpbouw() 
            : base()
        {
            // The parameterless form leaves Gebouwmodel null, and both queries pass it unchanged
            // to the extractor calls.
            Gebouwmodel = null;
        }

        public ModelOpbouw(DhGebouwModel Model) 
            : base()
        {
            Gebouwmodel = Model;
        }
 
        /// <summary>
        /// Checks run in order and the first matching category decides. A frame or shell that is
        /// not outer returns false without reaching the property fallback.
        /// </summary>
        public override bool IsBepalend(Guid InstantieId)
        {
            // Instanties die niet bepalend worden geacht moeten op RelevanteEigenschappen
            // een lege lijst retourneren.
            if (RegelgevingDataExtractor.IsToiletruimte(Gebouwmodel, InstantieId) || RegelgevingDataExtractor.IsBadruimte(Gebouwmodel, InstantieId))
            {
                return true;
            }

            // buitenkozijnen van verblijfsruimte zijn ventilatiebepalend: 1 verblijfsruimte per buitenkozijn!
            if (GebouwModelDataExtractor.IsKozijn(Gebouwmodel, InstantieId))
            {
                if (GebouwModelDataExtractor.IsBuitenKozijn(Gebouwmodel, InstantieId))
                {
                    DhBasisGuidLijst ruimteIds = GebouwModelDataExtractor.GeefAlleRuimtesNaarBoven(Gebouwmodel, InstantieId);
                    bool ruimtenBepalend = false;
                    // The Count guard is needed because the do-while reads ruimteIds[0] before it
                    // tests its condition. With no rooms above, the result stays false.
                    if (ruimteIds.Count > 0)
                    {
                        int i = 0;
                        do
                        {
                            // Stops at the first verblijfsruimte. For three rooms where only the
                            // second qualifies, the loop runs twice and returns true. If none
                            // qualify, it reads all three and returns false.
                            ruimtenBepalend = GebouwModelDataExtractor.IsVerblijfsruimte(Gebouwmodel, ruimteIds[i]);
                            i++;
                        } while (!ruimtenBepalend && i < ruimteIds.Count);
                    }

                    return ruimtenBepalend;
                }
                else
                {
                    return false;
                }
            }
            // buitenschillen of buitenschildelen van verblijfsruimte zijn ventilatiebepalend: 1 verblijfsruimte per buitenkozijn!
            else if (GebouwModelDataExtractor.IsSchil(Gebouwmodel, InstantieId))
            {
                // Same walk over the rooms above as for outer frames, applied here to an outer
                // shell or shell part.
                if (GebouwModelDataExtractor.IsBuitenSchil(Gebouwmodel, InstantieId))
                {
                    DhBasisGuidLijst ruimteIds = GebouwModelDataExtractor.GeefAlleRuimtesNaarBoven(Gebouwmodel, InstantieId);
                    bool ruimtenBepalend = false;
                    if (ruimteIds.Count > 0)
                    {
                        int i = 0;
                        do
                        {
                            ruimtenBepalend = GebouwModelDataExtractor.IsVerblijfsruimte(Gebouwmodel, ruimteIds[i]);
                            i++;
                        } while (!ruimtenBepalend && i < ruimteIds.Count);
                    }

                    return ruimtenBepalend;
                }
                else
                {
                    return false;
                }
            }
            // Any other instance is decisive exactly when it has at least one relevant property. A
            // category that GeefRelevanteEigenschappen does not list is therefore never decisive
            // here.
            return GeefRelevanteEigenschappen(InstantieId).Count > 0;
        }
 
        public override List<string> GeefRelevanteEigenschappen(Guid InstantieId)
        {
            // Because of the else-if chain, only the first matching category adds names. An
            // instance that is a GBO gets just vloeroppervlakte, even if it would also pass a
            // later test. Unmatched instances get an empty list.
            List<string> propLijst = new List<string>();
            if (RegelgevingDataExtractor.IsGBO(Gebouwmodel, InstantieId))
            {
                propLijst.Add("vloeroppervlakte");
            }
            else if (RegelgevingDataExtractor.IsGebruiksfunctie(Gebouwmodel, InstantieId))
            {
                propLijst.Add("gebruiksoppervlakte");
            }
            else if (RegelgevingDataExtractor.IsVerblijfsgebied(Gebouwmodel, InstantieId))
            {
                propLijst.Add("vloeroppervlakte");
                propLijst.Add("aantal personen");
            }
            else if (RegelgevingDataExtractor.IsVerblijfsruimte(Gebouwmodel, InstantieId))
            {
                propLijst.Add("vloeroppervlakte");
                propLijst.Add("aantal personen");
            }
            else if (RegelgevingDataExtractor.IsVoorzieningLuchtverversing(Gebouwmodel, InstantieId))
            {
                // These names are returned as literal strings, so changing their spelling changes
                // the list that callers receive.
                string CapaciteitPerMeterNaam = "ventilatiecapaciteit per m";
                string LengteNaam = "lengte";
                propLijst.Add(CapaciteitPerMeterNaam);
                 propLijst.Add(LengteNaam);
            }

            return propLijst;
        }

    }
}
