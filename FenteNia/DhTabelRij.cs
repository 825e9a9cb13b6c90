/*
 * Holds one table row: an id and its list of cell values, both empty on construction.
 */
namespace FenteNia
{
    /// <summary>
    /// Een rij bestaat uit een combinatie van Id en celwaarden.
    /// </summary>
    public class DhTabelRij
    {
        public DhTabelRij()
            : base()
        {
            mRijId = "";
            mCelWaarden = new System.Collections.Generic.List<string>();
        }


        public string Id
        {
            get { return mRijId; }
            set { mRijId = value; }
        }
        /// <summary>
        /// As filled by DhReTabelDocument, this list also contains the id as its first cell.
        /// </summary>
        public System.Collections.Generic.List<string> CelWaarden
        {
            get { return mCelWaarden; }
            set { mCelWaarden = value; }
        }

        private string mRijId;
        private System.Collections.Generic.List<string> mCelWaarden;
    }
}
