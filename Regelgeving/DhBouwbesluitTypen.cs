/*
 * Declares the enumerations for the kinds of building code calculation, usage function, space
 * group, construction, room, property and a few related objects. No member has an explicit value,
 * so each one's number is its position counted from 0, and the first member is what an unset field
 * of that type holds. Inserting or reordering members shifts the numbers of those after it, and
 * renaming one changes the text that ToString gives and Enum.Parse expects.
 */
namespace Regelgeving
{
    /// <summary>
    /// Soort Bouwbesluit-berekening.
    /// </summary>
    public enum DhBouwbesluitBerekeningType
    {
        /// <summary>
        /// Onbekend is 0, so a calculation type that was never set reads as Onbekend.
        /// </summary>
        Onbekend,
        Gebieden,
        FunctieGemeen,
        FunctieWoon,
        Brand,
        EPG,
        EPGBestaand,
        EPA,
        ISSO51,
        NTA8800,
        EBuddy,
        Circulariteit,
        Daglicht,
        Geluid,
        /// <summary>
        /// Spui and Spuitoets are separate members, 14 and 17; a check for one does not match the
        /// other.
        /// </summary>
        Spui,
        Ventilatie,
        Algemeen,
        Spuitoets,
    }

    /// <summary>
    /// Gebruiksfuncties van het Bouwbesluit.
    /// </summary>
    public enum DhBouwbesluitGebruiksfunctieType
    {
        /// <summary>
        /// Each base function is followed by its variants as separate members; Woonfunctie is 0,
        /// the value of an unset field, and a test for Woonfunctie alone does not match
        /// Woonfunctie_voor_zorg or any other variant.
        /// </summary>
        Woonfunctie,
        Woonfunctie_gelegen_in_een_woongebouw,
        Woonfunctie_van_een_woonwagen,
        Woonfunctie_voor_zorg,
        Woonfunctie_voor_kamergewijze_verhuur,
        Woonfunctie_voor_particulier_eigendom,
        Woonfunctie_voor_studenten,
        Bijeenkomstfunctie,
        Bijeenkomstfunctie_voor_alcohol_gebruik,
        Bijeenkomstfunctie_voor_het_aanschouwen_van_sport,
        Bijeenkomstfunctie_voor_kinderopvang,
        Bijeenkomstfunctie_voor_kinderopvang_tot_4_jaar,
        Bijeenkomstfunctie_voor_kinderopvang_met_bedgebied,
        Bijeenkomstfunctie_voor_kinderopvang_tot_4_jaar_met_bedgebied,
        Celfunctie,
        Celfunctie_gelegen_in_cellengebouw,
        Gezondheidszorgfunctie,
        Gezondheidszorgfunctie_met_bedgebied,
        Industriefunctie,
        Industriefunctie_lichte_industrie,
        Lichte_industriefunctie_voor_bedrijfsmatig_houden_van_dieren,
        Kantoorfunctie,
        Logiesfunctie,
        Logiesfunctie_gelegen_in_logiesgebouw,
        Onderwijsfunctie,
        Onderwijsfunctie_voor_het_basisonderwijs,
        Sportfunctie,
        Sportfunctie_matig_verwarmd,
        Winkelfunctie,
        Overige_gebruiksfunctie,
        Overige_gebruiksfunctie_voor_het_personenvervoer,
        Overige_gebruiksfunctie_voor_het_stallen_van_motorvoertuigen,
        Bouwwerk_geen_gebouw_zijnde,
        Bouwwerk_geen_gebouw_zijnde_tunnel_of_tunnelvormig_bouwwerk_voor_verkeer,
        Gemeenschappelijke_functie,
    }

    /// <summary>
    /// Ruimtegroepen van het Bouwbesluit.
    /// </summary>
    public enum DhBouwbesluitRuimtegroepType
    {
        /// <summary>
        /// Brandcompartiment is 0 and so the default; BeschermdSubbrandcompartiment sits at 13,
        /// after Functiegebied, not next to Subbrandcompartiment at 1.
        /// </summary>
        Brandcompartiment,
        Subbrandcompartiment,
        Rookcompartiment,
        Klimatiseringszone,
        Rekenzone,
        Verlichtingszone,
        Verblijfsgebied,
        VerblijfsgebiedVoorSlapen,
        SanitairGebied,
        Verkeersgebied,
        Overig,
        Restgebied,
        Functiegebied,
        BeschermdSubbrandcompartiment,
        Woning,
        Woongebouw,
        AndereWoonfunctie,
        Utiliteitsgebouw,
        UtiliteitsgebouwMetWonen,
        Gebruiksoppervlakte,
        Omgeving,
        OmgevingBuitenPerceel,
    }

    /// <summary>
    /// Constructies van het Bouwbesluit.
    /// </summary>
    public enum DhBouwbesluitConstructieType
    {
        Buitenwand,
        Binnenwand,
        Vloer,
        Binnenvloer,
        Dak,
        Gevel,
        Rekenconstructie,
        EPG_installatie,
        Kozijn,
    }

    /// <summary>
    /// Onderdelen van een ruimte.
    /// </summary>
    public enum DhBouwbesluitOnderdeelType
    {
        Bad,
        Douche,
    }

    /// <summary>
    /// Gebouwkenmerken.
    /// </summary>
    public enum DhBouwbesluitGebouwType
    {
        NieuwGebouw,
    }

    /// <summary>
    /// Aktiviteiten.
    /// </summary>
    public enum DhBouwbesluitAktiviteitType
    {
        Elektriciteitsproductie,
    }

    /// <summary>
    /// Personen.
    /// </summary>
    public enum DhBouwbesluitPersoonType
    {
        PersoonSenior,
        PersoonVolwassene,
        PersoonJongere,
        PersoonKind,
    }

    /// <summary>
    /// Sfeerfenomenen (belemmeringen en overstekken).
    /// </summary>
    public enum DhBouwbesluitSfeerFenomeen
    {
        Overstek,
        Belemmering,
    }

    /// <summary>
    /// Ruimten van het Bouwbesluit.
    /// </summary>
    public enum DhBouwbesluitRuimteType
    {
        Verblijfsruimte,
        VerblijfsruimteVoorSlapen,
        Bedruimte,
        Toiletruimte,
        Badruimte,
        BadruimteMetToilet,
        Verkeersruimte,
        Meterruimte,
        TechnischeRuimte,
        Berging,
        OnbenoemdeRuimte,
        Buitenruimte,
        Functieruimte,
        Overigeruimte,
        /// <summary>
        /// If the text after the lucht_buiten_ prefix is passed to
        /// Enumeratie.VanStringNaarLawaaiSoort, "house_muziek" loses its underscore, becomes
        /// "housemuziek" and matches HouseMuziek ignoring case, while "buitengeluid" matches no
        /// LawaaiSoortEnum member and gives NTB; a whole member name, prefix included, also gives
        /// NTB.
        /// </summary>
        Lucht_buiten_buitengeluid,
        Bodem_buiten,
        Water_buiten,
        Aansluitend_terrein_buiten,
        EPG_installatie_ruimte,
        lucht_buiten_havenspoorlijn_Rotterdam,
        lucht_buiten_house_muziek,
        lucht_buiten_luchtverkeer,
        lucht_buiten_overig,
        lucht_buiten_popmuziek,
        lucht_buiten_railverkeer,
        lucht_buiten_wegverkeer,
        Buitenberging,
    }

    /// <summary>
    /// Eigenschappen van Bouwbesluit-objecten.
    /// </summary>
    public enum DhBouwbesluitEigenschapType
    {
        /// <summary>
        /// Pairs such as Meetnivo and Meetniveau, OpstelplaatsVoorKooktoestel and
        /// OpstelplaatsKooktoestel, or GO and Gebruiksoppervlakte are each two members with their
        /// own numbers and names, so code looking for one does not find the other.
        /// </summary>
        RC,
        Naam,
        GO,
        BouwbesluitOppervlakte,
        Gemeenschappelijk,
        Breedte,
        Hoogte,
        OpstelplaatsVoorKooktoestel,
        OpstelplaatsVoorAanrecht,
        IntegraalToegankelijk,
        AantalPersonen,
        Oppervlakte,
        GOincl,
        AantalWooneenheden,
        VloerhoogteTovPeil,
        VloerhoogteTovMeetnivo,
        Meetnivo,
        VloerOppervlakte,
        Gebruiksoppervlakte,
        GebruiksoppervlakteGemeenschappelijkeFunctie,
        OpstelplaatsKooktoestel,
        OpstelplaatsAanrecht,
        Meetniveau,
    }
}
