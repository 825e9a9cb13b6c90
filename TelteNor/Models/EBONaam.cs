using System;
using System.Collections.Generic;

namespace TelteNor.Models
{
    /// <summary>
    /// Een keuze van een opbouw: de naam van de instantie en de EBO waar die uit gemaakt is.
    /// </summary>
    public class EBONaam
    {
        public string InstantieNaam { get; private set; }
        public string EboNaam { get; private set; }

        public EBONaam(string instantieNaam, string eboNaam)
        {
            InstantieNaam = instantieNaam;
            EboNaam = eboNaam;
        }
    }

    /// <summary>
    /// Sorteert de keuzes alfabetisch op de naam van de instantie.
    /// </summary>
    public class SorteerEBonamen : IComparer<EBONaam>
    {
        public int Compare(EBONaam x, EBONaam y)
        {
            return String.Compare(x.InstantieNaam, y.InstantieNaam, StringComparison.CurrentCultureIgnoreCase);
        }
    }
}
