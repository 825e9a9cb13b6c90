using System;
using System.Runtime.InteropServices;
using EldaRio;
using FenteNia;

namespace FenteNiaUI
{
	/// <summary>
	/// Ongedaan te maken wijziging van de parameters van een parametriseer-operatie: OudeOperatie
	/// (de VoorAktie) is de kopie van voor de wijziging, NaAktie de gewijzigde operatie zelf.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public class DhAktieParametriseerWijzigen : DhAktieObject
	{
		public DhReOperatieParametriseer OudeOperatie
		{
			get { return VoorAktie as DhReOperatieParametriseer; }
			set { VoorAktie = value; }
		}

		public override void Dump()
		{
			Console.Write("Object: ");
			Console.WriteLine("DhAktieParametriseerWijzigen");
			base.Dump();
		}
	}
}
