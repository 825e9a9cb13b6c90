using System.Windows.Forms;

using LorsaLin;

namespace EldaRio
{
	/// <summary>
	/// Met het EldaRioOnderwerp wordt een grondslag gegeven voor
	/// alle onderwerpen die in het hoofddialoog een rol spelen.
	/// Er kan voor gekozen worden
	/// - Opstarten
	/// - Afsluiten
	/// - InitialiseerDialoog
	/// - BereidAktieVoor
	/// - NotificeerAktie
	/// - Toon
	/// - DoUpdateHandler
	/// - DoClickHandler
	/// te herdefineren.
	/// </summary>
	public class EldaRioOnderwerp : DhBasisObject, IDhOnderwerp
	{
		/// <summary>
		/// Hoofddialoog
		/// </summary>
		private DhWinForm mHoofdDialoog;

		/// <summary>
		/// Default constructor.
		/// </summary>
		public EldaRioOnderwerp()
		{
			mHoofdDialoog = null;
		}

		/// <summary>
		/// Property: HoofdDialoog
		/// Toegangsmethodes tot de verschillende private attributen
		/// </summary>
		protected DhWinForm HoofdDialoog
		{
			// Must be set before Dialoog, HoofdMenu, DoUpdateHandler or DoClickHandler are used.
			// Those dereference it without a null check.
			get
			{
				return mHoofdDialoog;
			}
			set
			{
				mHoofdDialoog = value;
			}
		}

		/// <summary>
		/// Property: Dialoog
		/// </summary>
		protected EldaRio Dialoog
		{
			get
			{
				return mHoofdDialoog.Dialoog;
			}
		}

		/// <summary>
		/// Property: HoofdMenu
		/// </summary>
		protected DhHoofdMenu HoofdMenu
		{
			get
			{
				return mHoofdDialoog.HoofdMenu;
			}
		}

		/// <summary>
		/// IDhOnderwerp.Opstarten: dient te worden aangevuld door specifieke onderwerpen.
		/// </summary>
		public virtual void Opstarten()
		{
		}

		/// <summary>
		/// IDhOnderwerp.Afsluiten: dient te worden aangevuld door specifieke onderwerpen.
		/// </summary>
		public virtual void Afsluiten()
		{
		}

		/// <summary>
		/// IDhOnderwerp.InitialiseerDialoog: dient te worden aangevuld door specifieke onderwerpen.
		/// </summary>
		/// <param name="WinDialoog">
		/// Te initialiseren hoofddialoog
		/// </param>
		public virtual void InitialiseerDialoog(DhWinForm WinDialoog)
		{
		}

		/// <summary>
		/// IDhOnderwerp.BereidAktieVoor: dient te worden aangevuld door specifieke onderwerpen.
		/// </summary>
		/// <param name="Aktie">
		/// Aktie die wordt voorbereid
		/// </param>
		public virtual void BereidAktieVoor(DhAktieObject Aktie)
		{
		}

		/// <summary>
		/// IDhOnderwerp.NotificeerAktie: dient te worden aangevuld door specifieke onderwerpen.
		/// </summary>
		/// <param name="Aktie">
		/// Aktie die wordt genotiviceerd
		/// </param>
		public virtual void NotificeerAktie(DhAktieObject Aktie)
		{
		}

		/// <summary>
		/// IDhOnderwerp.Toon: dient te worden aangevuld door specifieke onderwerpen.
		/// </summary>
		public virtual void Toon(DhAktieObject Aktie)
		{
		}

		/// <summary>
		///  Reageer op een aanroep van het updaten van een onderwerp localmente voor dit
		///  specifieke commando
		/// </summary>
		/// <param name="Commando">
		/// Het DhCommando waarvan het onderwerpcommando in iets bepaalds moet voorzien
		/// </param>
		/// <param name="Onderwerp">
		/// Het onderwerp waarop het commando betrekking heeft.
		/// Dit wordt gebruikt als sleutel in Commando.Onderwerpen[].
		/// </param>
		/// <returns>
		/// True indien het onderwerpcommando van dit onderwerp is bijgewerkt en overgenomen,
		/// anders false.
		/// </returns>
		public virtual bool DoUpdateHandler(DhCommando Commando, object Onderwerp)
		{
			// The target entry is disabled and given the command's text first. On a false return
			// it stays in that state, so a command this subject does not serve shows as disabled.
			Commando.Onderwerpen[Onderwerp].Enabled = false;
			Commando.Onderwerpen[Onderwerp].Tekst = Commando.Tekst;

			// The command is looked up again by Id in the main menu's collection. The
			// subject-specific handler is registered there under this subject, not on the
			// passed-in command.
			DhCommando OrgCommando = HoofdMenu.Commandos[Commando.Id];
			if (OrgCommando == null)
			{
				return false;
			}

			DhOnderwerpCommando DlgCommando = OrgCommando.Onderwerpen[this];
			if (DlgCommando == null)
			{
				return false;
			}

			DlgCommando.OnUpdate(OrgCommando);
			// The state this subject's handler computed on the original command is copied into the
			// entry keyed by Onderwerp.
			Commando.Onderwerpen[Onderwerp].NeemOver(OrgCommando.Onderwerpen[this]);
			return true;
		}

		/// <summary>
		/// Reageer op een aanroep van het invullen van een commando rechtstreeks op dit onderwerp
		/// </summary>
		/// <param name="Commando">
		/// Het uit te voeren commando
		/// </param>
		/// <returns>
		/// True indien er iets is gedaan
		/// </returns>
		public virtual bool DoClickHandler(DhCommando Commando)
		{
			// Returns false without doing anything when the Id is unknown or this subject has no
			// handler for the command.
			DhCommando OrgCommando = HoofdMenu.Commandos[Commando.Id];
			if (OrgCommando == null)
			{
				return false;
			}
			DhOnderwerpCommando DlgCommando = OrgCommando.Onderwerpen[this];
			if (DlgCommando == null)
			{
				return false;
			}

			DlgCommando.OnClick(OrgCommando);
			return true;
		}
	}
}
