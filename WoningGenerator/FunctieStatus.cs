/*
 * A status named by Naam, with four predefined names kept as static strings; two statuses count as
 * equal when their Naam hash codes match.
 */
using System;

namespace WoningGenerator
{
    public class FunctieStatus
    {
        public static String Geen = "Geen";
        public static String Geometrie = "Geometrie";
        public static String Gebouwmodel = "Gebouwmodel";
        public static String Energiepakket = "Energiepakket";

        public String Naam { get; set; }

        public FunctieStatus() { }

        public FunctieStatus(String naam)
        {
            Naam = naam;
        }

        /// <summary>
        /// Needs Naam set, since Equals calls it on both sides.
        /// </summary>
        public override Int32 GetHashCode()
        {
            return Naam.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            return (obj is FunctieStatus) && (GetHashCode() == obj.GetHashCode());
        }
    }
}
