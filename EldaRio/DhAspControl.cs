/*
 * An ASP.NET control that implements IDhControl but keeps only a link to its EldaRio dialog and
 * the names of its input and output objects. ObjectIn and ObjectUit read and write the dialog's
 * current objects under those names through GeefHuidig and ZetHuidig. Blokkeer clears the link,
 * Deblokkeer sets it, and IsGeblokkeerd reports whether it is missing. The display, action and
 * command members do nothing and return fixed values.
 */
using System;
using System.Web;
using System.Web.UI;
using LorsaLin;

namespace EldaRio
{
	public class DhAspControl : Control, IDhControl
	{
		private  string mTitel;
		private  string mNaamObjectIn;
		private  string mNaamObjectUit;

		private EldaRio mDialoog;
		public DhAspControl()
		{
			mTitel = "";
			mNaamObjectIn = "";
			mNaamObjectUit = "";
			mDialoog = null;
		}
  
		public string Naam {
			get { return base.ID; }
		}

		public string Titel
		{
			get{	return mTitel;}
			set{	mTitel = value;}
		}
  
		public string NaamObjectIn
		{
			get{	return mNaamObjectIn;}
			set{	mNaamObjectIn = value;}
		}

		public IDhBasisObject ObjectIn {
			get {
				if(mDialoog == null) return null;
				return mDialoog.GeefHuidig(NaamObjectIn);
			}
			// With no dialog, assigning null is ignored but any other value throws, so a non-null
			// value is never dropped without notice. ObjectUit follows the same rule.
			set {
				if(mDialoog == null) {
					if(value != null)
						throw new Exception("Dialoog property niet gezet");
					else
						return;
				}
				mDialoog.ZetHuidig(NaamObjectIn, value);
			}
		}

		public string NaamObjectUit
		{
			get {return mNaamObjectUit;}
			set {mNaamObjectUit = value;}
		}

		public IDhBasisObject ObjectUit {
			get {
				if(mDialoog == null) return null;
				return mDialoog.GeefHuidig(NaamObjectUit);
			}
			set {
				if(mDialoog == null) {
					if(value != null)
						throw new Exception("Dialoog property niet gezet");
					else
						return;
				}
				mDialoog.ZetHuidig(NaamObjectUit, value);
			}
		}
  
		public EldaRio Dialoog
		{
			get { return mDialoog; }
			set { mDialoog = value; }
		}
  
		public bool IsGeblokkeerd {
			get { return mDialoog == null; }
		}
		public bool ContainsFocus {
			get { return false; }
		}
		public bool IsInTextEditMode {
			get { return false; }
		}

		public void Toon() {
		}
		public virtual void Toon(string ObjectNaam) {
		}
		public void ToonHuidig() {
		}
		public void ForceerSelectie(string ObjectNaam) {
		}

		/// <summary>
		/// Reports every action as carried out, and every command as not handled by this control.
		/// </summary>
		public bool VoerAktieUit(DhAktieObject Aktie) { return true; }
		public void VerwerkAktieVisueel(DhAktieObject Aktie) {}
		public bool DoClickHandler(DhCommando Commando) { return false; }
		public bool DoClickHandler(DhCommando Commando, string CommandoId) { return false; }
		public bool DoUpdateHandler(DhCommando Commando, object Onderwerp) { return false; }
		public bool DoUpdateHandler(DhCommando Commando, string CommandoId, object Onderwerp) { return false; }

		public void Blokkeer() {
			mDialoog = null;
		}
		public void Deblokkeer(EldaRio Dialoog) {
			mDialoog = Dialoog;
		}
	}
}
