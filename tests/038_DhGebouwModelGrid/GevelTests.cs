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
        [TestMethod]
        public void AsciiGevelKrijgtMuurRaamEnDeurOpHunStramienvlak()
        {
            GebouwModelTests.Init();
            DhGeometrie.DhDll.Opstarten();
            var magazijn = InstanceDefaultsStore.Create(Directory.CreateDirectory(Path.Combine(GebouwModelTests.Basis, "woning")).FullName);
            var model = new DhProjectMagazijn();
            model.Nieuw(magazijn);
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

        static double[] Hoeken(DhInstantie gat)
        {
            var l = gat.GetGridSurface().Lokaties.Select(p => p.Punt).ToList();
            return new[] { l.Min(p => p.x), l.Min(p => p.y), l.Max(p => p.x), l.Max(p => p.y) };
        }
    }
}
