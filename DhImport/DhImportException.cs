/*
 * Import exception that can also print an exception's message or a given text to the console;
 * FoutMelding returns the exception's own Message.
 */
using System;
using System.Runtime.InteropServices;

namespace DhImport
{
	[ClassInterface(ClassInterfaceType.None) ]
	[Guid("A2C90EDF-C427-4A15-84C2-3D043588DD4B")]
	public class DhImportException : ApplicationException, IDhImportException
	{		
		public DhImportException()
		{

		}

		public DhImportException(string message) : base(message)
		{
		}

		public void LogError(Exception Error) 
		{
			Console.WriteLine(Error.Message);
		}
		public void LogError(string ErrorMessage) 
		{
			Console.WriteLine(ErrorMessage);
		}
		public string FoutMelding() 
		{
			return Message;
		}
	}
}
