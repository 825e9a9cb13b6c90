/*
 * Command keys run 0 to 38 in declared order from AO_BEST, so any table indexed by them needs 39
 * slots.
 */
namespace DhDbData
{
    internal enum eDhDbReuseDbCommand
    {
        AO_BEST = 0,
        AO_VOTO_excl_WCTinfo,
        AO_VOTO_incl_WCTinfo,
        AO_VERW,
        AO_VERW_DOR,
        /// <summary>
        /// The Alles pair and the three entries below mirror the modes of DhDbWijzigModusAlgObject,
        /// with Alles split by WCTinfo.
        /// </summary>
        AO_WIJZ_Alles_excl_WCTinfo,
        AO_WIJZ_Alles_incl_WCTinfo,
        AO_WIJZ_Boomouder,
        AO_WIJZ_Definitie,
        AO_WIJZ_KnijpObject,
        EIG_BEST,
        EIG_VERW,
        EIG_VOTO,
        EIG_WIJZ,
        DOR_BEST,
        DOR_VERW,
        DOR_VOTO,
        KLAS_BEST,
        ITEM_BEST,
        ITEM_VERW,
        ITEM_VOTO,
        ITEM_WIJZ,
        OIR_BEST,
        OIR_VERW,
        OIR_VOTO,
        OIR_WIJZ,
        OR_BEST,
        OR_VERW,
        OR_VOTO,
        OR_WIJZ,
        EIG_LEES,
        EIG_LELY_AO,
        EIG_LELY_IT,
        EIG_LELY_AO_IT,
        EIG_LELY_QUATANO,
        EIG_LELY_AO_FLDT,
        EIG_LELY_IT_FLDT,
        EIG_LELY_AO_IT_FLDT,
        EIG_LELY_QUATANO_FLDT
    }
}
