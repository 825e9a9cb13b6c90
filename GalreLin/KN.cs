/*
 * Supplies a long list of Guid identifiers as static readonly fields, all parsed from literal
 * strings in the type initializer when KN is first touched. Many names here recur in KNST, with an
 * Onderlegger suffix or a Cylebex prefix added here. No value coincides with a KNST value, though,
 * so a KN value never compares equal to a KNST one. Nothing in these classes links a KN field to
 * its KNST namesake.
 */
using System;

namespace GalreLin
{
    public class KN
    {
        /// <summary>
        /// Each KN field holds a value distinct from every other field in KN, so any of them can
        /// key a Dictionary&lt;Guid, T&gt; without collision.
        /// </summary>
        public static readonly Guid NokNokStandaardOnderlegger = new Guid("6be61a97-d09f-44b5-b50f-9267e6a5ff1a");
        public static readonly Guid HoekkeperStandaardOnderlegger = new Guid("3f937c48-6f32-4440-be41-7272ee05ee20");
        public static readonly Guid Mansarde_knikOnderlegger = new Guid("5546d8b4-de6b-4589-9f55-9e2f9ba21ac8");
        public static readonly Guid CylebexBinnenwandBinnenwand = new Guid("f82b4624-4d33-4f84-a567-acaf3e14c138");
        public static readonly Guid Binnenwand_woningscheidendeWandOnderlegger = new Guid("9ae8f40f-0552-49e5-b188-ccc0ce004c7a");
        public static readonly Guid Gevel_binnenwandOnderlegger = new Guid("78f331e9-7d83-4a84-b173-26f8565a903e");
        public static readonly Guid GevelBuitenhoekOnderlegger = new Guid("8a45f750-d4b6-47e0-920d-f97205639e30");
        /// <summary>
        /// The three kozijn fields carry exactly the names of KNST fields but not their values, so
        /// an equality test between KN.BovenaansluitingKozijn and KNST.BovenaansluitingKozijn is
        /// false.
        /// </summary>
        public static readonly Guid BovenaansluitingKozijn = new Guid("73daa61e-ffdf-4af2-963a-673f5954baed");
        public static readonly Guid OnderaansluitingKozijn = new Guid("d92c9bd6-8a57-4f40-a091-04761c221f7c");
        public static readonly Guid ZijaansluitingKozijn = new Guid("fdb43c2c-be85-423c-bfdf-964532282790");
        public static readonly Guid BovenaansluitingDakkapelOnderlegger = new Guid("2206e417-8d96-4e38-954f-163c74ddff6b");
        public static readonly Guid OnderaansluitingDakkapelOnderlegger = new Guid("c04b79f9-9f58-4196-90fb-a265f2fccda4");
        public static readonly Guid ZijaansluitingDakkapelOnderlegger = new Guid("2b07379a-9f35-4093-ac89-2a94cfea8bfe");
        /// <summary>
        /// The Cylebex-prefixed names line up with KNST names that lack the prefix, such as
        /// CylebexGevelVloerBeganeGrond and GevelVloerBeganeGrond. Their values differ, so
        /// stripping the prefix does not lead to an equal KNST value.
        /// </summary>
        public static readonly Guid CylebexGevelVloerBeganeGrond = new Guid("8ccb202f-5508-47c0-aff7-82b9d9f11051");
        public static readonly Guid CylebexGevelVloerVerdieping = new Guid("85f76bfa-a547-4433-846a-ab67e7c2d96a");
        public static readonly Guid CylebexWSWVloerVerdieping = new Guid("57d52496-15d2-457f-a7d7-70116dd1f5b8");
        public static readonly Guid CylebexWSWVloerBeganeGrond = new Guid("77a0dfa2-08cd-4821-b867-7ce5e6990c3b");
        public static readonly Guid CylebexDakVloerVerdieping = new Guid("e6f5fa0e-fe3b-452c-a880-759c85730a59");
        public static readonly Guid SchuinDakWoningscheidendeWand = new Guid("def7b8eb-8b21-488d-87f7-a99f66d76c3f");
        public static readonly Guid PlatDakWoningscheidendeWand = new Guid("dc00d2f5-512f-4589-a5cc-bd50cdf2bc34");
        public static readonly Guid ZijkantSchuinDakZijkantDakStandaardOnderlegger = new Guid("281f619f-95e0-4f44-a8ba-7194d108271b");
        /// <summary>
        /// SchuinDakBouwmuur has the same name as KNST.SchuinDakBouwmuur but a different value.
        /// Swapping KN. for KNST. in front of it still compiles but silently changes the Guid.
        /// </summary>
        public static readonly Guid SchuinDakBouwmuur = new Guid("be79104e-d4a2-4d1d-ac5a-6c0b7f55b87a");
        public static readonly Guid NokLessenaarStandaardOnderlegger = new Guid("f1f153f8-d9a5-4033-a72b-f8938b0ab514");
        public static readonly Guid DakvoetStandaardOnderlegger = new Guid("2248f17b-8553-4c79-9c3e-b1130b0049ad");
        public static readonly Guid DakrandPlatDak_dakrandStandaardOnderlegger = new Guid("aa93c2a2-5264-41f3-8ec3-8bf119f67825");
        public static readonly Guid DakrandPlatDak_dakrandStandaardOnderleggerDoorgaandMetselwerk = new Guid("e26a04c9-a831-426e-a856-c2b85471643d");
        public static readonly Guid KilkeperStandaardOnderlegger = new Guid("f84455c4-30db-48bd-b83a-c14fd42eac28");
        public static readonly Guid InwendigeKnikOnderlegger = new Guid("7b8dabcc-3b21-4aba-bb49-bb0336c0563b");
        public static readonly Guid BalkonAansluitingGevelEnVloerOnderlegger = new Guid("0ff64811-98c0-418b-a9f4-f03430868b62");
        public static readonly Guid VloerLoggiaTegenGevelEnVloerOnderlegger = new Guid("7d60d0ed-b9e6-440c-bad8-21d9790d56ba");
        public static readonly Guid ZijkantSchuinDak_OpgaandWerkZijkantDakStandaardOnderlegger = new Guid("a8709c3f-f938-4ac7-80f8-ec6659eb4116");
        public static readonly Guid ZakgootOnderlegger = new Guid("ebd6e006-ac57-401f-990f-99c808585084");
        /// <summary>
        /// Changing a string here changes the value every reader of this field sees, while renaming
        /// the field leaves the value untouched.
        /// </summary>
        public static readonly Guid PlatDak_OpgaandWerkKnoopDak_wandDakrandStandaardOnderleggerOpgaandWerk = new Guid("0a31c3a8-4a88-4ff6-88a1-e5e72a87858c");
    }
}
