// Stands in for NGit.Transport's results (FetchResult, TrackingRefUpdate, PushResult, RemoteRefUpdate) as 073's data projects read them.
using System.Collections.Generic;

namespace NGit.Transport
{
    public class TrackingRefUpdate
    {
        private readonly string m_Naam, m_Resultaat;
        internal TrackingRefUpdate(string naam, string resultaat) { m_Naam = naam; m_Resultaat = resultaat; }
        public string GetLocalName() => m_Naam;
        public string GetResult() => m_Resultaat;
    }

    public class FetchResult
    {
        private readonly List<TrackingRefUpdate> m_Updates;
        internal FetchResult(List<TrackingRefUpdate> updates) { m_Updates = updates; }
        public ICollection<TrackingRefUpdate> GetTrackingRefUpdates() => m_Updates;
        /// <summary>
        /// Always empty, unlike NGit, which returns the remote's messages.
        /// </summary>
        public string GetMessages() => "";
    }

    public class RemoteRefUpdate
    {
        /// <summary>
        /// Only three of NGit's push statuses; others, such as UP_TO_DATE, are missing.
        /// </summary>
        public enum Status { OK, REJECTED_NONFASTFORWARD, REJECTED_OTHER_REASON }

        private readonly string m_Naam;
        private readonly Status m_Status;
        internal RemoteRefUpdate(string naam, Status status) { m_Naam = naam; m_Status = status; }
        public Status GetStatus() => m_Status;
    }

    public class PushResult
    {
        private readonly ICollection<RemoteRefUpdate> m_Updates;
        internal PushResult(ICollection<RemoteRefUpdate> updates) { m_Updates = updates; }
        public ICollection<RemoteRefUpdate> GetRemoteUpdates() => m_Updates;
    }
}
