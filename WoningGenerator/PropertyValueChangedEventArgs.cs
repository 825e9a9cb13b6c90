using System.ComponentModel;

namespace WoningGenerator {

	/// <summary>
	/// Event args voor het wijzigen van een property, met de oude en nieuwe waarde
	/// </summary>
	internal class PropertyValueChangedEventArgs : PropertyChangedEventArgs {
		
		/// <summary>
		/// The values are passed as object, so value types arrive boxed.
		/// </summary>
		public object OldValue { get; private set; }
		public object NewValue { get; private set; }

		/// <summary>
		/// The values are set once here; the setters are private.
		/// </summary>
		public PropertyValueChangedEventArgs(string propertyName, object oldValue, object newValue)
			: base(propertyName) {
			OldValue = oldValue;
			NewValue = newValue;
		}
	}
}
