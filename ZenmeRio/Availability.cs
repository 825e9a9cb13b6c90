/*
 * Keeps the command enabled in every context, since IsCommandAvailable ignores both arguments and
 * returns true.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;


namespace ZenmeRio
{
    public class Availability : IExternalCommandAvailability
    {

       public bool IsCommandAvailable(UIApplication a,
                                        CategorySet b)
        {
            return (true);
        }
    }
}
