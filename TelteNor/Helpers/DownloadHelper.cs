/*
 * Declares DownloadHelper with one nested byte-based enum, DownloadStatus, holding four status
 * codes.
 */
using DhObject;
using LorsaLin;
using DhDocument;


namespace TelteNor.Helpers
{
    public class DownloadHelper
    {


        public enum DownloadStatus : byte
        {
            SESSIE_VERLOPEN,
            GEEN_ZICHTBARE_INSTANTIE,
            BESTAND_NIET_IN_COLLECTIE,
            FOUTMELDING_GELOGGED
        }
    }
}
