/*
 * Pairs one EnergiedragerEnum value with a twelve-slot array of doubles; a new instance starts at
 * Onbekend with every slot zero.
 */
namespace Regelgeving.NEN7120Data
{
    public class EPGResultaatMaandWaardes
    {
        public EPGResultaatMaandWaardes()
        {
            Energiedrager = EnergiedragerEnum.Onbekend;
            Maandwaardes = new double[12];
        }

        public EnergiedragerEnum Energiedrager { get; set; }
        public double[] Maandwaardes { get; set; }
    }
}
