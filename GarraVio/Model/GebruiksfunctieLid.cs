/*
 * Three link classes join a lid through LidId to a hoofdgebruiksfunctie, a subgebruiksfunctie or a
 * verblijfsgebied/-ruimte. Each link carries the same Voldoet flag and remark text, so code that
 * handles one level can treat the other two the same way.
 */
using System;
using Activa.CoolStorage;

namespace GarraVio.Model
{
    /// <summary>
    /// Koppeling van een lid aan een hoofdgebruiksfunctie: Voldoet zegt of het lid ervoor geldt,
    /// TekstWeergave is een opmerking bij die gebruiksfunctie
    /// </summary>
    public class HoofdgebruiksfunctieLid : CSObject<HoofdgebruiksfunctieLid, int>
    {
        public int HoofdgebruiksfunctieLidId { get; set; }
        public int LidId { get; set; }
        public int HoofdgebruiksfunctieId { get; set; }
        public Boolean Voldoet { get; set; }
        /// <summary>
        /// Starts as an empty string, not null, so a new link can be concatenated or compared
        /// before a value is set.
        /// </summary>
        public String TekstWeergave { get; set; } = "";
    }

    /// <summary>
    /// Same shape as the link above, keyed on SubgebruiksfunctieId.
    /// </summary>
    public class SubgebruiksfunctieLid : CSObject<SubgebruiksfunctieLid, int>
    {
        public int SubgebruiksfunctieLidId { get; set; }
        public int LidId { get; set; }
        public int SubgebruiksfunctieId { get; set; }
        public Boolean Voldoet { get; set; }
        public String TekstWeergave { get; set; } = "";
    }

    /// <summary>
    /// Same shape again, keyed on VerblijfsGebiedRuimteId.
    /// </summary>
    public class VerblijfsGebiedRuimteLid : CSObject<VerblijfsGebiedRuimteLid, int>
    {
        public int VerblijfsGebiedRuimteLidId { get; set; }
        public int LidId { get; set; }
        public int VerblijfsGebiedRuimteId { get; set; }
        public Boolean Voldoet { get; set; }
        public String TekstWeergave { get; set; } = "";
    }
}
