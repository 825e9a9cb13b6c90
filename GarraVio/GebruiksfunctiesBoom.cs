/*
 * Shows the usage-function model as a check-box tree and tracks which nodes are chosen. Init
 * builds main function, sub function and room nodes from the model, and then VerversBoom prunes or
 * restores main and sub functions for a building status and sorts them by id. User checks go
 * through AfterCheck, which unchecks related nodes, colours ancestors and raises
 * SelectieGewijzigd. GeefSelectie then collects the prefixed tags of the checked nodes. The
 * beantwoordCheck flag is shared by these steps, so Checked changes made by the code itself do not
 * re-enter the handler.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;


using GarraVio.Model;


namespace GarraVio
{
    public partial class GebruiksfunctiesBoom : UserControl
    {
        /// <summary>
        /// Raised once per handled user check or uncheck, not for each Checked change it sets off.
        /// </summary>
        public event EventHandler SelectieGewijzigd;


        /// <summary>
        /// Set by Init and read by VulBoom and VerversBoom through its Root, so Init must run
        /// before VerversBoom is called from outside.
        /// </summary>
        private GarraVio.Model.Gebruiksfuncties gbf;
        /// <summary>
        /// While false, AfterCheck ignores events; code that changes Checked itself clears it
        /// first, so those changes do not cascade.
        /// </summary>
        private bool beantwoordCheck = true;

        public GebruiksfunctiesBoom()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Begin/EndUpdate hold redrawing while the full tree is built and then pruned; the first
        /// view always uses Nieuwe_Bouw.
        /// </summary>
        public void Init(Gebruiksfuncties g)
        {
            gbf = g;

            gebruiksfunctiesTreeView.BeginUpdate();
            VulBoom();
            VerversBoom(BouwStatusEnum.Nieuwe_Bouw);
            gebruiksfunctiesTreeView.EndUpdate();

        }

        private void VulBoom()
        {
            gebruiksfunctiesTreeView.Nodes.Clear();

            foreach (BasicTree.Node<String> n in gbf.Root.Children)
            {
                // Every direct child of Root must carry a Hoofdgebruiksfunctie tag for this cast.
                GarraVio.Model.Hoofdgebruiksfunctie hfd = (GarraVio.Model.Hoofdgebruiksfunctie)n.Tag;

                TreeNode tn = gebruiksfunctiesTreeView.Nodes.Add(hfd.Naam);
                // Name is the key used by ContainsKey, and Tag is what NodeSorter parses and
                // GeefSelectie reports. The h, s and v prefixes keep main, sub and room ids apart.
                tn.Name = "h" + hfd.HoofdgebruiksfunctieId;
                tn.Tag = "h" + hfd.HoofdgebruiksfunctieId;
                VulBoomKinderen(tn, n);
            }
        }

        private void VulBoomKinderen(TreeNode tn, BasicTree.Node<String> n)
        {
            foreach (BasicTree.Node<String> kind in n.Children)
            {
                // Only sub function and room tags get a tree node; a child with any other tag is
                // skipped together with its subtree.
                if (kind.Tag is GarraVio.Model.Subgebruiksfunctie)
                {
                    GarraVio.Model.Subgebruiksfunctie sgbf = (GarraVio.Model.Subgebruiksfunctie)kind.Tag;

                    TreeNode tnkind = tn.Nodes.Add(sgbf.Naam);
                    tnkind.Name = "s" + sgbf.SubgebruiksfunctieId;
                    tnkind.Tag = "s" + sgbf.SubgebruiksfunctieId;

                    VulBoomKinderen(tnkind, kind);

                }
                else if (kind.Tag is VerblijfsGebiedRuimte)
                {
                    VerblijfsGebiedRuimte vgr = (VerblijfsGebiedRuimte)kind.Tag;

                    TreeNode tnkind = tn.Nodes.Add(vgr.Naam);
                    // Rooms get a Tag but no Name, so key lookups such as ContainsKey never find
                    // them, and VerversKinderen leaves them alone.
                    tnkind.Tag = "v" + vgr.VerblijfsGebiedRuimteId;

                    VulBoomKinderen(tnkind, kind);

                }
            }
        }

        public void VerversBoom(BouwStatusEnum BouwStatus)
        {
            foreach (BasicTree.Node<String> n in gbf.Root.Children)
            {
                GarraVio.Model.Hoofdgebruiksfunctie hfd = (GarraVio.Model.Hoofdgebruiksfunctie)n.Tag;

                bool doorgaan = false;
                // Geheel shows every main function; any other status value leaves doorgaan false,
                // so the node is removed below.
                switch (BouwStatus)
                {
                    case BouwStatusEnum.Bestaande_Bouw:
                        doorgaan = hfd.BestaandeBouw;
                        break;
                    case BouwStatusEnum.Nieuwe_Bouw:
                        doorgaan = hfd.Nieuwbouw;
                        break;
                    case BouwStatusEnum.Geheel:
                        doorgaan = true;
                        break;
                }
                if (doorgaan)
                {

                    TreeNode tn;
                    // A node pruned by an earlier call is recreated here, with Add(key, text)
                    // already setting its Name; only sub functions come back under it, because
                    // rooms are built only by VulBoom.
                    if (!gebruiksfunctiesTreeView.Nodes.ContainsKey("h" + hfd.HoofdgebruiksfunctieId))
                    {
                        tn = gebruiksfunctiesTreeView.Nodes.Add("h" + hfd.HoofdgebruiksfunctieId, hfd.Naam);
                        tn.Name = "h" + hfd.HoofdgebruiksfunctieId;
                        tn.Tag = "h" + hfd.HoofdgebruiksfunctieId;
                    }
                    else
                    {
                        tn = gebruiksfunctiesTreeView.Nodes["h" + hfd.HoofdgebruiksfunctieId];
                    }

                    VerversKinderen(tn, n, BouwStatus);
                    // Unless some descendant is checked, the node's colour is reset to the tree
                    // default.
                    if (!IsEenKindGeselecteerd(tn))
                    {
                        tn.ForeColor = gebruiksfunctiesTreeView.ForeColor;
                    }

                }
                // Removing a node drops its checked descendants too, so they no longer appear in
                // GeefSelectie.
                if (!doorgaan && gebruiksfunctiesTreeView.Nodes.ContainsKey("h" + hfd.HoofdgebruiksfunctieId))
                {
                    gebruiksfunctiesTreeView.Nodes["h" + hfd.HoofdgebruiksfunctieId].Remove();
                }
            }

            // Sorting runs once after all adds and removals, so recreated nodes, which were
            // appended at the end, move back to their id position.
            gebruiksfunctiesTreeView.TreeViewNodeSorter = new NodeSorter();
            gebruiksfunctiesTreeView.Sort();
        }

        /// <summary>
        /// Mirrors VerversBoom one level down and recurses through sub functions; room children
        /// fail the type test and are never touched.
        /// </summary>
        private void VerversKinderen(TreeNode tn, BasicTree.Node<String> n, BouwStatusEnum BouwStatus)
        {
            foreach (BasicTree.Node<String> kind in n.Children)
            {
                if (kind.Tag is GarraVio.Model.Subgebruiksfunctie)
                {
                    GarraVio.Model.Subgebruiksfunctie sgbf = (GarraVio.Model.Subgebruiksfunctie)kind.Tag;

                    bool doorgaan = false;
                    switch (BouwStatus)
                    {
                        case BouwStatusEnum.Bestaande_Bouw:
                            doorgaan = sgbf.BestaandeBouw;
                            break;
                        case BouwStatusEnum.Nieuwe_Bouw:
                            doorgaan = sgbf.Nieuwbouw;
                            break;
                        case BouwStatusEnum.Geheel:
                            doorgaan = true;
                            break;
                    }

                    if (doorgaan)
                    {
                        TreeNode tnkind;

                        if (!tn.Nodes.ContainsKey("s" + sgbf.SubgebruiksfunctieId))
                        {
                            tnkind = new TreeNode(sgbf.Naam);
                            tnkind.Name = "s" + sgbf.SubgebruiksfunctieId;
                            tnkind.Tag = "s" + sgbf.SubgebruiksfunctieId;

                            tn.Nodes.Add(tnkind);
                        }
                        else
                        {
                            tnkind = tn.Nodes["s" + sgbf.SubgebruiksfunctieId];
                        }

                        VerversKinderen(tnkind, kind, BouwStatus);
                        if (!IsEenKindGeselecteerd(tnkind))
                        {
                            tnkind.ForeColor = gebruiksfunctiesTreeView.ForeColor;
                        }
                    }

                    if (!doorgaan && tn.Nodes.ContainsKey("s" + sgbf.SubgebruiksfunctieId))
                    {
                        tn.Nodes["s" + sgbf.SubgebruiksfunctieId].Remove();
                    }

                }

            }
        }

        public List<string> GeefSelectie()
        {
            return GeefSelectie(gebruiksfunctiesTreeView.Nodes);
        }

        /// <summary>
        /// Walks depth first and adds a node's checked descendants before the node itself,
        /// returning tags such as "s12" or "v5"; with nothing checked it returns an empty list.
        /// </summary>
        private List<string> GeefSelectie(TreeNodeCollection tnc)
        {
            List<string> resultaat = new List<string>();

            foreach (TreeNode tn in tnc)
            {
                if (tn.Nodes.Count > 0)
                {
                    resultaat.AddRange(GeefSelectie(tn.Nodes));
                }
                if (tn.Checked)
                {
                    string s = tn.Tag.ToString();
                    resultaat.Add(s);
                }
            }
            return resultaat;
        }

        /// <summary>
        /// Resets colour and clears checks in the whole subtree; callers set beantwoordCheck to
        /// false first, because each Checked change raises AfterCheck.
        /// </summary>
        private void RecursiefVinkjesUitzetten(TreeNodeCollection tnc)
        {
            foreach (TreeNode tn in tnc)
            {
                tn.ForeColor = gebruiksfunctiesTreeView.ForeColor;
                if (tn.Checked)
                {
                    tn.Checked = false;
                }
                RecursiefVinkjesUitzetten(tn.Nodes);
            }
        }

        private void gebruiksfunctiesTreeView_AfterCheck(object sender, TreeViewEventArgs e)
        {
            // This handler changes Checked on ancestors and descendants, and each of those changes
            // raises AfterCheck again, so the flag keeps them from being handled.
            if (beantwoordCheck)
            {
                gebruiksfunctiesTreeView.Cursor = Cursors.WaitCursor;

                beantwoordCheck = false;
                Color kleur = System.Drawing.Color.FromArgb(0, 0, 180, 0);
                TreeNode tn = e.Node;

                // Checking a node unchecks all its ancestors and descendants, so user checks leave
                // at most one checked node on any root-to-leaf path.
                if (tn.Checked)
                {

                    tn.Expand();

                    tn.ForeColor = kleur;

                    //Zet de ouders van deze node groen en onchecked
                    for (TreeNode t = tn.Parent; t != null; t = t.Parent)
                    {
                        t.ForeColor = kleur;
                        t.Checked = false;
                    }

                    //De kids uitchecken
                    RecursiefVinkjesUitzetten(tn.Nodes);
                }
                else
                {
                    if (!IsEenKindGeselecteerd(tn))
                    {
                        tn.ForeColor = gebruiksfunctiesTreeView.ForeColor;
                    }

                    // Walks up resetting ancestor colours and stops at the first ancestor that is
                    // checked or still has a checked descendant; for example, unchecking s4 while
                    // its sibling s7 stays checked leaves their parent coloured.
                    TreeNode t = tn.Parent;
                    while (t != null && !t.Checked)
                    {
                        if (IsEenKindGeselecteerd(t))
                        {
                            t = null;
                        }
                        else
                        {
                            t.ForeColor = gebruiksfunctiesTreeView.ForeColor;
                            t = t.Parent;
                        }
                    }
                }
                // Raised after all changes it set off are done, and before the flag is restored.
                OnSelectieGewijzigd();
                beantwoordCheck = true;
                gebruiksfunctiesTreeView.Cursor = Cursors.Default;
            }

        }

        /// <summary>
        /// Depth-first search that returns true as soon as any descendant at any depth is checked;
        /// a leaf gives false.
        /// </summary>
        private bool IsEenKindGeselecteerd(TreeNode tn)
        {
            bool resultaat = false;

            foreach (TreeNode t in tn.Nodes)
            {
                if (t.Checked)
                {
                    resultaat = true;
                    break;
                }
                else
                {
                    resultaat = IsEenKindGeselecteerd(t);
                    if (resultaat)
                    {
                        break;
                    }
                }
            }
            return resultaat;
        }

        private void OnSelectieGewijzigd()
        {
            if (SelectieGewijzigd != null)
            {
                SelectieGewijzigd(this, EventArgs.Empty);
            }
        }

        private void allesDeselecterenButton_Click(object sender, EventArgs e)
        {
            beantwoordCheck = false;
            // Unlike a user uncheck, this path raises no SelectieGewijzigd.
            RecursiefVinkjesUitzetten(gebruiksfunctiesTreeView.Nodes);
            beantwoordCheck = true;
        }

        /// <summary>
        /// Orders nodes by the number after the one-letter prefix of Tag, so "h2" sorts before
        /// "h12"; a null node counts as 0. A node added by key is sorted before its Tag is set,
        /// so its Name is used then.
        /// </summary>
        public class NodeSorter : System.Collections.IComparer
        {
            public int Compare(object x, object y)
            {
                TreeNode tnx = (TreeNode)x;
                TreeNode tny = (TreeNode)y;

                int nx;
                if (tnx != null)
                {
                    // Substring(1) drops the one-letter prefix, so "s12" gives 12; because the
                    // prefix is ignored, "s3" and "v3" compare equal.
                    nx = Convert.ToInt32((tnx.Tag ?? tnx.Name).ToString().Substring(1));
                }
                else
                {
                    nx = 0;
                }

                int ny;
                if (tny != null)
                {
                    ny = Convert.ToInt32((tny.Tag ?? tny.Name).ToString().Substring(1));
                }
                else
                {
                    ny = 0;
                }

                if (nx < ny) return -1;
                if (nx > ny) return 1;
                return 0;
            }
        }

    }
}
