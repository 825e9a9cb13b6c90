using Autodesk.Revit.DB;
using DhGeometrie;

namespace RevitDBBImport
{
  public partial class WCGebouwImport
  {
    // gezet door ImportVanGeometrie
    private Autodesk.Revit.ApplicationServices.Application mApplication;
    private Document mProjDoc;
    private DhGeGeometrie mGeom;
    private DhGe3DModel mGedaan;
    private Transaction mTransaction;
  }

  /// <summary>
  /// De foutafhandeling van de transacties van import en conversie: ZenneZo's, onder de naam die de aanroepers gebruiken.
  /// </summary>
  public class warning : ZenneZo.FoutEnWaarschuwingAfhandeling { }
}
