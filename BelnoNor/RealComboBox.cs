/*
 * A ComboBox that keeps its text and a double value in step: setting Waarde formats the number
 * into the text, and typing in the box parses the text back into the value. The shared fields
 * mWaarde and mGeldigheid hold the current value and whether it is valid, and WaardeVeranderd and
 * GeldigheidVeranderd report changes to them. The flag mWaardeGezet stops OnTextChanged from
 * parsing text that the control wrote itself. ProcessCmdKey filters keystrokes so only digits, one
 * leading sign, one decimal separator and a fixed set of navigation and editing keys reach the
 * box. All parsing and formatting use one per-control number format built in the constructor.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Globalization;

namespace BelnoNor
{
    /// <summary>
    /// Een combobox voor letterlijke invoer van real-getallen en evt. ook afbeelden.
    /// </summary>
    /// <remarks>
    /// Te gebruiken wanneer met hoge nauwkeurigheid moet worden getypt én afgebeeld.
    /// </remarks>
    public class RealComboBox : ComboBox
    {
        #region Constructor

        /// <summary>
        /// Per-control number format used for every parse, format and separator key check; it is
        /// assigned only in the constructor.
        /// </summary>
        NumberFormatInfo mNumberFormat;

        private IContainer components;

        public RealComboBox()
        {
            InitializeComponent();

            //Opdreunen van het scheidingsteken.
            mNumberFormat = (NumberFormatInfo)Application.CurrentCulture.NumberFormat.Clone();
            // Clone gives a writable copy, so changing the separators affects only this control
            // and not the application culture. Any separator other than "." or "," is replaced by
            // comma decimals with dot grouping, because ProcessCmdKey only knows those two and
            // throws for anything else.
            if (mNumberFormat.NumberDecimalSeparator != "." && mNumberFormat.NumberDecimalSeparator != ",")
            {
                mNumberFormat.NumberDecimalSeparator = ",";
                mNumberFormat.NumberGroupSeparator = ".";
            }
        }

        /// <summary>
        /// Opruimen van om het even welke nodig geachte resources.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Vereiste methode voor ondersteuning van de ontwerper -
        /// wijzig de inhoud van deze methode niet met de code-editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // RealComboBox
            // 
            this.ResumeLayout(false);
        }
        #endregion

        #region Properties

        /// <summary>
        /// Immutable event data carrying the value after a change; it is NaN when the text became
        /// invalid.
        /// </summary>
        public class WaardeEventArgs : EventArgs
        {
            private double mWaarde;
            public double Waarde
            {
                get { return mWaarde; }
            }

            public WaardeEventArgs(double Waarde)
            {
                mWaarde = Waarde;
            }
        }

        /// <summary>
        /// Immutable event data carrying the new validity state.
        /// </summary>
        public class GeldigheidEventArgs : EventArgs
        {
            private bool mGeldigheid;
            public bool Geldigheid
            {
                get { return mGeldigheid; }
            }

            public GeldigheidEventArgs(bool Geldigheid)
            {
                mGeldigheid = Geldigheid;
            }
        }

        public delegate void WaardeVeranderdEventHandler(object sender, WaardeEventArgs e);
        public delegate void GeldigheidVeranderdEventHandler(object sender, GeldigheidEventArgs e);

        [Category("Extra"), Description("Vindt plaats wanneer de waarde is veranderd.")]
        public event WaardeVeranderdEventHandler WaardeVeranderd;
        [Category("Extra"), Description("Vindt plaats wanneer de waarde geldig of ongeldig wordt.")]
        public event GeldigheidVeranderdEventHandler GeldigheidVeranderd;

        /// <summary>
        /// NaN means there is no valid value; the control starts in that state.
        /// </summary>
        double mWaarde = double.NaN;

        /// <summary>
        /// Het aantal te tonen decimalen minus eentje.
        /// </summary>
        int mAantalDecimalen = 15;

        /// <summary>
        /// Een string die aangeeft dat er decimalen zijn die niet worden weergegeven.
        /// </summary>
        string mVerborgenDecimalenSymbool = " …";

        /// <summary>
        /// Begin zonder geldige waarde.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public double Waarde
        {
            get { return this.mWaarde; }
            set
            {
                // NaN is ignored, so the value cannot be cleared through this setter; the previous
                // value and text stay in place.
                if (!double.IsNaN(value))
                {
                    this.mWaarde = value;
                    // Writes the formatted text and raises the events, even when the new value
                    // equals the old one.
                    this.VerwerkWaardeGezet();
                }
            }
        }

        /// <summary>
        /// Starts false, so the first valid value raises GeldigheidVeranderd with true.
        /// </summary>
        bool mGeldigheid;
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Geldigheid
        {
            get { return this.mGeldigheid; }
        }

        bool mAltijdDecimalen;
        [Category("Extra"), DefaultValue(false),
        Description("Geeft aan of het maximale aantal decimalen moet worden afgebeeld (true) of alleen de significante decimalen (false).")]
        public bool AltijdDecimalen
        {
            get { return this.mAltijdDecimalen; }
            set { this.mAltijdDecimalen = value; }
        }

        
        [Category("Extra"), DefaultValue(15),
         Description("Het maximaal aantal decimalen dat moet worden afgebeeld.")]
        public int AantalDecimalen
        {
            get { return this.mAantalDecimalen; }
            set
            {
                // Values outside 0 to 15 are silently dropped and the previous count is kept.
                if ((value >= 0) && (value <= 15))
                {
                    this.mAantalDecimalen = value;
                }
            }
        }

        [Category("Extra"), DefaultValue(" …"),
        Description("Een tekenreeks die aangeeft dat er decimalen zijn die niet weergegeven worden.")]
        public string VerborgenDecimalenSymbool
        {
            get { return this.mVerborgenDecimalenSymbool; }
            set
            {
                if (value != null)
                {
                    // The symbol may not be blank or contain digits, 'e' or signs, so text
                    // carrying it cannot still be read as a number. OnTextChanged can then find
                    // the symbol and strip it.
                    string t = "0123456789e+-";
                    if (value.IndexOfAny(t.ToCharArray()) == -1 && value.Trim().Length != 0)
                    {
                        this.mVerborgenDecimalenSymbool = value;
                    }
                }
            }
        }

        bool mToonVerborgenDecimalenSymbool = false;
        [Category("Extra"), DefaultValue(false),
        Description("Geeft aan of door middel van een symbool aangegeven moet worden of er decimalen zijn die niet worden afgebeeld.")]
        public bool ToonVerborgenDecimalenSymbool
        {
            get { return this.mToonVerborgenDecimalenSymbool; }
            set { this.mToonVerborgenDecimalenSymbool = value; }
        }

        #endregion

        #region DesignElements
        /// <summary>
        /// Hides the base Text with a setter that does nothing, so the text changes only through
        /// Waarde or typing. Inside the class base.Text is written directly.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        new public string Text
        {
            get { return base.Text; }
            set { }
        }
        #endregion

        //Variabele om het gezet worden van text te detecteren.
        bool mWaardeGezet;

        #region WaardeZetten&Valideren

        /// <summary>
        /// Zet de waarde in de combobox.
        /// </summary>
        private void VerwerkWaardeGezet()
        {
            /* Stijlcodes
             * F' Berekent het fixed-point en floating point formaat in een string van de vorm XXXXXXXXX,YYYYYYYY.
             */
            string Text = string.Empty;

            // Fixed decimals: for example 0.12345 with 3 decimals formats as "0,123" under a comma
            // format. Parsing that back gives 0.123, which differs, so the symbol is appended as
            // "0,123 …".
            if (this.mAltijdDecimalen)
            {
                Text = mWaarde.ToString(string.Format("f{0}", this.mAantalDecimalen.ToString()), mNumberFormat);
                // double.Parse uses mNumberFormat, the same format the text was written with, so
                // this check for hidden digits reads the separator back correctly.
                if (this.mToonVerborgenDecimalenSymbool && double.Parse(Text, mNumberFormat) != mWaarde)
                {
                    Text += this.mVerborgenDecimalenSymbool;
                }
            }
            else
            {
                // Significant decimals only: Math.Round followed by the default ToString drops
                // trailing zeros, so 1.5 with 3 decimals shows "1,5". If rounding changed the
                // value and the symbol is wanted, the fixed "f" text plus the symbol is shown
                // instead, so 0.12345 becomes "0,123 …".
                double gerond = Math.Round(mWaarde, this.mAantalDecimalen);
                Text = gerond.ToString(mNumberFormat);
                if (this.mToonVerborgenDecimalenSymbool && gerond != mWaarde)
                {
                    Text = this.mWaarde.ToString(string.Format("f{0}", this.mAantalDecimalen.ToString()), this.mNumberFormat) +
                        this.mVerborgenDecimalenSymbool;
                }
            }

            // Setting base.Text raises OnTextChanged synchronously; the flag makes it skip parsing
            // this formatted text, which may contain the symbol. The flag is cleared again
            // afterwards because no TextChanged occurs when the text is unchanged, and a flag left
            // set would swallow the next user edit.
            mWaardeGezet = true;
            base.Text = Text;
            mWaardeGezet = false;

            // Validity is reported only on a change from invalid to valid, while the value event
            // is raised every time.
            if (!mGeldigheid)
            {
                mGeldigheid = true;
                OnGeldigheidVeranderd(new GeldigheidEventArgs(this.mGeldigheid));
            }
            OnWaardeVeranderd(new WaardeEventArgs(this.mWaarde));
        }

        /// <summary>
        /// A text change has one of three outcomes: the text parses as a valid value, the
        /// hidden-decimals symbol is stripped, or the value becomes invalid.
        /// </summary>
        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            // Consumes the flag that VerwerkWaardeGezet set, so only this one programmatic change
            // is skipped.
            if (mWaardeGezet)
            {
                mWaardeGezet = false;
                return;
            }
            //Zijn met onderstaande een geldige double op te vragen, dan waarde zetten en verder.
            double Waarde;
            // Parses with the control's own separators and allows white space, leading or trailing
            // sign, grouping and an exponent. For example, "1.234,5" under a comma format gives
            // 1234.5, and "5-" gives -5.
            if (double.TryParse(this.Text, NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite |
                 NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign |
                     NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowExponent, mNumberFormat, out Waarde))
            {
                mWaarde = Waarde;
                if (!mGeldigheid)
                {
                    mGeldigheid = true;
                    OnGeldigheidVeranderd(new GeldigheidEventArgs(this.mGeldigheid));
                }
                OnWaardeVeranderd(new WaardeEventArgs(this.mWaarde));
                return;
            }

            //Is er een verborgen deel-cijferstreng mee gegeven, dan strippen en verder gaan.
            int i = base.Text.IndexOf(this.mVerborgenDecimalenSymbool);
            // Removing the symbol assigns base.Text, which reenters OnTextChanged without the
            // flag, so the stripped text is parsed in that nested call. The caret position is
            // restored after the nested call, because assigning the text moves it.
            if (i != -1)
            {
                int s = this.SelectionStart;
                base.Text = this.Text.Remove(i, this.mVerborgenDecimalenSymbool.Length);
                this.SelectionStart = s;
                return;
            }

            //Blijven we hier steken, dan ongeldig,
            mWaarde = double.NaN;
            // Events are raised only on a change from valid to invalid, and then both fire, with
            // the value NaN; further invalid edits stay silent.
            if (mGeldigheid)
            {
                mGeldigheid = false;
                OnGeldigheidVeranderd(new GeldigheidEventArgs(this.mGeldigheid));
                OnWaardeVeranderd(new WaardeEventArgs(this.mWaarde));
            }
        }

        #endregion

        #region On-Functions

        /// <summary>
        /// Raises WaardeVeranderd only when there are subscribers.
        /// </summary>
        protected void OnWaardeVeranderd(WaardeEventArgs e)
        {
            if (WaardeVeranderd != null)
            {
                WaardeVeranderd(this, e);
            }
        }

        /// <summary>
        /// Raises GeldigheidVeranderd only when there are subscribers.
        /// </summary>
        protected void OnGeldigheidVeranderd(GeldigheidEventArgs e)
        {
            if (GeldigheidVeranderd != null)
            {
                GeldigheidVeranderd(this, e);
            }
        }

        #endregion

        #region Key-behaviour
        /// <summary>
        /// Returning true swallows a key, and calling the base method lets it through. Modifier
        /// bits raise the keyData value, so Shift with a digit falls outside the digit ranges and
        /// ends in the default branch, where it is blocked.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            //Nummer toetsen gedrag verplaatst naar basis-methoden.
            if ((((int)keyData >= (int)Keys.D0) && ((int)keyData <= (int)Keys.D9)) ||
                 (((int)keyData >= (int)Keys.NumPad0) && ((int)keyData <= (int)Keys.NumPad9)))
                return base.ProcessCmdKey(ref msg, keyData);

            switch (keyData)
            {
                //Plus en min
                case Keys.Add:
                case Keys.Subtract:
                case Keys.Oemplus | Keys.Shift:
                case Keys.OemMinus:
                    // A sign is accepted only with the caret at the start. If the text already has
                    // a sign, the key passes only when the selection contains that sign and will
                    // replace it, which keeps the text to at most one sign.
                    if (this.SelectionStart == 0)
                    {
                        if (this.Text.IndexOf("+") == -1 && this.Text.IndexOf("-") == -1)
                        {
                            return base.ProcessCmdKey(ref msg, keyData);
                        }
                        else if (this.SelectedText.IndexOf("+") == -1 && this.SelectedText.IndexOf("-") == -1)
                        {
                            return true;
                        }
                        return base.ProcessCmdKey(ref msg, keyData);
                    }
                    return true;

                //Decimalen
                case Keys.Decimal:
                    // The numeric keypad decimal key is swallowed and replaced by the control's
                    // own separator, sent as keystrokes to the active window.
                    SendKeys.Send(mNumberFormat.NumberDecimalSeparator);
                    return true;

                case Keys.OemPeriod:
                case Keys.Oemcomma:
                    String d = "";
                    // Only the key that matches the separator passes; under a comma format
                    // OemPeriod is swallowed. The constructor limits the separator to these two
                    // values.
                    if (mNumberFormat.NumberDecimalSeparator == ".")
                    {
                        if (keyData != Keys.OemPeriod)
                            return true;
                        d = ".";
                    }
                    else if (mNumberFormat.NumberDecimalSeparator == ",")
                    {
                        if (keyData != Keys.Oemcomma)
                            return true;
                        d = ",";
                    }
                    else
                        throw new System.FormatException("Onbekend decimaalscheidingsteken");
                    // Same one-separator rule as for the sign: a second separator passes only if
                    // the selection contains the existing one.
                    if (this.Text.IndexOf(d) == -1)
                    {
                        return base.ProcessCmdKey(ref msg, keyData);
                    }
                    else if (this.SelectedText.IndexOf(d) == -1)
                    {
                        return true;
                    }
                    return base.ProcessCmdKey(ref msg, keyData);

                default:
                    // All other keys are swallowed unless they appear in the allowed list.
                    return cToegestaneToetsen.Contains(keyData) ? base.ProcessCmdKey(ref msg, keyData) : true;
            }
        }

        /// <summary>
        /// Allowed non-character keys: arrow, Home, End and page keys with Shift and Control
        /// combinations, plus Tab, Enter, Escape, Back, Delete and the cut, copy and paste
        /// shortcuts. Pasted text can be anything, and OnTextChanged then decides whether it is
        /// valid.
        /// </summary>
        private static readonly List<Keys> cToegestaneToetsen = new List<Keys>(new Keys[] {
            Keys.Left,Keys.Left | Keys.Shift,Keys.Left | Keys.Control,Keys.Left | Keys.Shift | Keys.Control,
            Keys.Right,Keys.Right | Keys.Shift,Keys.Right | Keys.Control,Keys.Right | Keys.Shift | Keys.Control,
            Keys.Up,Keys.Up | Keys.Shift,Keys.Up | Keys.Control,Keys.Up | Keys.Shift | Keys.Control,
            Keys.Down,Keys.Down | Keys.Shift,Keys.Down | Keys.Control,Keys.Down | Keys.Shift | Keys.Control,
            Keys.Home,Keys.Home | Keys.Control,Keys.Home | Keys.Shift,Keys.Home | Keys.Shift | Keys.Control,
            Keys.End,Keys.End | Keys.Control,Keys.End | Keys.Shift,Keys.End | Keys.Shift | Keys.Control,
            Keys.PageUp,Keys.PageUp | Keys.Control,Keys.PageUp | Keys.Shift,Keys.PageUp | Keys.Shift | Keys.Control,
            Keys.PageDown,Keys.PageDown | Keys.Control,Keys.PageDown | Keys.Shift,Keys.PageDown | Keys.Shift | Keys.Control,
            Keys.Tab,Keys.Tab | Keys.Shift,Keys.Enter,Keys.Escape,Keys.Back,Keys.Delete,Keys.Control | Keys.X,
            Keys.Shift | Keys.Delete,Keys.Control | Keys.C,Keys.Control | Keys.Insert,Keys.Control | Keys.V,
            Keys.Shift | Keys.Insert});
        #endregion

        #region Methoden
        /// <summary>
        /// Removes every item that is not a boxed double and returns how many were removed; items
        /// [1.0, "x", 2] lose "x" and the int 2, so 2 is returned. Iterating from the end keeps the
        /// indices of items not yet visited stable while removing.
        /// </summary>
        public int Zuiver()
        {
            int r = 0;
            for (int i = Items.Count - 1; i >= 0; i--)
            {
                if (!(Items[i] is double))
                {
                    Items.RemoveAt(i);
                    r++;
                }
            }
            return r;
        }
        #endregion
    }
}
