using LorsaLin;
using TorleVel;
using TelroRix;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace TelroRixUI.Controls
{
    /// <summary>
    /// Een controle met filters waarmee je de serie voor kozijn of deur kunt kiezen.
    /// </summary>
    public partial class SerieKeuzeFilterControl : UserControl
    {
        public delegate void SelectieVeranderdDelegate(object sender, DhKozijnSerieVeranderdEventArgs e);

        public delegate void DubbelKlikDelegate(object sender, DhKozijnSerieVeranderdEventArgs e);


        /// <summary>
        /// Informeert listeners wat de geselecteerde serie is.
        /// </summary>
        public event SelectieVeranderdDelegate SelectieVeranderd;
        /// <summary>
        /// Gegooid als bij de treeview een dubbel klik gebeurt.
        /// </summary>
        public event DubbelKlikDelegate DubbelKlik;

        /// <summary>
        /// Keyed by series name across all brands, so a name must occur only once in a tree;
        /// Dictionary.Add throws on a duplicate.
        /// </summary>
        Dictionary<string, TreeNode> mKnopenDic = new Dictionary<string, TreeNode>();

        /// <summary>
        /// Initializes a new instance of the <see cref="SerieKeuzeFilterControl" /> class.
        /// </summary>
        public SerieKeuzeFilterControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets De serie die in het scherm is geselecteerd.
        /// </summary>
        public DhKozijnSerie SelectedItem
        {
            get
            {
                DhKozijnSerie serie = null;
                // Brand nodes carry no series in Tag, so selecting a brand gives null.
                if (treeSerie.SelectedNode != null && treeSerie.SelectedNode.Tag is DhKozijnSerie)
                {
                    serie = treeSerie.SelectedNode.Tag as DhKozijnSerie;
                }

                return serie;
            }

            set
            {
                // A null series, or one absent from the current (filtered) tree, leaves the
                // selection untouched.
                if (value != null && mKnopenDic.ContainsKey(value.Naam))
                {
                    var knoop = mKnopenDic[value.Naam];
                    // Setting SelectedNode raises AfterSelect, which updates the warning panel and
                    // raises SelectieVeranderd.
                    treeSerie.SelectedNode = knoop;

                    if (treeSerie.SelectedNode != null)
                    {
                        treeSerie.SelectedNode.EnsureVisible();
                    }
                }
            }
        }

        /// <summary>
        /// Laad de boom
        /// </summary>
        public void Laad()
        {
            // Setting SelectedIndex in ToonMaterialen can already rebuild the tree through
            // cmb_materiaal_SelectedIndexChanged.
            ToonMaterialen();
            ToonBoom();
        }


        /// <summary>
        /// Toon de boom
        /// </summary>
        private void ToonBoom()
        {
            // ***Altijd***
            // als er alleen 1 materiaal is moet de hele boom getoond worden
            // als je in de zoekvelden gaat zoeken moet alles getoond worden

            var serie = SelectedItem;
            var materiaalCode = string.Empty;
            // "alle" is the combobox's no-filter entry and maps to an empty material code.
            if (cmb_materiaal.SelectedItem != null && cmb_materiaal.SelectedItem.ToString() != "alle")
            {
                materiaalCode = cmb_materiaal.SelectedItem.ToString();
            }

            // The selection was read before clearing so it can be restored after the rebuild.
            treeSerie.Nodes.Clear();
            mKnopenDic.Clear();

            bool geFilterd = (!string.IsNullOrEmpty(materiaalCode) || !string.IsNullOrEmpty(edit_filter.Text));
            bool geFilterdZonderMateriaal = !string.IsNullOrEmpty(edit_filter.Text);

            var structuur = DhKozijnSerieBoomItem.MerkSerieBoom(materiaalCode, edit_filter.Text);

            foreach (var merk in structuur)
            {
                TreeNode merkKnoop = new TreeNode(merk.Key);

                foreach (var iSerie in merk.Kinderen)
                {
                    TreeNode serieKnoop = new TreeNode(iSerie.Key);
                    // Case-insensitive match; returned series whose name lacks the text are greyed
                    // rather than removed.
                    if (geFilterdZonderMateriaal && !iSerie.Key.ToLower().Contains(edit_filter.Text.ToLower()))
                    {
                        serieKnoop.ForeColor = System.Drawing.SystemColors.GrayText;
                    }

                    // Set after the grey, so red wins for a restricted series.
                    if (iSerie.Tag.IsBeperktInGebruik)
                    {
                        serieKnoop.ForeColor = System.Drawing.Color.Red;
                    }


                    serieKnoop.Tag = iSerie.Tag;
                    merkKnoop.Nodes.Add(serieKnoop);
                    mKnopenDic.Add(iSerie.Tag.Naam, serieKnoop);
                }

                treeSerie.Nodes.Add(merkKnoop);
            }

            // A single brand is expanded even without filters.
            if (geFilterd || structuur.Count == 1)
            {
                treeSerie.ExpandAll();
            }

            // If the series is gone from the rebuilt tree, nothing stays selected.
            if (serie != null)
            {
                SelectedItem = serie;
            }

            // Raised after every rebuild, possibly with null and possibly right after AfterSelect
            // already raised it.
            if (SelectieVeranderd != null)
            {
                SelectieVeranderd(this, new DhKozijnSerieVeranderdEventArgs(SelectedItem));
            }
        }

        /// <summary>
        /// Toon alle beschikbare materialen
        /// </summary>
        private void ToonMaterialen()
        {
            cmb_materiaal.Items.Clear();
            cmb_materiaal.Items.Add("alle");
            foreach (string materiaal in DhKozijnSerie.Materialen())
            {
                cmb_materiaal.Items.Add(materiaal);
            }

            // Index 0 is "alle", so loading starts without a material filter.
            cmb_materiaal.SelectedIndex = 0;
        }

        /// <summary>
        /// Controleer of de serie incourant is. Zo ja dan moet de software dit laten zien omdat je de wizard niet kunt afronden.
        /// </summary>
        private void ToonSerieInfo()
        {
            pan_beperkt.Visible = false;
            // Without the warning the tree reaches the panel's bottom. With the designer values
            // (panel top 280, height 56, tree top 32) that gives a height of 304, and 248 when the
            // warning is shown.
            treeSerie.Size = new System.Drawing.Size(treeSerie.Width, pan_beperkt.Top + pan_beperkt.Height - treeSerie.Top);
            if (SelectedItem != null && SelectedItem.IsBeperktInGebruik)
            {
                pan_beperkt.Visible = true;
                treeSerie.Size = new System.Drawing.Size(treeSerie.Width, pan_beperkt.Top - treeSerie.Top);
            }
        }

        /// <summary>
        /// Zodra er op de materialen combobox een selectie wordt gemaakt kan het boompje getoond worden.
        /// </summary>
        private void cmb_materiaal_SelectedIndexChanged(object sender, EventArgs e)
        {
            ToonBoom();
        }

        /// <summary>
        /// Filter op de boom
        /// </summary>
        private void edit_filter_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Delete)
            {
                // Clearing the text rebuilds the tree through TextChanged.
                edit_filter.Clear();
            }
        }

        /// <summary>
        /// Filter op de boom
        /// </summary>
        private void edit_filter_Leave(object sender, EventArgs e)
        {
            ToonBoom();
        }

        /// <summary>
        /// Filter op de boom
        /// </summary>
        private void edit_filter_TextChanged(object sender, EventArgs e)
        {
            // Every keystroke rebuilds the whole tree.
            ToonBoom();
        }

        /// <summary>
        /// Met deze event mogelijkheid kun je kleur veranderen in de tree view items.
        /// </summary>
        private void treeSerie_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            // Only the selected node is drawn here. DarkOrange keeps the selection visible while
            // the tree has no focus.
            if (e.Node == e.Node.TreeView.SelectedNode)
            {
                System.Drawing.Font f = e.Node.NodeFont ?? e.Node.TreeView.Font;
                System.Drawing.Rectangle r = e.Bounds;
                // Text is drawn one pixel lower than the filled background.
                r.Offset(0, 1);

                System.Drawing.Brush brush = e.Node.TreeView.Focused ? System.Drawing.SystemBrushes.Highlight : System.Drawing.Brushes.DarkOrange;

                e.Graphics.FillRectangle(brush, e.Bounds);
                TextRenderer.DrawText(e.Graphics, e.Node.Text, f, r, System.Drawing.SystemColors.HighlightText);
            }
            else
            {
                e.DrawDefault = true;
            }
        }

        /// <summary>
        /// Toon welke node in de boom geselecteerd is.
        /// </summary>
        private void treeSerie_MouseDown(object sender, MouseEventArgs e)
        {
            TreeView tree = sender as TreeView;
            TreeNode z = tree.GetNodeAt(e.Location);

            if (z != null)
            {
                // Selects on mouse down, but only when the text itself is hit, not the indent or
                // the empty row space.
                if (z.Bounds.Contains(e.Location))
                {
                    tree.SelectedNode = z;
                }
            }
        }

        /// <summary>
        /// Zodra je iets in de boom selecteert, informeer de listeners. 
        /// </summary>
        private void treeSerie_AfterSelect(object sender, TreeViewEventArgs e)
        {
            ToonSerieInfo();

            // Selecting a brand opens its series.
            if (e.Node.Parent == null && !e.Node.IsExpanded)
            {
                e.Node.Expand();
            }

            // For a brand node the event carries null.
            if (SelectieVeranderd != null)
            {
                SelectieVeranderd(this, new DhKozijnSerieVeranderdEventArgs(SelectedItem));
            }
        }

        /// <summary>
        /// Enter gooit een serie keuze event.
        /// </summary>
        private void treeSerie_KeyUp(object sender, KeyEventArgs e)
        {
            // Enter acts as a double-click, but only on a series.
            if (e.KeyCode == Keys.Return && SelectedItem != null && DubbelKlik != null)
            {
                DubbelKlik(this, new DhKozijnSerieVeranderdEventArgs(SelectedItem));
            }
        }

        /// <summary>
        /// Met een dubbel klik kun je de serie kiezen waarmee je kieskast uitgaat. Dit staat los van de  treeSerie_AfterSelect zodat je niet steeds de dubbel klik weer verliest.
        /// </summary>
        private void treeSerie_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            // A double-click on a brand raises nothing, since SelectedItem is then null.
            if (SelectedItem != null && DubbelKlik != null)
            {
                DubbelKlik(this, new DhKozijnSerieVeranderdEventArgs(SelectedItem));
            }
        }
    }
}
