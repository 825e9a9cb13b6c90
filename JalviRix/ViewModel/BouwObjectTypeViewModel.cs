/*
 * Wraps a building-object type for display: Maak resolves the type from a class id, and Naam shows
 * that type's display name.
 */
using JalviRix.BouwModel;
using JalviRix.ObjectenLaag;
using JalviRix.Support;
using DorviNo;
using GalaSoft.MvvmLight;
using System;
using System.Reactive.Subjects;

namespace JalviRix.ViewModel
{
    public class BouwObjectTypeViewModel : VullenViewModelBase
    {
        public BouwObjectType BouwObjectType { get; private set; }

        static public BouwObjectTypeViewModel Maak(DhDbObjectType t)
        {
            // The type is looked up by the class id alone, so two DhDbObjectType values with the
            // same KlasseId give view models over the same resolved type.
            var type = BouwObjectType.Geef(t.KlasseId);
            return new BouwObjectTypeViewModel() { BouwObjectType = type };
        }

        public String Naam
        {
            get { return BouwObjectType.DhObjectType.AfbeeldNaam; }
        }
    }
}
