/*
 * Drives the grid editor's view models and drawing classes against a real grid, without the UI
 * controls. The cell editor adds, copies, orders and removes cell groups. The cell group view
 * splits off cells and raises name and colour events. The parameter and span lists recalculate the
 * grid. The 3D and 2D drawings produce elements and views. Raster() gives 3 × 1 × 1 cells, and
 * Editor gives the view model its parameter list before assigning the grid.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using DhGeometrie;
using DhStramien;
using DhStramienUI;
using LorsaLin;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Dh.Tests.DhStramienUI069
{
    /// <summary>
    /// The view models and drawings of the grid editor; the WPF controls themselves do not run here.
    /// </summary>
    [TestClass]
    public class StramienUITests
    {
        [ClassInitialize]
        public static void Start(TestContext _) => DhStramien.DhDll.Opstarten();

        static DhStramienObject Raster() => new DhStramienObject { NX = 4, NY = 2, NZ = 2 };

        /// <summary>
        /// The parameter view model is assigned before Stramien is set.
        /// </summary>
        static CellenStramienViewModel Editor(DhStramienObject s)
        {
            var vm = new CellenStramienViewModel { StramienParameters = new ParametersViewModel() };
            vm.Stramien = s;
            return vm;
        }

        [TestMethod]
        public void CellenEditor_GroepenToevoegenKopierenVerplaatsenVerwijderen()
        {
            var s = Raster();
            var vm = Editor(s);
            // The editor counts spans, not lines: 3 against the grid's NX of 4. Setting vm.NX = 4
            // below makes the grid's NX 5.
            Assert.AreEqual(3, vm.NX);
            Assert.AreEqual(3, vm.Cellen.Count);

            // A group made from the first two cells gets the first free name "Groep 1". The grid
            // cell then points to that group, and a copy is named "Groep 2".
            CelGroepItemViewModel nieuw = vm.VoegCelGroepToe(vm.Cellen.Take(2).ToList());
            Assert.AreEqual("Groep 1", nieuw.Naam);
            Assert.AreSame(nieuw.CelGroep, s.Cellen[1][0][0].Groep);
            CelGroepItemViewModel kopie = vm.KopieerCelGroep(nieuw.CelGroep);
            Assert.AreEqual("Groep 2", kopie.Naam);

            // Moving "Z=0" up when it is already first changes nothing. Moving "Groep 1" down
            // gives Z=0, Groep 2, Groep 1, in the same order as the grid's own list.
            vm.CelGroepNaarBoven(s.CelGroepen[0]);
            vm.CelGroepNaarBeneden(nieuw.CelGroep);
            CollectionAssert.AreEqual(new[] { "Z=0", "Groep 2", "Groep 1" }, vm.CelGroepen.Select(g => g.Naam).ToArray());
            CollectionAssert.AreEqual(s.CelGroepen, vm.CelGroepen.Select(g => g.CelGroep).ToList(), "the view list follows the grid's order");

            // Removing a group sends its cells back to "Z=0".
            vm.VerwijderCelGroep(nieuw.CelGroep);
            Assert.AreEqual("Z=0", s.Cellen[0][0][0].Groep.Naam);
            CollectionAssert.AreEqual(new[] { "Z=0", "Groep 2" }, vm.CelGroepen.Select(g => g.Naam).ToArray());

            int getekend = 0;
            vm.CelGroepAfbeeldenGewijzigd = () => getekend++;
            // With two groups left, the callback fires three times: once per group and once at the
            // end.
            vm.ZetZichtbaarheid(false);
            Assert.AreEqual(3, getekend, "once per group and once at the end");
            Assert.IsTrue(vm.CelGroepen.All(g => !g.Afbeelden));

            vm.NX = 4;
            Assert.AreEqual(5, s.NX);
            Assert.AreEqual(4, vm.Cellen.Count);
        }

        [TestMethod]
        public void CelGroep_AfsplitsenEnGegevens()
        {
            var s = Raster();
            // The data view model needs its placement and info sub view models before a group is
            // set. After ZetCelGroep, the placement view holds the group's own placement object.
            var data = new CelGroepDataViewModel { PlaatsingVM = new PlaatsingSimpelViewModel(), InfoVM = new StringMappingsViewModel() };
            var vm = new CelGroepViewModel { DataVM = data };
            vm.ZetCelGroep(s.CelGroepen[0], s);
            Assert.AreEqual(3, vm.Cellen.Count);
            Assert.AreSame(s.CelGroepen[0].Plaatsing, data.PlaatsingVM.Plaatsing);

            vm.SplitsCellenAf(vm.Cellen.Skip(2).ToList());
            Assert.AreEqual(2, vm.Cellen.Count);
            Assert.AreEqual("Groep 1", s.Cellen[2][0][0].Groep.Naam);
            Assert.AreEqual("(0;0;0)", s.CelGroepen[0].Plaatsing.Van.ToString());
            Assert.AreEqual("(2;1;1)", s.CelGroepen[0].Plaatsing.Tot.ToString());

            var namen = new List<string>();
            var kleuren = new List<DhStramienCelGroep>();
            // A rename raises the name event once. The colour is set on the grid's group, and the
            // colour event passes that same group.
            data.CelGroepNaamGewijzigd += g => namen.Add(g.Naam);
            data.CelGroepKleurGewijzigd += g => kleuren.Add(g);
            data.Naam = "Woning";
            data.CelGroepKleur = Color.Red;
            CollectionAssert.AreEqual(new[] { "Woning" }, namen);
            Assert.AreEqual(Color.Red, s.GeefCelGroep("Woning").Kleur);
            Assert.AreSame(s.CelGroepen[0], kleuren.Single());

            // After the group is cleared with null, renaming raises no event and the placement is
            // null.
            data.ZetCelGroep(null, s);
            data.Naam = "genegeerd";
            Assert.AreEqual(1, namen.Count);
            Assert.IsNull(data.PlaatsingVM.Plaatsing);
        }

        [TestMethod]
        public void ParametersEnMaten_RekenenDoor()
        {
            var s = new DhStramienObject { NX = 3, NY = 2, NZ = 2 };
            var parameters = new ParametersViewModel();
            parameters.ZetParameters(s.Parameters);
            parameters.VoegParameterToe();
            ParameterViewModel b = parameters.Parameters.Single(p => p.Naam == "Nieuw");
            // "b" = 1200 feeds the first span: "b*2" = 2400, plus 750, gives 3150. Each span edit
            // raises WaardeGewijzigd once, so it fires twice.
            b.Naam = "b";
            b.StringWaarde = "1200";
            var maten = new StramienMatenViewModel();
            int gewijzigd = 0;
            maten.WaardeGewijzigd = () => gewijzigd++;
            maten.ZetMaten(s.MatenX);
            maten.Maten[0].StringWaarde = "b*2";
            maten.Maten[1].StringWaarde = "750";
            Assert.AreEqual(2, gewijzigd);
            Assert.AreEqual(3150, s.GeefTotaalMaatX());

            // VerwerijderenMag is false for a standard length and true for the user parameter.
            // Removing b leaves 3 parameters in the grid.
            parameters.HuidigeParameter = parameters.Parameters.Single(p => p.Naam == DhStramienParameter.StandaardParameterLengteX);
            Assert.IsFalse(parameters.VerwijderenMag, "the standard lengths stay");
            parameters.HuidigeParameter = b;
            Assert.IsTrue(parameters.VerwijderenMag);
            parameters.VerwijderParameter();
            Assert.AreEqual(3, s.Parameters.Count);
        }

        [TestMethod]
        public void Geometrie_3DEnDoorsneden()
        {
            var s = new DhStramienObject { NX = 3, NY = 2, NZ = 2 };
            var drie = new StramienGeometrie3D(s);
            // The 3D drawing puts one element per construction into Model2D5.
            drie.Teken(false);
            Assert.AreEqual(s.AantalConstructies, drie.Container.Model2D5.Count);

            var twee = new StramienGeometrie2D(s);
            // Drawing every construction group yields the six named views. The top view carries
            // line labels such as "X=0" and "Z=1000".
            foreach (DhStramienConstructieGroep g in s.ConstructieGroepen) twee.Teken(g, false);
            CollectionAssert.AreEquivalent(new[] { "linkeraanzicht", "rechteraanzicht", "vooraanzicht", "achteraanzicht", "onderaanzicht", "bovenaanzicht" },
                twee.Container.Snedes.Cast<DhGe2DModel>().Select(m => m.SnedeNaam).ToArray());
            var boven = twee.Container.Snedes.Cast<DhGe2DModel>().Single(m => m.SnedeNaam == "bovenaanzicht");
            CollectionAssert.IsSubsetOf(new[] { "X=0", "X=2", "Y=1", "Z=1000" }, boven.OfType<DhGeTekstElement>().Select(t => t.Tekst).ToArray());

            // With a deeper grid and both factors at 20, the "X=0" label in the front and back
            // views gets the same text height and the same y origin. The factors are set back to 0
            // in finally.
            s.MatenY[0].Waarde = 5000;
            twee = new StramienGeometrie2D(s) { LetterhoogteFactor = 20, TekstPlaatsFactor = 20 };
            try
            {
                foreach (DhStramienConstructieGroep g in s.ConstructieGroepen) twee.Teken(g, false);
                DhGeTekstElement X0(string snede) => twee.Container.Snedes.Cast<DhGe2DModel>().Single(m => m.SnedeNaam == snede).OfType<DhGeTekstElement>().Single(t => t.Tekst == "X=0");
                Assert.AreEqual(X0("vooraanzicht").TekstStijl.HoogteInMm, X0("achteraanzicht").TekstStijl.HoogteInMm, "both views along X are sized by the grid height");
                Assert.AreEqual(X0("vooraanzicht").BasisVlak.Oorsprong.y, X0("achteraanzicht").BasisVlak.Oorsprong.y, 1e-9);
            }
            finally { twee.LetterhoogteFactor = twee.TekstPlaatsFactor = 0; }
        }
    }
}
