/*
 * Holds the settings of one humidification system: its kind, generator, latent heat recovery and
 * one efficiency value. Description starts empty and the rest start at their defaults.
 */
namespace Regelgeving.NTA8800Data
{
    /// <summary>
    /// Humidification system of a climate zone.
    /// </summary>
    public class Humidification
    {
        public Humidification()
        {
            Description = string.Empty;
        }

        public string Description { get; set; }
        public TypeOfHumidification TypeOfHumidification { get; set; }
        public TypeOfGenerator TypeOfGenerator { get; set; }
        public TypeOfLatentHeatRecovery TypeOfLatentHeatRecovery { get; set; }
        public double eta_H_hum { get; set; }
    }
}
