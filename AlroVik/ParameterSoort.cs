/*
 * Lists parameter kinds; the mapping provider assigns only Shared, NLRSShared, Family and
 * Onbepaald.
 */
namespace AlroVik
{
    public enum ParameterSoort
    {
        Shared,
        NLRSShared,
        Family,
        Onbepaald,
        Type,
        Instantie,
        Exemplaar,
        // the kinds 118-120 name
        Simpel, Normaal, Text, Tekst, tekst, String, RLong, ElementId, MenselijkLeesbare, BASISPARAM, Met, trueofleeg
    }
}
