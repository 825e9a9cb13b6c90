/*
 * A GebouwbrokLink subclass whose Copy passes the current Gebouwbrok to the constructor, which
 * assigns it to the new link.
 */
namespace CylaZo.BlokDefinitie
{
    public class VervolgvraagLink : GebouwbrokLink
    {
        public VervolgvraagLink() { }
        public VervolgvraagLink(Gebouwbrok gebouwbrok) { Gebouwbrok = gebouwbrok; }

        public VervolgvraagLink Copy()
        {
            return new VervolgvraagLink(Gebouwbrok);
        }
    }
}
