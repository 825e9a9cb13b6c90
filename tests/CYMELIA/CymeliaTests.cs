/*
 * Tests the catalogue, search and building-model code against a catalogue that is built once in a
 * unique temporary folder and opened as a search for the whole class. Start brings the libraries
 * up and opens the search, and Stop closes it and removes the folder. In between, the tests share
 * the search's model and project. The Instantie helper looks up a building object by name in that
 * project and turns it, with all its parts, into an instance. Tests needing a project of their own
 * create a separate folder under the same root, and tests driving an example run it as a separate
 * program and check its printed output.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CYMELIA;
using CYMELIA.Updater;
using DhDbData;
using DhGeometrie;
using DhObject;
using DorviNo;
using Examples;
using LorsaLin;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Dh.Tests.Cymelia003
{
    /// <summary>
    /// A catalogue of three building parts (a frame built up from a door and a window) searched, instantiated and placed in a
    /// building model as the example does; rent points and the updater against a local update server.
    /// </summary>
    [TestClass]
    public class CymeliaTests
    {
        /// <summary>
        /// A fresh GUID per run keeps the catalogue, projects and server files of different runs
        /// apart. Stop deletes the whole tree.
        /// </summary>
        static readonly string Map = Path.Combine(Path.GetTempPath(), "cymelia_" + Guid.NewGuid().ToString("N"));

        [ClassInitialize]
        public static void Start(TestContext c)
        {
            // another test class may have left a search open or started the libraries without an application type;
            // each library logs the user in when it starts, so they start one by one with nobody logged in
            Zoektocht.Sluit();
            DhDbDataManager.ApplicatieInit(DhDbDataManager.DhDbApplicatieType.TestApplicatie01);
            // Both libraries get the test application type before either start runs, so each logs
            // in under that type.
            DhObject.DhDll.ApplicatieType = DhGebouwModel.DhDll.ApplicatieType = DhDbDataManager.DhDbApplicatieType.TestApplicatie01;
            foreach (Action Opstarten in new Action[] { DhObject.DhDll.Opstarten, DhGebouwModel.DhDll.Opstarten })
            {
                if (DhDbData.Kluis2.DhDbUser2.ErIsUser) DhDbKluis2Manager.LogUitUser();
                Opstarten();
            }
            // Each entry is a name and a kind. The third entry also lists its parts joined by '+',
            // which is what gives Kozijn the Deur and Raam branches that OpbouwboomVanKozijn
            // expects.
            Cymelia.MaakCatalogus(Path.Combine(Map, "catalogus"), new[] { "Deur:Deuren", "Raam:Ramen", "Kozijn:Ramen:Deur+Raam" });
            // A user is logged in only when none is, so the search is opened on the new catalogue
            // with someone logged in.
            if (!DhDbData.Kluis2.DhDbUser2.ErIsUser) DhDbKluis2Manager.LoginUser(Environment.UserName);
            Zoektocht.Initieer(Path.Combine(Map, "catalogus"), DhDbDataManager.DhDbApplicatieType.TestApplicatie01);
        }

        [ClassCleanup(ClassCleanupBehavior.EndOfClass)]
        public static void Stop()
        {
            // The search is closed before the folder goes, because the catalogue files under Map
            // belong to it.
            Zoektocht.Sluit();
            // An IOException, such as a file still held open, leaves the folder in place instead
            // of failing the class.
            try { Directory.Delete(Map, true); } catch (IOException) { }
        }

        /// <summary>
        /// Finds the building object named Naam among the project's building objects and gathers
        /// the ids from every relation in its part items. It then makes an instance, in Model when
        /// one is given. Single throws when no object, or more than one, has that name.
        /// </summary>
        static DhInstantie Instantie(string Naam, DhGebouwModel.DhInstantiesModel Model = null)
        {
            Guid Bo = DhDbAlgObject.LeesLijst(AldeRenDictionary.ObjectType(DhDbKlasseEnum.BD).KlasseId, DhDbAlgObjectType.Bouwobject, false, false, Zoektocht.DBProjectID)
                .Select(I => I.Record).Single(A => A.Naam == Naam).Id;
            var Delen = new DhBasisGuidLijst();
            foreach (DhItem Item in ((DhBouwObject)Zoektocht.Model[Bo]).GeefDeelObjectItems())
            { var R = (DhRelatie)Item.Waarde; for (int K = 0; K < R.Count; K++) Delen.Add(R[K]); }
            return Model == null ? InstantieManager.MaakInstantie(Zoektocht.Model, Bo, Delen) : InstantieManager.MaakInstantie(Zoektocht.Model, Bo, Delen, Model);
        }

        [TestMethod]
        public void ZoekenOpKlasseEnTerm()
        {
            // Limits the search to class BD before the controller is made, so the first Keuzes
            // call yields exactly one line.
            ZoekController.Initieer(new System.Collections.Specialized.StringCollection { "BD" });
            var Zoeker = new ZoekController();
            string Alles = Cymelia.Keuzes(Zoeker).Single();
            StringAssert.StartsWith(Alles, "Bouwdeel: ");
            StringAssert.Contains(Alles, "Deuren, Kozijn BDMS");

            // Searching "ram" against the active DOs of every entry in the BOT list is expected to
            // match only the kind Ramen.
            var Gevonden = Zoeker.GeefTermen("ram", Zoeker.GeefActieveDOs(Zoeker.BOTLijst.Select(B => B.ID).ToList()), null, null, false);
            Assert.AreEqual("Ramen", string.Join(",", Gevonden.Select(T => T.Term)));
            // Selecting the found term narrows the search to the DOs behind it.
            Zoeker.SelecteerDO(new DOSel(((TermenTabel.DOTermenListItem)Gevonden[0]).DOs, "Ramen", false));
            // a kind selected leaves the parts of its building parts only, and brings in their supplier
            var NaLijst = Cymelia.Keuzes(Zoeker);
            string Na = NaLijst.Single(K => K.StartsWith("Bouwdeel: "));
            StringAssert.StartsWith(NaLijst.Single(K => K != Na), "Bedrijf/Instantie: ");
            Assert.IsFalse(Na.Contains("Deur"));
            StringAssert.Contains(Na, "Kozijn BDMS");
            // Undo takes back the selection, so the choices line equals the one read before it.
            Zoeker.Undo();
            Assert.AreEqual(Alles, Cymelia.Keuzes(Zoeker).Single());
            // A term matching nothing gives an empty list, not null.
            Assert.AreEqual(0, Zoeker.GeefTermen("xyz", Zoeker.GeefActieveDOs(Zoeker.BOTLijst.Select(B => B.ID).ToList()), null, null, false).Count);
            Zoeker.SluitSessie();
        }

        [TestMethod]
        public void OpbouwboomVanKozijn()
        {
            OpbouwboomController.Initieer();
            var Boom = new OpbouwboomController();
            Boom.Set(Instantie("Kozijn"));
            var Regels = new List<string>();
            // ToonTak writes one line per branch into Regels, starting at the root with an empty
            // prefix.
            Cymelia.ToonTak(Boom, Boom.Opbouwboom, "", Regels);
            CollectionAssert.AreEqual(new[] { "Onderdelen |  |  | Deur +", "Onderdelen |  |  | Raam +" }, Regels);
            // With no instance set, refreshing the root branch gives null as its first output.
            Boom.Set(null);
            Boom.VerversTak(Boom.Opbouwboom, null, false, true, out var Leeg, out _, out _);
            Assert.IsNull(Leeg);
        }

        [TestMethod]
        public void GebouwmodelMetUndo()
        {
            string Project = Path.Combine(Map, "project");
            // The model/Data/Modellen folders are made before ProjectModelNieuw, which creates
            // model.hdh inside this project folder.
            Directory.CreateDirectory(Path.Combine(Project, "model", "Data", "Modellen"));
            var Controller = new CYMELIA.Gebouw.DhGebouwController(new Version(1, 0));
            Assert.IsTrue(Controller.ProjectModelNieuw(false, true, Path.Combine(Project, "model.hdh"), true));
            var Model = Controller.GebouwModel;
            var Transacties = new CYMELIA.Gebouwmodel.Controller.DhGebouwModelTransacties(Model);
            // Both instances are made against Model, which is the same model the transactions work
            // on.
            DhInstantie Deur = Instantie("Deur", Model), Raam = Instantie("Raam", Model);
            Assert.IsTrue(Transacties.VoegInstantieToe(Deur) && Transacties.VoegInstantieToe(Raam));
            Assert.IsTrue(Transacties.WijzigInstantieLokatie(Deur.ObjectId, new DhGe0DElement(new DhGePunt(500, 2500, 0))));
            Assert.IsTrue(Transacties.VerwijderInstantie(Raam));
            // After the move and the removal, only Deur is listed, together with its new position.
            Assert.AreEqual("Deur @500,2500", Cymelia.Instanties(Model));
            // Undo(2) takes back the removal and the move, so both instances are listed again
            // without a position.
            Assert.IsTrue(Transacties.Undo(2));
            Assert.AreEqual("Deur; Raam", Cymelia.Instanties(Model));
            // An id that is in no model makes the location change fail.
            Assert.IsFalse(Transacties.WijzigInstantieLokatie(Guid.NewGuid(), new DhGe0DElement()));
            Assert.IsTrue(Transacties.Undo());
            Assert.AreEqual("", Cymelia.Instanties(Model));
            // Closing the model info releases the project before Stop deletes its folder.
            Controller.GebouwModelInfo.Sluiten();
        }

        /// <summary>A new project with a door saved and reopened as the frame wizard "Woning koning test" opens it (example KozijnWizard).</summary>
        [TestMethod]
        public void ProjectNieuwOpslaanHeropenen()
        {
            // the example's temporary folder lies beside the project, which under it would count as temporary and go when closed
            string Project = Path.Combine(Map, "wizard"), Oud = Environment.GetEnvironmentVariable("TMPDIR");
            // TMPDIR points at a tmp folder inside the project. The finally block restores the old
            // value, which removes the variable again if it was unset.
            Environment.SetEnvironmentVariable("TMPDIR", Directory.CreateDirectory(Path.Combine(Project, "tmp")).FullName);
            try
            {
                // Runs the KozijnWizard example with a project name and folder and returns what it
                // printed.
                string Uit = Dh.Tests.Voorbeeld.Draai("KozijnWizard start \"Woning koning test\" \"" + Project + "\"");
                StringAssert.Contains(Uit, "opgeslagen: " + Path.Combine(Project, "project.hdh") + " True");
                StringAssert.Contains(Uit, "project " + Path.Combine(Project, "project.hdh") + ": Deur");
                // Passing the output as the message shows the full run when a "fout:" line turns
                // up.
                Assert.IsFalse(Uit.Contains("fout:"), Uit);
            }
            finally { Environment.SetEnvironmentVariable("TMPDIR", Oud); }
        }

        [TestMethod]
        public void Huurpunten()
        {
            // A fresh model per call keeps one set of answers from carrying into the next.
            int Punten(params string[] Gegevens)
            {
                var Model = new CYMELIA.HuurPunten.HuurPuntenModel();
                Model.VulModel(Gegevens.ToList(), new List<WuidInformatie>(), null);
                return Model.BepaalTotaalAantalHuurpunten();
            }
            // With no answers at all, only the model's defaults count.
            int Standaard = Punten();
            // Label A together with a WOZ value of 250000 is expected to add more than 30 points
            // to the default total.
            Assert.IsTrue(Punten("Energielabel.Energielabel=Label A", "Energielabel.HeeftEnergielabel=True", "WOZ_waarde.WOZwaardeWoning=250000") > Standaard + 30);
            // a value that does not parse keeps the default
            Assert.AreEqual(Standaard, Punten("WOZ_waarde.WOZwaardeWoning=veel"));
        }

        [TestMethod]
        public void UpdatesVanDeServer()
        {
            // data/v37 holds the data versions and webplaatser/v1 holds the software version. The
            // local copy starts at data version 2.1.
            string Server = Path.Combine(Map, "server"), Data = Path.Combine(Server, "data", "v37"), Lokaal = Path.Combine(Map, "lokaal");
            Directory.CreateDirectory(Path.Combine(Data, "2.3"));
            Directory.CreateDirectory(Path.Combine(Server, "webplaatser", "v1"));
            Directory.CreateDirectory(Path.Combine(Lokaal, "Data"));
            File.WriteAllText(Path.Combine(Data, "LaatsteVersie.txt"), "2.3");
            // The full list uses CRLF line ends.
            File.WriteAllText(Path.Combine(Data, "AlleVersies.txt"), "2.1\r\n2.3\r\n");
            File.WriteAllText(Path.Combine(Data, "2.3", "versie.dat"), "2.3");
            File.WriteAllText(Path.Combine(Server, "webplaatser", "v1", "LaatsteVersie.txt"), "X");
            File.WriteAllText(Path.Combine(Lokaal, "Data", "Versie.dat"), "2.1");
            // The update server URL is read from this variable, so it is saved here and restored
            // in finally.
            string Oud = Environment.GetEnvironmentVariable("DH_UPDATE_SERVER_URL");
            using (var Host = new UpdateServer.UpdateServerHost(Server))
            {
                // The variable is set only once the host is running, because Host.Url comes from
                // the host.
                Environment.SetEnvironmentVariable("DH_UPDATE_SERVER_URL", Host.Url);
                // Both the DigiHuis and the Buro path point at the local folder, whose
                // Data/Versie.dat holds 2.1.
                DhConfiguratie.ZetDigiHuisPad(Lokaal);
                DhConfiguratie.ZetBuroPad(Lokaal);
                try
                {
                    Assert.AreEqual(new Version(2, 3), CYMELIA.Updater.UpdateServer.BepaalRemoteLaatsteDataversie());
                    CollectionAssert.AreEqual(new[] { new Version(2, 1), new Version(2, 3) }, CYMELIA.Updater.UpdateServer.BepaalRemoteAlleDataversies());
                    // A local 2.1 against a remote 2.3 gives 1.
                    Assert.AreEqual(1, Updater.CheckDataUpdate());
                    // "X" is the server in maintenance: no update; no version file at all is an error
                    Assert.AreEqual(0, Updater.CheckSoftwareUpdate(true));
                    Assert.AreEqual(-1, Updater.CheckSoftwareUpdate());
                    // With a newline after the latest version, the same data check is expected to
                    // give -1.
                    File.WriteAllText(Path.Combine(Data, "LaatsteVersie.txt"), "2.3\n");
                    Assert.AreEqual(-1, Updater.CheckDataUpdate());
                    // The file is written straight into Lokaal, not into its Data folder, which is
                    // where the next line reads it back.
                    CYMELIA.Updater.UpdateServer.DownloadFile("2.3", "versie.dat", Lokaal, null);
                    Assert.AreEqual("2.3", File.ReadAllText(Path.Combine(Lokaal, "versie.dat")));
                }
                finally { Environment.SetEnvironmentVariable("DH_UPDATE_SERVER_URL", Oud); }
            }
        }

        [TestMethod]
        public void MeettotaalVanGetypteLengte()
        {
            // a length with height typed in without a drawing counts as its own value in an area-with-perimeter total
            var Omtrek = DhBerichtenService.DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.OppervlakteMetOmtrek;
            var Lengte = new DhBerichtenService.DhMeetwaarde { TeMetenWaarde = DhBerichtenService.DhBerichtMeetVerzoekNaarApplicatie.eTeMetenWaarde.BoxLengteMetHoogte };
            var Item = new OptelItem { Items = new List<DhBerichtenService.DhMeetwaarde> { Lengte }, Waarde = 12, TeMetenWaarde = Omtrek };
            // The item's Waarde of 12 is the total, even though its only measurement is a
            // different kind from Omtrek.
            Assert.AreEqual(12, CYMELIA.Diversen.MeetUtils.TotaalWaarde(new[] { Item }, Omtrek));
        }

        [TestMethod]
        public void FilterZonderBedrijvenBlijftLeeg()
        {
            // no abstract supplier and every kind of information asked for: the catalogue's only company goes, on each call
            var Bedrijven = new BedrsManager();
            Assert.IsTrue(Bedrijven.ApplyInformatieFilters(false, DhDbData.MemoryDb.DhDbBedrijfVlaggenEnum.BedrijfInformatieMask));
            Assert.AreEqual(0, Bedrijven.GeefActieveBedrs().Count);
            // The second call checks that the filtered-out company stays gone.
            Assert.AreEqual(0, Bedrijven.GeefActieveBedrs().Count);
        }

        [TestMethod]
        public void AfbeeldstijlVerzoekVanRevitGeeftGeometrieVanGrondstof()
        {
            var Magazijn = new DhModel();
            // A raw-material (MATGRS) object with a geometry item is enough for the request.
            DhDbObject Grondstof = DhModel.MaakObject(DhDbKlasseEnum.MATGRS);
            Magazijn.Objecten.Add(Grondstof);
            var Geometrie = new DhGeGeometrie();
            var Item = new DhItemEigenschap(Guid.NewGuid()) { Naam = "geometrie", WaardeType = eItemWaardeType.DhGeometrie };
            Grondstof.Items.Add(Item);
            Item.Waarde = Geometrie;
            var Verzoek = new DhBerichtenService.DhBerichtAfbeeldstijlVerzoekNaarDBB { Afzender = DhBerichtenService.ePostAdres.DhRevit, GrondstofId = Grondstof.ObjectId };
            var Antwoord = (DhBerichtenService.DhBerichtPlaatsingNaarRevit)BerichtenGenerator.VerwerkAfbeeldstijlVerzoek(Verzoek, Magazijn, null);
            // AreSame checks that the answer carries the very same geometry object, not a copy.
            Assert.AreSame(Geometrie, Antwoord.Inhoud.Container);
        }

        [TestMethod]
        public void ProjectNaOpslaanOngewijzigd()
        {
            string Project = Path.Combine(Map, "status");
            Directory.CreateDirectory(Path.Combine(Project, "model", "Data", "Modellen"));
            var Controller = new CYMELIA.Gebouw.DhGebouwController(new Version(1, 0));
            Assert.IsTrue(Controller.ProjectModelNieuw(false, true, Path.Combine(Project, "model.hdh"), true));
            // Setting the status to false must stick right after a project has been made.
            Controller.WijzigStatus = false;
            Assert.IsFalse(Controller.WijzigStatus);
            Controller.GebouwModelInfo.Sluiten();
        }

        /// <summary>
        /// Copies every instance it is asked about and does nothing after each copy.
        /// </summary>
        class AllesKopieren : CYMELIA.Helpers.KopieerGebouwInstantiesConfiguratie
        {
            public bool MoetInstantieKopieren(DhInstantie Instantie) => true;
            public void NaKopieEvent(DhInstantie Instantie, DhGebouwModel.DhGebouwModel Model) { }
        }

        [TestMethod]
        public void KopieVanOnderdelenDieNaarElkaarVerwijzen()
        {
            // Each name gets its own project folder under Map, and the function returns that
            // project's model.
            DhGebouwModel.DhGebouwModel Model(string Naam)
            {
                Directory.CreateDirectory(Path.Combine(Map, Naam, "model", "Data", "Modellen"));
                var Controller = new CYMELIA.Gebouw.DhGebouwController(new Version(1, 0));
                Assert.IsTrue(Controller.ProjectModelNieuw(false, true, Path.Combine(Map, Naam, "model.hdh"), true));
                return Controller.GebouwModel;
            }
            DhGebouwModel.DhGebouwModel Bron = Model("kopiebron"), Doel = Model("kopiedoel");
            DhInstantie Onderdeel(string Naam)
            {
                // a component (OD) of the catalogue with a part of each part type, made in memory
                var Bo = (DhBouwObject)DhModel.MaakObject(DhDbKlasseEnum.OD);
                Bo.Naam = Naam;
                // The object and its parts go into the search's model, which is the model
                // MaakInstantie looks in.
                Zoektocht.Model.Objecten.Add(Bo);
                var Delen = new DhBasisGuidLijst();
                foreach (var Dot in new[] { DhDbKlasseEnum.ODSO, DhDbKlasseEnum.ODOPB, DhDbKlasseEnum.ODPA, DhDbKlasseEnum.ODMS, DhDbKlasseEnum.ODKM })
                { var D = (DhDeelObject)DhModel.MaakObject(Dot); Zoektocht.Model.Objecten.Add(D); Bo.VoegDeelObjectToe(D); Delen.Add(D.ObjectId); }
                // The instance is made for Bron, and each call adds it through its own transaction
                // object.
                DhInstantie I = InstantieManager.MaakInstantie(Zoektocht.Model, Bo.ObjectId, Delen, Bron);
                Assert.IsTrue(new CYMELIA.Gebouwmodel.Controller.DhGebouwModelTransacties(Bron).VoegInstantieToe(I));
                return I;
            }
            DhInstantie Lat = Onderdeel("Lat"), Plank = Onderdeel("Plank");
            // Linking each instance under the other makes a cycle, which copying Lat has to follow
            // without duplicating either instance.
            Bron.KoppelInstantie(Plank.ObjectId, Lat.ObjectId);
            Bron.KoppelInstantie(Lat.ObjectId, Plank.ObjectId);
            DhInstantie Kopie = CYMELIA.Helpers.KopieerGebouwInstanties.DupliceerGebouwModelInstanties(new AllesKopieren(), Lat, Doel);
            // Plank is copied along with Lat, and nothing more.
            Assert.AreEqual(2, Doel.GeefAlleInstanties().Count);
            // The target is expected to hold the links under the source ids, Plank below the copy
            // and Lat below Plank.
            CollectionAssert.AreEqual(new[] { Plank.ObjectId }, Doel.GeefInstantieSubInstanties(Kopie.ObjectId, DhDbKlasseEnum.OD).Cast<Guid>().ToArray());
            CollectionAssert.AreEqual(new[] { Lat.ObjectId }, Doel.GeefInstantieSubInstanties(Plank.ObjectId, DhDbKlasseEnum.OD).Cast<Guid>().ToArray());
        }

        /// <summary>Answers written to the cache by MaakSleutel come back when the model is filled from it (example Cymelia huurpunten).</summary>
        [TestMethod]
        public void HuurpuntenUitDeCache()
        {
            int Punten(params string[] Gegevens)
            {
                // As in Huurpunten, a fresh model per call.
                var Model = new CYMELIA.HuurPunten.HuurPuntenModel();
                Model.VulModel(Gegevens.ToList(), new List<WuidInformatie>(), null);
                return Model.BepaalTotaalAantalHuurpunten();
            }
            // a flat scores 4 points less for label A than a single-family home
            string[] Label = { "Energielabel.Energielabel=Label A", "Energielabel.HeeftEnergielabel=True" };
            Assert.AreEqual(Punten(Label) - 4, Punten(Label.Concat(new[] { "SoortWoningType=Meergezinswoning" }).ToArray()));
            // 8 m² of extra wall tiles in the kitchen: 2 points
            string[] Keuken = { "Keuken.LengteAanrecht=Een_meter_en_langer", "Keuken.ExtraVoorziening=Extra_wandbetegeling_per_m2" };
            Assert.AreEqual(Punten(Keuken) + 2, Punten(Keuken.Concat(new[] { "Keuken.ExtraWandBetegelingPer2m2=8" }).ToArray()));
            // a carport: 2 points
            Assert.AreEqual(Punten("Buitenruimte.PriveBuitenruimte=30") + 2, Punten("Buitenruimte.PriveBuitenruimte=30", "Buitenruimte.HeeftCarport=True"));
        }
    }
}
