/*
 * Streams objects from ObjectAction into a queue, then on each TimerEvent converts a limited batch
 * and posts the results on the UI thread. Run starts a new iteration, and queued items carry the
 * iteration they were made in, so work left over from a superseded run is dropped or handed to
 * CleanupAction. m_OnderwegNaarUI tracks converted objects not yet posted, which lets reset, stop
 * and the UI callbacks each claim an object at most once. KlaarAction fires on the UI side once
 * the queue has drained, provided no new iteration has started.
 */
using System;
using System.Collections.Generic;
using System.Reactive;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using JalviRix.ViewModel.Events;
using JalviRix.ViewModel.Infrastructuur;

namespace JalviRix.ObjectenLaag
{
    public class VullenObserverTimer<InObject, UitObject> : VullenObserverBase<InObject, UitObject>
    {
        public VullenObserverTimer(string naam) : base(naam)
        {
            // Timer ticks arrive through the messenger; Stop unregisters this handler.
            Context.Messenger.Register<TimerEvent>(this, ev => Instantie_OnTimer(ev));
        }

        private void Instantie_OnTimer(TimerEvent ev)
        {
            // A reset drops all queued work and hands in-transit objects to CleanupAction before
            // clearing them.
            if (ev.Reset)
            {
                m_Queue.Clear();
                if (CleanupAction != null)
                {
                    lock (m_OnderwegNaarUI)
                    {
                        foreach (var or in m_OnderwegNaarUI)
                        {
                            CleanupAction(or);
                        }
                        m_OnderwegNaarUI.Clear();
                    }
                }
                return;
            }
            var iteratie = GeefIteratie();

            if (m_Queue.Count > 0)
            {
                var nieuwq = new Queue<QueueItem>();
                // Throttles on the backlog of converted but unposted objects. For example, with 25
                // converted and 18 posted the gap of 7 is under 10, so up to 10 more are
                // converted; with a gap of 10 or more, nothing is converted this tick.
                if (m_Geconverteerd - m_Gepost < m_ItemsPerIntervalBandwidth)
                {
                    // The backlog is checked once before the loop, so a single tick can push it
                    // past the limit by up to m_ItemsPerInterval minus one.
                    while (m_Queue.Count > 0 && nieuwq.Count < m_ItemsPerInterval)
                    {
                        var item = m_Queue.Dequeue();

                        // Items from a superseded iteration, or any items while the tick's
                        // iteration is stale, are dequeued and discarded without conversion.
                        if (IsHuidigeIteratie(iteratie) && IsHuidigeIteratie(item.m_Iteratie))
                        {
                            var i = (InObject) item.m_Object;
                            var o = Convert(i);
                            item.m_Object = o;
                            nieuwq.Enqueue(item);
                            m_Geconverteerd++;
                            lock (m_OnderwegNaarUI)
                            {
                                // The object is recorded as in transit before the UI callback can
                                // run, so that callback can claim it.
                                m_OnderwegNaarUI.Add((UitObject) item.m_Object);
                            }
                        }
                    }
                }

                if (nieuwq.Count > 0)
                {
                    Context.SubmitUI(() =>
                    {
                        while (nieuwq.Count > 0)
                        {
                            var it = nieuwq.Dequeue();
                            UitObject td = (UitObject) it.m_Object;

                            if (IsHuidigeIteratie(it.m_Iteratie))
                            {
                                // Posts only if the object is still in transit; a reset or cleanup
                                // that already removed it has taken ownership.
                                if (HaalUitOnderwegLijst(td))
                                {
                                    Postback(td);
                                }
                                // Counts every current-iteration item handled, posted or not,
                                // which lowers the backlog for the next throttle check.
                                m_Gepost++;
                            }
                            else if (CleanupAction != null)
                            {
                                // Stale objects still in transit are cleaned up here; removal
                                // first keeps them from being cleaned twice.
                                if (HaalUitOnderwegLijst(td))
                                {
                                    CleanupAction.Invoke(td);
                                }
                            }
                        }
                    });
                }

                // Only checked on ticks that began with queued items, so KlaarAction is scheduled
                // on the tick that empties the queue.
                if (m_Queue.Count == 0 && KlaarAction != null)
                {
                    Context.SubmitUI(() =>
                    {
                        // Skips the completion callback if a new iteration started before the UI
                        // callback ran.
                        if (iteratie == GeefIteratie())
                        {
                            KlaarAction.Invoke();
                        }
                    });
                }
            }
        }

        private bool HaalUitOnderwegLijst(UitObject item)
        {
            lock (m_OnderwegNaarUI)
            {
                return (m_OnderwegNaarUI.Remove(item));
            }
        }

        protected override void Run(int iteratie)
        {
            Context.SubmitObjectDocumentOrNow(() =>
            {
                // The counters are reset before the iteration check, so the throttle starts from
                // zero.
                m_Geconverteerd = 0;
                m_Gepost = 0;
                if (IsHuidigeIteratie(iteratie))
                {
                    m_Queue.Clear();
                    CleanupOnderwegnaarUI();

                    var instantieSubject = new Subject<InObject>();
                    instantieSubject.Subscribe(i =>
                    {
                        var item = new QueueItem
                        {
                            m_Iteratie = GeefIteratie(),
                            m_Object = i
                        };
                        m_Queue.Enqueue(item);
                    });

                    // ObjectAction pushes objects into the subject, and each one lands in m_Queue
                    // through the subscription above; ZetGevuld runs after it returns.
                    ObjectAction(instantieSubject);
                    ZetGevuld(iteratie);
                }
            });
        }

        /// <summary>
        /// In-transit objects are handed to CleanupAction, if set, and the list is then
        /// cleared.
        /// </summary>
        private void CleanupOnderwegnaarUI()
        {
            lock (m_OnderwegNaarUI)
            {
                if (CleanupAction != null)
                {
                    foreach (var d in m_OnderwegNaarUI)
                    {
                        CleanupAction(d);
                    }
                }
                m_OnderwegNaarUI.Clear();
            }
        }

        internal override void Stop()
        {
            base.Stop();
            Context.Messenger.Unregister(this);
            // Runs after unregistering, so no later tick can refill the in-transit list.
            CleanupOnderwegnaarUI();
        }

        private int m_Geconverteerd;
        /// <summary>
        /// Maximum number of objects converted per tick.
        /// </summary>
        public int m_ItemsPerInterval = 10;
        /// <summary>
        /// Backlog of converted but unposted objects at or above which conversion pauses.
        /// </summary>
        public int m_ItemsPerIntervalBandwidth = 10;
        private int m_Gepost;

        private Queue<QueueItem> m_Queue = new Queue<QueueItem>();
        /// <summary>
        /// Access always happens under a lock on the list itself, since both the timer handler and
        /// UI callbacks change it.
        /// </summary>
        private List<UitObject> m_OnderwegNaarUI = new List<UitObject>();

        public struct QueueItem
        {
            /// <summary>
            /// Holds the InObject while queued and is replaced by the converted UitObject before it
            /// goes to the UI.
            /// </summary>
            public object m_Object;
            /// <summary>
            /// Iteration number used to recognise work from a superseded Run.
            /// </summary>
            public int m_Iteratie;

            public QueueItem(QueueItem item)
            {
                m_Object = item.m_Object;
                m_Iteratie = item.m_Iteratie;
            }
        }
    }
}
