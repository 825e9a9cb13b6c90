/*
 * Comparison modes for a custom property filter: contains or equals, each also negated.
 */
namespace CylaZo.Analyse
{
    public enum CustomPropertyFilterComparison
    {
        Contains,
        NotContains,
        Equals,
        NotEquals
    }
}
