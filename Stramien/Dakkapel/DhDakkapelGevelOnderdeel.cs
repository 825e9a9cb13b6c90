/*
 * Holds one connection part of a dormer front frame: the side it sits on and a width read from the
 * instance's "breedte" item.
 */
using DhObject;
using LorsaLin;
using TelroRix;
using DhGeometrie;

namespace Stramien.Dakkapel
{
    class DhDakkapelGevelOnderdeel : DhDakkapelOnderdeel
    {
        public double LengteOfBreedte { get; private set; }
        public DhDakkapelGevelOnderdeel.WelkeGevelFrameAansluiting Aansluiting { get; private set; }

        public DhDakkapelGevelOnderdeel(DhInstantie instantie, WelkeGevelFrameAansluiting aansluiting) : base(instantie)
        {
            Aansluiting = aansluiting;

            // This value is passed to DhItemToDouble as the fallback for the width: 40 for top, 50
            // for bottom and 10 for left and right. InDePunt keeps 0.
            double standaard = 0;
            if (aansluiting == WelkeGevelFrameAansluiting.Boven) { standaard = 40; }
            if (aansluiting == WelkeGevelFrameAansluiting.Onder) { standaard = 50; }
            if (aansluiting == WelkeGevelFrameAansluiting.Links) { standaard = 10; }
            if (aansluiting == WelkeGevelFrameAansluiting.Rechts) { standaard = 10; }

            LengteOfBreedte = DhDakkapelAlgemeen.DhItemToDouble(Instantie.Items["breedte"], standaard);
        }

        public enum WelkeGevelFrameAansluiting
        {
            Boven,
            Onder,
            Links,
            Rechts,
            InDePunt
        }
    }
}
