/*
 * Extends the RGBA dialog with four CMYK channels and three HSB channels, each a reader and writer
 * pair over the shared colour. Moving any channel converts through the Kleurruimte types and
 * refreshes all the others. Every writer carries the alpha of the current colour through
 * unchanged.
 */
using System.Drawing;
using TorleVel.Kleurruimten;

namespace TorleVel
{
    /// <summary>
    /// RGBA-dialoog met daarnaast de kanalen van het CMYK- en het HSB-model; elk kanaal werkt de andere bij.
    /// </summary>
    public class RGBCMYKHSBDialoog : RGBADialoog
    {
        public RGBCMYKHSBDialoog()
            : base(false)
        {
            Text = "Kleur (RGB, CMYK, HSB)";
            Color[] CMYKKleuren = { Color.Cyan, Color.Magenta, Color.Yellow, Color.Black };
            for (int i = 0; i < 4; i++)
            {
                // The copy n is needed because the lambdas capture variables. Capturing i directly
                // would give every lambda the loop's final value.
                int n = i;
                // The writer converts the current colour to CMYK, replaces only component n and
                // converts back; for example, n = 3 changes only Key. The cast to byte keeps only
                // the low 8 bits of W.
                VoegKanaalToe("CMYK"[n].ToString(), KleurruimteCMY.Max, CMYKKleuren[n], Kleur => CMYK(Kleur)[n],
                    (Kleur, W) => { byte[] k = CMYK(Kleur); k[n] = (byte)W; return Color.FromArgb(Kleur.A, KleurruimteCMYK.NaarColor(k[0], k[1], k[2], k[3])); });
            }
            for (int i = 0; i < 3; i++)
            {
                int n = i;
                // Hue has its own maximum, while saturation and brightness share a second one.
                VoegKanaalToe("HSB"[n].ToString(), n == 0 ? KleurruimteHSB.MaxH : KleurruimteHSB.MaxSB, Color.Gray, Kleur => HSB(Kleur)[n],
                    (Kleur, W) => { int[] h = HSB(Kleur); h[n] = W; return Color.FromArgb(Kleur.A, KleurruimteHSB.NaarColor((short)h[0], (byte)h[1], (byte)h[2])); });
            }
        }

        private static byte[] CMYK(Color Kleur)
        {
            KleurruimteCMYK k = KleurruimteCMYK.VanColor(Kleur);
            return new byte[] { k.Cyan, k.Magenta, k.Yellow, k.Key };
        }

        private static int[] HSB(Color Kleur)
        {
            KleurruimteHSB h = KleurruimteHSB.VanColor(Kleur);
            return new int[] { h.Hue, h.Saturation, h.Brightness };
        }
    }
}
