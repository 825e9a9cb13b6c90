/*
 * Builds, once during static initialization, a table from each care-label room question to its
 * Dutch text by combining every room with every aspect template. MaakVraagTeksten joins the room
 * key and aspect key into a member name and parses it as a LabelVraagType. On success it fills the
 * template's {0} with the room phrase.
 */
namespace Regelgeving.Labels;

using System;
using System.Collections.Generic;

/// <summary>
/// The questions of the care label. Each room's question is the room name followed by its aspect
/// (HalBereikbaarheid, ToiletMinimaleAfmetingen, ...); only a question that has a text here counts
/// in ZorgModel.BepaalPunten.
/// </summary>
public class ZorgAnalyse
{
  static readonly Dictionary<string, string> Ruimtes = new()
  {
    { "Hal", "de hal" }, { "Woonkamer", "de woonkamer" }, { "Keuken", "de keuken" },
    { "Slaapkamer", "de slaapkamer" }, { "Toilet", "het toilet" }, { "Badkamer", "de badkamer" }
  } ;

  static readonly Dictionary<string, string> Aspecten = new()
  {
    { "Bereikbaarheid", "Is {0} bereikbaar zonder trap?" },
    { "BereikbaarheidToilet", "Is vanuit {0} een toilet op dezelfde verdieping bereikbaar?" },
    { "BereikbaarWoonkamer", "Grenst {0} aan de woonkamer?" },
    { "DeurbreedteDoorgangsbreedte", "Is de vrije doorgang van de deur van {0} breed genoeg?" },
    { "DraaicirkelDiameter", "Past in {0} een draaicirkel van 1500 bij 1500 mm?" },
    { "DrempelAanwezigheid", "Heeft {0} een drempel?" },
    { "VerkeersruimteMinimaleBreedte", "Is de verkeersruimte in {0} minimaal 1100 mm breed?" },
    { "VrijeGebruiksruimte", "Is er naast de deur van {0} een vrije ruimte van 900 bij 900 mm?" },
    { "OppervlakteZitmat", "Past in {0} een zitgedeelte van 3300 bij 3300 mm?" },
    { "OppervlakteEetmat", "Past in {0} een eetgedeelte van 2500 bij 2500 mm?" },
    { "DeurBevestiging", "Zit de deur van {0} aan de lange zijde?" },
    { "DeurDraairichting", "Draait de deur van {0} naar buiten of is het een schuifdeur?" },
    { "MinimaleAfmetingen", "Is {0} minimaal 2200 bij 1650 of 1950 bij 1900 mm?" },
    { "ToiletpotBevestiging", "Staat de toiletpot in {0} aan de korte zijde?" },
    { "DoucheSoort", "Heeft {0} een inloopdouche?" }
  } ;

  /// <summary>
  /// Declared after Ruimtes and Aspecten because static initializers run in text order; moved above
  /// them, MaakVraagTeksten would find both still null and throw.
  /// </summary>
  public static readonly Dictionary<LabelVraagType, string> ZorgBuddyVraagTeksten = MaakVraagTeksten() ;

  static Dictionary<LabelVraagType, string> MaakVraagTeksten()
  {
    var teksten = new Dictionary<LabelVraagType, string>() ;
    foreach ( var ruimte in Ruimtes )
      foreach ( var aspect in Aspecten )
        if ( Enum.TryParse( ruimte.Key + aspect.Key, out LabelVraagType vraagType ) )
          teksten[ vraagType ] = string.Format( aspect.Value, ruimte.Value ) ;
    return teksten ;
  }
}
