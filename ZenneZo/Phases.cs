using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;

namespace ZenneZo
{
  public class Phases
  {

    /// <summary>
    /// Lijst van bekende fases bij SOLRADEX
    /// </summary>
    public const string cSOLRADEXSjabloon = "SOLRADEX Sjabloon";
    public const string cRenvooi = "Renvooi";
    public const string cRenvooiSlopen = "Renvooi Slopen";
    public const string cBestaand = "Bestaand";
    public const string cAangepast = "Aangepast";
    public const string cNieuw = "Nieuw";
    public const string cAsBuilt = "As Built";

    /// <summary>
    /// Haalt de aanwezige fases uit het Revit document
    /// </summary>
    /// <param name="doc">Het Revit document dat wordt geanalyseerd</param>
    /// <returns>De verzameling aanwezige fases</returns>
    public static IEnumerable<Phase> GetPhases(Document doc)
    {
      IEnumerable<Phase> fases = null;
      if (doc != null)
      {
        if (!doc.IsFamilyDocument)
        {
          FilteredElementCollector phaseCollector = new FilteredElementCollector(doc);
          phaseCollector.OfClass(typeof(Phase));
          // Returns a lazy query, so the collector is run each time it is enumerated. It gives
          // null for a null document or a family document.
          fases = phaseCollector.Cast<Phase>().Where<Phase>(phase => phase.Name.Length > 0);
        }
      }
      return fases;
    }

    /// <summary>
    /// Haalt de aanwezige fases uit het Revit document
    /// </summary>
    /// <param name="doc">Het Revit document</param>
    /// <returns>PhaseArray met alle aanwezige fases</returns>
    public static PhaseArray GetPhasesArr(Document doc)
    {
      PhaseArray phases = null;
      if (doc != null)
      {
        phases = doc.Phases;
      }
      return phases;
    }

    /// <summary>
    /// Haalt de aanwezige fases uit het Revit document
    /// </summary>
    /// <param name="doc">Het Revit document</param>
    /// <returns>List met alle aanwezige fases als String</returns>
    public static List<string> GetPhasesAsStrings(Document doc)
    {
      List<string> fases = new List<string>();
      PhaseArray phases = GetPhasesArr(doc);
      if (phases != null && phases.Size != 0)
      {
        foreach (Phase phase in phases)
        {
          fases.Add(phase.Name);
        }
      }
      return fases;
    }

    /// <summary>
    /// Geeft het aantal fases in een document
    /// </summary>
    /// <param name="doc">Het Revit document</param>
    /// <returns>Het aantal fases</returns>
    public static int GetPhasesCount(Document doc)
    {
      int count = 0;
      IEnumerable<Phase> phases = GetPhases(doc);
      if (phases != null)
      {
        count = phases.Count();
      }
      return count;
    }

    /// <summary>
    /// De status van de fase
    /// </summary>
    public enum PhaseStates { None, Renvooi, RenvooiSlopen, Bestaand, Aangepast, Nieuw, AsBuilt, User, User0 = 10, User1, User2, User3, User4, User5, User6, User7, User8, User9, Gesloopt, NIB, Smederij };

    #region NLRS specifieke routines

    private static string m_NLRS = "NLRS_";
    public static string NLRS
    {
      get { return m_NLRS; }
      set { m_NLRS = value;}
    }

    /// <summary>
    /// The checks run in order, so the first match wins. A name with both "NIEUW" and "BESTAAND"
    /// counts as Nieuw, and "RENVOOI SLOPEN" is caught before the general "SLOPEN" check can make
    /// it Aangepast.
    /// </summary>
    public static PhaseStates PhaseStatus(string PhaseName)
    {
      PhaseStates status = PhaseStates.None;
      if (!String.IsNullOrEmpty(PhaseName))
      {
        PhaseName = PhaseName.ToUpper();
        // The name is upper-cased before StartsWith, so the prefix only matches if NLRS is upper
        // case itself. The fixed 5 assumes a 5-character prefix and does not follow changes to
        // NLRS.
        if (PhaseName.StartsWith(NLRS) && PhaseName.Length > 5) PhaseName = PhaseName.Remove(0, 5);  //NLRS_ eraf halen
        if (!String.IsNullOrEmpty(PhaseName))
        {
          if (PhaseName.IndexOf("NIEUW") >= 0 || PhaseName.IndexOf("NEW CONSTRUCTION") >= 0)
          {
            status = PhaseStates.Nieuw;
          }
          else if (PhaseName.IndexOf("RENVOOI") >= 0 && PhaseName.IndexOf("SLOPEN") < 0)
          {
            status = PhaseStates.Renvooi;
          }
          else if (PhaseName.IndexOf("RENVOOI") >= 0)
          {
            status = PhaseStates.RenvooiSlopen;
          }
          else if (PhaseName.IndexOf("AANGEPAST") >= 0
                || PhaseName.IndexOf("SLOOP") >= 0
                || PhaseName.IndexOf("SLOPEN") >= 0
                || PhaseName.IndexOf("DEMOLISH") >= 0)
          {
            status = PhaseStates.Aangepast;
          }
          else if (PhaseName.IndexOf("BESTAAND") >= 0
                || PhaseName.IndexOf("EXISTING") >= 0)
          {
            status = PhaseStates.Bestaand;
          }
          else if (PhaseName.IndexOf("AS BUILT") >= 0
                || PhaseName.IndexOf("ASBUILT") >= 0
                || PhaseName.IndexOf("AS-BUILT") >= 0)
          {
            status = PhaseStates.AsBuilt;
          }
          else if (PhaseName.IndexOf("REVISIE") >= 0)
          {
            // A name containing "REVISIE" gets the same state as As Built.
            status = PhaseStates.AsBuilt;
          }
          else
          {
            // Any other non-empty name is User; the User0 to User9 values are never returned here.
            status = PhaseStates.User;
          }
        }
      }
      return status;
    }

    public static PhaseStates PhaseStatus(Document doc, ElementId phaseId)
    {
      PhaseStates status = PhaseStates.None;
      if (phaseId != null)
      {
        status = PhaseStatus(GetPhaseName(doc, phaseId));
      }
      return status;
    }

    /// <summary>
    /// Haal naam van een gegeven Phase
    /// </summary>
    /// <param name="doc">Het Revit document</param>
    /// <param name="phaseId">de ElementId van de te vinden fase</param>
    /// <param name="zonderNLRS">True zijn het unieke deel van een naam opvragen (Bijvoorbeeld NLRS_v1 -> v1)</param>
    /// <returns>De gevonden Phase naam</returns>
    public static string GetPhaseName(Document doc, ElementId phaseId, bool zonderNLRS = false)
    {
      string phaseName = string.Empty;
      if (doc != null)
      {
        if (doc.IsValidObject && phaseId != null)
        {
          if (!doc.IsFamilyDocument)
          {
            FilteredElementCollector phaseCollector = null;
            try
            {
              phaseCollector = new FilteredElementCollector(doc);
              phaseCollector.OfClass(typeof(Phase));
              IEnumerable<Phase> phases = phaseCollector.Cast<Phase>().Where<Phase>(phase => phase.Id == phaseId);
              // Gives the empty string when the id is not found.
              if (phases.Count() > 0) phaseName = phases.First<Phase>().Name;
            }
            catch
            {
              phaseCollector = null;
            }
            finally
            {
              // Als document niet valide is en we een ldt file gebruiken om de renderingen te maken dan werkt
              // de uitlezing van de fasenamen niet
              // Wordt nu uitgelezen op basis van FirstOrDefault
              if (phaseName == null && phaseCollector != null)
              {
                var phases = from phase in phaseCollector.Cast<Phase>() select phase;
                if (phases != null)
                {
                  phaseName = phases.FirstOrDefault<Phase>().Name;
                }
              }
            }
          }
        }
      }
      // Here the prefix is matched with case, unlike in PhaseStatus, so "nlrs_v1" is left as it
      // is.
      if (zonderNLRS && phaseName.StartsWith(NLRS) && phaseName.Length > NLRS.Length) phaseName = phaseName.Remove(0, NLRS.Length);  //NLRS eraf halen
      return phaseName;
    }

    /// <summary>
    /// Haal Id van een gegeven Phase
    /// </summary>
    /// <param name="phaseName">naam van de Phase</param>
    /// <param name="doc">Het Revit document van de Phase</param>
    /// <returns>De ElementId van de gevonden fase</returns>
    public static ElementId GetPhaseId(string phaseName, Document doc)
    {
      int count = 0;
      ElementId phaseId = null;
      if (doc != null)
      {
        if (doc.IsValidObject && !doc.IsFamilyDocument)
        {
          // A null phaseName throws here. The match is on substrings, so "NIEUW" also finds
          // "NLRS_Nieuw" and "Nieuw 2".
          phaseName = phaseName.ToUpper();

          FilteredElementCollector phaseCollector = new FilteredElementCollector(doc);
          phaseCollector.OfClass(typeof(Phase));
          try
          {
            IEnumerable<Phase> phases = phaseCollector.Cast<Phase>().Where<Phase>(phase => phase.Name.ToUpper().IndexOf(phaseName) >= 0);
            count = phases.Count();
            if (count > 0) phaseId = phases.First<Phase>().Id;
            if (count > 1)
            {
              // With several matches, the shortest name is picked over the first one. An exact
              // match, with or without the NLRS prefix, then overrides both. The NLRS + phaseName
              // check only matches when NLRS is upper case.
              int MinCharForFirdtAndLast = phases.First<Phase>().Name.Length;
              foreach (Phase phase in phases)
              {
                if (phase.Name.Length < MinCharForFirdtAndLast) phaseId = phase.Id;
              }
              foreach (Phase phase in phases)
              {
                if (phase.Name.ToUpper() == phaseName || phase.Name.ToUpper() == NLRS + phaseName)
                {
                  phaseId = phase.Id;
                  break;
                }
              }
            }
          }
          finally
          {
            // Als document niet valide is en we een ldt file gebruiken om de renderingen te maken dan werkt
            // de uitlezing van de fasenamen niet
            // Wordt nu uitgelezen op basis van FirstOrDefault
            if (phaseId == null)
            {
              if (phaseCollector != null)
              {
                var phases = from phase in phaseCollector.Cast<Phase>() select phase;
                if (phases != null)
                {
                  if (count > 1)
                  {
                    // This fallback runs only when no name matched. Since count is then 0, the
                    // BESTAAND branch can't run; only the NIEUW case takes the last phase in
                    // collector order.
                    if (phaseName == "BESTAAND" || phaseName == NLRS + "BESTAAND")
                    {
                      phaseId = phases.FirstOrDefault<Phase>().Id;
                    }
                  }
                  if (phaseName == "NIEUW" || phaseName == NLRS + "NIEUW")
                  {
                    phaseId = phases.LastOrDefault<Phase>().Id;
                  }
                }
              }
            }
          }
        }
      }
      return phaseId;
    }

    /// <summary>
    /// Geeft aan of de minimale set NLRS fases aanwezig is.
    /// </summary>
    /// <returns>true als de fases aanwezig zijn</returns>
    public static bool SOLRADEXStandaardFasesBeschikbaar(Document doc)
    {
      bool bResult = false;
      if (doc != null && doc.IsValidObject)
      {
        ElementId PhaseBestaand = GetPhaseId(cBestaand, doc);
        ElementId PhaseAangepast = GetPhaseId(cAangepast, doc);
        ElementId PhaseNieuw = GetPhaseId(cNieuw, doc);
        // True as soon as one of the three phases is found with exactly that name, ignoring case;
        // the names of the other phases don't matter.
        if (PhaseBestaand != null || PhaseAangepast != null || PhaseNieuw != null)
        {
          if (PhaseBestaand != null && GetPhaseName(doc, PhaseBestaand).Equals(cBestaand,StringComparison.CurrentCultureIgnoreCase))
          {
            bResult = true;
          }
          if (PhaseAangepast != null && GetPhaseName(doc, PhaseAangepast).Equals(cAangepast, StringComparison.CurrentCultureIgnoreCase))
          {
            bResult = true;
          }
          if (PhaseNieuw != null && GetPhaseName(doc, PhaseNieuw).Equals(cNieuw, StringComparison.CurrentCultureIgnoreCase))
          {
            bResult = true;
          }
        }
      }
      return bResult;
    }
    /// <summary>
    /// Geeft aan of de gegeven fase voorkomt in het document
    /// </summary>
    /// <param name="phaseName">naam van de Phase</param>
    /// <param name="doc">Het Revit document</param>
    /// <returns>True als de fase aanwezig is</returns>
    public static bool PhaseBeschikbaar(string phaseName, Document doc)
    {
      if (doc != null)
      {
        if (!doc.IsFamilyDocument)
        {
          phaseName = phaseName.ToUpper();

          FilteredElementCollector phaseCollector = new FilteredElementCollector(doc);
          phaseCollector.OfClass(typeof(Phase));
          IEnumerable<Phase> phases = phaseCollector.Cast<Phase>().Where<Phase>(phase => phase.Name.ToUpper().IndexOf(phaseName) >= 0);
          return (phases.Count() > 0);
        }
      }
      return false;
    }
    #endregion

    /// <summary>
    /// Haalt de '4de' karakter uit de naam van de fase
    /// </summary>
    /// <param name="phaseid">Opgegeven fase</param>
    /// <param name="doc">Het revit document</param>
    /// <returns>De SOLRADEX fase extensie</returns>
    public static char ExtractFaseCode(ElementId phaseid, Document doc)
    {
      // De extensie tabel
      string extensions = "cdefghijklmopquvwxyz123456789 ";
      // De extensie
      char extension = extensions[0];
      // Extractie van extensie
      if (phaseid != null)
      {
        int i = 0;
        ElementId phaseid_existing = GetPhaseId(cBestaand, doc);
        ElementId phaseid_demolish = GetPhaseId(cAangepast, doc);
        ElementId phaseid_new = GetPhaseId(cNieuw, doc);
        if (doc != null)
        {
          if (doc.IsValidObject && !doc.IsFamilyDocument)
          {
            FilteredElementCollector phaseCollector = new FilteredElementCollector(doc);
            phaseCollector.OfClass(typeof(Phase));
            if (phaseCollector != null && phaseCollector.Count<Element>() > 0)
            {
              foreach (Phase phase in phaseCollector)
              {
                // The code is the phase's position in collector order, not counting Bestaand,
                // Aangepast and Nieuw. E.g. with the order Bestaand, X, Y, phase Y gets index 1,
                // which is 'd'. If the id is not found, the default 'c' is kept.
                if (phase.Id == phaseid)
                {
                  // More than 29 counted phases before the target would index past the table and
                  // throw.
                  extension = extensions[i];
                  break;
                }
                if (phase.Id != phaseid_existing
                && phase.Id != phaseid_demolish
                && phase.Id != phaseid_new) i++;
              }
            }
          }
        }
      }
      else
      {
        // De fase board_niet_gevonden krijgt standaard de extensie spatie toegevoegd
        extension = extensions[extensions.Length - 1];
      }
      return extension;
    }
    /// <summary>
    /// Maak een string die van het opgegegeven karakter de extensie voor SOLRADEX gebruik dmv de '(' haakjes
    /// </summary>
    /// <param name="code">De fasecode</param>
    /// <returns>De extensie</returns>
    public static string SectionPhaseExt(string code)
    {
      string sectionExt = string.Empty;
      if (!string.IsNullOrEmpty(code))
      {
        sectionExt = "(" + code + ")";
      }
      return sectionExt;
    }
    /// <summary>
    /// Maakt de SOLRADEX sectie fase extensie van de opgegeven FaseId
    /// </summary>
    /// <param name="phaseid">De fase</param>
    /// <returns>De SOLRADEX extensie</returns>
    public static string SectionUserPhaseExtension(ElementId phaseid, Document doc)
    {
      return SectionPhaseExt(ExtractFaseCode(phaseid, doc).ToString());
    }

    /// <summary>
    /// Geef de SOLRADEX sectie Fase extensie dmv een gegeven fase naam
    /// NLRS_Bestaand -> (b)
    /// NLRS_Aangepast -> (a)
    /// NLRS_Nieuw -> (n)
    /// NLRS_Renvooi -> (r)
    /// NLRS_Renvooi Slopen -> (s)
    /// NLRS_As built -> (t)
    /// Revisie -> (v)
    /// </summary>
    /// <param name="PhaseName">de fase waarvan de extensie gevorderd wordt</param>
    /// <returns>De SOLRADEX fase extensie string</returns>
    public static string SectionPhaseExtension(string PhaseName)
    {
      string code = string.Empty;
      if (string.IsNullOrEmpty(PhaseName)) return code;
      // The checks run in order, so a name with both words gives the code of the first: "Bestaand
      // nieuw" gives (b). "Renvooi Slopen" contains "Renvooi", so it is excluded from (r) by the
      // second condition.
      if (PhaseName.IndexOf(Phases.cBestaand, StringComparison.CurrentCultureIgnoreCase) >= 0)
      {
        code = SectionPhaseExt("b");
      }
      else if (PhaseName.IndexOf(Phases.cNieuw, StringComparison.CurrentCultureIgnoreCase) >= 0)
      {
        code = SectionPhaseExt("n");
      }
      else if (PhaseName.IndexOf(Phases.cAangepast, StringComparison.CurrentCultureIgnoreCase) >= 0)
      {
        code = SectionPhaseExt("a");
      }
      else if (PhaseName.IndexOf(Phases.cRenvooi, StringComparison.CurrentCultureIgnoreCase) >= 0
            && PhaseName.IndexOf(Phases.cRenvooiSlopen, StringComparison.CurrentCultureIgnoreCase) < 0)
      {
        code = SectionPhaseExt("r");
      }
      else if (PhaseName.IndexOf(Phases.cRenvooiSlopen, StringComparison.CurrentCultureIgnoreCase) >= 0)
      {
        code = SectionPhaseExt("s");
      }
      else if (PhaseName.IndexOf(Phases.cAsBuilt, StringComparison.CurrentCultureIgnoreCase) >= 0)
      {
        code = SectionPhaseExt("t");
      }
      else if (PhaseName.IndexOf("Revisie", StringComparison.CurrentCultureIgnoreCase) >= 0)
      {
        code = SectionPhaseExt("v");
      }
      // A name that matches none of the checks gives an empty string, not a code.
      return code;
    }
  }
}
