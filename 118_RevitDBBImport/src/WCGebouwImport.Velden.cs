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

    /// <summary>
    /// Waarschuwingen worden verwijderd, fouten opgelost: geen dialoog houdt de import op.
    /// </summary>
    public class warning : IFailuresPreprocessor
    {
      public FailureProcessingResult PreprocessFailures(FailuresAccessor a)
      {
        bool opgelost = false;
        foreach (FailureMessageAccessor f in a.GetFailureMessages())
        {
          if (f.GetSeverity() == FailureSeverity.Warning)
            a.DeleteWarning(f);
          else
          {
            a.ResolveFailure(f);
            opgelost = true;
          }
        }
        return opgelost ? FailureProcessingResult.ProceedWithCommit : FailureProcessingResult.Continue;
      }
    }
  }
}
