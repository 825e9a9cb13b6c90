/*
 * Exercises per-row column selection on a HeaderScopeControl with three headers and two rows.
 */
using System;
using System.Collections.Specialized;
using BelnoNor;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace DhTests.BelnoNor
{
    [TestClass]
    public class ScopeControlTests
    {
        [TestMethod]
        public void KolomSelectiePerRegel()
        {
            using (HeaderScopeControl Scope = new HeaderScopeControl())
            {
                StringCollection Koppen = new StringCollection();
                Koppen.AddRange(new[] { "1:1", "1:10", "1:100" });
                Scope.Headers = Koppen;
                Scope.RowCount = 2;
                Assert.AreEqual(3, Scope.ColumnCount);
                // Index 7 lies past the three columns and is dropped, which leaves 0 and 2.
                Scope.SetSelectedColumns(0, new[] { 0, 2, 7 });
                CollectionAssert.AreEqual(new[] { 0, 2 }, Scope.GetSelectedColumns(0));
                // In the default exclusive mode a column belongs to one row only, so picking 2 for
                // row 1 takes it away from row 0.
                Scope.SetSelectedColumns(1, new[] { 2 });
                CollectionAssert.AreEqual(new[] { 0 }, Scope.GetSelectedColumns(0));
                Scope.ExclusiveMode = false;
                Scope.SetSelectedColumns(0, new[] { 2 });
                CollectionAssert.AreEqual(new[] { 2 }, Scope.GetSelectedColumns(1));
                Scope.ClearSelected();
                Assert.AreEqual(0, Scope.GetSelectedColumns(0).Length);
                // Removing two columns from index 2 runs past the last column and throws.
                Assert.ThrowsException<IndexOutOfRangeException>(() => Scope.RemoveColumns(2, 2));
            }
        }
    }
}
