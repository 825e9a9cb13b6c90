using System;
using Activa.CoolStorage;

namespace GarraVio.Model
{
    /// <summary>
    /// Een artikel met zijn plaats in het Bouwbesluit, als rij van de view Zoekresultaat; daarin
    /// wordt gezocht op ArtikelWoorden of ArtikelWoordenToelichting
    /// </summary>
    public class Zoekresultaat : CSObject<Zoekresultaat>
    {
        public int ArtikelId { get; set; }
        public String HoofdstukNaam { get; set; }
        public int AfdelingNummer { get; set; }
        public String AfdelingNaam { get; set; }
        public Boolean AfdelingDummy { get; set; }
        public String SubAfdelingNaam { get; set; }
        public Boolean SubAfdelingDummy { get; set; }
        public int BouwStatusId { get; set; }
        public String BouwStatusNaam { get; set; }
        public int ArtikelNummerPrefix { get; set; }
        public int ArtikelNummer { get; set; }
        public String ArtikelNummerSuffix { get; set; }
        public String ArtikelNaam { get; set; }
        public String ArtikelPad { get; set; }
        public String ArtikelPadToelichting { get; set; }
    }
}
