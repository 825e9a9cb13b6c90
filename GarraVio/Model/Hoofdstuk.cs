/*
 * Maps a chapter row through CoolStorage and builds its display text from its number and name.
 */
using System;
using Activa.CoolStorage;

namespace GarraVio.Model
{
    /// <summary>
    /// Hoofdstuk van het Bouwbesluit
    /// </summary>
    public class Hoofdstuk : CSObject<Hoofdstuk, int>
    {
        public int HoofdstukId { get; set; }
        public int Nummer { get; set; }
        public String Naam { get; set; }

        /// <summary>
        /// Each get queries the afdelingen by HoofdstukId.
        /// </summary>
        public CSList<Afdeling> Afdelingen
        {
            get { return Afdeling.List("HoofdstukId=@HoofdstukId", "@HoofdstukId", HoofdstukId); }
        }

        public String TekstWeergave
        {
            get { return "Hoofdstuk " + Nummer + " " + Naam; }
        }
    }
}
