using System;

namespace TelroRix
{
    /// <summary>
    /// Bewegingskarakteristiek van een vulling (vast, draai, val, uitzet, schuif).
    /// </summary>
    public enum DhKozijnVullingDraaiRichtingEnum
    {
        NietVanToepassing,
        VastBinnen,
        VastBuiten,
        DraaiBinnenLinks,
        DraaiBinnenRechts,
        DraaiBinnenLinksVal,
        DraaiBinnenRechtsVal,
        DraaiBinnenVal,
        DraaiBinnenDubbel,
        DraaiBinnenStolp,
        DraaiBuitenLinks,
        DraaiBuitenRechts,
        DraaiBuitenLinksUitzet,
        DraaiBuitenRechtsUitzet,
        DraaiBuitenUitzet,
        DraaiBuitenUitzetZak,
        DraaiBuitenDubbel,
        DraaiBuitenStolp,
        SchuifBinnenLinks,
        SchuifBinnenRechts,
        SchuifBuitenLinks,
        SchuifBuitenRechts,
        SchuifVerticaal
    }

    /// <summary>
    /// Zijde van een pasvorm; Omkeerbaar is een losse vlag die bij de zijde komt.
    /// </summary>
    [Flags]
    public enum DhKozijnPasvormTypeEnum
    {
        Geen = 0,
        Binnen = 1,
        Buiten = 2,
        Vlak = 4,
        Midden = 8,
        Omkeerbaar = 16
    }

    /// <summary>
    /// Soort pasvorm.
    /// </summary>
    public enum DhKozijnPasvormSoortEnum
    {
        Geen,
        Sponning,
        Contra,
        Gat
    }

    /// <summary>
    /// Welke pasvorm van een profiel.
    /// </summary>
    public enum DhKozijnPasvormEnum
    {
        Geen,
        SponningA,
        SponningB,
        ContraA,
        ContraB,
        Gat,
        ContraGat,
        Aanhechting,
        StomeStolpB,
        VerspringingStolpB
    }

    public enum DhKozijnErrorEnum
    {
        Fout,
        Waarschuwing,
        Melding
    }

    public enum DhKozijnOrientatieEnum
    {
        Geen,
        Links,
        Rechts,
        Onder,
        Boven,
        TussenVerticaal,
        TussenHorizontaal
    }

    /// <summary>
    /// Maatstatus van een kolom, rij of vulling, van zwak naar sterk.
    /// </summary>
    public enum DhKozijnMaatstatusEnum
    {
        Geen,
        UitvulMaat,
        Variabel,
        Gewenst,
        Vast
    }

    /// <summary>
    /// Invoegtype van een kozijnstijl; de waarde is de code van VanInvoegTypeNaarCode en van de
    /// eigenschap kozijnstijltype van een intermediair (1 inmetsel, 2 montage, 3 omklemmend, ...).
    /// </summary>
    public enum DhKozijnStijlInvoegTypeEnum
    {
        StijlKoppel = 0,
        StijlInmetsel = 1,
        StijlMontage = 2,
        StijlOmklemmend = 3,
        StijlRenovatie = 4,
        StijlZonderAanslag = 5,
        StijlVliesgevel = 6,
        StijlDeVries = 7,
        StijlNBvT = 8,
        StijlPainse = 9,
        Stalen_deur = 10,
        Stalen_schuifpui = 11,
        StijlHoek = 13,
        Skylight = 21,
        Sierpui = 22,
        RenovatieHoutBetonGelijm = 23
    }

    /// <summary>
    /// Soort draaivulling; bit 0 raam, bit 1 deur.
    /// </summary>
    [Flags]
    public enum DhKozijnVullingDraaiSoortEnum
    {
        Geen = 0,
        Raam = 1,
        Deur = 2
    }

    public enum DhKozijnInbouwElementPlaatType
    {
        Onbekend,
        Glas,
        Paneel,
        SandwichPaneel,
        RabatDelen,
        Rooster,
        Halfsteens
    }

    public enum DhKozijnVullingSponningTypeEnum
    {
        Binnen,
        Buiten,
        ExtraStaal
    }

    public enum DhKozijnProfielUitlijningEnum
    {
        Binnen,
        Midden,
        Buiten
    }

    /// <summary>
    /// Herkomst van een profielplaatsing; elke ...Verlengd staat direct voor zijn basiswaarde (zie Verleng).
    /// </summary>
    public enum DhKozijnPlaatsingStatusEnum
    {
        DefaultAppVerlengd,
        DefaultApp,
        DefaultGebruikerVerlengd,
        DefaultGebruiker,
        ApplicatieOud,
        LijstGebruiker,
        GebruikerKeuzeVerlengd,
        GebruikerKeuze
    }

    [Flags]
    public enum DhKozijnRichtingEnum
    {
        Links = 1,
        Rechts = 2,
        Onder = 4,
        Boven = 8,
        SplitsHorizontaal = 16,
        SplitsVertikaal = 32
    }

    /// <summary>
    /// Richting van een maatketen.
    /// </summary>
    public enum ATMaatRichting
    {
        AKWitNie,
        AKBreedte,
        AKHoogte
    }

    public enum DhKozijnGeoModelEnum
    {
        Vooraanzicht,
        Achteraanzicht,
        Plattegrond,
        Doorsnede,
        Verzamel,
        DrieD,
        TweeDvijf
    }

    public enum DhKozijnVervangMethodeProfiel
    {
        Selectie,
        Verlengd,
        VerlengdRichting,
        HeleRand
    }

    public enum DhKozijnVervangMethodeKaderaansluiting
    {
        Verlengd,
        VerlengdRichting,
        HeleRand
    }

    public enum DhKozijnHoofdMateriaalEnum
    {
        Onbekend,
        Hout,
        Kunststof,
        Aluminium,
        Staal
    }

    public enum DhKozijnMeetMethode
    {
        Dag,
        HartOpHart,
        Contour
    }

    public enum DhKozijnInvoegPuntTypeEnum
    {
        DhInvoegPunt,
        DhSjabloon,
        VormvastePlaatsing,
        Bladmaal
    }

    public enum DhKozijnHoekOplossingEnum
    {
        Standaard
    }

    public enum LicentieImportMethodeEnum
    {
        Toevoegen,
        Overschrijven
    }
}
