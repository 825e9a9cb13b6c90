/*
 * Exception type for NEN 7120 failures; it forwards message and inner exception to Exception, and
 * the inner one must itself be a NEN7120Exception.
 */
using System;

namespace Regelgeving.NEN7120
{
    public class NEN7120Exception : Exception
    {
        public NEN7120Exception()
            : base()
        {
        }

        public NEN7120Exception(string melding)
            : base(melding)
        {
        }

        public NEN7120Exception(string melding, NEN7120Exception innerException)
            : base(melding, innerException)
        {
        }
    }
}
