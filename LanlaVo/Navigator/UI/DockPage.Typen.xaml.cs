/*
 * Holds the shared types and static state for the Revit add-in's WPF dock page. It defines
 * view-mode and status codes, and simple item classes that carry text, a tag, a tooltip and a
 * bitmap for display. It keeps static references to the page and its tree-view layouts, and a
 * comparer orders family items by their Merk text.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using DigiAva;
using DigiVat;
using ImportDhData2023.BeginBladen;
using ImportDhData2023.BladBegins;
using ImportDhData2023.TekenafspraakenExporter;
using LanlaVo.Browser.Helpers;
using LanlaVo.Browser.View;
using LanlaVo.Helpers.Helpers;
using LanlaVo.Navigator.UI.Wizards;
using LanlaVo.Navigator.UI.Wizards.Controls;
using LanlaVo.Navigator.UI.Wizards.WizardsUitvoeren;
using RevitCommon2023;
using RevitDBBCommon2023;
using RevitDBBImport2023;
using SharedParameters2023;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using ComboBox = System.Windows.Controls.ComboBox;
using Control = System.Windows.Controls.Control;
using DataGrid = System.Windows.Controls.DataGrid;
using MessageBox = System.Windows.MessageBox;
using MouseEventArgs = System.Windows.Input.MouseEventArgs;
using TabControl = System.Windows.Controls.TabControl;
using Window = System.Windows.Window;
namespace LanlaVo.Navigator.UI
{
    public partial class DockPage : Page
    {
        /// <summary>
        /// Axon and Aanzicht reuse the values of ThreeD (0) and Elev (2), so an incoming 0 or 2
        /// cannot tell the alias from its original; None uses -1 so it stays clear of every real
        /// mode.
        /// </summary>
        public enum ViewModi // a view has a single ViewMode, so all integers are unique
        {
            None = -1,
            ThreeD = 0,
            Persp = 11,
            Plan = 1,
            Elev = 2,
            Sect = 3,
            Deta = 4,
            Axon = ThreeD,
            Aanzicht = Elev,
        }

        /// <summary>
        /// The values are set explicitly so that each control group keeps its own band of ten. None
        /// is 0, the default of an unset field.
        /// </summary>
        public enum LastStatusId
        {
            None = 0,
            // Ribbonknoppen
            btn3DActive = 1,
            btnPlgrActive = 2,
            btnAanzActive = 3,
            btnDrsnActive = 4,
            btnDetActive = 5,
            // RadioButtons 10+
            rbBestaandActive = 11,
            rbAangepastActive = 12,
            rbNieuwActive = 13,
            rbUserActive = 14,
            // CheckBoxen 20+
            cbWerkbladAan = 21,
            cbWerkbladUit = 22,
            // ListBoxen 30+
            lbBouwlagen = 31
        }
        /// <summary>
        /// The properties have no change notification, so WPF bindings show only the values present
        /// when the item is bound.
        /// </summary>
        public class FamilyTabItem
        {
            public String Content { set; get; }
            public String Tag     { set; get; }
            public String Tooltip { set; get; }
            public BitmapImage Bitmap { set; get; }
        }
        /// <summary>
        /// Merk is the sort key used by MarkSort.
        /// </summary>
        public class FamilyItem
        {
            public String Content { set; get; }
            public String Tag     { set; get; }
            public String Merk { set; get; }
            public String Tooltip { set; get; }
            public Int32 Index { set; get; }
            public BitmapImage Bitmap { set; get; }
        }
        /// <summary>
        /// Tag is an Object here, unlike the string Tag of the other item classes, so a group can
        /// carry any value.
        /// </summary>
        public class GroupItem
        {
            public String Content { set; get; }
            public Object Tag     { set; get; }
            public String Tooltip { set; get; }
            public Int32 Index  { set; get; }
            public BitmapImage Bitmap { set; get; }
        }
        /// <summary>
        /// Static, so it is shared by every DockPage and is null until assigned.
        /// </summary>
        internal static DockPage thisDockPage = null;
        private static ViewTag viewtag = new ViewTag();
        private static TreeViewIndeling tvAfdrukbladen = null;
        private static TreeViewIndeling tvViewsZonderAfdruk = null;
        private static TreeViewIndeling tvSchedules = null;
        /// <summary>
        /// GetProperty returns null when TreeView has no non-public instance property with this
        /// name.
        /// </summary>
        private static readonly PropertyInfo IsSelectionChangeActiveProperty = typeof(TreeView).GetProperty("IsSelectionChangeActive", BindingFlags.NonPublic | BindingFlags.Instance);
        private static String m_NLRS = "NLRS_";

        /// <summary>
        /// Both arguments are cast with as, so a null or non-FamilyItem argument makes the Merk
        /// access throw NullReferenceException. For strings, Comparer.Default compares by the
        /// current culture character by character, so "A10" sorts before "A9".
        /// </summary>
        private class MarkSort : IComparer // Class to Compare to FamilyItems
        {
            public Int32 Compare(Object x, Object y) 
            { 
                var ex = x as FamilyItem;
                var ey = y as FamilyItem;
                return Comparer.Default.Compare(ex.Merk, ey.Merk);
            }
        }
    }
}
