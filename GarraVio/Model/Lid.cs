using System;
using Activa.CoolStorage;

namespace GarraVio.Model
{
    /// <summary>
    /// Lid van een artikel; nummer 0 is het enige, ongenummerde lid
    /// </summary>
    public class Lid : CSObject<Lid, int>
    {
        public int LidId { get; set; }
        public int ArtikelId { get; set; }
        public int Nummer { get; set; }

        /// <summary>
        /// The product stores the text of a lid encoded, and its decoder is not in the code. None
        /// is written here, so the text stays empty.
        /// </summary>
        public String InhoudGedecodeerd
        {
            get { return ""; }
        }
    }
}
