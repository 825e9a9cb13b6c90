/*
 * Keeps an undo and redo history of editing actions. DhAktieBeheer holds two DhAktieStack
 * instances: one for actions that can be undone and one for actions that were undone and can be
 * redone. Undo and Redo each move one DhAktieObject from one stack to the other and then run that
 * action's stored delegate, while Add pushes a new action and empties the redo side. DhAktieObject
 * carries the subject the action belongs to, the object state before and after the action, and the
 * two delegates; its subclasses add fields such as a target object with an InvoegMode position, or
 * old and new project names, and extend Dump with them.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;

namespace EldaRio {
	///////////////////////////////////////////////////////////////////////////
	// public class DhAktieBeheer
	///////////////////////////////////////////////////////////////////////////	 
// ------------------------------ CLASS ------------------------------

	[ClassInterface(ClassInterfaceType.None)]
	public class DhAktieBeheer {
		///*
		// * Attributen
		// */
		private DhAktieStack mAktieStack;
		/// <summary>
		/// Holds undone actions with the most recent last; Add empties it, so a new action ends the
		/// chain of redoable steps.
		/// </summary>
		private DhAktieStack mUndoStack;
        
		///*
		// * Constructors
		// */
		public DhAktieBeheer() 
		{
			mAktieStack = new DhAktieStack();
			mUndoStack = new DhAktieStack();
		}
        
		///*
		// * Properties
		// */
		public bool IsUndoable {get{ return mAktieStack.Count > 0;}} 
        
		/// <summary>
		/// Check this before Redo, because popping an empty DhAktieStack throws; IsUndoable plays
		/// the same role for Undo.
		/// </summary>
		public bool IsRedoable  {get{ return mUndoStack.Count > 0;}} 
        
		/// <summary>
		/// Returns the live stack itself, so changes made through it affect this manager's history
		/// directly.
		/// </summary>
		public DhAktieStack AktieStack {
			get{
				return mAktieStack;
			}
		}

		public DhAktieStack UndoStack {
			get{
				return mUndoStack;
			}
		}
        
		public void Dump(){
			Console.Write("Object: ");
			Console.WriteLine("DhAktieBeheer");
			Console.Write("Aktie stack:  ");
			mAktieStack.Dump();
			Console.Write("Undo stack:  ");
			mUndoStack.Dump();
		}
        
		/// <summary>
		/// An action is recorded only when both delegates are set, since Undo and Redo would have
		/// nothing to run otherwise; other actions are ignored without notice. Recording one clears
		/// the redo stack: after undoing B from [A, B] and then adding C, the history is [A, C] and
		/// B can no longer be redone.
		/// </summary>
		public void Add(DhAktieObject Aktie) {
			if(Aktie.UndoAktieFunctie != null && Aktie.DoAktieFunctie != null) {
				mAktieStack.Push(Aktie);
				mUndoStack.Clear();
			}
		}
        
		/// <summary>
		/// Moves the top action to the redo stack before running its undo delegate. With history
		/// [A, B], Undo returns B and leaves [A] and redo [B]. Throws when the history is empty.
		/// </summary>
		public DhAktieObject Undo(){
			DhAktieObject aktie = mAktieStack.Pop();
			mUndoStack.Push(aktie);
			aktie.Undo();
			return aktie;
		}
        
		/// <summary>
		/// Mirror of Undo: with redo [B], Redo pushes B back onto the action stack, runs its do
		/// delegate and returns it.
		/// </summary>
		public DhAktieObject Redo(){
			DhAktieObject aktie = mUndoStack.Pop();
			mAktieStack.Push(aktie);
			aktie.Redo();
			return aktie;
		}

		/// <summary>
		/// Drops every action whose Onderwerp matches from both stacks, so neither Undo nor Redo
		/// can later run an action for that subject.
		/// </summary>
		public void VerwijderOnderwerp(EldaRioOnderwerp Onderwerp) {
			mAktieStack.VerwijderOnderwerp(Onderwerp);
			mUndoStack.VerwijderOnderwerp(Onderwerp);
		}
	}

	///////////////////////////////////////////////////////////////////////////
	// public class DhAktieEventArgs
	//
	// Parameters : 
	// /param name="Aktie"				: referentie naar AktieObject waarvoor deze
	//									  EventArgs worden doorgegeven.
	// /param name="AktieResultaat"		: Het resultaat van de aktie (true/false)
	///////////////////////////////////////////////////////////////////////////	 
	
	public class DhAktieEventArgs : EventArgs {
		private DhAktieObject mAktie;
		private bool mAktieResultaat;

		public DhAktieEventArgs() {
			mAktie = null;
			// The result starts out as true, so handlers must set it to false explicitly to report
			// failure.
			mAktieResultaat = true;
		}

		public DhAktieEventArgs(DhAktieObject AktieObject) {
			mAktie = AktieObject;
			mAktieResultaat = true;
		}

		public DhAktieObject Aktie {
			get { return mAktie;}
			set { mAktie = value;}
		}

		public bool AktieResultaat {
			get { return mAktieResultaat;}
			set { mAktieResultaat = value; }
		}
	}

	///////////////////////////////////////////////////////////////////////////
	// public class DhAktieInvoegen
	///////////////////////////////////////////////////////////////////////////	
	
	[ClassInterface(ClassInterfaceType.None)]
	public class DhAktieInvoegen : DhAktieObject {
		private LorsaLin.IDhBasisObject mInTeVoegen;
		private LorsaLin.InvoegMode mWaar;
		private LorsaLin.IDhBasisObject mObjectWaar;

		/// <summary>
		/// A new insert action starts with nothing to insert, the InvoegMode.Onder position and no
		/// ObjectWaar.
		/// </summary>
		public DhAktieInvoegen() {
			mInTeVoegen = null;
			mWaar = LorsaLin.InvoegMode.Onder;
		}
		
		public LorsaLin.IDhBasisObject InTeVoegen {
			get { return mInTeVoegen;}
		 	set { mInTeVoegen = value;}
		}
	
		public LorsaLin.InvoegMode Waar {
			get { return mWaar;}
			set {mWaar = value;}
		}

		public LorsaLin.IDhBasisObject ObjectWaar {
			get {return mObjectWaar;}
			set {mObjectWaar = value;}
		}

		/// <summary>
		/// Prints the subtype's own fields first and then the shared before and after state through
		/// base.Dump.
		/// </summary>
		override public void Dump() {
			Console.Write("Object: ");
			Console.WriteLine("DhAktieOperatieInvoegen");
			Console.Write("In te voegen: ");
			if (mInTeVoegen == null)
				Console.WriteLine("Geen");
			else
				Console.WriteLine(mInTeVoegen.ToString());
			Console.Write("Waar: ");
			Console.WriteLine(mWaar.ToString());
			base.Dump();
		}
	}

	//
	///////////////////////////////////////////////////////////////////////////
	// public class DhAktieKnippen
	///////////////////////////////////////////////////////////////////////////	

	public class DhAktieKnippen : DhAktieObject {
		public DhAktieKnippen() {}
	}
	
	public class DhAktieKopieren : DhAktieObject {
		public DhAktieKopieren() {}
	}

	///////////////////////////////////////////////////////////////////////////
	// public class DhAktieObject
	///////////////////////////////////////////////////////////////////////////	

	[ClassInterface(ClassInterfaceType.None)]
	public class DhAktieObject 
	{
		private EldaRioOnderwerp mOnderwerp;
		private LorsaLin.IDhBasisObject mVoorAktie;
		private LorsaLin.IDhBasisObject mNaAktie;
		private DoAktieDelegate mDoAktieFunctie;		
		private UndoAktieDelegate mUndoAktieFunctie;
        
		/// <summary>
		/// Protected, so only subclasses can be created; every field starts as null.
		/// </summary>
		protected DhAktieObject() {
			mOnderwerp = null;
			mVoorAktie = null;
			mNaAktie = null;
			mDoAktieFunctie = null;
			mUndoAktieFunctie = null;
		}

		public EldaRioOnderwerp Onderwerp 
		{
			get { return mOnderwerp; }
			set { mOnderwerp = value; }
		}

		public LorsaLin.IDhBasisObject VoorAktie 
		{
			get { return mVoorAktie; }
			set { mVoorAktie = value; }
		}
			
		public LorsaLin.IDhBasisObject NaAktie 
		{
			get { return mNaAktie; }
			set { mNaAktie = value; }
		}

		public DoAktieDelegate DoAktieFunctie 
		{
			get { return mDoAktieFunctie; }
			set { mDoAktieFunctie = value; }
		}

		public UndoAktieDelegate UndoAktieFunctie 
		{
			get { return mUndoAktieFunctie; }
			set { mUndoAktieFunctie = value; }
		}

		/// <summary>
		/// True when exactly one of the before and after objects is set. When both are null there
		/// is no change. When both are set, the result is left to ContextEquals on the before
		/// object.
		/// </summary>
		public bool IsWijziging
		{
			get 
			{ 
				if(mVoorAktie == null && mNaAktie == null) return false;
				if(mVoorAktie == null && mNaAktie != null) return true;
				if(mVoorAktie != null && mNaAktie == null) return true;
				return !mVoorAktie.ContextEquals(mNaAktie);
			}
		}

		/// <summary>
		/// Temporarily points Console.Out at the file, opened in append mode, so every Console
		/// write in the virtual Dump chain, including the base.Dump calls from subclasses, lands in
		/// the file. The file is closed before the original writer is restored.
		/// </summary>
		public virtual void Dump(string BestandsNaam) {
			System.IO.StreamWriter outp 
				= new System.IO.StreamWriter(
					new System.IO.FileStream(
						BestandsNaam,
						System.IO.FileMode.Append)
					);

			System.IO.TextWriter sysOut = Console.Out;
			Console.SetOut(outp);		
			this.Dump();
			outp.Close();
			Console.SetOut(sysOut);		
		}

		public virtual void Dump() {
			Console.Write("Object: ");
			Console.WriteLine("DhAktieObject");
			Console.Write("Object voor aktie: ");
			if (mVoorAktie == null) 
				Console.WriteLine("Geen");
			else
				Console.WriteLine(mVoorAktie.ToString());
			Console.Write("Object na aktie: ");
			if (mNaAktie == null) 
				Console.WriteLine("Geen");
			else
				Console.WriteLine(mNaAktie.ToString());
			Console.WriteLine();			
		}
				
		/// <summary>
		/// Passes the action itself to the delegate, so the delegate reads VoorAktie, NaAktie and
		/// the subclass fields from it; without a delegate nothing happens.
		/// </summary>
		public virtual void Undo(){
			if(mUndoAktieFunctie != null){
				mUndoAktieFunctie(this);
			}
		}
		
		public virtual void Redo(){
			if(mDoAktieFunctie != null){
				mDoAktieFunctie(this);
			}
		}
	}

	///////////////////////////////////////////////////////////////////////////
	// public class DhAktieOpenen
	///////////////////////////////////////////////////////////////////////////	

	[ClassInterface(ClassInterfaceType.None)]
	public class DhAktieOpenen : DhAktieObject {
		private LorsaLin.IDhBasisObject mTeOpenen;

		public DhAktieOpenen() {
			mTeOpenen = null;
		}
		
		public LorsaLin.IDhBasisObject TeOpenen {
			get { return mTeOpenen;}
			set { mTeOpenen = value;}
		}

		override public void Dump() {
			Console.Write("Object: ");
			Console.WriteLine("DhAktieOperatieOpenen");
			Console.Write("Openen: ");
			if (mTeOpenen == null) 
				Console.WriteLine("Geen");
			else
				Console.WriteLine(mTeOpenen.ToString());
			base.Dump();
		}
		
	}
	//
	///////////////////////////////////////////////////////////////////////////
	// public class DhAktieOpnemen
	///////////////////////////////////////////////////////////////////////////	

	[ClassInterface(ClassInterfaceType.None)]
	public class DhAktieOpnemen : DhAktieObject {
		public DhAktieOpnemen() {}
		
		public override void Dump() {
			Console.Write("Object: ");
			Console.WriteLine("DhAktieOpnemen");
			base.Dump();
		}
	}
	//
	///////////////////////////////////////////////////////////////////////////
	// public class DhAktiePlakken
	///////////////////////////////////////////////////////////////////////////	
	
	public class DhAktiePlakken : DhAktieObject {
		private LorsaLin.eClipboardAktie mClipboardAktie;
		private LorsaLin.InvoegMode mWaar;
		private LorsaLin.IDhBasisObject mObjectWaar;

		/// <summary>
		/// A new paste action defaults to DhKopieren, the InvoegMode.Onder position and no
		/// ObjectWaar.
		/// </summary>
		public DhAktiePlakken() {
			mClipboardAktie = LorsaLin.eClipboardAktie.DhKopieren;
			mWaar = LorsaLin.InvoegMode.Onder;
			mObjectWaar = null;
		}
		
		public LorsaLin.InvoegMode Waar {
			get {return mWaar;}
			set {mWaar = value;}
		}

		public LorsaLin.eClipboardAktie ClipboardAktie {
			get { return mClipboardAktie;}
			set { mClipboardAktie = value;}
		}
	
		public LorsaLin.IDhBasisObject ObjectWaar {
			get {return mObjectWaar;}
			set {mObjectWaar = value;}
		}
 }

	//
	///////////////////////////////////////////////////////////////////////////
    // public class DhAktieProjectWisselen
    ///////////////////////////////////////////////////////////////////////////
	
	[ClassInterface(ClassInterfaceType.None)]
	public class DhAktieProjectWisselen : DhAktieObject {
		private string mOudeProjectNaam;
		private string mNieuweProjectNaam;

		public DhAktieProjectWisselen() {
			mOudeProjectNaam = "";
			mNieuweProjectNaam = "";
		}
		
		public string OudeProjectNaam {
			get {return mOudeProjectNaam;}
			set {mOudeProjectNaam = value;}
		}
	
		public string NieuweProjectNaam {
			get { return mNieuweProjectNaam;}
			set { mNieuweProjectNaam = value;}
		}

		override public void Dump() {
			Console.Write("Object: ");
			Console.WriteLine("DhAktieProjectWisselen");
			Console.Write("Voor: ");
			Console.WriteLine(mOudeProjectNaam);
			Console.Write("Na: ");
			Console.WriteLine(mNieuweProjectNaam);
			base.Dump();
		}
	}
	//
	///////////////////////////////////////////////////////////////////////////
	// public class DhAktieStack
	///////////////////////////////////////////////////////////////////////////	

	[ClassInterface(ClassInterfaceType.None)]
	public class DhAktieStack {
		/// <summary>
		/// Index 0 is the bottom of the stack; the last element is the top used by Push, Pop and
		/// Last.
		/// </summary>
		private ArrayList mList;

		public DhAktieStack() {
			mList = new ArrayList();
		}
		
		public int Count {
			get {return mList.Count;}
		}
	
		public void Dump(){
			Console.Write("Object: ");
			Console.WriteLine("DhAktieStack");
			Console.Write("Aantal: ");
			Console.WriteLine(mList.Count);
			for(int i = 0; i < mList.Count; i++) {
			 	Console.Write(i); Console.Write(" :");
				this[i].Dump();
			}
		}
	
		public DhAktieObject this[int Index] {
			get {return (DhAktieObject)mList[Index];}
			set {mList[Index] = value;}
		}
		
		/// <summary>
		/// Returns null on an empty stack, but the setter has no such check and throws there.
		/// </summary>
		public DhAktieObject Last {
			get { 
				if(mList.Count == 0)
					return null;
				return (DhAktieObject)mList[mList.Count -1];
			}
			set {mList[mList.Count -1] = value;}
		}

		private int Add(DhAktieObject Aktie) {
			return mList.Add(Aktie);
		}

		public void Clear() {
			mList.Clear();
		} 
	
		private void RemoveAt(int Index) {
			mList.RemoveAt(Index);
		}

		private void RemoveLast() {
			mList.RemoveAt(mList.Count-1);
		}

		public void Push(DhAktieObject Aktie) {
			this.Add(Aktie);
		}
	
		/// <summary>
		/// Reads the top and then removes it. On an empty stack Last yields null, but RemoveLast
		/// calls RemoveAt(-1), which throws.
		/// </summary>
		public DhAktieObject Pop() {
			DhAktieObject result =Last;
			RemoveLast();
			return result;
		}

		public void VerwijderOnderwerp(EldaRioOnderwerp Onderwerp) {
			// Walks from the top down, so removing an entry does not shift the indices of entries
			// not yet visited.
			for(int i = mList.Count - 1; i >= 0; i--) {
				if(this[i].Onderwerp == Onderwerp) {
					RemoveAt(i);
				}
			}
		}
	}

	//
	///////////////////////////////////////////////////////////////////////////
	// public class DhAktieVerwijderen
	///////////////////////////////////////////////////////////////////////////	
	
	[ClassInterface(ClassInterfaceType.None)]
	public class DhAktieVerwijderen : DhAktieObject {
		private LorsaLin.IDhBasisObject mTeVerwijderen;
		private LorsaLin.InvoegMode mWaar;
		private LorsaLin.IDhBasisObject mObjectWaar;
		
		public DhAktieVerwijderen() {}

		public LorsaLin.IDhBasisObject TeVerwijderen {
			get { return mTeVerwijderen;}
			set { mTeVerwijderen = value;}
		}
	
		public LorsaLin.InvoegMode Waar {
			get {return mWaar;}
			set {mWaar = value;}
		}

		public LorsaLin.IDhBasisObject ObjectWaar {
			get {return mObjectWaar;}
			set {mObjectWaar = value;}
		}

		override public void Dump() {
			Console.Write("Object: ");
			Console.WriteLine("DhAktieVerwijderen");
			base.Dump();
		}
	}
}
