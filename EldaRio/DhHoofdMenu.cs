using System;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;

using LorsaLin;
using Crownwood.DotNetMagic.Docking;
using Crownwood.DotNetMagic.Controls;

namespace EldaRio
{
	/// <summary>
	/// Toplevel klasse voor HoofdMenu (menu, toolbar +  eronder hangende aktiecommando,
	/// oftewel alles onder de Window menu bar en boven de form.
	/// </summary>
	public class DhHoofdMenu
	{
		/// <summary>
		/// De eigen opgebouwde structuur
		/// </summary>
		private DhCommandos mCommandos;
		/// <summary>
		/// Menu control
		/// </summary>
		private System.Windows.Forms.MenuStrip mMenuControl;
		/// <summary>
		/// Toolbar control
		/// </summary>
		private System.Windows.Forms.ToolStrip mToolControl;
		/// <summary>
		/// Status bar control
		/// </summary>
		private Crownwood.DotNetMagic.Controls.StatusPanel mStatusMenuPanel;
		/// <summary>
		/// Dialoogscherm: 'toplevel' hoofddialoog
		/// </summary>
		private EldaRio mDialoog;
		/// <summary>
		/// Dit hoofddialoog
		/// </summary>
		private DhWinForm mHoofdDialoog;
		/// <summary>
		/// >0 als de toolbar opgeschort is
		/// </summary>
		private int mToolbarDoof;

		/// <summary>
		/// Default constructor
		/// </summary>
		public DhHoofdMenu()
		{
			mCommandos = new DhCommandos();
			mStatusMenuPanel = null;
			mMenuControl = null;
			mToolControl = null;
			mDialoog = null;
			mHoofdDialoog = null;
			mToolbarDoof = 0;
		}

		/// <summary>
		/// Constructor die de menubar(s) en -toelbare(s) aanmaakt
		/// </summary>
		/// <param name="HoofdDialoog">
		/// Dit hoofddialoog
		/// </param>
		public DhHoofdMenu(DhWinForm HoofdDialoog)
		{
			// The menu is added before the toolbar, and both dock Top. This affects their vertical
			// order on the form.
			mCommandos = new DhCommandos();
			mStatusMenuPanel = null;

			mHoofdDialoog = HoofdDialoog;
			mDialoog = HoofdDialoog.Dialoog;

			mMenuControl = new MenuStrip();
			mMenuControl.Dock = DockStyle.Top;
			HoofdDialoog.Controls.Add(mMenuControl);

			mToolControl = new ToolStrip();
			mToolControl.Dock = DockStyle.Top;
			HoofdDialoog.Controls.Add(mToolControl);

			mToolbarDoof = 0;
		}

		/// <summary>
		/// Opvragbaar commandoscollectie
		/// </summary>
		public DhCommandos Commandos
		{
			get
			{
				return mCommandos;
			}
		}

		/// <summary>
		/// Toolbar control
		/// </summary>
		public ToolStrip ToolControl
		{
			get
			{
				return mToolControl;
			}
		}

		/// <summary>
		/// Menu control
		/// </summary>
		public MenuStrip MenuControl
		{
			get
			{
				return mMenuControl;
			}
		}

		/// <summary>
		/// Write acces tot de status bar control
		/// </summary>
		public StatusPanel StatusMenuPanel
		{
			set
			{
				mStatusMenuPanel = value;
			}
		}

		/// <summary>
		/// Vraag het juiste commando op doormiddel van indexering op Id.
		/// </summary>
		/// <param name="CommandoId">
		/// Id van het op te vragen commando
		/// </param>
		/// <returns>
		/// Het gevraagde commando
		/// </returns>
		public DhCommando this[string CommandoId]
		{
			get
			{
				return mCommandos[CommandoId];
			}
		}

		/// <summary>
		/// Voeg een commando toe aan het menu
		/// </summary>
		/// <param name="Commando">
		/// Het toe te voegen commando
		/// </param>
		public void Add(DhCommando Commando)
		{
			ToolStripMenuItem Command = new ToolStripMenuItem(Commando.Tekst);
			Commando.MenuCommand = Command;
			Command.ShortcutKeyDisplayString = DhStandaardCommandos.ShortcutToString(Commando.ShortcutKey);
			Command.ShortcutKeys = DhStandaardCommandos.ShortcutToKeys(Commando.ShortcutKey);
			Command.Image = Commando.Icon;
			Command.Tag = Commando;
			Command.DropDownOpening += new System.EventHandler(this.MenuPopupHandler);
			Command.Click += new System.EventHandler(this.Command_Click);
			Command.MouseEnter += new System.EventHandler(this.OnSelected);
			Command.MouseLeave += new System.EventHandler(this.OnDeselected);

			// A new top-level command goes just before the last existing one. With items A, Z,
			// adding B gives A, B, Z, so the first item added stays last.
			if (Commando.ParentMenu == "")
			{
				if (mCommandos.Count == 0)
				{
					// eerste & laatste top level menu item
					mCommandos.Add(Commando);
					mMenuControl.Items.Add(Command);
				}
				else
				{
					// Voorlaatste top level menu item
					mCommandos.Insert(mCommandos.Count - 1, Commando);
					mMenuControl.Items.Insert(mMenuControl.Items.Count - 1, Command);
				}
			}
			else
			{
				// Throws if the parent is not registered yet, so parents must be added before
				// their children. Children are also stored before the last entry in mCommandos.
				int index = mCommandos.IndexOf(Commando.ParentMenu);
				if (index < 0)
				{
					throw new DhException("Parent commando niet gevonden");
				}
				ToolStripItemCollection collection = mCommandos[index].MenuCommand.DropDownItems;
				mCommandos.Insert(mCommandos.Count - 1, Commando);
				if (Commando.VereistSeparator)
				{
					collection.Add(new ToolStripSeparator());
				}
				collection.Add(Command);
			}

			// A command without a toolbar parent gets a separator as its toolbar item. The
			// separator marks the start of a group and is used as the anchor for its children.
			if (Commando.ParentToolbar == "")
			{
				ToolStripSeparator ToolCommand = new ToolStripSeparator();
				if (mToolControl.Items.Count == 0)
				{
					// eerste element in toolbar
					mToolControl.Items.Add(ToolCommand);
				}
				else
				{
					// Voorlaatste top level menu item
					mToolControl.Items.Insert(mToolControl.Items.Count - 1, ToolCommand);
				}
				Commando.ButtonCommand = ToolCommand;
				ToolCommand.Tag = Commando;
			}
			else
			{
				int index = mCommandos.IndexOf(Commando.ParentToolbar);
				if (index < 0)
				{
					throw new DhException("Parent commando niet gevonden");
				}
				ToolStripItem Parent = mCommandos[index].ButtonCommand;
				int TbIndex = mToolControl.Items.IndexOf(Parent);
				if (TbIndex < 0)
				{
					throw new DhException("Parent toolbar niet gevonden");
				}
				// A button that gets its first child is turned into a separator at the same
				// position. The parent command then owns a group marker instead of a clickable
				// button.
				if (Parent is ToolStripButton)
				{
					Parent = new ToolStripSeparator();
					Parent.Tag = mCommandos[index];
					mCommandos[index].ButtonCommand = Parent;
					mToolControl.Items.RemoveAt(TbIndex);
					mToolControl.Items.Insert(TbIndex, Parent);
				}
				// The button is inserted at the parent's index, so it lands in front of the parent
				// separator. A required separator is put in front of the button.
				int pos = TbIndex;

				ToolStripButton ToolCommand = new ToolStripButton();
				ToolCommand.Image = Commando.Icon;
				if (Commando.Icon == null)
				{
					// Menu text is used with the tooltip
					ToolCommand.Text = Commando.Tekst;
				}
				else
				{
					// Icon will be used with the tooltip
					ToolCommand.Text = "";
				}
				// The tooltips are forced because with icons they are not handled as tooltip
				// but as menu texts
				ToolCommand.ToolTipText = Commando.TooltipTekst;
				ToolCommand.Tag = Commando;
				Commando.ButtonCommand = ToolCommand;
				ToolCommand.Click += new System.EventHandler(this.ToolbarButtonClick);
				ToolCommand.MouseEnter += new System.EventHandler(this.OnSelected);
				ToolCommand.MouseLeave += new System.EventHandler(this.OnDeselected);
				mToolControl.Items.Insert(pos, ToolCommand);
				if (Commando.VereistSeparator)
				{
					ToolStripSeparator ToolCommand2 = new ToolStripSeparator();
					mToolControl.Items.Insert(pos, ToolCommand2);
					pos++;
				}
			}
		}

		/// <summary>
		/// Voeg een toolbar-commando toe aan het menu, direct na het opgegeven voorgangerscommando.
		/// </summary>
		/// <param name="Commando">
		/// Het toe te voegen commando
		/// </param>
		/// <param name="VoorgangerId">
		/// De Id van het voorgangerscommando
		/// </param>
		public void InsertAfter(DhCommando Commando, string VoorgangerId)
		{
			// An unknown predecessor falls back to a plain Add at the default position.
			DhCommando voorganger = mCommandos[VoorgangerId];
			if (voorganger == null)
			{
				Add(Commando);
				return;
			}

			ToolStripMenuItem Command = new ToolStripMenuItem(Commando.Tekst);
			Commando.MenuCommand = Command;

			Command.ShortcutKeyDisplayString = DhStandaardCommandos.ShortcutToString(Commando.ShortcutKey);
			Command.ShortcutKeys = DhStandaardCommandos.ShortcutToKeys(Commando.ShortcutKey);
			Command.Image = Commando.Icon;
			Command.Tag = Commando;

			Command.DropDownOpening += new System.EventHandler(this.MenuPopupHandler);
			Command.Click += new System.EventHandler(this.Command_Click);
			Command.MouseEnter += new System.EventHandler(this.OnSelected);
			Command.MouseLeave += new System.EventHandler(this.OnDeselected);

			int index = mCommandos.IndexOf(VoorgangerId);
			mCommandos.Insert(index + 1, Commando);

			if (Commando.ParentMenu == "")
			{
				// For a top-level command, the new item goes right after the predecessor's menu
				// item.
				index = mMenuControl.Items.IndexOf(voorganger.MenuCommand);
				mMenuControl.Items.Insert(index + 1, Command);
			}
			else
			{
				index = mCommandos.IndexOf(Commando.ParentMenu);
				if (index < 0)
				{
					throw new DhException("Parent commando niet gevonden");
				}
				ToolStripItemCollection collection = mCommandos[index].MenuCommand.DropDownItems;
				index = collection.IndexOf(voorganger.MenuCommand);
				if (Commando.VereistSeparator)
				{
					index++;
					collection.Insert(index, new ToolStripSeparator());
				}
				index++;
				collection.Insert(index, Command);
			}

			if (Commando.ParentToolbar == "")
			{
				ToolStripSeparator ToolCommand = new ToolStripSeparator();
				index = mToolControl.Items.IndexOf(voorganger.ButtonCommand);
				mToolControl.Items.Insert(index++, ToolCommand);
				Commando.ButtonCommand = ToolCommand;
				ToolCommand.Tag = Commando;
			}
			else
			{
				index = mCommandos.IndexOf(Commando.ParentToolbar);
				if (index < 0)
				{
					throw new DhException("Parent commando niet gevonden");
				}
				ToolStripItem Parent = mCommandos[index].ButtonCommand;
				int TbIndex = mToolControl.Items.IndexOf(Parent);
				if (TbIndex < 0)
				{
					throw new DhException("Parent toolbar niet gevonden");
				}
				if (Parent is ToolStripButton)
				{
					Parent = new ToolStripSeparator();
					Parent.Tag = mCommandos[index];
					mCommandos[index].ButtonCommand = Parent;
					mToolControl.Items.RemoveAt(TbIndex);
					mToolControl.Items.Insert(TbIndex, Parent);
				}
				int pos = TbIndex;
				index = mToolControl.Items.IndexOf(voorganger.ButtonCommand);
				if (index >= 0)
				{
					pos = index + 1;
				}

				ToolStripButton ToolCommand = new ToolStripButton();
				ToolCommand.Image = Commando.Icon;
				if (Commando.Icon == null)
				{
					// Menu text is used with the tooltip
					ToolCommand.Text = Commando.Tekst;
				}
				else
				{
					// Icon will be used with the tooltip
					ToolCommand.Text = "";
				}
				// The tooltips are forced because with icons they are not handled as tooltip
				// but as menu texts
				ToolCommand.ToolTipText = Commando.TooltipTekst;
				ToolCommand.Tag = Commando;
				Commando.ButtonCommand = ToolCommand;
				ToolCommand.Click += new System.EventHandler(this.ToolbarButtonClick);
				ToolCommand.MouseEnter += new System.EventHandler(this.OnSelected);
				ToolCommand.MouseLeave += new System.EventHandler(this.OnDeselected);
				mToolControl.Items.Insert(pos, ToolCommand);
				if (Commando.VereistSeparator)
				{
					ToolStripSeparator ToolCommand2 = new ToolStripSeparator();
					mToolControl.Items.Insert(pos, ToolCommand2);
					pos++;
				}
			}
		}

		/// <summary>
		/// Verwijder een commando uit het menu
		/// </summary>
		/// <param name="Id">
		/// De Id van het te verwijderen commando
		/// </param>
		public void Remove(string Id)
		{
			// Throws for an unknown Id. Only the command's own menu item and toolbar item are
			// taken out. Separators added for it stay in place.
			DhCommando Commando = mCommandos[Id];
			if (Commando == null)
			{
				throw new DhException("Te verwijderen commando bestaat niet");
			}

			if (Commando.ParentMenu == "")
			{
				mMenuControl.Items.Remove(Commando.MenuCommand);
			}
			else
			{
				int index = mCommandos.IndexOf(Commando.ParentMenu);
				if (index < 0)
				{
					throw new DhException("Parent commando niet gevonden");
				}
				mCommandos[index].MenuCommand.DropDownItems.Remove(Commando.MenuCommand);
			}
			Commando.MenuCommand = null;

			mToolControl.Items.Remove(Commando.ButtonCommand);
			Commando.ButtonCommand = null;

			mCommandos.Remove(Id);
		}

		/// <summary>
		/// Maakt alle views die op de opgegeven win control zijn gebaseerd en
		/// registreert deze bij het Beeld-menu.
		/// </summary>
		/// <param name="WinCtrl">
		/// De win control die alle te aan het Beeld-onderwerpcommando te koppelen views bevat.
		/// </param>
		/// <param name="Onderwerp">
		/// Onderwerp waarbinnen dit gebeurt; dit bepaalt onder welk menu het commando komt.
		/// </param>
		public void MaakBeeldCommando(IDhControl WinCtrl, EldaRioOnderwerp Onderwerp)
		{
			// The command goes under the subject's own menu when one with Id "Onderwerp" plus the
			// subject's ToString exists. Otherwise it goes under "Beeld".
			string onderwerpId = "Onderwerp" + Onderwerp.ToString();
			if (mCommandos.IndexOf(onderwerpId) < 0)
			{
				onderwerpId = "Beeld";
			}
			DhCommando Cmd = DhStandaardCommandos.MaakBeeldCommando(WinCtrl, onderwerpId);
			Add(Cmd);
			Cmd.Add(mHoofdDialoog, new DhClickHandler(this.BeeldClickHandler), new DhUpdateHandler(this.BeeldUpdateHandler));
			// View commands are handled by the main dialog itself. The toggle lives in the menu
			// only and is never shown on the toolbar.
			Cmd.Onderwerpen[mHoofdDialoog].ToolbarVisible = false;
			Cmd.Onderwerpen[mHoofdDialoog].Tag = WinCtrl;
		}	

		/// <summary>
		/// Maakt een onderwerpcommando voor het opgegeven onderwerp en
		/// registreert dit bij het menu.
		/// </summary>
		/// <param name="Onderwerp">
		/// Het onderwerp waarvoor het commando wordt gemaakt.
		/// </param>
		/// <param name="Naam">
		/// Dit is de naam voor het commando,
		/// zie bij DhStandaardCommandos.MaakOnderwerpCommando
		/// </param>
		/// <param name="VereistSeparator">
		/// True als er een separator voor het commando moet komen.
		/// </param>
		public void RegistreerBeeldCommando(EldaRioOnderwerp Onderwerp, string Naam, bool VereistSeparator)
		{
			DhCommando Cmd = DhStandaardCommandos.MaakOnderwerpCommando(Onderwerp, Naam);
			Cmd.VereistSeparator = VereistSeparator;
			Add(Cmd);
			// No click or update handler is given, so this entry only serves as a menu item with
			// its toolbar button hidden.
			Cmd.Add(Onderwerp, null, null);
			Cmd.Onderwerpen[Onderwerp].ToolbarVisible = false;
		}	
		
		/// <summary>
		/// Werk menu en toolbar bij, tenzij de toolbar opgeschort is.
		/// </summary>
		public void UpdateToolbar()
		{
			if (mToolbarDoof == 0)
			{
				ToolbarUpdate(this, null);
			}
		}

		/// <summary>
		/// Schort de toolbar update op.
		/// </summary>
		public void SuspendToolbar()
		{
			if (mToolbarDoof == 0)
			{
				// Doof nog 0 dus kan nu gesuspend worden.
				mMenuControl.SuspendLayout();
				mToolControl.SuspendLayout();
			}
			mToolbarDoof++;
		}

		/// <summary>
		/// Verlaat de toolbar situatie.
		/// </summary>
		public void ResumeToolbar()
		{
			// Throws when calls are unbalanced, so every ResumeToolbar must match an earlier
			// SuspendToolbar.
			if (mToolbarDoof == 0)
			{
				throw new DhException("Aantal Resumes van Toolbar is groter dan het aantal Suspends");
			}
			mToolbarDoof--;
			if (mToolbarDoof == 0)
			{
				mMenuControl.ResumeLayout();
				mToolControl.ResumeLayout();
			}
		}

		/// <summary>
		/// Click handler
		/// </summary>
		private void Command_Click(object sender, System.EventArgs Args)
		{
			DhCommando Commando = (sender as ToolStripMenuItem).Tag as DhCommando;
			object Onderwerp = BepaalHuidigOnderwerp(Commando);
			Commando.OnClick(Onderwerp);
		}

		/// <summary>
		/// Behandel het openen en updaten van menu's
		/// </summary>
		private void MenuPopupHandler(object sender, System.EventArgs e)
		{
			// Runs each time a submenu opens, so item state is computed freshly against the
			// subject that has focus at that moment.
			ToolStripMenuItem menu = sender as ToolStripMenuItem;
			//Update alle DhCommandos van de onderliggende MenuItem.
			for (int i = 0; i < menu.DropDownItems.Count; i++)
			{
				ToolStripMenuItem cmd = menu.DropDownItems[i] as ToolStripMenuItem;
				if (cmd != null)
				{
					DhCommando dhcmd = cmd.Tag as DhCommando;
					if (dhcmd != null)
					{
						dhcmd.OnUpdate();
						UpdateMenuItem(dhcmd, cmd);
					}
				}
			}

			//Verberg alle aanliggende separators
			bool sepFlag = true;
			int sepIndex = -1;
			for (int i = 0; i < menu.DropDownItems.Count; i++)
			{
				ToolStripItem item = menu.DropDownItems[i];
				if (item is ToolStripSeparator)
				{
					item.Visible = ! sepFlag;
					if (! sepFlag)
					{
						sepIndex = i;
					}
					sepFlag = true;
				}
				else
				{
					DhCommando dhcmd = item.Tag as DhCommando;
					object Onderwerp = BepaalHuidigOnderwerp(dhcmd);
					if (dhcmd.IsMenuVisible(Onderwerp))
					{
						sepFlag = false;
					}
				}
			}
			// Een extra separator onderaan kan worden verborgen
			if (sepFlag && sepIndex >= 0)
			{
				menu.DropDownItems[sepIndex].Visible = false;
			}
		}

		/// <summary>
		/// Bijwerken van 1 van de (DhCommando-gekoppelde) commandomenu-items
		/// </summary>
		/// <param name="Commando">
		/// Het aan Command gekoppelde DhCommando
		/// </param>
		/// <param name="Command">
		/// Het bij te werken menu-item
		/// </param>
		private void UpdateMenuItem(DhCommando Commando, ToolStripMenuItem Command)
		{
			// Update of het commando zichtbaar moet worden
			object Onderwerp = BepaalHuidigOnderwerp(Commando);
			Command.Visible = Commando.IsMenuVisible(Onderwerp);
			Command.Enabled = Commando.IsEnabled(Onderwerp);

			Command.ShortcutKeyDisplayString = DhStandaardCommandos.ShortcutToString(Commando.ShortcutKey);
			// A disabled item gets no shortcut keys, so its key combination cannot fire it while
			// it is disabled. The display string is kept.
			if (Command.Enabled)
			{
				Command.ShortcutKeys = DhStandaardCommandos.ShortcutToKeys(Commando.ShortcutKey);
			}
			else
			{
				Command.ShortcutKeys = Keys.None;
			}
			Command.Image = Commando.Icon;
			Command.Text = Commando.GeefTekst(Onderwerp);
			Command.Checked = Commando.IsChecked(Onderwerp);
		}

		/// <summary>
		/// Hanteer het bericht via de status bar dat een commando geselecteerd is.
		/// </summary>
		private void OnSelected(object sender, System.EventArgs e)
		{
			DhCommando Commando = (sender as ToolStripItem).Tag as DhCommando;
			if (Commando != null && mStatusMenuPanel != null)
			{
				mStatusMenuPanel.Text = Commando.StatusbarTekst;
			}
		}

		/// <summary>
		/// Hanteer het bericht via de status bar dat een commando niet langer geselecteerd is.
		/// </summary>
		private void OnDeselected(object sender, System.EventArgs e)
		{
			if (mStatusMenuPanel != null)
			{
				mStatusMenuPanel.Text = "";
			}
		}

		/// <summary>
		/// Behandel het klikken van een knop op de toolbar
		/// </summary>
		private void ToolbarButtonClick(object sender, System.EventArgs Args)
		{
			DhCommando Commando = (sender as ToolStripButton).Tag as DhCommando;
			object Onderwerp = BepaalHuidigOnderwerp(Commando);
			Commando.OnClick(Onderwerp);
		}

		/// <summary>
		/// Behandel het bijwerken van alle menu- en toolbaritems
		/// </summary>
		private void ToolbarUpdate(object sender, System.EventArgs Args)
		{
			mToolControl.SuspendLayout();

			mCommandos.OnUpdate();

			// Only top-level items are fully updated here. Deeper items are updated only when they
			// carry a shortcut, so shortcuts follow the current state without the menu being
			// opened.
			for (int i = 0; i < mMenuControl.Items.Count; i++)
			{
				ToolStripMenuItem cmd = mMenuControl.Items[i] as ToolStripMenuItem;
				if (cmd != null)
				{
					DhCommando dhcmd = cmd.Tag as DhCommando;
					if (dhcmd != null)
					{
						UpdateMenuItem(dhcmd, cmd);
					}
					UpdateForShortcuts(cmd);
				}
			}

			for (int i = 0; i < mCommandos.Count; i++)
			{
				ToolbarButtonUpdate(mCommandos[i]);
			}

			// Same separator collapsing as in the menus, but only visible buttons count as
			// content.
			bool sepFlag = true;
			int sepIndex = -1;
			for (int i = 0; i < mToolControl.Items.Count; i++)
			{
				if (mToolControl.Items[i] is ToolStripButton)
				{
					if ((mToolControl.Items[i] as ToolStripButton).Visible)
					{
						sepFlag = false;
					}
				}
				else if (mToolControl.Items[i] is ToolStripSeparator)
				{
					ToolStripSeparator ts = (mToolControl.Items[i] as ToolStripSeparator);
					ts.Visible = !sepFlag;
					if (ts.Visible)
					{
						sepIndex = i;
					}
					sepFlag = true;
				}
			}
			// Een extra separator aan het eind kan worden verborgen
			if (sepFlag && sepIndex >= 0)
			{
				mToolControl.Items[sepIndex].Visible = false;
			}

			mToolControl.ResumeLayout();
		}

		/// <summary>
		/// Update evt sneltoetsen. Dit kan vrij recursief gebeuren.
		/// </summary>
		private void UpdateForShortcuts(ToolStripMenuItem MenuItem)
		{
			for (int i = 0; i < MenuItem.DropDownItems.Count; i++)
			{
				ToolStripMenuItem cmd = MenuItem.DropDownItems[i] as ToolStripMenuItem;
				if (cmd != null)
				{
					DhCommando dhcmd = cmd.Tag as DhCommando;
					// A ShortcutKey of 0 means no shortcut, and such items wait until their menu
					// opens. The walk still goes down every submenu.
					if (dhcmd != null && dhcmd.ShortcutKey != 0)
					{
						UpdateMenuItem(dhcmd, cmd);
					}
					UpdateForShortcuts(cmd);
				}
			}
		}

		/// <summary>
		/// Update de toolbarknoppen
		/// </summary>
		/// <param name="Commando">
		/// Het DhCommando object waarvan de gemapte knop moet worden geupdate
		/// </param>
		private void ToolbarButtonUpdate(DhCommando Commando)
		{
			ToolStripButton Knop = Commando.ButtonCommand as ToolStripButton;
			if (Knop != null)
			{
				// Update of het commando zichtbaar moet worden
				object Onderwerp = BepaalHuidigOnderwerp(Commando);
				Knop.Visible = Commando.IsToolbarVisible(Onderwerp);
				Knop.Enabled = Commando.IsEnabled(Onderwerp);
				// When there is no icon, the button shows text. With an icon the text stays empty
				// and the tooltip describes the command.
				if (Commando.Icon == null)
				{
					Knop.Text = Commando.GeefTekst(Onderwerp);
				}
				Knop.Checked = Commando.IsChecked(Onderwerp);
			}
		}

		/// <summary>
		/// Bepaal het onderwerp dat (mogelijk LOKAAL) samenhangt met het opgegeven commando.
		/// </summary>
		/// <param name="Commando">
		/// Specifieke commando waarvoor het onderwerp bepaald moet worden
		/// </param>
		/// <returns>
		/// Het bepaalde onderwerp
		/// </returns>
		private object BepaalHuidigOnderwerp(DhCommando Commando)
		{
			// The subject comes from the control that has focus, or is null when none does. The
			// command decides from that which subject actually applies.
			EldaRioOnderwerp HuidigOnderwerp = null;
			DhWinControl Ctrl = mDialoog.HeeftFocus();
			if (Ctrl != null)
			{
				HuidigOnderwerp = Ctrl.Onderwerp;
			}
			return Commando.BepaalHuidigOnderwerp(HuidigOnderwerp);
		}

		/// <summary>
		/// Standard click handler voor beeld klikken
		/// </summary>
		/// <param name="Commando">
		/// Het aangeklikte commando
		/// </param>
		private void BeeldClickHandler(DhCommando Commando)
		{
			// Bepaal de juiste Content & pas zn visibility aan
			DhControlStub Stub = Commando.Onderwerpen[mHoofdDialoog].Tag as DhControlStub;
			if (mDialoog.ControlVisible(Stub.Naam))
			{
				// Hiding the view is cancelled when MaakOpname returns false. Showing never asks.
				if (!mDialoog.MaakOpname()) return;// Indien niet gesloten voor save: niks doen

				mDialoog.HideControl(Stub.Naam);
			}
			else
			{
				mDialoog.ShowControl(Stub.Naam);
			}
		}

		/// <summary>
		/// Standard update handler voor beeld commando('s)
		/// </summary>
		/// <param name="Commando">
		/// Het bij te werken commando
		/// </param>
		private void BeeldUpdateHandler(DhCommando Commando)
		{
			// The check mark shows whether the view named by the stub is currently visible.
			DhControlStub Stub = Commando.Onderwerpen[mHoofdDialoog].Tag as DhControlStub;
			Commando.Onderwerpen[mHoofdDialoog].Checked = mDialoog.ControlVisible(Stub.Naam);
		}
	}
}
