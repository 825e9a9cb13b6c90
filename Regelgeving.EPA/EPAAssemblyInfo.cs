using System;

namespace Regelgeving.EPA
{
    /// <summary>
    /// Bevat common gegevens specifiek voor deze versie.
    /// </summary>
    public class EPAAssemblyInfo
    {
		/// <summary>
		/// Configuratie
		/// </summary>
        public const string Configuration = "Release";
        /// <summary>
        /// Bedrijf
        /// </summary>
		public const string Company       = "Voorbeeld Software";
        /// <summary>
        /// Naam van project
        /// </summary>
		public const string Product       = "EPA";
        /// <summary>
        /// Copyright
        /// </summary>
		public const string Copyright     = "Copyright © 2024 Voorbeeld Software BV";
        /// <summary>
        /// Handelsmerk
        /// </summary>
		public const string Trademark     = "";
        /// <summary>
        /// Cultuur
        /// </summary>
		public const string Culture       = "";
        /// <summary>
        /// Version
        /// </summary>
		public const string Version       = "1.0.1";		
    }
}
