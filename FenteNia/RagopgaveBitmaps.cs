/*
 * Keeps, separately for the X and Y edges, which bitmap and bump map were chosen at each edge
 * position, with positions wrapping across a period Max. SnijdtRand tells whether a span crosses
 * an edge. The Geef methods look up a stored pair within one unit of a position. The VoegToe
 * methods store a pair only if that lookup finds nothing, so the first choice for a position
 * stays.
 */
using System.Collections.Generic;

namespace FenteNia
{
    class RandBitmap
    {
        public System.Drawing.Bitmap Bitmap { get; private set; }
        public System.Drawing.Bitmap Bumpmap { get; private set; }
        public int Coordinaat { get; private set; }

        public RandBitmap(System.Drawing.Bitmap _bitmap, System.Drawing.Bitmap _bumpmap, int _Coordinaat)
        {
            Bitmap = _bitmap;
            Coordinaat = _Coordinaat;
            Bumpmap = _bumpmap;
        }
    }

    class RandBitmapList
    {
        List<RandBitmap> mBitmaps;

        public RandBitmapList()
        {
            mBitmaps = new List<RandBitmap>();
        }

        public System.Drawing.Bitmap GeefBitmap(int Plaats, int Max, out System.Drawing.Bitmap Bumpmap)
        {
            for (int c = 0; c < mBitmaps.Count; c++)
            {
                // Linear search that returns the first entry within one unit, checked directly and
                // shifted by Max either way; for example, with Max 100, Plaats 101 matches a
                // stored coordinate 0 through the second test, since 101-100-0 is 1.
                if (System.Math.Abs(Plaats - mBitmaps[c].Coordinaat) <= 1)
                {
                    Bumpmap = mBitmaps[c].Bumpmap;
                    return mBitmaps[c].Bitmap;
                }
                if (System.Math.Abs(Plaats - Max - mBitmaps[c].Coordinaat) <= 1)
                {
                    Bumpmap = mBitmaps[c].Bumpmap;
                    return mBitmaps[c].Bitmap;
                }
                if (System.Math.Abs(Plaats + Max - mBitmaps[c].Coordinaat) <= 1)
                {
                    Bumpmap = mBitmaps[c].Bumpmap;
                    return mBitmaps[c].Bitmap;
                }
            }
            // No match yields null for both the returned bitmap and the bump map.
            Bumpmap = null;
            return null;
        }

        public void VoegBitmapToe(int Plaats, int Max, System.Drawing.Bitmap Bitmap, System.Drawing.Bitmap Bumpmap)
        {
            RandBitmap Fragment = new RandBitmap(Bitmap, Bumpmap, Plaats);
            mBitmaps.Add(Fragment);
        }
    }

    class RandAdministratie
    {
        RandBitmapList mXRand;
        RandBitmapList mYRand;

        public RandAdministratie()
        {
            mXRand = new RandBitmapList();
            mYRand = new RandBitmapList();
        }

        public bool SnijdtRand(int Plaats, int Lengte, int Max)
        {
            // True when the span strictly crosses 0 with a one-unit margin: Plaats -5 with Lengte
            // 10 gives true, while Plaats -1 gives false.
            if (Plaats < -1 && Plaats + Lengte > 1) return true;
            // Same test at the far edge Max.
            if (Plaats < Max - 1 && Plaats + Lengte > Max + 1) return true;
            return false;
        }

        public System.Drawing.Bitmap GeefXRandBitmap(int Plaats, int Max, out System.Drawing.Bitmap Bumpmap)
        {
            return mXRand.GeefBitmap(Plaats, Max, out Bumpmap);
        }

        public System.Drawing.Bitmap GeefYRandBitmap(int Plaats, int Max, out System.Drawing.Bitmap Bumpmap)
        {
            return mYRand.GeefBitmap(Plaats, Max, out Bumpmap);
        }

        public void VoegToeAanXRand(int Plaats, int Max, System.Drawing.Bitmap GekozenBitmap, System.Drawing.Bitmap GekozenBumpmap)
        {
            // The lookup result is the duplicate guard; the bump map it finds is discarded.
            if (mXRand.GeefBitmap(Plaats, Max, out System.Drawing.Bitmap _) == null)
                mXRand.VoegBitmapToe(Plaats, Max, GekozenBitmap, GekozenBumpmap);
        }

        public void VoegToeAanYRand(int Plaats, int Max, System.Drawing.Bitmap GekozenBitmap, System.Drawing.Bitmap GekozenBumpmap)
        {
            if (mYRand.GeefBitmap(Plaats, Max, out System.Drawing.Bitmap _) == null)
                mYRand.VoegBitmapToe(Plaats, Max, GekozenBitmap, GekozenBumpmap);
        }
    }
}
