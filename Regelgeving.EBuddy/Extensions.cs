using System;

namespace Regelgeving.EBuddy
{
    /// <summary>
    /// Defines a number of language function to allow specific language functions to be need
    /// (implemented acording the .net specifications).
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// An extended string search comparing character wise with same results as <see cref="ContainsNL(string, string)"/> for given characters.
        /// </summary>
        /// <param name="Content">The reference content.</param>
        /// <param name="RefA">The first character to compare when {[a|b]}.</param>
        /// <param name="RefB">The second character to compare when {[a|b]}.</param>
        /// <returns>True when the raeference content includes the given reference A or B.</returns>
        public static bool Contains(this string Content, char RefA, char RefB)
        {
            bool result = false;
            string sL = Content.ToLower();
            // The content is lowered but RefA and RefB are not, so an upper-case reference
            // character can never match.
            if (sL.IndexOfAny(new char[] { RefA, RefB }) > -1)
                result = true;
            return result;
        }

        /// <summary>
        /// Checks if the string contains any of the given refences. If so the result will go true.
        /// </summary>
        /// <param name="Content">The reference content.</param>
        /// <param name="Ref">The references to compare with.</param>
        /// <param name="Ref2">An optional second reference to compare with.</param>
        /// <returns>True when the raeference content includes the given reference A or B.</returns>
        public static bool Contains(this string Content, string Ref, string Ref2 = null)
        {
            // The second reference is only tried when the first gives no match, so a null Ref2 is
            // never passed on.
            bool result = Content.ContainsNL(Ref);
            if (!result && Ref2 != null)
                result = Content.ContainsNL(Ref2);
            return result;
        }

        /// <summary>
        /// An extended  linguistic independent string search mechanism which checks the content for the reference.
        /// </summary>
        /// <param name="Content">The reference content.</param>
        /// <param name="Ref">The reference with braces ({}) to ignore parts and (|) to select one of.</param>
        /// <returns>True when the raeference content includes the given reference.</returns>
        public static bool ContainsNL(this string Content, string Ref)
        {
            // Reads Ref one character at a time and builds apred, the literal text that is finally
            // searched for. Braces and parentheses mark optional or alternative parts; apreds
            // is the text that apred is compared against when a part closes.
            bool processing = Ref.Length > 0;
            // c starts at the first character of Ref, so every character is processed.
            string c = Ref.Length > 0 ? Ref.Substring(0, 1) : "";
            string apred = "";
            string apreds = "";
            // An empty Ref skips the loop, so no character is stripped from it.
            string s = Ref;
            bool resbrace = false;
            int resCount = 0;
            // Ends once every character has been taken from s. Each pass removes exactly one
            // character.
            while (processing)
            {
                switch (c)
                {
                    case "{":
                        resbrace = true;
                        // Counts nested open braces so that a closing brace inside an outer brace
                        // keeps resbrace set.
                        resCount++;
                        break;
                    case "}":
                        resCount--;
                        resbrace = false;
                        // The depth never drops below zero, so a stray closing brace leaves no
                        // negative count behind.
                        if (resCount > 0)
                            resbrace = true;
                        else
                            resCount = 0;
                        // Recursive call. When the collected text already holds apred, the
                        // optional part is dropped from the search text.
                        if (apreds.ContainsNL(apred))
                            apred = "";
                        apreds = "";
                        break;
                    case "(":
                        resbrace = true;
                        break;
                    case ")":
                        resbrace = false;
                        if (apreds.ContainsNL(apred))
                            apred = "";
                        apreds = "";
                        break;
                    case "|":
                        // A bar inside braces is part of the optional text and is skipped with it.
                        if (resCount > 0)
                            break;
                        // At a bar, the content is checked for the alternative just closed off; a
                        // match ends the search, else collecting starts over for the next alternative.
                        if (Content.ToLower().Contains(apred.ToLower()))
                            return true;
                        apred = "";
                        break;
                    default:
                        // Text inside braces is optional and is left out of the search text.
                        if (resCount == 0)
                            apred = apred + c;
                        break;
                }
                s = s.Substring(1);
                if (s.Length == 0)
                    processing = false;
                else
                    c = s.Substring(0, 1);
            }
            // Same check as at a closing brace, applied to whatever text is left once the
            // reference is used up.
            if (apreds.Length > 0 && apreds.ContainsNL(apred))
                apred = "";

            // Case-insensitive search. If apred ends up empty, string.Contains returns true for
            // any content.
            return Content.ToLower().Contains(apred.ToLower());
        }

        /// <summary>
        /// A string conversion method so that the value is converted to a specific string.
        /// </summary>
        /// <param name="DeviceType">The device type.</param>
        /// <returns>A string.</returns>
        public static string ToStringNL(this DeviceTypeEnum DeviceType)
        {
            string result = "";
            switch (DeviceType)
            {
                case DeviceTypeEnum.Aquarium:
                    result = "Aquarium";
                    break;
                case DeviceTypeEnum.Refridgerator:
                    result = "Koelkast";
                    break;
                case DeviceTypeEnum.RefridgeratorDoor:
                    result = "Koelkast (met diepvries)";
                    break;
                case DeviceTypeEnum.RefridgeratorFreezerChest:
                    result = "Koelkast met kist aparte diepvries";
                    break;
                case DeviceTypeEnum.FreezerChest:
                    result = "Vrieskist";
                    break;
                case DeviceTypeEnum.FreezerCupboard:
                    result = "Vriezer";
                    break;
                case DeviceTypeEnum.RefridgeratorWineCooler:
                    result = "Wijnkoeler";
                    break;
                case DeviceTypeEnum.RefridgeratorMarble:
                    result = "Koelkast (marmer)";
                    break;
                case DeviceTypeEnum.CoffeeDripFilter:
                    result = "Koffiezetapp.";
                    break;
                case DeviceTypeEnum.Airconditioner:
                    result = "Airco";
                    break;
                case DeviceTypeEnum.ElectricHeater:
                    result = "Elek. straalkach.";
                    break;
                case DeviceTypeEnum.ElectricHeaterCeramic:
                    result = "Keramische straalkachel";
                    break;
                case DeviceTypeEnum.ElectrickHeaterHalogen:
                    result = "Halogeenstraalkachel";
                    break;
                case DeviceTypeEnum.ElectricHeaterFan:
                    result = "Ventilatorkachel";
                    break;
                case DeviceTypeEnum.CDPlayerDVDPlayer:
                    result = "CD/DVD/BR-speler";
                    break;
                case DeviceTypeEnum.Jacuzzi:
                    result = "Jacuzzi";
                    break;
                case DeviceTypeEnum.Clock:
                    result = "Klok";
                    break;
                case DeviceTypeEnum.Laptop:
                    result = "Laptop";
                    break;
                case DeviceTypeEnum.PlayStation3:
                    result = "PlayStation 3";
                    break;
                case DeviceTypeEnum.Xbox360:
                    result = "Xbox 360";
                    break;
                case DeviceTypeEnum.PcDesktop:
                    result = "PC (bureaublad)";
                    break;
                case DeviceTypeEnum.PCDesktopEnergySaver:
                    result = "PC (bureaublad, 80 Plus)";
                    break;
                case DeviceTypeEnum.PCComponentMonitorPlasma:
                    result = "Computer, Comp., Plasma";
                    break;
                case DeviceTypeEnum.PCComponentMonitorLCD:
                    result = "Computer, Comp., LCD";
                    break;
                case DeviceTypeEnum.PCComponentMonitorLED:
                    result = "Computer, Comp., LED";
                    break;
                case DeviceTypeEnum.PCComponentMonitorCRT:
                    result = "Computer, Comp., CRT";
                    break;
                case DeviceTypeEnum.PondPump:
                    result = "Vijverpomp";
                    break;
                case DeviceTypeEnum.Records:
                    result = "Platenspeler";
                    break;
                case DeviceTypeEnum.Sauna:
                    result = "Sauna";
                    break;
                case DeviceTypeEnum.SaunaInfrared:
                    result = "Infrarood sauna";
                    break;
                case DeviceTypeEnum.MicrowaveOvenSmall:
                    result = "Industrieel (klein)";
                    break;
                case DeviceTypeEnum.MicrowaveOvenLarge:
                    result = "Magnetron 900W";
                    break;
                case DeviceTypeEnum.MicrowaveOvenIntegrated:
                    result = "Magnetron (ingeb.)";
                    break;
                case DeviceTypeEnum.BeerTap:
                    result = "Biertap";
                    break;
                case DeviceTypeEnum.Tablet:
                    result = "Tablet (oplader)";
                    break;
                case DeviceTypeEnum.Smartphone:
                    result = "Smartphone (oplader)";
                    break;
                case DeviceTypeEnum.Stereo:
                    result = "Stereo installatie";
                    break;
                case DeviceTypeEnum.TanningBed:
                    result = "Zonnebank";
                    break;
                case DeviceTypeEnum.Modem:
                    result = "ADSL Modem";
                    break;
                case DeviceTypeEnum.TrayTableSmall:
                    result = "Dienblad (klein)";
                    break;
                case DeviceTypeEnum.TrayTableLarge:
                    result = "Dienblad (groot)";
                    break;
                case DeviceTypeEnum.TelevisionTube:
                    result = "TV (beeldbuis)";
                    break;
                case DeviceTypeEnum.TelevisionPlasma:
                    result = "TV (plasma)";
                    break;
                case DeviceTypeEnum.TelevisionLCD:
                    result = "TV (LCD)";
                    break;
                case DeviceTypeEnum.TelevisionLED:
                    result = "TV (LED)";
                    break;
                case DeviceTypeEnum.TelevisionOLED:
                    result = "TV (OLED)";
                    break;
                case DeviceTypeEnum.Toaster:
                    result = "Broodrooster";
                    break;
                case DeviceTypeEnum.Towelsetter:
                    result = "Handdoekwarmer";
                    break;
                case DeviceTypeEnum.Iron:
                    result = "Strijkijzer";
                    break;
                case DeviceTypeEnum.VacuumCleaner:
                    result = "Stofzuiger";
                    break;
                case DeviceTypeEnum.Dishwasher:
                    result = "Vaatwasser";
                    break;
                case DeviceTypeEnum.DishwasherDrawer:
                    result = "Vaatwasser (lade)";
                    break;
                case DeviceTypeEnum.WashingMachine:
                    result = "Wasmachine";
                    break;
                case DeviceTypeEnum.TumbleDryerDrain:
                    result = "Wasdroger ws. ledemg.";
                    break;
                case DeviceTypeEnum.TumbleDryerWarmAir:
                    result = "Wasdroger hete lucht.";
                    break;
                case DeviceTypeEnum.WaterbedHardside:
                    result = "Waterbed (hardside)";
                    break;
                case DeviceTypeEnum.WaterbedSoftside:
                    result = "Waterbed (softside)";
                    break;
                case DeviceTypeEnum.WaterbedLightweight:
                    result = "Waterbed (lichtgewicht)";
                    break;
                case DeviceTypeEnum.SewingMachine:
                    result = "Naaimachine";
                    break;
                // All three soundbar variants share one label, so they cannot be told apart by
                // description.
                case DeviceTypeEnum.SoundbarTwoChannels:
                    result = "Soundbar";
                    break;
                case DeviceTypeEnum.SoundbarFiveChannels:
                    result = "Soundbar";
                    break;
                case DeviceTypeEnum.SoundbarFourChannels:
                    result = "Soundbar";
                    break;
                case DeviceTypeEnum.LampCompactsPL:
                    result = "Lamp PL";
                    break;
                case DeviceTypeEnum.LampFluorescent:
                    result = "Lamp TL";
                    break;
                case DeviceTypeEnum.LampFluocompactsE27:
                    result = "Lamp SL (E27)";
                    break;
                case DeviceTypeEnum.LampFluocompactsE14:
                    result = "Lamp SL (E14)";
                    break;
            }
            return result;
        }
    }
}
