using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Diagnostics;
using System.Security.Principal;
using DhDbKluis;

//*******************************************************************
//ORIGINEEL
//*******************************************************************
namespace DhDocument
{
    /// <summary>
    /// Objectklasse voor het zetten and opheffen van een lock op een set koffers
    /// in Opslag_Vullen.exe
    /// </summary>
    [ClassInterface(ClassInterfaceType.None)]
    [Guid("97C0EE0F-54F6-47EF-9AAC-A6DBAE4E1D6F")]
    public class DatabaseLock
    {
        /// <summary>
        /// Default file name of the lock file; callers combine it with a project folder and pass
        /// the full path through BestandsNaam.
        /// </summary>
        public static string MagazijnLockFile = "Opslag_Vullen_Lock.txt";

        // delegate functies
        Action m_LockVerkregenActie;                // van VoerUit, uit te voeren door aanroepend proces
        /// <summary>
        /// Called with the last line read from the lock file each time the lock is not obtained, so
        /// a dialog can show who holds it.
        /// </summary>
        Action<string> m_LockNietVerkregenActie;    // update dialoog
        /// <summary>
        /// Polled after every failed attempt; when it is not set or returns false, VoerUit gives up
        /// and returns false.
        /// </summary>
        Func<bool> m_DoorgaanFunctie;               // afbreken van VoerUit?
        Action<string, string> m_LogActie;

        // data members
        string m_BestandsNaam;              // lockfile
        string m_LaatsteMelding;            // ivm update en logging

        // Operatie is een te loggen extra omschrijvingstekst, 
        // bijvoorbeeld de object naam of een gebruikersnaam
        string m_Operatie;


        // members in het indien LockVerkregenActie gedefinieerd is
        // tijdelijk verkregen lokwriter om verandering te kunnen schrijven

        StreamWriter m_LockWriter;
        /// <summary>
        /// Non-null for as long as this instance holds the file lock; PakDeLock refuses a second
        /// lock while it is set.
        /// </summary>
        FileStream m_LockWriterFileStream;
        /// <summary>
        /// Set by GeefLockNuVrij so the finally block in ProbeerLockTeKrijgen does not release a
        /// second time. It is reset at the start of every attempt.
        /// </summary>
        bool m_LockVoortijdigVrijgegeven;

        // referenties en rollen bij gebruik van een webbased lock
        bool m_WebLockRequired;
        /// <summary>
        /// Asked on every attempt whether the folder of the lock file is configured for a web lock.
        /// </summary>
        IDhWebLockClient m_WebLock = new DhWebLockClient();

        /// <summary>
        /// Default constructor.
        /// </summary>
        public DatabaseLock()
        {
            // initialisatie delegate functies
            m_LockVerkregenActie = null;
            m_LockNietVerkregenActie = null;
            m_DoorgaanFunctie = null;
            m_LogActie = null;

            m_BestandsNaam = null;
            m_LaatsteMelding = "(DatabaseLock)";
            m_Operatie = "(Onbekend)";
        }

        #region properties
        /// <summary>
        /// Te locken volledig pad, bijvoorbeeld = grootproject + @"\" + MagazijnLockFile 
        /// </summary>
        public string BestandsNaam
        {
            set { m_BestandsNaam = value; }
        }
        public Func<bool> DoorgaanFunctie
        {
            set { m_DoorgaanFunctie = value; }
        }
        public Action LockVerkregenActie
        {
            set { m_LockVerkregenActie = value; }
        }
        public Action<string> LockNietVerkregenActie
        {
            set { m_LockNietVerkregenActie = value; }
        }
        public Action<string, string> LogActie
        {
            set { m_LogActie = value; }
        }
        public string Operatie
        {
            set { m_Operatie = value; }
        }
        public string LaatsteMelding
        {
            get { return m_LaatsteMelding; }
        }
        #endregion

        /// <summary>
        /// Lees de lockfile OF: stop een schrijf naar de lockfile.
        /// </summary>
        /// <returns></returns>
        public bool VoerUit()
        {
            // Receives the exception thrown by the protected action, if any; it stays null when
            // the lock is not obtained.
            Exception fo;
            // Retries every 100 ms until the lock is obtained or DoorgaanFunctie says stop.
            // Without a DoorgaanFunctie there is only one attempt.
            while (!ProbeerLockTeKrijgen(out fo))
            {
                string laatste = LeesLockFile();
                UpdateUser(laatste);

                if (m_DoorgaanFunctie == null || !m_DoorgaanFunctie())
                {
                    return false;
                }
                // write lock timeout, Sleepinterval in milliseconds
                System.Threading.Thread.Sleep(100);
            }

            // The action's exception is rethrown only after the lock has been released in
            // ProbeerLockTeKrijgen, so a failing action never leaves the lock file held.
            if (null != fo)
            {
                throw new ApplicationException("VoerCodeUit: Meegegeven action faalt: " + fo.Message, fo);
            }
            return true;
        }

        /// <summary>
        /// Lets the protected action release the lock before it returns, so other users can
        /// continue while this process finishes its work.
        /// </summary>
        public void GeefLockNuVrij()
        {
            LogMelding("GEEFLOCKNUVRIJ", "Lock wordt vervroegd vrijgegeven");
            m_LockVoortijdigVrijgegeven = true;
            GeefLockVrij();
        }

        /// <summary>
        /// Lees van de lockfile de machinenaam- en gebruikersnaam van de gebruiker.
        /// Deze gebruiker is momenteel bezig met het tekenen.
        /// </summary>
        /// <returns></returns>
        private string LeesLockFile()
        {
            // Returned when the file cannot be read or is empty.
            string gebruiker = "(onbekend)";
            try
            {
                // FileShare.ReadWrite is needed because the holder keeps the file open for
                // writing; a stricter share mode would make this read fail.
                FileStream fileStream = new FileStream(m_BestandsNaam, FileMode.Open, FileAccess.Read, FileShare.ReadWrite);
                System.IO.StreamReader srReaderBestandsInfo = null;
                srReaderBestandsInfo = new System.IO.StreamReader(fileStream);
                // Keeps only the last line, which PakDeLock writes as "user@machine".
                while (!srReaderBestandsInfo.EndOfStream)
                    gebruiker = srReaderBestandsInfo.ReadLine();
                srReaderBestandsInfo.Close();
            }
            catch (Exception fo)
            {
                LogMelding("LEESLOCKFILE", "Lezen van de lockfile mislukt: " + fo.Message);
            }

            return gebruiker;
        }

        /// <summary>
        /// Geef de lock weer vrij. Verwijder de boodschap in de lockbestand.
        /// </summary>
        private void GeefLockVrij()
        {
            // Closes the file stream through the writer first; both fields must become null again
            // or the next PakDeLock refuses the lock.
            LogMelding("GEEFLOCKVRIJ", "Lock wordt vrijgegeven");

            if (null != m_LockWriter)
            {
                m_LockWriter.Close();
                m_LockWriter = null;
                m_LockWriterFileStream = null;
            }
            else
            {
                LogMelding("GEEFLOCKVRIJ", "Lock wordt vrijgegeven, maar lock is nog niet gezet (writer)?");

                // A stream without a writer means PakDeLock stopped between opening the file and
                // creating the writer.
                if (null != m_LockWriterFileStream)
                {
                    // Deze situatie doet zich alleen voor bij het opzetten van de extra guard tegen paralelle schrijftoegang
                    m_LockWriterFileStream.Close();
                    m_LockWriterFileStream = null;
                }
                else
                {
                    LogMelding("GEEFLOCKVRIJ", "Lock wordt vrijgegeven, maar lock is nog niet gezet (stream)?");
                }
            }

            // Release the web lock only if this instance requested it in PakDeLock.
            if (m_WebLockRequired)
            {
                string webLockFileVolledigPad = m_WebLock.GetWebLockUrl(Path.GetDirectoryName(m_BestandsNaam));

                if (m_WebLock.ReleaseLock(webLockFileVolledigPad))
                {
                    LogMelding("GEEFLOCKVRIJ", "Web Lock wordt vrijgegeven");
                }
                else
                {
                    // Log to server.
                    LogMelding("GEEFLOCKVRIJ", "Web Lock niet vrijgegeven, is deze gebruiker wel eigenaar van de lock?");
                }
            }
        }

        private void UpdateUser()
        {
            if (null != m_LockNietVerkregenActie)
                m_LockNietVerkregenActie(m_LaatsteMelding);
        }

        /// <summary>
        /// Stores the message so that it can also be read back through LaatsteMelding after VoerUit
        /// returns.
        /// </summary>
        private void UpdateUser(string melding)
        {
            m_LaatsteMelding = melding;
            UpdateUser();
        }

        /// <summary>
        /// Daadwerkelijke bepaling of lock verkregen kan worden, en op het moment dat dat gebeurd
        /// het meegegeven delegate uitvoeren.
        /// 
        /// ASSUMPTIE!!
        /// De hele code wordt uitgevoerd in de lock, inclusief het delegate. Als het delegate een niet onderschepte exceptie
        /// laat plaatsvinden, dan geeft ProbeerLockTeKrijgen en daarmee VoerUit de exceptie door. Dit gebeurt echter 
        /// nadat in de lock event de lock is vrijgegeven. Op die manier kan geen excepties plaatsvinden vanuit de thread, maar
        /// is de caller zelf verantwoordelijk voor zijn eigen exceptie afhandeling.
        /// 
        /// N.B.
        /// - de exceptie wordt NIET teruggegeven aan de caller van VoerUit!!
        /// - de 'interne' fout wordt door VoerUit samengevoegd in de resulterende excptie. Gebruik dit om uit te vinden
        ///   wat mis is gegaan bij de uit te voeren code.
        /// 
        /// </summary>
        /// <returns></returns>
        private bool ProbeerLockTeKrijgen(out System.Exception foutOpgetredenInActie)
        {
            foutOpgetredenInActie = null;
            bool lockOpgezet = false;
            m_LockVoortijdigVrijgegeven = false;
            try
            {
                // When the lock is not obtained, lockOpgezet stays false and the finally block
                // releases nothing.
                if (PakDeLock())
                {
                    DatabaseLog("Vul lock verkregen");

                    // HIER START DE UIT TE VOEREN CODE
                    lockOpgezet = true;
                    try
                    {
                        LogMelding("PROBEERLOCKUITTEVOEREN_START", "Beschermde actie wordt uitgevoerd.");
                        // LockVerkregenActie must be set before VoerUit is called; a null action
                        // throws here, and that exception is captured like any other failure of
                        // the action.
                        m_LockVerkregenActie();
                        LogMelding("PROBEERLOCKUITTEVOEREN_EINDE", "Beschermde actie is uitgevoerd.");
                        DatabaseLog("Vul lock aktie uitgevoerd");
                    }
                    catch (System.Exception fo)
                    {
                        DatabaseLog("Fout " + fo.Message);
                        LogMelding("PROBEERLOCKUITTEVOEREN_EXC", "Exceptie in uit te voeren code: " + fo.Message);
                        // Returning true with the exception set stops the retry loop in VoerUit,
                        // which then throws.
                        foutOpgetredenInActie = fo;
                    }
                    // einde exclusieve write

                    return true;
                }
                else
                {
                    return false;
                }
            }
            finally
            {
                // Runs also when logging throws, so the file lock is always released once it was
                // obtained, unless it was already released early.
                if (lockOpgezet && !m_LockVoortijdigVrijgegeven)
                {
                    GeefLockVrij();
                }
            }
        }

        /// <summary>
        /// Appends one line per access to Access.txt in the given folder. Failures are swallowed,
        /// so logging never breaks locking.
        /// </summary>
        public static void AccessDirectoryLog(string directory, string payload, string operatie = null)
        {
            try
            {
                string fileName = Path.Combine(directory, "Access.txt");
                string processName = Process.GetCurrentProcess().ProcessName;
                string machineName = GetMachineName();
                string userName = GetUserName();
                string operation = (operatie == null) ? "" : (operatie + " ");
                string time = DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToLongTimeString();
                // A fixed build identification string written into every log line.
                string version = "2024.2.0.2 2024-03-20 07-11";

                // Several users may append at the same time. Retries wait 200, 400 … 2000 ms,
                // about 11 s in total over the 10 attempts, and after that the line is silently
                // dropped.
                for (int retries = 0; retries < 10; retries++)
                {
                    try
                    {
                        // FileShare.Write lets other processes append while this one has the file
                        // open.
                        using (var file = File.Open(fileName, FileMode.Append, FileAccess.Write, FileShare.Write))
                        {
                            using (var output = new StreamWriter(file))
                            {
                                output.WriteLine(time + ": " + processName + " " + version + " " + userName + "@" + machineName + " " + operation + payload);
                            }
                        }
                        // einde exclusieve write beveiliging.
                        return;
                    }
                    catch
                    {
                        System.Threading.Thread.Sleep(200 * (retries + 1));
                    }
                }
            }
            catch { }
        }

        private void DatabaseLog(string payload)
        {
            // Logs into the folder that contains the lock file, adding the lock file path to the
            // text.
            AccessDirectoryLog(Path.GetDirectoryName(m_BestandsNaam), payload + " (" + m_BestandsNaam + ")", m_Operatie);
        }

        private void LogMelding(string prefix, string message)
        {
            if (null != m_LogActie)
            {
                m_LogActie(prefix, m_Operatie + ": " + message);
            }
        }

        /// <summary>
        /// Takes the web lock first if the folder is configured for it, then the file lock. When
        /// opening the lock file then fails, the web lock requested here is released again.
        /// </summary>
        private bool PakDeLock()
        {
            // Web lock implementation.
            // An empty string is returned if the specified foldername is not configured for web lock.
            string webLockFileVolledigPad = m_WebLock.GetWebLockUrl(Path.GetDirectoryName(m_BestandsNaam));

            // foldername IS geconfigureed for weblock, lock acquired through webservice.
            if (!string.IsNullOrEmpty(webLockFileVolledigPad))
            {
                // set internal flag.
                m_WebLockRequired = true;

                // ask for lock.
                string errorMessage = string.Empty;
                // On failure, errorMessage holds the current holder of the web lock.
                if (!m_WebLock.RequestLock(webLockFileVolledigPad, out errorMessage))
                {
                    LogMelding("PakDeLock", "Web Lock moet verkregen worden, maar is al gezet door " + errorMessage);
                    return false;
                }
            }

            // Default file write lock.
            string machineName = GetMachineName();
            string userName = GetUserName();
            // Open voor schrijven
            if ( null != m_LockWriterFileStream )
            {
                LogMelding("PakDeLock", "Lock moet verkregen worden, maar is al gezet");
                return false;
            }
            try
            {
                // Met expliciete FileStream objecten kan hij later weer faalloos sluiten
                m_LockWriterFileStream = new FileStream(m_BestandsNaam, FileMode.Create, FileAccess.ReadWrite, FileShare.Read);
            }
            catch (Exception fo)
            {
                LogMelding("PROBEERLOCKTEKRIJGENEXC", "Exceptie in uit te voeren code (verwacht): " + fo.Message);
                if (m_WebLockRequired)
                    GeefLockVrij();
                return false;
            }

            // The writer is kept open: closing it would close the stream and drop the lock.
            m_LockWriter = new StreamWriter(m_LockWriterFileStream);
            // This is the line that LeesLockFile returns to other users.
            m_LockWriter.WriteLine(userName + "@" + machineName);
            m_LockWriter.Flush();
            return true;
        }

        private static string GetMachineName()
        {
            return System.Environment.MachineName;
        }

        private static string GetUserName()
        {
            return WindowsIdentity.GetCurrent().Name.ToString(); // returns e.g. “COMPUTERNAME\Administrator
        }
    }
}
