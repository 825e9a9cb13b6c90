/*
 * Base exception for this library. Its constructors pass straight to Exception, and the inner
 * exception must itself be a RegelgevingException.
 */
namespace Regelgeving
{
    public class RegelgevingException : System.Exception
    {
        public RegelgevingException()
            : base()
        { }
        public RegelgevingException( string melding )
            : base( melding )
        { }
        public RegelgevingException( string melding, RegelgevingException innerException )
            : base( melding, innerException )
        { }
    }
}
