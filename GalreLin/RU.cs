/*
 * Declares groups of fixed Guid identifiers, one class per group, each as a public static readonly
 * field with no methods or instance state. Each field is built once by parsing its hex string when
 * its class's static fields are first initialized. Many names repeat across classes, such as
 * VerblijfsRuimte in RU and RUSO or Woning in RUG and RUGST, but each class gives the name its own
 * value. So the class a value is taken from decides what it compares equal to. A few fields within
 * one class share a value, and this is marked where it occurs.
 */
using System;

namespace GalreLin
{
    /// <summary>
    /// Holds only static fields, so every value is read through the type name, as RU.Buren, and
    /// needs no instance. Several names here recur in RUSO, RUST and RUKM with different Guids, so
    /// values from different classes never match by name alone.
    /// </summary>
    public class RU
    {
        /// <summary>
        /// Guid cannot be declared const in C#, so this is static readonly: it cannot be used as a
        /// constant case label or an attribute argument, and matching a value against it takes ==
        /// or Equals at run time.
        /// </summary>
        public static readonly Guid VerblijfsRuimte = new Guid("8762b4bf-12e0-4636-a0f1-c6b75ce43e8c");

        /// <summary>
        /// The Guid(string) constructor parses this text during RU's static initialization; a
        /// malformed string would throw there, surface as TypeInitializationException, and make
        /// every field of RU unreadable, not only the bad one.
        /// </summary>
        public static readonly Guid LuchtBuiten = new Guid("ab273c1c-1279-4892-b4e1-c9d3dc2a286a");

        public static readonly Guid BodemBuiten = new Guid("a5e1cbb2-3734-4d21-9e1d-641ac99ec210");

        /// <summary>
        /// Differs from RUST.Buren and from RUKM.BurenLinks and RUKM.BurenRechts; all four are
        /// separate values.
        /// </summary>
        public static readonly Guid Buren = new Guid("adf341b6-5d70-4efe-8d77-4055087b8a5e");

        public static readonly Guid EPGInstallatieRuimte = new Guid("88989b3f-b455-4e9a-97b1-cfbc89695ca3");

        public static readonly Guid SanitaireRuimte = new Guid("5774bc4c-8684-423a-b77e-07745826e786");

        public static readonly Guid VerkeersRuimte = new Guid("f09a5b24-4e38-4b40-bb1a-9c542877b601");

        public static readonly Guid TechnischeRuimte = new Guid("b701d6f7-25ae-49d4-bde9-b44b1eba23ed");

        public static readonly Guid OverigeRuimte = new Guid("cb1a4b8d-83d0-4489-ad75-1ecab8cf3d98");

        /// <summary>
        /// OnverwarmdeZolder also exists in RUST and RUKM, each with its own value, so a Guid from
        /// one of those classes never equals this field.
        /// </summary>
        public static readonly Guid OnverwarmdeZolder = new Guid("6e23e907-a6a8-4a26-9e9a-a57d74330c86");

        public static readonly Guid Kruipruimte = new Guid("5a3d320e-4389-404e-beed-6e7e6f3012ca");

        /// <summary>
        /// AangrenzendOnverwarmdeRuimte likewise appears in RUST and RUKM with different values.
        /// </summary>
        public static readonly Guid AangrenzendOnverwarmdeRuimte = new Guid("f85b4465-f389-4b9b-abc6-08b55c741637");
    }

    /// <summary>
    /// Shares five names with RU (VerblijfsRuimte, SanitaireRuimte, VerkeersRuimte,
    /// TechnischeRuimte, OverigeRuimte) but none of their values. For example, RU.SanitaireRuimte
    /// == RUSO.SanitaireRuimte is false.
    /// </summary>
    public class RUSO
    {
        public static readonly Guid VerblijfsRuimte = new Guid("fc4dfee3-5cbf-470b-8383-7ed6d18192c8");

        public static readonly Guid Buiten = new Guid("51314ece-141c-4318-93cf-b9cf6bfe8c1f");

        public static readonly Guid Binnenruimte = new Guid("013d6399-efc6-4dcd-8fee-238791d2fa40");

        /// <summary>
        /// Differs in value and in letter case from RUGKM.EnergieprestatieRuimte; a search by name
        /// that ignores case finds both, yet they are not equal.
        /// </summary>
        public static readonly Guid EnergiePrestatieRuimte = new Guid("ab6a8128-c86e-4b3a-bdce-1a3751c1b686");

        public static readonly Guid SanitaireRuimte = new Guid("2629d968-b4d7-4963-bc7d-4767382ba7ba");

        public static readonly Guid VerkeersRuimte = new Guid("25fd615b-9477-411e-8a84-751d6eb97fbd");

        public static readonly Guid TechnischeRuimte = new Guid("16af0495-0879-48f5-a8d9-be45a8b47f02");

        public static readonly Guid OverigeRuimte = new Guid("cbf32399-0ace-4d51-82f3-8fe2324dc711");
    }

    /// <summary>
    /// Each class has its own type initializer, so a parsing failure in RUST affects only RUST's
    /// fields and leaves the other classes readable.
    /// </summary>
    public class RUST
    {
        /// <summary>
        /// Despite its name, this is an ordinary non-zero Guid, not Guid.Empty. A test such as id
        /// == Guid.Empty or id == default(Guid) does not match it, and it also differs from
        /// RUKM.Empty.
        /// </summary>
        public static readonly Guid Empty = new Guid("ef2bfe18-819c-40bb-afff-963cc7a57ddd");

        public static readonly Guid Lucht = new Guid("81bb1b1d-5d0d-444c-97a7-f57f608a9eea");

        public static readonly Guid Bodem = new Guid("5085882f-7a05-457f-8a60-ac6b8bc50be5");

        public static readonly Guid Buren = new Guid("267dfca8-0345-4298-99ea-6d3ffd13bad9");

        public static readonly Guid EPGInstallatieRuimte = new Guid("6034b182-a59c-4199-9bc0-7c53b13bc27d");

        /// <summary>
        /// ToiletRuimte, BadRuimte and BadRuimteMetToilet are three distinct values; a Guid equal
        /// to one is never equal to the others.
        /// </summary>
        public static readonly Guid ToiletRuimte = new Guid("19a10963-62d9-4df0-8201-f8151d407c6e");

        public static readonly Guid BadRuimte = new Guid("da6d3da9-1c65-4c73-a88f-0b9df2924312");

        public static readonly Guid BadRuimteMetToilet = new Guid("82f1cb12-4c1d-48a5-810d-9a3c6e73c892");

        public static readonly Guid VerkeersRuimte = new Guid("247155e1-58ec-4434-a147-9f3fb23b5819");

        public static readonly Guid TechnischeRuimte = new Guid("7388cd90-8102-4e83-882b-37952714ed51");

        /// <summary>
        /// Also declared in RUKM with a different value.
        /// </summary>
        public static readonly Guid MeterKast = new Guid("7cb983bf-b6c2-4cb4-99a6-c6a01c3432a1");

        public static readonly Guid BergRuimte = new Guid("f6236fcc-8ec8-40e7-aecc-c57da05a59cb");

        public static readonly Guid VoorSlapen = new Guid("58346b16-3d5f-4ab2-9935-0fc7e760b84f");

        public static readonly Guid OverigeRuimte = new Guid("4a085f6c-1301-40fe-9ce3-44a8f6acb2cb");

        public static readonly Guid OnverwarmdeZolder = new Guid("082da95a-7bf0-42e0-bf70-16b13f23566b");

        public static readonly Guid Woonkeuken = new Guid("2c908ba6-6ec5-400e-a9e9-ab5dc8816e4d");

        public static readonly Guid Keuken = new Guid("9df9eccc-7ab2-423e-9a5e-fea11e55ca29");

        public static readonly Guid Kruipruimte = new Guid("1f908c95-4520-4df6-8ae5-5970704edce1");

        public static readonly Guid AangrenzendOnverwarmdeRuimte = new Guid("2b72ee5d-7aea-4f61-a405-b2ec953ce6e9");
    }

    /// <summary>
    /// The only field here is Standaard. Reading it initializes RUOPB alone and none of the other
    /// classes.
    /// </summary>
    public class RUOPB
    {
        public static readonly Guid Standaard = new Guid("c3eacb8f-88b1-4566-906a-610266be1bc9");
    }

    /// <summary>
    /// Like RUST.Empty, this Empty is a specific non-zero value, unequal to Guid.Empty and to
    /// RUST.Empty.
    /// </summary>
    public class RUKM
    {
        public static readonly Guid Empty = new Guid("e5c03eb6-9cfc-42c1-b8f0-3459ff8400dd");

        public static readonly Guid Buitengeluid = new Guid("725ee6fb-7b2c-48ae-85f5-951818981cca");

        public static readonly Guid OverigeRuimte = new Guid("fb3c1b46-2524-40e5-8b07-2f1058f7c442");

        public static readonly Guid MeterKast = new Guid("391b515e-53a6-4719-859b-75c3f9c0846a");

        public static readonly Guid OnverwarmdeZolder = new Guid("9ef2cad0-cf41-4921-ab72-3a78f0487148");

        /// <summary>
        /// BurenLinks and BurenRechts are two separate values, and neither equals RU.Buren or
        /// RUST.Buren.
        /// </summary>
        public static readonly Guid BurenLinks = new Guid("c41c6ebe-a025-428b-aefb-bcb5819b99a1");

        public static readonly Guid BurenRechts = new Guid("bd385c95-112d-4e06-a137-deb7060f4e0e");

        public static readonly Guid AangrenzendOnverwarmdeRuimte = new Guid("c2ef6406-0b35-48a0-8af3-1741ab22b7d1");
    }

    /// <summary>
    /// Several names here reappear in RUGST and RUGSO, such as Woning, Woongebouw, Woonfunctie,
    /// Verblijfsgebied, Restgebied and the Omgeving fields. Every such pair holds different Guids.
    /// </summary>
    public class RUG
    {
        public static readonly Guid Woning = new Guid("5408ee01-5420-4ba9-86e2-0061989ec29f");

        public static readonly Guid Woongebouw = new Guid("1475b815-b338-4d5c-bf1e-4b5840ed8f24");

        /// <summary>
        /// RUGST declares these three NEN2580 names with the words in the other order
        /// (GebruiksoppervlakteNEN2580 and so on), and with different values, so a search by name
        /// must try both spellings.
        /// </summary>
        public static readonly Guid NEN2580Gebruiksoppervlakte = new Guid("df9bd25a-fe97-418e-a3cc-806117fa7acc");

        public static readonly Guid NEN2580BrutoVloeroppervlakte = new Guid("0aee3a92-b358-4a95-b813-8be063136682");

        public static readonly Guid NEN2580NettoVloeroppervlakte = new Guid("807fbc58-d1b8-4a88-97e0-679b3190725d");

        public static readonly Guid Woonfunctie = new Guid("7c20e41b-7216-47cf-bfd2-c7f44e1a3ff2");

        public static readonly Guid Verblijfsgebied = new Guid("6af70668-9bd7-4252-b599-dafaebbdc0af");

        public static readonly Guid Restgebied = new Guid("b2a79279-00ad-45e5-bf9e-6b4d2fe812b1");

        /// <summary>
        /// Built from the same string as EnergieprestatiegroepOnverwarmdeZone, so the two compare
        /// equal. Adding both as keys to a Dictionary&lt;Guid, T&gt; with Add throws
        /// ArgumentException on the second one.
        /// </summary>
        public static readonly Guid Energieprestiegroep = new Guid("f7063048-8ab1-404e-953f-8484db463707");

        public static readonly Guid OmgevingEigenPerceel = new Guid("1215e07d-243c-4ab6-8824-41a5984c58bb");

        public static readonly Guid OmgevingBuitenPerceel = new Guid("5cb3c2ad-e27c-481b-98a1-3f26c2a619a9");

        /// <summary>
        /// Equal to Energieprestiegroep above. Any comparison, set or dictionary keyed on Guid
        /// treats the two as one value.
        /// </summary>
        public static readonly Guid EnergieprestatiegroepOnverwarmdeZone = new Guid("f7063048-8ab1-404e-953f-8484db463707");
    }

    /// <summary>
    /// Its Woonfunctie, OmgevingEigenPerceel and OmgevingBuitenPerceel hold values other than the
    /// same-named fields of RUG. For example, RUG.Woonfunctie != RUGSO.Woonfunctie.
    /// </summary>
    public class RUGSO
    {
        public static readonly Guid Bouwwerk = new Guid("b6f5c43a-8b0d-4408-9496-b06a23fa8877");

        public static readonly Guid OppervlakteNEN2580 = new Guid("bbea9a2b-3a94-46af-854a-fe0913224df9");

        public static readonly Guid Woonfunctie = new Guid("b337c589-eb24-49d5-baf9-e07e3bfae721");

        public static readonly Guid Bouwbesluitgebied = new Guid("3c40e70f-fa70-461f-927c-6172201705ea");

        public static readonly Guid Energieprestatiegroep = new Guid("b0571713-4a3b-4580-ba13-51193e68a2e6");

        public static readonly Guid OmgevingEigenPerceel = new Guid("d70cc790-1c0e-4c08-91d8-25b029f62c1d");

        public static readonly Guid OmgevingBuitenPerceel = new Guid("2a157214-f5c7-4336-8f7f-b95dada7bc62");
    }

    /// <summary>
    /// EmptyWoonfunctie, EmptyOmgeving and EmptyOmgeving2 carry an Empty prefix, but each is a
    /// distinct non-zero Guid, unequal to one another and to Guid.Empty.
    /// </summary>
    public class RUGST
    {
        public static readonly Guid Woning = new Guid("74766606-0d61-44ae-8ca0-e422a1e97750");

        public static readonly Guid Woongebouw = new Guid("7de94ad0-f8e7-4d32-bc20-396c53198fc0");

        public static readonly Guid GebruiksoppervlakteNEN2580 = new Guid("b6a30bc3-eea3-4484-9cf2-452b2a0029b0");

        public static readonly Guid BrutoVloeroppervlakteNEN2580 = new Guid("e1e9fae8-6d65-48ef-92e8-7616c31015f3");

        public static readonly Guid NettoVloeroppervlakteNEN2580 = new Guid("38161270-77db-4f39-a0ef-c2263c68965d");

        public static readonly Guid EmptyWoonfunctie = new Guid("7c79a7cf-646d-4ccd-b98c-985b4e1019d9");

        public static readonly Guid Verblijfsgebied = new Guid("d1a9b667-0ef3-49a8-99df-72371e49548e");

        public static readonly Guid Restgebied = new Guid("228070df-04d3-47dc-b547-5e9fa18929d6");

        public static readonly Guid Klimatiseringszone = new Guid("05d3063e-f2d7-499f-a0d9-fff7f1744b13");

        public static readonly Guid Rekenzone = new Guid("9bd60607-ec31-4d28-81b3-e18f2b88e3aa");

        public static readonly Guid EmptyOmgeving = new Guid("2f5545bc-75dc-488c-978c-6aa6e8b65a8e");

        /// <summary>
        /// Differs from EmptyOmgeving above despite the near-identical name, so the two are not
        /// interchangeable in comparisons.
        /// </summary>
        public static readonly Guid EmptyOmgeving2 = new Guid("3a0b1fdb-52e3-4db0-8093-d8a289f3b5ed");

        public static readonly Guid EnergieGebouw = new Guid("9bc888d9-61fa-44f1-ac23-b6188fa11bb4");

        public static readonly Guid OnverwarmdeZone = new Guid("b760908d-8012-4c32-ac68-659e984d3e6d");
    }

    /// <summary>
    /// EmptyoppervlakteNEN2580, EmptyVerblijfsgebied, EmptyRestgebied and
    /// EmptyEnergieprestatiegroep are built from one identical string and compare equal. The two
    /// Woonfuncties fields, BouwbesluitRuimten and EmptyOmgeving each have a value of their own.
    /// </summary>
    public class RUGOPB
    {
        public static readonly Guid WoonfunctiesNietInWoongebouw = new Guid("ae913eb6-29c7-4c31-a16c-0349819256b5");

        public static readonly Guid WoonfunctiesInWoongebouw = new Guid("4d2481a9-24db-4a8a-8ef5-24c48c70e4f5");

        public static readonly Guid EmptyoppervlakteNEN2580 = new Guid("bcf227ae-8307-4697-bd39-1709a5637ab0");

        public static readonly Guid BouwbesluitRuimten = new Guid("3aa8e89e-43bf-47bc-a53a-218154c4ef95");

        /// <summary>
        /// Equal to EmptyoppervlakteNEN2580. A value that matches this field also matches
        /// EmptyRestgebied and EmptyEnergieprestatiegroep.
        /// </summary>
        public static readonly Guid EmptyVerblijfsgebied = new Guid("bcf227ae-8307-4697-bd39-1709a5637ab0");

        public static readonly Guid EmptyRestgebied = new Guid("bcf227ae-8307-4697-bd39-1709a5637ab0");

        public static readonly Guid EmptyEnergieprestatiegroep = new Guid("bcf227ae-8307-4697-bd39-1709a5637ab0");

        public static readonly Guid EmptyOmgeving = new Guid("51421480-997a-4ead-8030-41fd91ec6df6");

    }

    /// <summary>
    /// Most fields here carry an Empty prefix, but all are ordinary non-zero values.
    /// EmptyVerblijfsgebied and EmptyRestgebied share one value; the rest differ from each other.
    /// </summary>
    public class RUGKM
    {
        public static readonly Guid EmptyWoning = new Guid("2d49c93b-4186-45fd-9817-e58628803727");

        public static readonly Guid EmptyWoongebouw = new Guid("3c41472e-9bd4-4fa0-8ca3-39ca1c93f01f");

        public static readonly Guid EmptyGebruiksoppervlakteNEN2580 = new Guid("ff40cf1a-5db6-4bcd-b1ed-90031423c975");

        public static readonly Guid EmptyBrutoVloeroppervlakteNEN2580 = new Guid("f4860eca-3490-4e9e-a7c0-20823f8c6d39");

        public static readonly Guid EmptyNettoVloeroppervlakteNEN2580 = new Guid("96271276-fe6d-4d84-85fa-a881c11e4686");

        public static readonly Guid EmptyWoonfunctie = new Guid("bbe47dfc-de89-4c31-bc25-c6e9ffdf4d64");

        public static readonly Guid EmptyVerblijfsgebied = new Guid("54aeabfe-82e9-4910-8ffa-4b9990ca3c69");

        /// <summary>
        /// Same string as EmptyVerblijfsgebied, so equality cannot distinguish the two; using both
        /// as Dictionary keys with Add throws ArgumentException.
        /// </summary>
        public static readonly Guid EmptyRestgebied = new Guid("54aeabfe-82e9-4910-8ffa-4b9990ca3c69");

        public static readonly Guid EnergieprestatieRuimte = new Guid("5f1435fa-6049-43b0-b00e-26989327a195");

        public static readonly Guid EmptyOmgeving = new Guid("248e1a8e-5f5d-4ae3-bd15-bcd429ea92f2");
    }

    /// <summary>
    /// Groups identifiers under several name prefixes (Building, Activity, Room, Construction,
    /// Opening, Joint, BuildingPart, Part, Material). A reverse map from value to field name, built
    /// for example by reflecting over the public static fields, would meet three Part fields that
    /// share one value and could not give a single name for it.
    /// </summary>
    public class StructureItem
    {
        public static readonly Guid BuildingLayouts = new Guid("15472e0d-e7bc-4bcc-84c6-2b19d48ddc17");

        public static readonly Guid BuildingFacades = new Guid("ad75486b-e62d-42c4-b780-e47b7de6a320");

        public static readonly Guid BuildingCommonWalls = new Guid("0a6db99f-e358-437c-a063-8725baa6fc8c");

        public static readonly Guid BuildingRoofs = new Guid("610b6a77-3e7c-4485-8156-ea75411dbd66");

        /// <summary>
        /// The Guid(string) constructor accepts the braced form and yields the same value as the
        /// bare hyphenated string. Guid.ToString() with no format argument returns the hyphenated
        /// form without braces, so the braces do not survive a round trip to text.
        /// </summary>
        public static readonly Guid BuildingRooms = new Guid("{80a1dbab-03a6-40f0-a85e-1fe350c7cff2}");

        public static readonly Guid BuildingBalconies = new Guid("3ac93b82-10ee-47ad-a669-c37382d3ba84");

        public static readonly Guid BuildingActivity = new Guid("ffe951ca-6cb1-4f79-a157-48a825be09e6");

        /// <summary>
        /// The four ActivityPerson fields are separate values.
        /// </summary>
        public static readonly Guid ActivityPersonSurveyor = new Guid("6afcf183-ebb1-4cbb-850d-beb587b12801");

        public static readonly Guid ActivityPersonClient = new Guid("80e225c5-4830-4632-bf6a-16a5bebfb040");

        public static readonly Guid ActivityPersonRegistrator = new Guid("c37948a3-091d-48c7-b053-374b0b5013fa");

        public static readonly Guid ActivityPersonContact = new Guid("054d89d5-19cd-4dac-a42e-7dd0568aa58c");

        /// <summary>
        /// Distinct from ConstructionRoomFaces, just as BuildingRooms is distinct from
        /// ConstructionRooms.
        /// </summary>
        public static readonly Guid RoomFaces = new Guid("e65b21bc-618c-487a-bc93-e9e0feb0559d");

        public static readonly Guid LayoutConstructions = new Guid("d2a2142a-64e1-4c7f-b524-985b24503e02");

        public static readonly Guid ConstructionOpenings = new Guid("446ac441-b9e2-4392-a820-6131c1b18d41");

        /// <summary>
        /// ConstructionFillings, OpeningFilling, BuildingPartFillings and PartFillings are four
        /// different values despite the similar names.
        /// </summary>
        public static readonly Guid ConstructionFillings = new Guid("a4b6cc2d-25ac-47c5-9b77-a98e2f7661b8");

        public static readonly Guid ConstructionPhysicalObjects = new Guid("faf6fee5-e654-47c0-93f8-d7945c488209");

        public static readonly Guid ConstructionJoints = new Guid("6f96b9ef-4603-4404-a24f-b5e37430e430");

        public static readonly Guid ConstructionRooms = new Guid("61837870-69bc-4ef5-a401-88200b287c16");

        public static readonly Guid ConstructionObstructions = new Guid("4774b59e-436c-4b3e-b1c8-1fcefca43835");

        public static readonly Guid ConstructionOverhangs = new Guid("194e353d-554e-4364-a170-cb3e6f1fc1e6");

        public static readonly Guid ConstructionRoomFaces = new Guid("187cb9bc-0b47-4cc0-a13e-5f12e1910759");

        public static readonly Guid OpeningFrame = new Guid("2f1ce071-e64e-493b-81c9-410bc7012b39");

        public static readonly Guid OpeningFilling = new Guid("62753279-b7d2-4c88-9653-9304d89dfa68");

        public static readonly Guid JointConnection = new Guid("4c10e97a-4c87-4db3-a6f8-1bf9de4a6d51");

        public static readonly Guid JointComposition = new Guid("ff281989-1562-444b-bb04-ba0d1517b84c");

        public static readonly Guid Composition = new Guid("b56d6fec-bb7e-4bd6-a3bb-09791adc4f00");

        public static readonly Guid SolarPanels = new Guid("d78eb744-c42f-4b60-bb2a-7cf0684d9556");

        public static readonly Guid Panels = new Guid("7fa56cc3-5e61-4397-b912-9cb60c73f769");

        public static readonly Guid Inverter = new Guid("97704728-cd35-4caa-9e61-48815b9db800");

        public static readonly Guid BuildingPartOuterLeaf = new Guid("b781b39b-42c2-4f2e-b40c-db0258fc3d03");

        public static readonly Guid BuildingPartRoofCovering = new Guid("44450017-8e79-4d6e-9b6e-087dee31861d");

        public static readonly Guid BuildingPartRoofPanlat = new Guid("fb944a1f-47cb-4282-9b24-ecd3ccd6d860");

        public static readonly Guid BuildingPartRoofTengel = new Guid("25a955e3-febd-4e35-8b57-dfaae84a49ea");

        public static readonly Guid BuildingPartConnectionLeft = new Guid("918beb76-94b9-4ff7-991f-74dcfde51c7a");

        public static readonly Guid BuildingPartConnectionRight = new Guid("a0100dbb-3571-46ed-9068-ea7930b8684d");

        public static readonly Guid BuildingPartConnectionTop = new Guid("7f3e1db6-4b2a-4a52-b070-495a798d2064");

        public static readonly Guid BuildingPartConnectionBottom = new Guid("4764cfa6-5c43-42b7-9031-42df4842a639");

        public static readonly Guid BuildingPartFloorCovering = new Guid("38e32c94-1fce-4590-bff6-13cb57374614");

        public static readonly Guid BuildingPartChimneyFrame = new Guid("6cf8c613-0480-4dcd-81c5-e48d5d2b5758");

        public static readonly Guid BuildingPartChimneyGland = new Guid("8663d6f8-f28d-4107-bdea-65f823d2225f");

        public static readonly Guid BuildingPartHeaterPreferential = new Guid("7ccae504-f6d6-4a54-ac2b-24ca2bea515b");

        /// <summary>
        /// Differs from PartInsulation further down; the BuildingPart and Part prefixes mark
        /// separate values throughout this class.
        /// </summary>
        public static readonly Guid BuildingPartInsulation = new Guid("8ae87c0b-7a96-4b14-9cea-22ce160c8885");

        public static readonly Guid BuildingPartAirCavity = new Guid("6977eefc-c189-4928-b884-2f9afb42d634");

        public static readonly Guid BuildingPartRoofConstruction = new Guid("9b7da3bb-6b2c-494d-9974-352137745a46");

        public static readonly Guid BuildingPartRoofPlate = new Guid("47f71c81-4f1e-49f3-95e2-3025ebc6ac43");

        public static readonly Guid BuildingPartHeatingDistribution = new Guid("904b31e1-8cff-4ccb-b570-68584a2c4759");

        public static readonly Guid BuildingPartWaterDistribution = new Guid("d318ebd2-bd8b-4400-bf80-bff8285195cc");

        public static readonly Guid BuildingPartRelease = new Guid("fe099f58-0747-40b9-996e-08113dc12468");

        public static readonly Guid BuildingPartHeatingRelease = new Guid("fdce85c3-9298-4d54-9f28-08426017462e");

        public static readonly Guid BuildingPartWaterRelease = new Guid("f5017c00-0e18-46a4-8a6e-caee1862cab9");

        public static readonly Guid BuildingPartfacadeInsulationSystem = new Guid("b143cdb4-3e8d-4b2a-8f3f-32368267560d");

        public static readonly Guid BuildingPartRetentionWall = new Guid("7c626f0c-4bc7-4014-b6cd-dd6a7326520c");

        public static readonly Guid BuildingPartFillings = new Guid("ffe421e7-eef9-4edb-8d01-7402acc4e4ec");

        public static readonly Guid BuildingPartBattening = new Guid("ba2970c0-c538-4b19-9c39-7f8b72a32720");

        public static readonly Guid BuildingPartExteriorFinish = new Guid("37e5c2ec-45a0-4c0b-b27b-94baba111bb2");

        public static readonly Guid PartRoofTile = new Guid("da48fa5b-0ab2-40c1-a556-a7a25b0eb05a");

        /// <summary>
        /// PartIntermediaryBottom, PartIntermediaryTop and PartIntermediarySide are built from the
        /// same string. Any test against one also succeeds for the other two, and the side a value
        /// came from cannot be recovered from the Guid.
        /// </summary>
        public static readonly Guid PartIntermediaryBottom = new Guid("f9fef330-d859-492f-8d33-2455ff9024e9");

        /// <summary>
        /// Equal to PartIntermediaryBottom.
        /// </summary>
        public static readonly Guid PartIntermediaryTop = new Guid("f9fef330-d859-492f-8d33-2455ff9024e9");

        /// <summary>
        /// Equal to PartIntermediaryBottom and PartIntermediaryTop.
        /// </summary>
        public static readonly Guid PartIntermediarySide = new Guid("f9fef330-d859-492f-8d33-2455ff9024e9");

        public static readonly Guid PartWindowSill = new Guid("f2f4fe48-cc1f-4af6-9750-71ae7660514b");

        public static readonly Guid PartThreshold = new Guid("69b12ac7-c7bd-499f-bdff-ea2432a4ca9e");

        public static readonly Guid PartLintel = new Guid("c158e586-2b3d-4891-9bb5-e54c550d5519");

        /// <summary>
        /// Distinct from Panels, SolarPanels and PartPanelSupport.
        /// </summary>
        public static readonly Guid PartPanel = new Guid("045a646c-aef2-42c7-8c74-62287d6e30f6");

        public static readonly Guid PartPanelSupport = new Guid("633e4855-d366-41a3-96ad-c6902c6ca375");

        public static readonly Guid PartSolarCollector = new Guid("6b2f8efc-c2a3-455a-a84c-a948a8009978");

        public static readonly Guid PartStorageVessel = new Guid("17a2e6e4-d660-4185-b377-6ad08ed16d55");

        public static readonly Guid PartCollectorCircuit = new Guid("6e0d51e2-caf4-44b4-b78e-360b08e6f95d");

        public static readonly Guid PartAttachments = new Guid("34f74679-eda0-4ccb-842b-24d652243749");

        public static readonly Guid PartInsulation = new Guid("b335d4de-77d5-4087-a412-f82bcf3a4f50");

        public static readonly Guid PartShowerHead = new Guid("f2f95fe8-7395-45c6-8aa8-186511a2e7a3");

        public static readonly Guid PartBathTub = new Guid("267c1b38-e45b-4036-9edc-c8514fa86b80");

        public static readonly Guid PartHeatRelease = new Guid("fecd67fa-b364-4b31-adbb-a94c453c921e");

        public static readonly Guid PartElement = new Guid("49912a9a-f97b-45e1-9d37-4c85596c35ac");

        public static readonly Guid PartDuct = new Guid("6584bbf2-0637-4953-99b3-49838cd33b0d");

        public static readonly Guid PartFillings = new Guid("2d97487d-ce1a-4a83-9a51-e884797bddcf");

        public static readonly Guid PartBatten = new Guid("752aee70-a620-4c1f-986f-8e4df6d1900b");

        public static readonly Guid PartGutter = new Guid("79757eef-cf39-409c-b847-a06a84e22874");

        public static readonly Guid PartWindow = new Guid("ce833085-5119-46ac-adf3-fa972311c7a4");

        public static readonly Guid PartWindowVents = new Guid("03d01f21-b02e-4135-8a4e-3b2c1f52439f");

        public static readonly Guid PartLightDome = new Guid("3b6f7690-d1ac-4c0b-8c62-28bb8aa9ddf5");

        /// <summary>
        /// Guid parsing ignores letter case, so writing any of these hex strings in upper case
        /// would produce the same value and leave every comparison unchanged.
        /// </summary>
        public static readonly Guid MaterialMainMaterial = new Guid("cbe5ac94-3fd7-4bac-b3e9-70bb34415d4c");
    }
}
