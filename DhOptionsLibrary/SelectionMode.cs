namespace DhOptionsLibrary
{
    public enum SelectionMode
    {
        /// <summary>
        /// Modes for choosing many, one or no items.
        /// </summary>
        SelectionMany,
        SelectionOne,
        SelectionNone
    }
}
