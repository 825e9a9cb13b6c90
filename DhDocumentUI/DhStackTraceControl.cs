/*
 * Fills a tree view with one top-level node per completed trace. Traces arrive through the static
 * DhStackTrace.TraceCompleet event, which the control subscribes to on creation and leaves on
 * disposal.
 */
using System;
using System.Windows.Forms;
using LorsaLin;

namespace DhDocumentUI
{
  /// <summary>
  /// Stacktrace viewer: shows each completed trace of DhStackTrace as a tree of its calls.
  /// </summary>
  public class DhStackTraceControl : EldaRio.DhWinControl
  {
    private TreeView mBoom = new TreeView();

    public DhStackTraceControl()
    {
      mBoom.Dock = DockStyle.Fill;
      Controls.Add(mBoom);
      DhStackTrace.TraceCompleet += TraceCompleet;
    }

    public TreeView Boom
    {
      get { return mBoom; }
    }

    private void TraceCompleet(DhStackTraceNode Trace, EventArgs e)
    {
      // The event can arrive on another thread; BeginInvoke hands the node to the UI thread
      // without blocking the sender.
      if (InvokeRequired)
        BeginInvoke(new Action(() => mBoom.Nodes.Add(MaakNode(Trace))));
      else
        mBoom.Nodes.Add(MaakNode(Trace));
    }

    /// <summary>
    /// Recursive: each node keeps its trace in Tag and gets a child per entry of Invoer.
    /// </summary>
    private static TreeNode MaakNode(DhStackTraceNode Trace)
    {
      TreeNode Node = new TreeNode(Trace.Display());
      Node.Tag = Trace;
      foreach (DhStackTraceNode Invoer in Trace.Invoer)
        Node.Nodes.Add(MaakNode(Invoer));
      return Node;
    }

    protected override void Dispose(bool disposing)
    {
      // A static event holds a reference to this control, so without unsubscribing the control
      // would never be collected.
      DhStackTrace.TraceCompleet -= TraceCompleet;
      base.Dispose(disposing);
    }
  }
}
