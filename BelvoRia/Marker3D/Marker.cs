/*
 * Builds small marker symbols as point lists in the XY plane around the origin, plus a square
 * outline and a short name, each chosen by the marker Type passed in. Every size derives from one
 * static size shared by all callers, so a change to SymboolSchaal affects everything generated
 * afterwards. GenereerSymbool and GeefNaam test the same types in the same order with ==, so a
 * subclass of a listed type falls through to the default shape and "Default".
 */
namespace Marker3D
{
  using DhGeometrie;
  using System;

  internal abstract class Marker
  {
    #region Opslag

    private const double cSymboolBasisAfmeting = 0.05;

    private static double mSymboolAfmeting = cSymboolBasisAfmeting;

    /// <summary>
    /// Scale relative to the base size, kept only as the size itself: setting 2 stores 0.05 * 2 =
    /// 0.1, and reading then gives 0.1 / 0.05 = 2. The setter accepts any value, and a negative one
    /// mirrors every point through the origin.
    /// </summary>
    public static double SymboolSchaal
    {
      get { return mSymboolAfmeting / cSymboolBasisAfmeting; }

      set { mSymboolAfmeting = cSymboolBasisAfmeting * value; }
    }

    #endregion Opslag

    #region Publieke methoden

    protected Marker()
    {
    }

    /// <summary>
    /// Returns a new point list for the type. The static tolerance of DhGePunt is set to half the
    /// symbol size while points and arc lines are built, then put back to the saved value after
    /// whichever branch ran.
    /// </summary>
    public static DhGePunten GenereerSymbool(Type MarkeerpuntType)
    {
      double dpt = DhGePunt.PuntTolerantie;
      DhGePunt.PuntTolerantie = mSymboolAfmeting * 0.5;

      // Constructie van het symbool
      double a = mSymboolAfmeting;
      DhGePunten symbool = new DhGePunten();
      if (MarkeerpuntType == typeof(DhGeParameterRekPunt))
      {
        symbool.Add(new DhGePunt(-a, 0.0, 0.0));
        symbool.Add(new DhGePunt(a, 0.0, 0.0));
        symbool.Add(new DhGePunt(0.0, 0.0, 0.0));
        symbool.Add(new DhGePunt(0.0, a, 0.0));
        symbool.Add(new DhGePunt(0.0, -a, 0.0));
      }
      else if (MarkeerpuntType == typeof(DhGeParameterSchaalPunt))
      {
        symbool.Add(new DhGePunt(-a, 0.0, 0.0));
        symbool.Add(new DhGePunt(a, 0.0, 0.0));
        symbool.Add(new DhGePunt(a, -a, 0.0));
        symbool.Add(new DhGePunt(0.0, -a, 0.0));
        symbool.Add(new DhGePunt(0.0, a, 0.0));
      }
      else if (MarkeerpuntType == typeof(DhGeParameterAfrondingsPunt))
      {
        symbool.Add(new DhGePunt(-a, 0.0, 0.0));
        // SplitsInLijnen(16, 0) turns the arc into line points, and its result is appended after
        // the single point (-a, 0, 0); the next branch builds a second arc the same way with the
        // opposite direction vector.
        DhGeBoogSegment bs = new DhGeBoogSegment(new DhGePunt(a, 0.0, 0.0), new DhGePunt(0.0, a, 0.0), new DhGePunt(0.0, 0.0, 0.0), new DhGeRichting(0.0, 0.0, 1.0));
        symbool.AddRange(bs.SplitsInLijnen(16, 0));
        symbool.Add(new DhGePunt(0.0, -a, 0.0));
      }
      else if (MarkeerpuntType == typeof(DhGeParameterStraalPunt))
      {
        symbool.Add(new DhGePunt(-a, 0.0, 0.0));
        DhGeBoogSegment bs = new DhGeBoogSegment(new DhGePunt(a, 0.0, 0.0), new DhGePunt(0.0, a, 0.0), new DhGePunt(0.0, 0.0, 0.0), new DhGeRichting(0.0, 0.0, 1.0));
        symbool.AddRange(bs.SplitsInLijnen(16, 0));
        bs = new DhGeBoogSegment(new DhGePunt(0.0, -a, 0.0), new DhGePunt(-a, 0.0, 0.0), new DhGePunt(0.0, 0.0, 0.0), new DhGeRichting(0.0, 0.0, -1.0));
        symbool.AddRange(bs.SplitsInLijnen(16, 0));
      }
      else if (MarkeerpuntType == typeof(DhGeParameterRotatiePunt))
      {
        symbool.Add(new DhGePunt(-a, 0.0, 0.0));
        DhGeBoogSegment bs = new DhGeBoogSegment(new DhGePunt(a, 0.0, 0.0), new DhGePunt(0.0, -a, 0.0), new DhGePunt(0.0, 0.0, 0.0), new DhGeRichting(0.0, 0.0, -1.0));
        symbool.AddRange(bs.SplitsInLijnen(16, 0));
        bs = new DhGeBoogSegment(new DhGePunt(0.0, a, 0.0), new DhGePunt(0.0, -a, 0.0), new DhGePunt(0.0, 0.0, 0.0), new DhGeRichting(0.0, 0.0, 1.0));
        symbool.AddRange(bs.SplitsInLijnen(16, 0));
      }
      else if (MarkeerpuntType == typeof(DhGeReferentiePunt))
      {
        symbool.Add(new DhGePunt(0.0, 0.0, 0.0));
        symbool.Add(new DhGePunt(0.0, a, 0.0));
        symbool.Add(new DhGePunt(a, 0.0, 0.0));
        symbool.Add(new DhGePunt(0.0, 0.0, 0.0));
      }
      else if (MarkeerpuntType == typeof(DhGeAanklikPunt))
      {
        // 0.707 is about 1/√2, so corners lie about a from the origin: with size 0.05 each
        // coordinate is ±0.03535 and the corner distance is 0.03535 * √2 ≈ 0.05. The first corner
        // is repeated last, closing the list.
        a = 0.707 * mSymboolAfmeting;
        symbool.Add(new DhGePunt(-a, -a, 0.0));
        symbool.Add(new DhGePunt(-a, a, 0.0));
        symbool.Add(new DhGePunt(a, a, 0.0));
        symbool.Add(new DhGePunt(a, -a, 0.0));
        symbool.Add(new DhGePunt(-a, -a, 0.0));
      }
      else if (MarkeerpuntType == typeof(DhGeControlePunt))
      {
        symbool.Add(new DhGePunt(a, 0.0, 0.0));
        symbool.Add(new DhGePunt(-a, 0.0, 0.0));
        symbool.Add(new DhGePunt(0.0, a, 0.0));
        symbool.Add(new DhGePunt(0.0, -a, 0.0));
        symbool.Add(new DhGePunt(-a, 0.0, 0.0));
      }
      else if (MarkeerpuntType == typeof(DhGeInvoegPunt))
      {
        symbool.Add(new DhGePunt(0.0, a, 0.0));
        symbool.Add(new DhGePunt(0.0, -a, 0.0));
        symbool.Add(new DhGePunt(-a, 0.0, 0.0));
        symbool.Add(new DhGePunt(a, 0.0, 0.0));
        symbool.Add(new DhGePunt(0.0, -a, 0.0));
      }
      else
      {
        // Any type not matched above, null included, gets these five points on the two diagonals,
        // with the origin in the middle of the list.
        a = 0.707 * mSymboolAfmeting;
        symbool.Add(new DhGePunt(-a, a, 0.0));
        symbool.Add(new DhGePunt(a, -a, 0.0));
        symbool.Add(new DhGePunt(0.0, 0.0, 0.0));
        symbool.Add(new DhGePunt(a, a, 0.0));
        symbool.Add(new DhGePunt(-a, -a, 0.0));
      }

      DhGePunt.PuntTolerantie = dpt;
      return symbool;
    }

    /// <summary>
    /// Returns one square as a single-element array: four corners at ±size, counter-clockwise from
    /// (size, size), first corner not repeated. At scale 1 it spans -0.05 to 0.05.
    /// </summary>
    public static DhGePunten[] GenereerOmtrek(Type MarkeerpuntType)
    {
      // Constructie van de rechthoek
      DhGePunten rh = new DhGePunten();

      rh.Add(new DhGePunt(mSymboolAfmeting, mSymboolAfmeting, 0.0));
      rh.Add(new DhGePunt(-mSymboolAfmeting, mSymboolAfmeting, 0.0));
      rh.Add(new DhGePunt(-mSymboolAfmeting, -mSymboolAfmeting, 0.0));
      rh.Add(new DhGePunt(mSymboolAfmeting, -mSymboolAfmeting, 0.0));

      return new DhGePunten[] { rh };
    }

    /// <summary>
    /// Uses the same exact-type tests in the same order as GenereerSymbool, so a name and a symbol
    /// for one type come from matching branches; unmatched types give "Default".
    /// </summary>
    public static string GeefNaam(Type MarkeerpuntType)
    {
      if (MarkeerpuntType == typeof(DhGeParameterRekPunt))
        return "ParamRek";
      else if (MarkeerpuntType == typeof(DhGeParameterSchaalPunt))
        return "ParamSchaal";
      else if (MarkeerpuntType == typeof(DhGeParameterAfrondingsPunt))
        return "ParamAfrondings";
      else if (MarkeerpuntType == typeof(DhGeParameterStraalPunt))
        return "ParamStraal";
      else if (MarkeerpuntType == typeof(DhGeParameterRotatiePunt))
        return "ParamRotatie";
      else if (MarkeerpuntType == typeof(DhGeReferentiePunt))
        return "Referentie";
      else if (MarkeerpuntType == typeof(DhGeAanklikPunt))
        return "Aanklik";
      else if (MarkeerpuntType == typeof(DhGeControlePunt))
        return "Controle";
      else if (MarkeerpuntType == typeof(DhGeInvoegPunt))
        return "Invoeg";
      else
        return "Default";
    }

    #endregion Publieke methoden
  }
}
