using System.ComponentModel;

namespace CylaZo.BlokDefinitie
{
	/// <summary>
	/// De PropertyChangedEventArgs uitgebreid naar een eventaruments klasse waarmee we de origineel afzender kunnen bij houden.
	/// </summary>
	internal class RoutedPropertyChangedEventArgs : PropertyChangedEventArgs
	{
		/// <summary>
		/// Geeft de origineel afzender terug die werd doorgesynchroniseerd naar andere formulieren
		/// </summary>
		public object OriginalSender { get; private set; }

		/// <summary>
		/// Initialiseert een nieuw exemplaar van de gegeven waarden
		/// </summary>
		/// <param name="propertyName">Naam van de waarde die wordt gesynchroniseerd</param>
		/// <param name="originalSender">De originele afzender die werd doorgesynchroniseerd</param>
		public RoutedPropertyChangedEventArgs(string propertyName, object originalSender)
			: base(propertyName)
		{
			// The original sender travels with the event so that forms receiving the forwarded
			// notice can recognise their own change and not pass it on again.
			this.OriginalSender = originalSender;
		}
	}
}
