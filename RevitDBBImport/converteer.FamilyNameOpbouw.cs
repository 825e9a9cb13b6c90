/*
 * Holds the parts of a family name, and each part can be set directly. While Analyseer is true, an
 * empty part is read instead from a family name that starts with "NLRS_" or "NLRSen_". That name
 * is split on underscores and the parts are taken by position: 1 is the NL-SfB code, 2 the
 * category code, 3 the hosted code and 4 the description. The manufacturer and distributor are
 * counted from the end.
 */
using System;
using System.Collections.Generic;
using DhRevitDBBCommon.Family;

namespace RevitDBBImport
{
    public partial class converteer
    {
        /// <summary>
        /// De velden van de familienaam en de delen die uit een NLRS-naam
        /// ("NLRS_nlsfb_cat_hw_omschrijving_fabrikant_cd") worden gelezen zolang Analyseer aan staat.
        /// </summary>
        public partial class FamilyNameOpbouw
        {
            /// <summary>
            /// Defaults: NLRS structure, version V3_2, with name analysis switched on.
            /// </summary>
            StructuurStandaard m_Structuur = StructuurStandaard.NLRS;
            ZenneZo.Utils.NLRSVersie m_NlrsVersie = ZenneZo.Utils.NLRSVersie.V3_2;
            bool m_Analyseer = true;
            bool m_ShortName;
            string m_FamilyName = string.Empty;
            string m_FamilyCategory = string.Empty;
            string m_FamilyCategoryEx = string.Empty;
            string m_FamilyCategoryAfkoring = string.Empty;
            DhRvTemplateFunctionData.HostedPlaatsingsWijze m_HostedWijze = DhRvTemplateFunctionData.HostedPlaatsingsWijze.Onbekend;
            string m_HostedWijzeCode = string.Empty;
            List<string> m_HoofdletterCodesInOmschrijving;
            bool m_OmschrijvingZonderHoofdletters = true;
            string m_Omschrijving = string.Empty;
            string m_NlSfbCode = string.Empty;
            string m_CategoryCode = string.Empty;
            string m_HashCode = string.Empty;
            string m_Fabrikant = string.Empty;
            string m_ContentDistributor = string.Empty;
            string m_NLRS = string.Empty;
            bool m_KanHashCodeHebben = true;
            bool m_KanHashCodeHebbenDetect = true;

            public string FamCreator { get; set; } = string.Empty;
            public string TypeCatalogCode { get; set; } = string.Empty;
            public bool KanHashCodeHebben { get => m_KanHashCodeHebben; set => m_KanHashCodeHebben = value; }
            public bool KanHashCodeHebbenDetect { get => m_KanHashCodeHebbenDetect; set => m_KanHashCodeHebbenDetect = value; }
            public bool IsNLRS => m_FamilyName.StartsWith("NLRS_");
            public bool IsNLRSen => m_FamilyName.StartsWith("NLRSen_");
            public string NLRS { get => m_NLRS; set => m_NLRS = value ?? string.Empty; }
            /// <summary>
            /// Example: "NLRS_21_WA_hw_omschr_fab_cd" splits into seven parts, so the caption is
            /// part 4, "omschr"; when part 2 marks a system family, the caption is part 3 instead.
            /// </summary>
            public string FamilyCaptionTrim => (Analyseer && (IsNLRS || IsNLRSen)) ? NaamDeel(IsSysteemNaam() ? 3 : 4) : m_FamilyName.Trim();

            public string Omschrijving
            {
                get => m_Omschrijving;
                set => m_Omschrijving = (value ?? string.Empty).Trim();
            }

            public string NlSfbCode
            {
                get => Gelezen(m_NlSfbCode, 1);
                set => m_NlSfbCode = value ?? string.Empty;
            }

            public string CategoryCode
            {
                get => Gelezen(m_CategoryCode, 2);
                set => m_CategoryCode = value ?? string.Empty;
            }

            public string HostedWijzeCode
            {
                // For a system name the hosted code is never read from the name, because part 3 is
                // the caption there.
                get => IsSysteemNaam() ? m_HostedWijzeCode : Gelezen(m_HostedWijzeCode, 3);
                set => m_HostedWijzeCode = value ?? string.Empty;
            }

            public string HashCode
            {
                get => m_HashCode;
                set => m_HashCode = value ?? string.Empty;
            }

            public string Fabrikant
            {
                // A part read from the name gets a leading underscore: in the seven-part example,
                // part -2 becomes "_fab", and ContentDistributor's part -1 gives "_cd".
                get => Gelezen(m_Fabrikant, -2, "_");
                set => m_Fabrikant = value ?? string.Empty;
            }

            public string ContentDistributor
            {
                get => Gelezen(m_ContentDistributor, -1, "_");
                set => m_ContentDistributor = value ?? string.Empty;
            }

            private bool IsSysteemNaam()
            {
                // The category field holds part 2 only during the IsSystemFamily call and is then
                // restored, so the stored category is unchanged afterwards.
                string bewaard = m_FamilyCategory;
                m_FamilyCategory = NaamDeel(2);
                bool systeem = IsSystemFamily();
                m_FamilyCategory = bewaard;
                return systeem;
            }

            // Deel i van een NLRS-naam (negatief: van achteren), of leeg.
            private string NaamDeel(int i)
            {
                if (!(IsNLRS || IsNLRSen))
                    return string.Empty;
                // RemoveEmptyEntries drops empty parts, so a double underscore shifts every later
                // index.
                string[] delen = m_FamilyName.Split(new[] { '_' }, StringSplitOptions.RemoveEmptyEntries);
                // Negative indices count from the end: -2 in a seven-part name becomes index 5.
                if (i < 0)
                    i += delen.Length;
                // Parts 0 to 2 are returned whenever they exist; higher parts only when the name
                // has more than five parts. For example, "NLRS_21_WA_deur" has four parts, so part
                // 3 and part -1 both give an empty string.
                return (i >= 0 && i < delen.Length && delen.Length > 5) || (i >= 0 && i < 3 && i < delen.Length) ? delen[i] : string.Empty;
            }

            private string Gelezen(string waarde, int deel, string voorvoegsel = "")
            {
                // A stored value always wins; with Analyseer off, the stored value is returned
                // even when it is empty.
                if (!string.IsNullOrEmpty(waarde) || !Analyseer)
                    return waarde;
                string gelezen = NaamDeel(deel);
                // The prefix is added only when a part was actually read, so an empty result stays
                // empty.
                return string.IsNullOrEmpty(gelezen) ? gelezen : voorvoegsel + gelezen;
            }
        }
    }
}
