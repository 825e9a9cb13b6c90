/*
 * Builds the choice list for a default layout: every combination of one evaluated part object per
 * class on a building object becomes a candidate. The candidates are sorted, filtered by search
 * text and, once one is chosen, turned back into one part object per part-object type. Maak must
 * run first, since it sets HuidigeBot and AlleEBOs, which FilterEBOs and GeefGekozenDeelObjecten
 * read.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using JalviRix.BouwModel;
using DhObject;

namespace JalviRix.ViewModel.Dialogen
{
	public class KiesDefaultOpbouwEboViewModel : DialoogViewModel
	{
		private EboViewModel m_GekozenEBO;

		private string mZoekTekst;
		
		/// <summary>
		/// Returns null when nothing is chosen. Otherwise each part-object type of HuidigeBot maps
		/// to a one-element list holding MaakOfZoek's result for the chosen candidate's first part
		/// object with that type's class id, or for null if none matches.
		/// </summary>
		public Dictionary<DeelObjectType, List<DeelObject>> GeefGekozenDeelObjecten()
		{
			Dictionary<DeelObjectType, List<DeelObject>> result = new Dictionary<DeelObjectType, List<DeelObject>>();
			if (GekozenEBO == null)
			{
				return null;
			}
			List<DhDeelObject> list = GekozenEBO.GeefDeelObjecten();
			foreach (DeelObjectType d in HuidigeBot.DeelObjectTypen)
			{
				DeelObject key = DeelObject.MaakOfZoek(list.Where((DhDeelObject a) => a.KlasseId == d.DhObjectType.KlasseId).FirstOrDefault(), d);
				List<DeelObject> list2 = new List<DeelObject>();
				list2.Add(key);
				result.Add(d, list2);
			}
			return result;
		}

		public EboViewModel GekozenEBO
		{
			get
			{
				return m_GekozenEBO;
			}
			set
			{
				m_GekozenEBO = value;
				RaisePropertyChanged("GekozenEBO");
			}
		}

		public ObservableCollectionEx<EboViewModel> AlleEBOs { get; private set; }

		public ObservableCollectionEx<EboViewModel> EBOs { get; private set; }

		public string ZoekTekst
		{
			get
			{
				return mZoekTekst;
			}
			set
			{
				mZoekTekst = value;
				RaisePropertyChanged("ZoekTekst");
				FilterEBOs();
			}
		}

		/// <summary>
		/// Builds the Cartesian product recursively: it takes the first group and, for each of its
		/// part objects, recurses on a copy of the partial list extended by that object and on the
		/// remaining groups. Example: groups {a1, a2} and {b1} yield [a1, b1] and [a2, b1]; with no
		/// groups, one candidate is made from the empty list. The copies keep sibling branches from
		/// sharing lists.
		/// </summary>
		private static void Combineer(List<DhDeelObject> partieleEbo, List<EboViewModel> viewModels, List<IGrouping<Guid, DhDeelObject>> groepen)
		{
			if (groepen.Count > 0)
			{
				List<IGrouping<Guid, DhDeelObject>> list = new List<IGrouping<Guid, DhDeelObject>>(groepen);
				IGrouping<Guid, DhDeelObject> item = list[0];
				list.RemoveAt(0);
				{
					foreach (DhDeelObject item2 in item)
					{
						Combineer(new List<DhDeelObject>(partieleEbo) { item2 }, viewModels, list);
					}
					return;
				}
			}
			EboViewModel item3 = EboViewModel.Maak(partieleEbo);
			viewModels.Add(item3);
		}

		private BouwObjectType HuidigeBot { get; set; }

		public static KiesDefaultOpbouwEboViewModel Maak(BouwObject opbouwBouwObject)
		{
			KiesDefaultOpbouwEboViewModel kiesDefaultOpbouwEboViewModel = new KiesDefaultOpbouwEboViewModel();
			kiesDefaultOpbouwEboViewModel.HuidigeBot = opbouwBouwObject.BouwObjectType;
			List<EboViewModel> ebOs = BepaalEBOs(opbouwBouwObject);
			kiesDefaultOpbouwEboViewModel.AlleEBOs = new ObservableCollectionEx<EboViewModel>(ebOs);
			kiesDefaultOpbouwEboViewModel.FilterEBOs();
			return kiesDefaultOpbouwEboViewModel;
		}

		private static List<EboViewModel> BepaalEBOs(BouwObject opbouwBouwObject)
		{
			IEnumerable<IGrouping<Guid, DhDeelObject>> source = from deelobject in opbouwBouwObject.DhBouwObject.GeefGeevalueerdeDeelObjecten().OfType<DhDeelObject>().ToList()
				group deelobject by deelobject.KlasseId;
			List<EboViewModel> result = new List<EboViewModel>();
			Combineer(new List<DhDeelObject>(), result, source.ToList());
			result.Sort(EboViewModel.Compare);
			return result;
		}

		/// <summary>
		/// After the first call this refills the same EBOs instance instead of replacing it, and it
		/// enables OK only when at least one candidate matches the search text.
		/// </summary>
		private void FilterEBOs()
		{
			if (EBOs == null)
			{
				EBOs = new ObservableCollectionEx<EboViewModel>();
			}
			else
			{
				EBOs.Clear();
			}
			for (int i = 0; i < AlleEBOs.Count; i++)
			{
				if (AlleEBOs[i].VoldoetAan(mZoekTekst))
				{
					EBOs.Add(AlleEBOs[i]);
				}
			}
			KanOk = EBOs.Count > 0;
		}

		private class DeelobjectGroup
		{
			public IEnumerable<DhDeelObject> DeelObjecten;

			public Guid KlasseId = Guid.Empty;
		}
	}
}
