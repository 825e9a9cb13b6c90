/*
 * Represents a named post-processing recipe with a description and a ReceptInvoer. Any property
 * change inside the invoer is forwarded as an "Invoer" change of the recipe.
 */
using System.ComponentModel;
using System.Xml.Serialization;

namespace CylaZo.BlokDefinitie
{
	public class NabewerkingsRecept : INotifyPropertyChanged
	{
		#region properties

		private string mReceptNaam;
		public string ReceptNaam
		{
			get { return mReceptNaam; }
			set
			{
				string oldValue = ReceptNaam;
				mReceptNaam = value;
				if (oldValue != ReceptNaam)
				{
					OnPropertyChanged("ReceptNaam");
				}
			}
		}

		/// <summary>
		/// New recipes start with this placeholder description instead of null.
		/// </summary>
		private string mBeschrijving = "Omschrijving";
		public string Beschrijving
		{
			get { return mBeschrijving; }
			set
			{
				string oldValue = Beschrijving;
				mBeschrijving = value;
				if (oldValue != Beschrijving)
				{
					OnPropertyChanged("Beschrijving");
				}
			}
		}

		private ReceptInvoer mInvoer;
		public ReceptInvoer Invoer
		{
			get { return mInvoer; }
			set
			{
				ReceptInvoer oldValue = Invoer;
				mInvoer = value;
				if (oldValue != Invoer)
				{
					// Subscribes to the new invoer only when the reference changes, so later edits
					// inside it are reported on the recipe.
					Invoer.PropertyChanged += Invoer_PropertyChanged;
					OnPropertyChanged("Invoer");
				}
			}
		}

		#endregion

		#region constructors

		public NabewerkingsRecept()
		{
			// Assigned through the property so the new invoer is subscribed to.
			Invoer = new ReceptInvoer();
		}

		public NabewerkingsRecept(
			string receptNaam,
			ReceptInvoer invoer)
		{
			ReceptNaam = receptNaam;
			Invoer = invoer;
		}

		#endregion

		public NabewerkingsRecept Copy()
		{
			// Invoer is set through the property rather than the field, so the copied invoer gets
			// the copy's handler attached.
			return new NabewerkingsRecept
			       	{
			       		mReceptNaam = ReceptNaam,
			       		mBeschrijving = Beschrijving,
			       		Invoer = Invoer.Copy()
			       	};
		}

		private void Invoer_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			OnPropertyChanged("Invoer");
		}

		#region interface implementation

		public event PropertyChangedEventHandler PropertyChanged;

		protected virtual void OnPropertyChanged(string propertyName)
		{
			PropertyChangedEventHandler handler = PropertyChanged;
			if (handler != null)
			{
				handler(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		#endregion
	}
}
