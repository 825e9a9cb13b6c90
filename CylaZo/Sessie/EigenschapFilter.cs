namespace CylaZo.Sessie
{
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Holds the part names every part in the building must have and the property names to collect.
    /// Both are kept as lists built at construction.
    /// </summary>
    public class EigenschapFilter
    {
        /// <summary>
        /// Alle eigenschappen die worden gezocht moeten voor ieder deelobject in het gebouw hebben.
        /// </summary>
        public List<string> VereisteDeelObjecten { get; }

        /// <summary>
        /// Alle gewenste eigenschappen die worden toegevoegd in de eigenschappencollector.
        /// </summary>
        public List<string> GewensteEigenschappen { get; }

        /// <summary>
        /// Initializes a new instance of the <see cref="EigenschapFilter"/> class.
        /// </summary>
        /// <param name="vereisteDeelObjecten">De vereiste deelobjecten.</param>
        /// <param name="gewensteEigenschappen">De namen van de gewenste eigenschappen die uit een sleutel moeten worden gehaald.</param>
        public EigenschapFilter(IEnumerable<string> vereisteDeelObjecten, IEnumerable<string> gewensteEigenschappen)
        {
            // ToList makes new lists, so later changes to the passed sequences do not reach the
            // filter. A null argument throws here.
            VereisteDeelObjecten = vereisteDeelObjecten.ToList();
            GewensteEigenschappen = gewensteEigenschappen.ToList();
        }
    }
}
