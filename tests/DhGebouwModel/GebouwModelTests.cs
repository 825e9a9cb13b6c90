/*
 * These tests check building models against a small store database that is built once per test
 * class in a temporary folder. Init, guarded by the folder's existence, starts the application and
 * logs in a user. Start then has MaakMagazijn save room, wall and plaster objects, made by Bo and
 * Nieuw, and read them back as Magazijn. mIds keeps each created object's id under its class and
 * name for the whole run, so Vul can add instances to any model by those ids. Inhoud turns a
 * model's rooms into one sorted string that the tests compare, and Opruimen deletes the whole
 * folder at the end.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DhDbData;
using DhDbData.Kluis2;
using DhDocument;
using DhGebouwModel;
using DhGeometrie;
using DhObject;
using DorviNo;
using LorsaLin;
using Microsoft.VisualStudio.TestTools.UnitTesting;
using K = DorviNo.DhDbKlasseEnum;

namespace DhTests.Gebouwmodel
{
    /// <summary>
    /// A store database with two room types, a wall and a plaster layer; building models on it (file database, project
    /// document, partition of a multi-partition database, project store, meta model) and the rules they rest on.
    /// </summary>
    [TestClass]
    public class GebouwModelTests
    {
        /// <summary>
        /// A fresh Guid per run keeps repeated or parallel runs apart; Init treats the folder's
        /// existence as "already set up".
        /// </summary>
        internal static readonly string Basis = Path.Combine(Path.GetTempPath(), "gebouwmodel_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Set once by Start; the tests open, fill and merge their models against this store.
        /// </summary>
        internal static DhModel Magazijn;
        /// <summary>
        /// Key is the class's integer value followed by the name, shared by every store built in
        /// the run, so a class/name pair is created only once per run.
        /// </summary>
        static readonly Dictionary<string, Guid> mIds = new Dictionary<string, Guid>();

        internal static void Init()
        {
            // Init is internal, so it may be called more than once; every call after the first
            // returns here without redoing the setup.
            if (Directory.Exists(Basis)) return;
            Directory.CreateDirectory(Path.Combine(Basis, "magazijn"));
            DhDbDataManager.ApplicatieInit(DhDbDataManager.DhDbApplicatieType.TestApplicatie01);
            // Logs in only when no user is present yet, so a second Init never tries a second
            // login.
            if (!DhDbUser2.ErIsUser) DhDbKluis2Manager.LoginUser("gebouwmodel");
            DhDbDataManager.ZetCallbackGeefGebruikteBestandenInRecept((pad, lijst) => { });
            global::DhObject.DhDll.Opstarten();
        }

        [ClassInitialize]
        public static void Start(TestContext c)
        {
            // Guards against a second ClassInitialize call rebuilding the store.
            if (Magazijn != null) return;
            Init();
            Magazijn = MaakMagazijn(Path.Combine(Basis, "magazijn"), m =>
            {
                // Both rooms reuse the same Verblijfsruimte, empty and Standaard parts, because
                // Nieuw returns the existing object for a known key; only the RUST part differs,
                // named after the room. For example, Slaapkamer gets a new RUST "Slaapkamer" but
                // the RUSO made for Woonkamer.
                foreach (string r in new[] { "Woonkamer", "Slaapkamer" })
                    Bo(m, K.RU, r, (K.RUSO, "Verblijfsruimte"), (K.RUST, r), (K.RUOPB, ""), (K.RUKM, "Standaard"));
                Bo(m, K.CON, "wand", (K.CONSO, "Wand"), (K.CONST, "Binnenwand"), (K.CONVO, "Vlak"), (K.CONKM, "Standaard"));
                Bo(m, K.MAT, "gips", (K.MATSO, "Afwerking"), (K.MATGRS, "Gips"), (K.MATVO, "Plaat"), (K.MATMS, ""), (K.MATKM, "Standaard"));
            });
        }

        [ClassCleanup]
        public static void Opruimen()
        {
            // Only IOException is ignored; any other exception from the delete still fails the
            // cleanup.
            try { Directory.Delete(Basis, true); } catch (IOException) { }
        }

        /// <summary>A store database in MAP filled by Vul, saved and opened as the program opens its store (incompletely).</summary>
        internal static DhModel MaakMagazijn(string map, Action<DhModel> vul)
        {
            // The database takes its name from the folder, has one main partition and is not
            // upgraded.
            Guid db = DhDbKluis2Manager.OpenNieuweSinglePartitieFileDatabaseEnPartitie(Path.GetFileName(map), map, DhDbKluis2Manager.DhDbDbPartitieType.Hoofd, DhDbKluis2Manager.eDhDbDatabaseUpgradenActie.NietUpgraden, 0);
            // The database id is passed as the partition id too, since a single-partition database
            // is opened here.
            DhDbKluis2Manager.ZetPartitieWriterGroep(db, db, DhDbDBPartitieWriterInfo.eDhDbDBPartitieWriterGroep.VulProgramma);
            var m = new DhModel { DatabaseId = db };
            // Vul adds the objects to m, which are then saved as magazijn.xml in the same folder;
            // the test stops if saving fails.
            vul(m);
            Assert.IsTrue(new DhObjectDocument { DatabaseId = db, BestandsNaam = Path.Combine(map, "magazijn.xml"), Inhoud = m }.Opslaan().Resultaat);
            // The caller gets a second model on the same database, read incompletely with its
            // group id set, and never the m that was just filled.
            var magazijn = new DhModel { DatabaseId = db, DatabaseGroepId = db };
            magazijn.LezenIncompleet(false);
            return magazijn;
        }

        static void Bo(DhModel m, K klasse, string naam, params (K klasse, string naam)[] delen)
        {
            // Bo must be given a building-object class and part classes, or the casts throw
            // InvalidCastException.
            var bo = (DhBouwObject)Nieuw(m, klasse, naam);
            foreach (var d in delen) bo.VoegDeelObjectToe((DhDeelObject)Nieuw(m, d.klasse, d.naam));
        }

        static DhDbObject Nieuw(DhModel m, K klasse, string naam)
        {
            string sleutel = (int)klasse + naam;
            // A known key returns m[id] from the model passed in, so the lookup only finds the
            // object in the model where it was first added.
            if (mIds.TryGetValue(sleutel, out Guid id)) return m[id];
            DhDbObject o = DhModel.MaakObject(klasse);
            o.NaamTaalRegel = "";
            o.Naam = naam;
            m.Objecten.Add(o);
            // Marked as new after it is in Objecten; the id is recorded under the key only once
            // the object exists.
            o.WijzigStatus = eWijzigStatus.DhNieuw;
            mIds[sleutel] = o.ObjectId;
            return o;
        }

        /// <summary>
        /// Throws KeyNotFoundException for a class/name pair that Nieuw never created.
        /// </summary>
        static Guid Id(K klasse, string naam) { return mIds[(int)klasse + naam]; }

        /// <summary>Per name a room, a wall (with a flat location unless zonderVlak) linked to it and a plaster layer in it.</summary>
        internal static void Vul(DhGebouwModel.DhGebouwModel gm, bool zonderVlak, params string[] ruimtes)
        {
            foreach (string r in ruimtes)
            {
                // The four part ids follow the same order as the parts given to Bo in Start.
                Guid ruimte = gm.VoegRuimteToe(Id(K.RU, r), Id(K.RUSO, "Verblijfsruimte"), Id(K.RUST, r), Id(K.RUOPB, ""), Id(K.RUKM, "Standaard"));
                // The room instance carries the room's name so Inhoud and the tests can find it by
                // name.
                gm.WijzigInstantieNaam(ruimte, r);
                Guid wand = gm.VoegConstructieToe(Id(K.CON, "wand"), Id(K.CONSO, "Wand"), Id(K.CONST, "Binnenwand"), Id(K.CONVO, "Vlak"), Id(K.CONKM, "Standaard"));
                gm.WijzigInstantieNaam(wand, "wand " + r);
                if (!zonderVlak)
                {
                    // A right triangle in the XZ plane, 3000 wide and 2600 high, closed before
                    // use: area 3000 × 2600 / 2 = 3,900,000.
                    var vlak = new DhGePolygoon(new DhGePunten { new DhGePunt(0, 0, 0), new DhGePunt(3000, 0, 0), new DhGePunt(3000, 0, 2600) });
                    vlak.Sluit();
                    gm.WijzigConstructieLokatie(wand, new DhGe2DElement(new DhGeOppervlak(vlak), new DhGeSchaalSet(true)));
                }
                gm.KoppelConstructie(wand, ruimte);
                // The plaster material instance is added and coupled to the room in one call, so
                // it has no name of its own.
                gm.KoppelMateriaal(gm.VoegMateriaalToe(Id(K.MAT, "gips"), Id(K.MATSO, "Afwerking"), Id(K.MATGRS, "Gips"), Id(K.MATVO, "Plaat"), Id(K.MATMS, ""), Id(K.MATKM, "Standaard")), ruimte);
            }
        }

        /// <summary>Each room as "naam:constructies:grondstoffen".</summary>
        internal static string Inhoud(DhInstantiesModel gm)
        {
            // Each room gives "name:walls:materials", with wall instance names and the MATGRS part
            // name of each material, for example "Woonkamer:wand Woonkamer:Gips". Sorting the room
            // strings makes the result independent of the order in which GeefAlleRuimtes returns
            // rooms.
            return string.Join(" ", gm.GeefAlleRuimtes().Cast<Guid>().Select(r => gm.GeefInstantieNaam(r) + ":"
                + string.Join(",", gm.GeefRuimteConstructies(r).Cast<Guid>().Select(gm.GeefInstantieNaam)) + ":"
                + string.Join(",", gm.GeefRuimteMaterialen(r).Cast<Guid>().Select(m => gm.GeefMateriaalDeelObjectNaam(m, K.MATGRS)))).OrderBy(s => s));
        }

        /// <summary>
        /// Creating a folder that already exists does nothing, so calling Map twice with one name
        /// is harmless.
        /// </summary>
        static string Map(string naam) { string map = Path.Combine(Basis, naam); Directory.CreateDirectory(map); return map; }

        [TestMethod]
        public void Model_MakenOpslaanEnHeropenen_GeeftDezelfdeRuimtes_VerwijderenBlijftBewaard()
        {
            string pad = Path.Combine(Map("model"), "Opslag.sdf");
            var gm = new DhGebouwModel.DhGebouwModel();
            // The third argument true lets Open create the model file, which does not exist yet.
            Assert.IsTrue(gm.Open(Magazijn, pad, true).Resultaat);
            Vul(gm, false, "Woonkamer", "Slaapkamer");
            gm.Opslaan();
            gm.Sluit();
            // After Sluit the model reports that nothing is open, so it can be opened again.
            Assert.IsFalse(gm.HeeftModelGeopend);

            gm = new DhGebouwModel.DhGebouwModel();
            Assert.IsTrue(gm.Open(Magazijn, pad).Resultaat);
            Assert.AreEqual("Slaapkamer:wand Slaapkamer:Gips Woonkamer:wand Woonkamer:Gips", Inhoud(gm));
            // Removes only the room instance; the wall coupled to it is not removed with it.
            gm.VerwijderInstantie(gm.GeefAlleRuimtes().Cast<Guid>().First(r => gm.GeefInstantieNaam(r) == "Woonkamer"));
            gm.Opslaan();
            gm.Sluit();

            gm = new DhGebouwModel.DhGebouwModel();
            gm.Open(Magazijn, pad);
            Assert.AreEqual("Slaapkamer:wand Slaapkamer:Gips", Inhoud(gm));
            // One room is left (see Inhoud above), so the 3 must be 2 walls plus 1 room: the
            // removed room's wall was kept.
            Assert.AreEqual(3, gm.GeefAlleConstructies().Count + gm.GeefAlleRuimtes().Count);
            gm.Sluit();
        }

        [TestMethod]
        public void Model_FouteKlassenEnOpenenZonderDatabase_WordenGemeld()
        {
            var gm = new DhGebouwModel.DhGebouwModel();
            // Before any Open or Nieuw, queries throw DhException instead of returning an empty
            // list.
            Assert.AreEqual("Er is nog geen gebouwmodel geopend", Assert.ThrowsException<DhException>(() => gm.GeefAlleRuimtes()).Message);
            // Without the create flag, an empty folder is reported through the result and nothing
            // is thrown.
            Assert.IsFalse(gm.Open(Magazijn, Path.Combine(Map("leeg"), "Opslag.sdf")).Resultaat);
            gm.Nieuw(Magazijn);
            Vul(gm, true, "Woonkamer");
            Guid ruimte = gm.GeefAlleRuimtes()[0], wand = gm.GeefAlleConstructies()[0];
            // Arguments swapped on purpose: the wall goes where a room is expected, so the message
            // ends with "is geen ruimte".
            StringAssert.EndsWith(Assert.ThrowsException<DhException>(() => gm.KoppelConstructie(ruimte, wand)).Message, "is geen ruimte");
            StringAssert.EndsWith(Assert.ThrowsException<DhException>(() => gm.VoegRuimteToe(Id(K.CON, "wand"), Id(K.RUSO, "Verblijfsruimte"), Id(K.RUST, "Woonkamer"), Id(K.RUOPB, ""), Id(K.RUKM, "Standaard"))).Message, "is geen ruimte");
            // A RUST id in the RUSO position is rejected with "is geen ruimte soort".
            StringAssert.EndsWith(Assert.ThrowsException<DhException>(() => gm.VoegRuimteToe(Id(K.RU, "Woonkamer"), Id(K.RUST, "Woonkamer"), Id(K.RUST, "Woonkamer"), Id(K.RUOPB, ""), Id(K.RUKM, "Standaard"))).Message, "is geen ruimte soort");
            // A second Open on a model that is already open throws, while the failed Open at the
            // start of the test only returned a result.
            Assert.AreEqual("Er is al een gebouwmodel geopend", Assert.ThrowsException<DhException>(() => gm.Open(Magazijn, Path.Combine(Basis, "x", "Opslag.sdf"))).Message);
        }

        [TestMethod]
        public void Project_DocumentOpslaanEnLezen_AlleenGewijzigdWordtBewaard_TijdelijkProjectVerdwijntBijSluiten()
        {
            string project = Path.Combine(Basis, "project.dhp");
            // The project's model folder is expected next to the .dhp file, as
            // "<name>/Data/Modellen".
            Directory.CreateDirectory(Path.Combine(Basis, "project", "Data", "Modellen"));
            var info = new DhGebouwModelInfo(project, Magazijn.DatabaseId);
            Assert.IsTrue(info.Nieuw(Magazijn, project).Resultaat);
            info.GebouwType = DhGebouwModelInfo.GebouwTypeEnum.Woongebouw;
            info.ProjectGegevens.ProjectNummer = "P-7";
            Vul(info.GebouwModel, false, "Woonkamer", "Slaapkamer");
            new DhGebouwModelDocument { BestandsNaam = project, Inhoud = info, MagazijnModel = Magazijn }.Opslaan();
            info.GebouwModel.Sluit();

            info = Lees(project);
            // The project name "project" comes from the file name project.dhp without its
            // extension.
            Assert.AreEqual("project Woongebouw P-7", info.Naam + " " + info.GebouwType + " " + info.ProjectGegevens.ProjectNummer);
            Assert.AreEqual("Slaapkamer:wand Slaapkamer:Gips Woonkamer:wand Woonkamer:Gips", Inhoud(info.GebouwModel));
            info.GebouwModel.VerwijderInstantie(info.GebouwModel.GeefAlleRuimtes()[0]);
            info.ModelOpslaan();
            info.GebouwModel.Sluit();
            info = Lees(project);
            // The test expects both rooms back after the removal and ModelOpslaan.
            Assert.AreEqual(2, info.GebouwModel.GeefAlleRuimtes().Count);

            info.Sluiten();
            // Sluiten removes both the project file and its model folder, after which a fresh Open
            // returns null.
            Assert.IsFalse(File.Exists(project));
            Assert.IsFalse(Directory.Exists(Path.Combine(Basis, "project", "Data", "Modellen")));
            Assert.IsNull(new DhGebouwModelInfo(project, Magazijn.DatabaseId).Open(Magazijn));
        }

        static DhGebouwModelInfo Lees(string project)
        {
            // Clears the DhDocumentBeheer cache before each read.
            DhDocumentBeheer.VerwijderCache();
            var doc = new DhGebouwModelDocument { BestandsNaam = project, MagazijnModel = Magazijn };
            doc.Lezen();
            return (DhGebouwModelInfo)doc.Inhoud;
        }

        [TestMethod]
        public void Project_ZonderModelmap_WordtNietGeopend()
        {
            string project = Path.Combine(Basis, "zonder.dhp");
            Directory.CreateDirectory(Path.Combine(Basis, "zonder", "Data", "Modellen"));
            var info = new DhGebouwModelInfo(project, Magazijn.DatabaseId);
            info.Nieuw(Magazijn, project);
            info.SchrijvenProjectInfo();
            info.GebouwModel.Sluit();
            // Only the model folder is deleted, and the project file is left in place; Open then
            // reports "is niet meer aanwezig" in its message.
            Directory.Delete(Path.Combine(Basis, "zonder"), true);
            StringAssert.Contains(new DhGebouwModelInfo(project, Magazijn.DatabaseId).Open(Magazijn).Melding, "is niet meer aanwezig");
        }

        [TestMethod]
        public void Partitie_NieuwInMultiPartitieDatabase_WordtBewaard_ZonderNaamGeweigerd()
        {
            // The flag is cleared only while MaakSqlCe makes the multi-partition database, then
            // set back for later tests.
            DhDbGlobals.VERHINDER_SSCE_MPDB = false;
            var db = DhGebouwModelDatabase.MaakSqlCe(Map("partities"), "partities");
            DhDbGlobals.VERHINDER_SSCE_MPDB = true;
            var gm = new DhGebouwModel.DhGebouwModel();
            // Guid.Empty with the create flag asks for a new partition, named through
            // NieuweDbNaam.
            Assert.IsTrue(gm.OpenDatabasePartitie(Magazijn, db, Guid.Empty, true, NieuweDbNaam: "woning").Resultaat);
            // The writer group is set on the new partition (gm.ZPid) before anything is written to
            // it.
            DhDbKluis2Manager.ZetPartitieWriterGroep(db.DbId, gm.ZPid, DhDbDBPartitieWriterInfo.eDhDbDBPartitieWriterGroep.VulProgramma);
            Vul(gm, false, "Woonkamer");
            gm.Opslaan();
            gm.Sluit();
            Assert.AreEqual("woning", DhDbKluis2Manager.GeefPartitieInfoVanMpDbCompleet(db.DbId).Single().PNaamInDb);
            // Without NieuweDbNaam the same call fails with the message shown.
            Assert.AreEqual("Bij maken van een nieuwe partitie moet de DBNaam gevuld zijn", new DhGebouwModel.DhGebouwModel().OpenDatabasePartitie(Magazijn, db, Guid.Empty, true).Melding);
            DhDbKluis2Manager.CloseDatabase(db.DbId);
        }

        [TestMethod]
        public void Projectmagazijn_WuidToevoegenZoekenEnNaHeropenenTerugvinden()
        {
            var gm = new DhGebouwModel.DhGebouwModel();
            gm.Nieuw(Magazijn);
            Vul(gm, true, "Woonkamer", "Slaapkamer");
            // Sorting by instance name puts Slaapkamer first, so wuids[0] is Slaapkamer's and
            // wuids[1] Woonkamer's.
            byte[][] wuids = gm.GeefAlleRuimtes().Cast<Guid>().OrderBy(gm.GeefInstantieNaam).Select(gm.BepaalInstantieWuid).ToArray();
            string map = Map("projectmagazijn");
            // Creates the "pm" database in the folder and closes it right away, so the project
            // store's Open finds an existing database.
            DhDbKluis2Manager.CloseDatabase(DhDbKluis2Manager.OpenNieuweSinglePartitieFileDatabaseEnPartitie("pm", map, DhDbKluis2Manager.DhDbDbPartitieType.Hoofd, DhDbKluis2Manager.eDhDbDatabaseUpgradenActie.NietUpgraden, 0));

            var pm = new DhProjectMagazijn();
            Assert.IsTrue(pm.Open(Magazijn, map, false, true).Resultaat);
            Assert.AreEqual(Guid.Empty, pm.ZoekWuid(wuids[0]));
            // VoegWuidToe returns Guid.Empty, but the next line finds Slaapkamer under the same
            // wuid.
            Assert.AreEqual(Guid.Empty, pm.VoegWuidToe(wuids[0]));
            Assert.AreEqual("Slaapkamer", pm.GeefInstantieNaam(pm.ZoekWuid(wuids[0])));
            // Woonkamer's wuid was never added, so it is not found.
            Assert.AreEqual(Guid.Empty, pm.ZoekWuid(wuids[1]));
            Assert.AreEqual("Er is al een projectmagazijn geopend", Assert.ThrowsException<DhException>(() => pm.Open(Magazijn, map, false, true)).Message);
            pm.Sluit();

            pm = new DhProjectMagazijn();
            Assert.IsTrue(pm.Open(Magazijn, map, false, true).Resultaat);
            // After reopening, the one added instance is still there.
            Assert.AreEqual(1, pm.GeefAlleTopInstanties().Count);
            Assert.AreEqual("Slaapkamer", pm.GeefInstantieNaam(pm.ZoekWuid(wuids[0])));
            pm.Sluit();
        }

        [TestMethod]
        public void Metamodel_SamenvoegenKoppeltGelijkeNamen_KopieertDeRest()
        {
            var doel = new DhGebouwModel.DhGebouwModel();
            doel.Nieuw(Magazijn);
            var md = new DhMetaModel("doel", doel);
            DhMetaModel deel = null;
            foreach (string[] ruimtes in new[] { new[] { "Woonkamer", "Slaapkamer" }, new[] { "Woonkamer" } })
            {
                var gm = new DhGebouwModel.DhGebouwModel();
                gm.Nieuw(Magazijn);
                Vul(gm, true, ruimtes);
                // In the one-room part the wall is renamed, so the merge gives Woonkamer a wall
                // whose name differs from the first part's.
                if (ruimtes.Length == 1) gm.WijzigInstantieNaam(gm.GeefAlleConstructies()[0], "wand Zolder");
                deel = new DhMetaModel("deel" + ruimtes.Length, gm);
                deel.RegistreerAlles();
                md.Merge(deel);
            }
            // Woonkamer, present in both parts, ends up with both walls: the same room name is
            // linked, and the differently named wall is copied.
            StringAssert.StartsWith(Inhoud(doel), "Slaapkamer:wand Slaapkamer:Gips Woonkamer:wand Woonkamer,wand Zolder:Gips");
            Assert.AreEqual(7, doel.GeefAlleInstanties().Count);
            // The test expects DhException for registering the last part's room again, after
            // RegistreerAlles.
            Assert.ThrowsException<DhException>(() => deel.RegistreerInstantie(deel.GebouwModel.GeefAlleRuimtes()[0], "Woonkamer", false));
        }

        [TestMethod]
        public void Relaties_TerugVanEenObjectDatGeenInstantieIs_WordenOvergeslagen()
        {
            var gm = new DhGebouwModel.DhGebouwModel();
            gm.Nieuw(Magazijn);
            Vul(gm, true, "Woonkamer");
            Guid ruimte = gm.GeefAlleRuimtes()[0], wand = gm.GeefAlleConstructies()[0];
            // a building object in the model (no instance) whose build-up also holds the wall
            var model = (DhModel)gm.GeefInstantie(wand).Ouder.Ouder;
            DhDbObject bo = DhModel.MaakObject(K.CON);
            model.Objecten.Add(bo);
            var opbouw = new DhItemOpbouw(Guid.NewGuid());
            bo.Items.Add(opbouw);
            opbouw.Relatie = new DhRelatie();
            // The new building object's build-up relation holds the wall, but the object is not an
            // instance.
            opbouw.Relatie.Add(wand);
            // Only the room comes back; the building object that refers to the wall is skipped.
            CollectionAssert.AreEqual(new[] { ruimte }, gm.GeefSubInstantieInstanties(wand, K.Onbepaald).Cast<Guid>().ToArray());
        }

        [TestMethod]
        public void Ruimtegroep_AanEenGebouwGekoppeld_WordtWeerOntkoppeld()
        {
            // A separate store with building and room-group objects; mIds is shared, so these
            // class/name keys are new.
            DhModel magazijn = MaakMagazijn(Map("gebouw"), m =>
            {
                Bo(m, K.GEB, "woning", (K.GEBTYP, ""), (K.GEBFNC, ""), (K.GEBSTR, ""), (K.GEBOPB, ""), (K.GEBKM, "Standaard"));
                Bo(m, K.RUG, "bouwwerk", (K.RUGSO, "Bouwwerk"), (K.RUGST, ""), (K.RUGOPB, ""), (K.RUGKM, "Standaard"));
            });
            var gm = new DhGebouwModel.DhGebouwModel();
            gm.Nieuw(magazijn);
            // The part ids follow the order in which Bo added them just above.
            Guid woning = gm.VoegInstantieToe(Id(K.GEB, "woning"), new DhBasisGuidLijst { Id(K.GEBTYP, ""), Id(K.GEBFNC, ""), Id(K.GEBSTR, ""), Id(K.GEBOPB, ""), Id(K.GEBKM, "Standaard") });
            Guid groep = gm.VoegRuimtegroepToe(Id(K.RUG, "bouwwerk"), Id(K.RUGSO, "Bouwwerk"), Id(K.RUGST, ""), Id(K.RUGOPB, ""), Id(K.RUGKM, "Standaard"));
            gm.KoppelRuimtegroep(groep, woning);
            Assert.AreEqual(1, gm.GeefGebouwRuimtegroepen(woning).Count);
            gm.OntkoppelRuimtegroep(groep, woning);
            Assert.AreEqual(0, gm.GeefGebouwRuimtegroepen(woning).Count);
        }

        [TestMethod]
        public void Upgradestatus_VolgtHetEnigeMarkeerbestand()
        {
            string map = Map("upgrade");
            // With no marker file the default passed in is returned.
            Assert.AreEqual(DhDbKluis2Manager.eDhDbDatabaseUpgradenActie.ZachtUpgraden, DhDbUpgradeAction.GetUpgradeStatus(map, DhDbKluis2Manager.eDhDbDatabaseUpgradenActie.ZachtUpgraden));
            File.WriteAllText(Path.Combine(map, "Geheel_Upgraden.txt"), "");
            Assert.AreEqual(DhDbKluis2Manager.eDhDbDatabaseUpgradenActie.GeheelUpgraden, DhDbUpgradeAction.GetUpgradeStatus(map));
            File.WriteAllText(Path.Combine(map, "Zacht_Upgraden.txt"), "");
            // With both marker files present the result is NietUpgraden, even though
            // GeheelUpgraden is passed as the default.
            Assert.AreEqual(DhDbKluis2Manager.eDhDbDatabaseUpgradenActie.NietUpgraden, DhDbUpgradeAction.GetUpgradeStatus(map, DhDbKluis2Manager.eDhDbDatabaseUpgradenActie.GeheelUpgraden));
        }

        /// <summary>
        /// Exposes the protected FindInList so the test can look entries up.
        /// </summary>
        class Cache : DhCacheClass<Cache> { public object Zoek(DhInstantie i) { return FindInList(i); } }

        [TestMethod]
        public void Cache_BewaartAlleenBinnenContext_TotDeBuitensteSluit()
        {
            var cache = new Cache();
            var i = new DhInstantieDefinitie();
            cache.AddToCache(i, "buiten");
            // Adding outside any DhCacheUserContext keeps nothing.
            Assert.IsNull(cache.Zoek(i));
            using (new DhCacheUserContext())
            {
                using (new DhCacheUserContext()) cache.AddToCache(i, "binnen");
                // The entry added inside the inner context is still found after that context ends,
                // because the outer one is still open.
                Assert.AreEqual("binnen", cache.Zoek(i));
            }
            // Once the outermost context is disposed the entry is gone.
            Assert.IsNull(cache.Zoek(i));
        }

        [TestMethod]
        public void Project_OpslaanOnderEenNieuwProjectpad_ZetHetModelBijHetNieuweProject()
        {
            string project = Path.Combine(Basis, "bron.dhp"), kopie = Path.Combine(Basis, "kopie.dhp");
            Directory.CreateDirectory(Path.Combine(Basis, "bron", "Data", "Modellen"));
            var info = new DhGebouwModelInfo(project, Magazijn.DatabaseId);
            Assert.IsTrue(info.Nieuw(Magazijn, project).Resultaat);
            Vul(info.GebouwModel, false, "Woonkamer");
            // as "opslaan als" in the program (DhGebouwController.GebouwModelInfoOpslaan) passes the new project file
            info.ProjectPad = kopie;
            // The new path is given both to ProjectPad and to ModelOpslaan; the kopie model folder
            // is not made beforehand, and the next line checks that the model database was written
            // there.
            info.ModelOpslaan(kopie);
            info.GebouwModel.Sluit();
            Assert.IsTrue(File.Exists(Path.Combine(Basis, "kopie", "Data", "Modellen", DhConfiguratie.ModelDatabaseNaam)));
            info = Lees(kopie);
            Assert.AreEqual("Woonkamer:wand Woonkamer:Gips", Inhoud(info.GebouwModel));
            info.GebouwModel.Sluit();
        }
    }
}
