using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.ComponentModel;
using System.Globalization;

namespace FenleRexToolForms
{
    /// <summary>
	/// RealBox: TextBox for Real (double) numbers.
	/// RealBox is an extended TextBox in which only real numbers can be type.
	/// </summary>
	internal class RealBox : TextBox
	{
        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        /// <value>
        /// The value.
        /// </value>
        [Browsable(false)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public double Waarde { get { return mWaarde; } set { if (!double.IsNaN(value)) { mWaarde = value; VerwerkWaardeGezet(); } } }
        /// <summary>
        /// Gets a value indicating the validity
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public bool Geldigheid { get { return mGeldigheid; } }

        #region Private veldar
        private bool mWaardeGezet = false;
        /// <summary>
        /// Starts false, so the first valid value or parse raises GeldigheidVeranderd with true.
        /// </summary>
        private bool mGeldigheid;
        /// <summary>
        /// NaN means no valid value; the Waarde setter ignores NaN, so only an unparsable text can
        /// set it back.
        /// </summary>
        private double mWaarde = double.NaN;
        /// <summary>
        /// The setter keeps this between 0 and 15 and ignores other values; 15 is also the largest
        /// count Math.Round accepts.
        /// </summary>
        private int mAantalDecimalen = 15;
        private bool mAltijdDecimalen = false;
        private bool mToonVerborgenDecimalenSymbool = false;
        private string mVerborgenDecimalenSymbool = " …";
        private NumberFormatInfo mNumberFormat;
        private IContainer components = null;
        #endregion
        #region Public eigenschappen
        /// <summary>
        /// Gets or sets a value indicating the number of decimals.
        /// </summary>
        [Category("Extra")]
        [Description("Het maximaal aantal decimalen dat moet worden afgebeeld.")]
        [DefaultValue((int)15)]
        public int AantalDecimalen { get { return mAantalDecimalen; } set { if (value >= 0 && value <= 15) { mAantalDecimalen = value; } } }
        /// <summary>
        /// Gets or sets a value indicating whether the maximum number of decimals is shown (true) or only the significant
        /// decimals (false).
        /// </summary>
        [Category("Extra")]
        [Description("Geeft aan of het maximale aantal decimalen moet worden afgebeeld (true) of alleen de significante decimalen (false).")]
        [DefaultValue(false)]
        public bool AltijdDecimalen { get { return mAltijdDecimalen; } set { mAltijdDecimalen = value; } }
        /// <summary>
        /// Gets or sets a value indicating a string which indicates that not all decimals are shown.
        /// </summary>
        [Category("Extra")]
        [Description("Een tekenreeks die aangeeft dat er decimalen zijn die niet weergegeven worden.")]
        [DefaultValue(" …")]
        public string VerborgenDecimalenSymbool { get { return mVerborgenDecimalenSymbool; } set
            {
                if (value != null) {
                    // The symbol may contain no digit, 'e', '+' or '-' and may not be blank, so
                    // that after it is stripped the remaining text still parses to the shown
                    // number; a rejected value leaves the old symbol in place.
                    if ((value.IndexOfAny("0123456789e+-".ToCharArray()) == -1) && (value.Trim().Length > 0)) {
                        mVerborgenDecimalenSymbool = value;
                    }
                }
            } }
        /// <summary>
        /// Geeft een value indicating whether a string is shown in case not all decimals are shown
        /// </summary>
        /// <returns>
        /// true if all decimals are shown otherwise the string is shown (false).
        /// </returns>
        [Category("Extra")]
        [Description("Geeft aan of door middel van een symbool aangegeven moet worden of er decimalen zijn die niet worden afgebeeld.")]
        [DefaultValue(false)]
        public bool ToonVerborgenDecimalenSymbool { get { return mToonVerborgenDecimalenSymbool; } set { mToonVerborgenDecimalenSymbool = value; } }
        /// <summary>
        /// Gets or sets the text associated with this control.
        /// </summary>
        /// <returns>
        /// The text associated with this control.
        /// </returns>
        [Browsable(false)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public new string Text { get { return (base.Text); } set { } }
        /// <summary>
        /// Gets or sets the lines of text in a multiline text box.
        /// </summary>
        /// <returns>
        /// An array of type <see cref="T:System.String" /> that represents the lines of text contained in the multiline text box.
        /// </returns>
        [Browsable(false)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public new string[] Lines { get { return (base.Lines); } set { } }
        /// <summary>
        /// Gets or sets a value indicating whether this is a multiline <see cref="T:System.Windows.Forms.TextBox" /> control.
        /// </summary>
        /// <returns>
        /// false in all cases.
        /// </returns>
        [Browsable(false)]
        [DesignerSerializationVisibilityAttribute(DesignerSerializationVisibility.Hidden)]
        public new bool Multiline { get { return (false); } set { base.Multiline = false; } }
        #endregion
        #region public events
        #region WaardeVeranderd
        /// <summary>
        /// A <see cref="RealBox.WaardeEventArgs"/> that contains the event data.
        /// </summary>
        public class WaardeEventArgs : EventArgs
        {
            double mWaarde;
            /// <summary>
            /// Gets the waarde.
            /// </summary>
            /// <value>
            /// The waarde.
            /// </value>
            public double Waarde { get { return (mWaarde); } }
            /// <summary>
            /// Initializes a new instance of the <see cref="RealBox.WaardeEventArgs"></see> class.
            /// </summary>
            /// <param name="Waarde">The waarde.</param>
            public WaardeEventArgs(double Waarde)
            {
                mWaarde = Waarde;
            }
        }
        /// <summary>
        /// Represents the method that will handle the <see cref="WaardeVeranderd" /> event of a <see cref="RealBox" />.
        /// </summary>
        public delegate void WaardeVeranderdEventHandler(object sender, WaardeEventArgs e);
        [Category("Extra")]
        [Description("Vindt plaats wanneer de waarde is veranderd.")]
        public event WaardeVeranderdEventHandler WaardeVeranderd;
        #endregion
        #region GeldigheidVeranderd
        /// <summary>
        /// A <see cref="RealBox.GeldigheidEventArgs"/> that contains the event data.
        /// </summary>
        public class GeldigheidEventArgs : EventArgs
        {
            private bool mGeldigheid;
            /// <summary>
            /// Gets the geldigheid.
            /// </summary>
            /// <value>
            /// The geldigheid.
            /// </value>
            public bool Geldigheid { get { return (mGeldigheid); } }
            /// <summary>
            /// Initializes a new instance of the <see cref="RealBox.GeldigheidEventArgs"></see> class.
            /// </summary>
            /// <param name="Geldigheid">The geldigheid.</param>
            public GeldigheidEventArgs(bool Geldigheid)
            {
                mGeldigheid = Geldigheid;
            }
        }
        /// <summary>
        /// Represents the method that will handle the <see cref="GeldigheidVeranderd" /> event of a <see cref="RealBox" />.
        /// </summary>
        public delegate void GeldigheidVeranderdEventHandler(object sender, GeldigheidEventArgs e);
        [Category("Extra")]
        [Description("Vindt plaats wanneer de waarde geldig of ongeldig wordt.")]
        public event GeldigheidVeranderdEventHandler GeldigheidVeranderd;
        #endregion
        #endregion

        /// <summary>
        /// Initializes a new instance of the <see cref="RealBox"/> class.
        /// </summary>
        public RealBox()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            // A clone is taken so the separators can be changed without touching the application
            // culture. Any separator other than "." or "," is replaced, because ProcessCmdKey only
            // knows those two.
            mNumberFormat = (NumberFormatInfo)Application.CurrentCulture.NumberFormat.Clone();
            if (mNumberFormat.NumberDecimalSeparator != "." && mNumberFormat.NumberDecimalSeparator != ",") {
                mNumberFormat.NumberDecimalSeparator = ",";
                mNumberFormat.NumberGroupSeparator = ".";
            }
        }

        #region Component Designer generated code
        /// <summary>
        /// Releases unmanaged and - optionally - managed resources.
        /// </summary>
        /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
		protected override void Dispose( bool disposing )
		{
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose( disposing );
		}

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
		}
		#endregion

        private void VerwerkWaardeGezet() {
            string tekst = String.Empty;
            if (mAltijdDecimalen) {
                tekst = mWaarde.ToString(String.Format("f{0}", mAantalDecimalen.ToString()), mNumberFormat);
                // The fixed-point text is parsed back to see whether decimals were cut off; this
                // parse uses mNumberFormat, the same format the text was written with.
                if (mToonVerborgenDecimalenSymbool && (double.Parse(tekst, mNumberFormat) != mWaarde)) { tekst = tekst + mVerborgenDecimalenSymbool; }
            }
            else {
                // Without AltijdDecimalen the value is rounded and printed with only its
                // significant decimals, e.g. 2.50 with 3 decimals shows "2.5". If rounding changed
                // the value and the symbol is on, the fixed form is shown instead, e.g. 1.23456
                // with 2 decimals becomes "1.23 …" (shown here with "." as separator).
                double TeRonden = Math.Round(mWaarde, mAantalDecimalen);
                tekst = TeRonden.ToString(mNumberFormat);
                if (mToonVerborgenDecimalenSymbool && (TeRonden != mWaarde)) { tekst = mWaarde.ToString(String.Format("f{0}", mAantalDecimalen.ToString()), mNumberFormat) + mVerborgenDecimalenSymbool; }
            }
            mWaardeGezet = true;
            base.Text = tekst;
            mWaardeGezet = false;
            // Setting a value always makes the box valid; GeldigheidVeranderd fires only when it
            // was invalid before, while WaardeVeranderd fires on every set.
            if (mGeldigheid == false) { mGeldigheid = true; OnGeldigheidVeranderd(new GeldigheidEventArgs(mGeldigheid)); }
            OnWaardeVeranderd(new WaardeEventArgs(mWaarde));

        }

        /// <summary>
        /// overrides a base RaiseOnTextChanged: raised when TextChanged is fired.
        /// </summary>
		/// <param name="e">The <see cref="System.EventArgs" /> instance containing the event data.</param>
        protected override void OnTextChanged(System.EventArgs e)
		{
			base.OnTextChanged (e);
            // VerwerkWaardeGezet raises this flag around its own write to base.Text, so the
            // formatted text (which may carry the hidden-decimals symbol and would not parse) is
            // not parsed back into the value; it is cleared here and again after the write.
            if (mWaardeGezet) { mWaardeGezet = false; return; }
            double _out;
            // The styles allow signs at either end, group separators and an exponent, so text such
            // as "1.234,5" or "1e3" is accepted for the culture in mNumberFormat.
            if (double.TryParse(Text, NumberStyles.AllowDecimalPoint | NumberStyles.AllowThousands | NumberStyles.AllowLeadingWhite | NumberStyles.AllowTrailingWhite | NumberStyles.AllowLeadingSign | NumberStyles.AllowTrailingSign | NumberStyles.AllowExponent, mNumberFormat, out _out)) {
                mWaarde = _out;
                if (mGeldigheid == false) { mGeldigheid = true; OnGeldigheidVeranderd(new GeldigheidEventArgs(mGeldigheid)); }
                OnWaardeVeranderd(new WaardeEventArgs(mWaarde));
            }
            else {
                // Text that fails to parse only because it still holds the hidden-decimals symbol
                // is stripped of that symbol; writing base.Text re-enters OnTextChanged, which
                // then parses the remaining digits.
                int mIndex = Text.IndexOf(mVerborgenDecimalenSymbool);
                if (mIndex != -1) {
                    // Replacing the text moves the caret, so its old position is put back
                    // afterwards.
                    int oud_cursor = SelectionStart;
                    base.Text = Text.Remove(mIndex, mVerborgenDecimalenSymbool.Length);
                    SelectionStart = oud_cursor;
                }
                else {
                    mWaarde = double.NaN;
                    // The events fire only on the transition from valid to invalid, so each
                    // further invalid keystroke stays silent and mWaarde simply stays NaN.
                    if (mGeldigheid) { mGeldigheid = false; OnGeldigheidVeranderd(new GeldigheidEventArgs(mGeldigheid)); OnWaardeVeranderd(new WaardeEventArgs(mWaarde)); }
                }
            }
		}
        /// <summary>
        /// Raises the <see cref="WaardeVeranderd" /> event.
        /// </summary>
        /// <param name="e">A <see cref="RealBox.WaardeEventArgs"/> that contains the event data.</param>
        protected void OnWaardeVeranderd(WaardeEventArgs e) {
            if (WaardeVeranderd != null) { WaardeVeranderd(this, e); }
        }
        /// <summary>
        /// Raises the <see cref="GeldigheidVeranderd" /> event.
        /// </summary>
        /// <param name="e">A <see cref="RealBox.GeldigheidEventArgs"/> that contains the event data.</param>
        protected void OnGeldigheidVeranderd(GeldigheidEventArgs e) {
            if (GeldigheidVeranderd != null) { GeldigheidVeranderd(this, e); }
        }
		/// <summary>
		/// overrides ProcessCmdKey: process a key and check for key events (keys that are unwanted)
		/// </summary>
        /// <param name="msg">The MSG.</param>
        /// <param name="keyData">The key data.</param>
        /// <returns>True if action complete.</returns>
		protected override bool ProcessCmdKey (ref Message msg, Keys keyData) {
			// bepaal of keyData een cijfertoets is (gewone toetsen of numeriek toetsenbord)
			if (((keyData >= Keys.D0) && (keyData <= Keys.D9)) || ((keyData >= Keys.NumPad0) && (keyData <= Keys.NumPad9))) { return (base.ProcessCmdKey (ref msg, keyData)); }
            switch (keyData) {
                case (Keys.OemMinus):
                case (Keys.Subtract):
                case (Keys.Add):
                case (Keys.Oemplus | Keys.Shift):
                    // A sign is accepted only at the first position, and only when the text has no
                    // sign yet or the selection being typed over contains the existing sign.
                    if (this.SelectionStart == 0) { // Als curser in de eerste positie staat:
                        if ((Text.IndexOf ("+") == -1) && (Text.IndexOf ("-") == -1)) { return (base.ProcessCmdKey (ref msg, keyData)); } // als tekst geen plus en minnetje heeft, dan invullen
                        else { // als geselecteede tekst geen plus en geen minnetje heeft, dan plusje of minnetje ignoreren; zoniet toestemmen
                            if ((this.SelectedText.IndexOf ("+") == -1) && (this.SelectedText.IndexOf ("-") == -1)) { return (true); }
                            else { return (base.ProcessCmdKey (ref msg, keyData)); }
                        }
                    }
                    else { // Als cursor niet in eerste positie staat, nooit toegestaan
                        return (true);
                    }
                // The numeric-keypad decimal key is swallowed and the culture's separator is typed
                // in its place through SendKeys, which goes through ProcessCmdKey again as a
                // period or comma key.
                case (Keys.Decimal): // decimaalscheidingsteken van de cultuur sturen
                    SendKeys.Send (mNumberFormat.NumberDecimalSeparator);
                    return (true);
                default:
                    // Only the key matching the decimal separator is let through, and only once: a
                    // second separator is accepted only when the selection being replaced contains
                    // the first.
                    if ((keyData == Keys.OemPeriod) || (keyData == Keys.Oemcomma)) {
                        string decsep = "";
                        if (mNumberFormat.NumberDecimalSeparator == ".") {
                            if (keyData == Keys.OemPeriod) { decsep = "."; } else { return (true); }
                        }
                        else if (mNumberFormat.NumberDecimalSeparator == ",") {
                            if (keyData == Keys.Oemcomma) { decsep = ","; } else { return (true); }
                        }
                        else {
                            // The constructor limits the separator to "." or ",", so this is
                            // reached only if mNumberFormat is changed elsewhere.
                            throw (new FormatException ("Onbekend decimaalscheidingsteken"));
                        }
                        if (Text.IndexOf (decsep) == -1) {
                            return (base.ProcessCmdKey (ref msg, keyData));
                        }
                        else {
                            if (this.SelectedText.IndexOf (decsep) == -1) { return (true); }
                            else { return (base.ProcessCmdKey (ref msg, keyData)); }
                        }

                    }
                    else { // alle toegestane toetsen die niet bovenstaand gecategoriseerd zijn
                        // Any other key is swallowed unless it is in the list of navigation,
                        // editing and clipboard keys. Pasted text is not filtered here and is
                        // checked only when it is parsed in OnTextChanged.
                        return (cToegestaneToetsen.Contains (keyData) ? base.ProcessCmdKey (ref msg, keyData) : true);
                    }
            }
        }
		/// <summary>
		/// Both Control+V and Shift+Insert are listed so either paste shortcut works; the plain
		/// letter keys X, C and V stay blocked.
		/// </summary>
		private static readonly List<Keys> cToegestaneToetsen = new List<Keys> {
            Keys.Left, Keys.Left | Keys.Shift, Keys.Left | Keys.Control, Keys.Left | Keys.Shift | Keys.Control,
            Keys.Right, Keys.Right | Keys.Shift, Keys.Right | Keys.Control, Keys.Right | Keys.Shift | Keys.Control,
            Keys.Up, Keys.Up | Keys.Shift, Keys.Up | Keys.Control, Keys.Up | Keys.Shift | Keys.Control,
            Keys.Down, Keys.Down | Keys.Shift, Keys.Down | Keys.Control, Keys.Down | Keys.Shift | Keys.Control,
            Keys.Home, Keys.Home | Keys.Control, Keys.Home | Keys.Shift, Keys.Home | Keys.Shift | Keys.Control,
            Keys.End, Keys.End | Keys.Control, Keys.End | Keys.Shift, Keys.End | Keys.Shift | Keys.Control,
            Keys.Tab,
            Keys.Tab | Keys.Shift,
            Keys.Return,
            Keys.Escape,
            Keys.Back,
            Keys.Delete,
            Keys.X | Keys.Control,
            Keys.Delete | Keys.Shift,
            Keys.C | Keys.Control,
            Keys.Insert | Keys.Control,
            Keys.V | Keys.Control,
            Keys.Insert | Keys.Shift
		};
	}
}
