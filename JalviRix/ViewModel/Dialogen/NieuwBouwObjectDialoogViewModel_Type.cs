/*
 * Wizard page for picking the kind of building object. Laad enables Next at once because Type
 * always holds a value, starting at Normaal, and the wizard reads Type on closing to set the
 * popularity.
 */
namespace JalviRix.ViewModel.Dialogen
{
	public class NieuwBouwObjectDialoogViewModel_Type : WizardPage
	{
		private NieuwBouwObjectDialoogViewModel_TypeEnum _Type;

		public enum NieuwBouwObjectDialoogViewModel_TypeEnum
		{
			Normaal,
			SubMetCad,
			SubZonderCad,
			Raamkraam
		}

		public NieuwBouwObjectDialoogViewModel NieuwBouwObjectDialoogViewModel => base.Data as NieuwBouwObjectDialoogViewModel;

		public NieuwBouwObjectDialoogViewModel_TypeEnum Type
		{
			get
			{
				return _Type;
			}
			set
			{
				_Type = value;
				RaisePropertyChanged("Type");
			}
		}

		public NieuwBouwObjectDialoogViewModel_Type(WizardData data)
			: base(data, "Bouwobject type")
		{
		}

		internal override void Laad()
		{
			base.KanVolgende = true;
		}

		public override void Cleanup()
		{
			base.Cleanup();
		}
	}
}
