

/*
 * Declares an empty public class with no fields, methods or behavior.
 */
namespace Regelgeving.NTA8800
{
    public class FormulasDehumidification
    {
    }
}
