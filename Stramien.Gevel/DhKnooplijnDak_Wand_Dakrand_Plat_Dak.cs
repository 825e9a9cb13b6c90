/*
 * Abstract base for flat-roof edge knot lines, which fixes the slope at zero and adds two
 * identifiers to the distinguishing list.
 */
using LorsaLin;
using DhInvoegen;
using DhGebouwModel.Grid;
using DhObject;
using DhDaken;

namespace Stramien.Gevel
{
    public abstract class DhKnooplijnDak_Wand_Dakrand_Plat_Dak : DhKnooplijnDak_Wand_Dakrand
    {
        #region constructor

        public DhKnooplijnDak_Wand_Dakrand_Plat_Dak(DhInstantie instantie) : base(instantie)
        {
            // Both slope fields are zeroed before Analyseer runs, so the analysis sees a flat
            // roof.
            this.mHellingGrad = 0.0;
            this.mHelling = 0.0;

            if (Analyseer())
            {
                Analyseer();
            }
        }

        #endregion

        #region core

        public override System.Collections.Generic.List<System.Guid> OnderscheidendeDOIDs()
        {
            var guidList = base.OnderscheidendeDOIDs();
            guidList.Add(GalreLin.KNST.DakrandPlatDak);
            guidList.Add(GalreLin.KNOPB.DakrandStandaard);
            return guidList;
        }
        #endregion
    }
}
