/*
 * Resolves duplicate type-name conflicts when Revit copies elements by keeping the destination
 * document's existing types.
 */
using Autodesk.Revit.DB;

namespace RevitDBBImport
{
    class HideAndAcceptDuplicateTypeNamesHandler : IDuplicateTypeNamesHandler
    {
        public DuplicateTypeAction OnDuplicateTypeNamesFound(DuplicateTypeNamesHandlerArgs args)
        {
            // Returned for every conflict, whatever the args contain.
            return DuplicateTypeAction.UseDestinationTypes;
        }
    }
}
