namespace DhDbData
{
    /// <summary>
    /// <para>In deze static klasse worden strings gedefinieerd die als meldingen gebruikt worden
    /// bij de exception-handeling van die database-functies die plagbaar zijn.</para>
    /// </summary>
    internal static class DhDbMelding
    {
        // --- Plagbare functies
        internal const string ToevoegenMislukt = "Toevoegen mislukt";
        /// <summary>
        /// Used as exception messages for functions whose failures are reported rather than
        /// absorbed. Each text names its own operation, so keep them distinct.
        /// </summary>
        internal const string ToevoegenAllenMislukt = "Toevoegen allen mislukt";
        internal const string VerwijderenMislukt = "Verwijderen mislukt";
        internal const string LezenMislukt = "Lezen mislukt";
        internal const string LijstLezenMislukt = "Lijst lezen mislukt";
        internal const string WijzigenMislukt = "Wijzigen mislukt";
        internal const string BestaatMislukt = "Bestaat-functie mislukt";

        // --- Robuuste functies
        internal const string ObjectGeconstrueerd = "Maak DB-opdracht:";
    }
}
