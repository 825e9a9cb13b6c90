using Regelgeving.NEN7120Data;

namespace Regelgeving.NEN7120
{
    /// <summary>
    /// Tabel 12.1 Bepaling effectieve warmtecapaciteit voor gebouwen conform methode A.
    /// </summary>
    public static class Tabel12_1
    {
        static Tabel12_1()
        {
        }

        /// <summary>
        /// Bepaalt de effectieve warmtecapaciteit van de zone volgens formule 12.3.
        /// </summary>
        /// <param name="bt">Bouwtype.</param>
        public static double D_m(BouwtypeEnum bt)
        {
            // Each of the three building types has one fixed value. Any other BouwtypeEnum value,
            // such as an undefined cast integer, throws.
            switch (bt)
            {
                case BouwtypeEnum.VolledigHoutskeletbouw:
                    return 350;

                case BouwtypeEnum.GemengdLicht:
                    return 450;

                case BouwtypeEnum.TraditioneelGemengdZwaar:
                    return 80;
            }
            throw new RegelgevingArgumentException(RegelgevingArgumentException.ONGELDIGE_TABEL_INDEX);
        }
    }
}
