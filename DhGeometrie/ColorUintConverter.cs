using System.Drawing;

namespace DhGeometrie
{
  /// <summary>Zet een kleur om naar een ARGB-getal zonder teken en terug (bits 24-31 alfa, dan rood, groen, blauw).</summary>
  public static class ColorUintConverter
  {
    public static uint ColorToUint(Color Kleur)
    {
      return unchecked((uint)Kleur.ToArgb());
    }
    public static Color ColorFromUint(uint Waarde)
    {
      return Color.FromArgb(unchecked((int)Waarde));
    }
  }
}
