/*
 * Kitchen ventilation codes for standard or hood types, with -1 for unknown.
 */
namespace Regelgeving.EPA
{
    public enum KeukenventilatieEnum
    {
        Onbekend = -1,
        Standaard = 0,
        HR_Afzuigkap = 1,
        MotorAfzuigkap = 2,
    }
}
