using System.Diagnostics;

namespace TelroRix
{

    /// <summary>
    /// Interne class om te gebruiken met het cachen van aangemaakte objecten
    /// </summary>
    [DebuggerDisplay("{DebuggerDisplay}")]
    internal class DhKozijnProfielSetCacheKey
    {
        #region Field(s)

        private DhKozijnPasvorm mPasvormA;
        private DhKozijnPasvorm mPasvormB;

        #endregion

        #region Constructor(s)

        /// <summary>
        /// super constructor
        /// </summary>
        /// <param name="pasvormA"></param>
        /// <param name="pasvormB"></param>
        internal DhKozijnProfielSetCacheKey(DhKozijnPasvorm pasvormA, DhKozijnPasvorm pasvormB)
        {
            // Either fitting shape may be null; Equals handles every combination of null and set.
            mPasvormA = pasvormA;
            mPasvormB = pasvormB;
        }

        /// <summary>
        /// Copy constructor
        /// </summary>
        /// <param name="bron"></param>
        private DhKozijnProfielSetCacheKey(DhKozijnProfielSetCacheKey bron)
        {
            mPasvormA = bron.mPasvormA;
            mPasvormB = bron.mPasvormB;
        }
        #endregion

        #region Property(ies)

        /// <summary>
        /// Pasvorm A
        /// </summary>
        public DhKozijnPasvorm PasvormA
        {
            get { return mPasvormA; }
        }

        /// <summary>
        /// Pasvorm B
        /// </summary>
        public DhKozijnPasvorm PasvormB
        {
            get { return mPasvormB; }
        }

        /// <summary>
        /// Debugger beeld versie
        /// </summary>
        public string DebuggerDisplay
        {
            // Uses "NULL" for a missing fitting shape, so the text stays readable when one side is
            // unset.
            get
            {
                string pasvorm_a = "NULL";
                string pasvorm_b = "NULL";
                if (PasvormA != null)
                {
                    pasvorm_a = PasvormA.DebuggerDisplay;
                }

                if (PasvormB != null)
                {
                    pasvorm_b = PasvormB.DebuggerDisplay;
                }

                return pasvorm_a + " | " + pasvorm_b;
            }
        }

        #endregion

        #region Method(s)

        /// <summary>
        /// overloaded equals method
        /// vergelijk met volledige pasvorm definitie
        /// </summary>
        /// <param name="obj"></param>
        /// <returns></returns>
        public override bool Equals(object obj)
        {
            // Any other type, including null, gives false.
            if (obj is DhKozijnProfielSetCacheKey)
            {
                DhKozijnProfielSetCacheKey key = obj as DhKozijnProfielSetCacheKey;

                // With both shapes set, both must match with EqualsVolledig, which compares the
                // full fitting-shape definition.
                if (mPasvormA != null && mPasvormB != null)
                {
                    // beide pasvormen ingevuld vergelijk beiden met volledige pasvorm definitie.
                    bool a = mPasvormA.EqualsVolledig(key.PasvormA);
                    bool b = mPasvormB.EqualsVolledig(key.PasvormB);
                    if (a && b)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else if (mPasvormA == null && mPasvormB == null)
                {
                    // beide pasvormen ongevuld dus key pasvormen a en b moeten ook null zijn
                    if (key.PasvormA == null && key.PasvormB == null)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else if (mPasvormA == null)
                {
                    // alleen B ingevuld dus key A null
                    // en  volledige pasvorm vergelijk met key b
                    if (key.PasvormA == null && mPasvormB.EqualsVolledig(key.PasvormB))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    // alleen A ingevuld dus key B null
                    // en volledige pasvorm vergelijk met key A
                    if (mPasvormA.EqualsVolledig(key.PasvormA) && key.PasvormB == null)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Keys with equal content give the same hash code; only which fitting shapes are set counts.
        /// </summary>
        public override int GetHashCode()
        {
            return (mPasvormA == null ? 0 : 1) + (mPasvormB == null ? 0 : 2);
        }
        #endregion

    }

}
