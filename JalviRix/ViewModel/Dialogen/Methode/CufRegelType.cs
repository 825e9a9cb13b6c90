/*
 * Enumeration of the Cuf line types used by method dialogs.
 */
namespace JalviRix.ViewModel.Dialogen.Methode
{
    public enum CufRegelType
    {
        CufBundeling,
        CufBegrotingsregel,
        CufMamo,
    }
}
