/*
 * Shows each completed trace as a new tab holding a tree of its trace nodes, colouring nodes that
 * carry errors, and offers search, error expansion, copying and geometry saving on that tree. The
 * constructor hooks the static completion event, so every finished trace builds one tab through
 * MaakDisplayBoom. Each tree node's Tag holds a Tuple of the trace node and its Waarde, which the
 * selection, save, copy and tab-change handlers cast back to read. Inside a
 * RevitProjectExportDialoog, switching tabs shows that tab's geometry in the dialog.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using LorsaLin;
using DhDocument;
using DhGeometrie;

namespace RevitRalviTia
{
    public partial class RevitRalviTiaViewer : UserControl
    {
        /// <summary>
        /// ExpandError recognises error nodes only by comparing ForeColor with these two fields, so
        /// the colours also act as markers.
        /// </summary>
        private Color DescendantErrorColor = Color.DarkRed;
        private Color ErrorColor = Color.Red;

        public RevitRalviTiaViewer()
        {
            InitializeComponent();

            // Logging starts with every category on until traceOptie_CheckedChanged recomputes the
            // filter.
            DhStackTrace.Filter = DhStackTrace.LogFilter.Alles;

            DhStackTrace.TraceCompleet += DhStackTrace_TraceCompleet;
        }

        private void DhStackTrace_TraceCompleet(DhStackTraceNode sender, EventArgs e)
        {
            // The header defaults to the time, but the last input whose name contains "dhg" in any
            // case wins: "C:\data\model.dhg" gives start after the last backslash and punt at the
            // last dot, so "model"; with no dot after the backslash the rest of the name is used.
            var header = DateTime.Now.ToString("HH:mm:ss");
            foreach (var child in sender.Invoer)
            {
                if (child.Naam.ToLower().Contains("dhg"))
                {
                    var start = child.Naam.LastIndexOf(@"\") + 1;
                    var punt = child.Naam.LastIndexOf(".");
                    header = punt >= start ? child.Naam.Substring(start, punt - start) : child.Naam.Substring(start);
                }
            }
            var page = new TabPage(header);
            var tree = new TreeView { Dock = DockStyle.Fill, ShowNodeToolTips = true };
            // A right-click first selects the node under the cursor, because the context menu
            // handlers act on SelectedNode; the menu opens only when a node was hit.
            tree.MouseUp += (_, me) =>
            {
                if (me.Button == MouseButtons.Right)
                {
                    tree.SelectedNode = tree.GetNodeAt(me.X, me.Y);
                    if (tree.SelectedNode != null)
                    {
                        contextMenuStrip1.Show(tree, me.Location);
                    }
                }
            };
            // The tree is built from DhStackTrace.Boom rather than from sender, and only its root
            // is expanded.
            var tn = MaakDisplayBoom(DhStackTrace.Boom);
            tree.AfterSelect += tree_AfterSelect;
            tree.Nodes.Add(tn);
            tn.Expand();
            page.Controls.Add(tree);
            tabControl1.TabPages.Add(page);
            // Selecting the new tab raises SelectedIndexChanged when the index changes, so an
            // export dialog can show its geometry.
            tabControl1.SelectedIndex = tabControl1.TabPages.Count - 1;

            // These controls start disabled in the designer and stay enabled from the first trace
            // on, so their handlers check for a missing tab themselves.
            zoekVolgende.Enabled = true;
            zoekVorige.Enabled = true;
            zoekTerm.Enabled = true;
            klapFoutenUit.Enabled = true;
        }

        private void tree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // The save button is enabled only when the selected node carries a value, which
            // opslaan_Click then reads.
            this.opslaan.Enabled = (e.Node.Tag as Tuple<DhStackTraceNode, object>).Item2 != null;
        }

        private System.Windows.Forms.TreeNode MaakDisplayBoom(DhStackTraceNode traceNode)
        {
            var display = traceNode.Display();
            var tooltipText = string.Empty;
            // For exception messages the display text is split on '|': "Fout|at X" becomes the
            // label "Fout (stacktrace staat in tooltip)" with "at X" as tooltip.
            if (traceNode.Foutmelding.StartsWith("Exceptie"))
            {
                tooltipText = display.Split('|')[1];
                display = display.Split('|')[0] + " (stacktrace staat in tooltip)";
            }
            var tn = new TreeNode(display) { ForeColor = Color.Black };
            if (traceNode.FoutmeldingInDescendant)
            {
                // Dark red marks a node whose error a direct child also carries; plain red marks
                // an error that no child repeats.
                if (traceNode.Invoer.Any(child => child.Foutmelding == traceNode.Foutmelding))
                {
                    tn.ForeColor = DescendantErrorColor;
                }
                else
                {
                    tn.ForeColor = ErrorColor;
                }
            }
            if (tooltipText != "")
            {
                tn.ToolTipText = tooltipText;
            }

            // The value is boxed into object so every handler can cast Tag to the same
            // Tuple<DhStackTraceNode, object> type.
            tn.Tag = Tuple.Create(traceNode, (object)traceNode.Waarde);
            foreach (var child in traceNode.Invoer)
            {
                tn.Nodes.Add(MaakDisplayBoom(child));
            }

            return tn;
        }

        private void button1_Click(object sender, EventArgs e)
        {
            tabControl1.TabPages.Remove(tabControl1.SelectedTab);
        }

        private void traceOptie_CheckedChanged(object sender, EventArgs e)
        {
            // The filter is the sum of the enum values named by the Text of each checked CheckBox
            // in opties; boxes naming 1 and 4 give 5, which equals a bitwise OR only while the
            // values are distinct flags.
            DhStackTrace.Filter = (DhStackTrace.LogFilter)opties.Controls.OfType<CheckBox>().Select(c => c.Checked ? (int)Enum.Parse(typeof(DhStackTrace.LogFilter), c.Text) : 0).Sum();
        }

        private void opslaan_Click(object sender, EventArgs e)
        {
            // geo is the selected node's value when it is a DhGeGeometrie, otherwise null; it is
            // written as the document content's Container.
            var geo = tabControl1.SelectedTab != null ? (tabControl1.SelectedTab.Controls.OfType<TreeView>().First().SelectedNode.Tag as Tuple<DhStackTraceNode, object>).Item2 as DhGeGeometrie : null;
            using (var d = new System.Windows.Forms.SaveFileDialog { Filter = "dhg bestanden (*.dhg)|*.dhg|All files (*.*)|*.*", RestoreDirectory = true })
            {
                if (d.ShowDialog() == DialogResult.OK)
                {
                    var doc = new DhGeDocument { BestandsNaam = d.FileName, Inhoud = new DhGeInhoud { Container = geo } };
                    doc.Opslaan();
                }
            }

        }

        private void tabControl1_Selected(object sender, TabControlEventArgs e)
        {

        }

        private void tabControl1_KeyDown(object sender, KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                case Keys.Return:
                    break;
            }
        }

        private void tabControl1_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Each condition guards the next step of the chain from the tab to the first child of
            // the tree's TopNode, whose value is shown in the dialog when it is a DhGeGeometrie.
            if ((sender as TabControl).TopLevelControl is RevitProjectExportDialoog &&
                (sender as TabControl).SelectedTab != null &&
                (sender as TabControl).SelectedTab.Controls.OfType<TreeView>() != null &&
                (sender as TabControl).SelectedTab.Controls.OfType<TreeView>().First().TopNode != null &&
                (sender as TabControl).SelectedTab.Controls.OfType<TreeView>().First().TopNode.FirstNode != null &&
                (sender as TabControl).SelectedTab.Controls.OfType<TreeView>().First().TopNode.FirstNode.Tag != null &&
                (tabControl1.SelectedTab.Controls.OfType<TreeView>().First().TopNode.FirstNode.Tag as Tuple<DhStackTraceNode, object>).Item2 != null)
            {
                var geo = (tabControl1.SelectedTab.Controls.OfType<TreeView>().First().TopNode.FirstNode.Tag as Tuple<DhStackTraceNode, object>).Item2 as DhGeGeometrie;
                if (geo != null)
                {
                    ((sender as TabControl).TopLevelControl as RevitProjectExportDialoog)
                        .ToonEnkeleGeometrie(geo);
                }
            }
        }

        private void kopieerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var treeView = tabControl1.SelectedTab.Controls.Cast<Control>().OfType<TreeView>().FirstOrDefault();
            if (treeView != null && treeView.SelectedNode != null)
            {
                // Copies the text that the trace node's ToString produces.
                Clipboard.SetText((treeView.SelectedNode.Tag as Tuple<DhStackTraceNode, object>).Item1.ToString());
            }
        }

        private void klapVolledigUitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var treeView = tabControl1.SelectedTab.Controls.Cast<Control>().OfType<TreeView>().FirstOrDefault();
            if (treeView != null && treeView.SelectedNode != null)
            {
                treeView.SelectedNode.ExpandAll();
            }
        }
        private void klapVolledigInToolStripMenuItem_Click(object sender, EventArgs e)
        {
            var treeView = tabControl1.SelectedTab.Controls.Cast<Control>().OfType<TreeView>().FirstOrDefault();
            if (treeView != null && treeView.SelectedNode != null)
            {
                treeView.SelectedNode.Collapse();
            }
        }

        private void klapFoutenUit_Click(object sender, EventArgs e)
        {
            if (tabControl1.SelectedTab == null)
            {
                return;
            }
            var currentTab = tabControl1.SelectedTab.Controls.Cast<Control>().OfType<TreeView>().FirstOrDefault();
            foreach (TreeNode node in currentTab.Nodes)
            {
                ExpandError(node);
            }
        }

        /// <summary>
        /// Descends only through error-coloured nodes, expanding each, so the paths down to errors
        /// open while other branches keep their state.
        /// </summary>
        private void ExpandError(TreeNode node)
        {
            if (node.ForeColor == DescendantErrorColor || node.ForeColor == ErrorColor)
            {
                node.Expand();
                foreach (TreeNode child in node.Nodes)
                {
                    ExpandError(child);
                }
            }
        }

        private void zoekVolgende_Click(object sender, EventArgs e)
        {
            Search(zoekTerm.Text);
        }

        private void zoekVorige_Click(object sender, EventArgs e)
        {
            Search(zoekTerm.Text, true);
        }

        /// <summary>
        /// The match is a case-insensitive substring test on node text against zoekTerm.Text. Nodes
        /// A,B,C,D with B selected are tried forward as C,D,A and backward as A,D,C, so the
        /// selected node itself is skipped and repeated clicks advance. With nothing selected,
        /// before holds every node and after none, so forward starts at the top and backward at the
        /// bottom.
        /// </summary>
        private void Search(string text, bool up = false)
        {
            if (tabControl1.SelectedTab == null)
            {
                return;
            }
            var tree = tabControl1.SelectedTab.Controls.Cast<Control>().OfType<TreeView>().FirstOrDefault();

            var flatList = tree.Nodes.Cast<TreeNode>().SelectMany(node => Flatten(node)).ToList();
            var before = flatList.TakeWhile(node => node != tree.SelectedNode);
            var after = flatList.SkipWhile(node => node != tree.SelectedNode).Skip(1);

            var res = (up ? before.Reverse().Concat(after.Reverse()) : after.Concat(before)).FirstOrDefault(node => node.Text.ToLowerInvariant().Contains(zoekTerm.Text.ToLowerInvariant()));
            if (res == null)
            {
                MessageBox.Show("Geen resultaten gevonden");
                return;
            }

            tree.SelectedNode = res;
            tree.Focus();
        }

        /// <summary>
        /// Returns the node followed by its descendants in pre-order, which matches the tree's
        /// top-to-bottom display order.
        /// </summary>
        private List<TreeNode> Flatten(TreeNode node)
        {
            return new[] { node }.Concat(node.Nodes.Cast<TreeNode>().SelectMany(child => Flatten(child))).ToList();
        }
    }
}
