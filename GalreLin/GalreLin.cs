/*
 * Defines five public classes that serve as fixed tables of identifiers, where every member is a
 * public static readonly Guid parsed from a hyphenated string literal by the Guid(string)
 * constructor. Nothing here computes or changes state: other code reads these fields and compares
 * them with ==, Equals or as dictionary keys, which for Guid compare all 16 bytes by value. Static
 * readonly fields are not compile-time constants, so they cannot be case labels in a switch or
 * constant patterns, and matching must use explicit comparison. Several names repeat across
 * classes with different values, so the class name is part of which identifier is meant.
 */
using LorsaLin;
using DorviNo;
using System;

namespace GalreLin
{
    /// <summary>
    /// Declares only static fields and no constructor, so an instance made with new ODSO() would
    /// carry no data and every use goes through the type name, as in ODSO.Wand. Its Empty is a
    /// distinct non-zero value, unequal to Guid.Empty and to the Empty fields of ODPAT, ODMS and
    /// ODKM.
    /// </summary>
    public class ODSO
    {
        /// <summary>
        /// Each literal must be 32 hex digits in five hyphen-separated groups of 8-4-4-4-12. A
        /// malformed one makes the Guid constructor throw, and because that happens in the type
        /// initializer, it surfaces as a TypeInitializationException on the first access to any
        /// field of the class. All fields of a class are created together before that first read.
        /// </summary>
        public static readonly Guid Wand = new Guid("c6a1aca1-2eb8-4390-a739-e0ea7fb555e9");
        public static readonly Guid Dakafwerking = new Guid("b3ea4718-1c4e-49e6-a7e3-a3860e4c8199");
        public static readonly Guid AansluitingKozijn = new Guid("414e41a8-2094-4e4f-903c-20f5207866a0");
        public static readonly Guid Deurbel = new Guid("5c6ec96d-1329-42c1-a708-6a4c629672ac");
        public static readonly Guid Vloerafwerking = new Guid("8d0d7c2a-d800-4882-a0b7-30a3a624c9f0");
        public static readonly Guid BinnenwandAfwerking = new Guid("e8755a20-8dc2-4876-8a24-c70bfe54f1be");
        public static readonly Guid BuitenwandAfwerking = new Guid("95e47a1b-ec56-4983-b0e6-2720f5d6d4e2");
        public static readonly Guid ToiletCombinatie = new Guid("180e8c56-4337-4524-8f2e-e8f04bca08f0");
        public static readonly Guid TapKraan = new Guid("4de047d1-0298-4573-b00e-abc791eb4c46");
        public static readonly Guid Schoorsteen = new Guid("d8616920-d142-4293-ad36-154376840c2b");
        public static readonly Guid RookgasDoorvoerElement = new Guid("45b2db45-8a46-487a-bdec-b3f0f95b5eb9");
        public static readonly Guid RioolontluchtingDak = new Guid("afabca69-1825-4bd9-a275-6f6c2500ed88");
        public static readonly Guid Doorvoerpan = new Guid("ec2db28f-6667-4500-8883-781c1fcb3509");
        public static readonly Guid DoorvoerpanIncl_doorvoer = new Guid("033b66c7-dedb-4623-a625-5f947dc8e0c0");
        public static readonly Guid PVPaneel = new Guid("90542c2a-0475-45aa-8cd4-2e06ddf246cd");
        public static readonly Guid PVTPaneel = new Guid("1b171b20-0649-4b35-977e-845d25803866");
        public static readonly Guid Zonnecollector = new Guid("43dfa61d-2bcf-41cb-9766-7da3a9a49bc1");
        public static readonly Guid Balkonplaat = new Guid("6c156a76-53cb-4636-a5b0-57266e60e075");
        public static readonly Guid SchoorsteenFrame = new Guid("fabd500a-d614-4ad5-97cc-5d26b4bd61a3");
        public static readonly Guid Dakrandlijst = new Guid("2a91e085-2a31-4c0a-8631-da6db477d9e5");
        public static readonly Guid Plafondlijst = new Guid("a10ff8b7-0e1a-441f-b41c-3cad2347c8f0");
        public static readonly Guid Boeiboord = new Guid("4210368f-e3b2-4ded-ad28-e3ee999940cb");
        public static readonly Guid AansluitingDak_gevel = new Guid("4eb3efb6-628c-41b2-aa4c-b29d1d0d8611");
        /// <summary>
        /// Despite its name, this is an ordinary non-zero identifier, so testing a value against
        /// default(Guid) or Guid.Empty does not detect it; compare against ODSO.Empty itself.
        /// </summary>
        public static readonly Guid Empty = new Guid("6eec79ef-7cca-4ca8-b1af-868a07ed6ecc");
        public static readonly Guid CvKetel = new Guid("2dcaae10-db47-4f15-a106-7655169b2cc0");
        public static readonly Guid CvCombiketel = new Guid("3d3c46b7-21c3-42b4-b3be-35d6b04390c8");
        public static readonly Guid Douchekop = new Guid("2feac1f6-4f97-465b-930a-f36f953585e5");
        public static readonly Guid WandElement = new Guid("922bb27e-2747-4a71-9b9f-252cd30ed723");
        public static readonly Guid ZonnepaneelMontage = new Guid("afbc689e-0a85-43d2-9d52-a670a89415ec");
        public static readonly Guid Warmtepomp = new Guid("fd13c76c-4397-432a-b53d-10fbd19a8cfe");
        public static readonly Guid Combiwarmtepomp = new Guid("0af203a6-7f59-4ca9-b949-33548e072bd3");
        public static readonly Guid Isolatiefolie = new Guid("d8dbd94c-c325-4ada-bb66-aeba5f109e14");
        public static readonly Guid Isolatie = new Guid("f66994c4-3154-4e95-9e50-6fad06d91601");
        public static readonly Guid Isolatieplaat = new Guid("9f38b200-945b-4324-9c85-d1bb2501de48");
        public static readonly Guid Knoop = new Guid("0f3e46e4-7076-460d-8e43-8318fc748583");
        public static readonly Guid Radiator = new Guid("3558bb38-f91a-4097-95d1-e923c4fa0ebe");
        public static readonly Guid VloerAfgifte = new Guid("c7d63220-d81d-4d57-ab52-d54cb2518ebb");
        public static readonly Guid Glasvulling = new Guid("9d5053ab-5b3b-449f-9f32-197d43e4c6e5");
        public static readonly Guid Paneelvulling = new Guid("600e3a76-3420-4d87-a074-2ce968c10a7f");
        public static readonly Guid Distributiesysteem = new Guid("967d5bbb-2853-47af-883b-579ea22b3bbe");
        public static readonly Guid CvLeiding = new Guid("f65b4140-6110-4460-998d-07387787d073");
        public static readonly Guid DistributiesysteemTapwater = new Guid("1844496e-c2af-4c9d-b439-6f974eeebe0c");
        public static readonly Guid Aanvoerleiding = new Guid("0a40b0e7-260a-4c98-8536-3dbe734c088c");
        public static readonly Guid AfgiftesysteemVerwarming = new Guid("ec2f3a5b-ea50-4d75-9428-9cdd6b441f00");
        public static readonly Guid AfgiftesysteemTapwater = new Guid("54ca466c-d80a-4457-9b70-fc8237711c12");
        public static readonly Guid Balklaag = new Guid("dccb767b-6a25-47ea-a696-de26d4b01748");
        /// <summary>
        /// Fields initialize in textual order, but none reads another, so reordering lines within a
        /// class leaves every value unchanged. Unlike const, static readonly values are read at run
        /// time rather than copied into calling assemblies, so callers see an edited literal
        /// without being rebuilt.
        /// </summary>
        public static readonly Guid Kookplaat = new Guid("593ce154-92f1-427d-bd79-f20aa3ee837f");
    }
    /// <summary>
    /// Follows the same pattern as ODSO, a flat set of independent identifiers with no methods.
    /// Adding a value means adding one field with a new literal; reusing an existing literal would
    /// make the two names compare equal.
    /// </summary>
    public class ODOPB
    {
        public static readonly Guid Metselwerk = new Guid("815c2ad5-5680-424a-9fd2-a320c220d98a");
        public static readonly Guid PannenAfwerking = new Guid("14a6641f-4ef1-4a12-a12e-c223adec195c");
        public static readonly Guid VoorWoning = new Guid("dffee8ee-7565-4cb2-842a-de2843be4fb8");
        /// <summary>
        /// This field and the three kozijn fields after it share their names with fields in ODKM
        /// but not their values, so ODOPB.ZijAansluitingKozijn == ODKM.ZijAansluitingKozijn is
        /// false. Importing both classes with using static would make these unqualified names
        /// ambiguous.
        /// </summary>
        public static readonly Guid ZijAansluitingKozijn = new Guid("d3a0c787-a499-4eef-b3b4-753e09558889");
        public static readonly Guid BovenAansluitingKozijn = new Guid("bb6f014d-a1c8-4b36-9294-b21a4b422a96");
        public static readonly Guid OnderAansluitingKozijn = new Guid("eccdc239-b26f-44b7-9ddd-a725c2e6a0bb");
        public static readonly Guid AlleenGatAansluitingKozijn = new Guid("2fdb4c26-beea-49ce-aa27-635648382f8f");
        public static readonly Guid Drukschakelaar = new Guid("686c0c51-c882-4ac6-951a-4c5f9bb45ccd");
        public static readonly Guid Parket = new Guid("9fdb66ba-0680-43fb-8fd9-34a79612f4c4");
        public static readonly Guid Laminaat = new Guid("9f00b90f-1e27-4b5e-ad4f-74959352f70a");
        public static readonly Guid WandToiletMetBril = new Guid("c4095748-b704-4d2e-a38e-b3dae53966f3");
        public static readonly Guid DouchemengkraanThermostaat = new Guid("1e3e7ff0-bcdb-4145-bbb6-f488e89e4263");
        public static readonly Guid MetDoorvoeren = new Guid("2c79f0c8-a0bc-4e6e-876a-dc33935faa8a");
        /// <summary>
        /// Tweepijps and Tweepijpssysteem further down are separate fields with different values,
        /// so a comparison against one never matches the other.
        /// </summary>
        public static readonly Guid Tweepijps = new Guid("bd82866d-946d-439d-865e-43def7853f29");
        public static readonly Guid Dubbelwandig = new Guid("32d7d174-9a69-496e-b3fd-d31739e7ca3e");
        public static readonly Guid PanMetDoorvoer = new Guid("b0a4f1a5-f8ca-4a4f-9a13-740ad3282838");
        public static readonly Guid VlakkePlaatMetAfdekking = new Guid("ea7e1363-4c56-4c66-989c-84ef7498ce63");
        public static readonly Guid PrefabPlaat = new Guid("3f6ced43-5d11-422e-9d09-bd83ab0b4e64");
        /// <summary>
        /// Differs from ODKM.SchoorsteenInDakVlak both in the capital V and in value; C# names are
        /// case-sensitive, so each must be written exactly as declared.
        /// </summary>
        public static readonly Guid SchoorsteenInDakvlak = new Guid("2b99c123-f29f-4db3-bdfd-a72046f294c9");
        public static readonly Guid SchoorsteenOpNokKopgevel = new Guid("4ac1f251-b6b7-4ee2-a4a8-6edc75bd4acc");
        public static readonly Guid SchoorsteenOpNokMidden = new Guid("cb2d2561-fc51-4f7a-bc17-30114a9f884e");
        public static readonly Guid Geprofileerd = new Guid("32354c13-e7db-4f4c-bb01-455b8b4a8c15");
        public static readonly Guid Recht = new Guid("502bf683-7b15-4138-92c7-e2ce72941a66");
        public static readonly Guid Lokaal_afgifte = new Guid("05b2dfb9-69e7-4ae7-8417-a653d0e268de");
        public static readonly Guid Lucht = new Guid("37aaf103-472a-4a75-86e4-51f53edc1bb9");
        public static readonly Guid Lucht_lucht = new Guid("181eb479-ee96-489a-90d3-8f274780be59");
        public static readonly Guid Lucht_water = new Guid("27d6cbe4-d0e0-4300-ba2b-800dc8d19b5f");
        public static readonly Guid Buitenlucht_lucht = new Guid("b99a9ea1-d8b9-48d8-bf7e-1fdea7eca4f4");
        public static readonly Guid Bodem_water = new Guid("2ae472a8-ae4c-4f3b-a5fa-bdf45e1b0957");
        public static readonly Guid DakrandDoorlopendMetselwerk = new Guid("f43c0bfd-f2b1-4d83-be86-fa756a82e29a");
        public static readonly Guid GemetseldeSchoorsteen = new Guid("90a4232c-04f4-4968-bdbd-f3af3c03cbd7");
        public static readonly Guid Geisoleerd = new Guid("c9ba3a05-2a6b-4b5f-9527-6a19dbb4d0ca");
        public static readonly Guid GootOverhoeks = new Guid("98e8d261-ae18-4726-9d7e-d7b09cf40b8f");
        public static readonly Guid PrefabGootOverhoeks = new Guid("ebc2ee0e-5756-4e0c-a84c-ba30879655ce");
        public static readonly Guid GootBinnenMuur = new Guid("2cdea259-dfc5-47b7-9f2d-1a55d8afe359");
        public static readonly Guid Paneelverdeling = new Guid("5416ab4c-c6f1-4a68-be74-a6c0ace2eabd");
        public static readonly Guid Penant = new Guid("b7a33606-248f-4694-9b8d-f66015ebd3fc");
        public static readonly Guid Montageframe = new Guid("bc5dae06-a617-4e92-b53a-b2ac44c219f0");
        public static readonly Guid Montagebak = new Guid("7f382259-81f4-467b-a06a-ac3982b2096d");
        public static readonly Guid DubbelschaligeDakplaat = new Guid("74004462-5e66-4380-881e-90d8072feb81");
        public static readonly Guid Isolatieschuim = new Guid("ff4c3716-f6cb-46f9-a020-0bb0cb3bbc33");
        public static readonly Guid FunderingBeganeGrondvloer = new Guid("a946ae7e-7a1b-4440-857e-eef5faaf63d1");
        public static readonly Guid FunderingGevel = new Guid("47caef3c-6c64-4fee-afab-57f3b6a0ae24");
        /// <summary>
        /// The seven fields from CRKetel to HR_CW_HRwwKetel each hold a separate value.
        /// ODKM.HRCWHRwwKetelVariabel is spelled without underscores and is a different field with
        /// a different Guid from HR_CW_HRwwKetel.
        /// </summary>
        public static readonly Guid CRKetel = new Guid("24c01a45-d809-4241-abfb-47f8c2f40159");
        public static readonly Guid CR_CWKetel = new Guid("e0351074-bd32-48c7-9cb5-3ce598705228");
        public static readonly Guid VRKetel = new Guid("20d4bb36-e8cf-4a09-b989-b93e4f40cbfe");
        public static readonly Guid VR_CWKetel = new Guid("76d6d013-fc66-41ba-a496-b5623f08f637");
        public static readonly Guid HRKetel = new Guid("56ddb67b-97bd-4667-802b-7f35208c1e59");
        public static readonly Guid HR_CW_Ketel = new Guid("0297ba2d-05c0-40c2-9c9f-73cceadbdbcd");
        public static readonly Guid HR_CW_HRwwKetel = new Guid("2146207f-609d-4f10-bec3-5a5b61a6d4da");
        public static readonly Guid Tweepijpssysteem = new Guid("dbb4bece-09b7-402f-b541-32fb782054e1");
        public static readonly Guid BuisLeiding = new Guid("13b2f7b8-a35d-4cfb-8f6b-ce0d8e024c86");
        public static readonly Guid IndividueelTapwater = new Guid("5b36a8b9-b875-4752-8b24-fe99424353fe");
        public static readonly Guid IndividueelOfCollectiefIndividueelBemeterd = new Guid("2bfb1c16-1532-4d8d-b278-f45cb0b16005");
        public static readonly Guid MetSteenstrips = new Guid("7e0ec999-b23d-48f9-a3b9-a8465bf93aa4");
        public static readonly Guid MetPleisterwerk = new Guid("02217d76-21bf-409f-9bfe-103d7e23be16");
        public static readonly Guid HSBVoorzetwand = new Guid("f8b816d1-fc33-4d5c-a962-edfc3188f4e9");
        public static readonly Guid Inductie = new Guid("9dcbf86c-c1ad-4f01-ac63-dfeed68559c0");
        public static readonly Guid MonolietIsolatie = new Guid("0fe325c3-1f0d-4305-ad46-fe5259a98b53");
        public static readonly Guid Lokaal = new Guid("5bdff566-3617-4f8d-8c62-9e1b5c6fc3a9");
        public static readonly Guid Koelmiddel = new Guid("0452fb85-7bcd-4d27-a6e2-982e9814b2e7");
        public static readonly Guid BuitenwandgebiedInblaas = new Guid("5088e2ed-2b7b-4d1e-84cd-b23f79b25793");
    }
    /// <summary>
    /// Holds twelve identifiers, the first being this class's own Empty, which differs from
    /// Guid.Empty and from the Empty of every other class here.
    /// </summary>
    public class ODPAT
    {
        public static readonly Guid Empty = new Guid("e844ed3a-f575-4233-b7ec-37b21f0e9c60");
        public static readonly Guid Halfsteensverband = new Guid("81fabc79-195d-4fc6-9ec7-3d03ff3b59d3");
        public static readonly Guid GewoonPanverband = new Guid("ee8b1864-14d0-4ee3-a0b2-1ebeeb14a68f");
        public static readonly Guid LosGelegd = new Guid("44a8fef7-9bdc-4d60-9d7a-5ecd96fde649");
        public static readonly Guid Muurmontage = new Guid("eec8770f-09e4-4e5a-9c76-d4c461229b76");
        public static readonly Guid Dakdoorvoer = new Guid("7b1a7b4d-631b-40a4-8c3a-7d975df0bb75");
        public static readonly Guid MultikristallijnSilicium = new Guid("476a3d37-f5e4-47c0-b648-97bb4b8d2a68");
        public static readonly Guid AmorfSilicium = new Guid("8518509a-08cc-485d-9e38-365f57f625a8");
        public static readonly Guid Berekend = new Guid("babad9f0-af75-4fde-a592-bf68c3b3fdf9");
        public static readonly Guid PlatdakMontage = new Guid("192ba9e1-02a8-4323-96f0-a244c6ff58fd");
        public static readonly Guid Thermokussens = new Guid("986eac14-c114-4dae-8901-33eff4cf5874");
        public static readonly Guid VrijTekenen = new Guid("be70ccec-8fba-49c7-a9df-3e92e6af913d");
    }
    /// <summary>
    /// Has six fields but only five distinct values, because Empty and Abstract are parsed from the
    /// same literal.
    /// </summary>
    public class ODMS
    {
        public static readonly Guid Empty = new Guid("df97e305-246c-453b-9f6b-a255994329a7");
        public static readonly Guid Baksteen = new Guid("776b66c7-dc4a-4f28-a818-7ae39c01d7b2");
        public static readonly Guid NelskampPannendak = new Guid("476bb2a0-58c7-4b35-a8c2-2c1d241a3613");
        /// <summary>
        /// Holds exactly the same Guid as ODMS.Empty, so ODMS.Abstract == ODMS.Empty is true and a
        /// lookup keyed on either one finds the same entry. Changing one literal without the other
        /// would separate them.
        /// </summary>
        public static readonly Guid Abstract = new Guid("df97e305-246c-453b-9f6b-a255994329a7");
        public static readonly Guid UbbinkKompakt = new Guid("64c9681a-daaf-4bf0-8e45-0df2fe594f4a");
        public static readonly Guid Nelskamp_FinkenbergerBetonpan = new Guid("b6db7898-2008-45c1-8e59-6bff12a02f6a");
    }
    /// <summary>
    /// The largest table here, with fifty fields. It repeats the four kozijn names from ODOPB under
    /// different values and has one pair of equal values, Empty and EmptyAfgiftesysteemTapwater.
    /// </summary>
    public class ODKM
    {
        /// <summary>
        /// C# identifiers cannot begin with a digit, and the leading underscore lets this name,
        /// _100_150mm and _22x1_2mm start with one. References must include the underscore.
        /// </summary>
        public static readonly Guid _100mm = new Guid("cbbe2e81-eae1-41c0-91be-c0d411ea65d0");
        public static readonly Guid OVHPanH13 = new Guid("ffd5dd18-e424-43d1-88ed-085c63d79819");
        /// <summary>
        /// Parsed from the same literal as EmptyAfgiftesysteemTapwater at the end of this class, so
        /// the two compare equal. Other Empty-prefixed names such as EmptyParket and
        /// EmptyToiletCombinatie each have their own value.
        /// </summary>
        public static readonly Guid Empty = new Guid("2a4617b8-b9c6-4fba-9f86-ac46d0e2fc83");
        public static readonly Guid ZijAansluitingKozijn = new Guid("41f6f010-927c-475d-98fd-f00d7783769a");
        public static readonly Guid BovenAansluitingKozijn = new Guid("f1824573-69be-48bd-b3ca-3e2c5f07914d");
        public static readonly Guid OnderAansluitingKozijn = new Guid("dfff6341-34a2-4713-b9a6-fb90bc99c67e");
        public static readonly Guid AlleenGatAansluitingKozijn = new Guid("1375a0cc-942e-43b4-a8c2-9498d6b94e58");
        public static readonly Guid Afgerond = new Guid("06160654-399a-4367-bd09-ccf80e5b51d2");
        public static readonly Guid EmptyParket = new Guid("3119244f-92a6-4444-97da-1a3038df0851");
        public static readonly Guid TextuurHoutnerf = new Guid("02f977ff-26a4-4cf3-8602-97933cd17f88");
        public static readonly Guid EmptyToiletCombinatie = new Guid("3e5fcc0e-deaf-4538-b4e4-fc875e26b9c1");
        public static readonly Guid MetDoucheGarnituur = new Guid("2442bce6-e5e6-4a58-b43f-ab6a9dcb3dae");
        public static readonly Guid _100_150mm = new Guid("3bb9489b-2326-4fb3-8a6d-7a5b40bfbf8a");
        public static readonly Guid DubbelwandigPlatteKop = new Guid("5228daa2-956f-48cf-8dd3-549f5bf10f6e");
        /// <summary>
        /// The ø in this name is a Unicode letter, which C# accepts in identifiers, so code
        /// referring to the field must use that exact character.
        /// </summary>
        public static readonly Guid RGA_LTV_MV_WTWø150mmEnRiool = new Guid("3ba7c50c-6f72-4da7-8401-a1946d8db4c8");
        public static readonly Guid HV125ISO = new Guid("119ffda6-d067-4d33-819d-d43a07a79075");
        public static readonly Guid GeplaatstVanaf2018 = new Guid("d6dbeb30-6c7c-4eb9-8f1f-2326116071df");
        public static readonly Guid Amorf55 = new Guid("0ca30254-d650-4328-838f-ae2ca1e1fe7b");
        public static readonly Guid AfvoerGevelzijde = new Guid("bd6a88bb-ba0d-4715-abe0-4d1fc31db02a");
        public static readonly Guid AfvoerBalustradezijde = new Guid("b7e5d31d-83fd-4baf-9e70-f56b53c2ef2e");
        public static readonly Guid VrijeVorm = new Guid("37dc4f72-e4ff-44de-9207-36af27065d21");
        public static readonly Guid SchoorsteenOpNokKopgevelLinks = new Guid("e4b7311c-91dc-47f9-addf-978f24b70ebc");
        public static readonly Guid SchoorsteenOpNokKopgevelRechts = new Guid("6a58e062-8a95-44aa-a444-394b449d6310");
        public static readonly Guid SchoorsteenInDakVlak = new Guid("b9c7bda1-be49-4a33-82b1-3643462322c8");
        public static readonly Guid SchoorsteenOpNok = new Guid("6177a2fd-a7a0-4572-b95f-4c54aa172c7e");
        public static readonly Guid AansluitingLinks_mandelig_ = new Guid("cc36b39e-035f-479b-a978-e5ac28aeeb09");
        public static readonly Guid AansluitingRechts_mandelig_ = new Guid("e913f554-8bcd-4c70-991b-85e4479bac7d");
        public static readonly Guid OnderleggerBredeDakrand = new Guid("1c4f769d-e526-4aff-95d5-c164f68b8152");
        public static readonly Guid MetKlossen = new Guid("4b387069-cada-40de-8a29-2b964aeb0e79");
        public static readonly Guid VoorPVSysteem = new Guid("14899b5c-9f1f-4bed-8c7d-1225b52b25bf");
        public static readonly Guid VoorPVSysteemBerekend = new Guid("bbd7e5d6-cb5c-4575-a889-7d2e73b57a30");
        public static readonly Guid VoorPVTSysteem = new Guid("0a21e863-e200-4105-a021-7ed1a284805e");
        public static readonly Guid VoorPVTSysteemBerekend = new Guid("26b0454e-c97d-482c-90f7-62cd166b819a");
        public static readonly Guid HRCWHRwwKetelVariabel = new Guid("704252ff-0138-46bb-8f5c-5914cccb3fa4");
        public static readonly Guid Waterbesparend = new Guid("c5edbfbc-dff5-4489-a67b-2836419a397c");
        public static readonly Guid Standaard = new Guid("22ccb4f4-9b11-49ad-9404-c03ed5ed610f");
        public static readonly Guid LuxeRond = new Guid("4322e9a4-ce8a-431d-b0a5-8b7bd6acefb3");
        public static readonly Guid LuxeVierkant = new Guid("88546e2f-c583-4bfb-9306-0a0ca905161a");
        public static readonly Guid PenantBaksteenEmpty = new Guid("b7e38c20-af67-4e6e-9085-5c795a708972");
        public static readonly Guid ZonnepaneelFrameEmpty = new Guid("3f41c0ca-a91e-4c48-996c-92c54aad4e1b");
        public static readonly Guid DubbelschaligeDakplaatVariabel = new Guid("042d01b5-16cd-4069-99cf-a91c253b69c8");
        public static readonly Guid EigenWaarde = new Guid("b3893a4e-3651-4feb-9c78-07beca874f7b");
        public static readonly Guid EigenWaardeKnoopFunderingGevel = new Guid("f9b2ba96-9438-48e3-bd21-c5b928384367");
        public static readonly Guid Variabel = new Guid("9b34d733-1ed4-491f-a03c-7b78efd61f95");
        public static readonly Guid LeidingisolatieOnbekendGeheelInGeconditioneerdeRuimte = new Guid("0498d900-7263-4f3c-9a4e-1ebf1bd9de69");
        public static readonly Guid _22x1_2mm = new Guid("de657ddb-c852-4daa-8c04-441ed84deb65");
        public static readonly Guid EmptyDistributiesysteemTapwater = new Guid("1989f148-a67b-460d-a003-a0e6c8119685");
        public static readonly Guid OngeisoleerdVariabel = new Guid("b11ccf0b-e9ae-4e6b-883e-486054dc0de0");
        public static readonly Guid EmptyAfgiftesysteemVerwarming = new Guid("e8f11b1a-08d6-43b8-82c9-7ac28158ef98");
        /// <summary>
        /// Equal to ODKM.Empty, so a Dictionary keyed by Guid cannot hold separate entries for the
        /// two. Adding the second one with Add throws ArgumentException, and assigning through the
        /// indexer overwrites the first.
        /// </summary>
        public static readonly Guid EmptyAfgiftesysteemTapwater = new Guid("2a4617b8-b9c6-4fba-9f86-ac46d0e2fc83");
    }    
}
