/*
 * A wall-to-wall junction variant that adds the inner-facade-wall identifier to the base
 * identifiers and reports an inner meeting type; its construction runs the base analysis before
 * its own.
 */
using DhGeometrieBewerkingen;
using DhStramien;
using LorsaLin;
using System;
using System.Collections.Generic;
using LantaLio;
using DhGeometrie;

namespace Stramien.Gevel
{
    public class DhKnooplijnWand_Wand_Binnenwand_Gevel : DhKnooplijnWand_Wand
    {
        public DhKnooplijnWand_Wand_Binnenwand_Gevel(DhObject.DhInstantie instantie) : base(instantie)
        {
            // The local analysis runs only when the base analysis succeeds, and its result is not
            // kept.
            if (base.Analyseer())
            {
                this.Analyseer();
            }
        }

        /// <summary>
        /// Extends the base list instead of replacing it, so every base identifier is still present
        /// and the inner-wall one comes last.
        /// </summary>
        public override List<Guid> OnderscheidendeDOIDs()
        {
            List<Guid> retValue = base.OnderscheidendeDOIDs();
            retValue.Add(GalreLin.KNST.Gevel_binnenwand);
            return retValue;
        }


        /// <summary>
        /// Performs no checks and returns true for every instance.
        /// </summary>
        private bool Analyseer()
        {
            return true;
        }

        public override DhGeKnoopOplosser2punt0.OntmoetingType OntmoetingType()
        {
            return DhGeKnoopOplosser2punt0.OntmoetingType.OT_BINNEN;
        }
    }
}
