/*
 * Wraps a BouwObject as a named entry tied to a collection of such entries; the constructor is
 * private, so Maak is the only way to build one.
 */
using System;
using JalviRix.BouwModel;

namespace JalviRix.ViewModel.Detail
{
    public class BedrijfViewModel
    {
        private ObservableCollectionEx<BedrijfViewModel> m_collection;
        private BouwObject m_BouwObject;

        public String Naam { get; private set; }


        private BedrijfViewModel()
        {
        }

        public static BedrijfViewModel Maak(ObservableCollectionEx<BedrijfViewModel> collection, BouwObject bo)
        {
            BedrijfViewModel bedrijfViewModel = new BedrijfViewModel();
            bedrijfViewModel.m_collection = collection;
            bedrijfViewModel.m_BouwObject = bo;
            // Copied once, so renaming the BouwObject later does not change Naam.
            bedrijfViewModel.Naam = bo.Naam;
            return bedrijfViewModel;
        }
    }
}
