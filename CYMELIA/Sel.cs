using System.Collections.Generic;
using System.Linq;
using DhAfbeeldstijl;
using LorsaLin;
using TorleVel;
using DhObject;

namespace CYMELIA
{
  /// <summary>
  /// Klasse om een object-query te specificeren.
  /// </summary>
  [System.Serializable]
  public class DOSel : ISel
  {
    private List<DOInfo> mDOs;
    public List<DOInfo> DOs
    {
      get { return this.mDOs; }
    }

    private string mTerm = string.Empty;
    public string Term { get { return this.mTerm; } }

    private bool mIsNegatief;
    public bool IsNegatief { get { return this.mIsNegatief; } }

    /// <param name="DO">Een enkel object voor het selecteren van instanties.</param>
    /// <param name="Term">De term die het type-object uitdrukt.</param>
    public DOSel(DOInfo DO, string Term, bool SelectieNegatief)
    {
      // The list always holds exactly the one object passed in; a null object is stored as a null
      // entry rather than rejected.
      this.mDOs = new List<DOInfo>();
      this.mDOs.Add(DO);
      this.mTerm = Term;
      this.mIsNegatief = SelectieNegatief;
    }

    /// <param name="DOs">Een of meer object voor het selecteren van instanties, die behoren bij een term; 
    /// Op zich is een term gewoon een enkel object. Omdat sommige objecten alleen een letter verschillen, 
    /// worden die samengevoegd onder de gedachte dat de gebruiker hen onderling verwisselbaar acht.</param>
    /// <param name="Term">De term die de waarde uitdrukt.</param>
    public DOSel(List<DOInfo> DOs, string Term, bool SelectieNegatief)
    {
      // The caller's list is copied, so later changes to it do not alter this selection; a null
      // list throws here.
      this.mDOs = new List<DOInfo>();
      this.mDOs.AddRange(DOs);
      this.mTerm = Term;
      this.mIsNegatief = SelectieNegatief;
    }

    public override string ToString()
    {
      var Text = this.Term;
      // Negation only changes the displayed text; the term itself is kept as given, e.g. "Wand"
      // becomes "NIET Wand".
      if (this.IsNegatief)
        Text = string.Format("NIET {0}", Text);
      return Text;
    }
  }

  /// <summary>
  /// Implementatie van ISel gericht op een selectie van EigInfo.
  /// </summary>
  [System.Serializable]
  public class EigSel : ISel
  {
    private List<EigInfo> mEigs = new List<EigInfo>();
    public List<EigInfo> Eigs { get { return this.mEigs; } }

    private string mTerm = string.Empty;
    public string Term { get { return this.mTerm; } }

    private DhBereikRegel mBereikcriterium;
    public DhBereikRegel Bereikcriterium { get { return this.mBereikcriterium; } }

    /// <summary>
    /// Als de Eig String is, of lijst met strings, spreekt het voor zich dat de Bereikcriterium
    /// dan ook substrings/contains moet bevatten. Dit argument houdt dit bij, en kan een extra 
    /// argument zijn bij de aanroep naar de consturctors.
    /// </summary>
    public const bool cDefaultMatchAlsSubString = true;
    /// <summary>
    /// Als de Eig String is, of lijst met strings, spreekt het voor zich dat de Bereikcriterium
    /// dan ook substrings/contains moet bevatten. Dit argument houdt dit bij, en kan een extra 
    /// argument zijn bij de aanroep naar de consturctors.
    /// </summary>
    public bool MatchAlsSubString { get; private set; }

    /// <summary>
    /// Geboortedatum heeft bv DataDB "TYPE_" IDs van. Indien iemand zulks selecteert in de advanced find, dient gedrag
    /// uitgeschakeld te worden waarbij de keuze wordt overgenomen in alle eigenschappen.
    /// </summary>
    public List<System.Tuple<System.Guid, int>> SoortDOSelectedItems { get ; set ;}
    /// <summary>
    /// Bevat ook items die vanwege de DO-selectie ongeldig zijn.
    /// </summary>
    public List<System.Tuple<System.Guid, int>> AlleSoortDOItems { get; private set; }

    public bool IsNLSfBEigSel
    {
      // An empty Eigs list counts as an NL-SfB selection, because TrueForAll returns true on an
      // empty list.
      get { return Eigs.TrueForAll(Eig => EigInfo.NLSfBEigs.Contains(Eig)); }
    }


    /// <param name="Eig">Een enkel object voor het selecteren van instanties.</param>
    /// <param name="Term">De term die het type-object uitdrukt.</param>
    public EigSel(EigInfo Eig, string Term, DhBereikRegel Bereikcriterium)
    {
      // Eig is dereferenced a few lines below, so a null property throws in this constructor.
      this.mEigs = new List<EigInfo>();
      this.mEigs.Add(Eig);
      this.mTerm = Term;
      this.mBereikcriterium = Bereikcriterium;
      // Both item lists start empty rather than null, so ToString and callers can count them
      // without a null check.
      this.AlleSoortDOItems = new List<System.Tuple<System.Guid, int>>();
      this.SoortDOSelectedItems = new List<System.Tuple<System.Guid, int>>();
      this.MatchAlsSubString = false;
      // Only textual properties match as substring; every other value type compares whole values.
      if (Eig.Waardetype == LorsaLin.eItemWaardeType.DhString)
      {
        this.MatchAlsSubString = true;
      }
    }

    /// <param name="Eigs">Eigenschappen die correspondeerren met de term. In principe geldt dezelfde regel als
    /// bij de multi-DO Term. Echter, hierbij is er een hoop meer kans dat het toch dezelfde eigenschap is.</param>
    /// <param name="Term">De term die de waarde uitdrukt.</param>
    public EigSel(List<EigInfo> Eigs, string Term, DhBereikRegel Bereikcriterium)
    {
      // Copying the list throws on null, so the null test in the condition below never sees a null
      // Eigs.
      this.mEigs = new List<EigInfo>(Eigs);
      this.mTerm = Term;
      this.mBereikcriterium = Bereikcriterium;
      this.AlleSoortDOItems = new List<System.Tuple<System.Guid, int>>();
      this.SoortDOSelectedItems = new List<System.Tuple<System.Guid, int>>();
      this.MatchAlsSubString = false;
      // Only the first property decides substring matching; the others are assumed to share its
      // value type.
      if (Eigs != null && Eigs.Count > 0 && Eigs[0].Waardetype == LorsaLin.eItemWaardeType.DhString) 
      {
        this.MatchAlsSubString = true;
      }
    }

    /// <param name="Eig">Een enkel object voor het selecteren van instanties.</param>
    /// <param name="Term">De term die het type-object uitdrukt.</param>
    public EigSel(EigInfo Eig, string Term, DhBereikRegel Bereikcriterium
      , List<System.Tuple<System.Guid, int>> AlleSoortDOItems, List<System.Tuple<System.Guid, int>> SoortDOSelectedItems)
      : this(Eig, Term, Bereikcriterium)
    {
      // These assignments replace the empty lists set by the chained constructor and may store
      // null.
      this.AlleSoortDOItems = AlleSoortDOItems;
      this.SoortDOSelectedItems = SoortDOSelectedItems;
      // MatchAlsSubString gaat via de andere constructor
    }

    /// <param name="Eigs">Eigenschappen die correspondeerren met de term. In principe geldt dezelfde regel als
    /// bij de multi-DO Term. Echter, hierbij is er een hoop meer kans dat het toch dezelfde eigenschap is.</param>
    /// <param name="Term">De term die de waarde uitdrukt.</param>
    public EigSel(List<EigInfo> Eigs, string Term, DhBereikRegel Bereikcriterium
      , List<System.Tuple<System.Guid, int>> AlleSoortDOItems, List<System.Tuple<System.Guid, int>> SoortDOSelectedItems
      , bool MatchAlsSubString = true /* Moet default true blijven, anders gedraagt de Span[DODef] zich anders.*/)
      : this(Eigs, Term, Bereikcriterium)
    {
      this.AlleSoortDOItems = AlleSoortDOItems;
      this.SoortDOSelectedItems = SoortDOSelectedItems;
      // The substring flag is recomputed here, so the argument only takes effect for a textual
      // first property; for any other type it stays false.
      this.MatchAlsSubString = false;
      if (Eigs != null && Eigs.Count > 0 && Eigs[0].Waardetype == LorsaLin.eItemWaardeType.DhString)
      {
        this.MatchAlsSubString = MatchAlsSubString;
      }
    }

    public EigSel(List<string> Waarden)
    {
      // This is the fixed NL-SfB selection: all NL-SfB properties, compared against the given
      // values as whole values, never as substrings.
      this.mEigs = new List<EigInfo>(EigInfo.NLSfBEigs);
      mTerm = "NL-SfB";
      DhBereikLijst BL = new DhBereikLijst();
      // Each value is added as its own element, so Waarden holds one string entry per value.
      BL.Waarden.AddRange(Waarden);
      this.mBereikcriterium = BL;
      MatchAlsSubString = false;
    }

    public override string ToString()
    {
      var Bereikstring = string.Empty;
      // An interval formats itself; a list is built here value by value; any other rule type
      // yields an empty string.
      if (this.Bereikcriterium is DhBereikInterval)
        Bereikstring = Bereikcriterium.RegelToString(Term);
      else if (this.Bereikcriterium is DhBereikLijst)
      {
        var BL = this.Bereikcriterium as DhBereikLijst;
        Bereikstring = Term;
        for (var i = 0; i < BL.Waarden.Count; i++)
        {
          var Vergelijker = "=";
          var ele = BL.Waarden[i];
          // Any value type not handled below throws.
          string Ele; if (ele is bool) Ele = (bool)ele ? "JA" : "NEE";
          else if (ele is string)
          {
            Vergelijker = "is";
            if (MatchAlsSubString)
              Vergelijker = "bevat";
            Ele = string.Format("'{0}'", ele as string);
          }
          else if (ele is System.DateTime) Ele = ((System.DateTime)ele).ToShortDateString();
          else if (ele is DhKleurverwijzing) Ele = (ele as DhKleurverwijzing).Kleur.Naam;
          else if (ele is double) Ele = ((double)ele).ToString("n2");
          else if (ele is int) Ele = ((int)ele).ToString();
          else throw new System.Exception("Onverwacht waardetype");
          // The comparer appears only before the first value, and later values are joined with " |
          // ". Example: Term "Kleur" with "rood" and "blauw", textual and substring, gives "Kleur
          // bevat 'rood' | 'blauw'".
          Bereikstring = string.Format(i == 0 ? "{0} " + Vergelijker + " {1}" : "{0} | {1}", Bereikstring, Ele);
        }
      }
      if (SoortDOSelectedItems != null && SoortDOSelectedItems.Count > 0)
      {
        Bereikstring += " ("; // Wordt gedeelte voor het SoortDO-selectie gedeelte.
        for (int i = 0; i < SoortDOSelectedItems.Count; ++i)
        {
          // Each selected item's Guid must be present in DOBijDOID, because a missing key throws
          // here before the name is read.
          var DO = DOInfo.DOBijDOID[SoortDOSelectedItems[i].Item1] as DOInfo;
          Bereikstring += DO.SysNaam;
          if (i < SoortDOSelectedItems.Count - 1)
          {
            Bereikstring += ",";
          }
        }
        // The type names are listed comma-separated, with no spaces, inside parentheses that end
        // in a trailing space, e.g. " (A,B) ".
        Bereikstring += ") ";
      }
      return Bereikstring;
    }
  }
}
