using System;
using System.IO;
using Autodesk.Revit.DB;

namespace LanlaVo.Transfer.Common
{
   /// <summary>
   /// Documenten van SOLRADEX zelf: de sjablonen SOLRADEX_versie[_...].rte die de Navigator en de Invalshoek openen om
   /// er instellingen uit te halen; de docks werken voor die documenten niet bij.
   /// </summary>
   public static class SOLRADEX
   {
      public static bool ProjectIsSOLRADEXSpecifiek(Document doc, string pad) =>
         !string.IsNullOrEmpty(pad) && Path.GetFileName(pad).StartsWith("SOLRADEX_", StringComparison.OrdinalIgnoreCase);
   }
}
