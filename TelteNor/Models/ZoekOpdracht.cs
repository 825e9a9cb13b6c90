using System;
using System.Linq;
using TelteNor.Models;

namespace TelteNor.Models
{
    /// <summary>
    /// Instructie voor de zoeker
    /// </summary>
    public class ZoekOpdracht
    {
        /// <summary>
        /// Eigenschappenzoeken is AAN
        /// </summary>
        public bool EigenschapZoeken { get; private set; }

        /// <summary>
        /// eigenschapWaarde die gezocht wordt
        /// </summary>
        public string Eigenschap { get; private set; }

        /// <summary>
        /// De eigenschap is booleform en de waarde die gezocht wordt
        /// </summary>
        public bool EigenschapBooleanWaarde { get; private set; }

        /// <summary>
        /// De gezochte eigenschap is van type boolean
        /// </summary>
        public bool EigenschapBoolean { get; private set; }

        /// <summary>
        /// EigenschapWaarde bevat
        /// </summary>
        public bool EigenschapBevat { get; private set; }

        /// <summary>
        /// De stringwaarde die gezocht wordt
        /// </summary>
        public string EigenschapBevatWaarde { get; private set; }

        /// <summary>
        /// EigenschapWaarde heeft precies de waarde
        /// </summary>
        public bool EigenschapIs { get; private set; }

        /// <summary>
        /// De waarde die EigenschapIs invult
        /// </summary>
        public string EigenschapIsWaarde { get; private set; }

        /// <summary>
        /// De zoekterm niet drin zijn
        /// </summary>
        public bool ZoekNegatief { get; private set; }

        /// <summary>
        /// De zoekterm
        /// </summary>
        public string ZoekTerm { get; private set; }

        /// <summary>
        /// De tokeninformatie is echt een zoekterm
        /// </summary>
        public bool IsZoekTerm { get; private set; }

        /// <summary>
        /// Parse de zoekterm
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        internal static ZoekOpdracht Parse(string e)
        {
            var instruction = new ZoekOpdracht();

            // Square brackets anywhere in the term mark a property filter; forms are "[name=ja]"
            // or "[name=nee]", "[name bevat x]" and "[name is x]", tried in that order.
            if (e.Contains('[') && e.Contains(']'))
            {
                instruction.EigenschapZoeken = true;

                // Het is een eigenschap
                if (e.ToLower().Contains("=ja") || e.ToLower().Contains("=nee"))
                {
                    // Het is een booleaanse vergelijking
                    instruction.EigenschapBoolean = true;
                    // For a boolean filter the name ends at the first '=', and the closing ']'
                    // sits after it, so it is not part of the name.
                    var param = e.Split(new[] { '=' }).First();
                    instruction.Eigenschap = param.TrimStart('[');
                    instruction.EigenschapBooleanWaarde = e.ToLower().Contains("=ja");
                }
                else if (e.ToLower().Contains("bevat"))
                {
                    instruction.EigenschapBevat = true;

                    // Het woord bevat is gevonden
                    var indexBevat = e.ToLower().IndexOf("bevat");
                    // Uses the first "bevat" in the term, even when it is part of the property
                    // name itself.
                    var param = e.Substring(0, indexBevat);
                    instruction.Eigenschap = param.TrimEnd().TrimStart('[');
                    // Skips the five letters of "bevat"; "[Kleur bevat rood]" gives the name
                    // "Kleur" and the value "rood".
                    var zoekTerm = e.Substring(indexBevat + 5);
                    zoekTerm = zoekTerm.Trim().TrimEnd(']');
                    instruction.EigenschapBevatWaarde = zoekTerm;
                }
                else if (e.ToLower().Contains(" is "))
                {
                    instruction.EigenschapIs = true;

                    // Het woord is is gevonden
                    var indexIs = e.ToLower().IndexOf(" is ") + 1;
                    var param = e.Substring(0, indexIs);
                    instruction.Eigenschap = param.TrimEnd().TrimStart('[');
                    var zoekTerm = e.Substring(indexIs + 3);
                    zoekTerm = zoekTerm.Trim().TrimEnd(']');
                    instruction.EigenschapIsWaarde = zoekTerm;
                }
            }
            else if (!string.IsNullOrEmpty(e))
            {
                instruction.IsZoekTerm = true;

                // Het is een zoekterm
                if (e.First() == '-')
                {
                    // negatief
                    instruction.ZoekNegatief = true;
                    // A leading '-' makes a negative term; a lone "-" gives an empty negative
                    // search term.
                    instruction.ZoekTerm = e.Substring(1);
                }
                else
                {
                    // positief
                    instruction.ZoekTerm = e;
                }
            }

            return instruction;
        }

    }
}
