/*
 * Draws a clickable header bar that expands or collapses one associated content control
 * (VakControl). Mouse clicks, the Space key and the Left/Right keys all end in ZetKlapstaat, which
 * can be cancelled through KlapstaatVeranderend. After a change it raises KlapstaatVeranderd, then
 * the internal Herschik event, which a containing panel uses to reposition panes. BepaalIcoon
 * picks the state icon and BepaalLayout computes the icon, image and text offsets that OnPaint
 * reads. Between BeginInit and EndInit, layout calculation is skipped.
 */
namespace BelnoNor
{
  using System;
  using System.ComponentModel;
  using System.Drawing;
  using System.Windows.Forms;
  using System.Windows.Forms.VisualStyles;

  [System.Diagnostics.CodeAnalysis.SuppressMessage(
    "Microsoft.Maintainability",
    "CA1506:AvoidExcessiveClassCoupling")]
  public class InklapbaarVak : UserControl, ISupportInitialize
  {
    /// <summary>
    /// Passed to KlapstaatVeranderend before the state changes; setting Cancel to true leaves the
    /// pane as it is.
    /// </summary>
    public class KlapstaatCancelEventArgs : CancelEventArgs
    {
      #region Properties - Publiek - Alleen-lezen
      /// <summary>
      /// The requested new state: true when the pane is about to expand.
      /// </summary>
      private bool mGaatUitklappen;
      public bool GaatUitklappen
      { get { return mGaatUitklappen; } }
      #endregion Properties - Publiek - Alleen-lezen
      #region Methoden - Intern - Constructor
      internal KlapstaatCancelEventArgs(bool GaatUitklappen)
      { mGaatUitklappen = GaatUitklappen; } //KlapstaatCancelEventArgs.constructor
      #endregion Methoden - Intern - Constructor
    } //KlapstaatCancelEventArgs

    /// <summary>
    /// Passed to KlapstaatVeranderd after the state has changed; IsUitgeklapt is the state the pane
    /// now has.
    /// </summary>
    public class KlapstaatEventArgs : EventArgs
    {
      #region Properties - Publiek - Alleen-lezen
      private bool mIsUitgeklapt;
      public bool IsUitgeklapt
      { get { return mIsUitgeklapt; } }
      #endregion Properties - Publiek - Alleen-lezen
      #region Methoden - Intern - Constructor
      internal KlapstaatEventArgs(bool IsUitgeklapt)
      { mIsUitgeklapt = IsUitgeklapt; } //KlapstaatEventArgs.constructor
      #endregion Methoden - Intern - Constructor
    } //KlapstaatEventArgs

    public delegate void
      KlapstaatVeranderendEventHandler(object sender, KlapstaatCancelEventArgs e);

    public delegate void
      KlapstaatVeranderdEventHandler(object sender, KlapstaatEventArgs e);

    /// <summary>
    /// Tells the containing panel why the panes must be rearranged, so that it can, for example,
    /// scroll only when a pane expands.
    /// </summary>
    protected internal class HerschikEventArgs : EventArgs
    {
      #region Properties - Publiek - Alleen-lezen
      private HerschikReden mReden;
      public HerschikReden Reden
      { get { return mReden; } } //HerschikEventArgs.Reden
      #endregion Properties - Publiek - Alleen-lezen
      #region Methoden - Intern - Constructor
      internal HerschikEventArgs(HerschikReden Reden)
      { mReden = Reden; } //HerschikEventArgs.constructor
      #endregion Methoden - Intern - Constructor
      #region Methoden - Publiek - Enumeraties
      public enum HerschikReden
      {
        Geen = 0,
        Uitklappen = 1,
        Inklappen = 2,
        VakControlVeranderd = 3,
        VakTitelVeranderd = 4
      } //InklapbaarVak.HerschikEventArgs.HerschikReden
      #endregion Methoden - Publiek - Enumeraties
    } //HerschikEventArgs

    internal delegate void
      HerschikEventHandler(object sender, HerschikEventArgs e);

    #region Events - Publiek - Normaal
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
      "Microsoft.Maintainability",
      "CA1502:AvoidExcessiveComplexity")]
    [Category("Extra")]
    public event KlapstaatVeranderendEventHandler KlapstaatVeranderend;

    [System.Diagnostics.CodeAnalysis.SuppressMessage(
      "Microsoft.Maintainability",
      "CA1502:AvoidExcessiveComplexity")]
    [Category("Extra")]
    public event KlapstaatVeranderdEventHandler KlapstaatVeranderd;

    /// <summary>
    /// Internal and hidden from the designer; the panel subscribes to it when the pane is added and
    /// unsubscribes when the pane is removed.
    /// </summary>
    [Browsable(false)]
    internal event HerschikEventHandler Herschik;
    #endregion Events - Publiek - Normaal

    private System.Windows.Forms.ImageList mIcons = null;
    /// <summary>
    /// UserControl hides Text from the designer; these attributes make it show and be serialized
    /// again, so the header caption can be set there.
    /// </summary>
    [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public override string
      Text
    {
      get { return base.Text; }
      set { base.Text = value; }
    }

    
    private Image mImage = null;
    private bool mIsUitgeklapt = false;
    private bool mIsGefixeerd = false;
    /// <summary>
    /// Brush used for the enabled caption text. It is recreated whenever ForeColor changes and
    /// disposed in Dispose.
    /// </summary>
    private SolidBrush mTekstKwast = new SolidBrush(SystemColors.ControlText);
    private Control mVakControl = null;
    /// <summary>
    /// Drives the look of the button-style background. It is changed only through the Staat
    /// property, so every change repaints.
    /// </summary>
    private PushButtonState mStaat = PushButtonState.Normal;
    /// <summary>
    /// Set only when Space was pressed on this control, so a Space release that started elsewhere
    /// does not toggle.
    /// </summary>
    private bool mSpatietoetsNeer = false;
    /// <summary>
    /// Set only by a left press here, so releasing a drag that began elsewhere does not toggle.
    /// </summary>
    private bool mMuisknopNeer = false;
    private System.Windows.Forms.ImageList ilStandaardIconen;
    private IContainer components = null;

    
    [System.Diagnostics.CodeAnalysis.SuppressMessage(
      "Microsoft.Maintainability",
      "CA1506:AvoidExcessiveClassCoupling")]
    public override Color ForeColor
    {
      get { return base.ForeColor; }
      set
      {
        // The old brush is disposed before it is replaced so that no GDI brush leaks;
        // OnForeColorChanged does the same for changes that arrive by other routes, such as an
        // inherited colour.
        base.ForeColor = value;
        mTekstKwast.Dispose();
        mTekstKwast = new SolidBrush(base.ForeColor);
      }
    }

    protected override void OnForeColorChanged(EventArgs e)
    {
      mTekstKwast.Dispose();
      mTekstKwast = new SolidBrush(base.ForeColor);
      base.OnForeColorChanged(e);
    } //OnForeColorChanged

    [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public System.Windows.Forms.ImageList
      Icons
    {
      get { return mIcons; }
      set
      {
        mIcons = value;
        // Indexes 0, 1 and 2 are used for collapsed, expanded and fixed/disabled, so a list with
        // fewer than three images is dropped and no state icon is drawn.
        if (mIcons != null && mIcons.Images.Count < 3)
          mIcons = null;
        // The icon is chosen before the layout, because BepaalLayout reserves room only when
        // mIcoon is set.
        BepaalIcoon();
        BepaalLayout();
        Invalidate();
      } //Icons.set
    } //Icons

    [Category("Extra"), DefaultValue(null)]
    public Image
      Image
    {
      get { return mImage; }
      set
      {
        mImage = value;
        BepaalLayout();
        Invalidate();
      } //Image.set
    } //Image

    [Category("Extra"), DefaultValue(false)]
    public bool
      IsUitgeklapt
    {
      get { return mIsUitgeklapt; }
      // All state changes go through ZetKlapstaat, so setting this in code is ignored when the
      // control is disabled or fixed, and event handlers can cancel it.
      set { ZetKlapstaat(value); }
    } //IsUitgeklapt

    [Category("Extra"), DefaultValue(false)]
    public bool
      IsGefixeerd
    {
      get { return mIsGefixeerd; }
      set
      {
        // Same value: nothing to do, which avoids a needless repaint.
        if (value == mIsGefixeerd)
          return;
        mIsGefixeerd = value;
        BepaalIcoon();
        Invalidate();
      } //IsGefixeerd.set
    } //IsGefixeerd

    [Category("Extra"), DefaultValue(null)]
    public Control
      VakControl
    {
      get { return mVakControl; }
      set
      {
        mVakControl = value;
        // Only the reference is stored; the panel decides where the control is placed and whether
        // it is shown.
        BijHerschik(new HerschikEventArgs(
          HerschikEventArgs.HerschikReden.VakControlVeranderd));
      } //VakControl.set
    } //VakControl

    /// <summary>
    /// Hides Control.Height with new. Only sets made through an InklapbaarVak reference raise
    /// Herschik; sets made through a Control reference or Size do not.
    /// </summary>
    public new int
      Height
    {
      get { return base.Height; }
      set
      {
        base.Height = value;
        BijHerschik(new HerschikEventArgs(
          HerschikEventArgs.HerschikReden.VakTitelVeranderd));
      } //Height.set
    } //Height

    #region Properties - Private - Unknown
    private PushButtonState
      Staat
    {
      get { return mStaat; }
      set
      {
        mStaat = value;
        Invalidate();
      } //Staat.set
    } //Staat
    #endregion Properties - Private - Unknown

    #region Opstarten/sluiten object - Publiek
    public InklapbaarVak()
    {
      InitializeComponent();
      // Must follow InitializeComponent, because ilStandaardIconen is created there.
      ResetIcons();

      // Resizing, a new caption or a new font can all move the offsets, so each of these
      // recomputes the layout and then repaints.
      EventHandler me = delegate
        {
          BepaalLayout();
        };
      EventHandler me2 = delegate
        {
          Invalidate();
        };
      Resize += new EventHandler(me);
      Resize += new EventHandler(me2);
      this.TextChanged += new EventHandler(me);
      this.TextChanged += new EventHandler(me2);
      this.FontChanged += new EventHandler(me);
      this.FontChanged += new EventHandler(me2);

      // Together these make the control paint itself entirely in OnPaint, with double buffering to
      // avoid flicker.
      SetStyle(ControlStyles.UserPaint, true);
      SetStyle(ControlStyles.AllPaintingInWmPaint, true);
      SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
    } //constructor

    protected override void Dispose(bool
      disposing)
    {
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }

        mTekstKwast.Dispose();
      } //if disposing

      base.Dispose(disposing);
    } //Dispose

    private void InitializeComponent()
    {
      components = new Container();
      ComponentResourceManager resources = new ComponentResourceManager(typeof(InklapbaarVak));
      ilStandaardIconen = new System.Windows.Forms.ImageList(components);
      SuspendLayout();
      //
      // ilStandaardIconen
      //
      ilStandaardIconen.ImageStream = (ImageListStreamer)resources.GetObject("ilStandaardIconen.ImageStream");
      ilStandaardIconen.TransparentColor = Color.Magenta;
      ilStandaardIconen.Images.SetKeyName(0, "Uitklappen");
      ilStandaardIconen.Images.SetKeyName(1, "Inklappen");
      ilStandaardIconen.Images.SetKeyName(2, "Gefixeerd");
      //
      // InklapbaarVak
      //
      Font = new Font("Tahoma", 8.25F, FontStyle.Bold, GraphicsUnit.Point, ((byte)(0)));
      Name = "InklapbaarVak";
      Size = new Size(253, 45);
      ResumeLayout(false);
    } //InitializeComponent
    #endregion Opstarten/sluiten object - Publiek

    #region Methoden - Private - Unknown
    private void ZetKlapstaat(bool MoetUitklappen)
    {
      // Nothing happens when the state is already the requested one, when the control is disabled,
      // or when it is fixed. No events are raised in these cases.
      if (MoetUitklappen == mIsUitgeklapt || !Enabled || IsGefixeerd)
        return;
      // A true return means a handler cancelled the change, so the state is not touched.
      if (BijKlapstaatVeranderend(
        new KlapstaatCancelEventArgs(MoetUitklappen)))
        return;

      // The icon and repaint follow the state change. KlapstaatVeranderd is raised before
      // Herschik, so public handlers see the new state before the panel moves the content control.
      mIsUitgeklapt = MoetUitklappen;
      BepaalIcoon();
      Invalidate();
      BijKlapstaatVeranderd(
        new KlapstaatEventArgs(mIsUitgeklapt));
      BijHerschik(new HerschikEventArgs(
        mIsUitgeklapt ? HerschikEventArgs.HerschikReden.Uitklappen :
        HerschikEventArgs.HerschikReden.Inklappen));
    } //ZetKlapstaat
    #endregion Methoden - Private - Unknown

    #region Methoden - Protected - Unknown
    protected virtual bool BijKlapstaatVeranderend(KlapstaatCancelEventArgs e)
    {
      if (KlapstaatVeranderend != null)
        KlapstaatVeranderend(this, e);
      // The caller reads Cancel after all handlers have run, so the last handler to set it
      // decides.
      return e.Cancel;
    } //BijKlapstaatVeranderend

    protected virtual void BijKlapstaatVeranderd(KlapstaatEventArgs e)
    {
      if (KlapstaatVeranderd != null)
        KlapstaatVeranderd(this, e);
    } //BijKlapstaatVeranderd
    protected virtual void BijHerschik(HerschikEventArgs e)
    {
      if (Herschik != null)
        Herschik(this, e);
    } //BijHerschik

    protected override void OnMouseDown(MouseEventArgs e)
    {
      if (e.Button == MouseButtons.Left)
      {
        mMuisknopNeer = true;
        Staat = PushButtonState.Pressed;
      } //if de linker muisknop is ingedrukt
      else if (e.Button == MouseButtons.Right)
      { return; } //if de rechter muisknop is ingedrukt

      base.OnMouseDown(e);
    } //OnMouseDown

    protected override void OnMouseUp(MouseEventArgs e)
    {
      if (e.Button == MouseButtons.Left && mMuisknopNeer)
      {
        // The pane toggles only when the button is released over the control, which lets a user
        // cancel by dragging off first. Otherwise the look falls back to focused or normal.
        if (ClientRectangle.Contains(e.Location))
        {
          IsUitgeklapt = !IsUitgeklapt;
          Staat = PushButtonState.Hot;
        } //if binnen het paneel
        else
        {
          if (Focused)
          {
            Staat = PushButtonState.Default;
          } //if focus
          else
          {
            Staat = PushButtonState.Normal;
          } //if not focus
        } //if not binnen het paneel
        mMuisknopNeer = false;
      } //if de linker muisknop komt omhoog en mMuisknopNeer

      base.OnMouseUp(e);
    } //OnMouseUp

    protected override void OnMouseEnter(EventArgs e)
    {
      // A press in progress or the disabled look is left alone, so that hovering does not hide
      // either one.
      if ((Staat != PushButtonState.Pressed)
        && (Staat != PushButtonState.Disabled))
        Staat = PushButtonState.Hot;
      base.OnMouseEnter(e);
    } //OnMouseEnter

    protected override void OnMouseLeave(EventArgs e)
    {
      if ((Staat != PushButtonState.Pressed)
        && (Staat != PushButtonState.Disabled))
      {
        if (Focused)
          Staat = PushButtonState.Default;
        else
          Staat = PushButtonState.Normal;
      } //if mSwitch niet ingedrukt
      base.OnMouseLeave(e);
    } //OnMouseLeave

    protected override bool IsInputKey(Keys keyData)
    {
      // Marks Left and Right as input keys, so that they reach OnKeyDown and OnKeyUp instead of
      // moving focus.
      if (keyData == Keys.Left
        || keyData == Keys.Right)
        return true; //Zodat event gejat wordt
      return base.IsInputKey(keyData);
    } //IsInputKey

    protected override void OnKeyDown(KeyEventArgs e)
    {
      if (e.Modifiers == 0 && e.KeyData == Keys.Space
        && Staat != PushButtonState.Pressed)
      {
        mSpatietoetsNeer = true;
        Staat = PushButtonState.Pressed;
      } //if spatie en niet ingedrukt
      base.OnKeyDown(e);
    } //OnKeyDown

    protected override void OnKeyUp(KeyEventArgs e)
    {
      switch (e.KeyData)
      {
        // Left only collapses and Right only expands; pressing them in the state they aim for does
        // nothing.
        case Keys.Left: //Inklappen
          if (IsUitgeklapt)
            IsUitgeklapt = !IsUitgeklapt;
          break;
        case Keys.Right: //Uitklappen
          if (!IsUitgeklapt)
            IsUitgeklapt = !IsUitgeklapt;
          break;
        case Keys.Space: //Omschakelen
          if (mSpatietoetsNeer)
          {
            // After Space the look depends on whether the mouse pointer is over the control: hot
            // when it is, the focused default look when it is not.
            if (ClientRectangle.Contains(PointToClient(Control.MousePosition)))
              Staat = PushButtonState.Hot;
            else
              Staat = PushButtonState.Default;
            IsUitgeklapt = !IsUitgeklapt;
          } //if ingedrukt gehouden
          // Cleared even without a matching press, so that a later stray release cannot toggle.
          mSpatietoetsNeer = false;
          break;
        default:
          break;
      } //switch key
      base.OnKeyUp(e);
    } //OnKeyUp

    protected override void OnGotFocus(EventArgs e)
    {
      if (Staat == PushButtonState.Hot)
        Staat = PushButtonState.Hot;
      else if (Staat != PushButtonState.Pressed
        && (Staat != PushButtonState.Disabled))
        Staat = PushButtonState.Default;
      base.OnGotFocus(e);
    } //OnGotFocus

    protected override void OnLostFocus(EventArgs e)
    {
      if (Staat == PushButtonState.Hot)
        Staat = PushButtonState.Hot;
      else if (Staat != PushButtonState.Disabled)
        Staat = PushButtonState.Normal;

      // Both press flags are cleared, so a button or key released after focus has gone does not
      // toggle the pane.
      mMuisknopNeer = false;
      mSpatietoetsNeer = false;
      base.OnLostFocus(e);
    } //OnLostFocus

    protected override void OnEnabledChanged(EventArgs e)
    {
      // The base call comes first, so Enabled already holds the new value for the steps below.
      base.OnEnabledChanged(e);

      // The content control follows this control's Enabled state.
      if (mVakControl != null)
        mVakControl.Enabled = Enabled;
      BepaalIcoon();
      if (!Enabled)
        Staat = PushButtonState.Disabled;
      else
        Staat = PushButtonState.Normal;
    } //OnEnabledChanged

    public void ResetIcons()
    { Icons = ilStandaardIconen; } //ResetIcons

    protected void BepaalIcoon()
    {
      if (mIcons != null)
      {
        int Index = 0;
        // Being fixed or disabled takes priority over the expand state. For example, a fixed pane
        // that is expanded still uses image 2.
        if (mIsGefixeerd || !Enabled)
          Index = 2;
        else
        {
          if (mIsUitgeklapt)
            Index = 1;
          else
            Index = 0;
        } //if uitgeklapt

        mIcoon = mIcons.Images[Index];
      } //if mIcons
      else
      { mIcoon = null; } //if not mIcons
    } //BepaalIcoon

    protected virtual void BepaalLayout()
    {
      // Skipped between BeginInit and EndInit; EndInit then runs the layout once.
      if (mInitialiserende)
        return;

      int hIcoonOffset = 0;
      int hImageOffset = 0;
      int hTekstOffset = 0;
      // Each part is centred vertically. For example, with Height 45 and a 16-pixel icon,
      // ceil((45-16)/2) = 15.
      if (mIcoon != null)
        hIcoonOffset =
          (int)Math.Ceiling((Height - mIcons.ImageSize.Height)
          / 2f);
      if (mImage != null)
        hImageOffset =
          (int)Math.Ceiling((Height - mImage.Height) / 2f);
      // The text uses Floor, while the images use Ceiling. For example, with a measured text
      // height of 13, floor((45-13)/2) = 16.
      hTekstOffset =
        (int)Math.Floor((Height
        - TextRenderer.MeasureText(Text, Font).Height) / 2f);
      if (mIcoon != null)
      {
        // The first item's left margin equals its vertical margin, capped at 20. Each later item
        // starts 5 pixels after the previous one. With the numbers above, the icon sits at
        // (15,15), and the text without an image sits at 15+16+5 = 36.
        mIcoonOffset =
          new Point(Math.Min(hIcoonOffset, 20), hIcoonOffset);
        if (mImage != null)
        {
          mImageOffset =
            new Point(
            mIcoonOffset.X + mIcons.ImageSize.Width + 5,
            hImageOffset);
          mTekstOffset = new Point(
            mImageOffset.X + mImage.Width + 5, hTekstOffset);
        } //if mImage
        else //NietMImage
        {
          mTekstOffset = new Point(
            mIcoonOffset.X + mIcons.ImageSize.Width + 5, hTekstOffset);
        } //if Not mImage
      } //if mIcoon
      else //Not mIcoon
      {
        if (mImage != null)
        {
          mImageOffset =
            new Point(Math.Min(hImageOffset, 20), hImageOffset);
          mTekstOffset = new Point(
            mImageOffset.X + mImage.Width + 5, hTekstOffset);
        } //if mImage
        else //Not mImage
        {
          mTekstOffset =
            new Point(Math.Min(hTekstOffset, 20), hTekstOffset);
        } //if Not mImage
      } //if Not mIcoon
    } //BepaalLayout

    protected override void OnPaint(PaintEventArgs e)
    {
      Rectangle Rect = ClientRectangle;
      //Paneelknop-rand-achtergrond-mouseovereffectje
      ButtonRenderer.DrawButton(e.Graphics, Rect, Focused, mStaat);

      Point Punt = Rect.Location;
      //Icoon
      if (mIcoon != null)
      {
        // The offsets from BepaalLayout are relative to the top-left corner of the client area.
        Punt.Offset(mIcoonOffset);
        if (Enabled)
          e.Graphics.DrawImageUnscaled(mIcoon, Punt);
        else
          ControlPaint.DrawImageDisabled(e.Graphics, mIcoon, Punt.X, Punt.Y, DefaultBackColor);
      } //if mIcoon

      Punt = Rect.Location;
      //Afbeelding
      if (mImage != null)
      {
        Punt.Offset(mImageOffset);
        if (Enabled)
          e.Graphics.DrawImageUnscaled(mImage, Punt);
        else
          ControlPaint.DrawImageDisabled(e.Graphics, mImage, Punt.X, Punt.Y, DefaultBackColor);
      } //if mImage

      Punt = Rect.Location;
      Punt.Offset(mTekstOffset);
      //Tekst
      if (Enabled)
        e.Graphics.DrawString(Text, Font, mTekstKwast, Punt);
      else
      {
        // Disabled text is drawn into a rectangle that runs from the text origin to the right edge
        // of the control, at full client height.
        Rect = new Rectangle(Punt, new Size(ClientRectangle.Width - Punt.X,
          ClientRectangle.Height));
        ControlPaint.DrawStringDisabled(e.Graphics, Text, Font, DefaultBackColor, Rect, StringFormat.GenericDefault);
      } //if not Enabled
      base.OnPaint(e);
    } //OnPaint

    /// <summary>
    /// Shared with subclasses. These fields are written by BeginInit/EndInit, BepaalIcoon and
    /// BepaalLayout, and read by BepaalLayout and OnPaint.
    /// </summary>
    protected bool mInitialiserende = false;
    protected Image mIcoon = null;
    protected Point mTekstOffset;
    protected Point mImageOffset;
    protected Point mIcoonOffset;
    #endregion Methoden - Protected - Unknown

    #region ISupportInitialize-methoden - Publiek
    public void BeginInit()
    {
      // Only sets the flag; nothing is recomputed until EndInit.
      mInitialiserende = true;
    }

    public void EndInit()
    {
      mInitialiserende = false;
      BepaalLayout();
    }
    #endregion ISupportInitialize-methoden - Publiek
  } //class InklapbaarVak
} //namespace
