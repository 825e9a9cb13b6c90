/*
 * Builds a flat vertical tool bar. Its first three toggle buttons are the mouse modes, with images
 * from embedded bitmaps, and buttons that the host adds with their own click handlers follow them.
 * A mode click goes through the MuisModus setter, which raises MuisModusVeranderd; the control's
 * own handler for that event pushes the matching button. Setting BeschikbareMuisModi raises
 * BeschikbareMuisModiVeranderd, whose own handler hides unavailable mode buttons and moves the
 * current mode to an available one. The buttons follow the mode only while these own handlers are
 * subscribed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace FenleRexToolControls
{
    /// <summary>
    /// Knoppenbalk van de 2D-viewer: de muismodi Selecteren, Zoomen en Verschuiven (de eerste drie
    /// knoppen, Tag is de MuisModi), daarna de knoppen van de host (Tag is de EventHandler).
    /// </summary>
    public class Tool2DControl : UserControl, IToolControls
    {
        /// <summary>
        /// This order fixes the button positions: tool bar button i is mode i, which the handlers'
        /// loops over the first Count buttons rely on.
        /// </summary>
        private static readonly ReadOnlyCollection<MuisModi> cMaxMuisModi =
            new List<MuisModi> { MuisModi.Selecteren, MuisModi.Zoomen, MuisModi.Verschuiven }.AsReadOnly();
        private ReadOnlyCollection<MuisModi> mBeschikbareMuisModi = cMaxMuisModi;
        private MuisModi mMuisModus;
        private readonly int mFormaat;
        private readonly ToolBar tbTools = new ToolBar();

        public event MuisModusVeranderdDelegate MuisModusVeranderd;
        public event BeschikbareMuisModiVeranderdDelegate BeschikbareMuisModiVeranderd;

        public Tool2DControl()
        {
            tbTools.Appearance = ToolBarAppearance.Flat;
            tbTools.AutoSize = false;
            tbTools.ButtonSize = new Size(32, 31);
            tbTools.Divider = false;
            tbTools.Dock = DockStyle.Left;
            tbTools.Size = new Size(33, 300);
            tbTools.ImageList = new ImageList();
            tbTools.ImageList.ColorDepth = ColorDepth.Depth8Bit;
            tbTools.ImageList.ImageSize = new Size(25, 25);
            tbTools.ImageList.TransparentColor = Color.Magenta;
            // Images come from the assembly that defines IToolControls, and each resource name is
            // formed from the mode's name.
            Assembly myAssembly = Assembly.GetAssembly(typeof(IToolControls));
            foreach (MuisModi Modus in cMaxMuisModi)
            {
                tbTools.ImageList.Images.Add(new Bitmap(myAssembly.GetManifestResourceStream("FenleRex.Bitmap" + Modus + ".bmp")));
                ToolBarButton Knop = new ToolBarButton();
                Knop.Style = ToolBarButtonStyle.ToggleButton;
                Knop.ToolTipText = Modus.ToString();
                // Each button points at the image just added, which gives indices 0, 1 and 2 for
                // the three modes.
                Knop.ImageIndex = tbTools.ImageList.Images.Count - 1;
                Knop.Tag = Modus;
                tbTools.Buttons.Add(Knop);
            }
            tbTools.ButtonClick += tbTools_ButtonClick;
            Controls.Add(tbTools);
            Size = new Size(33, 300);
            // Formaat keeps the width set here, 33, and never changes afterwards.
            mFormaat = Width;
            // No mode button is pushed until MuisModus is first set.
            HerstelEventHandlers();
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int Formaat { get { return mFormaat; } }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public MuisModi MuisModus
        {
            get { return mMuisModus; }
            set
            {
                // Setting the current mode again still raises the event.
                if (!mBeschikbareMuisModi.Contains(value))
                    throw new InvalidEnumArgumentException("Onbekende muismodus aangetroffen.");
                mMuisModus = value;
                if (MuisModusVeranderd != null) MuisModusVeranderd(this, mMuisModus);
            }
        }

        /// <summary>
        /// Null zet alle modi terug; modi die de 2D-viewer niet kent vallen weg.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ReadOnlyCollection<MuisModi> BeschikbareMuisModi
        {
            get { return mBeschikbareMuisModi; }
            set
            {
                // Modes outside the three are dropped. If none remain, Selecteren alone is kept,
                // so the collection is never empty and BeschikbareMuisModi[0] in the handler
                // always exists.
                List<MuisModi> Modi = new List<MuisModi>(value ?? cMaxMuisModi);
                Modi.RemoveAll(Modus => !cMaxMuisModi.Contains(Modus));
                if (Modi.Count == 0) Modi.Add(MuisModi.Selecteren);
                mBeschikbareMuisModi = Modi.AsReadOnly();
                if (BeschikbareMuisModiVeranderd != null) BeschikbareMuisModiVeranderd(this, mBeschikbareMuisModi);
            }
        }

        /// <summary>
        /// Zet de eigen afhandeling terug en laat andere abonnees los.
        /// </summary>
        public void HerstelEventHandlers()
        {
            // Plain assignment keeps each own handler from being added twice when this is called
            // again.
            MuisModusVeranderd = Tool2DControl_MuisModusVeranderd;
            BeschikbareMuisModiVeranderd = Tool2DControl_BeschikbareMuisModiVeranderd;
        }

        public int AddButton(ToolBarButton Knop, EventHandler ClickHandler, Image Icoon)
        {
            Knop.Tag = ClickHandler;
            if (Icoon != null)
            {
                // A fresh Guid gives a unique image key, so RemoveButton removes exactly this
                // image. The returned value is the button's index, which comes after the three
                // mode buttons.
                Knop.ImageKey = Guid.NewGuid().ToString();
                tbTools.ImageList.Images.Add(Knop.ImageKey, Icoon);
            }
            return tbTools.Buttons.Add(Knop);
        }

        public void RemoveButton(ToolBarButton Knop)
        {
            if (!tbTools.Buttons.Contains(Knop)) return;
            // A button added without an icon has no key, so no image is removed.
            if (!string.IsNullOrEmpty(Knop.ImageKey))
                tbTools.ImageList.Images.RemoveByKey(Knop.ImageKey);
            tbTools.Buttons.Remove(Knop);
        }

        private void Tool2DControl_MuisModusVeranderd(object sender, MuisModi NieuweMuisModus)
        {
            for (int i = 0; i < cMaxMuisModi.Count; i++)
                tbTools.Buttons[i].Pushed = object.Equals(tbTools.Buttons[i].Tag, NieuweMuisModus);
        }

        private void Tool2DControl_BeschikbareMuisModiVeranderd(object sender, ReadOnlyCollection<MuisModi> BeschikbareMuisModi)
        {
            // Switching goes through the setter, so MuisModusVeranderd fires and the pushed state
            // is updated before visibility changes.
            if (!BeschikbareMuisModi.Contains(mMuisModus))
                MuisModus = BeschikbareMuisModi[0];
            for (int i = 0; i < cMaxMuisModi.Count; i++)
                tbTools.Buttons[i].Visible = BeschikbareMuisModi.Contains((MuisModi)tbTools.Buttons[i].Tag);
        }

        private void tbTools_ButtonClick(object sender, ToolBarButtonClickEventArgs e)
        {
            // A host button's handler is invoked with the button as sender; a Tag of any other
            // kind does nothing.
            if (e.Button.Tag is MuisModi)
                MuisModus = (MuisModi)e.Button.Tag;
            else
                (e.Button.Tag as EventHandler)?.Invoke(e.Button, EventArgs.Empty);
            // Focus goes to the parent after every click.
            if (Parent != null) Parent.Select();
        }
    }
}
