/*
 * Writes a value edited in the view into the item that one kenmerk of a bouwobject holds for a
 * property. The DeelWaarde given to Maak chooses which part of the item is set: the actual,
 * forfaitaire or default value. ZetWaarde builds the write as a delegate. When a hard value would
 * overwrite ranges the item already has, it asks the user first, then hands the delegate to
 * VoorIederItem, which gets or creates the item, applies the write and sends the changed and dirty
 * events. Setting boolean true on the approval item also fills the related user and date items.
 */
using LorsaLin;

using JalviRix.BouwModel;
using JalviRix.ViewModel.Events;
using JalviRix.ViewModel.Matrix;

using DhObject;
using System;
using System.Security.Principal;

namespace JalviRix.ViewModel.Items.WaardeProvider
{
	public class BouwObjectKenmerkWaardeProvider : BouwObjectKenmerkAlgemeenProvider
	{
		/// <summary>
		/// The kenmerk whose item is read, created and removed; it is set by Maak, and every method
		/// here dereferences it.
		/// </summary>
		private Kenmerk m_kenmerk;

		public BouwObjectKenmerkWaardeProvider(ItemEigenschap eigenschap) : base(eigenschap)
		{
		}

		public static BouwObjectKenmerkWaardeProvider Maak(BouwObjectKenmerkItemViewModel viewmodel, BouwObject bouwobject, Kenmerk kenmerk, BouwObjectInstantie instantie, Item.DeelWaarde waarde, ItemEigenschap eigenschap)
		{
            return new BouwObjectKenmerkWaardeProvider(eigenschap) { m_bouwobject = bouwobject, m_kenmerk = kenmerk, m_bouwObjectInstantie = instantie, m_ItemViewModel = viewmodel, m_DeelWaarde = waarde };
        }

		/// <summary>
		/// Returns false when the user declines the overwrite. Nothing is then written, and an
		/// ItemOngeldig change event is sent for the property instead.
		/// </summary>
		public override bool ZetWaarde(object waarde)
		{
            Action func = delegate()
			{
				VoorIederItem(null, null, delegate(Item item)
				{
					// Writing the actual value clears default, forfaitaire and both ranges,
					// leaving one source for the value; the forfaitaire and default branches leave
					// the ranges as they are.
					if (m_DeelWaarde == Item.DeelWaarde.ItemWaarde)
					{
						if (GeefWaardeType() == LorsaLin.eItemWaardeType.DhOpbouw)
						{
							Console.WriteLine("ZetWaarde met Opbouw?");
						}
						item.DhItem.Waarde=waarde;						
						item.DhItem.DefaultWaarde=null;
						item.DhItem.ForfaitaireWaarde=null;
						item.DhItem.BouwkundigBereik=null;						
						item.DhItem.CourantBereik=null;


						// Only a boolean true starts the approval stamping; false or a value of
						// another type leaves the user and date items untouched.
						if (waarde is bool ifWaar && ifWaar==true)
                        {
							ZetGoedgekeurdeCylebexObjectenOpGebruikersNaamEnDatum(item);
                        }

                    }
					else if (m_DeelWaarde == Item.DeelWaarde.ItemForfaitaire)
					{
						item.DhItem.ForfaitaireWaarde = waarde;
						item.DhItem.DefaultWaarde = null;
						item.DhItem.Waarde = null;
					}
					else if (m_DeelWaarde == Item.DeelWaarde.ItemDefault)
					{
						item.DhItem.DefaultWaarde = waarde;
						item.DhItem.Waarde = null;
						item.DhItem.ForfaitaireWaarde = null;
					}

					// The cache is cleared before Refresh so the refresh does not read the old
					// cached value.
					item.DhItem.WijzigStatus = LorsaLin.eWijzigStatus.DhGewijzigd;
					m_Cache = null;
					Refresh(false, false);
				}, null, m_DeelWaarde, false);
			};
			bool uitvoeren = true;
            // The question is asked only for the actual value and only when an existing item has
            // its own bouwkundig or courant range; if the item is missing, the write goes ahead
            // without asking.
            if (m_DeelWaarde == Item.DeelWaarde.ItemWaarde)
            {
                Item i=m_kenmerk.GeefItem(GeefItemEigenschap());
				if (i != null)
				{
					if (i.DhItem.HeeftEigenBouwkundigBereik|| i.DhItem.HeeftEigenCourantBereik)
					{
						bool gevraagd = false;
						uitvoeren = false;
						GebruikerVraagEvent.Stuur("De gevulde waarde zal aanwezige bereiken bij dit kenmerk overschrijven. Doorgaan?", "Harde waarde invullen",System.Windows.MessageBoxButton.YesNo, delegate (System.Windows.MessageBoxResult r)
						{
							if(r== System.Windows.MessageBoxResult.Yes)
                            {
								uitvoeren = true;
                            }
							gevraagd = true;
						});

						// The answer arrives through a callback, so this loop checks every 10 ms
						// until the callback has run, blocking the calling thread until then.
						while (!gevraagd)
							System.Threading.Thread.Sleep(10);

					}
				}
            }

			if (uitvoeren)
				func();
			else
				EigenschapGewijzigdEvent.Stuur(GeefItemEigenschap(), Item.DeelWaarde.ItemOngeldig, m_kenmerk, false, m_bouwobject);
			

            return uitvoeren;
		}

        /// <summary>
        /// When the item named CYLEBEX_goedgekeurd is set true, fills CYLEBEX_gebruiker with the Windows
        /// account name and CYLEBEX_datum with today's date, creating either item if missing. Values
        /// already present are kept.
        /// </summary>
        private void ZetGoedgekeurdeCylebexObjectenOpGebruikersNaamEnDatum(Item item)
        {
			// Only items on a DhKenmerk or DhGroepsKenmerk named CYLEBEX_goedgekeurd, compared
			// without case, qualify.
			if (item.DhItem.DbObject is DhKenmerk || item.DhItem.DbObject is DhGroepsKenmerk)
            {
				if (item.Naam.Equals("CYLEBEX_goedgekeurd", StringComparison.CurrentCultureIgnoreCase))
				{
					ItemEigenschap gebruikerEigenschap = m_bouwobject.BouwObjectType.GeefItemEigenschapViaNaam("CYLEBEX_gebruiker");
					if (gebruikerEigenschap != null)
					{
						Item gebruikerItem = m_kenmerk.GeefItem(gebruikerEigenschap);
						if (gebruikerItem == null)
						{
							gebruikerItem = ObjectenLaag.ItemDiensten.MaakDeelObjectItem(m_bouwobject, gebruikerEigenschap, m_kenmerk);
						}

						if (gebruikerItem != null)
						{
							// For the user name, an empty string counts as missing; the date item
							// below is filled only when its value is null.
							if (gebruikerItem.DhItem.Waarde == null || string.IsNullOrEmpty((string)gebruikerItem.DhItem.Waarde))
							{
								gebruikerItem.DhItem.Waarde = WindowsIdentity.GetCurrent().Name;
								EigenschapGewijzigdEvent.Stuur(gebruikerEigenschap, Item.DeelWaarde.ItemOngeldig, m_kenmerk, false, m_bouwobject);
							}
						}
					}

					ItemEigenschap datumEigenschap = m_bouwobject.BouwObjectType.GeefItemEigenschapViaNaam("CYLEBEX_datum");
					if (datumEigenschap != null)
					{
						Item datumItem = m_kenmerk.GeefItem(datumEigenschap);
						if (datumItem == null)
						{
							datumItem = ObjectenLaag.ItemDiensten.MaakDeelObjectItem(m_bouwobject, datumEigenschap, m_kenmerk);
						}

						if (datumItem != null && datumItem.DhItem.Waarde == null)
						{
							datumItem.DhItem.Waarde = DateTime.Now.Date;
							EigenschapGewijzigdEvent.Stuur(datumEigenschap, Item.DeelWaarde.ItemOngeldig, m_kenmerk, false, m_bouwobject);
						}
					}
				}
			}
		}



		/// <summary>
		/// Returns the kenmerk's own item for this property and returns an existing one unchanged.
		/// A new item first takes the inheritable properties of the item from GeefItem when
		/// kopieerBestaandeWaarde is set.
		/// </summary>
		private Item GeefOfMaakItem(bool kopieerBestaandeWaarde)
        {
			Item i = m_kenmerk.GeefItem(GeefItemEigenschap());
			if (i == null)
			{
				i = ObjectenLaag.ItemDiensten.MaakDeelObjectItem(m_bouwobject, GeefItemEigenschap(), m_kenmerk);
				if (kopieerBestaandeWaarde)
					ObjectenLaag.ItemDiensten.KopieerTeErvenItemEigenschappen(i, GeefItem(), false, false);
			}

			return i;
		}

		/// <summary>
		/// Ignores both filters and the onderliggend action, applying itemFunctie once to a single
		/// item. If the kenmerk is not used uniquely by the bouwobject's type, nothing is written
		/// and no events are sent, yet ZetWaarde still returns true.
		/// </summary>
		public override void VoorIederItem(Func<Item, Feedback> magItem, Func<Item, Feedback> magOnderliggendItem, Action<Item> itemFunctie, Action<Item> onderliggendItemFunctie, Item.DeelWaarde waarde, bool kopieerBestaandeWaarde)
		{
			if (!ObjectenLaag.BouwObjectDiensten.WordtUniekGebruikt(m_kenmerk, m_bouwobject.BouwObjectType))
				return;

			Item i = GeefOfMaakItem(kopieerBestaandeWaarde);
			itemFunctie(i);

			EigenschapGewijzigdEvent.Stuur(GeefItemEigenschap(), waarde, m_kenmerk, false, m_bouwobject);
			DirtyEvent.Stuur();
		}

		/// <summary>
		/// Removes the kenmerk's item and sends the change event with its flag set to true, where
		/// writes send false.
		/// </summary>
		public override void VerwijderWaarde()
		{
			ObjectenLaag.ItemDiensten.VerwijderDeelObjectItem(GeefItem(), m_kenmerk, true);
			EigenschapGewijzigdEvent.Stuur(GeefItemEigenschap(), Item.DeelWaarde.ItemOngeldig, m_kenmerk, true, m_bouwobject);
		}
	}
}
