using System;
using Activa.CoolStorage;

namespace GarraVio.Model
{
    /// <summary>
    /// Hoofdgebruiksfunctie (tag "h" + id), met of die voor nieuwbouw en/of bestaande bouw geldt
    /// </summary>
    public class Hoofdgebruiksfunctie : CSObject<Hoofdgebruiksfunctie, int>
    {
        public int HoofdgebruiksfunctieId { get; set; }
        public String Naam { get; set; }
        public Boolean Nieuwbouw { get; set; }
        public Boolean BestaandeBouw { get; set; }
    }

    /// <summary>
    /// Subgebruiksfunctie (tag "s" + id) onder een hoofdgebruiksfunctie
    /// </summary>
    public class Subgebruiksfunctie : CSObject<Subgebruiksfunctie, int>
    {
        public int SubgebruiksfunctieId { get; set; }
        public int HoofdgebruiksfunctieId { get; set; }
        public String Naam { get; set; }
        public Boolean Nieuwbouw { get; set; }
        public Boolean BestaandeBouw { get; set; }
    }

    /// <summary>
    /// Verblijfsgebied of -ruimte (tag "v" + id) onder een subgebruiksfunctie, of met
    /// SubgebruiksfunctieId 0 direct onder een hoofdgebruiksfunctie
    /// </summary>
    public class VerblijfsGebiedRuimte : CSObject<VerblijfsGebiedRuimte, int>
    {
        public int VerblijfsGebiedRuimteId { get; set; }
        public int HoofdgebruiksfunctieId { get; set; }
        public int SubgebruiksfunctieId { get; set; }
        public String Naam { get; set; }
    }
}
