/*
 * Asks for a new level name, with the current name shown in a disabled text box; NewName carries
 * the preset in and the result out.
 */
using System;
using System.Windows.Forms;

namespace LanlaVo.Navigator.UI {
    /// <summary>
    /// Modal dialog, as RenameSheetForm for a level: the caller sets PreviousName and NewName and reads NewName after the
    /// dialog closes; Cancel leaves it empty.
    /// </summary>
    public class RenameLevelForm : Form {
        private readonly TextBox txtbCurrentName = new TextBox { Left = 110, Top = 12, Width = 220, Enabled = false };
        private readonly TextBox txtbNewName = new TextBox { Left = 110, Top = 42, Width = 220 };
        private string m_NewName = string.Empty;

        public string PreviousName { get { return txtbCurrentName.Text; } set { txtbCurrentName.Text = value; } }
        /// <summary>
        /// The setter fills both the field and the text box. Closing with the window's close button
        /// runs neither click handler, so NewName then keeps the value the caller set.
        /// </summary>
        public string NewName { get { return m_NewName; } set { m_NewName = value; txtbNewName.Text = value; } }

        public RenameLevelForm() {
            Text = "Bouwlaag hernoemen";
            ClientSize = new System.Drawing.Size(345, 110);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            StartPosition = FormStartPosition.CenterParent;
            Button btnOk = new Button { Text = "OK", Left = 170, Top = 75, DialogResult = DialogResult.OK };
            Button btnCancel = new Button { Text = "Annuleren", Left = 255, Top = 75, DialogResult = DialogResult.Cancel };
            // This also runs when Enter triggers the AcceptButton, copying the edited text; Escape
            // triggers Annuleren, which empties the result.
            btnOk.Click += (s, e) => m_NewName = txtbNewName.Text;
            btnCancel.Click += (s, e) => m_NewName = string.Empty;
            Controls.AddRange(new Control[] {
                new Label { Text = "Huidige naam", Left = 10, Top = 15, Width = 95 }, txtbCurrentName,
                new Label { Text = "Nieuwe naam", Left = 10, Top = 45, Width = 95 }, txtbNewName, btnOk, btnCancel });
            AcceptButton = btnOk;
            CancelButton = btnCancel;
        }
    }
}
