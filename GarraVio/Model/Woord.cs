using System;
using System.Collections.Generic;
using Activa.CoolStorage;

namespace GarraVio.Model
{
    public class Woord
    {
        /// <summary>
        /// Bepaalt het synoniem voor een woord
        /// </summary>
        /// <param name="synoniemen">Lijst met synoniemen</param>
        /// <param name="woord">Het te bepalen synoniem</param>
        /// <returns>Het SynoniemVoor-veld van het eerste tabelelement waarvan het Woord-veld overeenkomt met het gegeven woord, het gegeven woord indien niet gevonden </returns>
        public static string BepaalSynoniemBron(CSList<Synoniem> synoniemen, string woord)
        {
            // The comparison ignores case via ToLower, and the first matching entry wins.
            foreach (Synoniem element in synoniemen)
            {
                if (element.Woord.ToLower() == woord.ToLower())
                {
                    return element.SynoniemVoor;
                }
            }
            return woord;
        }

        /// <summary>
        /// Bepaalt aan welke woorden de Woord- en SynoniemVoor-velden gelijk zijn aan het gegeven woord
        /// </summary>
        /// <param name="synoniemen">Lijst met synoniemen</param>
        /// <param name="woord">Het te bepalen synoniem</param>
        /// <returns>Lijst met alle gevonden woorden, inclusief het gegeven woord</returns>
        public static List<string> BepaalAlleWoorden(CSList<Synoniem> synoniemen, string woord)
        {
            // Matches in both directions, ignoring case. The given word is always added last, so
            // the result is never empty. An entry with Woord "dak" and SynoniemVoor "kap" and the
            // word "DAK" give ["kap", "DAK"].
            List<string> lijst = new List<string>();
            foreach (Synoniem element in synoniemen)
            {
                if (string.Compare(element.Woord, woord, true) == 0)
                {
                    lijst.Add(element.SynoniemVoor);
                }
                else if (string.Compare(element.SynoniemVoor, woord, true) == 0)
                {
                    lijst.Add(element.Woord);
                }
            }
            lijst.Add(woord);
            return lijst;
        }
    }
}
