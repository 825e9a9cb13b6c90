/*
 * Drives DhDbKluis2Manager and the record classes on SQL Server Compact files named Opslag.sdf.
 * Nieuw prepares the application and user, creates a database under Pad, sets the writer group
 * VUL, opens a mutation series, and adds model info and item containers. Delen and Bo fill that
 * database; Sluit closes the series and then the database; Open reopens it, and Sql queries the
 * file directly. Kleur, Onderdelen, Model and Ics are static, so every database made by Nieuw in a
 * run gives these records the same ids. Some cases flip static DhDbGlobals flags and reset them in
 * finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlServerCe;
using System.IO;
using System.Linq;
using DhDbData;
using DhDbData.Kluis2;
using DorviNo;
using LorsaLin;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace DhTests.DhDbData
{
    /// <summary>
    /// File databases made from the definition script: create and open, write and read back, merge, partition dump,
    /// health checks. Each database is a building object library of class BD with model info, item containers, the
    /// property item "kleur" and the build-up item "onderdelen".
    /// </summary>
    [TestClass]
    public class DatabaseTests
    {
        /// <summary>
        /// Writer group used for every mutation series here; it must first be set on the partition,
        /// or opening the series fails.
        /// </summary>
        static readonly DhDbDBPartitieWriterInfo.eDhDbDBPartitieWriterGroep VUL = DhDbDBPartitieWriterInfo.eDhDbDBPartitieWriterGroep.VulProgramma;
        static readonly Guid Kleur = Guid.NewGuid(), Onderdelen = Guid.NewGuid(), Model = Guid.NewGuid();
        /// <summary>
        /// Filled in Nieuw: the first database creates one container id per class, and later
        /// databases reuse it.
        /// </summary>
        static readonly Dictionary<DhDbKlasseEnum, Guid> Ics = new Dictionary<DhDbKlasseEnum, Guid>();
        /// <summary>
        /// Per-run root for all database folders; Opruimen deletes it after the last case.
        /// </summary>
        static readonly string Basis = Path.Combine(Path.GetTempPath(), "dhdbdata_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// The five part classes each building object gets one relation to; BDSO is the class Bo
        /// fills from its soort argument, so one Bo writes five DeelobjectRelatie records.
        /// </summary>
        static readonly DhDbKlasseEnum[] Dots = { DhDbKlasseEnum.BDSO, DhDbKlasseEnum.BDOPB, DhDbKlasseEnum.BDPA, DhDbKlasseEnum.BDMS, DhDbKlasseEnum.BDKM };

        /// <summary>The merge tool wants each database two levels below its own folder "Data".</summary>
        static string Pad(string naam) { return Path.Combine(Basis, naam, "Data", "db", "p"); }

        /// <summary>
        /// Joins the message chain with " | " and ends on an empty string, so an outer "A" over an
        /// inner "B" gives "A | B | "; Contains checks can therefore match text from an inner
        /// exception.
        /// </summary>
        static string Fout(Exception e) { return e == null ? "" : e.Message + " | " + Fout(e.InnerException); }

        static Guid KlasseId(DhDbKlasseEnum k) { return AldeRenDictionary.ObjectType(k).KlasseId; }

        /// <summary>
        /// An empty id means a fresh one, so callers can either fix the id, as for Model and the
        /// Ics containers, or take a new one. The other constructor arguments are the same for
        /// every object made here.
        /// </summary>
        static Guid Ao(Guid zp, DhDbKlasseEnum klasse, string naam, DhDbAlgObjectType type, Guid id = default(Guid))
        {
            if (id == Guid.Empty) id = Guid.NewGuid();
            DhDbAlgObject.VoegToe(new DhDbAlgObject(id, KlasseId(klasse), naam, null, type, 10, true, true, true, null, Guid.Empty, Guid.Empty, Guid.Empty), zp);
            return id;
        }

        /// <summary>
        /// A property of item Kleur on object ao; the item container's own property passes null as
        /// its waarde.
        /// </summary>
        static DhDbEigenschap Eig(Guid ao, string waarde, bool zoekbaar = true)
        {
            return new DhDbEigenschap(ao, Kleur, waarde, (byte[])null, DhDbEigWaardeStatus.DhOnbepaald, zoekbaar, false, false, false, null, null, null, null);
        }

        /// <summary>A new single-partition database with the library objects, open in a mutation series.</summary>
        static Guid Nieuw(string naam)
        {
            // ApplicatieInit runs for each database, but login only happens while no user exists,
            // so a run logs in once.
            DhDbDataManager.ApplicatieInit(DhDbDataManager.DhDbApplicatieType.TestApplicatie01);
            if (!DhDbUser2.ErIsUser) DhDbKluis2Manager.LoginUser("dhdbdata");
            string map = Pad(naam);
            Directory.CreateDirectory(map);
            Guid zp = DhDbKluis2Manager.OpenNieuweSinglePartitieFileDatabaseEnPartitie(naam, map, DhDbKluis2Manager.DhDbDbPartitieType.Hoofd, DhDbKluis2Manager.eDhDbDatabaseUpgradenActie.NietUpgraden, 0);
            // The writer group is set before the series opens;
            // NieuweDatabase_SchrijvenPasNaZettenVanDePartitieWriter shows that opening the series
            // without it throws.
            DhDbKluis2Manager.ZetPartitieWriterGroep(zp, zp, VUL);
            DhDbKluis2Manager.OpenPartitieMutatieReeks(zp, VUL, Guid.Empty);
            // Model info needs no item container. The containers for BD and the Dots classes are
            // added next, before Delen or Bo add objects of those classes.
            Ao(zp, DhDbKlasseEnum.MOD, "model", DhDbAlgObjectType.ModelInfo, Model);
            foreach (var k in new[] { DhDbKlasseEnum.BD }.Concat(Dots))
            {
                if (!Ics.ContainsKey(k)) Ics[k] = Guid.NewGuid();
                // BD gets a building-object container; each part class gets a part-object
                // container.
                Ao(zp, k, "IC " + k, k == DhDbKlasseEnum.BD ? DhDbAlgObjectType.ItemContainerBouwobject : DhDbAlgObjectType.ItemContainerDeelobject, Ics[k]);
            }
            // HealthCheck_ZoekbaarheidTovItemContainer later rewrites this item with the first of
            // its two true flags set to false.
            DhDbItem.VoegToe(new DhDbItem(Kleur, DhDbItemType.Eigenschap, "kleur", null, eItemWaardeType.DhString, true, true, KlasseId(DhDbKlasseEnum.BD), null, null, null), zp);
            DhDbEigenschap.VoegToe(Eig(Ics[DhDbKlasseEnum.BD], null), zp);
            DhDbItem.VoegToe(new DhDbItem(Onderdelen, DhDbItemType.Opbouw, "onderdelen", null, eItemWaardeType.DhOpbouw, false, false, KlasseId(DhDbKlasseEnum.BD), null, null, null), zp);
            // The container carries the Onderdelen build-up item. Every object here that later
            // gets build-up relations first gets this same item relation.
            DhDbOpbouwItemRelatie.VoegToe(new DhDbOpbouwItemRelatie(Ics[DhDbKlasseEnum.BD], Onderdelen, 1, false, false, true, false), zp);
            return zp;
        }

        /// <summary>A complete building object: colour and one part object per part type, "soort" being the Soort part.</summary>
        static Guid Bo(Guid zp, string naam, Guid soort, Dictionary<DhDbKlasseEnum, Guid> delen)
        {
            // The colour is "rood " plus the name, e.g. "rood deur"; the read-back, merge and dump
            // checks look for that string.
            Guid bo = Ao(zp, DhDbKlasseEnum.BD, naam, DhDbAlgObjectType.Bouwobject);
            DhDbEigenschap.VoegToe(Eig(bo, "rood " + naam), zp);
            foreach (var k in Dots)
                DhDbDeelobjectRelatie.VoegToe(new DhDbDeelobjectRelatie(bo, AldeRenDictionary.ObjectType(k).DeelobjectItemGuid, k == DhDbKlasseEnum.BDSO ? soort : delen[k]), zp);
            return bo;
        }

        static Dictionary<DhDbKlasseEnum, Guid> Delen(Guid zp)
        {
            // One new part object per Dots class, named after the class; the resulting map is what
            // Bo reads its parts from.
            return Dots.ToDictionary(k => k, k => Ao(zp, k, k.ToString(), DhDbAlgObjectType.Deelobject));
        }

        static void Sluit(Guid zp)
        {
            // The series is closed before the database; where no series was opened, CloseDatabase
            // alone is used.
            DhDbKluis2Manager.ClosePartitieMutatieReeks(zp, VUL, Guid.Empty);
            DhDbKluis2Manager.CloseDatabase(zp);
        }

        static Guid Open(string naam, bool alleenLezen)
        {
            // Reopens the database created under Pad(naam); only the read-only choice varies, and
            // both out flags are discarded.
            return DhDbKluis2Manager.OpenBestaandeSinglePartitieDatabaseEnPartitie(naam, Pad(naam), false, true, alleenLezen, false,
                DhDbKluis2Manager.DhDbDbPartitieType.Hoofd, false, DhDbKluis2Manager.eDhDbDatabaseUpgradenActie.NietUpgraden, 0, out bool _, out bool _);
        }

        static List<string> Namen(Guid zp)
        {
            // Names of the BD building objects in the partition, sorted so the comparison does not
            // depend on read order.
            return DhDbAlgObject.LeesLijst(KlasseId(DhDbKlasseEnum.BD), DhDbAlgObjectType.Bouwobject, false, false, zp).Select(i => i.Record.Naam).OrderBy(n => n).ToList();
        }

        [ClassCleanup]
        public static void Opruimen()
        {
            // An IOException while deleting is ignored.
            try { Directory.Delete(Basis, true); } catch (IOException) { }
        }

        [TestMethod]
        public void NieuweDatabase_SchrijvenPasNaZettenVanDePartitieWriter()
        {
            DhDbDataManager.ApplicatieInit(DhDbDataManager.DhDbApplicatieType.TestApplicatie01);
            if (!DhDbUser2.ErIsUser) DhDbKluis2Manager.LoginUser("dhdbdata");
            string map = Path.Combine(Basis, "leeg");
            Directory.CreateDirectory(map);
            Guid zp = DhDbKluis2Manager.OpenNieuweSinglePartitieFileDatabaseEnPartitie("leeg", map, DhDbKluis2Manager.DhDbDbPartitieType.Hoofd, DhDbKluis2Manager.eDhDbDatabaseUpgradenActie.NietUpgraden, 0);
            try
            {
                Assert.IsTrue(File.Exists(Path.Combine(map, "Opslag.sdf")));
                Assert.AreEqual(DhDbDBPartitieWriterInfo.eDhDbDBPartitieWriterGroep._NietVanToepassing, DhDbKluis2Manager.GeefPartitieWriterInfoVanSpDb(zp).PartitieWriterGroep);
                // Right after creation the partition has no writer group (_NietVanToepassing), so
                // opening a series with VUL fails with "geen match met PartitieWriter"; after
                // ZetPartitieWriterGroep, the same call works.
                var fout = Assert.ThrowsException<DhDbException>(() => DhDbKluis2Manager.OpenPartitieMutatieReeks(zp, VUL, Guid.Empty));
                StringAssert.Contains(Fout(fout), "geen match met PartitieWriter");
                DhDbKluis2Manager.ZetPartitieWriterGroep(zp, zp, VUL);
                Assert.AreEqual(VUL, DhDbKluis2Manager.GeefPartitieWriterInfoVanSpDb(zp).PartitieWriterGroep);
                DhDbKluis2Manager.OpenPartitieMutatieReeks(zp, VUL, Guid.Empty);
                DhDbKluis2Manager.ClosePartitieMutatieReeks(zp, VUL, Guid.Empty);
            }
            finally { DhDbKluis2Manager.CloseDatabase(zp); }
        }

        [TestMethod]
        public void MultipartitieDatabase_KrijgtKlassenEnPartities()
        {
            DhDbDataManager.ApplicatieInit(DhDbDataManager.DhDbApplicatieType.TestApplicatie01);
            if (!DhDbUser2.ErIsUser) DhDbKluis2Manager.LoginUser("dhdbdata");
            string map = Path.Combine(Basis, "mp");
            Directory.CreateDirectory(map);
            // The spec is wrapped in a Func so it can be built twice: once while multipartition
            // SSCE databases are refused, which throws, and again after the static flag is
            // lowered.
            Func<DhDbKluis2Manager.DhDbDatabaseSpec> spec = () => new DhDbKluis2Manager.DhDbSingleFileDatabaseSpec(map, DhDbKluis2Manager.DATABASE_SOORT_SPEC_SSCE_RW, true, false, "mp");
            StringAssert.Contains(Fout(Assert.ThrowsException<DhDbException>(spec)), "SSCE-MPDB's zijn niet toegestaan");
            // The flag is global, so the finally block sets it back to true even if creating the
            // partitions fails.
            DhDbGlobals.VERHINDER_SSCE_MPDB = false;
            try
            {
                Guid db = DhDbKluis2Manager.OpenNieuweDatabase(spec());
                DhDbKluis2Manager.OpenNieuweDatabasePartitieInMpDb(db, "p1", "p1", DhDbKluis2Manager.DhDbDbPartitieType.Hoofd, 0);
                DhDbKluis2Manager.OpenNieuweDatabasePartitieInMpDb(db, "p2", "p2", DhDbKluis2Manager.DhDbDbPartitieType.Hoofd, 0);
                CollectionAssert.AreEquivalent(new[] { "p1", "p2" }, DhDbKluis2Manager.GeefPartitieInfoVanMpDbCompleet(db).Select(p => p.PNaamInDb).ToArray());
                DhDbKluis2Manager.CloseDatabase(db);
            }
            finally { DhDbGlobals.VERHINDER_SSCE_MPDB = true; }
            // After CloseDatabase the file is opened directly to count the Klasse rows with
            // KlasseType 1, which must equal AldeRenDictionary.AantBots.
            using (var con = new SqlCeConnection("Data Source=" + Path.Combine(map, "Opslag.sdf")))
            {
                con.Open();
                var cmd = con.CreateCommand();
                cmd.CommandText = "SELECT COUNT(*) FROM Klasse WHERE KlasseType = 1";
                Assert.AreEqual(AldeRenDictionary.AantBots, Convert.ToInt32(cmd.ExecuteScalar()));
            }
        }

        [TestMethod]
        public void SchrijvenEnTeruglezenNaHeropenen()
        {
            Guid zp = Nieuw("schrijf");
            var delen = Delen(zp);
            Guid soort = delen[DhDbKlasseEnum.BDSO];
            Guid deur = Bo(zp, "deur", soort, delen);
            Sluit(zp);

            // Reopened read-only; delen.Values also holds soort, so all five part relations are
            // expected back.
            zp = Open("schrijf", true);
            try
            {
                Assert.AreEqual("deur", DhDbAlgObject.Lees(deur, zp).Record.Naam);
                Assert.AreEqual("rood deur", DhDbEigenschap.Lees(deur, Kleur, zp).Record.Waarde);
                CollectionAssert.AreEquivalent(delen.Values.ToArray(), DhDbDeelobjectRelatie.LeesLijst(deur, DhDbDataManager.WildCardGuid, DhDbDataManager.WildCardGuid, zp).Select(d => d.Record.DeelobjectId).ToArray());
            }
            finally { DhDbKluis2Manager.CloseDatabase(zp); }
        }

        [TestMethod]
        public void ObjectZonderItemContainerWordtGeweigerd_ModelinfoNiet()
        {
            Guid zp = Nieuw("ic");
            try
            {
                // Nieuw makes containers only for BD and the Dots classes, so an RU building
                // object is refused with "geen IC-AlgObject", while the MOD model info written
                // without a container exists.
                var fout = Assert.ThrowsException<DhDbException>(() => Ao(zp, DhDbKlasseEnum.RU, "kamer", DhDbAlgObjectType.Bouwobject));
                StringAssert.Contains(Fout(fout), "geen IC-AlgObject");
                Assert.IsTrue(DhDbAlgObject.Bestaat(Model, zp));
            }
            finally { Sluit(zp); }
        }

        [TestMethod]
        public void MergeBrengtObjectenMetHunOpbouwOver()
        {
            Guid zp = Nieuw("bron");
            var delen = Delen(zp);
            Guid deur = Bo(zp, "deur", delen[DhDbKlasseEnum.BDSO], delen);
            // raam gets its own soort part, so it differs from deur; kast gets the build-up item
            // and one build-up relation to deur.
            Bo(zp, "raam", Ao(zp, DhDbKlasseEnum.BDSO, "raam", DhDbAlgObjectType.Deelobject), delen);
            Guid kast = Ao(zp, DhDbKlasseEnum.BD, "kast", DhDbAlgObjectType.Bouwobject);
            DhDbOpbouwItemRelatie.VoegToe(new DhDbOpbouwItemRelatie(kast, Onderdelen, 1, false, false, true, false), zp);
            DhDbOpbouwRelatie.VoegToe(new DhDbOpbouwRelatie(kast, Onderdelen, deur, false), zp);
            Sluit(zp);
            Sluit(Nieuw("doel"));

            DhDbDataManager.ZetCallbackGeefGebruikteBestandenInRecept((pad, lijst) => { });
            string bron = Pad("bron"), doel = Pad("doel");
            // Merging a database into itself is refused.
            Assert.ThrowsException<DhDbException>(() => DhDbDataManager.MergeDatabasesEnFiles(bron, bron, new List<Guid> { kast }, false));
            // Only kast is chosen, yet doel ends with deur and kast but not raam: the object in
            // kast's build-up comes along, together with its colour.
            DhDbDataManager.MergeDatabasesEnFiles(bron, doel, new List<Guid> { kast }, false);

            zp = Open("doel", true);
            try
            {
                CollectionAssert.AreEqual(new[] { "deur", "kast" }, Namen(zp));
                Assert.AreEqual(deur, DhDbOpbouwRelatie.LeesLijst(kast, Onderdelen, DhDbDataManager.WildCardGuid, zp).Single().Record.OnderBouwobjectId);
                Assert.AreEqual("rood deur", DhDbEigenschap.Lees(deur, Kleur, zp).Record.Waarde);
            }
            finally { DhDbKluis2Manager.CloseDatabase(zp); }
        }

        [TestMethod]
        public void PartitieDumpSchrijftDeTabellen()
        {
            Guid zp = Nieuw("dump");
            try
            {
                var delen = Delen(zp);
                Bo(zp, "deur", delen[DhDbKlasseEnum.BDSO], delen);
                // The dump name is relative, and the file lands in the partition folder. One Bo
                // gives five DeelobjectRelatie records, the container gives one OpbouwItemRelatie
                // record, and values appear between pipes.
                DhDbDatabaseBeheer.GenereerDbPartitieDump(zp, "dump.txt", true);
            }
            finally { Sluit(zp); }
            string dump = File.ReadAllText(Path.Combine(Pad("dump"), "dump.txt"));
            StringAssert.Contains(dump, "|rood deur|");
            StringAssert.Contains(dump, "Einde tabel DeelobjectRelatie: 5 records");
            StringAssert.Contains(dump, "Einde tabel OpbouwItemRelatie: 1 records");
        }

        /// <summary>The errors the check logs while the database opens (its log file keeps earlier runs).</summary>
        static string[] HealthCheck(string naam, string check)
        {
            // The log for a check is LOG_ followed by the check name and .xls, in the log folder;
            // lines already present are counted so only the lines from this opening are returned.
            string log = Path.Combine(DhDbFiler.GeefLogDirPad(), "LOG_" + check + ".xls");
            int eerder = File.Exists(log) ? File.ReadAllLines(log).Length : 0;
            // The check is switched on through the static DhDbGlobals field of the same name by
            // reflection, and switched off in finally. Opening the database runs the check, and
            // lines starting with "E" count as errors.
            var veld = typeof(DhDbGlobals).GetField(check);
            veld.SetValue(null, true);
            try { DhDbKluis2Manager.CloseDatabase(Open(naam, true)); }
            finally { veld.SetValue(null, false); }
            return File.ReadAllLines(log).Skip(eerder).Where(r => r.StartsWith("E")).ToArray();
        }

        [TestMethod]
        public void HealthChecks_DubbeleEboInOpbouwLegeOpbouwEnOntbrekendeSpecialeItems()
        {
            Guid zp = Nieuw("hc");
            var delen = Delen(zp);
            Guid deur = Bo(zp, "deur", delen[DhDbKlasseEnum.BDSO], delen);
            Guid raam = Bo(zp, "raam", delen[DhDbKlasseEnum.BDSO], delen);
            Guid vloer = Bo(zp, "vloer", Ao(zp, DhDbKlasseEnum.BDSO, "vloer", DhDbAlgObjectType.Deelobject), delen);
            // deur and raam share all their part objects, while vloer differs by its soort. Only
            // kast holds both deur and raam; kist holds deur and vloer, and leeg gets the build-up
            // item without any relation.
            foreach (var opbouw in new Dictionary<string, Guid[]> { ["kast"] = new[] { deur, raam, vloer }, ["kist"] = new[] { deur, vloer }, ["leeg"] = new Guid[0] })
            {
                Guid boven = Ao(zp, DhDbKlasseEnum.BD, opbouw.Key, DhDbAlgObjectType.Bouwobject);
                DhDbOpbouwItemRelatie.VoegToe(new DhDbOpbouwItemRelatie(boven, Onderdelen, 1, false, false, true, false), zp);
                foreach (Guid onder in opbouw.Value) DhDbOpbouwRelatie.VoegToe(new DhDbOpbouwRelatie(boven, Onderdelen, onder, false), zp);
            }
            Sluit(zp);

            // Each of the first two checks is expected to log two error lines, the first naming
            // the object concerned; the missing-special-items check logs 20.
            var dubbel = HealthCheck("hc", "CHECK_EBOS_IN_OPBOUWITEMRELATIE_ZIJN_UNIEK");
            Assert.AreEqual(2, dubbel.Length, string.Join("\n", dubbel));
            StringAssert.Contains(dubbel[0], "[kast BD]");
            var leeg = HealthCheck("hc", "CHECK_OP_LEGE_OPBOUW_ITEMS");
            Assert.AreEqual(2, leeg.Length, string.Join("\n", leeg));
            StringAssert.Contains(leeg[0], "[leeg BD]");
            Assert.AreEqual(20, HealthCheck("hc", "CHECK_ONTBREKENDE_SPECIALE_ITEMS").Length);
        }

        [TestMethod]
        public void HealthCheck_ZoekbaarheidTovItemContainer()
        {
            Guid zp = Nieuw("ictov");
            var delen = Delen(zp);
            Guid deur = Bo(zp, "deur", delen[DhDbKlasseEnum.BDSO], delen);
            DhDbEigenschap.Wijzig(Eig(deur, "rood deur", false), zp);
            // the item may afterwards forbid its objects to differ in searchability; the property stays
            DhDbItem.Wijzig(new DhDbItem(Kleur, DhDbItemType.Eigenschap, "kleur", null, eItemWaardeType.DhString, false, true, KlasseId(DhDbKlasseEnum.BD), null, null, null), zp);
            Sluit(zp);
            var fouten = HealthCheck("ictov", "CHECK_EIGENSCHAPPEN_TOV_ITEMCONTAINER");
            // Two error lines are expected, the first naming item kleur of class BD.
            Assert.AreEqual(2, fouten.Length, string.Join("\n", fouten));
            StringAssert.Contains(fouten[0], "[kleur EIG BD] wijkt in zoekbaarheid af");
        }

        static int Sql(string map, string sql, object pid = null)
        {
            using (var con = new SqlCeConnection("Data Source=" + Path.Combine(map, "Opslag.sdf")))
            {
                con.Open();
                var cmd = con.CreateCommand();
                cmd.CommandText = sql;
                if (pid != null) cmd.Parameters.AddWithValue("@pid", pid);
                // For an INSERT, ExecuteScalar yields null, which Convert.ToInt32 turns into 0;
                // callers ignore that result.
                return Convert.ToInt32(cmd.ExecuteScalar());
            }
        }

        [TestMethod]
        public void KloonNaarMultipartitieDatabase_KrijgtVolgNrAdminVanDePartitie()
        {
            Sluit(Nieuw("kloonbron"));
            // The row is written straight into the closed source file, with values for the three
            // counter columns only.
            Sql(Pad("kloonbron"), "INSERT INTO VolgNrAdmin (VolgNrHwmAlgObject, VolgNrHwmItem, VolgNrLock) VALUES (0, 0, 1)");
            Guid zp = Open("kloonbron", true);
            string map = Path.Combine(Basis, "kloonmp");
            Directory.CreateDirectory(map);
            Guid hp;
            DhDbGlobals.VERHINDER_SSCE_MPDB = false;
            // Cloning into a multipartition database needs the static guard lowered, and the
            // finally block restores it. hp receives the second out Guid, which the next count
            // uses as Pid.
            try { DhDbKluis2Manager.KloonPartitieNaarNieuweDatabase(zp, false, new DhDbKluis2Manager.DhDbSingleFileDatabaseSpec(map, DhDbKluis2Manager.DATABASE_SOORT_SPEC_SSCE_RW, true, false, "kloonmp"), "k", "k", true, out Guid _, out hp); }
            finally { DhDbGlobals.VERHINDER_SSCE_MPDB = true; }
            // The clone must hold exactly one VolgNrAdmin row for that Pid and as many AlgObject
            // rows as the source.
            Assert.AreEqual(1, Sql(map, "SELECT COUNT(*) FROM VolgNrAdmin WHERE Pid = @pid", hp));
            Assert.AreEqual(Sql(Pad("kloonbron"), "SELECT COUNT(*) FROM AlgObject"), Sql(map, "SELECT COUNT(*) FROM AlgObject"));
        }

        [TestMethod]
        public void KopieerDeelmodel_NeemtPlaatsingUitDeOpbouwMee()
        {
            Guid bron = Nieuw("deelmodelbron"), doel = Nieuw("deelmodeldoel");
            try
            {
                var delen = Delen(bron);
                Guid deur = Bo(bron, "deur", delen[DhDbKlasseEnum.BDSO], delen);
                // Builds an instance object of the given type, passing deur as the second of the
                // three trailing Guids, and creates it in bron together with the five part
                // objects.
                Func<DhDbAlgObjectType, Guid> instantie = type =>
                {
                    var i = new DhDbAlgObject(Guid.NewGuid(), KlasseId(DhDbKlasseEnum.BD), type.ToString(), null, type, 10, true, true, true, null, Guid.Empty, deur, Guid.Empty);
                    DhDbAlgObject.MaakInstantie(i, bron, delen.Values.ToArray());
                    return i.Id;
                };
                Guid plaatsing = instantie(DhDbAlgObjectType.InstantiePlaatsingBouwobject), kozijn = instantie(DhDbAlgObjectType.InstantieDefinitieBouwobject);
                DhDbOpbouwItemRelatie.VoegToe(new DhDbOpbouwItemRelatie(kozijn, Onderdelen, 1, false, false, true, false), bron);
                DhDbOpbouwRelatie.VoegToe(new DhDbOpbouwRelatie(kozijn, Onderdelen, plaatsing, false), bron);
                // Copying kozijn must also bring its build-up relation to plaatsing, and the
                // plaatsing object itself, into doel.
                DhDbAlgObject.KopieerDeelmodel(kozijn, bron, doel);
                Assert.AreEqual(plaatsing, DhDbOpbouwRelatie.LeesLijst(kozijn, Onderdelen, DhDbDataManager.WildCardGuid, doel).Single().Record.OnderBouwobjectId);
                Assert.IsTrue(DhDbAlgObject.Bestaat(plaatsing, doel));
            }
            finally { Sluit(bron); Sluit(doel); }
        }
    }
}
