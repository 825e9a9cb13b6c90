/*
 * Lists a family's type names so the user can pick one. FillDialog must run before the dialog is
 * shown, and FamilySymbolName is read after it closes.
 */
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Form = System.Windows.Forms.Form;

namespace LanlaVo.Navigator.UI {
    /// <summary>
    /// Modal dialog: the types of the family to place. FillDialog lists them, Count tells how many there are and after OK
    /// FamilySymbolName holds the chosen one.
    /// </summary>
    public class PickFamilySymbol : Form {
        private readonly ListBox lbTypes = new ListBox { Dock = DockStyle.Fill };

        public UIApplication UiApplication { get; set; }
        public int Count => lbTypes.Items.Count;
        public string FamilySymbolName => lbTypes.SelectedItem as string ?? string.Empty;

        public PickFamilySymbol() {
            Text = "Kies type";
            ClientSize = new System.Drawing.Size(300, 300);
            StartPosition = FormStartPosition.CenterParent;
            Button btnOk = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            // A double-click with nothing selected does not close the dialog. The OK button closes
            // with OK even when the list is empty, leaving FamilySymbolName empty.
            lbTypes.DoubleClick += (s, e) => { if (lbTypes.SelectedItem != null) { DialogResult = DialogResult.OK; } };
            Controls.Add(lbTypes);
            Controls.Add(btnOk);
            AcceptButton = btnOk;
        }

        public void FillDialog(Family family) {
            lbTypes.Items.Clear();
            if (family == null) { return; }
            // Types whose element cannot be resolved are skipped and the names are sorted, so
            // Count can be lower than the family's number of symbol ids.
            foreach (string naam in family.GetFamilySymbolIds().Select(id => family.Document.GetElement(id)?.Name).Where(n => n != null).OrderBy(n => n)) {
                lbTypes.Items.Add(naam);
            }
            // Preselecting the first name means OK without a click returns that name.
            if (lbTypes.Items.Count > 0) { lbTypes.SelectedIndex = 0; }
        }
    }
}
