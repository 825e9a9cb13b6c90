using System;
using System.Collections.Generic;

namespace ZenmeRio
{
    /// <summary>
    /// Een regel van het SluisMuis log: de dhg en de rfa die samengevoegd zijn, wie de rfa tekende, welke abstracties het
    /// 3D model heeft, de meldingen en de materiaalcodes.
    /// </summary>
    public class SluisMuisRec
    {
        public string DhgNaam { get; set; } = string.Empty;
        public DateTime DhgDatumTijd { get; set; }
        public string RfaNaam { get; set; } = string.Empty;
        public DateTime RfaDatumTijd { get; set; }
        public string Tekenaar { get; set; } = string.Empty;
        public bool Fine { get; set; }
        public bool Medium { get; set; }
        public bool Coarse { get; set; }
        public List<string> Meldingen { get; } = new List<string>();
        public List<string> Materialen { get; } = new List<string>();

        public void VoegMeldingToe(string melding) => Meldingen.Add(melding);

        public void VoegMateriaalToe(string materiaalCode) => Materialen.Add(materiaalCode);

        public override string ToString() => DhgNaam + " " + RfaNaam;
    }
}
