/*
 * Pairs a name with an integer code, both set by the constructor and then only readable.
 */
using DhDocument;
using DhGeometrie;

namespace DhAlfaGeometrie
{
    public class DhAlfaErrorStatusEntry
    {
        #region prive data
        private int mCode;
        /// <summary>
        /// The empty default is overwritten by the constructor, so Naam returns whatever was
        /// passed, null included.
        /// </summary>
        private string mNaam = "";     
        #endregion
        #region constructoren
        public
            DhAlfaErrorStatusEntry(string naam ,int code)
        {
            mNaam = naam;
            mCode = code;
        }
        #endregion;
        #region properties
        public string Naam
        {
            get
            {
                return mNaam;
            }
        }
        public int Code
        {
            get
            {
                return mCode;
            }
        }
        #endregion
    }
}
