/*
 * Builds the add-in's ribbon panel when Revit starts, with one push button for each command. Each
 * button names the assembly that holds its command and the command's full class name. Most
 * commands come from this assembly, and two come from a sibling assembly whose path is derived
 * from this one. Three helper libraries are started first, and shutdown does nothing.
 */
using Autodesk.Revit.UI;
using LorsaLin;
using DhGeometrie;
using SolbeDex;
using DhDocument;
using Autodesk.Revit.Attributes;

using System;

using System.Reflection;
using ApplicatieLader;



namespace SelriVo
{
    [Transaction(TransactionMode.Manual)]
    public class CsAddPanel : IExternalApplication
    {
        #region Events

        public Result OnStartup(UIControlledApplication application)
        {
            // The three Opstarten calls run before the panel is built, once per Revit session.
            LorsaLin.DhDll.Opstarten();
            DhGeometrie.DhDll.Opstarten();
            DhDocument.DhDll.Opstarten();

            // Location is this assembly's file path; it is passed to every button, either as is or
            // with a name swapped in.
            Assembly appmame = Assembly.GetExecutingAssembly();

            // All buttons below are added in order to this one panel.
            RibbonPanel ribbonPanel = application.CreateRibbonPanel("BCB Revit Toolbox 3");




            // The DHG commands live in a sibling assembly whose path is made by swapping the name
            // in this one's path. This only works if both sit in the same folder and the folder
            // path does not itself contain SelriVo elsewhere.
            var pb5 = ribbonPanel.AddItem(new PushButtonData(
                "naarDHG", "Naar DHG",
                appmame.Location.Replace("SelriVo", "RevitDBBImport"), "RevitDBBImport.RevitToDHG")) as PushButton;

            // LargeImage is the icon Revit shows at the large ribbon size; the resource is turned
            // into it by getPngImage.
            pb5.LargeImage = ApplicatieLader.RevitAddInUILader.getPngImage(Properties.Resources.naardhg);
            pb5.ToolTip = "Van een solid Revit family naar solid HDH geometrie";

            // The class name must be the full name of an IExternalCommand in the given assembly.
            // Revit resolves it only when the button is pressed, so a wrong name shows up only at
            // that moment.
            var pb11 = ribbonPanel.AddItem(new PushButtonData(
                "Maak 3D Solid", "Maak 3D Solid", appmame.Location, "SelriVo.Maak3DSolid")) as PushButton;

            pb11.LargeImage = ApplicatieLader.RevitAddInUILader.getPngImage(Properties.Resources.vandhg);



            var pb6 = ribbonPanel.AddItem(new PushButtonData(
                "vanDHG", "Importeer DHG",
                appmame.Location.Replace("SelriVo", "RevitDBBImport"), "RevitDBBImport.DHGToRevit")) as PushButton;

            pb6.LargeImage = ApplicatieLader.RevitAddInUILader.getPngImage(Properties.Resources.vandhg);
            pb6.ToolTip = "Van solid HDH geometrie naar een solid Revit family";

            var pb4 = ribbonPanel.AddItem(new PushButtonData(
                "batch convert", "Batch converter",
                appmame.Location, "SelriVo.BatchConverter")) as PushButton;

            pb4.LargeImage = ApplicatieLader.RevitAddInUILader.getPngImage(Properties.Resources.batchconvert);

            // The \n characters split the label over several lines. These three items are not cast
            // to PushButton and get no tooltip or image of their own.
            var pb10 = ribbonPanel.AddItem(new PushButtonData(
                "Pelritor\nconvert", "Pelritor\nProducten\nconverteren\nnaar RFA",
                appmame.Location, "SelriVo.PelriTor"));

            var pb13 = ribbonPanel.AddItem(new PushButtonData(
                "Parameter\nBeheer", "Parameters\nWijzigen",
                appmame.Location, "SelriVo.Parameterbeheer"));

            pb4.LargeImage = ApplicatieLader.RevitAddInUILader.getPngImage(Properties.Resources.batchconvert);
            var pb7 = ribbonPanel.AddItem(new PushButtonData(
                "NorlaRex\nconvert", "NorlaRex\nDaken",
                appmame.Location, "SelriVo.NorlaRex"));

            pb4.LargeImage = ApplicatieLader.RevitAddInUILader.getPngImage(Properties.Resources.batchconvert);

            var pb1 = ribbonPanel.AddItem(new PushButtonData(
                "coarse", "Select Coarse",
                appmame.Location, "SelriVo.SelectCoarse")) as PushButton;

            pb1.LargeImage = ApplicatieLader.RevitAddInUILader.getPngImage(Properties.Resources.coarse);

            var pb2 = ribbonPanel.AddItem(new PushButtonData(
                "medium", "Select Medium",
                appmame.Location, "SelriVo.SelectMedium")) as PushButton;
            pb2.LargeImage = ApplicatieLader.RevitAddInUILader.getPngImage(Properties.Resources.medium);


            var pb3 = ribbonPanel.AddItem(new PushButtonData(
                "fine", "Select Fine",
                appmame.Location, "SelriVo.SelectFine")) as PushButton;

            pb3.LargeImage = ApplicatieLader.RevitAddInUILader.getPngImage(Properties.Resources.fine);



            // Create a push button to trigger a command add it to the ribbon panel.
            string buttonInternalName = "Grid";
            // The internal name doubles as the visible label. Internal names must be unique within
            // the panel, because Revit rejects a duplicate.
            PushButton fg = ribbonPanel.AddItem(
                new PushButtonData(buttonInternalName, buttonInternalName, appmame.Location, "SelriVo.FamilyGrid")) as PushButton;

            fg.ToolTip = "Plaatst families in een grid in het project";
            // LargeImage is used at full ribbon size and Image when the button is shown small,
            // which matches the 32 and 16 resource names.
            fg.LargeImage = ApplicatieLader.RevitAddInUILader.getPngImage(Properties.Resources.config32);
            fg.Image = ApplicatieLader.RevitAddInUILader.getPngImage(Properties.Resources.config16);

            string buttonInternalName2 = "CopyProp";
            PushButton fg2 = ribbonPanel.AddItem(
                new PushButtonData(buttonInternalName2, buttonInternalName2, appmame.Location, "SelriVo.KopieerProp")) as PushButton;
            fg2.ToolTip = "kopieer families properties naar een andere family";
            fg2.LargeImage = ApplicatieLader.RevitAddInUILader.getPngImage(Properties.Resources.config32);
            fg2.Image = ApplicatieLader.RevitAddInUILader.getPngImage(Properties.Resources.config16);


            string buttonInternalName3 = "Exporteer types";
           var fg3 = ribbonPanel.AddItem(
                new PushButtonData(buttonInternalName3, buttonInternalName3, appmame.Location, "SelriVo.BatchMaakTypeRfaAddin")) as PushButton;
            fg3.ToolTip = "Maak type Rfa's";
            fg3.LargeImage = ApplicatieLader.RevitAddInUILader.getPngImage(Properties.Resources.config32);
            fg3.Image = ApplicatieLader.RevitAddInUILader.getPngImage(Properties.Resources.config16);

            var fg4 = ribbonPanel.AddItem(
                 new PushButtonData("Rapportage", "Rfa rapportage", appmame.Location, "SelriVo.RfaRapportageAddin")) as PushButton;
            fg4.ToolTip = "Maak Rfa rapportage";
            fg4.LargeImage = ApplicatieLader.RevitAddInUILader.getPngImage(Properties.Resources.config32);
            fg4.Image = ApplicatieLader.RevitAddInUILader.getPngImage(Properties.Resources.config16);

            // This button starts the CopyConnector command from this assembly.
            var fg5 = ribbonPanel.AddItem(
                 new PushButtonData("Copy connector", "Copy connector", appmame.Location, "SelriVo.CopyConnector")) as PushButton;
            fg5.ToolTip = "Connector kopiëren";
            fg5.LargeImage = ApplicatieLader.RevitAddInUILader.getPngImage(Properties.Resources.config32);
            fg5.Image = ApplicatieLader.RevitAddInUILader.getPngImage(Properties.Resources.config16);

            // Returning Succeeded tells Revit the add-in loaded, so the panel stays in place.
            return Result.Succeeded;
        }


        /// <summary>
        /// Nothing is created at startup that needs releasing here.
        /// </summary>
        public Result OnShutdown(UIControlledApplication application)
        {
            return Result.Succeeded;
        }

        #endregion
    }
}
