/*
 * Gives each shading situation a fixed int; Onbekend is -1, so default(BeschaduwingSituatieEnum)
 * is MinimaleBelemmering (0), not Onbekend.
 */
namespace Regelgeving.NEN7120Data
{
    public enum BeschaduwingSituatieEnum
    {
        Onbekend = -1,
        MinimaleBelemmering = 0,
        ConstanteBelemmering = 1,
        ConstanteOverstek = 2,
        ZijbelemmeringLinks = 3,
        ZijbelemmeringRechts = 4,
        ZijbelemmeringBeide = 5,
        VolledigeBelemmering = 6,
        MeestOngunstig = 7
    }
}
