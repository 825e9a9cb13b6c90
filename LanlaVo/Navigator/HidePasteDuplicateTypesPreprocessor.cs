using Autodesk.Revit.DB;
using RevitRowSecChange;
namespace LanlaVo.Navigator
{

	#region class HidePasteDuplicateTypesPreprocessor
	/// <summary>
	/// Class that implements IFailuresPreprocessor, which we can use to preprocess the failure message.
	/// </summary>
	class HidePasteDuplicateTypesPreprocessor : IFailuresPreprocessor
	{
		public FailureProcessingResult PreprocessFailures(FailuresAccessor failuresAccessor)
		{
			foreach (FailureMessageAccessor failure in failuresAccessor.GetFailureMessages())
			{
				// Only the cannot-copy-duplicates warning is removed. Continue passes every other
				// failure on to normal processing.
				if (failure.GetFailureDefinitionId() == BuiltInFailures.CopyPasteFailures.CannotCopyDuplicates)
				{
					failuresAccessor.DeleteWarning(failure);
				}
			}
			return FailureProcessingResult.Continue;
		}
	}

	#endregion
}
