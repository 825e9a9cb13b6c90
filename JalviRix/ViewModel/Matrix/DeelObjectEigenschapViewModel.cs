/*
 * Exposes one Item of a DeelObject as a property row, mostly by reading flags and texts straight
 * from the Item and its DhItem on every get. The constructor builds the value view model for the
 * Item and DeelObject, plus a Conversie view model unless the Item name starts with CadCode.
 * Waarde and Bereiken both go through that value view model.
 */
using JalviRix.BouwModel;
using JalviRix.ViewModel.Items;
using DhObject;
using System;
using GalaSoft.MvvmLight;
using JalviRix.Support;
using GalaSoft.MvvmLight.Command;

namespace JalviRix.ViewModel.Matrix
{
	public class DeelObjectEigenschapViewModel : VullenViewModelBase
	{
		private Item m_Item;
		private DeelObject m_DeelObject;

        public DeelObjectEigenschapViewModel(DeelObject DeelObjectAlgemeen,Item Item  )
        {
			m_DeelObject = DeelObjectAlgemeen;
			m_Item = Item;
			// Items whose name starts with CadCode get no Conversie, and the property stays null
			// for them.
			if (!Item.Naam.StartsWith("CadCode"))
			{
				Conversie = DeelObjectEigenschappenVerplaatsViewModel.Maak(m_Item);
			}
			ItemViewModel = DeelObjectEigenschapItemViewModel.MaakVoorDeelObject(m_Item, m_DeelObject);
		}

		public String Naam
		{
			get { return m_Item.Naam; }
		}

		public DeelObjectEigenschapItemViewModel ItemViewModel { get; private set; }

		public DeelObjectEigenschapItemViewModel Waarde { get { return ItemViewModel; } }

		public ItemBereikenViewModel Bereiken { get { return ItemViewModel.Bereiken; } }

		public string Type
		{
            get 
			{
				Item i = GeefItem();
				if (i != null)
				{
					return EnumToString.WaardeTypeToString(i.GeefWaardeType());
				}
				return "Onbekend";
			}
		}

		public string Eenheid
		{
			get
            {
				Item i = GeefItem();
				if (i != null)
				{
					return i.Eenheid;
				}
				return "Onbekend"; 
			}
		}

		public String Classificatie
        {
            get 
            {
				String s = "";
				DhItem i = GeefItem().DhItem;
				if (i.Classificatie != null)
				{
					// Walks every classification enum value except DhLaatste and joins the set
					// ones by their display strings, so two set values give "first, second". A
					// null Classificatie yields an empty string.
					foreach (eItemClassificatieType et in Enum.GetValues(typeof(eItemClassificatieType)))
					{
						if (et != eItemClassificatieType.DhLaatste && i.Classificatie[et])
						{
							if (s.Length > 0)
							{
								s += ", ";
							}
							s += EnumToString.ClassificatieTypeToString(et);
						}
					}
				}
				return s;
			}
		}

		public Boolean IsZoekbaar
        { 
			get { return GeefItem().DhItem.Zoekbaar; }
		}

        /// <summary>
        /// IsZoekbaarVast and IsVerplichteVast report the negation of the matching Overrulebaar
        /// flag on DhItem.
        /// </summary>
        public Boolean IsZoekbaarVast
        {
            get { return !GeefItem().DhItem.ZoekbaarOverrulebaar; }
        }

        public Boolean IsVerplichteInvoer
        {
            get { return GeefItem().DhItem.VerplichteInvoer; }
        }

        public Boolean IsVerplichteVast
        {
            get { return !GeefItem().DhItem.VerplichtOverrulebaar; }
        }

        public Boolean IsAltijdTonen
        {
            get { return GeefItem().DhItem.AltijdTonen; }
        }

        /// <summary>
        /// Returns null when the DhItem is not a DhItemOpbouw, so the nullable bool binds to no
        /// value rather than to false.
        /// </summary>
        public bool? MeerMag
        {
            get
            {
                DhItemOpbouw opbouw = GeefItem().DhItem as DhItemOpbouw;
                if (opbouw != null)
                {
                    return opbouw.MeerMag;
                }
                else
                {
                    return null;
                }
            } 
        }
		private Item GeefItem( )
        {
			Item i = null;
			i = m_Item;
			return i;
		}

		public string ItemType
        {
			get 
			{
				Item i = GeefItem();
				if (i != null)
				{
                    return i.DhItem.DbItemType.ToString();
				}
				return "Onbekend";
			}
		}

		public ItemEigenschap ItemEigenschap
        {
			get { return m_Item.Eigenschap; }
		}

		public DeelObjectEigenschappenVerplaatsViewModel Conversie { get; private set; }

	}
}
