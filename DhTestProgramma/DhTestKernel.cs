/*
 * Runs a set of test routines found by reflection, one after another, and records the outcome in
 * three places: a shared run log under LogRootFolder, a log per test written by the test itself,
 * and a tab-separated summary table one folder up that gains one row per run. The constructor and
 * Reset build the sorted test list and the folder defaults, and ParseOpties and GenereerLogFolder
 * then adjust the selection and folders. RunTests checks the folders, numbers the tests, runs each
 * selected one through startTestVoor while raising TestCallBackEvent, and finally rewrites the
 * summary. RunTestsAsync runs the same RunTests on a BackgroundWorker whose events callers attach
 * through AddProgressChanged and AddRunWorkerCompleted.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;

namespace DhTestProgramma
{
    public class DhTestKernel
    {
        /// <summary>
        /// States passed to TestCallBackEvent: every test gets StaatInDeWacht at the start of
        /// RunTests, and each selected test then gets GaatStarten, followed by IsKlaar when
        /// StartTest returned true or Afgebroken when it returned false or threw.
        /// </summary>
        public enum TestStatus { StaatInDeWacht, GaatStarten,IsKlaar, Afgebroken};
        public delegate void TestCallBack(DhTestRoutineInterface welkeTest, TestStatus stat);

        [Category("Extra")]
        [Description("Wordt aangeroepen als de test overgaat in een andere status.")]
        public event TestCallBack TestCallBackEvent;

        private StreamWriter mLogFile;
        private bool mTestsGestuurdVanuitConfig;
        /// <summary>
        /// Set by WerkLogBestandOverzichtBij while it reads and rewrites the summary file, and
        /// cleared when it finishes or throws; nothing in this class waits on it.
        /// </summary>
        private bool mLogBestandLock;
        /// <summary>
        /// Cache for AantalTeRunnenTests; zero means not counted yet, and Reset sets it back to
        /// zero.
        /// </summary>
        private int mTotaalTeRunnenTests;

        public DhTestRoutineInterface HuidigeTest { get; set; }
        private List<DhTestRoutineInterface> mTestRoutines = new List<DhTestRoutineInterface>();
        /// <summary>
        /// Runs bwAsync_DoWork, and through it RunTests, on a pool thread; the constructor turns on
        /// progress reporting and cancellation.
        /// </summary>
        BackgroundWorker m_AsyncWorker = new BackgroundWorker();

        /// <summary>
        /// True once ParseOpties has selected at least one test by name from its arguments.
        /// </summary>
        public bool TestsGestuurdVanuitConfig
        {
          get { return mTestsGestuurdVanuitConfig; }
        }

        public bool LogBestandLocked
        {
            get { return mLogBestandLock; }
            set { mLogBestandLock = value; }
        }

        public int AantalTeRunnenTests
        {
          get
          {
            // Counts the selected tests on the first read and keeps that number, so later changes
            // to RunDezeTest are not seen until Reset; with no test selected the count stays zero
            // and is redone on every read.
            if (mTotaalTeRunnenTests == 0)
            {
              foreach (DhTestRoutineInterface test in Tests)
              {
                if (test.RunDezeTest)
                  mTotaalTeRunnenTests++;
              }
            }

            return mTotaalTeRunnenTests;
          }
        }

        public StreamWriter LogFile
        {
            get
            {
                // Opens the run log on first use, so every write path below can rely on a writer
                // being there.
                if (mLogFile == null)
                {
                    OpenLogFile();
                }
       
                return mLogFile;
            }
        }

        public string LogFileNaam
        {
            get { return Path.Combine(LogRootFolder,"DhTestLogging.txt"); }
        }
   
        /// <summary>
        /// Creates LogRootFolder if needed and appends to DhTestLogging.txt in it with AutoFlush,
        /// so lines reach the disk even if the run stops midway. RunTests calls this at its start,
        /// which also writes a separator block naming the log folder.
        /// </summary>
        private void OpenLogFile()
        {
            if (!Directory.Exists(LogRootFolder))
            {
                Directory.CreateDirectory(LogRootFolder);
            }
            mLogFile = new StreamWriter(LogFileNaam, true);
            mLogFile.AutoFlush = true;

            if (LogFile != null)
            {
                SchrijfNaarLog(ScheidingsRegel);
                SchrijfNaarLog("DhTest gestart voor {0}",LogRootFolder);
                SchrijfNaarLog(ScheidingsRegel);
            }
        }

	    private string ScheidingsRegel
	    {
		    get { return "-----------------------------------------------------------------------------"; }
	    }

        private void SluitLogFile()
        {
            if (LogFile != null)
            {
                LogFile.Close();
                mLogFile = null;
            }           
        }

        private void SchrijfNaarLog(string text)
        {
            if (LogFile != null)
                LogFile.WriteLine(text);
        }

        /// <summary>
        /// A null wordList writes nothing. Calls with only one string go to the private overload
        /// above instead.
        /// </summary>
        public void SchrijfNaarLog(string formatString, params string[] wordList)
        {
            if (LogFile == null) return;
            if (wordList == null) return;
            LogFile.WriteLine(string.Format(formatString, wordList));
        }

        private void SchrijfGeheugenGebruik()
        {
            // Working set and managed heap size in bytes are divided by 1024^3 and rounded to two
            // decimals, so 1610612736 bytes is logged as 1.5 GB. GetTotalMemoryExact forces a full
            // collection first, so every start and end entry also costs a garbage collection.
            long mem1 = Environment.WorkingSet;
            long mem2 = DhTestRoutineInterface.GetTotalMemoryExact();
            double memory1 = Math.Round(mem1 / (1024.0 * 1024.0 * 1024.0), 2);
            double memory2 = Math.Round(mem2 / (1024.0 * 1024.0 * 1024.0), 2);
            SchrijfNaarLog("*** Geheugen CurrentProcess.WorkingSet64: {0} GB, GC.GetTotalMemory: {1} GB ***", memory1.ToString(), memory2.ToString());
        }

        private void LogTestGestart(DhTestRoutineInterface t)
        {
            SchrijfNaarLog(ScheidingsRegel);
            SchrijfNaarLog("*** Start test: {0}  tijd: {1} _ {2} ***", t.TestNaam,DateTime.Now.ToShortDateString(), DateTime.Now.ToShortTimeString());
            SchrijfGeheugenGebruik();
        }
        private void LogTestAfgerond(DhTestRoutineInterface t)
        {
            SchrijfNaarLog("*** Test afgerond: {0} tijd: {1} _ {2} ***", t.TestNaam, DateTime.Now.ToShortDateString(), DateTime.Now.ToShortTimeString());
            SchrijfGeheugenGebruik();
        }
        private void LogTestNietAfgerond(DhTestRoutineInterface t)
        {
            SchrijfNaarLog("*** Test afgebroken / niet afgesloten: {0} tijd: {1} _ {2} ***", t.TestNaam, DateTime.Now.ToShortDateString(), DateTime.Now.ToShortTimeString());
            SchrijfGeheugenGebruik();
        }

        /// <summary>
        /// Reports TestGeslaagd, the test's own pass flag, which is separate from whether StartTest
        /// returned true.
        /// </summary>
        private void LogTestResultaat(DhTestRoutineInterface t)
        {
            SchrijfNaarLog("*** Test {0}: {1} ***", t.TestNaam, (t.TestGeslaagd ? "Geslaagd" : "Niet geslaagd"));
        }


        /// <summary>
        /// Merges this run into the summary table AlleTestenLog.txt in the parent folder of
        /// LogRootFolder, so a LogRootFolder of C:\Logs\DhTest_run gives C:\Logs\AlleTestenLog.txt.
        /// Existing rows and columns are read back through DhTestResultatenLog, every current test
        /// is added as a column, one row keyed by DatumEnTijd is filled, and the whole file is
        /// written again.
        /// </summary>
        private void WerkLogBestandOverzichtBij()
        {
            string logOverzichtBestandsnaam = LogRootFolder;
            // Cuts the path at its last backslash, so LogRootFolder has to contain one.
            logOverzichtBestandsnaam = logOverzichtBestandsnaam.Substring(0,logOverzichtBestandsnaam.LastIndexOf('\\'));
            logOverzichtBestandsnaam = Path.Combine(logOverzichtBestandsnaam,"AlleTestenLog.txt");

            try
            {
              LogBestandLocked = true;

              DhTestResultatenLog log = new DhTestResultatenLog();
              if (File.Exists(logOverzichtBestandsnaam))
              {
                StreamReader mLogOverzichtFile = null;
                // Opening is retried until it succeeds, so a summary file held open elsewhere
                // delays this method instead of skipping the merge.
                while (mLogOverzichtFile == null)
                {
                  try
                  {
                   mLogOverzichtFile = new StreamReader(logOverzichtBestandsnaam, true);
                  }
                  catch (Exception)
                  {
  
                  }
                }
                log.Lees(mLogOverzichtFile);
                mLogOverzichtFile.Close();
                mLogOverzichtFile = null;
              }
              // Every test, selected or not, gets a column; names already read from the file keep
              // their place and new ones go to the end.
              foreach (DhTestRoutineInterface test in Tests)
              {
                  log.VoegHeaderToe(test.TestNaam);
              }
              string s = DatumEnTijd;
              log.VoegDatumToe(s);

              // Cell values: TestResultaat.TestNietgedaan for an unselected test,
              // TestResultaat.TestGecrashed when startTestVoor caught an exception, the test's
              // AantalLogRegels when it failed, and 0 when it passed. A failed test that logged 3
              // lines thus shows 3.
              foreach (DhTestRoutineInterface test in Tests)
              {
                  string InLogBestand = "";
                  if (!test.RunDezeTest)
                  {
                      InLogBestand = TestResultaat.TestNietgedaan;
                  }
                  else
                  {
                      if (test.Gecrashed)
                      {
                          InLogBestand = TestResultaat.TestGecrashed;
                      }
                      else
                      {
                          if (!test.TestGeslaagd)
                          {
                              InLogBestand = string.Format("{0}", test.AantalLogRegels);
                          }
                          else
                          {
                              InLogBestand = "0";
                          }
                      }
                  } 

                  // TestHeader keeps the first value stored for a date key, so a cell already
                  // present for this key is not overwritten.
                  log.VoegResultaatToeVoor(test.TestNaam, s, InLogBestand);
              }
            
              {
                  StreamWriter mLogOverzichtFile = null;
                  while (mLogOverzichtFile == null)
                  {
                      try
                      {
                          // false truncates the file, so the table written next replaces the old
                          // content entirely.
                          mLogOverzichtFile = new StreamWriter(logOverzichtBestandsnaam, false);

                      }
                      catch (Exception)
                      {

                      }
                  }
                  mLogOverzichtFile.AutoFlush = true;
                  log.Schrijf(mLogOverzichtFile);
                  mLogOverzichtFile.Flush();
                  mLogOverzichtFile.Close();
                  LogBestandLocked = false;
              }
            }
            catch (Exception)
            {
              // Any exception inside the merge is swallowed after clearing the lock flag, so
              // RunTests still returns its own result.
              LogBestandLocked = false;
            }
        }

        /// <summary>
        /// Builds the run's log folder path under beginLocatie and, as a side effect, sets
        /// DatumEnTijd, which RunTests passes to every test for its log file name and uses as the
        /// summary row key. For a time of 14:05 the folder is DhTest_&lt;date&gt;_14_05, because
        /// colons are not allowed in Windows folder names; a non-empty LogSubFolder replaces that
        /// name. The result is only returned, not stored in LogRootFolder.
        /// </summary>
        public string GenereerLogFolder(string beginLocatie)
        {
            if (string.IsNullOrEmpty(beginLocatie))    
                throw new Exception("TestKernel: geen beginLocatie in GenereerLogFolder.");

            string datumTijd = string.Format("{0}_{1}", DateTime.Now.ToShortDateString(), DateTime.Now.ToShortTimeString());
            DatumEnTijd = datumTijd.Replace(':', '_') ;
            string subFolder = string.Format("DhTest_{0}", datumTijd);
            if (!string.IsNullOrEmpty(LogSubFolder))
                subFolder = LogSubFolder;
            subFolder = subFolder.Replace(':', '_');

            return Path.Combine(beginLocatie, subFolder);
        }

        public string DatumEnTijd { get; set; }
        public string LogRootFolder { get; set; }
        public string ProgrammaFolder { get; set; }
        public string DatabaseFolder { get; set; }
        public string ReferentieFolder { get; set; }
        public string LogSubFolder { get; set; }

        /// <summary>
        /// Adds the handler to every test now in Tests; calling this twice delivers each update
        /// twice, and the new test objects made by Reset do not carry the handler.
        /// </summary>
        public void ZetVoortgangUpdater(DhTestRoutineInterface.UpdateVoortgangTekstUI val)
        {
            foreach (DhTestRoutineInterface test in Tests) 		
			{
                test.UpdateVoortgang += val;		 
			}
        }


        /// <summary>
        /// RunTests gaat alle tests doornemen, en de te runnen tests aan de orde stellen. 
        /// Het geheel log wordt ook bijgewerkt, en er wordt een los log voor iedere test uitgeschreven.
        /// </summary>
        /// <returns>Of alles is gelukt.</returns>
        public bool RunTests()
        {
            bool terugWaarde = true;  // geen tests zijn ook goede tests.
            // All four folders and at least one registered test are required; each missing one
            // throws before anything is logged.
            if (string.IsNullOrEmpty(LogRootFolder))
                throw new Exception("TestKernel: geen root-folder ingesteld voor de logging.");

            if (string.IsNullOrEmpty(DatabaseFolder))
                throw new Exception("TestKernel: geen database-folder ingesteld voor de test.");

            if (string.IsNullOrEmpty(ProgrammaFolder))
                throw new Exception("TestKernel: geen programma-folder ingesteld voor de test.");

            if (string.IsNullOrEmpty(ReferentieFolder))
                throw new Exception("TestKernel: geen referentie-folder ingesteld voor de test.");

            if (Tests.Count == 0)
                throw new Exception("TestKernel: geen tests aangemeld.");
 
            OpenLogFile();
            int testNr = 0;
            // Every test, selected or not, gets its position in the sorted list as TestNummer and
            // a StaatInDeWacht callback, so a UI can list them all before any runs.
            foreach (DhTestRoutineInterface te in Tests)
            {
                te.TestNummer = testNr;
                testNr++;
                if (TestCallBackEvent != null)
                    TestCallBackEvent(te, TestStatus.StaatInDeWacht);
            }

            foreach (DhTestRoutineInterface te in Tests)
            {
                // Each selected test gets its own LogFolder and ReferentieFolder, named after
                // TestNaam under the kernel's folders and created if absent, plus the shared
                // program and database folders, before it starts.
                if (!te.RunDezeTest) continue;

                te.LogFolder = Path.Combine(LogRootFolder, te.TestNaam);
                te.DatumEnTijd = DatumEnTijd;
                te.ReferentieFolder = Path.Combine(ReferentieFolder, te.TestNaam);
                if (!Directory.Exists(te.LogFolder))
                {
                    Directory.CreateDirectory(te.LogFolder);
                }
                if (!Directory.Exists(te.ReferentieFolder))
                {
                    Directory.CreateDirectory(te.ReferentieFolder);
                }
                te.ProgrammaFolder = ProgrammaFolder;
                te.DatabaseFolder = DatabaseFolder;

                if (TestCallBackEvent != null)
                    TestCallBackEvent(te,TestStatus.GaatStarten);

                LogTestGestart(te);
                te.StartTijd = DateTime.Now;
                // geslaagd only means StartTest returned true without throwing; whether the test
                // passed is TestGeslaagd, logged separately.
                bool geslaagd = startTestVoor(te);
                te.EindTijd = DateTime.Now;
                if (geslaagd)
                {
                    LogTestAfgerond(te);
                    LogTestResultaat(te);
                    if (TestCallBackEvent != null)
                        TestCallBackEvent(te,TestStatus.IsKlaar);
                }
                else
                {
                    LogTestNietAfgerond(te);
                    // One test that returns false or throws makes the whole run return false.
                    terugWaarde = false;
                    if (TestCallBackEvent != null)
                        TestCallBackEvent(te, TestStatus.Afgebroken);
                    // A test cancelled through CancelAsync ends the loop, so the remaining tests
                    // are not run; the summary is still written below.
                    if (te.CancelPending) break;
                }
                te.SluitLog();
            }

            // The run log is closed before the summary merge, and the summary is updated even when
            // tests failed.
            SluitLogFile();
            WerkLogBestandOverzichtBij();
             
            return terugWaarde;
        }

        /// <summary>
        /// These attributes let the catch blocks below also receive corrupted-state exceptions such
        /// as access violations on .NET Framework, so a crash in native code is recorded as a
        /// crashed test instead of ending the process.
        /// </summary>
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        [System.Security.SecurityCritical]
        private bool startTestVoor(DhTestRoutineInterface testRoutine)
        {
            // HuidigeTest is set only while StartTest runs, which lets CancelAsync reach the
            // running test from another thread.
            HuidigeTest = testRoutine;
            bool ok = false;
            try
            {
                ok = testRoutine.StartTest();
            }
            catch (LorsaLin.DhException ex)
            {
                // LorsaLin.DhException is logged by its message only and leaves FoutBoodschap
                // unchanged; any other exception is logged and stored as "TypeName : message".
                // Both mark the test as crashed, which the summary shows as
                // TestResultaat.TestGecrashed.
                this.SchrijfNaarLog(ex.Message);
                ok = false;
                testRoutine.Gecrashed = true;
            }
            catch (Exception ex)
            {
                string tekst = string.Format("{0} : {1}", ex.GetType().Name, ex.Message);
                this.SchrijfNaarLog(tekst);
                ok = false;
                testRoutine.FoutBoodschap = tekst;
                testRoutine.Gecrashed = true;
            }
            HuidigeTest = null;
            return ok;
        }

        public void AddProgressChanged(ProgressChangedEventHandler ev)
        {
            m_AsyncWorker.ProgressChanged += ev;
        }

        public void AddRunWorkerCompleted(RunWorkerCompletedEventHandler ev)
        {
            m_AsyncWorker.RunWorkerCompleted += ev;
        }

        public bool IsBusy
        {
          get { return m_AsyncWorker.IsBusy; }
        }

        /// <summary>
        /// Sets CancelPending on the running test, which also marks it as failed. The test has to
        /// check CancelPending itself; RunTests stops only after that test returns false or throws.
        /// </summary>
        public void CancelAsync()
        {
          m_AsyncWorker.CancelAsync();
          if (HuidigeTest != null)
            HuidigeTest.CancelPending = true;
        }

        public void RunTestsAsync()
        {
            m_AsyncWorker.RunWorkerAsync();
        }

        /// <summary>
        /// True when every selected test reports OndersteundThreading; unselected tests are
        /// ignored.
        /// </summary>
        public bool RunHeleTestAsync()
        {
            foreach (DhTestRoutineInterface testRoutine in Tests)
            {
                if (testRoutine.RunDezeTest && !testRoutine.OndersteundThreading()) return false;
            }
            return true;
        }

        /// <summary>
        /// Runs the whole of RunTests on the worker thread and discards its return value; an
        /// exception from it reaches RunWorkerCompleted as the Error of the event arguments.
        /// Cancellation is only checked after all tests have finished.
        /// </summary>
        private void bwAsync_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;

            RunTests();

            worker.ReportProgress(1);
   			// Check for a cancellation request.
			if (worker.CancellationPending == true)
			{
				e.Cancel = true;
				return;
			}

            worker.ReportProgress(100);
        }

        /// <summary>
        /// Each argument equal to a test name, ignoring case, selects that test; arguments never
        /// deselect one, so earlier selections remain. The same arguments are then scanned for
        /// folder options.
        /// </summary>
        public void ParseOpties(List<string> args)
        {
            foreach (string opt in args)
            {
                foreach (DhTestRoutineInterface test in Tests)
                {
                    if (test.TestNaam.Equals(opt, StringComparison.OrdinalIgnoreCase))
                    {
                        test.RunDezeTest = true;
                        mTestsGestuurdVanuitConfig = true;
                    }
                }
            }

            foreach (string opt in args)
            {
                // The patterns are not anchored and take everything after '=', so
                // "-logfolder=D:\Logs" sets LogRootFolder to D:\Logs; when an option appears more
                // than once the last one wins.
                Regex re = new Regex(@"-logfolder=(.+)");
                MatchCollection mc = re.Matches(opt);

                if (mc.Count > 0)
                {
                    LogRootFolder = mc[0].Groups[1].Value;
                }

                re = new Regex(@"-progfolder=(.+)");
                mc = re.Matches(opt);

                if (mc.Count > 0)
                {
                    ProgrammaFolder = mc[0].Groups[1].Value;
                }

                re = new Regex(@"-datafolder=(.+)");
                mc = re.Matches(opt);

                if (mc.Count > 0)
                {
                    DatabaseFolder = mc[0].Groups[1].Value;
                }

                re = new Regex(@"-reffolder=(.+)");
                mc = re.Matches(opt);

                if (mc.Count > 0)
                {
                    ReferentieFolder = mc[0].Groups[1].Value;
                }

                re = new Regex(@"-subfolder=(.+)");
                mc = re.Matches(opt);

                if (mc.Count > 0)
                {
                    LogSubFolder = mc[0].Groups[1].Value;
                }
            }

        }

        public List<DhTestRoutineInterface> Tests
        {
            get { return mTestRoutines; }
        }

        /// <summary>
        /// Orders tests by TestNaam with culture-sensitive string.Compare; RunTests numbers and
        /// runs them in this order.
        /// </summary>
        public class DhTestRoutineInterfaceSort : IComparer<DhTestRoutineInterface>
        {
            public int Compare(DhTestRoutineInterface a, DhTestRoutineInterface b)
            {
                return string.Compare(a.TestNaam, b.TestNaam);
            }
        }

        /// <summary>
        /// Creates one instance, through its parameterless constructor, of every concrete subclass
        /// of DhTestRoutineInterface in this assembly except those derived from DhDummyTestRoutine,
        /// sorts them by name and takes the folder defaults from DhTestConfig.
        /// </summary>
        public DhTestKernel()
        {
            m_AsyncWorker.WorkerReportsProgress = true;
            m_AsyncWorker.WorkerSupportsCancellation = true;
            m_AsyncWorker.DoWork += new DoWorkEventHandler(bwAsync_DoWork);

            foreach (Type t in Assembly.GetExecutingAssembly().GetTypes())
            {
                if (t.IsSubclassOf(typeof(DhTestRoutineInterface)) && !t.IsAbstract && !t.IsSubclassOf(typeof(DhDummyTestRoutine)))
                {
                    mTestRoutines.Add((DhTestRoutineInterface)Activator.CreateInstance(t));
                }
            }

            DhTestRoutineInterfaceSort sort = new DhTestRoutineInterfaceSort();
            mTestRoutines.Sort(sort);

            DatabaseFolder = DhTestConfig.DataPad;
            ProgrammaFolder = DhTestConfig.ProgrammaPad;
            LogRootFolder = DhTestConfig.LoggingPad;
            ReferentieFolder = DhTestConfig.ReferentieFolder;
        }

        /// <summary>
        /// Rebuilds the test list with fresh instances as the constructor does, so test selections
        /// and progress handlers are lost; clearing mLogFile makes the next LogFile read open a new
        /// writer.
        /// </summary>
        public void Reset()
        {
            mTotaalTeRunnenTests = 0;
            mLogFile = null;

            for (int i = 0; i < mTestRoutines.Count; i++)
            {
                mTestRoutines[i] = null;
            }

            mTestRoutines.Clear();
            foreach (Type t in Assembly.GetExecutingAssembly().GetTypes())
            {
                if (t.IsSubclassOf(typeof(DhTestRoutineInterface)) && !t.IsAbstract && !t.IsSubclassOf(typeof(DhDummyTestRoutine)))
                {
                    mTestRoutines.Add((DhTestRoutineInterface)Activator.CreateInstance(t));
                }
            }

            DhTestRoutineInterfaceSort sort = new DhTestRoutineInterfaceSort();
            mTestRoutines.Sort(sort);
        }
    }
}
