/*
 * Collects GUID strings as public constants so other code can refer to database entries by a
 * readable name instead of a literal, grouped into regions by topic. The class holds no state and
 * no methods. Each value is a compile-time const, so it is copied into any assembly that uses it,
 * and changing one means rebuilding those assemblies.
 */
using System;
using Regelgeving.NEN7120Data;
using Regelgeving.Rapportage;

namespace CYMELIA
{
    /// <summary>
    /// Being static, the class cannot be instantiated, so access goes through the type name, for
    /// example DbGuidsAanNamen.Guid_MATGRS_Druksterkte.
    /// </summary>
    public static class DbGuidsAanNamen
    {
        #region Koudebruggen
        public const String Guid_MATSO_Merk = "18a84ef3-7133-4052-a062-5919f6655766";
        #endregion
        #region Materiaal
        public const String Guid_MATGRS_Nl_Sfb_tabel_3 = "2ddf233a-0016-4565-aa9c-7ba0e27a71cc";
        #endregion
        #region Daglichttoetreding
        /// <summary>
        /// Spelled with a lowercase m, this is a separate identifier from Guid_MATSO_Merk because
        /// C# names are case-sensitive; callers may use either and get the same string.
        /// </summary>
        public const String Guid_MATSO_merk = "18a84ef3-7133-4052-a062-5919f6655766"; // Gelijk aan Guid_MATSO_Merk
        public const String Guid_MATGRS_Emissiecoëfficiënt = "74917fa1-52b5-49e2-8c7a-a102e23870ba";
        public const String Guid_MATGRS_Porositeit = "f5a7926b-0c10-44fa-89aa-ebfe26a331ba";
        public const String Guid_MATGRS_Reflectiefactor = "1e6b738f-e9f7-4d09-a790-162d8b04526d";
        public const String Guid_ODSO_LTA_waarde = "65d257f5-dd56-4e0f-a047-bd9492dfcc39";
        #endregion
        #region Materialen en Grondstoffen
        public const String Guid_MATGRS_Buigsterkte = "b1bc52a0-a525-464f-bfb5-3833dd93ca55";
        public const String Guid_MATGRS_Druksterkte = "a40b2304-b62e-4e85-8242-3a572d634bf9";
        public const String Guid_MATGRS_lineaire_uitzettingscoëfficiënt = "e1ba0967-b497-47ba-9e81-5f96b2df2975";
        public const String Guid_MATGRS_Treksterkte = "39def2b4-2c11-4f2e-9850-962ea400ca8a";
        public const String Guid_MATGRS_Vloeigrens = "d8158578-f1de-4a10-8364-0cd32ac7b6c1";
        public const String Guid_MATGRS_elasticiteitsmodulus = "93589335-7ce5-461f-8ddc-6d32b7c3fc8c";

        //Classificaties
        public const String Guid_MATGRS_CadCode_Grondstof = "28658b48-3f81-460f-afb4-95de897cd1a1";
        public const String Guid_MATGRS_AlfaCode_Grondstof = "e5bd3b7b-5244-4a57-be45-5cdd4c85e46b";

        //Revit Materiaal
        public const String Guid_MATGRS_revit_material_class = "75024b62-2a2b-4709-97ed-a85503dae8c0";
        public const String Guid_MATGRS_revit_Physical_Asset = "afde867a-60b0-4797-bb79-b0e4a03a5ee3";
        public const String Guid_MATGRS_revit_Thermal_Asset = "6e268bdc-bc27-446b-b06a-64335ebdc81c";
        #endregion
    }
}
