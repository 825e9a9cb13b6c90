/*
 * Holds a catalogue of Guid constants as static readonly fields, read by name elsewhere; for
 * example, each JointCredentials preset takes one of them as its last argument. Each value is
 * parsed from its string form by the Guid constructor when the type is initialized. Some names
 * share a value, so a Guid read back cannot always show which name it came from.
 */
using System;
namespace GalreLin
{
    public class KNKM
    {
        /// <summary>
        /// The constructor does nothing, and no member needs an instance; all fields are reached as
        /// KNKM.Name.
        /// </summary>
        public KNKM()
        {
        }
        /// <summary>
        /// Static readonly fields are set in textual order during type initialization. If any
        /// string here were malformed, the Guid constructor would throw FormatException, and the
        /// first access to any KNKM field would then fail with TypeInitializationException. Guid is
        /// a value type and the field is readonly, so the stored value cannot be replaced.
        /// </summary>
        public static readonly System.Guid Empty3 = new System.Guid("9ec23cb6-f00f-4ad8-9664-0459dd145467");
        /// <summary>
        /// Empty4 holds the same value as BinnenwandwoningscheidendeWandOnderlegger. Guid equality
        /// is by value, so the two names compare equal and would collide as dictionary keys.
        /// </summary>
        public static readonly System.Guid Empty4 = new System.Guid("1c86a20b-d84e-4ddc-b50c-052419078812");
        public static readonly System.Guid OnderleggerBuitenhoek = new System.Guid("515b8465-7031-4be9-b9d7-bfd86a5cf1bc");
        public static readonly System.Guid OnderleggerHoekkeper = new System.Guid("4d9d6051-58f4-4d4a-a59f-e15c8c632e66");
        public static readonly System.Guid OnderleggerDakBouwmuur = new System.Guid("73d08558-315e-44ed-8a5f-a7f4184c57e7");
        public static readonly System.Guid OnderleggerKozijnBoven = new System.Guid("da1cb2b4-8d93-47bc-85b6-874978baf5d5");
        public static readonly System.Guid OnderleggerKozijnOnder = new System.Guid("07ba79a0-0398-4d50-827e-cac0d426187c");
        public static readonly System.Guid OnderleggerKozijnZijkant = new System.Guid("808d3a30-04de-42d8-9fc9-4127aa09c94c");
        public static readonly System.Guid OnderleggerWandWandKnoop = new System.Guid("db146b9c-6b95-4118-b607-d46b9345a2d7");
        /// <summary>
        /// Equal to Empty4. JointCredentials.InteriorWallCommonWall passes this name, so that
        /// preset's Kenmerk equals Empty4 as well.
        /// </summary>
        public static readonly System.Guid BinnenwandwoningscheidendeWandOnderlegger = new System.Guid("1c86a20b-d84e-4ddc-b50c-052419078812");
        public static readonly System.Guid Gevel_binnenwandOnderlegger = new System.Guid("e76a90ab-ff9e-48ba-bebe-484ca032fff1");
        /// <summary>
        /// OnderleggerVloerWand and OnderleggerGevelVloerBeganeGrond share one value, so any code
        /// that branches on that Guid gives the same result for either name.
        /// </summary>
        public static readonly System.Guid OnderleggerVloerWand = new System.Guid("9bba6968-056e-46d0-809e-8976e1bb202e");
        public static readonly System.Guid OnderleggerGevelVloerBeganeGrond = new System.Guid("9bba6968-056e-46d0-809e-8976e1bb202e");
        public static readonly System.Guid OnderleggerGevelVloerVerdieping = new System.Guid("19bc46d8-e595-4411-8783-b398d23bd4b5");
        public static readonly System.Guid OnderleggerWSWVloerVerdieping = new System.Guid("284a7dcd-e808-4b45-88af-91420777863e");
        public static readonly System.Guid OnderleggerWSWVloerBeganeGrond = new System.Guid("220f3ff3-8bff-4a6e-81bf-c079525b61ec");
        public static readonly System.Guid OnderleggerDakVloerVerdieping = new System.Guid("144e8123-25c6-4704-98b1-86ebf10fa1b9");
        public static readonly System.Guid OnderleggerMansardeKnik = new System.Guid("237d53ed-6334-4f2e-8b71-8a7c6969657c");
        public static readonly System.Guid OnderleggerSchuinDakWSW = new System.Guid("13f43e9f-fe86-4722-bcb5-e3e7d7bd248b");
        public static readonly System.Guid OnderleggerPlatDakWSW = new System.Guid("995a2ade-dbb6-4174-8193-4d51ec354dfc");
        public static readonly System.Guid OnderleggerZakGoot = new System.Guid("5bdc3347-0297-4074-b042-eb90bcf7fd29");
        /// <summary>
        /// Used as the Kenmerk of JointCredentials.RidgeJoint; RidgeJointLead uses
        /// OnderleggerNokLood instead.
        /// </summary>
        public static readonly System.Guid Onderlegger = new System.Guid("5d3f7173-c9ad-4c86-812e-95dbd4b207e3");
        public static readonly System.Guid OnderleggerDakOpMuur = new System.Guid("4eaa302c-ca3b-4817-b797-1e24f86b80b9");
        public static readonly System.Guid OnderleggerDakTegenMuur = new System.Guid("db93ece1-7ee2-4c71-8430-7177d78b4046");
        public static readonly System.Guid OnderleggerMetOverstek = new System.Guid("01b082f4-11ea-4d44-862a-d17850928d83");
        public static readonly System.Guid OnderleggerNokTegenMuur = new System.Guid("4cdd7d46-6108-4b1e-807e-45fae3402d20");
        public static readonly System.Guid OnderleggerNokTegenOpgaandWerk = new System.Guid("32d561d6-49ab-4ead-af1b-57733932e6af");
        public static readonly System.Guid OnderleggerNokMetOverstek = new System.Guid("5c95b98f-e3dc-4b9f-8261-df5295753cec");
        public static readonly System.Guid OnderleggerNokOpMuur = new System.Guid("ca5c6cf6-e326-4b9d-b8fc-4450a855e6bd");
        public static readonly System.Guid OnderleggerGootOpBeugels = new System.Guid("5e0bb26b-ff7f-4ca2-90be-f5226e802fa1");
        /// <summary>
        /// The Kenmerk of both OverAngledGutterJoint and PrefabOverAngledGutterJoint.
        /// </summary>
        public static readonly System.Guid OnderleggerOverhoekseGoot = new System.Guid("41da63c3-67a7-4e58-98d5-21e0cb1d5107");
        public static readonly System.Guid OnderleggerGetimmerdeBakgoot = new System.Guid("59081a09-2527-4c7b-95ff-5feb0158e788");
        public static readonly System.Guid OnderleggerDoorgaandMetselwerk = new System.Guid("50fcaecf-a8c1-43fb-95f9-fa7ebc9b9666");
        public static readonly System.Guid OnderleggerDoorgaandMetselwerkEnBredeDakrand = new System.Guid("011d54e3-06b8-4b3c-ac62-0ea68d19a551");
        /// <summary>
        /// OnderleggerBoeibord_overstek and OnderleggerPlatdakMetOverstek hold one value.
        /// FlatroofOffsetSideJoint passes the first name, so its Kenmerk also equals the second.
        /// </summary>
        public static readonly System.Guid OnderleggerBoeibord_overstek = new System.Guid("32958082-ca71-48ea-ba8d-19f56e765048");
        public static readonly System.Guid OnderleggerPlatdakMetOverstek = new System.Guid("32958082-ca71-48ea-ba8d-19f56e765048");
        public static readonly System.Guid OnderleggerPlatdakDakTegenMuur = new System.Guid("b0b7e005-ec81-4b85-b962-3e4e5cd3966c");
        public static readonly System.Guid OnderleggerNokLood = new System.Guid("8e594394-5868-4da4-8e59-e0704a336f2f");
        public static readonly System.Guid OnderleggerKilkeper = new System.Guid("454403b9-6095-45bc-88f6-6ccd71805fcc");
        public static readonly System.Guid OnderleggerInwendigeKnik = new System.Guid("79d64583-8186-4fc8-9136-52f9ac9238f5");
        public static readonly System.Guid OnderleggerDakkapelBovenaansluiting = new System.Guid("26b596e9-d1ce-4600-bdda-e93f5449ce64");
        public static readonly System.Guid OnderleggerDakkapelOnderaansluiting = new System.Guid("259323aa-0362-4ae5-be32-937038c024c1");
        public static readonly System.Guid OnderleggerDakkapelZijaansluiting = new System.Guid("41ee74b9-7557-4b7e-95cb-114ea15e27d6");
        public static readonly System.Guid OnderleggerBalkonAansluiting = new System.Guid("7632ef9a-ef60-4ed9-9007-59547bc0d596");
        public static readonly System.Guid OnderleggerLoggiaAansluiting = new System.Guid("7203f51b-7ae4-42fe-b543-46778ea7579a");
        /// <summary>
        /// The Kenmerk of both GutterInsideWallJoint and GutterOnWallJoint.
        /// </summary>
        public static readonly System.Guid OnderleggerGootBinnenMuur = new System.Guid("7553bbfc-3ca2-4144-a74a-6d00960a6d58");
        public static readonly System.Guid OnderleggerZijkantSchuinDakOpgaandWerk = new System.Guid("965bb6e8-4068-4c65-9e6a-6924bf6f9528");
        public static readonly System.Guid OnderleggerNokOvergangPlatDak = new System.Guid("c7625d92-7c7a-4be8-843c-24a549546855");
        public static readonly System.Guid OnderleggerPlatDak_OpgaandWerk = new System.Guid("a485aafe-fa4e-4d1e-b1e5-c4ef7ec63ab1");
    }
}
