/*
 * Replaces the surface of each room in the store's BVO room list with an outline offset from its
 * wall faces, taken 1500 above the storey level, then reads a gross-area geometry back from a
 * newly created instance. GiveRoomConstructionsAndOffsetsBVO fills the shared per-height offset
 * dictionary with one entry per room face, and CalculateAreaForRooms passes those entries to the
 * room's surface routine. AreaForRoom is separate: it cuts the plan profile of each stair standing
 * in the room out of a given inner surface and returns that surface.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DhGeometrie;
using DhObject;
using GalreLin;
using LorsaLin;
using Stramien.Gevel;
using Stramien.Ruimte;
using DhGebouwModel.Grid;
using LantaLio;
using DhGebouwModel;

namespace Stramien.Indeling.NEN2580
{   
    public class DhBrutoVloeroppervlak : DhOppervlakNEN2580

    {
        /// <summary>
        /// Height above the storey level at which the gross outline is taken, and also the value
        /// written to each stair's first calculation property in AreaForRoom.
        /// </summary>
        private static readonly double cHeightUnderStair = 1500;
        public DhBrutoVloeroppervlak(DhRuimteMagazijn dhRuimteMagazijn) : base(dhRuimteMagazijn) { }

        public override void CalculateAreaForRooms(DhInstantie InstantieBoom, DhInstantiesModel buildingModel, DhModel searchModel, List<DhRuimte> Rooms, List<DhRuimtevlak> RoomFaces)
        {


            // Offsets are gathered at 0 and 1500 above the floor; below, only the 0 entry is read
            // back, as OffsetsConstructiesBVO[0].
            List<double> GemetenHoogte = new List<double>() { 0, 1500 };
            var conditie1 = OffsetsConstructiesBVO is null || OffsetsConstructiesBVO.Count <= 0;

            // Works from the store's BVO room and face lists, not from the Rooms and RoomFaces
            // parameters.
            foreach (DhRuimte dhRuimte in RuimteMagazijn.BVORuimteLijst)//Is not part of any other room and not a hollow one.
            {
                // Fresh for each room; it receives only this room's faces, in the same order as
                // the offset lists.
                List<DhRuimtevlak> roomFaces = new List<DhRuimtevlak>();
                // OffsetsConstructiesBVO is inherited state reused for every room, so it must be
                // non-null here; the call below clears and refills it as well.
                OffsetsConstructiesBVO.Clear();
                GiveRoomConstructionsAndOffsetsBVO(InstantieBoom, dhRuimte, RuimteMagazijn.BVORuimteVlakkenLijst, OffsetsConstructiesBVO, GemetenHoogte, roomFaces);
                // The int key 0 converts to the double key 0.0, which exists because GemetenHoogte
                // contains 0. The surface is taken at storey level plus 1500, e.g. 4500 for a
                // storey at 3000.
                DhGeOppervlak? polyBVO = dhRuimte.OppervlakOpHoogte(roomFaces, OffsetsConstructiesBVO[0], dhRuimte.StoreyLevel + cHeightUnderStair);
                // A null outline leaves the room's previous Oppervlak and BVOVrijtekenenGeo
                // unchanged.
                if (polyBVO is not null)
                {
                    dhRuimte.Oppervlak = polyBVO;
                    DhInstantie? dhInstantieVloeroppervlak = GalreLin.DhInstanceCreator.InstantiateGrossArea(buildingModel, searchModel);
                    // Copies the RoomGroupGeometry property of the new gross-area instance into
                    // the room, with null as the default value.
                    dhRuimte.BVOVrijtekenenGeo = dhInstantieVloeroppervlak.GeefEigenschapWaarde(GalreLin.Property.RoomGroupGeometry, (DhGeGeometrie?)null, true, true);
                }
            }
        }


        /// <summary>
        /// Scans the layout's physical objects for stairs whose placement point lies in the room
        /// surface, and cuts the plan profile of each stair primitive out of BinnenOppervlak as a
        /// hole. BinnenOppervlak is changed in place and is the only item of the returned list.
        /// </summary>
        public override DhGeOppervlakken AreaForRoom(DhInstantie layout, DhRuimte ruimte, DhGeOppervlak BinnenOppervlak)
        {
            DhGeOppervlakken Loft = new DhGeOppervlakken();
            foreach (DhInstantie dhConstructionInstantieSubuitsparing in InstanceTree.GetSubInstances(layout, StructureItem.ConstructionPhysicalObjects))
            {
                //find stairs "Trap" in layout:

                if (dhConstructionInstantieSubuitsparing.GeefDeelObjectIds().Contains(BDSO.Trap))
                {
                    // The world placement is applied to a default-constructed point, which gives
                    // the stair's placement point in world coordinates for the room test.
                    DhGeTransformatie dhGeTransformatieWereldplaatsingSubuitsparing = ConstructionGeometry.GetWorldPlacement(dhConstructionInstantieSubuitsparing);
                    DhGePunt dhGePuntWereldplaatsingSubuitsparing = new DhGePunt();
                    dhGeTransformatieWereldplaatsingSubuitsparing.Transformeer(dhGePuntWereldplaatsingSubuitsparing);
                    // Point to look if stairs is in the room polygon:
                    if (ruimte.Oppervlak.PuntOp(dhGePuntWereldplaatsingSubuitsparing))
                    {
                        // The stair's first calculation property is set to 1500 before its
                        // geometry is read.
                        dhConstructionInstantieSubuitsparing.ZetEigenschap(GalreLin.Property.BuildingPartRekenen1, cHeightUnderStair);
                        DhGeGeometrie dhGeGeometrieWereldSubuitsparing = (dhConstructionInstantieSubuitsparing.GeefEigenschapWaarde<DhGeGeometrie>(GalreLin.Property.BuildingPartGeometry1, (DhGeGeometrie?)null, true, true).Copy()) as DhGeGeometrie;
                        // Only a geometry with exactly one 3D model that is a solid element with a
                        // primitives-collection shape is used; any other shape gives null, and the
                        // stair cuts no hole.
                        DhGePrimitivesCollection? dhGePrimitivesCollectionWereld = (dhGeGeometrieWereldSubuitsparing.Model3D.Count == 1 ? dhGeGeometrieWereldSubuitsparing.Model3D[0] as DhGeMassiefElement : null)?.Vorm as DhGePrimitivesCollection;
                        if (dhGePrimitivesCollectionWereld is not null)
                        {
                            for (var i = 0; i < dhGePrimitivesCollectionWereld.Count; i++)
                            {
                                // Each primitive must be an extruded polygon, because the
                                // null-forgiving cast throws otherwise. Its profile is moved to
                                // world coordinates with the stair placement, then into the local
                                // frame of BinnenOppervlak's base plane, so it is in the same
                                // frame as the surface it pierces.
                                DhGePolygoon dhGePolygoon = (dhGePrimitivesCollectionWereld[i].Copy() as DhGeExtrudedPolygon)!.Profiel;
                                dhGePolygoon.Transformeer(dhGeTransformatieWereldplaatsingSubuitsparing);
                                DhGePolygonen dhGePolygonen = new DhGePolygonen();
                                dhGePolygoon = BinnenOppervlak.BasisVlak.TransformeerNaarLokaal(dhGePolygoon);
                                dhGePolygonen.Add(dhGePolygoon);
                                // Each primitive is placed as its own hole in a separate call.
                                BinnenOppervlak.PlaatsGaten(dhGePolygonen);
                            }
                        }
                    }
                }
            }
            Loft.Add(BinnenOppervlak);
            return Loft;
        }


        /// <summary>
        /// Appends each face of the room to roomFaces in RuimtevlakIndexen order. When
        /// OffsetsConstructies is given, it also appends one offset per measured height for each
        /// face, so entry i of every height list belongs to the i-th face added here. An offset
        /// stays 0 unless the face's construction is found, is not a layout part and has a package
        /// build-up. Eisen serves only to exclude inner walls.
        /// </summary>
        public  void GiveRoomConstructionsAndOffsetsBVO(DhInstantie InstantieBoom, DhRuimte ruimte, List<DhRuimtevlak> Ruimtevlakken, Dictionary<double, List<double>>? OffsetsConstructies, List<double> GemetenHoogtesVanafVloer, List<DhRuimtevlak> roomFaces, Dictionary<Guid, System.Tuple<Guid, DhWaarde>>? Eisen = null)
        {
            bool OffsetBerekenen = OffsetsConstructies != null;
            if (OffsetBerekenen)
            {
                // The dictionary is cleared and gets one new list per height; a duplicate height
                // in GemetenHoogtesVanafVloer would make Dictionary.Add throw.
                OffsetsConstructies!.Clear();
                foreach (double hoogte in GemetenHoogtesVanafVloer)
                {
                    OffsetsConstructies.Add(hoogte, new List<double>());
                }
            }
            foreach (int index in ruimte.RuimtevlakIndexen)
            {
                DhRuimtevlak ruimtevlak = Ruimtevlakken[index];
                roomFaces.Add(ruimtevlak);

                if (OffsetBerekenen)//make first entry
                {
                    // The placeholder is added before the construction is inspected, so a face
                    // without a usable construction keeps offset 0 at every height.
                    foreach (KeyValuePair<double, List<double>> teller in OffsetsConstructies!)
                    {
                        teller.Value.Add(0); // door hier een nul toe te voegen wordt de te wijzigen locatie in het object OffsetsConstructies gepakt.
                    }
                }
                if (OffsetBerekenen) //Houd alleen de buitenmuren onder de operatie.
                {
                    // The as-cast yields null when the construction id resolves to something other
                    // than a DhInstantie; the face then keeps its zero offsets.
                    DhInstantie Inst1 = InstantieBoom.Model[ruimtevlak.ConstructieId] as DhInstantie;
                    if (Inst1 != null)
                    {
                        DhConstructieDeel? ConstructieDeel1 = null;
                        ConstructieDeel1 = DhConstructieDeelCreator.MaakConstructieDeel(Inst1, true);

                        // Layout parts (DhIndelingDeel) and faces for which no construction part
                        // can be made keep offset 0.
                        if (ConstructieDeel1 != null && ConstructieDeel1 is not DhIndelingDeel)
                        {
                            foreach (double hoogte in GemetenHoogtesVanafVloer)
                            {
                                var conditie1 = Eisen == null;
                                var conditie2a = Eisen != null && Inst1.GeefDeelObjectIds().Contains(GalreLin.CONST.Binnenwand);
                                // The test reduces to: no Eisen were given, or the construction
                                // lacks the Binnenwand id. With Eisen present, inner walls take
                                // the else branch and get offset 0.
                                if (conditie1 || (!conditie1 && !conditie2a))
                                {
                                    // Becomes true when a point just off the facade, along its
                                    // normal, falls inside the room; the offset then switches to
                                    // the inner side of the build-up.
                                    var conditie5 = false;
                                    DhSchilPakketOpbouw? dhSchilPakketOpbouw1 = ConstructieDeel1.ZoekPakketOpbouw();
                                    if (dhSchilPakketOpbouw1 is not null)
                                    {
                                        if (ConstructieDeel1 is DhBuitenGevelDeel)
                                        {
                                            {
                                                // Each segment where the room surface meets the
                                                // facade surface is projected onto a horizontal
                                                // plane at storey level, and the room's bounding-box
                                                // centre is projected onto that line to give pun1.
                                                // If PuntOp of the room's outer boundary is not
                                                // negative for pun1, pun1 is shifted 100 along the
                                                // facade normal, and conditie5 records whether it
                                                // then lies in the room. Each such segment
                                                // overwrites conditie5, so the last one decides.
                                                DhGeOppervlak? tempOpp = ruimte.Oppervlak.Copy() as DhGeOppervlak;
                                                DhGeOppervlak? GevelOpp = ConstructieDeel1.Oppervlak.Copy() as DhGeOppervlak;

                                                foreach (DhGePolylijn? lijn in tempOpp!.Snij(GevelOpp!))
                                                {
                                                    foreach (DhGeSegment? seg in lijn.Segmenten)
                                                    {
                                                        DhGeBasisVlakPlat vlakLocal = new DhGeBasisVlakPlat(DhGeRichting.XAs(), DhGeRichting.YAs(), new DhGePunt(0, 0, ruimte.StoreyLevel));
                                                        DhGePolylijn? pol = seg.Projecteer(vlakLocal);
                                                        pol.GeefStartRichting();
                                                        DhGePunt pun1 = pol.Projecteer(tempOpp!.BoundingBox.Midden);
                                                        if (tempOpp!.GlobaleBuitenkant.PuntOp(pun1) >= 0)
                                                        {
                                                            DhGeTransformatie dhGeTransformatie = new DhGeTransformatie();
                                                            // The facade's base plane must be flat, because the
                                                            // cast to DhGeBasisVlakPlat is dereferenced
                                                            // directly.
                                                            DhGeRichting richting = (ConstructieDeel1.Oppervlak.BasisVlak as DhGeBasisVlakPlat).Normaal;
                                                            richting.Normaliseer();
                                                            // Example: a normal of (0, 1, 0) gives pun2 = (0,
                                                            // 100, 0), so pun1 moves 100 in +y.
                                                            DhGePunt pun2 = new DhGePunt(100 * richting.x, 100 * richting.y, 100 * richting.z);
                                                            dhGeTransformatie.VerplaatsRelatief(pun1, new DhGePunt(pun1.x + pun2.x, pun1.y + pun2.y, pun1.z + pun2.z));

                                                            dhGeTransformatie.Transformeer(pun1);
                                                            conditie5 = ruimte.Oppervlak.PuntOp(pun1);

                                                        }


                                                    }
                                                }
                                            }
                                        }

                                        // The default offset is the build-up's distance from its
                                        // alignment to the outer face.
                                        double Offset1 = dhSchilPakketOpbouw1.AfstandUitlijningTotBuitenkant();
                                        // Constructions that carry the Woningscheider id get
                                        // offset 0, whichever side faces the room.
                                        if (!Inst1.GeefDeelObjectIds().Contains(GalreLin.CONST.Woningscheider))
                                        {

                                            if (conditie5)
                                            {
                                                Offset1 = dhSchilPakketOpbouw1.AfstandUitlijningTotBinnenkant();
                                            }


                                            // The offset is forced to zero or below, then negated
                                            // when Tekenrichting of the room's outer boundary is
                                            // negative. Example: 200 becomes -200, or +200 for a
                                            // negative Tekenrichting; -150 stays -150 or becomes
                                            // 150.
                                            Offset1 = Offset1 > 0 ? -Offset1 : Offset1;
                                            if (ruimte.Oppervlak.Buitenkant.Tekenrichting() < 0)
                                            {
                                                Offset1 = -Offset1;
                                            }
                                        }
                                        else
                                            Offset1 = 0;


                                        // Overwrites this face's placeholder. The same offset is
                                        // written at every height, since nothing here depends on
                                        // hoogte.
                                        OffsetsConstructies[hoogte][OffsetsConstructies[hoogte].Count - 1] = Offset1;
                                    }

                                }
                                else
                                {
                                    OffsetsConstructies[hoogte][OffsetsConstructies[hoogte].Count - 1] = 0;
                                }

                            }
                        }
                    }
                }
            }
        }

    }
}
