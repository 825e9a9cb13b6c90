using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq.Expressions;
using System.Windows.Threading;

namespace WoningGenerator {
	/// <summary>
	/// Deze Lijst biedt een oplossing voor het medegeven van notify-events (vanuit de UI thread) vanaf diverse worker-threads.
	/// Deze overrides honoreren het WPF thread-affinity model.
	/// </summary>
	public class ObservableCollectionEx<T> : ObservableCollection<T> {

		/// <summary>
		/// This event replaces the base event, so every subscriber is reached through the
		/// per-handler dispatch below.
		/// </summary>
		public override event NotifyCollectionChangedEventHandler CollectionChanged;

		/// <summary>
		/// Voegt de items toe aan de collectie
		/// </summary>
		public void PushUI(IEnumerable<T> collection) {
			// Each item raises its own Add notification, so n items give n events.
			foreach (var item in collection)
				Add(item);
		}

		// De protected overrides
		protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e) {
			// BlockReentrancy makes a change made from inside a handler throw when more than one
			// handler is attached, so handlers must not edit this collection.
			using (BlockReentrancy()) {
				NotifyCollectionChangedEventHandler cc = CollectionChanged;
				if (cc == null)
					return;

				// Each handler is handled on its own, because subscribers can belong to different
				// dispatcher threads.
				foreach (NotifyCollectionChangedEventHandler handler in cc.GetInvocationList()) {
					var dispatcherObject = handler.Target as DispatcherObject;
					if (dispatcherObject != null && !dispatcherObject.CheckAccess()) {
						// als het niet op de bewuste thread runt, dan via de dispatcher
						var args = new ExecuteOnUIArgs();
						args.handler = handler;
						args.sender = this;
						args.e = e;

						// Invoke waits for the handler to finish. Delivery therefore stays in
						// order and ends before the reentrancy block is released.
						dispatcherObject.Dispatcher.Invoke(DispatcherPriority.DataBind, handler, this, e);
					} else {
						handler(this, e);
					}
				}
			}
		}

		private class ExecuteOnUIArgs {
			public NotifyCollectionChangedEventHandler handler;
			public ObservableCollectionEx<T> sender;
			public NotifyCollectionChangedEventArgs e;
		}
	}
}
