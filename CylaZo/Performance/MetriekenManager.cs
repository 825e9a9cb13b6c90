/*
 * Routes every measurement and log event through one static Notify path: the public helpers build
 * a BlokOperatie, and Notify traces it, folds it into a per-operation VerzamelMetriek kept in a
 * shared dictionary, and then calls each subscribed listener. MeetOperatie and
 * MeetOperatieDiskCache take a fresh ResourceMeting as the end point and store the time and memory
 * difference from the caller's start reading. The dictionary and the listener list are both
 * static, and each access to them happens under a lock on that collection.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Common.Logging;

namespace CylaZo.Performance
{
    /// <summary>
    /// De metriekmanager is een hulpklasse die particuliere caches of classes kunnen gebruiken om zelf bij te houden hoeveel cache hits/misses
    /// er met hun implementatie gedaan wordt. Deze manager is daarbij puur een doorstroomingsklasse en slaat zelf niks van de cache op.
    /// Wel kan het gebruikt worden om met een timestamp w.r.t een voorgaande cacheHit/miss te bepalen hoeveel tijd er gekost heeft om het gewenste item op te zoeken.
    /// </summary>
    public class MetriekenManager
    {
        /// <summary>
        /// Haal een collectie van metrieken op voor een bepaalde operatie.
        /// </summary>
        /// <returns>Collectie van metrieken van de opgegeven operatie</returns>
        public static VerzamelMetriek GeefMetrieken(Object operatie)
        {
            // Creates and stores an empty aggregate on first request, under the same lock Notify
            // uses, so later calls and later events for that operation share one instance.
            lock (m_BlokOperaties)
            {
                if (!m_BlokOperaties.TryGetValue((BlokOperatieType)operatie, out VerzamelMetriek metriek))
                {
                    metriek = new VerzamelMetriek()
                    {
                        OperatieType = (BlokOperatieType)operatie
                    };
                    m_BlokOperaties.Add((BlokOperatieType)operatie, metriek);
                }

                return metriek;
            }
        }

        /// <summary>
        /// True as soon as one listener has subscribed; this class never removes listeners, so it
        /// stays true afterwards.
        /// </summary>
        public static bool HeeftLuisteraars()
        {
            lock (m_Listeners)
            {
                return m_Listeners.Count > 0;
            }
        }

        public static void Subscribe(Action<BlokOperatie, Object> bloEvent)
        {
            lock (m_Listeners)
            {
                // The same delegate added twice is kept twice and is called twice per event.
                m_Listeners.Add(bloEvent);
            }
        }

        public static void Log(string s)
        {
            BlokOperatie b = new BlokOperatie
            {
                LogType = LogType.Info,
                Melding = s
            };
            // Unlike Informatie, this also writes the message to the console before notifying.
            Console.WriteLine(s);
            Notify(b, null);
        }

        private static List<Action<BlokOperatie, Object>> m_Listeners = new List<Action<BlokOperatie, object>>();

        public static void Meet(BlokOperatie blok, Object subject)
        {
            Notify(blok, subject);
        }

        private static void Notify(BlokOperatie blok, object subject)
        {
            List<Action<BlokOperatie, Object>> listeners = null;
            // Every log type except CacheHit is traced, including CacheHitDisk, Info and Stats.
            if (blok.LogType != LogType.CacheHit)
            {
                m_Logger.TraceFormat("Cache: {0} {1} {2}", blok.Operatie, blok.Sleutel, blok.TijdsduurMs);
            }

            lock (m_BlokOperaties)
            {
                // Info and Stats blocks never set Operatie, so they are aggregated under the
                // enum's default value.
                if (!m_BlokOperaties.TryGetValue(blok.Operatie, out VerzamelMetriek metriek))
                {
                    metriek = new VerzamelMetriek
                    {
                        OperatieType = blok.Operatie
                    };

                    m_BlokOperaties[blok.Operatie] = metriek;
                }

                metriek.Notify(blok, subject);
            }

            lock (m_Listeners)
            {
                // Listeners are copied under the lock and invoked after it is released, so a
                // listener may call Subscribe without the list changing during the loop.
                listeners = m_Listeners.ToList();
            }

            foreach (Action<BlokOperatie, object> listener in listeners)
            {
                // An exception from a listener propagates to the caller and skips the remaining
                // listeners.
                listener(blok, subject);
            }
        }

        public static void Informatie(string veld)
        {
            BlokOperatie blok = new BlokOperatie
            {
                LogType = LogType.Info,
                Melding = veld
            }; 

            Notify(blok, null);
        }

        public static void Stats(string veld)
        {
            BlokOperatie blok = new BlokOperatie
            {
                LogType = LogType.Stats,
                Melding = veld
            };
            Notify(blok, null);
        }

        public static void CacheHit(BlokOperatieType operatieType, String key)
        {
            BlokOperatie blok = new BlokOperatie
            {
                Operatie = operatieType,
                Sleutel = key,
                LogType = LogType.CacheHit
            };

            Notify(blok, null);
        }

        public static void CacheHitDisk(BlokOperatieType operatieType, String key)
        {
            BlokOperatie blok = new BlokOperatie
            {
                Operatie = operatieType,
                Sleutel = key,
                LogType = LogType.CacheHitDisk
            };
            Notify(blok, null);
        }

        internal static void MeetOperatie(ResourceMeting startMeting, BlokOperatieType operatieType, string key = null, string gebouwdeel = null, string invalshoek = null, Uitvoer uitvoer = Uitvoer.Onbekend, Object subject = null)
        {
            // The end reading is taken now; if 1.25 s passed since startMeting, TijdsduurMs is
            // 1250, and Geheugen stays 0 unless memory measuring is active.
            ResourceMeting m_Meting = ResourceMeting.Meting;

            BlokOperatie blok = new BlokOperatie
            {
                Operatie = operatieType,
                Sleutel = key,
                Invalshoek = invalshoek,
                Gebouwdeel = gebouwdeel,
                LogType = LogType.BlokOperatie,
                TijdsduurMs = m_Meting.Tijdsverschil(startMeting),
                Geheugen = m_Meting.GeheugenVerschil(startMeting),
                Uitvoer = uitvoer
            };

            Notify(blok, subject);
        }

        internal static void MeetOperatieDiskCache(ResourceMeting startMeting, BlokOperatieType operatieType, string key = null, string gebouwdeel = null, string invalshoek = null, Uitvoer uitvoer = Uitvoer.Onbekend, Object subject = null)
        {
            // Same as MeetOperatie but tagged BlokOperatieCacheDisk, so listeners can tell
            // disk-cache operations apart.
            ResourceMeting m_Meting = ResourceMeting.Meting;

            BlokOperatie blok = new BlokOperatie
            {
                Operatie = operatieType,
                Sleutel = key,
                Invalshoek = invalshoek,
                Gebouwdeel = gebouwdeel,
                LogType = LogType.BlokOperatieCacheDisk,
                TijdsduurMs = m_Meting.Tijdsverschil(startMeting),
                Geheugen = m_Meting.GeheugenVerschil(startMeting),
                Uitvoer = uitvoer
            };

            Notify(blok, subject);
        }

        private static ILog m_Logger = LogManager.GetLogger<MetriekenManager>();

        /// <summary>
        /// Keyed by operation type, shared by GeefMetrieken and Notify, and only touched while
        /// locked on itself.
        /// </summary>
        private static Dictionary<BlokOperatieType, VerzamelMetriek> m_BlokOperaties = new Dictionary<BlokOperatieType, VerzamelMetriek>();
    }
}
