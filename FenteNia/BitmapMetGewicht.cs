/*
 * Pairs a bitmap with a fixed weight, and carries a bump map and a used flag that callers may set
 * later; a new instance starts with no bump map and marked unused.
 */
namespace FenteNia
{
    class BitmapMetGewicht
    {
        System.Drawing.Bitmap mBumpMap;
        bool mReedsGebruikt;

        public BitmapMetGewicht(System.Drawing.Bitmap bitmap, double gewicht)
        {
            Bitmap = bitmap;
            Gewicht = gewicht;
            mBumpMap = null;
            mReedsGebruikt = false;
        }

        public System.Drawing.Bitmap Bitmap { get; private set; }
        public double Gewicht { get; private set; }
        public System.Drawing.Bitmap BumpMap { get { return mBumpMap; } set { mBumpMap = value; } }
        public bool ReedsGebruikt { get { return mReedsGebruikt; } set { mReedsGebruikt = value; } }
    }
}
