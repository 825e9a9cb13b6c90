namespace DhDbData
{
    /// <summary>
    /// <para>Definitie van waarde bij eigenschappen.</para> 
    /// <para>Wordt gebruikt door de Eigenschap-functies XXX_SetWaardeStatus en XXX_GetWaardeStatus.</para>
    /// </summary>
    public enum DhDbEigWaardeStatus : byte
    {
        /// <summary>
        /// Waardestatus onbepaald
        /// (equivalent met NULL in DB)
        /// </summary>
        DhOnbepaald = 0x00,
        /// <summary>
        /// Een vaste waarde (vast as in: icm BASIS).
        /// Developersinformatie.
        /// Database bevat in dit geval optioneel de berekende waarde.
        /// </summary>
        DhVast = 0x01,
        /// <summary>
        /// Een ingevulde eigenschaporeis.
        /// Uitsluitend user invulling.
        /// Database bevat in dit geval ingevoerde waarde.
        /// </summary>
        DhInvoer = 0x02,
        /// <summary>
        /// Een berekende eigenschaporeis.
        /// Developersberekening.
        /// Database bevat in dit geval berekende waarde.
        /// </summary>
        DhBerekenbaar = 0x03
    }
}
