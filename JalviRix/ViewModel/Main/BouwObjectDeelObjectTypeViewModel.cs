/*
 * Groups, for one BouwObject and one DeelObjectType, a GekoppeldeDeelObjecten child that the
 * constructor always builds and a DeelObjectenBak child that exists only when toonBakken is true.
 * ZetBouwObject swaps the BouwObject here and in the linked child, and Cleanup forwards to
 * whichever children exist.
 */
using JalviRix.BouwModel;
using JalviRix.ObjectenLaag;
using JalviRix.ViewModel.DeelObjectLijst;
using System;
using System.Collections.Generic;

namespace JalviRix.ViewModel.Main
{
	public class BouwObjectDeelObjectTypeViewModel : VullenViewModelBase
	{
		public DeelObjectType DeelObjectType
		{
			get;
			private set;
		}

		public BouwObject BouwObject
		{
			get;
			private set;
		}

		public KoppelingenViewModel KoppelingenViewModel
        {
			get;
			private set;
		}

		public BouwObjectDeelObjectTypeViewModel(KoppelingenViewModel koppelingen, BouwObject bouwobject, DeelObjectType dot, KoppelingenViewModelConfiguratie cfg,
			Dictionary<DeelObjectType, List<DeelObject>> mogelijkeDeelObjecten, bool toonBakken, Action<DeelObject> OnKoppelWijziging, Func<string,bool> toonDeelobjectRootFilter)
		{
			Configuratie = cfg;
			KoppelingenViewModel = koppelingen;
			DeelObjectType = dot;
			BouwObject = bouwobject;
			// When mogelijkeDeelObjecten is supplied, it must contain a key for this
			// DeelObjectType, because the dictionary indexer throws KeyNotFoundException
			// otherwise. A null dictionary passes null to the child instead.
			GekoppeldeDeelObjecten = new BouwObjectDeelObjectTypeDeelObjectenViewModel(BouwObject, DeelObjectType, cfg,
				mogelijkeDeelObjecten != null ? mogelijkeDeelObjecten[DeelObjectType] : null,
				OnKoppelWijziging);

			if (toonBakken)
			{
				DeelObjectenBak = new DeelObjectTypeBakViewModel(this, DeelObjectType, cfg, toonDeelobjectRootFilter);
			}
		}

		public void ZetBouwObject(BouwObject bouwobject)
		{
			BouwObject = bouwobject;
			GekoppeldeDeelObjecten.ZetBouwObject(bouwobject);
		}

		public override void Cleanup()
		{
			base.Cleanup();
			// DeelObjectenBak stays null when toonBakken was false, so it is checked before
			// cleanup. GekoppeldeDeelObjecten is always set by the constructor.
			if (DeelObjectenBak != null)
			{
				DeelObjectenBak.Cleanup();
			}
			GekoppeldeDeelObjecten.Cleanup();
		}

		public BouwObjectDeelObjectTypeDeelObjectenViewModel GekoppeldeDeelObjecten
		{
			get;
			private set;
		}

		public DeelObjectTypeBakViewModel DeelObjectenBak
		{
			get;
			private set;
		}

		public string Naam
		{
			get { return DeelObjectType.DhObjectType.AfbeeldNaam; }
		}

		public void ToonItemContainer()
		{
			DeelObject itemcontainer = DeelObjectDiensten.GeefItemContainer(DeelObjectType, true);
			// The details are shown only when GeefItemContainer returns an object whose
			// DhDeelObject is marked IsItemContainer.
			if (itemcontainer.DhDeelObject.IsItemContainer)
			{
				VulMediator.Instantie.DeelObjectDetails(itemcontainer);
			}
		}

		public KoppelingenViewModelConfiguratie Configuratie
		{
			get;
			set;
		}
	}
}
