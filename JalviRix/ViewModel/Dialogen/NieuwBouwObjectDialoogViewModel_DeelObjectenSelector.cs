/*
 * Wizard page for choosing the new building object's part objects: Laad builds a linking view over
 * all of its part-object types except the group-feature type, which the merk/serie page handles,
 * and Next follows the view's consistency event.
 */
using System.Collections.Generic;

namespace JalviRix.ViewModel.Dialogen
{
	public class NieuwBouwObjectDialoogViewModel_DeelObjectenSelector : WizardPage
	{
		public ViewModel.Main.KoppelingenViewModel KoppelingenViewModel { get; set; }

		public NieuwBouwObjectDialoogViewModel NieuwBouwObjectDialoogViewModel => base.Data as NieuwBouwObjectDialoogViewModel;

		public NieuwBouwObjectDialoogViewModel_DeelObjectenSelector(WizardData data)
			: base(data, "Kies deelobjecten")
		{
		}

		internal override void Laad()
		{
			BouwModel.BouwObjectType bouwObjectType = NieuwBouwObjectDialoogViewModel.BouwObject.BouwObjectType;
			// Works on a copy, so removing the group-feature type leaves the type's own collection
			// untouched.
			List<BouwModel.DeelObjectType> list = new List<BouwModel.DeelObjectType>(bouwObjectType.DeelObjectTypen);
			if (bouwObjectType.GroepsKenmerkType != null)
			{
				list.Remove(bouwObjectType.GroepsKenmerkType);
			}
			KoppelingenViewModel = ViewModel.Main.KoppelingenViewModel.MaakVoorNieuwBouwObjectDialoog(NieuwBouwObjectDialoogViewModel.BouwObject, list, true, null);
			KoppelingenViewModel.BouwObjectConsistent += delegate (bool b)
			{
				base.KanVolgende = b;
			};
			RaisePropertyChanged("KoppelingenViewModel");
		}

		public override void Cleanup()
		{
			base.Cleanup();
			// Assumes Laad has run; before that, KoppelingenViewModel is null.
			KoppelingenViewModel.Cleanup();
		}
	}
}
