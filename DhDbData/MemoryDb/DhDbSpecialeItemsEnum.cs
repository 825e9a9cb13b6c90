/*
 * Byte values 0 to 20. BED_UitgebreidTonen through BED_HeeftBestekService are 10 to 15, not the
 * 0x01 to 0x20 bits of DhDbBedrijfVlaggenEnum, so a cast between the two does not match them.
 */
namespace DhDbData.MemoryDb
{
    internal enum DhDbSpecialeItemsEnum : byte
    {
        Onbepaald,
        RU_Merk,
        BD_Merk,
        OD_Merk,
        MAT_Merk,
        AWS_Merk,
        AW_Merk,
        MTE_Merk,
        BDG_Merk,
        BED_VerkorteNaam,
        BED_UitgebreidTonen,
        BED_HeeftCad,
        BED_HeeftBestek,
        BED_HeeftBrochure,
        BED_HeeftProducten,
        BED_HeeftBestekService,
        BD_NLSfBtabel1,
        OD_NLSfBtabel1,
        MAT_NLSfBtabel1,
        SFN_NLSfBtabel1,
        OD_GeschiktVoorRaamKraam,
    }
}
