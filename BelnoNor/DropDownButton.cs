using System;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using System.Drawing;
using System.ComponentModel;

namespace BelnoNor
{
  /// <summary>
  /// Een control die bestaat uit een button en een drop-down button met pop-up-controls of -forms.
  /// </summary>
  public class DropDownButton : Button
  {
      /// <summary>
      /// Border width on both sides of the 3D edge; used to inset the focus rectangle, the arrow
      /// area and the split-line ends.
      /// </summary>
      private static int cBorderSize = SystemInformation.Border3DSize.Width * 2;
      private const int cDropDownButtonWidth = 14;

      private ToolStripDropDown mDropDownControl;
      private Form mDropDownForm;

      private PushButtonState mState;
      private bool mMouseButtonDown = false;
      private bool mSpaceKeyDown = false;
      private bool mDownArrowKeyDown = false;
      private Rectangle mDropDownRect = new Rectangle(0, 0, 0, 0);
      private Rectangle mFocusRect = new Rectangle(0, 0, 0, 0);
      private Point mArrowPt = new Point(0, 0);
      private int mSplitHiLiteX = 0;
      private int mSplitShadowX = 0;

      /// <summary>
      /// Nieuwe exemplaar van de klasse <c>DropDownButton</c>.
      /// </summary>
      public DropDownButton()
      {
          // Recomputes every cached paint geometry (arrow area, focus rectangle, split-line
          // positions, arrow centre) so OnPaint only reads fields and does no layout work.
          EventHandler SizeChangedHandler = delegate(Object sender, EventArgs e)
          {
              Rectangle ClientRect = this.ClientRectangle;
              mDropDownRect = new Rectangle(ClientRect.Right - cDropDownButtonWidth, 0, cDropDownButtonWidth, ClientRect.Height);
              // The +1 lets the focus rectangle overlap the split line by one pixel, so it reaches
              // the divider instead of leaving a gap.
              mFocusRect = new Rectangle(0, 0, ClientRect.Width - cDropDownButtonWidth + 1, ClientRect.Height);
              
              // Visual-style buttons draw a thinner visible edge, so the focus rectangle is inset
              // one pixel less than with classic rendering.
              if (Application.RenderWithVisualStyles)
                  mFocusRect.Inflate(1 - cBorderSize, 1 - cBorderSize);
              else
                  mFocusRect.Inflate(-cBorderSize, -cBorderSize);

              // In right-to-left layout the arrow area moves to the left edge and the focus
              // rectangle shifts right by the arrow width, mirroring the normal layout.
              if (RightToLeft == RightToLeft.Yes)
              {
                  mDropDownRect.X = ClientRect.Left;
                  mFocusRect.X = mFocusRect.Left + cDropDownButtonWidth - 1;
              }

              if (RightToLeft == RightToLeft.Yes)
              {
                  // The highlight and shadow pixels swap sides in right-to-left so the split line
                  // still looks raised from the caption side.
                  mSplitShadowX = ClientRect.Left + cDropDownButtonWidth;
                  mSplitHiLiteX = mSplitShadowX + 1;
              }
              else
              {
                  mSplitHiLiteX = ClientRect.Right - cDropDownButtonWidth;
                  mSplitShadowX = mSplitHiLiteX - 1;
              }

              Rectangle ArrowRect = mDropDownRect;

              if (Application.RenderWithVisualStyles)
              {
                  // The arrow is centred in the arrow area minus the border, so it sits between
                  // the split line and the outer edge rather than in the raw 14-pixel strip.
                  ArrowRect.Width -= cBorderSize;
                  if (RightToLeft == RightToLeft.Yes)
                      ArrowRect.Offset(cBorderSize, 0);
              }
              else
              {
                  ArrowRect.Width = ArrowRect.Width - cBorderSize + 1;
                  if (RightToLeft == RightToLeft.Yes)
                      ArrowRect.Offset(cBorderSize - 1, 0);
              }

              // Centre point of the arrow area. For example, a right-aligned strip with Left 86,
              // Width 10 and Height 23 gives (91, 12); Math.Round uses banker's rounding, so 11.5
              // rounds to 12.
              mArrowPt = new Point(Convert.ToInt32(Math.Round(ArrowRect.Left + ArrowRect.Width / 2.0)), Convert.ToInt32(Math.Round(ArrowRect.Top + ArrowRect.Height / 2.0)));
          };

          // Layout depends on both size and reading direction, so both events trigger the same
          // recomputation.
          this.ClientSizeChanged += SizeChangedHandler;
          this.RightToLeftChanged += SizeChangedHandler;
          
          // ClientSizeChanged may not fire for the initial size, so the geometry is computed now.
          if (this.mFocusRect.IsEmpty)
              SizeChangedHandler(this, EventArgs.Empty);
      }

      /// <summary>
      /// Standaardwaarde van de eigenschap <c>DropDownControl</c>.
      /// </summary>
      [Category("Extra"), DefaultValue(null)]
      public ToolStripDropDown DropDownControl
      {
          get { return mDropDownControl; }
          set { mDropDownControl = value; }
      }

      /// <summary>
      /// Standaardwaarde van de eigenschap <c>DropDownForm</c>.
      /// </summary>
      [Category("Extra"), DefaultValue(null)]
      public Form DropDownForm
      {
          get { return mDropDownForm; }
          set { mDropDownForm = value; }
      }

      /// <summary>
      /// Gebeurtenis die optreedt bij het klikken op de pijl rechts van de button.
      /// </summary>
      [Category("Action")]
      public event EventHandler DropDownClick;

      /// <summary>
      /// Huidige toestand (''state'') van de button.
      /// </summary>
      protected PushButtonState State
      {
          get { return mState; }
          set { mState = value; }
      }

      /// <summary>
      /// Implementatie van de methode 'Mouse Down' om aan te geven dat er gebruik wordt gemaakt van de linker muisknop.
      /// </summary>
      /// <param name="e">Data met gebeurtenis die plaatsvindt.</param>
      protected override void OnMouseDown(MouseEventArgs e)
      {
          base.OnMouseDown(e);
          if (e.Button == MouseButtons.Left)
              mMouseButtonDown = true;
      }

      /// <summary>
      /// Implementatie van de methode 'Mouse Up' om het klikken op de pijl rechts van de button aan te geven.
      /// </summary>
      /// <param name="e">Data met gebeurtenis die plaatsvindt.</param>
      protected override void OnMouseUp(MouseEventArgs e)
      {
          // A left click inside the arrow area raises only DropDownClick; base.OnMouseUp is
          // skipped there, so no normal Click is raised.
          switch (e.Button)
          {
              case MouseButtons.Left:
                  if (ClientRectangle.Contains(e.Location))
                  {
                      if (mDropDownRect.Contains(e.Location))
                          // Indien op pijl geklikt, dan DropDown gebeurtenis
                          OnDropDownClick(EventArgs.Empty);
                      else
                          // Anders 'standaard' Click gebeurtenis
                          base.OnMouseUp(e);
                      this.Invalidate();
                  }
                  else
                      base.OnMouseUp(e);
                  break;

              default:
                  base.OnMouseUp(e);
                  break;
          }

          // Cleared after the base call, so the pressed look lasts until the release has been
          // handled.
          mMouseButtonDown = false;
      }

      /// <summary>
      /// Implementatie van <c>IsInputKey</c> zodat Pijl omlaag gebruikt kan worden.
      /// </summary>
      /// <param name="keyData">The <see cref="System.Windows.Forms.Keys"/> value representing the key to test.</param>
      /// <returns>True als Pijl omlaag was ingegeven, anders False.</returns>
      protected override bool IsInputKey(Keys keyData)
      {
          // Without this, Down would be used for focus navigation and never reach OnKeyDown.
          if (keyData == Keys.Down)
              return true;
          else
              return base.IsInputKey(keyData);
      }

      /// <summary>
      /// Implementatie van de methode 'Key Down' om het gebruik van de space bar en de pijl omlaag te verwerken.
      /// </summary>
      /// <param name="e">Data met gebeurtenis die plaatsvindt.</param>
      protected override void OnKeyDown(KeyEventArgs e)
      {
          base.OnKeyDown(e);
          switch (e.KeyData)
          {
              case Keys.Space:
                  // KeyData includes the modifiers, so this case only matches a plain Space and
                  // the modifier check always passes here.
                  if (e.Modifiers == Keys.None)
                      // Standaard klik gebeurtenis
                      mSpaceKeyDown = true;
                  break;
              case Keys.Down:
                  // The flag is cleared in OnKeyUp; the drop-down opens on release, not on press.
                  if (e.Modifiers == Keys.None)
                      // Drop-down gebeurtenis
                      mDownArrowKeyDown = true;
                  Invalidate();
                  break;
          }
      }

      /// <summary>
      /// Implementatie van de methode 'Key Up' om het gebruik van de space bar en de pijl omlaag te verwerken.
      /// </summary>
      /// <param name="e">Data met gebeurtenis die plaatsvindt.</param>
      protected override void OnKeyUp(KeyEventArgs e)
      {
          // Space is not handled here; the base Button performs the click, and this only clears
          // the pressed look.
          base.OnKeyUp(e);
          switch (e.KeyData)
          {
              case Keys.Space:
                  mSpaceKeyDown = false;
                  Invalidate();
                  break;
              case Keys.Down:
                  // Pijl omlaag ingegeven sinds laatste KeyDown?
                  if (mDownArrowKeyDown)
                      // Zo ja, pijl omlaag keyup op drop-down gebeurtenis zetten
                      this.OnDropDownClick(EventArgs.Empty);
                  // Tijdelijke variabelen terug zetten
                  mDownArrowKeyDown = false;
                  Invalidate();
                  break;
          }
      }

      /// <summary>
      /// Implementatie van de methode 'Lost Focus' om variabelen terug te zetten.
      /// </summary>
      /// <param name="e">Data met gebeurtenis die plaatsvindt.</param>
      protected override void OnLostFocus(EventArgs e)
      {
          // Without this reset, a key or mouse release that happens after focus moves away would
          // leave the button drawn as pressed.
          base.OnLostFocus(e);

          // Reset state variables
          mMouseButtonDown = false;
          mSpaceKeyDown = false;
          mDownArrowKeyDown = false;
      }

      /// <summary>
      /// Implementatie van de methode 'Paint' om de drop-down button te tonen.
      /// </summary>
      /// <param name="e">Data met gebeurtenis die plaatsvindt.</param>
      protected override void OnPaint(PaintEventArgs e)
      {
          // State is recalculated on every paint from the mouse position and flags rather than
          // tracked through events.
          DetermineState();

          Graphics Graph = e.Graphics;
          Rectangle ClientRect = this.ClientRectangle;

          // Rounded visual-style corners leave parts transparent, so the parent background is
          // drawn first.
          if (ButtonRenderer.IsBackgroundPartiallyTransparent(State))
              ButtonRenderer.DrawParentBackground(Graph, e.ClipRectangle, this);

          // Drawing order matters: background, then split line, caption, arrow and finally the
          // focus rectangle on top.
          PaintBackground(Graph, ClientRect);
          PaintSplitLine(Graph, ClientRect);
          PaintCaption(Graph, mFocusRect);
          PaintArrow(Graph, mArrowPt);
          PaintFocusRectangle(Graph, mFocusRect);
      }

      /// <summary>
      /// Methode om de achtergrond te tekenen.
      /// </summary>
      /// <param name="Graph">A <see cref="Graphics"/> gebruiken om de achtergrond te tekenen.</param>
      /// <param name="Rect">A <see cref="Rectangle"/> blok waarin het moet worden getekend.</param>
      protected virtual void PaintBackground(Graphics Graph, Rectangle Rect)
      {
          // A classic-style default button gets an extra black frame, and the button face shrinks
          // by one pixel to fit inside it.
          if (State != PushButtonState.Pressed && IsDefault && !Application.RenderWithVisualStyles)
          {
              Graph.DrawRectangle(SystemPens.WindowFrame, 0, 0, Rect.Width - 1, Rect.Height - 1);
              Rect.Inflate(-1, -1);
          }

          // Very small sizes can make the inflated rectangle empty; drawing is skipped then.
          if (Rect.Width > 0 && Rect.Height > 0)
              ButtonRenderer.DrawButton(Graph, Rect, State);
      }

      /// <summary>
      /// Methode om de scheidingslijn tussen tekst en pijl te tekenen.
      /// </summary>
      /// <param name="Graph">A <see cref="Graphics"/> object gebruiken om te tekenen.</param>
      /// <param name="Rect">A <see cref="Rectangle"/> blok waarin de lijn moet worden getekend.</param>
      protected virtual void PaintSplitLine(Graphics Graph, Rectangle Rect)
      {
          // Split lijn verbergen indien niet ingedrukt, niet (inactief), of met Visual Styles toegepast
          if (State == PushButtonState.Hot || State == PushButtonState.Pressed || !Application.RenderWithVisualStyles)
          {
              // Split lijn tekenen
              Graph.DrawLine(SystemPens.ButtonHighlight, mSplitHiLiteX, cBorderSize, mSplitHiLiteX, Rect.Bottom - cBorderSize - 1);
              // The line runs from cBorderSize to Bottom - cBorderSize - 1 so it stays inside the
              // 3D edge.
              Graph.DrawLine(SystemPens.ButtonShadow, mSplitShadowX, cBorderSize, mSplitShadowX, Rect.Bottom - cBorderSize - 1);
          }
      }

      /// <summary>
      /// Methode om de tekst te tekenen.
      /// </summary>
      /// <param name="Graph">Een <see cref="Graphics"/> object gebruiken om te tekenen.</param>
      /// <param name="Rect">A <see cref="Rectangle"/> blok waarin de tekst moet worden getekend.</param>
      protected virtual void PaintCaption(Graphics Graph, Rectangle Rect)
      {
          // Text takes priority: an image is only drawn when there is no text.
          if (!string.IsNullOrEmpty(Text))
          {
              // Tekst
              TextFormatFlags Flags = TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter;
              if (!this.UseMnemonic)
                  Flags |= TextFormatFlags.NoPrefix;
              else if (!this.ShowKeyboardCues)
                  Flags |= TextFormatFlags.HidePrefix;
              if (Enabled)
                  TextRenderer.DrawText(Graph, Text, Font, Rect, ForeColor, Flags);
              else
                  ControlPaint.DrawStringDisabled(Graph, Text, Font, DefaultBackColor, Rect, Flags);
          }
          else if (Image != null)
          {
              // Afbeelding
              Point ImagePoint = Rect.Location;
              // Centres the image in the focus rectangle. For example, Width 60 with a 16-pixel
              // image gives an offset of 22; no scaling is applied.
              ImagePoint.Offset(Convert.ToInt32(Math.Round((Rect.Width - Image.Width) / 2.0)), Convert.ToInt32(Math.Round((Rect.Height - Image.Height) / 2.0)));
              if (Enabled)
                  Graph.DrawImageUnscaled(Image, ImagePoint);
              else
                  ControlPaint.DrawImageDisabled(Graph, Image, ImagePoint.X, ImagePoint.Y, DefaultBackColor);
          }
      }

      /// <summary>
      /// Methode om de drop-down pijl te tekenen.
      /// </summary>
      /// <param name="Graph">A <see cref="Graphics"/> object gebruiken om te tekenen. </param>
      /// <param name="Pt">Een <see cref="Point"/> structuur waarin de pijl moet worden getekend.</param>
      protected virtual void PaintArrow(Graphics Graph, Point Pt)
      {
          // Three points form a small downward triangle 5 pixels wide around Pt.
          Point[] ArrowPoints = new Point[] { new Point(Pt.X - 2, Pt.Y - 1), new Point(Pt.X + 3, Pt.Y - 1), new Point(Pt.X, Pt.Y + 2) };
          using (SolidBrush ArrowBrush = new SolidBrush(Enabled ? ForeColor : SystemColors.GrayText))
          {
              Graph.FillPolygon(ArrowBrush, ArrowPoints);
          }
      }

      /// <summary>
      /// Methode om het focus rechthoek te tekenen.
      /// </summary>
      /// <param name="Graph">Een <see cref="Graphics"/> object gebruiken om te tekenen.</param>
      /// <param name="Rect">Een <see cref="Rectangle"/> blok waarin het focus kader moet worden getekend.</param>
      protected virtual void PaintFocusRectangle(Graphics Graph, Rectangle Rect)
      {
          if (Focused)
              ControlPaint.DrawFocusRectangle(Graph, Rect);
      }

      /// <summary>
      /// Methode om de status van de button te bepalen gebruikt tijdens het tekenen.
      /// </summary>
      protected virtual void DetermineState()
      {
          // Uses the live cursor position, since paint can be triggered without a mouse event.
          Boolean HasMouse = ClientRectangle.Contains(PointToClient(Control.MousePosition));
          Form WindowForm = FindForm();
          // A hover shows Hot only while the containing form has focus; in an inactive window it
          // shows Default.
          Boolean IsActive = (WindowForm != null ? WindowForm.ContainsFocus : false);
          // Order gives priority: disabled, then mouse press, then keyboard press, then hover,
          // then default or focused, then normal.
          if (!Enabled)
              State = PushButtonState.Disabled;
          else if (((mMouseButtonDown) && (HasMouse)))
              State = PushButtonState.Pressed;
          else if (((mSpaceKeyDown) || (mDownArrowKeyDown)))
              State = PushButtonState.Pressed;
          else if (HasMouse)
              State = ((IsActive ? PushButtonState.Hot : PushButtonState.Default));
          else if (IsDefault)
              State = PushButtonState.Default;
          else if (Focused)
              State = PushButtonState.Default;
          else
              State = PushButtonState.Normal;
      }

      /// <summary>
      /// Methode om de gebeurtenis 'DropDownClick' te veroorzaken.   
      /// </summary>
      /// <param name="e">Data met Gebeurtenis die plaatsvindt.</param>
      protected void OnDropDownClick(EventArgs e)
      {
          // Gebeurtenis afhandelen
          if (DropDownClick != null)
              DropDownClick(this, e);

          // Als drop-down control toegangkelijk is: toon het
          if (DropDownControl != null)
          {
              // The ToolStripDropDown takes precedence over the form when both are set; the
              // DropDownClick event has already been raised either way.
              ShowDropDownControl();
          }
          else if (DropDownForm != null)
          {
              // Als drop-down form toegankelijk is, toon het
              ShowDropDownForm();
          }
          else
          {
              // Nothing to show; repaint so the pressed look from the key or mouse is removed.
              this.Invalidate();
          }
      }

      /// <summary>
      /// Methode om de drop-down control te tonen.
      /// </summary>
      /// <remarks>Hook deze methode aan contextmenu bij de default waarde van de DropDown control.</remarks>
      protected void ShowDropDownControl()
      {
          // Toon drop-down control zo lang deze niet null is
          if (mDropDownControl != null)
              mDropDownControl.Show(this, new Point(0, Height), ToolStripDropDownDirection.BelowRight);
      }

      /// <summary>
      /// Methode om de drop-down form te tonen.
      /// </summary>
      /// <remarks>Hook deze methode aan contextmenu bij de default waarde van de DropDown control.</remarks>
      protected void ShowDropDownForm()
      {
          // Toon drop-down form zo lang deze niet null is
          if (mDropDownForm != null)
          {
              mDropDownForm.ShowInTaskbar = false;
              // Manual start position is required, or DesktopLocation would be ignored by
              // ShowDialog.
              mDropDownForm.StartPosition = FormStartPosition.Manual;
              if (Parent != null)
                  mDropDownForm.DesktopLocation = Parent.PointToScreen(new Point(Left, Bottom + SystemInformation.BorderSize.Height));
              // Modal: this call blocks until the drop-down form is closed.
              mDropDownForm.ShowDialog(this);
          }
      }
  }
}
