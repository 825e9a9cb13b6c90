/*
 * Extension helpers for display text and rounding. The bool and enum overloads give Dutch or short
 * labels, falling back to the enum name for members without a case. Rounding comes in three
 * styles: Math.Round, which sends midpoints to the even neighbour; Math.Floor of the value plus
 * one half, which sends midpoints up; and Math.Ceiling or Math.Floor after scaling by ten per
 * decimal. The string formatter rounds through Afronden and pads zeros so the text shows the
 * requested number of decimals.
 */
using System;
using System.Globalization;

namespace Regelgeving
{
    public static class Extensions
    {
        public static string ToStringNL(this bool janee)
        {
            if (janee)
                return "ja";
            else
                return "nee";
        }
        /// <summary>
        /// Null gives an empty string, so a missing answer prints blank rather than "nee".
        /// </summary>
        public static string ToStringNL(this bool? janee)
        {
            if (janee != null)
            {
                if ((bool)janee)
                    return "ja";
                else
                    return "nee";
            }
            return "";
        }

        /// <summary>
        /// afronden op 'aantalDecimalen'
        /// </summary>
        public static string ToString(this double getal, int aantalDecimalen)
        {
            // Formatted with the current culture, so the separator searched for is that culture's
            // decimal sign. For example, 1.5 with 2 decimals gives "1.50" by padding, 3 with 2
            // gives "3.00" through the else branch, and 2.7 with 0 gives "3".
            string resultaat = getal.ToString();
            bool extraco = false;
            
            int intDecimaalAfbreekIndex = resultaat.IndexOf(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
            if (intDecimaalAfbreekIndex != -1)
            {
                // Afronden uses Math.Round, which sends midpoints to the even digit, so 2.5 with 0
                // decimals gives "2", unlike Afronden() and Afronden1/2/3.
                double restTotaalWaarde = getal.Afronden( aantalDecimalen );
                resultaat = restTotaalWaarde.ToString();

                // Measured in the rounded text. For 9.999 with 2 decimals the rounded text "10"
                // has no separator, gives -1, and the branch below appends the separator and two zeros.
                intDecimaalAfbreekIndex = resultaat.IndexOf(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
                int intRestAantalDecimalen = intDecimaalAfbreekIndex == -1 ? -1 : resultaat.Length - (intDecimaalAfbreekIndex + 1);
                // The else below belongs to this if, not to the for loop.
                if ((intRestAantalDecimalen > 0) && (intRestAantalDecimalen < aantalDecimalen))
                    // als er aan het eind nul's (0) tekort zijn
                    for (int i = intRestAantalDecimalen; i < aantalDecimalen; i++)
                        resultaat += "0";
                else if ((intRestAantalDecimalen < 0) && (aantalDecimalen > 0))
                {
                    // zorg dat er wat aan het eind wordt aangevuld met 0
                    extraco = true;
                }
            }
            else if (aantalDecimalen > 0)
                extraco = true;
            // Runs when the text has no separator, such as a whole number, and decimals are
            // wanted.
            if (extraco)
            {
                resultaat = resultaat += NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
                for (int i = 0; i < aantalDecimalen; i++)
                    resultaat += "0";
            }
            return resultaat;
        }

        /// <summary>
        /// Shows fewer decimals as the value grows: 2 below 10, 1 below 100 and none above, so
        /// 12.345 gives "12.3". Negative values take the two-decimal branch. Rounding goes through
        /// Math.Round, so a midpoint can differ from AfrondenOpp: 57.25 shows "57.2" here, but
        /// AfrondenOpp gives 57.3.
        /// </summary>
        public static string ToStringOpp(this double getal)
        {
            if (getal < 10)
            {
                return getal.ToString(2);
            }
            if (getal < 100)
            {
                return getal.ToString(1);
            }
            return getal.ToString(0);
        }

        /// <summary>
        /// Uses the same bands as ToStringOpp but rounds half up with Math.Floor of the value plus
        /// one half: 57.25 becomes Floor(572.5 + 0.5) / 10 = 57.3.
        /// </summary>
        public static double AfrondenOpp(this double getal)
        {
            if (getal < 10)
            {
                return (Math.Floor(100 * getal + 0.5) / 100);
            }
            if (getal < 100)
            {
                return (Math.Floor(10 * getal + 0.5) / 10);
            }
            return (Math.Floor(getal + 0.5));
        }

        /// <summary>
        /// Two decimals up to and including 1, one decimal above, rounding half up: 1.25 gives 1.3
        /// and 0.125 gives 0.13.
        /// </summary>
        public static double AfrondenUglas(this double getal)
        {
            if (getal <= 1)
            {
                return (Math.Floor(100 * getal + 0.5) / 100);
            }
            return (Math.Floor(10 * getal + 0.5) / 10);
        }

        /// <summary>
        /// Math.Round sends midpoints to the even digit: 2.5 with 0 decimals gives 2.
        /// </summary>
        public static double Afronden(this double getal, int aantalDecimalen)
        {
            return Math.Round(getal, aantalDecimalen);
        }

        /// <summary>
        /// Rounds half toward the larger value: 2.5 gives 3 and -2.5 gives -2.
        /// </summary>
        public static double Afronden(this double getal)
        {
            return Math.Floor(getal + 0.5);
        }

        /// <summary>
        /// Afronden1, 2 and 3 scale by 10, 100 or 1000 and round half up the same way, so Afronden1
        /// turns 1.25 into 1.3.
        /// </summary>
        public static double Afronden1(this double getal)
        {
            return Math.Floor(10 * getal + 0.5) / 10;
        }

        public static double Afronden2(this double getal)
        {
            return Math.Floor(100 * getal + 0.5) / 100;
        }

        public static double Afronden3(this double getal)
        {
            return Math.Floor(1000 * getal + 0.5) / 1000;
        }

        /// <summary>
        /// Gives the whole number at or above the value, so -1.5 gives -1.
        /// </summary>
        public static double AfrondenNaarBoven(this double getal)
        {
            return Math.Ceiling(getal);
        }

        /// <summary>
        /// Voor getallen kleiner dan 10
        /// </summary>
        public static double AfrondenNaarBoven1(this double getal)
        {
            // Takes the ceiling after scaling by 10: 1.21 gives 1.3 and -1.29 gives -1.2.
            return Math.Ceiling(10 * getal) / 10;
        }

        public static double AfrondenNaarBoven2(this double getal)
        {
            return Math.Ceiling(100 * getal) / 100;
        }

        public static double AfrondenNaarBoven3(this double getal)
        {
            return Math.Ceiling(1000 * getal) / 1000;
        }

        /// <summary>
        /// Takes the floor after scaling, so negatives move away from zero: -1.21 gives -1.3.
        /// </summary>
        public static double AfrondenNaarBeneden1(this double getal)
        {
            return Math.Floor(10 * getal) / 10;
        }

        public static double AfrondenNaarBeneden2(this double getal)
        {
            return Math.Floor(100 * getal) / 100;
        }


        /// <summary>
        /// Scales by ten per decimal in a loop, takes the ceiling, then scales back as test; if the
        /// value still lies above test, one more step is added. For example, 1.234 with 2 decimals
        /// gives 123.4, then 124, and test 1.24 is not below 1.234, so the result is 1.24. With 0
        /// or a negative count the loops do nothing and this is plain Math.Ceiling.
        /// </summary>
        public static double AfrondenNaarBoven(this double getal, int aantalDecimalen)
        {
            double schaal = getal;
            for (int i = 0; i < aantalDecimalen; i++)
            {
                schaal = schaal * 10;
            }
            double restTotaalBoven = Math.Ceiling(schaal);

            // nu kijken of op de te geven precisie naar bovenafronden vereist is
            double test = restTotaalBoven;
            for (int i = 0; i < aantalDecimalen; i++)
            {
                test = test / 10;
            }

            if (getal - test > 0)
                restTotaalBoven = restTotaalBoven + 1;

            // nu deze schalen met
            double result = restTotaalBoven;
            for (int i = 0; i < aantalDecimalen; i++)
            {
                result = result / 10;
            }

            return result;
        }

        /// <summary>
        /// Ronde getal af naar boven met een tolerantie
        /// </summary>
        /// <param name="getal">Te afronden getal</param>
        /// <param name="aantalDecimalen">Aantal decimalen</param>
        /// <param name="tolerantie">getal met minimale waarde die nodig is voor correct afronden</param>
        /// <returns></returns>
        public static double AfrondenNaarBovenMetTolerantie(this double getal, int aantalDecimalen, double tolerantie)
        {
            double schaal = getal;
            for (int i = 0; i < aantalDecimalen; i++)
            {
                schaal = schaal * 10;
            }
            // Tolerantie is subtracted in scaled units here but in plain units in the check below.
            // For example, 1.2000001 with 2 decimals and tolerantie 0.001 gives 120.00001 - 0.001,
            // ceiling 120 and test 1.2; 1.2000001 - 1.2 - 0.001 is negative, so the result is 1.2
            // where AfrondenNaarBoven would give 1.21.
            double restTotaalBoven = Math.Ceiling(schaal - tolerantie);

            // nu kijken of op de te geven precisie naar bovenafronden vereist is
            double test = restTotaalBoven;
            for (int i = 0; i < aantalDecimalen; i++)
            {
                test = test / 10;
            }

            if (getal - test - tolerantie > 0)
                restTotaalBoven = restTotaalBoven + 1;

            // nu deze schalen met
            double result = restTotaalBoven;
            for (int i = 0; i < aantalDecimalen; i++)
            {
                result = result / 10;
            }

            return result;
        }

        /// <summary>
        /// Mirror of AfrondenNaarBoven with Math.Floor: 1.239 with 2 decimals gives 123.9, floor
        /// 123 and result 1.23. If test ends up above the value, one step is taken off.
        /// </summary>
        public static double AfrondenNaarOnder(this double getal, int aantalDecimalen)
        {
            double schaal = getal;
            for (int i = 0; i < aantalDecimalen; i++)
            {
                schaal = schaal * 10;
            }
            double restTotaalBoven = Math.Floor(schaal);

            // nu kijken of op de te geven precisie naar onderafronden vereist is
            double test = restTotaalBoven;
            for (int i = 0; i < aantalDecimalen; i++)
            {
                test = test / 10;
            }

            if (test - getal > 0)
                restTotaalBoven = restTotaalBoven - 1;

            // nu deze schalen met
            double result = restTotaalBoven;
            for (int i = 0; i < aantalDecimalen; i++)
            {
                result = result / 10;
            }

            return result;
        }



        /// <summary>
        /// Divides by veelvoud, takes the ceiling of the quotient less tolerantie and multiplies
        /// back: 10.2 with 0.5 gives Ceiling(20.4) * 0.5 = 10.5. A quotient only just above a whole
        /// number, such as 20.00000001, stays at 20. A veelvoud of 0 gives NaN, not an exception.
        /// </summary>
        public static double AfrondenOpVeelVoudNaarBoven(this double getal, double veelvoud, double tolerantie = 0.0000001)
        {
            return Math.Ceiling(getal / veelvoud - tolerantie) * veelvoud;
        }

        /// <summary>
        /// Mirror with Floor and tolerantie added, so a quotient just under a whole number, such as
        /// 2.99999999, counts as 3.
        /// </summary>
        public static double AfrondenOpVeelVoudNaarOnder(this double getal, double veelvoud, double tolerantie = 0.0000001)
        {
            return Math.Floor(getal / veelvoud + tolerantie) * veelvoud;
        }

        public static double AfrondenOpVeelVoud(this double getal, double veelvoud)
        {
            // Math.Round sends a midpoint quotient to the even neighbour: 0.75 with 0.5 gives 1.5,
            // which rounds to 2 for a result of 1.0, while 0.25 gives 0.5, which rounds to 0.
            return Math.Round(getal / veelvoud, 0) * veelvoud;
        }

        /// <summary>
        /// Numeric value of any enum member through Convert.ToInt16, so Onbekend gives -1. A value
        /// outside the short range throws OverflowException.
        /// </summary>
        public static int Index(this Enum e)
        {
            return Convert.ToInt16(e);
        }

        /// <summary>
        /// Dutch labels for GebruiksfunctieEnum; members without a case fall back to their plain
        /// enum name.
        /// </summary>
        public static string ToStringNL(this GebruiksfunctieEnum e)
        {
            switch (e)
            {
                case GebruiksfunctieEnum.BijeenkomstVoorKinderopvang:
                    return "Bijeenkomstfunctie voor kinderopvang";
                case GebruiksfunctieEnum.BijeenkomstOverig:
                    return "Bijeenkomstfunctie overig";
                case GebruiksfunctieEnum.Celfunctie:
                    return "Celfunctie";
                case GebruiksfunctieEnum.GezondheidszorgAndersDanMetBedgebied:
                    return "Gezondheidszorgfunctie anders dan met bedgebied";
                case GebruiksfunctieEnum.GezondheidszorgMetBedgebied:
                    return "Gezondheidszorgfunctie met bedgebied";
                case GebruiksfunctieEnum.Kantoorfunctie:
                    return "Kantoorfunctie";
                case GebruiksfunctieEnum.LogiesfunctieLogiesgebouw:
                    return "Logiesfunctie zijnde een logiesgebouw";
                case GebruiksfunctieEnum.LogiesfunctieNietLogiesgebouw:
                    return "Logiesfunctie niet zijnde een logiesgebouw";
                case GebruiksfunctieEnum.Onderwijsfunctie:
                    return "Onderwijsfunctie";
                case GebruiksfunctieEnum.SportfunctieAndersDanMatigVerwarmd:
                    return "Sportfunctie anders dan matig verwarmd";
                case GebruiksfunctieEnum.SportfunctieMatigVerwarmd:
                    return "Sportfunctie matig verwarmd";
                case GebruiksfunctieEnum.SportfunctieZwembad:
                    return "Sportfunctie met zwembad";
                case GebruiksfunctieEnum.Winkelfunctie:
                    return "Winkelfunctie";
                case GebruiksfunctieEnum.Woonfunctie:
                    return "Woonfunctie";
                case GebruiksfunctieEnum.WoonfunctieWoonwagen:
                    return "Woonfunctie woonwagen";
                case GebruiksfunctieEnum.OverigeGebruiksfunctie:
                    return "Overige gebruiksfunctie";
                default:
                    return e.ToString();
            }
        }

        /// <summary>
        /// Upper-case abbreviations matching what VanStringNaarOrientatie accepts. Any other value
        /// gives its lowercased enum name, and for -1 that name can be Onbekend, Unknown or
        /// Ongedefinieerd because they share the value.
        /// </summary>
        public static string ToShortString(this OrientatieEnum o)
        {
            switch (o)
            {
                case OrientatieEnum.Noord:
                    return "N";
                case OrientatieEnum.NoordOost:
                    return "NO";
                case OrientatieEnum.Oost:
                    return "O";
                case OrientatieEnum.ZuidOost:
                    return "ZO";
                case OrientatieEnum.Zuid:
                    return "Z";
                case OrientatieEnum.ZuidWest:
                    return "ZW";
                case OrientatieEnum.West:
                    return "W";
                case OrientatieEnum.NoordWest:
                    return "NW";
                default:
                    return o.ToString().ToLower();
            }
        }

        /// <summary>
        /// Case labels match by value, so aliases such as Exterior or Water get the same text.
        /// Members without a case, such as Binnen or Kruipruimte, give a lowercased enum name,
        /// which for shared values may be an alias name.
        /// </summary>
        public static string ToStringNL(this BegrenzingTypeEnum e)
        {
            switch (e)
            {
                case BegrenzingTypeEnum.AOR:
                    return "aangrenzende onverwarmde ruimte";
                case BegrenzingTypeEnum.AOS:
                    return "aangrenzende onverwarmde serre";

                case BegrenzingTypeEnum.BuitenGrond:
                    return "grond";
                case BegrenzingTypeEnum.BuitenLucht:
                    return "buitenlucht";
                case BegrenzingTypeEnum.BuitenWater:
                    return "water";
                case BegrenzingTypeEnum.SterkGeventileerd:
                    return "sterk geventileerde ruimte";
                default:
                    return e.ToString().ToLower();
            }
        }

        /// <summary>
        /// Shorter labels with the same lowercased-name fallback as ToStringNL.
        /// </summary>
        public static string ToShortStringNL(this BegrenzingTypeEnum e)
        {
            switch (e)
            {
                case BegrenzingTypeEnum.AOR:
                    return "AOR";
                case BegrenzingTypeEnum.AOS:
                    return "AOS";

                case BegrenzingTypeEnum.BuitenGrond:
                    return "grond";
                case BegrenzingTypeEnum.BuitenLucht:
                    return "lucht";
                case BegrenzingTypeEnum.BuitenWater:
                    return "water";
                case BegrenzingTypeEnum.SterkGeventileerd:
                    return "sterk geventileerd";
                default:
                    return e.ToString().ToLower();
            }
        }

        
    }
}
