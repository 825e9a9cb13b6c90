// Stand-in for Crownwood DotNetMagic's TreeControl (Crownwood.DotNetMagic.Controls): a WinForms TreeView
// with the members the program calls; the group colours are kept but not drawn.
using System.Drawing;
using System.Windows.Forms;

namespace Crownwood.DotNetMagic.Controls
{
    public enum GroupBorderStyle { None, FlatBorder }
    public enum GradientDirection { None, LeftToRight, TopToBottom }
    public enum ViewControllers { Default, Group }
    public enum SelectMode { None, Single, Multiple }

    public class Node : TreeNode
    {
        public Node(string Text) : base(Text) { }
    }

    public class NodeEventArgs : System.EventArgs
    {
        public NodeEventArgs(Node Node) { this.Node = Node; }
        public Node Node { get; }
    }

    public delegate void NodeEventHandler(TreeControl tc, NodeEventArgs e);

    public class TreeControl : TreeView
    {
        public Node FocusNode { get; set; }
        public bool GroupArrows { get; set; }
        public Color GroupBackColor { get; set; }
        public GroupBorderStyle GroupBorderStyle { get; set; }
        public Font GroupFont { get; set; }
        public GradientDirection GroupGradientAngle { get; set; }
        public bool GroupGradientBack { get; set; }
        public Color GroupHotBackColor { get; set; }
        public Color GroupSelectedBackColor { get; set; }
        public Color GroupSelectedNoFocusBackColor { get; set; }
        public Color HotBackColor { get; set; }
        public Color HotForeColor { get; set; }
        public Color SelectedBackColor { get; set; }
        public Color SelectedNoFocusBackColor { get; set; }
        /// <summary>
        /// SelectMode is only stored in this stub, and the underlying TreeView selects a single
        /// node, so Multiple has no effect, unlike DotNetMagic's TreeControl.
        /// </summary>
        public SelectMode SelectMode { get; set; }
        public ViewControllers ViewControllers { get; set; }

        public new event NodeEventHandler AfterSelect;

        protected override void OnAfterSelect(TreeViewEventArgs e)
        {
            base.OnAfterSelect(e);
            AfterSelect?.Invoke(this, new NodeEventArgs(e.Node as Node));
        }
    }
}
