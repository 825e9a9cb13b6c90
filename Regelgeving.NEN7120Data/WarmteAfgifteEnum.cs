/*
 * Lists the kinds of heat emitter as one plain enum. Because a value names exactly one member, the
 * earlier members pack the emitter type and its Rc side into a single number rather than two
 * fields, and Onbekend (-1) marks a value that was not set.
 */
namespace Regelgeving.NEN7120Data
{
    /// <summary>
    /// Onbekend is -1. The first fourteen values pair each emitter type with an Rc at or above 2.5,
    /// or below 2.5; the last two have no such split.
    /// </summary>
    public enum WarmteAfgifteEnum
    {
        Onbekend = -1,
        /// <summary>
        /// The two members of each Rc pair differ only in the side of the 2.5 threshold: a radiator
        /// with Rc 3.0 is 0, and with Rc 2.0 it is 1.
        /// </summary>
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
        Stralingsverwarming = 15,
        /// <summary>
        /// From visueel at 16 onward the member names carry no Rc side, and CONVECTOR at 19 sits
        /// beside the earlier convector members, so code that matches an emitter type has to list
        /// every member it means.
        /// </summary>
        visueel = 16,
        GEEN = 17,
        KACHEL = 18,
        CONVECTOR = 19,
        PLINTRADIATOR = 20,
        PANTRTHEERM = 21,
        RADIATOR_LT = 22,
        PANEELRADIATOR_LT = 23,
        PANEELRADIATORHOOGTEMPERATUUR = 24,
        DUBBELE_RADIATOR_LT_FOLIE_ENF = 25,
        DUBBELE_RADIATOR_CV_FOLIE_ENF = 26,
        DUBBELE_RADIATOR_HOOGTETEMPERATUUR = 27,
        DUBBELE_RADIATOR_HOOGTEMPERATUUR_FOLIE_ENF = 28,
        VLOERVERWARMING = 29,
        TEGELVERWARMING = 30,
        VERSMUISVLOER = 31,
        LUCHTVERWARMING_OGUNIE = 32
    }
}
