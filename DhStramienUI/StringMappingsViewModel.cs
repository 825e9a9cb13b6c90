/*
 * Edits a list of string mappings through one wrapper view model per mapping. ZetMappings wraps
 * each stored mapping in order. Adding and removing keep the stored list and the wrapper list at
 * matching positions, and each change marks the stored list as changed. Bindings receive a copy
 * sorted by Bron, while removal works on the unsorted positions.
 */
using LorsaLin;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;

namespace DhStramienUI
{
	public class StringMappingsViewModel : INotifyPropertyChanged
	{
		ObservableCollection<StringMappingViewModel> mMappings;
		DhStringMappings mStringMappings;
		StringMappingViewModel mHuidigeMapping;

		public StringMappingsViewModel()
		{
			mMappings = new ObservableCollection<StringMappingViewModel>();
			mStringMappings = null;
			mHuidigeMapping = null;
		}
		#region properties
		public ObservableCollection<StringMappingViewModel> Mappings
		{
			get 
			{
				// Each read returns a new collection sorted by Bron, so changes made to the
				// returned collection do not reach mMappings.
				return new ObservableCollection<StringMappingViewModel>(mMappings.OrderBy(p => p.Bron));
			}
			set { mMappings = value; }
		}

		public bool ToevoegenMag
		{
			get 
			{
				return mStringMappings != null;
			}
		}

		public bool VerwijderenMag
		{
			get 
			{
				if (mHuidigeMapping == null)
					return false;
				return true;
			}
		}

		public StringMappingViewModel HuidigeMapping
		{
			get 
			{
				return mHuidigeMapping;
			}
			set 
			{
				mHuidigeMapping = value;
				OnPropertyChanged(nameof(VerwijderenMag));
			}
		}

		public bool ErIsEenMapping
		{ 
			get
			{
				return mStringMappings != null; 
			}
		}

		#endregion

		#region Methodes

		public void ZetMappings(DhStringMappings _Mappings)
		{
			mStringMappings = _Mappings;
			mMappings = new ObservableCollection<StringMappingViewModel>();
			if (mStringMappings != null)
			{
				for (int inx=0; inx < mStringMappings.Count; inx++)
				{
					StringMappingViewModel _Mapping = new StringMappingViewModel(mStringMappings[inx]);
					// This attaches whatever MappingGewijzigd holds at this moment, so wrappers
					// created before that field is assigned get no handler from it.
					_Mapping.MappingGewijzigd += MappingGewijzigd;
					mMappings.Add(_Mapping);
				}
			}
			OnPropertyChanged(nameof(Mappings));
			OnPropertyChanged(nameof(ToevoegenMag));
			OnPropertyChanged(nameof(ErIsEenMapping));
		}

		public void VoegStringMappingToe()
		{
			DhStringMapping _NieuweMapping = new DhStringMapping();
			_NieuweMapping.Bron = "Nieuw";
			_NieuweMapping.Doel = "Nieuw";
			// This requires ZetMappings to have supplied a list, which is the condition
			// ToevoegenMag reports.
			mStringMappings.Add(_NieuweMapping);
			mStringMappings.WijzigStatus = eWijzigStatus.DhGewijzigd;
			StringMappingViewModel _Mapping = new StringMappingViewModel(_NieuweMapping);
			_Mapping.MappingGewijzigd += MappingGewijzigd;
			mMappings.Add(_Mapping);
			OnPropertyChanged(nameof(Mappings));
		}

		public void VerwijderStringMapping()
		{
			// The index is looked up in the stored list by the selected mapping's ObjectId and
			// reused for mMappings, which works because both lists are filled in the same order. A
			// selection is required here, as VerwijderenMag reports.
			int _Index = mStringMappings.IndexOf(mHuidigeMapping.ObjectId);
			mStringMappings.WijzigStatus = eWijzigStatus.DhGewijzigd;
			mStringMappings.RemoveAt(_Index);
			mMappings.RemoveAt(_Index);
			// Clearing the selection turns removal off until another mapping is chosen.
			mHuidigeMapping = null;
			OnPropertyChanged(nameof(Mappings));
			OnPropertyChanged(nameof(VerwijderenMag));
		}

		#endregion

		#region events

		public StringMappingViewModel.MappingGewijzigdHandler MappingGewijzigd;

		public event PropertyChangedEventHandler PropertyChanged;
		protected virtual void OnPropertyChanged(string propertyName)
		{
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
		#endregion
	}
}
