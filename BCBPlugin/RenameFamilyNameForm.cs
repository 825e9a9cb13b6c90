/*
 * Dialog that asks for a new family name, enables OK only while the typed name passes
 * PluginHelper.FamilyNaamControle, and exposes the accepted text as ResultName.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using System;
using System.Windows.Forms;

namespace BCBPlugin
{
    public partial class RenameFamily : Form
    {

        public string ResultName { get; private set; }

        private Document _doc;

        public RenameFamily(string Name, Document doc)
        {
            InitializeComponent();
            // Clearing the shared cache here makes this dialog validate against the document's
            // current families.
            PluginHelper.ResetFamilyLijst();
            _doc = doc;
            ResultName = Name;
        }

        private void OK_Click(object sender, EventArgs e)
        {
            ResultName = familyName.Text;
            DialogResult = DialogResult.OK;
            Close();
        }

        private void Annuleren_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void familyName_TextChanged(object sender, EventArgs e)
        {
            // Runs on every change of the text; OK starts disabled, so an empty box cannot be
            // confirmed.
            OK.Enabled = PluginHelper.FamilyNaamControle(_doc, familyName.Text);
        }
    }
}
