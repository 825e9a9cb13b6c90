/*
 * Tab and panel names that match the literals StartApp uses for its ribbon.
 */
namespace RevitRalviTia
{
    public class RibbonConstants
    {
        public const string Tab = "BCB";
        public const string Panel = "RalviTia";
    }
}
