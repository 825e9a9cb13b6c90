/*
 * Computes rentable floor surfaces for rooms. Each room not of type Overig gets offsets at 1500
 * above its storey level. When an outline can be formed there, a copy of the room's own surface
 * goes to AreaForRoom once for each building layout that lists the room. AreaForRoom cuts holes
 * into that copy in three passes: stair openings, stair objects standing in the room, and bands
 * along load-bearing walls built by GeefDragendeWandenOppervlakken. The results collect in the
 * room's VerhuurbaarVloerOppervlakken, which is emptied first on every run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DhGebouwModel;
using DhGebouwModel.Grid;
using DhGeometrie;
using DhObject;
using LantaLio;
using GalreLin;
using Stramien.Gevel;
using Stramien.Ruimte;
using LorsaLin;

namespace Stramien.Indeling.NEN2580
{
    public class DhVerhuurbaarVO : DhOppervlakNEN2580
    {
        public DhVerhuurbaarVO(DhRuimteMagazijn dhRuimteMagazijn) : base(dhRuimteMagazijn) { }
        public override void CalculateAreaForRooms(DhInstantie InstantieBoom, DhInstantiesModel buildingModel, DhModel searchModel, List<DhRuimte> Rooms, List<DhRuimtevlak> RoomFaces)
        {
            // Offsets are requested at 0 and 1500. The 1500 entry is read below, so it must exist
            // after the call, or the dictionary indexer throws.
            List<double> GemetenHoogte = new List<double>() { 0, 1500 };
            // All layouts of the building are fetched once and then searched for each room.
            IEnumerable<ITypedInstance<ILayoutConstruction>> alleLayouts = InstantieBoom.Typed<IBuilding>().Layouts();
            foreach (DhRuimte dhRuimte in Rooms)
            {
                // The list is cleared for every room, including Overig rooms, which therefore end
                // with an empty list.
                dhRuimte.VerhuurbaarVloerOppervlakken.Clear();
                if (dhRuimte.RuimteType != DhRuimteMagazijn.RuimteType.Overig)
                {
                    List<DhRuimtevlak> roomFaces = new List<DhRuimtevlak>();
                    Dictionary<double, List<double>> OffsetsConstructies = new Dictionary<double, List<double>>();
                    // A new offset dictionary is made for each room and filled by this call.
                    GiveRoomConstructionsAndOffsets(InstantieBoom, dhRuimte, RoomFaces, OffsetsConstructies, GemetenHoogte, roomFaces);
                    //Calculate Buitenkant
                    var binOop = dhRuimte.Oppervlak;
                    if (binOop is not null)
                    {
                        var binOopBouwLaag = binOop.GlobaleBuitenkant;
                        // The offset outline at 1500 only gates the calculation; the holes are cut
                        // into a copy of the room's own surface, binOop.
                        DhGeOppervlak? VerhuurVlak = dhRuimte.OppervlakOpHoogte(dhRuimte.RoomFaces, OffsetsConstructies[1500], dhRuimte.StoreyLevel + 1500);
                        // If no offset outline can be formed at 1500, the room gets no rentable
                        // surfaces.
                        if (binOop is not null && VerhuurVlak is not null )
                        {
                            DhGeOppervlak geOppAreaBG = new DhGeOppervlak(VerhuurVlak.GlobaleBuitenkant!.Projecteer(binOop!.BasisVlak as DhGeBasisVlakPlat));
                            if (binOop is not null)
                            {
                                // The room's instance must resolve in the model to a DhInstantie;
                                // otherwise no layout is searched and the list stays empty.
                                DhInstantie? Inst1 = InstantieBoom.Model[dhRuimte.InstantieId] as DhInstantie;
                                if (Inst1 is not null)
                                {
                                    foreach (var layout in alleLayouts)
                                    {
                                        // A layout matches when any of its rooms has this room's
                                        // instance id, so a room listed in two layouts gets two
                                        // surfaces.
                                        if (layout.Rooms().Select(f => f.Instance.ObjectId).Contains(dhRuimte.InstantieId))
                                        {
                                            // Each layout gets its own copy of binOop, so the holes cut
                                            // by AreaForRoom do not stay on dhRuimte.Oppervlak.
                                            dhRuimte.VerhuurbaarVloerOppervlakken.AddRange(AreaForRoom(layout.Instance, dhRuimte, (binOop.Copy() as DhGeOppervlak)!));
                                        }
                                    }


                                }
                            }
                        }
                    }
                }
            }
        }


        /// <summary>
        /// Pierces BinnenOppervlak in place with stair openings, stair profiles and load-bearing
        /// wall bands, and returns it as the only item of the list.
        /// </summary>
        public override DhGeOppervlakken AreaForRoom(DhInstantie layout, DhRuimte ruimte, DhGeOppervlak BinnenOppervlak)
        {
            DhGeOppervlakken Loft = new DhGeOppervlakken();
            IEnumerable<DhInstantie> fysiekeObjecten = InstanceTree.GetSubInstances(layout, StructureItem.ConstructionPhysicalObjects);
            // Openings of the layout that carry the Trapgat id; each one is cut out where it
            // overlaps the room.
            var trapgaten = InstanceTree.GetSubInstances(layout, StructureItem.ConstructionOpenings).Where(j => j.GeefDeelObjectIds().Contains(GalreLin.CONST.Trapgat));
            var groteTrapgaten = trapgaten.Where(j => j.GetWorldSurface().Oppervlakte() / 1000d / 1000d > 4.0);

            var layoutOppervlak = layout.GetWorldSurface();

            List<double> GemetenHoogte = new List<double>();
            GemetenHoogte.Add(0);
            GemetenHoogte.Add(1500);
            if (layout is not null)
            {
                foreach (var dhConstructionInstantieSubuitsparing in trapgaten)//find stairs "Trap" in layout:
                {
                    Boolean maakGat = false;

                    // The opening's world surface is projected onto the room's flat base plane,
                    // and its outer boundary is copied as p3d for the overlap tests.
                    DhGeOppervlak opp3d = dhConstructionInstantieSubuitsparing.GetWorldSurface();
                    opp3d.Projecteer(BinnenOppervlak.BasisVlak as DhGeBasisVlakPlat);
                    DhGePolygoon p3d = (opp3d.GlobaleBuitenkant.Copy() as DhGePolygoon)!;


                    // An opening that lies wholly within the room boundary becomes a hole
                    // unchanged.
                    if (p3d.IsIngeslotenDoor(BinnenOppervlak.GlobaleBuitenkant!, true))
                    {
                        maakGat = true;
                    }
                    else
                    {
                       
                        // Otherwise copies of both outlines are split at each other's crossings
                        // and their intersection is taken. Only the first piece becomes the hole,
                        // so an opening that straddles the room boundary is clipped to the room.
                        // No piece means no overlap and no hole.
                        DhGePolygoon p4 = (p3d.Copy() as DhGePolygoon)!;

                        p4.SnijEnSplits(BinnenOppervlak.GlobaleBuitenkant);

                        DhGePolygoon p5 = (BinnenOppervlak.GlobaleBuitenkant.Copy() as DhGePolygoon)!;

                        p5.SnijEnSplits(p3d);

                        DhGePolygonen nk = p5.GeefDoorsnede(p4);
                        if (nk.Count > 0)
                        {
                            p3d = nk.FirstOrDefault();

                            maakGat = true;

                        }

                    }
                    if (maakGat == true)
                    {
                        DhGePolygonen dhGePolygonen = new DhGePolygonen();

                        // The hole is converted into the local frame of BinnenOppervlak's base
                        // plane before it is placed.
                        DhGePolygoon dhGePolygoon = BinnenOppervlak.BasisVlak.TransformeerNaarLokaal(p3d);
                        dhGePolygonen.Add(dhGePolygoon);
                        BinnenOppervlak.PlaatsGaten(dhGePolygonen);
                    }

                }
                // Stairs whose world placement point lies in the room surface have the plan
                // profile of each primitive cut out as well.
                foreach (var dhConstructionInstantieSubuitsparing in InstanceTree.GetSubInstances(layout, StructureItem.ConstructionPhysicalObjects))
                {
                    //find stairs "Trap" in layout:

                    if (dhConstructionInstantieSubuitsparing.GeefDeelObjectIds().Contains(BDSO.Trap))
                    {
                        DhGeTransformatie dhGeTransformatieWereldplaatsingSubuitsparing = ConstructionGeometry.GetWorldPlacement(dhConstructionInstantieSubuitsparing);
                        DhGePunt dhGePuntWereldplaatsingSubuitsparing = new DhGePunt();
                        dhGeTransformatieWereldplaatsingSubuitsparing.Transformeer(dhGePuntWereldplaatsingSubuitsparing);
                        // Point to look if stairs is in the room polygon:

                        if (ruimte.Oppervlak.PuntOp(dhGePuntWereldplaatsingSubuitsparing))
                        {
                            // The stair's calculation value is set to 1500.0 before its geometry
                            // is read.
                            dhConstructionInstantieSubuitsparing.ZetEigenschap("rekenen_getal_1", 1500.0);


                            // Both the geometry item and its value must exist; a stair without
                            // them cuts no hole.
                            if (dhConstructionInstantieSubuitsparing.Items["geometrie 1"] != null && dhConstructionInstantieSubuitsparing.Items["geometrie 1"].Waarde != null)
                            {
                                DhGeGeometrie dhGeGeometrieWereldSubuitsparing = (dhConstructionInstantieSubuitsparing.GeefEigenschapWaarde<DhGeGeometrie>("geometrie 1", (DhGeGeometrie?)null, true, true).Copy()) as DhGeGeometrie;
                                // Only a single solid element whose shape is a primitives
                                // collection is used; anything else cuts no hole.
                                DhGePrimitivesCollection? dhGePrimitivesCollectionWereld = (dhGeGeometrieWereldSubuitsparing.Model3D.Count == 1 ? dhGeGeometrieWereldSubuitsparing.Model3D[0] as DhGeMassiefElement : null)?.Vorm as DhGePrimitivesCollection;
                                if (dhGePrimitivesCollectionWereld is not null)
                                {
                                    for (var i = 0; i < dhGePrimitivesCollectionWereld.Count; i++)
                                    {
                                        // Each primitive must be an extruded polygon, because the
                                        // null-forgiving cast throws otherwise. Its profile goes
                                        // to world coordinates, then into the base plane's local
                                        // frame, and is placed as a separate hole.
                                        DhGePolygoon dhGePolygoon = (dhGePrimitivesCollectionWereld[i].Copy() as DhGeExtrudedPolygon)!.Profiel;
                                        dhGePolygoon.Transformeer(dhGeTransformatieWereldplaatsingSubuitsparing);
                                        DhGePolygonen dhGePolygonen = new DhGePolygonen();
                                        dhGePolygoon = BinnenOppervlak.BasisVlak.TransformeerNaarLokaal(dhGePolygoon);
                                        dhGePolygonen.Add(dhGePolygoon);
                                        BinnenOppervlak.PlaatsGaten(dhGePolygonen);
                                    }
                                }
                            }
                        }
                    }
                }
                // Load-bearing wall bands are clipped to the room like the stair openings: whole
                // when enclosed, otherwise the first piece of the intersection.
                foreach (var schacht in GeefDragendeWandenOppervlakken(layout))
                {
                    Boolean maakGat = false;

                    DhGePolygoon p3d = (schacht.GlobaleBuitenkant.Copy() as DhGePolygoon)!;


                    if (p3d.IsIngeslotenDoor(BinnenOppervlak.GlobaleBuitenkant!, true))
                    {
                        maakGat = true;
                    }
                    else
                    {
                       
                        DhGePolygoon p4 = (p3d.Copy() as DhGePolygoon)!;


                        p4.SnijEnSplits(BinnenOppervlak.GlobaleBuitenkant);

                        DhGePolygoon p5 = (BinnenOppervlak.GlobaleBuitenkant.Copy() as DhGePolygoon)!;


                        p5.SnijEnSplits(p3d);

                        DhGePolygonen nk = p5.GeefDoorsnede(p4);
                        if (nk.Count > 0)
                        {
                            p3d = nk.FirstOrDefault();

                            maakGat = true;

                        }

                    }
                    if (maakGat == true)
                    {
                        DhGePolygonen dhGePolygonen = new DhGePolygonen();

                        DhGePolygoon dhGePolygoon = BinnenOppervlak.BasisVlak.TransformeerNaarLokaal(p3d);
                        dhGePolygonen.Add(dhGePolygoon);
                        BinnenOppervlak.PlaatsGaten(dhGePolygonen);
                    }

                }
                // The pierced inner surface is the only item returned.
                Loft.Add(BinnenOppervlak);
            }
            return Loft;
        }
            /// <summary>
            /// Berekent in een onderdeel de dragende wanden voor gat in de vloer.
            /// </summary>
            private DhGeOppervlakken GeefDragendeWandenOppervlakken(DhInstantie layout)
        {
            // Bereken het hoogste punt van de constructie
            double hoogVerdiep = ConstructionGeometry.GetTopLevelConstructionTransformation(layout, false).GeefKolommen().Last().z;

            // Initialiseer de lijst om polygonen op te slaan
            DhGeOppervlakken dhSchachten = new DhGeOppervlakken();

            // Itereer over elk constructie deel van het onderdeel
            foreach (DhInstantie dhInstConstructiedeel in InstanceTree.GetSubInstances(layout, StructureItem.LayoutConstructions))
            {
                // hoogVerdiep is the z component of the last column of the layout's top-level
                // transformation; each wall face is searched for edges at that height.
                DhConstructieDeel dhConstructieDeel;

                dhConstructieDeel = DhConstructieDeelCreator.MaakConstructieDeel(dhInstConstructiedeel, true);

                // The build-up must be non-null, because Dragend is read from it directly.
                DhSchilPakketOpbouw? dhSchilPakketOpbouw = dhConstructieDeel.ZoekPakketOpbouw();

                // Only build-ups marked load-bearing (Dragend true) produce a band; other
                // constructions are skipped.
                if (dhSchilPakketOpbouw.Dragend == true)
                {
                    double dikteBg, dikteKg;

                    // The distances from the alignment to the outer and inner faces become the
                    // offsets of the band's two sides.
                    dikteBg = dhSchilPakketOpbouw.AfstandUitlijningTotBuitenkant();
                    dikteKg = dhSchilPakketOpbouw.AfstandUitlijningTotBinnenkant();


                    // Itereer over elk oppervlak van het constructie deel
                    foreach (DhRuimteConstructie dhRuimteConstructie in dhConstructieDeel.GeefRuimteConstructies())
                    {
                        // Initialiseer een polygoon voor de buitenste constructie deel
                        DhGePolygoon dhGePolygoonBuitenconstructie = dhRuimteConstructie.Oppervlak.GlobaleBuitenkant;

                        // Collects the edges of the face outline whose two endpoints both lie
                        // within PuntTolerantie of hoogVerdiep.
                        List<DhGeSegment> listSegmenten = new List<DhGeSegment>(); 
                            // Itereer over alle polygonen/rechtelijnen
                            foreach (DhGeSegment dhGeLijnSubBuitenconstructie in dhGePolygoonBuitenconstructie.Segmenten)
                            {
                                // Controleer of de huidige segment zich op het hoogste punt bevindt
                                if (Math.Abs(dhGeLijnSubBuitenconstructie.BeginPunt.z - hoogVerdiep) < DhGePunt.PuntTolerantie && Math.Abs(dhGeLijnSubBuitenconstructie.EindPunt.z - hoogVerdiep) < DhGePunt.PuntTolerantie)
                                {
                                    listSegmenten.Add(dhGeLijnSubBuitenconstructie);
                                }
                            }

                            // Controleer of er segmenten zijn die op het hoogste punt staan
                            if (listSegmenten.Count > 0)
                            {
                                // Maak een polylijn van het hoogste segment
                                DhGePolylijn dhGePolylijnhoogsteSegment = new DhGePolylijn(listSegmenten.FirstOrDefault());
                                // Only the first matching edge is used. It is offset about the Z
                                // axis once by each distance, and an empty offset result is
                                // treated as missing.
                                DhGePolylijn dhGePolylijnOffsetBuitenschacht = dhGePolylijnhoogsteSegment.MaakOffset(DhGeRichting.ZAs(), dikteBg);


                                if (dhGePolylijnOffsetBuitenschacht.Count == 0)
                                    dhGePolylijnOffsetBuitenschacht = null;


                                DhGePolylijn dhGePolylijnOffsetBinnenschacht = dhGePolylijnhoogsteSegment.MaakOffset(DhGeRichting.ZAs(), dikteKg);

                                if (dhGePolylijnOffsetBinnenschacht.Count == 0)
                                    dhGePolylijnOffsetBinnenschacht = null;


                                DhGePolygoon? dhGePolyVormSchacht = null;
                                // With one side missing, the remaining offset line alone forms the
                                // polygon, and the inner line is reversed first. With both
                                // present, the polygon is closed between the two offset lines.
                                if (dhGePolylijnOffsetBuitenschacht == null)
                                {
                                    dhGePolyVormSchacht = new DhGePolygoon(dhGePolylijnOffsetBinnenschacht);
                                    dhGePolyVormSchacht.DraaiOm();
                                }
                                else if (dhGePolylijnOffsetBinnenschacht == null)
                                {
                                    dhGePolyVormSchacht = new DhGePolygoon(dhGePolylijnOffsetBuitenschacht);
                                }
                                else
                                {
                                //add second polyyline 
                                dhGePolylijnOffsetBinnenschacht.DraaiOm();
                                // The outer line, a connecting line to the start of the reversed
                                // inner line, that inner line and a closing line back to the outer
                                // start together form the band outline.
                                dhGePolyVormSchacht = new DhGePolygoon(dhGePolylijnOffsetBuitenschacht);
                                dhGePolyVormSchacht.AddLijn(dhGePolylijnOffsetBinnenschacht.GeefStartPunt());
                                dhGePolyVormSchacht.Add(dhGePolylijnOffsetBinnenschacht);
                                dhGePolyVormSchacht.AddLijn(dhGePolylijnOffsetBuitenschacht.GeefStartPunt());
                            }

                                // Bewaar visualisaties voor de schachten
                                DhGeOppervlak dhSchacht = new DhGeOppervlak(dhGePolyVormSchacht);
                                // Each matching wall face adds one surface; when no load-bearing
                                // face has an edge at hoogVerdiep, the returned list is empty.
                                dhSchachten.Add(dhSchacht);

                            }

                        
                    }
                }
            }
            return dhSchachten;
        }
    }

}
