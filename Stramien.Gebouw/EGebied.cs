namespace Stramien.Gebouw
{
    /// <summary>
    /// Schalen in een schaalset voor de gebieden van een ruimte; de lussen van de ruimtevlakken staan op 1:200.
    /// </summary>
    public static class EGebied
    {
        public const int Lusten = 7;
    }
}
