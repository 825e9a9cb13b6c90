using Regelgeving.EzieData;
using Regelgeving.NEN7120Data;

namespace Regelgeving.NEN7120
{
    public partial class Opnameformulier
    {

    }
}
