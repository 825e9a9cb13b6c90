using System;

namespace GarraVio
{
    /// <summary>
    /// Reads a document page that the product stores encoded. The decoder is not in the code and
    /// none is written here, so reading stops with NotSupportedException.
    /// </summary>
    public class GecodeerdHtmlDocument
    {
        public string Inlezen(string url)
        {
            throw new NotSupportedException("Gecodeerd document " + url + ": de decodering staat niet in de code");
        }
    }
}
