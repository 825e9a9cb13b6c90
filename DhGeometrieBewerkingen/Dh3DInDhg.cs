using System.Linq;
using DhGeometrie;

namespace DhGeometrieBewerkingen
{
    /// <summary>
    /// De abstracties (fijn, middel, grof: de schalen van Dh3DNaar2D5Converter) waarin de elementen van een 3D of 2,5D
    /// model van een geometrie getoond worden.
    /// </summary>
    public static class Dh3DInDhg
    {
        /// <summary> De schalen van alle abstracties: fijn, middel en grof. </summary>
        public static int[] AlleSchalen => Dh3DNaar2D5Converter.FineSchalen.Concat(Dh3DNaar2D5Converter.MediumSchalen).Concat(Dh3DNaar2D5Converter.CoarseSchalen).ToArray();

        /// <summary> Of een element van het model (geen punt of plaatsing) in een van de schalen getoond wordt. </summary>
        public static bool HeeftAbstractie(DhGe3DModel Model, int[] Schalen) =>
            Model.Cast<DhGeElement>().Any(e => !(e is DhGe0DElement) && e.SchaalSet != null && Schalen.Any(i => e.SchaalSet[i]));

        /// <summary>
        /// Een element dat in geen enkele schaal getoond wordt, wordt in alle schalen getoond, en een element van het model in
        /// het soort model waarin het staat (2,5D of 3D).
        /// </summary>
        public static void ControleerSchaalWeergaves(DhGe3DModel Model)
        {
            foreach (DhGeElement e in Model)
            {
                if (e is DhGe0DElement) continue;
                if (e.SchaalSet == null || e.SchaalSet.AllFalse) e.SchaalSet = new DhGeSchaalSet(true);
                if (Model.ModelType == DhGe3DModelType.ModelType2D5) e.AfbeeldenIn2D5 = true;
                else if (Model.ModelType == DhGe3DModelType.ModelType3D) e.AfbeeldenIn3D = true;
            }
        }

        /// <summary>
        /// Bij 2P-sneden (parametrische 2D definities): de abstracties die het 3D model niet toont, komen uit die sneden; hun
        /// elementen krijgen de schalen van de abstracties die in het 3D model ontbreken.
        /// </summary>
        public static void Zet2PAbstracties(DhGeGeometrie Geometrie)
        {
            int[] ontbrekend = new[] { Dh3DNaar2D5Converter.FineSchalen, Dh3DNaar2D5Converter.MediumSchalen, Dh3DNaar2D5Converter.CoarseSchalen }
                .Where(s => !HeeftAbstractie(Geometrie.Model3D, s)).SelectMany(s => s).ToArray();
            if (ontbrekend.Length == 0) return;
            for (int i = 0; i < Geometrie.Snedes.Count; i++)
            {
                if (!(Geometrie.Snedes[i] is DhGe2DObleroParametrischeDefinitie)) continue;
                foreach (DhGeElement e in Geometrie.Snedes[i])
                {
                    var set = new DhGeSchaalSet(false);
                    foreach (int s in ontbrekend) set[s] = true;
                    e.SchaalSet = set;
                }
            }
        }
    }
}
