/*
 * Base class for one test routine run by the kernel: subclasses supply TestNaam and StartTest, and
 * the kernel fills in the folders and DatumEnTijd before starting it. A test writes its own log
 * file, counts the lines written there as its error count, reports progress with an estimated
 * remaining time through UpdateVoortgang, and keeps pass, crash and cancel flags that the kernel
 * reads afterwards. DhTestKozijnProfielen is one such test; it runs
 * TelroRix.DhKozijnValidatie.StartValidatie and takes its error count as the line count.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;

namespace DhTestProgramma
{
    public abstract class DhTestRoutineInterface
    {
        /// <summary>
        /// A test passes unless it calls ZetTestGeslaagd(false) or is cancelled.
        /// </summary>
        private bool mGeslaagd = true;
        private bool mCancelPending = false;
        private StreamWriter mLogFile = null;
        private bool mRunDezeTest = false;
        private bool mCrash = false;

        /// <summary>
        /// Lines written to the log; the kernel puts this count in the summary for a failed test,
        /// and a subclass may set it directly.
        /// </summary>
        internal int mAantalLogRegels = 0;
        /// <summary>
        /// Lines of uitzonderingen.txt, loaded on the first formatted write and then kept for the
        /// life of the object.
        /// </summary>
        private List<string> mUitzonderingen = null;


        public abstract string TestNaam { get;}
        public abstract bool StartTest();
        public abstract string AanspreekPersoon { get; }
		public virtual string HelpTekst()
        {
            return "Toch jammer: Hier had een mooi stuk proza mogen staan";
        }

        public virtual bool OndersteundThreading()
        {
            return true;
        }
        public string LogFolder { get; set; }
        public string ProgrammaFolder { get; set; } 
        public string DatabaseFolder { get; set; }
        public string ReferentieFolder { get; set; }

		public DhObject.DhModel Model { get; set; }

        public bool RunDezeTest
        {
            get { return mRunDezeTest; }
            set { mRunDezeTest = value; }
        }

        /// <summary>
        /// Writes the text as is and counts it, without the line-break removal or the exception
        /// check of the formatted overload.
        /// </summary>
        public void SchrijfNaarLog(string text)
        {
            if (LogFile != null)
            {
                LogFile.WriteLine(text);
                mAantalLogRegels++;
            }
        }

        /// <summary>
        /// Line breaks are stripped so each message is one line in the file, and a line equal to an
        /// entry of uitzonderingen.txt, ignoring case, is neither written nor counted. A null
        /// wordList writes nothing.
        /// </summary>
        public void SchrijfNaarLog(string formatString, params string[] wordList)
        {
            if (LogFile == null)
            {
                return;
            }

            if (wordList == null)
            {
                return;
            }   

            string schrijfText = string.Format(formatString, wordList);

            schrijfText = schrijfText.Replace("\r", "");
            schrijfText = schrijfText.Replace("\n", "");

            if (OpgenomenInUitzonderingenBestand(schrijfText)) 
                return;

            LogFile.WriteLine(schrijfText);
            mAantalLogRegels++;
        }

        private bool OpgenomenInUitzonderingenBestand(string regel)
        {

            // The exception list lives in the test's ReferentieFolder; a missing or unreadable
            // file gives an empty list, so nothing is filtered.
            string uitzonderingen = Path.Combine(ReferentieFolder, "uitzonderingen.txt");
            if (mUitzonderingen == null)
            {
                mUitzonderingen = new List<string>();
                try
                {
                    if (File.Exists(uitzonderingen))
                    {
                        mUitzonderingen = File.ReadAllLines(uitzonderingen).ToList();
                    }
                }
                catch
                {
                }
            }

            if (mUitzonderingen == null)
                return false;
            
            if (mUitzonderingen.Count == 0)
                return false;

            foreach (string uitz in mUitzonderingen)
            {
                if (string.Compare(uitz, regel, true) == 0)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Forces a full collection and finalizer run before measuring, so the number reflects live
        /// objects rather than garbage waiting to be collected.
        /// </summary>
        public static long GetTotalMemoryExact()
        {
            GC.Collect();
            GC.WaitForPendingFinalizers();
            return GC.GetTotalMemory(true);
        }

		public string LogFilePad
		{
			// TestNaam "A" with DatumEnTijd "d_14_05" gives LogFolder\A d_14_05.txt; both
			// LogFolder and DatumEnTijd must be set, which the kernel does before StartTest.
			get { return Path.Combine(LogFolder, TestNaam + " " + DatumEnTijd + ".txt"); }
		}

        public string DatumEnTijd { get; set; }

        /// <summary>
        /// Appends to an existing file of the same name, with AutoFlush so lines are on disk even
        /// if the test crashes.
        /// </summary>
        protected virtual void OpenLogFile()
        {
            if (!Directory.Exists(LogFolder))
            {
                Directory.CreateDirectory(LogFolder);
            }
            string padje = LogFilePad;
            mLogFile = new StreamWriter(padje, true);
            mLogFile.AutoFlush = true;
        }

        protected StreamWriter LogFile
        {
            get
            {
                if (mLogFile == null)
                {
                    OpenLogFile();
                }

                return mLogFile;
            }
        }

        public void SluitLog()
        {
            if (mLogFile != null)
            {
                mLogFile.Close();
                mLogFile = null;
            }
        }

        public DateTime StartTijd { get; set; }
        public DateTime EindTijd { get; set; }

        public int AantalLogRegels
        {
            get { return mAantalLogRegels; }
        }

        /// <summary>
        /// Passes a fixed configuration file path and ProgrammaFolder to these calls, so it has to
        /// run after the kernel has set ProgrammaFolder.
        /// </summary>
        public void LeesProgrammaPaden()
        {
            DorviNo.DhDbFiler.SetConfFilename("c:\\temp\\conf\\config.txt");
            LorsaLin.DhConfiguratie.ZetAlgemeenProgrammaPad(ProgrammaFolder);
        }

        public int TestNummer { get; set; }

        public string FoutBoodschap { get; set; }

        public delegate void UpdateVoortgangTekstUI(string waarde, int voortgangNummer, int voorgangTotaal, string tijdNogTeDoen);

        [Category("Extra")]
        [Description("Wordt aangeroepen om de voortgang tekst waardes te tonen.")]
        public event UpdateVoortgangTekstUI UpdateVoortgang;

        public void SchrijfVoortgang(string vg)
        {
            SchrijfVoortgang(vg, -1, -1);
        }

        /// <summary>
        /// Estimates the remaining time by scaling the time elapsed since StartTijd: after 60
        /// seconds at step 3 of 10 it is 10 * (60 / 3) - 60 = 140 seconds, shown as 00:02:20. The
        /// one-argument overload passes -1 and -1, which makes the estimate 00:00:00. Nothing is
        /// computed when no handler is attached.
        /// </summary>
        public void SchrijfVoortgang(string vg, int nummer, int vanTotaal)
        {
            if (UpdateVoortgang == null) return;
            DateTime start = StartTijd;
            DateTime nu = DateTime.Now;
            long verstrekendeTijd = nu.Ticks - start.Ticks;
            TimeSpan resttijd = TimeSpan.FromTicks((long)((vanTotaal * ((double)verstrekendeTijd / (double)nummer)) - (double)verstrekendeTijd));
            string restTijdString = string.Format("{0:hh\\:mm\\:ss}", resttijd);
            UpdateVoortgang(vg, nummer, vanTotaal, restTijdString);
        }

        public bool TestGeslaagd
        {
            get { return mGeslaagd; }
        }

        protected void ZetTestGeslaagd(bool val = true)
        {
            mGeslaagd = val;
        }

        public bool Gecrashed { 
          get { return mCrash; } 
          set { mCrash = value; } 
        }

        /// <summary>
        /// Setting true also marks the test as failed; setting it false again does not restore the
        /// pass flag.
        /// </summary>
        public bool CancelPending
        {
          get { return mCancelPending; }
          set { 
            mCancelPending = value; 
            if (mCancelPending)
                mGeslaagd = false;
          }
        }

        /// <summary>
        /// Reads the integer RunTest under HKCU\DhTestProgrammaUI\Instellingen\&lt;TestNaam&gt;; a
        /// value of 1, or no value under an existing key, gives true, and a missing key at any
        /// level gives false.
        /// </summary>
        public bool CheckRegisterOpDezeTest()
        {
            bool returnWaarde = false;
            RegistryKey rk = Registry.CurrentUser.OpenSubKey("DhTestProgrammaUI");
            if (rk != null)
            {
                using (RegistryKey rkInstell = rk.OpenSubKey("Instellingen"))
                {
                    if (rkInstell != null)
                    {
                        using (RegistryKey rk2 = rkInstell.OpenSubKey(TestNaam))
                        {
                            if (rk2 != null)
                            {
                                returnWaarde = ((int)rk2.GetValue("RunTest",1) == 1);

                            }
                        }
                    }
                }
                rk.Close();
            }
            return returnWaarde;
        }

        /// <summary>
        /// Clears the flags, deselects the test and drops the log writer so the next write opens a
        /// new file; the exception list, FoutBoodschap and folders are left as they are.
        /// </summary>
        public void Reset()
        {
            mCancelPending = false;
            mGeslaagd = true;
            mLogFile = null;
            mRunDezeTest = false;
            mCrash = false;
            mAantalLogRegels = 0;
        }



    }

    class DhTestKozijnProfielen : DhTestRoutineInterface
    {
        public override string TestNaam
        {
            get { return "Kozijn profielen Test"; }
        }

        public override string AanspreekPersoon
        {
            get { return "Piet de Vries"; }
        }

        private void voortgang(string watdan, int i1, int i2)
        {
            SchrijfVoortgang(watdan, i1, i2);
        }
        /// <summary>
        /// Sets up the components with the database under DatabaseFolder\Data\Modellen\Magazijn,
        /// then runs StartValidatie with LogFilePad as its output and voortgang as its progress
        /// callback. The validator's error count replaces the log-line count, and a false result
        /// marks the test failed while StartTest still returns true; only an exception from the
        /// validation makes it return false. The forced collections at the end run before the next
        /// test starts.
        /// </summary>
        public override bool StartTest()
        {
            Guid id = System.Guid.Empty;

            // A failure to set the support folder is ignored and the test carries on.
            try
            {
                DorviNo.DhDbFiler.SupportDirPad = LogFolder;
            }
            catch(Exception)
            {
            }
            
            LeesProgrammaPaden();

            string dbpad = Path.Combine(DatabaseFolder, "Data\\Modellen\\Magazijn");

            LorsaLin.DhConfiguratie.ZetDigiHuisPad(DatabaseFolder);

            SchrijfVoortgang(string.Format("Database {0} laden...", dbpad));
            System.Collections.Specialized.StringCollection debug = DBBCommonUI.Properties.Settings.Default.StartBOTs;

            CYMELIA.Zoektocht.Initieer(dbpad, DhDbData.DhDbDataManager.DhDbApplicatieType.TestApplicatie01);

            CYMELIA.ZoekController.Initieer(debug, null, null);

            CYMELIA.DataExtractor.Initieer(CYMELIA.Zoektocht.Model);

            TelroRix.DhDll.Opstarten();
            bool returnWaarde = true;
            try
            {
                #region KozijnValidatieCode
                System.Console.WriteLine("Controleren Kozijn Profielen");
                //Dit is de eigenlijke check op het KozijnDefinitie niveau
                try {
                    SchrijfVoortgang("Series laden...");
                    int aantalFouten = 0;

                    bool ok = TelroRix.DhKozijnValidatie.StartValidatie(
                                   LogFilePad,
                                   out aantalFouten,
                                   voortgang,
                                   null);
                    mAantalLogRegels = aantalFouten;
                    if (!ok)
                        ZetTestGeslaagd(false);

                } catch(Exception ex)
                {
                    SchrijfNaarLog(ex.ToString());
                    ZetTestGeslaagd(false);
                    returnWaarde = false;

                }

                #endregion
            }
            catch (Exception ex)
            {
                SchrijfNaarLog("Exceptie opgetreden in Controleren Kozijn Profielen :" + ex.ToString());
            }
          
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.Collect();
            GC.WaitForPendingFinalizers();
            GC.GetTotalMemory(true);
            return returnWaarde;
        }
    }
}
