namespace Regelgeving.NEN7120Data
{
    /// <summary>
    /// Onbekend is -1. The first fourteen values pair each emitter type with an Rc at or above 2.5,
    /// or below 2.5; the last two have no such split.
    /// </summary>
    public enum WarmteAfgifteEnum
    {
        Onbekend = -1,
        RadiatorRCGroterGelijkTweeEnHalf = 0,
        RadiatorRCKleinerDanTweeEnHalf = 1,
        ConvectorRCGroterGelijkTweeEnHalf = 2,
        ConvectorRCKleinerDanTweeEnHalf = 3,
        RadiatorRaamMetStralingsscherm = 4,
        ConvectorRaamMetStralingsscherm = 5,
        RadiatorRaamZonderStralingsscherm = 6,
        ConvectorRaamZonderStralingsscherm = 7,
        VloerRCGroterGelijkTweeEnHalf = 8,
        WandRCGroterGelijkTweeEnHalf = 9,
        BetonkernactiveringRCGroterGelijkTweeEnHalf = 10,
        VloerRCKleinerDanTweeEnHalf = 11,
        WandRCKleinerDanTweeEnHalf = 12,
        BetonkernactiveringRCKleinerDanTweeEnHalf = 13,
        Luchtverwarming = 14,
        Stralingsverwarming = 15
    }
}
