/*
 * Maps an article row through the CoolStorage CSObject base. Navigation properties look up its
 * subsection by SubAfdelingId and its leden by ArtikelId. The display strings are built from the
 * three number parts.
 */
using System;
using Activa.CoolStorage;

namespace GarraVio.Model
{
    /// <summary>
    /// Artikel van het Bouwbesluit. Pad en PadToelichting wijzen naar de (gecodeerd opgeslagen)
    /// documenten; Woorden en WoordenToelichting zijn de zoekwoorden ervan.
    /// </summary>
    public class Artikel : CSObject<Artikel, int>
    {
        public int ArtikelId { get; set; }
        public int SubAfdelingId { get; set; }
        public int NummerPrefix { get; set; }
        public int Nummer { get; set; }
        public String NummerSuffix { get; set; }
        public String Naam { get; set; }
        public String Pad { get; set; }
        public String PadToelichting { get; set; }
        public String Woorden { get; set; }
        public String WoordenToelichting { get; set; }

        /// <summary>
        /// Reads the subsection anew through SubAfdelingId on every get; nothing is cached here.
        /// </summary>
        public SubAfdeling SubAfdeling
        {
            get { return SubAfdeling.Read(SubAfdelingId); }
        }

        /// <summary>
        /// Each get builds a new list filtered on ArtikelId through a named parameter.
        /// </summary>
        public CSList<Lid> Leden
        {
            get { return Lid.List("ArtikelId=@ArtikelId", "@ArtikelId", ArtikelId); }
        }

        /// <summary>
        /// Bijvoorbeeld "2.3a"
        /// </summary>
        public String CompleetNummer
        {
            // A null or empty NummerSuffix adds nothing: prefix 2, nummer 3 and null give "2.3".
            get { return NummerPrefix + "." + Nummer + NummerSuffix; }
        }

        public String TekstWeergave
        {
            get { return "Artikel " + CompleetNummer + " " + Naam; }
        }

        public String TekstWeergaveToelichting
        {
            get { return "Toelichting " + CompleetNummer; }
        }
    }
}
