/*
 * Collects the outcome of the spui-opening check as three separate lists, one each for opening,
 * room and area records; each list starts empty and can be filled in place or replaced.
 */
using System.Collections.Generic;

namespace Regelgeving.Spui
{
    /// <summary>
    /// Het rekenresultaat van de toets op de spuiopeningen.
    /// </summary>
    public class Resultaat
    {
        private List<SpuiopeningInfo> mSpuiopeningen;
        private List<RuimteInfo> mRuimtes;
        private List<GebiedInfo> mGebieden;

        /// <summary>
        /// All three lists are created here, so until a setter assigns something else, the getters
        /// return empty lists rather than null.
        /// </summary>
        public Resultaat()
        {
            mSpuiopeningen = new List<SpuiopeningInfo>();
            mRuimtes = new List<RuimteInfo>();
            mGebieden = new List<GebiedInfo>();
        }

        ~Resultaat()
        {
        }

        /// <summary>
        /// The getter hands out the stored list itself, so adding to it changes this result; the
        /// setter stores whatever reference it is given, null included.
        /// </summary>
        public List<SpuiopeningInfo> Spuiopeningen
        {
            get { return mSpuiopeningen; }
            set { mSpuiopeningen = value; }
        }

        public List<RuimteInfo> Ruimtes
        {
            get { return mRuimtes; }
            set { mRuimtes = value; }
        }

        public List<GebiedInfo> Gebieden
        {
            get { return mGebieden; }
            set { mGebieden = value; }
        }
    }
}
