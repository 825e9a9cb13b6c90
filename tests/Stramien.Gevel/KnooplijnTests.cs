/*
 * Checks that Examples.Knooplijn picks the joint-line class that matches the part ids it is given.
 * Ids made for each of four classes come back as that same class, and an empty id list yields
 * null.
 */
using System;
using System.Collections.Generic;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using Stramien.Gevel;

namespace Dh.Tests.StramienGevel125
{
    [TestClass]
    public class KnooplijnTests
    {
        /// <summary>
        /// This is a round trip: the ids that Examples.Knooplijn gives for a type are fed straight
        /// back into its Kies.
        /// </summary>
        static DhKnooplijn Kies(Type type) => Examples.Knooplijn.Kies(Examples.Knooplijn.Ids(type));

        [TestMethod]
        public void DakvoetNokEnBuitenhoek_KrijgenHunEigenKnooplijn()
        {
            foreach (Type type in new[] { typeof(DhKnooplijnDak_Wand_Goot_op_beugels), typeof(DhKnooplijnDak_Wand_Nok_Lessenaarsdak_NokOpMuur), typeof(DhKnooplijnDak_Dak_Nokvorst_op_ruiter), typeof(DhKnooplijnWand_Wand_Gevel_Buitenhoek) })
                Assert.AreEqual(type, Kies(type).GetType());
        }

        [TestMethod]
        public void ZonderDeelIds_GeenKnooplijn()
        {
            Assert.IsNull(Examples.Knooplijn.Kies(new List<Guid>()));
        }
    }
}
