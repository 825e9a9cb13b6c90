/*
 * Value records for the spui rule: one per area, per room and per opening, plus shared numeric
 * limits. Because these are structs, every assignment copies the record, so changing a field on a
 * copy leaves the original unchanged.
 */
using System;

namespace Regelgeving.Spui
{

    #region Structs
    public struct GebiedInfo
    {
        public String Functie;
        public Guid GebiedId;
        public String Naam;
        public Double Oppervlakte;
        public Double Eis;
        public Double Luchtsnelheid;
        public Double Spuicapaciteit;
    }

    public struct RuimteInfo
    {
        public String Functie;
        public Guid RuimteId;
        public String Naam;
        public Double Oppervlakte;
        public Double Eis;
        public Double Luchtsnelheid;
        public Double Spuicapaciteit;
    }

    public struct SpuiopeningInfo
    {
        public Guid KozijnId;
        public String Naam;
        public String Kozijnnaam;
        public Double Oppervlakte;
        public OrientatieEnum Orientatie;
        public Double Openingshoek;
        public Double FactorJ;
        public Double Aeff;
    }
    #endregion

    #region Constanten
    /// <summary>
    /// These are compile-time constants, so their values are copied into any assembly that uses
    /// them, and changing a value means rebuilding those callers as well.
    /// </summary>
    public static class Constanten
    {
        public const double MinSpuiOppVG = 6.0;
        public const double MinSpuiOppVR = 3.0;

        public const double Luchtsnelheid = 0.4;
        public const double LuchtsnelheidBeperkt = 0.1;
    }



    #endregion
}
