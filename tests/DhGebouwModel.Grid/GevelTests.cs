/*
 * Builds facades, dwellings and layouts with GridConstructionCreator against one shared store and
 * project, then checks the instance trees. The checks cover which parts fill each construction,
 * which grid cells each opening covers, and whether walls become facades or common walls. Start
 * creates the store and project once and installs the creation hook; Stop detaches it, and
 * WijzigingTests reuses the same Start, Haak and static fields. All tests write into the same
 * model, so instances from earlier tests stay in it. Hoeken reduces an opening's grid surface to
 * its bounding box in grid coordinates, and the opening checks compare those boxes.
 */
using System;
using System.IO;
using System.Linq;
using DhGebouwModel;
using DhGebouwModel.Grid;
using DhObject;
using DhTests.Gebouwmodel;
using GalreLin;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Dh.Tests.DhGebouwModelGrid038
{
    /// <summary>A facade from an ASCII grid, made of InstanceDefaults' parts from the store InstanceDefaultsStore.</summary>
    [TestClass]
    public class GevelTests
    {
        /// <summary>
        /// The static store is created by the first Start call only and is shared by every test
        /// here and by WijzigingTests.
        /// </summary>
        internal static DhModel magazijn;
        /// <summary>
        /// The project is opened over the store with Nieuw, and every instance in these tests is
        /// created in it.
        /// </summary>
        internal static DhProjectMagazijn model;

        [ClassInitialize]
        public static void Start(TestContext _)
        {
            // Haak runs before the early return, so each Start call reattaches the hook, even when
            // another class has already built the store.
            Haak();
            // When the store already exists, for example because another class called Start first,
            // the setup is skipped.
            if (magazijn != null) return;
            GebouwModelTests.Init();
            DhGeometrie.DhDll.Opstarten();
            // The store lives in a "woning" folder under GebouwModelTests.Basis;
            // Directory.CreateDirectory also returns a folder that already exists.
            magazijn = InstanceDefaultsStore.Create(Directory.CreateDirectory(Path.Combine(GebouwModelTests.Basis, "woning")).FullName);
            model = new DhProjectMagazijn();
            model.Nieuw(magazijn);
        }

        [ClassCleanup]
        public static void Stop() => Haak(false);

        /// <summary>003's creation hook, once, as the program sets it when it opens its catalogue (Zoektocht.Initieer).</summary>
        internal static void Haak(bool aan = true)
        {
            // The callback is detached on every call; with aan false nothing is attached again,
            // which is how Stop leaves the event without it.
            DhInstantiesModel.MaakInstantieEvent -= CYMELIA.DhInstantieManagerMaakInstantieCallback.MaakInstatieProcedure;
            if (aan) CYMELIA.InstantieManager.InitieerGebouwModelHook();
        }

        [TestMethod]
        public void AsciiGevelKrijgtMuurRaamEnDeurOpHunStramienvlak()
        {
            // Each character is a grid cell: 'w' a window, 'd' a door and '.' plain wall. There
            // are five column widths for the five characters per line and three row heights for
            // the three lines.
            var gevel = new GridConstructionCreator().CreateAsciiFacade(InstanceDefaults.HardcodedDefaults, ".....\n.w.d.\n...d.\n",
                new[] { 500.0, 1200, 700, 1000, 500 }, new[] { 900.0, 1300, 400 }, model, magazijn);
            Assert.AreEqual(BD.OngeisoleerdeSpouwmuur, gevel.GetSubInstances(StructureItem.ConstructionFillings).Single().BronVerwijzing);
            // Five columns are bounded by six grid lines, so NX counts lines: 6.
            Assert.AreEqual(6, gevel.GetGrid().NX);
            // the picture's last line is the bottom row: the door spans rows 0 and 1, the window row 1
            var gaten = gevel.GetSubInstances(StructureItem.ConstructionOpenings).ToDictionary(o => o.GetGridSurface().Lokaties[0].Punt.x);
            // The door covers column 3 and rows 0 and 1, which gives the box x 3..4, y 0..2.
            CollectionAssert.AreEqual(new[] { 3.0, 0, 4, 2 }, Hoeken(gaten[3]));
            // The window covers column 1 in the middle line, row 1, which gives the box x 1..2, y
            // 1..2.
            CollectionAssert.AreEqual(new[] { 1.0, 1, 2, 2 }, Hoeken(gaten[1]));
            Assert.AreEqual(BDG.CylebexBuitenkozijnMetFrame, gaten[1].GetSubInstances(StructureItem.ConstructionFillings).Single().BronVerwijzing);
        }

        [TestMethod]
        public void StramienAlleenOpConstructiesMetStramien()
        {
            // A facade from DhInstanceCreator has no grid of its own.
            var gevel = DhInstanceCreator.InstantiateFacadeConstruction(model, magazijn);
            Assert.IsNull(gevel.GetGrid());
            var woning = InstanceDefaults.HardcodedDefaults.Building.CreateInstance(model, magazijn);
            // The grid is one cell of 5700 by 8000 by 2600, and FillGridProperties stores it on
            // the dwelling.
            GridConstructionCreator.FillGridProperties(woning, GridConstructionCreator.Grid(new[] { 5700.0 }, new[] { 8000.0 }, new[] { 2600.0 }));
            Assert.AreEqual(8000, woning.GetGrid().MatenY[0].Waarde);
            // The dwelling rejects a grid surface, even though it now carries a grid.
            Assert.ThrowsException<LorsaLin.DhException>(() => woning.SetGridSurface(new DhStramien.DhStramienPolygoon()));
        }

        [TestMethod]
        public void TussenEnVrijstaandeWoningUitDaklijnenKrijgenGevelsVloerenDakenEnEenLoggia()
        {
            // UpdateDwelling is a delegate that does nothing, so only what
            // CreateDwellingFromRooflines builds itself is counted.
            var maker = new GridConstructionCreator(UpdateDwelling: (w, m, s, g) => { });
            // One saddle roof 5700 long, with gutters at 6000 and the ridge at 9500, as in
            // WoninggridTests.
            var woning = maker.CreateDwellingFromRooflines(InstanceDefaults.HardcodedDefaults, model, magazijn, new[] { WoninggridTests.Zadeldak(0, 5700, 6000, 9500) });
            // Both counts are joined into one string, so a failure shows them together.
            Assert.AreEqual("2 2", woning.GetSubInstances(StructureItem.BuildingCommonWalls).Count() + " " + woning.GetSubInstances(StructureItem.BuildingRoofs).Count());
            // each floor has its part from the catalogue defaults, whose covering DhInstanceCreator replaces
            var vloeren = woning.GetSubInstances(StructureItem.BuildingLayouts).Select(v => v.GetSubInstances(StructureItem.ConstructionFillings).Single()).ToList();
            // There is one ground floor and two storey floors, one per floor level that the roof
            // lines give.
            CollectionAssert.AreEqual(new[] { BD.BeganeGrondvloerOngeïsoleerdeVrijdragendeVloerMetKruipruimteSysteemvloer240mm, BD.VerdiepingsvloerOngeisoleerdeVloer240mm, BD.VerdiepingsvloerOngeisoleerdeVloer240mm },
                vloeren.Select(v => v.BronVerwijzing).ToArray());
            // The covering is reached through the relation in the floor's
            // BuildingPartFloorCovering item; its first id is looked up in the model.
            Assert.AreEqual(OD.VloerAfwerkingParketHout, model.GeefInstantie(((DhRelatie)vloeren[0].Items[StructureItem.BuildingPartFloorCovering].Waarde)[0]).BronVerwijzing);
            // The loggia polygon spans grid locations (0,0,0) to (0.5,0.2,0).
            LoggiaMaker.AddLoggia(InstanceDefaults.HardcodedDefaults, new DhStramien.DhStramienPolygoon(GridConstructionCreator.SimpleGridLocation(0, 0, 0),
                GridConstructionCreator.SimpleGridLocation(0.5, 0.2, 0)), 1, woning, model, magazijn);
            // two facades close the loggia, which is an opening in the constructions it cuts
            var gevels = new[] { StructureItem.BuildingFacades, StructureItem.BuildingCommonWalls, StructureItem.BuildingLayouts }.SelectMany(woning.GetSubInstances).ToList();
            // Before the loggia the dwelling has two facades; afterwards there are four facades
            // and two loggia openings.
            Assert.AreEqual("4 2", woning.GetSubInstances(StructureItem.BuildingFacades).Count() + " " + gevels.SelectMany(g => g.GetSubInstances(StructureItem.ConstructionOpenings)).Count(o => o.BronVerwijzing == CON.CylebexGatConstructieLoggia));
            // terraced: the walls on the end grid lines are common walls, each bordering a neighbour; detached: all walls are facades
            Assert.AreEqual(2, woning.GetSubInstances(StructureItem.BuildingCommonWalls).SelectMany(InstanceTree.GetParents).Where(p => p.BronVerwijzing == RU.Buren).Distinct().Count());
            // The override stays set on this maker, so only the next creation below is affected.
            maker.DebugOverrides.CommonWallAsFacade = true;
            // This uses the same roof lines as above, so only the common-wall setting differs.
            var vrijstaand = maker.CreateDwellingFromRooflines(InstanceDefaults.HardcodedDefaults, model, magazijn, new[] { WoninggridTests.Zadeldak(0, 5700, 6000, 9500) });
            Assert.AreEqual("4 0", vrijstaand.GetSubInstances(StructureItem.BuildingFacades).Count() + " " + vrijstaand.GetSubInstances(StructureItem.BuildingCommonWalls).Count());
        }

        [TestMethod]
        public void SchoorsteenKrijgtEenDakdoorvoerInElkDakvlak()
        {
            // There is one override per roof side, each with a chimney. Select is deferred, so the
            // chimneys are created when the creator enumerates the overrides.
            var over = new[] { RoofOrientation.Front, RoofOrientation.Rear }.Select(o => new DwellingConstructionRoofOverride(o, null, false, null, InstanceDefaults.HardcodedDefaults.Chimney.CreateInstance(model, magazijn), null));
            var woning = new GridConstructionCreator(UpdateDwelling: (w, m, s, g) => { }).CreateDwellingFromRooflines(InstanceDefaults.HardcodedDefaults, model, magazijn, new[] { WoninggridTests.Zadeldak(0, 5700, 6000, 9500) }, over);
            // Each of the two roofs must hold exactly one opening, a roof penetration.
            CollectionAssert.AreEqual(new[] { CON.CylebexGatConstructieDakdoorvoer, CON.CylebexGatConstructieDakdoorvoer },
                woning.GetSubInstances(StructureItem.BuildingRoofs).Select(d => d.GetSubInstances(StructureItem.ConstructionOpenings).Single().BronVerwijzing).ToArray());
        }

        [TestMethod]
        public void OpenOmtrekGeeftGeenWoning()
        {
            // Only the first gutter line is kept, so the outline is open and no dwelling results.
            var goot = new[] { WoninggridTests.Zadeldak(0, 5700, 6000, 9500).Take(1).ToArray() };
            Assert.IsNull(new GridConstructionCreator().CreateDwellingFromRooflines(InstanceDefaults.HardcodedDefaults, model, magazijn, goot));
        }

        [TestMethod]
        public void AsciiIndelingKrijgtBinnenwandEnTrapMaarGeenStramienZonderCellen()
        {
            // The picture is two cells side by side with a wall between them. Column widths are
            // 3000 and 2700, the depth is 8000 and the height 2600, and addStair asks for a stair.
            var indeling = GridConstructionCreator.CreateAsciiLayout(true, InstanceDefaults.HardcodedDefaults, "+--+--+\n|..|..|\n+--+--+", new[] { 3000.0, 2700 }, new[] { 8000.0 }, new[] { 2600.0 }, "bg", model, magazijn, addStair: true);
            // One inner wall and one physical object, the stair, are expected.
            Assert.AreEqual("1 1", indeling.GetSubInstances(StructureItem.LayoutConstructions).Count() + " " + indeling.GetSubInstances(StructureItem.ConstructionPhysicalObjects).Count());
            // A blank picture with empty size arrays has no cells, and creating the layout throws.
            Assert.ThrowsException<InvalidOperationException>(() => GridConstructionCreator.CreateAsciiLayout(true, InstanceDefaults.HardcodedDefaults, "   \n   ", new double[0], new double[0], new[] { 2600.0 }, "leeg", model, magazijn));
        }

        static double[] Hoeken(DhInstantie gat)
        {
            var l = gat.GetGridSurface().Lokaties.Select(p => p.Punt).ToList();
            // The box is returned as min x, min y, max x, max y.
            return new[] { l.Min(p => p.x), l.Min(p => p.y), l.Max(p => p.x), l.Max(p => p.y) };
        }

        [TestMethod]
        public void AsciiGevelDeurenBovenElkaarMetEenRijErtussenKrijgenElkEenEigenGat()
        {
            // the bottom door (last line) and the top door are apart, so each spans only its own row
            var gevel = new GridConstructionCreator().CreateAsciiFacade(InstanceDefaults.HardcodedDefaults, ".d.\n...\n.d.\n",
                new[] { 500.0, 1000, 500 }, new[] { 1000.0, 500, 1000 }, model, magazijn);
            // The boxes are compared as sorted strings, so the order GetSubInstances returns does
            // not matter: column 1, rows 0..1 and 2..3.
            CollectionAssert.AreEqual(new[] { "1 0 2 1", "1 2 2 3" },
                gevel.GetSubInstances(StructureItem.ConstructionOpenings).Select(o => string.Join(" ", Hoeken(o))).OrderBy(h => h).ToArray());
        }

        [TestMethod]
        public void WoningUitDaklijnenZonderUpdateDwellingWordtGemaakt()
        {
            // No UpdateDwelling is passed, so the creator's default is used.
            var woning = new GridConstructionCreator().CreateDwellingFromRooflines(InstanceDefaults.HardcodedDefaults, model, magazijn, new[] { WoninggridTests.Zadeldak(0, 5700, 6000, 9500) });
            Assert.AreEqual(2, woning.GetSubInstances(StructureItem.BuildingRoofs).Count());
        }
    }
}
