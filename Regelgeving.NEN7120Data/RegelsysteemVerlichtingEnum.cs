/*
 * Lighting control kinds as fixed ints from -1 to 14; members 9 to 14 carry an HF or HFDALI
 * prefix, and a default-initialised value is Veegpulsschakeling (0), not Onbekend.
 */
namespace Regelgeving.NEN7120Data
{
    public enum RegelsysteemVerlichtingEnum
    {
        Onbekend = -1,
        Veegpulsschakeling = 0,
        Vertrekschakeling = 1,
        CentraalAanUit = 2,
        Daglichtschakeling = 3,
        VertrekschakelingGevelzoneAfzonderlijk = 4,
        VeegpulsschakelingInCombinatieMetDaglichtschakeling = 5,
        CentraalAanOf_Hoofdzakelijk = 6,
        VertrekschakelingMetMogelijkheidOmGevelzoneAfzonderlijkAanOfUitTeSchakelen_Hoofdzakelijk = 7,
        VeegpulsschakelingInCombinatieMetDaglichtschakeling_Hoofdzakelijk = 8,
        HF_centraal_uit = 9,
        HF_timer = 10,
        HF_aanwezigheidsdetector = 11,
        HFDALI_timer = 12,
        HFDALI_aanwezigheidsdetector = 13,
        HFDALI_constante_lichtstroom = 14
    }
}
