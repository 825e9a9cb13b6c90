/*
 * Holds a mutable pair of temperature and energy values behind ITemperatureEnergyPair; the
 * constructor sets both, and either can change afterwards.
 */
using CYMELIA.RegelgevingDienst;
using Regelgeving.NTA8800Data;

namespace Regelgeving.NTA8800 {
    public class TemperatureEnergyPair : ITemperatureEnergyPair {

        public TemperatureEnergyPair(double temperature, double energy) {
            Temperature = temperature;
            Energy = energy;
        }

        public double Temperature { get; set; }

        public double Energy { get; set; }
    }
}
