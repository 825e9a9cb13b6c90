/*
 * Grades a dwelling's care suitability from its answered label questions, in two separate ways.
 * The building label starts at E and climbs through D, C, B and A. Each step is taken only if the
 * previous one was reached and every question listed for that letter has an answer whose type the
 * static Minimumeisen table allows. The usage label instead sums the points of answers to
 * questions keyed in ZorgBuddyVraagTeksten, leaves out the threshold questions, and maps the total
 * onto A to F in bands of 42. Both read the inherited Antwoorden dictionary, and a static
 * per-question grading over the same table feeds DebugOutput.
 */
namespace Regelgeving.Labels ;

using System;
using System.Linq;
using System.Runtime.Serialization;
using System.Collections.Generic;
using static Regelgeving.Labels.ZorgAnalyse;

[DataContract]
public class ZorgModel : LabelModel
{
  /// <summary>
  /// Maps each label letter to the questions it tests and the answer types accepted for each
  /// question. A level is met only if every listed question's answer is in its array. The question
  /// arrays in BepaalGebouwLabel index this table directly, so a question listed there but missing
  /// here throws KeyNotFoundException. The B entries holding default(LabelAntwoordType) accept only
  /// that enum's default value. The table is a public static mutable field shared by every
  /// instance.
  /// </summary>
  public static Dictionary<string, Dictionary<LabelVraagType, LabelAntwoordType[]>> Minimumeisen = new()
  {
    {
      "D", new()
      {
        { LabelVraagType.WoonkamerBereikbaarheidToilet , new[] { LabelAntwoordType.BereikbaarheidToiletGelijkvloers } },
        { LabelVraagType.KeukenBereikbaarheidToilet , new[] { LabelAntwoordType.BereikbaarheidToiletGelijkvloers } },
        { LabelVraagType.SlaapkamerBereikbaarheidToilet , new[] { LabelAntwoordType.BereikbaarheidToiletGelijkvloers } },
        { LabelVraagType.ToiletToiletpotBevestiging , new[] { LabelAntwoordType.ToiletpotBevestigingKorteZijde } }
      }
    },
    {
      "C", new()
      {
        { LabelVraagType.HalBereikbaarheid , new[] { LabelAntwoordType.BereikbaarheidMetLift, LabelAntwoordType.BereikbaarheidGelijkvloers } },
        { LabelVraagType.WoonkamerBereikbaarheid , new[] { LabelAntwoordType.BereikbaarheidMetLift, LabelAntwoordType.BereikbaarheidGelijkvloers } },
        { LabelVraagType.KeukenBereikbaarheid , new[] { LabelAntwoordType.BereikbaarheidMetLift, LabelAntwoordType.BereikbaarheidGelijkvloers } },
        { LabelVraagType.SlaapkamerBereikbaarheid , new[] { LabelAntwoordType.BereikbaarheidMetLift, LabelAntwoordType.BereikbaarheidGelijkvloers } },
        { LabelVraagType.ToiletBereikbaarheid , new[] { LabelAntwoordType.BereikbaarheidMetLift, LabelAntwoordType.BereikbaarheidGelijkvloers } },
        { LabelVraagType.ToiletDeurBevestiging , new[] { LabelAntwoordType.DeurBevestigingLangeZijde } }
      }
    },
    {
      "B", new()
      {
        { LabelVraagType.HalDeurbreedteDoorgangsbreedte , new[] { default( LabelAntwoordType ) } },
        { LabelVraagType.HalDraaicirkelDiameter , new[] { LabelAntwoordType.DraaicirkelMinimaal1500bij1500 } },
        { LabelVraagType.HalVerkeersruimteMinimaleBreedte , new[] { LabelAntwoordType.VerkeersruimteBreedteMinimaal1100 } },
        { LabelVraagType.HalVrijeGebruiksruimte , new[] { LabelAntwoordType.VrijeGebruiksruimteDeurMinimaal900bij900 } },
        { LabelVraagType.WoonkamerDeurbreedteDoorgangsbreedte , new[] { default( LabelAntwoordType ) } },
        { LabelVraagType.WoonkamerDraaicirkelDiameter , new[] { LabelAntwoordType.DraaicirkelMinimaal1500bij1500 } },
        { LabelVraagType.WoonkamerVerkeersruimteMinimaleBreedte , new[] { LabelAntwoordType.VerkeersruimteBreedteMinimaal1100 } },
        { LabelVraagType.WoonkamerVrijeGebruiksruimte , new[] { LabelAntwoordType.VrijeGebruiksruimteDeurMinimaal900bij900 } },
        { LabelVraagType.WoonkamerOppervlakteZitmat , new[] { LabelAntwoordType.OppervlakteZitmatMinimaal3300bij3300 } },
        { LabelVraagType.WoonkamerOppervlakteEetmat , new[] { LabelAntwoordType.OppervlakteEetmatMinimaal2500bij2500 } },
        { LabelVraagType.KeukenDeurbreedteDoorgangsbreedte , new[] { default( LabelAntwoordType ) } },
        { LabelVraagType.KeukenDraaicirkelDiameter , new[] { LabelAntwoordType.DraaicirkelMinimaal1500bij1500 } },
        { LabelVraagType.KeukenVerkeersruimteMinimaleBreedte , new[] { LabelAntwoordType.VerkeersruimteBreedteMinimaal1100 } },
        { LabelVraagType.KeukenVrijeGebruiksruimte , new[] { LabelAntwoordType.VrijeGebruiksruimteDeurMinimaal900bij900 } },
        { LabelVraagType.SlaapkamerDeurbreedteDoorgangsbreedte , new[] { default( LabelAntwoordType ) } },
        { LabelVraagType.SlaapkamerDraaicirkelDiameter , new[] { LabelAntwoordType.DraaicirkelMinimaal1500bij1500 } },
        { LabelVraagType.SlaapkamerVerkeersruimteMinimaleBreedte , new[] { LabelAntwoordType.VerkeersruimteBreedteMinimaal1100 } },
        { LabelVraagType.SlaapkamerVrijeGebruiksruimte , new[] { LabelAntwoordType.VrijeGebruiksruimteDeurMinimaal900bij900 } },
        { LabelVraagType.ToiletDeurbreedteDoorgangsbreedte , new[] { default( LabelAntwoordType ) } },
        { LabelVraagType.ToiletDeurDraairichting , new[] { LabelAntwoordType.DeurDraairichtingNaarBuitenOfSchuifdeur } },
        { LabelVraagType.BadkamerDeurbreedteDoorgangsbreedte , new[] { default( LabelAntwoordType ) } },
        { LabelVraagType.BadkamerDraaicirkelDiameter , new[] { LabelAntwoordType.DraaicirkelMinimaal1500bij1500 } },
        { LabelVraagType.BadkamerVerkeersruimteMinimaleBreedte , new[] { LabelAntwoordType.VerkeersruimteBreedteMinimaal1100 } },
        { LabelVraagType.BadkamerDoucheSoort , new[] { LabelAntwoordType.SoortDoucheInloopdouche } }
      }
    },
    {
      "A", new()
      {
        { LabelVraagType.HalDrempelAanwezigheid , new[] { LabelAntwoordType.DrempelGeen } },
        { LabelVraagType.HalBereikbaarheid , new[] { LabelAntwoordType.BereikbaarheidGelijkvloers } },
        { LabelVraagType.WoonkamerDrempelAanwezigheid , new[] { LabelAntwoordType.DrempelGeen } },
        { LabelVraagType.WoonkamerBereikbaarheid , new[] { LabelAntwoordType.BereikbaarheidGelijkvloers } },
        { LabelVraagType.KeukenDrempelAanwezigheid , new[] { LabelAntwoordType.DrempelGeen } },
        { LabelVraagType.KeukenBereikbaarheid , new[] { LabelAntwoordType.BereikbaarheidGelijkvloers } },
        { LabelVraagType.KeukenBereikbaarWoonkamer , new[] { LabelAntwoordType.GrenstKeukenAanWoonkamerJa } },
        { LabelVraagType.SlaapkamerDrempelAanwezigheid , new[] { LabelAntwoordType.DrempelGeen } },
        { LabelVraagType.SlaapkamerBereikbaarheid , new[] { LabelAntwoordType.BereikbaarheidGelijkvloers } },
        { LabelVraagType.ToiletDrempelAanwezigheid , new[] { LabelAntwoordType.DrempelGeen } },
        { LabelVraagType.ToiletBereikbaarheid , new[] { LabelAntwoordType.BereikbaarheidGelijkvloers } },
        { LabelVraagType.ToiletMinimaleAfmetingen , new[] { LabelAntwoordType.MinimaleAfmetingenMinimaal2200bij1650of1950bij1900 } },
        { LabelVraagType.BadkamerDrempelAanwezigheid , new[] { LabelAntwoordType.DrempelGeen } }
      }
    }
  } ;

  public ZorgModel()
  {
    // Starts with an empty answer set, so a fresh model grades E for the building and F for usage
    // until answers are added.
    Antwoorden = new();
  }

  /// <summary>
  /// The instance label is the building label, while the static two-argument GeefLabel grades a
  /// single answer instead.
  /// </summary>
  public override string GeefLabel() => BepaalGebouwLabel();

  private string BepaalGebouwLabel()
  {
    // E is the floor: a dwelling that fails any D requirement, including one left unanswered,
    // stays E.
    var label = "E";
    // The D test looks only at toilet reachability from the living room, kitchen and bedroom, and
    // at how the toilet pan is mounted.
    if ( new[]
     {
       LabelVraagType.WoonkamerBereikbaarheidToilet,
       LabelVraagType.KeukenBereikbaarheidToilet,
       LabelVraagType.SlaapkamerBereikbaarheidToilet,
       LabelVraagType.ToiletToiletpotBevestiging
     }.All( vraagType => GeefAntwoord( vraagType ) != null && Minimumeisen[ "D" ][ vraagType ].Contains( GeefAntwoord( vraagType ).AntwoordType ) ) )
    {
      label = "D";
    }

    var cEisAlleRuimtes = new[]
    {
      LabelVraagType.HalBereikbaarheid , LabelVraagType.WoonkamerBereikbaarheid, LabelVraagType.KeukenBereikbaarheid , LabelVraagType.SlaapkamerBereikbaarheid,
      LabelVraagType.ToiletBereikbaarheid , LabelVraagType.ToiletDeurBevestiging
    } ;
    // Levels are cumulative, so C is tested only once D holds; meeting every C requirement without
    // D still leaves E.
    if (label == "D" && cEisAlleRuimtes.All( vraagType => GeefAntwoord( vraagType ) != null && Minimumeisen[ "C" ][ vraagType ].Contains( GeefAntwoord( vraagType ).AntwoordType ) ) )
    {
      label = "C";
    }

    var bEisAlleRuimtes = new[]
    {
      LabelVraagType.HalDeurbreedteDoorgangsbreedte , LabelVraagType.HalDraaicirkelDiameter , LabelVraagType.HalVerkeersruimteMinimaleBreedte , LabelVraagType.HalVrijeGebruiksruimte ,

      LabelVraagType.WoonkamerDeurbreedteDoorgangsbreedte , LabelVraagType.WoonkamerDraaicirkelDiameter , LabelVraagType.WoonkamerVerkeersruimteMinimaleBreedte ,
      LabelVraagType.WoonkamerVrijeGebruiksruimte , LabelVraagType.WoonkamerOppervlakteZitmat , LabelVraagType.WoonkamerOppervlakteEetmat ,

      LabelVraagType.KeukenDeurbreedteDoorgangsbreedte , LabelVraagType.KeukenDraaicirkelDiameter , LabelVraagType.KeukenVerkeersruimteMinimaleBreedte ,
      LabelVraagType.KeukenVrijeGebruiksruimte , LabelVraagType.SlaapkamerDeurbreedteDoorgangsbreedte , LabelVraagType.SlaapkamerDraaicirkelDiameter ,
      LabelVraagType.SlaapkamerVerkeersruimteMinimaleBreedte , LabelVraagType.SlaapkamerVrijeGebruiksruimte , LabelVraagType.ToiletDeurbreedteDoorgangsbreedte ,
      LabelVraagType.ToiletDeurDraairichting , LabelVraagType.BadkamerDeurbreedteDoorgangsbreedte , LabelVraagType.BadkamerDraaicirkelDiameter ,
      LabelVraagType.BadkamerVerkeersruimteMinimaleBreedte , LabelVraagType.BadkamerDoucheSoort
    } ;
    // Example: if D and C are met but one B question is unanswered, the result is C, and the A
    // checks are then skipped even if all of them would pass.
    if ( label == "C" && bEisAlleRuimtes.All( vraagType => GeefAntwoord( vraagType ) != null && Minimumeisen[ "B" ][ vraagType ].Contains( GeefAntwoord( vraagType ).AntwoordType ) ) )
    {
      label = "B";
    }
    var aEisAlleRuimtes = new[]
   {
      LabelVraagType.HalDrempelAanwezigheid, LabelVraagType.HalBereikbaarheid,
      LabelVraagType.WoonkamerDrempelAanwezigheid, LabelVraagType.WoonkamerBereikbaarheid,
      LabelVraagType.KeukenDrempelAanwezigheid , LabelVraagType.KeukenBereikbaarheid , LabelVraagType.KeukenBereikbaarWoonkamer,
      LabelVraagType.SlaapkamerDrempelAanwezigheid , LabelVraagType.SlaapkamerBereikbaarheid,
      LabelVraagType.ToiletDrempelAanwezigheid , LabelVraagType.ToiletBereikbaarheid , LabelVraagType.ToiletMinimaleAfmetingen ,
      LabelVraagType.BadkamerDrempelAanwezigheid
    } ;
    // For the same reachability questions, A accepts only same-floor access, which is narrower
    // than C's choice of lift or same floor.
    if ( label == "B" && aEisAlleRuimtes.All( vraagType => GeefAntwoord( vraagType ) != null && Minimumeisen[ "A" ][ vraagType ].Contains( GeefAntwoord( vraagType ).AntwoordType ) ) )
    {
      label = "A";
    }
    return label;
  }

  /// <summary>
  /// Sums the points of answers whose question appears in ZorgBuddyVraagTeksten. The six threshold
  /// questions are skipped, so their answers affect only building level A and not this total.
  /// </summary>
  public int BepaalPunten()
  {
    var punten = 0;
    foreach ( var antwoordSom in Antwoorden.Keys.Where( v => ZorgBuddyVraagTeksten.ContainsKey( v.VraagType ) ) )
    {
      if ( antwoordSom.VraagType != LabelVraagType.HalDrempelAanwezigheid      &&
           antwoordSom.VraagType != LabelVraagType.BadkamerDrempelAanwezigheid &&
           antwoordSom.VraagType != LabelVraagType.KeukenDrempelAanwezigheid   &&
           antwoordSom.VraagType != LabelVraagType.SlaapkamerDrempelAanwezigheid &&
           antwoordSom.VraagType != LabelVraagType.ToiletDrempelAanwezigheid &&
           antwoordSom.VraagType != LabelVraagType.WoonkamerDrempelAanwezigheid )
      {
        punten += Antwoorden[ antwoordSom ].Punten;
      }
    }
    return punten;
  }
  public string GeefGebruiksLabel()
  {
    var punten = BepaalPunten();
    // Bands are 42 points wide with exclusive lower bounds. For example, 211 and up gives A, 169
    // gives B while exactly 168 gives C, and 42 or less, including zero or negative totals, gives
    // F.
    return punten switch
    {
      > 210 => "A",
      > 168 => "B",
      > 126 => "C",
      > 84  => "D",
      > 42  => "E",
      _     => "F",
    } ;
  }

  public LabelAntwoord? GeefAntwoord( LabelVraagType vraagType )
  {
    // Searches the keys linearly by question type; if several keys share a type, which one is
    // returned depends on the dictionary's enumeration order. Null means unanswered, which every
    // level check treats as failing.
    var vraagAntwoord = Antwoorden.Keys.FirstOrDefault( v => v.VraagType == vraagType );
    if ( vraagAntwoord == null )
    {
      return null;
    }
    return Antwoorden[ vraagAntwoord ] ;
  }

  public static string GeefLabel( LabelVraagType vraagType, LabelAntwoordType antwoordType)
  {
    var letter = "A" ;
    // Walks the levels in key order A, B, C, D. Each level that tests this question and rejects
    // the answer sets the letter to the one after it, and the first level that accepts the answer
    // returns the letter set so far.
    foreach ( var minimumeis in Minimumeisen.OrderBy( eis => eis.Key ))
    {
      if ( minimumeis.Value.ContainsKey( vraagType ) )
      {
        if ( !minimumeis.Value[ vraagType ].Contains( antwoordType ) )
        {
          // Adding one to the key's first character steps to the next letter, so a rejection at D
          // gives E.
          char startChar = minimumeis.Key[ 0 ];
          char result = (char) ( startChar + 1 );
          letter = new string( result, 1 ) ;
        }
        else
        {
          // Example: ToiletToiletpotBevestiging is tested only at D, so a rejected answer yields E
          // and an accepted one yields A.
          return letter;
        }
      } 
    }
    // Reached when no testing level accepts the answer, or with A when no level tests the question
    // at all.
    return letter;
  }

  /// <summary>
  /// Lists one line per answer, sorted by question name, each showing the per-question letter, the
  /// question name left-aligned in 50 characters and the answer type, with the lines joined by
  /// CRLF.
  /// </summary>
  public override string DebugOutput =>
    string.Join( "\r\n",
      Antwoorden.OrderBy( antwoord => antwoord.Key.VraagType.ToString() ).Select( antwoord => $"{GeefLabel(antwoord.Key.VraagType, antwoord.Value.AntwoordType)} {antwoord.Key.VraagType,-50} = {antwoord.Value.AntwoordType}" ) ) ;
}
