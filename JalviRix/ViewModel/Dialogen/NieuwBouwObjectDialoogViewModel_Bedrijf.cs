/*
 * Company-selection wizard page: it lists companies of type "Bedrijf/Instantie" that match a
 * search text, preselects the first hit and allows Next only while a company is chosen. Typing
 * feeds a subject whose throttled values rerun the search, so rapid keystrokes lead to a single
 * search.
 */
using System.Collections.Generic;
using JalviRix.BouwModel;
using System;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using JalviRix.ObjectenLaag;

namespace JalviRix.ViewModel.Dialogen
{
	public class NieuwBouwObjectDialoogViewModel_Bedrijf : WizardPage
	{
		private BouwObject _GekozenBedijf;

		private Dictionary<string, Guid> alleBedrijven = new Dictionary<string, Guid>();

		private string m_ZoekBedrijfTekst = "";

		private Subject<string> m_ZoekStrings = new Subject<string>();

		public ObservableCollectionEx<BouwObject> Bedrijven { get; private set; }

		public string ZoekBedrijfLabel => "Zoek bedrijf";

		public string ZoekBedrijfTekst
		{
			get
			{
				return m_ZoekBedrijfTekst;
			}
			set
			{
				if (value != m_ZoekBedrijfTekst)
				{
					m_ZoekBedrijfTekst = value;
					RaisePropertyChanged("ZoekBedrijfTekst");
					// Only changed values are pushed, so setting the same text again triggers no
					// search.
					m_ZoekStrings.OnNext(m_ZoekBedrijfTekst);
				}
			}
		}

		public BouwObject GekozenBedrijf
		{
			get
			{
				return _GekozenBedijf;
			}
			set
			{
				if (_GekozenBedijf != value)
				{
					_GekozenBedijf = value;
					RaisePropertyChanged("GekozenBedrijf");
					// Next is enabled exactly when a company is chosen; clearing the selection
					// disables it.
					base.KanVolgende = value != null;
				}
			}
		}

		public NieuwBouwObjectDialoogViewModel NieuwBouwObjectDialoogViewModel => base.Data as NieuwBouwObjectDialoogViewModel;

		public NieuwBouwObjectDialoogViewModel_Bedrijf(WizardData data)
			: base(data, "Selecteer bedrijf")
		{
		}

		private void FilterBakEvents()
		{
			// Throttle forwards a string only after 250 ms pass with no newer one, so typing "ab"
			// quickly searches once, for "ab".
			m_ZoekStrings.Throttle(TimeSpan.FromMilliseconds(250.0)).SubscribeOn(Scheduler.Immediate)
				.Subscribe(delegate (string s)
				{
					Context.SubmitUIOrNow(delegate
					{
						ZoekBedrijven(s);
					});
				});
		}

		internal void ZoekBedrijven(string filter)
		{
			Subject<Guid> subject = new Subject<Guid>();
			// Each Guid that GeefBouwObjectenGesorteerd pushes into this subject is resolved to a
			// building object and appended. The list is cleared after subscribing and before the
			// call that feeds it.
			subject.Subscribe(delegate (Guid b)
			{
				BouwObject item = BouwObjectDiensten.MaakOfZoekViaGuid(b);
				Bedrijven.Add(item);
			});
			Bedrijven.Clear();
			BouwObjectType bouwObjectType = BouwModel.BouwObjectType.GeefViaNaam("Bedrijf/Instantie");
			BouwObjectDiensten.GeefBouwObjectenGesorteerd(subject, filter, null, null, bouwObjectType, false, true);
			if (Bedrijven.Count > 0)
			{
				GekozenBedrijf = Bedrijven[0];
			}
		}

		internal override void Laad()
		{
			// Bedrijven must exist before ZoekBedrijven runs, since that method clears and fills
			// it.
			Bedrijven = new ObservableCollectionEx<BouwObject>();
			ZoekBedrijven("");
			FilterBakEvents();
		}

		public override void Cleanup()
		{
			base.Cleanup();
		}
	}
}
