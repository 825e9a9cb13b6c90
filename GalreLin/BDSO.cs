/*
 * Defines fixed Guid identifiers, one static readonly field each, and all values are distinct
 * within the class. Several names also occur in BD, for example WoningscheidendeWand,
 * Ventilatiesysteem, KozijnFrame, PVSysteem and BinnendeurkozijnInmetsel. Each of those pairs
 * holds two different values, so the class name is part of what a reference means.
 */
using System;

namespace GalreLin
{
    public class BDSO
    {
        public static readonly Guid WoningscheidendeWand = new Guid("c67fcbe3-b947-44ae-8d27-ddd341a9c790");
        public static readonly Guid Buitenwand = new Guid("5d3db6f6-758c-4986-9348-95f788fb02c0");
        public static readonly Guid HellendDak = new Guid("98c6f2ed-bdb1-4d47-b0fb-4822827792a4");
        public static readonly Guid VlakDak = new Guid("55c687fd-8755-47ac-ba35-9990687f1e75");
        public static readonly Guid BeganeGrondvloer = new Guid("e19634db-32fb-444b-9f19-d3a62b05a4e3");
        public static readonly Guid Verdiepingsvloer = new Guid("0a769273-d7ef-4cb1-95d9-c2d895ae2465");
        public static readonly Guid Klimaatsysteem = new Guid("d891ee18-e359-43c4-a9d4-dfa49c8a0ded");
        public static readonly Guid Ventilatiesysteem = new Guid("ab1c8645-54a5-46ed-932b-81c88e1d1ad6");
        public static readonly Guid KozijnFrame = new Guid("8499b575-a61f-4ff7-9c38-ac4c67486a2f");
        public static readonly Guid Trap = new Guid("5253b5b9-3ab7-42ab-a289-b299eb5f5630");
        /// <summary>
        /// Vlieringtrap is distinct in value from Trap, and neither name appears in BD.
        /// </summary>
        public static readonly Guid Vlieringtrap = new Guid("653a8ace-5bc0-4a17-9272-cc433b327326");
        public static readonly Guid DakraamInDak = new Guid("ff431bfc-c00a-4cd9-91af-41363cff07aa");
        public static readonly Guid Raamkozijn = new Guid("982c9ab6-5c53-46a9-929a-6bf6ebcf60da");
        public static readonly Guid Deurkozijn = new Guid("d1a432f6-b6cf-4c31-a2bf-d8b8cd2ecb08");
        public static readonly Guid BinnendeurkozijnInmetsel = new Guid("8817e3c9-414c-4232-836e-8ba2481cc605");
        /// <summary>
        /// Binnenwand here is spelled with two n's while BD's field is named Binenwand, and the two
        /// fields hold different values.
        /// </summary>
        public static readonly Guid Binnenwand = new Guid("54bf7c7b-6a6a-4f99-9fd3-8369faf879f8");
        public static readonly Guid DakdoorvoerCompleet = new Guid("86762288-2446-4662-8e11-d878ea8901bd");
        public static readonly Guid Luifel = new Guid("a9c12aaa-4c6f-4129-9321-d56fc343c4f1");
        public static readonly Guid PVSysteem = new Guid("ce2bfba2-1ebd-4110-a048-0a3d4ccd9b6e");
        /// <summary>
        /// Bedrijfsdeur and the five door fields after it each hold a distinct value and have no
        /// same-named field in the other classes.
        /// </summary>
        public static readonly Guid Bedrijfsdeur = new Guid("1aa86fb1-7a45-4ad3-b2f1-68cb3bbea5bc");
        public static readonly Guid Overheaddeur = new Guid("eee55510-4fc9-4a70-8ca8-4c0f03fbcada");
        public static readonly Guid Hefdeur = new Guid("0a95d7ca-8df4-4a89-920b-a147eec8131e");
        public static readonly Guid Vouwhefdeur = new Guid("518c28bd-ffbb-42b2-ab3d-b57c8a3328a4");
        public static readonly Guid Kanteldeur = new Guid("77c5aea2-c538-4439-a09e-a07e83769a44");
        public static readonly Guid Roldeur = new Guid("64c3ad6c-ac4b-4797-91dd-268d85c3520f");
        public static readonly Guid Buitenkozijn = new Guid("00a12e4b-b5b5-4a41-bbc3-2de84a406fd4");
    }
}
