using System;
using System.Collections.Generic;
using CYMELIA;

namespace TelteNor.Models
{
    /// <summary>
    /// Een fabrikant zoals het portaal hem toont, een per bedrijf; opnieuw maakt hem vers uit het bedrijf.
    /// </summary>
    public class Fabrikant
    {
        private static Dictionary<Guid, Fabrikant> mFabrikanten = new Dictionary<Guid, Fabrikant>();

        public BedrInfo BedrInfo { get; private set; }

        public string Naam
        {
            get { return BedrInfo.Naam; }
        }

        public static Fabrikant Get(BedrInfo bedrijf, bool opnieuw)
        {
            Fabrikant lFabrikant;
            if (opnieuw || !mFabrikanten.TryGetValue(bedrijf.BOID, out lFabrikant))
            {
                lFabrikant = new Fabrikant { BedrInfo = bedrijf };
                mFabrikanten[bedrijf.BOID] = lFabrikant;
            }
            return lFabrikant;
        }
    }
}
