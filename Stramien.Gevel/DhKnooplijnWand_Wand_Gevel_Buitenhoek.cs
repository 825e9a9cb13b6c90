using System;
using System.Collections.Generic;
using DhGeometrieBewerkingen;

namespace Stramien.Gevel
{
    /// <summary>
    /// Knooplijn op de buitenhoek van twee gevels; de lagen ontmoeten elkaar in het hart van de hoek.
    /// </summary>
    public class DhKnooplijnWand_Wand_Gevel_Buitenhoek : DhKnooplijnWand_Wand
    {
        public DhKnooplijnWand_Wand_Gevel_Buitenhoek(DhObject.DhInstantie instantie) : base(instantie)
        {
        }

        public override List<Guid> OnderscheidendeDOIDs()
        {
            List<Guid> retValue = base.OnderscheidendeDOIDs();
            retValue.Add(GalreLin.KNST.GevelBuitenhoek);
            return retValue;
        }

        public override DhGeKnoopOplosser2punt0.OntmoetingType OntmoetingType()
        {
            return DhGeKnoopOplosser2punt0.OntmoetingType.Hart;
        }
    }
}
