/*
 * Declares the enumerations that select rows in the NEN8088 table classes. Every enum pins each
 * member to an explicit number and uses Onbekend = -1 for an unknown value. Most table lookups
 * either reject Onbekend with RegelgevingArgumentException or send it to a default branch.
 */
namespace Regelgeving.NEN8088
{
    // NEN5128 2.1.2.
    public enum LuchtdichtheidsklasseEnum
    {
        Onbekend = -1,
        ZonderKanaal = 0,
        KlasseA = 1,
        KlasseB = 2,
        KlasseC = 3,
        KlasseD = 4,
        Quatano = 5,
    }

    public enum BouwtypeEnum
    {
        Onbekend = -1,
        SteenBeton = 0,
        Houtskelet = 1,
    }

    public enum GeveltypeEnum
    {
        Onbekend = -1,
        Standaard = 0,
        Volgevel = 1,
        DubbeleHuidgevelOnderbroken = 2,
        DubbeleHuidgevelDoorlopend = 3,
    }

    public enum VentilatieregelsysteemEnum
    {
        Onbekend = -1,
        Standaard = 0,
        Winddrukgestuurd = 1,
        Tijdgestuurd = 2,
        CO2gestuurd = 3,
        /// <summary>
        /// Tabel2.f_reg treats CO2gestuurdPerVR like CO2gestuurd in most branches, but
        /// Tabel5.q_ve_spec_spui tests only CO2gestuurd, so this member reaches its final 0.1 case
        /// there.
        /// </summary>
        CO2gestuurdPerVR = 4,
        /// <summary>
        /// WTW is read as a supply setting by Tabel2 and Tabel5, in both only for
        /// MechanischeToevoerMechanischeAfvoer.
        /// </summary>
        WTW = 5,
    }

    public enum VentilatiesysteemEnum
    {
        Onbekend = -1,
        NatuurlijkeToevoerNatuurlijkeAfvoer = 0,
        MechanischeToevoerNatuurlijkeAfvoer = 1,
        NatuurlijkeToevoerMechanischeAfvoer = 2,
        MechanischeToevoerMechanischeAfvoer = 3,
        Ander = 4,
    }

    public enum DebietregelingEnum
    {
        Onbekend = - 1,
        Overige = 0,
        Smoorregeling = 1,
        Inlaatklepverstelling = 2,
        Waaierschoepverstelling = 3,
        Toerenregeling = 4,
    }
    
    // NEN8088 2.4.2.
    public enum VerdiepingEnum
    {
        Onbekend = -1,
        /// <summary>
        /// Tabel9 and Tabel12 compare only against Enkellaags, so Onbekend there follows the
        /// multi-storey paths.
        /// </summary>
        Enkellaags = 0,
        Onderste = 1,
        Tussen = 2,
        Bovenste = 3,
    }

    // NEN8088 2.4.2.
    public enum DaktypeEnum
    {
        Onbekend = -1,
        Punt = 0,
        HalfPlat = 1,
        Plat = 2,
    }

    // NEN8088 2.4.2.   
    public enum WoningtypeEnum
    {
        Onbekend = -1,
        Tussen = 0,
        Hoek = 1,
        Vrijstaand = 2,
    }

    // NEN8088 11.1.4.
    public enum VerbrandingstoestelEnum
    {
        Onbekend = -1,
        Geiser = 0,
        OpenSfeertoestel = 1,
        Badgeiser = 2,
        Gasboiler = 3,
        CV_ketel = 4,
        Sfeerhaard_nat = 5,
        Sfeerhaard_mech = 6,
        Sfeerhaard = 7,
        OpenHaard = 8,
        Kachel = 9,
    }
    
    // NEN8088 11.1.4.
    public enum BrandstofEnum
    {
        Onbekend = -1,
        Aardgas = 0,
        Olie = 1,
        Kolen = 2,
        VasteBrandstof = 3,
    }

    public enum GebouwtypeEnum
    {
        Onbekend = -1,
        GrondgebondenWoning = 0,
        Woongebouw = 1,
        Utiliteitsgebouw = 2,
    }

    // NEN8088 Bijlage D
    public enum BypassTypeEnum
    {
        Onbekend = -1,
        /// <summary>
        /// In Tabel5 only Volledig and Gedeeltelijk lower the result; Geen and Onbekend both give
        /// 0.1.
        /// </summary>
        Geen = 0,
        Gedeeltelijk = 1,
        Volledig = 2,
    }
}
