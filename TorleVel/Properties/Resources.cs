/*
 * Serves the program's messages as constants and reads text, images and cursor data from resources
 * embedded in the assembly. Every getter goes through Stroom, which builds the manifest name from
 * the fixed prefix "TorleVel.Properties." plus the file name. Tekst reads the whole stream as a
 * string, Afbeelding decodes it into a bitmap and Pipet_cur copies its bytes. Nothing is cached,
 * so each property access opens the resource again and returns a new object that belongs to the
 * caller.
 */
namespace TorleVel.Properties
{
    using System.Drawing;
    using System.IO;

    /// <summary>
    /// De resources van TorleVel: meldingen, de schema's, het databasescript en de icoontjes (bestanden naast dit bestand).
    /// </summary>
    internal static class Resources
    {
        /// <summary>
        /// Being const, these strings are fixed at compile time and can be used wherever C#
        /// requires a constant expression.
        /// </summary>
        internal const string excArgumentInvalid = "De waarde is ongeldig.";
        internal const string excArgumentNull = "De waarde is null.";
        internal const string excConnectionClosed = "De verbinding met de database is gesloten.";
        internal const string excConnectionError = "Fout in de verbinding met de database.";
        internal const string excCrossingPaths = "Twee niveaus gebruiken dezelfde map.";
        internal const string excEntryWrongFormat = "Een gegeven heeft een verkeerd formaat.";
        internal const string excEnumerationInvalid = "De waarde is ongeldig (Enum).";
        internal const string excEqualPaths = "Bron en doel zijn dezelfde map.";
        internal const string excIOError = "Fout bij het gebruik van een bestand.";
        internal const string excIOReadError = "Fout bij het lezen van een bestand.";
        internal const string excIOWriteError = "Fout bij het schrijven van een bestand.";
        internal const string excIllegalUse = "Illegaal gebruik.";
        internal const string excIllegalVersion = "Ongeldige versie.";
        internal const string excNotAvailable = "De kleurenbibliotheek is niet beschikbaar.";
        internal const string excPathAbsent = "Het pad bestaat niet.";
        internal const string excPathInvalid = "Het pad is ongeldig.";
        internal const string excQueryExecutionFailed = "De query is niet uitgevoerd.";
        internal const string excSourceDatabaseAbsent = "De brondatabase bestaat niet.";
        internal const string excSourcePathAbsent = "Het bronpad bestaat niet.";
        internal const string excStringNullOrEmpty = "De tekst is null of leeg.";
        internal const string excXmlWrongFormat = "Het XML-bestand heeft een verkeerd formaat.";
        internal const string excXsdSyntaxError = "Syntaxfout in het XML-schema.";
        internal const string excXsdValidationError = "Het XML-document voldoet niet aan het schema.";

        /// <summary>
        /// Each access reads and decodes the embedded file again, so repeated use costs a full read
        /// every time.
        /// </summary>
        internal static string TorleVel_xsd { get { return Tekst("TorleVel.xsd"); } }
        internal static string TorleVel_config_v0_xsd { get { return Tekst("TorleVel_config_v0.xsd"); } }
        internal static string DhKleuren_definitie_sql { get { return Tekst("DhKleuren_definitie.sql"); } }

        /// <summary>
        /// Each access decodes the PNG again and returns a fresh Bitmap that the caller has to
        /// dispose.
        /// </summary>
        internal static Bitmap BuroBieb { get { return Afbeelding("BuroBieb.png"); } }
        internal static Bitmap SolsaRenBieb { get { return Afbeelding("SolsaRenBieb.png"); } }
        internal static Bitmap ProjectBieb { get { return Afbeelding("ProjectBieb.png"); } }
        internal static Bitmap OnbepaaldBieb { get { return Afbeelding("OnbepaaldBieb.png"); } }
        internal static Bitmap GeenKleur { get { return Afbeelding("GeenKleur.png"); } }
        internal static Bitmap GeenRGB { get { return Afbeelding("GeenRGB.png"); } }
        internal static Bitmap Oog { get { return Afbeelding("Oog.png"); } }
        internal static Bitmap Pipet { get { return Afbeelding("Pipet.png"); } }

        /// <summary>
        /// The cursor comes back as a byte array rather than a stream, so the resource stream can
        /// be closed before the getter returns.
        /// </summary>
        internal static byte[] Pipet_cur
        {
            get
            {
                using (Stream s = Stroom("Pipet.cur"))
                using (MemoryStream m = new MemoryStream())
                {
                    // CopyTo reads from the stream's current position to its end, and a newly
                    // opened manifest stream starts at position 0, so the whole file is copied.
                    s.CopyTo(m);
                    return m.ToArray();
                }
            }
        }

        /// <summary>
        /// The name must match the embedded resource exactly, including its extension. For a name
        /// that is not embedded, GetManifestResourceStream returns null, and the StreamReader or
        /// Bitmap built on it then throws.
        /// </summary>
        private static Stream Stroom(string Naam)
        {
            return typeof(Resources).Assembly.GetManifestResourceStream("TorleVel.Properties." + Naam);
        }

        private static string Tekst(string Naam)
        {
            // This StreamReader constructor honours a byte-order mark and otherwise reads UTF-8.
            // Disposing the reader also closes the resource stream.
            using (StreamReader r = new StreamReader(Stroom(Naam)))
            {
                return r.ReadToEnd();
            }
        }

        private static Bitmap Afbeelding(string Naam)
        {
            using (Stream s = Stroom(Naam))
            using (Bitmap b = new Bitmap(s))
            {
                // A Bitmap created from a stream needs that stream for as long as it lives.
                // Copying it into a new Bitmap detaches the result, so both the stream and the
                // temporary bitmap can be disposed here.
                return new Bitmap(b);
            }
        }
    }
}
