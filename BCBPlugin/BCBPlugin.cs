/*
 * Entry point for the plugin: it passes the selected element ids to the family rename flow and
 * reports success through Ok, showing any exception message in a message box.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace BCBPlugin
{
    public class BCBPlugin : IBCBDealerHandling
    {
        public void Execute(UIApplication application, List<ElementId> ElementIds, out bool Ok)
        {
            try
            {
                if (ElementIds.Count > 0)
                {
                    PluginHandler.HandleRenameFamily(application, ElementIds, out Ok);
                }
                // Ok ends true whenever no exception escapes, whether the selection was empty or
                // not.
                Ok = true;
            }
            catch (Exception ex)
            {
                // A failure anywhere in the rename flow lands here, so Ok is false only when
                // something threw.
                Ok = false;
                System.Windows.Forms.MessageBox.Show(ex.Message);
            }
        }
    }
}
