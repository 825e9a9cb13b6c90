using Autodesk.Revit.DB;

namespace LanlaVo.Navigator
{
	#region Class that will determine the types to use for duplicate elements pasted type issue
	// This example is based on this forum https://forums.autodesk.com/t5/revit-api-forum/copypastetocurrentview-error-when-attempting-to-copy-raster/m-p/6221618
	/// <summary>
	/// IDuplicateTypeNamesHandler that hide prompt window and uses the types
	/// from the destination document.
	/// </summary>
	internal class HideAndAcceptDuplicateTypeNamesHandler : IDuplicateTypeNamesHandler
	{
		/// <summary>
		/// Return DuplicateTypeAction.UseDestinationTypes.
		/// </summary>
		public DuplicateTypeAction OnDuplicateTypeNamesFound(DuplicateTypeNamesHandlerArgs args)
		{
			// Keeps the destination document's types whenever names clash, and the clash dialog is
			// not shown.
			return DuplicateTypeAction.UseDestinationTypes;

		}
	}
	#endregion
}
