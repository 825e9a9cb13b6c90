using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;

namespace AlbeNia
{
    /// <summary>
    /// Opent een bestaand PDF-bestand met PdfSharp, dat ook de nieuwere PDF-versies (object streams) leest.
    /// </summary>
    internal static class CompatiblePdfReader
    {
        internal static PdfDocument Open(string pad, PdfDocumentOpenMode modus)
        {
            return PdfReader.Open(pad, modus);
        }
    }
}
