/*
 * Base form for the import dialogs. Subclasses add their inputs with Veld into a top-down
 * scrolling panel and read numbers back with Getal. The OK and Annuleren buttons close the dialog
 * with the matching DialogResult, and Enter and Esc trigger them.
 */
using System.Windows.Forms;

namespace RevitDBBImport
{
    /// <summary>
    /// Het gemeenschappelijke deel van de dialogen van de import: de velden onder elkaar en OK / Annuleren.
    /// </summary>
    public class BasisDialoog : Form
    {
        protected readonly FlowLayoutPanel mVelden = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown, AutoScroll = true };

        public BasisDialoog(string titel)
        {
            Text = titel;
            Width = 420;
            Height = 360;
            StartPosition = FormStartPosition.CenterScreen;
            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK };
            var annuleren = new Button { Text = "Annuleren", DialogResult = DialogResult.Cancel };
            var knoppen = new FlowLayoutPanel { Dock = DockStyle.Bottom, Height = 32, FlowDirection = FlowDirection.RightToLeft };
            // RightToLeft flow puts the first control at the right, so Annuleren sits rightmost
            // with OK to its left.
            knoppen.Controls.AddRange(new Control[] { annuleren, ok });
            // Docking runs from the last added control back to the first, so the bottom panel is
            // placed first and the Fill panel takes only the space above it.
            Controls.Add(mVelden);
            Controls.Add(knoppen);
            AcceptButton = ok;
            CancelButton = annuleren;
        }

        protected T Veld<T>(T control, string tekst = null) where T : Control
        {
            // CheckBox and Button show their own text; any other control, RadioButton included,
            // gets a separate Label above it. A control without text gets neither.
            if (tekst != null && !(control is CheckBox) && !(control is Button))
                mVelden.Controls.Add(new Label { Text = tekst, AutoSize = true });
            else if (tekst != null)
                control.Text = tekst;
            if (control is CheckBox || control is Button) control.AutoSize = true;
            mVelden.Controls.Add(control);
            return control;
        }

        /// <summary>
        /// Commas become dots and parsing ignores the culture, so 1,5 gives 1.5 and 1,000 gives
        /// 1.0, since Float allows no group separators. Empty or unreadable text gives standaard.
        /// </summary>
        protected static double Getal(TextBox t, double standaard) =>
            double.TryParse(t.Text.Replace(',', '.'), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double d) ? d : standaard;
    }
}
