using System;
using System.Linq;
using Dh.Tests.DhGebouwModelGrid038;
using DhGebouwModel;
using DhGebouwModel.Grid;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Stramien.Gebouw;
using Stramien.Gevel;

namespace Dh.Tests.StramienGevel125
{
    /// <summary>The junction lines of roof/wall and roof/roof on a dwelling made from roof lines, after 123's update of the dwelling.</summary>
    [TestClass]
    public class DakKnooplijnTests
    {
        [ClassInitialize]
        public static void Start(TestContext c) => GevelTests.Start(c);

        [ClassCleanup]
        public static void Stop() => GevelTests.Haak(false);

        [TestMethod]
        public void ZadeldakKrijgtTweeGotenEnEenNokOpDeDakhelling()
        {
            var woning = new GridConstructionCreator(UpdateDwelling: (w, m, s, g) => { }).CreateDwellingFromRooflines(InstanceDefaults.HardcodedDefaults, GevelTests.model, GevelTests.magazijn,
                new[] { WoninggridTests.Zadeldak(0, 5700, 6000, 9500) });
            var im = (DhInstantiesModel)woning.Model.InstantiesModel;
            DwellingSanitizer.UpdateDwelling(woning, im, GevelTests.magazijn);
            var dak = im.GeefInstantieBoomOngesorteerd(woning.ObjectId).Cast<Guid>().Select(im.GeefInstantie).Where(k => k.Klasse == DorviNo.DhDbKlasseEnum.KL)
                .Select(DhKnooplijnManager.GeefKnoopLijn).Where(k => k is DhKnooplijnDak_Wand || k is DhKnooplijnDak_Dak).ToList();
            CollectionAssert.AreEquivalent(new[] { typeof(DhKnooplijnDak_Wand_Goot_op_beugels), typeof(DhKnooplijnDak_Wand_Goot_op_beugels), typeof(DhKnooplijnDak_Dak_Nokvorst_op_ruiter) },
                dak.Select(k => k.GetType()).ToList());
            // 3500 up over 5000 across: the pitch of the roof plane that holds the joint
            Assert.IsTrue(dak.All(k => Math.Abs(k.StramienKnooplijn.Lengte() - 5700) < 1e-6 && Math.Abs(k.HellingGrad - 34.99) < 0.01 && k.HeeftParent));
        }
    }
}
