/*
 * Derives a comfort questionnaire from a building instance model and scores it with fixed point
 * tables. Static dictionaries hold, per question type, its text, its possible answers and a
 * default, and per answer type a text and a point value. GeefVraag, GeefAntwoord and
 * VoegDefaultsToe build question and answer objects from these tables, so the tables must agree
 * with each other. Analyseer creates one ComfortModel and gives every question its default.
 * Inspections of insulation, climate systems, frames and appliances, then daylight,
 * purge-ventilation and rent-point calculations, overwrite answers without a room or per room or
 * area instance, so the call order decides which source wins.
 */
namespace Regelgeving.Labels
{
    using CYMELIA;
    using CYMELIA.HuurPunten;
    using LorsaLin;
    using DorviNo;
    using DhGebouwModel;
    using DhObject;
    using Regelgeving.Rapportage;
    using Regelgeving.Spui;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using Berekening = Regelgeving.NEN2057.Berekening;

    /// <summary>
    /// The class has no instance fields. Every call to Analyseer works only on the ComfortModel it
    /// creates and on the public static tables below. Because the tables are static and public,
    /// changing an entry at runtime affects every later analysis in the process, not just the next
    /// one. All lookups into them use the dictionary indexer. A key missing from any table
    /// therefore surfaces as a KeyNotFoundException in the middle of an analysis, when that
    /// question or answer is first built, and not when the type is initialised.
    /// </summary>
    public class ComfortAnalyse: LabelAnalyse
    {
        /// <summary>
        /// All categories currently carry the same weight of 1.0.
        /// </summary>
        public static Dictionary<ComfortCategorie, double> ComfortCategorieWeegfactoren = new Dictionary<ComfortCategorie, double> {
            { ComfortCategorie.Verwarmen,                    1.0 },
            { ComfortCategorie.Koelen,                       1.0 },
            { ComfortCategorie.Installatiegeluid,            1.0 },
            { ComfortCategorie.GeluidhinderBuiten,           1.0 },
            { ComfortCategorie.GeluidBinnen,                 1.0 },
            { ComfortCategorie.Daglicht,                     1.0 },
            { ComfortCategorie.Binnenklimaat,                1.0 },
            { ComfortCategorie.VochtInConstructie,           1.0 },
            { ComfortCategorie.Luchtvochtigheid,             1.0 },
            { ComfortCategorie.Tocht,                        1.0 },
            { ComfortCategorie.Bruikbaarheid,                1.0 },
        };

        /// <summary>
        /// Groups the question types per comfort category. A question listed here needs an entry in
        /// the text and answer tables below to be usable.
        /// </summary>
        public static Dictionary<ComfortCategorie, IEnumerable<LabelVraagType>> ComfortCategorieVragen = new Dictionary<ComfortCategorie, IEnumerable<LabelVraagType>> {
            { ComfortCategorie.Verwarmen, new []{
                LabelVraagType.VerwarmingOpwekkerType,
                LabelVraagType.VerwarmingVentilatieHoeveelheid,
                LabelVraagType.VerwarmingVentilatieWtW,
                LabelVraagType.VerwarmingMeerdereThermostaten,                
                LabelVraagType.VerwarmingSlimmeThermostaat,
                LabelVraagType.VerwarmingRamenOpen,
                LabelVraagType.VerwarmingDoorspuibaarheid,
                LabelVraagType.VerwarmingPlaatsRadiatoren,
                LabelVraagType.VerwarmingMassadichtheid,
                LabelVraagType.VerwarmingIsolatieGevel,
                LabelVraagType.VerwarmingIsolatieVloer,
                LabelVraagType.VerwarmingIsolatieDak,
                LabelVraagType.VerwarmingTochtstrips,
                LabelVraagType.VerwarmingKieren,
                LabelVraagType.VerwarmingTypeKozijn,
                LabelVraagType.VerwarmingTypeGlas,
                LabelVraagType.VerwarmingKoudebruggen
            } },
            { ComfortCategorie.Koelen, new [] {
                LabelVraagType.KoelingVentilatieHoeveelheid,
                LabelVraagType.KoelingVentilatieBypass,
                LabelVraagType.KoelingOpwekkerType,
                LabelVraagType.KoelingGoedeIsolatieVoldoendeKoeling,    
                LabelVraagType.KoelingVentilatieCO2,
                LabelVraagType.KoelingRamenOpen,
                LabelVraagType.KoelingDoorspuibaarheid,
                LabelVraagType.KoelingMeerdereThermostaten,
                LabelVraagType.KoelingSlimmeThermostaat,
                LabelVraagType.KoelingZonwering,
                LabelVraagType.KoelingSpuiRestgebied,
                LabelVraagType.KoelingMassadichtheid,
                LabelVraagType.KoelingIsolatieGevel,
                LabelVraagType.KoelingIsolatieVloer,
                LabelVraagType.KoelingIsolatieDak,
                LabelVraagType.KoelingTochtstrips,
                LabelVraagType.KoelingTypeGlas,
                LabelVraagType.KoelingZtaGlas,
            } },
            { ComfortCategorie.Installatiegeluid, new []  {
                LabelVraagType.InstallatiegeluidVentilatie,
                LabelVraagType.InstallatiegeluidWarmtepomp,
                LabelVraagType.InstallatiegeluidKetel,
                LabelVraagType.InstallatiegeluidBoiler,
            } },
            { ComfortCategorie.GeluidhinderBuiten, new [] {
                LabelVraagType.BuitengeluidTypeRooster,
                LabelVraagType.BuitengeluidMassadichtheid,
                LabelVraagType.BuitengeluidIsolatieGevel,
                LabelVraagType.BuitengeluidIsolatieVloer,
                LabelVraagType.BuitengeluidIsolatieDak,
                LabelVraagType.BuitengeluidKieren,
                LabelVraagType.BuitengeluidTypeGlas,
            } },
            { ComfortCategorie.GeluidBinnen, new [] {
                LabelVraagType.BinnengeluidZonwering,
            } },            
            { ComfortCategorie.Daglicht, new []  {
                LabelVraagType.DaglichtEquivalenteOppervlakte,
                LabelVraagType.DaglichtLichtschakelaar,
                LabelVraagType.DaglichtZonwering,
                LabelVraagType.DaglichtRamenOrientatie,
                LabelVraagType.DaglichtRamenRestgebied,
                LabelVraagType.DaglichtBuitenlampSensor,
            } },
            { ComfortCategorie.Binnenklimaat, new [] {
                LabelVraagType.BinnenklimaatVentilatieHoeveelheid,
                LabelVraagType.BinnenklimaatVentilatieCO2,
                LabelVraagType.BinnenklimaatAfgifteVerwarming,
                LabelVraagType.BinnenklimaatOpwekkingVerwarming,
                LabelVraagType.BinnenklimaatCOsensor,
                LabelVraagType.BinnenklimaatDoorspuibaarheid,
                LabelVraagType.BinnenklimaatRamenOpen,
                LabelVraagType.BinnenklimaatAfzuigkap,
                LabelVraagType.BinnenklimaatRamenOrientatie,                
                LabelVraagType.BinnenklimaatVentilatieroosters,                
                LabelVraagType.BinnenklimaatSpuiRestgebied,
                LabelVraagType.BinnenklimaatToiletSpui,
                LabelVraagType.BinnenklimaatAfzuigingBadruimte,
                LabelVraagType.BinnenklimaatGebiedWitgoedSpui,
            } },            
            { ComfortCategorie.VochtInConstructie, new[] {
                LabelVraagType.VochtTypeKozijn,
            } },
            { ComfortCategorie.Luchtvochtigheid, new[] {
                LabelVraagType.LuchtvochtigheidVentilatieHoeveelheid,                
                LabelVraagType.LuchtvochtigheidVochtregelaar,
                LabelVraagType.LuchtvochtigheidDoorspuibaarheid,
                LabelVraagType.LuchtvochtigheidRamenOpen,
                LabelVraagType.LuchtvochtigheidAfzuigkap,
                LabelVraagType.LuchtvochtigheidRamenOrientatie,
                LabelVraagType.LuchtvochtigheidSpuiRestgebied,
                LabelVraagType.LuchtvochtigheidAfzuigingBadruimte,
                LabelVraagType.LuchtvochtigheidGebiedWitgoedSpui,
            } },            
            { ComfortCategorie.Tocht, new[] {
                LabelVraagType.TochtIsolatieGevel,
                LabelVraagType.TochtIsolatieVloer,
                LabelVraagType.TochtIsolatieDak,
                LabelVraagType.TochtTochtstrips,
                LabelVraagType.TochtKieren,
                LabelVraagType.TochtTypeKozijn,
                LabelVraagType.TochtTypeGlas,
            } },
            { ComfortCategorie.Bruikbaarheid, new[] {                  
                LabelVraagType.BruikbaarheidVertrekken,
                LabelVraagType.BruikbaarheidOverigeRuimten,
                LabelVraagType.BruikbaarheidKeuken,
                LabelVraagType.BruikbaarheidSanitair,
                LabelVraagType.BruikbaarheidBuitenruimten,
            } }, 
        };

        /// <summary>
        /// Question text per question type, read with the indexer in GeefVraag and VoegDefaultsToe.
        /// Every question type that has an answer list must therefore have an entry here. Question
        /// types in different categories often share identical text, for example the four
        /// ventilation capacity questions and the four window-opening questions.
        /// KoelingDaglichtHoeveelheid has a text, an answer list and a default here but is not
        /// listed under any category in ComfortCategorieVragen. VoegDefaultsToe still gives it its
        /// default, and the daylight step answers it per living room.
        /// </summary>
        public static Dictionary<LabelVraagType, string> ComfortVraagTeksten = new Dictionary<LabelVraagType, string> {
            { LabelVraagType.VerwarmingOpwekkerType, "Hoe groot is de capaciteit van het verwarmingssysteem tov de warmtevraag?" },
            { LabelVraagType.VerwarmingVentilatieHoeveelheid, "Hoe groot is de capaciteit van het ventilatiesysteem?" },
            { LabelVraagType.KoelingVentilatieHoeveelheid, "Hoe groot is de capaciteit van het ventilatiesysteem?" },
            { LabelVraagType.BinnenklimaatVentilatieHoeveelheid, "Hoe groot is de capaciteit van het ventilatiesysteem?" },
            { LabelVraagType.LuchtvochtigheidVentilatieHoeveelheid, "Hoe groot is de capaciteit van het ventilatiesysteem?" },
            { LabelVraagType.VerwarmingVentilatieWtW, "Is het ventilatiesysteem voorzien van een wtw-unit?" },
            { LabelVraagType.KoelingVentilatieBypass, "Is het ventilatiesysteem voorzien van een bypass?" },            
            { LabelVraagType.KoelingOpwekkerType, "Is de woning voorzien van koeling?" },
            { LabelVraagType.KoelingGoedeIsolatieVoldoendeKoeling, "Indien goed geïsoleerd, is de woning voorzien van koeling en wtw/bypass?" },
            { LabelVraagType.InstallatiegeluidVentilatie, "Is het ventilatiesysteem uitgevoerd met geluiddempende maatregelen?" },
            { LabelVraagType.InstallatiegeluidWarmtepomp, "Is de warmtepomp uitgevoerd met geluiddempende maatregelen?" },
            { LabelVraagType.InstallatiegeluidKetel, "Is de cv-ketel uitgevoerd met geluiddempende maatregelen?" },
            { LabelVraagType.InstallatiegeluidBoiler, "Is de boiler uitgevoerd met geluiddempende maatregelen?" },
            { LabelVraagType.KoelingVentilatieCO2, "Is het ventilatiesysteem CO2-gestuurd?" },
            { LabelVraagType.BinnenklimaatVentilatieCO2, "Is het ventilatiesysteem CO2-gestuurd?" },
            { LabelVraagType.BinnenklimaatAfgifteVerwarming, "Wat is het afgiftesysteem van de verwarming?" },
            { LabelVraagType.BinnenklimaatOpwekkingVerwarming, "Wat voor type verwarmingssyteem wordt er gebruikt?" },
            { LabelVraagType.BinnenklimaatCOsensor, "Is er in de ruimte van de cv-ketel een koolmonoxide melder aanwezig?" },
            { LabelVraagType.LuchtvochtigheidVochtregelaar, "Is er een ontvochtiger/vochtregelaar aanwezig?" },            
            { LabelVraagType.KoelingDaglichtHoeveelheid, "Zijn ramen op O, Z of W met een grote equivalente daglichtoppervlakte voorzien van zonwering?" },
            { LabelVraagType.VerwarmingDoorspuibaarheid, "Is er voldoende doorspuibaarheid?" },
            { LabelVraagType.KoelingDoorspuibaarheid, "Is er voldoende doorspuibaarheid?" },
            { LabelVraagType.BinnenklimaatDoorspuibaarheid, "Is er voldoende doorspuibaarheid?" },
            { LabelVraagType.LuchtvochtigheidDoorspuibaarheid, "Is er voldoende doorspuibaarheid?" },
            { LabelVraagType.VerwarmingMeerdereThermostaten, "Is de woning voorzien van meerdere thermostaten voor verwarming?" },
            { LabelVraagType.KoelingMeerdereThermostaten, "Is de woning voorzien van meerdere thermostaten voor koeling?" },
            { LabelVraagType.VerwarmingSlimmeThermostaat, "Is de woning voorzien van een slimme thermostaat?" },
            { LabelVraagType.KoelingSlimmeThermostaat, "Is de woning voorzien van een slimme thermostaat?" },
            { LabelVraagType.VerwarmingRamenOpen, "Kunnen de ramen open?" },
            { LabelVraagType.KoelingRamenOpen, "Kunnen de ramen open?" },
            { LabelVraagType.BinnenklimaatRamenOpen, "Kunnen de ramen open?" },
            { LabelVraagType.LuchtvochtigheidRamenOpen, "Kunnen de ramen open?" },
            { LabelVraagType.VerwarmingPlaatsRadiatoren, "Bevinden de radiatoren zich nabij de ramen?" },
            { LabelVraagType.DaglichtEquivalenteOppervlakte, "Wat is de equivalente daglichtoppervlakte van de verblijfsgebieden?" },
            { LabelVraagType.DaglichtLichtschakelaar, "Wat voor type lichtschakelaar wordt er gebruikt?" },
            { LabelVraagType.DaglichtZonwering, "Is er zonwering aanwezig bij een equivalente daglichtoppervlakte van 20% of hoger?" },
            { LabelVraagType.BinnenklimaatAfzuigkap, "Is er een afzuigkap aanwezig?" },
            { LabelVraagType.LuchtvochtigheidAfzuigkap, "Is er een afzuigkap aanwezig?" },
            { LabelVraagType.DaglichtRamenOrientatie, "Heeft de ruimte ramen in meerdere geveldelen?" },
            { LabelVraagType.BinnenklimaatRamenOrientatie, "Heeft de ruimte ramen in meerdere geveldelen?" },
            { LabelVraagType.LuchtvochtigheidRamenOrientatie, "Heeft de ruimte ramen in meerdere geveldelen?" },
            { LabelVraagType.BinnenklimaatVentilatieroosters, "Wat voor type ventilatieroosters zijn er aanwezig?" },
            { LabelVraagType.DaglichtRamenRestgebied, "Heeft het restgebied een raam?" },
            { LabelVraagType.KoelingSpuiRestgebied, "Heeft het restgebied de mogelijkheid tot spuiventilatie?" },
            { LabelVraagType.BinnenklimaatSpuiRestgebied, "Heeft het restgebied de mogelijkheid tot spuiventilatie?" },
            { LabelVraagType.LuchtvochtigheidSpuiRestgebied, "Heeft het restgebied de mogelijkheid tot spuiventilatie?" },
            { LabelVraagType.KoelingZonwering, "Is er buitenzonwering aanwezig bij ramen die op het oosten, zuiden of westen geöriënteerd zijn?" },
            { LabelVraagType.BuitengeluidTypeRooster, "Zijn er suskasten toegepast?" },            
            { LabelVraagType.DaglichtBuitenlampSensor, "Heeft de buitenlamp een bewegingssensor?" },
            { LabelVraagType.BinnenklimaatToiletSpui, "Heeft de toiletruimte een te openen raam?" },
            { LabelVraagType.BinnenklimaatAfzuigingBadruimte, "Is er afzuiging aanwezig in de badruimte?" },
            { LabelVraagType.LuchtvochtigheidAfzuigingBadruimte, "Is er afzuiging aanwezig in de badruimte?" },
            { LabelVraagType.BinnenklimaatGebiedWitgoedSpui, "Heeft de ruimte met het witgoed toegang tot spuiventilatie?" },
            { LabelVraagType.LuchtvochtigheidGebiedWitgoedSpui, "Heeft de ruimte met het witgoed toegang tot spuiventilatie?" },            
            { LabelVraagType.VerwarmingMassadichtheid, "Wat is de massadichtheid van de wanden?" },
            { LabelVraagType.KoelingMassadichtheid, "Wat is de massadichtheid van de wanden?" },
            { LabelVraagType.BuitengeluidMassadichtheid, "Wat is de massadichtheid van de wanden?" },
            { LabelVraagType.VerwarmingIsolatieGevel, "Wanneer is de buitenwand (na)geïsoleerd?" },
            { LabelVraagType.VerwarmingIsolatieVloer, "Wanneer is de begane grondvloer (na)geïsoleerd?" },
            { LabelVraagType.VerwarmingIsolatieDak, "Wanneer is het dak (na)geïsoleerd?" },
            { LabelVraagType.KoelingIsolatieGevel, "Is de buitenwand (na)geïsoleerd?" },
            { LabelVraagType.KoelingIsolatieVloer, "Is de begane grondvloer (na)geïsoleerd?" },
            { LabelVraagType.KoelingIsolatieDak, "Is het dak (na)geïsoleerd?" },
            { LabelVraagType.BuitengeluidIsolatieGevel, "Is de buitenwand (na)geïsoleerd?" },
            { LabelVraagType.BuitengeluidIsolatieVloer, "Is de begane grondvloer (na)geïsoleerd?" },
            { LabelVraagType.BuitengeluidIsolatieDak, "Is het dak (na)geïsoleerd?" },
            { LabelVraagType.TochtIsolatieGevel, "Wanneer is de buitenwand (na)geïsoleerd?" },
            { LabelVraagType.TochtIsolatieVloer, "Wanneer is de begane grondvloer (na)geïsoleerd?" },
            { LabelVraagType.TochtIsolatieDak, "Wanneer is het dak (na)geïsoleerd?" },
            { LabelVraagType.VerwarmingTochtstrips, "Zijn de kozijnen voorzien van tochtstrips?" },
            { LabelVraagType.KoelingTochtstrips, "Zijn de kozijnen voorzien van tochtstrips?" },
            { LabelVraagType.TochtTochtstrips, "Zijn de kozijnen voorzien van tochtstrips?" },
            { LabelVraagType.VerwarmingKieren, "Zijn de kieren rondom de kozijnen kleiner dan 5mm?" },
            { LabelVraagType.KoelingKieren, "Zijn de kieren rondom de kozijnen kleiner dan 5mm?" },
            { LabelVraagType.BuitengeluidKieren, "Zijn de kieren rondom de kozijnen kleiner dan 5mm?" },
            { LabelVraagType.TochtKieren, "Zijn de kieren rondom de kozijnen kleiner dan 5mm?" },
            { LabelVraagType.VerwarmingTypeKozijn, "Welk type kozijn is er aanwezig?" },
            { LabelVraagType.VochtTypeKozijn, "Welk type kozijn is er aanwezig?" },
            { LabelVraagType.TochtTypeKozijn, "Welk type kozijn is er aanwezig?" },
            { LabelVraagType.VerwarmingTypeGlas, "Welk type glas is er aanwezig?" },
            { LabelVraagType.KoelingTypeGlas, "Welk type glas is er aanwezig?" },
            { LabelVraagType.BuitengeluidTypeGlas, "Welk type glas is er aanwezig?" },
            { LabelVraagType.TochtTypeGlas, "Welk type glas is er aanwezig?" },
            { LabelVraagType.KoelingZtaGlas, "Wat is de zta-waarde van het glas?" },
            { LabelVraagType.BinnengeluidZonwering, "Is de buitenzonwering handmatig of elektrisch bedienbaar?" },
            { LabelVraagType.VerwarmingKoudebruggen, "Zijn er koudebruggen aanwezig?" },
            { LabelVraagType.BruikbaarheidVertrekken, "Wat zijn de punten voor de vertrekken?" },
            { LabelVraagType.BruikbaarheidOverigeRuimten, "Wat zijn de punten voor de overige ruimten?" },
            { LabelVraagType.BruikbaarheidKeuken, "Wat zijn de punten voor de keuken?" },
            { LabelVraagType.BruikbaarheidSanitair, "Wat zijn de punten voor de sanitaire voorzieningen?" },
            { LabelVraagType.BruikbaarheidBuitenruimten, "Wat zijn de punten voor de buitenruimte?" }
        };

        /// <summary>
        /// Possible answers per question. The order matters in the shown code only through the
        /// default lookup, which picks by type, not by position.
        /// </summary>
        public static Dictionary<LabelVraagType, IEnumerable<LabelAntwoordType>> ComfortVraagAntwoorden = new Dictionary<LabelVraagType, IEnumerable<LabelAntwoordType>> {
            { LabelVraagType.VerwarmingOpwekkerType, new []{                
                LabelAntwoordType.VerwarmingOpwekkerCRofMoederhaard,
                LabelAntwoordType.VerwarmingOpwekkerElektrisch,
                LabelAntwoordType.VerwarmingOpwekkerExterneWarmtelevering,
                LabelAntwoordType.VerwarmingOpwekkerGaskachel,
                LabelAntwoordType.VerwarmingOpwekkerHR100,
                LabelAntwoordType.VerwarmingOpwekkerHR104,
                LabelAntwoordType.VerwarmingOpwekkerHR107,
                LabelAntwoordType.VerwarmingOpwekkerVR,
                LabelAntwoordType.VerwarmingOpwekkerWarmtepomp,
            } },
            { LabelVraagType.VerwarmingVentilatieHoeveelheid, new []{                
                LabelAntwoordType.VerwarmingVentilatieHoeveelheidNatuurlijk, 
                LabelAntwoordType.VerwarmingVentilatieHoeveelheidNtaD,
                LabelAntwoordType.VerwarmingVentilatieHoeveelheidNtaC,
                LabelAntwoordType.VerwarmingVentilatieHoeveelheidNtaB,
                LabelAntwoordType.VerwarmingVentilatieHoeveelheidNtaA,
            } },
            { LabelVraagType.KoelingVentilatieHoeveelheid, new []{                
                LabelAntwoordType.KoelingVentilatieHoeveelheidNatuurlijk, 
                LabelAntwoordType.KoelingVentilatieHoeveelheidNtaD,
                LabelAntwoordType.KoelingVentilatieHoeveelheidNtaC,
                LabelAntwoordType.KoelingVentilatieHoeveelheidNtaB,
                LabelAntwoordType.KoelingVentilatieHoeveelheidNtaA
            } },
            { LabelVraagType.BinnenklimaatVentilatieHoeveelheid, new []{                
                LabelAntwoordType.BinnenklimaatVentilatieHoeveelheidNatuurlijk, 
                LabelAntwoordType.BinnenklimaatVentilatieHoeveelheidNtaD,
                LabelAntwoordType.BinnenklimaatVentilatieHoeveelheidNtaC,
                LabelAntwoordType.BinnenklimaatVentilatieHoeveelheidNtaB,
                LabelAntwoordType.BinnenklimaatVentilatieHoeveelheidNtaA
            } },
            { LabelVraagType.LuchtvochtigheidVentilatieHoeveelheid, new []{                
                LabelAntwoordType.LuchtvochtigheidVentilatieHoeveelheidNatuurlijk, 
                LabelAntwoordType.LuchtvochtigheidVentilatieHoeveelheidNtaD,
                LabelAntwoordType.LuchtvochtigheidVentilatieHoeveelheidNtaC,
                LabelAntwoordType.LuchtvochtigheidVentilatieHoeveelheidNtaB,
                LabelAntwoordType.LuchtvochtigheidVentilatieHoeveelheidNtaA
            } },
            { LabelVraagType.VerwarmingVentilatieWtW, new []{                
                LabelAntwoordType.VerwarmingVentilatieWtWAanwezig, 
                LabelAntwoordType.VerwarmingVentilatieWtWNietAanwezig,
            } },
            { LabelVraagType.KoelingVentilatieBypass, new []{                
                LabelAntwoordType.KoelingVentilatieBypassAanwezig,
                LabelAntwoordType.KoelingVentilatieBypassNietAanwezig, 
            } },
            { LabelVraagType.KoelingOpwekkerType, new []{                
                LabelAntwoordType.KoelingOpwekkerGeen,
                LabelAntwoordType.KoelingOpwekkerLokaal,
                LabelAntwoordType.KoelingOpwekkerCentraal,               
            } },
            { LabelVraagType.KoelingGoedeIsolatieVoldoendeKoeling, new []{                
                LabelAntwoordType.KoelingGoedeIsolatieZonderKoelingMatigeVentilatie,
                LabelAntwoordType.KoelingGoedeIsolatieZonderKoelingGoedeVentilatie,
                LabelAntwoordType.KoelingGoedeIsolatieMetKoelingGoedeVentilatie,               
            } },
            { LabelVraagType.InstallatiegeluidVentilatie, new []{                
                LabelAntwoordType.InstallatiegeluidBoxOnbekend,
                LabelAntwoordType.InstallatiegeluidBoxNietVerend, 
                LabelAntwoordType.InstallatiegeluidBoxVerend,
                LabelAntwoordType.InstallatiegeluidBoxIsolatie, 
                LabelAntwoordType.InstallatiegeluidBoxIsolatieExtra,
            } },
            { LabelVraagType.InstallatiegeluidWarmtepomp, new []{                
                LabelAntwoordType.InstallatiegeluidBoxOnbekend,
                LabelAntwoordType.InstallatiegeluidBoxNietVerend,
                LabelAntwoordType.InstallatiegeluidBoxVerend,
                LabelAntwoordType.InstallatiegeluidBoxIsolatie,
                LabelAntwoordType.InstallatiegeluidBoxIsolatieExtra,
            } },
            { LabelVraagType.InstallatiegeluidKetel, new []{                
                LabelAntwoordType.InstallatiegeluidOnbekend,
                LabelAntwoordType.InstallatiegeluidNietVerend,
                LabelAntwoordType.InstallatiegeluidVerend,
            } },
            { LabelVraagType.InstallatiegeluidBoiler, new []{                
                LabelAntwoordType.InstallatiegeluidOnbekend,
                LabelAntwoordType.InstallatiegeluidNietVerend,
                LabelAntwoordType.InstallatiegeluidVerend,
            } },
            { LabelVraagType.KoelingVentilatieCO2, new []{                
                LabelAntwoordType.VentilatieCO2gestuurd,
                LabelAntwoordType.VentilatieNietCO2gestuurd,
            } },
            { LabelVraagType.BinnenklimaatAfgifteVerwarming, new []{                
                LabelAntwoordType.VerwarmingAfgifteLuchtverwarming,
                LabelAntwoordType.VerwarmingAfgifteHTRadiatoren,
                LabelAntwoordType.VerwarmingAfgifteLTRadiatoren,
                LabelAntwoordType.VerwarmingAfgifteLTVloerverwarming,
            } },
            { LabelVraagType.BinnenklimaatOpwekkingVerwarming, new []{                
                LabelAntwoordType.BinnenklimaatVerwarmingOpwekkerCRofMoederhaard,
                LabelAntwoordType.BinnenklimaatVerwarmingOpwekkerElektrisch,
                LabelAntwoordType.BinnenklimaatVerwarmingOpwekkerExterneWarmtelevering,
                LabelAntwoordType.BinnenklimaatVerwarmingOpwekkerGaskachel,
                LabelAntwoordType.BinnenklimaatVerwarmingOpwekkerHR100,
                LabelAntwoordType.BinnenklimaatVerwarmingOpwekkerHR104,
                LabelAntwoordType.BinnenklimaatVerwarmingOpwekkerHR107,
                LabelAntwoordType.BinnenklimaatVerwarmingOpwekkerVR,
                LabelAntwoordType.BinnenklimaatVerwarmingOpwekkerWarmtepomp,
            } },
            { LabelVraagType.BinnenklimaatCOsensor, new []{                
                LabelAntwoordType.COsensorNietAanwezig,
                LabelAntwoordType.COsensorAanwezig,
            } },
            { LabelVraagType.LuchtvochtigheidVochtregelaar, new []{                
                LabelAntwoordType.VochtregelaarNietAanwezig,
                LabelAntwoordType.VochtregelaarAanwezig,
            } },
            { LabelVraagType.KoelingDaglichtHoeveelheid, new []{                
                LabelAntwoordType.KoelingDaglichtWelZonwering, 
                LabelAntwoordType.KoelingDaglichtGeenZonweringAeqKleiner10,
                LabelAntwoordType.KoelingDaglichtGeenZonweringAeqGroter10,
                LabelAntwoordType.KoelingDaglichtGeenZonweringAeqGroter20,                
            } },
            { LabelVraagType.BinnenklimaatVentilatieCO2, new []{                
                LabelAntwoordType.VentilatieCO2gestuurd,
                LabelAntwoordType.VentilatieNietCO2gestuurd,
            } },
            { LabelVraagType.VerwarmingDoorspuibaarheid, new []{                
                LabelAntwoordType.VerwarmingDoorspuibaarheidVoldoende,
                LabelAntwoordType.VerwarmingDoorspuibaarheidNietVoldoende,
            } },
            { LabelVraagType.KoelingDoorspuibaarheid, new []{                
                LabelAntwoordType.KoelingDoorspuibaarheidVoldoende,
                LabelAntwoordType.KoelingDoorspuibaarheidNietVoldoende,
            } },
            { LabelVraagType.BinnenklimaatDoorspuibaarheid, new []{                
                LabelAntwoordType.DoorspuibaarheidVoldoende, 
                LabelAntwoordType.DoorspuibaarheidNietVoldoende,
            } },
            { LabelVraagType.LuchtvochtigheidDoorspuibaarheid, new []{                
                LabelAntwoordType.DoorspuibaarheidVoldoende, 
                LabelAntwoordType.DoorspuibaarheidNietVoldoende,
            } },
            { LabelVraagType.VerwarmingMeerdereThermostaten, new []{                
                LabelAntwoordType.ThermostaatEnkel,                
                LabelAntwoordType.ThermostaatMeerdere,
            } },
            { LabelVraagType.KoelingMeerdereThermostaten, new []{                
                LabelAntwoordType.ThermostaatEnkel,                
                LabelAntwoordType.ThermostaatMeerdere,
            } },
            { LabelVraagType.VerwarmingSlimmeThermostaat, new []{                
                LabelAntwoordType.ThermostaatHandmatig, 
                LabelAntwoordType.ThermostaatProgrammeerbaar,
                LabelAntwoordType.ThermostaatSlim,
            } },
            { LabelVraagType.KoelingSlimmeThermostaat, new []{                
                LabelAntwoordType.ThermostaatHandmatig, 
                LabelAntwoordType.ThermostaatProgrammeerbaar,
                LabelAntwoordType.ThermostaatSlim,
            } },
            { LabelVraagType.VerwarmingRamenOpen, new []{                
                LabelAntwoordType.VerwarmingRamenWelOpenVast,
                LabelAntwoordType.VerwarmingRamenWelOpenLos,
                LabelAntwoordType.VerwarmingRamenNietOpen,
            } },
            { LabelVraagType.KoelingRamenOpen, new []{                
                LabelAntwoordType.RamenWelOpenVast,
                LabelAntwoordType.RamenWelOpenLos,
                LabelAntwoordType.RamenNietOpen,
            } },
            { LabelVraagType.BinnenklimaatRamenOpen, new []{                
                LabelAntwoordType.RamenWelOpenVast,
                LabelAntwoordType.RamenWelOpenLos,
                LabelAntwoordType.RamenNietOpen,
            } },
            { LabelVraagType.LuchtvochtigheidRamenOpen, new []{                
                LabelAntwoordType.RamenWelOpenVast,
                LabelAntwoordType.RamenWelOpenLos,
                LabelAntwoordType.RamenNietOpen,
            } },
            { LabelVraagType.VerwarmingPlaatsRadiatoren, new []{                
                LabelAntwoordType.RadiatorenBijRamen,
                LabelAntwoordType.RadiatorenNietBijRamen,
            } },
            { LabelVraagType.BuitengeluidTypeRooster, new []{                
                LabelAntwoordType.TypeRoosterStandaard,
                LabelAntwoordType.TypeRoosterSuskast,
            } },
            { LabelVraagType.DaglichtEquivalenteOppervlakte, new []{
                LabelAntwoordType.DaglichtRuimteVoldoetNietGebiedVoldoetNiet,
                LabelAntwoordType.DaglichtRuimteVoldoetGebiedVoldoetNiet,
                LabelAntwoordType.DaglichtRuimteVoldoetGebiedGroter10,
                LabelAntwoordType.DaglichtRuimteVoldoetGebiedGroter15,
                LabelAntwoordType.DaglichtRuimteVoldoetGebiedGroter20,
            } },
            { LabelVraagType.DaglichtLichtschakelaar, new []{                
                LabelAntwoordType.LichtschakelaarStandaard,
                LabelAntwoordType.LichtschakelaarDimmer,
            } },
            { LabelVraagType.DaglichtZonwering, new []{
                LabelAntwoordType.DaglichtGeenZonweringAeqGroter30,
                LabelAntwoordType.DaglichtGeenZonweringAeqGroter20,
                LabelAntwoordType.DaglichtGeenZonweringAeqGroter15,
                LabelAntwoordType.DaglichtGeenZonweringAeqGroter10,
                LabelAntwoordType.DaglichtGeenZonweringAeqGroter5,
                LabelAntwoordType.DaglichtWelZonwering, 
            } },
            { LabelVraagType.BinnenklimaatAfzuigkap, new []{
                LabelAntwoordType.AfzuigkapNietAanwezig,
                LabelAntwoordType.AfzuigkapStandaard,
                LabelAntwoordType.AfzuigkapLuxe,
            } },
            { LabelVraagType.LuchtvochtigheidAfzuigkap, new []{
                LabelAntwoordType.AfzuigkapNietAanwezig,
                LabelAntwoordType.AfzuigkapStandaard,
                LabelAntwoordType.AfzuigkapLuxe,
            } },
            { LabelVraagType.DaglichtRamenOrientatie, new []{
                LabelAntwoordType.DaglichtRaamInEenOrientatie,
                LabelAntwoordType.DaglichtRaamInMeerOrientaties,
            } },
            { LabelVraagType.BinnenklimaatRamenOrientatie, new []{
                LabelAntwoordType.OrientatieRamenNietOpen,
                LabelAntwoordType.OrientatieRamenOpenInEenOrientatie,
                LabelAntwoordType.OrientatieRamenOpenInMeerOrientaties,
            } },
            { LabelVraagType.LuchtvochtigheidRamenOrientatie, new []{
                LabelAntwoordType.OrientatieRamenNietOpen,
                LabelAntwoordType.OrientatieRamenOpenInEenOrientatie,
                LabelAntwoordType.OrientatieRamenOpenInMeerOrientaties,
            } },
            { LabelVraagType.BinnenklimaatVentilatieroosters, new []{
                LabelAntwoordType.VentilatieroosterNietAanwezig,
                LabelAntwoordType.VentilatieroosterStandaard,
                LabelAntwoordType.VentilatieroosterZelfregelend,
            } },
            { LabelVraagType.DaglichtRamenRestgebied, new []{
                LabelAntwoordType.RestgebiedGeenRaam,
                LabelAntwoordType.RestgebiedRaamInBadkamer,
                LabelAntwoordType.RestgebiedWelRaam,
            } },
            { LabelVraagType.KoelingSpuiRestgebied, new []{
                LabelAntwoordType.RestgebiedGeenSpui,
                LabelAntwoordType.RestgebiedSpuiInBadkamer,
                LabelAntwoordType.RestgebiedWelSpui,
            } },
            { LabelVraagType.BinnenklimaatSpuiRestgebied, new []{
                LabelAntwoordType.RestgebiedGeenSpuiNegatief,
                LabelAntwoordType.RestgebiedSpuiInBadkamer,
                LabelAntwoordType.RestgebiedWelSpui,
            } },
            { LabelVraagType.LuchtvochtigheidSpuiRestgebied, new []{
                LabelAntwoordType.RestgebiedGeenSpuiNegatief,
                LabelAntwoordType.RestgebiedSpuiInBadkamer,
                LabelAntwoordType.RestgebiedWelSpui,
            } },
            { LabelVraagType.KoelingZonwering, new []{                
                LabelAntwoordType.KoelingZonweringNietAanwezig, 
                LabelAntwoordType.KoelingZonweringBinnenzonwering,
                LabelAntwoordType.KoelingZonweringBuitenzonwering,
            } },
            { LabelVraagType.DaglichtBuitenlampSensor, new []{                
                LabelAntwoordType.BuitenlampSensorNietAanwezig,
                LabelAntwoordType.BuitenlampSensorWelAanwezig,
            } },
            { LabelVraagType.BinnenklimaatToiletSpui, new []{                
                LabelAntwoordType.ToiletruimteRaamNietOpen,
                LabelAntwoordType.ToiletruimteRaamOpen,
            } },
            { LabelVraagType.BinnenklimaatAfzuigingBadruimte, new []{                
                LabelAntwoordType.BadkamerAfzuigingEenvoudig,
                LabelAntwoordType.BadkamerAfzuigingUitgebreid,
                LabelAntwoordType.BadkamerAfzuigingNietAanwezig,
            } },
            { LabelVraagType.LuchtvochtigheidAfzuigingBadruimte, new []{                
                LabelAntwoordType.BadkamerAfzuigingEenvoudig,
                LabelAntwoordType.BadkamerAfzuigingUitgebreid,
                LabelAntwoordType.BadkamerAfzuigingNietAanwezig,
            } },
            { LabelVraagType.BinnenklimaatGebiedWitgoedSpui, new []{                
                LabelAntwoordType.RuimteWitgoedGeenSpui,
                LabelAntwoordType.RuimteWitgoedWelSpui,
            } },
            { LabelVraagType.LuchtvochtigheidGebiedWitgoedSpui, new []{                
                LabelAntwoordType.RuimteWitgoedGeenSpui,
                LabelAntwoordType.RuimteWitgoedWelSpui,
            } },
            { LabelVraagType.VerwarmingMassadichtheid, new []{                
                LabelAntwoordType.MassadichtheidTraditioneelGemengdZwaar,
                LabelAntwoordType.MassadichtheidGemengdLicht,
                LabelAntwoordType.MassadichtheidLichtHoutskeletbouw,
            } },
            { LabelVraagType.KoelingMassadichtheid, new []{                
                LabelAntwoordType.MassadichtheidTraditioneelGemengdZwaar,
                LabelAntwoordType.MassadichtheidGemengdLicht,
                LabelAntwoordType.MassadichtheidLichtHoutskeletbouw,
            } },
            { LabelVraagType.BuitengeluidMassadichtheid, new []{                
                LabelAntwoordType.MassadichtheidTraditioneelGemengdZwaar,
                LabelAntwoordType.MassadichtheidGemengdLicht,
                LabelAntwoordType.MassadichtheidLichtHoutskeletbouw,
            } },
            { LabelVraagType.VerwarmingIsolatieGevel, new []{
                LabelAntwoordType.IsolatieNietAanwezigGeenSpouw,
                LabelAntwoordType.IsolatieNietAanwezigWelSpouw,
                LabelAntwoordType.IsolatiePeriode1980_1990,
                LabelAntwoordType.IsolatiePeriode1990_2000,
                LabelAntwoordType.IsolatiePeriode2000_2010,
                LabelAntwoordType.IsolatiePeriode2010_heden,
                LabelAntwoordType.IsolatieNieuwbouw,
            } },
            { LabelVraagType.VerwarmingIsolatieVloer, new []{                
                LabelAntwoordType.IsolatieNietAanwezig,
                LabelAntwoordType.IsolatiePeriode1980_1990,
                LabelAntwoordType.IsolatiePeriode1990_2000,
                LabelAntwoordType.IsolatiePeriode2000_2010,
                LabelAntwoordType.IsolatiePeriode2010_heden,
                LabelAntwoordType.IsolatieNieuwbouw,
            } },
            { LabelVraagType.VerwarmingIsolatieDak, new []{                
                LabelAntwoordType.IsolatieNietAanwezig,
                LabelAntwoordType.IsolatiePeriode1980_1990,
                LabelAntwoordType.IsolatiePeriode1990_2000,
                LabelAntwoordType.IsolatiePeriode2000_2010,
                LabelAntwoordType.IsolatiePeriode2010_heden,
                LabelAntwoordType.IsolatieNieuwbouw,
            } },
            { LabelVraagType.KoelingIsolatieGevel, new []{
                LabelAntwoordType.KoelingIsolatieGevelNietAanwezigGeenSpouw,
                LabelAntwoordType.KoelingIsolatieGevelNietAanwezigWelSpouw, 
                LabelAntwoordType.KoelingIsolatieGevelAanwezig,
            } },
            { LabelVraagType.KoelingIsolatieVloer, new []{
                LabelAntwoordType.KoelingIsolatieNietAanwezig,
                LabelAntwoordType.KoelingIsolatieAanwezig,
            } },
            { LabelVraagType.KoelingIsolatieDak, new []{
                LabelAntwoordType.KoelingIsolatieNietAanwezig,
                LabelAntwoordType.KoelingIsolatieAanwezig,
            } },
            { LabelVraagType.BuitengeluidIsolatieGevel, new []{                
                LabelAntwoordType.BuitengeluidIsolatieGevelNietAanwezigGeenSpouw, 
                LabelAntwoordType.BuitengeluidIsolatieGevelNietAanwezigWelSpouw,
                LabelAntwoordType.BuitengeluidIsolatieGevelPeriode1980_2010,
                LabelAntwoordType.BuitengeluidIsolatieGevelPeriode2010_Nieuwbouw,
            } },
            { LabelVraagType.BuitengeluidIsolatieVloer, new []{                
                LabelAntwoordType.BuitengeluidIsolatieNietAanwezig,
                LabelAntwoordType.BuitengeluidIsolatieAanwezig,
            } },
            { LabelVraagType.BuitengeluidIsolatieDak, new []{                
                LabelAntwoordType.BuitengeluidIsolatieNietAanwezig,
                LabelAntwoordType.BuitengeluidIsolatieAanwezig,
            } },
            { LabelVraagType.TochtIsolatieGevel, new []{                
                LabelAntwoordType.TochtIsolatieGevelNietAanwezigGeenSpouw,
                LabelAntwoordType.TochtIsolatieGevelNietAanwezigWelSpouw,
                LabelAntwoordType.IsolatiePeriode1980_1990,
                LabelAntwoordType.IsolatiePeriode1990_2000,
                LabelAntwoordType.IsolatiePeriode2000_2010,
                LabelAntwoordType.IsolatiePeriode2010_heden,
                LabelAntwoordType.IsolatieNieuwbouw,
            } },
            { LabelVraagType.TochtIsolatieVloer, new []{                
                LabelAntwoordType.TochtIsolatieVloerNietAanwezig,
                LabelAntwoordType.IsolatiePeriode1980_1990,
                LabelAntwoordType.IsolatiePeriode1990_2000,
                LabelAntwoordType.IsolatiePeriode2000_2010,
                LabelAntwoordType.IsolatiePeriode2010_heden,
                LabelAntwoordType.IsolatieNieuwbouw,
            } },
            { LabelVraagType.TochtIsolatieDak, new []{
                LabelAntwoordType.TochtIsolatieDakNietAanwezig,
                LabelAntwoordType.IsolatiePeriode1980_1990,
                LabelAntwoordType.IsolatiePeriode1990_2000,
                LabelAntwoordType.IsolatiePeriode2000_2010,
                LabelAntwoordType.IsolatiePeriode2010_heden,
                LabelAntwoordType.IsolatieNieuwbouw,
            } },
            { LabelVraagType.VerwarmingTochtstrips, new []{                
                LabelAntwoordType.TochtstripsAanwezig, 
                LabelAntwoordType.TochtstripsNietAanwezig,                
            } },
            { LabelVraagType.KoelingTochtstrips, new []{                
                LabelAntwoordType.TochtstripsAanwezig, 
                LabelAntwoordType.TochtstripsNietAanwezig,                
            } },
            { LabelVraagType.TochtTochtstrips, new []{                
                LabelAntwoordType.TochtstripsAanwezig, 
                LabelAntwoordType.TochtstripsNietAanwezig,                
            } },
            { LabelVraagType.VerwarmingKieren, new []{                
                LabelAntwoordType.KierenKleinerDan5mm, 
                LabelAntwoordType.KierenGroterDan5mm,
            } },
            { LabelVraagType.KoelingKieren, new []{                
                LabelAntwoordType.KierenKleinerDan5mm, 
                LabelAntwoordType.KierenGroterDan5mm,
            } },
            { LabelVraagType.BuitengeluidKieren, new []{                
                LabelAntwoordType.KierenKleinerDan5mm, 
                LabelAntwoordType.KierenGroterDan5mm,
            } },
            { LabelVraagType.TochtKieren, new []{                
                LabelAntwoordType.KierenKleinerDan5mm, 
                LabelAntwoordType.KierenGroterDan5mm,
            } },
            { LabelVraagType.VerwarmingTypeKozijn, new []{                
                LabelAntwoordType.VerwarmingKozijnenHout, 
                LabelAntwoordType.VerwarmingKozijnenKunstof,
                LabelAntwoordType.VerwarmingKozijnenAluminium,
                LabelAntwoordType.VerwarmingKozijnenOverige,
            } },
            { LabelVraagType.VochtTypeKozijn, new []{                
                LabelAntwoordType.VochtKozijnenHout, 
                LabelAntwoordType.VochtKozijnenKunstof,
                LabelAntwoordType.VochtKozijnenAluminium,
                LabelAntwoordType.VochtKozijnenOverige,
            } },
            { LabelVraagType.TochtTypeKozijn, new []{                
                LabelAntwoordType.TochtKozijnenHout, 
                LabelAntwoordType.TochtKozijnenKunstof,
                LabelAntwoordType.TochtKozijnenAluminium,
                LabelAntwoordType.TochtKozijnenOverige,
            } },
            { LabelVraagType.VerwarmingTypeGlas, new []{                
                LabelAntwoordType.TypeGlasEnkel,
                LabelAntwoordType.TypeGlasVoorzet,
                LabelAntwoordType.TypeGlasDubbel,
                LabelAntwoordType.TypeGlasHr,
                LabelAntwoordType.TypeGlasHrPlus,
                LabelAntwoordType.TypeGlasHrPlusPlus,
                LabelAntwoordType.TypeGlasHrPlusPlusPlus,
            } },
            { LabelVraagType.KoelingTypeGlas, new []{                                
                LabelAntwoordType.KoelingTypeGlasEnkel,
                LabelAntwoordType.KoelingTypeGlasVoorzet,
                LabelAntwoordType.KoelingTypeGlasDubbel,
                LabelAntwoordType.KoelingTypeGlasHr,
                LabelAntwoordType.KoelingTypeGlasHrPlus,
                LabelAntwoordType.KoelingTypeGlasHrPlusPlus,
                LabelAntwoordType.KoelingTypeGlasHrPlusPlusPlus,
            } },
            { LabelVraagType.BuitengeluidTypeGlas, new []{                
                LabelAntwoordType.TypeGlasEnkel,
                LabelAntwoordType.TypeGlasVoorzet,
                LabelAntwoordType.TypeGlasDubbel,
                LabelAntwoordType.TypeGlasHr,
                LabelAntwoordType.TypeGlasHrPlus,
                LabelAntwoordType.TypeGlasHrPlusPlus,
                LabelAntwoordType.TypeGlasHrPlusPlusPlus,
            } },
            { LabelVraagType.TochtTypeGlas, new []{                
                LabelAntwoordType.TypeGlasEnkel,
                LabelAntwoordType.TypeGlasVoorzet,
                LabelAntwoordType.TypeGlasDubbel,
                LabelAntwoordType.TypeGlasHr,
                LabelAntwoordType.TypeGlasHrPlus,
                LabelAntwoordType.TypeGlasHrPlusPlus,
                LabelAntwoordType.TypeGlasHrPlusPlusPlus,
            } },
            { LabelVraagType.KoelingZtaGlas, new []{                
                LabelAntwoordType.ZtaGroterDan40,
                LabelAntwoordType.ZtaKleinerOfGelijk40, 
            } },
            { LabelVraagType.BinnengeluidZonwering, new []{                
                LabelAntwoordType.BinnengeluidZonweringHandmatig, 
                LabelAntwoordType.BinnengeluidZonweringElektrisch,
            } },
            { LabelVraagType.VerwarmingKoudebruggen, new []{                
                LabelAntwoordType.KoudebruggenAanwezig,
                LabelAntwoordType.KoudebruggenNietAanwezig, 
            } },
            { LabelVraagType.BruikbaarheidVertrekken, new []{
                LabelAntwoordType.BruikbaarheidVertrekken,
                LabelAntwoordType.BruikbaarheidVertrekkenMax, 
            } },
            { LabelVraagType.BruikbaarheidOverigeRuimten, new []{
                LabelAntwoordType.BruikbaarheidOverigeRuimten,
                LabelAntwoordType.BruikbaarheidOverigeRuimtenMax, 
            } },
            { LabelVraagType.BruikbaarheidKeuken, new []{
                LabelAntwoordType.BruikbaarheidKeuken, 
                LabelAntwoordType.BruikbaarheidKeukenMax,                
            } },
            { LabelVraagType.BruikbaarheidSanitair, new []{
                LabelAntwoordType.BruikbaarheidSanitair, 
                LabelAntwoordType.BruikbaarheidSanitairMax,               
            } },
            { LabelVraagType.BruikbaarheidBuitenruimten, new []{
                LabelAntwoordType.BruikbaarheidBuitenruimten,
                LabelAntwoordType.BruikbaarheidBuitenruimtenMax,
            } }
        };

        /// <summary>
        /// Default answer per question, used when the model gives no data. Each must appear in that
        /// question's answer list.
        /// </summary>
        public static Dictionary<LabelVraagType, LabelAntwoordType> ComfortVraagDefaultAntwoorden = new Dictionary<LabelVraagType, LabelAntwoordType> {
            { LabelVraagType.VerwarmingOpwekkerType, LabelAntwoordType.VerwarmingOpwekkerVR},
            { LabelVraagType.VerwarmingVentilatieHoeveelheid, LabelAntwoordType.VerwarmingVentilatieHoeveelheidNtaC},
            { LabelVraagType.KoelingVentilatieHoeveelheid, LabelAntwoordType.KoelingVentilatieHoeveelheidNtaC},
            { LabelVraagType.BinnenklimaatVentilatieHoeveelheid, LabelAntwoordType.BinnenklimaatVentilatieHoeveelheidNtaC},
            { LabelVraagType.LuchtvochtigheidVentilatieHoeveelheid, LabelAntwoordType.LuchtvochtigheidVentilatieHoeveelheidNtaC},
            { LabelVraagType.VerwarmingVentilatieWtW, LabelAntwoordType.VerwarmingVentilatieWtWNietAanwezig},
            { LabelVraagType.KoelingVentilatieBypass, LabelAntwoordType.KoelingVentilatieBypassNietAanwezig},            
            { LabelVraagType.KoelingOpwekkerType, LabelAntwoordType.KoelingOpwekkerGeen},
            { LabelVraagType.KoelingGoedeIsolatieVoldoendeKoeling, LabelAntwoordType.KoelingGoedeIsolatieZonderKoelingGoedeVentilatie},
            { LabelVraagType.InstallatiegeluidVentilatie, LabelAntwoordType.InstallatiegeluidBoxOnbekend},
            { LabelVraagType.InstallatiegeluidWarmtepomp, LabelAntwoordType.InstallatiegeluidBoxOnbekend},
            { LabelVraagType.InstallatiegeluidKetel, LabelAntwoordType.InstallatiegeluidOnbekend},
            { LabelVraagType.InstallatiegeluidBoiler, LabelAntwoordType.InstallatiegeluidOnbekend},
            { LabelVraagType.KoelingVentilatieCO2, LabelAntwoordType.VentilatieNietCO2gestuurd},
            { LabelVraagType.BinnenklimaatVentilatieCO2, LabelAntwoordType.VentilatieNietCO2gestuurd},
            { LabelVraagType.BinnenklimaatAfgifteVerwarming, LabelAntwoordType.VerwarmingAfgifteHTRadiatoren},
            { LabelVraagType.BinnenklimaatOpwekkingVerwarming, LabelAntwoordType.BinnenklimaatVerwarmingOpwekkerVR},
            { LabelVraagType.BinnenklimaatCOsensor, LabelAntwoordType.COsensorNietAanwezig},
            { LabelVraagType.LuchtvochtigheidVochtregelaar, LabelAntwoordType.VochtregelaarNietAanwezig},            
            { LabelVraagType.KoelingDaglichtHoeveelheid, LabelAntwoordType.KoelingDaglichtGeenZonweringAeqGroter20},
            { LabelVraagType.VerwarmingDoorspuibaarheid, LabelAntwoordType.VerwarmingDoorspuibaarheidVoldoende},
            { LabelVraagType.KoelingDoorspuibaarheid, LabelAntwoordType.KoelingDoorspuibaarheidVoldoende},
            { LabelVraagType.BinnenklimaatDoorspuibaarheid, LabelAntwoordType.DoorspuibaarheidVoldoende},
            { LabelVraagType.LuchtvochtigheidDoorspuibaarheid, LabelAntwoordType.DoorspuibaarheidVoldoende},
            { LabelVraagType.VerwarmingMeerdereThermostaten, LabelAntwoordType.ThermostaatEnkel},
            { LabelVraagType.KoelingMeerdereThermostaten, LabelAntwoordType.ThermostaatEnkel},
            { LabelVraagType.VerwarmingSlimmeThermostaat, LabelAntwoordType.ThermostaatHandmatig},
            { LabelVraagType.KoelingSlimmeThermostaat, LabelAntwoordType.ThermostaatHandmatig},
            { LabelVraagType.VerwarmingRamenOpen, LabelAntwoordType.VerwarmingRamenWelOpenLos},
            { LabelVraagType.KoelingRamenOpen, LabelAntwoordType.RamenWelOpenLos},
            { LabelVraagType.BinnenklimaatRamenOpen, LabelAntwoordType.RamenWelOpenLos},
            { LabelVraagType.LuchtvochtigheidRamenOpen, LabelAntwoordType.RamenWelOpenLos},
            { LabelVraagType.VerwarmingPlaatsRadiatoren, LabelAntwoordType.RadiatorenNietBijRamen},
            { LabelVraagType.BuitengeluidTypeRooster, LabelAntwoordType.TypeRoosterStandaard},
            { LabelVraagType.DaglichtEquivalenteOppervlakte, LabelAntwoordType.DaglichtRuimteVoldoetGebiedGroter10},
            { LabelVraagType.DaglichtLichtschakelaar, LabelAntwoordType.LichtschakelaarStandaard},
            { LabelVraagType.DaglichtZonwering, LabelAntwoordType.DaglichtGeenZonweringAeqGroter10},
            { LabelVraagType.BinnenklimaatAfzuigkap, LabelAntwoordType.AfzuigkapStandaard},
            { LabelVraagType.LuchtvochtigheidAfzuigkap, LabelAntwoordType.AfzuigkapStandaard},
            { LabelVraagType.DaglichtRamenOrientatie, LabelAntwoordType.DaglichtRaamInEenOrientatie},
            { LabelVraagType.BinnenklimaatRamenOrientatie, LabelAntwoordType.OrientatieRamenNietOpen},
            { LabelVraagType.LuchtvochtigheidRamenOrientatie, LabelAntwoordType.OrientatieRamenNietOpen},
            { LabelVraagType.BinnenklimaatVentilatieroosters, LabelAntwoordType.VentilatieroosterStandaard},
            { LabelVraagType.DaglichtRamenRestgebied, LabelAntwoordType.RestgebiedGeenRaam},
            { LabelVraagType.KoelingSpuiRestgebied, LabelAntwoordType.RestgebiedGeenSpui},
            { LabelVraagType.BinnenklimaatSpuiRestgebied, LabelAntwoordType.RestgebiedGeenSpuiNegatief},
            { LabelVraagType.LuchtvochtigheidSpuiRestgebied, LabelAntwoordType.RestgebiedGeenSpuiNegatief},
            { LabelVraagType.KoelingZonwering, LabelAntwoordType.KoelingZonweringNietAanwezig}, 
            { LabelVraagType.DaglichtBuitenlampSensor, LabelAntwoordType.BuitenlampSensorNietAanwezig},
            { LabelVraagType.BinnenklimaatToiletSpui, LabelAntwoordType.ToiletruimteRaamNietOpen},
            { LabelVraagType.BinnenklimaatAfzuigingBadruimte, LabelAntwoordType.BadkamerAfzuigingEenvoudig},
            { LabelVraagType.LuchtvochtigheidAfzuigingBadruimte, LabelAntwoordType.BadkamerAfzuigingEenvoudig},
            { LabelVraagType.BinnenklimaatGebiedWitgoedSpui, LabelAntwoordType.RuimteWitgoedGeenSpui},
            { LabelVraagType.LuchtvochtigheidGebiedWitgoedSpui, LabelAntwoordType.RuimteWitgoedGeenSpui},
            { LabelVraagType.VerwarmingMassadichtheid, LabelAntwoordType.MassadichtheidLichtHoutskeletbouw},
            { LabelVraagType.KoelingMassadichtheid, LabelAntwoordType.MassadichtheidLichtHoutskeletbouw},
            { LabelVraagType.BuitengeluidMassadichtheid, LabelAntwoordType.MassadichtheidLichtHoutskeletbouw},
            { LabelVraagType.VerwarmingIsolatieGevel, LabelAntwoordType.IsolatiePeriode1980_1990},
            { LabelVraagType.VerwarmingIsolatieVloer, LabelAntwoordType.IsolatiePeriode1980_1990},
            { LabelVraagType.VerwarmingIsolatieDak, LabelAntwoordType.IsolatiePeriode1980_1990},
            { LabelVraagType.KoelingIsolatieGevel, LabelAntwoordType.KoelingIsolatieGevelNietAanwezigWelSpouw},
            { LabelVraagType.KoelingIsolatieVloer, LabelAntwoordType.KoelingIsolatieNietAanwezig},
            { LabelVraagType.KoelingIsolatieDak, LabelAntwoordType.KoelingIsolatieNietAanwezig},
            { LabelVraagType.BuitengeluidIsolatieGevel, LabelAntwoordType.BuitengeluidIsolatieGevelNietAanwezigWelSpouw},
            { LabelVraagType.BuitengeluidIsolatieVloer, LabelAntwoordType.BuitengeluidIsolatieNietAanwezig},
            { LabelVraagType.BuitengeluidIsolatieDak, LabelAntwoordType.BuitengeluidIsolatieNietAanwezig},
            { LabelVraagType.TochtIsolatieGevel, LabelAntwoordType.IsolatiePeriode1980_1990},
            { LabelVraagType.TochtIsolatieVloer, LabelAntwoordType.TochtIsolatieVloerNietAanwezig},
            { LabelVraagType.TochtIsolatieDak, LabelAntwoordType.TochtIsolatieDakNietAanwezig},
            { LabelVraagType.VerwarmingTochtstrips, LabelAntwoordType.TochtstripsNietAanwezig},
            { LabelVraagType.KoelingTochtstrips, LabelAntwoordType.TochtstripsNietAanwezig},
            { LabelVraagType.TochtTochtstrips, LabelAntwoordType.TochtstripsNietAanwezig},
            { LabelVraagType.VerwarmingKieren, LabelAntwoordType.KierenKleinerDan5mm},
            { LabelVraagType.KoelingKieren, LabelAntwoordType.KierenKleinerDan5mm},
            { LabelVraagType.BuitengeluidKieren, LabelAntwoordType.KierenKleinerDan5mm},
            { LabelVraagType.TochtKieren, LabelAntwoordType.KierenKleinerDan5mm},
            { LabelVraagType.VerwarmingTypeKozijn, LabelAntwoordType.VerwarmingKozijnenHout},
            { LabelVraagType.VochtTypeKozijn, LabelAntwoordType.VochtKozijnenHout},
            { LabelVraagType.TochtTypeKozijn, LabelAntwoordType.TochtKozijnenHout},
            { LabelVraagType.VerwarmingTypeGlas, LabelAntwoordType.TypeGlasDubbel},
            { LabelVraagType.KoelingTypeGlas, LabelAntwoordType.KoelingTypeGlasDubbel},
            { LabelVraagType.BuitengeluidTypeGlas, LabelAntwoordType.TypeGlasDubbel},
            { LabelVraagType.TochtTypeGlas, LabelAntwoordType.TypeGlasDubbel},
            { LabelVraagType.KoelingZtaGlas, LabelAntwoordType.ZtaGroterDan40},
            { LabelVraagType.BinnengeluidZonwering, LabelAntwoordType.BinnengeluidZonweringHandmatig},
            { LabelVraagType.VerwarmingKoudebruggen, LabelAntwoordType.KoudebruggenNietAanwezig},
            { LabelVraagType.BruikbaarheidVertrekken, LabelAntwoordType.BruikbaarheidVertrekken},
            { LabelVraagType.BruikbaarheidOverigeRuimten, LabelAntwoordType.BruikbaarheidOverigeRuimten},
            { LabelVraagType.BruikbaarheidKeuken, LabelAntwoordType.BruikbaarheidKeuken},
            { LabelVraagType.BruikbaarheidSanitair, LabelAntwoordType.BruikbaarheidSanitair},
            { LabelVraagType.BruikbaarheidBuitenruimten, LabelAntwoordType.BruikbaarheidBuitenruimten}            
        };

        /// <summary>
        /// Display text per answer type, read with the indexer by GeefVraag, GeefAntwoord and
        /// VoegDefaultsToe. One answer type can serve several questions. For example,
        /// RamenWelOpenLos is an option of the cooling, indoor-climate and humidity window
        /// questions, so its one text appears under each. Different answer types may also carry the
        /// same text, such as RestgebiedGeenSpui and RestgebiedGeenSpuiNegatief. These two differ
        /// only in their points, 0 against -10, so the text alone cannot tell them apart in a
        /// report.
        /// </summary>
        public static Dictionary<LabelAntwoordType, string> ComfortAntwoordTeksten = new Dictionary<LabelAntwoordType, string> {
            { LabelAntwoordType.VerwarmingOpwekkerExterneWarmtelevering, "Externe warmtelevering" },
            { LabelAntwoordType.VerwarmingOpwekkerWarmtepomp, "Warmtepomp" },
            { LabelAntwoordType.VerwarmingOpwekkerHR107, "HR107 ketel" },
            { LabelAntwoordType.VerwarmingOpwekkerHR104, "HR104 ketel" },
            { LabelAntwoordType.VerwarmingOpwekkerHR100, "HR100 ketel" },
            { LabelAntwoordType.VerwarmingOpwekkerVR, "VR ketel" },
            { LabelAntwoordType.VerwarmingOpwekkerCRofMoederhaard, "CR ketel of moederhaard" },
            { LabelAntwoordType.VerwarmingOpwekkerElektrisch, "Elektrische verwarming" },
            { LabelAntwoordType.VerwarmingOpwekkerGaskachel, "Gaskachel" },
            { LabelAntwoordType.VerwarmingVentilatieHoeveelheidNatuurlijk, "Natuurlijke ventilatie" },
            { LabelAntwoordType.VerwarmingVentilatieHoeveelheidNtaD, "NTA klasse D" },
            { LabelAntwoordType.VerwarmingVentilatieHoeveelheidNtaC, "NTA klasse C" },
            { LabelAntwoordType.VerwarmingVentilatieHoeveelheidNtaB, "NTA klasse B" },
            { LabelAntwoordType.VerwarmingVentilatieHoeveelheidNtaA, "NTA klasse A" },
            { LabelAntwoordType.KoelingVentilatieHoeveelheidNatuurlijk, "Natuurlijke ventilatie" },
            { LabelAntwoordType.KoelingVentilatieHoeveelheidNtaD, "NTA klasse D" },
            { LabelAntwoordType.KoelingVentilatieHoeveelheidNtaC, "NTA klasse C" },
            { LabelAntwoordType.KoelingVentilatieHoeveelheidNtaB, "NTA klasse B" },
            { LabelAntwoordType.KoelingVentilatieHoeveelheidNtaA, "NTA klasse A" },
            { LabelAntwoordType.BinnenklimaatVentilatieHoeveelheidNatuurlijk, "Natuurlijke ventilatie" },
            { LabelAntwoordType.BinnenklimaatVentilatieHoeveelheidNtaD, "NTA klasse D" },
            { LabelAntwoordType.BinnenklimaatVentilatieHoeveelheidNtaC, "NTA klasse C" },
            { LabelAntwoordType.BinnenklimaatVentilatieHoeveelheidNtaB, "NTA klasse B" },
            { LabelAntwoordType.BinnenklimaatVentilatieHoeveelheidNtaA, "NTA klasse A" },
            { LabelAntwoordType.LuchtvochtigheidVentilatieHoeveelheidNatuurlijk, "Natuurlijke ventilatie" },
            { LabelAntwoordType.LuchtvochtigheidVentilatieHoeveelheidNtaD, "NTA klasse D" },
            { LabelAntwoordType.LuchtvochtigheidVentilatieHoeveelheidNtaC, "NTA klasse C" },
            { LabelAntwoordType.LuchtvochtigheidVentilatieHoeveelheidNtaB, "NTA klasse B" },
            { LabelAntwoordType.LuchtvochtigheidVentilatieHoeveelheidNtaA, "NTA klasse A" },
            { LabelAntwoordType.VerwarmingVentilatieWtWNietAanwezig, "Geen WtW aanwezig" },
            { LabelAntwoordType.VerwarmingVentilatieWtWAanwezig, "Wel WtW aanwezig" },
            { LabelAntwoordType.KoelingVentilatieBypassNietAanwezig, "Geen bypass aanwezig" },
            { LabelAntwoordType.KoelingVentilatieBypassAanwezig, "Wel bypass aanwezig" },                       
            { LabelAntwoordType.KoelingOpwekkerGeen, "Geen koeling" },
            { LabelAntwoordType.KoelingOpwekkerLokaal, "Lokale koeling" },
            { LabelAntwoordType.KoelingOpwekkerCentraal, "Centrale koeling" },
            { LabelAntwoordType.KoelingGoedeIsolatieMetKoelingGoedeVentilatie, "Koelsysteem en WtW met bypass aanwezig" },            
            { LabelAntwoordType.KoelingGoedeIsolatieZonderKoelingGoedeVentilatie, "Geen koelsysteem, wel WtW met bypass aanwezig" },
            { LabelAntwoordType.KoelingGoedeIsolatieZonderKoelingMatigeVentilatie, "Geen koelsysteem en geen WtW met bypass aanwezig"},
            { LabelAntwoordType.InstallatiegeluidBoxOnbekend, "Onbekend" },
            { LabelAntwoordType.InstallatiegeluidBoxNietVerend, "Niet verend opgehangen" },
            { LabelAntwoordType.InstallatiegeluidBoxVerend, "Verend opgehangen" },
            { LabelAntwoordType.InstallatiegeluidBoxIsolatie, "Geluidsisolerende box" },
            { LabelAntwoordType.InstallatiegeluidBoxIsolatieExtra, "Extra geluidsisolerende box" },
            { LabelAntwoordType.InstallatiegeluidOnbekend, "Onbekend" },
            { LabelAntwoordType.InstallatiegeluidNietVerend, "Niet verend opgehangen" },
            { LabelAntwoordType.InstallatiegeluidVerend, "Verend opgehangen" },
            { LabelAntwoordType.VentilatieCO2gestuurd, "CO2-gestuurd ventilatiesysteem" },
            { LabelAntwoordType.VentilatieNietCO2gestuurd, "Geen CO2-gestuurd ventilatiesysteem" },
            { LabelAntwoordType.VerwarmingAfgifteLTVloerverwarming, "Lage temperatuur vloerverwarming" },
            { LabelAntwoordType.VerwarmingAfgifteLTRadiatoren, "Lage temperatuur radiatoren" },
            { LabelAntwoordType.VerwarmingAfgifteHTRadiatoren, "Hoge temperatuur radiatoren" },
            { LabelAntwoordType.VerwarmingAfgifteLuchtverwarming, "Luchtverwarming" },
            { LabelAntwoordType.BinnenklimaatVerwarmingOpwekkerExterneWarmtelevering, "Externe warmtelevering" },
            { LabelAntwoordType.BinnenklimaatVerwarmingOpwekkerWarmtepomp, "Warmtepomp" },
            { LabelAntwoordType.BinnenklimaatVerwarmingOpwekkerHR107, "HR107 ketel" },
            { LabelAntwoordType.BinnenklimaatVerwarmingOpwekkerHR104, "HR104 ketel" },
            { LabelAntwoordType.BinnenklimaatVerwarmingOpwekkerHR100, "HR100 ketel" },
            { LabelAntwoordType.BinnenklimaatVerwarmingOpwekkerVR, "VR ketel" },
            { LabelAntwoordType.BinnenklimaatVerwarmingOpwekkerCRofMoederhaard, "CR ketel of moederhaard" },
            { LabelAntwoordType.BinnenklimaatVerwarmingOpwekkerElektrisch, "Elektrische verwarming" },
            { LabelAntwoordType.BinnenklimaatVerwarmingOpwekkerGaskachel, "Gaskachel" },
            { LabelAntwoordType.COsensorAanwezig, "Koolmonoxide sensor aanwezig" },
            { LabelAntwoordType.COsensorNietAanwezig, "Koolmonoxide sensor niet aanwezig" },
            { LabelAntwoordType.VochtregelaarAanwezig, "Vochtregelaar aanwezig" },
            { LabelAntwoordType.VochtregelaarNietAanwezig, "Vochtregelaar niet aanwezig" },                        
            { LabelAntwoordType.KoelingDaglichtWelZonwering, "Zonwering aanwezig bij ramen op O, Z of W" },
            { LabelAntwoordType.KoelingDaglichtGeenZonweringAeqKleiner10, "Geen zonwering, Aeq < 10%" },
            { LabelAntwoordType.KoelingDaglichtGeenZonweringAeqGroter10, "Geen zonwering, Aeq < 20%" },
            { LabelAntwoordType.KoelingDaglichtGeenZonweringAeqGroter20, "Geen zonwering, Aeq >= 20%" },            
            { LabelAntwoordType.VerwarmingDoorspuibaarheidVoldoende, "Voldoende doorspuibaarheid" },
            { LabelAntwoordType.VerwarmingDoorspuibaarheidNietVoldoende, "Onvoldoende doorspuibaarheid" },
            { LabelAntwoordType.KoelingDoorspuibaarheidVoldoende, "Voldoende doorspuibaarheid" },
            { LabelAntwoordType.KoelingDoorspuibaarheidNietVoldoende, "Onvoldoende doorspuibaarheid" },
            { LabelAntwoordType.DoorspuibaarheidVoldoende, "Voldoende doorspuibaarheid" },
            { LabelAntwoordType.DoorspuibaarheidNietVoldoende, "Onvoldoende doorspuibaarheid" },
            { LabelAntwoordType.ThermostaatEnkel, "Eén thermostaat" },
            { LabelAntwoordType.ThermostaatMeerdere, "Meerdere thermostaten" },
            { LabelAntwoordType.ThermostaatHandmatig, "Handmatige thermostaat" },
            { LabelAntwoordType.ThermostaatProgrammeerbaar, "Programmeerbare thermostaat" },
            { LabelAntwoordType.ThermostaatSlim, "Slimme thermostaat" },
            { LabelAntwoordType.VerwarmingRamenNietOpen, "Ramen kunnen niet open" },
            { LabelAntwoordType.VerwarmingRamenWelOpenLos, "Ramen kunnen wel open, niet vastgezet" },
            { LabelAntwoordType.VerwarmingRamenWelOpenVast, "Ramen kunnen wel open en vastgezet" },
            { LabelAntwoordType.RamenNietOpen, "Ramen kunnen niet open" },
            { LabelAntwoordType.RamenWelOpenLos, "Ramen kunnen wel open, niet vastgezet" },
            { LabelAntwoordType.RamenWelOpenVast, "Ramen kunnen wel open en vastgezet" },
            { LabelAntwoordType.RadiatorenBijRamen, "Radiatoren bevinden zich dicht bij de ramen" },
            { LabelAntwoordType.RadiatorenNietBijRamen, "Radiatoren bevinden zich niet dicht bij de ramen" },
            { LabelAntwoordType.TypeRoosterStandaard, "Standaard ventilatieroosters" },
            { LabelAntwoordType.TypeRoosterSuskast, "Suskasten" },
            { LabelAntwoordType.DaglichtRuimteVoldoetNietGebiedVoldoetNiet, "Verblijfsruimte en verblijfsgebied voldoen niet aan Bouwbesluit" },
            { LabelAntwoordType.DaglichtRuimteVoldoetGebiedVoldoetNiet, "Verblijfsruimte voldoet wel, verblijfsgebied voldoet niet aan Bouwbesluit" },
            { LabelAntwoordType.DaglichtRuimteVoldoetGebiedGroter10, "Verblijfsruimte en verblijfsgebied voldoen beide aan Bouwsluit" },
            { LabelAntwoordType.DaglichtRuimteVoldoetGebiedGroter15, "Verblijfsruimte voldoet, Aeq verblijfsgebied > 15%" },
            { LabelAntwoordType.DaglichtRuimteVoldoetGebiedGroter20, "Verblijfsruimte voldoet, Aeq verblijfsgebied > 20%" },
            { LabelAntwoordType.LichtschakelaarStandaard, "Standaard lichtschakelaar" },
            { LabelAntwoordType.LichtschakelaarDimmer, "Dimmer" },
            { LabelAntwoordType.DaglichtGeenZonweringAeqGroter30, "Geen zonwering, Aeq > 30%" },
            { LabelAntwoordType.DaglichtGeenZonweringAeqGroter20, "Geen zonwering, Aeq > 20%" },
            { LabelAntwoordType.DaglichtGeenZonweringAeqGroter15, "Geen zonwering, Aeq > 15%" },
            { LabelAntwoordType.DaglichtGeenZonweringAeqGroter10, "Geen zonwering, Aeq > 10%" },
            { LabelAntwoordType.DaglichtGeenZonweringAeqGroter5, "Geen zonwering, Aeq > 5%" },
            { LabelAntwoordType.DaglichtWelZonwering, "Zonwering aanwezig" },
            { LabelAntwoordType.AfzuigkapNietAanwezig, "Geen afzuigkap" },
            { LabelAntwoordType.AfzuigkapStandaard, "Niet-regelbare afzuigkap" },
            { LabelAntwoordType.AfzuigkapLuxe, "Regelbare afzuigkap" },
            { LabelAntwoordType.DaglichtRaamInEenOrientatie, "Raam in één oriëntatie" },
            { LabelAntwoordType.DaglichtRaamInMeerOrientaties, "Raam in meerdere oriëntaties" },
            { LabelAntwoordType.OrientatieRamenNietOpen, "Ramen kunnen niet open" },
            { LabelAntwoordType.OrientatieRamenOpenInEenOrientatie, "Ramen kunnen open in één oriëntatie" },
            { LabelAntwoordType.OrientatieRamenOpenInMeerOrientaties, "Ramen kunnen open in meerdere oriëntaties" },
            { LabelAntwoordType.VentilatieroosterNietAanwezig, "Geen ventilatieroosters" },
            { LabelAntwoordType.VentilatieroosterStandaard, "Standaard ventilatieroosters" },
            { LabelAntwoordType.VentilatieroosterZelfregelend, "Zelfregelende ventilatieroosters" },
            { LabelAntwoordType.RestgebiedWelRaam, "Raam aanwezig" },
            { LabelAntwoordType.RestgebiedRaamInBadkamer, "Raam alleen in badkamer" },
            { LabelAntwoordType.RestgebiedGeenRaam, "Geen raam aanwezig" },
            { LabelAntwoordType.RestgebiedWelSpui, "Spuiventilatie aanwezig" },
            { LabelAntwoordType.RestgebiedSpuiInBadkamer, "Spuiventilatie alleen in badkamer" },
            { LabelAntwoordType.RestgebiedGeenSpui, "Geen spuiventilatie aanwezig" },
            { LabelAntwoordType.RestgebiedGeenSpuiNegatief, "Geen spuiventilatie aanwezig" },
            { LabelAntwoordType.KoelingZonweringNietAanwezig, "Geen zonwering" },
            { LabelAntwoordType.KoelingZonweringBinnenzonwering, "Binnenzonwering" },
            { LabelAntwoordType.KoelingZonweringBuitenzonwering, "Buitenzonwering" },
            { LabelAntwoordType.BuitenlampSensorNietAanwezig, "Geen sensor" },
            { LabelAntwoordType.BuitenlampSensorWelAanwezig, "Bewegingssensor" },
            { LabelAntwoordType.ToiletruimteRaamNietOpen, "Raam kan niet open" },
            { LabelAntwoordType.ToiletruimteRaamOpen, "Raam kan wel open" },
            { LabelAntwoordType.BadkamerAfzuigingNietAanwezig, "Geen afzuiging aanwezig" },
            { LabelAntwoordType.BadkamerAfzuigingEenvoudig, "Niet-regelbare afzuiging" },
            { LabelAntwoordType.BadkamerAfzuigingUitgebreid, "Regelbare afzuiging" },
            { LabelAntwoordType.RuimteWitgoedGeenSpui, "Geen spuiventilatie mogelijk" },
            { LabelAntwoordType.RuimteWitgoedWelSpui, "Wel spuiventilatie mogelijk" },
            { LabelAntwoordType.MassadichtheidTraditioneelGemengdZwaar, "Traditioneel gemengd zwaar" },
            { LabelAntwoordType.MassadichtheidGemengdLicht, "Gemengd licht" },
            { LabelAntwoordType.MassadichtheidLichtHoutskeletbouw, "Houtskeletbouw" },
            { LabelAntwoordType.IsolatieNietAanwezig, "Geen isolatie" },
            { LabelAntwoordType.IsolatieNietAanwezigGeenSpouw, "Geen isolatie, geen spouw" },
            { LabelAntwoordType.IsolatieNietAanwezigWelSpouw, "Geen isolatie, wel spouw" },
            { LabelAntwoordType.IsolatiePeriode1980_1990, "(Na)geïsoleerd 1980 - 1990" },
            { LabelAntwoordType.IsolatiePeriode1990_2000, "(Na)geïsoleerd 1990 - 2000" },
            { LabelAntwoordType.IsolatiePeriode2000_2010, "(Na)geïsoleerd 2000 - 2010" },
            { LabelAntwoordType.IsolatiePeriode2010_heden, "(Na)geïsoleerd 2010 - heden" },
            { LabelAntwoordType.IsolatieNieuwbouw, "Nieuwbouw" },
            { LabelAntwoordType.KoelingIsolatieGevelAanwezig, "Wel (na)geïsoleerd" },
            { LabelAntwoordType.KoelingIsolatieGevelNietAanwezigWelSpouw, "Niet (na)geïsoleerd, wel spouw" },
            { LabelAntwoordType.KoelingIsolatieGevelNietAanwezigGeenSpouw, "Niet (na)geïsoleerd, geen spouw" },
            { LabelAntwoordType.KoelingIsolatieAanwezig, "Wel (na)geïsoleerd" },
            { LabelAntwoordType.KoelingIsolatieNietAanwezig, "Niet (na)geïsoleerd" },
            { LabelAntwoordType.BuitengeluidIsolatieGevelPeriode2010_Nieuwbouw, "(Na)geïsoleerd 2010 - heden of nieuwbouw" },
            { LabelAntwoordType.BuitengeluidIsolatieGevelPeriode1980_2010, "(Na)geïsoleerd 1980 - 2010" },
            { LabelAntwoordType.BuitengeluidIsolatieGevelNietAanwezigWelSpouw, "Niet (na)geïsoleerd, wel spouw" },
            { LabelAntwoordType.BuitengeluidIsolatieGevelNietAanwezigGeenSpouw, "Niet (na)geïsoleerd, geen spouw" },
            { LabelAntwoordType.BuitengeluidIsolatieAanwezig, "Wel (na)geïsoleerd" },
            { LabelAntwoordType.BuitengeluidIsolatieNietAanwezig, "Niet (na)geïsoleerd" },
            { LabelAntwoordType.TochtIsolatieGevelNietAanwezigWelSpouw, "Niet (na)geïsoleerd, wel spouw" },
            { LabelAntwoordType.TochtIsolatieGevelNietAanwezigGeenSpouw, "Niet (na)geïsoleerd, geen spouw" },
            { LabelAntwoordType.TochtIsolatieVloerNietAanwezig, "Niet (na)geïsoleerd" },
            { LabelAntwoordType.TochtIsolatieDakNietAanwezig, "Niet (na)geïsoleerd" },
            { LabelAntwoordType.TochtstripsAanwezig, "Tochtstrips aanwezig" },
            { LabelAntwoordType.TochtstripsNietAanwezig, "Geen tochtstrips aanwezig" },
            { LabelAntwoordType.KierenKleinerDan5mm, "Kieren < 5mm" },
            { LabelAntwoordType.KierenGroterDan5mm, "Kieren > 5mm" },
            { LabelAntwoordType.VerwarmingKozijnenKunstof, "Kunstof kozijnen" },
            { LabelAntwoordType.VerwarmingKozijnenHout, "Houten kozijnen" },
            { LabelAntwoordType.VerwarmingKozijnenAluminium, "Aluminium kozijnen" },
            { LabelAntwoordType.VerwarmingKozijnenOverige, "Overige kozijnen" },
            { LabelAntwoordType.VochtKozijnenKunstof, "Kunstof kozijnen" },
            { LabelAntwoordType.VochtKozijnenHout, "Houten kozijnen" },
            { LabelAntwoordType.VochtKozijnenAluminium, "Aluminium kozijnen" },
            { LabelAntwoordType.VochtKozijnenOverige, "Overige kozijnen" },
            { LabelAntwoordType.TochtKozijnenKunstof, "Kunstof kozijnen" },
            { LabelAntwoordType.TochtKozijnenHout, "Houten kozijnen" },
            { LabelAntwoordType.TochtKozijnenAluminium, "Aluminium kozijnen" },
            { LabelAntwoordType.TochtKozijnenOverige, "Overige kozijnen" },
            { LabelAntwoordType.TypeGlasHrPlusPlusPlus, "HR+++ glas" },
            { LabelAntwoordType.TypeGlasHrPlusPlus, "HR++ glas" },
            { LabelAntwoordType.TypeGlasHrPlus, "HR+ glas" },
            { LabelAntwoordType.TypeGlasHr, "HR glas" },
            { LabelAntwoordType.TypeGlasDubbel, "Dubbel glas" },
            { LabelAntwoordType.TypeGlasVoorzet, "Voorzetraam" },
            { LabelAntwoordType.TypeGlasEnkel, "Enkel glas" },
            { LabelAntwoordType.KoelingTypeGlasHrPlusPlusPlus, "HR+++ glas" },
            { LabelAntwoordType.KoelingTypeGlasHrPlusPlus, "HR++ glas" },
            { LabelAntwoordType.KoelingTypeGlasHrPlus, "HR+ glas" },
            { LabelAntwoordType.KoelingTypeGlasHr, "HR glas" },
            { LabelAntwoordType.KoelingTypeGlasDubbel, "Dubbel glas" },
            { LabelAntwoordType.KoelingTypeGlasVoorzet, "Voorzetraam" },
            { LabelAntwoordType.KoelingTypeGlasEnkel, "Enkel glas" },
            { LabelAntwoordType.ZtaKleinerOfGelijk40, "ZTA <= 40%" },
            { LabelAntwoordType.ZtaGroterDan40, "ZTA > 40 %" },
            { LabelAntwoordType.BinnengeluidZonweringHandmatig, "Zonwering handmatig" },
            { LabelAntwoordType.BinnengeluidZonweringElektrisch, "Zonwering elektrisch" },
            { LabelAntwoordType.KoudebruggenAanwezig, "Koudebruggen aanwezig" },
            { LabelAntwoordType.KoudebruggenNietAanwezig, "Geen koudebruggen aanwezig" },
            { LabelAntwoordType.BruikbaarheidVertrekken, "Punten bruikbaarheid vertrekken" },
            { LabelAntwoordType.BruikbaarheidVertrekkenMax, "Maximale punten bruikbaarheid vertrekken" },
            { LabelAntwoordType.BruikbaarheidOverigeRuimten, "Punten bruikbaarheid overige ruimten" },
            { LabelAntwoordType.BruikbaarheidOverigeRuimtenMax, "Maximale punten bruikbaarheid overige ruimten" },
            { LabelAntwoordType.BruikbaarheidKeuken, "Punten bruikbaarheid keuken" },
            { LabelAntwoordType.BruikbaarheidKeukenMax, "Maximale punten bruikbaarheid keuken" },
            { LabelAntwoordType.BruikbaarheidSanitair, "Punten bruikbaarheid sanitair" },
            { LabelAntwoordType.BruikbaarheidSanitairMax, "Maximale punten bruikbaarheid sanitair" },
            { LabelAntwoordType.BruikbaarheidBuitenruimten, "Punten bruikbaarheid buitenruimten" },
            { LabelAntwoordType.BruikbaarheidBuitenruimtenMax, "Maximale punten bruikbaarheid buitenruimten" },
        };

        /// <summary>
        /// Points per answer. The "Max" entries for usability hold the upper bound per part, while
        /// the plain entries start at 0 and are replaced by the calculated rent points.
        /// </summary>
        public static Dictionary<LabelAntwoordType, int> ComfortAntwoordPunten = new Dictionary<LabelAntwoordType, int> {
            { LabelAntwoordType.VerwarmingOpwekkerExterneWarmtelevering,            100 },
            { LabelAntwoordType.VerwarmingOpwekkerWarmtepomp,                       100 },
            { LabelAntwoordType.VerwarmingOpwekkerHR107,                            100 },
            { LabelAntwoordType.VerwarmingOpwekkerHR104,                             50 },
            { LabelAntwoordType.VerwarmingOpwekkerHR100,                             20 },
            { LabelAntwoordType.VerwarmingOpwekkerVR,                                 0 },
            { LabelAntwoordType.VerwarmingOpwekkerCRofMoederhaard,                  -10 },
            { LabelAntwoordType.VerwarmingOpwekkerElektrisch,                        50 },
            { LabelAntwoordType.VerwarmingOpwekkerGaskachel,                        -20 },
            { LabelAntwoordType.VerwarmingVentilatieHoeveelheidNatuurlijk,          -50 },
            { LabelAntwoordType.VerwarmingVentilatieHoeveelheidNtaD,                -20 },
            { LabelAntwoordType.VerwarmingVentilatieHoeveelheidNtaC,                  0 },
            { LabelAntwoordType.VerwarmingVentilatieHoeveelheidNtaB,                  0 },
            { LabelAntwoordType.VerwarmingVentilatieHoeveelheidNtaA,                  0 },
            { LabelAntwoordType.KoelingVentilatieHoeveelheidNatuurlijk,             -10 },
            { LabelAntwoordType.KoelingVentilatieHoeveelheidNtaD,                   -20 },
            { LabelAntwoordType.KoelingVentilatieHoeveelheidNtaC,                    50 },
            { LabelAntwoordType.KoelingVentilatieHoeveelheidNtaB,                   100 },
            { LabelAntwoordType.KoelingVentilatieHoeveelheidNtaA,                   200 },
            { LabelAntwoordType.BinnenklimaatVentilatieHoeveelheidNatuurlijk,         0 },
            { LabelAntwoordType.BinnenklimaatVentilatieHoeveelheidNtaD,             -20 },
            { LabelAntwoordType.BinnenklimaatVentilatieHoeveelheidNtaC,              10 },
            { LabelAntwoordType.BinnenklimaatVentilatieHoeveelheidNtaB,             100 },
            { LabelAntwoordType.BinnenklimaatVentilatieHoeveelheidNtaA,             100 },
            { LabelAntwoordType.LuchtvochtigheidVentilatieHoeveelheidNatuurlijk,      0 },
            { LabelAntwoordType.LuchtvochtigheidVentilatieHoeveelheidNtaD,          -50 },
            { LabelAntwoordType.LuchtvochtigheidVentilatieHoeveelheidNtaC,           10 },
            { LabelAntwoordType.LuchtvochtigheidVentilatieHoeveelheidNtaB,           20 },
            { LabelAntwoordType.LuchtvochtigheidVentilatieHoeveelheidNtaA,          100 },
            { LabelAntwoordType.VerwarmingVentilatieWtWNietAanwezig,                  0 },
            { LabelAntwoordType.VerwarmingVentilatieWtWAanwezig,                    100 },
            { LabelAntwoordType.KoelingVentilatieBypassNietAanwezig,                  0 },
            { LabelAntwoordType.KoelingVentilatieBypassAanwezig,                    100 },            
            { LabelAntwoordType.KoelingOpwekkerGeen,                                  0 },
            { LabelAntwoordType.KoelingOpwekkerLokaal,                              100 },
            { LabelAntwoordType.KoelingOpwekkerCentraal,                            200 },
            { LabelAntwoordType.KoelingGoedeIsolatieMetKoelingGoedeVentilatie,        50 },            
            { LabelAntwoordType.KoelingGoedeIsolatieZonderKoelingGoedeVentilatie,      0 },
            { LabelAntwoordType.KoelingGoedeIsolatieZonderKoelingMatigeVentilatie,   -50 },
            { LabelAntwoordType.InstallatiegeluidBoxOnbekend,                         0 },
            { LabelAntwoordType.InstallatiegeluidBoxNietVerend,                      10 },
            { LabelAntwoordType.InstallatiegeluidBoxVerend,                          20 },
            { LabelAntwoordType.InstallatiegeluidBoxIsolatie,                        50 },
            { LabelAntwoordType.InstallatiegeluidBoxIsolatieExtra,                  100 },
            { LabelAntwoordType.InstallatiegeluidOnbekend,                            0 },
            { LabelAntwoordType.InstallatiegeluidNietVerend,                         10 },
            { LabelAntwoordType.InstallatiegeluidVerend,                            100 },
            { LabelAntwoordType.VentilatieCO2gestuurd,                              100 },
            { LabelAntwoordType.VentilatieNietCO2gestuurd,                            0 },
            { LabelAntwoordType.VerwarmingAfgifteLTVloerverwarming,                  50 },
            { LabelAntwoordType.VerwarmingAfgifteLTRadiatoren,                       20 },
            { LabelAntwoordType.VerwarmingAfgifteHTRadiatoren,                       10 },
            { LabelAntwoordType.VerwarmingAfgifteLuchtverwarming,                     0 },
            { LabelAntwoordType.BinnenklimaatVerwarmingOpwekkerExterneWarmtelevering,100 },
            { LabelAntwoordType.BinnenklimaatVerwarmingOpwekkerWarmtepomp,           100 },
            { LabelAntwoordType.BinnenklimaatVerwarmingOpwekkerHR107,                 20 },
            { LabelAntwoordType.BinnenklimaatVerwarmingOpwekkerHR104,                  0 },
            { LabelAntwoordType.BinnenklimaatVerwarmingOpwekkerHR100,                  0 },
            { LabelAntwoordType.BinnenklimaatVerwarmingOpwekkerVR,                     0 },
            { LabelAntwoordType.BinnenklimaatVerwarmingOpwekkerCRofMoederhaard,      -10 },
            { LabelAntwoordType.BinnenklimaatVerwarmingOpwekkerElektrisch,           -10 },
            { LabelAntwoordType.BinnenklimaatVerwarmingOpwekkerGaskachel,            -20 },
            { LabelAntwoordType.COsensorAanwezig,                                     20 },
            { LabelAntwoordType.COsensorNietAanwezig,                                  0 },
            { LabelAntwoordType.VochtregelaarAanwezig,                               100 },
            { LabelAntwoordType.VochtregelaarNietAanwezig,                             0 },            
            { LabelAntwoordType.KoelingDaglichtWelZonwering,                           0 },
            { LabelAntwoordType.KoelingDaglichtGeenZonweringAeqKleiner10,              0 },
            { LabelAntwoordType.KoelingDaglichtGeenZonweringAeqGroter10,             -10 },
            { LabelAntwoordType.KoelingDaglichtGeenZonweringAeqGroter20,             -50 },
            { LabelAntwoordType.VerwarmingDoorspuibaarheidVoldoende,                   0 },
            { LabelAntwoordType.VerwarmingDoorspuibaarheidNietVoldoende,             -20 },
            { LabelAntwoordType.KoelingDoorspuibaarheidVoldoende,                     20 },
            { LabelAntwoordType.KoelingDoorspuibaarheidNietVoldoende,                -50 },
            { LabelAntwoordType.DoorspuibaarheidVoldoende,                           100 },
            { LabelAntwoordType.DoorspuibaarheidNietVoldoende,                      -100 },
            { LabelAntwoordType.ThermostaatEnkel,                                      0 },
            { LabelAntwoordType.ThermostaatMeerdere,                                 200 },
            { LabelAntwoordType.ThermostaatHandmatig,                                  0 },
            { LabelAntwoordType.ThermostaatProgrammeerbaar,                          100 },
            { LabelAntwoordType.ThermostaatSlim,                                     200 },
            { LabelAntwoordType.VerwarmingRamenNietOpen,                             -10 },
            { LabelAntwoordType.VerwarmingRamenWelOpenLos,                            10 },
            { LabelAntwoordType.VerwarmingRamenWelOpenVast,                           20 },
            { LabelAntwoordType.RamenNietOpen,                                       -20 },
            { LabelAntwoordType.RamenWelOpenLos,                                       0 },
            { LabelAntwoordType.RamenWelOpenVast,                                     10 },
            { LabelAntwoordType.VentilatieroosterNietAanwezig,                       -10 },
            { LabelAntwoordType.VentilatieroosterStandaard,                            0 },
            { LabelAntwoordType.VentilatieroosterZelfregelend,                        10 },
            { LabelAntwoordType.RadiatorenBijRamen,                                   10 },
            { LabelAntwoordType.RadiatorenNietBijRamen,                                0 },
            { LabelAntwoordType.TypeRoosterStandaard,                                  0 },
            { LabelAntwoordType.TypeRoosterSuskast,                                   20 },
            { LabelAntwoordType.DaglichtRuimteVoldoetNietGebiedVoldoetNiet,          -20 },
            { LabelAntwoordType.DaglichtRuimteVoldoetGebiedVoldoetNiet,                0 },
            { LabelAntwoordType.DaglichtRuimteVoldoetGebiedGroter10,                  10 },
            { LabelAntwoordType.DaglichtRuimteVoldoetGebiedGroter15,                  20 },
            { LabelAntwoordType.DaglichtRuimteVoldoetGebiedGroter20,                  50 },
            { LabelAntwoordType.LichtschakelaarStandaard,                              0 },
            { LabelAntwoordType.LichtschakelaarDimmer,                                20 },
            { LabelAntwoordType.DaglichtGeenZonweringAeqGroter30,                    -50 },
            { LabelAntwoordType.DaglichtGeenZonweringAeqGroter20,                    -20 },
            { LabelAntwoordType.DaglichtGeenZonweringAeqGroter15,                    -10 },
            { LabelAntwoordType.DaglichtGeenZonweringAeqGroter10,                      0 },
            { LabelAntwoordType.DaglichtGeenZonweringAeqGroter5,                       0 },
            { LabelAntwoordType.DaglichtWelZonwering,                                 50 },
            { LabelAntwoordType.AfzuigkapNietAanwezig,                               -20 },
            { LabelAntwoordType.AfzuigkapStandaard,                                    0 },
            { LabelAntwoordType.AfzuigkapLuxe,                                        50 },
            { LabelAntwoordType.DaglichtRaamInEenOrientatie,                           0 },
            { LabelAntwoordType.DaglichtRaamInMeerOrientaties,                       100 },
            { LabelAntwoordType.OrientatieRamenNietOpen,                               0 },
            { LabelAntwoordType.OrientatieRamenOpenInEenOrientatie,                   20 },
            { LabelAntwoordType.OrientatieRamenOpenInMeerOrientaties,                100 },
            { LabelAntwoordType.RestgebiedWelRaam,                                    50 },
            { LabelAntwoordType.RestgebiedRaamInBadkamer,                             20 },
            { LabelAntwoordType.RestgebiedGeenRaam,                                    0 },
            { LabelAntwoordType.RestgebiedWelSpui,                                    50 },
            { LabelAntwoordType.RestgebiedSpuiInBadkamer,                             20 },
            { LabelAntwoordType.RestgebiedGeenSpui,                                    0 },
            { LabelAntwoordType.RestgebiedGeenSpuiNegatief,                          -10 },
            { LabelAntwoordType.KoelingZonweringNietAanwezig,                          0 },
            { LabelAntwoordType.KoelingZonweringBinnenzonwering,                      20 },
            { LabelAntwoordType.KoelingZonweringBuitenzonwering,                      50 },
            { LabelAntwoordType.BuitenlampSensorNietAanwezig,                          0 },
            { LabelAntwoordType.BuitenlampSensorWelAanwezig,                          50 },
            { LabelAntwoordType.ToiletruimteRaamNietOpen,                              0 },
            { LabelAntwoordType.ToiletruimteRaamOpen,                                 20 },
            { LabelAntwoordType.BadkamerAfzuigingNietAanwezig,                       -20 },
            { LabelAntwoordType.BadkamerAfzuigingEenvoudig,                            0 },
            { LabelAntwoordType.BadkamerAfzuigingUitgebreid,                          50 },
            { LabelAntwoordType.RuimteWitgoedGeenSpui,                                 0 },
            { LabelAntwoordType.RuimteWitgoedWelSpui,                                 50 },
            { LabelAntwoordType.MassadichtheidTraditioneelGemengdZwaar,               20 },
            { LabelAntwoordType.MassadichtheidGemengdLicht,                           10 },
            { LabelAntwoordType.MassadichtheidLichtHoutskeletbouw,                     0 },
            { LabelAntwoordType.IsolatieNieuwbouw,                                   100 },
            { LabelAntwoordType.IsolatiePeriode2010_heden,                            50 },
            { LabelAntwoordType.IsolatiePeriode2000_2010,                             20 },
            { LabelAntwoordType.IsolatiePeriode1990_2000,                             10 },
            { LabelAntwoordType.IsolatiePeriode1980_1990,                              0 },
            { LabelAntwoordType.IsolatieNietAanwezigWelSpouw,                        -10 },
            { LabelAntwoordType.IsolatieNietAanwezigGeenSpouw,                       -20 },
            { LabelAntwoordType.IsolatieNietAanwezig,                                -50 },
            { LabelAntwoordType.KoelingIsolatieGevelAanwezig,                         10 },
            { LabelAntwoordType.KoelingIsolatieGevelNietAanwezigWelSpouw,              0 },
            { LabelAntwoordType.KoelingIsolatieGevelNietAanwezigGeenSpouw,           -10 },
            { LabelAntwoordType.KoelingIsolatieAanwezig,                              10 },
            { LabelAntwoordType.KoelingIsolatieNietAanwezig,                         -10 },
            { LabelAntwoordType.BuitengeluidIsolatieGevelPeriode2010_Nieuwbouw,       50 },
            { LabelAntwoordType.BuitengeluidIsolatieGevelPeriode1980_2010,            10 },
            { LabelAntwoordType.BuitengeluidIsolatieGevelNietAanwezigWelSpouw,         0 },
            { LabelAntwoordType.BuitengeluidIsolatieGevelNietAanwezigGeenSpouw,      -50 },
            { LabelAntwoordType.BuitengeluidIsolatieAanwezig,                         10 },
            { LabelAntwoordType.BuitengeluidIsolatieNietAanwezig,                      0 },
            { LabelAntwoordType.TochtIsolatieGevelNietAanwezigWelSpouw,              -20 },
            { LabelAntwoordType.TochtIsolatieGevelNietAanwezigGeenSpouw,             -50 },
            { LabelAntwoordType.TochtIsolatieVloerNietAanwezig,                      -20 },
            { LabelAntwoordType.TochtIsolatieDakNietAanwezig,                        -50 },
            { LabelAntwoordType.TochtstripsAanwezig,                                  10 },
            { LabelAntwoordType.TochtstripsNietAanwezig,                               0 },
            { LabelAntwoordType.KierenKleinerDan5mm,                                  10 },
            { LabelAntwoordType.KierenGroterDan5mm,                                  -10 },
            { LabelAntwoordType.VerwarmingKozijnenKunstof,                            10 },
            { LabelAntwoordType.VerwarmingKozijnenHout,                               10 },
            { LabelAntwoordType.VerwarmingKozijnenAluminium,                         -10 },
            { LabelAntwoordType.VerwarmingKozijnenOverige,                           -10 },
            { LabelAntwoordType.VochtKozijnenKunstof,                                 10 },
            { LabelAntwoordType.VochtKozijnenHout,                                     0 },
            { LabelAntwoordType.VochtKozijnenAluminium,                               10 },
            { LabelAntwoordType.VochtKozijnenOverige,                                -10 },
            { LabelAntwoordType.TochtKozijnenKunstof,                                 10 },
            { LabelAntwoordType.TochtKozijnenHout,                                    10 },
            { LabelAntwoordType.TochtKozijnenAluminium,                              -10 },
            { LabelAntwoordType.TochtKozijnenOverige,                                -20 },
            { LabelAntwoordType.TypeGlasHrPlusPlusPlus,                               50 },
            { LabelAntwoordType.TypeGlasHrPlusPlus,                                   20 },
            { LabelAntwoordType.TypeGlasHrPlus,                                       10 },
            { LabelAntwoordType.TypeGlasHr,                                           10 },
            { LabelAntwoordType.TypeGlasDubbel,                                        0 },
            { LabelAntwoordType.TypeGlasVoorzet,                                     -10 },
            { LabelAntwoordType.TypeGlasEnkel,                                       -20 },
            { LabelAntwoordType.KoelingTypeGlasHrPlusPlusPlus,                        10 },
            { LabelAntwoordType.KoelingTypeGlasHrPlusPlus,                            10 },
            { LabelAntwoordType.KoelingTypeGlasHrPlus,                                10 },
            { LabelAntwoordType.KoelingTypeGlasHr,                                    10 },
            { LabelAntwoordType.KoelingTypeGlasDubbel,                                 0 },
            { LabelAntwoordType.KoelingTypeGlasVoorzet,                              -10 },
            { LabelAntwoordType.KoelingTypeGlasEnkel,                                -20 },
            { LabelAntwoordType.ZtaKleinerOfGelijk40,                                 10 },
            { LabelAntwoordType.ZtaGroterDan40,                                        0 },
            { LabelAntwoordType.BinnengeluidZonweringHandmatig,                        0 },
            { LabelAntwoordType.BinnengeluidZonweringElektrisch,                      10 },
            { LabelAntwoordType.KoudebruggenAanwezig,                                -20 },
            { LabelAntwoordType.KoudebruggenNietAanwezig,                              0 },
            { LabelAntwoordType.BruikbaarheidVertrekken,                               0 },
            { LabelAntwoordType.BruikbaarheidVertrekkenMax,                           80 },
            { LabelAntwoordType.BruikbaarheidOverigeRuimten,                           0 },
            { LabelAntwoordType.BruikbaarheidOverigeRuimtenMax,                       40 },
            { LabelAntwoordType.BruikbaarheidKeuken,                                   0 },
            { LabelAntwoordType.BruikbaarheidKeukenMax,                               14 },
            { LabelAntwoordType.BruikbaarheidSanitair,                                 0 },
            { LabelAntwoordType.BruikbaarheidSanitairMax,                             14 },
            { LabelAntwoordType.BruikbaarheidBuitenruimten,                            0 },
            { LabelAntwoordType.BruikbaarheidBuitenruimtenMax,                        15 },
        };

        /// <summary>
        /// Builds the comfort questionnaire for one dwelling model. The steps overwrite earlier
        /// answers, so their order decides which source wins.
        /// </summary>
        public override LabelModel Analyseer(DhInstantiesModel model)
        {
            // A fresh model per call, so no answer from an earlier analysis carries over. Every
            // step below writes into this one object, which is returned through the base type
            // LabelModel.
            var comfortLabelModel = new ComfortModel();

            // Defaults must be set first. The analyses after it only overwrite answers they can
            // derive, so any question the model gives no data for keeps its default.
            VoegDefaultsToe(comfortLabelModel);

            // Model analysis must run before the calculation steps. The ventilation part reads the
            // insulation answers that VoegIsolatieVragenToe sets earlier in this same call.
            VoegModelAnalyseVragenToe(model, comfortLabelModel);
            // Calculation-based answers follow the model inspection. Each of the three
            // calculations builds its own calculation object from the same instance model and
            // writes its own set of questions.
            VoegModelBerekeningVragenToe(model, comfortLabelModel);
            VoegGeometrischeAnalyseVragenToe(model, comfortLabelModel);
            VoegOverigeVragenToe(model, comfortLabelModel);

            return comfortLabelModel;
        }

        /// <summary>
        /// Groups the three calculation steps. Daylight writes KoelingDaglichtHoeveelheid,
        /// DaglichtZonwering and DaglichtEquivalenteOppervlakte. Purge ventilation writes the three
        /// window-orientation questions, the four purge-adequacy questions and the three
        /// remaining-area purge questions. Rent points write the five usability questions. Because
        /// these question sets do not overlap, none of the three steps overwrites an answer of
        /// another, and swapping their order would give the same answers.
        /// </summary>
        private void VoegModelBerekeningVragenToe(DhInstantiesModel model, ComfortModel comfortLabelModel)
        {
            // Daylight runs its own NEN2057 calculation over the whole model. It then sets answers
            // on individual living rooms and on each living area as a whole.
            VoegDaglichtBerekeningVragenToe(model, comfortLabelModel);
            // Purge ventilation answers go to living rooms, living areas, and remaining or
            // function areas, depending on the kind of area.
            VoegDoorspuibaarheidBerekeningVragenToe(model, comfortLabelModel);
            // Rent points come last. Their answers are built with calculated point values instead
            // of the zero entries that ComfortAntwoordPunten holds for the plain usability
            // answers.
            VoegHuurpuntenBerekeningVragenToe(model, comfortLabelModel);
        }

        /// <summary>
        /// Fills the usability questions with the rent points calculated per part of the dwelling.
        /// </summary>
        private void VoegHuurpuntenBerekeningVragenToe(DhInstantiesModel model, ComfortModel comfortLabelModel)
        {
            // A fresh rent-point model for this analysis. It is filled once, after every room part
            // has been collected, and is only queried afterwards.
            var huurPuntenModel = new HuurPuntenModel();
            // Collects one WuidInformatie per room part and one per direct sub-instance of a part,
            // across all rooms, in the order the model returns them. Nothing is de-duplicated. A
            // part that the model returns for two rooms is therefore added twice, and the
            // rent-point model receives both entries.
            var wuidInformaties = new List<WuidInformatie>();

            // Both the room parts and their sub-instances are collected, so the rent point model
            // sees every element inside the room.
            foreach(var ruimteId in AnalyseCommon.GeefRuimtes(model))
            {
                // Parts that make up this room. Each part is recorded first, and then its direct
                // sub-instances are recorded right after it.
                var ruimteOnderdelen = model.GeefRuimteOnderdelen(ruimteId);
                foreach(var ruimteOnderdeelId in ruimteOnderdelen)
                {
                    // The info for a part is built by AnalyseCommon from the model and the part id
                    // and is added exactly as returned.
                    var ruimteOnderdeelInformatie = AnalyseCommon.BepaalInstantieWuidInformatie(model, ruimteOnderdeelId);
                    wuidInformaties.Add(ruimteOnderdeelInformatie);

                    // Only one level below each part is visited, so sub-instances of these
                    // sub-instances are never collected. The class filter is the enum's default
                    // value and the relation argument is Guid.Empty. Both are passed straight to
                    // the model's lookup.
                    var onderdeelSubInstanties = model.GeefInstantieSubInstanties(ruimteOnderdeelId, default(DhDbKlasseEnum), Guid.Empty);
                    foreach(var subInstantieId in onderdeelSubInstanties)
                    {
                        // Each sub-instance is described the same way as its parent part and is
                        // appended after it in the same list.
                        var onderdeelSubInstantieInformatie = AnalyseCommon.BepaalInstantieWuidInformatie(model, subInstantieId);
                        wuidInformaties.Add(onderdeelSubInstantieInformatie);
                    }
                }
            }
            // The whole collected list is handed over together with Zoektocht.ProjectMagazijn as
            // the search source. The cast to DhGebouwModel throws InvalidCastException if
            // Analyseer was given a DhInstantiesModel of another concrete type. The same cast
            // appears in the daylight and purge steps.
            huurPuntenModel.VulModel((global::DhGebouwModel.DhGebouwModel)model, wuidInformaties, Zoektocht.ProjectMagazijn);

            // The total is computed here, and the five per-part TotaalAantalPunten values are read
            // only after this call.
            huurPuntenModel.BepaalTotaalAantalHuurpunten();

            // Rent points are rounded to whole numbers. Math.Round uses banker's rounding by
            // default, so 12.5 becomes 12 and 13.5 becomes 14.
            var vertrekkenPunten = Convert.ToInt32(Math.Round(huurPuntenModel.Vertrekken.TotaalAantalPunten));
            // The answer is built directly rather than through GeefAntwoord, so it carries the
            // calculated points and its own short text instead of the table entries. For example,
            // a total of 37.4 for the rooms rounds to 37, and this answer scores 37 points.
            // BruikbaarheidVertrekkenMax, worth 80, stays one of the question's listed options
            // through GeefVraag. The calculated value is used as it comes.
            var vertrekkenAntwoord = new LabelAntwoord(LabelAntwoordType.BruikbaarheidVertrekken, "Punten vertrekken", vertrekkenPunten);
            // Set without a room instance. The question object is rebuilt by GeefVraag with both
            // its options, the plain one worth 0 and the Max one.
            comfortLabelModel.ZetAntwoord(GeefVraag(LabelVraagType.BruikbaarheidVertrekken), vertrekkenAntwoord);

            // Convert.ToInt32 on the rounded double throws OverflowException when the total lies
            // outside the int range. It also throws for NaN. Such a failure stops the whole
            // analysis, because nothing here catches it.
            var overigeRuimtesPunten = Convert.ToInt32(Math.Round(huurPuntenModel.OverigeRuimtes.TotaalAantalPunten));
            var overigeRuimtesAntwoord = new LabelAntwoord(LabelAntwoordType.BruikbaarheidOverigeRuimten, "Punten overige ruimten", overigeRuimtesPunten);
            comfortLabelModel.ZetAntwoord(GeefVraag(LabelVraagType.BruikbaarheidOverigeRuimten), overigeRuimtesAntwoord);

            // Kitchen, sanitary and outdoor parts follow the same pattern. Only the part property
            // read, the answer type, the question type and the literal text change.
            var keukenPunten = Convert.ToInt32(Math.Round(huurPuntenModel.Keuken.TotaalAantalPunten));
            var keukenAntwoord = new LabelAntwoord(LabelAntwoordType.BruikbaarheidKeuken, "Punten keuken", keukenPunten);
            comfortLabelModel.ZetAntwoord(GeefVraag(LabelVraagType.BruikbaarheidKeuken), keukenAntwoord);

            // Sanitary points come from the Sanitair part. The listed maximum option for this
            // question scores 14.
            var sanitairPunten = Convert.ToInt32(Math.Round(huurPuntenModel.Sanitair.TotaalAantalPunten));
            var sanitairAntwoord = new LabelAntwoord(LabelAntwoordType.BruikbaarheidSanitair, "Punten sanitair", sanitairPunten);
            comfortLabelModel.ZetAntwoord(GeefVraag(LabelVraagType.BruikbaarheidSanitair), sanitairAntwoord);

            // Outdoor space points come from Buitenruimte. The listed maximum option scores 15,
            // and the answer text is the literal given here, not the table text.
            var buitenruimtePunten = Convert.ToInt32(Math.Round(huurPuntenModel.Buitenruimte.TotaalAantalPunten));
            var buitenruimteAntwoord = new LabelAntwoord(LabelAntwoordType.BruikbaarheidBuitenruimten, "Punten Buiten ruimten", buitenruimtePunten);
            comfortLabelModel.ZetAntwoord(GeefVraag(LabelVraagType.BruikbaarheidBuitenruimten), buitenruimteAntwoord);
        }

        /// <summary>
        /// Scores purge ventilation. Living areas get orientation and adequacy answers per room and
        /// area; remaining and function areas get an answer on purge ventilation in that area.
        /// </summary>
        private void VoegDoorspuibaarheidBerekeningVragenToe(DhInstantiesModel model, ComfortModel comfortLabelModel)
        {
            // The purge calculation works on the same model, cast to DhGebouwModel. It is created
            // per call and only read inside this method.
            var berekening = new Regelgeving.Spui.Berekening
            { 
                Gebouwmodel = (global::DhGebouwModel.DhGebouwModel)model
            };

            // Declared without a value because the out parameter of the calculation assigns it.
            RegelgevingValidatie validatie;
            // The purge calculation must run before the loops, because they read
            // RuimteLuchtsnelheid and GebiedVoldoet, which this call fills. Its validation result
            // is not used here.
            berekening.VoldoetDoorspuibaarheid(null, out validatie);

            // Each area is handled by at most one branch: living areas first, then remaining or
            // function areas. Any other kind of area gets no purge answers and keeps its defaults
            // for all of these questions.
            foreach (var gebiedId in AnalyseCommon.GeefGebieden(model))
            {
                // Target instance for the area-level adequacy answers and the remaining-area purge
                // answers set further down.
                var gebied = model.GeefInstantie(gebiedId);

                // Checked before IsRestgebied and IsFunctiegebied. An area that more than one of
                // these checks would accept is therefore treated only as a living area and never
                // gets remaining-area answers.
                if (RegelgevingDataExtractor.IsVerblijfsgebied(model, gebiedId))
                {
                    // For each living room in the area, the air speed reported by the purge
                    // calculation picks three orientation answers at once: daylight, indoor
                    // climate and humidity.
                    foreach (var ruimteId in RegelgevingDataExtractor.GeefVerblijfsruimtes(model, gebiedId))
                    {
                        var instantie = model.GeefInstantie(ruimteId);
                        // Rooms the calculation did not report keep DaglichtRaamInEenOrientatie
                        // and OrientatieRamenNietOpen, which are the defaults for these three
                        // questions and score 0 each.
                        if (berekening.RuimteLuchtsnelheid.ContainsKey(ruimteId))
                        {
                            // The air speed from the purge calculation is bucketed. Below 0.1 the
                            // windows count as not opening, below 0.4 as opening in one
                            // orientation, otherwise as opening in several. For example, 0.25
                            // gives one orientation.
                            if(berekening.RuimteLuchtsnelheid[ruimteId]<0.1)
                            {
                                // Below 0.1 the three answers equal the defaults, so such a room
                                // scores 0 on each of daylight, indoor climate and humidity
                                // orientation, just as an unreported room would.
                                comfortLabelModel.ZetRuimteAntwoord(instantie, GeefVraag(LabelVraagType.DaglichtRamenOrientatie), GeefAntwoord(LabelAntwoordType.DaglichtRaamInEenOrientatie));
                                comfortLabelModel.ZetRuimteAntwoord(instantie, GeefVraag(LabelVraagType.BinnenklimaatRamenOrientatie), GeefAntwoord(LabelAntwoordType.OrientatieRamenNietOpen));
                                comfortLabelModel.ZetRuimteAntwoord(instantie, GeefVraag(LabelVraagType.LuchtvochtigheidRamenOrientatie), GeefAntwoord(LabelAntwoordType.OrientatieRamenNietOpen));
                            }
                            else if(berekening.RuimteLuchtsnelheid[ruimteId] < 0.4)
                            {
                                // An air speed of exactly 0.1 lands here, because the first test
                                // is strict. The daylight question stays at one orientation, worth
                                // 0. Indoor climate and humidity each score 20 for windows that
                                // open in one orientation.
                                comfortLabelModel.ZetRuimteAntwoord(instantie, GeefVraag(LabelVraagType.DaglichtRamenOrientatie), GeefAntwoord(LabelAntwoordType.DaglichtRaamInEenOrientatie));
                                comfortLabelModel.ZetRuimteAntwoord(instantie, GeefVraag(LabelVraagType.BinnenklimaatRamenOrientatie), GeefAntwoord(LabelAntwoordType.OrientatieRamenOpenInEenOrientatie));
                                comfortLabelModel.ZetRuimteAntwoord(instantie, GeefVraag(LabelVraagType.LuchtvochtigheidRamenOrientatie), GeefAntwoord(LabelAntwoordType.OrientatieRamenOpenInEenOrientatie));
                            }
                            else
                            {
                                // From 0.4 upward, including 0.4 itself, all three questions score
                                // 100: one for daylight from several orientations, two for windows
                                // opening in several orientations.
                                comfortLabelModel.ZetRuimteAntwoord(instantie, GeefVraag(LabelVraagType.DaglichtRamenOrientatie), GeefAntwoord(LabelAntwoordType.DaglichtRaamInMeerOrientaties));
                                comfortLabelModel.ZetRuimteAntwoord(instantie, GeefVraag(LabelVraagType.BinnenklimaatRamenOrientatie), GeefAntwoord(LabelAntwoordType.OrientatieRamenOpenInMeerOrientaties));
                                comfortLabelModel.ZetRuimteAntwoord(instantie, GeefVraag(LabelVraagType.LuchtvochtigheidRamenOrientatie), GeefAntwoord(LabelAntwoordType.OrientatieRamenOpenInMeerOrientaties));
                            }
                        }
                    }

                    // An area missing from the calculation results keeps its default adequacy
                    // answers.
                    if(berekening.GebiedVoldoet.ContainsKey(gebiedId))
                    {
                        // GebiedVoldoet holds one verdict per area, and all four adequacy
                        // questions are set from it together, so they always agree with each other
                        // for the area.
                        if (berekening.GebiedVoldoet[gebiedId])
                        {
                            // The answers go on the area instance, not on its rooms. Adequate
                            // purge scores 0 for heating, 20 for cooling and 100 each for indoor
                            // climate and humidity.
                            comfortLabelModel.ZetRuimteAntwoord(gebied, GeefVraag(LabelVraagType.VerwarmingDoorspuibaarheid), GeefAntwoord(LabelAntwoordType.VerwarmingDoorspuibaarheidVoldoende));
                            comfortLabelModel.ZetRuimteAntwoord(gebied, GeefVraag(LabelVraagType.KoelingDoorspuibaarheid), GeefAntwoord(LabelAntwoordType.KoelingDoorspuibaarheidVoldoende));
                            comfortLabelModel.ZetRuimteAntwoord(gebied, GeefVraag(LabelVraagType.BinnenklimaatDoorspuibaarheid), GeefAntwoord(LabelAntwoordType.DoorspuibaarheidVoldoende));
                            comfortLabelModel.ZetRuimteAntwoord(gebied, GeefVraag(LabelVraagType.LuchtvochtigheidDoorspuibaarheid), GeefAntwoord(LabelAntwoordType.DoorspuibaarheidVoldoende));
                        }
                        else
                        {
                            // Inadequate purge scores -20 for heating, -50 for cooling and -100
                            // each for indoor climate and humidity. Indoor climate and humidity
                            // therefore swing by 200 points between the two verdicts.
                            comfortLabelModel.ZetRuimteAntwoord(gebied, GeefVraag(LabelVraagType.VerwarmingDoorspuibaarheid), GeefAntwoord(LabelAntwoordType.VerwarmingDoorspuibaarheidNietVoldoende));
                            comfortLabelModel.ZetRuimteAntwoord(gebied, GeefVraag(LabelVraagType.KoelingDoorspuibaarheid), GeefAntwoord(LabelAntwoordType.KoelingDoorspuibaarheidNietVoldoende));
                            comfortLabelModel.ZetRuimteAntwoord(gebied, GeefVraag(LabelVraagType.BinnenklimaatDoorspuibaarheid), GeefAntwoord(LabelAntwoordType.DoorspuibaarheidNietVoldoende));
                            comfortLabelModel.ZetRuimteAntwoord(gebied, GeefVraag(LabelVraagType.LuchtvochtigheidDoorspuibaarheid), GeefAntwoord(LabelAntwoordType.DoorspuibaarheidNietVoldoende));
                        }
                    }
                }
                else if(RegelgevingDataExtractor.IsRestgebied(model, gebiedId) || RegelgevingDataExtractor.IsFunctiegebied(model, gebiedId))
                {
                    // The two flags are gathered over all rooms of the area before any answer is
                    // set. The order in which the rooms are visited therefore never changes the
                    // result.
                    var spui = false;
                    var spuiInBadkamer = false;
                    // Rooms of the area, read as a room group. An area without rooms leaves both
                    // flags false and takes the no-purge answers below.
                    foreach (var ruimteId in model.GeefRuimtegroepRuimtes(gebiedId))
                    {
                        // A room counts as having purge ventilation when the calculation lists at
                        // least one purge provision for it. The number of provisions beyond that
                        // one does not matter.
                        if (berekening.GeefSpuivoorzieningen(ruimteId).Count > 0)
                        {
                            // Bathroom purge is kept apart because it earns a lower answer than
                            // purge found in any other room of the area.
                            if (RegelgevingDataExtractor.IsBadruimte(model, ruimteId))
                            {
                                spuiInBadkamer = true;
                            }
                            else
                            {
                                spui = true;
                            }
                        }
                    }
                    // An ordinary room with purge ventilation outranks a bathroom, so
                    // spuiInBadkamer only matters when no other room in the area has purge
                    // ventilation.
                    if (spui)
                    {
                        // Purge ventilation in at least one room that is not a bathroom scores 50
                        // on all three remaining-area questions.
                        comfortLabelModel.ZetRuimteAntwoord(gebied, GeefVraag(LabelVraagType.KoelingSpuiRestgebied), GeefAntwoord(LabelAntwoordType.RestgebiedWelSpui));
                        comfortLabelModel.ZetRuimteAntwoord(gebied, GeefVraag(LabelVraagType.BinnenklimaatSpuiRestgebied), GeefAntwoord(LabelAntwoordType.RestgebiedWelSpui));
                        comfortLabelModel.ZetRuimteAntwoord(gebied, GeefVraag(LabelVraagType.LuchtvochtigheidSpuiRestgebied), GeefAntwoord(LabelAntwoordType.RestgebiedWelSpui));
                    }
                    else if(spuiInBadkamer)
                    {
                        // Purge ventilation found only in bathrooms scores 20 on all three
                        // questions.
                        comfortLabelModel.ZetRuimteAntwoord(gebied, GeefVraag(LabelVraagType.KoelingSpuiRestgebied), GeefAntwoord(LabelAntwoordType.RestgebiedSpuiInBadkamer));
                        comfortLabelModel.ZetRuimteAntwoord(gebied, GeefVraag(LabelVraagType.BinnenklimaatSpuiRestgebied), GeefAntwoord(LabelAntwoordType.RestgebiedSpuiInBadkamer));
                        comfortLabelModel.ZetRuimteAntwoord(gebied, GeefVraag(LabelVraagType.LuchtvochtigheidSpuiRestgebied), GeefAntwoord(LabelAntwoordType.RestgebiedSpuiInBadkamer));
                    }
                    else
                    {
                        // With no purge ventilation, the cooling question takes a zero-point
                        // answer while the indoor climate and humidity questions take the negative
                        // variant.
                        comfortLabelModel.ZetRuimteAntwoord(gebied, GeefVraag(LabelVraagType.KoelingSpuiRestgebied), GeefAntwoord(LabelAntwoordType.RestgebiedGeenSpui));
                        // RestgebiedGeenSpuiNegatief scores -10, while RestgebiedGeenSpui on the
                        // cooling question scores 0, so an area without purge costs points only on
                        // indoor climate and humidity.
                        comfortLabelModel.ZetRuimteAntwoord(gebied, GeefVraag(LabelVraagType.BinnenklimaatSpuiRestgebied), GeefAntwoord(LabelAntwoordType.RestgebiedGeenSpuiNegatief));
                        comfortLabelModel.ZetRuimteAntwoord(gebied, GeefVraag(LabelVraagType.LuchtvochtigheidSpuiRestgebied), GeefAntwoord(LabelAntwoordType.RestgebiedGeenSpuiNegatief));
                    }
                }
            }
        }

        /// <summary>
        /// Scores daylight and shading per living room and per living area, from the Aeq of the
        /// daylight calculation.
        /// </summary>
        private void VoegDaglichtBerekeningVragenToe(DhInstantiesModel model, ComfortModel comfortLabelModel)
        {
            // Berekening here is the NEN2057 alias declared at the top of the file, not the purge
            // calculation class used in the previous method.
            var berekening = new Berekening
            {
                Gebouwmodel = (global::DhGebouwModel.DhGebouwModel)model
            };

            RegelgevingValidatie validatie = null;
            // The daylight calculation runs once for the whole model before any GeefAeq lookup.
            // Both its return value and its validation result are discarded.
            berekening.VoldoetDaglicht(null, out validatie);

            // Only living areas are visited. Rooms outside living areas and all other areas
            // receive no daylight answers and keep their defaults.
            var verblijfsgebieden = AnalyseCommon.GeefVerblijfsgebieden(model);

            foreach (var verblijfsgebiedGuid in verblijfsgebieden)
            {
                // Both flags start true and can only be switched off by a room. An area whose
                // rooms yield no Aeq therefore counts as compliant and shaded.
                var binnemnVerblijfsgebiedVoldoet = true;
                var binnemnVerblijfsgebiedHeeftZonwering = true;

                // The rooms of the area come from RegelgevingDataExtractor, while the areas
                // themselves come from AnalyseCommon.
                var verblijfsruimtes = RegelgevingDataExtractor.GeefVerblijfsruimtes(model, verblijfsgebiedGuid);
                foreach (var verblijfsruimteGuid in verblijfsruimtes)
                {
                    double aeq;
                    // A room without an Aeq is skipped completely. It gets no per-room answers and
                    // does not affect the area's compliance flag, so an area whose rooms all lack
                    // an Aeq still counts as compliant for the area answer below.
                    if (berekening.GeefAeq(verblijfsruimteGuid, out aeq))
                    {
                        // A room meets the daylight requirement when its Aeq is at least 0.5
                        // (absolute, not relative to floor area). A single room that fails makes
                        // the whole area fail, because of the AND on the next line.
                        var binnemnVerblijfsruimteVoldoet = aeq >= 0.5;
                        binnemnVerblijfsgebiedVoldoet = binnemnVerblijfsgebiedVoldoet && binnemnVerblijfsruimteVoldoet;

                        // Both window-area totals restart for every room, so the shading share is
                        // judged per room and never pooled across the area.
                        var verlichtingsoppervlak = 0.0;
                        var verlichtingsoppervlakMetZonwering = 0.0;

                        // All frames of the room. Interior door frames are among them until the
                        // next check drops them.
                        var kozijners = RegelgevingDataExtractor.GeefKozijnen(model, verblijfsruimteGuid);
                        foreach (var kozijnGuid in kozijners)
                        {
                            // Interior door frames are skipped, so they affect neither the window
                            // area nor the shading share.
                            if (RegelgevingDataExtractor.IsBinnendeurKozijn(model, kozijnGuid))
                                continue;
                              
                            bool kozijnHeeftZonwering; bool kozijnIsNOZ;
                            // The return value decides whether the frame takes part at all, and
                            // the first out value says whether it has shading. The second out
                            // value is not read in this method.
                            var kozijnIndiceertZonwering = AnalyseCommon.BepaalKozijnZonwering(model, kozijnGuid, out kozijnHeeftZonwering, out kozijnIsNOZ);
                            
                            // Frames that give no shading indication add to neither total, so they
                            // can neither raise nor lower the room's shaded share.
                            if (kozijnIndiceertZonwering)
                            {
                                double kozijnOppervlakte;
                                // The return value of the property read is ignored. The area used
                                // is whatever the out parameter holds after the call.
                                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(model, kozijnGuid, "oppervlakte", out kozijnOppervlakte);
                                if (kozijnHeeftZonwering)
                                    verlichtingsoppervlakMetZonwering += kozijnOppervlakte;
                                // Every indicating frame adds to the total window area, shaded or
                                // not, while only shaded frames also add to the shaded area.
                                verlichtingsoppervlak += kozijnOppervlakte;
                            }
                        }
                        
                        // A room counts as shaded when at least three quarters of the window area
                        // that gives a shading indication has shading. For example, 3.0 m² shaded
                        // out of 4.0 m² gives 0.75, so the room counts as shaded.
                        var verblijfsruimteHeeftZonwering = verlichtingsoppervlakMetZonwering / verlichtingsoppervlak >= 0.75;
                        binnemnVerblijfsgebiedHeeftZonwering = binnemnVerblijfsgebiedHeeftZonwering && verblijfsruimteHeeftZonwering;

                        // The room instance that receives both per-room answers below.
                        var verblijfsruimte = model.GeefInstantie(verblijfsruimteGuid);
                        if (verblijfsruimteHeeftZonwering)
                        {
                            // A shaded room scores 0 on the cooling daylight question and 50 on
                            // the daylight shading question, whatever its Aeq ratio, because the
                            // floor-area bands are only tried for unshaded rooms.
                            comfortLabelModel.ZetRuimteAntwoord(verblijfsruimte, GeefVraag(LabelVraagType.KoelingDaglichtHoeveelheid), GeefAntwoord(LabelAntwoordType.KoelingDaglichtWelZonwering));
                            comfortLabelModel.ZetRuimteAntwoord(verblijfsruimte, GeefVraag(LabelVraagType.DaglichtZonwering), GeefAntwoord(LabelAntwoordType.DaglichtWelZonwering));
                        }
                        else
                        {
                            double oppervlakte;
                            // Without a readable floor area the room gets no Aeq-based answer and
                            // keeps its default.
                            if(RegelgevingDataExtractor.GeefBouwbesluitOppervlakte(model, verblijfsruimteGuid, out oppervlakte))
                            {
                                // Aeq is taken relative to the room's floor area. For example, an
                                // Aeq of 3.3 against 15 m² gives 0.22, which lands in the ">20%"
                                // bands.
                                var aeqRelatief = aeq / oppervlakte;
                                // The two questions split the ratio into different bands. Above
                                // 0.3 both the cooling and the daylight question get their worst
                                // answer. Between 0.15 and 0.3 the cooling question stays at
                                // "Groter20" or "Groter10" while the daylight question steps down
                                // in finer bands.
                                if (aeqRelatief > 0.3)
                                {
                                    // A ratio above 0.3 gives -50 on the cooling question and -50
                                    // on the daylight shading question.
                                    comfortLabelModel.ZetRuimteAntwoord(verblijfsruimte, GeefVraag(LabelVraagType.KoelingDaglichtHoeveelheid), GeefAntwoord(LabelAntwoordType.KoelingDaglichtGeenZonweringAeqGroter20));
                                    comfortLabelModel.ZetRuimteAntwoord(verblijfsruimte, GeefVraag(LabelVraagType.DaglichtZonwering), GeefAntwoord(LabelAntwoordType.DaglichtGeenZonweringAeqGroter30));
                                }
                                else if (aeqRelatief > 0.2)
                                {
                                    // For example, a ratio of 0.25 gives -50 on the cooling
                                    // question and -20 on the daylight shading question.
                                    comfortLabelModel.ZetRuimteAntwoord(verblijfsruimte, GeefVraag(LabelVraagType.KoelingDaglichtHoeveelheid), GeefAntwoord(LabelAntwoordType.KoelingDaglichtGeenZonweringAeqGroter20));
                                    comfortLabelModel.ZetRuimteAntwoord(verblijfsruimte, GeefVraag(LabelVraagType.DaglichtZonwering), GeefAntwoord(LabelAntwoordType.DaglichtGeenZonweringAeqGroter20));
                                }
                                else if (aeqRelatief > 0.15)
                                {
                                    // For example, a ratio of 0.18 gives -10 on both questions.
                                    comfortLabelModel.ZetRuimteAntwoord(verblijfsruimte, GeefVraag(LabelVraagType.KoelingDaglichtHoeveelheid), GeefAntwoord(LabelAntwoordType.KoelingDaglichtGeenZonweringAeqGroter10));
                                    comfortLabelModel.ZetRuimteAntwoord(verblijfsruimte, GeefVraag(LabelVraagType.DaglichtZonwering), GeefAntwoord(LabelAntwoordType.DaglichtGeenZonweringAeqGroter15));
                                }
                                else if (aeqRelatief > 0.1)
                                {
                                    // For example, a ratio of 0.12 gives -10 on the cooling
                                    // question and 0 on the daylight shading question.
                                    comfortLabelModel.ZetRuimteAntwoord(verblijfsruimte, GeefVraag(LabelVraagType.KoelingDaglichtHoeveelheid), GeefAntwoord(LabelAntwoordType.KoelingDaglichtGeenZonweringAeqGroter10));
                                    comfortLabelModel.ZetRuimteAntwoord(verblijfsruimte, GeefVraag(LabelVraagType.DaglichtZonwering), GeefAntwoord(LabelAntwoordType.DaglichtGeenZonweringAeqGroter10));
                                }
                                else
                                {
                                    // A ratio of 0.1 or lower, including exactly 0.1, lands here
                                    // and scores 0 on both questions.
                                    comfortLabelModel.ZetRuimteAntwoord(verblijfsruimte, GeefVraag(LabelVraagType.KoelingDaglichtHoeveelheid), GeefAntwoord(LabelAntwoordType.KoelingDaglichtGeenZonweringAeqKleiner10));
                                    comfortLabelModel.ZetRuimteAntwoord(verblijfsruimte, GeefVraag(LabelVraagType.DaglichtZonwering), GeefAntwoord(LabelAntwoordType.DaglichtGeenZonweringAeqGroter5));                                    
                                }
                            }                           
                        }
                    }
                }
           
                double aeqGebied;
                // The area's own Aeq is looked up separately from its rooms. An area without one
                // keeps the default DaglichtRuimteVoldoetGebiedGroter10, worth 10 points, whatever
                // its rooms scored.
                if (berekening.GeefAeq(verblijfsgebiedGuid, out aeqGebied))
                {
                    var verblijfsgebied = model.GeefInstantie(verblijfsgebiedGuid);

                    double oppervlakte;
                    // Without a readable area floor area the default also stays, even when every
                    // room failed.
                    if (RegelgevingDataExtractor.GeefBouwbesluitOppervlakte(model, verblijfsgebiedGuid, out oppervlakte))
                    {
                        // For example, an area Aeq of 9 against 50 m² gives 0.18. With all rooms
                        // compliant this picks Groter15, worth 20 points.
                        var aeqRelatief = aeqGebied / oppervlakte;
                        // The area bands only apply when every room inside meets the requirement.
                        // If any room fails, the area gets the lowest answer whatever its own
                        // ratio.
                        if (binnemnVerblijfsgebiedVoldoet && aeqRelatief > 0.2)
                        {
                            // A ratio above 0.2 with all rooms compliant gives 50 points.
                            comfortLabelModel.ZetRuimteAntwoord(verblijfsgebied, GeefVraag(LabelVraagType.DaglichtEquivalenteOppervlakte), GeefAntwoord(LabelAntwoordType.DaglichtRuimteVoldoetGebiedGroter20));
                        }
                        else if (binnemnVerblijfsgebiedVoldoet && aeqRelatief > 0.15)
                        {
                            comfortLabelModel.ZetRuimteAntwoord(verblijfsgebied, GeefVraag(LabelVraagType.DaglichtEquivalenteOppervlakte), GeefAntwoord(LabelAntwoordType.DaglichtRuimteVoldoetGebiedGroter15));
                        }
                        else if (binnemnVerblijfsgebiedVoldoet && aeqRelatief > 0.1)
                        {
                            // A ratio above 0.1 and up to 0.15 with all rooms compliant gives 10
                            // points, the same as the default.
                            comfortLabelModel.ZetRuimteAntwoord(verblijfsgebied, GeefVraag(LabelVraagType.DaglichtEquivalenteOppervlakte), GeefAntwoord(LabelAntwoordType.DaglichtRuimteVoldoetGebiedGroter10));
                        }
                        else if(binnemnVerblijfsgebiedVoldoet)
                        {
                            // All rooms comply but the area ratio is 0.1 or lower, so 0 points.
                            comfortLabelModel.ZetRuimteAntwoord(verblijfsgebied, GeefVraag(LabelVraagType.DaglichtEquivalenteOppervlakte), GeefAntwoord(LabelAntwoordType.DaglichtRuimteVoldoetGebiedVoldoetNiet));
                        }
                        else
                        {
                            // At least one room failed, which gives -20 points for the area no
                            // matter how high its own ratio is.
                            comfortLabelModel.ZetRuimteAntwoord(verblijfsgebied, GeefVraag(LabelVraagType.DaglichtEquivalenteOppervlakte), GeefAntwoord(LabelAntwoordType.DaglichtRuimteVoldoetNietGebiedVoldoetNiet));
                        }
                    }
                }                
            }           
        }

        /// <summary>
        /// Climate systems run before the appliance scan. The bathroom extraction answers set by
        /// the ventilation step are therefore already in place when the appliance scan applies its
        /// own extraction answers through ZetAntwoordTenzijSlechter.
        /// </summary>
        private void VoegModelAnalyseVragenToe(DhInstantiesModel model, ComfortModel comfortLabelModel)
        {
            VoegIsolatieVragenToe(model, comfortLabelModel);
            // Sets heating, cooling and ventilation answers for every system of the climate zone.
            VoegKlimaatsystemenToe(model, comfortLabelModel);
            // Sets per-room answers on window opening, grilles, shading, frame material, glass,
            // draught strips and gaps.
            VoegKozijnAnalyseVragenToe(model, comfortLabelModel);
            // Sets answers for outdoor lights, bathroom extraction, dimmers, CO detectors,
            // thermostats, humidity controllers and hoods.
            VoegApparatenEnSensorenVragenToe(model, comfortLabelModel);
        }

        /// <summary>
        /// Scans every room part once and sets answers for outdoor lights, bathroom extraction,
        /// dimmers, CO detectors, thermostats, humidity controllers and hoods.
        /// </summary>
        private void VoegApparatenEnSensorenVragenToe(DhInstantiesModel model, ComfortModel comfortLabelModel)
        {
            // The thermostat counters span all rooms of the dwelling, not a single room. Only
            // after the loop do they decide the two "meerdere" questions.
            var aantalThermostaatVerwarming = 0;
            var aantalThermostaatKoeling = 0;

            foreach (var ruimte in AnalyseCommon.GeefRuimtes(model))
            {
                // The room instance that receives the per-room answers in this iteration.
                var ruimteObject = model.GeefInstantie(ruimte);
                
                var ruimteOnderdelen = model.GeefRuimteOnderdelen(ruimte);
                // The room-type tests repeat for every part of the room, so one room can feed
                // several answers. For example, one room can give both a dimmer answer and a CO
                // detector answer.
                foreach (var onderdeel in ruimteOnderdelen)
                {
                    // The branch order makes the room type decide first. In outdoor spaces and
                    // bathrooms, parts such as dimmers or thermostats are not checked.
                    if(RegelgevingDataExtractor.IsBuitenruimte(model, ruimte))
                    {
                        // In an outdoor space only lighting parts matter. Each lamp writes the
                        // same per-room question, so with several lamps in one space the last lamp
                        // read decides the answer.
                        if(RegelgevingDataExtractor.IsVerlichting(model, onderdeel))
                        {
                            var isVerlichtingSensor = false;
                            // The property read assigns the flag through its out parameter,
                            // replacing the initial false. The answer is 50 points with a motion
                            // sensor and 0 without.
                            RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(model, onderdeel, "met bewegingssensor", out isVerlichtingSensor);
                            var verlichtingSensorAntwoord = GeefAntwoord(isVerlichtingSensor ? LabelAntwoordType.BuitenlampSensorWelAanwezig : LabelAntwoordType.BuitenlampSensorNietAanwezig);
                            comfortLabelModel.ZetRuimteAntwoord(ruimteObject, GeefVraag(LabelVraagType.DaglichtBuitenlampSensor), verlichtingSensorAntwoord);
                        }
                    }
                    else if(RegelgevingDataExtractor.IsBadruimte(model, ruimte))
                    {
                        // These answers are set without a room instance. Every bathroom of the
                        // dwelling therefore feeds the same two questions.
                        if(RegelgevingDataExtractor.IsAfvoerVentilator(model, onderdeel))
                        {
                            // ZetAntwoordTenzijSlechter keeps a better answer already set. A
                            // bathroom part that is not an exhaust fan still pushes "niet
                            // aanwezig", which does not replace a better answer.
                            comfortLabelModel.ZetAntwoordTenzijSlechter(GeefVraag(LabelVraagType.BinnenklimaatAfzuigingBadruimte), GeefAntwoord(LabelAntwoordType.BadkamerAfzuigingEenvoudig));
                            comfortLabelModel.ZetAntwoordTenzijSlechter(GeefVraag(LabelVraagType.LuchtvochtigheidAfzuigingBadruimte), GeefAntwoord(LabelAntwoordType.BadkamerAfzuigingEenvoudig));
                        }
                        else
                        {
                            // A simple exhaust fan scores 0, no extraction -20, and extended
                            // extraction 50.
                            comfortLabelModel.ZetAntwoordTenzijSlechter(GeefVraag(LabelVraagType.BinnenklimaatAfzuigingBadruimte), GeefAntwoord(LabelAntwoordType.BadkamerAfzuigingNietAanwezig));
                            comfortLabelModel.ZetAntwoordTenzijSlechter(GeefVraag(LabelVraagType.LuchtvochtigheidAfzuigingBadruimte), GeefAntwoord(LabelAntwoordType.BadkamerAfzuigingNietAanwezig));
                        }
                    }
                    else if(RegelgevingDataExtractor.IsDimmer(model, onderdeel))
                    {
                        // Dimmers count in any room that is neither outdoors nor a bathroom. The
                        // room then scores 20 instead of the default 0.
                        comfortLabelModel.ZetRuimteAntwoord(ruimteObject, GeefVraag(LabelVraagType.DaglichtLichtschakelaar), GeefAntwoord(LabelAntwoordType.LichtschakelaarDimmer));
                    }
                    else if(RegelgevingDataExtractor.IsCOmelder(model, onderdeel))
                    {
                        // A CO detector scores 20 for its room. Rooms without one keep the
                        // default, worth 0.
                        comfortLabelModel.ZetRuimteAntwoord(ruimteObject, GeefVraag(LabelVraagType.BinnenklimaatCOsensor), GeefAntwoord(LabelAntwoordType.COsensorAanwezig));
                    }
                    else if(RegelgevingDataExtractor.IsRuimtethermostaat(model, onderdeel))
                    {
                        // Read for every thermostat, including those later skipped because the
                        // operation or version property is missing.
                        var thermostaatProgrammeerbaar = RegelgevingDataExtractor.IsRuimtethermostaatProgrammeerbaar(model, onderdeel);
                        string ruimteThermostaatBediening;
                        // A thermostat is only counted when both its operation and its version
                        // properties are present. One with a version containing both "verwarming"
                        // and "koeling" counts for both.
                        if(RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(model, onderdeel, "bediening", out ruimteThermostaatBediening))
                        {
                            // Remote operation ("afstand") together with programmability is scored
                            // as a smart thermostat.
                            var thermostaatDraadloos = ruimteThermostaatBediening.ToLower().Contains("afstand");
                            string ruimteThermoatatUitvoering;
                            if(RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(model, onderdeel, "uitvoering", out ruimteThermoatatUitvoering))
                            {
                                // Heating and cooling are tested in two separate ifs, not in an
                                // if-else. A thermostat whose version text contains both words
                                // therefore counts once for each.
                                if(ruimteThermoatatUitvoering.ToLower().Contains("verwarming"))
                                {
                                    aantalThermostaatVerwarming++;
                                    if (thermostaatProgrammeerbaar && thermostaatDraadloos)
                                    {
                                        // Set without a room instance, so each qualifying
                                        // thermostat overwrites the previous answer. A later plain
                                        // thermostat sets nothing, so the answer reflects the last
                                        // programmable one read. For example, a smart thermostat
                                        // followed by a plain one leaves ThermostaatSlim, worth
                                        // 200.
                                        comfortLabelModel.ZetAntwoord(LabelVraagType.VerwarmingSlimmeThermostaat, LabelAntwoordType.ThermostaatSlim);
                                    }
                                    else if (thermostaatProgrammeerbaar)
                                    {
                                        comfortLabelModel.ZetAntwoord(LabelVraagType.VerwarmingSlimmeThermostaat, LabelAntwoordType.ThermostaatProgrammeerbaar);
                                    }
                                }
                                if(ruimteThermoatatUitvoering.ToLower().Contains("koeling"))
                                {
                                    aantalThermostaatKoeling++;
                                    // Same rules as for heating, applied to the cooling questions
                                    // and the cooling counter.
                                    if (thermostaatProgrammeerbaar && thermostaatDraadloos)
                                    {
                                        comfortLabelModel.ZetAntwoord(LabelVraagType.KoelingSlimmeThermostaat, LabelAntwoordType.ThermostaatSlim);
                                    }
                                    else if (thermostaatProgrammeerbaar)
                                    {
                                        comfortLabelModel.ZetAntwoord(LabelVraagType.KoelingSlimmeThermostaat, LabelAntwoordType.ThermostaatProgrammeerbaar);
                                    }
                                }                                
                            }
                        }                        
                    }
                    else if(RegelgevingDataExtractor.IsVochtregelaar(model, onderdeel))
                    {
                        // A humidity controller in any room that is neither outdoors nor a
                        // bathroom sets this answer, worth 100. No room instance is involved.
                        comfortLabelModel.ZetAntwoord(LabelVraagType.LuchtvochtigheidVochtregelaar, LabelAntwoordType.VochtregelaarAanwezig);
                    }
                    else if(RegelgevingDataExtractor.IsAfzuigkap(model, onderdeel))
                    {
                        // Extractor hoods only count in rooms that have a cooking function.
                        if (RegelgevingDataExtractor.IsVerblijfsruimteMetKook(model, ruimte))
                        {
                            // The hood answer is computed once and used for both the
                            // indoor-climate question and the humidity question.
                            var afzuigkapAntwoord = BepaalAfzuigkapAntwoord(model, onderdeel);
                            comfortLabelModel.ZetRuimteAntwoord(ruimteObject, GeefVraag(LabelVraagType.BinnenklimaatAfzuigkap), afzuigkapAntwoord);
                            comfortLabelModel.ZetRuimteAntwoord(ruimteObject, GeefVraag(LabelVraagType.LuchtvochtigheidAfzuigkap), afzuigkapAntwoord);
                        }                        
                    }
                }
            }

            // More than one counted thermostat of a kind gives "meerdere". Zero or one both give
            // "enkel".
            if(aantalThermostaatVerwarming > 1)
            {
                // For example, two counted heating thermostats give ThermostaatMeerdere, worth
                // 200. A single one gives 0.
                comfortLabelModel.ZetAntwoord(LabelVraagType.VerwarmingMeerdereThermostaten, LabelAntwoordType.ThermostaatMeerdere);
            }
            else
            {
                // Set even when no thermostat was counted, and it matches the default answer for
                // this question.
                comfortLabelModel.ZetAntwoord(LabelVraagType.VerwarmingMeerdereThermostaten, LabelAntwoordType.ThermostaatEnkel);
            }

            if (aantalThermostaatKoeling > 1)
            {
                comfortLabelModel.ZetAntwoord(LabelVraagType.KoelingMeerdereThermostaten, LabelAntwoordType.ThermostaatMeerdere);
            }
            else
            {
                comfortLabelModel.ZetAntwoord(LabelVraagType.KoelingMeerdereThermostaten, LabelAntwoordType.ThermostaatEnkel);
            }
        }

        /// <summary>
        /// Classifies an extractor hood by the type text of its part data. Standard types score 0,
        /// luxury types 50, and a type matching neither group scores -20 as not present.
        /// </summary>
        private LabelAntwoord BepaalAfzuigkapAntwoord(DhInstantiesModel model, Guid onderdeelId)
        {
            var afzuigkapAntwoordType = LabelAntwoordType.AfzuigkapNietAanwezig;
            string bouwpaket; string materiaal; string type; string fabrikantType; string aantal;
            // Only the type out value is used, and the other outputs are required by the call's
            // signature.
            model.GeefOnderdeelDeelObjecten(onderdeelId, out bouwpaket, out materiaal, out type, out fabrikantType, out aantal);

            // Type names are matched by substring, ignoring case. A hood that matches neither
            // group is scored as not present.
            if (type.ToLower().Contains("geïntegreerd inbouw")
                || type.ToLower().Contains("geïntegreerd onderbouw")
                || type.ToLower().Contains ("vlakscherm"))
                
            {
                afzuigkapAntwoordType = LabelAntwoordType.AfzuigkapStandaard;
            }
            else if(type.ToLower().Contains("eiland")
                || type.ToLower().Contains("wandschouw")
                || type.ToLower().Contains("downdraft"))
            {
                // Tried only when no standard pattern matched. A type text containing words from
                // both groups therefore counts as standard.
                afzuigkapAntwoordType = LabelAntwoordType.AfzuigkapLuxe;
            }

            return GeefAntwoord(afzuigkapAntwoordType);
        }

        /// <summary>
        /// Without a climate zone, no system answers are set and the defaults stay.
        /// </summary>
        private void VoegKlimaatsystemenToe(DhInstantiesModel model, ComfortModel comfortLabelModel)
        {
            // The analysis takes the single zone returned here. All system answers come from the
            // systems linked to it.
            var klimatiseringszone = AnalyseCommon.GeefKlimatiseringszone(model);
            if (klimatiseringszone != null)
            {
                // Systems linked to the zone, each handled in turn by the three steps below.
                var systemen = RegelgevingDataExtractor.GeefSystemen(model, klimatiseringszone.ObjectId);
                foreach (var systeem in systemen)
                {
                    // Each system passes through heating, cooling and ventilation in turn. The
                    // heating step and most of the ventilation step write with ZetAntwoord, so
                    // with several systems the last system that yields answers decides those
                    // questions.
                    VoegVerwarmingSysteemToe(model, comfortLabelModel, systeem);
                    VoegKoelingSysteemToe(model, comfortLabelModel, systeem);
                    VoegVentilatieSysteemToe(model, comfortLabelModel, systeem);
                }
            }
        }
        /// <summary>
        /// Turns the features of one ventilation system into answers for capacity, bathroom
        /// extraction, heat recovery, bypass, CO2 control and the good-insulation cooling question.
        /// </summary>
        private void VoegVentilatieSysteemToe(DhInstantiesModel model, ComfortModel comfortLabelModel, Guid systeem)
        {
            bool toevoerNatuurlijk; bool afvoerNatuurlijk; bool heeftWtW; bool heeftBypass; bool isCO2gestuurd; bool isWinddrukGestuurd;
            // A system that yields nothing recognisable (vraagbaar false) leaves all ventilation
            // answers at their current values.
            if(BepaalKenmerkenVentilatieSysteem(model, systeem, out toevoerNatuurlijk, out afvoerNatuurlijk, out heeftWtW, out heeftBypass, out isCO2gestuurd, out isWinddrukGestuurd))
            {
                // Only a system with both natural supply and natural exhaust counts as natural.
                // Any mechanical side is scored as NTA class B.
                if(toevoerNatuurlijk && afvoerNatuurlijk)
                {
                    // Natural ventilation scores -50 for heating, -10 for cooling and 0 each for
                    // indoor climate and humidity.
                    comfortLabelModel.ZetAntwoord(LabelVraagType.VerwarmingVentilatieHoeveelheid, LabelAntwoordType.VerwarmingVentilatieHoeveelheidNatuurlijk);
                    comfortLabelModel.ZetAntwoord(LabelVraagType.KoelingVentilatieHoeveelheid, LabelAntwoordType.KoelingVentilatieHoeveelheidNatuurlijk);
                    comfortLabelModel.ZetAntwoord(LabelVraagType.BinnenklimaatVentilatieHoeveelheid, LabelAntwoordType.BinnenklimaatVentilatieHoeveelheidNatuurlijk);
                    comfortLabelModel.ZetAntwoord(LabelVraagType.LuchtvochtigheidVentilatieHoeveelheid, LabelAntwoordType.LuchtvochtigheidVentilatieHoeveelheidNatuurlijk);
                }                
                else
                {
                    // NTA class B scores 0 for heating, 100 for cooling, 100 for indoor climate
                    // and 20 for humidity. Only class B is chosen for systems with a mechanical
                    // side.
                    comfortLabelModel.ZetAntwoord(LabelVraagType.VerwarmingVentilatieHoeveelheid, LabelAntwoordType.VerwarmingVentilatieHoeveelheidNtaB);
                    comfortLabelModel.ZetAntwoord(LabelVraagType.KoelingVentilatieHoeveelheid, LabelAntwoordType.KoelingVentilatieHoeveelheidNtaB);
                    comfortLabelModel.ZetAntwoord(LabelVraagType.BinnenklimaatVentilatieHoeveelheid, LabelAntwoordType.BinnenklimaatVentilatieHoeveelheidNtaB);
                    comfortLabelModel.ZetAntwoord(LabelVraagType.LuchtvochtigheidVentilatieHoeveelheid, LabelAntwoordType.LuchtvochtigheidVentilatieHoeveelheidNtaB);
                }

                // Mechanical exhaust upgrades the bathroom extraction answer. Through
                // ZetAntwoordTenzijSlechter this interacts with the per-room extraction answers
                // set in VoegApparatenEnSensorenVragenToe.
                if (!afvoerNatuurlijk)
                {
                    comfortLabelModel.ZetAntwoordTenzijSlechter(GeefVraag(LabelVraagType.BinnenklimaatAfzuigingBadruimte), GeefAntwoord(LabelAntwoordType.BadkamerAfzuigingUitgebreid));
                    comfortLabelModel.ZetAntwoordTenzijSlechter(GeefVraag(LabelVraagType.LuchtvochtigheidAfzuigingBadruimte), GeefAntwoord(LabelAntwoordType.BadkamerAfzuigingUitgebreid));
                }
                else
                {
                    // Natural exhaust writes NietAanwezig with plain ZetAntwoord, not with
                    // ZetAntwoordTenzijSlechter. It therefore replaces whatever an earlier system
                    // set, including a better answer, at -20 points.
                    comfortLabelModel.ZetAntwoord(GeefVraag(LabelVraagType.BinnenklimaatAfzuigingBadruimte), GeefAntwoord(LabelAntwoordType.BadkamerAfzuigingNietAanwezig));
                    comfortLabelModel.ZetAntwoord(GeefVraag(LabelVraagType.LuchtvochtigheidAfzuigingBadruimte), GeefAntwoord(LabelAntwoordType.BadkamerAfzuigingNietAanwezig));
                }


                if (heeftWtW)
                {
                    // Heat recovery scores 100 on the heating question and its absence 0.
                    comfortLabelModel.ZetAntwoord(LabelVraagType.VerwarmingVentilatieWtW, LabelAntwoordType.VerwarmingVentilatieWtWAanwezig);
                }
                else
                {
                    comfortLabelModel.ZetAntwoord(LabelVraagType.VerwarmingVentilatieWtW, LabelAntwoordType.VerwarmingVentilatieWtWNietAanwezig);
                }

                if (heeftBypass)
                {
                    // A bypass scores 100 on the cooling question and its absence 0.
                    comfortLabelModel.ZetAntwoord(LabelVraagType.KoelingVentilatieBypass, LabelAntwoordType.KoelingVentilatieBypassAanwezig);
                }
                else
                {
                    comfortLabelModel.ZetAntwoord(LabelVraagType.KoelingVentilatieBypass, LabelAntwoordType.KoelingVentilatieBypassNietAanwezig);
                }

                if (isCO2gestuurd)
                {
                    // CO2 control scores 100 on both the cooling and the indoor-climate question.
                    comfortLabelModel.ZetAntwoord(LabelVraagType.KoelingVentilatieCO2, LabelAntwoordType.VentilatieCO2gestuurd);
                    comfortLabelModel.ZetAntwoord(LabelVraagType.BinnenklimaatVentilatieCO2, LabelAntwoordType.VentilatieCO2gestuurd);
                }
                else
                {
                    comfortLabelModel.ZetAntwoord(LabelVraagType.KoelingVentilatieCO2, LabelAntwoordType.VentilatieNietCO2gestuurd);
                    comfortLabelModel.ZetAntwoord(LabelVraagType.BinnenklimaatVentilatieCO2, LabelAntwoordType.VentilatieNietCO2gestuurd);
                }

                // These reads depend on VoegIsolatieVragenToe having run first. Without it they
                // return the defaults, which are never new build or 2010-onwards, so the branch
                // below would not be taken.
                var antwoordenIsolatieVerwarmingGevel = comfortLabelModel.GeefAntwoord(LabelVraagType.VerwarmingIsolatieGevel).AntwoordType;
                // Floor and roof are read the same way. Each is the answer the insulation step
                // left, or the 1980–1990 default when that step found no area.
                var antwoordenIsolatieVerwarmingVloer = comfortLabelModel.GeefAntwoord(LabelVraagType.VerwarmingIsolatieVloer).AntwoordType;
                var antwoordenIsolatieVerwarmingDak = comfortLabelModel.GeefAntwoord(LabelVraagType.VerwarmingIsolatieDak).AntwoordType;

                // The question about good insulation only gets an answer when wall, floor and roof
                // all rate 2010-onwards or new build. Otherwise it keeps its default.
                if ((antwoordenIsolatieVerwarmingGevel == LabelAntwoordType.IsolatieNieuwbouw ||
                    antwoordenIsolatieVerwarmingGevel == LabelAntwoordType.IsolatiePeriode2010_heden) &&
                    (antwoordenIsolatieVerwarmingVloer == LabelAntwoordType.IsolatieNieuwbouw ||
                    antwoordenIsolatieVerwarmingVloer == LabelAntwoordType.IsolatiePeriode2010_heden) &&
                    (antwoordenIsolatieVerwarmingDak == LabelAntwoordType.IsolatieNieuwbouw ||
                    antwoordenIsolatieVerwarmingDak == LabelAntwoordType.IsolatiePeriode2010_heden))
                {
                    bool heeftKoelsysteem = false; 
                    if (heeftKoelsysteem && heeftWtW && heeftBypass)
                    {
                        comfortLabelModel.ZetAntwoord(LabelVraagType.KoelingGoedeIsolatieVoldoendeKoeling, LabelAntwoordType.KoelingGoedeIsolatieMetKoelingGoedeVentilatie);
                    }
                    else if (!heeftKoelsysteem && heeftWtW && heeftBypass)
                    {
                        // With heat recovery and a bypass both present, this answer scores 0.
                        comfortLabelModel.ZetAntwoord(LabelVraagType.KoelingGoedeIsolatieVoldoendeKoeling, LabelAntwoordType.KoelingGoedeIsolatieZonderKoelingGoedeVentilatie);
                    }
                    else
                    {
                        // Any other combination of heat recovery and bypass scores -50.
                        comfortLabelModel.ZetAntwoord(LabelVraagType.KoelingGoedeIsolatieVoldoendeKoeling, LabelAntwoordType.KoelingGoedeIsolatieZonderKoelingMatigeVentilatie);
                    }
                }
            }
        }

        /// <summary>
        /// Returns whether the system gave enough information to answer the ventilation questions.
        /// The flags are only meaningful when the result is true.
        /// </summary>
        private bool BepaalKenmerkenVentilatieSysteem(DhInstantiesModel model, Guid systeemId, out bool toevoerNatuurlijk, out bool afvoerNatuurlijk, out bool heeftWtW, out bool heeftBypass, out bool isCO2gestuurd, out bool isWinddrukGestuurd) 
        { 
            // vraagbaar only becomes true when a known type string, a populated supply or exhaust
            // relation, or a populated wtw relation is found. Every other path leaves it false.
            var vraagbaar = false; 
            toevoerNatuurlijk = true; 
            afvoerNatuurlijk = true; 
            heeftWtW = false; 
            heeftBypass = false; 
            isCO2gestuurd = false; 
            isWinddrukGestuurd = false; 
            // With an empty system id the defaults apply (natural supply and exhaust, no heat
            // recovery), and the method returns false.
            if (systeemId != Guid.Empty) 
            { 
                // The relation names are read once and then searched three times below, for
                // supply, exhaust and wtw.
                var bouwdeelRelatieNamen = model.GeefInstantieRelatieNamen(systeemId); 
                String bouwpaket = ""; String materiaal = ""; String type = ""; String fabrikantType = ""; String aantal = ""; 
                // Only the type out value is used for the exact-match tests.
                model.GeefBouwdeelDeelObjecten(systeemId, out bouwpaket, out materiaal, out type, out fabrikantType, out aantal); 
                // The system type string is matched exactly, ignoring case. An unknown type falls
                // back to inspecting the relation names below.
                if (type.ToLower() == "nat. toevoer, nat. afvoer") 
                { 
                    // Natural both ways. The caller then scores natural capacity and sets bathroom
                    // extraction to not present.
                    toevoerNatuurlijk = true; afvoerNatuurlijk = true; vraagbaar = true; 
                }
                else if (type.ToLower() == "nat. toevoer, mech. afvoer")
                {
                    // Only the exhaust is mechanical. The caller then scores NTA class B and
                    // upgrades bathroom extraction where that is not worse.
                    toevoerNatuurlijk = true; afvoerNatuurlijk = false; vraagbaar = true;
                }
                else if (type.ToLower() == "mech. toevoer, nat. afvoer")
                {
                    // Mechanical supply with natural exhaust. The caller scores NTA class B but
                    // still sets bathroom extraction to not present.
                    toevoerNatuurlijk = false; afvoerNatuurlijk = true; vraagbaar = true;
                }
                else if (type.ToLower() == "mech. toevoer, mech. afvoer" || type.ToLower() == "gecombineerd systeem")
                {
                    // A combined system is treated exactly like one that is mechanical both ways.
                    toevoerNatuurlijk = false; afvoerNatuurlijk = false; vraagbaar = true;
                }
                else
                {
                    // In this fallback a direction without any populated relation ends up false,
                    // meaning mechanical, rather than natural.
                    var toevoerNatuurlijkGevonden = false;
                    var afvoerNatuurlijkGevonden = false;

                    // Relation names containing "luchttoevoer" or "luchtafvoer" decide the
                    // direction. A relation only counts when it actually has parts, and the last
                    // such relation found decides whether that direction is natural.
                    var luchttoevoerRelaties = bouwdeelRelatieNamen.FindAll(s => s.ToLower().Contains("luchttoevoer"));
                    foreach(var toevoerRelatie in luchttoevoerRelaties)
                    {
                        var onderdelen = model.GeefBouwdeelOnderdelen(systeemId, toevoerRelatie);
                        if(onderdelen.Count>0)
                        {
                            // For example, supply relations with parts named "natuurlijke
                            // luchttoevoer" and then "mechanische luchttoevoer" end with false,
                            // because the second overwrites the first.
                            toevoerNatuurlijkGevonden = toevoerRelatie.ToLower().Contains("natuurlijk");
                            vraagbaar = true;
                        }
                    }

                    var luchtafvoerRelaties = bouwdeelRelatieNamen.FindAll(s => s.ToLower().Contains("luchtafvoer"));
                    foreach (var afvoerRelatie in luchtafvoerRelaties)
                    {
                        var onderdelen = model.GeefBouwdeelOnderdelen(systeemId, afvoerRelatie);
                        if (onderdelen.Count > 0)
                        {
                            // Exhaust follows the same rule as supply. Only populated relations
                            // count, and the last one decides.
                            afvoerNatuurlijkGevonden = afvoerRelatie.ToLower().Contains("natuurlijk");
                            vraagbaar = true;
                        }
                    }

                    toevoerNatuurlijk = toevoerNatuurlijkGevonden;
                    afvoerNatuurlijk = afvoerNatuurlijkGevonden;
                }

                // Parts of every wtw relation are gathered into this one list, which the bypass
                // check below reads.
                var wtwOnderdelen = new DhBasisGuidLijst();
                // Any populated relation whose name contains "wtw" marks the system as having heat
                // recovery. That alone also makes the system answerable.
                var wtwRelaties = bouwdeelRelatieNamen.FindAll(s => s.ToLower().Contains("wtw"));
                foreach (var wtwRelatie in wtwRelaties)
                {
                    wtwOnderdelen.AddRange(model.GeefBouwdeelOnderdelen(systeemId, wtwRelatie));
                }
                if (wtwOnderdelen.Count > 0)
                {
                    heeftWtW = true;
                    vraagbaar = true;
                }

                // With no wtw parts this loop does not run, and heeftBypass keeps its starting
                // false.
                foreach (var wtwOnderdeel in wtwOnderdelen)
                {
                    double bypassaandeel;
                    // The property read assigns the fraction through its out parameter. Its return
                    // value is not checked.
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(model, wtwOnderdeel, "bypassaandeel", out bypassaandeel);
                    // A positive bypass fraction on a heat recovery part counts as a bypass. Each
                    // part overwrites the flag, so the last part decides.
                    heeftBypass = bypassaandeel > 0;
                }

                // The control setting is only read when the system is answerable.
                if(vraagbaar)
                {
                    String bediening;
                    // The control text is read from the system itself, not from its parts.
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(model, systeemId, "bediening", out bediening);
                    // Both "co2" and "c02" (with a zero) are accepted as the CO2 control marker.
                    isCO2gestuurd = bediening.ToLower().Contains("co2") || bediening.ToLower().Contains("c02");
                    isWinddrukGestuurd = bediening.ToLower().Contains("winddruk");
                }
            }

            // False tells the caller to leave every ventilation answer as it stands.
            return vraagbaar;
        }

        /// <summary>
        /// Sets the cooling generator answer for one system: central cooling scores 200, a local
        /// unit in a kitchen, bedroom or living room scores 100, and anything else 0.
        /// </summary>
        private void VoegKoelingSysteemToe(DhInstantiesModel model, ComfortModel comfortLabelModel, Guid systeem)
        {
            // Stays KoelingOpwekkerGeen when the system has no central cooling and no unit is
            // found in the listed room types.
            LabelAntwoordType antwoordType = LabelAntwoordType.KoelingOpwekkerGeen;

            Guid prefId; Guid opwekkerId; Guid transportId; Guid afgifteId;
            // A central cooling system found in the systems takes precedence. Only without one are
            // living rooms, kitchens and bedrooms searched for an air conditioning unit.
            if(RegelgevingDataExtractor.BepaalSysteemIdsKoeling(model, systeem, out prefId, out opwekkerId, out transportId, out afgifteId))
            {
                antwoordType = LabelAntwoordType.KoelingOpwekkerCentraal;
            }
            else
            {
                // The rooms are scanned again for every system that is not a central cooling
                // system.
                foreach(var ruimteGuid in AnalyseCommon.GeefRuimtes(model))
                {
                    var ruimteType = AnalyseCommon.BepaalRuimteType(model.GeefInstantie(ruimteGuid));
                    // Other room types are ignored, so an air conditioning unit in, for example, a
                    // storage room does not count as local cooling.
                    switch (ruimteType)
                    {
                        case RuimteType.Keuken:
                        case RuimteType.Slaapkamer:
                        case RuimteType.Verblijfsruimte:
                            foreach(var onderdeelGuid in model.GeefRuimteOnderdelen(ruimteGuid))
                            {
                                if(RegelgevingDataExtractor.IsAirco(model, onderdeelGuid))
                                {
                                    // Once set, it is not reset by later rooms or parts, so one
                                    // unit anywhere in the listed room types is enough.
                                    antwoordType = LabelAntwoordType.KoelingOpwekkerLokaal;
                                }
                            }
                            break;
                    }
                }
            }

            // ZetAntwoordTenzijSlechter keeps a better answer already set, so across several
            // systems the best cooling generator found is kept.
            comfortLabelModel.ZetAntwoordTenzijSlechter(LabelVraagType.KoelingOpwekkerType, antwoordType);
        }
        /// <summary>
        /// Sets the heating-generator, indoor-climate-generator and emission answers when the
        /// system yields heating ids. Otherwise it sets nothing, and the defaults or an earlier
        /// system's answers remain.
        /// </summary>
        private void VoegVerwarmingSysteemToe(DhInstantiesModel model, ComfortModel comfortLabelModel, Guid systeem)
        {
            Guid prefId; Guid opwekkerId; Guid transportId; Guid afgifteId;
            if(RegelgevingDataExtractor.BepaalSysteemIdsVerwarming(model, systeem, out prefId, out opwekkerId, out transportId, out afgifteId))
            {
                var verwarmingOpwekkerType = BepaalVerwarmingOpwekkerType(model, prefId);
                comfortLabelModel.ZetAntwoord(LabelVraagType.VerwarmingOpwekkerType, verwarmingOpwekkerType);

                var binnenklimaatVerwarmingOpwekkerType = BepaalBinnenklimaatVerwarmingOpwekkerType(verwarmingOpwekkerType);
                // The indoor-climate answer is mapped from the heating answer, so both describe
                // the same generator but score differently. For example, HR107 is worth 100 on the
                // heating question and 20 on the indoor-climate question.
                comfortLabelModel.ZetAntwoord(LabelVraagType.BinnenklimaatOpwekkingVerwarming, binnenklimaatVerwarmingOpwekkerType);
                
                var verwarmingAfgifteType = BepaalVerwarmingAfgifteType(model, afgifteId);
                // Emission is read from its own id, separate from the generator part.
                comfortLabelModel.ZetAntwoord(LabelVraagType.BinnenklimaatAfgifteVerwarming, verwarmingAfgifteType);
            }
        }

        /// <summary>
        /// Classifies the heat emission system, either from the emission part's own type or from
        /// the construction package of its heating elements.
        /// </summary>
        private LabelAntwoordType BepaalVerwarmingAfgifteType(DhInstantiesModel model, Guid afgifteId)
        {
            // High-temperature radiators are the fallback. For each heating element the checks are
            // tried in order, and the last element in the list decides the result.
            var type = LabelAntwoordType.VerwarmingAfgifteHTRadiatoren;
            string bouwpakket; string materiaal; string type1; string fabrikantType; string aantalString;
            model.GeefOnderdeelDeelObjecten(afgifteId, out bouwpakket, out materiaal, out type1, out fabrikantType, out aantalString);
            // An exact, case-insensitive "luchtverwarming" type decides at once, and the heating
            // elements are then not inspected.
            if(type1.ToLower() == "luchtverwarming")
            {
                type = LabelAntwoordType.VerwarmingAfgifteLuchtverwarming;
            }
            else
            {
                // Heating elements are read through the "verwarmingslichaam" relation. With none,
                // the result stays HT radiators, worth 10.
                var subOnderdelen = model.GeefOnderdeelSubOnderdelen(afgifteId, "verwarmingslichaam");

                for (int i = 0; i < subOnderdelen.Count; i++)
                {
                    // The out variables are reused, so each pass tests only the construction
                    // package of the current element.
                    model.GeefOnderdeelDeelObjecten(subOnderdelen[i], out bouwpakket, out materiaal, out type1, out fabrikantType, out aantalString);

                    // The tests run in this order and stop at the first match. For example,
                    // "luchtverwarming" matches "lucht", and "wandverwarming" matches "wand",
                    // which gives LT floor heating. An element that matches nothing leaves the
                    // previous element's result in place.
                    if (bouwpakket.ToLower().Contains("betonkernactivering"))
                    {
                        type = LabelAntwoordType.VerwarmingAfgifteLTVloerverwarming;
                    }
                    else if (bouwpakket.ToLower().Contains("convector"))
                    {
                        type = LabelAntwoordType.VerwarmingAfgifteHTRadiatoren;
                    }
                    else if (bouwpakket.ToLower().Contains("infrarood"))
                    {
                        type = LabelAntwoordType.VerwarmingAfgifteHTRadiatoren;
                    }
                    else if (bouwpakket.ToLower().Contains("lucht"))
                    {
                        // Air heating scores 0, against 10 for HT radiators and 50 for LT floor
                        // heating.
                        type = LabelAntwoordType.VerwarmingAfgifteLuchtverwarming;
                    }
                    else if (bouwpakket.ToLower().Contains("radiator"))
                    {
                        type = LabelAntwoordType.VerwarmingAfgifteHTRadiatoren;
                    }
                    else if (bouwpakket.ToLower().Contains("vloer"))
                    {
                        type = LabelAntwoordType.VerwarmingAfgifteLTVloerverwarming;
                    }
                    else if (bouwpakket.ToLower().Contains("wand"))
                    {
                        type = LabelAntwoordType.VerwarmingAfgifteLTVloerverwarming;
                    }
                    else if (bouwpakket.ToLower().Contains("warmwaterstraling"))
                    {
                        type = LabelAntwoordType.VerwarmingAfgifteHTRadiatoren;
                    }
                    else if (bouwpakket.ToLower().Contains("zwartebuis"))
                    {
                        type = LabelAntwoordType.VerwarmingAfgifteHTRadiatoren;
                    }
                    else if (bouwpakket.ToLower().Contains("straling"))
                    {
                        // "straling" is tested after "warmwaterstraling" and the other patterns,
                        // so it only catches radiant types that those missed.
                        type = LabelAntwoordType.VerwarmingAfgifteHTRadiatoren;
                    }
                }
            }

            return type;
        }

        /// <summary>
        /// Maps the heating generator answer onto the matching indoor-climate answer. Any value not
        /// listed falls back to VerwarmingOpwekkerVR.
        /// </summary>
        private LabelAntwoordType BepaalBinnenklimaatVerwarmingOpwekkerType(LabelAntwoordType VerwarmingOpwekkerType)
        {
            var type = LabelAntwoordType.VerwarmingOpwekkerVR;

            // One-to-one mapping of the nine heating generators onto their indoor-climate
            // counterparts.
            switch (VerwarmingOpwekkerType)
            {
                case LabelAntwoordType.VerwarmingOpwekkerGaskachel:
                    type = LabelAntwoordType.BinnenklimaatVerwarmingOpwekkerGaskachel;
                    break;
                case LabelAntwoordType.VerwarmingOpwekkerElektrisch:
                    type = LabelAntwoordType.BinnenklimaatVerwarmingOpwekkerElektrisch;
                    break;
                case LabelAntwoordType.VerwarmingOpwekkerCRofMoederhaard:
                    type = LabelAntwoordType.BinnenklimaatVerwarmingOpwekkerCRofMoederhaard;
                    break;
                case LabelAntwoordType.VerwarmingOpwekkerVR:
                    type = LabelAntwoordType.BinnenklimaatVerwarmingOpwekkerVR;
                    break;
                case LabelAntwoordType.VerwarmingOpwekkerHR100:
                    type = LabelAntwoordType.BinnenklimaatVerwarmingOpwekkerHR100;
                    break;
                case LabelAntwoordType.VerwarmingOpwekkerHR104:
                    type = LabelAntwoordType.BinnenklimaatVerwarmingOpwekkerHR104;
                    break;
                case LabelAntwoordType.VerwarmingOpwekkerHR107:
                    type = LabelAntwoordType.BinnenklimaatVerwarmingOpwekkerHR107;
                    break;
                case LabelAntwoordType.VerwarmingOpwekkerWarmtepomp:
                    type = LabelAntwoordType.BinnenklimaatVerwarmingOpwekkerWarmtepomp;
                    break;
                case LabelAntwoordType.VerwarmingOpwekkerExterneWarmtelevering:
                    type = LabelAntwoordType.BinnenklimaatVerwarmingOpwekkerExterneWarmtelevering;
                    break;
            }
            return type;
        }

        /// <summary>
        /// Classifies the heat generator from its construction package and its type text, read from
        /// the preferred generator part.
        /// </summary>
        private LabelAntwoordType BepaalVerwarmingOpwekkerType(DhInstantiesModel model, Guid prefId)
        {
            // When the heat generator matches none of the patterns, it is scored as a gas heater,
            // the lowest-scoring default.
            var type = LabelAntwoordType.VerwarmingOpwekkerGaskachel;

            string bouwpakket; string materiaal; string type1; string fabrikantType; string aantalString;
            // Only the construction package and type outputs are used.
            model.GeefOnderdeelDeelObjecten(prefId, out bouwpakket, out materiaal, out type1, out fabrikantType, out aantalString);

            // Package names are compared exactly after lowercasing, so "CV Ketel" matches but
            // "cv-ketel" does not. Inside this branch an unmatched type text keeps the gas-heater
            // answer. For example, a "cv ketel" whose type contains none of "hr", "vr", "cr" or
            // "conventionele" scores -20.
            if (bouwpakket.ToLower() == "cv combiketel" || bouwpakket.ToLower() == "cv ketel" || bouwpakket.ToLower() == "luchtverwarmingsunit")
            {
                // Electric HR boilers are checked before the general "hr" match, because otherwise
                // they would fall through to the HR-label lookup.
                if (type1.ToLower().Contains("hr elektra-ketel") || type1.ToLower().Contains("hr elektra ketel")) type = LabelAntwoordType.VerwarmingOpwekkerHR107;
                else if (type1.ToLower().Contains("hr"))
                {
                    string hrLabel = "";
                    // The HR label is read from the generator part itself. The ternary below
                    // compares it exactly after lowercasing, so "107" gives HR107, worth 100, and
                    // "104" gives HR104, worth 50.
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(model, prefId, "HR-label", out hrLabel);
                    // The HR label property maps "107" to HR107 and "104" to HR104. Any other
                    // value, including a missing one, maps to HR100.
                    type = hrLabel.ToLower() == "107" ? LabelAntwoordType.VerwarmingOpwekkerHR107 : hrLabel.ToLower() == "104" ? LabelAntwoordType.VerwarmingOpwekkerHR104 : LabelAntwoordType.VerwarmingOpwekkerHR100;
                }
                else if (type1.ToLower().Contains("vr")) type = LabelAntwoordType.VerwarmingOpwekkerVR;
                else if (type1.ToLower().Contains("cr") || type1.ToLower().Contains("conventionele")) type = LabelAntwoordType.VerwarmingOpwekkerCRofMoederhaard;
            }
            else if (bouwpakket.ToLower() == "warmtepomp" || bouwpakket.ToLower() == "combiwarmtepomp") type = LabelAntwoordType.VerwarmingOpwekkerWarmtepomp;
            else if (bouwpakket.ToLower().Contains("extern")) type = LabelAntwoordType.VerwarmingOpwekkerExterneWarmtelevering;

            return type;
        }
        /// <summary>
        /// Runs the frame analysis once per room of the dwelling, skipping rooms classed as Overig.
        /// </summary>
        private void VoegKozijnAnalyseVragenToe(DhInstantiesModel model, ComfortModel comfortLabelModel)
        {
            foreach (var ruimteGuid in AnalyseCommon.GeefRuimtes(model))
            {
                var ruimte = model.GeefInstantie(ruimteGuid);
                var ruimteType = AnalyseCommon.BepaalRuimteType(ruimte);
                // Rooms classed as Overig get no window or frame answers, so they keep the
                // defaults.
                if (ruimteType != RuimteType.Overig)
                {
                    // Each room gets its own answers through ZetRuimteAntwoord, so rooms do not
                    // overwrite one another.
                    BepaalKozijnAntwoordenPerRuimte(model, comfortLabelModel, ruimte);
                }
            }
        }
        /// <summary>
        /// Collects the window-related parts of all exterior frames in the room, then answers
        /// opening, grille, shading, frame, glass, draught strip and gap questions for that room.
        /// </summary>
        private void BepaalKozijnAntwoordenPerRuimte(DhInstantiesModel model, ComfortModel comfortLabelModel, DhInstantie ruimte)
        {
            // Parts are first gathered over all exterior frames of the room. Each question is then
            // answered from the combined lists.
            var ramen = new DhBasisGuidLijst();
            // The frames themselves, kept for the shading check further down.
            var ramenMetKozij = new DhBasisGuidLijst();
            var beglazingen = new DhBasisGuidLijst();
            var kozijnprofielen = new DhBasisGuidLijst();
            var deuren = new DhBasisGuidLijst();
            var ventilatieroosters = new DhBasisGuidLijst();
            var naden = new DhBasisGuidLijst();
            // Seals are gathered from windows and doors, not from the frames directly.
            var kieren = new DhBasisGuidLijst();

            foreach (var bouwdeel in AnalyseCommon.GeefRuimteBouwdelen(model, ruimte.ObjectId))
            {
                if (RegelgevingDataExtractor.IsKozijn(model, bouwdeel))
                {
                    if (!RegelgevingDataExtractor.IsBinnendeurKozijn(model, bouwdeel))
                    {
                        // Sub-instances are fetched through the helper at the end of the class,
                        // which returns an empty list when the frame lacks the relation name.
                        var kozijnprofielenVanKozijn = GeefInstantieSubInstanties(model, bouwdeel, DhDbKlasseEnum.InstDeelObject, "kozijnprofiel");

                        // Only frames that have at least one frame profile are analysed. Frames
                        // without profiles contribute no windows, glazing, doors, grilles or
                        // seams.
                        if (kozijnprofielenVanKozijn.Count > 0)
                        {
                            ramenMetKozij.Add(bouwdeel);

                            kozijnprofielen.AddRange(kozijnprofielenVanKozijn);

                            beglazingen.AddRange(GeefInstantieSubInstanties(model, bouwdeel, DhDbKlasseEnum.InstDeelObject, "beglazing"));
                            ramen.AddRange(GeefInstantieSubInstanties(model, bouwdeel, DhDbKlasseEnum.InstDeelObject, "raam"));

                            deuren.AddRange(GeefInstantieSubInstanties(model, bouwdeel, DhDbKlasseEnum.InstDeelObject, "deur"));
                            ventilatieroosters.AddRange(GeefInstantieSubInstanties(model, bouwdeel, DhDbKlasseEnum.InstDeelObject, "ventilatierooster"));

                            // Seams are read per frame and feed the gap-width check at the end.
                            naden.AddRange(GeefInstantieSubInstanties(model, bouwdeel, DhDbKlasseEnum.InstDeelObject, "naad"));
                        }
                    }
                }
            }

            // Tracks the largest opening angle over all windows of the room, starting at 0.
            var hoek = 0.0;
            foreach (var raam in ramen)
            {
                // Window seals are collected here. Door seals are added later, just before the
                // draught-strip check.
                kieren.AddRange(GeefInstantieSubInstanties(model, raam, DhDbKlasseEnum.InstDeelObject, "kier"));

                double raamHoek;
                // The property read assigns the angle through its out parameter.
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(model, raam, "hoek", out raamHoek);
                // The largest opening angle of any window in the room decides. A room with no
                // windows, or only windows at angle 0, counts as windows that cannot open.
                if (raamHoek > hoek)
                {
                    hoek = raamHoek;
                }

            }
            // Any positive angle counts as open and lockable. The "open but not lockable" answers
            // are not chosen by this method.
            if (hoek > 0)
            {
                // Openable windows score 20 on the heating question and 10 on each of the other
                // three.
                comfortLabelModel.ZetRuimteAntwoord(ruimte, GeefVraag(LabelVraagType.VerwarmingRamenOpen), GeefAntwoord(LabelAntwoordType.VerwarmingRamenWelOpenVast));
                comfortLabelModel.ZetRuimteAntwoord(ruimte, GeefVraag(LabelVraagType.KoelingRamenOpen), GeefAntwoord(LabelAntwoordType.RamenWelOpenVast));                
                comfortLabelModel.ZetRuimteAntwoord(ruimte, GeefVraag(LabelVraagType.BinnenklimaatRamenOpen), GeefAntwoord(LabelAntwoordType.RamenWelOpenVast));
                comfortLabelModel.ZetRuimteAntwoord(ruimte, GeefVraag(LabelVraagType.LuchtvochtigheidRamenOpen), GeefAntwoord(LabelAntwoordType.RamenWelOpenVast));
            }
            else
            {
                // Windows that cannot open score -10 on the heating question and -20 on each of
                // the other three.
                comfortLabelModel.ZetRuimteAntwoord(ruimte, GeefVraag(LabelVraagType.VerwarmingRamenOpen), GeefAntwoord(LabelAntwoordType.VerwarmingRamenNietOpen));
                comfortLabelModel.ZetRuimteAntwoord(ruimte, GeefVraag(LabelVraagType.KoelingRamenOpen), GeefAntwoord(LabelAntwoordType.RamenNietOpen));                
                comfortLabelModel.ZetRuimteAntwoord(ruimte, GeefVraag(LabelVraagType.BinnenklimaatRamenOpen), GeefAntwoord(LabelAntwoordType.RamenNietOpen));
                comfortLabelModel.ZetRuimteAntwoord(ruimte, GeefVraag(LabelVraagType.LuchtvochtigheidRamenOpen), GeefAntwoord(LabelAntwoordType.RamenNietOpen));
            }

            var ventilatieroostersAanwezig = false;
            // Starts true so that all grilles must be self-regulating. With no grilles the "not
            // present" answer below applies instead.
            var zelfregelendeventilatieroostersAanwezig = true;
            foreach (var ventilatierooster in ventilatieroosters)
            {
                // ventilatieroostersAanwezig ends up true only when the last grille is a silencer
                // box. Each grille resets the flag before its check, so earlier grilles do not
                // decide.
                ventilatieroostersAanwezig = true;
                if (!RegelgevingDataExtractor.IsSuskast(model, ventilatierooster))
                {
                    ventilatieroostersAanwezig = false;
                }
                // A single grille that is not self-regulating turns this flag off for the whole
                // room.
                if (!RegelgevingDataExtractor.IsZelfregelendRooster(model, ventilatierooster))
                {
                    zelfregelendeventilatieroostersAanwezig = false;
                }
            }

            // Silencer boxes score 20 and standard grilles 0. A room with no grilles gets the
            // standard answer here.
            var ventilatieroostersBuitengeluidAntwoord = GeefAntwoord(ventilatieroostersAanwezig ? LabelAntwoordType.TypeRoosterSuskast : LabelAntwoordType.TypeRoosterStandaard);
            comfortLabelModel.ZetRuimteAntwoord(ruimte, GeefVraag(LabelVraagType.BuitengeluidTypeRooster), ventilatieroostersBuitengeluidAntwoord);

            // Starts as not present, worth -10, and is only replaced when the room has at least
            // one grille.
            var ventilatieroostersBinnenklimaatAntwoord = GeefAntwoord(LabelAntwoordType.VentilatieroosterNietAanwezig);
            if (ventilatieroosters.Count > 0)
            {
                // All grilles self-regulating gives 10. Otherwise the standard answer gives 0.
                ventilatieroostersBinnenklimaatAntwoord = GeefAntwoord(zelfregelendeventilatieroostersAanwezig ? LabelAntwoordType.VentilatieroosterZelfregelend : LabelAntwoordType.VentilatieroosterStandaard);
            }
            comfortLabelModel.ZetRuimteAntwoord(ruimte, GeefVraag(LabelVraagType.BinnenklimaatVentilatieroosters), ventilatieroostersBinnenklimaatAntwoord);

            var buitenzonwering = false;
            var binnenzonwering = false;
            // The shading flags are ORed over the frames, so one frame with shading is enough for
            // the room.
            foreach (var kozijn in ramenMetKozij)
            {
                bool kozijnBuitenzonwering; bool kozijnBinnenzonwering;
                // BepaalKozijnZonwering's two out values are read here as outside and inside
                // shading. The inside flag is then used to pick "elektrisch" for the sound
                // question.
                if (AnalyseCommon.BepaalKozijnZonwering(model, kozijn, out kozijnBuitenzonwering, out kozijnBinnenzonwering))
                {
                    buitenzonwering |= kozijnBuitenzonwering;
                    binnenzonwering |= kozijnBinnenzonwering;
                }
            }

            // Outside shading scores 50 and none scores 0. The inside-shading answer is not chosen
            // by this method.
            var zonweringAntwoord = GeefAntwoord(buitenzonwering ? LabelAntwoordType.KoelingZonweringBuitenzonwering : LabelAntwoordType.KoelingZonweringNietAanwezig);
            comfortLabelModel.ZetRuimteAntwoord(ruimte, GeefVraag(LabelVraagType.KoelingZonwering), zonweringAntwoord);

            // The acoustic shading question is only answered when outside shading exists.
            // Otherwise its default stays.
            if (buitenzonwering)
            {
                // Electric operation scores 10 and manual operation 0.
                var zonweringAkoestiekAntwoord = GeefAntwoord(binnenzonwering ? LabelAntwoordType.BinnengeluidZonweringElektrisch : LabelAntwoordType.BinnengeluidZonweringHandmatig);
                comfortLabelModel.ZetRuimteAntwoord(ruimte, GeefVraag(LabelVraagType.BinnengeluidZonwering), zonweringAkoestiekAntwoord);
            }
            if (kozijnprofielen.Count > 0)
            {
                // Only the first frame profile is used to classify the frame material for the
                // whole room.
                var kozijnprofiel1 = kozijnprofielen[0];
                // The name of the profile's building part drives all three frame classifications
                // below.
                var kozijnprofielInstantie = model.GeefInstantieDeelObject(kozijnprofiel1, DhDbKlasseEnum.Bouwdeel);
                var typeKozijnAntwoordType = BepaalVerwarmingKozijnAntwoord(kozijnprofielInstantie.Naam);
                // The same name yields three answer types with different points. For example,
                // aluminium scores -10 for heating, -10 for draught and 10 for moisture.
                comfortLabelModel.ZetRuimteAntwoord(ruimte, GeefVraag(LabelVraagType.VerwarmingTypeKozijn), typeKozijnAntwoordType);

                var tochtKozijnAntwoordType = BepaalTochtKozijnAntwoord(kozijnprofielInstantie.Naam);
                comfortLabelModel.ZetRuimteAntwoord(ruimte, GeefVraag(LabelVraagType.TochtTypeKozijn), tochtKozijnAntwoordType);

                var vochtKozijnAntwoordType = BepaalVochtKozijnAntwoord(kozijnprofielInstantie.Naam);
                comfortLabelModel.ZetRuimteAntwoord(ruimte, GeefVraag(LabelVraagType.VochtTypeKozijn), vochtKozijnAntwoordType);
            }

            // Windows and glazing are pooled into one list for the area-weighted averages.
            var raamEnBeglazing = new DhBasisGuidLijst(ramen);
            raamEnBeglazing.AddRange(beglazingen);
            var uwaardePerOppervlakte = 0.0;
            var ztawaardePerOppervlakte = 0.0;
            var totaleOppervlakte = 0.0;
            // U-value and ZTA are averaged by area over windows and glazing. For example, 2 m² at
            // U 1.0 and 1 m² at U 2.8 gives (2.0 + 2.8) / 3 = 1.6, which is HR+ glass. Items with
            // no area are skipped, so with no area at all the glass questions keep their defaults.
            foreach (var raamOfBeglazing in raamEnBeglazing)
            {
                double oppervlakte;
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(model, raamOfBeglazing, "oppervlakte", out oppervlakte);
                if (oppervlakte > 0)
                {
                    double uwaarde;
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(model, raamOfBeglazing, "U-waarde", out uwaarde);
                    double ztawaarde;
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(model, raamOfBeglazing, "ZTA waarde", out ztawaarde);

                    // Running sums of value times area. They are divided by the total area after
                    // the loop.
                    uwaardePerOppervlakte += uwaarde * oppervlakte;
                    ztawaardePerOppervlakte += ztawaarde * oppervlakte;
                    totaleOppervlakte += oppervlakte;
                }
            }
            if (totaleOppervlakte > 0)
            {
                var uwaarde = uwaardePerOppervlakte / totaleOppervlakte;
                // ZTA is averaged the same way. For example, 2 m² at 0.6 and 1 m² at 0.3 give 1.5
                // / 3 = 0.5, which is above 0.4 and scores 0.
                var ztawaarde = ztawaardePerOppervlakte / totaleOppervlakte;

                // One glass band feeds the heating, sound and draught questions, which share the
                // same answer types and points.
                var glasTypeAntwoordType = BepaalGlasType(uwaarde);
                comfortLabelModel.ZetRuimteAntwoord(ruimte, GeefVraag(LabelVraagType.VerwarmingTypeGlas), GeefAntwoord(glasTypeAntwoordType));
                comfortLabelModel.ZetRuimteAntwoord(ruimte, GeefVraag(LabelVraagType.BuitengeluidTypeGlas), GeefAntwoord(glasTypeAntwoordType));
                comfortLabelModel.ZetRuimteAntwoord(ruimte, GeefVraag(LabelVraagType.TochtTypeGlas), GeefAntwoord(glasTypeAntwoordType));

                // Cooling uses its own answer types for the same band, with different points.
                var koelingGlasTypeAntwoordType = BepaalKoelingGlasType(uwaarde);
                comfortLabelModel.ZetRuimteAntwoord(ruimte, GeefVraag(LabelVraagType.KoelingTypeGlas), GeefAntwoord(koelingGlasTypeAntwoordType));


                var ztaAntwoord = BepaalZtaAntwoord(ztawaarde);
                comfortLabelModel.ZetRuimteAntwoord(ruimte, GeefVraag(LabelVraagType.KoelingZtaGlas), ztaAntwoord);
            }

            // Door seals join the window seals gathered earlier.
            foreach (var deur in deuren)
            {
                kieren.AddRange(GeefInstantieSubInstanties(model, deur, DhDbKlasseEnum.InstDeelObject, "kier"));
            }
            // Draught strips count as present unless some seal on a window or door is named "geen
            // dichting". A room with no seals therefore scores as having strips.
            var kiertochtsstripsAntwoordType = LabelAntwoordType.TochtstripsAanwezig;
            foreach (var kier in kieren)
            {
                // Each seal is resolved to its building part, whose name is then searched.
                var kierInstantie = model.GeefInstantieDeelObject(kier, DhDbKlasseEnum.Bouwdeel);
                if (kierInstantie.Naam.ToLower().Contains("geen dichting"))
                {
                    // One seal marked as having no sealing is enough to set the whole room to 0
                    // points instead of 10.
                    kiertochtsstripsAntwoordType = LabelAntwoordType.TochtstripsNietAanwezig;
                }
            }
            var kiertochtsstripsAntwoord = GeefAntwoord(kiertochtsstripsAntwoordType);
            comfortLabelModel.ZetRuimteAntwoord(ruimte, GeefVraag(LabelVraagType.VerwarmingTochtstrips), kiertochtsstripsAntwoord);
            comfortLabelModel.ZetRuimteAntwoord(ruimte, GeefVraag(LabelVraagType.KoelingTochtstrips), kiertochtsstripsAntwoord);
            comfortLabelModel.ZetRuimteAntwoord(ruimte, GeefVraag(LabelVraagType.TochtTochtstrips), kiertochtsstripsAntwoord);

            // Starts at "smaller than 5 mm". A room without seams keeps this answer, worth 10.
            var kierenAntwoordType = LabelAntwoordType.KierenKleinerDan5mm;
            foreach (var naad in naden)
            {
                double breedte;
                RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(model, naad, "breedte", out breedte);
                // Any seam 5 or wider marks the whole room as having gaps larger than 5 mm. A seam
                // of exactly 5 also counts as larger.
                if (breedte >= 5)
                {
                    // Gaps of 5 mm or more score -10 on all four questions.
                    kierenAntwoordType = LabelAntwoordType.KierenGroterDan5mm;
                }
            }
            var kierenAntwoord = GeefAntwoord(kierenAntwoordType);
            comfortLabelModel.ZetRuimteAntwoord(ruimte, GeefVraag(LabelVraagType.VerwarmingKieren), kierenAntwoord);
            comfortLabelModel.ZetRuimteAntwoord(ruimte, GeefVraag(LabelVraagType.KoelingKieren), kierenAntwoord);
            comfortLabelModel.ZetRuimteAntwoord(ruimte, GeefVraag(LabelVraagType.BuitengeluidKieren), kierenAntwoord);
            comfortLabelModel.ZetRuimteAntwoord(ruimte, GeefVraag(LabelVraagType.TochtKieren), kierenAntwoord);
        }

        /// <summary>
        /// Maps the averaged ZTA fraction to one of two answers: 10 points for 0.4 or less, and 0
        /// above.
        /// </summary>
        private LabelAntwoord BepaalZtaAntwoord(double ztawaarde)
        {
            var ztaAntwoordType = LabelAntwoordType.ZtaGroterDan40;
            // A ZTA value of 0.4 or less counts as "<= 40%". The comparison uses a fraction, not a
            // percentage.
            if (ztawaarde <= 0.4)
            {
                ztaAntwoordType = LabelAntwoordType.ZtaKleinerOfGelijk40;
            }
            return GeefAntwoord(ztaAntwoordType);
        }

        /// <summary>
        /// Reuses the general glass bands and maps them onto the cooling-specific answers, which
        /// carry different points.
        /// </summary>
        private LabelAntwoordType BepaalKoelingGlasType(double uwaarde)
        {
            // Fallback is double glass, but every value BepaalGlasType returns has its own case
            // below.
            var antwoordType = LabelAntwoordType.KoelingTypeGlasDubbel;

            // For example, U 1.0 gives HR++, which maps to KoelingTypeGlasHrPlusPlus and scores 10
            // instead of the general 20.
            var glasType = BepaalGlasType(uwaarde);

            switch (glasType)
            {
                case LabelAntwoordType.TypeGlasHrPlusPlusPlus:
                    antwoordType = LabelAntwoordType.KoelingTypeGlasHrPlusPlusPlus;
                    break;
                case LabelAntwoordType.TypeGlasHrPlusPlus:
                    antwoordType = LabelAntwoordType.KoelingTypeGlasHrPlusPlus;
                    break;
                case LabelAntwoordType.TypeGlasHrPlus:
                    antwoordType = LabelAntwoordType.KoelingTypeGlasHrPlus;
                    break;
                case LabelAntwoordType.TypeGlasHr:
                    antwoordType = LabelAntwoordType.KoelingTypeGlasHr;
                    break;
                case LabelAntwoordType.TypeGlasDubbel:
                    antwoordType = LabelAntwoordType.KoelingTypeGlasDubbel;
                    break;
                case LabelAntwoordType.TypeGlasVoorzet:
                    antwoordType = LabelAntwoordType.KoelingTypeGlasVoorzet;
                    break;
                case LabelAntwoordType.TypeGlasEnkel:
                    antwoordType = LabelAntwoordType.KoelingTypeGlasEnkel;
                    break;
            }

            return antwoordType;
        }

        /// <summary>
        /// The U-value bands are inclusive upper bounds. For example, 1.1 is HR++, 1.11 is HR+, 2.9
        /// is double glazing, and anything above 4 is single glazing.
        /// </summary>
        private LabelAntwoordType BepaalGlasType(double uwaarde)
        {
            var antwoordType = LabelAntwoordType.TypeGlasDubbel;

            // The bands are tested from best to worst, so each value lands in the first band whose
            // bound it does not exceed.
            if (uwaarde <= 0.9)
            {
                antwoordType = LabelAntwoordType.TypeGlasHrPlusPlusPlus;
            }
            else if (uwaarde <= 1.1)
            {
                antwoordType = LabelAntwoordType.TypeGlasHrPlusPlus;
            }
            else if (uwaarde <= 1.5)
            {
                antwoordType = LabelAntwoordType.TypeGlasHrPlus;
            }
            else if (uwaarde <= 2.0)
            {
                antwoordType = LabelAntwoordType.TypeGlasHr;
            }
            else if (uwaarde <= 2.9)
            {
                antwoordType = LabelAntwoordType.TypeGlasDubbel;
            }
            else if (uwaarde <= 4)
            {
                antwoordType = LabelAntwoordType.TypeGlasVoorzet;
            }
            else
            {
                // Above 4, for example 5.7, counts as single glass, worth -20.
                antwoordType = LabelAntwoordType.TypeGlasEnkel;
            }

            return antwoordType;
        }
        /// <summary>
        /// Classifies the frame type for the draught question from the frame-profile name. Wood
        /// scores 10, plastic 10, aluminium -10, and no match gives Overig, worth -20.
        /// </summary>
        private LabelAntwoord BepaalTochtKozijnAntwoord(string naam)
        {
            var kozijnAntwoordType = LabelAntwoordType.TochtKozijnenOverige;
            // The match is case-sensitive and checks "hout" first. A name containing both "hout"
            // and "aluminium" is therefore classed as wood.
            if (naam.Contains("hout"))
            {
                kozijnAntwoordType = LabelAntwoordType.TochtKozijnenHout;
            }
            else if (naam.Contains("kunstof"))
            {
                kozijnAntwoordType = LabelAntwoordType.TochtKozijnenKunstof;
            }
            else if (naam.Contains("aluminium"))
            {
                kozijnAntwoordType = LabelAntwoordType.TochtKozijnenAluminium;
            }
            return GeefAntwoord(kozijnAntwoordType);
        }

        /// <summary>
        /// Same case-sensitive name tests as the draught classifier, with moisture points: wood 0,
        /// plastic 10, aluminium 10, other -10.
        /// </summary>
        private LabelAntwoord BepaalVochtKozijnAntwoord(string naam)
        {
            var kozijnAntwoordType = LabelAntwoordType.VochtKozijnenOverige;
            if (naam.Contains("hout"))
            {
                kozijnAntwoordType = LabelAntwoordType.VochtKozijnenHout;
            }
            else if (naam.Contains("kunstof"))
            {
                kozijnAntwoordType = LabelAntwoordType.VochtKozijnenKunstof;
            }
            else if (naam.Contains("aluminium"))
            {
                kozijnAntwoordType = LabelAntwoordType.VochtKozijnenAluminium;
            }
            return GeefAntwoord(kozijnAntwoordType);
        }

        /// <summary>
        /// Same name tests for the heating question: wood 10, plastic 10, aluminium -10, other -10.
        /// </summary>
        private LabelAntwoord BepaalVerwarmingKozijnAntwoord(string naam)
        {
            var kozijnAntwoordType = LabelAntwoordType.VerwarmingKozijnenOverige;
            if (naam.Contains("hout"))
            {
                kozijnAntwoordType = LabelAntwoordType.VerwarmingKozijnenHout;
            }
            else if (naam.Contains("kunstof"))
            {
                kozijnAntwoordType = LabelAntwoordType.VerwarmingKozijnenKunstof;
            }
            else if (naam.Contains("aluminium"))
            {
                kozijnAntwoordType = LabelAntwoordType.VerwarmingKozijnenAluminium;
            }
            return GeefAntwoord(kozijnAntwoordType);
        }

        /// <summary>
        /// Sets one dwelling-wide answer for exterior shading on frames within the orientation
        /// range.
        /// </summary>
        private void VoegZonweringVragenToe(DhInstantiesModel model, ComfortModel comfortLabelModel)
        {
            var buitenZonwering = false;
            var binnenZonwering = false;

            foreach (var bouwdeel in AnalyseCommon.GeefBouwdelen(model))
            {
                if (RegelgevingDataExtractor.IsKozijn(model, bouwdeel))
                {
                    var orientatie = AnalyseCommon.GeefBouwdeelOrientatie(model, bouwdeel);
                    // Only frames whose orientation index lies from 2 to 6 inclusive are
                    // considered.
                    if (orientatie.Index() >= 2 && orientatie.Index() <= 6)
                    {
                        string bouwdeelBeweegbaarZonwering;
                        RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(model, bouwdeel, "beweegbare zonwering", out bouwdeelBeweegbaarZonwering);
                        // Both manual and automatic movable shading count as outside shading,
                        // while only automatic shading sets the second flag.
                        buitenZonwering |= bouwdeelBeweegbaarZonwering.ToLower().Contains("automatisch") || bouwdeelBeweegbaarZonwering.ToLower().Contains("handmatig");
                        binnenZonwering |= bouwdeelBeweegbaarZonwering.ToLower().Contains("automatisch");
                    }
                }
            }
            var zonweringAntwoord = (buitenZonwering ? LabelAntwoordType.KoelingZonweringBuitenzonwering : LabelAntwoordType.KoelingZonweringNietAanwezig);
            comfortLabelModel.ZetAntwoord(LabelVraagType.KoelingZonwering, zonweringAntwoord);
        }

        /// <summary>
        /// Averages Rc per wall, ground floor and roof, weighted by area, and maps each average
        /// onto the four insulation question sets.
        /// </summary>
        private void VoegIsolatieVragenToe(DhInstantiesModel model, ComfortModel comfortLabelModel)
        {
            // Area totals per construction kind. They are the divisors of the weighted averages.
            double wandOppervlakte = 0;
            double vloerOppervlakte = 0;
            double dakOppervlakte = 0;

            // Running sums of area times Rc per kind, divided by the area totals after the loop.
            double rcWandNoemer = 0;
            double rcVloerNoemer = 0;
            double rcDakNoemer = 0;

            // Each calculation construction contributes at most once, to the first kind that
            // matches: wall, then ground floor, then roof.
            foreach (var rekenruimteConstructie in AnalyseCommon.GeefRekenconstructies(model))
            {
                double oppervlakte;
                // The Bouwbesluit area is used as the weight. If it cannot be read, the weight is
                // whatever the out parameter holds.
                RegelgevingDataExtractor.GeefBouwbesluitOppervlakte(model, rekenruimteConstructie, out oppervlakte);
                var ruimteGatOfKnoopbouwdelen = model.GeefRuimteConstructieGatKnooplijnBouwdelen(rekenruimteConstructie);

                // Only constructions linked to exactly one opening or junction element are
                // counted. Others contribute neither area nor Rc.
                if (ruimteGatOfKnoopbouwdelen.Count == 1)
                {
                    var ruimteGatOfKnoopbouwdeel = ruimteGatOfKnoopbouwdelen[0];

                    double rcp;
                    // Rc is read from the linked element, while the area weight comes from the
                    // construction itself.
                    RegelgevingDataExtractor.GeefVeiligeEigenschapwaarde(model, ruimteGatOfKnoopbouwdeel, "Rc-waarde", out rcp);

                    // Checked in order, so an element that the wall check accepts is never counted
                    // as floor or roof.
                    if (RegelgevingDataExtractor.IsBuitenwand(model, ruimteGatOfKnoopbouwdeel))
                    {
                        rcWandNoemer += oppervlakte * rcp;
                        wandOppervlakte += oppervlakte;
                    }
                    else if (RegelgevingDataExtractor.IsBeganeGrondvloer(model, ruimteGatOfKnoopbouwdeel))
                    {
                        rcVloerNoemer += oppervlakte * rcp;
                        vloerOppervlakte += oppervlakte;
                    }
                    else if (RegelgevingDataExtractor.IsDak(model, ruimteGatOfKnoopbouwdeel))
                    {
                        rcDakNoemer += oppervlakte * rcp;
                        dakOppervlakte += oppervlakte;
                    }
                }
            }

            // Without any wall area the wall questions keep their defaults, which also avoids
            // dividing by zero. Floor and roof follow the same rule.
            if (wandOppervlakte > 0)
            {
                // Despite the name, this is the area-weighted average Rc, not the minimum. For
                // example, 10 m² at Rc 3.0 and 5 m² at Rc 1.5 gives 40 / 15 ≈ 2.67.
                var slechtsteRcWand = (rcWandNoemer / wandOppervlakte);

                // For example, an average of 2.67 gives IsolatiePeriode1990_2000 for heating,
                // KoelingIsolatieGevelAanwezig for cooling,
                // BuitengeluidIsolatieGevelPeriode1980_2010 for sound and IsolatiePeriode1990_2000
                // for draught. Each of these scores 10.
                var isolatieVerwarmingType = BepaalVerwarmingWandType(slechtsteRcWand);
                // Set with ZetAntwoord before the climate step reads the heating answers for wall,
                // floor and roof.
                comfortLabelModel.ZetAntwoord(LabelVraagType.VerwarmingIsolatieGevel, isolatieVerwarmingType);

                var isolatieKoelingType = BepaalKoelingWandType(slechtsteRcWand);
                comfortLabelModel.ZetAntwoord(LabelVraagType.KoelingIsolatieGevel, isolatieKoelingType);

                var isolatieBuitengeluidType = BepaalBuitengeluidWandType(slechtsteRcWand);
                comfortLabelModel.ZetAntwoord(LabelVraagType.BuitengeluidIsolatieGevel, isolatieBuitengeluidType);

                var isolatieTochtType = BepaalTochtWandType(slechtsteRcWand);
                comfortLabelModel.ZetAntwoord(LabelVraagType.TochtIsolatieGevel, isolatieTochtType);
            }

            if (vloerOppervlakte > 0)
            {
                // For example, a floor average of 3.2 gives 2010-onwards, worth 50, for heating
                // and draught, and "insulated", worth 10, for cooling and sound.
                var slechtsteRcVloer = (rcVloerNoemer / vloerOppervlakte);

                var isolatieVerwarmingType = BepaalVerwarmingVloerType(slechtsteRcVloer);
                comfortLabelModel.ZetAntwoord(LabelVraagType.VerwarmingIsolatieVloer, isolatieVerwarmingType);

                var isolatieKoelingType = BepaalKoelingVloerType(slechtsteRcVloer);
                comfortLabelModel.ZetAntwoord(LabelVraagType.KoelingIsolatieVloer, isolatieKoelingType);

                var isolatieBuitengeluidType = BepaalBuitengeluidVloerType(slechtsteRcVloer);
                comfortLabelModel.ZetAntwoord(LabelVraagType.BuitengeluidIsolatieVloer, isolatieBuitengeluidType);

                var isolatieTochtType = BepaalTochtVloerType(slechtsteRcVloer);
                comfortLabelModel.ZetAntwoord(LabelVraagType.TochtIsolatieVloer, isolatieTochtType);
            }

            if (dakOppervlakte > 0)
            {
                // For example, a roof average of 4.0 gives 2010-onwards for heating and draught.
                // New build needs 6.0 for roofs.
                var slechtsteRcDak = (rcDakNoemer / dakOppervlakte);

                var isolatieVerwarmingType = BepaalVerwarmingDakType(slechtsteRcDak);
                comfortLabelModel.ZetAntwoord(LabelVraagType.VerwarmingIsolatieDak, isolatieVerwarmingType);

                var isolatieKoelingType = BepaalKoelingDakType(slechtsteRcDak);
                comfortLabelModel.ZetAntwoord(LabelVraagType.KoelingIsolatieDak, isolatieKoelingType);

                var isolatieBuitengeluidType = BepaalBuitengeluidDakType(slechtsteRcDak);
                comfortLabelModel.ZetAntwoord(LabelVraagType.BuitengeluidIsolatieDak, isolatieBuitengeluidType);

                var isolatieTochtType = BepaalTochtDakType(slechtsteRcDak);
                comfortLabelModel.ZetAntwoord(LabelVraagType.TochtIsolatieDak, isolatieTochtType);
            }
        }

        /// <summary>
        /// Lower bounds are inclusive. For example, an Rc of 2.0 gives 1980–1990, 1.3 gives "not
        /// insulated, with cavity", and below 1.3 gives "no cavity".
        /// </summary>
        private LabelAntwoordType BepaalTochtWandType(double slechtsteRcWand)
        {
            // Below 1.3 the default stays: no insulation and no cavity, worth -50 points.
            var isolatieType = LabelAntwoordType.TochtIsolatieGevelNietAanwezigGeenSpouw;

            if (slechtsteRcWand >= 4.5)
            {
                isolatieType = LabelAntwoordType.IsolatieNieuwbouw;
            }
            else if (slechtsteRcWand >= 3.5)
            {
                isolatieType = LabelAntwoordType.IsolatiePeriode2010_heden;
            }
            else if (slechtsteRcWand >= 3.0)
            {
                isolatieType = LabelAntwoordType.IsolatiePeriode2000_2010;
            }
            else if (slechtsteRcWand >= 2.5)
            {
                isolatieType = LabelAntwoordType.IsolatiePeriode1990_2000;
            }
            else if (slechtsteRcWand >= 2.0)
            {
                isolatieType = LabelAntwoordType.IsolatiePeriode1980_1990;
            }
            else if (slechtsteRcWand >= 1.3)
            {
                isolatieType = LabelAntwoordType.TochtIsolatieGevelNietAanwezigWelSpouw;
            }
            return isolatieType;
        }

        /// <summary>
        /// Sound wall bands: from 3.5 scores 50, from 2.0 scores 10, from 1.3 scores 0, and below
        /// 1.3 scores -50.
        /// </summary>
        private LabelAntwoordType BepaalBuitengeluidWandType(double slechtsteRcWand)
        {
            var isolatieType = LabelAntwoordType.BuitengeluidIsolatieGevelNietAanwezigGeenSpouw;

            if (slechtsteRcWand >= 3.5)
            {
                isolatieType = LabelAntwoordType.BuitengeluidIsolatieGevelPeriode2010_Nieuwbouw;
            }
            else if (slechtsteRcWand >= 2.0)
            {
                isolatieType = LabelAntwoordType.BuitengeluidIsolatieGevelPeriode1980_2010;
            }
            else if (slechtsteRcWand >= 1.3)
            {
                isolatieType = LabelAntwoordType.BuitengeluidIsolatieGevelNietAanwezigWelSpouw;
            }
            return isolatieType;
        }

        /// <summary>
        /// Cooling wall bands: from 2.0 counts as insulated, worth 10; from 1.3 as a cavity without
        /// insulation, worth 0; below that -10.
        /// </summary>
        private LabelAntwoordType BepaalKoelingWandType(double slechtsteRcWand)
        {
            var isolatieType = LabelAntwoordType.KoelingIsolatieGevelNietAanwezigGeenSpouw;

            if (slechtsteRcWand >= 2.0)
            {
                isolatieType = LabelAntwoordType.KoelingIsolatieGevelAanwezig;
            }
            else if (slechtsteRcWand >= 1.3)
            {
                isolatieType = LabelAntwoordType.KoelingIsolatieGevelNietAanwezigWelSpouw;
            }

            return isolatieType;
        }

        /// <summary>
        /// Heating wall bands use the draught thresholds but the shared answer types. Below 1.3
        /// scores -20, and 1.3 up to 2.0 scores -10.
        /// </summary>
        private LabelAntwoordType BepaalVerwarmingWandType(double slechtsteRcWand)
        {
            var isolatieType = LabelAntwoordType.IsolatieNietAanwezigGeenSpouw;

            if (slechtsteRcWand >= 4.5)
            {
                isolatieType = LabelAntwoordType.IsolatieNieuwbouw;
            }
            else if (slechtsteRcWand >= 3.5)
            {
                isolatieType = LabelAntwoordType.IsolatiePeriode2010_heden;
            }
            else if (slechtsteRcWand >= 3.0)
            {
                isolatieType = LabelAntwoordType.IsolatiePeriode2000_2010;
            }
            else if (slechtsteRcWand >= 2.5)
            {
                isolatieType = LabelAntwoordType.IsolatiePeriode1990_2000;
            }
            else if (slechtsteRcWand >= 2.0)
            {
                isolatieType = LabelAntwoordType.IsolatiePeriode1980_1990;
            }
            else if (slechtsteRcWand >= 1.3)
            {
                isolatieType = LabelAntwoordType.IsolatieNietAanwezigWelSpouw;
            }
            return isolatieType;
        }


        /// <summary>
        /// Floor bands are lower than wall bands. Here Rc 1.3 already counts as insulated in
        /// 1980–1990, and 3.5 counts as new build.
        /// </summary>
        private LabelAntwoordType BepaalTochtVloerType(double slechtsteRc)
        {
            // Below 1.3 the floor counts as not insulated, worth -20 on the draught question.
            var antwoordType = LabelAntwoordType.TochtIsolatieVloerNietAanwezig;

            if (slechtsteRc >= 3.5)
            {
                antwoordType = LabelAntwoordType.IsolatieNieuwbouw;
            }
            else if (slechtsteRc >= 3.0)
            {
                antwoordType = LabelAntwoordType.IsolatiePeriode2010_heden;
            }
            else if (slechtsteRc >= 2.5)
            {
                antwoordType = LabelAntwoordType.IsolatiePeriode2000_2010;
            }
            else if (slechtsteRc >= 2)
            {
                antwoordType = LabelAntwoordType.IsolatiePeriode1990_2000;
            }
            else if (slechtsteRc >= 1.3)
            {
                antwoordType = LabelAntwoordType.IsolatiePeriode1980_1990;
            }

            return antwoordType;
        }

        /// <summary>
        /// Sound floor answer: 10 points from Rc 1.3, and 0 below.
        /// </summary>
        private LabelAntwoordType BepaalBuitengeluidVloerType(double slechtsteRc)
        {
            var antwoordType = LabelAntwoordType.BuitengeluidIsolatieNietAanwezig;

            // The floor bands for sound and cooling have a single threshold at Rc 1.3.
            if (slechtsteRc >= 1.3)
            {
                antwoordType = LabelAntwoordType.BuitengeluidIsolatieAanwezig;
            }

            return antwoordType;
        }

        /// <summary>
        /// Cooling floor answer: 10 points from Rc 1.3, and -10 below.
        /// </summary>
        private LabelAntwoordType BepaalKoelingVloerType(double slechtsteRc)
        {
            var antwoordType = LabelAntwoordType.KoelingIsolatieNietAanwezig;

            if (slechtsteRc >= 1.3)
            {
                antwoordType = LabelAntwoordType.KoelingIsolatieAanwezig;
            }

            return antwoordType;
        }

        /// <summary>
        /// Heating floor bands equal the draught floor bands. Below 1.3 the shared
        /// IsolatieNietAanwezig answer scores -50.
        /// </summary>
        private LabelAntwoordType BepaalVerwarmingVloerType(double slechtsteRc)
        {
            var antwoordType = LabelAntwoordType.IsolatieNietAanwezig;

            if (slechtsteRc >= 3.5)
            {
                antwoordType = LabelAntwoordType.IsolatieNieuwbouw;
            }
            else if (slechtsteRc >= 3.0)
            {
                antwoordType = LabelAntwoordType.IsolatiePeriode2010_heden;
            }
            else if (slechtsteRc >= 2.5)
            {
                antwoordType = LabelAntwoordType.IsolatiePeriode2000_2010;
            }
            else if (slechtsteRc >= 2)
            {
                antwoordType = LabelAntwoordType.IsolatiePeriode1990_2000;
            }
            else if (slechtsteRc >= 1.3)
            {
                antwoordType = LabelAntwoordType.IsolatiePeriode1980_1990;
            }

            return antwoordType;
        }

        /// <summary>
        /// For roofs, new build needs Rc 6.0 or higher. Below 2 counts as not insulated.
        /// </summary>
        private LabelAntwoordType BepaalTochtDakType(double slechtsteRc)
        {
            // Below 2 the draught roof answer scores -50.
            var antwoordType = LabelAntwoordType.TochtIsolatieDakNietAanwezig;

            if (slechtsteRc >= 6.0)
            {
                antwoordType = LabelAntwoordType.IsolatieNieuwbouw;
            }
            else if (slechtsteRc >= 3.5)
            {
                antwoordType = LabelAntwoordType.IsolatiePeriode2010_heden;
            }
            else if (slechtsteRc >= 3.0)
            {
                antwoordType = LabelAntwoordType.IsolatiePeriode2000_2010;
            }
            else if (slechtsteRc >= 2.5)
            {
                antwoordType = LabelAntwoordType.IsolatiePeriode1990_2000;
            }
            else if (slechtsteRc >= 2)
            {
                antwoordType = LabelAntwoordType.IsolatiePeriode1980_1990;
            }

            return antwoordType;
        }

        /// <summary>
        /// Sound roof answer: 10 points from Rc 2, and 0 below.
        /// </summary>
        private LabelAntwoordType BepaalBuitengeluidDakType(double slechtsteRc)
        {
            var antwoordType = LabelAntwoordType.BuitengeluidIsolatieNietAanwezig;

            // The roof bands for sound and cooling have a single threshold at Rc 2.
            if (slechtsteRc >= 2)
            {
                antwoordType = LabelAntwoordType.BuitengeluidIsolatieAanwezig;
            }

            return antwoordType;
        }

        /// <summary>
        /// Cooling roof answer: 10 points from Rc 2, and -10 below.
        /// </summary>
        private LabelAntwoordType BepaalKoelingDakType(double slechtsteRc)
        {
            var antwoordType = LabelAntwoordType.KoelingIsolatieNietAanwezig;

            if (slechtsteRc >= 2)
            {
                antwoordType = LabelAntwoordType.KoelingIsolatieAanwezig;
            }

            return antwoordType;
        }

        /// <summary>
        /// Heating roof bands equal the draught roof bands. Below 2 the score is -50 through
        /// IsolatieNietAanwezig.
        /// </summary>
        private LabelAntwoordType BepaalVerwarmingDakType(double slechtsteRc)
        {
            var antwoordType = LabelAntwoordType.IsolatieNietAanwezig;

            if (slechtsteRc >= 6.0)
            {
                antwoordType = LabelAntwoordType.IsolatieNieuwbouw;
            }
            else if (slechtsteRc >= 3.5)
            {
                antwoordType = LabelAntwoordType.IsolatiePeriode2010_heden;
            }
            else if (slechtsteRc >= 3.0)
            {
                antwoordType = LabelAntwoordType.IsolatiePeriode2000_2010;
            }
            else if (slechtsteRc >= 2.5)
            {
                antwoordType = LabelAntwoordType.IsolatiePeriode1990_2000;
            }
            else if (slechtsteRc >= 2)
            {
                antwoordType = LabelAntwoordType.IsolatiePeriode1980_1990;
            }

            return antwoordType;
        }

        private void VoegGeometrischeAnalyseVragenToe(DhInstantiesModel model, ComfortModel comfortLabelModel)
        {
        }

        private void VoegOverigeVragenToe(DhInstantiesModel model, ComfortModel comfortLabelModel)
        {
        }

        /// <summary>
        /// Builds a question for ZetAntwoord or ZetRuimteAntwoord. Each call creates a new object,
        /// so two calls for the same type give separate instances with the same content.
        /// </summary>
        private LabelVraag GeefVraag(LabelVraagType vraagType)
        {
            // Builds a fresh question with all its possible answers and their texts and points.
            // Every answer type listed must also appear in the text and point tables, or the
            // lookup throws KeyNotFoundException.
            var antwoorden = ComfortVraagAntwoorden[vraagType].Select(antwoordType => new LabelAntwoord(antwoordType, ComfortAntwoordTeksten[antwoordType], ComfortAntwoordPunten[antwoordType]));
            // Select is deferred, so the text and point lookups for the options run when the
            // answers are enumerated, not here. The question-text indexer, by contrast, runs
            // immediately.
            return new LabelVraag(vraagType, ComfortVraagTeksten[vraagType], antwoorden);
        }

        /// <summary>
        /// Builds a standalone answer with the table text and points. It is passed to the setters
        /// together with a question built by GeefVraag.
        /// </summary>
        private LabelAntwoord GeefAntwoord(LabelAntwoordType antwoordType)
        {
            // A missing text or point entry for the type throws KeyNotFoundException.
            return new LabelAntwoord(antwoordType, ComfortAntwoordTeksten[antwoordType], ComfortAntwoordPunten[antwoordType]);
        }

        /// <summary>
        /// Wraps the model's sub-instance lookup with a guard on the relation name.
        /// </summary>
        private DhBasisGuidLijst GeefInstantieSubInstanties(DhInstantiesModel model, Guid instantie, DhDbKlasseEnum klasse, String instantieRelatie)
        {
            // The sub-instance lookup is only made when the relation name exists on the instance.
            // Otherwise an empty list is returned.
            if (model.GeefInstantieRelatieNamen(instantie).Contains(instantieRelatie))
            {
                // The name test uses the list's default equality, which is case-sensitive, so a
                // relation spelled with a capital letter would not match.
                return model.GeefInstantieSubInstanties(instantie, klasse, instantieRelatie);
            }
            // An empty list, so callers can iterate or AddRange the result without a null check.
            return new DhBasisGuidLijst();
        }

        /// <summary>
        /// Gives every question in ComfortVraagAntwoorden its default answer before any analysis
        /// step runs.
        /// </summary>
        private void VoegDefaultsToe(ComfortModel comfortLabelModel)
        {
            // Only questions that have an answer list get a default. Each default must be one of
            // that question's listed answers, or First throws InvalidOperationException; a
            // question with no default entry throws KeyNotFoundException.
            foreach (var vraagType in ComfortVraagAntwoorden)
            {
                // Builds the question the same way GeefVraag does, with all its options.
                var vraag = new LabelVraag(vraagType.Key, ComfortVraagTeksten[vraagType.Key], vraagType.Value.Select(antwoordType => new LabelAntwoord(antwoordType, ComfortAntwoordTeksten[antwoordType], ComfortAntwoordPunten[antwoordType])));

                // First enumerates the deferred option list, so a missing text or point entry
                // throws here. The default is matched by answer type, and the option object taken
                // from the question itself is set, not a new one from GeefAntwoord.
                comfortLabelModel.ZetAntwoord(vraag, vraag.MogelijkeAntwoorden.First(antwoord => antwoord.AntwoordType == ComfortVraagDefaultAntwoorden[vraag.VraagType]));
            }
        }
    }
}
