/*
 * Returns the median of a list of doubles, or 0 when the list is empty.
 */
using System.Collections.Generic;
using System.Linq;

namespace DhGebouwModel.Grid
{
    public class MathExtensions
    {

        public static double Median(List<double> values)
        {
            if (!values.Any())
                return 0;
            var sortedList = values.OrderBy(value => value).ToList();

            if (values.Count % 2 == 1)
                return sortedList[values.Count / 2];

            // Even count averages the two middle values: {7,1,5,3} sorts to {1,3,5,7}, giving
            // (3+5)/2 = 4.
            return (sortedList[(values.Count / 2) - 1] + sortedList[values.Count / 2]) / 2;

        }


    }

}
