/*
 * Geometric filter predicates: one compares a polygon with a stored plane and outline to decide
 * whether they overlap in area, and the other matches solver entries and model nodes against one
 * captured placement. The overlap test rejects early on missing plane, angle or distance before
 * running the costlier intersection, and it briefly changes the shared point tolerance around that
 * step.
 */
using DhGeometrie;
using DhGeometrieBewerkingen;
using DhStramien;
using ElriTra;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using System;
using System.Linq;

namespace CylaZo.Analyse
{
    public partial class IFC
    {
        private sealed partial class abf
        {
            /// <summary>
            /// Returns true only when the polygon's plane is parallel to vlakBasisVlak, lies near
            /// it, and its projected outline shares a positive area with vlak.
            /// </summary>
            internal bool fnf(DhGeometrie.DhGePolygoon polygoon)
            {
                DhGeometrie.DhGeBasisVlakPlat dhGeBasisVlakPlat = polygoon.GeefBasisVlak();
                if ((object)dhGeBasisVlakPlat == null)
                {
                    return false;
                }
                else if (System.Math.Abs(dhGeBasisVlakPlat.Normaal.InProduct(this.vlakBasisVlak.Normaal)) < 1 - DhGeometrie.DhGeRichting.HoekTolerantie)
                {
                    // The absolute dot product of the normals must reach 1 - HoekTolerantie, so
                    // planes with opposite normals still pass as parallel.
                    return false;
                }
                else if (System.Math.Abs(this.vlakBasisVlak.Projecteer(dhGeBasisVlakPlat.Oorsprong).Afstand(dhGeBasisVlakPlat.Oorsprong)) > 300.0)
                {
                    // Rejects planes whose origin lies more than 300 units from vlakBasisVlak,
                    // measured along the projection onto it.
                    return false;
                }
                else
                {
                    // Projecting the points flattens the polygon onto the stored plane, so both
                    // outlines can be compared in one 2D frame.
                    var dhGePolygoon = new DhGeometrie.DhGePolygoon(this.vlakBasisVlak.Projecteer(polygoon.PolylijnPunten));
                    var oppervlakken = new DhGeometrie.DhGeOppervlakken();

                    oppervlakken.Add(new DhGeometrie.DhGeOppervlak((DhGeometrie.DhGeBasisVlak)(new DhGeometrie.DhGeBasisVlakPlat()), this.vlakBasisVlak.TransformeerNaarLokaal(dhGePolygoon)));
                    oppervlakken.Add(new DhGeometrie.DhGeOppervlak((DhGeometrie.DhGeBasisVlak)(new DhGeometrie.DhGeBasisVlakPlat()), this.vlakBasisVlak.TransformeerNaarLokaal(this.vlak)));

                    // PuntTolerantie is static and shared, so it is saved, set to 1 for the
                    // intersection only, and restored right after.
                    double tolerantie_bewaar = DhGeometrie.DhGePunt.PuntTolerantie;
                    DhGeometrie.DhGePunt.PuntTolerantie = 1;
                    DhGeometrie.DhGeOppervlakken doorsnede = DhGeometrie.DhGeOppervlak.BepaalDoorsnede(oppervlakken);

                    DhGeometrie.DhGePunt.PuntTolerantie = tolerantie_bewaar;
                    if ((object)doorsnede != null)
                    {
                        // Summed intersection area is compared with the restored tolerance;
                        // touching outlines with zero area give false.
                        return doorsnede.Select(v => v.Oppervlakte()).Sum() > DhGeometrie.DhGePunt.PuntTolerantie;
                    }
                    else
                    {
                        return false;
                    }
                }
            }
        }

        private sealed class abg
        {
            public DhGeometrie.DhGeModelPlaatsing plaatsing;

            public abg()
            {
            }

            /// <summary>
            /// Compares references, not Equals, so only the exact placement instance matches; fnh
            /// to fnk repeat this test.
            /// </summary>
            internal bool fng(DhGeometrieBewerkingen.DhGeKnoopOplosser.ElementMetIndex kv)
            {
                return (object)kv.Element == (object)this.plaatsing;
            }

            internal bool fnh(DhGeometrieBewerkingen.DhGeKnoopOplosser.ElementMetIndex kv)
            {
                return (object)kv.Element == (object)this.plaatsing;
            }

            internal bool fni(DhGeometrieBewerkingen.DhGeKnoopOplosser.ElementMetIndex kv)
            {
                return (object)kv.Element == (object)this.plaatsing;
            }

            internal bool fnj(DhGeometrieBewerkingen.DhGeKnoopOplosser.ElementMetIndex kv)
            {
                return (object)kv.Element == (object)this.plaatsing;
            }

            internal bool fnk(DhGeometrieBewerkingen.DhGeKnoopOplosser.ElementMetIndex kv)
            {
                return (object)kv.Element == (object)this.plaatsing;
            }

            internal bool fnl(ElriTra.BIMNode n)
            {
                // A node matches when its placement is on that layer and its point, taken to
                // global coordinates, lies in the space given by plaatsing.
                return (n["Plaatsing"] as DhGeometrie.DhGeModelPlaatsing).Laag.Naam == "NLSfb 40.TekstSpecifiek" && IFC.LigtInRuimte(this.plaatsing as DhGeometrie.DhGe2DVlakvormigePlaatsing, ((n["Plaatsing"] as DhGeometrie.DhGeModelPlaatsing).Punt) * ((n["Plaatsing"] as DhGeometrie.DhGeModelPlaatsing).NaarGlobaal));
            }
        }
    }

}
