using System;
using System.Linq;
using Dh.Tests.DhGebouwModelGrid038;
using DhGebouwModel;
using DhGebouwModel.Grid;
using DhObject;
using FenteNia;
using LorsaLin;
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

        /// <summary>A ridge whose build-up holds batten brackets but no batten: updating the joints gives the brackets the slope's complement as their angle.</summary>
        [TestMethod]
        public void NokMetRuiterdragersZonderRuiterKrijgtDeHoekVanDeDragers()
        {
            var woning = new GridConstructionCreator(UpdateDwelling: (w, m, s, g) => { }).CreateDwellingFromRooflines(InstanceDefaults.HardcodedDefaults, GevelTests.model, GevelTests.magazijn,
                new[] { WoninggridTests.Zadeldak(0, 5700, 6000, 9500) });
            var im = (DhInstantiesModel)woning.Model.InstantiesModel;
            DwellingSanitizer.UpdateDwelling(woning, im, GevelTests.magazijn);
            var nok = im.GeefInstantieBoomOngesorteerd(woning.ObjectId).Cast<Guid>().Select(im.GeefInstantie)
                .Single(k => k.Klasse == DorviNo.DhDbKlasseEnum.KL && DhKnooplijnManager.GeefKnoopLijn(k) is DhKnooplijnDak_Dak_Nokvorst_op_ruiter);
            var bo = DhModel.MaakObject(DorviNo.DhDbKlasseEnum.BD);
            bo.NaamTaalRegel = "";
            bo.Naam = "ruiterdrager";
            nok.Model.Objecten.Add(bo);
            var drager = new DhInstantieDefinitie(nok.Model, bo.ObjectId, new DhBasisGuidLijst()) { Naam = "ruiterdrager" };
            if (nok.Model[drager.ObjectId] == null) nok.Model.Objecten.Add(drager);
            drager.Items.Add(new DhItemEigenschap(Guid.NewGuid()) { Naam = "hoek", WaardeType = eItemWaardeType.DhDouble });
            var relatie = new DhRelatie();
            relatie.Add(drager.ObjectId);
            nok.Items.Add(new DhItemOpbouw { ObjectId = Guid.NewGuid(), Naam = "ruiterdrager", Relatie = relatie });
            DwellingSanitizer.UpdateJointPropertiesAndSizes(woning, im, GevelTests.magazijn);
            Assert.AreEqual(90 - 34.99, (double)drager.Items["hoek"].Waarde, 0.01);
        }

        /// <summary>Once 125 is started, the recipe step ConstructieVlak gives a roof plane of the dwelling its geometry.</summary>
        [TestMethod]
        public void ConstructieVlakGeeftDeGeometrieVanEenDakvlak()
        {
            var woning = new GridConstructionCreator(UpdateDwelling: (w, m, s, g) => { }).CreateDwellingFromRooflines(InstanceDefaults.HardcodedDefaults, GevelTests.model, GevelTests.magazijn,
                new[] { WoninggridTests.Zadeldak(0, 5700, 6000, 9500) });
            global::Stramien.Gevel.DhDll.Opstarten();
            var recept = new DhReRuntimeRecept { Variabelen = new DhReVariabelen() };
            recept.Variabelen.Add(new DhReVariabele { Naam = DhReOperatieConstructieVlak.Instantie, Waarde = woning.GetSubInstances(GalreLin.StructureItem.BuildingRoofs).First() });
            recept.Variabelen.Add(new DhReVariabele { Naam = DhReOperatieConstructieVlak.DhgUit, WaardeType = eItemWaardeType.DhGeometrie });
            Assert.IsTrue(new DhReOperatieConstructieVlak().VoerUit(recept));
            Assert.AreEqual(1, ((DhGeometrie.DhGeGeometrie)recept.Variabelen[DhReOperatieConstructieVlak.DhgUit].Waarde).Model3D.Count);
        }

        /// <summary>The ridge joint of a lean-to roof (an eave and a ridge line) against its wall; the store gives the joint no build-up parts.</summary>
        static DhObject.DhInstantie LessenaarsdakNok()
        {
            var woning = new GridConstructionCreator(UpdateDwelling: (w, m, s, g) => { }).CreateDwellingFromRooflines(InstanceDefaults.HardcodedDefaults, GevelTests.model, GevelTests.magazijn,
                new[] { WoninggridTests.Zadeldak(0, 5700, 6000, 9500).Take(2).ToArray() });
            var im = (DhInstantiesModel)woning.Model.InstantiesModel;
            return im.GeefInstantieBoomOngesorteerd(woning.ObjectId).Cast<Guid>().Select(im.GeefInstantie).Where(k => k.Klasse == DorviNo.DhDbKlasseEnum.KL)
                .First(k => DhKnooplijnManager.GeefKnoopLijn(k) is DhKnooplijnDak_Wand_Nok_Lessenaarsdak);
        }

        [TestMethod]
        public void LessenaarsdakNokMetOverstekZonderKlosEnNokvorstGeeftZijnTerugleggingen()
        {
            var nok = new DhKnooplijnDak_Wand_Nok_Lessenaarsdak_Overstek(LessenaarsdakNok());
            // the 270 wall along the slope, no overhang; without a ridge tile the finish is not set back
            Assert.AreEqual(270 / Math.Cos(nok.Helling), nok.TerugleggingDakConstructie(), 1e-6);
            Assert.AreEqual(0, nok.TerugleggingDakAfwerking());
        }

        [TestMethod]
        public void LessenaarsdakNokOpMuurZonderNokvorstEnMuurplaatGeeftZijnTerugleggingen()
        {
            var nok = new DhKnooplijnDak_Wand_Nok_Lessenaarsdak_NokOpMuur(LessenaarsdakNok());
            Assert.AreEqual(270 / Math.Cos(nok.Helling), nok.TerugleggingDakConstructie(), 1e-6);
            // without a wall plate the inner leaf rises by the slope over the wall only
            Assert.AreEqual(Math.Tan(nok.Helling) * nok.GeefOffsetTotBinnenzijdeWand(), nok.TerugleggingBinnenblad(), 1e-6);
        }
    }
}
