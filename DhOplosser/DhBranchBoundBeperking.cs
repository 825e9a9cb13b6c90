/*
 * Holds one restriction: when any listed option of the Van type is chosen, the Naar type must take
 * one of its listed options. DhBranchBound.InitialiseerBeperkingen turns every option of the Naar
 * type that is not listed into an exclusion pair with each Van option. The constructors copy the
 * given index lists into new lists. They refuse two equal type indexes, while checking indexes
 * against option counts is left to the ZetVerplichting and ZetBeperking methods that create these
 * rules.
 */
using System;
using System.Collections.Generic;

namespace DhOplosser
{
    public class DhBranchBoundBeperking
    {
            int mOptieTypeIndexVan;
            List<int> mOptieIndexenVan;
            int mOptieTypeIndexNaar;
            List<int> mOptieIndexenNaar;

            /// <summary>
            /// Constructor
            /// </summary>
            public DhBranchBoundBeperking()
            {
                mOptieTypeIndexVan = -1;
                mOptieIndexenVan = new List<int>();
                mOptieTypeIndexNaar = -1;
                mOptieIndexenNaar = new List<int>();
            }

            /// <summary>
            /// Constructor
            /// </summary>
            public DhBranchBoundBeperking(int TypeIndexVan, int IndexVan, int TypeIndexNaar, int IndexNaar)
            {
                // A rule within one type has no meaning because a combination holds only one
                // option per type, so equal type indexes throw.
                if (TypeIndexVan == TypeIndexNaar)
                    throw new LorsaLin.DhException("Beperkingen kunnen niet binnen hetzelfde optietype zitten");
                mOptieTypeIndexVan = TypeIndexVan;
                mOptieIndexenVan = new List<int>(1);
                mOptieIndexenVan.Add(IndexVan);
                mOptieTypeIndexNaar = TypeIndexNaar;
                mOptieIndexenNaar = new List<int>(1);
                mOptieIndexenNaar.Add(IndexNaar);
            }

            /// <summary>
            /// Constructor
            /// </summary>
            public DhBranchBoundBeperking(int TypeIndexVan, int IndexVan, int TypeIndexNaar, List<int> IndexenNaar)
            {
                if (TypeIndexVan == TypeIndexNaar)
                    throw new LorsaLin.DhException("Beperkingen kunnen niet binnen hetzelfde optietype zitten");
                mOptieTypeIndexVan = TypeIndexVan;
                mOptieIndexenVan = new List<int>(1);
                mOptieIndexenVan.Add(IndexVan);
                mOptieTypeIndexNaar = TypeIndexNaar;
                // The entries are copied, so changing the caller's list afterwards does not alter
                // the rule.
                mOptieIndexenNaar = new List<int>(IndexenNaar.Count);
                for (int I = 0; I < IndexenNaar.Count; I++)
                    mOptieIndexenNaar.Add(IndexenNaar[I]);
            }

            /// <summary>
            /// Constructor
            /// </summary>
            public DhBranchBoundBeperking(int TypeIndexVan, List<int> IndexenVan, int TypeIndexNaar, List<int> IndexenNaar)
            {
                if (TypeIndexVan == TypeIndexNaar)
                    throw new LorsaLin.DhException("Beperkingen kunnen niet binnen hetzelfde optietype zitten");
                mOptieTypeIndexVan = TypeIndexVan;
                mOptieIndexenVan = new List<int>(IndexenVan.Count);
                for (int I = 0; I < IndexenVan.Count; I++)
                    mOptieIndexenVan.Add(IndexenVan[I]);
                mOptieTypeIndexNaar = TypeIndexNaar;
                mOptieIndexenNaar = new List<int>(IndexenNaar.Count);
                for (int I = 0; I < IndexenNaar.Count; I++)
                    mOptieIndexenNaar.Add(IndexenNaar[I]);
            }

            /// <summary>
            /// OptieTypeIndexVan
            /// </summary>
            public int OptieTypeIndexVan
            {
                get { return mOptieTypeIndexVan; }
            }

            /// <summary>
            /// OptieIndexenVan
            /// </summary>
            public List<int> OptieIndexenVan
            {
                get { return mOptieIndexenVan; }
            }

            /// <summary>
            /// OptieTypeIndexNaar
            /// </summary>
            public int OptieTypeIndexNaar
            {
                get { return mOptieTypeIndexNaar; }
            }

            /// <summary>
            /// OptieIndexenNaar
            /// </summary>
            public List<int> OptieIndexenNaar
            {
                get { return mOptieIndexenNaar; }
            }

            /// <summary>
            /// ToString
            /// </summary>
            public override string ToString()
            {
                // Format is the type index followed by each option index: type 0 option 1 limited
                // to options 0 and 2 of type 2 gives "0,1 - 2,0,2".
                string Tekst = mOptieTypeIndexVan.ToString();
                for (int I = 0; I < mOptieIndexenVan.Count; I++)
                    Tekst += "," + mOptieIndexenVan[I].ToString();
                Tekst += " - " + mOptieTypeIndexNaar.ToString();
                for (int I = 0; I < mOptieIndexenNaar.Count; I++)
                    Tekst += "," + mOptieIndexenNaar[I].ToString();
                return Tekst;
            }
    }
}
