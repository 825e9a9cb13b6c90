/*
 * Deletes building objects in bulk, one object type at a time, and reports progress and log lines
 * through a reporting interface supplied by the caller. Each entry point builds a per-object
 * delete command from an object filter and a sub-object-type filter. It passes that command to
 * ConverteerAlleBouwObjecten. That method collects the objects of every matching type, sets the
 * progress total, runs the command type by type in reverse order, may run a big cleanup after a
 * type, and saves once at the end. The knijp dictionary an entry point creates is shared by the
 * object lookup and the delete command.
 */
namespace JalviRix.ObjectenLaag
{
  using JalviRix.BouwModel;
  using DhObject;
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using System.Text;

  public class BeheerDiensten : DienstenBasis
  {
    /// <summary>
    /// Log severity. BeheerReporting turns it into a single flag that is true only for Normaal, so
    /// Waarschuwing and Error reach its logger the same way.
    /// </summary>
    public enum RapportageNiveau
    {
      Normaal,
      Waarschuwing,
      Error
    }

    /// <summary>
    /// Progress and log sink used by every routine here: first a total, then increments as objects
    /// are processed, plus log lines made of a tag, an object name and an explanation.
    /// </summary>
    public interface BeheerResultaat
    {
      void ZetTotaalAantal(int aantal);
      void AantalVerwerkt(int aantal);
      void Log(RapportageNiveau niveau, string tag, string objectNaam, string uitleg);
    }

    #region Semigeneriek veel hergevuld
    /// <summary>
    /// Runs the command on each object of one type. ItemDiensten.ZetItems is called on each object
    /// before the command sees it, and each object then advances progress by one.
    /// </summary>
    private static bool Converteer(BeheerResultaatHelper reporting, BouwObjectType bot, List<BouwObject> objecten, Func<BouwObject, bool> ConversieCommando)
    {
      bool ConversieGebeurd = false;
      foreach (BouwObject bouwobject in objecten)
      {
        ItemDiensten.ZetItems(bouwobject);

        if (ConversieCommando(bouwobject))
        {
          ConversieGebeurd = true;
        }

        reporting.AantalVerwerkt(1);
        ConversieGebeurd = true;
      }

      return ConversieGebeurd;
    }

    private static void PostLog(Action<string> Log, StringBuilder builder)
    {
      Log(builder.ToString());
    }

    private static List<BouwObjectType> GeefBouwObjectTypen()
    {
      return BouwObjectType.GeefAllemaal();
    }

    /// <summary>
    /// Works in two phases. It first collects the objects of every type that passes botFilter and
    /// reports the total, so the progress maximum is known before any deletion starts. It then runs
    /// the command type by type and saves the document once at the end.
    /// </summary>
    private static void ConverteerAlleBouwObjecten(BeheerResultaatHelper reporting, bool reverse, Dictionary<Guid, List<BouwObject>> alleKnijpersDict,
                                       Func<BouwObject, bool> ConversieCommando, Func<BouwObjectType, bool> botFilter)
    {
      // lijsten and bots are filled together, so every type in bots has a list in lijsten and the
      // lookup further down cannot miss.
      Dictionary<BouwObjectType, List<BouwObject>> lijsten = new Dictionary<BouwObjectType, List<BouwObject>>();
      List<BouwObjectType> bots = new List<BouwObjectType>();
      int totaalAantal = 0;
      foreach (BouwObjectType bot in GeefBouwObjectTypen())
      {
        if (botFilter(bot))
        {
          reporting.Log(RapportageNiveau.Normaal, "Bepalen", bot.Naam, "");
          List<BouwObject> objecten = BouwObjectDiensten.GeefBouwObjectenMetKnijpfilterDict(bot, alleKnijpersDict);
          totaalAantal += objecten.Count;
          lijsten.Add(bot, objecten);
          bots.Add(bot);
        }
      }
      // Processes types in the reverse of GeefAllemaal's order. For example, the types A, B, C are
      // handled as C, B, A. Every entry point here passes true.
      if (reverse == true)
      {
        bots.Reverse();
      }

      reporting.ZetTotaalAantal(totaalAantal);

      reporting.LogInfo("ConversieGestart", "", "");

      foreach (BouwObjectType bot in bots)
      {
        reporting.LogInfo("ConversieVoorBOT", bot.Naam, "");

        // An exception while handling one type is logged as an error together with the type name,
        // and the loop carries on with the next type. That type's cleanup step is then skipped.
        try
        {
          if (Converteer(reporting, bot, lijsten[bot], ConversieCommando))
          {
            // The cleanup counts are written into the log line that follows.
            DocumentDiensten.GroteSchoonmaak(out int aantalWeg, out int aantalBestandenOpgeruimt,
                out double verschil, true, false);
            reporting.LogInfo("Grote schoonmaak", "", aantalWeg + " verwijderd,  bestanden=" + aantalBestandenOpgeruimt + ", verschil=" + verschil);
          }
        }
        catch (Exception ex)
        {
          reporting.LogError("Exceptie in converteer", "bot=" + bot.Naam + ", exceptie=" + ex.ToString(), "");
        }
      }

      reporting.LogInfo("ConversieBeeindigd", "", "");

      // Each message from the save step is forwarded as an info line tagged OPSLAAN. The save runs
      // after the loop whether or not any type failed.
      Action<string> Opgeslagen = (s) => { reporting.LogInfo("OPSLAAN", "", s); };
      DocumentDiensten.Opslaan(() => true, Opgeslagen);
    }
    #endregion
    
    /// <summary>
    /// Wraps three delegates into a reporting object: a text logger (tag, object name, explanation,
    /// a flag that is true for normal level), a setter for the progress maximum and a progress
    /// update.
    /// </summary>
    internal static BeheerResultaat MaakReportingObject(Action<string, string, string, bool> TekstLog,
     Action<int> ZetMaxVoortgang, Action<int> UpdateVoortgang)
    {
      return BeheerReporting.MaakReporting(TekstLog, ZetMaxVoortgang, UpdateVoortgang);
    }

    

    
    #region Semigeneriek, verwijderen
    /// <summary>
    /// Adapts the (string, string, bool) trace callback of VerwijderBouwObjectBeheer into log
    /// lines. True becomes an info line and false becomes an error line, and the object's name is
    /// always passed as the explanation.
    /// </summary>
    private static Action<string, string, bool> TraceerNaarReportingActie(BeheerResultaatHelper reporting, BouwObject bouwobject)
    {
      return (s1, s2, b1) =>
      {
        if (b1)
          reporting.LogInfo(s1, s2, bouwobject.Naam);
        else
          reporting.LogError(s1, s2, bouwobject.Naam);
      };
    }

    /// <summary>
    /// Builds the per-object command. Objects that pass doeBouwObject are deleted through
    /// VerwijderBouwObjectBeheer, which receives the DOT filter, the aggressive flag, the shared
    /// knijp dictionary and ontkoppelbedrijf. The command returns true only when a deletion was
    /// started, and it reports one processed object for every object it sees.
    /// </summary>
    private static Func<BouwObject, bool> VerwijderType(BeheerResultaatHelper reporting, Func<BouwObject, bool> doeBouwObject, Func<DeelObjectType, bool> verwijderDOT,
                                                               bool aggressief, Dictionary<Guid, List<BouwObject>> knijpDictionary, bool ontkoppelbedrijf)
    {

      return (bouwobject) =>
      {
        bool gedaan = false;
        if (doeBouwObject(bouwobject))
        {
          BouwObjectDiensten.VerwijderBouwObjectBeheer(bouwobject, TraceerNaarReportingActie(reporting, bouwobject),
                                                    verwijderDOT, aggressief, false, knijpDictionary, ontkoppelbedrijf);
          gedaan = true;
        }
        reporting.AantalVerwerkt(1);
        return gedaan;
      };
    }

    private static BeheerResultaatHelper MaakHelper(BeheerResultaat reporting)
    {
      return BeheerResultaatHelper.Maak(reporting);
    }
    
    /// <summary>
    /// Shared random source used by GeefVerwijderHelft.
    /// </summary>
    private static Random ms_Random = new Random();
    #endregion


    /// <summary>
    /// Adds a shortcut per severity level on top of any BeheerResultaat. Every call is forwarded
    /// unchanged to m_Resultaat, which can be set only through Maak.
    /// </summary>
    public class BeheerResultaatHelper : BeheerResultaat
    {
      private BeheerResultaat m_Resultaat;
      public static BeheerResultaatHelper Maak(BeheerResultaat resultaat)
      {
        return new BeheerResultaatHelper() { m_Resultaat = resultaat };
      }

      public void LogInfo(string tag, string objectNaam, string uitleg)
      {
        m_Resultaat.Log(RapportageNiveau.Normaal, tag, objectNaam, uitleg);
      }
      public void LogError(string tag, string objectNaam, string uitleg)
      {
        m_Resultaat.Log(RapportageNiveau.Error, tag, objectNaam, uitleg);
      }
      public void LogWaarschwuing(string tag, string objectNaam, string uitleg)
      {
        m_Resultaat.Log(RapportageNiveau.Waarschuwing, tag, objectNaam, uitleg);
      }

      #region BeheerResultaat Members

      public void ZetTotaalAantal(int aantal)
      {
        m_Resultaat.ZetTotaalAantal(aantal);
      }

      public void AantalVerwerkt(int aantal)
      {
        m_Resultaat.AantalVerwerkt(aantal);
      }

      public void Log(RapportageNiveau niveau, string tag, string objectNaam, string uitleg)
      {
        m_Resultaat.Log(niveau, tag, objectNaam, uitleg);
      }

      #endregion
    }

    /// <summary>
    /// Turns three delegates into a BeheerResultaat. The private constructor means instances come
    /// only from MaakReporting. Its interface members are explicit, so they can be reached only
    /// through a BeheerResultaat reference.
    /// </summary>
    public class BeheerReporting : BeheerResultaat
    {
      public Action<string, string, string, bool> Logger;

      private BeheerReporting() { }
      public static BeheerResultaat MaakReporting(Action<string, string, string, bool> TekstLog,
     Action<int> ZetMaxVoortgang, Action<int> UpdateVoortgang)
      {
        return new BeheerReporting()
        {
          Logger = TekstLog,
          ZetMaxVoortgang = ZetMaxVoortgang,
          UpdateVoortgang = UpdateVoortgang
        };
      }

      public Action<int> ZetMaxVoortgang { get; set; }
      public Action<int> UpdateVoortgang { get; set; }

      void BeheerResultaat.ZetTotaalAantal(int aantal)
      {
        ZetMaxVoortgang(aantal);
      }

      void BeheerResultaat.AantalVerwerkt(int aantal)
      {
        UpdateVoortgang(aantal);
      }

      void BeheerResultaat.Log(RapportageNiveau niveau, string veld1, string veld2, string uitleg)
      {
        Logger(veld1, veld2, uitleg, niveau == RapportageNiveau.Normaal);
      }
    }

    #region Generiek gevuld
    /// <summary>
    /// Deletes objects of every type whose Populariteit is at or above the threshold. For example,
    /// a threshold of 5 deletes objects with popularity 5, 6 and higher. It uses the
    /// kenmerk-or-groepskenmerk DOT filter, runs non-aggressive and sets ontkoppelbedrijf to true.
    /// </summary>
    internal static void VerwijderAlleBouwObjectenBovenPopulariteit(BeheerResultaat reportingInterface,  int populariteit)
    {
      Dictionary<Guid, List<BouwObject>> knijpDictionary = new Dictionary<Guid, List<BouwObject>>();
      BeheerResultaatHelper reporting = MaakHelper(reportingInterface);
      ConverteerAlleBouwObjecten(reporting, true, knijpDictionary,
                VerwijderType(reporting, GeefVerwijderPop(populariteit), GeefDOTKenmerkEnGroepsKenmerk(), false, knijpDictionary, true), (b) => true);
    }
    #endregion

    #region Genuanceerd gevuld
    /// <summary>
    /// Runs five delete passes one after another. Each pass is a full collect, delete and save
    /// cycle for a single object type. The second Onderdeel pass uses a random half selection and
    /// sets verwijderOokBedrijfOpbouw.
    /// </summary>
    internal static void VerkleinDatabase(BeheerResultaat reporting)
    {

      BeheerResultaatHelper hReporting = MaakHelper(reporting);

      // bedrijven die worden verwijderd zijn alle bedrijven behalve "abstract"
      VerkleinDatabaseVerwijderBOT("Bedrijf/Instantie", hReporting, GeefVerwijderBijnaAlleBedrijven(), GeefDOT("Naam"), false, false);
      VerkleinDatabaseVerwijderBOT("Bouwdeel", hReporting, GeefVerwijderAlles(), GeefDOTKenmerk(), false, false);
      VerkleinDatabaseVerwijderBOT("Onderdeel", hReporting, GeefVerwijderAlles(), GeefDOTKenmerk(), false, false);
      VerkleinDatabaseVerwijderBOT("Onderdeel", hReporting, GeefVerwijderHelft(), GeefDOTKenmerk(), false, true);
      VerkleinDatabaseVerwijderBOT("Materiaal", hReporting, GeefVerwijderAlles(), GeefDOTKenmerk(), false, false);
    }

    /// <summary>
    /// Selects an object for deletion unless its name is "abstract" or "fabrikant abstract",
    /// compared case-insensitively under the current culture. For example, "Abstract" is kept.
    /// </summary>
    internal static Func<BouwObject, bool> GeefVerwijderBijnaAlleBedrijven()
    {
      return bo => (bo.Naam.Equals("abstract", StringComparison.CurrentCultureIgnoreCase) == false &&
          bo.Naam.Equals("fabrikant abstract", StringComparison.CurrentCultureIgnoreCase) == false);
    }

    internal static Func<BouwObject, bool> GeefVerwijderAlles()
    {
      return (bo) => true;
    }

    /// <summary>
    /// Each call is an independent coin flip, so roughly half the objects are chosen, and a second
    /// run chooses a different set.
    /// </summary>
    internal static Func<BouwObject, bool> GeefVerwijderHelft()
    {
      return bo => ms_Random.Next() % 2 == 0;
    }

    internal static Func<BouwObject, bool> GeefVerwijderPop(int populariteit)
    {
      // The comparison is inclusive: an object whose popularity equals the threshold is deleted.
      return bo => bo.Populariteit >= populariteit;
    }

    internal static Func<DeelObjectType, bool> GeefDOTKenmerk()
    {
      return dot => dot.IsKenmerk;
    }

    internal static Func<DeelObjectType, bool> GeefDOTKenmerkEnGroepsKenmerk()
    {
      return dot => dot.IsKenmerk || dot.IsGroepsKenmerk;
    }

    internal static Func<DeelObjectType, bool> GeefDOT(string dotnaam)
    {
      string naam = dotnaam;
      // Uses string ==, which is an ordinal, case-sensitive match, so "naam" does not match
      // "Naam".
      return dot => dot.Naam == naam;
    }

    internal static Func<DeelObjectType, bool> GeefDOTGeen()
    {
      return dot => false;
    }


    /// <summary>
    /// Limits the pass to types whose Naam equals botNaam exactly. Each call creates a new knijp
    /// dictionary, so separate passes never share one.
    /// </summary>
    private static void VerkleinDatabaseVerwijderBOT(string botNaam, BeheerResultaatHelper reporting,
      Func<BouwObject, bool> filter, Func<DeelObjectType, bool> filterDOT,
      bool aggresief, bool verwijderOokBedrijfOpbouw)
    {
      Dictionary<Guid, List<BouwObject>> knijpDictionary = new Dictionary<Guid, List<BouwObject>>();
      ConverteerAlleBouwObjecten(reporting, true, knijpDictionary, VerwijderType(reporting,
        filter, filterDOT, aggresief, knijpDictionary, verwijderOokBedrijfOpbouw), (b) => b.Naam == botNaam);
    }

    #endregion
  }
}
