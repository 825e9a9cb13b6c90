/*
 * Holds fixed Guid identifiers grouped under the headings Functies, Gebruiksfuncties and
 * Installatie, for other code to compare against or assign when it tags objects. Every member is a
 * public static field set once in the type's static initializer, so the class keeps no other state
 * and needs no call order. Callers read them as DeelObjectIds.Name; there are no methods.
 */
using System;

namespace Regelgeving
{
    /// <summary>
    /// Not static, so it can be instantiated, but an instance carries nothing because every field
    /// is static.
    /// </summary>
    public class DeelObjectIds
    {
        //Functies
        public static Guid Bijeenkomstfunctie = new Guid("3747a56a-59e9-4878-ae80-9696a0a0e7a0");
        public static Guid BouwwerkGeenGebouw = new Guid("7391d19f-e2b6-4d8b-a597-a6b8e67eb659");
        public static Guid Celfunctie = new Guid("fe7202af-5fc1-49be-b1d5-430ad9acfc67");
        public static Guid GemeenschappelijkeFunctie = new Guid("62eb21ae-3260-437c-82dc-6d741575c22e");
        public static Guid Gezondheidszorgfunctie = new Guid("9280d11f-6992-42bc-9747-3bb881b7f657");
        public static Guid Industriefunctie = new Guid("895e9e59-4f86-412e-99a0-5ee022178fdf");
        public static Guid Kantoorfunctie = new Guid("e6cd0068-f73f-4a22-8042-779dccb9c367");
        public static Guid Logiesfunctie = new Guid("1ff47c90-0ec9-4235-8aaa-e76a51528fea");
        public static Guid Onderwijsfunctie = new Guid("a56d50b4-d7c6-4fea-83a2-1e0702b13cdc");
        public static Guid OverigeGebruiksfunctie = new Guid("349b789c-80dc-45bd-9667-84fc07ac3337");
        public static Guid Sportfunctie = new Guid("48e91ba3-19f9-4fa6-9d0d-c87f34dc648c");
        public static Guid Winkelfunctie = new Guid("5f8cab0a-062e-4fb2-86ef-790dc7491dd6");
        public static Guid Woonfunctie = new Guid("b337c589-eb24-49d5-baf9-e07e3bfae721");
        public static Guid Woonfunctie_gelegen_in_een_woongebouw = new Guid("2ff2dd45-e928-49d8-b746-f5844add60b3");
        public static Guid Woonfunctie_voor_zorg = new Guid("5e4fe9b7-5ee7-4e56-add4-111ff46bec71");
        /// <summary>
        /// These three fields hold the same Guid value, so an Equals or == test against any one of
        /// them also matches the other two, and a dictionary keyed on them would collide.
        /// </summary>
        public static Guid Woonfunctie_voor_kamergewijze_verhuur = new Guid("9b9516dd-e9ab-45c2-8bfb-af4e5ee28436");
        public static Guid Woonfunctie_voor_particulier_eigendom = new Guid("9b9516dd-e9ab-45c2-8bfb-af4e5ee28436");
        public static Guid Woonfunctie_voor_studenten = new Guid("9b9516dd-e9ab-45c2-8bfb-af4e5ee28436");

        //Gebruiksfuncties
        public static Guid Rekenzone = new Guid("9bd60607-ec31-4d28-81b3-e18f2b88e3aa");
        public static Guid Klimatiseringszone = new Guid("05d3063e-f2d7-499f-a0d9-fff7f1744b13");
        public static Guid Energiegebouw = new Guid("9bc888d9-61fa-44f1-ac23-b6188fa11bb4");
        public static Guid Gebruiksfunctie = new Guid("bbe47dfc-de89-4c31-bc25-c6e9ffdf4d64");
        public static Guid Brand = new Guid("de073e6d-5ba1-4fe7-831a-c9f1d13c2273");
        public static Guid Verkeersruimte = new Guid("25fd615b-9477-411e-8a84-751d6eb97fbd");
        public static Guid AangrenzendOnverwarmdeRuimte = new Guid("2b72ee5d-7aea-4f61-a405-b2ec953ce6e9");

        //Installatie
        public static Guid VerwarmingEnTapwatersysteem = new Guid("c392e871-773c-4011-9dca-94eabfbfcd4a");
        /// <summary>
        /// Verwarmingssysteem and Warmtapwatersysteem sit beside the combined
        /// VerwarmingEnTapwatersysteem id above but have their own values, so a match on one does
        /// not match the others.
        /// </summary>
        public static Guid Verwarmingssysteem = new Guid("6afcecf0-7b0b-4a32-af93-30bcb75b4490");
        public static Guid Warmtapwatersysteem = new Guid("4f80280f-62d3-4fd7-869c-020b49f3cf0d");

        /// <summary>
        /// The Klima ids carry values separate from the Verwarmingssysteem, Koelsysteem and
        /// Warmtapwatersysteem ids, so code looking for one group won't match the other.
        /// </summary>
        public static Guid Klimaatsysteem = new Guid("d891ee18-e359-43c4-a9d4-dfa49c8a0ded");
        public static Guid KlimaVerwarming = new Guid("2cebb3c3-4234-46ea-9e1a-51ef4a5c5cdc");
        public static Guid KlimaKoeling = new Guid("b432579f-ff77-40ab-9c59-ef80d392f5b2");
        public static Guid KlimaTapwater = new Guid("525c89d2-39ab-4328-a539-ec213865e346");

        /// <summary>
        /// All seven Gebouw ids have different values, including the four ending in Leeg, so each
        /// must be checked on its own.
        /// </summary>
        public static Guid GebouwType = new Guid("b6f5c43a-8b0d-4408-9496-b06a23fa8877");
        public static Guid GebouwBouwObject = new Guid("949b7fe8-bdf3-4b76-91dc-7a6a05312b44");
        public static Guid GebouwFunctieLeeg = new Guid("1f6a4a21-449c-4a19-931c-77d31aaa566e");
        public static Guid GebouwStramienLeeg = new Guid("80c994b0-0418-4333-a795-558679f933a5");
        public static Guid GebouwTypeLeeg = new Guid("48b6affb-4204-44a9-b498-1216d7184812");
        public static Guid GebouwKenmerkOudGebouw = new Guid("427e3281-e723-4e92-92cc-9530e491d24c");
        public static Guid GebouwOpbouwLeeg = new Guid("9c7c2130-c4bc-47b5-8ab1-72ac4dd8c8b3");

        public static Guid Koelsysteem = new Guid("abf36361-bf3c-43af-bace-01798c775cac");
        public static Guid Bevochtigingssysteem = new Guid("8d59d88d-21a6-4edb-baaf-0abd4723201f");

        /// <summary>
        /// These three ids sit after the Installatie entries but are ordinary fields like the rest,
        /// with no link to one another in this class.
        /// </summary>
        public static Guid Omgeving = new Guid("51421480-997a-4ead-8030-41fd91ec6df6");
        public static Guid Belemmering = new Guid("44707856-ef3f-4c3a-a3d8-88bf0fd8cff5");
        public static Guid Overstek = new Guid("62dd46ca-234c-4bf4-81fb-2e35db00350d");
    }
}
