/*
 * Holds transmission results: twelve-slot arrays, scalar coefficients, and two per-orientation
 * dictionaries that the constructor pre-fills with 0 for every OrientatieEnum value.
 */
namespace Regelgeving.NTA8800Data {
    using System;
    using System.Collections.Generic;

    public class ResultsTransmission {
        public ResultsTransmission() {
            H_trans = new double[12];
            H_gr = new double[12];
            H_D_or = new Dictionary<OrientatieEnum, double>();
            H_D_or_conservatories = new Dictionary<OrientatieEnum, double>();

            // Enum.GetValues can return the same value more than once. The indexer then just
            // overwrites with 0, whereas Add would throw on the repeated key.
            foreach (OrientatieEnum Or in Enum.GetValues(typeof(OrientatieEnum)))
            {
                // Synonyms share one key. Pre-filling allows callers to use += on any orientation.
                H_D_or[Or] = 0;
                H_D_or_conservatories[Or] = 0;
            }
        }
        public double[] H_trans { get; set; }
        /// <summary>
        /// Scalars such as H_tr are not set in the constructor and start at 0.
        /// </summary>
        public double H_tr { get; set; }
        public double[] H_gr { get; set; }
        public double H_D { get; set; }
        public Dictionary<OrientatieEnum, double> H_D_or { get; set; }
        public Dictionary<OrientatieEnum, double> H_D_or_conservatories { get; set; }
        public double H_U { get; set; }
        public double H_A { get; set; }
        public double H_p { get; set; }
        public double Delta_U_for { get; set; }
    }
}
