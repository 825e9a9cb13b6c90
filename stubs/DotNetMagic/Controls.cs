// Stand-in for Crownwood DotNetMagic (Crownwood.DotNetMagic.Controls): the status bar with its
// panels, built on the WinForms StatusStrip; only the members that the program calls.
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using Crownwood.DotNetMagic.Common;

namespace Crownwood.DotNetMagic.Controls
{
    public enum PanelBorder { None, Solid, Sunken3D, Raised3D }

    public class StatusPanel : ToolStripStatusLabel
    {
        public StatusBarPanelAutoSize AutoSizing
        {
            get { return Spring ? StatusBarPanelAutoSize.Spring : StatusBarPanelAutoSize.None; }
            set { Spring = value == StatusBarPanelAutoSize.Spring; }
        }

        public StringAlignment Alignment
        {
            get { return TextAlign == ContentAlignment.MiddleLeft ? StringAlignment.Near : TextAlign == ContentAlignment.MiddleRight ? StringAlignment.Far : StringAlignment.Center; }
            set { TextAlign = value == StringAlignment.Near ? ContentAlignment.MiddleLeft : value == StringAlignment.Far ? ContentAlignment.MiddleRight : ContentAlignment.MiddleCenter; }
        }

        /// <summary>
        /// PanelBorder.Solid is drawn as a raised 3D border here and reads back as Raised3D,
        /// whereas DotNetMagic keeps Solid as set.
        /// </summary>
        public PanelBorder PanelBorder
        {
            get { return BorderSides == ToolStripStatusLabelBorderSides.None ? PanelBorder.None : BorderStyle == Border3DStyle.SunkenOuter ? PanelBorder.Sunken3D : PanelBorder.Raised3D; }
            set
            {
                BorderSides = value == PanelBorder.None ? ToolStripStatusLabelBorderSides.None : ToolStripStatusLabelBorderSides.All;
                BorderStyle = value == PanelBorder.Sunken3D ? Border3DStyle.SunkenOuter : Border3DStyle.RaisedInner;
            }
        }
    }

    /// <summary>The panels of a status bar; adding one shows it on the bar.</summary>
    public class StatusPanelCollection : Collection<StatusPanel>
    {
        readonly StatusStrip mBalk;

        internal StatusPanelCollection(StatusStrip Balk) { mBalk = Balk; }

        protected override void InsertItem(int index, StatusPanel item)
        {
            base.InsertItem(index, item);
            mBalk.Items.Insert(index, item);
        }

        protected override void RemoveItem(int index)
        {
            mBalk.Items.Remove(this[index]);
            base.RemoveItem(index);
        }
    }

    public class StatusBarControl : StatusStrip
    {
        public StatusBarControl()
        {
            StatusPanels = new StatusPanelCollection(this);
        }

        /// <summary>
        /// Style is only stored in this stub and changes nothing on screen; in DotNetMagic it
        /// selects how the bar is drawn.
        /// </summary>
        public VisualStyle Style { get; set; }

        public StatusPanelCollection StatusPanels { get; private set; }
    }
}
