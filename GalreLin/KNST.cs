/*
 * Lists Guid identifiers held in static readonly fields, which the type initializer fills from
 * literal strings the first time KNST is used. Two names share one value, so that pair compares
 * equal even though it reads as two entries. Many names match KN fields once an Onderlegger suffix
 * or Cylebex prefix is stripped, yet no value here equals one in KN.
 */
using System;

namespace GalreLin
{
    public class KNST
    {
        /// <summary>
        /// A malformed string in any initializer throws FormatException during class
        /// initialization. After that, every access to KNST reports TypeInitializationException,
        /// not just access to the faulty field.
        /// </summary>
        public static readonly Guid Nok = new Guid("92c1cab7-adca-4ac4-a4d8-cbe664a7b6af");
        public static readonly Guid Kepervorst = new Guid("eee3b1d1-617e-41a1-816d-7ed91e12a757");
        public static readonly Guid MansardeKnik = new Guid("be81102c-c045-4988-8a21-37d07965647a");
        public static readonly Guid Dakvoet = new Guid("16120300-093b-4977-ae87-69b53ebd94e5");
        public static readonly Guid DakrandPlatDak = new Guid("1454f5b6-303b-4078-bed8-249690d3cb33");
        public static readonly Guid NokLessenaarsDak = new Guid("c371ef9b-893a-446b-8c37-520e5b0e9bb8");
        public static readonly Guid NokLessenaarsdakTegenGevel = new Guid("5e8b3a2c-8b80-4fc1-ab2b-a142bf54167c");
        public static readonly Guid ZijkantSchuinDak = new Guid("0706cfbb-e5d4-41ae-a6b3-faf3f325b795");
        public static readonly Guid Hoekkeper = new Guid("757c9aff-ba1b-4be1-a69d-8598a5478f94");
        public static readonly Guid SchuinDakBouwmuur = new Guid("a2739347-9a77-4d18-88ae-95f6b266a099");
        /// <summary>
        /// BinnenwandWoningscheidendeWand and Binnenwand_woningscheidendeWand further down carry
        /// the identical value. A Guid-keyed dictionary cannot hold both, and a lookup for either
        /// returns the same entry.
        /// </summary>
        public static readonly Guid BinnenwandWoningscheidendeWand = new Guid("d01697a7-f2c9-4405-9b9f-0cf99fa332cc");
        public static readonly Guid BuitenwandWoningscheidendeWand = new Guid("c57efaa5-3262-448e-bc01-79de1af493c5");
        public static readonly Guid BinnenwandBinnenwand = new Guid("8b6122b9-1056-4093-8cb1-1432d07a3d18");
        public static readonly Guid GevelBuitenhoek = new Guid("20597d40-a663-4724-8f04-f1c91c5bb6ef");
        /// <summary>
        /// This has the same value as BinnenwandWoningscheidendeWand above; changing only one of
        /// the two strings makes them compare unequal from then on.
        /// </summary>
        public static readonly Guid Binnenwand_woningscheidendeWand = new Guid("d01697a7-f2c9-4405-9b9f-0cf99fa332cc");
        public static readonly Guid Gevel_binnenwand = new Guid("1cbdacde-20bd-4b2e-8300-66d2420b7a06");
        /// <summary>
        /// These kozijn and dakkapel names also appear in KN, where the kozijn names match exactly
        /// and the dakkapel names carry an Onderlegger suffix. Every one of their values differs
        /// from the KN values.
        /// </summary>
        public static readonly Guid BovenaansluitingKozijn = new Guid("feb8971d-78e9-4838-92dd-c8676f2a855c");
        public static readonly Guid OnderaansluitingKozijn = new Guid("cf60a6ad-5f84-437d-a7ac-70e7e01950b9");
        public static readonly Guid ZijaansluitingKozijn = new Guid("92174719-7fa3-4ab0-a2fe-d4f7fdfe470c");
        public static readonly Guid BovenaansluitingDakkapel = new Guid("8b4b245f-3ed2-40ab-bb7c-99f03befb0a9");
        public static readonly Guid OnderaansluitingDakkapel = new Guid("2e2b05d3-662f-4e6b-82db-12e0f222ae3b");
        public static readonly Guid ZijaansluitingDakkapel = new Guid("e82d8292-b8ee-4a7b-bf34-ff7e0bd61843");
        public static readonly Guid GevelVloerBeganeGrond = new Guid("3bfa384f-0aad-426e-93b6-b0c60594f175");
        public static readonly Guid GevelVloerVerdieping = new Guid("d914426c-3e6e-49af-883b-bde893f4eff5");
        public static readonly Guid WSWVloerVerdieping = new Guid("b7fa0bf1-f6a7-4d40-9135-40e54d646761");
        public static readonly Guid WSWVloerBeganeGrond = new Guid("8205b727-3b0f-46ea-9ffd-df3fceb67a80");
        public static readonly Guid DakVloerVerdieping = new Guid("ad5d9c9f-f02e-4fdd-bf9e-72c160ca9bc6");
        public static readonly Guid SchuinDakWoningscheidendeWand = new Guid("ebeb90ad-233a-4dbb-842e-870ccec2402b");
        public static readonly Guid PlatDakWoningscheidendeWand = new Guid("951e100d-2b29-42aa-8669-9adb52321f4a");
        /// <summary>
        /// Kilkeper through PlatDak_OpgaandWerk each hold their own value, shared with no other
        /// field in KNST or KN.
        /// </summary>
        public static readonly Guid Kilkeper = new Guid("99c65a9c-455c-4074-9318-5a08ce43f813");
        public static readonly Guid InwendigeKnik = new Guid("c6d87de8-47fc-4df6-8b4f-0baf3899f410");
        public static readonly Guid BalkonAansluitingGevelEnVloer = new Guid("d77e4fdc-eadb-46b8-9712-4fbd457f2e34");
        public static readonly Guid VloerLoggiaTegenGevelEnVloer = new Guid("bae882ac-1edd-4cd2-917c-1b16cdbb6e8b");
        public static readonly Guid ZijkantSchuinDak_OpgaandWerk = new Guid("c76dd2c1-b46c-41a2-afa9-aa15ea85629d");
        public static readonly Guid Zakgoot = new Guid("058e4ac3-aff9-4fd4-a475-6babcfcebfec");
        public static readonly Guid PlatDak_OpgaandWerk = new Guid("a9c36968-d02c-4615-9e02-18ccc714e18d");
    }
}
