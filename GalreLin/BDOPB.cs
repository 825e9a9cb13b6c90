/*
 * Provides a long set of fixed Guid identifiers, each in its own static readonly field, and every
 * value is distinct within the class. Several groups differ only slightly, by an added
 * MetBinnenisolatie or MetBuitenisolatie suffix or by an Ongeïsoleerde, Geïsoleerde or
 * Nageïsoleerde prefix. Every variant has its own value.
 */
using System;

namespace GalreLin
{
    public class BDOPB
    {
        public static readonly Guid AnkerlozeSpouwmuur = new Guid("22909b9b-1a70-40ad-bf5e-bb9a1da0c1f0");
        /// <summary>
        /// geisoleerdeSpouwmuur starts with a lowercase letter, unlike the names around it; C#
        /// names are case-sensitive, so references must match it exactly.
        /// </summary>
        public static readonly Guid geisoleerdeSpouwmuur = new Guid("04069edb-f672-4191-a619-b9cb01da3797");
        /// <summary>
        /// OngeisoleerdeSpouwmuur (plain i) and the two Ongeïsoleerde fields below (with ï) are
        /// different C# identifiers, each with its own value; this field also differs in value from
        /// BD.OngeisoleerdeSpouwmuur.
        /// </summary>
        public static readonly Guid OngeisoleerdeSpouwmuur = new Guid("967876a0-3c99-4129-8709-041a6f78b86d");
        public static readonly Guid OngeïsoleerdeSpouwmuurMetBinnenisolatie = new Guid("51f4dc55-04e6-4691-b01d-d0a87b64a5ab");
        public static readonly Guid OngeïsoleerdeSpouwmuurMetBuitenisolatie = new Guid("66f0b854-eb6a-4c90-aefc-7055005df830");
        public static readonly Guid MetGeveltimmerwerk = new Guid("4d140516-58e0-464f-9960-6c01170b70aa");
        /// <summary>
        /// GeisoleerdeVloerOpZand, GeisoleerdeVloer and OngeisoleerdeVloer use the plain i, while
        /// the VrijdragendeVloer fields after them use ï, so the spelling must be copied exactly
        /// when referencing them.
        /// </summary>
        public static readonly Guid GeisoleerdeVloerOpZand = new Guid("5a45135d-0935-4810-9b23-fc24f35b8583");
        public static readonly Guid GeisoleerdeVloer = new Guid("29c38500-04f1-4c99-8348-4bd7f1c3abd9");
        public static readonly Guid OngeisoleerdeVloer = new Guid("2d7dc764-208f-404b-bb05-231e45601c1a");
        public static readonly Guid OngeïsoleerdeVrijdragendeVloer = new Guid("a8cd67c4-c75c-43d0-8907-a8e882a5be8f");
        public static readonly Guid OngeïsoleerdeVrijdragendeVloerMetKruipruimte = new Guid("f87c8596-4c83-4b1d-a512-38ad17e6f910");
        public static readonly Guid GeïsoleerdeVrijdragendeVloer = new Guid("2c87d41c-8326-4f68-b39b-1b426bdf4e05");
        public static readonly Guid GeïsoleerdeVrijdragendeVloerMetKruipruimte = new Guid("01fb1f25-0c7e-401d-a14f-224e29c4eb4a");
        public static readonly Guid OngeisoleerdDak = new Guid("86832667-0c08-482d-b4dc-4fd9fe3f2516");
        public static readonly Guid VerwarmingTapwater = new Guid("a50b3567-3462-44d8-b78e-e7d696922e32");
        public static readonly Guid NatToevoerMechAfvoer = new Guid("24039a11-9bdf-4be8-a63e-6521a99ea9ae");
        public static readonly Guid RechtKozijnInWand = new Guid("713b7b66-b795-401b-9e1c-6cb21dcbcd6f");
        public static readonly Guid Tuimeldakraam = new Guid("ba9b0f0c-9514-4d61-ae04-e48d343e1578");
        public static readonly Guid DichteTrap = new Guid("4df405d1-556a-41be-8690-aceff352a62d");
        public static readonly Guid OpenTrap = new Guid("8dfae9b7-1290-4998-b63e-850053e33978");
        public static readonly Guid SchuiftrapMetLuik = new Guid("826da584-1828-4e63-a20a-8a1d5ca2bee0");
        public static readonly Guid WarmDakHoutenBalklaag = new Guid("d441e1ea-b34d-4b9d-b025-6ae45384a259");
        public static readonly Guid Ontwerpkozijn = new Guid("dc866c92-284d-4ba5-8d07-c3f27e27a4cd");
        public static readonly Guid KozijnMetVulling = new Guid("83e880b5-c322-440d-8843-19ba7582161f");
        public static readonly Guid EnkeleStompeDeur = new Guid("bbe2df0d-3fdc-41c4-bd93-284f90b134a4");
        public static readonly Guid EnkeleWand = new Guid("73941142-afd6-4d56-9452-46a3d665281c");
        public static readonly Guid DakdoorvoerMetFrame = new Guid("6b906f47-7bee-4e11-8d1e-ca3e8d1b8b81");
        public static readonly Guid Afdak = new Guid("8c7de73e-5d2c-49ac-8e23-09f23b605465");
        public static readonly Guid ZonneEnergieopwekking = new Guid("5acc2bb0-dc3f-4c01-b165-e6e2c6f3684a");
        /// <summary>
        /// The three NageïsoleerdeSpouwmuur fields follow the pattern of OngeisoleerdeSpouwmuur and
        /// its MetBinnenisolatie and MetBuitenisolatie variants above, and each holds a separate
        /// value.
        /// </summary>
        public static readonly Guid NageïsoleerdeSpouwmuur = new Guid("823ad3fa-b8c1-41d4-aa8b-ffe33cccb381");
        public static readonly Guid NageïsoleerdeSpouwmuurMetBinnenisolatie = new Guid("5fe82596-1975-4ecb-93c0-d9fe15f893d7");
        public static readonly Guid NageïsoleerdeSpouwmuurMetBuitenisolatie = new Guid("cf6b42dd-950c-434a-9cf0-7837c51b6bf8");

        /// <summary>
        /// PergolaAanGevel, PenantenMetBalk and Kastenwand match the endings of BD's
        /// LuifelPergolaAanGevel, LuifelPenantenMetBalk and BinnenwandKastenwand, but the values
        /// here are distinct from those.
        /// </summary>
        public static readonly Guid PergolaAanGevel = new Guid("c62964f2-2bb1-4a98-8295-387a3603bb1c");
        public static readonly Guid PenantenMetBalk = new Guid("dfc16141-40ca-4e2a-ba0a-b772a47bce6f");
        public static readonly Guid Kastenwand = new Guid("d811febb-7166-43d5-8432-0cb2785e98cd");
    }
}
