/*
 * Reports, for one instance in a DhGebouwModel, which named properties this rule set reads.
 * GeefRelevanteEigenschappen classifies the instance by asking RegelgevingDataExtractor a fixed
 * sequence of kind checks and returns the property names for the first match. IsBepalend reduces
 * that list to a yes or no. Both read the Gebouwmodel set by a constructor, which stays null after
 * the parameterless one.
 */
using System;
using System.Collections.Generic;
using DhGebouwModel;

namespace Regelgeving.GGG97
{
    public class ModelOpbouw : Regelgeving.ModelOpbouw
    {
        public ModelOpbouw()
            : base()
        {
            // init 
			Gebouwmodel = null;
        }

        public ModelOpbouw(DhGebouwModel.DhGebouwModel Model)
            : base()
        {
            // init 
            Gebouwmodel = Model;
        }
        #region publieke methoden

        /// <summary>
        /// True exactly when the instance maps to at least one property name. The whole list is
        /// rebuilt on each call, so every classification check runs again.
        /// </summary>
        public override bool IsBepalend(Guid InstantieId)
        {
            return (GeefRelevanteEigenschappen(InstantieId).Count > 0);
        }

        /// <summary>
        /// The checks run in order and only the first matching branch adds names. An instance that
        /// would match several kinds gets the names of the earliest one, and an instance matching
        /// none yields an empty list rather than null.
        /// </summary>
        public override List<string> GeefRelevanteEigenschappen(Guid InstantieId)
        {
            List<string> Resu = new List<string>();

            if (RegelgevingDataExtractor.IsGBO(Gebouwmodel, InstantieId))
            {
                Resu.Add("vloeroppervlakte");
            }
            else if (RegelgevingDataExtractor.IsGebruiksfunctie(Gebouwmodel, InstantieId))
            {
                Resu.Add("gebruiksoppervlakte");
            }
            else if (RegelgevingDataExtractor.IsBuitenLucht(Gebouwmodel, InstantieId))
            {
                // Seven labels for 63 through 4000 Hz, one for each band of OktaafbandEnum. They
                // are returned as exact strings, including the zero padding.
                Resu.Add("luchtgeluidisolatie 0063 Hz");
                Resu.Add("luchtgeluidisolatie 0125 Hz");
                Resu.Add("luchtgeluidisolatie 0250 Hz");
                Resu.Add("luchtgeluidisolatie 0500 Hz");
                Resu.Add("luchtgeluidisolatie 1000 Hz");
                Resu.Add("luchtgeluidisolatie 2000 Hz");
                Resu.Add("luchtgeluidisolatie 4000 Hz");
            }
            else if (RegelgevingDataExtractor.IsVerblijfsruimte(Gebouwmodel, InstantieId))
            {
                Resu.Add("netto inhoud");
            }
            else if (RegelgevingDataExtractor.IsWand(Gebouwmodel, InstantieId) ||
                     RegelgevingDataExtractor.IsVloer(Gebouwmodel, InstantieId) ||
                     RegelgevingDataExtractor.IsDak(Gebouwmodel, InstantieId))
            {
                // Walls, floors and roofs share one list: oppervlakte plus the same seven band
                // labels.
                Resu.Add("oppervlakte");
                Resu.Add("luchtgeluidisolatie 0063 Hz");
                Resu.Add("luchtgeluidisolatie 0125 Hz");
                Resu.Add("luchtgeluidisolatie 0250 Hz");
                Resu.Add("luchtgeluidisolatie 0500 Hz");
                Resu.Add("luchtgeluidisolatie 1000 Hz");
                Resu.Add("luchtgeluidisolatie 2000 Hz");
                Resu.Add("luchtgeluidisolatie 4000 Hz");
            }
            else if (RegelgevingDataExtractor.IsKozijn(Gebouwmodel, InstantieId))
            {
                Resu.Add("omtrek");
            }
            else if (RegelgevingDataExtractor.IsSuskastOfRooster(Gebouwmodel, InstantieId))
            {
                // Dne and lengte come first, followed by the seven band labels. The kier branch
                // below is the same list without Dne.
                Resu.Add("Dne");
                Resu.Add("lengte");
                Resu.Add("luchtgeluidisolatie 0063 Hz");
                Resu.Add("luchtgeluidisolatie 0125 Hz");
                Resu.Add("luchtgeluidisolatie 0250 Hz");
                Resu.Add("luchtgeluidisolatie 0500 Hz");
                Resu.Add("luchtgeluidisolatie 1000 Hz");
                Resu.Add("luchtgeluidisolatie 2000 Hz");
                Resu.Add("luchtgeluidisolatie 4000 Hz");
            }
            else if (RegelgevingDataExtractor.IsKierNaadOfRand(Gebouwmodel, InstantieId))
            {
                Resu.Add("lengte");
                Resu.Add("luchtgeluidisolatie 0063 Hz");
                Resu.Add("luchtgeluidisolatie 0125 Hz");
                Resu.Add("luchtgeluidisolatie 0250 Hz");
                Resu.Add("luchtgeluidisolatie 0500 Hz");
                Resu.Add("luchtgeluidisolatie 1000 Hz");
                Resu.Add("luchtgeluidisolatie 2000 Hz");
                Resu.Add("luchtgeluidisolatie 4000 Hz");
            }

            return Resu;
        }

        #endregion


    }
}
