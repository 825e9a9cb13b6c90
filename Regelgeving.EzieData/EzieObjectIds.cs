/*
 * Builds fixed lists of object ids from GUID string literals, one list per static property,
 * grouped by the kind each property names. Each getter creates a new DhBasisGuidLijst, parses its
 * literals with new Guid(string), adds them and returns the list. The class therefore holds no
 * fields, shares no state between calls and needs no particular call order. Many lists repeat the
 * same ids at the same positions, so one id can belong to several lists at once, and a caller that
 * asks which list holds an id may find more than one match.
 */
using System;

using LorsaLin;

namespace Regelgeving.EzieData
{
    /// <summary>
    /// Voorkomt hardcoded uitschrijven van Ezie-ObjectIds.
    /// </summary>
    public static class EzieObjectIds
    {
        /// <summary>
        /// DhBasisGuidLijst met de Ezie-ObjectIds van alle senioren-pesonen.
        /// </summary>
        public static DhBasisGuidLijst PersoonSenior
        {
            // Builds the list anew on each read. A caller that adds to or removes from the result
            // changes only its own copy, and later reads still return these four ids. None of the
            // four appears in any other list of this class.
            get
            {
                // The argument 4 equals the number of Add calls that follow. In every getter of
                // this class the constructor argument matches that getter's own Add count.
                DhBasisGuidLijst senior = new DhBasisGuidLijst(4);
                // new Guid(string) parses the literal again on every read and throws
                // FormatException if the text is not a valid GUID. A mistyped literal therefore
                // fails only when this property is read, not when the code compiles.
                senior.Add(new Guid("68e36743-6cc1-4c9a-b828-09edb4656f36"));
                senior.Add(new Guid("3b18af7c-8411-44c6-b31b-dcd726cdb9aa"));
                senior.Add(new Guid("45e2757d-7839-4439-b2cc-4d6a2b286cd0"));
                senior.Add(new Guid("9901312f-c1a2-435b-9cdb-aabd46ba0f08"));
                // The caller receives the only reference to this list; nothing in the class keeps
                // it after the getter returns.
                return senior;
            }
        }

        /// <summary>
        /// DhBasisGuidLijst met de Ezie-ObjectIds van alle volwassen-pesonen.
        /// </summary>
        public static DhBasisGuidLijst PersoonVolwassene
        {
            // Same shape as PersoonSenior: four ids, none shared with another list here, and a new
            // copy on each read.
            get
            {
                DhBasisGuidLijst volwassene = new DhBasisGuidLijst(4);
                volwassene.Add(new Guid("ac24141c-a3ac-47d8-a06d-ae703e48d134"));
                volwassene.Add(new Guid("a5475238-157e-425b-b61a-025f2791657e"));
                volwassene.Add(new Guid("f7498165-8405-4bd7-8a34-5b0ea9854c85"));
                volwassene.Add(new Guid("52e95c0a-13d4-44b6-8e6f-4dd9632c7aa8"));
                return volwassene;
            }
        }

        /// <summary>
        /// DhBasisGuidLijst met de Ezie-ObjectIds van alle jongere-pesonen.
        /// </summary>
        public static DhBasisGuidLijst PersoonJongere
        {
            // Four ids built anew on each read. Like the other person lists, this group shares no
            // id with any other property, so the four person lists are disjoint from each other
            // and from everything else.
            get
            {
                DhBasisGuidLijst jongere = new DhBasisGuidLijst(4);
                jongere.Add(new Guid("b5b1d55b-8f77-4c0b-8bcf-fdeaa5f6bd02"));
                jongere.Add(new Guid("c50b8277-fc4e-40c1-a0ab-3f15a3c41696"));
                jongere.Add(new Guid("cc72b13c-a27d-4005-b00d-7390a7bf82dd"));
                jongere.Add(new Guid("291e0a72-68f7-4d80-8113-7b4bc8126bb3"));
                return jongere;
            }
        }

        /// <summary>
        /// DhBasisGuidLijst met de Ezie-ObjectIds van alle kind-personen.
        /// </summary>
        public static DhBasisGuidLijst PersoonKind
        {
            // Because the four person lists are disjoint, an id can match at most one of them,
            // unlike the six-entry lists that follow, which overlap heavily.
            get
            {
                DhBasisGuidLijst kind = new DhBasisGuidLijst(4);
                kind.Add(new Guid("7a2e8652-209c-40de-825a-527615e16a6b"));
                kind.Add(new Guid("eca693de-dd6f-4038-b05b-676d2f9d8331"));
                kind.Add(new Guid("a93e677a-cfb4-4d12-b176-6baa1e72c40e"));
                kind.Add(new Guid("96379642-8417-4829-851b-5365aa5af45f"));
                return kind;
            }
        }

        /// <summary>
        /// DhBasisGuidLijst met de Ezie-ObjectIds van alle gassfornuizen.
        /// </summary>
        public static DhBasisGuidLijst FornuisGas
        {
            // Six ids. The first, third and sixth (057fd9b2, 175a76be, fd595719) occur in no other
            // list, while the second, fourth and fifth are shared with other properties.
            get
            {
                // The argument 6 matches the six Add calls below, as it does in every six-entry
                // list of the class.
                DhBasisGuidLijst fornuisGas = new DhBasisGuidLijst(6);
                fornuisGas.Add(new Guid("057fd9b2-41f0-4046-b717-a6c3220b9edc"));
                // 1f5ba985 is the second entry of all three Fornuis lists and of no other list.
                // Editing it here leaves FornuisElektrisch and FornuisInductie with the old value.
                fornuisGas.Add(new Guid("1f5ba985-427f-4155-947a-b3ff3f9a46a1"));
                fornuisGas.Add(new Guid("175a76be-9a6e-4446-9559-f89030debdca"));
                // 8d11a2e6 is the fourth entry in ten lists: the three Fornuis lists, both Oven
                // lists, Koelkast, Vaatwasser, Wasmachine, Wasdroger and Waterbed. No list holds
                // both it and e844ed3a.
                fornuisGas.Add(new Guid("8d11a2e6-5d4e-4ad8-887a-84f7335ffbfb"));
                // df97e305 is the fifth entry of every six-entry list except Douchebak, Badkuip,
                // Kozijn, Vloer, Wand and Dak, which makes 32 lists. A lookup on this id alone
                // therefore matches almost every appliance list.
                fornuisGas.Add(new Guid("df97e305-246c-453b-9f6b-a255994329a7"));
                fornuisGas.Add(new Guid("fd595719-1a97-4011-b771-4312f6743161"));
                return fornuisGas;
            }
        }

        /// <summary>
        /// DhBasisGuidLijst met de Ezie-ObjectIds van alle elektrische fornuizen.
        /// </summary>
        public static DhBasisGuidLijst FornuisElektrisch
        {
            // Shares 1f5ba985, 8d11a2e6 and df97e305 with the other stove lists, and its third id
            // with OvenElektrisch. Only 83fe538f and 67611392 belong to this list alone.
            get
            {
                DhBasisGuidLijst FornuisElektrisch = new DhBasisGuidLijst(6);
                FornuisElektrisch.Add(new Guid("83fe538f-06b3-4246-a7b3-a1329eea8c7d"));
                FornuisElektrisch.Add(new Guid("1f5ba985-427f-4155-947a-b3ff3f9a46a1"));
                // 73a62a2f is also the third entry of OvenElektrisch. The two lists keep the same
                // value only as long as both literals are edited together.
                FornuisElektrisch.Add(new Guid("73a62a2f-1a88-484a-8e2b-b5eb093a8428"));
                FornuisElektrisch.Add(new Guid("8d11a2e6-5d4e-4ad8-887a-84f7335ffbfb"));
                FornuisElektrisch.Add(new Guid("df97e305-246c-453b-9f6b-a255994329a7"));
                FornuisElektrisch.Add(new Guid("67611392-753b-4b1a-9ce3-cf5a019f24b2"));
                return FornuisElektrisch;
            }
        }

        /// <summary>
        /// DhBasisGuidLijst met de Ezie-ObjectIds van alle inductiefornuizen.
        /// </summary>
        public static DhBasisGuidLijst FornuisInductie
        {
            // Uses the same shared second, fourth and fifth ids as the other stove lists.
            // 8ab5d470, 7bb699c8 and 2f8e4265 occur in no other list.
            get
            {
                DhBasisGuidLijst FornuisInductie = new DhBasisGuidLijst(6);
                FornuisInductie.Add(new Guid("8ab5d470-5b4f-4fde-aa33-40d24a7c76a8"));
                FornuisInductie.Add(new Guid("1f5ba985-427f-4155-947a-b3ff3f9a46a1"));
                FornuisInductie.Add(new Guid("7bb699c8-6022-4851-87ce-6ea46948c431"));
                FornuisInductie.Add(new Guid("8d11a2e6-5d4e-4ad8-887a-84f7335ffbfb"));
                FornuisInductie.Add(new Guid("df97e305-246c-453b-9f6b-a255994329a7"));
                FornuisInductie.Add(new Guid("2f8e4265-646d-46f1-a95c-bded9f84a397"));
                return FornuisInductie;
            }
        }

        /// <summary>
        /// DhBasisGuidLijst met de Ezie-ObjectIds van alle geassficheerde ovens.
        /// </summary>
        public static DhBasisGuidLijst OvenGas
        {
            // The second id, eca3c6e5, is shared only with OvenElektrisch; the fourth and fifth
            // belong to the wider group of ten. The first, third and sixth ids are unique to this
            // list.
            get
            {
                DhBasisGuidLijst ovenGas = new DhBasisGuidLijst(6);
                ovenGas.Add(new Guid("837c7fdd-c3ea-4393-b2c2-4e0367d5f3bd"));
                ovenGas.Add(new Guid("eca3c6e5-1420-4193-bde2-e92942f38148"));
                ovenGas.Add(new Guid("7113c591-c60b-4955-a9d0-9f987908b0d8"));
                ovenGas.Add(new Guid("8d11a2e6-5d4e-4ad8-887a-84f7335ffbfb"));
                ovenGas.Add(new Guid("df97e305-246c-453b-9f6b-a255994329a7"));
                ovenGas.Add(new Guid("4b757347-39f0-4c92-aa5e-6df55516a1cc"));
                return ovenGas;
            }
        }

        /// <summary>
        /// DhBasisGuidLijst met de Ezie-ObjectIds van alle elektrische ovens.
        /// </summary>
        public static DhBasisGuidLijst OvenElektrisch
        {
            // Combines the oven id eca3c6e5 in second place with 73a62a2f in third place, which it
            // shares with FornuisElektrisch. Only 687587ee and cdc86c43 are specific to this list.
            get
            {
                DhBasisGuidLijst ovenElektrisch = new DhBasisGuidLijst(6);
                ovenElektrisch.Add(new Guid("687587ee-0c38-4f7a-9d69-1bf4d2645d84"));
                ovenElektrisch.Add(new Guid("eca3c6e5-1420-4193-bde2-e92942f38148"));
                ovenElektrisch.Add(new Guid("73a62a2f-1a88-484a-8e2b-b5eb093a8428"));
                ovenElektrisch.Add(new Guid("8d11a2e6-5d4e-4ad8-887a-84f7335ffbfb"));
                ovenElektrisch.Add(new Guid("df97e305-246c-453b-9f6b-a255994329a7"));
                ovenElektrisch.Add(new Guid("cdc86c43-0ae3-4a5c-bacb-0df65105421d"));
                return ovenElektrisch;
            }
        }

        /// <summary>
        /// DhBasisGuidLijst met de Ezie-ObjectIds van alle koelkasten.
        /// </summary>
        public static DhBasisGuidLijst Koelkast
        {
            // The first three ids and the last one occur nowhere else. Only the shared fourth
            // (8d11a2e6) and fifth (df97e305) entries link it to the other appliance lists.
            get
            {
                DhBasisGuidLijst koelkast = new DhBasisGuidLijst(6);
                koelkast.Add(new Guid("e3b48023-37bc-47ec-b9d7-312c62bea6a2"));
                koelkast.Add(new Guid("961d6bef-a6b2-4d42-a510-2db886113bca"));
                koelkast.Add(new Guid("1f7dad17-4089-49ef-80ea-73241ee6472c"));
                koelkast.Add(new Guid("8d11a2e6-5d4e-4ad8-887a-84f7335ffbfb"));
                koelkast.Add(new Guid("df97e305-246c-453b-9f6b-a255994329a7"));
                koelkast.Add(new Guid("b13e21ce-e8ca-4dce-9654-70db7200bad0"));
                return koelkast;
            }
        }

        /// <summary>
        /// DhBasisGuidLijst met de Ezie-ObjectIds van alle vaatwassers.
        /// </summary>
        public static DhBasisGuidLijst Vaatwasser
        {
            // The third id, c85cb20f, is shared with Wasmachine and Wasdroger, so these three
            // lists overlap in three of their six entries.
            get
            {
                DhBasisGuidLijst vaatwasser = new DhBasisGuidLijst(6);
                vaatwasser.Add(new Guid("52a21391-09c1-4e85-ac29-9b9e96d3f195"));
                vaatwasser.Add(new Guid("aad7b68a-d4a7-4cfb-9a6e-029d7c33a87d"));
                // c85cb20f is the third entry of Vaatwasser, Wasmachine and Wasdroger and of no
                // other list. Changing it here leaves the other two unchanged.
                vaatwasser.Add(new Guid("c85cb20f-423c-43f5-a3f5-f4201346539e"));
                vaatwasser.Add(new Guid("8d11a2e6-5d4e-4ad8-887a-84f7335ffbfb"));
                vaatwasser.Add(new Guid("df97e305-246c-453b-9f6b-a255994329a7"));
                vaatwasser.Add(new Guid("b8fdcf05-26f3-4437-aeec-383403ffeb4a"));
                return vaatwasser;
            }
        }

        /// <summary>
        /// DhBasisGuidLijst met de Ezie-ObjectIds van alle wasmachines.
        /// </summary>
        public static DhBasisGuidLijst Wasmachine
        {
            // Same layout as Vaatwasser. It differs only in the first, second and sixth ids, each
            // of which appears in no other list.
            get
            {
                DhBasisGuidLijst wasmachine = new DhBasisGuidLijst(6);
                wasmachine.Add(new Guid("8795f923-7abc-44e6-ae0b-ce29439f5f94"));
                wasmachine.Add(new Guid("2d4e099c-0aca-4ed2-ae68-d535627acd44"));
                wasmachine.Add(new Guid("c85cb20f-423c-43f5-a3f5-f4201346539e"));
                wasmachine.Add(new Guid("8d11a2e6-5d4e-4ad8-887a-84f7335ffbfb"));
                wasmachine.Add(new Guid("df97e305-246c-453b-9f6b-a255994329a7"));
                wasmachine.Add(new Guid("56fff204-9a2e-4950-9975-542f475b6cdc"));
                return wasmachine;
            }
        }

        /// <summary>
        /// DhBasisGuidLijst met de Ezie-ObjectIds van alle wasdrogers.
        /// </summary>
        public static DhBasisGuidLijst Wasdroger
        {
            // Shares c85cb20f, 8d11a2e6 and df97e305 with Vaatwasser and Wasmachine. d7bf0e16,
            // 84de5bfe and 1e487aa8 are its own.
            get
            {
                DhBasisGuidLijst wasdroger = new DhBasisGuidLijst(6);
                wasdroger.Add(new Guid("d7bf0e16-4f2e-4ed4-beef-f09f62954474"));
                wasdroger.Add(new Guid("84de5bfe-ee1c-40c3-91d2-5b01f1d44402"));
                wasdroger.Add(new Guid("c85cb20f-423c-43f5-a3f5-f4201346539e"));
                wasdroger.Add(new Guid("8d11a2e6-5d4e-4ad8-887a-84f7335ffbfb"));
                wasdroger.Add(new Guid("df97e305-246c-453b-9f6b-a255994329a7"));
                wasdroger.Add(new Guid("1e487aa8-9a2a-47fb-82c7-76fb5f145650"));
                return wasdroger;
            }
        }

        /// <summary>
        /// DhBasisGuidLijst met de Ezie-ObjectIds van alle televisies.
        /// </summary>
        public static DhBasisGuidLijst Televisie
        {
            // The first list in the class with e844ed3a rather than 8d11a2e6 in fourth place. The
            // second id, a8fbd8d8, is shared only with TelevisieTraditioneel.
            get
            {
                DhBasisGuidLijst televisie = new DhBasisGuidLijst(6);
                televisie.Add(new Guid("4c287cda-a846-43eb-98a7-ac407e2de133"));
                televisie.Add(new Guid("a8fbd8d8-df66-450d-8950-1729f3c540d2"));
                televisie.Add(new Guid("82244e3d-3ae1-418b-a08f-5fe00f4dd5be"));
                // e844ed3a is the fourth entry in 22 lists, and in each of them df97e305 follows
                // directly. Together with the ten lists holding 8d11a2e6, this accounts for all 32
                // lists that contain df97e305.
                televisie.Add(new Guid("e844ed3a-f575-4233-b7ec-37b21f0e9c60"));
                televisie.Add(new Guid("df97e305-246c-453b-9f6b-a255994329a7"));
                televisie.Add(new Guid("cd4a7861-b48b-49b6-9651-9692c7e28f1d"));
                return televisie;
            }
        }

        /// <summary>
        /// DhBasisGuidLijst met de Ezie-ObjectIds van alle traditionele televisies.
        /// </summary>
        public static DhBasisGuidLijst TelevisieTraditioneel
        {
            // Differs from Televisie in the first, third and sixth ids. It shares a8fbd8d8,
            // e844ed3a and df97e305 with it.
            get
            {
                DhBasisGuidLijst televisieTraditioneel = new DhBasisGuidLijst(6);
                televisieTraditioneel.Add(new Guid("29be56e8-7a94-4a89-bfc5-bdd25e00b747"));
                televisieTraditioneel.Add(new Guid("a8fbd8d8-df66-450d-8950-1729f3c540d2"));
                televisieTraditioneel.Add(new Guid("ceabe362-3c79-4777-b802-fcb0f858ba64"));
                televisieTraditioneel.Add(new Guid("e844ed3a-f575-4233-b7ec-37b21f0e9c60"));
                televisieTraditioneel.Add(new Guid("df97e305-246c-453b-9f6b-a255994329a7"));
                televisieTraditioneel.Add(new Guid("c4015f05-d6b3-4784-8bf1-947180417845"));
                return televisieTraditioneel;
            }
        }

        /// <summary>
        /// DhBasisGuidLijst met de Ezie-ObjectIds van alle computers.
        /// </summary>
        public static DhBasisGuidLijst Computer
        {
            // Shares its first five ids with ComputerTraditioneel, so the two lists differ only in
            // the sixth. Its second id, 1ff46449, is also shared with ComputerLaptop.
            get
            {
                DhBasisGuidLijst computer = new DhBasisGuidLijst(6);
                computer.Add(new Guid("fbf16c2a-7c6e-4072-8d07-6996671cd20c"));
                computer.Add(new Guid("1ff46449-c435-44e5-9eb4-8f65e3bebbf3"));
                computer.Add(new Guid("9ee5823e-08fa-41e2-aaeb-b22a4441dc05"));
                computer.Add(new Guid("e844ed3a-f575-4233-b7ec-37b21f0e9c60"));
                computer.Add(new Guid("df97e305-246c-453b-9f6b-a255994329a7"));
                computer.Add(new Guid("c6f98684-45c1-41d3-ac5a-84e6622e0e46"));
                return computer;
            }
        }

        /// <summary>
        /// DhBasisGuidLijst met de Ezie-ObjectIds van alle traditionele computers.
        /// </summary>
        public static DhBasisGuidLijst ComputerTraditioneel
        {
            // Identical to Computer except for the last id, fdb5dbbe. A lookup on any of the first
            // five ids matches both properties.
            get
            {
                DhBasisGuidLijst computerTraditioneel = new DhBasisGuidLijst(6);
                computerTraditioneel.Add(new Guid("fbf16c2a-7c6e-4072-8d07-6996671cd20c"));
                computerTraditioneel.Add(new Guid("1ff46449-c435-44e5-9eb4-8f65e3bebbf3"));
                computerTraditioneel.Add(new Guid("9ee5823e-08fa-41e2-aaeb-b22a4441dc05"));
                computerTraditioneel.Add(new Guid("e844ed3a-f575-4233-b7ec-37b21f0e9c60"));
                computerTraditioneel.Add(new Guid("df97e305-246c-453b-9f6b-a255994329a7"));
                // This sixth id is the only entry that tells this list apart from Computer.
                computerTraditioneel.Add(new Guid("fdb5dbbe-1cb0-48ca-a3d8-965811a34503"));
                return computerTraditioneel;
            }
        }

        /// <summary>
        /// DhBasisGuidLijst met de Ezie-ObjectIds van alle computer-laptops.
        /// </summary>
        public static DhBasisGuidLijst ComputerLaptop
        {
            // Shares only 1ff46449 and the common fourth and fifth ids with the other computer
            // lists. b8beefa0, 04d7d397 and 24c6d0eb occur nowhere else.
            get
            {
                DhBasisGuidLijst computerLaptop = new DhBasisGuidLijst(6);
                computerLaptop.Add(new Guid("b8beefa0-5afd-4a5d-9eb1-779957a756bb"));
                computerLaptop.Add(new Guid("1ff46449-c435-44e5-9eb4-8f65e3bebbf3"));
                computerLaptop.Add(new Guid("04d7d397-1852-482b-a19c-d40595ee91f3"));
                computerLaptop.Add(new Guid("e844ed3a-f575-4233-b7ec-37b21f0e9c60"));
                computerLaptop.Add(new Guid("df97e305-246c-453b-9f6b-a255994329a7"));
                computerLaptop.Add(new Guid("24c6d0eb-9361-4bb7-92b2-36614f7f77f6"));
                return computerLaptop;
            }
        }

        /// <summary>
        /// DhBasisGuidLijst met de Ezie-ObjectIds van alle waterbedden.
        /// </summary>
        public static DhBasisGuidLijst Waterbed
        {
            // The only list after Wasdroger that holds 8d11a2e6 in fourth place. Its first three
            // ids and its last one are unique to it.
            get
            {
                DhBasisGuidLijst waterbed = new DhBasisGuidLijst(6);
                waterbed.Add(new Guid("65af475b-89ce-4d77-8db0-52ddbedb8f4c"));
                waterbed.Add(new Guid("4b2e0714-7a20-4026-876a-c1aea4a17eb8"));
                waterbed.Add(new Guid("53cf076b-a50f-46d5-aa66-404354f94d71"));
                waterbed.Add(new Guid("8d11a2e6-5d4e-4ad8-887a-84f7335ffbfb"));
                waterbed.Add(new Guid("df97e305-246c-453b-9f6b-a255994329a7"));
                waterbed.Add(new Guid("151801c5-0c87-4dda-971f-1743bb84e69c"));
                return waterbed;
            }
        }

        /// <summary>
        /// DhBasisGuidLijst met de Ezie-ObjectIds van alle zwembaden.
        /// </summary>
        public static DhBasisGuidLijst Zwembad
        {
            // From here through DoucheMetBak, each list holds four ids of its own in the first,
            // second, third and sixth places. It shares only e844ed3a and df97e305 with the rest.
            get
            {
                DhBasisGuidLijst zwembad = new DhBasisGuidLijst(6);
                zwembad.Add(new Guid("d4550d97-dfb3-4e3d-ba9a-33e5e447e551"));
                zwembad.Add(new Guid("618b8cbe-bc60-492f-b254-6bc28f7fb04a"));
                zwembad.Add(new Guid("2e451558-9f86-44c6-b651-c1c8b023d9d7"));
                zwembad.Add(new Guid("e844ed3a-f575-4233-b7ec-37b21f0e9c60"));
                zwembad.Add(new Guid("df97e305-246c-453b-9f6b-a255994329a7"));
                zwembad.Add(new Guid("47ba1187-a746-4fe0-a719-d139e4baf13b"));
                return zwembad;
            }
        }

        /// <summary>
        /// DhBasisGuidLijst met de Ezie-ObjectIds van alle sauna's.
        /// </summary>
        public static DhBasisGuidLijst Sauna
        {
            // Follows the Zwembad pattern: four ids found in no other list, plus the common
            // e844ed3a and df97e305 pair.
            get
            {
                DhBasisGuidLijst sauna = new DhBasisGuidLijst(6);
                sauna.Add(new Guid("d0d1cf31-340b-4736-89f9-18f26ab8038c"));
                sauna.Add(new Guid("60fd7f18-994b-4f09-8195-981009ed1505"));
                sauna.Add(new Guid("f8adc99c-2659-4b0e-bccb-ba48ba2b8a4d"));
                sauna.Add(new Guid("e844ed3a-f575-4233-b7ec-37b21f0e9c60"));
                sauna.Add(new Guid("df97e305-246c-453b-9f6b-a255994329a7"));
                sauna.Add(new Guid("4e81f44c-f137-43f9-8767-e067b5c76a56"));
                return sauna;
            }
        }

        /// <summary>
        /// DhBasisGuidLijst met de Ezie-ObjectIds van alle zonnebanken.
        /// </summary>
        public static DhBasisGuidLijst Zonnebank
        {
            // Again four ids of its own; a lookup on its first, second, third or sixth id
            // identifies this list alone.
            get
            {
                DhBasisGuidLijst zonnebank = new DhBasisGuidLijst(6);
                zonnebank.Add(new Guid("0ec2361b-5183-490c-90d9-7d8205315d5b"));
                zonnebank.Add(new Guid("dacd8ccb-8b82-4073-b402-27292c7aef29"));
                zonnebank.Add(new Guid("0a6ecd36-0c9f-4914-b957-77724a934b61"));
                zonnebank.Add(new Guid("e844ed3a-f575-4233-b7ec-37b21f0e9c60"));
                zonnebank.Add(new Guid("df97e305-246c-453b-9f6b-a255994329a7"));
                zonnebank.Add(new Guid("f092bcfe-762f-4e5d-a127-498fb63fe935"));
                return zonnebank;
            }
        }

        /// <summary>
        /// DhBasisGuidLijst met de Ezie-ObjectIds van alle aquariums.
        /// </summary>
        public static DhBasisGuidLijst Aquarium
        {
            // Four ids specific to this list, with the shared pair in fourth and fifth place.
            get
            {
                DhBasisGuidLijst aquarium = new DhBasisGuidLijst(6);
                aquarium.Add(new Guid("479542dd-fb4a-417e-bd11-23f2f34fafad"));
                aquarium.Add(new Guid("45bcf421-a255-47d4-863c-3337e5b4f5f6"));
                aquarium.Add(new Guid("8c8f87bf-a821-4880-8a1c-7aa5a3c10416"));
                aquarium.Add(new Guid("e844ed3a-f575-4233-b7ec-37b21f0e9c60"));
                aquarium.Add(new Guid("df97e305-246c-453b-9f6b-a255994329a7"));
                aquarium.Add(new Guid("f8b5b41e-3017-4124-8f61-5ac2d00792cf"));
                return aquarium;
            }
        }

        /// <summary>
        /// DhBasisGuidLijst met de Ezie-ObjectIds van alle compressiekoelmachines.
        /// </summary>
        public static DhBasisGuidLijst Compressiekoelmachine
        {
            // Follows the same pattern. The local variable's spelling has no effect on the ids
            // returned.
            get
            {
                DhBasisGuidLijst compressieKoelmachine = new DhBasisGuidLijst(6);
                compressieKoelmachine.Add(new Guid("4c44d508-a6ac-4060-b064-c1930b73c1eb"));
                compressieKoelmachine.Add(new Guid("a5885a60-1a42-4d6d-be7e-c1787b101a5e"));
                compressieKoelmachine.Add(new Guid("6368c7b1-df2a-4f30-be37-fd9de4cb60cc"));
                compressieKoelmachine.Add(new Guid("e844ed3a-f575-4233-b7ec-37b21f0e9c60"));
                compressieKoelmachine.Add(new Guid("df97e305-246c-453b-9f6b-a255994329a7"));
                compressieKoelmachine.Add(new Guid("1aeacf6a-31eb-4607-96d8-7ec57cc911e5"));
                return compressieKoelmachine;
            }
        }

        /// <summary>
        /// DhBasisGuidLijst met de Ezie-ObjectIds van alle elektrische radiatoren.
        /// </summary>
        public static DhBasisGuidLijst ElektrischeRadiator
        {
            // Four own ids and the common pair; none of its ids is shared with
            // Compressiekoelmachine or OverigElektrisch.
            get
            {
                DhBasisGuidLijst elektrischeRadiator = new DhBasisGuidLijst(6);
                elektrischeRadiator.Add(new Guid("c8a9cfaa-2dc2-4ba7-af8c-43c6235d5106"));
                elektrischeRadiator.Add(new Guid("136dcf24-2e0c-437b-8a7e-c3c7d653bdab"));
                elektrischeRadiator.Add(new Guid("38323b31-9922-43d0-a620-7565a1331b3e"));
                elektrischeRadiator.Add(new Guid("e844ed3a-f575-4233-b7ec-37b21f0e9c60"));
                elektrischeRadiator.Add(new Guid("df97e305-246c-453b-9f6b-a255994329a7"));
                elektrischeRadiator.Add(new Guid("1bddeb30-b820-4360-a23f-3a7ac8a36fea"));
                return elektrischeRadiator;
            }
        }

        /// <summary>
        /// DhBasisGuidLijst met de Ezie-ObjectIds van alle overige elektrische toestellen.
        /// </summary>
        public static DhBasisGuidLijst OverigElektrisch
        {
            // Four ids found only here, plus e844ed3a and df97e305.
            get
            {
                DhBasisGuidLijst overigElektrisch = new DhBasisGuidLijst(6);
                overigElektrisch.Add(new Guid("0986d943-b162-4ff2-b7b9-2bc43ac11af5"));
                overigElektrisch.Add(new Guid("7119c1f3-9ec7-4f7a-97f3-679b2da07a67"));
                overigElektrisch.Add(new Guid("7ee52dbe-7d13-4270-99cb-57cfaef2b345"));
                overigElektrisch.Add(new Guid("e844ed3a-f575-4233-b7ec-37b21f0e9c60"));
                overigElektrisch.Add(new Guid("df97e305-246c-453b-9f6b-a255994329a7"));
                overigElektrisch.Add(new Guid("2bc20aab-5a15-40df-9a20-469d534b0a86"));
                return overigElektrisch;
            }
        }

        /// <summary>
        /// DhBasisGuidLijst met de Ezie-ObjectIds van alle plafondlampen.
        /// </summary>
        public static DhBasisGuidLijst Plafondlamp
        {
            // Same six-entry layout: unique first, second, third and sixth ids, and the shared
            // pair in between.
            get
            {
                DhBasisGuidLijst plafondlamp = new DhBasisGuidLijst(6);
                plafondlamp.Add(new Guid("ac52803a-64b2-4af8-8037-2508ce16e02f"));
                plafondlamp.Add(new Guid("5f05d9e3-4a12-4536-b598-21dd0f0770e0"));
                plafondlamp.Add(new Guid("b9411b7a-7488-4e94-93c9-ef21c436d58a"));
                plafondlamp.Add(new Guid("e844ed3a-f575-4233-b7ec-37b21f0e9c60"));
                plafondlamp.Add(new Guid("df97e305-246c-453b-9f6b-a255994329a7"));
                plafondlamp.Add(new Guid("eb025cbd-e2cc-4113-90b3-eb01fa0d0650"));
                return plafondlamp;
            }
        }

        /// <summary>
        /// DhBasisGuidLijst met de Ezie-ObjectIds van alle toiletcombinaties.
        /// </summary>
        public static DhBasisGuidLijst Toiletcombinatie
        {
            // Its own four ids occur in no bathroom-related list such as DoucheMetBak, Bad or
            // Badkuip.
            get
            {
                DhBasisGuidLijst toiletcombinatie = new DhBasisGuidLijst(6);
                toiletcombinatie.Add(new Guid("d50a8c18-f49d-4052-929d-da3a442a24ab"));
                toiletcombinatie.Add(new Guid("180e8c56-4337-4524-8f2e-e8f04bca08f0"));
                toiletcombinatie.Add(new Guid("e4dfaee8-1c26-47c7-b620-670520791984"));
                toiletcombinatie.Add(new Guid("e844ed3a-f575-4233-b7ec-37b21f0e9c60"));
                toiletcombinatie.Add(new Guid("df97e305-246c-453b-9f6b-a255994329a7"));
                toiletcombinatie.Add(new Guid("13dba029-5069-48e4-893d-59dd71a79964"));
                return toiletcombinatie;
            }
        }

        /// <summary>
        /// DhBasisGuidLijst met de Ezie-ObjectIds van alle douches met bak.
        /// </summary>
        public static DhBasisGuidLijst DoucheMetBak
        {
            // Shares no id with Douchebak despite the similar name; it follows the Zwembad pattern
            // with the common pair.
            get
            {
                DhBasisGuidLijst doucheMetBak = new DhBasisGuidLijst(6);
                doucheMetBak.Add(new Guid("a6e53989-9aeb-493c-8593-5d7e2090dd3d"));
                doucheMetBak.Add(new Guid("0a466b89-4240-4d48-b0a0-9ff72833c28c"));
                doucheMetBak.Add(new Guid("29566880-7514-4cab-8f09-2d8c7d5b21e4"));
                doucheMetBak.Add(new Guid("e844ed3a-f575-4233-b7ec-37b21f0e9c60"));
                doucheMetBak.Add(new Guid("df97e305-246c-453b-9f6b-a255994329a7"));
                doucheMetBak.Add(new Guid("5143419c-ace3-4279-b858-a468802dce0d"));
                return doucheMetBak;
            }
        }

        /// <summary>
        /// DhBasisGuidLijst met de Ezie-ObjectIds van alle douchebakken.
        /// </summary>
        public static DhBasisGuidLijst Douchebak
        {
            // Contains neither e844ed3a nor df97e305. Its second id, 7a442207, and fifth id,
            // 5dfede5e, are shared only with Badkuip.
            get
            {
                DhBasisGuidLijst douchebak = new DhBasisGuidLijst(6);
                douchebak.Add(new Guid("6a39129d-96a6-47fd-a910-b921690c60d3"));
                // 7a442207 appears only here and in Badkuip, in the same second place.
                douchebak.Add(new Guid("7a442207-622f-11d8-a9b4-0002b31cb022"));
                douchebak.Add(new Guid("6094e53f-8a3d-4860-b3e4-2c90fcdd8416"));
                douchebak.Add(new Guid("e9e28ba2-d57e-43db-88f3-8178c399aa96"));
                douchebak.Add(new Guid("5dfede5e-8079-47c3-9a6f-cca1aeec8c6e"));
                douchebak.Add(new Guid("f87a104b-3291-4186-978b-0e1a91113169"));
                return douchebak;
            }
        }

        /// <summary>
        /// DhBasisGuidLijst met de Ezie-ObjectIds van alle douchekoppen (luxe).
        /// </summary>
        public static DhBasisGuidLijst DouchekopLuxe
        {
            // The second id, 2feac1f6, is shared by all three Douchekop lists. Its first, third
            // and sixth ids are specific to this list.
            get
            {
                DhBasisGuidLijst douchekopLuxe = new DhBasisGuidLijst(6);
                douchekopLuxe.Add(new Guid("4a8ecc90-d079-46ff-8cea-a752da02e455"));
                douchekopLuxe.Add(new Guid("2feac1f6-4f97-465b-930a-f36f953585e5"));
                douchekopLuxe.Add(new Guid("5047cf3d-d507-4a01-877d-fd784bd808b4"));
                douchekopLuxe.Add(new Guid("e844ed3a-f575-4233-b7ec-37b21f0e9c60"));
                douchekopLuxe.Add(new Guid("df97e305-246c-453b-9f6b-a255994329a7"));
                douchekopLuxe.Add(new Guid("88546e2f-c583-4bfb-9306-0a0ca905161a"));
                return douchekopLuxe;
            }
        }

        /// <summary>
        /// DhBasisGuidLijst met de Ezie-ObjectIds van alle douchekoppen (standaard).
        /// </summary>
        public static DhBasisGuidLijst DouchekopStandaard
        {
            // The first five ids equal those of DouchekopWaterbesparend, so the two lists differ
            // only in the sixth.
            get
            {
                DhBasisGuidLijst douchekopStandaard = new DhBasisGuidLijst(6);
                douchekopStandaard.Add(new Guid("f1f6a7b2-039f-4862-b379-2812bc54738e"));
                douchekopStandaard.Add(new Guid("2feac1f6-4f97-465b-930a-f36f953585e5"));
                douchekopStandaard.Add(new Guid("b622b548-b353-4db0-8782-177f0495dd3b"));
                douchekopStandaard.Add(new Guid("e844ed3a-f575-4233-b7ec-37b21f0e9c60"));
                douchekopStandaard.Add(new Guid("df97e305-246c-453b-9f6b-a255994329a7"));
                douchekopStandaard.Add(new Guid("22ccb4f4-9b11-49ad-9404-c03ed5ed610f"));
                return douchekopStandaard;
            }
        }

        /// <summary>
        /// DhBasisGuidLijst met de Ezie-ObjectIds van alle douchekoppen (waterbesparend).
        /// </summary>
        public static DhBasisGuidLijst DouchekopWaterbesparend
        {
            // Only c5edbfbc sets this list apart from DouchekopStandaard. A lookup on any other of
            // its entries matches both.
            get
            {
                DhBasisGuidLijst douchekopWaterbesparend = new DhBasisGuidLijst(6);
                douchekopWaterbesparend.Add(new Guid("f1f6a7b2-039f-4862-b379-2812bc54738e"));
                douchekopWaterbesparend.Add(new Guid("2feac1f6-4f97-465b-930a-f36f953585e5"));
                douchekopWaterbesparend.Add(new Guid("b622b548-b353-4db0-8782-177f0495dd3b"));
                douchekopWaterbesparend.Add(new Guid("e844ed3a-f575-4233-b7ec-37b21f0e9c60"));
                douchekopWaterbesparend.Add(new Guid("df97e305-246c-453b-9f6b-a255994329a7"));
                douchekopWaterbesparend.Add(new Guid("c5edbfbc-dff5-4489-a67b-2836419a397c"));
                return douchekopWaterbesparend;
            }
        }

        /// <summary>
        /// DhBasisGuidLijst met de Ezie-ObjectIds van alle baden.
        /// </summary>
        public static DhBasisGuidLijst Bad
        {
            // Four ids of its own plus e844ed3a and df97e305; it shares nothing with Badkuip.
            get
            {
                DhBasisGuidLijst bad = new DhBasisGuidLijst(6);
                bad.Add(new Guid("6b802d19-1b61-4966-94fd-616d40324f3c"));
                bad.Add(new Guid("f5c0462b-71f6-4ae6-ad34-9d23ea7c703d"));
                bad.Add(new Guid("756228d8-7e6a-402e-97ca-ce0a6983d69b"));
                bad.Add(new Guid("e844ed3a-f575-4233-b7ec-37b21f0e9c60"));
                bad.Add(new Guid("df97e305-246c-453b-9f6b-a255994329a7"));
                bad.Add(new Guid("e715c6ca-3967-4528-8bc3-adeedb79bb22"));
                return bad;
            }
        }

        /// <summary>
        /// DhBasisGuidLijst met de Ezie-ObjectIds van alle badkuipen.
        /// </summary>
        public static DhBasisGuidLijst Badkuip
        {
            // Shares 7a442207 and 5dfede5e with Douchebak, and none of the common fourth-and-fifth
            // pair.
            get
            {
                DhBasisGuidLijst badkuip = new DhBasisGuidLijst(6);
                badkuip.Add(new Guid("c01ef737-26ce-40aa-89d4-46cbf6d116a4"));
                badkuip.Add(new Guid("7a442207-622f-11d8-a9b4-0002b31cb022"));
                badkuip.Add(new Guid("4cc0eb19-be92-4c4b-8f19-a3315d5eec2d"));
                badkuip.Add(new Guid("a9079d5f-41ed-4126-bfb4-413cc27c9485"));
                badkuip.Add(new Guid("5dfede5e-8079-47c3-9a6f-cca1aeec8c6e"));
                badkuip.Add(new Guid("e164a096-705c-4a6d-a871-0fa63fa9ae62"));
                return badkuip;
            }
        }

        /// <summary>
        /// DhBasisGuidLijst met de Ezie-ObjectIds van alle rekenconstructies.
        /// </summary>
        public static DhBasisGuidLijst Rekenconstructie
        {
            // Five ids, none shared with any other list of this class.
            get
            {
                // The argument 5 matches the five Add calls; this is the only five-entry list.
                DhBasisGuidLijst wRekenConstructie = new DhBasisGuidLijst(5);
                wRekenConstructie.Add(new Guid("b8b74b23-7a25-49b8-accb-45cdccec14c3"));
                wRekenConstructie.Add(new Guid("bdcc22dd-9ffd-4bec-b7c2-53384a63d8d8"));
                wRekenConstructie.Add(new Guid("2125d5e4-598e-455e-b859-a86555bdcc7a"));
                wRekenConstructie.Add(new Guid("a9f0e645-33c6-48fe-9d99-06df0c8915c2"));
                wRekenConstructie.Add(new Guid("e6d60065-9d8f-4c55-b0a9-590a83cb1395"));
                return wRekenConstructie;
            }
        }

        /// <summary>
        /// DhBasisGuidLijst met de Ezie-ObjectIds van alle kozijnen (opake en transparante gebiedsdelen).
        /// </summary>
        public static DhBasisGuidLijst Kozijn
        {
            // The fifth id, 34631c61, is shared with Vloer, Wand and Dak; the other five occur
            // nowhere else.
            get
            {
                DhBasisGuidLijst wKozijn = new DhBasisGuidLijst(6);
                wKozijn.Add(new Guid("336ae714-29eb-4770-81d0-0d71ba426345"));
                wKozijn.Add(new Guid("69611250-71f4-4944-af67-68b11412b05b"));
                wKozijn.Add(new Guid("267a4731-8ac9-487e-a612-0cf9d94988f4"));
                wKozijn.Add(new Guid("c5ccc252-8108-4960-bfbd-b2eb882c847e"));
                // 34631c61 is the fifth entry of Kozijn, Vloer, Wand and Dak. Changing it here
                // leaves the other three unchanged.
                wKozijn.Add(new Guid("34631c61-9d9e-471f-9f4e-f903e7a97fd4"));
                wKozijn.Add(new Guid("032d4338-418a-4b21-aeec-4a6af0fafc97"));
                return wKozijn;
            }
        }

        /// <summary>
        /// DhBasisGuidLijst met de Ezie-ObjectIds van alle beglazingen (transparant gebiedsdeel).
        /// </summary>
        public static DhBasisGuidLijst Glas
        {
            // Four own ids plus e844ed3a and df97e305, so unlike Kozijn it overlaps the appliance
            // lists.
            get
            {
                DhBasisGuidLijst wGlas = new DhBasisGuidLijst(6);
                wGlas.Add(new Guid("4ef043e7-b254-489a-b131-966658f91aac"));
                wGlas.Add(new Guid("9d5053ab-5b3b-449f-9f32-197d43e4c6e5"));
                wGlas.Add(new Guid("597bda09-3fcb-4505-84b5-109b6a145c85"));
                wGlas.Add(new Guid("e844ed3a-f575-4233-b7ec-37b21f0e9c60"));
                wGlas.Add(new Guid("df97e305-246c-453b-9f6b-a255994329a7"));
                wGlas.Add(new Guid("80e11b8a-656f-477e-b49b-83e7139f7601"));
                return wGlas;
            }
        }

        /// <summary>
        /// DhBasisGuidLijst met de Ezie-ObjectIds van alle koudebruggen (lijnvormige gebiedsdelen).
        /// </summary>
        public static DhBasisGuidLijst Koudebrug
        {
            // The second id, 0f3e46e4, is shared only with Perimeter. The fourth and fifth are the
            // common pair.
            get
            {
                DhBasisGuidLijst wKoudeBrug = new DhBasisGuidLijst(6);
                wKoudeBrug.Add(new Guid("3db90d11-6dce-4734-a4b6-786ea8b36a0b"));
                wKoudeBrug.Add(new Guid("0f3e46e4-7076-460d-8e43-8318fc748583"));
                wKoudeBrug.Add(new Guid("bb6f014d-a1c8-4b36-9294-b21a4b422a96"));
                wKoudeBrug.Add(new Guid("e844ed3a-f575-4233-b7ec-37b21f0e9c60"));
                wKoudeBrug.Add(new Guid("df97e305-246c-453b-9f6b-a255994329a7"));
                wKoudeBrug.Add(new Guid("48e4f336-c33c-4fb1-b4f7-2626f673974f"));
                return wKoudeBrug;
            }
        }

        /// <summary>
        /// DhBasisGuidLijst met de Ezie-ObjectIds van alle vloeren.
        /// </summary>
        public static DhBasisGuidLijst Vloer
        {
            // Shares its third, fourth and fifth ids with Wand and Dak; the first, second and
            // sixth are its own.
            get
            {
                DhBasisGuidLijst wVloer = new DhBasisGuidLijst(6);
                wVloer.Add(new Guid("ba20cb7a-f5c7-407d-a8c1-41936d5d852b"));
                wVloer.Add(new Guid("e19634db-32fb-444b-9f19-d3a62b05a4e3"));
                wVloer.Add(new Guid("f4f25bdf-77f8-44e0-a36c-4772e022a4c3"));
                // 31bf989d sits fourth in Vloer, Wand and Dak only, in place of the 8d11a2e6 or
                // e844ed3a found in other lists.
                wVloer.Add(new Guid("31bf989d-0763-496e-9041-797a90dfb768"));
                wVloer.Add(new Guid("34631c61-9d9e-471f-9f4e-f903e7a97fd4"));
                wVloer.Add(new Guid("f533d509-d633-41c1-af2c-0209c883b3d2"));
                return wVloer;
            }
        }

        /// <summary>
        /// DhBasisGuidLijst met de Ezie-ObjectIds van alle perimeters.
        /// </summary>
        public static DhBasisGuidLijst Perimeter
        {
            // Shares 0f3e46e4 with Koudebrug, and the common pair with the appliance lists.
            // 8dc6c5f0, a946ae7e and b3893a4e are its own.
            get
            {
                DhBasisGuidLijst wPerimeter = new DhBasisGuidLijst(6);
                wPerimeter.Add(new Guid("8dc6c5f0-b9ab-4d6d-85aa-c1e12d0c4a42"));
                wPerimeter.Add(new Guid("0f3e46e4-7076-460d-8e43-8318fc748583"));
                wPerimeter.Add(new Guid("a946ae7e-7a1b-4440-857e-eef5faaf63d1"));
                wPerimeter.Add(new Guid("e844ed3a-f575-4233-b7ec-37b21f0e9c60"));
                wPerimeter.Add(new Guid("df97e305-246c-453b-9f6b-a255994329a7"));
                wPerimeter.Add(new Guid("b3893a4e-3651-4feb-9c78-07beca874f7b"));
                return wPerimeter;
            }
        }

        /// <summary>
        /// DhBasisGuidLijst met de Ezie-ObjectIds van alle muren.
        /// </summary>
        public static DhBasisGuidLijst Wand
        {
            // Differs from Dak only in the first id, so a lookup on any of the other five matches
            // both.
            get
            {
                DhBasisGuidLijst wWand = new DhBasisGuidLijst(6);
                wWand.Add(new Guid("6640c836-64c8-404f-b0d3-abc18c6a9b77"));
                wWand.Add(new Guid("5d3db6f6-758c-4986-9348-95f788fb02c0"));
                wWand.Add(new Guid("f4f25bdf-77f8-44e0-a36c-4772e022a4c3"));
                wWand.Add(new Guid("31bf989d-0763-496e-9041-797a90dfb768"));
                wWand.Add(new Guid("34631c61-9d9e-471f-9f4e-f903e7a97fd4"));
                wWand.Add(new Guid("e5a9f0a3-9c86-4e09-b8a2-fb5a6f68e25f"));
                return wWand;
            }
        }

        /// <summary>
        /// DhBasisGuidLijst met de Ezie-ObjectIds van alle daken.
        /// </summary>
        public static DhBasisGuidLijst Dak
        {
            // Only 312a9e79 distinguishes this list from Wand.
            get
            {
                DhBasisGuidLijst wDak = new DhBasisGuidLijst(6);
                wDak.Add(new Guid("312a9e79-14fd-4c0d-a8aa-ab5258f26198"));
                wDak.Add(new Guid("5d3db6f6-758c-4986-9348-95f788fb02c0"));
                wDak.Add(new Guid("f4f25bdf-77f8-44e0-a36c-4772e022a4c3"));
                wDak.Add(new Guid("31bf989d-0763-496e-9041-797a90dfb768"));
                wDak.Add(new Guid("34631c61-9d9e-471f-9f4e-f903e7a97fd4"));
                wDak.Add(new Guid("e5a9f0a3-9c86-4e09-b8a2-fb5a6f68e25f"));
                return wDak;
            }
        }

        /// <summary>
        /// DhBasisGuidLijst met de Ezie-ObjectIds van de zones (cf. aktiviteit) van categorie "wonen".
        /// </summary>
        public static DhBasisGuidLijst AktiviteitWonen
        {
            // Three ids, none shared with another property.
            get
            {
                // The argument 3 matches the three Add calls; this is the smallest list in the
                // class.
                DhBasisGuidLijst wWonen = new DhBasisGuidLijst(3);
                wWonen.Add(new Guid("ea3d757b-d130-4ce5-87a1-8096bb5fc16e"));
                wWonen.Add(new Guid("617fc7ca-a7c1-4eaa-84e4-77d17b267466"));
                wWonen.Add(new Guid("211761ca-0b81-479c-92b4-0a9d72acc4de"));
                return wWonen;
            }
        }
    }
}
