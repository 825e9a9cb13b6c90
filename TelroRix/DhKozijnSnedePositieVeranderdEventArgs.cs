/*
 * Carries a cut-position change to event handlers as two integers, the new and the previous
 * position, which are set once at construction and are read-only afterwards.
 */
namespace TelroRix
{
    public class DhKozijnSnedePositieVeranderdEventArgs
    {
        private int mNieuwe;
        private int mOude;

        public DhKozijnSnedePositieVeranderdEventArgs(int nieuwePositie, int oudePositie)
        {
            mNieuwe = nieuwePositie;
            mOude = oudePositie;
        }

        public int NieuwePositie
        {
            get
            {
                return mNieuwe;
            }
        }

        public int OudePositie
        {
            get
            {
                return mOude;
            }
        }
    }
}
