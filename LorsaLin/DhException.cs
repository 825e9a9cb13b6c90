using System;

using Common.Logging;

namespace LorsaLin
{
	/// <summary>
	/// De DhException is de basisexceptie voor programma-fouten. Eigenlijk zit deze klasse        
	/// niet op de juiste plek. Er is geen betere Dll gevonden om het op te zetten.
	/// Het Ontwerpdossier zit al domeinspecifieker (Control),
	/// en het project zou het meest domeinspecifiek moeten zijn.
	/// </summary>
	[System.Runtime.InteropServices.ComVisible(false)]
	public class DhException : ApplicationException
	{
	    private static ILog m_Logger = LogManager.GetLogger<DhException>();

		public DhException()
		{
		}

		public DhException(String Mededeling)
			: base(Mededeling)
		{
			// Every exception made with a message is logged as soon as it is constructed, even
			// when it is later caught; the parameterless constructor does not log.
			Log(Mededeling);
		}

		public DhException(String Mededeling, Exception InnerException)
			: base(Mededeling, InnerException)
		{
			Log(Mededeling);
		}

		private void Log(string Mededeling)
		{
			// The format string uses only {0}, which is the exception itself, so the message
			// argument is not part of the logged text.
			m_Logger.ErrorFormat("{0}", this, Mededeling);
		}

	}
}
