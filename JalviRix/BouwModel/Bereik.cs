/*
 * Declares an empty internal class with only a parameterless constructor.
 */
namespace JalviRix.BouwModel
{
    class Bereik
    {
        public Bereik()
        {
        }
    }
}
