using System.Linq;
using Dh.Tests.DhGebouwModelGrid038;
using DhGebouwModel.Grid;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Stramien.Gebouw;

namespace Dh.Tests.StramienGebouw123
{
    /// <summary>The building layers that DhGebouw reads from a dwelling made from roof lines.</summary>
    [TestClass]
    public class GebouwTests
    {
        [ClassInitialize]
        public static void Start(TestContext c) => GevelTests.Start(c);

        [ClassCleanup]
        public static void Stop() => GevelTests.Haak(false);

        [TestMethod]
        public void WoningHeeftEenLaagPerVerdiepingVanOnderAf()
        {
            // a lower extension: its layouts lie between the main house's, and the layers are sorted by height
            var woning = new GridConstructionCreator(UpdateDwelling: (w, m, s, g) => { }).CreateDwellingFromRooflines(InstanceDefaults.HardcodedDefaults, GevelTests.model, GevelTests.magazijn,
                new[] { WoninggridTests.Zadeldak(0, 5700, 6000, 9500), WoninggridTests.Zadeldak(5700, 8700, 3000, 5000) });
            var lagen = new DhGebouw(woning).BuildingLayers;
            CollectionAssert.AreEqual(new[] { 0, 1, 2 }, lagen.Select(l => l.BuildingLayerNumber).ToArray());
            CollectionAssert.AreEqual(new[] { 0.0, 3000, 6000 }, lagen.Select(l => l.StoreyLevel).ToArray());
        }

        [TestMethod]
        public void RuimteManagerMaaktEenRuimtePerVerdiepingOpDeVloer()
        {
            // the rooms' side faces lie on walls whose grid corners are a hair off (roof-plane sums): 042 still finds the overlap
            var woning = new GridConstructionCreator(UpdateDwelling: (w, m, s, g) => { }).CreateDwellingFromRooflines(InstanceDefaults.HardcodedDefaults, GevelTests.model, GevelTests.magazijn,
                new[] { WoninggridTests.Zadeldak(0, 5700, 6000, 9500) });
            var manager = new DhRuimteManager();
            manager.UpdateRooms(woning, GevelTests.model, GevelTests.magazijn);
            CollectionAssert.AreEqual(new[] { 0.0, 3000, 6000 }, manager.RuimteLijst.Select(r => r.StoreyLevel).ToArray());
            Assert.IsTrue(manager.RuimteLijst.All(r => System.Math.Abs(r.Oppervlak.Oppervlakte() / 1e6 - 57) < 0.01 && GevelTests.model.GeefInstantie(r.InstantieId).Klasse == DorviNo.DhDbKlasseEnum.RU));
            // NEN 2580 (126): net floor and usage area where the room is 1.5 m high, so the attic under the gable roof loses its sides
            CollectionAssert.AreEqual(new[] { 57, 57, 32.57, 57, 57, 32.57 }, manager.RuimteLijst.Select(r => r.NettoVloerOppervlakte)
                .Concat(manager.RuimteLijst.Select(r => r.GebruiksOppervlakte)).Select(a => System.Math.Round(a, 2)).ToArray());
        }

        [TestMethod]
        public void NEN2580OpnieuwBerekendVervangtDeBouwbesluitOppervlakken()
        {
            // a second NEN 2580 run (126) on the same rooms gives each room its floor area once, not twice
            var woning = new GridConstructionCreator(UpdateDwelling: (w, m, s, g) => { }).CreateDwellingFromRooflines(InstanceDefaults.HardcodedDefaults, GevelTests.model, GevelTests.magazijn,
                new[] { WoninggridTests.Zadeldak(0, 5700, 6000, 9500) });
            var manager = new DhRuimteManager();
            manager.UpdateRooms(woning, GevelTests.model, GevelTests.magazijn);
            new Stramien.Indeling.NEN2580.DhOppervlakNEN2580(manager.RuimteMagazijn).BerekenOppervlakken(woning, GevelTests.model, GevelTests.magazijn, false, manager.RuimteLijst, manager.RuimteVlakkenLijst);
            CollectionAssert.AreEqual(new[] { 57, 57, 57.0 }, manager.RuimteLijst.Select(r => System.Math.Round(r.BouwbesluitOppervlakte, 2)).ToArray());
        }

        [TestMethod]
        public void VoerUitStramienGeeftPlattegrondenPerVerdieping()
        {
            // its facades' frames have no geometry and are skipped; facades without source geometry (a catalogue recipe's) cut to nothing
            var woning = new GridConstructionCreator(UpdateDwelling: (w, m, s, g) => { }).CreateDwellingFromRooflines(InstanceDefaults.HardcodedDefaults, GevelTests.model, GevelTests.magazijn,
                new[] { WoninggridTests.Zadeldak(0, 5700, 6000, 9500) });
            var typ = GevelTests.model.ModelType;
            GevelTests.model.ModelType = DhObject.InstantiesModelType.Stramien;
            try
            {
                var g = DhGebouw.VoerUitStramien(null, woning);
                var n = new[] { "Begane grond", "Verdieping 1", "Verdieping 2" };
                // the storey plans are empty, the room view has a room face per storey
                CollectionAssert.AreEqual(new[] { 0, 0, 0, 1, 1, 1 }, n.Concat(n.Select(s => s + "RuimteKleurtjes"))
                    .Select(s => g.Snedes.Single(v => v.SnedeNaam == s).OfType<DhGeometrie.DhGe2DVlakvormigePlaatsing>().Count()).ToArray());
            }
            finally { GevelTests.model.ModelType = typ; }
        }

        [TestMethod, Timeout(300000)]
        public void RuimteManagerMaaktDeRuimtesTussenDeBinnenwandenMetHunHoogteEnOppervlakken()
        {
            // 038's dwelling with inner walls: a room's side face lies on a wall that another room shares, drawn the other way round
            var woning = TestDwellings.Test07_Fuutlaan21_WithInteriorWalls(InstanceDefaults.HardcodedDefaults, new GridConstructionCreator(UpdateDwelling: (w, m, s, g) => { }), GevelTests.model, GevelTests.magazijn).Instance;
            var manager = new DhRuimteManager();
            manager.UpdateRooms(woning, GevelTests.model, GevelTests.magazijn);
            var lagen = manager.RuimteLijst.GroupBy(r => r.StoreyLevel).ToList();
            CollectionAssert.AreEqual(new[] { "0 5 57.61", "2700 5 51.52", "5400 2 51.52" }, lagen.Select(l => l.Key + " " + l.Count() + " " + System.Math.Round(l.Sum(r => r.Oppervlak.Oppervlakte()) / 1e6, 2)).ToArray());
            var ruimte = manager.RuimteLijst[5];
            var kamer = GevelTests.model.GeefInstantie(ruimte.InstantieId);
            Assert.AreEqual(16.19, kamer.GeefEigenschapWaarde<double>(GalreLin.Property.RoomBuildingRegulationArea));
            // a room read with its height (127 writes back the height it read)
            ruimte.Height = 2600;
            Stramien.Ruimte.DhRuimteMagazijn.ZetEigenschappenRuimte(ruimte, kamer, GevelTests.model);
            Assert.AreEqual(2600, kamer.GeefEigenschapWaarde<double>(GalreLin.Property.RoomHeight));
        }
    }
}
