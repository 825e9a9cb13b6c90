using System.Collections.Generic;

namespace CYMELIA {
	/// <summary>
	/// Interface voor een wizard lader, welke wizards kunnen opstarten
	/// met gebruik van een entree.
	/// </summary>
	/// <see cref="IDhWzEntree"/>
	public interface IDhWzLader {
		/// <summary>
		/// De naam
		/// </summary>
		string Naam {
			// Getter only, so callers read the loader name but never change it.
			get;
		}

		/// <summary>
		/// Voert een wizard uit.
		/// </summary>
		bool Execute();

		/// <summary>
		/// Alleen voor alle voorkomens
		/// </summary>
		bool Execute(Dictionary<string, object> Args);

		/// <summary>
		/// Voert een wizard uit
		/// Kan NULL of het object zijn waarop de wizard toepasbaar is.
		/// </summary>
		bool Execute(DhObject.DhInstantie Target);

		/// <summary>
		/// Voert een wizard uit
		/// Kan NULL of het object zijn waarop de wizard toepasbaar is.
		/// </summary>
		bool Execute(DhObject.DhInstantie Target, Dictionary<string, object> Args);

		/// <summary>
		/// De tekstuele weergave van deze wizard lader.
		/// </summary>
		string ToString();
	}
}
