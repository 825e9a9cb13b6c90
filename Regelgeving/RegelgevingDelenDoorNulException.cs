/*
 * Division-by-zero exception for this library. Because it derives from DivideByZeroException,
 * handlers for that type catch it, and only a RegelgevingException can be passed as the inner
 * exception.
 */
namespace Regelgeving
{
    public class RegelgevingDelenDoorNulException : System.DivideByZeroException
    {
        public RegelgevingDelenDoorNulException()
            : base()
        { }
        public RegelgevingDelenDoorNulException( string melding )
            : base( melding )
        { }
        public RegelgevingDelenDoorNulException( string melding, RegelgevingException innerException )
            : base( melding, innerException )
        { }
    }
}
