/*
 * Maps each appliance type, and for some types an efficiency class or an energy-label string, to
 * fixed numbers: power, yearly use, water per use and a percentage counted as internal heat. Every
 * method is a stateless switch that starts from 0.0, overwrites it in the matching case and
 * returns it, so no call order matters and nothing is shared between calls. Use and water each
 * have two overloads, one keyed by the EzieApparaatVerbruikType enum and one by label text from
 * "G" to "A+++". The label overloads add finer steps between the ends of the enum scale and return
 * a chosen default for unknown text, where the enum overloads return 0.0 for an undefined class
 * value.
 */
namespace Regelgeving.EzieData
{
    /// <summary>
    /// Fixed lookup tables for appliances. Each method returns 0.0 for any appliance or class it
    /// does not list, so a new EzieApparaatType member silently yields zero until a case is added
    /// here.
    /// </summary>
    public static class TabelVerbruik
    {
        /// <summary>
        /// The class declares no static fields, so this empty static constructor initialises
        /// nothing; every result depends only on the arguments passed.
        /// </summary>
        static TabelVerbruik() { }

        /// <summary>
        /// Power per appliance type, in the units the callers expect. Overig is listed explicitly
        /// as 0.0 and behaves the same as an unlisted type.
        /// </summary>
        public static double ApparaatVermogen(EzieApparaatType ApparaatType)
        {
            // 0.0 is the fallback because no switch below has a default, so an unlisted member, or
            // an integer cast to EzieApparaatType that names no member, leaves this value to be
            // returned.
            double output = 0.0;

            switch (ApparaatType)
            {
                // Airco has 800 here but 0.0 in both ApparaatVerbruik overloads, in both
                // ApparaatWater overloads and in ApparaatPercentage, so this power value is the
                // only nonzero number the class gives for it.
                case EzieApparaatType.Airco:
                    output = 800.0;
                    break;
                case EzieApparaatType.Aquarium:
                    output = 200.0;
                    break;
                case EzieApparaatType.Computer:
                    output = 200.0;
                    break;
                // ElektrischeKachel gets 1500 here, yet ApparaatVerbruik returns 0.0 for it while
                // ApparaatPercentage lists it at 100.
                case EzieApparaatType.ElektrischeKachel:
                    output = 1500.0;
                    break;
                case EzieApparaatType.Koelkast:
                    output = 250.0;
                    break;
                case EzieApparaatType.Overig:
                    output = 0.0;
                    break;
                // Sauna, like Aquarium, Zonnebank and Zwembad, has a power value here and one
                // fixed yearly value in ApparaatVerbruik that does not depend on the efficiency
                // class.
                case EzieApparaatType.Sauna:
                    output = 2000.0;
                    break;
                case EzieApparaatType.Televisie:
                    output = 110.0;
                    break;
                case EzieApparaatType.Vaatwasser:
                    output = 1200.0;
                    break;
                case EzieApparaatType.Wasdroger:
                    output = 2500.0;
                    break;
                case EzieApparaatType.Wasmachine:
                    output = 2200.0;
                    break;
                case EzieApparaatType.Waterbed:
                    output = 150.0;
                    break;
                // Zonnebank has the largest power in this table at 2700, ahead of Wasdroger (2500)
                // and Wasmachine (2200).
                case EzieApparaatType.Zonnebank:
                    output = 2700.0;
                    break;
                case EzieApparaatType.Zwembad:
                    output = 950.0;
                    break;
            }

            // Results range from 0.0 up to 2700.
            return output;
        }

        /// <summary>
        /// Yearly use from the efficiency class enum. Only the first seven types vary by class.
        /// Aquarium, Sauna, Zonnebank and Zwembad return one fixed value whatever class is given.
        /// Airco, ElektrischeKachel and Overig return 0.0.
        /// </summary>
        public static double ApparaatVerbruik(EzieApparaatType ApparaatType, EzieApparaatVerbruikType VerbruikType)
        {
            // As in ApparaatVermogen, 0.0 survives for every type without a case below. It also
            // survives for a class-dependent type when VerbruikType is an integer that names none
            // of the four members, because the inner switches have no default either.
            double output = 0.0;

            switch (ApparaatType)
            {
                case EzieApparaatType.Computer:
                    // Computer, Koelkast, Televisie, Vaatwasser, Wasdroger, Wasmachine and
                    // Waterbed each switch over exactly the four classes, so a fifth
                    // EzieApparaatVerbruikType member would get 0.0 from each of them until it is
                    // added.
                    switch (VerbruikType)
                    {
                        case EzieApparaatVerbruikType.Traditioneel:
                            output = 130.0;
                            break;
                        // Zuinig lines up with label B for Computer (85) and Koelkast (375). For
                        // Televisie (70), Vaatwasser (950), Wasdroger (2000) and Wasmachine (900)
                        // it lines up with label A, and for Waterbed with the C–A band (350).
                        case EzieApparaatVerbruikType.Zuinig:
                            output = 85.0;
                            break;
                        case EzieApparaatVerbruikType.ExtraZuinig:
                            output = 40.0;
                            break;
                        // Onbekend is not always the middle value. For Computer, 62.5 lies below
                        // the Zuinig value of 85.
                        case EzieApparaatVerbruikType.Onbekend:
                            // 62.5 sits just above the label overload's A+ value of 62 and equals
                            // that overload's default for Computer.
                            output = 62.5;
                            break;
                    }
                    // This outer break is required. The inner switch's breaks only leave the inner
                    // switch, and C# does not let control run on into the next outer case.
                    break;
                case EzieApparaatType.Koelkast:
                    switch (VerbruikType)
                    {
                        case EzieApparaatVerbruikType.Traditioneel:
                            output = 550.0;
                            break;
                        case EzieApparaatVerbruikType.Zuinig:
                            output = 375.0;
                            break;
                        case EzieApparaatVerbruikType.ExtraZuinig:
                            output = 200.0;
                            break;
                        case EzieApparaatVerbruikType.Onbekend:
                            // Koelkast's Onbekend value of 315 lies between the label values A
                            // (331) and A+ (287), and the label overload uses it as its default.
                            output = 315.0;
                            break;
                    }
                    break;
                case EzieApparaatType.Televisie:
                    switch (VerbruikType)
                    {
                        case EzieApparaatVerbruikType.Traditioneel:
                            // Televisie's Traditioneel value of 110 equals label C in the string
                            // overload, not G, whose 200 matches the Onbekend value below.
                            output = 110.0;
                            break;
                        case EzieApparaatVerbruikType.Zuinig:
                            output = 70.0;
                            break;
                        case EzieApparaatVerbruikType.ExtraZuinig:
                            output = 40.0;
                            break;
                        // Here Onbekend (200) is above Traditioneel (110). Each Onbekend value is
                        // its own table entry and is not derived from the others.
                        case EzieApparaatVerbruikType.Onbekend:
                            output = 200.0;
                            break;
                    }
                    break;
                case EzieApparaatType.Vaatwasser:
                    switch (VerbruikType)
                    {
                        case EzieApparaatVerbruikType.Traditioneel:
                            output = 1300.0;
                            break;
                        case EzieApparaatVerbruikType.Zuinig:
                            output = 950.0;
                            break;
                        case EzieApparaatVerbruikType.ExtraZuinig:
                            output = 600.0;
                            break;
                        case EzieApparaatVerbruikType.Onbekend:
                            // Onbekend repeats the Zuinig value of 950 as a separate literal, so
                            // changing Zuinig alone leaves Onbekend at the old number.
                            output = 950.0;
                            break;
                    }
                    break;
                case EzieApparaatType.Wasdroger:
                    switch (VerbruikType)
                    {
                        case EzieApparaatVerbruikType.Traditioneel:
                            output = 4000.0;
                            break;
                        case EzieApparaatVerbruikType.Zuinig:
                            output = 2000.0;
                            break;
                        case EzieApparaatVerbruikType.ExtraZuinig:
                            output = 1400.0;
                            break;
                        case EzieApparaatVerbruikType.Onbekend:
                            // Wasdroger's Onbekend takes the Traditioneel value of 4000, twice the
                            // Zuinig value of 2000.
                            output = 4000.0;
                            break;
                    }
                    break;
                case EzieApparaatType.Wasmachine:
                    switch (VerbruikType)
                    {
                        case EzieApparaatVerbruikType.Traditioneel:
                            output = 1500.0;
                            break;
                        case EzieApparaatVerbruikType.Zuinig:
                            output = 900.0;
                            break;
                        case EzieApparaatVerbruikType.ExtraZuinig:
                            output = 700.0;
                            break;
                        case EzieApparaatVerbruikType.Onbekend:
                            // Wasmachine's Onbekend also takes the Traditioneel value, 1500, so an
                            // unknown class counts as the least efficient one.
                            output = 1500.0;
                            break;
                    }
                    break;
                case EzieApparaatType.Waterbed:
                    switch (VerbruikType)
                    {
                        case EzieApparaatVerbruikType.Traditioneel:
                            output = 600.0;
                            break;
                        case EzieApparaatVerbruikType.Zuinig:
                            output = 350.0;
                            break;
                        case EzieApparaatVerbruikType.ExtraZuinig:
                            output = 160.0;
                            break;
                        case EzieApparaatVerbruikType.Onbekend:
                            // Waterbed's Onbekend takes the Zuinig value of 350, which is also the
                            // string overload's default and its C–A band.
                            output = 350.0;
                            break;
                    }
                    break;
                // These four types ignore VerbruikType entirely, so even an undefined class value
                // returns the figure. The same four literals appear again in the string overload,
                // and changing one copy without the other makes the overloads disagree.
                case EzieApparaatType.Aquarium:
                    output = 788.0;
                    break;
                case EzieApparaatType.Sauna:
                    output = 415.0;
                    break;
                case EzieApparaatType.Zonnebank:
                    output = 140.0;
                    break;
                case EzieApparaatType.Zwembad:
                    output = 4000.0;
                    break;
            }

            // Results range from 0.0 to 4000, the top being Wasdroger Traditioneel or Onbekend and
            // Zwembad.
            return output;
        }

        /// <summary>
        /// Same table keyed by energy-label text. The match is exact and case-sensitive: "a+" or
        /// "A+ " fall to the default branch, and so does a null string. Each default equals the
        /// Onbekend value of the enum overload, except Televisie, whose default is 70 rather than
        /// 200.
        /// </summary>
        public static double ApparaatVerbruik(EzieApparaatType ApparaatType, string Labelklasse)
        {
            // Airco, ElektrischeKachel and Overig again have no case and return 0.0 for any label.
            // For the seven label-dependent types an unknown label never yields 0.0, because every
            // inner switch has a default.
            double output = 0.0;

            switch (ApparaatType)
            {
                case EzieApparaatType.Computer:
                    switch (Labelklasse)
                    {
                        // G and A+++ equal the Traditioneel and ExtraZuinig values of the enum
                        // table. The classes between them step down roughly evenly, for example
                        // Computer G 130 to B 85 in steps of 9.
                        case "G":
                            output = 130.0;
                            break;
                        case "F":
                            output = 121.0;
                            break;
                        case "E":
                            output = 112.0;
                            break;
                        case "D":
                            output = 103.0;
                            break;
                        case "C":
                            output = 94.0;
                            break;
                        case "B":
                            output = 85.0;
                            break;
                        // From B down to A+++ the Computer values shrink by about 11 per class
                        // (85, 73, 62, 51, 40), which is the 45-point gap split over four steps
                        // and rounded.
                        case "A":
                            output = 73.0;
                            break;
                        case "A+":
                            output = 62.0;
                            break;
                        case "A++":
                            output = 51.0;
                            break;
                        case "A+++":
                            output = 40.0;
                            break;
                        default:
                            output = 62.5;
                            break;
                    }
                    break;
                case EzieApparaatType.Koelkast:
                    switch (Labelklasse)
                    {
                        case "G":
                            output = 550.0;
                            break;
                        case "F":
                            // Koelkast falls by 35 per class from G (550) to B (375), then by
                            // about 44 per class to A+++ (331, 287, 243, 200), splitting the
                            // remaining 175 over four steps.
                            output = 515.0;
                            break;
                        case "E":
                            output = 480.0;
                            break;
                        case "D":
                            output = 445.0;
                            break;
                        case "C":
                            output = 410.0;
                            break;
                        case "B":
                            output = 375.0;
                            break;
                        case "A":
                            output = 331.0;
                            break;
                        case "A+":
                            output = 287.0;
                            break;
                        case "A++":
                            output = 243.0;
                            break;
                        case "A+++":
                            output = 200.0;
                            break;
                        default:
                            // The default of 315 matches the enum Onbekend entry and none of the
                            // label values.
                            output = 315.0;
                            break;
                    }
                    break;
                case EzieApparaatType.Televisie:
                    switch (Labelklasse)
                    {
                        case "G":
                            // Televisie's label scale starts at 200 for G, the enum overload's
                            // Onbekend value. It falls by 25 to E, by 20 per class to A (130, 110,
                            // 90, 70), then by 10 per class to A+++ at 40.
                            output = 200.0;
                            break;
                        case "F":
                            output = 175.0;
                            break;
                        case "E":
                            output = 150.0;
                            break;
                        case "D":
                            output = 130.0;
                            break;
                        case "C":
                            output = 110.0;
                            break;
                        case "B":
                            output = 90.0;
                            break;
                        case "A":
                            output = 70.0;
                            break;
                        case "A+":
                            output = 60.0;
                            break;
                        case "A++":
                            output = 50.0;
                            break;
                        case "A+++":
                            output = 40.0;
                            break;
                        // A missing or unrecognised label gives 70, the A value, not the 200 that
                        // EzieApparaatVerbruikType.Onbekend gives.
                        default:
                            output = 70.0;
                            break;
                    }
                    break;
                case EzieApparaatType.Vaatwasser:
                    switch (Labelklasse)
                    {
                        case "G":
                            // Vaatwasser drops 50 from G to F and 60 per class from F to A (1250
                            // down to 950). The 350 between A and A+++ is split as 120, 115 and
                            // 115.
                            output = 1300.0;
                            break;
                        case "F":
                            output = 1250.0;
                            break;
                        case "E":
                            output = 1190.0;
                            break;
                        case "D":
                            output = 1130.0;
                            break;
                        case "C":
                            output = 1070.0;
                            break;
                        case "B":
                            output = 1010.0;
                            break;
                        case "A":
                            output = 950.0;
                            break;
                        case "A+":
                            output = 830.0;
                            break;
                        case "A++":
                            output = 715.0;
                            break;
                        case "A+++":
                            output = 600.0;
                            break;
                        default:
                            output = 950.0;
                            break;
                    }
                    break;
                case EzieApparaatType.Wasdroger:
                    switch (Labelklasse)
                    {
                        case "G":
                            // Wasdroger spreads the 2000 between G and A over six classes of 333.3
                            // each, rounded to whole numbers (3667, 3333, 3000, 2667, 2333, 2000),
                            // then steps by 200 down to 1400. The default is G's 4000, so an
                            // unreadable label counts as the least efficient class.
                            output = 4000.0;
                            break;
                        case "F":
                            output = 3667.0;
                            break;
                        case "E":
                            output = 3333.0;
                            break;
                        case "D":
                            output = 3000.0;
                            break;
                        case "C":
                            output = 2667.0;
                            break;
                        case "B":
                            output = 2333.0;
                            break;
                        case "A":
                            output = 2000.0;
                            break;
                        case "A+":
                            output = 1800.0;
                            break;
                        case "A++":
                            output = 1600.0;
                            break;
                        case "A+++":
                            output = 1400.0;
                            break;
                        default:
                            output = 4000.0;
                            break;
                    }
                    break;
                case EzieApparaatType.Wasmachine:
                    switch (Labelklasse)
                    {
                        case "G":
                            // Wasmachine falls by 100 per class from G to A, then splits the 200
                            // between A and A+++ into thirds of 66.7, rounded to 833, 767 and 700.
                            // The default treats an unknown label as G.
                            output = 1500.0;
                            break;
                        case "F":
                            output = 1400.0;
                            break;
                        case "E":
                            output = 1300.0;
                            break;
                        case "D":
                            output = 1200.0;
                            break;
                        case "C":
                            output = 1100.0;
                            break;
                        case "B":
                            output = 1000.0;
                            break;
                        case "A":
                            output = 900.0;
                            break;
                        case "A+":
                            output = 833.0;
                            break;
                        case "A++":
                            output = 767.0;
                            break;
                        case "A+++":
                            output = 700.0;
                            break;
                        default:
                            output = 1500.0;
                            break;
                    }
                    break;
                case EzieApparaatType.Waterbed:
                    switch (Labelklasse)
                    {
                        // Waterbed uses three bands instead of per-class steps. G–D gives 600, C–A
                        // gives 350 and A+ and up gives 160, matching Traditioneel, Zuinig and
                        // ExtraZuinig.
                        case "G":
                        case "F":
                        case "E":
                        case "D":
                            output = 600.0;
                            break;
                        case "C":
                        case "B":
                        case "A":
                            output = 350.0;
                            break;
                        case "A+":
                        case "A++":
                        case "A+++":
                            output = 160.0;
                            break;
                        // An unknown label lands in the middle band here, whereas Wasmachine and
                        // Wasdroger fall back to the value for G.
                        default:
                            output = 350.0;
                            break;
                    }
                    break;
                // As in the enum overload, these four types ignore the label, so null or any text
                // gives the same fixed figure.
                case EzieApparaatType.Aquarium:
                    output = 788.0;
                    break;
                case EzieApparaatType.Sauna:
                    output = 415.0;
                    break;
                case EzieApparaatType.Zonnebank:
                    output = 140.0;
                    break;
                case EzieApparaatType.Zwembad:
                    output = 4000.0;
                    break;
            }

            // As in the enum overload, results range from 0.0 to 4000.
            return output;
        }

        /// <summary>
        /// Water per use by efficiency class. Only Wasmachine, Vaatwasser and Aquarium have
        /// entries, and every other type returns 0.0.
        /// </summary>
        public static double ApparaatWater(EzieApparaatType ApparaatType, EzieApparaatVerbruikType VerbruikType)
        {
            // Only the three types below have entries. For Wasmachine and Vaatwasser, an integer
            // VerbruikType that names no member also leaves 0.0, since the inner switches have no
            // default.
            double output = 0.0;

            switch (ApparaatType)
            {
                case EzieApparaatType.Wasmachine:
                    // Onbekend repeats Traditioneel for both Wasmachine (80) and Vaatwasser (25),
                    // so an unknown class is treated as the one using the most water.
                    switch (VerbruikType)
                    {
                        case EzieApparaatVerbruikType.Traditioneel:
                            output = 80.0;
                            break;
                        case EzieApparaatVerbruikType.Zuinig:
                            output = 55.0;
                            break;
                        case EzieApparaatVerbruikType.ExtraZuinig:
                            output = 35.0;
                            break;
                        case EzieApparaatVerbruikType.Onbekend:
                            output = 80.0;
                            break;
                    }
                    break;
                case EzieApparaatType.Vaatwasser:
                    switch (VerbruikType)
                    {
                        case EzieApparaatVerbruikType.Traditioneel:
                            output = 25.0;
                            break;
                        case EzieApparaatVerbruikType.Zuinig:
                            output = 18.0;
                            break;
                        case EzieApparaatVerbruikType.ExtraZuinig:
                            output = 13.0;
                            break;
                        case EzieApparaatVerbruikType.Onbekend:
                            output = 25.0;
                            break;
                    }
                    break;
                // Aquarium does not read VerbruikType, so every class, including an undefined one,
                // gives the same value.
                case EzieApparaatType.Aquarium:
                    // 60.0 / 7 ≈ 8.571. The double literal keeps this a floating-point division;
                    // 60 / 7 with two ints would give 8.
                    output = 60.0 / 7;
                    break;
            }

            return output;
        }

        /// <summary>
        /// Label version of ApparaatWater. Labels map onto the three bands G–D, C–A and A+ and up,
        /// with the same values as Traditioneel, Zuinig and ExtraZuinig. An unrecognised label or
        /// null gives the Traditioneel value.
        /// </summary>
        public static double ApparaatWater(EzieApparaatType ApparaatType, string Labelklasse)
        {
            // As in the enum overload, types other than these three return 0.0 for any label.
            double output = 0.0;

            switch (ApparaatType)
            {
                case EzieApparaatType.Wasmachine:
                    // The three bands are the same ones Waterbed uses in ApparaatVerbruik, but the
                    // defaults differ: here an unknown label takes the G–D band, where Waterbed
                    // takes the middle band.
                    switch (Labelklasse)
                    {
                        case "G":
                        case "F":
                        case "E":
                        case "D":
                            output = 80.0;
                            break;
                        case "C":
                        case "B":
                        case "A":
                            output = 55.0;
                            break;
                        case "A+":
                        case "A++":
                        case "A+++":
                            output = 35.0;
                            break;
                        default:
                            output = 80.0;
                            break;
                    }
                    break;
                case EzieApparaatType.Vaatwasser:
                    switch (Labelklasse)
                    {
                        case "G":
                        case "F":
                        case "E":
                        case "D":
                            output = 25.0;
                            break;
                        case "C":
                        case "B":
                        case "A":
                            output = 18.0;
                            break;
                        case "A+":
                        case "A++":
                        case "A+++":
                            output = 13.0;
                            break;
                        default:
                            output = 25.0;
                            break;
                    }
                    break;
                case EzieApparaatType.Aquarium:
                    // Both operands are double here, giving the same value of about 8.571 as 60.0
                    // / 7 in the enum overload, and the label is not read.
                    output = 60.0 / 7.0;
                    break;
            }

            return output;
        }

        /// <summary>
        /// Share of an appliance's use that counts as internal heat, in percent (0–100), not as a
        /// fraction. Divide by 100 before multiplying. For example, Wasdroger at 35 turns 2000 into
        /// 700.
        /// </summary>
        public static double ApparaatPercentage(EzieApparaatType ApparaatType)
        {
            // 0.0 remains for any type without a case below, including integer casts to
            // EzieApparaatType that name no member.
            double output = 0.0;

            switch (ApparaatType)
            {
                // Airco and Zwembad give no internal heat. Any type not listed here also returns
                // 0.0.
                case EzieApparaatType.Airco:
                case EzieApparaatType.Zwembad:
                    output = 0.0;
                    break;
                // Worked example: a Traditioneel Wasmachine has a yearly use of 1500 in
                // ApparaatVerbruik, and at 15 percent that gives 1500 * 15 / 100 = 225. Vaatwasser
                // at 25 turns its Traditioneel 1300 into 325.
                case EzieApparaatType.Wasmachine:
                    output = 15.0;
                    break;
                case EzieApparaatType.Vaatwasser:
                    output = 25.0;
                    break;
                case EzieApparaatType.Wasdroger:
                    output = 35.0;
                    break;
                // Overig is counted at 50 percent, unlike its 0.0 power in ApparaatVermogen.
                case EzieApparaatType.Overig:
                    output = 50.0;
                    break;
                // These eight types count their whole use, 100 percent. ElektrischeKachel is among
                // them although ApparaatVerbruik returns 0.0 for it, so the product of the two is
                // zero for that type.
                case EzieApparaatType.Koelkast:
                case EzieApparaatType.Televisie:
                case EzieApparaatType.Computer:
                case EzieApparaatType.ElektrischeKachel:
                case EzieApparaatType.Waterbed:
                case EzieApparaatType.Aquarium:
                case EzieApparaatType.Sauna:
                case EzieApparaatType.Zonnebank:
                    output = 100.0;
                    break;
            }

            return output;
        }
}

}
