/*
 * Lists fixed Guid identifiers as static readonly fields, and every value is distinct within the
 * class. Several names contain Empty and echo fields in BD, BDGKM and SFNKM, yet their values
 * differ, so a value must be checked against the exact class and field. Because parsing happens in
 * the type initializer, a bad string on any line would make every field of BDKM unreachable.
 */
using System;

namespace GalreLin
{
    public class BDKM
    {
        public static readonly Guid Variabel = new Guid("31f5030a-d98f-46f0-a894-21bfdf580592");
        /// <summary>
        /// EmptyOngeisoleerdeSpouwmuur, EmptyFrame, EmptyBeganeGrondVloer and EmptyDakDoorvoerFrame
        /// each have their own value, separate from the plain Empty.
        /// </summary>
        public static readonly Guid EmptyOngeisoleerdeSpouwmuur = new Guid("1a98f3f2-a06d-4ca5-b2d1-53a5d6a6a20d");
        public static readonly Guid Empty = new Guid("745b1a58-3a2d-44e1-8393-fb6c905e0f4b");
        public static readonly Guid EmptyFrame = new Guid("ad1c4baa-91df-45ac-a1ce-473774ee8463");
        public static readonly Guid EmptyBeganeGrondVloer = new Guid("3c407708-37a3-446c-a91d-8e568e1857d8");
        public static readonly Guid EmptyDakDoorvoerFrame = new Guid("ee750b75-1629-4c04-8b0b-83f0d5326c78");
        public static readonly Guid Systeemvloer = new Guid("02147be3-73e0-402a-a385-6cb5e27062e5");
        public static readonly Guid SysteemvloerVrijdragendeVloer = new Guid("161ff280-7615-42f9-a7ac-066833f0a9e7");
        public static readonly Guid SysteemvloerVrijdragendeVloerMetkruipruimte = new Guid("f30da6dd-6c32-44e3-8420-fd2b5a273954");
        public static readonly Guid HoutenBalklaagVrijdragendeVloer = new Guid("4e0a8517-91c9-4c9f-8be5-b10a6c1e89f6");
        public static readonly Guid SysteemvloerOngeisoleerd = new Guid("4fc3a82c-827c-4081-bb67-a34337f9d11c");
        public static readonly Guid Gas = new Guid("c63f7576-62c2-4ad6-8a86-01869f4cb1b5");
        public static readonly Guid WarmtepompHTBrontemperatuur = new Guid("1e3572d4-09fb-4f0c-a291-e8151993ace6");
        public static readonly Guid DecentraleToevoerCentraleAfvoer = new Guid("0647d5e1-ee56-4dfc-90ad-91687c8fd2ad");
        /// <summary>
        /// C# identifiers cannot start with a digit, so names built from measurements, like this
        /// one, _880x2115 and _80mm, take a leading underscore.
        /// </summary>
        public static readonly Guid _550x940mm = new Guid("d0a4e273-c5c7-464d-bf60-63b64c2c1124");
        public static readonly Guid _780x1180mm = new Guid("6f8e2424-74fb-49a3-bf4d-9bcad3b07bb2");
        public static readonly Guid _1140x1180mm = new Guid("af62d745-0151-47dc-8cd6-b97105bba94b");
        public static readonly Guid HoutObvTotaleAfmetingen = new Guid("16ca4719-5158-4a72-97d7-cba53a30a9c7");
        /// <summary>
        /// HoutVariabel_LinksDraaiend, HoutVariabelOud and HoutVariabel are three different values,
        /// so the near-identical names must be chosen with care.
        /// </summary>
        public static readonly Guid HoutVariabel_LinksDraaiend = new Guid("817e870c-c25a-40d3-8af1-1aa03eada25d");
        public static readonly Guid HoutVariabelOud = new Guid("3f261d59-85b1-4f72-8975-055205f15392");
        public static readonly Guid HoutVariabel = new Guid("85e74b5d-c876-4b5b-b00c-46d99652239f");
        public static readonly Guid Staal = new Guid("e9f42a96-b4a4-48e8-a1ed-236499c25549");
        public static readonly Guid BitumenGeisoleerdeDakplaat = new Guid("db08dead-3e6a-4bc1-a69a-47b35fd0e439");
        public static readonly Guid KunststofDeur = new Guid("89250b19-7b88-4778-b4e9-0f212949d5ec");
        public static readonly Guid KunststofRaam = new Guid("47c9939f-53d0-4833-9161-b9affd864d17");
        public static readonly Guid BinnendraaiendLinksGlas = new Guid("e61c6cf9-7ef4-4931-b9ee-64809638c374");
        public static readonly Guid _880x2115 = new Guid("aee1fd97-1bfa-4ccd-a03a-f375a390d2a6");
        public static readonly Guid _80mm = new Guid("fbe8e59c-ec1a-467c-b8fc-852108d3cc83");
        public static readonly Guid DraaiBuiten = new Guid("89cef8c7-14a5-46b2-9df7-f6942ac433e0");
        /// <summary>
        /// LuifelBeton, LuifelKunststof and LuifelStaal are distinct here, whereas the three
        /// LuifelAfdak fields in BD share a single value.
        /// </summary>
        public static readonly Guid LuifelBeton = new Guid("b10ea360-ef27-4cac-8bc3-b4d9ce499639");
        public static readonly Guid LuifelKunststof = new Guid("190aa4d8-5f37-4d7c-b71a-e0ae69f63642");
        public static readonly Guid LuifelStaal = new Guid("2b642b9e-c8ae-4a6a-944a-d517e7552e22");
        /// <summary>
        /// BinnendraaiendLinks_Massief differs in value from BinnendraaiendLinksGlas and from the
        /// BD field whose name ends the same way.
        /// </summary>
        public static readonly Guid BinnendraaiendLinks_Massief = new Guid("e4942188-42ef-4dde-8dc1-1331efc3ec5e");
        public static readonly Guid VrijeKeuzeCombinatie = new Guid("ba8c432d-4691-4e53-91a4-a17ca0cb961e");
        /// <summary>
        /// PVSysteemEmpty, PergolaEmpty and PenantenMetBalkEmpty put Empty at the end of the name,
        /// while the other Empty fields put it first, so a search by prefix misses these three.
        /// </summary>
        public static readonly Guid PVSysteemEmpty = new Guid("96f078f3-a55d-4626-8788-3ff5e4e26ac0");

        public static readonly Guid PergolaEmpty = new Guid("d19e6287-87a1-4dbe-86a0-4be7e1e8e829");
        public static readonly Guid PenantenMetBalkEmpty = new Guid("577c5e1c-9ace-4a63-8155-e5726a5dbddd");
        public static readonly Guid EmptyKlimaatsysteemVerwarmingTapwater = new Guid("38a16426-132c-4c85-aa2e-6cc06ce0e1d5");
    }
}
