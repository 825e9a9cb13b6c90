/*
 * Works out offset outlines for a construction part's world surface and holds descriptive data for
 * the fillings, frames, shells and placements built into such parts.
 * DhConstructieDeelOffsetVormBepaler first gathers the part's joint lines. It then pairs each edge
 * of the outer boundary with a matching joint, or with a placeholder, in polygon order. Its offset
 * methods turn each entry's overhang and setback values into offset distances, and write the
 * resulting segments back into those same entries by index. The filling classes resolve geometry
 * from an instance or from another filling. The closing joint-line classes add distinguishing ids
 * for roof-to-dormer joints.
 */
using System;
using DhGeometrie;
using DhStramien;
using LorsaLin;
using GalreLin;
using Stramien.Geometrie;
using LantaLio;
using Stramien.Ruimte;
using DhInvoegen;
using DhObject;
using System.Collections.Generic;
using DhGebouwModel.Grid;
using System.Linq;

namespace Stramien.Gevel
{
    /// <summary>
    /// Summary description for DhConstructieDeelPijlerBepaler.
    /// </summary>
    public class DhConstructieDeelOffsetVormBepaler
    {
        public DhConstructieDeelOffsetVormBepaler(DhInstantie instantie, bool isRoof, bool isFloor)
        {
            IsDakvlak = isRoof;
            IsVloer = isFloor;
            // Set before the grid-parent check so BasisPuntVerplaatsing is never null, even when
            // the determiner ends up invalid.
            BasisPuntVerplaatsing = new DhGePunt();

            // Without a grid parent, Instantie stays null, mList stays empty and IsValid reports
            // false.
            if (instantie.GetGridParent() == null)
            {
                return;
            }

            // Assigned before the try block so the catch handler can reset it when any later step
            // throws.
            Instantie = instantie;
            try
            {
                DhGeOppervlak surface = instantie.GetWorldSurface();
                // The outer contour is moved into global coordinates so its edges can be compared
                // with the joints' world lines, which are matched against it below.
                DhGePolygoon boundingKant = surface.BasisVlak.TransformeerNaarGlobaal(surface.Buitenkant);

                // Basis die we gebruiken voor het berekenen van het compensatiepunt
                BronPolylijn = new DhGePolylijn((DhGePolylijn)surface.Buitenkant);

                // First pass: mList temporarily holds one entry per joint that has a world line.
                // It serves only as the lookup pool for the boundary pass and is replaced at the
                // end.
                foreach (DhInstantie knoopInstantie in instantie.Typed<IConstruction>().Joints().Instances<IJoint>())
                {
                    DhGeSegment worldSegment = knoopInstantie.GetWorldLine();
                    if (worldSegment != null)
                    {
                        DhStramienSegment gridSegment = knoopInstantie.GetGridLine();
                        bool isOpening = false;

                        foreach (DhBasisObject deelObject in knoopInstantie.GeefDeelObjecten())
                        {
                            // A joint that carries the KnoopWandKozijn sub-object is treated as an
                            // opening edge and never becomes a candidate.
                            if (deelObject.ObjectId == KNSO.KnoopWandKozijn)
                            {
                                isOpening = true;
                                break;
                            }
                        }

                        if (!isOpening)
                        {
                            // A world line that is not a DhGeLijnSegment is stored as null by the
                            // as-cast, and ZoekInKnoopLijnen then skips it, so such a joint can
                            // never match an edge.
                            mList.Add(new DhConstructieDeelOffsetVormBepalerSegment(
                                knoopInstantie, worldSegment as DhGeLijnSegment,
                                gridSegment, IsDakvlak, IsVloer));
                        }
                    }
                }

                // Verzamel alle knooplijnen van dit deel
                List<DhConstructieDeelOffsetVormBepalerSegment> knoopLijnen =
                    new List<DhConstructieDeelOffsetVormBepalerSegment>();

                // Ga door de buitenzijde en zoek alle knoopijnen
                foreach (DhGeSegment segment in boundingKant.Segmenten)
                {
                    // Several joints can share the same edge geometry, because matching accepts
                    // the segment in either direction.
                    List<DhConstructieDeelOffsetVormBepalerSegment> knoopLijnKandidaten =
                        ZoekInKnoopLijnen(segment); // Lijnen die overeenkomen qua geometrie

                    // Kies het segment dat je in de parents kunt herkennen
                    if (!IsVloer && !isRoof && knoopLijnKandidaten.Count > 1)
                    {
                        // Only walls with more than one candidate are filtered, keeping roof-wall
                        // and wall-wall joints. If the filter removes every candidate, the edge
                        // falls through to a placeholder below.
                        knoopLijnKandidaten = knoopLijnKandidaten
                            .Where(x =>
                                (x.Instantie.GeefDeelObjectIds().Contains(KNSO.KnoopDak_wand)
                                || x.Instantie.GeefDeelObjectIds().Contains(KNSO.KnoopWandWand)))
                            .ToList();
                    }

                    // When several candidates remain, the first one in joint enumeration order
                    // wins.
                    DhConstructieDeelOffsetVormBepalerSegment knoopLijn = knoopLijnKandidaten.FirstOrDefault();
                    if (knoopLijn != null)
                    {
                        knoopLijnen.Add(knoopLijn);
                    }
                    else
                    {
                        // A placeholder with no joint instance gets overhang 0 and correction 0
                        // from its constructor, so its edge is not offset by MaakBasisOffset.
                        knoopLijnen.Add(new DhConstructieDeelOffsetVormBepalerSegment(null, segment, null, IsDakvlak, IsVloer));
                    }
                }

                // Volgorde van knoopLijnen is identiek aan polygoon die we hebben opgevraagd
                mList = knoopLijnen;
            }
            // Instantie is geen axis of grid deel
            catch (System.Exception)
            {
                // Any failure in the block, including the cast of Buitenkant to a polyline, clears
                // Instantie so IsValid reports false. mList may be left partly filled.
                Instantie = null;
            }
        }

        public bool IsValid()
        {
            // True only when a grid parent was found and construction finished without an
            // exception.
            return Instantie != null;
        }

        /// <summary>
        /// Returns the joint's own world line, not the boundary edge it was matched to; returns
        /// null when no entry has that instance.
        /// </summary>
        public DhGeSegment ZoekInSegmenten(DhInstantie knooplijnInstantie)
        {
            DhConstructieDeelOffsetVormBepalerSegment l =
                mList.Where(x => x.Instantie == knooplijnInstantie).FirstOrDefault();

            if (l != null)
            {
                return l.WorldSegment;
            }
            return null;
        }

        /// <summary>
        /// Recomputes the base offset on the global outline on every call. It does not call
        /// LeesOffsets, so it uses whatever overhang values the entries currently hold: roof values
        /// from construction, or values from an earlier MaakOffsets.
        /// </summary>
        public DhGeSegment ZoekInOffsetSegmenten(DhInstantie knoopLijnInstantie)
        {
            // MaakBasisOffset reads Instantie without checking it, so callers check IsValid first.
            if (MaakBasisOffset(true))
            {
                DhConstructieDeelOffsetVormBepalerSegment l =
                    mList.Where(x => x.Instantie == knoopLijnInstantie).FirstOrDefault();
                if (l != null)
                {
                    return l.OffsetSegment;
                }
            }

            return null;
        }

        /// <summary>
        /// Builds one signed distance per mList entry, offsets the chosen outline, and copies the
        /// offset segments into the entries only when the segment counts agree.
        /// </summary>
        private bool MaakBasisOffset(bool globaleBuitenKant)
        {
            DhGeOppervlak oppervlak = Instantie.GetWorldSurface();

            // bepaal offset
            bool wegZetten = 1 == oppervlak.Buitenkant.Tekenrichting();

            // Stays false for an empty mList, so no offset is attempted and the method returns
            // false.
            bool gevuld = false;
            List<double> offsetMaten = new List<double>();
            foreach (DhConstructieDeelOffsetVormBepalerSegment segment in mList)
            {
                // Breedte toevoegen
                double overstekMaat = segment.Overstekmaat + segment.OverstekCorrectie;

                // Overstek lengte aanpassen zodat bij tekenrichting zichtveld de overstekmaat naar buiten gaat
                if (wegZetten)
                {
                    overstekMaat = -overstekMaat;
                }
                offsetMaten.Add(overstekMaat);
                gevuld = true;
            }

            try
            {
                if (gevuld)
                {
                    // Normaal zoeken
                    DhGeRichting normaal = (oppervlak.BasisVlak as DhGeBasisVlakPlat).Normaal;
                    DhGeRichting softenormaal = new DhGeRichting(normaal);

                    // For the local outline, the normal of the contour's own plane is preferred
                    // over the surface plane's normal when one is available.
                    DhGeBasisVlakPlat softeBasis = oppervlak.Buitenkant.GeefBasisVlak();
                    if (softeBasis != null)
                    {
                        softenormaal = softeBasis.Normaal;
                    }

                    // The global path pairs the global outline with the surface normal. The local
                    // path pairs the local outline with the contour normal.
                    if (globaleBuitenKant)
                    {
                        Polylijn = ((DhGePolylijn)oppervlak.GlobaleBuitenkant).MaakOffset(normaal, offsetMaten);
                    }
                    else
                    {
                        Polylijn = ((DhGePolylijn)oppervlak.Buitenkant).MaakOffset(softenormaal, offsetMaten);
                    }

                    if (Polylijn != null)
                    {
                        // Index pairing needs equal counts. On a mismatch, false is returned and
                        // every OffsetSegment keeps its previous value.
                        if (Polylijn.Segmenten.Count != ((DhGePolylijn)oppervlak.Buitenkant).Segmenten.Count)
                        {
                            return false;
                        }

                        List<DhGeSegment> offsetSegments = Polylijn.Segmenten;
                        if (Polylijn.Segmenten.Count == ((DhGePolylijn)oppervlak.Buitenkant).Segmenten.Count)
                        {
                            for (int i = 0; i < mList.Count; i++)
                            {
                                mList[i].OffsetSegment = offsetSegments[i];
                            }
                            return true;
                        }
                    }
                }
            }
            catch (DhException)
            {
                // Only DhException is turned into false; any other exception propagates to the
                // caller.
                return false;
            }

            return false;
        }

        /// <summary>
        /// Returns null for an invalid determiner. Otherwise it refreshes every entry through
        /// LeesOffsets, builds four distance lists (overhang plus three setback-corrected
        /// variants), records the base-point shift and produces four offset polylines.
        /// </summary>
        public DhGePolylijn MaakOffsets(bool globaleBuitenKant)
        {
            if (!IsValid())
            {
                return null;
            }

            DhGeOppervlak oppervlak = Instantie.GetWorldSurface();
            DhGeRichting normaal = (oppervlak.BasisVlak as DhGeBasisVlakPlat).Normaal;

            // bepaal offset
            bool wegZetten = 1 == oppervlak.Buitenkant.Tekenrichting();

            bool gevuld = false;
            List<double> offsetMaten = new List<double>();
            List<double> offsetMaten1 = new List<double>();
            List<double> offsetMaten2 = new List<double>();
            List<double> offsetMaten3 = new List<double>();
            foreach (DhConstructieDeelOffsetVormBepalerSegment knoopLijnSegment in mList)
            {
                // Lees de drie correcties
                knoopLijnSegment.LeesOffsets();

                // Breedte toevoegen
                double overstekMaat = knoopLijnSegment.Overstekmaat + knoopLijnSegment.OverstekCorrectie;
                // Each variant is the overhang minus one setback. For example, overhang 300 with
                // setback 50 gives 250, or -250 after the flip below.
                double corrigeerteruglegging1 = overstekMaat - knoopLijnSegment.Teruglegging1;
                double corrigeerteruglegging2 = overstekMaat - knoopLijnSegment.Teruglegging2;
                double corrigeerteruglegging3 = overstekMaat - knoopLijnSegment.Teruglegging3;

                // Overstek lengte aanpassen zodat je van binnen uit de tekening kijkt en niet van buiten uit
                if (wegZetten)
                {
                    overstekMaat = -overstekMaat;
                    corrigeerteruglegging1 = -corrigeerteruglegging1;
                    corrigeerteruglegging2 = -corrigeerteruglegging2;
                    corrigeerteruglegging3 = -corrigeerteruglegging3;
                }

                offsetMaten.Add(overstekMaat);
                offsetMaten1.Add(corrigeerteruglegging1);
                offsetMaten2.Add(corrigeerteruglegging2);
                offsetMaten3.Add(corrigeerteruglegging3);
                gevuld = true;
            }

            try
            {
                if (gevuld)
                {
                    // Normaal zoeken
                    var normaaltje = new DhGeRichting(normaal);
                    var basisVlak = oppervlak.Buitenkant.GeefBasisVlak();
                    if (basisVlak != null)
                    {
                        normaaltje = basisVlak.Normaal;
                    }

                    // Bereken diepte van binnenkant basis later maar bepaal alvast een maximale breedte.
                    List<double> maximaleFronten = new List<double>();
                    // Every edge starts at 0; only the first and last edges keep their overhang.
                    // With distances [-320, 0, 0, -150] this gives [-320, 0, 0, -150], and with a
                    // single edge both writes land on index 0.
                    for (int i = 0; i < offsetMaten.Count; i++)
                    {
                        maximaleFronten.Add(0);
                    }
                    maximaleFronten[0] = offsetMaten[0];
                    maximaleFronten[maximaleFronten.Count - 1] = offsetMaten[offsetMaten.Count - 1];

                    DhGePolylijn maxPolyLijn = null;
                    DhGeRichting directie = globaleBuitenKant ? normaal : normaaltje;
                    DhGePolylijn basisVorm = globaleBuitenKant ? oppervlak.GlobaleBuitenkant : oppervlak.Buitenkant;
                    maxPolyLijn = basisVorm.MaakOffset(directie, maximaleFronten);
                    // The shift is computed from this partial offset before the full offsets. If
                    // MaakOffset returns null here, the previous shift is kept.
                    BerekenBasisPuntVerschuiving(basisVorm, maxPolyLijn);

                    // The four polylines are computed independently, and any of them may come back
                    // null.
                    Polylijn = basisVorm.MaakOffset(directie, offsetMaten);
                    Polylijn1 = basisVorm.MaakOffset(directie, offsetMaten1);
                    Polylijn2 = basisVorm.MaakOffset(directie, offsetMaten2);
                    Polylijn3 = basisVorm.MaakOffset(directie, offsetMaten3);
                    if (Polylijn != null)
                    {
                        // With a count mismatch, the main polyline is still returned, but no
                        // per-entry offset segment is updated.
                        if (Polylijn.Segmenten.Count != ((DhGePolylijn)oppervlak.Buitenkant).Segmenten.Count)
                        {
                            return Polylijn;
                        }

                        List<DhGeSegment> offsetSegments = Polylijn.Segmenten;
                        if (Polylijn.Segmenten.Count == ((DhGePolylijn)oppervlak.Buitenkant).Segmenten.Count)
                        {
                            for (int i = 0; i < mList.Count; i++)
                            {
                                mList[i].OffsetSegment = offsetSegments[i];
                            }
                        }
                        // The null-conditional keeps offsetSegments null when Polylijn1 is
                        // missing; the count check below then skips the assignment.
                        offsetSegments = Polylijn1?.Segmenten;
                        if (Polylijn1 != null && Polylijn1.Segmenten.Count == ((DhGePolylijn)oppervlak.Buitenkant).Segmenten.Count)
                        {
                            for (int i = 0; i < mList.Count; i++)
                            {
                                mList[i].OffsetSegment1 = offsetSegments[i];
                            }
                        }
                        // Each setback polyline is written only when it exists and lines up edge
                        // for edge, so one failure leaves only that OffsetSegmentN stale.
                        if (Polylijn2 != null && Polylijn2.Segmenten.Count == ((DhGePolylijn)oppervlak.Buitenkant).Segmenten.Count)
                        {
                            offsetSegments = Polylijn2.Segmenten;
                            for (int i = 0; i < mList.Count; i++)
                            {
                                mList[i].OffsetSegment2 = offsetSegments[i];
                            }
                        }
                        if (Polylijn3 != null && Polylijn3.Segmenten.Count == ((DhGePolylijn)oppervlak.Buitenkant).Segmenten.Count)
                        {
                            offsetSegments = Polylijn3.Segmenten;
                            for (int i = 0; i < mList.Count; i++)
                            {
                                mList[i].OffsetSegment3 = offsetSegments[i];
                            }
                        }
                        // Returned even if some of the three setback polylines failed.
                        return Polylijn;
                    }
                }
            }
            catch (DhException)
            {
                // Polylines assigned before the exception stay in their properties.
                return null;
            }

            // Reached for an empty mList or when the main offset returned null.
            return null;
        }

        /// <summary>
        /// Stores how far the lower-left-front corner of the bounding box moved from source to
        /// result. For example, corners (0,0,0) and (-300,0,0) give (-300,0,0). A null input leaves
        /// the previous value.
        /// </summary>
        private void BerekenBasisPuntVerschuiving(DhGePolylijn bron, DhGePolylijn res)
        {
            if (bron == null || res == null)
            {
                return;
            }
            var pb = bron.BoundingBox;
            var cp = res.BoundingBox;
            DhGePunt verschuiving = (cp.LinksOnderVoor - pb.LinksOnderVoor);
            BasisPuntVerplaatsing = verschuiving;
        }

        /// <summary>
        /// Collects every entry whose world segment equals the given segment in either direction.
        /// When a plane is given, each candidate is first projected onto it and the first projected
        /// segment is compared. A null segment yields an empty list.
        /// </summary>
        private List<DhConstructieDeelOffsetVormBepalerSegment> ZoekInKnoopLijnen(DhGeSegment segment, DhGeBasisVlakPlat vlak = null)
        {
            List<DhConstructieDeelOffsetVormBepalerSegment> result = new List<DhConstructieDeelOffsetVormBepalerSegment>();
            if (segment == null)
            {
                return result;
            }
            foreach (DhConstructieDeelOffsetVormBepalerSegment knoopLijn in mList)
            {
                if (knoopLijn != null)
                {
                    DhGeSegment kSeg = knoopLijn.WorldSegment;
                    if (kSeg != null)
                    {
                        if (vlak != null)
                        {
                            // Probeer lijn op hetzelfde vlak als het doelgeval te krijgen 
                            var projectie = kSeg.Projecteer(vlak);
                            if (projectie != null && projectie.Segmenten.Count > 0)
                            {
                                kSeg = projectie.Segmenten.FirstOrDefault();
                            }
                        }

                        if (segment.IsGelijkOfOmgedraaid(kSeg) )
                        {
                            result.Add(knoopLijn);
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// The entries copy this flag when they are built, so setting it later does not change how
        /// LeesOffsets treats them.
        /// </summary>
        public bool IsDakvlak
        {
            get;
            set;
        }

        public bool IsVloer
        {
            get;
            set;
        }

        /// <summary>
        /// Null means the determiner is invalid; see IsValid.
        /// </summary>
        public DhInstantie Instantie { get; private set; }
        /// <summary>
        /// Written by both MaakBasisOffset and MaakOffsets, so it reflects whichever ran last.
        /// </summary>
        public DhGePolylijn Polylijn { get; private set; }
        /// <summary>
        /// Polylijn1 to Polylijn3 are set only by MaakOffsets and follow the setback variants 1 to
        /// 3.
        /// </summary>
        public DhGePolylijn Polylijn1 { get; private set; }
        public DhGePolylijn Polylijn2 { get; private set; }
        public DhGePolylijn Polylijn3 { get; private set; }
        public DhGePolylijn BronPolylijn { get; private set; }
        /// <summary>
        /// Zero point until MaakOffsets succeeds in building its partial offset.
        /// </summary>
        public DhGePunt BasisPuntVerplaatsing { get; private set; }
        /// <summary>
        /// After construction, one entry per outer-boundary edge in polygon order; index i pairs
        /// with offset segment i and offset distance i.
        /// </summary>
        private readonly List<DhConstructieDeelOffsetVormBepalerSegment> mList = new List<DhConstructieDeelOffsetVormBepalerSegment>();
    }

    /// <summary>
    /// Per-edge record: the matched joint instance (null for a placeholder), its world and grid
    /// segment, the overhang and three setbacks, and the offset segments the owner writes back.
    /// </summary>
    internal class DhConstructieDeelOffsetVormBepalerSegment
    {
        public DhConstructieDeelOffsetVormBepalerSegment(DhInstantie knoopInstantie, DhGeSegment worldSegment, DhStramienSegment gridLine, bool isRoof, bool isFloor)
        {
            Instantie = knoopInstantie;
            WorldSegment = worldSegment;
            GridSegment = gridLine;
            Overstekmaat = 0;
            IsDakvlak = isRoof;
            IsVloer = isFloor;
            Teruglegging1 = Teruglegging2 = Teruglegging3 = 0;
            OverstekCorrectie = 0;
            // Only roof parts with a real joint read the overhang at construction, with default 0.
            // Walls keep 0, and floors get theirs in LeesOffsets.
            if (Instantie != null && IsDakvlak)
            {
                Overstekmaat = Instantie.GeefEigenschapWaarde<double>(GalreLin.Property.JointOverhang, 0, true, true);
                OverstekCorrectie = DhKnooplijnDak_Wand.OverstekCorrectieVoorDak(Instantie);
            }
        }

        /// <summary>
        /// Refreshes values by joint type. Roof-wall joints give roof or wall layer setbacks
        /// depending on IsDakvlak. Roof-roof joints always give roof setbacks. Floor-wall joints
        /// apply only to floors and also set the overhang. Any other type leaves all values
        /// unchanged. NaN readings are stored as 0.
        /// </summary>
        public void LeesOffsets()
        {
            DhKnooplijn kp = DhKnooplijnManager.GeefKnoopLijn(Instantie);
            if (kp is DhKnooplijnDak_Wand)
            {
                DhKnooplijnDak_Wand kpDak = kp as DhKnooplijnDak_Wand;

                if (IsDakvlak)
                {
                    OverstekCorrectie = DhKnooplijnDak_Wand.OverstekCorrectieVoorDak(Instantie);
                }
                // For walls, setbacks 1 to 3 mean outer leaf, insulation and inner leaf. For
                // roofs, they mean finish, roof plane and roof construction.
                Teruglegging1 = IsDakvlak ? kpDak.TerugleggingDakAfwerking() : kpDak.TerugleggingBuitenblad();
                if (double.IsNaN(Teruglegging1))
                {
                    Teruglegging1 = 0;
                }

                Teruglegging2 = IsDakvlak ? kpDak.TerugleggingDakvlak() : kpDak.TerugleggingIsolatie();
                if (double.IsNaN(Teruglegging2))
                {
                    Teruglegging2 = 0;
                }

                Teruglegging3 = IsDakvlak ? kpDak.TerugleggingDakConstructie() : kpDak.TerugleggingBinnenblad();
                if (double.IsNaN(Teruglegging3))
                {
                    Teruglegging3 = 0;
                }
            }
            else if (kp is DhKnooplijnDak_Dak)
            {
                DhKnooplijnDak_Dak kpDak = kp as DhKnooplijnDak_Dak;
                Teruglegging1 = kpDak.TerugleggingDakAfwerking();
                if (double.IsNaN(Teruglegging1))
                {
                    Teruglegging1 = 0;
                }

                Teruglegging2 = kpDak.TerugleggingDakvlak();
                if (double.IsNaN(Teruglegging2))
                {
                    Teruglegging2 = 0;
                }

                Teruglegging3 = kpDak.TerugleggingDakConstructie();
                if (double.IsNaN(Teruglegging3))
                {
                    Teruglegging3 = 0;
                }
             }
            else if (kp is DhKnooplijnVloer_Wand && IsVloer)
            {
                DhKnooplijnVloer_Wand kpVloer = kp as DhKnooplijnVloer_Wand;
                // For floors the overhang comes from the joint's offset and replaces any earlier
                // value.
                Overstekmaat = kpVloer.Offset();
                if (double.IsNaN(Overstekmaat))
                {
                    Overstekmaat = 0;
                }

                Teruglegging1 = kpVloer.TerugleggingVloerAfwerking();
                if (double.IsNaN(Teruglegging1))
                {
                    Teruglegging1 = 0;
                }

                Teruglegging2 = kpVloer.TerugleggingVloerConstructie();
                if (double.IsNaN(Teruglegging2))
                {
                    Teruglegging2 = 0;
                }

                Teruglegging3 = kpVloer.TerugleggingVloerIsolatie();
                if (double.IsNaN(Teruglegging3))
                {
                    Teruglegging3 = 0;
                }
            }
        }

        public bool IsDakvlak
        {
            get;
            set;
        }

        public bool IsVloer
        {
            get; set;
        }

        public DhInstantie Instantie { get; private set; }
        public DhGeSegment WorldSegment { get; private set; }
        public DhStramienSegment GridSegment { get; private set; }
        /// <summary>
        /// OffsetSegment and OffsetSegment1 to OffsetSegment3 are written by the owning determiner
        /// after a successful offset; they stay null until then.
        /// </summary>
        public DhGeSegment OffsetSegment { get; set; }
        public double Overstekmaat { get; private set; }
        public double Teruglegging1 { get; private set; }
        public double Teruglegging2 { get; private set; }
        public double Teruglegging3 { get; private set; }
        public DhGeSegment OffsetSegment1 { get; set; }
        public DhGeSegment OffsetSegment2 { get; set; }
        public DhGeSegment OffsetSegment3 { get; set; }
        /// <summary>
        /// Set in the constructor and in LeesOffsets for roof parts only.
        /// </summary>
        public double OverstekCorrectie { get; set; }
    }

    /// <summary>
    /// Summary description for DhConstructieDeelVulling.
    /// </summary>
    public class DhConstructieDeelVulling
    {
        /// <summary>
        /// Data holder for one filling of a construction part; the derived classes fix the
        /// Categorie and add their own data.
        /// </summary>
        private DhGeOppervlak mOppervlak = null;
        private string mObjectVerwijzing;
        private DhInstantie mInstantie;
        private DhGePunt mPositie;
        private string mNaamInSjabloon;
        private string mCategorie;
        /// <summary>
        /// Another filling whose geometry this one returns in place of its own. Chains are followed
        /// until a filling without a supplier is reached.
        /// </summary>
        private DhConstructieDeelVulling mGeometrieLeverancier = null;
        private DhInstantie mConstructieInstantie;
        /// <summary>
        /// Not set by this constructor, so it stays null unless a subclass or caller assigns it.
        /// </summary>
        private string mLaagNaam;

        public DhConstructieDeelVulling()
        {
            mOppervlak = null;
            mGeometrieLeverancier = null;
            mInstantie = null;
            mPositie = null;
            mNaamInSjabloon = "";
            mCategorie = "";
            mConstructieInstantie = null;
        }

        /// <summary>
        /// A supplier takes precedence over the own instance. Without either, the result is null.
        /// </summary>
        public DhGeGeometrie Geometrie
        {
            get
            {
                if (mGeometrieLeverancier != null)
                {
                    return mGeometrieLeverancier.Geometrie;
                }
                if (mInstantie != null)
                {
                    DhGeGeometrie lGeometrie = GeometrieBewerking.BepaalGeometrie(mInstantie);
                    if (lGeometrie == null)
                    {
                        return null;
                    }

                    // Display styles are applied to the result of Copy, not to the geometry
                    // returned by BepaalGeometrie.
                    DhGeGeometrie lKopie = lGeometrie.Copy() as DhGeGeometrie;
                    GeometrieBewerking.HackAfbeeldstijlenOpBCBManier(lKopie, mInstantie.Model);
                    return lKopie;
                }
                return null;
            }
        }

        public DhGeOppervlak Oppervlak
        {
            get
            {
                return mOppervlak;
            }
            set
            {
                mOppervlak = value;
            }
        }

        public string ObjectVerwijzing
        {
            get
            {
                return mObjectVerwijzing;
            }
            set
            {
                mObjectVerwijzing = value;
            }
        }

        public DhInstantie Instantie
        {
            get
            {
                return mInstantie;
            }
            set
            {
                mInstantie = value;
            }
        }

        public DhGePunt Positie
        {
            get
            {
                return mPositie;
            }
            set
            {
                mPositie = value;
            }
        }

        public string NaamInSjabloon
        {
            get
            {
                return mNaamInSjabloon;
            }
            set
            {
                mNaamInSjabloon = value;
            }
        }

        public string Categorie
        {
            get { return mCategorie; }
            set { mCategorie = value; }
        }

        public DhConstructieDeelVulling GeometrieLeverancier
        {
            get { return mGeometrieLeverancier; }
            set { mGeometrieLeverancier = value; }
        }

        public string LaagNaam
        {
            get
            {
                return mLaagNaam;
            }
            set { mLaagNaam = value; }
        }

        /// <summary>
        /// Geeft de instantie van waaruit dit gat gemaakt is.
        /// </summary>
        public DhInstantie ConstructieInstantie
        {
            get
            {
                return mConstructieInstantie;
            }
            set
            {
                mConstructieInstantie = value;
            }
        }
    }

    /// <summary>
    /// Filling for a frame around an opening. It owns a DhInvoeging that is created in the
    /// constructor and read or filled through ZetFrame and ZetSchilEnKozijn.
    /// </summary>
    public class DhConstructieDeelGatFrame : DhConstructieDeelVulling
    {
        #region constructie

        public DhConstructieDeelGatFrame()
        {
            Categorie = "frame";
            mInvoeging = new DhInvoeging();
        }

        #endregion

        #region Invoeging

        private DhInvoeging mInvoeging;
        public DhInvoeging Invoeging
        {
            get
            {
                return mInvoeging;
            }
        }

        #endregion

        #region

        public void ZetSchilEnKozijn(DhInstantie Schil, DhInstantie Kozijn)
        {
            mInvoeging.ZetSchil(Schil);
            mInvoeging.ZetKozijn(Kozijn);
        }

        /// <summary>
        /// Sets Instantie and loads the insertion data. Joint connections are made only when both
        /// shell and frame are known after loading.
        /// </summary>
        public void ZetFrame(DhInstantie FrameInstantie)
        {
            Instantie = FrameInstantie;
            DhInvoegMagazijn.LeesInvoegFrame(mInvoeging, FrameInstantie);
            if ((Invoeging.Schil == null) || (Invoeging.Kozijn == null))
                return;
            OpeningJointsManager.FrameConnectionsToKant(mInvoeging, FrameInstantie);
        }

        /// <summary>
        /// Returns null until shell and frame are both set. It reads Instantie.Model, so Instantie
        /// must be set, for example through ZetFrame.
        /// </summary>
        public DhGeGeometrie GeefGeometrie()
        {
            if (mInvoeging == null)
            {
                return null;
            }
            if (mInvoeging.Schil == null)
            {
                return null;
            }
            if (mInvoeging.Kozijn == null)
            {
                return null;
            }
            DhGeGeometrie lGeometrie = mInvoeging.GeefFrameGeometrie();
            GeometrieBewerking.HackAfbeeldstijlenOpBCBManier(lGeometrie, Instantie.Model);
            return lGeometrie;
        }


        #endregion
    }

    /// <summary>
    /// Filling for a window or door in an opening; Frame stays null until assigned.
    /// </summary>
    public class DhConstructieDeelGatVulling : DhConstructieDeelVulling
    {
        #region constructie

        public DhConstructieDeelGatVulling()
        {
            Categorie = "kozijn";
            Frame = null;
        }
        #endregion

        #region frame

        public DhConstructieDeelGatFrame Frame
        {
            get;
            set;
        }

        #endregion
        /// <summary>
        /// Needs Instantie to be set, since it reads the instance's sub-object ids directly.
        /// </summary>
        public bool IsDakRaam()
        {
            return Instantie.GeefDeelObjectIds().Contains(BDSO.DakraamInDak);
        }
    }

    /// <summary>
    /// Levert gegevens voor een gat voor een dakkapel
    /// </summary>
    public class DhConstructieDeelGatVullingDakKapel : DhConstructieDeelGatVulling
    {
        #region constructie

        public DhConstructieDeelGatVullingDakKapel()
        {
            // DakHoek starts at 0, and the category inherited from the base constructor stays
            // "kozijn".
            DakHoek = 0;
        }

        #endregion

        #region dakhoek

        public double DakHoek
        {
            get;
            set;
        }

        #endregion

    }

    /// <summary>
    /// Levert gegevens voor een gat voor een dakdoorvoer
    /// </summary>
    public class DhConstructieDeelGatVullingDakdoorvoer : DhConstructieDeelGatVulling
    {
        #region constructie

        public DhConstructieDeelGatVullingDakdoorvoer()
        {
            Categorie = "dakdoorvoer";
            IsOnRoofRidge = false;
            NaamInSjabloon = "dakdoorvoer";
        }

        /// <summary>
        /// Returns BovenkantConstructie for every dakdoorvoer.
        /// </summary>
        public DhSchilPakketOpbouw.eUitlijningSchil UitlijnCorrectie()
        {
            return DhSchilPakketOpbouw.eUitlijningSchil.BovenkantConstructie;
        }

        #endregion

        #region uitlijning

        /// <summary>
        /// Bepaalt of de dakdoorvoer op de nok staat
        /// </summary>
        public void UitlijningPositieOpNok()
        {
            // Every early return leaves IsOnRoofRidge at its previous value, which is false after
            // construction.
            if (Instantie == null)
            {
                return;
            }

            if (!Instantie.GeefDeelObjectIds().Contains(BDOPB.DakdoorvoerMetFrame))
            {
                //	Indien dit niet het geval is heeft het geen zin verder te werken
                return;
            }

            if (Instantie.Items[StructureItem.BuildingPartChimneyFrame] == null)
            {
                return;
            }

            //	Lees waarde uit
            DhInstantie lInstantie = null;
            DhItemOpbouw lItem = Instantie.Items[StructureItem.BuildingPartChimneyFrame] as DhItemOpbouw;

            // Without a related chimney-frame object there is nothing to inspect.
            if (lItem.Relatie == null || lItem.Relatie.Count == 0)
            {
                return;
            }

            // Only the first relation is inspected.
            lInstantie = Instantie.Model[lItem.Relatie[0]] as DhInstantie;
            DhBasisGuidLijst lDelOIds = new DhBasisGuidLijst();

            if (lInstantie != null)
            {
                lDelOIds = lInstantie.GeefDeelObjectIds();
            }

            // The flag is set when the related object lacks the in-roof-plane chimney sub-object.
            // This includes a related model entry that is not an instance, because the id list
            // then stays empty.
            if (!lDelOIds.Contains(ODOPB.SchoorsteenInDakvlak))
            {
                IsOnRoofRidge = true;
                return;
            }

        IsOnRoofRidge = false;
        return ;
        }

        public bool IsOnRoofRidge
        {
            get;
            private set;
        }

        #endregion
    }

    public class DhConstructieDeelGatVullingLoggia : DhConstructieDeelGatVulling
    {
    }

    public class DhConstructieDeelGatVullingBalkon : DhConstructieDeelGatVulling
    {
    }

    /// <summary>
    /// Summary description for DhConstructieDeelVulling.
    /// </summary>
    public class DhConstructieDeelSchilVulling : DhConstructieDeelVulling
    {
        #region constructie

        /// <summary>
        /// Defaults: zero thickness and alignment, the main materialisation, and an empty layer
        /// name instead of the base class's null.
        /// </summary>
        public DhConstructieDeelSchilVulling()
        {
            SchilDikte = 0;
            SchilUitlijning = 0;
            Categorie = "Schil";
            HoofdMaterialisatie = true;
            LaagNaam = "";
        }

        #endregion

        #region SchilDikte

        //	Deze gegevens zijn alleen bedoelt voor de schilvulling
        public double SchilDikte
        {
            get;
            set;
        }

        #endregion

        #region SchilUitlijning

        public double SchilUitlijning
        {
            get;
            set;
        }

        #endregion

        #region

        public bool HoofdMaterialisatie
        {
            get;
            set;
        }

        #endregion
    }

    public class DhConstructieDeelLossePlaatsing : DhConstructieDeelVulling
    {
        #region

        /// <summary>
        /// Getter-only, so the transformation is fixed by the constructor.
        /// </summary>
        public DhGeTransformatie Transformatie
        {
            get;
        }

        #endregion

        #region Constructor

        public DhConstructieDeelLossePlaatsing(DhGeTransformatie transformatie)
        {
            Transformatie = transformatie;
        }

        #endregion
    }

    /// <summary>
    /// Class specifiek voor het plaatsen van geometrie in een knooplijn
    /// </summary>
    public class DhConstructieDeelKnoopLijnPlaatsing : DhConstructieDeelVulling
    {
        #region Constructor

        public DhConstructieDeelKnoopLijnPlaatsing()
        {
            Offset = 0;
            OffsetWand = 0;
        }


        public DhGePolylijn pline
        {
            get;
            set;
        }

        public double Offset
        {
            get;
            set;
        }

        public double OffsetWand
        {
            get;
            set;
        }
        /// <summary>
        /// Hides the base Geometrie instead of overriding it, so code holding a
        /// DhConstructieDeelVulling reference still uses the base getter. It returns the stored
        /// joint geometry only when Instantie is a known joint line.
        /// </summary>
        public DhGeGeometrie Geometrie
        {
            get
            {
                // Indien dit gaat om een geometriekopie van een knooplijn
                if (DhKnooplijnManager.GeefKnoopLijn(Instantie) != null)
                {
                    return Instantie.GeefEigenschapWaarde<DhGeGeometrie>(GalreLin.Property.JointGeometry, null, true, true);
                }

                return null;
            }
        }
        #endregion
    }

    /// <summary>
    /// Summary description for DhKnooplijnDak_Dakkapel.
    /// </summary>
    public abstract class DhKnooplijnDak_Dakkapel : DhKnooplijn
    {
        #region constructie

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="instantie">Knoopijninstantie</param>
        public DhKnooplijnDak_Dakkapel(DhInstantie instantie) : base(instantie)
        {
            // bepaal basisgegevens
            if (base.Analyseer())
            {
                // Runs only when the base analysis succeeds. Because the method is private, this
                // call reaches this class's own Analyseer, not a subclass version.
                Analyseer();
            }
        }

        #endregion

        #region metade specifieke delen van dit object

        public override List<Guid> OnderscheidendeDOIDs()
        {
            // A new list is built on each call, so subclasses can append to it without affecting
            // other callers.
            List<Guid> lDOIds = new List<Guid>();

            lDOIds.Add(KNSO.KnoopDak_dakkapel);

            return lDOIds;
        }

        #endregion

        #region structuur items

        /// <summary>
        /// Bouwdelen waarin lagen kunnen worden ingevoerd voor dit type knooplijn
        /// </summary>
        /// <returns>Lijst met bouwdelen</returns>
        public override List<Guid> ParentTypes()
        {
            return new List<Guid> { StructureItem.BuildingRoofs };
        }

        #endregion

        #region virtuele methods ( no-virtual abstract )

        public virtual double TerugleggingDakAfwerking()
        {
            return 0;
        }

        public virtual double TerugleggingDakvlak()
        {
            return 0;
        }

        public virtual double TerugleggingDakConstructie()
        {
            return 0;
        }

        #endregion

        #region eigen effecten

        private bool Analyseer()
        {
            return true;
        }

        #endregion

        #region geometrie 

        protected override void VerwerkKnoopGeometrie(DhGeGeometrie doelGeometrie)
        {
            DhGeLijnSegment ls = new DhGeLijnSegment(StramienKnooplijn);
            DhGeLijnSegment lb = new DhGeLijnSegment(BovenkantDakPakket);

            double ld = SchilDikte;
            double lu = SchilUitlijning;
            DhInstantie lo = Parent;
        }
        #endregion
    }

    /// <summary>
    /// Summary description for DhKnooplijnDak_Dakkapel_Zij.
    /// </summary>
    public class DhKnooplijnDak_Dakkapel_Zij : DhKnooplijnDak_Dakkapel
    {
        #region constructie

        /// <summary>
        /// The base constructor has already run base.Analyseer once before this body runs it again
        /// and then calls this class's private Analyseer.
        /// </summary>
        public DhKnooplijnDak_Dakkapel_Zij(DhInstantie instantie)
            : base(instantie)
        {
            // bepaal basisgegevens
            if (base.Analyseer())
            {
                Analyseer();
            }
        }

        #endregion

        public override List<Guid> OnderscheidendeDOIDs()
        {
            // The side-connection id is added to the roof-dormer id from the base, so this type is
            // told apart by both.
            List<Guid> lDOIds = base.OnderscheidendeDOIDs();

            // onderscheiden op zijaansluiting
            lDOIds.Add(KNST.ZijaansluitingDakkapel);

            return lDOIds;
        }
        #region eigen effecten

        private bool Analyseer()
        {
            List<Tuple<string, DhInstantie, string>> lItems = GeefOpbouwItems();

            return true;
        }

        public override void SetPropertiesAndValues()
        {
            BerekenAlleBenodigdeVariabelen();
        }

        #endregion

        #region geometrie aanmaken

        private void BerekenAlleBenodigdeVariabelen()
        {
        }

        /// <summary>
        /// Recomputes the variables before handing over to the dormer base step.
        /// </summary>
        protected override void VerwerkKnoopGeometrie(DhGeGeometrie doelGeometrie)
        {
            BerekenAlleBenodigdeVariabelen();

            base.VerwerkKnoopGeometrie(doelGeometrie);
        }

        #endregion
    }
}
