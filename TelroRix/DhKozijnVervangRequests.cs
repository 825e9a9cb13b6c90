/*
 * A list of replacement requests that also carries two replacement methods, one for profiles and
 * one for frame connections; callers set and read them freely, and nothing here checks them.
 */
using LorsaLin;


namespace TelroRix
{
    public class DhKozijnVervangRequests : DhKozijnList<DhKozijnVervangRequest>
    {
        #region private

        DhKozijnVervangMethodeProfiel mMethodeProfiel;
        DhKozijnVervangMethodeKaderaansluiting mMethodeGat;

        #endregion

        #region public

        #region properties



        #endregion

        public DhKozijnVervangMethodeProfiel MethodeProfiel
        {
            get { return mMethodeProfiel; }
            set { mMethodeProfiel = value; }
        }
        public DhKozijnVervangMethodeKaderaansluiting MethodeKaderaansluiting
        {
            get { return mMethodeGat; }
            set { mMethodeGat = value; }
        }
        #endregion

    }
}
