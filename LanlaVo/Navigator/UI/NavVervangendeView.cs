using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Form = System.Windows.Forms.Form;
using View = Autodesk.Revit.DB.View;

namespace LanlaVo.Navigator.UI {
    /// <summary>
    /// Modal dialog: the view that replaces a view on a sheet, chosen from the printable views of the dock page's document
    /// that are on no sheet yet. After OK VervangendeView holds the choice (null when none was chosen).
    /// </summary>
    public class NavVervangendeView : Form {
        private readonly ListBox lbViews = new ListBox { Dock = DockStyle.Fill };
        private List<View> m_Views = new List<View>();

        public DockPage dockPage { get; set; }
        public View VervangendeView => lbViews.SelectedIndex >= 0 ? m_Views[lbViews.SelectedIndex] : null;

        public NavVervangendeView() {
            Text = "Vervangende view";
            ClientSize = new System.Drawing.Size(350, 400);
            StartPosition = FormStartPosition.CenterParent;
            Button btnOk = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            lbViews.DoubleClick += (s, e) => DialogResult = DialogResult.OK;
            Controls.Add(lbViews);
            Controls.Add(btnOk);
            AcceptButton = btnOk;
            Load += (s, e) => VulLijst();
        }

        private void VulLijst() {
            Document doc = dockPage?.doc;
            if (doc == null) { return; }
            var opBlad = new HashSet<ElementId>(new FilteredElementCollector(doc).OfClass(typeof(Viewport)).Cast<Viewport>().Select(vp => vp.ViewId));
            m_Views = new FilteredElementCollector(doc).OfClass(typeof(View)).Cast<View>()
                .Where(v => v.CanBePrinted && !(v is ViewSheet) && !opBlad.Contains(v.Id)).OrderBy(v => v.Name).ToList();
            lbViews.Items.Clear();
            foreach (View v in m_Views) { lbViews.Items.Add(v.Name); }
        }
    }
}
