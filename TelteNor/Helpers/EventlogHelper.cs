using System;

namespace TelteNor.Helpers
{
    /// <summary>
    /// Holds one event log record and builds a shortened HTML version of its message on demand.
    /// </summary>
    public class EventlogHelper
    {
        public EventlogHelper()
        {
        }

        /// <summary>
        /// Maakt er een verkorte HTML van. Slechts de belangrijkste informatie daarvan wordt
        /// getoond voor de gebruiker.
        /// </summary>
        private void MaakErHTMLVan()
        {
            string tekst = Message;

            //eerst eventueel de "gecollecteerde informatie" eraf halen
            if (tekst.EndsWith("Custom event details:\r\n\r"))
            {
                // The trailing collected-details block is cut off. English and Dutch headers are
                // both checked because the log text can be in either language.
                tekst = tekst.Substring(0, tekst.LastIndexOf("Custom event details:\r\n\r"));
            }

            //eerst eventueel de "gecollecteerde informatie" eraf halen
            if (tekst.EndsWith("Aangepaste gebeurtenisdetails:\r\n\r"))
            {
                tekst = tekst.Substring(0, tekst.LastIndexOf("Aangepaste gebeurtenisdetails:\r\n\r"));
            }

            tekst = System.Net.WebUtility.HtmlEncode(tekst);

            foreach (string header in mMogelijkeHeaders)
            {
                // Headers are bolded before the general newline swap, because this match needs the
                // newline that follows the header.
                tekst = tekst.Replace(header + ":" + Environment.NewLine, "<strong>" + header + ":</strong><br />");
            }

            tekst = tekst.Replace(Environment.NewLine, "<br />");

            HTMLMessage = tekst;
        }

        /// <summary>
        /// De HTML versie van het bericht.
        /// </summary>
        public string HTMLMessage
        {
            get
            {
                // Built lazily and cached. An empty result is rebuilt on every read, and a later
                // change to Message is not reflected once a value is cached.
                if (String.IsNullOrEmpty(mHTMLMessage))
                {
                    MaakErHTMLVan();
                }

                return mHTMLMessage;
            }
            private set
            {
                mHTMLMessage = value;
            }
        }

        /// <summary>
        /// Tijdstip waarop het eventlog item is geregistreerd.
        /// </summary>
        public DateTime Timestamp
        {
            get
            {
                return mTimestamp;
            }
            set
            {
                mTimestamp = value;
            }
        }

        public String RecordType
        {
            get { return mRecordType; }
            set { mRecordType = value; }
        }
        private string mRecordType;

        /// <summary>
        /// Het bericht.
        /// </summary>
        public String Message
        {
            get { return mMessage; }
            set { mMessage = value; }
        }
        private DateTime mTimestamp;
        private string mMessage;
        private string mHTMLMessage;
       

        /// <summary>
        /// Section headers from the log text in Dutch and English; only exact "header:" followed by
        /// a newline is bolded.
        /// </summary>
        private string[] mMogelijkeHeaders = new string[] 
        { "Toepassingsinformatie", "Procesinformatie", "Uitzonderingsinformatie", 
          "Aanvraaginformatie", "Threadinformatie", "Application information", 
          "Process information", "Exception information", "Request information", 
          "Thread information"};

    }
}
