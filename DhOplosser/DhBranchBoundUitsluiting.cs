/*
 * Forbids one option of one type from appearing together with one option of another type. The
 * constructor rejects equal type indexes and stores the pair with the lower type index as Van.
 * This lets DhBranchBound derive a smaller flat index for Van than for Naar, which its lookup
 * requires. ToString gives "type,option - type,option".
 */
namespace DhOplosser
{
    public class DhBranchBoundUitsluiting
    {
        int mOptieTypeIndexVan;
        int mOptieIndexVan;
        int mOptieTypeIndexNaar;
        int mOptieIndexNaar;

        /// <summary>
        /// Constructor
        /// </summary>
        public DhBranchBoundUitsluiting()
        {
            mOptieTypeIndexVan = -1;
            mOptieIndexVan = -1;
            mOptieTypeIndexNaar = -1;
            mOptieIndexNaar = -1;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public DhBranchBoundUitsluiting(int TypeIndexVan, int IndexVan, int TypeIndexNaar, int IndexNaar)
        {
            if (TypeIndexVan == TypeIndexNaar)
                throw new LorsaLin.DhException("Uitsluitingen kunnen niet binnen hetzelfde optietype zitten");
            // The order the caller used does not matter: arguments (3,1,0,2) are stored as 0,2 -
            // 3,1.
            if (TypeIndexVan < TypeIndexNaar)
            {
                mOptieTypeIndexVan = TypeIndexVan;
                mOptieIndexVan = IndexVan;
                mOptieTypeIndexNaar = TypeIndexNaar;
                mOptieIndexNaar = IndexNaar;
            }
            else
            {
                mOptieTypeIndexVan = TypeIndexNaar;
                mOptieIndexVan = IndexNaar;
                mOptieTypeIndexNaar = TypeIndexVan;
                mOptieIndexNaar = IndexVan;

            }
        }

        /// <summary>
        /// OptieTypeIndexVan
        /// </summary>
        public int OptieTypeIndexVan
        {
            get { return mOptieTypeIndexVan; }
        }

        /// <summary>
        /// OptieIndexVan
        /// </summary>
        public int OptieIndexVan
        {
            get { return mOptieIndexVan; }
        }

        /// <summary>
        /// OptieTypeIndexNaar
        /// </summary>
        public int OptieTypeIndexNaar
        {
            get { return mOptieTypeIndexNaar; }
        }

        /// <summary>
        /// OptieIndexNaar
        /// </summary>
        public int OptieIndexNaar
        {
            get { return mOptieIndexNaar; }
        }

        /// <summary>
        /// ToString
        /// </summary>
        public override string ToString()
        {
            return mOptieTypeIndexVan.ToString() + "," + mOptieIndexVan.ToString() + " - " + mOptieTypeIndexNaar.ToString() + "," + mOptieIndexNaar.ToString();
        }
    }
}
