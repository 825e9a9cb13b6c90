using System;
using System.Collections.Generic;
using System.Linq;

using LorsaLin;
using DhObject;

namespace CYMELIA
{
  /// <summary>
  /// A group of EBOs that share one list of NonKenmerkDOs and differ only in their KenmerkDO. The
  /// constructors reject an empty list, so index 0 always exists for BOT and ToString.
  /// </summary>
  public class EBOVerzInfo : IFormattable
  {
    /// <summary>
    /// De DOs zonder kenmerken
    /// <remarks>
    /// Alle DOs uit NonKenmerkDOs horen bij hetzelfde BOT
    /// </remarks>
    /// </summary>
    private readonly DOList mNonKenmerkDOs;
    public System.Collections.ObjectModel.ReadOnlyCollection<DOInfo> NonKenmerkDOs { get { return mNonKenmerkDOs.AsReadOnly(); } }

    private readonly List<EBOInfo> mEBOs = new List<EBOInfo>();
    public System.Collections.ObjectModel.ReadOnlyCollection<EBOInfo> EBOs { get { return mEBOs.AsReadOnly(); } }

    public int Count { get { return mEBOs.Count; } }
    /// <summary>
    /// Taken from the first NonKenmerkDO, which is valid only because all NonKenmerkDOs belong to
    /// the same BOT.
    /// </summary>
    public BOTInfo BOT { get { return mNonKenmerkDOs[0].DOT.BOT; } }

    /// <summary>
    /// De minimale populariteit van de bouwdelen in een EBOVerzInfo
    /// </summary>
    public int MinPopulariteit { get; private set; }
    /// <summary>
    /// De maximale populariteit van de bouwdelen in een EBOVerzInfo
    /// </summary>
    public int MaxPopulariteit { get; private set; }

    /// <summary>
    /// De afstand van de bron tot de informatie
    /// </summary>
    public int AfstandTotBron { get; private set; }

    public BedrInfo BedrInfo { get; private set; }

    /// <summary>
    /// Throws ArgumentException for an empty list. A null list throws NullReferenceException at the
    /// Count check.
    /// </summary>
    public EBOVerzInfo(List<DOInfo> NonKenmerkDOs)
    {
      if (NonKenmerkDOs.Count < 1)
      {
        throw new ArgumentException("Te weinig DO's");
      }

      mNonKenmerkDOs = new DOList(NonKenmerkDOs);
      AfstandTotBron = 0;
      BedrInfo = null;

      // Min and max are computed here while the EBO list is still empty, so Add starts from
      // whatever ZoekController gives for an empty group.
      MinPopulariteit = ZoekController.GeefMinPopulariteitEBOVerz(this);
      MaxPopulariteit = ZoekController.GeefMaxPopulariteitEBOVerz(this);
    }

    public EBOVerzInfo(List<DOInfo> NonKenmerkDOs, BedrInfo BedrijfInfo)
    {
      if (NonKenmerkDOs.Count < 1)
      {
        throw new ArgumentException("Te weinig DO's");
      }

      mNonKenmerkDOs = new DOList(NonKenmerkDOs);
      AfstandTotBron = 0;
      BedrInfo = BedrijfInfo;

      MinPopulariteit = ZoekController.GeefMinPopulariteitEBOVerz(this);
      MaxPopulariteit = ZoekController.GeefMaxPopulariteitEBOVerz(this);
    }

    /// <summary>
    /// AfstandTotBron is set after the chained constructor runs, so the min and max computed there
    /// use 0 as the distance.
    /// </summary>
    public EBOVerzInfo(List<DOInfo> NonKenmerkDOs, Int32 AfstandTotBron, BedrInfo BedrijfInfo) : this(NonKenmerkDOs, BedrijfInfo)
    {
      this.AfstandTotBron = AfstandTotBron;
    }

    /// <summary>
    /// New EBOs inherit this group's AfstandTotBron, so later changes to the group do not reach
    /// EBOs that were already added.
    /// </summary>
    public void Add(DOInfo KenmerkDO, Guid EBOID, Guid BOID)
    {
      mEBOs.Add(new EBOVerzInfo.EBOInfo(KenmerkDO, EBOID, BOID, this, AfstandTotBron));

      // Add widens the range from the new entry only. Removal cannot narrow it this way, so Remove
      // and RemoveAt recompute the range over the whole group.
      Int32 Pop = ZoekController.GeefPopulariteitEBOInfo(mEBOs[mEBOs.Count - 1]);

      if (MinPopulariteit > Pop)
      {
        MinPopulariteit = Pop;
      }

      if (MaxPopulariteit < Pop)
      {
        MaxPopulariteit = Pop;
      }
    }

    public void Remove(DOInfo KenmerkDO)
    {
      // Removes every entry whose KenmerkDO is this reference, so duplicates all go. A null
      // argument removes the entries that have no KenmerkDO.
      mEBOs.RemoveAll(delegate(EBOVerzInfo.EBOInfo Info) { return Info.KenmerkDO == KenmerkDO; });

      MinPopulariteit = ZoekController.GeefMinPopulariteitEBOVerz(this);
      MaxPopulariteit = ZoekController.GeefMaxPopulariteitEBOVerz(this);
    }

    public void RemoveAt(Int32 Index)
    {
      if (Index < 0 || Index >= mEBOs.Count)
      {
        throw new IndexOutOfRangeException("Index buiten bereik");
      }

      mEBOs.RemoveAt(Index);

      MinPopulariteit = ZoekController.GeefMinPopulariteitEBOVerz(this);
      MaxPopulariteit = ZoekController.GeefMaxPopulariteitEBOVerz(this);
    }

    public override string ToString()
    {
      String EBOInfoString = mNonKenmerkDOs[0].SysNaam;

      for (Int32 I = 1; I < mNonKenmerkDOs.Count; I++)
      {
        EBOInfoString = String.Format("{0}   |   {1}", EBOInfoString, mNonKenmerkDOs[I].SysNaam);
      }

      return EBOInfoString;
    }

    /// <summary>
    /// A format other than "G" is used as a composite format string with one argument per
    /// NonKenmerkDO, in list order. For example "{0} - {1}" with two DOs prints both SysNaams.
    /// </summary>
    public String ToString(String format, IFormatProvider formatProvider = null)
    {
      // If the server provided a formatProvider, check if it has a custom format
      if (formatProvider != null)
      {
        ICustomFormatter cf = formatProvider.GetFormat(this.GetType()) as ICustomFormatter;
        if (cf != null)
          return cf.Format(format, this, formatProvider);
      }

      // Fallback to default formatting if custom format is null or has unknown format specifier
      if (format == null || format == "G")
      {
        return this.ToString();
      }

      return String.Format(format, mNonKenmerkDOs.ToArray());
    }

    /// <summary>
    /// A single EBO within its parent group. Its DOs are the parent's NonKenmerkDOs plus an
    /// optional KenmerkDO.
    /// </summary>
    public class EBOInfo : IFormattable
    {
      private readonly Guid mEBOID = Guid.Empty;
      private readonly Guid mBOID = Guid.Empty;

      /// <summary>
      /// Het KenmerkDO behorende bij EBOInfo, kan null zijn
      /// </summary>
      private readonly DOInfo mKenmerkDO;
      /// <summary>
      /// KenmerkDO
      /// </summary>
      public DOInfo KenmerkDO { get { return mKenmerkDO; } }

      private readonly EBOVerzInfo mParent;

      public Guid EBOID { get { return mEBOID; } }
      public Guid BOID { get { return mBOID; } }

      public BOTInfo BOT { get { return mParent.BOT; } }

      public int Populariteit { get; private set; }

      /// <summary>
      /// De relatieve afstand van de initiële bron (bron #1) tot EBO. Bronen met
      /// AfstandTotBron &lt; 255 zijn rechtstreeks bruikbaar in het ontwerp en kunnen daarom
      /// visueel aanwezig zijn voor de gebruiker.
      /// </summary>
      public int AfstandTotBron { get; set; }

      internal EBOInfo(DOInfo KenmerkDO, Guid EBOID, Guid BOID, EBOVerzInfo Parent)
      {
        if (Parent == null)
        {
          throw new ArgumentNullException("Geen parent aangeleverd");
        }

        mKenmerkDO = KenmerkDO;
        mEBOID = EBOID;
        mBOID = BOID;
        mParent = Parent;
        // Populariteit is computed once, at construction, after all fields are set.
        Populariteit = ZoekController.GeefPopulariteitEBOInfo(this);
        AfstandTotBron = 0;
      }

      internal EBOInfo(DOInfo KenmerkDO, Guid EBOID, Guid BOID, EBOVerzInfo Parent, Int32 AfstandTotBron) : this(KenmerkDO, EBOID, BOID, Parent)
      {
        this.AfstandTotBron = AfstandTotBron;
      }

      /// <summary>
      /// Compares EBOID, BOID, KenmerkDO by reference, and then checks only that each of this
      /// parent's DOs occurs in the other parent. A larger set on the other side still counts as
      /// equal.
      /// </summary>
      public override bool Equals(object obj)
      {
        if (obj == null)
        {
          return false;
        }

        if (ReferenceEquals(this, obj))
        {
          return true;
        }

        if (GetType() != obj.GetType())
        {
          return false;
        }

        EBOInfo EBO = obj as EBOInfo;

        // Allereerst een ID test
        if (mEBOID != EBO.mEBOID)
        {
          return false;
        }

        // Vervolgens testen op BOID
        if (mBOID != EBO.mBOID)
        {
          return false;
        }

        // Test of de KenmerkDOs hetzelfde zijn
        if ((Object) mKenmerkDO != (Object) EBO.mKenmerkDO)
        {
          return false;
        }

        // Loop alle DOs na om te kijken of ze ook in de andere EBO voorkomen
        if (!mParent.mNonKenmerkDOs.All(DO => EBO.mParent.mNonKenmerkDOs.Contains(DO)))
        {
          return false;
        }

        return true;
      }

      /// <summary>
      /// Vergelijkt alles uitgezonderd EBO op gelijkheid. Dit kan gebruikt worden om EBOInfos met een
      /// bepaald KenmerkDO en parent te vergelijken op onderling gebruik.
      /// </summary>
      public Boolean VergelijkZonderEBOID(Object obj)
      {
        if (obj == null)
        {
          return false;
        }

        if (ReferenceEquals(this, obj))
        {
          return true;
        }

        if (GetType() != obj.GetType())
        {
          return false;
        }

        EBOInfo EBO = obj as EBOInfo;

        // Vervolgens testen op BOID
        if (mBOID != EBO.mBOID)
        {
          return false;
        }

        // Test of de KenmerkDOs hetzelfde zijn
        if ((Object) mKenmerkDO != (Object) EBO.mKenmerkDO)
        {
          return false;
        }

        // Loop alle DOs na om te kijken of ze ook in de andere EBO voorkomen
        if (!mParent.mNonKenmerkDOs.All(DO => EBO.mParent.mNonKenmerkDOs.Contains(DO)))
        {
          return false;
        }

        return true;
      }

      /// <summary>
      /// Hashes EBOID and BOID, which Equals requires to match, so equal instances share a hash.
      /// </summary>
      public override int GetHashCode()
      {
        return mEBOID.GetHashCode() ^ (mBOID.GetHashCode() * 397);
      }

      /// <summary>
      /// Geef een lijst van de DOs die behoren bij EBOInfo met het BO
      /// </summary>
      /// <returns>Nieuwe instantie van lijst van DOInfo</returns>
      public List<DOInfo> GeefNonKenmerkDOs()
      {
        return new List<DOInfo>(mParent.mNonKenmerkDOs.InternalArray());
      }

      public List<DOInfo> GeefDOs()
      {
        List<DOInfo> DOs = new List<DOInfo>(mParent.mNonKenmerkDOs.InternalArray());

        if (mKenmerkDO != null)
          DOs.Add(mKenmerkDO);

        return DOs;
      }

      public override string ToString()
      {
        String EBOInfoString = mParent.ToString();

        if (mKenmerkDO != null)
        {
          EBOInfoString = String.Format("{0}   |   {1}", EBOInfoString, mKenmerkDO.SysNaam);
        }

        return EBOInfoString;
      }

      public String ToString(String format, IFormatProvider formatProvider = null)
      {
        // If the server provided a formatProvider, check if it has a custom format
        if (formatProvider != null)
        {
          ICustomFormatter cf = formatProvider.GetFormat(this.GetType()) as ICustomFormatter;
          if (cf != null)
            return cf.Format(format, this, formatProvider);
        }

        // Fallback to default formatting if custom format is null or has unknown format specifier
        if (format == null || format == "G")
        {
          return this.ToString();
        }

        // The KenmerkDO is added to the format only when the distance is in [0, 255). It uses the
        // last DOT index as its placeholder, so with 4 DOTs it appends "  |  {3}" unless {3} is
        // already present.
        if (AfstandTotBron >= 0)
        {
          Boolean AfstandTotBronIsDORes = AfstandTotBron < 255; // Test om te kijken of de index aanwezig moet zijn in de uitvoer

          // Pas de uitvoerstring aan
          if (AfstandTotBronIsDORes && KenmerkDO != null)
          {
            if (!format.Contains("{" + (BOT.DOTs.Count - 1) + "}")) // Test of er een mogelijke formatstring aanwezig is
            {
              format = format + "  |  {" + (BOT.DOTs.Count - 1) + "}";
            }
          }
        }

        // Geef de verkregen tekst terug
        return String.Format(format, GeefDOs().ToArray());
      }
    }

    /// <summary>
    /// A negative AfstandTotBron, which is the default, counts across all groups. Any other value
    /// counts only the groups at exactly that distance.
    /// </summary>
    public static Int32 GeefAantalEBOs(List<EBOVerzInfo> EBOVerzs, Int32 AfstandTotBron = -1)
    {
      if (EBOVerzs == null)
      {
        return 0;
      }

      if (AfstandTotBron >= 0)
      {
        EBOVerzs = EBOVerzs.Where(x => x.AfstandTotBron == AfstandTotBron).ToList(); // Filter op AfstandTotBron
      }

      return EBOVerzs.Select(x => x.Count).Sum();
    }

    /// <summary>
    /// In de toepassing wordt voor het tonen van het specifieke object gekozen voor het eerste object in de lijst bouwdelen op het 
    /// eerste bron-niveau (Substituties hebben geen specifiek object) Onderstaande functie is hiervoor bedoelt.
    /// </summary>
    public static EBOInfo KiesEersteEBOMetAfstandTotBron(List<EBOVerzInfo> EBOVerzs, int AfstandTotBron = 0)
    {
      if (EBOVerzs == null)
      {
        return null;
      }

      EBOInfo eersteEBO = null;

      List<EBOVerzInfo> gefilterdeList = EBOVerzs.Where(x => x.AfstandTotBron == AfstandTotBron).ToList();

      if (gefilterdeList.Count > 0)
      {
        // This assumes the first matching group has at least one EBO. An empty group throws
        // ArgumentOutOfRangeException.
        eersteEBO = gefilterdeList[0].EBOs[0];
      }

      return eersteEBO;
    }

    public static Boolean FindEBO(List<EBOVerzInfo> EBOVerzs, Guid EBOID)
    {
      if (EBOVerzs == null || EBOVerzs.Count == 0 || EBOID == Guid.Empty)
      {
        return false;
      }

      Boolean Gevonden = false;

      // The break leaves only the inner loop, so scanning continues through the later groups after
      // a match. The result is unaffected.
      foreach (EBOVerzInfo EBOVerz in EBOVerzs)
      {
        foreach (EBOInfo EBO in EBOVerz.EBOs)
        {
          if (EBO.EBOID == EBOID)
          {
            Gevonden = true;
            break;
          }
        }
      }

      return Gevonden;
    }

    public static Boolean FindEBO(List<EBOVerzInfo> EBOVerzs, EBOInfo teZoekenEBO)
    {
      if (EBOVerzs == null || EBOVerzs.Count == 0 || teZoekenEBO == null)
      {
        return false;
      }

      Boolean Gevonden = false;

      foreach (EBOVerzInfo EBOVerz in EBOVerzs)
      {
        foreach (EBOInfo EBO in EBOVerz.EBOs)
        {
          if (EBO.VergelijkZonderEBOID(teZoekenEBO))
          {
            Gevonden = true;
            break;
          }
        }
      }

      return Gevonden;
    }
  }
}
