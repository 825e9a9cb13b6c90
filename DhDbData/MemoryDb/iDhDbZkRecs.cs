namespace DhDbData.MemoryDb
{
    /// <summary>
    /// A bouwobject record of a search session: DhDbZkBoRec, or a (knijp)filter-bouwobject
    /// record DhDbZkFboRec / DhDbZkKfboRec.
    /// </summary>
    internal interface iDhDbZkXBoRec
    {
    }

    /// <summary>
    /// A filter-bouwobject record of a search session (DhDbZkFboRec or DhDbZkKfboRec).
    /// </summary>
    internal interface iDhDbZkXFBoRec
    {
    }

    /// <summary>
    /// An opbouw-item-relatie record of a search session, up (DhDbZkUpOirRec) or down
    /// (DhDbZkDnOirRec).
    /// </summary>
    internal interface iDhDbZkOirRec
    {
    }
}
