/*
 * Lists the detail levels Coarse, Medium and Fine, plus Invisible.
 */
namespace DhRevitDBBCommon
{
    public enum RevitDetailLevel
    {
        Coarse,
        Medium,
        Fine,
        Invisible,
    }
}
