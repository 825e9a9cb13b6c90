/*
 * Fits a straight line y = Rico * x + b through paired X and Y values by least squares and gives
 * its intercepts. SnijpuntX is where the line crosses the x-axis and SnijpuntY where it crosses
 * the y-axis. Both stay 0 until LosOp succeeds, and LosOp returns false without computing when a
 * vector is empty or the lengths differ.
 */
namespace DhOplosser
{
    /// <summary>
    /// DhKleinsteKwadratenOplosser
    /// </summary>
    public class DhKleinsteKwadratenOplosser
    {
        DhVector mVectorX;
        DhVector mVectorY;
        double mSnijpuntX;
        double mSnijpuntY;

        /// <summary>
        /// Constructor
        /// </summary>
        public DhKleinsteKwadratenOplosser()
        {
            mVectorX = new DhVector();
            mVectorY = new DhVector();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public DhKleinsteKwadratenOplosser(DhVector _VectorX, DhVector _VectorY)
        {
            mVectorX = new DhVector(_VectorX);
            mVectorY = new DhVector(_VectorY);
        }

        /// <summary>
        /// SnijpuntX
        /// </summary>
        public double SnijpuntX
        {
            get { return mSnijpuntX; }
        }

        /// <summary>
        /// SnijpuntY
        /// </summary>
        public double SnijpuntY
        {
            get { return mSnijpuntY; }
        }

        /// <summary>
        /// LosOp
        /// </summary>
        public bool LosOp()
        {
            if (mVectorX.Aantal == 0 || mVectorY.Aantal == 0 || mVectorX.Aantal != mVectorY.Aantal)
                return false;
            int N = mVectorX.Aantal;

            // Bereken de som-termen
            double SumX=0;
            double SumY=0;
            double SumXY=0;
            double SumXX=0;
            for (int I = 0; I < N;I++)
            {
                SumX += mVectorX[I];
                SumY += mVectorY[I];
                SumXY += (mVectorX[I]*mVectorY[I]);
                SumXX += (mVectorX[I]*mVectorX[I]);
            }
            // Bereken de lijn
            double Rico = (N * SumXY - SumX * SumY) / (N * SumXX - SumX * SumX);
            // The slope is (N Σxy − Σx Σy) / (N Σx² − (Σx)²) and b = mean(y) − Rico * mean(x).
            // When all X values are equal the denominator is 0, so in double arithmetic Rico
            // becomes infinity or NaN rather than throwing.
            double b = 1.0 / N * SumY - 1.0 / N * Rico * SumX;
            // Bereken het snijpunt met de x-as
            mSnijpuntX = -b/Rico;
            mSnijpuntY = b;

            return true;
        }


    }
}
