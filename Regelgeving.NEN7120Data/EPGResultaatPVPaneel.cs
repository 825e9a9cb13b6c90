/*
 * Declares a result type with no members beyond an empty constructor.
 */
namespace Regelgeving.NEN7120Data
{
    public class EPGResultaatPVPaneel
    {
        public EPGResultaatPVPaneel()
        {
        }
    }
}
