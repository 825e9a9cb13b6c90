/*
 * Routes work between the UI dispatcher, the object dispatcher and background threads, and adds
 * trace logging, exception fan-out, time-boxed worker runs and configuration flags that are read
 * once on first use. SetUiDispatcher must run on the UI thread before any UI submit or IsUIThread
 * call, because those dereference UiDispatcher. The Submit methods queue work and return at once,
 * the InvokeSync methods block until it has run, and the OrNow variants run the action inline when
 * the caller is already on the target thread. Solids forwards its value to the engine through the
 * object dispatcher.
 */
using JalviRix.ViewModel;
using JalviRix.ViewModel.Events;

using GalaSoft.MvvmLight.Messaging;

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System.Windows.Threading;

namespace JalviRix
{
	 public class Context
	 {
		  /// <summary>
		  /// Shared by every Log call, so each logged delta is the time since the previous Log on
		  /// any thread.
		  /// </summary>
		  private static DateTime start = DateTime.Now;
		  private static DateTime lastLog = DateTime.Now;

		  public static Dispatcher ObjectDispatcher
		  {
				get
				{
					 return ObjectenLaag.ObjectenCommunicator.Instantie.Dispatcher;
				}
		  }

		  public static Dispatcher UiDispatcher
		  {
				get;
				private set;
		  }

		  public static IMessenger Messenger
		  {
				get
				{
					 return JalviRix.Support.MessengerThreadSafe.Instantie;
				}
		  }

		  /// <summary>
		  /// Builds a "name:managedId" label; for example, an unnamed thread with id 7 whose
		  /// dispatcher is not the UI one gives "UNK:7".
		  /// </summary>
		  public static string ThreadName
		  {
				get
				{
					 var thread = Thread.CurrentThread;
					 var managedId = thread.ManagedThreadId.ToString();
					 var name = thread.Name;
					 if (name == "ObjectenCommunicator")
						  name = "OBJ";
					 if (name == null)
					 {
						  if (Dispatcher.CurrentDispatcher == UiDispatcher)
						  {
								name = "UI";
						  }
						  else
						  {
								name = "UNK";
						  }
					 }
					 return name + ":" + managedId;
				}
		  }

		  public static readonly DispatcherPriority PrioHigh = DispatcherPriority.Send;
		  public static readonly DispatcherPriority PrioLow = DispatcherPriority.Background;
		  private static readonly DispatcherPriority ms_HighPrio = DispatcherPriority.DataBind;

		  private static bool m_Solids = true;
		  private static bool m_Doorrekenen = true;

		  /// <summary>
		  /// Only the first call takes effect, so a later call from another thread cannot replace
		  /// the UI dispatcher.
		  /// </summary>
		  public static void SetUiDispatcher()
		  {
				if (UiDispatcher == null)
				{
					 Thread.CurrentThread.Name = "UI";
					 UiDispatcher = Dispatcher.CurrentDispatcher;
				}
		  }

		  public static void Log(String s)
		  {
				var now = DateTime.Now;
				var delta = DateTime.Now - lastLog;
				Trace.WriteLine(string.Format("{0,10} {1:10} {2:10} {3}", ThreadName, now.ToShortTimeString() + ":" + now.Second.ToString() + "." + now.Millisecond.ToString(), delta.TotalMilliseconds, s));
				lastLog = now;
		  }

		  internal static bool IsObjectThread()
		  {
				return Thread.CurrentThread == ObjectDispatcher.Thread;
		  }

		  internal static bool IsUIThread()
		  {
				return Thread.CurrentThread == UiDispatcher.Thread;
		  }

		  public static void SubmitUIPrioHigh(Action a)
		  {
				SubmitUIPrio(PrioHigh, a);
		  }

		  public static void SubmitUIPrioLow(Action a)
		  {
				SubmitUIPrio(PrioLow, a);
		  }

		  public static void SubmitUI(Action a)
		  {
				LogAsync("SubmitUI");
				UiDispatcher.BeginInvoke(a);
		  }

		  public static void SubmitUIPrio(DispatcherPriority priority, Action a)
		  {
				LogAsync("SubmitUIPrio");
				UiDispatcher.BeginInvoke(a, priority);
		  }

		  /// <summary>
		  /// On the UI thread the action runs inline; otherwise the caller blocks until the UI
		  /// thread has run it at Send priority.
		  /// </summary>
		  public static void InvokeSyncUI(Action a)
		  {
				if (IsUIThread())
				{
					 LogAsync("SubmitUIPrio (direct)");
					 a();
				}
				else
				{
					 LogAsync("InvokeSyncUI");
					 UiDispatcher.Invoke(a, DispatcherPriority.Send);
				}
		  }

		  public static void SubmitUIPrioOrNow(DispatcherPriority priority, Action a)
		  {
				if (IsUIThread())
				{
					 LogAsync("SubmitUIPrio (direct)");
					 a();
				}
				else
				{
					 LogAsync("SubmitUIPrio");
					 UiDispatcher.BeginInvoke(a, priority);
				}
		  }

		  public static void SubmitUIOrNow(Action a)
		  {
				SubmitUIPrioOrNow(DispatcherPriority.Normal, a);
		  }

		  public static void SubmitBackground(DispatcherPriority priority, Action a)
		  {
				LogAsync("SubmitBackground");
				var bw = new BackgroundWorker();
				bw.DoWork += (s, e) =>
				{
					 a();
				};
				bw.RunWorkerAsync();
		  }

		  internal static void SubmitObjectDocumentPrioHigh(Action a)
		  {
				LogAsync("SubmitObjectDocumentPrioHigh");
				ObjectDispatcher.BeginInvoke(a, ms_HighPrio);
		  }

		  /// <summary>
		  /// The setter stores the flag at once but applies it to the engine later on the object
		  /// thread; the queued lambda reads m_Solids when it runs, so two quick sets both apply
		  /// the latest value.
		  /// </summary>
		  public static bool Solids
		  {
				get
				{
					 return m_Solids;
				}
				set
				{
					 m_Solids = value;
					 SubmitObjectDocument(() => RDFEngine.EngineWrapper.Gebruiken = m_Solids);
				}
		  }

		  public static bool Doorrekenen
		  {
				get
				{
					 return m_Doorrekenen;
				}
				set
				{
					 m_Doorrekenen = value;
				}
		  }

		  internal static void SubmitObjectDocument(Action a)
		  {
				LogAsync("SubmitObjectDocument");
				ObjectDispatcher.BeginInvoke(a);
		  }

		  internal static void SubmitObjectDocumentOrNow(Action a)
		  {
				LogAsync("SubmitObjectDocument");
				if (IsObjectThread())
					 a();
				else
					 ObjectDispatcher.BeginInvoke(a);
		  }

		  private static void LogAsync(string p)
		  {
		  }

		  internal static void InvokeSyncObjectDocument(Action a)
		  {
				LogAsync("RunOnObjectDocumentPrioHighest");
				if (IsObjectThread())
					 a();
				else
					 ObjectDispatcher.Invoke(a, DispatcherPriority.Send);
		  }

		  private static List<Action<string, Exception>> m_ExceptionHandlers = new List<Action<string, Exception>>();

		  public static void AddExceptionHandler(Action<string, Exception> action)
		  {
				lock (m_ExceptionHandlers)
					 m_ExceptionHandlers.Add(action);
		  }

		  /// <summary>
		  /// The handler list is copied under the lock so handlers can still be added while the
		  /// copy runs. All handlers then run synchronously on the UI thread, so the caller waits
		  /// for them.
		  /// </summary>
		  public static void Exception(string p, Exception e)
		  {
				Console.WriteLine("Exception@" + p + ": " + e.ToString());

				List<Action<string, Exception>> ah = null;
				lock (m_ExceptionHandlers)
					 ah = new List<Action<string, Exception>>(m_ExceptionHandlers);

				Context.InvokeSyncUI(() => {
					 foreach (var a in ah)
						  a(p, e);
				});
		  }

		  internal static void Time(DateTime start, string p)
		  {
				var end = DateTime.Now;
				var span = end - start;
				Console.WriteLine("Timing " + p + " " + span.TotalMilliseconds.ToString());
		  }

		  /// <summary>
		  /// Runs runAction on its own thread, watched by a BackgroundWorker. With seconds 10 and
		  /// abortTimeout 5, the action gets 10 s, then abortAction is called, and after 15 s the
		  /// runner thread is aborted. The caller then polls childAlive every 50 ms until the
		  /// watcher loop has ended.
		  /// </summary>
		  internal static void RunWorker(int seconds, int abortTimeout, Action abortAction, Action runAction)
		  {
				var bw = new BackgroundWorker();
				bw.WorkerSupportsCancellation = true;
				// These captured locals are the only signals shared between the caller, the
				// watcher and the runner thread.
				var done = false;
				var childAlive = true;
				bw.DoWork += (sender, args) =>
				{
					 var s = sender as BackgroundWorker;

					 var runner = new Thread(() =>
					 {
						  try
						  {
								runAction();
						  }
						  catch (ThreadAbortException)
						  {
						  }
						  catch (Exception e)
						  {
								Log("Backgroundworker exception " + e.Message);
						  }
						  done = true;
					 });
					 runner.Start();

					 while (runner.IsAlive)
					 {
						  // CancelAsync from the caller lands here; aborting the runner ends this
						  // loop because IsAlive turns false.
						  if (s.CancellationPending)
						  {
								runner.Abort();
								args.Cancel = true;
						  }
						  Thread.SpinWait(1);
					 }
					 childAlive = false;
				};
				bw.RunWorkerAsync();

				Wait(seconds, abortTimeout, () => done, () => abortAction());

				if (!done)
				{
					 Log("Workerthread niet op tijd gestopt. Sturen van abort");
					 bw.CancelAsync();
					 while (childAlive)
					 {
						  Thread.Sleep(50);
					 }
				}
		  }

		  /// <summary>
		  /// Returns true as soon as isFinished holds. If the first window of seconds passes,
		  /// setAbort is called once and polling continues until seconds + abortTimeout; then it
		  /// returns false.
		  /// </summary>
		  internal static bool Wait(int seconds, int abortTimeout, Func<bool> isFinished, Action setAbort)
		  {
				var now = DateTime.Now;
				while (Elapsed(seconds, now))
				{
					 Thread.Sleep(50);
					 if (isFinished())
						  return true;
				}
				setAbort();
				while (Elapsed(seconds + abortTimeout, now))
				{
					 Thread.Sleep(50);
					 if (isFinished())
						  return true;
				}

				return false;
		  }

		  /// <summary>
		  /// True while fewer than the given seconds have passed since now.
		  /// </summary>
		  private static bool Elapsed(int seconds, DateTime now)
		  {
				return (DateTime.Now - now).TotalSeconds < seconds;
		  }

		  /// <summary>
		  /// The StatusBalk setting decides the channel: a log event when it is set, otherwise a
		  /// user message event.
		  /// </summary>
		  internal static void LogOfPopup(string bericht)
		  {
				if (Properties.DataVullenSettings.Default.StatusBalk)
				{
					 LogEvent.StuurEvent(bericht);
				}
				else
				{
					 GebruikerBerichtEvent.Stuur(bericht, null);
				}
		  }

		  public static double LogTrageActies { get; set; }

		  static bool m_KenmerkenInHoofdmenu = true;
		  public static bool KenmerkenInHoofdmenu
		  {
				get
				{
					 return m_KenmerkenInHoofdmenu;
				}
				set
				{
					 m_KenmerkenInHoofdmenu = value;
				}
		  }

		  private static bool m_DebugFunctieActief = false;
		  public static bool DebugFunctieActief
		  {
				get
				{
					 LeesConfiguratieOpties();
					 return m_DebugFunctieActief;
				}
				// Reading the configuration first stops a later lazy read from overwriting the
				// value set here.
				set
				{
					 LeesConfiguratieOpties();
					 m_DebugFunctieActief = value;
				}
		  }

		  private static bool ms_BeheerGelezen = false;
		  private static void LeesConfiguratieOpties()
		  {
				if (!ms_BeheerGelezen)
				{
					 // The flag is set before reading because the DebugFunctieActief assignment
					 // below calls back into this method, which must then return at once.
					 ms_BeheerGelezen = true;
					 ms_Beheer = LeesConfiguratieOptie("BeheerFunctie");
					 ms_Programmeur = LeesConfiguratieOptie("ProgrammeurFunctie");
					 ms_ProductPagina = LeesConfiguratieOptie("ProductPaginaFunctie") || Support.VullenConfiguratie.ProductPaginaActief;
					 DebugFunctieActief = ms_Programmeur;
				}
		  }

		  /// <summary>
		  /// A stored value of 1 gives true, a missing value gives false, and a non-numeric value
		  /// makes Convert.ToInt32 throw.
		  /// </summary>
		  private static bool LeesConfiguratieOptie(string functie)
		  {
				string configuratie = Support.VullenConfiguratie.HaalGlobaleInstellingOp(functie);
				if (configuratie != null && Convert.ToInt32(configuratie) == 1)
					 return true;
				return false;
		  }

		  private static bool ms_Beheer = false;
		  public static bool BeheerFunctieActief
		  {
				get
				{
					 LeesConfiguratieOpties();
					 return ms_Beheer;
				}
		  }

		  private static bool ms_Programmeur = false;
		  public static bool ProgrammeurFunctieActief
		  {
				get
				{
					 LeesConfiguratieOpties();
					 return ms_Programmeur;
				}
		  }

		  private static bool ms_ProductPagina = false;
		  public static bool ProductPaginaActief
		  {
				get
				{
					 LeesConfiguratieOpties();
					 return ms_ProductPagina;
				}
		  }
	 }
}
