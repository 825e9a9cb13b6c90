/*
 * Pairs a BouwObject with one DeelObjectType to expose its sub-objects of that type; Maak sets
 * both properties.
 */
using System.Collections.Generic;
using JalviRix.BouwModel;

namespace JalviRix.ViewModel.BouwObjectenLijst
{
    public class BouwObjectDeelObjectTypeViewModel
    {
        public DeelObjectType DeelObjectType { get; private set; }

        public List<DeelObject> DeelObjecten
        {
            // Looked up on each read, not cached, so a replaced list in BouwObject.DeelObjecten
            // shows through.
            get { return BouwObject.DeelObjecten[DeelObjectType]; }
        }

        public BouwObject BouwObject{ get; private set; }

        public static BouwObjectDeelObjectTypeViewModel Maak(DeelObjectType DeelObjectType, BouwObject BouwObject)
        {
            return new BouwObjectDeelObjectTypeViewModel()
            {
                DeelObjectType = DeelObjectType,
                BouwObject = BouwObject
            };
        }
    }
}
