namespace BelnoNor
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// A <see cref="TextBox"/> that displays a prompt which is hidden once text is entered
    /// into the control.
    /// </summary>
    public class PromptTextBox : TextBox
    {
        /// <summary>
        /// Set while the control writes or clears the prompt itself, so OnTextChanged does not fire
        /// and listeners never see the prompt text come and go.
        /// </summary>
        private bool        mIgnoreTextChange;
        private bool        mShowPrompt = true;
        private string      mPrompt = "Enter text...";
        private Color       mPromptColour = Color.Gray;
        /// <summary>
        /// Holds the colour for real text. The base colour switches between this and PromptColour,
        /// depending on ShowPrompt.
        /// </summary>
        private Color       mForeColorCache = SystemColors.WindowText;

        /// <summary>
        /// Default constructor.
        /// </summary>
        public PromptTextBox()
        {
            this.mForeColorCache = this.ForeColor;
            this.mIgnoreTextChange = true;
            this.Text = string.Empty;
            this.mIgnoreTextChange = false;
        }

        void InitializeComponent()
        {
            this.SuspendLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Returns an empty string if the prompt is being displayed, otherwise the actual text for the control.
        /// </summary>
        /// <see cref="ShowPrompt"/>
        public override string Text
        {
            get
            {
                if (this.ShowPrompt)
                    return string.Empty;
                else
                    return base.Text;
            }
            set
            {
                // An empty value while focused leaves the box empty with no prompt, so the caret
                // sits in a blank box. The prompt returns on focus loss.
                if (string.IsNullOrEmpty(value) && !this.Focused)
                {
                    this.ShowPrompt = true;
                    this.mIgnoreTextChange = true;
                    base.Text = this.Prompt;
                    this.mIgnoreTextChange = false;
                }
                else
                {
                    // The prompt flag is cleared before base.Text changes, so handlers of
                    // TextChanged already read the real text through Text and see the normal
                    // colour.
                    this.ShowPrompt = false;
                    base.Text = value;
                }
            }
        }

        /// <summary>
        /// Gets / Sets a boolean indicating whether the prompt is currently being displayed or not.
        /// </summary>
        protected bool ShowPrompt
        {
            get
            {
                return(this.mShowPrompt);
            }
            set
            {
                this.mShowPrompt = value;
                // Writes base.ForeColor directly because the public ForeColor property below only
                // stores the cached colour.
                base.ForeColor = (this.mShowPrompt ? this.PromptColour : this.mForeColorCache);
            }
        }

        /// <summary>
        /// Gets / Sets the prompt text to display when no text has been entered into the control.
        /// </summary>
        [Category("Appearance"), DefaultValue("Enter text..."), Description("The prompt text that is displayed until text is entered.")]
        public string Prompt
        {
            get
            {
                return(this.mPrompt);
            }
            set
            {
                // Null is stored as an empty string. A new prompt appears only when the prompt is
                // next written into the box.
                this.mPrompt = value ?? string.Empty;
            }
        }

        /// <summary>
        /// Gets / Sets the colour to use to display the prompt.
        /// </summary>
        [Category("Appearance"), DefaultValue(typeof(Color), "Gray"), Description("The colour which is used to display the prompt text.")]
        public Color PromptColour
        {
            get
            {
                return(this.mPromptColour);
            }
            set
            {
                this.mPromptColour = value;
            }
        }

        /// <summary>
        /// Gets / Sets the normal forecolour for the control when processing text typed by the user.
        /// </summary>
        public new Color ForeColor
        {
            get
            {
                return(this.mForeColorCache);
            }
            // Only updates the cache. The visible colour changes at the next ShowPrompt
            // assignment.
            set
            {
                this.mForeColorCache = value;
            }
        }

        /// <summary>
        /// Responds to changes in the text. If we detect new text has been entered we stop displaying the prompt.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnTextChanged(EventArgs e)
        {
            if (this.mIgnoreTextChange)
                return;

            // Only text changes not made by the control itself reach TextChanged subscribers.
            base.OnTextChanged(e);            

            // Clearing the text here does not bring the prompt back. Only focus loss or the Text
            // setter does that.
            if (!String.IsNullOrEmpty(base.Text))
                this.ShowPrompt = false;            
        }

        /// <summary>
        /// Responds to the control recieving the focus. If the control is displaying the prompt, 
        /// the prompt is removed (to avoid the previous prompt being exposed via the
        /// standard <see cref="Text"/> interface.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnGotFocus(EventArgs e)
        {
            base.OnGotFocus(e);

            if (this.ShowPrompt)
            {
                // Make sure that the prompt is not recoverable via the actual "Text" interface by... wiping
                // that interface.
                this.SelectionLength = 0;
                // The normal colour is restored before the box is emptied, so the user's first
                // keystroke is not drawn in the prompt colour.
                this.ShowPrompt = false;
                this.mIgnoreTextChange = true;
                base.Text = string.Empty;
                this.mIgnoreTextChange = false;
            }            
        }

        /// <summary>
        /// Responds to the control losing the focus. If the control has no text in it the prompt
        /// is reinstated.
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLostFocus(EventArgs e)
        {
            base.OnLostFocus(e);

            // Checks base.Text because the Text getter reports empty whenever the prompt flag is
            // set.
            if (String.IsNullOrEmpty(base.Text))
            {
                this.ShowPrompt = true;
                this.mIgnoreTextChange = true;
                base.Text = this.Prompt;
                this.mIgnoreTextChange = false;
            }
        }
    }
}
