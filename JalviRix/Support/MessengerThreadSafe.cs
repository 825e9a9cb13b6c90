using GalaSoft.MvvmLight.Messaging;

namespace JalviRix.Support
{
	/// <summary>
	/// Process-wide singleton wrapping one MVVM Light Messenger.
	/// </summary>
	public class MessengerThreadSafe
	{
		#region Velden

		private static readonly MessengerThreadSafe _Instantie;

		private Messenger m_Messenger = new Messenger();

		#endregion Velden

		#region Constructoren

		/// <summary>
		/// The static constructor creates the instance once, with the type initialisation guarantee
		/// of the runtime.
		/// </summary>
		static MessengerThreadSafe()
		{
			_Instantie = new MessengerThreadSafe();
		}

		private MessengerThreadSafe()
		{			
		}

		#endregion Constructoren

		#region Eigenschappen

		/// <summary>
		/// Deze property is de instantie van de thread safe Messenger:
		/// <example>
		/// MessengerThreadSafe.Instantie.Send( TestMessage.TestMessage ) .
		/// </example>
		/// </summary>
		public static IMessenger Instantie
		{
			get { return _Instantie.m_Messenger; }
		}

		#endregion Eigenschappen
	}
}
