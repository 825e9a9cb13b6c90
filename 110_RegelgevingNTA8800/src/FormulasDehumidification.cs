using Regelgeving.NTA8800Data.Dto;
using Regelgeving.NTA8800Data.Helpers;
using Regelgeving.NTA8800Data.Enums;


namespace Regelgeving.NTA8800
{
    /// <summary>
    /// Dehumidification formulas; this class currently declares no members.
    /// </summary>
    public class FormulasDehumidification
    {
    }
}
