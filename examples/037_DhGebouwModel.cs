/*
 * Builds a store database of building objects and then uses it as the catalogue for building
 * models. One model is saved as a project document, reopened, edited and reopened again. The room
 * wuids go into a project store, models are stored as named partitions of a SQL CE database, and
 * two part models are merged into a target through DhMetaModel. Every object id used by Vul and by
 * the loose wall comes from mObjecten, which Magazijn fills, so Magazijn has to run before them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DhDbData;
using DhDbData.Kluis2;
using DhDocument;
using DhGeometrie;
using DhObject;
using DorviNo;
using LorsaLin;
using GM = DhGebouwModel;
using DhDll = DhObject.DhDll;

namespace Examples
{
    /// <summary>
    /// Gebouwmodel MAP RUIMTE...: a store database in MAP/magazijn (rooms of type RUIMTE, a wall, a material);
    /// a new building model in MAP/model with per RUIMTE a room, a wall and a plaster layer linked to it; saved,
    /// closed, opened again and listed; the first room deleted, saved and listed again.
    /// </summary>
    public static class Gebouwmodel
    {
        public static void Run(string[] args)
        {
            DhDll.ApplicatieType = DhDbDataManager.DhDbApplicatieType.TestApplicatie01;
            string map = Path.GetFullPath(args[0]);
            Directory.CreateDirectory(Path.Combine(map, "magazijn"));
            DhDbFiler.SupportDirPad = map;
            DhDll.Opstarten();
            DhDbDataManager.ZetCallbackGeefGebruikteBestandenInRecept((pad, lijst) => { });
            string[] ruimtes = args.Skip(1).ToArray();
            DhModel magazijn = Magazijn(Path.Combine(map, "magazijn"), ruimtes);
            string project = Path.Combine(map, "project.dhp");
            // The project info is tied to the store's DatabaseId, and the same store model is
            // passed to every later open.
            var info = new GM.DhGebouwModelInfo(project, magazijn.DatabaseId);
            // The model folder is created before Nieuw. Later, moving project/Data away shows what
            // Open reports when it is missing.
            Directory.CreateDirectory(Path.Combine(map, "project", "Data", "Modellen"));
            Console.WriteLine("nieuw project: " + Resultaat(info.Nieuw(magazijn, project)));
            info.GebouwType = GM.DhGebouwModelInfo.GebouwTypeEnum.Woning;
            info.ProjectGegevens.ProjectNaam = "proef " + string.Join("+", ruimtes);
            GM.DhGebouwModel gm = info.GebouwModel;
            Vul(gm, ruimtes);
            // Linking a room as if it were a construction is expected to throw DhException, and
            // the message is printed from character 36 on.
            try { gm.KoppelConstructie(gm.GeefAlleRuimtes()[0], gm.GeefAlleConstructies()[0]); }
            catch (DhException e) { Console.WriteLine("ruimte als constructie koppelen: " + e.Message.Substring(36)); }
            string xml = Path.Combine(map, "gebouwmodel.xml");
            // This wall gets no location, unlike the walls from Vul. It is linked to the first
            // room and exported with the rest.
            Guid los = gm.VoegConstructieToe(Id("CON", "wand"), Id("CONSO", "Wand"), Id("CONST", "Binnenwand"), Id("CONVO", "Vlak"), Id("CONKM", "Standaard"));
            gm.WijzigInstantieNaam(los, "wand zonder vlak");
            gm.KoppelConstructie(los, gm.GeefAlleRuimtes()[0]);
            var export = new DhGebouwModelTolk.DhGebouwModelXmlExport();
            export.GebouwModel = gm;
            Console.WriteLine("export: " + export.Exporteer(xml).Count + " meldingen");
            Console.WriteLine(File.ReadAllText(xml));
            // The first room's wuid is added twice, so the project store loop also goes through
            // the "bestond al" branch.
            var wuids = gm.GeefAlleRuimtes().Cast<Guid>().Select(gm.BepaalInstantieWuid).ToList();
            wuids.Add(wuids[0]);
            var doc = new GM.DhGebouwModelDocument { BestandsNaam = project, Inhoud = info, MagazijnModel = magazijn };
            doc.Opslaan();
            info.Sluiten();

            // Lees empties the document cache, so this reopen reads the saved file.
            info = Lees(project, magazijn);
            gm = info.GebouwModel;
            gm.VerwijderInstantie(gm.GeefAlleRuimtes().Cast<Guid>().First(id => gm.GeefInstantieNaam(id) == ruimtes[0]));
            // The info is marked as changed before ModelOpslaan, after the first argument's room
            // is deleted.
            info.WijzigStatus = eWijzigStatus.DhGewijzigd;
            info.ModelOpslaan();
            info.Sluiten();
            Lees(project, magazijn).Sluiten();
            Directory.Move(Path.Combine(map, "project", "Data"), Path.Combine(map, "project", "weg"));
            Console.WriteLine("zonder modelmap: " + Resultaat(new GM.DhGebouwModelInfo(project, magazijn.DatabaseId).Open(magazijn)));

            var pm = new GM.DhProjectMagazijn();
            string pmMap = Path.Combine(map, "projectmagazijn");
            Directory.CreateDirectory(pmMap);
            // An empty database named ProjectMagazijn is created and closed straight away, so the
            // project store has a database to open in pmMap.
            DhDbKluis2Manager.CloseDatabase(DhDbKluis2Manager.OpenNieuweSinglePartitieFileDatabaseEnPartitie("ProjectMagazijn", pmMap, DhDbKluis2Manager.DhDbDbPartitieType.Hoofd, DhDbKluis2Manager.eDhDbDatabaseUpgradenActie.NietUpgraden, 0));
            Console.WriteLine("projectmagazijn: " + Resultaat(pm.Open(magazijn, pmMap, false, true)));
            foreach (byte[] w in wuids)
            {
                Guid bestaand = pm.ZoekWuid(w);
                // A wuid not yet present is added and one already present is reported by name.
                // Each pass prints the name found afterwards and the count of top instances.
                Console.WriteLine("wuid " + (bestaand == Guid.Empty ? "toegevoegd: " + (pm.VoegWuidToe(w) == Guid.Empty) : "bestond al: " + pm.GeefInstantieNaam(bestaand)) + ", gevonden " + pm.GeefInstantieNaam(pm.ZoekWuid(w)) + ", toppen " + pm.GeefAlleTopInstanties().Count);
            }
            pm.Sluit();
            // A new instance reopens the same folder to show that the added wuids were stored.
            pm = new GM.DhProjectMagazijn();
            Console.WriteLine("projectmagazijn heropend: " + Resultaat(pm.Open(magazijn, pmMap, false, true)) + ", gevonden " + string.Join(",", wuids.Select(w => pm.GeefInstantieNaam(pm.ZoekWuid(w)))));
            pm.Sluit();
            DhDbGlobals.VERHINDER_SSCE_MPDB = false;
            string mpMap = Path.Combine(map, "partities");
            Directory.CreateDirectory(mpMap);
            // A single SQL CE database holds one partition per room argument, each named after its
            // room.
            var db = GM.DhGebouwModelDatabase.MaakSqlCe(mpMap, "gebouwmodellen");
            var pids = new List<Guid>();
            foreach (string r in ruimtes)
            {
                gm = new GM.DhGebouwModel();
                Console.WriteLine("nieuwe partitie " + r + ": " + Resultaat(gm.OpenDatabasePartitie(magazijn, db, Guid.Empty, true, NieuweDbNaam: r)));
                // The new partition gets the VulProgramma writer group, as the store partition
                // does in Magazijn.
                DhDbKluis2Manager.ZetPartitieWriterGroep(db.DbId, gm.ZPid, DhDbDBPartitieWriterInfo.eDhDbDBPartitieWriterGroep.VulProgramma);
                Vul(gm, new[] { r });
                gm.Opslaan();
                pids.Add(gm.ZPid);
                gm.Sluit();
            }
            foreach (var p in DhDbKluis2Manager.GeefPartitieInfoVanMpDbCompleet(db.DbId)) Console.WriteLine("partitie in database: " + p.PNaamInDb);
            // Opening a new partition without NieuweDbNaam shows what happens when no name is
            // given.
            Console.WriteLine("partitie zonder naam: " + Resultaat(new GM.DhGebouwModel().OpenDatabasePartitie(magazijn, db, Guid.Empty, true)));
            DhDbKluis2Manager.CloseDatabase(db.DbId);
            db = GM.DhGebouwModelDatabase.OpenSqlCe(mpMap, false, "gebouwmodellen");
            gm = new GM.DhGebouwModel();
            // After the database is closed and reopened, the first partition is opened by its
            // stored id.
            var open = gm.OpenDatabasePartitie(magazijn, db, pids[0]);
            Console.WriteLine("partitie geopend: " + (open.Resultaat ? "True" : Resultaat(open).Substring(0, 120)));
            if (open.Resultaat) { Toon(gm); gm.Sluit(); }
            DhDbKluis2Manager.CloseDatabase(db.DbId);
            var doel = new GM.DhGebouwModel();
            doel.Nieuw(magazijn);
            // md wraps the empty target model. Each part model is registered in full and merged
            // into it, and the target's counts are printed after each merge.
            var md = new GM.DhMetaModel("doel", doel);
            GM.DhMetaModel mb = null;
            foreach (string id in new[] { "A", "B" })
            {
                var deel = new GM.DhGebouwModel();
                deel.Nieuw(magazijn);
                // A gets all rooms and B only the first. In B the first room's name is replaced by
                // "Zolder" in every instance name: with "Keuken" first, B holds "Zolder" and "wand
                // Zolder".
                Vul(deel, id == "A" ? ruimtes : ruimtes.Take(1).ToArray());
                if (id == "B")
                    foreach (Guid i in deel.GeefAlleInstanties()) deel.WijzigInstantieNaam(i, deel.GeefInstantieNaam(i).Replace(ruimtes[0], "Zolder"));
                mb = new GM.DhMetaModel(id, deel);
                mb.RegistreerAlles();
                md.Merge(mb);
                Console.WriteLine(id + " samengevoegd: " + Telling(doel));
            }
            // Registering B's room under "Zolder", the name it already carries, is expected to
            // throw DhException.
            try { mb.RegistreerInstantie(mb.GebouwModel.GeefAlleRuimtes()[0], "Zolder", false); }
            catch (DhException e) { Console.WriteLine("dubbele naam: " + e.Message); }
            DhDbKluis2Manager.CloseDatabase(magazijn.DatabaseId);
        }

        /// <summary>Per name a room, a wall linked to it and a plaster layer in it.</summary>
        static void Vul(GM.DhGebouwModel gm, string[] ruimtes)
        {
            foreach (string r in ruimtes)
            {
                Guid ruimte = gm.VoegRuimteToe(Id("RU", r), Id("RUSO", "Verblijfsruimte"), Id("RUST", r), Id("RUOPB", ""), Id("RUKM", "Standaard"));
                gm.WijzigInstantieNaam(ruimte, r);
                Guid wand = gm.VoegConstructieToe(Id("CON", "wand"), Id("CONSO", "Wand"), Id("CONST", "Binnenwand"), Id("CONVO", "Vlak"), Id("CONKM", "Standaard"));
                gm.WijzigInstantieNaam(wand, "wand " + r);
                // The room count is taken after the room is added, so the first wall spans x 3000
                // to 6000, the second 6000 to 9000, each 2600 high at y 0.
                double x = 3000 * gm.GeefAlleRuimtes().Count;
                var vlak = new DhGePolygoon(new DhGePunten { new DhGePunt(x, 0, 0), new DhGePunt(x + 3000, 0, 0), new DhGePunt(x + 3000, 0, 2600), new DhGePunt(x, 0, 2600) });
                vlak.Sluit();
                gm.WijzigConstructieLokatie(wand, new DhGe2DElement(new DhGeOppervlak(vlak), new DhGeSchaalSet(true)));
                gm.KoppelConstructie(wand, ruimte);
                Guid gips = gm.VoegMateriaalToe(Id("MAT", "gips"), Id("MATSO", "Afwerking"), Id("MATGRS", "Gips"), Id("MATVO", "Plaat"), Id("MATMS", ""), Id("MATKM", "Standaard"));
                gm.KoppelMateriaal(gips, ruimte);
            }
        }

        /// <summary>
        /// Reads the project file afresh, prints its name, building type and project name with the
        /// model's rooms, and returns the info still open.
        /// </summary>
        static GM.DhGebouwModelInfo Lees(string project, DhModel magazijn)
        {
            DhDocumentBeheer.VerwijderCache();
            var doc = new GM.DhGebouwModelDocument { BestandsNaam = project, MagazijnModel = magazijn };
            doc.Lezen();
            var info = (GM.DhGebouwModelInfo)doc.Inhoud;
            Console.WriteLine("gelezen: " + info.Naam + ", " + info.GebouwType + ", " + info.ProjectGegevens.ProjectNaam);
            Toon(info.GebouwModel);
            return info;
        }

        /// <summary>
        /// The key is built as in Nieuw, because the enum name prints back as the code, as in
        /// "RU|Keuken". A code Magazijn never created throws KeyNotFoundException.
        /// </summary>
        static Guid Id(string klasse, string naam) { return mObjecten[(DhDbKlasseEnum)Enum.Parse(typeof(DhDbKlasseEnum), klasse) + "|" + naam].ObjectId; }

        static string Telling(GM.DhGebouwModel gm) { return gm.GeefAlleRuimtes().Count + " ruimtes, " + gm.GeefAlleConstructies().Count + " constructies, " + gm.GeefAlleInstanties().Count + " instanties"; }

        static string Resultaat(IDhBasis.IDhResultaat r) { return r.Resultaat + " " + r.Melding; }

        static void Toon(GM.DhGebouwModel gm)
        {
            foreach (Guid r in gm.GeefAlleRuimtes())
            {
                // Of the four part names returned, only soort and type are printed.
                gm.GeefRuimteDeelObjecten(r, out string soort, out string type, out string opbouw, out string kenmerk);
                Console.WriteLine("  ruimte " + gm.GeefInstantieNaam(r) + " (" + soort + "/" + type + "): constructies "
                    + string.Join(",", gm.GeefRuimteConstructies(r).Cast<Guid>().Select(gm.GeefInstantieNaam))
                    + "; materialen " + string.Join(",", gm.GeefRuimteMaterialen(r).Cast<Guid>().Select(m => gm.GeefMateriaalDeelObjectNaam(m, DhDbKlasseEnum.MATGRS))));
            }
        }

        /// <summary>The store: a room per type, a wall and a plaster layer, each a building object with its named parts.</summary>
        static DhModel Magazijn(string map, string[] ruimtes)
        {
            // The returned id is used as the database id, as the partition id for the writer group
            // and as the group id of the returned model.
            Guid db = DhDbKluis2Manager.OpenNieuweSinglePartitieFileDatabaseEnPartitie("magazijn", map, DhDbKluis2Manager.DhDbDbPartitieType.Hoofd, DhDbKluis2Manager.eDhDbDatabaseUpgradenActie.NietUpgraden, 0);
            DhDbKluis2Manager.ZetPartitieWriterGroep(db, db, DhDbDBPartitieWriterInfo.eDhDbDBPartitieWriterGroep.VulProgramma);
            var model = new DhModel();
            foreach (string r in ruimtes)
                Bo(model, DhDbKlasseEnum.RU, r, (DhDbKlasseEnum.RUSO, "Verblijfsruimte"), (DhDbKlasseEnum.RUST, r), (DhDbKlasseEnum.RUOPB, ""), (DhDbKlasseEnum.RUKM, "Standaard"));
            Bo(model, DhDbKlasseEnum.CON, "wand", (DhDbKlasseEnum.CONSO, "Wand"), (DhDbKlasseEnum.CONST, "Binnenwand"), (DhDbKlasseEnum.CONVO, "Vlak"), (DhDbKlasseEnum.CONKM, "Standaard"));
            Bo(model, DhDbKlasseEnum.MAT, "gips", (DhDbKlasseEnum.MATSO, "Afwerking"), (DhDbKlasseEnum.MATGRS, "Gips"), (DhDbKlasseEnum.MATVO, "Plaat"), (DhDbKlasseEnum.MATMS, ""), (DhDbKlasseEnum.MATKM, "Standaard"));
            model.DatabaseId = db;
            // The filled model is saved as magazijn.xml. A fresh model read incompletely from the
            // database is returned instead of the filled one.
            var doc = new DhObjectDocument { DatabaseId = db, BestandsNaam = Path.Combine(map, "magazijn.xml"), Inhoud = model };
            DhResultaat r2 = doc.Opslaan();
            Console.WriteLine("magazijn: " + r2.Resultaat + " " + r2.Melding);
            var magazijn = new DhModel { DatabaseId = db, DatabaseGroepId = db };
            magazijn.LezenIncompleet(false);
            return magazijn;
        }

        /// <summary>
        /// Keyed "klasse|naam" and shared by the whole run. A repeated key returns the existing
        /// object, so a part such as RUKM "Standaard" is created once and shared by every room, and
        /// two equal room arguments share one room.
        /// </summary>
        static readonly Dictionary<string, DhDbObject> mObjecten = new Dictionary<string, DhDbObject>();

        static void Bo(DhModel model, DhDbKlasseEnum klasse, string naam, params (DhDbKlasseEnum klasse, string naam)[] delen)
        {
            // The main object and each part are cast to DhBouwObject and DhDeelObject, so
            // MaakObject must return those types for these classes.
            var bo = (DhBouwObject)Nieuw(model, klasse, naam);
            foreach (var d in delen)
                bo.VoegDeelObjectToe((DhDeelObject)Nieuw(model, d.klasse, d.naam));
        }

        static DhDbObject Nieuw(DhModel model, DhDbKlasseEnum klasse, string naam)
        {
            string sleutel = klasse + "|" + naam;
            if (mObjecten.TryGetValue(sleutel, out DhDbObject o)) return o;
            // A new object is cached before it is filled, then named, added to the model and
            // marked DhNieuw.
            mObjecten[sleutel] = o = DhModel.MaakObject(klasse);
            o.NaamTaalRegel = "";
            o.Naam = naam;
            model.Objecten.Add(o);
            o.WijzigStatus = eWijzigStatus.DhNieuw;
            return o;
        }
    }
}
