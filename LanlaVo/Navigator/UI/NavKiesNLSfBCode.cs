using System.Windows.Forms;
using CYMELIA;

namespace LanlaVo.Navigator.UI {
    /// <summary>
    /// Modal dialog: the NL-SfB code of a family, picked from the NL-SfB table (CYMELIA.NLSfBInfo). The caller sets Category
    /// (shown in the title) and the current NLSfBCode, calls SetCategories and reads NLSfBCode after OK.
    /// </summary>
    public class NavKiesNLSfBCode : Form {
        private TreeNode m_Gekozen;
        private readonly TreeView tvCodes = new TreeView { Dock = DockStyle.Fill, HideSelection = false };

        public string Category { get; set; } = string.Empty;
        public string NLSfBCode { get; set; } = string.Empty;

        public NavKiesNLSfBCode() {
            ClientSize = new System.Drawing.Size(350, 450);
            StartPosition = FormStartPosition.CenterParent;
            Button btnOk = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
            btnOk.Click += (s, e) => { if (tvCodes.SelectedNode != null) { NLSfBCode = ((NLSfBInfo)tvCodes.SelectedNode.Tag).Code; } };
            tvCodes.NodeMouseDoubleClick += (s, e) => btnOk.PerformClick();
            Controls.Add(tvCodes);
            Controls.Add(btnOk);
            AcceptButton = btnOk;
        }

        /// <summary> Fills the tree and selects the current code. </summary>
        public void SetCategories() {
            Text = "NL-SfB code " + Category;
            tvCodes.Nodes.Clear();
            m_Gekozen = null;
            foreach (NLSfBInfo info in NLSfBInfo.NLSfBBoom) { tvCodes.Nodes.Add(Knoop(info)); }
            tvCodes.SelectedNode = m_Gekozen;
        }

        private TreeNode Knoop(NLSfBInfo info) {
            TreeNode knoop = new TreeNode(info.Code + " " + info.LangeOmschrijving) { Tag = info };
            foreach (NLSfBInfo kind in info.Kinderen) { knoop.Nodes.Add(Knoop(kind)); }
            if (info.Code == NLSfBCode) { m_Gekozen = knoop; }
            return knoop;
        }
    }
}
