/*
 * Measures durations one at a time with a stopwatch and adds each to the category named when it
 * stops, and optionally to a total. The order of calls is StartTijdMeting, then StopTijdMeting
 * with a category index or AnnuleerTijdMeting. Each category keeps a sum, minimum, maximum and
 * count, and GeefMetingOverzicht turns these into one line of text. The longest duration ever
 * stopped is kept separately, and Reset(false) does not clear it.
 */
using System;

namespace DorviNo
{
  /// Hierin wordt statisch categorisch aangegeven totaal tijdsduur gemeten.
  /// De tijdmeting kan meerdere keren in een geval plaatshebben.
  /// De min-, max- en avgTijdsduur wordt ook bijgehouden.
  public class AldeRenTijdAdminPerCategorie
  {
    /// <param name="TotaalCatNaam"> leeg wil zeggen dat er geen totaliseren plaatshebt</param>
    /// <param name="CategorieNamen"></param>
    public AldeRenTijdAdminPerCategorie(string TotaalCatNaam, params string[] CategorieNamen)
    {
      DhDbLog.LogAssert(CategorieNamen != null, "COM_TDADM_TDADM_CTR_CATNAMSNLL");
      DhDbLog.LogAssert(CategorieNamen.Length != 0, "COM_TDADM_TDADM_CTR_NOCATNAMS");
      MetingLoopt = false;
      StartTijd = DateTime.MinValue; // => onbepaald
      TijdAdmins = new AldeRenTijdAdminVan1Categorie[CategorieNamen.Length];
      for (int CategorieIndex = 0; CategorieIndex < TijdAdmins.Length; ++CategorieIndex)
      {
        DhDbLog.LogAssert(!string.IsNullOrEmpty(CategorieNamen[CategorieIndex]), "COM_TDADM_TDADM_CTR_NOCATNAM");
        TijdAdmins[CategorieIndex] = new AldeRenTijdAdminVan1Categorie(CategorieNamen[CategorieIndex]);
      }
      // A null or empty total name means no total category, and TotaalTijdAdmin stays null.
      if (!string.IsNullOrEmpty(TotaalCatNaam))
      {
        TotaalTijdAdmin = new AldeRenTijdAdminVan1Categorie(TotaalCatNaam);
      }
    }  // AldeRenTijdAdminPerCategorie(...)


    /// <summary>
    /// Langste gemeten tijdsduur als tekst.
    /// </summary>
    public string WorstCaseTijdsDuur { get { return GeefTijdsDuurStr(mWorstCaseTijdsDuur); } }


    /// <param name="ResetOokWorstCaseTijdsDuur"></param>
    public void Reset(bool ResetOokWorstCaseTijdsDuur)
    {
      MetingLoopt = false;
      StartTijd = DateTime.MinValue; // => onbepaald
      for (int CategorieIndex = 0; CategorieIndex < TijdAdmins.Length; ++CategorieIndex)
      {
        TijdAdmins[CategorieIndex].Reset();
      }
      if (TotaalTijdAdmin != null)
      {
        TotaalTijdAdmin.Reset();
      }
      if (ResetOokWorstCaseTijdsDuur)
      {
        // MinValue makes the first stopped duration always become the new worst case.
        mWorstCaseTijdsDuur = TimeSpan.MinValue;
      }
    }  // Reset()


    public void StartTijdMeting()
    {
      // Calling this again before stopping just restarts from the new moment; UtcNow keeps
      // daylight-saving shifts out of the duration.
      StartTijd = DateTime.UtcNow;
      MetingLoopt = true;
    }  // StartTijdMeting()


    /// Mbt het gestelde stopwatch principe: laatste meting mag op het rapport blijven staan of gewist zijn. We geven hier geen aanwijzigingen
    public void AnnuleerTijdMeting()
    {
      MetingLoopt = false;
      StartTijd = DateTime.MinValue; // => onbepaald
    }  // AnnuleerTijdMeting()


    /// <param name="CatIndex"></param>
    /// <exception cref="VerbodenOper_Fout"></exception>
    /// <exception cref="VerbodenArg_Exceptie"></exception>
    public string StopTijdMeting(int CatIndex)
    {
      DhDbLog.LogAssert(MetingLoopt, "COM_TDADM_TDADM_STPTDMT_METLOPT");
      DhDbLog.LogAssert(CatIndex < TijdAdmins.Length, "COM_TDADM_TDADM_STPTDMT_CATINDX");
      TimeSpan TijdsDuur = DateTime.UtcNow - StartTijd;
      TijdAdmins[CatIndex].StopTijdMeting(TijdsDuur);
      if (TotaalTijdAdmin != null)
      {
        TotaalTijdAdmin.StopTijdMeting(TijdsDuur);
      }
      MetingLoopt = false;
      StartTijd = DateTime.MinValue; // => onbepaald
      if (TijdsDuur > mWorstCaseTijdsDuur)
      {
        mWorstCaseTijdsDuur = TijdsDuur;
      }
      string TijdsDuurStr = GeefTijdsDuurStr(TijdsDuur);
      // Returns, for example, "Laden t=0.00:00:02" for a category named Laden.
      return (TijdAdmins[CatIndex].CatNaam + " t=" + TijdsDuurStr);
    }  // StopTijdMeting(CatIndex)


    /// <returns></returns>
    /// <exception cref="VerbodenOper_Fout"></exception>
    public string GeefMetingOverzicht()
    {
      DhDbLog.LogAssert(!MetingLoopt, "COM_TDADM_TDADM_GFMTOVZ_METLOPT");
      int CatsInGebruik = 0;
      string Overzicht = null;
      for (int CategorieIndex = 0; CategorieIndex < TijdAdmins.Length; ++CategorieIndex)
      {
        AldeRenTijdAdminVan1Categorie TijdAdmin = TijdAdmins[CategorieIndex];
        // Unused categories return null, which appends nothing to the overview and does not raise
        // CatsInGebruik.
        Overzicht += TijdAdmin.GeefMetingStr(ref CatsInGebruik);
      }
      // With one used category the total equals that category, so the total is shown only when at
      // least two are used.
      if (TotaalTijdAdmin != null && CatsInGebruik > 1)
      {
        Overzicht += TotaalTijdAdmin.GeefMetingStr(ref CatsInGebruik);
      }
      // With no measurements at all the result is just "|".
      Overzicht += "|";
      return Overzicht;
    }  // GeefMetingOverzicht()


    /// <param name="TijdsDuur"></param>
    /// <returns></returns>
    internal static string GeefTijdsDuurStr(TimeSpan TijdsDuur)
    {
      // The custom format drops fractions, so half a second is added first to round to the nearest
      // second: 1.6 s becomes "0.00:00:02" and 1.4 s becomes "0.00:00:01".
      return (TijdsDuur + HALVE_SECONDE).ToString(@"d\.hh\:mm\:ss");
    }  // GeefTijdsDuurStr(TimeSpan TijdsDuur)


    class AldeRenTijdAdminVan1Categorie
    {
      internal string CatNaam;
      internal TimeSpan SomTijdsDuur;
      internal TimeSpan MinTijdsDuur;
      internal TimeSpan MaxTijdsDuur;
      internal int Aantal;


      internal AldeRenTijdAdminVan1Categorie(string CatNaam)
      {
        this.CatNaam = CatNaam;
        Reset();
      }  // AldeRenTijdAdminVan1Categorie(string CatNaam)


      internal void Reset()
      {
        SomTijdsDuur = TimeSpan.Zero;
        // The extreme start values ensure the first measurement sets both minimum and maximum.
        MinTijdsDuur = TimeSpan.MaxValue;
        MaxTijdsDuur = TimeSpan.MinValue;
        Aantal = 0;
      }  // Reset()


      /// <param name="TijdsDuur"></param>
      internal void StopTijdMeting(TimeSpan TijdsDuur)
      {
        SomTijdsDuur += TijdsDuur;
        if (TijdsDuur > MaxTijdsDuur)
        {
          MaxTijdsDuur = TijdsDuur;
        }
        if (TijdsDuur < MinTijdsDuur)
        {
          MinTijdsDuur = TijdsDuur;
        }
        ++Aantal;
      }  // StopTijdMeting(TimeSpan TijdsDuur)


      /// <param name="CatsInGebruik"></param>
      /// <returns></returns>
      internal string GeefMetingStr(ref int CatsInGebruik)
      {
        if (Aantal == 0)
          return null;
        ++CatsInGebruik;
        // With one measurement, minimum, average, maximum and sum are equal, so only the sum is
        // shown.
        if (Aantal == 1)
        {
          string TijdsDuurStr = GeefTijdsDuurStr(SomTijdsDuur);
          return ("|#" + Aantal.ToString() + " " + CatNaam + " t=" + TijdsDuurStr);
        }
        else
        {
          string SomTijdsDuurStr = GeefTijdsDuurStr(SomTijdsDuur);
          string MinTijdsDuurStr = GeefTijdsDuurStr(MinTijdsDuur);
          string MaxTijdsDuurStr = GeefTijdsDuurStr(MaxTijdsDuur);
          // Adding the count before dividing by twice the count rounds the average to the nearest
          // tick, for example a sum of 7 ticks over 2 measurements gives (14 + 2) / 4 = 4.
          string AvgTijdsDuurStr = GeefTijdsDuurStr(TimeSpan.FromTicks((SomTijdsDuur.Ticks * 2
                      + Aantal) / (Aantal * 2)));
          // The output order is minimum~average~maximum~sum.
          return ("|#" + Aantal.ToString() + " " + CatNaam + " t=" + MinTijdsDuurStr + "~" + AvgTijdsDuurStr + "~" + MaxTijdsDuurStr + "~" + SomTijdsDuurStr);
        }
      }  // GeefMetingStr(ref CatsInGebruik)
    }  // class AldeRenTijdAdminVan1Categorie


    bool MetingLoopt;
    DateTime StartTijd;
    AldeRenTijdAdminVan1Categorie[] TijdAdmins;
    AldeRenTijdAdminVan1Categorie TotaalTijdAdmin; // null => geen totaal
    TimeSpan mWorstCaseTijdsDuur = TimeSpan.MinValue;


    static readonly TimeSpan HALVE_SECONDE = new TimeSpan(0, 0, 0, 0, 500);
  }  // class AldeRenTijdAdminPerCategorie
}  // namespace DorviNo
