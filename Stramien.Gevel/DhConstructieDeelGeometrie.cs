/*
 * Builds 3D geometry for one constructiedeel from its shell fillings, hole fillings, loose
 * placements and knot lines, and answers geometric questions about them. Schillen is the shared
 * step: each shell with a surface becomes a planar placement with thickness. It takes either only
 * the main-material shells without holes, or all shells with the hole outlines cut out.
 * MaakGevelEnGaten3D then adds hole, loose and knot-line geometry through MaakLossePlaatsing,
 * which copies elements into the target. The knot-line methods find a line by ObjectId and derive
 * its offset segment, which CorrigeerVormAanDeHandVanKnooplijnen uses to move shell corners.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DhGeometrie;
using DhGeometrieBewerkingen;
using DhObject;
using DhStramien;
using DhGebouwModel.Grid;

namespace Stramien.Gevel
{
    /// <summary>
    /// De geometrie van een constructiedeel: de schilvullingen als vlakvormige plaatsingen met hun dikte, met de
    /// gatvullingen als gaten erin en de losse plaatsingen en knooplijnen erbij.
    /// </summary>
    public class DhConstructieDeelGeometrie
    {
        protected DhConstructieDeel mConstructieDeel;

        public DhConstructieDeelGeometrie(DhConstructieDeel constructieDeel)
        {
            mConstructieDeel = constructieDeel;
        }

        /// <summary>
        /// Alleen de schillen van het hoofdmateriaal, zonder gaten.
        /// </summary>
        public DhGeGeometrie MaakGevel3D()
        {
            return Schillen(true);
        }

        public DhGeGeometrie MaakGevelEnGaten3D()
        {
            DhGeGeometrie geo = Schillen(false);
            foreach (DhConstructieDeelGatVulling gat in mConstructieDeel.GatVullingen)
            {
                // The hole outline is already cut in Schillen through its Oppervlak; its own
                // elements are added here only when Geometrie is set.
                if (gat.Geometrie != null) MaakLossePlaatsing(geo, gat.Geometrie, gat.Instantie, null, gat.ObjectVerwijzing);
            }
            // Elements are added in this order: shells, hole geometry, loose placements, then knot
            // lines.
            MaakLossePlaatsingen(geo);
            foreach (DhConstructieDeelKnoopLijnPlaatsing knoop in mConstructieDeel.Knooplijnen)
            {
                if (knoop.Geometrie != null) MaakLossePlaatsing(geo, knoop.Geometrie, knoop.Instantie, null, knoop.ObjectVerwijzing);
            }
            return geo;
        }

        private DhGeGeometrie Schillen(bool alleenHoofdMaterialisatie)
        {
            DhGeGeometrie geo = new DhGeGeometrie();
            foreach (DhConstructieDeelSchilVulling schil in mConstructieDeel.SchilVullingen)
            {
                // With alleenHoofdMaterialisatie true, only shells marked HoofdMaterialisatie
                // pass; shells without a surface are skipped in both modes.
                if (schil.Oppervlak == null || (alleenHoofdMaterialisatie && !schil.HoofdMaterialisatie)) continue;
                // Shells without a template name share the definition code "schil".
                string code = string.IsNullOrEmpty(schil.NaamInSjabloon) ? "schil" : schil.NaamInSjabloon;
                DhGeometrieBewerking.MaakBasisDefinitieVlakvormig(code, geo);
                DhGeOppervlak vlak = schil.Oppervlak.Copy() as DhGeOppervlak;
                if (!alleenHoofdMaterialisatie)
                {
                    DhGePolygonen gaten = new DhGePolygonen();
                    foreach (DhConstructieDeelGatVulling gat in mConstructieDeel.GatVullingen.Where(g => g.Oppervlak != null))
                    {
                        // Each hole outline goes from its own base plane to global coordinates and
                        // then into the shell's local plane, so holes on a differently placed
                        // surface line up with the shell.
                        gaten.Add(vlak.BasisVlak.TransformeerNaarLokaal(gat.Oppervlak.BasisVlak.TransformeerNaarGlobaal(gat.Oppervlak.Buitenkant)) as DhGePolygoon);
                    }
                    vlak.PlaatsGaten(gaten);
                }
                DhGe2DVlakvormigePlaatsing plaatsing = new DhGe2DVlakvormigePlaatsing(code, vlak, new DhGeSchaalSet(true));
                // The negated alignment is passed first and the thickness second.
                plaatsing.HoogteInfo = new DhGeHoogteInfo(-schil.SchilUitlijning, schil.SchilDikte);
                if (!string.IsNullOrEmpty(schil.LaagNaam)) plaatsing.Laag = new DhGeLaag(schil.LaagNaam);
                geo.Model3D.Add(plaatsing);
            }
            return geo;
        }

        /// <summary>
        /// De oppervlakken die aan het warmteverlies bijdragen: de schillen van het hoofdmateriaal zonder dikte.
        /// </summary>
        public DhGeGeometrie VerliesOppervlakken()
        {
            DhGeGeometrie geo = new DhGeGeometrie();
            DhGeometrieBewerking.MaakBasisDefinitieVlakvormig("verlies", geo);
            foreach (DhConstructieDeelSchilVulling schil in mConstructieDeel.SchilVullingen.Where(s => s.HoofdMaterialisatie && s.Oppervlak != null))
            {
                // No HoogteInfo or layer is set here, unlike in Schillen.
                geo.Model3D.Add(new DhGe2DVlakvormigePlaatsing("verlies", schil.Oppervlak.Copy() as DhGeOppervlak, new DhGeSchaalSet(true)));
            }
            return geo;
        }

        /// <summary>
        /// De schillen met de wuid van het deel en de objectverwijzing van elke schil erop.
        /// </summary>
        public DhGeGeometrie SchilVullingenNaarGeo(string wuid, DhGebouwModel.DhInstantiesModel model)
        {
            DhGeGeometrie geo = Schillen(true);
            // This uses the same filter and order as Schillen(true), so placement i belongs to
            // schillen[i].
            List<DhConstructieDeelSchilVulling> schillen = mConstructieDeel.SchilVullingen.Where(s => s.HoofdMaterialisatie && s.Oppervlak != null).ToList();
            for (int i = 0; i < geo.Model3D.Count; i++)
            {
                DhGe2DVlakvormigePlaatsing plaatsing = geo.Model3D[i] as DhGe2DVlakvormigePlaatsing;
                plaatsing.ZetTekstWaarde("wuid", wuid);
                // A shell without a reference gets an empty string.
                plaatsing.ZetTekstWaarde(DhGeCadCode.ObjectVerwijzingCode, schillen[i].ObjectVerwijzing ?? "");
            }
            return geo;
        }

        public DhGeSegment ZoekInSegmenten(DhInstantie knoopLijnInstantie)
        {
            DhConstructieDeelKnoopLijnPlaatsing knoop = ZoekKnoopLijn(knoopLijnInstantie);
            // Returns null when the knot line is not found or has no polyline.
            return knoop?.pline?.Segmenten.FirstOrDefault();
        }

        /// <summary>
        /// Het segment van de knooplijn, over zijn offset (overstek) naar buiten verschoven, loodrecht op de lijn in
        /// het vlak van het deel.
        /// </summary>
        public DhGeSegment ZoekInOffsetSegmenten(DhInstantie knoopLijnInstantie)
        {
            DhConstructieDeelKnoopLijnPlaatsing knoop = ZoekKnoopLijn(knoopLijnInstantie);
            if (knoop?.pline == null || knoop.pline.Count == 0) return null;
            // Without an offset, the first segment is returned unshifted.
            if (knoop.Offset == 0) return knoop.pline.Segmenten.First().Copy() as DhGeSegment;
            // Falls back to the Z axis when the part has no surface or its base plane is not flat.
            DhGeRichting normaal = mConstructieDeel.Oppervlak?.BasisVlak is DhGeBasisVlakPlat vlak ? vlak.Normaal : DhGeRichting.ZAs();
            return knoop.pline.MaakOffset(normaal, knoop.Offset).Segmenten.FirstOrDefault();
        }

        private DhConstructieDeelKnoopLijnPlaatsing ZoekKnoopLijn(DhInstantie knoopLijnInstantie)
        {
            // Matches by ObjectId; a null instance on either side matches nothing.
            return mConstructieDeel.Knooplijnen.FirstOrDefault(k => k.Instantie != null && knoopLijnInstantie != null && k.Instantie.ObjectId == knoopLijnInstantie.ObjectId);
        }

        /// <summary>
        /// Het grootste schiloppervlak van het hoofdmateriaal (voor een dak: het dakvlak waar panelen op kunnen).
        /// </summary>
        public DhGeOppervlak GeefOppervlakVoorZonnepanelen(DhGeGeometrie inputGeom)
        {
            // A given geometry is read through its planar placements in global coordinates; only
            // when none is given do the main-material shells count.
            IEnumerable<DhGeOppervlak> vlakken = inputGeom?.Model3D.OfType<DhGe2DVlakvormigePlaatsing>().Select(p => p.GlobaalOppervlak)
                ?? mConstructieDeel.SchilVullingen.Where(s => s.HoofdMaterialisatie).Select(s => s.Oppervlak);
            // Surfaces are ranked by bounding-box Lengte times Hoogte, so a 4 by 3 box (12) beats
            // a 5 by 2 box (10); the result is null when no surface remains.
            return vlakken.Where(v => v != null).OrderByDescending(v => v.BoundingBox.Lengte * v.BoundingBox.Hoogte).FirstOrDefault();
        }

        /// <summary>
        /// Verschuift de rand van elke schil die op een knooplijn met overstek ligt over dat overstek naar buiten;
        /// false als er niets te corrigeren was.
        /// </summary>
        public bool CorrigeerVormAanDeHandVanKnooplijnen()
        {
            bool gecorrigeerd = false;
            foreach (DhConstructieDeelKnoopLijnPlaatsing knoop in mConstructieDeel.Knooplijnen.Where(k => k.pline != null && k.Offset != 0))
            {
                DhGeSegment lijn = knoop.pline.Segmenten.First();
                DhGeSegment verschoven = ZoekInOffsetSegmenten(knoop.Instantie);
                foreach (DhConstructieDeelSchilVulling schil in mConstructieDeel.SchilVullingen.Where(s => s.Oppervlak != null))
                {
                    // Corners are compared in global coordinates, the same space as the knot line.
                    DhGePolygoon buitenkant = schil.Oppervlak.BasisVlak.TransformeerNaarGlobaal(schil.Oppervlak.Buitenkant);
                    bool verplaatst = false;
                    for (int i = 0; i < buitenkant.PolylijnPunten.Count; i++)
                    {
                        DhGePunt p = buitenkant.PolylijnPunten[i];
                        // Only corners exactly equal to an end point of the knot line move, each
                        // to the matching end of the shifted segment.
                        if (p.Equals(lijn.BeginPunt)) { p.x = verschoven.BeginPunt.x; p.y = verschoven.BeginPunt.y; p.z = verschoven.BeginPunt.z; verplaatst = true; }
                        else if (p.Equals(lijn.EindPunt)) { p.x = verschoven.EindPunt.x; p.y = verschoven.EindPunt.y; p.z = verschoven.EindPunt.z; verplaatst = true; }
                    }
                    if (!verplaatst) continue;
                    // The moved outline goes back to local coordinates on the shell's own base
                    // plane to form the new surface.
                    schil.Oppervlak = new DhGeOppervlak(schil.Oppervlak.BasisVlak, schil.Oppervlak.BasisVlak.TransformeerNaarLokaal(buitenkant) as DhGePolygoon);
                    gecorrigeerd = true;
                }
            }
            return gecorrigeerd;
        }

        /// <summary>
        /// Of de stramienlijn op de rand van het stramienvlak van dit deel ligt.
        /// </summary>
        public bool SegmentOp(DhStramienSegment stramienLijn)
        {
            DhStramienPolygoon vlak = ConstructionGeometry.GetGridSurface(mConstructieDeel.Instantie);
            if (vlak == null || stramienLijn == null) return false;
            // Both end points must lie on one and the same edge segment.
            return vlak.Segmenten.Any(s => s.PuntOp(stramienLijn.BeginPunt) && s.PuntOp(stramienLijn.EindPunt));
        }

        public void MaakLossePlaatsingen(DhGeGeometrie geo)
        {
            foreach (DhConstructieDeelLossePlaatsing losse in mConstructieDeel.LossePlaatsingen)
            {
                // Loose placements pass their own transformation, while hole and knot geometry in
                // MaakGevelEnGaten3D pass none.
                MaakLossePlaatsing(geo, losse.Geometrie, losse.Instantie, losse.Transformatie, losse.ObjectVerwijzing);
            }
        }

        /// <summary>
        /// Zet de elementen van ContainerVan, over Trans verplaatst, in ContainerNaar, met de objectverwijzing erop.
        /// </summary>
        public virtual void MaakLossePlaatsing(DhGeGeometrie ContainerNaar, DhGeGeometrie ContainerVan, DhInstantie LossePlaatsing, DhGeTransformatie Trans = null, string ObjectVerwijzing = "")
        {
            if (ContainerVan == null) return;
            // Definitions are merged before the elements, so the added elements find their
            // definitions in the target.
            ContainerNaar.MergeDefinities(ContainerVan);
            foreach (DhGeElement element in ContainerVan.Model3D)
            {
                // The transformation and the reference are applied to the object Copy returns, and
                // that object is what gets added.
                DhGeElement kopie = element.Copy() as DhGeElement;
                if (Trans != null) kopie.Transformeer(Trans);
                // Only model placements get the reference; other elements are added without it.
                if (!string.IsNullOrEmpty(ObjectVerwijzing)) (kopie as DhGeModelPlaatsing)?.ZetTekstWaarde(DhGeCadCode.ObjectVerwijzingCode, ObjectVerwijzing);
                ContainerNaar.Model3D.Add(kopie);
            }
        }
    }

}
