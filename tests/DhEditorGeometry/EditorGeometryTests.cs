/*
 * Tests the conversion of editor geometry to the Dhg model and back. They use a 3×2×2 grid, a
 * floor construction with one opening, and a fixed element. The first test checks that the grid
 * sizes, floor area, opening name and fixed-element data come back unchanged. The second changes
 * only the opening's name and expects the conversion back to throw.
 */
using System.Linq;
using DhEditorGeometry;
using LorsaLin;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Dh.Tests.DhEditorGeometry034
{
    [TestClass]
    public class EditorGeometryTests
    {
        /// <summary>
        /// Builds a 7000×5000 floor with a 1000×1000 opening and a rotated toilet. Only the opening
        /// name varies, and the second test shows that a name mentioning a construction other than
        /// Vloer makes the conversion back fail.
        /// </summary>
        static DhEditorGeometryContainer Indeling(string opening)
        {
            var c = new DhEditorGeometryContainer { Grid = new DhEditorGeometryGrid(3, 2, 2) };
            c.Grid.XSizes[0] = 3000; c.Grid.XSizes[1] = 4000; c.Grid.YSizes[0] = 5000; c.Grid.ZSizes[0] = 2700;
            var v = new DhEditorGeometryConstruction { Name = "Vloer", Category = "vloer" };
            Veelhoek(v.Polygon, 0, 0, 7000, 5000);
            var o = new DhEditorGeometryOpening { Name = opening, Category = "sparing" };
            Veelhoek(o.Polygon, 1000, 1000, 2000, 2000);
            v.Openings.Add(o);
            c.Constructions.Add(v);
            var f = new DhEditorGeometryFixedElement { Name = "Toilet", Category = "sanitair", RotationAroundNormal = 1 };
            f.Point.X = 3000; f.Point.Y = 400;
            c.FixedElements.Add(f);
            return c;
        }

        /// <summary>
        /// Adds the four corners of an axis-aligned rectangle counter-clockwise. Each corner starts
        /// its own index, so an empty polygon gets StartIndices 0, 1, 2 and 3.
        /// </summary>
        static void Veelhoek(DhEditorGeometryPolygon p, double x1, double y1, double x2, double y2)
        {
            foreach (var xy in new[] { (x1, y1), (x2, y1), (x2, y2), (x1, y2) })
            {
                p.StartIndices.Add(p.Points.Count);
                p.Points.Add(new DhEditorGeometryPoint { X = xy.Item1, Y = xy.Item2 });
            }
        }

        [TestMethod]
        public void HeenEnTerug()
        {
            var geo = DhEditorGeometryConverter.FromEditorToDhg(Indeling("Opening in Vloer"));
            var c = DhEditorGeometryConverter.FromDhgToEditor(geo);
            Assert.AreEqual("3 2 2 3000,4000 5000 2700", $"{c.Grid.NX} {c.Grid.NY} {c.Grid.NZ} {string.Join(",", c.Grid.XSizes)} {string.Join(",", c.Grid.YSizes)} {string.Join(",", c.Grid.ZSizes)}");
            var v = c.Constructions.Single();
            // Shoelace sum over consecutive points, without the closing edge. For corners (0,0),
            // (7000,0), (7000,5000) and (0,5000) the terms are 0, 35e6 and 35e6, the missing
            // closing term would be 0, and half the sum is 35e6.
            Assert.AreEqual(35000000, System.Math.Abs(v.Polygon.Points.Zip(v.Polygon.Points.Skip(1), (a, b) => a.X * b.Y - b.X * a.Y).Sum()) / 2, 1);
            Assert.AreEqual("Opening in Vloer", v.Openings.Single().Name);
            var f = c.FixedElements.Single();
            Assert.AreEqual("Toilet sanitair 3000 400 1", $"{f.Name} {f.Category} {f.Point.X} {f.Point.Y} {f.RotationAroundNormal}");
        }

        [TestMethod]
        public void OpeningZonderConstructie()
        {
            var geo = DhEditorGeometryConverter.FromEditorToDhg(Indeling("Opening in Dak"));
            Assert.ThrowsException<DhException>(() => DhEditorGeometryConverter.FromDhgToEditor(geo));
        }
    }
}
