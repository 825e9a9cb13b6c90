using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Globalization;

namespace BelnoNor
{
  public class RealBox : TextBox
  {
    public class WaardeEventArgs : EventArgs
    {
      private double mWaarde;

      public double Waarde => mWaarde;

      public WaardeEventArgs(double Waarde)
      {
        mWaarde = Waarde;
      }
    }

    public delegate void WaardeVeranderdEventHandler(object sender, WaardeEventArgs e);

    public class GeldigheidEventArgs : EventArgs
    {
      private bool mGeldigheid;

      public bool Geldigheid => mGeldigheid;

      public GeldigheidEventArgs(bool Geldigheid)
      {
        mGeldigheid = Geldigheid;
      }
    }

    public delegate void GeldigheidVeranderdEventHandler(object sender, GeldigheidEventArgs e);

    /// <summary>
    /// Navigation, selection, editing and clipboard shortcuts allowed in ProcessCmdKey; any key not
    /// listed and not handled explicitly is swallowed.
    /// </summary>
    private static readonly List<Keys> cToegestaneToetsen = new List<Keys>(new Keys[] { 
            Keys.Left, Keys.Left | Keys.Shift, Keys.Left | Keys.Control, Keys.Left | Keys.Control | Keys.Shift, 
            Keys.Right, Keys.Right | Keys.Shift, Keys.Right | Keys.Control, Keys.Right | Keys.Control | Keys.Shift, 
            Keys.Up, Keys.Up | Keys.Shift, Keys.Up | Keys.Control, Keys.Up | Keys.Control | Keys.Shift, 
            Keys.Down, Keys.Down | Keys.Shift, Keys.Down | Keys.Control, Keys.Down | Keys.Control | Keys.Shift, 
            Keys.Home, Keys.Home | Keys.Control, Keys.Home | Keys.Shift, Keys.Home | Keys.Shift | Keys.Control,
            Keys.End, Keys.End | Keys.Control, Keys.End | Keys.Shift, Keys.End | Keys.Shift | Keys.Control,
            Keys.Tab, Keys.Tab | Keys.Shift, 
            Keys.Enter, 
            Keys.Escape,
            Keys.Back,
            Keys.Delete,
            Keys.X | Keys.Control,
            Keys.Delete | Keys.Shift,
            Keys.C | Keys.Control,
            Keys.Insert | Keys.Control,
            Keys.V | Keys.Control,
            Keys.Insert | Keys.Shift});

    /// <summary>
    /// NaN marks "no valid value"; the Waarde setter ignores NaN, so only invalid typed text can
    /// set it.
    /// </summary>
    private double mWaarde = Double.NaN;
    /// <summary>
    /// Set while the control writes its own text, so OnTextChanged skips reparsing the formatted
    /// string.
    /// </summary>
    private bool mWaardeGezet = false;
    private bool mGeldigheid = false;

    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// 15 is the upper bound enforced by the setter, matching the limit of the "f" format and of
    /// Math.Round digits for double.
    /// </summary>
    private int mAantalDecimalen = 15;
    private bool mAltijdDecimalen = false;
    private String mVerborgenDecimalenSymbool = " …";
    private bool mToonVerborgenDecimalenSymbool = false;
    private NumberFormatInfo mNumberFormat;

    public RealBox()
            : base()
    {
      // Deze call is vereist door de Windows Form Designer.
      InitializeComponent();

      // Getalnotatie bepalen
      mNumberFormat = (NumberFormatInfo)System.Windows.Forms.Application.CurrentCulture.NumberFormat.Clone();
      // Only "." or "," are supported by the key handling; any other culture separator is replaced
      // by ",", with "." as the group separator.
      if (mNumberFormat.NumberDecimalSeparator != "." && mNumberFormat.NumberDecimalSeparator != ",")
      {
        mNumberFormat.NumberDecimalSeparator = ",";
        mNumberFormat.NumberGroupSeparator = ".";
      }
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing && (components != null))
        components.Dispose();
      base.Dispose(disposing);
    }

    private void InitializeComponent()
    {
    }

    /// <summary>
    /// De waarde (''value'') die moet worden getoond.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public double Waarde
    {
      get { return mWaarde; }
      set
      {
        // NaN is silently ignored; the previous value and text stay unchanged.
        if (!double.IsNaN(value))
        {
          mWaarde = value;
          VerwerkWaardeGezet();
        }
      }
    }

    /// <summary>
    /// Geeft aan of de ingegeven waarde (''value'') geldig is.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public bool Geldigheid => mGeldigheid;

    /// <summary>
    /// De standaardwaarde van de eigenschap <c>AantalDecimalen</c>.
    /// </summary>
    [Category("Extra")]
    [DefaultValue(15), Description("Het maximaal aantal decimalen dat moet worden afgebeeld.")]
    public int AantalDecimalen
    {
      get => mAantalDecimalen;
      set
      {
        // Values outside 0..15 are ignored; the previous setting is kept.
        if (value >= 0 && value <= 15)
          mAantalDecimalen = value;
      }
    }

    /// <summary>
    /// De standaardwaarde van de eigenschap <c>AltijdDecimalen</c>.
    /// </summary>
    [Category("Extra"), DefaultValue(false), Description("Geeft aan of het maximale aantal decimalen moet worden afgebeeld (true) of alleen de significante decimalen (false).")]
    public bool AltijdDecimalen
    {
      get => mAltijdDecimalen;
      set { mAltijdDecimalen = value; }
    }


    /// <summary>
    /// Standaardwaarde van de eigenschap <c>VerborgenDecimalenSymbool</c>.
    /// </summary>
    [Category("Extra"),
    DefaultValue(" …"),
    Description("Een tekenreeks die aangeeft dat er decimalen zijn die niet weergegeven worden.")]
    public string VerborgenDecimalenSymbool
    {
      get { return mVerborgenDecimalenSymbool; }
      set
      {
        if (value != null)
          // Alleen instellen als het opgegeven symbool geen cijfer of teken bevat en niet leeg is
          if (value.IndexOfAny("0123456789e+-".ToCharArray()) == -1 && value.Trim().Length != 0)
            mVerborgenDecimalenSymbool = value;
      }
    }

    

    /// <summary>
    /// Standaardwaarde van de eigenschap <c>ToonVerborgenDecimalenSymbool</c>.
    /// </summary>
    [Category("Extra"), 
    DefaultValue(false),
    Description("Geeft aan of door middel van een symbool aangegeven moet worden of er decimalen zijn die niet worden afgebeeld.")]
    public bool ToonVerborgenDecimalenSymbool
    {
      get { return mToonVerborgenDecimalenSymbool; }
      set { mToonVerborgenDecimalenSymbool = value; }
    }

    /// <summary>
    /// Afgeleide eigenschap Text.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public new string Text
    {
      get { return base.Text; }
      // The setter does nothing, so text can only be set through Waarde or typing.
      set { }
    }

    /// <summary>
    /// Afgeleide eigenschap Lines.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public new string[] Lines
    {
      get { return base.Lines; }
      set { }
    }

    /// <summary>
    /// Afgeleide eigenschap Multiline.
    /// </summary>
    [Browsable(false)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public new bool Multiline
    {
      get { return false; }
      // Always forced to single-line; the parsing assumes one line.
      set { base.Multiline = false; }
    }

    /// <summary>
    /// Gebeurtenis die optreedt wanneer de waarde (''value'') is gewijzigd.
    /// </summary>
    [Category("Extra"),
    Description("Vindt plaats wanneer de waarde is veranderd.")]
    public event WaardeVeranderdEventHandler WaardeVeranderd;

    /// <summary>
    /// Gebeurtenis die optreedt wanneer de waarde geldig of ongeldig wordt.
    /// </summary>
    [Category("Extra"),
    Description("Vindt plaats wanneer de waarde geldig of ongeldig wordt.")]
    public event GeldigheidVeranderdEventHandler GeldigheidVeranderd;

    /// <summary>
    /// Methode om de waarde bij te werken wanneer de waarde is ingegeven.
    /// </summary>
    private void VerwerkWaardeGezet()
    {
      // Te tonen waarde bepalen
      string GetoondeWaarde = string.Empty;
      if (mAltijdDecimalen)
      {
        // Fixed-point with all configured decimals. For example, 2.5 with 3 decimals becomes
        // "2.500"; the symbol is added only if parsing that back differs from the value.
        GetoondeWaarde = mWaarde.ToString(string.Format("f{0}", mAantalDecimalen.ToString()), mNumberFormat);
        if (mToonVerborgenDecimalenSymbool && Double.Parse(GetoondeWaarde, mNumberFormat) != mWaarde)
          GetoondeWaarde = GetoondeWaarde + mVerborgenDecimalenSymbool;
      }
      else
      {
        // Rounds to the configured decimals, then prints only significant digits. For example,
        // 1.23456 with 2 decimals gives "1.23"; if the symbol is enabled, it shows "1.23" plus the
        // symbol in fixed format.
        double GeroundeWaarde = Math.Round(mWaarde, mAantalDecimalen);
        GetoondeWaarde = GeroundeWaarde.ToString(mNumberFormat);
        if (mToonVerborgenDecimalenSymbool && GeroundeWaarde != mWaarde)
          GetoondeWaarde = mWaarde.ToString(string.Format("f{0}", mAantalDecimalen.ToString()), mNumberFormat) + mVerborgenDecimalenSymbool;
      }

      mWaardeGezet = true;
      // Assigning base.Text raises OnTextChanged synchronously, which sees the flag, clears it and
      // returns; the flag is cleared again here in case the text did not change.
      base.Text = GetoondeWaarde;
      mWaardeGezet = false;

      // Setting a value always makes the control valid; validity is raised before the value event.
      if (!mGeldigheid)
      {
        mGeldigheid = true;
        OnGeldigheidVeranderd(new GeldigheidEventArgs(mGeldigheid));
      }
      OnWaardeVeranderd(new WaardeEventArgs(mWaarde));
    }

    /// <summary>
    /// Methode om de waarde te bepalen wanneer tekst is gewijzigd.
    /// </summary>
    /// <param name="e">Gebeurtenis met data.</param>
    protected override void OnTextChanged(EventArgs e)
    {
      base.OnTextChanged(e);
      if (mWaardeGezet)
      {
        mWaardeGezet = false;
        return;
      }

      // Parses with the control's own separators, allowing surrounding spaces, a trailing sign and
      // group separators.
      if (Double.TryParse(Text, NumberStyles.Float | NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowTrailingSign | NumberStyles.AllowThousands, mNumberFormat, out double Waarde))
      {
        // Te tonen waarde is geldig, dus instellen en args classes aanmaken
        mWaarde = Waarde;
        if (!mGeldigheid)
        {
          mGeldigheid = true;
          OnGeldigheidVeranderd(new GeldigheidEventArgs(mGeldigheid));
        }
        OnWaardeVeranderd(new WaardeEventArgs(mWaarde));
      }
      else
      {
        // Unparseable text that still contains the hidden-decimals symbol, for example after
        // editing a displayed value, has the symbol stripped. The resulting TextChanged then
        // parses the remaining number.
        int pos = Text.IndexOf(mVerborgenDecimalenSymbool);
        if (pos != -1)
        {
          int SelectionStart = this.SelectionStart;
          base.Text = Text.Remove(pos, mVerborgenDecimalenSymbool.Length);
          // Restores the caret, which assigning Text would otherwise reset.
          this.SelectionStart = SelectionStart;
        }
        else
        {
          mWaarde = Double.NaN;
          // Both events are raised only on the transition to invalid; further invalid edits raise
          // nothing.
          if (mGeldigheid)
          {
            mGeldigheid = false;
            OnGeldigheidVeranderd(new GeldigheidEventArgs(mGeldigheid));
            OnWaardeVeranderd(new WaardeEventArgs(mWaarde));
          }
        }
      }
    }

    /// <summary>
    /// Methode die de gebeurtenis ''WaardeVeranderd'' toont wanneer de waarde is gewijzigd.
    /// </summary>
    /// <param name="e">Gebeurtenis met data.</param>
    protected void OnWaardeVeranderd(WaardeEventArgs e)
    {
      if (WaardeVeranderd != null)
        WaardeVeranderd(this, e);
    }

    /// <summary>
    /// Methode die de gebeurnis ''GeldigheidVeranderd'' toont wanneer de geldigheid is gewijzigd.
    /// </summary>
    /// <param name="e">Gebeurtenis met data.</param>
    protected void OnGeldigheidVeranderd(GeldigheidEventArgs e)
    {
      if (GeldigheidVeranderd != null)
        GeldigheidVeranderd(this, e);
    }

    /// <summary>
    /// Methode om de toetsaanslag te verwerken.
    /// </summary>
    /// <param name="msg">Het bericht dat invloed uitoefent op de toets.</param>
    /// <param name="keyData">Een <see cref="Keys"/> met de toetswaarde van het te verwerken teken.</param>
    /// <returns>True als de methode af is, anders false.</returns>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
      // Cijfers
      if ((keyData >= Keys.D0 && keyData <= Keys.D9) || (keyData >= Keys.NumPad0 && keyData <= Keys.NumPad9))
        return base.ProcessCmdKey(ref msg, keyData);

      // A sign is only accepted at position 0, and only once unless the selection contains the
      // existing sign and will replace it.
      switch (keyData)
      {
        case Keys.Add:
        case Keys.Subtract:
        case Keys.Oemplus:
        case Keys.OemMinus:
          if (SelectionStart == 0)
          {
            if (Text.IndexOf("+") != -1 || Text.IndexOf("-") != -1)
            {
              if (SelectedText.IndexOf("+") == -1 && SelectedText.IndexOf("-") == -1)
                return true;
              else
                return base.ProcessCmdKey(ref msg, keyData);
            }
            else
              return base.ProcessCmdKey(ref msg, keyData);
          }
          else
            return true;
      }

      if (keyData == Keys.Decimal)
      {
        // The numeric keypad decimal key is always turned into the culture separator; the original
        // key is suppressed.
        System.Windows.Forms.SendKeys.Send(mNumberFormat.NumberDecimalSeparator);
        return true;
      }
      else if (keyData == Keys.OemPeriod || keyData == Keys.Oemcomma)
      {
        // Only the key matching the active separator is accepted, and only when the text has no
        // separator yet or the selection replaces it.
        string Uitgangspunt;
        if (mNumberFormat.NumberDecimalSeparator == ".")
        {
          if (keyData != Keys.OemPeriod)
            // Punt is standaard ScheidingsToeken, dus hier afbreken
            return true;
          else
            Uitgangspunt = ".";
        }
        else if (mNumberFormat.NumberDecimalSeparator == ",")
        {
          if (keyData != Keys.Oemcomma)
            // Komma is standaard ScheidingsToeken, dus hier afbreken
            return true;
          else
            Uitgangspunt = ",";
        }
        else
          throw new FormatException("Onbekend decimaalscheidingsteken");
        if (Text.IndexOf(Uitgangspunt) == -1)
          return base.ProcessCmdKey(ref msg, keyData);
        else
        {
          if (this.SelectedText.IndexOf(Uitgangspunt) == -1)
            return true;
          else
            return base.ProcessCmdKey(ref msg, keyData);
        }
      }
      else
        if (cToegestaneToetsen.Contains(keyData))
        return base.ProcessCmdKey(ref msg, keyData);

      // Every other key is swallowed, so letters and other symbols never reach the text box.
      return true;
    }
  }
}
