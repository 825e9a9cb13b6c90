using System;
using LorsaLin;


namespace Regelgeving.EPA {

    /// <summary>
    /// GGF in kWh
    /// </summary>
    public static class Tabel30 {
        
        /// <summary>
        /// Verbruik warmtapwater van een gezin
        /// </summary>
        /// <param name="Gezinsgrootte">Gezinsgrootte (int)</param>
        /// <returns>Warmtapverbruik voor het gezin</returns>
        public static double GeefGezinsfactorGGF(Int32 Gezinsgrootte) {
            // Accepted household size is 1 to 15 inclusive; zero, negative or larger values raise
            // DhException.
            if (Gezinsgrootte > 15 || Gezinsgrootte < 1) {
                throw new DhException ("Gezinsgrootte moet tussen 1 en 15 liggen voor de bepaling van GGF uit tabel 28.");
            }
            
            // Sizes 5 to 15 all share the default value of 3.55.
            switch (Gezinsgrootte) {
                case 1:
                    return 1.29 ;
                case 2:
                    return 2.38 ;
                case 3:
                    return 3.12 ;
                case 4:
                    return 3.18 ;
                default :
                    return 3.55 ;
            } 
        }
    }
}
