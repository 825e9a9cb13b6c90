/*
 * An ObservableCollection whose change notification calls each subscriber on that subscriber's own
 * dispatcher when the subscriber is a DispatcherObject owned by another thread. Before such a
 * cross-thread call, every VullenViewModelBase item gets Ververs.
 */
using JalviRix.ViewModel;

using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows.Threading;

namespace JalviRix
{
	 public class ObservableCollectionEx<T> : ObservableCollection<T>
	 {
		  public ObservableCollectionEx() : base()
		  {
		  }

		  /// <summary>
		  /// Items passed in are refreshed once, but only when built from an existing sequence.
		  /// </summary>
		  public ObservableCollectionEx(IEnumerable<T> collection) : base(collection)
		  {
				foreach (T t in collection)
				{
					 VullenViewModelBase vtt = t as VullenViewModelBase;
					 if (vtt != null)
						  vtt.Ververs();
				}
		  }

		  public void PushUI(IEnumerable<T> collection)
		  {
				foreach (T t in collection)
					 Add(t);
		  }

		  /// <summary>
		  /// Overriding the event makes subscribers attach here, so OnCollectionChanged below
		  /// controls how each handler is called.
		  /// </summary>
		  public override event NotifyCollectionChangedEventHandler CollectionChanged;
		  protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
		  {
				// While this block is open, changing the collection from a handler throws if more
				// than one handler is attached.
				using (BlockReentrancy())
				{
					 NotifyCollectionChangedEventHandler eventHandler = CollectionChanged;
					 if (eventHandler == null)
						  return;

					 foreach (NotifyCollectionChangedEventHandler nh in eventHandler.GetInvocationList())
					 {
						  DispatcherObject dispatcherObject = nh.Target as DispatcherObject;
						  if (dispatcherObject != null && dispatcherObject.CheckAccess() == false)
						  {
								ExecuteOnUIArgs args = new ExecuteOnUIArgs();
								args.handler = nh;
								args.sender = this;
								args.e = e;
								System.Action action = new System.Action(() =>
								{
									 args.handler.Invoke(args.sender, args.e);
								});

								// The items are refreshed once for every handler that needs a
								// cross-thread call.
								foreach (T item in args.sender)
								{
									 object o = item;
									 if (o is VullenViewModelBase)
										  (o as VullenViewModelBase).Ververs();
								}

								// The call is synchronous, so the changing thread waits until the
								// handler has run on the owner's thread.
								dispatcherObject.Dispatcher.Invoke(DispatcherPriority.DataBind, action);
						  }
						  else
						  {
								nh(this, e);
						  }
					 }
				}
		  }

		  private class ExecuteOnUIArgs
		  {
				public NotifyCollectionChangedEventHandler handler;
				public ObservableCollectionEx<T> sender;
				public NotifyCollectionChangedEventArgs e;
		  }
	 }
}
