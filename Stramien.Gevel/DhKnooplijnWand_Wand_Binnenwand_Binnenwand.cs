/*
 * Marks the joint between two interior walls: it extends the base class's distinguishing IDs with
 * KNST.BinnenwandBinnenwand and reports HartIlvBuitenschil as its meeting type, leaving all joint
 * solving to DhKnooplijnWand_Wand.
 */
using LorsaLin;
using DhGeometrie;
using DhGeometrieBewerkingen;
using DhObject;
using GalreLin;
using System;
using System.Collections.Generic;

namespace Stramien.Gevel
{
    public class DhKnooplijnWand_Wand_Binnenwand_Binnenwand : DhKnooplijnWand_Wand
    {

        public DhKnooplijnWand_Wand_Binnenwand_Binnenwand(DhInstantie instantie) : base(instantie)
        {
            if (base.Analyseer()) Analyseer();
        }

        public override System.Collections.Generic.List<Guid> OnderscheidendeDOIDs()
        {
            var referentie = base.OnderscheidendeDOIDs();
            // Appends to the new list the base returns, so the result holds KNSO.KnoopWandWand
            // followed by KNST.BinnenwandBinnenwand.
            referentie.Add(KNST.BinnenwandBinnenwand);
            return referentie;
        }

        private bool Analyseer()
        {
            return true;
        }

        public override DhGeKnoopOplosser2punt0.OntmoetingType OntmoetingType()
        {
            return DhGeKnoopOplosser2punt0.OntmoetingType.HartIlvBuitenschil;
        }
    }
}
