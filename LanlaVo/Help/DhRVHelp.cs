/*
 * Declares an internal class with only an empty constructor.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Microsoft.Win32;

namespace LanlaVo.Help
{
   internal class DhRVHelp
   {
      public DhRVHelp()
      {
      }
   }

}
