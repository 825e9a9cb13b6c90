/*
 * Groups five typed lists into one container. The constructor starts each list empty, and the
 * properties hand out and replace the list objects themselves, so callers fill a Resultaat by
 * adding to the returned lists.
 */
using System.Collections.Generic;

namespace Regelgeving.GGG97
{
  public class Resultaat
  {
    private List<BronInfo> mBronnen;
    private List<ElementInfo> mElementen;
    private List<RuimteInfo> mRuimtes;
    private List<GebiedInfo> mGebieden;
    private List<CorrectiefactorenInfo> mCorrectiefactoren;

    /// <summary>
    /// Each list starts empty rather than null, so callers can add to any property straight after
    /// construction.
    /// </summary>
    public Resultaat()
    {
      mBronnen = new List<BronInfo> ();
      mElementen = new List<ElementInfo>();
      mRuimtes = new List<RuimteInfo>();
      mGebieden = new List<GebiedInfo>();
      mCorrectiefactoren = new List<CorrectiefactorenInfo> ();
    }

    ~Resultaat()
    {
    }

    public List<BronInfo> Bronnen
    {
      get { return mBronnen; }
      // The setters here and below store the given list as is, with no copy or null check, so
      // assigning null makes the getter return null.
      set { mBronnen = value; }
    }

    public List<ElementInfo> Elementen
    {
      get { return mElementen; }
      set { mElementen = value; }
    }

    public List<RuimteInfo> Ruimtes
    {
      get { return mRuimtes; }
      set { mRuimtes = value; }
    }

    public List<GebiedInfo> Gebieden
    {
      get { return mGebieden; }
      set { mGebieden = value; }
    }

    public List<CorrectiefactorenInfo> Correctiefactoren
    {
      get { return mCorrectiefactoren; }
      set { mCorrectiefactoren = value; }
    }

  }
}
