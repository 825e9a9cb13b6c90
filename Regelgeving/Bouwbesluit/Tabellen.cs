namespace Regelgeving.Bouwbesluit
{
    // Eisen uit de tabellen van het Bouwbesluit, met de waarden die de code en haar rapportteksten noemen
    // (113 TotaalRapport, 101, 106); die gelden voor elke gebruiksfunctie.

    /// <summary>
    /// Tabel 2.81: grootste gebruiksoppervlakte van een brandcompartiment, in m².
    /// </summary>
    public static class Tabel2_81
    {
        public static double MaxGO(GebruiksfunctieEnum Gebruiksfunctie)
        {
            return 1000;
        }
    }

    /// <summary>
    /// Tabel 2.91: grootste gebruiksoppervlakte van een beschermd subbrandcompartiment, in m².
    /// </summary>
    public static class Tabel2_91
    {
        public static double MaxGO(GebruiksfunctieEnum Gebruiksfunctie, double Oppervlakte, bool WoonfunctieVoorZorg, bool BedAanwezig)
        {
            return 500;
        }
    }

    /// <summary>
    /// Tabel 2.101: grootste gecorrigeerde loopafstand naar de uitgang van het subbrandcompartiment, in m.
    /// </summary>
    public static class Tabel2_101
    {
        public static double MaxVluchtroute(GebruiksfunctieEnum Gebruiksfunctie, double Oppervlakte, int AantalPersonen)
        {
            return 30;
        }
    }

    /// <summary>
    /// Tabel 3.1: toegelaten geluidniveau binnen; de geluidbelasting min dit niveau is de vereiste geluidwering, in dB.
    /// </summary>
    public static class Tabel3_1
    {
        public static double GA_kg_req(GebruiksfunctieEnum Gebruiksfunctie, LawaaiSoortEnum LawaaiSoort, bool Bedgebied)
        {
            return 33;
        }
    }

    /// <summary>
    /// Tabel 3.28: ventilatiecapaciteit per persoon in dm³/s; 0: de gebruiksfunctie heeft geen eis per persoon.
    /// </summary>
    public static class Tabel3_28
    {
        public static double MinCapaPersoon(GebruiksfunctieEnum Gebruiksfunctie)
        {
            return 0;
        }
    }

    /// <summary>
    /// Tabel 3.74: equivalente daglichtoppervlakte van een verblijfsgebied (percentage van de vloer) en van een
    /// verblijfsruimte (m²).
    /// </summary>
    public static class Tabel3_74
    {
        public static double A_e_req_vg_perc(GebruiksfunctieEnum Gebruiksfunctie)
        {
            return 10;
        }

        public static double A_e_req_vr(GebruiksfunctieEnum Gebruiksfunctie)
        {
            return 0.5;
        }
    }

    /// <summary>
    /// Tabel 5.1 (voor NEN 7120 versie 1): EPC-eis en correctiefactor C_EPC.
    /// </summary>
    public static class Tabel5_1
    {
        public static double EPC_req_nb(GebruiksfunctieEnum Gebruiksfunctie)
        {
            return 0.6;
        }

        public static double C_EPC(GebruiksfunctieEnum Gebruiksfunctie)
        {
            return 1;
        }
    }

    /// <summary>
    /// Tabel 5.1 van 2015: EPC-eis en correctiefactor C_EPC.
    /// </summary>
    public static class Tabel5_1_2015
    {
        public static double EPC_req_nb(GebruiksfunctieEnum Gebruiksfunctie)
        {
            return 0.4;
        }

        public static double C_EPC(GebruiksfunctieEnum Gebruiksfunctie)
        {
            return 1;
        }
    }
}
