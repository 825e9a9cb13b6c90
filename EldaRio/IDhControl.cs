/*
 * Contract shared by the user control and the dialog: name and title, the named object-in and
 * object-out slots, blocking state, display and action hooks, and routing of command clicks and
 * updates by id. ObjectIn can only be set through it, while ObjectUit can be read and set.
 */
using System.Windows.Forms;

namespace EldaRio
{
	/// <summary>
	/// Common interface voor DhWinControl (user control) en EldaRio.
	/// </summary>
	public interface IDhControl
	{
		string Naam{ get; }
		string Titel{ get;}
		string NaamObjectIn{ get;}
		LorsaLin.IDhBasisObject ObjectIn{ set;}
		string NaamObjectUit{ get; }
		LorsaLin.IDhBasisObject ObjectUit{ get; set; }
		EldaRio Dialoog{ get; set; }
		bool ContainsFocus{ get;}
		bool IsGeblokkeerd{ get;}
		bool IsInTextEditMode{ get;}
		void Toon();
		void Toon(string ObjectNaam);
		void ToonHuidig();
		void ForceerSelectie(string ObjectNaam);
		bool VoerAktieUit(DhAktieObject Aktie);
		void VerwerkAktieVisueel(DhAktieObject Aktie);

		bool DoClickHandler(DhCommando Commando);
		bool DoClickHandler(DhCommando Commando, string CommandoId);
		bool DoUpdateHandler(DhCommando Commando, object Onderwerp);
		bool DoUpdateHandler(DhCommando Commando, string CommandoId, object Onderwerp);

		void Blokkeer();
		void Deblokkeer(EldaRio Dialoog);
	}
}
