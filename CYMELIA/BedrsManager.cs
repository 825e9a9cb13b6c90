using System;
using System.Collections.Generic;
using System.Linq;
using DhDbData.MemoryDb;
using System.Windows.Forms;

namespace CYMELIA
{
  /// <summary>
  /// Beheert de verzameling van bedrijfslocaties.
  /// </summary>
  internal class BedrsManager
  {
    /// <summary>
    /// Both ID lists are consumed once and set to null when their BedrInfo lists are first built,
    /// so after that only mBedrs and mGefilterdeBedrs hold the data.
    /// </summary>
    private List<Guid> mBedrIDs = null;
    private List<Guid> mGefilterdeBedrIDs = null; // = mBedrIDs indien geen filtering aanwezig
    List<BedrInfo> mBedrs = null;
    List<BedrInfo> mGefilterdeBedrs = null; // = mBedrs indien geen filtering aanwezig
    private List<int>[] mAfstandTotBronBedrijvenPerDB = null; //!< Uit ZoekController: Afstand tot het bron(nen)bedrijf in een beste pad, genummerd per db-index. Deze lijst is willekeurig gesorteerd. De index in deze lijst komt overeen met de index in mBedrIDs!

    /// <summary>
    /// A singular manager always works on every company in BedrInfo.BedrBijBOID instead of a search
    /// result.
    /// </summary>
    private readonly bool mIsSingulier = false;

    /// <summary>
    /// Constructor van singuliere manager
    /// </summary>
    public BedrsManager()
    {
      mIsSingulier = true;
      mBedrIDs = mGefilterdeBedrIDs = null;
      mBedrs = mGefilterdeBedrs = null;
      mAfstandTotBronBedrijvenPerDB = null;
    }

    /// <summary>
    /// BedrZoekres is shared, not copied, and serves as both the full and the filtered ID list
    /// until a filter is applied.
    /// </summary>
    public BedrsManager(List<Guid> BedrZoekres, List<int>[] AfstandTotBronBedrijvenPerDB)
    {
      if (BedrZoekres == null)
      {
        throw new ArgumentNullException("Geen Bedr-ID's aangeleverd.");
      }
      mBedrs = mGefilterdeBedrs = null;
      mBedrIDs = BedrZoekres;
      mGefilterdeBedrIDs = BedrZoekres;
      mAfstandTotBronBedrijvenPerDB = AfstandTotBronBedrijvenPerDB;
    }

    /// <summary>
    /// Geeft aan of het om een singulier object gaat.
    /// </summary>
    /// <returns>True als singulier, anders false.</returns>
    public bool IsSingulier()
    {
      return mIsSingulier;
    }

    /// <summary>
    /// Builds mBedrs lazily on first call; callers always get a copy, so changing the returned list
    /// never alters the manager's state.
    /// </summary>
    public List<BedrInfo> GeefBedrs()
    {
      if (mBedrs == null)
      {
        mBedrs = new List<BedrInfo>();
        if (mIsSingulier)
        {
          foreach (BedrInfo Bedr in BedrInfo.BedrBijBOID.Values)
          {
            mBedrs.Add(Bedr);
          }
        }
        else
        {
          //mBedrIDs wordt na deze code nooit meer gebruikt en kan dus worden gewist.
          foreach (Guid ID in mBedrIDs)
          {
            // Throws KeyNotFoundException if an ID from the search result is not in BedrBijBOID.
            mBedrs.Add(BedrInfo.BedrBijBOID[ID] as BedrInfo);
          }
          mBedrIDs = null;
        }
      }
      return new List<BedrInfo>(mBedrs);
    }

    /// <summary>
    /// When filtering leaves nothing, this returns an empty list and keeps the empty filtered
    /// list, so the next call gives no companies either.
    /// </summary>
    public List<BedrInfo> GeefActieveBedrs()
    {
      if (mGefilterdeBedrs == null)
      {
        mGefilterdeBedrs = new List<BedrInfo>();
        if (mIsSingulier)
        {
          foreach (BedrInfo Bedr in BedrInfo.BedrBijBOID.Values)
          {
            mGefilterdeBedrs.Add(Bedr);
          }
        }
        else if (mGefilterdeBedrIDs != null)
        {
          //mGefilterdeBedrIDs wordt na deze code nooit meer gebruikt en kan dus worden gewist.
          foreach (Guid ID in mGefilterdeBedrIDs)
          {
            mGefilterdeBedrs.Add(BedrInfo.BedrBijBOID[ID] as BedrInfo);
          }
          mGefilterdeBedrIDs = null;
        }
      }
      if (mGefilterdeBedrs != null && mGefilterdeBedrs.Count > 0)
      {
        return new List<BedrInfo>(mGefilterdeBedrs); // kopie maken voor de zekerheid
      }
      else
      {
        return new List<BedrInfo>();
      }
    }

    /// <summary>
    /// Geeft de afstand tot het bron(nen)bedrijf die bekend is voor het gegeven actieve bedrijf, of -1 indien onbekend.
    /// </summary>
    public int GeefAfstandTotBronVanActiefBedrijf(Guid BedrId)
    {
      // Distances are only known after GeefBedrs has built mBedrs; before that the answer is
      // always -1.
      if (mBedrs ==  null || mBedrs.Count == 0)
      {
        return -1;
      }
      List<BedrInfo> Bedrijven = mBedrs.Where(x => x.BOID == BedrId).ToList();
      if (Bedrijven.Count == 0)
      {
        return -1;
      }

      if (mAfstandTotBronBedrijvenPerDB == null)
      {
        return -1;
      }

      // Relies on mBedrs keeping the order of the original ID list, because the distance list is
      // indexed by that position; only database index 0 is read.
      int index = mBedrs.IndexOf(Bedrijven[0]);

      return mAfstandTotBronBedrijvenPerDB[0].ElementAt(index);
    }

    /// <summary>
    /// Past de informatie-filters toe op de bedrijven.
    /// </summary>
    /// <param name="IsAbstractGewenst">Geeft aan of filteren op abstracte CAD's gewenst is.</param>
    /// <param name="InformatieVlaggen">Te initialiseren vlaggen, op basis waarvan we filteren (een samengestelde variabele).</param>
    /// <returns>Geeft aan of filteren nodig is.</returns>
    public bool ApplyInformatieFilters(bool? IsAbstractGewenst, DhDbBedrijfVlaggenEnum InformatieVlaggen)
    {
      // Filtering always starts again from the full list, so earlier filters never stack.
      List<BedrInfo> bedrs = GeefBedrs();
      if (mGefilterdeBedrs != null)
      {
        mGefilterdeBedrs.Clear();
      }

      mGefilterdeBedrs = new List<BedrInfo>(bedrs);

      if (IsAbstractGewenst != null)
      {
        if ((bool)IsAbstractGewenst == true)
        {
          if (mGefilterdeBedrs.Contains(BedrInfo.AbstractBedr))
          {
            mGefilterdeBedrs.Clear();
            mGefilterdeBedrs.Add(BedrInfo.AbstractBedr);
          }
          // When abstract is wanted only the abstract company remains and the flag filter is
          // skipped; if it is absent the list stays unchanged and the result is false.
          return mGefilterdeBedrs.Count < bedrs.Count;
        }
        if (mGefilterdeBedrs.Contains(BedrInfo.AbstractBedr))
        {
          mGefilterdeBedrs.Remove(BedrInfo.AbstractBedr);
        }
      }

      if (InformatieVlaggen != DhDbBedrijfVlaggenEnum.Niets) // alleen gewenst indien er daadwerkelijk filters actief zijn
      {
        // A company stays only if it has all the requested flags, e.g. filter A|B keeps Vlaggen
        // A|B|C but drops A; the abstract company is never removed here.
        mGefilterdeBedrs.RemoveAll(Bedr => (Bedr.Vlaggen & InformatieVlaggen) != InformatieVlaggen && Bedr != BedrInfo.AbstractBedr);
      }

      return mGefilterdeBedrs.Count < bedrs.Count; // alleen filteren indien er werkelijk onderdrukt wordt
    }
  }
}
