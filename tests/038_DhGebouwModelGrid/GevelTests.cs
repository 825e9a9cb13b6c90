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
        static DhModel magazijn;
        static DhProjectMagazijn model;

        [ClassInitialize]
        public static void Start(TestContext _)
        {
            GebouwModelTests.Init();
            DhGeometrie.DhDll.Opstarten();
            magazijn = InstanceDefaultsStore.Create(Directory.CreateDirectory(Path.Combine(GebouwModelTests.Basis, "woning")).FullName);
            model = new DhProjectMagazijn();
            model.Nieuw(magazijn);
        }

        [TestMethod]
        public void AsciiGevelKrijgtMuurRaamEnDeurOpHunStramienvlak()
        {
            var gevel = new GridConstructionCreator().CreateAsciiFacade(InstanceDefaults.HardcodedDefaults, ".....\n.w.d.\n...d.\n",
                new[] { 500.0, 1200, 700, 1000, 500 }, new[] { 900.0, 1300, 400 }, model, magazijn);
            Assert.AreEqual(BD.OngeisoleerdeSpouwmuur, gevel.GetSubInstances(StructureItem.ConstructionFillings).Single().BronVerwijzing);
            Assert.AreEqual(6, gevel.GetGrid().NX);
            // the picture's last line is the bottom row: the door spans rows 0 and 1, the window row 1
            var gaten = gevel.GetSubInstances(StructureItem.ConstructionOpenings).ToDictionary(o => o.GetGridSurface().Lokaties[0].Punt.x);
            CollectionAssert.AreEqual(new[] { 3.0, 0, 4, 2 }, Hoeken(gaten[3]));
            CollectionAssert.AreEqual(new[] { 1.0, 1, 2, 2 }, Hoeken(gaten[1]));
            Assert.AreEqual(BDG.CylebexBuitenkozijnMetFrame, gaten[1].GetSubInstances(StructureItem.ConstructionFillings).Single().BronVerwijzing);
        }

        [TestMethod]
        public void StramienAlleenOpConstructiesMetStramien()
        {
            var gevel = DhInstanceCreator.InstantiateFacadeConstruction(model, magazijn);
            Assert.IsNull(gevel.GetGrid());
            var woning = InstanceDefaults.HardcodedDefaults.Building.CreateInstance(model, magazijn);
            GridConstructionCreator.FillGridProperties(woning, GridConstructionCreator.Grid(new[] { 5700.0 }, new[] { 8000.0 }, new[] { 2600.0 }));
            Assert.AreEqual(8000, woning.GetGrid().MatenY[0].Waarde);
            Assert.ThrowsException<LorsaLin.DhException>(() => woning.SetGridSurface(new DhStramien.DhStramienPolygoon()));
        }

        static double[] Hoeken(DhInstantie gat)
        {
            var l = gat.GetGridSurface().Lokaties.Select(p => p.Punt).ToList();
            return new[] { l.Min(p => p.x), l.Min(p => p.y), l.Max(p => p.x), l.Max(p => p.y) };
        }
    }
}
