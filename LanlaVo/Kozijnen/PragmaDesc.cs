/*
 * Glazing description with two sides, PS and CS, each held as either "Bu" or "Bi", plus a type
 * text that is never null.
 */
namespace LanlaVo.Kozijnen
{
    public class PragmaDesc
    {
        private string mPS;
        private string mCS;
        private string mType;

        public PragmaDesc()
        {
            mPS = "Bi";
            mCS = "Bi";
            mType = string.Empty;
        }

        public string beglazingPS
        {
            // Any value other than exactly "Bu" is stored as "Bi", null included; the test is
            // case-sensitive, so "bu" also becomes "Bi".
            set
            {
                mPS = "Bi";
                if ("Bu" == value)
                {
                    mPS = "Bu";
                }
            }
            get
            {
                return mPS;
            }
        }

        public string beglazingCS
        {
            set
            {
                mCS = "Bi";
                if ("Bu" == value)
                {
                    mCS = "Bu";
                }
            }
            get
            {
                return mCS;
            }
        }

        public string type
        {
            set
            {
                // null is kept as an empty string, so readers can test the length without a null
                // check.
                if (null == value)
                {
                    mType = string.Empty;
                    return;
                }
                mType = value;
            }
            get
            {
                return mType;
            }
        }
    }
}
