/*
 * Holds a breadcrumb's title and search term; HeeftZoekTerm is true only for a non-empty term.
 */
namespace TelteNor.Models
{
    public class ZoekboomBreadCrumb
    {
        string mTerm = "";

        public string Titel { get; set; }
        public string Term
        {
            get => mTerm; set
            {
                mTerm = value;
            }
        }

        public bool HeeftZoekTerm => !string.IsNullOrEmpty(mTerm);
    }
}
