using System;
using System.Runtime.InteropServices;
using EldaRio;

namespace FenteNiaUI
{
	/// <summary>
	/// Ongedaan te maken keuze van een ander recept in een voer-uit-operatie: VoorAktie is de
	/// kopie van voor de wijziging, NaAktie de gewijzigde operatie zelf.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public class DhAktieVoerUitWijzigen : DhAktieObject
	{
		public override void Dump()
		{
			Console.Write("Object: ");
			Console.WriteLine("DhAktieVoerUitWijzigen");
			base.Dump();
		}
	}
}
