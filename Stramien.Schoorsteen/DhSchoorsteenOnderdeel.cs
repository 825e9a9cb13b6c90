/*
 * Declares an empty abstract class; it has no members, so it adds no behaviour.
 */
using DhObject;

namespace Stramien.Schoorsteen
{
    public abstract class DhSchoorsteenOnderdeel
    {
    }
}
