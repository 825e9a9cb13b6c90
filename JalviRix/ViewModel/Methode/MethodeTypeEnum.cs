/*
 * Enumeration of the method kinds, with Geen for no method.
 */
namespace JalviRix.ViewModel.Methode
{
    public enum MethodeTypeEnum
    {
        Geen,
        Expressie,
        Bestek,
        Geometrie,
        Cuf,
        Recept
    }
}
