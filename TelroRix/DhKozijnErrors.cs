/*
 * Collects DhKozijnError entries, logs each one as it is added and raises a static event for
 * non-debug entries. Each entry carries a 1-based Nummer that Add sets and that the list, remove
 * and filter methods rewrite, so the numbers reflect whichever view was produced last. Debug
 * entries stay in the list, but Aantal and Status ignore them unless ToonDebugMeldingen is set.
 * The Trace methods add timestamped Melding entries only when the current session has tracing on.
 * Start and end calls are paired through a Guid key mapped to a running Stopwatch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Diagnostics;
using Common.Logging;


namespace TelroRix
{
    public class DhKozijnErrors
    {
        /// <summary>
        /// One logger is shared by all instances.
        /// </summary>
        private static ILog m_Logger = LogManager.GetLogger<DhKozijnErrors>();

        #region Member variabelen
        private List<DhKozijnError> mErrors = new List<DhKozijnError>();
        /// <summary>
        /// Running stopwatches, keyed by the Guid that TraceTijdStart hands out. An entry leaves
        /// only through TraceTijdEind with the same key, or through Clear.
        /// </summary>
        private Dictionary<Guid, Stopwatch> mTijdTracers = new Dictionary<Guid,Stopwatch>();
        private bool mToonDebug;
        /// <summary>
        /// The most recent non-debug entry whose status is not Melding; see SetLastError.
        /// </summary>
        private DhKozijnError mLastError;
        #endregion

        #region Events

        /// <summary>
        /// Static, so handlers receive entries from every DhKozijnErrors instance, and sender
        /// identifies the collection.
        /// </summary>
        public static event KozijnErrorOccurredDelegate KozijnErrorOccurred;

        public delegate void KozijnErrorOccurredDelegate(object sender, DhKozijnErrorOccurredEventArgs e);
        #endregion
        #region Constructoren

        public DhKozijnErrors()
        {
        }

        /// <summary>
        /// Deze private constructor zorgt er voor dat er op dit moment geen referenie naar het aanroepende object wordt gehouden.
        /// </summary>
        private DhKozijnErrors(DhKozijnErrors bron)
        {
        }
        #endregion

        #region Eigenschappen
        public DhKozijnError this[int index]
        {
            get { return mErrors[index]; }
        }

        public int Count
        {
            get { return mErrors.Count; }
        }

        public DhKozijnError LastError
        {
            get { return mLastError; }
        }

        public bool ToonDebugMeldingen
        {
            get { return mToonDebug; }
            set 
            { 
                mToonDebug = value;
                // Renumbering the full list here resets any numbering left by the filtered List
                // overload.
                OpnieuwNummeren();
            }
        }
        #endregion Eigenschappen

        #region Methoden
        public int Aantal(DhKozijnErrorEnum status)
        {
            // Goes through List(), so counting also renumbers the whole collection. With debug
            // display on, debug entries with the given status are counted too.
            List<DhKozijnError> lst = new List<DhKozijnError>();
            if (mToonDebug)
            {
                lst = List().Where(c => c.Status == status).ToList();
            }
            else
            {
                lst = List().Where(c => c.Status == status && !c.IsDebug).ToList();
            }
            return lst.Count;
        }
        public void Add(DhKozijnError error)
        {
            // Runs before the entry is stored, but it only changes LastError for non-debug entries
            // that are not Melding.
            SetLastError(error);
            mErrors.Add(error);
            // Count after adding equals the new 1-based position; for example, the third entry
            // gets 3.
            error.Nummer = mErrors.Count;
            // Melding and Waarschuwing are both logged at warning level, and every other status is
            // logged as an error.
            if (error.Status == DhKozijnErrorEnum.Melding)
            {
                m_Logger.WarnFormat("{0}", error.Omschrijving);
            }
            else if (error.Status == DhKozijnErrorEnum.Waarschuwing)
            {
                m_Logger.WarnFormat("{0}", error.Omschrijving);
            }
            else
            {
                m_Logger.ErrorFormat("{0}", error.Omschrijving);
            }
            // Debug entries are stored and logged but never announced through the event.
            if (KozijnErrorOccurred != null && !error.IsDebug)
            {
                KozijnErrorOccurred(this, new DhKozijnErrorOccurredEventArgs(error));
            }
        }
        public void AddRange(List<DhKozijnError> errors)
        {
            foreach (DhKozijnError item in errors)
            {
                Add(item);
            }
        }
        public void Clear()
        {
            mErrors.Clear();
            mLastError = null;
            // Also drops any running trace timers, so a later TraceTijdEind call for an earlier
            // key adds nothing.
            mTijdTracers.Clear();
        }
        public void ClearLastError() 
        {
            // Only the reference is reset; the entry stays in the list.
            mLastError = null;
        }
        public void Exception(Exception ex, int nr)
        {
            String strMsg = ex.Message;
            // The number ends up in Onderdeel, so nr 7 gives "Applicatie *7". The entry text is
            // the exception message.
            Add(new DhKozijnError(DhKozijnErrorEnum.Fout, String.Format("Applicatie *{0}", nr), strMsg));

        }
        public void Exception(Exception ex)
        {
            String strMsg = ex.Message;
            StackTrace stackTrace = new StackTrace(ex,true);
            Add(new DhKozijnError(DhKozijnErrorEnum.Fout, "Applicatie", strMsg));
        }
        public DhKozijnError First()
        {
            return mErrors.FirstOrDefault();
        }
        public DhKozijnError Last()
        {
            return mErrors.LastOrDefault();
        }
        
        /// <summary>
        /// Returns the internal list itself, not a copy. Adding or removing through it bypasses
        /// Add's numbering, logging and event.
        /// </summary>
        public List<DhKozijnError> List()
        {
            // Nummers (opnieuw) bijwerken ...
            OpnieuwNummeren();
            // Lijst inclusief nummering teruggeven
            return mErrors;
        }
        public List<DhKozijnError> List(List<DhKozijnErrorEnum> statussen, bool debug)
        {
            // Renumbering the filtered result writes into the same entry objects. For example,
            // with entries [Fout, Melding, Fout] filtered on Fout, the two Fout entries get 1 and
            // 2, while the Melding keeps its old 2 until the next full renumber.
            List<DhKozijnError> result = new List<DhKozijnError>();
            // De lijst geporceerd naar statussen toevoegen ...
            foreach (DhKozijnError err in mErrors)
            {
                if (statussen.Contains(err.Status))
                {
                    // An entry is kept when its status is in statussen and either debug is true or
                    // the entry is not a debug entry.
                    if (debug || !err.IsDebug)
                    {
                        result.Add(err);
                    }
                }
            }
            // Nummers (opnieuw) bijwerken ...
            OpnieuwNummeren(result);
            // Lijst inclusief nummering teruggeven
            return result;
        }
        public void Remove(DhKozijnError error)
        {
            mErrors.Remove(error);
            OpnieuwNummeren();
        }
        public void RemoveAt(int index)
        {
            // An index outside the list throws ArgumentOutOfRangeException from List<T>.
            mErrors.RemoveAt(index);
            OpnieuwNummeren();
        }
        public void RemoveAll()
        {
            // Unlike Clear, this keeps LastError and the running trace timers, and it does not
            // renumber.
            mErrors.Clear();
        }
        public DhKozijnErrorEnum Status()
        {
            // Starts at Melding and keeps the smallest enum value found, stopping early once Fout
            // is reached. With no counted entries the result stays Melding.
            DhKozijnErrorEnum status = DhKozijnErrorEnum.Melding;
            // List() renumbers the whole collection as a side effect.
            List<DhKozijnError> lst = List();
            if (!mToonDebug)
            {
                lst = lst.Where(c => c.IsDebug == false).ToList();
            }
            foreach(DhKozijnError err in lst)
            {
                if (err.Status < status)
                {
                    status = err.Status;
                    if (status == DhKozijnErrorEnum.Fout)
                    {
                        break;
                    }
                }
            }
            return status;
        }
        public Guid TraceTijdStart()
        {
            return TraceTijdStart(null);
        }
        public Guid TraceTijdStart(string bezigOmschrijving)
        {
            // With session tracing off, nothing is timed or added and Guid.Empty is returned;
            // TraceTijdEind finds no timer for that key.
            if (DhKozijnSessieFactory.Huidig().Trace)
            {
                Guid key = Guid.NewGuid();
                Stopwatch sw = new Stopwatch();
                // The watch starts before the optional start message is added, so the measured
                // time includes that Add and its logging.
                sw.Start();
                if (!string.IsNullOrEmpty(bezigOmschrijving))
                {
                    // The text is prefixed with the current time, for example "14:05:09 Laden".
                    DhKozijnError err = new DhKozijnError(
                        DhKozijnErrorEnum.Melding,
                        "Trace",
                        string.Format("{0} {1}", DateTime.Now.ToString("HH:mm:ss"), bezigOmschrijving));
                    Add(err);
                }
                mTijdTracers.Add(key, sw);
                return key;
            }
            return Guid.Empty;
        }
        public void TraceTijdEind(Guid key, string resultaat)
        {
            if (DhKozijnSessieFactory.Huidig().Trace)
            {
                // Unknown keys, and keys already ended, are ignored without a message.
                if (mTijdTracers.ContainsKey(key))
                {
                    Stopwatch sw = mTijdTracers[key];
                    sw.Stop();
                    // Reports both milliseconds and raw Stopwatch ticks; ticks depend on
                    // Stopwatch.Frequency. For example, a 1500 ms run reads "... Voltooid in 1500
                    // ms (n)." where n is the tick count.
                    DhKozijnError err = new DhKozijnError(
                        DhKozijnErrorEnum.Melding,
                        "Trace",
                        string.Format("{0} {1} Voltooid in {2} ms ({3}).", DateTime.Now.ToString("HH:mm:ss"), resultaat, sw.ElapsedMilliseconds, sw.ElapsedTicks));
                    Add(err);
                    // Removing the key means a second end call with it does nothing.
                    mTijdTracers.Remove(key);
                }
            }
        }
        public void Trace(string melding)
        {
            if (DhKozijnSessieFactory.Huidig().Trace)
            {
                DhKozijnError err = new DhKozijnError(
                    DhKozijnErrorEnum.Melding,
                    "Trace", 
                    DateTime.Now.ToString("HH:mm:ss") + " " + melding); 
                // Goes through Add, so a trace is logged at warning level and raised as an event,
                // but it never becomes LastError.
                Add(err);
            }
        }
        #endregion

        #region Private methoden
        private void OpnieuwNummeren()
        {
            OpnieuwNummeren(mErrors);
        }
        private void OpnieuwNummeren(List<DhKozijnError> lijst)
        {
            for (int i = 0; i < lijst.Count; i++)
            {
                // Numbers are 1-based positions within the given list.
                lijst[i].Nummer = i + 1;
            }
        }
        private void SetLastError(DhKozijnError error)
        {
            if (!error.IsDebug && error.Status != DhKozijnErrorEnum.Melding)
            {
                mLastError = error;
            }
        }
        #endregion
    }
}
