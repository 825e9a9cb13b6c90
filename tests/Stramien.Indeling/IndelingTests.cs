using System.IO;
using System.Linq;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Dh.Tests.StramienIndeling126
{
    /// <summary>Layout templates applied to the storeys of a gable-roof dwelling (example Verdiepingen), as 075's dwelling wizard applies them.</summary>
    [TestClass]
    public class IndelingTests
    {
        internal static string Dak()
        {
            string pad = Path.Combine(Path.GetTempPath(), "zadeldak5700.txt");
            File.WriteAllText(pad, "goot 0,0,6000 5700,0,6000\nnok 0,5000,9500 5700,5000,9500\ngoot 0,10000,6000 5700,10000,6000\n");
            return pad;
        }

        static string[] Lagen(string sjabloon) => Voorbeeld.Draai("Verdiepingen \"" + Dak() + "\" " + sjabloon).Split(new[] { "laag " }, System.StringSplitOptions.None);

        [TestMethod]
        public void VoorEnAchterkamerOpElkeVerdieping()
        {
            var lagen = Lagen("FrontBackRoom");
            StringAssert.StartsWith(lagen[0], "verwachte ruimtes 6");
            // each storey: the depth split 2:1 by one inner wall on grid line y 1, which 126's layout part reads as an inner wall part
            Assert.AreEqual(3, lagen.Skip(1).Count(l => l.Contains("cellen 5700 x 6667+3333\n  CylebexVerticaalVlakBinnenwand (0,1,0) (1,1,0) (1,1,1) (0,1,1)\n  126: 1x DhIndelingDeel, 1x DhBinnenGevelDeel")));
            // the rooms generated from it: a front room of 38 and a back room of 19 m2 a storey; under the gable roof NEN 2580 nets them where 1.5 m high
            CollectionAssert.AreEqual(new[] { "ruimte op 0: 38 m2, netto 38", "ruimte op 0: 19 m2, netto 19", "ruimte op 3000: 38 m2, netto 38", "ruimte op 3000: 19 m2, netto 19",
                "ruimte op 6000: 19 m2, netto 6.78", "ruimte op 6000: 38 m2, netto 25.79" }, lagen[3].Split('\n').Where(r => r.StartsWith("ruimte")).ToArray());
        }

        [TestMethod]
        public void SjabloonUitDeIndelingseditorOpDeBeganeGrond()
        {
            // the wall's placement has no height in the template: its end joint still runs up a storey (a point gave no world line)
            string sjabloon = Path.Combine(Path.GetTempPath(), "sjabloon6000.txt");
            File.WriteAllText(sjabloon, "raster 2850,2850 6000,4000 3000\nconstructie Binnenwand;binnenwand;0,6000,0 5700,6000,0 5700,6000,3000 0,6000,3000\n");
            var lagen = Lagen("\"" + sjabloon + "\"");
            StringAssert.Contains(lagen[1], "cellen 2850+2850 x 6000+4000\n  CylebexVerticaalVlakBinnenwand (0,1,0) (2,1,0) (2,1,1) (0,1,1)\n  126: 1x DhBinnenGevelDeel");
            CollectionAssert.AreEqual(new[] { "ruimte op 0: 34.2 m2, netto 34.2", "ruimte op 0: 22.8 m2, netto 22.8" }, lagen[3].Split('\n').Where(r => r.StartsWith("ruimte op 0")).ToArray());
        }

        [TestMethod]
        public void BeganeGrondMetTrapRestEenRuimte()
        {
            var lagen = Lagen("GroundFloorWithStair");
            StringAssert.Contains(lagen[1], "cellen 3350+1500+850 x 2000+3800+1000+3200");
            Assert.AreEqual(6, lagen[1].Split('\n').Count(r => r.Contains("CylebexVerticaalVlakBinnenwand")));
            StringAssert.Contains(lagen[1], "DichteTrapMetOnderkwartLinksDraaiend (1.75,1.2,0)");
            StringAssert.Contains(lagen[1], "126: 1x DhIndelingDeel, 6x DhBinnenGevelDeel, 3x DhInstantieDefinitie");
            StringAssert.Contains(lagen[2], "cellen 5700 x 10000\n  126: 1x DhIndelingDeel");
            // the ground floor's rooms, the L-shaped one (whose outline meets its bounding box in split edges) with its NEN 2580 net area too
            CollectionAssert.AreEqual(new[] { "ruimte op 0: 1.7 m2, netto 1.7", "ruimte op 0: 11.93 m2, netto 11.93", "ruimte op 0: 0.85 m2, netto 0.85", "ruimte op 0: 42.52 m2, netto 42.52" },
                lagen[3].Split('\n').Where(r => r.StartsWith("ruimte op 0")).ToArray());
        }
    }
}
