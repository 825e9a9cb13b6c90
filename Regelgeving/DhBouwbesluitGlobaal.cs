/*
 * Maps building-regulation enum values to fixed lists of Guid ids, and maps pairs of a class and a
 * property type to single Guid ids. Every method is static and the class holds no state. Each call
 * builds a new list or value from Guid literals, from DeelObjectIds members or from Guid.Empty, so
 * calls can come in any order and one call never affects another. The compile-time enum type of
 * the argument picks the GeefObjectIds overload, and each overload is a switch with no default, so
 * an unmatched value gives an empty list. The list form of GeefItemId fills its result by calling
 * the single-id form once per property, so the two must be changed together.
 */
using System;
using System.Collections.Generic;

namespace Regelgeving
{
    /// <summary>
    /// Globale statische hulpmiddelen voor het Bouwbesluit.
    /// </summary>
    public static class DhBouwbesluitGlobaal
    {
        /// <summary>
        /// Controleer id's
        /// </summary>
        /// <param name="BType">Bouwbesluit berekening type</param>
        /// <returns>Lijst met id's</returns>
        public static LorsaLin.DhBasisGuidLijst GeefDeelObjectIds(DhBouwbesluitBerekeningType BType)
        {
            // A new list is built on every call, so a caller may change the result without
            // affecting later calls.
            LorsaLin.DhBasisGuidLijst returnIds = new LorsaLin.DhBasisGuidLijst();
            // A calculation type with no case here falls through and yields an empty list, not an
            // exception.
            switch (BType)
            {
                // Gebieden gives [Omgeving, GebouwType]. Brand, the six energy types,
                // Circulariteit, Daglicht, Geluid, Spui and Ventilatie give the same two ids in
                // the same order. From the result alone, a caller cannot tell which of these
                // calculation types was asked for.
                case DhBouwbesluitBerekeningType.Gebieden:
                    // Every case of this method that adds both ids adds Omgeving before
                    // GebouwType. A caller reading by index therefore finds Omgeving at 0 and
                    // GebouwType at 1. Swapping these two lines in one case would break that
                    // pattern for that case only.
                    returnIds.Add(DeelObjectIds.Omgeving);
                    returnIds.Add(DeelObjectIds.GebouwType);
                    break;
                // FunctieGemeen is the only calculation type that yields a single id. Callers
                // cannot assume every type gives at least two.
                case DhBouwbesluitBerekeningType.FunctieGemeen:
                    // The id is read from the DeelObjectIds member GemeenschappelijkeFunctie at
                    // call time, so the result follows that member's value. No code in this method
                    // ties it to the Gemeenschappelijke_functie list of GeefObjectIds, which is
                    // built from its own literals.
                    returnIds.Add(DeelObjectIds.GemeenschappelijkeFunctie);
                    break;
                // FunctieWoon returns two function ids and leaves out Omgeving and GebouwType,
                // unlike most other types.
                case DhBouwbesluitBerekeningType.FunctieWoon:
                    // For FunctieWoon the list is [Woonfunctie,
                    // Woonfunctie_gelegen_in_een_woongebouw], in that order. Both are
                    // DeelObjectIds members, not the literal ids that the matching usage-function
                    // cases of GeefObjectIds return further down.
                    returnIds.Add(DeelObjectIds.Woonfunctie);
                    returnIds.Add(DeelObjectIds.Woonfunctie_gelegen_in_een_woongebouw);
                    break;
                // Brand has its own case with the same two Add calls as Gebieden. Because it is
                // separate, its list can change on its own; merging the labels would give the same
                // result as now.
                case DhBouwbesluitBerekeningType.Brand:
                    returnIds.Add(DeelObjectIds.Omgeving);
                    returnIds.Add(DeelObjectIds.GebouwType);
                    break;
                // These six energy calculation types share one result. Give a type its own case
                // before changing its list, or all six change together.
                case DhBouwbesluitBerekeningType.EPG:
                case DhBouwbesluitBerekeningType.EPGBestaand:
                case DhBouwbesluitBerekeningType.EPA:
                // ISSO51 and NTA8800 reach the shared body through this stacked label list, as do
                // the other four labels. Adding a new energy type to the list is enough to give it
                // [Omgeving, GebouwType].
                case DhBouwbesluitBerekeningType.ISSO51:
                case DhBouwbesluitBerekeningType.NTA8800:
                case DhBouwbesluitBerekeningType.EBuddy:
                    // The shared body reads two DeelObjectIds members, so any change to the value
                    // of Omgeving or GebouwType also changes the result of every case here that
                    // adds them.
                    returnIds.Add(DeelObjectIds.Omgeving);
                    returnIds.Add(DeelObjectIds.GebouwType);
                    break;
                // Circulariteit, Daglicht, Geluid, Spui and Ventilatie each have their own case,
                // even though all five bodies are identical. Unlike the stacked energy labels
                // above, any one of them can be changed without affecting the rest.
                case DhBouwbesluitBerekeningType.Circulariteit:
                    returnIds.Add(DeelObjectIds.Omgeving);
                    returnIds.Add(DeelObjectIds.GebouwType);
                    break;
                case DhBouwbesluitBerekeningType.Daglicht:
                    returnIds.Add(DeelObjectIds.Omgeving);
                    returnIds.Add(DeelObjectIds.GebouwType);
                    break;
                case DhBouwbesluitBerekeningType.Geluid:
                    returnIds.Add(DeelObjectIds.Omgeving);
                    returnIds.Add(DeelObjectIds.GebouwType);
                    break;
                case DhBouwbesluitBerekeningType.Spui:
                    returnIds.Add(DeelObjectIds.Omgeving);
                    returnIds.Add(DeelObjectIds.GebouwType);
                    break;
                case DhBouwbesluitBerekeningType.Ventilatie:
                    returnIds.Add(DeelObjectIds.Omgeving);
                    returnIds.Add(DeelObjectIds.GebouwType);
                    break;
            }
            // No case throws and there is no default, so an empty list is the only sign that the
            // type was not matched. For a matched type the list holds one id (FunctieGemeen) or
            // two (every other case).
            return returnIds;
        }

        /// <summary>
        /// Controleer id's
        /// </summary>
        /// <param name="gebouwmodelFilter">Gebouwmodel filter</param>
        /// <returns>Lijst met id's</returns>
        public static LorsaLin.DhBasisGuidLijst GeefDeelObjectIds(string gebouwmodelFilter)
        {
            // The filter-specific id goes first, followed by the three ids that every filter gets.
            LorsaLin.DhBasisGuidLijst returnIds = new LorsaLin.DhBasisGuidLijst();

            // A null filter throws here, because ToLower is called before any check. The match
            // ignores case but is otherwise exact: "Gebouw" matches, while " gebouw" with a
            // leading space does not. ToLower uses the current culture.
            if (gebouwmodelFilter.ToLower() == "gebouw")
            {
                // For "gebouw" the final result is [GebouwType, Omgeving, Belemmering, Overstek]:
                // four entries, with the filter-specific id first.
                returnIds.Add(DeelObjectIds.GebouwType);
            }
            // The two checks are exclusive, so at most one filter-specific id is added. Any other
            // filter, including an empty string, gives only the three common ids.
            if (gebouwmodelFilter.ToLower() == "gebouwnieuw")
            {
                // For "gebouwnieuw" the final result is [GebouwKenmerkOudGebouw, Omgeving,
                // Belemmering, Overstek]. Each comparison is on the whole string, so "gebouwnieuw"
                // does not also pass the "gebouw" check above, and "gebouwnieuwbouw" passes
                // neither. ToLower runs again here on the original argument, which strings being
                // immutable leaves unchanged.
                returnIds.Add(DeelObjectIds.GebouwKenmerkOudGebouw);
            }
            // These three ids are added for every filter value. With an unmatched filter the
            // result is exactly [Omgeving, Belemmering, Overstek].
            returnIds.Add(DeelObjectIds.Omgeving);
            // Belemmering and Overstek here are DeelObjectIds members. They are not taken from the
            // literal lists that GeefObjectIds returns for the DhBouwbesluitSfeerFenomeen values
            // of the same names.
            returnIds.Add(DeelObjectIds.Belemmering);
            returnIds.Add(DeelObjectIds.Overstek);
            // For any non-null filter the list has three or four entries. The three shared ids
            // always sit at the end, so when a filter-specific id is present it is at index 0.
            return returnIds;
        }

        /// <summary>
        /// Bepaal objectid's op basis van gebruiksfunctietype.
        /// </summary>
        /// <param name="FType">Functie type</param>
        /// <returns>Lijst met id's.</returns>
        public static LorsaLin.DhBasisGuidLijst GeefObjectIds(DhBouwbesluitGebruiksfunctieType FType)
        {
            // Each usage function maps to five ids. In every case except
            // Gemeenschappelijke_functie, the second and fifth ids are the same across all
            // functions. Functions in one family, such as the Bijeenkomstfunctie variants, also
            // share the third id. Keep new cases in the same five-item order, because the lists
            // follow one fixed positional pattern.
            LorsaLin.DhBasisGuidLijst returnIds = new LorsaLin.DhBasisGuidLijst();
            // A function type with no case here yields an empty list.
            switch (FType)
            {
                // The plain Woonfunctie list has the same third id as the woongebouw variant, but
                // in the woongebouw variant it sits in second place instead. Do not reorder lists
                // on the assumption that they all share one layout.
                case DhBouwbesluitGebruiksfunctieType.Woonfunctie:
                    // Each new Guid(string) parses its literal on every call. A mistyped literal
                    // still compiles and throws FormatException only when its case runs, so a new
                    // case should be run once after it is written. In this method the first id of
                    // every case appears in no other case, so the first id alone tells the usage
                    // functions apart.
                    returnIds.Add(new Guid("7c20e41b-7216-47cf-bfd2-c7f44e1a3ff2"));
                    returnIds.Add(new Guid("3aa8e89e-43bf-47bc-a53a-218154c4ef95"));
                    returnIds.Add(new Guid("b337c589-eb24-49d5-baf9-e07e3bfae721"));
                    returnIds.Add(new Guid("7c79a7cf-646d-4ccd-b98c-985b4e1019d9"));
                    // bbe47dfc ends every list in this method. It also ends the Rookcompartiment,
                    // SanitairGebied, Verkeersgebied and Overig lists of the zone-group overload,
                    // so finding it in a list does not show which overload produced that list.
                    returnIds.Add(new Guid("bbe47dfc-de89-4c31-bc25-c6e9ffdf4d64"));
                    break;
                // Within the residential group this list is ordered differently. Here the shared
                // id 3aa8e89e is fourth, not second.
                case DhBouwbesluitGebruiksfunctieType.Woonfunctie_gelegen_in_een_woongebouw:
                    // Besides its own first id, this variant has a second id of its own, 2ff2dd45,
                    // in third place. Its fourth id is therefore not unique, unlike the fourth id
                    // of every other residential variant.
                    returnIds.Add(new Guid("56a23acc-4222-4c96-9aad-2644320d11e9"));
                    returnIds.Add(new Guid("b337c589-eb24-49d5-baf9-e07e3bfae721"));
                    returnIds.Add(new Guid("2ff2dd45-e928-49d8-b746-f5844add60b3"));
                    returnIds.Add(new Guid("3aa8e89e-43bf-47bc-a53a-218154c4ef95"));
                    returnIds.Add(new Guid("bbe47dfc-de89-4c31-bc25-c6e9ffdf4d64"));
                    break;
                // The residential variants from here to Woonfunctie_voor_studenten follow the
                // plain Woonfunctie layout exactly. Each has its own ids in first and fourth
                // place, with 3aa8e89e second, b337c589 third and bbe47dfc fifth, so a new
                // residential variant can follow the same layout.
                case DhBouwbesluitGebruiksfunctieType.Woonfunctie_van_een_woonwagen:
                    returnIds.Add(new Guid("ea45ef5e-875c-405d-8e3d-718702e95486"));
                    returnIds.Add(new Guid("3aa8e89e-43bf-47bc-a53a-218154c4ef95"));
                    returnIds.Add(new Guid("b337c589-eb24-49d5-baf9-e07e3bfae721"));
                    returnIds.Add(new Guid("3ee35ad6-2d04-41ca-9570-baaa2efff45d"));
                    returnIds.Add(new Guid("bbe47dfc-de89-4c31-bc25-c6e9ffdf4d64"));
                    break;
                case DhBouwbesluitGebruiksfunctieType.Woonfunctie_voor_zorg:
                    returnIds.Add(new Guid("de39ad41-93fc-4650-bb64-000f2f59eabd"));
                    returnIds.Add(new Guid("3aa8e89e-43bf-47bc-a53a-218154c4ef95"));
                    returnIds.Add(new Guid("b337c589-eb24-49d5-baf9-e07e3bfae721"));
                    returnIds.Add(new Guid("5e4fe9b7-5ee7-4e56-add4-111ff46bec71"));
                    returnIds.Add(new Guid("bbe47dfc-de89-4c31-bc25-c6e9ffdf4d64"));
                    break;
                case DhBouwbesluitGebruiksfunctieType.Woonfunctie_voor_kamergewijze_verhuur:
                    returnIds.Add(new Guid("51f2678a-c707-486f-a698-590a7d45125f"));
                    returnIds.Add(new Guid("3aa8e89e-43bf-47bc-a53a-218154c4ef95"));
                    returnIds.Add(new Guid("b337c589-eb24-49d5-baf9-e07e3bfae721"));
                    returnIds.Add(new Guid("9b9516dd-e9ab-45c2-8bfb-af4e5ee28436"));
                    returnIds.Add(new Guid("bbe47dfc-de89-4c31-bc25-c6e9ffdf4d64"));
                    break;
                case DhBouwbesluitGebruiksfunctieType.Woonfunctie_voor_particulier_eigendom:
                    returnIds.Add(new Guid("ffb1010a-33a7-4680-90a0-2b0d6dc2ff17"));
                    returnIds.Add(new Guid("3aa8e89e-43bf-47bc-a53a-218154c4ef95"));
                    returnIds.Add(new Guid("b337c589-eb24-49d5-baf9-e07e3bfae721"));
                    returnIds.Add(new Guid("e6240c6c-db9a-401a-be97-737a5b6885ee"));
                    returnIds.Add(new Guid("bbe47dfc-de89-4c31-bc25-c6e9ffdf4d64"));
                    break;
                case DhBouwbesluitGebruiksfunctieType.Woonfunctie_voor_studenten:
                    returnIds.Add(new Guid("5bce1967-e5eb-4a2e-9077-3120e327d064"));
                    returnIds.Add(new Guid("3aa8e89e-43bf-47bc-a53a-218154c4ef95"));
                    returnIds.Add(new Guid("b337c589-eb24-49d5-baf9-e07e3bfae721"));
                    returnIds.Add(new Guid("adf25a4e-a401-4a33-9e14-56aeb2ced173"));
                    returnIds.Add(new Guid("bbe47dfc-de89-4c31-bc25-c6e9ffdf4d64"));
                    break;
                // Between any two Bijeenkomstfunctie cases only positions 1 and 4 change. For
                // example, Bijeenkomstfunctie_voor_kinderopvang differs from plain
                // Bijeenkomstfunctie by 36ad6670 first and 7624dff2 fourth, while 3747a56a stays
                // third.
                case DhBouwbesluitGebruiksfunctieType.Bijeenkomstfunctie:
                    returnIds.Add(new Guid("7caa4423-014c-4fa6-90c3-9e50d3fb694c"));
                    returnIds.Add(new Guid("3aa8e89e-43bf-47bc-a53a-218154c4ef95"));
                    returnIds.Add(new Guid("3747a56a-59e9-4878-ae80-9696a0a0e7a0"));
                    returnIds.Add(new Guid("405ece0c-8c69-4178-991b-edc93175266a"));
                    returnIds.Add(new Guid("bbe47dfc-de89-4c31-bc25-c6e9ffdf4d64"));
                    break;
                case DhBouwbesluitGebruiksfunctieType.Bijeenkomstfunctie_voor_alcohol_gebruik:
                    returnIds.Add(new Guid("a297c471-d1f2-40d1-a006-a9fe643f66ce"));
                    returnIds.Add(new Guid("3aa8e89e-43bf-47bc-a53a-218154c4ef95"));
                    returnIds.Add(new Guid("3747a56a-59e9-4878-ae80-9696a0a0e7a0"));
                    returnIds.Add(new Guid("f0c24cd2-8143-4671-b5b7-719e1eabd56e"));
                    returnIds.Add(new Guid("bbe47dfc-de89-4c31-bc25-c6e9ffdf4d64"));
                    break;
                case DhBouwbesluitGebruiksfunctieType.Bijeenkomstfunctie_voor_het_aanschouwen_van_sport:
                    returnIds.Add(new Guid("8e40217c-96e9-4bf1-936b-4d17310145c8"));
                    returnIds.Add(new Guid("3aa8e89e-43bf-47bc-a53a-218154c4ef95"));
                    returnIds.Add(new Guid("3747a56a-59e9-4878-ae80-9696a0a0e7a0"));
                    returnIds.Add(new Guid("d26f2066-6755-4730-bdfb-142a38a4b853"));
                    returnIds.Add(new Guid("bbe47dfc-de89-4c31-bc25-c6e9ffdf4d64"));
                    break;
                case DhBouwbesluitGebruiksfunctieType.Bijeenkomstfunctie_voor_kinderopvang:
                    returnIds.Add(new Guid("36ad6670-b7fc-4b6a-8d66-088ec9c6901a"));
                    returnIds.Add(new Guid("3aa8e89e-43bf-47bc-a53a-218154c4ef95"));
                    returnIds.Add(new Guid("3747a56a-59e9-4878-ae80-9696a0a0e7a0"));
                    returnIds.Add(new Guid("7624dff2-71fd-41b0-9444-ae224184b951"));
                    returnIds.Add(new Guid("bbe47dfc-de89-4c31-bc25-c6e9ffdf4d64"));
                    break;
                case DhBouwbesluitGebruiksfunctieType.Bijeenkomstfunctie_voor_kinderopvang_tot_4_jaar:
                    returnIds.Add(new Guid("a696fcab-bd0c-4005-8844-f1a98410ae5f"));
                    returnIds.Add(new Guid("3aa8e89e-43bf-47bc-a53a-218154c4ef95"));
                    returnIds.Add(new Guid("3747a56a-59e9-4878-ae80-9696a0a0e7a0"));
                    returnIds.Add(new Guid("9ffdad96-8aae-4ee6-a8ea-364a8a5ecfca"));
                    returnIds.Add(new Guid("bbe47dfc-de89-4c31-bc25-c6e9ffdf4d64"));
                    break;
                case DhBouwbesluitGebruiksfunctieType.Bijeenkomstfunctie_voor_kinderopvang_met_bedgebied:
                    returnIds.Add(new Guid("88101d34-1bb0-4877-a779-868359f49ca5"));
                    returnIds.Add(new Guid("3aa8e89e-43bf-47bc-a53a-218154c4ef95"));
                    returnIds.Add(new Guid("3747a56a-59e9-4878-ae80-9696a0a0e7a0"));
                    returnIds.Add(new Guid("02830c04-f6b9-459a-a12c-56a7c72e93cb"));
                    returnIds.Add(new Guid("bbe47dfc-de89-4c31-bc25-c6e9ffdf4d64"));
                    break;
                case DhBouwbesluitGebruiksfunctieType.Bijeenkomstfunctie_voor_kinderopvang_tot_4_jaar_met_bedgebied:
                    returnIds.Add(new Guid("3d69b3d9-0aea-45ac-bd04-4ca8d792340d"));
                    returnIds.Add(new Guid("3aa8e89e-43bf-47bc-a53a-218154c4ef95"));
                    returnIds.Add(new Guid("3747a56a-59e9-4878-ae80-9696a0a0e7a0"));
                    returnIds.Add(new Guid("060b5bc1-35b0-4e4b-b2da-d78ae5da22b9"));
                    returnIds.Add(new Guid("bbe47dfc-de89-4c31-bc25-c6e9ffdf4d64"));
                    break;
                // Celfunctie and Celfunctie_gelegen_in_cellengebouw form one family with third id
                // fe7202af, and no other usage function uses that id.
                case DhBouwbesluitGebruiksfunctieType.Celfunctie:
                    returnIds.Add(new Guid("f781de85-1e82-43c5-b6c7-dc0542c4fc97"));
                    returnIds.Add(new Guid("3aa8e89e-43bf-47bc-a53a-218154c4ef95"));
                    returnIds.Add(new Guid("fe7202af-5fc1-49be-b1d5-430ad9acfc67"));
                    returnIds.Add(new Guid("84af194b-d9b4-4c64-93be-28d02f9e12c3"));
                    returnIds.Add(new Guid("bbe47dfc-de89-4c31-bc25-c6e9ffdf4d64"));
                    break;
                case DhBouwbesluitGebruiksfunctieType.Celfunctie_gelegen_in_cellengebouw:
                    returnIds.Add(new Guid("224141ec-60ef-4de0-b19f-a26bc43fd693"));
                    returnIds.Add(new Guid("3aa8e89e-43bf-47bc-a53a-218154c4ef95"));
                    returnIds.Add(new Guid("fe7202af-5fc1-49be-b1d5-430ad9acfc67"));
                    returnIds.Add(new Guid("abb8c20a-1ccc-4888-ae53-77f92954e93e"));
                    returnIds.Add(new Guid("bbe47dfc-de89-4c31-bc25-c6e9ffdf4d64"));
                    break;
                // The two Gezondheidszorgfunctie cases share third id 9280d11f. The bedgebied
                // variant changes only the first and fourth ids.
                case DhBouwbesluitGebruiksfunctieType.Gezondheidszorgfunctie:
                    returnIds.Add(new Guid("ceeb5d7d-34b8-4914-813d-5d3e1db9f4b9"));
                    returnIds.Add(new Guid("3aa8e89e-43bf-47bc-a53a-218154c4ef95"));
                    returnIds.Add(new Guid("9280d11f-6992-42bc-9747-3bb881b7f657"));
                    returnIds.Add(new Guid("6ce5cc8a-2f06-4279-98f2-800cd81aa652"));
                    returnIds.Add(new Guid("bbe47dfc-de89-4c31-bc25-c6e9ffdf4d64"));
                    break;
                case DhBouwbesluitGebruiksfunctieType.Gezondheidszorgfunctie_met_bedgebied:
                    returnIds.Add(new Guid("59e8c532-55d3-4968-a3c5-eb9ac574574c"));
                    returnIds.Add(new Guid("3aa8e89e-43bf-47bc-a53a-218154c4ef95"));
                    returnIds.Add(new Guid("9280d11f-6992-42bc-9747-3bb881b7f657"));
                    returnIds.Add(new Guid("053c796b-c092-468d-b9b2-246d29500bac"));
                    returnIds.Add(new Guid("bbe47dfc-de89-4c31-bc25-c6e9ffdf4d64"));
                    break;
                // The three industry cases share third id 895e9e59. This includes
                // Lichte_industriefunctie_voor_bedrijfsmatig_houden_van_dieren, whose name does
                // not begin with Industriefunctie, so the grouping by id does not follow the enum
                // names.
                case DhBouwbesluitGebruiksfunctieType.Industriefunctie:
                    returnIds.Add(new Guid("055b81d9-904b-4103-afd4-065b884d0743"));
                    returnIds.Add(new Guid("3aa8e89e-43bf-47bc-a53a-218154c4ef95"));
                    returnIds.Add(new Guid("895e9e59-4f86-412e-99a0-5ee022178fdf"));
                    returnIds.Add(new Guid("5a266878-dbba-4ea1-ac8a-699a99b16e97"));
                    returnIds.Add(new Guid("bbe47dfc-de89-4c31-bc25-c6e9ffdf4d64"));
                    break;
                case DhBouwbesluitGebruiksfunctieType.Industriefunctie_lichte_industrie:
                    returnIds.Add(new Guid("efbd2795-43c9-4646-997e-523479662d23"));
                    returnIds.Add(new Guid("3aa8e89e-43bf-47bc-a53a-218154c4ef95"));
                    returnIds.Add(new Guid("895e9e59-4f86-412e-99a0-5ee022178fdf"));
                    returnIds.Add(new Guid("913a3b33-7f01-480a-b593-24132a05df3a"));
                    returnIds.Add(new Guid("bbe47dfc-de89-4c31-bc25-c6e9ffdf4d64"));
                    break;
                case DhBouwbesluitGebruiksfunctieType.Lichte_industriefunctie_voor_bedrijfsmatig_houden_van_dieren:
                    returnIds.Add(new Guid("6c21d7c1-706e-4d19-8461-d5812396fd17"));
                    returnIds.Add(new Guid("3aa8e89e-43bf-47bc-a53a-218154c4ef95"));
                    returnIds.Add(new Guid("895e9e59-4f86-412e-99a0-5ee022178fdf"));
                    returnIds.Add(new Guid("cc31933b-b848-4700-9795-c35048bfc1d3"));
                    returnIds.Add(new Guid("bbe47dfc-de89-4c31-bc25-c6e9ffdf4d64"));
                    break;
                // Kantoorfunctie has no variants here, so its third id e6cd0068 appears only in
                // this case.
                case DhBouwbesluitGebruiksfunctieType.Kantoorfunctie:
                    returnIds.Add(new Guid("31ab4094-34dc-47f8-a45e-c0f4c90ab952"));
                    returnIds.Add(new Guid("3aa8e89e-43bf-47bc-a53a-218154c4ef95"));
                    returnIds.Add(new Guid("e6cd0068-f73f-4a22-8042-779dccb9c367"));
                    returnIds.Add(new Guid("bc1eec76-b6af-422c-84b0-b9e1259c051b"));
                    returnIds.Add(new Guid("bbe47dfc-de89-4c31-bc25-c6e9ffdf4d64"));
                    break;
                // The two Logiesfunctie cases share third id 1ff47c90. The logiesgebouw variant
                // changes only the first and fourth ids.
                case DhBouwbesluitGebruiksfunctieType.Logiesfunctie:
                    returnIds.Add(new Guid("ad7868b3-f044-448c-8ed3-14d44f86481b"));
                    returnIds.Add(new Guid("3aa8e89e-43bf-47bc-a53a-218154c4ef95"));
                    returnIds.Add(new Guid("1ff47c90-0ec9-4235-8aaa-e76a51528fea"));
                    returnIds.Add(new Guid("128e9dde-d998-4091-8945-83319170b4d5"));
                    returnIds.Add(new Guid("bbe47dfc-de89-4c31-bc25-c6e9ffdf4d64"));
                    break;
                case DhBouwbesluitGebruiksfunctieType.Logiesfunctie_gelegen_in_logiesgebouw:
                    returnIds.Add(new Guid("cfe13062-5bae-41cc-b33c-531d9d64ff3b"));
                    returnIds.Add(new Guid("3aa8e89e-43bf-47bc-a53a-218154c4ef95"));
                    returnIds.Add(new Guid("1ff47c90-0ec9-4235-8aaa-e76a51528fea"));
                    returnIds.Add(new Guid("bf569721-6292-4334-923b-12c1e8014da8"));
                    returnIds.Add(new Guid("bbe47dfc-de89-4c31-bc25-c6e9ffdf4d64"));
                    break;
                // The two Onderwijsfunctie cases share third id a56d50b4. The basisonderwijs
                // variant changes only the first and fourth ids.
                case DhBouwbesluitGebruiksfunctieType.Onderwijsfunctie:
                    returnIds.Add(new Guid("e40de698-cf69-46a3-b978-0ae433e3ee54"));
                    returnIds.Add(new Guid("3aa8e89e-43bf-47bc-a53a-218154c4ef95"));
                    returnIds.Add(new Guid("a56d50b4-d7c6-4fea-83a2-1e0702b13cdc"));
                    returnIds.Add(new Guid("6c796c24-690e-433c-908a-cd3283ed766d"));
                    returnIds.Add(new Guid("bbe47dfc-de89-4c31-bc25-c6e9ffdf4d64"));
                    break;
                case DhBouwbesluitGebruiksfunctieType.Onderwijsfunctie_voor_het_basisonderwijs:
                    returnIds.Add(new Guid("bfa48d7d-0454-4f4c-b853-fb955798413a"));
                    returnIds.Add(new Guid("3aa8e89e-43bf-47bc-a53a-218154c4ef95"));
                    returnIds.Add(new Guid("a56d50b4-d7c6-4fea-83a2-1e0702b13cdc"));
                    returnIds.Add(new Guid("712efe2b-7abb-4f90-9862-9888076a50bc"));
                    returnIds.Add(new Guid("bbe47dfc-de89-4c31-bc25-c6e9ffdf4d64"));
                    break;
                // The two Sportfunctie cases share third id 48e91ba3. Sportfunctie_matig_verwarmd
                // changes only the first and fourth ids.
                case DhBouwbesluitGebruiksfunctieType.Sportfunctie:
                    returnIds.Add(new Guid("e700a52e-0b6d-459c-b904-77a4d85a6f83"));
                    returnIds.Add(new Guid("3aa8e89e-43bf-47bc-a53a-218154c4ef95"));
                    returnIds.Add(new Guid("48e91ba3-19f9-4fa6-9d0d-c87f34dc648c"));
                    returnIds.Add(new Guid("7d6d9e81-66bc-41ad-9d0a-daa42018e326"));
                    returnIds.Add(new Guid("bbe47dfc-de89-4c31-bc25-c6e9ffdf4d64"));
                    break;
                case DhBouwbesluitGebruiksfunctieType.Sportfunctie_matig_verwarmd:
                    returnIds.Add(new Guid("1183a393-c0da-4f0b-9342-bcb24c23eabf"));
                    returnIds.Add(new Guid("3aa8e89e-43bf-47bc-a53a-218154c4ef95"));
                    returnIds.Add(new Guid("48e91ba3-19f9-4fa6-9d0d-c87f34dc648c"));
                    returnIds.Add(new Guid("4da4f412-eef0-4c10-b6e1-a476a1aeb5fb"));
                    returnIds.Add(new Guid("bbe47dfc-de89-4c31-bc25-c6e9ffdf4d64"));
                    break;
                // Like Kantoorfunctie, Winkelfunctie stands alone, and no other case uses its
                // third id 5f8cab0a.
                case DhBouwbesluitGebruiksfunctieType.Winkelfunctie:
                    returnIds.Add(new Guid("edc6bdd7-17cb-43fd-b1e3-528526c6bbb6"));
                    returnIds.Add(new Guid("3aa8e89e-43bf-47bc-a53a-218154c4ef95"));
                    returnIds.Add(new Guid("5f8cab0a-062e-4fb2-86ef-790dc7491dd6"));
                    returnIds.Add(new Guid("ce733216-3233-4660-916a-46552020e734"));
                    returnIds.Add(new Guid("bbe47dfc-de89-4c31-bc25-c6e9ffdf4d64"));
                    break;
                // The three Overige_gebruiksfunctie cases share third id 349b789c. Each changes
                // only its first and fourth ids.
                case DhBouwbesluitGebruiksfunctieType.Overige_gebruiksfunctie:
                    returnIds.Add(new Guid("b83cb480-d6e3-4775-93f5-013a6f0a5bf6"));
                    returnIds.Add(new Guid("3aa8e89e-43bf-47bc-a53a-218154c4ef95"));
                    returnIds.Add(new Guid("349b789c-80dc-45bd-9667-84fc07ac3337"));
                    returnIds.Add(new Guid("bd0025fa-3d9b-4921-a560-dc6580ad9483"));
                    returnIds.Add(new Guid("bbe47dfc-de89-4c31-bc25-c6e9ffdf4d64"));
                    break;
                case DhBouwbesluitGebruiksfunctieType.Overige_gebruiksfunctie_voor_het_personenvervoer:
                    returnIds.Add(new Guid("55e489a2-d217-41ee-9b4a-550aa8f4959e"));
                    returnIds.Add(new Guid("3aa8e89e-43bf-47bc-a53a-218154c4ef95"));
                    returnIds.Add(new Guid("349b789c-80dc-45bd-9667-84fc07ac3337"));
                    returnIds.Add(new Guid("a8e7d4dd-0c5e-4bc1-9759-638c0538b4a4"));
                    returnIds.Add(new Guid("bbe47dfc-de89-4c31-bc25-c6e9ffdf4d64"));
                    break;
                case DhBouwbesluitGebruiksfunctieType.Overige_gebruiksfunctie_voor_het_stallen_van_motorvoertuigen:
                    returnIds.Add(new Guid("1a894225-1676-46f5-a192-826b2165b190"));
                    returnIds.Add(new Guid("3aa8e89e-43bf-47bc-a53a-218154c4ef95"));
                    returnIds.Add(new Guid("349b789c-80dc-45bd-9667-84fc07ac3337"));
                    returnIds.Add(new Guid("b77d9476-02b4-471d-bc48-452cb64ef9d7"));
                    returnIds.Add(new Guid("bbe47dfc-de89-4c31-bc25-c6e9ffdf4d64"));
                    break;
                // The two Bouwwerk_geen_gebouw_zijnde cases share third id 7391d19f. The tunnel
                // variant changes only the first and fourth ids.
                case DhBouwbesluitGebruiksfunctieType.Bouwwerk_geen_gebouw_zijnde:
                    returnIds.Add(new Guid("65036e00-61af-45b0-b280-2e84b6a5a105"));
                    returnIds.Add(new Guid("3aa8e89e-43bf-47bc-a53a-218154c4ef95"));
                    returnIds.Add(new Guid("7391d19f-e2b6-4d8b-a597-a6b8e67eb659"));
                    returnIds.Add(new Guid("d41f1a11-fad4-45c8-bbd4-26dd86083cce"));
                    returnIds.Add(new Guid("bbe47dfc-de89-4c31-bc25-c6e9ffdf4d64"));
                    break;
                case DhBouwbesluitGebruiksfunctieType.Bouwwerk_geen_gebouw_zijnde_tunnel_of_tunnelvormig_bouwwerk_voor_verkeer:
                    returnIds.Add(new Guid("f3b31d91-baa7-40a6-ab67-46e08c112744"));
                    returnIds.Add(new Guid("3aa8e89e-43bf-47bc-a53a-218154c4ef95"));
                    returnIds.Add(new Guid("7391d19f-e2b6-4d8b-a597-a6b8e67eb659"));
                    returnIds.Add(new Guid("b8d7e772-f885-4c38-aaa3-e32b8aae74fa"));
                    returnIds.Add(new Guid("bbe47dfc-de89-4c31-bc25-c6e9ffdf4d64"));
                    break;
                // This is the only usage function whose second id is not the shared 3aa8e89e id.
                // Its second id is the one that also appears in several zone-group lists.
                case DhBouwbesluitGebruiksfunctieType.Gemeenschappelijke_functie:
                    // Its third id 62eb21ae and fourth id a595e076 appear in no other
                    // usage-function list, so this case forms a family of its own.
                    returnIds.Add(new Guid("f0e45cfc-07f1-47a2-ab54-d85f28d6f50f"));
                    returnIds.Add(new Guid("bcf227ae-8307-4697-bd39-1709a5637ab0"));
                    returnIds.Add(new Guid("62eb21ae-3260-437c-82dc-6d741575c22e"));
                    returnIds.Add(new Guid("a595e076-8572-4e5e-a73f-13bb667282f8"));
                    returnIds.Add(new Guid("bbe47dfc-de89-4c31-bc25-c6e9ffdf4d64"));
                    break;
            }

            // Every matched function type gives exactly five entries. An unmatched one gives Count
            // 0 and no exception.
            return returnIds;
        }

        /// <summary>
        /// Bepaal objectid's op basis van ruimtegroep type.
        /// </summary>
        /// <param name="RGType">Ruimtegroep</param>
        /// <returns>Lijst met Id's</returns>
        public static LorsaLin.DhBasisGuidLijst GeefObjectIds(DhBouwbesluitRuimtegroepType RGType)
        {
            // Each zone group maps to five ids. The section banners below group the cases only and
            // have no effect on the switch.
            LorsaLin.DhBasisGuidLijst returnIds = new LorsaLin.DhBasisGuidLijst();

            // A zone group with no case here yields an empty list.
            switch (RGType)
            {
                ///////////////////
                // Bouwbesluit brandveiligheid
                ///////////////////
                case DhBouwbesluitRuimtegroepType.Brandcompartiment:
                    // Brandcompartiment and Subbrandcompartiment share only bcf227ae, in fourth
                    // place. Brandcompartiment's fifth id, 1cc38d21, is also the fifth id of
                    // BeschermdSubbrandcompartiment further down.
                    returnIds.Add(new Guid("add2758f-ab89-4789-907f-bf674a20d8df"));
                    returnIds.Add(new Guid("de073e6d-5ba1-4fe7-831a-c9f1d13c2273"));
                    returnIds.Add(new Guid("1f50192c-6da4-4862-ad74-d08e18f6fd8c"));
                    returnIds.Add(new Guid("bcf227ae-8307-4697-bd39-1709a5637ab0"));
                    returnIds.Add(new Guid("1cc38d21-d15e-4b96-80fc-2605b112ef22"));
                    break;
                case DhBouwbesluitRuimtegroepType.Subbrandcompartiment:
                    // Apart from bcf227ae, Subbrandcompartiment's ids appear in no other case of
                    // this method, BeschermdSubbrandcompartiment included.
                    returnIds.Add(new Guid("9644ad1a-c468-4ad4-860d-c88d5e5602ab"));
                    returnIds.Add(new Guid("bddef459-e2f3-459c-94a0-55c73d796259"));
                    returnIds.Add(new Guid("068ec147-3e25-4b49-af02-288e665ba575"));
                    returnIds.Add(new Guid("bcf227ae-8307-4697-bd39-1709a5637ab0"));
                    returnIds.Add(new Guid("9f755247-f619-40cc-a0ee-667963883ac3"));
                    break;
                case DhBouwbesluitRuimtegroepType.Rookcompartiment:
                    // Unlike the two compartments above, Rookcompartiment has no bcf227ae. It ends
                    // with bbe47dfc, the id that ends every usage-function list, and its other
                    // four ids are its own.
                    returnIds.Add(new Guid("27f83968-4a56-4867-9188-840a0f6b4690"));
                    returnIds.Add(new Guid("b5491d15-a5ac-4ef8-9401-d1dc4cbb24de"));
                    returnIds.Add(new Guid("a9cbeb4c-e326-447b-bec3-850a6297ba1d"));
                    returnIds.Add(new Guid("47c77d0d-3a71-49b9-a947-0de9f0d7e4b8"));
                    returnIds.Add(new Guid("bbe47dfc-de89-4c31-bc25-c6e9ffdf4d64"));
                    break;

                ///////////////////
                // Algemeen
                ///////////////////
                case DhBouwbesluitRuimtegroepType.Klimatiseringszone:
                    // Klimatiseringszone's own id is 05d3063e, in third place. A test on f7063048,
                    // b0571713, bcf227ae or 5f1435fa matches Rekenzone and Verlichtingszone as
                    // well.
                    returnIds.Add(new Guid("f7063048-8ab1-404e-953f-8484db463707"));
                    returnIds.Add(new Guid("b0571713-4a3b-4580-ba13-51193e68a2e6"));
                    returnIds.Add(new Guid("05d3063e-f2d7-499f-a0d9-fff7f1744b13"));
                    returnIds.Add(new Guid("bcf227ae-8307-4697-bd39-1709a5637ab0"));
                    returnIds.Add(new Guid("5f1435fa-6049-43b0-b00e-26989327a195"));
                    break;
                // Klimatiseringszone, Rekenzone and Verlichtingszone differ only in their third
                // id. The other four ids are shared.
                case DhBouwbesluitRuimtegroepType.Rekenzone:
                    returnIds.Add(new Guid("f7063048-8ab1-404e-953f-8484db463707"));
                    returnIds.Add(new Guid("b0571713-4a3b-4580-ba13-51193e68a2e6"));
                    returnIds.Add(new Guid("9bd60607-ec31-4d28-81b3-e18f2b88e3aa"));
                    returnIds.Add(new Guid("bcf227ae-8307-4697-bd39-1709a5637ab0"));
                    returnIds.Add(new Guid("5f1435fa-6049-43b0-b00e-26989327a195"));
                    break;
                case DhBouwbesluitRuimtegroepType.Verlichtingszone:
                    returnIds.Add(new Guid("f7063048-8ab1-404e-953f-8484db463707"));
                    returnIds.Add(new Guid("b0571713-4a3b-4580-ba13-51193e68a2e6"));
                    returnIds.Add(new Guid("91256a26-7931-4a9b-b4e8-1d1faafa4f86"));
                    returnIds.Add(new Guid("bcf227ae-8307-4697-bd39-1709a5637ab0"));
                    returnIds.Add(new Guid("5f1435fa-6049-43b0-b00e-26989327a195"));
                    break;
                // Verblijfsgebied, Restgebied and Functiegebied share their second, third and
                // fifth ids and differ in their first and fourth.
                case DhBouwbesluitRuimtegroepType.Verblijfsgebied:
                    // bcf227ae is second here but fourth in the compartment and zone lists above.
                    // The same id does not keep one position across cases, so it must be matched
                    // by value.
                    returnIds.Add(new Guid("6af70668-9bd7-4252-b599-dafaebbdc0af"));
                    returnIds.Add(new Guid("bcf227ae-8307-4697-bd39-1709a5637ab0"));
                    returnIds.Add(new Guid("3c40e70f-fa70-461f-927c-6172201705ea"));
                    returnIds.Add(new Guid("d1a9b667-0ef3-49a8-99df-72371e49548e"));
                    returnIds.Add(new Guid("54aeabfe-82e9-4910-8ffa-4b9990ca3c69"));
                    break;
                case DhBouwbesluitRuimtegroepType.VerblijfsgebiedVoorSlapen:
                    // VerblijfsgebiedVoorSlapen shares only bcf227ae with Verblijfsgebied, and in
                    // fourth place rather than second. Its other four ids are its own.
                    returnIds.Add(new Guid("62821262-0610-4065-9aa5-ecc49e531626"));
                    returnIds.Add(new Guid("3e7be2ea-09f7-41d8-8978-6676d133c9a4"));
                    returnIds.Add(new Guid("e4054309-8e18-42c5-85f0-47093ae41e68"));
                    returnIds.Add(new Guid("bcf227ae-8307-4697-bd39-1709a5637ab0"));
                    returnIds.Add(new Guid("198c4a8f-773a-40bd-9668-8ea04bafe443"));
                    break;
                case DhBouwbesluitRuimtegroepType.SanitairGebied:
                    // SanitairGebied, Verkeersgebied and Overig share third id 650bb977 and fifth
                    // id bbe47dfc. Their first, second and fourth ids are their own.
                    returnIds.Add(new Guid("04d39298-9434-41f0-9a9b-b9b56704f1dc"));
                    returnIds.Add(new Guid("0a7d1234-93d0-4473-83be-c529c514876a"));
                    returnIds.Add(new Guid("650bb977-a37a-4d3c-b7e5-09aa12c05cba"));
                    returnIds.Add(new Guid("07d95107-bb78-42a4-a1a5-17e0371b9989"));
                    returnIds.Add(new Guid("bbe47dfc-de89-4c31-bc25-c6e9ffdf4d64"));
                    break;
                case DhBouwbesluitRuimtegroepType.Verkeersgebied:
                    returnIds.Add(new Guid("488c888c-a53e-4b85-958b-3e7ee37cede6"));
                    returnIds.Add(new Guid("62a04898-f301-48a7-9af5-a45ac2927bf1"));
                    returnIds.Add(new Guid("650bb977-a37a-4d3c-b7e5-09aa12c05cba"));
                    returnIds.Add(new Guid("60c48d53-7a50-43ae-9e31-17ef8f16f20e"));
                    returnIds.Add(new Guid("bbe47dfc-de89-4c31-bc25-c6e9ffdf4d64"));
                    break;
                case DhBouwbesluitRuimtegroepType.Overig:
                    returnIds.Add(new Guid("2ce0258f-a1a3-4e86-9f86-0772d4dc2f94"));
                    returnIds.Add(new Guid("f12ee952-5ff6-47a4-9e70-d300d4febdc4"));
                    returnIds.Add(new Guid("650bb977-a37a-4d3c-b7e5-09aa12c05cba"));
                    returnIds.Add(new Guid("ab39a490-acf7-4dd7-95a0-fbeb6a2e2287"));
                    returnIds.Add(new Guid("bbe47dfc-de89-4c31-bc25-c6e9ffdf4d64"));
                    break;
                case DhBouwbesluitRuimtegroepType.Restgebied:
                    returnIds.Add(new Guid("b2a79279-00ad-45e5-bf9e-6b4d2fe812b1"));
                    returnIds.Add(new Guid("bcf227ae-8307-4697-bd39-1709a5637ab0"));
                    returnIds.Add(new Guid("3c40e70f-fa70-461f-927c-6172201705ea"));
                    returnIds.Add(new Guid("228070df-04d3-47dc-b547-5e9fa18929d6"));
                    returnIds.Add(new Guid("54aeabfe-82e9-4910-8ffa-4b9990ca3c69"));
                    break;
                case DhBouwbesluitRuimtegroepType.Functiegebied:
                    returnIds.Add(new Guid("e753f4f8-3aa2-4a38-b7c0-a5f8c5b3b491"));
                    returnIds.Add(new Guid("bcf227ae-8307-4697-bd39-1709a5637ab0"));
                    returnIds.Add(new Guid("3c40e70f-fa70-461f-927c-6172201705ea"));
                    returnIds.Add(new Guid("ccb013df-b216-43db-ae27-8bc1731ecba2"));
                    returnIds.Add(new Guid("54aeabfe-82e9-4910-8ffa-4b9990ca3c69"));
                    break;

                ///////////////////
                // Bouwbesluit gelijkwaardigheid
                ///////////////////
                case DhBouwbesluitRuimtegroepType.BeschermdSubbrandcompartiment:
                    // BeschermdSubbrandcompartiment shares bcf227ae (second) and 1cc38d21 (fifth)
                    // with Brandcompartiment. With Subbrandcompartiment it shares only bcf227ae.
                    returnIds.Add(new Guid("a07db53d-0477-4744-8aa4-848d3e1338d4"));
                    returnIds.Add(new Guid("bcf227ae-8307-4697-bd39-1709a5637ab0"));
                    returnIds.Add(new Guid("011edd6c-e859-4767-aaf4-5ad979ce668a"));
                    returnIds.Add(new Guid("cff1b4aa-5928-4d2c-ba6b-fce976ed3d61"));
                    returnIds.Add(new Guid("1cc38d21-d15e-4b96-80fc-2605b112ef22"));
                    break;

                ///////////////////
                // Bouwbesluit⁄ Energieprestatie
                ///////////////////
                case DhBouwbesluitRuimtegroepType.Woning:
                    // The five energy-performance building groups share only the third id. Every
                    // other position is specific to the group.
                    returnIds.Add(new Guid("5408ee01-5420-4ba9-86e2-0061989ec29f"));
                    returnIds.Add(new Guid("ae913eb6-29c7-4c31-a16c-0349819256b5"));
                    returnIds.Add(new Guid("b6f5c43a-8b0d-4408-9496-b06a23fa8877"));
                    returnIds.Add(new Guid("74766606-0d61-44ae-8ca0-e422a1e97750"));
                    returnIds.Add(new Guid("2d49c93b-4186-45fd-9817-e58628803727"));
                    break;
                case DhBouwbesluitRuimtegroepType.Woongebouw:
                    returnIds.Add(new Guid("1475b815-b338-4d5c-bf1e-4b5840ed8f24"));
                    returnIds.Add(new Guid("4d2481a9-24db-4a8a-8ef5-24c48c70e4f5"));
                    returnIds.Add(new Guid("b6f5c43a-8b0d-4408-9496-b06a23fa8877"));
                    returnIds.Add(new Guid("7de94ad0-f8e7-4d32-bc20-396c53198fc0"));
                    returnIds.Add(new Guid("3c41472e-9bd4-4fa0-8ca3-39ca1c93f01f"));
                    break;
                case DhBouwbesluitRuimtegroepType.AndereWoonfunctie:
                    returnIds.Add(new Guid("8182bbe5-81e4-445c-a75c-0e747f8e4b92"));
                    returnIds.Add(new Guid("bb64983d-4bb6-43ef-8d71-d82e0408c883"));
                    returnIds.Add(new Guid("b6f5c43a-8b0d-4408-9496-b06a23fa8877"));
                    returnIds.Add(new Guid("52c4cbd6-2370-40d7-b995-c1ed60f3c0e2"));
                    returnIds.Add(new Guid("6a94f26d-1d48-4d67-9d46-6b8a475f2d09"));
                    break;
                case DhBouwbesluitRuimtegroepType.Utiliteitsgebouw:
                    returnIds.Add(new Guid("87ac2dca-16e2-46bd-a0a2-c2351a3821e5"));
                    returnIds.Add(new Guid("38d0e05f-2849-4889-8e12-00d4936cac5f"));
                    returnIds.Add(new Guid("b6f5c43a-8b0d-4408-9496-b06a23fa8877"));
                    returnIds.Add(new Guid("f0ff7cc6-a878-4a03-92d7-82dfa9417c81"));
                    returnIds.Add(new Guid("33df3b4c-af03-415c-af81-77dc7823c37f"));
                    break;
                case DhBouwbesluitRuimtegroepType.UtiliteitsgebouwMetWonen:
                    returnIds.Add(new Guid("58d12376-d2a9-4d60-b7a5-9dba85fb9f20"));
                    returnIds.Add(new Guid("8c09f55b-6dbd-4e8c-a015-9ddddac651ab"));
                    returnIds.Add(new Guid("b6f5c43a-8b0d-4408-9496-b06a23fa8877"));
                    returnIds.Add(new Guid("d60b0a5d-1107-4ee7-a8a9-4e68deef036c"));
                    returnIds.Add(new Guid("af3f5910-6dd1-451d-ba41-e0df17022b80"));
                    break;
                case DhBouwbesluitRuimtegroepType.Gebruiksoppervlakte:
                    // Gebruiksoppervlakte follows the energy-performance groups in the switch but
                    // does not contain their shared b6f5c43a. It has bcf227ae second, as
                    // Verblijfsgebied does, plus four ids of its own.
                    returnIds.Add(new Guid("df9bd25a-fe97-418e-a3cc-806117fa7acc"));
                    returnIds.Add(new Guid("bcf227ae-8307-4697-bd39-1709a5637ab0"));
                    returnIds.Add(new Guid("bbea9a2b-3a94-46af-854a-fe0913224df9"));
                    returnIds.Add(new Guid("b6a30bc3-eea3-4484-9cf2-452b2a0029b0"));
                    returnIds.Add(new Guid("ff40cf1a-5db6-4bcd-b1ed-90031423c975"));
                    break;

                ///////////////////
                // Omgeving
                ///////////////////
                case DhBouwbesluitRuimtegroepType.Omgeving:
                    // Omgeving and OmgevingBuitenPerceel share second id 51421480 and fifth id
                    // 248e1a8e, which appear in no other zone group. Their first, third and fourth
                    // ids differ.
                    returnIds.Add(new Guid("1215e07d-243c-4ab6-8824-41a5984c58bb"));
                    returnIds.Add(new Guid("51421480-997a-4ead-8030-41fd91ec6df6"));
                    returnIds.Add(new Guid("d70cc790-1c0e-4c08-91d8-25b029f62c1d"));
                    returnIds.Add(new Guid("2f5545bc-75dc-488c-978c-6aa6e8b65a8e"));
                    returnIds.Add(new Guid("248e1a8e-5f5d-4ae3-bd15-bcd429ea92f2"));
                    break;
                case DhBouwbesluitRuimtegroepType.OmgevingBuitenPerceel:
                    returnIds.Add(new Guid("5cb3c2ad-e27c-481b-98a1-3f26c2a619a9"));
                    returnIds.Add(new Guid("51421480-997a-4ead-8030-41fd91ec6df6"));
                    returnIds.Add(new Guid("2a157214-f5c7-4336-8f7f-b95dada7bc62"));
                    returnIds.Add(new Guid("3a0b1fdb-52e3-4db0-8093-d8a289f3b5ed"));
                    returnIds.Add(new Guid("248e1a8e-5f5d-4ae3-bd15-bcd429ea92f2"));
                    break;
            }
            return returnIds;
        }

        /// <summary>
        /// Bepaal objectid's op basis van constructie type
        /// </summary>
        /// <param name="CType">Constructie type</param>
        /// <returns>Lijst met Id's</returns>
        public static LorsaLin.DhBasisGuidLijst GeefObjectIds(DhBouwbesluitConstructieType CType)
        {
            // Most constructions map to five ids, but Gevel and Kozijn map to six. Callers must
            // not assume a fixed length.
            LorsaLin.DhBasisGuidLijst returnIds = new LorsaLin.DhBasisGuidLijst();

            // A construction type with no case here yields an empty list.
            switch (CType)
            {
                // Buitenwand and Binnenwand share 16ec9c18, ac1b36e7 and e6d60065 in positions 2,
                // 4 and 5. They differ only in positions 1 and 3.
                case DhBouwbesluitConstructieType.Buitenwand:
                    returnIds.Add(new Guid("1e22dbdb-d348-442c-be30-c5bb03af1a25"));
                    returnIds.Add(new Guid("16ec9c18-8432-493f-be7d-1927bb79e070"));
                    returnIds.Add(new Guid("d5b0a94c-f61f-4a1c-ac08-4c7a5a2ba424"));
                    returnIds.Add(new Guid("ac1b36e7-3bca-4536-8eea-11ec4a9166d4"));
                    returnIds.Add(new Guid("e6d60065-9d8f-4c55-b0a9-590a83cb1395"));
                    break;
                case DhBouwbesluitConstructieType.Binnenwand:
                    returnIds.Add(new Guid("63b0eb63-5edc-491d-a063-f9ad0484bfc0"));
                    returnIds.Add(new Guid("16ec9c18-8432-493f-be7d-1927bb79e070"));
                    returnIds.Add(new Guid("a3a88230-bbb3-4a0b-9bd8-248f794d7f95"));
                    returnIds.Add(new Guid("ac1b36e7-3bca-4536-8eea-11ec4a9166d4"));
                    returnIds.Add(new Guid("e6d60065-9d8f-4c55-b0a9-590a83cb1395"));
                    break;
                // Vloer and Binnenvloer return an identical list, so a model cannot tell them
                // apart by these ids.
                case DhBouwbesluitConstructieType.Vloer:
                case DhBouwbesluitConstructieType.Binnenvloer:
                    // e6d60065 ends every five-entry list in this method, so it marks no single
                    // construction. The six-entry Gevel and Kozijn lists do not contain it.
                    returnIds.Add(new Guid("be22b88d-76c4-402c-af8d-52c5ce7d2e64"));
                    returnIds.Add(new Guid("bbe6ff30-5d5c-4bdc-ba87-7f52f0522c43"));
                    returnIds.Add(new Guid("2125d5e4-598e-455e-b859-a86555bdcc7a"));
                    returnIds.Add(new Guid("0c1f470e-6cd9-46b7-93bf-39e3eb41d5a8"));
                    returnIds.Add(new Guid("e6d60065-9d8f-4c55-b0a9-590a83cb1395"));
                    break;
                case DhBouwbesluitConstructieType.Dak:
                    // Dak shares 2125d5e4, in third place, with Vloer and Binnenvloer. Apart from
                    // that id and the closing e6d60065, its ids are its own.
                    returnIds.Add(new Guid("7f05120c-0250-4680-838d-ae7eb9313273"));
                    returnIds.Add(new Guid("1bd602aa-55cf-4771-b949-1ace1d428cf9"));
                    returnIds.Add(new Guid("2125d5e4-598e-455e-b859-a86555bdcc7a"));
                    returnIds.Add(new Guid("1aa525a5-77b0-4e50-b005-c3ea40b2c003"));
                    returnIds.Add(new Guid("e6d60065-9d8f-4c55-b0a9-590a83cb1395"));
                    break;
                case DhBouwbesluitConstructieType.Gevel:
                    // None of Gevel's six ids appears in any other case of this method.
                    returnIds.Add(new Guid("21de1ba9-1c98-4dce-b490-136cb1c8e9c0"));
                    returnIds.Add(new Guid("d304ee44-bd0b-45db-9c8e-c5265533dc7c"));
                    returnIds.Add(new Guid("85a0105a-63ad-4656-bd44-990fdc850fee"));
                    returnIds.Add(new Guid("e02b54e7-6ab6-4856-a061-1e1b7a14ad03"));
                    returnIds.Add(new Guid("8458e815-d609-4bbe-9c5a-704bc7f13363"));
                    returnIds.Add(new Guid("1b356b55-4a3e-4024-81d8-e6bfcdf622b3"));
                    break;
                case DhBouwbesluitConstructieType.Rekenconstructie:
                    // Rekenconstructie and EPG_installatie share 2125d5e4, bdcc22dd and e6d60065,
                    // and differ in the first and fourth ids. 2125d5e4 is second here but third in
                    // the floor and roof lists, so its index depends on the case.
                    returnIds.Add(new Guid("b8b74b23-7a25-49b8-accb-45cdccec14c3"));
                    returnIds.Add(new Guid("2125d5e4-598e-455e-b859-a86555bdcc7a"));
                    returnIds.Add(new Guid("bdcc22dd-9ffd-4bec-b7c2-53384a63d8d8"));
                    returnIds.Add(new Guid("a9f0e645-33c6-48fe-9d99-06df0c8915c2"));
                    returnIds.Add(new Guid("e6d60065-9d8f-4c55-b0a9-590a83cb1395"));
                    break;
                case DhBouwbesluitConstructieType.EPG_installatie:
                    returnIds.Add(new Guid("e2c8f2d9-3584-4b2b-a441-b93858f2df01"));
                    returnIds.Add(new Guid("2125d5e4-598e-455e-b859-a86555bdcc7a"));
                    returnIds.Add(new Guid("bdcc22dd-9ffd-4bec-b7c2-53384a63d8d8"));
                    returnIds.Add(new Guid("3f306c07-45c6-4ce2-82b4-c2311ea6d5be"));
                    returnIds.Add(new Guid("e6d60065-9d8f-4c55-b0a9-590a83cb1395"));
                    break;
                case DhBouwbesluitConstructieType.Kozijn:
                    // Kozijn's six ids are distinct from Gevel's and from every other case. A
                    // six-entry result therefore comes from either Gevel or Kozijn, and only the
                    // values tell which.
                    returnIds.Add(new Guid("336ae714-29eb-4770-81d0-0d71ba426345"));
                    returnIds.Add(new Guid("34631c61-9d9e-471f-9f4e-f903e7a97fd4"));
                    returnIds.Add(new Guid("c5ccc252-8108-4960-bfbd-b2eb882c847e"));
                    returnIds.Add(new Guid("267a4731-8ac9-487e-a612-0cf9d94988f4"));
                    returnIds.Add(new Guid("69611250-71f4-4944-af67-68b11412b05b"));
                    returnIds.Add(new Guid("032d4338-418a-4b21-aeec-4a6af0fafc97"));
                    break;
            }

            // The result has five entries for Buitenwand, Binnenwand, Vloer, Binnenvloer, Dak,
            // Rekenconstructie and EPG_installatie, six for Gevel and Kozijn, and none for any
            // other type.
            return returnIds;
        }

        /// <summary>
        /// Bepaal objectid's op basis van onderdeel type.
        /// </summary>
        /// <param name="CType">Onderdeel type</param>
        /// <returns>Lijst met Id's.</returns>
        public static LorsaLin.DhBasisGuidLijst GeefObjectIds(DhBouwbesluitOnderdeelType CType)
        {
            // Only Bad and Douche are mapped, with six ids each. Every other fixture type yields
            // an empty list.
            LorsaLin.DhBasisGuidLijst returnIds = new LorsaLin.DhBasisGuidLijst();

            // The switch has no default, so any other fixture type, including one added to the
            // enum, returns an empty list until it gets its own case.
            switch (CType)
            {
                case DhBouwbesluitOnderdeelType.Bad:
                    // Bad and Douche share their fourth and fifth ids, e844ed3a and 08871112. The
                    // first three ids and the sixth belong to one fixture only.
                    returnIds.Add(new Guid("6b802d19-1b61-4966-94fd-616d40324f3c"));
                    returnIds.Add(new Guid("f5c0462b-71f6-4ae6-ad34-9d23ea7c703d"));
                    returnIds.Add(new Guid("756228d8-7e6a-402e-97ca-ce0a6983d69b"));
                    returnIds.Add(new Guid("e844ed3a-f575-4233-b7ec-37b21f0e9c60"));
                    returnIds.Add(new Guid("08871112-3cb9-4b03-af88-45dcbb7593ad"));
                    returnIds.Add(new Guid("e715c6ca-3967-4528-8bc3-adeedb79bb22"));
                    break;
                case DhBouwbesluitOnderdeelType.Douche:
                    returnIds.Add(new Guid("a6e53989-9aeb-493c-8593-5d7e2090dd3d"));
                    returnIds.Add(new Guid("0a466b89-4240-4d48-b0a0-9ff72833c28c"));
                    returnIds.Add(new Guid("29566880-7514-4cab-8f09-2d8c7d5b21e4"));
                    returnIds.Add(new Guid("e844ed3a-f575-4233-b7ec-37b21f0e9c60"));
                    returnIds.Add(new Guid("08871112-3cb9-4b03-af88-45dcbb7593ad"));
                    returnIds.Add(new Guid("5143419c-ace3-4279-b858-a468802dce0d"));
                    break;
            }

            return returnIds;
        }

        /// <summary>
        /// Bepaal objectid's op basis van gebouw type
        /// </summary>
        /// <param name="GEBType">Gebouw type</param>
        /// <returns>Lijst met Id's</returns>
        public static LorsaLin.DhBasisGuidLijst GeefObjectIds(DhBouwbesluitGebouwType GEBType)
        {
            // Only NieuwGebouw is mapped. Any other building type yields an empty list.
            LorsaLin.DhBasisGuidLijst returnIds = new LorsaLin.DhBasisGuidLijst();

            switch (GEBType)
            {
                case DhBouwbesluitGebouwType.NieuwGebouw:
                    // The six ids come from DeelObjectIds in a fixed order, starting with
                    // GebouwBouwObject. GebouwKenmerkOudGebouw, added fifth, is the same member
                    // that the string overload of GeefDeelObjectIds adds for the filter
                    // "gebouwnieuw".
                    returnIds.Add(DeelObjectIds.GebouwBouwObject);
                    returnIds.Add(DeelObjectIds.GebouwFunctieLeeg);
                    returnIds.Add(DeelObjectIds.GebouwStramienLeeg);
                    returnIds.Add(DeelObjectIds.GebouwTypeLeeg);
                    returnIds.Add(DeelObjectIds.GebouwKenmerkOudGebouw);
                    returnIds.Add(DeelObjectIds.GebouwOpbouwLeeg);
                    break;
            }

            return returnIds;
        }

        /// <summary>
        /// Bepaal objectid's op basis van aktiviteittype
        /// </summary>
        /// <param name="AType">Activiteit</param>
        /// <returns>Lijst met aktiviteit Id's</returns>
        public static LorsaLin.DhBasisGuidLijst GeefObjectIds(DhBouwbesluitAktiviteitType AType)
        {
            // Only Elektriciteitsproductie is mapped, with three ids. Other activity types yield
            // an empty list.
            LorsaLin.DhBasisGuidLijst returnIds = new LorsaLin.DhBasisGuidLijst();

            switch (AType)
            {
                case DhBouwbesluitAktiviteitType.Elektriciteitsproductie:
                    // The three ids are added in this order and appear in no other method of this
                    // class, so no other lookup returns them.
                    returnIds.Add(new Guid("ea3d757b-d130-4ce5-87a1-8096bb5fc16e"));
                    returnIds.Add(new Guid("617fc7ca-a7c1-4eaa-84e4-77d17b267466"));
                    returnIds.Add(new Guid("211761ca-0b81-479c-92b4-0a9d72acc4de"));
                    break;
            }

            return returnIds;
        }

        /// <summary>
        /// Bepaal objectid's op basis van personen type
        /// </summary>
        /// <param name="PType">Personen type</param>
        /// <returns>Lijst met Id's</returns>
        public static LorsaLin.DhBasisGuidLijst GeefObjectIds(DhBouwbesluitPersoonType PType)
        {
            // Each mapped occupant kind yields four ids. Unmapped kinds yield an empty list.
            LorsaLin.DhBasisGuidLijst returnIds = new LorsaLin.DhBasisGuidLijst();

            switch (PType)
            {
                // PersoonSenior, PersoonVolwassene, PersoonJongere and PersoonKind share no ids,
                // so any single entry of a result identifies the occupant kind.
                case DhBouwbesluitPersoonType.PersoonSenior:
                    returnIds.Add(new Guid("68e36743-6cc1-4c9a-b828-09edb4656f36"));
                    returnIds.Add(new Guid("3b18af7c-8411-44c6-b31b-dcd726cdb9aa"));
                    returnIds.Add(new Guid("45e2757d-7839-4439-b2cc-4d6a2b286cd0"));
                    returnIds.Add(new Guid("9901312f-c1a2-435b-9cdb-aabd46ba0f08"));
                    break;
                case DhBouwbesluitPersoonType.PersoonVolwassene:
                    returnIds.Add(new Guid("ac24141c-a3ac-47d8-a06d-ae703e48d134"));
                    returnIds.Add(new Guid("a5475238-157e-425b-b61a-025f2791657e"));
                    returnIds.Add(new Guid("f7498165-8405-4bd7-8a34-5b0ea9854c85"));
                    returnIds.Add(new Guid("52e95c0a-13d4-44b6-8e6f-4dd9632c7aa8"));
                    break;
                case DhBouwbesluitPersoonType.PersoonJongere:
                    returnIds.Add(new Guid("b5b1d55b-8f77-4c0b-8bcf-fdeaa5f6bd02"));
                    returnIds.Add(new Guid("c50b8277-fc4e-40c1-a0ab-3f15a3c41696"));
                    returnIds.Add(new Guid("cc72b13c-a27d-4005-b00d-7390a7bf82dd"));
                    returnIds.Add(new Guid("291e0a72-68f7-4d80-8113-7b4bc8126bb3"));
                    break;
                case DhBouwbesluitPersoonType.PersoonKind:
                    returnIds.Add(new Guid("7a2e8652-209c-40de-825a-527615e16a6b"));
                    returnIds.Add(new Guid("eca693de-dd6f-4038-b05b-676d2f9d8331"));
                    returnIds.Add(new Guid("a93e677a-cfb4-4d12-b176-6baa1e72c40e"));
                    returnIds.Add(new Guid("96379642-8417-4829-851b-5365aa5af45f"));
                    break;
            }

            return returnIds;
        }

        /// <summary>
        /// Bepaal objectid's op basis van type sfeerfenomeen
        /// </summary>
        /// <param name="BType">Sfeerfenomeen</param>
        /// <returns>Lijst met id's</returns>
        public static LorsaLin.DhBasisGuidLijst GeefObjectIds(DhBouwbesluitSfeerFenomeen BType)
        {
            // Only Overstek and Belemmering are mapped, with three ids each.
            LorsaLin.DhBasisGuidLijst returnIds = new LorsaLin.DhBasisGuidLijst();
            switch (BType)
            {
                case DhBouwbesluitSfeerFenomeen.Overstek:
                    // Overstek and Belemmering share no ids, so any one entry identifies the
                    // phenomenon. Every other value of the enum gives an empty list.
                    returnIds.Add(new Guid("62dd46ca-234c-4bf4-81fb-2e35db00350d"));
                    returnIds.Add(new Guid("476a8f87-f036-499e-ad1c-c768f2914096"));
                    returnIds.Add(new Guid("2653ad08-9be8-4ab6-8e9e-0fdff0fac337"));
                    break;
                case DhBouwbesluitSfeerFenomeen.Belemmering:
                    returnIds.Add(new Guid("44707856-ef3f-4c3a-a3d8-88bf0fd8cff5"));
                    returnIds.Add(new Guid("2a1dfa69-f91a-43ae-8d4c-88b066eaea38"));
                    returnIds.Add(new Guid("6b498d7d-15d1-40c3-b4ad-141669a1e43c"));
                    break;
            }

            return returnIds;
        }

        /// <summary>
        /// Bepaal objectid's op basis van ruimteschilleden.
        /// </summary>
        /// <param name="RType">Ruimteschillen type</param>
        /// <returns>Lijst met id's</returns>
        public static LorsaLin.DhBasisGuidLijst GeefObjectIds(DhBouwbesluitRuimteType RType)
        {
            // Most room kinds map to five ids, but the shared ids do not always sit in the same
            // position. For example, c3eacb8f is fourth for Verblijfsruimte and second for
            // Bedruimte. Match ids by value, not by index.
            LorsaLin.DhBasisGuidLijst returnIds = new LorsaLin.DhBasisGuidLijst();

            // A room kind with no case here yields an empty list.
            switch (RType)
            {
                case DhBouwbesluitRuimteType.Verblijfsruimte:
                    // Verblijfsruimte and Bedruimte share fc4dfee3 and e5c03eb6. fc4dfee3 is
                    // second here and third for Bedruimte, and c3eacb8f moves from fourth place
                    // here to second place there.
                    returnIds.Add(new Guid("8762b4bf-12e0-4636-a0f1-c6b75ce43e8c"));
                    returnIds.Add(new Guid("fc4dfee3-5cbf-470b-8383-7ed6d18192c8"));
                    returnIds.Add(new Guid("ef2bfe18-819c-40bb-afff-963cc7a57ddd"));
                    returnIds.Add(new Guid("c3eacb8f-88b1-4566-906a-610266be1bc9"));
                    returnIds.Add(new Guid("e5c03eb6-9cfc-42c1-b8f0-3459ff8400dd"));
                    break;
                case DhBouwbesluitRuimteType.VerblijfsruimteVoorSlapen:
                    // VerblijfsruimteVoorSlapen is one of the few room kinds whose fifth id is not
                    // e5c03eb6. It ends with 14c20101, which appears in no other case.
                    returnIds.Add(new Guid("258af296-d9a1-4c75-9e99-44a9e60f626b"));
                    returnIds.Add(new Guid("9ae8fdd7-32de-4494-940e-14e02a7aa684"));
                    returnIds.Add(new Guid("58346b16-3d5f-4ab2-9935-0fc7e760b84f"));
                    returnIds.Add(new Guid("c3eacb8f-88b1-4566-906a-610266be1bc9"));
                    returnIds.Add(new Guid("14c20101-2a9b-4f19-a032-2ac1993cb846"));
                    break;
                case DhBouwbesluitRuimteType.Bedruimte:
                    returnIds.Add(new Guid("86013d5f-2e65-476a-8f65-e32ad061d6bb"));
                    returnIds.Add(new Guid("c3eacb8f-88b1-4566-906a-610266be1bc9"));
                    returnIds.Add(new Guid("fc4dfee3-5cbf-470b-8383-7ed6d18192c8"));
                    returnIds.Add(new Guid("629a3efc-2a37-4928-9cfa-cbd957591999"));
                    returnIds.Add(new Guid("e5c03eb6-9cfc-42c1-b8f0-3459ff8400dd"));
                    break;
                case DhBouwbesluitRuimteType.Toiletruimte:
                    // Toiletruimte, Badruimte and BadruimteMetToilet share 5774bc4c, 2629d968,
                    // c3eacb8f and e5c03eb6 in positions 1, 2, 4 and 5. They differ only in the
                    // third id.
                    returnIds.Add(new Guid("5774bc4c-8684-423a-b77e-07745826e786"));
                    returnIds.Add(new Guid("2629d968-b4d7-4963-bc7d-4767382ba7ba"));
                    returnIds.Add(new Guid("19a10963-62d9-4df0-8201-f8151d407c6e"));
                    returnIds.Add(new Guid("c3eacb8f-88b1-4566-906a-610266be1bc9"));
                    returnIds.Add(new Guid("e5c03eb6-9cfc-42c1-b8f0-3459ff8400dd"));
                    break;
                case DhBouwbesluitRuimteType.Badruimte:
                    returnIds.Add(new Guid("5774bc4c-8684-423a-b77e-07745826e786"));
                    returnIds.Add(new Guid("2629d968-b4d7-4963-bc7d-4767382ba7ba"));
                    returnIds.Add(new Guid("da6d3da9-1c65-4c73-a88f-0b9df2924312"));
                    returnIds.Add(new Guid("c3eacb8f-88b1-4566-906a-610266be1bc9"));
                    returnIds.Add(new Guid("e5c03eb6-9cfc-42c1-b8f0-3459ff8400dd"));
                    break;
                case DhBouwbesluitRuimteType.BadruimteMetToilet:
                    returnIds.Add(new Guid("5774bc4c-8684-423a-b77e-07745826e786"));
                    returnIds.Add(new Guid("2629d968-b4d7-4963-bc7d-4767382ba7ba"));
                    returnIds.Add(new Guid("82f1cb12-4c1d-48a5-810d-9a3c6e73c892"));
                    returnIds.Add(new Guid("c3eacb8f-88b1-4566-906a-610266be1bc9"));
                    returnIds.Add(new Guid("e5c03eb6-9cfc-42c1-b8f0-3459ff8400dd"));
                    break;
                case DhBouwbesluitRuimteType.Verkeersruimte:
                    // Verkeersruimte has c3eacb8f second and e5c03eb6 fifth. Its ids in positions
                    // 1, 3 and 4 appear in no other room kind.
                    returnIds.Add(new Guid("65ed849c-32fc-453f-98b0-57d1debfebbd"));
                    returnIds.Add(new Guid("c3eacb8f-88b1-4566-906a-610266be1bc9"));
                    returnIds.Add(new Guid("25fd615b-9477-411e-8a84-751d6eb97fbd"));
                    returnIds.Add(new Guid("fdb55d41-4ceb-4695-9ae7-60c11635af4d"));
                    returnIds.Add(new Guid("e5c03eb6-9cfc-42c1-b8f0-3459ff8400dd"));
                    break;
                case DhBouwbesluitRuimteType.Meterruimte:
                    // Meterruimte and TechnischeRuimte share everything except the third id:
                    // b701d6f7 and 16af0495 come first and second, and c3eacb8f and e5c03eb6 come
                    // fourth and fifth.
                    returnIds.Add(new Guid("b701d6f7-25ae-49d4-bde9-b44b1eba23ed"));
                    returnIds.Add(new Guid("16af0495-0879-48f5-a8d9-be45a8b47f02"));
                    returnIds.Add(new Guid("7cb983bf-b6c2-4cb4-99a6-c6a01c3432a1"));
                    returnIds.Add(new Guid("c3eacb8f-88b1-4566-906a-610266be1bc9"));
                    returnIds.Add(new Guid("e5c03eb6-9cfc-42c1-b8f0-3459ff8400dd"));
                    break;
                case DhBouwbesluitRuimteType.TechnischeRuimte:
                    returnIds.Add(new Guid("b701d6f7-25ae-49d4-bde9-b44b1eba23ed"));
                    returnIds.Add(new Guid("16af0495-0879-48f5-a8d9-be45a8b47f02"));
                    returnIds.Add(new Guid("7388cd90-8102-4e83-882b-37952714ed51"));
                    returnIds.Add(new Guid("c3eacb8f-88b1-4566-906a-610266be1bc9"));
                    returnIds.Add(new Guid("e5c03eb6-9cfc-42c1-b8f0-3459ff8400dd"));
                    break;
                case DhBouwbesluitRuimteType.Berging:  // Hoort bij moeder brandcompartiment
                    // Berging, Buitenruimte and Buitenberging all start with 5a3d320e and contain
                    // cbf32399. cbf32399 is second for Berging but third for the other two, so
                    // these lists also differ in layout.
                    returnIds.Add(new Guid("5a3d320e-4389-404e-beed-6e7e6f3012ca"));
                    returnIds.Add(new Guid("cbf32399-0ace-4d51-82f3-8fe2324dc711"));
                    returnIds.Add(new Guid("f6236fcc-8ec8-40e7-aecc-c57da05a59cb"));
                    returnIds.Add(new Guid("c3eacb8f-88b1-4566-906a-610266be1bc9"));
                    returnIds.Add(new Guid("e5c03eb6-9cfc-42c1-b8f0-3459ff8400dd"));
                    break;
                // OnbenoemdeRuimte and Overigeruimte differ only in their fourth id.
                case DhBouwbesluitRuimteType.OnbenoemdeRuimte:
                    // OnbenoemdeRuimte and Overigeruimte are the only room kinds that end with
                    // fb3c1b46 instead of e5c03eb6.
                    returnIds.Add(new Guid("cb1a4b8d-83d0-4489-ad75-1ecab8cf3d98"));
                    returnIds.Add(new Guid("c3eacb8f-88b1-4566-906a-610266be1bc9"));
                    returnIds.Add(new Guid("cbf32399-0ace-4d51-82f3-8fe2324dc711"));
                    returnIds.Add(new Guid("630d2556-39a5-4008-ae19-3782bb523339"));
                    returnIds.Add(new Guid("fb3c1b46-2524-40e5-8b07-2f1058f7c442"));
                    break;
                case DhBouwbesluitRuimteType.Buitenruimte:  // Hoort bij moeder brandcompartiment
                    returnIds.Add(new Guid("5a3d320e-4389-404e-beed-6e7e6f3012ca"));
                    returnIds.Add(new Guid("c3eacb8f-88b1-4566-906a-610266be1bc9"));
                    returnIds.Add(new Guid("cbf32399-0ace-4d51-82f3-8fe2324dc711"));
                    returnIds.Add(new Guid("74390222-4138-4794-af31-2e5e1ebb26c5"));
                    returnIds.Add(new Guid("e5c03eb6-9cfc-42c1-b8f0-3459ff8400dd"));
                    break;
                case DhBouwbesluitRuimteType.Functieruimte:      // Hoort bij moeder brandcompartiment
                    // Functieruimte carries the same trailing remark as Berging but shares only
                    // c3eacb8f and e5c03eb6 with it. Its first id, 2dad2b42, appears in no other
                    // case.
                    returnIds.Add(new Guid("2dad2b42-47d9-41ef-b1f0-a49c1fc78b84"));
                    returnIds.Add(new Guid("c3eacb8f-88b1-4566-906a-610266be1bc9"));
                    returnIds.Add(new Guid("ed90581f-3be9-4a73-8fda-3343544ed87a"));
                    returnIds.Add(new Guid("5d5bce7b-42d3-460b-858c-dafe07690158"));
                    returnIds.Add(new Guid("e5c03eb6-9cfc-42c1-b8f0-3459ff8400dd"));
                    break;
                case DhBouwbesluitRuimteType.Overigeruimte:
                    returnIds.Add(new Guid("cb1a4b8d-83d0-4489-ad75-1ecab8cf3d98"));
                    returnIds.Add(new Guid("c3eacb8f-88b1-4566-906a-610266be1bc9"));
                    returnIds.Add(new Guid("cbf32399-0ace-4d51-82f3-8fe2324dc711"));
                    returnIds.Add(new Guid("4a085f6c-1301-40fe-9ce3-44a8f6acb2cb"));
                    returnIds.Add(new Guid("fb3c1b46-2524-40e5-8b07-2f1058f7c442"));
                    break;
                // All outdoor-air noise kinds share the first four ids and differ only in the
                // fifth.
                case DhBouwbesluitRuimteType.Lucht_buiten_buitengeluid:
                    // Unlike most room kinds, the outdoor-air kinds do not end with e5c03eb6. Each
                    // one has its own fifth id, here 725ee6fb.
                    returnIds.Add(new Guid("ab273c1c-1279-4892-b4e1-c9d3dc2a286a"));
                    returnIds.Add(new Guid("c3eacb8f-88b1-4566-906a-610266be1bc9"));
                    returnIds.Add(new Guid("51314ece-141c-4318-93cf-b9cf6bfe8c1f"));
                    returnIds.Add(new Guid("81bb1b1d-5d0d-444c-97a7-f57f608a9eea"));
                    returnIds.Add(new Guid("725ee6fb-7b2c-48ae-85f5-951818981cca"));
                    break;
                case DhBouwbesluitRuimteType.Bodem_buiten:
                    // Bodem_buiten, Water_buiten and Aansluitend_terrein_buiten also have 51314ece
                    // in third place, so that id is common to every outdoor kind, air or ground.
                    // Unlike the air kinds, these three end with e5c03eb6.
                    returnIds.Add(new Guid("a5e1cbb2-3734-4d21-9e1d-641ac99ec210"));
                    returnIds.Add(new Guid("c3eacb8f-88b1-4566-906a-610266be1bc9"));
                    returnIds.Add(new Guid("51314ece-141c-4318-93cf-b9cf6bfe8c1f"));
                    returnIds.Add(new Guid("5085882f-7a05-457f-8a60-ac6b8bc50be5"));
                    returnIds.Add(new Guid("e5c03eb6-9cfc-42c1-b8f0-3459ff8400dd"));
                    break;
                case DhBouwbesluitRuimteType.Water_buiten:
                    returnIds.Add(new Guid("3845e2d3-3b02-4657-b331-83a5313cd18d"));
                    returnIds.Add(new Guid("c3eacb8f-88b1-4566-906a-610266be1bc9"));
                    returnIds.Add(new Guid("51314ece-141c-4318-93cf-b9cf6bfe8c1f"));
                    returnIds.Add(new Guid("85f06a71-2e72-498d-a443-f8b8d51a4a32"));
                    returnIds.Add(new Guid("e5c03eb6-9cfc-42c1-b8f0-3459ff8400dd"));
                    break;
                case DhBouwbesluitRuimteType.Aansluitend_terrein_buiten:
                    returnIds.Add(new Guid("980c7657-b81f-4b17-b321-a920d3cb9d29"));
                    returnIds.Add(new Guid("c3eacb8f-88b1-4566-906a-610266be1bc9"));
                    returnIds.Add(new Guid("51314ece-141c-4318-93cf-b9cf6bfe8c1f"));
                    returnIds.Add(new Guid("074e6b7c-ddf7-431e-beec-2cdff66fcbfb"));
                    returnIds.Add(new Guid("e5c03eb6-9cfc-42c1-b8f0-3459ff8400dd"));
                    break;
                case DhBouwbesluitRuimteType.EPG_installatie_ruimte:
                    // Apart from c3eacb8f and e5c03eb6, EPG_installatie_ruimte's ids appear in no
                    // other room kind.
                    returnIds.Add(new Guid("88989b3f-b455-4e9a-97b1-cfbc89695ca3"));
                    returnIds.Add(new Guid("c3eacb8f-88b1-4566-906a-610266be1bc9"));
                    returnIds.Add(new Guid("ab6a8128-c86e-4b3a-bdce-1a3751c1b686"));
                    returnIds.Add(new Guid("6034b182-a59c-4199-9bc0-7c53b13bc27d"));
                    returnIds.Add(new Guid("e5c03eb6-9cfc-42c1-b8f0-3459ff8400dd"));
                    break;
                case DhBouwbesluitRuimteType.lucht_buiten_havenspoorlijn_Rotterdam:
                    returnIds.Add(new Guid("ab273c1c-1279-4892-b4e1-c9d3dc2a286a"));
                    returnIds.Add(new Guid("c3eacb8f-88b1-4566-906a-610266be1bc9"));
                    returnIds.Add(new Guid("51314ece-141c-4318-93cf-b9cf6bfe8c1f"));
                    returnIds.Add(new Guid("81bb1b1d-5d0d-444c-97a7-f57f608a9eea"));
                    returnIds.Add(new Guid("24e54fb2-f7f2-448e-8b61-dbb10723a9df"));
                    break;
                case DhBouwbesluitRuimteType.lucht_buiten_house_muziek:
                    returnIds.Add(new Guid("ab273c1c-1279-4892-b4e1-c9d3dc2a286a"));
                    returnIds.Add(new Guid("c3eacb8f-88b1-4566-906a-610266be1bc9"));
                    returnIds.Add(new Guid("51314ece-141c-4318-93cf-b9cf6bfe8c1f"));
                    returnIds.Add(new Guid("81bb1b1d-5d0d-444c-97a7-f57f608a9eea"));
                    returnIds.Add(new Guid("9d53616d-3b9c-42bc-90d8-3621742dad1a"));
                    break;
                case DhBouwbesluitRuimteType.lucht_buiten_luchtverkeer:
                    returnIds.Add(new Guid("ab273c1c-1279-4892-b4e1-c9d3dc2a286a"));
                    returnIds.Add(new Guid("c3eacb8f-88b1-4566-906a-610266be1bc9"));
                    returnIds.Add(new Guid("51314ece-141c-4318-93cf-b9cf6bfe8c1f"));
                    returnIds.Add(new Guid("81bb1b1d-5d0d-444c-97a7-f57f608a9eea"));
                    returnIds.Add(new Guid("a68ded33-54ae-4d63-8b4d-a2a7d5be77aa"));
                    break;
                case DhBouwbesluitRuimteType.lucht_buiten_overig:
                    returnIds.Add(new Guid("ab273c1c-1279-4892-b4e1-c9d3dc2a286a"));
                    returnIds.Add(new Guid("c3eacb8f-88b1-4566-906a-610266be1bc9"));
                    returnIds.Add(new Guid("51314ece-141c-4318-93cf-b9cf6bfe8c1f"));
                    returnIds.Add(new Guid("81bb1b1d-5d0d-444c-97a7-f57f608a9eea"));
                    returnIds.Add(new Guid("793b397e-2a46-419e-b73d-a35fdced6333"));
                    break;
                case DhBouwbesluitRuimteType.lucht_buiten_popmuziek:
                    returnIds.Add(new Guid("ab273c1c-1279-4892-b4e1-c9d3dc2a286a"));
                    returnIds.Add(new Guid("c3eacb8f-88b1-4566-906a-610266be1bc9"));
                    returnIds.Add(new Guid("51314ece-141c-4318-93cf-b9cf6bfe8c1f"));
                    returnIds.Add(new Guid("81bb1b1d-5d0d-444c-97a7-f57f608a9eea"));
                    returnIds.Add(new Guid("94b394d9-2990-4010-a913-9beb9844011c"));
                    break;
                case DhBouwbesluitRuimteType.lucht_buiten_railverkeer:
                    returnIds.Add(new Guid("ab273c1c-1279-4892-b4e1-c9d3dc2a286a"));
                    returnIds.Add(new Guid("c3eacb8f-88b1-4566-906a-610266be1bc9"));
                    returnIds.Add(new Guid("51314ece-141c-4318-93cf-b9cf6bfe8c1f"));
                    returnIds.Add(new Guid("81bb1b1d-5d0d-444c-97a7-f57f608a9eea"));
                    returnIds.Add(new Guid("786416b1-ae5e-4a6a-989a-efde9d2c027b"));
                    break;
                case DhBouwbesluitRuimteType.lucht_buiten_wegverkeer:
                    // As an example of the shared outdoor-air layout, lucht_buiten_wegverkeer ends
                    // with 3a04399b and lucht_buiten_railverkeer ends with 786416b1. Their first
                    // four entries are equal entry by entry.
                    returnIds.Add(new Guid("ab273c1c-1279-4892-b4e1-c9d3dc2a286a"));
                    returnIds.Add(new Guid("c3eacb8f-88b1-4566-906a-610266be1bc9"));
                    returnIds.Add(new Guid("51314ece-141c-4318-93cf-b9cf6bfe8c1f"));
                    returnIds.Add(new Guid("81bb1b1d-5d0d-444c-97a7-f57f608a9eea"));
                    returnIds.Add(new Guid("3a04399b-c67e-4975-9082-b440d75f9782"));
                    break;
                case DhBouwbesluitRuimteType.Buitenberging:  // Hoort bij moeder brandcompartiment
                    // Buitenberging and Buitenruimte have the same first three ids (5a3d320e,
                    // c3eacb8f, cbf32399) and the same fifth id. They differ only in the fourth:
                    // fc428d68 here and 74390222 for Buitenruimte.
                    returnIds.Add(new Guid("5a3d320e-4389-404e-beed-6e7e6f3012ca"));
                    returnIds.Add(new Guid("c3eacb8f-88b1-4566-906a-610266be1bc9"));
                    returnIds.Add(new Guid("cbf32399-0ace-4d51-82f3-8fe2324dc711"));
                    returnIds.Add(new Guid("fc428d68-5791-4c75-88c2-0357032caa9b"));
                    returnIds.Add(new Guid("e5c03eb6-9cfc-42c1-b8f0-3459ff8400dd"));
                    break;
            }

            // Every matched room kind gives five entries. Each of these lists contains c3eacb8f,
            // in second or fourth place depending on the case.
            return returnIds;
        }

        /// <summary>
        /// Zoek het object Id op voor een bepaald Bouwdeel (klasse) en Bouwdeel-type.
        /// </summary>
        /// <param name="Klasse">De klasse waarvoor het Id wordt opgezocht.</param>
        /// <param name="EType">Eigenschap type.</param>
        /// <returns>Object Id.</returns>
        public static Guid GeefItemId(DorviNo.DhDbKlasseEnum Klasse, DhBouwbesluitEigenschapType EType)
        {
            // Guid.Empty is returned both when a pair is unmapped and when a pair is explicitly
            // mapped to Guid.Empty. Callers cannot tell these two cases apart.
            Guid itemId = Guid.Empty;

            // Only Bouwdeel, Gebied, Ruimte and Vloer are handled. Any other class gives
            // Guid.Empty for every property.
            switch (Klasse)
            {
                // For BD only RC has an id. Every other property for BD falls through the inner
                // switch and leaves Guid.Empty.
                case DorviNo.DhDbKlasseEnum.BD:
                    switch (EType)
                    {
                        case DhBouwbesluitEigenschapType.RC:
                            // The RC id appears nowhere else in this class, so no other
                            // class/property pair returns it.
                            itemId = new Guid("7a7cc816-b219-40d8-b5d8-9363554a1a4c");
                            break;
                    }
                    break;
                // For Gebied ten property types are listed, nine of them with a real id. Any other
                // property leaves Guid.Empty.
                case DorviNo.DhDbKlasseEnum.Gebied:
                    switch (EType)
                    {
                        case DhBouwbesluitEigenschapType.Naam:
                            itemId = new Guid("88bb1d6f-525a-4dcb-8627-1ffbd329d25d");
                            break;
                        case DhBouwbesluitEigenschapType.GO:
                            itemId = new Guid("b9af23ab-5497-46c5-9a05-8e8d95c0a248");
                            break;
                        case DhBouwbesluitEigenschapType.BouwbesluitOppervlakte:
                            itemId = new Guid("912af701-c8d0-40ae-9811-b7752053bf88");
                            break;
                        case DhBouwbesluitEigenschapType.Gemeenschappelijk:
                            itemId = new Guid("5dbf4efa-20b3-4de7-9428-4399e91639d9");
                            break;
                        // Breedte and Hoogte have real ids only for Gebied; the Vloer branch sets
                        // them to Guid.Empty. This is why the list overload returns real entries
                        // for these two under Gebied but empty ones under Vloer.
                        case DhBouwbesluitEigenschapType.Breedte:
                            itemId = new Guid("18beae0f-b5ce-40fe-a838-5e425e3b8613");
                            break;
                        case DhBouwbesluitEigenschapType.Hoogte:
                            itemId = new Guid("e0504085-2a30-48c0-92c0-25fdaf57148a");
                            break;
                        case DhBouwbesluitEigenschapType.OpstelplaatsVoorKooktoestel:
                            itemId = new Guid("53e80d59-a90b-4cb3-94c4-5da331fb64bf");
                            break;
                        case DhBouwbesluitEigenschapType.OpstelplaatsVoorAanrecht:
                            itemId = new Guid("017f2d47-4d58-4e46-b958-ff4c582310dd");
                            break;
                        // IntegraalToegankelijk is listed on purpose but has no id for Gebied, so
                        // the result is still Guid.Empty.
                        case DhBouwbesluitEigenschapType.IntegraalToegankelijk:
                            itemId = Guid.Empty;
                            break;
                        case DhBouwbesluitEigenschapType.AantalPersonen:
                            // No id from the Gebied branch is reused in the Vloer branch.
                            // AantalPersonen, for example, is 9115e2b0 here and 2655e36d for
                            // Vloer.
                            itemId = new Guid("9115e2b0-8657-4015-91f1-a1d2b358c0f7");
                            break;
                    }
                    break;
                // For RU only Oppervlakte and GO are mapped. BouwbesluitOppervlakte and
                // VloerOppervlakte, which are mapped for other classes, give Guid.Empty here.
                case DorviNo.DhDbKlasseEnum.RU:
                    switch (EType)
                    {
                        case DhBouwbesluitEigenschapType.Oppervlakte:
                            itemId = new Guid("5309d8f9-15eb-466e-8cb7-280cb0106595");
                            break;
                        // GO has a separate id per class. The same property maps to different ids
                        // for Gebied, Ruimte and Vloer.
                        case DhBouwbesluitEigenschapType.GO:
                            itemId = new Guid("dc0f9355-c9de-44a4-aa64-40ef30a13b5f");
                            break;
                    }
                    break;
                // For Vloer thirteen property types map to real ids, more than for any other class
                // handled here.
                case DorviNo.DhDbKlasseEnum.Vloer:
                    switch (EType)
                    {
                        case DhBouwbesluitEigenschapType.Naam:
                            // The Naam id for Vloer (19e189fb) differs from the Naam id for Gebied
                            // (88bb1d6f), so a name id also shows which class it belongs to.
                            itemId = new Guid("19e189fb-1563-454f-b43a-6d09133f59b8");
                            break;
                        case DhBouwbesluitEigenschapType.GO:
                            itemId = new Guid("ed600abf-4389-4be2-8874-4ac9b0a1fe4d");
                            break;
                        // GOincl is mapped only for Vloer. For any other class it gives
                        // Guid.Empty.
                        case DhBouwbesluitEigenschapType.GOincl:
                            itemId = new Guid("6f90ea90-d9e8-419d-b98f-517ffd79cc13");
                            break;
                        case DhBouwbesluitEigenschapType.BouwbesluitOppervlakte:
                            itemId = new Guid("16e1ff57-3454-4769-909a-5bdc8a22cdfb");
                            break;
                        case DhBouwbesluitEigenschapType.Gemeenschappelijk:
                            itemId = new Guid("150c34fb-80a2-4d4f-9834-bf6e42bfea83");
                            break;
                        case DhBouwbesluitEigenschapType.OpstelplaatsVoorKooktoestel:
                            itemId = new Guid("859332f9-9832-4eea-8bad-beb4ef89d986");
                            break;
                        case DhBouwbesluitEigenschapType.OpstelplaatsVoorAanrecht:
                            itemId = new Guid("48b20d16-7f0d-4e7b-8de3-18472fea70f9");
                            break;
                        case DhBouwbesluitEigenschapType.AantalPersonen:
                            itemId = new Guid("2655e36d-3c44-4957-9dde-f3f39009a7c1");
                            break;
                        // AantalWooneenheden, VloerhoogteTovPeil, VloerhoogteTovMeetnivo, Meetnivo
                        // and VloerOppervlakte are mapped only for Vloer. Asked for any other
                        // class, each gives Guid.Empty.
                        case DhBouwbesluitEigenschapType.AantalWooneenheden:
                            itemId = new Guid("c8094a47-5e1c-4bf4-828e-980f8ae64e4a");
                            break;
                        case DhBouwbesluitEigenschapType.VloerhoogteTovPeil:
                            itemId = new Guid("77b10238-9b87-4abf-8f4f-08b0e54cb09f");
                            break;
                        case DhBouwbesluitEigenschapType.VloerhoogteTovMeetnivo:
                            itemId = new Guid("d199d8cf-610b-41de-af1e-8532a5534e35");
                            break;
                        case DhBouwbesluitEigenschapType.Meetnivo:
                            itemId = new Guid("2eacd21e-14a0-4c63-b557-a75b3a33bc14");
                            break;
                        case DhBouwbesluitEigenschapType.VloerOppervlakte:
                            itemId = new Guid("51f5b4b6-83b6-43fb-8fc3-a122c4e59cd5");
                            break;
                        // Breedte, Hoogte and IntegraalToegankelijk give Guid.Empty for Vloer,
                        // even though Breedte and Hoogte do have ids for Gebied.
                        case DhBouwbesluitEigenschapType.Breedte:
                            itemId = Guid.Empty;
                            break;
                        case DhBouwbesluitEigenschapType.Hoogte:
                            itemId = Guid.Empty;
                            break;
                        case DhBouwbesluitEigenschapType.IntegraalToegankelijk:
                            itemId = Guid.Empty;
                            break;
                    }
                    break;
            }
            // Each inner switch assigns at most once and then breaks, so the result depends only
            // on the (Klasse, EType) pair. For example, (Vloer, GO) gives ed600abf and (Gebied,
            // GO) gives b9af23ab.
            return itemId;
        }

        /// <summary>
        /// Zoek de object Id's op voor een bepaald Bouwdeel (klasse).
        /// </summary>
        /// <param name="Klasse">De klasse waarvoor het Id wordt opgezocht.</param>
        /// <returns>Object Ids.</returns> 
        public static List<Guid> GeefItemId(DorviNo.DhDbKlasseEnum Klasse)
        {
            // The returned list can contain Guid.Empty entries and can contain the same entry more
            // than once. Classes not handled below give an empty list.
            List<Guid> itemId = new List<Guid>();

            // Each Add in the branches below passes the same Klasse that the outer switch matched
            // to the single-id overload. The inner lookup therefore always lands in the matching
            // class branch, and changing an id there changes this list too.
            switch (Klasse)
            {
                // This Vloer list has ten entries. Three of them (Breedte, Hoogte and
                // IntegraalToegankelijk) are Guid.Empty, so the list holds Guid.Empty three times.
                // Gemeenschappelijk, AantalWooneenheden, the floor-height properties, Meetnivo and
                // VloerOppervlakte all have ids but are not included.
                case DorviNo.DhDbKlasseEnum.Vloer:
                    // #1
                    itemId.Add(GeefItemId(Klasse, DhBouwbesluitEigenschapType.Naam));

                    // #2
                    itemId.Add(GeefItemId(Klasse, DhBouwbesluitEigenschapType.GO));

                    // #3
                    itemId.Add(GeefItemId(Klasse, DhBouwbesluitEigenschapType.GOincl));

                    // #4
                    itemId.Add(GeefItemId(Klasse, DhBouwbesluitEigenschapType.BouwbesluitOppervlakte));

                    // #6
                    itemId.Add(GeefItemId(Klasse, DhBouwbesluitEigenschapType.OpstelplaatsVoorKooktoestel));

                    // #7
                    itemId.Add(GeefItemId(Klasse, DhBouwbesluitEigenschapType.OpstelplaatsVoorAanrecht));

                    // #10
                    itemId.Add(GeefItemId(Klasse, DhBouwbesluitEigenschapType.Breedte));

                    // #11
                    itemId.Add(GeefItemId(Klasse, DhBouwbesluitEigenschapType.Hoogte));

                    // #16
                    itemId.Add(GeefItemId(Klasse, DhBouwbesluitEigenschapType.AantalPersonen));

                    // #25
                    itemId.Add(GeefItemId(Klasse, DhBouwbesluitEigenschapType.IntegraalToegankelijk));
                    // For Vloer the list reads Naam, GO, GOincl, BouwbesluitOppervlakte,
                    // OpstelplaatsVoorKooktoestel, OpstelplaatsVoorAanrecht, Breedte, Hoogte,
                    // AantalPersonen, IntegraalToegankelijk. Removing the empty entries would move
                    // AantalPersonen from index 8 to index 6.
                    break;
                // Only Oppervlakte is returned for Ruimte, even though a GO id also exists for
                // this class.
                case DorviNo.DhDbKlasseEnum.RU:
                    // The RU list has one entry, the Oppervlakte id 5309d8f9.
                    itemId.Add(GeefItemId(Klasse, DhBouwbesluitEigenschapType.Oppervlakte));
                    break;
                case DorviNo.DhDbKlasseEnum.BD:
                    // The BD list has one entry, the RC id 7a7cc816, and contains no Guid.Empty.
                    itemId.Add(GeefItemId(Klasse, DhBouwbesluitEigenschapType.RC));
                    break;
                // The last entry, IntegraalToegankelijk, is always Guid.Empty for Gebied.
                // Gemeenschappelijk, the set-up place properties and AantalPersonen have ids but
                // are not included.
                case DorviNo.DhDbKlasseEnum.Gebied:
                    // For Gebied the list reads Naam, GO, BouwbesluitOppervlakte, Breedte, Hoogte,
                    // IntegraalToegankelijk: five real ids followed by one Guid.Empty.
                    itemId.Add(GeefItemId(Klasse, DhBouwbesluitEigenschapType.Naam));

                    itemId.Add(GeefItemId(Klasse, DhBouwbesluitEigenschapType.GO));

                    itemId.Add(GeefItemId(Klasse, DhBouwbesluitEigenschapType.BouwbesluitOppervlakte));

                    itemId.Add(GeefItemId(Klasse, DhBouwbesluitEigenschapType.Breedte));

                    itemId.Add(GeefItemId(Klasse, DhBouwbesluitEigenschapType.Hoogte));

                    itemId.Add(GeefItemId(Klasse, DhBouwbesluitEigenschapType.IntegraalToegankelijk));
                    break;
            }
            // The list is new on each call. A class with no case gives Count 0, and the handled
            // classes give 10 entries (Vloer), 1 (RU), 1 (BD) or 6 (Gebied).
            return itemId;
        }
    }
}
