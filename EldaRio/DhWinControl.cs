/*
 * A WinForms user control base that links to an EldaRio dialog held in mDialoog; a null dialog
 * means blocked. The object-in and object-out properties read and write the dialog's current
 * objects under the names in NaamObjectIn and NaamObjectUit. Actions and selection events go to
 * the dialog when one is set; otherwise actions run locally through VoerAktieUit. Command clicks
 * and updates are routed by id to the commands in this control's own context menu. The Load
 * handler hooks mouse events into each child present at that moment, and XmlWrite and XmlRead
 * store the control under an element named after its runtime type.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Xml;

namespace EldaRio
{

	public class DhWinControl: System.Windows.Forms.UserControl, IDhControl
	{
		string mTitel;
		string mNaamObjectIn;
		string mNaamObjectUit;
		EldaRio mDialoog;
		EldaRioOnderwerp mOnderwerp;
		DhContextMenu mContextMenu;

		public DhWinControl()
		{
			mTitel= "";
			
			mNaamObjectIn= "";
			mNaamObjectUit= "";
			mDialoog= null;

			mOnderwerp= null;

			mContextMenu= new DhContextMenu();


			InitializeComponent();
		}

        /// <summary>
        /// Naam is the control's Name, so XmlReadIntro renaming the control through it also changes
        /// Name.
        /// </summary>
        public string Naam
        {
          get
          {
            return this.Name;
          }
          set
          {
            this.Name = value;
          }
        }

		public string Titel
		{
			get { return mTitel; }
			set { mTitel= value; }
		}
		///Naam van het object in het huidige dialoog dat geselecteerd moet worden zgn. Object in
		public string NaamObjectIn
		{
			get { return mNaamObjectIn; }
			set { mNaamObjectIn= value; }
		}
		///Object in het huidige dialoog dat geselecteerd moet worden zgn. Object in
		public LorsaLin.IDhBasisObject ObjectIn
		{
			// Without a dialog there is nothing to look up, so the getter yields null instead of
			// failing.
			get { 
				if (mDialoog == null)
					return null;
				else
					return mDialoog.GeefHuidig(NaamObjectIn); 
			}
			set
			{
				// Clearing the value with no dialog is accepted and ignored; a non-null value
				// throws because there is nowhere to store it.
				if (mDialoog == null)
				{
					if (value!= null)
						throw new Exception("Dialoog property niet gezet");
				}
				else
					mDialoog.ZetHuidig(NaamObjectIn, value);
			}
		}
		///Naam van het object in het huidige dialoog dat gezet moet worden na een toon actie. Object uit
		public string NaamObjectUit
		{
			get { return mNaamObjectUit; }
			set { mNaamObjectUit= value; }
		}
		///Object in het huidige dialoog dat geselecteerd moet worden na een toon actie. Object uit
		public LorsaLin.IDhBasisObject ObjectUit
		{
			get { 
				if (mDialoog == null)
					return null;
				else
					return mDialoog.GeefHuidig(NaamObjectUit); 
			}
			set
			{
				if (mDialoog == null)
				{
					if (value!= null)
						throw new Exception("Dialoog property niet gezet");
				}
				else
					mDialoog.ZetHuidig(NaamObjectUit, value);
			}

		}
		///Het huidige dialoog
		public EldaRio Dialoog
		{
			get { return mDialoog; }
			set { mDialoog= value; }
		}
		
		public bool IsGeblokkeerd
		{
			// Blokkeer, Deblokkeer and the Dialoog setter all write mDialoog, so any of them
			// changes this state.
			get { return mDialoog== null; }
		}

		///Het onderwerp dat aan dit user control gekoppeld is
		public EldaRioOnderwerp Onderwerp
		{
			get { return mOnderwerp; }
			set { mOnderwerp= value; }
		}

		public DhContextMenu MyContextMenu
		{
			get { return mContextMenu; }
		}

		public virtual bool IsInTextEditMode
		{
			get
			{
				return HeeftTextBoxFocus(this);
			}
		}

		// Toon object(en) uit dit control
		public virtual void Toon()
		{
		}

		public virtual void Toon(string ObjectNaam)
		{
		}

		///Toon het huidige object
		public virtual void ToonHuidig()
		{
		}

		///Forceer selectie van object
		public virtual void ForceerSelectie(string ObjectNaam)
		{
		}

		// =============================================================================
		// AKTIES
		// =============================================================================


		public virtual bool VoerAktieUit(DhAktieObject Aktie)
		{
			// The default reports success without doing anything.
			return true;
		}

		public virtual void VerwerkAktieVisueel(DhAktieObject Aktie)
		{
		}


		public virtual bool DoUpdateHandler(DhCommando Commando, object Onderwerp)
		{
			return DoUpdateHandler(Commando, Commando.Id, Onderwerp);
		}
		/// <summary>
		/// The entry for Onderwerp is disabled and given the command text first, so every false
		/// return leaves it disabled. A command with the same CommandoId in this control's context
		/// menu then runs its update for this control, and its state is copied back. The result is
		/// true only when that command and its entry for this control both exist.
		/// </summary>
		public virtual bool DoUpdateHandler(DhCommando Commando, string CommandoId, object Onderwerp)
		{
			// default implementatie: disable
			if (Commando.Onderwerpen[Onderwerp] == null)
				return false;
			Commando.Onderwerpen[Onderwerp].Enabled = false;

			// evt. doorgeven aan vervangen handler in contextmenu.
			// CommandoId is hierbij verschillend van Commando.Id
			Commando.Onderwerpen[Onderwerp].Tekst = Commando.Tekst;

			DhCommando Com= this.MyContextMenu.Commandos[CommandoId];
			if (Com == null)
				return false;
			
			DhOnderwerpCommando OnderwerpCom= Com.Onderwerpen[this];
			if (OnderwerpCom == null)
				return false;

			OnderwerpCom.OnUpdate(Com);
			// NeemOver comes after OnUpdate so the copied state includes whatever the update just
			// set.
			Commando.Onderwerpen[Onderwerp].NeemOver(Com.Onderwerpen[this]);

			return true;
		}

		public virtual bool DoClickHandler(DhCommando Commando)
		{
			return DoClickHandler(Commando, Commando.Id);
		}
		/// <summary>
		/// Routing matches DoUpdateHandler but has no disable step; false means the context menu
		/// had no matching command or no entry for this control.
		/// </summary>
		public virtual bool DoClickHandler(DhCommando Commando, string CommandoId)
		{
			// evt. doorgeven aan vervangen handler in contextmenu.
			// CommandoId is hierbij verschillend van Commando.Id

			DhCommando Com= this.MyContextMenu.Commandos[CommandoId];
			if (Com == null)
				return false;
			
			DhOnderwerpCommando OnderwerpCom= Com.Onderwerpen[this];
			if (OnderwerpCom == null)
				return false;

			OnderwerpCom.OnClick(Com);

			return true;
		}
		
		
		public DhControlStub MaakStub()
		{
			DhControlStub Stub= new DhControlStub();
			Stub.Naam= this.Naam;

			// Only the text before the first colon is kept, so "A:B" gives "A"; a title without a
			// colon is kept whole.
			string Tit= mTitel;
			int I= mTitel.IndexOf(":");
			if (I >= 0)
				Tit= mTitel.Substring(0, I);
			Stub.Titel= Tit;

			Stub.Tag= this.Tag;
			Stub.Dialoog= this.mDialoog;
			Stub.Onderwerp= this.mOnderwerp;
			// The runtime type name is the same name that XmlWriteIntro uses for the element.
			Stub.KlasseNaam= this.GetType().FullName;

			return Stub;
		}

		public void Blokkeer()
		{
			mDialoog= null;
		}
		public void Deblokkeer(EldaRio Dialoog)
		{
			mDialoog= Dialoog;
		}


		// =============================================================================
		// Read en Write voor XML
		// =============================================================================

		public virtual void XmlWrite(System.Xml.XmlTextWriter xmlOut)
		{
			// The base writes an empty Instellingen. The first WriteEndElement closes Instellingen
			// and the second closes the type element, and subclasses must close them in the same
			// order.
			XmlWriteIntro(xmlOut);
			xmlOut.WriteEndElement();							// Instellingen
			xmlOut.WriteEndElement();
		}
		
		protected void XmlWriteIntro(XmlTextWriter xmlOut)
		{
			xmlOut.WriteStartElement(this.GetType().FullName);
			// XmlReadIntro accepts versions 0 to 3, and only version 3 carries Instellingen.
			int Versie= 3;
			xmlOut.WriteAttributeString("Versie", Versie.ToString());
			xmlOut.WriteAttributeString("Naam", Naam);
			
			xmlOut.WriteStartElement("Instellingen");			// Alle instellingen tijdens sessie
		}

		public virtual void XmlRead(System.Xml.XmlTextReader xmlIn)
		{
			// The base has no settings of its own, so a non-empty Instellingen throws here.
			if (XmlReadIntro(xmlIn))
			{
				xmlIn.Read();		//read 'Instellingen
				if (!xmlIn.IsEmptyElement)
					throw new LorsaLin.DhException("XmlRead van base klasse DhWinControl had niet aangeroepen mogen worden");
				xmlIn.Read();		//read einde 'Instellingen'
			}
		}

		protected bool XmlReadIntro(System.Xml.XmlTextReader xmlIn)
		{
			string S;
			// A missing or empty attribute counts as version 0, and int.Parse throws on
			// non-numeric text. Every accepted version reads Naam, and the method returns true
			// only for version 3.
			S= xmlIn.GetAttribute("Versie");
			int Versie= 0;
			if ((S != null) && (S != ""))
				Versie= int.Parse(S);

			if ((Versie < 0) || (Versie > 3))
				throw new LorsaLin.DhException("Illegaal versienummer " + Versie + " in DhWinControl " + this.Naam);

			if (Versie >= 0)
				this.Naam= xmlIn.GetAttribute("Naam");

			return (Versie > 2);
		}

		public void OnAktie(object sender, DhAktieEventArgs Args)
		{
			// Without a dialog the action runs here and its result goes into Args; with a dialog,
			// the dialog handles it with this control as sender.
			if (mDialoog == null)
				Args.AktieResultaat= VoerAktieUit(Args.Aktie);
			else
				mDialoog.OnAktie(this, Args);
		}

		public void OnAfterSelection(EventArgs e)
		{
			if (mDialoog != null)
				mDialoog.OnAfterSelection(this, e);
		}

		private void InitializeComponent()
		{
			// 
			// DhWinControl
			// 
			this.Name = "DhWinControl";
			this.Load += new System.EventHandler(this.DhWinControl_Load);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.DhWinControl_MouseUp);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.DhWinControl_MouseDown);

		}

		public void OnBeforeSelection(CancelEventArgs e)
		{
			if (mDialoog != null)
				mDialoog.OnBeforeSelection(this, e);
		}

		bool IDhControl.ContainsFocus
		{
			get { return this.ContainsFocus; }
		}

		private void AddHandlerToControl(Control Cntrl)
		{
			// Recursion covers nested children, so a right click anywhere reaches the same
			// handlers; the sender is the child that was clicked.
			for (int i=0; i < Cntrl.Controls.Count; i++)
			{
				Cntrl.Controls[i].MouseUp += new System.Windows.Forms.MouseEventHandler(this.DhWinControl_MouseUp);
				Cntrl.Controls[i].MouseDown += new System.Windows.Forms.MouseEventHandler(this.DhWinControl_MouseDown);
				AddHandlerToControl(Cntrl.Controls[i]);
			}
		}
		
		private bool HeeftTextBoxFocus(Control DitControl)
		{
			if (DitControl.ContainsFocus)
			{
				// TextBoxBase matches any text box type, and the search only enters children that
				// contain focus.
				if (DitControl is TextBoxBase)
				{
					return true;
				}
				foreach (Control Cntrl in DitControl.Controls)
				{
					if (HeeftTextBoxFocus(Cntrl))
						return true;
				}
			}
			return false;
		}

		private void DhWinControl_Load(object sender, EventArgs e)
		{
			AddHandlerToControl(this);
		}

		private void DhWinControl_MouseUp(object sender, MouseEventArgs e)
		{
			if (this.Dialoog != null)
			{
				// The status panel is taken from the dialog again on every mouse-up.
				mContextMenu.StatusMenuPanel= Dialoog.StatusMenuPanel;				
			}

			// The menu opens only when it has commands, on the right button, and not over a
			// TextBox; Handle gets the cursor position in screen coordinates.
			if ((mContextMenu.Commandos.Count > 0) &&
				!(sender is TextBox) && (e.Button == MouseButtons.Right))
			{
				mContextMenu.Show();
				mContextMenu.Handle(Control.MousePosition);
			}
		}

		private void DhWinControl_MouseDown(object sender, MouseEventArgs e)
		{
			// A right mouse-down selects the tree node under the cursor, so commands in the menu
			// that opens on mouse-up act on that node.
			if (e.Button == MouseButtons.Right)
			{
				Control Ctrl= sender as Control;
				if (Ctrl is TreeView)
				{
					TreeView TVw= Ctrl as TreeView;
					TreeNode Nd= TVw.GetNodeAt(e.X, e.Y);
					if (Nd != null)
						TVw.SelectedNode= Nd;
				}
			}
		}
	}
}
