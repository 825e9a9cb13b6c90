using DhDbData.MemoryDb;
using System;

namespace DhDbData
{
    #region DhDbItemType

    /// <summary>
    /// <para>Onderstaand type is equivalent met wat in DB-context ItemType wordt genoemd.</para>
    /// </summary>
    public enum DhDbItemType
    {
        /// <summary>
        /// Onbepaald
        /// </summary>
        Onbepaald = 0,
        /// <summary>
        /// Eigenschap
        /// </summary>
        Eigenschap,
        /// <summary>
        /// Eis
        /// </summary>
        Eis,
        /// <summary>
        /// Mee-gekleurd deelobject
        /// </summary>
        Deelobject,
        /// <summary>
        /// Opbouw
        /// </summary>
        Opbouw,
        /// <summary>
        /// Vrije relatie
        /// </summary>
        VrijeRelatie,
    }

    #endregion DhDbItemType

    #region DhDbItemTypeFlags

    /// <summary>
    /// <para>Alleen nodig in het geval bie gefilterde GEEFMENIEUwZO opdrachten,
    /// waarvan er slechts enkele werkelijk gebruikt worden.</para>
    /// </summary>
    [Flags]
    public enum DhDbItemTypeFlags
    {
        /// <summary>
        /// Niets
        /// </summary>
        Onbepaald,
        /// <summary>
        /// Eigenschap
        /// </summary>
        Eigenschap = 0x0001,
        /// <summary>
        /// Eis
        /// </summary>
        Eis = 0x0002,
        /// <summary>
        /// Mee-gekleurd deelobject
        /// </summary>
        Deelobject = 0x0004,
        /// <summary>
        /// Opbouw
        /// </summary>
        Opbouw = 0x0008,
        /// <summary>
        /// Vrije relatie
        /// </summary>
        VrijeRelatie = 0x0010,
    }

    #endregion DhDbItemTypeFlags
}
