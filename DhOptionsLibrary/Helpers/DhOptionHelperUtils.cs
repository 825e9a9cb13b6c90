/*
 * Finds the search-model part object that defines a given item of an instance.
 */
using LorsaLin;
using DorviNo;
using DhObject;

namespace DhOptionsLibrary.Helpers
{
    class DhOptionHelperUtils
    {
        internal static DhDeelObject GetDefiningObject(DhModel SearchModel, DhItem item)
        {
            DhDbObjectenLijst l = ((item.Ouder.Ouder as DhInstantie) as DhBouwObject).GeefDeelObjecten();
            DhDeelObject ret = null;
            foreach (DhDeelObject d in l)
            {
                DhDeelObject o = SearchModel[d.ObjectId] as DhDeelObject;
                DhItem q = o.Items[item.ObjectId];
                if ( q != null && q.HeeftEigenWaarde )
                {
                    // If several part objects give the item its own value, the last one in list
                    // order wins; if none does, null is returned.
                    ret = o;
                }
            }
            return ret;
        }
    }
}
