using System;
using Activa.CoolStorage;

namespace GarraVio.Model
{
    /// <summary>
    /// Paragraaf van een afdeling, voor nieuwbouw, bestaande bouw of beide (BouwStatus)
    /// </summary>
    public class SubAfdeling : CSObject<SubAfdeling, int>
    {
        public int SubAfdelingId { get; set; }
        public int AfdelingId { get; set; }
        public String Naam { get; set; }
        public Boolean Dummy { get; set; }
        public int BouwStatusId { get; set; }

        public Afdeling Afdeling
        {
            get { return Afdeling.Read(AfdelingId); }
        }

        public BouwStatus BouwStatus
        {
            get { return BouwStatus.Read(BouwStatusId); }
        }

        public CSList<Artikel> Artikelen
        {
            get { return Artikel.List("SubAfdelingId=@SubAfdelingId", "@SubAfdelingId", SubAfdelingId); }
        }

        /// <summary>
        /// "§" en de naam, met de naam van de bouwstatus tenzij die voor beide geldt
        /// </summary>
        public String TekstWeergave
        {
            get { return "§" + Naam + (BouwStatusId != (int)BouwStatusEnum.Quatano ? " " + BouwStatus.Naam : ""); }
        }
    }

    /// <summary>
    /// Nieuwbouw, bestaande bouw of beide; de ids zijn die van BouwStatusEnum
    /// </summary>
    public class BouwStatus : CSObject<BouwStatus, int>
    {
        public int BouwStatusId { get; set; }
        public String Naam { get; set; }
    }
}
