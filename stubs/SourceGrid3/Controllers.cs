// Stand-in for SourceGrid 3 (SourceGrid3.Cells.Controllers): the cell event interface, its empty base,
// the controller list of a cell or grid, the tooltip controller and the controller that raises events.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace SourceGrid3.Cells.Controllers
{
    public interface IController
    {
        void OnMouseDown(CellContext sender, MouseEventArgs e);
        void OnMouseUp(CellContext sender, MouseEventArgs e);
        void OnMouseMove(CellContext sender, MouseEventArgs e);
        void OnMouseEnter(CellContext sender, EventArgs e);
        void OnMouseLeave(CellContext sender, EventArgs e);
        void OnClick(CellContext sender, EventArgs e);
        void OnDoubleClick(CellContext sender, EventArgs e);
        void OnKeyDown(CellContext sender, KeyEventArgs e);
        void OnKeyUp(CellContext sender, KeyEventArgs e);
        void OnKeyPress(CellContext sender, KeyPressEventArgs e);
        void OnFocusEntered(CellContext sender, EventArgs e);
        void OnFocusLeft(CellContext sender, EventArgs e);
        void OnEditStarting(CellContext sender, CancelEventArgs e);
        void OnEditStarted(CellContext sender, EventArgs e);
        void OnEditEnded(CellContext sender, EventArgs e);
        void OnValueChanged(CellContext sender, EventArgs e);
    }

    public class ControllerBase : IController
    {
        public virtual void OnMouseDown(CellContext sender, MouseEventArgs e) { }
        public virtual void OnMouseUp(CellContext sender, MouseEventArgs e) { }
        public virtual void OnMouseMove(CellContext sender, MouseEventArgs e) { }
        public virtual void OnMouseEnter(CellContext sender, EventArgs e) { }
        public virtual void OnMouseLeave(CellContext sender, EventArgs e) { }
        public virtual void OnClick(CellContext sender, EventArgs e) { }
        public virtual void OnDoubleClick(CellContext sender, EventArgs e) { }
        public virtual void OnKeyDown(CellContext sender, KeyEventArgs e) { }
        public virtual void OnKeyUp(CellContext sender, KeyEventArgs e) { }
        public virtual void OnKeyPress(CellContext sender, KeyPressEventArgs e) { }
        public virtual void OnFocusEntered(CellContext sender, EventArgs e) { }
        public virtual void OnFocusLeft(CellContext sender, EventArgs e) { }
        public virtual void OnEditStarting(CellContext sender, CancelEventArgs e) { }
        public virtual void OnEditStarted(CellContext sender, EventArgs e) { }
        public virtual void OnEditEnded(CellContext sender, EventArgs e) { }
        public virtual void OnValueChanged(CellContext sender, EventArgs e) { }
    }

    /// <summary>The controllers of a cell or grid, in the order added; each event goes to all of them.</summary>
    public class ControllerContainer : IController
    {
        private readonly List<IController> mLijst = new List<IController>();

        public void AddController(IController Controller) { if (!mLijst.Contains(Controller)) mLijst.Add(Controller); }
        public void RemoveController(IController Controller) { mLijst.Remove(Controller); }
        public IController FindController(Type Type) { return mLijst.Find(Type.IsInstanceOfType); }
        public IController[] ToArray() { return mLijst.ToArray(); }

        private void Elk(Action<IController> Actie) { foreach (IController K in mLijst.ToArray()) Actie(K); }

        public void OnMouseDown(CellContext sender, MouseEventArgs e) { Elk(k => k.OnMouseDown(sender, e)); }
        public void OnMouseUp(CellContext sender, MouseEventArgs e) { Elk(k => k.OnMouseUp(sender, e)); }
        public void OnMouseMove(CellContext sender, MouseEventArgs e) { Elk(k => k.OnMouseMove(sender, e)); }
        public void OnMouseEnter(CellContext sender, EventArgs e) { Elk(k => k.OnMouseEnter(sender, e)); }
        public void OnMouseLeave(CellContext sender, EventArgs e) { Elk(k => k.OnMouseLeave(sender, e)); }
        public void OnClick(CellContext sender, EventArgs e) { Elk(k => k.OnClick(sender, e)); }
        public void OnDoubleClick(CellContext sender, EventArgs e) { Elk(k => k.OnDoubleClick(sender, e)); }
        public void OnKeyDown(CellContext sender, KeyEventArgs e) { Elk(k => k.OnKeyDown(sender, e)); }
        public void OnKeyUp(CellContext sender, KeyEventArgs e) { Elk(k => k.OnKeyUp(sender, e)); }
        public void OnKeyPress(CellContext sender, KeyPressEventArgs e) { Elk(k => k.OnKeyPress(sender, e)); }
        public void OnFocusEntered(CellContext sender, EventArgs e) { Elk(k => k.OnFocusEntered(sender, e)); }
        public void OnFocusLeft(CellContext sender, EventArgs e) { Elk(k => k.OnFocusLeft(sender, e)); }
        public void OnEditStarting(CellContext sender, CancelEventArgs e) { Elk(k => k.OnEditStarting(sender, e)); }
        public void OnEditStarted(CellContext sender, EventArgs e) { Elk(k => k.OnEditStarted(sender, e)); }
        public void OnEditEnded(CellContext sender, EventArgs e) { Elk(k => k.OnEditEnded(sender, e)); }
        public void OnValueChanged(CellContext sender, EventArgs e) { Elk(k => k.OnValueChanged(sender, e)); }
    }

    /// <summary>Shows the cell's ToolTipText as the grid's tooltip while the mouse is over the cell.</summary>
    public class ToolTipText : ControllerBase
    {
        public override void OnMouseEnter(CellContext sender, EventArgs e) { ApplyToolTipText(sender, e); }
        public override void OnMouseLeave(CellContext sender, EventArgs e) { sender.Grid.ToolTipText = ""; }

        protected virtual void ApplyToolTipText(CellContext sender, EventArgs e)
        {
            sender.Grid.ToolTipText = sender.Cell.ToolTipText;
        }
    }

    /// <summary>Raises the cell events as plain events; the sender is the CellContext.</summary>
    public class CustomEvents : ControllerBase
    {
        public event MouseEventHandler MouseDown;
        public event MouseEventHandler MouseUp;
        public event EventHandler DoubleClick;
        public event KeyEventHandler KeyDown;
        public event EventHandler FocusEntered;
        public event EventHandler EditStarted;
        public event EventHandler EditEnded;
        public event EventHandler ValueChanged;

        public override void OnMouseDown(CellContext sender, MouseEventArgs e) { if (MouseDown != null) MouseDown(sender, e); }
        public override void OnMouseUp(CellContext sender, MouseEventArgs e) { if (MouseUp != null) MouseUp(sender, e); }
        public override void OnDoubleClick(CellContext sender, EventArgs e) { if (DoubleClick != null) DoubleClick(sender, e); }
        public override void OnKeyDown(CellContext sender, KeyEventArgs e) { if (KeyDown != null) KeyDown(sender, e); }
        public override void OnFocusEntered(CellContext sender, EventArgs e) { if (FocusEntered != null) FocusEntered(sender, e); }
        public override void OnEditStarted(CellContext sender, EventArgs e) { if (EditStarted != null) EditStarted(sender, e); }
        public override void OnEditEnded(CellContext sender, EventArgs e) { if (EditEnded != null) EditEnded(sender, e); }
        public override void OnValueChanged(CellContext sender, EventArgs e) { if (ValueChanged != null) ValueChanged(sender, e); }
    }
}
