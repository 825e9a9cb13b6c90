/*
 * Builds and shows a popup context menu from a list of commands, each tied to one subject and
 * optional click and update handlers. Add registers commands, and the parent of each command must
 * already have been added. Show refreshes command state, creates the ToolStrip items on first use,
 * and on every call copies text, visibility, shortcut, icon, enabled and checked state from the
 * command's first subject. Handle then pops the menu up at a point. While the mouse is over an
 * item, its status text is written to the status panel, if one is set.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using LorsaLin;

namespace EldaRio
{
public class DhContextMenu
{
public DhContextMenu()
{
mCommandos = new DhCommandos();

mStatusMenuPanel = null;
mPopUpMenu = new ContextMenuStrip();
}

public DhCommandos Commandos
{
get
{return mCommandos;}
}

public Crownwood.DotNetMagic.Controls.StatusPanel StatusMenuPanel
{
set
{mStatusMenuPanel = value;}
}

/// <summary>
/// Throws if a non-empty Parent name is not yet in the list, so parents have to be added before
/// their children. The subject and its handlers are wrapped and attached to the command before the
/// command itself is stored.
/// </summary>
public void Add(DhCommando Commando, Object Onderwerp, string Parent, DhClickHandler ClickHandler, DhUpdateHandler UpdateHandler)
{
if (Parent != "" && mCommandos.IndexOf(Parent) < 0)
  throw new DhException("Parent menu niet gevonden in context menu");
Commando.ParentMenu = Parent;

DhOnderwerpCommando OnderwerpCommando = new DhOnderwerpCommando(Onderwerp);

if (ClickHandler != null)
  OnderwerpCommando.ClickHandler += ClickHandler;
if (UpdateHandler != null)
  OnderwerpCommando.UpdateHandler += UpdateHandler;

Commando.Onderwerpen.Add(OnderwerpCommando);

mCommandos.Add(Commando);
}

public void Show()
{
// Slot 0 tracks the top-level menu and slot i+1 tracks the dropdown of command i. A true value
// means no visible item has been placed since the start or since the last separator.
bool[] vMenuLeeg = new bool[mCommandos.Count + 1];

vMenuLeeg[0] = true;

mCommandos.OnUpdate();

for (int vi = 0; vi < mCommandos.Count; vi++)
  {
  vMenuLeeg[vi + 1] = true;

  // A command without a parent keeps -1, which the increment below turns into slot 0. A parent
  // found at index p becomes slot p+1.
  int vParent = -1;
  ToolStripItemCollection vMenuCollection = mPopUpMenu.Items;
  if (mCommandos[vi].ParentMenu != "")
  {
  vParent = mCommandos.IndexOf(mCommandos[vi].ParentMenu);
  if (vParent < 0)
    throw new DhException("Parent commando niet gevonden");
  vMenuCollection = mCommandos[vParent].MenuCommand.DropDownItems;
  }
  vParent++;

  ToolStripMenuItem vMenu = mCommandos[vi].MenuCommand;
  // Items, their event handlers and their separators are only created the first time a command is
  // shown. Later calls reuse the item and only refresh its properties.
  if (vMenu == null)
    {
    // A separator is added only when its group already holds a visible item. For example,
    // top-level A (visible) followed by B (needs a separator) gives A, separator, B. The flag is
    // then reset, so two separators never follow each other.
    if (mCommandos[vi].VereistSeparator && !vMenuLeeg[vParent])
      {
      ToolStripSeparator Separator = new ToolStripSeparator();
      vMenuCollection.Add(Separator);
      vMenuLeeg[vParent] = true;
      }

    vMenu = new ToolStripMenuItem();
    mCommandos[vi].MenuCommand = vMenu;
    vMenuCollection.Add(vMenu);

    vMenu.Click += new EventHandler(Command_Click);
    vMenu.MouseEnter += new System.EventHandler(OnSelected);
    vMenu.MouseLeave += new System.EventHandler(OnDeselected);

    vMenu.Tag = mCommandos[vi];
    }

  vMenu.Text = mCommandos[vi].GeefTekst(mCommandos[vi].Onderwerpen[0].Onderwerp);
  vMenu.Visible = mCommandos[vi].Onderwerpen[0].MenuVisible;
  vMenu.ShortcutKeyDisplayString = DhStandaardCommandos.ShortcutToString(mCommandos[vi].ShortcutKey);
  vMenu.ShortcutKeys = DhStandaardCommandos.ShortcutToKeys(mCommandos[vi].ShortcutKey);
  vMenu.Image = mCommandos[vi].Icon;
  vMenu.Enabled = mCommandos[vi].Onderwerpen[0].Enabled;
  vMenu.Checked = mCommandos[vi].Onderwerpen[0].Checked;

  if (mCommandos[vi].Onderwerpen[0].MenuVisible)
    vMenuLeeg[vParent] = false;
  }

// If the last group of the top-level menu stayed empty, the last item in the collection is hidden.
// The loop below does the same for each submenu.
if (vMenuLeeg[0] && mPopUpMenu.Items.Count > 0)
  mPopUpMenu.Items[mPopUpMenu.Items.Count - 1].Visible = false;

for (int vi = 0; vi < mCommandos.Count; vi++)
  {
  if (mCommandos[vi].MenuCommand != null)
    {
    ToolStripItemCollection vMenuCollection = mCommandos[vi].MenuCommand.DropDownItems;
    if (vMenuLeeg[vi + 1] && vMenuCollection.Count > 0)
      vMenuCollection[vMenuCollection.Count - 1].Visible = false;
    }
  }
}

public void Handle(Point Plaats)
{
mPopUpMenu.Show(Plaats);
}

void Command_Click(Object sender, EventArgs Args)
{
  // The Tag was set to the owning command when the item was created. The click always goes to the
  // command's first subject.
  DhCommando vCommando = (sender as ToolStripMenuItem).Tag as DhCommando;
  vCommando.Onderwerpen[0].OnClick(vCommando);
}

void OnSelected(Object sender, EventArgs e)
{
  DhCommando vCommando = (sender as ToolStripItem).Tag as DhCommando;
  if (vCommando != null && mStatusMenuPanel != null)
    mStatusMenuPanel.Text = vCommando.StatusbarTekst;
}

void OnDeselected(Object sender, EventArgs e)
{
  if (mStatusMenuPanel != null)
    mStatusMenuPanel.Text = "";
}

DhCommandos mCommandos;
ContextMenuStrip mPopUpMenu;
Crownwood.DotNetMagic.Controls.StatusPanel mStatusMenuPanel;
}
}
