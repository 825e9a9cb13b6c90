namespace DhDbData
{
    /// <summary>
    /// False is 0, True is 1 and WeetNiet is 2, so default(DhDbInDbNivo) is False, not Onbepaald.
    /// The 0xff default must be set explicitly wherever it is wanted.
    /// </summary>
    public enum DhDbInDbNivo : byte
    {
        /// <summary>
        /// Regelt bestaan van een iDhDbAlgObject'/'iDhDbItem in de database.
        /// Is een mini-filter.
        /// </summary>
        False,
        /// <summary>
        /// Regelt bestaan van een iDhDbAlgObject'/'iDhDbItem in de database.
        /// Is een mini-filter.
        /// </summary>
        True,
        /// <summary>
        /// <para>Weet nog niet of iDhDbAlgObject'/'iDhDbItem in de database bestaat.</para>
        /// <para>Alleen deze enum-waarde leidt tot de noodzaak van een databank-lookup.
        /// (Alleen bij een WeetNiet zal bij een DhDbPartitie operatie daadwerkelijk het Plankenkaststel geraadpleegd worden.)</para>
        /// </summary>
        WeetNiet,
        /// <summary>
        /// Default-waarde
        /// </summary>
        Onbepaald = 0xff
    }
}
