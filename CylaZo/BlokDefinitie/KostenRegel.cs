/*
 * A cost rule holding formula strings for unit price, quantity and an eligibility condition, which
 * are evaluated against a WoningInstantie to give an amount. Every setter compares the new value
 * with the old one and raises PropertyChanged only on a change, which KostenRegelHoofdstuk relays
 * for its whole list. BerekenKosten either multiplies quantity, unit price and a VAT factor or,
 * for a percentage unit, takes a share of the summed cost of the rules that precede it across the
 * chapters. IsToegestaan decides whether a chapter counts the rule at all.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Xml.Serialization;

namespace CylaZo.BlokDefinitie
{
  public class KostenRegel : INotifyPropertyChanged
  {
    /// <summary>
    /// Shared lookup lists; the default constructor picks its defaults from them by position, so
    /// reordering them changes those defaults.
    /// </summary>
    public static List<BtwType> BtwTypes { get { return btwTypes; } }
    public static List<KostenCategorie> KostenCategorieen { get { return kostenCategorieeen; } }

    private static List<BtwType> btwTypes = new List<BtwType>()
    {
      new BtwType(0,"BTW ongespecificeerd", 0),
      new BtwType(1,"BTW laag (6%)", 6),
      new BtwType(2,"BTW hoog (21%)", 21)
    };

    private static List<KostenCategorie> kostenCategorieeen = new List<KostenCategorie>()
    {
      new KostenCategorie(0,"Investering"),
      new KostenCategorie(1,"Energie"),
      new KostenCategorie(2,"Onderhoud"),
      new KostenCategorie(3,"Huurverhoging")
    };

    private Guid mId;
    public Guid Id
    {
      get { return mId; }
      set
      {
        // Raises Id only when the value actually changes; the other setters follow the same
        // pattern.
        Guid oldValue = Id;
        mId = value;
        if(oldValue != Id)
          OnPropertyChanged(nameof(Id));
      }
    }

    private string mNaam;
    public string Naam
    {
      get { return mNaam; }
      set
      {
        var oldValue = Naam;
        mNaam = value;
        if(oldValue != Naam)
          OnPropertyChanged(nameof(Naam));
      }
    }

    private string mVereist;
    public string Vereist
    {
      get { return mVereist; }
      set
      {
        var oldValue = Vereist;
        mVereist = value;
        if(oldValue != Vereist)
          OnPropertyChanged(nameof(Vereist));
      }
    }

    private string mAfbeeldNaam;
    public string AfbeeldNaam
    {
      get { return mAfbeeldNaam; }
      set
      {
        var oldValue = AfbeeldNaam;
        mAfbeeldNaam = value;
        if(oldValue != AfbeeldNaam)
          OnPropertyChanged(nameof(AfbeeldNaam));
      }
    }

    private string mEenheidsPrijs;
    public string EenheidsPrijs
    {
      get { return mEenheidsPrijs; }
      set
      {
        var oldValue = EenheidsPrijs;
        mEenheidsPrijs = value;
        if(oldValue != EenheidsPrijs)
          OnPropertyChanged(nameof(EenheidsPrijs));
      }
    }

    private string mEenheid;
    public string Eenheid
    {
      get { return mEenheid; }
      set
      {
        var oldValue = Eenheid;
        mEenheid = value;
        if(oldValue != Eenheid)
          OnPropertyChanged(nameof(Eenheid));
      }
    }

    private string mHoeveelheid;
    public string Hoeveelheid
    {
      get { return mHoeveelheid; }
      set
      {
        var oldValue = Hoeveelheid;
        mHoeveelheid = value;
        if(oldValue != Hoeveelheid)
        {
          // PostProcessedHoeveelheid is derived from Hoeveelheid, so bindings to it are told to
          // refresh as well.
          OnPropertyChanged(nameof(Hoeveelheid));
          OnPropertyChanged(nameof(PostProcessedHoeveelheid));
        }
      }
    }

    public string PostProcessedHoeveelheid
    {
      get
      {
        // Replaces a case-insensitive ANDERS that stands between two commas with TRUE, keeping the
        // commas and spaces around it, e.g. "ALS(a, 1, anders, 2)" becomes "ALS(a, 1, TRUE, 2)";
        // an ANDERS without a comma on both sides is left as is, and a null quantity yields an
        // empty string.
        return System.Text.RegularExpressions.Regex.Replace(Hoeveelheid ?? "",@"(,\s*)ANDERS(\s*,)","$1TRUE$2",System.Text.RegularExpressions.RegexOptions.IgnoreCase);
      }
    }

    private string mWerkomschrijving;
    public string Werkomschrijving
    {
      get { return mWerkomschrijving; }
      set
      {
        var oldValue = Werkomschrijving;
        mWerkomschrijving = value;
        if(oldValue != Werkomschrijving)
          OnPropertyChanged(nameof(Werkomschrijving));
      }
    }

    private string mBestektekst;
    public string Bestektekst
    {
      get { return mBestektekst; }
      set
      {
        var oldValue = Bestektekst;
        mBestektekst = value;
        if(oldValue != Bestektekst)
          OnPropertyChanged(nameof(Bestektekst));
      }
    }

    private BtwType mBtwType;
    public BtwType BtwType
    {
      get { return mBtwType; }
      set
      {
        var oldValue = BtwType;
        mBtwType = value;
        if(oldValue != BtwType)
          OnPropertyChanged(nameof(BtwType));
      }
    }

    private KostenCategorie mKostenCategorie;
    public KostenCategorie KostenCategorie
    {
      get { return mKostenCategorie; }
      set
      {
        var oldValue = KostenCategorie;
        mKostenCategorie = value;
        if(oldValue != KostenCategorie)
          OnPropertyChanged(nameof(KostenCategorie));
      }
    }

    public event PropertyChangedEventHandler PropertyChanged;
    protected virtual void OnPropertyChanged(string propertyName)
    {
      if(PropertyChanged != null)
        PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
    }

    public KostenRegel()
    {
      // Defaults to the last VAT entry, the 21% one, and the first category, Investering.
      BtwType = BtwTypes.Last();
      KostenCategorie = KostenCategorieen.First();
    }

    public KostenRegel(Guid id, string naam, string afbeeldNaam, string vereist, string eenheid, string eenheidsPrijs,
                       string hoeveelheid, string werkomschrijving, string bestekTekst, BtwType btwType, KostenCategorie kostenCategorie)
    {
      Id = id;
      Naam = naam;
      AfbeeldNaam = afbeeldNaam;
      Vereist = vereist;
      Eenheid = eenheid;
      EenheidsPrijs = eenheidsPrijs;
      Hoeveelheid = hoeveelheid;
      Werkomschrijving = werkomschrijving;
      Bestektekst = bestekTekst;
      BtwType = btwType;
      KostenCategorie = kostenCategorie;
    }

    public double BerekenKosten(WoningInstantie.WoningInstantie woning, bool metBtw, IEnumerable<KostenRegelHoofdstuk> overrideHoofdstukken = null, 
                                double? subTotaal = null)
    {
      // This local hides the EenheidsPrijs property inside the method, so the formula text is read
      // through this.EenheidsPrijs.
      double EenheidsPrijs = 0;
      try
      {
        // Or maps the evaluation outcome: the first function gives 0.0, the second turns null into
        // 0.0 and an int or double result into a double.
        EenheidsPrijs = woning.Eval(this.EenheidsPrijs).Or(_ => 0.0, v => v == null ? 0.0 : (v is int ? (int)v : (double)v));
        if(Eenheid == "%")
        {
          // Without a supplied subtotal it walks all rules of all chapters in order (the override
          // list if given), stops at this rule by reference, and sums their costs recursively;
          // earlier percentage rules compute their own subtotal the same way, and if this rule is
          // not in the list every rule is summed.
          if(!subTotaal.HasValue)
            subTotaal = (overrideHoofdstukken ?? woning.Definitie.KostenHoofdstukken).SelectMany(hoofdstuk => hoofdstuk.KostenRegels)
                                                    .TakeWhile(regel => regel != this)
                                                    .Select(regel => regel.BerekenKosten(woning, metBtw, overrideHoofdstukken)).Sum();

          // No VAT factor here because the subtotal already includes VAT when metBtw is true; e.g.
          // a price of 5 on a subtotal of 2000 gives 100.
          return EenheidsPrijs * subTotaal.Value / 100.0;
        }
        else
        {
          var hoeveelheid = woning.Eval(PostProcessedHoeveelheid).Or(_ => 0.0, v => v == null ? 0.0 : (v is int ? (int)v : (double)v));
          // E.g. quantity 3, unit price 10, 21% VAT with metBtw: 3 * 10 * 121 / 100 = 36.3;
          // without VAT the factor is 100 and the result 30.
          var btwFactor = 100.0 + (metBtw ? (double)BtwType.Percentage : 0.0);
          return hoeveelheid * EenheidsPrijs * btwFactor / 100.0;
        }
      }
      catch (MissingMethodException)
      {
      }
      // Reached only when evaluation throws MissingMethodException, which makes the rule cost
      // nothing.
      return 0.0;
    }

    public bool IsToegestaan(WoningInstantie.WoningInstantie woning)
    {
      try
      {
        // An empty condition allows the rule; otherwise the condition must evaluate to the boolean
        // true, and a failed or non-boolean result disallows it.
        return string.IsNullOrEmpty(Vereist) || woning.Eval(Vereist, null, null, true).Or(_ => false, b => b is bool ? (bool) b : false);
      }
      catch (MissingMethodException)
      {
        // A MissingMethodException during evaluation allows the rule rather than dropping it.
        return true;
      }
    }

    public KostenRegel Copy(bool nieuweId)
    {
      // Fills the backing fields directly so the copy raises no change events except for Id;
      // string, VAT and category references are shared with the original.
      return new KostenRegel()
      {
        Id = nieuweId ? Guid.NewGuid() : Id,
        mNaam = Naam,
        mAfbeeldNaam = AfbeeldNaam,
        mVereist = Vereist,
        mEenheid = Eenheid,
        mEenheidsPrijs = EenheidsPrijs,
        mHoeveelheid = Hoeveelheid,
        mWerkomschrijving = Werkomschrijving,
        mBestektekst = Bestektekst,
        mBtwType = BtwType,
        mKostenCategorie = KostenCategorie
      };
    }

    /// <summary>
    /// Falls back to Naam when AfbeeldNaam is null or empty.
    /// </summary>
    public string GeefAfbeeldNaam()
    {
      if(!string.IsNullOrEmpty(AfbeeldNaam))
        return AfbeeldNaam;

      return Naam;
    }
  }
}
