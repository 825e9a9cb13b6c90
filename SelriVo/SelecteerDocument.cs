/*
 * Shows a dialog that lists the open family documents, leaving out the one titled huidigeTitel,
 * and hands back the picked document through GeselecteerdeDocument once OK closes it.
 */
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;

namespace SelriVo
{
    /// <summary>
    /// Keuze van het doeldocument: de open familiedocumenten behalve het document met de gegeven titel.
    /// </summary>
    public class SelecteerDocument : Form
    {
        private readonly ListBox lbDocumenten = new ListBox { Name = "lbDocumenten", Dock = DockStyle.Fill };
        private readonly Button btOk = new Button { Name = "btOk", Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };

        public SelecteerDocument(DocumentSet documenten, string huidigeTitel)
        {
            Text = "Selecteer doelfamilie";
            lbDocumenten.DisplayMember = "Title";
            // The filter compares titles only, so any other family document with the same title as
            // huidigeTitel is left out too.
            lbDocumenten.Items.AddRange(documenten.Cast<Document>().Where(d => d.IsFamilyDocument && d.Title != huidigeTitel).ToArray());
            // With no matching document nothing is selected.
            if (lbDocumenten.Items.Count > 0) lbDocumenten.SelectedIndex = 0;
            Controls.Add(lbDocumenten);
            Controls.Add(btOk);
            AcceptButton = btOk;
        }

        /// <summary>
        /// This is null when the list is empty or nothing is selected.
        /// </summary>
        public Document GeselecteerdeDocument => lbDocumenten.SelectedItem as Document;
    }
}
