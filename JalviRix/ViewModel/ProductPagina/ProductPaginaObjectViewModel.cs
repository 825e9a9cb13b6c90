/*
 * Represents one object linked to an item set: either a resolved DeelObject or, when the object no
 * longer exists, only its Guid. Naam and BijnaVerwijderd show which case holds. The Ontkoppel menu
 * option removes the link from the stored set first and then from the set view model's Objecten.
 */
using System.Collections.Generic;
using LorsaLin;
using JalviRix.BouwModel;
using JalviRix.ObjectenLaag;
using JalviRix.Support;
using JalviRix.ViewModel.Events;
using JalviRix.ViewModel.Gedeeld;
using JalviRix.ViewModel.Dialogen;
using DhProductPagina;
using GalaSoft.MvvmLight.Command;
using TorleVel;
using System;

namespace JalviRix.ViewModel.ProductPagina
{
	public class ProductPaginaObjectViewModel : VullenViewModelBase
	{
		/// <summary>
		/// Set only by the Guid factory. A view model built from a DeelObject keeps Guid.Empty.
		/// </summary>
		Guid m_Guid = Guid.Empty;
		private DeelObject m_DeelObject;
		private static int ms_DesignerVolgNummer;
		private bool m_IsSelected;
		private ProductPaginaItemSetViewModel m_ProductPaginaItemSetViewModel;

		/// <summary>
		/// Design mode gives a numbered placeholder, an unresolved link shows its Guid, and a
		/// resolved object shows its name with its building-object type and part-object type.
		/// </summary>
		public string Naam
		{
			get
			{
				if (IsInDesignMode)
				{
					return "item " + System.Threading.Interlocked.Increment(ref ms_DesignerVolgNummer).ToString();
				}
				if (m_DeelObject == null)
				{
					return "Niet meer gekoppeld deelobject: " + m_Guid.ToString();
				}
				return m_DeelObject.NaamZonderTaalRegel + "(" + m_DeelObject.DeelObjectType.BouwObjectType.Naam + ", " + m_DeelObject.DeelObjectType.Naam + ")";
			}
		}

		/// <summary>
		/// Uses the same Populariteit check as ZetDeelObjectKoppelingen. It is false for an
		/// unresolved link.
		/// </summary>
		public bool BijnaVerwijderd
		{
			get
			{
				return (m_DeelObject != null) && (m_DeelObject.Populariteit == 95);
			}
		}


		public bool IsSelected
		{
			get
			{
				return m_IsSelected;
			}
			set
			{
				if (value!= m_IsSelected)
				{
					m_IsSelected = value;
					RaisePropertyChanged("IsSelected");
                }
            }
		}

        internal static ProductPaginaObjectViewModel MaakVoorDesign(string p)
        {
			return new ProductPaginaObjectViewModel();
        }

		public static ProductPaginaObjectViewModel MaakProductPaginaObjectViewModel(JalviRix.BouwModel.DeelObject obj, ProductPaginaItemSetViewModel itemsetViewModel)
		{
			var result = new ProductPaginaObjectViewModel();
			result.m_DeelObject = obj;
			result.m_ProductPaginaItemSetViewModel = itemsetViewModel;
			return result;
        }

        internal static ProductPaginaObjectViewModel MaakProductPaginaObjectViewModel(Guid guid, ProductPaginaItemSetViewModel itemsetViewModel)
        {
			var result = new ProductPaginaObjectViewModel();
			result.m_Guid = guid;
			result.m_ProductPaginaItemSetViewModel = itemsetViewModel;
			return result;
        }

        public override List<MenuItem> MijnMenuOpties()
		{
			return new List<MenuItem>
			{
				new MenuItem("Ontkoppel") { Command = new RelayCommand(() => Ontkoppel()) }
			};
		}

		/// <summary>
		/// Unlinks by the object's own id when resolved, otherwise by the stored Guid.
		/// </summary>
		private void Ontkoppel()
		{
			ProductPaginaDiensten.KoppelObjectAf(m_ProductPaginaItemSetViewModel.GeefItemSet(), m_DeelObject != null ? m_DeelObject.ObjectId : m_Guid);

			m_ProductPaginaItemSetViewModel.Objecten.Remove(this);
		}

		internal JalviRix.BouwModel.DeelObject GeefDeelObject()
		{
			return m_DeelObject;
		}
	}
}
