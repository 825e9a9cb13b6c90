/*
 * Wraps instance creation in a static method that forwards its arguments to
 * InstantieManager.MaakInstantie and returns its result.
 */
using LorsaLin;
using DhGebouwModel;
using DhObject;
using System;

namespace CYMELIA
{
    public class DhInstantieManagerMaakInstantieCallback
    {

        public static DhInstantie MaakInstatieProcedure(DhModel magazijnModel, Guid BOID, DhBasisGuidLijst DOIDs, DhInstantiesModel buildingModel)
        {
            // Guid.Empty fills the fourth argument, which callers of this method cannot set.
            return InstantieManager.MaakInstantie(magazijnModel, BOID, DOIDs, Guid.Empty ,buildingModel);
        }

    }

}
