/*
 * Holds an immutable pair of high and low tax rates, set once through the constructor.
 */
namespace CylaZo.BlokDefinitie
{
    public class BtwOverrides
    {
        public decimal HoogBtwTarief { get; }

        public decimal LaagBtwTarief { get; }

        public BtwOverrides(decimal hoogBtwTarief, decimal laagBtwTarief)
        {
            HoogBtwTarief = hoogBtwTarief;
            LaagBtwTarief = laagBtwTarief;
        }

        public static BtwOverrides Tarief2012Tot2018 = new BtwOverrides(21, 6);

        /// <summary>
        /// Differs from the preset above only in the low rate, 9 instead of 6.
        /// </summary>
        public static BtwOverrides Tarief2019 = new BtwOverrides(21, 9);
    }
}
