/*
 * Plain data carriers and fixed minimum values for the ventilation rules. GebiedInfo holds
 * per-area figures and keeps its rooms as a list of RuimteInfo. RoosterInfo describes one grille
 * in a frame of a room, with a capacity per metre and a length. Constanten holds the minimum
 * capacity values.
 */
namespace Regelgeving.Ventilatie
{
    using System.Collections.Generic;

    public struct GebiedInfo
    {
        public string FunctieNaam;
        public string Naam;
        public double Oppervlakte;
        public int AantalPersonen;
        public double Eis;
        public double PercentageBuiten;
        /// <summary>
        /// Copying a GebiedInfo copies only the reference to this list, so every copy shares and
        /// changes the same rooms.
        /// </summary>
        public List<RuimteInfo> Ruimtes;
        public double Capaciteit;
        public double MinUitlenen;
        public double MaxUitlenen;
        public double Geleend;
        public double Afvoer;
    }

    public struct RoosterInfo
    {
        public string RuimteNaam;
        public string KozijnNaam;
        public string RoosterNaam;
        public double CapaciteitPerMeter;
        public double Lengte;
        public double Capaciteit;
    }

    public struct RuimteInfo
    {
        public string Naam;
        public double Oppervlakte;
        public int AantalPersonen;
        public double Eis;
        public double PercentageBuiten;
        public double Aanvoer;
        public double MinUitlenen;
        public double MaxUitlenen;
        public double Geleend;
        public double Afvoer;
        public bool IsToiletOfBadruimte;
    }

    /// <summary>
    /// These are const values, so they are compiled into each caller, and changing one needs those
    /// callers rebuilt.
    /// </summary>
    public static class Constanten
    {
        public const double MinCapaVG = 7;
        public const double MinCapaOppVG = 0.9;
        public const double MinCapaVR = 7;
        public const double MinCapaOppVR = 0.7;
        public const double MinCapaKook = 21;
        public const double MinCapaBad = 14;
        public const double MinCapaToilet = 7;
    }
}
