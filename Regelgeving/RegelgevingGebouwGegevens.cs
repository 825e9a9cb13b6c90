using System;

namespace Regelgeving
{
    /// <summary>
    /// This is a plain data holder with no defaults: string properties start as null and the type
    /// numbers start at 0 until they are set.
    /// </summary>
    public class RegelgevingGebouwGegevens
    {
        /// <summary>
        /// De straatnaam van het gebouw.
        /// </summary>
        public String Straatnaam { get; set; }

        /// <summary>
        /// De postcode van het gebouw.
        /// </summary>
        public String Postcode { get; set; }

        /// <summary>
        /// Het huisnummer van het gebouw.
        /// </summary>
        public String Huisnummer { get; set; }

        /// <summary>
        /// De toevoeging aan het huisnummer van het gebouw.
        /// Deze kan null zijn.
        /// </summary>
        public String Toevoeging { get; set; }

        /// <summary>
        /// Het gebouwtype van het gebouw.
        /// </summary>
        public Int32 GebouwType { get; set; }

        /// <summary>
        /// Het gebouwsubtype van het gebouw.
        /// </summary>
        public Int32 GebouwSubtype { get; set; }

        /// <summary>
        /// Het bouwjaar van het gebouw.
        /// </summary>
        public String Bouwjaar { get; set; }

        /// <summary>
        /// Het renovatiejaar van het gebouw.
        /// </summary>
        public String Renovatiejaar { get; set; }

        /// <summary>
        /// De eigendomssituatie van het gebouw.
        /// </summary>
        public String Eigendomssituatie { get; set; }
    }
}
