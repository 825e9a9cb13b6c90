/*
 * Holds an ordered list of DhBestekRegel lines in two roles. It can be a definition whose lines
 * carry bracketed [name] variables and conditions, or the target into which GenereerBestekstekst
 * appends the lines that pass. Variabelen is built on first access by scanning every line's Tekst
 * and Voorwaarde, and every mutating member discards it, so values must be filled in after the
 * last change to the definition. Generation walks the definition once with group, subgroup and
 * line state in locals. Each condition goes to ParseVoorwaarde, which expands {list} tokens from
 * Lijst.xml and evaluates the result with DhEvaluatie.
 */
using System;

using System.Xml;

using LorsaLin;

using System.Globalization;
using DhEval;
using System.IO;

namespace BelroRia
{
  [System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.None)]
  public class DhBestekRegels : DhBasisObjectenLijst, IDhWaarde
	{
    // Private
    private const string mKlasseNaam = "BelroRia.DhBestekRegels";

    /// <summary>
    /// Cached variable set of this list; null means it is rebuilt from the lines on the next read
    /// of Variabelen.
    /// </summary>
    private DhBasisVariabelen mVariabelen = null;

    // Public
    public DhBestekRegels()
    {
      mVariabelen = null;
    }

    /// <summary>
    /// After the base copy, ZetOuder points every line in this list at the new list. The cache is
    /// not carried over, so the copy rebuilds its own empty variable set.
    /// </summary>
    public DhBestekRegels(DhBestekRegels Object)
      : base(Object)
    {
      ZetOuder();

      mVariabelen = null;
    }

    /// <summary>
    /// Never returns null, because a missing set is rebuilt first. The rebuilt variables carry no
    /// values, and any Add, Insert, indexer set or XmlRead drops them again together with any
    /// values callers assigned.
    /// </summary>
    public DhBasisVariabelen Variabelen
    {
      get
      {
        if (mVariabelen == null)
          ParseVariabelen();
        return mVariabelen;
      }
    }

    /////////////////////////////////////////////////////////////////////////////////////

    public override IDhBasisObject Copy()
    {
      return new DhBestekRegels(this);
    }

    /////////////////////////////////////////////////////////////////////////////////////

    public new DhBestekRegel this[Int32 Index]
    {
      // Returns null when the element at Index is not a DhBestekRegel.
      get { return base[Index] as DhBestekRegel; }

      set
      {
        // Replacing a line re-parents the new one and invalidates the variable cache, because the
        // new Tekst and Voorwaarde may hold other variables.
        base[Index] = value;

        value.Ouder = this;
        mVariabelen = null;
      }
    }

    public DhBestekRegel this[Guid Id]
    {
      // A Guid that is not in the list yields null here, while the setter throws for the same
      // case.
      get
      {
        Int32 lIndex = IndexOf(Id);
        // A negative index means the Guid is not in the list.
        if (lIndex < 0)
          return null;
        else
          return this[lIndex];
      }

      set
      {
        Int32 lIndex = IndexOf(Id);
        if (lIndex < 0)
          throw new DhException("Illegale guid in DhBestekRegels");
        this[lIndex] = value;

        mVariabelen = null;
      }
    }

    /// <summary>
    /// Returns the index of the first line whose Post equals ZoekString exactly (ordinal,
    /// case-sensitive), or -1. Post values need not be unique, so later matches are never found.
    /// </summary>
    public int IndexOf(string ZoekString)
    {
      for (int i = 0; i < Count; i++)
      {
        if (this[i].Post == ZoekString)
          return i;
      }
      return -1;
    }

    /// <summary>
    /// The new keyword hides the base Add, so a call through a base-typed reference skips the
    /// re-parenting and the cache reset.
    /// </summary>
    public new void Add(DhBestekRegel obj)
    {
      base.Add(obj);

      obj.Ouder = this;
      mVariabelen = null;
    }

    public void AddRange(DhBestekRegels objs)
    {
      base.AddRange(objs);

      // Parent is set through this list, so all lines, including the added ones, point to this
      // list.
      ZetOuder();
      mVariabelen = null;
    }

    public new void Insert(int Index, DhBestekRegel obj)
    {
      base.Insert(Index, obj);

      obj.Ouder = this;
      mVariabelen = null;
    }

    /// <summary>
    /// After the base insertion, every line is re-parented to this list and the variable cache is
    /// dropped.
    /// </summary>
    public void InsertRange(int Index, DhBestekRegels objs)
    {
      base.InsertRange(Index, objs, 0, objs.Count - 1);

      ZetOuder();
      mVariabelen = null;
    }

    #region IDhWaarde Members

    /// <summary>
    /// Both overloads ignore the list's contents and the culture, and return the shared
    /// DhWaarde.ViewerString.
    /// </summary>
    public string WaardeToString()
    {
      return DhWaarde.ViewerString;
    }

    public string WaardeToString(CultureInfo Cultuur)
    {
      return DhWaarde.ViewerString;
    }

    /// <summary>
    /// Setting the list from text is not supported; WaardeCheck reports the same for any attempt.
    /// </summary>
    public void WaardeFromString(eItemWaardeType WaardeType, string Waarde)
    {
      // niets
    }

    public void WaardeFromString(eItemWaardeType WaardeType, string Waarde, CultureInfo Cultuur)
    {
      // niets
    }

    public eItemWaardeType WaardeToType()
    {
      return eItemWaardeType.DhBestek;
    }

    public IDhWaarde WaardeCopy()
    {
      return new DhBestekRegels(this);
    }

    /// <summary>
    /// Any two values count as equal and WaardeCompare always returns 0, whatever lines they hold.
    /// </summary>
    public bool WaardeEquals(IDhWaarde Waarde)
    {
      return true;
    }

    public int WaardeCompare(IDhWaarde Waarde)
    {
      return 0;
    }

    /// <summary>
    /// Always fails, with a message saying the value cannot be changed this way.
    /// </summary>
    public DhResultaat WaardeCheck(eItemWaardeType WaardeType, string Waarde)
    {
      DhResultaat lResultaat = new DhResultaat();
      lResultaat.Resultaat = false;
      lResultaat.Melding = "Deze waarde kan niet op deze manier veranderd worden";
      return lResultaat;
    }

    /// <summary>
    /// Pure type test; a null Waarde gives false.
    /// </summary>
    public bool WaardeCheckType(eItemWaardeType WaardeType, object Waarde)
    {
      return Waarde is DhBestekRegels;
    }

    #endregion

    #region Xml methodes

    /// <summary>
    /// Writes version 1 and lets the base list write its lines inside this element.
    /// </summary>
    public override void XmlWrite(XmlNode ParentNode)
    {
      XmlElement lElement = DhXml.XmlCreateElement(ParentNode, mKlasseNaam);

      DhXml.XmlWriteVersion(lElement, 1);

      base.XmlWrite(lElement);
    }

    /// <summary>
    /// After the base read, the lines do not yet point at this list, so ZetOuder sets their parent.
    /// The cache is reset for every version, since the lines may have changed.
    /// </summary>
    public override void XmlRead(XmlNode Node)
    {
      XmlElement lElement = DhXml.XmlGetElement(Node);

      Int32 lVersie = DhXml.XmlReadVersion(lElement, 1, mKlasseNaam);
      if (lVersie >= 1)
      {
        base.XmlRead(lElement.ChildNodes[0]);

        ZetOuder();
      }

      mVariabelen = null;
    }
    #endregion

    /// <summary>
    /// Appends, to this list and without clearing it first, the lines of Definitie that pass their
    /// conditions. The returned result is never changed from its default. Selected lines are added
    /// as the same objects, and Add moves their Ouder to this list; only lines with a Schrap other
    /// than "00" are added as copies with variables filled in. Definitie.Variabelen must already
    /// hold values, because each condition and substitution reads them.
    /// </summary>
    public DhResultaat GenereerBestekstekst(DhBestekRegels Definitie)
    {
      DhResultaat lResultaat = new DhResultaat();

      if (Definitie.Variabelen == null)
        throw new DhException("Variabelen zijn niet gezet voor het genereren van een besteksttekst de besteksdefinitie");

      bool lGroepGeldig = false;
      bool lSubgroepGeldig = false;
      bool lRegelGeldig = false;

      string lGroep = "";
      string lSubgroep = "";
      string lKolom = "";
      int lSchrapNiet = 0;
      DhBestekRegel lNotRegel = null;

      string lOudeRegelCode = "";

      foreach (DhBestekRegel lRegel in Definitie)
      {
        // LR lines are skipped completely and do not change lKolom.
        if (lRegel.Soort == "LR")
          continue;

        // lKolom remembers the Soort of the last line that is neither NOT nor LR; the NOT branch
        // uses it.
        if (lRegel.Soort != "NOT")
          lKolom = lRegel.Soort;

        // A second GR after a valid group ends the whole walk, so only the first group whose
        // condition holds produces output. For GR A false, GR B true, GR C, the lines of B are
        // generated and the loop stops at C.
        if (lRegel.Soort == "GR")
        {
          if (lGroepGeldig == true)
          {
            lGroepGeldig = false;
            break;
          }

          lGroepGeldig = ParseVoorwaarde(lRegel.Tekst, lRegel.Voorwaarde, false, Definitie);

          lSubgroepGeldig = false;
          lRegelGeldig = false;
          lGroep = "";

          lOudeRegelCode = "";
        }
        else if (lGroepGeldig == true)
        {
          // KT lines and level-one SP lines are added without a condition and reset all subgroup
          // state. Only the SP case opens a valid subgroup for the lines that follow.
          if (lRegel.Soort == "KT" || (lRegel.Soort == "SP" && lRegel.Level == 1))
          {
            Add(lRegel);

            if (lRegel.Soort == "SP")
              lSubgroepGeldig = true;
            else
              lSubgroepGeldig = false;
            lRegelGeldig = false;
            lGroep = "";
            lOudeRegelCode = "";
            lSubgroep = "";
          }

          else if (lRegel.Soort == "SP")
          {
            // "xx" in lGroep means the previous SP line was unselected. For an unselected SP with
            // code 10 followed by an SP with code 20, the remembered code-10 line is added before
            // code 20 is handled; a following SP with code 10 again does not add it.
            if (lRegel.Code != lOudeRegelCode && lGroep == "xx")
              Add(lNotRegel);

            lSubgroepGeldig = false;
            lRegelGeldig = false;
            lSubgroep = "";
            if (lRegel.Geselecteerd == true)
            {
              // An SP whose code equals the last accepted SP's code closes the subgroup instead of
              // re-evaluating it.
              if (lRegel.Code == lGroep)
              {
                lSubgroepGeldig = false;
              }
              else
              {
                lSubgroepGeldig = ParseVoorwaarde(lRegel.Tekst, lRegel.Voorwaarde, false, Definitie);
                if (lSubgroepGeldig == true)
                {
                  lGroep = lRegel.Code;
                  Add(lRegel);
                }
              }
            }
            else
            {
              lNotRegel = lRegel;
              lGroep = "xx";
            }

            lOudeRegelCode = lRegel.Code;
          }

          else if (lRegel.Soort == "BD")
          {
            // BD lines reset the line state and open a subgroup only when their own condition
            // holds.
            lRegelGeldig = false;
            lSubgroep = "";
            lGroep = "";
            lSubgroepGeldig = ParseVoorwaarde(lRegel.Tekst, lRegel.Voorwaarde, false, Definitie);
            if (lSubgroepGeldig == true)
              Add(lRegel);
          }

          else if (lRegel.Soort == "NOT")
          {
            // A NOT line is kept after a valid line, directly under KT or BD, or under an SP whose
            // subgroup is valid.
            if (lRegelGeldig == true || lKolom == "KT" || lKolom == "BD" || (lKolom == "SP" & lSubgroepGeldig == true))
              Add(lRegel);
          }

          else if (lRegel.Schrap == "00" & lSubgroepGeldig == true)
          {
            // Lines with Schrap "00" are added as is and restart the count of unselected lines.
            lRegelGeldig = false;
            lSubgroep = "";
            lSchrapNiet = 0;
            Add(lRegel);
          }

          else if (lRegel.Schrap.CompareTo("00") != 0)
          {
            // lSchrapNiet counts unselected lines with a non-"00" Schrap since the last "00" line.
            // It is not reset after a copy is added, so the count keeps growing within a run.
            if (lRegel.Geselecteerd == false)
              lSchrapNiet++;
            if (lRegel.Geselecteerd & lSubgroepGeldig == true)
            {
              // This is true unless Invul equals the last evaluated Invul and that line already
              // passed. For example, Invul "01" passes, the next "01" is skipped and a following
              // "02" is evaluated again.
              if ((lSubgroep.CompareTo(lRegel.Invul) != 0) || (lSubgroep.CompareTo(lRegel.Invul) == 0) && (lRegelGeldig == false))
              {
                lSubgroep = lRegel.Invul;
                lRegelGeldig = ParseVoorwaarde(lRegel.Tekst, lRegel.Voorwaarde, lRegel.GlobaleVoorwaarde, Definitie);

                if (lRegelGeldig == true)
                {
                  // A copy is made so the definition line's Tekst and Schrap stay unchanged.
                  DhBestekRegel lNRegel = new DhBestekRegel(lRegel);
                  string lTekst = lNRegel.Tekst;

                  // Each known variable is substituted into the text: a missing value gives an
                  // empty string, and a double is formatted with "n" under the current culture.
                  for (int i = 0; i < Definitie.Variabelen.Count; i++)
                  {
                    DhBasisVariabele lVar = Definitie.Variabelen[i];
                    string lWaarde = "";
                    if (lVar.Waarde != null)
                    {
                      eItemWaardeType lType = DhWaarde.WaardeToType(lVar.Waarde);
                      if (lType == eItemWaardeType.DhDouble)
                      {
                        lWaarde = (lVar.Waarde as IFormattable).ToString("n", null);
                        if (lWaarde.ToLower().StartsWith("dhkleur"))
                          lWaarde = "";
                      }
                      else
                        lWaarde = DhWaarde.WaardeToString(lType, lVar.Waarde);
                    }
                    // The search runs on an upper-cased copy, so "[dikte]" and "[DIKTE]" both
                    // match the name Dikte, and every occurrence is replaced.
                    string lVarNaam = "[" + lVar.Naam.ToString().ToUpper() + "]";
                    while (lTekst.ToUpper().IndexOf(lVarNaam) >= 0)
                    {
                      int lpos = lTekst.ToUpper().IndexOf(lVarNaam);
                      lTekst = lTekst.Substring(0, lpos) + lWaarde + lTekst.Substring(lpos + lVarNaam.Length);
                    }
                  }

                  lNRegel.Tekst = lTekst;
                  // The count becomes at least two digits: 3 gives "03", while 123 stays "123"
                  // because PadLeft never truncates.
                  lNRegel.Schrap = lSchrapNiet.ToString().PadLeft(2, '0');

                  Add(lNRegel);
                }

              }
            }
          }

        }
      }
      return lResultaat;
    }

    /// <summary>
    /// Collects the distinct variable names of all lines, from Tekst and then Voorwaarde, in order
    /// of first appearance, with no values set.
    /// </summary>
    private void ParseVariabelen()
    {
      mVariabelen = new DhBasisVariabelen();

      foreach (DhBestekRegel lRegel in this)
      {
        ParseString(lRegel.Tekst, mVariabelen);
        ParseString(lRegel.Voorwaarde, mVariabelen);
      }
    }

    /// <summary>
    /// Takes each name between a "[" and the next "]", trimmed, and adds it unless an equal name
    /// ignoring case is already present. "a [X] b [ y ]" adds X and y. The loop stops when no "["
    /// remains or the next "]" comes before it.
    /// </summary>
    private void ParseString(string Tekst, DhBasisVariabelen Variabelen)
    {
      while (Tekst.IndexOf("[") >= 0 && Tekst.IndexOf("[") < Tekst.IndexOf("]"))
      {
        Tekst = Tekst.Substring(Tekst.IndexOf("["));
        string lVariabele = Tekst.Substring(0, Tekst.IndexOf("]")).Replace("[", "").Replace("]", "").Trim();
        bool lGevonden = false;
        foreach (DhBasisVariabele lVar in Variabelen)
        {
          if (lVar.Naam.ToUpper() == lVariabele.ToUpper())
          {
            lGevonden = true;
            break;
          }
        }
        if (lGevonden == false)
        {
          DhBasisVariabele lNVar = new DhBasisVariabele();
          lNVar.Naam = lVariabele;
          Variabelen.Add(lNVar);
        }
        Tekst = Tekst.Substring(Tekst.IndexOf("]") + 1);
      }
    }

    /// <summary>
    /// Returns whether a line passes. With GlobaleVoorwaarde, each bracketed variable in Tekst that
    /// Definitie knows must have a non-empty value; unknown names are ignored. An empty condition
    /// then passes. Otherwise lists are expanded, the expression is parsed, and each of its
    /// variables must exist in Definitie.
    /// </summary>
    private bool ParseVoorwaarde(string Tekst, string Voorwaarde, bool GlobaleVoorwaarde, DhBestekRegels Definitie)
    {
      DhBasisVariabelen lVariabelen = new DhBasisVariabelen();

      if (GlobaleVoorwaarde == true)
      {
        ParseString(Tekst, lVariabelen);

        for (int i = 0; i < lVariabelen.Count; i++)
        {
          DhBasisVariabele lVar = lVariabelen[i];

          DhBasisVariabele lVarBestek = Definitie.Variabelen[lVar.Naam];
          if (lVarBestek != null)
          {
            if (lVarBestek.Waarde == null)
              return false;

            string lWaarde = "";
            eItemWaardeType lType = DhWaarde.WaardeToType(lVarBestek.Waarde);
            if (lType == eItemWaardeType.DhDouble)
              lWaarde = (lVarBestek.Waarde as IFormattable).ToString("n", null);
            else
              lWaarde = DhWaarde.WaardeToString(lType, lVarBestek.Waarde);

            if (lWaarde.Length == 0)
              return false;
          }
        }
      }

      // "niet ingevuld" is treated like an empty condition and passes, but only after the global
      // check above.
      if (Voorwaarde.Length == 0 || Voorwaarde == "niet ingevuld")
        return true;

      lVariabelen = new DhBasisVariabelen();

      // Names are taken before ParseOpLijst rewrites the text.
      ParseString(Voorwaarde, lVariabelen);

      Voorwaarde = ParseOpLijst(Voorwaarde);

      DhEvaluatie lEvaluator = new DhEvaluatie();
      // Maps .AND. and .OR. to the evaluator's keywords and upper-cases the whole expression,
      // including quoted list text, so comparisons inside it are upper case too.
      string lVw = Voorwaarde.Replace(".AND.", "AND").Replace(".OR.", "OR").ToUpper();
      lEvaluator.Parse(lVw);
      // A condition that does not parse makes the line fail rather than throw.
      if (lEvaluator.Resultaat.Resultaat == false)
        return false;

      for (int i = 0; i < lVariabelen.Count; i++)
      {
        DhBasisVariabele lVar = lVariabelen[i];

        DhBasisVariabele lVarBestek = Definitie.Variabelen[lVar.Naam];
        if (lVarBestek == null)
          return false;
        // The evaluator must know each name the parse found; a variable known to Definitie but
        // missing here throws.
        DhBasisVariabele lVarEval = lEvaluator.Variabelen[lVarBestek.Naam];
        if (lVarEval == null)
          throw new DhException("Variabele niet gevonden in voorwaarde van bestek");

        // Variables without a value get a fixed placeholder string, so the condition can still be
        // evaluated.
        if (lVarBestek.Waarde == null)
          lVarEval.Waarde = "__________";
        else
        {
          string lWaarde = "";
          if (lVarBestek.WaardeType == eItemWaardeType.DhDouble)
          {
            lWaarde = (lVarBestek.Waarde as IFormattable).ToString("n", null);
            lVarEval.Waarde = lWaarde;
          }
          else
            lVarEval.Waarde = lVarBestek.Waarde;
        }
      }

      // The line passes only when execution succeeds and yields the boolean true; any other result
      // type counts as false.
      object lResult = lEvaluator.Execute();
      if (lEvaluator.Resultaat.Resultaat == false)
        return false;
      return lResult is bool && (bool)lResult;
    }

    private string ParseOpLijst(string Voorwaarde)
    {
      string lRegelPad = DhConfiguratie.GeefBestekPad(DhConfiguratie.NivoType.DigiHuis);
      if (File.Exists(lRegelPad + @"\Lijst.xml"))
      {
        XmlDocument lDoc = new XmlDocument();
        lDoc.XmlResolver = null;
        lDoc.Load(lRegelPad + @"\Lijst.xml");
        if (lDoc.DocumentElement != null)
        {
          int lStart = 0;
          // The loop runs while a "{" exists at or after lStart and comes before the next "}".
          // Names that select nothing move lStart past their brace, so the scan cannot revisit
          // them.
          while (Voorwaarde.IndexOf("{", lStart) >= 0 && Voorwaarde.IndexOf("{", lStart) < Voorwaarde.IndexOf("}", lStart))
          {
            string lTekst = Voorwaarde.Substring(Voorwaarde.IndexOf("{", lStart));
            string lLijstNaam = lTekst.Substring(0, lTekst.IndexOf("}")).Replace("{", "").Replace("}", "").Trim();
            XmlNode lNode = lDoc.DocumentElement.SelectSingleNode(lLijstNaam);
            if (lNode != null)        // dan gevonden
            {
              string lLijst = "@@";
              foreach (XmlNode lNodeInLijst in lNode.ChildNodes)
                lLijst += lNodeInLijst.InnerText + "@@";
              // Replace swaps every occurrence of this token at once, so a name used twice is
              // expanded in one pass.
              Voorwaarde = Voorwaarde.Replace(lTekst.Substring(0, lTekst.IndexOf("}") + 1), "\"" + lLijst + "\"");
            }
            else
              lStart = Voorwaarde.IndexOf("{", lStart) + 1;
          }
        }
      }
      return Voorwaarde;
    }

    /// <summary>
    /// Points every line's Ouder at this list; bulk operations and XmlRead call it because they add
    /// lines without the single-item setters.
    /// </summary>
    private void ZetOuder()
    {
      for (int i = 0; i < Count; i++)
        this[i].Ouder = this;
    }
	}
}
