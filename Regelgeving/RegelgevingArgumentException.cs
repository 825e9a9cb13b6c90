/*
 * Argument exception for this library that carries its own message texts. Because it derives from
 * ArgumentException, handlers for that type catch it too.
 */
namespace Regelgeving
{
    public class RegelgevingArgumentException : System.ArgumentException
    {
        /// <summary>
        /// Shared message texts for callers to pass as melding.
        /// </summary>
        public static readonly string ARRAY_NIET_EVEN_GROOT = "Array's niet even groot.";
        public static readonly string ONGELDIGE_TABEL_INDEX = "Ongeldige index voor tabel.";

        public RegelgevingArgumentException()
            : base()
        { }
        public RegelgevingArgumentException( string melding )
            : base( melding )
        { }
        /// <summary>
        /// Only a RegelgevingException can be wrapped as the inner exception.
        /// </summary>
        public RegelgevingArgumentException( string melding, RegelgevingException innerException )
            : base( melding, innerException )
        { }
    }
}
