using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Threading;
using System.Windows;

namespace CylaZo
{
    /// <summary>
    /// ObservableCollection die vanuit een andere thread gevuld kan worden,
    /// de verandering worden op de main gui thread weergegeven.
    /// </summary>
    public class ObservableCollectionEx<T> : ObservableCollection<T>
    {
        // Override the event so this class can access it
        public override event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// Adds one by one, so one change notification is raised per element.
        /// </summary>
        public void PushUI(IEnumerable<T> collection)
        {
            foreach (var elem in collection)
            {
                Add(elem);
            }
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            // Be nice - use BlockReentrancy like MSDN said
            using (BlockReentrancy())
            {
                var eventHandler = CollectionChanged;
                if (eventHandler == null)
                {
                    return;
                }

                // Walk thru invocation list
                var delegates = eventHandler.GetInvocationList();
                foreach (NotifyCollectionChangedEventHandler handler in delegates)
                {
                    // Only handlers whose target is a DispatcherObject on another thread are
                    // marshalled. Any other handler runs synchronously on the thread that changed
                    // the collection.
                    var dispatcherObject = handler.Target as DispatcherObject;
                    // If the subscriber is a DispatcherObject and different thread
                    if (dispatcherObject != null && !dispatcherObject.CheckAccess())
                    {
                        // Invoke handler in the target dispatcher's thread
                        var args = new ExecuteOnUIArgs();
                        args.handler = handler;
                        args.sender = this;
                        args.e = e;
                        // Invoke is synchronous: the changing thread waits until the UI thread has
                        // handled the change, which keeps notifications in the same order as the
                        // changes.
                        dispatcherObject.Dispatcher.Invoke(
                            DispatcherPriority.DataBind, handler, this, e);
					}
                    else // Execute handler as is
                    {
                        handler(this, e);
                    }
                }
            }
        }

        class ExecuteOnUIArgs
        {
            public NotifyCollectionChangedEventHandler handler;
            public ObservableCollectionEx<T> sender;
            public NotifyCollectionChangedEventArgs e;
        };
    }
}
