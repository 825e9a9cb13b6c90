using System;
using System.Runtime.InteropServices;
using EldaRio;

namespace FenteNiaUI
{
	/// <summary>
	/// Ongedaan te maken wijziging van een beslissingstabel: het verwisselen van twee regels
	/// (RijWissel) of van twee variabelekolommen, met hun nummers vanaf 0.
	/// </summary>
	[ClassInterface(ClassInterfaceType.None)]
	public class DhAktieTabelWijzigen : DhAktieObject
	{
		public bool RijWissel { get; set; }

		public int Nummer1 { get; set; }

		public int Nummer2 { get; set; }

		public override void Dump()
		{
			Console.Write("Object: ");
			Console.WriteLine("DhAktieTabelWijzigen");
			base.Dump();
		}
	}
}
