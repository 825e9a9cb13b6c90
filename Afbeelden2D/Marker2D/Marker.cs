/*
 * Builds marker symbols as open polylines in pixels around the origin, choosing the shape by the
 * exact runtime type passed in, with any unlisted type getting a diagonal cross. GenereerSymbool
 * makes the point list, using Boog for curved parts. One GeefSymbool wraps that list in a
 * GraphicsPath. The other rounds it to whole pixels, shifts it by a translation and returns it as
 * a single polyline.
 */
namespace Marker2D
{
  using DhGeometrie;
  using System;
  using System.Collections.Generic;
  using System.Drawing;
  using System.Drawing.Drawing2D;
  using System.Linq;

  /// <summary>
  /// Symbolen van markeerpunten in de 2D-afbeelding, in pixels rond de oorsprong (y omlaag); dezelfde
  /// vormen als Marker3D.
  /// </summary>
  internal abstract class Marker
  {
    private const float cSymboolAfmeting = 7f;

    protected Marker()
    {
    }

    public static GraphicsPath GeefSymbool(Type MarkeerpuntType)
    {
      GraphicsPath Symbool = new GraphicsPath();
      // AddLines joins consecutive points but leaves the figure open, so closed shapes such as the
      // square repeat their first point at the end.
      Symbool.AddLines(GenereerSymbool(MarkeerpuntType).ToArray());
      return Symbool;
    }

    /// <summary>
    /// Het symbool als lijnstukken van hele pixels, verschoven naar Translatie.
    /// </summary>
    public static Point[][] GeefSymbool(Type MarkeerpuntType, Point Translatie)
    {
      // Each point is rounded before the shift. For example, (4.949, -4.949) with Translatie (10,
      // 10) becomes (15, 5).
      return new Point[][] { GenereerSymbool(MarkeerpuntType).Select(p =>
        new Point(Translatie.X + (int)Math.Round(p.X), Translatie.Y + (int)Math.Round(p.Y))).ToArray() };
    }

    private static List<PointF> GenereerSymbool(Type MarkeerpuntType)
    {
      float a = cSymboolAfmeting;
      List<PointF> s = new List<PointF>();
      if (MarkeerpuntType == typeof(DhGeParameterRekPunt))
        s.AddRange(new[] { new PointF(-a, 0), new PointF(a, 0), new PointF(0, 0), new PointF(0, -a), new PointF(0, a) });
      else if (MarkeerpuntType == typeof(DhGeParameterSchaalPunt))
        s.AddRange(new[] { new PointF(-a, 0), new PointF(a, 0), new PointF(a, a), new PointF(0, a), new PointF(0, -a) });
      else if (MarkeerpuntType == typeof(DhGeParameterAfrondingsPunt))
      {
        s.Add(new PointF(-a, 0)); Boog(s, 0, 90); s.Add(new PointF(0, a));
      }
      else if (MarkeerpuntType == typeof(DhGeParameterStraalPunt))
      {
        s.Add(new PointF(-a, 0)); Boog(s, 0, 90); Boog(s, -90, -180);
      }
      else if (MarkeerpuntType == typeof(DhGeParameterRotatiePunt))
      {
        s.Add(new PointF(-a, 0)); Boog(s, 0, -90); Boog(s, 90, 270);
      }
      else if (MarkeerpuntType == typeof(DhGeReferentiePunt))
        s.AddRange(new[] { new PointF(0, 0), new PointF(0, -a), new PointF(a, 0), new PointF(0, 0) });
      else if (MarkeerpuntType == typeof(DhGeAanklikPunt))
      {
        // Scaling the half-side to about 4.95 puts the square's corners about 7 pixels from the
        // origin, the same reach as the other symbols.
        a *= 0.707f;
        s.AddRange(new[] { new PointF(-a, a), new PointF(-a, -a), new PointF(a, -a), new PointF(a, a), new PointF(-a, a) });
      }
      else if (MarkeerpuntType == typeof(DhGeControlePunt))
        s.AddRange(new[] { new PointF(a, 0), new PointF(-a, 0), new PointF(0, -a), new PointF(0, a), new PointF(-a, 0) });
      else if (MarkeerpuntType == typeof(DhGeInvoegPunt))
        s.AddRange(new[] { new PointF(0, -a), new PointF(0, a), new PointF(-a, 0), new PointF(a, 0), new PointF(0, a) });
      else
      {
        a *= 0.707f;
        s.AddRange(new[] { new PointF(-a, -a), new PointF(a, a), new PointF(0, 0), new PointF(a, -a), new PointF(-a, a) });
      }
      return s;
    }

    /// <summary>
    /// Boog rond de oorsprong met straal de symboolafmeting, van hoek Van tot Tot (graden, linksom
    /// positief in modelrichting), in 16 lijnstukken.
    /// </summary>
    private static void Boog(List<PointF> Punten, double Van, double Tot)
    {
      for (int i = 0; i <= 16; i++)
      {
        // i runs from 0 to 16, so the arc adds 17 points and includes both end angles.
        double Hoek = (Van + (Tot - Van) * i / 16) * Math.PI / 180;
        // Y is negated because pixel y points down. Van 0 to Tot 90 at i = 8 gives 45°, about
        // (4.95, -4.95), which lies above and to the right.
        Punten.Add(new PointF((float)(cSymboolAfmeting * Math.Cos(Hoek)), (float)(-cSymboolAfmeting * Math.Sin(Hoek))));
      }
    }
  }
}
