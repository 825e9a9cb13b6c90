namespace Regelgeving.NTA8800Data
{
}
