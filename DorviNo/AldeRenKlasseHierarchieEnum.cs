namespace DorviNo
{
    /// <summary>
    /// Zoekhierarchie: een paar BOVEN_ONDER van BOTs, een per opbouwrelatie in
    /// AldeRenDictionary.MaakDictionary. Onbepaald (0) is geen hierarchie; BED_MAT..BED_AKT staan
    /// aaneengesloten en zijn de bedrijfshierarchieen.
    /// </summary>
    public enum AldeRenKlasseHierarchieEnum
    {
        Onbepaald,
        AKT_AKT,
        AWS_AKT,
        AWS_MAT,
        AKT_MTE,
        AKT_PS,
        BED_MAT,
        BED_OD,
        BED_BD,
        BED_BDG,
        BED_RU,
        BED_MTE,
        BED_AWS,
        BED_AKT,
        BD_OD,
        BD_MAT,
        BD_SFN,
        BD_AKT,
        BD_AWS,
        BDG_BDG,
        BDG_BD,
        BDG_OD,
        BDG_MAT,
        BDG_SFN,
        BDG_AKT,
        BDG_AWS,
        COM_RUG,
        COM_GEB,
        CON_KL,
        CON_GAT,
        CON_RUG,
        CON_RU,
        CON_BD,
        CON_BDG,
        CON_CON,
        GAT_KL,
        GAT_BD,
        GEB_BDG,
        GEB_GEB,
        GEB_RUG,
        GEB_AKT,
        KL_MAT,
        KL_BD,
        KL_OD,
        KL_PS,
        MAT_AWS,
        MAT_AKT,
        OD_MAT,
        OD_OD,
        OD_AKT,
        OD_AWS,
        PC_COM,
        PCG_PC,
        RU_CON,
        RU_BD,
        RU_OD,
        RU_MAT,
        RU_SFN,
        RUG_RU,
        RUG_RUG
    }

    /// <summary>
    /// Soort zoekhierarchie.
    /// </summary>
    public enum AldeRenKlasseHierarchieTypeEnum
    {
        Standaard,
        Bedrijf
    }
}
