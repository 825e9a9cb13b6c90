/*
 * Builds the 2D projections of placed 2D model definitions for a section view. MaakAanzichten
 * turns each placement into an Aanzicht of Projectie objects in the view plane's local
 * coordinates, either by copying stored cross-section elements or by raising stored segments by
 * the element height. SlaPlat gives flattened display copies and MaakAanzichtCode picks the style
 * code for segment projections. ZaagAllesVerstek looks up miter data per placement, maps its
 * planes into the section's X/Y plane and applies them. SnijUiteindesAf filters projections that
 * share a placement and segment. SnijUiteindesAf and MaakAanzichten both use the transform chain
 * definition offset × placement NaarGlobaal × view plane NaarLokaal.
 */
using DhGeometrie;
using LorsaLin;
using System.Collections.Generic;
using System.Linq;
using System;
using z = System.Tuple<int, int>; //ligging tov bestaand vlak

namespace DhGeometrieBewerkingen
{

    public partial class DhGeSnede
    {

        /// <summary>
        /// Returns the projections to keep, in group order. A projection that is the only one for
        /// its placement and segment is always kept; within a larger group, each projection is
        /// tested against the start and end planes of its placement.
        /// </summary>
        private static List<Projectie> SnijUiteindesAf(List<Projectie> projecties, DhGeGeometrie parent, DhGeBasisVlakPlat kijkVlak)
        {
            // Niet alle uiteindes worden afgesneden, maar alleen de uiteindes van enigszins schuin staande projecties.
            List<Projectie> ongesplitst = new List<Projectie>();
            // The key is a Tuple, so grouping uses the Equals of the placement and the segment.
            // Projecties made in the extrusion branch of MaakAanzichten have a null segment, so
            // all of them for one placement form a single group.
            foreach (var plaatsingGroep in projecties.GroupBy(r => Tuple.Create(r.PlaatsingsGegevens.Plaatsing, r.Segment)))
            {
                if (plaatsingGroep.Count() > 1) // twee aanzichten per plaatsing?
                {
                    foreach (Projectie visible in plaatsingGroep)
                    {
                        //begrens het segment alleen als het niet loodrecht op het aanzicht staat en geen andere projectie is.
                        double hoogte = visible.PlaatsingsGegevens.Plaatsing.HoogteInfo?.ElementHoogte ?? (parent.ModelDefinities[visible.PlaatsingsGegevens.Definitie.Code].Elementen.AsEnumerable().OfType<DhGeModelPlaatsing>().Any() ? parent.ModelDefinities[visible.PlaatsingsGegevens.Definitie.Code].Elementen.AsEnumerable().OfType<DhGeModelPlaatsing>().First().HoogteInfo : parent.ModelDefinities[visible.PlaatsingsGegevens.Definitie.Code].Elementen.AsEnumerable().OfType<DhGe2DPiramide>().First().HoogteInfo).ElementHoogte;
                        // Offset of the definition's contents: the first model placement's
                        // NaarGlobaal, else the first pyramid's local system. It stays null if the
                        // definition holds neither.
                        DhGeTransformatie de2DOffsetLocalToGlobal = null;
                        List<DhGeElement> alleElementen = ((parent.ModelDefinities[visible.PlaatsingsGegevens.Definitie.Code] as DhGe2DModelDefinitie).Elementen.AsEnumerable()).ToList();
                        if (alleElementen.OfType<DhGeModelPlaatsing>().Any())
                        {
                            de2DOffsetLocalToGlobal = alleElementen.OfType<DhGeModelPlaatsing>().First().NaarGlobaal;
                        }
                        else if (alleElementen.OfType<DhGe2DPiramide>().Any())
                            de2DOffsetLocalToGlobal = alleElementen.OfType<DhGe2DPiramide>().First().LokaalStelsel.NaarGlobaal;
                        // The start plane is the default flat base plane at the placement's height
                        // 0, mapped into the view plane's local coordinates.
                        var startPlane = new DhGeBasisVlakPlat();
                        double x = 1;
                        startPlane.Transformeer(de2DOffsetLocalToGlobal * visible.PlaatsingsGegevens.Plaatsing.NaarGlobaal * kijkVlak.NaarLokaal, ref x, ref x);
                        // The end plane starts at (0, 0, hoogte), so it marks the top of the
                        // element after the same mapping as the start plane.
                        var endPlane = new DhGeBasisVlakPlat() { Oorsprong = new DhGePunt(0, 0, hoogte) };
                        endPlane.Transformeer(de2DOffsetLocalToGlobal * visible.PlaatsingsGegevens.Plaatsing.NaarGlobaal * kijkVlak.NaarLokaal, ref x, ref x);

                        // A 2D element's outer boundary is converted to global first, because it
                        // is stored relative to its own base plane. Each point then gets a pair of
                        // values: its side relative to the start plane and relative to the end
                        // plane.
                        var liggingen = (((visible.Projectie2D is DhGe1DElement) ? (visible.Projectie2D as DhGe1DElement).Polylijn : (visible.Projectie2D as DhGe2DElement).Oppervlak.BasisVlak.TransformeerNaarGlobaal((visible.Projectie2D as DhGe2DElement).Oppervlak.Buitenkant)).PolylijnPunten.Select(punt => new z(startPlane.PuntInNormaalRichting(punt), endPlane.PuntInNormaalRichting(punt)))).ToList();
                        // A projection is kept when any point lies on the start or end plane, or
                        // when it is longer than every other projection in the group by more than
                        // the point tolerance, or when its bounding box length exceeds 0.6 of the
                        // distance between the two plane origins. For example, with origins 1000
                        // apart, a length of 700 passes and a length of 500 does not. Projections
                        // that meet none of these are dropped.
                        if (liggingen.Any(ligging => ligging.Item1 == 0 || ligging.Item2 == 0) || plaatsingGroep.All(other => other == visible || visible.Projectie2D.BoundingBox.Lengte - other.Projectie2D.BoundingBox.Lengte > DhGePunt.PuntTolerantie) || visible.Projectie2D.BoundingBox.Lengte > (startPlane.Oorsprong.Afstand(endPlane.Oorsprong)) * 0.6)
                            ongesplitst.Add(visible);
                    }
                }
                else ongesplitst.AddRange(plaatsingGroep);
            }
            return ongesplitst;
        }
        
        /// <summary>
        /// Returns the same Aanzicht objects in their input order, after miters have been applied
        /// to those that have matching VerstekInfo.
        /// </summary>
        private static List<Aanzicht> ZaagAllesVerstek(List<Aanzicht> geplaatsteAanzichten, bool isAchterAanzicht, Dictionary<DhGeModelPlaatsing, VerstekInfo> verstekInfo)
        {
            //vul de verstekinfo aan met plaatsingen die in overeenstemming zijn met die andere plaatsingen die er zijn, misschien omdat ze vanuit andere richtingen komen.
            var plaatsingenMetVerstekinfo = geplaatsteAanzichten.Select(aanzicht =>
            {
                VerstekInfo vlakken = null;
                // Only the first projection's placement identifies the Aanzicht. Every projection
                // in an Aanzicht from MaakAanzichten shares one placement.
                var hetAanzicht =  aanzicht.Projecties.First();
                var plaatsing = hetAanzicht.PlaatsingsGegevens.Plaatsing;
                // The lookup compares code, normal, placement direction and point by value, so a
                // placement object that differs from the dictionary key can still match.
                var vond = verstekInfo.Where(info => info.Key.Code == plaatsing.Code && info.Key.Normaal.Equals(plaatsing.Normaal) && info.Key.PlaatsRichting.Equals(plaatsing.PlaatsRichting) && info.Key.Punt.Equals(plaatsing.Punt));
                if (vond.Any())
                {
                    // Only the first matching entry is used.
                    VerstekInfo v = vond.First().Value;
                    int keerom = isAchterAanzicht ? 1 : -1; //loodrecht op de SnedeX-Y-plane, dus moet de X (uitsl. de Y) worden omgedraaid.  
                    // Each miter plane is mapped from the placement's X/Z into the section's X/Y,
                    // with z dropped and x multiplied by keerom. For example, a front view (keerom
                    // -1) turns normal (0.6, 0, 0.8) into (-0.6, 0.8, 0). A null plane stays null.
                    vlakken = new VerstekInfo(
                        v.Vlak1 == null ? null : new DhGeBasisVlakPlat(new DhGeRichting(keerom * v.Vlak1.Normaal.x, v.Vlak1.Normaal.z, 0), new DhGePunt(keerom * v.Vlak1.Oorsprong.x, v.Vlak1.Oorsprong.z, 0)),
                        v.Vlak2 == null ? null : new DhGeBasisVlakPlat(new DhGeRichting(keerom * v.Vlak2.Normaal.x, v.Vlak2.Normaal.z, 0), new DhGePunt(keerom * v.Vlak2.Oorsprong.x, v.Vlak2.Oorsprong.z, 0)),
                        v.Lijn1Zichtbaar,
                        v.Lijn2Zichtbaar
                    );
                }
                // An Aanzicht without matching miter data is paired with null and passes through
                // unchanged.
                return Tuple.Create(aanzicht, vlakken);

            }).ToList();

            foreach (var verstek in plaatsingenMetVerstekinfo)
            {
                if (verstek.Item2 != null)
                {
                    // MaakVerstek is called once per miter plane, with the visibility flag for the
                    // line on that side.
                    MaakVerstek(verstek.Item1, verstek.Item2.Vlak1, verstek.Item2.Lijn1Zichtbaar);
                    MaakVerstek(verstek.Item1, verstek.Item2.Vlak2, verstek.Item2.Lijn2Zichtbaar);
                }
            }
            return plaatsingenMetVerstekinfo.Select(verstek => verstek.Item1).ToList();
        }

        /// <summary>
        /// For each placement, finds its unique section/view data, builds the projections in the
        /// view plane's coordinates and wraps them in an Aanzicht. Placements that yield no
        /// projections are left out.
        /// </summary>
        private static List<Aanzicht> MaakAanzichten(DhGeBasisVlakPlat kijkVlak, DhGeGeometrie parent, Guid defaultVlakstijl, List<PlaatsingsGegevens> plaatsingen, List<Tuple<UniekPlaatsingsKenmerk, SnedeAanzicht>> uniekeAanzichten)
        {
            List<Aanzicht> mogelijkeAanzichten = new List<Aanzicht>();
            foreach (PlaatsingsGegevens plaatsing in plaatsingen)
            {
                // First throws if no unique entry matches the combination of definition code,
                // local view direction, section-cut flag and planar placement.
                Tuple<UniekPlaatsingsKenmerk, SnedeAanzicht> codes = uniekeAanzichten.First(a => a.Item1.Equals(new UniekPlaatsingsKenmerk(plaatsing.Definitie.Code, plaatsing.LokaleKijkrichting, plaatsing.SnijdtSnedeVlak, plaatsing.Plaatsing as DhGe2DVlakvormigePlaatsing)));
                DhGeTransformatie de2DOffsetLocalToGlobal = null;
                List<DhGeElement> alleElementen = ((parent.ModelDefinities[plaatsing.Definitie.Code] as DhGe2DModelDefinitie).Elementen.AsEnumerable()).ToList();
                if (alleElementen.OfType<DhGeModelPlaatsing>().Any())
                {
                    de2DOffsetLocalToGlobal = alleElementen.OfType<DhGeModelPlaatsing>().First().NaarGlobaal;
                }
                else if (alleElementen.OfType<DhGe2DPiramide>().Any())
                {
                    de2DOffsetLocalToGlobal = alleElementen.OfType<DhGe2DPiramide>().First().LokaalStelsel.NaarGlobaal;
                    // For a pyramid, the translation column is subtracted, so only the orientation
                    // of its local system is applied.
                    de2DOffsetLocalToGlobal.Verplaats(-de2DOffsetLocalToGlobal.GeefKolommen()[3]);
                }
                // A copy is taken so the view plane's own transformation is not changed by the
                // products below.
                DhGeTransformatie modelToSnedeX_Y_Plane = (kijkVlak.NaarLokaal.Copy() as DhGeTransformatie); // omgekeerde van kijkvlak
                List<Projectie> projecties = new List<Projectie>();
                if (codes.Item2.extrusieInKijkrichting)// als ge een extrusie maakt in kijkrichting, dan precies zo: gelijke segmenten, overlap met voorgaande projecties kan niet vermeden worden.
                {
                    // Each stored cross-section element is copied, not transformed in place. Line
                    // copies are always drawn as section, while surface copies keep the original
                    // Kijkwijze.
                    foreach (var item in codes.Item2.Snede)// project lijnen
                    {
                        DhGeElement orthogonalCrossSection = null;
                        DhGeElement applyHeightAndWorldPlacement;
                        if (item.Item2 is DhGe1DElement)
                        {
                            DhGe1DElement orthogonalCrossSectionTemp = new DhGe1DElement((item.Item2 as DhGe1DElement).Polylijn.Copy() as DhGePolylijn);
                            orthogonalCrossSectionTemp.AfbeeldenIn2D = true;
                            orthogonalCrossSectionTemp.AfbeeldInfo = new DhGeAfbeeldInfo() { Kijkwijze = KijkwijzeType.Snede };
                            orthogonalCrossSectionTemp.MateriaalId = DhGeElement.ZonderMateriaalId;
                            orthogonalCrossSectionTemp.SchaalSet = new DhGeSchaalSet(true);
                            orthogonalCrossSectionTemp.StijlObjectId = item.Item2.StijlObjectId;
                            orthogonalCrossSection = orthogonalCrossSectionTemp;
                        }
                        else if (item.Item2 is DhGe2DElement)
                        {
                            DhGeOppervlak surface = (item.Item2 as DhGe2DElement).Oppervlak.Copy() as DhGeOppervlak;
                            DhGeAfbeeldInfo afbeelding = new DhGeAfbeeldInfo() { Kijkwijze = item.Item2.AfbeeldInfo.Kijkwijze };
                            DhGe2DElement surfaceTemp = new DhGe2DElement(surface);
                            surfaceTemp.AfbeeldInfo = afbeelding;
                            surfaceTemp.AfbeeldenIn2D = true;
                            surfaceTemp.SchaalSet = new DhGeSchaalSet(true);
                            surfaceTemp.MateriaalId = DhGeElement.ZonderMateriaalId;
                            orthogonalCrossSection = surfaceTemp;
                        }
                        // When the view looks mostly along the placement's local z axis (|z| >
                        // 0.5), the cross-section is first raised to the reference height.
                        if (Math.Abs(plaatsing.LokaleKijkrichting.z) > 0.5 && plaatsing.Plaatsing.HoogteInfo != null) // Als de lokale kijkrichting de lengte-as is van de 2D-plaatsing, dan dit nog toepassen.
                        {
                            DhGeTransformatie copyLengthAxis = new DhGeTransformatie();
                            copyLengthAxis.Verplaats(new DhGePunt(0, 0, plaatsing.Plaatsing.HoogteInfo.ReferentieHoogte));
                            orthogonalCrossSection.Transformeer(copyLengthAxis);
                        }
                        orthogonalCrossSection.Transformeer(de2DOffsetLocalToGlobal * plaatsing.Plaatsing.NaarGlobaal * modelToSnedeX_Y_Plane);// now in Snede X/Y-plane
                        // A placement that cuts the section plane is flattened before it is stored
                        // as the 3D projection, so its stored element is already flat.
                        if (plaatsing.SnijdtSnedeVlak)// als de plaatsing het snedevlak snijdt, eerst plat maken
                        {
                            orthogonalCrossSection = SlaPlat(orthogonalCrossSection);
                        }
                        // maak nu de twee- en driedimensionale projecties bekend
                        applyHeightAndWorldPlacement = orthogonalCrossSection;
                        // A separate flattened copy is made for display, while
                        // applyHeightAndWorldPlacement keeps its z values unless flattened above.
                        DhGeElement flatObjectToShow = SlaPlat(applyHeightAndWorldPlacement);
                        projecties.Add(new Projectie(item.Item1, applyHeightAndWorldPlacement, flatObjectToShow, null, plaatsing, applyHeightAndWorldPlacement.BoundingBox, kijkVlak));// toegevoegd aan lijstje
                    }
                }
                else
                {
                    // The reference height falls back to the model definition's first model
                    // placement or pyramid, in the same order as in SnijUiteindesAf.
                    DhGeHoogteInfo refferenceHeight = plaatsing.Plaatsing.HoogteInfo;
                    if (refferenceHeight == null)
                    {
                        List<DhGeElement> alles = parent.ModelDefinities[plaatsing.Definitie.Code].Elementen.AsEnumerable().ToList();
                        if (alles.OfType<DhGeModelPlaatsing>().Any())
                        {
                            refferenceHeight = alles.OfType<DhGeModelPlaatsing>().First().HoogteInfo;
                        }
                        else if (alles.OfType<DhGe2DPiramide>().Any())
                        {
                            refferenceHeight = alles.OfType<DhGe2DPiramide>().First().HoogteInfo;
                        }
                    }
                    double elementHeight = refferenceHeight.ElementHoogte;

                    foreach (Tuple<string, DhGeSegment, DhGeObjectId> sfs in codes.Item2.Aanzicht)// project lijnen
                    {
                        // Each segment becomes a vertical quad from its begin point up to the
                        // element height and back down at its end point. For example, segment
                        // (0,0,0)–(100,0,0) with height 250 gives (0,0,0), (0,0,250), (100,0,250),
                        // (100,0,0).
                        DhGePunt a1 = sfs.Item2.BeginPunt;
                        DhGePunt a2 = sfs.Item2.BeginPunt + new DhGePunt(0, 0, elementHeight);
                        DhGePunt b2 = sfs.Item2.EindPunt + new DhGePunt(0, 0, elementHeight);
                        DhGePunt b1 = sfs.Item2.EindPunt;
                        // The points are copied so that the transformation below does not move the
                        // segment's own points.
                        DhGePolygoon fromFileOuter = new DhGePolygoon(new DhGePunt[] { a1, a2, b2, b1 }.Select(p => p.Copy() as DhGePunt));
                        fromFileOuter.Transformeer(de2DOffsetLocalToGlobal * plaatsing.Plaatsing.NaarGlobaal * modelToSnedeX_Y_Plane);
                        var fromFileTemp = new DhGe2DElement(new DhGeOppervlak(new DhGeBasisVlakPlat(), fromFileOuter))
                        {
                            StijlObjectId = defaultVlakstijl,
                            AfbeeldInfo = new DhGeAfbeeldInfo { Kijkwijze = plaatsing.SnijdtSnedeVlak ? KijkwijzeType.Snede : KijkwijzeType.Aanzicht },
                            AfbeeldenIn2D = true,
                            MateriaalId = sfs.Item3,
                            SchaalSet = new DhGeSchaalSet(true)
                        };
                        DhGe2DElement fromFile = fromFileTemp;
                        //maak een platte kopie voor de weergave
                        DhGeElement copie = fromFile.Copy() as DhGeElement;
                        // The display copy has only its outer boundary passed through the
                        // transformation with 3D switched off.
                        DhGeTransformatie hideColor = new DhGeTransformatie();
                        hideColor.Schakel3DUit();
                        if (copie is DhGe2DElement)
                        {
                            (copie as DhGe2DElement).Oppervlak.Buitenkant.Transformeer(hideColor);
                        }
                        else
                        {
                            copie.Transformeer(hideColor);
                        }
                        // The projection code is derived from the segment's code through
                        // MaakAanzichtCode, and the segment itself is kept on the Projectie.
                        projecties.Add(new Projectie(MaakAanzichtCode(sfs.Item1, parent), fromFile, copie, sfs.Item2, plaatsing, fromFile.BoundingBox, kijkVlak));// toegevoegd aan lijstje
                    }
                }

                if (projecties.Any())
                {
                    mogelijkeAanzichten.Add(new Aanzicht(plaatsing.Plaatsing.Code, projecties));
                }
            }
            return mogelijkeAanzichten;
        }

        /// <summary>
        /// Maps a code to the model definition code of its view style, ending in "2", or else of
        /// its section style, ending in "5", using the first seven characters. For example,
        /// "ABC1234" gives "ABC12342" if that definition exists. The code must have at least seven
        /// characters.
        /// </summary>
        private static string MaakAanzichtCode(string code, DhGeGeometrie geometrie)
        {
            // A code that does not end in a digit is replaced by the code of the first
            // DhGe2DOffsetPlaatsing in its definition. It throws when there is none.
            if (!char.IsDigit(code.Last())) //het is geen normale code. Haal uit de plaatsing code.
                code = (geometrie.ModelDefinities[code].Elementen.AsEnumerable().OfType<DhGe2DOffsetPlaatsing>().FirstOrDefault() as DhGeModelPlaatsing)?.Code 
                    ?? throw new DhException("Plaatsing is een drager maar bevat geen vlakvormige plaatsing");
            string codeAanzicht = code.Substring(0, 7) + "2";
            // The ModelDefinities indexer is checked against null here for a missing code.
            if (geometrie.ModelDefinities[codeAanzicht] != null) return codeAanzicht;
            string codeSnede = code.Substring(0, 7) + "5";
            if (geometrie.ModelDefinities[codeSnede] != null) return codeSnede;
            // Reached only when neither the view nor the section definition exists.
            throw new DhException("Zowel de aanzicht- als de snedestijl van '" + code + "' ontbreken");
        }
        
        /// <summary>
        /// Returns a new element run through a transformation with 3D switched off. The input is
        /// not transformed; for a 1D element a copy is changed, and for a 2D element new global
        /// copies of the boundaries are changed.
        /// </summary>
        private static DhGeElement SlaPlat(DhGeElement element)
        {
            var platteSnede = new DhGeTransformatie();
            platteSnede.Schakel3DUit();
            if (element is DhGe1DElement)
            {
                var result = element.Copy() as DhGe1DElement;
                result.Transformeer(platteSnede);
                return result;
            }
            else
            {
                var oppervlak = element as DhGe2DElement;
                // Outer boundary and holes are taken to global coordinates first, so the result
                // can sit on a default base plane.
                var buitenKant = oppervlak.Oppervlak.BasisVlak.TransformeerNaarGlobaal(oppervlak.Oppervlak.Buitenkant);
                buitenKant.Transformeer(platteSnede);
                var gaten = oppervlak.Oppervlak.BasisVlak.TransformeerNaarGlobaal(oppervlak.Oppervlak.Gaten);
                foreach (var gat in gaten)
                {
                    gat.Transformeer(platteSnede);
                }
                // The flattened surface keeps the holes and copies style, display info, material
                // and scale set from the input. It is always marked for 2D display.
                DhGeOppervlak oppervlakvoorweergave = new DhGeOppervlak(new DhGeBasisVlakPlat(), new DhGePolygoon(buitenKant)) { Gaten = gaten };
                var result = new DhGe2DElement(oppervlakvoorweergave)
                {
                    StijlObjectId = oppervlak.StijlObjectId,
                    StijlDefObjectId = oppervlak.StijlDefObjectId,
                    AfbeeldInfo = oppervlak.AfbeeldInfo,
                    AfbeeldenIn2D = true,
                    MateriaalId = oppervlak.MateriaalId,
                    SchaalSet = oppervlak.SchaalSet
                };
                return result;
            }
        }


    }
}
