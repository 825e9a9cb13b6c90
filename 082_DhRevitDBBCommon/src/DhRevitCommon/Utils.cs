namespace DhRevitCommon
{
    /// <summary>
    /// The helper functions under the name of the DhRevitCommon library (using Utils = DhRevitCommon.Utils):
    /// they stand in ZenneZo.Utils.
    /// </summary>
    public class Utils : ZenneZo.Utils
    {
        protected Utils() { }
    }
}
