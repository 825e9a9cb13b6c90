/*
 * Base for value providers that read a value from a model Item and cache it with a status and a
 * message. Refresh fills the cache: an ItemVerzameling must have agreeing sub-items, otherwise
 * GeefWaardeVoorRefresh takes the value, forfaitaire or default part of the shadow item as
 * m_DeelWaarde selects. GeefWaarde refreshes lazily on first read, while ZetNieuwItem and
 * ZetDeelWaarde swap the source and refresh again.
 */
using LorsaLin;
using JalviRix.BouwModel;
using JalviRix.ObjectenLaag;
using System;

namespace JalviRix.ViewModel.Items.WaardeProvider
{
	public abstract class WaardeItemProvider : WaardeProvider
	{
		protected Item m_Item;
		protected ItemEigenschap m_ItemEigenschap;
		protected Item.DeelWaarde m_DeelWaarde = Item.DeelWaarde.ItemWaarde;
		protected ItemViewModel m_ItemViewModel;

		protected object m_Cache;
		protected eItemWaardeStatus m_CacheStatus;
		/// <summary>
		/// False until a Refresh completes and cleared again by ZetDeelWaarde; GeefWaarde uses it
		/// to load the value on first read.
		/// </summary>
		protected bool m_CacheGezet = false;
		protected string m_CacheMelding = "";

		protected WaardeItemProvider(ItemEigenschap eigenschap)
		{
			m_ItemEigenschap = eigenschap;
		}

		public override AlgemeenObject GeefObjectContext()
		{
			return m_ItemViewModel.ObjectContext;
		}

		public override Item GeefItem()
		{
			return m_Item;
		}

		public override string GeefMelding()
		{
			return m_CacheMelding;
		}

		internal override eItemWaardeStatus GeefWaardeStatus()
		{
			return m_CacheStatus;
		}

		public override void ZetNieuwItem(Item nieuwItem, bool trace)
		{
			m_Item = nieuwItem;

			// A hidden provider only takes the new item; its cache keeps the old value until a
			// later Refresh.
			if (IsZichtbaar==false)
				return;

			if (nieuwItem.HeeftMethode==false)
			{
				Refresh(false, trace);
				return;
			}

			// In trace mode the status is determined anew before Refresh reads it.
			if (trace && nieuwItem.DhItem!=null)
			{			
				nieuwItem.DhItem.BepaalWaardeStatus();
			}

			eItemWaardeType t = nieuwItem.Eigenschap.GeefWaardeType();
			
			
			Refresh(false, trace);
			return;
		}

		public virtual object BerekenMethodeWaarde(Item item, out string errormelding, out eItemWaardeStatus waardestatus, bool trace)
		{
			try
			{
				// With calculation off and not tracing, an item whose status still needs
				// calculating yields null and DhOnbepaald rather than its stored value.
				if (trace==false && Context.Doorrekenen==false)
				{
					if (item.DhItem != null && LorsaLin.DhWaarde.MoetBerekend(item.DhItem.WaardeStatus))
					{
						errormelding = "Waarde moet berekend worden, maar rekenen staat uit.";						
						waardestatus = eItemWaardeStatus.DhOnbepaald;
						return null;
					}
				}

				DhResultaat resultaat;				

				if (item.DhItem.Methode!=null)
				{
					object res = null;

					// Trace mode runs the method again, but only on DhItemEigenschap items; others
					// get a failed result. The fresh result is compared with the stored value by
					// reference and, for two IDhBasisObject values, by Equals, and any difference
					// is put before the message.
					if (trace)
					{
						if (item.DhItem is DhObject.DhItemEigenschap)
						{
							DhBasisVariabelen vars = null;
							DhObject.DhAbsoluteReferentieLijst al = null;
							resultaat = item.DhItem.Methode.VoerUit(item.DhItem.DbObject, 0, ref res, ref vars, ref al);
						}
						else
						{
							resultaat = new DhResultaat();
							resultaat.Resultaat = false;
						}

						object methodewaarde = ItemDiensten.GeefDhItemWaarde(item.DhItem, "WaardeItemProvider::BerekenMethodeWaarde");
						string diagnose = "";
						if (res!=methodewaarde)
						{
							if ((res is IDhBasisObject)&& (methodewaarde is IDhBasisObject))
							{
								IDhBasisObject r_o = res as IDhBasisObject;
								IDhBasisObject m_o = methodewaarde as IDhBasisObject;

								if (!r_o.Equals(m_o))
									diagnose += "VoerUit en Waarde verschillend van waarde (DhBasis objecten\n";
							}
							else
								diagnose += "VoerUit en Waarde verschillend van waarde\n";
						}

						waardestatus = item.DhItem.WaardeStatus;
						if (resultaat.Resultaat)
						{
							errormelding = diagnose + "(resultaat ok)";
							return res;
						}

						errormelding = resultaat.Melding;
						if (errormelding == "")
							errormelding = "(resultaat fout)";
						errormelding = diagnose + errormelding;
						// The computed value is returned even when the method failed; only the
						// message tells the cases apart.
						return res;
					}
					else
					{
						errormelding = "Kies herbereken om eventuele foutmeldingen te zien";
						res = ItemDiensten.GeefDhItemWaarde(item.DhItem, "BerekenMethodeWaarde");
						waardestatus = item.DhItem.WaardeStatus;
						return res;
					}				
				}

				errormelding = "(niet berekend)";
				object r = ItemDiensten.GeefDhItemWaarde(item.DhItem, "BerekenMethodeWaardeNietBerekend");
				waardestatus = item.DhItem.WaardeStatus;
				return r;
			}
			catch (Exception e)
			{
				// Any exception becomes a null value with DhOnbepaald status and is logged, so
				// Refresh callers do not see it.
				errormelding = "exceptie" + e.ToString();
				waardestatus = LorsaLin.eItemWaardeStatus.DhOnbepaald;
				Context.Log("WaardeItemProvider:BerekenMethodeWaarde exceptie " + e.ToString());
				return null;
			}
		}

		public override void Refresh(bool background, bool trace)
		{
			// Under a debugger a console note is written when called off the object thread; the
			// refresh still goes on.
			if (System.Diagnostics.Debugger.IsAttached)
            {
				if (Context.IsObjectThread()==false)
					System.Console.WriteLine("Ophalen van " + GeefItemEigenschap().Naam + "vanuit de UI thread: overgeslagen");
			}

            m_CacheMelding = "";

			var schaduw=GeefSchaduwItem();

			if (m_Item is ItemVerzameling verz)
			{
				m_Cache = null;

				try 
				{
					object waarde = null;
					bool eerste_waarde = true;
					string waarde_melding = "";
					// Example: sub-item values 5, 5, 7 keep 5 until 7 differs; the message then
					// lists the sub-item messages gathered so far and the status becomes
					// DhOnbepaald.
					foreach (var i in verz.ItemVerzamelingItems)
					{
						string melding;
						object w=BerekenMethodeWaarde(i, out melding, out m_CacheStatus, trace);

						waarde_melding += melding + "\n";

						if (eerste_waarde)
						{
							waarde = w;
							m_CacheStatus = i.DhItem.WaardeStatus;
							eerste_waarde = false;
						}
						else
						{
							if (!Equals(waarde, w))
							{
								m_CacheMelding = "Meerdere items hebben verschillende waarden\n" + waarde_melding;
								m_CacheStatus = LorsaLin.eItemWaardeStatus.DhOnbepaald;
								// This return leaves m_Cache null and skips m_CacheGezet and
								// NieuweWaardeOpgehaald, so the next GeefWaarde refreshes again.
								return;
							}
						}
					}
					m_Cache = waarde;
				}
				catch(Exception ex)
				{
					m_CacheMelding = "Exceptie bij meerdere items: " + ex.ToString();
					m_CacheStatus = LorsaLin.eItemWaardeStatus.DhOnbepaald;
				}
				
			}
			else
				GeefWaardeVoorRefresh(trace);

			// Reached after a single item, an agreeing collection or a caught exception; listeners
			// are then told a new value is cached.
			m_CacheGezet = true;
			NieuweWaardeOpgehaald();
		}

        private void GeefWaardeVoorRefresh(bool trace)
        {
			var schaduw = GeefSchaduwItem();
			if (schaduw == null)
				schaduw = GeefItem();

			// Any other DeelWaarde leaves the cache as it was.
			if (m_DeelWaarde == Item.DeelWaarde.ItemWaarde)
				m_Cache = BerekenMethodeWaarde(schaduw, out m_CacheMelding, out m_CacheStatus, trace);
			else if (m_DeelWaarde == Item.DeelWaarde.ItemForfaitaire)
                m_Cache = schaduw.DhItem.ForfaitaireWaarde;
			else if (m_DeelWaarde == Item.DeelWaarde.ItemDefault)
				m_Cache = schaduw.DhItem.DefaultWaarde;

			
		}

        public override object GeefWaarde()
		{
			if (!m_CacheGezet)
				Refresh(false, false);

			return m_Cache;
		}

		public override eItemWaardeType GeefWaardeType()
		{
			return m_ItemEigenschap.GeefWaardeType();
		}

		public override ItemEigenschap GeefItemEigenschap()
		{
			return m_ItemEigenschap;
		}

		public virtual void ZetDeelWaarde(Item.DeelWaarde deelwaarde)
		{
			// The flag is cleared first so the cache counts as unloaded if Refresh returns early.
			m_CacheGezet = false;
			m_DeelWaarde = deelwaarde;
			Refresh(false, false);
		}

		public override bool ZetWaarde(object waarde)
		{
			throw new NotImplementedException();
		}

		public override AlgemeenObject GeefSchaduwObject()
        {
			return m_ItemViewModel.ObjectContext;
        }
		
		public override Item GeefSchaduwItem()
        {
			if (m_Item != null)
			{
				// A collection is represented by its first sub-item.
				if (m_Item is ItemVerzameling verz)
					return verz.ItemVerzamelingItems[0];
				else
					return m_Item;
			}
			return null;
        }

        internal override bool IsGeldigVolgensModel(object o, out string melding)
        {
			melding = "";
			var schaduw = GeefSchaduwItem();
			// An item with its own range on the plain value passes without a check here.
			if (m_DeelWaarde== Item.DeelWaarde.ItemWaarde && schaduw != null && schaduw.HeeftEigenBereik)
				return true;

			if (schaduw != null && schaduw.DhItem!=null)
            {
				if (ItemDiensten.VoldoetBereik(schaduw, o, out melding) == false)
					return false;
            }
			// Without a shadow item or DhItem there is nothing to check against, so the value
			// counts as valid.
			return true;
        }
    }
}
