/*
 * Presents a CheckBox as a push button that toggles, painting itself with ButtonRenderer and
 * showing the checked state as a pressed face. The constructor fixes Appearance to Button and sets
 * up the inset focus rectangle, which is refreshed on each client size change. Mouse and key
 * overrides keep press flags that DetermineState reads at the start of every paint. OnPaint then
 * draws the parent background when needed, followed by the face, the caption and the focus cue,
 * through virtual methods that a subclass can replace. Unlike the plain button in this namespace,
 * it raises no separate painting events.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace BelnoNor
{
    public class CheckPushButton : System.Windows.Forms.CheckBox
    {
        #region Fields

        /// <summary>
        /// Twice the 3D border width, read once per type; the focus rectangle inset is derived from
        /// it.
        /// </summary>
        private static int cBorderSize = SystemInformation.Border3DSize.Width * 2;

        /// <summary>
        /// Recomputed by DetermineState at the start of every paint; the face and the transparency
        /// check read it in that pass.
        /// </summary>
        private PushButtonState mState;

        /// <summary>
        /// The mouse flag is set by a left press and cleared on left release or focus loss. The
        /// Space flag is set by a bare Space press and cleared on Space release or focus loss.
        /// </summary>
        private bool mMouseButtonDown;
        private bool mSpaceKeyDown;

        /// <summary>
        /// Inset client rectangle, used as the clip for the caption and the focus cue.
        /// </summary>
        private Rectangle mFocusRect;

        #endregion

        #region Properties

        #region Public

        /// <summary>
        /// Hidden from the designer and not serialized; the private setter means callers using this
        /// type cannot change the Button appearance set in the constructor.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        new public Appearance Appearance
        {
            get { return base.Appearance; }
            private set { base.Appearance = value; }
        }

        #endregion

        #region Protected

        #region State

        protected PushButtonState State
        {
            get { return mState; }
            set { mState = value; }
        }

        #endregion

        #endregion

        #endregion

        #region Methods

        #region Public

        public CheckPushButton()
        {
            // Appearance is switched while layout is suspended, and ResumeLayout(false) skips an
            // immediate layout pass.
            this.SuspendLayout();
            this.Appearance = Appearance.Button;
            this.ResumeLayout(false);

            // With visual styles each side shrinks by cBorderSize - 2, otherwise by cBorderSize -
            // 1. For example, with cBorderSize 4, a 75x23 client gives 71x19 at (2,2) or 69x17 at
            // (3,3), one pixel larger per side than the plain button's rectangle.
            EventHandler sizeChanged = delegate
            {
                Rectangle rect = this.ClientRectangle;
                this.mFocusRect = rect;
                if (Application.RenderWithVisualStyles == true)
                {
                    this.mFocusRect.Inflate(2 - cBorderSize, 2 - cBorderSize);
                }
                else
                {
                    this.mFocusRect.Inflate(1 - cBorderSize, 1 - cBorderSize);
                }
            }
            ;
            this.ClientSizeChanged += sizeChanged;

            // ClientSizeChanged may not fire for the initial size, so the focus rectangle is
            // computed now.
            if (this.mFocusRect.IsEmpty)
            {
                sizeChanged(this, System.EventArgs.Empty);
            }
        }

        #endregion

        #region Protected

        #region Overrides

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Only the left button counts as a press.
            if (e.Button == (MouseButtons.Left))
            {
                this.mMouseButtonDown = true;
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (e.Button == MouseButtons.Left)
            {
                this.mMouseButtonDown = false;
            }

            // Repaints only when released over the control, so the face redraws for the new check
            // state.
            if (ClientRectangle.Contains(e.Location))
            {
                this.Invalidate();
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            // Only a bare Space press starts a keyboard press.
            if (e.KeyData == (Keys.Space) && e.Modifiers == 0)
            {
                this.mSpaceKeyDown = true;
            }
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);

            if (e.KeyData == (Keys.Space))
            {
                // Clearing the flag and repainting drops the face out of the held-Space Pressed
                // look; it stays Pressed if the control is now checked.
                this.mSpaceKeyDown = false;
                this.Invalidate();
            }
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);

            // Clearing both flags keeps a press interrupted by a focus change from showing as
            // pressed.
            this.mMouseButtonDown = false;
            this.mSpaceKeyDown = false;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // State must be settled first, since the transparency check and the face read it.
            this.DetermineState();

            Graphics graphics = e.Graphics;
            Rectangle clipRectangle = this.ClientRectangle;
            if (ButtonRenderer.IsBackgroundPartiallyTransparent(this.State))
            {
                ButtonRenderer.DrawParentBackground(graphics, e.ClipRectangle, this);
            }

            // The face uses the whole client area, while the caption and focus cue use the inset
            // rectangle. base.OnPaint is not called, so this replaces the CheckBox drawing
            // entirely.
            this.PaintBackground(graphics, clipRectangle);
            this.PaintCaption(graphics, this.mFocusRect);
            this.PaintFocusRectangle(graphics, this.mFocusRect);
        }

        #endregion

        /// <summary>
        /// Skips drawing when the rectangle has no area, such as for a zero-size control.
        /// </summary>
        protected virtual void PaintBackground(Graphics Graph, Rectangle Rect)
        {
            if ((Rect.Width > 0) && (Rect.Height > 0))
            {
                ButtonRenderer.DrawButton(Graph, Rect, this.State);
            }
        }

        /// <summary>
        /// Text takes precedence over the image. With mnemonics off, '&amp;' is drawn literally;
        /// with keyboard cues hidden, its underline is hidden.
        /// </summary>
        protected virtual void PaintCaption(Graphics Graph, Rectangle Rect)
        {
            if (string.IsNullOrEmpty(this.Text) == false)
            {
                TextFormatFlags flags = TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter;
                if (this.UseMnemonic == false)
                {
                    flags |= TextFormatFlags.NoPrefix;
                }
                else if (this.ShowKeyboardCues == false)
                {
                    flags |= TextFormatFlags.HidePrefix;
                }

                if (this.Enabled == true)
                {
                    TextRenderer.DrawText(Graph, this.Text, this.Font, Rect, this.ForeColor, flags);
                }
                else
                {
                    ControlPaint.DrawStringDisabled(Graph, this.Text, this.Font, (Color)DefaultBackColor, Rect, flags);
                }
            }
            else if (this.Image != null)
            {
                Point pt = Rect.Location;
                // Centres the image at its own size with half-to-even rounding; for example, (69 -
                // 16) / 2 = 26.5 rounds to 26.
                pt.Offset(Convert.ToInt32(Math.Round((double)(Rect.Width - this.Image.Width) / 2)), Convert.ToInt32(Math.Round((double)(Rect.Height - this.Image.Height) / 2)));
                if (this.Enabled == true)
                {
                    Graph.DrawImageUnscaled(this.Image, pt);
                }
                else
                {
                    ControlPaint.DrawImageDisabled(Graph, this.Image, pt.X, pt.Y, DefaultBackColor);
                }
            }
        }

        /// <summary>
        /// Checks focus itself, so OnPaint can call it on every paint.
        /// </summary>
        protected virtual void PaintFocusRectangle(Graphics Graph, Rectangle Rect)
        {
            if (this.Focused == true)
            {
                ControlPaint.DrawFocusRectangle(Graph, Rect);
            }
        }

        /// <summary>
        /// The order is Disabled, then Pressed for a mouse press over the control or a held Space,
        /// then Pressed when Checked, then hover, default and focus. Checked is tested before
        /// hover, so a checked button stays Pressed while hovered, and only Disabled overrides it.
        /// </summary>
        protected virtual void DetermineState()
        {
            Boolean mouseOver = this.ClientRectangle.Contains(this.PointToClient(MousePosition));
            Form form = this.FindForm();
            // With no form the control counts as unfocused, so hovering gives Default, not Hot.
            Boolean formFocus = form != null ? form.ContainsFocus : false;

            if (this.Enabled == false)
            {
                this.State = PushButtonState.Disabled;
                return;
            }

            if ((this.mMouseButtonDown == true) && (mouseOver == true))
            {
                this.State = PushButtonState.Pressed;
            }
            else if (this.mSpaceKeyDown == true)
            {
                this.State = PushButtonState.Pressed;
            }
            else if (this.Checked == true)
            {
                this.State = PushButtonState.Pressed;
            }
            else if (mouseOver == true)
            {
                this.State = formFocus ? PushButtonState.Hot : PushButtonState.Default;
            }
            else if (this.IsDefault == true)
            {
                this.State = PushButtonState.Default;
            }
            else if (this.Focused == true)
            {
                this.State = PushButtonState.Default;
            }
            else
            {
                this.State = PushButtonState.Normal;
            }
        }

        #endregion

        #endregion
    }
}
