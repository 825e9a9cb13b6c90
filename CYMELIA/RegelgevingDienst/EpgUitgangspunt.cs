/*
 * Holds one description together with an area and a value, as a plain mutable struct.
 */
namespace CYMELIA.RegelgevingDienst {
    public struct EpgUitgangspunt {
        public string Omschrijving;
        public double Oppervlakte;
        public double Waarde;
    }
}
