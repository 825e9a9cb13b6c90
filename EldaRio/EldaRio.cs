/*
 * Hosts a set of named views inside a main form, using a DotNetMagic docking manager to dock,
 * float, show and hide them, and keeps a shared context of current objects by name that the views
 * display. Each registered view sits in the control collection either as a lightweight stub or as
 * a live window control, and showing, hiding and docking-manager events swap one for the other
 * under the same name. Changes are recorded by snapshotting the affected context objects and
 * sending a recording action through OnAktie, which goes to the Aktie event or to the controls
 * themselves. Attach must run first, because it creates the status bar, the docking manager and
 * the layout that most other members use.
 */
namespace EldaRio
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using LorsaLin;
    using Crownwood.DotNetMagic.Common;
    using Crownwood.DotNetMagic.Controls;
    using Crownwood.DotNetMagic.Docking;
    using System.Windows.Forms;

    /// <summary>
    /// Apart from the context and action members, the members depend on the main form, menu or
    /// docking manager, which exist only after Attach.
    /// </summary>
    public class EldaRio
    //--------------------
    {
        DockingManager mDockingManager;
        /// <summary>
        /// Holds one entry per registered name, which is either a DhControlStub or a live
        /// DhWinControl depending on whether the view is currently created.
        /// </summary>
        DhControls mControls;
        DhWinForm mHoofdDialoog;
        DhHoofdMenu mHoofdMenu;
        StatusBarControl mStatusBar;
        DhAktieBeheer mAktieBeheer;
        /// <summary>
        /// Current object per object name; views read it to display, and recordings copy from it to
        /// build before and after snapshots.
        /// </summary>
        DhContext mContext;
        /// <summary>
        /// While false, OnAktie reports success without dispatching, so redisplaying views does not
        /// fire actions back into the dialog.
        /// </summary>
        bool mAktieToegestaan;
        /// <summary>
        /// Set for the duration of a recording so MaakGlobaleOpname, reached again through window
        /// activation, does not start a nested one.
        /// </summary>
        bool mGlobaleOpnameBezig;
        EldaRioLayout mLayout;
        /// <summary>
        /// Top-level control (main form or floating form) that was last activated or deactivated,
        /// used by Activate to notice a switch between windows.
        /// </summary>
        Control mLaatstAktief;

        /// <summary>
        /// Event <c>Aktie</c> voor het geval dat een actie in behandeling genomen mag worden
        /// </summary>
        public event AktieEventHandler Aktie = null;

        /// <summary>
        /// Constructor <c>EldaRio</c> van een dialoog
        /// </summary>
        public EldaRio()
        //------------------------
        {
            // Left null until Attach; Attach relies on this null to detect a second call.
            mDockingManager = null;
            mControls = new DhControls();
            mHoofdDialoog = null;
            mHoofdMenu = null;
            mStatusBar = null;
            mAktieBeheer = new DhAktieBeheer();
            mContext = new DhContext();
            // Actions are allowed by default; only the redisplay paths switch this off briefly.
            mAktieToegestaan = true;
            mGlobaleOpnameBezig = false;
            mLayout = null;
            mLaatstAktief = null;
        }

        /// <summary>
        /// Property <c>AktieBeheer</c> van het aktie beheer object
        /// </summary>
        public DhAktieBeheer AktieBeheer
        //-------------------
        {
            get { return mAktieBeheer; }
            set { mAktieBeheer = value; }
        }
        /// <summary>
        /// Property <c>Controls</c> van de controls die op de dialoog staan
        /// </summary>
        public DhControls Controls
        //----------------
        {
            get { return mControls; }
        }
        /// <summary>
        /// Property <c>Context</c> van de context die in de dialoog beschikbaar is
        /// </summary>
        public DhContext Context
        //---------------
        {
            get { return mContext; }
        }
        /// <summary>
        /// Property <c>HoofdDialoog</c> van het hoofddialoog
        /// </summary>
        public DhWinForm HoofdDialoog
        //--------------------
        {
            get { return mHoofdDialoog; }
        }
        /// <summary>
        /// Property <c>Layout</c> van de layout van de dialoog
        /// </summary>
        public EldaRioLayout Layout
        {
            get { return mLayout; }
        }
        /// <summary>
        /// Property <c>StatusBar</c> van de status bar van de dialoog
        /// </summary>
        public StatusBarControl StatusBar
        //-------------------
        {
            get { return mStatusBar; }
        }
        /// <summary>
        /// Property <c>StatusMenuPanel</c> van het menu panel van de status bar
        /// </summary>
        public StatusPanel StatusMenuPanel
        //------------------------
        {
            get
            {
                // Before Attach there is no status bar, so there is no panel either.
                if (mStatusBar == null) return null;
                // MaakStatusBar adds exactly one panel, so index 0 is that spring panel.
                return mStatusBar.StatusPanels[0];
            }
        }
        /// <summary>
        /// Property <c>HoofdMenu</c> van het hoofd menu van de dialoog
        /// </summary>
        public DhHoofdMenu HoofdMenu
        //-----------------
        {
            get { return mHoofdMenu; }
        }

        /// <summary>
        /// Methode <c>Attach</c>
        /// </summary>
        public void Attach(DhWinForm hoofddialoog, DhHoofdMenu HoofdMenu)
        //--------------------------------------------------------------
        {
            // Attach can succeed only once per instance; a second call throws instead of creating
            // a second docking manager.
            if (mDockingManager != null) throw (new Exception("Docking manager is al geïnitialiseerd"));
            mHoofdDialoog = hoofddialoog;
            mHoofdMenu = HoofdMenu;
            // The status bar is added to the form before the docking manager exists, so it can be
            // passed as the outer control next.
            MaakStatusBar();
            InitDockingManager();
            // With the status bar as outer control, docked zones are laid out inside it and it
            // stays along the bottom edge of the form.
            mDockingManager.OuterControl = mStatusBar;
            mLayout = new EldaRioLayout(mDockingManager, this);
        }
        /// <summary>
        /// Methode <c>AddControl</c>
        /// </summary>
        public void AddControl(string KlasseNaam, string Naam, string Titel, EldaRioOnderwerp Onderwerp, object Tag = null)
        //----------------------------------------------------------------------------------------
        {
            DhControlStub ctrlstub;

            // The stub is built first because the duplicate check below looks it up in the
            // collection.
            ctrlstub = new DhControlStub();
            ctrlstub.KlasseNaam = KlasseNaam;
            ctrlstub.Naam = Naam;
            ctrlstub.Titel = Titel;
            ctrlstub.Dialoog = this;
            ctrlstub.Onderwerp = Onderwerp;
            ctrlstub.Tag = Tag;

            if (mControls.IndexOf(ctrlstub) >= 0) throw new DhException("Control bestaat al");
            // Checked after the duplicate test, so a duplicate name reports "Control bestaat al"
            // even when the subject is null.
            if (Onderwerp == null) throw new DhException("Onderwerp moet bestaan");
            mControls.Add(ctrlstub);
            // The menu gets a view command only after the stub is registered, so the command
            // always refers to a known name.
            mHoofdMenu.MaakBeeldCommando(ctrlstub, Onderwerp);
        }
        /// <summary>
        /// Methode <c>RemoveControl</c>
        /// </summary>
        public void RemoveControl(string Naam)
        //---------------------------------
        {
            int index;
            Content c;

            index = mControls.IndexOf(Naam);
            if (index < 0) throw new Exception("Control bestaat niet");
            c = ZoekContent(Naam);
            // The docking content goes first so the docking manager no longer holds the window
            // when the entry is removed.
            if (c != null) mDockingManager.Contents.Remove(c);
            // The back reference to this dialog is cleared before the entry leaves the collection.
            mControls[index].Dialoog = null;
            mControls.RemoveAt(index); // dan volgt dispose !!!
        }

        /// <summary>
        /// Methode <c>RemoveControls</c>
        /// </summary>
        public void RemoveControls()
        //------------------------
        {
            // Clears every registered view, then builds a fresh docking manager on the same form,
            // which also re-registers the hidden and shown handlers and puts the menu and toolbar
            // back in front.
            mControls.Clear();
            mDockingManager.Contents.Clear();
            InitDockingManager();
            mDockingManager.OuterControl = mStatusBar;
            // The layout keeps the window bounds it tracked so far and moves to the new manager.
            mLayout.KoppelDockingManager(mDockingManager);
        }

        /// <summary>
        /// Methode <c>GetControl</c>
        /// </summary>
        public IDhControl GetControl(string Naam) { return mControls[Naam]; }

        /// <summary>
        /// Methode <c>ControlExist</c>
        /// </summary>
        public bool ControlExist(string Naam) { return (mControls.IndexOf(Naam) >= 0); }

        /// <summary>
        /// Methode <c>ToonTitel</c>
        /// </summary>
        public void ToonTitel(string Naam, string Titel)
        //--------------------------------------------
        {
            // Only a view that currently has docking content gets a new title; for a stub nothing
            // happens.
            Content c = ZoekContent(Naam);
            if (c != null)
            { c.FullTitle = Titel; }
        }
        /// <summary>
        /// Methode <c>ZetFocus</c>
        /// </summary>
        public void ZetFocus(string Naam)
        //-----------------------------
        {
            // Does nothing when the view has no docking content.
            Content c = ZoekContent(Naam);
            if (c != null)
            {
                c.Control.Focus();
            }
        }
        /// <summary>
        /// Methode <c>CreateControl</c>
        /// </summary>
        public DhWinControl CreateControl(DhControlStub Stub)
        //-------------------------------------------------
        {
            DhWinControl WinCtrl;
            int Index;
            Zone zon;
            int cnt;

            // The stub creates the live window; the Validating hook makes every validation of that
            // window record its changes.
            WinCtrl = Stub.MaakControl();
            WinCtrl.Validating += new CancelEventHandler(this.OnValidating);
            Content cont = new Content(mDockingManager, WinCtrl, WinCtrl.Titel);
            cont.FullTitle = WinCtrl.Titel;
            // UniqueName is set to the view name because ZoekContent finds contents by UniqueName.
            cont.UniqueName = WinCtrl.Naam;
            mDockingManager.Contents.Add(cont);
            zon = GeefZone();
            cnt = zon.Windows.Count;
            // Passing the current window count as position appends the new content after the
            // windows already in that zone.
            mDockingManager.AddContentToZone(cont, zon, cnt);
            Index = mControls.IndexOf(Stub.Naam);
            // The slot still holds the stub when this returns; ShowControl puts the live control
            // into it afterwards.
            mControls[Index] = Stub;
            return WinCtrl;
        }
        /// <summary>
        /// Methode <c>ShowControl</c>. Toon het control met naam <c>Naam</c>
        /// </summary>
        public void ShowControl(string Naam)
        //--------------------------------
        {
            int Index;
            IDhControl DhCtrl;
            Content cont;

            // Toolbar updates are held back while the view is created and filled, and refreshed
            // once at the end.
            mHoofdMenu.SuspendToolbar();
            Index = mControls.IndexOf(Naam);
            if (Index < 0) throw new Exception("Control bestaat niet");
            DhCtrl = mControls[Index];
            // The view is unblocked before it is shown.
            DhCtrl.Deblokkeer(this);
            cont = ZoekContent(Naam);

            if (DhCtrl is DhWinControl)
            {
                // A live control without docking content means the collection and the docking
                // manager disagree, so this throws instead of showing nothing.
                if (cont == null) throw new Exception("Control administratie deugt niet");
                mDockingManager.ShowContent(cont);
            }
            else if (DhCtrl is DhControlStub)
            {
                DhWinControl WinCtrl = null;

                // No content means the view was never created or was removed by HideControl, so it
                // is built from the stub.
                if (cont == null)
                {
                    DhControlStub ctrlstub = DhCtrl as DhControlStub;
                    WinCtrl = CreateControl(ctrlstub);
                    mControls[Index] = WinCtrl;
                }
                else
                {
                    // Content still exists after the docking manager hid the view; the existing
                    // window is reused and shown again.
                    WinCtrl = cont.Control as DhWinControl;
                    mControls[Index] = WinCtrl;
                    mDockingManager.ShowContent(cont);
                }
                // With several input names the view is filled once per name; for example
                // "Klant;;Order" calls Toon("Klant") and Toon("Order"), skipping the empty part. A
                // string that starts with ';' has IndexOf 0 and takes the plain Toon() path.
                if (WinCtrl.NaamObjectIn.IndexOf(";") > 0)
                {
                    string splits;
                    string[] tmparr;
                    splits = @";";
                    tmparr = WinCtrl.NaamObjectIn.Split(splits.ToCharArray());
                    for (int i = 0; i < tmparr.Length; i++)
                    {
                        if (tmparr[i] != "") WinCtrl.Toon(tmparr[i]);
                    }
                }
                else
                {
                    WinCtrl.Toon();
                }
                // The context is told to select what the newly shown view displays.
                mContext.ForceerSelectie(WinCtrl);
            }
            mHoofdMenu.ResumeToolbar();
            mHoofdMenu.UpdateToolbar();
        }
        /// <summary>
        /// Methode <c>ShowAllControls</c>. Toon alle controls
        /// </summary>
        public void ShowAllControls()
        {
            // Each ShowControl call also suspends and resumes the toolbar, and the final update
            // here follows the whole loop.
            mHoofdMenu.SuspendToolbar();
            for (int i = 0; i < mControls.Count; i++)
            {
                ShowControl(mControls[i].Naam);
            }
            mHoofdMenu.ResumeToolbar();
            mHoofdMenu.UpdateToolbar();
        }
        /// <summary>
        /// Methode <c>HideAllControls</c>. Verberg alle controls
        /// </summary>
        public void HideAllControls()
        {
            mHoofdMenu.SuspendToolbar();
            // HideControl replaces entries in place instead of removing them, so the count and
            // indexes stay stable during the loop.
            for (int i = 0; i < mControls.Count; i++)
            {
                HideControl(mControls[i].Naam);
            }
            mHoofdMenu.ResumeToolbar();
            mHoofdMenu.UpdateToolbar();
        }
        /// <summary>
        /// Methode <c>HideControl</c>. Verberg het control met naam <c>Naam</c>
        /// </summary>
        public void HideControl(string Naam)
        //--------------------------------
        {
            int Index;
            IDhControl DhCtrl;
            Content c;

            mHoofdMenu.SuspendToolbar();
            Index = mControls.IndexOf(Naam);
            if (Index < 0) throw new Exception("Control bestaat niet");
            DhCtrl = mControls[Index];
            if (DhCtrl is DhWinControl)
            {
                DhControlStub stub;
                DhWinControl wincnt;
                wincnt = DhCtrl as DhWinControl;
                // The stub is taken from the live window before it is disposed, so it can still
                // read that window's state.
                stub = wincnt.MaakStub();
                mControls[Index] = stub;
                wincnt.Dispose();
            }
            // The content is removed for stubs as well, which also clears a content the docking
            // manager had only hidden.
            c = ZoekContent(Naam);
            if (c != null) mDockingManager.Contents.Remove(c);
            mHoofdMenu.ResumeToolbar();
            mHoofdMenu.UpdateToolbar();
        }
        /// <summary>
        /// Methode <c>ControlVisible</c>. 
        /// </summary>
        public bool ControlVisible(string Naam)
        {
            int Index;
            Content c;

            Index = mControls.IndexOf(Naam);
            if (Index < 0) throw new Exception("Control bestaat niet");
            c = ZoekContent(Naam);
            // A view without docking content counts as not visible; otherwise the docking
            // manager's Visible flag decides.
            if (c == null) 
                return false;
            return c.Visible;
        }

        /// <summary>
        /// Methode <c>Toon</c>.
        /// </summary>
        public void Toon(string ObjectNaam)
        //-------------------------------
        {
            // Actions are switched off around the redisplay so the views updating themselves do
            // not trigger actions.
            mAktieToegestaan = false;
            mControls.Toon(ObjectNaam);
            mControls.ToonHuidig(ObjectNaam);
            mAktieToegestaan = true;
        }
        public void ForceerSelectie(string ObjectNaam) { mControls.ForceerSelectie(ObjectNaam, null); }
        internal bool VoerAktieUit(DhAktieObject Aktie) { return mControls.VoerAktieUit(Aktie); }
        internal void VerwerkAktieVisueel(DhAktieObject Aktie) { mControls.VerwerkAktieVisueel(Aktie); }

        /// <summary>
        /// Methode <c>HeeftFocus</c>
        /// </summary>
        public DhWinControl HeeftFocus()
        //----------------------
        {
            // A focused stub or any non-window entry gives null through the cast.
            IDhControl ctrl = mControls.HeeftFocus();
            if (ctrl != null) { return ctrl as DhWinControl; }
            return null;
        }

        /// <summary>
        /// Methode <c>GeefHuidig</c>
        /// </summary>
        public IDhBasisObject GeefHuidig(string ObjectNaam) { return mContext[ObjectNaam]; }

        /// <summary>
        /// Methode <c>ZetHuidig</c>
        /// </summary>
        public void ZetHuidig(string ObjectNaam, IDhBasisObject Obj) { mContext.AddOrSet(ObjectNaam, Obj); }

        /// <summary>
        /// Methode <c>ZetHuidig</c>
        /// </summary>
        public void ZetHuidig(DhContext Context) { mContext = Context; }

        /// <summary>
        /// Methode <c>GeefOnderwerp</c>
        /// </summary>
        public EldaRioOnderwerp GeefOnderwerp(DhAktieObject Aktie)
        //----------------------------------
        {
            EldaRioOnderwerp DlgOnderwerp = null;

            // A subject already set on the action wins, so a second call returns the cached result
            // without a registry lookup.
            if (Aktie.Onderwerp != null)
            {
                DlgOnderwerp = Aktie.Onderwerp;
            }
            else if (Aktie is DhAktieInvoegen)
            {
                DlgOnderwerp = DhRegistratie.GeefOnderwerp((Aktie as DhAktieInvoegen).InTeVoegen) as EldaRioOnderwerp;
            }
            else if (Aktie is DhAktieOpenen)
            {
                DlgOnderwerp = DhRegistratie.GeefOnderwerp((Aktie as DhAktieOpenen).TeOpenen) as EldaRioOnderwerp;
            }
            else if (Aktie is DhAktieVerwijderen)
            {
                DlgOnderwerp = DhRegistratie.GeefOnderwerp((Aktie as DhAktieVerwijderen).TeVerwijderen) as EldaRioOnderwerp;
            }
            else if (Aktie is DhAktieKnippen)
            {
                // Cut and copy look up the subject from the object in the action's before state.
                DlgOnderwerp = DhRegistratie.GeefOnderwerp(Aktie.VoorAktie) as EldaRioOnderwerp;
            }
            else if (Aktie is DhAktieKopieren)
            {
                DlgOnderwerp = DhRegistratie.GeefOnderwerp(Aktie.VoorAktie) as EldaRioOnderwerp;
            }
            else if (Aktie is DhAktiePlakken)
            {
                DhAktiePlakken akt = Aktie as DhAktiePlakken;
                // Paste uses the target object when there is one, otherwise the after state of the
                // action.
                if (akt.ObjectWaar == null)
                    DlgOnderwerp = DhRegistratie.GeefOnderwerp(akt.NaAktie) as EldaRioOnderwerp;
                else
                    DlgOnderwerp = DhRegistratie.GeefOnderwerp(akt.ObjectWaar) as EldaRioOnderwerp;
            }
            else if (Aktie is DhAktieOpnemen)
            {
                // A recording carries a context as before state; its first entry decides the
                // subject, and an empty context or a null first entry gives no subject.
                DhContext cntx = Aktie.VoorAktie as DhContext;
                if (cntx.Count == 0) DlgOnderwerp = null;
                else if (cntx[0] == null) DlgOnderwerp = null;
                else DlgOnderwerp = DhRegistratie.GeefOnderwerp(cntx[0]) as EldaRioOnderwerp;
            }
            else
            {
                // Any other action type is looked up by its full type name.
                DlgOnderwerp = DhRegistratie.GeefOnderwerp(Aktie.GetType().FullName) as EldaRioOnderwerp;
            }
            // The result, null included, is stored on the action, so callers can read it from
            // there later.
            Aktie.Onderwerp = DlgOnderwerp;
            return DlgOnderwerp;
        }

        /// <summary>
        /// Methode <c>MaakOpname</c>
        /// </summary>
        public bool MaakOpname()
        //--------------------
        {
            DhWinControl focuspnl;

            // Records the changes of the focused view, using its input and output object names.
            focuspnl = HeeftFocus();
            if (focuspnl != null)
                return MaakOpname(focuspnl.NaamObjectIn, focuspnl.NaamObjectUit);
            // With no focused view there is nothing to record, which counts as success.
            return true;
        }

        /// <summary>
        /// Methode <c>MaakOpname</c>
        /// </summary>
        public bool MaakOpname(string ObjectNaam)
        //-------------------------------------
        {
            // Only the given input names are recorded; no output name is passed.
            return MaakOpname(ObjectNaam, "");
        }

        /// <summary>
        /// Methode <c>MaakGlobaleOpname</c>
        /// </summary>
        public bool MaakGlobaleOpname()
        //------------------
        {
            DhContext ContextVoor;
            bool OpnameResultaat;

            OpnameResultaat = true;
            // While a recording is running the global one is skipped and reported as success.
            if (!mGlobaleOpnameBezig)
            {
                // The whole current context is snapshotted, so every current object is part of
                // this recording.
                ContextVoor = mContext.ContextCopy() as DhContext;
                OpnameResultaat = MaakOpname(ContextVoor);
            }
            return OpnameResultaat;
        }

        /// <summary>
        /// Methode <c>OnBeforeSelection</c>
        /// </summary>
        public void OnBeforeSelection(object sender, System.ComponentModel.CancelEventArgs e)
        //-----------------------------------------------------
        {
            DhWinControl wincnt;

            wincnt = sender as DhWinControl;
            // als er niets is geselecteerd kan er ook niet worden opgeslagen !
            if (mContext[wincnt.NaamObjectUit] == null)
            {
                e.Cancel = false;
                return;
            }
            // A failed recording cancels the selection change, so the user stays on the current
            // selection.
            e.Cancel = !MaakOpname();
        }
        /// <summary>
        /// Methode <c>OnAfterSelection</c>
        /// </summary>
        public void OnAfterSelection(object sender, EventArgs e)
        //-----------------------------------------
        {
            DhWinControl wincnt;

            // The menu can be null here, so each menu call is guarded.
            if (mHoofdMenu != null) mHoofdMenu.SuspendToolbar();
            wincnt = sender as DhWinControl;
            mAktieToegestaan = false;
            // Views showing the output object are redisplayed with actions switched off, and the
            // sending view is passed along with the forced selection.
            mControls.Toon(wincnt.NaamObjectUit);
            mControls.ForceerSelectie(wincnt.NaamObjectUit, wincnt);
            mAktieToegestaan = true;
            if (mHoofdMenu != null)
            {
                mHoofdMenu.ResumeToolbar();
                mHoofdMenu.UpdateToolbar();
            }
        }
        /// <summary>
        /// Methode <c>OnAktie</c>
        /// </summary>
        public void OnAktie(object sender, DhAktieEventArgs Args)
        //--------------------------------------------------------
        {
            // During redisplay an action is reported as handled without doing anything.
            if (!mAktieToegestaan)
            {
                Args.AktieResultaat = true;
                return;
            }

            // geen event gedefinieerd ?
            if (Aktie == null)
                Args.AktieResultaat = VoerAktieUit(Args.Aktie);
            else
                Aktie(this, Args);
        }

        /// <summary>
        /// Methode <c>ZetOpstellingOpSlot</c>
        /// </summary>
        public void ZetOpstellingOpSlot()
        //----------------------------
        {
            // Locking turns off resizing, redocking and zone maximising, then removes the close
            // and hide buttons from every view that currently has docking content.
            mDockingManager.AllowResize = false;
            mDockingManager.AllowRedocking = false;
            mDockingManager.ZoneMinMax = false;
            for (int i = 0; i < mControls.Count; i++)
            {
                DhWinControl wincnt;
                wincnt = mControls[i] as DhWinControl;
                // Stubs are skipped, so a view created later keeps its buttons.
                if (wincnt != null)
                {
                    Content c = ZoekContent(wincnt.Naam);
                    if (c != null)
                    {
                        c.CloseButton = false;
                        c.HideButton = false;
                    }
                }
            }
        }
        /// <summary>
        /// Methode <c>ZetOpstellingVanSlot</c>
        /// </summary>
        public void ZetOpstellingVanSlot()
        //-----------------------------
        {
            // Unlocking restores the docking options and buttons that ZetOpstellingOpSlot switched
            // off.
            mDockingManager.AllowResize = true;
            mDockingManager.AllowRedocking = true;
            mDockingManager.ZoneMinMax = true;
            for (int i = 0; i < mControls.Count; i++)
            {
                DhWinControl wincnt;
                wincnt = mControls[i] as DhWinControl;
                if (wincnt != null)
                {
                    Content c = ZoekContent(wincnt.Naam);
                    if (c != null)
                    {
                        c.CloseButton = true;
                        c.HideButton = true;
                    }
                }
            }
        }
        /// <summary>
        /// Methode <c>IsOpstellingOpSlot</c>
        /// </summary>
        /// <returns>Heeft waarde <c>true</c> wanneer de opstelling op slot zit, 
        /// zo niet dan is de waarde <c>false</c></returns>
        public bool IsOpstellingOpSlot()
        //---------------------------
        {
            // AllowResize alone is read as the lock flag, since locking and unlocking always set
            // it together with the other options.
            return !mDockingManager.AllowResize;
        }
        /// <summary>
        /// Methode <c>CheckParentForm</c>
        /// </summary>
        public void CheckParentForm(Content c)
        //------------------------------
        {
            Control ctrl = c.Control;

            // The root of a floating view is its own floating form; for a docked view it is the
            // main form, which needs no extra hooks.
            ctrl = GeefStamControl(ctrl);
            if (ctrl != mHoofdDialoog)
            {
                Form fm = ctrl as Form;
                if (fm != null)
                {
                    // Activation and deactivation of floating forms feed Activate and Deactivate,
                    // so switching windows can trigger a recording.
                    fm.Deactivate += new System.EventHandler(this.DrijvendFormulier_Deactivated);
                    fm.Activated += new System.EventHandler(this.DrijvendFormulier_Activated);
                }
            }
        }
        /// <summary>
        /// Methode <c>Activate</c>
        /// </summary>
        public void Activate(Control sender)
        {
            Control stamctrl;

            stamctrl = GeefStamControl(sender);
            // Recording happens only when the active top-level window changes; for example, after
            // floating form A is deactivated, activating A again records nothing, but activating
            // floating form B records.
            if (stamctrl != mLaatstAktief)
            {
                MaakGlobaleOpname();
            }
            mLaatstAktief = stamctrl;
            return;
        }
        /// <summary>
        /// Methode <c>Deactivate</c>
        /// </summary>
        public void Deactivate(Control sender)
        //--------------------------------
        {
            Control stamctrl;

            stamctrl = GeefStamControl(sender);
            // Deactivation only remembers the window; it never records.
            mLaatstAktief = stamctrl;
            return;
        }
        /// <summary>
        /// Methode <c>VerwijderObjectUitContext</c>
        /// </summary>
        public void VerwijderObjectUitContext(object Obj)
        //---------------------------------------
        {
            // For each index the context reports, the object name at that index is looked up and
            // the views for that name are redisplayed.
            List<int> lijst = mContext.VerwijderObject(Obj);
            for (int i = 0; i < lijst.Count; i++)
            {
                string ObjNaam = mContext.GeefObjectNaam(lijst[i]);
                mControls.Toon(ObjNaam);
            }
        }

        Content ZoekContent(string Naam)
        //------------------------------
        {
            // Before Attach, or when the manager has no content list, nothing can be found and
            // null is returned.
            if (mDockingManager != null && mDockingManager.Contents != null)
            {
                for (int i = 0; i < mDockingManager.Contents.Count; i++)
                {
                    // A linear search by UniqueName, which CreateControl sets to the view name.
                    if (mDockingManager.Contents[i].UniqueName == Naam)
                        return mDockingManager.Contents[i];
                }
            }
            return null;
        }
        void InitDockingManager()
        //----------------------
        {
            // A new manager is created on the main form with IDE styling, floating allowed and the
            // inner area filled.
            mDockingManager = new DockingManager(mHoofdDialoog, VisualStyle.IDE);
            mDockingManager.AllowFloating = true;
            mDockingManager.InsideFill = true;
            mDockingManager.ActiveColor = System.Drawing.Color.DimGray;
            // These handlers keep the control collection in step when the user hides or shows a
            // view through the docking manager.
            mDockingManager.ContentHidden += new DockingManager.ContentHandler(this.OnControlHidden);
            mDockingManager.ContentShown += new DockingManager.ContentHandler(this.OnControlShown);
            // Moving the toolbar and then the menu to the end of the child list makes Windows
            // Forms dock them first, so they stay outermost at the top with the menu above the
            // toolbar.
            mHoofdDialoog.Controls.SetChildIndex(mHoofdMenu.ToolControl, mHoofdDialoog.Controls.Count);
            mHoofdDialoog.Controls.SetChildIndex(mHoofdMenu.MenuControl, mHoofdDialoog.Controls.Count);
        }
        void OnControlHidden(Content c, EventArgs cea)
        //-------------------------------------
        {
            int Index;

            // Every docking content is expected to belong to a registered view; an unknown name
            // throws.
            Index = mControls.IndexOf(c.UniqueName);
            if (Index < 0) throw new Exception("Control bestaat niet");
            IDhControl DhCtrl;
            DhCtrl = mControls[Index];
            if (DhCtrl is DhWinControl)
            {
                DhControlStub stub;
                // The slot gets a stub while the window stays in the content, so ShowControl can
                // reuse that window later.
                stub = (DhCtrl as DhWinControl).MaakStub();
                mControls[Index] = stub;
            }
            HandleDocking();
            mHoofdMenu.UpdateToolbar();
        }
        void OnControlShown(Content c, EventArgs cea)
        //-------------------------------------
        {
            int Index;

            Index = mControls.IndexOf(c.UniqueName);
            if (Index < 0) throw new Exception("Control bestaat niet");
            if (mControls[Index] is DhControlStub)
            {
                // A view shown again by the docking manager gets its window back in the slot.
                mControls[Index] = c.Control as IDhControl;
            }
            // A view that was just floated gets its activation hooks here.
            CheckParentForm(c);
            HandleDocking();
            mHoofdMenu.UpdateToolbar();
        }
        void HandleDocking()
        //------------------
        {
            ZoneSequence zoneas;
            bool fillfound;

            zoneas = null;
            fillfound = false;
            // Only the first ZoneSequence that holds any windows is looked at; if it is docked
            // Fill it is moved innermost so it takes the space left over by the other zones, and
            // the method returns either way.
            for (int i = 0; i < mHoofdDialoog.Controls.Count && !fillfound; i++)
            {
                if (mHoofdDialoog.Controls[i] is ZoneSequence)
                {
                    Zone ezone;
                    ezone = mHoofdDialoog.Controls[i] as ZoneSequence;
                    if (ezone.Windows.Count > 0)
                    {
                        if (zoneas == null)
                            zoneas = ezone as ZoneSequence;
                        if (ezone.Dock == DockStyle.Fill)
                        {
                            mDockingManager.ReorderZoneToInnerMost(ezone);
                            fillfound = true;
                        }
                        return;
                    }
                }
            }
            if (!fillfound && zoneas != null)
            {
                mDockingManager.ReorderZoneToInnerMost(zoneas);
                zoneas.Dock = DockStyle.Fill;
            }

        }

        void DrijvendFormulier_Deactivated(object Sender, EventArgs e)
        {
            // Floating forms pass themselves as sender, so the cast gives the form.
            Deactivate(Sender as Control);
        }
        void DrijvendFormulier_Activated(object Sender, EventArgs e)
        {
            Activate(Sender as Control);
        }
        Zone GeefZone()
        //-------------
        {
            Zone z = null;
            // New views go into the first ZoneSequence child of the main form.
            for (int i = 0; i < mHoofdDialoog.Controls.Count && z == null; i++)
            {
                if (mHoofdDialoog.Controls[i] is ZoneSequence)
                {
                    z = mHoofdDialoog.Controls[i] as ZoneSequence;
                }
            }

            if (z == null)
            {
                // With no zone yet, one is created, switched from left docking to Fill and moved
                // innermost, so the first view fills the free area.
                z = mDockingManager.CreateZoneForContent(State.DockLeft);
                // veranderen naar fill
                z.Dock = DockStyle.Fill;
                mDockingManager.ReorderZoneToInnerMost(z);
            }
            return z;
        }
        void OnValidating(object sender, CancelEventArgs e)
        //---------------------------------
        {
            DhWinControl w = sender as DhWinControl;
            // The outcome of the recording is not used here, so validation is never cancelled.
            MaakOpname(w.NaamObjectIn, w.NaamObjectUit);
        }
        bool MaakOpname(string ObjectNaamIn, string ObjectNaamUit)
        //-------------------------------------------------------
        {
            bool isopname;
            string splits;
            string[] arr;
            DhContext context;

            isopname = false;
            splits = @";";
            // Input names are separated by ';'; empty parts are skipped in both loops below.
            arr = ObjectNaamIn.Split(splits.ToCharArray());
            for (int i = 0; i < arr.Length; i++)
            {
                // If none of the input names has a current object there is nothing to record,
                // which counts as success.
                if (arr[i] != "" && mContext[arr[i]] != null)
                    isopname = true;
            }
            if (!isopname) return true;

            // The before state holds copies, so later changes to the live objects do not alter it;
            // for example with input "Klant;Order" and only Klant current, it holds a copy of
            // Klant plus a copy of the output object when that is current.
            context = new DhContext();
            for (int i = 0; i < arr.Length; i++)
            {
                if (arr[i] != "")
                {
                    IDhBasisObject tobj = mContext[arr[i]];
                    if (tobj != null)
                        context.AddOrSet(arr[i], tobj.ContextCopy());
                }
            }
            IDhBasisObject dhobj = mContext[ObjectNaamUit];
            if (dhobj != null)
                context.AddOrSet(ObjectNaamUit, dhobj.ContextCopy());

            return MaakOpname(context);
        }
        private bool MaakOpname(DhContext ContextVoor)
        //--------------------------------------------
        {
            DhAktieEventArgs AktArgs;
            DhAktieOpnemen OpnAkt;

            // The flag covers the whole dispatch so window activation during it does not start a
            // global recording.
            mGlobaleOpnameBezig = true;

            OpnAkt = new DhAktieOpnemen();
            OpnAkt.VoorAktie = ContextVoor as DhContext;
            // The after state starts as the live context and is swapped for a snapshot below when
            // something changed.
            OpnAkt.NaAktie = mContext as DhContext;
            AktArgs = new DhAktieEventArgs();
            AktArgs.Aktie = OpnAkt;
            OnAktie(this, AktArgs);
            // Only a successful recording that reports a change freezes the after state and
            // redisplays the views.
            if (AktArgs.AktieResultaat && OpnAkt.IsWijziging)
            {
                // werk het beeld bij
                DhContext cntx = new DhContext();
                // The after snapshot uses the same names as the before state, copying each object
                // that is still current.
                for (int i = 0; i < ContextVoor.Count; i++)
                {
                    string ObjNaam;
                    ObjNaam = ContextVoor.GeefObjectNaam(i);
                    IDhBasisObject tobj = mContext[ObjNaam];
                    if (tobj != null)
                        cntx.AddOrSet(ObjNaam, tobj.ContextCopy());
                }
                OpnAkt.NaAktie = cntx;
                for (int i = 0; i < ContextVoor.Count; i++)
                {
                    string Objnaam = ContextVoor.GeefObjectNaam(i);
                    // Every name in the before state is redisplayed from the current context.
                    mControls.ToonHuidig(Objnaam);
                }
            }
            // The flag is cleared only once the redisplay is done, so it also covers that part.
            mGlobaleOpnameBezig = false;
            return AktArgs.AktieResultaat;
        }

        void MaakStatusBar()
        {
            mStatusBar = new StatusBarControl();
            // Docked at the bottom so it stays below the docking zones, which use it as their
            // outer control.
            mStatusBar.Dock = DockStyle.Bottom;
            mStatusBar.Style = VisualStyle.IDE;
            mHoofdDialoog.Controls.Add(mStatusBar);
            StatusPanel panel = new StatusPanel();
            // A single spring panel takes the full width; StatusMenuPanel returns this panel.
            panel.AutoSizing = StatusBarPanelAutoSize.Spring;
            panel.Alignment = System.Drawing.StringAlignment.Near;
            panel.PanelBorder = PanelBorder.Sunken3D;
            mStatusBar.StatusPanels.Add(panel);
        }

        Control GeefStamControl(Control Ctrl)
        //-------------------
        {
            // Walks up the Parent chain until the control has no parent, so the result is the
            // top-level window that holds Ctrl; Ctrl must not be null.
            for (; Ctrl.Parent != null; Ctrl = Ctrl.Parent)
            {
            }
            return Ctrl;
        }
    }

}
