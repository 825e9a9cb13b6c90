/*
 * Groups three fixed public double constants in one static class, with no logic.
 */
namespace Regelgeving.NTA8800
{
    public static class ConstantsV2
    {
        public const double DeviceConstantA = 43.8;
        public const double DeviceConstantC_HP = 0.7;
        public const double DeviceBnom_HP = 3.0;

    }
}
