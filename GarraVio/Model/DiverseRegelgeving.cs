using System;
using Activa.CoolStorage;

namespace GarraVio.Model
{
    /// <summary>
    /// Document van overige regelgeving: Map is het '/'-pad van mappen, Woorden de zoekwoorden
    /// </summary>
    public class DiverseRegelgeving : CSObject<DiverseRegelgeving, int>
    {
        public int DiverseRegelgevingId { get; set; }
        public String Map { get; set; }
        public String Titel { get; set; }
        public String Bestandsnaam { get; set; }
        public String Woorden { get; set; }
    }

    /// <summary>
    /// Document van overige regelgeving met een eigen plaats in de boom: Structuur is het
    /// '/'-pad van mappen met de titel als laatste deel; het bestand staat in Map
    /// </summary>
    public class DivRegelgevingStructuur : CSObject<DivRegelgevingStructuur, int>
    {
        public int DivRegelgevingStructuurId { get; set; }
        public String Structuur { get; set; }
        public String Map { get; set; }
        public String Bestandsnaam { get; set; }
        public String Woorden { get; set; }
    }
}
