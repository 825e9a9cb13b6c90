using CYMELIA.RegelgevingDienst;
using System;
using System.Linq;

namespace Regelgeving.NTA8800
{
    /// <summary>
    /// The graph lines of the maatwerkadvies: the monthly energy use against the mean outside
    /// temperature, fitted (least squares) by a sloping line that joins a level line at a knee
    /// temperature: E = c + b * min(T, Tknie).
    /// </summary>
    public static class MaatwerkadviesGeometry
    {
        /// <summary>
        /// calculatedPairs holds the corner points of the fitted lines, from the lowest to the
        /// highest temperature. Returns false (calculatedPairs null) for fewer than two pairs or
        /// when all temperatures are equal.
        /// </summary>
        public static bool DetermineFittingGraphLines(ITemperatureEnergyPair[] monthlyTemperatureEnergy, out ITemperatureEnergyPair[] calculatedPairs)
        {
            calculatedPairs = null;
            if (monthlyTemperatureEnergy == null || monthlyTemperatureEnergy.Length < 2)
                return false;

            double[] temperaturen = monthlyTemperatureEnergy.Select(p => p.Temperature).Distinct().OrderBy(t => t).ToArray();
            if (temperaturen.Length < 2)
                return false;
            double beste = double.MaxValue, besteC = 0, besteB = 0, besteKnie = 0;
            foreach (double knie in temperaturen.Skip(1))
            {
                double[] x = monthlyTemperatureEnergy.Select(p => Math.Min(p.Temperature, knie)).ToArray();
                double[] y = monthlyTemperatureEnergy.Select(p => p.Energy).ToArray();
                double xGem = x.Average(), yGem = y.Average();
                double sxx = x.Sum(v => (v - xGem) * (v - xGem));
                double b = x.Zip(y, (xi, yi) => (xi - xGem) * (yi - yGem)).Sum() / sxx;
                double c = yGem - b * xGem;
                double afwijking = x.Zip(y, (xi, yi) => Math.Pow(yi - c - b * xi, 2)).Sum();
                if (afwijking < beste)
                {
                    beste = afwijking; besteC = c; besteB = b; besteKnie = knie;
                }
            }
            calculatedPairs = new[] { temperaturen.First(), besteKnie, temperaturen.Last() }.Distinct()
                .Select(t => (ITemperatureEnergyPair)new TemperatureEnergyPair(t, besteC + besteB * Math.Min(t, besteKnie))).ToArray();
            return true;
        }
    }
}
