using DorviNo;

namespace DhDbData.Kluis2
{
  /// <summary>
  /// Hands out running object numbers and builds the tags that mark them in log text.
  /// </summary>
  internal class DhDbKluisObjectNr
  {
    internal enum DhDbKluisObjectNrTagType
    {
      //Zie DhDbKluisObjectNr.wrd (re DTKL)
      //NB: Dezelfde teksten gebruikt in DhDbDBObjectTag2 (re DTDZ)
      Default = 0,
      DbZoek = 1,
      DbLees = 2,
      DbMuteer = 3,
    }

    /// <summary>
    /// The counter starts at 1 because 0 is kept for SuperDbpg. It is not guarded against
    /// concurrent calls, and after uint.MaxValue it wraps to 0.
    /// </summary>
    private static uint VolgendeKluisObjectNr = 1; //VolgendeKluisObjectNr bij eerste aanroep DhDbKluisObjectNr.GeefVolgendeKluisObjectNr 

    /// <summary>
    /// Returns the current number and then advances it, so the first call gives 1, the second 2,
    /// and so on.
    /// </summary>
    internal static uint GeefVolgendeKluisObjectNr()
    {
      uint VolgendeKluisObjectNrTeRetournerenWaarde = VolgendeKluisObjectNr;
      VolgendeKluisObjectNr++;
      return VolgendeKluisObjectNrTeRetournerenWaarde;
    }

    internal static uint GeefKluisObjectNrVoorSuperDbpg()
    {
      return 0; //0 is reserved for SuperDbpg
    }

    /// <summary>
    /// The bracket style shows the tag type: with number 7, Default gives {7}, DbZoek {*7*}, DbLees
    /// {-7-} and DbMuteer {+7+}. An undefined enum value asserts and yields "QUATANO".
    /// </summary>
    internal static string GeefKluisObjectNrTag(uint KluisObjectNr, DhDbKluisObjectNrTagType KluisObjectNrTagType)
    {
      string KluisObjectNrTag;
      switch (KluisObjectNrTagType)
      {
        case DhDbKluisObjectNrTagType.Default:
          KluisObjectNrTag = "{" + KluisObjectNr.ToString() + "}";
          break;
        case DhDbKluisObjectNrTagType.DbZoek:
          KluisObjectNrTag = "{*" + KluisObjectNr.ToString() + "*}";
          break;
        case DhDbKluisObjectNrTagType.DbLees:
          KluisObjectNrTag = "{-" + KluisObjectNr.ToString() + "-}";
          break;
        case DhDbKluisObjectNrTagType.DbMuteer:
          KluisObjectNrTag = "{+" + KluisObjectNr.ToString() + "+}";
          break;
        default:
          DhDbLog.LogAssert(false, "DTKLKON_GFKLOBNR_NOTAGTP");
          KluisObjectNrTag = "QUATANO";
          break;
      }
      return KluisObjectNrTag;
    }
  }
}
