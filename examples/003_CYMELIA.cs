/*
 * Builds a throwaway catalogue of building parts in a new database, then drives the search,
 * building-model, build-up-tree, update and rent-point APIs against it from the command line. Run
 * dispatches on the first argument. The model, opbouw and zoek subcommands first write the
 * catalogue with MaakCatalogus, then open that folder with Zoektocht.Initieer and close it with
 * Zoektocht.Sluit at the end, so the catalogue must be saved before the search opens it. Keuzes,
 * Instanties and ToonTak turn search, model and tree state into console lines. Exceptions from any
 * subcommand are caught in Run and printed with their inner chain.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CYMELIA;
using DhDbData;
using DhDbData.MemoryDb;
using DorviNo;
using LorsaLin;
using DhDocument;
using DhObject;

namespace Examples
{
    /// <summary>
    /// Cymelia zoek MAP NAAM:SOORT... -- TERM... : a catalogue of building parts (class BD; per NAAM one with its Soort part SOORT and
    ///                                  the kenmerk "standaard") in a new database in MAP, opened by the search (Zoektocht), searched
    ///                                  by class (the object types and their products) and by keyword (the terms holding TERM; the
    ///                                  first is selected and the products left are listed, then undone).
    /// Cymelia model MAP NAAM:SOORT...        : that catalogue, a new building model (DhGebouwController); per building part an instance
    ///                                  added through the transactions, the first moved, the last removed, then all undone.
    /// Cymelia opbouw MAP NAAM:SOORT[:ONDER+ONDER]...: the build-up tree of the first part with parts, expanded.
    /// Cymelia update SERVERMAP LOKAAL         : versions and files from the update server (a local one serving SERVERMAP unless
    ///                                  DH_UPDATE_SERVER_URL is set) against the data version in LOKAAL/Data/Versie.dat.
    /// Cymelia huurpunten SLEUTEL=WAARDE...   : rent points and maximum rent of a dwelling from cached answers.
    /// </summary>
    public static class Cymelia
    {
        public static void Run(string[] args)
        {
            try
            {
                // The second argument is also made the support directory, created if absent,
                // before the chosen subcommand runs.
                if (args.Length > 1) DhDbFiler.SupportDirPad = Directory.CreateDirectory(args[1]).FullName;
                // A first argument that matches no case does nothing. A missing first argument
                // throws inside the try and is printed by the handler below.
                switch (args[0])
                {
                    case "model": Gebouwmodel(Path.GetFullPath(args[1]), args.Skip(2).ToList()); break;
                    case "opbouw": Opbouw(Path.GetFullPath(args[1]), args.Skip(2).ToList()); break;
                    case "update": Update(Path.GetFullPath(args[1]), Path.GetFullPath(args[2])); break;
                    case "huurpunten": Huurpunten(args.Skip(1).ToList()); break;
                    // The arguments after MAP up to "--" are the parts and those after "--" are
                    // the terms. For example, zoek M a:x b:y -- t gives parts [a:x, b:y] and terms
                    // [t]. Without "--" the term list is empty.
                    case "zoek": Zoek(Path.GetFullPath(args[1]), args.Skip(2).TakeWhile(a => a != "--").ToList(), args.SkipWhile(a => a != "--").Skip(1).ToList()); break;
                }
            }
            catch (Exception e)
            {
                // Walks the InnerException chain from outer to inner, one line per exception.
                // Stack traces are appended only when DH_TRACE is set.
                for (Exception x = e; x != null; x = x.InnerException) Console.WriteLine(x.GetType().Name + ": " + x.Message + (Environment.GetEnvironmentVariable("DH_TRACE") != null ? x.StackTrace : ""));
            }
        }

        /// <summary>A catalogue of building parts (BD) with a Soort part each and one shared kenmerk, and the objects Meer makes, saved as an object model in a new database in Map.</summary>
        public static void MaakCatalogus(string Map, IEnumerable<string> Delen, Action<Func<DhDbKlasseEnum, string, Guid, DhDbObject>> Meer = null)
        {
            // Map is deleted recursively, so each run starts from an empty database folder and
            // anything else in Map is lost.
            if (Directory.Exists(Map)) Directory.Delete(Map, true);
            Directory.CreateDirectory(Map);
            DhObject.DhDll.ApplicatieType = DhDbDataManager.DhDbApplicatieType.TestApplicatie01;
            DhObject.DhDll.Opstarten();
            DhDbDataManager.ZetCallbackGeefGebruikteBestandenInRecept((Pad, Lijst) => { });
            // The returned id is used below as both the database and the partition of the writer
            // group.
            Guid Db = DhDbKluis2Manager.OpenNieuweSinglePartitieFileDatabaseEnPartitie("cymelia", Map, DhDbKluis2Manager.DhDbDbPartitieType.Hoofd, DhDbKluis2Manager.eDhDbDatabaseUpgradenActie.NietUpgraden, 0);
            DhDbKluis2Manager.ZetPartitieWriterGroep(Db, Db, DhDbData.Kluis2.DhDbDBPartitieWriterInfo.eDhDbDBPartitieWriterGroep.VulProgramma);
            var Model = new DhModel { DatabaseId = Db };
            // Local factory shared by all objects of the catalogue and handed to Meer. It makes an
            // object of the class, keeps the given id unless it is Guid.Empty, clears
            // NaamTaalRegel before setting Naam, adds the object to Model and marks it new so that
            // Opslaan writes it.
            DhDbObject Nieuw(DhDbKlasseEnum Klasse, string Naam, Guid Id = default)
            {
                DhDbObject O = DhModel.MaakObject(Klasse);
                if (Id != Guid.Empty) O.ObjectId = Id;
                O.NaamTaalRegel = "";
                O.Naam = Naam;
                Model.Objecten.Add(O);
                O.WijzigStatus = eWijzigStatus.DhNieuw;
                return O;
            }
            // the NL-SfB code of a Soort, which the search needs, and its code: the first part of its name
            var NLSfB = new DhItemEigenschap(Guid.NewGuid()) { Naam = EigInfo.cNLSfBEigSysNaam, WaardeType = eItemWaardeType.DhString };
            Model.GeefItemContainer(DhDbKlasseEnum.BDSO).Items.Add(NLSfB);
            NLSfB.WijzigStatus = eWijzigStatus.DhNieuw;
            // the build-up "Onderdelen" of a building part: the parts named after a second ':' (ONDER+ONDER)
            var Onderdelen = new DhItemOpbouw(Guid.NewGuid()) { Naam = "Onderdelen" };
            Model.GeefItemContainer(DhDbKlasseEnum.BDOPB).Items.Add(Onderdelen);
            Onderdelen.WijzigStatus = eWijzigStatus.DhNieuw;
            var Bos = new Dictionary<string, DhBouwObject>();
            var Km = (DhDeelObject)Nieuw(DhDbKlasseEnum.BDKM, "standaard");
            var Soorten = new Dictionary<string, DhDeelObject>();
            foreach (string Deel in Delen)
            {
                // Naam is the first field. Soort is the second field, or the name itself when
                // there is no ':', because Math.Min(1, Length - 1) is then 0. For example, "Wand"
                // gives Soort Wand, and "Wand:Beton:Plaat" gives Soort Beton.
                string Naam = Deel.Split(':')[0], Soort = Deel.Split(':')[Math.Min(1, Deel.Split(':').Length - 1)];
                // Soort objects are shared: parts with the same Soort reuse one object, which gets
                // its NL-SfB code item only once.
                if (!Soorten.ContainsKey(Soort))
                {
                    Soorten[Soort] = (DhDeelObject)Nieuw(DhDbKlasseEnum.BDSO, Soort);
                    DhItem Code = NLSfB.MaakAfhankelijkItem(NLSfB);
                    Soorten[Soort].Items.Add(Code);
                    Code.WijzigStatus = eWijzigStatus.DhNieuw;
                    Code.Waarde = "21";
                }
                // Bos is keyed by name, so a repeated name overwrites the earlier entry, and the
                // lookups in the second pass find the last object with that name.
                var Bo = Bos[Naam] = (DhBouwObject)Nieuw(DhDbKlasseEnum.BD, Naam);
                Bo.VoegDeelObjectToe(Soorten[Soort]);
                Bo.VoegDeelObjectToe(Km);
                // a building object counts in the search when it has a part of every part type of its class
                foreach (var Dot in new[] { DhDbKlasseEnum.BDMS, DhDbKlasseEnum.BDOPB, DhDbKlasseEnum.BDPA })
                    Bo.VoegDeelObjectToe((DhDeelObject)Nieuw(Dot, Naam + " " + Dot));
            }
            // A second pass, after every part exists, lets an ONDER name refer to a part listed
            // later. An ONDER that names no part throws KeyNotFoundException.
            foreach (string Deel in Delen.Where(D => D.Split(':').Length > 2))
            {
                // The first BDOPB part object is the one the first pass added to this building
                // object.
                var Opbouw = (DhDeelObject)Bos[Deel.Split(':')[0]].GeefDeelObjecten(DhDbKlasseEnum.BDOPB)[0];
                var Item = (DhItemOpbouw)Onderdelen.MaakAfhankelijkItem(Onderdelen);
                Opbouw.Items.Add(Item);
                Item.WijzigStatus = eWijzigStatus.DhNieuw;
                Item.Relatie = new DhRelatie();
                // Each sub-part id goes both into the relation and into the item's defaults.
                foreach (string Onder in Deel.Split(':')[2].Split('+')) { Item.Relatie.Add(Bos[Onder].ObjectId); Item.VoegDefaultToe(Bos[Onder].ObjectId); }
            }
            // the abstract manufacturer, which the search expects among the companies, under the fixed ids the search knows; the
            // assortment build-up of its name part makes it the supplier of every product without a brand
            var Bedrijf = (DhBouwObject)Nieuw(DhDbKlasseEnum.BED, "Fabrikant Abstract", DhDbMemDbpZoekLib.ABSTRACT_BEDRIJF_BO_ID);
            // Only the BEDNM part gets the fixed id that the lookup in Model below relies on; the
            // other two parts keep generated ids.
            foreach (var Dot in new[] { DhDbKlasseEnum.BEDFNC, DhDbKlasseEnum.BEDNM, DhDbKlasseEnum.BEDSO })
                Bedrijf.VoegDeelObjectToe((DhDeelObject)Nieuw(Dot, "abstract " + Dot, Dot == DhDbKlasseEnum.BEDNM ? DhDbMemDbpZoekLib.ABSTRACT_BEDRIJF_DO_BEDNM_ID : default));
            var Assortiment = new DhItemOpbouw(DhDbMemDbpZoekLib.OPBOUW_ITEM_ID_BED_2_PROD) { Naam = "Assortiment" };
            Model.GeefItemContainer(DhDbKlasseEnum.BEDNM).Items.Add(Assortiment);
            Assortiment.WijzigStatus = eWijzigStatus.DhNieuw;
            // The assortment item is made dependent on its definition and attached to the abstract
            // company's name part, which is found by its fixed id.
            DhItem Producten = Assortiment.MaakAfhankelijkItem(Assortiment);
            ((DhDeelObject)Model[DhDbMemDbpZoekLib.ABSTRACT_BEDRIJF_DO_BEDNM_ID]).Items.Add(Producten);
            Producten.WijzigStatus = eWijzigStatus.DhNieuw;
            // Meer runs before the save, so the objects it makes through Nieuw are stored in the
            // same document.
            Meer?.Invoke(Nieuw);
            DhResultaat R = new DhObjectDocument { DatabaseId = Db, BestandsNaam = Path.Combine(Map, "catalogus.xml"), Inhoud = Model }.Opslaan();
            // On a failed save the message becomes an exception that leaves before the database is
            // closed.
            if (!R.Resultaat) throw new Exception(R.Melding);
            // After saving, the database is closed and the user logged out; callers then open the
            // folder again through Zoektocht.Initieer.
            DhDbKluis2Manager.CloseDatabase(Db);
            DhDbKluis2Manager.LogUitUser();
        }

        /// <summary>Per object type of the search: the part objects that can still be chosen, as "type: part, part".</summary>
        public static List<string> Keuzes(ZoekController Zoeker)
        {
            // One line per object type. It lists the SysNaam of the part objects still active for
            // that type alone, without duplicates and sorted, for example "Wand: a, b".
            return Zoeker.BOTLijst.Select(Bot => Bot.TrivNaam + ": " + string.Join(", ", Zoeker.GeefActieveDOs(new List<Guid> { Bot.ID })
                .Select(D => D.SysNaam).Distinct().OrderBy(N => N))).ToList();
        }

        /// <summary>The instances of the building model with their locations.</summary>
        public static string Instanties(DhGebouwModel.DhGebouwModel Model)
        {
            // Each instance gives its name, plus " @x,y" only when its location is a 0D element.
            // The lines are sorted so the output does not depend on model order.
            var Regels = Model.GeefAlleInstanties().Cast<Guid>().Select(Id => Model.GeefInstantie(Id))
                .Select(I => I.Naam + (Model.GeefInstantieLokatie(I.ObjectId) is DhGeometrie.DhGe0DElement P ? " @" + P.Punt.x + "," + P.Punt.y : ""));
            return string.Join("; ", Regels.OrderBy(R => R));
        }

        static void Gebouwmodel(string Map, List<string> Delen)
        {
            MaakCatalogus(Path.Combine(Map, "catalogus"), Delen);
            Zoektocht.Initieer(Path.Combine(Map, "catalogus"), DhDbDataManager.DhDbApplicatieType.TestApplicatie01);
            // Creates the model's Data/Modellen folder before ProjectModelNieuw is called.
            Directory.CreateDirectory(Path.Combine(Map, "project", "model", "Data", "Modellen"));
            var Controller = new CYMELIA.Gebouw.DhGebouwController(new Version(1, 0));
            Console.WriteLine("nieuw model: " + Controller.ProjectModelNieuw(false, true, Path.Combine(Map, "project", "model.hdh"), true));
            var Transacties = new CYMELIA.Gebouwmodel.Controller.DhGebouwModelTransacties(Controller.GebouwModel);
            var Catalogus = Zoektocht.Model;
            var Geplaatst = new List<DhInstantie>();
            // The BD building objects read from the catalogue database, ordered by name, so
            // Geplaatst[0] is the alphabetically first part.
            foreach (Guid Bo in DhDbAlgObject.LeesLijst(AldeRenDictionary.ObjectType(DhDbKlasseEnum.BD).KlasseId, DhDbAlgObjectType.Bouwobject, false, false, Zoektocht.DBProjectID).Select(I => I.Record).OrderBy(A => A.Naam).Select(A => A.Id))
            {
                var Delen2 = new DhBasisGuidLijst();
                // Collects every part object id from the relations of the building object's part
                // items; these become the instance's parts.
                foreach (DhItem Item in ((DhBouwObject)Catalogus[Bo]).GeefDeelObjectItems())
                    { var R = (DhRelatie)Item.Waarde; for (int K = 0; K < R.Count; K++) Delen2.Add(R[K]); }
                DhInstantie Instantie = InstantieManager.MaakInstantie(Catalogus, Bo, Delen2, Controller.GebouwModel);
                Console.WriteLine("toegevoegd " + Instantie.Naam + ": " + Transacties.VoegInstantieToe(Instantie));
                Geplaatst.Add(Instantie);
            }
            Console.WriteLine("  " + Instanties(Controller.GebouwModel));
            // Moves the first instance to point (500, 2500, 0).
            Console.WriteLine("verplaatst " + Geplaatst[0].Naam + ": " + Transacties.WijzigInstantieLokatie(Geplaatst[0].ObjectId, new DhGeometrie.DhGe0DElement(new DhGeometrie.DhGePunt(500, 2500, 0))));
            Console.WriteLine("  " + Instanties(Controller.GebouwModel));
            // Removes the last instance; with a single part, that is the same instance that was
            // just moved.
            Console.WriteLine("verwijderd " + Geplaatst.Last().Naam + ": " + Transacties.VerwijderInstantie(Geplaatst.Last()));
            Console.WriteLine("  " + Instanties(Controller.GebouwModel));
            // One undo per added instance plus one each for the move and the removal, so every
            // change is undone in reverse. With 3 parts that is 3 + 2 = 5 steps.
            for (int Stap = 0; Stap < Geplaatst.Count + 2; Stap++)
            {
                Console.WriteLine("ongedaan: " + Transacties.Undo(1));
                Console.WriteLine("  " + Instanties(Controller.GebouwModel));
            }
            // Shows the result of moving an id that is in no model.
            Console.WriteLine("verplaatst onbekende instantie: " + Transacties.WijzigInstantieLokatie(Guid.NewGuid(), new DhGeometrie.DhGe0DElement()));
            // Closes the building model before the search it was made from.
            Controller.GebouwModelInfo.Sluiten();
            Zoektocht.Sluit();
        }

        /// <summary>The records of a branch of the build-up tree, the branches with children expanded below them.</summary>
        public static void ToonTak(OpbouwboomController Boom, OpbouwboomController.OpbouwTak Tak, string Inspringing, List<string> Regels)
        {
            // Refreshes the branch and returns its records together with a lookup from record id
            // to child branch.
            Boom.VerversTak(Tak, null, false, true, out var Recs, out var Uitgeklapt, out var TakBijId);
            foreach (var Rec in Recs)
            {
                // Field values are joined with " | " after a regex strips anything shaped like a
                // tag. A trailing " +" marks a record with children.
                Regels.Add(Inspringing + string.Join(" | ", Rec.Velden.Select(V => System.Text.RegularExpressions.Regex.Replace(V.Waarde, "<[^>]+>", ""))) + (Rec.HeeftKinderen ? " +" : ""));
                // Recurses only when the lookup yields a branch for the record, adding two spaces
                // of indentation per level.
                if (Rec.HeeftKinderen && TakBijId[Rec.ID] is OpbouwboomController.OpbouwTak Kind)
                    ToonTak(Boom, Kind, Inspringing + "  ", Regels);
            }
        }

        static void Opbouw(string Map, List<string> Delen)
        {
            MaakCatalogus(Path.Combine(Map, "catalogus"), Delen);
            Zoektocht.Initieer(Path.Combine(Map, "catalogus"), DhDbDataManager.DhDbApplicatieType.TestApplicatie01);
            ZoekController.Initieer(new System.Collections.Specialized.StringCollection { "BD" });
            // The first part given with a third (ONDER) field. First throws when no part has one.
            string Boven = Delen.First(D => D.Split(':').Length > 2).Split(':')[0];
            // Single throws when no BD object, or more than one, has that name.
            Guid Bo = DhDbAlgObject.LeesLijst(AldeRenDictionary.ObjectType(DhDbKlasseEnum.BD).KlasseId, DhDbAlgObjectType.Bouwobject, false, false, Zoektocht.DBProjectID)
                .Select(I => I.Record).Single(A => A.Naam == Boven).Id;
            var Delen2 = new DhBasisGuidLijst();
            foreach (DhItem Item in ((DhBouwObject)Zoektocht.Model[Bo]).GeefDeelObjectItems())
            { var R = (DhRelatie)Item.Waarde; for (int K = 0; K < R.Count; K++) Delen2.Add(R[K]); }
            // The instance is made from the catalogue only, without a building model.
            DhInstantie Instantie = InstantieManager.MaakInstantie(Zoektocht.Model, Bo, Delen2);
            OpbouwboomController.Initieer();
            var Boom = new OpbouwboomController();
            Boom.Set(Instantie);
            var Regels = new List<string>();
            // Starts the walk at the root branch with no indentation.
            ToonTak(Boom, Boom.Opbouwboom, "", Regels);
            Console.WriteLine("opbouwboom van " + Instantie.Naam + ":");
            foreach (string Regel in Regels) Console.WriteLine("  " + Regel);
            // Clearing the instance and refreshing the root shows what the tree holds without one:
            // either no record list or a count.
            Boom.Set(null);
            Boom.VerversTak(Boom.Opbouwboom, null, false, true, out var Leeg, out var _, out var _);
            Console.WriteLine("opbouwboom zonder instantie: " + (Leeg == null ? "geen records" : Leeg.Count + " records"));
            Zoektocht.Sluit();
        }

        static void Update(string ServerMap, string Lokaal)
        {
            UpdateServer.UpdateServerHost Server = null;
            // A local server serving ServerMap is started only when DH_UPDATE_SERVER_URL is unset,
            // and its URL is then stored in that variable for the rest of the process.
            if (Environment.GetEnvironmentVariable("DH_UPDATE_SERVER_URL") == null)
            {
                Server = new UpdateServer.UpdateServerHost(ServerMap);
                Environment.SetEnvironmentVariable("DH_UPDATE_SERVER_URL", Server.Url);
            }
            // The DigiHuis and bureau paths both point at Lokaal.
            DhConfiguratie.ZetDigiHuisPad(Lokaal);
            DhConfiguratie.ZetBuroPad(Lokaal);
            Console.WriteLine("lokale dataversie: " + DataExtractor.GeefDataVersie(out string _));
            Console.WriteLine("dataversie op de server: " + CYMELIA.Updater.UpdateServer.BepaalRemoteLaatsteDataversie(out string Tekst) + " (" + Tekst + ")");
            var Versies = CYMELIA.Updater.UpdateServer.BepaalRemoteAlleDataversies();
            Console.WriteLine("alle dataversies: " + (Versies == null ? "(geen)" : string.Join(", ", Versies)));
            Console.WriteLine("data-update: " + CYMELIA.Updater.Updater.CheckDataUpdate() + ", software-update: " + CYMELIA.Updater.Updater.CheckSoftwareUpdate()
                + ", webplaatser-update: " + CYMELIA.Updater.Updater.CheckSoftwareUpdate(true));
            // Downloads are tried only when the server reported at least one data version.
            if (Versies != null && Versies.Count > 0)
            {
                // The highest version, formatted with two components, names the remote folder;
                // files land in Lokaal/download.
                string Versie = Versies.Max().ToString(2), Doel = Path.Combine(Lokaal, "download");
                Directory.CreateDirectory(Doel);
                foreach (string Bestand in new[] { "StorageFileLijst.txt", "versie.dat" })
                {
                    Console.WriteLine("grootte " + Versie + "/" + Bestand + ": " + CYMELIA.Updater.UpdateServer.BepaaldDownloadFileAfmeting(Versie, Bestand));
                    // The progress callback prints only once the received count equals the total.
                    CYMELIA.Updater.UpdateServer.DownloadFile(Versie, Bestand, Doel, (Binnen, Totaal) => { if (Binnen == Totaal) Console.WriteLine("  binnen: " + Binnen + " van " + Totaal); });
                    // Prints the downloaded file as one line, with its lines separated by ", ".
                    Console.WriteLine("  " + File.ReadAllText(Path.Combine(Doel, Bestand)).Trim().Replace(Environment.NewLine, ", "));
                }
            }
            // Disposes the server only when it was started here; otherwise Server is null.
            Server?.Dispose();
        }

        static void Huurpunten(List<string> Gegevens)
        {
            var Model = new CYMELIA.HuurPunten.HuurPuntenModel();
            // The key=value arguments fill the model, along with an empty information list and
            // null.
            Model.VulModel(Gegevens, new List<WuidInformatie>(), null);
            Console.WriteLine(string.Join(Environment.NewLine, Model.MaakSleutel()));
            Console.WriteLine("punten: " + Model.BepaalTotaalAantalHuurpunten() + ", maximale huurprijs: " + Model.BepaalMaximaleHuurprijs());
        }

        static void Zoek(string Map, List<string> Delen, List<string> Termen)
        {
            // Unlike model and opbouw, the catalogue is written directly into Map, not into a
            // catalogus subfolder.
            MaakCatalogus(Map, Delen);
            Zoektocht.Initieer(Map, DhDbDataManager.DhDbApplicatieType.TestApplicatie01);
            ZoekController.Initieer(new System.Collections.Specialized.StringCollection { "BD" });
            ZoekController Zoeker = new ZoekController();
            Console.WriteLine("per objecttype:");
            foreach (string Regel in Keuzes(Zoeker)) Console.WriteLine("  " + Regel);
            foreach (string Term in Termen)
            {
                // Finds terms matching Term among the part objects active for every object type of
                // the search.
                var Gevonden = Zoeker.GeefTermen(Term, Zoeker.GeefActieveDOs(Zoeker.BOTLijst.Select(B => B.ID).ToList()), null, null, false);
                Console.WriteLine("term '" + Term + "': " + (Gevonden.Count == 0 ? "(geen)" : string.Join(", ", Gevonden.Select(T => T.Term))));
                // Only a first hit that is a DOTermenListItem is selected.
                if (Gevonden.FirstOrDefault() is TermenTabel.DOTermenListItem Eerste)
                {
                    Zoeker.SelecteerDO(new DOSel(Eerste.DOs, Eerste.Term, false));
                    foreach (string Regel in Keuzes(Zoeker)) Console.WriteLine("  na '" + Eerste.Term + "': " + Regel);
                    // Undo drops the selection, so the next term is searched against the
                    // unrestricted catalogue.
                    Zoeker.Undo();
                }
            }
            // The search session is closed before the catalogue it reads.
            Zoeker.SluitSessie();
            Zoektocht.Sluit();
        }
    }
}
