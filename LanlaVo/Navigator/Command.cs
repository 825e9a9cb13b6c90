/*
 * Revit external command whose Execute only stores the running instance in the static thisCmd,
 * where code in the same assembly can read it, and reports success. An exception's message is
 * handed back to Revit with Result.Failed. The attributes set manual transactions and
 * regeneration.
 */
using System;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Events;
using Autodesk.Revit.Attributes;
using System.Windows.Forms;
using System.Xml.XPath;
using System.Security;
using System.Data.SqlTypes;
using System.Data.OleDb;
using System.Windows.Interop;
using System.Windows;

namespace LanlaVo.Navigator
{
    [Autodesk.Revit.Attributes.Regeneration(Autodesk.Revit.Attributes.RegenerationOption.Manual)]
    [Autodesk.Revit.Attributes.Transaction(Autodesk.Revit.Attributes.TransactionMode.Manual)]
    public class Command : IExternalCommand
    {
        internal static LanlaVo.Navigator.Command thisCmd = null;

        public virtual Result Execute(ExternalCommandData commandData, ref string message, ElementSet elements)
        {
            try
            {
                thisCmd = this;

                return Result.Succeeded;
            }
            catch (Exception ex)
            {
                message = ex.Message;
                return Result.Failed;
            }

        }
    }
}
