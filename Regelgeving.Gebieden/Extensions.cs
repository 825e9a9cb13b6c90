using DhObject;

namespace Regelgeving.Gebieden
{
    public static class Extensions
    {
        /// <summary>
        /// Bepaal of het opbouwen van de gebiedenstructuur moet plaatsvinden.
        /// </summary>
        /// <returns>True = de instantie heeft een ouder, of heeft geen ouder en bevat een woonfunctie.<br/>
        /// False = de instantie heeft geen ouder en bevat geen woonfunctie</returns>
        public static bool MagGebiedenOpbouw(this DhInstantie Instantie, DhInstantie OuderInstantie = null)
        {
            // Without a parent the structure is built only for an object holding a residential
            // function; any parent makes the answer true without checking functions.
            if (OuderInstantie == null)
            {
                DhDeelObject deelObjFunctie = new DhDeelObject(DeelObjectIds.Woonfunctie);
                return Instantie.HeeftDeelObject(deelObjFunctie);
            }

            return true;
        }
    }
}
