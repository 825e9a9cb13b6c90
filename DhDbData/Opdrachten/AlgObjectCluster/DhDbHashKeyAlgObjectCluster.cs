/*
 * Hash key for AlgObject cluster info, compared by record Id: two keys are equal when their
 * records share an Id. The hash is computed once in the constructor, so the Id must not change
 * while the key sits in a hash set.
 */
using DhDbData.Info;

namespace DhDbData.Opdrachten.AlgObjectCluster
{
    internal class DhDbHashKeyAlgObjectCluster
    {
        internal DhDbInfoAlgObjectCluster Info;
        private int hashCode;

        internal DhDbHashKeyAlgObjectCluster(DhDbInfoAlgObjectCluster o)
        {
            Info = o;
            hashCode = Info.Record.Id.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            bool ret = false;

            if (obj is DhDbHashKeyAlgObjectCluster)
            {
                ret = ((DhDbHashKeyAlgObjectCluster)obj).Info.Record.Id == Info.Record.Id;
            }

            return ret;
        }

        public override int GetHashCode()
        {
            return hashCode;
        }
    }
}
