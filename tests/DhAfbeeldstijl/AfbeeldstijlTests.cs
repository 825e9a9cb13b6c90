/*
 * Round-trips drawing-style definitions through files in one temporary folder. Sla saves the
 * display definitions of a geometry through DhAfbeeldstijlDocument under a chosen file name.
 * DhAfBeeldStijlVoorCom.LeesTekenStijl then finds them again by base name. The shared Com object
 * and the folder are set up once in ClassInitialize, which also starts the DLL before any test
 * runs.
 */
using System;
using System.Drawing;
using System.IO;
using System.Xml;
using DhAfbeeldstijl;
using DhGeometrie;
using LorsaLin;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace DhAfbeeldstijlTests
{
    [TestClass]
    public class AfbeeldstijlTests
    {
        static string Map;
        static DhAfBeeldStijlVoorCom Com = new DhAfBeeldStijlVoorCom();

        [ClassInitialize]
        public static void Start(TestContext c)
        {
            Com.DhDllOpstarten();
            // The folder name comes from a GUID, so LeesTekenStijl can find only the files of this
            // run.
            Map = Path.Combine(Path.GetTempPath(), "dhstijl" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Map);
        }

        static DhGeTekenStijlDefinitie Definitie(string Naam, double Dikte)
        {
            var Lijn = new DhGeSchaalLijnStijl(Color.Blue, new DhGeSchaalSet(true)) { Dikte = Dikte };
            var Def = new DhGeTekenStijlDefinitie();
            Def.TekenStijl.Naam = Naam;
            Def.TekenStijl.LijnStijl.Add(Lijn);
            return Def;
        }

        static DhAfbeeldstijlDocument Sla(string Bestand, params DhGeDefinitie[] Defs)
        {
            var Geo = new DhGeGeometrie();
            foreach (DhGeDefinitie D in Defs) Geo.AfbeeldDefinities.Add(D);
            var Doc = new DhAfbeeldstijlDocument();
            // The forced name fixes both the folder and the extension. The tests use .dha, .dhg
            // and .xml and look each file up by base name alone.
            Doc.ForceerBestandsNaam(Path.Combine(Map, Bestand));
            Doc.Inhoud = new DhGeInhoud { Container = Geo };
            Assert.IsTrue(Doc.Opslaan().Resultaat);
            return Doc;
        }

        [TestMethod]
        public void StijlOpslaanEnLezen()
        {
            DhGeTekenStijlDefinitie Def = Definitie("Muur", 0.5);
            Guid Id = Def.ObjectId;
            Sla("Muur.dha", Def);
            // The lookup uses the base name and the folder, and the id it returns must equal the
            // id the definition had in memory.
            DhGeGeometrie Stijl = Com.LeesTekenStijl("Muur", Map, out Guid GelezenId);
            Assert.AreEqual(Id, GelezenId);
            var Gelezen = (DhGeTekenStijlDefinitie)Stijl.AfbeeldDefinities[GelezenId];
            Assert.AreEqual("Muur", Gelezen.TekenStijl.Naam);
            Assert.AreEqual(0.5, Gelezen.TekenStijl.LijnStijl[0].Dikte, 1e-9);
            // The file holds the definition under a fresh id; the one in memory keeps its own.
            var Bestand = new DhGeGeometrie();
            Bestand.Read(Path.Combine(Map, "Muur.dha"));
            Assert.AreEqual(1, Bestand.AfbeeldDefinities.Count);
            Assert.IsNull(Bestand.AfbeeldDefinities[Id]);
        }

        [TestMethod]
        public void MeerdereDefinitiesWordenSamengevoegd()
        {
            // Two definitions in a .dhg file come back merged into one DhGeAfbeeldstijlDefinitie
            // whose BestandsNaam is the base name.
            Sla("Arcering.dhg", Definitie("a", 0.18), Definitie("b", 0.35));
            DhGeGeometrie Stijl = Com.LeesTekenStijl("Arcering", Map, out Guid Id);
            Assert.AreEqual(1, Stijl.AfbeeldDefinities.Count);
            var Samen = Stijl.AfbeeldDefinities[Id] as DhGeAfbeeldstijlDefinitie;
            Assert.AreEqual("Arcering", Samen.BestandsNaam);
            Assert.IsFalse(Samen.IsLeeg);
        }

        [TestMethod]
        public void XmlStijlEnOntbrekendeStijl()
        {
            Sla("Schets.xml", Definitie("Schets", 0.25));
            Assert.IsNotNull(Com.LeesTekenStijl("Schets", Map, out Guid Id));
            Assert.AreNotEqual(Guid.Empty, Id);
            // A name with no matching file gives null and Guid.Empty as the id.
            Assert.IsNull(Com.LeesTekenStijl("Bestaatniet", Map, out Id));
            Assert.AreEqual(Guid.Empty, Id);
        }

        [TestMethod]
        public void ContainerXmlTerug()
        {
            var Geo = new DhGeGeometrie();
            Geo.Model3D.Add(new DhGe3DElement(new DhGePunt(), new DhGeRichting(1, 0, 0), new DhGeRichting(0, 2, 0), new DhGeRichting(0, 0, 3)));
            var Container = new DhAfbeeldContainer(new DhGeInhoud { Container = Geo });
            var Doc = new XmlDocument();
            // In the XML round trip, reading what XmlWrite produced must give a geometry equal to
            // the one written. Copy must hold its own container object rather than share the
            // original's.
            Container.XmlWrite(Doc);
            var Terug = new DhAfbeeldContainer();
            Terug.XmlRead(Doc.DocumentElement);
            Assert.IsTrue(Geo.GeometrieEquals(Terug.Container, new DhResultaten()));
            Assert.AreNotSame(Container.Container, ((DhAfbeeldContainer)Container.Copy()).Container);
        }
    }
}
