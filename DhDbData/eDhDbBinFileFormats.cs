namespace DhDbData
{
    /// <summary>
    /// <para>Onderstaand formaten zijn aanwezig:</para> 
    /// <list type="bulleted">
    /// <item><description>S: Een DhDbBinFile met alleen Shadow-WINdows initialisatie-velden.</description></item>
    /// </list>
    /// </summary>
    internal enum eDhDbBinFileFormats
    {
        /// <summary>
        /// Onbepaald is 0, so an unset format is undetermined. S is the only defined format.
        /// </summary>
        Onbepaald,
        /// <summary>
        /// Een DhDbBinFile met alleen Shadow-WINdows initialisatie-velden.
        /// </summary>
        S
    }
}
