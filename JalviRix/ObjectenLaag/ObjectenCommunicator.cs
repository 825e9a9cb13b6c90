using System;
using System.Collections.Generic;
using JalviRix.BouwModel;
using GalaSoft.MvvmLight.Messaging;
using System.Windows.Threading;
using System.Threading;
using JalviRix.ViewModel.Events;

namespace JalviRix.ObjectenLaag
{
    /// <summary>
    /// Singleton that owns a background thread running its own dispatcher loop, with a timer that
    /// sends timer events while running.
    /// </summary>
    public sealed class ObjectenCommunicator : DispatcherObject 
    {
        #region private fields

        DispatcherTimer m_Timer = new DispatcherTimer();
        TimerEvent m_TimerEvent = new TimerEvent();
        Queue<Exception> m_Exceptions = new Queue<Exception>();

        private static ObjectenCommunicator _Instantie;

        CommunicatorState m_CommunicatorState = CommunicatorState.Initial;

        private enum CommunicatorState
        { 
            Initial,
            Running,
            RequestIdle,
            AlmostIdle,
            Idle
        }
         
        #endregion

        #region singleton construction


        /// <summary>
        /// Retourneert de instantie van de communicator.
        /// </summary>
        public static ObjectenCommunicator Instantie
        {
            get
            {
                // Spins until ProcessWork on the worker thread has set the instance, so a call
                // before StartCommunicator never returns.
                while (_Instantie == null)
                {
                    Thread.Sleep(0);
                }
                return _Instantie;
            }
        }

        private ObjectenCommunicator()
        {
        }

        /// <summary>
        /// Start de communicator
        /// </summary>
        public static void StartCommunicator()
        {
            StartWorkerThread();
        }

       

        #endregion

        private void StartTimer()
        {
            // DispatcherTimer setup
            m_Timer.Interval = TimeSpan.FromMilliseconds(50);
            // The handler is removed first, so repeated SetRunning keeps a single handler.
            m_Timer.Tick -= new EventHandler(DispatchTimerEventHandler);
            m_Timer.Tick += new EventHandler(DispatchTimerEventHandler);
            m_Timer.Start();
        }

        private void DispatchTimerEventHandler(object sender, EventArgs args)
        {
            // While a pause is requested or active no timer events are sent.
            if (m_CommunicatorState == CommunicatorState.Idle || m_CommunicatorState == CommunicatorState.AlmostIdle || m_CommunicatorState == CommunicatorState.RequestIdle)
            {
                Context.Log("Dispatch timer -- idle state");
                return;
            }

            try
            {
                Context.Messenger.Send<TimerEvent>(m_TimerEvent);
            }
            catch (Exception e)
            {
                Context.Log("DispatchTimerEventHandler exception: " + e.ToString());
            }
        }

      

        #region Processing

        /// <summary>
        /// Hier vindt de main event dispatcher plaats.       
        /// </summary> 
        public static void ProcessWork()
        {
            ObjectenCommunicator instance = new ObjectenCommunicator();
            SyveNexObjectDocument.MaakInstantie();
            // geef de communicator bekend bij de subscribers
            _Instantie = instance;

            instance.m_CommunicatorState = CommunicatorState.Running;

            if (ms_EventOnCommunicatorRunning != null)
            {
                ms_EventOnCommunicatorRunning();
                // The callback runs once and is then cleared.
                ms_EventOnCommunicatorRunning = null;
            }

            // Dispatcher.Run is restarted after an exception so the thread keeps processing; only
            // Abort ends it.
            while (true)
            {
                // bewaak een "ThreadAbortException"
                try
                {
                    // dispatch deze thread
                    Dispatcher.Run();
                }
                // Vang de exceptions op, die normalerweise tot het stoppen van de thread leiden
                catch (Exception e)
                {
                    // Alleen als het geen "ThreadAbortException" is
                    if (e is ThreadAbortException == false)
                    {
                        instance.m_Exceptions.Enqueue(e);
                        Context.Exception("ObjectenCommunicator", e);
                    }
                }
            }
        }

        #endregion

        #region start worker thread

        static Thread ms_Thread;
        static Action ms_EventOnCommunicatorRunning;

        // Start de worker thread die alle verzoeken vanuit de front-office moet verwerken.
        static void StartWorkerThread()
        {
            ms_Thread = new Thread(new ThreadStart(ProcessWork));
            ms_Thread.Name = "ObjectenCommunicator";
            ms_Thread.IsBackground = true;
            ms_Thread.Start();
        } 
        #endregion

        /// <summary>
        /// Veranderd de 'Communicator' status naar de gegeven invoer.
        /// </summary>
        private void SetState(string caller, CommunicatorState newState)
        {
            Context.Log("ObjectenCommunicator: " + caller + ": " + m_CommunicatorState.ToString() + " => " + newState.ToString());
            m_CommunicatorState = newState;
        }

        /// <summary>
        /// Zet de dispatcher in een rustpositie. Hij kan pas verder gaan als de Communicator een 'lees'- of 'schrijf'-verzoek
        /// krijgt.
        /// </summary>
        public void SetIdle()
        {
            Context.Log("ObjectenCommunicator: SetIdle");
            // hij moet wel be som eerst aan het werk zijn, anders heeft de procedure geen zin.
            // Om dubbel gebruik te voorkomen wordt hij declaratief in een rustpositie gezet.
            if (m_CommunicatorState == CommunicatorState.Running)
            {
                // The inactive hook moves AlmostIdle to Idle once the queue is empty.
                Context.ObjectDispatcher.Hooks.DispatcherInactive += Hooks_DispatcherInactive;

                SetState("SetIdle Initial", CommunicatorState.RequestIdle);
                
                m_Timer.Stop();

                Context.Messenger.Send<TimerEvent>(new TimerEvent() { Reset = true });

                // Wacht tot de dispatcher geen opdrachten meer uitvoert.
                // Dit gebeurt door een functie de wachtrij in te zetten met een "Background"-prioriteit
                // Dit zorgt dan dat de functie aan het einde van de wachtrij (die opdrachten bevattten
                // met een prioriteit hoger dan achtergrond) uitgevoerd wordt.

                Action resetCommunicatorStatusFunctionAsAction =
                delegate
                    {
                        SetState("Action", CommunicatorState.AlmostIdle);
                    };

                // Background priority makes this run only after all queued work of higher
                // priority.
                Context.ObjectDispatcher.BeginInvoke(resetCommunicatorStatusFunctionAsAction, DispatcherPriority.Background);

                // Blocks the caller until the dispatcher is idle. Called on the worker thread
                // itself this would never end.
                while (m_CommunicatorState != CommunicatorState.Idle)
                    Thread.Sleep(50);

                // Handler is removed so later inactivity does not change the state after resuming.
                Context.ObjectDispatcher.Hooks.DispatcherInactive -= Hooks_DispatcherInactive;
            }
        }

        private void Hooks_DispatcherInactive(object sender, EventArgs e)
        {
            Context.Log("Dispatcher is inactive");
            if (m_CommunicatorState == CommunicatorState.AlmostIdle)
            {
                SetState("dispatcher inactive", CommunicatorState.Idle);
            }
        }

        

        /// <summary>
        /// Zet de Communicator Thread af.
        /// </summary>
        public void StopCommunicator()
        {
            ms_Thread.Abort();
        }

        /// <summary>
        /// Resumes after SetIdle: restarts the timer and allows timer events again.
        /// </summary>
        internal void SetRunning()
        {
            StartTimer();
            SetState("SetRunning",CommunicatorState.Running);
        }
    }
}
