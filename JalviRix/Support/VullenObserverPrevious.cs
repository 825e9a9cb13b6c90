using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Reactive.Subjects;
using System.Windows.Threading;
using System.Reactive.Concurrency;
using System.Reactive.Linq;
using JalviRix.ViewModel.Interface;
using JalviRix.ObjectenLaag;

namespace JalviRix.Support
{
	/// <summary>
	/// Resultaat van zoeken, filteren.
	/// </summary>
	public class VullenObserverPrevious<TBouwModel, TViewModel> : VullenObserverBase<TBouwModel, TViewModel> where TViewModel : PlakbaarViewModel
	{
		/// <summary>
		/// Counters for one run: items received from the object stream, items posted to the UI, and
		/// items handed to batches.
		/// </summary>
		protected int m_ItemsRetrieved;
		protected int m_ItemsPosted;
		protected int m_ItemsChoked;

		/// <summary>
		/// Constructor die de naam in stelt, zodat het zoekresultaat terug zoek kan worden.
		/// </summary>
		public VullenObserverPrevious(String naam)
			: base(naam)
		{
			m_ItemsRetrieved = 0;
			m_ItemsPosted = 0;
		}

		#region Methoden

		/// <summary>
		/// Batch size grows with progress: 1 item for the first 10, 5 up to 30, then 25, so the
		/// first results show quickly.
		/// </summary>
		int NumToProcess(int processed)
		{
			if (processed < 10)
				return 1;
			if (processed < 30)
				return 5;
			return 25;
		}

		List<TBouwModel> GetQueueReady(bool force, Queue<TBouwModel> queue)
		{
			// force is always set here, so the choke and minimum-size checks below never stop a
			// batch and every call takes up to 25 items.
			force = true;
			if (m_ItemsPosted < m_ItemsChoked && !force)
			{
				Console.WriteLine("Choked");
				return null;
			}

			if (!force)
				if (queue.Count < NumToProcess(m_ItemsRetrieved))
					return null;

			List<TBouwModel> l = new List<TBouwModel>();

			// At most 25 items per batch; with 60 queued, three calls take 25, 25 and 10.
			int processNum = Math.Min(queue.Count, 25);
			m_ItemsChoked += processNum;

			int processed = 0;
			while (processed < processNum)
			{
				TBouwModel tm = queue.Dequeue();
				l.Add(tm);
				processed++;
			}
			
			return l;
		}

		/// <summary>
		/// Indien de iteratie ongelijk is aan de meegegeven iteratie, dan stopt alles.
		/// </summary>
		/// <param name="iteratie"></param>
		bool ProcessQueue(Queue<TBouwModel> queue, int iteratie, bool force)
		{
			// Returns true once the queue is empty, which is what RunQueue waits for.
			if (queue.Count > 0)
			{
				List<TBouwModel> l = GetQueueReady(force, queue);
				if (l != null)
				{
					InvokeDocumentBatchConversionAndPost(iteratie, l);
				}
			}

			return queue.Count == 0;
		}

		void RunQueue(Queue<TBouwModel> queue, int iteratie)
		{
			// Empties whatever is still queued once the stream has completed, polling every 10 ms.
			while (!ProcessQueue(queue, iteratie, true))
				Thread.Sleep(10);
		}

		#region Overrides

		/// <summary>
		/// Each run has its own iteratie; work belonging to an older iteratie is dropped at every
		/// step, so a new search stops the old one.
		/// </summary>
		protected override void Run(int iteratie)
		{
			lock (this)
				m_ItemsPosted = 0;

			Queue<TBouwModel> runQueue = new Queue<TBouwModel>();

			Subject<TBouwModel> bouwobjecten = new Subject<TBouwModel>();
			
			Action oia = () =>
				{
					m_ItemsRetrieved = 0;
					// Reset on the object dispatcher just before the objects are produced.
					m_ItemsChoked = -1;
					ObjectAction(bouwobjecten);
					bouwobjecten.OnCompleted();
				};

			// Objects are produced on the object dispatcher once the subscription below, which
			// runs on a background worker, is in place.
			Action submitAction = () =>
			{
				ManualResetEvent voltooid = new ManualResetEvent(false);

				//Subscribe to the observable stream
				bouwobjecten.ObserveOn(Scheduler.Immediate).Subscribe(
					p =>
					{
						if (IsHuidigeIteratie(iteratie))
						{
							m_ItemsRetrieved++;	
							// MaxItems 0 means no limit; otherwise items beyond MaxItems are
							// counted but not shown.
							if (MaxItems == 0 || m_ItemsRetrieved <= MaxItems)
							{	// Totaal gildige/gebruikte aantal nog niet gehaald
								// The counter has just been incremented from zero or more, so this
								// branch is never taken and every item goes through the queue.
								if (m_ItemsRetrieved < 0)
								{
									TViewModel val = Convert(p);
									InvokeUiSingle(iteratie, val);
								}
								else
								{
									runQueue.Enqueue(p);
									ProcessQueue(runQueue, iteratie, false);
								}
							}
						}
					},
					() => voltooid.Set());

				Context.ObjectDispatcher.BeginInvoke(oia, DispatcherPriority.DataBind);
				voltooid.WaitOne();

				// The subscription has seen every item before this, since the stream has completed;
				// KlaarAction runs only after the remaining queue is handed off.
				RunQueue(runQueue, iteratie);
				if (KlaarAction != null)
					Context.UiDispatcher.Invoke(KlaarAction);
				IsRunning = false;
			};

			//Start asynchronously
			BackgroundWorker w = new BackgroundWorker();
			w.DoWork += ((sender, e) =>
			{
				submitAction();
			});
			w.RunWorkerAsync();
		}

		void InvokeDocumentBatchConversionAndPost(int iteratie, List<TBouwModel> process)
		{
			Action<List<TViewModel>> postAction = (vm) =>
				{
					if (IsHuidigeIteratie(iteratie))
					{
						foreach (var v in vm)
							Postback(v);
					}
				};

			Action<List<TBouwModel>> convertAction = (List<TBouwModel> actionList) =>
			{
				if (IsHuidigeIteratie(iteratie))
				{
					// Conversion runs on the object dispatcher, then the results are posted in one
					// UI call, so a batch costs one UI dispatch.
					List<TViewModel> vmList = actionList.Select(p => Convert(p)).ToList();
					Context.UiDispatcher.BeginInvoke(postAction, DispatcherPriority.Background, vmList);
				}
			};

			Context.ObjectDispatcher.BeginInvoke(convertAction, DispatcherPriority.Background, process);
		}

		/// <summary>
		/// Het object, de posting kan gebruikt worden om het object bij te werken.
		/// </summary>
		/// <param name="val"></param>
		public override void Postback(TViewModel val)
		{
			base.Postback(val);
			// m_ItemsPosted is only changed on the UI thread here and reset under lock in Run.
			m_ItemsPosted++;
		}

		private void InvokeUiSingle(int iteratie, TViewModel val2)
		{
			if (IsHuidigeIteratie(iteratie))
			{
				Context.UiDispatcher.Invoke(
					new Action<TViewModel>(vm =>
					{
						// The iteratie is checked again on the UI thread because a new search may
						// have started while this call waited.
						if (IsHuidigeIteratie(iteratie))
						{
							Postback(val2);
						}
						else
						{
							Console.WriteLine("Iteratie op de UI aangepast. Stopping...");
						}
					}),
					DispatcherPriority.DataBind,val2
					);
			}
			else
			{
				Console.WriteLine("Iteratie aangepast. Stopping...");
			}
		}

		#endregion Overrides

		#endregion Methoden
	}
}
