using Autodesk.Revit.Attributes;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using ZenneZo;

namespace SelriVo
{
    [Transaction(TransactionMode.Manual)]
    public class NorlaRex : IExternalCommand
    {
        /// <summary>
        /// Millimetres per foot, for converting to and from Revit's internal feet.
        /// </summary>
        private const double FEETFACTOR = 304.8;

        private Document mCurrentDocument;
        private Autodesk.Revit.ApplicationServices.Application mApplication;
        public NorlaRex(Autodesk.Revit.ApplicationServices.Application application, Document projDoc)
        {
            this.mApplication = application;
            this.mCurrentDocument = projDoc;
        }

        /// <summary>
        /// Revit creates external commands through this parameterless constructor, so the fields
        /// stay unset on that path.
        /// </summary>
        public NorlaRex()
        {
        }

        /// <summary>
        /// Implements the Revit.UI.IExternalCommand.Execute method
        /// </summary>
        /// <param name="commandData">Input parameter</param>
        /// <param name="message">return paramater that will be displayed on
        /// external command failure.</param>
        /// <param name="elements">return parameter to select elements in the doc</param>
        /// <returns>Returns Result of success, cancellation, or failure</returns>
         public Result Execute(ExternalCommandData commandData, // Input
                                   ref string message, // Return
                                   ElementSet elements)
         {
             // The dialog is modal, so Execute returns only after it closes, and always reports
             // success.
             NorlaRexForm aForm = new NorlaRexForm(commandData.Application);
             aForm.ShowDialog();
            
            return Result.Succeeded;
        }
    }
}
