using System.ComponentModel;

namespace CylaZo.BlokDefinitie
{
	/// <summary>
	/// De PropertyValueChangedEventArgs uitgebreid naar een eventaruments klasse waarmee we de oude en de nieuwe waarde kunnen bijhouden.
	/// </summary>
	internal class PropertyValueChangedEventArgs : PropertyChangedEventArgs
	{
		/// <summary>
		/// Geeft de oude waarde terug die werd doorgesynchroniseerd naar andere formulieren
		/// </summary>
		public object OldValue { get; private set; }

		/// <summary>
		/// Geeft de nieuwe waarde die werd doorgesynchroniseerd naar andere formulieren
		/// </summary>
		public object NewValue { get; private set; }

		/// <summary>
		/// Initialiseert een nieuw exemplaar van de gegeven waarden
		/// </summary>
		/// <param name="propertyName">Naam van de waarde die wordt gesynchroniseerd</param>
		/// <param name="oldValue">De waarde die werd doorgesynchroniseerd</param>
		/// <param name="newValue">De nieuwe waarde die werd doorgesynchroniseerd</param>
		public PropertyValueChangedEventArgs(string propertyName, object oldValue, object newValue)
			: base(propertyName)
		{
			// The old and new values are kept as given, so listeners can compare them or undo a
			// change. Either one may be null, for example when a value is set for the first time.
			this.OldValue = oldValue;
			this.NewValue = newValue;
		}
	}
}
