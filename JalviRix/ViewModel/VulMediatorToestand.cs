/*
 * Enumeration of the states of the fill mediator, from Initieel onward.
 */
namespace JalviRix.ViewModel
{
    public enum VulMediatorToestand
    {
        Initieel,
        Afgesloten,
        NietVerbonden,
        Zoeken,
        NieuwBouwObject,
        KenmerkenVullen,
        Koppelen,
        DeelObjectVullen,
    }

}
