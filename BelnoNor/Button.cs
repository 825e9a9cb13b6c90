/*
 * Draws a push button itself with ButtonRenderer instead of the base Button painting, and tracks
 * mouse and Space-key presses so it can pick a PushButtonState on every paint. The input overrides
 * set or clear two press flags and invalidate on release. OnPaint then calls DetermineState and
 * draws in a fixed order: the parent background when that state's face is partly transparent, then
 * the button face, then the caption inside the focus rectangle, then the focus cue when focused,
 * and finally any Paint handlers. Each drawing step raises its own event after the default
 * drawing, so subscribers draw on top. The focus rectangle is recomputed whenever the client size
 * changes.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

namespace BelnoNor
{
    public class Button : System.Windows.Forms.Button
    {
        #region Types

        #region Delegates

        /// <summary>
        /// The three handler types share the PaintEventHandler signature, but OnPaint passes each
        /// one a different clip rectangle: the whole client area for the background, and the inset
        /// focus rectangle for the caption and the focus cue.
        /// </summary>
        public delegate void PaintBackgroundEventHandler(object sender, PaintEventArgs e);

        public delegate void PaintCaptionEventHandler(object sender, PaintEventArgs e);

        public delegate void PaintFocusRectangleEventHandler(object sender, PaintEventArgs e);

        #endregion

        #endregion

        #region Fields

        /// <summary>
        /// Twice the 3D border width, used as the inset of the focus rectangle; being a static
        /// initializer, it is read once per type, not per instance.
        /// </summary>
        private static int cBorderSize = SystemInformation.Border3DSize.Width * 2;

        /// <summary>
        /// Overwritten at the start of every OnPaint by DetermineState and read by the drawing
        /// methods in that same pass, so a value set from outside between paints does not survive
        /// the next paint.
        /// </summary>
        private PushButtonState mState;

        /// <summary>
        /// Set on left mouse down and cleared on left mouse up or focus loss; it counts as a press
        /// only while the pointer is also over the button.
        /// </summary>
        private bool mMouseButtonDown;
        /// <summary>
        /// Set by a bare Space press and cleared on Space release or focus loss; unlike the mouse
        /// flag it gives Pressed wherever the pointer is.
        /// </summary>
        private bool mSpaceKeyDown;

        /// <summary>
        /// Client rectangle inset for the border; used as the clip for the caption and the focus
        /// cue.
        /// </summary>
        private Rectangle mFocusRect;

        /// <summary>
        /// Key under which Control stores Paint handlers in its Events list; OnPaint looks handlers
        /// up with it.
        /// </summary>
        private readonly Object mPaintEventKey;

        #endregion

        #region Properties

        #region Protected

        #region State

        protected PushButtonState State
        {
            get { return mState; }
            set { mState = value; }
        }

        #endregion

        #endregion

        #region Public

        #endregion

        #endregion

        #region Events

        #region Public

        [Category("Appearance")]

        public event PaintBackgroundEventHandler PaintBackground;

        [Category("Appearance")]

        public event PaintCaptionEventHandler PaintCaption;

        [Category("Appearance")]

        public event PaintFocusRectangleEventHandler PaintFocusRectangle;

        #endregion

        #endregion

        #region Methods

        #region Public

        public Button()
        {
            // With visual styles each side shrinks by cBorderSize - 1, otherwise by cBorderSize.
            // For example, if Border3DSize.Width is 2 (cBorderSize 4), a 75x23 client becomes
            // 69x17 at (3,3) with visual styles, or 67x15 at (4,4) without.
            EventHandler sizeChanged = delegate
            {
                Rectangle rect = this.ClientRectangle;
                this.mFocusRect = rect;
                if (Application.RenderWithVisualStyles == true)
                {
                    this.mFocusRect.Inflate(1 - Button.cBorderSize, 1 - Button.cBorderSize);
                }
                else
                {
                    this.mFocusRect.Inflate(-Button.cBorderSize, -Button.cBorderSize);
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

            // Control keeps its Paint event key in a private static field, so it is read by
            // reflection; for a static field GetValue ignores the instance passed. OnPaint never
            // calls base.OnPaint, so it raises Paint handlers itself through this key.
            FieldInfo field = typeof(Control).GetField("EventPaint", BindingFlags.Static | BindingFlags.NonPublic);
            this.mPaintEventKey = field.GetValue((Object)this);
        }

        #endregion

        #region Protected

        #region Overrides

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            // Only the left button counts as a press; other buttons still reach the base handler.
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

            // Repaints only when released over the button, so the face leaves Pressed for Hot or
            // Default.
            if (ClientRectangle.Contains(e.Location))
            {
                Invalidate();
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            // Only a bare Space press starts a keyboard press; Shift+Space and similar do not set
            // the flag.
            if (e.KeyData == (Keys.Space) && e.Modifiers == 0)
            {
                this.mSpaceKeyDown = true;
            }
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            base.OnKeyUp(e);

            // Clearing the flag and repainting lets the face drop out of Pressed on release.
            if (e.KeyData == (Keys.Space))
            {
                this.mSpaceKeyDown = false;
                Invalidate();
            }
        }

        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);

            // Clearing both flags keeps a press interrupted by a focus change from leaving the
            // button drawn pressed on later paints.
            this.mMouseButtonDown = false;
            this.mSpaceKeyDown = false;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // The state must be settled before any drawing, because the transparency check, the
            // face and the default-frame test below all read it.
            this.DetermineState();

            Graphics graphics =e.Graphics;
            Rectangle clipRectangle = this.ClientRectangle;

            // For states whose themed face has transparent parts, the parent is painted first
            // within e.ClipRectangle so that it shows through at the corners.
            if (ButtonRenderer.IsBackgroundPartiallyTransparent(this.State))
            {
                ButtonRenderer.DrawParentBackground(graphics, e.ClipRectangle, this);
            }

            // The background gets the full client rectangle, while the caption and focus cue get
            // the inset focus rectangle.
            PaintEventArgs paintEvent = new PaintEventArgs(graphics, clipRectangle);
            this.OnPaintBackground(paintEvent);

            paintEvent = new PaintEventArgs(graphics, this.mFocusRect);
            this.OnPaintCaption(paintEvent);

            if (this.Focused == true)
            {
                paintEvent = new PaintEventArgs(graphics, this.mFocusRect);
                this.OnPaintFocusRectangle(paintEvent);
            }

            // Paint handlers run last and get the original event args, so they draw over
            // everything above.
            PaintEventHandler paintHandler = this.Events[this.mPaintEventKey] as PaintEventHandler;
            if (paintHandler != null)
            {
                paintHandler((Object)this, e);
            }
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            Graphics graphics = e.Graphics;
            Rectangle clipRectangle = e.ClipRectangle;
            // Without visual styles, a default button that is not pressed gets a one-pixel frame,
            // and the face is drawn one pixel inside it. For example, a 75x23 client draws the
            // frame at (0,0,74,22) and the face at (1,1,73,21).
            if ((this.State != PushButtonState.Pressed) && (this.IsDefault == true) && Application.RenderWithVisualStyles == false)
            {
                graphics.DrawRectangle(SystemPens.WindowFrame, 0, 0, clipRectangle.Width - 1, clipRectangle.Height - 1);
                clipRectangle.Inflate(-1, -1);
            }

            // Skips the face when the rectangle has shrunk to nothing, as a 2x2 client does after
            // the frame inset.
            if ((clipRectangle.Width > 0) && (clipRectangle.Height > 0))
            {
                ButtonRenderer.DrawButton(graphics, clipRectangle, this.State);
            }

            // Subscribers get the original args, not the rectangle shrunk for the frame.
            if (this.PaintBackground != null)
            {
                this.PaintBackground(this, e);
            }
        }

        protected virtual void OnPaintCaption(PaintEventArgs e)
        {
            Graphics graphics = e.Graphics;
            Rectangle clipRectangle = e.ClipRectangle;
            // Text takes precedence: the image is drawn only when Text is null or empty.
            if (string.IsNullOrEmpty(this.Text) == false)
            {
                TextFormatFlags flags = TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter;
                // With mnemonics off, '&' is drawn literally; with mnemonics on but keyboard cues
                // hidden, the prefix is consumed and its underline is hidden.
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
                    TextRenderer.DrawText(graphics, this.Text, this.Font, clipRectangle, this.ForeColor, flags);
                }
                else
                {
                    // Disabled text is drawn embossed against DefaultBackColor, not the control's
                    // BackColor.
                    ControlPaint.DrawStringDisabled(graphics, this.Text, this.Font, (Color)DefaultBackColor, clipRectangle, flags);
                }
            }
            else if (this.Image != null)
            {
                Point pt = clipRectangle.Location;
                // Centres the image at its own size, rounding half to even. For example, a 69-wide
                // rectangle and a 16-wide image give 53 / 2 = 26.5, which rounds to 26. An image
                // larger than the rectangle gets a negative offset.
                pt.Offset(Convert.ToInt32(Math.Round((double)(clipRectangle.Width - this.Image.Width) / 2)), Convert.ToInt32(Math.Round((double)(clipRectangle.Height - this.Image.Height) / 2)));
                if (this.Enabled == true)
                {
                    graphics.DrawImageUnscaled(this.Image, pt);
                }
                else
                {
                    ControlPaint.DrawImageDisabled(graphics, this.Image, pt.X, pt.Y, DefaultBackColor);
                }
            }

            if (this.PaintCaption != null)
            {
                this.PaintCaption(this, e);
            }
        }

        /// <summary>
        /// OnPaint calls this only while focused; it draws the dotted cue on the focus rectangle
        /// before raising PaintFocusRectangle.
        /// </summary>
        protected virtual void OnPaintFocusRectangle(PaintEventArgs e)
        {
            Graphics graphics = e.Graphics;
            Rectangle clipRectangle = e.ClipRectangle;
            ControlPaint.DrawFocusRectangle(graphics, clipRectangle);
            if (this.PaintFocusRectangle != null)
            {
                this.PaintFocusRectangle(this, e);
            }
        }

        #endregion

        /// <summary>
        /// The first match wins. Disabled comes first. Next is Pressed, when the left button is
        /// held over the control or Space is held. Then Hot when hovered while the form holds
        /// focus, or Default when hovered otherwise. Then Default for a default or focused button.
        /// Otherwise Normal. Because the pointer is read live on each paint, a mouse press dragged
        /// off the button draws unpressed.
        /// </summary>
        protected virtual void DetermineState()
        {
            Boolean mouseOver = this.ClientRectangle.Contains(this.PointToClient(MousePosition));
            Form form = this.FindForm();
            // A button with no form counts as lacking focus, so hovering it shows Default, not
            // Hot.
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
