/*
 * Holds a point together with two directions, a transformation and an optional variant name. A
 * displacement set through Verplaats is not applied to the stored point; it is applied each time
 * Punt is read.
 */
using DhGeometrie;

namespace TelroRix
{
    public class DhKozijnTochtPunt
    {
        private DhGePunt mPunt;
        private DhGeRichting mRichting;
        private DhGeRichting mRichting2;
        private DhGeTransformatie mTrans;
        private DhGeTransformatie mVerplaatsing;
        private string mVariant = string.Empty;

        public DhKozijnTochtPunt(DhGePunt punt, DhGeRichting richting, DhGeTransformatie trans, string variant = "")
        {
            this.mPunt = punt;
            this.mRichting = richting;
            this.mTrans = trans;
            this.mVariant = variant;
        }

        /// <summary>
        /// Copies through Punt, so a displacement already applied becomes part of the new point,
        /// and the copy starts with no displacement of its own.
        /// </summary>
        public DhKozijnTochtPunt(DhKozijnTochtPunt punt)
        {
            this.mPunt = punt.Punt;
            this.mRichting = punt.Richting;
            this.mTrans = punt.Transformatie;
            this.mVariant = punt.Variant;
        }

        public bool HeeftVariant
        {
            get { return !string.IsNullOrEmpty(mVariant); }
        }

        public DhGePunt Punt
        {
            get
            {
                if (mVerplaatsing != null)
                {
                    // The stored point stays unchanged; only the returned value is displaced.
                    return mPunt * mVerplaatsing;
                }
                return mPunt;
            }
        }

        public DhGeRichting Richting
        {
            get { return mRichting; }
        }

        public DhGeRichting Richting2
        {
            get { return mRichting2; }
        }

        public DhGeTransformatie Transformatie
        {
            get { return mTrans; }
        }

        public string Variant
        {
            get { return mVariant; }
        }

        internal void Verplaats(DhGeTransformatie trans)
        {
            // Replaces any earlier displacement instead of combining with it, and passing null
            // restores the original point.
            mVerplaatsing = trans;
        }
    }
}
