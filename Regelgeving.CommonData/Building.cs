using System;

namespace Regelgeving.CommonData
{
    /// <summary>
    /// Gebouw
    /// </summary>
    public class Building
    {
        /// <summary>
        /// Text fields start as empty strings rather than null; OrientationFront is left null and
        /// all numbers start at zero.
        /// </summary>
        public Building()
        {
            BuildingType = string.Empty;
            BuildingSubType = string.Empty;
            Description = string.Empty;
        }
        /// <summary>
        /// Copies every property one for one; Source must not be null. Strings are immutable, so
        /// sharing them between the two buildings is harmless.
        /// </summary>
        public Building(Building Source)
        {
            BuildingId = Source.BuildingId;
            BuildingType = Source.BuildingType;
            BuildingSubType = Source.BuildingSubType;
            Description = Source.Description;
            // Zero in the year fields, as in any numeric field here, is also the value of a
            // building that was never given one, so zero and unset cannot be told apart.
            ConstructionYear = Source.ConstructionYear;
            RenovationYear = Source.RenovationYear;
            // Copied as is, with no check against the listed values N, NE, E, SE, S, SW, W, NW and
            // HZ.
            OrientationFront = Source.OrientationFront;
            Length = Source.Length;
            Width = Source.Width;
            Height = Source.Height;
            Volume = Source.Volume;
            A_g = Source.A_g;
            NumberOfFloors = Source.NumberOfFloors;
        }

        /// <summary>
        /// Optioneel gebouwId, bijvoorbeeld een LoS of BAG id
        /// </summary>
        public Guid BuildingId { get; set; }
        /// <summary>
        /// Optioneel gebouwtype, bijvoorbeeld Woongebouw
        /// </summary>
        public string BuildingType { get; set; }
        /// <summary>
        /// Optioneel gebouwsubtype, bijvoorbeeld Nieuwbouw, Vrijstaand
        /// </summary>
        public string BuildingSubType { get; set; }
        /// <summary>
        /// Optionele omschrijving van het gebouw
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// Optioneel bouwjaar van het gebouw of de vastgoedeenheid
        /// </summary>
        public int ConstructionYear { get; set; }
        /// <summary>
        /// Optioneel renovatiejaar van het gebouw of de vastgoedeenheid
        /// </summary>
        public int RenovationYear { get; set; }
        /// <summary>
        /// Optionele bouwkundige gevel/voorzijde [N, NE, E, SE, S, SW, W, NW, HZ]
        /// </summary>
        public string OrientationFront { get; set; }
        /// <summary>
        /// Optionele gebouw lengte [m]
        /// </summary>
        public double Length { get; set; }
        /// <summary>
        /// Optionele gebouw breedte [m]
        /// </summary>
        public double Width { get; set; }
        /// <summary>
        /// Optionele gebouw hoogte [m]
        /// </summary>
        public double Height { get; set; }
        /// <summary>
        /// Optioneel volume
        /// </summary>
        public double Volume { get; set; }
        /// <summary>
        /// Optionele gebruiksoppervlakte
        /// </summary>
        public double A_g { get; set; }
        /// <summary>
        /// Optioneel aantal verdiepingen
        /// </summary>
        public int NumberOfFloors { get; set; }
    }
}
