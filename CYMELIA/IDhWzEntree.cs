namespace CYMELIA {
	/// <summary>
	/// Interface voor de basis van een wizard entree.
	/// Een entree zorgt voor het starten van de wizard.
	/// </summary>
	public interface IDhWzEntree {
		/// <summary>
		/// De pad-term waarin deze wizard wordt geplaatst in geval
		/// van een selectieve wizard.
		/// </summary>
		string Naam {
			// Getter only: implementers supply the path term once, and callers cannot rename the
			// wizard through this interface.
			get;
		}

		/// <summary>
		/// Start de wizard
		/// </summary>
		/// <param name="Target">Mag NULL zijn of het object waarop de wizard toegepast wordt.</param>
		/// <param name="Communicatie">Mag NULL zijn of het communicatie object voor het wizard proces</param>
		DhWzResultaat Start(DhObject.DhInstantie Target, DhWzCommunicatie Communicatie);
	}
}
