/*
 * Supplies option lists and conversions for the EPA inputs. Two methods build lists of heating
 * appliance values for collective or individual installations, adding heat pumps and cogeneration
 * only when a main appliance is asked for. One maps free-text dwelling type text to WoningTypeEnum
 * by keyword search, and one snaps a roof slope in degrees to a 15-degree class. All methods are
 * static and keep no state, so they can be called in any order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Regelgeving.EPA
{
    public static class Enumeratie
    {
        /// <summary>
        /// Geeft een lijst terug met toestellen voor EPA t.b.v. collectieve installatie
        /// </summary>
        /// <param name="Hoofdtoestel">Geeft aan of het om een hoofdtoestel gaat Ja/Nee</param>
        /// <returns></returns>
        public static List<VerwarmingToestelEnum> VerwarmingstoestellenCollectief(bool Hoofdtoestel)
        {
            // A new list is built on every call, so callers may change it freely; the five boiler
            // types are valid for both main and secondary appliances.
            List<VerwarmingToestelEnum> list = new List<VerwarmingToestelEnum>();
            list.Add(VerwarmingToestelEnum.CRketel);
            list.Add(VerwarmingToestelEnum.VRketel);
            list.Add(VerwarmingToestelEnum.HR100ketel);
            list.Add(VerwarmingToestelEnum.HR104ketel);
            list.Add(VerwarmingToestelEnum.HR107ketel);
            // Only a main appliance may be a heat pump or cogeneration unit; with false the list
            // holds just the five boilers, with true it holds eleven entries.
            if (Hoofdtoestel)
            {
                list.Add(VerwarmingToestelEnum.WarmtepompBodem);
                list.Add(VerwarmingToestelEnum.WarmtepompGrondwater);
                list.Add(VerwarmingToestelEnum.WarmtepompLucht);
                list.Add(VerwarmingToestelEnum.WKK);
                list.Add(VerwarmingToestelEnum.MicroWKK);
                list.Add(VerwarmingToestelEnum.MicroWKKHRe);
            }
            return list;
        }

        /// <summary>
        /// Geeft een lijst terug met toestellen die behoren tot het enum VerwarmingToestelEnum behorende bij individuele installaties
        /// </summary>
        /// <returns></returns>
        public static List<VerwarmingToestelEnum> VerwarmingstoestellenIndividueel(bool Hoofd)
        {
            List<VerwarmingToestelEnum> list = new List<VerwarmingToestelEnum>();

            // Local electric and gas or oil heating appear only in the individual list, giving
            // seven entries when Hoofd is false.
            list.Add(VerwarmingToestelEnum.LokaleElektrischeVerwarming);
            list.Add(VerwarmingToestelEnum.LokaleGasOfOlieVerwarming);
            list.Add(VerwarmingToestelEnum.CRketel);
            list.Add(VerwarmingToestelEnum.VRketel);
            list.Add(VerwarmingToestelEnum.HR100ketel);
            list.Add(VerwarmingToestelEnum.HR104ketel);
            list.Add(VerwarmingToestelEnum.HR107ketel);
            // Unlike the collective list, large-scale WKK is not offered here, so a main
            // individual appliance gets twelve options.
            if (Hoofd)
            {
                list.Add(VerwarmingToestelEnum.WarmtepompBodem);
                list.Add(VerwarmingToestelEnum.WarmtepompGrondwater);
                list.Add(VerwarmingToestelEnum.WarmtepompLucht);
                list.Add(VerwarmingToestelEnum.MicroWKK);
                list.Add(VerwarmingToestelEnum.MicroWKKHRe);
            }
            return list;
        }

        /// <summary>
        /// Omzetten van string (woningtype) naar Enumeratie,
        /// de noodzaak komt omdat ikv isoleren op verschillende woningtypes kan worden losgelaten
        /// dus moet eerst het woningtype bekend/berekend worden
        /// </summary>
        /// <param name="TypeStr"></param>
        /// <returns></returns>
        public static WoningTypeEnum VanStringNaarWoningType(string TypeStr)
        {
            // Stays Onbekend when no keyword matches; a null TypeStr throws at ToLower instead.
            WoningTypeEnum typeEnum = WoningTypeEnum.Onbekend;
            // The first matching keyword wins, so the order of these checks matters: "hoekligging
            // galerij" gives GalerijApp, not Hoekwoning.
            if (TypeStr.ToLower().Contains("galerij"))
            {
                typeEnum = WoningTypeEnum.GalerijApp;
            }
            else if (TypeStr.ToLower().Contains("portiek"))
            {
                typeEnum = WoningTypeEnum.PortiekApp;
            }
            else if (TypeStr.ToLower().Contains("vrijstaand"))
            {
                typeEnum = WoningTypeEnum.Vrijstaand;
            }
            else if (TypeStr.ToLower().Contains("hoekligging"))
            {
                typeEnum = WoningTypeEnum.Hoekwoning;
            }
            else if (TypeStr.ToLower().Contains("tussenligging"))
            {
                typeEnum = WoningTypeEnum.Tussenwoning;
            }
            else if (TypeStr.ToLower().Contains("maisonette")
                || TypeStr.ToLower().Contains("onzelfstandige")
                || TypeStr.ToLower().Contains("overige"))
            {
                typeEnum = WoningTypeEnum.PortiekApp;
            }

            return typeEnum;
        }

        /// <summary>
        /// Helling van dak, maakt de enumeratie asv de Double
        /// </summary>
        /// <param name="Helling"></param>
        /// <returns></returns>
        public static HellingEnum VanDoubleNaarHelling(double Helling)
        {
             HellingEnum helling = HellingEnum.Onbekend;

            // Each threshold lies halfway between two classes, so the slope snaps to the nearest
            // multiple of 15: 40 degrees fails the 37.5 test but passes the 52.5 test, giving
            // Graden_45. Negative slopes give Graden_0; 82.5 and above, including values over 90
            // and NaN, give Graden_90.
            if (Helling < 7.5)
                helling = HellingEnum.Graden_0;
            else if (Helling < 22.5)
                helling = HellingEnum.Graden_15;
            else if (Helling < 37.5)
                helling = HellingEnum.Graden_30;
            else if (Helling < 52.5)
                helling = HellingEnum.Graden_45;
            else if (Helling < 67.5)
                helling = HellingEnum.Graden_60;
            else if (Helling < 82.5)
                helling = HellingEnum.Graden_75;
            else
                helling = HellingEnum.Graden_90;

            return helling;
        }
    }
}
