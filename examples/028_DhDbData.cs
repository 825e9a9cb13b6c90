/*
 * Two command-line exercises of the DhDbData file database. Kluis works on a database in one
 * folder: Run sets up logging, the application type and a user, then dispatches to helpers that
 * create, open, write inside a mutation series (Muteer), read, merge, health-check or dump it.
 * Object and Bibliotheek create the fixed library records that writes depend on, and Beschrijf
 * prints one building object with its colour, parts and build-up. Zoeken builds a small catalogue
 * in a fresh database through the static partition id Zp shared by its helpers, keeps each id's
 * name in Namen for printing, runs in-memory searches through a search session, and then reopens
 * the stored file read-only to repeat two searches.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using DorviNo;
using DhDbData;
using DhDbData.Kluis2;
using DhDbData.MemoryDb;
using LorsaLin;

namespace Examples
{
    /// <summary>
    /// Kluis maak MAP               : creates an empty single-partition database (Opslag.sdf) in MAP from the definition script and opens it.
    /// Kluis schrijf MAP NAAM[:SOORT]...: opens the database in MAP (made when absent) as fill program and writes per NAAM a building object
    ///                                of class BD (Bouwdeel) with colour "rood NAAM", a part object per part type (its Soort part named
    ///                                SOORT, default NAAM; the others shared) and reads each back. The first write also adds the model
    ///                                info, the item containers and the items Kleur and Onderdelen.
    /// Kluis opbouw MAP BOVEN NAAM... : adds building object BOVEN whose build-up "Onderdelen" holds the named building objects.
    /// Kluis lees MAP               : opens the database read-only and lists each building object: colour, parts, build-up.
    /// Kluis merge BRON DOEL NAAM...  : merges the named building objects of BRON (with what they use) into DOEL, then lists DOEL.
    ///                                Both folders stand two levels below a folder "Data", as the merge tool demands.
    /// Kluis hc MAP CHECK...        : opens the database with the health checks DhDbGlobals.CHECK_... on and prints what each logs.
    /// Kluis dump MAP FILE          : writes the partition dump of the database to MAP/FILE and prints it.
    /// Logs go to MAP/../kluislog/Logs.
    /// </summary>
    public static class Kluis
    {
        /// <summary>
        /// Muteer passes this same group to claim a new partition and to open and close every
        /// mutation series.
        /// </summary>
        static readonly DhDbDBPartitieWriterInfo.eDhDbDBPartitieWriterGroep VUL = DhDbDBPartitieWriterInfo.eDhDbDBPartitieWriterGroep.VulProgramma;
        // the library objects every database shares
        static readonly Guid KLEUR = new Guid("6d1b7a1c-4f0e-4a51-9d8e-2b7f0c3e9a11");
        /// <summary>
        /// Fixed ids rather than new ones, so every run and every database refer to the same
        /// records; Opbouw and Beschrijf find the Onderdelen build-up item by this id alone.
        /// </summary>
        static readonly Guid ONDERDELEN = new Guid("2f4e6a8c-0b1d-4e3f-8a5c-7e9d1b3f5a70");
        /// <summary>
        /// Bibliotheek takes the existence of this model-info record as the sign that all library
        /// records are already present.
        /// </summary>
        static readonly Guid MODEL = new Guid("0b2e9d44-5c61-4f3a-8e7b-1a2b3c4d5e6f");

        public static void Run(string[] args)
        {
            try
            {
                string map = Path.GetFullPath(args[1]);
                // Logs go beside the database folder rather than inside it: for a folder /x/db
                // they go to /x/kluislog.
                string log = Path.Combine(Path.GetDirectoryName(map), "kluislog");
                Directory.CreateDirectory(log);
                DhDbFiler.SupportDirPad = log;
                if (args[0] == "hc")
                    foreach (string check in args.Skip(2)) typeof(DhDbGlobals).GetField(check).SetValue(null, true);
                DhDbDataManager.ApplicatieInit(args[0] == "merge" ? DhDbDataManager.DhDbApplicatieType.MergeTool : DhDbDataManager.DhDbApplicatieType.TestApplicatie01);
                DhDbKluis2Manager.LoginUser("kluis");
                DhDbDataManager.ZetCallbackGeefGebruikteBestandenInRecept((pad, lijst) => { });
                // An unknown subcommand matches no case, so nothing happens after the setup above.
                switch (args[0])
                {
                    // This guarded case has to come before the plain maak case; otherwise the
                    // compiler rejects it as already handled.
                    case "maak" when args.Length > 2 && args[2] == "mp": MaakMp(map); break;
                    // The database is created and closed at once; the sorted listing shows which
                    // files the creation left in the folder.
                    case "maak": Sluit(Maak(map)); Console.WriteLine("gemaakt: " + string.Join(", ", Directory.GetFiles(map).Select(Path.GetFileName).OrderBy(f => f))); break;
                    case "schrijf": Muteer(map, zp => Schrijf(zp, args.Skip(2))); break;
                    case "opbouw": Muteer(map, zp => Opbouw(zp, args[2], args.Skip(3))); break;
                    case "lees": Lees(map); break;
                    case "merge": Merge(map, Path.GetFullPath(args[2]), args.Skip(3)); break;
                    case "hc":
                        // The database is opened and closed only so that the enabled checks run;
                        // what they report is then read back from the log files.
                        Sluit(Open(map, true));
                        // Only checks that left a file LOG_<check>.xls under Logs are read; of
                        // those, only rows starting with E or W are kept, and the last
                        // tab-separated column of each row is printed.
                        foreach (string check in args.Skip(2).Where(c => File.Exists(Path.Combine(log, "Logs", "LOG_" + c + ".xls"))))
                            foreach (string r in File.ReadLines(Path.Combine(log, "Logs", "LOG_" + check + ".xls")).Where(r => r.StartsWith("E") || r.StartsWith("W")))
                                Console.WriteLine(check + ": " + r.Split('\t').Last().Trim());
                        break;
                    case "dump":
                        // The dump runs inside a mutation series like the writes do, and the file
                        // is printed only after Muteer has closed the database.
                        Muteer(map, zp => DhDbDatabaseBeheer.GenereerDbPartitieDump(zp, args[2], true));
                        Console.Write(File.ReadAllText(Path.Combine(map, args[2])));
                        break;
                }
            }
            catch (Exception e)
            {
                for (Exception x = e; x != null; x = x.InnerException) Console.WriteLine(x.GetType().Name + (x is DhDbException d ? " " + d.Tag : "") + ": " + x.Message);
            }
        }

        static Guid Maak(string map)
        {
            Directory.CreateDirectory(map);
            // The returned id is the zp that Sluit, Muteer and the write helpers pass on.
            return DhDbKluis2Manager.OpenNieuweSinglePartitieFileDatabaseEnPartitie("kluis", map, DhDbKluis2Manager.DhDbDbPartitieType.Hoofd, DhDbKluis2Manager.eDhDbDatabaseUpgradenActie.NietUpgraden, 0);
        }

        /// <summary>A multi-partition file database with two partitions (the setting VERHINDER_SSCE_MPDB is switched off for it).</summary>
        static void MaakMp(string map)
        {
            Directory.CreateDirectory(map);
            DhDbGlobals.VERHINDER_SSCE_MPDB = false;
            Guid db = DhDbKluis2Manager.OpenNieuweDatabase(new DhDbKluis2Manager.DhDbSingleFileDatabaseSpec(map, DhDbKluis2Manager.DATABASE_SOORT_SPEC_SSCE_RW, true, false, "kluis"));
            foreach (string p in new[] { "p1", "p2" })
                DhDbKluis2Manager.OpenNieuweDatabasePartitieInMpDb(db, p, p, DhDbKluis2Manager.DhDbDbPartitieType.Hoofd, 0);
            foreach (var p in DhDbKluis2Manager.GeefPartitieInfoVanMpDbCompleet(db)) Console.WriteLine("partitie " + p.PNaamInDb + " " + p.PWriterInfo.PartitieWriterGroep);
            Sluit(db);
        }

        static Guid Open(string map, bool alleenLezen)
        {
            // Both out values are discarded.
            return DhDbKluis2Manager.OpenBestaandeSinglePartitieDatabaseEnPartitie("kluis", map, false, true, alleenLezen, false, DhDbKluis2Manager.DhDbDbPartitieType.Hoofd, false,
                DhDbKluis2Manager.eDhDbDatabaseUpgradenActie.NietUpgraden, 0, out bool _, out bool _);
        }

        static void Sluit(Guid zp) { DhDbKluis2Manager.CloseDatabase(zp); }

        /// <summary>Runs Actie in a mutation series of the fill program on the database in MAP (made when absent).</summary>
        static void Muteer(string map, Action<Guid> actie)
        {
            // Whether the database exists is decided only by the presence of Opslag.sdf in the
            // folder.
            bool nieuw = !File.Exists(Path.Combine(map, "Opslag.sdf"));
            Guid zp = nieuw ? Maak(map) : Open(map, false);
            try
            {
                // Only a freshly created partition is given the fill-program writer group, and
                // that happens before the series for that group is opened.
                if (nieuw) DhDbKluis2Manager.ZetPartitieWriterGroep(zp, zp, VUL);
                DhDbKluis2Manager.OpenPartitieMutatieReeks(zp, VUL, Guid.Empty);
                // The inner finally closes the series even when actie throws; the outer one closes
                // the database even when opening the series fails.
                try { actie(zp); }
                finally { DhDbKluis2Manager.ClosePartitieMutatieReeks(zp, VUL, Guid.Empty); }
            }
            finally { Sluit(zp); }
        }

        /// <summary>
        /// Re-read on every use; Single throws unless exactly one building-object class has
        /// KlasseEnum BD.
        /// </summary>
        static DhDbKlasse Bd { get { return DhDbKlasse.LeesLijst(DhDbKlasseType.Bouwobject).Single(k => k.Record.KlasseEnum == DhDbKlasseEnum.BD).Record; } }

        /// <summary>
        /// Part-object classes whose building-object class is BD; Bd is evaluated again for every
        /// class tested.
        /// </summary>
        static List<DhDbKlasse> Dots { get { return DhDbKlasse.LeesLijst(DhDbKlasseType.Deelobject).Select(k => k.Record).Where(k => k.BouwobjectKlasseId == Bd.Id).ToList(); } }

        static List<DhDbAlgObject> Objecten(Guid klasse, DhDbAlgObjectType type, Guid zp)
        {
            // Sorted by name, so a lookup by name in Object takes the first match in that order.
            return DhDbAlgObject.LeesLijst(klasse, type, false, false, zp).Select(i => i.Record).OrderBy(a => a.Naam).ToList();
        }

        /// <summary>The object of the class with that name; made when absent. Item containers get a fixed id derived from their class.</summary>
        static Guid Object(Guid klasse, string naam, DhDbAlgObjectType type, Guid zp)
        {
            bool ic = type == DhDbAlgObjectType.ItemContainerBouwobject || type == DhDbAlgObjectType.ItemContainerDeelobject;
            // An item container's id is its class id with the 16 bytes reversed, so each class has
            // one container, found again on every call whatever name is passed. Other objects are
            // looked up by name, and FirstOrDefault yields Guid.Empty when no object matches.
            Guid id = ic ? new Guid(Enumerable.Reverse(klasse.ToByteArray()).ToArray()) : Objecten(klasse, type, zp).Where(a => a.Naam == naam).Select(a => a.Id).FirstOrDefault();
            // With no match, a fresh id is made; the existence test below then adds the record.
            if (id == Guid.Empty) id = Guid.NewGuid();
            // Adding only when the id is absent makes repeated calls return the same id without a
            // second record.
            if (!DhDbAlgObject.Bestaat(id, zp))
                DhDbAlgObject.VoegToe(new DhDbAlgObject(id, klasse, naam, null, type, 10, true, true, true, null, Guid.Empty, Guid.Empty, Guid.Empty), zp);
            return id;
        }

        static void Bibliotheek(Guid zp)
        {
            // This one check guards the whole set: once the model info exists, the container, both
            // items, the default property and the build-up relation are taken as present too.
            if (DhDbAlgObject.Bestaat(MODEL, zp)) return;
            DhDbAlgObject.VoegToe(new DhDbAlgObject(MODEL, DhDbKlasse.LeesLijst(DhDbKlasseType.Modelinfo).First().Record.Id, "model", null, DhDbAlgObjectType.ModelInfo, 10, true, true, true, null, Guid.Empty, Guid.Empty, Guid.Empty), zp);
            // The container is made before the property and the build-up relation that refer to
            // it.
            Guid ic = Object(Bd.Id, "IC BD", DhDbAlgObjectType.ItemContainerBouwobject, zp);
            DhDbItem.VoegToe(new DhDbItem(KLEUR, DhDbItemType.Eigenschap, "Kleur", null, LorsaLin.eItemWaardeType.DhString, true, true, Bd.Id, null, null, null), zp);
            // The container holds the Kleur property with a null value.
            DhDbEigenschap.VoegToe(Eigenschap(ic, null), zp);
            DhDbItem.VoegToe(new DhDbItem(ONDERDELEN, DhDbItemType.Opbouw, "Onderdelen", null, LorsaLin.eItemWaardeType.DhOpbouw, false, false, Bd.Id, null, null, null), zp);
            // Gives the container the Onderdelen build-up item.
            DhDbOpbouwItemRelatie.VoegToe(new DhDbOpbouwItemRelatie(ic, ONDERDELEN, 1, false, false, true, false), zp);
        }

        static DhDbEigenschap Eigenschap(Guid ao, string waarde)
        {
            // Only the object and the value vary; the item is always KLEUR.
            return new DhDbEigenschap(ao, KLEUR, waarde, (byte[])null, DhDbEigWaardeStatus.DhOnbepaald, true, false, false, false, null, null, null, null);
        }

        static void Schrijf(Guid zp, IEnumerable<string> namen)
        {
            // Makes sure the library records exist before any object refers to KLEUR or to the
            // part items.
            Bibliotheek(zp);
            // Part items are read once, before the loop; the First call below throws if a part
            // class has no item.
            var doItems = DhDbItem.LeesLijst(DhDbItemType.Deelobject, zp).Select(i => i.Record).ToList();
            foreach (string naamSoort in namen)
            {
                // Last returns the whole argument when there is no colon: wand gives naam and
                // soort wand, wand:beton gives soort beton, and a:b:c gives naam a and soort c.
                string naam = naamSoort.Split(':')[0], soort = naamSoort.Split(':').Last();
                Guid id = Object(Bd.Id, naam, DhDbAlgObjectType.Bouwobject, zp);
                DhDbEigenschap.VoegToe(Eigenschap(id, "rood " + naam), zp);
                foreach (DhDbKlasse dot in Dots)
                {
                    // Ensures the part class's container; because its id is fixed, this adds
                    // nothing after the first name.
                    Object(dot.Id, "IC " + dot.KlasseEnum, DhDbAlgObjectType.ItemContainerDeelobject, zp);
                    Guid item = doItems.First(i => i.KlasseId == dot.Id).Id;
                    // Only the Soort part is named per argument. Every other part is named after
                    // its class in lower case, so Object finds the same part again and all
                    // building objects share it, e.g. one part named bdms if that class exists.
                    Guid deel = Object(dot.Id, dot.KlasseEnum == DhDbKlasseEnum.BDSO ? soort : dot.KlasseEnum.ToString().ToLower(), DhDbAlgObjectType.Deelobject, zp);
                    // Links the building object, the part item and the part object.
                    DhDbDeelobjectRelatie.VoegToe(new DhDbDeelobjectRelatie(id, item, deel), zp);
                }
                // Read back from the database rather than printed from the inputs.
                Console.WriteLine("geschreven: " + Beschrijf(DhDbAlgObject.Lees(id, zp).Record, zp));
            }
        }

        static void Opbouw(Guid zp, string boven, IEnumerable<string> namen)
        {
            // The top object is made if absent and gets its own build-up item relation for
            // ONDERDELEN.
            Guid id = Object(Bd.Id, boven, DhDbAlgObjectType.Bouwobject, zp);
            DhDbOpbouwItemRelatie.VoegToe(new DhDbOpbouwItemRelatie(id, ONDERDELEN, 1, false, false, true, false), zp);
            // The list is read after BOVEN exists, so BOVEN itself can be named; Single throws for
            // a name that matches no building object or more than one.
            var bos = Objecten(Bd.Id, DhDbAlgObjectType.Bouwobject, zp);
            foreach (string naam in namen)
                DhDbOpbouwRelatie.VoegToe(new DhDbOpbouwRelatie(id, ONDERDELEN, bos.Single(a => a.Naam == naam).Id, false), zp);
            Console.WriteLine("geschreven: " + Beschrijf(DhDbAlgObject.Lees(id, zp).Record, zp));
        }

        static string Beschrijf(DhDbAlgObject bo, Guid zp)
        {
            string tekst = bo.Naam + " " + bo.AlgObjectType;
            if (DhDbEigenschap.Bestaat(bo.Id, KLEUR, zp)) tekst += " kleur=" + DhDbEigenschap.Lees(bo.Id, KLEUR, zp).Record.Waarde;
            // Wildcard ids fetch every part relation of the object, whatever the item or part.
            var delen = DhDbDeelobjectRelatie.LeesLijst(bo.Id, DhDbDataManager.WildCardGuid, DhDbDataManager.WildCardGuid, zp);
            if (delen.Count > 0) tekst += " delen=" + string.Join(",", delen.Select(d => DhDbAlgObject.Lees(d.Record.DeelobjectId, zp).Record.Naam).OrderBy(n => n));
            // Only the ONDERDELEN build-up is listed; names are sorted so the output does not
            // depend on storage order.
            var opbouw = DhDbOpbouwRelatie.LeesLijst(bo.Id, ONDERDELEN, DhDbDataManager.WildCardGuid, zp);
            if (opbouw.Count > 0) tekst += " opbouw=" + string.Join(",", opbouw.Select(o => DhDbAlgObject.Lees(o.Record.OnderBouwobjectId, zp).Record.Naam).OrderBy(n => n));
            return tekst;
        }

        static void Lees(string map)
        {
            // Opened read-only; Merge also calls this to show the target.
            Guid zp = Open(map, true);
            foreach (DhDbAlgObject bo in Objecten(Bd.Id, DhDbAlgObjectType.Bouwobject, zp)) Console.WriteLine(Beschrijf(bo, zp));
            Sluit(zp);
        }

        static void Merge(string bron, string doel, IEnumerable<string> namen)
        {
            // Ids are collected from the source, and the source is closed before the merge, which
            // works on the folders rather than on an open database.
            Guid zp = Open(bron, true);
            // A name with no matching building object contributes no id.
            List<Guid> ids = Objecten(Bd.Id, DhDbAlgObjectType.Bouwobject, zp).Where(a => namen.Contains(a.Naam)).Select(a => a.Id).ToList();
            Sluit(zp);
            DhDbDataManager.MergeDatabasesEnFiles(bron, doel, ids, false);
            Lees(doel);
        }
    }

    /// <summary>
    /// Zoeken MAP: builds a small catalogue in a new file database in MAP (created, emptied first) and runs
    /// the in-memory search on it: criteria on kenmerk and soort, the property inheritance BO over soort-DO,
    /// value info, products comprising a BO through a filter object (also after a BO is added), the initial
    /// company set, and one search with an unknown BO.
    /// </summary>
    public static class Zoeken
    {
        /// <summary>
        /// Partition id shared by every helper; Run sets it before the first helper call and
        /// replaces it when it reopens the database.
        /// </summary>
        static Guid Zp;
        /// <summary>
        /// Name for each id made through Ao, used only for printing; BoNamen and the other lookups
        /// throw KeyNotFoundException for an id not made here.
        /// </summary>
        static readonly Dictionary<Guid, string> Namen = new Dictionary<Guid, string>();

        static Guid Ao(DhDbKlasseEnum Klasse, string Naam, DhDbAlgObjectType Type)
        {
            Guid Id = Guid.NewGuid();
            Namen[Id] = Naam;
            // The class id comes from the dictionary by enum; objects are never looked up again,
            // so each call adds a new record.
            DhDbAlgObject.VoegToe(new DhDbAlgObject(Id, AldeRenDictionary.ObjectType(Klasse).KlasseId, Naam, null, Type, 50, true, true, true, null, Guid.Empty, Guid.Empty, Guid.Empty), Zp);
            return Id;
        }

        static void Eig(Guid AoId, Guid ItemId, string Waarde)
        {
            DhDbEigenschap.VoegToe(new DhDbEigenschap(AoId, ItemId, Waarde, null, DhDbEigWaardeStatus.DhOnbepaald, true, false, false, false, null, null, null, null), Zp);
        }

        static void Deel(Guid BoId, DhDbKlasseEnum DotKlasse, Guid DoId)
        {
            // The item that links a part is the part class's DeelobjectItemGuid, so callers pass
            // the part class instead of an item.
            DhDbDeelobjectRelatie.VoegToe(new DhDbDeelobjectRelatie(BoId, AldeRenDictionary.ObjectType(DotKlasse).DeelobjectItemGuid, DoId), Zp);
        }

        /// <summary>Item containers of a BOT and its DOTs: every item and object of a class needs them.</summary>
        static Dictionary<DhDbKlasseEnum, Guid> Containers(DhDbKlasseEnum Bot, params DhDbKlasseEnum[] Dots)
        {
            var Ics = new Dictionary<DhDbKlasseEnum, Guid> { [Bot] = Ao(Bot, "IC " + Bot, DhDbAlgObjectType.ItemContainerBouwobject) };
            foreach (var Dot in Dots) Ics[Dot] = Ao(Dot, "IC " + Dot, DhDbAlgObjectType.ItemContainerDeelobject);
            return Ics;
        }

        static string BoNamen(List<iDhDbDatabaseZoekResultaat> Res)
        {
            var Lijst = new List<string>();
            foreach (var R in Res)
                if (R is DhDbDatabaseZoekResultaat Z)
                    foreach (var B in Z.BoZoekRes) if (B.BoId != Guid.Empty) Lijst.Add(Namen[B.BoId]);
            Lijst.Sort(StringComparer.Ordinal);
            return Lijst.Count == 0 ? "(geen)" : string.Join(", ", Lijst);
        }

        /// <summary>
        /// A range list holding a single value, used for the colour criterion.
        /// </summary>
        static DhBereikLijst Waarde(string W) { var L = new DhBereikLijst(); L.Waarden.Add(W); return L; }

        public static void Run(string[] args)
        {
            string Map = args.Length > 0 ? args[0] : Path.Combine(Path.GetTempPath(), "zoeken");
            // Any earlier folder is removed, so the database is always created in an empty folder.
            if (Directory.Exists(Map)) Directory.Delete(Map, true);
            Directory.CreateDirectory(Map);

            DhDbDataManager.ApplicatieInit(DhDbDataManager.DhDbApplicatieType.TestApplicatie01);
            DhDbKluis2Manager.LoginUser("zoeken");
            Zp = DhDbKluis2Manager.OpenNieuweSinglePartitieFileDatabaseEnPartitie("zoeken", Map, DhDbKluis2Manager.DhDbDbPartitieType.Hoofd, DhDbKluis2Manager.eDhDbDatabaseUpgradenActie.NietUpgraden, 0);
            // One forced mutation series stays open through building and searching, and is closed
            // only after the search session and the partition group.
            DhDbKluis2Manager.OpenPartitieMutatieReeksForceer(Zp);

            Ao(DhDbKlasseEnum.MOD, "model", DhDbAlgObjectType.ModelInfo);
            // Sfeer (SFN) objects: a kenmerk and a soort with a colour; the BO "sfeer blauw" overrides its colour.
            var SfnIcs = Containers(DhDbKlasseEnum.SFN, DhDbKlasseEnum.SFNSO, DhDbKlasseEnum.SFNKM);
            Guid Kleur = Guid.NewGuid();
            // The kleur item belongs to the soort class SFNSO, so soort objects carry the colour.
            DhDbItem.VoegToe(new DhDbItem(Kleur, DhDbItemType.Eigenschap, "kleur", null, eItemWaardeType.DhString, true, true, AldeRenDictionary.ObjectType(DhDbKlasseEnum.SFNSO).KlasseId, null, null, null), Zp);
            // The soort container gets the kleur property with a null value.
            Eig(SfnIcs[DhDbKlasseEnum.SFNSO], Kleur, null);
            // One kenmerk object, shared by all three sferen.
            Guid Km = Ao(DhDbKlasseEnum.SFNKM, "standaard", DhDbAlgObjectType.Deelobject);
            var Bos = new List<Guid>();
            var Sos = new List<Guid>();
            foreach (string K in new[] { "rood", "blauw", "groen" })
            {
                Guid So = Ao(DhDbKlasseEnum.SFNSO, "soort " + K, DhDbAlgObjectType.Deelobject);
                Eig(So, Kleur, K);
                Sos.Add(So);
                Guid Bo = Ao(DhDbKlasseEnum.SFN, "sfeer " + K, DhDbAlgObjectType.Bouwobject);
                Deel(Bo, DhDbKlasseEnum.SFNSO, So);
                Deel(Bo, DhDbKlasseEnum.SFNKM, Km);
                Bos.Add(Bo);
            }
            // Bos[1] is sfeer blauw; its own value paars differs from its soort's blauw, which the
            // colour searches compare.
            Eig(Bos[1], Kleur, "paars");

            // Product (BD) "wand" whose build-up holds a filter object: any sfeer of soort rood.
            var BdDots = new[] { DhDbKlasseEnum.BDKM, DhDbKlasseEnum.BDMS, DhDbKlasseEnum.BDSO, DhDbKlasseEnum.BDOPB, DhDbKlasseEnum.BDPA };
            var BdIcs = Containers(DhDbKlasseEnum.BD, BdDots);
            Guid OpbItem = Guid.NewGuid();
            // The build-up item sfeer belongs to the BDOPB part class.
            DhDbItem.VoegToe(new DhDbItem(OpbItem, DhDbItemType.Opbouw, "sfeer", null, eItemWaardeType.DhOpbouw, false, false, AldeRenDictionary.ObjectType(DhDbKlasseEnum.BDOPB).KlasseId, null, null, null), Zp);
            DhDbOpbouwItemRelatie.VoegToe(new DhDbOpbouwItemRelatie(BdIcs[DhDbKlasseEnum.BDOPB], OpbItem, 1, false, false, false, false), Zp);
            // The filter object carries only the soort rood part, standing for any sfeer with that
            // soort.
            Guid Filter = Ao(DhDbKlasseEnum.SFN, "filter soort rood", DhDbAlgObjectType.FilterBouwobject);
            Deel(Filter, DhDbKlasseEnum.SFNSO, Sos[0]);
            Guid Wand = Ao(DhDbKlasseEnum.BD, "wand", DhDbAlgObjectType.Bouwobject);
            Guid WandOpbouw = Guid.Empty;
            foreach (var K in BdDots)
            {
                Guid Do = Ao(K, "wand " + K, DhDbAlgObjectType.Deelobject);
                // The BDOPB part is kept, because the build-up relation to the filter hangs on it.
                if (K == DhDbKlasseEnum.BDOPB) WandOpbouw = Do;
                Deel(Wand, K, Do);
            }
            DhDbOpbouwItemRelatie.VoegToe(new DhDbOpbouwItemRelatie(WandOpbouw, OpbItem, 1, false, false, false, false), Zp);
            DhDbOpbouwRelatie.VoegToe(new DhDbOpbouwRelatie(WandOpbouw, OpbItem, Filter, true), Zp);

            // Companies (BED): one with function, name and soort, one without parts (no EBO, so not listed).
            Containers(DhDbKlasseEnum.BED, DhDbKlasseEnum.BEDFNC, DhDbKlasseEnum.BEDNM, DhDbKlasseEnum.BEDSO);
            Guid Bed = Ao(DhDbKlasseEnum.BED, "Jansen BV", DhDbAlgObjectType.Bouwobject);
            Deel(Bed, DhDbKlasseEnum.BEDFNC, Ao(DhDbKlasseEnum.BEDFNC, "aannemer", DhDbAlgObjectType.Deelobject));
            Deel(Bed, DhDbKlasseEnum.BEDNM, Ao(DhDbKlasseEnum.BEDNM, "Jansen", DhDbAlgObjectType.Deelobject));
            Deel(Bed, DhDbKlasseEnum.BEDSO, Ao(DhDbKlasseEnum.BEDSO, "bv", DhDbAlgObjectType.Deelobject));
            // Made without parts.
            Ao(DhDbKlasseEnum.BED, "Leeg BV", DhDbAlgObjectType.Bouwobject);
            Console.WriteLine("catalogus in " + Map + ": sfeer rood/blauw(paars)/groen, wand (opbouw: filter soort rood), Jansen BV, Leeg BV");

            Guid Groep = DhDbKluis2Manager.OpenDatabasePartitieGroep("zoeken", Zp);
            // Searches run through this session in the partition group while the mutation series
            // is still open.
            Guid Zs = DhDbKluis2Manager.OpenZoekSessieInDbPartitieGroep("zoeken", Groep, false, false);
            var Sfn = new DhDbZoekApi.DhDbGeefZoekResultaatZoekDeelOpdracht(new List<DhDbKlasseEnum> { DhDbKlasseEnum.SFN }, false, false);
            var Bd = new DhDbZoekApi.DhDbGeefZoekResultaatZoekDeelOpdracht(new List<DhDbKlasseEnum> { DhDbKlasseEnum.BD }, false, false);
            // Local functions build a fresh command object for every sequence.
            DhDbZoekApi.iDhDbZoekDeelOpdracht Reset() => new DhDbZoekApi.DhDbResetZoekDeelOpdracht();
            DhDbZoekApi.iDhDbZoekDeelOpdracht Kenmerk() => new DhDbZoekApi.DhDbDeelObjectCriteriumZoekDeelOpdracht(DhDbKlasseEnum.SFNKM, true, Km);
            DhDbZoekApi.iDhDbZoekDeelOpdracht Propageer() => new DhDbZoekApi.DhDbPropageerZoekDeelOpdracht();
            // Criterion on the kleur item of the soort objects, compared against one value.
            DhDbZoekApi.iDhDbZoekDeelOpdracht KleurIs(string W) => new DhDbZoekApi.DhDbBereikCriteriumMetSoortDosZoekDeelOpdracht(DhDbKlasseEnum.SFNSO, Kleur, Sos, Waarde(W), false);

            // Each sequence starts with Reset, narrows by criteria with a Propageer after each,
            // and ends with a result command such as Sfn.
            Console.WriteLine("kenmerk standaard:              " + BoNamen(DhDbZoekApi.VerwerkZoekDeelOpdrachten(Zs, Reset(), Kenmerk(), Propageer(), Sfn)));
            foreach (string W in new[] { "rood", "blauw", "paars" })
                Console.WriteLine(("kenmerk standaard, kleur " + W + ":").PadRight(32) + BoNamen(DhDbZoekApi.VerwerkZoekDeelOpdrachten(Zs, Reset(), Kenmerk(), Propageer(), KleurIs(W), Propageer(), Sfn)));
            // Only the property-info entries of the results are printed, each value with its
            // frequency.
            foreach (var R in DhDbZoekApi.VerwerkZoekDeelOpdrachten(Zs, Reset(), Kenmerk(), Propageer(), new DhDbZoekApi.DhDbGeefEigenschapInfoZoekDeelOpdracht(DhDbKlasseEnum.SFNSO, Kleur, Sos, true)))
                if (R is DhDbDatabaseEigenschapInfo Info)
                    Console.WriteLine("waarden van kleur:              " + string.Join(", ", Info.WaardenLijst.Select(W => W.Waarde + " x" + W.Frequentie)));
            Console.WriteLine("sfeer rood heeft precies 1 EBO: " + DhDbZoekApi.BouwobjectHeeftExact1Ebo(Bos[0], Zp));

            Console.WriteLine("kenmerk standaard, niet rood:   " + BoNamen(DhDbZoekApi.VerwerkZoekDeelOpdrachten(Zs, Reset(), Kenmerk(), Propageer(), new DhDbZoekApi.DhDbNegatiefDeelObjectCriteriumZoekDeelOpdracht(DhDbKlasseEnum.SFNSO, Sos[0]), Propageer(), Sfn)));
            foreach (var R in DhDbZoekApi.VerwerkZoekDeelOpdrachten(Zs, Reset(), Kenmerk(), Propageer(), new DhDbZoekApi.DhDbGeefDoInfoZoekDeelOpdracht(DhDbKlasseEnum.SFNSO, true)))
                if (R is DhDbDatabaseDoInfo DoInfo)
                    Console.WriteLine("soorten:                        " + string.Join(", ", DoInfo.DoInfoList.Select(D => D.ZkDoBasisInfo.Naam + " x" + D.Frequentie)));
            Console.WriteLine("sferen in de opbouw van wand:   " + BoNamen(DhDbZoekApi.VerwerkZoekDeelOpdrachten(Zs, Reset(), new DhDbZoekApi.DhDbZoekVanuitOpbouwZoekDeelOpdracht(WandOpbouw, OpbItem), Sfn)));
            // Returns the id through which sfeer rood is in wand's build-up and sets Gevonden; the
            // parts passed are sfeer rood's own, Km and Sos[0].
            Guid Fiat = DhDbZoekApi.GeefFiatteerderVanEboInOpbouw(WandOpbouw, OpbItem, Bos[0], new[] { Km, Sos[0] }, true, out bool Gevonden, Zp);
            Console.WriteLine("sfeer rood staat in wand door:  " + Namen[Fiat]);
            // Only Gevonden is used here, for sfeer blauw with its parts Km and Sos[1].
            DhDbZoekApi.GeefFiatteerderVanEboInOpbouw(WandOpbouw, OpbItem, Bos[1], new[] { Km, Sos[1] }, false, out Gevonden, Zp);
            Console.WriteLine("sfeer blauw staat in wand:      " + Gevonden);
            // Runs for sfeer rood and sfeer blauw.
            for (int i = 0; i < 2; i++)
                Console.WriteLine(("producten met " + Namen[Bos[i]] + ":").PadRight(32) + BoNamen(DhDbZoekApi.VerwerkZoekDeelOpdrachten(Zs, Reset(), new DhDbZoekApi.DhDbZoekOmvattendeProductenZoekDeelOpdracht(Bos[i], 0, null), Bd)));
            // Added after the session opened, to show whether the open session sees it.
            Guid Nieuw = Ao(DhDbKlasseEnum.SFN, "sfeer rood 2", DhDbAlgObjectType.Bouwobject);
            Deel(Nieuw, DhDbKlasseEnum.SFNSO, Sos[0]);
            Deel(Nieuw, DhDbKlasseEnum.SFNKM, Km);
            Console.WriteLine("producten met sfeer rood 2 (na openen toegevoegd): " + BoNamen(DhDbZoekApi.VerwerkZoekDeelOpdrachten(Zs, Reset(), new DhDbZoekApi.DhDbZoekOmvattendeProductenZoekDeelOpdracht(Nieuw, 0, null), Bd)));

            DhDbZoekApi.GeefInitieleBedrijvenSet(out var Bedrijven, out var BedrijfDos, Zp);
            foreach (var B in Bedrijven.Where(B => B.BoId != Guid.Empty))
            {
                // A company's parts run from its DoIndex up to the next entry's DoIndex: DoIndex 0
                // with a next DoIndex of 3 takes BedrijfDos[0] to [2]. So every company entry
                // needs an entry after it.
                int Volgende = Bedrijven[Bedrijven.IndexOf(B) + 1].DoIndex;
                Console.WriteLine("bedrijf " + Namen[B.BoId] + ": " + string.Join(", ", BedrijfDos.Skip(B.DoIndex).Take(Volgende - B.DoIndex).Select(D => Namen[D.DoId])));
            }

            Guid Onbekend = Guid.NewGuid();
            try
            {
                // If this search does not throw, a second sequence without Reset asks for the BD
                // result.
                DhDbZoekApi.VerwerkZoekDeelOpdrachten(Zs, Reset(), new DhDbZoekApi.DhDbZoekOmvattendeProductenZoekDeelOpdracht(Onbekend, 0, null), Bd);
                Console.WriteLine("producten met een onbekend BO: " + BoNamen(DhDbZoekApi.VerwerkZoekDeelOpdrachten(Zs, Bd)));
            }
            catch (DhDbException e) { Console.WriteLine("producten met een onbekend BO: " + e.Tag + ": " + e.Message); }
            // Only the exception matters here; its Tag and inner message are printed.
            try { DhDbZoekApi.BouwobjectHeeftExact1Ebo(Onbekend, Zp); }
            catch (DhDbException e) { Console.WriteLine("EBO's van een onbekend BO: " + e.Tag + " (" + e.InnerException?.Message + ")"); }

            // Closed in reverse order of opening; the database is closed by the id that
            // GeefDbIdVoorZPid derives from the partition id.
            DhDbKluis2Manager.CloseZoekSessie(Zs);
            DhDbKluis2Manager.CloseDatabasePartitieGroep(Groep);
            DhDbKluis2Manager.ClosePartitieMutatieReeksForceer(Zp);
            DhDbKluis2Manager.CloseDatabase(DhDbKluis2Manager.GeefDbIdVoorZPid(Zp));

            // The stored catalogue, read back into memory in search mode (read-only).
            Zp = DhDbKluis2Manager.OpenBestaandeSinglePartitieDatabaseEnPartitie("zoeken", Map, false, false, true, false, DhDbKluis2Manager.DhDbDbPartitieType.Hoofd, true,
                DhDbKluis2Manager.eDhDbDatabaseUpgradenActie.NietUpgraden, 0, out bool IsBinFile, out bool AlleenLezen);
            Groep = DhDbKluis2Manager.OpenDatabasePartitieGroep("zoeken", Zp);
            Zs = DhDbKluis2Manager.OpenZoekSessieInDbPartitieGroep("zoeken", Groep, false, false);
            // Nieuw and the names in Namen still apply after reopening, because the records were
            // stored in the file.
            Console.WriteLine("heropend (alleen lezen " + AlleenLezen + "), kenmerk standaard, kleur rood: " + BoNamen(DhDbZoekApi.VerwerkZoekDeelOpdrachten(Zs, Reset(), Kenmerk(), Propageer(), KleurIs("rood"), Propageer(), Sfn)));
            Console.WriteLine("heropend, producten met sfeer rood 2: " + BoNamen(DhDbZoekApi.VerwerkZoekDeelOpdrachten(Zs, Reset(), new DhDbZoekApi.DhDbZoekOmvattendeProductenZoekDeelOpdracht(Nieuw, 0, null), Bd)));
            DhDbKluis2Manager.CloseZoekSessie(Zs);
            DhDbKluis2Manager.CloseDatabasePartitieGroep(Groep);
            DhDbKluis2Manager.CloseDatabase(DhDbKluis2Manager.GeefDbIdVoorZPid(Zp));
        }
    }
}
