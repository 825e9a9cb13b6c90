/*
 * Marks the joint between an interior wall and a Woningscheider wall by appending
 * KNST.BinnenwandWoningscheidendeWand to the base IDs. Because LosKnopenOp tests for this type, an
 * interior-wall part is paired with the other part's first inner layer, and this class's meeting
 * type is used.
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
    /// <summary>
    /// Knooplijn tussen een binnenwand en een woningscheidende wand
    /// </summary>
    public class DhKnooplijnWand_Wand_Binnenwand_WSW : DhKnooplijnWand_Wand
    {
        public DhKnooplijnWand_Wand_Binnenwand_WSW(DhInstantie instantie) : base(instantie)
        {
            if (base.Analyseer()) Analyseer();
        }

        public override System.Collections.Generic.List<Guid> OnderscheidendeDOIDs()
        {
            var referentie = base.OnderscheidendeDOIDs();
            referentie.Add(KNST.BinnenwandWoningscheidendeWand);
            return referentie;
        }

        private bool Analyseer()
        {
            return true;
        }

        public override DhGeKnoopOplosser2punt0.OntmoetingType OntmoetingType()
        {
            // Zijkant_Spouw, the only type the later rules in LosKnopenOp ever set, so for this
            // class the final meeting type is always Zijkant_Spouw.
            return DhGeKnoopOplosser2punt0.OntmoetingType.Zijkant_Spouw;
        }
    }
}
