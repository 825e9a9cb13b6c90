/*
 * Reads model items into a view-model collection, and opens, saves and closes the project database
 * under a file lock. The base class of the fill observer counts iterations. Submit and Stop each
 * advance the counter under a lock, so a fill started for an older iteration can see through
 * IsHuidigeIteratie that it has been overtaken. DocumentDiensten starts the modules, then runs the
 * open, save and close steps each inside a DatabaseLock whose LockVerkregenActie does the real
 * work. The static ms_Verbonden flag, set only during a successful open, decides whether
 * SluitVerbinding closes anything.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Reactive;
using System.Reactive.Linq;
using System.Windows.Forms;
using LorsaLin;
using JalviRix.Support;
using JalviRix.ViewModel.Events;
using DorviNo;
using DhDbData;
using DhDbData.Kluis2;
using DhDocument;
using DhGebouwModel;
using DhObject;

#pragma warning disable 0693

namespace JalviRix.ObjectenLaag
{
    /// <summary>
    /// Observer voor het vullen van een VullenObserveableCollection
    /// </summary>
    public class VullenObserverFactory
    {
        /// <summary>
        /// Each observer made here is a VullenObserverTimer. The caller receives it typed as the
        /// base class and configures it through the base's action and function properties before
        /// calling Submit.
        /// </summary>
        public static VullenObserverBase<TBouwModel, TViewModel> Maak<TBouwModel, TViewModel>(string naam)
        {
            return new VullenObserverTimer<TBouwModel, TViewModel>(naam);
        }
    }

    /// <summary>
    /// Observer voor het vullen van een VullenObserveableCollection
    /// </summary>
    public class VullenObserverBase<TBouwModel, TViewModel>
    {
        /// <summary>
        /// De observercollection
        /// </summary>
        private ObservableCollection<TViewModel> m_ObservableCollection;

        /// <summary>
        /// The base class only stores this name; derived classes can read it.
        /// </summary>
        protected string m_Naam;

        /// <summary>
        /// Interne iteratie
        /// </summary>
        private int m_Iteratie;

        /// <summary>
        /// constructor
        /// </summary>
        public VullenObserverBase(string naam)
        {
            // A new observer is idle and at iteration 0, and m_IteratieGevuld starts at -1. The
            // first Submit moves the counter to 1 without clearing anything.
            this.IsRunning = false;
            m_Naam = naam;
        }

        /// <summary>
        /// Maximum aantal items in de viewmodel (er gaan nog wel meer items in het model. maar deze worden
        /// niet in de viewmodel ingelezen).
        /// </summary>
        public int MaxItems { get; set; }

        /// <summary>
        /// Simpele methode om de inofrmatie van m_Iteratie op te halen
        /// </summary>
        /// <returns>m_Iteratie</returns>
        protected int GeefIteratie()
        {
            return m_Iteratie;
        }

        /// <summary>
        /// Iteratie waarin de vulling voltooid is.
        /// </summary>
        int m_IteratieGevuld = -1;

        /// <summary>
        /// Records completion only when the caller's iteration is still the current one. A fill
        /// overtaken by a later Submit or Stop therefore cannot mark the newer run as filled.
        /// </summary>
        protected void ZetGevuld(int iteratie)
        {
            if (IsHuidigeIteratie(iteratie))
                m_IteratieGevuld = m_Iteratie;
        }

        /// <summary>
        /// Virtual hook, reached only on first access to the ObservableCollection property.
        /// Override it to supply another collection type; the default is an ObservableCollectionEx.
        /// </summary>
        public virtual ObservableCollection<TViewModel> MaakObserveableCollection()
        {
            return new ObservableCollectionEx<TViewModel>();
        }

        /// <summary>
        /// Gets the observable collection.
        /// </summary>
        public ObservableCollection<TViewModel> ObservableCollection
        {
            get
            {
                // lazy evaluation
                if (m_ObservableCollection == null)
                {
                    // Created once and then reused for the observer's lifetime; Submit clears it
                    // rather than replacing it.
                    m_ObservableCollection = MaakObserveableCollection();
                }
                return m_ObservableCollection;
            }
        }

        /// <summary>
        /// Gets or sets the observer.
        /// </summary>
        /// <value>The observer.</value>
        public Action<IObserver<TBouwModel>> ObjectAction { get; set; }

        /// <summary>
        /// Function object convert a TBouwModel to a TViewModel
        /// </summary>
        public Func<TBouwModel, TViewModel> ConvertFunction { private get; set; }

        /// <summary>
        /// Converts the specified val.
        /// </summary>
        public virtual TViewModel Convert(TBouwModel val)
        {
            // ConvertFunction has to be assigned before the first conversion, since its setter is
            // the only way to supply it and this method has no fallback.
            return ConvertFunction(val);
        }

        /// <summary>
        /// Cleans up action: remove subscriptions or bindings.
        /// </summary>
        public Action<TViewModel> CleanupAction { get; set; }
        

        /// <summary>
        /// Postback values which should go back to the model (parent-child relation)
        /// </summary>
        public Action<TViewModel> PostbackAction { private get; set; }

        /// <summary>
        /// Without a PostbackAction the item is added to the backing field, not through the lazy
        /// property, so ObservableCollection must have been read at least once before. With an
        /// action set, the action alone decides where the item goes and the collection is left
        /// untouched.
        /// </summary>
        public virtual void Postback(TViewModel val)
        {
            if (this.PostbackAction == null)
            {
                this.m_ObservableCollection.Add(val);
            }
            else
            {
                PostbackAction(val);
            }
        }

        
        public Action KlaarAction { get; set; }

        public virtual void Klaar()
        {
            // KlaarAction is invoked directly, so it must be assigned before the fill reports that
            // it is done.
            this.KlaarAction();
        }
        
        

        /// <summary>
        /// Submit sets this to true. Nothing in this base class sets it back to false, so resetting
        /// it is up to derived classes.
        /// </summary>
        public bool IsRunning { get; protected set; }

        /// <summary>
        /// Voert de vulling uit voor de opgegeven iteratie.
        /// </summary>
        protected virtual void Run(int iteratie)
        {
            
        }

        /// <summary>
        /// Determine whether it is the Current iteration. Thread-safe.
        /// </summary>
        protected bool IsHuidigeIteratie(int iteratie)
        {
            // Uses the same lock as Submit and Stop, so a worker thread comparing its iteration
            // sees the latest counter value.
            lock (this)
            {
                return iteratie == m_Iteratie;
            }
        }

        /// <summary>
        /// Submit the specified text.
        /// </summary>
        public void Submit()
        {
            bool clearFirst = false;

                // Lock memory: data in this variable becomes available to other threads.
            lock (this)
            {
                // Marking the observer running and advancing the counter happen together under the
                // lock, so IsHuidigeIteratie never sees a half-updated state.
                IsRunning = true;
                // The clear is skipped only while the counter is still 0. For example, the first
                // call goes 0 to 1 with no clear; the second call goes 1 to 2 and empties the
                // collection before Run(2).
                if (m_Iteratie > 0)
                    clearFirst = true;
                m_Iteratie = m_Iteratie + 1;
            }

            if (clearFirst)
            {
                // If the collection was never created there is nothing to clear, and the lazy
                // getter is not triggered here.
                if (m_ObservableCollection != null)
                {
                    m_ObservableCollection.Clear();
                }
            }
            // Run gets the new iteration number; the filling code passes it back to
            // IsHuidigeIteratie and ZetGevuld to find out whether its work still counts.
            Run(m_Iteratie);
        }

        /// <summary>
        /// Stops the observer. (No result).
        /// </summary>
        internal virtual void Stop()
        {
            lock (this)
            {
                // Advancing the counter without starting a run makes the iteration of any running
                // fill stale. The collection is not cleared and IsRunning is left unchanged.
                m_Iteratie = m_Iteratie + 1;
            }
        }
    }

    /// <summary>
    /// Documentdiensten, wordt gebruikt om document op te vragen en op te slaan
    /// </summary>
    public class DocumentDiensten
    {
        /// <summary>
        /// Set only inside the open action, after the partition-writer check succeeds.
        /// SluitVerbinding closes the database and shuts down FenteNia only while this is set.
        /// </summary>
        private static bool ms_Verbonden;

        /// <summary>
        /// A process-wide single instance that passes database lock-status notifications to the
        /// DatabaseLock currently running an open. MaakVerbinding sets that lock before VoerUit and
        /// resets it to null in a finally block.
        /// </summary>
        public class DocumentDienstenCallBackHandler
        {
            static DocumentDienstenCallBackHandler ms_Instantie = new DocumentDienstenCallBackHandler();

            private DhDocument.DatabaseLock m_Lock;
            /// <summary>
            /// Ensures that DhDbDatabaseLockStatus is registered with DhDbKluis2Manager only once,
            /// on the first ZetCallback call, whatever lock is passed.
            /// </summary>
            private bool m_Geinitialiseerd;

            public void DhDbDatabaseLockStatus(System.Guid DatabaseId, bool Locked)
            {
                DhDbLog.LogTrace("VULDOCDIENSTEN_DBLOCKSTATUS_NOTIFICATIE", DhDbLogSeverity.Debug,
                                 "Lock " + LockedToStatusString(Locked) + " voor database " + DatabaseId.ToString());
                // Only a release notification has an effect: it calls GeefLockNuVrij on the stored
                // lock, if there is one. An acquired notification is only logged.
                if (!Locked)
                {
                    if (m_Lock != null)
                    {
                        m_Lock.GeefLockNuVrij();
                    }
                }
            }

            private static string LockedToStatusString(bool Locked)
            {
                if (Locked)
                    return "verkregen";
                else
                    return "vrijgegeven";
            }

            public static DocumentDienstenCallBackHandler Instantie
            {
                get { return ms_Instantie; }
            }

            public void ZetCallback(DhDocument.DatabaseLock locker)
            {
                // A lock can only be replaced by passing null first. Setting a new lock while
                // another is still stored logs and throws, so two opens can never share the
                // handler at the same time.
                if ((locker != null) && (m_Lock != null))
                {
                    string s1 = "Nieuwe lock: " + (locker == null ? "uit" : "aan") + ", oude lock: " +
                                (m_Lock == null ? "uit" : "aan");
                    DhDbLog.LogTrace("VULDOCDIENSTEN_DBLOCKSTATUS_ZETCALLBACK", DhDbLogSeverity.Debug, s1);
                    throw new ApplicationException("De oude lock en de nieuwe lock zijn beiden gezet");
                }

                if (!m_Geinitialiseerd)
                {
                    m_Geinitialiseerd = true;
                    DhDbKluis2Manager.DatabaseLockStatusCallback = DhDbDatabaseLockStatus;
                }

                // Storing null here is what MaakVerbinding's finally block relies on to make the
                // handler free for the next open.
                m_Lock = locker;
            }
        }

        /// <summary>
        /// Checkt of een bepaald bestand aanwezig is in de project map
        /// </summary>
        /// <param name="pad">basis pad, wordt vervangen door de basis path als dit nog niet gelezen is</param>
        /// <returns></returns>
        public static bool ControleerPad(string pad)
        {
            // When the bin-file start-up option is on, the path is accepted without looking at the
            // disk.
            if (VullenConfiguratie.Opstarten_BinFile)
                return true;

            // For a project folder X this checks that X\Data\Modellen\Magazijn\Opslag.sdf exists,
            // or Opslag.mdb when the mdb option is set.
            string opslagPad = OpslagDatabasePad(pad, Extensie());
            return System.IO.File.Exists(opslagPad);
        }

        private static string Extensie()
        {
            // Returns mdb when Opstarten_MdbFile is set, otherwise sdf.
            return VullenConfiguratie.Opstarten_MdbFile ? "mdb" : "sdf";
        }

        /// <summary>
        /// Standaard opslag pad opslag.sdf
        /// </summary>
        public static string OpslagDatabasePad(string pad, string extensie)
        {
            // The suffix always comes from Extensie(), that is, from the configuration.
            return OpslagMagazijnPad(pad) + "\\Opslag." + Extensie();
        }

        public static string OpslagMagazijnPad(string pad)
        {
            // This folder holds both the database file and the lock file that DatabaseLock uses.
            return pad + "\\Data\\Modellen\\Magazijn";
        }

        public static string OpslagMagazijnLockFile(string pad)
        {
            // The lock file name is the DatabaseLock.MagazijnLockFile constant, joined to the
            // store folder with Path.Combine.
            return System.IO.Path.Combine(OpslagMagazijnPad(pad), DatabaseLock.MagazijnLockFile);
        }

        /// <summary>
        /// Gebruikt door de applicatie om de verbinding te verbreken.
        /// </summary>
        public static void SluitVerbinding(Action<string> MeldingActie)
        {
            // The configuration is saved on every call, including when no connection was ever
            // made.
            VullenConfiguratie.Opslaan();
            if (ms_Verbonden)
            {
                // The close runs under the same lock file as open and save, keyed on the current
                // project path from GeefDatabaseLokatie.
                DatabaseLock locker = new DatabaseLock();
                locker.Operatie = "Sluit verbinding";
                locker.BestandsNaam = OpslagMagazijnLockFile(GeefDatabaseLokatie());
                locker.LockVerkregenActie = (() =>
                    {
                        MeldingActie("Sluiten project");

                        // Closes the database by the DatabaseId of SyveNexObjectDocument.Model, so
                        // that model must still be present at this point.
                        DhDbKluis2Manager.CloseDatabase(SyveNexObjectDocument.Model.DatabaseId);
                    });
                locker.LockNietVerkregenActie = ((string s) => { MeldingActie("Database gelocked: " + s); });
                // A continue function that always returns true is passed to the lock, as in
                // MaakVerbinding; only Opslaan lets the caller decide.
                locker.DoorgaanFunctie = (() => true);
                locker.LogActie = LogMelding;
                locker.VoerUit();

                // FenteNia is shut down after VoerUit returns, as the second half of the connected
                // branch.
                FenteNia.DhDll.Afsluiten();
            }

            // The flag is reset in every case, so a second call only saves the configuration.
            ms_Verbonden = false;
        }

        
        /// <summary>
        /// Maakt een verbinding met een document.
        /// </summary>
        /// <returns>Nieuw gecreerd document.</returns>
        public static DhObjectDocument MaakVerbinding(string pad, Action<string> MeldingActie)
        {
            // The document object is returned in every case. When pad is null it comes back
            // without a file name and without database contents.
            DhObjectDocument doc = new DhObjectDocument();

            MeldingActie("Opstarten basis, kleuren, documenten, recepten, bestekken, en afbeeldstijlen");
            // Module start-up runs in a fixed sequence before any project is touched. DhObject's
            // ApplicatieType is set to DataVuller before DhObject itself starts, and the unmanaged
            // DLLs are initialised before the Stramien modules.
            LorsaLin.DhDll.Opstarten();
            TorleVel.DhDll.Opstarten();
#pragma warning disable CS0618 // Type or member is obsolete
            DhDocument.DhDll.Opstarten();
#pragma warning restore CS0618 // Type or member is obsolete
            DhAfbeeldstijl.DhDll.Opstarten();
            DhProductPagina.DhDll.Opstarten();
            BelroRia.DhDll.Opstarten();
            DhCufDef.DhDll.Opstarten();
            MeldingActie("Opstarten geometrien, objecten");
            DhGeometrie.DhDll.Opstarten();
            DhImport.DhDll.Opstarten();
            LorsaLin.DhDll.Opstarten();
            
            DhObject.DhDll.ApplicatieType = DhDbDataManager.DhDbApplicatieType.DataVuller;

            DhObject.DhDll.Opstarten();
            FenteNia.DhDll.Opstarten();
            FenteNia.DhDll.InstalleerGebruikteBestandenCallback();
            
            LorsaLin.DhConfiguratie.InitieerUnmanagedDlls();

            Stramien.Gevel.DhDll.Opstarten();
            Stramien.Indeling.DhDll.Opstarten();
            Stramien.Dakkapel.DhDll.Opstarten();
            Stramien.Schoorsteen.DhDll.Opstarten();
            Stramien.Gebouw.DhDll.Opstarten();
            Stramien.Trap.DhDll.Opstarten();
            
            

            // With a null path only the modules are started; no lock is taken and nothing is read.
            if (pad != null)
            {
                MeldingActie("Open project");
                // The project path is set here for the steps that follow directly, such as reading
                // the product links at project level. It is also posted through Context.SubmitUI
                // so the same value is set there.
                LorsaLin.DhConfiguratie.HuidigProject = pad;

                DhCheckDatabasePath.CheckNetworkPathForDebugger(pad);

                DhProductPagina.DhPPHelpers.LeesProductKoppelingen(DhConfiguratie.NivoType.Project);
                // The document's file name is forced to the store database path before reading, so
                // it points into the project's Magazijn folder.
                doc.ForceerBestandsNaam(OpslagDatabasePad(pad, "sdf"));

                MeldingActie("Wachten op databaselock");

                Context.SubmitUI(() => { DhConfiguratie.HuidigProject = pad; }
                    );

               
                // This work runs only once the DatabaseLock grants the lock. An exception thrown
                // inside it ends the open before ms_Verbonden is set.
                System.Action lockAction = (() =>
                    {
                        MeldingActie("Inlezen project " + pad);

                        string OpslagMagazijnPath = OpslagMagazijnPad(pad);
                        // The database is opened read-only, without backup, as a single-partition
                        // database with a main partition, and with no forced new creation.
                        bool forceerNieuw = false;
                        bool readOnlyMode = true;
                        bool DoeDatabaseBackup = false;
                        bool DoeLogging = false;
                        bool ExclusieveToegang = false;
                        bool AchteruitConverterenMogelijk = false;
                        Guid DbId = Guid.Empty;
                        // In the "without model" start-up mode the database is not opened, so DbId
                        // stays Guid.Empty and the document is not read further down.
                        if(!VullenConfiguratie.Opstarten_ZonderModel)
                        {
                            {
                                DhCheckDatabasePath.CheckNetworkPathForDebugger(OpslagMagazijnPath);

                                DhDbData.DhDbKluis2Manager.eDhDbDatabaseUpgradenActie UpgradeStatus =
                                    DhDbUpgradeAction.GetUpgradeStatus(OpslagMagazijnPath,
                                                                       default(DhDbData.DhDbKluis2Manager.eDhDbDatabaseUpgradenActie));
                                DbId = DhDbData.DhDbKluis2Manager.OpenBestaandeSinglePartitieDatabaseEnPartitie("Magazijn",
                                                                                                                OpslagMagazijnPath,
                                                                                                                forceerNieuw,
                                                                                                                readOnlyMode,
                                                                                                                DoeDatabaseBackup,
                                                                                                                AchteruitConverterenMogelijk,
                                                                                                                DhDbData.DhDbKluis2Manager.DhDbDbPartitieType.
                                                                                                                    Hoofd,
                                                                                                                false,UpgradeStatus, -1,
                                                                                                                out DoeLogging,
                                                                                                                out ExclusieveToegang);
                                // Opening alone is not enough: the process must also become
                                // partition writer for the VulProgramma group. Otherwise a
                                // DhException aborts the open.
                                if (! DhDbData.DhDbKluis2Manager.ProbeerDbPartitieWriterTeWorden_MWA(DbId, DbId, DhDbData.Kluis2.DhDbDBPartitieWriterInfo.eDhDbDBPartitieWriterGroep.VulProgramma))
                                {
                                    throw new DhException("Geen partitiewriter toegang verleend");
                                }
                            }
                        }

                        MeldingActie("Inlezen kleuren");

                        string pad_kleur = LorsaLin.DhConfiguratie.GeefDatabasePad(DhConfiguratie.NivoType.Project);

                        // Failures while setting up colours are reported to the user through
                        // GebruikerBerichtEvent, and the connection still goes ahead.
                        try
                        {
                            TorleVel.DhKleurenManager.SetDatabaseFolder(DhConfiguratie.NivoType.Project, pad_kleur);
                                
                            // The colour dialog is limited to the project level: it is the only
                            // level available, and the same list also serves as the editable
                            // levels.
                            TorleVel.KleurbeheerDialoog.DefaultNiveausBeschikbaar =
                                new List<DhConfiguratie.NivoType>(new DhConfiguratie.NivoType[]
                                    {DhConfiguratie.NivoType.Project});
                            TorleVel.KleurbeheerDialoog.DefaultNiveausWijzigbaar =
                                TorleVel.KleurbeheerDialoog.DefaultNiveausBeschikbaar;
                                TorleVel.KleurbeheerDialoog.ZetFilters(
                                    LorsaLin.DhGebruikersInstellingen.LaatsteKleurNaamFilter,
                                    LorsaLin.DhGebruikersInstellingen.LaatsteKleurAliasFilter,
                                    LorsaLin.DhGebruikersInstellingen.LaatsteKleurGammaFilter);
                        }
                        catch (Exception ex)
                        {
                            GebruikerBerichtEvent.Stuur(ex.ToString(), null);
                        }

                        // Set only after the database opened and the writer check passed;
                        // SluitVerbinding relies on this flag to decide whether to close.
                        ms_Verbonden = true;

                        MeldingActie("Inlezen database " + pad);

                        if (!VullenConfiguratie.Opstarten_ZonderModel)
                        {
                            // The document is bound to the opened database before Lezen reads its
                            // contents.
                            doc.DatabaseId = DbId;
                            doc.Lezen();
                        }
                    }
                    );

                DatabaseLock locker = new DatabaseLock();
                locker.Operatie = "Open database";
                // The lock file sits in the project's store folder, the same file that
                // SluitVerbinding and Opslaan use.
                locker.BestandsNaam = OpslagMagazijnLockFile(pad);
                locker.LockVerkregenActie = lockAction;
                locker.LockNietVerkregenActie = ((string s) => { MeldingActie("Database gelocked: " + s); });
                locker.DoorgaanFunctie = (() => true);
                locker.LogActie = LogMelding;

                // The handler must hold this lock while VoerUit runs, so release notifications
                // from the database manager reach it. It throws if another lock is still stored.
                DocumentDienstenCallBackHandler.Instantie.ZetCallback(locker);
                try
                {
                    locker.VoerUit();
                }

                finally
                {
                    // Cleared in finally so the handler is reset even when lockAction throws,
                    // which allows the next open to set a new lock.
                    DocumentDienstenCallBackHandler.Instantie.ZetCallback(null);
                }
                
            }
            return doc;
        }


        /// <summary>
        /// Geheugenschoonmaak uitvoeren
        /// </summary>
        /// <param name="BestandenVerwijderd"></param>
        /// <param name="BestandenVoor"></param>
        /// <param name="GeheugenVerschil"></param>
        /// <param name="ookGC"></param>
        /// <param name="toonInfo"></param>
        public static void GroteSchoonmaak(out int BestandenVerwijderd, out int BestandenVoor, out double GeheugenVerschil,
                                           bool ookGC, bool toonInfo)
        {
            // The memory measurement is taken only when ookGC is set; otherwise the reported
            // difference is forced to 0.
            long GeheugenVoor = 0;

            if (ookGC)
            {
                GeheugenVoor = GC.GetTotalMemory(false);
            }

            // The caches are emptied before the documents are walked, so the loop works on what
            // DhDocumentBeheer still holds.
            DocumentenDienstenCache.GroteSchoonmaak();
            DhBestandsSysteem.LeegCache();

            // BestandenVoor is the number of names present before removal; BestandenVerwijderd
            // counts only the entries removed below.
            string[] Bestanden = DhDocumentBeheer.GeefAlleBestandsNamen();
            BestandenVoor = Bestanden.Length;
            BestandenVerwijderd = 0;
            foreach (string bestand in Bestanden)
            {
                string status = "Gelezen";
                DhBasisObject obj = DhDocumentBeheer.GeefInhoud(bestand);
                // An entry is kept when its content is a DhModel, or when its parent document has
                // a change status other than DhOnbepaald. Any other entry, including one whose
                // content is null, keeps the status Gelezen and is removed.
                if (null!=obj)
                {
                    if (obj is DhModel)
                    {
                        status = "Behouden";
                    }
                    if ((obj.Ouder is DhBasisDocument) && ((obj.Ouder as DhBasisDocument).WijzigStatus != eWijzigStatus.DhOnbepaald))
                    {
                        status = "Gewijzigd";
                    }
                       
                }
                   if (status == "Gelezen")
                    {
                    DhDocumentBeheer.VerwijderInhoud(bestand);
                    BestandenVerwijderd++;
                    }
                
            }

            if (ookGC)
            {
                GC.Collect();
                // GetTotalMemory(true) waits for collection to settle before measuring, so the
                // after-value reflects what was freed.
                long GeheugenNa = GC.GetTotalMemory(true);
                GeheugenVerschil = GeheugenVoor - GeheugenNa;
                // The value is converted from bytes to megabytes. For example, 52,428,800 bytes
                // before and 20,971,520 after gives 31,457,280 / 1,048,576 = 30.0 Mb.
                GeheugenVerschil = GeheugenVerschil / (1024 * 1024); // in Mb
            }
            else
            {
                GeheugenVerschil = 0;
            }

            if (toonInfo)
            {
                // The message reports removed versus total entries and the freed memory with one
                // decimal.
                Context.LogOfPopup(
                    BestandenVerwijderd.ToString() + " van de " + BestandenVoor.ToString() + " bestanden uit de cache verwijderd; " +
                    GeheugenVerschil.ToString("0.0") + " Mb geheugen vrijgemaakt.\r\n");
            }
        }


        /// <summary>
        /// Document gewijzigd
        /// </summary>
        /// <returns></returns>
        public static bool IsModelGewijzigd()
        {
            if (SyveNexObjectDocument.Document == null)
            {
                return false;
            }

            // Only the DhGewijzigd status counts as changed; no open document also yields false.
            return ((SyveNexObjectDocument.Document.WijzigStatus == eWijzigStatus.DhGewijzigd));
        }


        /// <summary>
        /// Maakt een instantiesmodel op basis van ... 
        /// </summary>
        /// <param name="naam"></param>
        /// <returns></returns>
        public static DhInstantiesModel MaakTijdelijkModel(string naam)
        {
            // A DhProjectMagazijn is built and returned typed as DhInstantiesModel, then given the
            // caller's name as its model name.
            DhInstantiesModel tBouw = new DhProjectMagazijn();
            // Built from SyveNexObjectDocument.Model, so a document must be open.
            tBouw.Nieuw(SyveNexObjectDocument.Model);
            tBouw.ZetModelNaam(naam);
            return tBouw;
        }
        
        /// <summary>
        /// Opslaan
        /// </summary>
        /// <param name="blijfProberen"></param>
        /// <param name="MeldingActie"></param>
        public static void Opslaan(Func<bool> blijfProberen, Action<string> MeldingActie)
        {
            // In the "without model" mode there is no opened database, so nothing is saved and no
            // lock is taken.
            if (VullenConfiguratie.Opstarten_ZonderModel)
                return;

            DatabaseLock locker = new DatabaseLock();
            locker.Operatie = "Sla op";
            // The lock file is derived from the current project path, as set during
            // MaakVerbinding.
            locker.BestandsNaam = OpslagMagazijnLockFile(GeefDatabaseLokatie());
            locker.LockVerkregenActie = (() =>
                {
                    OpslaanBinnenVulLock(MeldingActie);
                }
                );
            locker.LockNietVerkregenActie = ((string s) => { MeldingActie("Database gelocked: " + s); });
            // Unlike open and close, the caller's blijfProberen is handed to the lock as its
            // continue function.
            locker.DoorgaanFunctie = blijfProberen;
            locker.LogActie = LogMelding;
            locker.VoerUit();
        }

        static void OpslaanBinnenVulLock(Action<string> MeldingActie)
        {
            try
            {
                MeldingActie("Opslaan database");
                SyveNexObjectDocument.Document.Opslaan();
            }
            catch (Exception ex)
            {
                // When saving fails, the user chooses between retrying and giving up. Yes retries
                // recursively with a status action that does nothing; No rethrows the exception to
                // the lock's caller.
                if (MessageBox.Show(
                    "Fout bij opslaan (" + ex.Message +
                    "). Opnieuw proberen?", "Fout", MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    OpslaanBinnenVulLock(s => { });
                }
                else
                {
                    throw ex;
                }
            }
            finally
            {
                // Every level of the recursion passes null to its own status action when it ends.
                // The outer caller's MeldingActie therefore always receives null last, whatever
                // the outcome.
                MeldingActie(null);
            }
        }

        private static void LogMelding(string prefix, string message)
        {
            // Every lock log line gets a tag that starts with VULSUPPORT_DATABASELOCK_ followed by
            // the prefix supplied by the lock.
            DhDbLog.LogTrace("VULSUPPORT_DATABASELOCK_" + prefix, DhDbLogSeverity.Debug, message);
        }

        internal static string GeefDatabaseLokatie()
        {
            // Returns the current project path that MaakVerbinding assigned; save and close build
            // their lock file path from it.
            return DhConfiguratie.HuidigProject;
        }
    }


    




}
