/*
 * Tests which frame strips fit a wall. The strips come from the built-in sample catalogue,
 * switched on in Wand, or are built in the test itself. Wand and MonoWand give the wall as named
 * points along the Y axis only, with the frame depth as a parameter. DhInvoegMagazijn filters the
 * catalogue by shell type, frame style and those points. The tests assert on the DhInvoegStatus it
 * returns: how many strips fit, whether a strip must shift outward, and the shift bounds. One test
 * checks that a lintel puts its 3D and 2.5D models into a frame geometry.
 */
using System.Collections.Generic;
using System.Linq;
using DhGeometrie;
using DhInvoegen;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using TelroRix;

namespace Dh.Tests.DhInvoegen049
{
    /// <summary>The strips of the sample catalogue (no database) that fit a frame in a cavity wall of 100 + 120 mm.</summary>
    [TestClass]
    public class InvoegTests
    {
        /// <summary>
        /// Builds a cavity wall in millimetres along Y: the outer leaf runs from 0 to 100, the
        /// cavity from 100 to 220, and the frame sits at depth Kozijn. The connection point and the
        /// trim-lath start follow the frame at +20 and +60. For example, Wand(40) gives 40, 60 and
        /// 100. The catalogue flag is a static setting, so it stays on for every later test in the
        /// run, including those that never call Wand.
        /// </summary>
        static DhInvoegPunten Wand(double Kozijn)
        {
            DhInvoegMagazijn.GebruikTestData = true;
            var Punten = new DhInvoegPunten();
            Punten.ZetPunt(InvoegPuntType.BuitenkantBuitenblad, new DhGePunt(0, 0, 0));
            Punten.ZetPunt(InvoegPuntType.BinnenkantBuitenblad, new DhGePunt(0, 100, 0));
            Punten.ZetPunt(InvoegPuntType.BuitenkantBinnenblad, new DhGePunt(0, 220, 0));
            Punten.ZetPunt(InvoegPuntType.PlaatsingKozijn, new DhGePunt(0, Kozijn, 0));
            Punten.ZetPunt(InvoegPuntType.AansluitingKozijn, new DhGePunt(0, Kozijn + 20, 0));
            Punten.ZetPunt(InvoegPuntType.BeginAftimmerlat, new DhGePunt(0, Kozijn + 60, 0));
            return Punten;
        }

        [TestMethod]
        public void PassendeStrokenPerKant()
        {
            // Frame at 40 mm, inside the outer leaf.
            DhInvoegPunten Punten = Wand(40);
            var Stijl = DhKozijnStijlInvoegTypeEnum.StijlZonderAanslag;
            List<DhInvoegStatus> Onder = DhInvoegMagazijn.GeefGeschikteIntermediairsOnder(SchilTypeEnum.Spouw, Stijl, Punten);
            // Both sample strips fit from below, and neither needs shifting.
            Assert.AreEqual(2, Onder.Count);
            Assert.IsTrue(Onder.All(S => S.HoeftNietOmgezetTeWorden));
            Assert.AreEqual(2, DhInvoegMagazijn.GeefGeschikteIntermediairsZijkant(SchilTypeEnum.Spouw, Stijl, Punten).Count);
            // the sample strips are of two styles: none fits another style or another shell
            Assert.AreEqual(0, DhInvoegMagazijn.GeefGeschikteIntermediairsOnder(SchilTypeEnum.Spouw, DhKozijnStijlInvoegTypeEnum.StijlInmetsel, Punten).Count);
            Assert.AreEqual(0, DhInvoegMagazijn.GeefGeschikteIntermediairsOnder(SchilTypeEnum.Mono, Stijl, Punten).Count);
        }

        [TestMethod]
        public void KozijnTeDiepMoetNaarBuiten()
        {
            // A frame at 100 mm sits exactly on the inner face of the outer leaf. Only the first
            // returned status is inspected, so the call must return at least one strip.
            DhInvoegStatus Status = DhInvoegMagazijn.GeefGeschikteIntermediairsOnder(SchilTypeEnum.Spouw, DhKozijnStijlInvoegTypeEnum.StijlZonderAanslag, Wand(100))[0];
            Assert.IsTrue(Status.OmzettenBuiten);
            Assert.AreEqual(25, Status.MinimaleOmzetAfstandBuiten.Value, 1e-9);
            Assert.AreEqual(85, Status.MaximaleOmzetAfstandBuiten.Value, 1e-9);
            // behind the cavity nothing fits
            Assert.AreEqual(0, DhInvoegMagazijn.GeefGeschikteIntermediairsOnder(SchilTypeEnum.Spouw, DhKozijnStijlInvoegTypeEnum.StijlZonderAanslag, Wand(250)).Count);
        }

        [TestMethod]
        public void LateiZetHet2D5ModelMetDe2D5Definitie()
        {
            // Registers three model definitions and places one in each view: 3D, 2.5D and a
            // left-hand section. The lintel accepts this geometry, which ZetGeometrie reports as
            // true.
            var Geometrie = new DhGeGeometrie();
            foreach (string Code in new[] { "L3D", "L2D5", "LSnede" }) Geometrie.ModelDefinities.Add(new DhGe2DObleroParametrischeDefinitie(Code));
            Geometrie.Model3D.Add(new DhGe2DObleroParametrischePlaatsing("L3D", new DhGeTransformatie(), new DhGePunten()));
            Geometrie.Model2D5.Add(new DhGe2DObleroParametrischePlaatsing("L2D5", new DhGeTransformatie(), new DhGePunten()));
            var Snede = new DhGe2DModel(SnedeType.SnedeNaarLinks);
            Snede.Add(new DhGe2DObleroParametrischePlaatsing("LSnede", new DhGeTransformatie(), new DhGePunten()));
            Geometrie.Snedes.Add(Snede);
            var Latei = new DhInvoegLatei();
            Assert.IsTrue(Latei.ZetGeometrie(Geometrie));
            var Kozijn = new DhGeGeometrie();
            // Adds the lintel to an empty frame geometry along a 1000 mm segment on the X axis.
            // Single() below fails on zero or on more than one placement, so each view must gain
            // exactly one. The section placement is not asserted.
            Latei.VoegGeometrieToe(Kozijn, new DhInvoegKant(), Wand(40), new DhGeLijnSegment(new DhGePunt(), new DhGePunt(1000, 0, 0)));
            Assert.AreEqual("L3D", ((DhGeModelPlaatsing)Kozijn.Model3D.Single()).Code);
            Assert.AreEqual("L2D5", ((DhGeModelPlaatsing)Kozijn.Model2D5.Single()).Code);
        }

        /// <summary>
        /// A solid-wall variant: only the outer leaf and the frame and trim-lath positions are set,
        /// with no inner-leaf or connection point. It does not switch on the sample catalogue,
        /// because its tests build the strip themselves.
        /// </summary>
        static DhInvoegPunten MonoWand(double Kozijn, double Aftimmerlat)
        {
            var Punten = new DhInvoegPunten();
            Punten.ZetPunt(InvoegPuntType.BuitenkantBuitenblad, new DhGePunt(0, 0, 0));
            Punten.ZetPunt(InvoegPuntType.BinnenkantBuitenblad, new DhGePunt(0, 100, 0));
            Punten.ZetPunt(InvoegPuntType.PlaatsingKozijn, new DhGePunt(0, Kozijn, 0));
            Punten.ZetPunt(InvoegPuntType.BeginAftimmerlat, new DhGePunt(0, Aftimmerlat, 0));
            return Punten;
        }

        [TestMethod]
        public void OmklemmendeStrookTeVerBuitenMoetOmgezet()
        {
            var Strook = new DhInvoegIntermediairOnder { SchilType = SchilTypeEnum.Mono, KozijnStijlType = DhKozijnStijlInvoegTypeEnum.StijlOmklemmend, Stellat = true };
            // The frame at -30 lies 30 mm outside the wall face, and the trim lath starts at 130.
            DhInvoegStatus Status = Strook.BepaalStatus(SchilTypeEnum.Mono, DhKozijnStijlInvoegTypeEnum.StijlOmklemmend, MonoWand(-30, 130));
            Assert.IsTrue(Status.OmzettenBuiten);
            Assert.AreEqual(10, Status.MinimaleOmzetAfstandBuiten.Value, 1e-9);
        }

        [TestMethod]
        public void StrookZonderAanslagInMonoWandSchuiftAlleenHetTeveelOp()
        {
            var Strook = new DhInvoegIntermediairOnder { SchilType = SchilTypeEnum.Mono };
            DhInvoegStatus Status = Strook.BepaalStatus(SchilTypeEnum.Mono, DhKozijnStijlInvoegTypeEnum.StijlZonderAanslag, MonoWand(-50, 110));
            // 50 outside the wall face, 21 allowed: 29 to shift
            Assert.AreEqual(29, Status.MinimaleOmzetAfstandBuiten.Value, 1e-9);
        }

        [TestMethod]
        public void MinimaBuitenEnBinnenBovenHetTotaalPassenNiet()
        {
            // The status is built by hand, without any wall points.
            var Status = new DhInvoegStatus(new DhInvoegIntermediairOnder(), SchilTypeEnum.Spouw);
            Status.ZetOmzetMoetBuiten(20);
            Status.ZetOmzetMoetBinnen(20, 30);
            // Together the outward minimum of 20 and the inward minimum of 20 come to 40, which is
            // above the total maximum of 25, so the strip cannot fit.
            Status.ZetTotaalMax(25);
            Assert.IsFalse(Status.ZouKunnenPassen);
        }
    }
}
