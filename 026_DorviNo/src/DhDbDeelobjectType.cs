namespace DorviNo
{
    /// <summary>
    /// Soort deelobjecttype (DOT) in de dictionary, daarna de overige soorten die de code noemt.
    /// </summary>
    public enum DhDbDeelobjectType
    {
        Onbepaald = 0,
        Deelobject = 1,
        Opbouw = 2,
        Kenmerk = 3,
        GroepsKenmerk = 4,
        Ruimteobject = 5,
        Stramienobject = 6,
        AlgemeenObject_2 = 8,
        BasisDO = 9,
        Bednm = 11,
        BednmBasis = 12,
        Bedrijfsvlag = 13,
        DEEL = 14,
        Deeltekening = 16,
        Eigenschap = 22,
        Eigenschap_Kenmerk = 23,
        EnkveldingLeaf = 24,
        GeldEigenschap = 28,
        GroepsKenmerkDO = 32,
        GroepsKenmerkDot = 33,
        ItemContainerDeelobject = 34,
        Kenmerkdeelobject = 35,
        KenmerkDO = 36,
        Kopregel = 40,
        LandelijkGebied_4 = 41,
        Normaal = 43,
        Objekt = 44,
        PassendStuk = 46,
        PostPrimair = 47,
        Primair = 48,
        Queries = 49,
        Secundair = 51,
        Specifiekkenmerk = 52,
        Tekst = 53,
    }
}
