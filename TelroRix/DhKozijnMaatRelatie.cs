using LorsaLin;
using System;

namespace TelroRix
{
    /// <summary>
    /// Links the size of filling 1 to filling 2 through a factor and an offset in one direction.
    /// </summary>
    public class DhKozijnMaatRelatie
    {

        /// <summary>
        /// De richting van de maatketen
        /// </summary>
        public ATMaatRichting Richting;

        /// <summary>
        /// ID van de vulling waarvan de breedte, afhankelijk van tov de gegeven vulling, bepaalt moet/mag worden.
        /// </summary>
        public Guid? IdVulling1;

        /// <summary>
        /// ID van de vulling die de breedte aan de bovenstaande vulling opgeeft
        /// </summary>
        public Guid? IdVulling2;

        /// <summary>
        /// Percentage van de gevraagde vulling 1 ten aanzien van vulling 2.
        /// </summary>
        public Double RelatieFactor;

        /// <summary>
        /// Extra breedte die er bij komt in de berekening.
        /// </summary>
        public Double RelatieOffset;

        public DhKozijnMaatRelatie()
        {
            // Starts unlinked: both ids are null, the factor is 1, the offset is 0 and the
            // direction is AKWitNie.
            IdVulling1 = null;
            IdVulling2 = null;
            RelatieFactor = 1;
            RelatieOffset = 0;
            Richting = ATMaatRichting.AKWitNie;
        }
    }
}
