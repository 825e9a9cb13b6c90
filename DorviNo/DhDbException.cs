///
/// DhDbException
/// 
/// Info over uitzonderingsgeval (een Exception) in de database.
///

using System;
using LorsaLin;


namespace DorviNo
{
    public class DhDbException : DhException
    {
        // Members
        // =======

        // tag is de unieke code die aanduidt in welke procedure de exception is opgetreden.
        private String mTag; 

        // logseverity is de mate van ernst van de gebeurtenis.
        private DhDbLogSeverity mLogSeverity;

        // context is bedoeld om aanvullende informatie bij de exception bij te houden.
        // Het heeft zin om:
        //      1) class (bijv. DhDball)      en
        //      2) klasse (bijv. Termindpl)   en
        //      3) tabel (bijv. Termijndlp)   en
        //      4) kolom (bijv. Datum)        en
        //      5) waarde (2012-01-01, Bollywood)
        //      6) level  (1, 2, 3, 4, 5, 6, 7, 10, 20, 30)
        // bij te houden.

        private String mContext;
        private DhResultaat mResultaat;

        /// <summary>
        /// Set once when the object is created; the result message and the Timestamp property both
        /// use this same value.
        /// </summary>
        private DateTime mTimestamp = DateTime.Now;

        // Zonder Context
        //
        public DhDbException(String Tag, DhDbLogSeverity LogSeverity, String Message, Exception InnerException = null)
            :
            base(Message, InnerException)
        {
            MaakException(Tag, LogSeverity, null, InnerException);
        }

        // Met Context (string)
        public DhDbException(String Tag, DhDbLogSeverity LogSeverity, String Context, String Message, Exception InnerException = null)
            :
            base(Message, InnerException) // Aanroepers kunnen de InnerException als volgt inzien: e.InnerException.
        {
            MaakException(Tag, LogSeverity, Context, InnerException);
        }

        // Properties
        // ==========
        public String Tag
        {
            get { return mTag; }
        }

        public DhDbLogSeverity LogSeverity
        {
            get { return mLogSeverity; }
        }

        public DateTime Timestamp
        {
            get { return mTimestamp; }
        }

        public String Context
        {
            get { return mContext; }
        }

        public DhResultaat Resultaat
        {
            get { return mResultaat; }
        }

        // Methods
        // =======

        private void VulResultaat(Guid ObjectId, Object Object)
        {
            mResultaat = new DhResultaat();

            // Format "T" is the long time pattern of the current culture, so the text follows the
            // machine's culture settings.
            String Timestamp = " (" + mTimestamp.ToString("T") + ")"; // Dit geeft: (9:26:35)

            // An empty or null message still gives a readable result text instead of only the
            // time.
            if (!String.IsNullOrEmpty(this.Message))
            {
                mResultaat.Melding = this.Message + Timestamp;
            }
            else
            {
                mResultaat.Melding = "ONBEKENDE MELDING" + Timestamp;
            }

            // This result always reports failure, with an empty ObjectId and no object.
            mResultaat.Resultaat = false;
            mResultaat.ObjectId = ObjectId;
            mResultaat.Object = Object;
        }

        private static readonly Boolean LOG_EXCEPTION_STACKTRACE = true;

        private void MaakException(String Tag, DhDbLogSeverity LogSeverity, string Context, Exception InnerException)
        {
            // Kijk of de InnerException zelf een DhDbException is.
            DhDbException InnerDhDbException = null;

            // Only a DhDbException as the direct inner exception is used; a DhDbException deeper
            // in a chain of other exceptions is not looked for.
            if (InnerException != null && InnerException is DhDbException)
            {
                InnerDhDbException = (DhDbException)InnerException;
            }

            this.mTag = Tag;

            this.mContext = Context;

            // Indien we uitgaan van Default: probeer de LogSeverity van de InnerException te lezen.
            if (LogSeverity == DhDbLogSeverity.Default)
            {
                // Default passes on the severity of a wrapped DhDbException, which may itself
                // already be inherited; with no such inner exception the severity becomes
                // Error_Algemeen.
                if (InnerDhDbException != null)
                {
                    this.mLogSeverity = InnerDhDbException.mLogSeverity;
                }
                else
                {
                    this.mLogSeverity = DhDbLogSeverity.Error_Algemeen;
                }
            }
            else
            {
                this.mLogSeverity = LogSeverity;
            }

            // Runs before any logging, so the failed result already holds the message and
            // timestamp when the logger receives this exception.
            VulResultaat(Guid.Empty, null);

            DhDbLog.LogException(this, null);
            {
                // Loop de InnerException(s) af om alles te loggen.
                if (InnerException != null)
                {
                    // An inner DhDbException already logged its own chain when it was constructed,
                    // so only that direct link is logged again here, and only when it has a stack
                    // trace, which means it was actually thrown.
                    if (InnerException is DhDbException)
                    {
                        // We zitten in een DhDbException-chain: alleen de directe InnerException loggen.
                        if (LOG_EXCEPTION_STACKTRACE == true)
                        {
                            if (InnerException.StackTrace != null)
                            {
                                DhDbLog.LogException(InnerException, this);
                            }
                        }
                    }
                    else
                    {
                        // We zitten niet in een DhDbException-chain: log de gehele InnerException-chain.
                        for (Exception InnerException_ = InnerException; InnerException_ != null; InnerException_ = InnerException_.InnerException)
                        {
                            DhDbLog.LogException(InnerException_, this);
                        }
                    }
                }
            }
        }

        public static volatile DhDbException HealthCheckForcedExit = null;

        /// <summary>
        /// When MagAlLoggen is false a plain DhException is thrown: no result is built, nothing is
        /// logged here, and the tag is appended to the message after a comma.
        /// </summary>
        internal static void ThrowException(Boolean MagAlLoggen, String Tag, DhDbLogSeverity LogSeverity, String Message, Exception InnerException = null)
        {
            if (MagAlLoggen == true)
            {
                throw new DhDbException(Tag, LogSeverity, Message, InnerException);
            }
            else
            {
                throw new DhException(Message + "," + Tag, InnerException);
            }
        }

    }

}
