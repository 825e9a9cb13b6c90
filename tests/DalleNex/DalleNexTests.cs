/*
 * Checks SchillenViewModel list by list. One Lijst dictionary is refilled by each Geef call and
 * read by index. GeefHelpNummer is static and follows the kind of the view model constructed most
 * recently, so each test constructs a view model before asking for a help number.
 */
using System.Collections.Generic;
using DalleNex;
using LantaLio;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Dh.Tests.DalleNex076
{
    /// <summary>The wizard's view model as its first step (BasisKeuzes) walks it: each list from the choice before it.</summary>
    [TestClass]
    public class DalleNexTests
    {
        [TestMethod]
        public void BasisKeuzesVanBuitenwand()
        {
            var Vm = new SchillenViewModel(WatVoorSchillen.Wanden);
            Vm.GeefInitieleListBoxSelecties(out int tp, out int bt, out int ct, out int km);
            // tp indexes m_AlleToepassingen, while bt, ct and km index the dictionaries filled
            // below.
            Assert.AreEqual("buitenwand", Vm.m_AlleToepassingen[tp]);
            var Lijst = new Dictionary<int, string>();
            Vm.GeefBasisTypesBijToepasingenIndex(tp, Lijst);
            Assert.AreEqual("geïsoleerde spouwmuur", Lijst[bt]);
            Vm.GeefCategorieenBijToepassingEnBasisType(tp, bt, Lijst);
            Assert.IsTrue(Lijst.ContainsKey(ct));
            Vm.GeefKenmerkenBijToepassingBasisTypeEnCat(tp, bt, ct, Lijst);
            Assert.IsTrue(Lijst.ContainsKey(km), string.Join(",", Lijst.Values));
            Assert.AreEqual(26, SchillenViewModel.GeefHelpNummer(2));
        }

        [TestMethod]
        public void HelpNummerVolgtLaatsteSoort()
        {
            // Constructing a view model is enough to change what GeefHelpNummer(2) returns: 27
            // after Vloeren and 28 after Plafonds.
            new SchillenViewModel(WatVoorSchillen.Vloeren);
            Assert.AreEqual(27, SchillenViewModel.GeefHelpNummer(2));
            new SchillenViewModel(WatVoorSchillen.Plafonds);
            Assert.AreEqual(28, SchillenViewModel.GeefHelpNummer(2));
            // a floors wizard has no applications
            Assert.AreEqual(0, new SchillenViewModel(WatVoorSchillen.Vloeren).m_AlleToepassingen.Count);
        }
    }
}
