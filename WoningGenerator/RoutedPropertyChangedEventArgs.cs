using System.ComponentModel;

namespace WoningGenerator {
	/// <summary>
	/// Event args voor INotifyPropertyChanged wanneer events worden doorgestuurd, met de oorspronkelijke afzender
	/// </summary>
	internal class RoutedPropertyChangedEventArgs : PropertyChangedEventArgs {

		/// <summary>
		/// This keeps the first sender when the event is raised again by a forwarding object.
		/// </summary>
		public object OriginalSender { get; private set; }

		public RoutedPropertyChangedEventArgs(string propertyName, object originalSender)
			: base(propertyName) {
			OriginalSender = originalSender;
		}
	}
}
