/*
 * Keeps a colour library in a folder shared by several processes. Access goes through a lock file
 * in that folder and the in-memory cache is refreshed from it. Init loads the configuration, which
 * sets up logging and one refresh mode: forced only, a timer, or a watcher on signal files. It
 * then lets the subclass open the database. Every read or change is meant to run between
 * OpenDatabaseToegang and SluitDatabaseToegang, which take and release the cross-process lock
 * around the subclass's connection. After a change, OnMutatie raises a static library-changed
 * event and, in triggered mode, writes a signal file that makes other instances refresh.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Timers;
using System.Threading;
using System.Windows.Forms;
using LorsaLin;
using Timer = System.Timers.Timer;

namespace TorleVel
{
    internal abstract class DhKleurenDb : IDisposable
    {
        /// <summary>
        /// This signal file name is unique to this instance because of the Guid in "N" format. The
        /// watcher compares against it to ignore the signals this instance sends itself.
        /// </summary>
        private readonly string cSeinBestandsnaam = string.Format(cSeinBestandsformat, Guid.NewGuid().ToString("N"));
        /// <summary>
        /// This pattern matches the signal file of every instance, so the watcher sees signals from
        /// all participants in the folder.
        /// </summary>
        private readonly string cSeinBestandsfilter = string.Format(cSeinBestandsformat, "*");

        private const string cVergrendelingBestandsnaam = "DhKleuren_vergrendeling.txt";
        /// <summary>
        /// The lock defaults give up to RetryMax + 1 = 11 attempts about 1000 ms apart. They also
        /// stop once 10000 ms have passed since the first attempt, so with these values both limits
        /// end the loop at roughly the same moment.
        /// </summary>
        private const int cVergrendelingRetryInterval = 1000;
        private const int cVergrendelingRetryMax = 10;
        private const int cVergrendelingTimeout = 10000;

        private const string cSeinBestandsformat = "DhKleuren_sein_{0}.txt";

        public static readonly char[] cNietToegestaneKarakters = new char[] { '*', '?' };

        /// <summary>
        /// This is the outcome returned by the Add, Remove and Modify implementations.
        /// </summary>
        public enum MutatieResultaat // Tip: doorzoek codebase op "(int)MutatieResultaat." ter inventarisatie ervan
        {
            Geslaagd,
            ToegangNietVerkregen,
            ToegangOnverkrijgbaar,
            QueryNietUitgevoerd,
            IDOngeldig,
            InvoerOngeldig,
            InvoerOntbreekt,
            OnverwachtFeilen
        }

        public enum ActualisatieMechanisme { Forced, Timed, Triggered };

        /// <summary>
        /// The event is static, so handlers hear about changes made through any instance in the
        /// process, tagged with that instance's library level.
        /// </summary>
        internal delegate void BibliotheekVeranderdDelegate(DhConfiguratie.NivoType Niveau);
        internal static event BibliotheekVeranderdDelegate BibliotheekVeranderd;

        protected string mDatabaseMap = null; // impliceert: is er verbinding met database
        protected uint mDatabaseCacheMutatienummer;
        /// <summary>
        /// These cache fields are filled by the subclass's ActualiseerCache. Dispose clears the
        /// list and the dictionary.
        /// </summary>
        protected List<DhKleurverwijzing> mDatabaseCacheLijst;
        protected Dictionary<Guid, DhKleurverwijzing> mDatabaseCacheDict;

        private FileStream mVergrendelingFileStream = null; // impliceert: is er vergrendeling door eigen proces
        protected DhKleurenConfig mConfig;
        protected DhKleurenLog mLog = null; // impliceert: is er sprake van logging
        /// <summary>
        /// The level stays Onbepaald until a subclass sets it. While it does,
        /// OnBibliotheekVeranderd raises no event.
        /// </summary>
        protected DhConfiguratie.NivoType mBiebNiveau = DhConfiguratie.NivoType.Onbepaald;
        /// <summary>
        /// This object guards config loading, cache refreshes, lock probes and Dispose. Timer and
        /// watcher callbacks run on other threads and go through the same lock.
        /// </summary>
        protected readonly object mThreadLockingObject = new object();
        private Timer mKlok = null;
        private FileSystemWatcher mSeinWaker = null;
        /// <summary>
        /// This random per-instance token is written with every log entry, so lines from different
        /// instances in one log can be told apart.
        /// </summary>
        private readonly string mHandle = Path.GetRandomFileName();
        private bool mIsGeinitieerd = false;

        protected DhKleurenDb() { }
        /// <summary>
        /// The finalizer goes through the same Dispose. That path does nothing unless a database
        /// folder is still set.
        /// </summary>
        ~DhKleurenDb()
        {
            Dispose();
        }

        /// <summary>
        /// A second call after a successful Init returns at once. If the config or database step
        /// throws, the instance is disposed and the exception passed on, and the initialised flag
        /// stays false. Only after both steps succeed does the change event fire, so subscribers
        /// can react to a library that has just become available.
        /// </summary>
        public void Init(string Map, DhConfiguratie.NivoType Niveau)
        {
            if (mIsGeinitieerd)
            {
                return;
            }

            try
            {
                InitConfig(Map);
                InitDatabase(Map, Niveau);
            }
            catch
            {
                Dispose();
                throw;
            }

            mIsGeinitieerd = true;

            OnBibliotheekVeranderd(mBiebNiveau);
        }

        private void InitConfig(string Map)
        {
            if (mIsGeinitieerd)
            {
                return;
            }

            lock (mThreadLockingObject)
            {
                // Logging is only created when the loaded config enables it. Otherwise mLog stays
                // null and every Log call becomes a no-op.
                mConfig = DhKleurenConfig.Load(Map);
                if (mConfig.LoggingEnabled) // impliceert: configuratiebestand beschikbaar of kon worden opgezet
                {
                    mLog = new DhKleurenLog(Map, mConfig.BackupsEnabled, mConfig.BackupsPeriode, mConfig.BackupsMax);
                    string appNaam;
                    string appVersie;
                    Assembly assemblyEntry = Assembly.GetEntryAssembly();
                    if (assemblyEntry != null)
                    {
                        appNaam = assemblyEntry.GetName().Name;
                        appVersie = assemblyEntry.GetName().Version.ToString();
                    }
                    else // wordt in de praktijk alleen bereikt voor niet-.NET-programma's
                    {
                        appNaam = Application.ProductName;
                        appVersie = Application.ProductVersion;
                    }
                    string dllVersie = Assembly.GetExecutingAssembly().GetName().Version.ToString();
                    Log(DhKleurenLog.TraceLevel.Geen, true, "=====TOETREDING VAN DEELNEMER AAN LOGBOEK===== appnaam: " + appNaam + ", appversie: " + appVersie + ", dllversie: " + dllVersie);
                }

                // Any existing timer or watcher is stopped first, so re-running the config step
                // never leaves two refresh mechanisms active.
                StopKlok();
                StopSeinWaker();
                switch (mConfig.ActualisatieMechanisme)
                {
                    case ActualisatieMechanisme.Timed:
                        StartKlok(mConfig.KlokPeriode);
                        break;
                    case ActualisatieMechanisme.Triggered:
                        StartSeinWaker(Map);
                        break;
                    case ActualisatieMechanisme.Forced:
                        break;
                    default:
                        // An enum value outside the three known mechanisms is rejected here, so
                        // Init fails and disposes the instance.
                        throw new Exception(Properties.Resources.excEnumerationInvalid);
                }
            }
        }

        /// <summary>
        /// All the work sits behind mDatabaseMap != null, so repeated calls, and the finalizer
        /// after an explicit Dispose, do nothing. SuppressFinalize is called only on that first
        /// effective pass.
        /// </summary>
        public virtual void Dispose()
        {
            lock (mThreadLockingObject)
            {
                if (mDatabaseMap != null)
                {
                    // keur logging af
                    if (mLog != null) // impliceert: is er sprake van logging
                    {
                        // The leave message is written with Flush set, so it reaches the log
                        // before the log reference is dropped.
                        Log(DhKleurenLog.TraceLevel.Geen, true, "=====TERUGTREDING VAN DEELNEMER UIT LOGBOEK=====", null, true);
                        mLog = null;
                    }

                    mDatabaseMap = null; // Opm. wordt tevens gebruikt als scheidsrechter

                    mDatabaseCacheLijst = null;
                    mDatabaseCacheDict = null;

                    StopKlok();
                    StopSeinWaker();

                    GC.SuppressFinalize(this);
                }
            }
        }

        public string DatabaseMap
        {
            get { return mDatabaseMap; }
        }

        public virtual bool IsDisposed
        {
            // Disposed and "no database folder set" are the same state here. This is also true
            // before InitDatabase has set the folder.
            get { return mDatabaseMap == null; }
        }

        protected abstract string DatabaseNaam { get; }

        protected abstract void InitDatabase(string Map, DhConfiguratie.NivoType Niveau);

        public abstract bool NieuweDatabase(string Doelmap, bool Overschrijven);

        internal abstract bool NieuweDatabase(List<DhKleurverwijzing> Lijst, string Doelmap, bool Overschrijven);

        /// <summary>
        /// Copies the database file of Bronmap into Doelmap while holding the lock file of the
        /// source folder. Other participants therefore cannot hold that lock during the copy. It
        /// throws if the source folder or file is missing or the two folders resolve to the same
        /// path, ignoring case. It returns false when the target exists and Overschrijven is false,
        /// or when the source lock cannot be obtained within the retry limits.
        /// </summary>
        public virtual bool KopieerDatabase(string Bronmap, string Doelmap, bool Overschrijven)
        {
            if (!Directory.Exists(Bronmap))
            {
                throw new Exception(Properties.Resources.excSourcePathAbsent + " : '" + Bronmap + "'");
            }
            Bronmap = Path.GetFullPath(Bronmap);
            string Brondatabase = Path.Combine(Bronmap, DatabaseNaam);
            if (!File.Exists(Brondatabase))
            {
                throw new Exception(Properties.Resources.excSourceDatabaseAbsent + " : '" + Brondatabase + "'");
            }
            Doelmap = Path.GetFullPath(Doelmap);
            string Doeldatabase = Path.Combine(Doelmap, DatabaseNaam);
            // The comparison uses full paths, so "C:\db" and "c:\DB\..\db" count as equal and are
            // refused.
            if (string.Equals(Bronmap, Doelmap, StringComparison.OrdinalIgnoreCase))
            {
                throw new Exception(Properties.Resources.excEqualPaths + " : '" + Bronmap + "'");
            }
            if ((!File.Exists(Doeldatabase)) || Overschrijven)
            {
                if (!Directory.Exists(Doelmap))
                {
                    Directory.CreateDirectory(Doelmap);
                }
                return VergrendelDatabase(
                    cVergrendelingRetryInterval,
                    cVergrendelingRetryMax,
                    cVergrendelingTimeout,
                    Bronmap,
                    () => { File.Copy(Brondatabase, Doeldatabase, Overschrijven); });
            }
            return false;
        }

        protected bool OpenDatabaseToegang()
        {
            return OpenDatabaseToegang(
                cVergrendelingRetryInterval,
                cVergrendelingRetryMax,
                cVergrendelingTimeout);
        }

        /// <summary>
        /// If the lock is obtained, or this instance already holds it, the subclass connection is
        /// opened. When the retry limits run out, false is returned and nothing is opened, and
        /// callers such as ActualiseerCache then skip their work.
        /// </summary>
        protected bool OpenDatabaseToegang(int RetryInterval, int RetryMax, int Timeout)
        {
            // lokaal procesgebruik
            Log(DhKleurenLog.TraceLevel.Toegang, true, "Verschaffing van toegang AANVANG");

            if (VergrendelDatabase(RetryInterval, RetryMax, Timeout))
            {
                OpenDatabaseVerbinding();
                Log(DhKleurenLog.TraceLevel.Toegang, true, "Toegang GEOPEND");
                return true;
            }
            else
            {
                Log(DhKleurenLog.TraceLevel.Toegang, false, "Toegang GEBLOKKEERD");
                return false;
            }
        }

        protected abstract void OpenDatabaseVerbinding();

        protected void SluitDatabaseToegang()
        {
            // lokaal procesgebruik
            SluitDatabaseVerbinding(); // waarschuw elk actief (algemeen) DataReader-object vooraf
            // The connection is closed before the lock file is released, so another process that
            // gets the lock never meets a connection this instance still has open.
            OntgrendelDatabase();
            Log(DhKleurenLog.TraceLevel.Toegang, true, "Toegang GESLOTEN"); // altijd uitvoeren achter de laatste database-mutatie
        }

        protected abstract void SluitDatabaseVerbinding(); // Let OP VergrendelDatabase/OntgrendelDatabase gebruiken de database => gepaste interval

        /// <summary>
        /// This emergency path always closes the lock stream if one is open, without the checks and
        /// return value of the normal release.
        /// </summary>
        protected void SluitDatabaseToegangNoodstop()
        {
            SluitDatabaseVerbindingNoodstop();
            OntgrendelDatabaseNoodstop();
            Log(DhKleurenLog.TraceLevel.Toegang, true, "Toegang GESLOTEN; noodstop");
        }

        protected abstract void SluitDatabaseVerbindingNoodstop();

        protected abstract bool IsDatabaseVerbonden();

        protected bool IsDatabaseLokaalGeopend()
        {
            lock (mThreadLockingObject)
            {
                return IsDatabaseLokaalVergrendeld();
            }
        }

        protected bool IsDatabaseEldersGeopend()
        {
            lock (mThreadLockingObject)
            {
                return IsDatabaseEldersVergrendeld();
            }
        }

        protected bool IsDatabaseGeopend()
        {
            lock (mThreadLockingObject)
            {
                return IsDatabaseVergrendeld();
            }
        }

        /// <summary>
        /// Taking the lock a second time within one instance succeeds at once, because the lock is
        /// already held. It needs mDatabaseMap to be set, since the lock file lives in the database
        /// folder.
        /// </summary>
        private bool VergrendelDatabase(int RetryInterval, int RetryMax, int Timeout)
        {
            Log(DhKleurenLog.TraceLevel.Vergrendeling, true, "Verkrijging van vergrendeling AANVANG");

            if (IsDatabaseLokaalVergrendeld())
            {
                Log(DhKleurenLog.TraceLevel.Vergrendeling, true, "Vergrendeling VERKREGEN; lokale vergrendeling al aanwezig");
                return true;
            }

            string VergrendelingPad = Path.Combine(mDatabaseMap, cVergrendelingBestandsnaam);
            return VergrendelDatabaseKern(RetryInterval, RetryMax, Timeout, VergrendelingPad, ref mVergrendelingFileStream);
        }

        /// <summary>
        /// The lock stream here is local, so it does not count as the instance's own lock. It is
        /// closed in finally whether Taak succeeds or throws, and a Taak exception still propagates
        /// after the lock is released.
        /// </summary>
        private bool VergrendelDatabase(int RetryInterval, int RetryMax, int Timeout, string DatabaseMap, Action Taak)
        {
            // niet-lokaal gebruik

            if (Taak == null)
            {
                throw new Exception(Properties.Resources.excArgumentNull);
            }

            string VergrendelingPad = Path.Combine(DatabaseMap, cVergrendelingBestandsnaam);
            FileStream VergrendelingFS = null;
            if (VergrendelDatabaseKern(RetryInterval, RetryMax, Timeout, VergrendelingPad, ref VergrendelingFS))
            {
                try
                {
                    Taak();
                }
                catch
                {
                    throw;
                }
                finally
                {
                    VergrendelingFS.Close();
                    VergrendelingFS = null;
                }
                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// Each attempt creates or truncates the lock file with write access and FileShare.Read.
        /// Any other opener that wants to write, in this or another process, gets an IOException
        /// until the stream is closed. An IOException counts as "held elsewhere" and is retried.
        /// Any other exception is logged and rethrown wrapped. Called with (0, 0, 0), it makes
        /// exactly one attempt and never sleeps.
        /// </summary>
        private bool VergrendelDatabaseKern(int RetryInterval, int RetryMax, int Timeout, string VergrendelingPad, ref FileStream VergrendelingFS)
        {
            DateTime PolssluitTime1 = DateTime.UtcNow;
            DateTime PolssluitTime2 = PolssluitTime1;
            for (int Poging = 0; Poging <= RetryMax; Poging ++)
            {
                try
                {
                    VergrendelingFS = new FileStream(VergrendelingPad, FileMode.Create, FileAccess.Write, FileShare.Read);
                    Log(DhKleurenLog.TraceLevel.Vergrendeling, true, "Vergrendeling VERKREGEN");
                    return true;
                }
                catch (IOException)
                {
                    Log(DhKleurenLog.TraceLevel.Vergrendeling, true, "Verzoek tot vergrendeling AFGEWEZEN; poging " + (Poging + 1));
                }
                catch (Exception x)
                {
                    Log(DhKleurenLog.TraceLevel.Fout, false, "Verzoek tot vergrendeling AFGEBROKEN; poging " + (Poging + 1), x.ToString());
                    throw new Exception(Properties.Resources.excIOError + " : '" + VergrendelingPad + "'", x);
                }

                // The attempt limit is checked before the timeout and before sleeping, so no
                // useless wait follows the last attempt.
                if (Poging == RetryMax)
                {
                    Log(DhKleurenLog.TraceLevel.Vergrendeling, false, "Verzoek tot vergrendeling OPGEGEVEN; poging " + (Poging + 1) + "; max pogingen bereikt");
                    break;
                }

                DateTime PolssluitTimeEerstVolgende = DateTime.UtcNow;
                if ((PolssluitTimeEerstVolgende - PolssluitTime1).TotalMilliseconds >= Timeout)
                {
                    Log(DhKleurenLog.TraceLevel.Vergrendeling, false, "Verzoek tot vergrendeling OPGEGEVEN; poging " + (Poging + 1) + "; timed-out " + Timeout + " ms");
                    break;
                }

                // The sleep is shortened by the time since the previous wake-up, which keeps
                // attempts about RetryInterval apart. For example, if an attempt and its logging
                // took 200 ms, the wait is 1000 - 200 = 800 ms. If it took longer than the
                // interval, there is no sleep.
                TimeSpan LaatWachtReusIn = TimeSpan.FromMilliseconds(RetryInterval);
                LaatWachtReusIn = LaatWachtReusIn.Subtract(PolssluitTimeEerstVolgende - PolssluitTime2);
                if (LaatWachtReusIn.TotalMilliseconds > 0)
                {
                    Thread.Sleep(LaatWachtReusIn);
                }
                PolssluitTime2 = DateTime.UtcNow;
            }
            Log(DhKleurenLog.TraceLevel.Vergrendeling, false, "Vergrendeling NIET VERKREGEN"); //  lokale/elders vergrendeling nog steeds aanwezig
            return false;
        }

        private bool OntgrendelDatabase()
        {
            Log(DhKleurenLog.TraceLevel.Vergrendeling, true, "Vrijgeven van vergrendeling AANVANG");
            // Without a stream of its own there is nothing to release. The lock file may still be
            // held by another participant.
            if (!IsDatabaseLokaalVergrendeld())
            {
                Log(DhKleurenLog.TraceLevel.Vergrendeling, false, "Vergrendeling BEHOUDEN; vergrendeling van elders aanwezig");
                return false;
            }
            mVergrendelingFileStream.Close();
            mVergrendelingFileStream = null;
            Log(DhKleurenLog.TraceLevel.Vergrendeling, true, "Vergrendeling VRIJGEGEVEN");
            return true;
        }

        private void OntgrendelDatabaseNoodstop()
        {
            Log(DhKleurenLog.TraceLevel.Vergrendeling, true, "Vrijgeven van vergrendeling AANVANG; noodstop");
            if (mVergrendelingFileStream != null)
            {
                mVergrendelingFileStream.Close();
                mVergrendelingFileStream = null;
                Log(DhKleurenLog.TraceLevel.Vergrendeling, false, "Vergrendeling VRIJGEGEVEN; noodstop");
            }
        }

        private bool IsDatabaseLokaalVergrendeld()
        {
            // null: bestaat niet
            // nietnull: bestaat
            return (mVergrendelingFileStream != null);
        }

        /// <summary>
        /// Returns true only when this instance does not hold the lock and a single immediate
        /// attempt fails. A successful probe takes the lock and releases it at once.
        /// </summary>
        private bool IsDatabaseEldersVergrendeld()
        {
            Log(DhKleurenLog.TraceLevel.Vergrendeling, true, "Polsen van vergrendeling van elders AANVANG");
            if (IsDatabaseLokaalVergrendeld())
            {
                Log(DhKleurenLog.TraceLevel.Vergrendeling, true, "Polsen van vergrendeling van elders; vergrendeling lokaal AANWEZIG");
                return false;
            }
            if (VergrendelDatabase(0, 0, 0))
            {
                OntgrendelDatabase();
                Log(DhKleurenLog.TraceLevel.Vergrendeling, true, "Polsen van vergrendeling van elders; vergrendeling AFWEZIG");
                return false;
            }
            else
            {
                Log(DhKleurenLog.TraceLevel.Vergrendeling, true, "Polsen van vergrendeling van elders; vergrendeling van elders AANWEZIG");
                return true;
            }
        }

        /// <summary>
        /// Unlike the probe above, this one counts this instance's own lock as locked. It is true
        /// when the lock is held either locally or by anyone else.
        /// </summary>
        private bool IsDatabaseVergrendeld()
        {
            Log(DhKleurenLog.TraceLevel.Vergrendeling, true, "Polsen van vergrendeling AANVANG");
            if (IsDatabaseLokaalVergrendeld())
            {
                Log(DhKleurenLog.TraceLevel.Vergrendeling, true, "Polsen van vergrendeling; vergrendeling lokaal AANWEZIG");
                return true;
            }
            if (VergrendelDatabase(0, 0, 0))
            {
                OntgrendelDatabase();
                Log(DhKleurenLog.TraceLevel.Vergrendeling, true, "Polsen van vergrendeling; vergrendeling AFWEZIG");
                return false;
            }
            else // impliceert: lokale vergrendeling aanwezig of vergrendeling van elders aanwezig
            {
                Log(DhKleurenLog.TraceLevel.Vergrendeling, true, "Polsen van vergrendeling; vergrendeling van elders AANWEZIG");
                return true;
            }
        }

        public void Refresh()
        {
            ActualiseerCache(ActualisatieMechanisme.Forced);
        }

        /// <summary>
        /// The refresh runs under the instance lock and only if the cross-process lock is obtained.
        /// Otherwise the cache silently stays as it was. A forced refresh in timed mode restarts
        /// the timer, so the next timed refresh comes a full period after this one.
        /// </summary>
        private void ActualiseerCache(ActualisatieMechanisme Mechanisme)
        {
            Log(DhKleurenLog.TraceLevel.Actualisatie, true, "Actualisatie AANGEVRAAGD; mechanisme " + Mechanisme.ToString());

            lock (mThreadLockingObject)
            {
                if (OpenDatabaseToegang())
                {
                    ActualiseerCache();
                    SluitDatabaseToegang();
                }
            }
            if ((mConfig.ActualisatieMechanisme == ActualisatieMechanisme.Timed)
                && (Mechanisme == ActualisatieMechanisme.Forced)
                && (mKlok != null))
            {
                mKlok.Stop();
                mKlok.Start();
            }
        }

        protected abstract void ActualiseerCache();

        private void StartKlok(double KlokPeriode)
        {
            if (mKlok != null)
            {
                StopKlok();
            }
            // KlokPeriode is in minutes. For example, 5 gives 5 * 60 * 1000 = 300000 ms.
            mKlok = new Timer(KlokPeriode * 60 * 1000.0); // interval in ms, interval tussen ticks
            // With AutoReset off, the handler restarts the timer only after its refresh finishes.
            // Refreshes therefore never overlap, and the period counts from the end of each one.
            mKlok.AutoReset = false;
            mKlok.Elapsed += delegate (object sender, ElapsedEventArgs e)
            {
                // StopKlok sets mKlok to null, so a tick that fires after stopping does not
                // refresh or restart.
                if (mKlok != null) // vraag tussentijds vrijgeven aanwezige resource?
                {
                    ActualiseerCache(ActualisatieMechanisme.Timed);
                    mKlok.Start();
                }
            };
            mKlok.Start();
        }

        private void StopKlok()
        {
            if (mKlok != null)
            {
                mKlok.Stop();
                mKlok.Dispose();
                mKlok = null;
            }
        }

        private void StartSeinWaker(string Map)
        {
            if (mSeinWaker != null)
            {
                StopSeinWaker();
            }
            mSeinWaker = new FileSystemWatcher();
            mSeinWaker.Path = Path.GetFullPath(Map); // InitConfig runs before InitDatabase has set mDatabaseMap
            mSeinWaker.Filter = cSeinBestandsfilter;
            // Only file-name changes are watched. A signal file that is created and deleted right
            // away still raises Created in every watching instance.
            mSeinWaker.NotifyFilter = NotifyFilters.FileName;
            mSeinWaker.Created += delegate (object sender, FileSystemEventArgs ea)
            {
                // This instance's own signal is ignored because it already holds the changed data.
                if (!string.Equals(ea.Name, cSeinBestandsnaam, StringComparison.OrdinalIgnoreCase))
                {
                    ActualiseerCache(ActualisatieMechanisme.Triggered);
                }
            };
            mSeinWaker.EnableRaisingEvents = true;
        }

        private void StopSeinWaker()
        {
            if (mSeinWaker != null)
            {
                mSeinWaker.EnableRaisingEvents = false;
                mSeinWaker.Dispose();
                mSeinWaker = null;
            }
        }

        /// <summary>
        /// Nothing is sent unless this instance's watcher is running, that is, in triggered mode.
        /// The file is created with DeleteOnClose and closed at once, so only the creation event is
        /// left behind. A failure is logged and thrown wrapped with the path.
        /// </summary>
        private void VerstuurSein()
        {
            if (mSeinWaker == null)
            {
                // inactive
            }
            else
            {
                string SeinPad = Path.Combine(mDatabaseMap, cSeinBestandsnaam);
                try
                {
                    File.Create(SeinPad, 1, FileOptions.DeleteOnClose).Close();
                }
                catch (Exception x)
                {
                    Exception xFormatted = new Exception(Properties.Resources.excIOError + " : '" + SeinPad + "'", x);
                    Log(DhKleurenLog.TraceLevel.Fout, false, "Versturen van sein gefaald", xFormatted.ToString());
                    throw xFormatted;
                }
            }
        }

        public abstract DhKleur Find(Guid ID);

        public abstract DhKleurenDb.MutatieResultaat Add(Guid ID, DhKleur Kleur);

        public abstract DhKleurenDb.MutatieResultaat Remove(Guid ID);

        public abstract DhKleurenDb.MutatieResultaat Modify(Guid ID, DhKleur NieuweKleur);

        public virtual bool Exists(Guid ID)
        {
            // The empty Guid is treated as never present, without calling Find.
            if (ID == Guid.Empty)
            {
                return false;
            }
            DhKleur Kleur = Find(ID);
            return (Kleur != null);
        }

        public abstract List<DhKleurverwijzing> Find(string Naam, string Alias, string Gamma);

        public virtual bool Exists(string Naam, string Gamma)
        {
            // An empty alias is passed, and any non-empty result list counts as a match.
            List<DhKleurverwijzing> DhKleurverwijzingLijst = Find(Naam, string.Empty, Gamma);
            return (DhKleurverwijzingLijst.Count > 0);
        }

        public abstract List<string> Compile(DhKleurenManager.BenamingVeld Veld);

        /// <summary>
        /// Subclasses call this after a change. Local subscribers are told first, then the other
        /// instances are signalled when the mechanism is Triggered.
        /// </summary>
        protected virtual void OnMutatie()
        {
            OnBibliotheekVeranderd(mBiebNiveau);
            if (mConfig.ActualisatieMechanisme == ActualisatieMechanisme.Triggered)
            {
                VerstuurSein();
            }
        }

        protected static void OnBibliotheekVeranderd(DhConfiguratie.NivoType Niveau)
        {
            if (Niveau == DhConfiguratie.NivoType.Onbepaald)
            {
                return;
            }
            BibliotheekVeranderd?.Invoke(Niveau);
        }

        /// <summary>
        /// The instance handle and managed thread id go with every entry. When logging is off,
        /// calls cost only the null check.
        /// </summary>
        protected void Log(DhKleurenLog.TraceLevel TraceLevel, bool WerkingCorrect, string Beschrijving, string Details = null, bool Flush = false)
        {
            if (mLog != null)
            {
                mLog.Log(TraceLevel, WerkingCorrect, mHandle, Thread.CurrentThread.ManagedThreadId, Beschrijving, Details, Flush);
            }
        }

        protected void LogMutatie(bool WerkingCorrect, string Beschrijving, Guid VerwijzingID, DhKleur KleurVoor, DhKleur KleurNa)
        {
            if (mLog != null)
            {
                // The details include the cache mutation number as it stands when the entry is
                // logged, with before and after colours, or "N/A" when a side is null.
                string StrDetails = "mutatienummer is nu " + mDatabaseCacheMutatienummer + "; ID: " + VerwijzingID.ToString("D")
                    + " PRE: " + ((KleurVoor != null) ? KleurVoor.ToString("nagk", null) : "N/A")
                    + " POST: " + ((KleurNa != null) ? KleurNa.ToString("nagk", null) : "N/A");
                Log(DhKleurenLog.TraceLevel.Mutatie, WerkingCorrect, Beschrijving, StrDetails);
            }
        }

        protected abstract uint GeefMutatienummer();

        protected abstract uint IncrementMutatienummer();
    }
}
