/*
 * Appends tab-separated trace lines to TorleVel_log.txt in a given folder, rotating the file into
 * dated backups and pruning the oldest ones. Log filters by MinTraceLevel, formats a line, queues
 * it, and then calls Write either on the caller's thread or on a background task. Write runs one
 * call at a time under mLockObject and opens a lock file in the same folder to keep other writers
 * out. While holding that lock, it lets MaakBackup rotate once the period has passed and drains
 * the whole queue into the file. MeldFout reports failures through the Windows event log or a
 * message box. Any failure other than a lock timeout also sets mIsGestaakt, after which every
 * later Log call is ignored.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using TorleVel.Properties;

namespace TorleVel
{
   internal class DhKleurenLog
   {
      /// <summary>
      /// Ordered by declared value, which Log compares against MinTraceLevel; ToString writes the
      /// numeric value, not the name.
      /// </summary>
      public enum TraceLevel
      {
         Geen,
         Fout,
         Mutatie,
         Actualisatie,
         Toegang,
         Vergrendeling,
         Assert
      }

      private const string cLogBestandsnaam = "TorleVel_log.txt";
      /// <summary>
      /// Formatted twice: the first pass fills {0} with the date and turns {{0}} into {0}, which
      /// the second pass fills with an empty string or a sequence suffix.
      /// </summary>
      private const string cLogBackupBestandsnaamFormat = "TorleVel_log (backup {0}){{0}}.txt";
      private const string cLogBackupDatumFormat = "dd-MM-yyyy";
      private const string cLogBackupVolgnummerFormat = " ({0})";
      /// <summary>
      /// File-system wildcard that pre-selects pruning candidates; ? and * also match non-digits,
      /// so the regular expression below filters the results again.
      /// </summary>
      private const string cLogBackupBestandsnaamPatroon = "TorleVel_log (backup ??-??-????)*.txt";
      /// <summary>
      /// Matches names such as "TorleVel_log (backup 05-03-2024).txt" and "... (backup 05-03-2024)
      /// (3).txt"; any other file is never pruned.
      /// </summary>
      private const string cLogBackupBestandsnaamRegEx = @"^(TorleVel_log \(backup ([0-9]{2})-([0-9]{2})-([0-9]{4})\)( \([0-9]+\))?\.txt)$";

      /// <summary>
      /// Opened with FileShare.Read while a writer appends, so a second writer's open fails with an
      /// IOException until the first closes it.
      /// </summary>
      private const string cVergrendelingBestandsnaam = "TorleVel_log_vergrendeling.txt";
      /// <summary>
      /// Together these allow up to cVergrendelingRetryMax + 1 = 11 attempts about 100 ms apart,
      /// cut off early if 10000 ms pass.
      /// </summary>
      private const int cVergrendelingRetryInterval = 100;
      private const int cVergrendelingRetryMax = 10;
      private const int cVergrendelingTimeout = 10000;

      private TraceLevel mMinTraceLevel;
      public TraceLevel MinTraceLevel
      {
         get
         {
            return mMinTraceLevel;
         }
         set
         {
            mMinTraceLevel = value;
         }
      }

      /// <summary>
      /// Lines wait here between Log and Write; the queue itself is the lock object for every
      /// access to it.
      /// </summary>
      private readonly Queue<string> mMeldingenWachtrij = new Queue<string>();
      private readonly bool mBackupsEnabled;
      private readonly uint mBackupsPeriode;
      private readonly uint mBackupsMax;
      /// <summary>
      /// Moment after which the next Write rotates the log; read and updated under mLockObject.
      /// </summary>
      private DateTime mBackupMoment;

      private readonly string mLogMap;

      /// <summary>
      /// Guards mIsGestaakt and mBackupMoment and lets only one Write run at a time; where both
      /// locks are needed, this one is taken before the queue's lock.
      /// </summary>
      private readonly object mLockObject = new object();
      /// <summary>
      /// Only ever set to true, so once set the instance stops logging for the rest of its life.
      /// </summary>
      private bool mIsGestaakt;

      public DhKleurenLog(string Map, bool BackupsEnabled, uint BackupsPeriode, uint BackupsMax)
      {
         try
         {
            Map = Path.GetFullPath(Map);
         }
         catch (Exception Exc)
         {
            throw new Exception($"{Resources.excPathInvalid} : {Map}", Exc);
         }

         // The folder must already exist; it is not created here.
         if (!Directory.Exists(Map))
         {
            throw new Exception($"{Resources.excPathAbsent} : {Map}");
         }

         mLogMap = Map;

         mBackupsEnabled = BackupsEnabled;
         // With backups off, the period and maximum stay 0 and mBackupMoment is never consulted,
         // because MaakBackup returns first.
         if (BackupsEnabled)
         {
            mBackupsPeriode = BackupsPeriode;
            mBackupsMax = BackupsMax;

            var LogBestand = new FileInfo(Path.Combine(mLogMap, cLogBestandsnaam));
            // Example: a log created on day D with a period of 28 rotates from day D + 28 on; with
            // no log yet, the count starts now.
            var BestandAanmaakMoment = LogBestand.Exists ? LogBestand.CreationTimeUtc : DateTime.UtcNow;
            mBackupMoment = BestandAanmaakMoment.AddDays(mBackupsPeriode);
         }
      }

      public void Log(TraceLevel TraceLevel, bool WerkingCorrect, string Handle, int ThreadId, string Beschrijving, string Details = null, bool Flush = false)
      {
         // Levels numerically below MinTraceLevel are dropped before any formatting or locking.
         if (TraceLevel < MinTraceLevel)
         {
            return;
         }

         // Controleer of logboek niet gestaakt is.
         lock (mLockObject)
         {
            // Checked before formatting so a stopped log does little work; Write checks again
            // because the flag can be set in between.
            if (mIsGestaakt)
            {
               return;
            }
         }

         // Maak regel, en plaats in wachtrij.
         string Regel = ToString(TraceLevel, WerkingCorrect, DateTime.UtcNow, Environment.UserName, Environment.MachineName, Handle, ThreadId, Beschrijving, Details);
         lock (mMeldingenWachtrij)
         {
            mMeldingenWachtrij.Enqueue(Regel);
         }

         // Schrijf direct of backgrond.
         if (Flush)
         {
            // Flush runs Write on the caller's thread, which can block it for up to the lock
            // timeout.
            Write();
         }
         else
         {
            // Each call schedules its own Write; a task that finds the queue already drained by an
            // earlier one returns at once.
            Task.Factory.StartNew(Write);
         }
      }

      private void Write()
      {
         lock (mLockObject)
         {
            // Controleer of logboek niet gestaakt is.
            if (mIsGestaakt)
            {
               return;
            }

            // Controleer of er iets is om te schrijven.
            lock (mMeldingenWachtrij)
            {
               if (mMeldingenWachtrij.Count == 0)
               {
                  return;
               }
            }

            // Doorloop retry-procedure voor het vergrendelen van het logboek.
            string VergrendelingBestandsnaam = Path.Combine(mLogMap, cVergrendelingBestandsnaam);
            bool VergrendelingOk = false;
            var StartMoment = DateTime.UtcNow;
            var NextMoment = StartMoment;
            FileStream VergrendelingBestand = null;
            // Retry counts from 0 to 10; after each failed open, the loop checks the attempt limit
            // and the elapsed time before sleeping.
            for (int Retry = 0; Retry <= cVergrendelingRetryMax; Retry++)
            {
               try
               {
                  // FileMode.Create creates or truncates the lock file; an IOException means
                  // another holder still has it open, and any other exception type, such as access
                  // denied, is treated as fatal.
                  VergrendelingBestand = new FileStream(VergrendelingBestandsnaam, FileMode.Create, FileAccess.Write, FileShare.Read);
                  VergrendelingOk = true;
                  break;
               }
               catch (IOException)
               {
                  // Bestand is al vergrendeld; ga door met de retry-procedure.
               }
               catch (Exception Exc)
               {
                  // Andere fout; rapporteer (net zoals bij gebruik).
                  var IOExc = new Exception($"{Resources.excIOError} : '{VergrendelingBestandsnaam}'", Exc);
                  // MeldFout drains the queued lines into its report, and the log then stops for
                  // good.
                  MeldFout("vergrendelen", IOExc.ToString());
                  mIsGestaakt = true;
                  return;
               }

               // Controleer op max pogingen of timeout om foreground-retry te staken.
               if (Retry == cVergrendelingRetryMax)
               {
                  // Reaching the limit only reports; mIsGestaakt stays false, so a later Log tries
                  // again, but any lines MeldFout drained are gone.
                  MeldFout("vergrendelen", $"Poging {Retry + 1}; max pogingen bereikt.");
                  return;
               }

               DateTime CurrentMoment = DateTime.UtcNow;
               if ((CurrentMoment - StartMoment).TotalMilliseconds >= cVergrendelingTimeout)
               {
                  MeldFout("vergrendelen", $"Poging {Retry + 1}; timed-out {cVergrendelingTimeout} ms.");
                  return;
               }

               // Wacht eventuele resttijd tot retry-interval is verstreken.
               TimeSpan WaitInterval = TimeSpan.FromMilliseconds(cVergrendelingRetryInterval);
               // Subtracts the time since the previous wait ended; if 30 ms passed it sleeps 70
               // ms, and if 100 ms or more passed it does not sleep at all.
               WaitInterval = WaitInterval.Subtract(CurrentMoment - NextMoment);
               if (WaitInterval.TotalMilliseconds > 0)
               {
                  Thread.Sleep(WaitInterval);
               }
               NextMoment = DateTime.UtcNow;
            }

            if (VergrendelingOk)
            {
               // Rotation and writing both happen while the lock file is held, so no other writer
               // appends during the rename; any exception from either is reported and stops the
               // log.
               try
               {
                  // Maak backup.
                  MaakBackup();

                  // Log naar bestand.
                  string LogBestandsnaam = Path.Combine(mLogMap, cLogBestandsnaam);
                  try
                  {
                     // Haal berichten uit wachtrij.
                     string[] Regels;
                     lock (mMeldingenWachtrij)
                     {
                        // Copied and cleared in one step, so lines queued by other threads during
                        // the file write wait for the next Write.
                        Regels = mMeldingenWachtrij.ToArray();
                        mMeldingenWachtrij.Clear();
                     }

                     // Schrijf berichten naar bestand.
                     using (StreamWriter Writer = new StreamWriter(LogBestandsnaam, true, Encoding.UTF8))
                     {
                        // Appends in queue order as UTF-8; the StreamWriter creates the log file
                        // when it is missing.
                        foreach (var Regel in Regels)
                        {
                           Writer.WriteLine(Regel);
                        }
                     }
                  }
                  catch (Exception Exc)
                  {
                     throw new Exception($"{Resources.excIOWriteError} : '{LogBestandsnaam}'", Exc);
                  }
               }
               catch (Exception Exc)
               {
                  MeldFout("gebruiken", Exc.ToString());
                  mIsGestaakt = true;
                  return;
               }
               finally
               {
                  // Releases the lock file on every path out of the try, including failures.
                  VergrendelingBestand.Close();
                  VergrendelingBestand = null;
               }
            }
         }
      }

      private void MaakBackup()
      {
         // Optimaliseer / Controleer of backup-procedure uitgevoerd moet worden.
         lock (mLockObject)
         {
            // Cheap check under the lock, which ends most calls before any file-system access.
            if (!mBackupsEnabled || (DateTime.UtcNow < mBackupMoment))
            {
               return;
            }
         }

         // Controleer of logboekbestand bestaat en pas backup-moment aan, en controleer nogmaals op backup-moment.
         string LogBestandsnaam = Path.Combine(mLogMap, cLogBestandsnaam);
         var LogBestand = new FileInfo(LogBestandsnaam);
         if (LogBestand.Exists)
         {
            lock (mLockObject)
            {
               // Re-derived from the file's own creation time, so a log recreated after the
               // constructor ran moves the moment later.
               mBackupMoment = LogBestand.CreationTimeUtc.AddDays(mBackupsPeriode);
            }
            if (DateTime.UtcNow < mBackupMoment)
            {
               return;
            }
         }

         // Bepaal backup-bestandsnaam en hernoem log-bestand naar backup-bestandsnaam.
         // Als backup-bestand al bestaat, modificeer de backup-bestandsnaam (volgnummer).
         string FormatBackupBestandsnaam = string.Format(cLogBackupBestandsnaamFormat, DateTime.UtcNow.ToString(cLogBackupDatumFormat));
         // With the UTC date rendered as dd-MM-yyyy, the first candidate has no suffix; if that
         // name exists, " (1)", " (2)" and so on are tried until a free name is found.
         string BackupBestandsnaam = string.Format(FormatBackupBestandsnaam, string.Empty);
         string BackupPad = Path.Combine(mLogMap, BackupBestandsnaam);
         uint Volgnr = 1;
         while (File.Exists(BackupPad))
         {
            string Volgnummer = string.Format(cLogBackupVolgnummerFormat, Volgnr++);
            BackupBestandsnaam = string.Format(FormatBackupBestandsnaam, Volgnummer);
            BackupPad = Path.Combine(mLogMap, BackupBestandsnaam);
         }
         try
         {
            // The rename keeps the file's creation time, which pruning later sorts by.
            LogBestand.MoveTo(BackupPad);
         }
         catch (Exception Exc)
         {
            throw new Exception($"{Resources.excIOError} : '{BackupPad}'", Exc);
         }

         // Maak nieuw logboek-bestand.
         try
         {
            LogBestand = new FileInfo(LogBestandsnaam);
            using (var b = LogBestand.Create()) { }
            // Set explicitly so the next rotation counts from now, whatever creation time the file
            // system reports for the reused name.
            LogBestand.CreationTimeUtc = DateTime.UtcNow;
            lock (mLockObject)
            {
               mBackupMoment = LogBestand.CreationTimeUtc.AddDays(mBackupsPeriode);
            }
         }
         catch (Exception Exc)
         {
            throw new Exception($"{Resources.excIOError} : '{LogBestandsnaam}'", Exc);
         }

         // Ruim oude backups op.
         try
         {
            var Mapinfo = new DirectoryInfo(mLogMap);
            var Backupinfos = new List<FileInfo>(Mapinfo.GetFiles(cLogBackupBestandsnaamPatroon));
            var Regex = new Regex(cLogBackupBestandsnaamRegEx);
            for (int i = Backupinfos.Count - 1; i >= 0; i--)
            {
               // Drops entries the wildcard matched but the strict name pattern rejects; walking
               // backwards keeps the remaining indices valid after RemoveAt.
               if (!Regex.IsMatch(Backupinfos[i].Name))
               {
                  Backupinfos.RemoveAt(i);
               }
            }

            if (Backupinfos.Count <= mBackupsMax)
            {
               return;
            }

            // Sorts oldest first by creation time; for example, 12 matching backups with a maximum
            // of 10 delete the first 2 and keep the 10 newest.
            Backupinfos.Sort((A, B) => DateTime.Compare(A.CreationTimeUtc, B.CreationTimeUtc));
            string BackupPadje = null;
            try
            {
               uint AantalOud = (uint)Backupinfos.Count - mBackupsMax;
               for (int i = 0; i < AantalOud; i++)
               {
                  var Backupinfo = Backupinfos[i];
                  // Remembered so that a failed delete names the file in the exception.
                  BackupPadje = Backupinfo.FullName;
                  Backupinfo.Delete();
               }
            }
            catch (Exception Exc)
            {
               throw new Exception($"{Resources.excIOError} : '{BackupPadje}'", Exc);
            }
         }
         catch
         {
            throw;
         }
      }

      /// <summary>
      /// Builds tab-separated fields in this order: numeric level, OK or FAIL, the time with four
      /// fractional digits, user, machine, handle, thread id, description, and details only when
      /// they are not null.
      /// </summary>
      private string ToString(TraceLevel TraceLevel, bool WerkingCorrect, DateTime Tijdstip, string Usernaam, string Machinenaam, string Handle, int ThreadId, string Beschrijving, string Details = null)
      {
         string mask = "yyyy-MM-dd HH:mm:ss.ffff";
         string Output = "{1}{0}{2}{0}{3}{0}{4}{0}{5}{0}{6}{0}{7}{0}{8}";
         if (Details != null)
         {
            Output += "{0}{9}";
         }
         // Braces inside the description or details need no escaping because they are arguments,
         // not part of the format string.
         return string.Format(Output, '\t', TraceLevel.ToString("D"), WerkingCorrect ? "OK" : "FAIL", Tijdstip.ToString(mask), Usernaam, Machinenaam, Handle, ThreadId, Beschrijving, Details);
      }

      /// <summary>
      /// Called from Write while mLockObject is held, so a message box blocks every other writer
      /// until it is closed.
      /// </summary>
      private void MeldFout(string Handeling, string Details)
      {
         // Kan zijn dat we de melding niet kunnen tonen, alleen wegschrijven naar windows-eventlog.
         if (DhKleurenManager.WindowsEventLog == null && !Environment.UserInteractive)
         {
            // With neither channel available, it returns before touching the queue, so the pending
            // lines stay queued for the next Write.
            return;
         }

         // Haal alle meldingen uit wachtrij.
         string[] Meldingen;
         lock (mMeldingenWachtrij)
         {
            Meldingen = mMeldingenWachtrij.ToArray();
            mMeldingenWachtrij.Clear();
         }
         string OrigMeldingTxt = "Oorspronkelijke logmelding(en):";
         foreach (var Melding in Meldingen)
         {
            OrigMeldingTxt += Environment.NewLine + Melding;
         }

         // Two-stage format: {{0}} survives this pass as {0} for the channel-specific text, and
         // braces in the details and lines are doubled so the second string.Format does not throw
         // a FormatException on them.
         string MeldingTxt = string.Format("Fout bij het {1} van het logboek van de kleurenbibliotheek.{{0}}{0}{0}{2}{0}{0}{3}",
            Environment.NewLine, Handeling, Details.Replace("{", "{{").Replace("}", "}}"), OrigMeldingTxt.Replace("{", "{{").Replace("}", "}}"));

         // Meld via windows-eventlog, indien aanwezig.
         if (DhKleurenManager.WindowsEventLog != null)
         {
            // The event-log entry fills the slot with nothing.
            MeldingTxt = string.Format(MeldingTxt, string.Empty);
            DhKleurenManager.WindowsEventLog.WriteEntry(MeldingTxt, System.Diagnostics.EventLogEntryType.Error);
         }
         // Meld via dialoogvenster, indien interactief.
         else if (Environment.UserInteractive)
         {
            // The dialog fills the slot, which sits right after the first sentence, with a note
            // asking the user to contact support.
            MeldingTxt = string.Format(MeldingTxt, Environment.NewLine + "Neem contact op met support." + Environment.NewLine +
               "(U kunt de tekst van deze melding kopiëren (met Ctrl+C) en vervolgens plakken (met Ctrl+V) in uw correspondentie. " +
               "Daara kunt u deze dialoog sluiten en doorwerken.)");
            MessageBox.Show(MeldingTxt, "Logboekfout", MessageBoxButtons.OK, MessageBoxIcon.Error);
         }
      }
   }
}
