/*
 * Decides which building-model instances matter for NEN2057 daylight rules, and looks up
 * obstruction factors in a fixed table. ModelOpbouw classifies an instance through
 * RegelgevingDataExtractor calls on its Gebouwmodel. GeefRelevanteEigenschappen names the
 * properties to collect, and IsBepalend builds on that result. Tabel2.Cb is static and turns two
 * angles into row and column indices of mBelemmeringsfactor.
 */
using System;
using System.Collections.Generic;
using DhGebouwModel;

namespace Regelgeving.NEN2057
{
	public class ModelOpbouw : Regelgeving.ModelOpbouw
	{
        #region Constructie
        /// <summary>
        /// Gebouwmodel stays null here, so every later extractor call receives a null model until
        /// one is set.
        /// </summary>
        public ModelOpbouw()
		{
          Gebouwmodel = null;
        }

        public ModelOpbouw(DhGebouwModel.DhGebouwModel Model)
        {
          Gebouwmodel = Model;
        }
        #endregion

        /// <summary>
        /// The checks run in order and stop at the first true one: having relevant properties, then
        /// obstruction or overhang, then calculation construction.
        /// </summary>
        public override bool IsBepalend(Guid InstantieId)
        {
			bool Resultaat = GeefRelevanteEigenschappen(InstantieId).Count > 0;
	
			if (!Resultaat)
				Resultaat = RegelgevingDataExtractor.IsBelemmering(Gebouwmodel,InstantieId) || RegelgevingDataExtractor.IsOverstek(Gebouwmodel,InstantieId);

			if (!Resultaat)
				Resultaat = RegelgevingDataExtractor.IsRekenconstructie(Gebouwmodel,InstantieId);

			return Resultaat;
		}

		public override List<String> GeefRelevanteEigenschappen(Guid InstantieId)
		{
			// The else-if chain means only the first matching category contributes. A window frame
			// (kozijn) never also gets the glass-pane properties. An instance matching no category
			// returns an empty list.
			List<String> Resultaat = new List<String>();

			if (RegelgevingDataExtractor.IsGBO(Gebouwmodel,InstantieId))
				Resultaat.Add("vloeroppervlakte");
			else if(RegelgevingDataExtractor.IsGebruiksfunctie(Gebouwmodel,InstantieId))
				Resultaat.Add("gebruiksoppervlakte");
			else if(RegelgevingDataExtractor.IsVerblijfsgebied(Gebouwmodel,InstantieId))
				Resultaat.Add("bouwbesluit oppervlakte");
			else if(RegelgevingDataExtractor.IsVerblijfsruimte(Gebouwmodel,InstantieId))
				Resultaat.Add("bouwbesluit oppervlakte");
			else if(RegelgevingDataExtractor.IsKozijn(Gebouwmodel,InstantieId))
			{
				Resultaat.Add("hellingshoek");
				Resultaat.Add("daglichtdoorlaat");
				Resultaat.Add("daglicht alfa-hoek");
				Resultaat.Add("daglicht beta-hoek");
				Resultaat.Add("borstweringshoogte");
			}
			else if(RegelgevingDataExtractor.IsGlasvlak(Gebouwmodel,InstantieId))
			{
				Resultaat.Add("LTA waarde");
				Resultaat.Add("daglichtoppervlakte");
			}
			
			return Resultaat;
		}
	}

    public class Tabel2
    {
        /// <summary>
        /// The eight epsilon rows and thirteen alfa columns must stay equal to the dimensions of
        /// mBelemmeringsfactor.
        /// </summary>
        private const int mAantalEpsilon = 8;
        private const double mStartEpsilon = 10.0;
        private const double mStapEpsilon = 10.0;

        private const int mAantalAlfa = 13; // gedefinieerd is 20,25, .., 80, 85, 90, maar in de schematisering worden alle vensters > 80 graden versimpeld naar 90 graden.
        private const double mStartAlfa = 20.0;
        private const double mStapAlfa = 5.0;

        private static double[ , ] mBelemmeringsfactor = {
                                                             { 1.14, 1.11, 1.08, 1.05, 1.02, 0.98, 0.94, 0.90, 0.85, 0.80, 0.75, 0.70, 0.64 }, // hoek 10 - 20
                                                             { 1.12, 1.08, 1.05, 1.01, 0.97, 0.92, 0.88, 0.83, 0.78, 0.72, 0.67, 0.61, 0.56 }, // hoek 20 - 30
                                                             { 1.08, 1.04, 1.00, 0.95, 0.91, 0.86, 0.81, 0.76, 0.70, 0.65, 0.60, 0.54, 0.49 }, // hoek 30 - 40
                                                             { 1.03, 0.99, 0.94, 0.90, 0.85, 0.80, 0.75, 0.69, 0.64, 0.59, 0.54, 0.49, 0.44 }, // hoek 40 - 50
                                                             { 0.98, 0.93, 0.89, 0.84, 0.79, 0.74, 0.69, 0.64, 0.59, 0.55, 0.50, 0.45, 0.41 }, // hoek 50 - 60
                                                             { 0.92, 0.88, 0.83, 0.79, 0.74, 0.70, 0.65, 0.61, 0.56, 0.52, 0.48, 0.44, 0.40 }, // hoek 60 - 70
                                                             { 0.87, 0.83, 0.79, 0.75, 0.71, 0.67, 0.63, 0.59, 0.55, 0.51, 0.47, 0.44, 0.40 }, // hoek 70 - 80
                                                             { 0.82, 0.79, 0.75, 0.71, 0.68, 0.64, 0.61, 0.57, 0.54, 0.50, 0.47, 0.43, 0.40 }, // hoek 80 - 90
                                                         };
        public static double Cb(double Alfa, double Epsilon)
        {
            // Truncation makes IndexE equal (Epsilon - 1) / 10 rounded toward zero. For example,
            // Epsilon 20 gives 19 / 10 = 1.9, so index 1, while Epsilon 21 gives index 2.
            // Likewise, Alfa 25 gives (25 - 16) / 5 = 1.8, so index 1.
            int IndexE = (int)((Epsilon - mStartEpsilon + mStapEpsilon - 1.0) / mStapEpsilon);
            int IndexA = (int)((Alfa - mStartAlfa + mStapAlfa - 1.0) / mStapAlfa);

            // Only the upper ends are clamped. For example, Epsilon 95 gives index 8, which
            // becomes 7, and Alfa 90 gives 14, which becomes 12. An Epsilon at or below -9 or an
            // Alfa at or below 11 produces a negative index, and the array access throws.
            if (IndexE > 7)
                IndexE = 7;
            if (IndexA > (mAantalAlfa - 1))
                IndexA = (mAantalAlfa - 1);

            return mBelemmeringsfactor[IndexE,IndexA];

        }
    }
}
