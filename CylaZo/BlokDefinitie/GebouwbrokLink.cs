/*
 * Base for objects that refer to one Gebouwbrok and report changes to bindings. Setting the
 * reference raises change notices for the reference itself and for the two type-test properties
 * derived from it.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;


namespace CylaZo.BlokDefinitie
{
	public abstract class GebouwbrokLink : INotifyPropertyChanged
	{
		#region Gebouwbrok
		private Gebouwbrok mGebouwbrok;
		public Gebouwbrok Gebouwbrok
		{
			get { return this.mGebouwbrok; }
			set
			{
				var lOldvalue = this.Gebouwbrok;
				this.mGebouwbrok = value;
				// Notifies only when the value differs, so assigning the same one raises no
				// events.
				if ( lOldvalue != this.Gebouwbrok )
				{
					this.OnPropertyChanged( "Gebouwbrok" );
					this.OnPropertyChanged( "IsGebouwdeelLink" );
					this.OnPropertyChanged( "IsMateriaalbrokLink" );
				}
			}
		}
		#endregion Gebouwbrok
		
		#region bool Gebouwdeel / Materiaalbrok
		/// <summary>
		/// Both flags are false while Gebouwbrok is null, because an "is" test fails on null.
		/// </summary>
		public bool IsGebouwdeelLink => this.Gebouwbrok is Gebouwdeel;
		public bool IsMateriaalbrokLink => this.Gebouwbrok is Materiaalbrok;
		#endregion bool Gebouwdeel / Materiaalbrok
		
		#region INotifyPropertyChanged
		public event PropertyChangedEventHandler PropertyChanged;
		protected virtual void OnPropertyChanged( [CallerMemberName] string propertyName = null )
		{
			// With no subscribers, this does nothing.
			this.PropertyChanged?.Invoke( this, new PropertyChangedEventArgs( propertyName ) );
		}
		#endregion INotifyPropertyChanged
	}
}
