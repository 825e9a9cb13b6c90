using System.Collections.Generic;
using CYMELIA;
using DhProductPagina;

namespace TelteNor.Models
{
    /// <summary>
    /// A series of advertisements: file names and companies by position, and the one shown now.
    /// </summary>
    public class ReclameSerie
    {
        public List<string> nieuwsItemBestandNamen = new List<string>();
        public List<BedrInfo> mBedrijvenLijst = new List<BedrInfo>();
        public List<DhPPItem> nieuwsItems = new List<DhPPItem>();
        public int HuidigPlaatje;

        public void Clear()
        {
            nieuwsItemBestandNamen.Clear();
            mBedrijvenLijst.Clear();
            nieuwsItems = new List<DhPPItem>();
            HuidigPlaatje = 0;
        }

        // Na de laatste weer de eerste.
        public void PlaatjeOphogen()
        {
            HuidigPlaatje++;
            if (HuidigPlaatje >= mBedrijvenLijst.Count) HuidigPlaatje = 0;
        }
    }
}
