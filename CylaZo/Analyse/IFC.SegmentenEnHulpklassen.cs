/*
 * Splits wall placements that have several segments into one placement per segment. It also holds
 * the small helper types and the GUID helper used by the IFC export. OntkoppelSegmenten changes
 * the given list in place: it removes each selected multi-segment linear placement and appends one
 * copy per segment with the same Index. It measures the wall profile's width by laying the wall's
 * offset placements along a temporary sample line. It then uses that width to move each segment's
 * ends at every joint with a neighbouring segment, choosing the amount by the turn angle between
 * the segments.
 */
using Common.Logging;
using LorsaLin;
using DhGeometrie;
using DhGeometrieBewerkingen;
using PelveNor;
using DhObject;
using CylaZo.BlokDefinitie;
using CylaZo.Geometrie.Pijplijn;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace CylaZo.Analyse
{
    /// <summary>
    ///     Assisteert bij het exporteren van een IFC Geometrie
    /// </summary>
    public partial class IFC
    {
        public static void OntkoppelSegmenten(List<DhGeKnoopOplosser.ElementMetIndex> muurPlaatsingen, DhGeGeometrie woningGeometrie)
        {
            // The loop walks a snapshot of the list, so the Remove and Add calls below do not
            // disturb it and the appended copies are never processed again.
            foreach (DhGeKnoopOplosser.ElementMetIndex muurPlaatsing in muurPlaatsingen.ToList())
            {
                // Only placements whose layer name contains one of these substrings are processed;
                // all others stay in the list untouched.
                if (new[] { "21", "22", "28", "42" }.Any(laag => muurPlaatsing.Element.Laag.Naam.Contains(laag)))
                {
                    var lijnvormig = muurPlaatsing.Element as DhGe2DLijnvormigePlaatsing;
                    lijnvormig?.Polylijn.Opschonen();

                    // A placement that is not a linear placement counts as zero segments. Such
                    // placements, and those with zero or one segment after cleanup, are left in
                    // the list unchanged.
                    if ((lijnvormig?.Polylijn.Segmenten.Count ?? 0) <= 1)
                    {
                        continue;
                    }

                    muurPlaatsingen.Remove(muurPlaatsing);

                    // Maak een tijdelijke lijnvormige definitie met alleen deze ene offsetplaatsing
                    var offsetPlaatsingen = ((DhGe2DLijnvormigeDefinitie)woningGeometrie.ModelDefinities[lijnvormig.Code]).Elementen.OfType<DhGe2DOffsetPlaatsing>();
                    var geometrie = new DhGeGeometrie();
                    geometrie.AfbeeldDefinities.Merge(woningGeometrie.AfbeeldDefinities);
                    geometrie.ModelDefinities.Merge(woningGeometrie.ModelDefinities);
                    var tempLijnvormigeDefinitie = new DhGe2DLijnvormigeDefinitie("TIJDELYK") { Parent = geometrie.ModelDefinities };
                    foreach (var o in offsetPlaatsingen)
                    {
                        tempLijnvormigeDefinitie.Add(o.Copy() as DhGeElement);
                    }
                    geometrie.ModelDefinities.Add(tempLijnvormigeDefinitie);
                    var afbeeldModel = new DhGe2DModel { Parent = geometrie.Snedes };
                    // The sample placement runs from the origin along the X axis, so the Y range
                    // of its bounding box is the profile's extent across the wall.
                    afbeeldModel.Add(new DhGe2DLijnvormigePlaatsing("TIJDELYK", new DhGePolylijn(new[] { new DhGePunt(), new DhGePunt(1000, 0, 0) })) {SchaalSet = new DhGeSchaalSet(true)});
                    var afbeeldInfo = afbeeldModel.GeefAfbeeldModel();
                    var minY = afbeeldInfo.BoundingBox.YMin;
                    var maxY = afbeeldInfo.BoundingBox.YMax;
                    // For a mirrored placement the Y range is flipped, for example minY -100 and
                    // maxY 300 become minY -300 and maxY 100.
                    if (lijnvormig.Gespiegeld)
                    {
                        var tmpMinY = -minY;
                        minY = -maxY;
                        maxY = tmpMinY;
                    }
                    for (var i = 0; i < lijnvormig.Polylijn.Segmenten.Count; i++)
                    {
                        var segment = lijnvormig.Polylijn.Segmenten[i];
                        var kopie = DhGeExtensies.As<DhGe2DLijnvormigePlaatsing>(lijnvormig.Copy());
                        kopie.Parent = lijnvormig.Parent;
                        // Despite the name, this is the segment's normalized start direction, a
                        // unit vector, so multiplying it by a Y extent gives a shift along the
                        // segment.
                        var segmentLengte = segment.GeefStartRichting().Genormaliseerd();
                        var nieuwePolylijn = new DhGePolylijn(segment);
                        // The start point is shifted at the joint with the previous segment. The
                        // sign of the turn's sine picks minY or maxY. For example, a non-mirrored
                        // turn of 90° gives sin 1, so the start moves by minY along the direction:
                        // with minY -100 it moves 100 units backwards. A turn of -90° shifts it by
                        // -maxY instead.
                        if (i > 0)
                        {
                            var hoek = AnalyseCommon.HoekCCW(lijnvormig.GlobalePolylijn.Segmenten[i - 1].GeefStartRichting(), lijnvormig.GlobalePolylijn.Segmenten[i].GeefStartRichting());
                            double orientatie1, orientatie2;
                            if (lijnvormig.NaarGlobaal.IsSpiegeling())
                            {
                                orientatie1 = -Math.Max(0, Math.Sin(hoek));
                                orientatie2 = -Math.Min(0, Math.Sin(hoek));
                            }
                            else
                            {
                                orientatie1 = Math.Min(0, Math.Sin(hoek));
                                orientatie2 = Math.Max(0, Math.Sin(hoek));
                            }
                            nieuwePolylijn.PolylijnPunten[0] += (DhGePunt)(orientatie2 * minY * segmentLengte + orientatie1 * maxY * segmentLengte);
                        }
                        // The end point is shifted at the joint with the next segment, with the
                        // min/max choice reversed and the shift subtracted. A non-mirrored turn of
                        // 90° moves the end back by maxY, for example 300 units.
                        if (i < (lijnvormig.Polylijn.Segmenten.Count - 1))
                        {
                            var hoek = AnalyseCommon.HoekCCW(lijnvormig.GlobalePolylijn.Segmenten[i].GeefStartRichting(), lijnvormig.GlobalePolylijn.Segmenten[i + 1].GeefStartRichting());
                            double orientatie1, orientatie2;
                            if (lijnvormig.NaarGlobaal.IsSpiegeling())
                            {
                                orientatie1 = -Math.Min(0, Math.Sin(hoek));
                                orientatie2 = -Math.Max(0, Math.Sin(hoek));
                            }
                            else
                            {
                                orientatie1 = Math.Max(0, Math.Sin(hoek));
                                orientatie2 = Math.Min(0, Math.Sin(hoek));
                            }
                            nieuwePolylijn.PolylijnPunten[1] -= (DhGePunt)(orientatie2 * minY * segmentLengte + orientatie1 * maxY * segmentLengte);
                        }
                        kopie.Polylijn = nieuwePolylijn;
                        // Each copy keeps the original Index and goes to the end of the list.
                        muurPlaatsingen.Add(new DhGeKnoopOplosser.ElementMetIndex(kopie, muurPlaatsing.Index));
                    }
                }
            }
        }

        /// <summary>
        /// A static logger shared by the class, obtained under the UittrekstaatViewModel type.
        /// </summary>
        private static ILog m_Logger = LogManager.GetLogger<UittrekstaatViewModel>();

        /// <summary>
        /// Holds a global bounding box, local solid elements and a transformation relative to the
        /// building layer. HeeftPlacement is the only property that can be set after construction.
        /// </summary>
        private class KozijnInfo
        {
            public DhGeBoundingBox GlobaleBoundingBox { get; private set; }
            public List<DhGeMassiefElement> LokaleElementen { get; private set; }
            public DhGeTransformatie TransformatieTovBouwlaag { get; private set; }
            public bool HeeftPlacement { get; set; }
            public KozijnInfo(DhGeBoundingBox globaleBoundingBox, List<DhGeMassiefElement> lokaleElementen,
                DhGeTransformatie transformatieTovBouwlaag)
            {
                GlobaleBoundingBox = globaleBoundingBox;
                LokaleElementen = lokaleElementen;
                TransformatieTovBouwlaag = transformatieTovBouwlaag;
            }
        }

        /// <summary>
        /// An immutable bundle of an IFC operation type, a mirror flag and an outward-opening flag
        /// that defaults to false.
        /// </summary>
        private class DraaiRichting
        {
            public bool BuitenDraaiend { get; private set; }
            public bool IsGespiegeld { get; private set; }
            public string IfcOperationType { get; private set; }
            public DraaiRichting(string ifcOperationType, bool isGespiegeld, bool buitenDraaiend = false)
            {
                BuitenDraaiend = buitenDraaiend;
                IsGespiegeld = isGespiegeld;
                IfcOperationType = ifcOperationType;
            }
        }

        /// <summary>
        /// XORs each 8-byte half of the GUID's bytes with y widened to ulong. A negative y
        /// sign-extends, so its high bytes flip too. The result is deterministic, and y 0 returns x
        /// unchanged.
        /// </summary>
        private static Guid XorGuids(Guid x, int y)
        {
            var to = x.ToByteArray();
            var newbytes = BitConverter.GetBytes(BitConverter.ToUInt64(to, 0) ^ (ulong)y)
                .Concat(BitConverter.GetBytes(BitConverter.ToUInt64(to, 8) ^ (ulong)y)).ToArray();
            return new Guid(newbytes);
        }
    }
}
