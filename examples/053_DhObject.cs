/*
 * Runs one of four object-model demos chosen by the first argument, after setting the application
 * type and the support folder and calling DhDll.Opstarten. Maak builds the model that the db,
 * bestand and wuid modes share. It creates one Kleur container item, and every Soort object gets
 * its own dependent item of it. Nieuw, ContainerItem and Zet each add a fresh object or item to
 * the model and mark it DhNieuw. Toon and Delen print the building objects sorted by name, with
 * their part names resolved through the model. Methode builds its own single-object model to
 * evaluate a formula.
 */
using System;
using System.IO;
using System.Linq;
using DhDbData;
using DhDbData.Kluis2;
using DhDocument;
using DhObject;
using DorviNo;
using LorsaLin;
using DhDll = DhObject.DhDll;

namespace Examples
{
    /// <summary>
    /// Objectmodel db MAP NAAM=KLEUR...     : a new object database in MAP; per NAAM a building object (Bouwdeel) with a part Soort that has
    ///                                       the property Kleur, and a part Kenmerk; saved through DhObjectDocument, read back, searched, one
    ///                                       deleted, read again; then read from source and read incompletely (objects fetched when asked for).
    /// Objectmodel bestand MAP NAAM=KLEUR... : the same model exported to MAP/model.xml and MAP/model.bin and imported from both.
    /// Objectmodel methode FORMULE NAAM=WAARDE...: a property computed from the other properties by the formula (DhMethodeEval).
    /// Objectmodel wuid MAP NAAM=KLEUR...   : per NAAM an instance of the building object (its Soort is "wit"), Kleur set to KLEUR, written to
    ///                                       MAP/NAAM.binwuid and .xmlwuid, read back; the instance read back converted into a building object.
    /// </summary>
    public static class Objectmodel
    {
        public static void Run(string[] args)
        {
            // The application type and the support folder are both set before DhDll.Opstarten
            // runs.
            DhDll.ApplicatieType = DhDbDataManager.DhDbApplicatieType.TestApplicatie01;
            // In "methode" mode args[1] is the formula, not a folder, so the temporary folder is
            // used; every other mode makes args[1] absolute.
            string map = args[0] == "methode" ? Path.GetTempPath() : Path.GetFullPath(args[1]);
            Directory.CreateDirectory(map);
            DhDbFiler.SupportDirPad = map;
            DhDll.Opstarten();
            // Registers a callback that ignores both the path and the list it is given.
            DhDbDataManager.ZetCallbackGeefGebruikteBestandenInRecept((pad, lijst) => { });
            // The NAME=VALUE pairs start at the third argument. "muur=rood" splits into
            // ["muur","rood"]. An argument without '=' gives one element, and indexing d[1] on it
            // throws IndexOutOfRangeException. For "a=b=c" only the first two parts are used.
            var paren = args.Skip(2).Select(a => a.Split('=')).ToList();
            // An unknown mode does nothing beyond the startup above.
            switch (args[0])
            {
                case "db": Db(map, paren); break;
                case "bestand": Bestand(map, paren); break;
                case "methode": Methode(args[1], paren); break;
                case "wuid": Wuid(map, paren); break;
            }
        }

        /// <summary>Building objects of class Bouwdeel, each with a Soort part holding its colour and a Kenmerk part.</summary>
        static DhModel Maak(System.Collections.Generic.List<string[]> paren)
        {
            var model = new DhModel();
            // Created once per model, so every Soort object's Kleur is a dependent of this one
            // container item.
            DhItemEigenschap kleur = ContainerItem(model, DhDbKlasseEnum.BDSO, "Kleur", eItemWaardeType.DhString);
            foreach (string[] d in paren)
            {
                // For "muur=rood" this makes "muur" (BD), "soort muur" (BDSO) holding Kleur
                // "rood", and "kenmerk muur" (BDKM), with the last two attached to "muur" as part
                // objects.
                DhDbObject bo = Nieuw(model, DhDbKlasseEnum.BD, d[0]);
                DhDbObject soort = Nieuw(model, DhDbKlasseEnum.BDSO, "soort " + d[0]);
                Zet(soort, kleur, d[1]);
                ((DhBouwObject)bo).VoegDeelObjectToe((DhDeelObject)soort);
                ((DhBouwObject)bo).VoegDeelObjectToe((DhDeelObject)Nieuw(model, DhDbKlasseEnum.BDKM, "kenmerk " + d[0]));
            }
            return model;
        }

        static DhItemEigenschap ContainerItem(DhModel model, DhDbKlasseEnum klasse, string naam, eItemWaardeType type)
        {
            // Each call gets a new ObjectId, so later code finds the Kleur item by its name and
            // then uses that id.
            var item = new DhItemEigenschap(Guid.NewGuid()) { Naam = naam, WaardeType = type };
            model.GeefItemContainer(klasse).Items.Add(item);
            item.WijzigStatus = eWijzigStatus.DhNieuw;
            return item;
        }

        static DhDbObject Nieuw(DhModel model, DhDbKlasseEnum klasse, string naam)
        {
            DhDbObject o = DhModel.MaakObject(klasse);
            o.NaamTaalRegel = "";
            o.Naam = naam;
            model.Objecten.Add(o);
            o.WijzigStatus = eWijzigStatus.DhNieuw;
            return o;
        }

        static DhItem Zet(DhDbObject o, DhItem containerItem, object waarde)
        {
            // The dependent item is made from the container item itself, added to the object,
            // marked new, and only then given its value.
            DhItem i = containerItem.MaakAfhankelijkItem(containerItem);
            o.Items.Add(i);
            i.WijzigStatus = eWijzigStatus.DhNieuw;
            i.Waarde = waarde;
            return i;
        }

        /// <summary>
        /// Reads a relation's Guids at indices 0 to Count-1; an empty relation yields nothing.
        /// </summary>
        static System.Collections.Generic.IEnumerable<Guid> Ids(DhRelatie r) { return Enumerable.Range(0, r.Count).Select(k => r[k]); }

        static string Delen(DhModel model, DhBouwObject o)
        {
            // Gathers the ids from every part-object relation, resolves each to its name, sorts
            // them and joins with commas, e.g. "kenmerk muur,soort muur".
            return string.Join(",", o.GeefDeelObjectItems().Cast<DhItem>().SelectMany(i => Ids((DhRelatie)i.Waarde)).Select(g => model[g].NaamZonderTaalRegel).OrderBy(n => n));
        }

        static void Toon(string kop, DhModel model)
        {
            Console.WriteLine(kop + ":");
            // The Kleur item's id is looked up by name in the BDSO container; the null-conditional
            // below prints an empty value where an object yields no item for that id.
            Guid kleur = model.GeefItemContainer(DhDbKlasseEnum.BDSO).Items["Kleur"].ObjectId;
            // Sorting by name keeps the printed order independent of the model's order.
            foreach (DhDbObject o in model.GeefObjecten(DhDbKlasseEnum.BD).Cast<Guid>().Select(id => model[id]).OrderBy(o => o.NaamZonderTaalRegel))
                Console.WriteLine("  " + o.NaamZonderTaalRegel + ": Kleur=" + o.Items[kleur]?.Waarde + ", delen=" + Delen(model, (DhBouwObject)o));
        }

        static void Db(string map, System.Collections.Generic.List<string[]> paren)
        {
            // The returned Guid serves as both the database id and the partition id in the
            // writer-group call, and later as the group id of the incomplete model.
            Guid db = DhDbKluis2Manager.OpenNieuweSinglePartitieFileDatabaseEnPartitie("model", map, DhDbKluis2Manager.DhDbDbPartitieType.Hoofd, DhDbKluis2Manager.eDhDbDatabaseUpgradenActie.NietUpgraden, 0);
            DhDbKluis2Manager.ZetPartitieWriterGroep(db, db, DhDbDBPartitieWriterInfo.eDhDbDBPartitieWriterGroep.VulProgramma);
            string pad = Path.Combine(map, "model.xml");
            DhModel nieuw = Maak(paren);
            nieuw.DatabaseId = db;
            var doc = new DhObjectDocument { DatabaseId = db, BestandsNaam = pad, Inhoud = nieuw };
            DhResultaat r = doc.Opslaan();
            Console.WriteLine("opslaan: " + r.Resultaat + " " + r.Melding);
            DhDocumentBeheer.VerwijderCache();
            // The first read sets only the file name, and just its Melding is printed; the same
            // document is then given the database id and read again.
            var terug = new DhObjectDocument { BestandsNaam = pad };
            Console.WriteLine("lezen zonder database: " + terug.Lezen().Melding);
            terug.DatabaseId = db;
            Console.WriteLine("lezen: " + terug.Lezen().Resultaat);
            var model = (DhModel)terug.Inhoud;
            Toon("gelezen", model);
            // With no pairs, paren[0] throws ArgumentOutOfRangeException.
            string eerste = paren[0][0];
            Console.WriteLine("zoek '" + eerste + "': " + model.GeefObjecten(eerste, DhDbKlasseEnum.BD).Count);
            // If several building objects share the name, only the first is deleted.
            Guid weg = model.GeefObjecten(eerste, DhDbKlasseEnum.BD).Cast<Guid>().First();
            // Attempts to delete the first part object of that building object; only a DhException
            // is caught and printed.
            try { model.VerwijderObject(((DhBouwObject)model[weg]).GeefDeelObjectItems().Cast<DhItem>().SelectMany(i => Ids((DhRelatie)i.Waarde)).First()); }
            catch (DhException e) { Console.WriteLine("deelobject verwijderen: " + e.Message); }
            model.VerwijderObject(weg);
            // The document read above is saved again, now holding the model minus the deleted
            // building object.
            r = terug.Opslaan();
            Console.WriteLine("opslaan na verwijderen: " + r.Resultaat + " " + r.Melding);
            DhDocumentBeheer.VerwijderCache();
            var weer = new DhObjectDocument { DatabaseId = db, BestandsNaam = pad };
            weer.Lezen();
            Toon("opnieuw gelezen", (DhModel)weer.Inhoud);
            // The source model points at the model just reread and then reads from the database.
            var bron = new DhModel { BronModel = (DhModel)weer.Inhoud };
            bron.LezenUitBron(db);
            // With a single pair its only building object was deleted above, so First throws
            // InvalidOperationException here.
            Guid blijft = ((DhModel)weer.Inhoud).GeefObjecten(DhDbKlasseEnum.BD).Cast<Guid>().First();
            // The ?. prints an empty name where the source model yields nothing for that id.
            Console.WriteLine("uit bron gelezen: " + bron.Objecten.Count + " objecten (item containers, model info), " + bron[blijft]?.NaamZonderTaalRegel + " uit het bronmodel");
            var incompleet = new DhModel { DatabaseId = db, DatabaseGroepId = db };
            // The incomplete model is given only the database and group ids before reading; its
            // object count and the lookup of the remaining id are printed.
            incompleet.LezenIncompleet(false);
            Console.WriteLine("incompleet gelezen: " + incompleet.Objecten.Count + " objecten, " + incompleet[blijft]?.NaamZonderTaalRegel + " op verzoek uit de database");
            Toon("incompleet gelezen", incompleet);
            DhDbKluis2Manager.CloseDatabase(db);
        }

        static void Bestand(string map, System.Collections.Generic.List<string[]> paren)
        {
            // One model is built and exported to both files, so the two imports can be compared.
            DhModel model = Maak(paren);
            foreach (string naam in new[] { "model.xml", "model.bin" })
            {
                string pad = Path.Combine(map, naam);
                new DhObjectDocument { BestandsNaam = pad, Inhoud = model }.Exporteren();
                DhDocumentBeheer.VerwijderCache();
                var doc = new DhObjectDocument { BestandsNaam = pad };
                DhResultaat r = doc.Importeren();
                // The file length is read after importing, from the file that Exporteren wrote.
                Console.WriteLine(naam + " (" + new FileInfo(pad).Length + " bytes): " + r.Resultaat + " " + r.Melding);
                Toon("  ingelezen", (DhModel)doc.Inhoud);
                DhDocumentBeheer.VerwijderCache();
            }
            // Importing a path that does not exist prints only the result's Melding; there is no
            // catch around this call.
            var fout = new DhObjectDocument { BestandsNaam = Path.Combine(map, "bestaatniet.bin") };
            Console.WriteLine("bestaatniet.bin: " + fout.Importeren().Melding);
        }

        static void Methode(string formule, System.Collections.Generic.List<string[]> paren)
        {
            var model = new DhModel();
            // This model holds a single building object, "wand", that carries every input and the
            // result.
            DhDbObject bo = Nieuw(model, DhDbKlasseEnum.BD, "wand");
            foreach (string[] d in paren)
                Zet(bo, ContainerItem(model, DhDbKlasseEnum.BD, d[0], eItemWaardeType.DhDouble), double.Parse(d[1], System.Globalization.CultureInfo.InvariantCulture));
            // Uitkomst is added to the BD container before MergeVariabelen runs, as the inputs
            // are.
            DhItemEigenschap uitkomst = ContainerItem(model, DhDbKlasseEnum.BD, "Uitkomst", eItemWaardeType.DhDouble);
            var methode = new DhMethodeEval { Expressie = formule };
            uitkomst.Methode = methode;
            // The merge runs after every input item is in the BD container, so all NAME items are
            // present in the container passed in.
            methode.MergeVariabelen(null, model.GeefItemContainer(DhDbKlasseEnum.BD), true);
            // The result item starts with a null value; printing shows "(geen)" if it is still
            // null after the status pass.
            DhItem u = Zet(bo, uitkomst, null);
            bo.BepaalItemWaardeStatussen(false);
            // Prints each variable's name and whether Mapping holds a non-null entry for it.
            Console.WriteLine("variabelen: " + string.Join(", ", methode.Variabelen.Cast<DhBasisVariabele>().Select(v => v.Naam + "->" + (methode.Mapping[v.Naam] != null))));
            Console.WriteLine("Uitkomst = " + (u.Waarde ?? "(geen)") + " [" + DhWaarde.StatusToString(u.WaardeStatus) + "]");
            object w = null;
            // w starts as null and is passed by ref to the test run; only the result and its
            // message are printed.
            DhResultaat test = methode.VoerTestUit(bo, eRefWaardeIndicatie.WaardeIndicatie, ref w);
            Console.WriteLine("test: " + test.Resultaat + " " + test.Melding);
        }

        static void Wuid(string map, System.Collections.Generic.List<string[]> paren)
        {
            // Every Soort gets Kleur "wit" whatever colour was given; the given colour is set on
            // the instance. For "deur=rood" the catalogue says "wit" and the instance is set to
            // "rood".
            DhModel model = Maak(paren.Select(d => new[] { d[0], "wit" }).ToList());
            Guid kleur = model.GeefItemContainer(DhDbKlasseEnum.BDSO).Items["Kleur"].ObjectId;
            foreach (string[] d in paren)
            {
                var bo = (DhBouwObject)model[model.GeefObjecten(d[0], DhDbKlasseEnum.BD).Cast<Guid>().First()];
                var delen = new DhBasisGuidLijst();
                // Collects the ids from all the building object's part relations into the list the
                // instance is built from.
                foreach (Guid g in bo.GeefDeelObjectItems().Cast<DhItem>().SelectMany(i => Ids((DhRelatie)i.Waarde))) delen.Add(g);
                var inst = new DhInstantieDefinitie(model, bo.ObjectId, delen);
                inst.WijzigStatus = eWijzigStatus.DhNieuw;
                // Concatenation runs left to right, so setting Kleur to the integer 1 is attempted
                // before the string value, and both results are printed.
                Console.WriteLine(d[0] + ": Kleur zetten op 1 " + inst.ZetEigenschap("Kleur", 1) + ", op " + d[1] + " " + inst.ZetEigenschap("Kleur", d[1]));
                foreach (string ext in new[] { ".binwuid", ".xmlwuid" })
                {
                    string pad = Path.Combine(map, d[0] + ext);
                    inst.WriteWuid(pad);
                    // A fresh instance reads each file against the same model, so BronVerwijzing
                    // can be resolved through model.
                    var terug = new DhInstantieDefinitie();
                    DhResultaten r = terug.ReadWuid(pad, model);
                    // gelukt is passed by ref to GeefEigenschap; its value afterwards is not
                    // printed.
                    bool gelukt = false;
                    // Only the instance read from the .binwuid file is converted into building
                    // objects.
                    if (ext == ".binwuid")
                    {
                        var conv = new DhInstantieNaarBouwObject(model);
                        conv.Converteer(terug);
                        foreach (DhBouwObject nb in conv.NieuweBouwObjecten) Console.WriteLine("  als bouwobject: Kleur " + nb.Items[kleur]?.Waarde + ", delen " + Delen(model, nb));
                    }
                    Console.WriteLine("  " + Path.GetFileName(pad) + ": " + r.Count + " meldingen" + string.Concat(Enumerable.Range(0, r.Count).Select(k => " [" + r[k].Melding + "]")) + ", bouwobject " + model[terug.BronVerwijzing]?.NaamZonderTaalRegel + ", Kleur " + terug.GeefEigenschap("Kleur", ref gelukt) + ", delen " + terug.GeefDeelObjectItems().Count);
                }
            }
            // Reading a file that does not exist is expected to raise DhException, which is caught
            // and printed.
            try { new DhInstantieDefinitie().ReadWuid(Path.Combine(map, "bestaatniet.binwuid"), model); }
            catch (DhException e) { Console.WriteLine("bestaatniet.binwuid: " + e.Message); }
        }
    }
}
