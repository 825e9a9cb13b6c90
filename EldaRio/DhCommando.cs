/*
 * Describes application commands shown as menu items and toolbar buttons, and decides per subject
 * how each command behaves. A DhCommando holds display data such as text, icon, shortcut and
 * parent names, plus a DhOnderwerpCommandos list that pairs each subject with its own click and
 * update handlers. Click, enabled, checked and text queries are routed to the entry for the
 * current subject. DhCommandos is a list of commands with unique, non-empty Ids, looked up by
 * position or Id, and its OnUpdate passes on to every command.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using LorsaLin;

namespace EldaRio {
	///////////////////////////////////////////////////////////////////////////
	// public class DhCommando
	///////////////////////////////////////////////////////////////////////////	

	public class DhCommando {
		private string mId;
		private System.Drawing.Image mIcon;
		private string mTekst;
		private string mTooltipTekst;
		private string mStatusbarTekst;
		private Shortcut mShortcutKey;
		private bool mVereistSeparator;
		private CommandoStijl mStijl;
		private string mMenuParent;
		private string mToolbarParent;
		private ToolStripMenuItem mMenuCommand;
		private ToolStripItem mToolbarCommand;
		private DhOnderwerpCommandos mOnderwerpCommandos;

		public DhCommando() {
			mId = "";
			mIcon = null;
			mTekst = "";
			mTooltipTekst = "";
			mStatusbarTekst = "";
			mVereistSeparator = false;
			mStijl = CommandoStijl.Normaal;
			mMenuParent = "";
			mToolbarParent = "";
			mShortcutKey = Shortcut.None;
			mMenuCommand = null;
			mToolbarCommand = null;
			mOnderwerpCommandos = new DhOnderwerpCommandos();
		}
		
		/// <summary>
		/// The Id can be set only while it is still empty; once it holds a value, any further
		/// assignment throws, which keeps Id lookups in DhCommandos stable.
		/// </summary>
		public string Id {
			get { return mId;}
			set {
				if(mId != "")
					throw new LorsaLin.DhException("Commando mag niet van Id veranderen");
				mId = value;
			}
		}
		
		public System.Drawing.Image Icon {
			get { return mIcon;}
			set { mIcon = value;}
		}
		
		public string Tekst {
			get { return mTekst;}
			set { mTekst = value;}
		}
		
		public string TooltipTekst {
			get { return mTooltipTekst;}
			set { mTooltipTekst = value;}
		}
		
		public string StatusbarTekst {
			get { return mStatusbarTekst;}
			set { mStatusbarTekst = value;}
		}
		
		public Shortcut ShortcutKey {
			get { return mShortcutKey;}
			set { mShortcutKey = value;}
		}
		
		public bool VereistSeparator {
			get { return mVereistSeparator;}
			set { mVereistSeparator = value;}
		}
		
		public string ParentMenu {
			get { return mMenuParent;}
			set { mMenuParent = value;}
		}
		
		public string ParentToolbar {
			get { return mToolbarParent;}
			set { mToolbarParent = value;}
		}
		
		public CommandoStijl Stijl {
			get { return mStijl;}
			set { mStijl = value;}
		}
		
		internal ToolStripMenuItem MenuCommand {
			get { return mMenuCommand;}
			set { mMenuCommand = value;}
		}
		
		internal ToolStripItem ButtonCommand {
			get { return mToolbarCommand;}
			set { mToolbarCommand = value;}
		}
		
		public DhOnderwerpCommandos Onderwerpen {
			get { return mOnderwerpCommandos;}
		}
		
		public void OnUpdate() {
			mOnderwerpCommandos.OnUpdate(this);
		}

		/// <summary>
		/// With no current subject the click is ignored; otherwise it goes to that subject's entry,
		/// which runs its click handler.
		/// </summary>
		public void OnClick(object HuidigOnderwerp) {
			if(HuidigOnderwerp == null)
				return;
			Onderwerpen[HuidigOnderwerp].OnClick(this);
		}

		/// <summary>
		/// Registers one subject for this command and subscribes whichever handlers were passed;
		/// either one may be left out.
		/// </summary>
		public void Add(object Onderwerp, DhClickHandler ClickHandler = null, DhUpdateHandler UpdateHandler = null) {
			DhOnderwerpCommando oc = new DhOnderwerpCommando(Onderwerp);
			if(ClickHandler != null) {
				oc.ClickHandler += ClickHandler;
			}
			if(UpdateHandler != null) {
				oc.UpdateHandler += UpdateHandler;
			}
			Onderwerpen.Add(oc);
		}
		
		/// <summary>
		/// A focused subject known to this command wins. Otherwise, among subjects whose menu or
		/// toolbar item is visible, a single non-form subject is returned. If there are several or
		/// none, the last visible DhWinForm is returned, or null if there is none. For example,
		/// visible [formA, gridB] gives gridB, while visible [formA, gridB, gridC] gives formA.
		/// </summary>
		public object BepaalHuidigOnderwerp(EldaRioOnderwerp FocusOnderwerp) {
			int Index = -1;
			if(FocusOnderwerp != null) {
				Index = Onderwerpen.IndexOf(FocusOnderwerp);
			}
			if(Index >= 0) {
				return Onderwerpen[Index].Onderwerp;
			}
			object GevondenObj = null;
			object GevondenHuidigObj = null;
			int index = 0;
			// The loop visits every subject, since a form registered after a second non-form
			// subject can still be the answer.
			for(int i = 0; i < Onderwerpen.Count; i++) {
				if(Onderwerpen[i].ToolbarVisible || Onderwerpen[i].MenuVisible) {
					if(Onderwerpen[i].Onderwerp is DhWinForm) {
						GevondenHuidigObj = Onderwerpen[i].Onderwerp;
					} else {
						index++;
						GevondenObj = Onderwerpen[i].Onderwerp;
					}
				}
			}
			if(index == 1) return GevondenObj;
			if(GevondenHuidigObj != null) return GevondenHuidigObj;
			return null;
		}

		/// <summary>
		/// True as soon as any registered subject reports its menu item visible; the loop stops at
		/// the first one. IsToolbarVisible works the same way for toolbar items.
		/// </summary>
		public bool IsMenuVisible(object HuidigOnderwerp) {
			bool Visible = false;
			for(int Index = 0; Index < Onderwerpen.Count && !Visible; Index++) {
				Visible = Onderwerpen[Index].MenuVisible;
			}
			return Visible;
		}

		public bool IsToolbarVisible(object HuidigOnderwerp) {
			bool Visible = false;
			for(int Index = 0; Index < Onderwerpen.Count && !Visible; Index++) {
				Visible = Onderwerpen[Index].ToolbarVisible;
			}
			return Visible;
		}

		public bool IsEnabled(object HuidigOnderwerp) {
			if(HuidigOnderwerp == null)
				return false;
			return Onderwerpen[HuidigOnderwerp].Enabled;
		}
		
		public bool IsChecked(object HuidigOnderwerp) {
			if(HuidigOnderwerp == null)
				return false;
			return Onderwerpen[HuidigOnderwerp].Checked;
		} 

		/// <summary>
		/// A non-empty subject-specific text overrides the command's own text: with Tekst "Open"
		/// and an empty subject text, "Open" is returned.
		/// </summary>
		public string GeefTekst(object HuidigOnderwerp) {
			if(HuidigOnderwerp == null)
				return mTekst;
			string Res = Onderwerpen[HuidigOnderwerp].Tekst;
			if(Res != "")
				return Res;
			return mTekst;
		} 
	}
	
	///////////////////////////////////////////////////////////////////////////
	// public class DhCommandos
	///////////////////////////////////////////////////////////////////////////	

	public class DhCommandos {
		private ArrayList mList;

		public DhCommandos() {
			mList = new ArrayList();
		}

		public int Count {
			get {return mList.Count;}
		}
		
		public DhCommando this[int Index] {
			get { return mList[Index] as DhCommando;}
			set {mList[Index] = value;}
		}
		
		/// <summary>
		/// An unknown Id yields null on reading, but the setter indexes with -1 and throws.
		/// </summary>
		public DhCommando this[String Id] {
			get {
				int Index = IndexOf(Id);
				if(Index < 0)
					return null;
				else
					return mList[Index] as DhCommando;
			}
			set {mList[IndexOf(Id)] = value;}
		}

		/// <summary>
		/// Add and Insert both go through ControleerCommando, so the list never holds an empty or
		/// duplicate Id.
		/// </summary>
		public void Add(DhCommando Commando) {
			ControleerCommando(Commando);
			mList.Add(Commando);
		}

		public void Insert(int Index, DhCommando Commando) {
			ControleerCommando(Commando);
			mList.Insert(Index, Commando);
		}

		public void Remove(string Id) {
			int Index = IndexOf(Id);
			if(Index < 0)
				throw new LorsaLin.DhException("Te verwijderen commando bestaat niet");
			mList.RemoveAt(Index);
		}
		
		public int IndexOf(String Id) {
			for(int i = 0; i < mList.Count; i++) {
				if(Id == this[i].Id)
					return i;
			}
			return -1;
		}

		public void OnUpdate() {
			for(int i = 0; i < mList.Count; i++) {
				this[i].OnUpdate();
			}
		}

		private void ControleerCommando(DhCommando Commando) {
			if(Commando.Id == "")
				throw new LorsaLin.DhException("Commando Id mag niet leeg zijn");
			if(IndexOf(Commando.Id) >= 0)
				throw new LorsaLin.DhException("Commando bestaat al");
		}
	}
}
