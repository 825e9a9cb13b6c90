/*
 * Shows the structure of the current session's Aanzicht as a TreeView and turns clicks on its
 * nodes into SelectieVeranderd events. Toon rebuilds the whole tree: profile placements are
 * grouped under orientation nodes kept in Index() order, and VoegVullingToe expands each filling
 * recursively according to its concrete type and whether it is divided. Each node's Tag carries
 * the model object or list the node stands for. The click handler, ZetSelectie, FindNode and
 * VervangPlaatsing all work from those tags, so they rely on the tree shape built here.
 * Ctrl+Shift+H opens an info form for the selected node.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DhGebouwModel;
using TelroRix;
using TorleVel;
using GalreLin;


namespace TelroRixUI
{
    public class KozijnOpbouwControl : UserControl
    {
        public delegate void SelectieVeranderdDelegate(object sender, DhKozijnOpbouwSelectieEventArgs e);

        /// <summary>
        /// Raised by the node click handler with the model object or objects behind the clicked
        /// node; nothing is raised when no handler is attached.
        /// </summary>
        public event SelectieVeranderdDelegate SelectieVeranderd;

        private IContainer components;
        private TreeView treeView1;

        /// <summary>
        /// Chooses how wide the highlight rectangle that NodeBounds computes for a selected node
        /// is.
        /// </summary>
        public TreeViewRowSelectEnum RijSelectieMethode
        {
            get { return mRijSelectieMethode; }
            set
            {
                mRijSelectieMethode = value;
            }
        }

        /// <summary>
        /// Records a node's parent text, depth, text, tag and expanded flag. Equals treats two keys
        /// as equal when parent, text and level match; the tag and the expanded flag are not
        /// compared.
        /// </summary>
        private class NodeStateKey
        {
            private int mLevel;
            private object mTag;
            private bool mIsExpanded;
            private string mTekst = string.Empty;
            private string mParent = string.Empty;

            public NodeStateKey(string parent, int level, string tekst, object tag, bool isExpanded)
            {
                mParent = parent;
                mLevel = level;
                mTekst = tekst;
                mTag = tag;
                mIsExpanded = isExpanded;
            }

            public bool IsExpanded
            {
                get { return mIsExpanded; }
            }

            public int Level
            {
                get { return mLevel; }
            }

            public string Parent
            {
                get { return mParent; }
            }

            public object Tag
            {
                get { return mTag; }
            }

            public string Tekst
            {
                get { return mTekst; }
            }

            public override bool Equals(object obj)
            {
                if (obj is NodeStateKey)
                {
                    NodeStateKey nodeSKey = obj as NodeStateKey;
                    if (nodeSKey.Parent == this.Parent &&
                        nodeSKey.Tekst == this.Tekst &&
                        nodeSKey.Level == this.Level)
                    {
                        return true;
                    }

                    return false;
                }

                return false;
            }

            public override int GetHashCode()
            {
                return base.GetHashCode();
            }
        }

        /// <summary>
        /// Remembered node states looked up by WasNodeExpanded; entries are matched there on text
        /// and level alone, not on parent.
        /// </summary>
        private List<NodeStateKey> mCache = new List<NodeStateKey>();
        /// <summary>
        /// Initialised from the highlight colour setting, and set again from the same setting in
        /// the constructor.
        /// </summary>
        private Color mSelectieKleur = Properties.Settings.Default.KleurHilite;
        /// <summary>
        /// Default highlight runs from the node's left edge to the control's right edge.
        /// </summary>
        private TreeViewRowSelectEnum mRijSelectieMethode = TreeViewRowSelectEnum.TekstUitvullen;

        /// <summary>
        /// InitializeComponent has to run first because the settings are applied to treeView1,
        /// which it creates. Lines and text both use the light text colour from the settings.
        /// </summary>
        public KozijnOpbouwControl()
        {
            InitializeComponent();

            Properties.Settings c = Properties.Settings.Default;
            treeView1.LineColor = c.KleurTekstLicht;
            treeView1.ForeColor = c.KleurTekstLicht;
            mSelectieKleur = c.KleurHilite;
        }

        /// <summary>
        /// Rebuilds the tree from scratch from DhKozijnSessieFactory.Huidig().Aanzicht, so earlier
        /// expansion and selection state is lost; when there is no Aanzicht the tree stays empty.
        /// The result is one root "Aanzicht" with a "Profielen" branch grouped by orientation and a
        /// "Vullingen" branch with one subtree per filling.
        /// </summary>
        public void Toon()
        {
            treeView1.Nodes.Clear();
            FrameView aanzicht = DhKozijnSessieFactory.Huidig().Aanzicht;

            if (aanzicht is null == false)
            {
                
                Font fontBold = new Font(treeView1.Font, FontStyle.Bold);
                TreeNode aanzichtNode = new TreeNode("Aanzicht");

                TreeNode profielenNode = new TreeNode("Profielen");
                // The Tag becomes a List<DhKozijnProfielPlaatsing>, the exact type the click
                // handler tests for when it selects all profile placements at once.
                profielenNode.Tag = aanzicht.Profielen.Cast<DhKozijnProfielPlaatsing>().ToList();
                foreach (DhKozijnProfielPlaatsing plaatsing in aanzicht.Profielen)
                {
                    _ = VoegProfielPlaatsingToe(profielenNode, plaatsing);
                }
                _ = aanzichtNode.Nodes.Add(profielenNode);

                TreeNode vullingenNode = new TreeNode("Vullingen");
                List<DhKozijnVullingPlaatsing> vullingen = aanzicht.Vullingen;
                // No branch of the click handler matches this list type, so clicking the Vullingen
                // node raises no event.
                vullingenNode.Tag = vullingen;
                foreach (DhKozijnVullingPlaatsing vulling in vullingen)
                {
                    // Null entries in the Vullingen list are skipped rather than turned into
                    // nodes.
                    if (vulling is null == false)
                    {
                        VoegVullingToe(vullingenNode, vulling);
                    }
                }
                _=aanzichtNode.Nodes.Add(vullingenNode);

                // The branches are expanded before the root is added, so the tree shows both of
                // them open.
                profielenNode.Expand();
                vullingenNode.Expand();
                aanzichtNode.Expand();
                treeView1.Nodes.Add(aanzichtNode);
            }
        }

        /// <summary>
        /// Only the case where old and new are both profile placements is handled; the casts make
        /// the call resolve to the more specific overload below, and any other combination leaves
        /// the tree unchanged.
        /// </summary>
        public void VervangPlaatsing(DhKozijnPlaatsing oudePlaatsing, DhKozijnPlaatsing nieuwePlaatsing)
        {
            if (oudePlaatsing is DhKozijnProfielPlaatsing && nieuwePlaatsing is DhKozijnProfielPlaatsing )
            {
                VervangPlaatsing(oudePlaatsing as DhKozijnProfielPlaatsing, nieuwePlaatsing as DhKozijnProfielPlaatsing);
            }
        }

        /// <summary>
        /// Locates the old placement's node by ObjectId, and FindNode also selects it. A stolp
        /// placement changes the structure of the enclosing filling, so that filling's whole
        /// subtree is rebuilt. Any other replacement just retags the node and rebuilds its profile
        /// children.
        /// </summary>
        public void VervangPlaatsing(DhKozijnProfielPlaatsing oudePlaatsing, 
            DhKozijnProfielPlaatsing nieuwePlaatsing)
        {
            TreeNode nd = null;
            nd = FindNode(treeView1.Nodes, oudePlaatsing);

            if (nd is null == false)
            {
                if (nieuwePlaatsing is DhKozijnProfielStolpPlaatsing)
                {
                    // The profile node sits under an orientation group, which sits under a
                    // Profielen node, which sits under the filling node, so three Parent steps
                    // reach the filling. The rebuilt filling is appended to the same parent before
                    // the old node is removed, so it ends up last among its siblings.
                    TreeNode ind = nd.Parent.Parent.Parent;
                    VoegVullingToe(ind.Parent, ind.Tag as  DhKozijnVullingPlaatsing);
                    ind.Remove();
                    
                }
                else
                {
                    nd.Text = nieuwePlaatsing.ToepassingOmschrijving;
                    nd.Tag = nieuwePlaatsing;

                    // Clearing first stops the old profile set's children from staying alongside
                    // the new ones.
                    nd.Nodes.Clear();
                    VoegProfielPlaatsingProfielenToe(nd, nieuwePlaatsing);
                }
             }
        }

        public void collapseAll()
        {
            treeView1.CollapseAll();
        }

        /// <summary>
        /// Mirrors a selection made elsewhere in the tree; nothing happens when the tree or the
        /// list is empty. Profile placements are searched for over the whole tree. If the list
        /// holds none, only its first placement is searched for, and only below the children of the
        /// first root node.
        /// </summary>
        public void ZetSelectie(List<DhKozijnPlaatsing> plaatsingen)
        {
            if (treeView1.Nodes.Count > 0 && plaatsingen.Count > 0)
            {
                List<DhKozijnProfielPlaatsing> profielPlaatsingen = plaatsingen.OfType<DhKozijnProfielPlaatsing>().ToList();

                if (profielPlaatsingen.Count > 0)
                {
                    // check counts the placements that were found, and nodes holds the distinct
                    // nodes they were found in.
                    int check = 0;
                    List<TreeNode> nodes = new List<TreeNode>();

                    for (int i = 0; i < profielPlaatsingen.Count; i++)
                    {
                        DhKozijnPlaatsing plaatsing = profielPlaatsingen[i];
                        TreeNode nd = FindNode(treeView1.Nodes, plaatsing);
                        if (nd is null == false)
                        {
                            // The TreeView holds a single selected node, so after the loop the
                            // last placement found is the one selected.
                            treeView1.SelectedNode = nd;
                            if (nodes.Contains(treeView1.SelectedNode) == false)
                            {
                                nodes.Add(treeView1.SelectedNode);
                            }
                            check += 1;
                        }
                    }

                    // Example: three placements that all resolve to one node with three child
                    // nodes give nodes.Count 1 and check 3, so that node is selected.
                    if (nodes.Count == 1 && nodes[0].Nodes.Count == check)
                    {
                        treeView1.SelectedNode = nodes[0];
                    }
                }
                else
                {
                    TreeNode nd = FindNode(treeView1.Nodes[0].Nodes, plaatsingen.First());
                    if (nd is null == false)
                    {
                        treeView1.SelectedNode = nd;
                    }
                }

            }
        }

        /// <summary>
        /// Depth-first search from each node of the collection that matches by ObjectId on tags
        /// that are placements. Other tags, such as lists, orientation groups or profiles, are
        /// skipped, but their children are still searched. A match also becomes the selected node,
        /// so calling this changes the selection. Returns null when no node matches. plaatsing must
        /// not be null once a placement-tagged node is reached.
        /// </summary>
        public TreeNode FindNode(TreeNodeCollection nodes, DhKozijnPlaatsing plaatsing)
        {
            Stack<TreeNode> Nodes = new Stack<TreeNode>();
            foreach (TreeNode treeNode in nodes)
            {
                Nodes.Push(treeNode);
                while (Nodes.Count > 0)
                {
                    TreeNode nd = Nodes.Pop();

                    DhKozijnPlaatsing ndPlaatsing = nd.Tag as DhKozijnPlaatsing;
                    if (ndPlaatsing is null == false && ndPlaatsing.ObjectId == plaatsing.ObjectId)
                    {
                        treeView1.SelectedNode = nd;
                        return nd;
                    }

                    // Children go onto a stack, so siblings are visited last to first; when
                    // ObjectIds repeat, this order decides which node is returned.
                    foreach (TreeNode childNode in nd.Nodes)
                    {
                        Nodes.Push(childNode);
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Example for a node at X 40 and width 60 in a control 200 wide: Tekst gives X 38 and
        /// width 64, TekstUitvullen gives X 40 and width 160, and BoomBreedte gives X 0 and width
        /// 200. Any other value keeps the node's own bounds.
        /// </summary>
        private Rectangle NodeBounds(TreeNode node)
        {
            Rectangle b = node.Bounds;
            switch (RijSelectieMethode)
            {
                case TreeViewRowSelectEnum.Tekst:
                    b = Rectangle.Inflate(b, 2, 0);
                    break;
                case TreeViewRowSelectEnum.TekstUitvullen:
                    // from text to right window
                    b = new Rectangle(b.Location, new Size(ClientSize.Width-b.X, b.Height));
                    break;
                case TreeViewRowSelectEnum.BoomBreedte:
                    // full width
                    b = new Rectangle(new Point(0, b.Y), new Size(ClientSize.Width, b.Height));
                    break;
            }

            return b;
        }

        /// <summary>
        /// Returns the orientation group node for groep under ouder and creates it when it is
        /// missing. If several children carry the same orientation the last one wins, because the
        /// loop does not stop at a match.
        /// </summary>
        private TreeNode GeefNode(TreeNode ouder, DhKozijnOrientatieEnum groep)
        {
            Font groupingNodeFont = new Font(treeView1.Font, FontStyle.Regular);

            TreeNode foundNode = null;
            for (int n = 0; n < ouder.Nodes.Count; n++)
            {
                TreeNode nd = ouder.Nodes[n];

                if (nd.Tag is DhKozijnOrientatieEnum)
                {
                    DhKozijnOrientatieEnum orientatie = (DhKozijnOrientatieEnum)nd.Tag;
                    if (orientatie == groep)
                    {
                        foundNode = nd;
                    }
                }
            }
            if (foundNode is null)
            {
                TreeNode nd = new TreeNode()
                {
                    Text = groep.ToStringNL(),
                    Tag = groep,
                    NodeFont = groupingNodeFont
                };

                foundNode = nd;

                // A new group is inserted before the first child whose Index() is not lower, which
                // keeps groups sorted. Example: children with indices 0 and 2 and a new group with
                // index 1 give index 1, so it lands between them. The cast requires every child of
                // ouder to be tagged with an orientation.
                int index = 0;
                for (; index < ouder.Nodes.Count; index++)
                {
                    if (groep.Index() > ((DhKozijnOrientatieEnum)(ouder.Nodes[index].Tag)).Index())
                    {

                    }
                    else
                    {
                        break;
                    }
                }

                ouder.Nodes.Insert(index, nd);

            }

            return foundNode;
        }

        /// <summary>
        /// Recursive depth-first search that checks ouder itself, then each child in order, and
        /// returns true with gevonden set on the first ObjectId match; gevonden is null whenever
        /// false is returned.
        /// </summary>
        private bool GeefNode(TreeNode ouder, DhKozijnPlaatsing plaatsing, out TreeNode gevonden)
        {
            gevonden = null;

            DhKozijnPlaatsing plaatsingTag = ouder.Tag as DhKozijnPlaatsing;
            if (plaatsingTag is null == false)
            {
                if (plaatsingTag.ObjectId.Equals(plaatsing.ObjectId))
                {
                    gevonden = ouder;
                    return true;
                }
            }

            for (int n = 0; n < ouder.Nodes.Count; n++)
            {
                TreeNode nd = ouder.Nodes[n];
                if (GeefNode(nd, plaatsing, out gevonden))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Adds a leaf node for one ventilation grille, with its Naam as text and tooltip; the Tag
        /// lets the click handler report the grille as a placement.
        /// </summary>
        private TreeNode VoegVentilatieroosterToe(TreeNode ouder, DhKozijnVentilatieroosterPlaatsing rooster)
        {
            Font plaatsingNodeFont = new Font(treeView1.Font, FontStyle.Regular);
            TreeNode plaatsingNode = new TreeNode()
            {
                Tag = rooster,
                ToolTipText = rooster.Ventilatierooster.Naam,
                Text = rooster.Ventilatierooster.Naam,
                NodeFont = plaatsingNodeFont
            };

            ouder.Nodes.Add(plaatsingNode);

            return plaatsingNode;
        }

        /// <summary>
        /// Adds a node for the placement under the orientation group that matches its
        /// ToepassingRichting, with one child per profile in its ProfielSet. The node returned is
        /// the placement node, not the group.
        /// </summary>
        private TreeNode VoegProfielPlaatsingToe(TreeNode ouder, DhKozijnProfielPlaatsing plaatsing)
        {
            Font plaatsingNodeFont = new Font(treeView1.Font, FontStyle.Regular);

            TreeNode groepNode = GeefNode(ouder, plaatsing.ToepassingRichting);

            TreeNode plaatsingNode = new TreeNode()
            {
                Text = plaatsing.ToepassingOmschrijving,
                Tag = plaatsing,
                NodeFont = plaatsingNodeFont
            };

            VoegProfielPlaatsingProfielenToe(plaatsingNode, plaatsing);

            groepNode.Nodes.Add(plaatsingNode);

            return plaatsingNode;
        }

        /// <summary>
        /// Unlike VoegProfielPlaatsingToe, this adds the profile children straight under ouder,
        /// with no placement node and no orientation group.
        /// </summary>
        private void VoegProfielTochtPlaatsingToe(TreeNode ouder, DhKozijnProfielTochtPlaatsing plaatsing)
        {
            VoegProfielPlaatsingProfielenToe(ouder, plaatsing);
        }

        /// <summary>
        /// Adds one child per entry of ProfielSet.Profielen, in list order and tagged with the
        /// profile object itself; the click handler reports such a node together with its parent
        /// node's tag.
        /// </summary>
        private void VoegProfielPlaatsingProfielenToe(TreeNode plaatsingNode, DhKozijnProfielPlaatsing plaatsing)
        {
            Font profielNodeFont = new Font(treeView1.Font, FontStyle.Regular);

            for (int p = 0; p < plaatsing.ProfielSet.Profielen.Count; p++)
            {
                DhKozijnBasisObject profiel = plaatsing.ProfielSet.Profielen[p];
                TreeNode profielNode = new TreeNode()
                {
                    Text = profiel.KenmerkNaam,
                    Tag = profiel,
                    ToolTipText = profiel.KenmerkNaam,
                    NodeFont = profielNodeFont
                };
                plaatsingNode.Nodes.Add(profielNode);
            }
        }

        /// <summary>
        /// Builds the node for one filling and appends it last under ouder. The three type checks
        /// are separate tests, not an else chain; each builds its own subtree and recurses for
        /// nested fillings. Divided fillings get Profielen and Vullingen branches, and undivided
        /// ones get branches that depend on their type.
        /// </summary>
        private void VoegVullingToe(TreeNode ouder, DhKozijnVullingPlaatsing vulling)
        {
            Font vullingNodeFont = new Font(treeView1.Font, FontStyle.Regular);
            TreeNode vullingNode = new TreeNode(vulling.ToepassingOmschrijving)
            {
                Tag = vulling,
                ToolTipText = vulling.ToepassingOmschrijving,
                NodeFont = vullingNodeFont
            };

            DhKozijnVullingVastPlaatsing vv = vulling as DhKozijnVullingVastPlaatsing;
            if (vv is null == false)
            {
                if (vulling.IsVerdeeld)
                {
                    TreeNode profielenNode = new TreeNode("Profielen");

                    foreach (DhKozijnProfielPlaatsing plaatsing in vulling.GeefProfielen())
                    {
                        VoegProfielPlaatsingToe(profielenNode, plaatsing);
                    }

                    vullingNode.Nodes.Add(profielenNode);

                    TreeNode vullingenNode = new TreeNode("Vullingen");

                    foreach (DhKozijnVullingPlaatsing innerVulling in vulling.InnerVullingPlaatsingen)
                    {
                        VoegVullingToe(vullingenNode, innerVulling);
                    }

                    vullingNode.Nodes.Add(vullingenNode);
                }
                else
                {
                    TreeNode profielenNode = new TreeNode("Profielen")
                    {
                        Text = "Profielen",
                        Tag = vv.GlaslatPlaatsingen,
                        NodeFont = vullingNodeFont
                    };

                    // The loop runs once per glazing bead placement. For each index p it adds the
                    // profile-side and bead-side glazing placements at the same index when those
                    // lists are long enough, then the bead placement itself. Example: 4 beads and
                    // 2 profile-side placements give 2 profile-side nodes and 4 bead nodes.
                    for (int p = 0; p < vv.GlaslatPlaatsingen.Count; p++)
                    {
                        GeefNode(profielenNode, vv.GlaslatPlaatsingen[p].ToepassingRichting);

                        DhKozijnVullingVastPlaatsing vt = vulling as DhKozijnVullingVastPlaatsing;
                        if (p < vt.GlaszettingProfielzijdePlaatsingen.Count)
                        {
                            VoegProfielPlaatsingToe(profielenNode, vt.GlaszettingProfielzijdePlaatsingen[p]);
                        }
                        if (p < vt.GlaszettingGlaslatzijdePlaatsingen.Count)
                        {
                            VoegProfielPlaatsingToe(profielenNode, vt.GlaszettingGlaslatzijdePlaatsingen[p]);
                        }
                        VoegProfielPlaatsingToe(profielenNode, vv.GlaslatPlaatsingen[p]);
                    }

                    vullingNode.Nodes.Add(profielenNode);

                    // Vulling
                    TreeNode vullingItemNode = new TreeNode()
                    {
                        Text = ("Vulling"),
                        Tag = vv.InbouwElement,
                        NodeFont = vullingNodeFont
                    };

                    // Falls back to the text "inbouwelement" when no InbouwElement is set; both
                    // nodes are then tagged with null, so clicking them raises no event.
                    TreeNode innerVullingItemNode = new TreeNode()
                    {
                        Text = (vv.InbouwElement is null == false ?vv.InbouwElement.Naam : "inbouwelement"),
                        Tag = vv.InbouwElement,
                        NodeFont = vullingNodeFont
                    };
                    vullingItemNode.Nodes.Add(innerVullingItemNode);
                    vullingNode.Nodes.Add(vullingItemNode);

                    // Ventilatieroosters
                    if (vv.HeeftVentilatierooster)
                    {
                        // The branch is tagged with the whole grille list, so one click selects
                        // every grille.
                        TreeNode ventilatieroostersNode = new TreeNode("Ventilatierooster");
                        ventilatieroostersNode.Tag = vv.Ventilatieroosters;
                        foreach (DhKozijnVentilatieroosterPlaatsing rooster in vv.Ventilatieroosters)
                        {
                            VoegVentilatieroosterToe(ventilatieroostersNode, rooster);
                        }
                        vullingNode.Nodes.Add(ventilatieroostersNode);
                    }
                }
            }

            DhKozijnVullingDraaiPlaatsing draai = vulling as DhKozijnVullingDraaiPlaatsing;
            if(draai is null == false)
            {
                if(vulling.IsVerdeeld)
                {
                    TreeNode profielenNode = new TreeNode("Profielen");
                    
                    // In the divided case only the stolp profile is listed under Profielen, and
                    // only when one is present.
                    if(draai is null == false && draai.Stolpprofiel is null == false)
                    {
                        VoegProfielPlaatsingToe(profielenNode, draai.Stolpprofiel);
                    }

                    vullingNode.Nodes.Add(profielenNode);

                    TreeNode vullingenNode = new TreeNode("Vullingen");

                    foreach (DhKozijnVullingPlaatsing innerVulling in vulling.InnerVullingPlaatsingen)
                    {
                        VoegVullingToe(vullingenNode, innerVulling);
                    }

                    vullingNode.Nodes.Add(vullingenNode);
                }
                else
                {         
                    {
                        // Draaiprofielen
                        if (((DhKozijnVullingDraaiPlaatsing)vulling).Vleugelprofielen.Count > 0)
                        {
                            // Wing profiles get a branch only when there are any. The branch is
                            // tagged with the list so the click handler can select them all when
                            // it is a List<DhKozijnProfielPlaatsing>.
                            TreeNode ventilatieroostersNode = new TreeNode("Profielen");
                            ventilatieroostersNode.Tag =  ((DhKozijnVullingDraaiPlaatsing)vulling).Vleugelprofielen;
                            foreach (DhKozijnProfielPlaatsing profiel in ((DhKozijnVullingDraaiPlaatsing)vulling).Vleugelprofielen)
                            {
                                VoegProfielPlaatsingToe(ventilatieroostersNode, profiel);
                            }
                            vullingNode.Nodes.Add(ventilatieroostersNode);
                        }

                    }
                    {
                        // Vullingen
                        TreeNode vullingenNode = new TreeNode("Vullingen");
                        // An undivided turning filling has a single inner filling, built
                        // recursively.
                        VoegVullingToe(vullingenNode, vulling.InnerVullingPlaatsing);
                        vullingNode.Nodes.Add(vullingenNode);
                    }
                }  
            }

            DhKozijnVullingRekkendeRechthoekPlaatsing rrr = vulling as DhKozijnVullingRekkendeRechthoekPlaatsing;
            if (rrr is null == false)
            {
                if (vulling.IsVerdeeld)
                {
                    TreeNode profielenNode = new TreeNode("Profielen");

                    if (rrr is null == false && rrr.Stolpprofiel is null == false)
                    {
                        VoegProfielPlaatsingToe(profielenNode, rrr.Stolpprofiel);
                    }

                    vullingNode.Nodes.Add(profielenNode);

                    TreeNode vullingenNode = new TreeNode("Vullingen");

                    foreach (DhKozijnVullingPlaatsing innerVulling in vulling.InnerVullingPlaatsingen)
                    {
                        VoegVullingToe(vullingenNode, innerVulling);
                    }

                    vullingNode.Nodes.Add(vullingenNode);
                }
                else
                {
                    // An undivided stretching rectangle gets three view nodes tagged with the
                    // filling itself. The click handler recognises them by these exact texts. The
                    // rectangle's name is appended to the filling node's own text, so that text
                    // never matches them.
                    string naam = (rrr.Vulling as DhKozijnVullingRekkendeRechthoek).RekkendeRechthoek.RechthoekNaam;
                    vullingNode.Nodes.Add(new TreeNode() { Text = "Aanzicht", Tag = vulling });
                    vullingNode.Nodes.Add(new TreeNode() { Text = "Plattegrond", Tag = vulling });
                    vullingNode.Nodes.Add(new TreeNode() { Text = "Doorsnede", Tag = vulling });
                    vullingNode.Text += " " + naam;
                }
            }

            ouder.Nodes.Add(vullingNode);
        }

        /// <summary>
        /// Looks up the first cached state with the same text and depth; returns false when there
        /// is no such entry.
        /// </summary>
        private bool WasNodeExpanded(TreeNode nieuweNode)
        {
            NodeStateKey res = mCache.Find(c =>
             c.Tekst == nieuweNode.Text &&
             c.Level == nieuweNode.Level
             );

            return (res != null && res.IsExpanded);
        }

        private void treeView1_AfterSelect(object sender, TreeViewEventArgs e)
        {
        }

        /// <summary>
        /// Selected nodes get an orange fill over the rectangle from NodeBounds, with black text
        /// inside the node's bounds widened by 8 pixels. All other nodes use default drawing.
        /// </summary>
        private void treeView1_DrawNode(object sender, DrawTreeNodeEventArgs e)
        {
            if (((e.State & TreeNodeStates.Selected) != 0))
            {
                Rectangle b = new Rectangle(e.Node.Bounds.Location, new Size(e.Node.Bounds.Width + 8, e.Node.Bounds.Height));
                e.Graphics.FillRectangle(System.Drawing.Brushes.Orange, NodeBounds(e.Node));
                // Draw the background and node text for a selected node.
                e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                e.Graphics.DrawString(e.Node.Text, treeView1.Font, Brushes.Black, (RectangleF)b);
            }
            else
            {
                e.DrawDefault = true;
            }
        }

        /// <summary>
        /// Turns a click into one SelectieVeranderd event based on the node's Tag. The checks run
        /// in order and the first match returns: orientation group, profile list, grille list,
        /// single placement, profile set, then profile object. Any other tag raises nothing.
        /// </summary>
        private void treeView1_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Node is null == false &&
                e.Node.Tag is null == false &&
                SelectieVeranderd is null == false)
            {

                if (e.Node.Tag is DhKozijnOrientatieEnum)
                {
                    // Each child of a group node is a placement node, so the event carries every
                    // placement in that orientation group.
                    List<DhKozijnPlaatsing> plaatsingen = new List<DhKozijnPlaatsing>();
                    foreach (TreeNode child in e.Node.Nodes)
                    {
                        plaatsingen.Add(child.Tag as DhKozijnPlaatsing);
                    }

                    SelectieVeranderd.Invoke(this, new DhKozijnOpbouwSelectieEventArgs(plaatsingen));
                    return;
                }

                List<DhKozijnProfielPlaatsing> profielen = e.Node.Tag as List<DhKozijnProfielPlaatsing>;
                if (profielen is null == false)
                {
                    SelectieVeranderd.Invoke(this, new DhKozijnOpbouwSelectieEventArgs(profielen.Cast<DhKozijnPlaatsing>().ToList()));
                    return;
                }

                List<DhKozijnVentilatieroosterPlaatsing> ventilatieroosters = e.Node.Tag as List<DhKozijnVentilatieroosterPlaatsing>;
                if (ventilatieroosters is null == false)
                {
                    SelectieVeranderd.Invoke(this, new DhKozijnOpbouwSelectieEventArgs(ventilatieroosters.Cast<DhKozijnPlaatsing>().ToList()));
                    return;
                }

                DhKozijnPlaatsing plaatsing = e.Node.Tag as DhKozijnPlaatsing;
                if (plaatsing is null == false)
                {
                    if (e.Node.Tag is DhKozijnVullingRekkendeRechthoekPlaatsing)
                    {
                        if(e.Node.Text == "Aanzicht" || e.Node.Text == "Plattegrond" || e.Node.Text == "Doorsnede")
                        {
                            // The two flags encode the view: Aanzicht gives true, true;
                            // Plattegrond gives false, true; Doorsnede gives false, false.
                            List<object> richtingArgs = new List<object>();
                            richtingArgs.Add(e.Node.Text == "Aanzicht" ? true : false);
                            richtingArgs.Add(e.Node.Text == "Doorsnede" ? false : true);

                            SelectieVeranderd.Invoke(this, new DhKozijnOpbouwSelectieEventArgs(e.Node.Tag as DhKozijnVullingPlaatsing, richtingArgs));
                            return;
                        }
                    }
                    SelectieVeranderd.Invoke(this, new DhKozijnOpbouwSelectieEventArgs(plaatsing));
                    return;
                }

                DhKozijnProfielSet profielSet = e.Node.Tag as DhKozijnProfielSet;
                if (profielSet is null == false)
                {
                    // The parent node's tag supplies the placement the profile set belongs to; it
                    // is null when the parent is not a profile placement.
                    SelectieVeranderd.Invoke(this, new DhKozijnOpbouwSelectieEventArgs(profielSet, e.Node.Parent.Tag as DhKozijnProfielPlaatsing));
                    return;
                }

                DhKozijnBasisObject profiel = e.Node.Tag as DhKozijnBasisObject;
                if(profiel is null == false)
                {
                    // The parent node's tag supplies the placement the profile belongs to; it is
                    // null when the parent is not a placement.
                    SelectieVeranderd.Invoke(this, new DhKozijnOpbouwSelectieEventArgs(profiel, e.Node.Parent.Tag as DhKozijnPlaatsing));
                    return;
                }
            }
        }

        /// <summary>
        /// Lazily yields root and every descendant that satisfies predicate, depth-first with
        /// siblings in reverse order; no node is visited until the result is enumerated.
        /// </summary>
        private IEnumerable<TreeNode> TreeSearch(TreeNode root, Func<TreeNode, bool> predicate)
        {
            Stack<TreeNode> nodes = new Stack<TreeNode>();

            nodes.Push(root);

            while (nodes.Count > 0)
            {
                TreeNode current = nodes.Pop();

                if (predicate(current))
                {
                    yield return current;
                }

                foreach (TreeNode child in current.Nodes)
                {
                    nodes.Push(child);
                }
            }
        }
             

        /// <summary>
        /// Ctrl+Shift+H opens an info form for the selected node. A filling tag shows the filling
        /// info, a profile placement shows its profile set, and a bare profile set tag is shown
        /// directly; other tags do nothing.
        /// </summary>
        private void treeView1_KeyUp(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.H && e.Shift && e.Control)
            {
                TreeNode nd = treeView1.SelectedNode;
                if (nd is null == false)
                {
                    DhKozijnVullingPlaatsing vulling = nd.Tag as DhKozijnVullingPlaatsing;
                    if (vulling is null == false)
                    {
                        FormVullingInfo f = new FormVullingInfo();
                        f.ToonInfo(this.ParentForm, vulling);
                    }
                    else
                    {
                        DhKozijnProfielPlaatsing pp = nd.Tag as DhKozijnProfielPlaatsing;
                        if(pp is null == false)
                        {
                            DhKozijnProfielSet ps = pp.ProfielSet;
                            FormProfielInfo f = new FormProfielInfo();
                            f.ToonProfielSet(this.ParentForm, ps);
                        }
                        else
                        {
                            DhKozijnProfielSet ps = nd.Tag as DhKozijnProfielSet; 
                            if (ps is null == false)
                            {
                                DhKozijnProfielSet profielSet = ps as DhKozijnProfielSet;
                                FormProfielInfo f = new FormProfielInfo();
                                f.ToonProfielSet(this.ParentForm, profielSet);
                            }
                        }
                    }
                }
            }
        }

        private void treeView1_DoubleClick(object sender, EventArgs e)
        {
            // Copies the selected node's text to the clipboard.
            Clipboard.SetText((sender as TreeView).SelectedNode.Text);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// HideSelection set to false keeps the selected node highlighted after the tree loses
        /// focus; the control's tree event handlers are attached here.
        /// </summary>
        private void InitializeComponent()
        {
            this.treeView1 = new TreeView();
            this.SuspendLayout();
            // 
            // treeView1
            // 
            this.treeView1.BorderStyle = BorderStyle.None;
            this.treeView1.Dock = DockStyle.Fill;
            this.treeView1.FullRowSelect = true;
            this.treeView1.HideSelection = false;
            this.treeView1.Indent = 12;
            this.treeView1.Location = new Point(0, 0);
            this.treeView1.Margin = new Padding(2);
            this.treeView1.Name = "treeView1";
            this.treeView1.Size = new Size(150, 150);
            this.treeView1.TabIndex = 0;
            this.treeView1.DrawNode += new DrawTreeNodeEventHandler(this.treeView1_DrawNode);
            this.treeView1.AfterSelect += new TreeViewEventHandler(this.treeView1_AfterSelect);
            this.treeView1.NodeMouseClick += new TreeNodeMouseClickEventHandler(this.treeView1_NodeMouseClick);
            this.treeView1.KeyUp += new KeyEventHandler(this.treeView1_KeyUp);
            // 
            // KozijnOpbouwControl
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.Controls.Add(this.treeView1);
            this.Name = "KozijnOpbouwControl";
            this.ResumeLayout(false);
        }
    }
}
