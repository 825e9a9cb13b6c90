/*
 * Declares an internal class whose only member is a constructor with an empty body.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using RevitClasses;
using TelroRix;

namespace LanlaVo.Kozijnen
{
    class DoorsnedeSelector
    {
        public DoorsnedeSelector()
        {
        }
    }
}
