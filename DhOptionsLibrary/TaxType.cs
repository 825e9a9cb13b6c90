namespace DhOptionsLibrary
{
    /// <summary>
    /// Tax levels for cost parts; None is the default.
    /// </summary>
    public enum TaxType
    {
        None,
        Low,
        High
    }
}
