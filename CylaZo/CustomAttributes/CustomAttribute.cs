using System;

namespace CylaZo.CustomAttributes
{
    /// <summary>
    /// Soorten vaste eigenschappen die een enum-waarde kan dragen.
    /// </summary>
    public enum CustomAttributes
    {
        Kleur,
        SkipMeasure
    }

    /// <summary>
    /// Koppelt een naam en waarde aan een veld (bijv. XmlName of Kleur van een enum-waarde).
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    public class CustomAttribute : Attribute
    {
        public string Naam { get; private set; }
        public string Waarde { get; private set; }

        public CustomAttribute(string naam, string waarde)
        {
            Naam = naam;
            Waarde = waarde;
        }

        public CustomAttribute(CustomAttributes soort, string waarde) : this(soort.ToString(), waarde)
        {
        }
    }
}
