/*
 * Compares two objects by passing them to StringLogicalComparer.Compare when both are strings; any
 * other pair returns -1.
 */
using System.Collections.Generic;
using System.Collections;

namespace JalviRix.Support
{
    public class NumericComparer : IComparer
    {
        public NumericComparer()
        {
        }

        public int Compare(object x, object y)
        {
            if (x is string && y is string)
                return StringLogicalComparer.Compare(
                    (string)x, (string)y);
            else return -1;
        }
    }
}
