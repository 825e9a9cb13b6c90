using System;
using Activa.CoolStorage;

namespace GarraVio.Model
{
    /// <summary>
    /// Afdeling van een hoofdstuk; een dummy afdeling krijgt geen eigen niveau in de bomen
    /// </summary>
    public class Afdeling : CSObject<Afdeling, int>
    {
        public int AfdelingId { get; set; }
        public int HoofdstukId { get; set; }
        public int Nummer { get; set; }
        public String Naam { get; set; }
        public Boolean Dummy { get; set; }

        public Hoofdstuk Hoofdstuk
        {
            get { return Hoofdstuk.Read(HoofdstukId); }
        }

        public CSList<SubAfdeling> SubAfdelingen
        {
            get { return SubAfdeling.List("AfdelingId=@AfdelingId", "@AfdelingId", AfdelingId); }
        }

        public String TekstWeergave
        {
            get { return "Afdeling " + Nummer + " " + Naam; }
        }
    }
}
