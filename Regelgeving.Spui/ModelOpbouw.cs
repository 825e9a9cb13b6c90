/*
 * Decides which building-model instances this rule set cares about, and which of their properties
 * matter, by asking the data extractors about the instance in the inherited Gebouwmodel.
 * IsBepalend handles window frames itself and otherwise defers to GeefRelevanteEigenschappen, so a
 * non-frame instance counts exactly when it yields at least one property name.
 */
using System;
using System.Collections.Generic;
using DhGebouwModel;


namespace Regelgeving.Spui
{
    #region Public Classes

    public class ModelOpbouw:Regelgeving.ModelOpbouw
    {

        #region Constructors
        public ModelOpbouw()
        {
            // With no model set, every extractor call below receives a null Gebouwmodel, so the
            // other constructor is the one to use before querying.
            Gebouwmodel = null;
        }

        public ModelOpbouw(DhGebouwModel.DhGebouwModel Model)
        {
            Gebouwmodel = Model;
        }


        #endregion

        #region ModelOpbouwVirtualem
        public override Boolean IsBepalend(Guid InstantieId)
        {           
            // A frame counts only when it is an outer frame, and its property list is not
            // consulted here.
            if (CYMELIA.GebouwModelDataExtractor.IsKozijn(Gebouwmodel, InstantieId))
            {
                if (CYMELIA.GebouwModelDataExtractor.IsBuitenKozijn(Gebouwmodel, InstantieId))
                {
                    return true;
                }
                else
                    return false;
            }
            else
            {

                List<String> Lijst = GeefRelevanteEigenschappen(InstantieId);
                return (Lijst.Count > 0);
            }
           
        }

        public override List<String> GeefRelevanteEigenschappen(Guid InstantieId)
        {
            // The checks run in order and the first matching category wins, so an instance
            // matching several gets only that category's names. No match gives an empty list, not
            // null.
            List<String> Lijst = new List<string>();

            if (RegelgevingDataExtractor.IsGBO(Gebouwmodel, InstantieId))
            {
                Lijst.Add("vloeroppervlakte");
            }
            else if (RegelgevingDataExtractor.IsGebruiksfunctie(Gebouwmodel, InstantieId))
            {
                Lijst.Add("gebruiksoppervlakte");
            }
            else if (RegelgevingDataExtractor.IsVerblijfsgebied(Gebouwmodel, InstantieId))
            {
                Lijst.Add("vloeroppervlakte");
            }
            else if (RegelgevingDataExtractor.IsVerblijfsruimte(Gebouwmodel, InstantieId))
            {
                Lijst.Add("vloeroppervlakte");
            }
            else if (RegelgevingDataExtractor.IsSpuivoorziening(Gebouwmodel, InstantieId))
            {
                Lijst.Add("oppervlakte");
                Lijst.Add("oriëntatie");
                Lijst.Add("hoek");
            }
            return Lijst;
        }
        #endregion

    }

    #endregion
}
