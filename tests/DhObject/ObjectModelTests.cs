/*
 * Tests the object model against a temporary folder that all the tests share. Maak builds a model
 * of building objects, each with a Soort part carrying the string property Kleur and a Kenmerk
 * part. Inhoud flattens a model into one sorted "naam=kleur" string for comparison. Some tests
 * save models to a fresh file database and read them back, fully, incompletely or from a source
 * model. Others export to and import from XML and binary files, compute a property from a formula,
 * and round-trip instances through WUID files and bytes. Start must run first: it initialises the
 * data manager, logs in if needed and starts the DhObject library.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DhDbData;
using DhDbData.Kluis2;
using DhDocument;
using DhObject;
using DorviNo;
using LorsaLin;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace DhTests.Objectmodel
{
    /// <summary>
    /// The object model: building objects (Bouwdeel) with a Soort part that holds the property Kleur and a Kenmerk part,
    /// saved to and read from a new object database, exported to XML and binary files, computed properties, instances
    /// written to and read from WUIDs and converted back into building objects.
    /// </summary>
    [TestClass]
    public class ObjectModelTests
    {
        /// <summary>
        /// Gives each test run its own folder under the system temp path. The "N" format makes the
        /// GUID 32 hex digits with no hyphens.
        /// </summary>
        static readonly string Basis = Path.Combine(Path.GetTempPath(), "dhobject_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The writer group assigned to each new database in NieuweDatabase.
        /// </summary>
        static readonly DhDbDBPartitieWriterInfo.eDhDbDBPartitieWriterGroep VUL = DhDbDBPartitieWriterInfo.eDhDbDBPartitieWriterGroep.VulProgramma;

        [ClassInitialize]
        public static void Start(TestContext c)
        {
            // Runs once before any test. The data manager is initialised first, then a login
            // happens only if no user exists yet. The recipe-file callback is replaced by one that
            // does nothing.
            Directory.CreateDirectory(Basis);
            DhDbDataManager.ApplicatieInit(DhDbDataManager.DhDbApplicatieType.TestApplicatie01);
            if (!DhDbUser2.ErIsUser) DhDbKluis2Manager.LoginUser("dhobject");
            DhDbDataManager.ZetCallbackGeefGebruikteBestandenInRecept((pad, lijst) => { });
            global::DhObject.DhDll.Opstarten();
        }

        [ClassCleanup]
        public static void Opruimen()
        {
            // Deletes the folder recursively. An IOException, such as a file still in use, is
            // swallowed so that cleanup cannot fail the run. Any other exception still propagates.
            try { Directory.Delete(Basis, true); } catch (IOException) { }
        }

        static DhItemEigenschap ContainerItem(DhModel m, DhDbKlasseEnum k, string naam, eItemWaardeType type)
        {
            // Creates a property definition with a fresh id in the model's item container for
            // class k and marks it new. Objects of that class then get their own values through
            // Zet.
            var item = new DhItemEigenschap(Guid.NewGuid()) { Naam = naam, WaardeType = type };
            m.GeefItemContainer(k).Items.Add(item);
            item.WijzigStatus = eWijzigStatus.DhNieuw;
            return item;
        }

        static DhDbObject Nieuw(DhModel m, DhDbKlasseEnum k, string naam)
        {
            // The language rule is emptied before the name is set. The object is then added to the
            // model and marked new.
            DhDbObject o = DhModel.MaakObject(k);
            o.NaamTaalRegel = "";
            o.Naam = naam;
            m.Objecten.Add(o);
            o.WijzigStatus = eWijzigStatus.DhNieuw;
            return o;
        }

        static DhItem Zet(DhDbObject o, DhItem bron, object waarde)
        {
            // Derives the object's own item from the definition bron and adds it to o before
            // setting the value. For example, the Kleur definition plus "rood" gives a Soort part
            // whose colour is rood.
            DhItem i = bron.MaakAfhankelijkItem(bron);
            o.Items.Add(i);
            i.WijzigStatus = eWijzigStatus.DhNieuw;
            i.Waarde = waarde;
            return i;
        }

        /// <summary>Per pair a building object with a Soort part of that colour and a Kenmerk part.</summary>
        static DhModel Maak(params string[] paren)
        {
            // The single Kleur definition is shared by every Soort part created below.
            var m = new DhModel();
            DhItemEigenschap kleur = ContainerItem(m, DhDbKlasseEnum.BDSO, "Kleur", eItemWaardeType.DhString);
            // Each argument is split on '='. For example, "muur=rood" gives a building object
            // "muur", a Soort part "soort muur" with Kleur rood, and a Kenmerk part "kenmerk
            // muur". An argument without '=' has no d[1] and throws.
            foreach (string[] d in paren.Select(p => p.Split('=')))
            {
                var bo = (DhBouwObject)Nieuw(m, DhDbKlasseEnum.BD, d[0]);
                DhDbObject soort = Nieuw(m, DhDbKlasseEnum.BDSO, "soort " + d[0]);
                Zet(soort, kleur, d[1]);
                bo.VoegDeelObjectToe((DhDeelObject)soort);
                bo.VoegDeelObjectToe((DhDeelObject)Nieuw(m, DhDbKlasseEnum.BDKM, "kenmerk " + d[0]));
            }
            return m;
        }

        /// <summary>
        /// Single() throws when no building object, or more than one, has that name.
        /// </summary>
        static Guid Id(DhModel m, string naam) { return m.GeefObjecten(naam, DhDbKlasseEnum.BD).Cast<Guid>().Single(); }

        /// <summary>Each loaded building object as "naam=kleur", the colour derived from its Soort part.</summary>
        static string Inhoud(DhModel m)
        {
            // Looks up the colour by the definition's id in the Soort container. That id is then
            // read from the building object itself, not from its part. A building object without
            // that item shows as "naam=". The strings are sorted and joined with spaces, for
            // example "dak=grijs muur=rood".
            Guid kleur = m.GeefItemContainer(DhDbKlasseEnum.BDSO).Items["Kleur"].ObjectId;
            return string.Join(" ", m.GeefObjecten(DhDbKlasseEnum.BD).Cast<Guid>().Select(g => m[g])
                .Select(o => o.NaamZonderTaalRegel + "=" + o.Items[kleur]?.Waarde).OrderBy(s => s));
        }

        static Guid NieuweDatabase(string naam)
        {
            // Each database gets its own subfolder of Basis. The returned id is passed as both the
            // database and the partition when the writer group is set.
            string map = Path.Combine(Basis, naam);
            Directory.CreateDirectory(map);
            Guid db = DhDbKluis2Manager.OpenNieuweSinglePartitieFileDatabaseEnPartitie(naam, map, DhDbKluis2Manager.DhDbDbPartitieType.Hoofd, DhDbKluis2Manager.eDhDbDatabaseUpgradenActie.NietUpgraden, 0);
            DhDbKluis2Manager.ZetPartitieWriterGroep(db, db, VUL);
            return db;
        }

        static DhModel Opgeslagen(Guid db, DhModel m)
        {
            // Saves m to database db, empties the document cache, then reads it back through a
            // second document. It returns that document's model, not m. A failed save fails the
            // test with the save's message.
            m.DatabaseId = db;
            DhResultaat r = new DhObjectDocument { DatabaseId = db, BestandsNaam = Path.Combine(Basis, db + ".xml"), Inhoud = m }.Opslaan();
            Assert.IsTrue(r.Resultaat, r.Melding);
            DhDocumentBeheer.VerwijderCache();
            var doc = new DhObjectDocument { DatabaseId = db, BestandsNaam = Path.Combine(Basis, db + ".xml") };
            Assert.IsTrue(doc.Lezen().Resultaat);
            return (DhModel)doc.Inhoud;
        }

        [TestMethod]
        public void Database_OpslaanEnLezen_GeeftDezelfdeObjecten_VerwijderenVolgtDeTerugverwijzingen()
        {
            Guid db = NieuweDatabase("opslaan");
            DhModel m = Opgeslagen(db, Maak("muur=rood", "dak=grijs"));
            Assert.AreEqual("dak=grijs muur=rood", Inhoud(m));

            var muur = (DhBouwObject)m[Id(m, "muur")];
            Guid soort = muur.GeefDeelObjecten(DhDbKlasseEnum.BDSO)[0].ObjectId;
            // Removing the Soort part directly is expected to throw while the wall still holds it.
            // Removing the wall itself is allowed.
            Assert.ThrowsException<DhException>(() => m.VerwijderObject(soort));
            m.VerwijderObject(muur.ObjectId);
            DhDocumentBeheer.VerwijderCache();
            // After saving again, only the roof remains in the database.
            Assert.AreEqual("dak=grijs", Inhoud(Opgeslagen(db, m)));
            DhDbKluis2Manager.CloseDatabase(db);
        }

        [TestMethod]
        public void Database_LezenZonderDatabaseId_WordtGeweigerd()
        {
            // Reading is refused when the document has no database id; it reports failure instead
            // of throwing.
            Assert.IsFalse(new DhObjectDocument { BestandsNaam = Path.Combine(Basis, "geen.xml") }.Lezen().Resultaat);
        }

        [TestMethod]
        public void Database_IncompleetEnUitBron_LezenDeItemContainersEnDeRestOpVerzoek()
        {
            Guid db = NieuweDatabase("incompleet");
            DhModel m = Opgeslagen(db, Maak("raam=blauw"));
            Guid raam = Id(m, "raam");

            var incompleet = new DhModel { DatabaseId = db, DatabaseGroepId = db };
            // Only item containers and model-info objects are loaded. The asserts after it show
            // that the wall's name and colour are still reached through the indexer.
            incompleet.LezenIncompleet(false);
            Assert.IsTrue(incompleet.Objecten.Cast<DhDbObject>().All(o => o.IsItemContainer || o is DhModelInfo));
            Assert.AreEqual("raam", incompleet[raam].NaamZonderTaalRegel);
            Assert.AreEqual("raam=blauw", Inhoud(incompleet));

            var bron = new DhModel { BronModel = m };
            bron.LezenUitBron(db);
            // A model read from a source model hands back the very same object instances, not
            // copies.
            Assert.AreSame(m[raam], bron[raam]);
            DhDbKluis2Manager.CloseDatabase(db);
        }

        [TestMethod]
        public void Bestand_XmlEnBinair_ExporterenEnImporteren()
        {
            DhModel m = Maak("muur=rood", "dak=grijs");
            // Both file extensions are exported and imported. The cache is emptied before each
            // import, and again after it so the next pass starts clean.
            foreach (string naam in new[] { "model.xml", "model.bin" })
            {
                string pad = Path.Combine(Basis, naam);
                new DhObjectDocument { BestandsNaam = pad, Inhoud = m }.Exporteren();
                DhDocumentBeheer.VerwijderCache();
                var doc = new DhObjectDocument { BestandsNaam = pad };
                Assert.IsTrue(doc.Importeren().Resultaat, naam);
                Assert.AreEqual("dak=grijs muur=rood", Inhoud((DhModel)doc.Inhoud), naam);
                DhDocumentBeheer.VerwijderCache();
            }
            // Importing a file that does not exist reports failure instead of throwing.
            Assert.IsFalse(new DhObjectDocument { BestandsNaam = Path.Combine(Basis, "geen.bin") }.Importeren().Resultaat);
        }

        [TestMethod]
        public void Bestand_XmlEnBinair_OpbouwplaatsErftZijnVolgnummer()
        {
            DhModel m = Maak("muur=rood");
            // a build-up place of the class with a sequence number, which the wall's own place inherits
            var plaats = new DhItemOpbouw(Guid.NewGuid()) { Naam = "Plaats", VolgNummer = 7 };
            m.GeefItemContainer(DhDbKlasseEnum.BD).Items.Add(plaats);
            plaats.WijzigStatus = eWijzigStatus.DhNieuw;
            DhItem eigen = plaats.MaakAfhankelijkItem(plaats);
            m[Id(m, "muur")].Items.Add(eigen);
            eigen.WijzigStatus = eWijzigStatus.DhNieuw;
            foreach (string naam in new[] { "opbouw.xml", "opbouw.bin" })
            {
                string pad = Path.Combine(Basis, naam);
                new DhObjectDocument { BestandsNaam = pad, Inhoud = m }.Exporteren();
                DhDocumentBeheer.VerwijderCache();
                var doc = new DhObjectDocument { BestandsNaam = pad };
                Assert.IsTrue(doc.Importeren().Resultaat, naam);
                var muur = (DhBouwObject)((DhModel)doc.Inhoud)[Id((DhModel)doc.Inhoud, "muur")];
                // the sources are found again after reading, as the building model does
                muur.BepaalBronnen();
                Assert.AreEqual(7, ((DhItemOpbouw)muur.Items[plaats.ObjectId]).VolgNummer, naam);
                DhDocumentBeheer.VerwijderCache();
            }
        }

        [TestMethod]
        public void DOTReferentie_NaamVanHetDeelobjecttype_OnbekendGeeftGeenWaarde()
        {
            var m = new DhModel();
            // The Kenmerk part type has its own item GUID. Its readable name begins with a space.
            // A GUID that no type owns yields the null-string value.
            Guid kenmerk = AldeRenDictionary.ObjectType(DhDbKlasseEnum.BDKM).DeelobjectItemGuid;
            Assert.AreEqual(" Kenmerk (Bouwdeel)", new DhDOTReferentie(kenmerk).GeefObjectNaam(m));
            Assert.AreEqual(DhWaarde.NullString, new DhDOTReferentie(Guid.NewGuid()).GeefObjectNaam(m));
        }

        [TestMethod]
        public void Database_IncompleetGelezenObject_SchrijftZijnSynoniemenregelMee()
        {
            Guid db = NieuweDatabase("regel");
            DhModel m = Maak("deur=groen");
            Guid deur = Id(m, "deur");
            m[deur].SynoniemenTaalRegel = "voordeur";
            DhDbObject gelezen = Opgeslagen(db, m)[deur];
            // The object read back is not complete.
            Assert.IsFalse(gelezen.IsCompleet);
            var stroom = new MemoryStream();
            gelezen.Write(new BinaryWriter(stroom));
            // The writer leaves the stream at its end, so it is rewound before the same bytes are
            // read into a fresh building object.
            stroom.Position = 0;
            DhDbObject terug = DhModel.MaakObject(DhDbKlasseEnum.BD);
            terug.Read(new BinaryReader(stroom));
            Assert.AreEqual("voordeur", terug.SynoniemenTaalRegel);
            DhDbKluis2Manager.CloseDatabase(db);
        }

        [TestMethod]
        public void Klassen_ElkeKlasseVanDeDictionaryKrijgtEenEigenItemContainer()
        {
            var m = new DhModel();
            // Takes every class value from 1 up to MOD - 1, assuming the enum values are
            // contiguous. Each must get a container with its own id, in the same order as the
            // classes.
            var klassen = Enumerable.Range(1, (int)DhDbKlasseEnum.MOD - 1).Select(i => (DhDbKlasseEnum)i).ToList();
            var containers = klassen.Select(k => m.GeefItemContainer(k)).ToList();
            Assert.AreEqual(klassen.Count, containers.Select(c => c.ObjectId).Distinct().Count());
            CollectionAssert.AreEqual(klassen, containers.Select(c => c.Klasse).ToList());
        }

        static DhItem Berekend(string formule, out DhMethodeEval methode)
        {
            // Builds a wall with Lengte 2.5 and Breedte 4.0 and an Oppervlak property computed by
            // an eval method. The method's variables are merged from the BD container, so the
            // formula can name the other properties. The computed item starts as null and gets its
            // value and status when the statuses are determined. The method is returned through
            // out so that a test can run it again.
            var m = new DhModel();
            DhDbObject bo = Nieuw(m, DhDbKlasseEnum.BD, "wand");
            Zet(bo, ContainerItem(m, DhDbKlasseEnum.BD, "Lengte", eItemWaardeType.DhDouble), 2.5);
            Zet(bo, ContainerItem(m, DhDbKlasseEnum.BD, "Breedte", eItemWaardeType.DhDouble), 4.0);
            DhItemEigenschap uit = ContainerItem(m, DhDbKlasseEnum.BD, "Oppervlak", eItemWaardeType.DhDouble);
            methode = new DhMethodeEval { Expressie = formule };
            uit.Methode = methode;
            methode.MergeVariabelen(null, m.GeefItemContainer(DhDbKlasseEnum.BD), true);
            DhItem u = Zet(bo, uit, null);
            bo.BepaalItemWaardeStatussen(false);
            return u;
        }

        [TestMethod]
        public void Methode_EvalBerekentUitAndereEigenschappen_FoutMaaktOnberekenbaar()
        {
            // 2.5 * 4.0 + 1 = 11.0.
            DhItem u = Berekend("Lengte * Breedte + 1", out _);
            Assert.AreEqual(11.0, u.Waarde);
            Assert.AreEqual(eItemWaardeStatus.DhBerekend, u.WaardeStatus);

            // The missing closing parenthesis leaves the item without a value and marked as not
            // computable. Running the method's test then reports failure.
            u = Berekend("Lengte * (Breedte", out DhMethodeEval methode);
            Assert.IsNull(u.Waarde);
            Assert.AreEqual(eItemWaardeStatus.DhOnberekenbaar, u.WaardeStatus);
            object w = null;
            Assert.IsFalse(methode.VoerTestUit(u.DbObject, eRefWaardeIndicatie.WaardeIndicatie, ref w).Resultaat);
        }

        [TestMethod]
        public void Status_ZonderMethodeVast_MetMethodeTeBerekenen_VerwijderdItemHoudtZijnStatus()
        {
            DhItem u = Berekend("Lengte + 1", out _);
            DhItem lengte = u.DbObject.Items["Lengte"];
            // Lengte has no method, so it does not need computing.
            Assert.IsFalse(DhWaarde.MoetBerekend(lengte.WaardeStatus));
            u.WaardeStatus = eItemWaardeStatus.DhVast;
            // An item with a method that is forced back to fixed is marked for recomputation
            // again.
            u.BepaalWaardeStatus();
            Assert.AreEqual(eItemWaardeStatus.DhHerbereken, u.WaardeStatus);
            u.WaardeStatus = eItemWaardeStatus.DhVast;
            // An item marked deleted keeps whatever status it has.
            u.ForceerWijzigStatus(eWijzigStatus.DhVerwijderd);
            u.BepaalWaardeStatus();
            Assert.AreEqual(eItemWaardeStatus.DhVast, u.WaardeStatus);
        }

        [TestMethod]
        public void Wuid_AfwijkendeEigenschapHeenEnTerug_EnOmzettenNaarBouwobject()
        {
            DhModel m = Maak("muur=wit");
            var bo = (DhBouwObject)m[Id(m, "muur")];
            var delen = new DhBasisGuidLijst();
            foreach (DhDbObject d in bo.GeefDeelObjecten()) delen.Add(d.ObjectId);
            var inst = new DhInstantieDefinitie(m, bo.ObjectId, delen);
            // Kleur holds a string, so the integer 1 is rejected and "rood" is accepted.
            Assert.IsFalse(inst.ZetEigenschap("Kleur", 1));
            Assert.IsTrue(inst.ZetEigenschap("Kleur", "rood"));
            // Both extensions must round-trip the changed colour. Each read must also point back
            // to the original wall.
            foreach (string ext in new[] { ".binwuid", ".xmlwuid" })
            {
                string pad = Path.Combine(Basis, "muur" + ext);
                inst.WriteWuid(pad);
                var terug = new DhInstantieDefinitie();
                terug.ReadWuid(pad, m);
                bool gelukt = false;
                Assert.AreEqual("rood", terug.GeefEigenschap("Kleur", ref gelukt), ext);
                Assert.AreEqual(bo.ObjectId, terug.BronVerwijzing);
            }
            var conv = new DhInstantieNaarBouwObject(m);
            // Converting the instance gives a new building object whose Kleur item, found by the
            // definition's id, holds the changed colour.
            conv.Converteer(inst);
            var nieuw = (DhBouwObject)conv.NieuweBouwObjecten[0];
            Assert.AreEqual("rood", nieuw.Items[m.GeefItemContainer(DhDbKlasseEnum.BDSO).Items["Kleur"].ObjectId].Waarde);
            // Unlike Importeren, reading a missing WUID file throws.
            Assert.ThrowsException<DhException>(() => new DhInstantieDefinitie().ReadWuid(Path.Combine(Basis, "geen.binwuid"), m));
        }

        [TestMethod]
        public void Wuid_HoofdobjectEnDeelobjectenUitDeBytesVanWriteWuid()
        {
            DhModel m = Maak("muur=wit");
            var bo = (DhBouwObject)m[Id(m, "muur")];
            var delen = new DhBasisGuidLijst();
            foreach (DhDbObject d in bo.GeefDeelObjecten()) delen.Add(d.ObjectId);
            var gelezen = new DhBasisGuidLijst();
            // The bytes written without a path are read back. The main object's id is returned,
            // and the part ids are added to gelezen in any order.
            Assert.AreEqual(bo.ObjectId, DhInstantie.ReadWuidHoofdObjecten(new DhInstantieDefinitie(m, bo.ObjectId, delen).WriteWuid(), m, gelezen));
            CollectionAssert.AreEquivalent(delen.Cast<Guid>().ToList(), gelezen.Cast<Guid>().ToList());
        }

        [TestMethod]
        public void Bouwobject_AlleenDeVierBouwobjectTypen()
        {
            var bo = (DhBouwObject)DhModel.MaakObject(DhDbKlasseEnum.BD);
            // These four types are accepted; a part-object type throws.
            foreach (var t in new[] { DhDbAlgObjectType.FilterBouwobject, DhDbAlgObjectType.SjabloonBouwobject, DhDbAlgObjectType.KnijpFilterBouwobject, DhDbAlgObjectType.Bouwobject })
                bo.ObjectType = t;
            Assert.ThrowsException<DhException>(() => bo.ObjectType = DhDbAlgObjectType.Deelobject);
            // The factory picks the class by class code: BDKM, BDOPB and BDMS each give their own
            // type.
            Assert.IsInstanceOfType(DhModel.MaakObject(DhDbKlasseEnum.BDKM), typeof(DhKenmerk));
            Assert.IsInstanceOfType(DhModel.MaakObject(DhDbKlasseEnum.BDOPB), typeof(DhOpbouwObject));
            Assert.IsInstanceOfType(DhModel.MaakObject(DhDbKlasseEnum.BDMS), typeof(DhGroepsKenmerk));
        }

        [TestMethod]
        public void Bouwobject_LegeDeelgroep_InstantiesUitDeOverigeGroepen()
        {
            DhModel m = Maak("vloer=bruin");
            var bo = (DhBouwObject)m[Id(m, "vloer")];
            // Empties the Kenmerk part group, while the Soort group still holds one part.
            bo.VerwijderDeelObject((DhDeelObject)bo.GeefDeelObjecten(DhDbKlasseEnum.BDKM)[0]);
            var lijst = new DhDbObjectenLijst();
            // Exactly one instance is expected, and it refers back to the floor.
            bo.GenereerInstanties(lijst, new DhModel { BronModel = m }, false);
            Assert.AreEqual(1, lijst.Count);
            Assert.AreEqual(bo.ObjectId, ((DhInstantie)lijst[0]).BronVerwijzing);
        }
    }
}
