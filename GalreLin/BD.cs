/*
 * Defines a long list of fixed Guid identifiers, each in a static readonly field that is parsed
 * once when BD is first used. Guids are compared by value, so the names here that are built from
 * the same string cannot be told apart by comparison. Names that also appear in BDSO, such as
 * WoningscheidendeWand and Ventilatiesysteem, carry different values there.
 */
using System;

namespace GalreLin
{
    public class BD
    {
        /// <summary>
        /// These are static readonly rather than const because Guid has no constant form; the
        /// values are fixed once the type initializer runs.
        /// </summary>
        public static readonly Guid WoningscheidendeWand = new Guid("fa9f42c2-7f4b-4886-ac3d-d22241681ef2");
        public static readonly Guid OngeisoleerdeSpouwmuur = new Guid("96597ee9-a73b-4f7f-bb56-c6c0b3c176c3");
        public static readonly Guid BeganeGrondVloer = new Guid("38dee5f8-2f26-45df-aaad-ab742f423881");
        /// <summary>
        /// Names in this class use both the ï spelling and the plain-i spelling of Geisoleerde; C#
        /// treats these as different identifiers, so a reference must copy the exact form.
        /// </summary>
        public static readonly Guid BeganeGrondvloerGeïsoleerdeVrijdragendeVloerSysteemvloer370mm = new Guid("f84503ce-3241-499f-8e17-9a37521c21ca");
        public static readonly Guid BeganeGrondvloerOngeïsoleerdeVrijdragendeVloerMetKruipruimteSysteemvloer240mm = new Guid("24e14801-8a33-4757-bf49-8148f3938d43");
        public static readonly Guid VerdiepingsvloerGeisoleerdeVloer330mm = new Guid("2ab3b413-4ab9-4cef-ac90-ebc96a897b66");
        public static readonly Guid VerdiepingsvloerOngeisoleerdeVloer240mm = new Guid("83c92eb5-60ee-47fb-8d71-0fc64d357ecf");
        public static readonly Guid CylebexOngeisoleerdDak = new Guid("ab632890-49e7-488b-ac13-7e43ff57c05b");
        public static readonly Guid KlimaatsysteemVerwarmingTapwaterCombiketel = new Guid("853d8d3d-f4fe-40c4-b425-10caa4d23cad");
        public static readonly Guid KlimaatsysteemVerwarmingTapwater = new Guid("e4c29fda-e2d0-4f8e-86ba-c5d00ce5b06d");
        public static readonly Guid Ventilatiesysteem = new Guid("268f8eb8-3158-4811-9bd8-755de1b5e8a0");
        public static readonly Guid KozijnFrame = new Guid("e56bdceb-8e93-4ac9-a936-c8ea05a37956");
        public static readonly Guid TuimeldakraamXmm = new Guid("e687d06f-cf50-42de-918d-a0f77431e096");
        public static readonly Guid DichteTrapMetDubbelKwartUModel = new Guid("8f93fc0f-fdbb-443f-a0d5-784a84f74189");
        public static readonly Guid DichteTrapMetOnderkwart = new Guid("108395dc-b2c7-4a2e-9000-c7015904febc");
        public static readonly Guid DichteTrapMetOnderkwartLinksDraaiend = new Guid("180e9f5f-62e3-464f-81e6-f07cb280cdb7");
        public static readonly Guid DichteTrapMetBovenkwartHoutVariabel = new Guid("662227c9-66cb-4d7f-bf5d-5347110abd3f");
        public static readonly Guid DichteTrapMetBovenkwartRechtsDraaiend = new Guid("bda8f05f-fa98-440f-93ca-d50e3bd51b2d");
        public static readonly Guid DichteTrapRechteSteektrapHoutVariabel = new Guid("8ae403ba-fa46-4a97-acdb-e75423f84f58");
        public static readonly Guid OpenTrapSpiltrapStaal = new Guid("103d2978-a6bd-49f2-9755-97e7c24074b6");
        public static readonly Guid WarmDak = new Guid("0ed25aae-4bc4-43f2-808f-63922b6ff3ca");
        public static readonly Guid OntwerpdeurkozijnHout = new Guid("b01797c1-3910-496d-9543-51ca4393d2c2");
        public static readonly Guid OntwerpraamkozijnHout = new Guid("ffbd1a7b-476c-4f35-9940-3a6b1388bbdd");
        public static readonly Guid BinnendeurkozijnInmetsel = new Guid("1354c67f-12b0-41e8-893c-ab140284fa42");
        public static readonly Guid Binenwand = new Guid("7ef1d816-e4c7-4d16-821e-d8cdc5b88739");
        public static readonly Guid DakdoorvoerCompleetDakdoorvoerMetFrame = new Guid("71c64693-4684-4d5c-ad08-570dabd787ed");
        /// <summary>
        /// LuifelAfdakBeton, LuifelAfdakKunststof and LuifelAfdakStaal are all parsed from the same
        /// string, so they hold one identical value, and an equality test against any one of them
        /// also matches the other two.
        /// </summary>
        public static readonly Guid LuifelAfdakBeton = new Guid("db93e110-d89f-4729-94ca-5c5cdafadca2");
        public static readonly Guid LuifelAfdakKunststof = new Guid("db93e110-d89f-4729-94ca-5c5cdafadca2");
        public static readonly Guid LuifelAfdakStaal = new Guid("db93e110-d89f-4729-94ca-5c5cdafadca2");
        /// <summary>
        /// This field holds the same value as OntwerpdeurkozijnHout, so the two names refer to one
        /// identifier when compared.
        /// </summary>
        public static readonly Guid OntwerpDeurkozijnHoutBinnendraaiendLinks_Massief = new Guid("b01797c1-3910-496d-9543-51ca4393d2c2");
        public static readonly Guid PVSysteem = new Guid("7b1e05eb-f694-40ac-adef-56344d5307d7");

        /// <summary>
        /// LuifelPergolaAanGevel, LuifelPenantenMetBalk and BinnenwandKastenwand match fields in
        /// BDOPB by the end of their names, yet each class holds its own distinct values.
        /// </summary>
        public static readonly Guid LuifelPergolaAanGevel = new Guid("724c6874-cc81-4fad-b8fc-760be4fb1a12");
        public static readonly Guid LuifelPenantenMetBalk = new Guid("41bd340a-b82f-451e-ac73-a2c494cd0f18");
        public static readonly Guid BinnenwandKastenwand = new Guid("c3d10231-cb3b-4cad-a014-ffb1aa487522");
    }
}
