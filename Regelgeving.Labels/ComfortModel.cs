/*
 * Grades a building's comfort from answers to label questions, giving letter labels A to F.
 * Answers live in two places: per room in RuimteAntwoorden, and for the whole building in the
 * inherited Antwoorden. For each question the room answers win, and the building answer is used
 * only when no room answered that question. ComfortAnalyse's question, answer and point tables
 * give each category both its points and a matching minimum–maximum range, and six equal steps of
 * that range turn the points into a label. GeefLabel averages the category labels by weight,
 * GeefGebruiksLabel grades total points on fixed bands, and Minimumeisen caps the label a single
 * answer allows. Nothing is cached, so every label, score and debug text is recomputed from the
 * current dictionaries on each call.
 */
using Common.Logging.Simple;
using DhObject;
using Regelgeving.NEN2057;
using Regelgeving.Rapportage;
using Regelgeving.Spui;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace Regelgeving.Labels
{
  [DataContract]
  public class ComfortModel : LabelModel
  {
    /// <summary>
    /// Room answer sets keyed by room name. The DhInstantie overload of ZetRuimteAntwoord
    /// lowercases the name before using it as a key; ZetRuimteAntwoorden uses the name exactly as
    /// passed. The class carries [DataContract] but this field has no [DataMember], so
    /// DataContractSerializer leaves it out.
    /// </summary>
    public Dictionary<string, LabelRuimteAntwoorden> RuimteAntwoorden;

    #region Constructie

    /// <summary>
    /// Both dictionaries start empty rather than null, so the lookups and the loops over Values and
    /// Keys below run without null checks on a fresh model.
    /// </summary>
    public ComfortModel()
    {
      Antwoorden = new Dictionary<LabelVraag, LabelAntwoord>();
      RuimteAntwoorden = new Dictionary<string, LabelRuimteAntwoorden>();
    }

    #endregion

    #region Minimumeisen

    /// <summary>
    /// Looks up the building-wide answer by question type rather than by LabelVraag instance. It
    /// returns null when no key has that type. Callers such as BepaalCategoriePunten treat null as
    /// "no building answer".
    /// </summary>
    public LabelAntwoord GeefAntwoord(LabelVraagType vraagType)
    {
      // If several LabelVraag keys share the same VraagType, the first one in dictionary
      // enumeration order is used and the others are ignored.
      LabelVraag vraag = Antwoorden.Keys.FirstOrDefault(v => v.VraagType == vraagType);
      if (vraag == null)
      {
        return null;
      }

      return Antwoorden[vraag];
    }

    /// <summary>
    /// Per label letter, maps a question type to the answers that meet that letter's requirement
    /// for the question. A letter need not list every question: "D" only lists the wall and roof
    /// heating insulation. GeefMaximaleLabel reads this table in key order. It is a public static
    /// field, so changes made to it at runtime affect every ComfortModel.
    /// </summary>
    public static Dictionary<string, Dictionary<LabelVraagType, LabelAntwoordType[]>> Minimumeisen = new Dictionary<string, Dictionary<LabelVraagType, LabelAntwoordType[]>>()
    {
      {
        "F",
        new Dictionary<LabelVraagType, LabelAntwoordType[]>()
        {
          {
            LabelVraagType.VerwarmingOpwekkerType, new LabelAntwoordType[]
            {
              LabelAntwoordType.VerwarmingOpwekkerGaskachel,
              LabelAntwoordType.VerwarmingOpwekkerVR,
              LabelAntwoordType.VerwarmingOpwekkerCRofMoederhaard,
            }
          },
          {
            LabelVraagType.VerwarmingIsolatieGevel, new LabelAntwoordType[]
            {
              LabelAntwoordType.IsolatieNietAanwezigGeenSpouw,
            }
          },
          {
            LabelVraagType.TochtIsolatieGevel, new LabelAntwoordType[]
            {
              LabelAntwoordType.IsolatieNietAanwezigGeenSpouw,
            }
          },
        }
      },
      {
        "E",
        new Dictionary<LabelVraagType, LabelAntwoordType[]>()
        {
          {
            LabelVraagType.VerwarmingOpwekkerType, new LabelAntwoordType[]
            {
              LabelAntwoordType.VerwarmingOpwekkerHR100,
              LabelAntwoordType.VerwarmingOpwekkerHR104,
             }
          },
          {
            LabelVraagType.VerwarmingIsolatieGevel, new LabelAntwoordType[]
            {
              LabelAntwoordType.IsolatieNietAanwezigWelSpouw,
            }
          },
          {
            LabelVraagType.TochtIsolatieGevel, new LabelAntwoordType[]
            {
              LabelAntwoordType.IsolatieNietAanwezigWelSpouw,
            }
          },
        }
      },
      {
        "D",
        new Dictionary<LabelVraagType, LabelAntwoordType[]>()
        {
          {
            LabelVraagType.VerwarmingIsolatieGevel, new LabelAntwoordType[]
            {
              LabelAntwoordType.IsolatiePeriode2010_heden,
              LabelAntwoordType.IsolatiePeriode2000_2010,
              LabelAntwoordType.IsolatiePeriode1990_2000,
              LabelAntwoordType.IsolatiePeriode1980_1990,
            }
          },
          {
            LabelVraagType.VerwarmingIsolatieDak, new LabelAntwoordType[]
            {
              LabelAntwoordType.IsolatiePeriode2010_heden,
              LabelAntwoordType.IsolatiePeriode2000_2010,
              LabelAntwoordType.IsolatiePeriode1990_2000,
              LabelAntwoordType.IsolatiePeriode1980_1990,
            }
          },
        }
      },
      {
        "C",
        new Dictionary<LabelVraagType, LabelAntwoordType[]>()
        {
          {
            LabelVraagType.VerwarmingOpwekkerType, new LabelAntwoordType[]
            {
              LabelAntwoordType.VerwarmingOpwekkerElektrisch,
              LabelAntwoordType.VerwarmingOpwekkerHR107,
              LabelAntwoordType.VerwarmingOpwekkerWarmtepomp,
              LabelAntwoordType.VerwarmingOpwekkerExterneWarmtelevering,
            }
          },
          {
            LabelVraagType.VerwarmingIsolatieVloer, new LabelAntwoordType[]
            {
              LabelAntwoordType.IsolatiePeriode2010_heden,
              LabelAntwoordType.IsolatiePeriode2000_2010,
              LabelAntwoordType.IsolatiePeriode1990_2000,
              LabelAntwoordType.IsolatiePeriode1980_1990,
              LabelAntwoordType.IsolatieNietAanwezig,
            }
          },
          {
            LabelVraagType.TochtIsolatieGevel, new LabelAntwoordType[]
            {
              LabelAntwoordType.IsolatiePeriode2000_2010,
              LabelAntwoordType.IsolatiePeriode1990_2000,
              LabelAntwoordType.IsolatiePeriode1980_1990,
            }
          },
        }
      },
      {
        "B",
        new Dictionary<LabelVraagType, LabelAntwoordType[]>()
        {
          {
            LabelVraagType.TochtIsolatieGevel, new LabelAntwoordType[]
            {
              LabelAntwoordType.IsolatiePeriode2000_2010,
              LabelAntwoordType.IsolatiePeriode1990_2000,
              LabelAntwoordType.IsolatiePeriode1980_1990,
            }
          },
        }
      },
      {
        "A",
        new Dictionary<LabelVraagType, LabelAntwoordType[]>()
        {
          {
            LabelVraagType.VerwarmingIsolatieGevel, new LabelAntwoordType[]
            {
              LabelAntwoordType.IsolatieNieuwbouw,
            }
          },
          {
            LabelVraagType.TochtIsolatieGevel, new LabelAntwoordType[]
            {
              LabelAntwoordType.IsolatieNieuwbouw,
              LabelAntwoordType.IsolatiePeriode2010_heden,
            }
          },
          {
            LabelVraagType.VerwarmingIsolatieVloer, new LabelAntwoordType[]
            {
              LabelAntwoordType.IsolatieNieuwbouw,
            }
          },
          {
            LabelVraagType.VerwarmingIsolatieDak, new LabelAntwoordType[]
            {
              LabelAntwoordType.IsolatieNieuwbouw,
            }
          },
          {
            LabelVraagType.TochtIsolatieDak, new LabelAntwoordType[]
            {
              LabelAntwoordType.IsolatieNieuwbouw,
              LabelAntwoordType.IsolatiePeriode2010_heden,
            }
          },
        }
      },
    };

    /// <summary>
    /// Walks the letters from "A" to "F". Each letter that lists vraagType but not the answer
    /// pushes the cap to the letter after it. The first letter that does list the answer stops the
    /// walk and returns the cap reached so far. Example: TochtIsolatieGevel with
    /// IsolatiePeriode1990_2000 is missing from "A", so the cap becomes "B". It is listed under
    /// "B", so the result is "B".
    /// </summary>
    public static string GeefMaximaleLabel(LabelVraagType vraagType, LabelAntwoordType antwoordType)
    {
      // A question type that no letter lists keeps this starting value, so it never lowers the
      // cap.
      string maxLabel = "A";
      // Sorting by key makes the walk run A, B, C, D, E, F no matter how the dictionary
      // enumerates. The later letters depend on the caps already set by the earlier ones.
      foreach (KeyValuePair<string, Dictionary<LabelVraagType, LabelAntwoordType[]>> comfortMinimumEis in Minimumeisen.OrderBy(eis => eis.Key))
      {
        if (comfortMinimumEis.Value.ContainsKey(vraagType))
        {
          if (!comfortMinimumEis.Value[vraagType].Contains(antwoordType))
          {
            // Builds the next letter from the key's single character, for example "C" becomes "D".
            // Example: VerwarmingOpwekkerType with VerwarmingOpwekkerHR104 is missing from "C", so
            // the cap becomes "D". "D" has no entry for the question, and "E" lists the answer, so
            // the result is "D".
            maxLabel = new string((char)(comfortMinimumEis.Key[0] + 1), 1);
          }
          else
          {
            // The answer meets this letter's requirement, so the cap from earlier letters stands.
            // Letters further down are not checked.
            return maxLabel;
          }
        }
      }

      // Reached when no listing letter contains the answer. If "F" lists the question and the
      // answer is missing there too, the step above yields "G". Example: a VerwarmingOpwekkerType
      // answer that appears in none of the C, E and F lists ends here as "G".
      return maxLabel;
    }

    #endregion

    #region Categorieen

    /// <summary>
    /// Turns a category's points into a letter. The category's possible range is split into six
    /// equal steps above the minimum, and BepaalLabel then picks the letter from that grid.
    /// </summary>
    public string BepaalCategorieLabel(ComfortCategorie Categorie)
    {
      int minScore;
      int maxScore;
      BepaalMinMaxScoreCategorie(Categorie, out minScore, out maxScore);
      // Both operands are int, so the quotient is truncated before it is widened to double.
      // Example: minScore 0 and maxScore 50 give a step of 8, not 8.33. Any range narrower than 6
      // points gives a step of 0.
      double Stapgrootte = (maxScore - minScore) / 6; //  er zijn 6 stapgroottes en de hoogste score komt uit op grens 6
      int Punten = this.BepaalCategoriePunten(Categorie);
      return BepaalLabel(minScore, Stapgrootte, Punten);
    }

    /// <summary>
    /// The top threshold is Ondergrens plus five steps, so reaching the maximum is not needed for
    /// an "A". Example: Ondergrens 0, step 10 and 45 points: 45 is below 50 but at least 40, so the
    /// result is "B". Anything below 10 points stays "F". With a step of 0, any points at or above
    /// Ondergrens give "A".
    /// </summary>
    private string BepaalLabel(double Ondergrens, double Stapgrootte, double Punten)
    {
      string waarde = "F";
      if (Punten >= Ondergrens + 5 * Stapgrootte)
      {
        waarde = "A";
      }
      else if (Punten >= Ondergrens + 4 * Stapgrootte)
      {
        waarde = "B";
      }
      else if (Punten >= Ondergrens + 3 * Stapgrootte)
      {
        waarde = "C";
      }
      else if (Punten >= Ondergrens + 2 * Stapgrootte)
      {
        waarde = "D";
      }
      else if (Punten >= Ondergrens + 1 * Stapgrootte)
      {
        waarde = "E";
      }

      return waarde;
    }

    /// <summary>
    /// Berekent de punten voor de categorie
    /// Eerst wordt gekeken of er een antwoord voor de ruimte is gevonden
    /// Als er geen antwoord voor een ruimte is gevonden wordt het antwoord voor het hele gebouw genomen
    /// </summary>
    private int BepaalCategoriePunten(ComfortCategorie Categorie)
    {
      int puntenCategorie = 0;
      // Each question in the category adds either the summed room answers or the single building
      // answer. BepaalMinMaxScoreCategorie follows the same rule, so points and range are counted
      // alike.
      foreach (LabelVraagType vraagType in ComfortAnalyse.ComfortCategorieVragen[Categorie])
      {
        // Fetched before the room search, but used only when no room answered. Without a building
        // answer for the question, that path adds no points.
        LabelAntwoord antwoordGebouw = GeefAntwoord(vraagType);

        bool gevondenBijRuimte = false;
        // Points from every room that answered the question are added together. Example: two rooms
        // scoring 3 and 5 add 8, and the building answer is then skipped.
        foreach (LabelRuimteAntwoorden ruimteAntwoorden in RuimteAntwoorden.Values)
        {
          foreach (LabelVraag vraag in ruimteAntwoorden.Antwoorden.Keys)
          {
            if (vraag.VraagType == vraagType)
            {
              // Every key in a room with this type counts. A room holding two LabelVraag keys of
              // the same type therefore adds both answers.
              puntenCategorie += ruimteAntwoorden.Antwoorden[vraag].Punten;
              gevondenBijRuimte = true;
            }
          }
        }

        // anders neem als waarde het antwoord voor het hele gebouw
        if (!gevondenBijRuimte && antwoordGebouw != null)
        {
          // The building answer supplies only one set of points, however many rooms there are.
          puntenCategorie += antwoordGebouw.Punten;
        }
      }

      return puntenCategorie;
    }

    /// <summary>
    /// Computes the lowest and highest points the category could reach given which rooms answered.
    /// Per question, the extremes over that question's possible answers are taken from
    /// ComfortAnalyse.ComfortAntwoordPunten. They are added once per room answer, or once for the
    /// building when no room answered, matching how BepaalCategoriePunten counts.
    /// </summary>
    private void BepaalMinMaxScoreCategorie(ComfortCategorie Categorie, out int MinScore, out int MaxScore)
    {
      MinScore = 0;
      MaxScore = 0;
      foreach (LabelVraagType vraagType in ComfortAnalyse.ComfortCategorieVragen[Categorie])
      {
        IEnumerable<LabelAntwoordType> mogelijkeAntwoorden = ComfortAnalyse.ComfortVraagAntwoorden[vraagType];
        IEnumerable<KeyValuePair<LabelAntwoordType, int>> mogelijkePunten = ComfortAnalyse.ComfortAntwoordPunten.Where(x => mogelijkeAntwoorden.Contains(x.Key));
        // LINQ Min and Max throw InvalidOperationException when no point entry matches the
        // question's possible answers. A question listed in a category therefore needs at least
        // one scored answer.
        int minScore = mogelijkePunten.Min(x => x.Value);
        int maxScore = mogelijkePunten.Max(x => x.Value);
        bool gevondenBijRuimte = false;
        foreach (LabelRuimteAntwoorden ruimteAntwoorden in RuimteAntwoorden.Values)
        {
          foreach (LabelVraag vraag in ruimteAntwoorden.Antwoorden.Keys)
          {
            if (vraag.VraagType == vraagType)
            {
              // Added once for each matching key in each room, just as the points side adds one
              // answer per matching key. Example: two rooms answering a question scored 0 to 10
              // add 0 to MinScore and 20 to MaxScore.
              MinScore += minScore;
              MaxScore += maxScore;
              gevondenBijRuimte = true;
            }
          }
        }

        // anders neem als waarde de waarde voor het hele gebouw (toevoegen aan de min max score)
        if (!gevondenBijRuimte)
        {
          // This fallback adds the range whether or not the building has an answer for the
          // question. On the points side, a missing building answer adds nothing.
          MinScore += minScore;
          MaxScore += maxScore;
        }
      }
    }

    #endregion

    #region Punten

    /// <summary>
    /// The label base class gets the summed points over all categories.
    /// </summary>
    public override int GeefPunten()
    {
      return BepaalPuntenTotaal();
    }

    /// <summary>
    /// Sums BepaalCategoriePunten over every category key in ComfortAnalyse.ComfortCategorieVragen.
    /// A question listed under two categories is counted in both.
    /// </summary>
    public int BepaalPuntenTotaal()
    {
      int puntenTotaal = 0;
      foreach (ComfortCategorie Categorie in ComfortAnalyse.ComfortCategorieVragen.Keys)
      {
        puntenTotaal += BepaalCategoriePunten(Categorie);
      }

      return puntenTotaal;
    }

    /// <summary>
    /// Builds a multi-section text. It has one line per category with its range, points and label,
    /// then one total line per room, then each room's answers, and finally the building-wide
    /// answers. Each section is preceded by an extra line break.
    /// </summary>
    public override string DebugOutput
    {
      get
      {
        string waarde = string.Empty;
        foreach (ComfortCategorie Categorie in ComfortAnalyse.ComfortCategorieVragen.Keys)
        {
          // No separator goes before the very first line. After that, each entry starts on a new
          // line.
          if (!string.IsNullOrWhiteSpace(waarde))
          {
            waarde += "\r\n";
          }

          int minScore;
          int maxScore;
          BepaalMinMaxScoreCategorie(Categorie, out minScore, out maxScore);
          // Each line triggers the range computation twice and the points computation twice,
          // because BepaalCategorieLabel repeats both internally.
          waarde += string.Format("{0} [{1}]-[{2}]: {3} punten, label {4}", Categorie.ToString(), minScore, maxScore, BepaalCategoriePunten(Categorie), BepaalCategorieLabel(Categorie));
        }

        waarde += "\r\n";
        foreach (KeyValuePair<string, LabelRuimteAntwoorden> ruimtenaam in RuimteAntwoorden)
        {
          if (!string.IsNullOrWhiteSpace(waarde))
          {
            waarde += "\r\n";
          }

          // The room total sums every answer the room holds, including answers to questions in no
          // category. It can therefore differ from what the room contributes to the category
          // points.
          waarde += string.Format("{0} : {1} : {2} punten", ruimtenaam.Value.RuimteType, ruimtenaam.Key, ruimtenaam.Value.Antwoorden.Sum(x => x.Value.Punten));
        }

        waarde += "\r\n";
        foreach (KeyValuePair<string, LabelRuimteAntwoorden> ruimteAntwoord in RuimteAntwoorden)
        {
          if (!string.IsNullOrWhiteSpace(waarde))
          {
            waarde += "\r\n";
          }

          waarde += string.Format("{0} : {1}\r\n", ruimteAntwoord.Value.RuimteType, ruimteAntwoord.Key);
          foreach (KeyValuePair<LabelVraag, LabelAntwoord> antwoord in ruimteAntwoord.Value.Antwoorden)
          {
            // Each answer line already ends in a line break, so the room blocks are separated by a
            // blank line.
            waarde += string.Format("{0} ? {1} : {2}\r\n", antwoord.Key.VraagType, antwoord.Value.AntwoordType, antwoord.Value.Punten);
          }
        }

        waarde += "\r\n";
        foreach (KeyValuePair<LabelVraag, LabelAntwoord> antwoord in Antwoorden)
        {
          if (!string.IsNullOrWhiteSpace(waarde))
          {
            waarde += "\r\n";
          }

          waarde += string.Format("{0} ? {1} : {2}", antwoord.Key.VraagType, antwoord.Value.AntwoordType, antwoord.Value.Punten);
        }

        return waarde;
      }
    }

    /// <summary>
    /// Contains the same first two sections as DebugOutput, the category lines and the room totals,
    /// without the per-answer listings.
    /// </summary>
    public override string DebugOutputKort
    {
      get
      {
        string waarde = string.Empty;
        foreach (ComfortCategorie Categorie in ComfortAnalyse.ComfortCategorieVragen.Keys)
        {
          if (!string.IsNullOrWhiteSpace(waarde))
          {
            waarde += "\r\n";
          }

          int minScore;
          int maxScore;
          BepaalMinMaxScoreCategorie(Categorie, out minScore, out maxScore);
          waarde += string.Format("{0} [{1}]-[{2}]: {3} punten, label {4}", Categorie.ToString(), minScore, maxScore, BepaalCategoriePunten(Categorie), BepaalCategorieLabel(Categorie));
        }

        waarde += "\r\n";
        foreach (KeyValuePair<string, LabelRuimteAntwoorden> ruimtenaam in RuimteAntwoorden)
        {
          if (!string.IsNullOrWhiteSpace(waarde))
          {
            waarde += "\r\n";
          }

          waarde += string.Format("{0} : {1} : {2} punten", ruimtenaam.Value.RuimteType, ruimtenaam.Key, ruimtenaam.Value.Antwoorden.Sum(x => x.Value.Punten));
        }

        return waarde;
      }
    }

    #endregion

    /// <summary>
    /// The building label is the weighted average of the category labels, not a grade of the total
    /// points. GeefGebruiksLabel provides the points-based grade.
    /// </summary>
    public override string GeefLabel()
    {
      return BepaalGebouwLabel();
    }

    /// <summary>
    /// Maps each category letter to 6 for "A" down to 1 for "F", then averages these values using
    /// ComfortAnalyse.ComfortCategorieWeegfactoren as weights. BepaalLabel(0.5, 1, ...) turns the
    /// average back into a letter.
    /// </summary>
    private string BepaalGebouwLabel()
    {
      Dictionary<string, double> labelNaarPunten = new Dictionary<string, double>()
        {
          { "A", 6 },
          { "B", 5 },
          { "C", 4 },
          { "D", 3 },
          { "E", 2 },
          { "F", 1 }
        };
      double totaal = 0;
      double teller = 0;
      foreach (ComfortCategorie Categorie in ComfortAnalyse.ComfortCategorieVragen.Keys)
      {
        string waarde = BepaalCategorieLabel(Categorie);
        // BepaalLabel only ever returns "A" to "F", so this lookup always finds its key.
        totaal += labelNaarPunten[waarde] * ComfortAnalyse.ComfortCategorieWeegfactoren[Categorie];
        teller += ComfortAnalyse.ComfortCategorieWeegfactoren[Categorie];
      }

      // With no categories, or weights that sum to zero, this is 0/0, which gives NaN. Every
      // comparison in BepaalLabel is then false, and the result is "F".
      double gemiddeldPerGebouw = totaal / teller;
      // The thresholds fall halfway between the letter values: at least 5.5 gives A, 4.5 gives B,
      // 3.5 gives C, 2.5 gives D and 1.5 gives E. Example: label A at weight 2 and label D at
      // weight 1 give (12 + 3) / 3 = 5, which is "B".
      return BepaalLabel(0.5, 1, gemiddeldPerGebouw);
    }

    /// <summary>
    /// Grades the summed points on fixed 500-point bands, independent of the category ranges. Below
    /// 500 is F, 500–999 is E, 1000–1499 is D, 1500–1999 is C, 2000–2499 is B, and 2500 or more is
    /// A. Example: 1234 points gives "D".
    /// </summary>
    public string GeefGebruiksLabel()
    {
      int PuntenTotaal = BepaalPuntenTotaal();
      if (PuntenTotaal < 2500)
      {
        if (PuntenTotaal < 2000)
        {
          if (PuntenTotaal < 1500)
          {
            if (PuntenTotaal < 1000)
            {
              if (PuntenTotaal < 500)
              {
                return "F";
              }
              else
              {
                return "E";
              }
            }
            else
            {
              return "D";
            }
          }
          else
          {
            return "C";
          }
        }
        else
        {
          return "B";
        }
      }
      else
      {
        return "A";
      }
    }

    private int BepaalPuntenVerwarming()
    {
      int WaardeTotaal = BepaalPuntenVerwarmingVerwarmingssysteem() +
        BepaalPuntenVerwarmingVentilatiesysteem() +
        BepaalPuntenVerwarmingWTWsysteem() +
        BepaalPuntenVerwarmingThermostaten() +
        BepaalPuntenVerwarmingBedienbaarheid() +
        BepaalPuntenVerwarmingRamenOpen() +
        BepaalPuntenVerwarmingSpui() +
        BepaalPuntenVerwarmingRadiatoren() +
        BepaalPuntenVerwarmingRamenOrientatie() +
        BepaalPuntenVerwarmingMassaGevel() +
        BepaalPuntenVerwarmingIsolatieGevel() +
        BepaalPuntenVerwarmingIsolatieVloer() +
        BepaalPuntenVerwarmingIsolatieDak() +
        BepaalPuntenVerwarmingTochtstrips() +
        BepaalPuntenVerwarmingKieren() +
        BepaalPuntenVerwarmingZonwering() +
        BepaalPuntenVerwarmingTypeKozijnen() +
        BepaalPuntenVerwarmingTypeGlas() +
        BepaalPuntenVerwarmingKoudebruggen();
      return WaardeTotaal;
    }

    private int BepaalPuntenVerwarmingVerwarmingssysteem()
    {
      return 0;
    }

    private int BepaalPuntenVerwarmingVentilatiesysteem()
    {
      return 0;
    }

    private int BepaalPuntenVerwarmingWTWsysteem()
    {
      return 0;
    }

    private int BepaalPuntenVerwarmingThermostaten()
    {
      return 0;
    }

    private int BepaalPuntenVerwarmingBedienbaarheid()
    {
      return 0;
    }

    private int BepaalPuntenVerwarmingRamenOpen()
    {
      return 0;
    }

    private int BepaalPuntenVerwarmingSpui()
    {
      return 0;
    }

    private int BepaalPuntenVerwarmingRadiatoren()
    {
      return 0;
    }

    private int BepaalPuntenVerwarmingRamenOrientatie()
    {
      return 0;
    }

    private int BepaalPuntenVerwarmingMassaGevel()
    {
      return 0;
    }

    private int BepaalPuntenVerwarmingIsolatieGevel()
    {
      return 0;
    }

    private int BepaalPuntenVerwarmingIsolatieVloer()
    {
      return 0;
    }

    private int BepaalPuntenVerwarmingIsolatieDak()
    {
      return 0;
    }

    private int BepaalPuntenVerwarmingTochtstrips()
    {
      return 0;
    }

    private int BepaalPuntenVerwarmingKieren()
    {
      return 0;
    }

    private int BepaalPuntenVerwarmingZonwering()
    {
      return 0;
    }

    private int BepaalPuntenVerwarmingTypeKozijnen()
    {
      return 0;
    }

    private int BepaalPuntenVerwarmingTypeGlas()
    {
      return 0;
    }

    private int BepaalPuntenVerwarmingKoudebruggen()
    {
      return 0;
    }

    private int BepaalPuntenKoeling()
    {
      int WaardeTotaal = BepaalPuntenKoelingCapaciteit() +
        BepaalPuntenKoelingVentilatiesysteem() +
        BepaalPuntenKoelingVentilatieBypass() +
        BepaalPuntenKoelingInstallatie() +
        BepaalPuntenKoelingVentilatieOrientatie() +
        BepaalPuntenKoelingDaglichtoppervlakte() +
        BepaalPuntenKoelingSpuiventilatie() +
        BepaalPuntenKoelingThermostaten() +
        BepaalPuntenKoelingBedienbaarheid() +
        BepaalPuntenKoelingRamenOpen() +
        BepaalPuntenKoelingVentilatieRestgebieden() +
        BepaalPuntenKoelingMassadichtheid() +
        BepaalPuntenKoelingIsolatieGevel() +
        BepaalPuntenKoelingIsolatieVloer() +
        BepaalPuntenKoelingIsolatieDak() +
        BepaalPuntenKoelingTochtstrips() +
        BepaalPuntenKoelingKieren() +
        BepaalPuntenKoelingBuitenzonwering() +
        BepaalPuntenKoelingTypeGlas() +
        BepaalPuntenKoelingZtaGlas() +
        BepaalPuntenKoelingLoggia();
      return WaardeTotaal;
    }

    private int BepaalPuntenKoelingCapaciteit()
    {
      return 0;
    }

    private int BepaalPuntenKoelingVentilatiesysteem()
    {
      return 0;
    }

    private int BepaalPuntenKoelingVentilatieBypass()
    {
      return 0;
    }

    private int BepaalPuntenKoelingInstallatie()
    {
      return 0;
    }

    private int BepaalPuntenKoelingVentilatieOrientatie()
    {
      return 0;
    }

    private int BepaalPuntenKoelingDaglichtoppervlakte()
    {
      return 0;
    }

    private int BepaalPuntenKoelingSpuiventilatie()
    {
      return 0;
    }

    private int BepaalPuntenKoelingThermostaten()
    {
      return 0;
    }

    private int BepaalPuntenKoelingBedienbaarheid()
    {
      return 0;
    }

    private int BepaalPuntenKoelingRamenOpen()
    {
      return 0;
    }

    private int BepaalPuntenKoelingVentilatieRestgebieden()
    {
      return 0;
    }

    private int BepaalPuntenKoelingMassadichtheid()
    {
      return 0;
    }

    private int BepaalPuntenKoelingIsolatieGevel()
    {
      return 0;
    }

    private int BepaalPuntenKoelingIsolatieVloer()
    {
      return 0;
    }

    private int BepaalPuntenKoelingIsolatieDak()
    {
      return 0;
    }

    private int BepaalPuntenKoelingTochtstrips()
    {
      return 0;
    }

    private int BepaalPuntenKoelingKieren()
    {
      return 0;
    }

    private int BepaalPuntenKoelingBuitenzonwering()
    {
      return 0;
    }

    private int BepaalPuntenKoelingTypeGlas()
    {
      return 0;
    }

    private int BepaalPuntenKoelingZtaGlas()
    {
      return 0;
    }

    private int BepaalPuntenKoelingLoggia()
    {
      return 0;
    }

    private int BepaalPuntenInstallatiegeluid()
    {
      int WaardeTotaal = BepaalPuntenInstallatiegeluidVentilatiesysteem() +
        BepaalPuntenInstallatiegeluidWarmtepomp() +
        BepaalPuntenInstallatiegeluidKetel() +
        BepaalPuntenInstallatiegeluidBoiler() +
        BepaalPuntenInstallatiegeluidNEN1070() +
        BepaalPuntenInstallatiegeluidWitgoed() +
        BepaalPuntenInstallatiegeluidTrappen() +
        BepaalPuntenInstallatiegeluidGebiedEnWanden() +
        BepaalPuntenInstallatiegeluidPlaatsTovVeblijfsgebied() +
        BepaalPuntenInstallatiegeluidBinnenwanden() +
        BepaalPuntenInstallatiegeluidBinnenvloeren() +
        BepaalPuntenInstallatiegeluidLeidingen() +
        BepaalPuntenInstallatiegeluidSchachten();
      return WaardeTotaal;
    }

    private int BepaalPuntenInstallatiegeluidVentilatiesysteem()
    {
      return 0;
    }

    private int BepaalPuntenInstallatiegeluidWarmtepomp()
    {
      return 0;
    }

    private int BepaalPuntenInstallatiegeluidKetel()
    {
      return 0;
    }

    private int BepaalPuntenInstallatiegeluidBoiler()
    {
      return 0;
    }

    private int BepaalPuntenInstallatiegeluidNEN1070()
    {
      return 0;
    }

    private int BepaalPuntenInstallatiegeluidWitgoed()
    {
      return 0;
    }

    private int BepaalPuntenInstallatiegeluidTrappen()
    {
      return 0;
    }

    private int BepaalPuntenInstallatiegeluidGebiedEnWanden()
    {
      return 0;
    }

    private int BepaalPuntenInstallatiegeluidPlaatsTovVeblijfsgebied()
    {
      return 0;
    }

    private int BepaalPuntenInstallatiegeluidBinnenwanden()
    {
      return 0;
    }

    private int BepaalPuntenInstallatiegeluidBinnenvloeren()
    {
      return 0;
    }

    private int BepaalPuntenInstallatiegeluidLeidingen()
    {
      return 0;
    }

    private int BepaalPuntenInstallatiegeluidSchachten()
    {
      return 0;
    }

    private int BepaalPuntenBinnengeluid()
    {
      int WaardeTotaal = BepaalPuntenBinnengeluidTrapLokatie() +
        BepaalPuntenBinnengeluidSlaapruimtes() +
        BepaalPuntenBinnengeluidWandafwerking() +
        BepaalPuntenBinnengeluidWoningscheidendeWand() +
        BepaalPuntenBinnengeluidWoningscheidendeVloer() +
        BepaalPuntenBinnengeluidBinnenwand() +
        BepaalPuntenBinnengeluidBinnenvloer() +
        BepaalPuntenBinnengeluidTrapMateriaal();
      return WaardeTotaal;
    }

    private int BepaalPuntenBinnengeluidTrapLokatie()
    {
      return 0;
    }

    private int BepaalPuntenBinnengeluidSlaapruimtes()
    {
      return 0;
    }

    private int BepaalPuntenBinnengeluidWandafwerking()
    {
      return 0;
    }

    private int BepaalPuntenBinnengeluidWoningscheidendeWand()
    {
      return 0;
    }

    private int BepaalPuntenBinnengeluidWoningscheidendeVloer()
    {
      return 0;
    }

    private int BepaalPuntenBinnengeluidBinnenwand()
    {
      return 0;
    }

    private int BepaalPuntenBinnengeluidBinnenvloer()
    {
      return 0;
    }

    private int BepaalPuntenBinnengeluidTrapMateriaal()
    {
      return 0;
    }

    private int BepaalPuntenBuitengeluid()
    {
      return 0;
    }

    private int BepaalPuntenDaglicht()
    {
      int WaardeTotaal = BepaalPuntenDaglichtOppervlakteVerblijfsgebied() +
        BepaalPuntenDaglichtSchakelaarVerblijfsgebied() +
        BepaalPuntenDaglichtKleurWandenVerblijfsgebied() +
        BepaalPuntenDaglichtZonwering() +
        BepaalPuntenDaglichtRaamVerblijfsgebied() +
        BepaalPuntenDaglichtSkylineFactor() +
        BepaalPuntenDaglichtOppervlakteRestgebied() +
        BepaalPuntenDaglichtRaamRestgebied() +
        BepaalPuntenDaglichtBadruimtesInkijk() +
        BepaalPuntenDaglichtSchakelaarRestgebied() +
        BepaalPuntenDaglichtKleurWandenRestgebied() +
        BepaalPuntenDaglichtZonweringRestgebied() +
        BepaalPuntenDaglichtBuitenlamp() +
        BepaalPuntenDaglichtInpandigRestgebied() +
        BepaalPuntenDaglichtZonweringOrientatie() +
        BepaalPuntenDaglichtAfmetingKozijn();
      return WaardeTotaal;
    }

    private int BepaalPuntenDaglichtOppervlakteVerblijfsgebied()
    {
      return 0;
    }

    private int BepaalPuntenDaglichtSchakelaarVerblijfsgebied()
    {
      return 0;
    }

    private int BepaalPuntenDaglichtKleurWandenVerblijfsgebied()
    {
      return 0;
    }

    private int BepaalPuntenDaglichtZonwering()
    {
      return 0;
    }

    private int BepaalPuntenDaglichtRaamVerblijfsgebied()
    {
      return 0;
    }

    private int BepaalPuntenDaglichtSkylineFactor()
    {
      return 0;
    }

    private int BepaalPuntenDaglichtOppervlakteRestgebied()
    {
      return 0;
    }

    private int BepaalPuntenDaglichtRaamRestgebied()
    {
      return 0;
    }

    private int BepaalPuntenDaglichtBadruimtesInkijk()
    {
      return 0;
    }

    private int BepaalPuntenDaglichtSchakelaarRestgebied()
    {
      return 0;
    }

    private int BepaalPuntenDaglichtKleurWandenRestgebied()
    {
      return 0;
    }

    private int BepaalPuntenDaglichtZonweringRestgebied()
    {
      return 0;
    }

    private int BepaalPuntenDaglichtBuitenlamp()
    {
      return 0;
    }

    private int BepaalPuntenDaglichtInpandigRestgebied()
    {
      return 0;
    }

    private int BepaalPuntenDaglichtZonweringOrientatie()
    {
      return 0;
    }

    private int BepaalPuntenDaglichtAfmetingKozijn()
    {
      return 0;
    }

    private int BepaalPuntenTocht()
    {
      int WaardeTotaal = BepaalPuntenTochtRadiatorenVerblijfsgebied() +
        BepaalPuntenTochtWoonkamerOpenVerbinding() +
        BepaalPuntenTochtVentilatieroosters() +
        BepaalPuntenTochtRadiatorenRestgebied() +
        BepaalPuntenTochtBrievenbus() +
        BepaalPuntenTochtIsolatieGevel() +
        BepaalPuntenTochtIsolatieVloer() +
        BepaalPuntenTochtIsolatieDak() +
        BepaalPuntenTochtTochtstrips() +
        BepaalPuntenTochtKieren() +
        BepaalPuntenTochtTypeKozijn() +
        BepaalPuntenTochtTypeGlas() +
        BepaalPuntenTochtKoudebruggen();
      return WaardeTotaal;
    }

    private int BepaalPuntenTochtRadiatorenVerblijfsgebied()
    {
      return 0;
    }

    private int BepaalPuntenTochtWoonkamerOpenVerbinding()
    {
      return 0;
    }

    private int BepaalPuntenTochtVentilatieroosters()
    {
      return 0;
    }

    private int BepaalPuntenTochtRadiatorenRestgebied()
    {
      return 0;
    }

    private int BepaalPuntenTochtBrievenbus()
    {
      return 0;
    }

    private int BepaalPuntenTochtIsolatieGevel()
    {
      return 0;
    }

    private int BepaalPuntenTochtIsolatieVloer()
    {
      return 0;
    }

    private int BepaalPuntenTochtIsolatieDak()
    {
      return 0;
    }

    private int BepaalPuntenTochtTochtstrips()
    {
      return 0;
    }

    private int BepaalPuntenTochtKieren()
    {
      return 0;
    }

    private int BepaalPuntenTochtTypeKozijn()
    {
      return 0;
    }

    private int BepaalPuntenTochtTypeGlas()
    {
      return 0;
    }

    private int BepaalPuntenTochtKoudebruggen()
    {
      return 0;
    }

    private int BepaalPuntenBinnenklimaatCO2()
    {
      return 0;
    }

    private int BepaalPuntenVocht()
    {
      return 0;
    }

    private int BepaalPuntenBinnenklimaatVocht()
    {
      return 0;
    }

    private int BepaalPuntenOmgeving()
    {
      int WaardeTotaal = BepaalPuntenOmgevingGeluidbelasting() +
        BepaalPuntenOmgevingRoet() +
        BepaalPuntenOmgevingSkylineFactor();
      return WaardeTotaal;
    }

    private int BepaalPuntenOmgevingGeluidbelasting()
    {
      return 0;
    }

    private int BepaalPuntenOmgevingRoet()
    {
      return 0;
    }

    private int BepaalPuntenOmgevingSkylineFactor()
    {
      return 0;
    }

    private int BepaalPuntenBruikbaarheid()
    {
      return 0;
    }

    #region RuimteAntwoorden

    /// <summary>
    /// Voeg een set RuimteAntwoorden aan de lijst toe
    /// </summary>
    public void ZetRuimteAntwoorden(string ruimteNaam, LabelRuimteAntwoorden antwoorden)
    {
      // A null, empty or whitespace name is silently ignored. Any other name replaces the whole
      // answer set stored under it, or adds a new entry. The name is not lowercased here, so it
      // only matches entries made by the DhInstantie overload if it is already lowercase.
      if (!string.IsNullOrWhiteSpace(ruimteNaam))
      {
        if (RuimteAntwoorden.ContainsKey(ruimteNaam))
        {
          RuimteAntwoorden[ruimteNaam] = antwoorden;
        }
        else
        {
          RuimteAntwoorden.Add(ruimteNaam, antwoorden);
        }
      }
    }

    internal void ZetRuimteAntwoord(DhInstantie ruimteInstantie, LabelVraag vraag, LabelAntwoord antwoord)
    {
      // The room name comes from the instance's "naam" item and is lowercased invariantly. A
      // missing value, or a value that is not a string, becomes an empty name, and no answer is
      // stored.
      string ruimteNaam = (ruimteInstantie.Items["naam"]?.Waarde as string )?.ToLowerInvariant() ?? "";
      if (!string.IsNullOrWhiteSpace(ruimteNaam))
      {
        if (RuimteAntwoorden.ContainsKey(ruimteNaam))
        {
          // The room already exists, so only this question's answer is set or replaced. The room's
          // type and its other answers stay as they were.
          ZetRuimteAntwoord(RuimteAntwoorden[ruimteNaam], vraag, antwoord);
        }
        else
        {
          // The room type is determined only when the room's first answer arrives. Later answers
          // for the same name keep this type even if they come from a different instance.
          RuimteType ruimteType = AnalyseCommon.BepaalRuimteType(ruimteInstantie);
          LabelRuimteAntwoorden ruimteAntwoorden = new LabelRuimteAntwoorden(ruimteNaam, ruimteType);
          ruimteAntwoorden.Antwoorden.Add(vraag, antwoord);
          RuimteAntwoorden.Add(ruimteNaam, ruimteAntwoorden);
        }
      }
    }

    /// <summary>
    /// Sets or replaces the answer for one question in the given room set. Whether an existing key
    /// matches depends on how LabelVraag defines equality in the dictionary.
    /// </summary>
    public void ZetRuimteAntwoord(LabelRuimteAntwoorden ruimteAntwoorden, LabelVraag vraag, LabelAntwoord antwoord)
    {
      if (ruimteAntwoorden.Antwoorden.ContainsKey(vraag))
      {
        ruimteAntwoorden.Antwoorden[vraag] = antwoord;
      }
      else
      {
        ruimteAntwoorden.Antwoorden.Add(vraag, antwoord);
      }
    }

    #endregion
  }
}
