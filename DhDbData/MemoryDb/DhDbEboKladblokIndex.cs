/*
 * Eight members with implicit values 0 to 7; any array indexed by them needs at least eight slots.
 */
namespace DhDbData.MemoryDb
{
    internal enum DhDbEboKladblokIndex
    {
        VirginPositiefDoCriterium,
        EvalueerKfboBijVirginDownPropagatie,
        VindOnderEbosBijBovenEboBijVirginDownPropagatie,
        LeverZoekResultaatOp,
        EvalueerBoMbtGegevenOirBijVirginUpPropagatie,
        MatchXfboOpEbo,
        EvalueerBoVanuitXfboBijVirginDownPropagatie,
        PasBereikCriteriumToe
    }
}
