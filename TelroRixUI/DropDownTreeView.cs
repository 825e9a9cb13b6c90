/*
 * A borderless pop-up form that lists a tree of nodes whose Tag values are the selectable items.
 * Setting SelectedItem searches the tree and highlights the matching node. Clicking a leaf stores
 * its Tag, raises SelectedIndexChanged with it and closes the form. Escape closes the form without
 * raising the event.
 */
using System.Collections.Generic;
using System.Windows.Forms;

namespace TelroRixUI
{
  public class DropDownTreeViewSelectieEventArgs
  {
    private object mItem;

    public object Item
    {
      get { return mItem; }
    }

    public DropDownTreeViewSelectieEventArgs(object item)
    {
      this.mItem = item;
    }
  }

  public partial class DropDownTreeView : Form
  {
    public delegate void SelectedIndexChangedDelegate(object sender, DropDownTreeViewSelectieEventArgs e);

    public event SelectedIndexChangedDelegate SelectedIndexChanged;

    private object mSelectedItem;

    public object SelectedItem
    {
      get { return mSelectedItem; }
      set
      {
        mSelectedItem = value;
        this.ToonSelectie(treeView1.Nodes);
      }

    }

    /// <summary>
    /// Searches depth-first, checking a parent before its children. The match uses object reference
    /// identity, and the search stops at the first hit, so later nodes with the same Tag are never
    /// chosen. A true result makes every outer call return at once.
    /// </summary>
    private bool ToonSelectie(TreeNodeCollection kinderen)
    {
      foreach (TreeNode node in kinderen)
      {
        if (node.Tag == mSelectedItem)
        {
          treeView1.SelectedNode = node;
          node.EnsureVisible();
          return true;
        }
        else
        {
          if (ToonSelectie(node.Nodes))
          {
            return true;
          }
        }
      }
      return false;
    }


    public DropDownTreeView(List<TreeNode> nodes, System.Drawing.Size afmeting)
    {
      InitializeComponent();
      treeView1.Nodes.AddRange(nodes.ToArray());
      this.Width = afmeting.Width;
      this.Height = afmeting.Height;
    }


    private void treeView1_KeyUp(object sender, KeyEventArgs e)
    {
      if (e.KeyCode == Keys.Escape)
      {
        this.Close();
      }
    }

    private void treeView1_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
    {
      // Clicks on nodes that have children are ignored, so only leaves count as a selection. The
      // wait cursor covers the time the event handlers take.
      if (e.Node.Nodes.Count == 0)
      {
        mSelectedItem = e.Node.Tag;
        this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
        if (this.SelectedIndexChanged != null)
        {
          this.SelectedIndexChanged(this, new DropDownTreeViewSelectieEventArgs(e.Node.Tag));
        }
        this.Cursor = System.Windows.Forms.Cursors.Default;
        this.Close();
      }
    }
  }
}
