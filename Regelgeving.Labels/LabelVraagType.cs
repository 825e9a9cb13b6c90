/*
 * Lists the comfort and care label questions as one enum whose member names are a category or room
 * followed by an aspect, for example KoelingZtaGlas or HalDrempelAanwezigheid. The members carry
 * no explicit values, so each gets an integer in declaration order starting at 0, and adding or
 * removing a member shifts the number of every member after it. ZorgAnalyse finds the room
 * questions by building these names as strings and parsing them. Renaming one of those members
 * therefore makes its question text disappear without an error.
 */
namespace Regelgeving.Labels;

/// <summary>
/// De vragen van het comfort- en zorglabel, per categorie of ruimte.
/// </summary>
public enum LabelVraagType
{
  /// <summary>
  /// ZorgAnalyse's Badkamer plus Bereikbaarheid name matches no member here, so the bathroom gets
  /// no reachability question text.
  /// </summary>
  BadkamerDeurbreedteDoorgangsbreedte, BadkamerDoucheSoort, BadkamerDraaicirkelDiameter,
  /// <summary>
  /// Theme-prefixed questions such as BinnengeluidZonwering sit among the room ones; no theme
  /// equals one of ZorgAnalyse's six rooms, so they get no care text there.
  /// </summary>
  BadkamerDrempelAanwezigheid, BadkamerVerkeersruimteMinimaleBreedte, BinnengeluidZonwering,
  BinnenklimaatAfgifteVerwarming, BinnenklimaatAfzuigingBadruimte, BinnenklimaatAfzuigkap,
  BinnenklimaatCOsensor, BinnenklimaatDoorspuibaarheid, BinnenklimaatGebiedWitgoedSpui,
  BinnenklimaatOpwekkingVerwarming, BinnenklimaatRamenOpen, BinnenklimaatRamenOrientatie,
  BinnenklimaatSpuiRestgebied, BinnenklimaatToiletSpui, BinnenklimaatVentilatieCO2,
  BinnenklimaatVentilatieHoeveelheid, BinnenklimaatVentilatieroosters, BruikbaarheidBuitenruimten,
  BruikbaarheidKeuken, BruikbaarheidOverigeRuimten, BruikbaarheidSanitair, BruikbaarheidVertrekken,
  BuitengeluidIsolatieDak, BuitengeluidIsolatieGevel, BuitengeluidIsolatieVloer, BuitengeluidKieren,
  BuitengeluidMassadichtheid, BuitengeluidTypeGlas, BuitengeluidTypeRooster, DaglichtBuitenlampSensor,
  DaglichtEquivalenteOppervlakte, DaglichtLichtschakelaar, DaglichtRamenOrientatie, DaglichtRamenRestgebied,
  DaglichtZonwering, HalBereikbaarheid, HalDeurbreedteDoorgangsbreedte, HalDraaicirkelDiameter,
  HalDrempelAanwezigheid, HalVerkeersruimteMinimaleBreedte, HalVrijeGebruiksruimte, InstallatiegeluidBoiler,
  InstallatiegeluidKetel, InstallatiegeluidVentilatie, InstallatiegeluidWarmtepomp,
  /// <summary>
  /// KeukenBereikbaarWoonkamer is the only member with the BereikbaarWoonkamer aspect, so only the
  /// kitchen gets the question whether it borders the living room.
  /// </summary>
  KeukenBereikbaarWoonkamer, KeukenBereikbaarheid, KeukenBereikbaarheidToilet,
  KeukenDeurbreedteDoorgangsbreedte, KeukenDraaicirkelDiameter, KeukenDrempelAanwezigheid,
  KeukenVerkeersruimteMinimaleBreedte, KeukenVrijeGebruiksruimte, KoelingDaglichtHoeveelheid,
  KoelingDoorspuibaarheid, KoelingGoedeIsolatieVoldoendeKoeling, KoelingIsolatieDak, KoelingIsolatieGevel,
  KoelingIsolatieVloer, KoelingKieren, KoelingMassadichtheid, KoelingMeerdereThermostaten,
  KoelingOpwekkerType, KoelingRamenOpen, KoelingSlimmeThermostaat, KoelingSpuiRestgebied,
  KoelingTochtstrips, KoelingTypeGlas, KoelingVentilatieBypass, KoelingVentilatieCO2,
  KoelingVentilatieHoeveelheid, KoelingZonwering, KoelingZtaGlas, LuchtvochtigheidAfzuigingBadruimte,
  LuchtvochtigheidAfzuigkap, LuchtvochtigheidDoorspuibaarheid, LuchtvochtigheidGebiedWitgoedSpui,
  LuchtvochtigheidRamenOpen, LuchtvochtigheidRamenOrientatie, LuchtvochtigheidSpuiRestgebied,
  LuchtvochtigheidVentilatieHoeveelheid, LuchtvochtigheidVochtregelaar, SlaapkamerBereikbaarheid,
  SlaapkamerBereikbaarheidToilet, SlaapkamerDeurbreedteDoorgangsbreedte, SlaapkamerDraaicirkelDiameter,
  SlaapkamerDrempelAanwezigheid, SlaapkamerVerkeersruimteMinimaleBreedte, SlaapkamerVrijeGebruiksruimte,
  TochtIsolatieDak, TochtIsolatieGevel, TochtIsolatieVloer, TochtKieren, TochtTochtstrips, TochtTypeGlas,
  /// <summary>
  /// Only the toilet has the DeurBevestiging, DeurDraairichting, MinimaleAfmetingen and
  /// ToiletpotBevestiging questions.
  /// </summary>
  TochtTypeKozijn, ToiletBereikbaarheid, ToiletDeurBevestiging, ToiletDeurDraairichting,
  ToiletDeurbreedteDoorgangsbreedte, ToiletDrempelAanwezigheid, ToiletMinimaleAfmetingen,
  ToiletToiletpotBevestiging, VerwarmingDoorspuibaarheid, VerwarmingIsolatieDak, VerwarmingIsolatieGevel,
  VerwarmingIsolatieVloer, VerwarmingKieren, VerwarmingKoudebruggen, VerwarmingMassadichtheid,
  VerwarmingMeerdereThermostaten, VerwarmingOpwekkerType, VerwarmingPlaatsRadiatoren, VerwarmingRamenOpen,
  VerwarmingSlimmeThermostaat, VerwarmingTochtstrips, VerwarmingTypeGlas, VerwarmingTypeKozijn,
  VerwarmingVentilatieHoeveelheid, VerwarmingVentilatieWtW, VochtTypeKozijn, WoonkamerBereikbaarheid,
  WoonkamerBereikbaarheidToilet, WoonkamerDeurbreedteDoorgangsbreedte, WoonkamerDraaicirkelDiameter,
  /// <summary>
  /// The Eetmat and Zitmat questions exist only for Woonkamer.
  /// </summary>
  WoonkamerDrempelAanwezigheid, WoonkamerOppervlakteEetmat, WoonkamerOppervlakteZitmat,
  WoonkamerVerkeersruimteMinimaleBreedte, WoonkamerVrijeGebruiksruimte
}
