/*
 * One row of the layer list that DhSchil.VulListViewData builds. It holds display text for one
 * build-up item, together with the item itself, its material instance and its sort number.
 */
using DhObject;

namespace LantaLio
{
    public class Opbouw_ListViewData
    {
        public Opbouw_ListViewData()
        {
            this.Lambda = "";
            this.Functie = "";
            // DhSchil.CorrigeerRevitCoreString reads the first character of RevitCore, so the
            // default is the not-core marker and never an empty string.
            this.RevitCore = DhSchil.NietCoreSchil;
        }

        public string Tabel1 { get; set; }
        public string Categorie { get; set; }
        public DhItemOpbouw OpbouwItem { get; set; }
        public string Materiaal { get; set; }
        public string Lambda { get; set; }
        public string RWaarde { get; set; }
        public string Dikte { get; set; }
        public bool DikteWijzigbaar { get; set; }
        public string Functie { get; set; }
        public string RevitCore { get; set; }

        public int VolgNr { get; set; }
        public string ColorSet { get; set; }
        public bool IsVerwijderbaar { get; set; }
        public DhInstantie SchilInstantie { get; set; }
    }
}
