/*
 * Internal class with only an empty constructor and no state.
 */
namespace ZenneZo
{
    internal class RevitNaamgevingStandaard
    {
        public RevitNaamgevingStandaard()
        {
        }
    }
}
