/*
 * Holds one fixed string constant per consumption category, from Heating and HotWater through
 * Lighting and Auxilary to Devices and Cooking; as a static class it cannot be instantiated.
 */
namespace Regelgeving.EBuddy
{
    public static class ConsumptionItem
    {
        public const string Heating = "verwarming";
        public const string HotWater = "warmtapwater";
        public const string Cooling = "koeling";
        public const string Ventilation = "ventilatie";
        public const string Lighting = "verlichting";
        public const string Auxilary = "hulpenergie";
        public const string Devices = "apparaten";
        public const string Cooking = "koken";
    }
}
