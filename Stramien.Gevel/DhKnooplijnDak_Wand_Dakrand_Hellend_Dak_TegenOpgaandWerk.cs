/*
 * Extends the roof-edge knot line without adding parts or geometry. The constructor runs the
 * DhKnooplijn analysis and then a private Analyseer that always returns true. The only added
 * behaviour is one extra identifier in the distinguishing list.
 */
using System;
using System.Collections.Generic;
using LorsaLin;
using DhInvoegen;
using DhGebouwModel.Grid;
using DhGeometrie;
using DhObject;
using DhGebouwModel;
using DhGeometrieBewerkingen;
using Stramien.Geometrie;
using LantaLio;
using GalreLin;
using DorviNo;
using Stramien.Ruimte;

namespace Stramien.Gevel
{
    public class DhKnooplijnDak_Wand_Dakrand_Hellend_Dak_TegenOpgaandWerk : DhKnooplijnDak_Wand_Dakrand
    {
        #region constructor

            public DhKnooplijnDak_Wand_Dakrand_Hellend_Dak_TegenOpgaandWerk(DhInstantie instantie) : base(instantie)
        {
            if (((DhKnooplijn)this).Analyseer())
            {
                Analyseer();
            }
        }

        #endregion

        #region core
        private bool Analyseer()
        {
            return true;
        }
        public override List<Guid> OnderscheidendeDOIDs()
        {
            var guidList = base.OnderscheidendeDOIDs();
            // KNKM.OnderleggerZijkantSchuinDakOpgaandWerk is appended to the base list, and that
            // same list is returned.
            guidList.Add(KNKM.OnderleggerZijkantSchuinDakOpgaandWerk);
            return guidList;
        }
        public override List<Guid> OnderscheidendeSamenstellingDOIDS()
        {
            return base.OnderscheidendeSamenstellingDOIDS();
        }
        #endregion
    }
}
