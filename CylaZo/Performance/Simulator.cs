using System;
using System.IO;
using System.Text;
using System.Security.Cryptography;
using System.ComponentModel;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using GalaSoft.MvvmLight.Command;
using Common.Logging;
using BelvoRia;
using FenleRex;
using LorsaLin;
using DhGeometrie;
using CylaZo.BlokDefinitie;
using CylaZo.Geometrie;
using CylaZo.Sessie;
using CylaZo.WoningInstantie;

namespace CylaZo.Performance
{
    /// <summary>
    /// Simulateer model van volledig woning presentatie model
    /// </summary>
    public class Simulator :
            INotifyPropertyChanged,
            IRunViewModel
    {
        /// <summary>
        /// De huidige woning instantie waarop de simulatie stappen uitvoert.
        /// </summary>
        private WoningInstantie.WoningInstantie m_WoningInstantie;
        /// <summary>
        /// De initiele woning instantie, die kan gebruikt worden om reset uit te voeren.
        /// </summary>
        private WoningInstantie.WoningInstantie m_StartWoning;
        /// <summary>
        /// Verantwoordelijk voor het cachen van gebouwdelen
        /// </summary>
        private SessieManager m_Manager;
        /// <summary>
        /// De WebGL die de performance get'rend'erd.
        /// </summary>
        private ConversieWebGL m_WebGL;
        /// <summary>
        /// Aanduiding waar de simulator-datafiles staan om te resources van de woning goed weergegeven kunnen worden.
        /// </summary>
        private string m_Datapad;
        /// <summary>
        /// De random zaadgenerator
        /// </summary>
        private Random m_Random;
        /// <summary>
        /// Backgroudworker, waarmee het model parallel afgebeeld wordt
        /// </summary>
        private BackgroundWorker m_Backgroundworker = new BackgroundWorker();
        /// <summary>
        /// Flag om te kunnen vaststellen of het proces nog nooit gestart is
        /// </summary>
        private bool m_BackgroundworkerGestart;
        /// <summary>
        /// Logging
        /// </summary>
        private static ILog m_Logger = LogManager.GetLogger<Simulator>();
        /// <summary>
        /// Logging
        /// </summary>
        private ReferentieLogger m_ReferentieLogger;
        /// <summary>
        /// Random number seed
        /// </summary>
        private int m_RandomSeed;
        /// <summary>
        /// Totaal aantal uitgevoerde stappen
        /// </summary>
        private int m_TotaalStappen;
        private string m_invalshoek = "3D";
        /// <summary>
        /// Totaal aantal stappen dat tot nu toe is uitgevoerd.
        /// </summary>
        public int TotaalStappen
        {
            get { return m_TotaalStappen; }
            // Raised on the worker thread during a run.
            private set { m_TotaalStappen = value; OnPropertyChanged("TotaalStappen"); }
        }
        /// <summary>
        /// Gebouwdeel van het vorige model. Dit wordt gebruikt om niet bij de volgende stap hetzelfde gebouwdeel te kiezen
        /// </summary>
        private CylaZo.BlokDefinitie.Gebouwdeel m_gebouwdeel;
        /// <summary>
        /// De vorige keer dat dit gebouwdeel is getraverseerd is privaat gezet, omdat dit niet verwacht wordt van een public property
        /// </summary>
        private CylaZo.BlokDefinitie.Gebouwdeel m_vorigGebouwdeel;
        /// <summary>
        /// Bijsnijvolume
        /// </summary>
        private int? m_afsnijden;
        /// <summary>
        /// Snijrichting
        /// </summary>
        private CylaZo.BlokDefinitie.SnijRichting m_snijrichting;

        /// <summary>
        /// De sessie die gebruikt wordt bij deze simulator.
        /// </summary>
        private CylaZo.Sessie.Sessie m_Sessie;

        /// <summary>
        /// INotifyPropertyChanged Interface
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// OnPropertyChanged methode die controleert of er iets en handelt als dat zo is.
        /// </summary>
        /// <param name="propertyName">Naam van de gewijzigde property</param>
        protected virtual void OnPropertyChanged(string propertyName)
        {
            // The handler is copied to a local first, so an unsubscribe between the null check and
            // the call cannot cause a null call.
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Naam van deze run
        /// </summary>
        public string Naam
        {
            get { return "Simulator"; }
        }

        /// <summary>
        /// De commando die het mogelijk maakt om vanuit de view dit proces te stoppen.
        /// </summary>
        public RelayCommand StopCommand
        {
            get
            {
                // A new command is created on every get.
                return new RelayCommand(() =>
                    this.Stop()
                );
            }
        }

        /// <summary>
        /// Start de simulator (thread) met de opgegeven woning instantie.
        /// </summary>
        /// <returns>De simulator</returns>
        public static Simulator Start(SessieManager manager, WoningInstantie.WoningInstantie woningInstantie, string datapad, SimulatorRunArgs args)
        {
            var simulator = SetupSimulator(woningInstantie, datapad, manager, args);

            // The logger is set before the worker starts, so the first step already finds it.
            ReferentieLogger.Instantie = simulator.m_ReferentieLogger = new ReferentieLogger();
            // The simulator is passed as the argument, because worker_DoWork is static and reads
            // it from e.Argument.
            simulator.m_Backgroundworker.RunWorkerAsync(simulator);

            return simulator;
        }

        private static Simulator SetupSimulator(WoningInstantie.WoningInstantie woningInstantie, string datapad, SessieManager manager, SimulatorRunArgs args)
        {
            var simulator = new Simulator();
            simulator.m_StartWoning = woningInstantie;
            simulator.m_Datapad = datapad;
            simulator.m_Manager = manager;
            simulator.RunArgs = args;

            // The cast keeps only the low 32 bits of the tick count, so the seed can be negative.
            if (args.RandomSeed == 0) // Seed 0 betekent een willekeurige seed.
                simulator.m_RandomSeed = (int)DateTime.Now.Ticks;
            else
                simulator.m_RandomSeed = args.RandomSeed;
            // The house must be copied before the session starts, because the session is built on
            // m_WoningInstantie.
            simulator.ResetWoning();
            simulator.StartSessie();

            // Replaces the worker created by the field initializer, and turns on cancellation so
            // Stop can end the loop.
            simulator.m_Backgroundworker = new BackgroundWorker();
            simulator.m_Backgroundworker.WorkerSupportsCancellation = true;
            simulator.m_Backgroundworker.DoWork += worker_DoWork;
            simulator.m_Backgroundworker.RunWorkerCompleted += simulator.m_Backgroundworker_RunWorkerCompleted;

            return simulator;
        }

        void m_Backgroundworker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.OnPropertyChanged("Actief");
        }

        /// <summary>
        /// De worker gaat aan de slag
        /// </summary>
        private static void worker_DoWork(object sender, DoWorkEventArgs e)
        {
            Simulator simulator = e.Argument as Simulator;
            simulator.StartSimulator();
        }

        /// <summary>
        /// Start de simulator.
        /// </summary>
        private void StartSimulator()
        {
            m_BackgroundworkerGestart = true;
            OnPropertyChanged("Actief");

            try
            {
                if (RunArgs.Warmdraaien)
                {
                    WarmOp();
                }
                else
                {
                    int stappenInSession = 0; // Het aantal stappen dat wij zelf gedaan hebben in de huidige sessie.
                    int tonenInSession = 0;   // Het aantal stappen dat wij zelf gedaan hebben in de huidige sessie, maar dan alleen voor het tonen van de woning.

                    // Cancellation is only checked between steps, so a step that has started
                    // always runs to the end.
                    while (!m_Backgroundworker.CancellationPending)
                    {
                        // A value of 0 disables the reset. Both checks come before the step, so
                        // with VastPatroon = 3 the house is reset just before steps 4, 7, 10 and
                        // so on.
                        if ((RunArgs.VastPatroon != 0) && (stappenInSession == RunArgs.VastPatroon))
                        {
                            // The running session is kept. The next step passes the new copy to it
                            // through UpdateWoning.
                            ResetWoning();
                            stappenInSession = 0;
                        }
                        // A value of 0 disables the session restart. The new session is built on
                        // the current house, not the start house.
                        if ((RunArgs.MaxSessieStappen != 0) && (tonenInSession == RunArgs.MaxSessieStappen))
                        {
                            this.ResetSessie();
                            tonenInSession = 0;
                        }

                        this.StapDoorWoningTotaal();
                        this.TotaalStappen++;
                        stappenInSession++;
                        tonenInSession++;
                    }
                }
            }
            catch (Exception e)
            {
                m_Logger.Warn("Simulator exceptie", e);
                m_BackgroundworkerGestart = true;
                OnPropertyChanged("Actief");
            }
            // Runs after a normal end as well as after an exception.
            m_Sessie = null;
        }

        /// <summary>
        /// Doorloopt totale performance test voor deze applicatie, ook inclusief updaten woning en bereken 3D geometrie
        /// </summary>
        private void StapDoorWoningTotaal()
        {
            MetriekenManager.Informatie("Simulator stap");

            var meetTotaalTijd = ResourceMeting.Meting;

            this.StapDoorWoning();

            // Eerst berekenen we de geometrie dan worden de definities bewaard
            var _3Dgeometrie = m_Sessie.BepaalWoningGeometrie3D(m_invalshoek, GeometrieType.Normaal, m_afsnijden.GetValueOrDefault(), m_snijrichting);
            this.MaakWebGl(m_Sessie, _3Dgeometrie);

            // The total time covers choosing, updating the house, the geometry and the WebGL
            // output. The name logged is the part changed in this step.
            MetriekenManager.MeetOperatie(meetTotaalTijd, BlokOperatieType.Totaal, null, m_gebouwdeel.Naam, m_invalshoek, Uitvoer.Onbekend);
        }

        /// <summary>
        /// Doorloopt alle stappen om het model te voltooien
        /// </summary>
        private void StapDoorWoning()
        {
            var methodenTotaalTijdMeter = ResourceMeting.Meting;

            // The part changed in this step is stored, so the next step can exclude it and never
            // changes the same part twice in a row.
            m_vorigGebouwdeel = m_gebouwdeel;
            m_gebouwdeel = this.GeefWillekeurigGebouwdeel(m_vorigGebouwdeel);
            var optie = this.GeefWillekeurigGebouwdeelOptie(m_gebouwdeel);
            this.GeefWillekeurigDoorsnijrichting(out m_afsnijden, out m_snijrichting);

            m_WoningInstantie.ZetActieveOptie(m_gebouwdeel, optie, true);
            m_Sessie.UpdateWoning(m_WoningInstantie);

            MetriekenManager.MeetOperatie(methodenTotaalTijdMeter, BlokOperatieType.UpdateWoningXml, null, m_gebouwdeel.Naam, m_invalshoek, Uitvoer.Onbekend);
        }

        private void ResetSessie()
        {
            this.StartSessie();
        }

        private void StartSessie()
        {
            m_Sessie = new CylaZo.Sessie.Sessie(m_WoningInstantie, m_Manager, true);
        }

        private void ResetWoning()
        {
            MetriekenManager.Informatie("Reset woning");
            m_WoningInstantie = m_StartWoning.Copy();
            // Re-seeding with the same seed on every reset, together with a fresh copy of the
            // start house, makes the same sequence of choices repeat after each reset. With
            // VastPatroon = 5, steps 6 to 10 make the same choices as steps 1 to 5.
            m_Random = new Random(m_RandomSeed);
        }

        private void WarmOp()
        {
            var warmDraaien = WarmDraaienHelper.MaakWarmDraaienHelper(m_WoningInstantie, m_Manager, false);
            var warmDraai = warmDraaien.DraaiWarmEnum(m_invalshoek).GetEnumerator();


            while (!m_Backgroundworker.CancellationPending)
            {
                if (!warmDraai.MoveNext())
                {
                    break;
                }

                var methoudeMeting = ResourceMeting.Meting;

                var warmDraaiGeometrie = warmDraai.Current;

                // Warm-up output goes into the same viewer object as normal steps.
                MaakWebGl(m_Sessie, warmDraaiGeometrie.Item2);

                MetriekenManager.MeetOperatie(methoudeMeting, BlokOperatieType.Totaal, null, warmDraaiGeometrie.Item1, m_invalshoek, Uitvoer.Onbekend);
            }
        }

        private void GeefWillekeurigDoorsnijrichting(out int? afsnijden, out SnijRichting snijrichting)
        {
            // Both values are always null, so no cutting is applied.
            snijrichting = null;
            afsnijden = null;
        }

        public static void CallBackTextuurWebGL(TextureVlakstijlCallbackArgs pCallbackArgs)
        {
            // Keeps only the file name after the last backslash, for example "a\b\c.png" becomes
            // "c.png". Without a backslash LastIndexOf gives -1, so the whole name is kept.
            pCallbackArgs.NieuweBestandsnaam = pCallbackArgs.AangetroffenBestandsnaam.Substring(pCallbackArgs.AangetroffenBestandsnaam.LastIndexOf("\\") + 1);
        }

        private void MaakWebGl(CylaZo.Sessie.Sessie sessie, GeometrieDelen geomDelen)
        {
            // Als het WebGL object nog niet bestaat dan maken we deze
            ZetWebGL();

            m_WebGL.AfbeeldDefinities.Merge(geomDelen.AfbeeldDefinities);
            var aantDeelmodellenVerwijderd = 0;

            #region Verwijder verwijderde delen van het model

            for (int i = 0; i < m_WebGL.Modellen.Count; i++)
            {
                // Existing models are matched to the new geometry by key only. A model whose key
                // is gone is removed. The Tag of every model must be a DeelModelInfo, otherwise
                // the key lookup throws.
                if (!geomDelen.Deelmodellen3D.Any(deelmodelNieuw => deelmodelNieuw.Key == (m_WebGL.Modellen[i].Tag as DeelModelInfo).Key))
                {
                    m_WebGL.Modellen.RemoveAt(i);
                    ++aantDeelmodellenVerwijderd;
                    // Step back after RemoveAt, because the next model has moved to index i and
                    // would otherwise be skipped.
                    i--;
                }
            }
            Console.WriteLine("{0} deelmodel(len) verwijderd", aantDeelmodellenVerwijderd);

            #endregion Verwijder verwijderde delen van het model

            #region Voeg de nieuwe delen van het model aan de geometrie toe

            var aantDeelmodellenToegevoegd = 0;
            foreach (var deelmodelNieuw in geomDelen.Deelmodellen3D)
            {
                // Only keys not yet present and with a non-empty model are added. A key that is
                // already there keeps its old model, even if its geometry changed.
                if ((null == m_WebGL.Modellen.FirstOrDefault(deelmodelBestaand => (deelmodelBestaand.Tag as DeelModelInfo).Key == deelmodelNieuw.Key)) &&
                    (deelmodelNieuw.Model.Any()))
                {
                    var geom = new DhGeGeometrie();
                    var deelmodel = deelmodelNieuw.MaakViewerDeelmodel(m_Sessie, geom);
                    m_WebGL.AfbeeldDefinities.Merge(geom.AfbeeldDefinities);
                    var meting = ResourceMeting.Meting;
                    // The bounding box is built here and timed as RDFEngine, so the serialisation
                    // below does not include that cost.
                    deelmodel.GeefBoundingBox(0, false); // pre-calculate the Boundingbox
                    MetriekenManager.MeetOperatie(meting, BlokOperatieType.RDFEngine, null, null, m_invalshoek, Uitvoer.Uitvoer3D);

                    TestRDF(deelmodelNieuw.Model, deelmodelNieuw.Key);

                    ++aantDeelmodellenToegevoegd;
                    m_WebGL.Modellen.Add(deelmodel);
                }
            }

            #endregion Voeg de nieuwe delen van het model aan de geometrie toe

            var bewijs = ResourceMeting.Meting;

            MetriekenManager.Informatie("Simulator, Totaal verwijderd=" + aantDeelmodellenVerwijderd.ToString() + ", toegevoegd=" + aantDeelmodellenToegevoegd.ToString());
            // The whole viewer model is serialised on every step and timed as WebGL.
            m_WebGL.Serialiseer("testID");

            MetriekenManager.MeetOperatie(bewijs, BlokOperatieType.WebGL, null, null, m_invalshoek, Uitvoer.Uitvoer3D);
        }

        private void TestRDF(DhGe3DModel dhGe3DModel, string key)
        {
            if (!MoetTesten(key))
                return;

            // The bounding box of the original is built first, so the copy and the variants are
            // timed without that work.
            dhGe3DModel.GeefBoundingBox(0);

            var voorKopie = ResourceMeting.Meting;
            var kopie = dhGe3DModel.Copy() as DhGe3DModel;
            MetriekenManager.MeetOperatie(voorKopie, BlokOperatieType.TestMetingMaakCopy, key, null, m_invalshoek, Uitvoer.Uitvoer3D);
            // The copy's own bounding box is also built before the three variants are made from
            // it.
            kopie.GeefBoundingBox(0);

            // All three variants start from the same copy. Only their bounding box calculation is
            // timed, not building the model.
            TestRDFKopieerEnTest(key, kopie, BlokOperatieType.TestMetingBaseline);
            TestRDFKopieerEnTest(key, kopie, BlokOperatieType.TestMetingNieuweClipping);
            TestRDFKopieerEnTest(key, kopie, BlokOperatieType.TestMetingOudeSnij);
        }

        private void TestRDFKopieerEnTest(string key, DhGe3DModel kopie, BlokOperatieType testType)
        {
            var model = TestRDFMaakNieuwModel(kopie, testType);
            var voor = ResourceMeting.Meting;
            model.GeefBoundingBox(0);
            var na = ResourceMeting.Meting;

            MetriekenManager.MeetOperatie(voor, testType, key, null, m_invalshoek, Uitvoer.Uitvoer3D);

            var delta = na.Tijdsverschil(voor);
        }

        // Generates a new test model from a copy of a model.
        static private DhGe3DModel TestRDFMaakNieuwModel(DhGe3DModel kopie, BlokOperatieType testType)
        {
            // The square spans 200000 per side (from -100000 to 100000) and is extruded by 100000.
            var groot = 100000; // De grote van het poylgon

            var transformatie = new DhGeTransformatie();
            var zas = DhGeRichting.ZAs();
            transformatie.RoteerRelatief(DhGeRichting.ZAs(), zas);

            // Verplaats het polygon verre naar boven
            var dikte = 1000;
            // Moves the extruded square 1000 up along the Z axis.
            transformatie.Verplaats((DhGePunt)(zas * dikte));

            // Groot polygoon
            var poly = new DhGeExtrudedPolygon(
                new DhGePolygoon(new DhGePunt[] { new DhGePunt(-groot, -groot, 0), new DhGePunt(groot, -groot, 0), new DhGePunt(groot, groot, 0), new DhGePunt(-groot, groot, 0) }),
                groot, transformatie);

            var model3DFactory = new DhGeGeometrie();
            var kopieNieuw = model3DFactory.Model3D;

            // Only massive elements are carried over, so other element types are missing from the
            // test model.
            foreach (var element in kopie.OfType<DhGeMassiefElement>())
            {
                DhGeRDFEngineConcept vormNieuw = null;
                DhGeMassiefElement elementNieuw = null;

                if (testType == BlokOperatieType.TestMetingNieuweClipping)
                    vormNieuw = new DhGeClippingOperation(1000, new DhGeRichting(0, 0.0, -1.0), false, element.Vorm.Copy() as DhGeRDFEngineConcept, poly);
                else if (testType == BlokOperatieType.TestMetingOudeSnij)
                    vormNieuw = new DhGeBooleanOperation(element.Vorm.Copy() as DhGeRDFEngineConcept, poly, DhGeBooleanOperationType.Intersection);

                // For the baseline no new shape is made, and the original element is added
                // unchanged.
                if (null != vormNieuw)
                    elementNieuw = new DhGeMassiefElement(element, element.AfbeeldInfo) { HoogteInfo = null, Vorm = vormNieuw };
                else
                    elementNieuw = element;

                kopieNieuw.Add(elementNieuw);
            }
            return kopieNieuw;
        }

        private bool MoetTesten(string key)
        {
            // Only parts whose key starts with one of these prefixes are tested. The comparison is
            // case-sensitive.
            if (key.StartsWith("3D 1e_verdieping")) // zolder
                return true;
            else if (key.StartsWith("3D Begane_grond")) // Begane_grond
                return true;
            else if (key.StartsWith("3D 2e verdieping")) // 2Verdieping
                return true;
            else if (key.StartsWith("3D Badkamerindeling")) // cirkel
                return true;
            return false;
        }

        private void ZetWebGL()
        {
            // Created once and reused for all steps and sessions. The key comparison above depends
            // on the models from earlier steps still being present.
            if (null == m_WebGL)
            {
                m_WebGL = new ConversieWebGL();
                m_WebGL.Paden = new string[] { System.IO.Path.Combine(m_Datapad, "Texturen") };
                m_WebGL.AchtergrondKleur = System.Drawing.Color.White;
                m_WebGL.Schaal = 0; // mm
                m_WebGL.TextureVlakstijlCallback = CallBackTextuurWebGL;
            }
        }

        private string BerekenMD5Hash(string input, int maxStringLengte)
        {
            MD5 md5Hash = MD5.Create();
            // Convert the input string to a byte array and compute the hash.
            byte[] data = Encoding.ASCII.GetBytes(input);
            byte[] hash = md5Hash.ComputeHash(data);

            var sb = new StringBuilder();

            // Each byte gives two hex characters, so (max + 1) / 2 bytes are used, at most the 16
            // of an MD5 hash. For max = 8 that is 4 bytes and 8 characters. For max = 7 it is also
            // 8 characters, and the line below trims it to 7.
            for (int i = 0, eind = Math.Min((maxStringLengte + 1) / 2, hash.Length); i < eind; i++)
                sb.Append(hash[i].ToString("X2"));
            if (maxStringLengte % 2 == 1)
                sb.Remove(sb.Length - 1, 1);

            // Return the hexadecimal string.
            return sb.ToString();
        }

        private string maakSleutel(Deelmodel3D deelmodelNieuw)
        {
            var hash = this.BerekenMD5Hash(deelmodelNieuw.Transformatie.BoomViewerInfo, 8);
            // The key with an 8-character hash of the viewer info, for example "key@1A2B3C4D".
            return deelmodelNieuw.Key + "@" + hash;
        }
        private void DraaiWarm(BelvoRia.DeelModel deelmodel)
        {
            deelmodel.GeefBoundingBox();
        }

        /// <summary>
        /// Bepaal een willekeurige optie op het opgegeven blok
        /// </summary>
        /// <param name="gebouwdeel">Het blok waarvan een optie bepaald wordt.</param>
        /// <returns>Een optie die verschilt van de actieve optie.</returns>
        private GebouwdeelOptie GeefWillekeurigGebouwdeelOptie(Gebouwdeel gebouwdeel)
        {
            // The active option is excluded, so every step changes the house. Returns null when no
            // other option is allowed.
            var mogelijkeOpties = gebouwdeel.Opties.Where(g => (g != m_WoningInstantie.GeefActieveOptie(gebouwdeel)) && IsOptieToegestaan(g)).ToList();
            if (mogelijkeOpties.Count == 0) // Nergens plaats.
                return null;
            var rndOptie = m_Random.Next(mogelijkeOpties.Count);
            return mogelijkeOpties[rndOptie];
        }

        private bool IsOptieToegestaan(GebouwdeelOptie optie)
        {
            return m_WoningInstantie.IsToegestaan(optie);
        }


        /// <summary>
        /// Bepal een Willekeurige blok dat in de instantie zit opgenomen
        /// </summary>
        /// <returns>Het blok, dat weer in de definitie</returns>
        private Gebouwdeel GeefWillekeurigGebouwdeel(Gebouwdeel vorige)
        {
            // Parts are only candidates if they have an allowed option other than the active one.
            // GeefWillekeurigGebouwdeelOptie applies the same filter, so the chosen part normally
            // yields a non-null option.
            var mogelijkeGebouwdelen = m_WoningInstantie.ActieveGebouwdelen.Where(g => (g != vorige) && g.Opties.Any(o =>
                (o != m_WoningInstantie.GeefActieveOptie(g)) && IsOptieToegestaan(o))).ToList();
            // If no part qualifies, Random.Next(0) returns 0 and indexing the empty list throws;
            // the catch in StartSimulator logs this and ends the run.
            var rndGebouwdeel = m_Random.Next(mogelijkeGebouwdelen.Count);
            return mogelijkeGebouwdelen[rndGebouwdeel];
        }

        /// <summary>
        /// Stopt de backgroundworker
        /// </summary>
        internal void Stop()
        {
            // Only sets the cancellation flag; the loop stops at its next check.
            m_Backgroundworker.CancelAsync();

            while (m_Backgroundworker.IsBusy && m_Sessie != null) // Gebruikleijk is dit niet anders te doen.
                Thread.Sleep(50);
        }

        public bool Actief
        {
            get
            {
                // Reports active until the worker has set the start flag, so the time between
                // Start and the worker running also counts as active.
                if (!m_BackgroundworkerGestart)
                    return true;
                return m_Backgroundworker.IsBusy;
            }
        }

        public SimulatorRunArgs RunArgs { get; set; }

        /// <summary>
        /// De limiet voor het minimaal gemeten tijdsverschil in een TestMeting-operatie vanaf welke deze gelogd moet worden.
        /// </summary>
        private static int ms_TestMetingDeltaVoorLogging = 0;
    }

}
